/*
 * Recognizes PI SDK digital-state COM objects and reads their name and numeric code.
 * GetDigitalStateInfo first runs the COM interface probe in IsInstanceOfDigitalState, then reads
 * the Name and Code properties through late-bound reflection calls.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

namespace OSIsoft.AF.PI
{
    internal static class PIDigitalStateWrapper
    {
        /// <summary>
        /// Kept as a writable field because QueryInterface takes the interface ID by ref, and a
        /// readonly field cannot be passed that way.
        /// </summary>
        private static Guid _digitalStateInterfaceID = new Guid("E56BEEA7-60FB-11D1-BD64-0060B0290178");

        public static bool IsInstanceOfDigitalState(object obj)
        {
            if (obj == null || !Marshal.IsComObject(obj))
            {
                return false;
            }

            IntPtr pUnknown = Marshal.GetIUnknownForObject(obj);
            IntPtr zero = IntPtr.Zero;
            // A nonzero HRESULT means the interface is absent. When it succeeds, both pointers
            // hold COM references, so both are released before returning.
            if (Marshal.QueryInterface(pUnknown, ref _digitalStateInterfaceID, out zero) != 0)
            {
                Marshal.Release(pUnknown);
                return false;
            }

            Marshal.Release(zero);
            Marshal.Release(pUnknown);
            return true;
        }

        public static bool GetDigitalStateInfo(object value, out string digitalStateName, out int digitalStateValue)
        {
            digitalStateName = "";
            digitalStateValue = 0;
            bool success = false;

            if (value != null && Marshal.IsComObject(value) && IsInstanceOfDigitalState(value))
            {
                Type reflectedType = value.GetType();

                // Any failure in either property read is swallowed and reported as false. The name
                // may already be set when the later Code read fails.
                try
                {
                    BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty;
                    digitalStateName = (string)reflectedType.InvokeMember("Name", flags, null, value, null, CultureInfo.InvariantCulture);
                    digitalStateValue = (int)reflectedType.InvokeMember("Code", flags, null, value, null, CultureInfo.InvariantCulture);
                    success = true;
                }
                catch (Exception)
                {
                }
            }

            return success;
        }
    }
}
