/*
 * Holds any value outside the struct classes under an implied Good status with no additional info.
 * String values can be converted between units by parsing, and enumeration values convert to int
 * readings. It moves up to AFObjectMeasurement once a clone needs another status or info.
 */
using System;
using System.Globalization;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Measurement
{
    internal sealed class AFSimpleObjectMeasurement : AFSimpleMeasurement
    {
        private readonly object _value;

        /// <summary>
        /// SetUOM drops the UOM for types that can't carry one. DataTable values are copied.
        /// </summary>
        public AFSimpleObjectMeasurement(object value, UOM uom)
        {
            _value = ConvertObjectValue(value);
            SetUOM(uom);
        }

        public override object ObjectValue => _value;

        protected override void GetDoubleAndUOM(UOM convertToUOM, out double doubleValue, out UOM valueUOM)
        {
            // A string value is parsed with the target UOM's database and the current culture into
            // a number and its own unit. Otherwise the base reads the value as a double.
            if (UOM.ConvertString(convertToUOM.Database, _value as string, CultureInfo.CurrentCulture, out doubleValue, out valueUOM))
            {
                return;
            }
            base.GetDoubleAndUOM(convertToUOM, out doubleValue, out valueUOM);
        }

        protected override AFMeasurement ConvertFromDouble(double doubleValue, UOM uom, AFValueStatus status, object additionalInfo)
        {
            if (Type == typeof(AFEnumerationValue))
            {
                // Enumeration values become int readings rounded by Convert.ToInt32. Other types
                // return null, which leads to the fallback in ConvertToUOM.
                return AFMeasurementFactory.Create(Convert.ToInt32(doubleValue), uom, Status, additionalInfo);
            }
            return base.ConvertFromDouble(doubleValue, uom, status, additionalInfo);
        }

        /// <summary>
        /// A Good status with no info stays simple and returns this unless a DataTable copy
        /// produced a new value. Any other status or info moves up to AFObjectMeasurement.
        /// </summary>
        public override AFMeasurement CloneWith(AFValueStatus newStatus, object newAdditionalInfo)
        {
            var value = ConvertObjectValue(_value);
            if (IsSimple(newStatus, newAdditionalInfo))
            {
                return (value == _value) ? this : new AFSimpleObjectMeasurement(value, UOM);
            }
            return new AFObjectMeasurement(value, newStatus, UOM, newAdditionalInfo);
        }
    }
}
