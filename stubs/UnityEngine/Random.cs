// Stand-in for the Unity engine's Random (UnityEngine).
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random s_random = new System.Random();

        /// <summary>
        /// NextDouble stays below 1, so unlike Unity's inclusive float Range this never returns the
        /// maximum.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)s_random.NextDouble() * (maxInclusive - minInclusive);

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            return s_random.Next(minInclusive, maxExclusive);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f)
                    {
                        return v;
                    }
                }
            }
        }
    }
}
