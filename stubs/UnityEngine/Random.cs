// Stand-in for UnityEngine (the Unity engine, not rebuilt): Random number helpers.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();
        static int currentSeed;

        // Setting the seed makes the sequence repeatable (as in Unity 4).
        public static int seed
        {
            get { return currentSeed; }
            set { currentSeed = value; rng = new System.Random(value); }
        }

        // Float range: min and max inclusive (either order).
        public static float Range(float min, float max) { return min + (max - min) * (float)rng.NextDouble(); }
    }
}
