/*
 * Builds the grouping options offered when notification rules are filtered: none, by template, by
 * category and by runtime status. Each option pairs a localized label with a private group
 * builder, and the shared `Instance` wraps all four in one `ANGroupedFilterCriteria`. When given a
 * database, each builder asks `AFNotificationRule.GetCounts` for per-key rule counts. It turns
 * them into `ANFilteredGroup` entries, each carrying a search criterion and its count. A null
 * database yields no groups from every builder.
 */
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Notification;
using OSIsoft.AN.WCF;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AN.Management.Notification
{
    internal class ANNotificationGroupedFilterCriteria
    {
        /// <summary>
        /// Generated once per process, so the key stays fixed while the program runs but differs
        /// between runs; it gives the "no category" group a key apart from real category IDs.
        /// </summary>
        private static readonly string NoCategoryKey = Guid.NewGuid().ToString();
        /// <summary>
        /// Same scheme as `NoCategoryKey`, used for the "no template" group.
        /// </summary>
        private static readonly string NoTemplateKey = Guid.NewGuid().ToString();
        private static ANGroupedFilterCriteria _instance;

        /// <summary>
        /// Built lazily on first access and then reused; the array order (none, template, category,
        /// status) is the order the filter types are handed over.
        /// </summary>
        public static IANFilterCriteria Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ANGroupedFilterCriteria(
                        ANSearchItemType.Notification,
                        new[] { NoneFilterType, TemplateFilterType, CategoryFilterType, StatusFilterType });
                }

                return _instance;
            }
        }

        /// <summary>
        /// Each getter builds a fresh view model, so repeated reads never return the same instance.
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
                return new ANFilterTypeViewModel(GetTemplateFilterGroup, LocalizedResources.NotificationTemplate);
            }
        }

        internal static IANFilterTypeViewModel CategoryFilterType
        {
            get
            {
                return new ANFilterTypeViewModel(GetCategoryFilterGroup, LocalizedResources.NotificationCategory);
            }
        }

        internal static IANFilterTypeViewModel StatusFilterType
        {
            get
            {
                return new ANFilterTypeViewModel(GetStatusFilterGroup, LocalizedResources.N_Status);
            }
        }

        /// <summary>
        /// Gives a single "all" group whose count is the total over every status, e.g. counts
        /// {Enabled: 2, Disabled: 5} give `AllFilterWithCount(7, false)`.
        /// </summary>
        private static IEnumerable<ANFilteredGroup> GetNoneFilteredGroup(AFDatabase database, object serviceContext)
        {
            if (database == null)
            {
                return Enumerable.Empty<ANFilteredGroup>();
            }

            Dictionary<AFStatus, int> counts = AFNotificationRule.GetCounts(database)
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            int? totalCount = counts?.Sum(kvp => kvp.Value);

            ANFilteredGroup allFilter = totalCount.HasValue ?
                ANFilteredGroup.AllFilterWithCount(totalCount.Value, false) :
                ANFilteredGroup.AllFilterWithoutCount();

            return new[] { allFilter };
        }

        /// <summary>
        /// An iterator, so the null check and the count query run only when the result is
        /// enumerated, not when the method is called.
        /// </summary>
        private static IEnumerable<ANFilteredGroup> GetStatusFilterGroup(AFDatabase database, object serviceContext)
        {
            if (database == null)
            {
                yield break;
            }

            Dictionary<AFStatus, int> counts = AFNotificationRule.GetCounts(database)
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            // With no rules at all, a single "all" group with count 0 is yielded instead of status
            // groups.
            if (counts == null || counts.Sum(kvp => kvp.Value) == 0)
            {
                ANFilteredGroup allFilter = ANFilteredGroup.AllFilterWithCount(0, false);
                yield return allFilter;
                yield break;
            }

            // Statuses are checked in a fixed order (Enabled, Disabled, Error) and only those with
            // a positive count become groups. For example, counts {Enabled: 3, Error: 1} yield
            // Enabled(3) then Error(1), and Disabled is skipped.
            int statusCount = GetCount(counts, AFStatus.Enabled);
            if (statusCount > 0)
            {
                yield return new ANFilteredGroup(
                    AFStatus.Enabled.ToString(),
                    LocalizedResources.N_EffectiveRuntimeStatus_Enabled,
                    new ANSearchCriterion(ANSearchCriterion.Field.RuntimeStatus, AFStatus.Enabled.ToString()),
                    statusCount,
                    false,
                    null);
            }

            statusCount = GetCount(counts, AFStatus.Disabled);
            if (statusCount > 0)
            {
                yield return new ANFilteredGroup(
                    AFStatus.Disabled.ToString(),
                    LocalizedResources.N_EffectiveRuntimeStatus_Disabled,
                    new ANSearchCriterion(ANSearchCriterion.Field.RuntimeStatus, AFStatus.Disabled.ToString()),
                    statusCount,
                    false,
                    null);
            }

            statusCount = GetCount(counts, AFStatus.Error);
            if (statusCount > 0)
            {
                yield return new ANFilteredGroup(
                    AFStatus.Error.ToString(),
                    LocalizedResources.N_EffectiveRuntimeStatus_Error,
                    new ANSearchCriterion(ANSearchCriterion.Field.RuntimeStatus, AFStatus.Error.ToString()),
                    statusCount,
                    false,
                    null);
            }
        }

        private static IEnumerable<ANFilteredGroup> GetCategoryFilterGroup(AFDatabase database, object serviceContext)
        {
            if (database == null)
            {
                return Enumerable.Empty<ANFilteredGroup>();
            }

            // Refreshes the rule categories before counting, so the collection is reloaded from
            // the server before the counts are read.
            database.NotificationRuleCategories.Refresh();
            // Rules without a category are counted under a null key. That entry is kept in
            // `countList` but dropped from the dictionary, because a dictionary cannot hold a null
            // key.
            var countList = AFNotificationRule.GetCounts<AFCategory>(database);

            var counts = countList
                .Where(kvp => kvp.Key != null)
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            // The "no category" group searches on an empty category name. Its count comes from the
            // null-key entry, or 0 through the default pair when no such entry exists.
            ANFilteredGroup noCategory = new ANFilteredGroup(
                NoCategoryKey,
                LocalizedResources.N_NoCategory,
                new ANSearchCriterion(ANSearchCriterion.Field.Category, string.Empty),
                countList.FirstOrDefault(kvp => kvp.Key == null).Value,
                false,
                null);

            // The "no category" group always comes first, even with count 0. Named categories
            // follow, sorted by name, and those with a zero count are left out.
            return new[] { noCategory }.Concat(
                counts
                .Where(t => t.Value != 0)
                .OrderBy(t => t.Key.Name)
                .Select(t => new ANFilteredGroup(
                    t.Key.ID,
                    t.Key.Name,
                    new ANSearchCriterion(ANSearchCriterion.Field.Category, t.Key.Name),
                    t.Value,
                    false,
                    null)));
        }

        private static IEnumerable<ANFilteredGroup> GetTemplateFilterGroup(AFDatabase database, object serviceContext)
        {
            if (database == null)
            {
                return Enumerable.Empty<ANFilteredGroup>();
            }

            // Prefixes a template's name with its target's name and a backslash when the template
            // has a target. For example, template "Pump" with target "Motor" gives "Motor\Pump",
            // and a template without a target gives just "Pump".
            var getTargetName = new Func<AFNotificationRuleTemplate, string>(template => template != null && template.HasTarget ? template.Target.Name + "\\" : string.Empty);

            database.ElementTemplates.Refresh();
            var countList = AFNotificationRule.GetCounts<AFNotificationRuleTemplate>(database);

            var counts = countList
                .Where(kvp => kvp.Key != null)
                .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            ANFilteredGroup noTemplate = new ANFilteredGroup(
                NoTemplateKey,
                LocalizedResources.N_NoTemplate,
                new ANSearchCriterion(ANSearchCriterion.Field.Template, string.Empty),
                countList.FirstOrDefault(kvp => kvp.Key == null).Value,
                false,
                null);

            // Entries are sorted by the combined "Target\Name" text, so templates sharing a target
            // stay together. The same text serves as the label and as the template search value.
            return new[] { noTemplate }.Concat(
                counts
                .Where(t => t.Value != 0)
                .OrderBy(t => getTargetName(t.Key) + t.Key.Name)
                .Select(t => new ANFilteredGroup(
                    getTargetName(t.Key) + t.Key.Name,
                new ANSearchCriterion(ANSearchCriterion.Field.Template, getTargetName(t.Key) + t.Key.Name),
                    t.Value,
                    false,
                    null)));
        }

        /// <summary>
        /// Returns 0 for a missing key. A null dictionary gives `int.MinValue`, which fails the
        /// `&gt; 0` checks in the status builder, so no group is produced.
        /// </summary>
        private static int GetCount<T>(Dictionary<T, int> dictionary, T key)
        {
            if (dictionary == null)
            {
                return int.MinValue;
            }

            int value;
            if (dictionary.TryGetValue(key, out value))
            {
                return value;
            }

            return 0;
        }
    }
}
