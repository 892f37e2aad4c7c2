using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OSIsoft.PINotifications.Client;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Interaction logic for FormatsListControl.xaml
    /// </summary>
    public partial class FormatsListControl : UserControl
    {
        /// <summary>
        /// Set only from grid selection here; setting it elsewhere does not move the grid's
        /// selection.
        /// </summary>
        public static readonly DependencyProperty SelectedFormatProperty =
            DependencyProperty.Register("SelectedFormat", typeof(MessageFormatViewModel),
                typeof(FormatsListControl));

        public FormatsListControl()
        {
            InitializeComponent();
        }

        public MessageFormatViewModel SelectedFormat
        {
            set
            {
                SetValue(SelectedFormatProperty, value);
            }
            get
            {
                return (MessageFormatViewModel)GetValue(SelectedFormatProperty);
            }
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // AddedItems is empty when the selection is cleared, and SelectedFormat then keeps the
            // last format.
            if (e.AddedItems.Count > 0)
            {
                SelectedFormat = (MessageFormatViewModel)e.AddedItems[0];
                FormatsGrid.ScrollIntoView(e.AddedItems[0]);
            }
        }

        /// <summary>
        /// Given the type of this project for modular notifications, there is no 'floating
        /// toolbar' or the other features enabled by design.  All of that is removed from this
        /// element.
        /// </summary>
        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            ToolBar toolBar = sender as ToolBar;
            // These template part names depend on the ToolBar template in use. Missing parts leave
            // the toolbar unchanged.
            FrameworkElement overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
            if (overflowGrid != null)
            {
                overflowGrid.Visibility = Visibility.Collapsed;
            }

            FrameworkElement mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
            if (mainPanelBorder != null)
            {
                mainPanelBorder.Margin = new Thickness(0);
            }
        }


        /// <summary>
        /// Trap the normal IsDefault logic, and substitute the Notifications specific data for 
        /// explicit default
        /// </summary>
        private void CheckBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CheckBox isDefaultCheckBox = sender as CheckBox;
            MessageFormatViewModel checkBoxDataContext = isDefaultCheckBox.DataContext as MessageFormatViewModel;
            System.Collections.Generic.IEnumerable<MessageFormatViewModel> formats =
                FormatsGrid.ItemsSource as System.Collections.Generic.IEnumerable<MessageFormatViewModel>;

            // If ItemsSource is not a sequence of MessageFormatViewModel, other defaults are left
            // as they are.
            if (formats != null)
            {
                // The clicked row is excluded by Id, so clicking the current default clears it and
                // leaves no default. Only the first other default is cleared, which keeps the list
                // at one default only if it held at most one before.
                MessageFormatViewModel formerDefaultFormat = formats.FirstOrDefault(vm => vm.IsExplicitDefault && vm.Id != checkBoxDataContext.Id);

                if (formerDefaultFormat != null)
                {
                    formerDefaultFormat.IsExplicitDefault = false;
                }
            }

            // The checkbox binding is OneWay, so the view model is the only place the state
            // changes.
            checkBoxDataContext.IsExplicitDefault = !checkBoxDataContext.IsExplicitDefault;

            // Indicate we handled it, so that additional event processing does not occur
            e.Handled = true;
        }

        /// <summary>
        /// Fires on hide as well as show; only the show case scrolls.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (SelectedFormat == null)
            {
                return;
            }

            // See if this is due to a new visibility state
            if ((bool)(e.NewValue))
            {
                FormatsGrid.ScrollIntoView(SelectedFormat);               
            }
        }
    }
}
