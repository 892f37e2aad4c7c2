/*
 * Lazily builds one multiple-filter criteria for analysis searches, pairing the analysis search
 * item type with analysis searches and their configuration view model, and hands the same cached
 * object to every later caller.
 */
using OSIsoft.AN.Management.Searching.Analysis;
using OSIsoft.AN.WCF;

namespace OSIsoft.AN.Management
{
  /// <summary>
  /// Analysis Multiple Filters for Searching Functionality
  /// </summary>
  internal class ANAnalysisMultipleFilterCriteria
    {
    private static ANMultipleFilterCriteria _instance;

    public static IANFilterCriteria Instance
    {
      get
      {
        if (_instance == null)
        {
          // Runs only on the first read; later reads reuse this object.
          _instance = new ANMultipleFilterCriteria(ANSearchItemType.Analysis, new ANAnalysisSearches(),
                new ANAnalysisSearchConfigurationViewModel());

        }
        return _instance;
      }
    }
  }
}
