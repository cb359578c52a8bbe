/*
 * Places the local player's marker on the globe and drives a companion TransportIcon label in a UI
 * canvas. Awake clones the icon prefab and parents it to the canvas. Start subscribes to player
 * travel events and picks up the current player, and Update moves the dot to the player's
 * coordinates every frame. Every event, and the focussed and hidden setters, funnel into
 * UpdateVisualState. That method decides whether the dot and icon show, which transport the icon
 * displays and whether it is highlighted.
 */
using UnityEngine;
using UnityEngine.Events;
using Game;
using Game.Player;
using GameData;
using GameResources.MapData;
using static Utils;
using Texture = UnityEngine.Texture;

using Vector3 = UnityEngine.Vector3;

namespace GameViews.Globe
{
    public class PlayerDot : MonoBehaviour
    {
        public TransportIcon transportIconPrefab;    // Text box/icon drawn above the player dot
        public Canvas transportIconCanvas;

        /// <summary>
        /// Holds the event subscriptions made in Start so OnDestroy can remove them all at once.
        /// </summary>
        private DynamicEventHelper _eventHelper = new DynamicEventHelper();

        public IPlayer player { get; set; }

        public bool focussed
        {
            get { return _focussed; }
            // Refreshes visuals only when the value actually changes.
            set { if (_focussed != value) { _focussed = value; UpdateVisualState(); } }
        }

        public bool hidden
        {
            get { return _hidden; }
            set { if (_hidden != value) { _hidden = value; UpdateVisualState(); } }
        }

        public bool highlighted
        {
            // Stored on the TransportIcon; only UpdateVisualState sets it, from whether a story
            // section is waiting.
            get { return _transportIcon.highlight; }
            private set { _transportIcon.highlight = value; }
        }
        
        public void Reset()
        {
            focussed = false;
            SetTransportIcon(null);	// No transport icon
            UpdateVisualState();
        }

        public void SetTransportIcon(Texture icon)
        {
        }

        // NOTE: These just use the first component in the tree (no ocean or other sphere offsets)...
        public Vector2 coordinates
        {
            get
            {
                return player.coordinates;
            }
        }

        public Vector3 playerEarthNormal
        {
            get
            {
                // World-space point for the player's coordinates, used both as the surface normal
                // and to build the dot's local transform.
                Vector3 result = GlobeMaths.CoordinatesToWorld(coordinates);
                return result;
            }
        }

        public Transform3 playerLocalTransform
        {
            get
            {
                return GlobeMaths.WorldPosToTransform(playerEarthNormal);
            }
        }
		
        private bool _focussed;
        private bool _hidden;

        private SpriteRenderer _playerDot;
        private TransportIcon _transportIcon;

        void Awake()
        {
            GameObject dot = gameObject.FindChildWithName("Dot");
            _playerDot = dot.GetComponent<SpriteRenderer>();

            // Instantiate the transport icon prefab so we can manage it ourselves!
            _transportIcon = Instantiate<TransportIcon>(transportIconPrefab);
            // This back reference lets the icon follow the dot's world position and facing.
            _transportIcon.playerDot = this;
            // The icon lives under the UI canvas rather than under the dot, so OnDestroy must
            // destroy it explicitly.
            _transportIcon.transform.SetParentKeepingLocalTransform(transportIconCanvas.transform);
        }

        void Start()
        {
            _eventHelper.AddListener("PlayerBeganTravellingTo", (object source, DynamicEvent.Args args) => PlayerBeganTravelling());
            _eventHelper.AddListener("PlayerChangedTransport", (object source, DynamicEvent.Args args) => PlayerChangedTransport());
            _eventHelper.AddListener("PlayerJourneyStoryPoint", (object source, DynamicEvent.Args args) => PlayerJourneyStoryPoint());
            _eventHelper.AddListener("PlayerArrivedAtCity", (object source, DynamicEvent.Args args) => PlayerArrivedAtCity());
            // Re-reads GameData.Static.player when a player is created, so a dot started before
            // the player exists begins tracking it.
            _eventHelper.AddListener(Game.Constants.kEvent_PlayerCreated, (object source, DynamicEvent.Args args) => player = GameData.Static.player);
            player = GameData.Static.player;

            UpdateVisualState();
        }
		
		void OnDestroy()
		{
			// This doesn't really matter, because we're destroying the DynamicEventHelper, but...
            _eventHelper.RemoveAllListeners();
        
            if (_transportIcon != null)
            {
                Destroy(_transportIcon.gameObject);
            }
            _transportIcon = null;
		}
		
        private void PlayerBeganTravelling()
        {
            UpdateVisualState();
        }
		
        private void PlayerChangedTransport()
        {
            UpdateVisualState();
        }
		
        private void PlayerArrivedAtCity()
        {
            UpdateVisualState();
        }
		
        private void PlayerJourneyStoryPoint()
        {
            // Story points only refresh an unfocussed dot; a focussed dot keeps its icon hidden.
            if(!focussed)
            {                
                UpdateVisualState();
            }
        }

        void Update()
        {
            if (player != null)
            {
                Transform3 localTransform = playerLocalTransform;
                transform.localPosition = localTransform.translation;
                transform.localRotation = localTransform.rotation;
                
                // Polled every frame while a story is pending or the icon is highlighted, so the
                // highlight clears once the story starts.
                if(storySectionWaitingToStart || highlighted)
                {
                    UpdateVisualState();
                }
            }
        }

        void UpdateVisualState()
        {
            if (player != null)
            {
                // The dot shows only while the player has an active journey.
                bool airborn = player.activeJourney != null;

                // Hidden...?
                if (hidden || !airborn)
                {
                    _playerDot.enabled = false;
                    _transportIcon.show = false;
                }
                else
                {
                    _playerDot.enabled = true;
                    
                    // NB if focussed...
                    if (focussed)
                    {
                        _transportIcon.show = false;
                    }
                    else
                    {
                        _transportIcon.show = true;
                        
                        string transportName = player.currentTransportType;
                        _transportIcon.transportName = transportName;
                        
                        // Highlights the icon while the player is in the JourneyStory state but
                        // the story has not yet begun.
                        highlighted = storySectionWaitingToStart;
                    }
                }
            }
            else
            {
                // With no player, only the dot is disabled; the icon keeps its previous show
                // state.
                _playerDot.enabled = false;
            }
        }
		
        bool storySectionWaitingToStart
		{
			get
			{
				// Requires a non-null player; both callers check this first.
				return ((player.state == Game.Player.PlayerState.JourneyStory) &&
                    !gameController.storyIsInProgress);
			}
		}

        static GameController gameController
        {
            get
            {
                return GameData.Static.game.gameController;
            }
        }
    }
}
