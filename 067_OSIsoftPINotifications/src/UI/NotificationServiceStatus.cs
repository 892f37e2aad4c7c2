/*
 * Polls a notification service through a WCF client on a background loop and publishes what it
 * finds as events on the explorer context's event aggregator. Start runs CheckOnce every WaitTime.
 * Each pass copies the client, the selected element and the queued notification rules under one
 * lock, then runs the AF rule status lookup and the service calls together. Rule status requests
 * arrive as aggregator messages and stay queued until the element or the PI system changes. Errors
 * in a pass are logged instead of thrown, so the loop keeps going.
 */
using NLog;
using OSIsoft.PINotifications.Client;
using OSIsoft.PINotifications.WCF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace OSIsoft.PINotifications.UI
{
    /// <summary>
    /// Class for checking the status of the notification service, including the service itself and the notifications in
    /// the service.
    /// </summary>
    internal class NotificationServiceStatus
    {
        public NotificationServiceStatus(IPISystemExplorerContext pseContext) : this(pseContext, new NotificationAFStatusHelper())
        { }

        public NotificationServiceStatus(IPISystemExplorerContext pseContext, INotificationAFStatusHelper afStatusHelper)
        {
            _pseContext = pseContext;
            _afStatusHelper = afStatusHelper;
            _wcfClient = _pseContext.WCFClient;

            // Keeps _wcfClient in step with the context whenever the PI system changes.
            _pseContext.PISystemChanged += PISystemChanged;

            // With the thread pool option, AddRequest can run on any thread, which is why it takes
            // _lock.
            _pseContext.EventAggregator.Subscribe<NotificationRuleStatusRequest>(AddRequest, ThreadOption.ThreadPool, ReferenceStrength.Strong);

            // Default poll interval. It is read again on every loop iteration, so a change takes
            // effect after the current delay ends.
            WaitTime = TimeSpan.FromSeconds(5);
        }

        public TimeSpan WaitTime { get; set; }

        /// <summary>
        /// Rules queued for the previous element no longer apply, so the queue is emptied along
        /// with the new selection.
        /// </summary>
        public void SetCurrentElement(Guid? id)
        {
            lock (_lock)
            {
                _currentElement = id;
                _notificationsToUpdate.Clear();
            }
        }

        /// <summary>
        /// Only the first call creates the loop. Later calls return the same task and ignore their
        /// token.
        /// </summary>
        public Task Start(CancellationToken cancellationToken = default(CancellationToken))
        {
            if (_runningTask == null)
            {
                _Logger.Info("Starting NotificationServiceStatus");
                _runningTask = StartUpdateStatus(cancellationToken);
            }

            return _runningTask;
        }

        public async Task CheckOnce()
        {
            _Logger.Trace("Starting service check");

            try
            {
                IPINotificationsWCFClientManager client;
                Guid? currentElement;
                List<object> toRefreshStatus;

                // The state is copied under the lock so the slow calls below run without holding
                // it. The rule set is copied, not cleared, so the same rules are queried again on
                // every pass.
                lock (_lock)
                {
                    client = _wcfClient;
                    currentElement = _currentElement;

                    toRefreshStatus = _notificationsToUpdate.ToList();
                }

                Task[] tasks = new Task[2];

                if (client != null)
                {
                    tasks[0] = DoAFStatusUpdate(toRefreshStatus);
                    tasks[1] = DoClientCalls(client, currentElement);

                    // If either branch throws, the catch below logs a warning and the loop carries
                    // on.
                    await Task.WhenAll(tasks);
                }
                else
                {
                    _Logger.Trace("No client factory set");
                }
            }
            catch (Exception e)
            {
                _Logger.Warn(e, "Unexpected error getting service status");
            }
        }

        /// <summary>
        /// A null status means the call failed, giving Disconnected. "Running" gives Connected,
        /// "Initializing" or "Initialized" gives ConnectedButNotReady, and any other string gives
        /// Unknown.
        /// </summary>
        private static ServiceConnectionStatus GetConnectionStatus(ServiceStatus status)
        {
            if (status != null)
            {
                switch (status.Status)
                {
                    case "Running":
                        return ServiceConnectionStatus.Connected;
                    case "Initializing":
                    case "Initialized":
                        return ServiceConnectionStatus.ConnectedButNotReady;

                    default:
                        return ServiceConnectionStatus.Unknown;
                }
            }
            else
            {
                return ServiceConnectionStatus.Disconnected;
            }
        }

        /// <summary>
        /// Because the queue is a HashSet, a rule requested several times is queried once per pass.
        /// </summary>
        private void AddRequest(NotificationRuleStatusRequest message)
        {
            lock (_lock)
            {
                _notificationsToUpdate.Add(message.NotificationRule);
            }
        }

        private async Task DoAFStatusUpdate(List<object> toRefreshStatus)
        {
            // Runs the helper's synchronous lookup on the thread pool so it does not block the
            // caller.
            var statusUpdates = await Task.Run(() =>
            {
                return _afStatusHelper.GetStatus(toRefreshStatus);
            });

            // Raises one UpdatedAFStatus event for each rule the helper returned.
            foreach (object ruleElement in statusUpdates)
            {
                await _pseContext.EventAggregator.RaiseEventAsync(new UpdatedAFStatus
                {
                    NotificationRule = ruleElement
                });
            }
        }

        private Task StartUpdateStatus(CancellationToken token)
        {
            return Task.Run(async () =>
            {
                // Cancelling the token makes Task.Delay throw, which ends the task in the
                // cancelled state.
                while (!token.IsCancellationRequested)
                {
                    await CheckOnce();
                    await Task.Delay(WaitTime, token);
                }
            }, token);
        }

        private async Task DoClientCalls(IPINotificationsWCFClientManager client, Guid? currentElement)
        {
            Task serviceTask = GetServiceStatusAndRaiseEvent(client);

            // Service status is always requested. Element runtime statuses are requested only when
            // an element is selected.
            if (currentElement == null)
            {
                // No element selected. Just do the service status.
                await serviceTask;
            }
            else
            {
                Task  notificationTask = GetNotificationStatusAndRaiseEvent(client, currentElement.Value);

                await Task.WhenAll(new [] {serviceTask, notificationTask});
            }
        }

        private async Task GetServiceStatusAndRaiseEvent(IPINotificationsWCFClientManager client)
        {
            ServiceStatus status;
            Exception exception = null;

            try
            {
                // If this fails, status becomes null, which maps to Disconnected, and the
                // exception travels with the info.
                status = client.GetServiceStatus();
            }
            catch (Exception e)
            {
                status = null;
                exception = e;
                _Logger.Trace(e, "Error making GetStatus call for service status");
            }

            // The info is built and raised even after a failure, so listeners still see the
            // disconnected state and its cause.
            ServiceStatusInformation info = new ServiceStatusInformation
            {
                Status = status,
                ConnectionStatus = GetConnectionStatus(status),
                ClientUri = client.ServiceUri,
                Exception = exception,
                LastChecked = DateTime.Now
            };

            await _pseContext.EventAggregator.RaiseEventAsync(new UpdatedServiceStatusInfo
            {
                Info = info
            });
        }

        private async Task GetNotificationStatusAndRaiseEvent(IPINotificationsWCFClientManager client, Guid elementId)
        {
            try
            {
                // Pages start at 1 and hold up to 50 entries. For example, if page 1 reports
                // NextPage 2 and page 2 reports none, two events are raised.
                int page = 1;
                const int count = 50;

                do
                {
                    PagedResult<WCF.RuntimeStatus> result = client.GetNotificationRuntimeStatusByElement(elementId, page, count);
                    // Entries are keyed by Id. A duplicate Id within one page throws, and the
                    // catch below ends the paging.
                    var statuses = result.Data.ToDictionary(s => s.Id, s => new UI.RuntimeStatus
                    {
                        Status = s.Status,
                        ErrorReason = new ObservableCollection<string>(s.ErrorReason)
                    });

                    await _pseContext.EventAggregator.RaiseEventAsync(new UpdatedRuntimeStatus(statuses));

                    if (!result.PagingInfo.NextPage.HasValue)
                    {
                        break;
                    }

                    page = result.PagingInfo.NextPage.Value;
                } while (true);
            }
            catch (Exception e)
            {
                // A failure stops paging. Events already raised for earlier pages stay in effect.
                _Logger.Trace(e, "Error making GetStatus call for notification runtime statuses");
            }
        }

        /// <summary>
        /// A new PI system brings a new client, so the selection and the queued rules are dropped.
        /// </summary>
        private void PISystemChanged(object sender, System.EventArgs e)
        {
            lock (_lock)
            {
                _wcfClient = _pseContext.WCFClient;
                _currentElement = null;
                _notificationsToUpdate.Clear();
            }
        }

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        private readonly IPISystemExplorerContext _pseContext;
        private readonly INotificationAFStatusHelper _afStatusHelper;

        /// <summary>
        /// Set once by Start and returned on later calls.
        /// </summary>
        private Task _runningTask;
        private IPINotificationsWCFClientManager _wcfClient;
        private Guid? _currentElement;

        private readonly object _lock = new object();
        /// <summary>
        /// Read and written only under _lock, because AddRequest runs on thread pool threads.
        /// </summary>
        private HashSet<object> _notificationsToUpdate = new HashSet<object>();
    }
}
