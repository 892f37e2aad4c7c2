/*
 * Int reading that carries a status and additional info besides its UOM. AFMeasurementFactory
 * picks it over AFSimpleIntMeasurement when the status isn't exactly Good or additional info is
 * present.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Measurement
{
    internal sealed class AFIntMeasurement : AFStructMeasurement<int>
    {
        public AFIntMeasurement(int value, AFValueStatus status, UOM uom, object additionalInfo)
            : base(value, status, uom, additionalInfo) { }

        public override int GetIntValue() => Value;

        public override float GetFloatValue() => Value;

        public override double GetDoubleValue() => Value;

        /// <summary>
        /// The converted double is rounded back to int. For example, 10 ft converted to m gives
        /// 3.048, which becomes 3.
        /// </summary>
        protected override AFMeasurement ConvertFromDouble(double doubleValue, UOM uom, AFValueStatus status, object additionalInfo)
            => AFMeasurementFactory.Create(System.Convert.ToInt32(doubleValue), uom, status, additionalInfo);

        /// <summary>
        /// The base CloneWith calls this for a Good status with no info, which drops the value to
        /// AFSimpleIntMeasurement.
        /// </summary>
        protected override AFSimpleStructMeasurement<int> CloneSimple()
            => new AFSimpleIntMeasurement(Value, UOM);

        protected override AFStructMeasurement<int> CloneComplex(AFValueStatus newStatus, object newAdditionalInfo)
            => new AFIntMeasurement(Value, newStatus, UOM, newAdditionalInfo);
    }
}
