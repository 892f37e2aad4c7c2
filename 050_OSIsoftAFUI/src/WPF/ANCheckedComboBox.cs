/*
 * Builds a WPF ComboBox whose items are drawn as check boxes from a template made in code.
 * Toggling a box adds or removes its data item in the CheckedItems list and refreshes the
 * displayed Text. Each box reads its starting state from CheckedItems when it loads, and assigning
 * a new list through the dependency property rewrites the text, so that list is the one shared
 * state.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// A drop-down that lists the items of its ItemsSource each with a check box. The checked items are
    /// <see cref="CheckedItems"/>; the closed box shows them joined by ", ".
    /// </summary>
    public class ANCheckedComboBox : ComboBox
    {
        /// <summary>The CheckedItems dependency property.</summary>
        public static readonly DependencyProperty CheckedItemsProperty = DependencyProperty.Register(
            nameof(CheckedItems), typeof(IList), typeof(ANCheckedComboBox), new PropertyMetadata(null, (d, e) => ((ANCheckedComboBox)d).UpdateText()));

        public ANCheckedComboBox()
        {
            // Each instance gets its own collection; a default in the property metadata would be a
            // single object shared by every box.
            CheckedItems = new ObservableCollection<object>();
            // Editable and read-only together let Text show the joined list while the user cannot
            // type into it.
            IsEditable = true;
            IsReadOnly = true;
            ItemTemplate = CreateItemTemplate();
        }

        /// <summary>The checked items (a list the owner may give, e.g. its triggering inputs).</summary>
        public IList CheckedItems
        {
            get { return (IList)GetValue(CheckedItemsProperty); }
            // Only assigning a new list runs UpdateText; changes made elsewhere to the existing
            // list do not refresh the text.
            set { SetValue(CheckedItemsProperty, value); }
        }

        private DataTemplate CreateItemTemplate()
        {
            FrameworkElementFactory box = new FrameworkElementFactory(typeof(CheckBox));
            // An empty Binding binds to the DataContext, so each check box shows its own item.
            box.SetBinding(ContentControl.ContentProperty, new Binding());
            box.AddHandler(ToggleButton.CheckedEvent, new RoutedEventHandler(Item_CheckChanged));
            box.AddHandler(ToggleButton.UncheckedEvent, new RoutedEventHandler(Item_CheckChanged));
            // Loaded sets the starting check state, because the template has no binding to list
            // membership.
            box.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(Item_Loaded));
            return new DataTemplate { VisualTree = box };
        }

        private void Item_Loaded(object sender, RoutedEventArgs e)
        {
            CheckBox box = (CheckBox)sender;
            // Setting IsChecked to true here raises Checked and reaches Item_CheckChanged, where
            // the Contains test stops a duplicate add.
            box.IsChecked = CheckedItems != null && CheckedItems.Contains(box.DataContext);
        }

        private void Item_CheckChanged(object sender, RoutedEventArgs e)
        {
            CheckBox box = (CheckBox)sender;
            object item = box.DataContext;
            IList list = CheckedItems;
            // Without a list, the toggle stays only on the check box and the text is not updated.
            if (list == null)
                return;
            if (box.IsChecked == true && !list.Contains(item))
                list.Add(item);
            else if (box.IsChecked != true && list.Contains(item))
                list.Remove(item);
            UpdateText();
        }

        private void UpdateText()
        {
            IList list = CheckedItems;
            // Items are joined by their ToString text; for example, items A and B give "A, B", and
            // an empty list gives an empty string.
            Text = list == null ? string.Empty : string.Join(", ", list.Cast<object>());
        }
    }
}
