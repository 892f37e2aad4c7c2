/*
 * Double reading that carries a status and additional info besides its UOM. AFMeasurementFactory
 * picks it over AFSimpleDoubleMeasurement when the status isn't exactly Good or additional info is
 * present.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data.Measurement
{
    internal sealed class AFDoubleMeasurement : AFStructMeasurement<double>
    {
        public AFDoubleMeasurement(double value, AFValueStatus status, UOM uom, object additionalInfo)
            : base(value, status, uom, additionalInfo) { }

        /// <summary>
        /// Convert.ToInt32 rounds half to even, so 2.5 gives 2 and 3.5 gives 4. It throws
        /// OverflowException outside the Int32 range.
        /// </summary>
        public override int GetIntValue() => System.Convert.ToInt32(Value);

        public override float GetFloatValue() => System.Convert.ToSingle(Value);

        public override double GetDoubleValue() => Value;

        /// <summary>
        /// UOM conversion keeps the result as a double. The factory decides between the simple and
        /// the full class.
        /// </summary>
        protected override AFMeasurement ConvertFromDouble(double doubleValue, UOM uom, AFValueStatus status, object additionalInfo)
            => AFMeasurementFactory.Create(doubleValue, uom, status, additionalInfo);

        /// <summary>
        /// The base CloneWith calls this when the new status is Good with no info, which moves the
        /// value down to the lighter simple class.
        /// </summary>
        protected override AFSimpleStructMeasurement<double> CloneSimple()
            => new AFSimpleDoubleMeasurement(Value, UOM);

        protected override AFStructMeasurement<double> CloneComplex(AFValueStatus newStatus, object newAdditionalInfo)
            => new AFDoubleMeasurement(Value, newStatus, UOM, newAdditionalInfo);
    }
}
