/*
 * Finds installed MSI products and component key paths through msi.dll, and reads file versions
 * either from installed files or from a package's File table. GetComponentPath asks the first
 * product sharing an upgrade code for the component's path, then falls back to locating the
 * component without a product. GetFileVersionFromInstalledComponentPath can then read the version
 * of that key path. Lookups that fail are logged and return null, while GetFileVersionFromMSI
 * throws when no file row matches.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Deployment.WindowsInstaller.Linq;
using Microsoft.Deployment.WindowsInstaller;

namespace SetupDialogs
{
    public static class MSIHelper
    {

        /// <summary>
        /// Mirrors the Windows Installer INSTALLSTATE values; GetComponentPath compares raw results
        /// against 3, which this enum names INSTALLSTATE_LOCAL.
        /// </summary>
        private enum InstallState
        {
            INSTALLSTATE_NOTUSED = -7, // component disabled
            INSTALLSTATE_BADCONFIG = -6,    // configuration data corrupt
            INSTALLSTATE_INCOMPLETE = -5,   // installation suspended or in progress
            INSTALLSTATE_SOURCEABSENT = -4, // unable to resolve source
            INSTALLSTATE_MOREDATA = -3, // returned buffer overflow
            INSTALLSTATE_INVALIDARG = -2,   // invalid function argument
            INSTALLSTATE_UNKNOWN = -1,  // unrecognized product or feature
            INSTALLSTATE_BROKEN = 0,    // broken
            INSTALLSTATE_ADVERTISED = 1,    // advertised feature
            INSTALLSTATE_REMOVED = 1,   // component being removed (action state, not settable)
            INSTALLSTATE_ABSENT = 2,    // uninstalled (or action state absent but clients remain)
            INSTALLSTATE_LOCAL = 3, // installed on local drive
            INSTALLSTATE_SOURCE = 4,    // run from source, CD or net
            INSTALLSTATE_DEFAULT = 5    // use default, local or source 
        }

        [DllImport("msi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern UInt32 MsiEnumRelatedProducts(
            string strUpgradeCode,
            int reserved,
            int iIndex,
            StringBuilder sbProductCode
        );

        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern uint MsiGetComponentPath(
           string szProduct,
           string szComponent,
           [Out] StringBuilder lpPathBuf,
           ref uint pcchBuf);
        
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern uint MsiLocateComponent(
             string szComponent,
            [Out] StringBuilder lpPathBuf,
             ref uint pcchBuf);


        [DllImport("msi.dll", CharSet = CharSet.Auto)]
        private static extern int MsiGetFileVersion(
            string szFilePath,
           StringBuilder lpVersionBuf,
            ref Int32 pcchVersionBuf,
           StringBuilder lpLangBuf,
           ref Int32 pcchLangBuf);

        /// <summary>
        /// Calls MsiEnumRelatedProducts with index 0, 1, 2 and so on until it returns anything but
        /// 0, so an unknown upgrade code yields an empty list.
        /// </summary>
        public static List<string> GetInstalledProductCodeList(string sUpgradeCode)
        {
            // 39 characters hold a braced 38-character product code GUID plus its terminating
            // null.
            StringBuilder sbProductCode = new StringBuilder(39);
            List<string> productcodelist = new List<string>();
            int index = 0;
            while(MsiEnumRelatedProducts(sUpgradeCode, 0, index, sbProductCode) == (uint)0)
            {
                productcodelist.Add(sbProductCode.ToString());
                index++;
            }
            return productcodelist;
        }

        /// <summary>
        /// Returns a path only when Windows Installer reports the component installed locally
        /// (result 3); any other state, such as run-from-source or absent, moves on to the next
        /// attempt and finally to a logged null. The context string is used only in that log line,
        /// and any exception is rewrapped with the upgrade code and component.
        /// </summary>
        public static string GetComponentPath(string sUpgradeCode, string sComponentGuid, string context)
        {
            try
            {
                List<string> productcodelist = GetInstalledProductCodeList(sUpgradeCode);
                 StringBuilder sbInstallPath = new StringBuilder(500);
                UInt32 length = 500;

                if ((productcodelist != null) && (productcodelist.Count > 0))
                {
                    // Only the first related product is asked; other products sharing the upgrade
                    // code are not tried here.
                    if ((uint)3 == MsiGetComponentPath(productcodelist[0], sComponentGuid, sbInstallPath, ref length))
                    {
                        return sbInstallPath.ToString();
                    }

                    //the following addition allows solution pack uninstalls to succeed.
                    length = 500;
					// The length was reset just above because MsiGetComponentPath overwrites it
					// with the length it wrote; MsiLocateComponent needs no product code.
					if ((uint)3 == MsiLocateComponent(sComponentGuid, sbInstallPath, ref length))
					{
						return sbInstallPath.ToString();
					}
                }
				else if ((uint)3 == MsiLocateComponent(sComponentGuid, sbInstallPath, ref length))
				{
						return sbInstallPath.ToString();
				}

				// The product code is logged as "NULL" when no related product was found.
				Logger.LogMessage(String.Format("Failed to get keypath for component: {0}, product code: {1}, context: {2}",
                    sComponentGuid, (((productcodelist != null) && (productcodelist.Count > 0)) ? productcodelist[0] : "NULL"), context));
				
                return null;
            }
            catch (Exception ex)
            {
                throw new System.Exception(String.Format("GetComponentPath failed for UpgradeCode: {0}, Component: {1}", sUpgradeCode, sComponentGuid), ex);
            }
        }

        public static Version GetFileVersionFromInstalledComponentPath(string sPath)
        {
            StringBuilder versionBuffer = new StringBuilder(50); Int32 versionBufferSize = 50;
            StringBuilder languageBuffer = new StringBuilder(50); Int32 languageBufferSize = 50;

            int mStatus = MsiGetFileVersion(sPath, versionBuffer,
                    ref versionBufferSize, languageBuffer, ref languageBufferSize);

            if (mStatus == 0)
            {
                return new Version(versionBuffer.ToString());
            }
            Logger.LogMessage(String.Format("Error {0}. MsiGetFileVersion failed to get file version for keypath {1}", mStatus, sPath));
            return null;
        }

        /// <summary>
        /// File table names may hold "short|long" forms, so "APPSVC~1.DLL|AppService.dll" gives
        /// "AppService.dll"; a value without a pipe is returned whole.
        /// </summary>
        private static String GetFileNameFromFileNameRecord(String sRecord)
        {
            String[] subs = sRecord.Split('|');
            if (subs.Length == 1)
            {
                return subs[0];
            }
            else
            {
                //first substring is name before the pipe, second name is after
                return subs[1];
            }
        }

        /// <summary>
        /// Opens the package read-only and returns the Version column of the first File row whose
        /// long name matches FileName, ignoring case.
        /// </summary>
        public static Version GetFileVersionFromMSI(string DatabaseName, string FileName)
        {
 
            using (QDatabase database = new QDatabase(DatabaseName, DatabaseOpenMode.ReadOnly))
            {
               
                using (View view = database.OpenView(database.Tables["File"].SqlSelectString))
                {
                    view.Execute();

                    foreach (Record record in view)
                    {
                        // Each Record is disposed once checked, including the matching one
                        // returned early.
                        using (record)
                        {
                            if (String.Compare(MSIHelper.GetFileNameFromFileNameRecord(record.GetString("FileName")), FileName, true) == 0)
                            {
                                return new Version(record.GetString("Version"));
                            }
                        }
                    }
                }

            }
            throw new System.Exception(String.Format("Failed to get file version for {0} in {1}", FileName, DatabaseName));
        }
    
        }
    }
