/*
 * Builds the grouped filter lists for the analysis search. A single cached criteria object offers
 * four filter types: none, template, category and status. Each one wraps a function that turns an
 * AF database into ANFilteredGroup entries with counts. Counts come from AFAnalysis.GetCounts, or
 * from per-item ANUniversalFinder searches when that call throws NotSupportedException; status
 * counts can also come from a connected analysis service runtime. A null count dictionary means
 * counts are unavailable, and GetCount reports that as Int32.MinValue. With mixed analyses, groups
 * counted at 1..2×CountLimit are re-searched with a cap of CountLimit, and larger ones are flagged
 * approximate.
 */
namespace OSIsoft.AN.Management.Analysis
{
    using OSIsoft.AF;
    using OSIsoft.AF.Analysis;
    using OSIsoft.AF.Search;
    using OSIsoft.AN.Service;
    using OSIsoft.AN.UI;
    using OSIsoft.AN.WCF;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Every member is static; the only state shared between calls is the cached Instance and the
    /// settable CountLimit.
    /// </summary>
    internal static class ANAnalysisGroupedFilterCriteria
    {
        /// <summary>
        /// Key for the "no category" group: a new GUID string made once when the class loads, so it
        /// changes from run to run instead of being fixed text.
        /// </summary>
        private static readonly string NoCategoryKey = Guid.NewGuid().ToString();
        /// <summary>
        /// Key for the "no template" group, made the same way as NoCategoryKey and likewise
        /// different on each run.
        /// </summary>
        private static readonly string NoTemplateKey = Guid.NewGuid().ToString();
        /// <summary>
        /// Created on the first read of Instance and reused after that.
        /// </summary>
        private static ANGroupedFilterCriteria _instance = null;

        /// <summary>
        /// When there are more templates or categories than this, the below-AF 2.7 path returns
        /// null instead of searching once per item, and the mixed-analysis recount is replaced by
        /// the plain counts.
        /// </summary>
        private static readonly int TemplateAndCategoryLimit = 50;

        /// <summary>
        /// Recount threshold. A group is searched again only when its count lies in 1..2×CountLimit
        /// (1..1000 with the default 500), and each of those searches asks for at most CountLimit
        /// items.
        /// </summary>
        private static int _countLimit = 500;

        public static IANFilterCriteria Instance
        {
            get
            {
                // The array order below sets the order in which the four filter types are offered.
                if (_instance == null)
                {
                    _instance = new ANGroupedFilterCriteria(
                        ANSearchItemType.Analysis,
                        new IANFilterTypeViewModel[]
                        {
                            NoneFilterType,
                            TemplateFilterType,
                            CategoryFilterType,
                            StatusFilterType
                        });
                }

                return _instance;
            }
        }

        /// <summary>
        /// Any int is accepted. With 0 or a negative value the range 1..2×CountLimit is empty, so
        /// no group is ever recounted and the raw counts are used instead.
        /// </summary>
        internal static int CountLimit
        {
            get { return _countLimit; }
            set { _countLimit = value; }
        }

        /// <summary>
        /// Each read returns a new view model that pairs a group-building function with its
        /// localized label; the other three filter type properties work the same way.
        /// </summary>
        internal static IANFilterTypeViewModel NoneFilterType
        {
            get
            {
                return new ANFilterTypeViewModel(GetNoneFilteredGroup, LocalizedResources.N_None);
            }
        }

        internal static IANFilterTypeViewModel TemplateFilterType
        {
            get
            {
                return new ANFilterTypeViewModel(GetTemplateFilteredGroup, LocalizedResources.AnalysisTemplateUpperCase);
            }
        }

        internal static IANFilterTypeViewModel CategoryFilterType
        {
            get
            {
                return new ANFilterTypeViewModel(GetCategoryFilteredGroup, LocalizedResources.AnalysisCategory);
            }
        }

        internal static IANFilterTypeViewModel StatusFilterType
        {
            get
            {
                return new ANFilterTypeViewModel(GetStatusFilteredGroup, LocalizedResources.N_Status);
            }
        }

        /// <summary>
        /// Status counts for AF clients without a GetCounts API. It counts the analyses, refuses
        /// when there are too many, and otherwise loads them all and groups them by Status.
        /// </summary>
        internal static Dictionary<AFStatus, int> GetAFStatusCountForBelowAF27(OSIsoft.AF.AFDatabase database)
        {
            // Both searches below use the same token set, built from a name token with an empty
            // string, so the size check and the full load look at the same analyses.
            var allNameFilter = AFSearchTokenBuilder.Create().AddNameToken(string.Empty).GetTokens();
            // The first search asks for one item only, just to read TotalCount. Going over
            // AnalysesLimitForBelowAF27 throws NotSupportedException; inside GetCountsFromAF that
            // exception is swallowed and the status counts become null.
            if (ANUniversalFinder.FindItems<AFAnalysis>(new ANSearchCriteria(ANSearchItemType.Analysis, database.PISystem.ID, database.ID, 0, 0, allNameFilter, 0, 1), CancellationToken.None, database, null, true).CountInformation.TotalCount > ANUniversalFinder.AnalysesLimitForBelowAF27)
            {
                throw new NotSupportedException();
            }
            //Set maxCount to get all analyses
            return ANUniversalFinder.FindItems<AFAnalysis>(new ANSearchCriteria(ANSearchItemType.Analysis, database.PISystem.ID, database.ID, 0, 0, allNameFilter, 0, int.MaxValue), CancellationToken.None, database, null, true).Items
                        .GroupBy(an => an.Status)
                        .ToDictionary(g => g.Key, g => g.Count());
        }

