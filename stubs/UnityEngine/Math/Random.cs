// Stand-in for Unity's Random (System.Random underneath; Range(int,int) excludes the top, Range(float,float) and value include both ends).
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) => rng = new System.Random(seed);

        // 2^24 + 1 evenly spaced steps from 0 to 1, both included.
        public static float value => (float)(rng.Next(0x1000001) / (double)0x1000000);

        public static float Range(float min, float max) => min + (max - min) * value;

        // As Unity: [min, max) when min < max, (max, min] when min > max, min when equal.
        public static int Range(int min, int max) =>
            min < max ? (int)(min + rng.NextInt64((long)max - min))
            : min > max ? (int)(min - rng.NextInt64((long)min - max))
            : min;
    }
}
