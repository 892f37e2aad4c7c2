/*
 * Wraps sizing and disk-cost functions exported by piins32 for the setup dialogs. Each cost method
 * zeroes two counters, lets the native call fill them by reference, and packs them with the
 * returned status into a DriveDiskCost. The two upgrade variants differ in whether a future
 * archive path is passed, and the new-install variant unpacks a DiskCostFactors struct. The
 * minimum and maximum archive sizes are fetched from the library once and kept in static nullable
 * fields for the rest of the process. Default data directories are built from the installation
 * path and handed to the library, which can rewrite them in place.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SetupDialogs.DataArchive
{
    public static class Costing
    {
        /// <summary>
        /// Returns the recommended total archive size
        /// </summary>
        [DllImport("piins32",
            EntryPoint = "GetRecommendedArchiveSizeInMb",
            CallingConvention = CallingConvention.Cdecl)]
        static public extern int GetRecommendedArchiveSizeInMb();

        /// <summary>
        /// Null until GetMinArchiveSizeMB first runs; later calls return this cached value without
        /// calling the library again.
        /// </summary>
        private static uint? m_MinArchiveSizeMB;
        /// <summary>
        /// Cached the same way by GetMaxHistoricalArchiveSizeMBForAvailableMemory: filled on first
        /// call, then reused.
        /// </summary>
        private static uint? m_MaxHistoricalArchiveSizeMBForAvailableMemory;

        /// <summary>
        /// Retrieves the minimum total archive size
        /// </summary>
        [DllImport("piins32",
            EntryPoint = "GetMinimumArchiveSizeMB",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 GetMinimumArchiveSizeMB();


        /// <summary>
        /// Retrieves the maximum total archive size based on available memory
        /// </summary>
        [DllImport("piins32",
            EntryPoint = "GetMaxArchiveSizeMBForAvailableMemory",
            CallingConvention = CallingConvention.Cdecl)]
        private static extern UInt32 GetMaxArchiveSizeMBForAvailableMemory();

        /// <summary>
        /// The status comes back as the return value, while the available and required megabytes
        /// are written through the ref parameters. The public wrapper below has the same name but a
        /// different parameter list.
        /// </summary>
        [DllImport("piins32",
           EntryPoint = "GetDiskCostForPath_UpgradeFrom395OrLater",
           CallingConvention = CallingConvention.Cdecl)]
        static extern int GetDiskCostForPath_UpgradeFrom395OrLater(
            string path,
            ref int availableMB,
            ref int requiredMB,
            string backupPath
        );

        /// <summary>
        /// Unlike the 395-or-later entry point, this one also takes the future archive path, placed
        /// between the counters and the backup path.
        /// </summary>
        [DllImport("piins32",
           EntryPoint = "GetDiskCostForPath_UpgradeFrom390OrEarlier",
           CallingConvention = CallingConvention.Cdecl)]
        static extern int GetDiskCostForPath_UpgradeFrom390OrEarlier(
            string path,
            ref int availableMB, 
            ref int requiredMB,
            string futureArchivePath,
            string backupPath
        );
        
        /// <summary>
        /// Arguments are marshalled by position, so the wrapper must pass the DiskCostFactors
        /// fields in exactly this order.
        /// </summary>
        [DllImport("piins32",
           EntryPoint = "GetDiskCostForPath_NewInstall",
           CallingConvention = CallingConvention.Cdecl)]
        static extern int GetDiskCostForPath_NewInstall(
            string path,
            ref int availableMB, 
            ref int requiredMB,
            int defaultArchiveSizeinMB,
            string installationPath,
            string archivePath,
            string futureArchivePath,
            string queuePath,
            bool isAutoCreateArchivesEnabled,
            int numberOfFixedArchives,
            string pihomePath,
            string pihome64Path
        );

        /// <summary>
        /// Each buffer is followed by its capacity so the native side knows how many characters it
        /// may write. The caller passes 256 for each, matching the StringBuilder capacities.
        /// </summary>
        [DllImport("piins32", 
           EntryPoint = "SetDataDirectoriesBasedOnAvailableDiskSpace",
           CallingConvention = CallingConvention.Cdecl)]
        static extern void SetDataDirectoriesBasedOnAvailableDiskSpace(
                StringBuilder historicArchiveDir,
                int sizeOfHistoricArchiveDir,
                StringBuilder futureArchiveDir,
                int sizeOfFutureArchiveDir,
                StringBuilder queueDir,
                int sizeOfQueueDir
        );

        /// <summary>
        /// Get the disk cost of upgrading to the given PI Server version.
        /// </summary>
        public static DriveDiskCost GetDiskCostForPath_UpgradeFrom395OrLater(string path, string backupPath)
        {
            // The counters start at zero because ref arguments must be definitely assigned before
            // the call.
            var availableMB = 0;
            var requiredMB = 0;
            var pistatuscode = GetDiskCostForPath_UpgradeFrom395OrLater(path, ref availableMB, ref requiredMB, backupPath);

            // The struct is declared without new. That compiles only because all three fields are
            // assigned before it is returned.
            DriveDiskCost driveCost;
            driveCost.pistatuscode = pistatuscode;
            driveCost.availableMB = availableMB;
            driveCost.requiredMB = requiredMB;
            return driveCost;
        }

        /// <summary>
        /// Get the disk cost of upgrading to the given PI Server version.
        /// </summary>
        public static DriveDiskCost GetDiskCostForPath_UpgradeFrom390OrEarlier(
                string path, 
                string futureArchivePath,
                string backupPath
        )
        {
            var availableMB = 0;
            var requiredMB = 0;
            // Same pattern as the 395-or-later wrapper, with the future archive path added.
            var pistatuscode = GetDiskCostForPath_UpgradeFrom390OrEarlier(path, ref availableMB, ref requiredMB, futureArchivePath, backupPath);

            DriveDiskCost driveCost;
            driveCost.pistatuscode = pistatuscode;
            driveCost.availableMB = availableMB;
            driveCost.requiredMB = requiredMB;
            return driveCost;
        }

        /// <summary>
        /// Get the disk cost of a new installation.
        /// </summary>
        public static DriveDiskCost GetDiskCostForDrive_NewInstall(string path, DiskCostFactors factors)
        {
            var availableMB = 0;
            var requiredMB = 0;
            // The fields of factors are spread into the positional argument list. Swapping two
            // string fields here would compile but send the wrong paths.
            var pistatuscode = GetDiskCostForPath_NewInstall(
                    path,
                    ref availableMB, 
                    ref requiredMB, 
                    factors.defaultArchiveSizeinMB,
                    factors.installationPath,
                    factors.archivePath,
                    factors.futureArchivePath,
                    factors.queuePath,
                    factors.isAutoCreateArchivesEnabled,
                    factors.numberOfFixedArchives,
                    factors.pihomePath,
                    factors.pihome64Path
            );

            DriveDiskCost driveCost;
            driveCost.pistatuscode = pistatuscode;
            driveCost.availableMB = availableMB;
            driveCost.requiredMB = requiredMB;
            return driveCost;
        }

        /// <summary>
        /// Gets the minumum supported primary archive size in MB
        /// </summary>
        /// <returns></returns>
        public static UInt32 GetMinArchiveSizeMB()
        {
            // Lazy load: the library is queried only on the first call.
            if (!m_MinArchiveSizeMB.HasValue)
            {
                // query piins32.dll in case the minimum changes
                m_MinArchiveSizeMB = GetMinimumArchiveSizeMB();
            }

            return m_MinArchiveSizeMB.Value;
        }

        public static UInt32 GetMaxHistoricalArchiveSizeMBForAvailableMemory()
        {
            // Same lazy load as the minimum. The value is captured once, so later changes in
            // available memory are not seen.
            if (!m_MaxHistoricalArchiveSizeMBForAvailableMemory.HasValue)
            {
                // query piins32.dll in case the maximum changes
                m_MaxHistoricalArchiveSizeMBForAvailableMemory = GetMaxArchiveSizeMBForAvailableMemory();
            }

            return m_MaxHistoricalArchiveSizeMBForAvailableMemory.Value;
        }

        /// <summary>
        /// Gets the default data directories to post on the summary page of the installer, based on available disk space.
        /// </summary>
        /// <returns></returns>
        public static DataDirectories GetDataDirectoriesBasedOnAvailableDiskSpace(string installationPath)
        {

            // The capacity of 256 must match the sizes passed to the native call below.
            var HistoricArchiveDir = new StringBuilder(256);
            var FutureArchiveDir = new StringBuilder(256);
            var QueueDir = new StringBuilder(256);

            // Seeds each buffer with its default under installationPath. For example, C:\PI gives
            // C:\PI\arc, C:\PI\arc\future and C:\PI\queue.
            HistoricArchiveDir.Append(Directories.GetHistoricalArchivePathFromInstallationPath(installationPath));
            FutureArchiveDir.Append(Directories.GetFutureArchivePathFromInstallationPath(installationPath));
            QueueDir.Append(Directories.GetQueuePathFromInstallationPath(installationPath));

            // Afterwards the buffers are read back as they are, whether or not the library changed
            // them.
            SetDataDirectoriesBasedOnAvailableDiskSpace(HistoricArchiveDir, 256, FutureArchiveDir, 256, QueueDir, 256);

            DataDirectories output;
            output.ArchiveDir = HistoricArchiveDir.ToString();
            output.FutureArchiveDir = FutureArchiveDir.ToString();
            output.QueueDir = QueueDir.ToString();

            return output;
        }

        public struct DataDirectories {
            public string ArchiveDir;
            public string FutureArchiveDir;
            public string QueueDir;
        }

        /// <summary>
        /// Input for GetDiskCostForDrive_NewInstall. Each field is forwarded unchanged as one
        /// native argument.
        /// </summary>
        public struct DiskCostFactors {
            public int defaultArchiveSizeinMB;
            public string archivePath;
            public string futureArchivePath;
            public string queuePath;
            public string installationPath;
            public string pihomePath;
            public string pihome64Path;
            public bool isAutoCreateArchivesEnabled;
            public int numberOfFixedArchives;
        }

        /// <summary>
        /// pistatuscode is the raw return value of the native call; nothing in this class
        /// interprets it.
        /// </summary>
        public struct DriveDiskCost {
            public int availableMB;
            public int requiredMB;
            public int pistatuscode;
        }
    
    }
}
