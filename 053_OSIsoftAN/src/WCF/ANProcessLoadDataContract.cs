/*
 * Serializable snapshot of one process's CPU share and its private and virtual memory in bytes;
 * unknown members are kept through ExtensionData.
 */
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
	[DataContract]
	internal class ANProcessLoadDataContract: IExtensibleDataObject
	{
		public ANProcessLoadDataContract(double fractionCpu, long privateBytes, long virtualBytes)
		{
			// Values are stored as given, with no range check.
			FractionCpu = fractionCpu;
			PrivateMemoryBytes = privateBytes;
			VirtualMemoryBytes = virtualBytes;
		}

		[DataMember]
		public double FractionCpu { get; private set; }

		[DataMember]
		public long PrivateMemoryBytes { get; private set; }

		[DataMember]
		public long VirtualMemoryBytes { get; private set; }

		public ExtensionDataObject ExtensionData { get; set; }
	}
}
