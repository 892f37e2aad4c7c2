/*
 * Data contract for the host name read from the stored JSON configuration.
 */
using System.Runtime.Serialization;
using OSIsoft.AF.Data;


namespace OSIsoft.PINotifications.WCF
{
	[DataContract]
	class ClientConfiguration
	{

		[DataMember]
		public string HostName
		{
			get;
			set;
		}
	}
}
