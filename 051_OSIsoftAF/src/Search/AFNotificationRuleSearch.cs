using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.Service;

namespace OSIsoft.AF.Search
{
	/// <summary>
	/// A Search that returns <see cref="AFNotificationRule"/> objects.
	/// </summary>
	/// <remarks>
	/// Optionally, you can choose to have the searched objects fully loaded
	/// by setting <see cref="AFSearch{T}.FullyLoadResults"/> to true.  
	/// </remarks>
	public sealed class AFNotificationRuleSearch : AFSearch<AFNotificationRule>
	{
		#region Static Members
		/// <summary>
		/// Filled through GetValidFilters with the filters from ValidFilters that apply to a given
		/// server, so each key is worked out once and then reused. It is shared by every instance
		/// of this search type.
		/// </summary>
		private static readonly IDictionary<int, ICollection<AFSearchFilter>> ValidFiltersCache = new Dictionary<int, ICollection<AFSearchFilter>>();
		/// <summary>
		/// Each entry pairs a filter with the PISystemVersions value, cast to int, from which this
		/// search accepts it. Sandbox, SortField and SortOrder are listed here but have no case in
		/// IsMatchToken, so they never reject an item during local matching.
		/// </summary>
		private static readonly List<AFValidSearchFilterItem> ValidFilters = new List<AFValidSearchFilterItem>()
		{
			// These filters must be in the same order as
			// AFSearchFilter.
			new AFValidSearchFilterItem(AFSearchFilter.Category, (int) PISystemVersions.PI2017),
			new AFValidSearchFilterItem(AFSearchFilter.CategoryName, (int) PISystemVersions.PI2017),
			new AFValidSearchFilterItem(AFSearchFilter.Contact, (int) PISystemVersions.PI2018),
			new AFValidSearchFilterItem(AFSearchFilter.ContactName, (int) PISystemVersions.PI2018),
			new AFValidSearchFilterItem(AFSearchFilter.CreationDate, (int) PISystemVersions.PI2018),
			new AFValidSearchFilterItem(AFSearchFilter.Description, (int) PISystemVersions.PI2017u5),
			new AFValidSearchFilterItem(AFSearchFilter.ID, (int) PISystemVersions.PI21),
			new AFValidSearchFilterItem(AFSearchFilter.ModifyDate, (int) PISystemVersions.PI2018),
			new AFValidSearchFilterItem(AFSearchFilter.Name, (int) PISystemVersions.PI2017),
			new AFValidSearchFilterItem(AFSearchFilter.OwnerName, (int) PISystemVersions.PI21u5),
			new AFValidSearchFilterItem(AFSearchFilter.Sandbox, (int) PISystemVersions.PI2017),
			new AFValidSearchFilterItem(AFSearchFilter.SortField, (int) PISystemVersions.PI2017),
			new AFValidSearchFilterItem(AFSearchFilter.SortOrder, (int) PISystemVersions.PI2017),
			new AFValidSearchFilterItem(AFSearchFilter.Status, (int) PISystemVersions.PI2017),
			new AFValidSearchFilterItem(AFSearchFilter.Target, (int) PISystemVersions.PI2017),
			new AFValidSearchFilterItem(AFSearchFilter.TargetName, (int) PISystemVersions.PI2018),
			new AFValidSearchFilterItem(AFSearchFilter.Template, (int) PISystemVersions.PI2017),
			new AFValidSearchFilterItem(AFSearchFilter.TemplateName, (int) PISystemVersions.PI2017)
		};

