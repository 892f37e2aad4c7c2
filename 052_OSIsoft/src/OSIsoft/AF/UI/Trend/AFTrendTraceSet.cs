/*
 * Describes one trend trace: display options such as markers and a display unit, descriptive text,
 * a time window, a value range, and the time-stamped points to draw. GetAFDataType sorts a CLR
 * type into a trend data type and picks the matching property column kind through its out
 * parameter. Each point is an AFTrendTraceValue copied from an AFValue. CompareTo orders points by
 * time, so sorting an AFTrendTraceValues list puts them in time order. Points enter a set through
 * Add, which creates the list on first use, or through the TraceValues setter, which stores a copy
 * of the list it is given.
 */
using System;
using System.Collections.Generic;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Data;



namespace OSIsoft.AF.UI.Trend
{
    /// <summary>
    /// No setter checks order or range, so StartTime may follow EndTime and Minimum may exceed
    /// Maximum unless callers keep them in order.
    /// </summary>
    public class AFTrendTraceSet
    {
        /// <summary>
        /// Null until a caller sets DisplayUUOM; nothing in this class converts values with it.
        /// </summary>
        private UOM mDisplayUUOM = null;

        /// <summary>
        /// Markers are shown unless a caller turns them off.
        /// </summary>
        private bool mMarkersOn = true;

        /// <summary>
        /// Defaults to TotalColumnID, which with the Float column type below is the pair
        /// GetAFDataType returns for float or double.
        /// </summary>
        private AFTrendPropertyType mValuePropertyType = AFTrendPropertyType.TotalColumnID;
        public AFTrendColumnCategory ValueColumnCategory
        {
            get
            {
                return mValueColumnCategory;
            }
            set
            {
                mValueColumnCategory = value;
            }
        }

        private AFTrendColumnCategory mValueColumnCategory = AFTrendTraceSet.AFTrendColumnCategory.Value;
        private AFTrendDataType mValueColumnType = AFTrendDataType.Float;
        /// <summary>
        /// The string fields start as empty or null. Each string getter replaces null with
        /// string.Empty and stores it, so readers never get null. Setters accept null, and the next
        /// get turns it back into empty.
        /// </summary>
        private string mValueName = string.Empty;
        private string mColumnName = null;
        private string mTraceIdentifier = string.Empty;
        private AFTrendDataType mEventType = AFTrendDataType.Float;
        private bool mSteppedData = false;
        /// <summary>
        /// Both ends of the window start at DateTime.MinValue, and Minimum and Maximum start at 0,
        /// so an unset trace has an empty window and range.
        /// </summary>
        private DateTime mStartTime = DateTime.MinValue;
        private DateTime mEndTime = DateTime.MinValue;
        private string mEngineeringUnits = null;
        private string mServerName = null;
        private string mDescription = null;
        private double mMinimum;
        private double mMaximum;
        /// <summary>
        /// Stays null until Add or the TraceValues setter supplies a list.
        /// </summary>
        private AFTrendTraceValues mTraceValues = null;

        /// <summary>
        /// Tests the type against a fixed series of exact matches and returns the first hit.
        /// propertyType starts as UserProperty and is replaced only by a matching branch. A null
        /// type yields None, any array yields Blob, and a type that matches nothing, such as long
        /// or a custom class, yields String with propertyType left as UserProperty. Example:
        /// typeof(bool) gives Bool with UserBoolColumn; typeof(double) gives Float with
        /// TotalColumnID.
        /// </summary>
        public static AFTrendDataType GetAFDataType(Type type, out AFTrendPropertyType propertyType)
        {
            propertyType = AFTrendPropertyType.UserProperty;

            // Tested first so that the later comparisons and the IsArray call never run on null.
            if ((Type)null == type)
            {
                return AFTrendDataType.None;
            }

            if (((Type)type == typeof(int)) || ((Type)type == typeof(short)) || ((Type)type == typeof(Int32)))
            {
                propertyType = AFTrendPropertyType.UserIntColumn;
                return AFTrendDataType.Integer;
            }
            if ((type == typeof(float)) || (type == typeof(double)))
            {
                // float and double share the TotalColumnID kind with DateTime, AFTime and TimeSpan
                // below, so the column kind alone does not tell these apart; the returned
                // AFTrendDataType does.
                propertyType = AFTrendPropertyType.TotalColumnID;
                return AFTrendDataType.Float;
            }
            if ((type == typeof(Enum)) || (type == typeof(AFEnumerationValue)))
            {
                propertyType = AFTrendPropertyType.UserIntColumn;
                return AFTrendDataType.Digital;
            }
            if (type == typeof(string))
            {
                propertyType = AFTrendPropertyType.UserStringColumn;
                return AFTrendDataType.String;
            }
            if ((type == typeof(DateTime)) || (type == typeof(AFTime)))
            {
                propertyType = AFTrendPropertyType.TotalColumnID;
                return AFTrendDataType.Time;
            }
            if (type == typeof(bool))
            {
                propertyType = AFTrendPropertyType.UserBoolColumn;
                return AFTrendDataType.Bool;
            }
            if (type == typeof(decimal))
            {
                propertyType = AFTrendPropertyType.UserDecimalColumn;
                return AFTrendDataType.Decimal;
            }
            if (type == typeof(Guid))
            {
                propertyType = AFTrendPropertyType.UserGuidColumn;
                return AFTrendDataType.Guid;
            }
            if (type == typeof(TimeSpan))
            {
                propertyType = AFTrendPropertyType.TotalColumnID;
                return AFTrendDataType.TimeSpan;
            }
            // Tested after all exact matches, so any array type, such as byte[] or string[],
            // becomes Blob.
            if (type.IsArray)
            {
                propertyType = AFTrendPropertyType.UserProperty;
                return AFTrendDataType.Blob;
            }

            // Fallback for every unmatched type; propertyType stays UserProperty here, unlike the
            // string branch above, which sets UserStringColumn.
            return AFTrendDataType.String;
        }

