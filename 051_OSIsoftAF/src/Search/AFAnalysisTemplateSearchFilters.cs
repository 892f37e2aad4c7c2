/*
 * Two static tables list the search filters and object fields that analysis template searches
 * accept, each entry paired with a number. GetFilters passes ValidFilters and its int-keyed cache
 * to GetValidFilters, and GetObjectFields passes ValidObjectFields and its cache to
 * GetValidObjectFields. The tables and caches are static, so every search instance shares them.
 */
namespace OSIsoft.AF.Search
{
    using System.Collections.Generic;

    /// <summary>
    /// Provides methods to initialize a new search and find <see cref="AFAnalysisTemplate" /> results.
    /// </summary>
    public sealed partial class AFAnalysisTemplateSearch : AFSearch<OSIsoft.AF.Analysis.AFAnalysisTemplate>
    {
        /// <summary>
        /// GetFilters passes this same dictionary with ValidFilters on every call, so its entries
        /// are shared by all searches rather than held per instance.
        /// </summary>
        private static readonly IDictionary<int, ICollection<AFSearchFilter>> ValidFiltersCache = new Dictionary<int, ICollection<AFSearchFilter>>();

        /// <summary>
        /// A filter added here also needs a case in IsMatchToken. That method's result starts as
        /// true, so an unhandled filter, such as Sandbox, SortField or SortOrder, matches every
        /// item on the client. ClientGetSearchPageHeaders accepts only Name, Description, Category
        /// and CategoryName plus those three.
        /// </summary>
        private static readonly List<AFValidSearchFilterItem> ValidFilters = new List<AFValidSearchFilterItem>()
        {
            new AFValidSearchFilterItem(AFSearchFilter.Category, 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.CategoryName, 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.CreationDate, 2900000),
            new AFValidSearchFilterItem(AFSearchFilter.Description, 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.GroupID, 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.ID, 210000000),
            new AFValidSearchFilterItem(AFSearchFilter.ModifyDate, 2900000),
            new AFValidSearchFilterItem(AFSearchFilter.Name, 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.OwnerName, 210000050),
            new AFValidSearchFilterItem(AFSearchFilter.PlugIn, 2900050),
            new AFValidSearchFilterItem(AFSearchFilter.PlugInName, 2900050),
            new AFValidSearchFilterItem(AFSearchFilter.Sandbox, 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.SortField, 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.SortOrder, 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.Target, 2800050),
            new AFValidSearchFilterItem(AFSearchFilter.TargetName, 2900000),
        };

        /// <summary>
        /// GetObjectFields passes this dictionary with ValidObjectFields, together with the fixed
        /// number 2900000.
        /// </summary>
        private static readonly IDictionary<int, ICollection<string>> ValidObjectFieldsCache = new Dictionary<int, ICollection<string>>();

        /// <summary>
        /// ClientMapFieldTokenToValue has no case for OwnerName, SecurityString or SecurityToken,
        /// so those fields come back as null. CreationDate always maps to AFTime.MinValue.
        /// </summary>
        private static readonly List<AFValidObjectFieldItem> ValidObjectFields = new List<AFValidObjectFieldItem>()
        {
            new AFValidObjectFieldItem(AFObjectField.Categories, 2900000),
            new AFValidObjectFieldItem(AFObjectField.CreationDate, 2900000),
            new AFValidObjectFieldItem(AFObjectField.Description, 2900000),
            new AFValidObjectFieldItem(AFObjectField.ID, 2900000),
            new AFValidObjectFieldItem(AFObjectField.ModifyDate, 2900000),
            new AFValidObjectFieldItem(AFObjectField.Name, 2900000),
            new AFValidObjectFieldItem(AFObjectField.OwnerName, 210000050),
            new AFValidObjectFieldItem(AFObjectField.SecurityString, 210000000),
            new AFValidObjectFieldItem(AFObjectField.SecurityToken, 210000000),
            new AFValidObjectFieldItem(AFObjectField.Target, 2900000),
            new AFValidObjectFieldItem(AFObjectField.TargetID, 2900000),
        };
    }
}
