/*
 * Parses the command line into the shared static AppArguments instance and builds an
 * AFETWTraceSession from it. The session then either runs in the console or sits behind a WPF
 * window. Main returns early on a parse failure or when /Version is set. Otherwise it creates the
 * session and then chooses a path. With NoGUI set it calls Start. Without it, it hides the
 * console, links a MainWindow to the session and runs the application. Errors go to the session's
 * own DisplayError once the session exists, and EndLog runs on every exit after construction. The
 * nested enums give the keyword and level values that the options accept.
 */
using Microsoft.Diagnostics.Tracing;
using Microsoft.Diagnostics.Tracing.Parsers;
using Microsoft.Diagnostics.Tracing.Session;
using Microsoft.Diagnostics.Tracing.Stacks;
using System;
using System.Threading;
using System.Windows;
using System.Runtime.InteropServices;
using OSIsoft.AF;
using OSIsoft.AF.Diagnostics;
using OSIsoft.CommandLine;
using CMDLINE = OSIsoft.CommandLine;
using Microsoft.Win32;
using OSIsoft.AF.Diagnostics.Properties;

namespace OSIsoft.AF.Diagnostics
{
    /// <summary>
    /// Holds the process-wide parsed options and the entry point that chooses between console and
    /// window modes.
    /// </summary>
    public static class AFGetTrace
    {
        // The following constants are used for ShowWindow().
        const int SW_HIDE = 0;
        /// <summary>
        /// These are the standard Win32 ShowWindow commands: 0 hides the window, and 5 shows it at
        /// its current size and position.
        /// </summary>
        const int SW_SHOW = 5;

        /// <summary>
        /// Filled in place by CommandLineParser.Parse and then passed to the session constructor,
        /// so the session reads the same parsed values Main checks.
        /// </summary>
        static internal AppArguments appArgs = new AppArguments();

