/*
 * Reads one named tuning parameter through the native piins32 library, handing it a 512-character
 * buffer, and returns whatever text the native call wrote; nothing is parsed or checked here.
 */
using System.Text;
using System.Security;
using System.Security.Permissions;

namespace SetupDialogs.DataArchive
{
    public static class TuningParameters
    {
        [System.Runtime.InteropServices.DllImport("piins32", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl,
            EntryPoint = "GetTuningParameter")]
        static extern void GetTuningParameter(string name, StringBuilder param, int sizeOfParam);

        public static string GetTuningParameter(string name)
        {
            int sizeOfParam = 512;
            StringBuilder val = new StringBuilder(sizeOfParam);
            GetTuningParameter(name, val, sizeOfParam);
            return val.ToString();
        }
    }
}
