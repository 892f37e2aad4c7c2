using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.IO;
using System.Collections.Generic;
using OSIsoft.Tau.RetryHandler;
using System.Threading;
using OSIsoft.Tau.Authentication;
using OSIsoft.Tau.LogService.Contracts;
using System.Security.Cryptography.X509Certificates;
using System.Security;
using System.Globalization;
using OSIsoft.Tau.LogService.LogServiceClient.Rules;
using System.Text;
using System.Text.RegularExpressions;

namespace OSIsoft.Tau.LogService.LogServiceClient
{
    public class LogClient : ITelemetryClient, IDisposable
    {
        /// <summary>
        /// These are static, so they are shared by every LogClient in the process. Each box-product
        /// constructor overwrites them, and the metadata callback of every instance reads the
        /// latest values.
        /// </summary>
        private static string _productName = string.Empty;
        private static string _productVersion = string.Empty;

        #region Constants
        /// <summary>
        /// Delay after construction before the first metadata event.
        /// </summary>
        public const int MetadataDelayMs = 10000; //10 s
        /// <summary>
        /// 86,400,000 ms = 24 × 60 × 60 × 1000, one day between metadata events.
        /// </summary>
        public const int MetadataIntervalMs = 86400000; //1 day
        #endregion

        #region private variables
        /// <summary>
        /// The path is relative with no leading slash, so it resolves under BaseAddress and
        /// concatenates directly after _server. Each constructor appends the application once,
        /// giving "Tau/Log/{application}/"; the tenant is appended per call.
        /// </summary>
        private string _coreUrl = "Tau/Log/";
        private string _tenant = string.Empty;
        private bool _disposed;
        private System.Net.Http.HttpClient _client;
        private System.Net.Http.HttpClientHandler _httpClientHandler;
        private System.Net.IWebProxy _systemWebProxy;
        private string _server;
        /// <summary>
        /// These defaults are applied by every constructor and stay in force until SetRetryPolicy
        /// is called again.
        /// </summary>
        private int _retryCount = 5;
        private TimeSpan _retryInterval = new TimeSpan(0, 0, 1);
        private AsyncRetryStrategy _retryStrategy = AsyncRetryStrategy.FixedInterval;
        private RESTRetryPolicy _policy;
        private double _currentMessagingRate;
        private long _lastTicks;
        private int _messageCount;
        private RuleEngine _engine;
        private bool _isBoxProduct;
        /// <summary>
        /// Created only by the box-product constructor: the first metadata event fires after
        /// MetadataDelayMs and then every MetadataIntervalMs. The other constructors leave it null.
        /// </summary>
        private Timer _timer;

        #endregion
        #region Constructors

        /// <summary>
        /// Creates an instance of LogClient using the retry policy Fixed Interval with retry interval 1 second and attempts 5 to log the message
        /// </summary>
        public LogClient()
        {
        }


        /// <summary>
        /// Creates an instance of LogClient using the retry policy Fixed Interval with retry interval 1 second and attempts 5 to log the message
        /// Uses WebProxy with DefaultCredentials to Authenticate from behind proxy
        /// Uses http ClientHanlder to add LogServiceAuthenticationHeader before sending the request to LogService
        /// </summary>
        /// <param name="application">The application name or Product Name to be used in the URL path</param>
        /// <param name="server">The server URI</param>
        /// <param name="tenant">The tenant name or Product Id to be used in the URL path</param>
        /// <param name="serviceId">The serviceID to create service header</param>
        /// <param name="password">The password to create service header</param>
        /// <param name="authNamespace">The authentication namespace</param>
        /// <param name="authRealm">The authentication realm</param>
        /// <param name="productVersion">Product version</param>
        public LogClient(string application, string server, string tenant, SecureString serviceId, SecureString password, string authNamespace, string authRealm, string productVersion) 
        {
            // Only this constructor sets the flag. With it set, Write and WriteAsync replace any
            // tenant argument with GetClientId() in the URL, while the rule engine still receives
            // the tenant as passed. The Update, Get and Delete overloads that take a tenant use it
            // unchanged.
            _isBoxProduct = true;

            // The name is normalized before it is stored as the static product name, so the
            // metadata reports the normalized name.
            application = RegularizeAppName(application);

            _productName = application;
            _productVersion = productVersion;

            _httpClientHandler = new HttpClientHandler();
            _systemWebProxy = WebRequest.GetSystemWebProxy();
            // DefaultCredentials belong to the account the process runs as. They are offered only
            // to the proxy; the log service gets its credentials from the authentication handler.
            _systemWebProxy.Credentials = CredentialCache.DefaultCredentials;
            _httpClientHandler.Proxy = _systemWebProxy;

            // Handlers run in the order given: the authentication handler wraps the HTTP handler,
            // so it adds its header to every request sent through this client, including each
            // retry.
            _client = HttpClientFactory.Create(
                //uses http ClientHanlder to add LogServiceAuthenticationHeader before sending the request to LogService
                _httpClientHandler //uses WebProxy with DefaultCredentials to Authenticate from behind proxy
                , new ClientAuthenticationMessageHandler(RestServiceAuthenticationManager.GetAuthenticationHeader, new RestServiceAuthenticationManager(authNamespace, authRealm, serviceId, password)));


            if (!string.IsNullOrEmpty(server) && !server.EndsWith("/"))
            {
                // _server must end in '/' because request URLs are built by plain string
                // concatenation with _coreUrl, which has no leading slash.
                server = server + @"/";
            }

            // BaseAddress takes the server once the trailing slash is added; new Uri throws for a
            // null, empty or relative server. Write, Update and the metadata event post relative
            // paths that resolve against this address, while Get and Delete build absolute URLs
            // from _server, so both keep any final path segment of the server.
            _client.BaseAddress = new Uri(server);
            _server = server;
            // Box products address events by this per-machine id instead of the tenant argument.
            _tenant = GetClientId();
            _coreUrl += application + @"/";

            // This must run after _client is created, because the policy binds _client's methods
            // directly.
            SetRetryPolicy(_retryCount, _retryInterval, _retryStrategy);

            _messageCount = 0;
            // The first rate window starts at construction, so the first figures count time since
            // the client was created, not since the first message.
            _lastTicks = DateTime.UtcNow.Ticks;
            _currentMessagingRate = 0;
            // The engine receives the slash-terminated server, the tenant argument as passed and a
            // reference to this client.
            _engine = new RuleEngine(this, application, server, tenant, serviceId, password, authNamespace, authRealm);

            //Send machine metadata after a delay and then once a day

            _timer = new System.Threading.Timer(SendMetadataInfo, null, MetadataDelayMs, MetadataIntervalMs);
            
        }


        /// <summary>
        /// Creates an instance of LogClient using the retry policy Fixed Interval with retry interval 1 second and attempts 5 to log the message
        /// Uses WebProxy with DefaultCredentials to Authenticate from behind proxy
        /// Uses http ClientHanlder to add LogServiceAuthenticationHeader before sending the request to LogService
        /// </summary>
        /// <param name="application">The application name to be used in the URL path</param>
        /// <param name="server">The server URI</param>
        /// <param name="tenant">The tenant name to be used in the URL path</param>
        /// <param name="serviceId">The serviceID to create service header</param>
        /// <param name="password">The password to create service header</param>
        /// <param name="authNamespace">The authentication namespace</param>
        /// <param name="authRealm">The authentication realm</param>
        public LogClient(string application, string server, string tenant, SecureString serviceId, SecureString password, string authNamespace, string authRealm)
        {
            application = RegularizeAppName(application);

            _httpClientHandler = new HttpClientHandler();
            _systemWebProxy = WebRequest.GetSystemWebProxy();
            _systemWebProxy.Credentials = CredentialCache.DefaultCredentials;
            _httpClientHandler.Proxy = _systemWebProxy;

             _client = HttpClientFactory.Create(
                //uses http ClientHanlder to add LogServiceAuthenticationHeader before sending the request to LogService
                _httpClientHandler //uses WebProxy with DefaultCredentials to Authenticate from behind proxy
                , new ClientAuthenticationMessageHandler(RestServiceAuthenticationManager.GetAuthenticationHeader, new RestServiceAuthenticationManager(authNamespace, authRealm, serviceId, password)));


            if (!string.IsNullOrEmpty(server) && !server.EndsWith("/"))
            {
                server = server + @"/";
            }
            
            _client.BaseAddress = new Uri(server);
            _server = server;
            _tenant = tenant;
            _coreUrl += application + @"/";

            SetRetryPolicy(_retryCount, _retryInterval, _retryStrategy);

            _messageCount = 0;
            _lastTicks = DateTime.UtcNow.Ticks;
            _currentMessagingRate = 0;
            _engine = new RuleEngine(this, application, server, tenant, serviceId, password, authNamespace, authRealm);
        }

