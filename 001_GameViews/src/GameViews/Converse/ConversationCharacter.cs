using GameData.Characters;
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Converse
{
    /// <summary>
    /// The image of the character the player converses with, placed as its data says.
    /// </summary>
    public class ConversationCharacter : MonoBehaviour
    {
        public void SetImage(ConversationCharacterData data)
        {
            Image image = GetComponent<Image>();
            image.sprite = data.sprite;
            image.rectTransform.anchoredPosition = data.offset;
            image.rectTransform.localScale = data.scale * Vector3.one;
        }
    }
}
