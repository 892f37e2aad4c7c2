namespace OSIsoft.AN.UI
{
    /// <summary>
    /// The analyses (or analysis templates) of one target, shown on its Analyses tab: the list with its selection,
    /// or the overlay when there is none to list, and the analysis service's connection status. The view cache
    /// finds it as the view of <see cref="ANAnalysesForTargetViewModel"/>.
    /// </summary>
    internal partial class ANAnalysesForTargetView : IANView<ANAnalysesForTargetViewModel>
    {
        public ANAnalysesForTargetView()
        {
            InitializeComponent();
        }

        public ANAnalysesForTargetViewModel ViewModel
        {
            get { return DataContext as ANAnalysesForTargetViewModel; }
            set { DataContext = value; }
        }
    }
}
