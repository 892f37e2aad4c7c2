/*
 * Telemetry record for a user action, carrying the action and its method as serialized strings
 * alongside the base telemetry data.
 */
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    [DataContract]
    class ANTelementryUserActionData : ANTelemetryData
    {
        public ANTelementryUserActionData(
            string action, 
            string actionMethod) 
            : base ()
        {
            Action = action;
            ActionMethod = actionMethod;
        }

        /// <summary>
        /// The private setter fixes the value once constructed, though data contract
        /// deserialization can still assign it.
        /// </summary>
        [DataMember]
        public string Action { get; private set; }

        [DataMember]
        public string ActionMethod { get; private set; }
    }
}