        /// <summary>
        /// Per-template or per-category analysis counts for AF clients without GetCounts, built
        /// from one search per item plus one for "none". It returns null for a null database or
        /// when the list is longer than TemplateAndCategoryLimit, which GetCountsFromAF&lt;T&gt;
        /// passes on as "no counts". Only AFAnalysisTemplate and AFCategory are handled.
        /// </summary>
        internal static IList<KeyValuePair<T, int>> GetIdentityCountListForBelowAF27<T>(AFDatabase database) where T : AFObject
        {
            if (database == null)
            {
                return null;
            }
            //If Runtime version is below 2.7.0, AF doesn't have method to get filter counts, return null to indicate don't need to show all filters.
            var targetType = typeof(T);
            var counts = new List<KeyValuePair<T, int>>();
            // T is compared exactly, so a subtype of either class falls through to the
            // NotSupportedException branch.
            if (targetType == typeof(AFAnalysisTemplate))
            {
                // Refresh first so the limit check and the loop see the server's current template
                // list.
                database.AnalysisTemplates.Refresh();
                var templateList = database.AnalysisTemplates;
                if (templateList.Count > ANAnalysisGroupedFilterCriteria.TemplateAndCategoryLimit)
                {
                    return null;
                }
                foreach (var at in templateList)
                {
                    // A template is skipped when one with the same name is already counted, when
                    // it is not a T, or when it is marked deleted. Every search passes a maximum
                    // of 1 because only TotalCount is read.
                    if (!counts.Select(a => ((AFAnalysisTemplate) (object) a.Key).Name).Contains(at.Name) &&
                        at is T && !at.IsDeleted)
                    {
                        var searchFilterTokens = AFSearchTokenBuilder.Create().AddAnalysisTemplateToken(at).GetTokens();
                        var searchCriteria = new ANSearchCriteria(ANSearchItemType.Analysis, database.PISystem.ID,
                            database.ID, 0, 0, searchFilterTokens, 0, 1);
                        // In this branch T is AFAnalysisTemplate, so the "as" cast yields the same
                        // list object and ResolveCount adds directly to counts.
                        ResolveCount(at, t => ANUniversalFinder.FindItems<AFAnalysis>(searchCriteria, CancellationToken.None, database, null, true).CountInformation.TotalCount, counts as List<KeyValuePair<AFAnalysisTemplate, int>>);
                    }
                }

                //FilterTokens for Empty Template filter
                var emptyTemplateTokens = AFSearchTokenBuilder.Create().AddAnalysisTemplateToken(null).GetTokens();
                var emptyTemplateCriteria = new ANSearchCriteria(ANSearchItemType.Analysis, database.PISystem.ID, database.ID, 0, 0, emptyTemplateTokens, 0, 1);
                // The null key stands for analyses with no template; GetCountsFromAF<T> later maps
                // it to Guid.Empty, the key the group builders read for the "no template" group.
                ResolveCount(null as AFAnalysisTemplate, notUsed => ANUniversalFinder.FindItems<AFAnalysis>(emptyTemplateCriteria, CancellationToken.None, database, null, true).CountInformation.TotalCount, counts as List<KeyValuePair<AFAnalysisTemplate, int>>);
            }
            else if (targetType == typeof(AFCategory))
            {
                database.AnalysisCategories.Refresh();
                var categoryList = database.AnalysisCategories;
                // Same limit as for templates: with more than 50 categories, null is returned and
                // no searches are made.
                if (categoryList.Count > ANAnalysisGroupedFilterCriteria.TemplateAndCategoryLimit)
                {
                    return null;
                }
                foreach (var ac in categoryList)
                {
                    // Unlike the template branch, categories are not checked for duplicate names,
                    // and the filter token is built from the category name instead of the object.
                    if (ac is T && !ac.IsDeleted)
                    {
                        var searchFilterTokens = AFSearchTokenBuilder.Create().AddCategoryNameToken(ac.Name).GetTokens();
                        var searchCriteria = new ANSearchCriteria(ANSearchItemType.Analysis, database.PISystem.ID,
                            database.ID, 0, 0, searchFilterTokens, 0, 1);
                        ResolveCount(ac, t => ANUniversalFinder.FindItems<AFAnalysis>(searchCriteria, CancellationToken.None, database, null, true).CountInformation.TotalCount, counts as List<KeyValuePair<AFCategory, int>>);
                    }
                }

                //FilterTokens for Empty Category filter
                var emptyCategoryTokens = AFSearchTokenBuilder.Create().AddCategoryToken(string.Empty).GetTokens();
                var emptyCategoryCriteria = new ANSearchCriteria(ANSearchItemType.Analysis, database.PISystem.ID, database.ID, 0, 0, emptyCategoryTokens, 0, 1);
                // Added last with a null key, like the empty template entry, so it also ends up
                // under Guid.Empty.
                ResolveCount(null as AFCategory, t => ANUniversalFinder.FindItems<AFAnalysis>(emptyCategoryCriteria, CancellationToken.None, database, null, true).CountInformation.TotalCount, counts as List<KeyValuePair<AFCategory, int>>);
            }
            else
            {
                // This exception is thrown after the database null check, so a null database
                // returns null even for an unsupported T.
                throw new NotSupportedException(string.Format(LocalizedResources.ERR_GETCOUNTS_FILTERED_NOTSUPPORTED, targetType));
            }
            return counts;
        }

