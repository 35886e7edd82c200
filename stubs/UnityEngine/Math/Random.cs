// Stand-in for the Unity engine's random numbers (UnityEngine.Random): computes for real.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random();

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
