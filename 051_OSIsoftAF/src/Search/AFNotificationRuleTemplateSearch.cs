using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.Service;

namespace OSIsoft.AF.Search
{
	/// <summary>
	/// A Search that returns <see cref="AFNotificationRuleTemplate"/> objects.
	/// </summary>
	/// <remarks>
	/// Optionally, you can choose to have the searched objects fully loaded
	/// by setting <see cref="AFSearch{T}.FullyLoadResults"/> to true.  
	/// </remarks>
	public sealed class AFNotificationRuleTemplateSearch : AFSearch<AFNotificationRuleTemplate>
	{
		#region Static Members
		/// <summary>
		/// Kept apart from the rule search's cache, because this list has no Status, Template or
		/// TemplateName entries.
		/// </summary>
		private static readonly IDictionary<int, ICollection<AFSearchFilter>> ValidFiltersCache = new Dictionary<int, ICollection<AFSearchFilter>>();
		/// <summary>
		/// Same PISystemVersions thresholds as the rule search for the filters both share.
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
			new AFValidSearchFilterItem(AFSearchFilter.Target, (int) PISystemVersions.PI2017),
			new AFValidSearchFilterItem(AFSearchFilter.TargetName, (int) PISystemVersions.PI2018),
		};

		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		private static readonly IDictionary<int, ICollection<string>> ValidObjectFieldsCache = new Dictionary<int, ICollection<string>>();
		/// <summary>
		/// Has no Status, Template or TemplateID entries, unlike the rule search.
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
			new AFValidObjectFieldItem(AFObjectField.Target, (int) PISystemVersions.PI2018),
			new AFValidObjectFieldItem(AFObjectField.TargetID, (int) PISystemVersions.PI2018)
		};
		#endregion

		#region Class Functions
		/// <summary>
		/// Forwards to the static GetObjectFields for the per-version list.
		/// </summary>
		private protected override ICollection<string> GetObjectFieldsInternal(PISystem system = null)
		{
			return GetObjectFields(system);
		}

		private protected override ICollection<AFSearchFilter> GetFiltersInternal()
		{
			// Resolves to GetFilters with a null PISystem.
			return GetFilters();
		}

		/// <remarks>
		/// INTERNAL METHOD DO NOT LOCK
		/// </remarks>
		private protected override ICollection<AFSearchFilter> GetFiltersInternal(PISystem system)
		{
			// Must not take a lock itself, so it only forwards to the static method.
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
			// The cast picks the PISystem overload rather than this one.
			return GetFilters((PISystem)null);
		}
		
		/// <summary>
		/// Returns the collection of valid <see cref="AFSearchFilter"/> objects that can be used
		/// for this type of search.
		/// </summary>
		public static ICollection<AFSearchFilter> GetFilters(PISystem system)
		{
			// Uses this type's own list and cache.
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
			// All entries in ValidObjectFields are PI2018 or later.
			return GetValidObjectFields(system, ValidObjectFields, ValidObjectFieldsCache, (int)PISystemVersions.PI2018);
		}
		#endregion


		#region Construction
		/// <summary>
		/// Creates a new <see cref="AFNotificationRuleTemplateSearch"/> object.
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
		/// specified for the search. The search query consists of predicates and tokens.
		/// </param>
		public AFNotificationRuleTemplateSearch(AFDatabase database, string name, string query) 
			: base(database, name, query)
		{
		}

		/// <summary>
		/// Creates a new <see cref="AFNotificationRuleTemplateSearch"/> object.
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
		/// Dim search As AFNotificationRuleTemplateSearch = New AFNotificationRuleTemplateSearch(notificationRuleDatabase, "Example Notification Rule Search", tokens)
		/// ]]>
		/// </code>
		/// <code language="C#">
		/// <![CDATA[
		/// string strQuery = "Name:=notificationRuleName*\\*CDT158*";
		/// IList<AFSearchTokenBase> tokens;
		/// AFSearchReport.Parse(database.PISystem, strQuery, out tokens);
		/// AFNotificationRuleTemplateSearch search = new AFNotificationRuleTemplateSearch(notificationRuleDatabase, "Example Notification Rule Search", tokens);
		/// ]]>
		/// </code>
		/// </example>
		public AFNotificationRuleTemplateSearch(AFDatabase database, string name, IList<AFSearchTokenBase> tokens) 
			: base(database, name, tokens)
		{
		}
		#endregion

		/// <summary>
		/// A required method that specifies the <see cref="PISystemFeatures"/> required to perform a query.
		/// </summary>
		protected override PISystemFeatures QueryFeature
		{
			// Same server feature as the rule search.
			get { return PISystemFeatures.QuerySearch; }
		}

		private protected override void FullyLoadItems(IList<AFNotificationRuleTemplate> items)
		{
			AFNotificationRuleTemplate.LoadNotificationRuleTemplates(items);
		}

		private protected override AFCollection<AFNotificationRuleTemplate> FullyLoadItems(IList<Guid> ids, object queryDate)
		{
			// The IDs are copied to an array, and queryDate is passed through as given.
			return AFNotificationRuleTemplate.LoadNotificationRuleTemplates(PISystem, ids.ToArray(), queryDate);
		}

		private protected override AFCollection<AFNotificationRuleTemplate> LoadHeaders(IdcObjectHeader[] headers)
		{
			// Builds light template objects from the headers only.
			return new AFNamedCollectionList<AFNotificationRuleTemplate>(AFIdentity.NotificationRuleTemplate, AFCollectionType.NoAutoCheckOutUserDefined, Database, headers);
		}

		private protected override IdcObjectHeader[] GetSearchPageHeadersProxy(AFSerialProxy proxy, ResolvedSearchParameters resolvedParameters, int currentIndex, out bool isLastPage)
		{
			// Gets one page. The proxy reports through isLastPage when no pages remain.
			return proxy.SearchNotificationRuleTemplates(resolvedParameters.SearchKey, Database, CacheInterval, CacheTimeout, resolvedParameters.SearchTokens, currentIndex, resolvedParameters.PageSize, out isLastPage);
		}

		/// <summary>
		/// An internal method that converts <see cref="dcObjectFieldToken.Value"/> to an object.
		/// The actual implementation will vary depending on the type of search.
		/// For example, for a path based search, the path needs to be converted to a SiteID.
		/// </summary>
		private protected override object ConvertTokenValue(out Guid objectId, AFSearchFilterToken token, AFTime referenceTime, AFAttributeTemplate template, bool oldServer)
		{
			// Assigned before the switch so that every return path sets the out parameter.
			objectId = Guid.Empty;

			switch (token.Filter)
			{
				case AFSearchFilter.Category:
					// Uses the notification-rule category identity, as the rule search does.
					var category = ResolveObjectPath<AFCategory>(AFIdentity.CategoryNotificationRule, token);
					objectId = Guid.Empty;
					return oldServer ? (object)category : category?.UniqueID ?? string.Empty;

				case AFSearchFilter.Target:
					// For templates, Target resolves to an element template, and objectId stays
					// Guid.Empty.
					var target = ResolveObjectPath<AFElementTemplate>(AFIdentity.ElementTemplate, token);
					objectId = Guid.Empty;
					return oldServer ? (object)target : target?.UniqueID ?? string.Empty;
			}

			// Other filters fall back to the base conversion.
			return base.ConvertTokenValue(out objectId, token, referenceTime, template, oldServer);
		}

		private protected override bool IsMatchToken(AFSearchFilterToken token, AFNotificationRuleTemplate item, object timeContext, bool throwOnError, ref Dictionary<int, object> matchVariables, in AFAttributeValueLookup valueLookup = null)
		{
			// Filters with no case below keep the item matching.
			bool result = true;

			switch (token.Filter)
			{
				case AFSearchFilter.Category:
					if (!EvaluateCategory(token, AFIdentity.CategoryNotificationRule, item.CategoriesString))
						result = false;
					break;

				case AFSearchFilter.CategoryName:
					if (!EvaluateCategoryName(token, item.CategoriesString))
						result = false;
					break;

				case AFSearchFilter.Contact:
					// A subscriber with no contact matches only when the token value is null or
					// empty.
					if (!EvaluateObjects<AFNotificationRuleSubscriber, AFContact>(token, AFIdentity.Contact, AFNotificationRuleSubscribers.GetAllSubscribers(item.Subscribers), (l, r) => r?.ContactTemplate?.Contact?.Equals(l) ?? string.IsNullOrEmpty(token.Value)))
						result = false;
					break;

				case AFSearchFilter.ContactName:
					if (!EvaluateObjectNames(token, AFNotificationRuleSubscribers.GetAllSubscribers(item.Subscribers), i => i?.ContactTemplate?.Contact))
						result = false;
					break;

				case AFSearchFilter.CreationDate:
					// Dates are compared against Database.QueryDate.
					if (!EvaluateTime(token, item.AFTransactable.CreationDate, Database.QueryDate))
						result = false;
					break;

				case AFSearchFilter.Description:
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
					if (!EvaluateUser(token, item.AFSecurity.OwnerName))
						result = false;
					break;

				case AFSearchFilter.Target:
					// Compares against the template's target object.
					if (!EvaluateObject(token, item.Target))
						result = false;
					break;

				case AFSearchFilter.TargetName:
					// A template with no target passes a null name.
					if (!EvaluateString(false, token.Operator, item.Target?.Name, token.Value))
						result = false;
					break;
			}

			return result;
		}

		private protected override object ClientMapFieldTokenToValue(IdcObjectHeader header, dcObjectFieldToken token)
		{
			switch (header)
			{
				case dcNotificationRuleTemplateHeader notificationRuleTemplateHeader:
					// A null token or an unmapped field falls through and returns null.
					switch (token?.AFObjectField)
					{
						case AFObjectField.TargetID: return notificationRuleTemplateHeader.TargetID;
						// Looked up by ID at QueryDate. No version ID is used, unlike the rule
						// search's element lookup.
						case AFObjectField.Target: return AFObject.NonNullString(AFElementTemplate.FindElementTemplate(PISystem, notificationRuleTemplateHeader.TargetID, QueryDate)?.Name);
						case AFObjectField.ModifyDate: return new AFTime(notificationRuleTemplateHeader.ModifiedDate);
						// Always MinValue, because no creation date is read from the header.
						case AFObjectField.CreationDate: return AFTime.MinValue;
						case AFObjectField.Name: return AFObject.NonNullString(notificationRuleTemplateHeader.Name);
						case AFObjectField.ID: return notificationRuleTemplateHeader.ID;
						case AFObjectField.Description: return AFObject.NonNullString(notificationRuleTemplateHeader.Description);
						// Taken straight from the header, with null turned into an empty string.
						case AFObjectField.Categories: return AFObject.NonNullString(notificationRuleTemplateHeader.CategoriesString);
					}
					break;
			}

			return null;
		}

        #region Obsolete methods

        /// <summary>
        /// Creates a new <see cref="AFNotificationRuleTemplateSearch"/> object.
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
		/// Dim search As AFNotificationRuleTemplateSearch = New AFNotificationRuleTemplateSearch(notificationRuleDatabase, "Example Notification Rule Search", tokens)
		/// ]]>
		/// </code>
		/// <code language="C#">
		/// <![CDATA[
		/// string strQuery = "Name:=notificationRuleName*\\*CDT158*";
		/// IList<AFSearchToken> tokens;
		/// AFSearchReport.Parse(database.PISystem, strQuery, out tokens);
		/// AFNotificationRuleTemplateSearch search = new AFNotificationRuleTemplateSearch(notificationRuleDatabase, "Example Notification Rule Search", tokens);
		/// ]]>
		/// </code>
		/// </example>
		[Obsolete("Use AFNotificationRuleTemplateSearch(AFDatabase database, string name, IList<AFSearchTokenBase> tokens) constructor instead.")]
		public AFNotificationRuleTemplateSearch(AFDatabase database, string name, IList<AFSearchToken> tokens)
			: base(database, name, tokens)
		{
		}

		/// <summary>
		/// Performs the search and returns the queried <see cref="AFNotificationRuleTemplate"/> objects.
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
		/// The first page of <see cref="AFNotificationRuleTemplate"/> objects within the specified range
		/// that satisfies the query.
		/// </returns>
		[Browsable(false)]
		[Obsolete("This method has been replaced by FindObjects.")]
		public IEnumerable<AFNotificationRuleTemplate> FindNotificationRuleTemplates(int startIndex = 0, bool fullLoad = false, int pageSize = 0)
		{
			// Forwards the same arguments to FindObjects.
			return FindObjects(startIndex, fullLoad, pageSize);
		}
        #endregion
    }
}
