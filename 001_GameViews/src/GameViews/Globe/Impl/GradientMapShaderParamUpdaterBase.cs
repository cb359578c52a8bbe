/*
 * Pushes day/night and globe-geometry values into a material whenever UpdateShaderParameters is
 * called. Awake finds the material once, preferring the renderer and falling back to a skybox. The
 * update reads the clock, player, camera controls, gradient map and earth sphere through static
 * accessors, using defaults when one is absent. From time of day relative to player longitude it
 * derives the midday direction. From the current camera it derives the earth's centre and horizon
 * in viewport pixels, then writes everything as shader properties.
 */
using Game;
using Game.Player;
using GameData;
using GameViews.Globe;
using GameResources.MapData;
using static Utils;
using Vector3 = UnityEngine.Vector3;
using UnityEngine;

namespace GameViews.Globe.Impl
{
    public class GradientMapShaderParamUpdaterBase : MonoBehaviour
    {
        /// <summary>
        /// Set once in Awake; while it is null, UpdateShaderParameters does nothing.
        /// </summary>
        private Material material;

        /// <summary>
        /// Has no caller in this class; derived types decide when to invoke it.
        /// </summary>
        protected void UpdateShaderParameters()
        {
            if (material != null)
            {
                var gradientMapTexture = gradientMap != null ? gradientMap.currentGradient : null;
                var gradientMapSize = gradientMapTexture != null ? new Vector2(gradientMapTexture.width, gradientMapTexture.height) : Vector2.zero;

                // Only the fractional part of the day is kept, so 3.25 days gives 0.25.
                var timeOfDay = gameClock != null ? gameClock.currentTime.daysFloat % 1.0f : 0.0f;

                // Treated as a fraction of a full turn, like timeOfDay; 0.5 is used when there is
                // no player.
                var longitudeOfCameraOffset = player != null ? player.coordinates.x : 0.5f;
                var distanceFromSurface = globeCameraControls != null ? globeCameraControls.distanceFromSurface : 1.0f;
                var userCameraFloor = globeCameraControls != null ? globeCameraControls.userCameraFloor : 0.001f;
                var maxAngularDistanceToFirstLitPointAtEquator = 3.0f;
                // Maps the camera distance from the span 3 to 50 times the camera floor (0.003 to
                // 0.05 with the default floor) onto 0 to 3 degrees, and clamps the result to that
                // range.
                var angularDistanceToFirstLitPointAtEquator = Maths.Clamp(Maths.ConvertBetweenRanges(distanceFromSurface, 3.0f * userCameraFloor, 50.0f * userCameraFloor, 0.0f, maxAngularDistanceToFirstLitPointAtEquator), 0.0f, maxAngularDistanceToFirstLitPointAtEquator);

                // For example, timeOfDay 0.25 and longitude 0.75 give -0.5, which wraps to 0.5, a
                // 180 degree turn.
                var offset = Maths.Wrap(timeOfDay - longitudeOfCameraOffset, 0.0f, 1.0f);

                Vector3 worldUp = earthSphere != null ? earthSphere.transform.up : Vector3.up;
                var rot = Quaternion.AngleAxis(offset * 360.0f, worldUp);
                // Starts from Vector3.back, tilts it about the x axis by the lit-point angle, then
                // spins it about the earth's up axis by the day offset.
                var dayCentre = rot * (Quaternion.AngleAxis(angularDistanceToFirstLitPointAtEquator, Vector3.right) * Vector3.back);

                var earthCentre = earthSphere.transform.position;
                var screenSize = new Vector2(currCamera.pixelWidth, currCamera.pixelHeight);
                Vector2 earthCentreScreenSpace = this.earthCentreScreenSpace;
                Vector2 earthHorizonScreenSpace = this.earthHorizonScreenSpace;
                var distanceToHorizon = (earthHorizonScreenSpace - earthCentreScreenSpace).magnitude;
                // Capped by the horizon's screen y, so it never exceeds the horizon point's height
                // above the bottom of the viewport.
                var distanceToHorizon2 = Mathf.Min(distanceToHorizon, earthHorizonScreenSpace.y);

                Vector2 offsetEarthCentreScreenSpace = earthCentreScreenSpace;
                // Example: a 1920 pixel wide screen and an 800 pixel radius give min(576, 1120) =
                // 576, a shift of 8.64, and so x moves +5.184 and y moves -8.64.
                if (distanceToHorizon < screenSize.x)
                {
                    float dyMaxOffset = 0.3f * screenSize.x;
                    float dyMaxOffset2 = Mathf.Min(dyMaxOffset, screenSize.x - distanceToHorizon);
                    float screenMixMaxShift = 0.015f * dyMaxOffset2;
                    offsetEarthCentreScreenSpace.x += 0.6f * screenMixMaxShift;
                    offsetEarthCentreScreenSpace.y -= screenMixMaxShift;
                }

                material.SetTexture("_GradientMap", gradientMapTexture);
                material.SetVector("_GradientMapSize", gradientMapSize);
                material.SetVector("_MidDayNormal", dayCentre);
                material.SetVector("_ScreenSize", screenSize);
                material.SetFloat("_GradientPixelLength", distanceToHorizon2);
                material.SetVector("_EarthCentreWorldSpace", earthCentre);
                material.SetVector("_EarthCentreScreenSpace", earthCentreScreenSpace);
                material.SetVector("_EarthHorizonScreenSpace", earthHorizonScreenSpace);
                material.SetFloat("_EarthRadiusScreenSpace", distanceToHorizon);
                material.SetVector("_OffsetEarthCentreScreenSpace", offsetEarthCentreScreenSpace);
            }
        }

