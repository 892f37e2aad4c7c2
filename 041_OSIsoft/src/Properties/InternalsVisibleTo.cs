using System.Runtime.CompilerServices;

// The SQC rule (037) builds its editor on this assembly's analytics view models (ANVariableViewModel...).
[assembly: InternalsVisibleTo("OSIsoft.AF.Analysis.AnalysisRule.SQC")]
