/*
 * Service diagnostics with a list of startup timings, each of which may nest further timings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace OSIsoft.PINotifications.WCF
{
    [DataContract]
    public class ServiceDiagnostics
    {
        [DataMember]
        public string Status { get; set; }
        
        [DataMember]
        public int RunningNotificationCount { get; set; }

        [DataMember]
        public List<Timing> StartupTimings { get; set; }
    }

    [DataContract]
    public class Timing
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public TimeSpan Elapsed { get; set; }

        [DataMember]
        public bool IsComplete { get; set; }

        /// <summary>
        /// Recursive: each subphase is itself a Timing, so phases form a tree of any depth.
        /// </summary>
        [DataMember]
        public List<Timing> Subphases { get; set; }
    }

    
}
