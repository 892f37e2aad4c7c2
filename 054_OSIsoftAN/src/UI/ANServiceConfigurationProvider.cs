/*
 * Fetches the analysis service configuration through a supplied delegate. Each result is cached
 * for ten seconds, and a one-slot semaphore lets only one caller fetch or read the cache at a
 * time. Exceptions from the delegate or the wait turn into null, and a null fetch result is cached
 * like any other. Once disposed, or without a delegate, every call returns null.
 */
namespace OSIsoft.AN.UI
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using OSIsoft.AN.WCF;

    internal sealed class ANServiceConfigurationProvider : IANServiceConfigurationProvider, IDisposable
    {
        private static readonly TimeSpan CacheValidity = TimeSpan.FromSeconds(10.0);

        private Func<ANServiceConfigurationDataContract> _client;
        private bool _disposed = false;
        private SemaphoreSlim _singleAccessSemaphore = new SemaphoreSlim(1, 1);

        private ANServiceConfigurationDataContract _cached = null;
        /// <summary>
        /// MinValue makes the first call always miss the cache.
        /// </summary>
        private DateTime _cacheUpdated = DateTime.MinValue;

        public ANServiceConfigurationProvider(Func<ANServiceConfigurationDataContract> client)
        {
            this._client = client;
        }

        internal int CacheHitCount { get; private set; }

        public async Task<ANServiceConfigurationDataContract> GetServiceConfigurationAsync()
        {
            if (_client == null || _disposed)
            {
                return null;
            }

            try
            {
                // Concurrent callers queue here; one that enters after a fetch completed within
                // the window gets the cached value instead of calling the delegate again.
                await _singleAccessSemaphore.WaitAsync();

                // A fetch at time t is served to calls made before t plus ten seconds, counting
                // each as a cache hit.
                if (DateTime.UtcNow - _cacheUpdated < CacheValidity)
                {
                    this.CacheHitCount++;
                    return _cached;
                }

                // The delegate runs on a separate task so a blocking call does not hold the
                // caller's thread; its exceptions become null, which is then cached for the full
                // window.
                var fromClient = await Task.Factory.StartNew(() =>
                {
                    try
                    {
                        return this._client();
                    }
                    catch
                    {
                        return null;
                    }
                }).ConfigureAwait(false);

                _cached = fromClient;
                _cacheUpdated = DateTime.UtcNow;
                return fromClient;
            }
            catch
            {
                return null;
            }
            finally
            {
                try
                {
                    // Release is skipped after Dispose, and any exception from it is swallowed so
                    // the method still returns its result.
                    if (!_disposed)
                    {
                        _singleAccessSemaphore.Release();
                    }
                }
                catch
                { }
            }
        }

        public void Dispose()
        {
            // The flag is set before disposing the semaphore so calls still in flight skip
            // Release.
            _disposed = true;
            _singleAccessSemaphore?.Dispose();
        }
    }
}
