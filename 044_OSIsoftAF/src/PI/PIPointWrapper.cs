/*
 * Detects PI SDK point COM objects and maps an AF PIPoint to its PI SDK counterpart. The
 * conversion resolves the PI SDK server object from the point's server name. It then reads that
 * server's indexed PIPoints property through reflection, keyed either by the point's own name or
 * by a tag name the caller supplies.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Asset.DataReference.Properties;

namespace OSIsoft.AF.PI
{
    internal static class PIPointWrapper
    {
        private static Guid _piPointInterfaceID = new Guid("72AE6733-602E-11d1-BD64-0060B0290178");

        public static bool IsInstanceOfPIPoint(object obj)
        {
            if (obj == null || !Marshal.IsComObject(obj))
            {
                return false;
            }

            IntPtr pUnknown = Marshal.GetIUnknownForObject(obj);
            IntPtr zero = IntPtr.Zero;
            // Same COM probe as the digital-state check: a nonzero HRESULT means no such
            // interface, and on success both acquired pointers are released.
            if (Marshal.QueryInterface(pUnknown, ref _piPointInterfaceID, out zero) != 0)
            {
                Marshal.Release(pUnknown);
                return false;
            }

            Marshal.Release(zero);
            Marshal.Release(pUnknown);
            return true;
        }

        public static Object ConvertToPISDKPIPoint(PIPoint pipoint, string tagName, bool isAttributeReference)
        {
            try
            {
                if (pipoint == null)
                {
                    return null;
                }

                Object pisdkServer = PIServersWrapper.ResolvePISDKServer(pipoint.Server.Name);
                if (pisdkServer == null)
                {
                    return null;
                }

                if (pisdkServer != null)
                {
                    Type reflectedType = pisdkServer.GetType();
                    BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty;
                    // Attribute references look the point up by the AF point's name; otherwise the
                    // given tagName is used, even if it differs from that name.
                    if (isAttributeReference)
                    {
                        return reflectedType.InvokeMember("PIPoints", flags, null, pisdkServer, new object[] { pipoint.Name }, CultureInfo.InvariantCulture);
                    }

                    return reflectedType.InvokeMember("PIPoints", flags, null, pisdkServer, new object[] { tagName }, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e)
            {
                // Every failure, including errors from server resolution or from the PIPoints
                // lookup, is reported as NotSupportedException with the not-installed message.
                throw new NotSupportedException(
                    string.Format(Resources.Culture, Resources.ERR_PISDK_NOT_INSTALLED, e));
            }

            return null;
        }
    }
}
