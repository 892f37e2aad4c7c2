using System;
using PISDK;

namespace OSIsoft.SMT.Controls
{
    public partial class SDKAccess
    {
        /// <summary>
        /// Bit tested in the server's security behavior mask.
        /// </summary>
        private const int IdentitySupportFlag = 2;

        /// <summary>
        /// Get the collective name if it exists.
        /// </summary>
        /// <param name="Server">PI Server</param>
        /// <returns>Collective Name</returns>
        public static string GetCollectiveName(ref Server Server)
        {
            if (Server == null)
                throw new ArgumentNullException("Server");

            IPICollective collective = (IPICollective)Server;
            if (collective.IsCollectiveMember)
                return collective.CollectiveName;

            return null;
        }

        /// <summary>
        /// Returns whether SDK value writes are allowed to the server
        /// </summary>
        /// <param name="Server">PI Data Archive connection</param>
        public static bool AllowSDKWriteValues(ref Server Server)
        {
            return GetBehavior("AllowSDKWriteValues", ref Server);
        }
        /// <summary>
        /// Returns whether configuration writes are allowed to the server
        /// </summary>
        /// <param name="Server">PI Data Archive connection</param>
        public static bool AllowConfigWrites(ref Server Server)
        {
            return GetBehavior("AllowConfigWrites", ref Server);
        }

        /// <summary>
        /// Returns whether batch writes are allowed to the server
        /// </summary>
        /// <param name="Server">PI Data Archive connection</param>
        public static bool AllowBatchWrites(ref Server Server)
        {
            return GetBehavior("AllowBatchWrites", ref Server);
        }

        /// <summary>
        /// Returns whether batch reads are allowed to the server
        /// </summary>
        /// <param name="Server">PI Data Archive connection</param>
        public static bool AllowBatchReads(ref Server Server)
        {
            return GetBehavior("AllowBatchReads", ref Server);
        }
        /// <summary>
        /// Returns whether identities are supported
        /// </summary>
        /// <param name="PIServer">PI Data Archive connection</param>
        public static bool IsIdentitiesSupported(Server PIServer)
        {
            IServerConnect pisc = (IServerConnect)PIServer;
            if (PIServer == null)
                throw new ArgumentNullException("PIServer");

            PISecurityBehaviorFlagBitMask SecBehavior = (PISecurityBehaviorFlagBitMask)pisc.SecurityBehavior;
            // True only when this bit is set. The other bits in the mask do not affect the result.
            return ((int)SecBehavior & IdentitySupportFlag) == IdentitySupportFlag;
        }

        /// <summary>
        /// Returns the full piadmin account name
        /// </summary>
        /// <param name="piSrv">PI Data Archive connection</param>
        public static string GetPIAdminUserName(ref Server piSrv)
        {
            PISDKCommon.PIAsynchStatus objPIAsynchStatus = null;
            PISDK.IPIDispatch iPIDisp = (PISDK.IPIDispatch)piSrv;

            string dispKey = "piusss";           // dispatch key
            string dispCmd = "getusername";      // dispatch command to execute
            // Must match the one slot allocated in ioArray below.
            int ioCount = 1;                     // always at least one item in ioArray
            int reserved = 0;                    // always zero
            System.Array ioArray = null;         // array with passed in values and for return values
            System.Array resultErr = null;       // list of error codes and value
            ioArray = new System.Object[1];
            ioArray.SetValue(1, 0);
            

            try
            {
                iPIDisp.RPCInvoke(dispKey, ioCount, reserved, dispCmd, ref ioArray, out resultErr, objPIAsynchStatus);
            }
            finally
            {
                // The references are dropped whether or not RPCInvoke throws. Its exception
                // propagates unchanged.
                objPIAsynchStatus = null;
                iPIDisp = null;
            }

            // The cast throws InvalidCastException if the first result element is not a string.
            return (string)resultErr.GetValue(0);
        }
    }
}
