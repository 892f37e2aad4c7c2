/*
 * Paging counters for a PagedResult. NextPage is nullable, so unlike the others it can carry no
 * value.
 */
using System.Runtime.Serialization;

namespace OSIsoft.PINotifications.WCF
{
    [DataContract]
    public class PagingInfo
    {
        [DataMember]
        public int Page { get; set; }

        [DataMember]
        public int PageSize { get; set; }

        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public int TotalCount { get; set; }

        [DataMember]
        public int? NextPage { get; set; }
    }
}
