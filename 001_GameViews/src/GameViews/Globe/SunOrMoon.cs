/*
 * Each frame, places a camera-facing sprite for the sun or moon around the globe and sets how
 * visible it is. Update eases a show proportion toward 1 while the globe camera is within
 * maxGlobeCameraDistanceFromSurfaceToShow of the surface, and toward 0 otherwise. It then
 * positions the sprite and turns that proportion into the sprite's alpha. The position starts at
 * the globe centre, pushed along the camera's forward axis, and adds a screen-space offset plus a
 * point on a circle whose angle follows the in-game time of day. Awake must run before Update,
 * because it caches the SpriteRenderer.
 */
using Game;
using GameData.Multiplayer;
using UnityEngine;
using static Utils;
using Vector3 = UnityEngine.Vector3;
using Time = UnityEngine.Time;

namespace GameViews.Globe {
    /// <summary>
    /// The sun or moon, whichever is currently in-game.
    /// </summary>
    public class SunOrMoon : UnityEngine.MonoBehaviour {
        
        #region Public fields
        /// <summary>
        /// Added to the clock's day fraction before it becomes an angle, so a value of 0.5 places
        /// this body half a turn from one with 0.
        /// </summary>
        public float timeOfDayProportionOffset;
        
        /// <summary>
        /// When set, opacity is also scaled by a factor that depends on the time of day.
        /// </summary>
        public bool applyMoonAlpha;

        public float distanceBehindEarth = 10f;

        public Vector2 orbitOffset = Vector2.zero;

        public float orbitRadius = 10f;

        public float maxGlobeCameraDistanceFromSurfaceToShow = 1f;

        public float showHideSpeed = 1f;

        public float opacityBlendStartRadius = 1f;
        #endregion

        #region Private fields
        private SpriteRenderer _spriteRenderer;

        /// <summary>
        /// Runs from 0 (hidden) to 1 (shown), and drives both the sprite's opacity and how far it
        /// slides out from behind the globe.
        /// </summary>
        private float _currentShowProportion;
        #endregion

        #region Unity lifecycle methods

        private void Awake() {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }
        
        private void Update() {
            var visible = shouldBeVisible;
            var desiredVisibleVal = visible ? 1f : 0f;
            // The step is showHideSpeed times deltaTime, so a speed of 1 takes about one second to
            // go from hidden to fully shown.
            _currentShowProportion = (_currentShowProportion.MoveTowards(
                desiredVisibleVal, (showHideSpeed * Time.deltaTime)));
            
            UpdateSunTransform();

            // Clamped so the alpha written to the sprite color stays within 0 to 1.
            var finalOpacity = Mathf.Clamp01(
                _currentShowProportion.ConvertBetweenRanges(0f, 
                    opacityBlendStartRadius, 0f, 1f));

            if (applyMoonAlpha) {
                // Fade alpha out if we're close to noon or midnight

                var absCurrTimeOfDayProportion = Mathf.Abs(
                    currTimeOfDayProportion.Wrap(-0.5f, 0.5f));

                float alphaMul = 1 - absCurrTimeOfDayProportion
                    .NormClamp(0f, 0.25f);

                finalOpacity *= alphaMul;
            }
            
            var col = _spriteRenderer.color;
            col.a = finalOpacity;
            _spriteRenderer.color = col;

            // Disables the renderer once it is fully transparent, so it is not drawn at all.
            _spriteRenderer.enabled = (finalOpacity > 0f);
        }

        #endregion

        #region Update transform methods

        private void UpdateSunTransform() {
            var camT = Camera.main.transform;
            var camPos = camT.position;
            var camForward = camT.forward;
            var camUp = camT.up;
            var camRight = camT.right;

            // Falls back to the world origin when no globe view is registered.
            var center = globeView != null
                ? globeView.earthSphere.transform.position
                : Vector3.zero;

            // Behind earth, from cam
            var fromBehindEarth = camForward;
            
            // Behind earth, plus offset
            var posBehindEarth = (center + 
                (distanceBehindEarth * fromBehindEarth));
            
            // Get camera-right and camera-up values, multiply by our offset
            // values, add both together
            var orbitOffsetPos = (orbitOffset.x * camRight + 
                orbitOffset.y * camUp);

            // Rotates camera-up around camera-forward by the day fraction times 360 degrees, so
            // one day is one full circle in the view plane; a fraction of 0.25 turns it 90
            // degrees.
            var rotatedEarthToPosDir = Quaternion.AngleAxis(
                (currTimeOfDayProportion + timeOfDayProportionOffset) * 360f, 
                camForward) * camUp;

            var orbitPos = orbitRadius * rotatedEarthToPosDir;

            var unclampedFinalWorldPos = posBehindEarth + orbitOffsetPos + 
                orbitPos;
            
            // At a show proportion of 0 the sprite sits at posBehindEarth, behind the globe, and
            // as the proportion rises to 1 it slides out to the offset orbit point.
            var finalWorldPos = Vector3.Lerp(
                posBehindEarth, 
                unclampedFinalWorldPos, _currentShowProportion);

            transform.position = finalWorldPos;

            // Turns the sprite to face the camera and passes the camera's up so the sprite does
            // not roll.
            transform.LookAt(camPos, camUp);
        }
        
        #endregion

        #region Private properties

        private bool shouldBeVisible {
            get {
                return globeCameraDistanceFromSurface < (
                    maxGlobeCameraDistanceFromSurfaceToShow);
            }
        }

        private static GlobeCameraControls globeCameraControls {
            get {
                return GameData.Static.game != null
                    ? GameData.Static.game.globeCameraControls
                    : null;
            }
        }

        private static float globeCameraDistanceFromSurface {
            get {
                // Without camera controls this returns float.MaxValue, so shouldBeVisible is false
                // and the sprite fades out.
                return globeCameraControls != null 
                    ? globeCameraControls.distanceFromSurface 
                    : float.MaxValue;
            }
        }

        private static GameData.IClock clock {
            get { return GameData.Static.clock; }
        }

        private static float currTimeOfDayProportion {
            // Returns 0 when there is no clock, which leaves the angle set by
            // timeOfDayProportionOffset alone.
            get { return clock != null 
                    ? clock.currentTimeOfDay.daysFloat
                    : 0f;
            }
        }
        
        private static IGlobeView globeView {
            get { return Static.globeView; }
        }

        #endregion

    }
}
