/*
 * Checks the Utils.Time duration value type against the unit constants it is built on. TestAwake
 * runs a fixed series of groups: constants, construction per unit, text formatting, wrapped parts,
 * hashing, comparisons and arithmetic. Each group calls NUnit asserts, which throw on the first
 * mismatch, so Succeed is reached only when every check in every group has passed. Time values are
 * built through the ForX factories and read back through accessors such as nanoseconds, so the
 * tests pin the behaviour of those factories, accessors and operators on a single Int64 nanosecond
 * count.
 */
using System;
using Testomatic;
using static Utils;
using static Constants;
using NUnit.Framework;

public class Time_Tests : Test {
    public Time_Tests() { }

    /// <summary>
    /// Runs every check group in sequence on the Test base's awake hook. ToStringTests builds its
    /// inputs with the + operator before ArithmeticOperatorTests checks that operator, so a fault
    /// in addition first shows up as a formatting failure.
    /// </summary>
    protected override void TestAwake() {
        TestConstants();
        CreationTests();
        ToStringTests();
        PartSplitTests();
        HashCodeTest();
        ComparisonOperatorTests();
        ArithmeticOperatorTests();

        // Reached only if no Assert above threw, so reporting success here means every group
        // passed.
        Succeed();
    }

    /// <summary>
    /// Pins the unit factors that Utils.Time relies on, then checks that the Int64 extremes leave a
    /// remainder smaller than one unit at every scale.
    /// </summary>
    private void TestConstants() {
        Assert.AreEqual(Constants.Time.hoursPerDay, 24);
        Assert.AreEqual(Constants.Time.minutesPerHour, 60);
        Assert.AreEqual(Constants.Time.secondsPerMinute, 60);
        Assert.AreEqual(Constants.Time.millisecondsPerSecond, 1000);
        Assert.AreEqual(Constants.Time.microsecondsPerMillisecond, 1000);
        Assert.AreEqual(Constants.Time.nanosecondsPerMicrosecond, 1000);
        // The derived factors are asserted as literal products, so a changed base factor that is
        // not carried into them is caught here. For example, 60 * 60 = 3600 and 3600 * 24 = 86400.
        Assert.AreEqual(Constants.Time.secondsPerHour, 3600);
        Assert.AreEqual(Constants.Time.secondsPerDay, 86400);
        Assert.AreEqual(Constants.Time.nanosecondsPerMillisecond, 1000000);
        Assert.AreEqual(Constants.Time.nanosecondsPerSecond, 1000000000);
        // From minutes upward the literals exceed the int range and are typed as long. Example: 60
        // * 1,000,000,000 = 60,000,000,000.
        Assert.AreEqual(Constants.Time.nanosecondsPerMinute, 60000000000);
        Assert.AreEqual(Constants.Time.nanosecondsPerHour, 3600000000000);
        Assert.AreEqual(Constants.Time.nanosecondsPerDay, 86400000000000);
        // maxInt64 and minInt64 are the bounds the construction tests divide by unit factors to
        // find the largest whole-unit values.
        Assert.AreEqual(Constants.Time.maxInt64, long.MaxValue);
        Assert.AreEqual(Constants.Time.minInt64, long.MinValue);
        // C# % takes the sign of the dividend, so a remainder of minInt64 is zero or negative and
        // is negated before comparison. For microseconds, MaxValue % 1000 = 807 and MinValue %
        // 1000 = -808, and 808 < 1000.
        Assert.Less(Constants.Time.maxInt64 % Constants.Time.nanosecondsPerMicrosecond, Constants.Time.nanosecondsPerMicrosecond);
        Assert.Less(-(Constants.Time.minInt64 % Constants.Time.nanosecondsPerMicrosecond), Constants.Time.nanosecondsPerMicrosecond);
        Assert.Less(Constants.Time.maxInt64 % Constants.Time.nanosecondsPerMillisecond, Constants.Time.nanosecondsPerMillisecond);
        Assert.Less(-(Constants.Time.minInt64 % Constants.Time.nanosecondsPerMillisecond), Constants.Time.nanosecondsPerMillisecond);
        Assert.Less(Constants.Time.maxInt64 % Constants.Time.nanosecondsPerSecond, Constants.Time.nanosecondsPerSecond);
        Assert.Less(-(Constants.Time.minInt64 % Constants.Time.nanosecondsPerSecond), Constants.Time.nanosecondsPerSecond);
        Assert.Less(Constants.Time.maxInt64 % Constants.Time.nanosecondsPerMinute, Constants.Time.nanosecondsPerMinute);
        Assert.Less(-(Constants.Time.minInt64 % Constants.Time.nanosecondsPerMinute), Constants.Time.nanosecondsPerMinute);
        Assert.Less(Constants.Time.maxInt64 % Constants.Time.nanosecondsPerHour, Constants.Time.nanosecondsPerHour);
        Assert.Less(-(Constants.Time.minInt64 % Constants.Time.nanosecondsPerHour), Constants.Time.nanosecondsPerHour);
        Assert.Less(Constants.Time.maxInt64 % Constants.Time.nanosecondsPerDay, Constants.Time.nanosecondsPerDay);
        Assert.Less(-(Constants.Time.minInt64 % Constants.Time.nanosecondsPerDay), Constants.Time.nanosecondsPerDay);
        // zero, maxValue and minValue map exactly onto 0 and the two Int64 extremes, so a Time
        // spans the full signed nanosecond range.
        Assert.AreEqual(global::Utils.Time.zero.nanoseconds, 0);
        Assert.AreEqual(global::Utils.Time.maxValue.nanoseconds, Int64.MaxValue);
        Assert.AreEqual(global::Utils.Time.minValue.nanoseconds, Int64.MinValue);
    }

