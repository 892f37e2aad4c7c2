using System.Windows;

namespace OSIsoft.SMT.Buffering.PointErrors
{
    /// <summary>
    /// Interaction logic for PointErrorsWindow.xaml
    /// </summary>
    public partial class PointErrorsWindow : Window
    {
        /// <summary>
        /// The bindings need a DataContext exposing PointErrors and CloseCommand.
        /// </summary>
        public PointErrorsWindow()
        {
            InitializeComponent();
        }
    }
}
