using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The registry names, caches and Windows calls the parts of <see cref="AFHelper"/> share.
    /// </summary>
    public static partial class AFHelper
    {
        /// <summary>Key (under the UI settings) and value holding the language the user chose.</summary>
        private const string kLanguageLocationKey = "Language";
        private const string kLanguageName = "Culture";
        /// <summary>Key and value of the hexadecimal display of enumeration values.</summary>
        private const string ksEnumerationValueKey = "EnumerationValues";
        private const string ksHexadecimal = "Hexadecimal";
        /// <summary>Prefix of the settings that keep the display unit of an attribute, by attribute name.</summary>
        private const string ksDisplayUOMPrefix = "DisplayUOM_";
        /// <summary>Extended property by which a PI System Directory database is known.</summary>
        private const string sPISDGUIDKey = "PISDGUID";

        /// <summary>The culture chosen for the user interface, once read from the settings.</summary>
        private static string mCurrentCulture;
        /// <summary>The items of the ready-made time ranges combo box, built once.</summary>
        private static List<PreCannedComboBoxItem> mPreCannedTimes;
        /// <summary>The current culture with milliseconds added to its long time pattern.</summary>
        private static CultureInfo mMillisecondFormat;
        /// <summary>Whether the notifications plug-in was looked for, and whether it was found.</summary>
        private static bool mPianoChecked;
        private static bool mPianoExists;

        /// <summary>The name of the kind of the object (element, attribute, list of elements ...).</summary>
        public static string GetIdentityString(object afobject)
        {
            return GetIdentityString(GetIdentity(afobject));
        }

        #region Windows token calls (IsNotLocalAdminBecauseOfUAC)

        private enum TOKEN_ELEVATION_TYPE
        {
            TokenElevationTypeDefault = 1,
            TokenElevationTypeFull,
            TokenElevationTypeLimited,
        }

        private enum TOKEN_INFORMATION_CLASS
        {
            TokenUser = 1,
            TokenGroups,
            TokenPrivileges,
            TokenOwner,
            TokenPrimaryGroup,
            TokenDefaultDacl,
            TokenSource,
            TokenType,
            TokenImpersonationLevel,
            TokenStatistics,
            TokenRestrictedSids,
            TokenSessionId,
            TokenGroupsAndPrivileges,
            TokenSessionReference,
            TokenSandBoxInert,
            TokenAuditPolicy,
            TokenOrigin,
            TokenElevationType,
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetCurrentProcess();

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool GetTokenInformation(IntPtr tokenHandle, TOKEN_INFORMATION_CLASS tokenInformationClass, IntPtr tokenInformation, uint tokenInformationLength, out uint returnLength);

        #endregion
    }

    /// <summary>The choices of the event frame search mode combo box (texts CRI_&lt;name&gt;).</summary>
    internal enum EventFrameComboSearchValue
    {
        ByTimeRange,
        BackwardFromStartTime,
        BackwardFromEndTime,
        ForwardFromStartTime,
        ForwardFromEndTime,
    }
}
