/*
 * Holds one named result set tied to a query spec, made of a properties collection, a columns
 * collection and an events collection. Merge folds another set in: depending on the incoming merge
 * type it either takes the incoming properties and columns or merges them, then hands the event
 * merge to the events collection together with the resulting properties and columns. Equality
 * compares both names ignoring case and then compares columns, properties and events. GetHashCode
 * mixes the same parts by XOR.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace OSIsoft.PIDataServices.DataAccess
{
    [Serializable]
    [DataContract]
    public class TraceSet
    {
        [XmlAttribute]
        [DataMember]
        public string Name;

        [XmlAttribute]
        [DataMember]
        public string QuerySpecName;

        [DataMember]
        public Properties Properties;

        [DataMember]
        public Columns Columns;

        [DataMember]
        public Events Events;

        /// <summary>
        /// Starts with empty collections so Merge, ExceedsIntervalLimit, equality and hashing can
        /// read them without null checks.
        /// </summary>
        public TraceSet()
        {
            this.Properties = new Properties();
            this.Events = new Events();
            this.Columns = new Columns();
        }

        /// <summary>
        /// The copy gets property, event and column collections each constructed from the source's,
        /// rather than sharing the source's collection objects.
        /// </summary>
        public TraceSet(TraceSet source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            this.Name = source.Name;
            this.QuerySpecName = source.QuerySpecName;
            this.Properties = new Properties(source.Properties);
            this.Events = new Events(source.Events);
            this.Columns = new Columns(source.Columns);
        }

        /// <summary>
        /// Merge another trace set into this one.
        /// Note: mergeTraceSet object is assumed to be disposable after this call
        /// </summary>
        /// <param name="mergeTraceSet"></param>
        /// <returns>Returns true if all the events could be added to this instance.</returns>
        public bool Merge(TraceSet mergeTraceSet)
        {
            if (mergeTraceSet == null)
            {
                throw new ArgumentNullException(nameof(mergeTraceSet));
            }

            // A missing merge-type property counts as MergeType.None.
            object mergeObj = mergeTraceSet.Properties.GetPropertyValue((int)DataAccessProperties.MergeType);
            MergeType mergeType = MergeType.None;
            if (mergeObj != null)
            {
                mergeType = (MergeType)mergeObj;
            }

            // With None, the incoming properties and columns replace this instance's outright, so
            // the very same objects are then shared with mergeTraceSet; any other merge type
            // merges them into the existing collections instead.
            if (MergeType.None == mergeType)
            {
                this.Properties = mergeTraceSet.Properties;
                this.Columns = mergeTraceSet.Columns;
            }
            else
            {
                this.Properties.Merge(mergeTraceSet.Properties);
                this.Columns.Merge(mergeTraceSet.Columns);
            }

            // Events are merged last so they see the properties and columns settled above, and the
            // event merge's result is the method's result.
            return this.Events.Merge(mergeTraceSet.Events, mergeType, this.Properties, this.Columns);
        }

        /// <summary>
        /// True only when there are more events than TotalMaxInterval times intervalMultiplier and
        /// the time range is either reversed or at least requeryTime wide. Example: max 100,
        /// multiplier 1.5, 151 events, start 0, end 30, requeryTime 20 gives 151 &gt; 150 and 30
        /// &gt;= 20, so true; with end 10 it is false. Without the max-interval property the result
        /// is false. Once the count test passes, StartTime and EndTime must be present as doubles
        /// or the casts throw.
        /// </summary>
        public bool ExceedsIntervalLimit(double intervalMultiplier, double requeryTime)
        {
            Property maxInterval = this.Properties[(int)DataAccessProperties.TotalMaxInterval];
            if (maxInterval != null)
            {
                var maxInt = (int)maxInterval.Value;

                if (this.Events.Count > (maxInt * intervalMultiplier))
                {
                    var start = (double)this.Properties[(int)DataAccessProperties.StartTime].Value;
                    var end = (double)this.Properties[(int)DataAccessProperties.EndTime].Value;

                    if (start > end || end >= (start + requeryTime))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public override string ToString()
        {
            return string.Empty;
        }

        /// <summary>
        /// Name hashes are case-insensitive (0 for null), matching the case-insensitive name
        /// comparison in ==, and are XORed with the three collections' own hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return (this.Name == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(this.Name))
                ^ (this.QuerySpecName == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(this.QuerySpecName))
                ^ this.Columns.GetHashCode()
                ^ this.Properties.GetHashCode()
                ^ this.Events.GetHashCode();
        }

        /// <summary>
        /// Two nulls are equal and one null is not. Otherwise the names and query spec names must
        /// match ignoring case, the columns must compare as 0, and the properties and events must
        /// be Equals; checking stops at the first difference.
        /// </summary>
        public static bool operator ==(TraceSet traceSet1, TraceSet traceSet2)
        {
            if (ReferenceEquals(traceSet1, null))
            {
                return ReferenceEquals(traceSet2, null);
            }

            if (ReferenceEquals(traceSet2, null))
            {
                return false;
            }

            if (!StringComparer.OrdinalIgnoreCase.Equals(traceSet1.Name, traceSet2.Name))
            {
                return false;
            }

            if (!StringComparer.OrdinalIgnoreCase.Equals(traceSet1.QuerySpecName, traceSet2.QuerySpecName))
            {
                return false;
            }

            if (traceSet1.Columns.CompareTo(traceSet2.Columns) != 0)
            {
                return false;
            }

            if (!traceSet1.Properties.Equals(traceSet2.Properties))
            {
                return false;
            }

            if (!traceSet1.Events.Equals(traceSet2.Events))
            {
                return false;
            }

            return true;
        }

        public static bool operator !=(TraceSet traceSet1, TraceSet traceSet2)
        {
            return !(traceSet1 == traceSet2);
        }

        /// <summary>
        /// Delegates to ==; an obj that is not a TraceSet becomes null there and so compares
        /// unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            TraceSet otherTrace = obj as TraceSet;
            if (obj == null)
            {
                return false;
            }

            return this == otherTrace;
        }
    }
}
