/*
 * Data contract answering a status-by-ID request; Status can only be assigned inside the assembly.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using OSIsoft.AF.Data;

namespace OSIsoft.PINotifications.WCF
{
	[DataContract]
	class NotificationRuntimeStatusResponse
	{
		[DataMember]
		public List<RuntimeStatus> Status
		{
			get;
			internal set;
		}
	}
}
