using System;

public static partial class Utils
{
    /// <summary>
    /// Random numbers for things that don't need to be repeatable (the game's seeded randomness is
    /// GameData.GameRandom). Generators produce raw 32 bit values; Impl.Random turns them into ranges.
    /// </summary>
    public static partial class Random
    {
        static readonly Impl.Random _shared = new Impl.Random(new Generators.MersenneTwister((uint)Environment.TickCount));

        /// <summary>An int in [min, max).</summary>
        public static int RandomInt(int min, int max)
        {
            lock (_shared)
                return _shared.NextInt(min, max);
        }

        /// <summary>A float in [0, 1).</summary>
        public static float RandomFloat()
        {
            lock (_shared)
                return _shared.NextFloat();
        }

        /// <summary>A float in [min, max).</summary>
        public static float RandomFloat(float min, float max)
        {
            lock (_shared)
                return _shared.NextFloat(min, max);
        }
    }
}
