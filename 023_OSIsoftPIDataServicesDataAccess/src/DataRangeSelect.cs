namespace OSIsoft.PIDataServices.DataAccess
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// Orders the events of a result table by one column and keeps the first of them.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DataRangeSelect
    {
        /// <summary>
        /// Name of the column to order by; no order change when it names no column.
        /// </summary>
        [DataMember]
        public string SortColumn;

        /// <summary>
        /// How many events to keep; zero or less keeps all.
        /// </summary>
        [DataMember]
        public int Count;

        /// <summary>
        /// Orders the events with the comparer (a stable sort; none when it is null) and keeps the
        /// first <see cref="Count"/>.
        /// </summary>
        public IEnumerable<Properties> SortAndRange(IEnumerable<Properties> events, IComparer<Properties> comparer)
        {
            IEnumerable<Properties> result = events;
            if (comparer != null)
            {
                result = result.OrderBy(e => e, comparer);
            }

            if (this.Count > 0)
            {
                result = result.Take(this.Count);
            }

            return result;
        }

        /// <summary>
        /// A comparer of the events' values of one property; null for a type whose values have
        /// no order (Blob).
        /// </summary>
        public static IComparer<Properties> GetComparer(DataType type, int propertyId)
        {
            if (type == DataType.Blob)
            {
                return null;
            }

            return new PropertyValueComparer(propertyId);
        }

        /// <summary>
        /// Compares the values of one property; an event without it sorts first.
        /// </summary>
        private sealed class PropertyValueComparer : IComparer<Properties>
        {
            private readonly int propertyId;

            public PropertyValueComparer(int propertyId)
            {
                this.propertyId = propertyId;
            }

            public int Compare(Properties x, Properties y)
            {
                return Comparer.Default.Compare(x.GetPropertyValue(this.propertyId), y.GetPropertyValue(this.propertyId));
            }
        }

        /// <summary>
        /// Compares digital state codes by the names of their states.
        /// </summary>
        public sealed class DigitalStateStringComparerComparer : IComparer<Properties>
        {
            private readonly int propertyId;
            private readonly IDictionary<int, string> stateMap;

            public DigitalStateStringComparerComparer(int propertyId, State[] states)
            {
                this.propertyId = propertyId;
                this.stateMap = State.CreateDictionary(states);
            }

            public int Compare(Properties x, Properties y)
            {
                return StringComparer.CurrentCulture.Compare(this.StateName(x), this.StateName(y));
            }

            private string StateName(Properties evt)
            {
                string name = null;
                object code = evt.GetPropertyValue(this.propertyId);
                if (code is int)
                {
                    this.stateMap.TryGetValue((int)code, out name);
                }

                return name;
            }
        }
    }
}
