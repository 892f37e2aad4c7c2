/*
 * Builds a crash report for an unhandled exception, shows it in this dialog and appends it to a
 * log file under the user's local application data folder. The constructor does all the work once:
 * it fills the shared report builder with a timestamp, the exception text and a block for each
 * loaded assembly. The exit, copy and details handlers only read that finished text or resize the
 * window. Failures while gathering or saving the report are swallowed so the dialog still appears.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using OSIsoft.SMT.Buffering.Properties;

using BufferingManager.Properties;

namespace BufferingManager
{
    public partial class WindowUnhandledException : Window
    {
        /// <summary>
        /// Starts false, so the details row is collapsed; each click of the details button flips
        /// it.
        /// </summary>
        bool _detailsShown;
        /// <summary>
        /// Holds the complete report, so the displayed text, the log entry and the clipboard copy
        /// are identical.
        /// </summary>
        StringBuilder _errorText = new StringBuilder();

        public WindowUnhandledException(Exception e, bool allowIgnore)
        {
            InitializeComponent();

            // This is necessary in case an AccessViolationException gets
            // thrown from SystemIcons (happens in .Net Framework 3.0)
            try
            {
                ImageSource errorImage = Imaging.CreateBitmapSourceFromHIcon(
                    SystemIcons.Error.Handle,
                    System.Windows.Int32Rect.Empty,
                    BitmapSizeOptions.FromWidthAndHeight(32, 32));
                this.imageError.Source = errorImage;

            }
            catch { }

            // When ignoring is not allowed, the ignore button is collapsed rather than disabled,
            // so it takes no layout space.
            if (!allowIgnore)
                this.buttonIgnore.Visibility = Visibility.Collapsed;

            string appDataOsisoftPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), OSIsoft.SMT.Buffering.Properties.NonLocalizable.OSIsoft);
            string exceptionLogPath = Path.Combine(appDataOsisoftPath, OSIsoft.SMT.Buffering.Properties.NonLocalizable.OSIsoft_SMT_Buffering_Unhandled_Exception_Log_txt);

            DirectoryInfo appDataOsisoftDirectory = new DirectoryInfo(appDataOsisoftPath);

            // Directory creation failures are ignored; the existence check before writing the log
            // decides whether to save.
            if (!appDataOsisoftDirectory.Exists)
            {
                try
                {
                    appDataOsisoftDirectory.Create();
                }
                catch (Exception) { }
            }

            // The log path goes on its own line inside the localized description.
            this.textBlockDescription.Text = String.Format(Properties.Resources.An_error_has_occured, Environment.NewLine + exceptionLogPath);

            _errorText.AppendFormat(Properties.Resources.Unhandled_Exception_at__0_, DateTime.Now.ToString(OSIsoft.SMT.Buffering.Properties.NonLocalizable.dd_MMM_yyyy_hh_mm_ss)).AppendLine().AppendLine();

            _errorText.AppendLine(e.ToString());
            _errorText.AppendLine();
            _errorText.AppendLine(Properties.Resources._______________Loaded_Assemblies_______________);

            // Each assembly adds its name, assembly version, an optional file version, its code
            // base, an optional creation time, and a separator line.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                AssemblyName name = assembly.GetName();
                string location = string.Empty;
                Version fileVersion = null;
                // Location is read first, so it is kept even when the file version attribute is
                // absent and indexing [0] throws; in that case fileVersion stays null and the
                // Win32 line is skipped.
                try
                {
                    location = assembly.Location;
                    var ini = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false)[0] as AssemblyFileVersionAttribute;
                    fileVersion = new Version(ini.Version);
                }
                catch (Exception)
                {
                }

                _errorText.AppendLine(name.Name);
                _errorText.AppendFormat(Properties.Resources.____Assembly_Version___0_, name.Version).AppendLine();
                if (fileVersion != null)
                    _errorText.AppendFormat(Properties.Resources.____Win32_Version___0_, fileVersion).AppendLine();
                try
                {
                    _errorText.AppendFormat(Properties.Resources.____CodeBase___0_, assembly.CodeBase).AppendLine();
                }
                catch (Exception)
                {
                    // Writes the code base label without a value when reading it throws.
                    _errorText.AppendLine(Properties.Resources.____CodeBase_);
                }
                // An empty location means there is no file on disk whose creation time could be
                // read.
                if (location != string.Empty)
                {
                    try
                    {
                        _errorText.AppendFormat(Properties.Resources.____Creation_Time___0_, new FileInfo(location).CreationTime).AppendLine();
                    }
                    catch (Exception) { }
                }
                _errorText.AppendLine(Properties.NonLocalizable.________________________________________);
            }

            this.textBlockException.Text = _errorText.ToString();

            // This is checked again because the earlier Create call may have failed silently;
            // appending keeps earlier reports in the same file.
            if (Directory.Exists(appDataOsisoftPath))
            {
                try
                {
                    File.AppendAllText(exceptionLogPath, _errorText.ToString());
                }
                catch (Exception) { }
            }
        }
        private void buttonExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void buttonCopyToClipboard_Click(object sender, RoutedEventArgs e)
        {
            // Passing true leaves the text on the clipboard after the application exits.
            Clipboard.SetDataObject(_errorText.ToString(), true);
        }
        private void buttonDetails_Click(object sender, RoutedEventArgs e)
        {
            _detailsShown = !_detailsShown;

            if (_detailsShown)
            {
                // The window is switched to manual sizing first; otherwise content sizing would
                // override the 150-pixel height increase.
                this.SizeToContent = SizeToContent.Manual;
                this.rowDetails.Visibility = Visibility.Visible;
                this.Height += 150;
                this.imageArrow.Source = new BitmapImage(new Uri(@"/OSIsoft.SMT.Buffering;component/Images/ButtonDownArrow.png", UriKind.Relative));
            }
            else
            {
                this.rowDetails.Visibility = Visibility.Collapsed;
                // Going back to content-based height shrinks the window to fit, instead of
                // subtracting the 150 pixels that were added.
                this.SizeToContent = SizeToContent.Height;
                this.imageArrow.Source = new BitmapImage(new Uri(@"/OSIsoft.SMT.Buffering;component/Images/ButtonUpArrow.png", UriKind.Relative));
            }
        }
    }
}
