using OSIsoft.AF.Search;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Management.Searching
{
    /// <summary>
    /// The token each kind of search (analyses, notification rules) makes for a criterion the user
    /// picks: an AF search filter or an analysis-service criterion field.
    /// </summary>
    abstract partial class ANSearchConfigurationViewModel
    {
        protected abstract ANSearchToken CreateSearchToken(AFSearchFilterToken afSearchToken);

        protected abstract ANSearchToken CreateSearchToken(ANSearchCriterion anSearchToken);
    }
}
