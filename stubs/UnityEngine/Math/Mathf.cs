// Stand-in for UnityEngine.Mathf (Unity engine): float math helpers and 2-D Perlin noise.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Mathf also has Min, Lerp, Round and int overloads of Clamp and Max, which this stub
    /// lacks.
    /// </summary>
    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static int Abs(int value)
        {
            return Math.Abs(value);
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static float Sin(float f)
        {
            return (float)Math.Sin(f);
        }

        public static float Cos(float f)
        {
            return (float)Math.Cos(f);
        }

        public static float Sqrt(float f)
        {
            return (float)Math.Sqrt(f);
        }

        public static float Atan2(float y, float x)
        {
            return (float)Math.Atan2(y, x);
        }

        // The shortest signed turn from current to target, in -180..180 degrees.
        public static float DeltaAngle(float current, float target)
        {
            float delta = (float)((target - current) % 360.0 + 360.0) % 360f;
            return delta > 180 ? delta - 360 : delta;
        }

        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }

        // Classic gradient noise on the integer lattice, mapped from -1..1 to 0..1; repeats every 256 units.
        public static float PerlinNoise(float x, float y)
        {
            double fx = Math.Floor(x);
            double fy = Math.Floor(y);
            int xi = (int)((long)fx & 255);
            int yi = (int)((long)fy & 255);
            float dx = (float)(x - fx);
            float dy = (float)(y - fy);
            float u = Fade(dx);
            float v = Fade(dy);
            float n00 = Gradient(Permutation[Permutation[xi] + yi], dx, dy);
            float n10 = Gradient(Permutation[Permutation[xi + 1] + yi], dx - 1, dy);
            float n01 = Gradient(Permutation[Permutation[xi] + yi + 1], dx, dy - 1);
            float n11 = Gradient(Permutation[Permutation[xi + 1] + yi + 1], dx - 1, dy - 1);
            float n = Blend(Blend(n00, n10, u), Blend(n01, n11, u), v);
            // The result is clamped here, while Unity's can fall slightly outside 0..1.
            return Clamp((n + 1f) * 0.5f, 0f, 1f);
        }

        // 0..255 shuffled by a fixed-seed generator, written twice so lookups need no wrap.
        private static readonly int[] Permutation = BuildPermutation();

        private static int[] BuildPermutation()
        {
            int[] order = new int[256];
            for (int i = 0; i < 256; i++)
            {
                order[i] = i;
            }
            uint seed = 2463534242;
            for (int i = 255; i > 0; i--)
            {
                seed ^= seed << 13;
                seed ^= seed >> 17;
                seed ^= seed << 5;
                int j = (int)(seed % (uint)(i + 1));
                (order[i], order[j]) = (order[j], order[i]);
            }
            int[] table = new int[512];
            for (int i = 0; i < 512; i++)
            {
                table[i] = order[i & 255];
            }
            return table;
        }

        private static float Fade(float t)
        {
            return t * t * t * (t * (t * 6 - 15) + 10);
        }

        private static float Blend(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        // Dot product of the offset with one of eight lattice gradients.
        private static float Gradient(int hash, float x, float y)
        {
            switch (hash & 7)
            {
                case 0: return x + y;
                case 1: return -x + y;
                case 2: return x - y;
                case 3: return -x - y;
                case 4: return x;
                case 5: return -x;
                case 6: return y;
                default: return -y;
            }
        }
    }
}
