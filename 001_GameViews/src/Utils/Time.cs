/*
 * Represents a duration as one immutable long count of nanoseconds. The For... factories scale a
 * count by a Constants.Time unit, the readings divide it back out, and the operators work on the
 * raw count and return new instances. Whole-unit readings use C# division, while the ...Part
 * readings go through FloorMod. Equality and hashing rest on the count alone, and ToString splits
 * its absolute value into units. Json.NET round-trips an instance through the single "nanoseconds"
 * property and the private constructor.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Units = Constants.Time;

public static partial class Utils
{
    /// <summary>
    /// A signed duration (or a point in game time measured from zero), held exactly as a count of
    /// nanoseconds. Immutable; null stands for "no time" where callers need it. Whole-unit
    /// accessors (days, hours, ...) truncate towards zero; the ...Part accessors wrap forwards like
    /// a floor modulo.
    /// </summary>
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public sealed class Time : IComparable<Time>, IComparable
    {
        /// <summary>
        /// The only state: every reading, comparison and the JSON form derive from it.
        /// </summary>
        [JsonProperty("nanoseconds")]
        readonly long _nanoseconds;

        /// <summary>
        /// Private, so outside code builds values through the For... factories; Json.NET can still
        /// use it because of the attribute, matching its parameter to the "nanoseconds" property.
        /// </summary>
        [JsonConstructor]
        Time(long nanoseconds)
        {
            _nanoseconds = nanoseconds;
        }

        // Construction

        public static Time ForNanoseconds(long value) { return new Time(value); }
        /// <summary>
        /// Float input is widened to double before scaling, so rounding comes only from the float
        /// itself and the final truncation.
        /// </summary>
        public static Time ForNanoseconds(float value) { return ForNanoseconds((double)value); }
        /// <summary>
        /// The cast to long drops any fraction towards zero, e.g. 2.7 gives 2 and -2.7 gives -2
        /// nanoseconds.
        /// </summary>
        public static Time ForNanoseconds(double value) { return new Time((long)value); }

        public static Time ForMicroseconds(long value) { return new Time(value * Units.nanosecondsPerMicrosecond); }
        public static Time ForMicroseconds(float value) { return ForMicroseconds((double)value); }
        public static Time ForMicroseconds(double value) { return new Time((long)(value * Units.nanosecondsPerMicrosecond)); }

        public static Time ForMilliseconds(long value) { return new Time(value * Units.nanosecondsPerMillisecond); }
        public static Time ForMilliseconds(float value) { return ForMilliseconds((double)value); }
        public static Time ForMilliseconds(double value) { return new Time((long)(value * Units.nanosecondsPerMillisecond)); }

        public static Time ForSeconds(long value) { return new Time(value * Units.nanosecondsPerSecond); }
        public static Time ForSeconds(float value) { return ForSeconds((double)value); }
        public static Time ForSeconds(double value) { return new Time((long)(value * Units.nanosecondsPerSecond)); }

        public static Time ForMinutes(long value) { return new Time(value * Units.nanosecondsPerMinute); }
        public static Time ForMinutes(float value) { return ForMinutes((double)value); }
        public static Time ForMinutes(double value) { return new Time((long)(value * Units.nanosecondsPerMinute)); }

        public static Time ForHours(long value) { return new Time(value * Units.nanosecondsPerHour); }
        public static Time ForHours(float value) { return ForHours((double)value); }
        public static Time ForHours(double value) { return new Time((long)(value * Units.nanosecondsPerHour)); }

        public static Time ForDays(long value) { return new Time(value * Units.nanosecondsPerDay); }
        public static Time ForDays(float value) { return ForDays((double)value); }
        public static Time ForDays(double value) { return new Time((long)(value * Units.nanosecondsPerDay)); }

        public static Time ForHoursAndMinutes(long hours, long minutes)
        {
            // Both parts come from exact long factories and are added, so a negative minutes value
            // reduces the total.
            return ForHours(hours) + ForMinutes(minutes);
        }

        public static readonly Time zero = new Time(0);
        public static readonly Time maxValue = new Time(Units.maxInt64);
        public static readonly Time minValue = new Time(Units.minInt64);

        // The engine's clock, as durations

        /// <summary>Time since the start of the game (engine time).</summary>
        public static Time time { get { return ForSeconds((double)UnityEngine.Time.time); } }
        public static Time deltaTime { get { return ForSeconds((double)UnityEngine.Time.deltaTime); } }
        public static Time unscaledDeltaTime { get { return ForSeconds((double)UnityEngine.Time.unscaledDeltaTime); } }

        // Helpers

        public static Time Max(Time a, Time b) { return a > b ? a : b; }
        /// <summary>
        /// Max and Min compare through the operators, which read both operands' counts, so neither
        /// may be null; on a tie each returns b.
        /// </summary>
        public static Time Min(Time a, Time b) { return a < b ? a : b; }

        public static Time Clamp(Time value, Time min, Time max)
        {
            // Min caps at max first and Max raises to min last, so when min exceeds max the result
            // is min: Clamp(5, 10, 3) gives Min(5, 3) = 3, then Max(10, 3) = 10.
            return Max(min, Min(value, max));
        }

        public static Time Lerp(Time a, Time b, float t)
        {
            // The difference is scaled through the float operator, which widens to double and
            // truncates: from 0 to 10 ns at t = 0.25 gives 2.5, so 2 ns; a t outside 0 to 1
            // extrapolates.
            return a + (b - a) * t;
        }

        // Readings (whole units truncate towards zero)

        public long nanoseconds { get { return _nanoseconds; } }
        /// <summary>
        /// Integer division truncates towards zero, so minus one and a half units reads as minus
        /// one unit, not minus two.
        /// </summary>
        public long microseconds { get { return _nanoseconds / Units.nanosecondsPerMicrosecond; } }
        public long milliseconds { get { return _nanoseconds / Units.nanosecondsPerMillisecond; } }
        public long seconds { get { return _nanoseconds / Units.nanosecondsPerSecond; } }
        public long minutes { get { return _nanoseconds / Units.nanosecondsPerMinute; } }
        public long hours { get { return _nanoseconds / Units.nanosecondsPerHour; } }
        public long days { get { return _nanoseconds / Units.nanosecondsPerDay; } }

        public double nanosecondsDouble { get { return _nanoseconds; } }
        /// <summary>
        /// The count is converted to double before dividing, so the fraction survives; beyond 2^53
        /// nanoseconds the double can no longer hold every count exactly.
        /// </summary>
        public double microsecondsDouble { get { return (double)_nanoseconds / Units.nanosecondsPerMicrosecond; } }
        public double millisecondsDouble { get { return (double)_nanoseconds / Units.nanosecondsPerMillisecond; } }
        public double secondsDouble { get { return (double)_nanoseconds / Units.nanosecondsPerSecond; } }
        public double minutesDouble { get { return (double)_nanoseconds / Units.nanosecondsPerMinute; } }
        public double hoursDouble { get { return (double)_nanoseconds / Units.nanosecondsPerHour; } }
        public double daysDouble { get { return (double)_nanoseconds / Units.nanosecondsPerDay; } }

        public float nanosecondsFloat { get { return (float)nanosecondsDouble; } }
        public float microsecondsFloat { get { return (float)microsecondsDouble; } }
        public float millisecondsFloat { get { return (float)millisecondsDouble; } }
        public float secondsFloat { get { return (float)secondsDouble; } }
        public float minutesFloat { get { return (float)minutesDouble; } }
        public float hoursFloat { get { return (float)hoursDouble; } }
        public float daysFloat { get { return (float)daysDouble; } }

        // Parts (wrap forwards into the next unit up, so -1 hour has an hoursPart of 23 hours)

        static long FloorMod(long value, long unit)
        {
            // C#'s % keeps the sign of value, so a negative remainder is shifted up by one unit:
            // FloorMod(-5, 3) gives -2, then 1.
            long remainder = value % unit;
            return remainder < 0 ? remainder + unit : remainder;
        }

        /// <summary>The whole hours within the day.</summary>
        public Time hoursPart { get { return ForHours(FloorMod(_nanoseconds, Units.nanosecondsPerDay) / Units.nanosecondsPerHour); } }
        /// <summary>The whole minutes within the hour.</summary>
        public Time minutesPart { get { return ForMinutes(FloorMod(_nanoseconds, Units.nanosecondsPerHour) / Units.nanosecondsPerMinute); } }
        /// <summary>The whole seconds within the minute.</summary>
        public Time secondsPart { get { return ForSeconds(FloorMod(_nanoseconds, Units.nanosecondsPerMinute) / Units.nanosecondsPerSecond); } }
        /// <summary>What is left below one second.</summary>
        public Time fractionPart { get { return ForNanoseconds(FloorMod(_nanoseconds, Units.nanosecondsPerSecond)); } }

        // Operators

        public static Time operator +(Time a, Time b) { return new Time(a._nanoseconds + b._nanoseconds); }
        /// <summary>
        /// Like +, subtraction and negation act on raw counts and dereference their operands, so a
        /// null operand throws NullReferenceException.
        /// </summary>
        public static Time operator -(Time a, Time b) { return new Time(a._nanoseconds - b._nanoseconds); }
        public static Time operator -(Time a) { return new Time(-a._nanoseconds); }

        public static Time operator *(Time a, long b) { return new Time(a._nanoseconds * b); }
        public static Time operator *(Time a, float b) { return a * (double)b; }
        /// <summary>
        /// Scaling by a double truncates the product towards zero, e.g. 7 ns * 0.5 gives 3 ns.
        /// </summary>
        public static Time operator *(Time a, double b) { return new Time((long)(a._nanoseconds * b)); }
        public static Time operator *(long a, Time b) { return b * a; }
        public static Time operator *(float a, Time b) { return b * a; }
        public static Time operator *(double a, Time b) { return b * a; }

        /// <summary>
        /// Long division truncates towards zero (7 ns / 2 gives 3 ns) and throws
        /// DivideByZeroException for 0.
        /// </summary>
        public static Time operator /(Time a, long b) { return new Time(a._nanoseconds / b); }
        public static Time operator /(Time a, float b) { return a / (double)b; }
        public static Time operator /(Time a, double b) { return new Time((long)(a._nanoseconds / b)); }

        /// <summary>
        /// object.Equals returns true for two nulls and false when only one is null, and otherwise
        /// calls the Equals override, so == accepts null where &lt; and &gt; do not.
        /// </summary>
        public static bool operator ==(Time a, Time b) { return object.Equals(a, b); }
        public static bool operator !=(Time a, Time b) { return !object.Equals(a, b); }
        public static bool operator <(Time a, Time b) { return a._nanoseconds < b._nanoseconds; }
        public static bool operator >(Time a, Time b) { return a._nanoseconds > b._nanoseconds; }
        public static bool operator <=(Time a, Time b) { return a._nanoseconds <= b._nanoseconds; }
        public static bool operator >=(Time a, Time b) { return a._nanoseconds >= b._nanoseconds; }

        public override bool Equals(object obj)
        {
            var other = obj as Time;
            // The object cast keeps this from calling the overloaded == and recursing back into
            // Equals.
            return (object)other != null && other._nanoseconds == _nanoseconds;
        }

        public override int GetHashCode()
        {
            return _nanoseconds.GetHashCode();
        }

        /// <summary>Orders by length (null first), e.g. for sorting by time.</summary>
        public int CompareTo(Time other)
        {
            return (object)other == null ? 1 : _nanoseconds.CompareTo(other._nanoseconds);
        }

        int IComparable.CompareTo(object other)
        {
            // The cast throws InvalidCastException for a non-Time argument; null passes through as
            // a null Time and compares as smaller.
            return CompareTo((Time)other);
        }

        /// <summary>
        /// E.g. "1 day 1 hour 1 min 1.001 secs": non-zero parts from largest to smallest, the sign
        /// once in front, anything under a second as a decimal fraction of the seconds.
        /// </summary>
        public override string ToString()
        {
            // Zero has no non-zero parts, so without this the join would return an empty string.
            if (_nanoseconds == 0)
                return "0 secs";

            // The magnitude as ulong, so that minValue has one too.
            ulong magnitude = _nanoseconds < 0 ? (ulong)(-(_nanoseconds + 1)) + 1 : (ulong)_nanoseconds;

            // Each unit takes the remainder below the next unit up and divides by its own size;
            // days need no remainder, and fraction is what is left under a second.
            ulong days = magnitude / (ulong)Units.nanosecondsPerDay;
            ulong hours = magnitude % (ulong)Units.nanosecondsPerDay / (ulong)Units.nanosecondsPerHour;
            ulong mins = magnitude % (ulong)Units.nanosecondsPerHour / (ulong)Units.nanosecondsPerMinute;
            ulong secs = magnitude % (ulong)Units.nanosecondsPerMinute / (ulong)Units.nanosecondsPerSecond;
            ulong fraction = magnitude % (ulong)Units.nanosecondsPerSecond;

            var parts = new List<string>();
            if (days != 0)
                parts.Add(days + (days == 1 ? " day" : " days"));
            if (hours != 0)
                parts.Add(hours + (hours == 1 ? " hour" : " hours"));
            if (mins != 0)
                parts.Add(mins + (mins == 1 ? " min" : " mins"));
            // D9 pads the sub-second count to nine digits before trailing zeros are trimmed, so
            // 1,000,000 becomes "001000000" and then "001"; a fraction always takes the plural
            // secs.
            if (fraction != 0)
                parts.Add(secs + "." + fraction.ToString("D9").TrimEnd('0') + " secs");
            else if (secs != 0)
                parts.Add(secs + (secs == 1 ? " sec" : " secs"));

            return (_nanoseconds < 0 ? "-" : "") + string.Join(" ", parts);
        }
    }
}
