using System;
using System.Runtime.InteropServices;
using System.Security;

namespace OSIsoft.PINotifications.Internal
{
  /// <summary>
  /// Helpers to convert between string and SecureString.
  /// </summary>
  internal static class SecureStringExtensions
  {
    /// <summary>
    /// This method converts a string into a SecureString.
    /// </summary>
    public static SecureString ToSecureString(this string target)
    {
      // Create a new 'SecureString' from the passed string
      SecureString secureString = new SecureString();

      // Loop through each character in the string and append it to the SecureString
      for (int i = 0; i < target.Length; ++i)
      {
        // The passed string stays in managed memory; only the new copy is protected.
        secureString.AppendChar(target[i]);
      }

      // Read-only so receivers cannot append to the value.
      secureString.MakeReadOnly();
      return secureString;
    }

    /// <summary>
    /// Converts a SecureString back into a plain string, zeroing the unmanaged copy afterwards.
    /// </summary>
    public static string ConvertToUnsecureString(this SecureString secureString)
    {
      if (secureString == null)
      {
        throw new ArgumentNullException("secureString");
      }

      IntPtr unmanagedString = IntPtr.Zero;

      try
      {
        // The plain text exists briefly in unmanaged memory and remains as a managed string after
        // return.
        unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(secureString);
        return Marshal.PtrToStringUni(unmanagedString);
      }
      finally
      {
        // Runs even if the copy throws; zeroing a zero pointer is allowed by Marshal.
        Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
      }
    }
  }
}
