// Host: builds the developer tools: the debug views under GameViews ("DebugViews"), the console commands,
// the FPS counter toggle, a fly camera and the placement testers on the Game object ("DebugTools"), and
// the console's creator.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class SceneBuilder
    {
        static partial void BuildDebug(GameObject game, GameObject views)
        {
            var debugViews = NewChild(views, "DebugViews");
            debugViews.AddComponent<DebugViewController>();
            debugViews.AddComponent<ClockDebugView>();
            debugViews.AddComponent<DebugViewList>();

            var tools = NewChild(game, "DebugTools");
            tools.AddComponent<GameDebugCommands>();
            tools.AddComponent<ShowHideFPSCounter>();
            var flyCamera = NewChild(tools, "DebugCamera");
            flyCamera.AddComponent<Camera>().enabled = false;
            flyCamera.AddComponent<DebugCameraControls>();
            BuildTesters(NewChild(tools, "Testers"));

            // The console's creator stands at the root, which it keeps across scene loads.
            var console = NewPrefab("DebugConsole");
            console.AddComponent<Opencoding.Console.DebugConsole>();
            var creator = NewInactive("DebugConsoleCreator");
            creator.AddComponent<DebugConsoleCreator>().debugConsolePrefab = console;
            creator.SetActive(true);
        }

        /// <summary>Each tester with the image whose placement it cycles.</summary>
        static void BuildTesters(GameObject testers)
        {
            var character = NewChild(testers, "CharacterTester");
            character.AddComponent<CharacterTester>();
            var characterImage = NewChild(character, "Character");
            characterImage.AddComponent<RectTransform>();
            characterImage.AddComponent<Image>();
            characterImage.AddComponent<GameViews.Converse.ConversationCharacter>();

            var landmark = NewChild(testers, "LandmarkTester");
            landmark.AddComponent<LandmarkTester>();
            var landmarkImage = NewChild(landmark, "Landmark");
            var cityImage = landmarkImage.AddComponent<GameViews.Globe.Impl.CityLandmarkImage>();
            cityImage.cityName = "London";
            cityImage.imagePlacementInfo = Resources.Load<LandmarkImageData>("Landmark Placements/London");
            NewChild(NewChild(NewChild(landmarkImage, "WithAspectOffset"), "WithPivotOffset"), "WithCustomOffset").AddComponent<SpriteRenderer>();

            var transport = NewChild(testers, "TransportTester");
            transport.AddComponent<TransportTester>();
            var transportImage = NewChild(transport, "TransportImage").AddComponent<GameViews.Cloud.TransportImage>();
            transportImage._transportImage = NewChild(transportImage.gameObject, "Image").AddComponent<Image>();
            // Shown, so that the view stays active for the tester to find.
            transportImage.isShown = true;
        }
    }
}
