/*
 * Converts AFValues to numbers so they can be aggregated in one unit. The unit is either given to
 * the constructor or, with the parameterless constructor, taken from the first value passed to
 * ExtractDouble. Later values are converted into that unit, and while no unit is set, values are
 * read as plain doubles. Call order therefore matters: IsGreater, GetUom and CreateFromDouble use
 * whatever unit has been fixed so far.
 */
using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data.Aggregate;
using OSIsoft.AF.Data.Measurement;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data
{
    internal sealed class NumericValueConverter : ValueConverter<AFValue>,
                                      IFieldSelector<AFValue, double>,
                                      IFieldSelector<AFValue, int>,
                                      IFieldSelector<AFValue, long>,
                                      IFieldSelector<AFValue, float>
    {
        /// <summary>
        /// True until a unit has been chosen. The first ExtractDouble clears it even when that
        /// value has no unit, after which _uom stays null.
        /// </summary>
        private bool _needsUom;
        private UOM _uom;

        public NumericValueConverter(UOM uom)
        {
            _uom = uom;
            _needsUom = false;
        }

        public NumericValueConverter()
        {
            _needsUom = true;
        }

        public override bool IsDiscreteSupported
        {
            get { return true; }
        }

        public override bool IsComparisonSupported
        {
            get { return true; }
        }

        public override bool IsNumericSupported
        {
            get { return true; }
        }

        public override bool IsAbsolute
        {
            get { return false; }
        }

        public override AFMeasurement CreateMeasurement(AFValue value, object additionalInfo = null)
        {
            // Clones the value's own measurement, keeping its status and attaching the extra
            // information; no unit conversion is done.
            return value.Measurement.CloneWith(value.Measurement.Status, additionalInfo);
        }

        public override AFMeasurement CreateRangeMeasurement(AFValue min, AFValue max)
        {
            // ExtractDouble on max runs first and may fix the unit. For example, 30 and 20 in that
            // unit give 10 in its delta unit, or 10 with no unit when none is set.
            return AFMeasurementFactory.Create(ExtractDouble(max) - ExtractDouble(min), _uom?.DeltaUOM);
        }

        public override UOM GetUom(UOMs uoms)
        {
            return _uom;
        }

        public override double ExtractDouble(AFValue value)
        {
            if (_needsUom)
            {
                _uom = value.UOM;
                _needsUom = false;
            }

            if (_uom != null)
                return value.Measurement.GetDoubleValue(_uom);

            return value.ValueAsDouble();
        }

        public override AFMeasurement CreateFromDouble(double value, UOM uom)
        {
            // Without a unit, the number is tagged with the converter's unit; with one, it is
            // combined with the converter's unit through uom.Multiply.
            if (uom == null)
                return AFMeasurementFactory.Create(value, _uom);
            return uom.Multiply(value, _uom);
        }

        public override bool IsGreater(AFValue lhs, AFValue rhs)
        {
            if (_uom != null)
            {
                // Both sides are converted into the fixed unit, so values recorded in different
                // units compare on one scale. Before a unit is fixed, raw doubles are compared.
                return lhs.Measurement.GetDoubleValue(_uom) > rhs.Measurement.GetDoubleValue(_uom);
            }
            return lhs.ValueAsDouble() > rhs.ValueAsDouble();
        }

        public override bool IsValid(AFValue value)
        {
            // Accepts only non-null values with good status that support units.
            return value != null && value.IsGood && value.SupportsUOM;
        }

        #region IFieldSelector<AFValue, *>
        double IFieldSelector<AFValue, double>.Select(AFValue item)
        {
            return ExtractDouble(item);
        }

        int IFieldSelector<AFValue,int>.Select(AFValue item)
        {
            // Uses floor, not truncation: 2.7 gives 2 and -2.3 gives -3. The long selector below
            // works the same way.
            return (int)Math.Floor(ExtractDouble(item));
        }

        long IFieldSelector<AFValue,long>.Select(AFValue item)
        {
            return (long)Math.Floor(ExtractDouble(item));
        }

        float IFieldSelector<AFValue,float>.Select(AFValue item)
        {
            // Narrowed to float, so precision beyond about seven significant digits is lost.
            return (float)ExtractDouble(item);
        }
        #endregion
    }
}
