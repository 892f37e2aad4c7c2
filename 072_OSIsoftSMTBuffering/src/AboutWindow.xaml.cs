/*
 * Two windows are defined here. The about window lists every assembly loaded in the current
 * application domain, in a sortable list view and in a text buffer that can be copied to the
 * clipboard, and shows the product version taken from the executing assembly. It also opens the
 * support link and the system information tool. The wizard host window holds its wizard settings
 * as dependency properties and copies them onto the inner wizard control when it loads. When the
 * wizard exits or is cancelled, the host either closes itself or shuts the application down,
 * depending on the wizard type and whether it is shown modally.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// This class Handles the interaction logic for the AboutWindow.xaml.
    /// </summary>
    public partial class AboutWindow : Window
    {
        //private fields
        readonly ObservableCollection<AssemblyInfo> _assemblyList = new ObservableCollection<AssemblyInfo>();

        /// <summary>
        /// The direction of the last sort performed on the list view.
        /// </summary>
        private ListSortDirection _lastDirection;
        /// <summary>
        /// The column header that was clicked last to sort the list view.
        /// </summary>
        private GridViewColumnHeader _lastHeaderClicked = null;
        /// <summary>
        /// A StringBuilder used to contain the data to copy to the clip board for installed assemblies.
        /// </summary>
        private readonly StringBuilder _copyBuffer = new StringBuilder();

        
        /// <summary>
        /// This method creates a new object of the AboutWindow class, and initializes it.
        /// </summary>
        public AboutWindow()
        {
            InitializeComponent();

            // The header row uses the culture's list separator, so the copied columns match the
            // current culture's delimiter, for example a comma in en-US.
            _copyBuffer.AppendLine(string.Format(Properties.Resources.Name_0_Assembly_Version_0_File_Version_0_Path, CultureInfo.CurrentCulture.TextInfo.ListSeparator));

            // The executing assembly is the reference used to find the product version among the
            // loaded assemblies.
            var buffMgrAssembly = Assembly.GetExecutingAssembly();
            string productVersion = null;
            // GetAssemblies returns the assemblies loaded at this moment, so assemblies loaded
            // after the window is built never appear in the list.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                AssemblyName assemblyName = assembly.GetName();
                // Name and assembly version are set outside the try, so every assembly is listed
                // even when its path or file version cannot be read.
                var info = new AssemblyInfo {Name = assemblyName.Name, AssemblyVersion = assemblyName.Version};
                try
                {
                    // Location throws for dynamic assemblies, and in that case Path and
                    // FileVersion stay null.
                    info.Path = assembly.Location;
                    // Indexing [0] throws when the assembly has no file version attribute, and the
                    // Version constructor throws on a string it cannot parse. Either exception
                    // leaves FileVersion null, but Path keeps the value already assigned.
                    AssemblyFileVersionAttribute fileVersionAttribute = (AssemblyFileVersionAttribute)assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false)[0];
                    info.FileVersion = new Version(fileVersionAttribute.Version);
                }
                catch (Exception)
                {
                    //during testing a couple of dynamic assemblies fail to load, there is no reason to stop running should this occur.
                }
                // Each assembly is added to the copy buffer and to the list, whether or not the
                // try block succeeded.
                _copyBuffer.AppendLine(info.ToString());
                _assemblyList.Add(info);

                //look for buffering manager to be able to get product version.
                if (productVersion == null && assembly == buffMgrAssembly)
                {
                    productVersion = info.FileVersion != null ? info.FileVersion.ToString() : assembly.GetName().Version.ToString();
                }
            }

            // Sort later takes the default view of this same collection, so sorting rearranges
            // what this list view shows.
            this.listViewAssemblies.ItemsSource = this._assemblyList;

            this.textBlockCopyright.Text = Properties.Resources.Copyright;
            this.textBlockVersion.Text = string.Format(Properties.Resources.Version__0_, productVersion);

        }

        /// <summary>
        /// This property returns the ObservableCollection&lt;AssemblyInfo&gt; for binding to our list view.
        /// </summary>
        public ObservableCollection<AssemblyInfo> AssemblyList
        {
            // This returns the same instance that is bound as the list view's ItemsSource.
            get { return _assemblyList; }
        }

        /// <summary>
        /// This method handles the MouseUp event on the text block that contains the technical support link.
        /// </summary>
        /// <param name="sender">The object that signalled this event.</param>
        /// <param name="e">The event garment.</param>
        private void textBlockTechSupport_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The handler acts only when the released button is the left one and no mouse button
            // is still held. Releasing the left button while the right is still down does nothing.
            if (e.ChangedButton != MouseButton.Left || e.ButtonState != MouseButtonState.Released || e.LeftButton != MouseButtonState.Released
                || e.RightButton != MouseButtonState.Released || e.XButton1 != MouseButtonState.Released || e.XButton2 != MouseButtonState.Released)
            {
                return;
            }

            try
            {
                // The link text is handed to Process.Start as is. Any failure to start it is
                // reported in an error box that includes the exception message.
                Process.Start(this.textBlockTechSupport.Text);
            }
            catch (Exception exc)
            {
                MessageBox.Show(String.Format(Properties.Resources.Unable_to_launch_web_browser___0_, exc.Message), Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// This method handles the click event on the copy clipboard button.
        /// </summary>
        /// <param name="sender">The object that signalled this event.</param>
        /// <param name="e">The event garment.</param>
        private void buttonCopyToClipboard_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Passing true asks the clipboard to keep the data after the application exits.
                // Failures, such as the clipboard being held open by another process, are caught
                // and shown to the user.
                Clipboard.SetDataObject(_copyBuffer.ToString(), true);
            }
            catch (Exception exc)
            {
                MessageBox.Show(String.Format(Properties.Resources.Unable_to_copy_data_to_the_clipboard___0_, exc.Message), Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// This method handles the click event on the System Information button.
        /// </summary>
        /// <param name="sender">The object that signalled this event.</param>
        /// <param name="e">The event garment.</param>
        private void buttonSystemInfo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The executable is found through the system search path and no arguments are
                // passed.
                Process.Start("msinfo32.exe");
            }
            catch (Exception exc)
            {
                MessageBox.Show(String.Format(Properties.Resources.Unable_to_launch_System_Information_application___0_, exc.Message), Properties.Resources.Buffering_Manager, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// This method handles the click event on the Close button.
        /// </summary>
        /// <param name="sender">The object that signalled this event.</param>
        /// <param name="e">The event garment.</param>
        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// This method handles the Click event on the headers in the list view.
        /// </summary>
        /// <param name="sender">The object that signalled this event.</param>
        /// <param name="e">The event garment.</param>
        private void listViewAssemblies_GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Clicks on the padding header, the filler area to the right of the last column, are
            // ignored, as are clicks whose original source is not a column header.
            if (e.OriginalSource is GridViewColumnHeader headerClicked && headerClicked.Role != GridViewColumnHeaderRole.Padding)
            {
                // A header that differs from the last one clicked starts at Ascending, and so does
                // the first click, when the last header is still null. Clicking the same header
                // again toggles the direction, Ascending to Descending and back.
                ListSortDirection direction = headerClicked != _lastHeaderClicked ? ListSortDirection.Ascending : _lastDirection == ListSortDirection.Descending ? ListSortDirection.Ascending : ListSortDirection.Descending;
                // Display captions are mapped to AssemblyInfo property names. A caption must match
                // one of these literal strings, otherwise it is passed through unchanged and has
                // to already be a property name.
                string header = headerClicked.Column.Header as string;
                switch (header)
                {
                    case "Assembly":
                        header = "Name";
                        break;
                    case "Assembly version":
                        header = "AssemblyVersion";
                        break;
                    case "File version":
                        header = "FileVersion";
                        break;
                    case "Path":
                        header = "Path";
                        break;
                }

                // Sort runs before the last header and direction are updated, because the
                // direction above was worked out from their previous values.
                this.Sort(header, direction);

                this._lastHeaderClicked = headerClicked;
                this._lastDirection = direction;
            }
        }

        /// <summary>
        /// This method sorts the data according to the specified criteria.
        /// </summary>
        /// <param name="sortBy">The data to sort by.</param>
        /// <param name="direction">The direction to perform to sort in.</param>
        private void Sort(string sortBy, ListSortDirection direction)
        {
            // This is the collection's shared default view, so the sort applies to every binding
            // that uses that default view.
            ICollectionView dataView = CollectionViewSource.GetDefaultView(this.listViewAssemblies.ItemsSource);
            
            // Clearing first keeps a single sort key; without it, the previously clicked column
            // would remain the primary key.
            dataView.SortDescriptions.Clear();
            SortDescription sd = new SortDescription(sortBy, direction);
            dataView.SortDescriptions.Add(sd);
            // Refresh makes the view reapply the new sort description straight away.
            dataView.Refresh();
        }
    }

    public partial class AddNewServerWindow : Window
    {
        /// <summary>
        /// These dependency properties carry the wizard's inputs. They are copied to the inner
        /// wizard only in Window_Loaded, so they must be set before the window loads, and changes
        /// made later are not passed on.
        /// </summary>
        public static readonly DependencyProperty WizardTypeProperty = DependencyProperty.Register("WizardType", typeof(Globals.Wizards), typeof(AddNewServerWindow));

        public static readonly DependencyProperty KstInfoProperty = DependencyProperty.Register("KstInfo", typeof(System.Collections.Concurrent.ConcurrentBag<Tuple<string, string, OSIsoft.PI.Configuration.ConnectionEntity, System.Net.IPHostEntry>>), typeof(AddNewServerWindow));

        public static readonly DependencyProperty AddServerInfoProperty = DependencyProperty.Register("AddServerInfo", typeof(System.Collections.Concurrent.ConcurrentBag<Tuple<string, System.Net.IPHostEntry>>), typeof(AddNewServerWindow));

        /// <summary>
        /// The five properties from here on are registered with AddNewServerWizard as their owner
        /// type, while their accessors below read and write them on this window through GetValue
        /// and SetValue.
        /// </summary>
        public static readonly DependencyProperty PIConnectionTypeProperty = DependencyProperty.Register("PIConnectionType", typeof(PIConnectionTypes), typeof(AddNewServerWizard));
        public static readonly DependencyProperty AddServersProperty = DependencyProperty.Register("AddServers", typeof(string[]), typeof(AddNewServerWizard));
        public static readonly DependencyProperty PIClientINIServersProperty = DependencyProperty.Register("PIClientINIServers", typeof(string[]), typeof(AddNewServerWizard));
        public static readonly DependencyProperty MakeServiceDependentOnBufferingProperty = DependencyProperty.Register("MakeServiceDependentOnBuffering", typeof(string[]), typeof(AddNewServerWizard));
        public static readonly DependencyProperty NewInstallProperty = DependencyProperty.Register("NewInstall", typeof(bool), typeof(AddNewServerWizard));
        
        /// <summary>
        /// This flag is set after each Exit, Cancel or Closed handler has called CloseApplication,
        /// so any later call to CloseApplication returns early.
        /// </summary>
        private bool _closed = default(bool);

        public AddNewServerWindow()
        {
            this.InitializeComponent();
            Globals.Initialize();

            // The Help command, which carries the F1 gesture by default, is bound to the whole
            // window, and its CanExecute handler always returns true so help stays available.
            var helpBinding = new CommandBinding(ApplicationCommands.Help);
            helpBinding.CanExecute += helpBinding_CanExecute;
            helpBinding.Executed += helpBinding_Executed;
            this.CommandBindings.Add(helpBinding);
        }
        
        public Globals.Wizards WizardType
        {
            get { return (Globals.Wizards)GetValue(WizardTypeProperty); }
            set { SetValue(WizardTypeProperty, value); }
        }
        public System.Collections.Concurrent.ConcurrentBag<Tuple<string, string, OSIsoft.PI.Configuration.ConnectionEntity, System.Net.IPHostEntry>> KstInfo
        {
            get { return (System.Collections.Concurrent.ConcurrentBag<Tuple<string, string, OSIsoft.PI.Configuration.ConnectionEntity, System.Net.IPHostEntry>>)GetValue(KstInfoProperty); }
            set { SetValue(KstInfoProperty, value); }
        }
        public System.Collections.Concurrent.ConcurrentBag<Tuple<string, System.Net.IPHostEntry>> AddServerInfo
        {
            get { return (System.Collections.Concurrent.ConcurrentBag<Tuple<string, System.Net.IPHostEntry>>)GetValue(AddServerInfoProperty); }
            set { SetValue(AddServerInfoProperty, value); }
        }

        public PIConnectionTypes PIConnectionType
        {
            get { return (PIConnectionTypes)GetValue(PIConnectionTypeProperty); }
            set { SetValue(PIConnectionTypeProperty, value); }
        }
        public string[] AddServers
        {
            get { return (string[])GetValue(AddServersProperty); }
            set { SetValue(AddServersProperty, value); }
        }
        public string[] PIClientINIServers
        {
            get { return (string[])GetValue(PIClientINIServersProperty); }
            set { SetValue(PIClientINIServersProperty, value); }
        }
        public string[] MakeServiceDependentOnBuffering
        {
            get { return (string[])GetValue(MakeServiceDependentOnBufferingProperty); }
            set { SetValue(MakeServiceDependentOnBufferingProperty, value); }
        }
        public bool NewInstall
        {
            get { return (bool)GetValue(NewInstallProperty); }
            set { SetValue(NewInstallProperty, value); }
        }

        void helpBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        void helpBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Globals.ShowHelp(null);
        }

        private void AddNewServerWizard_Exit(object sender, RoutedEventArgs e)
        {
            // DialogResult can be set only on a window shown with ShowDialog, and setting it
            // otherwise throws. The modal check guards this, and it matches the check
            // CloseApplication uses to decide between closing and shutting down.
            if (System.Windows.Interop.ComponentDispatcher.IsThreadModal)
            {
                DialogResult = true;
            }
            CloseApplication();
            _closed = true;
        }

        private void AddNewServerWizard_Cancel(object sender, RoutedEventArgs e)
        {
            // Cancel mirrors Exit but reports false, so a caller that used ShowDialog can tell the
            // two outcomes apart.
            if (System.Windows.Interop.ComponentDispatcher.IsThreadModal)
            {
                DialogResult = false;
            }
            CloseApplication();
            _closed = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The title depends on the wizard type. An upgrade run reads as a new install or an
            // upgrade according to NewInstall, and any other type gets the plain product title.
            switch (this.WizardType)
            {
                case Globals.Wizards.UpgradeBufserv:
                    this.Title = this.NewInstall ? Properties.Resources.Buffering_Manager___New_Install_Wizard : Properties.Resources.Buffering_Manager___Upgrade_Wizard;
                    break;
                case Globals.Wizards.AddServer:
                    this.Title = Properties.Resources.Buffering_Manager___Add_Data_Server_Wizard;
                    break;
                case Globals.Wizards.CheckServer:
                    this.Title = Properties.Resources.Buffering_Manager___Check_Data_ServerWizard;
                    break;
                default:
                    this.Title = Properties.Resources.Buffering_Manager;
                    break;
            }
            // All settings are copied onto the inner wizard in one pass. The wizard reads them
            // from its own properties, not from this window.
            addNewServerWizard.WizardType = this.WizardType;
            addNewServerWizard.KstInfo = this.KstInfo;
            addNewServerWizard.AddServerInfo = this.AddServerInfo;
            addNewServerWizard.PIConnectionType = this.PIConnectionType;
            addNewServerWizard.AddServers = this.AddServers;
            addNewServerWizard.PIClientINIServers = this.PIClientINIServers;
            addNewServerWizard.MakeServiceDependentOnBuffering = this.MakeServiceDependentOnBuffering;
            addNewServerWizard.NewInstall = this.NewInstall;
        }

        private void CloseApplication()
        {
            if (this._closed)
                return;

            // For an upgrade, the application is shut down only when this is not a new install,
            // and the window is not closed here in either case. For every other wizard type, a
            // modal window closes itself and returns to its caller, while a non-modal one shuts
            // the whole application down.
            switch (WizardType)
            {
                case Globals.Wizards.UpgradeBufserv:
                    // The null check covers running with no WPF Application object, where there is
                    // nothing to shut down.
                    if (!this.NewInstall && Application.Current != null)
                        Application.Current.Shutdown();

                    break;
                case Globals.Wizards.AddServer:
                default:
                    if (System.Windows.Interop.ComponentDispatcher.IsThreadModal)
                    {
                        Close();
                    }
                    else if (Application.Current != null)
                    {
                        Application.Current.Shutdown();
                    }
                    break;
            }
        }

        /// <summary>
        /// Closing the window by any other means, such as the title bar, runs through the same
        /// logic, and the flag prevents it from repeating after Exit or Cancel.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            CloseApplication();
            this._closed = true;
        }
    }
}
