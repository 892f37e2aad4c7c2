using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Collections.Specialized;
using AFExplorer.Properties;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.AFExplorer;

namespace AFExplorer
{
    /// <summary>
    /// This class services all the plug-in needs in function capacity.
    /// The Plugin services will handle all legacy plugins as well as task oriented
    /// plugins and any random plugins that are incoming.
    /// </summary>
    public static class PluginServices
    {
        /// <summary>
        /// LegacyPlugInInfo structure holds legacy plugin information including the filename
        /// and checksums for trusted plugins. For example, AFPlugInMyPI.dll
        /// and AFPlugInNotifications.dll. These plugins no longer exist in AF 2.x.
        /// </summary>
        private struct LegacyPlugInInfo
        {
            public string FileName;
            public List<byte[]> CheckSums;

            public LegacyPlugInInfo(string fileName, List<byte[]> checkSums)
            {
                this.FileName = fileName;
                this.CheckSums = checkSums;
            }
        }

        /// <summary>
        /// AvailablePlugin structure stores a discovered plug-in.
        /// </summary>
        internal struct AvailablePlugin
        {
            /// <summary>
            /// Path to plugin assembly.
            /// </summary>
            public string       AssemblyPath;

            /// <summary>
            /// Plugin class (e.g. DataLoaderPlugIn)
            /// </summary>
            public string       ClassName;

            /// <summary>
            /// Plugin version (e.g. 2.9.7.406)
            /// </summary>
            public string       Version;

            /// <summary>
            /// Displayed plugin name (e.g. AF Data Loader)
            /// </summary>
            public string       PluginName;

            /// <summary>
            /// An image displayed with the plugin name (optional)
            /// </summary>
            public Image        PlugInImage;

            /// <summary>
            /// Store time for assembly load, this is used for profiling during start up.
            /// </summary>
            public TimeSpan     AssemblyLoadTime;
        }

        private static AFExplorerPlugIn activePlugIn=null;

        /// <summary>
        /// A List of all plugins which have been discovered.
        /// When the app is first initialized, this list is populated during plugin discovery.
        /// </summary>
        private static List<AvailablePlugin> plugins = null;

        /// <summary>
        /// Hidden types that are not meant to be displayed.
        /// </summary>
        private static StringCollection hiddenTypes=null;

        /// <summary>
        /// An array of trusted legacy plugins and their checksums.
        /// </summary>
        private static LegacyPlugInInfo[] trustedLegacyPlugIns = new LegacyPlugInInfo[]
        {
            new LegacyPlugInInfo("AFPlugInNotifications.dll",
                new List<byte[]>
                {
                    new byte[] {57,52,246,242,250,238,243,62,81,214,143,59,157,161,194,102,248,209,30,
                        228,106,230,186,90,121,120,15,47,7,74,209,228},
                    new byte[] {90,194,0,148,47,121,145,249,22,82,67,240,60,83,203,224,144,28,70,221,
                        40,62,217,224,185,8,44,192,20,207,142,59},
                    new byte[] {108,131,96,92,54,172,168,30,233,157,40,196,239,84,67,147,74,8,246,189,
                        83,200,205,61,21,96,128,0,70,242,36,242},
                    new byte[] {164,202,189,248,149,121,36,156,144,99,233,138,126,80,230,254,155,73,45,
                        195,43,237,237,119,105,81,126,38,128,148,124,252},
                    new byte[] {176,240,244,225,201,154,26,1,80,179,80,238,152,53,107,249,143,82,150,20,
                        156,90,206,68,79,79,71,27,26,85,73,250}
                }),
            new LegacyPlugInInfo("AFPlugInMyPI.dll",
                new List<byte[]>
                {
                    new byte[] {98,236,87,109,93,231,108,14,211,190,54,184,36,193,93,11,204,53,254,184,114,221,49,
                        33,15,24,5,25,253,5,201,62},
                    new byte[] {115,46,179,220,144,129,146,155,122,12,120,231,117,213,104,71,5,112,147,98,214,63,
                        134,17,99,226,67,230,15,24,243,42},
                    new byte[] {185,185,221,54,191,127,88,78,217,23,171,41,240,76,80,178,250,172,94,101,18,195,57,
                        97,12,216,238,215,78,25,215,243},
                    new byte[] {55,210,94,12,249,126,111,83,150,36,54,84,97,8,92,44,69,121,34,69,143,167,129,180,118,
                        71,125,173,95,177,37,127},
                    new byte[] {157,239,188,33,245,84,83,224,187,116,144,62,168,246,176,160,127,185,40,34,42,109,91,
                        3,68,123,89,253,75,167,6,121}
                })
        };