        /// <summary>
        /// Creates an instance of LogClient using the retry policy Fixed Interval with retry interval 1 second and attempts 5 to log the message
        /// </summary>
        /// <param name="application">The application name to be used in the URL path</param>
        /// <param name="server">The server URI</param>
        /// <param name="tenant">The tenant name to be used in the URL path</param>
        /// <param name="authNamespace">The authentication namespace</param>
        /// <param name="authRealm">The authentication realm</param>
        public LogClient(string application, string server, string tenant, SecureString serviceId, X509Certificate2 authcert, string authNamespace, string authRealm)
        {
            application = RegularizeAppName(application);

            _httpClientHandler = new HttpClientHandler();
            _systemWebProxy = WebRequest.GetSystemWebProxy();
            _systemWebProxy.Credentials = CredentialCache.DefaultCredentials;
            _httpClientHandler.Proxy = _systemWebProxy;

            var authenticationManage = new CertificateBasedAuthenticationManager(authNamespace, authRealm, serviceId, authcert);
            // This is the same handler chain as in the other constructors, but with a
            // certificate-based manager instead of a service id and password.
            var authenticationHanler = new ClientAuthenticationMessageHandler(CertificateBasedAuthenticationManager.GetAuthenticationHeader, authenticationManage);
            _client = HttpClientFactory.Create(_httpClientHandler, authenticationHanler);


            if (!string.IsNullOrEmpty(server) && !server.EndsWith("/"))
            {
                server = server + @"/";
            }

            _client.BaseAddress = new Uri(server);
            _server = server;
            _tenant = tenant;
            _coreUrl += application + @"/";

            SetRetryPolicy(_retryCount, _retryInterval, _retryStrategy);
            _messageCount = 0;
            _lastTicks = DateTime.UtcNow.Ticks;
            _currentMessagingRate = 0;
            _engine = new RuleEngine(this, application, server, tenant, serviceId, authcert, authNamespace, authRealm);

        }

        #endregion
        #region Public methods

        /// <summary>
        /// Gets the messaging rate
        /// </summary>
        public double MessagingRate
        {
            // Messages per minute as last computed by UpdateRate; it stays 0 until the first
            // write.
            get { return _currentMessagingRate; }
        }

        /// <summary>
        /// Gets the retry count
        /// </summary>
        public int RetryCount
        {
            get { return _retryCount; }
        }

        /// <summary>
        /// Gets the retry interval
        /// </summary>
        public TimeSpan RetryInterval
        {
            get { return _retryInterval; }
        }

        /// <summary>
        /// Gets the retry strategy
        /// </summary>
        public AsyncRetryStrategy AsyncRetryStrategy
        {
            get { return _retryStrategy; }
        }

        /// <summary>
        /// Handel internal exceptions messages by logging the errior as an event to LogService web core
        /// </summary>
        /// <example>
        /// <code>        
        /// catch (Exception ex)
        /// {
        ///     logger.InternalError(ex);
        ///     throw;
        /// }
        /// </code>
        /// </example> 
        /// <param name="message">The internal error message</param>
        public void InternalError(object message)
        {
            // The returned task is dropped, so the send and any failure happen after this returns.
            // The message passes through the rate count and the rules like any other write.
            this.WriteAsync(message);
        }


        /// <summary>
        ///  Sets the messages retry policy
        /// </summary>
        /// <param name="retryCount"><see cref="System.Int32">Int32</see> that specifies the number of retry attempts
        ///  <example>
        /// <code>
        /// var trace = new <see cref="TraceLogger"/> ();
        /// trace.SetRetryPolicy (3, new TimeSpan(0,0,1), AsyncRetryStrategy.BackoffInterval);
        /// </code>
        /// </example>
        /// </param>
        /// <param name="retryInterval">TimeSpan that specifies the time delay between retry attempts</param>
        /// <param name="asyncRetryStrategy">Specifies the <see cref="AsyncRetryStrategy"/> to defines how retries are made</param>
        public void SetRetryPolicy(int retryCount, TimeSpan retryInterval, AsyncRetryStrategy asyncRetryStrategy)
        {
            RetryStrategy retryStrategy;

            // Any value other than BackoffInterval, including an undefined enum value, falls back
            // to a fixed interval.
            if (asyncRetryStrategy == AsyncRetryStrategy.BackoffInterval)
            {
                retryStrategy = new BackoffRetryStrategy(retryInterval, retryCount);
            }
            else
            {
                retryStrategy = new FixedIntervalRetryStrategy(retryInterval, retryCount);
            }

            // The fields are stored only after the strategy has been built, so a strategy
            // constructor that throws leaves the previous settings in place.
            _retryCount = retryCount;
            _retryInterval = retryInterval;
            _retryStrategy = asyncRetryStrategy;

            // A new policy object replaces the old one for later calls; calls already started keep
            // running under the policy they began with.
            _policy = new RESTRetryPolicy(retryStrategy);
            // Requires _client. On an instance built with the parameterless constructor _client is
            // null, and binding its methods throws.
            _policy.PostProvider = _client.PostAsync;
            _policy.PutProvider = _client.PutAsync;
            _policy.GetProvider = _client.GetAsync;
            _policy.GetStreamProvider = _client.GetStreamAsync;
            _policy.DeleteProvider = _client.DeleteAsync;
        }

        /// <summary>
        /// Sends <see cref="System.Object">Object</see> message to the Azure AppLog web service using a <see cref="System.Threading.Task">Task</see> to implement the Asynchronous <see cref="Task">Task'(Of(TAsyncResult)) </see> model.
        /// This is a POST operation to the API service
        /// </summary>
        /// <param name="value">The T class object to store in the rest service</param>
        /// <param name="tenant">The tenant name to be used to identify this telmetry client</param>
        /// <returns>HttpResponseMessage
        /// <remarks>The return HttpResponse code can be:
        ///  201 - Created. The resource was created. (Message logging succeeded)
        ///  202 - Accepted. (Message logging is in progress). Not expected
        ///  400 - BadRequest. The request cannot be fulfilled. (Model is not correct, or the resource Id is duplicated)
        ///  401 - Unauthorized. Authorization has been denied for this request. 
        ///  404 - Not Found. The service requested has not been found. (The service AppLog endpoint is not correct or is down)
        ///  415 - UnsupportedMediaType. The message content type is not supported by service. The message must be of type application/json
        ///  500 - Internal Error. An error occurred on the server while processing the request.
        /// </remarks></returns>
        public Task<HttpResponseMessage> WriteAsync(object value, string tenant)
        {
            // In box mode the id is recomputed on every call, hashing the machine and domain names
            // again.
            if (_isBoxProduct) tenant = GetClientId();

            return WriteEvent(_coreUrl + tenant, value);
        }

