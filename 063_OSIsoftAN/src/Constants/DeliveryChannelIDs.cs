using System;

namespace OSIsoft.AN.Constants
{
    /// <summary>
    /// Delivery channels ID
    /// </summary>
    static class DeliveryChannelIDs
    {
        /// <summary>
        /// Email delivery channel ID
        /// </summary>
        public static readonly Guid Email = new Guid("194caabd-7307-4e86-b25e-4ddbdc370d2c");

        /// <summary>
        /// Web service push delivery channel ID
        /// </summary>
        public static readonly Guid WebService = new Guid("145C35D6-F4D7-41d9-86AE-08E5098D3A96");

        /// <summary>
        /// AFAlerting tab delivery channel ID
        /// </summary>
        public static readonly Guid OCS = new Guid("80409B5E-E51F-47C8-B5C0-9D56312256D0");
    }
}
