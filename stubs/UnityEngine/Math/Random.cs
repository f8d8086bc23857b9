// Stand-in for the game engine's Random (UnityEngine): a seedable pseudo-random source.
namespace UnityEngine
{
    public static class Random
    {
        static int _seed = System.Environment.TickCount;
        static System.Random rng = new System.Random(_seed);

        public static int seed
        {
            get { return _seed; }
            set { _seed = value; rng = new System.Random(value); }
        }

        // 0 to 1, both included.
        public static float value { get { return rng.Next(0x1000001) / (float)0x1000000; } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        // max excluded; if max <= min the range is reversed as the engine does.
        public static int Range(int min, int max)
        {
            if (min < max) return rng.Next(min, max);
            return min == max ? min : rng.Next(max + 1, min + 1);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                while (v.sqrMagnitude > 1f);
                return v;
            }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                Vector3 v;
                do v = insideUnitSphere;
                while (v.sqrMagnitude < 1e-6f);
                return v.normalized;
            }
        }
    }
}
