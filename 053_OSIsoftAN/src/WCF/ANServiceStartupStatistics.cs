/*
 * Records when a service started and began calculating, and how long each startup phase took, as a
 * WCF data contract. Every property except ExtensionData is a DataMember, so
 * DataContractSerializer carries them all. The properties are plain auto-properties with no
 * checks: a phase that is never set reads as TimeSpan.Zero, and an unset time reads as
 * DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    [DataContract]
    internal class ANServiceStartupStatistics : IExtensibleDataObject
    {
        /// <summary>
        /// Not a DataMember: through IExtensibleDataObject the serializer keeps members a newer
        /// sender added that this type lacks, so they survive a round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public DateTime StartupTime { get; set; }

        [DataMember]
        public DateTime CalculatingTime { get; set; }

        [DataMember]
        public TimeSpan SetupPluginTelemetryDuration { get; set; }

        [DataMember]
        public TimeSpan SignupForConfigurationUpdatesDuration { get; set; }

        [DataMember]
        public TimeSpan SetupAnalysisSearchDuration { get; set; }

        [DataMember]
        public TimeSpan PersistedDataLoadDuration { get; set; }

        [DataMember]
        public TimeSpan InitializeAndLoadDuration { get; set; }

        [DataMember]
        public TimeSpan BulkLoadDuration { get; set; }

        [DataMember]
        public TimeSpan AnalysesInitializationDuration { get; set; }

        [DataMember]
        public TimeSpan AnalysesCheckOutputsDuration { get; set; }

        [DataMember]
        public TimeSpan BulkLoadPointAttributesDuration { get; set; }

        [DataMember]
        public TimeSpan AddCalculationsToCollectionsDuration { get; set; }

        [DataMember]
        public TimeSpan InitializeTimeClassManagersDuration { get; set; }
        
        [DataMember]
        public TimeSpan BeginCalculatingDuration { get; set; }

        [DataMember]
        public TimeSpan QueueEnabledAnalysesForBackfillingDuration { get; set; }

        [DataMember]
        public TimeSpan RestartErroredAnalysesDuration { get; set; }

        [DataMember]
        public TimeSpan DelayStartAnalysesDuration { get; set; }
    }
}
