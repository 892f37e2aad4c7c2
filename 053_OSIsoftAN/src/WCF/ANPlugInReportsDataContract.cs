namespace OSIsoft.AN.WCF
{
    using System.Collections.Generic;
    using System.Linq;
    using OSIsoft.AN;

    /// <summary>
    /// Analysis plug in report data contract for all groups
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    internal class ANPlugInReportsDataContract : System.Runtime.Serialization.IExtensibleDataObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="groupName">Calculation group name</param>
        /// <param name="reports">The reports from all plug-ins in the group</param>
        public ANPlugInReportsDataContract(string groupName, IEnumerable<ANPlugInReportDataContract> reports)
        {
            GroupName = groupName;
            // Copies into an array, so later changes to the source sequence are not seen. A null
            // sequence throws ArgumentNullException here.
            Reports = reports.ToArray();
        }

        /// <summary>
        /// Gets the calculation engine group name
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string GroupName { get; private set; }

        /// <summary>
        /// Gets the plug in report data
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public ANPlugInReportDataContract[] Reports { get; private set; }

        /// <summary>
        /// Gets or sets the extension data which has been serialized
        /// </summary>
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
}
