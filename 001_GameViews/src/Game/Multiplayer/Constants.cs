/*
 * Event name strings for multiplayer object selection changes; each value repeats its constant
 * name minus kEvent_.
 */
namespace Game.Multiplayer
{
	public static class Constants
	{
		public const string kEvent_MultiplayerObjectManagerChangedSelection = "MultiplayerObjectManagerChangedSelection";
		public const string kEvent_MutliplayerObjectManagedSelectedGroupChanged = "MutliplayerObjectManagedSelectedGroupChanged";
	}
}
