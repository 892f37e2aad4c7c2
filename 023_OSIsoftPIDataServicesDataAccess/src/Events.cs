namespace OSIsoft.PIDataServices.DataAccess
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The events of a trace set in time order; each event holds its values as properties keyed by
    /// the column property codes.
    /// </summary>
    [Serializable]
    public class Events : List<Properties>
    {
        public Events()
        {
        }

        /// <summary>
        /// Deep copy: every event is copied.
        /// </summary>
        public Events(Events source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            foreach (Properties evt in source)
            {
                this.Add(new Properties(evt));
            }
        }

        /// <summary>
        /// Merges newer events into these. With MergeType None they replace these. Otherwise the
        /// events from the first merged event's time on are replaced by the merged ones, and
        /// events before the (merged) start time are trimmed. Returns false when merged events
        /// lay before the start time and were dropped.
        /// </summary>
        public bool Merge(Events mergeEvents, MergeType mergeType, Properties properties, Columns columns)
        {
            if (mergeEvents == null)
            {
                throw new ArgumentNullException(nameof(mergeEvents));
            }

            if (mergeType == MergeType.None)
            {
                this.Clear();
                this.AddRange(mergeEvents);
                return true;
            }

            int timeProperty = PropertyType.TimeColumn;
            foreach (Column column in columns)
            {
                if (column.Category == ColumnCategory.Time)
                {
                    timeProperty = column.PropertyColumn;
                    break;
                }
            }

            object startValue = properties == null ? null : properties.GetPropertyValue(PropertyType.StartTime);
            double startTime = startValue is double ? (double)startValue : double.MinValue;
            Func<Properties, double> timeOf = e => e.GetPropertyValue<double>(timeProperty, double.MinValue);

            if (mergeEvents.Count > 0)
            {
                double firstMerged = timeOf(mergeEvents[0]);
                this.RemoveAll(e => timeOf(e) >= firstMerged);
            }

            this.RemoveAll(e => timeOf(e) < startTime);

            bool allAdded = true;
            foreach (Properties evt in mergeEvents)
            {
                if (timeOf(evt) < startTime)
                {
                    allAdded = false;
                }
                else
                {
                    this.Add(evt);
                }
            }

            return allAdded;
        }

        /// <summary>
        /// Equal when both hold equal events in the same order.
        /// </summary>
        public override bool Equals(object obj)
        {
            Events other = obj as Events;
            if (other == null || other.Count != this.Count)
            {
                return false;
            }

            for (int i = 0; i < this.Count; i++)
            {
                if (!this[i].Equals(other[i]))
                {
                    return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            int hashCode = this.Count;
            foreach (Properties evt in this)
            {
                hashCode ^= evt.GetHashCode();
            }

            return hashCode;
        }
    }
}
