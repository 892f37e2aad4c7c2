using System.Runtime.CompilerServices;

// The performance equation rule (040) uses the engine's internal types.
[assembly: InternalsVisibleTo("OSIsoft.AF.Analysis.AnalysisRule.PerformanceEquation")]
[assembly: InternalsVisibleTo("PerformanceEquation.Tests")]
