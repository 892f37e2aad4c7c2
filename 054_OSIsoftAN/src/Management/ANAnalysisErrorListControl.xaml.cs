using System.Windows;

namespace OSIsoft.AN.Management
{
    /// <summary>
    /// The view displaying error count and detail information specifically about Analyses.
    /// Search Analyses with error is supported by this control.
    /// </summary>
    public partial class ANAnalysisErrorListControl
    {
        /// <summary>
        /// Initialize a <c>ANAnalysisErrorListControl</c> instance.
        /// </summary>
        public ANAnalysisErrorListControl()
        {
            // Builds the markup, including the analysisErrorListBox that the rest of the control
            // relies on.
            InitializeComponent();
        }        
    }
}
