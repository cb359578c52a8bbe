/*
 * Animates the star particle backdrop behind the globe. Each Update sets every live particle's
 * alpha from the camera's zoom and the game time of day. It then rotates the particle system one
 * full turn per game day about an axis that blends from the camera's view direction when zoomed in
 * to the earth's up axis when far out. The spin is driven by the game clock rather than frame
 * time, so its speed follows the clock.
 */
using UnityEngine;
using static Utils;
using GameData;
using Game;
using GameResources;

#pragma warning disable 109

namespace GameViews.Globe
{
	using UnityEngine;
	using static Utils;
	using GameResources;
	using GameResources.MapData;

	using Time = Utils.Time;
	using Vector3 = UnityEngine.Vector3;

	public class StarField : MonoBehaviour
	{
        public Vector2 zoomedSpinPivotOffset;
		
        ParticleSystem  _particleSystem;
		/// <summary>
		/// Sized to maxParticles once in Awake and reused for every alpha rewrite.
		/// </summary>
		ParticleSystem.Particle[]	_particleBuffer;
		/// <summary>
		/// Game-clock time of the last spin. It is read from the clock in Awake, so the clock must
		/// exist by then.
		/// </summary>
		Time _prevSpinUpdateTime;
		float _currParticleAlpha = 1.0f;

        void Awake()
        {
            _particleSystem = gameObject.FindChildWithName("Particle System").GetComponent<ParticleSystem>();
			_particleBuffer = new ParticleSystem.Particle[_particleSystem.maxParticles];
			_prevSpinUpdateTime = clock.currentTime;
        }
		
		void Update()
		{
			UpdateStarOpacity();
			UpdateSpin();
		}
		
		private void UpdateStarOpacity()
		{
			// Opacity from globe zoom level...
			float zoomOpacity = Maths.NormClamp(globeCameraDistanceFromSurface, 0.05f, 0.5f);

			// Opacity from level of day...
            float midMidnight = 1.0f / 24.0f;

            float modifier = 0.5f;
            // Distance in days from 1/24 of the day, wrapped to [-0.5, 0.5] so times on either
            // side of midnight count as close. For example, 0.95 minus 0.0417 wraps to about
            // -0.09, giving 0.09.
            float linearDistanceFromDay = Mathf.Abs(Maths.Wrap(currTimeOfDayProportion - midMidnight, -0.5f, 0.5f));
            // With modifier 0.5, the range ends a quarter of a day away from that time.
            float proportionDay = Maths.NormClamp(linearDistanceFromDay, 0.0f, 0.5f * modifier);
            float dayOpacity = 1.0f - proportionDay;
            
            // Combine both opacities...
            float finalAlpha = Mathf.Max(dayOpacity, zoomOpacity);
            
            // The larger term wins, so stars show when the camera is far out or when the clock is
            // near that time of day.
            SetParticlesAlpha(finalAlpha);
		}
		
		private void UpdateSpin()
        {
            Time currTime = clock.currentTime;
			Time deltaTime = currTime - _prevSpinUpdateTime;
			_prevSpinUpdateTime = currTime;
			
			Transform cameraTransform = Camera.main.transform;
			Vector3 cameraRight = cameraTransform.right;
			Vector3 cameraUp = cameraTransform.up;
			
			// Spin axis...
			float proportionSpaceLike = Maths.NormClamp(globeCameraDistanceFromSurface, globeCameraUserCameraFloor, 1.0f);
			// Falls back to world up when there is no globe view.
			Vector3 planeUp = (globeView != null) ? globeView.earthSphere.transform.up : Vector3.up;
			Vector3 cameraForward = Camera.main.transform.forward;
			// Near the camera floor the stars spin about the view direction; as the distance
			// approaches 1.0 from the surface, the axis swings to the earth's up vector.
			Vector3 spinAxis = Utils.Vector3.SphericalLerp(cameraForward, planeUp, proportionSpaceLike);

			// Rotation pivot...
			Vector3 spaceLikePivotOffset = Vector3.zero;
			Vector3 zoomedInPivotOffset = zoomedSpinPivotOffset.x * cameraRight + zoomedSpinPivotOffset.y * cameraUp;
			Vector3 pivotOffset = Vector3.Lerp(zoomedInPivotOffset, spaceLikePivotOffset, proportionSpaceLike);
			// The pivot moves from the inspector offset in the camera's right/up plane when zoomed
			// in to the world origin when far out.
			_particleSystem.transform.position = pivotOffset;
			
			// Amount to spin by...
			float spinAmount = (360.0f * deltaTime).daysFloat;
			// (360 * deltaTime).daysFloat gives one full turn per game day, so half a day elapsed
			// rotates 180 degrees.
			_particleSystem.transform.Rotate(spinAxis, spinAmount, Space.World);
		}
		
        private void SetParticlesAlpha(float newAlpha)
        {
            // Skips the particle copy when the alpha has not changed.
            if (newAlpha != _currParticleAlpha)
			{
				_currParticleAlpha = newAlpha;
				
				// Only the first particleCount entries hold live particles, and SetParticles
				// writes back just those.
				int particleCount = _particleSystem.GetParticles(_particleBuffer);
				for (int i = 0; i < particleCount; i++)
				{
					Color c = (Color)_particleBuffer[i].color;
					c.a = newAlpha;
					_particleBuffer[i].color = c;
				}
				
				_particleSystem.SetParticles(_particleBuffer, particleCount);
			}
        }

        private static GlobeCameraControls globeCameraControls
        {
            get
            {
                return (GameData.Static.game != null) ? GameData.Static.game.globeCameraControls : null;
            }
        }

        private static float globeCameraDistanceFromSurface
        {
            get
            {
                // With no camera controls, the distance is float.MaxValue, which counts as fully
                // zoomed out.
                return (globeCameraControls != null) ? globeCameraControls.distanceFromSurface : float.MaxValue;
            }
        }

        private static float globeCameraUserCameraFloor
        {
            get
			{
				return (globeCameraControls != null) ? globeCameraControls.userCameraFloor : 0f;
			}
		}
        
        private static IClock clock
        {
            get
            {
                return GameData.Static.clock;
            }
        }

        private static float currTimeOfDayProportion
        {
            get
            {
                return (clock != null) ? clock.currentTimeOfDay.daysFloat : 0.0f;
            }
        }

        private static IGlobeView globeView
        {
            get
            {
                return global::GameViews.Static.globeView;
            }
        }
    }
}