        /// <summary>
        /// Runs the count query for one key and keeps the pair only when the count is positive. A
        /// zero or negative result leaves no entry, and GetCount later reads a missing entry as 0.
        /// </summary>
        private static void ResolveCount<T>(T key, Func<T, int> query, List<KeyValuePair<T, int>> counts) where T : AFObject
        {
            int count = query(key);
            if (count > 0)
            {
                counts.Add(new KeyValuePair<T, int>(key, count));
            }
        }

        /// <summary>
        /// Builds the single "All" group. It reads the total with a one-item search and leaves the
        /// choice between exact, recounted or count-free output to GetConfirmedNoneFilteredGroup.
        /// </summary>
        private static IEnumerable<ANFilteredGroup> GetNoneFilteredGroup(AFDatabase database, object serviceContext)
        {
            if (database == null)
            {
                return Enumerable.Empty<ANFilteredGroup>();
            }
            bool mixedAnalyses = ANUniversalFinder.HasMixedAFAnalyses(database);
            var response = ANUniversalFinder.FindItems<AFAnalysis>(
                new ANSearchCriteria(
                    ANSearchItemType.Analysis,
                    database.PISystem.ID,
                    database.ID,
                    ANSearchCriterion.All,
                    0,
                    1),
                CancellationToken.None,
                database,
                null,
                true);
            // Stays null when the finder returns no response, which makes the "All" group carry no
            // count.
            int? directTotalCount = null;
            if (response != null)
            {
                directTotalCount = response.CountInformation.TotalCount;
            }
            return GetConfirmedNoneFilteredGroup(directTotalCount, database, mixedAnalyses);
        }

        /// <summary>
        /// Uses the analysis service's runtime status counts when the service context is a
        /// connected service at version Analysis2015R2 or later. Any other context, including null,
        /// falls back to the statuses stored in AF.
        /// </summary>
        private static IEnumerable<ANFilteredGroup> GetStatusFilteredGroup(AFDatabase database, object serviceContext)
        {
            if (database == null)
            {
                return Enumerable.Empty<ANFilteredGroup>();
            }
            if (serviceContext != null && serviceContext is IANAnalysisApplicationServices)
            {
                IANAnalysisApplicationServices analysisService = (IANAnalysisApplicationServices)serviceContext;
                try
                {
                    // StatusSince equal to DateTime.MinValue is taken to mean no status has
                    // arrived yet. An update is then requested and waited on for at most two
                    // seconds. The Wait result is ignored, so after a timeout the check below
                    // reads whatever status is current.
                    if (analysisService.ServiceStatus.ServiceConnectionStatus.StatusSince == DateTime.MinValue)
                    {
                        analysisService.ServiceStatus.RequestUpdate(CancellationToken.None).Wait(TimeSpan.FromSeconds(2));
                    }
                }
                catch (AggregateException)
                {
                    // Nothing can be done
                }
                // Both the connection state and the version are read after the optional update, so
                // a status that arrives within the wait can still select the runtime path.
                if (analysisService.ServiceStatus.ServiceConnectionStatus.IsConnected &&
                    analysisService.ServiceStatus.ServiceVersion >= ANServiceVersion.Analysis2015R2)
                {
                    return GetRuntimeStatusFilteredGroup(database, analysisService);
                }
            }
            return GetConfigurationStatusFilteredGroup(database);
        }

        /// <summary>
        /// Category groups are built from AF counts keyed by category ID, with Guid.Empty for
        /// analyses that have no category.
        /// </summary>
        private static IEnumerable<ANFilteredGroup> GetCategoryFilteredGroup(AFDatabase database, object serviceContext)
        {
            if (database == null)
            {
                return Enumerable.Empty<ANFilteredGroup>();
            }
            bool ifFromBelowAF27;
            // Refreshed before counting so the category IDs in the counts match the categories the
            // builder enumerates.
            database.AnalysisCategories.Refresh();
            Dictionary<Guid, int> categoriesDictionary = GetCountsFromAF<AFCategory>(database, out ifFromBelowAF27);
            bool mixedAnalyses = ANUniversalFinder.HasMixedAFAnalyses(database);

            return GetConfirmedCategoriesFilteredGroup(categoriesDictionary, database, mixedAnalyses);
        }

        private static IEnumerable<ANFilteredGroup> GetTemplateFilteredGroup(AFDatabase database, object serviceContext)
        {
            if (database == null)
            {
                return Enumerable.Empty<ANFilteredGroup>();
            }
            // Refreshed before counting for the same reason as the categories; the recount path
            // also uses this template list for its size check.
            database.AnalysisTemplates.Refresh();
            bool mixedAnalyses = ANUniversalFinder.HasMixedAFAnalyses(database);
            bool ifFromBelowAF27 = false;
            // ifFromBelowAF27 is passed on so that template group names drop the target prefix
            // when the counts came from the per-template fallback.
            Dictionary<Guid, int> templatesDictionary = GetCountsFromAF<AFAnalysisTemplate>(database, out ifFromBelowAF27);
            return GetConfirmedTemplateFilteredGroup(templatesDictionary, ifFromBelowAF27, database, mixedAnalyses);
        }