		/// <summary>
		/// The suppression applies to the cache field declared on the next line.
		/// </summary>
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		private static readonly IDictionary<int, ICollection<string>> ValidObjectFieldsCache = new Dictionary<int, ICollection<string>>();
		/// <summary>
		/// Each entry pairs a result field with the first PISystemVersions value that can return
		/// it. Status, Template and TemplateID are listed for rules only. The template search has
		/// no such entries.
		/// </summary>
		private static readonly List<AFValidObjectFieldItem> ValidObjectFields = new List<AFValidObjectFieldItem>()
		{
			// These fields must be in the same order as
			// AFObjectField.
			new AFValidObjectFieldItem(AFObjectField.Categories, (int) PISystemVersions.PI2018),
			new AFValidObjectFieldItem(AFObjectField.CreationDate, (int) PISystemVersions.PI2018),
			new AFValidObjectFieldItem(AFObjectField.Description, (int) PISystemVersions.PI2018),
			new AFValidObjectFieldItem(AFObjectField.ID, (int) PISystemVersions.PI2018),
			new AFValidObjectFieldItem(AFObjectField.ModifyDate, (int) PISystemVersions.PI2018),
			new AFValidObjectFieldItem(AFObjectField.Name, (int) PISystemVersions.PI2018),
			new AFValidObjectFieldItem(AFObjectField.OwnerName, (int) PISystemVersions.PI21u5),
			new AFValidObjectFieldItem(AFObjectField.SecurityString, (int) PISystemVersions.PI21),
			new AFValidObjectFieldItem(AFObjectField.SecurityToken, (int) PISystemVersions.PI21),
			new AFValidObjectFieldItem(AFObjectField.Status, (int) PISystemVersions.PI2018),
			new AFValidObjectFieldItem(AFObjectField.Target, (int) PISystemVersions.PI2018),
			new AFValidObjectFieldItem(AFObjectField.TargetID, (int) PISystemVersions.PI2018),
			new AFValidObjectFieldItem(AFObjectField.Template, (int) PISystemVersions.PI2018),
			new AFValidObjectFieldItem(AFObjectField.TemplateID, (int) PISystemVersions.PI2018)
		};
		#endregion

		#region Class Functions
		/// <summary>
		/// Forwards to the public static GetObjectFields so the base class sees the same cached
		/// per-version list as outside callers.
		/// </summary>
		private protected override ICollection<string> GetObjectFieldsInternal(PISystem system = null)
		{
			return GetObjectFields(system);
		}

		/// <summary>
		/// Same as GetFilters(), which passes a null PISystem to GetValidFilters.
		/// </summary>
		private protected override ICollection<AFSearchFilter> GetFiltersInternal()
		{
			return GetFilters();
		}

		/// <remarks>
		/// INTERNAL METHOD DO NOT LOCK
		/// </remarks>
		private protected override ICollection<AFSearchFilter> GetFiltersInternal(PISystem system)
		{
			// Must not take a lock itself, per the remark above, so it only forwards to the static
			// GetFilters.
			return GetFilters(system);
		}
        #endregion


        #region Static Members
        /// <summary>
        /// Returns the collection of valid <see cref="AFSearchFilter"/> objects that can be used
        /// for this type of search.
        /// </summary>
        public static ICollection<AFSearchFilter> GetFilters()
        {
            // The cast picks the PISystem overload rather than recursing into this one.
            return GetFilters((PISystem)null);
        }

        /// <summary>
        /// Returns the collection of valid <see cref="AFSearchFilter"/> objects that can be used
        /// for this type of search.
        /// </summary>
        public static ICollection<AFSearchFilter> GetFilters(PISystem system)
        {
            // Uses this type's own list and cache, so the rule and template searches never share
            // results.
            return GetValidFilters(system, ValidFilters, ValidFiltersCache);
        }

        /// <summary>
        /// Returns the collection of valid fields for the searched object type.  These fields 
        /// correspond to the <see cref="AFObject"/> properties of the searched object type.
        /// </summary>
        /// <param name="system">
        /// The optional <see cref="PISystem"/> that specifies which verions of the PI Server should
        /// utilize when determining the valid ObjectFields.  If null is specified, which is the default,
        /// the latest set of valid ObjectFields will be returned based upon the .NET Framework Version.
        /// </param>
        /// <returns>
        /// The valid list of <see cref="AFObjectField"/> properties.
        /// </returns>
        public static ICollection<string> GetObjectFields(PISystem system = null)
        {
            // The PI2018 value matches the lowest version any entry in ValidObjectFields needs.
            return GetValidObjectFields(system, ValidObjectFields, ValidObjectFieldsCache, (int)PISystemVersions.PI2018);
        }

        #endregion

