using System;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Class for holding search options for AF search.
    /// </summary>
    public class SearchOptions
    {
        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="textSearchField">Specified string search path.</param>
        /// <param name="textSearchOption">Specified string comparison operation.</param>
        /// <param name="bIncludeChildren">Whether or not to include children in the search.</param>
        /// <param name="maxCount">The maximum amount of AF Objects to retrieve from search.</param>
        public SearchOptions(AFSearchField textSearchField, AFUITextSearchOption textSearchOption, bool bIncludeChildren, int maxCount)
        {
            this.AFSearchField = textSearchField;
            this.AFUITextSearchOption = textSearchOption;
            this.IncludeChildren = bIncludeChildren;

            // A zero or negative maxCount falls back to the user setting.
            if (maxCount > 0)
            {
                this.mMaxCount = maxCount;
            }
            else
            {
                this.mMaxCount = UserSettings.MaximumQueryCount;
            }
        }

        #endregion // Construction

        #region Implementation

        protected bool mIncludeChildren = true;
        /// <summary>
        /// The constructor always overwrites this value.
        /// </summary>
        protected int mMaxCount = 1000;
        protected AFUITextSearchOption mAFTextSearchOption = AFUITextSearchOption.StartsWith;
        protected AFSearchField mAFSearchField = AFSearchField.Name;

        /// <summary>
        /// Gets/Sets the field to search.
        /// </summary>
        public AFSearchField AFSearchField
        {
            get
            {
                return mAFSearchField;
            }
            set
            {
                mAFSearchField = value;
            }
        }

        /// <summary>
        /// Gets/Sets the string comparison operation.
        /// </summary>
        public AFUITextSearchOption AFUITextSearchOption
        {
            get
            {
                return mAFTextSearchOption;
            }
            set
            {
                mAFTextSearchOption = value;
            }
        }

        /// <summary>
        /// Gets/Sets whether or not to include child elements for a hierarchical search
        /// </summary>
        public bool IncludeChildren
        {
            get
            {
                return mIncludeChildren;
            }
            set
            {
                mIncludeChildren = value;
            }
        }

        /// <summary>
        /// Gets/Sets the maximum count of results of the search.
        /// </summary>
        public int MaxCount
        {
            get
            {
                return mMaxCount;
            }
            set
            {
                mMaxCount = value;
            }
        }

        /// <summary>
        /// Apply Search Option to query.
        /// </summary>
        public string ApplySearchOption(string query)
        {
            return ApplySearchOption(query, AFUITextSearchOption);
        }

        /// <summary>
        /// Apply Search Option to query.
        /// </summary>
        public static string ApplySearchOption(string query, AFUITextSearchOption option)
        {
            // A null query is treated as empty. An empty query with Contains becomes "**", and
            // with StartsWith becomes "*".
            string sNewOption = query != null ? query : string.Empty;

            string sBegPostfix = string.Empty;
            string sEndingPostfix = string.Empty;

            // Adds a "*" wildcard only where it is missing. "pump" becomes "*pump*" for Contains,
            // "pump*" for StartsWith and "*pump" for EndsWith, and "*pump" with Contains becomes
            // "*pump*". Any other option returns the query unchanged.
            switch (option)
            {
                case AFUITextSearchOption.Contains:
                {
                    if (!sNewOption.StartsWith("*"))
                        sBegPostfix = "*";
                    if (!sNewOption.EndsWith("*"))
                        sEndingPostfix = "*";
                    break;
                }
                case AFUITextSearchOption.StartsWith:
                {
                    if (!sNewOption.EndsWith("*"))
                        sEndingPostfix = "*";
                    break;
                }
                case AFUITextSearchOption.EndsWith:
                {
                    if (!sNewOption.StartsWith("*"))
                        sBegPostfix = "*";
                    break;
                }
            }
            sNewOption = string.Format("{0}{1}{2}", sBegPostfix, sNewOption, sEndingPostfix);

            return sNewOption;
        }
        #endregion // Implementation
    }
}
