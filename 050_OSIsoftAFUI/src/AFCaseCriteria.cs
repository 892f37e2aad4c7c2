using System;
using System.Collections;
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The criteria of a search for the cases of an analysis: the time window or search mode, the
    /// name filter, the template and category of the cases, and the largest number of cases.
    /// </summary>
    public class AFCaseCriteria : AFBaseEventFrameCriteria
    {
        private AFAnalysis mAnalysis;

        public AFCaseCriteria()
        {
        }

        public AFCaseCriteria(AFAnalysis analysis)
            : this(analysis, "*")
        {
        }

        public AFCaseCriteria(AFAnalysis analysis, string nameFilter)
            : base(analysis != null ? analysis.Database : null)
        {
            mAnalysis = analysis;
            NameFilter = nameFilter;
            PersistedAnalysisName = AFHelper.GetName(analysis);
        }

        /// <summary>The analysis whose cases are searched.</summary>
        public AFAnalysis Analysis
        {
            get { return mAnalysis; }
            set
            {
                mAnalysis = value;
                if (value != null)
                {
                    Database = value.Database;
                    PersistedAnalysisName = value.Name;
                }
            }
        }

        /// <summary>The name of the analysis as saved with the criteria (the analysis itself is found again by it).</summary>
        public string PersistedAnalysisName { get; set; }

        /// <summary>The largest number of cases returned.</summary>
        public int MaximumCount
        {
            get { return MaximumQueryCount; }
            set { MaximumQueryCount = value; }
        }

        public AFCaseCriteria Clone()
        {
            AFCaseCriteria clone = (AFCaseCriteria)MemberwiseClone();
            DeepCopy(clone);
            return clone;
        }

        /// <summary>Finds the cases of the analysis that meet the criteria.</summary>
        public override IAFList Find()
        {
            if (mAnalysis == null)
                return new AFNamedCollectionList<AFCase>();
            AFCategory category = (Database != null && !string.IsNullOrEmpty(Category)) ? Database.ElementCategories[Category] : null;
            AFElementTemplate template = (Database != null && !string.IsNullOrEmpty(TemplateName)) ? Database.ElementTemplates[TemplateName] : null;
            AFNamedCollectionList<AFCase> cases;
            if (SearchUsingTimeRange)
                cases = AFCase.FindCases(mAnalysis, SearchMode, StartTime, EndTime, NameFilter, category, template, SortField, SortOrder, MaximumCount);
            else
                cases = AFCase.FindCases(mAnalysis, AFStartTimeString, MaximumCount, EventFrameSearchMode, NameFilter, category, template);
            TotalCount = (cases != null) ? cases.Count : 0;
            return cases;
        }

        public override string ToString()
        {
            return "AFCaseCriteria" + (string.IsNullOrEmpty(PersistedAnalysisName) ? string.Empty : "_" + PersistedAnalysisName);
        }
    }
}
