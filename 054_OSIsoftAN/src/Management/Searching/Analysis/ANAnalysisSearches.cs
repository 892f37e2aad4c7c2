/*
 * Search collection fixed to the analysis item type by the base constructor.
 */
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Management.Searching.Analysis
{
    internal class ANAnalysisSearches : ANSearches
    {
        public ANAnalysisSearches() : base(ANSearchItemType.Analysis)
        {
        }
    }
}
