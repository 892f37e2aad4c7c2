using System.Runtime.CompilerServices;

// The stand-in for the analysis service (stubs/AnalysisService) serves this library's internal
// service contract and runs recalculations with its calculation executor.
[assembly: InternalsVisibleTo("AnalysisServiceStandIn")]

// The analytics management UI (054) and the explorer's analyses plug-ins (006/008) use this
// library's internal service contract, search criteria and resources; AnalyticsUI.Tests drives them.
[assembly: InternalsVisibleTo("OSIsoft.AN.UI")]
[assembly: InternalsVisibleTo("OSIsoft.AN.Client")]
[assembly: InternalsVisibleTo("AnalyticsUI.Tests")]
