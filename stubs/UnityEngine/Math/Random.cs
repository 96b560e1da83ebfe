// Stand-in for UnityEngine.Random (Unity engine): the engine's shared random generator.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random Generator = new System.Random();

        // min inclusive, max exclusive; min when they are equal.
        public static int Range(int min, int max)
        {
            return Generator.Next(min, max);
        }

        // Both ends inclusive.
        public static float Range(float min, float max)
        {
            float t = Generator.Next(0, (1 << 24) + 1) / (float)(1 << 24);
            return min + (max - min) * t;
        }
    }
}