        /// <summary>
        /// Status groups built from the statuses stored in AF. GetCountsFromAF may return null, and
        /// the builder then falls back to an "All" group without a count.
        /// </summary>
        private static IEnumerable<ANFilteredGroup> GetConfigurationStatusFilteredGroup(OSIsoft.AF.AFDatabase database)
        {
            if (database == null)
            {
                return Enumerable.Empty<ANFilteredGroup>();
            }
            bool mixedAnalyses = ANUniversalFinder.HasMixedAFAnalyses(database);

            return GetConfirmedStatusFilteredGroup(GetCountsFromAF(database), database, mixedAnalyses);
        }

        /// <summary>
        /// Status groups taken from the analysis service runtime, one for each
        /// AnalysisStatusInService value with a nonzero count, or a single "All" group when none
        /// has one.
        /// </summary>
        private static IEnumerable<ANFilteredGroup> GetRuntimeStatusFilteredGroup(AFDatabase database, IANAnalysisApplicationServices analysisService)
        {
            if (database == null)
            {
                return Enumerable.Empty<ANFilteredGroup>();
            }
            // The runtime counts are keyed by database name, not ID, and copied into a dictionary
            // so GetCount can look them up.
            var statusCountsFromRuntime =
                analysisService.Client.GetAnalysesStatusCounts(database.Name).ToDictionary(kvp => kvp.Key,
                    kvp => kvp.Value);
            // This query is deferred: Count() below runs it once, and callers run it again when
            // they enumerate the returned sequence. A status missing from the runtime counts reads
            // as 0 and is left out.
            var generatedGroups =
                ((AnalysisStatusInService[])Enum.GetValues(typeof(AnalysisStatusInService)))
                    .Where(t => GetCount(statusCountsFromRuntime, t) != 0)
                    .Select(
                        t =>
                            new ANFilteredGroup(
                                t.ToString(),
                                new ANSearchCriterion(ANSearchCriterion.Field.Status, t.ToString()),
                                GetCount(statusCountsFromRuntime, t),
                                false));
            if (generatedGroups == null || generatedGroups.Count() == 0)
            {
                // At least one "All" entry should be returned
                var analysesResponse = ANUniversalFinder.FindItems<AFAnalysis>(new ANSearchCriteria(ANSearchItemType.Analysis,
                            database.PISystem.ID, database.ID, ANSearchCriterion.All, 0, 1), CancellationToken.None, database, null, true);
                // The total comes from a one-item search; a null response counts as 0 rather than
                // as unknown.
                int allAnalysesTotalNum = analysesResponse != null ? analysesResponse.CountInformation.TotalCount : 0;
                var emptyGroup = statusCountsFromRuntime != null
                        ? ANFilteredGroup.AllFilterWithCount(allAnalysesTotalNum, false)
                        : ANFilteredGroup.AllFilterWithoutCount();
                return new ANFilteredGroup[] { emptyGroup };
            }
            return generatedGroups;
        }

        /// <summary>
        /// Turns a raw total into the single "All" group. Without mixed analyses the total is used
        /// as it stands, with a null total giving no count. With mixed analyses the total decides
        /// between a capped recount, an approximate figure and no count.
        /// </summary>
        private static IEnumerable<ANFilteredGroup> GetConfirmedNoneFilteredGroup(int? count, OSIsoft.AF.AFDatabase database, bool hasMixedAnalyses)
        {
            if (database == null)
            {
                return Enumerable.Empty<ANFilteredGroup>();
            }
            if (hasMixedAnalyses)
            {
                //Set maxCount to get totalCount
                IANUniversalFinderResponse<AFAnalysis> allAnalysesForCount = null;
                ANFilteredGroup allFilteredGroup = null;
                // Example with CountLimit 500: a total of 800 is re-searched with a cap of 500,
                // and that response's TotalCount and approximate flag are used. A total of 1500
                // skips the search and goes to the branch below.
                if (count != null && count > 0 && count <= ANAnalysisGroupedFilterCriteria.CountLimit * 2)
                {
                    allAnalysesForCount = ANUniversalFinder.FindItems<AFAnalysis>(new ANSearchCriteria(ANSearchItemType.Analysis,
                            database.PISystem.ID, database.ID, ANSearchCriterion.All, 0, ANAnalysisGroupedFilterCriteria.CountLimit), CancellationToken.None, database, null, true);
                    allFilteredGroup = ANFilteredGroup.AllFilterWithCount(allAnalysesForCount.CountInformation.TotalCount, allAnalysesForCount.CountInformation.IsTotalCountApproximate);
                }
                else
                {
                    //If no filter has available count, use the total count in response
                    if (count != null && count >= 0)
                    {
                        // A total of 0 is shown as exact; a positive total that was too large to
                        // recount (over 2×CountLimit) is shown as approximate.
                        allFilteredGroup = ANFilteredGroup.AllFilterWithCount((int)count, count > 0);
                    }
                    else
                    {
                        allFilteredGroup = ANFilteredGroup.AllFilterWithoutCount();
                    }
                }
                return new ANFilteredGroup[] { allFilteredGroup };
            }
            else
            {
                // hasMixedAnalyses is always false in this branch, so any count shown here is
                // marked exact.
                ANFilteredGroup filteredGroup = count != null
                                                        ? ANFilteredGroup.AllFilterWithCount((int)count, hasMixedAnalyses)
                                                        : ANFilteredGroup.AllFilterWithoutCount();
                return new ANFilteredGroup[] { filteredGroup };
            }
        }

