using System;
using NLog;
using OSIsoft.AF;
using OSIsoft.AF.Data;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;

namespace OSIsoft.PINotifications.Formatting
{
    /// <summary>
    /// Contains helper methods for interfacing with AF
    /// </summary>
    internal static class AFHelper
    {
        /// <summary>
        /// Returns whether or not the pi system version supports the passed in minimum version parameter
        /// </summary>
        /// <param name="system">PI System to check on if it is the minimum required version</param>
        /// <param name="minimumVersion">The minimum required version</param>
        /// <returns>true if OK to use new version functionality, else false</returns>
        internal static bool PISystemVersionIsMinimum(PISystem system, Version minimumVersion)
        {
            if (system != null && minimumVersion != null)
            {
                string serverVersion = system.ServerVersion;
                // Only the text before the first space is parsed: "2.10.5.9050 SP1" compares as
                // 2.10.5.9050. A version that cannot be parsed throws instead of returning false.
                var spaceIndex = serverVersion.IndexOf(' ');
                if (spaceIndex > 0)
                {
                    serverVersion = serverVersion.Substring(0, spaceIndex);
                }
                return (new Version(serverVersion) >= minimumVersion);
            }
            return false;
        }

        /// <summary>
        /// Disallow updates to the element or attribute if it is checked out to another user
        /// </summary>
        /// <param name="obj">The AFElement or AFAttribute</param>
        internal static bool IsCheckedOutToAnotherUser(AFObject obj)
        {
            // An object that does not support check-out is never reported as blocked.
            if (!(obj is IAFTransactable))
            {
                return false;
            }

            var transactable = ((IAFTransactable)obj);
            // With no check-out information the object counts as free to edit.
            if (transactable.CheckOutInfo == null || transactable.CheckOutInfo.IsCheckedOutToMe)
            {
                // Not checked out by another user
                return false;
            }

            // Found the element checked out by another user
            return true;
        }

        /// <summary>
        /// Disallow updates if security does not allow for Write or Admin
        /// </summary>
        /// <param name="obj">AFObject</param>
        internal static bool IsSecurityReadOnly(AFObject obj)
        {
            // An object with no security information is treated as writable.
            if (!(obj is IAFSecurable))
            {
                return false;
            }

            var securableObject = ((IAFSecurable)obj);
            if (!securableObject.Security.CanWrite)
            {
                return true;
            }

            // Write or Admin privilege
            return false;
        }
    }
}
