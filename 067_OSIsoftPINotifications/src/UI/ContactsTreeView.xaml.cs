/*
 * Lets the user drag contact entries out of the contacts tree, and selects a dynamic endpoint in
 * the tree when a HideDynamicEndpointEditor message arrives. A drag packs either the item's AF
 * contact template or the virtual contact view model into a DataObject keyed by type, so a drop
 * target can tell the two apart. The event aggregator is looked up in the Loaded handler, so the
 * weakly referenced subscription exists only after the control has loaded.
 */
using OSIsoft.AF.Notification;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Interaction logic for ContactsTreeView.xaml
    /// </summary>
    public partial class ContactsTreeView : UserControl
    {
        /// <summary>
        /// Set in UserControl_Loaded; when no aggregator is found it stays null and no subscription
        /// is made.
        /// </summary>
        private IEventAggregator _eventAggregator;
        public ContactsTreeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on every mouse move while the left button is down; only the two contact view model
        /// types start a drag, and any other tree item is ignored.
        /// </summary>
        private void TreeViewItem_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            //Mouse LeftButton dragging
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var sourceTreeViewItem = sender as TreeViewItem;
                var vmContact = sourceTreeViewItem.DataContext as NotificationContactTemplateViewModel;
                var vmVirtualContact = sourceTreeViewItem.DataContext as VirtualNotificationContactTemplateViewModel;
                if (vmContact != null || vmVirtualContact != null)
                {
                    var sourceListViewPosition = e.GetPosition(null);
                    var dataPackage = new DataObject();

                    if (vmContact != null)
                    {
                        // A regular contact hands over its AF contact template, not its view
                        // model, keyed by the AFNotificationContactTemplate type.
                        dataPackage.SetData(typeof(AFNotificationContactTemplate), vmContact.ContactTemplate);
                    }
                    else
                    {
                        // A virtual contact hands over the view model itself, keyed by its own
                        // type.
                        dataPackage.SetData(typeof(VirtualNotificationContactTemplateViewModel), vmVirtualContact);
                    }
                    // DoDragDrop blocks until the drop finishes or is canceled, and only Copy is
                    // offered.
                    DragDrop.DoDragDrop(this, dataPackage, System.Windows.DragDropEffects.Copy);
                }
            }
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            _eventAggregator = EventAggregatorManager.GetEventAggregator(this);
            // Searches the top-level items for a DynamicEndpointsViewModel group, then searches
            // its children for a NotificationContactTemplateViewModel whose Name equals the
            // message's name, and selects that child's container.
            _eventAggregator?.Subscribe<HideDynamicEndpointEditor>((message) =>
            {
                foreach (var item in ContactsTree.ItemContainerGenerator.Items)
                {
                    if (item is DynamicEndpointsViewModel)
                    {
                        var dynamicEndpointsViewModel = ContactsTree.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                        foreach (var innerItem in dynamicEndpointsViewModel.ItemContainerGenerator.Items)
                        {
                            if (innerItem is NotificationContactTemplateViewModel dynamicEndpointViewModel && dynamicEndpointViewModel.Name == message.SelectedDynamicEndpointName)
                            {
                                // Makes sure containers exist for children added since the last
                                // layout pass, so the ContainerFromItem call below can find the
                                // new item.
                                dynamicEndpointsViewModel.UpdateLayout(); //if we create a dynamic endpoint we need to refresh the dynamic endpoints tree view
                                var treeItem = dynamicEndpointsViewModel.ItemContainerGenerator.ContainerFromItem(innerItem) as TreeViewItem;
                                treeItem.IsSelected = true;
                                return;
                            }
                        }
                        // Only the first DynamicEndpointsViewModel group is searched; if no child
                        // name matches, nothing is selected.
                        return;
                    }
                }

            }, ThreadOption.Default, ReferenceStrength.Weak);
        }

        /// <summary>
        /// Runs the button's command with a null parameter in the tunneling phase, before the tree
        /// item underneath handles the press.
        /// </summary>
        private void EditDynamicEndpointButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as Button)?.Command.Execute(null);
        }
    }
}
