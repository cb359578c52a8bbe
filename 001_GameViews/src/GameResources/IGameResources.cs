using GameResources.Conversation;
using GameResources.Facts;
using GameResources.Items;
using GameResources.MapData;

namespace GameResources
{
  /// <summary>
  /// The game's loaded data, one provider for each kind; a provider that is absent reads as null.
  /// </summary>
  public interface IGameResources
  {
    IConversationData conversationData { get; }
    IItemData itemData { get; }
    IMapData mapData { get; }
    IImagePlacements imagePlacements { get; }
    IAssetData assetData { get; }
    IAudioscapeData audioscapeData { get; }
    IAudioStingData audioStingData { get; }
    IFactData factData { get; }
  }
}
