using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.Tau.LogService.Contracts
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Contract for Log Service Telemetry GetPage result 
    /// </summary>    
    public class LogEventPage
    {
        private string _nextPartitionKey;

        private string _nextRowKey;

        private IEnumerable<LogEvent> _page;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogEventPage"/> class.
        /// </summary>
        public LogEventPage()
        {
            // Empty markers match the first-page convention of the client paging calls, so a new
            // page reads as having no continuation point.
            this._nextPartitionKey = string.Empty;
            this._nextRowKey = string.Empty;
            // An empty sequence rather than null lets callers enumerate EventPage without a null
            // check, until a setter assigns null.
            this._page = new List<LogEvent>().AsEnumerable();
        }

        /// <summary>
        /// Gets or sets the next partition marker.
        /// </summary>
        /// <remarks>
        /// For use in pagination
        /// </remarks>
        /// <value>The next partition marker.</value>
        [DataMember]
        public string TenantMarker
        {
            get
            {
                return this._nextPartitionKey;
            }

            // No check here: null or empty is stored as given, unlike the empty-string default set
            // in the constructor.
            set
            {
                this._nextPartitionKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the next row marker.
        /// </summary>
        /// <remarks>
        /// For use in pagination
        /// </remarks>
        /// <value>The next row marker.</value>
        [DataMember]
        public string TimeMarker
        {
            get
            {
                return this._nextRowKey;
            }

            set
            {
                this._nextRowKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the eventPage page for this collection of LogEvents.
        /// </summary>
        /// <remarks>
        /// For use in pagination
        /// </remarks>
        /// <value>The page of the Log Events</value>
        [DataMember]
        public IEnumerable<LogEvent> EventPage
        {
            get
            {
                return this._page;
            }

            set
            {
                this._page = value;
            }
        }
    }
}
