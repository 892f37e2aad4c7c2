/*
 * Data contract carrying the notification IDs sent in a status-by-ID request.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using OSIsoft.AF.Data;


namespace OSIsoft.PINotifications.WCF
{
	[DataContract]
	class NotificationRuntimeStatusGuids
	{
		[DataMember]
		public IList<Guid> NotificationGuids
		{
			get;
			set;
		}
	}
}
