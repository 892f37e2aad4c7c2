/*
 * Clears the security information of every non-deleted case in the analysis's database whose
 * analysis is the given one, and raises a Refresh event for each case.
 */
using OSIsoft.AF.Analysis;

// ReSharper disable once CheckNamespace
namespace OSIsoft.AF.Support
{
    internal class AFCaseManager : AFObjectManager<AFCase>
    {
        internal AFCaseManager(AFObjectManager manager) : base(manager) { }

        public void ClearSecurityCases(AFAnalysis analysis)
        {
            if (analysis == null) return;
            // Unlike the delete methods of the other managers, the whole scan runs while
            // SyncObject is held, including GetAnalysis, ClearSecurityInfo and the event.
            lock (SyncObject)
            {
                foreach (AFCase cse in GetDefaultOrVersionedValues())
                {
                    if (!cse.IsDeleted && (AFObject)cse.Database == (AFObject)analysis.Database && analysis.Equals(cse.GetAnalysis(true)))
                    {
                        cse.AFSecurity.ClearSecurityInfo(false, true, true);
                        cse.AddChangedEvent(AFChangeAction.Refresh);
                    }
                }
            }
        }

    }
}
