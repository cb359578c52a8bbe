// Host: adds the story engine with the story the game reads (the scene's inspector fields, set in code).
using UnityEngine;

namespace Host
{
    public static partial class SceneBuilder
    {
        /// <summary>
        /// Adds Teltedor.Story to the given object, before it is active (Story parses its TextAssets
        /// in Awake): mainJSON from Resources/Story/main.json, indexedContentText from
        /// Resources/Story/indexedcontent.txt.
        /// </summary>
        public static void AddStory(GameObject game)
        {
            var story = game.AddComponent<Teltedor.Story>();
            story.mainJSON = Resources.Load<TextAsset>("Story/main");
            story.indexedContentText = Resources.Load<TextAsset>("Story/indexedcontent");
        }
    }
}
