using System;
using Services;

namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// Reads and grants an account's rights in the local security policy (such as the right to
    /// log on as a service), through the policy functions of the service control manager's
    /// stand-in (stubs/Services). Both return 0 on success.
    /// </summary>
    internal static class LsaUtility
    {
        internal static long CheckRight(string accountName, string privilegeName, out bool privilegeExists)
        {
            privilegeExists = Array.IndexOf(ServiceControlManager.LsaEnumerateAccountRights(accountName), privilegeName) >= 0;
            return 0;
        }

        internal static long SetRight(string accountName, string privilegeName)
        {
            ServiceControlManager.LsaAddAccountRights(accountName, privilegeName);
            return 0;
        }
    }
}
