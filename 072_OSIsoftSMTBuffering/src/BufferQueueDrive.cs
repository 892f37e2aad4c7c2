/*
 * Collects the ServerView objects that share one queue drive and exposes a single ConnectionStatus
 * for the group. The constructor creates the server collection and attaches its change handler
 * before adding the first server. As a result, servers added through the collection get a
 * PropertyChanged subscription, and removed servers lose theirs. Whenever the collection changes
 * or a server reports a ConnectionStatus change, the drive status is recomputed as the largest
 * status value among its servers. Notifications for ConnectionStatus and RemainingCapacityArrow
 * are raised through Globals.RunOnUIThread.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace OSIsoft.SMT.Buffering
{
    // Groups the servers that share a queue drive for display
    public class BufferQueueDrive : INotifyPropertyChanged, IRemainingCapacityArrow
    {
        public BufferQueueDrive(string drive, ServerView initialServer)
        {
            // The field has no initializer, so it is still null inside the constructor; this
            // branch therefore runs and creates one collection per instance.
            if (_servers == null)
            {
                _servers = new ObservableCollection<ServerView>();
                // The handler must be attached before the Add below, or the initial server would
                // never be subscribed and the drive status would not be computed.
                _servers.CollectionChanged += _servers_CollectionChanged;
            }
            Drive = drive;
            // Adding the server raises CollectionChanged, which subscribes to it and sets the
            // drive's first ConnectionStatus from it.
            _servers.Add(initialServer);
        }

        public ConnectionStatusType ConnectionStatus
        {
            get
            {
                return _connectionStatus;
            }
            set
            {
                if (value != _connectionStatus)
                {
                    _connectionStatus = value;
                    OnPropertyChanged("ConnectionStatus");
                }
            }
        }

        public string Drive { get; set; }

        public ObservableCollection<ServerView> Servers
        {
            get
            {
                return _servers;
            }
        }

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Handles the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="name">The name of the property the event is for.</param>
        [Localizable(false)]
        protected void OnPropertyChanged(string name)
        {
            // The handler is read inside the action and copied to a local, so the call goes to
            // whoever is subscribed when the action runs, and a handler removed between the check
            // and the call cannot cause a null call.
            Action action = () =>
            {
                var handler = PropertyChanged;
                if (handler != null) { handler(this, new PropertyChangedEventArgs(name)); }
            };
            Globals.RunOnUIThread(action);
        }
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        /// <summary>
        /// Keeps a PropertyChanged subscription on each server added to or removed from the
        /// collection. Only Add and Remove change the subscriptions; after every change the
        /// drive's status is recomputed.
        /// </summary>
        private void _servers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var newItem in e.NewItems)
                    {
                        if (newItem is ServerView)
                        {
                            ServerView serverView = (ServerView)newItem;
                            serverView.PropertyChanged += serverView_PropertyChanged;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var oldItem in e.OldItems)
                    {
                        if (oldItem is ServerView)
                        {
                            ServerView serverView = (ServerView)oldItem;
                            serverView.PropertyChanged -= serverView_PropertyChanged;
                        }
                    }
                    break;
            }
            // The "ConnectionStatus" name only selects the recompute branch below. Without this
            // step, removing the single server that held a higher status would leave the drive
            // showing that status.
            serverView_PropertyChanged(this, new PropertyChangedEventArgs("ConnectionStatus"));
        }

        private void serverView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ConnectionStatus":
                    // Starts at Good and keeps the largest value seen. With one server at Good and
                    // one at a higher value, the drive takes the higher value; with no servers it
                    // stays Good, and values below Good never lower it.
                    ConnectionStatusType newConnectionStatus = ConnectionStatusType.Good;
                    foreach (var server in _servers)
                    {
                        if (server.ConnectionStatus > newConnectionStatus)
                        {
                            newConnectionStatus = server.ConnectionStatus;
                        }
                    }
                    // The setter raises PropertyChanged only when the value actually differs, so
                    // recomputing to the same status stays silent.
                    ConnectionStatus = newConnectionStatus;
                    break;
            }
        }

        private ConnectionStatusType _connectionStatus;

        private ArrowState _remainingCapacityArrow;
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

        ObservableCollection<ServerView> _servers;
    }
}
