// Stand-in for the display program's utility library (OSIsoft.PB.Utilities): releasing a COM object
// the caller is done with.
namespace OSIsoft.PB.Utilities
{
    using System.Runtime.InteropServices;

    public static class Interop
    {
        /// <summary>Releases a COM object now; a managed object (no COM wrapper) is left to the collector.</summary>
        public static void ReleaseCOM(object comObject)
        {
            if (comObject != null && Marshal.IsComObject(comObject))
            {
                Marshal.ReleaseComObject(comObject);
            }
        }
    }
}