        /// <summary>
        /// Builds the "no template" group first, followed by one group per template that has
        /// analyses. Groups are named by target path plus template name. With mixed analyses and at
        /// most TemplateAndCategoryLimit templates, counts are refined by per-template searches;
        /// otherwise the AF counts are used directly and marked approximate only when analyses are
        /// mixed.
        /// </summary>
        private static IEnumerable<ANFilteredGroup> GetConfirmedTemplateFilteredGroup(Dictionary<System.Guid, int> counts, bool ifFromBelowAF27, OSIsoft.AF.AFDatabase database, bool hasMixedAnalyses)
        {
            if (database == null)
            {
                return Enumerable.Empty<ANFilteredGroup>();
            }
            // Gives the prefix "TargetName\" for templates that have a target, e.g.
            // "Pump\Efficiency". It gives no prefix when counts came from the below-AF 2.7
            // fallback, so the group name is then the bare template name.
            var getTargetName = new Func<AFAnalysisTemplate, string>(template =>
                template != null && template.Target != null && !ifFromBelowAF27 ?
                template.Target.Name + "\\" : string.Empty);

            // With more templates than the limit, even mixed analyses take the else branch,
            // skipping one search per template; there the counts are flagged approximate through
            // hasMixedAnalyses.
            if (hasMixedAnalyses && database.AnalysisTemplates.Count <= ANAnalysisGroupedFilterCriteria.TemplateAndCategoryLimit)
            {
                IList<ANFilteredGroup> generatedGroups = new List<ANFilteredGroup>();
                ANSearchCriterion searchCriterion = null;
                IANUniversalFinderResponse<AFAnalysis> response = null;
                int targetCount = 0;
                ANFilteredGroup noTemplateFilterGroup = null;
                foreach (AFAnalysisTemplate tpl in database.AnalysisTemplates)
                {
                    targetCount = GetCount(counts, tpl.ID);
                    // A count in 1..2×CountLimit triggers a capped search by template path; a
                    // count of 800 becomes the search's TotalCount (at most the cap) with its
                    // approximate flag. If that search finds nothing, the template is dropped.
                    if (targetCount > 0 && targetCount <= ANAnalysisGroupedFilterCriteria.CountLimit * 2)
                    {
                        //"\\" is AFDBPath.PathDelimiter
                        searchCriterion = new ANSearchCriterion(ANSearchCriterion.Field.Template, getTargetName(tpl) + tpl.Name);
                        response = ANUniversalFinder.FindItems<AFAnalysis>(
                                                       new ANSearchCriteria(
                                                           ANSearchItemType.Analysis,
                                                           database.PISystem.ID,
                                                           database.ID,
                                                           searchCriterion,
                                                           0,
                                                           ANAnalysisGroupedFilterCriteria.CountLimit),
                                                       CancellationToken.None,
                                                       database,
                                                       null,
                                                       true);
                        if (response.CountInformation.TotalCount > 0)
                        {
                            generatedGroups.Add(new ANFilteredGroup(getTargetName(tpl) + tpl.Name, new ANSearchCriterion(ANSearchCriterion.Field.Template, getTargetName(tpl) + tpl.Name), response.CountInformation.TotalCount, response.CountInformation.IsTotalCountApproximate, ifFromBelowAF27));
                        }
                    }
                    else if (targetCount != 0)
                    {
                        // Reached for counts over 2×CountLimit, and also for Int32.MinValue when
                        // counts are null. Both keep the raw number and are marked approximate.
                        generatedGroups.Add(new ANFilteredGroup(getTargetName(tpl) + tpl.Name, new ANSearchCriterion(ANSearchCriterion.Field.Template, getTargetName(tpl) + tpl.Name), targetCount, true, ifFromBelowAF27));
                    }
                }
                //Empty Template filter
                targetCount = GetCount(counts, Guid.Empty);
                // The "no template" entry is stored under Guid.Empty by GetCountsFromAF<T>. It
                // goes through the same recount range as each template.
                if (targetCount > 0 && targetCount <= ANAnalysisGroupedFilterCriteria.CountLimit * 2)
                {
                    searchCriterion = new ANSearchCriterion(ANSearchCriterion.Field.Template, string.Empty);
                    response = ANUniversalFinder.FindItems<AFAnalysis>(
                                                   new ANSearchCriteria(
                                                       ANSearchItemType.Analysis,
                                                       database.PISystem.ID,
                                                       database.ID,
                                                       searchCriterion,
                                                       0,
                                                       ANAnalysisGroupedFilterCriteria.CountLimit),
                                                   CancellationToken.None,
                                                   database,
                                                   null,
                                                   true);
                    noTemplateFilterGroup = new ANFilteredGroup(NoTemplateKey, LocalizedResources.N_NoTemplate, new ANSearchCriterion(ANSearchCriterion.Field.Template, string.Empty), response.CountInformation.TotalCount, response.CountInformation.IsTotalCountApproximate);
                }
                else
                {
                    // Here targetCount is 0, over the range, or Int32.MinValue when counts are
                    // unavailable. It is marked approximate only when positive, so 0 and the
                    // unavailable marker stay exact.
                    noTemplateFilterGroup = new ANFilteredGroup(NoTemplateKey, LocalizedResources.N_NoTemplate, new ANSearchCriterion(ANSearchCriterion.Field.Template, string.Empty), targetCount, targetCount > 0);
                }
                // The "no template" group is always first, even when its count is 0, followed by
                // the templates in database order.
                return new ANFilteredGroup[] { noTemplateFilterGroup }.Concat(generatedGroups);
            }
            else
            {
                var noTemplateFilterGroup =
                    new ANFilteredGroup(
                        NoTemplateKey,
                        LocalizedResources.N_NoTemplate,
                        new ANSearchCriterion(ANSearchCriterion.Field.Template, string.Empty),
                        GetCount(counts, Guid.Empty),
                        hasMixedAnalyses);

                // Templates whose count reads as 0 are left out. When counts is null, GetCount
                // returns Int32.MinValue for every template, so each one gets a group carrying
                // that marker.
                return new[]
                        {
                            noTemplateFilterGroup
                        }.Concat(
                            database.AnalysisTemplates.Where(t => GetCount(counts, t.ID) != 0)
                                .Select(
                                    t =>
                                    new ANFilteredGroup(getTargetName(t) + t.Name, new ANSearchCriterion(ANSearchCriterion.Field.Template, getTargetName(t) + t.Name),
                                        GetCount(counts, t.ID),
                                        hasMixedAnalyses, ifFromBelowAF27)));
            }
        }

