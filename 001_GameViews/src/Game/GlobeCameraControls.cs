using UnityEngine;

namespace Game
{
    /// <summary>
    /// On the "GlobeCamera" object (the main camera): looks at surface coordinates of the globe from
    /// a distance above its surface, in globe radii. It spins while the prologue runs and when
    /// asked to, zooms on a target object and follows it, and takes the user's zoom (the mouse
    /// wheel and the "Zoom" event) and drag, each of which raises UserInteractedWithGlobeCamera.
    /// </summary>
    public class GlobeCameraControls : MonoBehaviour
    {
        public enum Mode { Free, Zoomed, PrologueSpin }

        public float userCameraFloor = 0.1f;
        public float zoomedDistance = 0.3f;
        public float globeDistance = 2.5f;
        public float maxDistance = 5f;
        public float spinSpeed = 0.01f;
        public float moveSpeed = 4f;
        public float dragSpeed = 1f;

        Vector2 _lookAt = new Vector2(0.5f, 0.3f);
        Vector2 _targetLookAt = new Vector2(0.5f, 0.3f);
        float _distance;
        float _targetDistance;
        Vector3 _lastMousePosition;
        DynamicEventHelper _eventHelper = new DynamicEventHelper();

        public Mode mode { get; private set; }
        public GameObject targetObject { get; private set; }
        public float distanceFromSurface { get { return _distance; } }
        public bool autoSpin { get; set; }
        public bool invertCameraZoom { get; set; }

        /// <summary>
        /// Leaves any target and moves to the coordinates and distance, at once unless animated.
        /// </summary>
        public void SetLookAtCoordinates(Vector2 coordinates, float distance, bool animated)
        {
            CancelAutomaticMovement();
            _targetLookAt = coordinates;
            _targetDistance = distance;
            if (!animated)
            {
                _lookAt = coordinates;
                _distance = distance;
            }
        }

        /// <summary>
        /// Moves in close to the object and follows it.
        /// </summary>
        public void ZoomOnObject(GameObject target)
        {
            targetObject = target;
            mode = Mode.Zoomed;
            _targetDistance = zoomedDistance;
        }

        /// <summary>
        /// Stops following a target and stays where the camera is.
        /// </summary>
        public void CancelAutomaticMovement()
        {
            targetObject = null;
            if (mode == Mode.Zoomed)
            {
                mode = Mode.Free;
            }
            _targetLookAt = _lookAt;
            _targetDistance = _distance;
        }

        void Awake()
        {
            _distance = _targetDistance = globeDistance;
            _eventHelper.AddListener("Zoom", (source, args) => Zoom((float)args.data["zoom"]));
        }

        void OnDestroy()
        {
            _eventHelper.RemoveAllListeners();
        }

        /// <summary>
        /// A positive amount zooms in: each unit halves the distance. Zooming out leaves the target.
        /// </summary>
        void Zoom(float amount)
        {
            if (mode == Mode.PrologueSpin)
            {
                return;
            }
            if (amount < 0f)
            {
                CancelAutomaticMovement();
            }
            _targetDistance = Mathf.Clamp(_targetDistance * Mathf.Pow(2f, -amount), userCameraFloor, maxDistance);
            DynamicEvent.Raise(GlobeCameraConstants.kEvent_UserInteractedWithGlobeCamera);
        }

        void Update()
        {
            IGame game = GameData.Static.game;
            if (game.prologueActive)
            {
                mode = Mode.PrologueSpin;
                targetObject = null;
            }
            else if (mode == Mode.PrologueSpin)
            {
                mode = Mode.Free;
                SetLookAtCoordinates(game.player.coordinates, globeDistance, true);
            }

            if (mode != Mode.PrologueSpin && !Utils.Input.IsMouseOverUI())
            {
                float scroll = Input.GetAxis("Mouse ScrollWheel");
                if (scroll != 0f)
                {
                    Zoom((invertCameraZoom ? -scroll : scroll) * GameViews.Settings.PlayerPrefsReader.scrollSensitivity);
                }

                // Dragging turns the globe under the camera: the surface follows the mouse.
                Vector3 drag = Input.mousePosition - _lastMousePosition;
                if (Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0) && drag != Vector3.zero)
                {
                    CancelAutomaticMovement();
                    float scale = dragSpeed * _distance / Screen.height;
                    _targetLookAt.x -= drag.x * scale;
                    _targetLookAt.y = Mathf.Clamp(_targetLookAt.y + drag.y * scale, 0.1f, 0.9f);
                    DynamicEvent.Raise(GlobeCameraConstants.kEvent_UserInteractedWithGlobeCamera);
                }
            }
            _lastMousePosition = Input.mousePosition;

            if (mode == Mode.PrologueSpin || autoSpin)
            {
                _targetLookAt.x += spinSpeed * Time.unscaledDeltaTime;
            }

            Transform globe = GameViews.Static.globeView.transform;
            if (mode == Mode.Zoomed && targetObject == null)
            {
                mode = Mode.Free;
            }
            else if (targetObject != null)
            {
                _targetLookAt = GlobeMaths.WorldToCoordinates(globe.InverseTransformPoint(targetObject.transform.position));
            }

            float t = Mathf.Clamp01(moveSpeed * Time.unscaledDeltaTime);
            _lookAt += GlobeMaths.OffsetBetweenCoordinates(_lookAt, _targetLookAt) * t;
            _distance = Mathf.Lerp(_distance, _targetDistance, t);

            transform.position = globe.TransformPoint(GlobeMaths.CoordinatesToWorld(_lookAt) * (1f + _distance));
            transform.rotation = Quaternion.LookRotation(globe.position - transform.position, globe.up);
        }
    }
}
