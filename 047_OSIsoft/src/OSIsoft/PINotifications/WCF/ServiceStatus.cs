/*
 * Service status snapshot exchanged over WCF.
 */
using System.Runtime.Serialization;

namespace OSIsoft.PINotifications.WCF
{
    [DataContract]
    public class ServiceStatus
    {
        [DataMember]
        public string Host { get; set; }

        [DataMember]
        public string Status { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public System.DateTime LastUpdateTime { get; set; }

        [DataMember]
        public int ReleaseVersion { get; set; }

        /// <summary>
        /// Not a DataMember, so it is computed locally from ReleaseVersion. The cast does not check
        /// that a matching enum member exists.
        /// </summary>
        public ServiceVersion ServiceVersion
        {
            get { return (ServiceVersion)ReleaseVersion; }
        }
    }
}
