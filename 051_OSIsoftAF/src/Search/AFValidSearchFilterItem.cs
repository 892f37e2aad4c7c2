/*
 * Pairs a search filter with an int version, taken from a PISystemVersions value, for each entry
 * of a search's ValidFilters list.
 */
namespace OSIsoft.AF.Search
{
	internal struct AFValidSearchFilterItem
	{
		public AFSearchFilter Filter { get; set; }
		public int VersionImplemented { get; set; }

		public AFValidSearchFilterItem(AFSearchFilter filter, int version)
		{
			Filter = filter;
			VersionImplemented = version;
		}
	}
}
