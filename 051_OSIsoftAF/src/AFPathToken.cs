using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;

namespace OSIsoft.AF
{
    /// <summary>
    /// Represents a token in an AFPath, AFAttributePath or AFConnectionStringPath string.
    /// </summary>
    /// <seealso cref="T:System.IEquatable{OSIsoft.AF.AFPathToken}"/>
    [Serializable]
    public struct AFPathToken : IEquatable<AFPathToken>
    {
        /// <summary>
        /// The default value has a null filter list, so it is a name/ID token with no name, an
        /// empty ID and no point ID.
        /// </summary>
        internal static AFPathToken Empty;

        /// <summary>
        /// Null marks a name/ID token and non-null marks a filter token. IsNameOrID, ToString,
        /// Equals, GetHashCode and ToPathString all branch on this. Once the list exists, copies of
        /// the struct share it, so a filter added through one copy shows up in the others. Each
        /// copy still keeps its own NeedsToBeSorted.
        /// </summary>
        private List<AFPathFilter> _filters;

        #region Properties

        /// <summary>
        /// Gets the identity represented by the token.
        /// </summary>
        /// <value>
        /// The <see cref="AFIdentity"/>
        /// </value>
        public AFIdentity Identity { get; internal set; }

        /// <summary>
        /// Gets the name represented by the token.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the ID represented by the token.
        /// </summary>
        public Guid ID { get; }

        /// <summary>
        /// Gets the point ID represented by the token.
        /// </summary>
        public int PointID { get; }

        /// <summary>
        /// Gets whether the token holds a point ID.
        /// </summary>
        public bool HasPointID { get; }

        /// <summary>
        /// Gets whether the name is preferred over the ID.
        /// </summary>
        public bool NameIsPreferred { get; }

        /// <summary>
        /// Gets whether an attribute is preferred.
        /// </summary>
        public bool AttributeIsPreferred { get; }

        /// <summary>
        /// Gets the filters specified for the token.
        /// </summary>
        /// <value>
        /// The <c>list</c> of <c>AFPathFilter's</c> or empty list.
        /// </value>
        /// <seealso cref="T:OSIsoft.AF.AFPathFilter"/>
        public IList<AFPathFilter> Filters
        {
            get
            {
                IList<AFPathFilter> iFilters = _filters;
                // A name/ID token reports an empty list, so callers can read Filters.Count without
                // a null check.
                return iFilters ?? ArrayHelper<AFPathFilter>.EmptyList;
            }
        }

        /// <summary>
        /// Specifies a filter to apply to the identity represented by the token
        /// </summary>
        /// <param name="type">
        /// The <see cref="AFPathFilterType"/> for the filter.
        /// </param>
        /// <param name="expression">
        /// The expression to be used by the filter.
        /// The default is <c>null</c>.
        /// </param>
        /// <param name="index">
        /// If the filter is <c>AFPathFilterType.Index</c>, then the index into the set of objects defined by the path up to that point.
        /// The default is <c>-1</c>.
        /// For positive values, the index starts with <c>0</c> as the beginning of the collection of objects.
        /// For negative values, the index starts with <c>-1</c> for the end of the collection and I increment the index moving towards the beginning of the collection.
        /// </param>
        public void AddFilter(AFPathFilterType type, string expression = null, int index = -1)
        {                     
            // -1 is the "no index" value, so an Index filter must give a real position.
            if ((type == AFPathFilterType.Index) && (index == -1))
            {
                 throw new ArgumentException(Properties.Resources.ERR_FILTER_INDEX_MUST_BE_SPECIFIED, AFPathFilterType.Index.ToString());
            }

            // The first filter always becomes a new entry, even an Index one. Adding any filter
            // turns a name/ID token into a filter token. Its Name and ID are then left out of
            // equality, hashing and path text.
            bool appendToken = (_filters == null);
            if (appendToken)
            {
                _filters = new List<AFPathFilter>();
            }

            AFPathFilter filter;
            // A later Index filter does not stand alone. It sets the index of the previous filter,
            // so an expression filter followed by an Index filter becomes one filter holding both.
            if (appendToken || (type != AFPathFilterType.Index))
            {
                filter = new AFPathFilter(type, expression, index);
                _filters.Add(filter);
            }
            else
            {
                // We have an index and last filter was an index, so combine
                filter = _filters[_filters.Count - 1];
                // AFPathFilter is a struct, so the changed copy has to be written back into the
                // list.
                filter.Index = index;
                _filters[_filters.Count - 1] = filter;                
            }            
            // The check uses the combined filter, so a negative index merged here still turns on
            // the descending sort. Because this is a struct method, the flag changes only on the
            // variable the call was made on, not on copies.
            DetermineIfNeedsToBeSorted(filter);
        }