        #region Construction
        /// <summary>
        /// Creates a new <see cref="AFNotificationRuleSearch"/> object.
        /// </summary>
        /// <param name="database">
        /// Database to where the search will be performed.
        /// </param>
        /// <param name="name">
		/// Name for the search.  If this search will be cached and used with <see cref="AFSearchCache"/>,
		/// the name cannot be null or empty.  The name is also used to auto-generate a Key if one is 
		/// not specified as a modifier or as a setter.
        /// </param>
        /// <param name="query">
        /// Search query in the form of a string. The search query string allows conditions to be
        /// specified for the search. The search query consists of predicates and tokens
        /// </param>
		/// <example>
		/// <code language="VB">
		/// <![CDATA[
        /// Dim strQuery As String = "Name:=notificationRuleName*\\*CDT158*"
        /// Dim search As AFNotificationRuleSearch = New AFNotificationRuleSearch(notificationRuleDatabase, "Example Notification Rule Search", strQuery)
		/// 
        /// Dim strQueryTemplate As String = "Template:""'Notification Rule Template Example Name'"""
        /// Dim search2 As AFNotificationRuleSearch = New AFNotificationRuleSearch(notificationRuleDatabase, "Example Notification Rule Template Search", strQueryTemplate)
		/// ]]>
		/// </code>
		/// <code language="C#">
		/// <![CDATA[
        /// string strQuery = "Name:=notificationRuleName*\\*CDT158*";
        /// AFNotificationRuleSearch search = new AFNotificationRuleSearch(notificationRuleDatabase, "Example Notification Rule Search", strQuery);
        /// 
        /// string strQueryTemplate = "Template:\"'Notification Rule Template Example Name'\"";
        /// AFNotificationRuleSearch search2 = new AFNotificationRuleSearch(notificationRuleDatabase, "Example Notification Rule Template Search", strQueryTemplate);
		/// ]]>
		/// </code>
		/// </example>
		public AFNotificationRuleSearch(AFDatabase database, string name, string query) 
			: base(database, name, query)
        {
        }

        /// <summary>
        /// Creates a new <see cref="AFNotificationRuleSearch"/> object.
        /// </summary>
        /// <param name="database">
        /// Database to where the search will be performed.
        /// </param>
        /// <param name="name">
		/// Name for the search.  If this search will be cached and used with <see cref="AFSearchCache"/>,
		/// the name cannot be null or empty.  The name is also used to auto-generate a Key if one is 
		/// not specified as a modifier or as a setter.
        /// </param>
        /// <param name="tokens">
        /// Array of <see cref="AFSearchTokenBase"/> instances to be utilized during the search. The search
        /// query string allows conditions to be specified for the search. The search query consists of 
        /// predicates and tokens. The parsed tokens specified represent the tokens that will be used
        /// during the searching process. 
        /// </param>
		/// <example>
		/// <code language="VB">
		/// <![CDATA[
        /// Dim strQuery As String = "Name:=notificationRuleName*\\*CDT158*"
        /// Dim tokens As IList<AFSearchTokenBase> 'Parse Search string, or manually create tokens.
        /// AFSearchReport.Parse(database.PISystem, strQuery, tokens)
        /// Dim search As AFNotificationRuleSearch = New AFNotificationRuleSearch(notificationRuleDatabase, "Example Notification Rule Search", tokens)
		/// ]]>
		/// </code>
		/// <code language="C#">
		/// <![CDATA[
        /// string strQuery = "Name:=notificationRuleName*\\*CDT158*";
        /// IList<AFSearchTokenBase> tokens;
        /// AFSearchReport.Parse(database.PISystem, strQuery, out tokens);
        /// AFNotificationRuleSearch search = new AFNotificationRuleSearch(notificationRuleDatabase, "Example Notification Rule Search", tokens);
		/// ]]>
		/// </code>
		/// </example>
		public AFNotificationRuleSearch(AFDatabase database, string name, IList<AFSearchTokenBase> tokens) 
			: base(database, name, tokens)
        {
        }
        #endregion

        /// <summary>
        /// A required method that specifies the <see cref="PISystemFeatures"/> required to perform a query.
        /// </summary>
        protected override PISystemFeatures QueryFeature
		{
			// Both notification searches need the same server feature before a query can be sent.
			get { return PISystemFeatures.QuerySearch; }
		}

