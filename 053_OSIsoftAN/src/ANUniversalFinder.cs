/*
 * Finds AF analyses and notification rules in a database from an ANSearchCriteria and returns them
 * as IANUniversalFinderResponse results; it also looks up the event frames an analysis has
 * produced. FindItems picks the analysis or the notification rule path from the type argument.
 * Each path validates the criteria, resolves the PI system and database, turns AN criteria and AF
 * filter tokens into AF search tokens, and runs an AF search. Analyses go through GetAnalyses, or
 * through GetFilteredAnalyses when the database also holds legacy notifications or models with
 * analyses; that method pages repeatedly and drops those analyses in memory. When the search
 * raises NotSupportedException, FindAnalyses falls back to fetching every analysis and filtering
 * by status in memory, capped by AnalysesLimitForBelowAF27.
 */
#region With

using NLog.Fluent;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AN.Library;
using OSIsoft.AN.WCF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

#endregion

namespace OSIsoft.AN
{
	/// <summary>
	/// Holds no instance state; ChunkSize is the only mutable static, and a change to it affects
	/// every later GetAnalyses call.
	/// </summary>
	internal static class ANUniversalFinder
	{
		/// <summary>
		/// Resolves piSystem and database as a side effect, so callers pass null references and
		/// read them back after a true result.
		/// </summary>
		public static bool IsSearchCriteriaValid<T>(ANSearchCriteria searchCriteria, ref PISystem piSystem, ref AFDatabase database)
		{
			if (searchCriteria == null)
			{
				return false;
			}
			if (!searchCriteria.IsValid)
			{
				return false;
			}
			// IsAssignableFrom is true when T is AFAnalysis or one of its base types or
			// interfaces, so such a T requires the Analysis item type.
			if (typeof(T).IsAssignableFrom(typeof(AFAnalysis)) && ANSearchItemType.Analysis != searchCriteria.ItemType)
			{
				return false;
			}
			if (typeof(T).IsAssignableFrom(typeof(AFNotificationRule)) && ANSearchItemType.Notification != searchCriteria.ItemType)
			{
				return false;
			}
			// Only when no database is supplied are the PI system and database looked up from the
			// context values carried by the criteria.
			if (database == null)
			{
				piSystem = new PISystems()[searchCriteria.PISystemContext];
				if (piSystem == null)
				{
					return false;
				}
				// Reloads the database list from the server before the lookup, so a database added
				// after the collection was loaded can still be found.
				piSystem.Databases.Refresh();
				database = piSystem.Databases[searchCriteria.DatabaseContext];
				if (database == null)
				{
					return false;
				}
			}
			else
			{
				// A supplied database wins: the context values in the criteria are ignored and the
				// PI system is taken from the database.
				piSystem = database.PISystem;
			}
			return true;
		}

		/// <summary>
		/// The double cast through object is needed because a response of a concrete type cannot be
		/// converted to the generic one directly; a T that matches neither AFAnalysis nor
		/// AFNotificationRule gets the shared Empty response.
		/// </summary>
		public static IANUniversalFinderResponse<T> FindItems<T>(ANSearchCriteria searchCriteria, CancellationToken cancellationToken, AFDatabase database = null, IANCustomFinder<T> customFinder = null, bool useSandBox = true)
		{
			if (typeof(T).IsAssignableFrom(typeof(AFAnalysis)))
			{
				return (IANUniversalFinderResponse<T>)(object)ANUniversalFinder.FindAnalyses(searchCriteria, cancellationToken, useSandBox, database, ((object)customFinder as IANCustomFinder<AFAnalysis>), false);
			}
			if (typeof(T).IsAssignableFrom(typeof(AFNotificationRule)))
			{
				return (IANUniversalFinderResponse<T>)(object)ANUniversalFinder.FindNotificationRules(searchCriteria, cancellationToken, useSandBox, database, ((object)customFinder as IANCustomFinder<AFNotificationRule>));
			}
			return ANUniversalFinderResponse<T>.Empty;
		}

		/// <summary>
		/// Translate a given AN search criterion into its corresponding AF search token with some useful information.
		/// </summary>
		public static bool TryResolveNotificationRuleCriterionToAFSearchToken(ANSearchCriterion anCriterion, AFDatabase database, out AFSearchFilterToken searchToken, out object tokenObject)
		{
			// Defaults let the All branch and every false return leave the out values as an
			// Invalid token and null, which the callers treat as "add no token".
			searchToken = new AFSearchFilterToken(AFSearchFilter.Invalid);
			tokenObject = null;
			ANSearchCriterion anSearchCriterion = anCriterion;
			ANSearchCriterion.Field searchField = anSearchCriterion.SearchField;
			// All means no filter, so it succeeds with the Invalid token, and GetNotificationRules
			// skips that token.
			if (searchField == ANSearchCriterion.Field.All)
			{
				return true;
			}
			if (searchField == ANSearchCriterion.Field.Category)
			{
				AFCategory afcategory = database.NotificationRuleCategories[anSearchCriterion.SearchCriterion];
				// A non-empty name that matches no category fails the whole search; an empty name
				// builds a Category token with a null path and reports AFCategory.None.
				if (afcategory == null && !string.IsNullOrEmpty(anSearchCriterion.SearchCriterion))
				{
					return false;
				}
				if (afcategory == null)
				{
					tokenObject = AFCategory.None;
				}
				else
				{
					tokenObject = afcategory;
				}
				searchToken = new AFSearchFilterToken(AFSearchFilter.Category, afcategory?.GetPath(), AFSearchOperator.Equal);
				return true;
			}
			if (searchField != ANSearchCriterion.Field.Template)
			{
				if (searchField != ANSearchCriterion.Field.Status)
				{
					return false;
				}
				AFStatus afstatus;
				// Enum.TryParse is case sensitive here and also accepts numeric strings, so "1"
				// parses even though it is not a status name.
				if (!Enum.TryParse(anSearchCriterion.SearchCriterion, out afstatus))
				{
					return false;
				}
				tokenObject = afstatus;
				// The original text is passed as the token value, not the parsed enum.
				searchToken = new AFSearchFilterToken(AFSearchFilter.Status, anSearchCriterion.SearchCriterion, AFSearchOperator.Equal);
				return true;
			}
			else
			{
				// Rule templates are only found through an "ElementTemplate\RuleTemplate" path, so
				// a non-empty name without a backslash makes this fail.
				AFNotificationRuleTemplate afnotificationRuleTemplate = ANUniversalFinder.ResolveNotificationRuleTemplate(database, anSearchCriterion.SearchCriterion);
				if (afnotificationRuleTemplate == null && !string.IsNullOrEmpty(anSearchCriterion.SearchCriterion))
				{
					return false;
				}
				if (afnotificationRuleTemplate == null)
				{
					tokenObject = AFNotificationRuleTemplate.None;
				}
				else
				{
					tokenObject = afnotificationRuleTemplate;
				}
				searchToken = new AFSearchFilterToken(AFSearchFilter.Template, afnotificationRuleTemplate?.GetPath(), AFSearchOperator.Equal);
				return true;
			}
		}

