using System;
using System.Collections.Generic;
using OSIsoft.PI.Configuration;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// The status of a connection attempt with the result of each security protocol tried, as the
    /// native session manager reports them.
    /// </summary>
    internal partial class PIConnectionStatus
    {
        public PIConnectionStatus(int status, IntPtr protocolResults)
            : base(status, PIObjectType.Unknown)
        {
            _protoResult = new Dictionary<PISecurityMode, ConnectionResult>();
            if (protocolResults == IntPtr.Zero)
            {
                return;
            }
            uint count = UnsafeNativeMethods.ProtocolResults.GetSize(protocolResults);
            for (uint i = 0; i < count; i++)
            {
                UnsafeNativeMethods.ProtocolResults.GetResultAt(protocolResults, i, out ushort protocolType, out int piStatus,
                    out byte protocolStatus, out IntPtr credentialResult, out IntPtr details);
                if (_securityModeMapping.TryGetValue(protocolType, out PISecurityMode mode))
                {
                    _protoResult[mode] = (ConnectionResult)protocolStatus;
                }
            }
        }
    }
}
