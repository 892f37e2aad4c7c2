/*
 * Data contract for the service state returned by GetServiceStatus: host, status text, version
 * string, last update time and an integer release version.
 */
using System;
using System.Runtime.Serialization;

namespace OSIsoft.PINotifications.WCF
{
	[DataContract]
	class ServiceStatus
	{
		[DataMember]
		public string Host
		{
			get;
			set;
		}

		[DataMember]
		public string Status
		{
			get;
			set;
		}

		[DataMember]
		public string Version
		{
			get;
			set;
		}

		[DataMember]
		public DateTime LastUpdateTime
		{
			get;
			set;
		}

		[DataMember]
		public int ReleaseVersion
		{
			get;
			set;
		}
	}
}
