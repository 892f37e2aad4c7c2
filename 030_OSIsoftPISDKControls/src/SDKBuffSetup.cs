using PISDK;

namespace OSIsoft.PISDKControls
{
    class SDKBuffSetup
    {
        private PISDK.IPISDKOptions _iSDKOptions;
        public SDKBuffSetup(PISDK.PISDK sdkobj)
        {
            // Every write goes through the options interface of the PISDK object.
            _iSDKOptions = (PISDK.IPISDKOptions)sdkobj;
        }

        public PISDKCommon.PIError WriteValue(SDK_BUFFSETTINSG ValueName, object Value)
        {
            PISDKCommon.NamedValues nvs = new PISDKCommon.NamedValuesClass();
            // Each enum value maps to one section name. A value with no case here leaves the set
            // empty, but the set is still sent.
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
            // Only one error from the returned collection is passed back; null means no errors
            // were reported.
            PISDKCommon.PIErrors errs = _iSDKOptions.SetEnvironmentOptions(nvs, true);
            if (errs != null && errs.Count > 0)
                return errs[1];
            return null;
        }
    }
}
