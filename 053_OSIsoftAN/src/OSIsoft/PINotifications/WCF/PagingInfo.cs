/*
 * Data contract placing a page within the full result set; NextPage is nullable, so it can be left
 * without a value.
 */
using System.Runtime.Serialization;

namespace OSIsoft.PINotifications.WCF
{
	[DataContract]
	class PagingInfo
	{
		[DataMember]
		public int Page
		{
			get;
			set;
		}

		[DataMember]
		public int PageSize
		{
			get;
			set;
		}

		[DataMember]
		public int Count
		{
			get;
			set;
		}

		[DataMember]
		public int TotalCount
		{
			get;
			set;
		}

		[DataMember]
		public int? NextPage
		{
			get;
			set;
		}
	}
}
