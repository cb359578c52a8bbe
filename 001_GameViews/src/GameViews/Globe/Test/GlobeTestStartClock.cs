/*
 * Test behaviour that, on Start, makes the shared game clock pass time on the default layer at
 * timeSpeed real seconds per game hour, or logs a message when no clock exists.
 */
using UnityEngine;

namespace GameViews.Globe.Test
{
	public class GlobeTestStartClock : MonoBehaviour
	{
		[Tooltip("The speed at which the clock should be set to progress time (measured in real seconds per game hour)")]
		public float timeSpeed = 5f;
			
		void Start () {
			if(clock != null)
				clock.PassTimeAtSpeed(timeSpeed, GameData.ClockLayer.Default);
			else
				Utils.Log ("GlobeTestStartClock could not find clock to start :-/");
		}
		
		static GameData.IMutableClock clock { get { return GameData.Static.clock; } }
	}
}
