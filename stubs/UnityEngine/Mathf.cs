// Stand-in for UnityEngine.Mathf and UnityEngine.Random (Unity isn't available here).
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>Seeds the generator, as UnityEngine.Random.InitState does.</summary>
        public static void InitState(int seed) { random = new System.Random(seed); }

        /// <summary>An int from min (inclusive) to max (exclusive).</summary>
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

        /// <summary>A float from min to max, both inclusive.</summary>
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }

        /// <summary>
        /// NextDouble stays below 1, so this never returns 1, and Range(float, float) never returns
        /// max; Unity's Random.value and float Range can return either end.
        /// </summary>
        public static float value { get { return (float)random.NextDouble(); } }

        public static Vector2 insideUnitCircle
        {
            get
            {
                double a = random.NextDouble() * 2 * Math.PI, r = Math.Sqrt(random.NextDouble());
                return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r));
            }
        }
    }
}
