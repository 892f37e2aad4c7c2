using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// The overlay the search view (ANSearchView.xaml) shows its modal configuration views in; the
    /// filter criteria hide it when a modal view closes (ANMultipleFilterCriteria).
    /// </summary>
    public class ModalOverlayControl : UserControl
    {
    }
}
