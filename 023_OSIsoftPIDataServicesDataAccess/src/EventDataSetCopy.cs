/*
 * Holds a list-backed copy of one column of a trace set. Initialize first takes the set-level
 * attributes through InitializeProperties, then walks the trace set's events and turns each one
 * into an event object through the derived class's CreateEventData. After that the set behaves as
 * an ordinary mutable list, with every collection member passing straight to the private list.
 * DataType and States must be in place before the event loop, because digital columns use them to
 * turn numeric values into state names.
 */
namespace OSIsoft.PIDataServices.DataAccess
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The events of one column of a trace set, with the trace set's attributes; the kind of event
    /// each holds is the derived set's (<see cref="EventDataSetBase{TEventData}.CreateEventData"/>).
    /// </summary>
    public abstract class EventDataSetCopy<TEventData> : EventDataSetBase<TEventData>
        where TEventData : class, IEventData
    {
        /// <summary>
        /// This is the backing store for all collection members; Initialize clears and refills it,
        /// so a second Initialize replaces the events instead of appending to them.
        /// </summary>
        private readonly List<TEventData> events = new List<TEventData>();

        public override string ColumnName { get; set; }
        public override DataType DataType { get; set; }
        public override bool Stepped { get; set; }
        public override double StartTime { get; set; }
        public override double EndTime { get; set; }
        public override double CurrentTime { get; set; }
        public override bool IsUpdating { get; set; }
        public override string EngineeringUnits { get; set; }
        public override string Description { get; set; }
        public override double Minimum { get; set; }
        public override double Maximum { get; set; }
        public override double TypicalValue { get; set; }
        public override int ErrorCode { get; set; }
        public override string ErrorDescription { get; set; }
        public override int DisplayDigits { get; set; }
        public override bool RelativeEndTime { get; set; }
        public override bool MarkersOn { get; set; }
        public override string PrimaryPath { get; set; }
        public override string ServerTimeZone { get; set; }
        public override MergeType MergeType { get; set; }
        public override double CreationDate { get; set; }
        public override string OriginalTypeName { get; set; }
        public override State[] States { get; set; }

        /// <summary>
        /// Takes the attributes from the trace set's properties and one event per trace set event
        /// from the value column (its number as Value, its text or digital state name as
        /// StringValue) and the time property. Without a value column the set has no events.
        /// </summary>
        public override void Initialize(string columnName, TraceSet ts, Column valueColumn, int timeProperty)
        {
            // Properties are set first because DataType and States decide below whether state
            // names are looked up.
            this.InitializeProperties(columnName, valueColumn, ts);

            this.events.Clear();
            // The list is already cleared at this point, so a null column leaves an empty set
            // whose attributes still come from the trace set.
            if (valueColumn == null)
            {
                return;
            }

            // A map from state code to name is built only for digital columns; for any other type
            // stateMap stays null and the lookup is skipped.
            IDictionary<int, string> stateMap = this.DataType == DataType.Digital ? State.CreateDictionary(this.States) : null;
            foreach (Properties evt in ts.Events)
            {
                object value = evt.GetPropertyValue(valueColumn.PropertyColumn);
                string stringValue = null;
                double number = 0;
                // A string goes to StringValue with Value 0, and any other IConvertible becomes
                // Value; a null or non-convertible value leaves 0 and null.
                if (value is string)
                {
                    stringValue = (string)value;
                }
                else if (value is IConvertible)
                {
                    number = Convert.ToDouble(value);
                    if (stateMap != null)
                    {
                        // The double is truncated to int for the lookup, so 2.0 finds state 2; an
                        // unknown code leaves StringValue null, because TryGetValue writes the
                        // default on a miss.
                        stateMap.TryGetValue((int)number, out stringValue);
                    }
                }

                // Here the fallback for IsGoodColumn is 1 when a value is present and 0 otherwise.
                // So without that property, an event with a value counts as good and a null one
                // does not, and an explicit property decides instead.
                EventAttributes attributes = evt.GetPropertyValue(PropertyType.IsGoodColumn, value != null ? 1 : 0) != 0 ? EventAttributes.IsGood : EventAttributes.None;
                // Each flag is ORed in on its own, so one event can be annotated, questionable and
                // substituted at once.
                if (evt.GetPropertyValue(PropertyType.Annotated, 0) != 0) attributes |= EventAttributes.Annotated;
                if (evt.GetPropertyValue(PropertyType.Questionable, 0) != 0) attributes |= EventAttributes.Questionable;
                if (evt.GetPropertyValue(PropertyType.Substituted, 0) != 0) attributes |= EventAttributes.Substituted;

                // The time goes through Number, so a time property that is not a double becomes 0.
                this.events.Add(this.CreateEventData(number, stringValue, Number(evt.GetPropertyValue(timeProperty)), attributes));
            }
        }

        /// <summary>
        /// Takes the column's name, type and states and the trace set's attributes; without a trace
        /// set only the column's part is taken.
        /// </summary>
        protected virtual void InitializeProperties(string columnName, Column valueColumn, TraceSet ts)
        {
            this.ColumnName = columnName;
            // Without a trace set only the name, type, states and description are set, and every
            // other attribute keeps whatever value it had before.
            if (ts == null)
            {
                this.DataType = valueColumn != null ? valueColumn.ColumnType : DataType.None;
                this.States = valueColumn != null ? valueColumn.States : null;
                this.Description = valueColumn != null ? valueColumn.Description : string.Empty;
                return;
            }

            Properties p = ts.Properties;
            // The column's type wins; the trace set's EventType is used only when there is no
            // column.
            this.DataType = valueColumn != null ? valueColumn.ColumnType : p.GetPropertyValue(PropertyType.EventType, DataType.None);
            this.States = valueColumn != null ? valueColumn.States : null;
            this.Stepped = p.GetPropertyValue(PropertyType.SteppedData, 0) != 0;
            this.StartTime = Number(p.GetPropertyValue(PropertyType.StartTime));
            this.EndTime = Number(p.GetPropertyValue(PropertyType.EndTime));
            this.CurrentTime = Number(p.GetPropertyValue(PropertyType.CurrentTime));
            this.IsUpdating = p.GetPropertyValue(PropertyType.Updating, 0) != 0;
            this.EngineeringUnits = p.GetPropertyValue(PropertyType.EngineeringUnits, string.Empty);
            // A non-empty column description takes priority over the trace set's descriptor.
            this.Description = valueColumn != null && !string.IsNullOrEmpty(valueColumn.Description)
                ? valueColumn.Description : p.GetPropertyValue(PropertyType.Descriptor, string.Empty);
            this.Minimum = p.GetPropertyValue(PropertyType.Minimum, 0d);
            this.Maximum = p.GetPropertyValue(PropertyType.Maximum, 0d);
            this.TypicalValue = p.GetPropertyValue(PropertyType.TypicalValue, 0d);
            this.ErrorCode = p.GetPropertyValue(PropertyType.ErrorCode, 0);
            this.ErrorDescription = p.GetPropertyValue(PropertyType.ErrorDescription, string.Empty);
            this.DisplayDigits = p.GetPropertyValue(PropertyType.DisplayDigits, 0);
            this.RelativeEndTime = p.GetPropertyValue(PropertyType.RelativeEndTime, 0) != 0;
            this.MarkersOn = p.GetPropertyValue(PropertyType.MarkersOn, 0) != 0;
            this.PrimaryPath = p.GetPropertyValue(PropertyType.PrimaryPath, string.Empty);
            this.ServerTimeZone = p.GetPropertyValue(PropertyType.ServerTimeZone, string.Empty);
            this.MergeType = p.GetPropertyValue(PropertyType.MergeType, MergeType.None);
            this.CreationDate = p.GetPropertyValue(PropertyType.CreationDate, 0d);
            this.OriginalTypeName = p.GetPropertyValue(PropertyType.OriginalType, string.Empty);
        }

        /// <summary>
        /// Time and limit properties that are not numbers (such as a relative time text) read as 0.
        /// </summary>
        private static double Number(object value)
        {
            // Only a boxed double counts, so a boxed int 5 or a float reads as 0 just like text
            // does.
            return value is double ? (double)value : 0d;
        }

        public override TEventData this[int item]
        {
            // Indexing goes straight to the list, so an index outside 0 to Count-1 throws
            // ArgumentOutOfRangeException.
            get { return this.events[item]; }
            set { this.events[item] = value; }
        }

        /// <summary>
        /// A position equal to Count is accepted and appends the item.
        /// </summary>
        public override void Insert(int position, TEventData item)
        {
            this.events.Insert(position, item);
        }

        public override void Add(TEventData item)
        {
            this.events.Add(item);
        }

        public override void Clear()
        {
            this.events.Clear();
        }

        public override bool Contains(TEventData item)
        {
            return this.events.Contains(item);
        }

        public override void CopyTo(TEventData[] array, int arrayIndex)
        {
            this.events.CopyTo(array, arrayIndex);
        }

        public override int Count
        {
            get { return this.events.Count; }
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Remove and Contains use the default equality of TEventData, which is reference equality
        /// unless the type overrides Equals.
        /// </summary>
        public override bool Remove(TEventData item)
        {
            return this.events.Remove(item);
        }

        public override IEnumerator<TEventData> GetEnumerator()
        {
            return this.events.GetEnumerator();
        }
    }
}
