/*
 * Builds and refreshes the view model behind a buffering status display: the global summary, one
 * entry per buffered server (with member servers for collectives), the queue drives and the list
 * of health issues. UpdateDisplay is the entry point. Each call rebuilds the server and drive
 * collections from fresh health data, fills each item through PopulateServerViewItem, and groups
 * servers by queue drive root through GetQueuePath and AddServerToDrives. It then carries arrow
 * states, events-sent history and the selected item over from the previous collections, matching
 * by name. If health data is missing, the previous display is kept and only the responding flag
 * and error text change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

using OSIsoft.PI.Net;
using OSIsoft.PI.Net.BufferConfiguration;
using OSIsoft.PI.Net.BufferHealth;
using OSIsoft.PI.Net.BufferSession;
using OSIsoft.SMT.Buffering.Configuration;
using OSIsoft.SMT.Buffering.Properties;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// Root item of the server tree. It is its own TopLevel, has no Parent and no queue location,
    /// and holds the global figures alongside the collections of servers and drives.
    /// </summary>
    public class BufferingManagerView : System.ComponentModel.INotifyPropertyChanged, IServerItem, IRemainingCapacityArrow
    {
        #region Private Variables
        /// <summary>
        /// Queue drives across all servers, grouped by directory root. UpdateDisplay replaces this
        /// collection as a whole rather than editing it in place.
        /// </summary>
        private ObservableCollection<BufferQueueDrive> _drives = new ObservableCollection<BufferQueueDrive>();
        /// <summary>
        /// Global health issues. UpdateDisplay edits this collection in place, and it is shown
        /// through IssuesFilter, which is the default view over it.
        /// </summary>
        private ObservableCollection<PointsInErrorViewModel> _issues = new ObservableCollection<PointsInErrorViewModel>();
        private ArrowState _bufferingStatusArrow;
        private string _bufferingStatusDescription;
        private ConnectionStatusType _connectionStatus;
        private object _displayItem;
        private string _eventsInQueue;
        private ArrowState _eventsInQueueArrow;
        private ArrowState _failedToInitializeServersArrow;
        private ArrowState _globalMenuArrow;
        private bool _initialDisplayShown;
        private ServerView _level1Menu;
        private ServerView _level2Menu;
        /// <summary>
        /// Display name of the global item; it starts as the Global resource string.
        /// </summary>
        private string _name = Resources.Global;
        private string _piBufssException = string.Empty;
        /// <summary>
        /// Starts true, so the display assumes the buffer subsystem responds until an UpdateDisplay
        /// call receives no health data.
        /// </summary>
        private bool _piBufssResponding = true;
        private string _queueCapacity;
        private ArrowState _remainingCapacityArrow;
        private ObservableCollection<ServerView> _servers = new ObservableCollection<ServerView>();
        private string _totalEventsSent;
        private ArrowState _totalEventsSentArrow;
        #endregion Private Variables

        #region Public Variables

        /// <summary>
        /// Kind of entry in the server list; this class always reports Normal.
        /// </summary>
        public enum BufferServerViewTypes
        {
            Normal,
            Failed
        }

        #endregion Public Variables

        #region Constructors
        /// <summary>
        /// Create and initialize a new BufferingManagerView object
        /// </summary>
        public BufferingManagerView()
        {
            FailedToInitializeServers = new ObservableCollection<FailedToInitializeServer>();

            // IssuesFilter is the default view over _issues, with IssuesFilter_Filter as its
            // predicate. The filter is applied again each time UpdateDisplay calls Refresh after
            // rebuilding the issues.
            IssuesFilter = (CollectionView)CollectionViewSource.GetDefaultView(_issues);
            IssuesFilter.Filter = IssuesFilter_Filter;
        }
        #endregion Constructors

        public BufferServerViewTypes BufferServerViewType
        {
            get
            {
                return BufferServerViewTypes.Normal;
            }
        }

        public object DisplayItem
        {
            get
            {
                return _displayItem;
            }

            set
            {
                // Raises PropertyChanged only when the reference changes. After a rebuild,
                // UpdateDisplay assigns the freshly built ServerView here so the display binds to
                // the new object.
                if (_displayItem != value)
                {
                    _displayItem = value;
                    OnPropertyChanged("DisplayItem");
                }
            }
        }

        /// <summary>
        /// Set to false by UpdateDisplay when health data is missing, and back to true after a full
        /// refresh.
        /// </summary>
        public bool PIBufssResponding
        {
            get
            {
                return _piBufssResponding;
            }

            set
            {
                if (value != _piBufssResponding)
                {
                    _piBufssResponding = value;
                    OnPropertyChanged("PIBufssResponding");
                }
            }
        }

        public bool InitialDisplayShown
        {
            get
            {
                return _initialDisplayShown;
            }

            set
            {
                if (value != _initialDisplayShown)
                {
                    _initialDisplayShown = value;
                    OnPropertyChanged("InitialDisplayShown");
                }
            }
        }

        /// <summary>
        /// Holds the error text passed to UpdateDisplay on a failed refresh; a successful refresh
        /// sets it to empty.
        /// </summary>
        public String PIBufssException
        {
            get
            {
                return _piBufssException;
            }

            set
            {
                if (value != _piBufssException)
                {
                    _piBufssException = value;
                    OnPropertyChanged("PIBufssException");
                }
            }
        }

        public ArrowState GlobalMenuArrow
        {
            get
            {
                return _globalMenuArrow;
            }

            set
            {
                if (_globalMenuArrow != value)
                {
                    _globalMenuArrow = value;
                    OnPropertyChanged("GlobalMenuArrow");
                }
            }
        }

        public ArrowState FailedToInitializeServersArrow
        {
            get
            {
                return _failedToInitializeServersArrow;
            }

            set
            {
                if (_failedToInitializeServersArrow != value)
                {
                    _failedToInitializeServersArrow = value;
                    OnPropertyChanged("FailedToInitializeServersArrow");
                }
            }
        }

        public ServerView Level1Menu
        {
            get
            {
                return _level1Menu;
            }

            set
            {
                if (_level1Menu != value)
                {
                    _level1Menu = value;
                    OnPropertyChanged("Level1Menu");
                }
            }
        }

        public ServerView Level2Menu
        {
            get
            {
                return _level2Menu;
            }

            set
            {
                if (_level2Menu != value)
                {
                    _level2Menu = value;
                    OnPropertyChanged("Level2Menu");
                }
            }
        }

        /// <summary>
        /// Filled only by PopulateFailedServersList, which clears and refills this collection in
        /// place.
        /// </summary>
        public ObservableCollection<FailedToInitializeServer> FailedToInitializeServers { get; set; }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public CollectionView IssuesFilter { get; set; }

        #region IBufferServer Properties

        /// <summary>
        /// Unlike most properties here, setting Name raises no change notification.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// History of pairs of (events sent since the previous refresh, time of that refresh).
        /// UpdateEventsPerSecond trims entries older than ten minutes and appends one entry per
        /// refresh. The setter raises no notification, so UpdateDisplay raises the change by name.
        /// </summary>
        public Queue<Tuple<uint, DateTime>> SessionEventsSent { get; set; }

        /// <summary>
        /// The global item is the root of the tree, so it is its own top level.
        /// </summary>
        public BufferingManagerView TopLevel
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// The global item has no queue of its own; each server gets its own location from
        /// AddServerToDrives.
        /// </summary>
        public string QueueLocation
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The global item never has a parent, and assignments to Parent are ignored.
        /// </summary>
        public ServerView Parent
        {
            get
            {
                return null;
            }

            set
            {
            }
        }

        #endregion IBufferServer Properties

        #region IServerItem Properties

        /// <summary>
        /// Arrow states are not computed in this class; UpdateStatusArrows only copies them from a
        /// previous item to its rebuilt replacement.
        /// </summary>
        public ArrowState BufferingStatusArrow
        {
            get
            {
                return _bufferingStatusArrow;
            }

            set
            {
                if (_bufferingStatusArrow != value)
                {
                    _bufferingStatusArrow = value;
                    OnPropertyChanged("BufferingStatusArrow");
                }
            }
        }

        public ArrowState EventsInQueueArrow
        {
            get
            {
                return _eventsInQueueArrow;
            }

            set
            {
                if (_eventsInQueueArrow != value)
                {
                    _eventsInQueueArrow = value;
                    OnPropertyChanged("EventsInQueueArrow");
                }
            }
        }

        public ArrowState RemainingCapacityArrow
        {
            get
            {
                return _remainingCapacityArrow;
            }

            set
            {
                if (_remainingCapacityArrow != value)
                {
                    _remainingCapacityArrow = value;
                    OnPropertyChanged("RemainingCapacityArrow");
                }
            }
        }

        public ArrowState TotalEventsSentArrow
        {
            get
            {
                return _totalEventsSentArrow;
            }

            set
            {
                if (_totalEventsSentArrow != value)
                {
                    _totalEventsSentArrow = value;
                    OnPropertyChanged("TotalEventsSentArrow");
                }
            }
        }

        /// <summary>
        /// Holds the counter as text, or the Not_found resource. UpdateEventsPerSecond parses it as
        /// an unsigned 32-bit number and treats text that does not parse as zero.
        /// </summary>
        public string TotalEventsSent
        {
            get
            {
                return _totalEventsSent;
            }

            set
            {
                if (_totalEventsSent != value)
                {
                    _totalEventsSent = value;
                    OnPropertyChanged("TotalEventsSent");
                }
            }
        }

        public string EventsInQueue
        {
            get
            {
                return _eventsInQueue;
            }

            set
            {
                if (_eventsInQueue != value)
                {
                    _eventsInQueue = value;
                    OnPropertyChanged("EventsInQueue");
                }
            }
        }

        /// <summary>
        /// A readable time span in years, months, weeks, days, hours, minutes or seconds, or the
        /// Not_found, Unknown or Empty resource string. PopulateServerViewItem sets it.
        /// </summary>
        public string QueueCapacity
        {
            get
            {
                return _queueCapacity;
            }

            set
            {
                if (_queueCapacity != value)
                {
                    _queueCapacity = value;
                    OnPropertyChanged("QueueCapacity");
                }
            }
        }

        /// <summary>
        /// Good, Warning or Bad, derived in PopulateServerViewItem from the logical and physical
        /// overall health values.
        /// </summary>
        public ConnectionStatusType ConnectionStatus
        {
            get
            {
                return _connectionStatus;
            }

            set
            {
                if (_connectionStatus != value)
                {
                    _connectionStatus = value;
                    OnPropertyChanged("ConnectionStatus");
                }
            }
        }

        public string BufferingStatusDescription
        {
            get
            {
                return _bufferingStatusDescription;
            }

            set
            {
                if (_bufferingStatusDescription != value)
                {
                    _bufferingStatusDescription = value;
                    OnPropertyChanged("BufferingStatusDescription");
                }
            }
        }

        #endregion IServerItem Properties

        /// <summary>
        /// The setter raises a change even when the same collection is assigned. UpdateDisplay
        /// replaces the whole collection, so bindings always pick up the new one.
        /// </summary>
        public ObservableCollection<ServerView> Servers
        {
            get
            {
                return _servers;
            }

            set
            {
                _servers = value;
                OnPropertyChanged("Servers");
            }
        }

        public ObservableCollection<BufferQueueDrive> Drives
        {
            get
            {
                return _drives;
            }

            set
            {
                _drives = value;
                OnPropertyChanged("Drives");
            }
        }

        /// <summary>
        /// Filter the list of issues to remove the entered Running and entered Stopped state changes
        /// </summary>
        /// <param name="obj">Item to evaluate for filtering</param>
        /// <returns>True if the object should be visible in the list</returns>
        private bool IssuesFilter_Filter(object obj)
        {
            // Anything that is not an issue view model is hidden, including null.
            if (!(obj is PointsInErrorViewModel))
            {
                return false;
            }

            var point = (PointsInErrorViewModel)obj;
            // Only these two state-change notices are hidden; every other issue stays visible
            // whatever its severity.
            if (point.Issue.ID == BufferHealthIssueID.EnteredRunningState ||
                point.Issue.ID == BufferHealthIssueID.EnteredStoppedState)
            {
                return false;
            }

            return true;
        }

        [System.ComponentModel.Localizable(false)]
        protected void OnPropertyChanged(String name)
        {
            // PropertyChanged is read inside the action, so the handlers attached at the moment
            // the action runs are the ones called.
            Action UpdatePropertyValues = () =>
            {
                var handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
                }
            };

            // Every property change in this class goes through Globals.RunOnUIThread, so the event
            // is raised by that helper rather than directly on the caller's stack.
            Globals.RunOnUIThread(UpdatePropertyValues);
        }

        /// <summary>
        /// Update the view model to reflect new values
        /// </summary>
        /// <param name="globalHealth">Global buffer health information</param>
        /// <param name="bufferedServerInformation">Server names that are loaded in BUFSS</param>
        /// <param name="error">Any errors from communicating with PI Buffer Subsystem</param>
        public void UpdateDisplay(PI.Net.BufferHealth.BufferHealth globalHealth, BufferedServerInformation bufferedServerInformation, String error)
        {
            // Session data is used only to set the Identity of servers. If reading it fails,
            // sessions stays null and PopulateServerViewItem skips the identity lookup.
            Dictionary<String, LogicalServerSession> sessions = null;
            try
            {
                sessions = OSIsoft.PI.Net.Buffer.GetSession(System.Globalization.CultureInfo.CurrentCulture.LCID);
            }
            catch (Exception)
            {
                // Nothing to do if we cannot connect to the local system health
            }

            // Without global health or server configuration nothing is rebuilt. The previous
            // servers, drives and issues stay on screen, and only the error text and responding
            // flag change.
            if (globalHealth == null || bufferedServerInformation == null)
            {
                PIBufssException = error;
                PIBufssResponding = false;
                return;
            }

            #region Prepare to Recreate Display Item

            // Save the selected item so we can reset it after we reload the MenuItems
            string selectedName = null;
            // Only a ServerView selection is restored, by name, after the rebuild. A non-null
            // Parent means the selection was a member of a collective, so its name is searched
            // among members rather than among top-level servers.
            bool wasCollective = false;
            if (DisplayItem is ServerView)
            {
                selectedName = ((ServerView)DisplayItem).Name;
                wasCollective = (((ServerView)DisplayItem).Parent != null);
            }

            #endregion Prepare to Recreate Display Item

            #region Getting the Current Session Data
            String defaultQueuePath = null;
            // Takes the QueuePath from the default physical server configuration if it is present
            // and not blank; otherwise it uses QueuePath.DefaultQueuePath. GetQueuePath can then
            // override this per logical and physical server.
            if (bufferedServerInformation != null && bufferedServerInformation.DefaultPhysicalServerConfiguration != null &&
                bufferedServerInformation.DefaultPhysicalServerConfiguration.Contains(PhysicalServerBufferConfiguration.QueuePath) &&
                !string.IsNullOrWhiteSpace(bufferedServerInformation.DefaultPhysicalServerConfiguration.Get(PhysicalServerBufferConfiguration.QueuePath).Value.ToString()))
            {
                defaultQueuePath = bufferedServerInformation.DefaultPhysicalServerConfiguration.Get(PhysicalServerBufferConfiguration.QueuePath).Value.ToString();
            }
            else
            {
                defaultQueuePath = QueuePath.DefaultQueuePath;
            }

            // The previous total is saved before PopulateServerViewItem overwrites TotalEventsSent
            // on this object. UpdateEventsPerSecond needs it to compute the events sent since the
            // last refresh.
            var tempTotalEventsSent = this.TotalEventsSent;
            // The global item is filled from the global health as if it were a logical server,
            // with no physical health and no sessions.
            PopulateServerViewItem(this, globalHealth.GlobalHealth, null, null); // Update Global Info Panel

            #endregion Getting the Current Session Data

            #region Recreating the Display

            var newDrives = new ObservableCollection<BufferQueueDrive>();
            var newServers = new ObservableCollection<ServerView>();

            // Global issues are rebuilt in place because IssuesFilter is the view over this same
            // collection; clearing and refilling keeps that view valid.
            _issues.Clear();
            #region Creating the issues
            if (globalHealth.Issues != null)
            {
                // The loop steps severity values down from SevereError to OK, so issues at
                // SevereError come first and those at OK last. An issue whose severity lies
                // outside that range is never added.
                for (BufferHealthStatus statusLoop = BufferHealthStatus.SevereError; statusLoop >= BufferHealthStatus.OK; statusLoop--)
                {
                    foreach (var issue in globalHealth.Issues)
                    {
                        if (issue.Severity == statusLoop)
                        {
                            _issues.Add(new PointsInErrorViewModel(this, issue));
                        }
                    }
                }
            }
            #endregion

            // Refresh applies the filter to the refilled collection, and the explicit IssuesFilter
            // notice lets bindings to the view itself update too.
            IssuesFilter.Refresh();
            OnPropertyChanged("IssuesFilter");

            if (globalHealth.ServerHealthCollection != null)
            {
                foreach (var serverHealthItem in globalHealth.ServerHealthCollection)
                {
                    // Each logical server gets a fresh ServerView. Nothing from the previous item
                    // is reused except what the later steps copy across by name.
                    ServerView newServer = new ServerView(this);
                    newServer.Parent = null;
                    newServer.Name = serverHealthItem.Key;

                    string tempQueuePath;
                    // An empty CollectiveID marks a stand-alone server. A non-empty one marks a
                    // collective, whose physical members become child items.
                    if (string.IsNullOrEmpty(serverHealthItem.Value.CollectiveID))
                    {
                        #region Non-Collective Server
                        newServer.IsCollective = false;
                        newServer.Servers = null;

                        if (serverHealthItem.Value.PhysicalServersHealth != null)
                        {
                            // Only the first physical server entry is used, because of the break
                            // below. Its health fills the server item together with the logical
                            // health.
                            foreach (var physicalServerHealthItem in serverHealthItem.Value.PhysicalServersHealth) // there should be only one
                            {
                                #region Creating the issues for the servers
                                // Logical-level issues are added before physical-level ones, each
                                // group ordered from SevereError down to OK, so a stand-alone
                                // server shows both groups in one list.
                                newServer._issues.Clear();

                                if (serverHealthItem.Value.Issues != null)
                                {
                                    for (BufferHealthStatus statusLoop = BufferHealthStatus.SevereError; statusLoop >= BufferHealthStatus.OK; statusLoop--)
                                    {
                                        foreach (var issue in serverHealthItem.Value.Issues)
                                        {
                                            if (issue.Severity == statusLoop)
                                            {
                                                newServer._issues.Add(new PointsInErrorViewModel(newServer, issue));
                                            }
                                        }
                                    }
                                }

                                if (physicalServerHealthItem.Value.Issues != null)
                                {
                                    for (BufferHealthStatus statusLoop = BufferHealthStatus.SevereError; statusLoop >= BufferHealthStatus.OK; statusLoop--)
                                    {
                                        foreach (var issue in physicalServerHealthItem.Value.Issues)
                                        {
                                            if (issue.Severity == statusLoop)
                                            {
                                                newServer._issues.Add(new PointsInErrorViewModel(newServer, issue));
                                            }
                                        }
                                    }
                                }
                                // Refresh makes the server's filtered issue view reflect the
                                // rebuilt list.
                                newServer.IssuesFilter.Refresh();
                                #endregion

                                // Both logical and physical health are passed. The physical values
                                // win for the counters, and the physical flags can worsen the
                                // status and replace the description.
                                PopulateServerViewItem(newServer, serverHealthItem.Value.LogicalServerHealth, physicalServerHealthItem.Value, sessions); // Update Server Info Panel
                                break;
                            }
                        }

                        // For a stand-alone server the logical and physical names are the same
                        // key, so a physical-level queue path override is looked up under the
                        // server's own name.
                        tempQueuePath = GetQueuePath(bufferedServerInformation, defaultQueuePath, serverHealthItem.Key, serverHealthItem.Key); // Populate Queues
                        AddServerToDrives(ref newDrives, tempQueuePath, newServer); // Populate Queues Page
                        #endregion

                    }
                    else
                    {
                        #region Collective Server
                        #region Creating the issues for the servers
                        // A collective carries only its logical-level issues; each member gets its
                        // own physical-level issues further down.
                        newServer._issues.Clear();

                        if (serverHealthItem.Value.Issues != null)
                        {
                            for (BufferHealthStatus statusLoop = BufferHealthStatus.SevereError; statusLoop >= BufferHealthStatus.OK; statusLoop--)
                            {
                                foreach (var issue in serverHealthItem.Value.Issues)
                                {
                                    if (issue.Severity == statusLoop)
                                    {
                                        newServer._issues.Add(new PointsInErrorViewModel(newServer, issue));
                                    }
                                }
                            }
                        }
                        newServer.IssuesFilter.Refresh();
                        #endregion

                        // Servers is given a new collection so members can be added. For
                        // stand-alone servers it stays null, which the update loops use to skip
                        // child matching.
                        newServer.IsCollective = true;
                        newServer.Servers = new ObservableCollection<ServerView>();

                        // The collective's own panel is filled from logical health only, so its
                        // status comes from the logical overall status alone.
                        PopulateServerViewItem(newServer, serverHealthItem.Value.LogicalServerHealth, null, null); // Update the Server Info Panel

                        if (serverHealthItem.Value.PhysicalServersHealth != null)
                        {
                            foreach (var physicalServerHealthItem in serverHealthItem.Value.PhysicalServersHealth)
                            {
                                // Members are parented to the collective. UpdateDisplay later
                                // checks Parent to decide whether a saved selection was a member.
                                var newPhysicalServer = new ServerView(this);
                                newPhysicalServer.Parent = newServer;
                                newPhysicalServer.Name = physicalServerHealthItem.Key;
                                newPhysicalServer.IsCollective = true;
                                // Member panels use physical health only, plus sessions for their
                                // Identity.
                                PopulateServerViewItem(newPhysicalServer, null, physicalServerHealthItem.Value, sessions);

                                #region Creating the issues for the servers
                                newPhysicalServer._issues.Clear();

                                if (physicalServerHealthItem.Value.Issues != null)
                                {
                                    for (BufferHealthStatus statusLoop = BufferHealthStatus.SevereError; statusLoop >= BufferHealthStatus.OK; statusLoop--)
                                    {
                                        foreach (var issue in physicalServerHealthItem.Value.Issues)
                                        {
                                            if (issue.Severity == statusLoop)
                                            {
                                                newPhysicalServer._issues.Add(new PointsInErrorViewModel(newPhysicalServer, issue));
                                            }
                                        }
                                    }
                                }
                                newPhysicalServer.IssuesFilter.Refresh();
                                #endregion

                                // The path is looked up with the collective's key as the logical
                                // name and the member's key as the physical name, so a per-member
                                // override beats the collective's default.
                                tempQueuePath = GetQueuePath(bufferedServerInformation, defaultQueuePath, serverHealthItem.Key, physicalServerHealthItem.Key);
                                // Each member is registered twice: in the global drive list and in
                                // the collective's own drive list.
                                AddServerToDrives(ref newDrives, tempQueuePath, newPhysicalServer); // Global Queues

                                // A property cannot be passed by ref, so the collective's Drives
                                // collection is read into a local first. AddServerToDrives only
                                // adds to it, so the collective's own collection is the one that
                                // grows.
                                var queues = newServer.Drives;
                                AddServerToDrives(ref queues, tempQueuePath, newPhysicalServer); // Populate Queues Page
                                newServer.Servers.Add(newPhysicalServer);
                            }
                        }
                        #endregion

                    }
                    newServers.Add(newServer);
                }
            }
            #endregion Recreating the Display

            #region Updating Arrows and Stats Information
            // Finding matching servers between old list and new list and updating items
            foreach (var prevServersListItem in _servers)
            {
                // Old and new servers are paired by name, ignoring case. A server missing from
                // either side gets no carried-over state.
                foreach (var newServersListItem in newServers)
                {
                    if (String.Equals(prevServersListItem.Name, newServersListItem.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Updating the item
                        UpdateStatusArrows(newServersListItem, prevServersListItem);
                        // UpdateDriveArrows skips this step when either server's drive list is
                        // null.
                        UpdateDriveArrows(prevServersListItem.Drives, newServersListItem.Drives);
                        // The old total is read from the previous item, which still holds the text
                        // from the last refresh.
                        UpdateEventsPerSecond(prevServersListItem, prevServersListItem.TotalEventsSent, newServersListItem);
                        break;
                    }
                }
            }

            #endregion Updating Arrows and Stats Information

            #region Set Selected Display Item
            foreach (var newServerListItem in newServers)
            {
                // Names are compared case-sensitively here, unlike the pairing above. If nothing
                // matches, DisplayItem keeps its previous value. A selection that was not a
                // ServerView leaves selectedName null, so it normally matches nothing.
                if (!wasCollective)
                {
                    if (String.Equals(newServerListItem.Name, selectedName))
                    {
                        this.DisplayItem = newServerListItem;
                        break;
                    }
                }
                else
                {
                    if (newServerListItem.Servers != null)
                    {
                        bool displayItemFound = false;
                        foreach (var physicalServerLoop in newServerListItem.Servers)
                        {
                            if (String.Equals(physicalServerLoop.Name, selectedName))
                            {
                                this.DisplayItem = physicalServerLoop;
                                displayItemFound = true;
                                break;
                            }
                        }

                        if (displayItemFound)
                        {
                            break;
                        }
                    }
                }
            }
            #endregion Set Selected Display Item

            #region Copy SessionEventsList and Set Dynamic Properties
            // The global drive arrows are carried over while _drives still holds the previous
            // list, before Drives is replaced below.
            UpdateDriveArrows(this._drives, newDrives);
            // Passing this as both the existing and the updated item keeps the global history
            // queue and compares against the total saved before the global panel was refilled. The
            // same-object check stops recursion into servers, which the pairing loop above has
            // already handled.
            UpdateEventsPerSecond(this, tempTotalEventsSent, this);
            #endregion Copy SessionEventsList

            OnPropertyChanged("SessionEventsSent");

            // The new collections are assigned only after all state has been copied onto them, so
            // bindings switch straight to fully populated collections.
            Servers = newServers;
            Drives = newDrives;

            // A successful refresh clears any earlier error text.
            PIBufssException = string.Empty;
            PIBufssResponding = true;
        }

        /// <summary>
        /// Appends to updated.SessionEventsSent the number of events sent since the previous
        /// refresh, carrying the history over from the existing item. Unless both are the same
        /// item, it then recurses into child servers whose names match, ignoring case. Example: a
        /// previous total of "1000" and a new total of "1250" enqueue (250, now).
        /// </summary>
        private void UpdateEventsPerSecond(IServerItem existing, string existingTotalEventsSent, IServerItem updated)
        {
            // Setup SessionEventsSent
            updated.SessionEventsSent = existing.SessionEventsSent;
            // With no previous history, the queue starts with a zero entry and no difference is
            // computed, because there is no earlier total to subtract.
            if (updated.SessionEventsSent == null)
            {
                updated.SessionEventsSent = new Queue<Tuple<UInt32, DateTime>>();
                updated.SessionEventsSent.Enqueue(new Tuple<UInt32, DateTime>(0, DateTime.Now));
                return;
            }
            else
            {
                // Remove old values from SessionEventsSent
                if (updated.SessionEventsSent.Count > 0)
                {
                    // Entries are enqueued in time order, so trimming from the front stops at the
                    // first entry from the last ten minutes. Example: entries stamped 12, 8 and 3
                    // minutes ago lose only the first.
                    var eventSentRecord = updated.SessionEventsSent.Peek();
                    var oneHour = new TimeSpan(0, 10, 0);
                    while (eventSentRecord != null && (DateTime.Now - eventSentRecord.Item2) > oneHour)
                    {
                        updated.SessionEventsSent.Dequeue();
                        if (updated.SessionEventsSent.Count <= 0)
                        {
                            break;
                        }

                        eventSentRecord = updated.SessionEventsSent.Peek();
                    }
                }
            }

            UInt32 oldTotalEventsSent;
            // Counter text that is not numeric, such as the Not_found resource, counts as zero.
            if (!UInt32.TryParse(existingTotalEventsSent, out oldTotalEventsSent))
            {
                oldTotalEventsSent = 0;
            }

            UInt32 newTotalEventsSent;
            if (!UInt32.TryParse(updated.TotalEventsSent, out newTotalEventsSent))
            {
                newTotalEventsSent = 0;
            }

            // Each entry records the difference between two refreshes, not the running total.
            updated.SessionEventsSent.Enqueue(new Tuple<uint, DateTime>(newTotalEventsSent - oldTotalEventsSent, DateTime.Now));

            // Child histories are carried over by pairing member names, ignoring case, so each
            // member of a collective keeps its own queue.
            if (!ReferenceEquals(existing, updated) && existing.Servers != null && updated.Servers != null)
            {
                // Update sub Items
                foreach (var existingServer in existing.Servers)
                {
                    foreach (var updatedServer in updated.Servers)
                    {
                        if (String.Equals(existingServer.Name, updatedServer.Name, StringComparison.InvariantCultureIgnoreCase))
                        {
                            UpdateEventsPerSecond(existingServer, existingServer.TotalEventsSent, updatedServer);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the three arrow states from the previous item to its rebuilt replacement, then
        /// does the same for child servers paired by name ignoring case. It goes one level deep
        /// only, and TotalEventsSentArrow is not copied.
        /// </summary>
        private void UpdateStatusArrows(IServerItem updated, IServerItem existing)
        {
            updated.BufferingStatusArrow = existing.BufferingStatusArrow;
            updated.EventsInQueueArrow = existing.EventsInQueueArrow;
            updated.RemainingCapacityArrow = existing.RemainingCapacityArrow;

            if (existing.Servers != null && updated.Servers != null)
            {
                // Update sub Items
                foreach (var existingServer in existing.Servers)
                {
                    foreach (var updatedServer in updated.Servers)
                    {
                        if (String.Equals(existingServer.Name, updatedServer.Name, StringComparison.InvariantCultureIgnoreCase))
                        {
                            updatedServer.BufferingStatusArrow = existingServer.BufferingStatusArrow;
                            updatedServer.EventsInQueueArrow = existingServer.EventsInQueueArrow;
                            updatedServer.RemainingCapacityArrow = existingServer.RemainingCapacityArrow;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pairs drives by their root string, ignoring case, and copies each old drive's
        /// RemainingCapacityArrow to the new one. Drives new in this refresh keep their default
        /// arrow. Nothing happens if either list is null.
        /// </summary>
        private void UpdateDriveArrows(ObservableCollection<BufferQueueDrive> existing, ObservableCollection<BufferQueueDrive> updated)
        {
            if (existing != null && updated != null)
            {
                foreach (var existingDrive in existing)
                {
                    foreach (var updatedDrive in updated)
                    {
                        if (String.Equals(existingDrive.Drive, updatedDrive.Drive, StringComparison.InvariantCultureIgnoreCase))
                        {
                            updatedDrive.RemainingCapacityArrow = existingDrive.RemainingCapacityArrow;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get the path to the queue directory for a server
        /// </summary>
        /// <param name="bufferedServerInformation">BUFSS Configuration for the logical and physical servers</param>
        /// <param name="defaultQueuePath">Global buffer queue path</param>
        /// <param name="logicalServerName">Logical server name</param>
        /// <param name="physicalServerName">Physical server name</param>
        /// <returns>Path of the buffer queue directory</returns>
        private string GetQueuePath(BufferedServerInformation bufferedServerInformation, string defaultQueuePath, string logicalServerName, string physicalServerName)
        {
            // Precedence, highest first: a non-blank QueuePath in the physical server's
            // parameters, then a non-blank QueuePath in the logical server's default physical
            // configuration, then defaultQueuePath. Example: a logical default of D:\Queues with a
            // blank physical override returns D:\Queues. With no entry for the logical server at
            // all, defaultQueuePath is returned.
            if (bufferedServerInformation != null && bufferedServerInformation.LogicalServers != null &&
                bufferedServerInformation.LogicalServers.ContainsKey(logicalServerName))
            {
                var logicalServerConfiguration = bufferedServerInformation.LogicalServers[logicalServerName];

                string tempQueuePath = null;
                if (logicalServerConfiguration.DefaultPhysicalServerConfiguration != null &&
                logicalServerConfiguration.DefaultPhysicalServerConfiguration.Contains(PhysicalServerBufferConfiguration.QueuePath))
                {
                    var path = logicalServerConfiguration.DefaultPhysicalServerConfiguration.Get(PhysicalServerBufferConfiguration.QueuePath).Value.ToString();

                    if (string.IsNullOrWhiteSpace(path))
                    {
                        tempQueuePath = defaultQueuePath;
                    }
                    else
                    {
                        tempQueuePath = path;
                    }
                }
                else
                {
                    tempQueuePath = defaultQueuePath;
                }

                // Find the physical server parameters
                if (logicalServerConfiguration.PhysicalServersBufferConfiguration != null &&
                    logicalServerConfiguration.PhysicalServersBufferConfiguration.ContainsKey(physicalServerName))
                {
                    var physicalServerConfigurationInformation = logicalServerConfiguration.PhysicalServersBufferConfiguration[physicalServerName];

                    if (physicalServerConfigurationInformation.Parameters.Contains(PhysicalServerBufferConfiguration.QueuePath))
                    {
                        var path = physicalServerConfigurationInformation.Parameters.Get(PhysicalServerBufferConfiguration.QueuePath).Value.ToString();

                        if (string.IsNullOrWhiteSpace(path))
                        {
                            return tempQueuePath;
                        }
                        return path;
                    }
                    return tempQueuePath;
                }

                return tempQueuePath;
            }
            return defaultQueuePath;
        }

        /// <summary>
        /// Take a list of failed to initialize servers and create a FailedToInitializeServer collection
        /// </summary>
        /// <param name="failedServers"></param>
        private void PopulateFailedServersList(IDictionary<String, FailedServerStatusCollection> failedServers)
        {
            // A null dictionary leaves the existing list untouched. Otherwise the list is cleared
            // and refilled with one entry per failed server and its configured queue path.
            if (failedServers == null)
            {
                return;
            }

            FailedToInitializeServers.Clear();

            foreach (var item in failedServers)
            {
                // Get is called without a Contains check, so each failed server's configuration
                // must hold a QueuePath.
                FailedToInitializeServers.Add(new FailedToInitializeServer(item.Key, item.Value.Get(FailedServerBufferConfiguration.QueuePath).Value.ToString()));
            }
        }

        /// <summary>
        /// Add a buffer queue drive to a list or update it if it already exists
        /// </summary>
        /// <param name="_drives">List of drives to add</param>
        /// <param name="queuePath">Queue Location of the new device</param>
        /// <param name="server">Server to add</param>
        private void AddServerToDrives(ref ObservableCollection<BufferQueueDrive> _drives, String queuePath, ServerView server)
        {
            // The parameter _drives hides the field of the same name, so this method touches only
            // the collection passed in.
            var locationAdded = false;

            // Servers are grouped by the root of their queue directory. For example, queues at
            // C:\Queues\A and c:\Data\B both land in one entry, because the root comparison
            // ignores case.
            var queueRoot = Directory.GetDirectoryRoot(queuePath);
            foreach (var drive in _drives)
            {
                // There is no break, so a server is added to every entry with a matching root. As
                // long as this method is the only one adding entries, there is at most one such
                // entry.
                if (String.Equals(queueRoot, drive.Drive, StringComparison.CurrentCultureIgnoreCase))
                {
                    // Add server to existing
                    locationAdded = true;
                    drive.Servers.Add(server);
                }
            }

            if (!locationAdded)
            {
                _drives.Add(new BufferQueueDrive(queueRoot, server));
            }

            // QueueLocation keeps the full path, while the drive entry keeps only the root.
            server.QueueLocation = queuePath;
        }

        /// <summary>
        /// Updates the specied server view item.
        /// </summary>
        /// <param name="item">Server View item to update.</param>
        /// <param name="logicalServerHealth">The logical server health.</param>
        /// <param name="physicalServerHealth">The physical server health.</param>
        private void PopulateServerViewItem(IServerItem item, LogicalServerHealthCollection logicalServerHealth, PhysicalServerHealthCollection physicalServerHealth, Dictionary<String, LogicalServerSession> sessions)
        {
            #region Set Identity
            // Identity is looked up only for ServerView items and only when sessions are
            // available. The item name is compared, ignoring case, with the physical server keys
            // of every logical session. The first match ends the search even if it has no usable
            // Identity; in that case Identity is left unset.
            if (sessions != null && item is ServerView)
            {
                var found = false;
                foreach (var session in sessions)
                {
                    foreach (var physicalServersSession in session.Value.PhysicalServersSessions)
                    {
                        if (String.Equals(item.Name, physicalServersSession.Key, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (physicalServersSession.Value.Contains(PhysicalServerBufferSession.Identity))
                            {
                                var val = physicalServersSession.Value[PhysicalServerBufferSession.Identity].Value;

                                if (val != null && val.ToString() != string.Empty)
                                {
                                    ((ServerView)item).Identity = val.ToString();
                                }
                            }

                            found = true;
                            break;
                        }
                    }

                    if (found)
                    {
                        break;
                    }
                }
            }
            #endregion Set Identity

            #region Events In Queue

            // && binds tighter than ||, so a health collection that was supplied but lacks the key
            // yields Not_found. When both collections are supplied the physical value is used;
            // when neither is supplied the field is left unchanged.
            if (logicalServerHealth != null && !logicalServerHealth.Contains(LogicalServerBufferHealth.EventsInQueue) ||
                physicalServerHealth != null && !physicalServerHealth.Contains(PhysicalServerBufferHealth.EventsInQueue))
            {
                item.EventsInQueue = Resources.Not_found;
            }
            else if (physicalServerHealth != null)
            {
                item.EventsInQueue = physicalServerHealth[PhysicalServerBufferHealth.EventsInQueue].Value.ToString();
            }
            else if (logicalServerHealth != null)
            {
                item.EventsInQueue = logicalServerHealth[LogicalServerBufferHealth.EventsInQueue].Value.ToString();
            }
            #endregion EventsInQueue

            #region Total Events Sent
            // Same rule as EventsInQueue: a supplied collection without the key gives Not_found;
            // otherwise the physical value beats the logical one.
            if (logicalServerHealth != null && !logicalServerHealth.Contains(LogicalServerBufferHealth.TotalEventsSent) ||
                physicalServerHealth != null && !physicalServerHealth.Contains(PhysicalServerBufferHealth.TotalEventsSent))
            {
                item.TotalEventsSent = Resources.Not_found;
            }
            else if (physicalServerHealth != null)
            {
                item.TotalEventsSent = physicalServerHealth[PhysicalServerBufferHealth.TotalEventsSent].Value.ToString();
            }
            else if (logicalServerHealth != null)
            {
                item.TotalEventsSent = logicalServerHealth[LogicalServerBufferHealth.TotalEventsSent].Value.ToString();
            }
            #endregion Total Events Sent

            #region QueueCapacity
            // QueueCapacity needs a TimeSpan value; a supplied value of any other type, including
            // null, gives Unknown.
            if (logicalServerHealth != null && !logicalServerHealth.Contains(LogicalServerBufferHealth.QueueCapacity) ||
                physicalServerHealth != null && !physicalServerHealth.Contains(PhysicalServerBufferHealth.QueueCapacity))
            {
                item.QueueCapacity = Resources.Not_found;
            }
            else if (logicalServerHealth != null && !(logicalServerHealth[LogicalServerBufferHealth.QueueCapacity].Value is TimeSpan)||
                    physicalServerHealth != null && !(physicalServerHealth[PhysicalServerBufferHealth.QueueCapacity].Value is TimeSpan))
            {
                item.QueueCapacity = Resources.Unknown;
            }
            else
            {
                TimeSpan? span = null;
                if (physicalServerHealth != null)
                {
                    span = (TimeSpan?)physicalServerHealth[PhysicalServerBufferHealth.QueueCapacity].Value;
                }
                else if (logicalServerHealth != null)
                {
                    span = (TimeSpan?)logicalServerHealth[LogicalServerBufferHealth.QueueCapacity].Value;
                }
                else
                {
                    item.QueueCapacity = Resources.N_A;
                }

                if (span == null)
                {
                    item.QueueCapacity = Resources.Empty;
                }
                else
                {
                    // The span is shown in the largest unit it strictly exceeds, with 365-day
                    // years, 30-day months and 7-day weeks. Examples: 400 days gives 400/365,
                    // about 1.10 years; 45 days gives 1.5 months; exactly 7 days stays at 7 days;
                    // exactly one hour falls through to 60 minutes.
                    if (span.Value.TotalDays > 365)
                    {
                        item.QueueCapacity = String.Format(Resources._0_f1__years, span.Value.TotalDays/365);
                    }
                    else if (span.Value.TotalDays > 30)
                    {
                        item.QueueCapacity = String.Format(Resources._0_f1__months, span.Value.TotalDays / 30);
                    }
                    else if (span.Value.TotalDays > 7)
                    {
                        item.QueueCapacity = String.Format(Resources._0_f1__weeks, span.Value.TotalDays / 7);
                    }
                    else if (span.Value.TotalDays > 1)
                    {
                        item.QueueCapacity = String.Format(Resources._0_f1__days, span.Value.TotalDays);
                    }
                    else if (span.Value.TotalHours > 1)
                    {
                        item.QueueCapacity = String.Format(Resources._0_f1__hours, span.Value.TotalHours);
                    }
                    else if (span.Value.TotalMinutes > 1)
                    {
                        item.QueueCapacity = String.Format(Resources._0_f1__minutes, span.Value.TotalMinutes);
                    }
                    else
                    {
                        item.QueueCapacity = String.Format(Resources._0_f1__seconds, span.Value.TotalSeconds);
                    }
                }
            }
            #endregion QueueCapacity

            #region Buffer State Health Status
            // Status starts at Good. The logical overall status sets both the description and the
            // status, and the physical checks below can only keep or worsen it.
            var tempConnectionStatus = ConnectionStatusType.Good;
            if (logicalServerHealth != null)
            {
                if (!logicalServerHealth.Contains(LogicalServerBufferHealth.OverallHealthStatus))
                {
                    item.BufferingStatusDescription = Resources.Health_information_cannot_be_found_;
                    tempConnectionStatus = ConnectionStatusType.Bad;
                }
                else
                {
                    // The stored value is converted to int and compared with the
                    // BufferHealthStatus values. Any other value counts as Bad with the
                    // unknown-state description.
                    var overallHealthStatus = Convert.ToInt32(logicalServerHealth[LogicalServerBufferHealth.OverallHealthStatus].Value);
                    switch (overallHealthStatus)
                    {
                        case (int)OSIsoft.PI.Net.BufferHealthStatus.OK:
                            tempConnectionStatus = ConnectionStatusType.Good;
                            item.BufferingStatusDescription = Resources.PIBufferHealthOk;
                            break;
                        case (int)OSIsoft.PI.Net.BufferHealthStatus.Warning:
                            item.BufferingStatusDescription = Resources.PIBufferHealthWarning;
                            tempConnectionStatus = ConnectionStatusType.Warning;
                            break;
                        case (int)OSIsoft.PI.Net.BufferHealthStatus.SevereError:
                            tempConnectionStatus = ConnectionStatusType.Bad;
                            item.BufferingStatusDescription = Resources.PIBufferHealthCriticalError;
                            break;
                        case (int)OSIsoft.PI.Net.BufferHealthStatus.Error:
                            item.BufferingStatusDescription = Resources.PIBufferHealthError;
                            tempConnectionStatus = ConnectionStatusType.Bad;
                            break;
                        default:
                            item.BufferingStatusDescription = Resources.Health_is_in_an_unknown_state;
                            tempConnectionStatus = ConnectionStatusType.Bad;
                            break;
                    }
                }
            }

            // The physical overall status changes only the status, never the description. OK keeps
            // what the logical check set, Warning applies only if the status is not already Bad,
            // and every other value gives Bad. Example: logical Warning plus physical OK stays
            // Warning.
            if (physicalServerHealth != null)
            {
                if (!physicalServerHealth.Contains(PhysicalServerBufferHealth.OverallHealthStatus))
                {
                    tempConnectionStatus = ConnectionStatusType.Bad;
                }
                else
                {
                    var tempOverallHealthStatus = Convert.ToInt32(physicalServerHealth[PhysicalServerBufferHealth.OverallHealthStatus].Value);
                    switch (tempOverallHealthStatus)
                    {
                        case (int)OSIsoft.PI.Net.BufferHealthStatus.OK:
                            break;
                        case (int)OSIsoft.PI.Net.BufferHealthStatus.Warning:
                            if (tempConnectionStatus != ConnectionStatusType.Bad)
                            {
                                tempConnectionStatus = ConnectionStatusType.Warning;
                            }
                            break;
                        case (int)OSIsoft.PI.Net.BufferHealthStatus.SevereError:
                            tempConnectionStatus = ConnectionStatusType.Bad;
                            break;
                        case (int)OSIsoft.PI.Net.BufferHealthStatus.Error:
                            tempConnectionStatus = ConnectionStatusType.Bad;
                            break;
                        default:
                            tempConnectionStatus = ConnectionStatusType.Bad;
                            break;
                    }
                }

                // All four flags must be present. If any one is missing, the description is
                // overwritten and the status is forced to Bad.
                if (!physicalServerHealth.Contains(PhysicalServerBufferHealth.IsConnected) ||
                    !physicalServerHealth.Contains(PhysicalServerBufferHealth.IsPIOK) ||
                    !physicalServerHealth.Contains(PhysicalServerBufferHealth.IsSendingOK) ||
                    !physicalServerHealth.Contains(PhysicalServerBufferHealth.IsSendingEnabled))
                {
                    item.BufferingStatusDescription = Resources.Not_all_buffer_health_states_could_be_retrieved_;
                    tempConnectionStatus = ConnectionStatusType.Bad;
                }
                else
                {
                    // The casts unbox, so each value must be a boxed bool.
                    var connected = (Boolean)physicalServerHealth[PhysicalServerBufferHealth.IsConnected].Value;
                    var piOk = (Boolean)physicalServerHealth[PhysicalServerBufferHealth.IsPIOK].Value;
                    var sendingOk = (Boolean)physicalServerHealth[PhysicalServerBufferHealth.IsSendingOK].Value;
                    var sendingEnabled = (Boolean)physicalServerHealth[PhysicalServerBufferHealth.IsSendingEnabled].Value;

                    // The four flags choose only the description, overwriting the one set from the
                    // logical status; they do not change the status. Combinations other than the
                    // five listed fall back to the unknown-state text.
                    if (connected && piOk && sendingOk && sendingEnabled)
                    {
                        item.BufferingStatusDescription = Resources.PIBufferHealthAllTrue;
                    }
                    else if (!connected && !piOk && sendingOk && sendingEnabled)
                    {
                        item.BufferingStatusDescription = Resources.PIBufferHealthConnectedSendingOkFalse;
                    }
                    else if (connected && !piOk && sendingOk && sendingEnabled)
                    {
                        item.BufferingStatusDescription = Resources.PIBufferHealthSendingFalse;
                    }
                    else if (!connected && !piOk && !sendingOk && sendingEnabled)
                    {
                        item.BufferingStatusDescription = Resources.PIBufferHealthConnectedSendingOkSendingEnabledFalse;
                    }
                    else if (!connected && !piOk && !sendingOk && !sendingEnabled)
                    {
                        item.BufferingStatusDescription = Resources.PIBufferHealthAllFalse;
                    }
                    else
                    {
                        item.BufferingStatusDescription = Resources.PI_buffer_health_state_is_unknown_;
                    }
                }
            }

            // Assigned once at the end, so the item raises at most one ConnectionStatus change per
            // refresh.
            item.ConnectionStatus = tempConnectionStatus;
            #endregion Buffer State Health Status
        }
    }
}