        /// <summary>
        /// Same structure as the template builder, applied to categories and keyed by category
        /// name, with no target prefix: the "no category" group first, then one group per category
        /// that has analyses.
        /// </summary>
        private static IEnumerable<ANFilteredGroup> GetConfirmedCategoriesFilteredGroup(Dictionary<System.Guid, int> counts, OSIsoft.AF.AFDatabase database, bool hasMixedAnalyses)
        {
            if (database == null)
            {
                return Enumerable.Empty<ANFilteredGroup>();
            }
            if (hasMixedAnalyses && database.AnalysisCategories.Count <= ANAnalysisGroupedFilterCriteria.TemplateAndCategoryLimit)
            {
                IList<ANFilteredGroup> generatedGroups = new List<ANFilteredGroup>();
                ANSearchCriterion searchCriterion = null;
                IANUniversalFinderResponse<AFAnalysis> response = null;
                int categoryCount = 0;
                ANFilteredGroup noCategoryFilterGroup = null;
                foreach (AFCategory category in database.AnalysisCategories)
                {
                    categoryCount = GetCount(counts, category.ID);
                    // For example, a category count of 300 is re-searched by category name with a
                    // cap of CountLimit; a count of 2000 skips the search and goes to the
                    // approximate branch below.
                    if (categoryCount > 0 && categoryCount <= ANAnalysisGroupedFilterCriteria.CountLimit * 2)
                    {
                        searchCriterion = new ANSearchCriterion(ANSearchCriterion.Field.Category, category.Name);
                        response = ANUniversalFinder.FindItems<AFAnalysis>(
                                                       new ANSearchCriteria(
                                                           ANSearchItemType.Analysis,
                                                           database.PISystem.ID,
                                                           database.ID,
                                                           searchCriterion,
                                                           0,
                                                           ANAnalysisGroupedFilterCriteria.CountLimit),
                                                       CancellationToken.None,
                                                       database,
                                                       null,
                                                       true);
                        if (response.CountInformation.TotalCount > 0)
                        {
                            generatedGroups.Add(new ANFilteredGroup(category.Name, new ANSearchCriterion(ANSearchCriterion.Field.Category, category.Name), response.CountInformation.TotalCount, response.CountInformation.IsTotalCountApproximate));
                        }
                    }
                    else if (categoryCount != 0)
                    {
                        generatedGroups.Add(new ANFilteredGroup(category.Name, new ANSearchCriterion(ANSearchCriterion.Field.Category, category.Name), categoryCount, true));
                    }
                }
                //Empty Category filter
                categoryCount = GetCount(counts, Guid.Empty);
                // The "no category" count is read from Guid.Empty, where GetCountsFromAF<T> stores
                // the null key.
                if (categoryCount > 0 && categoryCount <= ANAnalysisGroupedFilterCriteria.CountLimit * 2)
                {
                    searchCriterion = new ANSearchCriterion(ANSearchCriterion.Field.Category, string.Empty);
                    response = ANUniversalFinder.FindItems<AFAnalysis>(
                                                   new ANSearchCriteria(
                                                       ANSearchItemType.Analysis,
                                                       database.PISystem.ID,
                                                       database.ID,
                                                       searchCriterion,
                                                       0,
                                                       ANAnalysisGroupedFilterCriteria.CountLimit),
                                                   CancellationToken.None,
                                                   database,
                                                   null,
                                                   true);
                    noCategoryFilterGroup = new ANFilteredGroup(NoCategoryKey, LocalizedResources.N_NoCategory, new ANSearchCriterion(ANSearchCriterion.Field.Category, string.Empty), response.CountInformation.TotalCount, response.CountInformation.IsTotalCountApproximate);
                }
                else
                {
                    // As with templates, 0 and the Int32.MinValue marker are shown as exact, and
                    // only an out-of-range positive count is marked approximate.
                    noCategoryFilterGroup = new ANFilteredGroup(NoCategoryKey, LocalizedResources.N_NoCategory, new ANSearchCriterion(ANSearchCriterion.Field.Category, string.Empty), categoryCount, categoryCount > 0);
                }
                return new ANFilteredGroup[] { noCategoryFilterGroup }.Concat(generatedGroups);
            }
            else
            {
                var noCategoryFilterGroup =
                    new ANFilteredGroup(
                        NoCategoryKey,
                        LocalizedResources.N_NoCategory,
                        new ANSearchCriterion(ANSearchCriterion.Field.Category, string.Empty),
                        GetCount(counts, Guid.Empty),
                        hasMixedAnalyses);

                // This branch also serves mixed analyses when there are more than
                // TemplateAndCategoryLimit categories. Categories reading 0 are skipped, and
                // unlike the template groups each group here is also given the category ID.
                return new[]
                        {
                            noCategoryFilterGroup
                        }.Concat(
                            database.AnalysisCategories.Where(t => GetCount(counts, t.ID) != 0)
                                .Select(
                                    t =>
                                    new ANFilteredGroup(t.ID, t.Name, new ANSearchCriterion(ANSearchCriterion.Field.Category, t.Name),
                                        GetCount(counts, t.ID),
                                        hasMixedAnalyses)));
            }
        }

