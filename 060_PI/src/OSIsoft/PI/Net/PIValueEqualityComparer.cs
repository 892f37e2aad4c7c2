/*
 * Compares PI values for equality: byte arrays by content, DateTimes through the injected
 * comparer, and all else through the value's own Equals. GetHashCode follows the same three cases,
 * so values that compare equal also hash alike.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace OSIsoft.PI.Net
{
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "Private method placement")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.OrderingRules", "SA1202:ElementsMustBeOrderedByAccess", Justification = "Private method placement")]
    internal class PIValueEqualityComparer : IEqualityComparer, IEqualityComparer<object>
    {
        private readonly IEqualityComparer<DateTime> _dateTimeComparer;

        public PIValueEqualityComparer(IEqualityComparer<DateTime> dateTimeComparer)
        {
            _dateTimeComparer = dateTimeComparer;
        }

        public bool Equals(object x, object y)
        {
            // Two nulls are equal, and null never equals a non-null value.
            if (x == null)
                return y == null;

            var buffer = x as byte[];
            if ((buffer) != null)
                return y as byte[] != null ? buffer.Length == ((byte[])y).Length && buffer.SequenceEqual((IEnumerable<byte>)((byte[])y)) : false;
            if (x is DateTime)
                return y is DateTime ? _dateTimeComparer.Equals((DateTime)x, (DateTime)y) : false;
            // A boxed int 1 and a boxed long 1 compare unequal here, because Int32.Equals rejects
            // other types.
            return x.Equals(y);
        }

        public int GetHashCode(object obj)
        {
            // Byte arrays hash by content so that equal buffers share a hash code.
            var bytes = obj as byte[];
            if (bytes != null)
            {
                // For bytes {1, 2}: 17*31+1 = 528, then 528*31+2 = 16370.
                int hash = 17;
                foreach (var b in bytes)
                    hash = unchecked(hash * 31 + b);
                return hash;
            }
            // DateTimes hash through the same comparer that decides their equality.
            if (obj is DateTime)
                return _dateTimeComparer.GetHashCode((DateTime)obj);
            return obj.GetHashCode();
        }
    }
}
