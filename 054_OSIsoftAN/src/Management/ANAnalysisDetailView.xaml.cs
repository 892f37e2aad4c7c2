/*
 * Code-behind for the analysis detail view; it only loads its XAML.
 */
namespace OSIsoft.AN.Management
{
    internal partial class ANAnalysisDetailView
    {
        public ANAnalysisDetailView()
        {
            InitializeComponent();
        }
    }
}