        private void Awake()
        {
            material = FindMaterial();
        }


        private float earthRadius
        {
            // Collider radius times the x component of lossyScale only; 0 when there is no sphere.
            get { return earthSphere != null ? earthSphere.radius * earthSphere.transform.lossyScale.x : 0.0f; }
        }

        private Vector3 earthCentre
        {
            get { return earthSphere.transform.position; }
        }

        /// <summary>
        /// W is the point on the camera's forward line through the earth centre that lies at the
        /// horizon point's depth. Projecting W therefore gives a centre whose screen distance to
        /// the horizon acts as the on-screen radius.
        /// </summary>
        private Vector3 earthCentreScreenSpace
        {
            get
            {
                var camDir = currCamera.transform.forward;
                var O = earthCentre;
                var P = earthHorizon;
                var d = Vector3.Dot(P - O, camDir);
                var W = O + d * camDir;
                var screenPos = currCamera.WorldToScreenPoint(W);
                return screenPos - cameraViewportOffset;
            }
        }

        private Vector3 earthHorizon
        {
            get
            {
                var R = earthRadius;
                var O = earthCentre;
                var tC = currCamera.transform;
                var C = tC.position;

                Vector3 horizon;
                var CO = O - C;
                var d = CO.magnitude;
                if (d > 0.0f)
                {
                    // Equals the angle at the camera between the line to the centre and the
                    // tangent line. For d = 2R, acos(0.5) is 60 degrees, so theta is 30 degrees.
                    var theta = Mathf.PI / 2.0f - Mathf.Acos(R / d);
                    float deg = -theta * Mathf.Rad2Deg;
                    var horizonToWorldBasis = Quaternion.AngleAxis(deg, tC.right);
                    // Perpendicular to both the camera-to-centre line and the camera's right axis;
                    // rotating it by theta about that right axis points it at the tangent point.
                    var horizonBasisX = Vector3.Cross(CO, tC.right).normalized;
                    horizon = horizonToWorldBasis * horizonBasisX;
                }
                else
                {
                    // Fallback when the camera sits exactly at the earth centre, where no tangent
                    // direction exists.
                    horizon = Vector3.up;
                }

                var P = O + horizon * R;
                return P;
            }
        }

        private Material FindMaterial()
        {
            // Prefer a renderer
            var renderer = GetComponent<Renderer>();
            if (renderer != null && renderer.sharedMaterial != null)
            {
                if (Application.isEditor && !Application.isPlaying)
                {
                    // Create a material instance that will not be saved in the project.
                    var mat = new Material(renderer.sharedMaterial);
                    renderer.material = mat;
                    return mat;
                }
                else
                {
                    // In play mode renderer.material hands back a per-renderer copy, so edits do
                    // not touch the shared asset.
                    return renderer.material;
                }
            }

            // Fall back on a skybox.
            var skybox = GetComponent<Skybox>();
            if (skybox != null && skybox.material != null)
            {
                // Copies the skybox material so parameter writes stay off the shared asset.
                skybox.material = new Material(skybox.material);
                return skybox.material;
            }

            return null;
        }

        private Vector3 earthHorizonScreenSpace
        {
            get { return currCamera.WorldToScreenPoint(earthHorizon) - cameraViewportOffset; }
        }

        private Camera currCamera
        {
            get
            {
                var camera = Camera.current;
                // Camera.current is only set during rendering, so outside it Camera.main is used.
                return camera != null ? camera : Camera.main;
            }
        }

        private Vector3 cameraViewportOffset
        {
            get
            {
                // Subtracting the viewport origin makes the screen positions relative to this
                // camera's pixel rect rather than to the whole screen.
                return new Vector3(currCamera.pixelRect.x, currCamera.pixelRect.y);
            }
        }

        private static IGame game
        {
            get { return GameData.Static.game; }
        }

        private static IPlayer player
        {
            get { return game != null ? game.player : null; }
        }

        private static GlobeCameraControls globeCameraControls
        {
            get { return game != null ? game.globeCameraControls : null; }
        }

        private static IGradientMap gradientMap
        {
            get { return Static.globeView != null ? Static.globeView.gradientMap : null; }
        }

        private static IClock gameClock
        {
            get { return GameData.Static.clock; }
        }

        private static SphereCollider earthSphere
        {
            get { return Static.globeView != null ? Static.globeView.earthSphere : null; }
        }
    }
}
