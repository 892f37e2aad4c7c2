/*
 * Base for full readings of a numeric struct type T that carry a status, a UOM and additional
 * info. The value can never be null, an array, DBNull, an exception or an AF object, so those
 * checks are sealed to constant answers and need no inspection of the value. CloneWith switches
 * between a simple reading from CloneSimple and a full copy from CloneComplex, both supplied for
 * each T.
 */
using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Measurement
{
    internal abstract class AFStructMeasurement<T> : AFMeasurement
        where T : struct
    {
        /// <summary>
        /// Computed once for each closed generic type. For example, T = double gives
        /// TypeCode.Double.
        /// </summary>
        private static readonly TypeCode _typeCode = Type.GetTypeCode(typeof (T));

        private readonly T _value;
        private readonly AFValueStatus _status;
        private readonly object _additionalInfo;

        public AFStructMeasurement(T value, AFValueStatus status, UOM uom, object additionalInfo)
        {
            _value = value;
            _status = status;
            _additionalInfo = additionalInfo;

            // Same effect as SetUOM here, because SupportsUOM is always true.
            ForceSetUOM(uom);
        }

        /// <summary>
        /// Boxes the value on every read. Value returns the unboxed T.
        /// </summary>
        public sealed override object ObjectValue => _value;

        public T Value => _value;

        public sealed override bool IsValueNull => false;

        public sealed override bool IsValueArray => false;

        public sealed override bool IsValueDBNull => false;

        public sealed override bool IsValueException => false;

        public sealed override bool SupportsUOM => true;

        /// <summary>
        /// Conversion is never skipped, even for a Bad reading, because the value is always a
        /// number.
        /// </summary>
        protected override bool SkipUOMConversion => false;

        public sealed override Type Type => typeof (T);

        public sealed override TypeCode TypeCode => _typeCode;

        /// <summary>
        /// Uses IsAssignableFrom, so base types and interfaces also match. For T = int,
        /// typeof(object) gives true and typeof(long) gives false.
        /// </summary>
        public sealed override bool IsValueInstanceOfType(Type type)
        {
            if (type == null)
            {
                return false;
            }
            return type.IsAssignableFrom(typeof (T));
        }

        public sealed override AFValueStatus Status => _status;

        public sealed override object AdditionalInfo => _additionalInfo;

        /// <summary>
        /// A Good status with no info goes to the simple class. An unchanged status and info return
        /// this, and anything else gets a full copy.
        /// </summary>
        public sealed override AFMeasurement CloneWith(AFValueStatus newStatus, object newAdditionalInfo)
        {
            return IsSimple(newStatus, newAdditionalInfo) ? CloneSimple() :
                ((newStatus == _status) && (newAdditionalInfo == _additionalInfo)) ? this : CloneComplex(newStatus, newAdditionalInfo);
        }

        /// <summary>
        /// Validation is skipped because a struct value can't be a deleted AFObject.
        /// </summary>
        public sealed override AFMeasurement CloneWithValidation() => this;

        /// <summary>
        /// Unlike the base, this ignores status. Conversion is needed when the type differs from a
        /// non-object desired type, when the UOM differs, or when a qualifier is given.
        /// </summary>
        public sealed override bool NeedsConversion(Type desiredType, UOM desiredUOM, bool needTypeCheck, bool hasDesiredTypeQualifier)
            => (((needTypeCheck && desiredType != typeof (T)) || (AFObject)UOM != (AFObject)desiredUOM) || hasDesiredTypeQualifier);

        public sealed override bool TryGetValue(out AFEnumerationValue enumerationValue)
        {
            enumerationValue = null;
            return false;
        }

        public sealed override bool TryGetValue(out AFObject afObject)
        {
            afObject = null;
            return false;
        }

        protected sealed override bool TryGetValueHashCode(out int hashCode)
        {
            // Always contributes the value's hash, including for 0, because a struct value is
            // never null.
            T t = _value;
            hashCode = t.GetHashCode();
            return true;
        }

        protected abstract AFSimpleStructMeasurement<T> CloneSimple();

        protected abstract AFStructMeasurement<T> CloneComplex(AFValueStatus newStatus, object newAdditionalInfo);
    }
}
