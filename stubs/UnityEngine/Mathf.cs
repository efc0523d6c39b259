// Stand-in for the engine's scalar maths and random numbers (UnityEngine.Mathf, UnityEngine.Random): plain own code, only what the scripts use.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;

        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int i) => Math.Abs(i);
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        public static float SmoothStep(float from, float to, float t)
        {
            t = Clamp01(t);
            t = t * t * (3f - 2f * t);
            return from + (to - from) * t;
        }
    }

    // Seed with InitState for repeatable runs.
    public static class Random
    {
        static System.Random rng = new System.Random();

        /// <summary>
        /// The numbers come from System.Random, not from Unity's own generator, so a given seed
        /// repeats its sequence from run to run here but does not give the same values that the
        /// engine gives for that seed.
        /// </summary>
        public static void InitState(int seed) => rng = new System.Random(seed);

        // 0 to 1, both ends included.
        public static float value => (float)(rng.NextInt64(0, (1L << 24) + 1) / (double)(1 << 24));

        // min included, max excluded; equal bounds give min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive) return rng.Next(minInclusive, maxExclusive);
            if (maxExclusive == minInclusive) return minInclusive;
            return (int)(minInclusive - rng.NextInt64(0, (long)minInclusive - maxExclusive));
        }

        // Both ends included.
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
    }
}
