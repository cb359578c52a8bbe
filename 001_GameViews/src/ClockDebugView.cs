/*
 * Builds a multi-line text report of the shared clock for a debug panel, and rebuilds it on every
 * read of debugText. It reads the time, the dominant layer's speed and each clock layer's state
 * and completion time from the IClock that Static.clock returns, then adds the engine timescale.
 */
using static Utils;
using GameData;

public class ClockDebugView : DebugViewTextBase 
{
	public override string viewName { get { return "Clock"; } }

	private static IClock clock 
	{ 
		get 
		{ 
			return Static.clock; 
		} 
	}

	protected override string debugText
	{
		get
		{
			Time currentTime = clock.currentTime;
			float secondsPerHour = clock.realSecondsPerHour;
			// This is the inverse of the speed, so 0.5 real seconds per game hour gives 2 game
			// hours per real second.
			float hoursPerSecond = 1.0f / secondsPerHour;
			
			ClockLayer currentLayer = clock.currentDominantLayer;

			string debugText = "Clock Info\n\n";

			debugText += "Current Time: " + StringForTime(currentTime) + "\n";
			debugText += "Real Secs Per Game Hour: " + secondsPerHour.ToString("0.00") + "\n";
			// Speeds slower than one game hour per real second are shown in minutes instead, so 30
			// real seconds per hour shows 2.00 game minutes per real second.
			if (hoursPerSecond >= 1)
			{
				debugText += "Game Hours Per Real Sec: " + hoursPerSecond.ToString("0.00") + "\n";
			}
			else
			{
				float minutesPerSecond = hoursPerSecond * Constants.Time.minutesPerHour;
				debugText += "Game Mins Per Real Sec: " + minutesPerSecond.ToString("0.00") + "\n";
			}
			debugText += "Current Dominant Layer: " + currentLayer.ToString() + "\n";
			debugText += "\n";

			// Layers

			ClockLayer[] allLayers = (ClockLayer[])System.Enum.GetValues(typeof(ClockLayer));

			foreach (ClockLayer layer in allLayers)
			{
				bool layerIsActive = clock.IsLayerActive(layer);

				string symbol;
				// The dominant layer is marked "> ", other active layers "-  " and inactive layers
				// with blanks, which keeps the names aligned.
				if (layer == currentLayer)
				{
					symbol = "> ";
				}
				else if (layerIsActive)
				{
					symbol = "-  ";
				}
				else
				{
					symbol = "   ";
				}

				debugText += symbol + layer.ToString();

				if (layerIsActive)
				{
					Time completionTime = clock.LayerCompletionTime(layer);
					float layerSpeed = clock.SpeedOnLayer(layer);

					debugText += ", Completion Time: " + StringForTime(completionTime) + ", Real Seconds Per Game Hour For Layer: " + layerSpeed.ToString("0.00");
				}

				debugText += "\n";
			}

			debugText += "UnityEngine.Time.Timescale: " + UnityEngine.Time.timeScale.ToString() + "\n";
			
			return debugText;
		}
	}

	static string StringForTime(Time time)
	{
		return time.days+"d " + time.hoursPart.hours+"h " + +time.minutesPart.minutes+"m";
	}
}
