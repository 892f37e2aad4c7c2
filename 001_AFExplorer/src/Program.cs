/*
 * Starts the explorer. Main reads command-line switches and fills any value they left empty from
 * the per-user registry key. It then picks a PI System, locates plug-ins, and either opens the
 * main form after a connect-database dialog or opens it with no database. The help switch skips
 * all of this and shows only a message box. An exception during startup is unwrapped, written to
 * the event log if possible and shown to the user. The registry helpers read and write under the
 * per-user explorer key and swallow every exception, so no failure reaches their callers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Reflection;

using Microsoft.Win32;

using OSIsoft.I18N;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.PropertyPage;

namespace AFExplorer
{
    static class Program
    {
        /// <summary>
        /// Passed as the second argument of both PluginServices.FindPlugins calls; nothing in this
        /// class changes it.
        /// </summary>
        static bool verbose = true;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Both calls must come before any window is created, because
            // SetCompatibleTextRenderingDefault throws InvalidOperationException once a window
            // exists. That is why they precede the help box and the dialogs.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            AFHelper.FixWpfDpiBug();

            bool bLoadDatabase = true;
            string strPISystem = "";
            string strDatabase = "";
            string strNavigator = "";
            string strPath = "";
            string strSelection = "";
            string strView = "";
            bool showHelp = false;
            // ReadCommandLineArgs assigns every out value, so the initial values above are always
            // replaced. Its result is true when at least one switch was recognized, and it later
            // decides whether the connect dialog checks for elevation.
            bool bArgsProcessed = ReadCommandLineArgs( out bLoadDatabase, out strPISystem, out strDatabase, out strNavigator, out strPath, out strSelection, out strView, out showHelp );

            if (showHelp)
            {
                // if user has requested help, then get out.
                Assembly curAssembly = Assembly.GetExecutingAssembly();
                AssemblyProductVersionAttribute productAttribute = Attribute.GetCustomAttribute(curAssembly, typeof(AssemblyProductVersionAttribute)) as AssemblyProductVersionAttribute;

                StringBuilder builder = new StringBuilder();
                if ((productAttribute != null) && (string.IsNullOrEmpty(productAttribute.ProductVersion) == false))
                {
                    builder.AppendFormat(CultureInfo.CurrentCulture, Properties.Resources.LABEL_PISystemExplorer, productAttribute.ProductVersion);
                }

                AssemblyFileVersionAttribute fileAttribute = Attribute.GetCustomAttribute(curAssembly, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
                if (fileAttribute != null)
                {
                    builder.AppendFormat(" ({0})\r\n", fileAttribute.Version);
                }
                else
                {
                    AssemblyName curAssemblyName = curAssembly.GetName();
                    builder.AppendFormat(" ({0})\r\n", curAssemblyName.Version);
                }

                AssemblyCopyrightAttribute copyright = curAssembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true)[0] as AssemblyCopyrightAttribute;
                if (copyright != null)
                {
                    builder.AppendLine(copyright.Copyright);
                }

                builder.AppendLine();
                builder.AppendLine("    /System=<system>");
                builder.AppendLine("    /Database=<database>");
                builder.AppendLine("    /Navigator=<navigator>");

                MessageBox.Show(builder.ToString(), Properties.Resources.TITLE_Help, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

                // Main returns once the box is closed, so help mode never touches the registry,
                // servers or plug-ins.
                return;
            }

            // Check if language pack is available and installed
            bool bLanguagePackInstalledForPSE = false;
            // The thread culture is switched only when the language pack is present. The same flag
            // goes to the main form in either branch below.
            if (UILanguageHelper.IsLanguagePackInstalledForPSE())
            {
                bLanguagePackInstalledForPSE = true;

                UILanguageHelper.SetMyCurrentThreadUICulture();
            }

            // The stored LoadDatabase value is read only when the command line did not turn
            // loading off, so /noloaddb always wins, while a stored value can still turn loading
            // off. A value Convert.ToBoolean cannot read leaves it true.
            if (bLoadDatabase)
            {
                bLoadDatabase = GetRegistryBool("LoadDatabase", bLoadDatabase);
            }

            try
            {
                // Saved server options are restored before the connection preference is copied and
                // before the PISystems collection is created.
                ServerOptionsPage.RestoreServerOptions();
                AFConnectionInfo.DefaultPreference = AFOperations.AFServerConnectionPreference;
                // The explorer shows the pages that loaded plug-in assemblies add to an object's view.
                AFOperations.AllowViewPageAdditions = true;

                AFDatabase db = null;
                PISystems systems = new PISystems();
                systems.SetApplicationIdentity("00000000-0000-0000-0000-000000000000");
                // Stored values fill only the gaps the command line left: the system name when
                // none was given, the database only when the system was not rejected, and the view
                // when none was given.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(UserSettings.AFExplorerRegistryKey))
                {
                    if (key != null)
                    {
                        if (string.IsNullOrEmpty(strPISystem))
                        {
                            // we need to read the server name to query the database
                            strPISystem = key.GetValue("PISystem", "") as string;
                            if (!string.IsNullOrEmpty(strPISystem) && (systems.Contains(strPISystem) == false))
                            {
                                // but it's an error if the server is present and not defined
                                strPISystem = null;
                            }
                        }

                        // A null system name, set above when the stored name was unknown, skips
                        // reading the stored database.
                        if ((strPISystem != null) && (string.IsNullOrEmpty(strDatabase)))
                        {
                            strDatabase = key.GetValue("AFDatabase", "") as string;
                        }

                        if (string.IsNullOrEmpty(strView))
                        {
                            strView = key.GetValue("AFView", "") as string;
                        }
                    }
                }

                PISystem system = systems[strPISystem];
                if ((systems != null) && (system == null))
                {
                    // OK, we didn't find a matching server, So just get the default server.
                    system = systems.DefaultPISystem;
                }

                // When there is neither a matching nor a default system, the user is offered to
                // create one. If the collection is still empty, Main returns without showing any
                // window. Otherwise a declined offer falls back to the first system in the
                // collection.
                if (system == null)
                {
                    if (DrawingHelper.ShowQuestionMessage(null, Properties.Resources.TITLE_Error, null, Properties.Resources.MSG_NoPISystemsDefined) == DialogResult.Yes)
                    {
                        system = AFOperations.NewPISystem(null, systems, "", true);
                    }

                    if (systems.Count == 0)
                    {
                        return;
                    }

                    // just load the default PI System then.
                    if (system == null)
                    {
                        system = systems[0];
                    }
                }

                // The plugin locator should not pick items from current directory
                // unless the plugin path has been explicitly specified to search there.

                string sPluginPath = GetRegistryString(UserSettings.PlugInPath, "");
                // The plug-in directory is taken from the registry value, then from an environment
                // variable of the same name, then from the executable's directory.
                if (string.IsNullOrEmpty(sPluginPath))
                {
                    sPluginPath = Environment.GetEnvironmentVariable(UserSettings.PlugInPath);
                }
                bool bPluginPathDefined = !String.IsNullOrEmpty(sPluginPath);

                if (!bPluginPathDefined)
                {
                    sPluginPath = Path.GetDirectoryName(Application.ExecutablePath);
                }
                else if (!Directory.Exists(sPluginPath))
                {
                    // A configured directory that does not exist is reported and then treated as
                    // unconfigured. The executable's directory is then searched once, with no
                    // retry below.
                    string sErrMsg = String.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_InvalidPlugInDirectory, sPluginPath);
                    OSIsoft.AF.UI.DrawingHelper.ShowErrorMessage(null, Properties.Resources.CAPTION_InvalidDirectory, null, sErrMsg);

                    // Even if the plugin path is specified, but not found, we will resolve to the PSE app install directory.
                    bPluginPathDefined = false;
                    sPluginPath = Path.GetDirectoryName(Application.ExecutablePath);
                }

                // Collect the complete list of available plugins depending upon the plugin path,
                // environment variable setting and/or current PI home path.
                List<PluginServices.AvailablePlugin> lstPlugins = PluginServices.FindPlugins(sPluginPath, verbose);

                // A configured directory that yields no plug-ins is searched again as the
                // executable's directory. If that also finds none, the error below is shown but
                // startup goes on.
                if (bPluginPathDefined)
                {
                    if ((lstPlugins == null) || (lstPlugins.Count == 0))
                    {
                        sPluginPath = Path.GetDirectoryName(Application.ExecutablePath);
                        lstPlugins = PluginServices.FindPlugins(sPluginPath, verbose);
                    }
                }

                if ((lstPlugins == null) || (lstPlugins.Count == 0))
                {
                    OSIsoft.AF.UI.DrawingHelper.ShowErrorMessage(null, Properties.Resources.CAPTION_NoPlugInsFound, null, Properties.Resources.ERR_NoPlugInsToLoad);
                }

                if (bLoadDatabase)
                {
                    // The dialog starts from the command-line or stored names; strPISystem is null
                    // here when a stored name was rejected.
                    ConnectDatabaseDialog dlgConnectDatabase = new ConnectDatabaseDialog(strPISystem, strDatabase);
                    // Elevation checking is on only when no command-line switch was recognized.
                    dlgConnectDatabase.CheckForUACElevation = !bArgsProcessed;

                    if (dlgConnectDatabase.ShowDialog() == DialogResult.OK)
                    {
                        if (bLoadDatabase)
                        {
                            // we got a database from the connect database dialog, use that.
                            db = dlgConnectDatabase.Database;
                        }

                        frmAFExplorer frm = new frmAFExplorer(db, strNavigator, strPath, strSelection, false, bLanguagePackInstalledForPSE);
                        frm.Show();

                        // we need to dispose the dialog before the application runs
                        dlgConnectDatabase.Dispose();
                        dlgConnectDatabase = null;

                        // Application.Run with no form keeps the message loop running until
                        // Application.Exit or ExitThread is called; closing a form by itself does
                        // not end it.
                        Application.Run();
                    }
                    else
                    {
                        // we're here because the user clicked 'cancel' or 'x', which we need to treat as a cancel
                        // release the dialog before we exit this process.
                        if (dlgConnectDatabase != null)
                        {
                            dlgConnectDatabase.Dispose();
                        }
                    }
                }
                else
                {
                    // no db specified, just go for it
                    if (bLoadDatabase == false)
                    {
                        // No database is passed and no connect dialog is shown, so the form opens
                        // without a connection.
                        frmAFExplorer frm = new frmAFExplorer(null, strNavigator, strPath, strSelection, false, bLanguagePackInstalledForPSE);
                        frm.Show();
                        Application.Run();

                        // would just let the app end now, but Dispose reclaims memory
                        frm.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                if ((ex is TargetInvocationException) && (ex.InnerException != null))
                {
                    // the inner exception carries the details worth reporting
                    ex = ex.InnerException;
                }

                // Event log failures, such as a source that cannot be created without rights, are
                // ignored so that the error box below still appears.
                try
                {
                    // try to write to the event log, skipping all problems if we couldn't log
                    System.Diagnostics.EventLog.WriteEntry(Properties.Resources.TITLE_PISystemExplorer, ex.ToString(), System.Diagnostics.EventLogEntryType.Error);
                }
                catch
                {
                }

                // Only the message of the possibly unwrapped exception is shown; the full text
                // went to the event log.
                OSIsoft.AF.UI.DrawingHelper.ShowErrorMessage(null, Properties.Resources.TITLE_Error, null, ex.Message);

                Application.Exit();
            }
        }

        /// <summary>
        /// Parses each argument after the executable path. Leading slashes and dashes and
        /// surrounding spaces are stripped, the argument is matched by prefix ignoring case, and
        /// the text after the first equals sign becomes the value. For example "/Database=Pumps"
        /// becomes "Database=Pumps" and sets strDatabase to "Pumps". A repeated switch overwrites
        /// the earlier value, and unknown arguments are ignored. A known switch without "=" keeps
        /// its empty value but still counts as processed.
        /// </summary>
        static bool ReadCommandLineArgs( out bool bLoadDatabase, out string strPISystem, out string strDatabase, out string strNavigator, out string strPath, out string strSelection, out string strView, out bool showHelp )
        {
            bool bArgsProcessed = false;

            bLoadDatabase = true;
            strPISystem = "";
            strDatabase = "";
            strNavigator = "";
            strPath = "";
            strSelection = "";
            strView = "";
            showHelp = false;

            String[] args = Environment.GetCommandLineArgs();
            for (int i = 1; i < args.Length; i++)      // index zero is path of application on Win32, skip it
            {
                string arg = args[i].TrimStart( '/', '-' ).Trim();

                // [noloaddatabase] : start without loading a database
                if ((String.Equals( arg, "noloaddatabase", StringComparison.CurrentCultureIgnoreCase )) ||
                    (String.Equals( arg, "noloaddb",       StringComparison.CurrentCultureIgnoreCase )))
                {
                    bArgsProcessed = true;
                    bLoadDatabase = false;
                }
                else if ( arg.StartsWith( "SYSTEM", StringComparison.CurrentCultureIgnoreCase ))
                {
                    // Because matching is by prefix, any argument beginning with SYSTEM qualifies,
                    // so /SystemName=Plant also sets strPISystem to "Plant".
                    bArgsProcessed = true;
                    int equalIndex = arg.IndexOf( '=' );
                    if (equalIndex >= 0)
                    {
                        strPISystem = arg.Substring( equalIndex + 1 );
                    }
                }
                else if (arg.StartsWith("DATABASE", StringComparison.CurrentCultureIgnoreCase))
                {
                    bArgsProcessed = true;
                    int equalIndex = arg.IndexOf('=');
                    if (equalIndex >= 0)
                    {
                        strDatabase = arg.Substring(equalIndex + 1);
                    }
                }
                // [navigator]  : the navigator\home
                else if (arg.StartsWith("NAVIGATOR", StringComparison.CurrentCultureIgnoreCase))
                {
                    bArgsProcessed = true;
                    int equalIndex = arg.IndexOf('=');
                    if (equalIndex >= 0)
                    {
                        strNavigator = arg.Substring(equalIndex + 1);
                    }
                }
                else if (arg.StartsWith("PATH", StringComparison.CurrentCultureIgnoreCase))
                {
                    bArgsProcessed = true;
                    int equalIndex = arg.IndexOf('=');
                    if (equalIndex >= 0)
                    {
                        strPath = arg.Substring(equalIndex + 1);
                    }
                }
                else if (arg.StartsWith("SELECTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    bArgsProcessed = true;
                    int equalIndex = arg.IndexOf('=');
                    if (equalIndex >= 0)
                    {
                        strSelection = arg.Substring(equalIndex + 1);
                    }
                }
                else if (arg.StartsWith("VIEW", StringComparison.CurrentCultureIgnoreCase))
                {
                    bArgsProcessed = true;
                    int equalIndex = arg.IndexOf('=');
                    if (equalIndex >= 0)
                    {
                        strView = arg.Substring(equalIndex + 1);
                    }
                }
                // [help], [?] : display usage text
                else if ((arg.StartsWith("?", StringComparison.CurrentCultureIgnoreCase)) ||
                         (arg.StartsWith("H", StringComparison.CurrentCultureIgnoreCase)))
                {
                    // Any argument starting with ? or H lands here, for example /h, /help or -?,
                    // as long as it matched none of the earlier prefixes.
                    bArgsProcessed = true;
                    showHelp = true;
                }
            }

            return bArgsProcessed;
        }

        /// <summary>
        /// Creates the explorer key under HKEY_CURRENT_USER if needed and stores the value. Returns
        /// false for an empty name or when the write throws.
        /// </summary>
        internal static bool SetRegistryString( string name, string entry )
        {
            if (string.IsNullOrEmpty( name ))
            {
                return false;
            }

            bool bSuccess = false;
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey( UserSettings.AFExplorerRegistryKey ))
                {
                    key.SetValue( name, entry );

                    bSuccess = true;
                }
            }
            catch (Exception)
            {
            }

            return bSuccess;
        }

        /// <summary>
        /// Returns the stored value converted to a string with the invariant culture. An empty
        /// name, a missing key or value, or a failed read returns defaultEntry instead.
        /// </summary>
        internal static string GetRegistryString( string name, string defaultEntry )
        {
            if (string.IsNullOrEmpty( name ))
            {
                return defaultEntry;
            }

            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey( UserSettings.AFExplorerRegistryKey ))
                {
                    if (key != null)
                    {
                        defaultEntry = Convert.ToString( key.GetValue( name, defaultEntry ), CultureInfo.InvariantCulture );
                    }
                }
            }
            catch (Exception)
            {
            }

            return defaultEntry;
        }

        /// <summary>
        /// A DWORD comes back as int, so 0 reads as false and any other number as true. A stored
        /// string must be "True" or "False" in any case; something like "1" throws FormatException,
        /// and the catch returns defaultEntry.
        /// </summary>
        internal static bool GetRegistryBool( string name, bool defaultEntry )
        {
            if (string.IsNullOrEmpty( name ))
            {
                return defaultEntry;
            }

            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey( UserSettings.AFExplorerRegistryKey ))
                {
                    if (key != null)
                    {
                        defaultEntry = Convert.ToBoolean( key.GetValue( name, defaultEntry ), CultureInfo.InvariantCulture );
                    }
                }
            }
            catch (Exception)
            {
            }

            return defaultEntry;
        }

        /// <summary>
        /// Reads from a subkey of the explorer key; for example key "Layout" opens the explorer key
        /// path plus \Layout. A missing subkey or value gives defaultValue, and so does a stored
        /// value Convert.ToInt32 cannot read, through the catch.
        /// </summary>
        internal static int GetRegistryInt( string key, string name, int defaultValue )
        {
            try
            {
                int value = defaultValue;
                string key2 = UserSettings.AFExplorerRegistryKey + @"\" + key;
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey( key2 ))
                {
                    if (k != null)
                    {
                        value = Convert.ToInt32( k.GetValue( name, defaultValue ), CultureInfo.InvariantCulture );
                    }

                    return value;
                }
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Writes the int, which RegistryKey.SetValue stores as a DWORD, into the named subkey,
        /// creating it if needed. An empty key or name does nothing, and write failures are
        /// dropped.
        /// </summary>
        internal static void SetRegistryInt( string key, string name, int entry )
        {
            if ((String.IsNullOrEmpty( key )) || (String.IsNullOrEmpty( name )))
            {
                return;
            }

            try
            {
                string key2 = UserSettings.AFExplorerRegistryKey + @"\" + key;
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey( key2 ))
                {
                    k.SetValue( name, entry );
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
