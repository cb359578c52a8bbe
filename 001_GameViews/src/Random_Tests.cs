/*
 * Checks random number generation at three levels. The Mersenne Twister must be repeatable for
 * each seed and spread its 32-bit output evenly. FixedValueGenerator must return a constant. The
 * Random wrapper must keep each derived value inside its requested range. TestAwake runs the three
 * groups in order and reaches Succeed only if no assert has thrown first.
 */
using NUnit.Framework;
using System;
using System.Collections.Generic;
using System.Linq;

using static Utils;
using static Utils.Random;
using static Utils.Random.Generators;
using static Utils.Random.Impl;

public partial class Random_Tests : Testomatic.Test
{
    protected override void TestAwake()
    {
        MersenneTwisterTests();
        FixedValueGeneratorTests();
        RandomTests();

        Succeed();
    }

    void MersenneTwisterTests()
    {
        // The seeds include 0 and a value above Int32.MaxValue, so the unsigned seed range is
        // exercised.
        UInt32[] seeds = { 0, 1000, 50000, 2100100, 4000000000 };

        foreach (var seed in seeds)
        {
            var generate1 = new MersenneTwister(seed);
            var generate2 = new MersenneTwister(seed);
            var outputs = new List<double>();

            int numIterations = 100000;
            for (int iterCount = 0; iterCount < numIterations; ++iterCount)
            {
                UInt32 out1 = generate1.NextUint();
                UInt32 out2 = generate2.NextUint();

                // Two generators built from the same seed must yield identical sequences.
                Assert.AreEqual(out1, out2);

                outputs.Add((double)out1);
            }

            Assert.AreEqual(numIterations, outputs.Count);

            double mean;
            double standardDeviation;
            CalculateMeanAndStandardDeviation(outputs, out mean, out standardDeviation);

            // Integer division gives 2147483647 as the expected mean; the tolerance is one percent
            // of the full range.
            double expectedMean = UInt32.MaxValue / 2;
            Assert.True(Approx.Equals((float)mean, (float)expectedMean, UInt32.MaxValue / 100f));

            // Range divided by the square root of 12 is the standard deviation of a uniform
            // distribution, about 1.24e9 here, checked to within one percent.
            double expectedStandardDeviation = UInt32.MaxValue / Math.Sqrt(12);
            Assert.True(Approx.Equals((float)standardDeviation, (float)expectedStandardDeviation, (float)expectedStandardDeviation * 0.01f));

            UInt32 numBuckets = 100;
            var bucketCount = new int[numBuckets];
            foreach (var value in outputs)
            {
                int index = CalculateBucketIndex(value, numBuckets);
                bucketCount[index] += 1;
            }

            // 100000 / 100 gives 1000 expected per bucket, and each bucket may be off by a fifth,
            // so 800 to 1200 passes.
            float expectedPerBucket = numIterations / numBuckets;
            for (int i = 0; i < numBuckets; ++i)
            {
                float actual = (float)bucketCount[i];
                Assert.True(Approx.Equals(actual, expectedPerBucket, expectedPerBucket / 5));
            }
        }
    }

    static int CalculateBucketIndex(double value, UInt32 numBuckets)
    {
        // The division is done on integers first: 4294967295 / 100 is 42949672, so UInt32.MaxValue
        // itself divides to just over 100 and the Min clamps it into bucket 99.
        double increment = UInt32.MaxValue / numBuckets;
        return Math.Min((int)(value / increment), (int)numBuckets - 1);
    }

    void FixedValueGeneratorTests()
    {
        var generate = new FixedValueGenerator();
        foreach (var _ in Enumerable.Range(0, 10))
        {
            Utils.Unused(_);
            Assert.AreEqual(generate.NextUint(), 0u);
        }

        foreach (var _ in Enumerable.Range(0, 10))
        {
            UInt32 fixedValue = (UInt32)_+1337;
            generate.outputValue = fixedValue;
            Assert.AreEqual(generate.NextUint(), fixedValue);
        }

        UInt32 constructorValue = 104732;
        var feedWithConstructorValue = new FixedValueGenerator(constructorValue);
        foreach (var _ in Enumerable.Range(0, 10))
        {
            Utils.Unused(_);
            Assert.AreEqual(feedWithConstructorValue.NextUint(), constructorValue);
        }
    }

    void RandomTests()
    {
        var generate = new FixedValueGenerator();
        // Random draws from the fixed generator, so each loop pass feeds one known raw value into
        // every method, including the extremes 0 and UInt32.MaxValue.
        var random = new Utils.Random.Impl.Random(generate);

        var values = new List<UInt32>();
        values.Add(0);
        values.Add(UInt32.MaxValue);
        for (UInt32 m=1; m < 2000; ++m)
        {
            // The largest product, 1999 * 1234578, is about 2.47e9, below UInt32.MaxValue, so
            // these values spread over the lower part of the range without wrapping.
            values.Add(m * 1234578);
        }

        // for each value, test all the random functions
        foreach (UInt32 value in values)
        {
            generate.outputValue = value;

            {
                Assert.AreEqual(value, random.NextUint());
                // Bounded calls are checked as half-open ranges: the lower bound is inclusive and
                // the upper bound exclusive.
                Assert.Less(random.NextUint(10), 10);
                Assert.GreaterOrEqual(random.NextUint(5,10), 5);
                Assert.Less(random.NextUint(5,10), 10);
            }

            {
                // In the default unchecked context the cast reinterprets the bits, so
                // UInt32.MaxValue is expected back as -1 from NextInt.
                Assert.AreEqual((int)value, random.NextInt());
                Assert.GreaterOrEqual(random.NextInt(10), 0);
                Assert.Less(random.NextInt(10), 10);
                Assert.GreaterOrEqual(random.NextInt(5,10), 5);
                Assert.Less(random.NextInt(5,10), 10);
            }

            {
                Assert.GreaterOrEqual(random.NextFloat(), 0);
                Assert.Less(random.NextFloat(), 1);
                Assert.GreaterOrEqual(random.NextFloat(2,7), 2);
                Assert.Less(random.NextFloat(2,7), 7);
            }

            {
                Assert.GreaterOrEqual(random.NextDouble(), 0);
                Assert.Less(random.NextDouble(), 1);
                Assert.GreaterOrEqual(random.NextDouble(2,7), 2);
                Assert.Less(random.NextDouble(2,7), 7);
            }
        }
    }
}
