using System;
using System.Runtime.InteropServices;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// Recognizes a PI SDK point handed to the user interface as a value (the PI SDK is not
    /// referenced: the point is known by its COM interface).
    /// </summary>
    internal static class PIPointWrapper
    {
        private static Guid _piPointInterfaceID = new Guid("72AE6733-602E-11d1-BD64-0060B0290178");

        /// <summary>Whether the object is a COM object implementing the PI SDK point interface.</summary>
        public static bool IsInstanceOfPIPoint(object obj)
        {
            if (obj == null || !Marshal.IsComObject(obj))
                return false;

            IntPtr pUnknown = Marshal.GetIUnknownForObject(obj);
            try
            {
                IntPtr pPoint;
                if (Marshal.QueryInterface(pUnknown, ref _piPointInterfaceID, out pPoint) != 0)
                    return false;
                Marshal.Release(pPoint);
                return true;
            }
            finally
            {
                Marshal.Release(pUnknown);
            }
        }
    }
}
