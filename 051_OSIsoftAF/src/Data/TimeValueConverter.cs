/*
 * Two stateless singleton converters, one for timestamps and one for durations. Both support
 * ordering and numeric work in seconds (UtcSeconds for AFTime, TotalSeconds for AFTimeSpan),
 * report the "s" unit from a units collection, and refuse discrete grouping. Only timestamps are
 * flagged absolute. A range of two timestamps is their difference, and a range of two durations is
 * a duration. Explicit field selectors also expose each value as a .NET time type, as seconds, or
 * as ticks.
 */
using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data.Aggregate;
using OSIsoft.AF.Data.Measurement;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Data
{
    class TimeValueConverter : ValueConverter<AFTime>,
                                      IFieldSelector<AFTime, DateTime>,
                                      IFieldSelector<AFTime, double>,
                                      IFieldSelector<AFTime, long>
    {
        /// <summary>
        /// The private constructor leaves Instance as the only object; it holds no state, so
        /// sharing it is harmless.
        /// </summary>
        private TimeValueConverter() {}

        public static TimeValueConverter Instance { get; } = new TimeValueConverter();

        public override UOM GetUom(UOMs uoms)
        {
            // Returns null when no unit collection is given; otherwise looks the unit up under the
            // "s" key.
            return uoms?["s"];
        }

        public override bool IsDiscreteSupported
        {
            get { return false; }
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
            get { return true; }
        }

        public override AFMeasurement CreateMeasurement(AFTime value, object additionalInfo = null)
        {
            return AFMeasurementFactory.Create(value, null, AFValueStatus.Good, additionalInfo);
        }

        public override AFMeasurement CreateRangeMeasurement(AFTime min, AFTime max)
        {
            // The difference max - min is stored with no unit, e.g. 10:00 to 10:30 gives thirty
            // minutes.
            return AFMeasurementFactory.Create(max - min, null);
        }

        public override double ExtractDouble(AFTime value)
        {
            // Times become their UtcSeconds count, so numeric aggregation of times works on this
            // number.
            return value.UtcSeconds;
        }

        public override AFMeasurement CreateFromDouble(double value, UOM uom)
        {
            // A timestamp takes no unit, so any unit throws; the number goes straight into new
            // AFTime(value).
            if (uom != null)
                throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_DateTimeDoesNotSupportUOM, uom));

            return AFMeasurementFactory.Create(new AFTime(value), null);
        }

        public override bool IsGreater(AFTime lhs, AFTime rhs)
        {
            return lhs > rhs;
        }

        public override bool IsValid(AFTime value)
        {
            return true;
        }

        #region IFieldSelector<AFTime, *>
        DateTime IFieldSelector<AFTime, DateTime>.Select(AFTime item)
        {
            return item.UtcTime;
        }

        double IFieldSelector<AFTime, double>.Select(AFTime item)
        {
            return item.UtcSeconds;
        }

        long IFieldSelector<AFTime, long>.Select(AFTime item)
        {
            // Returns ticks of the UTC DateTime, in 100-nanosecond units, unlike the double
            // selector, which gives seconds.
            return item.UtcTime.Ticks;
        }
        #endregion
    }

    internal sealed class TimeSpanValueConverter : ValueConverter<AFTimeSpan>,
                                         IFieldSelector<AFTimeSpan, TimeSpan>,
                                         IFieldSelector<AFTimeSpan, double>,
                                         IFieldSelector<AFTimeSpan, long>
    {
        private TimeSpanValueConverter() {}

        public static TimeSpanValueConverter Instance { get; } = new TimeSpanValueConverter();

        public override bool IsDiscreteSupported
        {
            get { return false; }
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

        public override UOM GetUom(UOMs uoms)
        {
            return uoms?["s"];
        }

        public override AFMeasurement CreateMeasurement(AFTimeSpan value, object additionalInfo = null)
        {
            return AFMeasurementFactory.Create(value, null, AFValueStatus.Good, additionalInfo);
        }

        public override AFMeasurement CreateRangeMeasurement(AFTimeSpan min, AFTimeSpan max)
        {
            // Built from the raw tick difference, e.g. 90 s minus 30 s gives 60 s; if min exceeds
            // max, the span is negative.
            return AFMeasurementFactory.Create(new AFTimeSpan(new TimeSpan(max.Ticks - min.Ticks)), null);
        }

        public override double ExtractDouble(AFTimeSpan value)
        {
            // Returns the whole duration in seconds as a double, e.g. 1 min 30 s gives 90.
            return value.ToTimeSpan().TotalSeconds;
        }

        public override AFMeasurement CreateFromDouble(double value, UOM uom)
        {
            // With a unit, the seconds are divided by UOMRelationships.DayBasedTimeFactor and
            // handed to the unit's mapping as a time-integrated value. Without a unit, the number
            // is read as seconds.
            if (uom != null)
                return uom.UomMapping.GetTimeIntegratedUom(value / UOMRelationships.DayBasedTimeFactor);
            return AFMeasurementFactory.Create(new AFTimeSpan(TimeSpan.FromSeconds(value)), null);
        }

        public override bool IsGreater(AFTimeSpan lhs, AFTimeSpan rhs)
        {
            return lhs > rhs;
        }

        public override bool IsValid(AFTimeSpan value)
        {
            return true;
        }

        #region IFieldSelector
        System.TimeSpan IFieldSelector<AFTimeSpan, TimeSpan>.Select(AFTimeSpan item)
        {
            return item.ToTimeSpan();
        }

        double IFieldSelector<AFTimeSpan, double>.Select(AFTimeSpan item)
        {
            return item.ToTimeSpan().TotalSeconds;
        }

        long IFieldSelector<AFTimeSpan, long>.Select(AFTimeSpan item)
        {
            // Returns the raw ticks of the span, not seconds.
            return item.Ticks;
        }
        #endregion
    }
}
