/*
 * Max, Min and Sum over a sequence that return a default value instead of throwing when the
 * sequence is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AN.Library
{
    internal static class EnumerableExtensions
    {
        public static TResult MaxOrDefault<TSource, TResult>(this IEnumerable<TSource> enumerable,
            Func<TSource, TResult> selector)
        {
            // The sequence is enumerated twice: once by Any and again by Max. Empty input gives
            // default(TResult), such as 0 for int or null for a reference type.
            return enumerable.Any() ? enumerable.Max(source => selector(source)) : default(TResult);
        }

        public static TResult MinOrDefault<TSource, TResult>(this IEnumerable<TSource> enumerable,
            Func<TSource, TResult> selector)
        {
            return enumerable.Any() ? enumerable.Min(source => selector(source)) : default(TResult);
        }

        public static long SumOrDefault<TSource>(this IEnumerable<TSource> enumerable,
            Func<TSource, long> selector)
        {
            // Empty input gives 0.
            return enumerable.Any() ? enumerable.Sum((TSource s) => selector(s)) : 0;
        }
    }
}
