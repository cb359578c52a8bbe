using System.Collections.Generic;

public static partial class Utils
{
    /// <summary>
    /// Two values; equal when both are equal, so pairs can be kept in sets and dictionaries.
    /// </summary>
    public struct Pair<A, B>
    {
        public A first;
        public B second;

        public Pair(A first, B second)
        {
            this.first = first;
            this.second = second;
        }
    }
}
