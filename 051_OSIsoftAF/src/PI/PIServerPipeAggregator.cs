using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// Keeps one upstream pipe per PIServer, keyed by each point's Server. It also runs a timer
    /// that renews server sign-ups while an operation is active.
    /// </summary>
    class PIServerPipeAggregator : AFDataPipeAggregator<PIServer, PIPoint>
    {
        private readonly static TimeSpan _keepAliveTimerPeriod = TimeSpan.FromSeconds(5); // wake up every 5 seconds
        private readonly static TimeSpan _keepAlivePeriod = TimeSpan.FromSeconds(60); // renew PI leases at least once every 60 seconds
        private readonly Timer _keepAliveTimer;

		private readonly System.IObserver<ServerPointChanges> _downstreamPointChangeObserver;
		private readonly bool _bIsDirectPipe;
        private readonly AFDataPipeType _pipeType;

		private IAFEventSource<PIPoint>[] _itemsToKeepAlive;
        private AFTime _lastAction = AFTime.MinValue; // to track the last time an action (on data pipe) was initiated or a keep alive was performed

        private PIServerPipeAggregator(AFDataPipeContext dataPipeContext, System.IObserver<ServerPointChanges> downstreamPointChangeObserver, bool isDirectPipe)
            : base(dataPipeContext, EqualityComparer<PIServer>.Default)
        {
            _bIsDirectPipe = isDirectPipe;
            _downstreamPointChangeObserver = downstreamPointChangeObserver;
            // Buffering keep alive timer
            this._keepAliveTimer = new Timer(OnTimerTicked);
            // Starts the timer or leaves it disabled, depending on whether the context already has
            // an operation.
            UpdateTimerSettings(dataPipeContext.CurrentOperation);
        }

        public PIServerPipeAggregator(AFDataPipeContext dataPipeContext, System.IObserver<ServerPointChanges> downstreamPointChangeObserver)
            : this(dataPipeContext, downstreamPointChangeObserver, false)
        {
            _pipeType = AFDataPipeType.TimeSeries;
        }


        /// <summary>
        /// A direct pipe always creates a plain PIServerPipe with no downstream observer, and it
        /// has no fallback for older servers.
        /// </summary>
        public PIServerPipeAggregator(AFDataPipeContext dataPipeContext, AFDataPipeType pipeType) 
            : this(dataPipeContext, null, true)
        {
            _pipeType = pipeType;
        }


        protected override bool IsDisposed(IAFEventSource<PIPoint> pipe)
        {
            PIServerPipe pidataPipe = pipe as PIServerPipe;

            // Only PIServerPipe reports disposal. Any other pipe type is treated as never
            // disposed.
            return (pidataPipe != null) && (pidataPipe.IsDisposed);
        }

        /// <summary>
        /// An exception is returned here, not thrown. A null result means the point is valid.
        /// </summary>
        protected override Exception ValidateStream(PIPoint point)
        {
            if (point == null)
            {
                return new ArgumentNullException("point");
            }
            if (point.Server == null)
            {
                return new ArgumentException(Properties.Resources.ERR_PIServerNull);
            }

            return null;
        }

        protected override PIServer GetKeyForStream(PIPoint pt)
        {
            return pt.Server;
        }

        protected override object GetEventSourceForKey(PIServer server)
        {
            object snapshotPipe;
            if (_bIsDirectPipe)
            {
                try
                {
                    PIServerPipe directPipe = new PIServerPipe(_pipeType, server, _downstreamPointChangeObserver);
                    directPipe.SetIsDirectPipe();
                    snapshotPipe = directPipe;
                }
                catch (OSIsoft.PI.Net.PIException exc)
                {
                    // The error is reported before it is rethrown, so the sink hears about it even
                    // if the caller swallows the exception.
                    Exception convertedException = PIException.ConvertToPIException(server, exc);
                    _eventSink.ReportPIServerError(server, convertedException);
                    throw convertedException;
                }
            }
            else
            {
                object retVal = null;
                try
                {
                    if (DataPipeContext.IsEndOfStreamPipe)
                    {
                        retVal = new PIServerPipe(_pipeType, server, _downstreamPointChangeObserver);
                    }
                    else
                    {
                        retVal = new PIServerPipeWithFutureEvents(DataPipeContext, _pipeType, server, _downstreamPointChangeObserver);
                    }
                }
                catch (OSIsoft.PI.Net.PIVersionNotSupportedException)
                {
                    retVal = new PIPipeOldServer(server, _downstreamPointChangeObserver);
                }
                catch (OSIsoft.PI.Net.PIException exc)
                {
                    Exception convertedException = PIException.ConvertToPIException(server, exc);
                    _eventSink.ReportPIServerError(server, convertedException);
                    throw convertedException;
                }
                return retVal;
            }
            return snapshotPipe;
        }

        #region Tracing related
        public override void DumpStreams(object filterKey)
		{
			// Filter to server if one is specified
			PIServer filterServer = filterKey as PIServer;
			// A key that is not a PIServer falls through to dumping every server.
			if (filterKey != null && filterServer != null)
			{
				IAFEventSource<PIPoint> pidataPipe = null;
				if (_upstreamPipes.TryGetValue(filterServer, out pidataPipe))
				{
					pidataPipe.DumpStreams(null);		// prevent recursion
				}
			}
			else
			{
				foreach(IAFEventSource<PIPoint> pidataPipe in _upstreamPipes.Values)
				{
					pidataPipe.DumpStreams(null);		// prevent recursion
				}
			}

		}

		#endregion

        #region Keep-alive related

        public override void OnOperationChanged()
        {
            UpdateTimerSettings(DataPipeContext.CurrentOperation);
        }

        private void UpdateTimerSettings(DataPipeOperation currentOperation)
        {
            // If no notification is configured, just disable the timer to conserve resources
            if (currentOperation == DataPipeOperation.None)
            {
                // Stops the timer completely, so no keep alives are sent while there is no
                // operation.
                this._keepAliveTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            else
            {
                // if a timer is in play (notification in on), just delay the next keep alive since signup refresh means that consumers are still alive
                lock (this)
                {
                    // Counts an operation change as activity, which pushes the next keep alive a
                    // full 60 seconds out.
                    _lastAction = AFTime.Now;
                }
                this._keepAliveTimer.Change(_keepAliveTimerPeriod, _keepAliveTimerPeriod);
            }
        }


        // This call back is async and may run in parallel with the main data pipe thread.
        // Access to _upstreamPipes and _lastAction is guarded by a lock on this object.
        private void OnTimerTicked(object unused)
        {
            // Initial time-based check
            lock (this)
            {
                // Skips the renewal while anything happened within the last 60 seconds. With
                // 5-second ticks, a lease is renewed between 60 and about 65 seconds after the
                // last action or keep alive.
                if (AFTime.Now - _lastAction < PIServerPipeAggregator._keepAlivePeriod)
                {
                    return; // amortized all keep alives with recent actions or previous keep alive signup refreshes
                }
            
                // Take lead on performing keep alives for all pipes (prevent another timer call from triggering)
                _lastAction = AFTime.MaxValue;
                // The array is reused across ticks and is reallocated only when the pipe count
                // changes. CopyTo then fills every slot, so no stale pipe is left over from an
                // earlier tick.
                if (_itemsToKeepAlive == null || _itemsToKeepAlive.Length != _upstreamPipes.Values.Count)
                {
                    _itemsToKeepAlive = new IAFEventSource<PIPoint>[_upstreamPipes.Values.Count];
                }
                // Pipes are copied into the array while the lock is held, so the renewal loop
                // below can run unlocked while the main pipe thread adds or removes pipes.
                _upstreamPipes.Values.CopyTo(_itemsToKeepAlive, 0);
            }
            try
            {
                // PI Pipe keep alive region
				using (AFETWTraceRegion keepAliveRegion = AFETWTrace.TraceRegion(AFETWTraceLevel.Verbose, AFETWTraceKeywords.Data, "Data Pipe {0}: PI Server Pipe keep alive", DataPipeContext.DataPipeIdentifier))
				{
					// A failure from one pipe ends the loop for the rest of this round. It is
					// traced and swallowed so that the timer thread never throws.
					try
					{
						// OfType skips entries that are not PIServerPipe, such as the old-server
						// fallback pipe, because only PIServerPipe has KeepConsumerAlive.
						foreach (PIServerPipe pipe in _itemsToKeepAlive.OfType<PIServerPipe>())
						{
							pipe.KeepConsumerAlive(keepAliveRegion);
						}
					}
					catch (Exception outerExc)
					{
						if (keepAliveRegion.IsTraced)
						{
							keepAliveRegion.Write("Failed keeping PI Server pipes alive: {0}", outerExc.Message);
						}
					}
				}
			}
			finally
			{
				// Done - all keep alives attempted
				lock (this)
				{
					// This runs even if the loop throws. Otherwise _lastAction would stay at
					// MaxValue and every later tick would return early, stopping all renewals.
					_lastAction = AFTime.Now;
				}
			}
		}

        #endregion

        #region Accessors

        public List<PIServer> PIServers
        {
            get
            {
                List<PIServer> registeredPIServers = new List<PIServer>();
                foreach (KeyValuePair<PIServer, IAFEventSource<PIPoint>> kvp in _upstreamPipes)
                {
                    PIServerPipe psp = kvp.Value as PIServerPipe;
                    // Lists only servers whose pipe is a PIServerPipe with at least one sign-up.
                    if ((psp != null) && (psp.SignupCount > 0))
                    {
                        registeredPIServers.Add(kvp.Key);
                    }
                }
                return registeredPIServers;
            }
        }
        

        public bool GetEventsByCount(int maxCountPerServer)
		{
			bool hasMoreEvents = false;
			// Loop is not completely ideal since we're going through all of the servers instead of just the one passed to the GetEvents()
			// of the PI Data Pipe - filtering is difficult because we bury it pretty deeply in the 1st PI pipe layer.
			foreach (IAFEventSource<PIPoint> pidataPipe in _upstreamPipes.Values)
			{
				// This cast is used without a null check, so a non-PIServerPipe pipe, such as the
				// old-server fallback, makes the next line throw.
				PIServerPipe piServerPipe = pidataPipe as PIServerPipe;
				using (AFDataPipeContext.UpdateTimer updateTimer = this.DataPipeContext.DefineUpdateTimer(piServerPipe._server.Name))
				{
					int piServerEventsReceivedCount = 0;
					bool bPiServerPipeHasMoreEvents = piServerPipe.GetEventsByCount(maxCountPerServer, out piServerEventsReceivedCount);
					// Returns true if any server still has events queued beyond maxCountPerServer.
					hasMoreEvents = hasMoreEvents || bPiServerPipeHasMoreEvents;

					// Set updateTimer after very call of piServerPipe.GetEventsByCount() to take the results of each call (which may be up to
					// maxCountPerServer with the last call) into the total for the output messge is the destructor of UpdateTimer
					updateTimer.EventCount = piServerEventsReceivedCount;

				}
			}
			return hasMoreEvents;
        }

        public int GetServerPipeCount()
        {
            return this._upstreamPipes.Count;
        }

        public IList<PIPoint> ListSignUpsByServer(PIServer server) 
        {
            IAFEventSource<PIPoint> piPipe;
            if (this._upstreamPipes.TryGetValue(server, out piPipe))
            {
                return ((PIServerPipe)piPipe).ListSignups();
            }
            // Returns null, not an empty list, when no pipe exists for the server.
            return null;
        }
        #endregion
    }
}
