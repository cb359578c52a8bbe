using System;
using System.Collections.Generic;

/// <summary>
/// A lazy view of a sequence with each element converted.
/// </summary>
public static class ConvertEnumerable
{
    public static IEnumerable<TOut> Create<TOut, TIn>(IEnumerable<TIn> source, Func<TIn, TOut> convert)
    {
        foreach (TIn element in source)
            yield return convert(element);
    }
}
