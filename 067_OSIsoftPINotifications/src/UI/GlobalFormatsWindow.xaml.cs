using System.Windows;


namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Interaction logic for GlobalFormatsWindow.xaml
    /// </summary>
    public partial class GlobalFormatsWindow : Window
    {
        /// <summary>
        /// Editor content comes from DataContext through the window's ContentControl.
        /// </summary>
        public GlobalFormatsWindow()
        {
            InitializeComponent();
        }
    }
}
