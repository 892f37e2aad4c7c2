using System;
using System.Collections.Generic;
using System.Globalization;

namespace OSIsoft.AF.Data.Aggregate
{
    /// <summary>
    /// The partition of an <see cref="AFCompoundPartitioningRequest{T1, T2}"/>: a partition of the
    /// primary field together with a partition of the secondary field.
    /// </summary>
    /// <typeparam name="T1">The type of the primary partition.</typeparam>
    /// <typeparam name="T2">The type of the secondary partition.</typeparam>
    public struct AFCompoundPartition<T1, T2> : IEquatable<AFCompoundPartition<T1, T2>>
    {
        /// <summary>Creates a compound partition.</summary>
        public AFCompoundPartition(T1 primaryPartition, T2 secondaryPartition)
        {
            PrimaryPartition = primaryPartition;
            SecondaryPartition = secondaryPartition;
        }

        /// <summary>The partition of the primary field.</summary>
        public T1 PrimaryPartition { get; }

        /// <summary>The partition of the secondary field.</summary>
        public T2 SecondaryPartition { get; }

        /// <inheritdoc/>
        public bool Equals(AFCompoundPartition<T1, T2> other)
        {
            return EqualityComparer<T1>.Default.Equals(PrimaryPartition, other.PrimaryPartition) &&
                   EqualityComparer<T2>.Default.Equals(SecondaryPartition, other.SecondaryPartition);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return obj is AFCompoundPartition<T1, T2> other && Equals(other);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            int primary = PrimaryPartition == null ? 0 : EqualityComparer<T1>.Default.GetHashCode(PrimaryPartition);
            int secondary = SecondaryPartition == null ? 0 : EqualityComparer<T2>.Default.GetHashCode(SecondaryPartition);
            return unchecked(primary * 397 ^ secondary);
        }

        /// <summary>Gets the partitions as "primary, secondary".</summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{0}, {1}", PrimaryPartition, SecondaryPartition);
        }
    }
}
