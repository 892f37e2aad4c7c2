/*
 * Hosts the trace tool's main window, which switches a frame between options, live trace and
 * viewer pages and drives a trace session from menu clicks. Assigning State stores the new value
 * and then calls ProcessState with the old one. That call refreshes menu enablement, icons and
 * visibility, and it navigates or logs a pause/resume line only when the state actually changes.
 * Option values move between the user settings and the shared appArgs, except when the session was
 * given arguments. Window placement is restored by LoadWindowState and saved by SaveWindowState on
 * exit or close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using OSIsoft.AF.Diagnostics.Properties;
using OSIsoft.CommandLine;
using static OSIsoft.AF.Diagnostics.AFGetTrace;
using Path = System.IO.Path;
using File = System.IO.File;

namespace OSIsoft.AF.Diagnostics
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private OptionsPage _optionsPage;
        private TracePage _tracePage;
        private ViewerPage _viewerPage;
        /// <summary>
        /// The page most recently passed to NavigateTo. ProcessState and OptionsMenuItem_Click test
        /// this field rather than the frame's content.
        /// </summary>
        private Page _navigatingToPage;
        private AFETWTraceSession _session;
        /// <summary>
        /// The setter captures the old value before overwriting it, so ProcessState can tell a real
        /// transition from a repeat. Setting PAUSED twice logs the pause message only once.
        /// </summary>
        public TraceState State { set { var prevState = _state; _state = value; ProcessState(prevState); } get { return _state; } }
        private TraceState _state = TraceState.STOPPED;

        public enum TraceState { STARTED, STOPPED, PAUSED };

        internal MainWindow(AFETWTraceSession session)
        {    
            InitializeComponent();
            _session = session;
            // Settings are loaded into appArgs before the pages are created.
            LoadOptionsState();

            _optionsPage = new OptionsPage(this);
            _tracePage = new TracePage(this);
            _viewerPage = new ViewerPage(this);

            // State is assigned only after all three pages exist and the options page is targeted,
            // because ProcessState calls _optionsPage.setEnabled and tests _navigatingToPage.
            // _state already starts as STOPPED, so this assignment refreshes the menus without
            // navigating again.
            NavigateTo(_optionsPage);
            State = TraceState.STOPPED;
        }

        public void WriteLine(ConsoleColor? color, string message)
        {
            _tracePage.WriteLine(color, message);
        }

        public bool? Popup(string message, string trueOption = "", string falseOption = "", string nullOption = "")
        {
            // Places the dialog's corner 150 left of and 75 above the window centre. Left 100 and
            // Width 800 give an x of 350. The nullable result is whatever ShowDialog returns for
            // the chosen option.
            DialogWindow dlg = new DialogWindow(Left + Width / 2 - 150.0, Top + Height / 2 - 75.0, message, trueOption, falseOption, nullOption);
            return dlg.ShowDialog();
        }

        // Windows & Options persistence:
        public void LoadWindowState()
        {
            // Read window placement details from previous session
            Top = (double)Settings.Default["WindowTop"];
            // These casts assume the settings hold a double for each position and size and a
            // WindowState for the state.
            Left = (double)Settings.Default["WindowLeft"];
            Height = (double)Settings.Default["WindowHeight"];
            Width = (double)Settings.Default["WindowWidth"];
            WindowState = (WindowState)Settings.Default["WindowState"];

            // Check to see if current window is visible on RHS screen layout, if not reset
            Height = Math.Min(Height, SystemParameters.VirtualScreenHeight);
            Width = Math.Min(Width, SystemParameters.VirtualScreenWidth);
            Top = Math.Max(Top, 0.0);
            Left = Math.Max(Left, 0.0);
            if (Top + Height / 2.0 > SystemParameters.VirtualScreenHeight)
            {
                Top = SystemParameters.VirtualScreenHeight - Height;
            }
            if (Left + Width / 2.0 > SystemParameters.VirtualScreenWidth)
            {
                Left = SystemParameters.VirtualScreenWidth - Width;
            }
        }

        public void SaveWindowState()
        {
            // Store window placement in the user settings.
            Settings.Default.WindowTop = Top;
            Settings.Default.WindowLeft = Left;
            Settings.Default.WindowHeight = Height;
            Settings.Default.WindowWidth = Width;
            Settings.Default.WindowState = WindowState;
            Settings.Default.Save();
        }

        public void LoadOptionsState()
        {
            // When the session was started with arguments, the saved settings are neither loaded
            // nor saved, so they never override or absorb those arguments.
            if (_session.HasArguments()) return;
            // Level and Keywords are stored as numbers and turned back into enum names, so
            // SetValue parses the same text it would take from a command line.
            appArgs.Level.SetValue(((AFGetTrace.ETWLevel)Settings.Default.Level).ToString());
            appArgs.Keywords.SetValue(((AFGetTrace.ETWKeywords)Settings.Default.Keywords).ToString());
            appArgs.EnableAF.SetValue(Settings.Default.EnableAF.ToString());
            appArgs.EnablePI.SetValue(Settings.Default.EnablePI.ToString());
            appArgs.LogFile.SetValue(Settings.Default.LogFile);
            appArgs.LogFileMaxSize.SetValue(Settings.Default.LogFileMaxSize.ToString());
            appArgs.AppendLogFile.SetValue(Settings.Default.AppendLogFile.ToString());
            appArgs.Timeout.SetValue(Settings.Default.Timeout.ToString());

            // The lists are stored as comma-joined strings. Splitting an empty string yields one
            // empty entry, which the x != "" check skips, so an empty setting adds nothing.
            foreach (var x in Settings.Default.ProcessID.Split(',')) { if (x != "") appArgs.PID.SetValue(x); }
            foreach (var x in Settings.Default.ThreadID.Split(',')) { if (x != "") appArgs.TID.SetValue(x); }
            foreach (var x in Settings.Default.Mask.Split(',')) { if (x != "") appArgs.Mask.SetValue(x); }
            foreach (var x in Settings.Default.MaskPID.Split(',')) { if (x != "") appArgs.MaskPID.SetValue(x); }
            foreach (var x in Settings.Default.MaskTID.Split(',')) { if (x != "") appArgs.MaskTID.SetValue(x); }
            appArgs.NoHeader.SetValue(Settings.Default.NoHeader.ToString());
        }

        public void SaveOptionsState()
        {
            if (_session.HasArguments()) return;
            Settings.Default.Provider = appArgs.Provider.Value;
            // Level and Keywords are cast back to the byte and long forms that LoadOptionsState
            // converts into enum names.
            Settings.Default.Level = (byte)appArgs.Level.Value;
            Settings.Default.Keywords = (long)appArgs.Keywords.Value;
            Settings.Default.EnableAF = appArgs.EnableAF.Value;
            Settings.Default.EnablePI = appArgs.EnablePI.Value;
            Settings.Default.LogFile = appArgs.LogFile.Value;
            Settings.Default.LogFileMaxSize = appArgs.LogFileMaxSize.Value;
            Settings.Default.AppendLogFile = appArgs.AppendLogFile.Value;
            Settings.Default.Timeout = appArgs.Timeout.Value;
            // Joins each multi-valued option with commas, matching the Split(',') in
            // LoadOptionsState.
            Settings.Default.ProcessID = string.Join(",", appArgs.PID.Value);
            Settings.Default.ThreadID = string.Join(",", appArgs.TID.Value);
            Settings.Default.Mask = string.Join(",", appArgs.Mask.Value);
            Settings.Default.MaskPID = string.Join(",", appArgs.MaskPID.Value);
            Settings.Default.MaskTID = string.Join(",", appArgs.MaskTID.Value);
            Settings.Default.NoHeader = appArgs.NoHeader.Value;
            Settings.Default.Save();
        }

        // Trace GUI Handling:
        private void PauseMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // In each of the three control handlers, State is set before calling the session, so
            // the menus and page switch update before Pause, Stop or Start runs.
            State = TraceState.PAUSED;
            _session.Pause(true);
            _tracePage.OutputTextBox.ScrollToEnd();
        }

        private void StopMenuItem_Click(object sender, RoutedEventArgs e)
        {
            State = TraceState.STOPPED;
            _session.Stop();
            _tracePage.OutputTextBox.ScrollToEnd();
        }

        private void StartMenuItem_Click(object sender, RoutedEventArgs e)
        {
            State = TraceState.STARTED;
            _session.Start();
            _tracePage.OutputTextBox.ScrollToEnd();
        }

        private void ClearMenuItem_Click(object sender, RoutedEventArgs e)
        {
            _tracePage.Clear();
        }

        private void MarkMenuItem_Click(object sender, RoutedEventArgs e)
        {
            _session.Mark();
        }

        /// <summary>
        /// Called with no argument or with State, prevState equals the current state. In that case
        /// only the menus, icons and buttons are refreshed, with no navigation or pause/resume
        /// message. Invoke runs the UI updates on the menu's dispatcher thread and waits for them.
        /// </summary>
        private void ProcessState(TraceState? prevState = null)
        {
            if (prevState == null) prevState = State;
            PauseMenuItem.Dispatcher.Invoke((Action)(() =>
            {
                // Enable / Disable Items
                StartMenuItem.IsEnabled = _state != TraceState.STARTED;
                PauseMenuItem.IsEnabled = _state == TraceState.STARTED;
                StopMenuItem.IsEnabled = _state != TraceState.STOPPED;
                _optionsPage.setEnabled(_state == TraceState.STOPPED);

                // Change disabled icons
                PauseMenuItem.Icon = new Image { Source = new BitmapImage(new Uri("pack://application:,,,/AFGetTrace;component/Resources/pause" + (PauseMenuItem.IsEnabled ? "" : "_dis") + ".png")) };
                StopMenuItem.Icon = new Image { Source = new BitmapImage(new Uri("pack://application:,,,/AFGetTrace;component/Resources/stop" + (StopMenuItem.IsEnabled ? "" : "_dis") + ".png")) };
                StartMenuItem.Icon = new Image { Source = new BitmapImage(new Uri("pack://application:,,,/AFGetTrace;component/Resources/play" + (StartMenuItem.IsEnabled ? "" : "_dis") + ".png")) };

                // Always display start icon
                SetVisible(StartMenuItem, true);

                // Change Trace Control Visibility
                SetVisibleTraceControls(_state != TraceState.STOPPED);

                // State Change Logic
                switch (_state)
                {
                    case TraceState.PAUSED:
                        // The paused message is written only on entering PAUSED.
                        if (prevState != TraceState.PAUSED) WriteLine(ConsoleColor.Gray, Properties.Resources.MSG_PAUSED);
                        break;
                    case TraceState.STOPPED:
                        AnalyzeTrace_MenuButton.Header = "_Open File";
                        AnalyzeTrace_MenuButton.ToolTip = "Trace file must include headers to be analyzed.";
                        // Leaving a trace returns to the options page. Staying STOPPED leaves the
                        // current page alone, such as the viewer after opening a file.
                        if (prevState != TraceState.STOPPED)
                        {
                            NavigateTo(_optionsPage);
                        }
                        break;
                    case TraceState.STARTED:
                        AnalyzeTrace_MenuButton.Header = "_Open Current Trace";
                        AnalyzeTrace_MenuButton.ToolTip = "Headers must be enabled on the current trace.";
                        if (prevState != TraceState.STARTED)
                        {
                            NavigateTo(_tracePage);
                        }
                        // Moving from PAUSED to STARTED logs a resume line. Going from STOPPED to
                        // STARTED does not.
                        if (prevState == TraceState.PAUSED) WriteLine(ConsoleColor.Gray, Properties.Resources.MSG_RESUMED);
                        break;
                }

                // Process button actions
                if (_navigatingToPage == _tracePage)
                {
                    CloseTrace_MenuButton.IsEnabled = false;
                    OptionsMenuItem.ToolTip = "View options page";
                    OptionsMenuItem.Icon = new Image { Source = new BitmapImage(new Uri("pack://application:,,,/AFGetTrace;component/Resources/options.png")) };
                }
                else if (_navigatingToPage == _optionsPage)
                {
                    CloseTrace_MenuButton.IsEnabled = false;
                    OptionsMenuItem.ToolTip = "Return to trace";
                    OptionsMenuItem.Icon = new Image { Source = new BitmapImage(new Uri("pack://application:,,,/AFGetTrace;component/Resources/back.png")) };
                }
                else if (_navigatingToPage == _viewerPage)
                {
                    CloseTrace_MenuButton.IsEnabled = true;
                    if (_state == TraceState.STOPPED)
                    {
                        CloseTrace_MenuButton.Header = "Close File";
                        OptionsMenuItem.ToolTip = "Return to options";
                    }
                    else
                    {
                        CloseTrace_MenuButton.Header = "Close Trace";
                        OptionsMenuItem.ToolTip = "Return to trace";
                    }
                    OptionsMenuItem.Icon = new Image { Source = new BitmapImage(new Uri("pack://application:,,,/AFGetTrace;component/Resources/back.png")) };
                }
                // The options button is hidden only when stopped and already on the options page,
                // where it has nowhere else to go.
                SetVisible(OptionsMenuItem, _state != TraceState.STOPPED || _navigatingToPage != _optionsPage);
            }));
        }

        private void SetVisible(UIElement obj, bool? visible)
        {
            // A null visibility counts as false. Hidden keeps the item's layout space, so the menu
            // does not shift.
            obj.Visibility = visible.GetValueOrDefault() ? Visibility.Visible : Visibility.Hidden;
        }

        private void SetVisibleTraceControls(bool? visible)
        {
            SetVisible(PauseMenuItem, visible);
            SetVisible(StopMenuItem, visible);
            SetVisible(MarkMenuItem, visible);
            SetVisible(ClearMenuItem, visible);
        }

        // Window Event / Callback Handling:
        private void ExitMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Exit saves window placement but not options, stops any running or paused session,
            // then ends the process with code 0.
            _tracePage.StopTimer();
            SaveWindowState();
            if (State != TraceState.STOPPED) _session.Stop();
            Environment.Exit(0);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            _tracePage.StopTimer();
            SaveWindowState();
            // Closing saves both window placement and options, and stops the session unless it is
            // already stopped.
            SaveOptionsState();
            if (State != TraceState.STOPPED) _session.Stop();
        }

        private void AnalyzeTrace_MenuButton_Click(object sender, RoutedEventArgs e)
        {
            if (State == TraceState.STOPPED)
            {
                // When stopped, the viewer loads a file chosen by the user. A cancelled dialog
                // leaves the page and state unchanged.
                OpenFileDialog dlg = new OpenFileDialog { DefaultExt = "log" };
                if (dlg.ShowDialog() == true)
                {
                    _viewerPage.InitializeFromFile(dlg.FileName);
                    NavigateTo(_viewerPage);
                    ProcessState();
                }
            }
            else
            {
                // While tracing, the live output can be analyzed only if headers are being written
                // and the trace page reports no truncation. Otherwise the reason is logged and
                // shown in a dismiss-only popup.
                if (!_session.IsWritingHeaders())
                {
                    _tracePage.WriteLine(ConsoleColor.Gray, Properties.Resources.MSG_NOANALYZE_HEADERS);
                    Popup(Properties.Resources.MSG_NOANALYZE_HEADERS, Properties.Resources.BTN_DISMISS);
                    return;
                }
                if (_tracePage.IsTruncated())
                {
                    _tracePage.WriteLine(ConsoleColor.Gray, Properties.Resources.MSG_NOANALYZE_TRUNCATION);
                    Popup(Properties.Resources.MSG_NOANALYZE_TRUNCATION, Properties.Resources.BTN_DISMISS);
                    return;
                }
                NavigateTo(_viewerPage);
                ProcessState();
                // The viewer receives the current trace text split into lines on '\n', after
                // navigation and the menu refresh.
                _viewerPage.InitializeFromLines(_tracePage.GetCurrentTraceText().Split('\n').ToList());
            }
        }

        private void CloseTrace_MenuButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing the viewer returns to the trace page while a session is started or paused,
            // and to the options page otherwise.
            if (_state != TraceState.STOPPED) NavigateTo(_tracePage);
            else  NavigateTo(_optionsPage);
            ProcessState(State);
        }

        private void NavigateTo(Page page)
        {
            _navigatingToPage = page;
            frame.Navigate(_navigatingToPage);
        }

        private void OptionsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Toggles between the options and trace pages. From the viewer it goes back to options
            // when stopped and to the trace otherwise, then refreshes the buttons for the new
            // page.
            if (_navigatingToPage == _optionsPage) NavigateTo(_tracePage);
            else if (_navigatingToPage == _tracePage) NavigateTo(_optionsPage);
            else if (_navigatingToPage == _viewerPage)
            {
                if (_state == TraceState.STOPPED) NavigateTo(_optionsPage);
                else NavigateTo(_tracePage);
            }
            ProcessState(State);
        }
    }
}
