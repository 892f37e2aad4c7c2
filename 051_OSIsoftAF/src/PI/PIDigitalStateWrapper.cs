using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// PIDigitalStateWrapper wraps the PISDK PIDigitalState type.
    /// The PISDK is not compilation-linked and is loaded only if there's a request for a PISDK type.
    /// </summary>
    internal static class PIDigitalStateWrapper
    {
        #region Interface test

        /// <summary>
        /// Returns value indicating whether are not the object's interface is a PIDigtalState interface.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>True if it is a IPIDigitalStateValue interface, false otherwise.</returns>
        public static bool IsInstanceOfDigitalState(object obj)
        {
            // Null and non-COM objects are rejected before any IUnknown pointer is taken.
            if (obj == null || !Marshal.IsComObject(obj))
            {
                return false;
            }

            // Holds a reference from GetIUnknownForObject that every path must release.
            var iUnknown = Marshal.GetIUnknownForObject(obj);
            IntPtr utility = IntPtr.Zero;

            // Test the object for query on IPIDigitalState.
            if (Marshal.QueryInterface(iUnknown, ref _digitalStateInterfaceID, out utility) != 0)
            {
                Marshal.Release(iUnknown);
                return false;
            }

            // Releases the reference QueryInterface added, then the IUnknown one.
            Marshal.Release(utility);
            Marshal.Release(iUnknown);
            return true;
        }

        #endregion

        #region Private members

        private static Guid _digitalStateInterfaceID = new Guid("E56BEEA7-60FB-11D1-BD64-0060B0290178");

        #endregion

        #region Public members

        /// <summary>
        /// Get the digital state name and value from the COM object.
        /// </summary>
        /// <param name="value">The object.</param>
        /// <param name="digitalStateName">The output digital state name from the object.</param>
        /// <param name="digitalStateValue">The output digital state value from the object.</param>
        /// <returns>True if successfully gotten the digital state name and value from the object, false otherwise.</returns>
        public static bool GetDigitalStateInfo(object value, out string digitalStateName, out int digitalStateValue)
        {
            // Outputs default to an empty name and code 0, so callers get defined values whenever
            // this returns false.
            digitalStateName = string.Empty;
            digitalStateValue = 0;
            bool returnStatus = false;

            // A value passes only if QueryInterface for the digital-state interface succeeds.
            if (value != null && Marshal.IsComObject(value) && IsInstanceOfDigitalState(value))
            {
                Type type = value.GetType();
                try
                {
                    // Uses late-bound property reads on the COM object, so no SDK type is needed
                    // at compile time.
                    const BindingFlags flags = BindingFlags.Public | BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic;
                    digitalStateName = (string)type.InvokeMember("Name", flags, null, value, null, CultureInfo.InvariantCulture);
                    // The cast assumes Code comes back as an int. Any other type throws and the
                    // method returns false.
                    digitalStateValue = (int)type.InvokeMember("Code", flags, null, value, null, CultureInfo.InvariantCulture);

                    returnStatus = true;
                }
                catch (Exception)
                {
                }
            }
            // Any failure reading Name or Code is swallowed and reported as false. A name read
            // before the failure may remain in the output.
            return returnStatus;
        }
        #endregion
    }
}
