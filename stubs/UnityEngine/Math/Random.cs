// Stands in for the Unity engine: UnityEngine.Random, the engine's shared random numbers.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_random = new System.Random();
        static int s_seed;

        public static int seed
        {
            get { return s_seed; }
            set { InitState(value); }
        }

        public static void InitState(int seed)
        {
            s_seed = seed;
            // The numbers come from System.Random here, so a given seed yields a different
            // sequence than Unity gives for it, since Unity uses Xorshift128.
            s_random = new System.Random(seed);
        }

        // A float in [0, 1], both ends included.
        public static float value { get { return (float)(s_random.Next(0, 0x1000001) / (double)0x1000000); } }

        // Both ends included.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // min included, max excluded; max <= min gives a number in (max, min].
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return (int)(min + (long)(s_random.NextDouble() * ((long)max - min)));
            return (int)(min - (long)(s_random.NextDouble() * ((long)min - max)));
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0f, 2f * Mathf.PI);
                float radius = Mathf.Sqrt(value);
                return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = Range(0f, 2f * Mathf.PI);
                float r = Mathf.Sqrt(1f - z * z);
                return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z);
            }
        }

        public static Vector3 insideUnitSphere { get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); } }

        public static Quaternion rotation
        {
            get
            {
                Quaternion q = new Quaternion(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                return q.normalized;
            }
        }

    }
}
