/*
 * Float reading with an implied Good status and no additional info, holding only the value and its
 * UOM.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Measurement
{
    internal sealed class AFSimpleFloatMeasurement : AFSimpleStructMeasurement<float>
    {
        private readonly float _value;

        /// <summary>
        /// The UOM is stored without the SupportsUOM check that SetUOM makes.
        /// </summary>
        public AFSimpleFloatMeasurement(float value, UOM uom)
        {
            _value = value;
            ForceSetUOM(uom);
        }

        public override float Value => _value;

        /// <summary>
        /// Rounds half to even and throws OverflowException outside the Int32 range.
        /// </summary>
        public override int GetIntValue() => System.Convert.ToInt32(_value);

        public override float GetFloatValue() => _value;

        public override double GetDoubleValue() => _value;

        /// <summary>
        /// The converted double is narrowed back to float, which loses double precision, so the
        /// reading keeps its type.
        /// </summary>
        protected override AFMeasurement ConvertFromDouble(double doubleValue, UOM uom, AFValueStatus status, object additionalInfo)
            => AFMeasurementFactory.Create(System.Convert.ToSingle(doubleValue), uom, status, additionalInfo);

        /// <summary>
        /// A clone that needs another status or additional info moves up to AFFloatMeasurement with
        /// the same value and UOM.
        /// </summary>
        protected override AFStructMeasurement<float> CloneComplex(AFValueStatus newStatus, object newAdditionalInfo)
            => new AFFloatMeasurement(_value, newStatus, UOM, newAdditionalInfo);
    }
}