    /// <summary>
    /// For each unit, a whole count must round-trip through its factory and accessor. Its product
    /// with the unit factor must equal the stored nanoseconds, and the float and double accessors
    /// must roughly match it.
    /// </summary>
    private void CreationTests() {
        // The inputs cover zero, a small count of each sign, and large positive counts up to
        // Int64.MaxValue.
        var testValues = new Int64[] { 0, 1234, -1234,
            Int64.MaxValue / 2,
            Int64.MaxValue / 2,
            Int64.MaxValue,
            Int64.MaxValue,
        };
        foreach (var testValue in testValues) {
            // ForNanoseconds stores the count directly, so nanoseconds must return the input
            // exactly, even at Int64.MaxValue.
            var time = global::Utils.Time.ForNanoseconds(testValue);
            Assert.AreEqual(time.nanoseconds, testValue);
            // A float cannot hold 19-digit counts exactly, so the float and double accessors are
            // compared with Approx.Equals instead of AreEqual.
            Assert.True(Approx.Equals(time.nanosecondsFloat, testValue));
            Assert.True(Approx.Equals((float)time.nanosecondsDouble, testValue));
        }
        // The float and double overloads of the factory must give about the same nanosecond count
        // as the integer overload for 1234. Both sides are cast to float so Approx.Equals can
        // compare them.
        Assert.True(Approx.Equals((float)global::Utils.Time.ForNanoseconds(1234f).nanoseconds, (float)global::Utils.Time.ForNanoseconds(1234).nanoseconds));
        Assert.True(Approx.Equals((float)global::Utils.Time.ForNanoseconds(1234d).nanoseconds, (float)global::Utils.Time.ForNanoseconds(1234).nanoseconds));


        // Each extreme is divided by the unit factor first, so count * factor stays within Int64.
        // Example: MaxValue / 1000 = 9,223,372,036,854,775 µs, which is 9,223,372,036,854,775,000
        // ns and still below MaxValue.
        testValues = new Int64[] { 0, 1234, -1234,
            Int64.MaxValue / 2 / Constants.Time.nanosecondsPerMicrosecond,
            Int64.MinValue / 2 / Constants.Time.nanosecondsPerMicrosecond,
            Int64.MaxValue / Constants.Time.nanosecondsPerMicrosecond,
            Int64.MinValue / Constants.Time.nanosecondsPerMicrosecond,
        };
        foreach (var testValue in testValues) {
            var time = global::Utils.Time.ForMicroseconds(testValue);
            // microseconds must return the same whole count that went in, with nothing lost to
            // truncation.
            Assert.AreEqual(time.microseconds, testValue);
            // Multiplying back by the factor must reproduce the stored nanoseconds exactly. This
            // holds because the input was a whole number of microseconds.
            Assert.AreEqual(time.microseconds * Constants.Time.nanosecondsPerMicrosecond, time.nanoseconds);
            Assert.True(Approx.Equals(time.microsecondsFloat, testValue));
            Assert.True(Approx.Equals((float)time.microsecondsDouble, testValue));
        }
        // The float and double microsecond factories for 1234 must land close to 1,234,000 ns, the
        // integer result.
        Assert.True(Approx.Equals((float)global::Utils.Time.ForMicroseconds(1234f).nanoseconds, (float)global::Utils.Time.ForMicroseconds(1234).nanoseconds));
        Assert.True(Approx.Equals((float)global::Utils.Time.ForMicroseconds(1234d).nanoseconds, (float)global::Utils.Time.ForMicroseconds(1234).nanoseconds));


                // The same round-trip pattern for milliseconds. The largest count tested is
                // MaxValue / 1,000,000 = 9,223,372,036,854 ms.
                testValues = new Int64[] { 0, 1234, -1234,
            Int64.MaxValue / 2 / Constants.Time.nanosecondsPerMillisecond,
            Int64.MinValue / 2 / Constants.Time.nanosecondsPerMillisecond,
            Int64.MaxValue / Constants.Time.nanosecondsPerMillisecond,
            Int64.MinValue / Constants.Time.nanosecondsPerMillisecond,
        };
        foreach (var testValue in testValues) {
            var time = global::Utils.Time.ForMilliseconds(testValue);
            Assert.AreEqual(time.milliseconds, testValue);
            Assert.AreEqual(time.milliseconds * Constants.Time.nanosecondsPerMillisecond, time.nanoseconds);
            Assert.True(Approx.Equals(time.millisecondsFloat, testValue));
            Assert.True(Approx.Equals((float)time.millisecondsDouble, testValue));
        }
        Assert.True(Approx.Equals((float)global::Utils.Time.ForMilliseconds(1234f).nanoseconds, (float)global::Utils.Time.ForMilliseconds(1234).nanoseconds));
        Assert.True(Approx.Equals((float)global::Utils.Time.ForMilliseconds(1234d).nanoseconds, (float)global::Utils.Time.ForMilliseconds(1234).nanoseconds));


                // Seconds use a factor of 1e9, which allows at most MaxValue / 1e9 = 9,223,372,036
                // whole seconds.
                testValues = new Int64[] { 0, 1234, -1234,
            Int64.MaxValue / 2 / Constants.Time.nanosecondsPerSecond,
            Int64.MinValue / 2 / Constants.Time.nanosecondsPerSecond,
            Int64.MaxValue / Constants.Time.nanosecondsPerSecond,
            Int64.MinValue / Constants.Time.nanosecondsPerSecond,
        };
        foreach (var testValue in testValues) {
            var time = global::Utils.Time.ForSeconds(testValue);
            Assert.AreEqual(time.seconds, testValue);
            Assert.AreEqual(time.seconds * Constants.Time.nanosecondsPerSecond, time.nanoseconds);
            Assert.True(Approx.Equals(time.secondsFloat, testValue));
            Assert.True(Approx.Equals((float)time.secondsDouble, testValue));
        }
        Assert.True(Approx.Equals((float)global::Utils.Time.ForSeconds(1234f).nanoseconds, (float)global::Utils.Time.ForSeconds(1234).nanoseconds));
        Assert.True(Approx.Equals((float)global::Utils.Time.ForSeconds(1234d).nanoseconds, (float)global::Utils.Time.ForSeconds(1234).nanoseconds));


                // For minutes the factor is 6e10, so the largest whole count tested is MaxValue /
                // 6e10 = 153,722,867 minutes.
                testValues = new Int64[] { 0, 1234, -1234,
            Int64.MaxValue / 2 / Constants.Time.nanosecondsPerMinute,
            Int64.MinValue / 2 / Constants.Time.nanosecondsPerMinute,
            Int64.MaxValue / Constants.Time.nanosecondsPerMinute,
            Int64.MinValue / Constants.Time.nanosecondsPerMinute,
        };
        foreach (var testValue in testValues) {
            var time = global::Utils.Time.ForMinutes(testValue);
            Assert.AreEqual(time.minutes, testValue);
            Assert.AreEqual(time.minutes * Constants.Time.nanosecondsPerMinute, time.nanoseconds);
            Assert.True(Approx.Equals(time.minutesFloat, testValue));
            Assert.True(Approx.Equals((float)time.minutesDouble, testValue));
        }
        Assert.True(Approx.Equals((float)global::Utils.Time.ForMinutes(1234f).nanoseconds, (float)global::Utils.Time.ForMinutes(1234).nanoseconds));
        Assert.True(Approx.Equals((float)global::Utils.Time.ForMinutes(1234d).nanoseconds, (float)global::Utils.Time.ForMinutes(1234).nanoseconds));


                // For hours the factor is 3.6e12, which gives MaxValue / 3.6e12 = 2,562,047 whole
                // hours at the edge.
                testValues = new Int64[] { 0, 1234, -1234,
            Int64.MaxValue / 2 / Constants.Time.nanosecondsPerHour,
            Int64.MinValue / 2 / Constants.Time.nanosecondsPerHour,
            Int64.MaxValue / Constants.Time.nanosecondsPerHour,
            Int64.MinValue / Constants.Time.nanosecondsPerHour,
        };
        foreach (var testValue in testValues) {
            var time = global::Utils.Time.ForHours(testValue);
            Assert.AreEqual(time.hours, testValue);
            Assert.AreEqual(time.hours * Constants.Time.nanosecondsPerHour, time.nanoseconds);
            Assert.True(Approx.Equals(time.hoursFloat, testValue));
            Assert.True(Approx.Equals((float)time.hoursDouble, testValue));
        }
        Assert.True(Approx.Equals((float)global::Utils.Time.ForHours(1234f).nanoseconds, (float)global::Utils.Time.ForHours(1234).nanoseconds));
        Assert.True(Approx.Equals((float)global::Utils.Time.ForHours(1234d).nanoseconds, (float)global::Utils.Time.ForHours(1234).nanoseconds));


                // Days have the largest factor, 8.64e13 ns, so the representable range is only
                // about ±106,751 whole days.
                testValues = new Int64[] { 0, 1234, -1234,
            Int64.MaxValue / 2 / Constants.Time.nanosecondsPerDay,
            Int64.MinValue / 2 / Constants.Time.nanosecondsPerDay,
            Int64.MaxValue / Constants.Time.nanosecondsPerDay,
            Int64.MinValue / Constants.Time.nanosecondsPerDay,
        };
        foreach (var testValue in testValues) {
            var time = global::Utils.Time.ForDays(testValue);
            Assert.AreEqual(time.days, testValue);
            Assert.AreEqual(time.days * Constants.Time.nanosecondsPerDay, time.nanoseconds);
            Assert.True(Approx.Equals(time.daysFloat, testValue));
            Assert.True(Approx.Equals((float)time.daysDouble, testValue));
        }
        Assert.True(Approx.Equals((float)global::Utils.Time.ForDays(1234f).nanoseconds, (float)global::Utils.Time.ForDays(1234).nanoseconds));
        Assert.True(Approx.Equals((float)global::Utils.Time.ForDays(1234d).nanoseconds, (float)global::Utils.Time.ForDays(1234).nanoseconds));
    }

