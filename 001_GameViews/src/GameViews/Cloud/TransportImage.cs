using UnityEngine;
using UnityEngine.UI;

namespace GameViews.Cloud
{
	/// <summary>
	/// The picture of the player's transport among the clouds, placed as its "Transport
	/// Placements" data says. It shows while the player travels and bobs up and down as it goes.
	/// </summary>
	public class TransportImage : ShowHideViewBase
	{
		const string kTransportPlacementsFolder = "Transport Placements";
		const float kFadeSpeed = 4f;
		const float kPixelsToUnits = 0.061363637f;

		public Image _transportImage;
		public float bobAmplitude = 5f;
		public float bobSpeed = 2f;

		public bool stationary { get; set; }

		float _amplitudeMultiplier = 1f;
		string _transportName;
		Vector3 _offset;
		float _shownFade;

		public float amplitudeMultiplier
		{
			get { return _amplitudeMultiplier; }
			set { _amplitudeMultiplier = value; }
		}

		public string transportName
		{
			get { return _transportName; }
			set
			{
				if (value != _transportName)
				{
					_transportName = value;
					SetImage(string.IsNullOrEmpty(value) ? null : Resources.Load<TransportImageData>(Utils.Resource.PathCombine(kTransportPlacementsFolder, value)));
				}
			}
		}

		/// <summary>
		/// Offsets are in pixels of the reference picture, as for the landmarks.
		/// </summary>
		public void SetImage(TransportImageData data)
		{
			_transportImage.sprite = data != null ? data.sprite : null;
			_offset = data != null ? (Vector3)(data.offset * kPixelsToUnits) : Vector3.zero;
			float scale = data != null ? data.scale : 1f;
			_transportImage.transform.localScale = new Vector3(scale, scale, scale);
			_transportImage.transform.localPosition = _offset;
		}

		public override float GetShownAlpha()
		{
			return _shownFade;
		}

		protected override void OnViewUpdate()
		{
			bool visible = isShown && !stationary && _transportImage.sprite != null;
			_shownFade = Utils.Maths.MoveTowards(_shownFade, visible ? 1f : 0f, kFadeSpeed * Time.deltaTime);
			_transportImage.color = _transportImage.color.WithA(_shownFade);

			float bob = stationary ? 0f : bobAmplitude * amplitudeMultiplier * Mathf.Sin(bobSpeed * Time.time);
			_transportImage.transform.localPosition = _offset + new Vector3(0f, bob, 0f);
		}
	}
}
