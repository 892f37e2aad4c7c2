/*
 * Wraps one PI SDK buffer queue for one PIServer and reports on buffer subsystem health. The
 * private Buffer property creates the queue lazily under a lock, connecting the server first. A
 * retry time stops repeated creation attempts after a failure, and the last failure is kept so
 * WriteEvents can rethrow it. WriteEvents and WriteEventsIfPossible both send through that
 * property, and on PIInvalidObjectException they drop the queue so the next read builds a new one.
 * The static GetStatus overloads read configuration and health for the whole subsystem, one server
 * or one collective member, and map each outcome and exception to a PIBufferHealthStatus.
 */
using System;
using System.Collections.Generic;
using OSIsoft.PI.Net;
using OSIsoft.AF.Diagnostics;
using System.Globalization;
using System.Threading;
using Buffer = OSIsoft.PI.Net.Buffer;
using BufferConfiguration = OSIsoft.PI.Net.BufferConfiguration;
using BufferHealth = OSIsoft.PI.Net.BufferHealth;

namespace OSIsoft.AF.PI
{
	/// <summary>
	/// Provides the ability to buffer using PI SDK
	/// </summary>
	internal class PIBuffer
	{
		/// <summary>
		/// Server whose Channel the queue is opened on; it is auto-connected before each creation
		/// attempt.
		/// </summary>
		PIServer _server;
		/// <summary>
		/// Lazily created queue. It is null until a creation succeeds, and null again after it is
		/// disposed on PIInvalidObjectException. It is set and cleared only inside lock blocks on
		/// _syncObject.
		/// </summary>
		Buffer _buffer;
		object _syncObject = new object();
		/// <summary>
		/// Exception from the most recent failed creation attempt, in its converted PI form when
		/// conversion yields one; cleared to null on success.
		/// </summary>
		Exception _exFromBufferGet;

        /// <summary>
        /// Seconds to wait before retrying creation after any failure other than status -10727.
        /// </summary>
        private const int _retryElapseTime = 60;
        /// <summary>
        /// Seconds to wait after a PIBufferException with status -10727, which the code treats as
        /// the buffer subsystem not serving this server.
        /// </summary>
        private const int _retryElapseTimeNoBufss = 600;
        /// <summary>
        /// Earliest UTC time at which the next creation attempt may run. MinValue allows an
        /// immediate attempt, and MaxValue is set after a success.
        /// </summary>
        private DateTime _retryTime = DateTime.MinValue;
        /// <summary>
        /// Milliseconds for which WriteEventsIfPossible skips sending after a failed write.
        /// </summary>
        private const int _retryBufferUpdateElapseTime = 60000;
        /// <summary>
        /// Set to 1 while writes succeed and 0 after a write fails with an exception other than
        /// PIInvalidObjectException; it is changed only through Interlocked calls.
        /// </summary>
        private int _lastBufferUpdateIsGood = 1; //1 is TRUE
        // Ticks at last bad buffer update
        private Int64 _lastBadBufferUpdateTime = DateTime.MinValue.Ticks;

        /// <summary>
        /// Only stores the server; no connection or queue is made until Buffer is first read.
        /// </summary>
        internal PIBuffer( PIServer server )
		{
			_server = server;
        }

		internal Exception ExFromBufferGet
		{
			get
			{
				return _exFromBufferGet;
			}
		}

		/// <summary>
		/// Return whether or not the buffer object is initialized.
		/// </summary>
		internal bool IsBufferInitialized
		{
			get
			{
				// Reading Buffer can itself try to create the queue, so this check may connect the
				// server and make a creation attempt when the retry time has passed.
				return (Buffer != null);
			}
		}

		/// <summary>
		/// Return a PI SDK Buffer object, creating if it is not already
		/// </summary>
		private Buffer Buffer
		{
			get
			{
                // Double-checked locking: the unlocked test keeps reads lock-free once the queue
                // exists, and the second test inside the lock stops two threads that both saw null
                // from each creating a queue.
                if ( _buffer == null )
				{
					lock ( _syncObject )
					{
                        if ( _buffer == null )
						{
							// Asks the server to auto-connect before its Channel is used. This
							// runs on every read that finds no queue, even inside the retry
							// window.
							_server.AutoConnect( true, false );

							// Example: a -10727 failure at time T sets _retryTime to T+600 s, so
							// reads before then return null without trying again.
							if ( DateTime.UtcNow > _retryTime )
							{
								TryGetBufferObject();
							}
                        }
					}
				}
				// Null when no queue exists, whether creation just failed or is still waiting for
				// the retry time.
				return _buffer;
			}
		}

