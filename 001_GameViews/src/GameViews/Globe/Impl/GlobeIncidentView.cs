/*
 * Shows one multiplayer incident as a UI label pinned to its point on the globe. Start copies the
 * incident's coordinates, transport icon, day and text into child widgets. Each Update then
 * projects that point to the UI and fades the label's CanvasGroup toward 1 or 0. The spawner must
 * assign incident and earthTransform before Start runs, and it polls isFinished to know when to
 * destroy the view. isFinished latches true when the incident lacks data or when the Animator
 * reports every layer done.
 */
using UnityEngine;
using UnityEngine.UI;

using static Utils;
using Text = UnityEngine.UI.Text;
using Game;
using GameData.Multiplayer;
using GameResources;
using GameResources.MapData;

using Vector3 = UnityEngine.Vector3;

namespace GameViews.Globe.Impl
{
    public class GlobeIncidentView : MonoBehaviour
    {
        /// <summary>
        /// Must be set before Start, which reads its coordinates once to fix the label's location.
        /// </summary>
        public IIncident incident;
        public Transform earthTransform;

        const float kFadeSpeed = 4.0f;
		static readonly float kMinCameraDistForAmbientIncidentsSq = Maths.Square(1.1f);
		static readonly float kMaxCameraDistForAmbientIncidentsSq = Maths.Square(50.0f);
		
        private bool _isFinished = false;
		
		private Image _transportImage;
		private Text _dayText;
		private Text _incidentText;
		private Animator _animator;
		private CanvasGroup _canvasGroup;
		
		/// <summary>
		/// Computed once in Start and treated as a point in earthTransform's local space. It is
		/// transformed to world space every frame so the label follows the globe's rotation.
		/// </summary>
		private Vector3 _incidentLocation;
		
		private ICity _city = null;

        public ICity city
        {
            get
            {
                return _city;
            }
        }

        public bool isFinished
        {
            get
            {
                return _isFinished;
            }
        }

        void Start()
        {
            _transportImage = gameObject.FindChildWithName("TransportImage").GetComponent<Image>();
            _dayText = gameObject.FindChildWithName("DayText").GetComponent<Text>();
            _incidentText = gameObject.FindChildWithName("IncidentText").GetComponent<Text>();
            _animator = gameObject.GetComponent<Animator>();
			_canvasGroup = gameObject.GetComponent<CanvasGroup>();
			
			Vector2 coords = incident.coordinates;
			_incidentLocation = GlobeMaths.CoordinatesToWorld(coords);

            // Sets alpha straight to its target on the first frame instead of fading from the
            // CanvasGroup's initial alpha.
            UpdateIncidentScreenPosAndVisibility(blendAlpha: false);

            // Cached so desiredAlpha can hide this label while that city is selected or hovered.
            // It is null when no city is found at the coordinates.
            _city = globeView.cityManager.FindCityAtLocation(coords);

            if (incident.transportType == null)
            {
                Utils.Log(Utils.LogType.Warning, "Incident has no transport type? Ignoring.");
            }
            else
            {
                _transportImage.sprite = assetData.IconForTransport(incident.transportType);
            }
			
			_dayText.text = "DAY " + incident.dayAdjustedForDateLine;
			_incidentText.text = incident.text;
			
			if (_transportImage.sprite == null)
            {
                Utils.Log(Utils.LogType.Warning, "Incident could not find icon for transport " + incident.transportType + ". Ignoring.");
            }
			
			if (_incidentText.text == null)
            {
                Utils.Log(Utils.LogType.Warning, "Incident has no text? Ignoring.");
            }
			
			//check if there is data for this view
			_isFinished = _transportImage.sprite == null || (incident.transportType == null) || string.IsNullOrEmpty(_incidentText.text);
        }
		
		void Update()
		{
			// Are we finished? (Note: once isFinished == true, it will remain true. It will not go back to false).
			_isFinished = _isFinished || _animator.AreAllAnimationsFinishedOnAllLayers();
			
			// Once finished, the view stops moving and fading; its owner destroys it on its next
			// pass.
			if (!_isFinished)
			{
				UpdateIncidentScreenPosAndVisibility();
			}
		}

        private void UpdateIncidentScreenPosAndVisibility(bool blendAlpha = true)
        {
            Vector3 incidentWorld = earthTransform.TransformPoint(_incidentLocation);
            gameObject.transform.position = globeView.WorldPositionToUIPosition(incidentWorld);

            if (blendAlpha)
            {
                // Moves alpha at kFadeSpeed per second, so a full 0 to 1 or 1 to 0 fade takes 0.25
                // s at any frame rate.
                _canvasGroup.alpha = Maths.MoveTowards(_canvasGroup.alpha, desiredAlpha, kFadeSpeed * UnityEngine.Time.deltaTime);
            }
            else
            {
                _canvasGroup.alpha = desiredAlpha;
            }
        }
		
		private float desiredAlpha
		{
			get
			{
                Vector3 incidentWorld = earthTransform.TransformPoint(_incidentLocation);

				Camera camera = Camera.main;
				Transform cameraTransform = camera.transform;
				Vector3 cameraPosition = cameraTransform.position;
				Vector3 cameraForward = cameraTransform.forward;
				
                Vector3 earthCentre = earthTransform.position;
                Vector3 incidentEarthNormal = (incidentWorld - earthCentre).normalized;

                float cameraDistSq = (cameraPosition - earthCentre).sqrMagnitude;
				
                bool incidentFacingCamera = globeView.ShouldShowOverlayWithEarthNormal(incidentEarthNormal);
				// Both distances are compared squared, so the camera must be between 1.1 and 50
				// units from the earth's centre. For example, at 2 units the squared value 4 lies
				// between 1.21 and 2500.
				bool cameraFarEnough = cameraDistSq > kMinCameraDistForAmbientIncidentsSq;
				bool cameraCloseEnough = cameraDistSq < kMaxCameraDistForAmbientIncidentsSq;
				// A positive dot product with the camera's forward means the point is in front of
				// the camera, so points behind it are never shown.
				bool incidentInFrontOfCamera = Vector3.Dot(incidentWorld - cameraPosition, cameraForward) > 0.0f;
				// The label hides while its own city is selected or hovered.
				bool thisIncidentIsHighlighted = (_city != null) && (city.isSelected || city.isHovered);
				
				// Visibility is all or nothing; the gradual fade between the two values happens in
				// UpdateIncidentScreenPosAndVisibility.
				return
					(globeView.showMultiplayerLayer && incidentFacingCamera && cameraFarEnough && cameraCloseEnough && incidentInFrontOfCamera && !thisIncidentIsHighlighted) ?
						1.0f :
						0.0f;
			}
		}
		
		private static GameResources.IAssetData assetData
		{
			get
			{
				return GameResources.Static.assetData;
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