		/// <summary>
		/// Same rules as the notification rule version, except that categories come from the
		/// database's analysis categories and a template name without a backslash is looked up
		/// among the database's own analysis templates.
		/// </summary>
		public static bool TryResolveAnalysisCriterionToAFSearchToken(ANSearchCriterion anCriterion, AFDatabase database, out AFSearchFilterToken searchToken, out object tokenObject)
		{
			searchToken = new AFSearchFilterToken(AFSearchFilter.Invalid);
			tokenObject = null;
			ANSearchCriterion anSearchCriterion = anCriterion;
			ANSearchCriterion.Field searchField = anSearchCriterion.SearchField;
			if (searchField == ANSearchCriterion.Field.All)
			{
				return true;
			}
			if (searchField == ANSearchCriterion.Field.Category)
			{
				AFCategory afcategory = database.AnalysisCategories[anSearchCriterion.SearchCriterion];
				if (afcategory == null && !string.IsNullOrEmpty(anSearchCriterion.SearchCriterion))
				{
					return false;
				}
				if (afcategory == null)
				{
					tokenObject = AFCategory.None;
				}
				else
				{
					tokenObject = afcategory;
				}
				searchToken = new AFSearchFilterToken(AFSearchFilter.Category, afcategory?.GetPath(), AFSearchOperator.Equal);
				return true;
			}
			if (searchField != ANSearchCriterion.Field.Template)
			{
				if (searchField != ANSearchCriterion.Field.Status)
				{
					return false;
				}
				AFStatus afstatus;
				if (!Enum.TryParse(anSearchCriterion.SearchCriterion, out afstatus))
				{
					return false;
				}
				tokenObject = afstatus;
				searchToken = new AFSearchFilterToken(AFSearchFilter.Status, anSearchCriterion.SearchCriterion, AFSearchOperator.Equal);
				return true;
			}
			else
			{
				AFAnalysisTemplate afanalysisTemplate = ANUniversalFinder.ResolveAnalysisTemplate(database, anSearchCriterion.SearchCriterion);
				if (afanalysisTemplate == null && !string.IsNullOrEmpty(anSearchCriterion.SearchCriterion))
				{
					return false;
				}
				if (afanalysisTemplate == null)
				{
					tokenObject = AFNotificationRuleTemplate.None;
				}
				else
				{
					tokenObject = afanalysisTemplate;
				}
				searchToken = new AFSearchFilterToken(AFSearchFilter.Template, afanalysisTemplate?.GetPath(), AFSearchOperator.Equal);
				return true;
			}
		}

		/// <summary>
		/// True when the database holds legacy notifications or models with analyses; FindAnalyses
		/// then uses GetFilteredAnalyses so those analyses can be removed from results.
		/// </summary>
		public static bool HasMixedAFAnalyses(AFDatabase database)
		{
			if (database == null)
			{
				throw new ArgumentNullException("database");
			}
			if (ANNotificationHelper.SupportsLegacyNotifications(database.PISystem))
			{
				// Asks for at most one notification, since existence is all that matters.
				AFNamedCollectionList<AFNotification> notifications = AFNotification.FindNotifications(database, "*", AFSearchField.Name, AFSortField.Name, AFSortOrder.Ascending, 1);
				if (notifications != null && notifications.Count > 0)
				{
					return true;
				}
			}
			AFNamedCollectionList<AFModel> models = AFModel.FindModels(database, null, "*", AFSearchField.Name, true, AFSortField.Name, AFSortOrder.Ascending, int.MaxValue);
			// A model count of 1000000 or more counts as mixed without scanning; otherwise the
			// first model with HasAnalyses makes the result true.
			return models != null && ((models.Count >= 1000000 || (models.Count > 0 && models.FirstOrDefault((AFModel a) => a.HasAnalyses) != null)));
		}