        public bool ShowTraceMarkers
        {
            get
            {
                return this.mMarkersOn;
            }
            set
            {
                this.mMarkersOn = value;
            }
        }

        public UOM DisplayUUOM
        {
            get
            {
                return this.mDisplayUUOM;
            }
            set
            {
                this.mDisplayUUOM = value;
            }
        }
        public AFTrendPropertyType ValuePropertyType
        {
            get
            {
                return this.mValuePropertyType;
            }
            set
            {
                this.mValuePropertyType = value;
            }
        }
        public AFTrendDataType ValueColumnType
        {
            get
            {
                return this.mValueColumnType;
            }
            set
            {
                this.mValueColumnType = value;
            }
        }
        public string ValueName
        {
            get
            {
                if (null == this.mValueName)
                {
                    this.mValueName = string.Empty;
                }

                return this.mValueName;
            }
            set
            {
                this.mValueName = value;
            }
        }
        public string ColumnName
        {
            get
            {
                if (null == this.mColumnName)
                {
                    this.mColumnName = string.Empty;
                }

                return this.mColumnName;
            }
            set
            {
                this.mColumnName = value;
            }
        }
        public string TraceIdentifier
        {
            get
            {
                if (null == this.mTraceIdentifier)
                {
                    this.mTraceIdentifier = string.Empty;
                }

                return this.mTraceIdentifier;
            }
            set
            {
                this.mTraceIdentifier = value;
            }
        }

        public AFTrendDataType EventType
        {
            get
            {
                return this.mEventType;
            }
            set
            {
                this.mEventType = value;
            }
        }
        public bool SteppedData
        {
            get
            {
                return this.mSteppedData;
            }
            set
            {
                this.mSteppedData = value;
            }
        }
        public DateTime StartTime
        {
            get
            {
                return this.mStartTime;
            }
            set
            {
                this.mStartTime = value;
            }
        }
        public DateTime EndTime
        {
            get
            {
                return this.mEndTime;
            }
            set
            {
                this.mEndTime = value;
            }
        }
        public string EngineeringUnits
        {
            get
            {
                if (null == this.mEngineeringUnits)
                {
                    this.mEngineeringUnits = string.Empty;
                }

                return this.mEngineeringUnits;
            }
            set
            {
                this.mEngineeringUnits = value;
            }
        }
        public string ServerName
        {
            get
            {
                if (null == this.mServerName)
                {
                    this.mServerName = string.Empty;
                }

                return this.mServerName;
            }
            set
            {
                this.mServerName = value;
            }
        }
        public string Description
        {
            get
            {
                if (null == this.mDescription)
                {
                    this.mDescription = string.Empty;
                }

                return this.mDescription;
            }
            set
            {
                this.mDescription = value;
            }
        }
        public double Minimum
        {
            get
            {
                return this.mMinimum;
            }
            set
            {
                this.mMinimum = value;
            }
        }
        public double Maximum
        {
            get
            {
                return this.mMaximum;
            }
            set
            {
                this.mMaximum = value;
            }
        }

