/*
 * Serializable pair of a running status and the DateTime since which it has held, both set once in
 * the constructor.
 */
using OSIsoft.AN.Service;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
	[DataContract]
	internal class ANServiceState
	{
		public ANServiceState(ANServiceRunningStatus status, System.DateTime statusSince)
		{
			Status = status;
			StatusSince = statusSince;
		}

		[DataMember]
		public ANServiceRunningStatus Status { get; private set; }

		[DataMember]
		public System.DateTime StatusSince { get; private set; }
	}
}
