namespace OSIsoft.AN.UI
{
    /// <summary>
    /// The analysis rule editors a database's analyses share (one per database, ANDatabase.AnalysisRuleEditorCache).
    /// No code in this library reads a member of it yet: the analysis view models that take their
    /// rule editor from it are not in the code.
    /// </summary>
    internal class AnalysisRuleEditorCache
    {
    }
}