		private protected override void FullyLoadItems(IList<AFNotificationRule> items)
		{
			// Loads the items already held in the list. The other overload builds a new collection
			// from IDs.
			AFNotificationRule.LoadNotificationRules(items);
		}

		private protected override AFCollection<AFNotificationRule> FullyLoadItems(IList<Guid> ids, object queryDate)
		{
			// The IDs are copied to an array for the load call, and queryDate is passed through
			// unchanged.
			return AFNotificationRule.LoadNotificationRules(PISystem, ids.ToArray(), queryDate);
		}

		private protected override AFCollection<AFNotificationRule> LoadHeaders(IdcObjectHeader[] headers)
		{
			// Builds light objects from the headers only. They are set not to check out on their
			// own.
			return new AFNamedCollectionList<AFNotificationRule>(AFIdentity.NotificationRule, AFCollectionType.NoAutoCheckOutUserDefined, Database, headers);
		}

		private protected override IdcObjectHeader[] GetSearchPageHeadersProxy(AFSerialProxy proxy, ResolvedSearchParameters resolvedParameters, int currentIndex, out bool isLastPage)
		{
			// Fetches one page starting at currentIndex. isLastPage is set by the proxy call and
			// tells the caller when to stop paging.
			return proxy.SearchNotificationRules(resolvedParameters.SearchKey, Database, CacheInterval, CacheTimeout, resolvedParameters.SearchTokens, currentIndex, resolvedParameters.PageSize, out isLastPage);
		}

		/// <summary>
		/// An internal method that converts <see cref="dcObjectFieldToken.Value"/> to an object.
		/// The actual implementation will vary depending on the type of search.
		/// For example, for a path based search, the path needs to be converted to a SiteID.
		/// </summary>
		private protected override object ConvertTokenValue(out Guid objectId, AFSearchFilterToken token, AFTime referenceTime, AFAttributeTemplate template, bool oldServer)
		{
			// An out parameter must be assigned on every path, including the cases that return
			// early.
			objectId = Guid.Empty;

			switch (token.Filter)
			{
				case AFSearchFilter.Category:
					// Categories are resolved under the notification-rule category identity, not
					// the element one.
					var category = ResolveObjectPath<AFCategory>(AFIdentity.CategoryNotificationRule, token);
					objectId = Guid.Empty;
					// Older servers receive the resolved object itself. Newer ones receive its
					// UniqueID, or an empty string when the path did not resolve.
					return oldServer ? (object)category : category?.UniqueID ?? string.Empty;

				case AFSearchFilter.Target:
					var target = ResolveObjectPath<AFElement>(AFIdentity.Element, token);
					// Only Target reports an object ID: the version ID of the resolved element, or
					// Guid.Empty when the element or its version is null.
					objectId = target?.Version?.VersionID ?? Guid.Empty;
					return oldServer ? (object)target : target?.UniqueID ?? string.Empty;

				case AFSearchFilter.Template:
					// Resolved as a notification rule template, so element templates do not match
					// here.
					var template2 = ResolveObjectPath<AFNotificationRuleTemplate>(AFIdentity.NotificationRuleTemplate, token);
					objectId = Guid.Empty;
					return oldServer ? (object)template2 : template2?.UniqueID ?? string.Empty;
			}

			// Filters not handled above fall back to the base conversion, which sets objectId on
			// its own.
			return base.ConvertTokenValue(out objectId, token, referenceTime, template, oldServer);
		}

