/*
 * Builds the root nodes of a contacts tree from the PI system's notification contact templates and
 * keeps parts of it current. Each folder and node is created lazily on first property read and
 * then cached, and ContactsNodes assembles them in a fixed order. The escalation, group and
 * delivery endpoint folders each filter the sorted template list, by contact type and delivery
 * channel, into a collection taken once. AF change notifications arrive in ReceiveWeakEvent, which
 * refreshes the current-user node or a matching search result when a template owned by that
 * contact changes.
 */
using OSIsoft.AF;
using OSIsoft.AF.Notification;
using OSIsoft.PINotifications.Internal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using OSIsoft.AN.UI.WPF;

namespace OSIsoft.PINotifications.UI
{
    public class ContactsTreeViewModel : ViewModelBase, IWeakEventListener
    {
        IPISystemExplorerContext _pseContext;
        PISystem _piSystem;
        /// <summary>
        /// Cached root list, built on the first read of ContactsNodes and never rebuilt, so later
        /// changes in dynamic endpoint support or in the current user's contact do not show up in
        /// it.
        /// </summary>
        IList<ITreeNodeViewModel> _contactsNodes;
        FolderViewModel _escalationTeamsFolder;
        FolderViewModel _groupsFolder;
        FolderViewModel _deliveryEndpointsFolder;
        DynamicEndpointsViewModel _dynamicEndpointsFolder;
        ContactsSearchViewModel _contactsSearchNode;
        CurrentUserContactViewModel _currentUserActiveDirectoryContactNode;

        public ContactsTreeViewModel(IPISystemExplorerContext pseContext)
        {
            _pseContext = pseContext;
            _piSystem = pseContext.PISystem;
            // Set before anything reads CurrentUserActiveDirectoryContactNode, which asks it for
            // the current contact; replacing it through the setter only has effect while that node
            // is still uncached.
            CurrentUserContactInfo = new CurrentAFContactInfo(_piSystem);
            // Subscribes this instance to the PI system's AF change notifications, which are
            // delivered to ReceiveWeakEvent.
            WeakEventManagerForAFChanges.AddListener(_piSystem, this);
        }

        public IEventAggregator EventAggregator
        {
            get
            {
                return _pseContext.EventAggregator;
            }
        }

        public IList<AFNotificationContactTemplate> NotificationContactTemplates
        {
            get
            {
                var notificationContactTemplates = _piSystem.NotificationContactTemplates;
                // Sort runs on every read, so each folder getter and helper filters the templates
                // in sorted order; the PISystem property is read again on each access.
                notificationContactTemplates.Sort();
                return notificationContactTemplates;
            }
        }

        public IList<ITreeNodeViewModel> ContactsNodes
        {
            get
            {
                if (_contactsNodes == null)
                {
                    _contactsNodes = new List<ITreeNodeViewModel>();
                    // The current-user node is optional and is left out when no AF contact is
                    // found for the current user, so the list holds four or five entries without
                    // it and five or six with it.
                    if (CurrentUserActiveDirectoryContactNode != null)
                    {
                        _contactsNodes.Add(CurrentUserActiveDirectoryContactNode);
                    }
                    _contactsNodes.Add(EscalationTeamsFolder);
                    _contactsNodes.Add(GroupsFolder);
                    _contactsNodes.Add(DeliveryEndpointsFolder);
                    // The dynamic endpoints folder is added only when the compatibility adapter
                    // reports support; the search node always comes last.
                    if (_pseContext.CompatibilityAdapter.DynamicEndpointsSupported)
                    {
                        _contactsNodes.Add(DynamicEndpointsFolder);
                    }
                    _contactsNodes.Add(ContactsSearchNode);
                }
                return _contactsNodes;
            }
        }

        public ContactsSearchViewModel ContactsSearchNode
        {
            get
            {
                    if (_contactsSearchNode == null)
                    {
                        _contactsSearchNode = new ContactsSearchViewModel(_piSystem);
                    }
                    return _contactsSearchNode;
            }
        }

        public FolderViewModel EscalationTeamsFolder
        {
            get
            {
                if (_escalationTeamsFolder == null)
                {
                    // Escalation teams are the templates whose contact type is Escalation, each
                    // wrapped in a NotificationContactTemplateViewModel; the collection is filled
                    // on first read and not rebuilt here when templates change later.
                    var escalationTeams = new ObservableCollection<ITreeNodeViewModel>(NotificationContactTemplates
                        .Where(nct => nct.ContactType == AFNotificationContactType.Escalation)
                        .Select(nct => new NotificationContactTemplateViewModel(nct, _pseContext))
                        );
                    _escalationTeamsFolder = new FolderViewModel()
                    {
                        Name = LocalizedResources.N_EscalationTeams,
                        Items = escalationTeams
                    };
                }
                return _escalationTeamsFolder;
            }
        }

        public FolderViewModel GroupsFolder
        {
            get
            {
                if (_groupsFolder == null)
                {
                    var groups = GetGroupViewModels();
                    _groupsFolder = new FolderViewModel()
                    {
                        Name = LocalizedResources.N_Groups,
                        Items = groups
                    };
                }
                return _groupsFolder;
            }
        }

