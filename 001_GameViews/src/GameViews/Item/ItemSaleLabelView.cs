/*
 * A sale prompt label. Once it is marked for destroy, it stays on top and destroys its GameObject
 * only after its Animator reaches "Hidden".
 */
using GameResources.Items;
using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Item
{
	public class ItemSaleLabelView : ItemLabelView 
	{
		// Game Objects
		public Text saleText;

		public bool markedForDestroy = false;

		protected override void Awake()
		{
			base.Awake();
		}

		void Update()
		{
			if (markedForDestroy)
			{
				transform.SetAsLastSibling();

				if (animator.GetCurrentAnimatorStateInfo(0).IsName("Hidden"))
				{
					Destroy(gameObject);
				}
			}
		}
	}
}