		/// <summary>
		/// Try to open the buffer object.
		/// </summary>
		private bool TryGetBufferObject()
		{
			try
			{
				_buffer = new Buffer( _server.Channel, BufferMode.Queue );
				// MaxValue closes the retry gate, though the gate is only consulted while _buffer
				// is null.
				_retryTime = DateTime.MaxValue;
				_exFromBufferGet = null;
				return true;
			}
			catch ( Exception ex )
			{
				AFETWTrace.WriteWarning( "{0}  {1}", ex.Message, ex.StackTrace );

				// The PI-specific form of the exception is kept when conversion returns one;
				// otherwise the raw exception is stored.
				Exception convertedException = PIException.ConvertToPIException( _server, ex, null, null, false );

				if ( convertedException != null )
				{
					_exFromBufferGet = convertedException;
				}
				else
				{
					_exFromBufferGet = ex;
				}

				PIBufferException bufferEx = ex as PIBufferException;

                // Only a PIBufferException with status -10727 gets the 600 s wait; every other
                // failure waits 60 s.
                if (bufferEx != null && bufferEx.StatusCode == -10727)
                { 
                    //Buffer subsystem not serving this PI server. Try again later
                    _retryTime = DateTime.UtcNow.AddSeconds(_retryElapseTimeNoBufss);
                }
                else
				{
                    _retryTime = DateTime.UtcNow.AddSeconds(_retryElapseTime);   //Error other than 10727, retry after elapse time.
				}

                //Do not throw the exception
				return false;
			}
		}

		internal void WriteEvents( Events mdaEvents )
		{
			// Unlike WriteEventsIfPossible, this throws when no queue exists, rethrowing the
			// stored creation failure.
			if ( !IsBufferInitialized )
				throw ExFromBufferGet;
            try
            {
                // Any exception other than PIInvalidObjectException propagates unchanged and
                // leaves _lastBufferUpdateIsGood as it was.
                PIMDAHelper.EventsWriteBuffer(mdaEvents, Buffer);
                // Succeeded in sending update to buffer subsystem
                Interlocked.CompareExchange(ref _lastBufferUpdateIsGood, 1 /*TRUE*/, 0 /*FALSE */);

            }
            catch (PIInvalidObjectException)
            {
                // The queue is treated as unusable. It is disposed and cleared under the lock, and
                // _retryTime is reset to MinValue so the next read of Buffer rebuilds it at once;
                // then the exception is rethrown.
                lock (_syncObject)
                {
                    if (_buffer != null)
                        _buffer.Dispose();
                    _buffer = null;
                    _retryTime = DateTime.MinValue;
                }
                throw;
            }
		}

        /// <summary>
        /// Try to buffer the events, if unable then return false
        /// </summary>
        /// <param name="mdaEvents">The events to buffer.</param>
        /// <returns>false if unable to send</returns>
        internal bool WriteEventsIfPossible(Events mdaEvents)
        {
            if (!IsBufferInitialized)
                return false;
            // After a failed write, sends are skipped for 60000 ms. Example: a failure 30 s ago
            // gives 30000 < 60000, so false is returned without trying; 61 s after the failure,
            // the write is attempted again. Both sides use local-time ticks, matching how the
            // failure time is stored.
            if ((this._lastBufferUpdateIsGood != 1) && ((DateTime.Now.Ticks - _lastBadBufferUpdateTime) / TimeSpan.TicksPerMillisecond) < _retryBufferUpdateElapseTime)
                return false;       

            try
            {
                PIMDAHelper.EventsWriteBuffer(mdaEvents, Buffer);
                // Succeeded in sending update to buffer subsystem
                Interlocked.CompareExchange(ref _lastBufferUpdateIsGood, 1 /*TRUE*/, 0 /*FALSE */);

                return true;
            }
            catch (PIInvalidObjectException e)
            {
                if (AFETWTrace.IsErrorEnabled)
                {
                    AFETWTrace.WriteWarning("{0}  {1}", e.Message, e.StackTrace);
                }

                // Same reset as in WriteEvents, but the failure is reported by returning false
                // instead of throwing, and the good/bad flag is not cleared.
                lock (_syncObject)
                {
                    if (_buffer != null)
                        _buffer.Dispose();
                    _buffer = null;
                    _retryTime = DateTime.MinValue;
                }

                return false;
            }
            catch (Exception ex)
            {
                if (AFETWTrace.IsErrorEnabled)
                {
                    AFETWTrace.WriteError(ex);
                }
                // Marks the last write as bad and records when, which opens the 60 s skip window
                // checked above.
                Interlocked.CompareExchange(ref _lastBufferUpdateIsGood, 0 /*FALSE */, 1 /*TRUE*/);
                Interlocked.Exchange(ref _lastBadBufferUpdateTime, DateTime.Now.Ticks);
                return false;
            }
        }

