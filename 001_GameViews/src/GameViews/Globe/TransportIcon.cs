/*
 * UI label that follows the player dot across the screen and shows its transport sprite through
 * Animator Show and Highlight flags. PlayerDot sets show, highlight and transportName. Each Update
 * projects the dot's world position to the UI and shows the label only when the dot faces the
 * viewer's side of the globe. It also re-checks whether the GameObject should stay active.
 * Clicking the label asks the globe controls to focus on the player.
 */
using System;
using GameData;
using GameResources;
using Game;

#pragma warning disable 109

namespace GameViews.Globe
{
    using UnityEngine;
    using UnityEngine.UI;
	using static Utils;

	using Vector3 = UnityEngine.Vector3;
	
	public class TransportIcon : MonoBehaviour
	{
        public PlayerDot playerDot;
		
		/// <summary>
		/// Parameter hashes are computed once and reused for every Animator call.
		/// </summary>
		private static readonly int animatorShowParamHash = Animator.StringToHash("Show");
		private static readonly int animatorHighlightParamHash = Animator.StringToHash("Highlight");
		
		// User state
		private bool _show;
		private bool _highlight;
		private string _transportName;
		
		// Children
		private Image _transportIcon;
		private new Button _button;
		
		// Components
		private RectTransform _rectTransform;
		private Animator _animator;
		private CanvasGroup _canvasGroup;
		
		public bool show
        {
            get { return _show; }
            set { _show = value; UpdateIsActive(); }
        }

        public bool highlight
        {
            get { return _highlight; }
            set { _highlight = value; UpdateIsActive(); }
        }
		
		public string transportName
		{
			get { return _transportName; }
			set
			{
				if (value != _transportName)
				{
					_transportName = value;
					
					// A null or empty name clears the sprite instead of looking one up.
					if (!String.IsNullOrEmpty(transportName))
					{
						_transportIcon.sprite = assetData.IconForTransport(transportName);
					}
					else
					{
                        _transportIcon.sprite = null;
					}
					
					UpdateIsActive();
				}
			}
		}
		
		public void OnClicked()
		{
            Utils.Log("Player Transport Icon Clicked.");
			globeControls.FocusOnPlayer();
		}
		
        private void UpdateIsActive()
        {
            // && binds before ||. The object stays active while it is requested, or while the
            // canvas alpha is above zero so a hide animation can finish fading.
            bool active = show && _transportIcon != null || _canvasGroup.alpha > 0.0f;
            gameObject.SetActive(active);
        }
		
		void Awake()
		{
			GameObject transportIcon = gameObject.FindChildWithName("TransportImage");
			_transportIcon = transportIcon.GetComponent<Image>();
			_rectTransform = GetComponent<RectTransform>();
			_button = GetComponent<Button>();
			_animator = GetComponent<Animator>();
			_canvasGroup = GetComponent<CanvasGroup>();
		}
		
		void Update()
		{
            // Keeps the label drawn on top of its sibling UI elements.
            transform.SetAsLastSibling();

			Vector3 world_position = playerDot.transform.position;
            Vector3 ui_position = globeView.WorldPositionToUIPosition(world_position);
            _rectTransform.position = ui_position;
            
            // The dot's up vector is its earth normal, so labels for dots on the far side of the
            // globe are hidden.
            if (show && _transportIcon != null &&
                    (globeView.IsNormalOnThisSideOfWorld(playerDot.transform.up)))
            {
                internalIsShown = true;
                internalIsHighlighted = highlight;
            }
			else
			{
				internalIsHighlighted = false;
				internalIsShown = false;
			}

			UpdateIsActive();
		}
		
		private bool internalIsShown
		{
			get { return _animator.GetBool(animatorShowParamHash); }
			// Disables the button together with the animation flag so a hidden label cannot be
			// clicked.
			set { _animator.SetBool(animatorShowParamHash, value); _button.enabled = value; }
		}
		
		private bool internalIsHighlighted
		{
			get { return _animator.GetBool(animatorHighlightParamHash); }
			set { _animator.SetBool(animatorHighlightParamHash, value); }
		}
		
		private static IAssetData assetData
        {
            get
            {
                return GameResources.Static.assetData;
            }
        }
		
        private static GlobeControls globeControls
        {
            get
            {
                return (GameData.Static.game != null) ? GameData.Static.game.globeControls : null;
            }
        }

        private static IGlobeView globeView
        {
            get
            {
                return Static.globeView;
            }
        }
	}
}
