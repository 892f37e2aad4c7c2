/*
 * Double reading with an implied Good status and no additional info, holding only the value and
 * its UOM.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Measurement
{
    internal sealed class AFSimpleDoubleMeasurement : AFSimpleStructMeasurement<double>
    {
        private readonly double _value;

        /// <summary>
        /// The UOM is stored without the SupportsUOM check that SetUOM makes.
        /// </summary>
        public AFSimpleDoubleMeasurement(double value, UOM uom)
        {
            _value = value;
            ForceSetUOM(uom);
        }

        public override double Value => _value;

        /// <summary>
        /// Rounds half to even, so 2.5 gives 2. It throws OverflowException outside the Int32
        /// range.
        /// </summary>
        public override int GetIntValue() => System.Convert.ToInt32(_value);

        public override float GetFloatValue() => System.Convert.ToSingle(_value);

        public override double GetDoubleValue() => _value;

        /// <summary>
        /// Conversion results stay double. The factory picks the simple or the full class from the
        /// status.
        /// </summary>
        protected override AFMeasurement ConvertFromDouble(double doubleValue, UOM uom, AFValueStatus status, object additionalInfo)
            => AFMeasurementFactory.Create(doubleValue, uom, status, additionalInfo);

        /// <summary>
        /// A clone that needs another status or additional info moves up to AFDoubleMeasurement
        /// with the same value and UOM.
        /// </summary>
        protected override AFStructMeasurement<double> CloneComplex(AFValueStatus newStatus, object newAdditionalInfo)
            => new AFDoubleMeasurement(_value, newStatus, UOM, newAdditionalInfo);
    }
}
