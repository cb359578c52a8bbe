using UnityEngine;
using GameViews.Globe.Impl;
using GameData;
using UnityEngine.UI;
using static Utils;
using Vector3 = UnityEngine.Vector3;
using Text = UnityEngine.UI.Text;

namespace GameViews.Globe.Impl
{
	/// <summary>
	/// Positions and scales a city's label on the canvas each frame to follow the city.
	/// </summary>
	public class CityText : MonoBehaviour
	{
		
		public City city;
		
		private Text _nameText;
		private Text _infoText;
		
		public float textWorldOffsetLen = 1f; // amount to go in the direction pointing away from the earth, in world units, to calculate the 'vertical' separation
											  // between this and it's counterpart Y position.
		public float maxTextOffsetUI = 30f; // where the city text actually renderes below its centre
		public float minTextScaleRatio = 0.5f;
		public float nameTextOffsetMultiplier = 1f;
		public float infoTextOffsetMultiplier = 0.5f;
		
		// Use this for initialization
		private void Awake()
		{
			_nameText = gameObject.FindChildWithName("NameText").GetComponent<Text>();
			_infoText = gameObject.FindChildWithName("InfoText").GetComponent<Text>();
		}
		
		void Start()
		{
			UpdateText();
		}
		
		// Update is called once per frame
		void Update()
		{
			UpdateText();
		}
		
		private void UpdateText()
		{
			// no point updating it if it's not active
			if (_nameText.enabled || _infoText.enabled)
			{
				transform.position = city.CalculateCityTextPosition();
				float overheadOffset = textVerticalOffsetUI;
				
				{
					var tr = _nameText.transform;
					tr.localPosition = tr.localPosition.WithY(overheadOffset * nameTextOffsetMultiplier);
				}
				
				{
					var tr = _infoText.transform;
					tr.localPosition = tr.localPosition.WithY(-overheadOffset * infoTextOffsetMultiplier);
				}
				
				// Labels shrink as the city's on-screen upward offset shrinks, e.g. offset 15 of
				// 30 gives scale 0.75 with min ratio 0.5.
				float scale = overheadOffset / maxTextOffsetUI;
				scale = Utils.Maths.ConvertBetweenRanges(scale, 0.0f, 1f, minTextScaleRatio, 1.0f);
				
				{
					var localScale = new Vector3(scale, scale, scale);
					_nameText.transform.localScale = localScale;
					_infoText.transform.localScale = localScale;
				}
			}
		}

		/// <summary>
		/// Screen height of a short world step along camera up at the city, capped at
		/// maxTextOffsetUI, giving a distance-based spacing.
		/// </summary>
		private float textVerticalOffsetUI
		{
			get
			{
				Vector3 up = textWorldOffsetLen * Camera.main.transform.up;
				Vector2 centre = city.CalculateCityTextPosition();
				Vector2 lookAhead = city.CalculateCityTextPosition( up);
				return Mathf.Min( Mathf.Abs( centre.y - lookAhead.y), maxTextOffsetUI);
			} 
		}
	}
}
