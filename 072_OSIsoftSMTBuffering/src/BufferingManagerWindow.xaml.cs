/*
 * Main window of the buffering manager. Its menu handlers open the add-server and check-server
 * wizards, settings, point errors, the upgrade report, messages and a feedback page. Export Report
 * asks for a target file and falls back to the personal documents folder if the dialog throws. It
 * then runs SaveBufferReport on a background task, which waits until the buffer subsystem answers.
 * Once it answers, the task writes a temporary batch file of pibufss commands that each receive
 * the output path, runs that file, and deletes it. The pibufss executable path comes from the
 * service's registered path name, read through WMI.
 */
using Microsoft.Win32;
using OSIsoft.PI.Net;
using OSIsoft.SMT.Buffering.Configuration;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// This is the main window for the buffering manager.
    /// </summary>
    public partial class BufferingManagerWindow : Window
    {
        /// <summary>
        /// Captured in Window_Loaded from the UI thread's synchronization context.
        /// </summary>
        private TaskScheduler _contextUI;

        /// <summary>
        /// The identity of the <see cref="BufferServerFilter"/> property.
        /// </summary>
        public static readonly DependencyProperty BufferServerFilterProperty = DependencyProperty.Register(
            "BufferServerFilter",
            typeof(string[]),
            typeof(BufferingManagerWindow));

        /// <summary>
        /// The identity of the <see cref="PIConnectionType"/> property.
        /// </summary>
        public static readonly DependencyProperty PIConnectionTypeProperty = DependencyProperty.Register(
            "PIConnectionType",
            typeof(PIConnectionTypes),
            typeof(BufferingManagerWindow));

        public BufferingManagerWindow()
        {
            InitializeComponent();
            // Globals.Initialize runs after the XAML content is built.
            Globals.Initialize();

            //Add a command binding to open the help via F1
            CommandBinding helpBinding = new CommandBinding(ApplicationCommands.Help);
            // ApplicationCommands.Help carries the F1 gesture by default, so binding it here makes
            // F1 open help anywhere in the window.
            helpBinding.CanExecute += new CanExecuteRoutedEventHandler(helpBinding_CanExecute);
            helpBinding.Executed += new ExecutedRoutedEventHandler(helpBinding_Executed);
            CommandBindings.Add(helpBinding);
        }

        private void helpBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Help is always available, so F1 is never disabled.
            e.CanExecute = true;
        }
        private void helpBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Globals.ShowHelp(null);
        }

        /// <summary>
        /// Gets or sets an one-dimensional array of <see cref="global::System.String"/> used to filter the buffer servers.
        /// </summary>
        public String[] BufferServerFilter
        {
            get { return (String[])GetValue(BufferServerFilterProperty); }
            set { SetValue(BufferServerFilterProperty, value); }
        }

        /// <summary>
        /// Gets or sets the type of PI connection that should be attempted.
        /// </summary>
        public PIConnectionTypes PIConnectionType
        {
            get { return (PIConnectionTypes)GetValue(PIConnectionTypeProperty); }
            set { SetValue(PIConnectionTypeProperty, value); }
        }

        /// <summary>
        /// Returns the path of the first service match whose path name is not null, with
        /// environment variables expanded. Returns an empty string when no such service is found.
        /// </summary>
        private static string GetPIBufssExe()
        {
            string name = Properties.NonLocalizable.PIBUFSS;

            SelectQuery wmiQuery = new SelectQuery(string.Format(Properties.NonLocalizable.Select_pathname_from_win32_service_where_name____0__, name));
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(wmiQuery))
            {
                foreach (ManagementBaseObject item in searcher.Get())
                {
                    if (item[Properties.NonLocalizable.pathname] != null)
                    {
                        string pathname = Environment.ExpandEnvironmentVariables(item[Properties.NonLocalizable.pathname].ToString());
                        // Quoted form, for example "C:\Program Files\X\pibufss.exe" -a. The
                        // leading quote is dropped, then the text is cut at the next quote, which
                        // leaves C:\Program Files\X\pibufss.exe.
                        if (pathname.StartsWith("\""))
                        {
                            pathname = pathname.Substring(1, pathname.Length - 1);
                            if (pathname.Contains('"'))
                            {
                                pathname = pathname.Substring(0, pathname.IndexOf('"'));
                            }
                        }
                        else
                        {
                            // Unquoted form: the path may contain spaces, so arguments cannot be
                            // split off at the first space. The text is cut four characters past
                            // the last match of the executable extension, then of each earlier
                            // match in turn, and is accepted only if that file exists.
                            string pathnameWithoutArgs = pathname;
                            int lastexe = pathnameWithoutArgs.LastIndexOf(Properties.NonLocalizable._exe);
                            while (lastexe != -1)
                            {
                                // The cut keeps the match plus four characters. For C:\a b\x.exe
                                // -c, the first pass leaves C:\a b\x.exe; if that file exists, it
                                // is the result.
                                pathnameWithoutArgs = pathnameWithoutArgs.Substring(0, lastexe + 4);
                                if (File.Exists(pathnameWithoutArgs))
                                {
                                    pathname = pathnameWithoutArgs;
                                    break;
                                }
                                // Searching only the text before the current match makes the next
                                // pass find an earlier match. If no candidate exists, the loop
                                // ends and the full unquoted text, arguments included, is
                                // returned.
                                lastexe = pathnameWithoutArgs.Substring(0, lastexe).LastIndexOf(Properties.NonLocalizable._exe);
                            }
                        }
                        return pathname;
                    }
                }
            }

            return string.Empty;
        }

        private void menuItemAddBufferedServer_Click(object sender, RoutedEventArgs e)
        {
            // Both menu items open the same wizard window; only WizardType differs, and the
            // window's PIConnectionType is passed on.
            AddNewServerWindow w = new AddNewServerWindow { WizardType = Globals.Wizards.AddServer, PIConnectionType = PIConnectionType, Owner = this };
            w.ShowDialog();
        }

        private void menuItemCheckServers_Click(object sender, RoutedEventArgs e)
        {
            AddNewServerWindow w = new AddNewServerWindow { WizardType = Globals.Wizards.CheckServer, PIConnectionType = PIConnectionType, Owner = this };
            w.ShowDialog();
        }

        private void menuItem_Help(object sender, RoutedEventArgs e)
        {
            Globals.ShowHelp(null);
        }

        private void menuItem_About(object sender, RoutedEventArgs e)
        {
            AboutWindow window = new AboutWindow { Owner = this };
            window.ShowDialog();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // This must run on the UI thread, because FromCurrentSynchronizationContext captures
            // the calling thread's context.
            _contextUI = TaskScheduler.FromCurrentSynchronizationContext();
        }

        private void menuItemViewLocalMessages_Click(object sender, RoutedEventArgs e)
        {
            // Opened modeless and without an owner, so it can stay open alongside the main window.
            PIServerMessageWindow pi = new PIServerMessageWindow();
            pi.Show();
        }

        private void menuItemExportReport_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog
            {
                FileName = Properties.Resources.Buffer_Report,
                DefaultExt = Properties.NonLocalizable._txt,
                Filter = Globals.GetFilter(Properties.Resources.Text_documents___0__, Properties.NonLocalizable.__txt)
            };

            // result stays null if the dialog throws, and outputFile stays empty unless a file is
            // chosen.
            bool? result = null;
            string outputFile = string.Empty;

            bool showDialogFailed = false;
            string dlgErrorDetail = null;

            try
            {
                result = dlg.ShowDialog();
                if (result == true)
                {
                    outputFile = dlg.FileName;
                }
            }
            catch (Exception ex)
            {
                showDialogFailed = true;
                dlgErrorDetail = ex.Message;
            }

            // The save file dialog failed, use the "My Documents" folder instead
            if (showDialogFailed)
            {
                // Forcing result to true makes the fallback path go on to write the report without
                // asking again.
                result = true;
                outputFile = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                string tempOutputFile = Path.Combine(outputFile, Properties.Resources.Buffer_Report_txt);
                int i = 1;
                // Finds a free name. If the plain report file exists, the numbered format is tried
                // with 1, then 2, and so on, until no file of that name exists.
                while (File.Exists(tempOutputFile))
                {
                    tempOutputFile = Path.Combine(outputFile, string.Format(Properties.Resources.Buffer_Report__0__txt, i));
                    i++;
                }

                outputFile = tempOutputFile;

                dlgErrorDetail = string.Format(OSIsoft.SMT.Buffering.Properties.Resources.There_was_an_error_displaying_the_save_file_dialog__outputting_the_buffer_report_to___0______1_, outputFile, dlgErrorDetail);
                Globals.WriteMessage(dlgErrorDetail, 95, true);
                MessageBox.Show(dlgErrorDetail, Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Hand);
            }

            // A cancelled dialog gives false, so nothing is written.
            if (result == true)
            {
                // The report runs on a thread-pool task because SaveBufferReport can wait minutes
                // for the subsystem and then blocks until the batch file exits.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    // The worker thread's UI culture is set first, because SaveBufferReport picks
                    // resource strings and the batch file's code page from the current thread's UI
                    // culture.
                    OSIsoft.I18N.LanguageRegistry.SetMyCurrentThreadUICulture(true);

                    SaveBufferReport(outputFile);
                });
            }
        }

        /// <summary>
        /// Runs off the UI thread, so every message box is marshalled through
        /// Application.Current.Dispatcher.
        /// </summary>
        private void SaveBufferReport(string outputFile)
        {
            // Wait on PI Buffer Subsystem to wake up if necessary
            DateTime beginTime = DateTime.Now;
            // Each wait period lasts five minutes. After it expires, the user is asked whether to
            // keep waiting; Yes restarts the clock and No abandons the report.
            TimeSpan timeout = new TimeSpan(0, 5, 0);
            while (true)
            {
                try
                {
                    if (DateTime.Now - beginTime > timeout)
                    {
                        MessageBoxResult result = Application.Current.Dispatcher.Invoke<MessageBoxResult>(() =>
                        {
                            return MessageBox.Show(Properties.Resources.A_five_minute_timeout_has_been_reached_while_waiting_for_PI_Buffer_Subsystem_to_complete_its_startup___Would_you_like_to_continue_waiting_, Properties.Resources.Buffering_Manager, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
                        });

                        if (result == MessageBoxResult.No)
                        {
                            return;
                        }
                        beginTime = DateTime.Now;
                    }

                    // A trivial call to PI Buffer Subsystem to check that it responds.
                    PISubsystemInformation info = OSIsoft.PI.Net.Buffer.GetSubsystemInformation();
                    // The first call that does not throw ends the wait loop; its result is not
                    // otherwise used.
                    break;
                }
                catch (PIException)
                {
                    // Wait for PI Buffer Subsystem to start
                    Thread.Sleep(500);
                }
                catch (Exception e)
                {
                    // Any failure other than PIException is logged, reported to the user and ends
                    // the export, since it is not treated as the subsystem still starting.
                    Globals.WriteError(e);

                    // Notify the user of the error
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        MessageBox.Show(Properties.Resources.Unexpected_error_while_waiting_for_PI_Buffer_Subsystem_to_respond__Please_check_the_message_log_for_more_details_, Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Hand);
                    });
                    return;
                }
            }

            //write batch file to run
            string batFile = Path.Combine(Path.GetTempPath(), Properties.NonLocalizable.GetBufferingHealth_bat);

            FileStream fs = File.Create(batFile);
            // cmd.exe reads batch files in the OEM code page, so writing in it keeps non-ASCII
            // characters in paths intact.
            StreamWriter sw = new StreamWriter(fs, Encoding.GetEncoding(Thread.CurrentThread.CurrentUICulture.TextInfo.OEMCodePage));

            StringBuilder outData = new StringBuilder();

            // Percent signs would otherwise be expanded by the command interpreter
            string batchOutputFile = outputFile.Replace("%", "%%");

            string pibufssExe = GetPIBufssExe();
            outData.AppendLine(string.Format(Properties.NonLocalizable._ECHO_This_report_was_generated_at___DATE__TIME_______0__, batchOutputFile));
            outData.AppendLine(string.Format(Properties.NonLocalizable.__0____version______1__, pibufssExe, batchOutputFile));
            outData.AppendLine(string.Format(Properties.NonLocalizable.__0____Health__Verbose______1__, pibufssExe, batchOutputFile));
            outData.AppendLine(string.Format(Properties.NonLocalizable.__0____cfg______1__, pibufssExe, batchOutputFile));
            outData.AppendLine(string.Format(Properties.NonLocalizable.__0____srvs______1__, pibufssExe, batchOutputFile));
            outData.AppendLine(string.Format(Properties.NonLocalizable.__0____creg______1__, pibufssExe, batchOutputFile)); // Need to start after srvs completes!
            // The whole command text is written in one call, followed by a line break.
            sw.WriteLine(outData);
            sw.Flush();
            // Closing the writer also closes the underlying FileStream, releasing the file before
            // cmd runs it.
            sw.Close();

            // UseShellExecute off with CreateNoWindow on runs the batch file without showing a
            // console window.
            ProcessStartInfo info2 = new ProcessStartInfo { FileName = batFile, CreateNoWindow = true, UseShellExecute = false };
            Process proc = new Process { StartInfo = info2 };

            proc.Start();
            // Waiting here keeps the batch file on disk until every command has finished; it also
            // keeps the task alive until the report is complete.
            proc.WaitForExit();

            try
            {
                // Remove the batch file
                File.Delete(batFile);
            }
            catch (Exception)
            {
            }
        }

        private void menuItemExit_Click(object sender, RoutedEventArgs e)
        {
            // Application.Current can be null, for example when the window is hosted without a WPF
            // Application, so the null check avoids an exception.
            if (Application.Current != null)
            {
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// Probes access to the buffering configuration file before opening the settings dialog,
        /// and clears CanWriteXML when the probe fails.
        /// </summary>
        private void menuItemViewSettings_Click(object sender, RoutedEventArgs e)
        {
            BufferSettings settings = new BufferSettings();

            // Check if can load our Buffering.xml

            try
            {
                // Opening with ReadWrite access means a file that can be read but not written also
                // ends in the general catch and disables writing.
                using (FileStream fs = File.Open(BufferingConfiguration.GetFileName(), FileMode.Open, FileAccess.ReadWrite))
                {
                    fs.Close();
                }
            }
            catch (FileNotFoundException)
            {
                // The file may simply not exist yet. Creating a randomly named file in the same
                // folder tests whether a new configuration file could be written there.
                try
                {
                    // Check if we can write a new file as the above catch will trigger on first-time open.
                    string createdFile = Path.Combine(Path.GetDirectoryName(BufferingConfiguration.GetFileName()), Path.GetRandomFileName());
                    // DeleteOnClose removes the probe file as soon as it is closed, so nothing is
                    // left behind.
                    using (FileStream fs = File.Create(createdFile, 1, FileOptions.DeleteOnClose))
                    {
                        fs.Close();
                    }
                }
                catch (Exception)
                {
                    // No permission to write to Buffering.xml.
                    settings.CanWriteXML = false;
                }
            }
            catch (Exception)
            {
                // No permission to read Buffering.xml.
                settings.CanWriteXML = false;
            }

            SettingsWindow dlg = new SettingsWindow
            {
                DataContext = settings,
                Owner = this
            };
            // The back-reference lets the settings object use the dialog as its owner after the
            // dialog is created.
            settings.Owner = dlg;
            dlg.ShowDialog();
        }

        private void menuItemViewPointErrors_Click(object sender, RoutedEventArgs e)
        {
            IReadOnlyDictionary<string, OSIsoft.PI.Net.BufferPointError.LogicalServerPointError> pointErrors = null;
            try
            {
                // Point error text is requested for the current culture's locale ID.
                pointErrors = OSIsoft.PI.Net.Buffer.GetPointErrors(CultureInfo.CurrentCulture.LCID);
            }
            catch (Exception exc)
            {
                string strMsg = string.Format(Properties.Resources.There_was_an_error_retrieving_buffered_point_error_information____0_, exc.Message);
                Globals.WriteMessage(strMsg, 96, true);
                MessageBox.Show(strMsg, Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            PointErrors.PointErrorsWindow pointErrorsWindow = new PointErrors.PointErrorsWindow
            {
                Owner = this
            };
            PointErrors.PointErrorModel pointErrorModel = new PointErrors.PointErrorModel(pointErrorsWindow);
            if (pointErrors != null)
            {
                // Flattens three levels into one list: logical server, then physical server, then
                // one entry per point. Each entry takes the physical server key, the point key,
                // the status text, the first error time in local time and the error count
                // converted to uint.
                foreach (var logicalServerPointError in pointErrors)
                {
                    foreach (var oldServerPointError in logicalServerPointError.Value.PhysicalServersPointErrors)
                    {
                        // A physical server with a null PointErrors map contributes no entries.
                        if (oldServerPointError.Value.PointErrors != null)
                        {
                            foreach (var devicePointError in oldServerPointError.Value.PointErrors)
                            {
                                pointErrorModel.PointErrors.Add(new PointErrors.PointError(
                                        oldServerPointError.Key,
                                        devicePointError.Key,
                                        ((PIStatus)devicePointError.Value.Get(PhysicalServerBufferPointError.ErrorStatus).Value).ToString(),
                                        ((DateTime)devicePointError.Value.Get(PhysicalServerBufferPointError.FirstErrorTime).Value).ToLocalTime(),
                                        (uint)Convert.ToInt32(devicePointError.Value.Get(PhysicalServerBufferPointError.ErrorsSinceFirstError).Value)));
                            }
                        }
                    }
                }
            }
            // With no entries collected, including when the call returned null, an information
            // message is shown and the window is never opened.
            if (pointErrorModel.PointErrors == null || pointErrorModel.PointErrors.Count == 0)
            {
                MessageBox.Show(Properties.Resources.There_are_no_buffered_points_in_error_, Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                pointErrorsWindow.DataContext = pointErrorModel;
                pointErrorsWindow.ShowDialog();
            }
        }

        private void menuItemViewUpgradeReport_Click(object sender, RoutedEventArgs e)
        {
            // A missing report file is reported as "not found" before any read is attempted; read
            // errors and an empty list are then reported separately below.
            if (!File.Exists(UpgradeOutput.GetFileName()))
            {
                MessageBox.Show(Properties.Resources.No_upgrade_report_was_found_, Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            List<UpgradeOutput> upgradeOutput = null;
            try
            {
                upgradeOutput = UpgradeOutput.ReadXML();
            }
            catch (Exception exc)
            {
                MessageBox.Show(string.Format(Properties.Resources.There_was_an_error_reading_the_upgrade_report_XML____0_, exc.Message), Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (upgradeOutput == null || upgradeOutput.Count == 0)
            {
                MessageBox.Show(Properties.Resources.The_upgrade_report_was_empty_, Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }

            BufferingReport.BufferingReportWindow upgradeViewer = new BufferingReport.BufferingReportWindow
            {
                DataContext = upgradeOutput,
                Owner = this
            };
            upgradeViewer.ShowDialog();
        }

        private void menuItem_GiveUsFeedback(object sender, RoutedEventArgs e)
        {
            // The wait cursor stays in place while the browser launch runs, and the using block
            // restores it even if the launch throws.
            using (new OverrideCursor(Cursors.Wait))
            {
                try
                {
                    Process.Start("https://feedback.example/forums/555148");
                }
                catch (Exception ex)
                {
                    {
                        // If the launch fails inside a reflection invocation, the inner exception
                        // carries the useful message, so it replaces the wrapper before the
                        // message is shown.
                        if (ex is TargetInvocationException && ex.InnerException != null)
                        {
                            ex = ex.InnerException;
                        }
                        MessageBox.Show(this, string.Format(Properties.Resources.Error_launching_browser_to_access_user_voice___0_, ex.Message), Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
        }
    }
}
