using System;
using System.Runtime.InteropServices;

namespace SetupDialogs.DataArchive
{
    /// <summary>
    /// Decides whether a PI Data Archive is installed, and cross-checks that once per process
    /// against the piarchss service.
    /// </summary>
    public static class InstallationState
    {
        private static bool m_IsPIServerNodeValidated;

        #region externs
        [DllImport("piins32",
            EntryPoint = "IsSecondaryNode",
            CallingConvention = CallingConvention.Cdecl)]
        public static extern bool IsSecondaryNode();
        #endregion

        public static bool IsDataArchiveInstalled()
        {
            // Use Installation Path of PI to find out, rather then pilicense.dat
            // Rationale for this is at the time this dll is called (pre install pass),
            // new pilicense.dat is not in place yet. Still have to check if license 
            // has necessary rights for the license
            if (string.IsNullOrEmpty(Directories.GetPIServerDirectoryNoBackSlash()))
            {
                // The service cross-check runs only on the first call; later calls return the
                // registry answer and never throw.
                if (m_IsPIServerNodeValidated == false)
                {
                    // Set before the check, so a call that throws is not repeated: the next call
                    // returns the registry answer instead.
                    m_IsPIServerNodeValidated = true;
                    // Missing installation path but an existing piarchss service is treated as
                    // inconsistent, not as "not installed".
                    if (ServicesHelper.ServiceExists("piarchss"))
                    {
                        throw new Exception("Failed to determine whether this is a PI Server node or a PINS node." +
                                            " The PIarchss service exists but the PI Server installation path could not be found.");
                    }
                }

                return false;
            }

            // At this point, we know Installation Path of PI is found

            // So, if PIDAS is installed and PIArchss is not installed,
            // then throw an exception
            if (m_IsPIServerNodeValidated == false)
            {
                m_IsPIServerNodeValidated = true;
                // The converse: an installation path with no piarchss service is inconsistent too.
                if (!ServicesHelper.ServiceExists("piarchss"))
                {
                    throw new Exception("Failed to determine whether this is a PI Server node or a PINS node." +
                                        " The PIarchss service does not exist but the PI Server installation path was found in the registry.");
                }
            }

            return true;
        }
    }
}
