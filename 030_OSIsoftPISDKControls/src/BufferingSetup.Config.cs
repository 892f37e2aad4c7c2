using System;
using PISDK;
using PISDKCommon;

namespace OSIsoft.PISDKControls
{
    internal partial class BufferingSetup
    {
        /// <summary>
        /// Reads the buffering configuration from the PI SDK's environment options: whether SDK
        /// buffering is off, whether PIBufss is buffering, whether PIBufss lets its configuration be
        /// changed, the server configured to buffer to and the one buffered to now, and whether
        /// PIBufss can buffer to several servers. An option that is not there reads as off, allowed
        /// or "". Returns the configuration errors PIBufss reported, an empty list when none.
        /// </summary>
        private PIErrors RetrieveConfig(PISDK.PISDK sdk, ref bool noSDKBuffering, ref bool isBufSSBuffering, ref bool isConfigAllowed,
            ref string bufferedServer, ref string currentBufferedServer, ref bool canBufferToMultipleServers)
        {
            PIErrors errors = null;
            noSDKBuffering = isBufSSBuffering = canBufferToMultipleServers = false;
            isConfigAllowed = true;
            bufferedServer = currentBufferedServer = "";
            foreach (NamedValue option in ((IPISDKOptions)sdk).GetEnvironmentOptions())
            {
                string name = option.Name.ToUpperInvariant();
                object value = option.Value;
                if (name == m_strNOPISDKBUF)
                    noSDKBuffering = IsSet(value);
                else if (name == m_strBUFSSRPCBUFFERING)
                    isBufSSBuffering = IsSet(value);
                else if (name == m_strBufssConfigNotAllowed)
                    isConfigAllowed = !IsSet(value);
                else if (name == m_strBUFFEREDSERVCONFIG)
                    bufferedServer = Convert.ToString(value) ?? "";
                else if (name == m_strBUFFEREDSERVNOW)
                    currentBufferedServer = Convert.ToString(value) ?? "";
                else if (name == m_strCanBufferToMultipleServers)
                    canBufferToMultipleServers = IsSet(value);
                else if (name == m_strBUFSSERRORS)
                    errors = value as PIErrors;
            }
            return errors ?? new PIErrorsClass();
        }

        /// <summary>A flag option: true, or a number other than 0, or such text.</summary>
        private static bool IsSet(object value)
        {
            if (value is bool)
                return (bool)value;
            double number;
            if (value != null && double.TryParse(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
                return number != 0;
            return value is string && ((string)value).Equals("true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
