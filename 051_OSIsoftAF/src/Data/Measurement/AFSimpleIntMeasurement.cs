/*
 * Int reading with an implied Good status and no additional info, holding only the value and its
 * UOM.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Measurement
{
    internal sealed class AFSimpleIntMeasurement : AFSimpleStructMeasurement<int>
    {
        private readonly int _value;

        /// <summary>
        /// The UOM is stored without the SupportsUOM check that SetUOM makes.
        /// </summary>
        public AFSimpleIntMeasurement(int value, UOM uom)
        {
            _value = value;
            ForceSetUOM(uom);
        }

        public override int Value => _value;

        public override int GetIntValue() => _value;

        public override float GetFloatValue() => _value;

        public override double GetDoubleValue() => _value;

        /// <summary>
        /// The converted double is rounded back to int. For example, 7 in converted to cm gives
        /// 17.78, which becomes 18.
        /// </summary>
        protected override AFMeasurement ConvertFromDouble(double doubleValue, UOM uom, AFValueStatus status, object additionalInfo)
            => AFMeasurementFactory.Create(System.Convert.ToInt32(doubleValue), uom, status, additionalInfo);

        /// <summary>
        /// A clone that needs another status or additional info moves up to AFIntMeasurement with
        /// the same value and UOM.
        /// </summary>
        protected override AFStructMeasurement<int> CloneComplex(AFValueStatus newStatus, object newAdditionalInfo)
            => new AFIntMeasurement(_value, newStatus, UOM, newAdditionalInfo);
    }
}
