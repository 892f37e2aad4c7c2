/*
 * Supplies one shared, reusable zero-length array for each element type T.
 */
namespace OSIsoft.AN
{
    internal static class Array<T>
    {
        public static readonly T[] Empty = new T[0];
    }
}