        /// <summary>
        /// The getter returns the stored list itself, so callers can change its contents in place.
        /// </summary>
        public AFTrendTraceValues TraceValues
        {
            get
            {
                return this.mTraceValues;
            }
            set
            {
                // A different list replaces the old one, and the old list is first emptied in
                // place, which empties it for anyone else still holding it. Reassigning the same
                // object skips the clear, so the copy below still has items to copy.
                if (null != this.mTraceValues && !object.ReferenceEquals(this.mTraceValues, value))
                {
                    this.mTraceValues.Clear();
                }

                // Keeps a fresh copy, so later changes to the caller's list do not reach this
                // trace. Example: holding B with 5 points and assigning A with 3 empties B and
                // stores a new list of 3, while A keeps its 3. Assigning null empties the old list
                // but leaves it stored, so the getter then returns an empty list, not null.
                if (null != value)
                {
                    this.mTraceValues = new AFTrendTraceValues(value);
                }
            }
        }

        /// <summary>
        /// Null points are ignored, and the first non-null point creates the list. Points are
        /// appended in call order, not sorted; ordering by time needs a sort, which relies on
        /// CompareTo.
        /// </summary>
        public void Add(AFTrendTraceValue value)
        {
            if (null == value)
            {
                return;
            }

            if (null == this.mTraceValues)
            {
                this.mTraceValues = new AFTrendTraceValues();
            }

            this.mTraceValues.Add(value);
        }

        /// <summary>
        /// Every member has an explicit value, so reordering members does not change them.
        /// TotalColumnID and UserFloatColumn share one value, so once stored they cannot be told
        /// apart.
        /// </summary>
        public enum AFTrendPropertyType
        {
            Annotated = 23,
            AnnotationCreationDate = 0x57,
            AnnotationCreator = 0x58,
            AnnotationDescription = 0x59,
            Annotations = 0x1a,
            AnnotationStringValue = 0x56,
            AnnotationType = 90,
            ArcValueType = 0x61,
            AttrCreateTime = 0x4c,
            AverageColumnID = 0x55f5,
            BusObj = 30,
            CalcString = 0x23,
            CalculationBasis = 0x53,
            ClientTimeZone = 0x3b,
            CompValueMode = 0x66,
            ConvFactor = 0x271b,
            CountColumnID = 0x55ff,
            CreationDate = 0x63,
            CurrentTime = 20,
            DatasetName = 0x5b,
            Descriptor = 12,
            DisplayDigits = 0x10,
            EndOfIntervalTimeColumnID = 0x55fd,
            EndTime = 2,
            EndValueColumnID = 0x55f9,
            EngineeringUnits = 0x11,
            ErrorCode = 0x1b,
            ErrorDescription = 0x1c,
            ErrorDescriptor = 0x5dc1,
            EventType = 9,
            EventUpdateType = 0x4e,
            Filter = 0x16,
            GetAnnotationValue = 0x55,
            Interval = 0x15,
            IntervalProp = 0x271d,
            IntervalsEstimated = 0x22,
            IntervalSet = 0x1d,
            IntervalsExceededNoEvents = 0x21,
            IsGoodColumn = 0x65,
            LastUpdateTime = 0x43,
            MarkersOn = 0x3a,
            Maximum = 6,
            MaximumColumnID = 0x55f2,
            MaximumTimeColumnID = 0x55fa,
            MeanColumnID = 0x55f6,
            MergeType = 0x45,
            Minimum = 5,
            MinimumColumnID = 0x55f1,
            MinimumTimeColumnID = 0x55fb,
            MinPercentGood = 0x5d,
            ModContext = 0x51,
            ModPath = 80,
            NativeSummary = 0x271f,
            NoUpdates = 0x49,
            OriginalEndTime = 0x62,
            OriginalType = 8,
            PathName = 0x52,
            PercentGoodColumnID = 0x55f7,
            PIDataSource = 0x3e,
            PointId = 0x5e,
            PointIdInternal = 0x60,
            PrimaryPath = 0x4f,
            PStdDevColumnID = 0x55fe,
            QueryTime = 0x20,
            QueryType = 0x1f,
            Questionable = 0x18,
            RangeColumnID = 0x55f4,
            RefreshInterval = 0x271e,
            RelativeEndTime = 0x44,
            RelativeStartTime = 70,
            RunningSummary = 0x271c,
            SampleInterval = 0x5c,
            ServerId = 0x5f,
            ServerName = 13,
            ServerTimeZone = 60,
            SnapshotValue = 0x4b,
            StartOfIntervalTimeColumnID = 0x55fc,
            StartTime = 1,
            StartValueColumnID = 0x55f8,
            StateSet = 0x3d,
            StdDevColumnID = 0x55f3,
            SteppedData = 11,
            Substituted = 0x19,
            SummaryTypeProp = 0x271a,
            SyncIntervalProp = 0x2719,
            TagName = 14,
            TimeColumn = 100,
            TotalColumnID = 0x55f0,
            TypicalValue = 0x12,
            UntypedValue = 10,
            UpdateEndTime = 0x48,
            UpdateStartTime = 0x47,
            Updating = 4,
            UserBoolColumn = 0x59d8,
            UserDecimalColumn = 0x61a8,
            UserFloatColumn = 0x55f0,
            UserGuidColumn = 0x6590,
            UserIntColumn = 0x5208,
            UserProperty = 0x2710,
            UserStringColumn = 0x5dc0,
            UseSummaryCalcTimes = 0x4d
        }

