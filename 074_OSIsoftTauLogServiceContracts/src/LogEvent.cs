using System;

namespace OSIsoft.Tau.LogService.Contracts
{
    using System.Runtime.Serialization;

    /// <summary>
    /// This is is the required contract for communication with the Log Analytics service
    /// </summary>
    public class LogEvent
    {
        private DateTime _timestamp;
        /// <summary>
        /// Starts as a non-empty placeholder so TenantId is never null or empty, since the setter
        /// below refuses both.
        /// </summary>
        private string _tenantId = "TenantPlaceHolder";

        /// <summary>
        /// Constructor setting default UTC now time
        /// </summary>
        public LogEvent()
        {
            // Events built without an explicit Timestamp keep their creation time, taken in UTC
            // rather than local time.
            this._timestamp = DateTime.UtcNow;
        }

        /// <summary>
        /// Gets or sets the Tenant Id.
        /// </summary>
        /// <value>The Tenant Id.</value>
        [DataMember]
        public string TenantId
        {
            get
            {
                return this._tenantId;
            }

            set
            {
                // Only null and the empty string are refused; whitespace-only tenant ids are
                // accepted as given.
                if (value != string.Empty && value != null)
                {
                    this._tenantId = value;
                }
                else
                {
                    throw new ArgumentException(ErrorStrings.PROPERTY_NOT_NULL_OR_EMPTY, "TenantId");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Timestamp associated with the LogEvent.
        /// </summary>
        /// <value>The Timestamp for the LogEvent.</value>
        [DataMember]
        public DateTime Timestamp
        {
            get
            {
                return this._timestamp;
            }

            set
            {
                if (value >= DateTime.MinValue && value <= DateTime.MaxValue)
                {
                    this._timestamp = value;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("Timestamp", ErrorStrings.PROPERTY_NOT_WITHIN_RANGE);
                }
            }
        }

        /// <summary>
        /// Gets or sets the json payload to store.
        /// </summary>
        /// <value>The payload to store.</value>
        [DataMember]
        public dynamic Payload { get; set; }
    }
}