        /// <summary>
        /// Checks to see if the token needs to be sorted.
        /// </summary>
        public bool NeedsToBeSorted { get; internal set; }

        #endregion Properties

        #region Public Commands

        /// <summary>
        /// Parses the given path into a list of <see cref="AFPathToken"/> strings.
        /// </summary>
        /// <param name="path">The path to parse.</param>
        /// <param name="relativeFrom">An optional AFObject to be the beginning of <paramref name="path"/>.</param>
        /// <param name="allowDynamic">Allow the path to be dynamic.</param>
        /// <param name="preferredIdentity">The preferred identity to be used in server calls</param>
        /// <returns>
        /// A <c>list</c> of <see cref="AFPathToken"/> objects representing <c>path</c>, once it has been parsed
        /// </returns>
        public static IList<AFPathToken> ParsePath(string path, AFObject relativeFrom = null, bool allowDynamic = false, AFIdentity preferredIdentity = AFIdentity.Attribute)
        {
            // Parsing lives in AFPath; this only exposes it on the token type.
            return AFPath.ParseIntoTokens(path, relativeFrom, allowDynamic, preferredIdentity);
        }

        #endregion Public Commands

        #region Public Overrides

        /// <summary>
        /// Returns a descriptive string representing the <see cref="AFPathToken"/>.  This is only used for diagnostic information and is not supported for consumption by tools.
        /// </summary>
        /// <returns>
        /// A <c>string</c> representing <see cref="AFPathToken"/>, this is only used for diagnostic information.
        /// </returns>
        public override string ToString()
        {
            if (IsNameOrID)
            {
                // A point ID takes the place of the GUID in the diagnostic text, using the same
                // format.
                if (HasPointID)
                {
                    return AFSupport.FormatString(Properties.Resources.FMT_PathToken_NameOrID, Identity, Name, PointID, NameIsPreferred, AttributeIsPreferred, NeedsToBeSorted);
                }
                else
                {
                    return AFSupport.FormatString(Properties.Resources.FMT_PathToken_NameOrID, Identity, Name, AFETWTrace.Format(ID), NameIsPreferred, AttributeIsPreferred, NeedsToBeSorted);
                }
            }
            else
            {
                StringBuilder buffer = new StringBuilder(AFSupport.FormatString(Properties.Resources.FMT_PathToken_Filters, Identity, AttributeIsPreferred, NeedsToBeSorted));

                // Each filter uses its diagnostic ToString here, so this is not path syntax;
                // ToPathString produces that.
                foreach (AFPathFilter filter in Filters)
                {
                    buffer.AppendFormat((IFormatProvider)CultureInfo.CurrentCulture, "[{0}]", filter);
                }
                return buffer.ToString();
            }
        }
        #endregion Public Overrides

        #region IEquatable overrides

