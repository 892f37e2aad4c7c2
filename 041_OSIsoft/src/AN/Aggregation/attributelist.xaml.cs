/*
 * A WPF control that lists attributes in groups and remembers whether each group's expander is
 * open, even when group items are rebuilt. The AttributeListGrouping property's change callback
 * passes the grouping to the AttributeListCollectionView created in the constructor, and
 * DataContext changes replace that view's Source. Expander Loaded and Expanded/Collapsed handlers
 * read and write a dictionary keyed by grouping name, group name and DataContextFullPath. The
 * expand-all and collapse-all commands overwrite that dictionary for the current groups and
 * refresh the view, so rebuilt expanders read the new states when they load. When the list view
 * loads, each column is widened toward its DesiredProportion share of the available width.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Generic;

namespace OSIsoft.AN.Aggregation
{
    /// <summary>
    /// Display a list of attributes
    /// </summary>
    internal partial class AttributeList : UserControl
    {
        /// <summary>
        /// Maps a key from GetGroupKey to whether that group's expander is open; entries are added
        /// or overwritten but never removed.
        /// </summary>
        private Dictionary<string, bool> _expandedStateDictionary = new Dictionary<string, bool>();

        #region Constructors

        /// <summary>
        /// Constructs an AttributeList instance.
        /// </summary>
        public AttributeList() : base()
        {
            InitializeComponent();

            // The view starts from the DataContext present at construction; later changes reach it
            // through AttributeList_UserControlDataContextChanged.
            CollectionView = new AttributeListCollectionView(DataContext);

            // The command parameter is ignored; running the command marks every current group
            // expanded.
            ExpandAllListItem = new ANCommand(null, (notUsed) =>
            {
                ChangeStateForAll(true);
            }
            );

            // Same as ExpandAllListItem, but stores false for every current group.
            CollapseAllListItem = new ANCommand(null, (notUsed) =>
            {
                ChangeStateForAll(false);
            }
            );
        }
        #endregion

        #region Attached 
        /// <summary>
        ///  Represents a custom FrameworkPropertyMetadata for Attribute List's column headers' DesiredProportion attached property in order to set the width of the column properly.
        /// </summary>
        public static readonly DependencyProperty DesiredProportionProperty = DependencyProperty.RegisterAttached("DesiredProportion", typeof(double), typeof(AttributeList), new FrameworkPropertyMetadata(Double.NaN));
            
        /// <summary>
        /// A helper static function to set DesiredProportion to a Dependency Object's Attached Property.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="value"></param>
        public static void SetDesiredProportion(DependencyObject element, double value)
        {
            element.SetValue(DesiredProportionProperty, value);
        }

        /// <summary>
        /// A helper static function to get DesiredProportion of a Dependency Object's Attached Property.
        /// </summary>
        /// <param name="element"></param>
        public static double GetDesiredProportion(DependencyObject element)
        {
            // Returns NaN when the property was never set on the element, which ListView_Loaded
            // carries into the column width.
            return (double)element.GetValue(DesiredProportionProperty);
        }
        #endregion
        
        #region Properties
        #region DataContextFullPath property

        /// <summary>
        /// No change callback; the value only matters as the last part of each group key, so lists
        /// for different paths keep separate expander states.
        /// </summary>
        public static readonly DependencyProperty DataContextFullPathProperty = DependencyProperty.Register("DataContextFullPath", typeof(string), typeof(AttributeList),
            new FrameworkPropertyMetadata((PropertyChangedCallback)null));
        
        /// <summary>
        /// Gets or sets the full path of the DataContext.
        /// </summary>
        public string DataContextFullPath
        {
            get
            {
                return (string)GetValue(DataContextFullPathProperty);
            }
            set
            {
                SetValue(DataContextFullPathProperty, value);
            }
        }

        #endregion

        #region ReadOnly CollectionView property
        /// <summary>
        /// The key stays private, so only this class can assign CollectionView through the internal
        /// setter.
        /// </summary>
        private static readonly DependencyPropertyKey CollectionViewPropertyKey = DependencyProperty.RegisterReadOnly("CollectionView", typeof(AttributeListCollectionView), typeof(AttributeList),
            new FrameworkPropertyMetadata((PropertyChangedCallback)null));

        public static readonly DependencyProperty CollectionViewProperty = CollectionViewPropertyKey.DependencyProperty;

        /// <summary>
        /// This is a read only dependency property exposing the control's collection view for XAML scenarios.
        /// </summary>
        public AttributeListCollectionView CollectionView
        {
            get
            {
                return GetValue(CollectionViewProperty) as AttributeListCollectionView;
            }
            internal set
            {
                SetValue(CollectionViewPropertyKey, value);
            }
        }
        #endregion

        #region AttributeListGrouping property

        public static readonly DependencyProperty AttributeListGroupingProperty = DependencyProperty.Register("AttributeListGrouping", typeof(GroupItemViewModel), typeof(AttributeList),
            new FrameworkPropertyMetadata
                (
                    default(GroupItemViewModel),
                    new PropertyChangedCallback(GroupingSelectionChanged)
                )
            );
            
        /// <summary>
        /// Property change call back function that is invoked when a new selection of a grouping is sent in.
        /// </summary>
        private static void GroupingSelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AttributeList control = d as AttributeList; 
            // A null new value fails the type test, so clearing the grouping leaves the view's
            // existing grouping in place.
            if (control != null && e.NewValue is GroupItemViewModel && (e.OldValue != e.NewValue))
            {
               control.UpdateGrouping(e.NewValue as GroupItemViewModel);                                                          
            }
        }

        /// <summary>
        /// Sets the actual grouping based on the data grid grouping model object.
        /// </summary>
        internal void UpdateGrouping(GroupItemViewModel groupingModel)
        {
            if (CollectionView != null)
            {
                CollectionView.Grouping = groupingModel;
            }
        }

        /// <summary>
        /// Gets or sets the current grouping key.
        /// </summary>
        public GroupItemViewModel AttributeListGrouping
        {
            get { return (GroupItemViewModel)GetValue(AttributeListGroupingProperty); }
            set { SetValue(AttributeListGroupingProperty, value); }
        }
        #endregion
        public ICommand ExpandAllListItem { get; private set; }

        public ICommand CollapseAllListItem { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Refreshes the view of the collection.
        /// </summary>
        public void RefreshView()
        {
            // Both checks are needed because the view object may exist before its underlying View
            // does.
            if (CollectionView != null && CollectionView.View != null)
            {
                CollectionView.View.Refresh();
            }
        }

        private void AttributeList_UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (CollectionView != null)
            {
                // A DataContext change swaps the items without touching the stored expander
                // states.
                CollectionView.Source = e.NewValue;
            }
        }

        private void AttributeList_ExpanderLoaded(object sender, RoutedEventArgs e)
        {
            Expander expander = sender as Expander;
            if (expander == null)
            {
                return;
            }

            CollectionViewGroup group = expander.DataContext as CollectionViewGroup;
            if (group == null)
            {
                return;
            }

            // On a miss TryGetValue leaves isExpanded false, and that false is stored, so a group
            // seen for the first time starts collapsed.
            string key = GetGroupKey(group.Name);
            bool isExpanded = false;
            if (!_expandedStateDictionary.TryGetValue(key, out isExpanded))
            {
                _expandedStateDictionary.Add(key, isExpanded);
            }
            expander.IsExpanded = isExpanded;
        }

        private void AttributeList_ExpandedCollapsed(object sender, RoutedEventArgs e)
        {
            Expander expander = sender as Expander;
            if (expander == null)
            {
                return;
            }

            // Both Expanded and Collapsed land here, so the stored state follows every user
            // toggle.
            UpdateExpandedStateDictionary(expander);
        }

        private void UpdateExpandedStateDictionary(Expander expander)
        {
            bool isExpanded = expander.IsExpanded;
            CollectionViewGroup group = expander.DataContext as CollectionViewGroup;
            if (group == null)
            {
                return;
            }

            // The key uses the current grouping and path, so the same group name under another
            // grouping or path gets its own entry.
            string key = GetGroupKey(group.Name);
            _expandedStateDictionary[key] = isExpanded;
        }

        private void ListView_Loaded(object sender, RoutedEventArgs e)
        {
            ListView listView = sender as ListView;
            if (listView == null)
            {
                return;
            }

            GridView gridView = listView.View as GridView;
            if (gridView == null)
            {
                return;
            }

            // The scroll viewer inside the template's first child border is preferred because its
            // width can differ from the list view's own width.
            double availableWidth = listView.ActualWidth;
            if (VisualTreeHelper.GetChildrenCount(listView) > 0)
            {
                Decorator border = VisualTreeHelper.GetChild(listView, 0) as Decorator;
                if (border != null && border.Child is ScrollViewer)
                {
                    availableWidth = (border.Child as ScrollViewer).ActualWidth;
                }
            }
            // A fixed 10 units are held back from the width shared among the columns.
            availableWidth -= 10d;

            // Example: available width 410 becomes 400; a column with proportion 0.25 wants 100,
            // so a width of 80 grows to 100 and a width of 120 stays. Columns are only ever
            // widened.
            foreach (GridViewColumn column in gridView.Columns)
            {
                double desiredWidth = GetDesiredProportion(column) * availableWidth;
                if (desiredWidth < 0d)
                {
                    // A negative proportion stops the loop, so later columns are left as they are.
                    return;
                }

                double currentWidth = double.IsNaN(column.Width) ? 0d : column.Width;
                // With no proportion set, desiredWidth is NaN, the comparison is false, and the
                // column width becomes NaN.
                column.Width = currentWidth > desiredWidth ? currentWidth : desiredWidth;
            }
        }

        private void ChangeStateForAll(bool expand)
        {
            if (CollectionView != null && CollectionView.View != null)
            {
                // Only groups currently in the view are updated; stored states for other groups
                // stay as they were.
                IEnumerable<object> groups = CollectionView.Groups;
                if (groups == null)
                {
                    return;
                }

                foreach (CollectionViewGroup group in groups)
                {
                    if (group != null)
                    {
                        string key = GetGroupKey(group.Name);
                        _expandedStateDictionary[key] = expand;
                    }
                }

                // Refreshing rebuilds the groups so their expanders load again and apply the new
                // states.
                RefreshView();
            }
        }

        private string GetGroupKey(object groupName)
        {
            GroupItemViewModel grouping = AttributeListGrouping;
            string groupingName = grouping == null ? string.Empty : grouping.DisplayName;
            string fullPath = DataContextFullPath;
            // Example: grouping "Category", group "Temperature" and path "Plant/Unit1" give
            // "Category:Temperature:Plant/Unit1"; a null group name or path adds nothing between
            // the colons.
            return string.Concat(groupingName, ":", groupName, ":", fullPath) ?? string.Empty;
        }

        #endregion
    }
}
