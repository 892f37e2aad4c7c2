using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;
#if WPF_BUILD
using System.Windows;
#endif

using OSIsoft.Context.Cog;
using OSIsoft.PIDataServices.DataAccess;
using OSIsoft.PISymbols.DataAccess.Resources;
using OSIsoft.PISymbols.DataLibrary;

namespace OSIsoft.PISymbols.DataAccess
{
    public class EventDataVisual : EventData, INotifyPropertyChanged
    {
        private SymbolEventDataSet _parent;

        public EventDataVisual()
            : base()
        {
        }

        public EventDataVisual(SymbolEventDataSet eventDataSet)
        {
            this._parent = eventDataSet;
        }

        public EventDataVisual(EventDataVisual original)
        {
            if (original != null)
            {
                this.Value = original.Value;
                this.Time = original.Time;
                this.StringValue = original.StringValue;
                this.Attributes = original.Attributes;
                this._parent = original.Parent;
            }
        }

        public EventDataVisual(EventData original, SymbolEventDataSet eventDataSet)
        {
            if (original != null)
            {
                this.Value = original.Value;
                this.Time = original.Time;
                this.StringValue = original.StringValue;
                this.Attributes = original.Attributes;
            }
            this._parent = eventDataSet;
        }

        public EventDataVisual(double point, string value, double time, EventAttributes eventAttributes, SymbolEventDataSet eventDataSet)
            : base(point, value, time, eventAttributes)
        {
            this._parent = eventDataSet;
        }

        internal EventDataVisual(EventDataVisual original, double newTime, double newValue, bool keepValueAttributes)
        {
            if (original != null)
            {
                this.Value = newValue;
                this.Time = newTime;
                this.StringValue = original.StringValue;
                this.IsGood = original.IsGood;
                if (keepValueAttributes)
                    this.Questionable = original.Questionable;
                this._parent = original.Parent;
            }
        }

        public EventDataVisual(EventDataVisual original, double newTime)
        {
            if (original != null)
            {
                this.Value = original.Value;
                this.Time = newTime;
                this.StringValue = original.StringValue;
                this.Attributes = original.Attributes;
                this._parent = original.Parent;
            }
        }

        /// <summary>
        /// Retrieve a string for display based on the event type
        /// </summary>
        public string DisplayValue
        {
            get
            {
                string result = string.Empty;
                if (this.IsGood)
                {
                    if (this.Parent != null)
                    {
                        if (Parent.DataType.HasStringValue())
                        {
                            if (this.Parent.Formatter != null)
                                result = this.Parent.Formatter.Convert(this.StringValue, null, null, null) as string;
                            if (this.Parent.Formatter == null || result == null)
                            {
                                if (this.StringValue != null)
                                    return this.StringValue;
                            }
                            else
                                return result;
                        }

                        if (Parent.DataType.HasTimeValue())
                        {
                            if (this.Parent.Formatter != null)
                                result = this.Parent.Formatter.Convert(this.Value, null, null, null) as string;
                            if (this.Parent.Formatter == null || result == null)
                            {
                                if (this.Parent.DataType == DataType.DateTime)
                                {
                                    ShortDateLongTimeFormatter formatter = new ShortDateLongTimeFormatter();
                                    return formatter.Convert(this.Value, null, null, null) as string;
                                }
                            }
                            else
                                return result;
                        }

                        if (Parent.DataType.HasNumberValue())
                        {
                            if (this.Parent.Formatter != null)
                                result = this.Parent.Formatter.Convert(this.Value, null, null, null) as string;
                            if (this.Parent.Formatter == null || result == null)
                            {
                                // Digital states don't have a formatter, special case
                                if (Parent.DataType == DataType.Digital)
                                {
                                    CustomFormatter formatter = new CustomFormatter();
                                    formatter.Format = "############";
                                    return formatter.Convert(this.Value, null, null, null) as string;
                                }

                                // All other number types
                                return this.Value.ToString(CultureInfo.InvariantCulture);
                            }
                            else
                                return result;
                        }

                        // Unrecognized data type, probably an ErrorCode
                        // It's a string value
                        if (this.Parent.Formatter != null && this.StringValue != null)
                            return this.Parent.Formatter.Convert(this.StringValue, null, null, null) as string;
                        if (this.StringValue != null)
                            return this.StringValue;
                    }
                }
                else
                {
                    if (this.StringValue != null)
                        return this.StringValue;
                }
                return result;
            }
        }

        [Obsolete("This property is obsolete, the formaters derived from the class DateTimeBaseFormatter should be used to convert time from double to string")]
        public string TimeAsString
        {
            get
            {
                ShortDateLongTimeFormatter formatter = new ShortDateLongTimeFormatter();
                return formatter.Convert(this.Time, null, null, null) as string;
            }
        }

        public static bool operator ==(EventDataVisual data1, EventDataVisual data2)
        {
            //Perform reference equality on data1 and data2
            if ((EventData)data1 == (EventData)data2)
            {
                if ((object)data2 != null && (object)data1 != null)
                {
                    bool isEqual = data1.DisplayValue == data2.DisplayValue;
                }

                //If the reference equality is true or reference does not match, but the strings are equal, return true and don't fire an event
                return true;
            }

            return false;
        }

