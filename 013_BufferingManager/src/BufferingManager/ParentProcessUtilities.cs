using System;
using System.Diagnostics;
using System.Management;

namespace OSIsoft
{
    /// <summary>
    /// The process that started this one (the buffering manager changes its defaults for some
    /// callers).
    /// </summary>
    internal static class ParentProcessUtilities
    {
        /// <summary>
        /// The parent of the current process, or null when it has ended.
        /// </summary>
        internal static Process GetParentProcess()
        {
            using (Process current = Process.GetCurrentProcess())
            using (var searcher = new ManagementObjectSearcher(string.Format("SELECT ParentProcessId FROM Win32_Process WHERE ProcessId = {0}", current.Id)))
            {
                foreach (ManagementObject process in searcher.Get())
                {
                    try
                    {
                        return Process.GetProcessById(Convert.ToInt32(process["ParentProcessId"]));
                    }
                    catch (ArgumentException)
                    {
                        return null;
                    }
                }
            }
            return null;
        }
    }
}
