/*
 * Exercises a smoother built with a window of 4, asserting that AddValue alone never moves
 * smoothedValue and that only Update changes it.
 */
using NUnit.Framework;

using static Utils;

public class FloatFeedSmoother_Tests : Testomatic.Test
{
    protected override void TestAwake()
    {
        var smoother = new Utils.FloatFeedSmoother(4);
        Assert.AreEqual(0f, smoother.smoothedValue);
        
        smoother.Update();
        Assert.AreEqual(0f, smoother.smoothedValue);
        
        smoother.AddValue(1f);
        Assert.AreEqual(0f, smoother.smoothedValue);

        smoother.Update();
        Assert.AreEqual(0.25f, smoother.smoothedValue);

        smoother.Update();
        Assert.AreEqual(0.25f, smoother.smoothedValue);

        smoother.AddValue(1f);
        smoother.AddValue(3f);
        smoother.AddValue(-1f);
        smoother.Update();
        // The expected 1 matches averaging the last four updates, with the three added values
        // summed into one sample: (0 + 1 + 0 + 3) / 4.
        Assert.AreEqual(1f, smoother.smoothedValue);
        
        smoother.Update();
        smoother.Update();
        smoother.Update();
        smoother.Update();
        Assert.AreEqual(0f, smoother.smoothedValue);
        
        Succeed();
    }
}
