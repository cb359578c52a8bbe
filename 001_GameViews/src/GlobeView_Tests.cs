/*
 * Test that succeeds once the game clock's minutes exceed 10. It fails if more than five seconds
 * of Utils time pass first, and it checks both conditions on every TestUpdate.
 */
using UnityEngine;
using Testomatic;

using UTime = Utils.Time;

using GameData;

public class GlobeView_Tests : Test
{
	public IMutableClockContainer _clock;
	public GameData.IMutableClock clock { 
		get { return _clock.Result; }
		set { _clock.Result = value; }
	}
	
	protected override void TestUpdate()
	{
		// Desired result
		if (clock.currentTime.minutes > 10)
			Succeed ();
		
		// Timed out
		if (UTime.time > UTime.ForSeconds(5))
			Fail ("Desired game clock time not reached within test timeout.");
	}
}
