/*
 * Runs the Buffering Manager's startup logic: it reads the command-line switches, makes sure the
 * local network subsystem accepts this application, and then routes to one mode. The modes are a
 * silent PIClient.ini repair, a health query, the about box, the message viewer, the upgrade
 * wizard, the add-server wizard or the main window. Most paths end by calling Application.Shutdown
 * with one of the ShutdownCodes values, so the process exit code reports the outcome. Named
 * mutexes kept in the static _mutex list stop a second interactive instance and are released on
 * exit or before an elevated relaunch. GetFoundServerCount resolves host names in parallel and
 * fills the static DNS bags that AddNewServer later hands to the add-server window.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Net;
using OSIsoft.PI.Net.BufferConfiguration;
using OSIsoft.PI.Net.BufferHealth;
using OSIsoft.SMT.Buffering.Configuration;

namespace OSIsoft.SMT.Buffering
{
    public partial class App : Application
    {
        /// <summary>
        /// Exit codes passed to Application.Shutdown. All of them are negative, so they never clash
        /// with the zero that a plain Shutdown() reports on success. The values -14 and -15 are
        /// unassigned. The Health* group is the only way GetHealth reports its result, and
        /// HealthCritical doubles as its fallback when a status value matches none of the switch
        /// cases.
        /// </summary>
        internal static class ShutdownCodes
        {
            /// <summary>
            /// Used by the unhandled-exception handler, by relaunch failures other than a user
            /// cancel, and for buffer subsystem errors that are not the "not running" status.
            /// </summary>
            internal const int Generic = -1;
            internal const int UnableToStartPINS = -2;
            internal const int InvalidArgument = -3;
            internal const int PIBufssNotRunning = -4;
            internal const int HealthNotReturned = -5;
            internal const int PIBufferingNotEnabled = -6;
            internal const int PIBufferingCouldNotBeEnabled = -7;
            internal const int PIApiBufferingCouldNotBeEnabled = -8;
            /// <summary>
            /// Set by CheckMutex when another process already owns the named mutex.
            /// </summary>
            internal const int MutexAlreadyInUse = -9;
            internal const int PIBufssVersionNotSupported = -10;
            internal const int AdminPrivilegesNotGranted = -11;
            internal const int UserCanceled = -12;
            internal const int NotAllServersAdded = -13;
            /// <summary>
            /// Codes -16 to -19 follow the Good, Warning, Error and Critical members of
            /// BufferHealthStatus in GetHealth's switch statements.
            /// </summary>
            internal const int HealthOK = -16;
            internal const int HealthWarning = -17;
            internal const int HealthError = -18;
            internal const int HealthCritical = -19;
            internal const int HealthFailedToInitialize = -20;
            internal const int HealthServerNotReturned = -21;
        }
        /// <summary>
        /// Registered with ConnectionManager.AddApplicationID at startup; a failed registration is
        /// retried once before the application gives up.
        /// </summary>
        internal static string ApplicationGuid = "bd7a892b-d561-4383-b441-7b5aa8b55f29";
        /// <summary>
        /// Names of the two mutexes that CheckMutex creates. The upgrade path takes both, so an
        /// upgrade cannot run while the main window or the add-server wizard is open in another
        /// process.
        /// </summary>
        internal static string MainUIGuid = "79CE59DC-EFFA-4EE2-AEBF-AED27AE5EFCF";
        internal static string AddServerUIGuid = "3AB1B092-0A59-4777-9102-F9055D8239BB";
        /// <summary>
        /// Mutexes owned by this process, in the order they were taken. The list stays null until
        /// the first CheckMutex call. CheckMutex resets it to null when another instance holds a
        /// mutex, and Application_Exit releases whatever the list still holds.
        /// </summary>
        private static List<Mutex> _mutex = null;
        /// <summary>
        /// Set by -Silent. It suppresses prompts and windows, makes AddNewServer exit instead of
        /// showing the wizard, and is the only mode in which GetFoundServerCount tests a default
        /// buffering connection.
        /// </summary>
        private static bool _silent = false;
        /// <summary>
        /// Each tuple holds a Known Servers Table name, its path, the connection entity and the DNS
        /// lookup result, which is null when the lookup failed. The bag is built lazily by
        /// GetKstDnsEntries and filled from parallel loops, which is why it is a ConcurrentBag, and
        /// is passed to the add-server window.
        /// </summary>
        private static ConcurrentBag<Tuple<string, string, ConnectionEntity, IPHostEntry>> _kstDnsEntries = null;
        /// <summary>
        /// Each server name being added, paired with its DNS lookup result or null.
        /// GetFoundServerCount recreates the bag on every call that has existing buffered servers
        /// to compare against.
        /// </summary>
        private static ConcurrentBag<Tuple<string, IPHostEntry>> _addServerDnsEntries = null;

        /// <summary>
        /// Startup handler that parses the arguments, connects to the network subsystem, then takes
        /// the first matching mode in a fixed order: INI repair, elevation, upgrade preparation,
        /// health, about, messages, upgrade wizard, upgrade-required check, buffering-enabled
        /// check, add server, main UI. Each mode either returns after calling Shutdown or leaves a
        /// window open.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // With explicit shutdown, closing a modal dialog does not end the process. Every path
            // therefore has to call Shutdown itself, and the main window does so through its
            // Closed handler.
            this.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            AppDomain domain = AppDomain.CurrentDomain;
            // Makes Thread.CurrentPrincipal a WindowsPrincipal for threads in this application
            // domain.
            domain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
            bool upgrade = false;
            bool addServer = false;
            bool about = false;
            bool messages = false;
            bool setupStoppedBufserv = false;
            bool setupStoppedBufservX64 = false;
            bool setupStoppedBufss = false;
            bool piapi = false;
            bool newInstall = false;
            bool getHealth = false;
            bool admin = false;
            bool restartAsAdminUsed = false;
            bool dataArchiveSetup = false;
            Version previousVersion = null;
            string[] addServerArray = null;
            string[] piapiArray = null;
            string[] services = null;
            string[] healthArray = null;
            string[] getHealthArray = null;
            // The file version is only used in the startup log line below; when the cast yields
            // null, "Unknown" is logged instead.
            AssemblyFileVersionAttribute attribute = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false)[0] as AssemblyFileVersionAttribute;
            string version;
            if (attribute != null) { version = attribute.Version; }
            else { version = "Unknown"; }
            Globals.WriteMessage(string.Format("Buffering Manager ({0}) startup arguments: {1}", version, string.Join(" ", e.Args)), false);
            string arg;
            // Arguments are handled in order, and a later "=" list of the same kind replaces an
            // earlier one. The first unrecognised token stops startup with InvalidArgument before
            // any connection or configuration work is done.
            foreach (string s in e.Args)
            {
                // A leading "/" or "\" becomes "-", so "/silent", "\Silent" and "-Silent" all
                // match the same switch, and most comparisons ignore case.
                if (s.StartsWith("/") || s.StartsWith(@"\")) { arg = "-" + s.Substring(1); }
                else { arg = s; }
                // Exact switches are tested before the "=" forms. For example, "-PIAPI=srv1" fails
                // the exact "-PIAPI" test and so reaches the prefix branch further down.
                if (string.Equals(arg, "-Upgrade", StringComparison.InvariantCultureIgnoreCase)) { upgrade = true; }
                else if (string.Equals(arg, "-NewInstall", StringComparison.InvariantCultureIgnoreCase)) { newInstall = true; }
                else if (string.Equals(arg, "-DataArchiveSetup", StringComparison.InvariantCultureIgnoreCase)) { dataArchiveSetup = true; }
                else if (string.Equals(arg, "-SilentSetPIClientINIBufferingToOn")) { admin = true; }
                else if (string.Equals(arg, "-Silent", StringComparison.InvariantCultureIgnoreCase)) { _silent = true; }
                else if (string.Equals(arg, "-About", StringComparison.InvariantCultureIgnoreCase)) { about = true; }
                else if (string.Equals(arg, "-Messages", StringComparison.InvariantCultureIgnoreCase)) { messages = true; }
                else if (string.Equals(arg, "-SetupStoppedBufserv", StringComparison.InvariantCultureIgnoreCase)) { setupStoppedBufserv = true; }
                else if (string.Equals(arg, "-SetupStoppedBufservX64", StringComparison.InvariantCultureIgnoreCase)) { setupStoppedBufservX64 = true; }
                else if (string.Equals(arg, "-SetupStoppedBufss", StringComparison.InvariantCultureIgnoreCase)) { setupStoppedBufss = true; }
                else if (string.Equals(arg, "-AddServer", StringComparison.InvariantCultureIgnoreCase)) { addServer = true; }
                else if (string.Equals(arg, "-PIAPI", StringComparison.InvariantCultureIgnoreCase)) { piapi = true; }
                else if (string.Equals(arg, "-ShowHealth", StringComparison.InvariantCultureIgnoreCase)) { }
                else if (string.Equals(arg, "-GetHealth", StringComparison.InvariantCultureIgnoreCase)) { getHealth = true; }
                else if (string.Equals(arg, "-RestartAsAdminUsed", StringComparison.InvariantCultureIgnoreCase)) { restartAsAdminUsed = true; }
                else if (arg.StartsWith("-PIAPI=", StringComparison.InvariantCultureIgnoreCase))
                {
                    // "-PIAPI=a,b" turns PIAPI buffering on and also keeps the server list. For
                    // example, "-PIAPI=srv1,,srv2" yields ["srv1","srv2"], while "-PIAPI=" yields
                    // null because RemoveEmptyEntries never returns an empty array.
                    piapi = true;
                    piapiArray = arg.Substring("-PIAPI=".Length).Split(new char[] { ',' });
                    piapiArray = RemoveEmptyEntries(piapiArray);
                }
                else if (arg.StartsWith("-GetHealth=", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Only the list is stored here. Health mode itself runs only when a bare
                    // -GetHealth also appears, and GetHealth then uses this list to pick the
                    // global, logical or physical query.
                    getHealthArray = arg.Substring("-GetHealth=".Length).Split(new char[] { ',' });
                    getHealthArray = RemoveEmptyEntries(getHealthArray);
                }
                else if (arg.StartsWith("-ShowHealth=", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Becomes BufferServerFilter on the main window in ShowMainUI.
                    healthArray = arg.Substring("-ShowHealth=".Length).Split(new char[] { ',' });
                    healthArray = RemoveEmptyEntries(healthArray);
                }
                else if (arg.StartsWith("-AddServer=", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Turns the add-server mode on. GetFoundServerCount checks these names against
                    // the existing buffered servers before any wizard is shown.
                    addServer = true;
                    addServerArray = arg.Substring("-AddServer=".Length).Split(new char[] { ',' });
                    addServerArray = RemoveEmptyEntries(addServerArray);
                }
                else if (arg.StartsWith("-Services=", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Passed to the add-server window as MakeServiceDependentOnBuffering.
                    services = arg.Substring("-Services=".Length).Split(new char[] { ',' });
                    services =RemoveEmptyEntries(services);
                }
                else if (arg.StartsWith("-PrevBufssVersion=", StringComparison.InvariantCultureIgnoreCase))
                {
                    string prevBufssVersion = arg.Substring("-PrevBufssVersion=".Length);
                    // "-1" is mapped to version 0.0, which the upgrade checks treat the same as
                    // null, meaning there was no previous version. A string that Version cannot
                    // parse is logged and also leaves null.
                    if (prevBufssVersion == "-1") { previousVersion = new Version(0, 0); }
                    else
                    {
                        try { previousVersion = new Version(prevBufssVersion); }
                        catch (Exception ex) { Globals.WriteMessage(string.Format("Unable to parse previous bufss version {0}.  {1}", prevBufssVersion, ex.Message), false); previousVersion = null; }
                    }
                }
                else
                {
                    // The first unsupported token ends the application; no switch after it is
                    // looked at.
                    Globals.WriteMessage(string.Format("Argument is unsupported: {0}", arg), true);
                    Application.Current.Shutdown(ShutdownCodes.InvalidArgument);
                    return;
                }
            }
            // make sure PINS is running or can be started
            bool startedPINS = false;
            // Collects the exception details from both connection attempts so that the final log
            // entry shows both failures.
            StringBuilder builder = new StringBuilder();
            DateTime lastFailure = DateTime.Now;
            // Makes at most two attempts. After a first failure the loop sleeps until 30 seconds
            // have passed since lastFailure, which was set just before the loop. For example, if
            // the first attempt fails after 4 seconds, it sleeps 26 seconds. A second failure logs
            // everything and exits with UnableToStartPINS. startedPINS only marks that the retry
            // has begun.
            while (true)
            {
                try
                {
                    // The first call into the network library; a successful registration leaves
                    // the loop.
                    ConnectionManager.AddApplicationID(ApplicationGuid);
                    break;
                }
                catch (Exception caught)
                {
                    Exception exception = caught;
                    if (startedPINS) { builder.AppendLine().AppendLine().AppendLine("Second exception:" + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss")); }
                    else { builder.AppendLine("First exception: " + DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss")); }
                    // Walks the InnerException chain, writing the type and message for each level
                    // and adding the native error code when an SEHException is present.
                    while (exception != null)
                    {
                        builder.AppendLine(string.Format("Exception type: {0}", exception.GetType().ToString()));
                        if (exception is SEHException) { builder.AppendLine(string.Format("Error code: {0}", ((SEHException)exception).ErrorCode)); }
                        builder.AppendLine(string.Format("Exception message: {0}", exception.Message));
                        builder.AppendLine();
                        exception = exception.InnerException;
                    }
                    // The full ToString of the outermost exception, including its stack trace,
                    // follows the per-level summary.
                    builder.AppendFormat("{0}", caught).AppendLine();
                    // Second failure in a row: the error is logged, a message box is shown unless
                    // -Silent was given, and the application exits.
                    if (startedPINS)
                    {
                        Globals.WriteMessage(string.Format("Unable to connect to the local PI network subsystem.\n\n{0}", builder.ToString()), true);
                        if (!_silent) { MessageBox.Show("Unable to connect to the local PI network subsystem.  Please verify that the local PI network subsystem is running before starting Buffering Manager again.", "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Error); }
                        Application.Current.Shutdown(ShutdownCodes.UnableToStartPINS);
                        return;
                    }
                    TimeSpan span = DateTime.Now - lastFailure;
                    TimeSpan waitFor = new TimeSpan(0, 0, 30);
                    // When more than 30 seconds have already passed since lastFailure, no sleep
                    // happens and the retry runs at once.
                    if (span < waitFor) { Thread.Sleep(waitFor - span); }
                    startedPINS = true; continue;
                }
            }
            // The details are not needed once the connection succeeds.
            builder.Clear();
            builder = null;
            // if bufconfig was launched by ICU, set piapi to true
            bool fromIcu = false;
            // Parent detection only affects logging and the fromIcu flag; any failure is logged
            // and startup continues.
            try
            {
                Process parent = ParentProcessUtilities.GetParentProcess();
                if (parent != null)
                {
                    // A parent process named PI-ICU turns PIAPI buffering on and sets fromIcu.
                    // IsBufferingEnabled then ends the application after enabling buffering
                    // instead of opening the main window.
                    if (string.Equals(parent.ProcessName, "PI-ICU", StringComparison.InvariantCultureIgnoreCase)) { Globals.WriteMessage("Parent process is PI-ICU, forcing PIAPI to be enabled.", false); fromIcu = true; piapi = true; }
                    else { Globals.WriteMessage(string.Format("Parent process is: {0}", parent.ProcessName), false); }
                }
                else { Globals.WriteMessage("Parent process is null", false); }
            }
            catch (Exception ex){ Globals.WriteMessage(string.Format("Error determining parent process: {0}", ex.Message), false); }

            // if updating PIClient.ini here (Clean up Buffering)
            if (admin)
            {
                // This mode only runs in the elevated child that IsBufferingEnabled starts with
                // -SilentSetPIClientINIBufferingToOn. It edits PIClient.ini and exits without any
                // UI. Any non-zero return from an update exits with PIBufferingCouldNotBeEnabled.
                if (!BufferingConfiguration.IsPIClientIniBufssEnabled())
                {
                    int retValue = BufferingConfiguration.UpdatePIClientIniBufssToEnabled();
                    if (retValue != 0)
                    {
                        Globals.WriteMessage(string.Format("There was an error updating the PIClient.ini.  {0}", retValue), true);
                        Application.Current.Shutdown(ShutdownCodes.PIBufferingCouldNotBeEnabled);
                        return;
                    }
                    // The API buffering flag is written only when -PIAPI was passed alongside the
                    // switch, which IsBufferingEnabled does whenever its piapi argument is true.
                    if (piapi)
                    {
                        retValue = BufferingConfiguration.UpdatePIClientIniApiBufferToEnabled();
                        if (retValue != 0)
                        {
                            Globals.WriteMessage(string.Format("There was an error updating the PIClient.ini.  {0}", retValue), true);
                            Application.Current.Shutdown(ShutdownCodes.PIBufferingCouldNotBeEnabled);
                            return;
                        }
                    }
                }
                else if (piapi && !BufferingConfiguration.IsPIClientIniApiBufferEnabled())
                {
                    int retValue = BufferingConfiguration.UpdatePIClientIniApiBufferToEnabled();
                    if (retValue != 0)
                    {
                        Globals.WriteMessage(string.Format("There was an error updating the PIClient.ini.  {0}", retValue), true);
                        Application.Current.Shutdown(ShutdownCodes.PIBufferingCouldNotBeEnabled);
                        return;
                    }
                }
                // Exit code 0 tells the parent, which waits on this process in Restart, that the
                // edit succeeded.
                if (Application.Current != null) { Application.Current.Shutdown(); }
                return;
            }

            // if restart is needed, relaunch self as admin
            if (upgrade || addServer || piapi)
            {
                // The relaunch repeats the original arguments, so the elevated copy takes the same
                // path.
                if (IsRestartNeeded()) { RestartAsAdminAndExit(e.Args, string.Empty, restartAsAdminUsed); return; }
            }

            // code path for upgrade wizard
            if (upgrade)
            {
                // Upgrade preparation: reads whether API buffering is on in the 32-bit and, on a
                // 64-bit OS, the 64-bit PIClient.ini. A missing file leaves the flag false.
                string pibufssPath32 = BufferingConfiguration.Get32BitPIClientIni();
                string pibufssPath64 = string.Empty;
                bool pibufssFoundApi32 = false;
                bool pibufssFoundApi64 = false;
                if (pibufssPath32 != null) { pibufssFoundApi32 = BufferingConfiguration.IsPIClientIniApiBufferEnabled(pibufssPath32); }
                // On a 32-bit OS pibufssPath64 stays an empty string, and the 64-bit disable step
                // below is skipped.
                if (Environment.Is64BitOperatingSystem)
                {
                    pibufssPath64 = BufferingConfiguration.Get64BitPIClientIni();
                    if (pibufssPath64 != null) { pibufssFoundApi64 = BufferingConfiguration.IsPIClientIniApiBufferEnabled(pibufssPath64); }
                }
                // if piclient.ini was found and API bufferign was disabled, disable buferserv connections
                if (!string.IsNullOrWhiteSpace(pibufssPath32) && !pibufssFoundApi32)
                {
                    // The INI file exists but API buffering is off in it, so the matching legacy
                    // buffering service is disabled before any wizard runs.
                    Globals.WriteMessage("API Buffering in the 32-bit PIClient.ini is disabled.", false);
                    Globals.DisableBufserv32();
                }
                if (Environment.Is64BitOperatingSystem && !string.IsNullOrWhiteSpace(pibufssPath64) && !pibufssFoundApi64)
                {
                    Globals.WriteMessage("API Buffering in the 64-bit PIClient.ini is disabled.", false);
                    Globals.DisableBufserv64();
                }
                // With no previous version, or version 0.0 from "-1", and API buffering off in
                // both INI files, upgrade mode ends with exit code 0 before any mutex check or
                // wizard.
                if (previousVersion == null || previousVersion == new Version(0, 0))
                {
                    if (!pibufssFoundApi32 && !pibufssFoundApi64)
                    {
                        Globals.WriteMessage("Setup has determined this is a new install of pibufss and bufserv is not being used, the upgrade wizard will not be run.", false);
                        if (Application.Current != null) { Application.Current.Shutdown(); }
                        return;
                    }
                }
                // An existing upgrade report is renamed so that this run writes a fresh one. If
                // the rename fails, it is logged and the upgrade continues.
                if (File.Exists(UpgradeOutput.GetFileName()))
                {
                    try { UpgradeOutput.RenameXML(); }
                    catch (Exception ex) { Globals.WriteMessage(string.Format("Unable to rename existing upgrade report: {0}", ex.Message), true); }
                }
            }

            // GetHealth calls Shutdown with a Health* code on each of its paths; the exit code it
            // sets is the result of this mode.
            if (getHealth)
            {
                GetHealth(getHealthArray);
                if (!Environment.HasShutdownStarted && Application.Current != null) { Application.Current.Shutdown(); }
                return;
            }
            // Shows the about box modally, then exits with code 0.
            if (about)
            {
                AboutWindow window = new AboutWindow();
                window.ShowDialog();
                if (Application.Current != null) { Application.Current.Shutdown(); }
                return;
            }
            // For an administrator, makes sure the service named "pimsgss" is running before the
            // message window opens. A non-administrator skips straight to the window.
            if (messages)
            {
                bool error = false;
                if (IsAdmin())
                {
                    try
                    {
                        ServiceController controller = new ServiceController("pimsgss");
                        // The service is started only when it is Stopped or StartPending. A start
                        // that does not reach Running within one minute shows an error, and the
                        // window is skipped.
                        if (controller.Status == ServiceControllerStatus.Stopped || controller.Status == ServiceControllerStatus.StartPending)
                        {
                            controller.Start();
                            try { controller.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 1, 0)); }
                            catch (Exception ex)
                            {
                                Globals.WriteMessage(string.Format("Error waiting for the message subystem to start: {0}", ex.Message), false);
                                MessageBox.Show("Error waiting for the message subsystem to start.  Please check the Windows event log for more details.", "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Error);
                                error = true;
                            }
                        }
                        // This 20-second pause runs whenever no exception was thrown, including
                        // when the service was already running or the one-minute wait timed out.
                        Thread.Sleep(20000);
                    }
                    catch (Exception ex)
                    {
                        Globals.WriteMessage(string.Format("Unable to start the local PI message subsystem: {0}", ex.Message), false);
                        MessageBox.Show("Unable to start the local PI message subsystem.  Please check the Windows event log for more details.", "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Error);
                        error = true;
                    }
                }
                // Any failure above suppresses the message window, but the application still exits
                // with code 0.
                if (!error)
                {
                    PIServerMessageWindow window = new PIServerMessageWindow();
                    window.ShowDialog();
                }
                if (Application.Current != null) { Application.Current.Shutdown(); }
                return;
            }

            //CHECK FOR MUTEXES
            if (upgrade)
            {
                // The upgrade wizard takes the add-server mutex first and then the main one. If
                // either is already held, CheckMutex has shown a message and shut down, so startup
                // simply returns.
                if (!CheckMutex(AddServerUIGuid, "An instance of the Buffering Manager Add Server Wizard is already running.")) { return; }
                if (!CheckMutex(MainUIGuid, "An instance of Buffering Manager is already running.")) { return; }
                bool? dialogResult;
                // Runs with newInstall false. dialogResult stays null unless the interactive
                // wizard was shown, so only an explicit false from the dialog counts as a cancel.
                UpgradeBufss(piapi, false, setupStoppedBufserv, ref previousVersion, setupStoppedBufservX64, setupStoppedBufss, dataArchiveSetup, out dialogResult);
                // A cancelled wizard exits with UserCanceled; every other outcome, including
                // "upgrade not needed", exits with code 0.
                if (dialogResult.HasValue && !dialogResult.Value)
                {
                    if (Application.Current != null) { Application.Current.Shutdown((int)ShutdownCodes.UserCanceled); }
                    return;
                }
                // Upgrade mode never falls through to the main window.
                if (Application.Current != null) { Application.Current.Shutdown(); }
                return;
            }

            // check to see if upgrade is needed
            if (IsUpgradeRequired(piapi))
            {
                // IsUpgradeRequired is true when the buffer subsystem version query fails and no
                // upgrade file exists. Unless this is a new install or a silent run, the user is
                // asked first, and "No" exits with PIBufferingNotEnabled.
                if (!newInstall && !_silent)
                {
                    if (MessageBoxResult.No == MessageBox.Show("PI Buffer Subsystem 4.3 has not been configured on this system.  Would you like to configure it now?", "Buffering Manager", MessageBoxButton.YesNo, MessageBoxImage.Question))
                    {
                        Application.Current.Shutdown(ShutdownCodes.PIBufferingNotEnabled);
                        return;
                    }
                }
                // run the upgrade wizard
                if (!CheckMutex(AddServerUIGuid, "An instance of the Buffering Manager Add Server Wizard is already running.")) { return; }
                // Both mutexes are taken here just to prove that no other instance is running;
                // they are released straight after.
                if (!CheckMutex(MainUIGuid, "An instance of Buffering Manager is already running.")) { return; }
                //release the mutex if we don't release it restart will not work.
                for (int i = _mutex.Count - 1; i >= 0; i--)
                {
                    // Releases in reverse so that RemoveAt keeps the indexes valid. The elevated
                    // copy started by RestartAsAdminAndExit can only create these mutexes once
                    // this process gives them up. The list ends empty but not null, so later
                    // CheckMutex calls in this run add to it again.
                    if (_mutex[i] != null)
                    {
                        _mutex[i].ReleaseMutex();
                        _mutex[i].Close();
                        _mutex[i] = null;
                    }
                    _mutex.RemoveAt(i);
                }

                // "-NewInstall" is placed before the original arguments so that the elevated copy
                // skips the configure prompt above.
                if (IsRestartNeeded()) { RestartAsAdminAndExit(e.Args, "-NewInstall", restartAsAdminUsed); return; }
                bool? dialogResult;
                // Runs with newInstall true. A false return, or a cancelled dialog, exits with
                // PIApiBufferingCouldNotBeEnabled; otherwise startup continues into the buffering
                // checks and the add-server or main-window modes.
                bool success = UpgradeBufss(piapi, true, false, ref previousVersion, false, false, dataArchiveSetup, out dialogResult);
                if (!success || (dialogResult.HasValue && !dialogResult.Value))
                {
                    // end the application here
                    if (Application.Current != null) { Application.Current.Shutdown(ShutdownCodes.PIApiBufferingCouldNotBeEnabled); }
                    return;
                }
            }

            // check if piapi should be on or off
            if (!IsBufferingEnabled(piapi, fromIcu)) { return; }

            // add new server
            if (addServer)
            {
                // Add-server mode holds only the add-server mutex, so it can run beside a main
                // window that is open in another process.
                if (!CheckMutex(AddServerUIGuid, "An instance of the Buffering Manager Add Server Wizard is already running.")) { return; }
                AddNewServer(ref addServerArray, piapi, piapiArray, services);
                return;
            }
            // The main UI mutex is only taken on the paths that reach this point.
            if (!CheckMutex(MainUIGuid, "An instance of Buffering Manager is already running.")) { return; }
            //otherwise launch the normal UI
            if (!_silent) { ShowMainUI(healthArray, piapi); return; }
            // A silent run with no other mode to perform just exits with code 0.
            if (Application.Current != null) { Application.Current.Shutdown(); }
        }

        /// <summary>
        /// Relaunches elevated, passing the original arguments, and ends this process.
        /// alreadyRestarted comes from -RestartAsAdminUsed, which Restart itself appends, so a copy
        /// that is still not an administrator after one relaunch gives up instead of looping.
        /// </summary>
        private void RestartAsAdminAndExit(string[] args, string additionalArguments, bool alreadyRestarted)
        {
            if (alreadyRestarted)
            {
                string message = "Buffering Manager was unable to obtain Administrator access.  Please manually start Buffering Manager as an Administrator.";
                Globals.WriteMessage(message, true);
                if (!_silent) { MessageBox.Show(message, "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Error); }
                Application.Current.Shutdown(ShutdownCodes.Generic);
                return;
            }
            // additionalArguments goes first. For example, "-NewInstall" with args ["-Silent"]
            // gives "-NewInstall -Silent", and Restart then adds " -RestartAsAdminUsed". An empty
            // additionalArguments leaves only a leading space.
            try { Restart(string.Format("{0} {1}", additionalArguments, string.Join(" ", args)), false); }
            catch (Win32Exception win32Exception)
            {
                // Native error 1223 is handled as the user declining the elevation prompt, which
                // exits with AdminPrivilegesNotGranted; any other Win32 error exits with Generic.
                if (win32Exception.NativeErrorCode == 1223)
                {
                    Globals.WriteMessage("Operation canceled by user, application exiting.", true);
                    MessageBox.Show("Operation canceled by user, application exiting.", "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Error);
                    Application.Current.Shutdown(ShutdownCodes.AdminPrivilegesNotGranted);
                    return;
                }
                else
                {
                    Globals.WriteMessage(string.Format("Generic error when relaunching elevated process: {0}", win32Exception.Message), true);
                    MessageBox.Show(string.Format("Generic error when relaunching elevated process: {0}", win32Exception.Message), "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Error);
                    Application.Current.Shutdown(ShutdownCodes.Generic);
                    return;
                }
            }
            // The elevated copy was started without waiting, so this unelevated process exits with
            // code 0 while the copy carries on.
            if (Application.Current != null) { Application.Current.Shutdown(); }
            return;
        }

        /// <summary>
        /// Drops null and empty items from a split switch list, and returns null rather than an
        /// empty array, which callers test for. For example, ["a","","b"] gives ["a","b"], while
        /// [""] gives null.
        /// </summary>
        private string[] RemoveEmptyEntries(string[] entries)
        {
            List<string> newArray = new List<string>();
            foreach (string e in entries) { if (!string.IsNullOrEmpty(e)) { newArray.Add(e); } }
            if (newArray.Count == 0) { return null; }
            else { return newArray.ToArray(); }
        }

        /// <summary>
        /// Returns false when the upgrade file named by Globals.GetUpgradeFileName exists, or when
        /// the buffer subsystem version query succeeds. Returns true when the query throws
        /// PIVersionNotSupportedException or PIException; any other exception reaches the
        /// dispatcher handler.
        /// </summary>
        private bool IsUpgradeRequired(bool piapi)
        {
            //this is a hack to ensure we don't run the upgrade wizard when it's already been run
            if (File.Exists(Globals.GetUpgradeFileName())) { return false; }
            try
            {
                // Only whether this call throws matters; the returned version is discarded.
                OSIsoft.PI.Net.Buffer.GetVersion();
                return false;
            }
            catch (PIVersionNotSupportedException) { return true; }
            catch (PIException) { return true; }
        }

        /// <summary>
        /// Tries to create and own the named mutex. It returns true and records the mutex in _mutex
        /// when this process created it. When the mutex already existed, it shows errorMessage
        /// under the assembly title, sets _mutex to null and shuts down with MutexAlreadyInUse;
        /// callers must return as soon as it yields false.
        /// </summary>
        private bool CheckMutex(string guid, string errorMessage)
        {
            bool createdNew = true;
            if (_mutex == null) { _mutex = new List<Mutex>(); }
            MutexSecurity security = new MutexSecurity();
            MutexAccessRule rule = new MutexAccessRule(Environment.UserDomainName + "\\" + Environment.UserName, MutexRights.Synchronize | MutexRights.Modify, AccessControlType.Allow);
            security.AddAccessRule(rule);
            // Asks for initial ownership, but the calling thread only owns the mutex when
            // createdNew comes back true.
            Mutex mutex = new Mutex(true, guid, out createdNew, security);
            if (!createdNew)
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                // The message box title comes from the assembly's AssemblyTitleAttribute.
                string titleName = ((System.Reflection.AssemblyTitleAttribute)asm.GetCustomAttributes(typeof(System.Reflection.AssemblyTitleAttribute), false)[0]).Title;
                // Dropping the list here also drops any mutex taken earlier in this run, so
                // Application_Exit has nothing to release.
                _mutex = null;
                MessageBox.Show(errorMessage, titleName, MessageBoxButton.OK, MessageBoxImage.Error);
                if (Application.Current != null) { Application.Current.Shutdown(ShutdownCodes.MutexAlreadyInUse); }
                return false;
            }
            // The release order on exit is the reverse of this add order.
            _mutex.Add(mutex);
            return true;
        }

        /// <summary>
        /// Checks the buffer subsystem version, then opens the main window without blocking. A
        /// -10733 status is handled as "not running", and any other PIException exits with Generic.
        /// Returns true when the window is shown; otherwise it has already called Shutdown.
        /// </summary>
        private bool ShowMainUI(string[] bufferServerFilter, bool piapi)
        {
            // make sure this version of PI Buffer Subsystem is greater or equal to the required version for Buffering Manager
            bool correctVersion = false;
            try { OSIsoft.PI.Net.Buffer.GetVersion(); correctVersion = true; }
            catch (PIVersionNotSupportedException)
            {
                Globals.WriteMessage("The version of PI Buffer Subsystem running is not supported.", true);
                MessageBox.Show("The version of PI Buffer Subsystem running is not supported.", "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Error);
                Application.Current.Shutdown(ShutdownCodes.PIBufssVersionNotSupported);
                return false;
            }
            catch (PIException e)
            {
                if (e.StatusCode == -10733)
                {
                    string message = "The PI Buffer Subsystem is not running, please start the PI Buffer Subsystem before running Buffering Manager.";
                    Globals.WriteMessage(message, false);
                    MessageBox.Show(message, "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Error);
                    Application.Current.Shutdown(ShutdownCodes.PIBufssNotRunning);
                }
                else
                {
                    Globals.WriteMessage("Generic error communicating with the PI Buffer Subsystem: " + e.Message, true);
                    MessageBox.Show("There was a generic error communicating with the PI Buffer Subsystem service.  Please check the Windows application event log for details.", "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Error);
                    Application.Current.Shutdown(ShutdownCodes.Generic);
                }
                return false;
            }
            if (!correctVersion)
            {
                MessageBox.Show("The PI Buffer Subsystem is not running.  Please start the PI Buffer Subsystem before running Buffering Manager.", "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Error);
                Application.Current.Shutdown(ShutdownCodes.PIBufssNotRunning);
                return false;
            }
            BufferingManagerWindow window = new BufferingManagerWindow();
            // Because ShutdownMode is OnExplicitShutdown, this handler is what ends the
            // application when the main window closes.
            window.Closed += new EventHandler(startup_Closed);
            window.BufferServerFilter = bufferServerFilter;
            window.PiapiBufferEnable = piapi;
            // Show does not block. Application_Startup returns and the dispatcher keeps the
            // process alive until the window closes.
            window.Show();
            return true;

        }

        /// <summary>
        /// Ends the application with code 0 once the main window has closed.
        /// </summary>
        private void startup_Closed(object sender, EventArgs e)
        {
            if (Application.Current != null) { Application.Current.Shutdown(); }
        }

        /// <summary>
        /// Checks the buffer subsystem version the same way ShowMainUI does. With a server list, it
        /// counts the servers that are already buffered or usable. When all are found, it updates
        /// the PIClient.ini server list if needed, reloads the configuration and exits. Otherwise
        /// it exits with NotAllServersAdded in silent mode, or opens the add-server wizard with the
        /// DNS data it gathered.
        /// </summary>
        private bool AddNewServer(ref string[] addServers, bool piapi, string[] piapiServers, string[] services)
        {
            // make sure this version of PI Buffer Subsystem is greater or equal to the required version for Buffering Manager
            try { OSIsoft.PI.Net.Buffer.GetVersion(); }
            catch (PIVersionNotSupportedException)
            {
                Globals.WriteMessage("The version of PI Buffer Subsystem running is not supported.", true);
                MessageBox.Show("The version of PI Buffer Subsystem running is not supported.", "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Error);
                Application.Current.Shutdown(ShutdownCodes.PIBufssVersionNotSupported);
                return false;
            }
            catch (PIException e)
            {
                if (e.StatusCode == -10733)
                {
                    string message = "The PI Buffer Subsystem is not running, please start the PI Buffer Subsystem before running Buffering Manager.";
                    Globals.WriteMessage(message, false);
                    MessageBox.Show(message, "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Error);
                    Application.Current.Shutdown(ShutdownCodes.PIBufssNotRunning);
                }
                else
                {
                    Globals.WriteMessage("Generic error communicating with the PI Buffer Subsystem: " + e.Message, true);
                    MessageBox.Show("There was a generic error communicating with the PI Buffer Subsystem service.  Please check the Windows application event log for details.", "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Error);
                    Application.Current.Shutdown(ShutdownCodes.Generic);
                }
                return false;
            }

            // GetUpperBound(0) is -1 only for an empty array. Since RemoveEmptyEntries returns
            // null instead of an empty array, the else branch mostly handles a bare -AddServer.
            if (addServers != null && addServers.GetUpperBound(0) != -1)
            {
                BufferingWizard wizard = new BufferingWizard();
                wizard.AllBufferingSettings.Global.TempDirectory = Globals.CreateTempDirectoryIfNotExists();
                BufferedServerInformation info = null;
                // If the lookup fails, info stays null and GetFoundServerCount returns 0, so the
                // wizard branch is taken.
                try { info = OSIsoft.PI.Net.Buffer.GetBufferedServers(); }
                catch (Exception ex) { Globals.WriteMessage(string.Format("There was an error retrieving buffered server configuration: {0}", ex.Message), false); }
                // check buffered servers contains all of the servers being added
                Globals.WriteMessage("Checking existing buffered servers to see if the following servers are already configured: " + string.Join(", ", addServers), false);
                int foundServerCount = GetFoundServerCount(addServers, info);
                // Every name must be accounted for. For example, three servers give an upper bound
                // of 2, so the count must reach 3.
                if (foundServerCount == addServers.GetUpperBound(0) + 1)
                {
                    Globals.WriteMessage("All servers being added are already configured.", false);
                    if (piapi)
                    {
                        List<string> piclientList = null;
                        // PIClient.ini gets the -PIAPI= list when one was given, and otherwise the
                        // same names that were passed to -AddServer=.
                        if (piapiServers != null) { piclientList = new List<string>(piapiServers); }
                        else { piclientList = new List<string>(addServers); }
                        // The 32-bit file is updated in every case; the 64-bit file only on a
                        // 64-bit OS.
                        wizard.AllBufferingSettings.UpdateBufferedServerList(piclientList, Path.Combine(BufferingConfiguration.Get32BitPipcDirectory(), "dat", "piclient.ini"));
                        if (Environment.Is64BitOperatingSystem)
                        {
                            wizard.AllBufferingSettings.UpdateBufferedServerList(piclientList, Path.Combine(BufferingConfiguration.Get64BitPipcDirectory(), "dat", "piclient.ini"));
                        }
                    }
                    Globals.WriteMessage("Reloading configuration", false);
                    // A failed reload is logged, and the application still exits with code 0.
                    try { OSIsoft.PI.Net.Buffer.ReloadConfiguration(); }
                    catch (Exception ex) { Globals.WriteError(ex); }
                    if (Application.Current != null) { Application.Current.Shutdown(); }
                    return true;
                }
                else
                {
                    // Silent mode never shows the wizard; the exit code tells the caller that some
                    // servers still need configuring.
                    if (_silent) { Application.Current.Shutdown(ShutdownCodes.NotAllServersAdded); return true; }
                    Globals.WriteMessage("Not all servers being added are already or can be automatically configured, displaying Add New Server wizard.", false);
                    // The wizard receives the DNS bags that GetFoundServerCount filled, so it can
                    // reuse those lookups.
                    AddNewServerWindow window = new AddNewServerWindow()
                    {
                        KstInfo = _kstDnsEntries,
                        AddServerInfo = _addServerDnsEntries,
                        WizardType = Globals.Wizards.AddServerWizard,
                        PiapiBufferEnable = piapi,
                        AddServers = addServers,
                        PIClientINIServers = piapiServers,
                        MakeServiceDependentOnBuffering = services,
                    };
                    window.Show();
                }
            }
            else
            {
                // Without a server list no DNS lookups were made, so the window gets no KstInfo or
                // AddServerInfo.
                AddNewServerWindow window = new AddNewServerWindow()
                {
                    WizardType = Globals.Wizards.AddServerWizard,
                    PiapiBufferEnable = piapi,
                    PIClientINIServers = piapiServers,
                    AddServers = addServers,
                    MakeServiceDependentOnBuffering = services,
                };
                window.Show();
            }
            return true;
        }

        /// <summary>
        /// Returns true when startup may go on, and false after Shutdown has been called. The first
        /// branch handles buffer subsystem buffering being off in PIClient.ini and always asks the
        /// user first. The second handles only API buffering being off, when requested; there a
        /// non-administrator is relaunched elevated without a prompt.
        /// </summary>
        private bool IsBufferingEnabled(bool piapi, bool fromIcu)
        {
            if (BufferingConfiguration.IsPIClientIniBufssDisabled())
            {
                if (MessageBoxResult.Yes == MessageBox.Show("Buffering via the PI Buffer Subsystem has been disabled, would you like to enable it now?", "Buffering Manager", MessageBoxButton.YesNo, MessageBoxImage.Question))
                {
                    // A non-administrator starts an elevated copy with
                    // -SilentSetPIClientINIBufferingToOn and waits for it to exit. The child's
                    // exit code is not checked, and startup then continues at the fromIcu check
                    // below.
                    if (!IsAdmin())
                    {
                        string arguments;
                        if (piapi) { arguments = "-SilentSetPIClientINIBufferingToOn -PIAPI"; }
                        else { arguments = "-SilentSetPIClientINIBufferingToOn"; }
                        try { Restart(arguments, true); }
                        catch (Win32Exception win32Exception)
                        {
                            if (win32Exception.NativeErrorCode == 1223)
                            {
                                Globals.WriteMessage("Operation canceled by user, application exiting.", true);
                                MessageBox.Show("Operation canceled by user, application exiting.", "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Error);
                                Application.Current.Shutdown(ShutdownCodes.AdminPrivilegesNotGranted);
                                return false;
                            }
                            else
                            {
                                Globals.WriteMessage(string.Format("Generic error when relaunching elevated process: {0}", win32Exception.Message), true);
                                MessageBox.Show(string.Format("Generic error when relaunching elevated process: {0}", win32Exception.Message), "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Error);
                                Application.Current.Shutdown(ShutdownCodes.Generic);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // The last load time is captured before the INI is edited, so
                        // WaitForConfigurationToLoad can tell when a newer configuration has been
                        // loaded.
                        DateTime? lastConfigLodad = null;
                        try { lastConfigLodad = OSIsoft.PI.Net.Buffer.GetLastConfigurationLoadTime(); }
                        catch (Exception ex) { string msg = string.Format("Unable to retrieve last configuration load time: {0}", ex.Message); Globals.WriteMessage(msg, false); }

                        // The buffer subsystem flag is enabled first; the API flag follows only
                        // when piapi is set.
                        int retValue = BufferingConfiguration.UpdatePIClientIniBufssToEnabled();
                        if (retValue != 0)
                        {
                            MessageBox.Show(string.Format("There was an error updating the PIClient.ini.  {0}", retValue), "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Error);
                            Application.Current.Shutdown(ShutdownCodes.PIBufferingCouldNotBeEnabled);
                            return false;
                        }
                        if (piapi)
                        {
                            retValue = BufferingConfiguration.UpdatePIClientIniApiBufferToEnabled();
                            if (retValue != 0)
                            {
                                MessageBox.Show(string.Format("There was an error updating the PIClient.ini.  {0}", retValue), "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Error);
                                Application.Current.Shutdown(ShutdownCodes.PIBufferingCouldNotBeEnabled);
                                return false;
                            }
                        }

                        // This call is not wrapped, so a failure reaches
                        // Application_DispatcherUnhandledException, which exits with Generic.
                        OSIsoft.PI.Net.Buffer.ReloadConfiguration();

                        // When the earlier load time could not be read, the wait is skipped and
                        // startup goes on at once.
                        if (lastConfigLodad != null) { if (!Globals.WaitForConfigurationToLoad(lastConfigLodad, _silent)) { Application.Current.Shutdown(ShutdownCodes.PIBufferingCouldNotBeEnabled); return false; } }
                    }
                    // When started from PI-ICU, the user is told to finish there, and the
                    // application exits with code 0 instead of opening any window.
                    if (fromIcu)
                    {
                        MessageBox.Show("Please use the PI ICU to complete buffering configuration.", "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Information);
                        Application.Current.Shutdown(); return false;
                    }
                }
                // if the user says no to turning on buffering, close application
                else { Application.Current.Shutdown(ShutdownCodes.PIBufferingNotEnabled); return false; }
            }
            else if (piapi && BufferingConfiguration.IsPIClientIniApiBufferDisabled())
            {
                // piapi is already true inside this branch. A non-administrator is relaunched
                // elevated without being asked, and the prompt only appears in the administrator
                // branch below.
                if (!IsAdmin())
                {
                    string arguments;
                    if (piapi) { arguments = "-SilentSetPIClientINIBufferingToOn -PIAPI"; }
                    else { arguments = "-SilentSetPIClientINIBufferingToOn"; }
                    try { Restart(arguments, true); }
                    catch (Win32Exception win32Exception)
                    {
                        if (win32Exception.NativeErrorCode == 1223)
                        {
                            Globals.WriteMessage("Operation canceled by user, application exiting.", true);
                            MessageBox.Show("Operation canceled by user, application exiting.", "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Error);
                            Application.Current.Shutdown(ShutdownCodes.AdminPrivilegesNotGranted);
                            return false;
                        }
                        else
                        {
                            Globals.WriteMessage(string.Format("Generic error when relaunching elevated process: {0}", win32Exception.Message), true);
                            MessageBox.Show(string.Format("Generic error when relaunching elevated process: {0}", win32Exception.Message), "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Error);
                            Application.Current.Shutdown(ShutdownCodes.Generic);
                            return false;
                        }
                    }
                }
                else
                {
                    // An administrator is asked first. Answering "No" continues startup normally
                    // unless the parent was PI-ICU, in which case the application exits with
                    // PIBufferingNotEnabled.
                    if (MessageBoxResult.Yes == MessageBox.Show("PI API buffering via the PI Buffer Subsystem has been disabled, would you like to enable it now?", "Buffering Manager", MessageBoxButton.YesNo, MessageBoxImage.Question))
                    {
                        DateTime? lastConfigLodad = null;
                        try { lastConfigLodad = OSIsoft.PI.Net.Buffer.GetLastConfigurationLoadTime(); }
                        catch (Exception ex) { string msg = string.Format("Unable to retrieve last configuration load time: {0}", ex.Message); Globals.WriteMessage(msg, false); }

                        // Only the API flag changes here, and its failure uses
                        // PIApiBufferingCouldNotBeEnabled rather than the buffer subsystem code.
                        int retValue = BufferingConfiguration.UpdatePIClientIniApiBufferToEnabled();
                        if (retValue != 0)
                        {
                            MessageBox.Show(string.Format("There was an error updating the PIClient.ini.  {0}", retValue), "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Error);
                            Application.Current.Shutdown(ShutdownCodes.PIApiBufferingCouldNotBeEnabled);
                            return false;
                        }

                        OSIsoft.PI.Net.Buffer.ReloadConfiguration();

                        if (lastConfigLodad != null) { if (!Globals.WaitForConfigurationToLoad(lastConfigLodad, _silent)) { Application.Current.Shutdown(ShutdownCodes.PIBufferingCouldNotBeEnabled); return false; } }

                        // As in the first branch, a PI-ICU parent ends the application once API
                        // buffering has been turned on.
                        if (fromIcu)
                        {
                            MessageBox.Show("Please use the PI ICU to complete buffering configuration.", "Buffering Manager", MessageBoxButton.OK, MessageBoxImage.Information);
                            Application.Current.Shutdown(); return false;
                        }
                    }
                    else if (fromIcu) { Application.Current.Shutdown(ShutdownCodes.PIBufferingNotEnabled); return false; }
                }
            }
            // Reached when nothing needed changing, or after an elevated child or an in-process
            // edit succeeded without a PI-ICU parent.
            return true;
        }

        /// <summary>
        /// Decides whether and how to migrate from the legacy buffering. It returns false only when
        /// one of the checks in the !newInstall block says no upgrade is needed. Otherwise it runs
        /// SilentUpgradeBufss or the modal wizard and returns true. dialogResult is non-null only
        /// when the wizard was shown. The local silent flag starts from _silent and may be forced
        /// on.
        /// </summary>
        private bool UpgradeBufss(bool piapi, bool newInstall, bool setupStoppedBufserv, ref Version previousBufss, bool setupStoppedBufservX64, bool setupStoppedBufss, bool dataArchiveSetup, out bool? dialogResult)
        {
            dialogResult = null;
            Globals.WriteMessage("Upgrade mode enabled.", false);
            bool silent = _silent;
            // Read once and used both in the skip checks and in the new-install override near the
            // end.
            bool piclientApiBuffer = BufferingConfiguration.IsPIClientIniApiBufferEnabled();

            // is upgrade necessary
            if (!newInstall)
            {
                //check if the upgrade file is present, if it is don't run upgrade
                if (File.Exists(Globals.GetUpgradeFileName())) { Globals.WriteMessage("Existing PI Buffering upgrade file found, do not run upgrade wizard.", false); return false; }

                //bufservice or bufserv configuartion files exist, we don't need to run the Upgrade Wizard
                bool configurationFileExists = false;
                try { configurationFileExists = BufferingConfiguration.IfConfigurationFileExists(); }
                catch (Exception ex) { Globals.WriteMessage(string.Format("Unable to verify if existing configuration file exists, assuming not.\n{0}", ex.Message), false); }
                if (configurationFileExists)
                {
                    Globals.WriteMessage("Existing PI Buffer Subsystem configuration file found, do not run upgrade wizard.", false);
                    return false;
                }

                //bufss is higher version, we don't need to run the upgrade wizard
                if (previousBufss != null && previousBufss != new Version(0, 0))
                {
                    if (previousBufss >= new Version(4, 3))
                    {
                        Globals.WriteMessage("PI Bufss Subsystem 4.3 already installed, will not upgrade.", false);
                        return false;
                    }
                }

                // These four probes feed both the skip decision and the force-silent decision
                // below.
                bool preUpgradePIClientIniBufss = BufferingConfiguration.IsPreUpgradePIClientIniBufssEnabled();
                bool pibufssServiceRunningOrAuto = Globals.IsServiceRunningOrSetToAuto("pibufss");
                bool isPiSdkBuffering = BufferingConfiguration.IsPISDKBufferEnabled();
                bool notInstalledOrDisabled = Globals.DoesServiceNotExistOrDisabled("pibufss");
                // if bufserv is not being used and pibufss was not set to on then don't run UI
                if (!isPiSdkBuffering && !piclientApiBuffer)
                {
                    // The upgrade is skipped only when all of these hold: neither SDK nor API
                    // buffering is on; pibufss is off in the INI or its service is missing or
                    // disabled; setup did not stop pibufss; and the service is neither running nor
                    // set to automatic. The full set of values is logged.
                    if (!preUpgradePIClientIniBufss || notInstalledOrDisabled)
                    {
                        if (!setupStoppedBufss && !pibufssServiceRunningOrAuto)
                        {
                            StringBuilder builder = new StringBuilder("Upgrade Wizard not needed, bufserv and pibufss not configured to be used.");
                            builder.AppendLine().AppendFormat("PISDK Buffering Enabled: {0}", isPiSdkBuffering);
                            builder.AppendLine().AppendFormat("PIClient.ini set to use bufserv: {0}", piclientApiBuffer);
                            builder.AppendLine().AppendFormat("PIClient.ini set to use pibufss: {0}", preUpgradePIClientIniBufss);
                            builder.AppendLine().AppendFormat("PI Buffer subsystem service is disabled: {0}", notInstalledOrDisabled);
                            builder.AppendLine().AppendFormat("Setup kit stopped pibufss service prior to running: {0}", setupStoppedBufss);
                            builder.AppendLine().AppendFormat("PIBufss service is running or set to automatic: {0}", pibufssServiceRunningOrAuto);
                            Globals.WriteMessage(builder.ToString(), false);
                            return false;
                        }
                    }
                }

                bool preUpgradePIClientIniBufssSpecified = BufferingConfiguration.IsPreUpgradePIClientIniBufssSpecified();
                // Only an interactive run can be switched to silent, and the first rule that
                // matches wins.
                if (!silent)
                {
                    // With API buffering off, the legacy service is not in use, so there is
                    // nothing for the user to choose and the upgrade runs silently.
                    if (!piclientApiBuffer)
                    {
                        Globals.WriteMessage("Bufserv is not being used due to [APIBUFFER]BUFFERING=0 in PIClient.ini, force upgrade to be silent.", false);
                        silent = true;
                    }
                    else if (preUpgradePIClientIniBufssSpecified && preUpgradePIClientIniBufss && !notInstalledOrDisabled)
                    {
                        Globals.WriteMessage("Bufserv is not being used due to [PIBUFSS]BUFFERING=1 in PIClient.ini and service is not disabled, force upgrade to be silent.", false);
                        silent = true;
                    }
                    else if (!preUpgradePIClientIniBufssSpecified && (isPiSdkBuffering || setupStoppedBufss || pibufssServiceRunningOrAuto))
                    {
                        StringBuilder builder = new StringBuilder("Bufserv is not being used due to [PIBUFSS]BUFFERING=1 not being set in PIClient.ini and...");
                        builder.AppendLine().AppendFormat("PISDK Buffering Enabled: {0}", isPiSdkBuffering);
                        builder.AppendLine().AppendFormat("Setup kit stopped pibufss service prior to running: {0}", setupStoppedBufss);
                        builder.AppendLine().AppendFormat("PIBufss service is running or set to automatic: {0}", pibufssServiceRunningOrAuto);
                        builder.AppendLine().AppendFormat("Force upgrade to be silent.");
                        Globals.WriteMessage(builder.ToString(), false);
                        silent = true;
                    }
                }
            }

            //if bufserv is running (Buffer Health Monitor), or the piclient.ini file is configured to use bufserv (API Buffering 4.0)
            //then don't treat as a new install to be consistent with the upgrade wizard
            bool isBufservRunningOrAuto = Globals.IsBufservRunningOrSetToAuto();
            // A running or automatic legacy service, or API buffering in the INI, turns newInstall
            // off even when the caller passed true, so the wizard treats the machine as an
            // upgrade.
            if (isBufservRunningOrAuto || piclientApiBuffer) { newInstall = false; }

            // The silent path returns true with dialogResult still null, so callers do not treat
            // it as a cancel.
            if (silent) { SilentUpgradeBufss(setupStoppedBufserv, setupStoppedBufservX64, dataArchiveSetup); return true; }

            AddNewServerWindow upgradeWizard = new AddNewServerWindow();
            upgradeWizard.WizardType = Globals.Wizards.UpgradeWizard;
            upgradeWizard.PiapiBufferEnable = piapi;
            upgradeWizard.NewInstall = newInstall;
            // ShowDialog blocks until the wizard closes; its result is passed back through
            // dialogResult.
            dialogResult = upgradeWizard.ShowDialog();
            return true;
        }

        /// <summary>
        /// Counts how many of addServers can be treated as already buffered. It returns 0 when
        /// there is no buffered configuration. Names in the Known Servers Table are looked up, and
        /// missing ones are added. In silent mode a default buffering connection is also tested. It
        /// also leaves the DNS lookups in _addServerDnsEntries and _kstDnsEntries for the
        /// add-server window.
        /// </summary>
        private static int GetFoundServerCount(string[] addServers, BufferedServerInformation bufferedServers)
        {
            int foundServerCount = 0;
            if (bufferedServers != null && bufferedServers.LogicalServers != null)
            {
                // Recreated only when there is configuration to compare against; otherwise the bag
                // keeps whatever an earlier call left, which is null on the first call.
                _addServerDnsEntries = new ConcurrentBag<Tuple<string, IPHostEntry>>();
                Task addServerTask = null;
                if (addServers != null)
                {
                    addServerTask = Task.Factory.StartNew(() => Parallel.ForEach(addServers, (addServerName) =>
                        {
                            if (string.IsNullOrEmpty(addServerName)) { return; }
                            // A loopback name is logged as unsupported, counted as found, and
                            // never added to the bag, so it gets no further checks.
                            if (Globals.IsAddressLoopback(addServerName))
                            {
                                // treat as existing
                                Globals.WriteMessage(string.Format("Server passed in is the loopback address.  The loopback address is not supported.  {0}", addServerName), false);
                                ++foundServerCount;
                                return;
                            }
                            IPHostEntry entry = null;
                            try { entry = Dns.GetHostEntry(addServerName); Globals.WriteMessage(string.Format("Successfully looked up DNS entry for server to be added '{0}'", addServerName), false); }
                            catch (Exception ex) { Globals.WriteMessage(string.Format("Unable to lookup DNS entry for server to be added '{0}'.  {1}", addServerName, ex.Message), false); }
                            // A failed lookup still adds the name with a null entry, so the plain
                            // name comparisons below still apply to it.
                            _addServerDnsEntries.Add(new Tuple<string, IPHostEntry>(addServerName, entry));
                        }
                    ));
                }

                ConcurrentBag<Tuple<string, IPHostEntry>> existingConfigurationDnsEntries = new ConcurrentBag<Tuple<string, IPHostEntry>>();
                Task existingConfigurationTask = null;
                // Resolves every physical server of every logical server with nested parallel
                // loops, and runs at the same time as the add-server lookups above.
                existingConfigurationTask = Task.Factory.StartNew(() => Parallel.ForEach(bufferedServers.LogicalServers, (logical) =>
                {
                    if (logical.Value != null && logical.Value.PhysicalServersBufferConfiguration != null)
                    {
                        Parallel.ForEach(logical.Value.PhysicalServersBufferConfiguration, (physical) =>
                            {
                                IPHostEntry entry = null;
                                try { entry = Dns.GetHostEntry(physical.Key); Globals.WriteMessage(string.Format("Successfully looked up DNS entry for existing configured buffered server '{0}'", physical.Key), false); }
                                catch (Exception ex) { Globals.WriteMessage(string.Format("Unable to lookup DNS entry for existing configured buffered server '{0}'.  {1}", physical.Key, ex.Message), false); }
                                existingConfigurationDnsEntries.Add(new Tuple<string, IPHostEntry>(physical.Key, entry));
                            }
                        );
                    }
                }));

                // If either task fails, the count gathered so far is returned at once, which at
                // that point covers only loopback names.
                if (addServerTask != null)
                {
                    try { addServerTask.Wait(); }
                    catch (AggregateException a)
                    {
                        StringBuilder builder = new StringBuilder("Error retrieving DNS entries for servers being added.");
                        a = a.Flatten();
                        foreach (Exception ex in a.InnerExceptions) { builder.AppendLine(ex.Message); }
                        Globals.WriteMessage(builder.ToString(), true);
                        return foundServerCount;
                    }
                    catch (Exception ex) { Globals.WriteMessage(string.Format("Generic error retrieving DNS entries for servers being added.  {0}", ex.Message), true); return foundServerCount; }
                }

                if (existingConfigurationTask != null)
                {
                    try { existingConfigurationTask.Wait(); }
                    catch (AggregateException a)
                    {
                        StringBuilder builder = new StringBuilder("Error retrieving DNS entries for existing known servers table entries.");
                        a = a.Flatten();
                        foreach (Exception ex in a.InnerExceptions) { builder.AppendLine(ex.Message); }
                        Globals.WriteMessage(builder.ToString(), true);
                        return foundServerCount;
                    }
                    catch (Exception ex) { Globals.WriteMessage(string.Format("Generic error retrieving DNS entries for existing known servers table entries.  {0}", ex.Message), true); return foundServerCount; }
                }

                if (_addServerDnsEntries != null)
                {
                    foreach (Tuple<string, IPHostEntry> addServerEntry in _addServerDnsEntries)
                    {
                        if (!string.IsNullOrEmpty(addServerEntry.Item1))
                        {
                            bool serverFound = false;
                            // Tries these match rules in order: the names are equal; the added
                            // name's resolved host name equals the existing name; any resolved
                            // address of the added name equals the existing name; the added name
                            // equals the existing name's resolved host name; or the two resolved
                            // address lists share an address. For example, "node1" and
                            // "node1.corp" that resolve to the same address match on the last
                            // rule.
                            foreach (Tuple<string, IPHostEntry> existingConfigurationEntry in existingConfigurationDnsEntries)
                            {
                                if (!string.IsNullOrEmpty(addServerEntry.Item1))
                                {
                                    // compare server names passed in by Setup wizard to existing buffered servers
                                    if (string.Equals(addServerEntry.Item1, existingConfigurationEntry.Item1, StringComparison.CurrentCultureIgnoreCase)) { serverFound = true; break; }
                                    // compare server name passed in by Setup wizard to the name associated with the IPHostEntry for existing buffered servers
                                    else if (addServerEntry.Item2 != null)
                                    {
                                        if (string.Equals(addServerEntry.Item2.HostName, existingConfigurationEntry.Item1, StringComparison.CurrentCultureIgnoreCase)) { serverFound = true; break; }
                                        else
                                        {
                                            // compare ip names associated with IPHostEntry to existing buffered servers
                                            foreach (IPAddress ipValue in addServerEntry.Item2.AddressList)
                                            {
                                                if (string.Equals(ipValue.ToString(), existingConfigurationEntry.Item1, StringComparison.CurrentCultureIgnoreCase)) { serverFound = true; break; }
                                            }
                                        }
                                        if (serverFound) { break; }
                                    }
                                    //compare IPHost entry name for existing buffered server to server names passed in by Setup wizard
                                    if (existingConfigurationEntry.Item2 != null)
                                    {
                                        if (string.Equals(addServerEntry.Item1, existingConfigurationEntry.Item2.HostName, StringComparison.CurrentCultureIgnoreCase)){ serverFound = true; break; }
                                        else if (addServerEntry.Item2 != null)
                                        {
                                            // compare IPHostEntry name for existing buffered server  to IPHostEntry name for server passed in my setup wizard
                                            if (string.Equals(addServerEntry.Item2.HostName, existingConfigurationEntry.Item1, StringComparison.CurrentCultureIgnoreCase)) { serverFound = true; break; }
                                            else
                                            {
                                                // compare multiple ip names associated with IPHostEntry (existing buffered server name) to IPHostEntry (name passed in by Setup Wizard)
                                                foreach (IPAddress ipValue1 in addServerEntry.Item2.AddressList)
                                                {
                                                    foreach (IPAddress ipValue2 in existingConfigurationEntry.Item2.AddressList)
                                                    {
                                                        if (ipValue1.ToString() == ipValue2.ToString()) { serverFound = true; break; }
                                                    }
                                                    if (serverFound) { break; }
                                                }
                                            }
                                        }
                                        if (serverFound) { break; }
                                    }
                                }
                            }
                            // check the KST
                            ConnectionEntity kstEntry = null;
                            // A match found in the existing buffered configuration counts here. A
                            // miss can still be counted later by the silent default-connection
                            // test.
                            if (serverFound) { ++foundServerCount; Globals.WriteMessage(string.Format("Found an existing buffered connection for server '{0}'", addServerEntry.Item1), false); }
                            else { Globals.WriteMessage(string.Format("No existing buffered connection found for server '{0}'", addServerEntry.Item1), false); }
                            // The Known Servers Table bag is built once per process and then
                            // reused for every later name and later call.
                            if (_kstDnsEntries == null) { GetKstDnsEntries(); }
                            foreach (Tuple<string, string, ConnectionEntity, IPHostEntry> kstEntries in _kstDnsEntries)
                            {
                                // Globals.AnyNameMatch decides whether a table entry matches; the
                                // first match supplies the connection entity.
                                if (Globals.AnyNameMatch(kstEntries, addServerEntry)) 
                                { 
                                    Globals.WriteMessage(string.Format("Found a Known Servers Table match for server '{0}'", addServerEntry.Item1), false);
                                    kstEntry = kstEntries.Item3;
                                    break;
                                }
                            }
                            bool addedKstEntry = false;
                            // A server missing from the table gets a new entry whose name and path
                            // are the given name, with port 5450. If AddAndConfirmConnection
                            // succeeds, the entry is read back and its DNS data is added to
                            // _kstDnsEntries, so later names can match it as well.
                            if (kstEntry == null) 
                            { 
                                Globals.WriteMessage(string.Format("No Known Servers Table entry found for server '{0}'", addServerEntry.Item1), false);
                                ConnectionEntity newKstEntry = new ConnectionEntity();
                                newKstEntry.Name = addServerEntry.Item1;
                                newKstEntry.ServerPath = addServerEntry.Item1;
                                newKstEntry.ServerPort = 5450;
                                string errorMessage;
                                if (Globals.AddAndConfirmConnection(newKstEntry, out errorMessage))
                                {
                                    addedKstEntry = true;
                                    try { kstEntry = Globals.PISDKRegDP.GetConnection(addServerEntry.Item1); }
                                    catch (Exception ex) { Globals.WriteMessage(string.Format("Error retrieving server from the KST '{0}'. {1}", addServerEntry.Item1, ex.Message), true); }
                                    if (kstEntry != null)
                                    {
                                        DomainTable domainTable = Globals.PISDKRegDP.GetTable<DomainTable>(TableType.Domain);
                                        AddKstDnsEntry(kstEntry.Name, kstEntry, domainTable);
                                    }
                                }
                            }
                            // Only servers not found in the buffered configuration but present in
                            // the table reach this point; its service details decide whether a
                            // default buffering connection is tried.
                            if (!serverFound && kstEntry != null)
                            {
                                if (Globals.PISDKRegDP == null) { Globals.PISDKRegDP = new PISDKRegistryDirectoryProvider(); }
                                Globals.WriteMessage(string.Format("Retrieving entry details from known servers table for connection '{0}'", kstEntry.Name), false);
                                PIServerServiceEntity kstService = Globals.PISDKRegDP.GetService(kstEntry) as PIServerServiceEntity;
                                if (kstService == null) { Globals.WriteMessage(string.Format("Unable to retrieve entry details for connection '{0}'", kstEntry.Name), false); }
                                else
                                {
                                    bool confirm = true;
                                    if (!addedKstEntry)
                                    {
                                        string confirmMessage;
                                        // An entry that was just added was already confirmed when
                                        // it was created. An existing entry is re-confirmed only
                                        // when its service has no roles.
                                        if (kstService.Roles == null || kstService.Roles.Count == 0) { confirm = Globals.ConfirmConnection(kstService.Name, out confirmMessage); }
                                    }
                                    // Only silent mode tests the default connection and counts a
                                    // success. In interactive mode a miss is left for the wizard
                                    // to handle.
                                    if (confirm && _silent)
                                    {
                                        string errorMessage = string.Empty;
                                        PIStatus status = default(PIStatus);
                                        bool testFlag = false;
                                        Globals.WriteMessage(string.Format("Check buffering connection to '{0}' using default settings", kstService.Name), false);
                                        // Any exception from the test is swallowed, which leaves
                                        // testFlag false and the server uncounted.
                                        try { testFlag = OSIsoft.PI.Net.Buffer.CanCreateBuffer(kstService, ref status, ref errorMessage); }
                                        catch { }
                                        if (testFlag)
                                        {
                                            Globals.WriteMessage(string.Format("Buffering connection to '{0}' using default settings was successful, no additional configuration needed.", kstService.Name), false);
                                            ++foundServerCount;
                                        }
                                        else { Globals.WriteMessage(string.Format("Buffering connection to '{0}' using default settings failed.  {1}", kstService.Name, errorMessage), false); }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return foundServerCount;
        }

        /// <summary>
        /// Replaces _kstDnsEntries with a fresh bag of DNS lookups for every non-alias connection
        /// in the Known Servers Table. If the table cannot be read, the bag stays empty.
        /// </summary>
        private static void GetKstDnsEntries()
        {
            _kstDnsEntries = new ConcurrentBag<Tuple<string, string, ConnectionEntity, IPHostEntry>>();
            ConnectionTable kstTable = null;
            try { kstTable = Globals.PISDKRegDP.GetTable<ConnectionTable>(TableType.Connections); }
            catch (Exception) { }
            DomainTable domainTable = Globals.PISDKRegDP.GetTable<DomainTable>(TableType.Domain);
            if (kstTable != null && kstTable.Connections != null)
	        {
                ConnectionList connection = kstTable.Connections;
                Parallel.ForEach(connection, new Action<KeyValuePair<string,ConnectionEntity>>((item) =>
			    {
                    // Aliases are skipped, so only real connections are resolved and matched.
                    if (item.Value.IsAlias) { return; }
                    AddKstDnsEntry(item.Key, item.Value, domainTable);
			    }));
	        }
        }

        /// <summary>
        /// Adds DNS lookup results for one table connection. For a collective, one tuple is added
        /// per member, holding the member's name and that host's path from the domain table.
        /// Otherwise one tuple is added with the entity's Name and ServerPath, although the lookup
        /// itself uses entryName.
        /// </summary>
        private static void AddKstDnsEntry(string entryName, ConnectionEntity ce, DomainTable domainTable)
        {
            if (ce.Binding is PICollectiveBinding)
            {
                PIRoleSettingsList roleSettings = ((PICollectiveBinding)ce.Binding).RoleSettings;
                Parallel.ForEach(roleSettings, member =>
                {
                    IPHostEntry entry = null;
                    try { entry = Dns.GetHostEntry(member.Value.Name); Globals.WriteMessage(string.Format("Successfully looked up DNS entry for KST member node '{0}'", member.Value.Name), false); }
                    catch (Exception ex) { Globals.WriteMessage(string.Format("Unable to lookup DNS entry for KST member node '{0}'.  {1}", member.Value.Name, ex.Message), false); }
                    // The member's path comes from the domain table's Hosts entry for that member
                    // name.
                    _kstDnsEntries.Add(new Tuple<string, string, ConnectionEntity, IPHostEntry>(member.Value.Name, domainTable.Hosts[member.Value.Name].Path, ce, entry));
                }
                );
            }
            else
            {
                IPHostEntry entry = null;
                try { entry = Dns.GetHostEntry(entryName); Globals.WriteMessage(string.Format("Successfully looked up DNS entry for KST server '{0}'", entryName), false); }
                catch (Exception ex) { Globals.WriteMessage(string.Format("Unable to lookup DNS entry for KST server '{0}'.  {1}", entryName, ex.Message), false); }
                _kstDnsEntries.Add(new Tuple<string, string, ConnectionEntity, IPHostEntry>(ce.Name, ce.ServerPath, ce, entry));
            }
        }

        /// <summary>
        /// Performs the upgrade without UI. It loads the legacy settings, chooses a queue path,
        /// sets the service account SID, then rewrites PIClient.ini and the buffering configuration
        /// XML. After that it reconfigures and starts pibufss, checks the server connections, and
        /// finally writes the upgrade report. The order matters: the INI is inspected before it is
        /// cleaned, and the XML is written before the services are restarted.
        /// </summary>
        private static void SilentUpgradeBufss(bool setupStoppedBufserv, bool setupStoppedBufservX64, bool dataArchiveSetup)
        {
            Globals.WriteMessage("Silent upgrade running.", false);
            // TaskScheduler.FromCurrentSynchronizationContext needs a current synchronization
            // context, so this method must run on the UI thread.
            Globals.MakeSilent(TaskScheduler.FromCurrentSynchronizationContext());
            BufferingWizard wizard = new BufferingWizard();
            wizard.AllBufferingSettings.Global.TempDirectory = Globals.CreateTempDirectoryIfNotExists();
            wizard.GetBufferingService();
            wizard.Interfaces.FullInterfaceScan();
            Globals.WriteMessage("Read BSL from piclient.ini.", false);
            wizard.PIClientINIServers = BufferingConfiguration.GetPIClientIniServerInformation();
            Globals.WriteMessage("Read existing buffering configuration XML file.", false);
            wizard.AllBufferingSettings.Global.BufferingConfigurationXml = BufferingConfiguration.ReadLegacySettings();
            Globals.WriteMessage("Read local machine drive information.", false);
            wizard.AllBufferingSettings.Global.UpdateDriveInfo();

            // The queue path comes from the first source available: the path already set in the
            // existing configuration XML; otherwise the best buffer location when setup stopped a
            // legacy service; otherwise a path derived from the dat directory under the PIPC path.
            if (wizard.AllBufferingSettings.Global.BufferingConfigurationXml != null && wizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig != null && wizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig != null && !string.IsNullOrWhiteSpace(wizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig.queuePath))
            {
                Globals.VerifyDirectoryExistsAndSetSecurity(wizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig.queuePath);
                wizard.AllBufferingSettings.Global.BufferQueuePath = wizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig.queuePath;
            }
            else if (setupStoppedBufserv || setupStoppedBufservX64)
            {
                if (wizard.AllBufferingSettings.Global.BufferingConfigurationXml == null) { wizard.AllBufferingSettings.Global.BufferingConfigurationXml = new BufferingConfiguration(); }
                if (wizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig == null) { wizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig = new BufferingConfigurationGlobalConfig(); }
                if (wizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig == null) { wizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig = new physicalSrvConfigType(); }
                // The chosen location is written both to the settings and to the XML's default
                // physical server configuration, so the two stay the same.
                wizard.AllBufferingSettings.Global.BufferQueuePath = wizard.AllBufferingSettings.Global.GetBestBufferLocation();
                wizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig.queuePath = wizard.AllBufferingSettings.Global.BufferQueuePath;
                Globals.VerifyDirectoryExistsAndSetSecurity(wizard.AllBufferingSettings.Global.BufferQueuePath);
            }
            else
            {
                Globals.GetPIPCPath();
                string origDirectory = Path.Combine(Globals.PIPCPath, "dat");
                string queuePath = origDirectory;
                if (!string.IsNullOrEmpty(origDirectory) && origDirectory.Length > 2)
                {
                    // For a local path, the first three characters form the drive root. For
                    // example, "D:\PIPC\dat" gives "D:\", which is passed to GetQueuePathForDrive.
                    if (!origDirectory.StartsWith("\\\\")) { queuePath = Globals.GetQueuePathForDrive(origDirectory.Substring(0, 3)); }
                    else
                    {
                        // For a UNC path, the queue path is cut back to the share root. For
                        // example, in "\\h\s\d" the separator after "h" is at index 3 and the next
                        // one is at index 5, so the result is "\\h\s" plus a separator. With no
                        // separator after the share name, the whole path is used.
                        int firstIndex = origDirectory.IndexOf(Path.DirectorySeparatorChar, 2);
                        int nextIndex;
                        if (firstIndex + 1 > origDirectory.Length) { nextIndex = -1; }
                        else { nextIndex = origDirectory.IndexOf(Path.DirectorySeparatorChar, firstIndex + 1); }
                        if (nextIndex == -1) { queuePath = origDirectory; }
                        else
                        {
                            queuePath = origDirectory.Substring(0, nextIndex);
                            queuePath += Path.DirectorySeparatorChar;
                        }
                    }
                }
                wizard.AllBufferingSettings.Global.BufferQueuePath = queuePath;
                // Queue files are moved from the dat directory to the new path; when the two are
                // equal, the source and target are the same directory.
                Globals.MoveQueueFiles(origDirectory, queuePath);
                if (wizard.AllBufferingSettings.Global.BufferingConfigurationXml == null) { wizard.AllBufferingSettings.Global.BufferingConfigurationXml = new BufferingConfiguration(); }
                if (wizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig == null) { wizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig = new BufferingConfigurationGlobalConfig(); }
                if (wizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig == null) { wizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig = new physicalSrvConfigType(); }
                wizard.AllBufferingSettings.Global.BufferingConfigurationXml.globalConfig.defaultPhysicalSrvConfig.queuePath = wizard.AllBufferingSettings.Global.BufferQueuePath;
            }
            // The servers are loaded after the queue path is set and before the account step,
            // which updates each server's connection type.
            wizard.LoadServers();         


            ServiceAccountInformation.AccountType accountType = wizard.AllBufferingSettings.Global.BufferingAccountInformation.BufferingServiceAccountType;
            // A managed service account gets the SID of the machine account (the machine name plus
            // "$") when the machine reports a domain name. With no domain, or if that lookup
            // fails, the SID is cleared and every server is switched to a Secure connection.
            // Another named account gets its own SID, with errors only logged; other account types
            // are left unchanged.
            switch (accountType)
            {
                case ServiceAccountInformation.AccountType.DomainOrLocalGroupMSA:
                    if (!string.IsNullOrEmpty(System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName))
                    {
                        try { wizard.AllBufferingSettings.Global.AccountSid = Globals.GetAccountSid(wizard.AllBufferingSettings.Global.DefaultTrustInformation.Machine + "$"); }
                        catch (Exception) { Globals.WriteMessage("Unable to get machine SID, assuming machine is not on a domain.", false); wizard.AllBufferingSettings.Global.AccountSid = null; foreach (BufferedServerSettings s in wizard.AllBufferingSettings.Servers) { s.ConnectionType = MemberNode.ConnectionTypes.Secure; } }
                    }
                    else
                    {
                        Globals.WriteMessage("Machine is not on a domain.", false);
                        wizard.AllBufferingSettings.Global.AccountSid = null; foreach (BufferedServerSettings s in wizard.AllBufferingSettings.Servers) { s.ConnectionType = MemberNode.ConnectionTypes.Secure; }
                    }
                    break;
                case ServiceAccountInformation.AccountType.OtherDomainOrLocalAccount:
                    try { wizard.AllBufferingSettings.Global.AccountSid = Globals.GetAccountSid(wizard.AllBufferingSettings.Global.BufferingAccountInformation.AccountName); }
                    catch (Exception ex)  { Globals.WriteError(ex); }
                    break;
            }

            wizard.AllBufferingSettings.AddServiceAccountToBufferingGroup();

            Globals.WriteMessage("Clean piclient.ini.", false);
            // These settings are checked before CleanPIClientIni runs, so IsMaxPostRateSpecified
            // reflects the file as it was before this upgrade.
            if (BufferingConfiguration.IsPIClientIniMaxPostRateSpecified() || BufferingConfiguration.IsPIClientIniMaxTransferObjsSpecified() || BufferingConfiguration.IsPIClientIniSendRateSpecified()) { wizard.AllBufferingSettings.IsMaxPostRateSpecified = true; }
            else { wizard.AllBufferingSettings.IsMaxPostRateSpecified = false; }
            BufferingConfiguration.CleanPIClientIni();
            wizard.AllBufferingSettings.UpdatePIClientINI(Globals.GetPIAPIFileBufPath(setupStoppedBufserv, setupStoppedBufservX64));
            wizard.AllBufferingSettings.UpdateBufferingConfigurationXml();
            Globals.WriteMessage("Write buffering configuration XML file.", false);
            // The target directory is created and secured before the configuration XML is written
            // into it.
            Globals.VerifyDirectoryExistsAndSetSecurity(Path.GetDirectoryName(BufferingConfiguration.GetFileName()));
            BufferingConfiguration.Write(wizard.AllBufferingSettings.Global.BufferingConfigurationXml);
            wizard.AllBufferingSettings.CreateUpgradeFile();
            wizard.AllBufferingSettings.CleanPISDKBufferingRegistry();
            // Service dependencies are collected before the legacy service is stopped. They are
            // then merged with the restart list from reconfiguring pibufss, and both lists are
            // passed to StartPIBufss.
            List<ServiceToRestart> dependency = wizard.AllBufferingSettings.AddBufferingDependencies();
            wizard.AllBufferingSettings.StopBufserv();
            if (dependency == null) { dependency = new List<ServiceToRestart>(); }
            List<ServiceToRestart> restartList = wizard.AllBufferingSettings.UpdatePIBufssServiceConfiguration();
            if(restartList != null) { dependency.AddRange(restartList); }
            wizard.AllBufferingSettings.StartPIBufss(dependency);
            bool connected = false;
            // The method only waits for pibufss to respond when neither the pibufss restart nor
            // the dependent service restarts failed.
            if (wizard.AllBufferingSettings.Global.PIBufSSService.Status != ServiceToRestart.RestartStatus.Failed &&
                wizard.AllBufferingSettings.Global.ServiceRestartStatus != ServiceToRestart.RestartStatus.Failed) { 
                connected = wizard.AllBufferingSettings.WaitForPIBufssToRespond();
            }
            // Each member node's connection is checked on its own task, and all tasks are awaited
            // together. The whole step is skipped for -DataArchiveSetup or when pibufss did not
            // respond.
            if(connected && !dataArchiveSetup)
            {
                List<Task> authenticateTasks = new List<Task>();
                foreach (BufferedServerSettings server in wizard.AllBufferingSettings.Servers)
                {
                    server.CheckPISecurityServers.Refresh();
                    DomainTable dt = Globals.PISDKRegDP.GetTable<DomainTable>(TableType.Domain);
                    foreach (MemberNode node in server.CheckPISecurityServers)
                    {
                        authenticateTasks.Add(Task.Factory.StartNew(() => { string errorMessage; node.CheckConnectionOnline(dt, out errorMessage); }));
                    }
                }
                // Failures in any of the tasks are logged together; the upgrade still goes on to
                // write its report.
                try { Task.WaitAll(authenticateTasks.ToArray()); }
                catch (AggregateException x) { Globals.WriteError(x); }
            }
            // The argument is true when either legacy service was stopped by setup; it is simply
            // setupStoppedBufserv OR setupStoppedBufservX64.
            List<UpgradeOutput> upgradeOutputs = wizard.AllBufferingSettings.GetWarnings(setupStoppedBufserv ? true : setupStoppedBufservX64);
            Globals.VerifyDirectoryExistsAndSetSecurity(Path.GetDirectoryName(UpgradeOutput.GetFileName()));
            // A failure to write the report is logged and does not undo any of the upgrade.
            try { UpgradeOutput.WriteXML(upgradeOutputs); }
            catch (Exception ex) { Globals.WriteError(ex); }
            Globals.WriteMessage("Finished silent upgrade.", false);
        }
        
        /// <summary>
        /// Returns true only on Windows version 6.0 or later when the current process is not
        /// running as an administrator; earlier versions never relaunch.
        /// </summary>
        private static bool IsRestartNeeded()
        {
            if (Environment.OSVersion.Version.Major >= 6)
            {
                if (!IsAdmin()) { return true; }
            }
            return false;
        }
        
        /// <summary>
        /// Checks the current Windows identity against the built-in Administrators role. Under UAC
        /// an unelevated process reports false here, even for an administrator account.
        /// </summary>
        private static bool IsAdmin()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Starts this executable again through the shell with the "runas" verb, which shows the
        /// elevation prompt, and appends -RestartAsAdminUsed so that the new copy cannot relaunch
        /// itself again. A declined prompt raises the Win32Exception that callers inspect.
        /// waitForExit blocks until the elevated copy finishes.
        /// </summary>
        private static void Restart(string arguments, bool waitForExit)
        {
            Globals.WriteMessage("Restarting and requesting Administrator credentials.", false);
            Assembly asm = Assembly.GetExecutingAssembly();
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.UseShellExecute = true;
            startInfo.FileName = asm.Location;
            startInfo.Arguments = arguments + " -RestartAsAdminUsed";
            startInfo.Verb = "runas"; //Provides Run as Administrator
            Process process = Process.Start(startInfo);
            if (waitForExit) { process.WaitForExit(); }
        }

        /// <summary>
        /// Queries health and reports it only through the exit code. No list means global health;
        /// one name means a logical server; two or more names mean a logical server and one of its
        /// physical servers, with any extra names ignored. Every path calls Shutdown and returns
        /// false.
        /// </summary>
        private static bool GetHealth(string[] getHealthServer)
        {
            if (getHealthServer == null)
            {
                BufferHealth health;
                try { health = OSIsoft.PI.Net.Buffer.GetHealth(); }
                catch (Exception ex)
                {
                    Globals.WriteMessage(string.Format("Error retrieving health information: {0}", ex.Message), false);
                    Application.Current.Shutdown(ShutdownCodes.HealthFailedToInitialize);
                    return false;
                }
                // A missing global health set, or one without an initialization status, exits with
                // HealthNotReturned.
                if (health.GlobalHealth == null || !health.GlobalHealth.Contains(LogicalServerBufferhHealth.InitializationStatus)) { Application.Current.Shutdown(ShutdownCodes.HealthNotReturned); return false; }
                // The global initialization status is mapped to the HealthOK, HealthWarning,
                // HealthError or HealthCritical code.
                BufferHealthStatus globalStatus = (BufferHealthStatus)health.GlobalHealth.Get(LogicalServerBufferhHealth.InitializationStatus).Value;
                switch (globalStatus)
                {
                    case BufferHealthStatus.Good:
                        Application.Current.Shutdown(ShutdownCodes.HealthOK);
                        return false;
                    case BufferHealthStatus.Warning:
                        Application.Current.Shutdown(ShutdownCodes.HealthWarning);
                        return false;
                    case BufferHealthStatus.Error:
                        Application.Current.Shutdown(ShutdownCodes.HealthError);
                        return false;
                    case BufferHealthStatus.Critical:
                        Application.Current.Shutdown(ShutdownCodes.HealthCritical);
                        return false;
                }
            }
            else if (getHealthServer.GetUpperBound(0) == 0)
            {
                // One name is queried as a logical server, and its InitializationStatus decides
                // the exit code.
                BufferHealth health;
                try { health = OSIsoft.PI.Net.Buffer.GetHealth(getHealthServer[0]); }
                catch (Exception ex)
                {
                    Globals.WriteMessage(string.Format("Error retrieving health information: {0}", ex.Message), false);
                    Application.Current.Shutdown(ShutdownCodes.HealthFailedToInitialize);
                    return false;
                }
                // When the server is missing from the results, FailedToInitialize is used if it is
                // listed among the failed buffer servers, and ServerNotReturned otherwise.
                if (health.ServerHealthCollection == null || !health.ServerHealthCollection.ContainsKey(getHealthServer[0]))
                {
                    if (health.FailedToInitializeBufferServers != null && health.FailedToInitializeBufferServers.ContainsKey(getHealthServer[0]))
                    {
                        Application.Current.Shutdown(ShutdownCodes.HealthFailedToInitialize);
                        return false;
                    }
                    else { Application.Current.Shutdown(ShutdownCodes.HealthServerNotReturned); return false; }
                }
                if (health.ServerHealthCollection[getHealthServer[0]].LogicalServerHealth == null || !health.ServerHealthCollection[getHealthServer[0]].LogicalServerHealth.Contains(LogicalServerBufferhHealth.InitializationStatus)) { Application.Current.Shutdown(ShutdownCodes.HealthNotReturned); return false; }
                BufferHealthStatus value = (BufferHealthStatus)health.ServerHealthCollection[getHealthServer[0]].LogicalServerHealth.Get(LogicalServerBufferhHealth.InitializationStatus).Value;
                switch (value)
                {
                    case BufferHealthStatus.Good:
                        Application.Current.Shutdown(ShutdownCodes.HealthOK);
                        return false;
                    case BufferHealthStatus.Warning:
                        Application.Current.Shutdown(ShutdownCodes.HealthWarning);
                        return false;
                    case BufferHealthStatus.Error:
                        Application.Current.Shutdown(ShutdownCodes.HealthError);
                        return false;
                    case BufferHealthStatus.Critical:
                        Application.Current.Shutdown(ShutdownCodes.HealthCritical);
                        return false;
                }
            }
            else
            {
                // Two names are queried as a logical and a physical server. For example,
                // "-GetHealth=logical1,node1" reports node1's connection status under logical1.
                BufferHealth health;
                try { health = OSIsoft.PI.Net.Buffer.GetHealth(getHealthServer[0], getHealthServer[1]); }
                catch (Exception ex)
                {
                    Globals.WriteMessage(string.Format("Error retrieving health information: {0}", ex.Message), false);
                    Application.Current.Shutdown(ShutdownCodes.HealthFailedToInitialize);
                    return false;
                }
                if (health.ServerHealthCollection == null || !health.ServerHealthCollection.ContainsKey(getHealthServer[0]))
                {
                    if (health.FailedToInitializeBufferServers != null)
                    {
                        // HealthFailedToInitialize is used if either name is listed among the
                        // failed buffer servers.
                        if (health.FailedToInitializeBufferServers.ContainsKey(getHealthServer[0]) || health.FailedToInitializeBufferServers.ContainsKey(getHealthServer[1]))
                        {
                            Application.Current.Shutdown(ShutdownCodes.HealthFailedToInitialize);
                            return false;
                        }
                        else { Application.Current.Shutdown(ShutdownCodes.HealthServerNotReturned); return false; }
                    }
                    else { Application.Current.Shutdown(ShutdownCodes.HealthServerNotReturned); return false; }
                }
                // The physical server has to appear under the logical server's
                // PhysicalServersHealth; the same failed-server check is used when it is absent.
                IDictionary<string, PhysicalServerHealthCollection> physicalServersHealth = health.ServerHealthCollection[getHealthServer[0]].PhysicalServersHealth;
                if (physicalServersHealth == null || !physicalServersHealth.ContainsKey(getHealthServer[1]))
                {
                    if (health.FailedToInitializeBufferServers != null)
                    {
                        if (health.FailedToInitializeBufferServers.ContainsKey(getHealthServer[0]) || health.FailedToInitializeBufferServers.ContainsKey(getHealthServer[1]))
                        {
                            Application.Current.Shutdown(ShutdownCodes.HealthFailedToInitialize);
                            return false;
                        }
                        else { Application.Current.Shutdown(ShutdownCodes.HealthServerNotReturned); return false; }
                    }
                    else { Application.Current.Shutdown(ShutdownCodes.HealthServerNotReturned); return false; }
                }
                // Physical servers are judged by ConnectionHealthStatus rather than
                // InitializationStatus.
                if (!physicalServersHealth[getHealthServer[1]].Contains(PhysicalServerBufferHealth.ConnectionHealthStatus)) { Application.Current.Shutdown(ShutdownCodes.HealthNotReturned); return false; }
                BufferHealthStatus status = (BufferHealthStatus)health.ServerHealthCollection[getHealthServer[0]].PhysicalServersHealth[getHealthServer[1]].Get(PhysicalServerBufferHealth.ConnectionHealthStatus).Value;
                switch (status)
                {
                    case BufferHealthStatus.Good:
                        Application.Current.Shutdown(ShutdownCodes.HealthOK);
                        return false;
                    case BufferHealthStatus.Warning:
                        Application.Current.Shutdown(ShutdownCodes.HealthWarning);
                        return false;
                    case BufferHealthStatus.Error:
                        Application.Current.Shutdown(ShutdownCodes.HealthError);
                        return false;
                    case BufferHealthStatus.Critical:
                        Application.Current.Shutdown(ShutdownCodes.HealthCritical);
                        return false;
                }
            }
            // Reached only when a status matched none of the four cases; it is reported as
            // HealthCritical.
            Application.Current.Shutdown(ShutdownCodes.HealthCritical);
            return false;
        }

        /// <summary>
        /// Logs any exception that reaches the dispatcher and marks it handled. It shows the
        /// exception window unless -Silent was given, then exits with Generic. Errors inside the
        /// handler, including a failing window, are swallowed so the handler itself never throws.
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                if ((Application.Current == null)) { return; }
                Globals.WriteError(e.Exception);
                e.Handled = true;
                if (!_silent)
                {
                    try { WindowUnhandledException window = new WindowUnhandledException(e.Exception, false); window.ShowDialog(); }
                    catch { }
                }
                if (Application.Current != null) { Application.Current.Shutdown(ShutdownCodes.Generic); }
            }
            catch { }
        }

        /// <summary>
        /// Releases the held mutexes in reverse order and closes them. When CheckMutex found
        /// another instance, _mutex is null and nothing is released here.
        /// </summary>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            if (_mutex != null)
            {
                for (int i = _mutex.Count - 1; i >= 0; i--)
                {
                    if (_mutex[i] != null)
                    {
                        _mutex[i].ReleaseMutex();
                        _mutex[i].Close();
                        _mutex[i] = null;
                    }
                    _mutex.RemoveAt(i);
                }
            }
        }
    }
}
