using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Search
{
	/// <summary>
	/// Performs a search for AFTransfers. 
	/// </summary>
	/// <remarks>
	/// The query mnemonics and keywords that constitute the query string are described in the Mnemonics in AFSearch Queries section of the PI AF SDK Help.
	/// </remarks>
	public sealed class AFTransferSearch : AFSearch<AFTransfer>
	{

		#region AFView support

		/// <summary>
		/// Each filter is paired with the minimum server feature level at which it becomes valid.
		/// GetValidFilters selects from this list for a given system.
		/// </summary>
		private static readonly List<AFValidSearchFilterItem> ValidFilters = new List<AFValidSearchFilterItem>
		{
			new AFValidSearchFilterItem(AFSearchFilter.Category, 2800050),
			new AFValidSearchFilterItem(AFSearchFilter.CategoryName, 2800050),
			new AFValidSearchFilterItem(AFSearchFilter.CreationDate, 2900000),
			new AFValidSearchFilterItem(AFSearchFilter.Description, 2800050),
			new AFValidSearchFilterItem(AFSearchFilter.Destination, 2800050),
			new AFValidSearchFilterItem(AFSearchFilter.End, 2800050),
			new AFValidSearchFilterItem(AFSearchFilter.ID, 210000000),
			new AFValidSearchFilterItem(AFSearchFilter.InProgress, 2800050),
			new AFValidSearchFilterItem(AFSearchFilter.IsAnnotated, 2800050),
			new AFValidSearchFilterItem(AFSearchFilter.ModifyDate, 2900000),
			new AFValidSearchFilterItem(AFSearchFilter.Name, 2800050),
			new AFValidSearchFilterItem(AFSearchFilter.OwnerName, 210000050),
			new AFValidSearchFilterItem(AFSearchFilter.Sandbox, 2800050),
			new AFValidSearchFilterItem(AFSearchFilter.Start, 2800050),
			new AFValidSearchFilterItem(AFSearchFilter.SortField, 2800050),
			new AFValidSearchFilterItem(AFSearchFilter.SortOrder, 2800050),
			new AFValidSearchFilterItem(AFSearchFilter.Source, 2800050),
			new AFValidSearchFilterItem(AFSearchFilter.Template, 2800050),
			new AFValidSearchFilterItem(AFSearchFilter.TemplateName, 2800050)
		};

		/// <summary>
		/// These results are cached per key, so the same system level does not rebuild the filter
		/// set on every call.
		/// </summary>
		private static readonly IDictionary<int, ICollection<AFSearchFilter>> ValidFiltersCache = new Dictionary<int, ICollection<AFSearchFilter>>();

		private protected override ICollection<string> GetObjectFieldsInternal(PISystem system = null)
		{
			return GetObjectFields(system);
		}

		private protected override ICollection<AFSearchFilter> GetFiltersInternal()
		{
			return GetFilters();
		}

		private protected override ICollection<AFSearchFilter> GetFiltersInternal(PISystem system)
		{
			return GetFilters(system);
		}

		/// <summary>
		/// Gets the valid filters the user can query AFTransfer objects on.
		/// </summary>
		public static ICollection<AFSearchFilter> GetFilters()
		{
			return GetFilters(null);
		}

		/// <summary>
		/// Gets the valid filters the user can query AFTransfer objects on.
		/// </summary>
		/// <param name="system">Set to null or do not set to always return default filters.</param>
		public static ICollection<AFSearchFilter> GetFilters(PISystem system)
		{
			return GetValidFilters(system, ValidFilters, ValidFiltersCache);
		}

		/// <summary>
		/// These are the result fields a search can return for transfers. Owner and security fields
		/// need a higher server level than the rest.
		/// </summary>
		private static readonly List<AFValidObjectFieldItem> ValidObjectFields = new List<AFValidObjectFieldItem>
		{
			new AFValidObjectFieldItem(AFObjectField.Categories, 2900000),
			new AFValidObjectFieldItem(AFObjectField.CreationDate, 2900000),
			new AFValidObjectFieldItem(AFObjectField.Description, 2900000),
			new AFValidObjectFieldItem(AFObjectField.Destination, 2900000),
			new AFValidObjectFieldItem(AFObjectField.DestinationID, 2900000),
			new AFValidObjectFieldItem(AFObjectField.Duration, 2900000),
			new AFValidObjectFieldItem(AFObjectField.EndTime, 2900000),
			new AFValidObjectFieldItem(AFObjectField.ID, 2900000),
			new AFValidObjectFieldItem(AFObjectField.IsAnnotated, 2900000),
			new AFValidObjectFieldItem(AFObjectField.ModifyDate, 2900000),
			new AFValidObjectFieldItem(AFObjectField.Name, 2900000),
			new AFValidObjectFieldItem(AFObjectField.OwnerName, 210000050),
			new AFValidObjectFieldItem(AFObjectField.SecurityString, 210000000),
			new AFValidObjectFieldItem(AFObjectField.SecurityToken, 210000000),
			new AFValidObjectFieldItem(AFObjectField.Source, 2900000),
			new AFValidObjectFieldItem(AFObjectField.SourceID, 2900000),
			new AFValidObjectFieldItem(AFObjectField.StartTime, 2900000),
			new AFValidObjectFieldItem(AFObjectField.Template, 2900000),
			new AFValidObjectFieldItem(AFObjectField.TemplateID, 2900000)
		};

		private static readonly IDictionary<int, ICollection<string>> ValidObjectFieldsCache = new Dictionary<int, ICollection<string>>();

		/// <summary>
		/// Gets the valid fields the user can query AFTransfer objects on.
		/// </summary>
		/// <param name="system">Set to null or do not set to always return default fields.</param>
		public static ICollection<string> GetObjectFields(PISystem system = null)
		{
			// Below this level, object fields are not offered at all. Every entry above is at or
			// beyond this value.
			const int minFeatures = 2900000;
			return GetValidObjectFields(system, ValidObjectFields, ValidObjectFieldsCache, minFeatures);
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an object used to perform a query for transfers.
		/// </summary>
		/// <param name="database">The AFDatabase that contains the transfers</param>
		/// <param name="name">The name of the search.</param>
		/// <param name="query">The query used to restrict the search.</param>
		/// <remarks>
		/// Query mnemonics and keywords are described in the Mnemonics in AFSearch Queries section of the PI AF SDK Help.
		/// </remarks>
		public AFTransferSearch(AFDatabase database, string name, string query)
			: base(database, name, query)
		{ }

		/// <summary>
		/// Creates an object used to perform a query for transfers.
		/// </summary>
		/// <param name="database">The AFDatabase that contains the transfers</param>
		/// <param name="name">The name of the search.</param>
		/// <param name="searchMode">The mode by which to search for transfers. This mode must be valid otherwise
		/// exception will be thrown.</param>
		/// <param name="startTime">The transfer start time.</param>
		/// <param name="endTime">The transfer end time.</param>
		/// <param name="query">The query used to restrict the search.</param>
		/// <remarks>
		/// Query mnemonics and keywords are described in the Mnemonics in AFSearch Queries section of the PI AF SDK Help.
		/// </remarks>
		public AFTransferSearch(AFDatabase database, string name, AFSearchMode searchMode, AFTime startTime, AFTime endTime, string query = null)
			: this(database, name, GetSearchModeTokens(searchMode, startTime, endTime, ParseQueryString(query)))
		{ }

		/// <summary>
		/// Creates an object used to perform a query for transfers.
		/// </summary>
		/// <param name="database">The AFDatabase that contains the transfers</param>
		/// <param name="name">The name of the search.</param>
		/// <param name="searchMode">The mode by which to search for transfers. This mode must be valid otherwise
		/// exception will be thrown.</param>
		/// <param name="startTime">The transfer start time.</param>
		/// <param name="endTime">The transfer end time.</param>
		/// <param name="tokens">The tokens used to restrict the search.</param>
		/// <remarks>
		/// Query mnemonics and keywords are described in the Mnemonics in AFSearch Queries section of the PI AF SDK Help.
		/// </remarks>
		public AFTransferSearch(AFDatabase database, string name, AFSearchMode searchMode, AFTime startTime, AFTime endTime, IList<AFSearchTokenBase> tokens)
			: this(database, name, GetSearchModeTokens(searchMode, startTime, endTime, tokens))
		{ }

		/// <summary>
		/// Creates an object used to perform a query for transfers in event frames.
		/// </summary>
		/// <param name="database">The AFDatabase that contains the transfers</param>
		/// <param name="name">The name of the search.</param>
		/// <param name="searchMode">The mode by which to search for transfers. This mode must be valid otherwise
		/// exception will be thrown.</param>
		/// <param name="startTime">Only event frames that are active on transactions on this day will be considered in the search.</param>
		/// <param name="query">The query used to restrict the search.</param>
		/// <remarks>
		/// Query mnemonics and keywords are described in the Mnemonics in AFSearch Queries section of the PI AF SDK Help.
		/// </remarks>
		public AFTransferSearch(AFDatabase database, string name, AFEventFrameSearchMode searchMode, AFTime startTime, string query = null)
			: this(database, name, GetEventFrameSearchModeTokens(searchMode, startTime, ParseQueryString(query)))
		{ }

		/// <summary>
		/// Creates an object used to perform a query for transfers in event frames.
		/// </summary>
		/// <param name="database">The AFDatabase that contains the transfers</param>
		/// <param name="name">The name of the search.</param>
		/// <param name="searchMode">The mode by which to search for transfers. This mode must be valid otherwise
		/// exception will be thrown.</param>
		/// <param name="startTime">Only event frames that are active on transactions on this day will be considered in the search.</param>
		/// <param name="tokens">The tokens used to restrict the search.</param>
		/// <remarks>
		/// Query mnemonics and keywords are described in the Mnemonics in AFSearch Queries section of the PI AF SDK Help.
		/// </remarks>
		public AFTransferSearch(AFDatabase database, string name, AFEventFrameSearchMode searchMode, AFTime startTime, IList<AFSearchTokenBase> tokens)
			: this(database, name, GetEventFrameSearchModeTokens(searchMode, startTime, tokens))
		{ }

		/// <summary>
		/// Creates an object used to perform a query for transfers.
		/// </summary>
		/// <param name="database">The AFDatabase that contains the transfers</param>
		/// <param name="name">The name of the search.</param>
		/// <param name="tokens">The tokens used to restrict the search.</param>
		/// <remarks>
		/// Query mnemonics and keywords are described in the Mnemonics in AFSearch Queries section of the PI AF SDK Help.
		/// </remarks>
		public AFTransferSearch(AFDatabase database, string name, IList<AFSearchTokenBase> tokens)
			: base(database, name, tokens)
		{ }

		/// <summary>
		/// Creates an object used to perform a query for transfers.
		/// </summary>
		/// <param name="database">The AFDatabase that contains the transfers</param>
		/// <param name="name">The name of the search.</param>
		/// <param name="tokens">The tokens used to restrict the search.</param>
		/// <remarks>
		/// Query mnemonics and keywords are described in the Mnemonics in AFSearch Queries section of the PI AF SDK Help.
		/// </remarks>
		[Obsolete("Use AFTransferSearch(AFDatabase database, string name, IList<AFSearchTokenBase> tokens) constructor instead.")]
		public AFTransferSearch(AFDatabase database, string name, IList<AFSearchToken> tokens)
			: base(database, name, tokens)
		{ }

		#endregion

		#region Search Overrides

		/// <summary>
		/// The server feature that must be present for the server-side query path.
		/// </summary>
		protected override PISystemFeatures QueryFeature => PISystemFeatures.QuerySearchAnalysis;

		/// <summary>
		/// When no sort field is given, results are sorted by StartTime. The client path also falls
		/// back to this value.
		/// </summary>
		internal override AFSortField DefaultSortField => AFSortField.StartTime;

		/// <inheritdoc cref="M:OSIsoft.AF.Search.AFSearch`1.FindObjects(System.Int32,System.Boolean,System.Int32)" />
		[Browsable(false)]
		[Obsolete("This method has been replaced by FindObjects.")]
		public IEnumerable<AFTransfer> FindTransfers(int startIndex = 0, bool fullLoad = false, int pageSize = 0)
		{
			return FindObjects(startIndex, fullLoad, pageSize);
		}

		/// <summary>
		/// Fully loads the collection of AFTransfer objects found in the search.
		/// </summary>
		/// <param name="items">A collection of AFTransfer objects.</param>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "items is validated in LoadTransfers.")]
		private protected override void FullyLoadItems(IList<AFTransfer> items)
		{
			AFTransfer.LoadTransfers(items);
		}

		/// <summary>
		/// Creates a AFTransfer collection from a list of item ids
		/// </summary>
		/// <param name="ids">The Id of the objects to load.</param>
		/// <param name="queryDate">If non-null, then objects are loaded by lineage back to this QueryDate.</param>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "ids", Justification = "ids is validated in LoadTransfers.")]
		private protected override AFCollection<AFTransfer> FullyLoadItems(IList<Guid> ids, object queryDate)
		{
			return AFTransfer.LoadTransfers(PISystem, ids.ToArray(), queryDate);
		}

		/// <summary>
		/// Headers become a lightweight named collection that is not checked out automatically, as
		/// opposed to the fully loaded objects.
		/// </summary>
		private protected override AFCollection<AFTransfer> LoadHeaders(Service.IdcObjectHeader[] headers) =>
			new AFNamedCollectionList<AFTransfer>(AFIdentity.Transfer, AFCollectionType.NoAutoCheckOutUserDefined, Database, headers);

		/// <summary>
		/// Server-side paging: the server reports through isLastPage whether more pages remain
		/// after currentIndex.
		/// </summary>
		private protected override Service.IdcObjectHeader[] GetSearchPageHeadersProxy(AF.Support.AFSerialProxy proxy, ResolvedSearchParameters resolvedParameters, int currentIndex, out bool isLastPage)
		{
			var headers = proxy.SearchTransfers
			(
				resolvedParameters.SearchKey,
				Database,
				CacheInterval,
				CacheTimeout,
				resolvedParameters.SearchTokens,
				currentIndex,
				resolvedParameters.PageSize,
				out isLastPage
			);
			return headers;
		}

		private protected override object ConvertTokenValue(out Guid objectId, AFSearchFilterToken token, AFTime referenceTime, AFAttributeTemplate template = null, bool oldServer = false)
		{
			switch (token.Filter)
			{
				case AFSearchFilter.Category:
					var category = ResolveObjectPath<AFCategory>(AFIdentity.CategoriesElement, token, null, true, false);
					objectId = Guid.Empty;

					// For older servers the resolved object itself is returned so that the
					// client-side search can use it; newer servers receive the UniqueID string
					// instead. An empty token value always yields an empty string.
					if (oldServer)
					{
						if (!string.IsNullOrEmpty(token.Value))
						{
							return category;
						}
						else
						{
							return string.Empty;
						}
					}
					else
					{
						// An unresolved category gives an empty string rather than null, so the
						// converted token value is never null on this path.
						return category?.UniqueID ?? string.Empty;
					}
				case AFSearchFilter.Destination:
					// Source and destination are resolved as AFBaseElement with an unknown
					// identity, so any element kind can match.
					var destination = ResolveObjectPath<AFBaseElement>(AFIdentity.Unknown, token, null, true, false);
					objectId = Guid.Empty;

					if (oldServer)
					{
						if (!string.IsNullOrEmpty(token.Value))
						{
							return destination;
						}
						else
						{
							return string.Empty;
						}
					}
					else
					{
						return destination?.UniqueID ?? string.Empty;
					}
				case AFSearchFilter.Source:
					var source = ResolveObjectPath<AFBaseElement>(AFIdentity.Unknown, token, null, true, false);
					objectId = Guid.Empty;

					if (oldServer)
					{
						if (!string.IsNullOrEmpty(token.Value))
						{
							return source;
						}
						else
						{
							return string.Empty;
						}
					}
					else
					{
						return source?.UniqueID ?? string.Empty;
					}
			}
			// All other filters use the base conversion, which is also what sets objectId for
			// them.
			return base.ConvertTokenValue(out objectId, token, referenceTime, template, oldServer);
		}

		/// <inheritdoc />
		private protected override bool IsMatchToken(
			AFSearchFilterToken token,
			AFTransfer item,
			object timeContext,
			bool throwOnError,
			ref Dictionary<int, object> matchVariables,
			in AFAttributeValueLookup valueLookup = null)
		{
			bool matches = true;
			switch (token.Filter)
			{
				case AFSearchFilter.ID:
					// Each case leaves matches true unless its test fails, so a filter with no
					// case here, such as Sandbox or SortField, never excludes an item.
					if (!EvaluateMatch(token, item.ID))
						matches = false;
					break;
				case AFSearchFilter.Name:
					if (!EvaluateString(false, token.Operator, item.Name, token.Value, true))
						matches = false;
					break;
				case AFSearchFilter.Template:
					// Template matching uses IsTypeOf, so an item whose template derives from the
					// requested template also matches.
					if (!EvaluateObject(token, item.Template,
						delegate (AFElementTemplate l, AFElementTemplate r) { return l.IsTypeOf(r); }, false))
						matches = false;
					break;
				case AFSearchFilter.TemplateName:
					// A transfer without a template gives a null name to the comparison rather
					// than throwing.
					if (!EvaluateString(false, token.Operator, item.Template?.Name, token.Value, true))
						matches = false;
					break;
				case AFSearchFilter.Category:
					if (!EvaluateCategory(token, AFIdentity.CategoryElement, item.CategoriesString))
						matches = false;
					break;
				case AFSearchFilter.CategoryName:
					if (!EvaluateCategoryName(token, item.CategoriesString))
						matches = false;
					break;
				case AFSearchFilter.Description:
					if (!EvaluateString(false, token.Operator, item.Description, token.Value, true))
						matches = false;
					break;
				case AFSearchFilter.IsAnnotated:
					if (!EvaluateBool(token, item.IsAnnotated))
						matches = false;
					break;
				case AFSearchFilter.CreationDate:
					// Times are compared relative to the database QueryDate, which serves as the
					// reference for relative time expressions.
					if (!EvaluateTime(token, item.AFTransactable.CreationDate, this.Database.QueryDate))
						matches = false;
					break;
				case AFSearchFilter.ModifyDate:
					if (!EvaluateTime(token, item.AFTransactable.ModifyDate, this.Database.QueryDate))
						matches = false;
					break;
				case AFSearchFilter.OwnerName:
					if (!EvaluateUser(token, item.AFSecurity.OwnerName))
						matches = false;
					break;
				case AFSearchFilter.Start:
					if (!EvaluateTime(token, item.StartTime, this.Database.QueryDate))
						matches = false;
					break;
				case AFSearchFilter.End:
					if (!EvaluateTime(token, item.EndTime, this.Database.QueryDate))
						matches = false;
					break;
				case AFSearchFilter.InProgress:
					// InProgress is judged from EndTime alone; StartTime plays no part.
					if (!EvaluateInProgress(token, item.EndTime))
						matches = false;
					break;
				case AFSearchFilter.Source:
					if (!EvaluateObject(token, item.Source, false))
						matches = false;
					break;
				case AFSearchFilter.Destination:
					if (!EvaluateObject(token, item.Destination, false))
						matches = false;
					break;
			}
			return matches;
		}

		private protected override Service.IdcObjectHeader[] ClientGetSearchPageHeaders
		(
			ResolvedClientSearchParameters resolvedParameters, int currentIndex, int pageSize,
			bool returnTotalCount,
			out bool isPaged, out int totalCount)
		{
			// Server has no concept of paging
			pageSize = int.MaxValue;
			object param;

			AFBaseElement source = null;
			if (resolvedParameters.TryGetParameter(AFSearchFilter.Source, out param))
				source = param as AFBaseElement;
			AFBaseElement destination = null;
			if (resolvedParameters.TryGetParameter(AFSearchFilter.Destination, out param))
				destination = param as AFBaseElement;
			AFSortField sortField = DefaultSortField;
			if (resolvedParameters.TryGetParameter(AFSearchFilter.SortField, out param))
				sortField = (AFSortField)param;
			AFSortOrder sortOrder = AFSortOrder.Ascending;
			if (resolvedParameters.TryGetParameter(AFSearchFilter.SortOrder, out param))
				sortOrder = (AFSortOrder)param;

			Service.dcTransferHeader[] returnValue;
			// A time-based server lookup is used whenever a search mode is present or a source or
			// destination element was resolved. Only this branch can filter on Start, End,
			// InProgress, Source and Destination. The field-based branch below accepts none of
			// them.
			if (resolvedParameters.SearchMode != AFSearchMode.None || source != null || destination != null)
			{
				// The allowed list for the time-based call is checked before any parameter is
				// read. Any other filter in the query fails here rather than being silently
				// ignored by the server call.
				AFSearch.ValidateClientQueryParameters(resolvedParameters.Parameters, new[] { AFSearchFilter.Start, AFSearchFilter.End, AFSearchFilter.InProgress, AFSearchFilter.Source, AFSearchFilter.Destination, AFSearchFilter.Name, AFSearchFilter.Category, AFSearchFilter.Template, AFSearchFilter.Sandbox, AFSearchFilter.SortField, AFSearchFilter.SortOrder });

				// server only supports one name filter (Name)
				string name = null;
				if (resolvedParameters.TryGetParameter(AFSearchFilter.Name, out param))
					name = param as string;
				// Missing Start and End default to AFTime.MinValue and AFTime.MaxValue, so an
				// absent bound leaves that side of the window open.
				AFTime startTime = AFTime.MinValue;
				if (resolvedParameters.TryGetParameter(AFSearchFilter.Start, out param))
					startTime = (AFTime)param;
				AFTime endTime = AFTime.MaxValue;
				if (resolvedParameters.TryGetParameter(AFSearchFilter.End, out param))
					endTime = (AFTime)param;
				// server only supports one category filter (CategoryID)
				Guid categoryId = Guid.Empty;
				// A category that did not resolve to an AFCategory leaves categoryId as
				// Guid.Empty, which sends no category restriction to the time-based call.
				if (resolvedParameters.TryGetParameter(AFSearchFilter.Category, out param))
				{
					AFCategory category = param as AFCategory;
					if (category != null)
						categoryId = category.ID;
				}
				// server only supports one template filter (ElementTemplateID)
				Guid templateId = Guid.Empty;
				if (resolvedParameters.TryGetParameter(AFSearchFilter.Template, out param))
				{
					AFElementTemplate template = param as AFElementTemplate;
					if (template != null)
						templateId = template.ID;
				}
				AFSearchMode searchMode = resolvedParameters.SearchMode;
				if (searchMode != AFSearchMode.None)
				{
					// The search mode is checked against the connected system before the proxy
					// call. None is skipped because it only occurs here when a source or
					// destination drove this branch.
					AFObject.CheckSearchMode(PISystem, searchMode);
				}

				// search for transfers by time
				using (AF.Support.AFSerialProxy proxy = Database.GetProxy(false))
				{
					returnValue = proxy.FindTransfersByTime
					(
						Database,
						searchMode,
						startTime.UtcTime,
						endTime.UtcTime,
						name,
						source,
						destination,
						categoryId,
						templateId,
						sortField,
						sortOrder,
						pageSize
					);
				}
			}
			else
			{
				// Field-based lookup accepts only name, description, category and template style
				// filters plus sandbox and sort settings. Time and element filters are not valid
				// without a search mode.
				AFSearch.ValidateClientQueryParameters(resolvedParameters.Parameters, new[] { AFSearchFilter.Name, AFSearchFilter.Description, AFSearchFilter.Category, AFSearchFilter.CategoryName, AFSearchFilter.Template, AFSearchFilter.TemplateName, AFSearchFilter.Sandbox, AFSearchFilter.SortField, AFSearchFilter.SortOrder });

				// server only supports one filter
				AFSearchFilter fieldFilter = AFSearchFilter.None;
				AFSearchField fieldType = AFSearchField.Name;
				string filterString = null;

				if (resolvedParameters.TryGetParameter(AFSearchFilter.Name, out param))
				{
					fieldFilter = AFSearchFilter.Name;
					fieldType = AFSearchField.Name;
					filterString = param as string;
				}
				else if (resolvedParameters.TryGetParameter(AFSearchFilter.Description, out param))
				{
					fieldFilter = AFSearchFilter.Description;
					fieldType = AFSearchField.Description;
					filterString = param as string;
				}
				else if (resolvedParameters.TryGetParameter(AFSearchFilter.Category, out param))
				{
					fieldFilter = AFSearchFilter.Category;
					fieldType = AFSearchField.Categories;
					AFCategory category = param as AFCategory;
					// A category parameter may arrive either as a resolved AFCategory or as a raw
					// string. When it is not an AFCategory, the value is passed through as a
					// string, and it becomes null if it is neither.
					if (category == null) // assume string
						filterString = param as string;
					else
						filterString = category.Name;
				}
				else if (resolvedParameters.TryGetParameter(AFSearchFilter.CategoryName, out param))
				{
					fieldFilter = AFSearchFilter.CategoryName;
					fieldType = AFSearchField.Categories;
					filterString = param as string;
				}
				else if (resolvedParameters.TryGetParameter(AFSearchFilter.Template, out param))
				{
					fieldFilter = AFSearchFilter.Template;
					fieldType = AFSearchField.Template;
					AFElementTemplate template = param as AFElementTemplate;
					// Same rule as for categories: a resolved AFElementTemplate contributes its
					// name, otherwise the raw string value is used.
					if (template == null) // assume string
						filterString = param as string;
					else
						filterString = template.Name;
				}
				else if (resolvedParameters.TryGetParameter(AFSearchFilter.TemplateName, out param))
				{
					fieldFilter = AFSearchFilter.TemplateName;
					fieldType = AFSearchField.Template;
					filterString = param as string;
				}

				// Only one field filter can reach the server. The if/else chain above picks the
				// first present in the order Name, Description, Category, CategoryName, Template,
				// TemplateName. Any second field filter left in the parameters is rejected here
				// with NotSupportedException. Reordering that chain changes which filter wins and
				// which one throws.
				foreach (AFSearchFilter filter in resolvedParameters.Parameters.Keys)
				{
					if (filter == AFSearchFilter.Sandbox ||
						filter == AFSearchFilter.SortField ||
						filter == AFSearchFilter.SortOrder ||
						filter == fieldFilter)
					{ }
					else
					{
						throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_SEARCHQUERY_TOO_COMPLEX_FILTER, filter));
					}
				}

				using (AF.Support.AFSerialProxy proxy = Database.GetProxy(false))
				{
					returnValue = proxy.FindTransfers
					(
						Database,
						filterString,
						fieldType,
						sortField,
						sortOrder,
						pageSize
					);
				}
			}

			//
			// do paging on client
			//

			isPaged = false;
			// totalCount is only meaningful when returnTotalCount is set. Otherwise it stays zero,
			// and callers must not read it as "no results".
			totalCount = 0;

			if (returnTotalCount)
				totalCount = returnValue.Length;

			// Paging is done on the client: the server call above was given an unbounded page
			// size, so the whole result set is returned and the first currentIndex headers are
			// dropped here. For example, 250 matches with currentIndex 100 yields the last 150
			// headers. The caller's pageSize is not applied here, and isPaged stays false.
			return returnValue.Skip(currentIndex).ToArray();
		}

		/// <remarks>Remember to get a locked copy of headers before enumeration (copy on write).</remarks>
		/// <inheritdoc />
		private protected override object ClientMapFieldTokenToValue(Service.IdcObjectHeader header, Service.dcObjectFieldToken token)
		{
			Service.dcTransferHeader transferHeader = header as Service.dcTransferHeader;
			// Headers of any other type, and a null token, map to null rather than throwing.
			if (transferHeader == null || token == null)
				return null;

			switch (token.AFObjectField)
			{
				case AFObjectField.Categories:
					// The category text is built using the primary template, so template
					// categories are included along with the item's own categories.
					return AFSupport.BuildCategoryString(
						AFElementTemplate.FindElementTemplate(PISystem, transferHeader.PrimaryTemplateID, QueryDate),
						transferHeader.CategoriesString);
				case AFObjectField.CreationDate:
					return new AFTime(transferHeader.CreationDate);
				case AFObjectField.Description:
					return AFObject.NonNullString(transferHeader.Description);
				case AFObjectField.Destination:
					// A destination element that cannot be found under the current QueryDate maps
					// to an empty string, not null.
					return AFObject.NonNullString(AFElement.FindElement(PISystem, transferHeader.DestinationID, QueryDate)?.Name);
				case AFObjectField.DestinationID:
					return transferHeader.DestinationID;
				case AFObjectField.Duration:
					// Duration is EndTime minus StartTime taken from the header, for example a
					// 10:00 start and a 12:30 end gives 2:30:00.
					return new AFTimeSpan(transferHeader.EndTime - transferHeader.StartTime);
				case AFObjectField.EndTime:
					return new AFTime(transferHeader.EndTime);
				case AFObjectField.ID:
					return transferHeader.ID;
				case AFObjectField.IsAnnotated:
					return transferHeader.IsAnnotated;
				case AFObjectField.ModifyDate:
					return new AFTime(transferHeader.ModifiedDate);
				case AFObjectField.Name:
					return AFObject.NonNullString(transferHeader.Name);
				case AFObjectField.Source:
					return AFObject.NonNullString(AFElement.FindElement(PISystem, transferHeader.SourceID, QueryDate)?.Name);
				case AFObjectField.SourceID:
					return transferHeader.SourceID;
				case AFObjectField.StartTime:
					return new AFTime(transferHeader.StartTime);
				case AFObjectField.Template:
					return AFObject.NonNullString(AFElementTemplate.FindElementTemplate(PISystem, transferHeader.PrimaryTemplateID, QueryDate)?.Name);
				case AFObjectField.TemplateID:
					return transferHeader.PrimaryTemplateID;
			}
			// Fields without a case, such as OwnerName and the security fields, map to null on
			// this client path.
			return null;
		}

		#endregion
	}
}
