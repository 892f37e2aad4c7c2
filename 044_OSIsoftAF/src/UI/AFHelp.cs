using System;
using System.Linq;
using System.IO;
using Microsoft.Win32;
using System.Threading;
using System.Globalization;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Locates the client help file and displays it through the HTML help system.
    /// </summary>    
    internal static class AFHelp
    {
        // Constants used with HtmlHelp API

        /// <summary>
        /// See http://msdn2.microsoft.com/library/aa753281.aspx for command definition.
        /// </summary>
        const int HH_DISPLAY_TOPIC = 0x0000;
        /// <summary>
        /// See http://msdn2.microsoft.com/library/aa753283.aspx for command definition.
        /// </summary>
        const int HH_DISPLAY_TOC = 0x0001;
        /// <summary>
        /// See http://msdn2.microsoft.com/library/aa753285.aspx for command definition.
        /// </summary>
        const int HH_DISPLAY_INDEX = 0x0002;
        /// <summary>
        /// See http://msdn2.microsoft.com/library/aa753286.aspx for command definition.
        /// </summary>
        const int HH_DISPLAY_SEARCH = 0x0003;
        /// <summary>
        /// See http://msdn2.microsoft.com/library/aa753288.aspx for command definition.
        /// </summary>
        const int HH_HELP_CONTEXT = 0x000F;

        //The AF Client help file name. This must match the help file name in the AF client installer
        private const string ksHelpFile = "AF.chm";
        /// <summary>
        /// The path is cached after the first lookup. FindHelpFile never returns null, so the
        /// lookup runs only once per process.
        /// </summary>
        static string sResolvedHelpFile = null;

        // PInvokes for Html help 

        /// <summary>
        /// PInvoke for HtmlHelp string flag overloads.
        /// (See http://msdn2.microsoft.com/library/ms669985.aspx)
        /// Displays help.
        /// </summary>
        /// <param name="handle">Handle to window for any help messages.</param>
        /// <param name="file">Help file.</param>
        /// <param name="command">HtmlHelp command flag.</param>
        /// <param name="dwData">Data used based on the command flag.</param>
        /// <returns>true</returns>
        [System.Runtime.InteropServices.DllImport("hhctrl.ocx",  EntryPoint = "HtmlHelp", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        static extern bool HtmlHelp(IntPtr handle, string file, int command, string dwData);

        /// <summary>
        /// PInvoke for HtmlHelp integer flag overloads.
        /// (See http://msdn2.microsoft.com/library/ms669985.aspx)
        /// Displays help.
        /// </summary>
        /// <param name="handle">Handle to window for any help messages.</param>
        /// <param name="file">Help file.</param>
        /// <param name="command">HtmlHelp command flag.</param>
        /// <param name="dwData">Data used based on the command flag.</param>
        /// <returns>true</returns>
        [System.Runtime.InteropServices.DllImport("hhctrl.ocx", EntryPoint = "HtmlHelp", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        static extern bool HtmlHelp(IntPtr handle, string file, int command, int dwData);

        /// <summary>
        /// Return the Program files x86 folder path.  On 64-bit machines, this is "Program Files (x86)"; On 32-bit machines, this is "Program Files"
        /// </summary>
        private static string ProgramFilesX86FolderPath 
        {
            get
            {                
                // A 64-bit process reads the ProgramFiles(x86) variable, while a 32-bit process
                // gets the ProgramFiles folder, which WOW64 maps to the x86 folder.
                if(IntPtr.Size  == 8)
                {                    
                    return System.Environment.GetEnvironmentVariable("ProgramFiles(x86)");
                }
                else
                {
                    return System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                }
            }
        }

        public static string FindHelpFile(string baseFileName)
        {
            string helpFile=string.Empty;
            // Any exception during the search is swallowed, and whatever path had been chosen so
            // far is returned.
            try
            {

                //AF/PI is an x86 native application, but AF Client is not, so we may or may not be able to look in the 32-bit registry for the installation path
                string sRegistryKey;
                if (IntPtr.Size  == 8)
                {
                    // A 64-bit process must read the Wow6432Node key to see a 32-bit client's
                    // registration.
                    sRegistryKey = "Software\\Wow6432Node\\PISystem\\AF Client";
                }
                else
                {
                    sRegistryKey = "Software\\PISystem\\AF Client";
                }

                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(sRegistryKey))
                {
                    if (rk != null)
                    {
                        string sInstallationFolder = rk.GetValue("CurrentInstallationPath") as String;
                        if (!string.IsNullOrEmpty(sInstallationFolder))
                        {
                            if (Directory.Exists(sInstallationFolder))
                            {
                                // Help sits beside the install folder, not inside it. For example,
                                // an install path of C:\X\AF\Client gives C:\X\AF\Help.
                                string sVersionedFolderPath = Directory.GetParent(sInstallationFolder).FullName;
                                                            if (Directory.Exists(sVersionedFolderPath))
                                {
                                    string HelpFolder = Path.Combine(sVersionedFolderPath, "Help");
                                    if (Directory.Exists(HelpFolder))
                                    {
                                        // The locale folder uses the two-letter UI language, for
                                        // example "en" for en-US.
                                        string localeFolder = Path.Combine(HelpFolder, System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
                                        if (Directory.Exists(localeFolder))
                                        {
                                            helpFile = Path.Combine(localeFolder, baseFileName);
											//If we could not find it with the relevant locale folder we will look into the root folder. 
											//This will be helpful in case of 3rd party applications
											if (!File.Exists(helpFile))
											{
                                                helpFile = Path.Combine(HelpFolder, baseFileName);
                                            }
                                        }
                                        else
                                        {
                                            helpFile = Path.Combine(HelpFolder, baseFileName);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //If for whatever reason the above didn't find it, we will try to look in the standard install location
                if (string.IsNullOrEmpty(helpFile) || !File.Exists(helpFile))
                {
                    String programFolderX86 = ProgramFilesX86FolderPath;
                    if (!string.IsNullOrEmpty(programFolderX86) && Directory.Exists(programFolderX86))
                    {
                        string sAFProductFolder = Path.Combine(programFolderX86, "PIPC");
                        if (Directory.Exists(sAFProductFolder))
                        {
                            string HelpFolder = Path.Combine(sAFProductFolder, "Help");
                            if (Directory.Exists(HelpFolder))
                            {
                                string localeFolder = Path.Combine(HelpFolder, System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);
                                if (Directory.Exists(localeFolder))
                                {
                                    helpFile = Path.Combine(localeFolder, baseFileName);
                                    //If we could not find it with the relevant locale folder we will look into the root folder. 
                                    //This will be helpful in case of 3rd party applications
                                    if (!File.Exists(helpFile))
                                    {
                                        helpFile = Path.Combine(HelpFolder, baseFileName);
                                    }
                                }
                                else
                                {
                                    helpFile = Path.Combine(HelpFolder, baseFileName);
                                }
                            }
                        }
                    }
                }

                //If for whatever reason the above didn't find it, we will try to look in a relative folder
                if (string.IsNullOrEmpty(helpFile) || !File.Exists(helpFile))
                {
                    // This relative path resolves against the current working directory, not the
                    // assembly's folder.
                    helpFile = @"..\Help\" + baseFileName;
                }

                //We will attempt launching help file by FileName only if we still could not determine the help file path.
                //This is useful in case of 3rd party applications.
                if (string.IsNullOrEmpty(helpFile) || !File.Exists(helpFile))
                {                    
                    // As a last resort only the bare file name is used. Having no backslash, it
                    // sends ShowHelpTopic down the repeated-call path.
                    helpFile = baseFileName;                   
                }
            }
            catch
            {                
            }

            return helpFile;
        }


        /// <summary>
        /// The assigned help URL/file for help events
        /// </summary>
        public static string HelpFile
        {
            get
            {
                //If we haven't found the help file yet, attempt to find it
                if (sResolvedHelpFile == null)
                {
                    sResolvedHelpFile = FindHelpFile(ksHelpFile);
                }                    
                return sResolvedHelpFile;
            }
        }


        /// <summary>
        /// Shows the help file's table of contents.
        /// </summary>
        public static void ShowHelpToc()
        {
            ShowHelpToc(HelpFile);
        }

        /// <summary>
        /// Shows the specified URL using the HTML help system.
        /// </summary>
        /// <param name="url">The URL to show.</param>
        public static void ShowHelpToc(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                url = HelpFile;
            }

            IntPtr handle = new IntPtr(0);
            HtmlHelp(handle, url, HH_DISPLAY_TOPIC, 0);
        }

        //Sometimes HtmlHelp fails showing the help topic.  There are
        //various work-arounds.
        public static void ShowHelpTopic(string topic)
        {
            ShowHelpTopic(HelpFile, topic);
        }

        /// <summary>
        /// Shows the specified URL/topic in the help file using HTML help system.
        /// </summary>
        /// <param name="url">Help file.</param>
        /// <param name="topic">Help topic.</param>
        public static void ShowHelpTopic(string url, string topic)
        {
            if (string.IsNullOrEmpty(url))
            {
                url = HelpFile;
            }

            // A url with no backslash is taken to be a bare file name that HtmlHelp must locate by
            // itself.
            if (url.IndexOf('\\') < 0)
            {
                //The url doesn't contain a '\', therefore we can assume it is just the help file name, no path.
                //This is the case when the AF help file could not be resolved from the above functions, we will call htmlHelp with just the file name,
                //and the help engine will need to launch it from the Path.

                //This case is a workaround for a HTMLHELP issue: a single call may fail to show the topic.
                //So we will do the call 4 times, with some sleeps in between with the expectation that the HtmlHelp will be launched
                //on any of those calls, and bring up our desired help topic.

                //If we ever stop shipping the AF Help file in the Client, we can get rid of this workaround code.
                IntPtr handle = new IntPtr(0);
                // The calls alternate between the bare topic and the "file::/topic" form, 100 ms
                // apart. This blocks the calling thread for about 300 ms.
                HtmlHelp(handle, HelpFile, HH_DISPLAY_TOPIC, topic);
                Thread.Sleep(100);
                HtmlHelp(handle, HelpFile, HH_DISPLAY_TOPIC, url + "::/" + topic);
                Thread.Sleep(100);
                HtmlHelp(handle, HelpFile, HH_DISPLAY_TOPIC, topic);
                Thread.Sleep(100);
                HtmlHelp(handle, HelpFile, HH_DISPLAY_TOPIC, url + "::/" + topic);
            }
            else
            {
                IntPtr handle = new IntPtr(0);
                HtmlHelp(handle, url, HH_DISPLAY_TOPIC, topic);
            }
        }

        /// <summary>
        /// Shows help for the specified context identifier.
        /// </summary>
        /// <param name="context">The context ID.</param>
        public static void ShowHelpContext(int context)
        {
            ShowHelpContext(HelpFile, context);
        }

        /// <summary>
        /// Shows help for the specified context identifier in the specified help file.
        /// </summary>
        /// <param name="url">Help file.</param>
        /// <param name="context">Help context identifier.</param>
        public static void ShowHelpContext(string url, int context)
        {
            if (string.IsNullOrEmpty(url))
            {
                url = HelpFile;
            }

            IntPtr handle = new IntPtr(0);
            // The context id goes through the integer overload, because HH_HELP_CONTEXT takes a
            // numeric dwData.
            HtmlHelp(handle, url, HH_HELP_CONTEXT, context);
        }
    }
}
