/*
 * Turns a generator's uniform 32 bit values into integers, floats and doubles within ranges, each
 * draw consuming one generator value. Integer ranges scale the raw value rather than taking a
 * modulo.
 */
using System;

public static partial class Utils
{
    public static partial class Random
    {
        public static class Impl
        {
            /// <summary>
            /// Maps a generator's raw 32 bit values onto ranges. Upper bounds are exclusive.
            /// </summary>
            public class Random
            {
                readonly Generators.IGenerator _generator;

                public Random(Generators.IGenerator generator)
                {
                    _generator = generator;
                }

                public UInt32 NextUint()
                {
                    return _generator.NextUint();
                }

                /// <summary>In [0, max).</summary>
                public UInt32 NextUint(UInt32 max)
                {
                    // Multiplying by max in 64 bits and keeping the top 32 bits scales the raw
                    // value onto [0, max): raw 2^31 with max 10 gives 5, and max 0 gives 0.
                    return (UInt32)(((UInt64)NextUint() * max) >> 32);
                }

                /// <summary>In [min, max).</summary>
                public UInt32 NextUint(UInt32 min, UInt32 max)
                {
                    return min + NextUint(max - min);
                }

                /// <summary>The raw bits as an int.</summary>
                public int NextInt()
                {
                    return unchecked((int)NextUint());
                }

                /// <summary>In [0, max).</summary>
                public int NextInt(int max)
                {
                    return (int)NextUint((UInt32)max);
                }

                /// <summary>In [min, max).</summary>
                public int NextInt(int min, int max)
                {
                    // The width is taken as unsigned inside unchecked, so even int.MinValue to
                    // int.MaxValue works; the sum then wraps back into int.
                    return unchecked(min + (int)NextUint((UInt32)(max - min)));
                }

                /// <summary>In [0, 1): the top 24 bits, which a float holds exactly.</summary>
                public float NextFloat()
                {
                    // Keeps the top 24 bits and multiplies by 2^-24, so the largest result is
                    // 16777215/16777216 and 1 is never reached.
                    return (NextUint() >> 8) * (1.0f / 16777216.0f);
                }

                /// <summary>In [min, max).</summary>
                public float NextFloat(float min, float max)
                {
                    float value = min + (max - min) * NextFloat();
                    // Rounding can land exactly on max, so that case returns the next float below
                    // max to keep the bound exclusive.
                    return value < max ? value : MathF.BitDecrement(max);
                }

                /// <summary>In [0, 1).</summary>
                public double NextDouble()
                {
                    // Dividing by 2^32 gives steps of 2^-32, below 1.
                    return NextUint() / 4294967296.0;
                }

                /// <summary>In [min, max).</summary>
                public double NextDouble(double min, double max)
                {
                    double value = min + (max - min) * NextDouble();
                    return value < max ? value : Math.BitDecrement(max);
                }
            }
        }
    }
}