    /// <summary>
    /// Fixes the text format: nonzero components go from largest to smallest, separated by single
    /// spaces. A count of exactly 1 takes the singular word. Sub-second parts are folded into the
    /// seconds figure as a decimal.
    /// </summary>
    private void ToStringTests() {
        // A zero duration still prints a seconds component, in the plural.
        Assert.AreEqual("0 secs", global::Utils.Time.zero.ToString());

        // A whole single unit prints without lower components. A negative value gets a leading
        // minus and keeps the same singular or plural word.
        Assert.AreEqual("1 day", global::Utils.Time.ForDays(1).ToString());
        Assert.AreEqual("-1 day", global::Utils.Time.ForDays(-1).ToString());
        Assert.AreEqual("2 days", global::Utils.Time.ForDays(2).ToString());
        Assert.AreEqual("-2 days", global::Utils.Time.ForDays(-2).ToString());

        Assert.AreEqual("1 hour", global::Utils.Time.ForHours(1).ToString());
        Assert.AreEqual("-1 hour", global::Utils.Time.ForHours(-1).ToString());
        Assert.AreEqual("2 hours", global::Utils.Time.ForHours(2).ToString());
        Assert.AreEqual("-2 hours", global::Utils.Time.ForHours(-2).ToString());

        Assert.AreEqual("1 min", global::Utils.Time.ForMinutes(1).ToString());
        Assert.AreEqual("-1 min", global::Utils.Time.ForMinutes(-1).ToString());
        Assert.AreEqual("2 mins", global::Utils.Time.ForMinutes(2).ToString());
        Assert.AreEqual("-2 mins", global::Utils.Time.ForMinutes(-2).ToString());

        Assert.AreEqual("1 sec", global::Utils.Time.ForSeconds(1).ToString());
        Assert.AreEqual("-1 sec", global::Utils.Time.ForSeconds(-1).ToString());
        Assert.AreEqual("2 secs", global::Utils.Time.ForSeconds(2).ToString());
        Assert.AreEqual("-2 secs", global::Utils.Time.ForSeconds(-2).ToString());

        // A sub-second value is shown as a decimal count of seconds, in the plural even though it
        // is below one. For example, 1 ms prints as 0.001 secs.
        Assert.AreEqual("0.001 secs", global::Utils.Time.ForMilliseconds(1).ToString());
        Assert.AreEqual("-0.001 secs", global::Utils.Time.ForMilliseconds(-1).ToString());
        Assert.AreEqual("0.002 secs", global::Utils.Time.ForMilliseconds(2).ToString());
        Assert.AreEqual("-0.002 secs", global::Utils.Time.ForMilliseconds(-2).ToString());

        // Milliseconds merge into the seconds figure, so 1 s + 1 ms prints as "1.001 secs", which
        // is plural because it is not exactly 1.
        Assert.AreEqual("1 day 1 hour 1 min 1.001 secs", (global::Utils.Time.ForDays(1) + global::Utils.Time.ForHours(1) + global::Utils.Time.ForMinutes(1) + global::Utils.Time.ForSeconds(1) + global::Utils.Time.ForMilliseconds(1)).ToString());
        // The leading day component is dropped when the day count is zero. The remaining
        // components keep their order.
        Assert.AreEqual("1 hour 1 min 1.001 secs", (global::Utils.Time.ForHours(1) + global::Utils.Time.ForMinutes(1) + global::Utils.Time.ForSeconds(1) + global::Utils.Time.ForMilliseconds(1)).ToString());
        // An interior zero component is skipped, not printed as "0 hours".
        Assert.AreEqual("1 day 1 min 1.001 secs", (global::Utils.Time.ForDays(1) + global::Utils.Time.ForMinutes(1) + global::Utils.Time.ForSeconds(1) + global::Utils.Time.ForMilliseconds(1)).ToString());
        Assert.AreEqual("1 day 1 hour 1.001 secs", (global::Utils.Time.ForDays(1) + global::Utils.Time.ForHours(1) + global::Utils.Time.ForSeconds(1) + global::Utils.Time.ForMilliseconds(1)).ToString());
        Assert.AreEqual("1 day 1 hour 1 min 0.001 secs", (global::Utils.Time.ForDays(1) + global::Utils.Time.ForHours(1) + global::Utils.Time.ForMinutes(1) + global::Utils.Time.ForMilliseconds(1)).ToString());
        Assert.AreEqual("1 day 1 hour 1 min 1 sec", (global::Utils.Time.ForDays(1) + global::Utils.Time.ForHours(1) + global::Utils.Time.ForMinutes(1) + global::Utils.Time.ForSeconds(1)).ToString());

        Assert.AreEqual("1 min 1.001 secs", (global::Utils.Time.ForMinutes(1) + global::Utils.Time.ForSeconds(1) + global::Utils.Time.ForMilliseconds(1)).ToString());
        Assert.AreEqual("1 hour 1.001 secs", (global::Utils.Time.ForHours(1) + global::Utils.Time.ForSeconds(1) + global::Utils.Time.ForMilliseconds(1)).ToString());
        Assert.AreEqual("1 hour 1 min 0.001 secs", (global::Utils.Time.ForHours(1) + global::Utils.Time.ForMinutes(1) + global::Utils.Time.ForMilliseconds(1)).ToString());
        Assert.AreEqual("1 hour 1 min 1 sec", (global::Utils.Time.ForHours(1) + global::Utils.Time.ForMinutes(1) + global::Utils.Time.ForSeconds(1)).ToString());
        Assert.AreEqual("1 day 1.001 secs", (global::Utils.Time.ForDays(1) + global::Utils.Time.ForSeconds(1) + global::Utils.Time.ForMilliseconds(1)).ToString());
        Assert.AreEqual("1 day 1 min 0.001 secs", (global::Utils.Time.ForDays(1) + global::Utils.Time.ForMinutes(1) + global::Utils.Time.ForMilliseconds(1)).ToString());
        Assert.AreEqual("1 day 1 min 1 sec", (global::Utils.Time.ForDays(1) + global::Utils.Time.ForMinutes(1) + global::Utils.Time.ForSeconds(1)).ToString());
        Assert.AreEqual("1 day 1 hour 0.001 secs", (global::Utils.Time.ForDays(1) + global::Utils.Time.ForHours(1) + global::Utils.Time.ForMilliseconds(1)).ToString());
        Assert.AreEqual("1 day 1 hour 1 sec", (global::Utils.Time.ForDays(1) + global::Utils.Time.ForHours(1) + global::Utils.Time.ForSeconds(1)).ToString());

        Assert.AreEqual("1.001 secs", (global::Utils.Time.ForSeconds(1) + global::Utils.Time.ForMilliseconds(1)).ToString());
        Assert.AreEqual("1 min 0.001 secs", (global::Utils.Time.ForMinutes(1) + global::Utils.Time.ForMilliseconds(1)).ToString());
        Assert.AreEqual("1 min 1 sec", (global::Utils.Time.ForMinutes(1) + global::Utils.Time.ForSeconds(1)).ToString());
        Assert.AreEqual("1 hour 0.001 secs", (global::Utils.Time.ForHours(1) + global::Utils.Time.ForMilliseconds(1)).ToString());
        Assert.AreEqual("1 hour 1 sec", (global::Utils.Time.ForHours(1) + global::Utils.Time.ForSeconds(1)).ToString());
        Assert.AreEqual("1 hour 1 min", (global::Utils.Time.ForHours(1) + global::Utils.Time.ForMinutes(1)).ToString());
        Assert.AreEqual("1 day 0.001 secs", (global::Utils.Time.ForDays(1) + global::Utils.Time.ForMilliseconds(1)).ToString());
        Assert.AreEqual("1 day 1 sec", (global::Utils.Time.ForDays(1) + global::Utils.Time.ForSeconds(1)).ToString());
        Assert.AreEqual("1 day 1 min", (global::Utils.Time.ForDays(1) + global::Utils.Time.ForMinutes(1)).ToString());
        Assert.AreEqual("1 day 1 hour", (global::Utils.Time.ForDays(1) + global::Utils.Time.ForHours(1)).ToString());
        // For a negative total, the minus sign appears once before the first component. Each
        // component is then printed as a positive magnitude, here -(86400 + 3600 + 60 + 1.001) s.
        Assert.AreEqual("-1 day 1 hour 1 min 1.001 secs", (global::Utils.Time.ForDays(-1) + global::Utils.Time.ForHours(-1) + global::Utils.Time.ForMinutes(-1) + global::Utils.Time.ForSeconds(-1) + global::Utils.Time.ForMilliseconds(-1)).ToString());
    }

