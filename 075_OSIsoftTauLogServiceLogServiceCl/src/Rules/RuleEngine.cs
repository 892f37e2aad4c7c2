/*
 * RuleEngine keeps a set of logging rules fetched from a log service over HTTP and checks log
 * messages against them. Each constructor stores one parent (a LogClient or a BufferedLogClient,
 * leaving the other null) and calls an Initialize overload. Initialize builds an authenticated
 * HttpClient using the system proxy, with either a password or a certificate, and composes the
 * configuration path from the application and tenant. It then wires a retry policy to the client
 * and starts a timer that runs RefreshConfiguration after one second and every ten minutes after
 * that. Each refresh replaces the ruleset bag, and Execute reads whichever bag is current. Until
 * the first refresh succeeds, the bag is empty and no rule fires.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Formatting;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

using OSIsoft.Tau;
using OSIsoft.Tau.Authentication;
using OSIsoft.Tau.RetryHandler;
using OSIsoft.Tau.LogService.Contracts;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OSIsoft.Tau.LogService.LogServiceClient.Rules
{
    public class RuleEngine: IDisposable
    {
        private Timer _refreshClock;
        private HttpClient _client;
        private HttpClientHandler _httpClientHandler;
        private System.Net.IWebProxy _systemWebProxy;
        private string _server;
        private RESTRetryPolicy _policy;
        /// <summary>
        /// Relative path; Initialize appends application and tenant, so application "App" and
        /// tenant "t1" give "Tau/Log/Configuration/App/t1".
        /// </summary>
        private string _coreUrl = "Tau/Log/Configuration/";
        private string _tenant = String.Empty;
        /// <summary>
        /// Each refresh swaps in a new bag instead of clearing this one, so an Execute already
        /// enumerating keeps the bag it started with.
        /// </summary>
        private ConcurrentBag<RuntimeRuleset> _rulesets;
        /// <summary>
        /// Refresh period in milliseconds: 600000 ms is ten minutes.
        /// </summary>
        private int _timerInterval = 600000;
        /// <summary>
        /// Exactly one of the two parent fields is set by the constructor, and RefreshConfiguration
        /// reports errors to that one.
        /// </summary>
        private LogClient _parent;
        private BufferedLogClient _bufferedParent;
        private bool _disposed = false;

        //
        // LogClient constructor
        //
        public RuleEngine(LogClient parent, string application, string server, string tenant,
            SecureString serviceId, SecureString password, string authNamespace, string authRealm) 
        {
            // The unused parent field is nulled explicitly so error reporting goes only to this
            // LogClient.
            _parent = parent;
            _bufferedParent = null;
            Initialize(application, server, tenant, serviceId, password, authNamespace, authRealm);
        }

        public RuleEngine(LogClient parent, string application, string server, string tenant,
            SecureString serviceId, X509Certificate2 authcert, string authNamespace, string authRealm)
        {

            _parent = parent;
            _bufferedParent = null;
            Initialize(application, server, tenant, serviceId, authcert, authNamespace, authRealm);    
        }
        
        //
        // BufferedLogClient constructors
        //
        public RuleEngine(BufferedLogClient parent, string application, string server, string tenant,
            SecureString serviceId, SecureString password, string authNamespace, string authRealm) 
        {
            // Mirror of the LogClient constructors: only the buffered parent receives error
            // reports.
            _bufferedParent = parent;
            _parent = null;
            Initialize(application, server, tenant, serviceId, password, authNamespace, authRealm);
        }

        public RuleEngine(BufferedLogClient parent, string application, string server, string tenant,
            SecureString serviceId, X509Certificate2 authcert, string authNamespace, string authRealm)
        {

            _bufferedParent = parent;
            _parent = null;
            Initialize(application, server, tenant, serviceId, authcert, authNamespace, authRealm);
        }

        // retrieve rules from the server
        public void RefreshConfiguration(Object state)
        {
            // Runs on a timer thread with a null state, so every exception is caught here and
            // passed to the parent instead of escaping the callback.
            try
            {
                // .Result blocks this timer thread until the retry policy finishes, and a failure
                // surfaces as an AggregateException that is handled below.
                using (var configstream = _policy.ExecuteStreamGet(_coreUrl).Result)
                using (var streamReader = new System.IO.StreamReader(configstream))
                using (JsonReader reader = new JsonTextReader(streamReader))
                {
                    JsonSerializer serializer = new JsonSerializer();

                    // If deserialization fails or yields null, the exception is raised before
                    // _rulesets is touched, so the previous rules stay in effect.
                    Ruleset[] rulesconfigs = serializer.Deserialize<IEnumerable<Ruleset>>(reader).ToArray();

                    // An empty configuration array leaves an empty bag, and Execute then returns
                    // false for every message.
                    _rulesets = new ConcurrentBag<RuntimeRuleset>();
                    
                    foreach (Ruleset configitem in rulesconfigs)
                    {
                        RuntimeRuleset rs = new RuntimeRuleset(configitem);
                        // A ruleset that fails Consistent() is dropped without any error report.
                        if (rs.Consistent())
                            _rulesets.Add(rs);
                    }
                }
            }
            catch (Exception ex)
            {
                string errorText = String.Empty;
                // Exact type match: only a plain AggregateException has its inner messages joined,
                // with no separator, so "a" and "b" become "ab".
                if (ex.GetType() == typeof(System.AggregateException))
                {
                    var aex = (AggregateException)ex;
                    foreach (var inner in aex.InnerExceptions)
                    {
                        errorText += inner.Message;
                    }
                }
                else
                    errorText = ex.Message;

                dynamic details = new
                {
                    message = "Error retrieving rules configurations for: " + _coreUrl,
                    reason = errorText,
                    type = ex.GetType().ToString()
                };

                // Both parents are checked, but only one is non-null, so each error is reported
                // once.
                if (_parent != null)
                    _parent.InternalError(details);
                if (_bufferedParent != null)
                    _bufferedParent.InternalError(details);
            }
        }

        /// <summary>
        /// returns a boolean that indicates if the rule has been triggered. if triggered,
        /// action contains the action specified.
        /// </summary>
        public bool Execute(dynamic message, double currentRate, out string action)
        {
            // Reset first so action is empty when no ruleset triggers.
            action = string.Empty;

            // ConcurrentBag enumeration is unordered, so when several rulesets could trigger,
            // which action wins does not follow configuration order.
            foreach (RuntimeRuleset rc in _rulesets)
            {
                if (rc.Execute(message, currentRate, out action))
                    return true;
            }
            return false;
        }
        private void Initialize(string application, string server, string tenant,
            SecureString serviceId, SecureString password, string authNamespace, string authRealm)
        {
            _httpClientHandler = new HttpClientHandler();
            _systemWebProxy = System.Net.WebRequest.GetSystemWebProxy();
            // The system proxy authenticates with the current process's default credentials.
            _systemWebProxy.Credentials = System.Net.CredentialCache.DefaultCredentials;

            _httpClientHandler.Proxy = _systemWebProxy;

            // The handler is placed in the client pipeline so each request carries a header from
            // the password-based manager.
            var AuthHandler = new ClientAuthenticationMessageHandler(RestServiceAuthenticationManager.GetAuthenticationHeader,
                    new RestServiceAuthenticationManager(authNamespace, authRealm, serviceId, password));

            _client = HttpClientFactory.Create(_httpClientHandler, AuthHandler);

            if (!server.EndsWith("/"))
                server += "/";

            _client.BaseAddress = new Uri(server);

            _server = server;

            _tenant = tenant;
            _coreUrl += application + "/" + tenant;

            // Fixed-interval retry strategy with a one-second interval and a count of 5.
            _policy = new RESTRetryPolicy(
                 new FixedIntervalRetryStrategy(
                 new TimeSpan(0, 0, 0, 1), 5));

            _policy.GetProvider = _client.GetAsync;
            _policy.GetStreamProvider = _client.GetStreamAsync;
            // An empty bag lets Execute return false safely before the first refresh completes.
            _rulesets = new ConcurrentBag<RuntimeRuleset>();

            TimerCallback timerCallback = new TimerCallback(RefreshConfiguration);
            // Started last because the callback needs _policy and _coreUrl; the first fetch runs
            // after 1000 ms, then every _timerInterval.
            _refreshClock = new Timer(timerCallback, null, 1000, _timerInterval);

        }

        private void Initialize(string application, string server, string tenant,
            SecureString serviceId, X509Certificate2 authcert, string authNamespace, string authRealm)
        {

            _httpClientHandler = new HttpClientHandler();
            _systemWebProxy = System.Net.WebRequest.GetSystemWebProxy();
            _systemWebProxy.Credentials = System.Net.CredentialCache.DefaultCredentials;

            _httpClientHandler.Proxy = _systemWebProxy;

            // Same setup as the password overload, except the headers come from a
            // certificate-based manager.
            var authmgr = new CertificateBasedAuthenticationManager(authNamespace, authRealm, serviceId, authcert);

            var AuthHandler = new ClientAuthenticationMessageHandler(CertificateBasedAuthenticationManager.GetAuthenticationHeader, authmgr);

            _client = HttpClientFactory.Create(_httpClientHandler, AuthHandler);

            if (!server.EndsWith("/"))
                server += "/";

            _client.BaseAddress = new Uri(server);

            _server = server;

            _tenant = tenant;
            _coreUrl += application + "/" + tenant;

            _policy = new RESTRetryPolicy(
                 new FixedIntervalRetryStrategy(
                 new TimeSpan(0, 0, 0, 1), 5));

            _policy.GetProvider = _client.GetAsync;
            _policy.GetStreamProvider = _client.GetStreamAsync;
            _rulesets = new ConcurrentBag<RuntimeRuleset>();

            TimerCallback timerCallback = new TimerCallback(RefreshConfiguration);
            _refreshClock = new Timer(timerCallback, null, 1000, _timerInterval);
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);           
        }

        /// <summary>
        /// _disposed is set only on the disposing path, so a Dispose(true) still runs later even
        /// after Dispose(false).
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                if (_httpClientHandler != null)
                    _httpClientHandler.Dispose();
                // Disposing the timer stops further scheduled refreshes.
                if (_refreshClock != null)
                    _refreshClock.Dispose();
                if (_client != null)
                    _client.Dispose();

                _disposed = true;
            }
        }

        /// <summary>
        /// The finalizer path passes false, which releases nothing here.
        /// </summary>
        ~RuleEngine()
        {
            Dispose(false);
        }
    }
}
