namespace OSIsoft.AN.WCF {
    using System;
    using System.Linq;
    using System.ServiceModel;
    using System.Runtime.Serialization;
    using OSIsoft.AN;
    using OSIsoft.AN.Service;
    
    /// <summary>
    /// Defines a contract for starting a recalculation.
    /// </summary>
    [DataContract]
    internal class QueueAnalysesForRecalculationResponse {
        /// <summary>
        /// Returns the job ID.
        /// </summary>
        [DataMember]
        public Guid? JobId { get; set; }
    }

    /// <summary>
    /// Defines a contract for the state of the ANService.
    /// </summary>
    [DataContract]
    internal class ANServiceState {
        /// <summary>
        /// Returns the status of the ANService.
        /// </summary>
        [DataMember]
        public ANServiceRunningStatus Status { get; private set; }
        /// <summary>
        /// Returns the time since which the ANService has had this status.
        /// </summary>
        [DataMember]
        public DateTime StatusSince { get; private set; }
    }

    /// <summary>
    /// Defines a contract for Server status.
    /// </summary>
    [DataContract]
    internal class ANServiceStatusDataContract : IExtensibleDataObject {

        /// <summary>
        /// Returns the Server HostName
        /// </summary>
        [DataMember]
        public string HostName { get; private set; }

        /// <summary>
        /// Returns the Status timestamp.
        /// </summary>
        [DataMember]
        public DateTime TimeStamp { get; private set; }

        /// <summary>
        /// Returns the Server start time
        /// </summary>
        [DataMember]
        public DateTime ServiceStartTime { get; private set; }

        /// <summary>
        /// Returns the state of the ANService.
        /// </summary>       
        [DataMember]
        public ANServiceState ServiceState { get; private set; }

        /// <summary>
        /// Extensibility for future versions.
        /// </summary>     
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Returns the effective ServerVersion which maybe converted to default if deserializing unfamilar values.
        /// </summary>
        public ANServiceVersion EffectiveServiceVersion {
            // ServiceVersion is sent as an int, so a value this client does not know can still
            // deserialize. A value of 0 (the member is absent from the reply) is read as
            // Analysis2014R2. Any other value not in the enum is read as the highest defined
            // version. For example, if 7 is undefined, the result is the maximum enum member.
            get {
                 return ServiceVersion == 0
                    ? ANServiceVersion.Analysis2014R2 
                    : Enum.IsDefined(typeof(ANServiceVersion), (int)ServiceVersion) ? (ANServiceVersion)ServiceVersion : Enum.GetValues(typeof(ANServiceVersion)).Cast<ANServiceVersion>().Max();
            } 
        }

        /// <summary>
        /// Returns the Server version as integer so that it would be better backward compatible - was enum.
        /// </summary>       
        [DataMember]
        private int ServiceVersion { get; set; }

    }
    
}
