using OSIsoft.AN.Service;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Represents Data Contract used by ANStatusServiceWCFContractMethods to return service status via WCF.
    /// If additional information is required in future, this contract can be extended using optional parameters.
    /// </summary>
	[DataContract]
	internal class ANServiceStatusDataContract : IExtensibleDataObject
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="ANServiceStatusDataContract"/> class.
        /// </summary>
        /// <param name="serviceStartTime">The service start time.</param>
        /// <param name="status">The status.</param>
        /// <param name="statusSince">The status since.</param>
        /// <param name="calculationEngineStatus">A cached copy of the status of each individual threads in the processor.</param>
        public ANServiceStatusDataContract(DateTime serviceStartTime, ANServiceRunningStatus status, DateTime statusSince, ANCalculationServiceStatus calculationEngineStatus)
            : this(ANServiceHelper.GetFullMachineNameOfAbacusService(), ANServiceVersion.Analysis2018SP3, serviceStartTime, status, statusSince, calculationEngineStatus)
        {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="ANServiceStatusDataContract"/> class.
		/// </summary>
		/// <param name="hostName">Name of the AN service host.</param>
		/// <param name="version">The version of the service dll. 
        /// This parameter sets the ServiceVersion property and will be ignored for the Version property.
        /// Use the other constructor if you are simulating a different service and really do need to set the Version property.
        /// </param>
		/// <param name="serviceStartTime">The service start time.</param>
		/// <param name="status">The status.</param>
		/// <param name="statusSince">The status since.</param>
        /// <param name="calculationEngineStatus">A cached copy of the status of each individual threads in the processor.</param>
        public ANServiceStatusDataContract(string hostName, ANServiceVersion version, DateTime serviceStartTime, ANServiceRunningStatus status, DateTime statusSince, ANCalculationServiceStatus calculationEngineStatus)
		{
            // TimeStamp records when this contract was built, in UTC, not when the host started,
            // so it differs from ServiceStartTime.
            TimeStamp = DateTime.UtcNow;
            // Version is pinned to the oldest value so old clients still read a value they know;
            // the real release goes in ServiceVersion.
            Version = ANServiceVersion.Analysis2014R2; // This property was only used by client version 2014R2 or earlier.

           // This is the fix for the scenario where we start with an old client (e.g. 2017 R2) and then update to 2018 R2 Hotfix 1.
            // Nothing from the service side has changed, but previously we were using ANServiceVersion.Analysis2018HotFix1 which (at the time) did not exist in the client we are using. 
            // Trying to unmarshal that to NamedPipeChannelInfo caused the ServiceVersion to be lost. We need the client to be able to specify we are using Analysis2018R2.
            ServiceVersion = (int)version;
            // The private ServiceVersion carries the release as a plain int so a client whose enum
            // lacks the value can still deserialize it; EffectiveServiceVersion maps it back.
            HostName = hostName;
            ServiceStartTime = serviceStartTime;
            // Status and its since-time are packed together so they travel as one member of the
            // contract.
            ServiceState = new ANServiceState(status, statusSince);
            CalculationEngineStatus = calculationEngineStatus;
        }

        /// <summary>
        /// Constructor primarily used by Unit Tests and also ensures the Version and ServiceVersion properties remain in sync
        /// without exposing the need for users to know they need to do that.
        /// </summary>
        /// <remarks>
        /// If you are using an old version of the client then fields will be disconnected from each other in a non-obvious way.
        /// The AN Service has added a new enum ANServiceVersion to specify the effective server release version,
        /// but the old client needs a ANServiceHelper.Version enum value to compare against, so we need to continue to set the old version value.
        /// </remarks>
        /// <param name="hostName">Name of the AN service host.</param>
        /// <param name="obsoleteVersionOverride">The obsolete version number format to pass to the obsolete Version property, e.g.ANServiceHelper.Version.Analysis2016R2 or ANServiceHelper.Version.Analysis2018HotFix2</param>
        /// <param name="serviceVersion">The version of the service dll.
        /// This parameter sets the ServiceVersion property and will be ignored for the Version property.
        /// Use the other constructor if you are simulating a different service and really do need to set the Version property.
        /// </param>
        /// <param name="serviceStartTime">The service start time.</param>
        /// <param name="status">The status.</param>
        /// <param name="statusSince">The status since.</param>
        /// <param name="calculationEngineStatus">A cached copy of the status of each individual threads in the processor.</param>
        internal ANServiceStatusDataContract(
            string hostName,
            ANServiceVersion obsoleteVersionOverride,
            ANServiceVersion serviceVersion,
            DateTime serviceStartTime,
            ANServiceRunningStatus status,
            DateTime statusSince,
            ANCalculationServiceStatus calculationEngineStatus)
            : this(hostName,
                   serviceVersion, // pass something that works with the OSIsoft.AN.dll we deploy with
                   serviceStartTime,
                   status,
                   statusSince,
                   calculationEngineStatus)
        {
            // Allow the overriding of the Version property to leverage automatic reserialization.
            // The other option is to manually Serialize / Deserilize with a particular type.
            Version = obsoleteVersionOverride;

            // Set again after the chained constructor so Version and ServiceVersion are both
            // stated here; only Version differs from what the base call set.
            ServiceVersion = (int)serviceVersion;
        }

        /// <summary>
        /// Gets the name of the host.
        /// </summary>
        [DataMember]
		public string HostName { get; private set; }
		
        /// <summary>
        /// Gets the service version. This property was only used by client version 2014 R2 or earlier.
        /// Use EffectiveServiceVersion instead.
        /// </summary>
        [DataMember]
        [Obsolete("This property was only used by client version 2014R2 or earlier. Use EffectiveServiceVersion instead.")]
        public ANServiceVersion Version { get; private set; }
		
        /// <summary>
        /// Gets the time service host started.
        /// </summary>
        [DataMember]
		public DateTime TimeStamp { get; private set; }

		/// <summary>
		/// Gets the time service host started.
		/// </summary>
		[DataMember]
		public DateTime ServiceStartTime { get; private set; }

		/// <summary>
		/// Gets the state of the service.
		/// </summary>
		[DataMember]
		public ANServiceState ServiceState { get; private set; }

        /// <summary>
        /// Gets the the Status of each thread of the calcualation engine.
        /// </summary>
        [DataMember]
        public ANCalculationServiceStatus CalculationEngineStatus { get; private set; }

        /// <summary>
        /// Included for design compatibility with other WCF contracts.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
        
        /// <summary>
        /// Gets or sets the service version.
        /// </summary>
        [DataMember]
        private int ServiceVersion { get; set; } // New for Analysis2018HotFix2

        /// <summary>
        /// Gets the service version in an effective way, given possible drift between Version and ServiceVersion.
        /// </summary>
        /// <remarks>
        /// Version was not designed to be extensible in its current form with all supported versions expressed in a concrete set of values.
        /// ANServiceVersion provides product releases, not feature releases.
        /// We need the concept of an OSIsoft.AN.dll 2017 R2 being different than an OSIsoft.AN.dll 2018 R2 even though they are both product releases of the Analysis product.
        /// ANServiceVersion is defined as a constantly extensible enum so implementations in the OSIsoft.AN.dll can maintain backwards compatibility
        /// and consumers of ANServiceVersion can strongly couple code to feature requirements with differenet OSIsoft.AN.dll versions with runtime safety checks.
        /// </remarks>
        public ANServiceVersion EffectiveServiceVersion
        {
            get
            {
                // Zero is the default for an int member, which is what arrives when the sender
                // never wrote ServiceVersion.
                if (ServiceVersion == 0)
                {
                    // Means we are being deserialized by an OSIsoft.AN.dll that does not recognize ServiceVersion. This is the 2018 R2 and before case
                    // This was the old mechanism, and is safe when we are being deserialized by an OSIsoft.AN.dll (AF client) that was the same version
                    // or earlier than the OSIsoft.AN.dll that is serializing ServiceVersion.
                    return Version;
                }

                // Means we are being deserialized by an OSIsoft.AN.dll that recognizes ServiceVersion. This is the 2018 R2 Hotfix 1 and later case
                // There can be cases with serialization on the server side using a newer OSIsoft.AN.dll than the client dll (e.g. an old client talking to a new service).
                if (!Enum.IsDefined(typeof(ANServiceVersion), ServiceVersion)) // Don't let new serializations cause runtime exceptions, return the max instead.
                {
                    // An unknown number comes from a newer sender, so it is treated as the highest
                    // release this build knows rather than cast to an undefined enum value.
                    return Enum.GetValues(typeof(ANServiceVersion)).Cast<ANServiceVersion>().Max();
                }

                // Only reached when the number is a defined member, so the cast always yields a
                // named value.
                return (ANServiceVersion)ServiceVersion;
            }
        }
	}
}
