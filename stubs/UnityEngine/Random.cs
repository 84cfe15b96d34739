// Stand-in for UnityEngine.Random: Range with an exclusive int maximum and an inclusive float one.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rnd = new System.Random();

        /// <summary>Fixes the sequence, as Random.InitState does.</summary>
        public static void InitState(int seed) { rnd = new System.Random(seed); }

        public static int Range(int min, int max) { return max <= min ? min : rnd.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)rnd.NextDouble() * (max - min); }
    }
}
