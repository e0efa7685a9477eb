// Stand-in for Unity's engine: UnityEngine.Random (seeded, reset by Host.Reset so runs repeat).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(12345);

        internal static void Reset() { rng = new System.Random(12345); }

        /// <summary>An int in [min, max), or min when max is not above min.</summary>
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

        /// <summary>A float in [min, max].</summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
    }
}
