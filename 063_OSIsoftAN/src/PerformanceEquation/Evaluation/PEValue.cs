/*
 * Represents one value moving through a performance-equation calculation: a number, time,
 * interval, string, boolean, enumeration state, unit of measure, exception or array of such
 * values. Each value carries a PELexClass type code, a quality status, an optional unit and an
 * optional timestamp. The constructors and GetValueAndType map incoming AF and .NET objects onto a
 * type code, keep floats in a separate double field and everything else in an object field, and
 * store times in UTC. The arithmetic, logical and comparison operators dispatch on the pair of
 * operand types, and most bad or mismatched operands produce an error value that wraps an
 * exception. Comparisons go through CompareTo, whose ordering codes and IncompatibleTypes and
 * NotEqual sentinels the operators turn into results, while ToAFValue and the To* methods turn
 * results back into AF SDK values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AN.PerformanceEquation.Parse;

namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
    /// <summary>
    /// Structure for storing the variables and results in a PE calculation.
    /// </summary>
    [DebuggerDisplay("{GetDebuggerDisplay()}")]
    internal sealed partial class PEValue
    {
        /// <summary>
        /// Shared BOOL results that the ordering operators return directly, so every caller that
        /// gets true or false from them holds one of these two objects.
        /// </summary>
        internal static readonly PEValue True = new PEValue(true);
        internal static readonly PEValue False = new PEValue(false);

        /// <summary>
        /// System-state enumeration values looked up once. GetValueAndType substitutes InvalidFloat
        /// for a NaN or infinite payload, ValidateDouble stores CalcFailed, and the shared
        /// CalcFailed and NoResults values below wrap their states.
        /// </summary>
        internal static readonly AFEnumerationValue NoDataEnumerationValue =
            AFEnumerationSet.GetBySystemStateCode(AFSystemStateCode.NoData);

        internal static readonly AFEnumerationValue CalcFailedEnumerationValue =
            AFEnumerationSet.GetBySystemStateCode(AFSystemStateCode.CalcFailed);

        internal static readonly AFEnumerationValue InvalidFloatEnumerationValue =
            AFEnumerationSet.GetBySystemStateCode(AFSystemStateCode.InvalidFloat);

        internal static readonly AFEnumerationValue NoResultsEnumerationValue =
            AFEnumerationSet.GetBySystemStateCode(AFSystemStateCode.NoResult);

        /// <summary>
        /// Bad-status enumeration results shared by all callers; ConvertUOM returns CalcFailed when
        /// a value cannot be converted at all.
        /// </summary>
        internal static readonly PEValue CalcFailed = new PEValue(CalcFailedEnumerationValue, AFValueStatus.Bad);
        internal static readonly PEValue NoResults = new PEValue(NoResultsEnumerationValue, AFValueStatus.Bad);
        /// <summary>
        /// Marker for a result that should produce no output: its type is NoOutput and its payload
        /// null, which is exactly what IsNoOutput tests. CreateInvalidOperationPEValue returns it
        /// when an operand is NoOutput, so it passes through expressions instead of turning into an
        /// error, and ToAFValue turns it into a null AFValue.
        /// </summary>
        internal static readonly PEValue NoOutput = new PEValue((object)null, PELexClass.NoOutput);
        internal static readonly PEValue PI = new PEValue(Math.PI);
        internal static readonly PEValue E = new PEValue(Math.E);
        /// <summary>
        /// Results of CompareTo. The three ordering codes follow the usual sign convention.
        /// IncompatibleTypes means the types cannot be compared, and the ordering operators turn it
        /// into an error value. NotEqual comes only from array comparison and means unequal with no
        /// order, so every ordering operator answers False for it.
        /// </summary>
        internal const int LhsLessThanRhs = -1;
        internal const int LhsEqualsRhs = 0;
        internal const int LhsGreaterThanRhs = 1;
        internal const int IncompatibleTypes = -2;
        internal const int NotEqual = -3;

        /// <summary>
        /// Internal type codes beside the PELexClass tokens. Every instance starts as
        /// UnresolvedType until a constructor or GetValueAndType assigns a real type, and CompareTo
        /// never treats UncomparableType as comparable.
        /// </summary>
        private const int UnresolvedType = 61;
        private const int UncomparableType = 149;

        /// <summary>
        /// Unix epoch in UTC. Times are converted to and from floating-point seconds relative to
        /// this instant, so 1970-01-01 00:01:30 UTC is 90 seconds.
        /// </summary>
        private static readonly DateTime PiTimeOffset = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Labels an array element so that ToAFValue can list the array as name: value lines; among
        /// the copying constructors, only the timestamp-copying one carries it over.
        /// </summary>
        private string _name;
        /// <summary>
        /// Quality bits plus the internal DirtyUOM flag. It defaults to Good, so values built from
        /// plain .NET data count as usable operands.
        /// </summary>
        private PEValueStatus _status = PEValueStatus.Good;
        private UOM _uom;
        private int _type = UnresolvedType;
        /// <summary>
        /// Payload for every type except FLOAT: normally a UTC DateTime for TIME, a TimeSpan for
        /// TIME_SPAN, a PEValue[] for VALUEARRAY, usually the exception for EXCEPTION. FLOAT
        /// numbers live in _dbl, which stays NaN for other types; read Value to get the right one.
        /// </summary>
        private object _value;
        /// <summary>
        /// Either null, a boxed AFTime or another PEValue, and the TimeStamp property handles both
        /// non-null forms. Assigning a null AFTime? here stores plain null.
        /// </summary>
        private object _timeStamp;
        private double _dbl = double.NaN;
        private Exception _error;

        /// <summary>
        /// These bits are cast directly to and from AFValueStatus, so their values must line up
        /// with it. Good (192) covers both quality bits, Questionable (64) is one of them, and Bad
        /// is zero. DirtyUOM is private to this class: it is set from isUomDirty arguments or a
        /// Dirty unit-inference result, and ConvertToAFValueStatus and ConvertUOM strip it.
        /// </summary>
        [Flags]
        private enum PEValueStatus
        {
            Bad = 0,
            Constant = 3,
            UncertainSubstituteValue = 8,
            Substituted = 24,
            /// <summary>
            /// Equal to BadSubstituteValue (60). Substituted masks the status with it and compares
            /// the masked bits against each substitute code.
            /// </summary>
            SubstatusMask = BadSubstituteValue,
            BadSubstituteValue = 60,
            Questionable = 64,
            Good = 192, //Includes quality mask of 128
            QualityMask = 192,
            Annotated = 32768,
            DirtyUOM = 8388608
        }

        /// <summary>
        /// Error result. The exception is kept both as payload and in Error, and the Bad status
        /// makes IsNullOrBad reject it as an operand.
        /// </summary>
        internal PEValue(Exception exception)
        {
            _type = PELexClass.EXCEPTION;
            _value = exception;
            _error = exception;
            _status = PEValueStatus.Bad;
        }

        /// <summary>
        /// ToArray copies the sequence, so later changes to the source do not reach this value;
        /// each element keeps its own type, status and timestamp.
        /// </summary>
        internal PEValue(IEnumerable<PEValue> values)
        {
            _type = PELexClass.VALUEARRAY;
            _value = values.ToArray();
        }

        /// <summary>
        /// A null AFValue yields an ID-typed value with a null payload, which IsNullOrBad treats as
        /// absent. With deferTypeResolution the type stays UnresolvedType and the payload, status
        /// and unit are not read; only the timestamp can still be copied.
        /// </summary>
        internal PEValue(AFValue value, bool deferTypeResolution = false, bool setTimestamp = false)
        {
            _type = UnresolvedType;
            _dbl = double.NaN;
            _status = PEValueStatus.Good;

            if (value == null)
            {
                _type = PELexClass.ID;
                return;
            }
            if (!deferTypeResolution)
            {
                // Status and unit come from the AFValue first, and GetValueAndType may then
                // overwrite the status, for example with Bad for a NaN payload.
                _status = (PEValueStatus)value.Status;
                _uom = value.UOM;
                GetValueAndType(value.Value);
            }

            if (setTimestamp)
                _timeStamp = value.Timestamp;
        }

        internal PEValue(UOM uom)
        {
            _type = PELexClass.UOM;
            _value = uom;
        }

        /// <summary>
        /// Stores the enumeration state as given. The shared CalcFailed and NoResults values and
        /// the system-state branch of GetDigitalState pass Bad, so those states fail IsGood.
        /// </summary>
        internal PEValue(AFEnumerationValue value, AFValueStatus status = AFValueStatus.Good, AFTime? timestamp = null)
        {
            _type = UnresolvedType;
            _dbl = double.NaN;
            _status = PEValueStatus.Good;

            _type = PELexClass.ENUMERATION;
            _value = value;
            _status = (PEValueStatus)status;
            _timeStamp = timestamp;
        }

        /// <summary>
        /// ValidateDouble runs after the number is stored, so new PEValue(0.0 / 0.0) or a result
        /// that overflowed to infinity becomes an EXCEPTION value instead of a FLOAT.
        /// </summary>
        internal PEValue(double value)
        {
            _type = PELexClass.FLOAT;
            _dbl = value;
            ValidateDouble();
        }

        internal PEValue(double value, string name) : this(value)
        {
            _name = name;
        }

        /// <summary>
        /// isUomDirty adds the DirtyUOM flag beside the unit; CreateWithInferredUom uses this to
        /// carry a failed unit inference forward with a null unit.
        /// </summary>
        internal PEValue(double value, UOM uom, bool isUomDirty = false, AFTime? timestamp = null) : this(value)
        {
            _uom = uom;
            _timeStamp = timestamp;
            if (isUomDirty) _status |= PEValueStatus.DirtyUOM;
        }

        /// <summary>
        /// Copies type, payload, status, error and timestamp from peValue, but not its unit or
        /// name. A dirty unit leaves _uom null and adds DirtyUOM; otherwise the given unit is set,
        /// and any DirtyUOM bit copied from the source status stays set.
        /// </summary>
        internal PEValue(PEValue peValue, UOM uom, bool isUomDirty)
        {
            if ((object)peValue != null)
            {
                _timeStamp = peValue._timeStamp;
                _value = peValue._value;
                _type = peValue._type;
                _dbl = peValue._dbl;
                _status = peValue._status;
                _error = peValue._error;
            }
            if (isUomDirty)
            {
                _status |= PEValueStatus.DirtyUOM;
            }
            else
            {
                _uom = uom;
            }
        }

        /// <summary>
        /// Full copy, including unit and name, with only the timestamp replaced. A null peValue
        /// gives a default value that carries just the timestamp.
        /// </summary>
        internal PEValue(PEValue peValue, object timeStamp)
        {
            if ((object)peValue != null)
            {
                _value = peValue._value;
                _type = peValue._type;
                _dbl = peValue._dbl;
                _status = peValue._status;
                _error = peValue._error;
                _uom = peValue._uom;
                _name = peValue._name;
            }
            _timeStamp = timeStamp;
        }

        /// <summary>
        /// The AFValue's own timestamp is ignored, and the given time is boxed into _timeStamp
        /// afterwards.
        /// </summary>
        internal PEValue(AFValue value, AFTime timeStamp) : this(value)
        {
            _timeStamp = timeStamp;
        }

        /// <summary>
        /// Builds a typed value from a raw number. FLOAT keeps and validates it, TIME_SPAN reads it
        /// as seconds, and TIME reads it as seconds after the Unix epoch, so 86400 becomes
        /// 864,000,000,000 ticks, 1970-01-02 00:00 UTC. ENUMERATION stores the boxed double in
        /// _value, and any other type throws ArgumentException.
        /// </summary>
        internal PEValue(double value, int type, UOM uom, bool isUomDirty = false, AFTime? timestamp = null)
        {
            _type = type;
            _uom = uom;
            _timeStamp = timestamp;
            if (isUomDirty) _status |= PEValueStatus.DirtyUOM;

            switch (type)
            {
                case PELexClass.FLOAT:
                    _dbl = value;
                    ValidateDouble();
                    break;

                case PELexClass.ENUMERATION:
                    _value = value;
                    break;

                case PELexClass.TIME_SPAN:
                    _value = TimeSpan.FromSeconds(value);
                    break;

                case PELexClass.TIME:
                    // The (long) cast truncates any fraction of a tick.
                    _value = PiTimeOffset.AddTicks((long) (value*1E7f));
                    break;
                default:
                    throw new ArgumentException($"Invalid type: {value}[{PELexClass.tokenToString(type)}] for PEValue.");
            }
        }

        /// <summary>
        /// Stored as UTC like the other TIME values; Value converts back to local time on read.
        /// </summary>
        internal PEValue(AFTime value)
        {
            _type = PELexClass.TIME;
            _value = value.UtcTime;
        }

        /// <summary>
        /// ToUniversalTime treats an Unspecified-kind DateTime as local time.
        /// </summary>
        internal PEValue(DateTime value)
        {
            _type = PELexClass.TIME;
            _value = value.ToUniversalTime();
        }


        internal PEValue(TimeSpan value)
        {
            _type = PELexClass.TIME_SPAN;
            _value = value;
        }

        internal PEValue(AFTimeSpan value)
        {
            _type = PELexClass.TIME_SPAN;
            _value = value.ToTimeSpan();
        }

        internal PEValue(bool value)
        {
            _type = PELexClass.BOOL;
            _value = value;
        }

        internal PEValue(string value)
        {
            _type = PELexClass.STR;
            _value = value;
        }


        /// <summary>
        /// Resolves the payload's type through GetValueAndType and hands the unit and timestamp
        /// down so that elements of an array payload receive them. For an array payload,
        /// GetValueAndType then clears this value's own unit and timestamp; for an AFValue payload,
        /// the AFValue's unit replaces the given one.
        /// </summary>
        internal PEValue(object value, UOM uom, bool isUomDirty = false, AFTime? timestamp = null)
        {
            _uom = uom;
            _timeStamp = timestamp;
            if (isUomDirty) _status |= PEValueStatus.DirtyUOM;

            GetValueAndType(value, timestamp, uom);
        }

        /// <summary>
        /// Sets type and payload without conversion or validation, so the caller must supply the
        /// payload form the type code expects; _dbl stays NaN here even for FLOAT.
        /// </summary>
        internal PEValue(object value, int type)
        {
            _value = value;
            _type = type;
        }

        private static readonly CultureInfo DefaultCultureInfo = CultureInfo.InvariantCulture;

        /// <summary>
        /// FLOAT returns the double from _dbl, TIME converts the stored UTC DateTime to local time,
        /// and every other type returns _value unchanged.
        /// </summary>
        public object Value
        {
            get
            {
                switch (_type)
                {
                    case PELexClass.TIME:
                        return ToLocalTime();
                    case PELexClass.FLOAT:
                        return _dbl;
                    default:
                        return _value;
                }
            }
        }

        public bool IsArray => _type == PELexClass.VALUEARRAY;

        internal object RawTimeStamp => _timeStamp;

        /// <summary>
        /// An AFTime timestamp becomes a new TIME value, a stored PEValue is returned as it is, and
        /// anything else, including no timestamp, gives null.
        /// </summary>
        internal PEValue TimeStamp
        {
            get
            {
                if (_timeStamp != null)
                {
                    if (_timeStamp is AFTime)
                        return new PEValue((AFTime)_timeStamp);
                    if (_timeStamp is PEValue)
                        return (PEValue)_timeStamp;
                }
                return null;
            }
        }

        /// <summary>
        /// Seconds since the Unix epoch for an AFTime timestamp; NaN otherwise, including when the
        /// timestamp is a PEValue.
        /// </summary>
        internal double TimeStampUtcSeconds
        {
            get
            {
                if(_timeStamp is AFTime)
                    return TimeToUtcSeconds(((AFTime)_timeStamp).UtcTime);
                return double.NaN;
            }
        }

        /// <summary>
        /// Returns AFTime.MinValue when there is no AFTime timestamp, which is the time ToAFValue
        /// then gives such array elements.
        /// </summary>
        internal AFTime TimeStampAFTime => _timeStamp is AFTime ? (AFTime)_timeStamp : AFTime.MinValue;

        internal int Type => _type;

        /// <summary>
        /// True only when both quality bits of Good are set, so Questionable and Bad values,
        /// including the error values the constructors build, are not good.
        /// </summary>
        internal bool IsGood => ((_status & PEValueStatus.Good) == PEValueStatus.Good);

        internal bool IsUnit => (_type == PELexClass.UOM);

        internal string Name => _name;

        internal Exception Error => _error;

        internal bool IsError => (_type == PELexClass.EXCEPTION);

        internal bool IsBool => (_type == PELexClass.BOOL);

        /// <summary>
        /// Only FLOAT can be integral. Convert.ToInt64 rounds to the nearest integer, so 3.0 gives
        /// 3 - 3 = 0 and counts as integral, while 3.5 rounds to 4 and does not. Values outside the
        /// long range, and NaN, make it throw OverflowException, which is caught here to give
        /// false.
        /// </summary>
        internal bool IsInt
        {
            get
            {
                bool isInt;
                switch (Type)
                {
                    case PELexClass.FLOAT:
                        try
                        {
                            isInt = _dbl - Convert.ToInt64(_dbl) == 0;
                        }
                        catch
                        {
                            isInt = false;
                        }
                        break;
                    default:
                        return false;
                }
                return isInt;
            }
        }

        internal bool IsNumericOrTime => Type == PELexClass.FLOAT || Type == PELexClass.TIME;

        internal bool IsNumericOrInterval => Type == PELexClass.FLOAT || Type == PELexClass.TIME_SPAN;

        internal bool IsTimeOrInterval => Type == PELexClass.TIME_SPAN || Type == PELexClass.TIME;

        internal bool IsInterval => Type == PELexClass.TIME_SPAN;

        /// <summary>
        /// Requires both the NoOutput type and a null payload.
        /// </summary>
        internal bool IsNoOutput => Type == PELexClass.NoOutput && _value == null;

        internal bool Annotated => (_status & PEValueStatus.Annotated) == PEValueStatus.Annotated;

        /// <summary>
        /// Masking with Good keeps only the two quality bits, so any status whose quality bits
        /// equal 64 counts as questionable, whatever its substatus.
        /// </summary>
        internal bool Questionable => (_status & PEValueStatus.Good) == PEValueStatus.Questionable;

        internal bool IsUomDirty => (_status & PEValueStatus.DirtyUOM) == PEValueStatus.DirtyUOM;

        /// <summary>
        /// A substitute code counts only together with its matching quality: Good with Substituted,
        /// Questionable with UncertainSubstituteValue, or Bad (quality bits zero) with every
        /// substatus bit set.
        /// </summary>
        internal bool Substituted
        {
            get
            {
                return (((_status & PEValueStatus.Good) == PEValueStatus.Good) && ((_status & PEValueStatus.SubstatusMask) == PEValueStatus.Substituted)) ||
                       (((_status & PEValueStatus.Good) == PEValueStatus.Questionable) && ((_status & PEValueStatus.SubstatusMask) == PEValueStatus.UncertainSubstituteValue)) ||
                       (((_status & PEValueStatus.Good) == 0) && ((_status & PEValueStatus.SubstatusMask) == PEValueStatus.SubstatusMask)); // 0 == Bad
            }
        }

        internal UOM Uom => _uom;

        /// <summary>
        /// Private typed views of the payload used by the operators; the casts throw if the stored
        /// payload is not of that type.
        /// </summary>
        private double Double => _dbl;

        private DateTime DateTime => (DateTime)_value;

        private TimeSpan TimeSpan => (TimeSpan)_value;

        #region Conversion operators

        /// <summary>
        /// Accepts only FLOAT; any other type throws InvalidCastException with a message naming the
        /// actual type.
        /// </summary>
        public static explicit operator double(PEValue val)
        {
            switch (val._type)
            {
                case PELexClass.FLOAT:
                    return val._dbl;
                default:
                    throw new InvalidCastException(string.Format(Resources.P_InvalidCast_double, GetTypeString(val)));
            }
        }

        /// <summary>
        /// The cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
        /// </summary>
        public static explicit operator int(PEValue val)
        {
            switch (val._type)
            {
                case PELexClass.FLOAT:
                    return (int)val._dbl;
                default:
                    throw new InvalidCastException(string.Format(Resources.P_InvalidCast_int, GetTypeString(val)));
            }
        }

        public static explicit operator string(PEValue val)
        {
            switch (val._type)
            {
                case PELexClass.STR:
                    return (string)val._value;
                default:
                    throw new InvalidCastException(string.Format(Resources.P_InvalidCast_string, GetTypeString(val)));
            }
        }

        public static explicit operator AFValue(PEValue val)
        {
            return val.ToAFValue();
        }

        public static explicit operator AFTime(PEValue val)
        {
            return val.ToAFTime();
        }

        /// <summary>
        /// Returns local time, matching the Value property.
        /// </summary>
        public static explicit operator DateTime(PEValue val)
        {
            return val.ToLocalTime();
        }
        public static explicit operator AFEnumerationValue(PEValue val)
        {
            switch (val._type)
            {
                case PELexClass.ENUMERATION:
                    return val._value as AFEnumerationValue;
                default:
                    throw new InvalidCastException(string.Format(Resources.P_InvalidCast_AFEnumeration, GetTypeString(val)));
            }
        }

        /// <summary>
        /// Because this is implicit, a PEValue can be used directly as a condition. Any non-BOOL
        /// value, including the error values the operators return, throws here.
        /// </summary>
        public static implicit operator bool(PEValue val)
        {
            switch (val._type)
            {
                case PELexClass.BOOL:
                    return (bool)val._value;
                default:
                    throw new InvalidCastException(string.Format(Resources.P_InvalidCast_bool, GetTypeString(val)));
            }
        }

        #endregion

        #region Operators

        /// <summary>
        /// Numbers, times and intervals combine here, and a number on either side of a time or
        /// interval is read as seconds, so TIME + 3600 is one hour later. FLOAT + FLOAT infers the
        /// result unit from both operands, while time results carry no unit. TIME + TIME and all
        /// other pairs fall through to an error value, or to NoOutput when an operand is NoOutput.
        /// </summary>
        public static PEValue operator +(PEValue lhs, PEValue rhs)
        {
            PEValue error;
            // Null, Bad and Questionable operands, including error values and Bad system states,
            // stop here and become an error or NoOutput result.
            if (OperandsNullOrBad(lhs, rhs, "+", out error))
                return error;

            switch (lhs._type)
            {
                case PELexClass.FLOAT:
                    switch (rhs._type)
                    {
                        case PELexClass.FLOAT:
                            return CreateWithInferredUom(lhs.Double + rhs.Double, lhs, rhs, UomConversions.AddOperation);
                        case PELexClass.TIME:
                            return new PEValue((DateTime)rhs.DateTime.Add(lhs.ToTimeSpan()));
                        case PELexClass.TIME_SPAN:
                            return new PEValue(lhs.ToTimeSpan().Add(rhs.TimeSpan));
                    }
                    break;
                case PELexClass.TIME_SPAN:
                    switch (rhs._type)
                    {
                        case PELexClass.FLOAT:
                            return new PEValue(lhs.TimeSpan.Add(rhs.ToTimeSpan()));
                        case PELexClass.TIME_SPAN:
                            return new PEValue(lhs.TimeSpan.Add(rhs.TimeSpan));
                        case PELexClass.TIME:
                            return new PEValue(rhs.DateTime.Add(lhs.TimeSpan));
                    }
                    break;
                case PELexClass.TIME:
                    switch (rhs._type)
                    {
                        case PELexClass.FLOAT:
                            return new PEValue((DateTime)lhs.DateTime.Add(rhs.ToTimeSpan()));
                        case PELexClass.TIME_SPAN:
                            return new PEValue(lhs.DateTime.Add(rhs.TimeSpan));
                    }
                    break;
            }

            return CreateInvalidOperationPEValue(lhs, rhs, "+");
        }

        /// <summary>
        /// The floating-point remainder keeps the sign of the left operand, so -7 % 3 gives -1. A
        /// zero divisor produces NaN, which ValidateDouble turns into an error value. The unit is
        /// the delta form of the left unit from UomConversions, and the left operand's DirtyUOM
        /// flag carries over.
        /// </summary>
        public static PEValue operator %(PEValue lhs, PEValue rhs)
        {
            PEValue error;
            if (OperandsNullOrBad(lhs, rhs, "%", out error))
                return error;

            if (lhs.Type == PELexClass.FLOAT && rhs.Type == PELexClass.FLOAT)
                return new PEValue(lhs.Double % rhs.Double, UomConversions.DeltaUOM(lhs.Uom), lhs.IsUomDirty);

            return CreateInvalidOperationPEValue(lhs, rhs, "%");
        }

        /// <summary>
        /// FLOAT * FLOAT yields a plain number with no unit. Scaling an interval multiplies its
        /// ticks and truncates, so 1.5 * 10 seconds is 150,000,000 ticks, or 15 seconds. Interval *
        /// interval multiplies the two lengths in seconds and returns a number, so 2 minutes * 3
        /// seconds is 360.
        /// </summary>
        public static PEValue operator *(PEValue lhs, PEValue rhs)
        {
            PEValue error;
            if (OperandsNullOrBad(lhs, rhs, "*", out error))
                return error;

            switch (lhs._type)
            {
                case PELexClass.FLOAT:
                    switch (rhs._type)
                    {
                        case PELexClass.FLOAT:
                            return new PEValue(lhs.Double * rhs.Double);
                        case PELexClass.TIME_SPAN:
                            return new PEValue(TimeSpan.FromTicks((long)(lhs.Double * rhs.TimeSpan.Ticks)));
                    }
                    break;
                case PELexClass.TIME_SPAN:
                    switch (rhs._type)
                    {
                        case PELexClass.FLOAT:
                            return new PEValue(TimeSpan.FromTicks((long)(lhs.TimeSpan.Ticks * rhs.Double)));
                        case PELexClass.TIME_SPAN:
                            return new PEValue(lhs.ToUtc() * rhs.ToUtc());
                    }
                    break;
            }
            return CreateInvalidOperationPEValue(lhs, rhs, "*");
        }

        /// <summary>
        /// Only FLOAT - FLOAT infers a unit. TIME - TIME gives the interval between the two
        /// instants, both taken in UTC, and a number subtracted from a time or interval is read as
        /// seconds. A number minus a time or interval is invalid.
        /// </summary>
        public static PEValue operator -(PEValue lhs, PEValue rhs)
        {
            PEValue error;
            if (OperandsNullOrBad(lhs, rhs, "-", out error))
                return error;

            switch (lhs._type)
            {
                case PELexClass.FLOAT:
                    switch (rhs._type)
                    {
                        case PELexClass.FLOAT:
                            return CreateWithInferredUom(lhs.Double - rhs.Double, lhs, rhs, UomConversions.DiffOperation);
                    }
                    break;
                case PELexClass.TIME_SPAN:
                    switch (rhs._type)
                    {
                        case PELexClass.FLOAT:
                            return new PEValue(lhs.TimeSpan.Subtract(rhs.ToTimeSpan()));
                        case PELexClass.TIME_SPAN:
                            return new PEValue(lhs.TimeSpan.Subtract(rhs.TimeSpan));
                    }
                    break;
                case PELexClass.TIME:
                    switch (rhs._type)
                    {
                        case PELexClass.FLOAT:
                            return new PEValue((DateTime)lhs.DateTime.Subtract(rhs.ToTimeSpan()));
                        case PELexClass.TIME_SPAN:
                            return new PEValue((DateTime)lhs.DateTime.Subtract(rhs.TimeSpan));
                        case PELexClass.TIME:
                            return new PEValue(lhs.DateTime.ToUniversalTime().Subtract(rhs.DateTime.ToUniversalTime()));
                    }
                    break;
            }

            return CreateInvalidOperationPEValue(lhs, rhs, "-");
        }

        /// <summary>
        /// Negation keeps the unit but not a DirtyUOM flag, since the (double, UOM) constructor
        /// does not receive it. An interval negates its length, and other types give an error
        /// value.
        /// </summary>
        public static PEValue operator -(PEValue rhs)
        {
            PEValue error;
            if (OperandNullOrBad(rhs, "-", out error))
                return error;

            switch (rhs._type)
            {
                case PELexClass.FLOAT:
                    return new PEValue(-rhs.Double, rhs.Uom);
                case PELexClass.TIME_SPAN:
                    return new PEValue(-rhs.TimeSpan);
                default:
                    return CreateInvalidOperationPEValue(rhs, "-");
            }
        }
        /// <summary>
        /// Each division checks for a zero divisor first and returns a DivideByZeroException value,
        /// so no infinity or NaN is produced. Interval / number scales ticks with truncation (1
        /// hour / 4 = 15 minutes). Interval / interval is a plain ratio (1 hour / 30 minutes = 2).
        /// Number / interval divides by the interval's seconds, and time / interval divides the
        /// time's seconds since the Unix epoch by the interval's seconds.
        /// </summary>
        public static PEValue operator /(PEValue lhs, PEValue rhs)
        {
            PEValue error;
            if (OperandsNullOrBad(lhs, rhs, "/", out error))
                return error;


            switch (lhs._type)
            {
                case PELexClass.FLOAT:
                    switch (rhs._type)
                    {
                        case PELexClass.FLOAT:
                            var u = rhs.Double;
                            if (u.CompareTo(0.0) == 0)
                            {
                                return new PEValue(new DivideByZeroException());
                            }
                            return new PEValue(lhs.Double / u);
                        case PELexClass.TIME_SPAN:
                            var v = rhs.ToUtc();
                            if (v.CompareTo(0.0) == 0)
                            {
                                return new PEValue(new DivideByZeroException());
                            }
                            return new PEValue(lhs.Double / v);
                    }
                    break;
                case PELexClass.TIME_SPAN:
                    switch (rhs._type)
                    {
                        case PELexClass.FLOAT:
                            var a = rhs.Double;
                            if (a.CompareTo(0.0) == 0)
                            {
                                return new PEValue(new DivideByZeroException());
                            }
                            return new PEValue(TimeSpan.FromTicks((long)(lhs.TimeSpan.Ticks / a)));
                        case PELexClass.TIME_SPAN:
                            var s = rhs.TimeSpan.Ticks;
                            if (s.CompareTo(0) == 0)
                            {
                                return new PEValue(new DivideByZeroException());
                            }
                            return new PEValue((double)lhs.TimeSpan.Ticks / s);
                    }
                    break;
                case PELexClass.TIME:
                    switch (rhs._type)
                    {
                        case PELexClass.TIME_SPAN:
                            var b = rhs.ToUtc();
                            if (b.CompareTo(0.0) == 0)
                            {
                                return new PEValue(new DivideByZeroException());
                            }
                            return new PEValue(lhs.ToUtc() / b);
                    }
                    break;
            }
            return CreateInvalidOperationPEValue(lhs, rhs, "/");
        }

        /// <summary>
        /// Two numbers are truncated to int and combined bitwise, so 6 &amp; 3 gives 2. Any other
        /// pair is combined as booleans through ToBool, which reads a non-zero number as true and a
        /// string as "True" or "False"; types ToBool cannot read, and unparseable strings, throw
        /// instead of giving an error value.
        /// </summary>
        public static PEValue operator &(PEValue lhs, PEValue rhs)
        {
            PEValue error;
            if (OperandsNullOrBad(lhs, rhs, "&", out error))
                return error;

            switch (lhs._type)
            {
                case PELexClass.FLOAT:
                    switch (rhs._type)
                    {
                        case PELexClass.FLOAT:
                            return new PEValue((double)(lhs.ToInt() &  rhs.ToInt()));
                        default:
                            return new PEValue(lhs.ToBool() & rhs.ToBool());
                    }
                default:
                    return new PEValue(lhs.ToBool() & rhs.ToBool());
            }
        }

        /// <summary>
        /// Same dispatch as &amp;: for two numbers 6 | 3 gives 7, and every other pair is a logical
        /// OR through ToBool.
        /// </summary>
        public static PEValue operator |(PEValue lhs, PEValue rhs)
        {
            PEValue error;
            if (OperandsNullOrBad(lhs, rhs, "|", out error))
                return error;

            switch (lhs._type)
            {
                case PELexClass.FLOAT:
                    switch (rhs._type)
                    {
                        case PELexClass.FLOAT:
                            return new PEValue((double)(lhs.ToInt() | rhs.ToInt()));
                        default:
                            return new PEValue(lhs.ToBool() | rhs.ToBool());
                    }
                default:
                    return new PEValue(lhs.ToBool() | rhs.ToBool());
            }
        }

        /// <summary>
        /// Through ToBool a non-zero number negates to false; types ToBool cannot read throw.
        /// </summary>
        public static PEValue operator !(PEValue lhs)
        {
            PEValue error;
            if (OperandNullOrBad(lhs, "!", out error))
                return error;
            return new PEValue(!lhs.ToBool());
        }

        /// <summary>
        /// Returns a BOOL PEValue, not a bool. A null lhs equals only a null rhs. Otherwise any
        /// CompareTo result other than LhsEqualsRhs, including IncompatibleTypes and NotEqual,
        /// means false, so FLOAT 1 equals an enumeration state whose value is 1, but a number never
        /// equals a string.
        /// </summary>
        public static PEValue operator ==(PEValue lhs, PEValue rhs)
        {
            if ((object)lhs == null)
                return new PEValue((object)rhs == null);
            return new PEValue(lhs.CompareTo(rhs) == 0);
        }

        /// <summary>
        /// Negates through this class's ! operator, which accepts the Good BOOL result of ==.
        /// </summary>
        public static PEValue operator !=(PEValue lhs, PEValue rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// IncompatibleTypes becomes an error value; NotEqual, which comes from unequal arrays,
        /// falls to the default and gives False.
        /// </summary>
        public static PEValue operator >(PEValue lhs, PEValue rhs)
        {
            switch (lhs.CompareTo(rhs))
            {
                case IncompatibleTypes:
                    return CreateInvalidOperationPEValue(lhs, rhs, ">");
                case LhsGreaterThanRhs:
                    return True;
                default:
                    return False;
            }
        }

        /// <summary>
        /// Equal arrays satisfy &gt;= and &lt;= because CompareToArray returns LhsEqualsRhs for
        /// them, while unequal arrays give False for both.
        /// </summary>
        public static PEValue operator >=(PEValue lhs, PEValue rhs)
        {
            switch (lhs.CompareTo(rhs))
            {
                case IncompatibleTypes:
                    return CreateInvalidOperationPEValue(lhs, rhs, ">=");
                case LhsEqualsRhs:
                case LhsGreaterThanRhs:
                    return True;
                default:
                    return False;
            }
        }

        public static PEValue operator <(PEValue lhs, PEValue rhs)
        {
            switch (lhs.CompareTo(rhs))
            {
                case IncompatibleTypes:
                    return CreateInvalidOperationPEValue(lhs, rhs, "<");
                case LhsLessThanRhs:
                    return True;
                default:
                    return False;
            }
        }

        public static PEValue operator <=(PEValue lhs, PEValue rhs)
        {
            switch (lhs.CompareTo(rhs))
            {
                case IncompatibleTypes:
                    return CreateInvalidOperationPEValue(lhs, rhs, "<=");
                case LhsEqualsRhs:
                case LhsLessThanRhs:
                    return True;
                default:
                    return False;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the timestamp on the given instance and returns that same instance, not a copy, so
        /// every holder of the reference sees the new timestamp; a null value throws.
        /// </summary>
        public static PEValue WrapWithTimeStamp(PEValue value, AFTime timeStamp)
        {
            value._timeStamp = timeStamp;
            return value;
        }

        /// <summary>
        /// Equality follows CompareTo, so values of different types can be equal, such as a number
        /// and a matching enumeration state. A non-PEValue obj becomes null and compares as
        /// greater, and the catch turns a comparison that throws on a cast into false.
        /// </summary>
        public override bool Equals(object obj)
        {
            try
            {
                PEValue r = obj as PEValue;
                return CompareTo(r) == 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Hashes the payload object when there is one; a value whose number is held only in _dbl
        /// falls back to the reference-based hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (_value != null)
                return _value.GetHashCode();
            return base.GetHashCode();
        }

        /// <summary>
        /// An exception payload prints its message, a NoOutput or null payload prints nothing, an
        /// array prints a display string built from its AFValue forms, and anything else uses the
        /// payload's own ToString, so TIME prints local time. A value marked invalid by
        /// ValidateDouble holds the CalcFailed state as its payload and prints that state's text.
        /// </summary>
        public override string ToString()
        {
            object val = Value;
            var exception = val as Exception;
            if (exception != null) return exception.Message;

            if (val == null || Type == PELexClass.NoOutput)
                return string.Empty;

            var array = val as PEValue[];
            return array != null ? DisplayValueBuilder.GetDisplayString(array.Select(v => v.ToAFValue()).ToArray(), Resources.N_NoResult, true) : val.ToString();
        }

        #endregion

        /// <summary>
        /// Looks the state name up first in the attribute's own enumeration set and then in the
        /// state set of its PI point, returning a match with Good status. A name found only among
        /// system states comes back with Bad status, and an unknown name or any lookup exception
        /// becomes an error value, so this method does not throw.
        /// </summary>
        internal static PEValue GetDigitalState(AFAttribute attribute, string state)
        {
            AFEnumerationValue value = null;
            try
            {
                var enumSet = attribute.TypeQualifier as AFEnumerationSet;
                if (enumSet == null)
                {
                    var pt = attribute.SafeGetPIPoint();
                    if (pt != null)
                        enumSet = pt.GetStateSet();
                }
                var val = enumSet?[state];
                if (val != null)
                    return new PEValue(val);

                value = AFEnumerationSet.SystemStateSet[state];
                if (value != null)
                    return new PEValue(value, AFValueStatus.Bad);
                return new PEValue(new ArgumentException($"Invalid enumeration value {state} for {attribute.Name}. {Resources.P_InvalidEnumerationValue}"));
            }
            catch (Exception ex)
            {
                return new PEValue(ex);
            }
        }

        /// <summary>
        /// A null lhs orders before everything, even a null rhs; a null rhs gives LhsGreaterThanRhs
        /// through CompareTo.
        /// </summary>
        internal static int Compare(PEValue lhs, PEValue rhs)
        {
            return (object)lhs == null ? -1 : lhs.CompareTo(rhs);
        }

        /// <summary>
        /// Line endings are normalized first, so text with CRLF matches the same text with bare LF;
        /// the comparison itself is ordinal and ignores case.
        /// </summary>
        internal static int CompareStringCultureOrdinalIgnoreCase(string lhs, string rhs)
        {
            return String.Compare(NormalizeNewLines(lhs), NormalizeNewLines(rhs), DefaultCultureInfo, CompareOptions.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Stricter than ==, because the type codes must also match: FLOAT 1 and an enumeration
        /// state with value 1 differ here. Two nulls match.
        /// </summary>
        internal static bool CompareTypeAndValue(PEValue lhs, PEValue rhs)
        {
            if ((object)lhs == null)
                return (object)rhs == null;
            if ((object)rhs == null)
                return false;
            return lhs.Type == rhs.Type && lhs.CompareTo(rhs) == 0;
        }

        internal static bool IsNull(PEValue peValue)
        {
            return (object)peValue == null;
        }

        /// <summary>
        /// Value is null for ID-typed, deferred and NoOutput values, and !IsGood catches Bad and
        /// Questionable statuses, including error values.
        /// </summary>
        internal static bool IsNullOrBad(PEValue peValue)
        {
            return (IsNull(peValue) || peValue.Value == null || !peValue.IsGood);
        }

        /// <summary>
        /// If either operand carries DirtyUOM, the result gets no unit and stays dirty, and the
        /// converter is not consulted. Otherwise the converter picks the result unit from the two
        /// operand units, and a Dirty flag in its result marks the new value dirty as well.
        /// </summary>
        internal static PEValue CreateWithInferredUom(double value, PEValue lhs, PEValue rhs, UomConversions.Converter conversion)
        {
            var lhsUom = lhs?.Uom;
            var rhsUom = rhs?.Uom;
            if (((object)lhs != null && (lhs._status & PEValueStatus.DirtyUOM) > 0) || ((object)rhs != null && (rhs._status & PEValueStatus.DirtyUOM) > 0))
            {
                return new PEValue(value, null, true);
            }

            UomConversions.Result result = conversion(lhsUom, rhsUom, out UOM uom);
            return new PEValue(value, uom, result.HasFlag(UomConversions.Result.Dirty));
        }

        /// <summary>
        /// Null passes through as null.
        /// </summary>
        internal static string NormalizeNewLines(string input)
        {
            return input?.Replace("\r\n", "\n");
        }

        /// <summary>
        /// A UOM value resolves to itself. Any other value is turned into text with ToString, so a
        /// string payload is looked up by its text, and an unknown name gives an
        /// InvalidOperationException value that names it.
        /// </summary>
        internal PEValue ResolveToUomPEValue(IPEUomResolver uomResolver)
        {
            if (_type == PELexClass.UOM)
            {
                return this;
            }
            string uomString = ToString();
            UOM uom;
            if (uomResolver.TryResolveUom(uomString, out uom))
            {
                return new PEValue(uom);
            }
            return new PEValue(new InvalidOperationException(string.Format(Resources.P_InvalidUOM, uomString)));
        }

        /// <summary>
        /// A NoOutput value stays null, so no timestamp is set on it.
        /// </summary>
        internal AFValue ToAFValue(AFTime afTime, string expressionContext = null)
        {
            var val = ToAFValue(expressionContext);
            if (val != null)
            {
                val.Timestamp = afTime;
            }
            return val;
        }

        /// <summary>
        /// NoOutput gives null. An array becomes an AFValue holding one AFValue per element, each
        /// stamped with the element's AFTime timestamp or AFTime.MinValue. Its AdditionalInfo lists
        /// name: value lines when every element has a name, plus a usage tooltip showing the first
        /// element when expressionContext is given. A scalar becomes AFValue(Value, unit), so times
        /// leave as local DateTime. In both cases DirtyUOM is removed from the status.
        /// </summary>
        internal AFValue ToAFValue(string expressionContext = null)
        {
            if (Type == PELexClass.NoOutput)
            {
                return null;
            }
            AFValueStatus afValueStatus = ConvertToAFValueStatus(_status);
            if (Type == PELexClass.VALUEARRAY)
            {
                var peArray = ToArray();
                string additionalInfo = null;
                var afValueArray = new AFValue[peArray.Length];
                if (peArray.Length > 0)
                {
                    if (peArray.All(a => !string.IsNullOrEmpty(a.Name)))
                    {
                        additionalInfo = string.Join(Environment.NewLine, peArray.Select(val => string.Format("{0}: {1}", val.Name, DisplayValueBuilder.GetDisplayString(val.ToAFValue(), Resources.N_NoResult))));
                    }

                    if (expressionContext != null)
                    {
                        if (additionalInfo != null)
                        {
                            additionalInfo += String.Format("{0}{1}", Environment.NewLine, Environment.NewLine);
                        }

                        // The tooltip sample differs for a nested array, whose AFValue payload is
                        // itself an AFValue array.
                        var arrayElementIsArray = peArray[0].IsArray;
                        additionalInfo += String.Format(Resources.ArrayAccessHelpTooltip, Environment.NewLine, expressionContext,
                            arrayElementIsArray
                                ? DisplayValueBuilder.GetDisplayString(peArray[0].ToAFValue().Value as AFValue[], Resources.N_NoResult, true)
                                : DisplayValueBuilder.GetDisplayString(peArray[0].ToAFValue(), Resources.N_NoResult));
                    }
                    // Replaces the zero-length array allocated above; an empty input keeps that
                    // empty array and has no additional info.
                    afValueArray = peArray.Select(v => v.ToAFValue(v.TimeStampAFTime)).ToArray();
                }

                return new AFValue(afValueArray)
                {
                    AdditionalInfo = additionalInfo,
                    Status = afValueStatus
                };
            }
            return new AFValue(Value, _uom)
            {
                Status = ConvertToAFValueStatus(_status)
            };
        }

        /// <summary>
        /// For a number, non-zero is true. A string goes through Convert.ToBoolean, which accepts
        /// "True" or "False" in any case and throws FormatException for other text. Other types
        /// throw InvalidCastException.
        /// </summary>
        internal bool ToBool()
        {
            switch (_type)
            {
                case PELexClass.BOOL: return (bool)_value;
                case PELexClass.FLOAT: return Convert.ToBoolean(_dbl);
                case PELexClass.STR: return Convert.ToBoolean(_value);
                default:
                    throw new InvalidCastException($"Cannot convert {ToString()} to bool.");
            }
        }

        internal int ToInt()
        {
            switch (_type)
            {
                case PELexClass.FLOAT: return (int)_dbl;
                case PELexClass.TIME:
                case PELexClass.TIME_SPAN:
                    return (int)ToDouble();
                case PELexClass.BOOL:
                case PELexClass.STR:
                    return (int)ToDouble();
                case PELexClass.ENUMERATION: return ((AFEnumerationValue)_value).Value;
                default:
                    throw new InvalidCastException($"Cannot convert {ToString()} to int.");
            }
        }

        /// <summary>
        /// Seconds are the common unit: an interval gives its TotalSeconds, and a time gives its
        /// seconds since 1970-01-01 UTC, so one day after the epoch is 86400. Strings use
        /// Double.Parse with the current culture and throw on text it cannot parse.
        /// </summary>
        internal double ToDouble()
        {
            switch (_type)
            {
                case PELexClass.FLOAT: return _dbl;
                case PELexClass.TIME_SPAN: return IntervalToUtcSeconds();
                case PELexClass.TIME: return TimeToUtcSeconds();
                case PELexClass.BOOL: return Convert.ToDouble(_value);
                case PELexClass.STR: return Double.Parse((string)_value);
                default:
                    throw new InvalidCastException($"Cannot convert {ToString()} to double.");
            }
        }

        /// <summary>
        /// Returns the stored array itself, not a copy.
        /// </summary>
        internal PEValue[] ToArray()
        {
            if (_type == PELexClass.VALUEARRAY)
            {
                return _value as PEValue[];
            }
            throw new InvalidCastException($"Cannot convert {PELexClass.tokenToString(_type)} to array.");
        }

        internal double ToUtc()
        {
            switch (_type)
            {
                case PELexClass.FLOAT: return _dbl;
                case PELexClass.TIME_SPAN: return IntervalToUtcSeconds();
                case PELexClass.TIME: return TimeToUtcSeconds();
                default:
                    throw new InvalidCastException($"Cannot convert {ToString()} to Utc.");
            }
        }

        /// <summary>
        /// TIME converts its UTC DateTime through AFTime's DateTime conversion, and FLOAT goes
        /// through AFTime's double constructor.
        /// </summary>
        internal AFTime ToAFTime()
        {
            switch (_type)
            {
                case PELexClass.TIME: return (DateTime)_value;
                case PELexClass.FLOAT: return new AFTime((double)_dbl);
                default:
                    throw new InvalidCastException($"Cannot convert {ToString()} to AF time.");
            }
        }

        internal UOM ToUom()
        {
            switch (_type)
            {
                case PELexClass.UOM:
                    return (UOM)_value;
                default:
                    throw new InvalidCastException($"Cannot convert {ToString()} to UOM.");
            }
        }

        /// <summary>
        /// When both states belong to enumeration sets, the sets must be equal and the integer
        /// values are compared. Otherwise both must be system states or both must not be, else the
        /// types are incompatible, and then the integer values decide; states 1 and 0 give
        /// LhsGreaterThanRhs.
        /// </summary>
        internal int CompareEnumValue(PEValue rhs)
        {
            var rhsVal = (AFEnumerationValue)rhs._value;
            var lhsVal = (AFEnumerationValue)_value;
            if (lhsVal.EnumerationSet != null && rhsVal.EnumerationSet != null)
            {
                return lhsVal.EnumerationSet.Equals(rhsVal.EnumerationSet) ? lhsVal.Value.CompareTo(rhsVal.Value) : IncompatibleTypes;
            }

            if (AFEnumerationSet.SystemStateSet.Contains(lhsVal))
            {
                if (!AFEnumerationSet.SystemStateSet.Contains(rhsVal))
                {
                    return IncompatibleTypes;
                }
            }
            else if (AFEnumerationSet.SystemStateSet.Contains(rhsVal))
            {
                return IncompatibleTypes;
            }

            return lhsVal.Value.CompareTo(rhsVal.Value);
        }

        /// <summary>
        /// Culture-aware comparison in the invariant culture that ignores case, run after CRLF is
        /// turned into LF; unlike CompareAsString it gives a real ordering.
        /// </summary>
        internal int CompareString(PEValue rhs)
        {
            string lhsStr = NormalizeNewLines((string)_value);
            var rhsStr = NormalizeNewLines((string)rhs._value);
            return CultureInfo.InvariantCulture.CompareInfo.Compare(lhsStr, rhsStr, CompareOptions.IgnoreCase);
        }

        /// <summary>
        /// Compares the text forms but reports only equality: a match returns LhsEqualsRhs and any
        /// difference returns IncompatibleTypes, so ordering operators on such values give an error
        /// value and == gives false.
        /// </summary>
        internal int CompareAsString(PEValue rhs)
        {
            string lhsStr = ToString();
            var rhsStr = rhs.ToString();
            var result = CompareStringCultureOrdinalIgnoreCase(lhsStr, rhsStr);
            return result == 0 ? result : IncompatibleTypes;
        }

        /// <summary>
        /// Links an enumeration state to a number or string by mapping both sides to the state's
        /// integer. With the state on the left, a string naming a state of the same set, or an
        /// integral number that is a value in that set, maps to that value; the mirrored branch
        /// does the same with the state on the right. Integral numbers never match system states,
        /// and anything that cannot be mapped is incompatible. With Off=0 and On=1, On against 0
        /// gives LhsGreaterThanRhs, and On against 1.5 or 7 gives IncompatibleTypes.
        /// </summary>
        internal int CompareAsInt(PEValue rhs)
        {
            try
            {
                int? lhsInt, rhsInt;
                var lhsEnumValue = _value as AFEnumerationValue;
                if (lhsEnumValue != null)
                {
                    if (rhs.IsInt && lhsEnumValue.EnumerationSet.ID == AFEnumerationSet.SystemStateSet.ID)
                        return IncompatibleTypes;

                    lhsInt = ToInt();
                    string rhsStr = rhs.Value as string;
                    if (rhsStr != null && lhsEnumValue.EnumerationSet.Contains(rhsStr))
                    {
                        rhsInt = lhsEnumValue.EnumerationSet[rhsStr].Value;
                    }
                    else if (rhs.IsInt && lhsEnumValue.EnumerationSet.Contains(rhs.ToInt()))
                    {
                        rhsInt = lhsEnumValue.EnumerationSet.GetByValue(rhs.ToInt()).Value;
                    }
                    else
                    {
                        return IncompatibleTypes;
                    }
                }
                else
                {
                    var rhsEnumVal = rhs.Value as AFEnumerationValue;
                    if (rhsEnumVal != null)
                    {
                        if (IsInt && rhsEnumVal.EnumerationSet.ID == AFEnumerationSet.SystemStateSet.ID)
                        {
                            return IncompatibleTypes;
                        }

                        rhsInt = rhs.ToInt();
                        string lhsStr = _value as string;
                        if (lhsStr != null && rhsEnumVal.EnumerationSet.Contains(lhsStr))
                        {
                            lhsInt = rhsEnumVal.EnumerationSet[lhsStr].Value;
                        }
                        else if (IsInt && rhsEnumVal.EnumerationSet.Contains(ToInt()))
                        {
                            lhsInt = rhsEnumVal.EnumerationSet.GetByValue(ToInt()).Value;
                        }
                        else
                        {
                            return IncompatibleTypes;
                        }
                    }
                    else
                    {
                        // Reached when neither payload is an AFEnumerationValue; both sides go
                        // through ToInt, and any failure there lands in the catch below.
                        lhsInt = ToInt();
                        rhsInt = rhs.ToInt();
                    }
                }
                return lhsInt.Value.CompareTo(rhsInt.Value);
            }
            catch (Exception)
            {
                // Any failure, such as a state with no enumeration set or a payload ToInt cannot
                // convert, counts as incompatible instead of throwing.
                return IncompatibleTypes;
            }
        }

        /// <summary>
        /// false orders before true, as in bool.CompareTo.
        /// </summary>
        internal int CompareBool(PEValue rhs)
        {
            bool lhsBool = (bool)_value;
            var rhsBool = (bool)rhs._value;
            return lhsBool.CompareTo(rhsBool);
        }

        /// <summary>
        /// The right-hand string is parsed through ToBool, so "TRUE" equals true; text that is not
        /// a boolean throws FormatException out of CompareTo.
        /// </summary>
        internal int CompareToBool(PEValue rhs)
        {
            bool lhsBool = (bool)_value;
            var rhsBool = rhs.ToBool();
            return lhsBool.CompareTo(rhsBool);
        }

        /// <summary>
        /// Mirror of CompareToBool: the left-hand string is parsed and the right-hand payload must
        /// be a bool.
        /// </summary>
        internal int CompareAsBool(PEValue rhs)
        {
            bool lhsBool = ToBool();
            var rhsBool = (bool)rhs._value;
            return lhsBool.CompareTo(rhsBool);
        }

        /// <summary>
        /// double.CompareTo orders NaN before every number and treats two NaNs as equal.
        /// </summary>
        internal int CompareDouble(PEValue rhs)
        {
            return _dbl.CompareTo(rhs._dbl);
        }

        /// <summary>
        /// Compares element by element and recurses into nested arrays. Different lengths, or any
        /// element that is not equal (even an incompatible one), give NotEqual, so arrays have
        /// equality but no ordering.
        /// </summary>
        internal int CompareToArray(PEValue rhs)
        {
            PEValue[] thisArray = ToArray();

            PEValue[] rhsArray = (PEValue[])rhs._value;

            if (thisArray.Length != rhsArray.Length)
            {
                return NotEqual;
            }

            for (int i = 0; i < thisArray.Length; i++)
            {
                if (thisArray[i].CompareTo(rhsArray[i]) != 0)
                {
                    return NotEqual;
                }
            }

            return LhsEqualsRhs;
        }

        /// <summary>
        /// Central dispatch on the pair of types. Numbers, intervals and times compare only with
        /// their own kind, except that a number also compares with an enumeration state through
        /// CompareAsInt. Strings compare with strings, parse as booleans against booleans, map onto
        /// enumeration states and otherwise fall back to text equality. Units compare as AF objects
        /// and arrays element by element. Other left-hand types compare by text, except
        /// UncomparableType and NoOutput, which never compare, and a null rhs ranks lower.
        /// </summary>
        internal int CompareTo(PEValue rhs)
        {
            if ((object)rhs == null) return LhsGreaterThanRhs;

            switch (_type)
            {
                case PELexClass.FLOAT:
                    switch (rhs._type)
                    {
                        case PELexClass.FLOAT:
                            return CompareDouble(rhs);
                        case PELexClass.ENUMERATION:
                            return CompareAsInt(rhs);
                    }
                    return IncompatibleTypes;

                case PELexClass.TIME_SPAN:
                    if (rhs._type == PELexClass.TIME_SPAN)
                        return CompareTimeSpan(rhs);
                    return IncompatibleTypes;

                case PELexClass.TIME:
                    if (rhs._type == PELexClass.TIME)
                        return CompareTime(rhs);
                    return IncompatibleTypes;

                case PELexClass.STR:
                    switch (rhs._type)
                    {
                        case PELexClass.STR:
                            return CompareString(rhs);
                        case PELexClass.BOOL:
                            // A string compared with a boolean is parsed as a boolean through
                            // ToBool.
                            return CompareAsBool(rhs);
                        case PELexClass.TIME:
                        case PELexClass.FLOAT:
                        case PELexClass.TIME_SPAN:
                            return IncompatibleTypes;
                        case PELexClass.ENUMERATION:
                            return CompareAsInt(rhs);
                        default:
                            // Other right-hand types, such as an exception or ID value, compare by
                            // text, so the result can only be a match or IncompatibleTypes.
                            return CompareAsString(rhs);
                    }

                case PELexClass.BOOL:
                    switch (rhs._type)
                    {
                        case PELexClass.BOOL:
                            return CompareBool(rhs);
                        case PELexClass.STR:
                            return CompareToBool(rhs);
                        default:
                            return IncompatibleTypes;
                    }

                case PELexClass.ENUMERATION:
                    switch (rhs._type)
                    {
                        case PELexClass.ENUMERATION:
                            return CompareEnumValue(rhs);
                        case PELexClass.STR:
                        case PELexClass.FLOAT:
                            return CompareAsInt(rhs);
                    }
                    return IncompatibleTypes;

                case PELexClass.UOM:
                    // Units are compared as AF objects; a non-unit rhs is incompatible.
                    return rhs._type == PELexClass.UOM ? ((AFObject) ToUom()).CompareTo(rhs._value) : IncompatibleTypes;

                case PELexClass.VALUEARRAY:
                    if (rhs._type == PELexClass.VALUEARRAY)
                        return CompareToArray(rhs);
                    return IncompatibleTypes;

                default:
                    switch (_type)
                    {
                        case UncomparableType:
                        case PELexClass.NoOutput:
                            return IncompatibleTypes;
                        default:
                            // Remaining left-hand types, such as ID, EXCEPTION or an unresolved
                            // value, compare by their text forms against any rhs.
                            return CompareAsString(rhs);
                    }
            }
        }

        /// <summary>
        /// Turns a comparison into a bool for the LT, LTEQ, GT and GTEQ tokens. Incompatible types
        /// throw ArgumentException, while NotEqual and any other operator token give false.
        /// </summary>
        internal bool CompareTo(PEValue rhs, int compareOper)
        {
            bool fResult = false;
            int compareResult = CompareTo(rhs);

            if (compareResult == IncompatibleTypes)
            {
                throw new ArgumentException($"Incompatible type comparison");
            }

            switch (compareOper)
            {
                case PELexClass.LT: // '<'
                    if (compareResult == LhsLessThanRhs)
                    {
                        fResult = true;
                    }
                    break;
                case PELexClass.LTEQ: // '≤'
                    if (compareResult == LhsEqualsRhs || compareResult == LhsLessThanRhs)
                    {
                        fResult = true;
                    }
                    break;
                case PELexClass.GT: // '>'
                    if (compareResult == LhsGreaterThanRhs)
                    {
                        fResult = true;
                    }
                    break;
                case PELexClass.GTEQ: // '≥'
                    if (compareResult == LhsEqualsRhs || compareResult == LhsGreaterThanRhs)
                    {
                        fResult = true;
                    }
                    break;
                default:
                    break;
            }
            return fResult;
        }

        #region Parsing

        /// <summary>
        /// Parses the string payload with AFTime.Parse and stores its UTC time as a TIME value. The
        /// overload below passes refTime to the parse as the reference time. Parse failures are not
        /// caught here.
        /// </summary>
        internal PEValue ParseToDateTime()
        {
            return new PEValue(AFTime.Parse((string) _value, null).UtcTime);
        }

        internal PEValue ParseToDateTime(AFTime refTime)
        {
            return new PEValue(AFTime.Parse((string)_value, refTime, null).UtcTime);
        }

        /// <summary>
        /// The string payload must be an interval expression that AFTimeSpan.Parse accepts;
        /// failures reach the caller.
        /// </summary>
        internal PEValue ParseToTimeSpan()
        {
            return new PEValue(AFTimeSpan.Parse((string) _value, null).ToTimeSpan());
        }
        #endregion

        #region UOM Conversion

        /// <summary>
        /// A null payload, or an enumeration state whose name is a system state, gives CalcFailed
        /// without any conversion attempt. Otherwise the value goes through AFValue.Convert from
        /// its own unit to the target unit, and the result keeps this value's timestamp and status
        /// minus DirtyUOM. toUOM must be a UOM value, since ToUom throws before the try block, and
        /// conversion failures become an InvalidOperationException value naming both units.
        /// </summary>
        internal PEValue ConvertUOM(PEValue toUOM)
        {
            if (Value == null)
            {
                return CalcFailed;
            }

            // The state's text is looked up by name in the system state set, so any state whose
            // name matches a system state is refused.
            if (_type == PELexClass.ENUMERATION && AFEnumerationSet.SystemStateSet[Value.ToString()] != null)
            {
                return CalcFailed;
            }

            PEValue convertedPEValue = null;
            UOM target = toUOM.ToUom();
            UOM source = _uom;
            try
            {
                AFValue temp = new AFValue(Value, source).Convert(target);
                // new PEValue(temp) reclassifies the converted payload and takes temp's unit, and
                // the initializer then puts back this value's timestamp and its status without
                // DirtyUOM.
                convertedPEValue = new PEValue(temp)
                {
                    _timeStamp = _timeStamp,
                    _status = _status & ~PEValueStatus.DirtyUOM
                };
            }
            catch (Exception ex)
            {
                return new PEValue(new InvalidOperationException(string.Format(Resources.P_CannotConvertUOM,
                    source == null ? string.Empty : source.ToString(), target, ex.Message), ex));
            }

            return convertedPEValue;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Removes the internal DirtyUOM bit and casts the remaining bits straight to
        /// AFValueStatus.
        /// </summary>
        private static AFValueStatus ConvertToAFValueStatus(PEValueStatus peValueStatus)
        {
            int quality = (int)peValueStatus & ~(int)PEValueStatus.DirtyUOM;
            peValueStatus = (PEValueStatus)quality;
            return (AFValueStatus)quality;
        }

        /// <summary>
        /// A null operand is reported with the ID token's text.
        /// </summary>
        private static string GetTypeString(PEValue peValue)
        {
            return IsNull(peValue) ? PELexClass.tokenToString(PELexClass.ID) : PELexClass.tokenToString(peValue._type);
        }

        /// <summary>
        /// Returns true when either operand is null, Bad or Questionable, and sets error to an
        /// error value or to NoOutput; error is null when it returns false.
        /// </summary>
        private static bool OperandsNullOrBad(PEValue lhs, PEValue rhs, String operation, out PEValue error)
        {
            error = null;

            if (IsNullOrBad(lhs) || IsNullOrBad(rhs))
            {
                error = CreateInvalidOperationPEValue(lhs, rhs, operation);
                return true;
            }
            return false;
        }

        private static bool OperandNullOrBad(PEValue lhs, string operation, out PEValue error)
        {
            error = null;
            if (IsNullOrBad(lhs))
            {
                error = CreateInvalidOperationPEValue(lhs, operation);
                return true;
            }
            return false;
        }

        private static PEValue CreateInvalidOperationPEValue(PEValue lhs, PEValue rhs, string operation)
        {
            // A NoOutput operand passes through instead of raising an error, unless the other side
            // is CalcFailed. NoOutput op X gives NoOutput for any X except CalcFailed, and
            // CalcFailed op NoOutput also gives NoOutput. The == and != used here are this class's
            // operators and return a PEValue, so ToBool turns them into a bool. A null argument is
            // never treated as NoOutput.
            if (!IsNull(lhs) && lhs.IsNoOutput && (rhs != CalcFailed).ToBool() || (lhs == CalcFailed).ToBool() && !IsNull(rhs) && rhs.IsNoOutput)
            {
                return NoOutput;
            }

            return new PEValue(new InvalidOperationException(string.Format("Invalid operation: [{0}] {1} [{2}]", GetTypeString(lhs), operation, GetTypeString(rhs))));
        }

        /// <summary>
        /// Unary form: a NoOutput operand passes through, and anything else becomes an
        /// InvalidOperationException value.
        /// </summary>
        private static PEValue CreateInvalidOperationPEValue(PEValue lhs, string operation)
        {
            if (!IsNull(lhs) && lhs.IsNoOutput)
            {
                return NoOutput;
            }

            return new PEValue(new InvalidOperationException(string.Format("Invalid operation: {0}[{1}]", operation, GetTypeString(lhs))));
        }

        /// <summary>
        /// Dividing ticks by 10^7 gives fractional seconds since the Unix epoch, so 1970-01-01
        /// 00:01:30.5 UTC is 905,000,000 ticks, or 90.5 seconds. ToUniversalTime treats
        /// Unspecified-kind input as local time.
        /// </summary>
        private static double TimeToUtcSeconds(DateTime time)
        {
            return time.ToUniversalTime().Subtract(PiTimeOffset).Ticks / 1E7;
        }

        /// <summary>
        /// A number is read as a count of seconds.
        /// </summary>
        private TimeSpan ToTimeSpan()
        {
            switch (_type)
            {
                case PELexClass.FLOAT: return TimeSpan.FromSeconds(_dbl);
                case PELexClass.TIME_SPAN: return (TimeSpan)_value;
                default:
                    throw new InvalidCastException($"Cannot convert {ToString()} to time span.");
            }
        }

        private DateTime ToLocalTime()
        {
            switch (_type)
            {
                case PELexClass.TIME: return ((DateTime)_value).ToLocalTime();
                default:
                    throw new InvalidCastException($"Cannot convert {ToString()} to local time.");
            }
        }

        private int CompareTimeSpan(PEValue rhs)
        {
            return ((TimeSpan) _value).CompareTo((TimeSpan) rhs._value);
        }

        /// <summary>
        /// Both sides are converted to UTC first, so values with different DateTimeKind still order
        /// by the actual instant.
        /// </summary>
        private int CompareTime(PEValue rhs)
        {
            return ((DateTime)_value).ToUniversalTime().CompareTo(((DateTime)rhs._value).ToUniversalTime());
        }

        /// <summary>
        /// Classifies a raw payload. NaN or infinite doubles and floats become the InvalidFloat
        /// system state with Bad status, and integral types and float widen to FLOAT. DateTime,
        /// AFTime and AFTimeSpan become UTC times or TimeSpan intervals, an AFValue is unwrapped
        /// recursively and passes on its status and unit, arrays become VALUEARRAY, and exceptions
        /// become EXCEPTION. Unmatched types such as decimal or char keep _value as given and leave
        /// _type unchanged.
        /// </summary>
        private void GetValueAndType(object value, AFTime? childItemTimeStamp = null, UOM childUOM = null)
        {
            _value = value;

            // A null payload is typed ID, which IsNullOrBad reads as absent.
            if (_value == null)
            {
                _type = PELexClass.ID;
                return;
            }

            var type = _value.GetType();
            var typeCode = System.Type.GetTypeCode(type);

            // If value is a NaN or an infinity, then it is not a number and must be tagged as a bad value
            if ((typeCode == TypeCode.Double && (double.IsNaN((double) _value) || double.IsInfinity((double) _value))) ||
                (typeCode == TypeCode.Single && (float.IsNaN(Convert.ToSingle(_value)) || float.IsInfinity(Convert.ToSingle(_value)))))
            {
                _type = PELexClass.ENUMERATION;
                _value = InvalidFloatEnumerationValue;
                _status = PEValueStatus.Bad;
                return;
            }
            switch (typeCode)
            {
                case TypeCode.Double:
                    _type = PELexClass.FLOAT;
                    _dbl = (double) _value;
                    return;

                case TypeCode.Single:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Byte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                    _type = PELexClass.FLOAT;
                    _dbl = Convert.ToDouble(_value);
                    return;

                case TypeCode.String:
                    _type = PELexClass.STR;
                    return;

                case TypeCode.Boolean:
                    _type = PELexClass.BOOL;
                    return;

                case TypeCode.DateTime:
                    _type = PELexClass.TIME;
                    _value = ((DateTime)value).ToUniversalTime();
                    return;

                default:
                    string typeName = type.Name;
                    // AF SDK types are matched by their type name, not by type identity.
                    switch (typeName)
                    {
                        case "AFEnumerationValue":
                            _type = PELexClass.ENUMERATION;
                            return;
                        case "AFTime":
                            _type = PELexClass.TIME;
                            _value = ((AFTime)_value).UtcTime;
                            return;
                        case "AFTimeSpan":
                            _type = PELexClass.TIME_SPAN;
                            _value = ((AFTimeSpan) _value).ToTimeSpan();
                            return;
                        case "TimeSpan":
                            _type = PELexClass.TIME_SPAN;
                            return;
                        case "AFValue":
                            var tempVal = (AFValue)_value;
                            _status = (PEValueStatus)tempVal.Status;
                            _uom = tempVal.UOM;
                            // The nested value inherits the timestamp but not childUOM, so the
                            // AFValue's own status and unit, set just above, stay in place.
                            GetValueAndType(tempVal.Value, childItemTimeStamp);
                            return;
                    }

                    if (type.IsArray)
                    {
                        // An array payload resets this value to a Good container with no unit or
                        // timestamp. The given unit and timestamp go to each element instead, and
                        // nested arrays recurse through the element constructor.
                        _uom = null;
                        _timeStamp = null;
                        _type = PELexClass.VALUEARRAY;
                        _status = PEValueStatus.Good;
                        _error = null;
                        _dbl = double.NaN;
                        var arr = (Array) _value;
                        var valArr = new PEValue[arr.Length];
                        int i = 0;
                        foreach (var item in arr)
                        {
                            valArr[i] = new PEValue(item, childUOM, false, childItemTimeStamp);
                            ++i;
                        }
                        
                        _value = valArr;

                    }
                    // An exception payload ends up as an EXCEPTION value with Bad status, which
                    // the operators reject as an operand.
                    if (_value is Exception)
                    {
                        _type = PELexClass.EXCEPTION;
                        _error = _value as Exception;
                        _value = _error;
                        _status = PEValueStatus.Bad;
                    }
                    return;
            }
        }

        /// <summary>
        /// Fractional seconds of the stored interval, so 90 minutes is 5400.
        /// </summary>
        private double IntervalToUtcSeconds()
        {
            return ((TimeSpan)_value).TotalSeconds;
        }

        private double TimeToUtcSeconds()
        {
            return TimeToUtcSeconds((DateTime)_value);
        }

        private void ValidateDouble()
        {
            // If the double returned by an operation is not a number, then it must be tagged as a bad value
            if (double.IsNaN(_dbl) || double.IsInfinity(_dbl))
            {
                // The value becomes EXCEPTION-typed, with the CalcFailed state as payload and a
                // NotFiniteNumberException as Error; _dbl keeps the non-finite number.
                _type = PELexClass.EXCEPTION;
                _value = CalcFailedEnumerationValue;
                _error = new NotFiniteNumberException();
                _status = PEValueStatus.Bad;
            }
        }

        #endregion

        /// <summary>
        /// Built from Value, so times show as local time, and from TimeStampAFTime, so an absent or
        /// non-AFTime timestamp shows as AFTime.MinValue.
        /// </summary>
        private string GetDebuggerDisplay()
        {
            var typeStr = PELexClass.tokenToString(_type);
            return String.Format(
                "Value:'{0}', TimeStamp:'{1}' Type:'{2}' IsGood:{3}",
                Value, TimeStampAFTime, typeStr, IsGood);
        }
                
    }
}