        public static bool operator !=(EventDataVisual data1, EventDataVisual data2)
        {
            return !(data1 == data2);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            EventDataVisual edv = obj as EventDataVisual;
            if (edv == null)
                return false;
            else
                return this == edv;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region Eventing

        /// <summary>
        /// EventHandler to signal when an event is updated
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Deep Copy from the source to this object
        /// </summary>
        /// <param name="parent">parent scope for managing property update events</param>
        /// <param name="source"></param>
        internal void DeepCopy(IEventMarshal parent, EventDataVisual source)
        {
            // Values can't be null
            if (source != null)
            {
                this.Value = source.Value;
                this.Time = source.Time;
                this.StringValue = source.StringValue;
                this.Attributes = source.Attributes;
                this._parent = source.Parent;

                // Fire the PropertyChanged event to update UI
                this.NotifyPropertyChanged(parent, "Value");
                this.NotifyPropertyChanged(parent, "Time");
            }
        }

        /// <summary>
        /// Queues pending Property Changed events as updates on a collection or overal results are completed
        /// </summary>
        /// <param name="parent">parent scope for managing property update events</param>
        /// <param name="property"></param>
        public void NotifyPropertyChanged(IEventMarshal parent, string property)
        {
            if (PropertyChanged != null)
            {
                // Are we on a non-UI thread (e.g. from the cache)?
                if (parent != null && !parent.IsValidThread())
                    parent.EventList.AddEventItem(this, property, this.PropertyChanged);
                else
                    PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        #endregion

        /// <summary>
        /// Value to indicate pending data
        /// </summary>
        public const int PendingDataCode = -1;

        public bool IsPendingData()
        {
            return !this.IsGood && this.Value == EventDataVisual.PendingDataCode;
        }

        public static EventDataVisual PendingData(double time, SymbolEventDataSet parent)
        {
            return new EventDataVisual(EventDataVisual.PendingDataCode, Resources.DataAccess.PendingData, time, EventAttributes.None, parent);
        }

        /// <summary>
        /// A reference back to the parent data set
        /// </summary>
        public SymbolEventDataSet Parent => _parent;

        /// <summary>
        /// Data type reported by the parent data set
        /// </summary>
        public DataType DataType => _parent?.DataType ?? DataType.Other;

        /// <summary>
        /// Export for a cell of XML tabular data
        /// </summary>
        /// <param name="writer"></param>
        /// <returns></returns>
        internal string ExportDisplayValue(XmlWriter writer)
        {
            string result = string.Empty;
            if (this.IsGood)
            {
                if (Parent != null)
                {
                    if (Parent.DataType.HasStringValue())
                    {
                        if (this.Parent.Formatter != null)
                        {
                            result = this.Parent.Formatter.Convert(this.StringValue, null, null, null) as string;
                        }
                        if (this.Parent.Formatter == null || result == null)
                        {
                            if (this.StringValue != null)
                                result = this.StringValue;
                        }
                        XmlExport.WriteCellValue(writer, "String", result);
                        return result;
                    }

                    if (Parent.DataType.HasTimeValue())
                    {
                        DateTime time = TimeUtilities.FromUtcSeconds(this.Value);
                        if (DataLibrary.PITimeZoneInfo.Instance != null)
                        {
                            time = DataLibrary.PITimeZoneInfo.Instance.ConvertToPITimeZone(time);
                            XmlExport.WriteCellValue(writer, "DateTime", time.ToString(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'FFFFFFFK", CultureInfo.InvariantCulture.DateTimeFormat));
                        }
                        else
                            XmlExport.WriteCellValue(writer, "DateTime", ContextBase.ParseToRfc3339Format(time));

                        return result;
                    }

                    if (Parent.DataType.HasNumberValue())
                    {
                        result = this.Value.ToString(CultureInfo.InvariantCulture);
                        XmlExport.WriteCellValue(writer, "Number", result);
                        return result;
                    }

                    // Unrecognized data type, probably an ErrorCode
                    // It's a string value
                    if (this.Parent.Formatter != null && this.StringValue != null)
                    {
                        result = (string)this.Parent.Formatter.Convert(this.StringValue, null, null, null);
                        XmlExport.WriteCellValue(writer, "String", result);
                        return result;
                    }
                    if (this.StringValue != null)
                    {
                        result = this.StringValue;
                        XmlExport.WriteCellValue(writer, "String", result);
                        return result;
                    }
                }
            }
            else
            {
                if (this.StringValue != null)
                {
                    result = this.StringValue;
                    XmlExport.WriteCellValue(writer, "String", result);
                    return result;
                }
            }
            XmlExport.WriteCellValue(writer, "String", "");
            return result;
        }

        /// <summary>
        /// Return a date time string using the ISO8601 RFC3339 format
        /// </summary>
        internal string TimeAsRfc3339
        {
            get
            {
                DateTime time = TimeUtilities.FromUtcSeconds(this.Time);
                if (DataLibrary.PITimeZoneInfo.Instance != null)
                    time = DataLibrary.PITimeZoneInfo.Instance.ConvertToPITimeZone(time);
                return time.ToString(@"yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'FFFFFFFK", CultureInfo.InvariantCulture.DateTimeFormat);
            }
        }

        /// <summary>
        /// Export for a PITrend Express style excel row of tabular data
        /// </summary>
        /// <param name="writer"></param>
        /// <returns></returns>
        internal virtual void ExportData(XmlWriter writer)
        {
            if (writer == null)
                return;

            writer.WriteStartElement("Row");
            XmlExport.WriteCellDateTime(writer, this.TimeAsRfc3339);

            //Write the native data in an intelligent way
            ExportDisplayValue(writer);

            writer.WriteEndElement();
        }
    }
}
