/*
 * Drives the notification search setup by offering the criterion names a user may still add and
 * mapping saved filters to notification search tokens. It differs from the analysis version in
 * that runtime status is offered only for a PI system that the injected provider approves.
 * RefreshCriteriaItems rebuilds the offered list for a given system and raises a change
 * notification so bound views read the getter again. The getter then removes names that current
 * SearchTokens already use.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Search;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Management.Searching.Notification
{
    internal class ANNotificationSearchConfigurationViewModel : ANSearchConfigurationViewModel
    {
        #region Constructor

        /// <summary>
        /// Until RefreshCriteriaItems runs with a system, all seven names, runtime status included,
        /// are offered even when the provider is null.
        /// </summary>
        public ANNotificationSearchConfigurationViewModel(Func<PISystem, bool> supportsNotificationServiceCallsProvider = null)
        {
            _availableSearchTokensToAdd = new ObservableCollection<string>(AllAvailableSearchTokensToAdd);
            _supportsNotificationServiceCallsProvider = supportsNotificationServiceCallsProvider;
        }

        #endregion

        #region Public Properties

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
        /// A null system leaves the list unchanged and raises no notification. Otherwise the list
        /// is rebuilt from the master copy each time, so an earlier removal never carries over.
        /// Runtime status stays only when a provider exists and returns true for this system. For
        /// example, with no provider six names remain.
        /// </summary>
        protected override void RefreshCriteriaItems(PISystem piSystem)
        {
            if (piSystem != null)
            {
                if(_supportsNotificationServiceCallsProvider != null && _supportsNotificationServiceCallsProvider(piSystem))
                {
                    _availableSearchTokensToAdd = new ObservableCollection<string>(AllAvailableSearchTokensToAdd);
                }
                else
                {
                    _availableSearchTokensToAdd = new ObservableCollection<string>(AllAvailableSearchTokensToAdd);

                    _availableSearchTokensToAdd.Remove(LocalizedResources.Search_RuntimeStatusTokenName);
                }

                OnPropertyChanged("AvailableSearchCriteriaToAdd");
            }
        }

        /// <summary>
        /// Same mapping as for analyses, but the tokens are tagged with the notification item type;
        /// unlisted filters yield null.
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

        /// <summary>
        /// When null, every refresh with a system removes runtime status from the offered names.
        /// </summary>
        private readonly Func<PISystem, bool> _supportsNotificationServiceCallsProvider;

        private ObservableCollection<string> _availableSearchTokensToAdd;
        /// <summary>
        /// Master list shared by all instances and only ever copied, so removals affect just the
        /// per-instance collection.
        /// </summary>
        private static readonly IList<string> AllAvailableSearchTokensToAdd = new List<string>{LocalizedResources.Search_NameTokenName, LocalizedResources.Search_DescriptionTokenName, LocalizedResources.Search_ElementNameTokenName, LocalizedResources.Search_TemplateTokenName, LocalizedResources.Search_CategoryTokenName, LocalizedResources.Search_Enabled_DisabledTokenName, LocalizedResources.Search_RuntimeStatusTokenName};

        private static readonly ANSearchItemType SearchType = ANSearchItemType.Notification;

        #endregion
    }
}
