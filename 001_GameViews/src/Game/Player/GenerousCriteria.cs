/*
 * Two levels of leniency, Generous and Strict, for criteria checks.
 */
namespace Game.Player
{
	public enum GenerousCriteria { Generous, Strict }
}
