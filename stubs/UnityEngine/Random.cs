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

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = insideUnitSphere;
                    float sq = p.sqrMagnitude;
                    if (sq > 1e-6f) return p / (float)Math.Sqrt(sq);
                }
            }
        }
    }
}
