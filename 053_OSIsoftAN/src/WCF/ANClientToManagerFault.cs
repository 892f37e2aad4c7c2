using System;
using System.Runtime.Serialization;

namespace OSIsoft.AN.WCF
{
    /// <summary>
    /// Server send to client the serialized fault
    /// </summary>
    [DataContract]
    internal class ANClientToManagerFault
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="error"></param>
        public ANClientToManagerFault(string error)
        {
            // The text is stored as given; null is not checked.
            Error = error;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ANClientToManagerFault()
        {
            // The parameterless form still carries a message, as the Error property's note
            // requires.
            Error = "Invalid operation";
        }

        /// <summary>
        /// String like "Not_Connect_To_Backend", "Internal_Server_Error", "Not_Connect_To_Backend"
        /// Message should be included otherwise ChannelFaultException will be sent by server.
        /// </summary>
        [DataMember]
        public string Error { get; private set; }
    }
}
