using OSIsoft.PI.Resources;
using System;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Collection of properties that govern the execution of bulk queries.
    /// </summary>
    public class BulkQueryConfiguration
    {
        /// <summary>
        /// Lower bound for QueryKeepAliveTimeOverride; shorter overrides are rejected by its
        /// setter.
        /// </summary>
        internal static readonly TimeSpan MinKeepAliveTime = TimeSpan.FromSeconds(10);

        private TimeSpan? _queryKeepAliveTimeOverride;
        
        private TimeSpan? _operationTimeoutOverride;

        /// <summary>
        /// Initializes a new instance of the <see cref="BulkQueryConfiguration"/> class.
        /// </summary>
        /// <param name="chunkMode">The chunk mode.</param>
        /// <param name="chunkSize">Size of the chunk.</param>
        public BulkQueryConfiguration(BulkChunkMode chunkMode, int chunkSize, bool cancelQueryOnChunkLimitExceeded = false)
            : this(chunkMode, chunkSize, cancelQueryOnChunkLimitExceeded, BulkArchiveQueryArguments.DefaultPercentOperationTimeout)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BulkQueryConfiguration"/> class.
        /// </summary>
        /// <param name="chunkMode">The chunk mode.</param>
        /// <param name="chunkSize">Size of the chunk.</param>
        public BulkQueryConfiguration(BulkChunkMode chunkMode, int chunkSize, bool cancelQueryOnChunkLimitExceeded, int percentOperationTimeout)
        {
            // Chunk size must be at least 1; zero or negative would leave nothing to split a query
            // into.
            if (chunkSize < 1)
            {
                throw new ArgumentOutOfRangeException("chunkSize", chunkSize, Localizable.BulkQueryConfiguration_BulkQueryConfiguration_Must_be_greater_than_0);
            }

            // Percent of the operation timeout, inclusive range 1 to 100; for example 50 gives
            // half the timeout.
            if (percentOperationTimeout < 1 || percentOperationTimeout > 100)
            {
                throw new ArgumentOutOfRangeException("percentOperationTimeout", percentOperationTimeout, Localizable.BulkQueryConfiguration_BulkQueryConfiguration_Value_must_be_between_1_and_100);
            }
            
            // TagCount chunking cannot be combined with cancelling on chunk limit overflow, so
            // this pairing is refused up front.
            if (chunkMode == BulkChunkMode.TagCount && cancelQueryOnChunkLimitExceeded)
            {
                // Behaviors are incompatible with a combination of TagCount chunk mode
                // and canceling the operation when chunk limits are exceeded.
                throw new ArgumentException(Localizable.BulkQueryConfiguration_BulkQueryConfiguration_Invalid_value_combination_with_TagCount_chunk_mode, "cancelQueryOnChunkLimitExceeded");
            }

            // Properties are set only after every check passes, so a thrown constructor never
            // leaves a half-valid object.
            ChunkMode = chunkMode;
            ChunkSize = chunkSize;
            CancelQueryOnChunkLimitExceeded = cancelQueryOnChunkLimitExceeded;
            PercentOperationTimeout = percentOperationTimeout;
        }

        /// <summary>
        /// Gets the chunk mode.
        /// </summary>
        /// <value>The chunk mode.</value>
        public BulkChunkMode ChunkMode { get; private set; }

        /// <summary>
        /// Gets the size of the chunk.
        /// </summary>
        /// <value>The size of the chunk.</value>
        public int ChunkSize { get; private set; }

        /// <summary>
        /// Gets the percent operation timeout.
        /// </summary>
        /// <value>The percent operation timeout.</value>
        public int PercentOperationTimeout { get; private set; }

        /// <summary>
        /// Gets whether query should be cancelled when chunk size limits are exceeded.
        /// </summary>
        /// <value>true if chunking operation should be cancelled when best fit and chunk smoothing policies are violated or impossible to satisfy, false otherwise.</value>
        public bool CancelQueryOnChunkLimitExceeded { get; private set; }

        /// <summary>
        /// Gets or sets the query keep alive time override.
        /// </summary>
        /// <value>The query keep alive time override.</value>
        /// <exception cref="ArgumentException">Value is less than the minimum keep alive time.</exception>
        public TimeSpan? QueryKeepAliveTimeOverride
        {
            get
            {
                return _queryKeepAliveTimeOverride;
            }
            set
            {
                // A null value compares as false here, so null is accepted and clears the
                // override; only non-null values under the minimum throw.
                if (value < MinKeepAliveTime)
                {
                    throw new ArgumentOutOfRangeException("QueryKeepAliveTimeOverride");
                }

                _queryKeepAliveTimeOverride = value;
            }
        }

        /// <summary>
        /// Gets or sets the operation timeout override.
        /// </summary>
        /// <value>The operation timeout override.</value>
        /// <exception cref="ArgumentException">Time span is not positive.</exception>
        public TimeSpan? OperationTimeoutOverride
        {
            get
            {
                return _operationTimeoutOverride;
            }
            set
            {
                // Null passes this check and clears the override; zero and negative spans throw.
                if (value <= TimeSpan.Zero)
                {
                    throw new ArgumentOutOfRangeException("OperationTimeoutOverride");
                }

                _operationTimeoutOverride = value;
            }
        }
    }
}
