using OSIsoft.AN.Service;
using System;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Represents the load of the AnalysisProcessor and RecalculationProcessor processes and some machine statistics.
    /// </summary>
    [DataContract]
    internal class ANAnalysisServiceLoadData : IExtensibleDataObject
    {
        /// <summary>
        /// All three loads are required, so a receiver can read each part without null checks.
        /// </summary>
        public ANAnalysisServiceLoadData(ANAnalysisManagerLoadData managerLoad,
                                         ANAnalysisProcessorLoadData processorLoad,
                                         ANProcessLoadDataContract recalculationProcessorLoad)
        {
            if (managerLoad == null)
                throw new ArgumentNullException("managerLoad");
            if (processorLoad == null)
                throw new ArgumentNullException("processorLoad");
            if (recalculationProcessorLoad == null)
                throw new ArgumentNullException("recalculationProcessorLoad");

            // The host name and time are captured when the object is built, not when it is sent.
            HostName = ANServiceHelper.GetFullMachineNameOfAbacusService();
            // The time is in UTC, so samples from machines in different time zones compare
            // directly.
            TimeStamp = System.DateTime.UtcNow;

            ManagerLoad = managerLoad;
            RecalculationProcessorLoad = recalculationProcessorLoad;
            AnalysisProcessorLoad = processorLoad;
        }

        /// <summary>
        /// Machine hostname
        /// </summary>
        [DataMember]
        public string HostName { get; private set; }

        /// <summary>
        /// Time of data capture
        /// </summary>
        [DataMember]
        public DateTime TimeStamp { get; private set; }
        /// <summary>
        /// Load of AnalysisManager process
        /// </summary>
        [DataMember]
        public ANAnalysisManagerLoadData ManagerLoad { get; private set; }

        /// <summary>
        /// Load of the union of analysis processors that are not recalculating
        /// </summary>
        [DataMember]
        public ANAnalysisProcessorLoadData AnalysisProcessorLoad { get; private set; }

        /// <summary>
        /// Load of the union of analysis processors that are in recalculation
        /// </summary>
        [DataMember]
        public ANProcessLoadDataContract RecalculationProcessorLoad { get; private set; }

        /// <summary>
        /// Unknown members from newer peers are kept here for round-tripping.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
