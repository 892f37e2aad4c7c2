/*
 * Generic page of results together with its paging details.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OSIsoft.PINotifications.WCF
{
    [DataContract]
    public class PagedResult<T>
    {
        /// <summary>
        /// DataContractSerializer skips constructors, so a payload without Data leaves it null
        /// despite this default.
        /// </summary>
        public PagedResult()
        {
            Data = new List<T>();
        }

        [DataMember]
        public List<T> Data { get; set; }

        [DataMember]
        public PagingInfo PagingInfo { get; set; }
    }
}
