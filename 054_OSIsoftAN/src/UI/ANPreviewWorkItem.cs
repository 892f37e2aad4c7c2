/*
 * Pairs a preview calculation wrapper with the time range it should be evaluated over; the
 * calculation must be non-null and neither value can be replaced after construction.
 */
using OSIsoft.AF.Time;
using System;

namespace OSIsoft.AN.UI
{
    class ANPreviewWorkItem
    {
        public ANPreviewWorkItem(ANPreviewCalculationWrapper calculation, AFTimeRange timeRange)
        {
            if (calculation == null)
            {
                throw new ArgumentNullException("calculation");
            }

            Calculation = calculation;
            TimeRange = timeRange;
        }

        public ANPreviewCalculationWrapper Calculation { get; private set; }

        public AFTimeRange TimeRange { get; private set; }
    }
}
