namespace OSIsoft.AN.WCF
{
    using System;
    using System.Collections.Generic;
    using OSIsoft.AF.Time;

    /// <summary>
    /// Information pertaining to a recalculation item
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    internal class ANRecalculationItem : System.Runtime.Serialization.IExtensibleDataObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">The ID of the recalculation item</param>
        public ANRecalculationItem(Guid id)
        {
            // Only the ID is fixed here. The time range, context and audit detail are set
            // afterward, and RecalculationContext stays null until set.
            ID = id;
            // Starts empty rather than null, so errors can be added without a null check.
            ErrorList = new List<ANAnalysisErrorInfo>();
        }

        /// <summary>
        /// Gets the ID of the analysis to recalcualte
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Guid ID { get; private set; }

        /// <summary>
        /// Gets or sets the time range to recalculate the analysis over, could be invalid or empty time range
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public AFTimeRange TimeRange { get; set; }

        /// <summary>
        /// Gets or sets the recalculation context
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public HashSet<Guid> RecalculationContext { get; set; }

        /// <summary>
        /// Gets or sets the audit information
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public string AuditDetail { get; set; }

        /// <summary>
        /// Gets or sets a list of error for a recalculation could be failed or have some partial fails
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public IList<ANAnalysisErrorInfo> ErrorList { get; set; }

        /// <summary>
        /// Gets or sets the extension data which has been serialized
        /// </summary>
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
}
