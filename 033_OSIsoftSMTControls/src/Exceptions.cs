using System;

namespace OSIsoft.SMT.Controls.Exceptions
{
    /// <summary>
    /// A PI Server named to a dialog is not among the servers it was given.
    /// </summary>
    [Serializable]
    public class ServerNotFoundException : Exception
    {
        public ServerNotFoundException() { }
        public ServerNotFoundException(string serverName) : base(string.Format("PI Server '{0}' not found.", serverName)) { }
        public ServerNotFoundException(string message, Exception inner) : base(message, inner) { }
        protected ServerNotFoundException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