        /// <summary>
        /// Status groups from AF counts, one per AFStatus value with analyses. When no status
        /// qualifies, a single "All" group is returned so the list is never empty.
        /// </summary>
        private static IEnumerable<ANFilteredGroup> GetConfirmedStatusFilteredGroup(Dictionary<AFStatus, System.Int32> counts, OSIsoft.AF.AFDatabase database, bool hasMixedAnalyses)
        {
            if (database == null)
            {
                return Enumerable.Empty<ANFilteredGroup>();
            }
            if (hasMixedAnalyses)
            {
                IList<ANFilteredGroup> generatedGroups = new List<ANFilteredGroup>();
                ANSearchCriterion searchCriterion = null;
                IANUniversalFinderResponse<AFAnalysis> response = null;
                int statusCount = 0;
                // Enumerates every defined AFStatus value, so the result follows enum order
                // whatever order the counts dictionary has.
                foreach (AFStatus status in Enum.GetValues(typeof(AFStatus)))
                {
                    statusCount = GetCount(counts, status);
                    // Recount range as for templates and categories. A status dropped by the
                    // search leaves no group.
                    if (statusCount > 0 && statusCount <= ANAnalysisGroupedFilterCriteria.CountLimit * 2)
                    {
                        searchCriterion = new ANSearchCriterion(ANSearchCriterion.Field.Status, status.ToString());
                        response = ANUniversalFinder.FindItems<AFAnalysis>(
                                                        new ANSearchCriteria(
                                                            ANSearchItemType.Analysis,
                                                            database.PISystem.ID,
                                                            database.ID,
                                                            searchCriterion,
                                                            0,
                                                            ANAnalysisGroupedFilterCriteria.CountLimit),
                                                        CancellationToken.None,
                                                        database,
                                                        null,
                                                        true);
                        if (response.CountInformation.TotalCount > 0)
                        {
                            generatedGroups.Add(new ANFilteredGroup(status.ToString(), new ANSearchCriterion(ANSearchCriterion.Field.Status, status.ToString()), response.CountInformation.TotalCount, response.CountInformation.IsTotalCountApproximate));
                        }
                    }
                    else if (statusCount > 0)
                    {
                        // Unlike the template and category builders, this test needs a positive
                        // count, so the Int32.MinValue marker for missing counts adds no group.
                        generatedGroups.Add(new ANFilteredGroup(status.ToString(), new ANSearchCriterion(ANSearchCriterion.Field.Status, status.ToString()), statusCount, true));
                    }
                }
                if (generatedGroups.Count == 0)
                {
                    // At least one "All" entry should be returned
                    ANFilteredGroup allFilteredGroup = null;
                    // Int32.MinValue stands for unknown when counts is null. Otherwise the sum of
                    // every status count is the total, e.g. 400 + 300 = 700, which is in range and
                    // is then recounted with an "All" search.
                    int totalCount = counts != null ? counts.Values.Sum() : int.MinValue;
                    if (totalCount > 0 && totalCount <= ANAnalysisGroupedFilterCriteria.CountLimit * 2)
                    {
                        response = ANUniversalFinder.FindItems<AFAnalysis>(new ANSearchCriteria(
                                    ANSearchItemType.Analysis,
                                    database.PISystem.ID,
                                    database.ID,
                                    ANSearchCriterion.All,
                                    0,
                                    ANAnalysisGroupedFilterCriteria.CountLimit), CancellationToken.None, database, null, true);
                        allFilteredGroup = ANFilteredGroup.AllFilterWithCount(response.CountInformation.TotalCount, response.CountInformation.IsTotalCountApproximate);
                    }
                    else if (totalCount >= 0)
                    {
                        // Here totalCount is 0, or it is over 2×CountLimit and marked approximate.
                        allFilteredGroup = ANFilteredGroup.AllFilterWithCount(totalCount, totalCount > 0);
                    }
                    else
                    {
                        allFilteredGroup = ANFilteredGroup.AllFilterWithoutCount();
                    }
                    // generatedGroups is empty at this point, so the result is just the "All"
                    // group.
                    return new ANFilteredGroup[] { allFilteredGroup }.Concat(generatedGroups);
                }
                return generatedGroups;
            }
            else
            {
                // Without mixed analyses only statuses with a positive count get a group, all
                // marked exact because hasMixedAnalyses is false.
                var generatedGroups = ((AFStatus[])Enum.GetValues(typeof(AFStatus)))
                            .Where(t => GetCount(counts, t) > 0)
                            .Select(
                                t =>
                                new ANFilteredGroup(t.ToString(), new ANSearchCriterion(ANSearchCriterion.Field.Status, t.ToString()), GetCount(counts, t),
                                    hasMixedAnalyses));
                if (generatedGroups == null || generatedGroups.Count() == 0)
                {
                    // At least one "All" entry should be returned
                    var emptyGroup = counts != null
                        ? ANFilteredGroup.AllFilterWithCount(counts.Values.Sum(), hasMixedAnalyses)
                        : ANFilteredGroup.AllFilterWithoutCount();
                    // counts is non-null here only when no status is positive. The sum is then at
                    // most 0, or exactly 0 when every stored count is zero.
                    return new ANFilteredGroup[] { emptyGroup };
                }
                return generatedGroups;
            }
        }

