namespace OSIsoft.PISymbols.DataAccess
{
    /// <summary>
    /// The kind of analysis run over a result's data.
    /// </summary>
    public enum AnalysisType
    {
        None,
        Regression,
        Summary
    }
}
