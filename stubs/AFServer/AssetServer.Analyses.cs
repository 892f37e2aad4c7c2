// Stand-in for the asset server: analyses, analysis templates and cases as stored objects (the stand-in runs no
// analysis: it keeps them, lists them by database or by target, and finds them by name).
using System;
using System.Linq;
using OSIsoft.AF.Service;

namespace AFServerStandIn
{
    internal sealed partial class AssetServer
    {
        /// <summary>Whether an object of a database list belongs under the parent: every one under the database,
        /// else those whose TargetID is the parent (an element, an element template).</summary>
        private static Func<object, bool> UnderTarget(dcObjectIdentity parent)
        {
            if (parent == null || (dcTopObjects)parent.Type == dcTopObjects.Database)
                return null;
            return o => Get<Guid>(HeaderOf(o), "TargetID") == parent.ID;
        }

        /// <summary>The element an analysis targets says so in its header (HasAnalyses), so that the client asks for
        /// the element's analyses.</summary>
        private static void MarkTarget(StoreData data, dcAnalysis analysis, string machineName)
        {
            StoredObject target = FindByID(data, dcTopObjects.Element, analysis.Header.TargetID, analysis.Header.DatabaseID);
            foreach (dcElement element in new[] { target?.Committed, target?.Pending }.OfType<dcElement>())
                element.Header.HasAnalyses = true;
        }

        #region Analysis templates

        public dcAnalysisTemplate GetAnalysisTemplate(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName)
        {
            return GetOne<dcAnalysisTemplate>(out err, dcTopObjects.AnalysisTemplate, objectID, checkOut, machineName);
        }

        public dcAnalysisTemplate[] GetAnalysisTemplates(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName)
        {
            return GetMany<dcAnalysisTemplate>(out err, dcTopObjects.AnalysisTemplate, objectIDs, checkOut, machineName);
        }

        public dcAnalysisTemplateHeader[] GetAnalysisTemplateHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs)
        {
            return GetHeaders<dcAnalysisTemplateHeader>(out err, dcTopObjects.AnalysisTemplate, objectIDs, null);
        }

        public int[] ApplyChangesAnalysisTemplate(out dcServerError err, int clientVersion, dcAnalysisTemplate[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            return Save(out err, dcTopObjects.AnalysisTemplate, changed, deleted, machineName, false);
        }

        public int[] CheckInAnalysisTemplate(out dcServerError err, int clientVersion, dcAnalysisTemplate[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            return Save(out err, dcTopObjects.AnalysisTemplate, changed, deleted, machineName, true);
        }

        public int[] CheckInAnalysisTemplate2(out dcServerError err, int clientVersion, dcAnalysisTemplate[] changed, dcObjectIdentity[] deleted, Guid[] elementsWithAutoCreatedAnalyses, string machineName)
        {
            return Save(out err, dcTopObjects.AnalysisTemplate, changed, deleted, machineName, true);
        }

        public dcAnalysisTemplateHeader[] GetAnalysisTemplateList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query)
        {
            return ListOf<dcAnalysisTemplateHeader>(out bFullUpdate, out returnTime, out err, dcTopObjects.AnalysisTemplate, parent, query, UnderTarget(parent));
        }

        public dcAnalysisTemplateHeader[] FindAnalysisTemplates(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query)
        {
            return FindOf<dcAnalysisTemplateHeader>(out err, dcTopObjects.AnalysisTemplate, rootObject, query, t => Matches(t, queryString, fields));
        }

        #endregion

        #region Analyses

        public dcAnalysis GetAnalysis(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName)
        {
            return GetOne<dcAnalysis>(out err, dcTopObjects.Analysis, objectID, checkOut, machineName);
        }

        public dcAnalysis[] GetAnalyses(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName)
        {
            return GetMany<dcAnalysis>(out err, dcTopObjects.Analysis, objectIDs, checkOut, machineName);
        }

        public dcAnalysisHeader[] GetAnalysisHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs)
        {
            return GetHeaders<dcAnalysisHeader>(out err, dcTopObjects.Analysis, objectIDs, null);
        }

        public int[] ApplyChangesAnalysis(out dcServerError err, int clientVersion, dcAnalysis[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            return Save(out err, dcTopObjects.Analysis, changed, deleted, machineName, false, MarkTarget);
        }

        public int[] CheckInAnalysis(out dcServerError err, int clientVersion, dcAnalysis[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            return Save(out err, dcTopObjects.Analysis, changed, deleted, machineName, true, MarkTarget);
        }

        public dcAnalysisHeader[] GetAnalysisList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query)
        {
            return ListOf<dcAnalysisHeader>(out bFullUpdate, out returnTime, out err, dcTopObjects.Analysis, parent, query, UnderTarget(parent));
        }

        public dcAnalysisHeader[] FindAnalyses(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query)
        {
            return FindOf<dcAnalysisHeader>(out err, dcTopObjects.Analysis, rootObject, query, a => Matches(a, queryString, fields));
        }

        #region Cases

        /// <summary>Whether a case belongs under the parent: every one under the database, else those of the analysis.</summary>
        private static Func<object, bool> OfAnalysis(dcObjectIdentity parent)
        {
            if (parent == null || (dcTopObjects)parent.Type != dcTopObjects.Analysis)
                return null;
            return c => Get<Guid>(HeaderOf(c), "AnalysisID") == parent.ID;
        }

        public dcCase GetCase(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName)
        {
            return GetOne<dcCase>(out err, dcTopObjects.Case, objectID, checkOut, machineName);
        }

        public dcCase[] GetCases(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName)
        {
            return GetMany<dcCase>(out err, dcTopObjects.Case, objectIDs, checkOut, machineName);
        }

        public dcCaseHeader[] GetCaseHeaders(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs)
        {
            return GetHeaders<dcCaseHeader>(out err, dcTopObjects.Case, objectIDs, null);
        }

        public int[] ApplyChangesCase(out dcServerError err, int clientVersion, dcCase[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            return Save(out err, dcTopObjects.Case, changed, deleted, machineName, false);
        }

        public int[] CheckInCase(out bool bCheckedInUOMDatabase, out dcServerError err, int clientVersion, dcCase[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            bCheckedInUOMDatabase = false;
            return Save(out err, dcTopObjects.Case, changed, deleted, machineName, true);
        }

        public dcCaseHeader[] GetCaseList(out bool bFullUpdate, out DateTime returnTime, out dcServerError err, int clientVersion, byte collectionType, dcObjectIdentity parent, DateTime sinceTime, dcQueryOptions query)
        {
            return ListOf<dcCaseHeader>(out bFullUpdate, out returnTime, out err, dcTopObjects.Case, parent, query, OfAnalysis(parent));
        }

        /// <summary>The cases of an analysis (or of the database) whose name or description matches; the stand-in
        /// runs no analysis, so only cases a client checked in are there.</summary>
        public dcCaseHeader[] FindCases(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query)
        {
            Func<object, bool> ofAnalysis = OfAnalysis(rootObject);
            return FindOf<dcCaseHeader>(out err, dcTopObjects.Case, rootObject, query, c => (ofAnalysis == null || ofAnalysis(c)) && Matches(c, queryString, fields));
        }

        #endregion

        public dcAnalysisHeader[] FindAnalysesByTarget(out dcServerError err, int clientVersion, dcObjectIdentity targetObject, dcQueryOptions query)
        {
            return FindOf<dcAnalysisHeader>(out err, dcTopObjects.Analysis, targetObject, query, UnderTarget(targetObject));
        }

        #endregion
    }
}
