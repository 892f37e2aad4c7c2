using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Threading;
using OSIsoft.PINotifications.Common;
namespace OSIsoft.PINotifications.Client
{
    /// <summary>
    /// Represents a base class for proxy manipulation and abstraction of WCF service-related logic.
    /// </summary>
    /// <remarks>
    /// To correctly embed PI Notifications WCF client-related functionality into any project, simply
    /// derive directly from this class as follows.
    /// <code>
    /// internal class MyCustomClient : PINotificationsWCFClientBase&lt;IMyCustomService&gt;
    /// {
    ///     public MyCustomClient(IWCFClientConfigurator&lt;IMyCustomService&gt; clientConfigurator)
    ///         : base(clientConfigurator)
    ///     {
    ///     }
    ///
    ///     public void MyServiceMethod1()
    ///     {
    ///         ProxyCallWithRetry(proxy =&gt; proxy.MyServiceMethod1());
    ///     }
    ///
    ///     public void MyServiceMethod2(object param1, object param2)
    ///     {
    ///         ProxyCallWithRetry(proxy =&gt; proxy.MyServiceMethod2(param1, param2));
    ///     }
    ///
    ///     public object MyServiceMethod3()
    ///     {
    ///         return ProxyCallWithRetry(proxy =&gt; proxy.MyServiceMethod3());
    ///     }
    /// }
    /// </code>
    /// </remarks>
    /// <seealso cref="IWCFClientConfigurator{TContract}" />
    internal abstract class PINotificationsWCFClientBase<TContract> : IDisposable
        where TContract : class
    {
        #region Constants
        private const int MaxNumberOfAuthentications = 3;
        #endregion

        #region Private variables
        private IWCFClientConfigurator<TContract> _clientConfigurator;
        private ChannelFactory<TContract> _channelFactory;
        private TContract _proxy;
        private bool _isDisposed;
        private ServiceAuthenticationStatus _authenticationStatus;
        /// <summary>
        /// This holds the prompts left in the current authentication round. DoAuthentication resets
        /// it to the maximum each time it runs.
        /// </summary>
        private int _authenticationAttemptsLeft = MaxNumberOfAuthentications;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PINotificationsWCFClientBase{TContract}"/> class.
        /// </summary>
        internal PINotificationsWCFClientBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PINotificationsWCFClientBase{TContract}"/> class.
        /// </summary>
        /// <param name="clientConfigurator">The client configurator that provides an instance on a WCF channel factory.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if <paramref name="clientConfigurator"/> is null.
        /// </exception>
        protected PINotificationsWCFClientBase(IWCFClientConfigurator<TContract> clientConfigurator)
        {
            if (clientConfigurator == null)
            {
                throw new ArgumentNullException(nameof(clientConfigurator));
            }

            _clientConfigurator = clientConfigurator;
            _authenticationStatus = ServiceAuthenticationStatus.Unknown;
            InitializeClient();
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets the service URL the underlying WCF client currently is associated with.
        /// </summary>
        /// <value>
        /// The service URI configured for the current client.
        /// </value>
        public Uri ServiceUri
        {
            get
            {
                return _channelFactory?.Endpoint?.Address?.Uri;
            }
        }

        /// <summary>
        /// Gets the name of the machine the WCF client is connected to based on the service URI.
        /// </summary>
        public string InferredMachineName
        {
            get
            {
                var serviceUri = ServiceUri;
                if (serviceUri == null || serviceUri.Host == null)
                {
                    return null;
                }

                return GetInferredMachineName(serviceUri.Host);
            }
        }
        #endregion

        #region Protected properties
        /// <summary>
        /// Gets a proxy to the service specified in the constructor. If a proxy already exists, it is
        /// returned right away. Otherwise a new proxy is created via the ChannelFactory.
        /// </summary>
        /// <value>
        /// The proxy.
        /// </value>
        protected virtual TContract Proxy
        {
            get
            {
                Validate();
                // The field is read once into a local, so a concurrent InvalidateProxy between the
                // null check and the return cannot make this return null.
                var tempProxy = _proxy;
                return tempProxy ?? CreateOrUpdateProxy();
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Releases all managed and unmanaged resources for the current instance of this client.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        internal static string GetInferredMachineName(string host)
        {
            if (host == null)
            {
                return null;
            }

            // If the host is already an IP address literal it is returned as is. Otherwise only
            // the first DNS label is kept, in upper case; for example "srv01.corp.local" becomes
            // "SRV01". A failed DNS lookup throws from here.
            IPAddress parsedAddress;
            if (IPAddress.TryParse(host, out parsedAddress))
            {
                return host;
            }

            var addresses = System.Net.Dns.GetHostEntry(host).AddressList;
            foreach (var address in addresses)
            {
                if (host.Equals(address.ToString()))
                {
                    return host;
                }
            }

            return host.Contains('.') ? host.Split('.')[0].ToUpper() : host.ToUpper();
        }

        #region Proxy operation methods

        /// <summary>
        /// This always sets the disposed flag and aborts the factory, whatever the value of
        /// disposing. After this, Validate throws on any further use.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            _isDisposed = true;

            _channelFactory.Abort();
            InvalidateProxy();
        }

        /// <summary>
        /// This opens a throwaway channel only to prove the connection and credentials work. The
        /// channel is always aborted, so the cached proxy is left alone.
        /// </summary>
        protected void TestConnection()
        {
            Validate();

            object channel = null;
            try
            {
                channel = _channelFactory.CreateChannel();

                if (channel is ICommunicationObject)
                {
                    ((ICommunicationObject) channel).Open();
                }
            }
            finally
            {
                if (channel is ICommunicationObject)
                {
                    ((ICommunicationObject) channel).Abort();
                }
            }
        }

        /// <summary>
        /// Executes a given WCF service method via the proxy object without returning any result.
        /// </summary>
        /// <param name="proxyMethod">The proxy method to call via helper lambda.</param>
        /// <exception cref="System.ObjectDisposedException">
        /// Thrown if this instance of <see cref="PINotificationsWCFClientBase{TContract}"/> is currently disposed.
        /// </exception>
        protected void ProxyCallWithRetry(Action<TContract> proxyMethod)
        {
            // Authentication runs before the first call and again after a ConnectionError, so a
            // server that was unreachable is tested again on the next call. Once the status is
            // Authenticated it is never tested again.
            if (_authenticationStatus == ServiceAuthenticationStatus.Unknown
                || _authenticationStatus == ServiceAuthenticationStatus.ConnectionError)
            {
                _authenticationStatus = DoAuthentication();
            }

            // Once the user cancels or runs out of attempts, this status never changes, so every
            // later call on this instance fails here without a retry.
            if (_authenticationStatus == ServiceAuthenticationStatus.OperationCancelled
                || _authenticationStatus == ServiceAuthenticationStatus.NotAuthenticated)
            {
                throw new ConnectionErrorException();
            }

            // If the first attempt has failed, make one more try.
            if (TryProxyCall(proxyMethod, true))
            {
                return;
            }

            // Two calls go through the current factory. A failed call has already dropped the
            // proxy, so the second call builds a fresh channel.
            if (TryProxyCall(proxyMethod, true))
            {
                return;
            }

            // Before the last call the factory is rebuilt with the credential currently in use,
            // so credentials entered at a prompt are kept for this attempt.
            ReloadProxy(_channelFactory.Credentials.Windows.ClientCredential);

            // Make the last attempt, re-throwing any possible exceptions.
            TryProxyCall(proxyMethod, false);
        }

        /// <summary>
        /// Executes a given WCF service method that always returns a result via the proxy object.
        /// </summary>
        /// <typeparam name="TResult">The type of the return value of the method that is executed.</typeparam>
        /// <param name="proxyMethod">The proxy method to call via helper lambda.</param>
        /// <returns>
        /// The value returned by proxy method.
        /// </returns>
        /// <exception cref="System.ObjectDisposedException">
        /// Thrown if this instance of <see cref="PINotificationsWCFClientBase{TContract}"/> is currently disposed.
        /// </exception>
        protected TResult ProxyCallWithRetry<TResult>(Func<TContract, TResult> proxyMethod)
        {
            if (_authenticationStatus == ServiceAuthenticationStatus.Unknown
                || _authenticationStatus == ServiceAuthenticationStatus.ConnectionError)
            {
                _authenticationStatus = DoAuthentication();
            }

            if (_authenticationStatus == ServiceAuthenticationStatus.OperationCancelled
                || _authenticationStatus == ServiceAuthenticationStatus.NotAuthenticated)
            {
                throw new ConnectionErrorException();
            }

            TResult result;

            // If the first attempt has failed, make one more try.
            if (TryProxyCall(proxyMethod, out result, true))
            {
                return result;
            }

            if (TryProxyCall(proxyMethod, out result, true))
            {
                return result;
            }

            // Before the last call the factory is rebuilt with the credential currently in use,
            // so credentials entered at a prompt are kept for this attempt.
            ReloadProxy(_channelFactory.Credentials.Windows.ClientCredential);

            // Make the last attempt, re-throwing any possible exceptions.
            TryProxyCall(proxyMethod, out result, false);

            // The call above either returns true with a result or throws, so a value reached here
            // comes from the service.
            return result;
        }
        #endregion

        #region Proxy maintenance methods

        /// <summary>
        /// Initializes the client using the channel factory configured at constructor.
        /// </summary>
        protected void InitializeClient()
        {
            InitializeClient(null);
        }

        protected void InitializeClient(NetworkCredential credential)
        {
            Validate();

            var newChannelFactory = _clientConfigurator.GetChannelFactory();
            // When no credential is given, the process's Windows sign-in is used.
            newChannelFactory.Credentials.Windows.ClientCredential = credential ?? CredentialCache.DefaultNetworkCredentials;

            _channelFactory = newChannelFactory;
        }

        /// <summary>
        /// Releases any existing reference to service proxy.
        /// </summary>
        /// <remarks>
        /// This method will abort the communication object upon removing a reference to it.
        /// </remarks>
        protected virtual void InvalidateProxy()
        {
            // The reference is swapped out before the abort. A concurrent Proxy read then either
            // gets the old proxy or builds a new one, and never gets an aborted proxy that is
            // still stored.
            TContract oldProxy = Interlocked.Exchange(ref _proxy, default(TContract));
            if (oldProxy is ICommunicationObject)
            {
                ((ICommunicationObject)oldProxy).Abort();
            }
        }

        protected virtual void ReloadProxy(NetworkCredential credential)
        {
            Validate();

            InvalidateProxy();
            InitializeClient(credential);
        }
        #endregion

        private Exception TestAuthentication()
        {
            try
            {
                TestConnection();
            }
            catch (Exception e)
            {
                return e;
            }
            return null;
        }

        #region Private methods

        private void Validate()
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException(ToString());
            }
        }

        /// <summary>
        /// Only timeouts and communication errors may be swallowed, and only when catchCommonErrors
        /// is true. Any other exception is always thrown again. In every failure case the proxy is
        /// dropped, so the next call creates a new channel.
        /// </summary>
        private bool TryProxyCall(Action<TContract> proxyMethod, bool catchCommonErrors)
        {
            Validate();
            try
            {
                proxyMethod(Proxy);

                return true;                                    // We are done,
            }
            catch (TimeoutException)
            {
                InvalidateProxy();

                if (catchCommonErrors)
                {
                    return false;
                }
                throw;
            }
            catch (CommunicationException)
            {
                // Well... something is wrong with proxy. Get rid of it and let
                // it re-initialize upon a new request by clients.
                InvalidateProxy();

                if (catchCommonErrors)
                {
                    return false;
                }
                throw;
            }
            catch (Exception)
            {
                InvalidateProxy();

                throw;
            }
        }

        /// <summary>
        /// Only timeouts and communication errors may be swallowed, and only when catchCommonErrors
        /// is true. Any other exception is always thrown again. In every failure case the proxy is
        /// dropped, so the next call creates a new channel.
        /// </summary>
        private bool TryProxyCall<TResult>(
            Func<TContract, TResult> proxyMethod,
            out TResult result,
            bool catchCommonErrors)
        {
            Validate();
            try
            {
                result = proxyMethod(Proxy);

                return true;                                    // We are done,
            }
            catch (TimeoutException)
            {
                InvalidateProxy();
                result = default(TResult);

                if (catchCommonErrors)
                {
                    return false;
                }
                throw;
            }
            catch (CommunicationException)
            {
                // Well... something is wrong with proxy. Get rid of it and let
                // it re-initialize upon a new request by clients.
                InvalidateProxy();
                result = default(TResult);

                if (catchCommonErrors)
                {
                    return false;
                }
                throw;
            }
            catch (Exception)
            {
                InvalidateProxy();

                throw;
            }
        }

        /// <summary>
        /// The channel is stored only if no proxy is set yet. If another thread won the race, its
        /// proxy is kept and our extra channel is aborted, so only one open channel is held.
        /// </summary>
        private TContract CreateOrUpdateProxy()
        {
            TContract newChannel;
            try
            {
                newChannel = _channelFactory.CreateChannel();
            }
            catch (ObjectDisposedException)
            {
                // Mono's WCF closes the factory's shared inner factory together with any channel
                // aborted before (as TestConnection does); a factory with the same credential is built.
                InitializeClient(_channelFactory.Credentials.Windows.ClientCredential);
                newChannel = _channelFactory.CreateChannel();
            }

            // Another thread may have already initialized it while
            // we were creating a channel in the current thread.
            var oldProxy = Interlocked.CompareExchange(ref _proxy, newChannel, default(TContract));
            if (oldProxy != null)
            {
                if (newChannel is ICommunicationObject)
                {
                    ((ICommunicationObject)newChannel).Abort();
                }

                return oldProxy;
            }

            return newChannel;
        }
        #endregion

        /// <summary>
        /// Returns Authenticated, NotAuthenticated, OperationCancelled or ConnectionError. Each
        /// call restarts the budget at MaxNumberOfAuthentications, so every new authentication
        /// round gets three fresh credential prompts. A cancelled prompt or a non-security failure
        /// returns at once without using up the remaining attempts.
        /// </summary>
        private ServiceAuthenticationStatus DoAuthentication()
        {
            _authenticationAttemptsLeft = MaxNumberOfAuthentications;
            ServiceAuthenticationStatus authenticationStatus = ServiceAuthenticationStatus.NotAuthenticated;
            while (_authenticationAttemptsLeft > 0 && authenticationStatus != ServiceAuthenticationStatus.Authenticated)
            {
                var testException = TestAuthentication();

                // Success
                if (testException == null)
                {
                    authenticationStatus = ServiceAuthenticationStatus.Authenticated;
                    return authenticationStatus;
                }

                // Authentication failed; wrong credentials
                if (testException is SecurityNegotiationException || testException is SecurityException ||
                      (testException is CommunicationException && testException.InnerException is SocketException && ((SocketException)testException.InnerException).SocketErrorCode == SocketError.ConnectionReset && testException.StackTrace.Contains("System.Net.Security.NegotiateStream.AuthenticateAsClient")))
                {
                    // A negotiation or security failure, or a reset socket during a Negotiate
                    // client handshake, is taken to mean the Windows credentials were refused.
                    // Only these cases lead to a prompt; any other failure is treated as a
                    // connection error.
                    authenticationStatus = ServiceAuthenticationStatus.NotAuthenticated;

                    var prompt = ANPromptForCredentialsHelper.PromptCredential(InferredMachineName, null, null);

                    //Prompt was cancelled
                    if (prompt == null)
                    {
                        authenticationStatus = ServiceAuthenticationStatus.OperationCancelled;
                        return authenticationStatus;
                    }
                    // The prompted credentials go into a new channel factory, so the next test in
                    // the loop uses them in place of the signed-in user's credentials.
                    ReloadProxy(prompt);


                }
                else
                {
                    // Connection/service error
                    _authenticationAttemptsLeft = MaxNumberOfAuthentications;
                    authenticationStatus = ServiceAuthenticationStatus.ConnectionError;
                    return authenticationStatus;
                }

                // The count drops only after a prompt. So with three attempts the user is asked at
                // most three times, and the third set of credentials is checked by the test after
                // the loop.
                _authenticationAttemptsLeft--;
            }
            // Check if last try was successful.
            if (TestAuthentication() == null)
            {
                authenticationStatus = ServiceAuthenticationStatus.Authenticated;
            }

            return authenticationStatus;
        }


    }
}
