// Host: builds the game data's child "Multiplayer": the multiplayer service, the Parse SDK's start and the
// main-thread dispatcher that its task continuations run on.
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilder
    {
        static partial void BuildMultiplayer(GameObject gameData)
        {
            var multiplayer = NewChild(gameData, "Multiplayer");
            multiplayer.AddComponent<InitThreadingDispatcher>();
            var parse = multiplayer.AddComponent<ParseInitialiser>();
            parse.parseInitPrefab = NewPrefab("Parse").AddComponent<Parse.ParseInitializeBehaviour>();
            multiplayer.AddComponent<GameData.Multiplayer.MultiplayerData>();
        }
    }
}
