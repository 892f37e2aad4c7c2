using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// The recalculation dialog's content (ANRecalculationConfigurationDialog.xaml): shows the
    /// dialog's ANRecalculationConfigurationViewModel, which it gets as its DataContext.
    /// </summary>
    public class ANRecalculationConfigurationView : UserControl
    {
    }
}
