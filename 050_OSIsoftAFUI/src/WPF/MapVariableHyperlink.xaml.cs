using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace OSIsoft.AF.UI.WPF
{
    /// <summary>
    /// Interaction logic for MapVariableHyperlink.xaml
    /// </summary>
    public partial class MapVariableHyperlink : UserControl
    {
        public MapVariableHyperlink()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Identifies the <see cref="NoMappingDisplayText"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty NoMappingDisplayTextProperty = DependencyProperty.Register
        (
            "NoMappingDisplayText",
            typeof(string),
            typeof(MapVariableHyperlink),
            new PropertyMetadata("not configured")
        );

        /// <summary>
        /// Identifies the <see cref="DefaultTextColor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DefaultTextColorProperty = DependencyProperty.Register
        (
            "DefaultTextColor",
            typeof(Brush),
            typeof(MapVariableHyperlink),
            new PropertyMetadata(Brushes.Red)
        );

        /// <summary>
        /// Identifies the <see cref="InvalidMappingTextColor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty InvalidMappingTextColorProperty = DependencyProperty.Register
        (
            "InvalidMappingTextColor",
            typeof(Brush),
            typeof(MapVariableHyperlink),
            new PropertyMetadata(Brushes.Red)
        );

        /// <summary>
        /// Identifies the <see cref="ValidMappingTextColor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ValidMappingTextColorProperty = DependencyProperty.Register
        (
            "ValidMappingTextColor",
            typeof(Brush),
            typeof(MapVariableHyperlink),
            new PropertyMetadata(Brushes.Blue)
        );

        /// <summary>
        /// The brush used for the variable text by default.
        /// </summary>
        public Brush DefaultTextColor
        {
            // The toggle button's text is bound to this brush.
            get { return (Brush)GetValue(DefaultTextColorProperty); }
            set { SetValue(DefaultTextColorProperty, value); }
        }

        /// <summary>
        /// The brush used for the variable text when its mapping is invalid.
        /// </summary>
        public Brush InvalidMappingTextColor
        {
            // Defaults to red, the same as DefaultTextColor.
            get { return (Brush)GetValue(InvalidMappingTextColorProperty); }
            set { SetValue(InvalidMappingTextColorProperty, value); }
        }

        /// <summary>
        /// The brush used for the variable text when its mapping is valid.
        /// </summary>
        public Brush ValidMappingTextColor
        {
            // Defaults to blue.
            get { return (Brush)GetValue(ValidMappingTextColorProperty); }
            set { SetValue(ValidMappingTextColorProperty, value); }
        }

        /// <summary>
        /// The text displayed when the variable has no mapping.
        /// </summary>
        public string NoMappingDisplayText
        {
            // Defaults to "not configured".
            get { return (string)GetValue(NoMappingDisplayTextProperty); }
            set { SetValue(NoMappingDisplayTextProperty, value); }
        }

        private void NewAttributeHyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Marked handled first so the click does not reach handlers further up the tree.
            e.Handled = true;
            // Does nothing when the DataContext is not a VariableViewModel.
            VariableViewModel viewModel = this.DataContext as VariableViewModel;
            if (viewModel != null)
            {
                viewModel.CreateNewOutputOnTarget(false);
            }
        }

        private void attributeListView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource is the element actually hit, often a child inside a list item. That
            // child inherits the item's DataContext, which carries the attribute view model.
            FrameworkElement source = e.OriginalSource as FrameworkElement;
            if (source != null)
            {
                ValidatedAttributeViewModel attribute = source.DataContext as ValidatedAttributeViewModel;
                // Invalid attributes cannot be selected
                if (attribute != null && !attribute.ValidationResult.IsValid)
                {
                    // Handling the preview event keeps the ListView from processing the press, so
                    // the invalid item is not selected.
                    e.Handled = true;
                }
            }
        }
    }
}
