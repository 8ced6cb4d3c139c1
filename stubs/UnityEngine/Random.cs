// Stand-in for the Unity engine: UnityEngine.Random.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random s_random = new System.Random();
        public static float value { get { return (float)s_random.NextDouble(); } }
        // Integers: min inclusive, max exclusive; floats: both inclusive, as in Unity.
        public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }
        public static float Range(float min, float max) { return min + (max - min) * value; }
    }
}
