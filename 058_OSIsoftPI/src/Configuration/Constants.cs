using System;

namespace OSIsoft.PI.Configuration
{
    /// <summary>
    /// Fixed values of the data archive that the configuration and connection code share.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// The earliest time the data archive stores: 1 January 1970, UTC.
        /// </summary>
        public static readonly DateTime BeginningOfPITime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    }
}
