// Stand-in for UnityEngine.Random: Range as Unity defines it (float max inclusive, int max exclusive).
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random s_random = new System.Random();

        public static float Range(float minInclusive, float maxInclusive)
        {
            lock (s_random)
                return minInclusive + (float)s_random.NextDouble() * (maxInclusive - minInclusive);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            lock (s_random)
                return s_random.Next(minInclusive, maxExclusive);
        }
    }
}
