// Stand-in for the Unity engine's Random: a seeded generator (seed 0 after Engine.Reset), so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        static int s_seed;
        static System.Random s_rng = new System.Random(0);

        public static int seed { get { return s_seed; } set { s_seed = value; s_rng = new System.Random(value); } }
        // [0, 1] inclusive, as Unity.
        public static float value { get { return (float)(s_rng.Next(0, 0x1000001) / (double)0x1000000); } }
        // Inclusive of both ends for floats; max exclusive for ints (min when max <= min).
        public static float Range(float min, float max) { return min + (max - min) * value; }
        public static int Range(int min, int max) { return max <= min ? min : s_rng.Next(min, max); }
    }
}
