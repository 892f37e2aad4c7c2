/*
 * Shows an unhandled exception to the user in a dialog and appends a report of it to a log file in
 * the local application data folder. The constructor builds the report once into _errorText: a
 * timestamp, the exception text, and a block per loaded assembly with its name, versions, code
 * base and file creation time. That same text fills the details box, is written to the log and is
 * later copied by the clipboard button. The details button toggles a details row and the window's
 * sizing mode. Icon loading, folder creation, per-assembly lookups and the log write each swallow
 * their exceptions so the dialog still appears.
 */
namespace OSIsoft.SMT.Buffering {
    using System;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Drawing;

    /// <summary>
    /// Interaction logic for WindowUnhandledException.xaml
    /// </summary>
    public partial class WindowUnhandledException : Window {
        /// <summary>
        /// Holds the complete report built by the constructor; the copy handler reads it, so it is
        /// finished before any button can be used.
        /// </summary>
        private StringBuilder _errorText = new StringBuilder();
        /// <summary>
        /// False while the details row is collapsed; each Details click flips it.
        /// </summary>
        private bool _detailsShown;

        public WindowUnhandledException(Exception e, bool allowIgnore) {
            this.InitializeComponent();
            try {
                // Converts the system error icon to a 32 by 32 WPF image; a failure leaves the
                // image empty instead of stopping the dialog.
                ImageSource source =
                    System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                        SystemIcons.Error.Handle,
                        Int32Rect.Empty,
                        BitmapSizeOptions.FromWidthAndHeight(32, 32));
                this.imageError.Source = source;
            }
            catch {
            }

            // Collapsed rather than hidden so the button takes no layout space.
            if (!allowIgnore) {
                this.buttonIgnore.Visibility = Visibility.Collapsed;
            }

            //  Log the exception to a file in the user's local application data folder
            string logFolder = Environment.GetFolderPath(
                Environment.SpecialFolder.LocalApplicationData) + @"\OSIsoft";
            string logPath = logFolder +
                @"\OSIsoft.SMT.Buffering Unhandled Exception Log.txt";

            DirectoryInfo di = new DirectoryInfo(logFolder);

            // A failed create is ignored; Refresh updates di.Exists, which later decides whether
            // the log is written at all.
            if (!di.Exists) {
                try {
                    di.Create();
                    di.Refresh();
                }
                catch (Exception) {
                }
            }

            // The description text from the XAML is used as a format string, with its {0}
            // placeholder replaced by a new line and the log path.
            this.textBlockDescription.Text = string.Format(
                this.textBlockDescription.Text,
                Environment.NewLine + logPath);

            this._errorText.AppendFormat(
                "Unhandled Exception at {0}",
                DateTime.Now.ToString("dd-MMM-yyyy hh:mm:ss")).AppendLine().AppendLine();

            this._errorText.AppendLine(e.ToString());
            this._errorText.AppendLine();
            this._errorText.AppendLine("************** Loaded Assemblies **************");
            System.Reflection.Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (System.Reflection.Assembly a in assemblies) {
                System.Reflection.AssemblyName assemblyName = a.GetName();

                string location = string.Empty;
                Version win32Version = null;
                try {
                    location = a.Location;
                    // Index 0 throws when the assembly has no file version attribute, and the
                    // Version constructor throws on a malformed string; either way the catch
                    // leaves win32Version null and its line is skipped.
                    System.Reflection.AssemblyFileVersionAttribute attrib =
                        a.GetCustomAttributes(typeof(System.Reflection.AssemblyFileVersionAttribute),
                        false)[0] as System.Reflection.AssemblyFileVersionAttribute;
                    win32Version = new Version(attrib.Version);
                }
                catch (Exception) {
                }
                this._errorText.AppendLine(assemblyName.Name);
                this._errorText.AppendFormat("    Assembly Version: {0}",
                                assemblyName.Version.ToString()).AppendLine();
                if (win32Version != null)
                    this._errorText.AppendFormat("    Win32 Version: {0}",
                                    win32Version).AppendLine();
                // If reading CodeBase throws, an empty CodeBase line is written so every assembly
                // block keeps the same shape.
                try {
                    this._errorText.AppendFormat("    CodeBase: {0}", a.CodeBase).AppendLine();
                }
                catch (Exception) {
                    this._errorText.AppendLine("    CodeBase:");
                }
                // An empty location means no file path was obtained, so there is no file to read a
                // creation time from.
                if (location != string.Empty) {
                    try {
                        this._errorText.AppendFormat("    Creation Time: {0}",
                        new FileInfo(location.ToString()).CreationTime.ToString()).AppendLine();
                    }
                    catch (Exception) {
                    }
                }
                this._errorText.AppendLine("----------------------------------------");
            }

            this.textBlockException.Text = this._errorText.ToString();

            // Write the string to a file.
            if (di.Exists) {
                try {
                    // Appends, so reports from earlier crashes stay above this one; the file is
                    // created on first use.
                    File.AppendAllText(logPath, this._errorText.ToString());
                }
                catch (Exception) // on write to the log file failure, no interest in doing anything else
                {
                }
            }
        }

        private void buttonExit_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        private void buttonCopyToClipboard_Click(object sender, RoutedEventArgs e) {
            // Passing true keeps the text on the clipboard after the application exits.
            Clipboard.SetDataObject(this._errorText.ToString(), true);
        }

        private void buttonDetails_Click(object sender, RoutedEventArgs e) {
            this._detailsShown = !this._detailsShown;
            if (this._detailsShown) {
                // Manual sizing is set before Height grows, so the extra 150 is kept rather than
                // recomputed from content; switching back to content height on collapse drops it
                // again.
                this.SizeToContent = SizeToContent.Manual;
                this.rowDetails.Visibility = Visibility.Visible;
                this.Height += 150;
                this.imageArrow.Source = new BitmapImage(
                    new Uri("/OSIsoft.SMT.Buffering;component/Images/ButtonDownArrow.png",
                    UriKind.Relative));
            }
            else {
                this.rowDetails.Visibility = Visibility.Collapsed;
                this.SizeToContent = SizeToContent.Height;
                this.imageArrow.Source = new BitmapImage(
                    new Uri("/OSIsoft.SMT.Buffering;component/Images/ButtonUpArrow.png",
                    UriKind.Relative));
            }
        }
    }
}
