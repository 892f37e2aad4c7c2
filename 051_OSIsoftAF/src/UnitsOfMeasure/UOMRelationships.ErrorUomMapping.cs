/*
 * Stands for a UOM that cannot be time-integrated. It keeps the UOM and the warning that explains
 * why, and any request for a time integral yields an error measurement built from an
 * InvalidOperationException instead of a value.
 */
using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Data.Measurement;

namespace OSIsoft.AF.UnitsOfMeasure
{
    internal partial class UOMRelationships
    {
        /// <summary>
        /// Defines an error type UOM mapping.
        /// </summary>
        private class ErrorUomMapping : IUomMapping
        {
            private readonly UOM _uom;
            private readonly UOMWarning _warning;

            public ErrorUomMapping(UOM uom, UOMWarning warning)
            {
                _uom = uom;
                _warning = warning;
            }

            public UOM Uom
            {
                get
                {
                    return _uom;
                }
            }

            public UOM DayBasedTimeIntegralUOM
            {
                get
                {
                    // This class has not dimensions between itself and the time dimension
                    return null;
                }
            }

            public AFMeasurement GetTimeIntegratedUom(double dayBasisScalar, AFValueStatus status, object additionalInfo)
            {
                // The scalar and status are ignored. The message is the warning's resource text in
                // the current culture, or the enum name if no resource exists.
                return OSIsoft.AF.Data.Measurement.AFMeasurementFactory.Create(new InvalidOperationException(UOMRelationships.GetWarningString(_warning, null)), additionalInfo);
            }
        }
    }
}
