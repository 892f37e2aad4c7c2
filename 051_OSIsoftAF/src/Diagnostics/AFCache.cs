/*
 * Keeps recently created and recently used AF objects reachable for a limited time by holding
 * references to them in two fixed-size ring buffers, each paired with an array of UTC tick
 * timestamps. SponsorCreated and SponsorMostRecentlyUsed write into the rings, allocating them
 * lazily at the current MaxObjects size and starting a one-shot timer. Expired entries are dropped
 * from the oldest end, either on the next sponsor call or when the timer fires, and the timer
 * restarts itself until both rings are empty. All state is static and guarded by one lock.
 * Changing a limit through the public setters or the config-file setters discards both rings, so
 * they are reallocated at the new size on the next sponsor call.
 */
using System;
using System.Timers;

namespace OSIsoft.AF.Diagnostics
{
    /// <summary>
    /// Defines the properties and operations for the cache used by the <see cref='PISystem'/> object.
    /// </summary>
    public static class AFCache
    {
        /// <summary>
        /// Guards every static field. The C# lock is reentrant, so the nested locks taken by
        /// ClearInternal and RemoveExpiredObjects from inside other locked members do not deadlock.
        /// </summary>
        private static object _syncObject = new object();

        /// <summary>
        /// Records where the limits came from; once a public setter has run, the config-file
        /// setters leave the limits alone.
        /// </summary>
        internal enum InitializedState
        {
            /// <summary>
            /// No initialization.
            /// </summary>
            Unitialized = 0,
            /// <summary>
            /// Initialized from config file.
            /// </summary>
            InitializedFromConfig,
            /// <summary>
            /// Set by user.
            /// </summary>
            SetByUser
        }

        private static InitializedState _initializedState = InitializedState.Unitialized;
        /// <summary>
        /// Zero in either limit turns sponsoring off, and the public setters keep the two in step
        /// so that zeroing one also zeroes the other.
        /// </summary>
        private static int _maxObjects = 10000;
        private static int _seconds = 120;

