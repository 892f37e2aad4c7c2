/*
 * Generic data contract for one page of results; the constructor sets Data to an empty list, and
 * PagingInfo stays null until assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OSIsoft.PINotifications.WCF
{
	[DataContract]
	class PagedResult<T>
	{
		public PagedResult()
		{
			Data = new List<T>();
		}
		[DataMember]
		public List<T> Data
		{
			get;
			internal set;
		}

		[DataMember]
		public PagingInfo PagingInfo
		{
			get;
			internal set;
		}
	}
}
