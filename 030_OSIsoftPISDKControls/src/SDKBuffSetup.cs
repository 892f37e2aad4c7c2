/*
 * Maps each SDK_BUFFSETTINSG value to its option name from PISDKBufferingConfig, then reads or
 * writes that one option through the IPISDKOptions interface of the PISDK object. ReadValue and
 * WriteValue hold the same value-to-name mapping in parallel switches.
 */
using PISDK;

namespace OSIsoft.PISDKControls
{
    class SDKBuffSetup
    {
        private PISDK.IPISDKOptions _iSDKOptions;
        public SDKBuffSetup(PISDK.PISDK sdkobj)
        {
            // The interface cast happens here in the constructor, so a PISDK object that does not
            // support IPISDKOptions fails before any read or write.
            _iSDKOptions = (PISDK.IPISDKOptions)sdkobj;
        }

        /// <summary>
        /// Reads one setting from the environment options of the PISDK object, under the same
        /// section name WriteValue uses; null when the option is not set.
        /// </summary>
        public object ReadValue(SDK_BUFFSETTINSG ValueName)
        {
            // A value not listed in the switch leaves section null. Equals against null is false
            // for every option name, so the method then returns null.
            string section = null;
            switch (ValueName)
            {
                case SDK_BUFFSETTINSG.BUFFERED:
                    section = PISDKBufferingConfig.BUFFERED;
                    break;
                case SDK_BUFFSETTINSG.NOPISDKBUFFERING:
                    section = PISDKBufferingConfig.NOSDKBUFFERING;
                    break;
                case SDK_BUFFSETTINSG.BUFFEREDSERVER:
                    section = PISDKBufferingConfig.BUFFEREDSERVER;
                    break;
                case SDK_BUFFSETTINSG.CURRENTBUFFEREDSERVER:
                    section = PISDKBufferingConfig.CURRENTBUFFERED;
                    break;
                case SDK_BUFFSETTINSG.OPENDELAYSECS:
                    section = PISDKBufferingConfig.BUFFOPENDELAY;
                    break;
                case SDK_BUFFSETTINSG.RECOVERDELAYSECS:
                    section = PISDKBufferingConfig.BUFFRECVDELAY;
                    break;
                case SDK_BUFFSETTINSG.BUFFERCONFIGERRORS:
                    section = PISDKBufferingConfig.CONFIGERRORS;
                    break;
            }
            // Options are matched by name ignoring case, and the first match wins.
            foreach (PISDKCommon.NamedValue nv in _iSDKOptions.GetEnvironmentOptions())
            {
                if (nv.Name.Equals(section, System.StringComparison.OrdinalIgnoreCase))
                    return nv.Value;
            }
            return null;
        }

        /// <summary>
        /// Returns null when no errors come back, and callers such as EnableBufferedServers pass
        /// that result on unchanged.
        /// </summary>
        public PISDKCommon.PIError WriteValue(SDK_BUFFSETTINSG ValueName, object Value)
        {
            // A fresh collection holding just the one option is built for every write.
            PISDKCommon.NamedValues nvs = new PISDKCommon.NamedValuesClass();
            switch (ValueName)
            {
                case SDK_BUFFSETTINSG.BUFFERED:
                    nvs.Add(PISDKBufferingConfig.BUFFERED, ref Value);
                    break;
                case SDK_BUFFSETTINSG.NOPISDKBUFFERING:
                    nvs.Add(PISDKBufferingConfig.NOSDKBUFFERING, ref Value);
                    break;
                case SDK_BUFFSETTINSG.BUFFEREDSERVER:
                    nvs.Add(PISDKBufferingConfig.BUFFEREDSERVER, ref Value);
                    break;
                case SDK_BUFFSETTINSG.CURRENTBUFFEREDSERVER:
                    nvs.Add(PISDKBufferingConfig.CURRENTBUFFERED, ref Value);
                    break;
                case SDK_BUFFSETTINSG.OPENDELAYSECS:
                    nvs.Add(PISDKBufferingConfig.BUFFOPENDELAY, ref Value);
                    break;
                case SDK_BUFFSETTINSG.RECOVERDELAYSECS:
                    nvs.Add(PISDKBufferingConfig.BUFFRECVDELAY, ref Value);
                    break;
                case SDK_BUFFSETTINSG.BUFFERCONFIGERRORS:
                    nvs.Add(PISDKBufferingConfig.CONFIGERRORS, ref Value);
                    break;
            }
            // When SetEnvironmentOptions reports errors, only one PIError taken from the
            // collection is returned.
            PISDKCommon.PIErrors errs = _iSDKOptions.SetEnvironmentOptions(nvs, true);
            if (errs != null && errs.Count > 0)
                return errs[1];
            return null;
        }
    }
}
