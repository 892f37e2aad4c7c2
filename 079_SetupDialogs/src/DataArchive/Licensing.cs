/*
 * Wraps four native functions of the piins32 library that read a license file directory, and
 * decides whether setup should ask for a new license.
 * IsNewLicenseRequiredOrRecommendedForInstallation combines the installation state, the expiration
 * query and the machine signature check. As a side effect it writes the hint for the user into
 * Help.HelpStringForLicenseFilePath. Each managed wrapper allocates fixed-size StringBuilder
 * buffers, passes their capacity to the native call, and copies the outputs into a plain struct.
 * GetLicenseInfo also stores its result in a static cache that GetLicensePointCountInfoCached
 * reads later, and the static constructor seeds that cache so an early read returns a placeholder
 * instead of throwing.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Windows;

namespace SetupDialogs.DataArchive
{
    public static class Licensing
    {
        /// <summary>
        /// Only checks that the license data file exists in the given directory; the file's content
        /// is not read or validated here.
        /// </summary>
        public static bool IsValidLicensePath(string path)
        {
            return File.Exists(Path.Combine(path, "pilicense.dat"));
        }

        /// <summary>
        /// Returns true when setup should prompt for a license file. The checks run in order and
        /// the first decisive one wins: no existing installation, then secondary node, then
        /// expiration, then machine signature. Every path that returns true after the node check
        /// also sets the help text shown beside the license path field.
        /// </summary>
        public static bool IsNewLicenseRequiredOrRecommendedForInstallation()
        {
            if (!InstallationState.IsDataArchiveInstalled())
            {
                return true;
            }

            // A secondary node never needs a new license here, so neither the expiration check nor
            // the signature check runs, and the help text is left unchanged.
            if (InstallationState.IsSecondaryNode())
            {
                return false;
            }

            string datDirectory = Directories.GetDatDirectory();

            var licenseExpirationInfo = GetLicenseExpirationInfo(datDirectory);
            // Any expiration time at all, not only one that has passed, counts as recommending a
            // new license.
            if (licenseExpirationInfo.hasExpirationTime || licenseExpirationInfo.isExpired)
            {
                if (licenseExpirationInfo.isExpired)
                {
                    Help.HelpStringForLicenseFilePath = "Your license has expired. Please browse to a new license file.";
                }
                else
                {
                    Help.HelpStringForLicenseFilePath = "Your license is set to expire. You may want to browse to a new license file.";
                }
                return true;
            }

            LicenseMachineSignatureInfo machineSignatureInfo = ValidateLicenseForMachine(datDirectory);
            // Anything short of status 0 with a 100 percent match lands here. For example, status
            // 0 with 95 current and 90 required still returns true, with the mismatch warning
            // rather than the invalid-license message.
            if (!machineSignatureInfo.IsExactMatch())
            {
                if (machineSignatureInfo.pi3StatusCode != 0)
                {
                    Help.HelpStringForLicenseFilePath = "Your license is not valid for this machine. Please browse to a new license file.";
                }
                else
                {
                    Help.HelpStringForLicenseFilePath = "There is a mismatch between your license and this machine. The PI Data Archive will fail to start if the current percent match falls below the required percent match. To reduce this risk, generate a new license using the Machine Signature File created by this setup kit.";
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Seeds m_LicensePointCountInfo with the placeholder so the nullable cache has a value
        /// from first use.
        /// </summary>
        static Licensing()
        {
            ClearLicenseInfoCache();
        }
        /// <summary>
        /// Result of the native machine signature check; pi3StatusCode is the native return value,
        /// and errorMessage is filled only when that value is nonzero.
        /// </summary>
        public struct LicenseMachineSignatureInfo
        {
            public int currentPercentMatch;
            public int requiredPercentMatch;
            public int pi3StatusCode;
            public string errorMessage;

            /// <summary>
            /// True only for status 0 together with a currentPercentMatch of exactly 100;
            /// requiredPercentMatch plays no part in the answer.
            /// </summary>
            public bool IsExactMatch()
            {
                if (pi3StatusCode != 0) return false;
                if (pi3StatusCode == 0 && currentPercentMatch != 100) return false;
                return true;
            }
        }
        public struct LicenseExpirationInfo
        {
            public bool hasExpirationTime;
            public bool isExpired;
            public string expirationTimeString;
        }
        public struct LicenseInfo
        {
            public int maximumPointCount;
            public string maximumPointCountFormatted;
            public int pi3StatusCode;
            public string errorMessage;
            public long installationID;
        }
        public struct MachineSignatureFileCreationResult
        {
            public int pistatus;
            public string errorMessage;
        }

        /// <summary>
        /// Last result of GetLicenseInfo, or the placeholder from ClearLicenseInfoCache; it is
        /// shared by all callers because the class is static.
        /// </summary>
        static LicenseInfo? m_LicensePointCountInfo;

        #region Native methods

        /// <summary>
        /// Each managed wrapper below passes every StringBuilder with its capacity as the matching
        /// size argument, so the native side is told how much it may write.
        /// </summary>
        [DllImport("piins32", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "GetLicenseInfo")]
        static extern int GetLicenseInfo(string licenseFileDirectory, ref int maximumPointCount, StringBuilder installationID, int sizeOfInstallationID,
            StringBuilder errorMessage, int sizeOfErrorMessage);

        [DllImport("piins32", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "GetLicenseExpirationTime")]
        static extern void GetLicenseExpirationTime(string licenseFileDirectory, ref int hasExpirationTime, ref int isExpired, StringBuilder expirationTimeString, int sizeOfExpirationTimeString);

        [DllImport("piins32", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "ValidateLicenseForMachine")]
        static extern int ValidateLicenseForMachine(string licenseFileDirectory, ref int currentPercentMatch, ref int requiredPercentMatch, StringBuilder errorMessage, int sizeOfErrorMessage);

        [DllImport("piins32", CallingConvention = CallingConvention.Cdecl,
            EntryPoint = "CreateMachineSignatureFile")]
        static extern int CreateMachineSignatureFile(string szFileName, StringBuilder errorMessage, int sizeOfErrorMessage);

        #endregion

        /// <summary>
        /// Calls the native check with a 256-character error buffer. The error text is copied out
        /// only on a nonzero status; otherwise errorMessage is an empty string.
        /// </summary>
        public static LicenseMachineSignatureInfo ValidateLicenseForMachine(string licenseFileDirectory)
        {
            int currentPercentMatch = 0;
            int requiredPercentMatch = 0;
            int sizeOfErrorMessage = 256;
            StringBuilder errorMessage = new StringBuilder(sizeOfErrorMessage);
            int pistatus = ValidateLicenseForMachine(licenseFileDirectory, ref currentPercentMatch, ref requiredPercentMatch, errorMessage, sizeOfErrorMessage);

            LicenseMachineSignatureInfo signatureInfo;
            signatureInfo.currentPercentMatch = currentPercentMatch;
            signatureInfo.requiredPercentMatch = requiredPercentMatch;
            signatureInfo.pi3StatusCode = pistatus;
            signatureInfo.errorMessage = pistatus != 0 ? errorMessage.ToString() : string.Empty;
            return signatureInfo;
        }

        /// <summary>
        /// Reads the cache without calling native code. Before any GetLicenseInfo call, or after
        /// ClearLicenseInfoCache, it returns the placeholder with status -1 and the message
        /// Uninitialized.
        /// </summary>
        public static LicenseInfo GetLicensePointCountInfoCached()
        {
            // Assumes that you've already cached the information by calling GetLicenseInfo ahead of time,
	        // in xx_after_install_commit.cs, for example.
            return m_LicensePointCountInfo.Value;
        }

        /// <summary>
        /// Queries the license limits through native code and caches the result whether or not the
        /// call succeeded.
        /// </summary>
        public static LicenseInfo GetLicenseInfo(string licenseFileDirectory)
        {
            int maximumPointCount = 0;
            int sizeOfInstallationId = 256;
            StringBuilder installationId = new StringBuilder(sizeOfInstallationId);
            int sizeOfErrorMessage = 256;
            StringBuilder errorMessage = new StringBuilder(sizeOfErrorMessage);
            int pistatus = GetLicenseInfo(licenseFileDirectory, ref maximumPointCount, installationId, sizeOfInstallationId, errorMessage, sizeOfErrorMessage);

            LicenseInfo info;
            info.pi3StatusCode = pistatus;
            // The error text is kept for every status, unlike in ValidateLicenseForMachine.
            info.errorMessage = errorMessage.ToString();
            info.maximumPointCount = maximumPointCount;
            if (pistatus == 0)
            {
                // A count of -1 is shown as Unlimited. Any other count uses the N0 format of the
                // current culture, so 12500 becomes 12,500 under an English culture.
                info.maximumPointCountFormatted = (maximumPointCount == -1) ? "Unlimited" : maximumPointCount.ToString("N0");
                try
                {
                    // The installation ID arrives as text; an empty or non-numeric string raises
                    // FormatException, which leaves the ID at 0.
                    info.installationID = Convert.ToInt64(installationId.ToString());
                }
                catch (FormatException)
                {
                    info.installationID = 0;
                }
            }
            else
            {
                info.maximumPointCountFormatted = string.Empty;
                info.installationID = 0;
            }
            // License strings are cached here. This way, after install/upgrade the check for license string
            // is not done multiple times. Instead, cached value is returned
            m_LicensePointCountInfo = info;
            return info;
        }

        /// <summary>
        /// Resets the cache to a placeholder whose status of -1 marks it as not yet loaded.
        /// </summary>
        public static void ClearLicenseInfoCache()
        {
            LicenseInfo info;
            info.pi3StatusCode = -1;
            info.errorMessage = "Uninitialized";
            info.maximumPointCount = 0;
            info.maximumPointCountFormatted = string.Empty;
            info.installationID = 0;
            m_LicensePointCountInfo = info;
        }

        /// <summary>
        /// The native function returns no status, so the two flags and the string hold whatever it
        /// wrote into them. Both flags start at 0 and read as false if left untouched.
        /// </summary>
        public static LicenseExpirationInfo GetLicenseExpirationInfo(string licenseFileDirectory)
        {
            int hasExpirationTime = 0;
            int isExpired = 0;
            int sizeOfExpirationTimeString = 256;
            StringBuilder expirationTimeString = new StringBuilder(sizeOfExpirationTimeString);
            GetLicenseExpirationTime(licenseFileDirectory, ref hasExpirationTime, ref isExpired, expirationTimeString, sizeOfExpirationTimeString);

            LicenseExpirationInfo info;

            // Any nonzero integer from native code counts as true.
            var b1 = (hasExpirationTime != 0)
               ? true
               : false;
            info.hasExpirationTime = b1;

            var b2 = (isExpired != 0)
                ? true
                : false;
            info.isExpired = b2;

            info.expirationTimeString = expirationTimeString.ToString();
            return info;
        }
        /// <summary>
        /// Asks native code to write a machine signature file at path; pistatus and the error text
        /// are returned as they came, with no check here.
        /// </summary>
        public static MachineSignatureFileCreationResult CreateMachineSignatureFile(string path)
        {
            int sizeOfErrorMessage = 256;
            StringBuilder errorMessage = new StringBuilder(sizeOfErrorMessage);
            int pistatus = CreateMachineSignatureFile(path, errorMessage, sizeOfErrorMessage);

            MachineSignatureFileCreationResult result;
            result.pistatus = pistatus;
            result.errorMessage = errorMessage.ToString();
            return result;
        }
    }
}
