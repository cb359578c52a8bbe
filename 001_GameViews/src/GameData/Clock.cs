/*
 * Keeps the game time and advances it each frame from a per-layer table of time commands, where
 * the entry on the lowest-ordered active layer sets the speed. Commands arrive through the
 * IMutableClock methods, and each one replaces any earlier command on its layer. A command with a
 * target time is removed and announced once the clock reaches that time. Update feeds each frame's
 * delta through UpdateForTime, which stops at a command's target and hands the leftover delta to
 * the next dominant layer. Time changes raise day, hour and minute events, and the two pause
 * layers drive the engine timescale.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using static Utils;
using static Utils.Save;
using Time = Utils.Time;
using LogType = Utils.LogType;

namespace GameData
{
	public class Clock : MonoBehaviour, IClock, IMutableClock, ICustomSave
	{
		/// <summary>
		/// Writing this field directly, as loading does, changes the time without raising any clock
		/// event.
		/// </summary>
		[SerializeField]
		public Time m_currentTime = Time.zero;


		// IClock

		public Time currentTime
		{
			get
			{
				return m_currentTime;
			}
			set
			{
				// Events are raised after the new value is stored, so handlers that read
				// currentTime see the new time; the order is day, hour, hour passed, then minute.
				Time oldTime = m_currentTime;
				m_currentTime = value;

				if (oldTime.days != value.days)
				{
					DynamicEvent.Raise("ClockDayChanged", new Dictionary<string, object> {
						{"time", currentTime},
						{"layer", currentDominantLayer}
					});
				}
				
				if (oldTime.hours != value.hours)
				{
					DynamicEvent.Raise("ClockHourChanged", new Dictionary<string, object> {
						{"time", currentTime},
						{"layer", currentDominantLayer}
					});
					
					long deltaMins = value.minutes - oldTime.minutes;
					// A step from 9:59 to 10:00 is a one-minute delta and raises ClockHourPassed,
					// while a jump of several minutes across the hour raises only
					// ClockHourChanged.
					if (deltaMins == 1)	// note this doesn't fire if the minutes deltas were artificially vast
					{
						DynamicEvent.Raise("ClockHourPassed", new Dictionary<string, object> {
							{"time", currentTime},
							{"layer", currentDominantLayer}
						});
					}
				}
				
				if (oldTime.minutes != value.minutes)
				{
					DynamicEvent.Raise("ClockMinuteChanged", new Dictionary<string, object> {
						{"time", currentTime},
						{"layer", currentDominantLayer}
					});
				}
			}
		}
		
		public Time currentTimeOfDay
		{
			get
			{
				return currentTime.hoursPart;
			}
		}
		
		public ClockLayer currentDominantLayer
		{
			get
			{
				return currentStackElement.layer;
			}
		}

		public float realSecondsPerHour
		{
			get
			{
				return currentStackElement.realSecondsPerHour;
			}
		}
		
		public bool isPaused
		{
			get
			{
				// When the command table is empty the speed falls back to 0, so the clock is
				// paused whenever no layer is active.
				return realSecondsPerHour <= 0;
			}
		}

		public bool IsLayerActive(ClockLayer layer)
		{
			return timeStack.ContainsKey(layer);
		}

		public float SpeedOnLayer(ClockLayer layer)
		{
			if (IsLayerActive(layer))
			{
				return timeStack[layer].realSecondsPerHour;
			}
			
			return 0;
		}
		
		public Time LayerCompletionTime(ClockLayer layer)
		{
			if (IsLayerActive(layer))
			{
				return timeStack[layer].completeAtTime;
			}
			
			return Time.ForMinutes(-1);
		}

		/// <summary>
		/// The largest Time value marks commands that run until they are cancelled or replaced;
		/// such commands never finish on their own.
		/// </summary>
		static readonly Time kCompletionNever = Time.maxValue;

		public float defaultProgressionRate;

		// IMutableClock

		public void PauseTime(ClockLayer layer)
		{
			PassTimeAtSpeed(0, layer);
		}
		
		public void PassTimeAtSpeed(float realSecondsPerHour, ClockLayer layer)
		{
			TimeStackElement element = new TimeStackElement();
			element.layer = layer;
			element.realSecondsPerHour = realSecondsPerHour;
			element.completeAtTime = kCompletionNever;
			AddTimeStackElement(element);
		}
		
		public void PassTimeUntilTimeOfDay(Time targetTimeOfDay, float realSecondsPerHour, ClockLayer layer)
		{
			Time currentTime = this.currentTime;
			// If the current time is day 3 at 20:00 and the target is 06:00, day 3 06:00 is
			// already past, so day 4 06:00 is used; a target equal to now is kept and finishes at
			// once.
			Time targetTime = Time.ForDays(currentTime.days) + targetTimeOfDay;
			if (targetTime < currentTime)
			{
				targetTime += Time.ForDays(1);
			}
			
			PassTimeUntilGameTime(targetTime, realSecondsPerHour, layer);
		}
		
		public void PassTimeUntilGameTime(Time targetTime, float realSecondsPerHour, ClockLayer layer)
		{
			TimeStackElement element = new TimeStackElement();
			element.layer = layer;
			element.realSecondsPerHour = realSecondsPerHour;
			element.completeAtTime = targetTime;
			AddTimeStackElement(element);
		}
		
		public void PassTimeUntilGameTime(Time targetTime, float maximumClockSecondsPerHour, Time minimumRealTimeToPass, Time maximumRealTimeToPass, ClockLayer layer)
		{
			Time clockTimeToPass = targetTime - currentTime;
			// minClockSPH is the real-seconds-per-game-hour value that makes the span take exactly
			// the minimum real time.
			float minClockSPH = minimumRealTimeToPass.secondsFloat / clockTimeToPass.hoursFloat;
			
			if (clockTimeToPass >= Time.ForHours(1))
			{
				float maxClockSPH = maximumRealTimeToPass.secondsFloat / clockTimeToPass.hoursFloat;
				// For 4 game hours, a real time of 20 to 60 seconds and a requested 10, the bounds
				// are 5 and 15, so 10 stays and the span takes 40 real seconds. Spans under one
				// hour skip the clamp and use the minimum-time speed.
				float clockSPH = Mathf.Clamp(maximumClockSecondsPerHour, minClockSPH, maxClockSPH);
				
				PassTimeUntilGameTime(targetTime, clockSPH, layer);
			}
			else
			{
				PassTimeUntilGameTime(targetTime, minClockSPH, layer);
			}
		}
		
		public void PassTimeForPeriod(Time period, float realSecondsPerHour, ClockLayer layer)
		{
			TimeStackElement element = new TimeStackElement();
			element.layer = layer;
			element.realSecondsPerHour = realSecondsPerHour;
			element.completeAtTime = currentTime + period;
			AddTimeStackElement(element);
		}
		
		public bool CancelTimeCommandForLayer(ClockLayer layer)
		{
			// Pause layers set the engine timescale to 0 when they are added, and it returns to 1
			// only once neither pause layer remains, whichever layer is being cancelled.
			bool wasActive = timeStack.Remove(layer);

			// Update the timescale, useful when ClockLayer.ExternalPause was the last thing pausing us
			if (   timeStack.ContainsKey(ClockLayer.ExternalPause) == false
				&& timeStack.ContainsKey(ClockLayer.FullScreenQuestionPause) == false)
			{
				UnityEngine.Time.timeScale = 1.0f;
			}

			return wasActive;
		}

		// ICustomSave

		public void OnSaveOrLoad(ref JToken saveData, Operation operation)
		{
			// The same calls handle both saving and loading, and they use the raw field, so
			// loading raises no time events.
			Save.DoSaveOrLoadFor(ref m_currentTime, saveData, "currentTime", operation);
			Save.DoSaveOrLoadFor(ref timeStack, saveData, "timeStack", operation);

			// Fix deserialisation issues with the TimeStackElement (enums are getting clobbered with ints on this platform)
			IList<TimeStackElement> ElementsToReAdd = new List<TimeStackElement>();
			foreach (var elementPair in timeStack)
			{
				TimeStackElement element = elementPair.Value;
				ClockLayer dictionaryLayer = elementPair.Key;

				if (element.layer != dictionaryLayer)
				{
					Log(LogType.Warning, "Clock deserialisation: Fixing incorrectly deserialised layer element (layers " + dictionaryLayer + " and " + element.layer + " don't match.");

					// Fix the problem
					element.layer = dictionaryLayer;
					ElementsToReAdd.Add(element);
				}
			}

			// Do this after the iteration as we must not alter the collection we are reading from
			foreach (TimeStackElement element in ElementsToReAdd)
			{
				// Writing during the first loop would change the dictionary while it is being
				// enumerated, which its enumerator rejects.
				timeStack[element.layer] = element;
			}
		}

		// MonoBehaviour

		void Update()
		{
			// Each pass advances time on the current dominant layer and returns the unused part of
			// the delta. The loop ends when all of the delta is used or the clock is paused.
			for (Time delta = Time.deltaTime; delta > Time.zero; delta = UpdateForTime(delta)) ;
		}

		Time UpdateForTime(Time deltaTime)
		{
			TimeStackElement element = currentStackElement;
			
			float SPH = element.realSecondsPerHour;
			// Zero or reverse speeds use none of the delta and return zero, which ends the Update
			// loop.
			if (SPH > 0)
			{
				float hoursPerSecond = SPH != 0 ? 1 / SPH : 0;



				Time originalTime = currentTime;
				Time fullDeltaTime = originalTime;
				
				// Adds the game seconds per real second times deltaTime; at 60 real seconds per
				// game hour, one real second moves the clock one game minute.
				fullDeltaTime += Time.ForHours(hoursPerSecond).secondsFloat * deltaTime;
				
				float consumedProportionOfDeltaTime = 1.0f;
				
				if (element.completeAtTime != kCompletionNever)
				{
					Time realCompleteTime = fullDeltaTime;
					
					if (element.realSecondsPerHour > 0 && element.completeAtTime < realCompleteTime)
					{
						fullDeltaTime = element.completeAtTime;
					}
					else if (element.realSecondsPerHour < 0 && element.completeAtTime > realCompleteTime)
					{
						fullDeltaTime = element.completeAtTime;
					}
					
					// Finds where the clipped end lies between the start and the unclipped end.
					// From 10:00, with an unclipped end of 11:00 and a target of 10:15, a quarter
					// of the delta is used and three quarters are returned.
					if (originalTime.secondsFloat != realCompleteTime.secondsFloat)
					{
						consumedProportionOfDeltaTime = Maths.ConvertBetweenRanges(fullDeltaTime.secondsFloat, originalTime.secondsFloat, realCompleteTime.secondsFloat, 0.0f, 1.0f);
						consumedProportionOfDeltaTime = Mathf.Clamp(consumedProportionOfDeltaTime, 0.0f, 1.0f);
						
					}
				}
				
				currentTime = fullDeltaTime;
				// currentTime is set first so that UpdateTimeStack sees the reached target and
				// drops the finished command before the next pass picks a new dominant layer.
				UpdateTimeStack();
				return deltaTime * (1.0f - consumedProportionOfDeltaTime);
			}
			else
			{
				return Time.zero;
			}
		}

		void UpdateTimeStack()
		{
			List<ClockLayer> finishedCommandLayers = new List<ClockLayer>();
			// Finished layers are collected first because entries can't be removed from the sorted
			// dictionary while it is being enumerated.
			foreach (var elementPair in timeStack)
			{
				TimeStackElement element = elementPair.Value;
				ClockLayer layer = elementPair.Key;
				
				if (IsFinishedWithTimeStackElement(element))
				{
					finishedCommandLayers.Add(layer);
				}
			}
			
			foreach (ClockLayer layer in finishedCommandLayers)
			{
				bool isRemoved = CancelTimeCommandForLayer(layer);
				CheckTest.IsTrue(isRemoved, "Should never happen");
			}
			
			// Events are raised only after every finished command is removed, so handlers see the
			// table without them.
			foreach (ClockLayer layer in finishedCommandLayers)
			{
				FinishedPassedTimeOnLayer(layer);
			}
		}

		bool IsFinishedWithTimeStackElement(TimeStackElement element)
		{
			if (element.completeAtTime != kCompletionNever)
			{
				// Only commands with a real target finish, and only once the clock has reached or
				// passed that target.
				if (element.realSecondsPerHour >= 0 && currentTime >= element.completeAtTime)
				{
					return true;
				}
			}
			
			return false;
		}

		void FinishedPassedTimeOnLayer(ClockLayer layer)
		{
			DynamicEvent.Raise("ClockFinishedTimeCommandOnLayer", new Dictionary<string, object> {
				{"layer", layer}
			});
		}

		// TimeStack

		struct TimeStackElement
		{
			public ClockLayer layer;
			public Time completeAtTime;		// may be kCompletionNever
			public float realSecondsPerHour;
		};

		/// <summary>
		/// The table is keyed by layer, so each layer holds at most one command, and it is ordered
		/// by ClockLayer value, so the first entry is the dominant one.
		/// </summary>
		SortedDictionary<ClockLayer, TimeStackElement> timeStack = new SortedDictionary<ClockLayer, TimeStackElement>();

		TimeStackElement currentStackElement
		{
			get
			{
				if (timeStack.Count > 0)
				{
					return timeStack.First().Value;
				}
				else
				{
					TimeStackElement element = new TimeStackElement();
					element.layer = ClockLayer.Default;
					element.completeAtTime = kCompletionNever;
					element.realSecondsPerHour = 0;
					return element;
				}
			}
		}

		void AddTimeStackElement(TimeStackElement element)
		{
			// A command whose target is already reached is not stored; it clears any earlier
			// command on that layer and raises the finished event at once.
			if (IsFinishedWithTimeStackElement(element))
			{
				timeStack.Remove(element.layer);
				FinishedPassedTimeOnLayer(element.layer);
			}
			else
			{
				timeStack[element.layer] = element;

				// Update the timescale if we're in ClockLayer.ExternalPause, i.e. full screen pause
				switch (element.layer)
				{
					case ClockLayer.ExternalPause:
					case ClockLayer.FullScreenQuestionPause:
						UnityEngine.Time.timeScale = 0;
						break;
				}
			}
		}
	}
}
