/*
 * Two commands, one to enable and one to disable an analysis.
 */
namespace OSIsoft.AN.UI
{
    internal interface IANRunAnalysisCommands
    {
        ANCommand EnableAnalysis { get; }

        ANCommand DisableAnalysis { get; }
    }
}
