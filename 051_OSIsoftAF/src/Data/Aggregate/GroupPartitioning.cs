/*
 * Describes grouping items by distinct field values of type T, up to a maximum number of groups,
 * and creates the observer factory that does the grouping. Two instances are equal when their
 * MaximumCount matches and the other is a GroupPartitioning of the same T, which lets equal
 * requests share one partitioning.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;

namespace OSIsoft.AF.Data.Aggregate
{
    internal class GroupPartitioning<T> : IAggregatePartitioning<T>
    {
        /// <summary>
        /// Used when no maximum is given.
        /// </summary>
        private const int DefaultMaximumGroups = 1024;

        public IEqualityComparer<T> EqualityComparer
        {
            get 
            {
                return EqualityComparer<T>.Default;
            }
        }

        public int MaximumCount { get; }

        public GroupPartitioning()
            : this(DefaultMaximumGroups)
        {
        }

        /// <summary>
        /// The value is stored as given, with no range check here.
        /// </summary>
        public GroupPartitioning(int maxCount)
        {
            MaximumCount = maxCount;
        }

        public override bool Equals(object obj)
        {
            var other = obj as GroupPartitioning<T>;
            if (other == null)
            {
                return false;
            }

            return other.MaximumCount == MaximumCount;
        }

        /// <summary>
        /// Mixes in the type of T, so that equal instances hash alike and groupings over different
        /// types usually hash apart.
        /// </summary>
        public override int GetHashCode()
        {
            return typeof(T).GetHashCode() ^ MaximumCount;
        }

        bool IEquatable<IAggregatePartitioning>.Equals(IAggregatePartitioning other)
        {
            return Equals(other);
        }

        public IFactory<PartitionObserver<TItem, TValue>> ToObserverFactory<TItem, TValue>(
            ObjectField<TValue> field,
            IFactory<FieldsObserver<TItem>> fieldsObserverFactory)
        {
            return new GroupPartitionObserverFactory<TItem, T, TValue>(this, field, fieldsObserverFactory);
        }
    }
}