    /// <summary>
    /// The *Part accessors return a Time holding only one component, wrapped into its range: hours
    /// in [0, 24), minutes and seconds in [0, 60), and the fraction in [0, 1e9) ns.
    /// </summary>
    private void PartSplitTests() {
        // hoursPart keeps only the hour of the day, so 25 h gives 1 h.
        Assert.AreEqual(global::Utils.Time.ForHours(1).hoursPart, global::Utils.Time.ForHours(1));
        Assert.AreEqual(global::Utils.Time.ForHours(25).hoursPart, global::Utils.Time.ForHours(1));
        // Negative values wrap upward like a floored modulo, not toward zero. -1 h gives 23 h, and
        // -25 h = -2 * 24 + 23 also gives 23 h.
        Assert.AreEqual(global::Utils.Time.ForHours(-1).hoursPart, global::Utils.Time.ForHours(23));
        Assert.AreEqual(global::Utils.Time.ForHours(-25).hoursPart, global::Utils.Time.ForHours(23));

        Assert.AreEqual(global::Utils.Time.ForMinutes(1).minutesPart, global::Utils.Time.ForMinutes(1));
        Assert.AreEqual(global::Utils.Time.ForMinutes(61).minutesPart, global::Utils.Time.ForMinutes(1));
        Assert.AreEqual(global::Utils.Time.ForMinutes(-1).minutesPart, global::Utils.Time.ForMinutes(59));
        Assert.AreEqual(global::Utils.Time.ForMinutes(-61).minutesPart, global::Utils.Time.ForMinutes(59));

        Assert.AreEqual(global::Utils.Time.ForSeconds(1).secondsPart, global::Utils.Time.ForSeconds(1));
        Assert.AreEqual(global::Utils.Time.ForSeconds(61).secondsPart, global::Utils.Time.ForSeconds(1));
        Assert.AreEqual(global::Utils.Time.ForSeconds(-1).secondsPart, global::Utils.Time.ForSeconds(59));
        Assert.AreEqual(global::Utils.Time.ForSeconds(-61).secondsPart, global::Utils.Time.ForSeconds(59));

        // fractionPart is the sub-second remainder: 1,000,000,001 ns leaves 1 ns.
        Assert.AreEqual(global::Utils.Time.ForNanoseconds(1).fractionPart, global::Utils.Time.ForNanoseconds(1));
        Assert.AreEqual(global::Utils.Time.ForNanoseconds(1000000001).fractionPart, global::Utils.Time.ForNanoseconds(1));
        // Negative input wraps the same way: -1 ns gives 999,999,999 ns, and -1,000,000,001 = -2 *
        // 1e9 + 999,999,999.
        Assert.AreEqual(global::Utils.Time.ForNanoseconds(-1).fractionPart, global::Utils.Time.ForNanoseconds(999999999));
        Assert.AreEqual(global::Utils.Time.ForNanoseconds(-1000000001).fractionPart, global::Utils.Time.ForNanoseconds(999999999));
    }

