using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;
using OSIsoft.AF.Service;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Search
{
	/// <summary>
	/// Class to search for attributes. To conduct a search, first instantiate an
	/// AFAttributeSearch object, then call the <c>FindObjects</c>
	/// function on the object.
	/// </summary>
	public sealed class AFAttributeSearch : AFSearch<AFAttribute>
	{
		#region Static Variables

		/// <summary>
		/// Lowest server version at which the base filters and object fields apply; entries tagged
		/// with this value are offered to every supported server.
		/// </summary>
		private const int BaseSearchVersion = 2900050;
		/// <summary>
		/// Server version from which the extended object fields (ConfigString, DisplayDigits, UOM
		/// and the like) may be requested; older servers do not get them.
		/// </summary>
		private const int ExtendedFieldsVersion = 210000000;

		/// <summary>
		/// Per-version cache of the filter list computed from ValidFilters, keyed by server
		/// version, so the list is built once per version.
		/// </summary>
		private static readonly IDictionary<int, ICollection<AFSearchFilter>> ValidFiltersCache = new Dictionary<int, ICollection<AFSearchFilter>>();
		/// <summary>
		/// Each entry pairs a filter with the minimum server version that accepts it. Adding a
		/// filter here exposes it through GetFilters for servers at or above that version.
		/// </summary>
		private static readonly List<AFValidSearchFilterItem> ValidFilters = new List<AFValidSearchFilterItem>
		{
			new AFValidSearchFilterItem(AFSearchFilter.Category, BaseSearchVersion),
			new AFValidSearchFilterItem(AFSearchFilter.CategoryName, BaseSearchVersion),
			new AFValidSearchFilterItem(AFSearchFilter.Description, BaseSearchVersion),
			new AFValidSearchFilterItem(AFSearchFilter.Element, BaseSearchVersion),
			new AFValidSearchFilterItem(AFSearchFilter.EventFrame, BaseSearchVersion),
			new AFValidSearchFilterItem(AFSearchFilter.Name, BaseSearchVersion),
			new AFValidSearchFilterItem(AFSearchFilter.PlugIn, BaseSearchVersion),
			new AFValidSearchFilterItem(AFSearchFilter.PlugInName, BaseSearchVersion),
			new AFValidSearchFilterItem(AFSearchFilter.SortField, BaseSearchVersion),
			new AFValidSearchFilterItem(AFSearchFilter.SortOrder, BaseSearchVersion),
			new AFValidSearchFilterItem(AFSearchFilter.Type, BaseSearchVersion)
		};

		/// <summary>
		/// Per-version cache of the field names computed from ValidObjectFields, keyed by server
		/// version.
		/// </summary>
		private static readonly IDictionary<int, ICollection<string>> ValidObjectFieldsCache = new Dictionary<int, ICollection<string>>();
		/// <summary>
		/// Each entry pairs an object field with the minimum server version that can return it.
		/// Fields tagged ExtendedFieldsVersion are left out for older servers.
		/// </summary>
		private static readonly List<AFValidObjectFieldItem> ValidObjectFields = new List<AFValidObjectFieldItem>
		{
			new AFValidObjectFieldItem(AFObjectField.Categories, BaseSearchVersion),
			new AFValidObjectFieldItem(AFObjectField.ConfigString, ExtendedFieldsVersion),
			new AFValidObjectFieldItem(AFObjectField.Description, BaseSearchVersion),
			new AFValidObjectFieldItem(AFObjectField.DisplayDigits, ExtendedFieldsVersion),
			new AFValidObjectFieldItem(AFObjectField.Element, BaseSearchVersion),
			new AFValidObjectFieldItem(AFObjectField.ElementID, BaseSearchVersion),
			new AFValidObjectFieldItem(AFObjectField.ID, BaseSearchVersion),
			new AFValidObjectFieldItem(AFObjectField.IsManualDataEntry, ExtendedFieldsVersion),
			new AFValidObjectFieldItem(AFObjectField.Name, BaseSearchVersion),
			new AFValidObjectFieldItem(AFObjectField.Parent, BaseSearchVersion),
			new AFValidObjectFieldItem(AFObjectField.ParentID, BaseSearchVersion),
			new AFValidObjectFieldItem(AFObjectField.PlugIn, ExtendedFieldsVersion),
			new AFValidObjectFieldItem(AFObjectField.PlugInID, ExtendedFieldsVersion),
			new AFValidObjectFieldItem(AFObjectField.TemplateID, BaseSearchVersion),
			new AFValidObjectFieldItem(AFObjectField.Trait, ExtendedFieldsVersion),
			new AFValidObjectFieldItem(AFObjectField.Type, BaseSearchVersion),
			new AFValidObjectFieldItem(AFObjectField.UOM, ExtendedFieldsVersion),
			new AFValidObjectFieldItem(AFObjectField.UOMAbbr, ExtendedFieldsVersion),
			new AFValidObjectFieldItem(AFObjectField.UOMID, ExtendedFieldsVersion),
			new AFValidObjectFieldItem(AFObjectField.Value, BaseSearchVersion)
		};

		#endregion

		/// <summary>
		/// Lazily resolved by ParentIdentity. Undefined means not yet resolved; once set it is
		/// never reset, so changing tokens afterwards does not change it.
		/// </summary>
		private AFIdentity _parentIdentity;

		private protected override ICollection<string> GetObjectFieldsInternal(PISystem system = null)
		{
			return GetObjectFields(system);
		}

		private protected override ICollection<AFSearchFilter> GetFiltersInternal()
		{
			return GetFilters(null);
		}

		private protected override ICollection<AFSearchFilter> GetFiltersInternal(PISystem system)
		{
			return GetFilters(system);
		}

		/// <summary>
		/// Get the search filters that are valid for an attribute search.
		/// </summary>
		/// <param name="system">The PI System whose version determines the valid filters. May be null.</param>
		/// <returns>The collection of valid search filters.</returns>
		public static ICollection<AFSearchFilter> GetFilters(PISystem system = null)
		{
			return GetValidFilters(system, ValidFilters, ValidFiltersCache);
		}

		/// <summary>
		/// Get the object fields that are valid for an attribute search.
		/// </summary>
		/// <param name="system">The PI System whose version determines the valid fields. May be null.</param>
		/// <returns>The collection of valid object field names.</returns>
		public static ICollection<string> GetObjectFields(PISystem system = null)
		{
			// BaseSearchVersion is also passed as the version floor used when no system is given
			// or its version is unknown.
			return GetValidObjectFields(system, ValidObjectFields, ValidObjectFieldsCache, BaseSearchVersion);
		}

		#region Constructors

		/// <summary>
		/// Construct a new attribute search object.
		/// </summary>
		/// <param name="database">Attributes will be searched relative to this database</param>
		/// <param name="name">Name of the search.</param>
		/// <param name="query">Query string to use. Null/empty is acceptable.</param>
		/// <exception cref="ArgumentNullException"><paramref name="database"/> is null.</exception>
		/// <exception cref="ArgumentException"><paramref name="name"/> is null, empty, or only contains whitespaces.</exception>
		public AFAttributeSearch(AFDatabase database, string name, string query)
			: base(database, name, query)
		{
		}

		/// <summary>
		/// Construct a new attribute search object
		/// </summary>
		/// <param name="database">Attributes will be searched relative to this database</param>
		/// <param name="name">Name of the search.</param>
		/// <param name="tokens">Search tokens provided by the caller. These are the initial constraints without additional relative constraints.</param>
		/// <exception cref="ArgumentNullException"><paramref name="database"/> is null.</exception>
		/// <exception cref="ArgumentException"><paramref name="name"/> is null, empty, or only contains whitespaces.</exception>
		public AFAttributeSearch(AFDatabase database, string name, IList<AFSearchTokenBase> tokens)
			: base(database, name, tokens)
		{
		}

		/// <summary>
		/// Construct a new attribute search object.
		/// </summary>
		/// <param name="database">Attributes will be searched relative to this database</param>
		/// <param name="name">Name of the search.</param>
		/// <param name="searchMode">Used to define the type of search to perform using the values specified for startTime, endTime,
		/// and query. If null or none is specified, the value none is assumed.</param>
		/// <param name="startTime">The start time. Only applies to <see cref="AFSearchMode.StartInRange">StartInRange</see>,
		/// <see cref="AFSearchMode.StartInclusive">StartInclusive</see>, <see cref="AFSearchMode.EndInclusive">EndInclusive</see>,
		/// and <see cref="AFSearchMode.Overlapped">Overlapped</see>.</param>
		/// <param name="endTime">The end time. Only applies to <see cref="AFSearchMode.StartInRange">StartInRange</see>, and
		/// <see cref="AFSearchMode.EndInclusive">EndInclusive</see>.</param>
		/// <param name="query">Query string to use. Null/empty is acceptable.</param>
		/// <exception cref="ArgumentNullException"><paramref name="database"/> is null.</exception>
		/// <exception cref="ArgumentException"><paramref name="name"/> is null, empty, or only contains whitespaces.</exception>
		public AFAttributeSearch(AFDatabase database, string name, AFSearchMode searchMode, AFTime startTime, AFTime endTime, string query = null) : 
			this(database, name, GetSearchModeTokensNested(GetSearchModeTokens(searchMode, startTime, endTime), query))
		{
		}

		/// <summary>
		/// Construct a new attribute search object.
		/// </summary>
		/// <param name="database">Attributes will be searched relative to this database</param>
		/// <param name="name">Name of the search.</param>
		/// <param name="searchMode">Used to define the type of search to perform using the values specified for startTime, endTime,
		/// and query. If null or none is specified, the value none is assumed.</param>
		/// <param name="startTime">The start time. Only applies to <see cref="AFEventFrameSearchMode.StartDuringAndEndDuring">StartDuringAndEndDuring</see>,
		/// <see cref="AFEventFrameSearchMode.StartDuring">StartDuring</see>, <see cref="AFEventFrameSearchMode.EndDuring">EndDuring</see>,
		/// and <see cref="AFEventFrameSearchMode.Overlapped">Overlapped</see>.</param>
		/// <param name="query">Query string to use. Null/empty is acceptable.</param>
		/// <exception cref="ArgumentNullException"><paramref name="database"/> is null.</exception>
		/// <exception cref="ArgumentException"><paramref name="name"/> is null, empty, or only contains whitespaces.</exception>
		public AFAttributeSearch(AFDatabase database, string name, AFEventFrameSearchMode searchMode, AFTime startTime, string query = null) :
			this(database, name, GetSearchModeTokensNested(GetEventFrameSearchModeTokens(searchMode, startTime), query))
		{
		}

		/// <summary>
		/// Merges search mode tokens with the parsed query. Start and End stay at the top level,
		/// while every other mode token is appended inside each EventFrame query token of the
		/// query. If the query has no EventFrame query token, those other mode tokens are dropped.
		/// </summary>
		private static IList<AFSearchTokenBase> GetSearchModeTokensNested(IList<AFSearchTokenBase> searchModeTokens, string query)
		{
			var parseTokens = ParseQueryString(query);

			var searchTokens = new List<AFSearchTokenBase>(searchModeTokens.Count + parseTokens.Count);
			// Capacity is an upper bound; only non-Start/End mode tokens land here.
			var eventFrameModeTokens = new List<AFSearchTokenBase>(searchModeTokens.Count);

			foreach (var token in searchModeTokens)
			{
				var tokenType = token.Filter;

				if ((tokenType == AFSearchFilter.Start) ||
				    (tokenType == AFSearchFilter.End))
				{
					// Start/End do not apply to filters in the query string
					searchTokens.Add(token);
				}
				else
				{
					// All other search mode tokens embedded in the query
					eventFrameModeTokens.Add(token);
				}
			}

			// Parsed query tokens keep their order; Start/End tokens added above come first in the
			// result.
			foreach (var token in parseTokens)
			{
				if ((token.TokenType == AFSearchTokenType.Query) &&
				    (token.Filter == AFSearchFilter.EventFrame))
				{
					// Embed the EventFrame mode tokens
					var querySearchToken = (AFSearchQueryToken)token;
					// The nested tokens come first and the mode tokens follow. Example: a nested
					// query with 2 tokens and 1 mode token gives an array of 3, with the mode
					// token at index 2.
					var eventFrameSearchTokens = new AFSearchTokenBase[querySearchToken.TokenCollection.Count + eventFrameModeTokens.Count];
					querySearchToken.TokenCollection.CopyTo(eventFrameSearchTokens, 0);
					eventFrameModeTokens.CopyTo(eventFrameSearchTokens, querySearchToken.TokenCollection.Count);

					// A new query token is built rather than mutating the parsed one, so the
					// parsed collection is left unchanged.
					searchTokens.Add(new AFSearchQueryToken(querySearchToken.Filter, eventFrameSearchTokens));
				}
				else
				{
					// All other parsed query tokens
					searchTokens.Add(token);
				}
			}

			return searchTokens;
		}

		#endregion

		/// <summary>
		/// Server feature that must be present for server-side attribute query search.
		/// </summary>
		protected override PISystemFeatures QueryFeature { get { return PISystemFeatures.QuerySearchAttribute; } }

		/// <summary>
		/// Attribute searches never fall back to loading every object for full client evaluation.
		/// </summary>
		private protected override bool AllowFullLoadSearch { get { return false; } }

		/// <summary>
		/// Client sandbox filtering is skipped for attributes.
		/// </summary>
		internal override bool IgnoreClientSandboxFilter { get { return true; } }

		/// <summary>
		/// Enables attribute value conditions in the query, which the server cannot fully evaluate
		/// and are checked on the client.
		/// </summary>
		private protected override bool SupportsAttributeValueQueries { get { return true; } }

		private protected override bool ClientSearchLoadHeaders { get { return true; } }

		/// <summary>
		/// Server headers are expected to be dcAttributeID; any other array type becomes null
		/// through the cast.
		/// </summary>
		private protected override AFCollection<AFAttribute> LoadHeaders(IdcObjectHeader[] headers)
		{
			return new AFAttributeList(Database, headers as dcAttributeID[]);
		}

		private protected override IdcObjectHeader[] GetSearchPageHeadersProxy(AFSerialProxy proxy, ResolvedSearchParameters resolvedParameters, int currentIndex, out bool isLastPage)
		{
			var headers = proxy.SearchAttributes(
				resolvedParameters.SearchKey,
				Database,
				CacheInterval,
				CacheTimeout,
				resolvedParameters.SearchTokens,
				currentIndex,
				resolvedParameters.PageSize,
				out isLastPage);

			return headers;
		}

		/// <summary>
		/// Returns a two-row array: row 0 is null and row 1 holds distinct parent element IDs in
		/// first-seen order. Example: headers with parents A, B, A give [null, [A, B]].
		/// </summary>
		private protected override Guid[][] GetNeedsEvaluated(IdcObjectHeader[] headers)
		{
			var needsEvaluated = new List<Guid>(headers.Length);

			foreach (var oh in headers)
			{
				var ah = (dcAttributeID)oh;
				// List.Contains makes this quadratic in the page size; it keeps first-seen order,
				// which a HashSet would not promise.
				if (!needsEvaluated.Contains(ah.ElementID))
					needsEvaluated.Add(ah.ElementID);
			}

			return new Guid[][] { null, needsEvaluated.ToArray() };
		}

		/// <summary>
		/// When a has-value condition applies and the rows differ in length, both rows are rebuilt
		/// from objectIds, keeping only pairs whose parent ID appears in needsEvaluated[1].
		/// objectIds must hold attribute IDs in row 0 and parent IDs in row 1 at matching indexes.
		/// </summary>
		private protected override void TranslateNeedsEvaluated(in Guid[][] objectIds, ref Guid[][] needsEvaluated)
		{
			// If a has value query was found in the query, make sure we only post-process elements that
			// had attributes with those IDs.
			if (CheckHasValueQuery())
			{
				// Latches the flag so later calls to CheckHasValueQuery return immediately.
				HasValueQuery = true;

				if ((needsEvaluated != null) &&
				    (needsEvaluated.Length == 2))
				{
					// If the object ids and the need evaluated ids are different lengths, then some elements had
					// at least one attribute that met the has value criteria
					if (needsEvaluated[0]?.Length != needsEvaluated[1]?.Length)
					{
						var needsEvalHash = new HashSet<Guid>(needsEvaluated[1]);
						var newIds = new List<Guid>[]
						{
							new List<Guid>(objectIds[0].Length),
							new List<Guid>(objectIds[0].Length)
						};

						// Iterates row 1 of objectIds and indexes row 0 with the same i, so both
						// rows must be the same length.
						for (var i = 0; i < objectIds[1].Length; i++)
						{
							if (needsEvalHash.Contains(objectIds[1][i]))
							{
								newIds[0].Add(objectIds[0][i]);
								newIds[1].Add(objectIds[1][i]);
							}
						}

						needsEvaluated[0] = newIds[0].ToArray();
						needsEvaluated[1] = newIds[1].ToArray();
					}
				}
			}
		}

		/// <summary>
		/// Expects [attribute IDs, parent IDs] of equal length. Returns null for any other shape,
		/// and throws when no Element or EventFrame filter identifies the parent type.
		/// </summary>
		private protected override AFCollection<AFAttribute> FullyLoadItems(Guid[][] needEvalIds)
		{
			if ((needEvalIds != null) && 
			    (needEvalIds.Length == 2))
			{
				switch (ParentIdentity)
				{
					case AFIdentity.Element:
						return FullyLoadItems<AFElement>(needEvalIds);

					case AFIdentity.EventFrame:
						return FullyLoadItems<AFEventFrame>(needEvalIds);

					default:
						throw new InvalidOperationException(AFSupport.FormatString(Resources.DCERR_ATTRIBUTESEARCH_NO_PARENT_TYPE));
				}
			}

			return null;
		}

		/// <summary>
		/// Loads each distinct parent once, then looks up the attribute by ID on its loaded parent.
		/// Returns null if nothing loaded.
		/// </summary>
		private AFCollection<AFAttribute> FullyLoadItems<T>(Guid[][] needsEvalIds)
			where T : AFBaseElement
		{
			AFAttributeList loadedAttr = null;

			// Load the elements
			var loadedElements = AFBaseElement.LoadObjects<T>(PISystem, needsEvalIds[1], QueryDate);
			if (loadedElements != null)
			{
				loadedAttr = new AFAttributeList();

				// Map the attributes
				for (var i = 0; i < needsEvalIds[0].Length; i++)
				{
					// Throws if a parent ID is missing from the loaded map. FindAttribute's result
					// is added as-is, so the list stays index-aligned with needsEvalIds[0].
					var attr = AFAttribute.FindAttribute(loadedElements[needsEvalIds[1][i]], needsEvalIds[0][i]);
					loadedAttr.Add(attr);
				}
			}

			return loadedAttr;
		}

		/// <summary>
		/// For has-value queries, reloads the current results through their parents, asks which
		/// fail the value condition at timeContext, and removes those. Items whose parent is not in
		/// needsEvaluated[1] are never checked and are kept.
		/// </summary>
		private protected override void RemoveInvalidEvaluatedResults(in object timeContext, ref AFCollection<AFAttribute> allItems, in Guid[][] needsEvaluated, bool alreadyLoaded)
		{
			// If a has value query was found in the query, make sure we only return elements that had attributes with those IDs.
			if ((needsEvaluated?.Length == 2) &&
			    (needsEvaluated[1]?.Length > 0) &&
			    CheckHasValueQuery())
			{
				HasValueQuery = true;

				// Keyed by distinct parent ID. The capacity of allItems.Count per list is
				// generous, since each attribute goes to at most one parent.
				var parentHash = new Dictionary<Guid, List<Guid>>(needsEvaluated[1].Length);
				foreach (var parentId in needsEvaluated[1])
				{
					if (!parentHash.ContainsKey(parentId))
						parentHash.Add(parentId, new List<Guid>(allItems.Count));
				}

				// Created an equivalent array from the List<>
				var count = 0;
				foreach (var attr in allItems)
				{
					if (parentHash.TryGetValue(attr.Element.ID, out var children))
					{
						children.Add(attr.ID);
						++count;
					}
				}

				// Row 0 holds attribute IDs and row 1 holds parent IDs, the shape FullyLoadItems
				// expects. Ordering is by parent, not by allItems.
				var invalidIds = new Guid[][] { new Guid[count], new Guid[count] };
				count = 0;
				foreach (var kvp in parentHash)
				{
					foreach (var child in kvp.Value)
					{
						invalidIds[0][count] = child;
						invalidIds[1][count++] = kvp.Key;
					}
				}

				IList<AFAttribute> loadedAttrs = FullyLoadItems(invalidIds);
				IList<Guid> badEvalIds = GetInvalidEvaluatedItemIds(in timeContext, in loadedAttrs);

				// If every item is bad, clearing avoids the per-item scan. This assumes badEvalIds
				// holds no duplicates.
				if (badEvalIds.Count == allItems.Count)
				{
					// Only invalid items are present - remove all
					allItems.Clear();
					return;
				}

				// Remove only items that need to be removed
				for (var i = allItems.Count - 1; i >= 0; --i)
				{
					var attr = allItems[i];

					// Contains on an IList is linear, so this loop is quadratic in the result
					// size.
					if (badEvalIds.Contains(attr.ID))
						allItems.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// True when the flag is already latched, or when any nested Element/EventFrame query
		/// (chosen by ParentIdentity) has a has-value condition. Reading ParentIdentity throws when
		/// neither filter is present.
		/// </summary>
		private bool CheckHasValueQuery()
		{
			if (HasValueQuery)
				return true;

			// Find the search tokens in the token collection
			var searchFilter = (ParentIdentity == AFIdentity.Element ? AFSearchFilter.Element : AFSearchFilter.EventFrame);

			TokenCollection.TryFindSearchTokens(searchFilter, out var elementSearchTokens);

			// Check whether any of these tokens specify a has value query
			foreach (var token in elementSearchTokens)
			{
				if (token.TokenType == AFSearchTokenType.Query)
				{
					// Builds the nested search for the token in order to inspect its HasValueQuery
					// flag.
					var search = GetSearch(token);
					if (search.HasValueQuery)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Derived from the first Element or EventFrame token in the collection, whichever comes
		/// first. Throws InvalidOperationException when neither exists, because attribute searches
		/// need a parent type.
		/// </summary>
		private AFIdentity ParentIdentity
		{
			get
			{
				if (_parentIdentity == AFIdentity.Undefined)
				{
					// Check for Element and EventFrame
					var tokenType = TokenCollection.FindFirstSearchTokenOfFilter<AFSearchTokenBase>(new[] { AFSearchFilter.Element, AFSearchFilter.EventFrame })?.Filter ?? AFSearchFilter.None;

					switch (tokenType)
					{
						case AFSearchFilter.Element:
							_parentIdentity = AFIdentity.Element;
							break;
						case AFSearchFilter.EventFrame:
							_parentIdentity = AFIdentity.EventFrame;
							break;
						default:
							throw new InvalidOperationException(AFSupport.FormatString(Resources.DCERR_ATTRIBUTESEARCH_NO_PARENT_TYPE));
					}
				}

				return _parentIdentity;
			}
		}

		/// <summary>
		/// Attribute results carry two ID columns: index 0 is the attribute and index 1 is its
		/// element. ElementID has to read column 1.
		/// </summary>
		private protected override Guid GetFieldValueID(dcObjectFieldToken fieldToken, dcObjectFieldResults results)
		{
			// Special case for AttributeSearch:
			// Convert AFObjectField.ElementID from the field request to search results index 1 instead of 0.
			return (fieldToken.AFObjectField == AFObjectField.ElementID) ? results.GetNextID(1) : base.GetFieldValueID(fieldToken, results);
		}

		#region Evaluation

		/// <summary>
		/// Only an empty path, "Value" or "." is accepted, each compared case-insensitively; deeper
		/// paths into an attribute are rejected.
		/// </summary>
		internal override bool IsValidObjectFieldPath(AFObjectFieldToken fieldToken)
		{
			return string.IsNullOrEmpty(fieldToken.FieldPath) ||
			       AFSupport.StringCompare(fieldToken.FieldPath, "Value", true) ||
			       AFSupport.StringCompare(fieldToken.FieldPath, ".", true);
		}

		/// <summary>
		/// Category, Type and PlugIn are turned into server-ready values here; everything else uses
		/// the base conversion. objectId is always Guid.Empty for these three.
		/// </summary>
		private protected override object ConvertTokenValue(out Guid objectId, AFSearchFilterToken token, AFTime referenceTime, AFAttributeTemplate template, bool oldServer)
		{
			var tokenType = token.Filter;
			switch (tokenType)
			{
				case AFSearchFilter.Category:
					var categoryAttribute = ResolveObjectPath<AFCategory>(AFIdentity.CategoryAttribute, token, null, true, false);
					objectId = Guid.Empty;

					// Older servers receive the category object itself, or an empty string when
					// the token value is empty. Newer servers receive the UniqueID string.
					if (oldServer)
					{
						return (!string.IsNullOrEmpty(token.Value)) ?
							(object)categoryAttribute :
							string.Empty;
					}
					else
					{
						// An unresolved category becomes an empty string rather than null.
						return categoryAttribute?.UniqueID ?? string.Empty;
					}
				case AFSearchFilter.Type:
					objectId = Guid.Empty;
					return ResolveEnumValue<TypeCode>(token, true);
				case AFSearchFilter.PlugIn:
					var plugIn = ResolveObjectPath<AFPlugIn>(AFIdentity.PlugInsDataReference, token, null, true, true);

					objectId = Guid.Empty;
					return plugIn?.UniqueID ?? string.Empty;
			}

			return base.ConvertTokenValue(out objectId, token, referenceTime, template, oldServer);
		}

		/// <summary>
		/// Evaluates one filter against a loaded attribute on the client. Filters not listed here
		/// always match.
		/// </summary>
		private protected override bool IsMatchToken(AFSearchFilterToken token, AFAttribute item, object timeContext, bool throwOnError, ref Dictionary<int, object> matchVariables, in AFAttributeValueLookup valueLookup = null)
		{
			var result = true;

			switch (token.Filter)
			{
				case AFSearchFilter.Category:
					if (!EvaluateCategory(token, AFIdentity.CategoryAttribute, item.CategoriesString))
						result = false;
					break;
				case AFSearchFilter.CategoryName:
					if (!EvaluateCategoryName(token, item.CategoriesString))
						result = false;
					break;
				case AFSearchFilter.Description:
					if (!EvaluateString(false, token.Operator, item.Description, token.Value))
						result = false;
					break;
				case AFSearchFilter.Element:
					// The parent is cast by filter kind; a parent of the other kind becomes null
					// and is handed to EvaluateNested.
					if (!EvaluateNested(token, item.Element as AFElement, true))
						result = false;
					break;
				case AFSearchFilter.EventFrame:
					if (!EvaluateNested(token, item.Element as AFEventFrame, true))
						result = false;
					break;
				case AFSearchFilter.ID:
					if (!EvaluateMatch(token, item.ID))
						result = false;
					break;
				case AFSearchFilter.Name:
					if (!EvaluateString(false, token.Operator, item.Name, token.Value))
						result = false;
					break;
				case AFSearchFilter.PlugIn:
					if (!EvaluateObject(token, item.DataReferencePlugIn, AFIdentity.PlugInsDataReference, true))
						result = false;
					break;
				case AFSearchFilter.PlugInName:
					// A missing data reference plug-in is compared as an empty name.
					if (!EvaluateString(true, token.Operator, item.DataReferencePlugIn?.Name ?? string.Empty, token.Value))
						result = false;
					break;
				case AFSearchFilter.Type:
					// The attribute's .NET type is compared through its TypeCode, the same form
					// ConvertTokenValue produces.
					if (!EvaluateEnumValue(token, Type.GetTypeCode(item.Type)))
						result = false;
					break;
				case AFSearchFilter.Value:
					// Values are evaluated relative to the owning element, which is passed instead
					// of the attribute.
					if (!EvaluateAttrValue(item.Element, (AFSearchValueToken) token, throwOnError, timeContext, valueLookup))
						result = false;
					break;
			}

			return result;
		}

		/// <summary>
		/// Client-side paging for servers without query search. Only the listed top-level filters
		/// are allowed, and either Element or EventFrame must be present; Element wins if both are
		/// given.
		/// </summary>
		private protected override IdcObjectHeader[] ClientGetSearchPageHeaders(ResolvedClientSearchParameters resolvedParameters, int currentIndex, int pageSize, bool returnTotalCount, out bool isPaged, out int totalCount)
		{
			ValidateClientQueryParameters(resolvedParameters.Parameters,
				AFSearchFilter.Description,
				AFSearchFilter.Category,
				AFSearchFilter.Name,
				AFSearchFilter.Element,
				AFSearchFilter.EventFrame,
				AFSearchFilter.SortField,
				AFSearchFilter.SortOrder,
				AFSearchFilter.Type
			);

			dcAttributeID[] headers = null;
			TypeCode attrTypeCode = TypeCode.Empty;
			Guid categoryId = Guid.Empty;
			AFSortField sortField = DefaultSortField;
			AFSortOrder sortOrder = AFSortOrder.Ascending;

			object paramValue;
			if (resolvedParameters.TryGetParameter(AFSearchFilter.SortField, out paramValue))
				sortField = (AFSortField)paramValue;

			if (resolvedParameters.TryGetParameter(AFSearchFilter.SortOrder, out paramValue))
				sortOrder = (AFSortOrder)paramValue;

			string nameFilter = null;
			if (resolvedParameters.TryGetParameter(AFSearchFilter.Name, out paramValue))
				nameFilter = paramValue as string;

			string descFilter = null;
			if (resolvedParameters.TryGetParameter(AFSearchFilter.Description, out paramValue))
				descFilter = paramValue as string;

			if (resolvedParameters.TryGetParameter(AFSearchFilter.Category, out paramValue))
			{
				var category = paramValue as AFCategory;

				if (category != null)
					categoryId = category.ID;
			}

			if (resolvedParameters.TryGetParameter(AFSearchFilter.Type, out paramValue))
				attrTypeCode = (TypeCode)paramValue;

			if (resolvedParameters.TryGetParameter(AFSearchFilter.Element, out paramValue))
			{
				headers = ClientGetSearchPageHeadersElement(
					currentIndex,
					pageSize,
					returnTotalCount,
					out totalCount,
					paramValue,
					nameFilter,
					descFilter,
					categoryId,
					attrTypeCode,
					sortField,
					sortOrder
				);
			}
			else if (resolvedParameters.TryGetParameter(AFSearchFilter.EventFrame, out paramValue))
			{
				headers = ClientGetSearchPageHeadersEventFrame(
					resolvedParameters.SearchMode,
					currentIndex,
					pageSize,
					returnTotalCount,
					out totalCount,
					paramValue,
					nameFilter,
					descFilter,
					categoryId,
					attrTypeCode,
					sortField,
					sortOrder
				);
			}
			else
			{
				throw new InvalidOperationException(AFSupport.FormatString(Resources.DCERR_ATTRIBUTESEARCH_NO_PARENT_TYPE));
			}

			// Always reported as paged; ClientSetCurrentIndex decides when the last page is
			// reached.
			isPaged = true;
			return headers;
		}

		/// <summary>
		/// Advances by pageSize unless that would reach Int32.MaxValue, which would overflow int. A
		/// short page marks the end, so an exact full final page needs one more empty request.
		/// </summary>
		private protected override void ClientSetCurrentIndex(ref int currentIndex, int headerCount, int pageSize, bool isPaged, out bool isLastPage)
		{
			if ((currentIndex + (long)pageSize) < Int32.MaxValue)
				currentIndex += pageSize;

			// Example: pageSize 1000 and headerCount 1000 is not last; headerCount 200 is.
			isLastPage = headerCount < pageSize;
		}

		private dcAttributeID[] ClientGetSearchPageHeadersElement(int currentIndex, int pageSize, bool returnTotalCount, out int totalCount, object paramValue, string nameFilter, string descFilter, Guid categoryId, TypeCode attrTypeCode, AFSortField sortField, AFSortOrder sortOrder)
		{
			// Expects a nested filter dictionary; a non-dictionary value becomes null and is
			// passed to validation as-is.
			var parameters = paramValue as IDictionary<AFSearchFilter, object>;
			ValidateClientQueryParameters(parameters,
				AFSearchFilter.Category,
				AFSearchFilter.Description,
				AFSearchFilter.Name,
				AFSearchFilter.Root,
				AFSearchFilter.AllDescendants,
				AFSearchFilter.Template,
				AFSearchFilter.Type
			);

			dcAttributeID[] headers = null;

			AFElement rootElem = null;
			if (parameters.TryGetValue(AFSearchFilter.Root, out paramValue))
				rootElem = paramValue as AFElement;

			// Descendants are included unless AllDescendants is given explicitly.
			var isDescendant = true;
			if (parameters.TryGetValue(AFSearchFilter.AllDescendants, out paramValue))
				isDescendant = (bool)paramValue;

			// "*" matches any name when no filter is given; an explicit non-string value yields
			// null.
			var searchName = "*";
			if (parameters.TryGetValue(AFSearchFilter.Name, out paramValue))
				searchName = paramValue as string;

			var searchDesc = "*";
			if (parameters.TryGetValue(AFSearchFilter.Description, out paramValue))
				searchDesc = paramValue as string;

			var elemCategoryId = Guid.Empty;
			if (parameters.TryGetValue(AFSearchFilter.Category, out paramValue))
				elemCategoryId = (paramValue as AFCategory)?.ID ?? Guid.Empty;

			var templateId = Guid.Empty;
			if (parameters.TryGetValue(AFSearchFilter.Template, out paramValue))
				templateId = (paramValue as AFElementTemplate)?.ID ?? Guid.Empty;

			var elemType = AFElementType.Any;
			if (parameters.TryGetValue(AFSearchFilter.Type, out paramValue))
				elemType = (AFElementType)paramValue;

			// The proxy is disposed even if the server call throws.
			using (var proxy = Database.GetProxy(false))
			{
				headers = proxy.FindElementAttributes(
					Database,
					rootElem,
					searchName,
					searchDesc,
					elemCategoryId,
					templateId,
					elemType,
					nameFilter,
					descFilter,
					categoryId,
					attrTypeCode,
					isDescendant,
					currentIndex,
					sortField,
					sortOrder,
					pageSize,
					returnTotalCount,
					out totalCount
				);
			}

			return headers;
		}

		private dcAttributeID[] ClientGetSearchPageHeadersEventFrame(AFSearchMode searchMode, int currentIndex, int pageSize, bool returnTotalCount, out int totalCount, object paramValue, string nameFilter, string descFilter, Guid categoryId, TypeCode attrTypeCode, AFSortField sortField, AFSortOrder sortOrder)
		{
			var parameters = paramValue as IDictionary<AFSearchFilter, object>;
			ValidateClientQueryParameters(parameters,
				AFSearchFilter.Category,
				AFSearchFilter.Description,
				AFSearchFilter.Name,
				AFSearchFilter.ElementName,
				AFSearchFilter.Root,
				AFSearchFilter.AllDescendants,
				AFSearchFilter.Template,
				AFSearchFilter.Type,
				AFSearchFilter.Start,
				AFSearchFilter.End
			);

			dcAttributeID[] headers = null;

			AFEventFrame rootEventFrame = null;
			if (parameters.TryGetValue(AFSearchFilter.Root, out paramValue))
				rootEventFrame = paramValue as AFEventFrame;

			var isDescendant = true;
			if (parameters.TryGetValue(AFSearchFilter.AllDescendants, out paramValue))
				isDescendant = (bool)paramValue;

			var searchName = "*";
			if (parameters.TryGetValue(AFSearchFilter.Name, out paramValue))
				searchName = paramValue as string;

			var searchDesc = "*";
			if (parameters.TryGetValue(AFSearchFilter.Description, out paramValue))
				searchDesc = paramValue as string;

			var evCategoryId = Guid.Empty;
			if (parameters.TryGetValue(AFSearchFilter.Category, out paramValue))
				evCategoryId = (paramValue as AFCategory)?.ID ?? Guid.Empty;

			var templateId = Guid.Empty;
			if (parameters.TryGetValue(AFSearchFilter.Template, out paramValue))
				templateId = (paramValue as AFElementTemplate)?.ID ?? Guid.Empty;

			var elementName = string.Empty;
			if (parameters.TryGetValue(AFSearchFilter.ElementName, out paramValue))
				elementName = paramValue as string;

			// AFTime.MinValue stands for an unset start or end.
			AFTime startTime = AFTime.MinValue;
			if (parameters.TryGetValue(AFSearchFilter.Start, out paramValue))
				startTime = (AFTime)paramValue;

			AFTime endTime = AFTime.MinValue;
			if (parameters.TryGetValue(AFSearchFilter.End, out paramValue))
				endTime = (AFTime)paramValue;

			if (searchMode != AFSearchMode.None)
				AFObject.CheckSearchMode(PISystem, searchMode);

			// A total count is obtained by fetching every match from index 0 in one call, because
			// this server call returns no count. That overrides the requested page, so the caller
			// gets all headers in one page.
			if (returnTotalCount)
			{
				// Return count of all matches
				pageSize = Int32.MaxValue;
				currentIndex = 0;
			}

			using (var proxy = Database.GetProxy(false))
			{
				headers = proxy.FindEventFrameAttributes(
					Database,
					searchMode,
					(DateTime)startTime,
					(DateTime)endTime,
					rootEventFrame,
					searchName,
					searchDesc,
					elementName,
					evCategoryId,
					templateId,
					null,
					nameFilter,
					descFilter,
					categoryId,
					attrTypeCode,
					isDescendant,
					currentIndex,
					sortField,
					sortOrder,
					pageSize
				);
			}

			// Without a total count request, totalCount is reported as 0.
			totalCount = 0;
			if (returnTotalCount)
				totalCount = headers.Length;

			return headers;
		}

		/// <summary>
		/// Maps one requested field from a loaded attribute. Unlisted fields, including the
		/// extended ones, give null.
		/// </summary>
		private protected override object ClientMapFieldTokenToValue(AFAttribute item, dcObjectFieldToken token)
		{
			object value = null;

			switch (token.AFObjectField)
			{
				case AFObjectField.Categories:
					// Template categories take priority over the attribute's own when a template
					// exists.
					value = item.Template?.CategoriesString ?? item.CategoriesString;
					break;
				case AFObjectField.Description:
					value = AFObject.NonNullString(item.Description);
					break;
				case AFObjectField.Element:
					value = AFObject.NonNullString(item.Element?.Name);
					break;
				case AFObjectField.ElementID:
					value = item.Element?.ID ?? Guid.Empty;
					break;
				case AFObjectField.ID:
					value = item.ID;
					break;
				case AFObjectField.Name:
					value = AFObject.NonNullString(item.Name);
					break;
				case AFObjectField.Parent:
					value = AFObject.NonNullString(item.Parent?.Name);
					break;
				case AFObjectField.ParentID:
					value = item.Parent?.ID ?? Guid.Empty;
					break;
				case AFObjectField.TemplateID:
					value = item.Template?.ID ?? Guid.Empty;
					break;
				case AFObjectField.Type:
					value = item.Type;
					break;
				case AFObjectField.Value:
					// Reads the current value from the attribute's data source, which may be a
					// server call per item.
					value = item.GetValue();
					break;
			}

			return value;
		}

		#endregion

		#region Obsolete

		/// <summary>
		/// Construct a new attribute search object
		/// </summary>
		/// <param name="database">Attributes will be searched relative to this database</param>
		/// <param name="name">Name of the search</param>
		/// <param name="tokens">Search tokens provided by the caller. These are the initial constraints without additional relative constraints.</param>
		/// <exception cref="ArgumentNullException"><paramref name="database"/> is null.</exception>
		/// <exception cref="ArgumentException"><paramref name="name"/> is null, empty, or only contains whitespaces.</exception>
		[Obsolete("Use AFAttributeSearch(AFDatabase database, string name, IList<AFSearchTokenBase> tokens) constructor instead.")]
		public AFAttributeSearch(AFDatabase database, string name, IList<AFSearchToken> tokens) : base(database, name, tokens)
		{
		}

		#region FindAttributes

		/// <summary>
		/// Execute an attribute search and return the AFAttribute objects that match the attribute search criteria.
		/// </summary>
		/// <param name="startIndex">Index of first attribute to return.</param>
		/// <param name="pageSize">Maximum number of attributes to return. If &lt;= 0, will return all matches starting at startIndex.</param>
		/// <returns>Search results as a collection of AFAttribute objects. The collection will be empty if no matches are found.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="startIndex" /> is less than 0.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="pageSize" /> is negative.</exception>
		/// <exception cref="AFNotSupportedException"><see cref="AFSearchToken.AllDescendants" /> is false but <see cref="AFSearchToken.Where" /> or <see cref="AFSearchToken.Root" /> are not specified.</exception>
		/// <exception cref="AFInvalidWhereClauseException">Search string is invalid.</exception>
		/// <exception cref="AFObjectRequiredException">Root is required when token uses <see cref="AFSearchFilter.Root" />.</exception>
		/// <exception cref="AFOperationRequiresPISystemConnectedException">The AFDatabase must have a PISystem that can connect to a PI System version 2010 Sp2 or newer.</exception>
		/// <exception cref="AFOperationNotSupportedException">The PI System identified by the AFDatabase must be version 2014 or later.</exception>
		/// <exception cref="AFObjectRequiredException">A search token contained a null reference in place of a valid AF object.</exception>
		/// <exception cref="AFInvalidWildcardMatchException">A search token contained a value for <see cref="AFSearchToken.WildcardMatch" /> that is not defined in AFWildcardMatch.</exception>
		/// <exception cref="AFInvalidOperatorException">A search token contained an invalid value for <see cref="AFSearchToken.Operator" />.</exception>
		/// <exception cref="PIAuthorizationException">The PI System user must be authorized to connect to the PI Tag Subsystem to execute this command.</exception>
		/// <exception cref="PIIOException">The PI System user must be authorized to connect to the PI Tag Subsystem to execute this command.</exception>
		/// <exception cref="PINotConnectedException">An AF network connection could not be established to the PI Server or the PI Point Subsystem.</exception>
		[Obsolete("This method has been replaced by FindObjects.")]
		[Browsable(false)]
		public IEnumerable<AFAttribute> FindAttributes(int startIndex = 0, int pageSize = 0)
		{
			// Forwards to FindObjects with false for its second argument, keeping startIndex and
			// pageSize as given.
			return FindObjects(startIndex, false, pageSize);
		}

		#endregion

		#endregion
	}
}
