using System.Windows.Controls;

namespace OSIsoft.PINotifications.Formatting.UI
{
    /// <summary>
    /// Names the file attribute that an attached file is stored in; bound to a NameAttributeViewModel.
    /// </summary>
    public partial class NameAttributeControl : UserControl
    {
        public NameAttributeControl()
        {
            InitializeComponent();
        }
    }
}