        /// <summary>
        /// Each public field is one command-line option. Fields without a DefaultValue have none
        /// set here.
        /// </summary>
        internal class AppArguments
        {
            public StringArgument Provider = new StringArgument()
            {
                LongName = NonTranslatable.LONGNAME_Provider,
                DefaultValue = NonTranslatable.DEFAULT_PROVIDER,
                HelpText = Resources.HELPTEXT_Provider

            };
            /// <summary>
            /// Unless /Level is given, the level is Verbose, which is 5.
            /// </summary>
            public EnumArgument<ETWLevel> Level = new EnumArgument<ETWLevel>()
            {
                DefaultValue = ETWLevel.Verbose,
                ListDefaultValue = true,
                LongName = NonTranslatable.LONGNAME_Level,
                HelpText = Resources.HELPTEXT_Level,
            };
            /// <summary>
            /// Several keyword names may be combined. The default All is -1, so every bit of the
            /// 64-bit mask is set.
            /// </summary>
            public EnumArgument<ETWKeywords> Keywords = new EnumArgument<ETWKeywords>()
            {
                AllowMultipleFlags = true,
                DefaultValue = ETWKeywords.All,
                ListDefaultValue = true,
                LongName = NonTranslatable.LONGNAME_Keywords,
                HelpText = Resources.HELPTEXT_Keywords
            };
            /// <summary>
            /// EnableAF and EnablePI both default to true, so each must be turned off explicitly
            /// rather than on.
            /// </summary>
            public BooleanArgument EnableAF = new BooleanArgument()
            {
                DefaultValue = true,
                LongName = NonTranslatable.LONGNAME_EnableAF,
                ShortName = NonTranslatable.SHORTNAME_EnableAF,
                HelpText = Resources.HELPTEXT_EnableAF
            };
            public BooleanArgument EnablePI = new BooleanArgument()
            {
                DefaultValue = true,
                LongName = NonTranslatable.LONGNAME_EnablePI,
                ShortName = NonTranslatable.SHORTNAME_EnablePI,
                HelpText = Resources.HELPTEXT_EnablePI
            };
            public StringArgument LogFile = new StringArgument()
            {
                LongName = NonTranslatable.LONGNAME_LogFile,
                ShortName = NonTranslatable.SHORTNAME_LogFile,
                HelpText = Resources.HELPTEXT_LogFile,
            };
            /// <summary>
            /// The size is parsed as a double, so fractional values are accepted. No default is
            /// assigned here.
            /// </summary>
            public DoubleArgument LogFileMaxSize = new DoubleArgument()
            {
                LongName = NonTranslatable.LONGNAME_LogFileMaxSize,
                ShortName = NonTranslatable.SHORTNAME_LogFileMaxSize,
                HelpText = Resources.HELPTEXT_LogFileMaxSize,
            };
            public BooleanArgument AppendLogFile = new BooleanArgument()
            {
                LongName = NonTranslatable.LONGNAME_AppendLogFile,
                ShortName = NonTranslatable.SHORTNAME_AppendLogFile,
                HelpText = Resources.HELPTEXT_AppendLogFile,
            };
            public IntegerArgument Timeout = new IntegerArgument()
            {
                LongName = NonTranslatable.LONGNAME_Timeout,
                ShortName = NonTranslatable.SHORTNAME_Timeout,
                HelpText = Resources.HELPTEXT_Timeout,
            };
            /// <summary>
            /// PID and TID take lists of unsigned integers, so negative ids fail to parse as uint.
            /// </summary>
            public ListArgument<uint> PID = new ListArgument<uint>()
            {
                LongName = NonTranslatable.LONGNAME_PID,
                ShortName = NonTranslatable.SHORTNAME_PID,
                HelpText = Resources.HELPTEXT_PID,
            };
            public ListArgument<uint> TID = new ListArgument<uint>()
            {
                LongName = NonTranslatable.LONGNAME_TID,
                ShortName = NonTranslatable.SHORTNAME_TID,
                HelpText = Resources.HELPTEXT_TID,
            };
            public StringsArgument Mask = new StringsArgument()
            {
                LongName = NonTranslatable.LONGNAME_Mask,
                Unique = true,
                HelpText = Resources.HELPTEXT_Mask,
            };
            public ListArgument<uint> MaskPID = new ListArgument<uint>()
            {
                LongName = NonTranslatable.LONGNAME_MaskPID,
                ShortName = NonTranslatable.SHORTNAME_MaskPID,
                HelpText = Resources.HELPTEXT_MaskPID,
            };
            public ListArgument<uint> MaskTID = new ListArgument<uint>()
            {
                LongName = NonTranslatable.LONGNAME_MaskTID,
                ShortName = NonTranslatable.SHORTNAME_MaskTID,
                HelpText = Resources.HELPTEXT_MaskTID,
            };
            /// <summary>
            /// This help text is a literal, not a resource. When the flag is set, Main starts the
            /// session directly and never loads the window.
            /// </summary>
            public FlagArgument NoGUI = new FlagArgument()
            {
                LongName = "NoGUI",
                ShortName = "NG",
                HelpText = "Start the utility as a console application."
            };
            public BooleanArgument NoHeader = new CMDLINE.BooleanArgument()
            {
                LongName = NonTranslatable.LONGNAME_NoHeader,
                ShortName = NonTranslatable.SHORTNAME_NoHeader,
                HelpText = Resources.HELPTEXT_NoHeader,
            };
            public FlagArgument WordWrap = new FlagArgument()
            {
                LongName = NonTranslatable.LONGNAME_WordWrap,
                HelpText = Resources.HELPTEXT_WordWrap
            };

            // Hidden Arguments
            public BooleanArgument RedirectedInput = new BooleanArgument()
            {
                IsHidden = true,
                LongName = NonTranslatable.LONGNAME_RedirectedInput,
                ShortName = NonTranslatable.SHORTNAME_RedirectedInput,
                HelpText = Resources.HELPTEXT_RedirectedInput,
            };
            /// <summary>
            /// IsHidden is set on Debug as it is on RedirectedInput.
            /// </summary>
            public BooleanArgument Debug = new CMDLINE.BooleanArgument()
            {
                IsHidden = true,
                LongName = NonTranslatable.LONGNAME_Debug,
                HelpText = Resources.HELPTEXT_Debug,
            };

            public BooleanArgument Silent = new BooleanArgument()
            {
                LongName = NonTranslatable.LONGNAME_Silent,
                HelpText = Resources.HELPTEXT_Silent
            };

            /// <summary>
            /// OverrideRequiredArgs lets /Version be given on its own. Main prints the version and
            /// returns 0 before any session is created.
            /// </summary>
            public FlagArgument Version = new FlagArgument()
            {
                LongName = NonTranslatable.LONGNAME_Version,
                OverrideRequiredArgs = true,
                HelpText = Resources.HELPTEXT_Version
            };
        }

