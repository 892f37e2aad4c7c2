using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// This class contains the model for sent telemetry data
    /// </summary>
    [DataContract]
    [KnownType(typeof(ANReportData))]
    [KnownType(typeof(ANTelemetryUserActionData))]
    class ANTelemetryData : IANTelemetryData, IExtensibleDataObject
    {
        [DataMember]
        public string VirtualTenant { get; set; }

        /// <summary>
        /// This keeps unknown members from newer contract versions so they survive a round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// Telemetry data class. Contains the data to serialize when we
    /// want to perform Telemetry.
    /// </summary>
    [DataContract]
    class ANReportData: ANTelemetryData
    {
        public ANReportData(string sourceName, string sourcePostFix, IEnumerable<KeyValuePair<string, object>> keyValuePairs)
        {
            Source = sourceName;
            SourcePostFix = sourcePostFix;
            if (keyValuePairs != null)
            {
                // A null input leaves NamedValues null rather than empty.
                NamedValues = keyValuePairs.ToArray();
            }
        }

        [DataMember]
        public string Source { get; private set; }
        [DataMember]
        public string SourcePostFix { get; private set; }
        [DataMember]
        public IList<KeyValuePair<string, object>> NamedValues { get; private set; }
    }

    /// <summary>
    /// Telemetry data class. Contains the data to serialize when we
    /// want to perform Telemetry.
    /// </summary>
    [DataContract]
    class ANTelemetryUserActionData : ANTelemetryData
    {
        public ANTelemetryUserActionData(string action, string actionMethod)
        {
            Action = action;
            ActionMethod = actionMethod;
        }

        [DataMember]
        public string Action { get; private set; }

        [DataMember]
        public string ActionMethod { get; private set; }
    }
}
