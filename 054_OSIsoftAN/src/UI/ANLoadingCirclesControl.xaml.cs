using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Interaction logic for ANLoadingCirclesControl.xaml
    /// </summary>
    internal partial class ANLoadingCirclesControl : UserControl
    {
        /// <summary>
        /// Control with no code-behind logic beyond loading its XAML.
        /// </summary>
        public ANLoadingCirclesControl()
        {
            InitializeComponent();
        }
    }
}
