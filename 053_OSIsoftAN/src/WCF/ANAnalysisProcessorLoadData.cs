using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Represents the load of the Analysis processor
    /// </summary>
    [DataContract]
    internal class ANAnalysisProcessorLoadData : ANProcessLoadDataContract
    {
        /// <summary>
        /// One shared instance with an empty group name and zero load. Per the property's own note,
        /// an empty name identifies no processor, so this marks "no data".
        /// </summary>
        public static readonly ANAnalysisProcessorLoadData NoData = new ANAnalysisProcessorLoadData(string.Empty, 0, 0, 0);

        /// <summary>
        /// The group name is stored as given, with no check for null or empty.
        /// </summary>
        public ANAnalysisProcessorLoadData(string groupName, double fractionCpu, long privateBytes, long virtualBytes)
            : base(fractionCpu, privateBytes, virtualBytes)
        {
            CalculationGroupName = groupName;
        }

        /// <summary>
        /// Copies the process figures from an existing sample and tags them with the group name.
        /// </summary>
        public ANAnalysisProcessorLoadData(string groupName, ANProcessLoadDataContract loadData)
            : this(groupName, loadData.FractionCpu, loadData.PrivateMemoryBytes, loadData.VirtualMemoryBytes)
        {
        }

        /// <summary>
        /// Name of the calculation group
        /// Non-empty Name, as a primary key, identifies an instance of processor (Analysis processor or Recalculation processor)
        /// </summary>
        [DataMember]
        public string CalculationGroupName { get; private set; }
    }
}
