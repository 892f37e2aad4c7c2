using System;
using System.Collections.Generic;
using System.Globalization;

namespace OSIsoft.AF.Data.Aggregate
{
    /// <summary>
    /// A half-open range of values, from <see cref="LowerBound"/> (included) to
    /// <see cref="UpperBound"/> (excluded): the bin of an <see cref="AFBinningRequest{TBin}"/>.
    /// </summary>
    /// <typeparam name="T">The type of the bounds.</typeparam>
    public struct AFRange<T> : IEquatable<AFRange<T>> where T : IComparable<T>
    {
        /// <summary>Creates a range.</summary>
        /// <param name="lowerBound">The lowest value of the range.</param>
        /// <param name="upperBound">The value above the range.</param>
        public AFRange(T lowerBound, T upperBound)
        {
            LowerBound = lowerBound;
            UpperBound = upperBound;
        }

        /// <summary>The lowest value of the range.</summary>
        public T LowerBound { get; }

        /// <summary>The first value above the range.</summary>
        public T UpperBound { get; }

        /// <summary>True when <paramref name="value"/> is in the range.</summary>
        public bool Contains(T value)
        {
            return Comparer<T>.Default.Compare(value, LowerBound) >= 0 && Comparer<T>.Default.Compare(value, UpperBound) < 0;
        }

        /// <inheritdoc/>
        public bool Equals(AFRange<T> other)
        {
            return EqualityComparer<T>.Default.Equals(LowerBound, other.LowerBound) && EqualityComparer<T>.Default.Equals(UpperBound, other.UpperBound);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return obj is AFRange<T> other && Equals(other);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            int lower = LowerBound == null ? 0 : EqualityComparer<T>.Default.GetHashCode(LowerBound);
            int upper = UpperBound == null ? 0 : EqualityComparer<T>.Default.GetHashCode(UpperBound);
            return unchecked(lower * 397 ^ upper);
        }

        /// <summary>True when both ranges have the same bounds.</summary>
        public static bool operator ==(AFRange<T> left, AFRange<T> right) => left.Equals(right);

        /// <summary>True when the ranges differ.</summary>
        public static bool operator !=(AFRange<T> left, AFRange<T> right) => !left.Equals(right);

        /// <summary>Gets the range as "[lower, upper)".</summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "[{0}, {1})", LowerBound, UpperBound);
        }
    }
}
