using OSIsoft.PI.Net;
using OSIsoft.PI.Net.BufferHealth;
using OSIsoft.SMT.Buffering.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// This class defines the construct that represents a buffer server.
    /// This may either be a normal buffer server, a logical buffer server, or a collective
    /// </summary>
    public class ServerView : System.ComponentModel.INotifyPropertyChanged, IServerItem, IRemainingCapacityArrow
    {
        /// <summary>
        /// The data binding arrow that will be used to indicate the queue capacity.
        /// If set to up, then there is a lot of space in the queue.
        /// If set to dw, then the buffering is close to full.
        /// </summary>
        private ArrowState _bufferingStatusArrow;

        /// <summary>
        /// The description of the issue
        /// </summary>
        private string _bufferingStatusDescription;

        /// <summary>
        /// The data binding indicator of the connection status.
        /// </summary>
        private ConnectionStatusType _connectionStatus;

        /// <summary>
        /// The number of events in the queue.
        /// </summary>
        private string _eventsInQueue;

        /// <summary>
        /// The data binding arrow that will be used to indicate the rate at which pi is rewriting events to the PI Server.
        /// </summary>
        private ArrowState _eventsInQueueArrow;

        /// <summary>
        /// The backing variable the Identity property.
        /// </summary>
        private string _identity;

        /// <summary>
        /// The capacity of the queue.
        /// </summary>
        private string _queueCapacity;

        /// <summary>
        /// The data binding arrow that will be used to indicate the queue capacity.
        /// If set to up, then there is a lot of space in the queue.
        /// If set to dw, then the buffering is close to full.
        /// </summary>
        private ArrowState _remainingCapacityArrow;

        /// <summary>
        /// The total sum of events rewritten to the server.
        /// </summary>
        private string _totalEventsSent;

        /// <summary>
        /// The data binding arrow that will be used to indicate the rate at which pi is rewriting events to the PI Server.
        /// </summary>
        private ArrowState _totalEventsSentArrow;

        /// <summary>
        /// A flat represenation of the PointErrors
        /// </summary>
        internal ObservableCollection<PointsInErrorViewModel> _issues = new ObservableCollection<PointsInErrorViewModel>();

        /// <summary>
        /// The backing variable for the Drives property.
        /// </summary>
        private ObservableCollection<BufferQueueDrive> _drives = new ObservableCollection<BufferQueueDrive>();

        /// <summary>
        /// Initializes a new instance of the ServerView class.
        /// </summary>
        /// <param name="topLevel">A reference to the top level window that is managing all of the data bindings.</param>
        public ServerView(BufferingManagerView topLevel)
        {
            this.TopLevel = topLevel;

            // GetDefaultView returns the one default view shared by every binding made directly to
            // _issues, so this filter applies to all of them.
            IssuesFilter = (CollectionView)CollectionViewSource.GetDefaultView(_issues);
            IssuesFilter.Filter = IssuesFilter_Filter;
        }

        /// <summary>
        /// Always Normal for this class.
        /// </summary>
        public BufferingManagerView.BufferServerViewTypes BufferServerViewType
        {
            get 
            {
                return BufferingManagerView.BufferServerViewTypes.Normal;
            }
        }
        
        /// <summary>
        /// Set both for collectives and for their members. Parent tells the two apart.
        /// </summary>
        public bool IsCollective { get; set; }

        public ICommand SelectServerCommand
        {
            get
            {
                // Selecting an item shows it and sets the two menu levels from its place in the
                // hierarchy.
                return new DelegateCommand(x =>
                    {
                        this.TopLevel.DisplayItem = this;
                        if (IsCollective)
                        {
                            // A collective without a parent heads the first menu level and the
                            // second level is cleared. A collective with a parent puts that parent
                            // in the first level and itself in the second.
                            if (Parent == null)
                            {
                                this.TopLevel.Level1Menu = this;
                                this.TopLevel.Level2Menu = null;
                            }
                            else
                            {
                                this.TopLevel.Level1Menu = this.Parent;
                                this.TopLevel.Level2Menu = this;
                            }
                        }
                        else
                        {
                            // A non-collective server clears the first level and shows itself in
                            // the second.
                            this.TopLevel.Level1Menu = null;
                            this.TopLevel.Level2Menu = this;
                        }
                    },
                    y => { return true; });
            }
        }

        /// <summary>
        /// Identity of the data source
        /// </summary>
        public string Identity
        {
            get
            {
                return _identity;
            }
            set
            {
                // Setters raise PropertyChanged only when the value actually changes, so assigning
                // the same value again sends no notification.
                if (_identity != value)
                {
                    _identity = value;
                    this.OnPropertyChanged(NonLocalizable.Identity);
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public System.Windows.Data.CollectionView IssuesFilter { get; set; }
        
        /// <summary>
        /// Gets or sets a value indicating the name of the buffer that the ServerView instance will represent.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the window that will manage the bindings.
        /// </summary>
        public BufferingManagerView TopLevel { get; set; }

        /// <summary>
        /// Gets or sets a list of servers contained in the collective if this is a collective.
        /// </summary>
        public ObservableCollection<ServerView> Servers { get; set; }

        /// <summary>
        /// Gets or sets the parent class that is known to contain this node's hierarchy.
        /// </summary>
        public ServerView Parent { get; set; }

        #region properties for data binding
        /// <summary>
        /// Gets or sets the information about resources that buffering has allocated. 
        /// </summary>
        public ObservableCollection<BufferQueueDrive> Drives
        {
            get
            {
                return _drives;
            }

            // Replacing the collection raises no change notification. Only changes inside the
            // collection reach bindings.
            set
            {
                _drives = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the connection status.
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

        /// <summary>
        /// Gets or sets a value indicating whether the queue capacity arrow should point up or down.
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
        /// Gets or sets a value indicating the number of events sent to the PI Server as a harmless string.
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

        /// <summary>
        /// Each entry pairs an event count with the time it was recorded.
        /// EventsPerSecondValueConverter compares the oldest time with DateTime.Now, so the times
        /// must be local. Assigning a new queue raises no change notification.
        /// </summary>
        public Queue<System.Tuple<uint, DateTime>> SessionEventsSent { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the number of events still waiting in the queue to be sent as a harmless string.
        /// </summary>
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
        /// Gets or sets a value indicating the path to the queue.
        /// </summary>
        public string QueueLocation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the remaining capacity arrow should point up or down.
        /// </summary>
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

        /// <summary>
        /// Gets or sets a value indicating the status message for the buffering queue.
        /// </summary>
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

        /// <summary>
        /// Gets or sets a value indicating the total capacity of the queue.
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
        #endregion
        
        /// <summary>
        /// Anything that is not a PointsInErrorViewModel is hidden from the view.
        /// </summary>
        private bool IssuesFilter_Filter(object obj)
        {
            if (!(obj is PointsInErrorViewModel))
                return false;

            PointsInErrorViewModel Issue = (PointsInErrorViewModel)obj;
            // Issues with the Default or MemoryUsage ID stay in _issues but are hidden from the
            // view.
            if (Issue.Issue.ID == BufferHealthIssueID.Default || Issue.Issue.ID == BufferHealthIssueID.MemoryUsage)
                return false;

            return true;
        }


        /// <summary>
        /// Notify data binding that a notification may need to be sent to the property if it is data bound.
        /// </summary>
        /// <param name="name">The name of the property.</param>
        [System.ComponentModel.Localizable(false)]
        protected void OnPropertyChanged(string name)
        {
            // The handler is copied to a local first, so a subscriber leaving between the null
            // check and the call cannot cause a null reference.
            Action act = () =>
            {
                PropertyChangedEventHandler handler = this.PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(name));
                }
            };

            // The event is raised via Globals.RunOnUIThread rather than directly on the caller's
            // thread.
            Globals.RunOnUIThread(act);
        }
        
    }

    /// <summary>
    /// This class provides the ability to convert a value for use as a data binding source.
    /// </summary>
    /// <exception cref="NotImplementedException">Only Convert is implemented.</exception>
    internal class BufferHealthToImageValueConverter : IValueConverter
    {
        /// <summary>
        /// Convert a value to a different type.
        /// </summary>
        /// <param name="value">The value to be converted.</param>
        /// <param name="targetType">The type to be converted to.</param>
        /// <param name="parameter">An unused parameter.</param>
        /// <param name="culture">The current culture.</param>
        /// <returns>Object that represents the converted value of a different type.</returns>
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Expects a LogicalServerHealthCollection. If it has no HostInformation entry, the
            // host is shown as bad.
            LogicalServerHealthCollection HostHealth = value as LogicalServerHealthCollection;
            if (HostHealth == null || !HostHealth.Contains(LogicalServerBufferHealth.HostInformation))
            {
                return Globals.ImageBad16;
            }
            PIStatistic<LogicalServerBufferHealth> LBH = HostHealth[LogicalServerBufferHealth.HostInformation];
            // Bad and Critical share the bad icon. Any status not listed falls back to the warning
            // icon.
            switch ((BufferHealthStatus)LBH.Value)
            {
                case BufferHealthStatus.Bad:
                    return Globals.ImageBad16;
                case BufferHealthStatus.Critical:
                    return Globals.ImageBad16;
                case BufferHealthStatus.Good:
                    return Globals.ImageGood16;
                case BufferHealthStatus.Warning:
                    return Globals.ImageWarning16;
                default:
                    return Globals.ImageWarning16;
            }
        }

        /// <summary>
        /// Throws NotImplementedException
        /// </summary>
        /// <param name="value">Not implemented</param>
        /// <param name="targetType">Not implemented</param>
        /// <param name="parameter">Not implemented</param>
        /// <param name="culture">Not implemented</param>
        /// <returns>Throw NotImplementedException</returns>
        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Builds a server or collective icon with a connection status badge drawn over it.
    /// </summary>
    internal class ServerViewToImageMultiValueConverter : IMultiValueConverter
    {
        public object Convert(
            object[] values,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            ServerView sv = values[0] as ServerView;
            if (sv == null)
                return null;

            // Only the string "48" selects the large icons. Any other parameter, or none, gives
            // the small ones.
            bool big = parameter != null && parameter.ToString() == "48";

            DrawingGroup drawingGroup = new DrawingGroup();

            // Only a collective without a parent gets the collective icon. Member collectives,
            // logical servers and physical servers all get the server icon.
            if (sv.IsCollective && sv.Parent == null)
            {
                if (big)
                    drawingGroup.Children.Add(new ImageDrawing(Globals.ImageCollective48, new Rect(0, 0, 48, 48)));
                else 
                    drawingGroup.Children.Add(new ImageDrawing(Globals.ImageCollective, new Rect(0, 0, 20, 20)));
            }
            else
            {//logical and physical are the same
                if (big)
                    drawingGroup.Children.Add(new ImageDrawing(Globals.ImageServer48, new Rect(0, 0, 48, 48)));
                else
                    drawingGroup.Children.Add(new ImageDrawing(Globals.ImageServer, new Rect(0, 0, 20, 20)));
            }

            // The badge overlaps the lower right of the base icon. Large: a 32 by 32 badge at
            // 24,24 reaches 56, so the drawing measures 56 by 56 over the 48 base. Small: a 16 by
            // 16 badge at 7,7 gives 23 by 23 over the 20 base. Any status other than Good or
            // Warning gets the bad badge.
            switch (sv.ConnectionStatus)
            {
                case ConnectionStatusType.Good:
                    if (big)
                        drawingGroup.Children.Add(new ImageDrawing(Globals.ImageGood24, new Rect(24, 24, 32, 32)));
                    else 
                        drawingGroup.Children.Add(new ImageDrawing(Globals.ImageGood16Medium, new Rect(7, 7, 16, 16)));
                    break;
                case ConnectionStatusType.Warning:
                    if (big)
                        drawingGroup.Children.Add(new ImageDrawing(Globals.ImageWarning24, new Rect(24, 24, 32, 32)));
                    else 
                        drawingGroup.Children.Add(new ImageDrawing(Globals.ImageWarning16Medium, new Rect(7, 7, 16, 16)));
                    break;
                default:
                    if (big)
                        drawingGroup.Children.Add(new ImageDrawing(Globals.ImageBad24, new Rect(24, 24, 32, 32)));
                    else 
                        drawingGroup.Children.Add(new ImageDrawing(Globals.ImageBad16Medium, new Rect(7, 7, 16, 16)));
                    break;
            }

            return new DrawingImage(drawingGroup);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Turns a SessionEventsSent queue into an events-per-second text, or null when there is
    /// nothing to show.
    /// </summary>
    internal class EventsPerSecondValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var q = value as Queue<System.Tuple<uint, DateTime>>;
            if (q == null)
            {
                return null;
            }

           if (q.Count == 0)
          {
                return null;
           }

            // The rate is the sum of all queued counts divided by the seconds since the oldest
            // entry. Example: entries of 100, 200 and 300 events, with the oldest recorded 60
            // seconds ago, give 600 / 60 = 10 events per second.
            uint totalEventsInFIFO = 0;
            foreach (var val in q)
            {
                totalEventsInFIFO += val.Item1;
            }

            // Peek returns the oldest entry, because Queue is first in, first out.
            TimeSpan timeInFIFO = System.DateTime.Now - q.Peek().Item2;
            // A queue whose counts sum to zero gives no text, just like a null or empty queue.
            if (totalEventsInFIFO == 0)
            {
                return null;
            }

            double epsRounded = Math.Round(totalEventsInFIFO / timeInFIFO.TotalSeconds);

            // A rate that rounds to zero and a rate of exactly one each use their own resource
            // string. Other rates are formatted into the plural text. Math.Round rounds halves to
            // even, so 0.4 gives 0, 1.5 gives 2 and 2.5 gives 2.
            if (epsRounded == 0)
            {
                return Resources.__1_event_per_second_;
            }
            else if (epsRounded == 1)
            {
                return Resources._1_event_per_second_;
            }
            else
            {
                return string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.__0__events_per_second_, epsRounded);
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