        [STAThread]
        static int Main(string[] args)
        {
            // A false result ends the program with -1 before the version check, the word-wrap
            // setting or any session exists.
            if (!CommandLineParser.Parse(Resources.MSG_CAPTION, Resources.MSG_DESCRIPTION, Resources.MSG_FOOTER, args, appArgs))
            {
                return -1;
            }
            else
            {
                // if /Version is set, print the version and exit gracefully
                if (appArgs.Version.IsSet)
                {
                    CMDLINE.CommandLineParser.PrintVersion(Resources.MSG_CAPTION, Resources.MSG_DESCRIPTION);
                    return 0;
                }
            }
            // Process command line
            CommandLineParser.WordWrapEnabled = appArgs.WordWrap.IsSet;

            // Declared outside the try so that the catch and finally blocks can tell whether
            // construction finished. It stays null if the constructor throws.
            AFETWTraceSession mySession = null;
            try
            {
                // The second argument is true only when at least one argument was passed. A null
                // args array gives false because the null-conditional comparison is false.
                mySession = new AFETWTraceSession(appArgs, args?.Length > 0);
                if (appArgs.NoGUI.IsSet)
                {
                    // Console mode. The window, the console hiding and the WPF application are all
                    // skipped.
                    mySession.Start();
                }
                else
                    RunWindow();

                // A method of its own, so the console mode runs where the window's libraries cannot be loaded.
                void RunWindow()
                {
                    // Hide the console window
                    IntPtr HLocal_Console = GetConsoleWindow();
                    // The console stays hidden only while the window runs. It is shown again after
                    // Run returns.
                    ShowWindow(HLocal_Console, SW_HIDE);
                    // Show the window
                    MainWindow display = new MainWindow(mySession);
                    // Saved size is loaded before the window is handed to the session and before
                    // the application starts showing it.
                    display.LoadWindowState(); // load the window size
                    // The session receives its window before the message loop begins in Run.
                    mySession.SetWindow(display);
                    AFGetTraceApp app = new AFGetTraceApp();
                    app.InitializeComponent();
                    // Run blocks until the application's message loop ends, so the lines after it
                    // run only once the window has closed.
                    app.Run(display);

                    // Show the console window
                    ShowWindow(HLocal_Console, SW_SHOW);
                }
            }
            catch (Exception ex)
            {

                // A null session means the exception came from the AFETWTraceSession constructor,
                // so the parser reports it instead.
                if (mySession == null)
                {
                    CommandLineParser.DisplayError(ex);
                }
                else
                {
                    mySession.DisplayError(ex);
                }
                // Any exception from either mode gives exit code -1.
                return -1;
            }
            finally
            {
                // Runs after normal completion, after an exception, and after the window closes,
                // whenever a session was constructed.
                mySession?.EndLog();
            }
            // Reached only when the chosen mode returned without throwing.
            return 0;
        }

        #region DLL Import
        /// <summary>
        /// GetConsoleWindow returns a zero handle when the process has no console.
        /// </summary>
        [DllImport("Kernel32", EntryPoint = "GetConsoleWindow")]
        private static extern IntPtr GetConsoleWindow();

        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        #endregion

        /// <summary>
        /// Marked as flags so the values combine with bitwise OR. Each named value other than All
        /// holds one distinct bit.
        /// </summary>
        [Flags]
        internal enum ETWKeywords : long
        {
            /// <summary>
            /// None is the lowest bit, 1, not 0, so it combines like any other keyword.
            /// </summary>
            None = 0x0000000000000001,
            Server = 0x0000000000000002,
            Connection = 0x0000000000000004,
            Cache = 0x0000000000000008,
            Events = 0x0000000000000010,
            Trace = 0x0000000000000020,
            Data = 0x0000000000000040,
            /// <summary>
            /// -1 in two's complement sets all 64 bits, covering every named keyword and any bit
            /// not named here.
            /// </summary>
            All = -1,
        }

        /// <summary>
        /// Values 1 through 5 follow the standard ETW level order, where a lower number is more
        /// severe.
        /// </summary>
        public enum ETWLevel : byte
        {
            Critical = 1,
            Error = 2,
            Warning = 3,
            Information = 4,
            Verbose = 5,
            Detail = 16,
        };
    }
}
