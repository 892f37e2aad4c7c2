using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Service;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Search
{
	/// <summary>AF Notification Contact Template Search class.</summary>
	/// <remarks>NOTE: Although this class implements IDisposable it does not hold onto any disposable managed or unmanaged resources
	/// other than those passed in via a constructor. The Dispose() and Finalize() implementations exist solely to call
	/// the base AFSearch<AFNotificationContactTemplate> implementations.
	/// </remarks>
	public sealed class AFNotificationContactTemplateSearch : AFSearch<AFNotificationContactTemplate>
	{
		#region Static Fields

		/// <summary>
		/// Per-version cache of the filter subset computed from ValidFilters, keyed by an int. It
		/// is a plain Dictionary shared by all instances, so its thread safety rests on
		/// AFSearch.GetValidFilters.
		/// </summary>
		private static readonly IDictionary<int, ICollection<AFSearchFilter>> ValidFiltersCache = new Dictionary<int, ICollection<AFSearchFilter>>();

		/// <summary>
		/// Each filter carries the minimum server version that supports it. ID and OwnerName need a
		/// later version than the rest, so older servers never see them as valid filters.
		/// </summary>
		private static readonly List<AFValidSearchFilterItem> ValidFilters = new List<AFValidSearchFilterItem>
		{
			new AFValidSearchFilterItem(AFSearchFilter.Contact, 2900050),
			new AFValidSearchFilterItem(AFSearchFilter.ContactName, 2900050),
			new AFValidSearchFilterItem(AFSearchFilter.CreationDate, 2900050),
			new AFValidSearchFilterItem(AFSearchFilter.Description, 2900050),
			new AFValidSearchFilterItem(AFSearchFilter.ID, 210000000),
			new AFValidSearchFilterItem(AFSearchFilter.IsInternal, 2900050),
			new AFValidSearchFilterItem(AFSearchFilter.ModifyDate, 2900050),
			new AFValidSearchFilterItem(AFSearchFilter.Name, 2900050),
			new AFValidSearchFilterItem(AFSearchFilter.OwnerName, 210000050),
			new AFValidSearchFilterItem(AFSearchFilter.PlugIn, 2900050),
			new AFValidSearchFilterItem(AFSearchFilter.PlugInName, 2900050),
			new AFValidSearchFilterItem(AFSearchFilter.Root, 2900050),
			new AFValidSearchFilterItem(AFSearchFilter.SortField, 2900050),
			new AFValidSearchFilterItem(AFSearchFilter.SortOrder, 2900050),
			new AFValidSearchFilterItem(AFSearchFilter.Type, 2900050),
		};

		/// <summary>
		/// Per-version cache of the valid object field names, filled through
		/// AFSearch.GetValidObjectFields.
		/// </summary>
		private static readonly IDictionary<int,ICollection<string>> ValidObjectFieldsCache = new Dictionary<int,ICollection<string>>();

		/// <summary>
		/// Minimum server version for each field that can be requested in results. The security
		/// fields and OwnerName need a later server than the basic header fields.
		/// </summary>
		private static readonly List<AFValidObjectFieldItem> ValidObjectFields = new List<AFValidObjectFieldItem>
		{
			new AFValidObjectFieldItem(AFObjectField.Contact, 2900050), // 2.9.0.50
			new AFValidObjectFieldItem(AFObjectField.ContactID, 2900050), // 2.9.0.50
			new AFValidObjectFieldItem(AFObjectField.Type, 2900050), // 2.9.0.50
			new AFValidObjectFieldItem(AFObjectField.CreationDate, 2900050), // 2.9.0.50
			new AFValidObjectFieldItem(AFObjectField.Description, 2900050), // 2.9.0.50
			new AFValidObjectFieldItem(AFObjectField.ID, 2900050), // 2.9.0.50
			new AFValidObjectFieldItem(AFObjectField.IsInternal, 2900050), // 2.9.0.50
			new AFValidObjectFieldItem(AFObjectField.ModifyDate, 2900050), // 2.9.0.50
			new AFValidObjectFieldItem(AFObjectField.Name, 2900050), // 2.9.0.50
			new AFValidObjectFieldItem(AFObjectField.OwnerName, 210000050), // 21.0.0.50
			new AFValidObjectFieldItem(AFObjectField.SecurityString, 210000000), // 21.0.0.0
			new AFValidObjectFieldItem(AFObjectField.SecurityToken, 210000000), // 21.0.0.0
		};

		#endregion

		#region Schema

		/// <summary>
		/// A null system is passed straight through, so the version rules depend on how the base
		/// helper treats a missing system.
		/// </summary>
		private protected override ICollection<string> GetObjectFieldsInternal(PISystem system = null) => GetObjectFields (system);

		/// <summary>
		/// The parameterless overload has no system and forwards null.
		/// </summary>
		private protected override ICollection<AFSearchFilter> GetFiltersInternal() => GetFilters(null);

		private protected override ICollection<AFSearchFilter> GetFiltersInternal(PISystem system) => GetFilters(system);

		/// <summary>
		/// Gets all valid filters for the target system.
		/// Some filters are only applicable for certain AF Versions, in which cases we use the PI Data Archive version to select the valid filters for the target search.
		/// </summary>
		/// <returns>Returns the valid filters for the target PIData Archive.</returns>
		public static ICollection<AFSearchFilter> GetFilters(PISystem system = null) =>
			AFSearch.GetValidFilters (system, ValidFilters, ValidFiltersCache);

		/// <summary>
		/// Gets all valid object fields for the target system.
		/// Some object fields are only applicable for certain AF Versions, in which cases we use the PI Data Archive version to select the valid  fields for the target search.
		/// </summary>
		/// <returns>Returns the valid object fields for the target PIData Archive.</returns>
		public static ICollection<string> GetObjectFields(PISystem system = null) =>
			AFSearch.GetValidObjectFields(system, ValidObjectFields, ValidObjectFieldsCache, 2900050);

		#endregion

		#region Public Methods

		/// <summary>Initializes a new instance of the AFNotificationContactTemplateSearch class.</summary>
		/// <param name="system">PI system.</param>
		/// <param name="name">Name of the saved search.</param>
		/// <param name="query">Search query for the search.</param>
		public AFNotificationContactTemplateSearch(PISystem system, string name, string query) : base(system, name, query)
		{

		}

		/// <summary>Initializes a new instance of the AFNotificationContactTemplateSearch class.</summary>
		/// <param name="system">PI system.</param>
		/// <param name="name">Name of the saved search.</param>
		/// <param name="tokens">Tokens to search for.</param>
		public AFNotificationContactTemplateSearch(PISystem system, string name, IList<AFSearchTokenBase> tokens) : base(system, name, tokens)
		{

		}

		#endregion

		#region Protected Methods

		/// <summary>Specifies which type of results are queried when performing the search. (For example AFAttributeSearch returns AFAttributes).</summary>
		protected override PISystemFeatures QueryFeature => PISystemFeatures.QuerySearch;

		/// <summary>
		/// Loads a batch of already created templates in place, as opposed to the overload below,
		/// which builds them from IDs.
		/// </summary>
		private protected override void FullyLoadItems(IList<AFNotificationContactTemplate> items) => AFNotificationContactTemplate.LoadNotificationContactTemplates(items);

		/// <summary>
		/// queryDate is ignored because templates are loaded only by system and ID.
		/// </summary>
		private protected override AFCollection<AFNotificationContactTemplate> FullyLoadItems(IList<Guid> ids, object queryDate) => AFNotificationContactTemplate.LoadNotificationContactTemplates(PISystem, ids.ToArray());

		/// <summary>
		/// Builds lightweight template objects from raw headers without fully loading them.
		/// </summary>
		private protected override AFCollection<AFNotificationContactTemplate> LoadHeaders(IdcObjectHeader[] headers) => new AFNamedCollectionList<AFNotificationContactTemplate>(AFIdentity.NotificationContactTemplate, AFCollectionType.NoAutoCheckOutUserDefined, PISystem, headers);

		private protected override IdcObjectHeader[] GetSearchPageHeadersProxy(AFSerialProxy proxy, ResolvedSearchParameters resolvedParameters, int currentIndex, out bool isLastPage)
		{
			// The server performs the filtering and paging here; isLastPage tells the base loop
			// when to stop requesting pages.
			var result = proxy.SearchNotificationContactTemplates(resolvedParameters.SearchKey, PISystem, CacheInterval, CacheTimeout, resolvedParameters.SearchTokens, currentIndex, resolvedParameters.PageSize, out isLastPage);
			return result;
		}

		/// <summary>
		/// Converts a parsed token into the value sent to the server. Old servers receive the
		/// resolved object or bool, while newer ones receive its UniqueID or a 1/0 flag.
		/// </summary>
		private protected override object ConvertTokenValue(out Guid objectId, AFSearchFilterToken token, AFTime referenceTime, AFAttributeTemplate template, bool oldServer)
		{
			switch (token.Filter)
			{
				case AFSearchFilter.Root:
					{
						AFDatabase item = ResolveObjectPath<AFDatabase>(AFIdentity.Database, token);
						objectId = Guid.Empty;
						// An unresolved path gives an empty string instead of null, so the token
						// is still sent as a filter that matches nothing.
						return oldServer ? (object) item : item?.UniqueID ?? string.Empty;
					}
				case AFSearchFilter.Contact:
					{
						AFContact item = ResolveObjectPath<AFContact>(AFIdentity.Contact, token);
						objectId = Guid.Empty;
						return oldServer ? (object)item : item?.UniqueID ?? string.Empty;
					}
				case AFSearchFilter.IsInternal:
					if (AFSupport.BoolTryParse (token.Value, out bool value))
					{
						objectId = Guid.Empty;
						// Newer servers take the flag as an int, so "true" becomes 1 and "false"
						// becomes 0.
						return oldServer ? (object) value : value ? 1 : 0;
					}
					// Anything AFSupport.BoolTryParse rejects, such as an empty value, ends the
					// query with a format error and is not treated as false.
					throw new FormatException(Resources.ERR_SEARCHQUERY_FORMAT_VALUE.FormatString(token.Value, token.Filter));
				case AFSearchFilter.PlugIn:
					{
						// Plug-in paths resolve among delivery channel plug-ins and not among any
						// other plug-in kind.
						AFPlugIn item = ResolveObjectPath<AFPlugIn>(AFIdentity.PlugInsDeliveryChannel, token);
						objectId = Guid.Empty;
						// Unlike Root and Contact, this case always returns the UniqueID, even to
						// an old server.
						return item?.UniqueID ?? string.Empty;
					}
				case AFSearchFilter.Type:
					{
						objectId = Guid.Empty;
						return ResolveEnumValue<AFNotificationContactType>(token);
					}
				default:
					// Filters with no special conversion, such as Name and Description, use the
					// base conversion.
					return base.ConvertTokenValue(out objectId, token, referenceTime, template, oldServer);
			}
		}
		#endregion

		#region Server-side search

		/// <summary>
		/// Client-side evaluation of one token against a loaded template. Filters not listed here,
		/// such as SortField and SortOrder, always match.
		/// </summary>
		private protected override bool IsMatchToken(AFSearchFilterToken token, AFNotificationContactTemplate item, object timeContext, bool throwOnError, ref Dictionary<int, object> matchVariables, in AFAttributeValueLookup valueLookup = null)
		{
			bool match = true;
			switch (token.Filter)
			{
				case AFSearchFilter.Root:
					// Root is not compared with the item. The token fails only when a non-empty
					// path cannot be resolved, because candidates are already limited to the
					// database or system.
					if (ResolveObjectPath<AFDatabase>(AFIdentity.Database, token, throwOnError: throwOnError) == null && !string.IsNullOrEmpty(token.Value))
						match = false;
					break;
				case AFSearchFilter.Contact:
					if (!EvaluateObject(token, item.Contact))
						match = false;
					break;
				case AFSearchFilter.ContactName:
					if (!EvaluateString(false, token.Operator, item.Contact?.Name, token.Value))
						match = false;
					break;
				case AFSearchFilter.CreationDate:
					if (!EvaluateTime(token, item.AFTransactable.CreationDate, AFTime.MaxValue))
						match = false;
					break;
				case AFSearchFilter.Description:
					if (!EvaluateString(false, token.Operator, item.Description, token.Value))
						match = false;
					break;
				case AFSearchFilter.ID:
					if (!EvaluateMatch(token, item.ID))
						match = false;
					break;
				case AFSearchFilter.IsInternal:
					if (!EvaluateBool(token, item.IsInternal))
						match = false;
					break;
				case AFSearchFilter.ModifyDate:
					if (!EvaluateTime(token, item.AFTransactable.ModifyDate, AFTime.MaxValue))
						match = false;
					break;
				case AFSearchFilter.Name:
					if (!EvaluateString(false, token.Operator, item.Name, token.Value))
						match = false;
					break;
				case AFSearchFilter.OwnerName:
					if (!EvaluateUser(token, item.Security.OwnerName))
						match = false;
					break;
			    case AFSearchFilter.PlugIn:
					if (!EvaluateObject(token, item.DeliveryChannelPlugIn, identity: AFIdentity.PlugInsDeliveryChannel))
						match = false;
					break;
				case AFSearchFilter.PlugInName:
					// A missing plug-in is compared as an empty string, so a name condition still
					// evaluates instead of meeting null.
					if (!EvaluateString(true, token.Operator, item.DeliveryChannelPlugIn?.Name ?? string.Empty, token.Value))
						match = false;
					break;
				case AFSearchFilter.Type:
					if (!EvaluateEnumValue(token, item.ContactType))
						match = false;
					break;
			}
			return match;
		}
		#endregion

		#region Client-side

		/// <summary>
		/// Fallback for servers without query search. It picks one of the server's older list or
		/// find calls and does the rest on the client.
		/// </summary>
		private protected override IdcObjectHeader[] ClientGetSearchPageHeaders(ResolvedClientSearchParameters resolvedParameters, int currentIndex, int pageSize, bool returnTotalCount, out bool isPaged, out int totalCount)
		{
			// The legacy calls are asked for everything. Paging is then done on the client by
			// Skip, so the pageSize argument is ignored.
			pageSize = int.MaxValue;
			AFContact contact = null;
			AFDatabase database = null;
			string name = null;
			string description = null;
			// Counts usable criteria. Only exactly one lets a targeted find call be used, and any
			// value of 2 or more forces a full catalog scan.
			int validCriteria = 0;
			AFSortField sortField = DefaultSortField;
			AFSortOrder sortOrder = AFSortOrder.Ascending;
			foreach (var token in resolvedParameters.Parameters)
			{
				switch (token.Key)
				{
					case AFSearchFilter.Root:
						database = token.Value as AFDatabase;
						if (database != null)
							validCriteria++;
						break;
					case AFSearchFilter.SortField:
						sortField = (AFSortField)token.Value;
						break;
					case AFSearchFilter.SortOrder:
						sortOrder = (AFSortOrder)token.Value;
						break;
					case AFSearchFilter.Contact:
						contact = token.Value as AFContact;
						// A contact counts once. An unresolved contact adds a second count, which
						// rules out the targeted path and forces the full scan.
						validCriteria++;
						if (contact == null)
							validCriteria++;
						break;
					case AFSearchFilter.Name:
						name = token.Value as string;
						if (!string.IsNullOrEmpty(name))
							validCriteria++;
						break;
					case AFSearchFilter.Description:
						description = token.Value as string;
						validCriteria++;
						// An empty description counts twice, so it cannot drive a description find
						// and instead forces the full scan.
						if (string.IsNullOrEmpty(description))
							validCriteria++;
						break;
					case AFSearchFilter.Status:
					case AFSearchFilter.ContactName:
					default:
						// Filters the legacy calls cannot express set the count to 2 and force
						// full scan and client matching. A later criterion can still add to the
						// count.
						validCriteria = 2;
						break;
				}
			}
			dcNotificationContactTemplateHeader[] data = null;

			// Single queries - simplest
			if (database != null)
			{
				// NCTs are Database scoped so won't use for any other root type.
				ValidateClientQueryParameters(resolvedParameters.Parameters, AFSearchFilter.Root, AFSearchFilter.SortField, AFSearchFilter.SortOrder, AFSearchFilter.Sandbox);
				// The using block disposes the proxy even when the call throws.
				using (var proxy = PISystem.GetProxy())
				{
					// DateTime.MinValue asks for all templates regardless of change date; the out
					// values are not needed.
					data = proxy.GetNotificationContactTemplateList(database, DateTime.MinValue, sortField, sortOrder, pageSize, out bool dummy, out DateTime dummy2);
				}
			}
			else if (validCriteria == 1)
			{
				// With a count of 1, the single criterion decides which find call is used.
				if (contact != null)
				{
					ValidateClientQueryParameters(resolvedParameters.Parameters, AFSearchFilter.Contact, AFSearchFilter.SortField, AFSearchFilter.SortOrder, AFSearchFilter.Sandbox);
					using (var proxy = PISystem.GetProxy())
					{
						data = proxy.FindNotificationContactTemplatesByContact(contact, sortField, sortOrder, pageSize);
					}
				}
				else if (!string.IsNullOrEmpty(name))
				{
					ValidateClientQueryParameters(resolvedParameters.Parameters, AFSearchFilter.Name, AFSearchFilter.SortField, AFSearchFilter.SortOrder, AFSearchFilter.Sandbox);
					using (var proxy = PISystem.GetProxy())
					{
						data = proxy.FindNotificationContactTemplates(name, AFSearchField.Name, sortField, sortOrder, pageSize);
					}
				}
				else if (!string.IsNullOrEmpty(description))
				{
					ValidateClientQueryParameters(resolvedParameters.Parameters, AFSearchFilter.Description, AFSearchFilter.SortField, AFSearchFilter.SortOrder, AFSearchFilter.Sandbox);
					using (var proxy = PISystem.GetProxy())
					{
						data = proxy.FindNotificationContactTemplates(description, AFSearchField.Description, sortField, sortOrder, pageSize);
					}
				}
			}

			// Full catalog queries
			else
			{
				// Full scan: every template on the system is fetched, and each one is checked with
				// IsMatch against all tokens.
				using (var proxy = PISystem.GetProxy(false))
				{
					data = proxy.GetNotificationContactTemplateList(PISystem, DateTime.MinValue, sortField, sortOrder, pageSize, out bool dummy, out DateTime dummy2);
				}
				var ncts = new AFNamedCollectionList<AFNotificationContactTemplate>(AFIdentity.NotificationContactTemplate, AFCollectionType.NoAutoCheckOutUserDefined, PISystem, data);
				var candidateNcts = new List<dcNotificationContactTemplateHeader>(data.Length);
				var matchedIds = new HashSet<Guid>();
				foreach (var nct in ncts)
				{
					if (IsMatch(nct))
						matchedIds.Add(nct.ID);
				}
				foreach (var header in data)
				{
					if (matchedIds.Contains(header.ID))
						candidateNcts.Add(header);
				}
				data = candidateNcts.ToArray();
			}
			// A total count is filled in only when requested. isPaged is false because all matches
			// were fetched at once.
			totalCount = 0;
			isPaged = false;
			if (returnTotalCount)
				totalCount = data.Length;
			// For example, with 10 matches and currentIndex 4, the last 6 are returned. An index
			// past the end returns an empty array.
			return data.Skip(currentIndex).ToArray();
		}

		/// <summary>
		/// Reads a requested result field straight from a legacy header. Unknown fields,
		/// non-template headers and a null token give null.
		/// </summary>
		private protected override object ClientMapFieldTokenToValue(IdcObjectHeader header, dcObjectFieldToken token)
		{
			if (!(header is dcNotificationContactTemplateHeader item) || token == null)
				return null;

			switch (token.AFObjectField)
			{
				case AFObjectField.Contact:
					// Looks up the contact to get its name. An unknown ContactID gives an empty
					// string instead of null.
					return AFObject.NonNullString(AFContact.FindContact(PISystem, item.ContactID)?.Name);
				case AFObjectField.ContactID:
					return item.ContactID;
				case AFObjectField.CreationDate:
					return new AFTime(item.CreationDate);
				case AFObjectField.Description:
					return AFObject.NonNullString(item.Description);
				case AFObjectField.ID:
					return item.ID;
				case AFObjectField.IsInternal:
					return item.IsInternal;
				case AFObjectField.ModifyDate:
					return new AFTime(item.ModifiedDate);
				case AFObjectField.Name:
					return AFObject.NonNullString(item.Name);
				case AFObjectField.Type:
					return item.NotificationContactType;
			}
			return null;
		}
		#endregion

		#region Obsolete Items

		/// <summary>Initializes a new instance of the AFNotificationContactTemplateSearch class.</summary>
		/// <param name="system">PI system.</param>
		/// <param name="name">Name of the saved search.</param>
		/// <param name="tokens">Tokens to search for.</param>
		[Obsolete("Use AFNotificationContactTemplateSearch(PISystem system, string name, IList<AFSearchTokenBase> tokens) constructor instead.")]
		public AFNotificationContactTemplateSearch(PISystem system, string name, IList<AFSearchToken> tokens) : base(system, name, tokens)
		{

		}

		#endregion

		#region Old Find Methods
		/// <summary>
		///  [DEPRECATED] This method has been replaced by <see cref="AFSearch{T}.FindObjects(int, bool, int)"/>.<br></br>
		/// This method performs search on a domain controller/AF Server. The results are returned in a synchronous call.
		/// </summary>
		/// <exception cref="T:OSIsoft.AF.AFQueryException">Thrown when the search within this AFSearch cannot be completed. The exception message contains the detailed error message.</exception>
		/// <param name="startIndex">The start of the first entity index.</param>
		/// <param name="fullLoad">True if the entities returned are fully loaded. False if the entites returned are not fully loaded, but will be loaded on an as-needed basis.</param>
		/// <param name="pageSize">Size of the page.</param>
		/// <returns>Returns an enumerable set of <see cref="AFNotificationContactTemplate"/> objects.</returns>
		[Browsable (false), Obsolete ("This method has been replaced by FindObjects.")]
		public IEnumerable<AFNotificationContactTemplate> FindNotificationContactTemplates (int startIndex = 0, bool fullLoad = false, int pageSize = 0)
		{
			return FindObjects (startIndex, fullLoad, pageSize);
		}

		#endregion

	}
}
