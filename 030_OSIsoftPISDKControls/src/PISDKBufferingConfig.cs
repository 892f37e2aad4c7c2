/*
 * Reads and writes PI SDK buffering options through an SDKBuffSetup that Initialize creates.
 * Initialize must run before any other call, or that helper field is still null. The static
 * strings are the option names that SDKBuffSetup maps each SDK_BUFFSETTINSG value to. The public
 * methods turn list and bool arguments into single option values.
 */
using System;
using System.Collections.Generic;

namespace OSIsoft.PISDKControls
{
    class PISDKBufferingConfig
    {
        #region Members
        // section names.
        internal static string BUFFERED = "BUFFERING";
        internal static string NOSDKBUFFERING = "NOPISDKBUFFERING";
        internal static string BUFFEREDSERVER = "BUFFEREDSERVER";
        internal static string CURRENTBUFFERED = "CURRENTBUFFEREDSERVER";
        internal static string BUFFOPENDELAY = "BUFFER_RETRY_OPEN_DELAY_SECS";
        internal static string BUFFRECVDELAY = "BUFFER_RECOVERABLE_DELAY_SECS";
        internal static string CONFIGERRORS = "BUFFERCONFIGERRORS";
        internal static string CONFIGNOTALOWED = "CONFIGURATIONNOTALLOWED";

        private SDKBuffSetup sdkBuffSetup;
        #endregion

        #region Constructor
        public PISDKBufferingConfig()
        {
        }
        #endregion

        #region Methods

        public int Initialize(PISDK.PISDK sdkobj)
        {
            sdkBuffSetup = new SDKBuffSetup(sdkobj);
            return 0;
        }

        internal object GetValue(SDK_BUFFSETTINSG section)
        {
            return sdkBuffSetup.ReadValue(section);
        }

        internal PISDKCommon.PIError SetValue(SDK_BUFFSETTINSG section, object value)
        {
            return sdkBuffSetup.WriteValue(section, value);
        }

        public PISDKCommon.PIError EnableBufferedServers(List<string> serversList)
        {
            // A null or empty list writes nothing and returns null, which is the same result as a
            // write that reports no errors.
            if (serversList == null || serversList.Count < 1)
            {
                return null;
            }
            // Use the first server as the buffered server. Usre would nto like to see more than one in the file
            return SetValue(SDK_BUFFSETTINSG.BUFFEREDSERVER, serversList[0]);
        }

        public List<string> GetBufferedServers()
        {
            List<string> servers = new List<string>();
            object svrs = GetValue(SDK_BUFFSETTINSG.BUFFEREDSERVER);
            // The stored value may come back as a list or as a single string. A single name
            // becomes a one-item list, and null or any other type gives an empty list.
            if (svrs != null)
            {
                if (svrs is List<string>)
                {
                    servers = (List<string>)svrs;
                }
                else if (svrs is string)
                {
                    servers.Add((string)svrs);
                }
            }
            return servers;
        }

        public int SetAutoConfig(bool enable)
        {
            return 0;
        }

        public bool GetAutoConfig()
        {
            return false;
        }

        public PISDKCommon.PIError SetBuffering(bool Enabled)
        {
            // The option is named as a switch for no buffering, yet enabled maps to 0 and disabled
            // to -1. For example, SetBuffering(true) writes 0.
            int value = Enabled?0:-1;
            return SetValue(SDK_BUFFSETTINSG.NOPISDKBUFFERING, value);
        }
        #endregion
    }
}