		private protected override bool IsMatchToken(AFSearchFilterToken token, AFNotificationRule item, object timeContext, bool throwOnError, ref Dictionary<int, object> matchVariables, in AFAttributeValueLookup valueLookup = null)
		{
			// Starts as true, so a filter with no case below leaves the item matching.
			bool result = true;

			switch (token.Filter)
			{
				case AFSearchFilter.Category:
					// Checks against the rule's category string, not against category objects.
					if (!EvaluateCategory(token, AFIdentity.CategoryNotificationRule, item.CategoriesString))
						result = false;
					break;

				case AFSearchFilter.CategoryName:
					if (!EvaluateCategoryName(token, item.CategoriesString))
						result = false;
					break;

				case AFSearchFilter.Contact:
					// A subscriber with no contact template or contact matches only when the token
					// value is null or empty. That lets an empty value select subscribers without
					// a contact.
					if (!EvaluateObjects<AFNotificationRuleSubscriber, AFContact>(token, AFIdentity.Contact, AFNotificationRuleSubscribers.GetAllSubscribers(item.Subscribers), (l, r) => r?.ContactTemplate?.Contact?.Equals(l) ?? string.IsNullOrEmpty(token.Value)))
						result = false;
					break;

				case AFSearchFilter.ContactName:
					// Names are taken from each subscriber's contact. A subscriber with no contact
					// yields null.
					if (!EvaluateObjectNames(token, AFNotificationRuleSubscribers.GetAllSubscribers(item.Subscribers), i => i?.ContactTemplate?.Contact))
						result = false;
					break;

				case AFSearchFilter.CreationDate:
					// Both date filters compare against Database.QueryDate, not against
					// timeContext.
					if (!EvaluateTime(token, item.AFTransactable.CreationDate, Database.QueryDate))
						result = false;
					break;

				case AFSearchFilter.Description:
					// The first argument of false is passed the same way for every string filter
					// in this method.
					if (!EvaluateString(false, token.Operator, item.Description, token.Value))
						result = false;
					break;

				case AFSearchFilter.ID:
					if (!EvaluateMatch(token, item.ID))
						result = false;
					break;

				case AFSearchFilter.ModifyDate:
					if (!EvaluateTime(token, item.AFTransactable.ModifyDate, Database.QueryDate))
						result = false;
					break;

				case AFSearchFilter.Name:
					if (!EvaluateString(false, token.Operator, item.Name, token.Value))
						result = false;
					break;

				case AFSearchFilter.OwnerName:
					// Matched against the owner name from the item's security data.
					if (!EvaluateUser(token, item.AFSecurity.OwnerName))
						result = false;
					break;

				case AFSearchFilter.Status:
					if (!EvaluateEnumValue(token, item.Status))
						result = false;
					break;

				case AFSearchFilter.Target:
					if (!EvaluateObject(token, item.Target))
						result = false;
					break;

				case AFSearchFilter.TargetName:
					// A rule with no target passes a null name to EvaluateString.
					if (!EvaluateString(false, token.Operator, item.Target?.Name, token.Value))
						result = false;
					break;

				case AFSearchFilter.Template:
					if (!EvaluateObject(token, item.Template))
						result = false;
					break;

				case AFSearchFilter.TemplateName:
					// A rule with no template passes a null name, as TargetName does.
					if (!EvaluateString(false, token.Operator, item.Template?.Name, token.Value))
						result = false;
					break;
			}

			// Every case tests only one filter per call, so a single token either keeps or clears
			// the match.
			return result;
		}

		private protected override object ClientMapFieldTokenToValue(IdcObjectHeader header, dcObjectFieldToken token)
		{
			// Only rule headers are mapped. Any other header type, a null token or an unlisted
			// field returns null.
			switch (header)
			{
				case dcNotificationRuleHeader notificationRuleHeader:
					switch (token?.AFObjectField)
					{
						case AFObjectField.TemplateID: return notificationRuleHeader.TemplateID;
						case AFObjectField.TargetID: return notificationRuleHeader.TargetID;
						// Looks up the element by ID and version at QueryDate. An element that is
						// not found gives an empty string rather than null.
						case AFObjectField.Target: return AFObject.NonNullString(AFElement.FindElement(PISystem, notificationRuleHeader.TargetID, notificationRuleHeader.TargetVersionId, QueryDate)?.Name);
						case AFObjectField.Template: return AFObject.NonNullString(AFNotificationRuleTemplate.FindNotificationRuleTemplate(PISystem, notificationRuleHeader.TemplateID, QueryDate)?.Name);
						case AFObjectField.ModifyDate: return new AFTime(notificationRuleHeader.ModifiedDate);
						// Always MinValue, because no creation date is read from the header.
						case AFObjectField.CreationDate: return AFTime.MinValue;
						case AFObjectField.Name: return AFObject.NonNullString(notificationRuleHeader.Name);
						case AFObjectField.ID: return notificationRuleHeader.ID;
						case AFObjectField.Description: return AFObject.NonNullString(notificationRuleHeader.Description);
						case AFObjectField.Categories:
							// When the rule has a template, its categories come from that
							// template. A template that cannot be found gives an empty string
							// rather than the header's own string.
							if (notificationRuleHeader.TemplateID != Guid.Empty)
							{
								return AFNotificationRuleTemplate.FindNotificationRuleTemplate(PISystem, notificationRuleHeader.TemplateID, QueryDate)?.CategoriesString ?? string.Empty;
							}
							return AFObject.NonNullString(notificationRuleHeader.CategoriesString);
						// Status is mapped for rules only. The template search has no such case.
						case AFObjectField.Status: return notificationRuleHeader.AFStatus;
					}
					break;
			}

			return null;
		}

