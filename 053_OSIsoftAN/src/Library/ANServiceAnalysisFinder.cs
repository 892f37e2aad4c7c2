/*
 * Pages through analyses filtered by in-service status. GetResults parses the status from the
 * search criterion, asks whichever service contract T matches for one page of analysis states,
 * then loads those states' IDs as AF analyses from the database's PI system. The page count and
 * total count come back as out values alongside the analyses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Library
{
    internal class ANServiceAnalysisFinder<T> : ANCustomFinderBase<T, AFAnalysis>
    {
        public ANServiceAnalysisFinder(Func<T> serviceRetriever, ISet<ANSearchCriterion.Field> searchFields) : base(serviceRetriever, searchFields)
        {
        }

        protected override string CannotConnectServiceError => LocalizedResources.CannotConnectAnalysisService;

        protected override AFNamedCollectionList<AFAnalysis> GetResults(AFDatabase database, T client, int pageNumber, int pageSize, ANSearchCriterion criterion, out int count, out int totalCount)
        {
            if (database == null)
            {
                throw new ArgumentNullException(nameof(database));
            }

            ANAnalysisStates analysisStates = null;

            // True when T is this contract or one of its base types; that check runs first, so it
            // wins when both could match.
            if (typeof(T).IsAssignableFrom(typeof(IANClientToManagerWCFContract)))
            {
                analysisStates = ((IANClientToManagerWCFContract)client).FindAnalysesStatesByPage(database.Name, pageNumber, pageSize, GetRuntimeStatusInService(criterion), out totalCount);
            }
            else if (typeof(T).IsAssignableFrom(typeof(IANRecalculatorToManagerWCFContract)))
            {
                analysisStates = ((IANRecalculatorToManagerWCFContract)client).FindAnalysesStatesByPage(database.Name, pageNumber, pageSize, GetRuntimeStatusInService(criterion), out totalCount);
            }
            else
            {
                // With neither contract, the total is 0 and the states stay null, so the page
                // count is 0 and the list is empty.
                totalCount = 0;
            }

            var analyses = new AFNamedCollectionList<AFAnalysis>();
            // Skips the AF lookup when the service returned no states or an empty list.
            if (analysisStates != null && analysisStates.Items != null && analysisStates.Items.Any())
            {
                analyses = AFAnalysis.FindAnalyses(database.PISystem, analysisStates.Items.Select(item => item.ID).ToArray());
            }

            // The page count is the count the service reported, not the number of analyses AF
            // found.
            count = analysisStates?.Count ?? 0;
            return analyses;
        }

        private static AnalysisStatusInService GetRuntimeStatusInService(ANSearchCriterion criterion)
        {
            AnalysisStatusInService statusInService;
            // Enum.TryParse is case-sensitive here: "Error" gives Error, while "error" or an empty
            // string falls back to None.
            if (Enum.TryParse(criterion.SearchCriterion, out statusInService))
            {
                return statusInService;
            }

            return AnalysisStatusInService.None;
        }
    }
}