        public FolderViewModel DeliveryEndpointsFolder
        {
            get
            {
                if (_deliveryEndpointsFolder == null)
                {
                    var deliveries = GetDeliveryEndpointViewModels();
                    _deliveryEndpointsFolder = new FolderViewModel()
                    {
                        Name = LocalizedResources.N_DeliveryEndpoints,
                        Items = deliveries
                    };
                }
                return _deliveryEndpointsFolder;
            }
        }

        public DynamicEndpointsViewModel DynamicEndpointsFolder
        {
            get
            {
                if (_dynamicEndpointsFolder == null)
                {
                    // Unlike the other folders, no Items are assigned here; the node is given the
                    // explorer context instead.
                    _dynamicEndpointsFolder = new DynamicEndpointsViewModel(_pseContext)
                    {
                        Name = LocalizedResources.N_DynamicEndpoints
                    };
                }
                return _dynamicEndpointsFolder;
            }
        }

        public CurrentUserContactViewModel CurrentUserActiveDirectoryContactNode
        {
            get
            {
                if (_currentUserActiveDirectoryContactNode == null)
                {
                    // When no current contact exists the field stays null, so every later read
                    // calls GetCurrentContact again until one is found.
                    CurrentUserContactViewModel newNode = null;
                    AFContact contact = CurrentUserContactInfo.GetCurrentContact();
                    if (contact != null)
                    {
                        newNode = new CurrentUserContactViewModel(contact);
                    }
                    _currentUserActiveDirectoryContactNode = newNode;
                }
                return _currentUserActiveDirectoryContactNode;
            }
        }

        public ICurrentAFContactInfo CurrentUserContactInfo { get; set; }

        /// <summary>
        /// Refresh affected contact nodes when a notification contact template is modified.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            var eventArgs = e as AFChangedEventArgs;
            // Only Change actions are handled, so additions and deletions leave the tree as it is;
            // the method returns true for every event, including ignored ones.
            if (eventArgs != null && eventArgs.Action == AFChangeAction.Change)
            {
                // FindObject resolves the changed object from the sender; anything that is not a
                // notification contact template is ignored.
                var modifiedObject = eventArgs.FindObject(sender) as AFNotificationContactTemplate;
                if (modifiedObject != null)
                {
                    // Only templates owned by an AF contact matter here; standalone templates,
                    // such as those in the delivery endpoints folder, have a null Contact and are
                    // skipped.
                    var owningAFContact = modifiedObject.Contact;
                    if (owningAFContact != null)
                    {
                        // if the NCT that was modified belongs to the current user AFContact, refresh the current user AFContact
                        if (CurrentUserActiveDirectoryContactNode != null && owningAFContact.ID == CurrentUserActiveDirectoryContactNode.AFContact.ID)
                        {
                            CurrentUserActiveDirectoryContactNode.Refresh();
                        }

                        // refresh the AFContact in the search results if it exists
                        if (ContactsSearchNode.SearchBoxViewModel.SearchResults != null)
                        {
                            // Results are matched by contact name, not ID; SingleOrDefault yields
                            // null when no result has that name and throws
                            // InvalidOperationException if two results share it.
                            var matchingViewModel = ContactsSearchNode.SearchBoxViewModel.SearchResults.Where(
                                (result) => result.Name == owningAFContact.Name
                            ).SingleOrDefault();

                            if (matchingViewModel != null)
                            {
                                matchingViewModel.Refresh();
                            }
                        }
                    }
                }
            }
            return true;
        }

        private ObservableCollection<ITreeNodeViewModel> GetDeliveryEndpointViewModels()
        {
            // Delivery endpoints are the relevant standalone templates minus attribute-based email
            // ones; for example, an Individual email template with no owning contact appears here
            // unless IsAttributeBasedEmail returns true for it.
            return new ObservableCollection<ITreeNodeViewModel>(
                                    GetAllRelevantNotificationContactTemplates()
                                    .Where(nct => !nct.IsAttributeBasedEmail())
                                    .Select(nct => new NotificationContactTemplateViewModel(nct, _pseContext))
                                    );
        }

        private IEnumerable<AFNotificationContactTemplate> GetAllRelevantNotificationContactTemplates()
        {
            // Keeps Individual templates with no owning contact whose delivery channel plug-in is
            // set and is either the email or the web service channel; the null check on the
            // plug-in comes before its ID is read.
            return NotificationContactTemplates
            .Where(nct => nct.ContactType == AFNotificationContactType.Individual && nct.Contact == null)
            .Where(nct => nct.DeliveryChannelPlugIn != null && (nct.DeliveryChannelPlugIn.ID == DeliveryChannelIDs.Email || nct.DeliveryChannelPlugIn.ID == DeliveryChannelIDs.WebService));
        }

        private ObservableCollection<ITreeNodeViewModel> GetGroupViewModels()
        {
            // Groups are the templates whose contact type is Group, wrapped the same way as
            // escalation teams.
            return new ObservableCollection<ITreeNodeViewModel>(
                                    NotificationContactTemplates
                                    .Where(nct => nct.ContactType == AFNotificationContactType.Group)
                                    .Select(nct => new NotificationContactTemplateViewModel(nct, _pseContext))
                                    );
        }
    }
}