		/// <summary>
		/// Returns every event frame that the analysis produced in the window and the mode given;
		/// errors are logged with throttling and give an empty list instead of an exception.
		/// </summary>
		public static IList<AFEventFrame> GetEventFrames(AFAnalysis analysis, AFSearchMode mode, AFTime startTime, AFTime endTime)
		{
			IList<AFEventFrame> result;
			try
			{
				// A one minute cache timeout is used for the full list; the single-item lookups
				// below pass TimeSpan.Zero.
				using (AFEventFrameSearch afeventFrameSearch = ANUniversalFinder.CreateEventFrameSearch(analysis, mode, startTime, endTime, TimeSpan.FromMinutes(1.0)))
				{
					result = afeventFrameSearch.FindObjects(0, false, 0).ToList<AFEventFrame>();
				}
			}
			catch (Exception exception)
			{
				ANLoggerExtensions.WriteThrottled(ANUniversalFinder._Logger.Error().Exception(exception).Message(string.Format("Unexpected error when finding event frames for analysis:{0} [start:{1} end:{2} mode:{3}].", new object[]
				{
					analysis?.ToTraceString(),
					startTime,
					endTime,
					mode
				})), typeof(ANUniversalFinder));
				result = Array<AFEventFrame>.Empty;
			}
			return result;
		}

