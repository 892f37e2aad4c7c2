/*
 * Chooses the concrete reading class for a value. Boxed float, double and int values go to the
 * struct classes. Delayed values are wrapped without being evaluated. Any other value goes to the
 * object classes after a UOM its type can't carry has been dropped or rejected. Every path picks
 * the lighter simple class when the status is exactly Good and there is no additional info.
 */
using System;
using System.Runtime.CompilerServices;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Measurement
{
    internal static class AFMeasurementFactory
    {
        public static AFMeasurement Create(float value, UOM uom, AFValueStatus status = AFValueStatus.Good, object additionalInfo = null)
        {
            if (AFMeasurement.IsSimple(status, additionalInfo))
            {
                return new AFSimpleFloatMeasurement(value, uom);
            }
            return new AFFloatMeasurement(value, status, uom, additionalInfo);
        }

        public static AFMeasurement Create(double value, UOM uom, AFValueStatus status = AFValueStatus.Good, object additionalInfo = null)
        {
            if (AFMeasurement.IsSimple(status, additionalInfo))
            {
                return new AFSimpleDoubleMeasurement(value, uom);
            }
            return new AFDoubleMeasurement(value, status, uom, additionalInfo);
        }

        public static AFMeasurement Create(int value, UOM uom, AFValueStatus status = AFValueStatus.Good, object additionalInfo = null)
        {
            if (AFMeasurement.IsSimple(status, additionalInfo))
            {
                return new AFSimpleIntMeasurement(value, uom);
            }
            return new AFIntMeasurement(value, status, uom, additionalInfo);
        }

        /// <summary>
        /// An error always becomes a Bad reading with no UOM.
        /// </summary>
        public static AFMeasurement Create(Exception error, object additionalInfo = null)
        {
            return new AFObjectMeasurement(error, AFValueStatus.Bad, null, additionalInfo);
        }

        public static AFMeasurement Create(object value, UOM uom, AFValueStatus status = AFValueStatus.Good,
                                           object additionalInfo = null, bool throwIfInvalid = false)
        {
            // Only Single, Double and Int32 are unboxed here. Other primitives such as long or
            // bool fall through to the object path below.
            Type valueType = value?.GetType();
            if (valueType != null && valueType.IsPrimitive)
            {
                switch (Type.GetTypeCode(valueType))
                {
                    case TypeCode.Single:
                        return Create((float) value, uom, status, additionalInfo);
                    case TypeCode.Double:
                        return Create((double) value, uom, status, additionalInfo);
                    case TypeCode.Int32:
                        return Create((int) value, uom, status, additionalInfo);
                }
            }

            // The delayed value isn't evaluated here. Its UOM is checked only later, when
            // AFDelayedMeasurement passes the evaluated value back through this method with
            // throwIfInvalid false.
            var value1 = value as AFValue.AFValueDelayed;
            if (value1 != null)
            {
                return new AFDelayedMeasurement(value1, status, uom);
            }

            // A Good value of a type that can't carry a UOM throws InvalidCastException when
            // throwIfInvalid is true. Otherwise the UOM is dropped without error.
            if (uom != null && !AFAttributeTemplate.TypeSupportsUOM(valueType))
            {
                AFMeasurement.ValidateUOMForValue(value, valueType, status.IsGood(), throwIfInvalid);
                uom = null;
            }

            if (AFMeasurement.IsSimple(status, additionalInfo))
            {
                return new AFSimpleObjectMeasurement(value, uom);
            }
            return new AFObjectMeasurement(value, status, uom, additionalInfo);
        }
    }
}
