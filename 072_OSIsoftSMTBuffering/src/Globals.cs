using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Diagnostics;
using System.IO;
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
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Net;
using OSIsoft.SMT.Buffering.Configuration;
using OSIsoft.SMT.Buffering.Properties;
using SND = System.Windows.Controls;
using SW = System.Windows;
using SWF = System.Windows.Forms;
using SWM = System.Windows.Media;
using SWMI= System.Windows.Media.Imaging;
using SDAM = System.DirectoryServices.AccountManagement;
using SMG = System.Management;
using Stream = System.IO.Stream;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// A static class containing all the images for our object.
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// Loads every shared image once, on first use of Globals. Any failure stops the remaining
        /// loads, leaves those fields null, and is swallowed. Code that reads these fields must
        /// cope with null.
        /// </summary>
        static Globals()
        {
            try
            {
                // Set before the images load so that a load failure cannot leave it unset.
                _silent = false;
                ImageCollective = CreateImage(NonLocalizable.PI_Collective_20_png);
                ImageServer = CreateImage(NonLocalizable.PI_Server_20_png);
                ImageCollective48 = CreateImage(NonLocalizable.PI_Collective_48_png);
                ImageServer48 = CreateImage(NonLocalizable.PI_Server_48_png);

                ImageDownArrow = CreateImage(NonLocalizable.arrow_Down_16xMD_png);

                IconBitmapDecoder iconDecoder = null;
                // The resource is looked up in the assembly named by GetCallingAssembly. That is
                // the assembly whose code caused the static constructor to run, not necessarily
                // this one.
                Stream stream = SW.Application.GetResourceStream(new Uri(string.Format("pack://application:,,,/{0};component/Images/126_Edit.ico",Assembly.GetCallingAssembly().GetName().Name), UriKind.Absolute)).Stream;
                iconDecoder = new IconBitmapDecoder(stream, SWMI.BitmapCreateOptions.PreservePixelFormat, SWMI.BitmapCacheOption.None);
                // Picks one frame out of the multi-size .ico. The index depends on the frame order
                // inside that icon file.
                ImageEdit = iconDecoder.Frames[3];
                ImageGlobalSettings16 = CreateImage(NonLocalizable.GlobalSettings_16_png);

                ImageGood16Medium = CreateImage(NonLocalizable.StatusAnnotations_Complete_and_ok_16xMD_color_png);
                ImageBad16Medium = CreateImage(NonLocalizable.StatusAnnotations_Critical_16xMD_color_png);
                ImageWarning16Medium = CreateImage(NonLocalizable.StatusAnnotations_Warning_16xMD_color_png);
                ImageInformational16Medium = CreateImage(NonLocalizable.StatusAnnotations_Information_16xMD_color_png);
                ImageAlert16Medium = CreateImage(NonLocalizable.StatusAnnotations_Alert_16xMD_png);

                ImageGood16 = CreateImage(NonLocalizable.StatusAnnotations_Complete_and_ok_16xLG_color_png);
                ImageBad16 = CreateImage(NonLocalizable.StatusAnnotations_Critical_16xLG_color_png);
                ImageWarning16 = CreateImage(NonLocalizable.StatusAnnotations_Warning_16xLG_color_png);
                ImageInformational16 = CreateImage(NonLocalizable.StatusAnnotations_Information_16xLG_color_png);
                ImageAlert16 = CreateImage(NonLocalizable.StatusAnnotations_Alert_16xLG_png);

                ImageGood24 = CreateImage(NonLocalizable.StatusAnnotations_Complete_and_ok_32xMD_color_png);
                ImageBad24 = CreateImage(NonLocalizable.StatusAnnotations_Critical_32xMD_color_png);
                ImageWarning24 = CreateImage(NonLocalizable.StatusAnnotations_Warning_32xMD_color_png);

                ImageGrayRightArrow = CreateImage(NonLocalizable.GrayRightTriangle_16_png);
                ImageGrayDownArrow = CreateImage(NonLocalizable.GrayDownTriangle_16_png);

                // We need the streams for the icon status changes
                Stream streamIdentity = SW.Application.GetResourceStream(new Uri(string.Format("pack://application:,,,/{0};component/Images/Identity.ico", Assembly.GetCallingAssembly().GetName().Name), UriKind.Absolute)).Stream;
                Stream streamUser = SW.Application.GetResourceStream(new Uri(string.Format("pack://application:,,,/{0};component/Images/User.ico", Assembly.GetCallingAssembly().GetName().Name), UriKind.Absolute)).Stream;
                Stream streamGroup = SW.Application.GetResourceStream(new Uri(string.Format("pack://application:,,,/{0};component/Images/Group.ico", Assembly.GetCallingAssembly().GetName().Name), UriKind.Absolute)).Stream;

                // These four streams stay open for the life of the process because they are reused
                // whenever the status icon changes.
                IconStreamGood = SW.Application.GetResourceStream(new Uri(string.Format("pack://application:,,,/{0};component/Images/1532_Flag_Green.ico", Assembly.GetCallingAssembly().GetName().Name), UriKind.Absolute)).Stream;
                IconStreamWarning = SW.Application.GetResourceStream(new Uri(string.Format("pack://application:,,,/{0};component/Images/1532_Flag_Yellow.ico", Assembly.GetCallingAssembly().GetName().Name), UriKind.Absolute)).Stream;
                IconStreamBad = SW.Application.GetResourceStream(new Uri(string.Format("pack://application:,,,/{0};component/Images/1532_Flag_Red.ico", Assembly.GetCallingAssembly().GetName().Name), UriKind.Absolute)).Stream;
                IconStreamNotConfigured = SW.Application.GetResourceStream(new Uri(string.Format("pack://application:,,,/{0};component/Images/1532_Flag_Blue.ico", Assembly.GetCallingAssembly().GetName().Name), UriKind.Absolute)).Stream;

                iconDecoder = new IconBitmapDecoder(streamIdentity, SWMI.BitmapCreateOptions.PreservePixelFormat, SWMI.BitmapCacheOption.None);
                // Only the decoder's frame is kept. BitmapCacheOption.None means the frame keeps
                // reading from its stream.
                ImageIdentity = iconDecoder.Frames[2];

                iconDecoder = new IconBitmapDecoder(streamUser, SWMI.BitmapCreateOptions.PreservePixelFormat, SWMI.BitmapCacheOption.None);
                ImageUser = iconDecoder.Frames[2];

                iconDecoder = new IconBitmapDecoder(streamGroup, SWMI.BitmapCreateOptions.PreservePixelFormat, SWMI.BitmapCacheOption.None);
                ImageGroup = iconDecoder.Frames[2];
            }
            catch
            {
                // We failed to load the running images.  Not much we can do right now
            }
        }

        internal static BitmapImage ImageServer;
        internal static BitmapImage ImageCollective;
        internal static BitmapImage ImageServer48;
        internal static BitmapImage ImageCollective48;
        internal static BitmapImage ImageDownArrow;
        internal static BitmapFrame ImageIdentity;
        internal static BitmapFrame ImageUser;
        internal static BitmapFrame ImageGroup;
        internal static BitmapFrame ImageEdit;
        internal static BitmapImage ImageGrayRightArrow;
        internal static BitmapImage ImageGrayDownArrow;
        internal static BitmapImage ImageGood16Medium;
        internal static BitmapImage ImageBad16Medium;
        internal static BitmapImage ImageWarning16Medium;
        internal static BitmapImage ImageInformational16Medium;
        internal static BitmapImage ImageAlert16Medium;     // used when conecting to a server with no bufsub, effectively blank with no icon

        internal static BitmapImage ImageGood16;
        internal static BitmapImage ImageBad16;
        internal static BitmapImage ImageWarning16;
        internal static BitmapImage ImageInformational16;
        internal static BitmapImage ImageAlert16;     // used when conecting to a server with no bufsub, effectively blank with no icon

        internal static BitmapImage ImageGood24;
        internal static BitmapImage ImageBad24;
        internal static BitmapImage ImageWarning24;

        internal static BitmapImage ImageGlobalSettings16;

        internal static Stream IconStreamGood;
        internal static Stream IconStreamWarning;
        internal static Stream IconStreamBad;
        internal static Stream IconStreamNotConfigured;

        internal static PISDKRegistryDirectoryProvider PISDKRegDP = new PISDKRegistryDirectoryProvider();
        private static string _helpFilePath;    // null initialized
        private static string _pipcPath;        // null initialized

        private static object _loggingLock = new object();

        private static SynchronizationContext _contextUI; // captures UI thread SynchronizationContext
        private static bool _initialized = false;
        public static string PIPCPath
        {
            get { return _pipcPath; }
        }
        public static string HelpFilePath
        {
            get { return _helpFilePath; }
        }


        // set true to not modal warning, usualy because servcie is running
        private static bool _silent { get; set; }

        // We use TaskScheduler().FromCurrentSynchronizationContext() for tasks, but we have to FromCurrentSynchronizationContext from another thread, so then have to pass scheduler around
        private static TaskScheduler _scheduler { get; set; }

        /// <summary>
        /// Wait till congifuration is loaded indicated by the passed in time    
        /// </summary>
        /// <param name="loadTimeBeforeWrite"></param>
        /// <param name="silent"></param>
        /// <returns></returns>
        public static bool WaitForConfigurationToLoad(DateTime? loadTimeBeforeWrite, bool silent = false)
        {
            var retVal = false;
            Globals.WriteMessage(Resources.Waiting_for_configuration_changes_to_be_applied, 126);
            var waitTime = new TimeSpan(0, 5, 0);        // Only wait for 5 minutes max
            var waitStartTimer = DateTime.Now;
            do
            {
                DateTime? loadTimeNow = null;
                try
                {
                    // Get time load time now
                    loadTimeNow = OSIsoft.PI.Net.Buffer.GetLastConfigurationLoadTime();
                }
                catch (Exception ex)
                {
                    // A failed read is logged and treated like "not loaded yet", so the loop keeps
                    // polling instead of giving up.
                    Globals.WriteMessage(string.Format(Resources.There_was_an_error_retrieving_last_configuration_load_time_from_the_PI_Buffer_Subsystem___0_, ex.Message), 127, true);
                }

                if (loadTimeNow.HasValue)
                {
                    // We have at least attempted to load the configuration
                    if (!loadTimeBeforeWrite.HasValue)
                    {
                        // If there use to be no last load configuration time, we know know that one has been attmpted, so all good
                        retVal = true;
                    }
                    else if (loadTimeNow.Value > loadTimeBeforeWrite.Value)
                    {
                        // There was a load time before, and the new load time is newer than that, all good
                        retVal = true;
                    }
                }

                if (!retVal)
                {
                    // The default load time for bufsub config is 60 seconds with the speicifed number of pining attempts, cli have an option to change this
                    // We write our own wait loop, looking for a new load time just to find out if it completed.
                    // If after default load time polling is still not complete, it is possible they have the bufsub load time configured differently and they are polling behind another server
                    // Or maybe there was an issue reaching a server to poll.  Though if there is some reason the configuration load is hung, this would need an entry to ticket on
                    // For now just wait 5 minutes, if they want to stop, so then prompt likw 'applying configuration changes has taken more than 5 minutes'
                    // would you like to continue waiting?
                    if ((DateTime.Now - waitStartTimer) > waitTime)
                    {
                        // In silent mode the first timeout ends the wait with no dialog. There is
                        // no user to ask, and a modal box would block.
                        if (silent || MessageBoxResult.No == MessageBox.Show(Resources.Applying_configuration_changes_has_taken_more_than_5_minutes__would_you_like_to_continue_waiting_,
                            Resources.Buffering_Manager, MessageBoxButton.YesNo, MessageBoxImage.Question))
                        {
                            Globals.WriteMessage(Resources.Timeout_waiting_for_configuration_changes_to_reload_, 128, true);
                            return false;
                        }
                        // Answering Yes restarts the 5-minute window, so the prompt comes back
                        // every 5 minutes rather than on every poll.
                        waitStartTimer = DateTime.Now;
                    }

                    // Wait a half a second for our loop to wait for config load to take
                    System.Threading.Thread.Sleep(500);
                }

            } while (!retVal);

            // retVal is only set to true inside the loop, and the loop exits only when it is true,
            // so true is the only result that reaches this point.
            return true;
        }

        public static void WriteError(Exception exception)
        {
            if (exception is AggregateException)
            {
                foreach (var inner in (exception as AggregateException).Flatten().InnerExceptions)
                {
                    Globals.WriteMessage(inner.ToString(), 129, true);
                }
            }
            else
            {
                Globals.WriteMessage(exception.ToString(), 130, true);
            }
        }

        /// <summary>
        /// Checks if the passed in machine name is the local machine or not.
        /// </summary>
        /// <param name="name">name of the machine</param>
        /// <returns></returns>
        internal static bool IsLocalMachine(string name)
        {
            // Simple check first that is independent of network configs
            if (IsAddressLoopback(name))
            {
                return true;
            }

            // Simple check that is independent of network configs
            if (name.Equals(Environment.MachineName, StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }

            IPHostEntry localHostEntry = null;
            try
            {
                // If this machine's own name does not resolve, false is returned at once. The
                // lookup of name further down needs localHostEntry to be set.
                localHostEntry = Dns.GetHostEntry(Environment.MachineName);
                if (name.Equals(localHostEntry.HostName, StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
                foreach (IPAddress address in localHostEntry.AddressList)
                {
                    if (name.Equals(address.ToString(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            IPHostEntry hostEntry = null;
            try
            {
                // Resolves the given name and compares it with the local resolution. This catches
                // aliases and FQDNs that differ as text but map to this host.
                hostEntry = Dns.GetHostEntry(name);
                if (string.Equals(hostEntry.HostName, localHostEntry.HostName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
                foreach (IPAddress localIP in localHostEntry.AddressList)
                {
                    foreach (IPAddress ip2 in hostEntry.AddressList)
                    {
                        if (string.Equals(ip2.ToString(), localIP.ToString()))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// If bufservx64 or bufserv are installed and they are given a chance to start up after install, it re-writes the proper pipc config files and into the log. 
        /// This methods is called after the configurations have been written with our product.
        /// </summary>
        public static void DisableBufserv()
        {
            DisableBufserv32();
            DisableBufserv64();
        }

        public static void DisableBufserv64()
        {
            // bufservx64 exists only on a 64-bit OS, so there is nothing to disable elsewhere.
            if (!Environment.Is64BitOperatingSystem)
            {
                return;
            }

            Globals.WriteMessage(Resources.Setting_bufservx64_to_disabled_, 131);
            try
            {
                var bufservx64 = new System.ServiceProcess.ServiceController(NonLocalizable.bufservx64);
                ServiceInstaller.SetServiceStartMode(bufservx64.ServiceName, ServiceStartMode.Disabled);
            }
            catch (Exception)
            {
                // Can't disable a non existent service
            }
        }

        public static void DisableBufserv32()
        {
            Globals.WriteMessage(Resources.Setting_bufserv_to_disabled_, 132);
            try
            {
                ServiceController bufserv = new System.ServiceProcess.ServiceController(NonLocalizable.BUFSERV);
                ServiceInstaller.SetServiceStartMode(bufserv.ServiceName, ServiceStartMode.Disabled);
            }
            catch (Exception)
            {
                // Can't disable a non existent service
            }
        }

        /// <summary>
        /// Creates a log entry in our log.
        /// </summary>
        /// <param name="message">The message you want to log.</param>
        /// <param name="eventId">The event id that corresponds with the message. These should be unique for every log entry.</param>
        /// <param name="error">If the log message is an error or not.</param>
        public static void WriteMessage(string message, int eventId, bool error = false)
        {
            string streamWriterEx = null;
            EventLogEntryType eventType = (error ? EventLogEntryType.Error : EventLogEntryType.Information);
            // try and write to the windows event log, but this is very prone to failure for a variety of reasons, so keep going to log file even if this fails, and lock that write
            try
            {
                // Writing under the "BufferingManager" source can throw, for example when the
                // source is not registered or the caller lacks rights. Any exception sends the
                // message to the file instead.
                EventLog.WriteEntry("BufferingManager", message, eventType, eventId);
                return;
            }
            catch (Exception eventEx)
            {
                streamWriterEx = eventEx.Message;
            }
            // The lock keeps two threads from opening the same log file for append at once. Each
            // line pair stays together, and the second open does not fail on a sharing conflict.
            lock (_loggingLock)
            {
                // If the StreamWriter constructor throws, it does so outside the try, so that
                // exception reaches the caller.
                var sw = new StreamWriter(Path.Combine(Path.GetTempPath(), NonLocalizable.BufferingManager_log), true);
                try
                {
                    sw.AutoFlush = true;
                    var time = DateTime.Now.ToString();

                    sw.WriteLine(time + ": " + eventType + ": " + message);
                    // Each fallback entry is two lines: the message, then the reason the event log
                    // could not take it.
                    sw.WriteLine(time + ": Event Log Error: " + streamWriterEx);

                }
                catch (Exception)
                {
                    // No where to log
                }
                finally
                {
                    // Closed in finally so the file handle is released even if a write throws.
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Run once at start up to initialize some things to avoid some parent window issues
        /// </summary>
        public static void Initialize()
        {
            if (!_initialized)
            {
                _initialized = true;

                // SynchronizationContext needed on top of Dispatcher because some of our threads/tasks are not UI, but needed for them to write dialogs/prompts
                _contextUI = SynchronizationContext.Current; // capture context for use in performing backgroundwork functions

                if (string.IsNullOrEmpty(_pipcPath))
                {
                    GetPIPCPath();
                }
            }
        }

        /// <summary>
        /// Method for retrieving the PIPC install from the ini file on disk.
        /// </summary>
        public static void GetPIPCPath()
        {
            // Use the PI SDK Subkey by default.
            var pipcPathDefault = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "PIPC");
            try
            {
                if (Environment.Is64BitProcess)
                {
                    // If we are 64 bit, we can just read the environment variable
                    var pihome64 = Environment.GetEnvironmentVariable("PIHOME64");
                    // When PIHOME64 is unset, Program Files\PIPC is used.
                    if (pihome64 != null)
                    {
                        _pipcPath = pihome64;
                    }
                    else
                    {
                        _pipcPath = pipcPathDefault;
                    }
                }
                else
                {
                    // Read the ini file for the PIPC install there.
                    uint size = 255;
                    // The buffer capacity and the size passed to GetPrivateProfileString must
                    // agree. A PIHOME value longer than 254 characters would come back cut short.
                    var retVal = new StringBuilder(Convert.ToInt32(size));
                    // The default is returned when PIPC.INI or its PIHOME key is missing, so
                    // _pipcPath is always set.
                    NativeMethods.GetPrivateProfileString("PIPC", "PIHOME", pipcPathDefault,
                        retVal, size, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), "PIPC.INI"));
                    _pipcPath = retVal.ToString();
                }
            }
            catch (Exception)
            {
                // Take the default
                _pipcPath = pipcPathDefault;
            }

            // Find the locations of our help file.  It should exist in [PIPC]\Help\[language]\, otherwise it's [PIPC]\Help\
            _helpFilePath = Path.Combine(_pipcPath, NonLocalizable.Help, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, NonLocalizable.BufferingManager_chm);
            if (File.Exists(_helpFilePath))
            {
                return;
            }

            // Chinese-Simplified's locale ID (LCID) 2052 (0x0804), corresponding to Culture Name: zh-CN, needs to be stored in folder zh-CHS 
            if (string.Equals(Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, "zh", StringComparison.InvariantCultureIgnoreCase))
            {
                _helpFilePath = Path.Combine(_pipcPath, NonLocalizable.Help, "zh-CHS", NonLocalizable.BufferingManager_chm);
                if (File.Exists(_helpFilePath))
                {
                    return;
                }
            }

            // But if that doesn't exist, or we are in some culture we don't ship with, use the default help file
            _helpFilePath = Path.Combine(_pipcPath, NonLocalizable.Help, NonLocalizable.BufferingManager_chm);
        }

        /// <summary>
        /// Adds a connection with our static instance of the PISDKDirectory, then creates a confirmation connection to the passed in server name.
        /// </summary>
        /// <param name="ce">ConnectionEntity to add.</param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool AddAndConfirmConnection(ConnectionEntity ce, out string errorMessage)
        {
            errorMessage = null;
            try
            {
                Globals.WriteMessage(String.Format(Resources.Adding_server___0___to_the_local_known_servers_table_, ce.Name), 133);
                PISDKRegDP.AddConnection(ce);
                Globals.WriteMessage(String.Format(Resources.Successfully_added_server___0___, ce.Name), 134);
            }
            catch (Exception ex)
            {
                errorMessage = String.Format(Resources.Error_adding_server___0___to_the_known_servers_table___1_, ce.Name, ex.Message);
                Globals.WriteMessage(errorMessage, 135, true);
                return false;
            }

            // The connect result is not returned. Callers check errorMessage being non-null to
            // learn that the server was added but could not be reached.
            ConfirmConnection(ce.Name, out errorMessage);    // Checks the target node can be connected to

            return true;
        }

        /// <summary>
        /// Tries to create a connection to the passed in server name, this removes or negates the need to restart PI SDK for KST table changes to take effect
        /// </summary>
        /// <param name="serverName">The server node name for connecting</param>
        /// <param name="errorMessage">The error message, if any, you get back after trying to connect. Null if no errors occur in connectioon.</param>
        /// <returns>true if you were able to connect, false if you were not.</returns>
        public static bool ConfirmConnection(string serverName, out string errorMessage)
        {
            try
            {
                Globals.WriteMessage(String.Format(Resources.Attempting_to_connect_to_server___0___to_confirm_connection_, serverName), 136);
                ClientChannel.Create(serverName, PISDKRegDP, null);
                Globals.WriteMessage(String.Format(Resources.Successfully_connected_to_server___0___, serverName), 137);
                errorMessage = null;
                return true;
            }
            catch (PIAuthenticationException ex)
            {
                errorMessage = String.Format(Resources.Error_connecting_to_server___0___to_confirm_connection___1_, serverName, ex.Message);
                Globals.WriteMessage(errorMessage, 138);
                return false;
            }
            catch (AggregateException aex)
            {
                StringBuilder sb = new StringBuilder();
                // Only the direct inner exceptions are listed, one message per line, in
                // errorMessage.
                foreach (var ex in aex.InnerExceptions)
                {
                    sb.AppendLine(ex.Message);
                }
                errorMessage = String.Format(Resources.Error_connecting_to_server___0___to_confirm_connection___1_, serverName, sb);
                Globals.WriteMessage(errorMessage, 139, true);
                return false;
            }
            catch (Exception ex)
            {
                errorMessage = String.Format(Resources.Generic_error_connecting_to_server___0___to_confirm_connection___1_, serverName, ex.Message);
                Globals.WriteMessage(errorMessage, 140, true);
                return false;
            }
        }

        /// <summary>
        /// Creates a BitmapImage based on the given image name. The images are located in \Images\ in the OSIsoft.SMT.Buffering project directory.
        /// </summary>
        /// <param name="imageName">The name of the image you want to create.</param>
        /// <returns>The BitmapImage that corresponds to the image name given.</returns>
        private static BitmapImage CreateImage(string imageName)
        {
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            // CacheOption.OnLoad reads the whole image during EndInit, so no stream stays open and
            // the image can be shared freely.
            image.UriSource = new Uri(string.Format("pack://application:,,,/{0};component/Images/{1}", Assembly.GetCallingAssembly().GetName().Name, imageName), UriKind.Absolute);
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            return image;
        }

        /// <summary>
        /// Checks if the passed in service is running or not.
        /// </summary>
        /// <param name="serviceName">The passed in service. Should be bufserv or bufservx64</param>
        /// <returns>True if the service is running, false if the service is stopped or the service controller is pending start.</returns>
        public static bool IsServiceRunning(string serviceName)
        {
            try
            {
                var serviceControlller = new ServiceController(serviceName);
                if (serviceControlller.Status == ServiceControllerStatus.Running)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                // No logging, lots of people call this just to see if it exists
                // Don't really have to do anything in this scenario
            }
            return false;
        }

        /// <summary>
        /// True when the service is running or will start at boot. A missing service gives false.
        /// </summary>
        public static bool IsServiceRunningOrSetToAuto(string serviceName)
        {
            try
            {
                if (IsServiceRunning(serviceName))
                {
                    return true;
                }
                using (var serviceControlller = new ServiceController(serviceName))
                {
                    var serviceDisplayName = serviceControlller.ServiceName;
                    if (serviceControlller.StartType == ServiceStartMode.Automatic)
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                // No logging, lots of people call this just to see if it exists
                // Don't really have to do anything in this scenario
            }
            return false;
        }

        /// <summary>
        /// A missing service counts as disabled, so callers can treat "absent" and "disabled" the
        /// same.
        /// </summary>
        public static bool DoesServiceNotExistOrDisabled(string serviceName)
        {
            try
            {
                var serviceController = new ServiceController(serviceName);
                var serviceDisplayName = serviceController.ServiceName;
                if (serviceController.StartType == ServiceStartMode.Disabled)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                // No logging, lots of people call this just to see if it exists
                // Don't really have to do anything in this scenario
                return true;
            }
            return false;
        }

        /// <summary>
        /// bufserv is checked first. bufservx64 is checked only on a 64-bit OS.
        /// </summary>
        public static bool IsBufservRunningOrSetToAuto()
        {
            if (IsServiceRunningOrSetToAuto(NonLocalizable.BUFSERV))
            {
                return true;
            }

            if (Environment.Is64BitOperatingSystem && IsServiceRunningOrSetToAuto(NonLocalizable.bufservx64))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Once called, this cannot be undone, because nothing sets _silent back to false.
        /// </summary>
        public static void MakeSilent(TaskScheduler scheduler)
        {
            _silent = true;
            _scheduler = scheduler;
        }

        internal static bool IsAddressLoopback(string address)
        {
            if (String.Equals(NonLocalizable.localhost, address, StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            var ip = IPAddress.None;
            if (IPAddress.TryParse(address, out ip) && IPAddress.IsLoopback(ip))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs the action on the WPF dispatcher thread, blocking until it finishes. With no
        /// Application, as when run from a console, the action is skipped entirely.
        /// </summary>
        internal static void RunOnUIThread(Action runMe)
        {
            if (Application.Current != null)    // Probably null since using console
            {
                if (Application.Current.Dispatcher.CheckAccess())
                {
                    // We are on UI thread, good
                    runMe.Invoke();
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(runMe);
                }
            }
        }

        /// <summary>
        /// Yields every enum value whose bits are all set in input. A value of 0 is always yielded,
        /// because HasFlag(0) is true.
        /// </summary>
        internal static IEnumerable<Enum> GetFlags(Enum input)
        {
            foreach (Enum value in Enum.GetValues(input.GetType()))
                if (input.HasFlag(value))
                    yield return value;
        }

        [Flags]
        internal enum ImageTypes
        {
            Collective = 1,
            Server = 2,
            Identity = 4,
            User = 8,
            Group = 16
        }

        public enum Wizards
        {
            UpgradeBufserv = 0,
            AddServer = 1,
            CheckServer = 2,
            // The names the buffering manager program uses.
            UpgradeWizard = UpgradeBufserv,
            AddNewServerWizard = AddServer
        }

        /// <summary>
        /// Draws each flagged image with each one shifted 8 units right of the one before, so with
        /// Server and Identity the second image starts at x=8. Images are drawn in ascending flag
        /// value, not in the order they were combined.
        /// </summary>
        internal static SND.StackPanel CreateTextBlockWithImage(string name, ImageTypes imageType, double? indent = null)          
        {
            var sPanel = new SND.StackPanel { Orientation = SND.Orientation.Horizontal };

            var image = new Image() { Name = NonLocalizable.imageShown };
            var compositeImage = new DrawingGroup();

            int i = 0;
            foreach (ImageTypes type in Globals.GetFlags(imageType))
            {
                switch (type)
                {
                    case ImageTypes.Collective:
                        compositeImage.Children.Add(new ImageDrawing(ImageCollective, new System.Windows.Rect(i * 8, 0, ImageCollective.Width, ImageCollective.Height)));
                        break;
                    case ImageTypes.Server:
                        compositeImage.Children.Add(new ImageDrawing(ImageServer, new System.Windows.Rect(i * 8, 0, ImageServer.Width, ImageServer.Height)));
                        break;
                    case ImageTypes.Identity:
                        compositeImage.Children.Add(new ImageDrawing(ImageIdentity, new System.Windows.Rect(i * 8, 0, ImageIdentity.Width, ImageIdentity.Height)));
                        break;
                    case ImageTypes.User:
                        compositeImage.Children.Add(new ImageDrawing(ImageUser, new System.Windows.Rect(i * 8, 0, ImageUser.Width, ImageUser.Height)));
                        break;
                    case ImageTypes.Group:
                        compositeImage.Children.Add(new ImageDrawing(ImageGroup, new System.Windows.Rect(i * 8, 0, ImageGroup.Width, ImageGroup.Height)));
                        break;
                }
                i++;
            }

            if (indent != null)
            {
                image.Margin = new Thickness((double)indent, 0, 0, 0);
            }

            image.Source = new DrawingImage(compositeImage);
            // Create TextBlock with name of server
            TextBlock textBlock = new TextBlock();            
            textBlock.Text = name;
            textBlock.Margin = new Thickness(3, 0, 0, 0);

            sPanel.Children.Add(image);
            sPanel.Children.Add(textBlock);

            return sPanel;
        }

        /// <summary>
        /// This method recursively looks up the logical tree until you're on the parent with with the passed in child.
        /// </summary>
        /// <param name="child">The DependencyObject to search for</param>
        /// <returns></returns>
        internal static Window GetParentWindow(DependencyObject child)
        {
            DependencyObject childObject = child;
            return Application.Current.Dispatcher.Invoke(() =>
            {
                DependencyObject parentObject = VisualTreeHelper.GetParent(childObject);
                if (parentObject == null)
                {
                    return null;
                }

                // check to see if we found the parent, if not call ourselves again.
                Window parent = parentObject as Window;
                if (parent != null)
                {
                    return parent;
                }
                else
                {
                    return GetParentWindow(parentObject);
                }
            });
        }

        /// <summary>
        /// Converts the passed in bytes into human readable format
        /// Based off http://stackoverflow.com/questions/281640/how-do-i-get-a-human-readable-file-size-in-bytes-abbreviation-using-net.
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        internal static string ConvertBytesToHumanReadable(long bytes)
        {
            // Bytes, KB, MB, GB, TB
            string[] sizes = { Resources.B, Resources.KB, Resources.MB, Resources.GB, Resources.TB };

            double len = bytes;
            int order = 0;
            // order + 1 < sizes.Length caps the unit at TB. Larger values stay in TB with a value
            // of 1024 or more.
            while (len >= 1024 && order + 1 < sizes.Length)
            {
                order++;
                len = len / 1024;
            }

            if (len >= 100)
            {
                // e.g. 256 GB
                return String.Format(NonLocalizable._0_0___1_, len, sizes[order]);
            }
            if (len >= 10)
            {
                // e.g. 25.6 GB
                return string.Format(NonLocalizable._0_0_0___1_, len, sizes[order]);
            }

            // e.g. 2.56 GB
            return string.Format(NonLocalizable._0_0_00___1_, len, sizes[order]);
        }

        /// <summary>
        /// Parses a string of connection statuses into objects
        /// </summary>
        /// <param name="connectionStatuses">Concatenation of the objects that can multiple instances per collective bufsub</param>
        /// <returns>list of parsed objects</returns>
        internal static List<MemberNode.ConnectionStatus> ParseConnectionStatusStrings(string connectionStatuses)
        {
            // Splits on '|' and keeps only the parts that parse as a ConnectionStatus. Unknown or
            // empty parts are dropped silently, so "Connected||x" gives a list of one item. A null
            // input throws.
            var splitString = connectionStatuses.Split('|');
            // GetUpperBound(0) + 1 equals the number of parts, so capacity matches the split
            // count.
            var retVal = new List<MemberNode.ConnectionStatus>(splitString.GetUpperBound(0) + 1);
            MemberNode.ConnectionStatus statusFromString;
            foreach (var singleStatusString in splitString)
            {
                // Enum.TryParse also accepts numeric text. "2" parses to whatever member has the
                // value 2, even when that value is not defined in the enum.
                if (Enum.TryParse<MemberNode.ConnectionStatus>(singleStatusString, out statusFromString))
                {
                    retVal.Add(statusFromString);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Retrieves an account SID local to the machine, also works if one is passed in
        /// </summary>
        /// <param name="username">Name of the account to get the SID for.</param>
        /// <returns></returns>
        public static string GetAccountSid(string username)
        {
            var usernameWithMachineName = username;
            if (usernameWithMachineName.StartsWith(".\\"))
            {
                // Go with machine name
                usernameWithMachineName = Environment.MachineName + usernameWithMachineName.Substring(1);
            }

            // Use this generic method instead of WMI, which was failing on 2012
            NTAccount account = new NTAccount(usernameWithMachineName);
            return account.Translate(typeof(SecurityIdentifier)).Value;
        }

        /// <summary>
        /// Opens the Buffering Manager Help file at the passed anchor.
        /// </summary>
        /// <param name="helpGuid">The help topic to open, or null for the start page.</param>
        internal static void ShowHelp(string helpGuid)
        {
            if (File.Exists(_helpFilePath))
            {
                if (string.IsNullOrEmpty(helpGuid))
                {
                    SWF.Help.ShowHelp(null, _helpFilePath);
                }
                else
                {
                    SWF.Help.ShowHelp(null, _helpFilePath, helpGuid);
                }
            }
            else
            {
                SW.MessageBox.Show(string.Format(Resources.Unable_to_locate_help_file___0__, _helpFilePath), Resources.Help_File_Error, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
        /// <summary>
        /// Maps a wizard page to its help topic. The PISecurity and ConnectionVerification pages
        /// have different topics for the upgrade wizard, and every other wizard type uses the
        /// AddServer topic.
        /// </summary>
        internal static void ShowHelp(PanelItem.Pages? currentPage, Wizards wizardType = Wizards.AddServer)
        {
            if (!currentPage.HasValue)
            {
                ShowHelp((string)null);
                return;
            }
            switch (currentPage.Value)
            {
                case PanelItem.Pages.Welcome:
                    ShowHelp(NonLocalizable.Help_GUID_Welcome);
                    return;
                case PanelItem.Pages.DetectedPIServers:
                    ShowHelp(NonLocalizable.Help_GUID_DetectedPIServers);
                    return;
                case PanelItem.Pages.SelectPIServers:
                    ShowHelp(NonLocalizable.Help_GUID_SelectPIServers);
                    return;
                case PanelItem.Pages.WindowsSecurity:
                    ShowHelp(NonLocalizable.HELP_GUID_WindowsSecurity);
                    return;
                case PanelItem.Pages.PISecurity:
                    switch (wizardType)
                    {
                        case Wizards.UpgradeBufserv:
                            ShowHelp(NonLocalizable.Help_GUID_PISecurity_UpgradeBufserv);
                            return;
                        case Wizards.AddServer:
                        default:
                            ShowHelp(NonLocalizable.Help_GUID_PISecurity_AddServer);
                            return;
                    }
                case PanelItem.Pages.BufferingConfiguration:
                    ShowHelp(NonLocalizable.Help_GUID_BufferingConfiguration);
                    return;
                case PanelItem.Pages.ServicesRestart:
                    ShowHelp(NonLocalizable.Help_GUID_ServicesRestart);
                    return;
                case PanelItem.Pages.ConnectionVerification:
                    switch (wizardType)
                    {
                        case Wizards.UpgradeBufserv:
                            ShowHelp(NonLocalizable.Help_GUID_ConnectionVerification_UpgradeBufserv);
                            return;
                        case Wizards.AddServer:
                        default:
                            ShowHelp(NonLocalizable.Help_GUID_ConnectionVerification_AddServer);
                            return;
                    }
                default:
                    ShowHelp((string)null);
                    return;
            }
        }

        public static string GetUsernameWithDomain(string username)
        {
            if (!username.Contains("\\"))
            {
                if (username.Contains("@"))
                {
                    // Domain add handling 
                    return username;
                }
                else
                {
                    // Add domain to user
                    return Environment.UserDomainName + "\\" + username;
                }
            }
            else
            {
                if (username.StartsWith(".\\"))
                {
                    // Replace dot with machine name
                    return Environment.MachineName + username.Substring(1);
                }
                else
                {
                    // Nothing to do, return as is
                    return username;
                }
            }
        }

        /// <summary>
        /// Localizable, instead of Administrators group the builtin logon group, which could be a foreign language, needs to be returned that what somone logging in would see as their group
        /// XP Style directory entry => Source: http://stackoverflow.com/questions/19487541/get-name-of-local-administrators-windows-group-programmaticaly
        /// </summary>
        /// <returns></returns>
        public static string GetLocalizedAdministratorsAccountName()
        {
            DirectoryEntry localDirectory = new DirectoryEntry(string.Format(NonLocalizable.WinNT____0_, Environment.MachineName));
            // The group is looked up by its well-known SID and translated, because the group name
            // "Administrators" differs between languages.
            string sid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null).ToString();
            string adminGroupName = new SecurityIdentifier(sid).Translate(typeof(NTAccount)).ToString();
            // Translate gives "BUILTIN\<name>", but the WinNT provider finds the group by its bare
            // name.
            adminGroupName = adminGroupName.Replace("BUILTIN\\", "");
            DirectoryEntry localAdministrators = localDirectory.Children.Find(adminGroupName, "group");

            var localAdminMembers = localAdministrators.Invoke("members", null);

            var localUsers = localDirectory.Children.Find("users", "group");

            var localUserMembers = localUsers.Invoke("members", null);

            // Go through all the administrators in the administrator group. If it ends in -500 then that's our administrator.
            foreach (object groupMember in (System.Collections.IEnumerable)localAdminMembers)
            {
                DirectoryEntry member = new DirectoryEntry(groupMember);
                var sidText = GetTextualSID(member);
                if (IsAdminSid(sidText))
                {
                    return member.Name;
                }
            }

            return "";
        }

        private static bool IsAdminSid(string sid)
        {
            // -500 is the relative id of the built-in Administrator account. S-1-5 limits the
            // check to NT authority SIDs.
            return sid.StartsWith("S-1-5") && sid.EndsWith("-500");
        }

        private static string GetTextualSID(DirectoryEntry objGroup)
        {
            string sid = String.Empty;
            // objectSID is stored as raw bytes. It is copied to unmanaged memory because
            // ConvertSidToStringSid takes a pointer.
            byte[] sidArray = objGroup.Properties["objectSID"].Value as byte[];

            IntPtr pstr = Marshal.AllocHGlobal(sidArray.Length);
            sid = "";
            Marshal.Copy(sidArray, 0, pstr, sidArray.Length);

            NativeMethods.ConvertSidToStringSid(pstr, out sid);

            Marshal.FreeHGlobal(pstr);

            return sid;
        }

        /// <summary>
        /// Returns ProgramData\OSIsoft\Temp, creating each level as needed. Only the creation of
        /// the Temp level is logged.
        /// </summary>
        public static string CreateTempDirectoryIfNotExists()
        {
            string rootDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            rootDir = Path.Combine(rootDir, NonLocalizable.OSIsoft);
            if (!Directory.Exists(rootDir))
            {
                Directory.CreateDirectory(rootDir);
            }

            rootDir = Path.Combine(rootDir, NonLocalizable.Temp);
            if (!Directory.Exists(rootDir))
            {
                Globals.WriteMessage(Resources.Create_temporary_directory_, 141);
                Directory.CreateDirectory(rootDir);
            }

            return rootDir;
        }

        /// <summary>
        /// Added primary to fully compare the KST.  This can fuly qualify many resolutions we can't see.
        /// </summary>
        /// <param name="entry">can be the result of a DNS.GetHostEntry failure where everyhting fails against compareToName, or the result of a successful DNS.GetHostEntry</param>
        /// <param name="compareToName">A host name or address</param>
        /// <returns></returns>
        internal static bool CompareToIPHostEntry(IPHostEntry entry, string compareToName)
        {
            // Sometimes resoution on entry will fail, and some tests just do a straight string compare, this works most of the time.
            if (entry == null)
            {
                return false;
            }

            // Look at the converted name to the host resultion, this will always work with a functioning DNS resolver that also has caching enabled
            IPHostEntry compareToEntry = null;
            try
            {
                // Dns.GetHostEntry throws for unknown hosts. That throw is turned into "no match"
                // so callers can test many names in a loop.
                compareToEntry = Dns.GetHostEntry(compareToName);
            }
            catch (Exception)
            {
                return false;
            }

            // We have two fully qualified, try them against the KST fields
            if (string.Equals(entry.HostName, compareToEntry.HostName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            foreach (var address in entry.AddressList)
            {
                foreach (var compareToAddress in compareToEntry.AddressList)
                {
                    // Addresses are compared as text, so the same address written in two forms
                    // would not match. IPAddress.ToString gives one canonical form per address.
                    if (string.Equals(address.ToString(), compareToAddress.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true when the PI Buffering Administrators group exists or has just been created
        /// on the local machine. Any directory error is logged and returns false.
        /// </summary>
        public static bool CreatePIBufferingAdministratorsGroupIfNeeded()
        {
            try
            {
                // Some products require the 'buffering administrators' group before installing, so
                // we create it here if it does not exist yet, using GroupPrincipal.

                var context = new SDAM.PrincipalContext(SDAM.ContextType.Machine);
                string groupName = NonLocalizable.PI_Buffering_Administrators;
                SDAM.GroupPrincipal group = null;

                SDAM.GroupPrincipal gp = new SDAM.GroupPrincipal(context);
                gp.Name = groupName;

                // The searcher matches on the Name set in the query object, so FindOne returns
                // null when no group of that name exists.
                SDAM.PrincipalSearcher ps = new SDAM.PrincipalSearcher(gp);
                group = ps.FindOne() as SDAM.GroupPrincipal;

                if (group == null)
                {
                    // Create the new bufadmin group on the machine.
                    Globals.WriteMessage(Resources.Creating_PI_Buffering_Administrators_group_, 142);
                    group = new SDAM.GroupPrincipal(context, groupName);
                    group.Description = Resources.Enables_users_to_configure_the_PI_Buffer_Subsystem;
                    group.Save();
                }
            }
            catch (Exception ex)
            {
                // There is no recovering from this
                Globals.WriteMessage(String.Format(Resources.Error_when_trying_to_create_the_PI_Buffering_Administrators_group____0_, ex.Message), 143, true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Makes sure path exists and gives full control, without inheritance, to Administrators
        /// and PI Buffering Administrators. On an existing folder, inherited entries are removed,
        /// those two rules replace any earlier rules for the same accounts, and other explicit
        /// entries are kept. Returns false and logs on any failure.
        /// </summary>
        public static bool VerifyDirectoryExistsAndSetSecurity(string path)
        {
            // The rights are spelled out instead of using FullControl. TakeOwnership is not
            // included.
            var accessControlLocalAdmin = FileSystemRights.Read | FileSystemRights.Write | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes
                                  | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes
                                  | FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.ChangePermissions;
            var localAdmins = new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null), accessControlLocalAdmin,
                InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow);
            // Resolved by name, so the group must already exist. Otherwise creating or applying
            // the rule throws an identity error, which is logged and turned into false.
            var piAdmins = new FileSystemAccessRule(NonLocalizable.PI_Buffering_Administrators, accessControlLocalAdmin,
                InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow);
            if (!Directory.Exists(path))
            {
                var newSecurity = new DirectorySecurity();
                // No inheritance from parent, aka mergeParents = false
                newSecurity.SetAccessRuleProtection(true, false); 
                try
                {
                    newSecurity.AddAccessRule(localAdmins);
                    newSecurity.AddAccessRule(piAdmins);
                    // Use create with access control as it is more efficient than setting after
                    Directory.CreateDirectory(path, newSecurity);
                }
                catch (Exception ex)
                {
                    Globals.WriteMessage(string.Format(Resources.Unable_to_create_folder___0______1_, path, ex.Message), 144, true);
                    return false;
                }
            }
            else
            {
                var directoryInfo = new DirectoryInfo(path);
                DirectorySecurity security;
                try
                {
                    security = directoryInfo.GetAccessControl();
                }
                catch (Exception ex)
                {
                    Globals.WriteMessage(string.Format(Resources.Unable_to_get_directory_security, path, ex.Message), 1089, true);
                    return false;
                }
                // No inheritance from parent, aka mergeParents = false
                security.SetAccessRuleProtection(true, false);
                // SetAccessRule replaces any existing allow rule for the same account instead of
                // adding a second one.
                try
                {
                    security.SetAccessRule(localAdmins);
                    security.SetAccessRule(piAdmins);
                    directoryInfo.SetAccessControl(security);
                }
                catch (Exception ex)
                {
                    Globals.WriteMessage(string.Format(Resources.Unable_to_set_directory_security, path, ex.Message), 1090, true);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A drive that holds ProgramData uses the standard ProgramData\OSIsoft\Buffering folder.
        /// Any other drive uses &lt;drive&gt;\OSIsoft\Buffering. StartsWith is case-sensitive, so
        /// "c:\" does not match "C:\ProgramData".
        /// </summary>
        public static string GetQueuePathForDrive(string drive)
        {
            if (Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData).StartsWith(drive))
            {
                return GetProgramDataBufferingDirectory();
            }
            else
            {
                return Path.Combine(drive, NonLocalizable.OSIsoft, NonLocalizable.Buffering);
            }
        }

        public static string GetProgramDataBufferingDirectory()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), NonLocalizable.OSIsoft, NonLocalizable.Buffering);
        }

        public static string GetUpgradeFileName()
        {
            return Path.Combine(GetProgramDataBufferingDirectory(), Resources.UpgradeCompleteFileName);
        }

        /// <summary>
        /// Moves queue files and then recovery files from source to destination, setting up the
        /// destination's security once. The comparison is by exact text, so a trailing slash or a
        /// change in case counts as a different place. File.Move throws if the destination already
        /// holds a file of the same name, and files already moved stay moved.
        /// </summary>
        public static void MoveQueueFiles(string source, string destination)
        {
            // Only move if we are actually moving the location
            if (source == destination)
            {
                Globals.WriteMessage(Resources.Keeping_queue_files_in_same_location_, 145);
                return;
            }

            bool directoryCreated = false;
            var filesFound = Directory.GetFiles(source, NonLocalizable.pibufq___dat);
            // GetUpperBound(0) is -1 for an empty array, so this means at least one file was
            // found.
            if (filesFound.GetUpperBound(0) != -1)
            {
                // Verify access in destination
                VerifyDirectoryExistsAndSetSecurity(destination);

                Globals.WriteMessage(string.Format(Resources.Moving__2__queue_file_s__from___0___to___1___, source, destination, filesFound.GetUpperBound(0) + 1), 146);
                foreach (var file in filesFound)
                {
                    Globals.WriteMessage(string.Format(Resources.Moving___0___, file), 147);
                    File.Move(file, Path.Combine(destination, Path.GetFileName(file)));
                }
                // Records that the destination has been set up, so the recovery-file step does not
                // secure it again.
                directoryCreated = true;
            }
            else
            {
                Globals.WriteMessage(Resources.No_queue_files_found_to_move_, 148);
            }

            filesFound = Directory.GetFiles(source, NonLocalizable.pibufr___dat);
            if (filesFound.GetUpperBound(0) != -1)
            {
                // Verify access in destination only if it wasn't already called
                if (!directoryCreated)
                {
                    VerifyDirectoryExistsAndSetSecurity(destination);
                }

                Globals.WriteMessage(string.Format(Resources.Moving__2__recover_file_s__from___0___to___1___, source, destination, filesFound.GetUpperBound(0) + 1), 149);
                foreach (var file in filesFound)
                {
                    Globals.WriteMessage(string.Format(Resources.Moving___0___, file), 150);
                    File.Move(file, Path.Combine(destination, Path.GetFileName(file)));
                }
            }
            else
            {
                Globals.WriteMessage(Resources.No_recovery_files_found_to_move_, 151);
            }
        }

        /// <summary>
        /// Decides whether a known-servers (KST) entry and a target name refer to the same host.
        /// kstEntry holds the host name, the address, the entity, and the DNS result for the KST
        /// side. matchTo holds the given name and its DNS result. Either DNS result may be null
        /// when resolution failed, so each comparison is guarded on its own. The first hit returns
        /// true.
        /// </summary>
        public static bool AnyNameMatch(Tuple<string, string, ConnectionEntity, IPHostEntry> kstEntry, Tuple<string, IPHostEntry> matchTo)
        {
            // Ignore null items for entries, else assume match against network
            if (kstEntry == null || matchTo == null)
            {
                return false;
            }
            // Compare SMT to KST
            if (matchTo.Item1 != null)
            {
                // Match THE SMT hostname
                if (kstEntry.Item1 != null && string.Equals(kstEntry.Item1, matchTo.Item1, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;   // host name matches the SMT given name
                }

                // Match THE KST Address
                if (kstEntry.Item2 != null && string.Equals(kstEntry.Item2, matchTo.Item1, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;    // KST address matches the SMT given name
                }

                // Match THE SMT DNS resolution name for KST hostname and KST address
                if (kstEntry.Item4 != null)
                {
                    if (string.Equals(kstEntry.Item4.HostName, matchTo.Item1, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;    // Most complete for SMT with DNS resolving KST in the middle along with some missing components from the other comparisons against the SMT
                    }
                    foreach (IPAddress kstAddress in kstEntry.Item4.AddressList)
                    {
                        if (string.Equals(kstAddress.ToString(), matchTo.Item1, StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;    // only has an address from DNS, missing hostname
                        }
                    }
                }
            }

            // Compare SMT to KST
            if (matchTo.Item2 != null)
            {
                // Match THE SMT hostname
                if (kstEntry.Item1 != null)
                {
                    if (string.Equals(kstEntry.Item1, matchTo.Item2.HostName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;    // both host names resolved witout using DNS for either
                    }
                    foreach (IPAddress Address in matchTo.Item2.AddressList)
                    {
                        if (string.Equals(kstEntry.Item1, Address.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;    // only if DNS returns the known address for the hostname
                        }
                    }
                }
                // Match THE SMT Address
                if (kstEntry.Item2 != null) // both host names resolved witout using DNS for either
                {
                    if (string.Equals(kstEntry.Item2, matchTo.Item2.HostName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;    // only if DNS returns the known address for the hostname
                    }
                    foreach (IPAddress Address in matchTo.Item2.AddressList)
                    {
                        if (string.Equals(kstEntry.Item2, Address.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;    // Address match, doe not cover case where domain is missing but in the DNS, missed by Item4
                        }
                    }
                }
                // match THE SMT FullHostName (either to either of the KST names or between KST Addresses
                if (kstEntry.Item4 != null)
                {
                    if (string.Equals(kstEntry.Item4.HostName, matchTo.Item2.HostName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;    // DNS resolving of both to matc HostName from the other
                    }
                    // Every pair of resolved addresses is tried. With 2 addresses on each side
                    // that is 4 string compares. Any one shared address counts as the same host.
                    foreach (IPAddress Address in matchTo.Item2.AddressList)
                    {
                        foreach (IPAddress kstAddress in kstEntry.Item4.AddressList)
                        {
                            if (Address.ToString() == kstAddress.ToString())
                            {
                                return true;    // address match
                            }
                        }
                    }
                }
            }

            // No matches found
            return false;
        }

        /// <summary>
        /// Picks the folder the PI API file buffer is configured to use, checking the 32-bit client
        /// first, then the 64-bit one. Returns true only when piclient.ini names a buffer path.
        /// Returns false when it falls back to the client's dat folder, and that dat folder is then
        /// also returned in piapiFileBufPath.
        /// </summary>
        public static bool GetPIAPIFileBufPath(out string piapiFileBufPath, bool setupStoppedBufserv = false, bool setupStoppedBufservX64 = false)
        {
            piapiFileBufPath = null;
            string pipcDatPath = null;
            // A marker that cannot be a real path. If it comes back from the ini read, the ini
            // named no buffer path, so the caller gets the dat folder and the method returns
            // false.
            const string defaultFilePath = "<NONE>";

            var is32bPipcFileBufEnabled = false;
            var is64bPipcFileBufEnabled = false;

            // 32-bit piclient file
            var pipc32Dir = BufferingConfiguration.Get32BitPipcDirectory();
            // The path is null when pipc32Dir is null.
            var piclient32File = BufferingConfiguration.Get32BitPIClientIni();
            if (pipc32Dir != null && BufferingConfiguration.IsPIClientIniApiBufferEnabled(piclient32File))
            {
                is32bPipcFileBufEnabled = true;
            }

            //64-bit piclient file
            string pipc64Dir = null;
            string piclient64File = null;
            if (Environment.Is64BitOperatingSystem)
            {
                pipc64Dir = BufferingConfiguration.Get64BitPipcDirectory();
                piclient64File = Path.Combine(pipc64Dir, NonLocalizable.dat, NonLocalizable.piclient_ini);
                if (pipc64Dir != null && BufferingConfiguration.IsPIClientIniApiBufferEnabled(piclient64File))
                {
                    is64bPipcFileBufEnabled = true;
                }
            }

            // Check for bufserv install or just installed and the pipc file buf is set, first win everything else goes, resulting in bufdefault entry being the default value
            if (is32bPipcFileBufEnabled || setupStoppedBufserv)
            {
                pipcDatPath = Path.Combine(pipc32Dir, NonLocalizable.dat);
                // The path is read even when only setupStoppedBufserv got us here, because the ini
                // may not have its buffering flag set yet.
                piapiFileBufPath = BufferingConfiguration.GetPIClientIniApiBufferFilePath(piclient32File, defaultFilePath);   // Need this value, incase we were called from setupStoppedBufserv
            }

            // The pipcDatPath == null guard keeps the 32-bit choice made above from being
            // overwritten.
            if (Environment.Is64BitOperatingSystem && pipcDatPath == null)
            {
                if (is64bPipcFileBufEnabled || setupStoppedBufservX64)
                {
                    pipcDatPath = Path.Combine(pipc64Dir, NonLocalizable.dat);
                    piapiFileBufPath = BufferingConfiguration.GetPIClientIniApiBufferFilePath(piclient64File, defaultFilePath);   // Need this value, incase we were called from setupStoppedBufservX64
                }
            }
            // This is reached only when neither ini has buffering enabled and no setup flag was
            // passed. A live or auto-start service then decides which client's ini is used.
            if (IsServiceRunningOrSetToAuto(NonLocalizable.BUFSERV) && pipcDatPath == null)
            {
                pipcDatPath = Path.Combine(pipc32Dir, NonLocalizable.dat);
                piapiFileBufPath = BufferingConfiguration.GetPIClientIniApiBufferFilePath(piclient32File, defaultFilePath);
            }
            if (Environment.Is64BitOperatingSystem && pipcDatPath == null && IsServiceRunningOrSetToAuto(NonLocalizable.bufservx64))
            {
                pipcDatPath = Path.Combine(pipc64Dir, NonLocalizable.dat);
                piapiFileBufPath = BufferingConfiguration.GetPIClientIniApiBufferFilePath(piclient64File, defaultFilePath);
            }

            // If no path was set yet, use the 32-bit default
            if (pipcDatPath == null)
            {
                pipcDatPath = Path.Combine(pipc32Dir, NonLocalizable.dat);
                piapiFileBufPath = BufferingConfiguration.GetPIClientIniApiBufferFilePath(piclient32File, defaultFilePath);
            }

            // No path configured in piclient.ini, so return the default dat directory
            if (piapiFileBufPath == defaultFilePath)
            {
                piapiFileBufPath = pipcDatPath;
                return false;
            }
            return true;
        }
        /// <summary>
        /// This method allows us to create a hybrid file dialog filter without specifying all the different segements,
        /// Source http://www.codeproject.com/Articles/584404/Simple-WPF-File-Save-Dialog-Filter-Tip.
        /// </summary>
        /// <param name="pattern">Format of the first filter segment, expects to be one {0}, usually "{0}|{0}"</param>
        /// <param name="mask">combiened mask of all filter patterns</param>
        /// <returns>returns a WPF compatible filter string for OpenFileDialog/SaveFileDilaog</returns>
        internal static string GetFilter(string pattern, string mask)
        {
            string filterFormat = string.Format(pattern, mask);
            string maskFormat = mask;
            return string.Format("{0}|{1}", filterFormat, maskFormat);
        }
    }

}
