namespace OSIsoft.AN.WCF
{
    using OSIsoft.AF;
    using OSIsoft.AF.Time;

    /// <summary>
    /// Analysis plug in report data contract
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    internal class ANPlugInReportDataContract : System.Runtime.Serialization.IExtensibleDataObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="plugInName">Plug in name this data is for</param>
        /// <param name="plugInIdentity">Identity of plug in</param>
        /// <param name="report">Reports</param>
        public ANPlugInReportDataContract(string plugInName, AFIdentity plugInIdentity, ANReportData report)
        {
            // Values are stored as given, with no null checks. The setters are private, so only
            // this constructor or deserialization sets them.
            PlugInName = plugInName;
            PlugInIdentity = plugInIdentity;
            Report = report;
        }

        /// <summary>
        /// Gets the plug in calculation engine group name
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string PlugInName { get; private set; }

        /// <summary>
        /// Gets the plug in calculation engine identity
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public AFIdentity PlugInIdentity { get; private set; }

        /// <summary>
        /// Gets the plug-in report data
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public ANReportData Report { get; private set; }

        /// <summary>
        /// Gets or sets the extension data which has been serialized
        /// </summary>
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
}
