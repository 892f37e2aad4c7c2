/*
 * Holds a single process-wide store of the built-in function groups for the current UI culture,
 * plus a case-insensitive lookup of functions by full name. The constructor subscribes to reload
 * messages on the thread pool and fills both collections; if any step fails, both are left empty.
 * Reloads run one at a time under a one-slot semaphore. A reload rebuilds the lookup at most once
 * every five seconds, then always publishes a loaded-functions message.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AN.PerformanceEquation.BuiltinFunctions;
using OSIsoft.PINotifications.UI;

namespace OSIsoft.AN.PerformanceEquation.PEClasses
{
    internal sealed class PEFunctionsCache: IDisposable
    {
        private readonly IDisposable _subscription;


        private DateTime _lastCacheUpdate;
        private ConcurrentStack<PEFunctionGroup> _builtInFunctionGroups = new ConcurrentStack<PEFunctionGroup>();
        private ConcurrentDictionary<string, PEFunction> _allFunctionsFlat = new ConcurrentDictionary<string, PEFunction>(StringComparer.OrdinalIgnoreCase);
        private TimeSpan _cacheUpdatePeriod = TimeSpan.FromSeconds(5);
        private SemaphoreSlim _throttler = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Created once, when the type is first used.
        /// </summary>
        private static readonly PEFunctionsCache _instance = new PEFunctionsCache();

        public static PEFunctionsCache Instance => _instance;

        private PEFunctionsCache()
        {
            try
            {
                _subscription = EventAggregator.Instance.Subscribe<ReloadFunctionsAsyncMessage>(async (a) =>
                {
                    await ReloadFunctionsAsync();
                }, ThreadOption.ThreadPool, ReferenceStrength.Strong);
                var groups = PEFunctionLoader.GetFunctionsForCulture(CultureInfo.CurrentUICulture);

                _builtInFunctionGroups.Clear();
                _builtInFunctionGroups.PushRange(groups.ToArray());

                // ToList forces the lazy Select so each AddOrUpdate runs. If two functions share a
                // name, the last one wins.
                groups.GetFunctions().Select(f => _allFunctionsFlat.AddOrUpdate(f.FullName, f, (name, unused) => f)).ToList();

            }
            catch
            {
                // On failure both collections are emptied, so GetFunction returns null for every
                // name.
                _builtInFunctionGroups.Clear();
                _allFunctionsFlat.Clear();
            }
        }

        /// <summary>
        /// Each call wraps the current stack in a new groups object.
        /// </summary>
        public PEFunctionGroups BuiltInFunctionGroups => new PEFunctionGroups(_builtInFunctionGroups);

        public PEFunctions BuiltinFunctions => new PEFunctions(new PEFunctionGroups(_builtInFunctionGroups).GetFunctions());

        /// <summary>
        /// Lookup ignores case; an unknown name returns null.
        /// </summary>
        public PEFunction GetFunction(string functionName) => _allFunctionsFlat.TryGetValue(functionName, out var function) ? function : null;

        public void Dispose()
        {
            _throttler.Dispose();
            _subscription.Dispose();
        }

        private async Task ReloadFunctionsAsync()
        {
            try
            {
                await _throttler.WaitAsync();

                // _lastCacheUpdate starts at its default value, so the first reload always
                // rebuilds. A reload within five seconds of the last rebuild skips the rebuild but
                // still publishes.
                if (DateTime.Now - _lastCacheUpdate > _cacheUpdatePeriod)
                {
                    _allFunctionsFlat.Clear();
                    // Rebuilt from the groups already on the stack; the loader is not called again
                    // here.
                    BuiltInFunctionGroups.GetFunctions().Select(f => _allFunctionsFlat.AddOrUpdate(f.FullName, f, (name, unused) => f)).ToList();
                    _lastCacheUpdate = DateTime.Now;
                }

                await EventAggregator.Instance.RaiseEventAsync(new LoadedFunctionsMessage(){FunctionGroups = BuiltInFunctionGroups});

            }
            finally
            {
                // Release after Dispose, or a release beyond the one slot, throws; both cases are
                // ignored here.
                try
                {
                    _throttler.Release();
                }
                catch (Exception e) when (e is ObjectDisposedException || e is SemaphoreFullException)
                {
                    //nop
                }
            }
        }
    }
}
