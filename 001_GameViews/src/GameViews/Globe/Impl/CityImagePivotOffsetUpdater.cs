/*
 * Each frame, lifts this object by half the height of the sprite on its "WithCustomOffset" child,
 * times that child's y scale. Height 2 with scale 1.5 gives y = 1.5. X and z are kept, and with no
 * sprite the object returns to its local origin.
 */
using UnityEngine;

namespace GameViews.Globe.Impl
{
	public class CityImagePivotOffsetUpdater : MonoBehaviour
	{
		private GameObject _withCustomOffsetObj;
		private SpriteRenderer _spriteRenderer;

		public CityImagePivotOffsetUpdater()
		{
		}

		private void Awake()
		{
			_withCustomOffsetObj = GameObjectExtensions.FindChildWithName(gameObject, "WithCustomOffset");
			_spriteRenderer = _withCustomOffsetObj.GetComponent<SpriteRenderer>();
		}

		private void Update()
		{
			if (_spriteRenderer.sprite != null)
			{
				float spriteHeight = _spriteRenderer.sprite.bounds.size.y;
				Vector3 localPos = transform.localPosition;
				localPos.y = 0.5f * spriteHeight * _withCustomOffsetObj.transform.localScale.y;
				transform.localPosition = localPos;
			}
			else
			{
				transform.localPosition = Vector3.zero;
			}
		}
	}
}
