/*
 * Caches the parts of the globe from named children of its game object ("3D" and "UICanvas") on
 * Awake, and exposes them through the interface; most members rely on Awake having run first.
 * Coordinate helpers convert between unit directions on the globe and world points using the "3D"
 * child's transform. Further helpers convert world, screen and viewport points into positions on
 * the UI canvas plane. Visibility tests compare a normal's angle from the camera direction against
 * a horizon angle, which comes from the earth collider's scaled radius and the camera distance.
 * The 2D toggle drives the canvas animator, and the breadcrumb toggle forwards to the multiplayer
 * manager.
 */
using UnityEngine;

using GameViews.Globe.Impl;

/// <summary>
/// GlobeView.cs
/// 
/// The view for the globe which shows cities and journeys between them.
/// </summary>
namespace GameViews.Globe {
    public class GlobeView : MonoBehaviour, IGlobeView {
        private GameObject _threeDChild;
        private PlayerDot _player;
        private Canvas _uiCanvas;
        private Animator _uiCanvasAnimator;
        private IGradientMap _gradientMap;
        private SphereCollider _earthSphere;

        private bool _showMultiplayerLayer = true;
        private bool _showMultiplayerGhosts = true;

        /// <summary>
        /// Hashed once so the animator calls below avoid a string lookup each time.
        /// </summary>
        static int kAnimatorShowParamHash = Animator.StringToHash("Show");

        //
        // IGlobeView interface
        //

        public ICityManager cityManager { get; private set; }

        public IJourneyManager journeyManager { get; private set; }

        public IMultiplayerManager multiplayerManager { get; private set; }

        public IGradientMap gradientMap { get { return _gradientMap; } }

        /// <summary>
        /// Explicit implementation: code holding an IGlobeView gets the "3D" child's transform,
        /// while code holding a GlobeView still sees this component's own transform; the conversion
        /// helpers cast to IGlobeView to get the "3D" one.
        /// </summary>
        Transform IGlobeView.transform {
            get {
                return _threeDChild.transform;
            }
        }

        public PlayerDot player {
            get { return _player; }
        }

        public SphereCollider earthSphere {
            get { return _earthSphere; }
        }

        // 2D Layer

        public bool show2DLayer {
            get {
                // The animator's "Show" parameter is the only store of this state. The setter
                // compares against it, so setting the current value again neither logs nor calls
                // SetBool.
                return _uiCanvasAnimator.GetBool(kAnimatorShowParamHash);
            }
            set {
                if(value != show2DLayer) {
                    Utils.Log("GlobeView: " + (value?"Showing":"Hiding") + " 2DLayer");
                    _uiCanvasAnimator.SetBool(kAnimatorShowParamHash, value);
                }
            }
        }

        // Multiplayer layer

        public bool showMultiplayerLayer {
            get {
                return _showMultiplayerLayer;
            }
            set {
                if(value != showMultiplayerLayer) {
                    Utils.Log("GlobeView: " + (value?"Showing":"Hiding") + " multiplayer layer");
                    _showMultiplayerLayer = value;
                }
            }
        }

        public bool showMultiplayerGhosts {
            get {
                return _showMultiplayerGhosts;
            }
            set {
                if(value != showMultiplayerGhosts) {
                    Utils.Log("GlobeView: " + (value?"Showing":"Hiding") + " multiplayer ghosts");
                    _showMultiplayerGhosts = value;
                }
            }
        }

        public bool showLocalPlayerIncidentBreadcrumbTrail {
            get {
                return multiplayerManager.showLocalPlayerIncidentBreadcrumbTrail;
            }

            // Unlike the other toggles there is no change check, so every assignment logs and is
            // forwarded even when the value is unchanged.
            set {
                Utils.Log("GlobeView: " + (value ? "Showing" : "Hiding") + " local player incident breadcrumb trail");
                multiplayerManager.showLocalPlayerIncidentBreadcrumbTrail = value;
            }
        }

        //
        // Public interface
        //

        public Vector3 GlobeNormalToWorldPosition(Vector3 globePosition) {
            // we assume globes are normalized, so don't multiply with scaling factor
            // normalize just in case
            return ((IGlobeView)this).transform.TransformPoint(globePosition.normalized);
        }

        public Vector3 WorldPositionToGlobeNormal(Vector3 worldPosition) {
            // The point is taken into the "3D" child's local space and then normalised, so the
            // result is a unit direction from the globe centre whatever the distance; a point at
            // the centre gives a zero vector.
            return ((IGlobeView)this).transform.InverseTransformPoint(worldPosition).normalized;
        }
        
