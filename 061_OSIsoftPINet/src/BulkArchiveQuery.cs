namespace OSIsoft.PI.Net
{
	using System;
	using System.Threading;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;
	using OSIsoft.PI.Net.Core;
	using OSIsoft.PI.Resources;

	/// <summary>
	/// The BulkArchiveQuery class maintains the state of a query and provides a method to retrieve chunks.
	/// The query arguments can not be altered after construction.
	/// </summary>
	internal partial class BulkArchiveQuery : IDisposable
	{
		/// <summary>
		/// These are chunk status codes for the end of data, a truncated chunk with more to come,
		/// and a timeout.
		/// </summary>
		const Int32 BulkEndStatus = -30409;
		const Int32 BulkTruncatedStatus = -30411;
		const Int32 BulkTimeoutStatus = -30413;

		BulkQueryConfiguration _queryConfiguration;
        
		unsafe PIArcFunctionArgs* _piArcFunctionArgs;
        Int32 _queryStarted;
        Boolean _queryFinished;
		Boolean _hasArtificialEvent;
        UInt32 _maxEventCount;

		DateTime? _startTime;
		DateTime? _endTime;

		StreamList _streams;
		ClientChannel _channel;


		/// <summary>
		/// Construct a new bulk record archive query.
		/// Can be used to obtian multiple chunks of responses.
		/// </summary>
		/// <param name="streams">Streams to include in this query</param>
		/// <param name="startTime">Start time of the query (null means no limit)</param>
		/// <param name="endTime">End time of the query (null means no limit)</param>
		/// <param name="queryConfiguration">Query configuration information defining chunk boundaries and operation timeout</param>
		public unsafe BulkArchiveQuery(StreamList streams, DateTime? startTime, DateTime? endTime, BulkQueryConfiguration queryConfiguration)
		{
			// The constructed flag frees the raw allocation if initialization throws. A null
			// allocation leaves _piArcFunctionArgs null.
			PIArcFunctionArgs* allocated = (PIArcFunctionArgs*)Module1.@new(464ul);
			Boolean constructed = false;
			PIArcFunctionArgs* initialized;
			try
			{
				if (allocated != null)
				{
					Module1.dgv(allocated, 1u);
					initialized = Module1.fli(allocated);
				}
				else
				{
					initialized = null;
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					Module1.delete(allocated);
				}
			}
			_piArcFunctionArgs = initialized;
			
			this._startTime = startTime;
			this._endTime = endTime;

			this._streams = streams;
			// The channel is captured once, so a later change to streams.Channel does not reach
			// this query. A null streams throws here, before the configuration is copied.
			this._channel = streams.Channel;
			
			this._hasArtificialEvent = false;
			this._maxEventCount = 0;
            
			// The query works on a private copy, so later changes to the caller's configuration,
			// or disposing it, leave this query alone. A null configuration throws
			// ArgumentNullException.
			_queryConfiguration = new BulkQueryConfiguration(queryConfiguration);
			_queryStarted = 0;
			_queryFinished = false;
		}

		/// <summary>
		/// Requests a chunk with the parameters specified at configuration stage.
		/// </summary>
		/// <returns>BulkArchiveQueryResults containing all specified details about the retrieved chunk</returns>
        /// <exception cref="PIConnectionException">
        /// A connection failure has been determined.
        /// </exception>
        /// <exception cref="PITimeoutException">
        /// The connection is not properly configured for the current network and/or server settings.
        /// </exception>
		public unsafe BulkArchiveQueryResults GetChunk()
		{
            ee retVal = new ee();
			// An empty list makes no RPC call: the query is marked finished and empty results are
			// returned.
			if (_streams.Count == 0)
			{
				_queryFinished = true;
				return new BulkArchiveQueryResults(retVal);
			}

			InvokeRPC(retVal.GetReference());
            
            // Truncated means more chunks remain and end means done. Any other status leaves
            // QueryFinished unchanged. On timeout the fetched results are dropped and the
            // exception is thrown.
            switch (Module1.flf(_queryConfiguration._bulkChunkArgs.GetPointer()))
            {
                case BulkTruncatedStatus:
                    _queryFinished = false;
                    break;

                case BulkEndStatus:
                    _queryFinished = true;
                    break;

                case BulkTimeoutStatus:
                    throw new PIStatus(BulkTimeoutStatus).ToException();
            }
			
            // Trimming happens only after the status check, so a timed-out chunk is never trimmed.
            if (_hasArtificialEvent)
			{
				TrimArtificialEvents(retVal.GetReference());
			}

			return new BulkArchiveQueryResults(retVal);
		}

        unsafe private void CleanupUnmanagedResources()
        {
            PIArcFunctionArgs* args;
            // The pointer is nulled after freeing, so a second call does nothing.
            if ((args = this._piArcFunctionArgs) != null)
            {
                Module1.dgu(args);
                Module1.delete(args);
                this._piArcFunctionArgs = null;
            }
        }

		/// <summary>
		/// Whether the query has been completed. Set by the result of GetChunk only.
		/// </summary>
        public Boolean QueryFinished
		{
            [return: MarshalAs(UnmanagedType.U1)]
			get { return _queryFinished; }

            [param: MarshalAs(UnmanagedType.U1)]
            internal set { _queryFinished = value; }
		}

		/// <summary>
		/// Timeout rate to keep the query alive with periodic connectivity test.
		/// </summary>
		public TimeSpan? QueryKeepAliveTime
		{
			get { return _queryConfiguration.QueryKeepAliveTimeOverride; }
			set { _queryConfiguration.QueryKeepAliveTimeOverride = value; }
		}

		/// <summary>
		/// Operation timeout override of the query configuration.
		/// </summary>
		public TimeSpan? OperationTimeoutOverride
		{
			get { return _queryConfiguration.OperationTimeoutOverride; }
			set { _queryConfiguration.OperationTimeoutOverride = value; }
		}

		/// <summary>
		/// Whether each retrieved chunk holds artificial events that are trimmed before it is returned
		/// </summary>
        public Boolean HasArtificialEvent
		{
            [return: MarshalAs(UnmanagedType.U1)]
			get { return _hasArtificialEvent; }

            [param: MarshalAs(UnmanagedType.U1)]
            set { _hasArtificialEvent = value; }
		}

        /// <summary>
        /// The overall count of chunks retrieved so far by the current query.
        /// </summary>
        unsafe public Int32 ChunkCount
        {
            get
            {
                // The count is read from this query's own configuration copy.
                return (Int32)Module1.fkf(_queryConfiguration._bulkChunkArgs.GetReference());
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            if (disposing)
            {
                CleanupManagedResources();
            }
            else
            {
                CleanupUnmanagedResources();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
	}
}
