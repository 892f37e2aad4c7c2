using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// The preview dialog's start and end time pickers (ANPreviewResultsView.xaml); the times
    /// themselves are bound on the view model, the picker is the plain control that hosts them.
    /// </summary>
    public class ANDateTimePicker : UserControl
    {
    }
}
