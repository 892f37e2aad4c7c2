namespace OSIsoft.AN.UI
{
    /// <summary>
    /// The view model of the advanced options dialog (ANAnalysisAdvancedOptions): the analysis or
    /// analysis template whose output time and recalculation options the dialog edits.
    /// </summary>
    internal class ANAnalysisAdvancedOptionsViewModel
    {
        public ANAnalysisAdvancedOptionsViewModel(IANAnalysisConfigurable dataContext)
        {
            DataContext = dataContext;
        }

        public IANAnalysisConfigurable DataContext { get; }
    }
}
