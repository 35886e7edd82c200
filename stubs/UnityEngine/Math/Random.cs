// Stand-in for the Unity engine's random numbers (UnityEngine.Random): computes for real.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        // Between 0 and 1, both inclusive.
        public static float value
        {
            get { return (float)(generator.Next(0, 16777217) / 16777216.0); }
        }

        // Both bounds inclusive.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // min inclusive, max exclusive; min itself when they are equal.
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (min < max)
            {
                return min + (int)(generator.NextDouble() * ((long)max - min));
            }
            return min - (int)(generator.NextDouble() * ((long)min - max));
        }
    }
}
