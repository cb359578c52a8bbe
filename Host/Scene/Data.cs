// Host: builds the game data object's services and its child "Resources" with the data loaders.
using UnityEngine;
using GameData;
using GameData.ClueGeneration;
using GameData.Journeys;
using GameResources;
using GameResources.Conversation;
using GameResources.Facts;
using GameResources.Items;
using GameResources.MapData;

namespace Host
{
    public static partial class SceneBuilder
    {
        /// <summary>
        /// The child "Resources": the registry and every provider it looks up. The data loaders run
        /// before any service that reads them, as the engine's script execution order had them do,
        /// so the object is woken on its own first and then joins the game data object.
        /// </summary>
        static partial void BuildResources(GameObject gameData)
        {
            var resources = NewInactive("Resources");
            var mapData = resources.AddComponent<MapData>();
            var itemData = resources.AddComponent<ItemData>();
            itemData._mapData = new IMapDataContainer();
            itemData._mapData.Result = mapData;
            resources.AddComponent<ImagePlacements>();
            resources.AddComponent<AssetData>();
            resources.AddComponent<ConversationData>();
            resources.AddComponent<FactData>();
            resources.AddComponent<AudioscapeData>();
            resources.AddComponent<AudioStingData>();
            resources.AddComponent<GameResources.GameResources>();

            resources.SetActive(true);
            resources.transform.SetParent(gameData.transform, false);
        }

        /// <summary>
        /// The hub and the services it finds on its own object. Markets comes last, as it reads the
        /// random seed and the data when it wakes. The game (an IGame) is handed to the hub's _game
        /// container by BuildGame.
        /// </summary>
        static partial void BuildGameData(GameObject gameData)
        {
            var hub = gameData.AddComponent<GameData.GameData>();
            hub._game = new Game.IGameContainer();
            gameData.AddComponent<Clock>();
            gameData.AddComponent<Money>();
            gameData.AddComponent<GameRandom>();
            gameData.AddComponent<Cities>();
            gameData.AddComponent<JourneyData>();
            gameData.AddComponent<Items>();
            gameData.AddComponent<ClueGenerator>();
            gameData.AddComponent<VersionNumber>();

            GameObject resources = gameData.transform.Find("Resources").gameObject;
            var markets = gameData.AddComponent<Markets>();
            markets._mapData = new IMapDataContainer();
            markets._mapData.Result = resources.GetComponent<MapData>();
            markets._itemData = new IItemDataContainer();
            markets._itemData.Result = resources.GetComponent<ItemData>();
        }
    }
}
