/*
 * Base converter for values that can only be grouped by distinct value, not measured or ordered.
 * Its flags report discrete support only. Every operation that needs a number, a unit, a range or
 * an ordering throws NotSupportedException, with a message naming the types involved. Only
 * building a good-status measurement and validity checks succeed. The comparable converters derive
 * from it and override just the comparison members to add ordering.
 */
using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data.Aggregate;
using OSIsoft.AF.Data.Measurement;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data
{
    internal class DiscreteConverter<TValue> : ValueConverter<TValue>
    {
        public override bool IsDiscreteSupported
        {
            get { return true; }
        }

        public override bool IsComparisonSupported
        {
            get { return false; }
        }

        public override bool IsNumericSupported
        {
            get { return false; }
        }

        public override bool IsAbsolute
        {
            get { return false; }
        }

        public override AFMeasurement CreateFromDouble(double value, UOM uom = null)
        {
            throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_Aggregate_ConversionNotSupported, typeof(double), typeof(TValue)));
        }

        public override AFMeasurement CreateMeasurement(TValue value, object additionalInfo = null)
        {
            // The measurement has no unit and Good status, and carries any extra information
            // given.
            return AFMeasurementFactory.Create(value, null, AFValueStatus.Good, additionalInfo);
        }

        public override AFMeasurement CreateRangeMeasurement(TValue min, TValue max)
        {
            // A range needs ordering, so this throws with the comparison message rather than the
            // conversion one.
            throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_Aggregate_ComparisonsNotSupportedForType, typeof(TValue)));
        }

        public override double ExtractDouble(TValue value)
        {
            throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_Aggregate_ConversionNotSupported, typeof(TValue), typeof(double)));
        }

        public override UOM GetUom(UOMs uoms)
        {
            throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_Aggregate_UomNotSupportedForType, typeof(TValue)));
        }

        public override bool IsGreater(TValue lhs, TValue rhs)
        {
            // Throws for every pair, matching IsComparisonSupported returning false.
            throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_Aggregate_ComparisonsNotSupportedForType, typeof(TValue)));
        }

        public override bool IsValid(TValue value)
        {
            // Every value, null included, counts as valid, so nothing is rejected here.
            return true;
        }
    }
}
