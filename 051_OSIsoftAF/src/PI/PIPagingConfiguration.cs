using System;
using System.Linq;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.Search;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// Paging configuration options for ADO.Net PI data queries.
    /// </summary>
    /// <remarks>
    /// <para>By default, all read operations against the PI Data Archive are unpaged. If you are doing
    /// very high density data queries, such as reading an entire day of sub-second data in one call, or
    /// you are reading huge chunks of archive that might introduce a long latency in the return from
    /// the query, AF SDK might timeout before the query finishes. A PIPagingConfiguration object allows
    /// you to break up the query into smaller pieces ("pages") and sequence the return of those pages with
    /// separate calls (behind the scenes) more easily to avoid timeouts for large queries.</para>
    /// <para>AF SDK provides two types of paging configurations:</para>
    /// <para>
    /// <list type="number">
    /// <item>
    /// <description>Event paging - EventCount-based. Each query chunk will consist of a certain number of events.</description>
    /// </item>
    /// <item>
    /// <description>Time paging - Time span-based. Each query chunk will represent a certain
    /// amount of a time.</description>
    /// </item>
    /// </list>
    /// </para>
    /// </remarks>
    /// <example>
    /// <para>
    /// The following C# example shows how to provide paging to the query of a event streams from the PI Data Archive.
    /// </para>
    /// <code><![CDATA[
    ///static void Main( string[] args )
    ///{
    ///   PIServer defServer = PIServer.Default;
    ///   
    ///   //get some recorded events from the last 2 years
    ///   AFTime startTime = new AFTime("*-2y");
    ///   AFTime endTime = AFTime.Now;
    ///   int pageSize = 150000; //the number of events to include in each query chunk
    ///     
    ///   PIPagingConfiguration pagingConfig = new PIPagingConfiguration(PIPageType.EventCount, pageSize);
    ///   
    ///   //set up retry behavior
    ///   pagingConfig.MaximumRetries = 5;
    ///   
    ///   using( AFValues calcs = piPoint.RecordedValues( timeRangeReadWrite, AFBoundaryType.Inside, null, false, pagingConfig ) )
    ///   {
    ///      Console.WriteLine("Values read: {0}", calcs.Count);
    ///      
    ///      //do something with your data
    ///           
    ///   }
    ///   
    ///}
    /// ]]></code>
    /// </example>
    public class PIPagingConfiguration
    {
        /// <summary>
        /// The assumed chunk size for time-based paging, used to estimate the time spans.
        /// </summary>
        private const int  DEFAULT_CHUNK_SIZE         = 100;
        
        /// <summary>
        /// The default percentage of an RPC packet that must be filled before it is sent to the
        /// server. This applies to bulk data transfer operations such as updating values, reading 
        /// EventCount timestamps (not values) and ranges retrievals, and insert/replace of multiple
        /// events for a PI point.
        /// </summary>
        private const int DEFAULT_PAGE_PERCENTAGE_THRESHOLD = 95;

        /// <summary>
        /// The default number of times paging is retried in the event of a failure.
        /// </summary>
        private const int DEFAULT_MAXIMUM_RETRIES = 5;
        
        /// <summary>
        /// This is always greater than zero once constructed, because every path goes through the
        /// PageSize setter.
        /// </summary>
        private int                   _pageSize;

        /// <summary>
        /// Gets/Sets the paging method.
        /// <see cref="PIPageType"/>
        /// </summary>
        public PIPageType PageType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the percentage of an RPC packet that must be filled before it is sent to the
        /// server. This applies to bulk data transfer operations such as updating values, reading 
        /// EventCount timestamps (not values) and ranges retrievals, and insert/replace of multiple
        /// events for a PI point.
        /// </summary>
        public Nullable<int> BulkPayloadPercentThreshold { get; set; }
        /// <summary>
        /// Gets/Sets the Timeout for the API call using Buffering
        /// </summary>
        public Nullable<TimeSpan> OperationTimeoutOverride { get; set; }
        /// <summary>
        /// Gets/Sets the KeepAliveTimeout for the API call using Buffering
        /// </summary>
        public Nullable<TimeSpan> KeepAliveTimeout { get; set; }

        /// <summary>
        /// Gets/Sets the number of events or time-range (in ms)
        /// </summary>
        public int PageSize
        {
            get
            {
                return _pageSize;
            }
            set
            {
                // Zero and negative sizes are rejected. The value counts events or milliseconds
                // depending on PageType.
                if ( value <= 0 )
                {
                    throw new System.ArgumentException( Properties.Resources.ERR_INVALID_PARTITION_SIZE );
                }

                _pageSize = value;
            }
        }

        /// <summary>
        /// This matches DEFAULT_MAXIMUM_RETRIES. Constructors without maximumRetries leave it at 5,
        /// and zero is allowed.
        /// </summary>
        private int _maximumRetries = 5
            ;
        /// <summary>
        /// Gets/sets the number of times paging is retried in the event of a failure.
        /// </summary>
        public int MaximumRetries
        {
            get
            {
                return _maximumRetries;
            }
            set
            {
                if ( value < 0 )
                {
                    throw new System.ArgumentOutOfRangeException( "value", Properties.Resources.ERR_MUST_BE_GREATER_THAN_EQUAL_ZERO );
                }

                _maximumRetries = value;
            }
        }

        /// <summary>
        /// Gets/sets the last exception that occurred during paging.
        /// </summary>
        public Exception Error
        {
            get;
            internal set;
        }

        /// <summary>
        /// Creates a PIPagingConfiguration object with the specified pageType and pageSize parameters set.
        /// </summary>
        /// <param name="pageType">The type of paging to perform (<see cref="PIPageType"/>).</param>
        /// <param name="pageSize">The number of events or time span for each call.</param>
        public PIPagingConfiguration( PIPageType pageType, int pageSize )
        {
            // The check comes before assignment so the exception names "pageSize". The setter
            // would throw without a parameter name.
            if ( pageSize <= 0 )
            {
                throw new System.ArgumentException( Properties.Resources.ERR_INVALID_PARTITION_SIZE, "pageSize" );
            }

            // The nullable settings stay null, so ToBulkQueryConfig uses the two-argument
            // BulkQueryConfiguration.
            PageType = pageType;
            PageSize = pageSize;
        }
        /// <summary>
        /// Creates a PIPagingConfiguration object with the specified pageType and pageSize parameters set.
        /// </summary>
        /// <param name="pageType">The type of paging to perform (<see cref="PIPageType"/>).</param>
        /// <param name="pageSize">The number of events or time span for each call.</param>
        /// <param name="operationTimeoutOverride">Timeout for the underlying query operation.</param>
        /// <param name="keepAliveTimeout">KeepAlive time for the underlying query operation.</param>
        /// <param name="bulkPayloadPercentThreshold">Percentage threshold of packet payload before transmission, 100 means transmit when size reaches limit minus 1024 bytes.</param>
        public PIPagingConfiguration(PIPageType pageType, int pageSize,
                                     Nullable<TimeSpan> operationTimeoutOverride = null,
                                     Nullable<TimeSpan> keepAliveTimeout = null,
                                     Nullable<int> bulkPayloadPercentThreshold = null)
        {
            // A call with only pageType and pageSize binds to the two-parameter constructor, since
            // C# prefers the overload that needs no optional arguments filled in. This one is
            // chosen once any optional argument is given.
            if (pageSize <= 0)
            {
                throw new System.ArgumentException(Properties.Resources.ERR_INVALID_PARTITION_SIZE, "pageSize");
            }

            PageType = pageType;
            PageSize = pageSize;
            OperationTimeoutOverride = operationTimeoutOverride;
            KeepAliveTimeout = keepAliveTimeout;
            BulkPayloadPercentThreshold = bulkPayloadPercentThreshold;
        }
        /// <summary>
        /// Creates a PIPagingConfiguration object with the specified pageType and pageSize parameters set.
        /// </summary>
        /// <param name="pageType">The type of paging to perform (<see cref="PIPageType"/>).</param>
        /// <param name="pageSize">The number of events or time span for each call.</param>
        /// <param name="maximumRetries">Maximum number of retries.</param>
        /// <param name="operationTimeoutOverride">Timeout for the underlying query operation.</param>
        /// <param name="keepAliveTimeout">KeepAlive time for the underlying query operation.</param>
        /// <param name="bulkPayloadPercentThreshold">Percentage threshold of packet payload before transmission, 100 means transmit when size reaches limit minus 1024 bytes.</param>
        public PIPagingConfiguration(PIPageType pageType, int pageSize, int maximumRetries,
                                     Nullable<TimeSpan> operationTimeoutOverride = null,
                                     Nullable<TimeSpan> keepAliveTimeout = null,
                                     Nullable<int> bulkPayloadPercentThreshold = null)
        {
            if (pageSize <= 0)
            {
                throw new System.ArgumentException(Properties.Resources.ERR_INVALID_PARTITION_SIZE, "pageSize");
            }

            // This is checked before any property is assigned, so a bad value leaves no partly
            // built object and the exception names "maximumRetries".
            if (maximumRetries < 0)
            {
                throw new System.ArgumentOutOfRangeException("maximumRetries", Properties.Resources.ERR_MUST_BE_GREATER_THAN_EQUAL_ZERO);
            }

            PageType = pageType;
            PageSize = pageSize;
            OperationTimeoutOverride = operationTimeoutOverride;
            KeepAliveTimeout = keepAliveTimeout;
            BulkPayloadPercentThreshold = bulkPayloadPercentThreshold;

            MaximumRetries = maximumRetries;
        }

        /// <summary>
        /// Create a MDA bulk query configuration from our config.
        /// </summary>
        internal BulkQueryConfiguration ToBulkQueryConfig()
        {
            BulkQueryConfiguration cfg = null;
            // When a threshold is given, the four-argument form is used with false as the third
            // argument; otherwise the page type and size alone are passed.
            if (BulkPayloadPercentThreshold != null)
            {
                // The cast cannot throw because the value was checked for null just above.
                cfg = new BulkQueryConfiguration((BulkChunkMode)(int)this.PageType, this.PageSize, false, (int)BulkPayloadPercentThreshold);
            }
            else
            {
                cfg = new BulkQueryConfiguration((BulkChunkMode)(int)this.PageType, this.PageSize);
            }

            // Timeouts are copied only when set, so otherwise the BulkQueryConfiguration keeps its
            // own values.
            if (KeepAliveTimeout != null )
            {
                cfg.QueryKeepAliveTimeOverride = KeepAliveTimeout;
            }

            if (OperationTimeoutOverride != null)
            {
                cfg.OperationTimeoutOverride = OperationTimeoutOverride;
            }

            return cfg;
        }
    }
}
