using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using System.Threading;
using System.Threading.Tasks;
using NLog;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// A client of the AN WCF Services contract.
    /// </summary>
    /// <typeparam name="TContract">The type of the contract.</typeparam>
    internal abstract class ANWCFClientBase<TContract> : IDisposable where TContract : class
    {
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        // Attempts prior to authentication to avoid locking users accounts (e.g. from repeatedly using the wrong pwd)
        private static readonly int MaxNumberOfAuthentications = 3;

        private IANWCFClientConfigurator<TContract> _clientConfigurator;
        private ChannelFactory<TContract> _channelFactory;
        private TContract _proxy;
        private ReaderWriterLockSlim _channelFactoryLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Counts down on each credential retry and is reset to the maximum after a successful
        /// test; at zero AuthenticateAsync returns null at once.
        /// </summary>
        private int _authenticationAttemptsLeft = MaxNumberOfAuthentications;
        private bool _isDisposed = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="ANWCFClientBase{TContract}"/> class.
        /// </summary>
        internal ANWCFClientBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ANWCFClientBase{TContract}"/> class.
        /// </summary>
        /// <param name="clientConfigurator">The configuration class responsible for setting up the client connection to it's configured service.</param>
        /// <exception cref="System.ArgumentNullException">clientConfigurator</exception>
        protected ANWCFClientBase(IANWCFClientConfigurator<TContract> clientConfigurator)
        {
            if (clientConfigurator == null)
            {
                throw new ArgumentNullException(nameof(clientConfigurator));
            }

            _clientConfigurator = clientConfigurator;
            InitializeClient();
        }

        /// <summary>
        /// Gets the full URI of the WCF service we are connected to.
        /// </summary>
        public Uri ServiceUri
        {
            get
            {
                try
                {
                    // The read lock keeps InitializeClient from swapping the factory while its
                    // endpoint is read.
                    _channelFactoryLock.EnterReadLock();
                    if (_channelFactory == null ||
                        _channelFactory.Endpoint == null)
                    {
                        return null;
                    }
                    return _channelFactory.Endpoint.Address.Uri;
                }
                finally
                {
                    _channelFactoryLock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// Gets the name of the machine the client is connected to.
        /// </summary>
        public string InferredMachineName
        {
            get
            {
                Uri uri = ServiceUri;
                // Returns null if no factory or endpoint is set up yet, rather than resolving a
                // name.
                if (uri == null || uri.Host == null)
                {
                    return null;
                }
                return GetInferredMachineName(uri.Host);
            }
        }

        /// <summary>
        /// Gets the proxy.
        /// </summary>
        protected virtual TContract Proxy
        {
            get
            {
                Validate();
                // The proxy is made lazily; CreateOrUpdateProxy handles two callers racing to make
                // it.
                return _proxy ?? CreateOrUpdateProxy();
            }
        }

        /// <summary>
        /// Gets the custom endpoint behavior.
        /// </summary>
        /// <value>
        /// The custom endpoint behavior.
        /// </value>
        protected internal IEndpointBehavior CustomEndpointBehavior => _channelFactory.Endpoint.EndpointBehaviors[typeof(ANEndpointBehavior)];

        /// <summary>
        /// Authenticates the client connection.
        /// </summary>
        /// <param name="getCredential">Optional delegate to be invoked if the initial connection requires credentials to be provided. Inferred machine name provided.</param>
        /// <returns>Task "true" if the client was able to authenticate with default identity;
        /// "false" if authentication failed, or re-configure if credentials are specified;
        /// or "null" if credentials could not be provided by the user.
        /// </returns>
        public async Task<bool?> AuthenticateAsync(Func<string, NetworkCredential> getCredential)
        {
            // Once the attempts are spent, or the user declined to give credentials, no further
            // prompt is made.
            if (_authenticationAttemptsLeft <= 0)
            {
                return null;
            }

            bool authenticated = false;

            while (_authenticationAttemptsLeft > 0 && !authenticated)
            {
                // Set to true first so a non-security failure leaves the loop through the early
                // return, not the loop test.
                authenticated = true;
                Exception exception = await TestAuthentication();

                if (exception == null)
                {
                    _authenticationAttemptsLeft = MaxNumberOfAuthentications;
                    return true;
                }

                // Only these failures are treated as wrong credentials; a connection reset counts
                // only when it came from NegotiateStream's client handshake.
                if (exception is SecurityNegotiationException ||
                    exception is SecurityException ||
                    (exception is CommunicationException &&
                    exception.InnerException is SocketException &&
                    ((SocketException)exception.InnerException).SocketErrorCode == SocketError.ConnectionReset &&
                    exception.StackTrace.Contains("System.Net.Security.NegotiateStream.AuthenticateAsClient")))
                {
                    authenticated = false;
                    // Given the inferred machine name so the prompt can name the target host.
                    var credential = getCredential?.Invoke(InferredMachineName);

                    if (credential == null)
                    {
                        // A null credential means the user gave up, so all further attempts are
                        // blocked too.
                        _authenticationAttemptsLeft = 0;
                        return null;
                    }

                    // Rebuilds the factory with the new credential; the next loop pass tests it.
                    ReloadProxy(credential);
                }
                else
                {
                    return null;
                }

                _authenticationAttemptsLeft--;
            }

            // Reached only after the last attempt also failed with a security error, so this
            // returns false.
            return authenticated;
        }

        /// <summary>
        /// Gets the name of the machine that resolves to the same machine as host.
        /// </summary>
        /// <param name="host">The host name that can be a fully qualified domain name or machine name.</param>
        /// <returns>The machine name as provided by any host entry matching the ip address.</returns>
        internal static string GetInferredMachineName(string host)
        {
            if (host == null)
            {
                return null;
            }

            // An IP address is returned as is: its reverse lookup throws when no name is registered for it.
            IPAddress parsedAddress;
            if (IPAddress.TryParse(host, out parsedAddress))
            {
                return host;
            }

            // Does a DNS lookup, so it can block or throw for a name that does not resolve.
            foreach (var address in Dns.GetHostEntry(host).AddressList)
            {
                // A host given as an IP address matches one of its own addresses and is returned
                // unchanged rather than split on its dots.
                if (host.Equals(address.ToString()))
                {
                    return host;
                }
            }

            // For example "calc01.corp.local" gives "CALC01" and "calc01" gives "CALC01".
            return host.Contains('.') ?
                host.Split('.')[0].ToUpper() :
                host.ToUpper();
        }

        /// <summary>
        /// Runs an A No-Op connect to the service to test authentication.
        /// </summary>
        /// <returns>Task<Exception> of the test connection that may not have succeeded.</returns>
        protected virtual async Task<Exception> TestAuthentication()
        {
            // Runs the blocking channel open on a pool thread so the caller can await it.
            return await Task.Factory.StartNew(() =>
            {
                try
                {
                    TestConnection();
                }
                catch (Exception e)
                {
                    // The failure is returned, not thrown, so AuthenticateAsync can sort security
                    // errors from the rest.
                    return e;
                }

                return null;
            }).ConfigureAwait(continueOnCapturedContext: true);
        }

        /// <summary>
        /// Connects an empty default channel to the service.
        /// </summary>
        protected void TestConnection()
        {
            Validate();
            object channel = null;

            try
            {
                _channelFactoryLock.EnterReadLock();
                // The channel exists only to test the open; it is aborted in the finally whether
                // Open succeeded or not.
                channel = _channelFactory.CreateChannel();
                if (channel is ICommunicationObject)
                {
                    ((ICommunicationObject)channel).Open();
                }
            }
            finally
            {
                if (channel is ICommunicationObject)
                {
                    ((ICommunicationObject)channel).Abort();
                }

                _channelFactoryLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Proxy call with retry.
        /// </summary>
        /// <param name="proxyMethod">The proxy method.</param>
        protected void ProxyCallWithRetry(Action<TContract> proxyMethod)
        {
            // Two attempts on the current proxy, then one after a full reload; only the last one
            // lets timeouts and communication errors escape.
            if (TryProxyCall(proxyMethod, catchCommonErrors: true))
            {
                return;
            }

            // retry call once
            if (TryProxyCall(proxyMethod, catchCommonErrors: true))
            {
                return;
            }

            // retry call once more
            ReloadProxy(_channelFactory.Credentials.Windows.ClientCredential);
            // Errors from this final attempt are thrown to the caller.
            TryProxyCall(proxyMethod, catchCommonErrors: false);
        }

        protected TResult ProxyCallWithRetry<TResult>(Func<TContract, TResult> proxyMethod)
        {
            TResult result;

            if (this.TryProxyCall<TResult>(proxyMethod, out result, catchCommonErrors: true))
            {
                return result;
            }

            // retry call once
            if (this.TryProxyCall<TResult>(proxyMethod, out result, catchCommonErrors: true))
            {
                return result;
            }

            // next we will retry again
            // after reloading proxy
            ReloadProxy(_channelFactory.Credentials.Windows.ClientCredential);
            // Throws on failure, so result is only returned after a successful call.
            this.TryProxyCall<TResult>(proxyMethod, out result, catchCommonErrors: false);
            return result;
        }

        /// <summary>
        /// Initializes the client.
        /// </summary>
        protected void InitializeClient()
        {
            InitializeClient(credential: null);
        }

        /// <summary>
        /// Initializes the client.
        /// </summary>
        /// <param name="credential">User credentials to supply with the requests that require them</param>
        protected void InitializeClient(NetworkCredential credential)
        {
            try
            {
                // The write lock keeps readers from using a factory while it is replaced.
                _channelFactoryLock.EnterWriteLock();
                Validate();
                _channelFactory = _clientConfigurator.GetChannelFactory();
                // Added to every new factory, so CustomEndpointBehavior finds it after each
                // reload.
                _channelFactory.Endpoint?.EndpointBehaviors?.Add(new ANEndpointBehavior());
                if (credential != null)
                {
                    _channelFactory.Credentials.Windows.ClientCredential = credential;
                }
                else
                {
                    // Without an explicit credential the process identity is used.
                    _channelFactory.Credentials.Windows.ClientCredential = CredentialCache.DefaultNetworkCredentials;
                }
            }
            finally
            {
                _channelFactoryLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Invalidates the proxy.
        /// </summary>
        protected virtual void InvalidateProxy()
        {
            // The swap makes sure only one caller aborts a given proxy; the next Proxy access
            // makes a fresh one.
            var originalValue = Interlocked.Exchange(ref _proxy, null);
            if (originalValue is ICommunicationObject)
            {
                ((ICommunicationObject)originalValue).Abort();
            }
        }

        /// <summary>
        /// Reloads the proxy with new user credentials.
        /// </summary>
        /// <param name="credential">New user credentials to supply with the requests that require them</param>
        protected virtual void ReloadProxy(NetworkCredential credential)
        {
            Validate();
            InvalidateProxy();
            InitializeClient(credential);
        }

        /// <summary>
        /// Validates the internal state of the client and throws appropriate exceptions as necessary.
        /// </summary>
        private void Validate()
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException(ToString());
            }
        }

        /// <summary>
        /// Tries the proxy call.
        /// </summary>
        /// <param name="proxyMethod">The proxy method to invoke.</param>
        /// <param name="catchCommonErrors">if set to <c>true</c> [catch common errors].</param>
        /// <returns>False is there is a handled exception, e.g. timeout.</returns>
        /// <exception cref="System.Exception">ICommon errors encountered.</exception>
        private bool TryProxyCall(Action<TContract> proxyMethod, bool catchCommonErrors)
        {
            Validate();

            try
            {
                proxyMethod(Proxy);
                return true;
            }
            catch (TimeoutException ex)
            {
                _Logger.Trace(ex);
                // Any failure drops the proxy, since a faulted channel cannot be reused.
                InvalidateProxy();

                if (catchCommonErrors)
                {
                    return false;
                }

                throw;
            }
            catch (CommunicationException ex)
            {
                _Logger.Trace(ex);
                InvalidateProxy();

                if (catchCommonErrors)
                {
                    return false;
                }

                throw;
            }
            catch (Exception ex)
            {
                _Logger.Trace(ex);
                InvalidateProxy();
                // Errors other than timeouts and communication failures are never retried.
                throw;
            }
        }

        private bool TryProxyCall<TResult>(Func<TContract, TResult> proxyMethod, out TResult result, bool catchCommonErrors)
        {
            Validate();

            try
            {
                result = proxyMethod(Proxy);
                return true;
            }
            catch (TimeoutException ex)
            {
                _Logger.Trace(ex);
                this.InvalidateProxy();

                // An out parameter must be set before rethrowing or returning false.
                result = default(TResult);

                if (catchCommonErrors)
                {
                    return false;
                }
                throw;
            }
            catch (CommunicationException ex)
            {
                _Logger.Trace(ex);
                InvalidateProxy();

                result = default(TResult);

                if (catchCommonErrors)
                {
                    return false;
                }
                throw;
            }
            catch (Exception ex)
            {
                _Logger.Trace(ex);
                this.InvalidateProxy();
                throw;
            }
        }

        private TContract CreateOrUpdateProxy()
        {
            try
            {
                _channelFactoryLock.EnterReadLock();
                var response = _channelFactory.CreateChannel();
                // Only update the value if the proxy is null
                var original = Interlocked.CompareExchange(ref _proxy, response, null);
                if (original != null)
                {
                    if (response is ICommunicationObject)
                    {
                        ((ICommunicationObject)response).Abort();
                    }

                    return original;
                }

                return response;
            }
            finally
            {
                _channelFactoryLock.ExitReadLock();
            }
        }

        #region IDisposable Implementation

        /// <summary>
        /// Disposes the client by aborting any active communication.
        /// </summary>
        public void Dispose()
        {
            // Set first so calls racing with disposal fail in Validate instead of using a disposed
            // lock.
            _isDisposed = true;
            _channelFactoryLock.Dispose();
            // Assumes a factory exists, which the constructor that takes a configurator always
            // sets up.
            _channelFactory.Abort();
            InvalidateProxy();
        }

        #endregion IDisposable Implementation
    }
}