        /// <summary>
        /// Sends <see cref="System.Object">Object</see> message to the Azure AppLog web service using a <see cref="System.Threading.Task">Task</see> to implement the Asynchronous <see cref="Task">Task'(Of(TAsyncResult)) </see> model.
        /// This is a POST operation to the API service. (Uses application and TenantID that were used to construct this AppLog)
        /// </summary>
        /// <param name="value">The T class object to store in the rest service</param>
        /// <returns>HttpResponseMessage
        /// <remarks>The return HttpResponse code can be:
        ///  201 - Created. The resource was created. (Message logging succeeded)
        ///  202 - Accepted. (Message logging is in progress). Not expected
        ///  400 - BadRequest. The request cannot be fulfilled. (Model is not correct, or the resource Id is duplicated)
        ///  401 - Unauthorized. Authorization has been denied for this request. (Service, or Tenant is not authorized)
        ///  404 - Not Found. The service requested not been found. (The service AppLog endpoint is not correct or is down)
        ///  415 - UnsupportedMediaType. The message content type is not supported by service. The message must be of type application/json
        ///  500 - Internal Error. An error occurred on the server
        /// </remarks></returns>
        public Task<HttpResponseMessage> WriteAsync(object value)
        {
            // For box products _tenant already holds the per-machine id.
            return WriteEvent(_coreUrl + _tenant, value);
        }

        /// <summary>
        /// Sends <see cref="System.Object">Object</see> message to the Azure AppLog web service using synchronous call
        /// This is a POST operation to the API service
        /// </summary>
        /// <param name="value">The T class object to store in the rest service</param>
        /// <param name="tenant">The tenant name to be used to identify this telmetry client</param>
        /// <returns>HttpResponseMessage
        /// <remarks>The return HttpResponse code can be:
        ///  201 - Created. The resource was created. (Message logging succeeded)
        ///  202 - Accepted. (Message logging is in progress). Not expected
        ///  400 - BadRequest. The request cannot be fulfilled. (Model is not correct, or the resource Id is duplicated)
        ///  401 - Unauthorized. Authorization has been denied for this request. 
        ///  404 - Not Found. The service requested has not been found. (The service AppLog endpoint is not correct or is down)
        ///  415 - UnsupportedMediaType. The message content type is not supported by service. The message must be of type application/json
        ///  500 - Internal Error. An error occurred on the server while processing the request.
        /// </remarks></returns>
        public HttpResponseMessage Write(object value, string tenant)
        {
            if (_isBoxProduct) tenant = GetClientId();

            return SynchronousWrite(_coreUrl + tenant, value);
        }