		/// <summary>
		/// Asks the search for at most one object and returns it, or null when none match or the
		/// search fails.
		/// </summary>
		public static AFEventFrame GetFirstEventFrameOrDefault(AFAnalysis analysis, AFSearchMode mode, AFTime startTime, AFTime endTime)
		{
			AFEventFrame result;
			try
			{
				using (AFEventFrameSearch afeventFrameSearch = ANUniversalFinder.CreateEventFrameSearch(analysis, mode, startTime, endTime, TimeSpan.Zero))
				{
					result = afeventFrameSearch.FindObjects(0, false, 1).FirstOrDefault<AFEventFrame>();
				}
			}
			catch (Exception exception)
			{
				ANLoggerExtensions.WriteThrottled(ANUniversalFinder._Logger.Error().Exception(exception).Message(string.Format("Unexpected error when finding event frame for analysis:{0} [start:{1} end:{2} mode:{3}].", new object[]
				{
					analysis?.ToTraceString(),
					startTime,
					endTime,
					mode
				})), typeof(ANUniversalFinder));
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Overload for AFEventFrameSearchMode with only a start time; the search query carries no
		/// sort tokens, so result order is left to the server.
		/// </summary>
		public static IList<AFEventFrame> GetEventFrames(AFAnalysis analysis, AFEventFrameSearchMode mode, AFTime startTime)
		{
			IList<AFEventFrame> result;
			try
			{
				using (AFEventFrameSearch afeventFrameSearch = ANUniversalFinder.CreateEventFrameSearch(analysis, mode, startTime, TimeSpan.FromMinutes(1.0)))
				{
					result = afeventFrameSearch.FindObjects(0, false, 0).ToList<AFEventFrame>();
				}
			}
			catch (Exception exception)
			{
				ANLoggerExtensions.WriteThrottled(ANUniversalFinder._Logger.Error().Exception(exception).Message(string.Format("Unexpected error when finding event frames for analysis:{0} [start:{1} mode:{2}].", analysis?.ToTraceString(), startTime, mode)), typeof(ANUniversalFinder));
				result = Array<AFEventFrame>.Empty;
			}
			return result;
		}

		/// <summary>
		/// Single-item form of the overload above; errors are logged and turn into null.
		/// </summary>
		public static AFEventFrame GetFirstEventFrameOrDefault(AFAnalysis analysis, AFEventFrameSearchMode mode, AFTime startTime)
		{
			AFEventFrame result;
			try
			{
				using (AFEventFrameSearch afeventFrameSearch = ANUniversalFinder.CreateEventFrameSearch(analysis, mode, startTime, TimeSpan.Zero))
				{
					result = afeventFrameSearch.FindObjects(0, false, 1).FirstOrDefault<AFEventFrame>();
				}
			}
			catch (Exception exception)
			{
				ANLoggerExtensions.WriteThrottled(ANUniversalFinder._Logger.Error().Exception(exception).Message(string.Format("Unexpected error when finding event frame for analysis:{0} [start:{1} mode:{2}].", analysis?.ToTraceString(), startTime, mode)), typeof(ANUniversalFinder));
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Fallback for servers whose analysis search raises NotSupportedException: it only handles
		/// a Status filter and does the filtering in memory.
		/// </summary>
		internal static IANUniversalFinderResponse<AFAnalysis> FilterAnalysesForBelowAF27(AFDatabase database, ANSearchCriteria searchCriteria, bool useSandbox = true)
		{
			// Only the first AN criterion is read; when ANCriteria is empty, ElementAt throws, and
			// FindAnalyses turns that into an error response with the upgrade note.
			ANSearchCriterion anSearchCriterion = searchCriteria.ANCriteria.ElementAt(0);
			if (anSearchCriterion.SearchField != ANSearchCriterion.Field.Status)
			{
				return ANUniversalFinderResponse<AFAnalysis>.Empty;
			}
			AFStatus afstatus = ANUniversalFinder.GetAFStatus(anSearchCriterion);
			// A single empty name token is passed as the AF criteria, so the searches below are
			// not narrowed by the caller's AF filters.
			IList<AFSearchFilterToken> tokens = AFSearchTokenBuilder.Create().AddNameToken(string.Empty).GetTokens();
			// Probe with MaxItems 1 just to learn the total count; fromAF26ExceptionCall true
			// stops FindAnalyses from calling back into this method.
			IANUniversalFinderResponse<AFAnalysis> probe = ANUniversalFinder.FindAnalyses(new ANSearchCriteria(ANSearchItemType.Analysis, database.PISystem.ID, database.ID, (int)searchCriteria.SortByField, (int)searchCriteria.OrderBy, tokens, 0, 1), CancellationToken.None, useSandbox, database, null, true);
			// More than AnalysesLimitForBelowAF27 (100000) analyses makes the fallback refuse
			// rather than load them all.
			if (probe.CountInformation.TotalCount > ANUniversalFinder.AnalysesLimitForBelowAF27)
			{
				throw new NotSupportedException(LocalizedResources.Err_AF_Not_Supported);
			}
			// Fetches all analyses in one request with no start offset, then keeps only those
			// whose Status equals the parsed value; StartIndex and MaxItems of the caller are not
			// applied.
			IEnumerable<AFAnalysis> items = ANUniversalFinder.FindAnalyses(new ANSearchCriteria(ANSearchItemType.Analysis, database.PISystem.ID, database.ID, (int)searchCriteria.SortByField, (int)searchCriteria.OrderBy, tokens, 0, int.MaxValue), CancellationToken.None, useSandbox, database, null, true).Items.Where((AFAnalysis a) => a.Status == afstatus);
			// The lazy filter is counted twice and is re-run whenever the response items are
			// enumerated; both counts equal the number of matches.
			return new ANUniversalFinderResponse<AFAnalysis>(items, new ANCountInformation(items.Count<AFAnalysis>(), items.Count<AFAnalysis>(), false), false);
		}

		/// <summary>
		/// Builds a query for event frames owned by this analysis only, excluding descendants,
		/// sorted by ID ascending so paged results keep a stable order.
		/// </summary>
		private static AFEventFrameSearch CreateEventFrameSearch(AFAnalysis analysis, AFSearchMode mode, AFTime startTime, AFTime endTime, TimeSpan cacheTimeout)
		{
			string query = AFSearchTokenBuilder.Create().AddAnalysisToken(analysis).AddSortFieldToken(AFSortField.ID).AddSortOrderToken(AFSortOrder.Ascending).AddAllDescendantsToken(false).GetTokensQueryString();
			return new AFEventFrameSearch(analysis.Database, "EventFrames", mode, startTime, endTime, query)
			{
				CacheTimeout = cacheTimeout
			};
		}

		/// <summary>
		/// Same as the overload above but without sort tokens.
		/// </summary>
		private static AFEventFrameSearch CreateEventFrameSearch(AFAnalysis analysis, AFEventFrameSearchMode mode, AFTime startTime, TimeSpan cacheTimeout)
		{
			string query = AFSearchTokenBuilder.Create().AddAnalysisToken(analysis).AddAllDescendantsToken(false).GetTokensQueryString();
			return new AFEventFrameSearch(analysis.Database, "EventFrames", mode, startTime, query)
			{
				CacheTimeout = cacheTimeout
			};
		}

		/// <summary>
		/// fromAF26ExceptionCall marks a call made from the fallback itself; the catch then returns
		/// an error instead of entering the fallback a second time.
		/// </summary>
		private static IANUniversalFinderResponse<AFAnalysis> FindAnalyses(ANSearchCriteria searchCriteria, CancellationToken cancellationToken, bool useSandBox, AFDatabase database = null, IANCustomFinder<AFAnalysis> customFinder = null, bool fromAF26ExceptionCall = false)
		{
			PISystem pisystem = null;
			if (!ANUniversalFinder.IsSearchCriteriaValid<AFAnalysis>(searchCriteria, ref pisystem, ref database))
			{
				return ANUniversalFinderResponse<AFAnalysis>.Empty;
			}
			bool usingFallback = false;
			try
			{
				try
				{
					// A database with no legacy notifications or model analyses can be searched
					// directly; otherwise results need client-side filtering.
					if (!ANUniversalFinder.HasMixedAFAnalyses(database))
					{
						return ANUniversalFinder.GetAnalyses(database, searchCriteria, cancellationToken, customFinder, useSandBox, false);
					}
					return ANUniversalFinder.GetFilteredAnalyses(database, searchCriteria, cancellationToken, customFinder, useSandBox);
				}
				catch (NotSupportedException ex)
				{
					// Set before the fallback runs, so the outer catch can tell that a failure
					// came from the fallback path and add the upgrade note.
					usingFallback = true;
					if (fromAF26ExceptionCall)
					{
						return new ANUniversalFinderResponse<AFAnalysis>(ex.Message, LocalizedResources.Err_Supplement_UpgradeServer);
					}
					// Any exception thrown here, including the NotSupportedException raised past
					// the limit, reaches the outer catch because this call sits inside the outer
					// try.
					return ANUniversalFinder.FilterAnalysesForBelowAF27(database, searchCriteria, useSandBox);
				}
			}
			catch (Exception exception)
			{
				if (usingFallback)
				{
					return new ANUniversalFinderResponse<AFAnalysis>(exception.Message, LocalizedResources.Err_Supplement_UpgradeServer);
				}
				// Failures outside the fallback are returned as an error response with only the
				// exception message.
				return new ANUniversalFinderResponse<AFAnalysis>(exception.Message, null);
			}
		}

		/// <summary>
		/// Validates the criteria and turns every exception from the search into an error response
		/// carrying the message.
		/// </summary>
		private static IANUniversalFinderResponse<AFNotificationRule> FindNotificationRules(ANSearchCriteria searchCriteria, CancellationToken cancellationToken, bool useSandBox, AFDatabase database = null, IANCustomFinder<AFNotificationRule> customFinder = null)
		{
			PISystem pisystem = null;
			IANUniversalFinderResponse<AFNotificationRule> result;
			if (ANUniversalFinder.IsSearchCriteriaValid<AFNotificationRule>(searchCriteria, ref pisystem, ref database))
			{
				try
				{
					result = ANUniversalFinder.GetNotificationRules(database, searchCriteria, cancellationToken, customFinder, useSandBox);
				}
				catch (Exception ex)
				{
					result = new ANUniversalFinderResponse<AFNotificationRule>(ex.Message, null);
				}
			}
			else
			{
				result = ANUniversalFinderResponse<AFNotificationRule>.Empty;
			}
			return result;
		}

		/// <summary>
		/// Builds the AF token list for a notification rule search and runs a single page query; it
		/// does not loop in chunks like GetAnalyses.
		/// </summary>
		private static IANUniversalFinderResponse<AFNotificationRule> GetNotificationRules(AFDatabase database, ANSearchCriteria searchCriteria, CancellationToken cancellationToken, IANCustomFinder<AFNotificationRule> customFinder, bool useSandBox)
		{
			PISystem pisystem = null;
			if (!ANUniversalFinder.IsSearchCriteriaValid<AFNotificationRule>(searchCriteria, ref pisystem, ref database))
			{
				return ANUniversalFinderResponse<AFNotificationRule>.Empty;
			}
			// A custom finder only takes over when there is exactly one AN criterion and its field
			// is in the finder's supported set.
			if (searchCriteria.ANCriteria.Count == 1)
			{
				ANSearchCriterion criterion = searchCriteria.ANCriteria.ElementAt(0);
				if (customFinder != null && customFinder.SupportedSearchFields != null && customFinder.SupportedSearchFields.Contains(criterion.SearchField))
				{
					return customFinder.FindItems(searchCriteria, cancellationToken, database);
				}
			}
			int totalCount = 0;
			// The sort field token is built from GetAFSortField, which returns Name for every
			// input.
			AFSearchFilterToken sortFieldToken = new AFSearchFilterToken(AFSearchFilter.SortField, ANUniversalFinder.GetAFSortField(searchCriteria.SortByField).ToString(), AFSearchOperator.Equal);
			AFSearchFilterToken sortOrderToken = new AFSearchFilterToken(AFSearchFilter.SortOrder, ANUniversalFinder.GetAFSortOrder(searchCriteria.OrderBy).ToString(), AFSearchOperator.Equal);
			AFSearchFilterToken criterionToken = null;
			List<AFSearchFilterToken> criterionTokens = new List<AFSearchFilterToken>();
			List<AFSearchTokenBase> searchTokens = new List<AFSearchTokenBase>
			{
				sortFieldToken,
				sortOrderToken
			};
			// The sandbox token is appended only when useSandBox is true; otherwise no sandbox
			// token is added.
			if (useSandBox)
			{
				AFSearchFilterToken sandboxToken = new AFSearchFilterToken(AFSearchFilter.IsSandbox, "true", AFSearchOperator.Equal);
				searchTokens.Add(sandboxToken);
			}
			// AF filter tokens are only used when the criteria support the new search; template
			// and category values are rewritten to full paths first.
			if (searchCriteria.SupportsNewSearch)
			{
				IReadOnlyCollection<AFSearchFilterToken> afCriteriaFilter = searchCriteria.AFCriteriaFilter;
				if (afCriteriaFilter.Count > 0)
				{
					searchTokens.InsertRange(0, from t in afCriteriaFilter
					select ANUniversalFinder.ResolveSearchTokenForNotificationRule(t, database));
				}
			}
			foreach (ANSearchCriterion searchCriterion in searchCriteria.ANCriteria)
			{
				object tokenObject;
				// A criterion that cannot be resolved, such as an unknown category or an
				// unparsable status, ends the search with an Empty response.
				if (!ANUniversalFinder.TryResolveNotificationRuleCriterionToAFSearchToken(searchCriterion, database, out criterionToken, out tokenObject))
				{
					return ANUniversalFinderResponse<AFNotificationRule>.Empty;
				}
				if (criterionToken != null && criterionToken.Filter != AFSearchFilter.Invalid)
				{
					criterionTokens.Add(criterionToken);
				}
			}
			if (criterionTokens.Count > 0)
			{
				// Inserted at index 0 after the AF tokens, so the final order is criterion tokens,
				// AF filter tokens, sort field, sort order, then the optional sandbox token.
				searchTokens.InsertRange(0, criterionTokens);
			}
			AFNotificationRule[] items;
			try
			{
				using (AFNotificationRuleSearch afnotificationRuleSearch = new AFNotificationRuleSearch(database, "NotificationRules", searchTokens))
				{
					totalCount = afnotificationRuleSearch.GetTotalCount();
					// Starts at StartIndex, and Take enforces MaxItems even if the search returns
					// more.
					items = (from n in afnotificationRuleSearch.FindObjects(searchCriteria.StartIndex, false, searchCriteria.MaxItems)
					select n).Take(searchCriteria.MaxItems).ToArray<AFNotificationRule>();
				}
			}
			catch (Exception)
			{
				// Any search failure yields Empty, not an error response, so the caller cannot
				// tell failure from no matches.
				return ANUniversalFinderResponse<AFNotificationRule>.Empty;
			}
			return new ANUniversalFinderResponse<AFNotificationRule>(items, new ANCountInformation(items.Length, totalCount, false), false);
		}

		/// <summary>
		/// Runs the analysis search in chunks of at most ChunkSize until MaxItems are gathered or
		/// the server runs out; requireFiltering is passed into the response so GetFilteredAnalyses
		/// knows these items still need screening.
		/// </summary>
		private static IANUniversalFinderResponse<AFAnalysis> GetAnalyses(AFDatabase database, ANSearchCriteria searchCriteria, CancellationToken cancellationToken, IANCustomFinder<AFAnalysis> customFinder, bool useSandBox, bool requireFiltering = false)
		{
			PISystem pisystem = null;
			if (!ANUniversalFinder.IsSearchCriteriaValid<AFAnalysis>(searchCriteria, ref pisystem, ref database))
			{
				return ANUniversalFinderResponse<AFAnalysis>.Empty;
			}
			// Same custom finder rule as for notification rules: exactly one criterion with a
			// supported field.
			if (searchCriteria.ANCriteria.Count == 1)
			{
				ANSearchCriterion criterion = searchCriteria.ANCriteria.ElementAt(0);
				if (customFinder != null && customFinder.SupportedSearchFields != null && customFinder.SupportedSearchFields.Contains(criterion.SearchField))
				{
					return customFinder.FindItems(searchCriteria, cancellationToken, database);
				}
			}
			IReadOnlyCollection<ANSearchCriterion> anCriteria = searchCriteria.ANCriteria;
			// Tokens built from AFCriteria take priority; AFCriteriaFilter is used only when
			// AFCriteria yields no tokens, never both.
			IList<AFSearchFilterToken> afCriteriaTokens = ANSearchCriteria.CreateNewTokens(searchCriteria.AFCriteria);
			IReadOnlyCollection<AFSearchFilterToken> afCriteriaFilter = searchCriteria.AFCriteriaFilter;
			int totalCount = 0;
			AFSearchFilterToken sortFieldToken = new AFSearchFilterToken(AFSearchFilter.SortField, ANUniversalFinder.GetAFSortField(searchCriteria.SortByField).ToString(), AFSearchOperator.Equal);
			AFSearchFilterToken sortOrderToken = new AFSearchFilterToken(AFSearchFilter.SortOrder, ANUniversalFinder.GetAFSortOrder(searchCriteria.OrderBy).ToString(), AFSearchOperator.Equal);
			AFSearchFilterToken criterionToken = null;
			List<AFSearchFilterToken> criterionTokens = new List<AFSearchFilterToken>();
			// Criteria are resolved before the search opens, so one bad criterion returns Empty
			// without contacting the search.
			foreach (ANSearchCriterion searchCriterion in anCriteria)
			{
				object tokenObject;
				if (!ANUniversalFinder.TryResolveAnalysisCriterionToAFSearchToken(searchCriterion, database, out criterionToken, out tokenObject))
				{
					return ANUniversalFinderResponse<AFAnalysis>.Empty;
				}
				if (criterionToken != null && criterionToken.Filter != AFSearchFilter.Invalid)
				{
					criterionTokens.Add(criterionToken);
				}
			}
			List<AFSearchTokenBase> searchTokens = new List<AFSearchTokenBase>
			{
				sortFieldToken,
				sortOrderToken
			};
			if (useSandBox)
			{
				AFSearchFilterToken sandboxToken = new AFSearchFilterToken(AFSearchFilter.IsSandbox, "true", AFSearchOperator.Equal);
				searchTokens.Add(sandboxToken);
			}
			if (afCriteriaTokens.Count > 0)
			{
				searchTokens.InsertRange(0, from t in afCriteriaTokens
				select ANUniversalFinder.ResolveSearchTokenForAnalysis(t, database));
			}
			else if (afCriteriaFilter.Count > 0)
			{
				searchTokens.InsertRange(0, from t in afCriteriaFilter
				select ANUniversalFinder.ResolveSearchTokenForAnalysis(t, database));
			}
			if (criterionTokens.Count > 0)
			{
				searchTokens.InsertRange(0, criterionTokens);
			}
			int fetchedCount = 0;
			int startIndex = searchCriteria.StartIndex;
			// Example with MaxItems 25000 and ChunkSize 10000: requests are 10000, 10000, then
			// 5000, after which fetchedCount equals MaxItems and the loop stops.
			int requestSize = Math.Min(searchCriteria.MaxItems, ANUniversalFinder.ChunkSize);
			int returnedCount = 0;
			List<AFAnalysis> analyses = new List<AFAnalysis>();
			using (AFAnalysisSearch afanalysisSearch = new AFAnalysisSearch(database, "Analyses", searchTokens))
			{
				// The same search object is queried once per chunk, so a long cache timeout keeps
				// the server-side result set alive between requests.
				afanalysisSearch.CacheTimeout = TimeSpan.FromMinutes(10.0);
				totalCount = afanalysisSearch.GetTotalCount();
				// The loop continues only while fewer than MaxItems are fetched and the last chunk
				// filled its request; with MaxItems 25000, a second chunk of 3000 leaves
				// returnedCount 3000 below the next requestSize of 10000 and ends it.
				do
				{
					IEnumerable<AFAnalysis> chunk = null;
					try
					{
						chunk = (from n in afanalysisSearch.FindObjects(startIndex, false, requestSize)
						select n).Take(requestSize).ToArray<AFAnalysis>();
						returnedCount = chunk.Count<AFAnalysis>();
						fetchedCount += chunk.Count<AFAnalysis>();
						startIndex += chunk.Count<AFAnalysis>();
						// Shrinks the next request to what is still missing, capped at ChunkSize.
						requestSize = Math.Min(searchCriteria.MaxItems - fetchedCount, ANUniversalFinder.ChunkSize);
						analyses.AddRange(chunk);
						// Cancellation is checked after each chunk and discards everything
						// gathered so far.
						if (cancellationToken.IsCancellationRequested)
						{
							return ANUniversalFinderResponse<AFAnalysis>.Empty;
						}
					}
					catch (Exception)
					{
						return ANUniversalFinderResponse<AFAnalysis>.Empty;
					}
				}
				while (fetchedCount < searchCriteria.MaxItems && returnedCount >= requestSize);
			}
			// Count is what was actually gathered; totalCount is the server's total for the whole
			// search, not just this page.
			return new ANUniversalFinderResponse<AFAnalysis>(analyses, new ANCountInformation(analyses.Count, totalCount, false), requireFiltering);
		}

		/// <summary>
		/// Gathers enough analyses that are neither attached to a legacy notification nor model
		/// analyses to cover StartIndex plus MaxItems, then cuts out the requested page.
		/// </summary>
		private static IANUniversalFinderResponse<AFAnalysis> GetFilteredAnalyses(AFDatabase database, ANSearchCriteria searchCriteria, CancellationToken cancellationToken, IANCustomFinder<AFAnalysis> customFinder, bool useSandBox)
		{
			bool done = false;
			int requestStart = 0;
			// Collection always starts from index 0, since dropped items make server offsets
			// useless for locating the caller's StartIndex; for StartIndex 20 and MaxItems 10 the
			// target is 30 kept items.
			int targetCount = (searchCriteria.MaxItems == int.MaxValue) ? int.MaxValue : (searchCriteria.StartIndex + searchCriteria.MaxItems);
			int requestSize = targetCount;
			int droppedCount = 0;
			IANUniversalFinderResponse<AFAnalysis> collected = new ANUniversalFinderResponse<AFAnalysis>(Enumerable.Empty<AFAnalysis>(), new ANCountInformation(0, 0, true), false);
			while (!done)
			{
				ANSearchCriteria pageCriteria = new ANSearchCriteria(searchCriteria, requestStart, requestSize);
				// requireFiltering true marks the page as needing screening, which the loop below
				// relies on.
				ANUniversalFinderResponse<AFAnalysis> page = ANUniversalFinder.GetAnalyses(database, pageCriteria, cancellationToken, customFinder, useSandBox, true) as ANUniversalFinderResponse<AFAnalysis>;
				// An empty page means the server has no more analyses, so the loop ends with
				// whatever was kept.
				if (page.CountInformation == null || page.CountInformation.Count <= 0)
				{
					break;
				}
				int keptCount = 0;
				IList<AFAnalysis> kept = new List<AFAnalysis>();
				if (page.ItemsMayRequireFiltering)
				{
					foreach (AFAnalysis analysis in page.Items)
					{
						// Analyses that belong to a legacy notification or to a model are dropped
						// and counted in droppedCount, so the totals can be corrected afterwards.
						if (!analysis.HasNotification && !ANUniversalFinder.IsModelAnalysis(analysis))
						{
							keptCount++;
							kept.Add(analysis);
							// Stops screening once the target is reached; the rest of the page is
							// neither kept nor counted as dropped.
							if (keptCount + collected.CountInformation.Count >= targetCount)
							{
								break;
							}
						}
						else
						{
							droppedCount++;
						}
						if (cancellationToken.IsCancellationRequested)
						{
							return ANUniversalFinderResponse<AFAnalysis>.Empty;
						}
					}
					// Replaces the page with only the kept items while keeping the server total,
					// now marked approximate.
					page = new ANUniversalFinderResponse<AFAnalysis>(kept, new ANCountInformation(keptCount, page.CountInformation.TotalCount, true), false);
				}
				// The approximate flag comes from the latest page, not from the running total.
				ANCountInformation countInformation = new ANCountInformation(collected.CountInformation.Count + page.CountInformation.Count, page.CountInformation.TotalCount, page.CountInformation.IsTotalCountApproximate);
				collected = new ANUniversalFinderResponse<AFAnalysis>(collected.Items.Concat(page.Items), countInformation, false);
				// With a target of int.MaxValue the first request already asked for everything, so
				// one pass is enough.
				if (collected.CountInformation.Count >= targetCount || targetCount == int.MaxValue)
				{
					done = true;
				}
				// Example: target 30 with only 24 kept from the first 30; the next request starts
				// at 30 with size MaxItems 10.
				requestStart += requestSize;
				requestSize = searchCriteria.MaxItems;
				if (cancellationToken.IsCancellationRequested)
				{
					return ANUniversalFinderResponse<AFAnalysis>.Empty;
				}
			}
			// Server items neither kept nor dropped; for a total of 100, 30 kept and 5 dropped
			// this is 65.
			int unseenCount = collected.CountInformation.TotalCount - collected.CountInformation.Count - droppedCount;
			// When nothing is left unseen, the kept count is the exact total; otherwise the server
			// total is reported.
			int totalCount = (unseenCount != 0) ? collected.CountInformation.TotalCount : collected.CountInformation.Count;
			bool isTotalCountApproximate = collected.CountInformation.IsTotalCountApproximate && unseenCount != 0;
			// Collected items start at index 0, so StartIndex and MaxItems are applied here to
			// return only the requested page.
			IEnumerable<AFAnalysis> items = collected.Items.Skip(searchCriteria.StartIndex).Take(searchCriteria.MaxItems);
			return new ANUniversalFinderResponse<AFAnalysis>(items, new ANCountInformation(items.Count<AFAnalysis>(), droppedCount, totalCount, isTotalCountApproximate), false);
		}

		/// <summary>
		/// Returns null for an empty criterion or null database; a plain name is looked up among
		/// the database's analysis templates.
		/// </summary>
		private static AFAnalysisTemplate ResolveAnalysisTemplate(AFDatabase database, string templateCriteria)
		{
			if (string.IsNullOrEmpty(templateCriteria) || database == null)
			{
				return null;
			}
			if (!templateCriteria.Contains("\\"))
			{
				return database.AnalysisTemplates[templateCriteria];
			}
			// For "ElementTemplate\AnalysisTemplate", the first part names the element template
			// and the second its analysis template; any further parts are ignored, and "Pump\"
			// returns null.
			string[] pathParts = templateCriteria.Split(new char[]
			{
				'\\'
			});
			AFElementTemplate afelementTemplate = database.ElementTemplates[pathParts[0]];
			if (afelementTemplate == null)
			{
				return null;
			}
			if (!string.IsNullOrEmpty(pathParts[1]))
			{
				return afelementTemplate.AnalysisTemplates[pathParts[1]];
			}
			return null;
		}

		/// <summary>
		/// Unlike the analysis version, a name without a backslash always gives null; only the
		/// "ElementTemplate\RuleTemplate" form resolves.
		/// </summary>
		private static AFNotificationRuleTemplate ResolveNotificationRuleTemplate(AFDatabase database, string templateCriteria)
		{
			if (string.IsNullOrEmpty(templateCriteria) || database == null)
			{
				return null;
			}
			if (!templateCriteria.Contains("\\"))
			{
				return null;
			}
			string[] pathParts = templateCriteria.Split(new char[]
			{
				'\\'
			});
			AFElementTemplate afelementTemplate = database.ElementTemplates[pathParts[0]];
			if (afelementTemplate == null)
			{
				return null;
			}
			if (!string.IsNullOrEmpty(pathParts[1]))
			{
				return afelementTemplate.NotificationRuleTemplates[pathParts[1]];
			}
			return null;
		}

		/// <summary>
		/// Turns the criterion text into an AFStatus for the in-memory filter in
		/// FilterAnalysesForBelowAF27.
		/// </summary>
		private static AFStatus GetAFStatus(ANSearchCriterion criterion)
		{
			AFStatus result;
			if (Enum.TryParse(criterion.SearchCriterion, out result))
			{
				return result;
			}
			// Unparsable text maps to None, so the filter above matches only analyses whose
			// status is None.
			return AFStatus.None;
		}

		private static AFSortField GetAFSortField(ANSearchCriteria.SortField sortField)
		{
			return AFSortField.Name;
		}

		/// <summary>
		/// Any value other than Ascending, including an undefined one, maps to Descending.
		/// </summary>
		private static AFSortOrder GetAFSortOrder(ANSearchCriteria.SortOrder sortOrder)
		{
			if (ANSearchCriteria.SortOrder.Ascending == sortOrder)
			{
				return AFSortOrder.Ascending;
			}
			return AFSortOrder.Descending;
		}

		/// <summary>
		/// Null counts as not a model analysis.
		/// </summary>
		private static bool IsModelAnalysis(AFAnalysis analysis)
		{
			if (analysis == null)
			{
				return false;
			}
			// When a rule plug-in is set it decides; the target check is only used when the
			// plug-in is null.
			if (analysis.AnalysisRulePlugIn != null)
			{
				return AFAnalysisRule.IsModelAnalysisRule(analysis.AnalysisRulePlugIn);
			}
			return analysis.Target is AFModel;
		}

		/// <summary>
		/// Rewrites Template and Category tokens to the full AF path; a non-empty value that does
		/// not resolve is passed through unchanged, leaving the server to interpret it.
		/// </summary>
		private static AFSearchFilterToken ResolveSearchTokenForAnalysis(AFSearchFilterToken searchToken, AFDatabase database)
		{
			switch (searchToken.Filter)
			{
			case AFSearchFilter.Template:
			{
				AFAnalysisTemplate afanalysisTemplate = ANUniversalFinder.ResolveAnalysisTemplate(database, searchToken.Value);
				if (afanalysisTemplate == null && !string.IsNullOrEmpty(searchToken.Value))
				{
					return searchToken;
				}
				// An empty value builds a token with a null path, the same way the criterion
				// resolvers do.
				return new AFSearchFilterToken(AFSearchFilter.Template, afanalysisTemplate?.GetPath(), AFSearchOperator.Equal);
			}
			case AFSearchFilter.Category:
			{
				AFCategory afcategory = database.AnalysisCategories[searchToken.Value];
				if (afcategory == null && !string.IsNullOrEmpty(searchToken.Value))
				{
					return searchToken;
				}
				return new AFSearchFilterToken(AFSearchFilter.Category, afcategory?.GetPath(), AFSearchOperator.Equal);
			}
			}
			// Every other filter, such as Name or Status, passes through unchanged.
			return searchToken;
		}

		/// <summary>
		/// Same rewriting for notification rules, using rule categories and the element template
		/// path form only.
		/// </summary>
		private static AFSearchFilterToken ResolveSearchTokenForNotificationRule(AFSearchFilterToken searchToken, AFDatabase database)
		{
			switch (searchToken.Filter)
			{
			case AFSearchFilter.Template:
			{
				AFNotificationRuleTemplate afnotificationRuleTemplate = ANUniversalFinder.ResolveNotificationRuleTemplate(database, searchToken.Value);
				if (afnotificationRuleTemplate == null && !string.IsNullOrEmpty(searchToken.Value))
				{
					return searchToken;
				}
				return new AFSearchFilterToken(AFSearchFilter.Template, afnotificationRuleTemplate?.GetPath(), AFSearchOperator.Equal);
			}
			case AFSearchFilter.Category:
			{
				AFCategory afcategory = database.NotificationRuleCategories[searchToken.Value];
				if (afcategory == null && !string.IsNullOrEmpty(searchToken.Value))
				{
					return searchToken;
				}
				return new AFSearchFilterToken(AFSearchFilter.Category, afcategory?.GetPath(), AFSearchOperator.Equal);
			}
			}
			return searchToken;
		}

		/// <summary>
		/// Ceiling on the analysis total in FilterAnalysesForBelowAF27; above it the fallback
		/// throws NotSupportedException.
		/// </summary>
		internal static readonly int AnalysesLimitForBelowAF27 = 100000;

		/// <summary>
		/// Used only by the event frame helpers, which log through
		/// ANLoggerExtensions.WriteThrottled.
		/// </summary>
		private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Upper bound on each FindObjects request in GetAnalyses; settable so the chunk size can
		/// be changed for every later search.
		/// </summary>
		internal static int ChunkSize { get; set; } = 10000;
	}
}
