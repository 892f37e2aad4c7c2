/*
 * Base for readings that are always Good with no additional info, so IsGood answers true without
 * consulting Status.
 */
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Data.Measurement
{
    internal abstract class AFSimpleMeasurement : AFMeasurement
    {
        public sealed override object AdditionalInfo => null;

        public sealed override bool IsGood => true;

        public sealed override AFValueStatus Status => AFValueStatus.Good;
    }
}