        /// <summary>
        /// Sends <see cref="System.Object">Object</see> message to the Azure AppLog web service using synchronous call. (Uses application and TenantID that were used to construct this AppLog)
        /// This is a POST operation to the API service
        /// </summary>
        /// <param name="value">The T class object to store in the rest service</param>
        /// <returns>HttpResponseMessage
        /// <remarks>The return HttpResponse code can be:
        ///  201 - Created. The resource was created. (Message logging succeeded)
        ///  202 - Accepted. (Message logging is in progress). Not expected
        ///  400 - BadRequest. The request cannot be fulfilled. (Model is not correct, or the resource Id is duplicated)
        ///  401 - Unauthorized. Authorization has been denied for this request. 
        ///  404 - Not Found. The service requested has not been found. (The service AppLog endpoint is not correct or is down)
        ///  415 - UnsupportedMediaType. The message content type is not supported by service. The message must be of type application/json
        ///  500 - Internal Error. An error occurred on the server while processing the request.
        /// </remarks></returns>
        public HttpResponseMessage Write(object value)
        {
            return SynchronousWrite(_coreUrl + _tenant, value);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrive the stored messages for the system, tenant and event type provided.
        /// This is GET operation to the API service.
        /// </summary>
        /// <param name="tenant">The tenant name</param>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <returns>Enumerable list of objects</returns>
        public IEnumerable<object> Get(string tenant, DateTime start, DateTime end)
        {
            string url = BuildGetString(_server + _coreUrl + tenant, start, end);

            return SynchronousGet(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrive the stored messages for the system, tenant and event type provided (Uses application and TenantID that were used to construct this AppLog)
        /// This is GET operation to the API service.
        /// </summary>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <returns>Enumerable list of objects</returns>
        public IEnumerable<object> Get(DateTime start, DateTime end)
        {
            string url = BuildGetString(_server + _coreUrl + _tenant, start, end);

            return SynchronousGet(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrive the stored messages for the system, tenant and event type provided. (Uses application, not tenant)
        /// This is GET operation to the API service.
        /// </summary>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <returns>Enumerable list of objects</returns>
        public IEnumerable<object> GetAll(DateTime start, DateTime end)
        {
            string url = BuildGetString(_server + _coreUrl , start, end);

            return SynchronousGet(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrieve the stored messages for the system, tenant and event type provided.
        /// This is GET operation to the API service.
        /// </summary>
        /// <param name="tenant">The tenant name</param>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <param name="pageCount">The page size</param>
        /// <param name="nextTenant">The next tenant name</param>
        /// <param name="nextCreationTime">The next time</param>
        /// <returns>Object</returns>
        public Object GetPage(string tenant, DateTime start, DateTime end, UInt16 pageCount, string nextTenant, string nextCreationTime)
        {
            string url = BuildGetStringPaged(_server + _coreUrl + tenant, start, end, pageCount, nextTenant, nextCreationTime);

            return SynchronousGetPaged(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrieve the stored messages for the system, tenant and event type provided (Uses application and TenantID that were used to construct this AppLog)
        /// This is GET operation to the API service.
        /// </summary>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <param name="pageCount">The page size</param>
        /// <param name="nextTenant">The next tenant name</param>
        /// <param name="nextCreationTime">The next time</param>
        /// <returns>Object</returns>
        public Object GetPage(DateTime start, DateTime end, UInt16 pageCount, string nextTenant, string nextCreationTime)
        {
            string url = BuildGetStringPaged(_server + _coreUrl + _tenant, start, end, pageCount, nextTenant, nextCreationTime);

            return SynchronousGetPaged(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrieve the stored messages for the system, tenant and event type provided. (Uses application, not tenant)
        /// This is GET operation to the API service.
        /// </summary>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <param name="pageCount">The page size</param>
        /// <param name="nextTenant">The next tenant name</param>
        /// <param name="nextCreationTime">The next time</param>
        /// <returns>Object</returns>
        public Object GetAllPage(DateTime start, DateTime end, UInt16 pageCount, string nextTenant, string nextCreationTime)
        {
            string url = BuildGetStringPaged(_server + _coreUrl, start, end, pageCount, nextTenant, nextCreationTime);

            return SynchronousGetPaged(url);
        }

        /// <summary>
        /// Makes synchronous call to the rest service to retrive the stored messages for the system, tenant and event type provided.
        /// This is GET operation to the API service.
        /// </summary>
        /// <param name="tenant">The tenant name</param>
        /// <param name="jschema">The event Type Name</param>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <returns>Enumerable list of objects</returns>
        public IEnumerable<object> GetByType(string tenant, string jschema, DateTime start, DateTime end)
        {
            string url = BuildGetStringTyped(_server + _coreUrl + tenant, jschema, start, end);
            
            return SynchronousGet(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrive the stored messages for the system, tenant and event type provided (Uses application and TenantID that were used to construct this AppLog)
        /// This is GET operation to the API service.
        /// </summary>
        /// <param name="jschema">The event Type Name</param>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <returns>Enumerable list of objects</returns>
        public IEnumerable<object> GetByType(string jschema, DateTime start, DateTime end)
        {
            string url = BuildGetStringTyped(_server + _coreUrl + _tenant, jschema, start, end);

            return SynchronousGet(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrieve the stored messages for the system, tenant and event type provided. (Uses application, not tenant)
        /// This is GET operation to the API service.
        /// </summary>
        /// <param name="jschema">The event Type Name</param>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <returns>Enumerable list of objects</returns>
        public IEnumerable<Object> GetAllByType(string jschema, DateTime start, DateTime end)
        {
            string url = BuildGetStringTyped(_server + _coreUrl, jschema, start, end);

            return SynchronousGet(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrieve the stored messages for the system, tenant and event type provided.
        /// This is GET operation to the API service.
        /// </summary>
        /// <param name="tenant">The tenant name</param>
        /// <param name="jschema">The event Type Name</param>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <param name="pageCount">The page size</param>
        /// <param name="nextTenant">The next tenant name</param>
        /// <param name="nextCreationTime">The next time</param>
        /// <returns>Object</returns>
        public Object GetByTypePage(string tenant, string jschema, DateTime start, DateTime end, UInt16 pageCount, string nextTenant, string nextCreationTime)
        {
            string url = BuildGetStringTypedPaged(_server + _coreUrl + tenant, jschema, start, end, pageCount, nextTenant, nextCreationTime);

            return SynchronousGetPaged(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrieve the stored messages for the system, tenant and event type provided (Uses application and TenantID that were used to construct this AppLog)
        /// This is GET operation to the API service.
        /// </summary>
        /// <param name="jschema">The event Type Name</param>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <param name="pageCount">The page size</param>
        /// <param name="nextTenant">The next tenant name</param>
        /// <param name="nextCreationTime">The next time</param>
        /// <returns>Object</returns>
        public Object GetByTypePage(string jschema, DateTime start, DateTime end, UInt16 pageCount, string nextTenant, string nextCreationTime)
        {
            string url = BuildGetStringTypedPaged(_server + _coreUrl + _tenant, jschema, start, end, pageCount, nextTenant, nextCreationTime);

            return SynchronousGetPaged(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrieve the stored messages for the system, tenant and event type provided. (Uses application, not tenant)
        /// This is GET operation to the API service.
        /// </summary>
        /// <param name="jschema">The event Type Name</param>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <param name="pageCount">The page size</param>
        /// <param name="nextTenant">The next tenant name</param>
        /// <param name="nextCreationTime">The next time</param>
        /// <returns>Object</returns>
        public Object GetAllByTypePage(string jschema, DateTime start, DateTime end, UInt16 pageCount, string nextTenant, string nextCreationTime)
        {
            string url = BuildGetStringTypedPaged(_server + _coreUrl, jschema, start, end, pageCount, nextTenant, nextCreationTime);

            return SynchronousGetPaged(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrive the stored messages for the system, tenant and event type provided. This is GET operation.
        /// </summary>
        /// <param name="tenant">The tenant name</param>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <returns>Task of Stream</returns>
        public Task<Stream> GetAsync(string tenant, DateTime start, DateTime end)
        {
            var url = BuildGetString(_server + _coreUrl + tenant, start, end);

            return GetEvent(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrive the stored messages for the system, tenant and event type provided (Uses application and TenantID that were used to construct this AppLog). This is GET operation.
        /// </summary>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <returns>Task of Stream</returns>
        public Task<Stream> GetAsync(DateTime start, DateTime end)
        {
            var url = BuildGetString(_server + _coreUrl + _tenant, start, end);

            return GetEvent(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrieve the stored messages for the system, tenant and event type provided. (Uses application, not tenant). This is GET operation
        /// </summary>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <returns>Task of Stream</returns>
        public Task<Stream> GetAllAsync(DateTime start, DateTime end)
        {
            var url = BuildGetString(_server + _coreUrl, start, end);

            return GetEvent(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrieve the stored messages for the system, tenant and event type provided. This is GET operation
        /// </summary>
        /// <param name="tenant">The tenant name</param>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <param name="pageSize">The page size</param>
        /// <param name="nextTenant">The next tenant name</param>
        /// <param name="nextTime">The next time</param>
        /// <returns>Task of Stream</returns>
        public Task<Stream> GetPagedAsync(string tenant, DateTime start, DateTime end, UInt16 pageSize, string nextTenant, string nextTime)
        {
            var url = BuildGetStringPaged(_server + _coreUrl + tenant, start, end, pageSize, nextTenant, nextTime);

            return GetEvent(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrieve the stored messages for the system, tenant and event type provided (Uses application and TenantID that were used to construct this AppLog). This is GET operation
        /// </summary>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <param name="pageSize">The page size</param>
        /// <param name="nextTenant">The next tenant name</param>
        /// <param name="nextTime">The next time</param>
        /// <returns>Task of Stream</returns>
        public Task<Stream> GetPagedAsync(DateTime start, DateTime end, UInt16 pageSize, string nextTenant, string nextTime)
        {
            var url = BuildGetStringPaged(_server + _coreUrl + _tenant, start, end, pageSize, nextTenant, nextTime);

            return GetEvent(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrieve the stored messages for the system, tenant and event type provided. (Uses application, not tenant). This is GET operation.
        /// </summary>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <param name="pageSize">The page size</param>
        /// <param name="nextTenant">The next tenant name</param>
        /// <param name="nextTime">The next time</param>
        /// <returns>Task of Stream</returns>
        public Task<Stream> GetAllPagedAsync(DateTime start, DateTime end, UInt16 pageSize, string nextTenant, string nextTime)
        {
            var url = BuildGetStringPaged(_server + _coreUrl, start, end, pageSize, nextTenant, nextTime);

            return GetEvent(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrive the stored messages for the system, tenant and event type provided. This is GET operation.
        /// </summary>
        /// <param name="tenant">The tenant name</param>
        /// <param name="jschema">The event Type Name</param>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <returns>Task of Stream</returns>
        public Task<Stream> GetByTypeAsync(string tenant, string jschema, DateTime start, DateTime end)
        {
            var url = BuildGetStringTyped(_server + _coreUrl + tenant, jschema, start, end);

            return GetEvent(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrive the stored messages for the system, tenant and event type provided (Uses application and TenantID that were used to construct this AppLog). This is GET operation.
        /// </summary>
        /// <param name="jschema">The event Type Name</param>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <returns>Task of Stream</returns>
        public Task<Stream> GetByTypeAsync(string jschema, DateTime start, DateTime end)
        {
            var url = BuildGetStringTyped(_server + _coreUrl + _tenant, jschema, start, end);

            return GetEvent(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrieve the stored messages for the system, tenant and event type provided. (Uses application, not tenant). This is GET operation
        /// </summary>
        /// <param name="jschema">The event Type Name</param>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <returns>Task of Stream</returns>
        public Task<Stream> GetAllByTypeAsync(string jschema, DateTime start, DateTime end)
        {
            var url = BuildGetStringTyped(_server + _coreUrl, jschema, start, end);

            return GetEvent(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrieve the stored messages for the system, tenant and event type provided. This is GET operation
        /// </summary>
        /// <param name="tenant">The tenant name</param>
        /// <param name="jschema">The event Type Name</param>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <param name="pageSize">The page size</param>
        /// <param name="nextTenant">The next tenant name</param>
        /// <param name="nextTime">The next time</param>
        /// <returns>Task of Stream</returns>
        public Task<Stream> GetByTypePageAsync(string tenant, string jschema, DateTime start, DateTime end, UInt16 pageSize, string nextTenant, string nextTime)
        {
            var url = BuildGetStringTypedPaged(_server + _coreUrl + tenant, jschema, start, end, pageSize, nextTenant, nextTime);

            return GetEvent(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrieve the stored messages for the system, tenant and event type provided (Uses application and TenantID that were used to construct this AppLog). This is GET operation
        /// </summary>
        /// <param name="jschema">The event Type Name</param>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <param name="pageSize">The page size</param>
        /// <param name="nextTenant">The next tenant name</param>
        /// <param name="nextTime">The next time</param>
        /// <returns>Task of Stream</returns>
        public Task<Stream> GetByTypePageAsync(string jschema, DateTime start, DateTime end, UInt16 pageSize, string nextTenant, string nextTime)
        {
            var url = BuildGetStringTypedPaged(_server + _coreUrl + _tenant, jschema, start, end, pageSize, nextTenant, nextTime);

            return GetEvent(url);
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrieve the stored messages for the system, tenant and event type provided. (Uses application, not tenant). This is GET operation.
        /// </summary>
        /// <param name="jschema">The event Type Name</param>
        /// <param name="start">The start time</param>
        /// <param name="end">The end time</param>
        /// <param name="pageSize">The page size</param>
        /// <param name="nextTenant">The next tenant name</param>
        /// <param name="nextTime">The next time</param>
        /// <returns>Task of Stream</returns>
        public Task<Stream> GetAllByTypePageAsync(string jschema, DateTime start, DateTime end, UInt16 pageSize, string nextTenant, string nextTime)
        {
            var url = BuildGetStringTypedPaged(_server + _coreUrl, jschema, start, end, pageSize, nextTenant, nextTime);

            return GetEvent(url);
        }

        /// <summary>
        /// Sends <see cref="System.Object">Object</see> message to the Azure AppLog web service using a <see cref="System.Threading.Task">Task</see> to implement the Asynchronous <see cref="Task">Task'(Of(TAsyncResult)) </see> model.
        /// This is a PUT operation to the API service
        /// </summary>
        /// <param name="value">The T class object to store in the rest service</param>
        /// <param name="tenant">The tenant name to be use to identify this telemetry client</param>
        /// <returns>HttpResponseMessage
        /// <remarks>The return HttpResponse code can be:
        ///  201 - Created. The resource was created. (Message logging succeeded)
        ///  202 - Accepted. (Message logging is in progress). Not expected
        ///  400 - BadRequest. The request cannot be fulfilled. (Model is not correct, or the resource Id is duplicated)
        ///  401 - Unauthorized. Authorization has been denied for this request. (Service, or Tenant is not authorized)
        ///  404 - Not Found. The service requested not been found. (The service AppLog endpoint is not correct or is down)
        ///  415 - UnsupportedMediaType. The message content type is not supported by service. The message must be of type application/json
        ///  500 - Internal Error. An error occurred on the server
        /// </remarks></returns>
        public Task<HttpResponseMessage> UpdateAsync(object value, string tenant)
        {
            return UpdateEvent(_coreUrl + tenant, value);
        }

        /// <summary>
        /// Sends <see cref="System.Object">Object</see> message to the Azure AppLog web service using a <see cref="System.Threading.Task">Task</see> to implement the Asynchronous <see cref="Task">Task'(Of(TAsyncResult)) </see> model.
        /// This is a PUT operation to the API service (Uses application and TenantID that were used to construct this AppLog).
        /// </summary>
        /// <param name="value">The T class object to store in the rest service</param>
        /// <returns>HttpResponseMessage
        /// <remarks>The return HttpResponse code can be:
        ///  201 - Created. The resource was created. (Message logging succeeded)
        ///  202 - Accepted. (Message logging is in progress). Not expected
        ///  400 - BadRequest. The request cannot be fulfilled. (Model is not correct, or the resource Id is duplicated)
        ///  401 - Unauthorized. Authorization has been denied for this request. (Service, or Tenant is not authorized)
        ///  404 - Not Found. The service requested not been found. (The service AppLog endpoint is not correct or is down)
        ///  415 - UnsupportedMediaType. The message content type is not supported by service. The message must be of type application/json
        ///  500 - Internal Error. An error occurred while processing the request
        /// </remarks></returns>
        public Task<HttpResponseMessage> UpdateAsync(object value)
        {
            return UpdateEvent(_coreUrl + _tenant, value);
        }

        /// <summary>
        /// Sends <see cref="System.Object">Object</see> message to the Azure AppLog web service using synchronous call.
        /// This is a PUT operation to the API service.
        /// </summary>
        /// <param name="value">The T class object to store in the rest service</param>
        /// <param name="tenant">The tenant name to be use to identify this telemetry client</param>
        /// <returns>HttpResponseMessage
        /// <remarks>The return HttpResponse code can be:
        ///  201 - Created. The resource was created. (Message logging succeeded)
        ///  202 - Accepted. (Message logging is in progress). Not expected
        ///  400 - BadRequest. The request cannot be fulfilled. (Model is not correct, or the resource Id is duplicated)
        ///  401 - Unauthorized. Authorization has been denied for this request. (Service, or Tenant is not authorized)
        ///  404 - Not Found. The service requested not been found. (The service AppLog endpoint is not correct or is down)
        ///  415 - UnsupportedMediaType. The message content type is not supported by service. The message must be of type application/json
        ///  500 - Internal Error. An error occurred during the IISIS operation
        /// </remarks></returns>
        public HttpResponseMessage Update(object value, string tenant)
        {
            return SynchronousUpdate(_coreUrl + tenant, value);
        }

        /// <summary>
        /// Sends <see cref="System.Object">Object</see> message to the Azure AppLog web service using synchronous call.
        /// This is a PUT operation to the API service. (Uses application and TenantID that were used to construct this AppLog).
        /// </summary>
        /// <param name="value">The T class object to store in the rest service</param>
        /// <returns>HttpResponseMessage
        /// <remarks>The return HttpResponse code can be:
        ///  201 - Created. The resource was created. (Message logging succeeded)
        ///  202 - Accepted. (Message logging is in progress). Not expected
        ///  400 - BadRequest. The request cannot be fulfilled. (Model is not correct, or the resource Id is duplicated)
        ///  401 - Unauthorized. Authorization has been denied for this request. (Service, or Tenant is not authorized)
        ///  404 - Not Found. The service requested not been found. (The service AppLog endpoint is not correct or is down)
        ///  415 - UnsupportedMediaType. The message content type is not supported by service. The message must be of type application/json
        ///  500 - Internal Error. An error occurred during the IISIS operation
        /// </remarks></returns>
        public HttpResponseMessage Update(object value)
        {
            return SynchronousUpdate(_coreUrl + _tenant, value);
        }

        /// <summary>
        /// Instructs service to delete the event data for the specified time for this tenant. This method sends HTTP DELETE operation and return the HTTP results from the service
        /// </summary>
        /// <param name="time">DateTime indicating the time of the event to delete</param>
        /// <returns>HttpStatusCode results from the HTTP operation</returns>
        public Task<HttpResponseMessage> DeleteAsync(DateTime time)
        {
            return DeleteEvent(_server + _coreUrl + _tenant, time);
        }

        /// <summary>
        /// Instructs service to delete the event data for the specified time for the giveb tenant. This method sends HTTP DELETE operation and return the HTTP results from the service
        /// </summary>
        /// <param name="time">DateTime indicating the time of the event to delete</param>
        /// <param name="tenant">The tenant name to be use to identify this telemetry client</param>
        /// <returns>HttpStatusCode results from the HTTP operation</returns>
        public Task<HttpResponseMessage> DeleteAsync(DateTime time, string tenant)
        {
            return DeleteEvent(_server + _coreUrl + tenant, time);
        }

        /// <summary>
        /// Instructs service to delete the event data for the specified time for this tenant. This method sends HTTP DELETE operation and return the HTTP results from the service
        /// </summary>
        /// <param name="time">DateTime indicating the time of the event to delete</param>
        /// <returns>HttpStatusCode results from the HTTP operation</returns>
        public HttpResponseMessage Delete(DateTime time)
        {
            return SynchronousDelete(_server + _coreUrl + _tenant, time);
        }

        /// <summary>
        /// Instructs service to delete the event data for the specified time for the giveb tenant. This method sends HTTP DELETE operation and return the HTTP results from the service
        /// </summary>
        /// <param name="time">DateTime indicating the time of the event to delete</param>
        /// <param name="tenant">The tenant name to be use to identify this telemetry client</param>
        /// <returns>HttpStatusCode results from the HTTP operation</returns>
        public HttpResponseMessage Delete(DateTime time, string tenant)
        {
            return SynchronousDelete(_server + _coreUrl + tenant, time);
        }

        /// <summary>
        /// Instructs service to delete the event data for the specified times for the provided tenant. This method sends HTTP DELETE operation and return the HTTP results from the service
        /// </summary>
        /// <param name="start">DateTime indicating the start time of the event to delete</param>
        /// <param name="end">DateTime indicating the end time of the event to delete</param>
        /// <returns>HttpStatusCode results from the HTTP operation</returns>
        public HttpResponseMessage DeleteEventsByRange(DateTime start, DateTime end)
        {
            return SynchronousDeleteEvents(_server + _coreUrl + _tenant, start, end);
        }

        /// <summary>
        /// Instructs service to delete the event data for the specified times for the provided tenant. This method sends HTTP DELETE operation and return the HTTP results from the service
        /// </summary>
        /// <param name="start">DateTime indicating the start time of the event to delete</param>
        /// <param name="end">DateTime indicating the end time of the event to delete</param>
        /// <param name="tenant">The tenant name to be use to identify this telemetry client</param>
        /// <returns>HttpStatusCode results from the HTTP operation</returns>
        public HttpResponseMessage DeleteEventsByRange(DateTime start, DateTime end, string tenant)
        {
            return SynchronousDeleteEvents(_server + _coreUrl + tenant, start, end);
        }

        /// <summary>
        /// Instructs service to delete the event data for the specified times for the provided tenant. This method sends HTTP DELETE operation and return the HTTP results from the service
        /// </summary>
        /// <param name="start">DateTime indicating the start time of the event to delete</param>
        /// <param name="end">DateTime indicating the end time of the event to delete</param>
        /// <returns>HttpStatusCode results from the HTTP operation</returns>
        public Task<HttpResponseMessage> DeleteEventsByRangeAsync(DateTime start, DateTime end)
        {
            return DeleteEvents(_server + _coreUrl + _tenant, start, end);
        }

        /// <summary>
        /// Instructs service to delete the event data for the specified times for the provided tenant. This method sends HTTP DELETE operation and return the HTTP results from the service
        /// </summary>
        /// <param name="start">DateTime indicating the start time of the event to delete</param>
        /// <param name="end">DateTime indicating the end time of the event to delete</param>
        /// <param name="tenant">The tenant name to be use to identify this telemetry client</param>
        /// <returns>HttpStatusCode results from the HTTP operation</returns>
        public Task<HttpResponseMessage> DeleteEventsByRangeAsync(DateTime start, DateTime end, string tenant)
        {
            return DeleteEvents(_server + _coreUrl + tenant, start, end);
        }

        /// <summary>
        /// Dispose the objects
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Finalization is suppressed because everything has already been released.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose the inner client by checking disposing flag. 
        /// </summary>
        /// <param name="disposing">bool indicating if the control called dispose</param>
        protected virtual void Dispose(bool disposing)
        {
            // Resources are released only on the explicit Dispose path. The finalizer path does
            // nothing, because the handler, client, timer and engine are managed objects that may
            // already have been finalized. After the first explicit call, later calls do nothing.
            if (!this._disposed)
            {
                if (disposing)
                {
                    if (_httpClientHandler != null)
                    {
                        _httpClientHandler.Dispose();
                    }
                    if (_engine != null)
                    {
                        _engine.Dispose();
                    }
                    if (_timer != null)
                    {
                        // Disposing the timer stops further metadata callbacks; a callback already
                        // running is not interrupted.
                        _timer.Dispose();
                    }
                    if (this._client != null)
                    {
                        this._client.Dispose();
                    }
                    this._disposed = true;
                }
            }
        }

        /// <summary>
        /// Calls the Dispose method. This provides a backup call to dispose any un-released rest client memory.
        /// </summary>
        ~LogClient()
        {
            this.Dispose(false);
        }

        #endregion
        #region Private synchronous methods

        /// <summary>
        /// Sends <see cref="System.Object">Object</see> message to the Azure AppLog web service using a <see cref="System.Threading.Task">Task</see> to implement the Asynchronous <see cref="Task">Task'(Of(TAsyncResult)) </see> model.
        /// This is a POST operation to the API service
        /// </summary>
        /// <param name="url">The REST service uri ROOT/systemname/tenantname/eventtypename</param>
        /// <param name="value">The T class object to store in the rest service</param>
        /// <returns>HttpResponseMessage
        /// <remarks>The return HttpResponse code can be:
        ///  201 - Created. The resource was created. (Message logging succeeded)
        ///  202 - Accepted. (Message logging is in progress). Not expected
        ///  400 - BadRequest. The request cannot be fulfilled. (Model is not correct, or the resource Id is duplicated)
        ///  401 - Unauthorized. Authorization has been denied for this request.  (Service, or Tenant is not authorized)
        ///  404 - Not Found. The service requested not been found. (The service AppLog endpoint is not correct or is down)
        ///  415 - UnsupportedMediaType. The message content type is not supported by service. The message must be of type application/json
        ///  500 - Either Internal Error or the LogService is down. An error occurred on the server while processing the request.
        /// </remarks></returns>
        private Task<HttpResponseMessage> WriteEvent(string url, dynamic value)
        {
            // This method is not async, so exceptions from the rate update, the rule engine or
            // serialization reach the caller directly instead of through the returned task. The
            // catch rethrows them unchanged.
            try
            {
                Task<HttpResponseMessage> responseTask;
                UpdateRate();
                var overridemessage = string.Empty;
                // The rate is updated first, so the rules see a figure that includes this message.
                // A blocking override only takes effect when Execute returns true. The override is
                // compared in lower case, so "Block" and "BLOCK" also stop the send.
                bool result = _engine.Execute(value, _currentMessagingRate, out overridemessage);
                if (result && overridemessage.ToLower() == "block")
                {
                    // A blocked message is answered with 201 Created and no request is made, so a
                    // caller cannot tell it from a stored message by status code. Nothing is
                    // queued or retried for it.
                    return Task.FromResult(new HttpResponseMessage(HttpStatusCode.Created));
                }
                string mydata = JsonConvert.SerializeObject(value);
                // Encoding.Unicode is UTF-16, so the body is sent as UTF-16 and StringContent
                // labels it charset=utf-16; the service has to honour that charset.
                HttpContent content = new StringContent(mydata, System.Text.Encoding.Unicode, "application/json");
                // The task comes from the retry policy, so failed attempts are retried according
                // to the last SetRetryPolicy settings before the task completes.
                responseTask = _policy.ExecutePost(url, content);
                return responseTask;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends <see cref="System.Object">Object</see> message to the Azure AppLog web service using a <see cref="System.Threading.Task">Task</see> to implement the Asynchronous <see cref="Task">Task'(Of(TAsyncResult)) </see> model.
        /// This is a POST operation to the API service
        /// </summary>
        /// <param name="url">The REST service uri ROOT/systemname/tenantname/eventtypename</param>
        /// <param name="value">The T class object to store in the rest service</param>
        /// <returns>HttpResponseMessage
        /// <remarks>The return HttpResponse code can be:
        ///  201 - Created. The resource was created. (Message logging succeeded)
        ///  202 - Accepted. (Message logging is in progress). Not expected
        ///  400 - BadRequest. The request cannot be fulfilled. (Model is not correct, or the resource Id is duplicated)
        ///  401 - Unauthorized. Authorization has been denied for this request.  (Service, or Tenant is not authorized)
        ///  404 - Not Found. The service requested not been found. (The service AppLog endpoint is not correct or is down)
        ///  415 - UnsupportedMediaType. The message content type is not supported by service. The message must be of type application/json
        ///  500 - Either Internal Error or the LogService is down. An error occurred on the server while processing the request.
        /// </remarks></returns>
        private HttpResponseMessage SynchronousWrite(string url, dynamic value)
        {
            try
            {
                UpdateRate();
                string overridemessage = string.Empty;
                bool result = _engine.Execute(value, _currentMessagingRate, out overridemessage);
                if(result && overridemessage.ToLower()== "block")
                {
                    return new HttpResponseMessage(HttpStatusCode.Created);
                }
                string mydata = JsonConvert.SerializeObject(value);
                HttpContent content = new StringContent(mydata, System.Text.Encoding.Unicode, "application/json");
                var responseTask = _policy.ExecutePost(url, content);
                // Blocks the calling thread until the policy's task completes; a failure surfaces
                // as an AggregateException wrapping the original exception.
                return responseTask.Result;
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Sends <see cref="System.Object">Object</see> message to the Azure AppLog web service using a <see cref="System.Threading.Task">Task</see> to implement the Asynchronous <see cref="Task">Task'(Of(TAsyncResult)) </see> model.
        /// This is a PUT operation to the API service.
        /// </summary>
        /// <param name="url">The REST service ROOT/systemname/tenantname/eventtypename</param>
        /// <param name="value">The T sample class object to store in the rest service</param>
        /// <returns>returns the HttpReposnseMessage of the Put operation
        /// The return HttpResponse code can be:
        ///  201 - Created. The resource was created. (Message logging succeeded)
        ///  202 - Accepted. (Message logging is in progress). Not expected
        ///  400 - BadRequest. The request cannot be fulfilled. (Model is not correct, or the resource Id is duplicated)
        ///  401 - Unauthorized. Authorization has been denied for this request.  (Service, or Tenant is not authorized)
        ///  404 - Not Found. The service requested not been found. (The service AppLog endpoint is not correct or is down)
        ///  415 - UnsupportedMediaType. The message content type is not supported by service. The message must be of type application/json
        ///  500 - Either Internal Error or the LogService is down. An error occurred on the server while processing the request.</returns>
        private Task<HttpResponseMessage> UpdateEvent(string url, object value)
        {
            try
            {
                string mydata = JsonConvert.SerializeObject(value);
                HttpContent content = new StringContent(mydata, System.Text.Encoding.Unicode, "application/json");
                // Updates are neither counted in the rate nor checked by the rules.
                var rTask = _policy.ExecutePut(url, content);
                return rTask;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends <see cref="System.Object">Object</see> message to the Azure AppLog web service using a <see cref="System.Threading.Task">Task</see> to implement the Asynchronous <see cref="Task">Task'(Of(TAsyncResult)) </see> model.
        /// This is a PUT operation to the API service.
        /// </summary>
        /// <param name="url">The REST service URL</param>
        /// <param name="value">The T data object to update</param>
        /// <returns>HttpResponseMessage of the PUT operation
        /// The return HttpResponse code can be:
        ///  201 - Created. The resource was created. (Message logging succeeded)
        ///  202 - Accepted. (Message logging is in progress). Not expected
        ///  400 - BadRequest. The request cannot be fulfilled. (Model is not correct, or the resource Id is duplicated)
        ///  401 - Unauthorized. Authorization has been denied for this request.  (Service, or Tenant is not authorized)
        ///  404 - Not Found. The service requested not been found. (The service AppLog endpoint is not correct or is down)
        ///  415 - UnsupportedMediaType. The message content type is not supported by service. The message must be of type application/json
        ///  500 - Either Internal Error or the LogService is down. An error occurred on the server while processing the request.
        /// </returns>        
        private HttpResponseMessage SynchronousUpdate(string url, object value)
        {
            try
            {
                string mydata = JsonConvert.SerializeObject(value);
                HttpContent content = new StringContent(mydata, System.Text.Encoding.Unicode, "application/json");
                var rTask = _policy.ExecutePut(url, content);
                return rTask.Result;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Makes a call to the rest service to retrive the stored messages as stream.
        /// </summary>
        /// <param name="url">URL containing the address od the data to retrieve</param>
        /// <returns>Task of Stream</returns>
        private Task<Stream> GetEvent(string url)
        {
            try
            {
                // Only errors raised while starting the call are thrown here; network failures
                // arrive through the returned task.
                return _policy.ExecuteStreamGet(url);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrive the stored messages as an enumerable list of objects casted by the service or left by default as JSON
        /// </summary>
        /// <param name="url">URL containing the address od the data to retrieve</param>
        /// <returns>IEnumerable of objects</returns>
        private IEnumerable<object> SynchronousGet(string url)
        {
            try
            {
                // Blocks until the stream arrives. Newtonsoft turns a JSON array into a
                // List<object> of JObject or JValue items, returns null for a JSON null body, and
                // throws JsonSerializationException for a JSON object.
                var stream = _policy.ExecuteStreamGet(url).Result;
                var sReader = new StreamReader(stream);
                var jsReader = new JsonTextReader(sReader);
                var serializer = new JsonSerializer();
                var result = serializer.Deserialize<IEnumerable<object>>(jsReader);
                return result;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Makes a synchronous call to the rest service to retrieve the stored messages as an object casted by the service or left by default as JSON
        /// </summary>
        /// <param name="url">URL containing the address od the data to retrieve</param>
        /// <returns>object</returns>
        private object SynchronousGetPaged(string url)
        {
            try
            {
                var stream = _policy.ExecuteStreamGet(url).Result;
                var sReader = new StreamReader(stream);
                var jsReader = new JsonTextReader(sReader);
                var serializer = new JsonSerializer();
                // Deserializing to object gives a JObject for a JSON object and a JArray for an
                // array, so callers receive Newtonsoft tokens, not typed values.
                var result = serializer.Deserialize<object>(jsReader);
                return result;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Instructs service to delete the event data for the specified tenant and time of logging.
        /// </summary>
        /// <param name="url">rest servoce url</param>
        /// <param name="evtTime">time of the event to delete</param>
        /// <returns>HttpStatusCode results from the HTTP operation</returns>
        private Task<HttpResponseMessage> DeleteEvent(string url, DateTime evtTime)
        {
            try
            {
                var builder = new UriBuilder(url);
                // "FFFFFFF" writes up to seven fraction digits and drops trailing zeros; for a
                // whole second it also drops the '.'. K adds "Z" for UTC, the local offset for
                // Local and nothing for Unspecified. The event time therefore reaches the service
                // at 100 ns precision; for example, 12:00:00.5 UTC ends in "12:00:00.5Z".
                builder.Query = "time=" + Uri.EscapeDataString(evtTime.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'FFFFFFFK"));
                return _policy.ExecuteDelete(builder.ToString());


            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Instructs service to delete the event data for the specified tenant and time of logging.
        /// </summary>
        /// <param name="url">rest servoce url</param>
        /// <param name="evtTime">time of the event to delete</param>
        /// <returns>HttpStatusCode results from the HTTP operation</returns>
        private HttpResponseMessage SynchronousDelete(string url, DateTime evtTime)
        {
            try
            {
                var builder = new UriBuilder(url);
                builder.Query = "time=" + Uri.EscapeDataString(evtTime.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'FFFFFFFK"));
                var rTask = _policy.ExecuteDelete(builder.ToString());
                return rTask.Result;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Instructs service to delete the event data for the specified tenant within the time range provided.
        /// </summary>
        /// <param name="url">rest servoce url</param>
        /// <param name="startRange">start range for the data to delete</param>
        /// <param name="endRange">end range for the data to delete</param>
        /// <returns>HttpStatusCode results from the HTTP operation</returns>
        private Task<HttpResponseMessage> DeleteEvents(string url, DateTime startRange, DateTime endRange)
        {
            try
            {
                var builder = new UriBuilder(url);
                builder.Query = "start=" + Uri.EscapeDataString(startRange.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'FFFFFFFK")) +
                    "&end=" + Uri.EscapeDataString(endRange.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'FFFFFFFK"));
                return _policy.ExecuteDelete(builder.ToString());


            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Instructs service to delete the event data for the specified tenant within the time range provided.
        /// </summary>
        /// <param name="url">rest servoce url</param>
        /// <param name="startRange">start range for the data to delete</param>
        /// <param name="endRange">end range for the data to delete</param>
        /// <returns>HttpStatusCode results from the HTTP operation</returns>
        private HttpResponseMessage SynchronousDeleteEvents(string url, DateTime startRange, DateTime endRange)
        {
            try
            {
                var builder = new UriBuilder(url);
                builder.Query = "start=" + Uri.EscapeDataString(startRange.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'FFFFFFFK")) +
                    "&end=" + Uri.EscapeDataString(endRange.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'FFFFFFFK"));
                var rTask = _policy.ExecuteDelete(builder.ToString());
                return rTask.Result;

            }
            catch (Exception)
            {
                throw;
            }
        }

        private string RegularizeAppName(string application)
        {
            // Only spaces are removed before matching; tabs and other whitespace remain and make
            // the match fail. A null application throws NullReferenceException here.
            application = application.Replace(" ", string.Empty);
            // Accepts a letter followed by 2 to 62 letters or digits, 3 to 63 characters in all.
            // For example, "My App 2" becomes "MyApp2" and passes, while "ab" and "my-app" fail.
            Match match = Regex.Match(application, @"^[A-Za-z][A-Za-z0-9]{2,62}$");
            if( match.Success)
            {
                return application;
            }
            // Every rejected name maps to this one value, so events from all such clients share
            // one application path.
            return "DefaultAppLog";
        }
        #endregion

        private string BuildGetString(string baseUrl, DateTime start, DateTime end)
        {
            var builder = new UriBuilder(baseUrl);
            // A single "F" keeps only tenths of a second and truncates: 12:00:00.75 becomes
            // "12:00:00.7" and 12:00:00.05 becomes "12:00:00". Query bounds are therefore coarser
            // than the times sent by the delete calls. The values are URL-encoded, so a Local
            // time's "+hh:mm" offset reaches the service intact.
            builder.Query = "start=" + Uri.EscapeDataString(start.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'FK")) +
                "&end=" + Uri.EscapeDataString(end.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'FK"));
            return builder.ToString();

        }

        private string BuildGetStringPaged(string baseUrl, DateTime start, DateTime end, UInt16 pageSize, string nextTenant, string nextCreationTime)
        {
            var builder = new UriBuilder(baseUrl);
            // Marker values are inserted without encoding, so they must already be valid query
            // text; a null marker gives an empty parameter. pageSize is a UInt16, limiting it to 0
            // through 65,535.
            builder.Query = "start=" + Uri.EscapeDataString(start.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'FK")) +
                "&end=" + Uri.EscapeDataString(end.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'FK")) +
                "&pageSize=" + pageSize.ToString() +
                "&tenantMarker=" + nextTenant +
                "&timeMarker=" + nextCreationTime;

            return builder.ToString();

        }

        private string BuildGetStringTyped(string baseUrl, string schema, DateTime start, DateTime end)
        {
            var builder = new UriBuilder(baseUrl);
            // schema is inserted without encoding, so characters such as '&' or '#' in it would
            // change the query.
            builder.Query = "schema=" + schema +
                "&start=" + Uri.EscapeDataString(start.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'FK")) +
                "&end=" + Uri.EscapeDataString(end.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'FK"));
            return builder.ToString();

        }

        private string BuildGetStringTypedPaged(string baseUrl, string schema, DateTime start, DateTime end, UInt16 pageSize, string nextTenant, string nextCreationTime)
        {
            var builder = new UriBuilder(baseUrl);
            builder.Query = "schema=" + schema +
                "&start=" + Uri.EscapeDataString(start.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'FK")) +
                "&end=" + Uri.EscapeDataString(end.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'FK")) +
                "&pageSize=" + pageSize.ToString() +
                "&tenantMarker=" + nextTenant +
                "&timeMarker=" + nextCreationTime;

            return builder.ToString();

        }

        /// <summary>
        /// Keeps a rough messages-per-minute figure for the rule engine. Messages are counted in
        /// windows of up to 100, and the rate is that count scaled from the elapsed ticks to one
        /// minute. Every send through WriteEvent calls this, including messages the rules then
        /// block and the timer's metadata event. Update and Delete calls are not counted.
        /// </summary>
        private void UpdateRate()
        {
            long ticks = DateTime.UtcNow.Ticks;
            _messageCount++;
            // On the 101st message the window restarts: the count drops to 1, the start moves to
            // now, and the rate keeps its last value for this message. Right after a restart the
            // figure rests on very few messages. For example, 2 messages 10 ms apart (100,000
            // ticks) give 2 × 600,000,000 / 100,000 = 12,000 per minute.
            if (_messageCount > 100)
            {
                _messageCount -= 100;
                _lastTicks = ticks;
                return;
            }

            long variance = (ticks - _lastTicks);

            // Guards the division when two calls fall within the same tick by treating zero
            // elapsed time as one tick.
            if (variance == 0)
                variance = 1;

            // The division is done on longs, so the fraction is dropped before the result is
            // stored as a double. For example, 50 messages over 30 s (300,000,000 ticks) give 50 ×
            // 600,000,000 / 300,000,000 = 100 per minute, and 7 messages over 45 s give 9, not
            // 9.33. The product fits in a long because the count never exceeds 100.
            _currentMessagingRate = (_messageCount * TimeSpan.TicksPerMinute) / variance;
        }

        /// <summary>
        /// Timer callback, run on a thread-pool thread and scheduled only by the box-product
        /// constructor. It reads the static product fields, so it reports the name and version of
        /// the most recently built box-product client. The path is relative and resolves against
        /// BaseAddress. Because it goes through WriteEvent, it counts toward the rate and can be
        /// blocked by the rules.
        /// </summary>
        private void SendMetadataInfo(object state)
        {
            var metadata = GetMachinesMetadata(_productName, _productVersion);
            var sbURl = new StringBuilder("Tau/Log/");
            sbURl.Append("MachineMetadata/");
            sbURl.Append(_tenant);
            // The returned task is not awaited, so the callback ends as soon as the request
            // starts, and its outcome, including a fault, is not observed here.
            WriteEvent(sbURl.ToString(), metadata);
        }
        /// <summary>
        /// Builds a per-machine id from the machine name, the domain name's length as decimal text
        /// and the first two characters of the domain name. That text is hashed with MD5 and
        /// formatted as a GUID, so the same inputs give the same id across runs and processes.
        /// </summary>
        public static string GetClientId()
        {
            //Extract Machine name + length of the domain name + first two chars of the domain name
            string machineName = string.Empty;
            string lastTwoNumbersOfFQDN = string.Empty;
            string last2LettersOfFQDN = string.Empty;
            StringBuilder sb = new StringBuilder();
            System.Net.NetworkInformation.IPGlobalProperties properties =
                System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties();
            var domainName = properties.DomainName;
            // Without a domain name only the machine name is hashed.
            sb.Append(Environment.MachineName);
            if (!string.IsNullOrEmpty(domainName))
            {
                // This holds the domain name's length, not digits from the name. For example,
                // machine "HOST1" in domain "corp.local" (10 characters) gives the text
                // "HOST110co".
                lastTwoNumbersOfFQDN = domainName.Length.ToString();
                // A one-character domain name makes Substring throw ArgumentOutOfRangeException.
                last2LettersOfFQDN = domainName.Substring(0, 2);
                machineName = Environment.MachineName;
                sb = new StringBuilder(machineName);
                sb.Append(lastTwoNumbersOfFQDN);
                sb.Append(last2LettersOfFQDN);
            }

            //Hash it using MD5 to use a numerical/GUID format
            Guid result;
            using (var md5hasher = System.Security.Cryptography.MD5.Create())
            {
                // Encoding.Default is the system ANSI code page, so a non-ASCII machine or domain
                // name can hash differently on machines with different code pages. MD5 yields 16
                // bytes, the exact length the Guid constructor requires.
                byte[] valueHash = md5hasher.ComputeHash(Encoding.Default.GetBytes(sb.ToString()));
                // Guid(byte[]) reads its first three groups little-endian, so the GUID text does
                // not match the plain hex of the hash byte for byte.
                result = new Guid(valueHash);
            }

            return result.ToString();
        }

        /// <summary>
        /// The anonymous type's member names become the JSON property names through Newtonsoft, so
        /// renaming them changes what the service receives.
        /// </summary>
        public static object GetMachinesMetadata(string productName, string productVersion)
        {
            string currentUICulture = "";
            string osLanguage = "";
            string osBits = "";
            string prodName = productName;
            string prodVersion = productVersion;


            // InstalledUICulture is the UI culture the operating system was installed with, not
            // the current thread's culture.
            currentUICulture = CultureInfo.InstalledUICulture.EnglishName;
            // osLanguage carries the Environment.OSVersion text.
            osLanguage = Environment.OSVersion.ToString();
            osBits = Environment.Is64BitOperatingSystem ? "64" : "32";

            return new {
                currentUICulture = currentUICulture,
                osLanguage = osLanguage,
                osBits = osBits,
                productName = prodName,
                productVersion = prodVersion,

            };

        }
    }
}
