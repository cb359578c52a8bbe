using System.Collections.Generic;
using UnityEngine;

namespace GameViews.Cloud
{
	/// <summary>
	/// The clouds that drift across the cloud menu: a number of Cloud copies of the prefab, spread
	/// along their lives at first, each started again at the edge once it has drifted across and
	/// faded. Slow drift gathers them in the middle.
	/// </summary>
	public class Clouds : ShowHideViewBase
	{
		public Cloud cloudPrefab;
		public int numberOfClouds = 6;
		public float normalDriftSpeed = 1f;
		public float slowDriftSpeed = 0.05f;
		const float kFadeSpeed = 4f;

		List<Cloud> _clouds = new List<Cloud>();
		bool _slowDrift;
		float _shownFade;

		public bool slowDrift
		{
			get { return _slowDrift; }
			set
			{
				_slowDrift = value;
				foreach (Cloud cloud in _clouds)
					cloud.driftSpeed = driftSpeed;
			}
		}

		float driftSpeed
		{
			get { return _slowDrift ? slowDriftSpeed : normalDriftSpeed; }
		}

		public override float GetShownAlpha()
		{
			return _shownFade;
		}

		void Awake()
		{
			for (int i = 0; i < numberOfClouds; i++)
			{
				Cloud cloud = Instantiate(cloudPrefab);
				cloud.transform.SetParentKeepingLocalTransform(transform);
				cloud.driftSpeed = driftSpeed;
				cloud.progress = (float)i / numberOfClouds;
				_clouds.Add(cloud);
			}
		}

		protected override void OnShownValueChanged()
		{
			foreach (Cloud cloud in _clouds)
				cloud.isShown = isShown;
		}

		protected override void OnViewUpdate()
		{
			_shownFade = Utils.Maths.MoveTowards(_shownFade, isShown ? 1f : 0f, kFadeSpeed * Time.deltaTime);

			// A cloud that has drifted across hides itself; it comes back at the start of its life.
			foreach (Cloud cloud in _clouds)
			{
				if (isShown && cloud.isFullyHidden && cloud.progress >= 1f)
				{
					cloud.Reset(0f);
					cloud.isShown = true;
				}
			}
		}
	}
}
