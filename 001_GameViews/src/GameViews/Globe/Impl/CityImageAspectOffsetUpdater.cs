using UnityEngine;

/// <summary>
/// Extra script attached to each city that moves the landmark image based on aspect ratio
/// </summary>
namespace GameViews.Globe.Impl
{
	/// <summary>
	/// Moves the landmark image between two offsets according to the screen aspect ratio.
	/// </summary>
	public class CityImageAspectOffsetUpdater : MonoBehaviour
	{
		public City city;

		public float minAspectRatio = 1.25f;

		public float maxAspectRatio = 1.77777777777f;

		public Vector3 minAspectRatioOffset = Vector3.zero;

		public Vector3 maxAspectRatioOffset = Vector3.zero;


		private void Start()
		{
			DoUpdate();
		}

		private void Update()
		{
			DoUpdate();
		}

		private void DoUpdate()
		{
			if (city.showCityImage)
			{
				float aspect = Utils.Render.CurrentRenderAspect();
				// Maps aspect 1.25..1.78 to 0..1, e.g. 1.5 gives about 0.47 of the way to the wide
				// offset.
				float _lerp = Utils.Maths.ConvertBetweenRanges(aspect, minAspectRatio, maxAspectRatio, 0f, 1f);
				gameObject.transform.localPosition = Vector3.Lerp(minAspectRatioOffset, maxAspectRatioOffset, _lerp);
			}
		}
	}
}
