/*
 * Polls the notifications service over a WCF client and feeds the runtime status of each watched
 * notification to its listener, built on ANServiceStatusBase like the analysis status class.
 * Service status is reduced to the release version: any change, including to or from null when the
 * service can't be reached, raises a service-status change. Object states are fetched in one
 * request for all listener IDs. Only listeners whose ObserveState reports a change get
 * UpdateState(true), posted to CallbackSyncContext.
 */
using System;
using System.Collections.Generic;
using OSIsoft.PINotifications.WCF;
using System.ServiceModel;
using OSIsoft.AN.Library;
using System.Linq;
using NLog;
using System.Threading;

namespace OSIsoft.AN.Service
{
    internal sealed class ANNotificationServiceStatus
        : ANServiceStatusBase<RuntimeStatus>, IANNotificationServiceStatus
    {
        private readonly IANWCFClientToNotification _client;

        public ANNotificationServiceStatus(IANWCFClientToNotification clientToNotificationWCFClient)
            : this(clientToNotificationWCFClient, ANSystemClock.Instance, new ANThreadingTimer())
        { }

        internal ANNotificationServiceStatus(IANWCFClientToNotification clientToNotificationWCFClient, IANClock clock, IANTimer timer, SynchronizationContext callbackSyncContext = null)
            : base(clock, timer, callbackSyncContext)
        {
            if (clientToNotificationWCFClient == null) { throw new ArgumentNullException(nameof(clientToNotificationWCFClient)); }
            if (timer == null) { throw new ArgumentNullException(nameof(timer)); }
            if (clock == null) { throw new ArgumentNullException(nameof(clock)); }

            _client = clientToNotificationWCFClient;
        }

        public Uri ServiceUri
        {
            get
            {
                return _client.ServiceUri;
            }
        }

        /// <summary>
        /// Last seen release version; null before the first successful poll and after any failed
        /// one.
        /// </summary>
        private Int32? ServiceVersion
        {
            get;
            set;
        }

        /// <summary>
        /// There is no load or statistics data to poll here; false reports success.
        /// </summary>
        protected override Boolean CheckForServiceDetailChanges()
        {
            return false;
        }

        protected override Boolean CheckForServiceStatusChanges()
        {
            Int32? serviceVersion = null;
            Boolean stateChanged = false;

            try
            {
                // The null-conditional makes a null status give a null version, which is treated
                // the same as an unreachable service.
                serviceVersion = _client.GetServiceStatus()?.ReleaseVersion;
            }
            catch (TimeoutException ex)
            {
                serviceVersion = null;
                _Logger.Debug(ex);
            }
            catch (CommunicationException ex)
            {
                serviceVersion = null;
                _Logger.Debug(ex);
            }

            // Example: a version of 3 followed by a failed poll gives null and raises a change;
            // the next successful poll with 3 raises another change.
            if (serviceVersion != ServiceVersion)
            {
                ServiceVersion = serviceVersion;

                // Status version has changed. We assume all states have become invalid.
                stateChanged = true;
            }

            if (stateChanged)
            {
                CallbackSyncContext.SafePost(() =>
                {
                    RaiseServiceStatusChange();
                }
                );
            }

            // return true to indicate we were unsuccessful
            return (serviceVersion == null);
        }

        protected override Boolean CheckForObjectStateChanges(IEnumerable<IANObjectStateChangeListener<RuntimeStatus>> listeners)
        {
            // All listener IDs go in a single request, with no chunking.
            var guids = new NotificationRuntimeStatusGuids { NotificationGuids = listeners.Select(l => l.ID).ToList() };
            var listenersArray = listeners.ToArray();

            NotificationRuntimeStatusResponse response = CheckForStatusChangeFromNotificationService(guids);

            if (response != null)
            {
                // Indexes the response by Id; a response that repeats an Id makes ToDictionary
                // throw, and that exception is not caught in this method.
                var items = response.Status.ToDictionary(s => s.Id, s => s);

                Boolean[] changedNotifications = new Boolean[listenersArray.Length];
                // Set true as soon as any listener reports a change; it decides whether anything
                // is posted below.
                Boolean isConnectedToNotification = false;
                RuntimeStatus status;

                for (int i = 0; i < listenersArray.Length; i++)
                {
                    if (items.TryGetValue(listenersArray[i].ID, out status))
                    {
                        // Called notification state observers
                        isConnectedToNotification |= changedNotifications[i] = listenersArray[i].ObserveState(status);
                    }
                }

                // Nothing is posted when no listener changed, so a poll with unchanged states
                // costs no callbacks.
                if (isConnectedToNotification)
                {
                    CallbackSyncContext.SafePost(() =>
                    {
                        for (int i = 0; i < changedNotifications.Length; i++)
                        {
                            if (changedNotifications[i])
                            {
                                listenersArray[i].UpdateState(true);
                            }
                        }
                    }
                    );
                }
            }

            // Always returns false; when the response is null, nothing is posted and listeners are
            // not told of the lost connection here.
            return false;

        }

        /// <summary>
        /// Turns timeouts and communication faults into a null response; any other exception
        /// propagates.
        /// </summary>
        private NotificationRuntimeStatusResponse CheckForStatusChangeFromNotificationService(NotificationRuntimeStatusGuids guids)
        {
            try
            {
                return _client.GetNotificationRuntimeStatusByID(guids);
            }
            catch (TimeoutException ex)
            {
                _Logger.Debug(ex);
                return null;
            }
            catch (CommunicationException ex)
            {
                _Logger.Debug(ex);
                return null;
            }
        }

        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
    }
}
