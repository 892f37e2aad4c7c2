using OSIsoft.AN.Service;
using OSIsoft.PINotifications.Formatting;
using System;
using System.Collections.Generic;

namespace OSIsoft.AN.Service
{
    /// <summary>
    /// Contains the delivery format results that will be sent to the ANProcessedDeliveryFormat WebAPI method
    /// </summary>
    public class ANProcessedDeliveryFormatResult
    {
        ///<summary>
        /// The Version produced by the ANProcessedDeliveryFormat method. The Notification Context uses this to
        /// ensure that the version of each delivery format in the cache is accurate.
        ///</summary>
        private int _version;

        ///<summary>
        /// A Dictionary that contains the Overridden Delivery Formats. The key is the Format name converted to a Lower
        /// case string and the value is the delivery format.
        ///</summary>
        private Dictionary<String, String> _formatProperties;

        ///<summary>
        /// Constructor for the ANProcessedDeliveryFormatResult. Initializes the Properties dictionary 
        ///</summary>
        public ANProcessedDeliveryFormatResult()
        {
            // The dictionary starts empty, so callers can add entries without a null check. The
            // public setter can still replace it with another instance, or with null.
            _formatProperties = new Dictionary<string, string>();
        }

        /// <summary>
        /// Gets and Sets the current version of the Delivery Format Context.
        /// </summary>
        public int Version { get { return _version; } set { _version = value; } }

        /// <summary>
        /// Gets and Sets the Dictionary of overridden format properties.
        /// </summary>
        public Dictionary<String, String> FormatPropertyResults { get { return _formatProperties; } set { _formatProperties = value; } }
    }
}
