using System;
using PISDK;

namespace OSIsoft.SMT.Controls
{
    /// <summary>
    /// The bits of a server's security behavior mask (IServerConnect.SecurityBehavior), each
    /// allowing one kind of access; bit 2 marks a server that supports identities.
    /// </summary>
    [Flags]
    public enum PISecurityBehaviorFlagBitMask
    {
        None = 0,
        AllowSDKWriteValues = 0x1,
        IdentitiesSupported = 0x2,
        AllowConfigWrites = 0x4,
        AllowBatchWrites = 0x8,
        AllowBatchReads = 0x10
    }

    public partial class SDKAccess
    {
        /// <summary>
        /// Whether the server's security behavior mask holds the bit of the named behavior (a name
        /// of PISecurityBehaviorFlagBitMask).
        /// </summary>
        private static bool GetBehavior(string BehaviorName, ref Server Server)
        {
            if (Server == null)
                throw new ArgumentNullException("Server");

            int bit = (int)(PISecurityBehaviorFlagBitMask)Enum.Parse(typeof(PISecurityBehaviorFlagBitMask), BehaviorName);
            return (((IServerConnect)Server).SecurityBehavior & bit) == bit;
        }

        private static bool GetBehavior(string BehaviorName, Server Server)
        {
            return GetBehavior(BehaviorName, ref Server);
        }
    }
}
