namespace OSIsoft.Tau.LogService.LogServiceClient
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Security;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using Newtonsoft.Json;
    using OSIsoft.Tau.Authentication;
    using OSIsoft.Tau.LogService.Contracts;
    using OSIsoft.Tau.LogService.LogServiceClient.Rules;
    using OSIsoft.Tau.RetryHandler;

    /// <summary>
    /// \brief Provides an class for buffering and sending OCS telemetry to OCS.
    /// 
    ///  The BufferedLogClient implements a queue for you. Simply invoke the Log method with a LogEvent as the argument. LogEvents will 
    ///  be sent to OCS when either (1) enough LogEvents have piled up or (2) about 5 seconds have passed since the last LogEvent was sent.
    /// </summary>
    /// <preliminary/>
    public class BufferedLogClient : IDisposable, IBufferedTelemetryWriter
    {
        /// <summary>
        /// Amount of time to wait (ms) until the initial posting of metadata,
        /// measured from time the BufferedLogClient instance constructor exits.
        /// </summary>
        public const Int32 MetadataDelayMs = 5000;

        /// <summary>
        /// Interval between posts of metadata (ms).
        /// </summary>
        public const Int32 MetadataIntervalMs = 24 * 60 * 60 * 1000;

        /// <summary>
        /// An HTTP Client used to make requests to OCS
        /// </summary>
        private HttpClient _client;

        /// <summary>
        /// An Http Client Handler used to set proxy if needed.
        /// </summary>
        private HttpClientHandler _httpClientHandler;

        /// <summary>
        /// Dynamic proxy setup through System Proxy.
        /// </summary>
        private IWebProxy _systemWebProxy;

        /// <summary>
        /// The OCS server to target.
        /// </summary>
        private string _server;

        /// <summary>
        /// The URL on the LogService on the targetted server
        /// </summary>
        private string _coreUrl = "Tau/Log/";

        /// <summary>
        /// The ID of the OCS client on that target server
        /// </summary>
        private string _tenant = String.Empty;

        /// <summary>
        /// The maximum number of messages which may exist in the sending queue.
        /// When this value is reached, the BufferedLog drains the queue to
        /// OCS.
        /// </summary>
        private UInt32 _targetMaxQueueSize;

        /// <summary>
        /// The default max queue size to be used.
        /// </summary>
        private UInt32 _defaultMaxQueueSize = 10;

        /// <summary>
        /// The maximum amount of time (seconds) which LogEvents are left on the
        /// queue before being promptly sent.
        /// </summary>
        private UInt32 _targetMaxWaitSeconds;

        /// <summary>
        /// The default max wait (in seconds) to be used.
        /// </summary>
        private UInt32 _defaultMaxWaitSeconds = 5;

        /// <summary>
        /// The pending queue of LogEvents to send to the server
        /// </summary>
        private ConcurrentQueue<LogEvent> _evtQueue;

        /// <summary>
        /// All currently executing tasks.
        /// </summary>
        private ConcurrentDictionary<int, Task> _executingTasks;

        /// <summary>
        /// Tracks the last time stamp sent out to OCS.
        /// </summary>
        private DateTime _lastTimestamp;

        /// <summary>
        /// The internal clock which will trigger the next flush
        /// </summary>
        private Timer _clock;

        /// <summary>
        /// The interval (in milisecond) between retry
        /// </summary>
        private UInt32 _retryInterval;

        /// <summary>
        /// The default retry interval (in milisecond) to be used.
        /// </summary>
        private UInt32 _defaultRetryInterval = 2000;

        /// <summary>
        /// The maxi number of retry attempts in case of failure
        /// </summary>
        private UInt32 _retryAttempts;

        /// <summary>
        /// The default retry attempts to be used.
        /// </summary>
        private UInt32 _defaultRetryAttempts = 3;

        // Event rate statistics...

        /// <summary>
        /// The current or most recently computed value of the messaging rate
        /// </summary>
        private Double _currentMessagingRate;

        /// <summary>
        /// The last time when the _messageCount got to 0 (in ticks).
        /// </summary>
        private Int64 _lastTicks;

        /// <summary>
        /// The count of messages.
        /// </summary>
        private Int32 _messageCount;

        /// <summary>
        /// Store the product name.
        /// </summary>
        private static String _productName = String.Empty;

        /// <summary>
        /// Store the product version.
        /// </summary>
        private static String _productVersion = String.Empty;

        #region Filter

        /// <summary>
        /// The rule engine.
        /// </summary>
        private RuleEngine _engine;

        #endregion

        #region Metadata

        /// <summary>
        /// The timer to keep track of when we last sent the metadata.
        /// </summary>
        private Timer _timer;

        #endregion

        /// <summary>
        /// The Buffered Log Service client
        /// </summary>
        public BufferedLogClient()
        {
        }

        /// <summary>
        /// Initializes a new Buffered Log Service client and sets the
        /// properties which describe the product which is producing the log messages.
        /// </summary>
        /// <param name="application">The name of the application for the events will be sent ("MyDemoApplication")</param>
        /// <param name="server">The OCS server with which to communicate</param>
        /// <param name="tenant">The ID of the Telemetry Service client on that OCS server</param>
        /// <param name="serviceId">Authentication based on client ID</param>
        /// <param name="password">Authentication based on client secret</param>
        /// <param name="authNamespace">Name of authentication endpoint</param>
        /// <param name="authRealm">Name of security realm with all LOB applications</param>
        /// <param name="productVersion">the version of the product. This is used when compiling the product metadata.</param>
        public BufferedLogClient(string application, string server, string tenant, SecureString serviceId, SecureString password, string authNamespace, string authRealm, string productVersion)
        {
            application = RegularizeAppName(application);
            // These fields are static, so the most recently constructed client sets the product
            // name and version that every instance reports in its metadata.
            _productName = application;
            _productVersion = productVersion;

            // Set up the HttpClient and its BaseAddress...
            _httpClientHandler = new HttpClientHandler();
            // The system proxy is resolved once at construction and reused for every request made
            // through this handler.
            _systemWebProxy = WebRequest.GetSystemWebProxy();
            _httpClientHandler.Proxy = _systemWebProxy;
            _client = HttpClientFactory.Create(_httpClientHandler, new ClientAuthenticationMessageHandler(RestServiceAuthenticationManager.GetAuthenticationHeader, new RestServiceAuthenticationManager(authNamespace, authRealm, serviceId, password), null));
            // The trailing slash is added before BaseAddress is set, so relative URLs keep the
            // last path segment of the server address.
            if (!String.IsNullOrEmpty(server) && !server.EndsWith("/"))
            {
                server += "/";
            }

            _server = server;
            _client.BaseAddress = new Uri(server);
            // Events from this constructor carry the ID returned by LogClient.GetClientId. The
            // tenant argument goes only to the rule engine.
            _tenant = LogClient.GetClientId();
            // This is relative to BaseAddress. For example, application "MyDemoApplication" and
            // tenant "t1" give "Tau/Log/MyDemoApplication/t1".
            _coreUrl = _coreUrl + application + "/" + _tenant;

            // Every constructor starts from the same defaults: 10 events, 5 s, 3 attempts, 2000
            // ms. The properties can change them afterwards.
            _targetMaxQueueSize = _defaultMaxQueueSize;
            _targetMaxWaitSeconds = _defaultMaxWaitSeconds;
            _retryAttempts = _defaultRetryAttempts;
            _retryInterval = _defaultRetryInterval;
            // The timer is one-shot (period Infinite), and FlushCallback re-arms it when it
            // finishes, so timer flushes never overlap. The queue and task dictionary are assigned
            // on the next lines, well before the first tick 5 s later.
            _clock = new Timer(this.FlushCallback, null, _targetMaxWaitSeconds * 1000, Timeout.Infinite);
            _evtQueue = new ConcurrentQueue<LogEvent>();
            _executingTasks = new ConcurrentDictionary<int, Task>();
            _lastTimestamp = DateTime.UtcNow;

            // Initialize the filter engine.
            _engine = new RuleEngine(this, application, server, tenant, serviceId, password, authNamespace, authRealm);

            // Initialize the metadata handling.
            _timer = new Timer(this.SendMetadataInfo, null, MetadataDelayMs, MetadataIntervalMs);
        }

        /// <summary>
        /// Initializes a new Buffered Log Service client with the default product name.
        /// Use this constructor when you want the log events to be logged under a particular product
        /// name, but don't care about writing information about the host or customer who is running the
        /// product.
        /// </summary>
        /// <param name="application">The name of the application for the events will be sent ("MyDemoApplication")</param>
        /// <param name="server">The OCS server with which to communicate</param>
        /// <param name="tenant">The ID of the Telemetry Service client on that OCS server</param>
        /// <param name="serviceId">Authentication based on client ID</param>
        /// <param name="password">Authentication based on client secret</param>
        /// <param name="authNamespace">Name of authentication endpoint</param>
        /// <param name="authRealm">Name of security realm with all LOB applications</param>
        public BufferedLogClient(string application, string server, string tenant, SecureString serviceId, SecureString password, string authNamespace, string authRealm)
        {
            application = RegularizeAppName(application);
            // Set up the HttpClient and its BaseAddress...
            _httpClientHandler = new HttpClientHandler();
            _systemWebProxy = WebRequest.GetSystemWebProxy();
            _httpClientHandler.Proxy = _systemWebProxy;
            _client = HttpClientFactory.Create(_httpClientHandler, new ClientAuthenticationMessageHandler(RestServiceAuthenticationManager.GetAuthenticationHeader, new RestServiceAuthenticationManager(authNamespace, authRealm, serviceId, password), null));
            if (!String.IsNullOrEmpty(server) && !server.EndsWith("/"))
            {
                server += "/";
            }

            _server = server;
            _client.BaseAddress = new Uri(server);
            _tenant = tenant;
            _coreUrl = _coreUrl + application + "/" + _tenant;

            _targetMaxQueueSize = _defaultMaxQueueSize;
            _targetMaxWaitSeconds = _defaultMaxWaitSeconds;
            _retryAttempts = _defaultRetryAttempts;
            _retryInterval = _defaultRetryInterval;
            _clock = new Timer(this.FlushCallback, null, _targetMaxWaitSeconds * 1000, Timeout.Infinite);
            _evtQueue = new ConcurrentQueue<LogEvent>();
            _executingTasks = new ConcurrentDictionary<int, Task>();
            _lastTimestamp = DateTime.UtcNow;

            // Initialize the filter engine.
            _engine = new RuleEngine(this, application, server, tenant, serviceId, password, authNamespace, authRealm);
        }

        /// <summary>
        /// Initializes a new Buffered Log Service client and sets the
        /// properties which describe the product which is producing the log messages.
        /// </summary>
        /// <param name="application">The name of the application for the events will be sent ("MyDemoApplication")</param>
        /// <param name="server">The OCS server with which to communicate</param>
        /// <param name="tenant">The ID of the Telemetry Service client on that OCS server</param>
        /// <param name="serviceId">Authentication based on client ID</param>
        /// <param name="authcert">Certificate used for authentication</param>
        /// <param name="authNamespace">Name of authentication endpoint</param>
        /// <param name="authRealm">Name of security realm with all LOB applications</param>
        public BufferedLogClient(string application, string server, string tenant, SecureString serviceId, X509Certificate2 authcert, string authNamespace, string authRealm)
        {
            application = RegularizeAppName(application);
            // Set up the HttpClient and its BaseAddress...
            _httpClientHandler = new HttpClientHandler();
            _systemWebProxy = WebRequest.GetSystemWebProxy();
            _httpClientHandler.Proxy = _systemWebProxy;
            CertificateBasedAuthenticationManager certAuthorizationManager = new CertificateBasedAuthenticationManager(authNamespace, authRealm, serviceId, authcert);
            ClientAuthenticationMessageHandler authHandler = new ClientAuthenticationMessageHandler(CertificateBasedAuthenticationManager.GetAuthenticationHeader, certAuthorizationManager, null);
            _client = HttpClientFactory.Create(_httpClientHandler, new DelegatingHandler[] { authHandler });
            if (!String.IsNullOrEmpty(server) && !server.EndsWith("/"))
            {
                server += "/";
            }

            _server = server;
            _client.BaseAddress = new Uri(server);
            _tenant = tenant;
            _coreUrl = _coreUrl + application + "/" + _tenant;

            _targetMaxQueueSize = _defaultMaxQueueSize;
            _targetMaxWaitSeconds = _defaultMaxWaitSeconds;
            _retryAttempts = _defaultRetryAttempts;
            _retryInterval = _defaultRetryInterval;
            _clock = new Timer(this.FlushCallback, null, _targetMaxWaitSeconds * 1000, Timeout.Infinite);
            _evtQueue = new ConcurrentQueue<LogEvent>();
            _executingTasks = new ConcurrentDictionary<int, Task>();
            _lastTimestamp = DateTime.UtcNow;

            // Initialize the filter engine.
            _engine = new RuleEngine(this, application, server, tenant, serviceId, authcert, authNamespace, authRealm);
        }

        /// <summary>
        /// Gets or sets the maximum size of the event queue. This value
        /// is used to determine when the client should flush its buffered events to OCS.
        /// </summary>
        public uint MaxQueueSize
        {
            get
            {
                return _targetMaxQueueSize;
            }

            set
            {
                _targetMaxQueueSize = value;
            }
        }

        /// <summary>
        /// Gets the current messaging rate in Events per Minute. Be sure to call a few times in order to get a valid result!
        /// </summary>
        public double MessagingRate
        {
            get
            {
                return _currentMessagingRate;
            }
        }

        /// <summary>
        /// Gets or sets how long to hold an event on the queue before it gets sent.
        /// </summary>
        public uint WaitTime
        {
            get
            {
                return _targetMaxWaitSeconds;
            }

            set
            {
                _targetMaxWaitSeconds = value;

                // restart the clock...
                _clock.Change(_targetMaxWaitSeconds * 1000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Gets or sets the retry interval. This is the interval between two retries in case a post attempt to OCS failed.
        /// </summary>
        public uint RetryInterval
        {
            get
            {
                return _retryInterval;
            }

            set
            {
                // Do not allow a retry time of 0 seconds.
                if (value > 0)
                {
                    _retryInterval = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of retry attempts in case a post attempt to OCS failed.
        /// </summary>
        public uint RetryAttempts
        {
            get
            {
                return _retryAttempts;
            }

            set
            {
                // There is no lower bound here, so 0 is stored as given.
                _retryAttempts = value;
            }
        }

        /// <summary>
        /// Use the internal log facility for internal errors.
        /// </summary>
        /// <param name="message">Internal error message</param>
        public void InternalError(dynamic message)
        {
            // Internal errors take the same path as ordinary events, so they are filtered, counted
            // in the rate and batched.
            this.Write(message);
        }

        /// <summary>
        /// Post events on the queue
        /// </summary>
        /// <param name="payload">Event that need to be sent to OCS</param>
        public void Write(dynamic payload)
        {
            // The rate is updated before filtering, so blocked events still count toward it. Rules
            // receive that rate.
            UpdateRate();

            string action = String.Empty;

            // The event is dropped only when a rule matched and its action is "block", compared
            // without regard to case. Any other action lets the event through.
            if (_engine.Execute(payload, this._currentMessagingRate, out action) && action.ToLower() == "block")
            {
                return;
            }

            LogEvent nextItem = new LogEvent();

            // Add LogEvent to the queue.
            nextItem.TenantId = _tenant;
            nextItem.Payload = payload;

            _evtQueue.Enqueue(nextItem);

            // Reaching the size flushes synchronously on the writer's thread, which starts the
            // post. A MaxQueueSize of 0 makes every Write flush.
            if (_evtQueue.Count >= _targetMaxQueueSize)
            {
                FlushToCloud();
            }
        }

        /// <summary>
        /// If any LogEvents are on the queue, send them immediately
        /// </summary>
        /// <param name="state">Object to provide state for the timer.</param>
        public void FlushCallback(object state)
        {
            // The count check keeps an idle client from posting empty batches every cycle.
            if (_evtQueue.Count > 0)
            {
                FlushToCloud();
            }

            // Restart the clock...
            _clock.Change(_targetMaxWaitSeconds * 1000, Timeout.Infinite);
        }

        /// <summary>
        /// Dispose the message transmission task.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Track whether Dispose has been called.
        private bool _disposed;

        /// <summary>
        /// Dispose the message transmission task.
        /// </summary>
        /// <param name="disposing">Needed to see if this needs to be fully disposed or not.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            // If disposing equals true, dispose all managed
            // and unmanaged resources.
            if (disposing)
            {
                // Stop timer work.
                _clock.Change(Timeout.Infinite, Timeout.Infinite);

                // Finish the pending send if there are any in progress.
                if (_executingTasks.Count > 0)
                {
                    // The tasks are copied into a list so WaitAll gets a fixed array even while
                    // continuations remove entries from the dictionary.
                    List<Task> taskList = new List<Task>();
                    try
                    {
                        foreach (Task item in _executingTasks.Values)
                        {
                            taskList.Add(item);
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError("Error working with the list of pending tasks: " + ex.Message);
                    }

                    try
                    {
                        Task.WaitAll(taskList.ToArray());
                    }
                    catch (AggregateException ex)
                    {
                        Trace.TraceError("Error on pending PostAsync: " + ex.Message);
                    }
                }

                // Send any pending message.
                if (_evtQueue.Count > 0)
                {
                    // Remaining events are posted after in-flight sends finish and before _client
                    // is disposed, because the post uses _client.
                    Task<HttpResponseMessage> httpTask = PostMessages();

                    if (httpTask != null)
                    {
                        // This blocks until the final post completes, so Dispose does not return
                        // while the last batch is still in flight.
                        System.Net.Http.HttpResponseMessage response = httpTask.Result;
                    }
                }

                if (_client != null)
                {
                    _client.Dispose();
                }

                if (_httpClientHandler != null)
                {
                    _httpClientHandler.Dispose();
                }

                // Dispose internal client for filter engine.
                if (_engine != null)
                {
                    _engine.Dispose();
                }

                // Dispose of metadata timer.
                if (_timer != null)
                {
                    _timer.Dispose();
                }

                // Dispose of clock.
                if (_clock != null)
                {
                    _clock.Dispose();
                }

                // _disposed is set only on the disposing path. The finalizer path releases
                // nothing, and a later Dispose call still runs in full.
                _disposed = true;
            }
        }

        /// <summary>
        /// Finalizer to free resources used.
        /// </summary>
        ~BufferedLogClient()
        {
            Dispose(false);
        }

        /// <summary>
        /// Make sure the application name follows up the REST service naming conventions.
        /// </summary>
        /// <param name="application">application name to be checked. Produce a default product name if the string isn't valid.</param>
        /// <returns>Regularized name</returns>
        private String RegularizeAppName(String application)
        {
            // All spaces are removed first. The name must then start with a letter and be 3 to 63
            // letters or digits. For example, "My App 1" becomes "MyApp1", while "ab" or "App-1"
            // become "DefaultAppLog". A null name throws here.
            application = application.Replace(" ", String.Empty);
            Match m = Regex.Match(application, "^[A-Za-z][A-Za-z0-9]{2,62}$");

            if (m.Success)
            {
                return application;
            }
            else
            {
                return "DefaultAppLog";
            }
        }

        /// <summary>
        /// Flush pending messages and post messages to OCS.
        /// </summary>
        private void FlushToCloud()
        {
            LogEvent[] toBeSent = null;
            String jsonEvents = null;

            // Serialization happens inside the try block, so a failure while serializing reaches
            // the trace rather than the caller of Write or FlushCallback.
            try
            {
                toBeSent = ExtractMessages();
                jsonEvents = JsonConvert.SerializeObject(toBeSent);

                // The count query matches the batch length. For example, 10 events post to
                // "Tau/Log/MyDemoApplication/t1?count=10" relative to BaseAddress.
                String url = _coreUrl + "?count=" + toBeSent.Length.ToString();
                StringContent sc = new StringContent(jsonEvents, Encoding.Default, "application/json");

                // Set up the RetryPolicy to connect to the service.
                RESTRetryPolicy myRetryPolicy = new RESTRetryPolicy(new FixedIntervalRetryStrategy(TimeSpan.FromMilliseconds(_retryInterval), (int)_retryAttempts));

                // Set up the post function following the pattern of existing method.
                myRetryPolicy.PostProvider = _client.PostAsync;

                // Perform the post in an asychronous way. Save the task in order to ensure completeness when Dispose is called.
                Task<HttpResponseMessage> sendTask = myRetryPolicy.ExecutePost(url, sc);

                // When the task resolves, this closure will remove it from the executing tasks queue.
                _executingTasks.AddOrUpdate(sendTask.Id, sendTask, (id, tsk) => tsk);

                sendTask.ContinueWith((x) =>
                {
                    // Remove the task from our list after it is done for cleaning purpose.
                    Task outItem;

                    // Keys are task Ids, so each send removes only its own entry. Dispose waits on
                    // whatever is still registered.
                    _executingTasks.TryRemove(x.Id, out outItem);
                });
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error on PostAsync: " + ex.Message);
            }
        }

        /// <summary>
        /// Extract a logEvent array of all pending events
        /// </summary>
        /// <returns>Array of LogEvent to send</returns>
        private LogEvent[] ExtractMessages()
        {
            LogEvent outItem = new LogEvent();

            // Only as many items as the queue holds at this point are dequeued, and each is taken
            // once. Events enqueued after that stay on the queue for the next flush.
            List<LogEvent> extracted = new List<LogEvent>();
            int pending = _evtQueue.Count;

            for (int i = 0; i < pending && _evtQueue.TryDequeue(out outItem); i++)
            {
                // Remove the extracted events.
                extracted.Add(outItem);
            }
            LogEvent[] toBeSent = extracted.ToArray();
            // Timestamps are adjusted after removal from the queue and before serialization, so
            // the posted JSON carries the adjusted values.
            AdjustTimes(toBeSent);
            return toBeSent;
        }

        /// <summary>
        /// Send the pending Events to OCS
        /// </summary>
        /// <returns> Http response message</returns>
        private Task<HttpResponseMessage> PostMessages()
        {
            LogEvent[] toBeSent = ExtractMessages();
            Task<HttpResponseMessage> postTask = null;

            var stringPayload = JsonConvert.SerializeObject(toBeSent);

            try
            {
                var url = _coreUrl + "?count=" + toBeSent.Length.ToString();
                StringContent sc = new StringContent(stringPayload, Encoding.Default, "application/json");

                // Set up the RetryPolicy to connect to the service.
                RESTRetryPolicy myRetryPolicy = new RESTRetryPolicy(new FixedIntervalRetryStrategy(TimeSpan.FromMilliseconds(_retryInterval), (int)_retryAttempts));

                // Set up the post function following the pattern of existing method.
                myRetryPolicy.PostProvider = _client.PostAsync;
                postTask = myRetryPolicy.ExecutePost(url, sc);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error on PostAsync: " + ex.Message);
            }

            // The result is null when building the request threw. Dispose checks for this before
            // reading Result.
            return postTask;
        }

        /// <summary>
        /// Timestamps are expected to be in time order, and must be unique. We adjust the times here.
        /// </summary>
        /// <param name="evts">Array of log events</param>
        private void AdjustTimes(LogEvent[] evts)
        {
            DateTime t0;

            foreach (var item in evts)
            {
                // _lastTimestamp carries over between batches, so timestamps stay strictly
                // increasing across flushes as well as within one. For example, with a last value
                // of T, two events stamped T-1s and T become T+1 tick and T+2 ticks. Timestamps
                // are changed in place on the extracted events.
                if (item.Timestamp <= _lastTimestamp)
                {
                    t0 = _lastTimestamp;
                    item.Timestamp = t0.AddTicks(1);
                    _lastTimestamp = item.Timestamp;
                }

                _lastTimestamp = item.Timestamp;
            }
        }

        #region Event rate calculator

        /// <summary>
        /// Convenience method for telemetry gathering.
        /// Attempts to compute the writing rate with each call; the counting
        /// window is rolled back after every 100 messages.
        /// </summary>
        private void UpdateRate()
        {
            // If you can update the message count, then the rate has changed.
            Int64 ticks = DateTime.UtcNow.Ticks;
            _messageCount++;

            // On the 101st call the count drops to 1 and the window restarts at the current tick.
            // The rate is not recomputed on that call, so the previous value stands.
            if (_messageCount > 100)
            {
                // Roll the moving window back by 100 counts...
                _messageCount -= 100;
                _lastTicks = ticks;
            }
            else
            {
                // _lastTicks starts at 0, so until the first roll-over the delta spans almost the
                // whole tick range and the rate stays near 0. This is why MessagingRate needs
                // several calls before it means anything.
                Int64 deltaTicks = ticks - _lastTicks;
                if (deltaTicks == 0)
                {
                    deltaTicks = 1;
                }
                // 600,000,000 ticks is one minute, so this gives events per minute. The division
                // is done in Int64 and truncates before the result becomes a double. For example,
                // 50 events over 30 s (300,000,000 ticks) gives 50 * 600000000 / 300000000 = 100.
                _currentMessagingRate = _messageCount * 600000000L / deltaTicks;
            }
        }
        #endregion

        #region Metadata

        /// <summary>
        /// Send product specific metadata to the cloud.
        /// </summary>
        /// <param name="state"> internal state object, for the Timer object.</param>
        private void SendMetadataInfo(object state)
        {
            // This runs on a timer thread and blocks until the post and its retries finish. It
            // first runs 5 s after construction and then every 86,400,000 ms (24 h). Only the
            // constructor that takes productVersion starts this timer.
            try
            {
                dynamic payload = LogClient.GetMachinesMetadata(_productName, _productVersion);

                // Metadata posts to "Tau/Log/MachineMetadata/{tenant}", not under the application path
                // used for events.
                StringBuilder u = new StringBuilder("Tau/Log/");
                u.Append("MachineMetadata/");
                u.Append(_tenant);

                WriteMetadata(u.ToString(), payload);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Error on metadata post: " + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Write data that includes a type name with it.
        /// </summary>
        /// <param name="url">URL to write the metadata to.</param>
        /// <param name="payload">the metadata to write.</param>
        private HttpResponseMessage WriteMetadata(string url, dynamic payload)
        {
            // Metadata posts also count toward the messaging rate and pass through the same rules
            // as events.
            UpdateRate();

            string action = string.Empty;

            if (_engine.Execute(payload, this._currentMessagingRate, out action) && action.ToLower() == "block")
            {
                // A blocked metadata payload gets a synthetic 201 Created, so the caller sees
                // success without any request being sent.
                return new HttpResponseMessage(HttpStatusCode.Created);
            }

            string messageString = JsonConvert.SerializeObject(payload);

            // Set up the RetryPolicy to connect to the service.
            RESTRetryPolicy myRetryPolicy = new RESTRetryPolicy(new FixedIntervalRetryStrategy(TimeSpan.FromSeconds(1), 5));

            // Set up the post function following the pattern of existing method.
            myRetryPolicy.PostProvider = _client.PostAsync;
            // Metadata is sent as UTF-16 with 1 s between tries and up to 5 tries. Event batches
            // use Encoding.Default and the RetryInterval and RetryAttempts settings.
            Task<HttpResponseMessage> postTask = myRetryPolicy.ExecutePost(url, new StringContent(messageString, Encoding.Unicode, "application/json"));

            // await the response
            return postTask.Result;
        }
    }
}
