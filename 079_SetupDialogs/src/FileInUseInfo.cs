/*
 * Holds display details for a process that has a file open: the process's executable path, a
 * readable description, and the path of the file in use. The description comes from the main
 * module's version info, falling back to the product name and then to the executable path.
 * Unreadable process details are logged, not thrown.
 */
using System.Diagnostics;

namespace SetupDialogs
{
    public struct FileInUseInfo
    {
        public string FileNameOfProcessHoldingFileInUse;
        public string FileDescription;
        public string FileInUseFullPath;

        public FileInUseInfo(Process p, string dllinuse_fullpath)
        {
            var fd = string.Empty;
            // Stays 0 until p.Id succeeds, so a failure there logs process 0.
            var pid = 0;

            try
            {
                pid = p.Id;
                fd = p.MainModule.FileVersionInfo.FileDescription;

                if (string.IsNullOrEmpty(fd))
                {
                    fd = p.MainModule.FileVersionInfo.ProductName.ToString();
                }
            }
            catch(System.Exception exception)
            {
                Logger.LogException(exception, "Failed to get display name for process {0}", pid);
            }

            FileDescription = fd;

            // This placeholder is kept when MainModule cannot be read, and in that case it also
            // becomes the description.
            FileNameOfProcessHoldingFileInUse = "FileNameError";
            try
            {
                FileNameOfProcessHoldingFileInUse = p.MainModule.FileName;
            }
            catch (System.Exception exception)
            {
                Logger.LogException(exception, "Failed to get FileNameOfProcessHoldingFileInUse for process {0}", pid);
            }

            FileInUseFullPath = dllinuse_fullpath;

            // Tests the local fd rather than the field, and runs only after the executable name is
            // known, so the fallback can use that name.
            if (string.IsNullOrEmpty(fd))
            {
                FileDescription = FileNameOfProcessHoldingFileInUse;
            }
        }
    }
}
