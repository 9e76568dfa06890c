// Stand-in for UnityEngine.Random (engine not available here): ranges from a shared generator.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        // Float range: min and max both possible.
        public static float Range(float min, float max)
        {
            return min + (float)rng.NextDouble() * (max - min);
        }

        // Int range: max excluded (min returned when max <= min).
        public static int Range(int min, int max)
        {
            return max <= min ? min : rng.Next(min, max);
        }
    }
}
