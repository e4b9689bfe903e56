// Stands in for the in-house GameFramework library: the array extension GetRandomElement.
namespace GameFramework
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// A uniformly random element (UnityEngine.Random); default(T) for a null or empty array.
        /// </summary>
        public static T GetRandomElement<T>(this T[] array)
        {
            if (array == null || array.Length == 0) {
                return default(T);
            }
            return array[UnityEngine.Random.Range(0, array.Length)];
        }
    }
}