    /// <summary>
    /// Two Times built from the same count must hash alike. This test also expects counts 4 and 5
    /// to hash differently.
    /// </summary>
    private void HashCodeTest() {
        var a = global::Utils.Time.ForNanoseconds(4);
        var b = global::Utils.Time.ForNanoseconds(4);
        var c = global::Utils.Time.ForNanoseconds(5);

        var aHashCode = a.GetHashCode();
        var bHashCode = b.GetHashCode();
        var cHashCode = c.GetHashCode();

        Assert.AreEqual(aHashCode, bHashCode);
        Assert.AreNotEqual(aHashCode, cHashCode);
    }

    /// <summary>
    /// a and b are built separately from the same count, so the equality checks compare values, not
    /// identity.
    /// </summary>
    private void ComparisonOperatorTests() {
        var aT = 4;
        var bT = 5;
        var a = global::Utils.Time.ForNanoseconds(aT);
        var b = global::Utils.Time.ForNanoseconds(aT);
        var c = global::Utils.Time.ForNanoseconds(bT);

        //Equality
        Assert.True(a.Equals(a));
        Assert.True(a.Equals(b));
        Assert.False(a.Equals(c));
        Assert.False(c.Equals(a));
        // Equals with a bare int is false even when the int equals the stored count of 4.
        Assert.False(a.Equals(aT));

        // == and != must agree with Equals for the same pairs.
        Assert.True(a == a);
        Assert.True(a == b);
        Assert.False(a == c);
        Assert.False(c == a);

        Assert.False(a != a);
        Assert.False(a != b);
        Assert.True(a != c);
        Assert.True(c != a);

        // The ordering operators follow the nanosecond counts: equal values fail < and > but pass
        // <= and >=.
        Assert.False((a < a));
        Assert.False((a < b));
        Assert.True((a < c));
        Assert.False((c < a));

        Assert.True((a <= a));
        Assert.True((a <= b));
        Assert.True((a <= c));
        Assert.False((c <= a));

        Assert.True((a >= a));
        Assert.True((a >= b));
        Assert.False((a >= c));
        Assert.True((c >= a));

        Assert.False((a > a));
        Assert.False((a > b));
        Assert.False((a > c));
        Assert.True((c > a));

        // Unary minus negates the stored count, so 4 ns becomes -4.
        Assert.AreEqual((-a).nanoseconds, -aT);
        Assert.AreEqual((-b).nanoseconds, -aT);
        Assert.AreEqual((-c).nanoseconds, -bT);
    }