        /// <summary>
        /// Returns AF status counts, or null when neither AFAnalysis.GetCounts nor the below-AF 2.7
        /// fallback succeeds. Callers read null as "counts unavailable".
        /// </summary>
        private static Dictionary<AFStatus, int> GetCountsFromAF(AFDatabase database)
        {
            Dictionary<AFStatus, int> idCountDictionaryFromAF = null;

            try
            {
                try
                {
                    // Copied into a new dictionary so the builders can look up statuses through
                    // GetCount.
                    idCountDictionaryFromAF = AFAnalysis.GetCounts(database)
                            .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
                }
                catch (NotSupportedException)
                {
                    // AF version older than 2.7.1 has no GetCounts API
                    idCountDictionaryFromAF = GetAFStatusCountForBelowAF27(database);
                }
            }
            catch
            {
                // Do nothing
            }
            // Exceptions from the fallback, including its over-limit NotSupportedException, are
            // caught by the outer handler and leave this null.
            return idCountDictionaryFromAF;
        }

        /// <summary>
        /// Counts per template or category ID for the group builders, with Guid.Empty holding the
        /// count of analyses that have none. It returns null when both sources fail or the fallback
        /// declines to count.
        /// </summary>
        private static Dictionary<System.Guid, int> GetCountsFromAF<T>(AFDatabase database, out bool ifFromBelowAF27) where T: AFObject
        {
            Dictionary<System.Guid, int> idCountDictionaryFromAF = null;
            IList<KeyValuePair<T, int>> idCountListFromAF = null;
            // Set to true only when GetCounts throws NotSupportedException, and it stays true even
            // if the fallback then fails and null is returned.
            ifFromBelowAF27 = false;
            try
            {
                try
                {
                    idCountListFromAF = AFAnalysis.GetCounts<T>(database);
                }
                catch (NotSupportedException)
                {
                    // AF version older than 2.7.1 has no GetCounts API
                    ifFromBelowAF27 = true;
                    // Returns null for more than TemplateAndCategoryLimit items, and that null
                    // passes through the check below unchanged.
                    idCountListFromAF = ANAnalysisGroupedFilterCriteria.GetIdentityCountListForBelowAF27<T>(database);
                }
                if (idCountListFromAF != null)
                {
                    // A null key, the "none" entry, becomes Guid.Empty. Duplicate IDs would make
                    // ToDictionary throw, and the outer catch would then turn the result into
                    // null.
                    idCountDictionaryFromAF = idCountListFromAF.ToDictionary(kvp => kvp.Key == null ? Guid.Empty : kvp.Key.ID, kvp => kvp.Value);
                }
            }
            catch
            {
                // Do nothing
            }
            return idCountDictionaryFromAF;
        }

        /// <summary>
        /// Shared lookup for every builder. It distinguishes "counts unavailable" (null dictionary,
        /// Int32.MinValue) from "no analyses for this key" (missing key, 0).
        /// </summary>
        private static int GetCount<T>(Dictionary<T, int> dictionary, T key)
        {
            //Int32.MinValue means the counts are not available
            if (dictionary == null)
            {
                return Int32.MinValue;
            }
            int count;
            if (dictionary.TryGetValue(key, out count))
            {
                return count;
            }
            // A missing key means the item has no analyses, because ResolveCount and the AF
            // results store only the items they counted.
            return 0;
        }
    }
}
