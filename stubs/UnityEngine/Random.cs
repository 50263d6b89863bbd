// Stand-in for UnityEngine (the Unity engine, not rebuilt): Random number helpers.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        // Float range: min and max inclusive (either order).
        public static float Range(float min, float max) { return min + (max - min) * (float)rng.NextDouble(); }
    }
}
