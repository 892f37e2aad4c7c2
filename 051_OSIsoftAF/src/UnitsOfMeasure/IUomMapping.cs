using OSIsoft.AF.Asset;
using OSIsoft.AF.Data.Measurement;

namespace OSIsoft.AF.UnitsOfMeasure
{
    /// <summary>
    /// Maps a rate UOM to the UOM of its integral over time (for example "gallon per hour" to
    /// "gallon"), as UOMRelationships builds it for every UOM of a database.
    /// </summary>
    internal interface IUomMapping
    {
        /// <summary>   The rate UOM the mapping starts from.   </summary>
        UOM Uom { get; }

        /// <summary>   The time integral UOM based on one day, or null when there is none.   </summary>
        UOM DayBasedTimeIntegralUOM { get; }

        /// <summary>
        /// Converts a day based time integral value into the time integral UOM of the mapping.
        /// </summary>
        AFMeasurement GetTimeIntegratedUom(double dayBasisScalar, AFValueStatus status = AFValueStatus.Good, object additionalInfo = null);
    }
}
