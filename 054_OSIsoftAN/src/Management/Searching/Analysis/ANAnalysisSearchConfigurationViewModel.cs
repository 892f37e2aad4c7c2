/*
 * Drives the analysis search setup by offering the criterion names a user may still add and
 * turning saved filters into analysis search tokens. AF filter tokens and runtime-status criteria
 * each have their own factory, because runtime status has no AF filter. Template and category
 * tokens also take the base class's Database, so it must be set before those filters are mapped.
 * The offered list is read against the base class's SearchTokens, which shrinks the list as
 * criteria are used.
 */
using System.Collections.ObjectModel;
using System.Linq;
using OSIsoft.AF.Search;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Management.Searching.Analysis
{
    internal class ANAnalysisSearchConfigurationViewModel : ANSearchConfigurationViewModel
    {
        #region Constructors

        public ANAnalysisSearchConfigurationViewModel()
        {
            // Seven criterion names in display order, fixed for the life of the instance; runtime
            // status is among them even though it is built from an ANSearchCriterion.
            _availableSearchTokensToAdd = new ObservableCollection<string>{ LocalizedResources.Search_NameTokenName, LocalizedResources.Search_DescriptionTokenName, LocalizedResources.Search_ElementNameTokenName, LocalizedResources.Search_TemplateTokenName, LocalizedResources.Search_CategoryTokenName, LocalizedResources.Search_Enabled_DisabledTokenName, LocalizedResources.Search_RuntimeStatusTokenName};
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Recomputed on every read as a new collection, so callers never hold the backing list.
        /// Except drops names already used by a token and also removes duplicates; for example,
        /// with Name and Category tokens present, five of the seven names remain.
        /// </summary>
        public override ObservableCollection<string> AvailableSearchCriteriaToAdd
        {
            get
            {
                if (SearchTokens != null)
                    return new ObservableCollection<string>(_availableSearchTokensToAdd.ToList().Except(SearchTokens.Select(a => a.Name)));

                return new ObservableCollection<string>(_availableSearchTokensToAdd.ToList());
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Disabled and IsEnabled share one enabled/disabled token, and any filter not listed here,
        /// such as one for runtime status, yields null.
        /// </summary>
        protected override ANSearchToken CreateSearchToken(AFSearchFilterToken afSearchToken)
        {
            switch (afSearchToken.Filter)
            {
                case AFSearchFilter.Name:
                    return new NameSearchToken(afSearchToken, SearchType);
                case AFSearchFilter.Template:
                    return new TemplateSearchToken(afSearchToken, SearchType, Database);
                case AFSearchFilter.Description:
                    return new DescriptionSearchToken(afSearchToken, SearchType);
                case AFSearchFilter.Category:
                    return new CategorySearchToken(afSearchToken, SearchType, Database);
                case AFSearchFilter.Disabled:
                case AFSearchFilter.IsEnabled:
                    return new EnabledDisabledSearchToken(afSearchToken, SearchType);
                case AFSearchFilter.ElementName:
                    return new ElementNameSearchToken(afSearchToken, SearchType);
            }
            return null;
        }

        /// <summary>
        /// Only the RuntimeStatus field produces a token; any other field returns null.
        /// </summary>
        protected override ANSearchToken CreateSearchToken(ANSearchCriterion anSearchToken)
        {
            switch (anSearchToken.SearchField)
            {
                case ANSearchCriterion.Field.RuntimeStatus:
                    return new RuntimeStatusSearchToken(anSearchToken, SearchType);
            }
            return null;
        }

        #endregion

        #region Private Fields

        private static readonly ANSearchItemType SearchType = ANSearchItemType.Analysis;

        private ObservableCollection<string> _availableSearchTokensToAdd;

        #endregion
    }
}
