// Stand-in for UnityEngine.Random (Unity engine): seeded random numbers (int Range max-exclusive, float Range inclusive).
namespace UnityEngine
{
    public static class Random
    {
        static int s_Seed = System.Environment.TickCount;
        static System.Random s_Rng = new System.Random(s_Seed);

        public static int seed
        {
            get => s_Seed;
            // A given seed yields System.Random's sequence, not the numbers Unity produces for
            // that seed.
            set { s_Seed = value; s_Rng = new System.Random(value); }
        }

        public static float value => (float)(s_Rng.Next(0, 16777217) / 16777216.0);

        public static int Range(int min, int max) => max <= min ? min : s_Rng.Next(min, max);

        public static float Range(float min, float max) => min + (max - min) * value;

        public static Vector2 insideUnitCircle
        {
            get
            {
                float a = value * 2f * Mathf.PI, r = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(a) * r, Mathf.Sin(a) * r);
            }
        }
    }
}
