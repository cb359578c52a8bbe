/*
 * Enumerates five contexts: OnJourney, FromMarket, FromLuggage, ArrivingInCity and AfterStory.
 */
namespace Game.Player
{
    public enum FogginatorContext { OnJourney, FromMarket, FromLuggage, ArrivingInCity, AfterStory }
}
