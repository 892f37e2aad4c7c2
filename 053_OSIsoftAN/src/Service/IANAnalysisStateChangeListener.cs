namespace OSIsoft.AN.Service
{
    using OSIsoft.AN.WCF;

    /// <summary>
    /// A listener that the service status object polls for the analysis state the analysis
    /// service reports; listeners are grouped for bulk queries by their bulk operations.
    /// </summary>
    internal interface IANAnalysisStateChangeListener : IANObjectStateChangeListener<ANAnalysisState>, IBulkable<IANBulkStatusQuery>
    {
    }
}