        /// <summary>
        /// None is 0, so a default-initialised value of this type reads as None.
        /// </summary>
        public enum AFTrendDataType
        {
            None = 0,
            Integer = 1,
            Float = 2,
            Digital = 3,
            String = 4,
            Time = 5,
            Bool = 6,
            Blob = 7,
            Decimal = 8,
            Guid = 9,
            TimeSpan = 10,
        }

        /// <summary>
        /// Members take implicit values from 0 in declaration order, so Value is the default, and
        /// inserting a member shifts the values of all later ones.
        /// </summary>
        public enum AFTrendColumnCategory
        {
            Value,
            Time,
            Error,
            Attribute,
        }
    }

    /// <summary>
    /// The collection constructor copies the sequence into a new list.
    /// </summary>
    public class AFTrendTraceSets : List<AFTrendTraceSet>
    {
        public AFTrendTraceSets(IEnumerable<AFTrendTraceSet> collection)
            : base(collection)
        {
        }

        public AFTrendTraceSets() : base()
        {
        }
    }

    /// <summary>
    /// The TraceValues setter uses the collection constructor to copy the caller's list.
    /// </summary>
    public class AFTrendTraceValues : List<AFTrendTraceValue>
    {
        public AFTrendTraceValues(IEnumerable<AFTrendTraceValue> collection)
            : base(collection)
        {
        }
        public AFTrendTraceValues()
            : base()
        {
        }
    }

    /// <summary>
    /// IComparable lets List.Sort order points by Time alone; Value and IsGood play no part.
    /// </summary>
    public class AFTrendTraceValue : IComparable
    {
        private AFValue mAFValue = null;
        private DateTime mTime = DateTime.MinValue;
        private Object mValue = null;
        private bool mIsGood = false;

        public AFValue AFValue
        {
            get { return this.mAFValue; }
            set { this.mAFValue = value; }
        }

        /// <summary>
        /// A null argument leaves every field at its default: AFValue and Value null, Time
        /// DateTime.MinValue, IsGood false. Otherwise the timestamp, value and quality are copied
        /// once, and a later change through the AFValue property does not refresh them.
        /// </summary>
        public AFTrendTraceValue(AFValue afvalue)
        {
            if (afvalue != null)
            {
                AFValue = afvalue;
                Time = (DateTime)afvalue.Timestamp;
                Value = afvalue.Value;
                IsGood = afvalue.IsGood;
            }
        }

        public DateTime Time
        {
            get { return this.mTime; }
            set { this.mTime = value; }
        }

        public double GetDouble()
        {
            if (Value is double)
            {
                return (double)Value;
            }

            double doubleValue = 0;

            // Any conversion failure, such as the string "abc" or a type Convert cannot handle, is
            // swallowed and returns 0, so a real 0 cannot be told apart from a failed conversion.
            try
            {
                doubleValue = Convert.ToDouble(Value);
            }
            catch
            {
            }

            return doubleValue;
        }

        public Object Value
        {
            get { return this.mValue; }
            set { this.mValue = value; }
        }

        public bool IsGood
        {
            get { return this.mIsGood; }
            set { this.mIsGood = value; }
        }

        /// <summary>
        /// Null, or any object that is not an AFTrendTraceValue, compares as equal (0) instead of
        /// throwing. Example: comparing a 10:00 point with a 09:00 point gives a positive result,
        /// so the 09:00 point sorts first.
        /// </summary>
        public int CompareTo(object obj)
        {
            AFTrendTraceValue toCheck = obj as AFTrendTraceValue;

            if (null == toCheck)
            {
                return 0;
            }

            int compare = Time.CompareTo(toCheck.Time);

            return compare;
        }
    }
}
