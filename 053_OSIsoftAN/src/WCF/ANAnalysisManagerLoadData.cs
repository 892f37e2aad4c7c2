/*
 * Extends a per-process load snapshot (CPU fraction, private and virtual bytes, held by the base
 * contract) with the machine's available and total physical memory. One serializable object then
 * carries both sets of figures.
 */
using OSIsoft.AN.Service;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Represents the load of the AnalysisManager process and some machine statistics.
    /// </summary>
    [DataContract]
    internal class ANAnalysisManagerLoadData : ANProcessLoadDataContract
    {
        public ANAnalysisManagerLoadData(double fractionCpu, long privateBytes, long virtualBytes, ulong availableMemoryBytes, ulong totalMemoryBytes)
            : base(fractionCpu, privateBytes, virtualBytes)
        {
            MachineAvailablePhysicalMemory = availableMemoryBytes;
            MachineTotalPhysicalMemory = totalMemoryBytes;
        }

        /// <summary>
        /// Copies the three process figures out of an existing base-contract instance and chains to
        /// the first constructor, so both paths set the same members. A null loadData throws when
        /// its members are read.
        /// </summary>
        public ANAnalysisManagerLoadData(ANProcessLoadDataContract loadData, ulong availableMemoryBytes, ulong totalMemoryBytes)
            : this(loadData.FractionCpu, loadData.PrivateMemoryBytes, loadData.VirtualMemoryBytes,
                   availableMemoryBytes, totalMemoryBytes)
        {
        }

        /// <summary>
        /// Machines available memory
        /// </summary>
        [DataMember]
        public ulong MachineAvailablePhysicalMemory { get; private set; }

        /// <summary>
        /// Machine total memory
        /// </summary>
        [DataMember]
        public ulong MachineTotalPhysicalMemory { get; private set; }
    }
}