        #region GetStatus

        /// <summary>
        /// Returns the buffer health status
        /// </summary>
        /// <returns><see cref="OSIsoft.AF.PI.PIBufferStatus"/> representing the buffer subsystem health status.</returns>
        internal static PIBufferStatus GetStatus()
        {
            // Static, so it asks the subsystem as a whole, independent of any PIBuffer instance or
            // its queue.
            PIBufferStatus bufferStatus = new PIBufferStatus();

            try
            {
                // The checks run in order: no configuration means NotConfigured, RPC buffering
                // disabled globally means Disabled, and only then is health read.
                BufferConfiguration.BufferConfiguration bufferConfiguration = Buffer.GetConfiguration();

                if (bufferConfiguration == null)
                {
                    bufferStatus.Health = PIBufferHealthStatus.NotConfigured;
                }
                else if (!bufferConfiguration.GlobalConfiguration.IsRpcBufferingEnabled)
                {
                    bufferStatus.Health = PIBufferHealthStatus.Disabled;
                }
                else
                {
                    BufferHealth.BufferHealth bufferHealthObject = Buffer.GetHealth();

                    if (bufferHealthObject == null)
                    {
                        bufferStatus.Health = PIBufferHealthStatus.NotConfigured;
                    }
                    else
                    {
                        // Converts the global health Status value. Passing true means the
                        // converter's enabled check can never yield Disabled here.
                        bufferStatus.Health = ConvertToAFBufferHealthStatus((BufferHealthStatus)bufferHealthObject.GlobalHealth[LogicalServerBufferHealth.Status].Value, true);
                    }
                }

            }
            catch (PIBufferException bhe)
            {
                if (AFETWTrace.IsErrorEnabled)
                {
                    AFETWTrace.WriteWarning("{0}  {1}", bhe.Message, bhe.StackTrace);
                }

                // A PIBufferException from either call is reported as NotRunning and any other
                // exception as Unknown, so no exception reaches the caller.
                bufferStatus.Health = PIBufferHealthStatus.NotRunning;
                return bufferStatus;

            }
            catch (Exception ex)
            {
                if (AFETWTrace.IsErrorEnabled)
                {
                    AFETWTrace.WriteError(ex);
                }

                bufferStatus.Health = PIBufferHealthStatus.Unknown;
                return bufferStatus;
            }

            return bufferStatus;
        }

        /// <summary>
        /// Returns the buffer health status
        /// </summary>
        /// <param name="server"><see cref="OSIsoft.AF.PI.PIServer"/> the connected PI server</param>
        /// <returns><see cref="OSIsoft.AF.PI.PIBufferStatus"/> representing the buffer subsystem health status.</returns>
        internal static PIBufferStatus GetStatus(PIServer server)
        {
            PIBufferStatus bufferStatus = new PIBufferStatus();

            try
            {
                //Get Buffer Configuration
                BufferConfiguration.BufferConfiguration bufferConfiguration = Buffer.GetConfiguration(server.Name, true);

                if (bufferConfiguration == null)
                {
                    bufferStatus.Health = PIBufferHealthStatus.NotConfigured;
                }
                else if (!Convert.ToBoolean(bufferConfiguration.LogicalServers[server.Name].Parameters[LogicalServerBufferConfiguration.IsRpcBufferingEnabled].Value, CultureInfo.CurrentCulture))
                {
                    bufferStatus.Health = PIBufferHealthStatus.Disabled;
                }
                else
                {
                    BufferHealth.BufferHealth bufferHealthObject = Buffer.GetHealth(server.Name);

                    if (bufferHealthObject == null)
                    {
                        bufferStatus.Health = PIBufferHealthStatus.NotConfigured;
                    }
                    else if (bufferHealthObject.FailedToInitializeBufferServers != null && bufferHealthObject.FailedToInitializeBufferServers.Count > 0)
                    {
                        bufferStatus.Health = PIBufferHealthStatus.FailedToInitialize;
                    }
                    else
                    {
                        bufferStatus.Health = ConvertToAFBufferHealthStatus((BufferHealthStatus)bufferHealthObject.ServerHealthCollection[server.Name].LogicalServerHealth[LogicalServerBufferHealth.Status].Value);
                    }
                }

            }
            catch (PIBufferException bhe)
            {
                if (AFETWTrace.IsErrorEnabled)
                {
                    AFETWTrace.WriteError(bhe);
                }

                bufferStatus.Health = PIBufferHealthStatus.NotRunning;
                return bufferStatus;
            }
            catch (PIObjectNotFoundException nfe)
            {
                if (AFETWTrace.IsErrorEnabled)
                {
                    AFETWTrace.WriteError(nfe);
                }

                // A PIObjectNotFoundException raised anywhere in the lookups maps to NotConfigured
                // rather than Unknown.
                bufferStatus.Health = PIBufferHealthStatus.NotConfigured;
                return bufferStatus;
            }
            catch (Exception ex)
            {
                if (AFETWTrace.IsErrorEnabled)
                {
                    AFETWTrace.WriteError(ex);
                }

                bufferStatus.Health = PIBufferHealthStatus.Unknown;
                return bufferStatus;
            }

            return bufferStatus;
        }

