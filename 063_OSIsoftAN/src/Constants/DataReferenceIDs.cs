using System;

namespace OSIsoft.AN.Constants
{
    /// <summary>
    /// Data Reference IDs
    /// </summary>
    static class DataReferenceIDs
    {
        /// <summary>
        /// PI Point data reference ID.
        /// </summary>
        public static readonly Guid PIPoint = new Guid("221A1E7D-45C9-4724-BD85-EA5935A74705");

        /// <summary>
        /// Intermediate Variable data reference ID.
        /// </summary>
        public static readonly Guid IntermediateVariable = new Guid("5619B0A6-74DD-4dec-9BEA-6AE17972CA81");

        /// <summary>
        /// Analysis data reference ID.
        /// </summary>
        public static readonly Guid Analysis = new Guid("1A3028AB-CE12-49ED-B6CC-F9D58EF2CE39");
    }
}
