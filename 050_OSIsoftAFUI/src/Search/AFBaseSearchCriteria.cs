using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI.Search
{
    /// <summary>
    /// The criteria of a search shown in the explorer: what to find, how to page and sort it, and how
    /// it is kept in the user settings.
    /// </summary>
    public class AFBaseSearchCriteria
    {
        /// <summary>The database searched.</summary>
        protected AFDatabase mDatabase;
        /// <summary>Largest number of results a page holds; 0 or less takes the user setting.</summary>
        protected int mMaximumQueryCount;
        /// <summary>Total number of matches the last search found.</summary>
        protected int mTotalCount;
        private string mNameFilter = string.Empty;
        private string mDescriptionFilter = string.Empty;
        private AFUITextSearchOption mTextSearchOption = AFUITextSearchOption.StartsWith;

        public AFBaseSearchCriteria()
        {
        }

        public AFBaseSearchCriteria(AFDatabase database)
        {
            mDatabase = database;
        }

        /// <summary>The database searched.</summary>
        public virtual AFDatabase Database
        {
            get { return mDatabase; }
            set { mDatabase = value; }
        }

        /// <summary>The object the search belongs to (a search folder), if any.</summary>
        public virtual object Parent { get; set; }

        /// <summary>The kind of objects this criteria finds.</summary>
        public virtual AFIdentity SearchAFIdentity
        {
            get { return AFIdentity.None; }
        }

        /// <summary>Name (mask) the found objects must match.</summary>
        public virtual string NameFilter
        {
            get { return mNameFilter; }
            set { mNameFilter = value ?? string.Empty; }
        }

        /// <summary>Description (mask) the found objects must match.</summary>
        public string DescriptionFilter
        {
            get { return mDescriptionFilter; }
            set { mDescriptionFilter = value ?? string.Empty; }
        }

        /// <summary>Name of a category the found objects must have.</summary>
        public string Category { get; set; }

        /// <summary>How the text of <see cref="NameFilter"/> is matched.</summary>
        public AFUITextSearchOption TextSearchOption
        {
            get { return mTextSearchOption; }
            set { mTextSearchOption = value; }
        }

        /// <summary>The field the text filter is matched against.</summary>
        public AFSearchField TextSearchField { get; set; } = AFSearchField.Name;

        /// <summary>
        /// Whether <see cref="TextSearchOption"/> is applied to the name filter: set for criteria built
        /// from the search panel, and only in effect for a name filter searched by name.
        /// </summary>
        public bool ApplyTextOptionToNameFilter
        {
            get { return mApplyTextOptionToNameFilter && !string.IsNullOrEmpty(NameFilter) && TextSearchField == AFSearchField.Name; }
            set { mApplyTextOptionToNameFilter = value; }
        }
        private bool mApplyTextOptionToNameFilter;

        /// <summary>Version of the saved form of the criteria.</summary>
        public int Version { get; set; }

        /// <summary>The name filter with the text option applied, as the search is given it.</summary>
        public string UIOptionNameFilter
        {
            get { return ApplyTextOptionToNameFilter ? SearchOptions.ApplySearchOption(NameFilter, TextSearchOption) : NameFilter; }
        }

        public AFSortField SortField { get; set; } = AFSortField.Name;

        public AFSortOrder SortOrder { get; set; } = AFSortOrder.Ascending;

        /// <summary>Largest number of results a page holds.</summary>
        public int MaximumQueryCount
        {
            get { return mMaximumQueryCount > 0 ? mMaximumQueryCount : UserSettings.MaximumQueryCount; }
            set { mMaximumQueryCount = value; }
        }

        /// <summary>Index of the first result of the current page.</summary>
        public int StartingIndex { get; set; }

        /// <summary>Total number of matches of the last search.</summary>
        public int TotalCount
        {
            get { return mTotalCount; }
            set { mTotalCount = value; }
        }

        /// <summary>Whether the last search was a quick search of the text only.</summary>
        public bool QuickSearchUsed { get; set; }

        /// <summary>Whether a "next page" link is shown although the total is not known.</summary>
        public virtual bool ForceShowOfNext
        {
            get { return false; }
        }

        /// <summary>Error text of the last search, or null.</summary>
        public string Status { get; set; }

        /// <summary>The text of the last advanced search.</summary>
        public string LastFullSearchString { get; set; }

        /// <summary>The query the last advanced search ran.</summary>
        public string LastAdvancedSearchQuery { get; set; }

        /// <summary>Whether the results come in more than one page.</summary>
        private System.Collections.IList mReturnedListFromSearchDialog;

        /// <summary>The list a search dialog found, kept so the search folder shows it without searching again.</summary>
        public System.Collections.IList ReturnedListFromSearchDialog
        {
            get { return mReturnedListFromSearchDialog; }
        }

        /// <summary>Whether <see cref="ReturnedListFromSearchDialog"/> is to be shown.</summary>
        public bool ReturnedListFromSearchDialogValid { get; set; }

        public void SetReturnedListFromSearchDialog(System.Collections.IList list, bool searchDone)
        {
            mReturnedListFromSearchDialog = list;
            ReturnedListFromSearchDialogValid = searchDone && list != null;
        }

        /// <summary>Points the criteria at another database (the derived criteria look their objects up again there).</summary>
        public virtual void ReconcileDatabase(AFDatabase database)
        {
            if (database != null)
                Database = database;
        }

        public virtual bool Paged()
        {
            return TotalCount > MaximumQueryCount;
        }

        /// <summary>Starts the next search at its first page.</summary>
        internal virtual void ResetSearch()
        {
            StartingIndex = 0;
            mTotalCount = 0;
            Status = null;
        }

        public string GetErrorStatus()
        {
            return Status;
        }

        /// <summary>Runs the search and returns its first page; the base criteria finds nothing.</summary>
        public virtual IAFList Find()
        {
            return null;
        }

        /// <summary>Runs a search on the name filter only.</summary>
        public virtual IAFList QuickSearch()
        {
            return Find();
        }

        /// <summary>Moves to the page a paging link names and searches it.</summary>
        public virtual IAFList UpdatePage(IWin32Window window, string activeLink, out int startingIndex)
        {
            startingIndex = AFGridViewPageRow.GetStartingIndex(window, activeLink, StartingIndex, MaximumQueryCount, TotalCount, ForceShowOfNext);
            if (startingIndex < 0)
                return null;
            StartingIndex = startingIndex;
            return Find();
        }

        public virtual bool PersistedDataExists(string name)
        {
            return UserSettings.NewVersionPersisted(name, this);
        }

        public virtual void SaveCriteria(string name)
        {
            UserSettings.SaveClass(name, this, Database);
        }

        public virtual void RestoreCriteria(string name)
        {
            UserSettings.RestoreClass(name, GetType(), this, false, Database);
        }

        /// <summary>Whether an object the criteria names (template, category, root) could not be found in the database.</summary>
        protected virtual bool DatabaseDependentObjectFailed()
        {
            return false;
        }

        /// <summary>Brings criteria saved by an older version up to date; true when something changed.</summary>
        protected virtual bool UpgradeCriteria()
        {
            return false;
        }

        /// <summary>Copies what the copy of a criteria must not share with its original.</summary>
        protected virtual void DeepCopy(object clone)
        {
        }

        /// <summary>Copies the criteria fields of one criteria into another of the same kind.</summary>
        public static void CopyFields(AFBaseSearchCriteria target, AFBaseSearchCriteria source)
        {
            if (target == null || source == null)
                return;
            foreach (FieldInfo field in GetFields(source.GetType()))
            {
                if (field.IsInitOnly || field.IsNotSerialized || !field.DeclaringType.IsInstanceOfType(target))
                    continue;
                field.SetValue(target, field.GetValue(source));
            }
            source.DeepCopy(target);
        }

        private static IEnumerable<FieldInfo> GetFields(Type type)
        {
            for (; type != null && type != typeof(object); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return field;
        }

        /// <summary>The kind of objects a criteria finds, or None for no criteria.</summary>
        public static AFIdentity GetSearchAFIdentity(AFBaseSearchCriteria criteria)
        {
            return criteria == null ? AFIdentity.None : criteria.SearchAFIdentity;
        }

        /// <summary>The element template of the given name in the searched database, or null.</summary>
        protected AFElementTemplate GetElementTemplate(string name)
        {
            if (string.IsNullOrEmpty(name) || Database == null)
                return null;
            return Database.ElementTemplates[name];
        }

        /// <summary>The element category of the given name in the searched database, or null.</summary>
        protected AFCategory GetElementCategory(string name)
        {
            if (string.IsNullOrEmpty(name) || Database == null)
                return null;
            return Database.ElementCategories[name];
        }
    }
}
