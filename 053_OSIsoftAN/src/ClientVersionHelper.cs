/*
 * Maps an encoded client version number to an ANClientVersion value, and only exact release
 * numbers are recognized.
 */
namespace OSIsoft.AN
{
    internal static class ClientVersionHelper
    {
        public static ANClientVersion GetVersion(int clientVersion)
        {
            const int pre2017MaxVersion = 2090000;
            const int maxSupportedVersion = 2100600;

            // clientVersion is (AF.Major * 1000000) + (AF.Minor * 10000) + (PatchVersionNumber * 100)
            if (clientVersion < 0)
                return ANClientVersion.Unknown;
            
            if (clientVersion < pre2017MaxVersion)
                return ANClientVersion.Pre2017;
            
            // Numbers above the newest known release are clamped to it, so 2110000 maps to
            // Client2018SP3. Numbers between releases, such as 2090100, fall through to Unknown.
            int version = (clientVersion > maxSupportedVersion) ? maxSupportedVersion : clientVersion;

            switch (version)
            {
                // For example, version 2.10.5 encodes as 2*1000000 + 10*10000 + 5*100 = 2100500,
                // which maps to Client2018SP2.
                case 2090000:
                    return ANClientVersion.Client2017;
                case 2090500:
                    return ANClientVersion.Client2017R2;
                case 2100000:
                    return ANClientVersion.Client2018;
                case 2100500:
                    return ANClientVersion.Client2018SP2;
                case 2100600:
                    return ANClientVersion.Client2018SP3;
                default:
                    return ANClientVersion.Unknown;
            }
        }
    }
}
