/*
 * Holds game-wide constants: names of clock events, weekday arithmetic, fixed times of day for
 * sunrise and opening hours, real-time pacing values for the clock's different speeds, and item
 * tuning numbers. The weekday helpers here and GameData.DayOfWeekFromDayNumber all take their
 * modulus from daysPerWeek, which counts the Weekday enum's names, so changing the enum changes
 * every wrap. Time values are built through Utils.Time factories and are static readonly, since
 * const cannot hold them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GameData
{
    public static class Constants
    {
        /// <summary>
        /// Event names are matched as plain strings, so senders and listeners must use these
        /// constants rather than retyped literals.
        /// </summary>
        public const string kEvent_ClockDayChanged                  = "ClockDayChanged";
        public const string kEvent_ClockHourChanged                 = "ClockHourChanged";
        public const string kEvent_ClockHourPassed                  = "ClockHourPassed";
        public const string kEvent_ClockMinuteChanged               = "ClockMinuteChanged";
        public const string kEvent_ClockFinishedTimeCommandOnLayer  = "ClockFinishedTimeCommandOnLayer";

        /// <summary>
        /// Counts the enum's names, which is 7 with the members below.
        /// </summary>
        public static readonly int daysPerWeek                      = System.Enum.GetNames( typeof(Constants.Weekday) ).Length;

        public enum Weekday
        {
            Sunday, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday
        }
        /// <summary>
        /// Adds the offset to the enum's integer value and takes the remainder by daysPerWeek, e.g.
        /// Saturday (6) plus 3 is 9, remainder 2, which is Tuesday.
        /// </summary>
        public static Weekday OffsetWeekday( Weekday weekday, int offset )
        {
            int retVal = (int) weekday;
            retVal += offset;
            retVal %= daysPerWeek;
            return (Constants.Weekday) retVal;
        }
        public static int DaysBetweenWeekdays( Weekday currentWeekday, Weekday desiredWeekday )
        {
            // Subtracts the two days' integers and passes the result to Utils.Maths.Wrap with
            // bounds 0 and daysPerWeek; Tuesday to Saturday is 6 - 2 = 4, while Saturday to
            // Tuesday starts at -4 before wrapping.
            return Utils.Maths.Wrap( (int) desiredWeekday - (int) currentWeekday, 0, daysPerWeek );
        }

        /// <summary>
        /// Day number 1, the game's first day, falls on this weekday; GameData.DayOfWeekFromDayNumber
        /// hardcodes the same start, so both must change together.
        /// </summary>
        public static Weekday firstDayWeekday
        {
            get{ return Weekday.Tuesday; }
        }


        public const int kMaximumNumberOfSeeds = 8;

        /// <summary>
        /// Times of day: sunrise at 6:30, bank open 11 to 15, market 7 to 19, hotel from 17.
        /// </summary>
        public static readonly Utils.Time kSunriseTime              = Utils.Time.ForHoursAndMinutes( 6, 30 );
        public static readonly Utils.Time kHotelOpeningTime         = Utils.Time.ForHours( 17L );
        public static readonly Utils.Time kBankOpeningTime          = Utils.Time.ForHours( 11L );
        public static readonly Utils.Time kBankClosingTime          = Utils.Time.ForHours( 15L );
        public static readonly Utils.Time kMarketOpeningTime        = Utils.Time.ForHours( 7L );
        public static readonly Utils.Time kMarketClosingTime        = Utils.Time.ForHours( 19L );
        public static readonly Utils.Time kJourneyDefaultStoryTime  = Utils.Time.ForHours( 22L );

        public static class Time
        {
            public const float kTimeJourneyMinimumMinutesPerDayWithUI   = 2f;
            public const float kTimeJourneyMinimumMinutesPerDayWithoutUI= 0.8f;
            public const float kTimeConversationTickMinutesPerDay       = 18f;
            public const float kTimeSlowTickSecondsPerGameHour          = 30f;
            /// <summary>
            /// Written as a fraction over 1000, so this is 0.35 real seconds per game hour; the
            /// values below follow the same pattern.
            /// </summary>
            public const float kTimeNightSecondsPerGameHour             = 350f / 1000f;
            public const float kTimePreJourneySkipSecondsPerHour        = 200f / 1000f;
            public const float kTimeSlowSkipSecondsPerGameHour          = 500f / 1000f;
            public const float kTimeSuperFastSkipSecondsPerGameHour     = 30f  / 1000f;
            public const float kTimeStupidlyFastSkipSecondsPerGameHour  = 1f   / 1000f;
            public const float kTimeSkipClockTapSecondsPerGameHour      = 150f / 1000f;

            public const float kTimeMarketTickSecondsPerGameHour        = 15f;

            /// <summary>
            /// Each journey-timing list holds two entries, in the order given.
            /// </summary>
            public static readonly IList< Utils.Time > kTimeJourneyToNextEventWithUI = 
                Utils.List.CreateReadOnly(
                    Utils.Time.ForSeconds( 30L ),
                    Utils.Time.ForSeconds( 20L )
                );

            public static readonly IList< Utils.Time > kTimeJourneyToNextEventWithoutUI = 
                Utils.List.CreateReadOnly(
                    Utils.Time.ForSeconds( 5L ),
                    Utils.Time.ForSeconds( 3L )
                );

            public static readonly IList< Utils.Time > kTimeJourneyMinimumToNextEvent =
                Utils.List.CreateReadOnly(
                    Utils.Time.ForSeconds( 10L ),
                    Utils.Time.ForSeconds( 3L )
                );

            public static readonly IList< Utils.Time > kTimeJourneyMinimumToNextEventWhenWaiting =
                Utils.List.CreateReadOnly(
                    Utils.Time.ForSeconds( 4L ),
                    Utils.Time.ForSeconds( 2L )
                );
            public static readonly Utils.Time kMaximumRealTimeWhenPassingOneNight = Utils.Time.ForSeconds( 3.5f );
            /// <summary>
            /// Derived from the maximum: 3.5 seconds times 0.6 gives 2.1 seconds.
            /// </summary>
            public static readonly Utils.Time kMinimumRealTimeWhenPassingOneNight = kMaximumRealTimeWhenPassingOneNight * 0.6f;
        }


        // General information
        public const int kMaxItemRefreshTime = 10;

        public static readonly int[] kItemHealthEffects = {4, 20};

        public const int kMaxItemPower = 15;
        /// <summary>
        /// Items declares its own private 0.9 constant for incomplete sets and does not read this
        /// one, so changing this value alone does not affect Items.
        /// </summary>
        public const float kMultiplierForIncompleteSet = 0.9f;
        public const float kTalvifenMagicNumber = 0.479f;

        public const string kEvent_GameRandomSeedIndexChanged = "GameRandomSeedIndexChanged";
    }
}
