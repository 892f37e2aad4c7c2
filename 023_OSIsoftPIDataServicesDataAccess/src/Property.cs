/*
 * Defines a key/value pair whose integer descriptor decides how the Value setter converts and
 * stores incoming data, the table of descriptor numbers and their bands, and helpers on DataType.
 * A Property's descriptor must be set before its value, because the setter switches on it, and the
 * descriptor cannot change once a value is stored. PropertyType supplies the fixed codes the
 * setter lists case by case and the column bands its default branch tests, and it builds a
 * value-to-name table by reflection for debugger display. DataTypeExtensions classifies DataType
 * members and maps them to CLR types.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace OSIsoft.PIDataServices.DataAccess
{
    /// <summary>
    /// A property.
    /// </summary>

    [KnownType(typeof(Decimal))]
    [KnownType(typeof(Int32))]
    [KnownType(typeof(Double))]
    [KnownType(typeof(String))]
    [KnownType(typeof(Guid))]

    [KnownType(typeof(QueryType))]
    [KnownType(typeof(DataType))]
    [KnownType(typeof(CompValueType))]
    [KnownType(typeof(MergeType))]
    [KnownType(typeof(CalculationBasis))]
    [KnownType(typeof(ArcValueType))]
    [KnownType(typeof(EventUpdateType))]

    [Serializable()]
    [SuppressMessage(
    "Microsoft.Maintainability",
    "CA1506:AvoidExcessiveClassCoupling")]
    [DataContract(Name = "Property")]
    [DebuggerDisplay("Descriptor = {DescriptorDebug}, Value = {Value}")]
    public class Property
    {
        /// <summary>
        /// Selects the conversion used by the Value setter; the constructors write it directly, and
        /// the Descriptor setter writes it only while no value is stored.
        /// </summary>
        [DataMember]
        internal int descriptor;

        /// <summary>
        /// Holds the value after conversion, or null until a value is first assigned; staying null
        /// is what keeps Descriptor writable.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [DataMember]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal object theValue;

        /// <summary>
        /// Starts as StartTime with no value, the only state in which the Descriptor setter accepts
        /// a change, so callers can set Descriptor first and Value after it.
        /// </summary>
        public Property()
        {
            Descriptor = PropertyType.StartTime;
        }

        /// <summary>
        /// The field is written before Value so the setter's switch sees this descriptor. For
        /// example Property(PropertyType.Questionable, true) stores a boxed Int32 1, and an
        /// unlisted descriptor below UserProperty throws ArgumentException.
        /// </summary>
        public Property(int item, object value)
        {
            this.descriptor = item;
            Value = value; // use the value setter to validate
        }

        /// <summary>
        /// Copies the descriptor and the stored value reference without running the Value setter,
        /// so no conversion is repeated; a reference-type value, such as whatever an Annotations
        /// property holds, ends up shared by both copies.
        /// </summary>
        public Property(Property source)
        {
            if (object.ReferenceEquals(source, null))
                throw new ArgumentNullException("source");

            descriptor = source.descriptor;
            theValue = source.theValue;
        }

        public int Descriptor
        {
            get { return descriptor; }
            // Once any value is stored the descriptor is frozen, since changing it would leave a
            // value converted for another descriptor; the setter then throws
            // InvalidOperationException.
            set
            {
                if (theValue != null)
                    throw new InvalidOperationException();
                this.descriptor = value;
            }
        }

        /// <summary>
        /// Debugger text made of the name from PropertyType.GetPropertyTypeName and the number, so
        /// descriptor 14 shows as TagName: 14.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public string DescriptorDebug
        {
            get
            {
                return PropertyType.GetPropertyTypeName(descriptor) + ": " + descriptor.ToString(CultureInfo.CurrentCulture);
            }
        }

        public object Value
        {
            get { return theValue; }
            // The stored type depends on the descriptor, not on what the caller passed. Failed
            // conversions surface as FormatException, InvalidCastException, OverflowException or
            // ArgumentException from the parse and convert calls below.
            set
            {
                // Null is rejected, so a value set through this setter never becomes null again
                // and the descriptor stays fixed from then on.
                if (value == null)
                    throw new ArgumentNullException("Value");

                // Shared out-parameter for the Boolean.TryParse calls in both flag branches.
                bool b;

                // Listed descriptors get a fixed conversion. Every other descriptor reaches the
                // default branch, which picks a conversion from the numeric band it falls in.
                switch (Descriptor)
                {

                    // Various flavors of strings
                    case PropertyType.OriginalType:
                    case PropertyType.Descriptor:
                    case PropertyType.EngineeringUnits:
                    case PropertyType.Filter:
                    case PropertyType.ErrorDescription:
                    case PropertyType.BusObj:
                    case PropertyType.CalcString:
                    case PropertyType.ServerTimeZone:
                    case PropertyType.StateSet:
                    case PropertyType.PrimaryPath:
                    case PropertyType.ModContext:
                    case PropertyType.PathName:
                    case PropertyType.AnnotationStringValue:
                    case PropertyType.AnnotationCreator:
                    case PropertyType.AnnotationDescription:
                    case PropertyType.AnnotationType:
                    case PropertyType.DatasetName:
                    case PropertyType.SampleInterval:
                    case PropertyType.ServerId:
                    case PropertyType.UserProperty:
                        // Strings are kept as given; anything else is stored as its ToString()
                        // text, so an Int32 5 becomes the string 5.
                        if (value is string)
                            theValue = value;
                        else
                            theValue = value.ToString();
                        break;

                    case PropertyType.Updating:
                    case PropertyType.SteppedData:
                    case PropertyType.Annotated:
                    case PropertyType.Questionable:
                    case PropertyType.Substituted:
                    case PropertyType.IntervalsExceededNoEvents:
                    case PropertyType.MarkersOn:
                    case PropertyType.PIDataSource:
                    case PropertyType.RelativeEndTime:
                    case PropertyType.RelativeStartTime:
                    case PropertyType.NoUpdates:
                    case PropertyType.SnapshotValue:
                    case PropertyType.UseSummaryCalcTimes:
                    case PropertyType.GetAnnotationValue:
                    case PropertyType.IsGoodColumn:
                    case PropertyType.RunningSummary:
                        // Flags are stored as a boxed Int32 1 or 0, not as bool. A bool maps
                        // directly, an Int32 counts as true when nonzero, and text is tried with
                        // Boolean.TryParse, so True gives 1. Anything else goes through
                        // Convert.ToInt32: the string 0 gives 0, a double 0.4 rounds to 0 and
                        // gives 0, and text such as yes throws FormatException.
                        if (value is bool)
                            theValue = (bool)value ? boolIntTrue : boolIntFalse;
                        else if (value is Int32)
                            theValue = (Int32)value != 0 ? boolIntTrue : boolIntFalse;
                        else if (Boolean.TryParse(value.ToString(), out b))
                            theValue = b ? boolIntTrue : boolIntFalse;
                        else
                            theValue = Convert.ToInt32(value, CultureInfo.CurrentCulture) != 0
                                       ? boolIntTrue : boolIntFalse;
                        break;

                    case PropertyType.EventType:
                        // An exact DataType is kept and a boxed Int32 is cast. Anything else
                        // becomes text, tried first as an integer and then as a member name
                        // ignoring case. A long 3 is not an Int32, so it becomes the text 3 and is
                        // cast to (DataType)3, while float parses to DataType.Float. A value of
                        // another enum type must match a name here by its member name, and an
                        // unknown name throws ArgumentException. Integers are cast without
                        // checking that a named member exists.
                        if (typeof(DataType) == value.GetType())
                            theValue = value;
                        else if (typeof(Int32) == value.GetType())
                            theValue = (DataType)value;
                        else
                        {
                            string valueString = value.ToString();

                            int testInt;

                            if (Int32.TryParse(valueString, out testInt))
                                theValue = (DataType)testInt;
                            else
                                theValue = Enum.Parse(typeof(DataType),
                                                      valueString, true);
                        }
                        break;
                    // Same conversion as EventType, producing a CalculationBasis.
                    case PropertyType.CalculationBasis:
                        if (typeof(CalculationBasis) == value.GetType())
                            theValue = value;
                        else if (typeof(Int32) == value.GetType())
                            theValue = (CalculationBasis)value;
                        else
                        {
                            string valueString = value.ToString();

                            int testInt;

                            if (Int32.TryParse(valueString, out testInt))
                                theValue = (CalculationBasis)testInt;
                            else
                                theValue = Enum.Parse(typeof(CalculationBasis),
                                                      valueString, true);
                        }
                        break;
                    // Same enum conversion, producing a MergeType.
                    case PropertyType.MergeType:
                        if (typeof(MergeType) == value.GetType())
                            theValue = value;
                        else if (typeof(Int32) == value.GetType())
                            theValue = (MergeType)value;
                        else
                        {
                            string valueString = value.ToString();

                            int testInt;

                            if (Int32.TryParse(valueString, out testInt))
                                theValue = (MergeType)testInt;
                            else
                                theValue = Enum.Parse(typeof(MergeType),
                                                      valueString, true);
                        }
                        break;
                    // Same enum conversion, producing a QueryType.
                    case PropertyType.QueryType:
                        if (typeof(QueryType) == value.GetType())
                            theValue = value;
                        else if (typeof(Int32) == value.GetType())
                            theValue = (QueryType)value;
                        else
                        {
                            string valueString = value.ToString();

                            int testInt;

                            if (Int32.TryParse(valueString, out testInt))
                                theValue = (QueryType)testInt;
                            else
                                theValue = Enum.Parse(typeof(QueryType),
                                                      valueString, true);
                        }
                        break;
                    // Same enum conversion, producing an ArcValueType.
                    case PropertyType.ArcValueType:
                        if (typeof(ArcValueType) == value.GetType())
                            theValue = value;
                        else if (typeof(Int32) == value.GetType())
                            theValue = (ArcValueType)value;
                        else
                        {
                            string valueString = value.ToString();

                            int testInt;

                            if (Int32.TryParse(valueString, out testInt))
                                theValue = (ArcValueType)testInt;
                            else
                                theValue = Enum.Parse(typeof(ArcValueType),
                                                      valueString, true);
                        }
                        break;
                    // Same enum conversion, but the CompValueMode descriptor produces a
                    // CompValueType value.
                    case PropertyType.CompValueMode:
                        if (typeof(CompValueType) == value.GetType())
                            theValue = value;
                        else if (typeof(Int32) == value.GetType())
                            theValue = (CompValueType)value;
                        else
                        {
                            string valueString = value.ToString();

                            int testInt;

                            if (Int32.TryParse(valueString, out testInt))
                                theValue = (CompValueType)testInt;
                            else
                                theValue = Enum.Parse(typeof(CompValueType),
                                                      valueString, true);
                        }
                        break;
                    // Same enum conversion, producing an EventUpdateType.
                    case PropertyType.EventUpdateType:
                        if (typeof(EventUpdateType) == value.GetType())
                            theValue = value;
                        else if (typeof(Int32) == value.GetType())
                            theValue = (EventUpdateType)value;
                        else
                        {
                            string valueString = value.ToString();

                            int testInt;

                            if (Int32.TryParse(valueString, out testInt))
                                theValue = (EventUpdateType)testInt;
                            else
                                theValue = Enum.Parse(typeof(EventUpdateType),
                                                      valueString, true);
                        }
                        break;

                    case PropertyType.Minimum:
                    case PropertyType.Maximum:
                    case PropertyType.TypicalValue:
                    case PropertyType.CurrentTime:
                    case PropertyType.QueryTime:
                    case PropertyType.LastUpdateTime:
                    case PropertyType.UpdateStartTime:
                    case PropertyType.UpdateEndTime:
                    case PropertyType.AttrCreateTime:
                    case PropertyType.AnnotationCreationDate:
                    case PropertyType.MinPercentGood:
                    case PropertyType.OriginalEndTime:
                    case PropertyType.CreationDate:
                    case PropertyType.TimeColumn:
                        // Doubles are kept; anything else is parsed from its text with the current
                        // culture's number format. An Int32 7 becomes 7.0, and non-numeric text
                        // throws FormatException.
                        if (value is double)
                            theValue = value;
                        else
                            theValue = Double.Parse(value.ToString());
                        break;

                    case PropertyType.DisplayDigits:
                    case PropertyType.Interval:
                    case PropertyType.ErrorCode:
                    case PropertyType.IntervalSet:
                    case PropertyType.IntervalsEstimated:
                    case PropertyType.PointId:
                    case PropertyType.PointIdInternal:
                    case PropertyType.NativeSummary:
                        // Int32 values are kept; anything else is parsed from its text. A double
                        // 3.0, whose text is 3, becomes 3, but 3.5 throws FormatException, unlike
                        // the user integer band, which rounds.
                        if (value is Int32)
                            theValue = value;
                        else
                            theValue = Int32.Parse(value.ToString());
                        break;

                    case PropertyType.ServerName:
                    case PropertyType.TagName:
                    case PropertyType.ModPath:
                        // Text is trimmed at both ends, whether it arrives as a string or as
                        // another object's ToString() result.
                        if (value is string)
                            theValue = ((string)value).Trim();
                        else
                            theValue = value.ToString().Trim();
                        break;

                    case PropertyType.MaximumTimeColumnID:
                    case PropertyType.MinimumTimeColumnID:
                        // These two IDs lie inside the float band and are listed here so they
                        // accept text as well as a double; any other type is stored as text, not
                        // as a number.
                        if (value is string || value is double)
                            theValue = value;
                        else
                            theValue = value.ToString();
                        break;

                    case PropertyType.StartTime:
                    case PropertyType.EndTime:
                    case PropertyType.SyncIntervalProp:
                        // Either a number or text is kept. A string that parses as a double, such
                        // as 12.5, is stored as that double, and any other string is kept
                        // unchanged. A double is kept, and other types must parse as a double from
                        // their text or throw FormatException.
                        if (value is string)
                        {
                            double doubleValue;
                            if (double.TryParse((String)value, out doubleValue))
                                theValue = doubleValue;
                            else
                                theValue = value;
                        }
                        else if (value is double)
                        {
                            theValue = value;
                        }
                        else
                        {
                            theValue = Double.Parse(value.ToString());
                        }
                        break;


                    // These property types can be anything
                    case PropertyType.UntypedValue:
                    case PropertyType.ClientTimeZone:
                    case PropertyType.Annotations:
                        // Stored with no conversion, so the property references the caller's
                        // object itself.
                        theValue = value;
                        break;

                    default:

                        // Descriptors below UserProperty that no case names are invalid, so 3 or 7
                        // throw ArgumentException; from UserProperty upward the band decides the
                        // type.
                        if (Descriptor < PropertyType.UserProperty)
                            throw new ArgumentException("Descriptor");
                        else if (Descriptor >= PropertyType.UserProperty && Descriptor < PropertyType.UserIntColumn)
                        {
                            // Range 10000 to 20999, minus descriptors handled above such as
                            // SyncIntervalProp and NativeSummary: values such as SummaryTypeProp
                            // or RefreshInterval are stored as text via Convert.ToString.
                            if (value is string)
                                theValue = value;
                            else
                                theValue = Convert.ToString(value);
                        }
                        else if (Descriptor >= PropertyType.UserIntColumn && Descriptor < PropertyType.UserFloatColumn)
                        {
                            // Integer band 21000 to 21999: Convert.ToInt32 rounds fractional input
                            // to the nearest even integer, so 2.5 becomes 2 and 3.5 becomes 4.
                            if (value is Int32)
                                theValue = value;
                            else
                                theValue = Convert.ToInt32(value);
                        }
                        else if (Descriptor >= PropertyType.UserFloatColumn && Descriptor < PropertyType.UserBoolColumn)
                        {
                            if (value is double)
                                theValue = value;
                            else
                                theValue = Convert.ToDouble(value);
                        }
                        else if (Descriptor >= PropertyType.UserBoolColumn && Descriptor < PropertyType.UserStringColumn)
                        {
                            // Bool band 23000 to 23999: same 1/0 storage and conversion order as
                            // the flag descriptors.
                            if (value is bool)
                                theValue = (bool)value ? boolIntTrue : boolIntFalse;
                            else if (value is Int32)
                                theValue = (Int32)value != 0 ? boolIntTrue : boolIntFalse;
                            else if (Boolean.TryParse(value.ToString(), out b))
                                theValue = b ? boolIntTrue : boolIntFalse;
                            else
                                theValue = Convert.ToInt32(value, CultureInfo.CurrentCulture) != 0
                                           ? boolIntTrue : boolIntFalse;
                        }
                        else if (Descriptor >= PropertyType.UserStringColumn && Descriptor < PropertyType.UserDecimalColumn)
                        {
                            // String band 24000 to 24999, which includes ErrorDescriptor; values
                            // are stored as text.
                            if (value is string)
                                theValue = value;
                            else
                                theValue = Convert.ToString(value);
                        }
                        else if (Descriptor >= PropertyType.UserDecimalColumn && Descriptor < PropertyType.UserGuidColumn)
                        {
                            // Decimal band 25000 to 25999: Convert.ToDecimal turns a double 0.1
                            // into decimal 0.1, and text must parse as a number.
                            if (value is Decimal)
                                theValue = value;
                            else
                                theValue = Convert.ToDecimal(value);
                        }
                        else if (Descriptor >= PropertyType.UserGuidColumn && Descriptor < PropertyType.UserNextColumn)
                        {
                            // Guid band 26000 to 26999: other values go through their text into
                            // the Guid constructor, which throws FormatException for text not in a
                            // Guid format.
                            if (value is Guid)
                                theValue = value;
                            else
                                theValue = new Guid(value.ToString());
                        }

                        // A descriptor of 27000 (UserNextColumn) or more matches no band, so
                        // nothing is stored, theValue keeps what it held, and no exception is
                        // raised.
                        break;
                }
            }
        }

        /// <summary>
        /// Shared boxed 0 and 1 for every flag value, so flags allocate no new box; comparisons
        /// still go through Int32.Equals, not reference identity.
        /// </summary>
        static readonly object boolIntFalse = 0;
        static readonly object boolIntTrue = 1;

        /// <summary>
        /// The descriptor alone is the hash, which stays consistent with operator == because equal
        /// properties share a descriptor; Properties.GetHashCode XORs these values.
        /// </summary>
        public override int GetHashCode()
        {
            return descriptor;
        }

        public override string ToString()
        {
            return String.Empty;
        }

        /// <summary>
        /// Equal when both are null, or when descriptors match and the stored values are equal by
        /// Equals. Two flags holding 1 compare equal, but a string 1 and an Int32 1 do not.
        /// </summary>
        public static bool operator ==(Property property1, Property property2)
        {
            if (object.ReferenceEquals(property1, null))
                return object.ReferenceEquals(property2, null);

            if (object.ReferenceEquals(property2, null))
                return false;

            if (property1.descriptor != property2.descriptor) return false;

            if (property1.theValue == null)
                return (property2.theValue == null);
            else
                return property1.theValue.Equals(property2.theValue);
        }

        public static bool operator !=(Property property1, Property property2)
        {
            return !(property1 == property2);
        }

        /// <summary>
        /// Null or a non-Property object is unequal; otherwise the result comes from operator ==.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            Property p = obj as Property;
            if (object.ReferenceEquals(p, null)) return false;

            return this == p;
        }
    }

    /// <summary>
    /// Holds descriptor numbers: codes below 10000 that the Value setter lists case by case, module
    /// descriptors from 10000, and from 21000 one band of 1000 codes per column type.
    /// GetPropertyTypeName names a band code by its band plus its offset. Several names share one
    /// value, such as TotalColumnID and UserFloatColumn at 22000.
    /// </summary>
    public static class PropertyType
    {
        /// <summary>
        /// Descriptor given to a Property built with the parameterless constructor.
        /// </summary>
        public const int StartTime = 1;
        public const int EndTime = 2;

        public const int Updating = 4;
        public const int Minimum = 5;
        public const int Maximum = 6;

        public const int OriginalType = 8;
        public const int EventType = 9;

        public const int UntypedValue = 10;
        public const int SteppedData = 11;
        public const int Descriptor = 12;
        public const int ServerName = 13;
        public const int TagName = 14;
        public const int DisplayDigits = 16;
        public const int EngineeringUnits = 17;
        public const int TypicalValue = 18; // 0.0
        public const int CurrentTime = 20;
        public const int Interval = 21;
        public const int Filter = 22;
        public const int Annotated = 23; // true/false
        public const int Questionable = 24; // true/false
        public const int Substituted = 25; // true/false
        public const int Annotations = 26;
        public const int ErrorCode = 27; // 0
        public const int ErrorDescription = 28; // ""
        public const int IntervalSet = 29;
        public const int BusObj = 30; // ""
        public const int QueryType = 31;
        public const int QueryTime = 32;

        public const int IntervalsExceededNoEvents = 33;
        public const int IntervalsEstimated = 34;
        public const int CalcString = 35;

        public const int MarkersOn = 58;
        public const int ClientTimeZone = 59;
        public const int ServerTimeZone = 60;
        public const int StateSet = 61;
        public const int PIDataSource = 62;
        public const int LastUpdateTime = 67;
        public const int RelativeEndTime = 68;
        public const int MergeType = 69;
        public const int RelativeStartTime = 70;
        public const int UpdateStartTime = 71;
        public const int UpdateEndTime = 72;
        public const int NoUpdates = 73;
        public const int SnapshotValue = 75;
        public const int AttrCreateTime = 76;
        public const int UseSummaryCalcTimes = 77;
        public const int EventUpdateType = 78;
        public const int PrimaryPath = 79;
        public const int ModPath = 80;
        public const int ModContext = 81;
        public const int PathName = 82;
        public const int CalculationBasis = 83;
        public const int GetAnnotationValue = 85;
        public const int AnnotationStringValue = 86;
        public const int AnnotationCreationDate = 87;
        public const int AnnotationCreator = 88;
        public const int AnnotationDescription = 89;
        public const int AnnotationType = 90;
        public const int DatasetName = 91;

        public const int SampleInterval = 92;
        public const int MinPercentGood = 93;

        public const int PointId = 94;
        public const int ServerId = 95;
        public const int PointIdInternal = 96;
        public const int ArcValueType = 97;

        public const int OriginalEndTime = 98;
        public const int CreationDate = 99;

        // Column level
        public const int TimeColumn = 100;
        public const int IsGoodColumn = 101;
        public const int CompValueMode = 102;

        // DataAccessLib module descriptors

        public const int UserProperty = 10000;
        /// <summary>
        /// Unlisted module descriptors fall in the setter's text range, but these are handled by
        /// name: SyncIntervalProp is converted like a time, RunningSummary as a flag and
        /// NativeSummary as an integer.
        /// </summary>
        public const int SyncIntervalProp = 10001;
        public const int SummaryTypeProp = 10002;
        public const int ConvFactor = 10003;
        public const int RunningSummary = 10004;
        public const int IntervalProp = 10005;
        public const int RefreshInterval = 10006;
        public const int NativeSummary = 10007;

        // column types
        public const int UserIntColumn = 21000;
        /// <summary>
        /// Each column type owns the codes from its start up to the next start, and UserNextColumn
        /// closes the Guid band.
        /// </summary>
        public const int UserFloatColumn = 22000;
        public const int UserBoolColumn = 23000;
        public const int UserStringColumn = 24000;
        /// <summary>
        /// Lies inside the string band, so its value is stored as text, and its debug name is the
        /// name recorded for 24000 followed by 1, never ErrorDescriptor.
        /// </summary>
        public const int ErrorDescriptor = 24001;
        public const int UserDecimalColumn = 25000;
        public const int UserGuidColumn = 26000;
        /// <summary>
        /// Internal, so the public-field reflection in GetPropertyTypeName never records it; it
        /// only bounds the band ranges.
        /// </summary>
        internal const int UserNextColumn = 27000;

        // trend summary column types
        public const int TotalColumnID = 22000;
        /// <summary>
        /// Summary IDs start at 22000 and so fall in the float band, and their values are stored as
        /// doubles except for the two time IDs.
        /// </summary>
        public const int MinimumColumnID = 22001;
        public const int MaximumColumnID = 22002;
        public const int StdDevColumnID = 22003;
        public const int RangeColumnID = 22004;
        public const int AverageColumnID = 22005;
        public const int MeanColumnID = 22006;
        public const int PercentGoodColumnID = 22007;
        public const int StartValueColumnID = 22008;
        public const int EndValueColumnID = 22009;
        public const int MaximumTimeColumnID = 22010;
        public const int MinimumTimeColumnID = 22011;
        public const int StartOfIntervalTimeColumnID = 22012; 
        public const int EndOfIntervalTimeColumnID = 22013; 
        public const int PStdDevColumnID = 22014; 
        public const int CountColumnID= 22015; 

        // Column type bands by the names later callers (054 analysis trends) use: a descriptor in
        // [Unknown, Integer) is text, [Integer, Numeric) an integer (Enum is one: the last code of
        // the band), [Numeric, Boolean) a number, and so on.
        public const int Unknown = 20000;
        public const int Integer = UserIntColumn;
        public const int Enum = UserFloatColumn - 1;
        public const int Numeric = UserFloatColumn;
        public const int Boolean = UserBoolColumn;
        public const int String = UserStringColumn;
        public const int Decimal = UserDecimalColumn;
        public const int Guid = UserGuidColumn;
        
        /// <summary>
        /// Value-to-name cache filled on first use. When several public fields share a value only
        /// the first one reflection returns is kept, so a shared value may be shown under any of
        /// its names.
        /// </summary>
        static Dictionary<int, string> propertyTypes = new Dictionary<int, string>();

        /// <summary>
        /// Band codes get the band's name plus their offset, other known codes their own name, and
        /// anything else the text Unknown.
        /// </summary>
        internal static string GetPropertyTypeName(int propertyType)
        {
            // The lock serializes the one-time fill, and the Count check inside it keeps a second
            // caller from filling the cache again.
            lock (propertyTypes)
            {
                // initialize the dictionary of values
                if (propertyTypes.Count <= 0)
                {
                    // GetFields() with no flags returns public fields only. Constants count as
                    // static and GetValue(null) reads them, so each public int constant is
                    // recorded.
                    foreach (System.Reflection.FieldInfo myField in typeof(PropertyType).GetFields())
                    {
                        if (myField.IsStatic && myField.FieldType == typeof(int))
                        {
                            int value = (int)myField.GetValue(null);

                            if (!propertyTypes.ContainsKey(value))
                            {
                                string valueName = myField.Name;
                                propertyTypes.Add(value, valueName);
                            }
                        }
                    }
                }
            }

            // handle user input columns
            // and other implicit masks

            string retVal;

            // A band code is named from its band start: 22003 is at least UserFloatColumn and
            // below UserBoolColumn, so it becomes the name recorded for 22000 followed by 3. Named
            // codes such as MinimumColumnID (22001) are therefore shown by band and offset too.
            if (propertyType >= PropertyType.UserIntColumn && propertyType < PropertyType.UserNextColumn)
            {
                if (propertyType < PropertyType.UserFloatColumn)
                {
                    retVal = propertyTypes[PropertyType.UserIntColumn] + (propertyType - PropertyType.UserIntColumn).ToString(CultureInfo.CurrentCulture);
                }
                else if (propertyType < PropertyType.UserBoolColumn)
                {
                    retVal = propertyTypes[PropertyType.UserFloatColumn] + (propertyType - PropertyType.UserFloatColumn).ToString(CultureInfo.CurrentCulture);
                }
                else if (propertyType < PropertyType.UserStringColumn)
                {
                    retVal = propertyTypes[PropertyType.UserBoolColumn] + (propertyType - PropertyType.UserBoolColumn).ToString(CultureInfo.CurrentCulture);
                }
                else if (propertyType < PropertyType.UserDecimalColumn)
                {
                    retVal = propertyTypes[PropertyType.UserStringColumn] + (propertyType - PropertyType.UserStringColumn).ToString(CultureInfo.CurrentCulture);
                }
                else if (propertyType < PropertyType.UserGuidColumn)
                {
                    retVal = propertyTypes[PropertyType.UserDecimalColumn] + (propertyType - PropertyType.UserDecimalColumn).ToString(CultureInfo.CurrentCulture);
                }
                else
                {
                    retVal = propertyTypes[PropertyType.UserGuidColumn] + (propertyType - PropertyType.UserGuidColumn).ToString(CultureInfo.CurrentCulture);
                }
            }
            else
            {
                // Outside the bands a code with no constant, such as 3, yields Unknown, and codes
                // of 27000 or more end up here as well.
                if (!propertyTypes.TryGetValue(propertyType, out retVal))
                    retVal = "Unknown";
            }

            return retVal;
        }

    }

    /// <summary>
    /// Holds classification helpers for DataType; Digital counts as both a string type and a number
    /// type.
    /// </summary>
    public static class DataTypeExtensions
    {
        /// <summary>
        /// True for String, Digital and Guid, false for every other member.
        /// </summary>
        public static bool HasStringValue(this DataType type)
        {
            switch (type)
            {
                case DataType.String:
                case DataType.Digital:
                case DataType.Guid:
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Besides Integer, Float and Decimal, this also counts Digital, Time, Bool and TimeSpan as
        /// numbers; String, Guid, Blob and None give false.
        /// </summary>
        public static bool HasNumberValue(this DataType type)
        {
            switch (type)
            {
                case DataType.Integer:
                case DataType.Float:
                case DataType.Digital:
                case DataType.Time:
                case DataType.Bool:
                case DataType.Decimal:
                case DataType.TimeSpan: // For backward compatibility
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Only Integer, Float and Decimal are scalable; Digital, Bool and Time count as numbers
        /// for HasNumberValue but not here.
        /// </summary>
        public static bool Scalable(this DataType type)
        {
            switch (type)
            {
                case DataType.Integer:
                case DataType.Float:
                case DataType.Decimal:
                    return true;
            }

            return false;
        }
        public static bool HasTimeValue(this DataType type)
        {
            if (type == DataType.Time || type == DataType.TimeSpan)
                return true;

            return false;
        }
        /// <summary>
        /// Gives the CLR type that holds values of each DataType. Digital maps to Int32 like
        /// Integer, and None and any unlisted member fall back to String.
        /// </summary>
        public static Type GetDotNetType(this DataType dataType) 
        {
            // return the .NET type to use.

            Type retVal;

            switch (dataType) 
            {
                case DataType.Time:
                    retVal = typeof (DateTime);
                    break;
                case DataType.Blob:
                    retVal = typeof (Byte[]);
                    break;
                case DataType.Bool:
                    retVal = typeof (Boolean);
                    break;
                case DataType.Decimal:
                    retVal = typeof(Decimal);
                    break;
                case DataType.Digital:
                    retVal = typeof (Int32);
                    break;
                case DataType.Float:
                    retVal = typeof (Double);
                    break;
                case DataType.Integer:
                    retVal = typeof (Int32);
                    break;
                case DataType.None:
                    retVal = typeof (String);
                    break;
                case DataType.String:
                    retVal = typeof (String);
                    break;
                case DataType.Guid:
                    retVal = typeof (System.Guid);
                    break;
                case DataType.TimeSpan:
                    retVal = typeof(System.TimeSpan);
                    break;
                default:
                    retVal = typeof(string);
                    break;
            }

            return retVal;
        }
    }
}
