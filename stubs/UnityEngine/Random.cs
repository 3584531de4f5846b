// Stand-in for the Unity engine's random numbers.
namespace UnityEngine {
    public static class Random {
        static readonly System.Random _random = new System.Random();

        /// <summary>
        /// From min up to, not including, max.
        /// </summary>
        public static int Range(int min, int max) {
            return max <= min ? min : _random.Next(min, max);
        }
    }
}
