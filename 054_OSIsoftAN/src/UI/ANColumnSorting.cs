using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Provides a utility to perform collection sorting via associating <see cref="ColumnSortingBehavior"/> with a <see cref="GridViewColumnHeader"/> instance.
    /// </summary>
    /// <example>
    /// &lt;ListView ui:ANColumnSorting.EnableSorting="True"&gt;
    ///    &lt;GridView&gt;
    ///       &lt;GridViewColumn&gt;
    ///          &lt;GridViewColumn.Header&gt;
    ///             &lt;GridViewColumnHeader ui:ANColumnSorting.SortDirection="{Binding Path=Name.SortDirection, Mode=OneWay}"&gt;
    ///                &lt;GridViewColumnHeader.ContextMenu&gt;
    ///                   &lt;ContextMenu&gt;
    ///                      &lt;MenuItem Header="Sort Ascending"   IsEnabled="{Binding Path=Name.IsSortable}" Click="SortAscendingMenuItem_Click" /&gt;
    ///                      &lt;MenuItem Header="Sort Descending"  IsEnabled="{Binding Path=Name.IsSortable}" Click="SortDescendingMenuItem_Click" /&gt;
    ///                   &lt;/ContextMenu&gt;
    ///                &lt;/GridViewColumnHeader.ContextMenu&gt;
    ///             &lt;/GridViewColumnHeader&gt;
    ///          &lt;/GridViewColumn.Header&gt;
    ///       &lt;/GridViewColumn&gt;
    ///    &lt;/GridView&gt;
    /// &lt;/ListView&gt;
    /// </example>
    internal static class ANColumnSorting
    {
        /// <summary>
        /// Identifies the ColumnSortingBehavior attached property.
        /// </summary>
        public static readonly DependencyProperty ColumnSortingBehaviorProperty =
            DependencyProperty.RegisterAttached("ColumnSortingBehavior", typeof(ColumnSortingBehavior), typeof(ANColumnSorting),
                                                new PropertyMetadata(null));

        /// <summary>
        /// Identifies the EnableSorting attached property.
        /// </summary>
        public static readonly DependencyProperty EnableSortingProperty =
            DependencyProperty.RegisterAttached("EnableSorting", typeof(bool), typeof(ANColumnSorting),
                                                new PropertyMetadata(false, EnableSortingPropertyChanged));

        /// <summary>
        /// Identifies the SortDirection attached property.
        /// </summary>
        public static readonly DependencyProperty SortDirectionProperty =
            DependencyProperty.RegisterAttached("SortDirection", typeof(ANColumnSortDirection), typeof(ANColumnSorting),
                                                new FrameworkPropertyMetadata(ANColumnSortDirection.NotSorted, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Gets the value of the ColumnSortingBehavior attached property for a specified <see cref="DependencyObject" />.
        /// </summary>
        /// <param name="obj">The object from which the property value is read.</param>
        /// <returns>The column sorting behavior of the specified object.</returns>
        public static ColumnSortingBehavior GetColumnSortingBehavior(DependencyObject obj)
        {
            return (ColumnSortingBehavior)obj.GetValue(ColumnSortingBehaviorProperty);
        }

        /// <summary>
        /// Sets the value of the ColumnSortingBehavior attached property for a specified <see cref="DependencyObject" />.
        /// </summary>
        /// <param name="obj">The object to which the property value is written.</param>
        /// <param name="value">The needed behavior.</param>
        public static void SetColumnSortingBehavior(DependencyObject obj, ColumnSortingBehavior value)
        {
            obj.SetValue(ColumnSortingBehaviorProperty, value);
        }

        /// <summary>
        /// Gets the value of the EnableSorting attached property for a specified <see cref="DependencyObject" />.
        /// </summary>
        /// <param name="obj">The object from which the property value is read.</param>
        /// <returns>Whether sorting is enabled.</returns>
        public static bool GetEnableSorting(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableSortingProperty);
        }

        /// <summary>
        /// Sets the value of the EnableSorting attached property for a specified <see cref="DependencyObject" />.
        /// </summary>
        /// <param name="obj">The object to which the property value is written.</param>
        /// <param name="value">The needed value.</param>
        public static void SetEnableSorting(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableSortingProperty, value);
        }

        /// <summary>
        /// Called when the <see cref="EnableSortingProperty"/> attached property changes.
        /// </summary>
        /// <param name="obj">The object which has changed its property.</param>
        /// <param name="args">The event arguments.</param>
        public static void EnableSortingPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Only a ListView can opt in; setting this on any other element has no effect.
            ListView listView = obj as ListView;
            if (listView == null)
            {
                return;
            }

            bool oldValue = (bool)args.OldValue;
            bool newValue = (bool)args.NewValue;
            // The handler is attached only on a false-to-true change and detached only on
            // true-to-false, so repeated sets of the same value never add it twice.
            if (!oldValue && newValue)
            {
                // Click bubbles from every button inside the ListView, not only column headers, so
                // all such clicks reach ColumnHeader_Click.
                listView.AddHandler(Button.ClickEvent, new RoutedEventHandler(ColumnHeader_Click));
            }
            else if (oldValue && !newValue)
            {
                // The newly created delegate still removes the attached one, because delegates to
                // the same static method compare equal.
                listView.RemoveHandler(Button.ClickEvent, new RoutedEventHandler(ColumnHeader_Click));
            }
        }

        /// <summary>
        /// Processes the Click event for the <see cref="GridViewColumnHeader"/> instance.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="args">A <see cref="RoutedEventArgs"/> that contains the event data.</param>
        public static void ColumnHeader_Click(object sender, RoutedEventArgs args)
        {
            // This is set before the header check, so clicks from any button inside the list stop
            // bubbling at the ListView.
            args.Handled = true;
            GridViewColumnHeader header = args.OriginalSource as GridViewColumnHeader;
            if (header == null)
            {
                return;
            }

            ListView listView = ANUIHelper.GetVisualParent<ListView>(header);
            // Headers without a behavior are treated as not sortable and are ignored.
            ColumnSortingBehavior behavior = (ColumnSortingBehavior)header.GetValue(ColumnSortingBehaviorProperty);

            if (behavior != null)
            {
                // The default view must be a ListCollectionView, as it is for IList sources. Any
                // other ItemsSource makes this cast throw.
                ListCollectionView viewSource = (ListCollectionView) CollectionViewSource.GetDefaultView(listView.ItemsSource);
                behavior.Sort(viewSource, header);
            }
        }

        /// <summary>
        /// Gets the value of the SortDirection attached property for a specified <see cref="GridViewColumnHeader" />.
        /// </summary>
        /// <param name="obj">The object from which the property value is read.</param>
        /// <returns>The sort direction.</returns>
        public static ANColumnSortDirection GetSortDirection(DependencyObject obj)
        {
            return (ANColumnSortDirection)obj.GetValue(SortDirectionProperty);
        }

        /// <summary>
        /// Sets the value of the SortDirection attached property for a specified <see cref="GridViewColumnHeader" />.
        /// </summary>
        /// <param name="obj">The object from which the property value is written.</param>
        /// <param name="value">The needed value.</param>
        public static void SetSortDirection(DependencyObject obj, ANColumnSortDirection value)
        {
            obj.SetValue(SortDirectionProperty, value);
        }
    }
}