        /// <summary>
        /// Return the buffer health status
        /// </summary>
        /// <param name="collectiveMember"><see cref="OSIsoft.AF.PI.PICollectiveMember"/> the collective member</param>
        /// <returns><see cref="OSIsoft.AF.PI.PIBufferStatus"/> representing the buffer subsystem health status.</returns>
        internal static PIBufferStatus GetStatus(PICollectiveMember collectiveMember)
        {
            PIBufferStatus bufferStatus = new PIBufferStatus();

            try
            {
                //Get Buffer Configuration
                BufferConfiguration.BufferConfiguration bufferConfiguration = Buffer.GetConfiguration(collectiveMember.PIServer.Name, collectiveMember.Name, true);

                if (bufferConfiguration == null)
                {
                    bufferStatus.Health = PIBufferHealthStatus.NotConfigured;
                }
                else if (!Convert.ToBoolean(bufferConfiguration.LogicalServers[collectiveMember.Collective.Name].PhysicalServersBufferConfiguration[collectiveMember.Name].Parameters[PhysicalServerBufferConfiguration.IsRpcBufferingEnabled].Value, CultureInfo.CurrentCulture))
                {
                    bufferStatus.Health = PIBufferHealthStatus.Disabled;
                }
                else
                {
                    BufferHealth.BufferHealth bufferHealthObject = Buffer.GetHealth(collectiveMember.PIServer.Name, collectiveMember.Name);

                    if (bufferHealthObject == null)
                    {
                        bufferStatus.Health = PIBufferHealthStatus.NotConfigured;
                    }
                    else if (bufferHealthObject.FailedToInitializeBufferServers != null && bufferHealthObject.FailedToInitializeBufferServers.Count > 0)
                    {
                        bufferStatus.Health = PIBufferHealthStatus.FailedToInitialize;
                    }
                    else
                    {
                        bufferStatus.Health = ConvertToAFBufferHealthStatus((BufferHealthStatus)bufferHealthObject.ServerHealthCollection[collectiveMember.Collective.Name].PhysicalServersHealth[collectiveMember.Name][PhysicalServerBufferHealth.Status].Value);
                    }
                }

            }
            catch (PIBufferException bhe)
            {
                if (AFETWTrace.IsErrorEnabled)
                {
                    AFETWTrace.WriteError(bhe);
                }

                bufferStatus.Health = PIBufferHealthStatus.NotRunning;
                return bufferStatus;
            }
            catch (PIObjectNotFoundException nfe)
            {
                if (AFETWTrace.IsErrorEnabled)
                {
                    AFETWTrace.WriteError(nfe);
                }

                bufferStatus.Health = PIBufferHealthStatus.NotConfigured;
                return bufferStatus;
            }
            catch (Exception ex)
            {
                if (AFETWTrace.IsErrorEnabled)
                {
                    AFETWTrace.WriteError(ex);
                }

                bufferStatus.Health = PIBufferHealthStatus.Unknown;
                return bufferStatus;
            }

            return bufferStatus;
        }
        #endregion
        #region ConvertToAFBufferHealthStatus

        /// <summary>
        /// Returns Disabled whenever isBufferingEnabled is false. Otherwise it maps Ok, Warning,
        /// Error and Critical to the same-named AF values and every other status to Unknown.
        /// </summary>
        internal static PIBufferHealthStatus ConvertToAFBufferHealthStatus(BufferHealthStatus mdaStatus, bool isBufferingEnabled = true)
        {
            if (!isBufferingEnabled)
            {
                return PIBufferHealthStatus.Disabled;
            }

            switch (mdaStatus)
            {
                case BufferHealthStatus.Ok:
                    return PIBufferHealthStatus.Ok;

                case BufferHealthStatus.Warning:
                    return PIBufferHealthStatus.Warning;

                case BufferHealthStatus.Error:
                    return PIBufferHealthStatus.Error;

                case BufferHealthStatus.Critical:
                    return PIBufferHealthStatus.Critical;

                default:
                    return PIBufferHealthStatus.Unknown;
            }
        }
        #endregion ConvertToAFBufferHealthStatus
    }
}
