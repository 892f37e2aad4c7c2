using OSIsoft.AF;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// A time rule plug-in offered in the analysis criteria (AnalysisModeCriteriaViewModel.SupportedTimeRulePlugIns).
    /// </summary>
    public class AFPlugInViewModel : ViewModelBase
    {
        public AFPlugInViewModel(AFPlugIn plugIn)
        {
            PlugIn = plugIn;
        }

        public AFPlugIn PlugIn { get; }

        public override string ToString()
        {
            return PlugIn.Name;
        }
    }
}
