/*
 * Holds any value that the struct classes don't cover, such as strings, enumeration values,
 * exceptions, DataTables and other primitives, together with a status, UOM and additional info.
 * String values can be converted between units by parsing them into a number and a unit.
 * Enumeration values convert to int readings.
 */
using System;
using System.Globalization;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Measurement
{
    internal sealed class AFObjectMeasurement : AFMeasurement
    {
        private readonly object _value;
        private readonly AFValueStatus _status;
        private readonly object _additionalInfo;

        /// <summary>
        /// The UOM goes through SetUOM, so it is dropped for types that can't carry one. DataTable
        /// values are copied.
        /// </summary>
        public AFObjectMeasurement(object value, AFValueStatus status, UOM uom, object additionalInfo)
        {
            _value = ConvertObjectValue(value);
            _status = status;
            _additionalInfo = additionalInfo;
            SetUOM(uom);
        }

        public override object ObjectValue => _value;

        public override AFValueStatus Status => _status;

        public override object AdditionalInfo => _additionalInfo;

        protected override void GetDoubleAndUOM(UOM convertToUOM, out double doubleValue, out UOM valueUOM)
        {
            // A string value is parsed with the target UOM's database and the current culture into
            // a number and the unit found in it. That unit then becomes the source of the
            // conversion. Otherwise the base reads the value as a double.
            if (UOM.ConvertString(convertToUOM.Database, _value as string, CultureInfo.CurrentCulture, out doubleValue, out valueUOM))
            {
                return;
            }
            base.GetDoubleAndUOM(convertToUOM, out doubleValue, out valueUOM);
        }

        protected override AFMeasurement ConvertFromDouble(double doubleValue, UOM uom, AFValueStatus status, object additionalInfo)
        {
            // An enumeration value converted through a UOM becomes an int reading, rounded by
            // Convert.ToInt32. Other types return null, so ConvertToUOM uses its fallback.
            if (Type == typeof(AFEnumerationValue))
            {
                return AFMeasurementFactory.Create(Convert.ToInt32(doubleValue), uom, Status, additionalInfo);
            }
            return base.ConvertFromDouble(doubleValue, uom, status, additionalInfo);
        }

        /// <summary>
        /// A Good status with no info moves down to AFSimpleObjectMeasurement. Otherwise this is
        /// returned when nothing changed. A DataTable value gets a fresh copy, which never equals
        /// the old reference, so it always yields a new reading.
        /// </summary>
        public override AFMeasurement CloneWith(AFValueStatus newStatus, object newAdditionalInfo)
        {
            var value = ConvertObjectValue(_value);
            if (IsSimple(newStatus, newAdditionalInfo))
            {
                return new AFSimpleObjectMeasurement(value, UOM);
            }
            return (newStatus == _status && newAdditionalInfo == _additionalInfo && value == _value) ?
                this : new AFObjectMeasurement(value, newStatus, UOM, newAdditionalInfo);
        }
    }
}
