using System;
using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// A calculated value with the percentage of good data it was calculated from.
    /// </summary>
    public class ValueWithQuality<T> : IEquatable<ValueWithQuality<T>>
    {
        internal ValueWithQuality(T value, double percentGood)
        {
            Value = value;
            PercentGood = percentGood;
        }

        public T Value { get; }

        public double PercentGood { get; }

        public bool Equals(ValueWithQuality<T> other)
        {
            return other != null && EqualityComparer<T>.Default.Equals(Value, other.Value) && PercentGood.Equals(other.PercentGood);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ValueWithQuality<T>);
        }

        public override int GetHashCode()
        {
            return PercentGood.GetHashCode();
        }

        public override string ToString()
        {
            return $"{Value} ({PercentGood}% good)";
        }
    }

    /// <summary>
    /// A stream's current value with the percentage of good data behind it.
    /// </summary>
    public sealed class CurrentValueWithQuality : ValueWithQuality<object>
    {
        internal CurrentValueWithQuality(object value, double percentGood)
            : base(value, percentGood)
        {
        }
    }
}
