/*
 * A static shortcut to the currently registered `GameResources` hub and each of its data services.
 * Every accessor re-reads `GameResources.instance` and returns null when no hub is enabled, so
 * callers must handle null both before the hub's `OnEnable` and after its `OnDisable`.
 */
using GameResources.Conversation;
using GameResources.Facts;
using GameResources.Items;
using GameResources.MapData;

namespace GameResources
{
  public static class Static
  {
    /// <summary>
    /// No state is kept here; each read forwards to `GameResources.instance`.
    /// </summary>
    public static IGameResources resources {
      get { return GameResources.instance; }
    }

    public static IConversationData conversationData {
      // This null check and the ones below it re-read `resources`, so the result follows whichever
      // hub is registered at the moment of the call.
      get { return resources != null ? resources.conversationData : null; }
    }

    public static IItemData itemData {
      get { return resources != null ? resources.itemData : null; }
    }

    public static IMapData mapData {
      get { return resources != null ? resources.mapData : null; }
    }

    public static IImagePlacements imagePlacements {
      get { return resources != null ? resources.imagePlacements : null; }
    }

    public static IAssetData assetData {
      get { return resources != null ? resources.assetData : null; }
    }

    public static IAudioscapeData audioscapeData {
      get { return resources != null ? resources.audioscapeData : null; }
    }

    public static IAudioStingData audioStingData {
      get { return resources != null ? resources.audioStingData : null; }
    }

    public static IFactData factData {
      get { return resources != null ? resources.factData : null; }
    }
  }
}
