using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using OSIsoft.AF.Analysis.AnalysisRule;
using OSIsoft.AN.Telemetry;
using OSIsoft.AN.UI;

namespace OSIsoft.AN.Aggregation
{
    /// <summary>
    /// Interaction logic for ANRollupAttributeList.xaml
    /// </summary>
    public partial class ANRollupAttributeList : UserControl
    {
        public ANRollupAttributeList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defines DependencyProperty for AttributeListGroups.
        /// </summary>
        public static readonly DependencyProperty AttributeListGroupsProperty =
            DependencyProperty.Register
            (
                  "AttributeListGroups"
                , typeof(AttributeListGroupsViewModel)
                , typeof(ANRollupAttributeList)
                , new FrameworkPropertyMetadata(new AttributeListGroupsViewModel(showChildren : true))
            );

        /// <summary>
        /// Gets or sets the AttributeListGroups for the Attribute List Control
        /// </summary>
        internal AttributeListGroupsViewModel AttributeListGroups
        {
            get
            {
                // The default value in this metadata is a single instance, shared by every control
                // that never sets the property.
                return (AttributeListGroupsViewModel)GetValue(AttributeListGroupsProperty);
            }

            set
            {
                SetValue(AttributeListGroupsProperty, value);
            }
        }

        /// <summary>
        /// Defines DependencyProperty for ShowGroupsForSingleElement.
        /// </summary>
        public static readonly DependencyProperty ShowGroupsForSingleElementProperty =
            DependencyProperty.Register
            (
                  "ShowGroupsForSingleElement"
                , typeof(bool?)
                , typeof(ANRollupAttributeList)
                , new FrameworkPropertyMetadata((bool?)false, ShowGroupsForSingleElementPropertyChanged)
            );

        /// <summary>
        /// Groups offered when only a single element is shown.
        /// </summary>
        private static readonly AttributeListGroupsViewModel SingleElementGroups = new AttributeListGroupsViewModel(false);

        /// <summary>
        /// Groups offered when the element's children are included.
        /// </summary>
        private static readonly AttributeListGroupsViewModel ChildrenElementGroups = new AttributeListGroupsViewModel(true);

        /// <summary>
        /// Gets or sets whether to show groups for single element or include elements children
        /// </summary>
        internal bool ShowGroupsForSingleElement
        {
            get
            {
                // The property is typed bool?, so a stored null is read as false, which selects
                // the groups that include children.
                return (bool?)GetValue(ShowGroupsForSingleElementProperty) ?? false;
            }

            set
            {
                SetValue(ShowGroupsForSingleElementProperty, value);
            }
        }

        /// <summary>
        /// Refresh attributes grouping
        /// </summary>
        internal void RefreshGrouping()
        {
            // Both group sets are static, so every instance of this control shows the same group
            // view models.
            if(ShowGroupsForSingleElement)
            {
                _groupsComboBox.ItemsSource = SingleElementGroups;
                return;
            }
            _groupsComboBox.ItemsSource = ChildrenElementGroups;
        }

        /// <summary>
        /// Refresh attributes list
        /// </summary>
        internal void RefreshAttributes()
        {
            _attributeList.RefreshView();
        }

        /// <summary>
        /// ShowGroupsForSingleElement dependency changed event handler
        /// </summary>
        /// <param name="d">Dependency object</param>
        /// <param name="e">Dependency property changed event args</param>
        private static void ShowGroupsForSingleElementPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == e.OldValue)
            {
                return;
            }

            ANRollupAttributeList attribueList;

            if ((attribueList = (d as ANRollupAttributeList)) == null)
            {
                return;
            }

            // The group options are swapped first, then the attribute list view is refreshed.
            attribueList.RefreshGrouping();
            attribueList.RefreshAttributes();
        }

        /// <summary>
        /// Groups combo box for sample child element selection changed event handler
        /// </summary>
        /// <param name="sender">Object that sends event</param>
        /// <param name="e">Selection changed event args</param>
        private void GroupsComboBoxForSampleChildElement_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RollupCriteriaViewModel criteriaViewModel = this.DataContext as RollupCriteriaViewModel;
            ComboBox ceComboBox = sender as ComboBox;

            // The provider is rebuilt only when rolling up from children's attributes and a sample
            // child is actually selected. A cleared selection leaves the provider and the selected
            // attributes as they are.
            if (ceComboBox != null
             && criteriaViewModel != null
             && criteriaViewModel.RollupFromChildrenAttributes
             && ceComboBox.SelectedItem != null)
            {
                // The provider is updated before the selected attributes are refreshed, so the
                // refresh reads attributes from the newly chosen child.
                criteriaViewModel.UpdateAttributesProvider();
                criteriaViewModel.RefreshSelectedAttributes();
            }
        }

        /// <summary>
        /// Groups combo box selection changed event handler
        /// </summary>
        /// <param name="sender">Object that sends event</param>
        /// <param name="e">Selection changed event args</param>
        private void GroupsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = e.Source as ComboBox;
            if (comboBox == null)
            {
                return;
            }

            GroupItemViewModel selectedGroupItem = comboBox.SelectedItem as GroupItemViewModel;
            // Anything that is not a group item, including a cleared selection, sets the groups
            // box back to its first entry. That raises SelectionChanged again if the index
            // changes.
            if (selectedGroupItem == null)
            {
                _groupsComboBox.SelectedIndex = 0;
                return;
            }

            // Trace user action ONLY IF the event is caused by Selection change action (NOT by Data context changed)
            if (comboBox.IsDropDownOpen)
            {
                // i.e. Log group by for telemetry
                RollupTraceAction traceAction = RollupTraceAction.RollupEditor_GroupBy_None_Select; // Default
                // A property path not listed here keeps the None action, so it is logged as no
                // grouping.
                switch(selectedGroupItem.PropertyName)
                {
                    case "Attribute.Name":
                         traceAction = RollupTraceAction.RollupEditor_GroupBy_AttributeName_Select;
                         break;
                     case "Attribute.Categories":
                         traceAction = RollupTraceAction.RollupEditor_GroupBy_AttributeCategory_Select;
                         break;
                    case "Attribute.Parent.Name":
                         traceAction = RollupTraceAction.RollupEditor_GroupBy_AttributeParentElement_Select;
                         break;
                   }
                   ANTelemetryTrace.TraceUserActionData(traceAction.ToString(), RollupTraceActionSource.ConfigurationUI_ComboBox.ToString());
            }
        }

        /// <summary>
        /// Attribute list data context changed event handler
        /// </summary>
        /// <param name="sender">Object that sends event</param>
        /// <param name="e">DependencyPropertyChanged event args</param>
        private void ANRollupAttributeList_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a RollupCriteriaViewModel triggers a refresh. A null or different data context
            // leaves the current grouping and list unchanged.
            if (!(e.NewValue is RollupCriteriaViewModel))
            {
                return;
            }
            RefreshGrouping();
            RefreshAttributes();
        }

        private void GroupsComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            AttributeListGroupsViewModel attributeListGroups = _groupsComboBox.ItemsSource as AttributeListGroupsViewModel;
            if (attributeListGroups != null && attributeListGroups.Count > 0)
            {
                // The first group is preselected when the box loads. An empty or differently typed
                // items source leaves the selection untouched.
                _groupsComboBox.SelectedItem = attributeListGroups[0];
            }
        }
    }
}
