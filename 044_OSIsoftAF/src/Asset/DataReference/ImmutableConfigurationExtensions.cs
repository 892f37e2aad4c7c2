/*
 * Produces modified copies of ImmutableConfiguration objects without changing the original. Each
 * overload copies through Clone, which also resets cached properties, then runs updateClone on the
 * copy with the new value. Two overloads first compare the new value and return the same instance
 * when nothing would change.
 */
using System;

namespace OSIsoft.AF.Asset.DataReference
{
    internal static class ImmutableConfigurationExtensions
    {
        public static T CloneImmutable<T>(this T immutableItem)
            where T : ImmutableConfiguration
        {
            T clone = (T)immutableItem.Clone();
            return clone;
        }

        // For values that aren't IEquatable<T>, a custom value comparator is required
        public static T CloneImmutable<T, Tv>(
            this T immutableItem,
            Func<T, Tv, bool> isSame,
            Action<T, Tv> updateClone,
            Tv newValue)
            where T : ImmutableConfiguration
        {
            // No copy is made when isSame reports the value unchanged.
            if (isSame(immutableItem, newValue))
            {
                return immutableItem;
            }

            T clone = (T)immutableItem.Clone();
            updateClone(clone, newValue);
            return clone;
        }

        public static T CloneImmutable<T, Tv>(
            this T immutableItem,
            Action<T, Tv> updateClone,
            Tv newValue)
            where T : ImmutableConfiguration
        {
            // This overload always clones, even when newValue equals the current value.
            T clone = (T)immutableItem.Clone();
            updateClone(clone, newValue);
            return clone;
        }

        public static T CloneImmutable<T, Tv>(
            this T immutableItem,
            Tv currentValue,
            Action<T, Tv> updateClone,
            Tv newValue)
            where T : ImmutableConfiguration
            where Tv : IEquatable<Tv>
        {
            // currentValue must not be null, since Equals is called on it. Equal values return the
            // original instance, not a copy.
            if (currentValue.Equals(newValue))
            {
                return immutableItem;
            }

            T clone = (T)immutableItem.Clone();
            updateClone(clone, newValue);
            return clone;
        }
    }
}