        /// <summary>
        /// Compares if two <c>AFPathToken</c> are equal
        /// </summary>
        /// <param name="obj"> The <c>AFPathToken</c> to compare </param>
        /// <returns><c>true</c> if equal, <c>false</c> otherwise</returns>
        public bool Equals(AFPathToken obj)
        {
            // NeedsToBeSorted takes part in equality, and GetSortedList and GetFirstItemList clear
            // it. A token can therefore stop equalling an otherwise identical one after its
            // results are sorted. GetHashCode leaves the flag out.
            if (Identity != obj.Identity)
            {
                return false;
            }
            else if (AttributeIsPreferred != obj.AttributeIsPreferred)
            {
                return false;
            }
            else if (NeedsToBeSorted != obj.NeedsToBeSorted)
            {
                return false;
            }
            else if (IsNameOrID != obj.IsNameOrID)
            {
                // A name/ID token never equals a filter token.
                return false;
            }
            else if (IsNameOrID)
            {
                // Names match regardless of case; the GUID must match exactly.
                if (!String.Equals(Name, obj.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                if (ID != obj.ID)
                {
                    return false;
                }

                if (NameIsPreferred != obj.NameIsPreferred)
                {
                    return false;
                }
            }
            else // We have filters
            {
                // Filters must match one for one, in the same order.
                if (Filters.Count != obj.Filters.Count)
                {
                    return false;
                }

                for (int i = 0; i < Filters.Count; ++i)
                {
                    if (Filters[i] != obj.Filters[i])
                    {
                        return false;
                    }
                }
            }                        
            
            return true;
        }

        /// <summary>
        /// Compares if two <c>AFPathToken</c> are equal
        /// </summary>
        /// <param name="obj"> The <c>AFPathToken</c> to compare </param>
        /// <returns><c>true</c> if equal, <c>false</c> otherwise</returns>
        [DebuggerStepThrough]
        public override bool Equals(object obj) => obj is AFPathToken && Equals((AFPathToken)obj);

        /// <summary>
        /// Gets the hash code for this <c>AFPathToken</c>
        /// </summary>
        /// <returns> Hash code</returns>
        [DebuggerStepThrough]
        public override int GetHashCode()
        {
            // Follows the same two branches as Equals. Name/ID tokens hash the name, ID and
            // preference; filter tokens hash each filter in order.
            int hash = AFSupport.CombineHashCodes(Identity, AttributeIsPreferred);
            if (IsNameOrID)
            {
                int nameHash = (Name == null) ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
                hash = AFSupport.CombineHashCodes(hash, nameHash, ID, NameIsPreferred);
            }
            else // We have filters
            {
                foreach (AFPathFilter filter in Filters)
                {
                    hash = AFSupport.CombineHashCodes(hash, filter);
                }
            }                                                

            return hash;
        }

        /// <summary>Determines whether the specified <c>AFPathToken</c>s are equal.
        /// </summary>
        /// <param name="lhs">The first <c>AFPathToken</c> to compare</param>
        /// <param name="rhs">The second <c>AFPathToken</c> to compare</param>/// 
        /// <returns>
        /// <c>true</c> if the specified <c>AFPathToken</c>s are equal; otherwise, <c>false</c>.
        /// </returns>        
        [DebuggerStepThrough]
        public static bool operator ==(AFPathToken lhs, AFPathToken rhs) => lhs.Equals(rhs);
        /// <summary>Determines whether the specified <c>AFPathToken</c>s are unequal.
        /// </summary>
        /// <param name="lhs">The first <c>AFPathToken</c> to compare</param>
        /// <param name="rhs">The second <c>AFPathToken</c> to compare</param>
        /// <returns>
        /// <c>true</c> if the specified <c>AFPathToken</c>s are unequal; otherwise, <c>false</c>.
        /// </returns>        
        [DebuggerStepThrough]
        public static bool operator !=(AFPathToken lhs, AFPathToken rhs) => !lhs.Equals(rhs);

        #endregion IEquatable overrides

        #region Internal Properties
        
        /// <summary>
        /// Gets the sort order for the <see cref="AFPathToken"/>.
        /// </summary>
        /// <value>
        /// A <see cref="AFSortOrder"/>.
        /// </value>
        internal AFSortOrder SortOrder { get; private set; }

        /// <summary>
        /// Check to see if the token is name or ID only or if it contains filter components.  The nameOrID contruct provides faster processing.
        /// </summary>
        /// <value>
        /// <c>true</c> if it only contains a name and/or ID, and <c>false</c> if it contains filter components.
        /// </value>
        internal bool IsNameOrID => (_filters == null);       

        /// <summary>
        /// Gets the identity used when bulk loading objects for this token.
        /// </summary>
        internal AFIdentity BulkIdentity
        {
            get
            {
                // Singular and plural identities map to the singular one. Unknown tells
                // SupportsBulkLoad the identity cannot be bulk loaded.
                switch (Identity)
                {
                    case AFIdentity.Element:
                    case AFIdentity.Elements:
                        return AFIdentity.Element;
                    case AFIdentity.EventFrame:
                    case AFIdentity.EventFrames:
                        return AFIdentity.EventFrame;
                    default:
                        return AFIdentity.Unknown;
                }
            }
        }
        #endregion

        #region Internal Commands

        internal string ToPathString()
        {
            if (IsNameOrID)
            {
                string idText;

                // A point ID wins over the GUID, and an empty GUID counts as no ID. With Identity
                // Element, name "Pump" and a GUID, NameIsPreferred true gives
                // "Element[Pump;{guid}]" and false gives "Element[{guid};Pump]".
                if (HasPointID)
                {
                    idText = PointID.ToString(CultureInfo.InvariantCulture);
                }
                else if (ID != Guid.Empty)
                {
                    // "B" writes the GUID in braces, with hyphens.
                    idText = ID.ToString("B", CultureInfo.InvariantCulture);
                }
                else
                {
                    idText = null;
                }

                if (String.IsNullOrEmpty(idText))
                {
                    // "[.]" already carries its brackets, so it is appended as is: "Element[.]"
                    // rather than "Element[[.]]". With no ID and a null name the result is the
                    // identity followed by "[]".
                    if (String.Equals(Name, "[.]", StringComparison.OrdinalIgnoreCase))
                    {
                        return String.Format(CultureInfo.InvariantCulture, "{0}{1}", Identity, Name); 
                    }
                    else
                    {
                        return String.Format(CultureInfo.InvariantCulture, "{0}[{1}]", Identity, Name);
                    }                        
                }
                else if (String.IsNullOrEmpty(Name))
                {
                    return String.Format(CultureInfo.InvariantCulture, "{0}[{1}]", Identity, idText);
                }
                else if (NameIsPreferred)
                {
                    return String.Format(CultureInfo.InvariantCulture, "{0}[{1};{2}]", Identity, Name, idText);
                }
                else
                {
                    return String.Format(CultureInfo.InvariantCulture, "{0}[{1};{2}]", Identity, idText, Name);
                }
            }
            else
            {
                // Filter tokens write the identity through AFEnumConverter, then each filter's own
                // path text in order.
                StringBuilder buffer = new StringBuilder(AFEnumConverter.ConvertToString(Identity));

                foreach (AFPathFilter filter in Filters)
                {
                    buffer.Append(filter.ToPathString());
                }

                return buffer.ToString();
            }
        }

        internal bool SupportsBulkLoad()
        {
            // Only a plain name lookup qualifies. Filter tokens, tokens with a GUID, empty names
            // and the relative markers ".", ".." and "[.]" are all excluded.
            if (!IsNameOrID || ID != Guid.Empty || String.IsNullOrEmpty(Name) || Name == "." || Name == ".." || Name == "[.]")
            {
                return false;
            }

            // In practice this means Element and EventFrame identities, singular or plural.
            return BulkIdentity != AFIdentity.Unknown;
        }

        /// <summary>
        /// Gets the maximum path depth and path length that may be passed to the server when bulk loading this identity.
        /// </summary>
        /// <param name="system">The system whose server compatibility decides the limits.</param>
        /// <param name="maxDepth">The maximum number of path components.</param>
        /// <param name="maxLength">The maximum path length.</param>
        internal void GetMaxBulkLoadPath(PISystem system, out int maxDepth, out int maxLength)
        {
            // system is only read in this branch, so other identities never touch it.
            if (BulkIdentity == AFIdentity.Element)
            {
                // The absolute maximum path length that can be passed to the server is 1024 characters and must consist of no more than 31 slashes or path components (AFELUtility.VisitWebIDPath())
                // Given that we want to capture a little room to allow for appending ".WebId" or similar to the end we limit to 23.  Add add an additional 2 for the "\\"
                maxDepth = 25;
                maxLength = (system.ServerCompatibilityNumber >= 2700000) ? 1000 : 420;
            }
            else
            {
                // All other identities don't have a limit; if there is a limit imposed by the server and you want to run against an old server then a hard coded limit is probably involved
                maxDepth = Int32.MaxValue;
                // Int32.MaxValue means callers apply no limit.
                maxLength = Int32.MaxValue;
            }
        }

        /// <summary>
        /// Sorts at most once per token: the flag is cleared after sorting, so a later call returns
        /// items as given. The clear only lasts when the token is passed by reference, as
        /// AFPathFilter.AddFoundItems does.
        /// </summary>
        internal IList<T> GetSortedList<T>(IList<T> items) where T : AFObject
        {
            if (NeedsToBeSorted)
            {
                items = AFCollection<T>.CopyToSortedArray(items);
                NeedsToBeSorted = false;
            }

            return items;
        }

        /// <summary>
        /// Cuts the passed list down in place to its first entry, sorting first if still needed.
        /// Empty and one-item lists are returned untouched, and the flag stays set for them.
        /// </summary>
        internal IList<T> GetFirstItemList<T>(List<T> items) where T : AFObject
        {
            if (items.Count > 1)
            {
                if (NeedsToBeSorted)
                {
                    // List.Sort uses the default comparer of T.
                    items.Sort();
                    NeedsToBeSorted = false;
                }

                items.RemoveRange(1, items.Count - 1);
            }
            
            return items;
        }
        #endregion Internal Commands

        #region Implementation
        
        /// <summary>
        /// This only ever sets the flag and never clears it, so a sort needed by an earlier filter
        /// stays needed.
        /// </summary>
        private void DetermineIfNeedsToBeSorted(AFPathFilter filter)
        {
            // An index below -1 counts from the end, so it sets a descending sort order and skips
            // the identity list below.
            if (filter.HasReverseIndex)
            {
                // Check for negative indexes
                SortOrder = AFSortOrder.Descending;
                NeedsToBeSorted = true;
                return;
            }
            

            // Check to see if we have a collection with no sort order
            switch (Identity)
            {
                // These identities always need sorting. Others keep SortOrder at its default and
                // sort only for a reverse index.
                case AFIdentity.UOM:
                case AFIdentity.UOMs:
                case AFIdentity.UOMBaseClass:
                case AFIdentity.UOMBaseClasses:
                case AFIdentity.UOMClass:
                case AFIdentity.UOMClasses:
                case AFIdentity.EnumerationValue:
                case AFIdentity.Adjustment:
                case AFIdentity.Adjustments:
                case AFIdentity.Attribute:
                case AFIdentity.Attributes:
                case AFIdentity.AttributeTemplate:
                case AFIdentity.AttributeTemplates:
                case AFIdentity.CategoryAnalysis:
                case AFIdentity.CategoriesAnalysis:
                case AFIdentity.CategoryAttribute:
                case AFIdentity.CategoriesAttribute:
                case AFIdentity.CategoryElement:
                case AFIdentity.CategoriesElement:
                case AFIdentity.CategoryNotificationRule:
                case AFIdentity.CategoriesNotificationRule:
                case AFIdentity.CategoryReferenceType:
                case AFIdentity.CategoriesReferenceType:
                case AFIdentity.CategoryTable:
                case AFIdentity.CategoriesTable:
                case AFIdentity.Connection:
                case AFIdentity.Connections:
                case AFIdentity.Layer:
                case AFIdentity.Layers:
                case AFIdentity.Library:
                case AFIdentity.Libraries:
                case AFIdentity.NotificationContent:
                case AFIdentity.NotificationContents:
                case AFIdentity.PlugInAnalysisRule:
                case AFIdentity.PlugInsAnalysisRule:
                case AFIdentity.PlugInTimeRule:
                case AFIdentity.PlugInsTimeRule:
                case AFIdentity.PlugInDataReference:
                case AFIdentity.PlugInsDataReference:
                case AFIdentity.PlugInDeliveryChannel:
                case AFIdentity.PlugInsDeliveryChannel:
                case AFIdentity.Port:
                case AFIdentity.Ports:
                case AFIdentity.Result:
                case AFIdentity.Results:
                case AFIdentity.CollectiveMember:
                case AFIdentity.CollectiveMembers:
                case AFIdentity.SecurityIdentity:
                case AFIdentity.SecurityIdentities:
                case AFIdentity.SecurityMapping:
                case AFIdentity.SecurityMappings:
                case AFIdentity.NotificationRuleSubscriber:
                case AFIdentity.NotificationRuleSubscribers:
                    NeedsToBeSorted = true;
                    break;
            }                       
        }

        #endregion Implementation

        #region Public Constructors

        /// <summary>
        /// Creates a token for an identity with an optional name and ID.
        /// </summary>
        /// <param name="identity">The identity represented by the token.</param>
        /// <param name="name">The name represented by the token.</param>
        /// <param name="id">The ID represented by the token.</param>
        /// <param name="nameIsPreferred">Whether the name is preferred over the ID.</param>
        /// <param name="attributeIsPreferred">Whether an attribute is preferred.</param>
        public AFPathToken(AFIdentity identity, string name = null, Guid? id = null, bool nameIsPreferred = false, bool attributeIsPreferred = false)
            : this(identity, name, id, nameIsPreferred, attributeIsPreferred, false, 0)
        {
        }

        /// <summary>
        /// Creates a token for an identity with a single filter.
        /// </summary>
        /// <param name="identity">The identity represented by the token.</param>
        /// <param name="type">The <see cref="AFPathFilterType"/> for the filter.</param>
        /// <param name="expression">The expression to be used by the filter.</param>
        /// <param name="index">The index used by the filter.</param>
        public AFPathToken(AFIdentity identity, AFPathFilterType type, string expression = null, int index = -1)
            : this()
        {
            // Identity must be set before the sort check, which reads it.
            Identity = identity;
            _filters = new List<AFPathFilter>();
            AFPathFilter filter = new AFPathFilter(type, expression, index);
            _filters.Add(filter);
            DetermineIfNeedsToBeSorted(filter);
        }

        #endregion Public Constructors

        #region Internal Constructors

        /// <summary>
        /// this() zero-fills SortOrder and NeedsToBeSorted before the fields below are set.
        /// </summary>
        internal AFPathToken(AFIdentity identity, string name, Guid? id, bool nameIsPreferred, bool attributeIsPreferred, bool hasPointID, int pointID)
            :this()
        {
            Identity = identity;
            Name = name;
            // A missing ID is stored as Guid.Empty, which ToPathString and SupportsBulkLoad treat
            // as no ID.
            ID = id ?? Guid.Empty;
            NameIsPreferred = nameIsPreferred;
            AttributeIsPreferred = attributeIsPreferred;
            HasPointID = hasPointID;
            PointID = pointID;
            // Null keeps the token on the name/ID paths.
            _filters = null;
        }

        #endregion Internal Constructors
    }
}
