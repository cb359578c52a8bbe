/*
 * A static item layout that shows an item's icon and display name. The RectTransform is cached in
 * Awake and hidden from the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using GameResources.Items;

namespace GameViews.Item
{
	public class ItemLayoutView : MonoBehaviour 
	{
		[HideInInspector]
		public RectTransform rectTransform;

		// --- Game Objects ---
		public Image image;
		public Text nameText;

		protected virtual void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
		}

		public virtual void SetItem(IItem item)
		{
			image.sprite = item.icon;
			nameText.text = item.displayName;
		}
	}
}