    /// <summary>
    /// Results are read back through nanoseconds, so each check pins the exact integer that an
    /// operator produces.
    /// </summary>
    private void ArithmeticOperatorTests() {
        var zero = global::Utils.Time.zero;
        var a = global::Utils.Time.ForNanoseconds(4);
        var b = global::Utils.Time.ForNanoseconds(5);

        // zero is the identity for addition on either side, and addition is checked in both
        // operand orders.
        Assert.AreEqual((a + zero).nanoseconds, 4);
        Assert.AreEqual((zero + a).nanoseconds, 4);
        Assert.AreEqual((a + a).nanoseconds, 8);
        Assert.AreEqual((a + b).nanoseconds, 9);
        Assert.AreEqual((b + a).nanoseconds, 9);

        // Subtraction is order-sensitive: 5 - 4 gives 1 and 4 - 5 gives -1.
        Assert.AreEqual((a - zero).nanoseconds, 4);
        Assert.AreEqual((zero - a).nanoseconds, -4);
        Assert.AreEqual((a - a).nanoseconds, 0);
        Assert.AreEqual((b - a).nanoseconds, 1);
        Assert.AreEqual((a - b).nanoseconds, -1);


        // Scaling is offered with long, float and double factors on both sides of the operator.
        // Each form must give the same integer count.
        Assert.AreEqual((a * 0L).nanoseconds, 0);
        Assert.AreEqual((a * 0f).nanoseconds, 0);
        Assert.AreEqual((a * 0d).nanoseconds, 0);
        // 4 ns * 0.5 = 2 ns exactly. The fractional product converts back to a whole nanosecond
        // count.
        Assert.AreEqual((a * 0.5f).nanoseconds, 2);
        Assert.AreEqual((a * 0.5d).nanoseconds, 2);
        Assert.AreEqual((a * 1L).nanoseconds, 4);
        Assert.AreEqual((a * 1f).nanoseconds, 4);
        Assert.AreEqual((a * 1d).nanoseconds, 4);
        Assert.AreEqual((a * -2L).nanoseconds, -8);
        Assert.AreEqual((a * -2f).nanoseconds, -8);
        Assert.AreEqual((a * -2d).nanoseconds, -8);
        Assert.AreEqual((0L * a).nanoseconds, 0);
        Assert.AreEqual((0f * a).nanoseconds, 0);
        Assert.AreEqual((0d * a).nanoseconds, 0);
        Assert.AreEqual((0.5f * a).nanoseconds, 2);
        // The literal 0.5 is a double, so this line uses the double overload with the scalar on
        // the left.
        Assert.AreEqual((0.5 * a).nanoseconds, 2);
        Assert.AreEqual((1L * a).nanoseconds, 4);
        Assert.AreEqual((1f * a).nanoseconds, 4);
        Assert.AreEqual((1d * a).nanoseconds, 4);
        Assert.AreEqual((-2L * a).nanoseconds, -8);
        Assert.AreEqual((-2f * a).nanoseconds, -8);
        Assert.AreEqual((-2d * a).nanoseconds, -8);

        // Dividing by 0.5 doubles the value: 4 / 0.5 = 8 ns.
        Assert.AreEqual((a / 0.5f).nanoseconds, 8);
        Assert.AreEqual((a / 0.5).nanoseconds, 8);
        Assert.AreEqual((a / 1L).nanoseconds, 4);
        Assert.AreEqual((a / 1f).nanoseconds, 4);
        Assert.AreEqual((a / 1d).nanoseconds, 4);
        // A negative divisor flips the sign: 4 / -2 = -2 ns for the long, float and double
        // overloads alike.
        Assert.AreEqual((a / -2L).nanoseconds, -2);
        Assert.AreEqual((a / -2f).nanoseconds, -2);
        Assert.AreEqual((a / -2d).nanoseconds, -2);
    }
}
