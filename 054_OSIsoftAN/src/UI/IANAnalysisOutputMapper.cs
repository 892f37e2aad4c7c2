/*
 * Maps an untyped output object onto a viewable analysis.
 */
namespace OSIsoft.AN.UI
{
    internal interface IANAnalysisOutputMapper
    {
        void MapOutput(IANAnalysisViewable analysis, object output);
    }
}
