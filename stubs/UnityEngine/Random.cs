// Stand-in for the Unity engine: the static Random number source (one seeded System.Random).
using System;

namespace UnityEngine
{
    public static class Random
    {
        static int s_seed = Environment.TickCount;
        static System.Random s_rng = new System.Random(s_seed);

        // Setting the seed restarts the sequence, so the same seed gives the same numbers. Reading
        // it returns the seed last set.
        public static int seed
        {
            get => s_seed;
            set { s_seed = value; s_rng = new System.Random(value); }
        }

        // 0..1, both ends included.
        public static float value => (float)(s_rng.Next() / (double)(int.MaxValue - 1));

        // min inclusive, max exclusive; min when max <= min.
        public static int Range(int min, int max) => max <= min ? min : s_rng.Next(min, max);

        // Both ends included.
        public static float Range(float min, float max) => min + (max - min) * value;
    }
}
