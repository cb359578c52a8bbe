using System;
using System.Collections.Generic;

public partial class Random_Tests
{
    /// <summary>
    /// The mean of the values and their (population) standard deviation.
    /// </summary>
    static void CalculateMeanAndStandardDeviation(List<double> values, out double mean, out double standardDeviation)
    {
        double sum = 0.0;
        foreach (double value in values)
            sum += value;
        mean = sum / values.Count;

        double sumOfSquares = 0.0;
        foreach (double value in values)
            sumOfSquares += (value - mean) * (value - mean);
        standardDeviation = Math.Sqrt(sumOfSquares / values.Count);
    }
}
