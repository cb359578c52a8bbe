/*
 * Draws a city's dot sprite: the CityState chooses the sprite and base colour, and selection or
 * hover forces the base alpha to 1. The drawOpacity fade that City sets each frame multiplies that
 * base alpha. m_drawOpacity starts at 0, so the dot is invisible until City fades it in. Every
 * frame the dot is also scaled down as the camera gets closer.
 */
using UnityEngine;
using GameResources.MapData;
using Game;
using Game.Player;
using static Utils;
using Vector3 = UnityEngine.Vector3;
using GameData;

namespace GameViews.Globe.Impl
{
	public class CityDot : MonoBehaviour
	{
		
		public Sprite dot_Normal;
		public Sprite dot_AvailableDestination;
		public Sprite dot_CurrentLocation;
		public Sprite dot_HasClue;
		
		private CityState m_cityDotState;
		
		private bool m_isSelected;
		
		private bool m_isHovered;
		
		private SpriteRenderer m_cityDotSpriteRenderer;
		
		/// <summary>
		/// Multiplies the state colour's alpha; City moves it towards 0 or 1 each frame.
		/// </summary>
		private float m_drawOpacity;
		
		public float minCameraDistForScaling = 1f;
		public float maxCameraDistForScaling = 25f;
		public float minScaleFromCamera = .2f;
		
		// this is the colour we use when fading. We get our colour from m_cityDotSpriteRenderer.color, which
		// is (colour with this base opacity) * opacity. We need to remember the base opacity and just set that
		// stuff the next time we need to fade.
		private float m_colourBaseOpacity = 1f;
		
		public Color dot_normalColour;
		public Color dot_availableDestinationColour;
		public Color dot_currentLocationColour;
		public Color dot_hasClueColour;
		
		/// <summary>
		/// Captured in Awake, so any serialized value is replaced by the transform's scale at that
		/// moment.
		/// </summary>
		public Vector3 originalLocalScale;
		
		public bool isSelected
		{
			get { return m_isSelected; }
			set
			{
				m_isSelected = value;
				UpdateDotAppearance();
			}
		}
		
		public bool isHovered
		{
			get
			{
				return m_isHovered;
			}

			set
			{
				m_isHovered = value;
				UpdateDotAppearance();
			}
		}
		
		public CityState cityDotState
		{
			get
			{
				return m_cityDotState;
			}

			set
			{
				if( value != m_cityDotState)
				{
					m_cityDotState = value;
					UpdateDotAppearance();
				}
			}
		}
		
		public float drawOpacity
		{
			get
			{
				return m_drawOpacity;
			}

			set
			{
				// Only the alpha is rewritten; the RGB set by SetCityColour is kept.
				if( m_drawOpacity != value)
				{
					Color c = m_cityDotSpriteRenderer.color;
					// re-scale the colour with our base opacity and this opacity.
					c = c.WithA( m_colourBaseOpacity * value);
					m_cityDotSpriteRenderer.color = c;
				}
				m_drawOpacity = value;
			}
		}

		private void UpdateDotAppearance()
		{
			// Called only from setters; an unmatched state leaves the previous sprite.
			switch (cityDotState)
			{
				case CityState.Normal:
					m_cityDotSpriteRenderer.sprite = dot_Normal;
					break;
				case CityState.AvailableDestination:
					m_cityDotSpriteRenderer.sprite = dot_AvailableDestination;
					break;
				case CityState.CurrentLocation:
					m_cityDotSpriteRenderer.sprite = dot_CurrentLocation;
					break;
				case CityState.HasClue:
					m_cityDotSpriteRenderer.sprite = dot_HasClue;
					break;
			}
			SetCityColour(GetCurrentColour());
		}

		private Color GetCurrentColour()
		{
			// Green is returned only if the state matches no case.
			Color desiredColor = Color.green;
			switch (cityDotState)
			{
				case CityState.Normal:
					desiredColor = dot_normalColour;
					break;
				case CityState.AvailableDestination:
					desiredColor = dot_availableDestinationColour;
					break;
				case CityState.CurrentLocation:
					desiredColor = dot_currentLocationColour;
					break;
				case CityState.HasClue:
					desiredColor = dot_hasClueColour;
					break;
			}
			if (isSelected || isHovered)
			{
				// Selected or hovered dots use their state colour at full base alpha; drawOpacity
				// is still applied afterwards.
				desiredColor.a = 1.0f;
			}
			return desiredColor;
		}

		private void SetCityColour(Color colour)
		{
			// Stored so later drawOpacity changes multiply the state's own alpha, not an already
			// faded one.
			m_colourBaseOpacity = colour.a;
			m_cityDotSpriteRenderer.color = colour.WithA(m_colourBaseOpacity * drawOpacity);
		}
		
		void Awake()
		{
			m_cityDotSpriteRenderer = GetComponent<SpriteRenderer>();
			originalLocalScale = this.transform.localScale;
		}
		
		// Use this for initialization
		void Start()
		{
			UpdateDotSize();
		}
		
		// Update is called once per frame
		void Update()
		{
			UpdateDotSize();
		}
		
		void UpdateDotSize()
		{
			Vector3 moveVec = transform.position - Camera.main.transform.position;
			// Clamping keeps the distance inside the 1 to 25 range before it is mapped.
			float cameraDist = Mathf.Clamp(moveVec.magnitude, minCameraDistForScaling, maxCameraDistForScaling);
			// Maps camera distance 1 to 25 onto scale 0.2 to 1, so a dot 1 unit away or closer
			// draws at a fifth of its original size.
			float scale = Utils.Maths.ConvertBetweenRanges(cameraDist, minCameraDistForScaling, maxCameraDistForScaling, minScaleFromCamera, 1f);
			this.transform.localScale = Vector3.Scale(originalLocalScale, new Vector3(scale, scale, scale));
		}
	}
}
