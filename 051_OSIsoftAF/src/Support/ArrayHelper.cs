using System.Collections.Generic;

namespace OSIsoft.AF.Support
{
    /// <summary>
    /// Helper class for arrays (e.g. empty ones)
    /// </summary>
    /// <typeparam name="T">Class of object that belongs in the array</typeparam>
    internal static class ArrayHelper<T>
    {
        /// <summary>
        /// An empty array
        /// </summary>
        public readonly static T[] Empty = new T[0];
        /// <summary>
        /// Both fields refer to the same shared zero-length array, and an array used as
        /// IList&lt;T&gt; is fixed-size, so adding to it throws.
        /// </summary>
        public readonly static IList<T> EmptyList = Empty;
    }
}
