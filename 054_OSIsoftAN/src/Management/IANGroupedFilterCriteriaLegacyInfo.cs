/*
 * Exposes one read-only flag, SelectedFilterGroupCountIsFromBelowAF27, for grouped filter
 * criteria.
 */
namespace OSIsoft.AN.Management
{
    internal interface IANGroupedFilterCriteriaLegacyInfo
    {
        bool SelectedFilterGroupCountIsFromBelowAF27 { get; }
    }
}
