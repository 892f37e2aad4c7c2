using OSIsoft.AF.Asset;

namespace OSIsoft.AN.Analysis.Calculation
{
    /// <summary>
    /// Tests on the values the calculation reads.
    /// </summary>
    internal static class ValueHelper
    {
        /// <summary>
        /// True for a missing value and for the "No Data" system state (a bad value holding
        /// state code 248), which an archive returns where it has no event.
        /// </summary>
        public static bool IsNoData(AFValue value)
        {
            return value == null
                || (!value.IsGood && value.Value is AFEnumerationValue state && state.Value == (int)AFSystemStateCode.NoData);
        }
    }
}
