/*
 * Keeps one globally reachable hub for the game's data services. When enabled, the component
 * registers itself as the static instance and caches the components that implement each data
 * interface: conversations, items, map, image placements, assets, audioscapes, audio stings and
 * facts. When disabled, it unregisters itself, but only if it is still the registered instance,
 * and drops every cached reference. `Static` reads these services through `instance`, so they are
 * reachable only between `OnEnable` and `OnDisable` of the registered component.
 */
using UnityEngine;
using GameResources.Conversation;
using GameResources.MapData;
using GameResources.Items;
using GameResources.Facts;

namespace GameResources
{
  public class GameResources : MonoBehaviour, IGameResources
  {
    private static WeakReference<GameResources> _instance = new WeakReference<GameResources>();
    public static IGameResources instance {
      get { 
        // Returns null whenever no `GameResources` is registered, for example before the first
        // `OnEnable` or after the registered one is disabled.
        return _instance != null ? _instance.Target : null; 
      }
    }

    public IConversationData conversationData { get { return _conversationData; } }
    public IItemData itemData { get { return _itemData; } }
    public IMapData mapData { get { return _mapData; } }
    public IImagePlacements imagePlacements { get { return _imagePlacements; } }
    public IAssetData assetData { get { return _assetData; } }
    public IAudioscapeData audioscapeData { get { return _audioscapeData; } }
    public IAudioStingData audioStingData { get { return _audioStingData; } }
    public IFactData factData { get { return _factData; } }

    private IConversationData _conversationData;
    private IItemData _itemData;
    private IMapData _mapData;
    private IImagePlacements _imagePlacements;
    private IAssetData _assetData;
    private IAudioscapeData _audioscapeData;
    private IAudioStingData _audioStingData;
    private IFactData _factData;

    private void OnEnable() {
      // The most recently enabled instance wins, so if two are enabled the later one replaces the
      // earlier as the global hub.
      _instance.Target = this;

      // The lookups run again on every enable, so each field holds whatever
      // `GetComponentWhichImplements` finds at that moment, or its result if nothing matches.
      _conversationData = this.GetComponentWhichImplements<IConversationData>();
      _itemData = this.GetComponentWhichImplements<IItemData>();
      _mapData = this.GetComponentWhichImplements<IMapData>();
      _imagePlacements = this.GetComponentWhichImplements<IImagePlacements>();
      _assetData = this.GetComponentWhichImplements<IAssetData>();
      _audioscapeData = this.GetComponentWhichImplements<IAudioscapeData>();
      _audioStingData = this.GetComponentWhichImplements<IAudioStingData>();
      _factData = this.GetComponentWhichImplements<IFactData>();
    }

    private void OnDisable() {
      // The identity check stops an older instance that is disabled later from unregistering a
      // newer instance that has already taken over.
      if (_instance.Target == this) {
        _instance.Target = null;
      }
      
      // Clearing the fields makes the interface properties return null while disabled, which
      // matches the null results `Static` gives when no hub is registered.
      _conversationData = null;
      _itemData = null;
      _mapData = null;
      _imagePlacements = null;
      _assetData = null;
      _audioscapeData = null;
      _audioStingData = null;
      _factData = null;
    }
  }
}