        /// <summary>
        /// Perform plugin scanning, for all valid plugins in the specified directory.
        /// </summary>
        /// <param name="strPath">Path to scan, usually the application's path.</param>
        /// <param name="boolVerbose">Whether or not to output diagnostic spew during the scan</param>
        /// <returns>A list of all discovered plugins</returns>
        internal static List<AvailablePlugin> FindPlugins(string strPath, bool boolVerbose)
        {
            // Each scan replaces both lists, so earlier results are dropped. ExamineAssembly fills
            // these lists and needs them to be non-null.
            plugins = new List<AvailablePlugin>();
            hiddenTypes = new StringCollection();

            string[] pluginFiles = null;
            // Search the assemblies on the search path for automaton plugins
            if (boolVerbose)
                Trace.WriteLine("Searching local directory for .DLL files.");
            pluginFiles = Directory.GetFileSystemEntries(strPath, "AFPlugIn*.dll");
            // VerifyAssemblies calls back into ExamineAssembly and CheckLegacyPlugIns for the
            // files it handles.
            AFViewControl.VerifyAssemblies(boolVerbose, new List<string>(pluginFiles),
                new AFViewControl.ExamineAssemblyDelegate(ExamineAssembly),
                new AFViewControl.CheckLegacyPlugInsDelegate(CheckLegacyPlugIns));

            if (boolVerbose)
                Trace.WriteLine("Returning all plug-ins found to the host.");
            if (hiddenTypes.Count > 0)
            {
                // remove any plugins which are hiding - cross references
                for (int i = 0; i < hiddenTypes.Count; i++)
                {
                    string sHide = hiddenTypes[i];
                    for (int j = 0; j < plugins.Count; j++)
                    {
                        // Each hidden class removes at most one plugin. The matched hidden name is
                        // also removed, and i is stepped back so the entry that shifts into its
                        // slot is not skipped.
                        if (string.Equals(sHide, plugins[j].ClassName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            plugins.RemoveAt(j);
                            hiddenTypes.RemoveAt(i);
                            i--;    // new first one
                            break;
                        }
                    }
                }
            }

            // If the PISDK x86 is not available, remove both new and old PIaNO Explorer plug ins.
            if (!PISDKx86Available)
            {
                // i is decremented after each removal so the next element is not skipped.
                for (int i = 0; i < plugins.Count; i++) // Can't use a foreach loop because we're removing from the list mid-loop
                {
                    var plugin = plugins[i];
                    if (plugin.PluginName.Equals("MyPIANOExplorerPlugIn") // 1.x
                        || plugin.PluginName.Equals("PIANOExplorerPlugIn")) // 3.x
                    {
                        FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(plugin.AssemblyPath);

                        // The file's major version must be at most 2.
                        if (fileVersion.FileMajorPart <= 2) // 1.x and 2.x (Wax) versions
                        {
                            if (boolVerbose)
                                Trace.WriteLine("Removing plugin due to not having pisdk: " + plugin.PluginName);
                            plugins.RemoveAt(i);
                            i--;
                        }
                    }
                }
            }

            // no plugins no plugin manager
            if (plugins.Count <= 0)
                plugins = null;
            if (hiddenTypes.Count <= 0)
                hiddenTypes = null;

            // We somehow have both sets of templates... remove the one we cannot use.
            AvailablePlugin? availablePluginTemplates = null;
            AvailablePlugin? availablePluginTemplatesx86 = null;
            for (int i = 0; plugins != null && i < plugins.Count; ++i)
            {
                // Stops scanning once both template plugins have been found.
                if ((null != availablePluginTemplates) && (null != availablePluginTemplatesx86))
                {
                    break;
                }

                if (plugins[i].PluginName.Equals(Properties.NonTranslatable.TITLE_ContactsPluginName)) // Do not translate
                {
                    if (plugins[i].AssemblyPath.IndexOf(Properties.NonTranslatable.ContactsPlugInAssemblyPathPart_1x, StringComparison.OrdinalIgnoreCase) >= 0) // Do not translate
                    {
                        availablePluginTemplates = plugins[i];
                    }
                    else if (plugins[i].AssemblyPath.IndexOf(Properties.NonTranslatable.ContactsPlugInAssemblyPathPart_2x, StringComparison.OrdinalIgnoreCase) >= 0) // Do not translate
                    {
                        availablePluginTemplatesx86 = plugins[i];
                    }
                }
            }

            // In a 64-bit process the first template is always dropped. In a 32-bit process the
            // second one is dropped only when both are present.
            if (AFHelper.Is64BitProcess)
            {
                // 64 bit process - discard the 32 bit one that we do not use.
                if (null != availablePluginTemplates)
                {
                    // Remove on a struct list matches by value equality of all fields, which
                    // removes the first equal entry.
                    plugins.Remove((AvailablePlugin)availablePluginTemplates);
                }
            }
            else
            {
                // Win 32 process - discard the 64 bit one that we do not use.
                if (null != availablePluginTemplates && null != availablePluginTemplatesx86)
                {
                    plugins.Remove((AvailablePlugin)availablePluginTemplatesx86);
                }
            }

            return plugins;
        }

        /// <summary>
        /// Compute the Checksum on a file.  Generally used to for checksums
        /// on legacy plugins.
        /// </summary>
        /// <param name="fileName">
        /// Name of file being examined.
        /// </param>
        /// <returns>
        /// The SHA256 Hash.
        /// </returns>
        private static byte[] GetChecksum(string fileName)
        {
            // The file is hashed with SHA-256, giving 32 bytes to compare against the stored
            // checksums.
            using (FileStream fs = File.OpenRead(fileName))
            {
                SHA256Managed sha = new SHA256Managed();
                return sha.ComputeHash(fs);
            }
        }

        /// <summary>
        /// Check legacy plugins to verify they are indeed trusted.
        /// </summary>
        /// <param name="fileName">
        /// Name of legacy plugin assembly.
        /// </param>
        /// <exception cref="System.IO.FileLoadException">
        /// Checksum doesn't match.
        /// </exception>
        private static void CheckLegacyPlugIns(string fileName)
        {
            bool blnCheck = false;
            foreach (LegacyPlugInInfo lpi in trustedLegacyPlugIns)
            {
                // The name is matched as a case-insensitive suffix of the full path.
                if (fileName.EndsWith(lpi.FileName,
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    byte[] cs1 = GetChecksum(fileName);
                    foreach (byte[] cs2 in lpi.CheckSums)
                    {
                        if (cs1.Length == cs2.Length)
                        {
                            blnCheck = true;
                            for (int i = 0; i < cs1.Length; i++)
                            {
                                if (cs1[i] != cs2[i])
                                {
                                    blnCheck = false;
                                    break;
                                }
                            }
                        }
                        // blnCheck keeps its value from one checksum to the next, so it must be
                        // reset by the length check before each comparison.
                        if (blnCheck)
                            break;
                    }
                    // Only the first matching file-name entry is checked.
                    break;
                }
            }
            if (!blnCheck)
                throw new FileLoadException(Resources.ERR_VerifySignatureFailed,
                    fileName);
        }


        /// <summary>
        /// Examines the assembly.
        /// </summary>
        /// <param name="objDLL">The obj DLL.</param>
        private static void ExamineAssembly(
            Assembly objDLL,
            DateTime startTime,
            bool boolVerbose)
        {
            // GetTypes throws ReflectionTypeLoadException if any type cannot be loaded, and that
            // exception leaves this method.
            Type[] types = objDLL.GetTypes();
            foreach (Type t in types)
            {
                // this is for hidden types in the assembly
                if (!t.IsAbstract)
                {
                    if (t.IsSubclassOf(typeof(AFExplorerPlugIn))
                        || t.IsSubclassOf(typeof(AFNavigatorPlugIn))
                        || t.IsSubclassOf(typeof(AFPalettePlugIn))
                        )
                    {
                        object[] attributes = t.GetCustomAttributes(typeof(AFHidesAttribute), false);
                        if (attributes != null && attributes.Length > 0)
                        {
                            AFHidesAttribute aha = (AFHidesAttribute)attributes[0];
                            // Only the first AFHidesAttribute is used. Hiding applies to explorer,
                            // navigator and palette plugins, but only explorer plugins are listed.
                            hiddenTypes.Add(aha.HidesType);
                        }
                    }
                }
                // disregard Abstract classes
                if (t.IsPublic && !t.IsAbstract
                    // AFExplorerPlugIn is the only subclass which can show up in the plugin manager (and the admin plugins).
                    // The navigator plugins and palette plugins are not shown in the plugin list.
                    && (t.IsSubclassOf(typeof(AFExplorerPlugIn))
                    ))
                {
                    AvailablePlugin ap;
                    // create an available plugin
                    ap = new AvailablePlugin();
                    ap.AssemblyPath = objDLL.Location;
                    ap.ClassName = t.FullName;
                    AssemblyName an = objDLL.GetName();
                    Version version = an.Version;
                    ap.Version = version.ToString();
                    if (boolVerbose)
                        Trace.WriteLine("Found plug-in " + an.Name + " version " + version.ToString() + " type " + t.FullName);

                    try
                    {
                        object[] attributes = t.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                        // try to get resources first, if localized info not found, get the default
                        if (attributes != null && attributes.Length > 0)
                        {
                            System.ComponentModel.DescriptionAttribute da = (System.ComponentModel.DescriptionAttribute)attributes[0];
                            // If reading the attribute throws, PluginName stays null.
                            ap.PluginName = da.Description;
                        }
                        else
                        {
                            ap.PluginName = t.Name;
                        }
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        // Get the icon for this plugin any appropriate size
                        // .Net has the concept of a size embedded in the associated resource
                        // to be used for toolboxes with limited space.
                        object[] attributes = t.GetCustomAttributes(typeof(System.Drawing.ToolboxBitmapAttribute), true);
                        if (attributes != null && attributes.Length > 0)
                        {
                            var tba = attributes[0] as ToolboxBitmapAttribute;
                            if (tba != null)
                            {
                                ap.PlugInImage = tba.GetImage(t);
                            }
                        }
                    }
                    catch (Exception) {}

                    // Time to find this assembly
                    ap.AssemblyLoadTime = new TimeSpan(DateTime.UtcNow.Ticks - startTime.Ticks);
                    startTime = DateTime.UtcNow;

                    // save it to the list of plugins, but verify for duplicates sake
                    bool blnAddIt = false;
                    foreach (var availablePlugin in plugins)
                    {
                        // Plugins are de-duplicated by display name, and the first one found wins.
                        blnAddIt = availablePlugin.PluginName == ap.PluginName;
                        if (blnAddIt)
                            break;
                    }
                    if (!blnAddIt)
                    {
                        plugins.Add(ap);
                    }
                }
            }
        }


        /// <summary>
        /// Creates an instance of the plugin to pass off to the caller.
        /// </summary>
        internal static AFExplorerPlugIn CreateInstance(
            AvailablePlugin plugin)
        {
            AFExplorerPlugIn obj = null;
            try
            {
                // Any load or construction failure returns null. An instance that is not an
                // AFExplorerPlugIn also yields null.
                obj = ((Assembly.LoadFrom(plugin.AssemblyPath))
                        .CreateInstance(plugin.ClassName)) as AFExplorerPlugIn;
                if (hiddenTypes!=null && obj!=null)
                {
                    obj.HiddenTypes = hiddenTypes;
                }
            }
            catch (Exception)
            {
                return null;
            }
            return obj;
        }

        #region Public properties

        /// <summary>
        /// Gets or sets the active plugin.
        /// </summary>
        /// <value>The active plugin.</value>
        public static AFExplorerPlugIn ActivePlugIn
        {
            get
            {
                return activePlugIn;
            }
            set
            {
                activePlugIn=value;
            }
        }

        /// <summary>
        /// Gets the plug ins.
        /// </summary>
        /// <value>The plug ins.</value>
        internal static List<AvailablePlugin> PlugIns
        {
            get
            {
                return plugins;
            }
        }

        /// <summary>
        /// Gets the hidden types.
        /// </summary>
        /// <value>The hidden types.</value>
        public static StringCollection HiddenTypes
        {
            get
            {
                return hiddenTypes;
            }
        }

        #endregion

        /// <summary>
        /// Any registry error counts as available, because of the final return true.
        /// </summary>
        public static bool PISDKx86Available
        {
            get
            {
                try
                {
                    using (RegistryKey rk = Registry.ClassesRoot.OpenSubKey("PISDK.PISDK"))
                    {
                        if (rk == null)
                            return false;

                        using (RegistryKey rk2 = rk.OpenSubKey("CLSID"))
                        {
                            if (rk2 == null)
                                return false;

                            // On a 32-bit OS the ProgID with a CLSID subkey is enough.
                            if (!Environment.Is64BitOperatingSystem) // If 32 bit, they're installed or they're not. No more checking necessary.
                                return true;

                            // Just because the registry has PISDK.PISDK\CLSID does not mean
                            // the class is registered in the registry view of this process,
                            // so check that the CLSID entry itself exists.
                            string id = rk2.GetValue(null).ToString();

                            // The CLSID entry is checked in this process's registry view, so a
                            // 64-bit process can report a component that is registered only for
                            // 32-bit as missing.
                            using (RegistryKey rk3 = Registry.ClassesRoot.OpenSubKey(string.Format("{0}\\{1}", "CLSID", id)))
                            {
                                return rk3 != null;
                            }
                        }
                    }
                }
                catch
                {
                    // Fall through to default return value.
                }

                return true;
            }
        }
    }
}
