/*
 * Supplies raw 32 bit random values: a Mersenne Twister whose sequence follows from its seed, and
 * a generator that returns one chosen value. Both implement IGenerator, which Impl.Random wraps to
 * produce ranges.
 */
using System;

public static partial class Utils
{
    public static partial class Random
    {
        public static class Generators
        {
            /// <summary>
            /// A source of uniformly distributed 32 bit values.
            /// </summary>
            public interface IGenerator
            {
                UInt32 NextUint();
            }

            /// <summary>
            /// The MT19937 Mersenne Twister: the same seed always gives the same sequence.
            /// </summary>
            public class MersenneTwister : IGenerator
            {
                /// <summary>
                /// N is the state size in words, and M is the distance to the word mixed in during
                /// each twist.
                /// </summary>
                const int N = 624;
                const int M = 397;
                const UInt32 kMatrixA = 0x9908b0dfU;
                const UInt32 kUpperMask = 0x80000000U;
                const UInt32 kLowerMask = 0x7fffffffU;

                readonly UInt32[] _state = new UInt32[N];
                int _index;

                public MersenneTwister(UInt32 seed)
                {
                    _state[0] = seed;
                    for (int i = 1; i < N; ++i)
                        _state[i] = unchecked(1812433253U * (_state[i - 1] ^ (_state[i - 1] >> 30)) + (UInt32)i);
                    // Setting the index past the end makes the first NextUint call twist the
                    // freshly seeded state before reading any word.
                    _index = N;
                }

                public UInt32 NextUint()
                {
                    if (_index >= N)
                        Twist();

                    UInt32 y = _state[_index++];
                    // Tempering spreads the bits of the raw state word before it is returned; the
                    // state itself is not changed.
                    y ^= y >> 11;
                    y ^= (y << 7) & 0x9d2c5680U;
                    y ^= (y << 15) & 0xefc60000U;
                    y ^= y >> 18;
                    return y;
                }

                void Twist()
                {
                    for (int i = 0; i < N; ++i)
                    {
                        // Takes the top bit of this word and the low 31 bits of the next. For the
                        // last words, the modulo wraps to words at the start, which already hold
                        // new values.
                        UInt32 y = (_state[i] & kUpperMask) | (_state[(i + 1) % N] & kLowerMask);
                        _state[i] = _state[(i + M) % N] ^ (y >> 1) ^ ((y & 1U) != 0 ? kMatrixA : 0U);
                    }
                    _index = 0;
                }
            }

            /// <summary>
            /// Always gives outputValue (0 unless set), for driving code that uses random numbers
            /// with known values.
            /// </summary>
            public class FixedValueGenerator : IGenerator
            {
                /// <summary>
                /// A public field, so a caller can change the value between draws.
                /// </summary>
                public UInt32 outputValue;

                public FixedValueGenerator()
                {
                }

                public FixedValueGenerator(UInt32 outputValue)
                {
                    this.outputValue = outputValue;
                }

                public UInt32 NextUint()
                {
                    return outputValue;
                }
            }
        }
    }
}
