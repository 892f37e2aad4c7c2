/*
 * Keeps a lock-guarded list of PISystem instances and writes additions, removals and cleanups to
 * the ETW trace when cache tracing is on. Add and Remove change the list under a lock on the list
 * itself. Clear empties the list and then disconnects each former member. CleanUp snapshots the
 * list, disconnects members that are deleted or idle past their timeout, and then removes them
 * under a second lock. Disconnects run with the lock released, and their exceptions are traced
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF.Support
{
    internal class PISystemCache
    {
        /// <summary>
        /// Also serves as the lock object for every method here; Add does no duplicate check, so
        /// one system can appear more than once.
        /// </summary>
        private List<PISystem> _cache = new List<PISystem>();

        public void Add(PISystem system)
        {
            lock (_cache)
            {
                _cache.Add(system);

                if (AFETWTrace.IsCacheEnabled)
                {
                    AFETWTrace.Write(NonTranslatable.ETW_PISYSTEM_CACHE_OBJECT_MSG,
                        "ADDED", _cache.Count, AFETWTrace.Format(system));
                }
            }
        }

        public bool Remove(PISystem system)
        {
            lock (_cache)
            {
                // Compares by reference, not Equals, and removes only the first match; returns
                // false if the system is absent.
                for (int i = 0; i < _cache.Count; i++) // for (dd) loop is fast anyway in the worst case when this is last item
                {
                    if (object.ReferenceEquals(_cache[i], system))
                    {
                        _cache.RemoveAt(i);

                        if (AFETWTrace.IsCacheEnabled)
                        {
                            AFETWTrace.Write(NonTranslatable.ETW_PISYSTEM_CACHE_OBJECT_MSG,
                                "DELETED", _cache.Count, AFETWTrace.Format(system));
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        public void Clear()
        {
            List<PISystem> iterCache;
            lock (_cache)
            {
                // The copy lets the disconnect loop below run without the lock, over a list other
                // threads cannot change.
                iterCache = new List<PISystem>(_cache);
                _cache.Clear();

                if (AFETWTrace.IsCacheEnabled)
                {
                    AFETWTrace.Write(NonTranslatable.ETW_PISYSTEM_CACHE_CLEARED);
                }
            }

            foreach (PISystem pis in iterCache)
            {
                try
                {
                    // A failure is traced only when error tracing is enabled, and the loop moves
                    // on to the next system.
                    pis.ProxyManager.Disconnect(false, true);
                }
                catch (Exception e)
                {
                    if (AFETWTrace.IsErrorEnabled)
                    {
                        AFETWTrace.WriteError(e);
                    }
                }
            }
        }

        public void CleanUp()
        {
            List<PISystem> iterCache;
            List<PISystem> idlePIsysCache = null;

            lock (_cache)
            {
                if (AFETWTrace.IsCacheEnabled)
                {
                    DumpCache(NonTranslatable.ETW_PISYSTEM_CACHE_START_CLEANUP);
                }

                iterCache = new List<PISystem>(_cache);
            }

            foreach (PISystem pis in iterCache)
            {
                // Example: with a 10-minute idle timeout and a last RPC 12 minutes ago, the
                // elapsed 12 minutes is at least 10, so the system is disconnected and dropped.
                if (pis.IsDeleted || (DateTime.UtcNow - pis.TimeOfLastRpc >= pis.ConnectionIdleTimeout))
                {
                    if (idlePIsysCache == null)
                    {
                        idlePIsysCache = new List<PISystem>();
                    }

                    idlePIsysCache.Add(pis);

                    if (AFETWTrace.IsCacheEnabled)
                    {
                        AFETWTrace.Write(NonTranslatable.ETW_PISYSTEM_CACHE_CLEANUP_OBJECT, AFETWTrace.Format(pis));
                    }

                    try
                    {
                        // Even if this throws, the system stays in idlePIsysCache and is still
                        // removed from the list below.
                        pis.ProxyManager.TryDisconnect(false, true);
                    }
                    catch (Exception e)
                    {
                        if (AFETWTrace.IsErrorEnabled)
                        {
                            AFETWTrace.WriteError(e);
                        }
                    }
                }
            }

            // Entries added between the two locks are left alone; List.Remove drops only the first
            // equal entry and ignores systems already removed by another thread.
            lock (_cache)
            {
                if (idlePIsysCache != null)
                {
                    foreach (PISystem pis in idlePIsysCache)
                    {
                        _cache.Remove(pis);
                    }
                }

                if (AFETWTrace.IsCacheEnabled)
                {
                    DumpCache(NonTranslatable.ETW_PISYSTEM_CACHE_FINISH_CLEANUP);
                }
            }
        }

        /// <summary>
        /// Reads _cache without taking the lock itself, so callers must hold it, as both CleanUp
        /// call sites do.
        /// </summary>
        private void DumpCache(string title)
        {
            AFETWTraceBuffer buffer = new AFETWTraceBuffer();
            buffer.NewLine(true);

            if (!String.IsNullOrEmpty(title))
            {
                buffer.Append(title);
            }

            buffer.AppendLine(NonTranslatable.ETW_PISYSTEM_CACHE_DUMP, _cache.Count);
            buffer.Indent();

            // An exception while listing entries is written into the buffer instead of thrown, so
            // the buffer is still flushed.
            try
            {
                foreach (PISystem pis in _cache)
                {
                    buffer.AppendLine(NonTranslatable.ETW_PISYSTEM_CACHE_DUMP_OBJECT,
                        AFETWTrace.Format(pis),
                        pis.IsConnectedToRemoteServer,
                        pis.TimeOfLastRpc);
                }
            }
            catch (Exception e)
            {
                buffer.AppendError(e);
            }

            buffer.Unindent();

            buffer.Flush();
        }
    }
}
