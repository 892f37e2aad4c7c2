/*
 * Abstract reading that pairs a value with a status, a unit of measure and optional additional
 * info, and builds unit conversion, cloning and hashing on a few abstract members. Subclasses
 * supply Status, ObjectValue, AdditionalInfo and CloneWith. Numeric subclasses also override the
 * getters and ConvertFromDouble so that a conversion can keep the original numeric type.
 * ConvertToUOM reads the value as a double through GetDoubleAndUOM, converts it with the target
 * UOM and rebuilds a reading through AFMeasurementFactory. The UOM field is set in subclass
 * constructors and in shallow clones made by CloneWith(UOM).
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Properties;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Measurement
{
    // ReSharper disable once InconsistentNaming
    internal abstract class AFMeasurement
    {
        /// <summary>
        /// A private object whose reference serves as the additional info of VirtualNoData and
        /// belongs to no other object.
        /// </summary>
        private static object _virtualNoDataAdditionalInfo = new object();
        public static AFMeasurement VirtualNoData { get; } = new AFObjectMeasurement(AFEnumerationSet.GetBySystemStateCode(AFSystemStateCode.NoData), AFValueStatus.Bad, null, _virtualNoDataAdditionalInfo);

        /// <summary>
        /// Shared Good reading with a null value and no UOM.
        /// </summary>
        public static AFMeasurement Empty = new AFSimpleObjectMeasurement(null, null);
        private UOM _uom;

        /// <summary>
        /// Builds a new Bad reading on every access. Its value is the resource message, not an
        /// exception.
        /// </summary>
        public static AFMeasurement NotEnoughDataForSummary => new AFObjectMeasurement(Resources.ERR_SUMMARY_NotEnoughValues, AFValueStatus.Bad, null, null);

        public abstract AFValueStatus Status { get; }

        public virtual bool IsGood => Status.IsGood();

        public virtual object RawObjectValue => ObjectValue;

        public abstract object ObjectValue { get; }

        public UOM UOM => _uom;

        public abstract object AdditionalInfo { get; }

        public abstract AFMeasurement CloneWith(AFValueStatus newStatus, object newAdditionalInfo);

        public virtual bool IsValueNull => RawObjectValue == null;

        public virtual bool IsValueArray => Type != null && Type.IsArray;

        public virtual bool IsValueDBNull => RawObjectValue == DBNull.Value;

        public virtual bool IsValueException => RawObjectValue is Exception;

        public virtual bool SupportsUOM => AFAttributeTemplate.TypeSupportsUOM(Type);

        /// <summary>
        /// Null values are never converted. Non-Good readings are not converted either when their
        /// type can't carry a UOM.
        /// </summary>
        protected virtual bool SkipUOMConversion => IsValueNull || (!IsGood && !SupportsUOM);

        /// <summary>
        /// Translates the arguments for the overload below. A desired type of typeof(object) turns
        /// off the type check, and any non-null qualifier forces a conversion.
        /// </summary>
        public bool NeedsConversion(Type desiredType, object desiredTypeQualifier, UOM desiredUOM)
        {
            bool needTypeCheck = (desiredType != typeof(object));
            bool hasDesiredTypeQualifier = desiredTypeQualifier != null;
            return NeedsConversion(desiredType, desiredUOM, needTypeCheck, hasDesiredTypeQualifier);
        }

        /// <summary>
        /// Conversion is considered only for Good readings or for types that carry a UOM. In that
        /// case it is needed when the value is null, the type differs from a non-object desired
        /// type, the UOMs differ, or a type qualifier is given.
        /// </summary>
        public virtual bool NeedsConversion(Type desiredType, UOM desiredUOM, bool desiredTypeIsNotObject, bool hasDesiredTypeQualifier)
            => ((IsGood || SupportsUOM) && ((IsValueNull
                                                || (desiredTypeIsNotObject && desiredType != Type)
                                                || (AFObject)UOM != (AFObject)desiredUOM)
                                            || hasDesiredTypeQualifier));

        public AFMeasurement ConvertToUOM(UOM convertToUOM, bool retainAdditionalInfo, bool tryConvertToOriginalType)
        {
            // No conversion is needed in this branch. The method returns this when additional info
            // is kept, otherwise a clone with the same status and no info.
            if (convertToUOM == null || ReferenceEquals(convertToUOM, UOM) || SkipUOMConversion)
            {
                return retainAdditionalInfo ? this : CloneWith(Status, null);
            }

            double doubleValue;
            UOM valueUOM;
            // A double in cm converted to m shows the path: GetDoubleAndUOM yields 100 and cm, and
            // ConvertValue then yields 1. For parsed strings the source unit can differ from this
            // reading's UOM.
            GetDoubleAndUOM(convertToUOM, out doubleValue, out valueUOM);
            doubleValue = convertToUOM.ConvertValue(doubleValue, valueUOM);

            object additionalInfo = retainAdditionalInfo ? AdditionalInfo : null;
            if (!tryConvertToOriginalType)
            {
                // The result is always a double reading.
                return AFMeasurementFactory.Create(doubleValue, convertToUOM, Status, additionalInfo);
            }

            // Numeric and enumeration subclasses return a reading here. The base returns null,
            // which falls through to the steps below.
            var result = ConvertFromDouble(doubleValue, convertToUOM, Status, additionalInfo);
            if (result != null)
            {
                return result;
            }

            // A type that can't carry a UOM, such as a parsed string, isn't rebuilt in its own
            // type, so the result stays a double.
            if (!SupportsUOM)
            {
                return AFMeasurementFactory.Create(doubleValue, convertToUOM, Status, additionalInfo);
            }

            // ChangeType brings the double back to the value's own type using the current culture.
            // It throws if that type has no conversion from double.
            var convertedValue = Convert.ChangeType(doubleValue, Type, CultureInfo.CurrentCulture);
            return AFMeasurementFactory.Create(convertedValue, convertToUOM, Status, additionalInfo);
        }

        public double GetDoubleValue(UOM convertToUOM)
        {
            if (convertToUOM == null || ReferenceEquals(convertToUOM, UOM) || IsValueNull)
            {
                return GetDoubleValue();
            }

            GetDoubleAndUOM(convertToUOM, out double doubleValue, out UOM valueUOM);

            return convertToUOM.ConvertValue(doubleValue, valueUOM);
        }

        /// <summary>
        /// Any failure to read the value as a double is rethrown as InvalidCastException, naming
        /// the value and the target UOM and keeping the original as the inner exception.
        /// </summary>
        protected virtual void GetDoubleAndUOM(UOM convertToUOM, out double doubleValue, out UOM valueUOM)
        {
            try
            {
                doubleValue = GetDoubleValue();
                valueUOM = UOM;
            }
            catch (Exception ex)
            {
                throw new InvalidCastException(AFSupport.FormatString(Resources.ERR_CONVERT_TODOUBLE, ObjectValue, convertToUOM.Name), ex);
            }
        }

        /// <summary>
        /// The base can't keep the original type, so it returns null and ConvertToUOM uses its
        /// fallback.
        /// </summary>
        protected virtual AFMeasurement ConvertFromDouble(double doubleValue, UOM uom, AFValueStatus status, object additionalInfo) => null;

        public virtual Type Type => ObjectValue?.GetType();

        /// <summary>
        /// A null value gives a null Type, for which Type.GetTypeCode returns TypeCode.Empty.
        /// </summary>
        public virtual TypeCode TypeCode => Type.GetTypeCode(Type);

        /// <summary>
        /// A null type matches only a null value. A null value matches any reference type or
        /// Nullable&lt;T&gt; but no other value type, so int? matches and int doesn't.
        /// </summary>
        public virtual bool IsValueInstanceOfType(Type type)
        {
            if (type == null)
            {
                return IsValueNull;
            }
            if (IsValueNull)
            {
                return type.IsValueType ? (Nullable.GetUnderlyingType(type) != null) : true;
            }
            return type.IsInstanceOfType(ObjectValue);
        }

        /// <summary>
        /// Returns false for a null value, so GetHashCode leaves the value out instead of mixing in
        /// 0.
        /// </summary>
        protected virtual bool TryGetValueHashCode(out int hashCode)
        {
            object objectValue = ObjectValue;
            if (objectValue == null)
            {
                hashCode = 0;
                return false;
            }
            hashCode = objectValue.GetHashCode();
            return true;
        }

        /// <summary>
        /// Throws only when the reading is Good and throwIfInvalid is set. In every other case it
        /// returns, and callers then leave the reading without a UOM.
        /// </summary>
        public static void ValidateUOMForValue(object value, Type valueType, bool isGoodStatus, bool throwIfInvalid)
        {
            if (isGoodStatus && throwIfInvalid)
            {
                throw new InvalidCastException(AFSupport.FormatString(Resources.ERR_CANNOT_SPECIFY_UOM, value, valueType));
            }
        }

        /// <summary>
        /// Returns this when the UOM is the same reference. A reading with no UOM whose type can't
        /// carry one is returned as is, after ValidateUOMForValue may throw. Otherwise a shallow
        /// copy receives the UOM through SetUOM.
        /// </summary>
        public AFMeasurement CloneWith(UOM uom, bool throwIfInvalid)
        {
            if (ReferenceEquals(_uom, uom))
            {
                return this;
            }
            if (_uom == null && !SupportsUOM)
            {
                ValidateUOMForValue(ObjectValue, Type, IsGood, throwIfInvalid);
                return this;
            }
            return CloneWith(uom);
        }

        /// <summary>
        /// Sets the UOM only for value types that can carry one. Otherwise the UOM is dropped
        /// without error.
        /// </summary>
        protected void SetUOM(UOM uom)
        {
            if (SupportsUOM)
            {
                ForceSetUOM(uom);
            }
        }

        protected void ForceSetUOM(UOM uom) => _uom = uom;

        private AFMeasurement CloneWith(UOM uom)
        {
            // MemberwiseClone copies every field of the subclass shallowly, so only the UOM
            // differs in the copy.
            var measurement = (AFMeasurement) MemberwiseClone();
            measurement.SetUOM(uom);
            return measurement;
        }

        /// <summary>
        /// Clears the IsNew flag and the substatus bits and drops additional info. That can let
        /// subclasses return a simple reading.
        /// </summary>
        public AFMeasurement CloneWithoutStatusInfoForInterpolatedValue()
            => CloneWith(Status & ~(AFValueStatus.IsNew | AFValueStatus.SubstatusMask), null);

        public static bool ValidateAndUpdateValue(ref object value, ref AFValueStatus status)
        {
            bool valueChanged = false;
            // A value that is a deleted AFObject is replaced by null, and XOR toggles the Good
            // bits of the status, so a Good status loses them.
            if (value is AFObject && ((AFObject) value).IsDeleted)
            {
                value = null;
                status ^= AFValueStatus.Good;
                valueChanged = true;
            }
            return valueChanged;
        }

        /// <summary>
        /// Returns this unless validation changed the value. In that case a new reading is built
        /// from the cleared value and the toggled status.
        /// </summary>
        public virtual AFMeasurement CloneWithValidation()
        {
            object value = ObjectValue;
            AFValueStatus status = Status;
            return ValidateAndUpdateValue(ref value, ref status) ?
                AFMeasurementFactory.Create(value, UOM, status, AdditionalInfo) : this;
        }

        // ReSharper disable once InconsistentNaming
        public virtual bool TryGetValue(out AFEnumerationValue enumerationValue)
        {
            enumerationValue = ObjectValue as AFEnumerationValue;
            return enumerationValue != null;
        }

        public virtual bool TryGetValue(out AFObject afObject)
        {
            afObject = ObjectValue as AFObject;
            return afObject != null;
        }

        /// <summary>
        /// These convert ObjectValue with the current culture, so a string such as "1,5" parses
        /// differently per culture. Numeric subclasses override them.
        /// </summary>
        public virtual int GetIntValue() => Convert.ToInt32(ObjectValue, CultureInfo.CurrentCulture);

        public virtual float GetFloatValue() => Convert.ToSingle(ObjectValue, CultureInfo.CurrentCulture);

        public virtual double GetDoubleValue() => Convert.ToDouble(ObjectValue, CultureInfo.CurrentCulture);

        [DebuggerStepThrough]
        public override int GetHashCode()
        {
            // Status is always hashed. UOM, additional info and value are mixed in only when
            // present, so null parts are skipped rather than hashed as 0.
            int hashCode = Status.GetHashCode();
            if (UOM != null)
            {
                hashCode = AFSupport.CombineHashCodes(hashCode, UOM.GetHashCode());
            }
            if (AdditionalInfo != null)
            {
                hashCode = AFSupport.CombineHashCodes(hashCode, AdditionalInfo.GetHashCode());
            }
            if (TryGetValueHashCode(out int h2))
            {
                hashCode = AFSupport.CombineHashCodes(hashCode, h2);
            }
            return hashCode;
        }

        /// <summary>
        /// DataTable values are copied with DataTable.Copy so that each reading owns its own table.
        /// Other values keep the same reference.
        /// </summary>
        protected static object ConvertObjectValue(object newValue)
        {
            var dataTable = newValue as DataTable;
            return dataTable != null ? dataTable.Copy() : newValue;
        }

        /// <summary>
        /// The simple subclasses can hold only a Good status with no additional info. The factory
        /// and the clone methods use this test to choose them.
        /// </summary>
        public static bool IsSimple(AFValueStatus status, object additionalInfo) => status == AFValueStatus.Good && additionalInfo == null;
    }
}