        /// <summary>
        /// Time in seconds that AF objects are kept in memory after the last access. A value of zero indicates no caching.
        /// The default is 120 seconds.
        /// </summary>
        /// <value>
        /// The cache timeout value.
        /// </value>
        /// <requirements>
        /// AFSDK
        /// .NET Framework 3.5
        /// </requirements>
        public static int CacheTime
        {
            get
            {
                return _seconds;
            }

            set
            {
                lock (_syncObject)
                {
                    // The user-set state is recorded even when the value is unchanged, which still
                    // blocks later config-file values.
                    _initializedState = InitializedState.SetByUser;

                    if (value == _seconds)
                    {
                        return;
                    }

                    // The rings were sized from the old limits, so they are dropped before any
                    // limit changes.
                    ClearInternal();
                    // If caching was fully off, the object limit returns to its 10,000 default so
                    // that a nonzero time turns caching back on. For example, after CacheTime = 0
                    // both limits are zero, and CacheTime = 60 then gives 60 seconds and 10,000
                    // objects.
                    if (_seconds == 0 && _maxObjects == 0)
                    {
                        _maxObjects = 10000;
                    }

                    _seconds = value;
                    if (_seconds == 0)
                    {
                        _maxObjects = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Specifies the maximum number of AF objects that are kept in memory. A value of zero indicates no caching.
        /// The default is 10,000 objects.
        /// </summary>
        /// <value>
        /// The value of maximum AF objects to cache.
        /// </value>
        /// <requirements>
        /// AFSDK
        /// .NET Framework 3.5
        /// </requirements>
        public static int MaxObjects
        {
            get
            {
                return _maxObjects;
            }

            set
            {
                lock (_syncObject)
                {
                    _initializedState = InitializedState.SetByUser;
                    if (_maxObjects == value)
                    {
                        return;
                    }

                    // Same order as CacheTime: drop the rings, and if both limits were zero
                    // restore the 120-second default. So MaxObjects = 500 after caching was off
                    // gives 500 objects for 120 seconds.
                    ClearInternal();
                    if (_maxObjects == 0 && _seconds == 0)
                    {
                        _seconds = 120;
                    }

                    _maxObjects = value;
                    if (_maxObjects == 0)
                    {
                        _seconds = 0;
                    }
                }
            }            
        }

        /// <summary>
        /// Clear cache for PISystem objects. The next object reference forces access to the server. This can help with the diagnosis of performance problems and for certain server operations where you want to get fresh data.
        /// </summary>
        /// <requirements>
        /// <para>
        /// AFSDK
        /// </para>
        /// <para>
        /// .NET Framework 3.5
        /// </para>
        /// </requirements>
        public static void Clear()
        {
            ClearInternal(true);
        }

        /// <summary>
        /// Stops the timer and drops both rings and their indexes under the lock. After this
        /// method's own lock it asks PISystems.Manager to Clear when called from the public Clear,
        /// or to CleanUpCache otherwise.
        /// </summary>
        internal static void ClearInternal(bool clearPISystemCache = false)
        {
            lock (_syncObject)
            {
                UninitializeTimer();
                _createdCache = null;
                _createdTime = null;
                _mruCache = null;
                _mruTime = null;
                _createdIndex = 0;
                _createdOldestIndex = 0;
                _mruIndex = 0;
                _mruOldestIndex = 0;
            }

            if (clearPISystemCache)
            {
                PISystems.Manager.Clear();
                return;
            }

            PISystems.Manager.CleanUpCache();
        }

        internal static int CacheTimeFromConfigFile
        {
            set
            {
                // This check runs before the lock, and unlike the public setters it does not
                // restore the other limit's default when both were zero.
                if (_initializedState == InitializedState.SetByUser || _seconds == value)
                {
                    return;
                }

                lock (_syncObject)
                {
                    _initializedState = InitializedState.InitializedFromConfig;

                    ClearInternal();
                    _seconds = value;
                    if (_seconds == 0)
                    {
                        _maxObjects = 0;
                    }
                }
            }
        } 

        internal static int MaxObjectsFromConfigFile
        {
            set
            {
                if (_initializedState == InitializedState.SetByUser || _maxObjects == value)
                {
                    return;
                }

                lock (_syncObject)
                {
                    _initializedState = InitializedState.InitializedFromConfig;

                    ClearInternal();
                    _maxObjects = value;
                    if (_maxObjects == 0)
                    {
                        _seconds = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Two rings of references with parallel arrays of DateTime.UtcNow ticks, one for created
        /// objects and one for most recently used ones. Both are null until the first sponsor call
        /// after a clear.
        /// </summary>
        private static Object[] _createdCache; 
        private static long[] _createdTime; 
        private static Object[] _mruCache; 
        private static long[] _mruTime; 
        private static Timer _timer;
        /// <summary>
        /// Each ring has a write index (the next slot to fill) and an oldest index (the first live
        /// slot); equal indexes mean the ring is empty.
        /// </summary>
        private static int _createdIndex; 
        private static int _mruIndex;
        private static int _createdOldestIndex;
        private static int _mruOldestIndex;

        private static void InitializeTimer()
        {
            // No timer is made while either limit is zero.
            if (_maxObjects > 0 && _seconds > 0)
            {
                // The interval is the cache time in milliseconds, so 120 seconds gives 120,000.
                _timer = new Timer(_seconds * 1000);

                // The elapsed handler restarts the timer itself while objects remain
                _timer.AutoReset = false;
                _timer.Elapsed += timer_Elapsed;
                _timer.Start();
            }
        }

        private static void UninitializeTimer()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Elapsed -= timer_Elapsed;
                _timer.Dispose();
                _timer = null;
            }
        }        

        internal static void SponsorCreated(Object obj)
        {
            // This unlocked check is a fast exit; the same check is repeated under the lock
            // because a setter may change the limits in between.
            if (_maxObjects <= 0 || _seconds == 0 || obj == null)
            {
                return;
            }

            lock (_syncObject)   
            {
                if (_maxObjects <= 0 || _seconds == 0)
                {
                    return;
                }

                // Both rings are allocated together at the current MaxObjects size.
                if (_createdCache == null)
                {
                    _createdCache = new Object[_maxObjects];
                    _createdTime = new long[_maxObjects];
                    _mruCache = new Object[_maxObjects];
                    _mruTime = new long[_maxObjects];

                    _createdIndex = 0;
                    _mruIndex = 0;
                }

                // A running timer means earlier entries may have expired, so they are purged
                // before adding; otherwise a new one-shot timer is started.
                if (_timer == null)
                {
                    InitializeTimer();
                }
                else
                {
                    RemoveExpiredObjects();
                }

                _createdCache[_createdIndex] = obj;
                _createdTime[_createdIndex] = DateTime.UtcNow.Ticks;
                _createdIndex = (_createdIndex + 1) % _maxObjects;
                // When the advanced write index reaches the oldest index the ring is full, so that
                // slot is cleared and the oldest index moves on. The ring therefore holds at most
                // MaxObjects - 1 references. With MaxObjects 3, writing slots 0, 1 and 2 wraps the
                // index to 0, clears slot 0 and leaves the last two objects in slots 1 and 2.
                if (_createdIndex == _createdOldestIndex)
                {
                    _createdCache[_createdIndex] = null; 
                    _createdTime[_createdIndex] = 0;
                    _createdOldestIndex = (_createdIndex + 1) % _maxObjects;
                }
            }
        }

        internal static void SponsorMostRecentlyUsed(Object obj)
        {
            if (_maxObjects <= 0 || _seconds == 0 || obj == null)
            {
                return;
            }

            lock (_syncObject) 
            {
                if (_maxObjects <= 0 || _seconds == 0)
                {
                    return;
                }

                if (_createdCache == null)
                {
                    _createdCache = new Object[_maxObjects];
                    _createdTime = new long[_maxObjects];
                    _mruCache = new Object[_maxObjects];
                    _mruTime = new long[_maxObjects];

                    _createdIndex = 0;
                    _mruIndex = 0;
                }

                if (_timer == null)
                {
                    InitializeTimer();
                }
                else
                {
                    RemoveExpiredObjects();
                }

                // Sponsoring the object in the slot just written only refreshes its time, so
                // back-to-back uses take one entry. The check is skipped when the write index has
                // wrapped to zero.
                if (_mruIndex > 0 && _mruCache[_mruIndex - 1] == obj)
                {
                    _mruTime[_mruIndex - 1] = DateTime.UtcNow.Ticks;
                    return;
                }

                _mruCache[_mruIndex] = obj;
                _mruTime[_mruIndex] = DateTime.UtcNow.Ticks;
                _mruIndex = (_mruIndex + 1) % _maxObjects;
                if (_mruIndex == _mruOldestIndex)
                {
                    _mruCache[_mruIndex] = null; 
                    _mruTime[_mruIndex] = 0;
                    _mruOldestIndex = (_mruIndex + 1) % _maxObjects;
                }
            }
        }

        internal static void RemoveExpiredObjects()
        {                                     
            lock (_syncObject) 
            {
                // Ticks are 100 nanoseconds, so each second is 10,000,000 ticks; with 120 seconds
                // the limit is now minus 1,200,000,000 ticks.
                long timeLimit = DateTime.UtcNow.Ticks - (_seconds * 10000000L);
                int i = _createdOldestIndex;
                // Entries are written in time order, so the walk from the oldest slot stops at the
                // write index or at the first entry still inside the limit. Every slot passed
                // before that is cleared.
                for (int c = 0; c < _maxObjects; c++)
                {
                    int j = (i + c) % _maxObjects;
                    if (j == _createdIndex || _createdTime[j] >= timeLimit)
                    {
                        break;
                    }

                    _createdCache[j] = null;
                    _createdTime[j] = 0;
                    _createdOldestIndex = (j + 1) % _maxObjects;
                }

                // The most-recently-used ring is purged the same way. A refreshed time only ever
                // belongs to the newest entry, so time order still holds.
                i = _mruOldestIndex;
                for (int x = 0; x < _maxObjects; x++)
                {
                    int j = (i + x) % _maxObjects;
                    if (j == _mruIndex)
                    {
                        break;
                    }

                    if (_mruTime[j] >= timeLimit)
                    {
                        break;
                    }

                    _mruCache[j] = null;
                    _mruTime[j] = 0;
                    _mruOldestIndex = (j + 1) % _maxObjects;
                }
            } 
        }    

        private static void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (_syncObject)
            {
                try
                {
                    RemoveExpiredObjects();                                    

                    // The timer is one-shot. It is restarted while either ring still holds
                    // entries; otherwise it is stopped and disposed, so the next sponsor call
                    // creates a new one.
                    if (_createdIndex != _createdOldestIndex || _mruIndex != _mruOldestIndex)
                    {
                        _timer.Start();
                    }
                    else
                    {
                        UninitializeTimer();
                    }

                    return;
                }

                // eat any exceptions
                catch (Exception)
                {                
                }
            }
        }
    }
}