        public Vector3 WorldPositionToUIPosition(Vector3 worldPosition) {
            // Projects with the main camera, which need not be the UI canvas camera used in the
            // conversion that follows.
            Vector3 viewportPosition = Camera.main.WorldToViewportPoint(worldPosition);
            return ViewportPositionToUIPosition(viewportPosition);
        }
        
        public Vector3 ScreenPositionToUIPosition(Vector3 screenPosition) {
            Vector3 viewportPosition = uiCanvas.worldCamera.ScreenToViewportPoint(screenPosition);
            return ViewportPositionToUIPosition(viewportPosition);
        }
        
        public Vector3 ViewportPositionToUIPosition(Vector3 viewportPosition) {
            // Falls back to the main camera when the canvas has no world camera assigned.
            Camera uiCamera = uiCanvas.worldCamera != null ? uiCanvas.worldCamera : Camera.main;
            Vector3 uiPosition = uiCamera.ViewportToWorldPoint(viewportPosition);
            // ViewportToWorldPoint treats the viewport z as a distance in front of the camera, and
            // planeDistance is added on top along the camera's forward axis. A viewport point with
            // z 0 therefore lands exactly on the canvas plane.
            uiPosition += uiCamera.transform.forward * uiCanvas.planeDistance;
            return uiPosition;
        }
        
        public Canvas uiCanvas {
            get { return _uiCanvas; }
        }

        //
        // MonoBehaviour interface
        //

        private void Awake() {
            // Every lookup here depends on these exact child names in the prefab hierarchy, and
            // the "3D" child must be found first because the others are searched beneath it.
            _threeDChild = gameObject.FindChildWithName("3D");

            GameObject citiesGo = _threeDChild.FindChildWithName("Cities");
            cityManager = citiesGo.GetComponentWhichImplements<ICityManager>();
            
            GameObject journeysGo = _threeDChild.FindChildWithName("Journeys");
            journeyManager = journeysGo.GetComponentWhichImplements<IJourneyManager>();
            
            GameObject multiplayerGo = _threeDChild.FindChildWithName("Multiplayer");
            multiplayerManager = multiplayerGo.GetComponentWhichImplements<IMultiplayerManager>();
            
            GameObject playerGo = _threeDChild.FindChildWithName("Player");
            _player = playerGo.GetComponent<PlayerDot>();

            GameObject uiCanvasGo = gameObject.FindChildWithName("UICanvas");
            _uiCanvas = uiCanvasGo.GetComponent<Canvas>();
            _uiCanvasAnimator = uiCanvasGo.GetComponent<Animator>();

            _gradientMap = _threeDChild.FindChildWithName("Earth").GetComponentWhichImplements<IGradientMap>();
            _earthSphere = _threeDChild.FindChildWithName("Earth").GetComponent<SphereCollider>();
        }

        private float horizonAngle {
            get {
                Vector3 cameraPos = Camera.main.transform.position;
                Vector3 earthPos = _threeDChild.transform.position;

                // Only the x component of the lossy scale is applied to the collider radius.
                float earthRadius = earthSphere.radius * earthSphere.transform.lossyScale.x;
                float cameraToEarthPosDistance = (cameraPos - earthPos).magnitude;
                // This is the angle at the earth centre between the camera direction and a tangent
                // line from the camera. For example, a radius of 1 and a distance of 2 give
                // acos(0.5), which is about 1.047 rad (60°). With the camera inside the sphere the
                // ratio exceeds 1, Acos yields NaN, and both tests below return false.
                return Mathf.Acos(earthRadius / cameraToEarthPosDistance);
            }
        }

        private Vector3 earthToCameraDir {
            get {
                Vector3 cameraPos = Camera.main.transform.position;
                Vector3 earthPos = _threeDChild.transform.position;
                return (cameraPos - earthPos).normalized;
            }
        }

        private float CalcEarthCameraAngleForNormal(Vector3 testNormal) {
            // Vector3.Angle returns degrees in 0..180, so it is converted to radians to match
            // horizonAngle. testNormal is compared with a world-space direction, so it must be in
            // world orientation.
            return Vector3.Angle(testNormal, earthToCameraDir) * Mathf.Deg2Rad;
        }

        public bool ShouldShowOverlayWithEarthNormal(Vector3 testNormal) {
            // Overlays use only 65% of the visible cap. With the camera at twice the radius, the
            // 60° horizon gives a cutoff of 39°, which hides overlays near the limb.
            return CalcEarthCameraAngleForNormal(testNormal) < 0.65f * horizonAngle;
        }

        public bool IsNormalOnThisSideOfWorld(Vector3 testNormal) {
            // True for any normal on the hemisphere cap the camera can actually see, up to the
            // tangent horizon.
            return CalcEarthCameraAngleForNormal(testNormal) < horizonAngle;
        }
    }
}
