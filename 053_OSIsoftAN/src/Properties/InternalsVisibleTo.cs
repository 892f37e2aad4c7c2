using System.Runtime.CompilerServices;

// The stand-in for the analysis service (stubs/AnalysisService) serves this library's internal
// service contract and runs recalculations with its calculation executor.
[assembly: InternalsVisibleTo("AnalysisServiceStandIn")]
