/*
 * Float reading that carries a status and additional info besides its UOM. AFMeasurementFactory
 * picks it over AFSimpleFloatMeasurement when the status isn't exactly Good or additional info is
 * present.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Measurement
{
    internal sealed class AFFloatMeasurement : AFStructMeasurement<float>
    {
        public AFFloatMeasurement(float value, AFValueStatus status, UOM uom, object additionalInfo)
            : base(value, status, uom, additionalInfo) { }

        /// <summary>
        /// Rounds half to even and throws OverflowException outside the Int32 range.
        /// </summary>
        public override int GetIntValue() => System.Convert.ToInt32(Value);

        public override float GetFloatValue() => Value;

        public override double GetDoubleValue() => Value;

        /// <summary>
        /// The converted double is narrowed back to float so the reading keeps its original type,
        /// at the cost of double precision.
        /// </summary>
        protected override AFMeasurement ConvertFromDouble(double doubleValue, UOM uom, AFValueStatus status, object additionalInfo)
            => AFMeasurementFactory.Create(System.Convert.ToSingle(doubleValue), uom, status, additionalInfo);

        /// <summary>
        /// The base CloneWith calls this for a Good status with no info, which drops the value to
        /// AFSimpleFloatMeasurement.
        /// </summary>
        protected override AFSimpleStructMeasurement<float> CloneSimple()
            => new AFSimpleFloatMeasurement(Value, UOM);

        protected override AFStructMeasurement<float> CloneComplex(AFValueStatus newStatus, object newAdditionalInfo)
            => new AFFloatMeasurement(Value, newStatus, UOM, newAdditionalInfo);
    }
}
