namespace OSIsoft.PI.Net
{
	using System;
	using System.Timers;
	using System.Runtime.InteropServices;
	using OSIsoft.PI.Configuration;
	using OSIsoft.PI.Resources;
	/// <summary>
	/// A class used to define configuration information for bulk archive queries.
	/// </summary>
	public partial class BulkQueryConfiguration : IDisposable
	{
		internal ej _bulkChunkArgs;
		
        BulkChunkMode _chunkMode;
        Int32 _chunkSize;
        Int32 _percentOperationTimeout;
		Boolean _cancelQueryOnChunkLimitExceeded;
		Boolean _disposed;

		TimeSpan? _keepAliveTimeoutOverride;
		TimeSpan? _operationTimeoutOverride;

		/// <summary>
		/// Create a new query configuration based on the values of the supplied query configuration
		/// </summary>
		/// <param name="source">Query configuration to copy</param>
		internal BulkQueryConfiguration(BulkQueryConfiguration source)
		{
			if (source == null)
			{
				throw new ArgumentNullException("source");
			}

			_chunkMode = source._chunkMode;
			_chunkSize = source._chunkSize;
			_percentOperationTimeout = source._percentOperationTimeout;
			_cancelQueryOnChunkLimitExceeded = source._cancelQueryOnChunkLimitExceeded;
			// The operation timeout override goes through its validating setter, while the
			// keep-alive override setter has no check; null passes both.
			QueryKeepAliveTimeOverride = source._keepAliveTimeoutOverride;
			OperationTimeoutOverride = source._operationTimeoutOverride;
            

			// Each copy gets its own chunk-args object, so disposing one configuration leaves the
			// other's object intact. PopulateChunkArgs runs only after every field above is
			// copied.
			this._bulkChunkArgs = new ej();
			PopulateChunkArgs();
		}

		/// <summary>
		/// Creates a query configuration with the specified settings.
		/// </summary>
		public BulkQueryConfiguration(BulkChunkMode chunkMode, Int32 chunkSize, Boolean cancelQueryOnChunkLimitExceeded, Int32 percentOperationTimeout)
		{
			Initialize(chunkMode, chunkSize, cancelQueryOnChunkLimitExceeded, percentOperationTimeout);
		}
        public BulkQueryConfiguration(BulkChunkMode chunkMode, Int32 chunkSize, Boolean cancelQueryOnChunkLimitExceeded)
		{
			// The percentage defaults to 95 when not given.
			Initialize(chunkMode, chunkSize, cancelQueryOnChunkLimitExceeded, 95);
		}

        public BulkQueryConfiguration(BulkChunkMode chunkMode, Int32 chunkSize)
        {
            // These default to no cancellation on chunk limit and a 95 percent timeout share.
            Initialize(chunkMode, chunkSize, false, 95);
        }
        /// <summary>
        /// Dispose Method
        /// </summary>
        private void CleanupManagedResources()
        {
            // The _disposed flag makes repeated calls a no-op, and the chunk args are disposed at
            // most once and then nulled.
            if (!_disposed)
            {
                _disposed = true;

                ej chunkArgs = _bulkChunkArgs;
                if (chunkArgs != null)
                {
                    ((IDisposable)chunkArgs).Dispose();
                    _bulkChunkArgs = null;
                }
            }
        }

		/// <summary>
		/// Initializes the configuration with the specified parameters.
		/// </summary>
		internal void Initialize(BulkChunkMode chunkMode, Int32 chunkSize, Boolean cancelQueryOnChunkLimitExceeded, Int32 percentOperationTimeout)
		{
            const Boolean cancelQuery = true;
            // Checks run in this order: chunk size, then percentage range, then the mode
            // combination. Fields are assigned only after every check passes, so a failed call
            // leaves prior values untouched. For example, chunkSize 0 throws on chunk size even
            // when the percentage is 150.
            if (chunkSize < 1)
            {
                throw new ArgumentOutOfRangeException("chunkSize", chunkSize, "Must be greater than 0");
            }

            if ((percentOperationTimeout >= 1) && (percentOperationTimeout <= 100))
            {
                // TagCount mode is rejected together with cancelling on chunk limit; TagCount with
                // no cancellation is accepted.
                if ((chunkMode == BulkChunkMode.TagCount) && (cancelQueryOnChunkLimitExceeded == cancelQuery))
                {
                    throw new ArgumentException("Invalid value combination with TagCount chunk mode", "cancelQueryOnChunkLimitExceeded");
                }
                _chunkMode = chunkMode;
                _chunkSize = chunkSize;
                _cancelQueryOnChunkLimitExceeded = cancelQueryOnChunkLimitExceeded;
                _percentOperationTimeout = percentOperationTimeout;
                _disposed = false;
            }
            else
            {
                throw new ArgumentOutOfRangeException("percentOperationTimeout", percentOperationTimeout, "Value must be between 1 and 100");
            }
		}

		/// <summary>
		/// Chunk size mode
		/// </summary>
        public BulkChunkMode ChunkMode
		{
			get { return _chunkMode; }

			// The internal setters here and below skip the checks made in Initialize.
			internal set { _chunkMode = value; }
		}

		/// <summary>
		/// Upper bound chunk size. Represents number of events for EventCount, milliseconds for Duration, and number of tags+streams for TagCount
		/// </summary>
        public Int32 ChunkSize
		{
			get { return _chunkSize; }

            internal set { _chunkSize = value; }
		}

		/// <summary>
		/// Percentage of the query operation timeout allowed before returning a chunk
		/// </summary>
        public Int32 PercentOperationTimeout
		{
			get { return _percentOperationTimeout; }

			internal set { _percentOperationTimeout = value; }
		}

		/// <summary>
		/// Whether to cancel the query and immediately return a chunk once the chunk size limit is exceeded
		/// </summary>
        public Boolean CancelQueryOnChunkLimitExceeded
		{
            // U1 marshals the Boolean as a single byte across the interop boundary.
            [return: MarshalAs(UnmanagedType.U1)]
			get { return _cancelQueryOnChunkLimitExceeded; }

            [param: MarshalAs(UnmanagedType.U1)]
            internal set { _cancelQueryOnChunkLimitExceeded = value; }
		}

		/// <summary>
		/// This query configuration overrides the default bulk query keep alive (screening) setting in the configuration
		/// </summary>
		public TimeSpan? QueryKeepAliveTimeOverride
		{
			get { return _keepAliveTimeoutOverride; }
			internal set { _keepAliveTimeoutOverride = value; }
		}

		/// <summary>
		/// This query configuration overrides the default operation timeout in the configuration setting
		/// </summary>
		public TimeSpan? OperationTimeoutOverride
		{
			get { return _operationTimeoutOverride; }
			set
			{
				// Null clears the override; a non-null value below
				// ConnectionBinding.MinOperationTimeout throws and keeps the old value.
				if (value.HasValue && value.Value < ConnectionBinding.MinOperationTimeout)
				{
					throw new ArgumentOutOfRangeException("overrideValue", "Timeout must be greater than or equal to 1 second.");
				}
				_operationTimeoutOverride = value;
			}
		}
		
		/// <summary>
		/// Dispose Implementation for Bulk Record Query Configuration
		/// </summary>
		/// <param name="disposing"></param>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			// With disposing false nothing is released here.
			if (disposing)
			{
				// Cleanup Managed Resources
				CleanupManagedResources();
			}
		}

		/// <summary>
		/// Dispose Bulk Record Archive Query Configuration
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
