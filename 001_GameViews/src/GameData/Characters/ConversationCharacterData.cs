using UnityEngine;

namespace GameData.Characters
{
    /// <summary>
    /// The placement of a character's image in the conversation view (an asset of "Character
    /// Placements").
    /// </summary>
    public class ConversationCharacterData : ScriptableObject
    {
        public Sprite sprite;
        /// <summary>
        /// In pixels, from the image's default position.
        /// </summary>
        public Vector2 offset = Vector2.zero;
        public float scale = 1f;
    }
}
