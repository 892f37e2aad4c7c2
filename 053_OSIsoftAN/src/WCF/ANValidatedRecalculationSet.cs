using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using OSIsoft.AF.Time;
using OSIsoft.AN.Analysis.Calculation;
using OSIsoft.AN.Library;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Holds a validated set of analyses and some optional settings to
    /// be used for backchanneling
    /// </summary>
    [DataContract]
    internal class ANValidatedRecalculationSet : IExtensibleDataObject
    {
        /// <summary>
        /// The read-only wrapper fixes the order and membership of OrderedAnalyses. It wraps the
        /// caller's list without copying, so later changes to that list still show through.
        /// </summary>
        [DataMember] private ReadOnlyCollection<Guid> _analysisIDs;
        [DataMember] private List<ANRecalculationItem> _recalculationItems;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="analysisIDs"></param>
        public ANValidatedRecalculationSet(IList<Guid> analysisIDs)
        {
            // Null is rejected here; an empty list is allowed and gives an empty set.
            Validate.NotNull(analysisIDs, "analysisIDs");

            _recalculationItems = new List<ANRecalculationItem>();
            _analysisIDs = new ReadOnlyCollection<Guid>(analysisIDs);
            RecalculateDependentAnalyses = false;
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="analysisID"></param>
        public ANValidatedRecalculationSet(Guid analysisID) : this(new List<Guid> {analysisID})
        {
        }

        #region Data Members

        [DataMember]
        public ANRecalculationBoundaryType BoundaryType { get; set; }

        [DataMember]
        public ANRecalculationTimeSearchMode TimeSearchMode { get; set; }

        [DataMember]
        public ANRecalculationMode Mode { get; set; }

        [DataMember]
        public bool RecalculateDependentAnalyses { get; set; }

        [DataMember]
        public ANSecurityIdentity RequestingUser { get; set; }
        #endregion

        #region Accessor Properties for reference type Datamembers

        /// <summary>
        /// Ordered sequence of Analysis ids to request recalculations for
        /// </summary>
        public IList<Guid> OrderedAnalyses
        {
            get { return _analysisIDs; }
        }

        /// <summary>
        /// The list is returned as is, so callers can add items directly; the Add methods below go
        /// through this property.
        /// </summary>
        public IList<ANRecalculationItem> RecalculationItems
        {
            get{return _recalculationItems;}
        }




        #endregion

        #region IExtensibleDataObject Members
        public ExtensionDataObject ExtensionData { get; set; }
        #endregion

        /// <summary>
        /// Generates a ValidatedRecalculationSet for a list of requests. 
        /// 
        /// ValidatedRecalculationSet is the form we need to do RecalculateLocal.
        /// </summary>
        /// <remarks>
        /// We expect this function to be called with the set of requests that were generated since entry into the last
        /// call to RecalculateLocal. In particular we expect to have exactly one request for each analysis.
        /// </remarks>
        /// <param name="requests"></param>
        /// <returns></returns>
        public static List<ANValidatedRecalculationSet> CreateSetForAutomaticRecalculation(
            IEnumerable<AutoRecalculationRequest> requests)
        {
            // Null is treated as no requests, which returns an empty list. The sequence is
            // enumerated several times, so it should be a stable collection.
            requests = requests ?? Enumerable.Empty<AutoRecalculationRequest>();

            // Distinct uses the identity's own equality; the grouping further down must use the
            // same equality or the lookups will not line up.
            List<ANSecurityIdentity> users =
                requests.Select(a => a.RequestingUser)
                    .Distinct()
                    .ToList();

            var validatedSets = new List<ANValidatedRecalculationSet>();
            for (int i = 0; i < users.Count(); i++)
            {
                // One set per user, in order of first appearance. Each set gets that user's
                // analysis ids in request order, and it recalculates with both boundaries
                // included, deletes archive data and includes dependent analyses.
                validatedSets.Add(new ANValidatedRecalculationSet(
                    requests?.Where(a => a.RequestingUser == users[i])
                        .Select(a => a.AnalysisId).ToList())
                {
                    TimeSearchMode = ANRecalculationTimeSearchMode.None,
                    BoundaryType = ANRecalculationBoundaryType.IncludeBoth,
                    Mode = ANRecalculationMode.DeleteArchiveData,
                    RecalculateDependentAnalyses = true,
                    RequestingUser = users[i]
                });
            }

            // Time ranges are added in a second pass; for each request, IndexOf finds the set of
            // its user. Duplicate analyses for one user give duplicate ids and items.
            foreach (var request in requests)
            {
                var userIndex = users.IndexOf(request.RequestingUser);
                validatedSets[userIndex].AddRecalculationItem(request.AnalysisId, request.TimeRange,
                    request.RecalculationContext, request.AuditDetail);
            }

            return validatedSets;
        }

        /// <summary>
        /// Tries to extract error details for a request, if any
        /// </summary>
        /// <param name="id"></param>
        /// <param name="errors"></param>
        /// <returns></returns>
        public bool TryGetErrorForAnalysis(Guid id, out IList<ANAnalysisErrorInfo> errors)
        {
            errors = null;
            // Only the first item with this id is checked, even if the same id also has later
            // items, such as time ranges and errors for the same analysis.
            ANRecalculationItem recalculationItem =
                RecalculationItems.Where(r => r.ID == id)
                    .FirstOrDefault();

            if (recalculationItem == null)
                return false;

            errors = recalculationItem.ErrorList;
            // An item that exists but has a null ErrorList, such as one added by
            // AddRecalculationItem, returns false with errors set to null.
            return errors != null;
        }

        /// <summary>
        /// Adds validation errors for an analysis
        /// </summary>
        /// <param name="id"></param>
        /// <param name="errors"></param>
        public void AddErrorForAnalysis(Guid id, params ANAnalysisErrorInfo[] errors)
        {
            // Passing null explicitly for params gives an empty error list, never null, so
            // TryGetErrorForAnalysis still returns true for this item.
            IList<ANAnalysisErrorInfo> errorList = new List<ANAnalysisErrorInfo>();
            if (errors != null)
                errorList = errors;

            // This always appends a new item; errors for an id that already has an item are found
            // only if no earlier item has the same id.
            RecalculationItems.Add(new ANRecalculationItem(id) {ErrorList = errorList});
        }

        /// <summary>
        /// Adds a time range to the list of time ranges
        /// </summary>
        /// <param name="id"></param>
        /// <param name="timeRange"></param>
        /// <param name="recalculationContext"></param>
        /// <param name="auditDetail"></param>
        public void AddRecalculationItem(Guid id, AFTimeRange timeRange,
            HashSet<Guid> recalculationContext = null, string[] auditDetail = null)
        {
            RecalculationItems.Add(new ANRecalculationItem(id)
            {
                TimeRange = timeRange,
                RecalculationContext = recalculationContext,
                AuditDetail = auditDetail!=null? string.Join(";", auditDetail): null
            });
        }

        /// <summary>
        /// Adds a time range to the list of time ranges
        /// </summary>
        /// <param name="id"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        public void AddRecalculationItem(Guid id, AFTime startTime, AFTime endTime)
        {
            // Builds the range from separate start and end times and passes no recalculation
            // context or audit detail.
            AddRecalculationItem(id, new AFTimeRange(startTime, endTime), null);
        }
    }
}
