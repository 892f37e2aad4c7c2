using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Data.Measurement;

namespace OSIsoft.AF.UnitsOfMeasure
{
    internal partial class UOMRelationships
    {
        /// <summary>
        /// Defines a UOM to Time Integral mapping.
        /// </summary>
        private class SingleUomMapping : IUomMapping
        {
            private readonly UOM _fromUom;
            private readonly UOM _timeIntegralUom;
            private readonly double _timeIntegralAdjustmentFromDayBased;
            private readonly UOM _dayBasedUom;

            public SingleUomMapping(UOM fromUom, UOM timeIntegralUom, double timeIntegralAdjustmentFromSecondBased, UOM dayBasedUom)
            {
                _fromUom = fromUom;
                // Example: with an hour-based target the adjustment is 3600, so the day adjustment
                // is 86400/3600 = 24.
                _timeIntegralUom = timeIntegralUom;

                // one second-based E * TimeFactors[0] s/_timeIntegralUom == S
                // one second-based E * TimeFactors[0] s/_timeIntegralUom / (TimeFactors[0] / TimeFactors[3] s/d) == D
                // one second-based E * TimeFactors[3] / TimeFactors[0] / timeIntegralAdjustmentFromSecondBased d/_timeIntegralUom == D
                _timeIntegralAdjustmentFromDayBased = TimeFactors[3] / timeIntegralAdjustmentFromSecondBased;
                _dayBasedUom = dayBasedUom;
            }

            public UOM Uom
            {
                get
                {
                    return _fromUom;
                }
            }

            public UOM DayBasedTimeIntegralUOM
            {
                get
                {
                    return _dayBasedUom;
                }
            }

            /// <summary>
            /// Converts a value through the mapping into a day based time integral UOM.
            /// </summary>
            /// <param name="dayBasisScalar">   The value after being divided by the day based time factor (1 day). </param>
            /// <param name="status">          The Status for the new result.   </param>
            /// <param name="additionalInfo">  Any additional info to supply in the output.   </param>
            /// <returns>   The time integrated uom. </returns>
            public AFMeasurement GetTimeIntegratedUom(double dayBasisScalar, AFValueStatus status, object additionalInfo)
            {
                // Scales a per-day amount into the target's time base; for example 2 times 24
                // gives 48.
                return OSIsoft.AF.Data.Measurement.AFMeasurementFactory.Create(dayBasisScalar * _timeIntegralAdjustmentFromDayBased, _timeIntegralUom, status, additionalInfo);
            }
        }
    }
}
