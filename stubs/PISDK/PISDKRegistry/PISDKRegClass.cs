// Stand-in for the COM client library's registry object (PISDKRegistry.PISDKReg), built into the
// PISDKRegistry interop assembly: the known servers are the PISDK stand-in's (servers.xml, read through
// KnownServersFile.cs), the library's settings the registry key HKLM\SOFTWARE\PISystem\PI-SDK\1.0.
namespace PISDKRegistry
{
    using System.Runtime.InteropServices;
    using Microsoft.Win32;

    [ClassInterface(ClassInterfaceType.None)]
    public class PISDKRegClass : PISDKReg
    {
        private const string SettingsKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\PISystem\PI-SDK\1.0";

        public void GetRegDirtyStatus(out int eventCount)
        {
            eventCount = global::PISDKStandIn.KnownServersFile.Changes;
        }

        public object GetSDKVersionKey(string keyName)
        {
            return Registry.GetValue(SettingsKey, keyName, null);
        }
    }
}