        #region Obsolete methods

        /// <summary>
        /// Creates a new <see cref="AFNotificationRuleSearch"/> object.
        /// </summary>
        /// <param name="database">
        /// Database to where the search will be performed.
        /// </param>
        /// <param name="name">
		/// Name for the search.  If this search will be cached and used with <see cref="AFSearchCache"/>,
		/// the name cannot be null or empty.  The name is also used to auto-generate a Key if one is 
		/// not specified as a modifier or as a setter.
        /// </param>
        /// <param name="tokens">
        /// Array of <see cref="AFSearchToken"/> instances to be utilized during the search. The search
        /// query string allows conditions to be specified for the search. The search query consists of 
        /// predicates and tokens. The parsed tokens specified represent the tokens that will be used
        /// during the searching process. 
        /// </param>
		/// <example>
		/// <code language="VB">
		/// <![CDATA[
        /// Dim strQuery As String = "Name:=notificationRuleName*\\*CDT158*"
        /// Dim tokens As IList<AFSearchToken> 'Parse Search string, or manually create tokens.
        /// AFSearchReport.Parse(database.PISystem, strQuery, tokens)
        /// Dim search As AFNotificationRuleSearch = New AFNotificationRuleSearch(notificationRuleDatabase, "Example Notification Rule Search", tokens)
		/// ]]>
		/// </code>
		/// <code language="C#">
		/// <![CDATA[
        /// string strQuery = "Name:=notificationRuleName*\\*CDT158*";
        /// IList<AFSearchToken> tokens;
        /// AFSearchReport.Parse(database.PISystem, strQuery, out tokens);
        /// AFNotificationRuleSearch search = new AFNotificationRuleSearch(notificationRuleDatabase, "Example Notification Rule Search", tokens);
		/// ]]>
		/// </code>
		/// </example>
		[Obsolete("Use AFNotificationRuleSearch(AFDatabase database, string name, IList<AFSearchTokenBase> tokens) constructor instead.")]
		public AFNotificationRuleSearch(AFDatabase database, string name, IList<AFSearchToken> tokens)
			: base(database, name, tokens)
        {
        }


        /// <summary>
        /// Performs the search and returns the queried <see cref="AFNotificationRule"/> objects.
        /// </summary>
        /// <param name="startIndex">
        /// The starting index within the queried objects to return for the page.
        /// </param>
        /// <param name="fullLoad">
        /// Specify true to do a full load on the returned objects; otherwise, false.
        /// </param>
        /// <param name="pageSize">
        /// Specified the page size.
        /// </param>
        /// <returns>
        /// The first page of <see cref="AFNotificationRule"/> objects within the specified range
        /// that satisfies the query.
        /// </returns>
        [Browsable(false)]
        [Obsolete("This method has been replaced by FindObjects.")]
        public IEnumerable<AFNotificationRule> FindNotificationRules(int startIndex = 0, bool fullLoad = false, int pageSize = 0)
        {
            // Passes the same paging and load arguments on unchanged.
            return FindObjects(startIndex, fullLoad, pageSize);
        }
        #endregion
    }
}
