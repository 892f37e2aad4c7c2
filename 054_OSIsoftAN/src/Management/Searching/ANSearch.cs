/*
 * Holds a named, typed search as an observable list of search tokens, plus two token kinds that
 * translate between localized display text and the stored token Value. ANSearch raises
 * property-change notifications for its name, read-only flag and tooltip so bound UI stays
 * current. Tokens change only through its add, remove and clear methods, because the public
 * collection is a read-only view. Saving uses the Windows registry under the current user:
 * PersistSearch first calls DeletePersistedSearch, then writes the XML-serialized token collection
 * as a string value named after DisplayName. Read-only searches are never saved or deleted.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Microsoft.Win32;
using NLog;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Notification;
using OSIsoft.AN;
using OSIsoft.AN.WCF;
using OSIsoft.AN.UI;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI;

namespace OSIsoft.AN.Management.Searching
{
    #region ANSearch class

    /// <summary>
    /// Manages a search list that is composed of a list of criteria
    /// </summary>
    internal class ANSearch : ANNotifyPropertyChanged
    {
        #region Private fields

        /// <summary>
        /// Starts empty so the getter never returns null before the constructor runs; a null search
        /// passed to the constructor is still stored, because null differs from the empty string.
        /// </summary>
        private string _displayName = string.Empty;
        private bool _isReadOnly;

        // Search criteria
        private ObservableCollection<ANSearchToken> _searchTokens;

        #endregion

        #region Public Constructor

        /// <summary>
        /// Constructor with specified initial search, type and default
        /// read/write property.
        /// </summary>
        /// <param name="search">Initial search</param>
        /// <param name="type">Type of object to search for</param>
        public ANSearch(string search, ANSearchItemType type)
            : this(search, type, false)
        {
        }

        /// <summary>
        /// Overloaded constructor with specified initial search, type and
        /// read/write property.
        /// </summary>
        /// <param name="search">Initial search</param>
        /// <param name="type">Type of object to search for</param>
        /// <param name="isReadOnly">Read/write property</param>
        public ANSearch(string search, ANSearchItemType type, bool isReadOnly)
        {
            // Both assignments go through the properties, so PropertyChanged can fire during
            // construction, but only when the value differs from the field default (for example a
            // non-empty name, or isReadOnly true).
            DisplayName = search;
            IsReadOnly = isReadOnly;

            // Nothing reads the token list before this point; ClearAllSearchTokens still
            // null-checks it.
            _searchTokens = new ObservableCollection<ANSearchToken>();
            ItemType = type;
        }


        #endregion
        #region Public Static fields

        /// <summary>
        /// One shared XML serializer for the whole token collection, used only by PersistSearch.
        /// </summary>
        private static readonly ANDataIO.Serialization<ObservableCollection<ANSearchToken>> Serializer = ANDataIO.GetSerializer<ObservableCollection<ANSearchToken>>(ANDataIO.SerializerTypes.Xml);
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        #endregion


        #region Public Properties

        /// <summary>
        /// Specify what type of object this search will return
        /// </summary>
        public ANSearchItemType ItemType { get; private set; }

        /// <summary>
        /// Name displayed around the application
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    OnPropertyChanged("DisplayName");
                }
            }
        }

        /// <summary>
        /// Indicates whether or not the caller can write to this search
        /// configuration.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    OnPropertyChanged("IsReadOnly");
                }
            }
        }

        /// <summary>
        /// Each read returns a new read-only wrapper over the same private collection, so it
        /// reflects later changes, but callers cannot add or remove through it and must use
        /// AddSearchToken, RemoveSearchToken or ClearAllSearchTokens.
        /// </summary>
        public ReadOnlyObservableCollection<ANSearchToken> SearchTokens
        {
            get { return new ReadOnlyObservableCollection<ANSearchToken>(_searchTokens); }
        }

        #endregion

        #region Public Read Only Properties

        /// <summary>
        /// Convenience property for showing this search as a tooltip on the
        /// UI.
        /// </summary>
        public string ToolTip
        {
            // Joins each token's ToString with single spaces, for example two tokens give
            // Template:"X" Runtime Status:"Running"; with no tokens it shows the localized
            // Search_All text instead.
            get
            {
                // Add search text to tooltip
                StringBuilder toolTip = new StringBuilder();

                // Get display string
                if (SearchTokens.Count > 0)
                {
                    foreach (ANSearchToken token in SearchTokens)
                    {
                        toolTip.Append(token).Append(" ");
                    }

                    if (toolTip.Length > 0)
                    {
                        // Drops the space appended after the last token.
                        toolTip.Length--;
                    }
                }
                else
                {
                    toolTip.Append(LocalizedResources.Search_All);
                }

                return toolTip.ToString();
            }
        }

        #endregion

        #region Public Methods-changing search

        /// <summary>
        /// Create a copy of this search.
        /// </summary>
        /// <returns>A new copy of this search.</returns>
        public ANSearch Clone()
        {
            // The clone gets the same name, type and read-only flag, but its tokens are the same
            // instances as the original's, so editing a token's value shows up in both searches.
            ANSearch s = new ANSearch(DisplayName, ItemType, IsReadOnly);

            foreach (ANSearchToken token in SearchTokens)
            {
                s.AddSearchToken(token);
            }

            return s;
        }

        /// <summary>
        /// Overwrites the target's name, read-only flag and type, then replaces its tokens with
        /// this search's token instances; with a null target it returns this search itself rather
        /// than a copy.
        /// </summary>
        public ANSearch CopyTo(ANSearch searchTarget)
        {
            if (searchTarget != null)
            {
                searchTarget.DisplayName = this.DisplayName;
                searchTarget.IsReadOnly = this.IsReadOnly;
                // ItemType has a private setter, which is reachable here because the target is the
                // same class.
                searchTarget.ItemType = this.ItemType;
                // Clearing first means the target ends with exactly this search's tokens instead
                // of having them appended to its own.
                searchTarget.ClearAllSearchTokens();
                foreach (ANSearchToken token in this.SearchTokens)
                {
                    searchTarget.AddSearchToken(token);
                }
                return searchTarget;
            }
            searchTarget = this;
            return searchTarget;
        }

        /// <summary>
        /// Add a new search token to this search.
        /// </summary>
        /// <param name="token">The new search token to add.</param>
        public ANSearch AddSearchToken(ANSearchToken token)
        {
            // Ignore null tokens
            if (token != null)
            {
                // No duplicate check: adding the same token twice stores it twice and shows it
                // twice in the tooltip.
                _searchTokens.Add(token);
            }

            // The tooltip notification is raised even for a null token; returning this lets calls
            // be chained.
            OnPropertyChanged("ToolTip");

            return this;
        }

        /// <summary>
        /// Remove an existing search token from this search.
        /// </summary>
        /// <param name="token">The search token to remove.</param>
        public void RemoveSearchToken(ANSearchToken token)
        {
            if (token != null)
            {
                // Removes only the first matching entry; a token that is not in the list leaves it
                // unchanged.
                _searchTokens.Remove(token);
            }

            OnPropertyChanged("ToolTip");
        }

        /// <summary>
        /// Remove all search tokens from this search.
        /// </summary>
        public void ClearAllSearchTokens()
        {
            if (_searchTokens != null)
            {
                _searchTokens.Clear();
            }

            // Raised whether or not anything was cleared, so bound tooltips always refresh.
            OnPropertyChanged("ToolTip");
        }

        #endregion

        #region Public Methods-persisted search
        /// <summary>
        /// Delete this search from persistent storage.
        /// </summary>
        public void DeletePersistedSearch(Guid dbId)
        {
            // Cannot delete read-only searches
            if (IsReadOnly)
                return;

            // Any registry failure is logged and swallowed, so the caller gets no sign that the
            // delete did not happen.
            try
            {
                // lastValue stays true while the key still holds other values and becomes false
                // when it is empty. For example, a key with saved searches A and B keeps the key
                // after A is deleted (count 1), and loses it after B is deleted (count 0).
                bool lastValue = true;
                string keyName = UserSettings.AFUICommonRegPath + @"\" + ANSearches.GetPersistName(ItemType, dbId);
                // CreateSubKey opens the key or creates it, so deleting a search that was never
                // saved creates an empty key, which the check below then removes.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyName))
                {
                    // Check value name first
                    if (UserSettings.RegistryValueExists(key, DisplayName))
                        key.DeleteValue(DisplayName, false);
                    if (key.ValueCount <= 0)
                        lastValue = false;
                }
                // The empty key is deleted only after the using block has closed its handle.
                if (!lastValue)
                {
                    Registry.CurrentUser.DeleteSubKey(keyName);
                }
            }
            catch (Exception ex)
            {
                _Logger.Error(ex);
            }
        }

        /// <summary>
        /// Save this search to persistent storage.
        /// </summary>
        public void PersistSearch(Guid dbId)
        {
            // Cannot save read-only searches
            if (IsReadOnly)
                return;

            // First, delete the saved search before saving
            DeletePersistedSearch(dbId);

            // The same persist name as in DeletePersistedSearch, so the save lands where the
            // delete just looked.
            string m_saveName = ANSearches.GetPersistName(ItemType, dbId);


            //Serialize the searchtokens

            try
            {
                string searchTokensString;
                // If serialization does not report IsGood, nothing is written; because the earlier
                // delete already removed the old value, the search is then left with no saved
                // copy.
                if (Serializer.SerializeToString(_searchTokens, out searchTokensString).IsGood)
                {
                    // DisplayName is the registry value name, so two searches with the same name,
                    // type and database overwrite each other.
                    UserSettings.SaveRegistryString (m_saveName, DisplayName, searchTokensString);
                 }
            }
            catch (Exception ex)
            {
                _Logger.Error(ex);
            }
        }

        #endregion

        /// <summary>
        /// Lets callers refresh the tooltip after changing a token's value directly, since the
        /// search only observes adds and removes.
        /// </summary>
        public void RefreshProperties()
        {
            OnPropertyChanged("ToolTip");
        }
    }
    #endregion

    #region ANSearch Tokens
    /// <summary>
    /// Search Token that searches for ANSearchCriterion.Field.Runtime Status
    /// </summary>
    [DataContract]
    class RuntimeStatusSearchToken : ANSearchToken
    {
        #region Constructor

        /// <summary>
        /// A non-empty criterion goes through the SelectedStatus setter, which expects localized
        /// status text; an empty one defaults to the localized Running text.
        /// </summary>
        public RuntimeStatusSearchToken(ANSearchCriterion searchToken, ANSearchItemType itemType)
            :  base(searchToken, itemType)
        {
            if (!string.IsNullOrEmpty(searchToken.SearchCriterion))
            {
                SelectedStatus = searchToken.SearchCriterion;
            }
            else
            {
                SelectedStatus = LocalizedResources.N_EffectiveRuntimeStatus_Running;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The statuses offered for selection: five entries, with Starting and Stopping left out
        /// even though the converters handle them.
        /// </summary>
        static readonly IList<string> _Statuses = new List<string>() 
                                    {LocalizedResources.N_EffectiveRuntimeStatus_Running, 
                                    LocalizedResources.N_EffectiveRuntimeStatus_Stopped,
                                    LocalizedResources.N_EffectiveRuntimeStatus_Warning,
                                    LocalizedResources.N_EffectiveRuntimeStatus_Error, 
                                    LocalizedResources.N_EffectiveRuntimeStatus_Suspended};

        public static IList<string> Statuses
        {
            get
            {
               return _Statuses;
            }
        }

        public override string Name
        {
            get 
            {

                return LocalizedResources.Search_RuntimeStatusTokenName;
            }
        }

        /// <summary>
        /// The getter turns the stored AnalysisStatusInService name back into localized text; the
        /// setter stores the enum name for the localized text it receives.
        /// </summary>
        public string SelectedStatus
        {
            get
            {
                return ConvertFromAnStatus(Value);
            }

            set
            {
                if (Value != value)
                {
                    // Text that matches no known status is stored as an empty string.
                    Value = ConvertToAnStatus(value);
                    OnPropertyChanged("SelectedStatus");
                }
            }
        }
        #endregion

        /// <summary>
        /// Produces for example Runtime Status:"Running" (name part localized); this is what
        /// ToolTip joins.
        /// </summary>
        public override string ToString()
        {
            return Name + ":" + string.Format("\"{0}\"", ConvertFromAnStatus(Value));
        }
        #region Private Methods

        /// <summary>
        /// Maps each localized status label to the matching AnalysisStatusInService name; anything
        /// else, including null, yields the empty string.
        /// </summary>
        private static string ConvertToAnStatus(string status)
        {
            if (status == LocalizedResources.N_EffectiveRuntimeStatus_Running)
                return AnalysisStatusInService.Running.ToString();
            else if (status == LocalizedResources.N_EffectiveRuntimeStatus_Starting)
                return AnalysisStatusInService.Starting.ToString();
            else if (status == LocalizedResources.N_EffectiveRuntimeStatus_Stopping)
                return AnalysisStatusInService.Stopping.ToString();
            else if (status == LocalizedResources.N_EffectiveRuntimeStatus_Stopped)
                return AnalysisStatusInService.Stopped.ToString();
            else if (status == LocalizedResources.N_EffectiveRuntimeStatus_Error)
                return AnalysisStatusInService.Error.ToString();
            else if (status == LocalizedResources.N_EffectiveRuntimeStatus_Warning)
                return AnalysisStatusInService.Warning.ToString();
            else if (status == LocalizedResources.N_EffectiveRuntimeStatus_Suspended)
                return AnalysisStatusInService.Suspended.ToString();
            return string.Empty;
        }

        /// <summary>
        /// The inverse of ConvertToAnStatus; an empty or unknown stored value yields an empty
        /// string.
        /// </summary>
        private static string ConvertFromAnStatus(string status)
        {
            if (status == AnalysisStatusInService.Running.ToString())
                return LocalizedResources.N_EffectiveRuntimeStatus_Running;
            else if (status == AnalysisStatusInService.Starting.ToString())
                return LocalizedResources.N_EffectiveRuntimeStatus_Starting;
            else if (status == AnalysisStatusInService.Stopping.ToString())
                return LocalizedResources.N_EffectiveRuntimeStatus_Stopping;
            else if (status == AnalysisStatusInService.Stopped.ToString())
                return LocalizedResources.N_EffectiveRuntimeStatus_Stopped;
            else if (status == AnalysisStatusInService.Error.ToString())
                return LocalizedResources.N_EffectiveRuntimeStatus_Error;
            else if (status == AnalysisStatusInService.Warning.ToString())
                return LocalizedResources.N_EffectiveRuntimeStatus_Warning;
            else if (status == AnalysisStatusInService.Suspended.ToString())
                return LocalizedResources.N_EffectiveRuntimeStatus_Suspended;

            return string.Empty;
        }

        #endregion
    }

    /// <summary>
    /// Only SelectedTemplate is marked as a data member here; it stores the chosen template text in
    /// the inherited Value.
    /// </summary>
    [DataContract]
    class TemplateSearchToken : ANSearchToken
    {
        #region Constructor

        /// <summary>
        /// An empty filter value becomes the localized None text, which the SelectedTemplate setter
        /// turns back into an empty stored value.
        /// </summary>
        public TemplateSearchToken(AFSearchFilterToken searchToken, ANSearchItemType itemType, AFDatabase database)
            : base(searchToken, itemType, database)
        {
            if (string.IsNullOrEmpty(searchToken.Value))
            {
                SelectedTemplate = LocalizedResources.Search_None;
            }
            else
            {
                SelectedTemplate = searchToken.Value;
            }
        }

        #endregion

        #region Public Properties

        public override string Name
        {
            get
            {
                return LocalizedResources.Search_TemplateTokenName;
            }
        }

        /// <summary>
        /// Rebuilt from the database on every read. The first entry is always None, followed by
        /// each template as Target\Name, or just Name when it has no target; item types other than
        /// Analysis and Notification get only None.
        /// </summary>
        public IList<string> Templates
        {
            get
            {
                IList<string> templates = new List<string>() { LocalizedResources.Search_None };



                if (ItemType == ANSearchItemType.Analysis)
                {
                    var analysisTemplates = ANDatabase.GetTemplates<AFAnalysisTemplate>(Database);
                    foreach (AFAnalysisTemplate e in analysisTemplates)
                    {
                        templates.Add(GetTargetName<AFAnalysisTemplate>(e) + e.Name);
                    }
                }
                else if (ItemType == ANSearchItemType.Notification)
                {
                    var notifTemplates = ANDatabase.GetTemplates<AFNotificationRuleTemplate>(Database);
                    foreach (AFNotificationRuleTemplate e in notifTemplates)
                    {
                        templates.Add(GetTargetName<AFNotificationRuleTemplate>(e) + e.Name);
                    }
                }
                return templates;
            }
        }

        [DataMember]
        public string SelectedTemplate
        {
            get
            {
                return ConvertFromAFToken(Value);
            }

            set
            {
                if (Value != value)
                {
                    // None is stored as empty; any other text, including a Target\ prefix taken
                    // from Templates, is stored unchanged.
                    Value = ConvertToTemplateToken(value);
                    OnPropertyChanged("SelectedTemplate");
                }
            }
        }

        #endregion

  
        public override string ToString()
        {
            return Name + ":" + string.Format("\"{0}\"", ConvertFromAFToken(Value));
        }
        #region Private Methods

        /// <summary>
        /// Converts analysis template localized string into the token that should be passed to
        /// the API.  The token is the template name.
        /// </summary>
        /// <param name="name">Analysis template name</param>
        /// <returns>Analysis template token</returns>
        private static string ConvertToTemplateToken(string name)
        {
            if (name == LocalizedResources.Search_None)
                return string.Empty;

            return name;
        }

        /// <summary>
        /// Empty maps to None; null falls to the default branch and is returned as null.
        /// </summary>
        private static string ConvertFromAFToken(string path)
        {
            switch (path)
            {
                case "":
                    // This returns the localized Search_None text that ConvertToTemplateToken
                    // checks for.
                    return LocalizedResources.Search_None;

                default:
                    return path;
            }
        }


        /// <summary>
        /// Used to get the NotificationTemplate Target's or the AnalysisTemplate Target's name
        /// *Assuming target is never an EventFrame
        /// </summary>
        /// <typeparam name="T">NotificationTemplate/AnalysisTemplate</typeparam>
        /// <param name="template">NotificationTemplate/AnalysisTemplate</param>
        /// <returns>NotificationTemplate Target name/AnalysisTemplate Target name</returns>
        private static string GetTargetName<T>(T template)
        {
            // This branch is taken when T is AFAnalysisTemplate or one of its base types; the
            // as-cast plus the null checks then decide whether a target name is available.
            if (typeof(T).IsAssignableFrom(typeof(AFAnalysisTemplate)))
            {
                AFAnalysisTemplate analysisTemplate = template as AFAnalysisTemplate;
                if (!(analysisTemplate == null || analysisTemplate.Target == null))
                {
                    // The trailing backslash separates the target from the template name in the
                    // Templates entries, for example Target\Name.
                    return analysisTemplate.Target.Name + "\\";
                }
            }
            else if (typeof(T).IsAssignableFrom(typeof(AFNotificationRuleTemplate)))
            {
                AFNotificationRuleTemplate notifTemplate = template as AFNotificationRuleTemplate;
                if (!(notifTemplate == null || notifTemplate.Target == null))
                {
                    return notifTemplate.Target.Name + "\\";
                }
            }
            // No target, or a type matching neither branch, adds no prefix, so the entry is the
            // bare template name.
            return string.Empty;
        }
        #endregion
    }

    #endregion
}
