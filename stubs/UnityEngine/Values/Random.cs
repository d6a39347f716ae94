// Stand-in for UnityEngine's Random (Unity is not here): one generator; int Range excludes max, float Range includes it.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();
        public static float value => (float)(rng.Next(0, 0x1000001) / (double)0x1000000);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive) return rng.Next(minInclusive, maxExclusive);
            return maxExclusive + 1 + rng.Next(0, minInclusive - maxExclusive);
        }
    }
}
