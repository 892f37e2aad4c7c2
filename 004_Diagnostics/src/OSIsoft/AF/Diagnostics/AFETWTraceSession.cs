/*
 * Runs a live ETW trace session against two event providers and turns each received event into a
 * text line for the console or a trace window, with an optional size-capped log file. Start reads
 * AppArguments to open the log, print host and runtime details, and map the level and keyword
 * options to per-provider ETW settings. It then arms an optional timeout, subscribes a per-event
 * callback, enables the providers and processes events on a pool thread; in no-GUI mode it then
 * blocks in a key-command loop. Stop can be reached from the timer, the event callback, Ctrl+C
 * paths and the key loop, so it runs under a lock and tears the session down on its own thread.
 * The _paused flag is shared across these threads and makes the callback drop events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.Diagnostics.Eventing;
using System.Diagnostics.Tracing;
using System.IO;
using System.Diagnostics.Eventing.Reader;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Diagnostics.Tracing;
using Microsoft.Diagnostics.Tracing.Session;

using TraceEventSession = Microsoft.Diagnostics.Tracing.Session.TraceEventSession;

using OSIsoft.CommandLine;
using OSIsoft.AF.Diagnostics.Properties;

namespace OSIsoft.AF.Diagnostics
{
    /// <summary>
    /// Owns the timer, log writer and trace session that Start creates; Dispose releases whichever
    /// of them is still set.
    /// </summary>
    class AFETWTraceSession : IDisposable
    {
        /// <summary>
        /// Single-bit keyword masks for the AFEventProviderId provider; Start ORs the chosen bits
        /// and passes them as matchAnyKeywords, so an event is delivered if it carries any one of
        /// the enabled bits.
        /// </summary>
        public class AFKeywords
        {
            public const EventKeywords Server     = (EventKeywords)0x0000000000000002;
            public const EventKeywords Connection = (EventKeywords)0x0000000000000004;
            public const EventKeywords Cache      = (EventKeywords)0x0000000000000008;
            public const EventKeywords Events     = (EventKeywords)0x0000000000000010;
            public const EventKeywords Trace      = (EventKeywords)0x0000000000000020;
            public const EventKeywords Data       = (EventKeywords)0x0000000000000040;
        }

        /// <summary>
        /// Keyword masks for the MDAEventProviderId provider; Start combines Connection and
        /// DirectoryProviderAccess as the literal 0x0000800000000001, which is exactly these two
        /// bits ORed together.
        /// </summary>
        public class MDAKeywords
        {
            public const EventKeywords Connection           = (EventKeywords)0x0000000000000001;
            public const EventKeywords EventRead            = (EventKeywords)0x0000000000000002;
            public const EventKeywords EventWrite           = (EventKeywords)0x0000000000000004;
            public const EventKeywords Update               = (EventKeywords)0x0000000000000010;
            public const EventKeywords PointCRUD            = (EventKeywords)0x0000000000000020;
            public const EventKeywords OtherMetadataCRUD    = (EventKeywords)0x0000000000000040;
            public const EventKeywords RPCExecution         = (EventKeywords)0x0000000000000080;
            public const EventKeywords Buffering            = (EventKeywords)0x0000000000000100;
            public const EventKeywords Locking              = (EventKeywords)0x0000000000010000;
            public const EventKeywords DirectoryProviderAccess = (EventKeywords)0x0000800000000000;
        }

        /// <summary>
        /// Every separator is quoted, so the event timestamp prints with '-', ':' and '.' whatever
        /// the current culture, with a 24-hour clock and three-digit milliseconds.
        /// </summary>
        private const string        _dateTimeFormat             = "yyyy'-'MM'-'dd HH':'mm':'ss'.'fff";
        private AFGetTrace.AppArguments _appArgs;
        private bool                _hasArguments;
        /// <summary>
        /// Static, so SetWindow on any instance affects all of them; when null, output goes only to
        /// the console and the log.
        /// </summary>
        private static ITraceWindow _window;
        /// <summary>
        /// Created only when Timeout is non-zero; Stop stops it and clears it.
        /// </summary>
        private System.Timers.Timer _timer;
        /// <summary>
        /// Null when logging is off or after EndLog; every write through WriteLine or DisplayError
        /// is followed by a size check against LogFileMaxSize.
        /// </summary>
        private StreamWriter        _logFile;
        /// <summary>
        /// Created in Start; Stop stops, disposes and clears it on a background thread.
        /// </summary>
        private TraceEventSession   _session;
        /// <summary>
        /// Serializes Stop, which the timer thread, the event callback (through the log size check)
        /// and the key loop can all call.
        /// </summary>
        private object              _stopLock                   = new object();

        internal static readonly System.Guid AFEventProviderId = new System.Guid("76CC2A32-8E54-4388-8356-BF7D41A57C98");
        internal static readonly System.Guid MDAEventProviderId = new System.Guid("C6CB26E0-9C09-4276-A708-135C3F628F97");

        // process cache for display names
        private Dictionary<int, ProcessNameInfo> _processes;
        /// <summary>
        /// Only stores the arguments; nothing is opened or started until Start.
        /// </summary>
        internal AFETWTraceSession(AFGetTrace.AppArguments appArgs, bool hasArguments)
        {
            _appArgs        = appArgs;
            _hasArguments   = hasArguments;
        }

        /// <summary>
        /// Stores the window in the static _window, so it replaces the output target for every
        /// instance.
        /// </summary>
        public void SetWindow(MainWindow window)
        {
            _window = window;
        }

        /// <summary>
        /// Written by the key loop and Stop, read by the event callback on the processing thread;
        /// while it is true, events are discarded, not queued.
        /// </summary>
        bool _paused;
        /// <summary>
        /// Called with no argument it pauses; Pause(false) resumes.
        /// </summary>
        public void Pause(bool pause = true)
        {
            _paused         = pause;
        }

        /// <summary>
        /// Write out last event and exit
        /// </summary>
        /// <param name="message">Optional message to be written</param>
        public void Stop(string message = null)
        {
            // need to lock since SetUIState is also initiated from another thread
            lock (_stopLock)
            {
                // turn off any dispatching
                Pause();

                // Close log file
                EndLog();

                // write exit message
                WriteLine(ConsoleColor.Cyan, message ?? Resources.MSG_EXITING);

                // Notified after the exit message is written, so that message is already shown
                // when the window switches to its stopped state.
                if (_window != null)
                    _window.ShowStopped();

                // Clearing the field means a later Stop or Dispose does not touch a timer that has
                // already been stopped.
                if (_timer != null)
                {
                    _timer.Stop();
                    _timer = null;
                }

                // need to initiate Task since this is being triggered off the ETW callback thread
                new Thread(() =>    // thread allows non-async stop to wait, while task does not
                { 
                    // stop etw session (stop/dispose will stop message dispatching)
                    if (_session != null)
                    {
                        _session.Stop(false);
                        _session.Dispose();
                        // Cleared so that a later Stop or Dispose finds no session to stop again.
                        _session = null;
                    }
                
                    // bring back UI
                    Pause(false);

                    // end app if on stdout (timer, signal)
                    if (_appArgs.NoGUI.IsSet)
                        Environment.Exit(0);

                }).Start();
            } // lock (_stopLock)

        }   // public void Stop()


        /// <summary>
        /// While paused, Start only resumes and returns, because the session is still running; on a
        /// first call it needs _appArgs.Provider to hold the session name.
        /// </summary>
        public void Start()
        {

            if (_paused)
            {
                Pause(false);
                return;
            }

            // Set up log file if logging is enabled
            if (_appArgs.LogFile.HasValue && _appArgs.LogFile.Value != string.Empty)
            {
                // The second argument selects append mode; without AppendLogFile set and true, an
                // existing file is overwritten.
                _logFile = new StreamWriter(_appArgs.LogFile.Value, _appArgs.AppendLogFile.HasValue && _appArgs.AppendLogFile.Value);

                // added ensure file is smaller(0) than given size when resume option True
                if (_appArgs.AppendLogFile.HasValue && _appArgs.AppendLogFile.Value && _appArgs.LogFileMaxSize.HasValue
                    && _appArgs.LogFileMaxSize.Value > 0
                    && _logFile.BaseStream.Length > _appArgs.LogFileMaxSize.Value * 1024 * 1024)
                {
                    // The log file is closed before the error is reported so that the message
                    // does not go into the oversized file.
                    _logFile.Close();
                    // In append mode with a positive LogFileMaxSize, the limit is in megabytes:
                    // for example, 2 gives 2*1024*1024 = 2097152 bytes, and a file already larger
                    // than that is refused here.
                    _logFile = null;

                    // With a window the error appears as a popup and the window is shown stopped;
                    // without one it goes through WriteSeverityLine, which now reaches only the
                    // console because _logFile is null.
                    if (_window != null)
                    {
                        _window.Popup(Resources.MSG_LOGFILEMAX_ALREADYEXCEEDS, Resources.BTN_DISMISS, "", "");
                        _window.ShowStopped();
                    }
                    else
                    {
                        // Send any severe errors to log file and previous console
                        WriteSeverityLine(TraceEventLevel.Error,
                            Resources.MSG_LOGFILEMAX_ALREADYEXCEEDS);
                    }
                    // Returns before any session exists, so no events are collected and no key
                    // loop runs.
                    return;
                }
            }

            // Create arbitrary session name to attach to ETW AF and PI provider
            // logman start "eventtracesession51" -ets -p {76CC2A32-8E54-4388-8356-BF7D41A57C98} 0xffffffffffffffff 0xff 
            // logman start "eventtracesession51" -ets -p {C6CB26E0-9C09-4276-A708-135C3F628F97} 0xffffffffffffffff -ets

            _session = new TraceEventSession(_appArgs.Provider.Value);

            // Host name and domain are combined for the header; the domain is appended only when
            // the host name does not already end with it, so host "h1" in domain "d" gives "h1.d"
            // either way.
            string hostName = Dns.GetHostName();
            string domainName = "." + IPGlobalProperties.GetIPGlobalProperties().DomainName;
            string hostNameFQDN = hostName.EndsWith(domainName) ? hostName : hostName + domainName;

            // Used only to read Version for the startup header.
            PISystems pisystems = new PISystems();

            // Write diagnostic items to log file and previous console
            WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.MSG_LEVEL, _appArgs.Level.Value));
            WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.MSG_KEYWORDS, _appArgs.Keywords.Value));
            WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.MSG_HOSTNAME, hostNameFQDN));
            WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.MSG_SDK_VERSION, pisystems.Version));
            WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.MSG_OS_VERSION, Environment.OSVersion.VersionString));
            WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.MSG_TIMEZONE, TimeZoneInfo.Local.DisplayName));
            WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.MSG_RUNTIME_VERSION, Environment.Version));
            WriteLine();

            // Both providers get the same level except Verbose (and any unlisted value through
            // default), where MDA gets Informational, and Detail, where AF gets the raw level 16
            // and MDA gets Verbose. The position of default inside the switch does not affect
            // matching.
            TraceEventLevel afLevel, mdaLevel;
            switch (_appArgs.Level.Value)
            {
                case AFGetTrace.ETWLevel.Critical:
                    afLevel = TraceEventLevel.Critical;
                    mdaLevel = TraceEventLevel.Critical;
                    break;
                case AFGetTrace.ETWLevel.Error:
                    afLevel = TraceEventLevel.Error;
                    mdaLevel = TraceEventLevel.Error;
                    break;
                case AFGetTrace.ETWLevel.Warning:
                    afLevel = TraceEventLevel.Warning;
                    mdaLevel = TraceEventLevel.Warning;
                    break;
                case AFGetTrace.ETWLevel.Verbose:
                default:
                    afLevel = TraceEventLevel.Verbose;
                    mdaLevel = TraceEventLevel.Informational;
                    break;
                case AFGetTrace.ETWLevel.Information:
                    afLevel = TraceEventLevel.Informational;
                    mdaLevel = TraceEventLevel.Informational;
                    break;
                case AFGetTrace.ETWLevel.Detail:     // same as LogDetails
                    afLevel = (TraceEventLevel)16;
                    mdaLevel = TraceEventLevel.Verbose;
                    break;
            }

            // below assumes we are running on AF 2.5+
            EventKeywords afKeywords = EventKeywords.None, mdaKeywords = EventKeywords.None;
            // With no Keywords value, both masks stay None when they are passed to EnableProvider.
            if (_appArgs.Keywords.HasValue)
            {
                // All sets every keyword bit on both providers and ignores the individual flags.
                if (_appArgs.Keywords.Value == AFGetTrace.ETWKeywords.All)
                {
                    afKeywords = EventKeywords.All;     // applies to all of AF in AF2.5 (ex: Events and Cache available in other versions not supported by command line)
                    mdaKeywords = EventKeywords.All;    // applies to Server connection 
                }
                else
                {
                    {
                        // Each flag adds its AF bit and any related MDA bits, and flags
                        // accumulate; for example, Server|Cache gives afKeywords 0x2|0x8 = 0xA and
                        // mdaKeywords 0x2|0x4|0x10|0x20|0x40|0x100 = 0x176.
                        if (_appArgs.Keywords.Value.HasFlag(AFGetTrace.ETWKeywords.Server))
                        {
                            afKeywords |= (EventKeywords)AFKeywords.Server; // 0x0000000000000002;

                            //  Enable related MDA Keywords in AF2.5
                            mdaKeywords |= MDAKeywords.EventRead |      // (EventKeywords)0x0000000000000002;
                                MDAKeywords.EventWrite |                // (EventKeywords)0x0000000000000004;
                                MDAKeywords.Update |                    // (EventKeywords)0x0000000000000010;
                                MDAKeywords.PointCRUD |                 // (EventKeywords)0x0000000000000020;
                                MDAKeywords.OtherMetadataCRUD;          // (EventKeywords)0x0000000000000040;
                        }
                        if (_appArgs.Keywords.Value.HasFlag(AFGetTrace.ETWKeywords.Connection))
                        {
                            afKeywords |= (EventKeywords)AFKeywords.Connection;   // 0x0000000000000004;
                            // This literal equals MDAKeywords.DirectoryProviderAccess |
                            // MDAKeywords.Connection.
                            mdaKeywords |= (EventKeywords)0x0000800000000001;    // DirectoryProviderAccess | Connection
                        }
                        if (_appArgs.Keywords.Value.HasFlag(AFGetTrace.ETWKeywords.Cache))
                        {
                            afKeywords |= (EventKeywords)AFKeywords.Cache; // 0x0000000000000008;
                            mdaKeywords |= (EventKeywords)MDAKeywords.Buffering;  // 0x0000000000000100;
                        }

                        // these assume using the in-test full system for collection
                        if (_appArgs.Keywords.Value.HasFlag(AFGetTrace.ETWKeywords.Data))   // only messages with data
                        {
                            // Data, Events and Trace add only AF bits; they add no MDA keywords.
                            afKeywords |= (EventKeywords)AFKeywords.Data;  // 0x0000000000000040;
                        }
                        if(_appArgs.Keywords.Value.HasFlag(AFGetTrace.ETWKeywords.Events))          // messages from AF component OSIsoft.AF.Event
                        {
                            afKeywords |= (EventKeywords)AFKeywords.Events; // 0x0000000000000010;
                        }

                        if(_appArgs.Keywords.Value.HasFlag(AFGetTrace.ETWKeywords.Trace))   // Messages from AF CoreTrace module
                        {
                            afKeywords |= (EventKeywords)AFKeywords.Trace;  // 0x0000000000000020;
                        }
                    }

                }
            }

            // The notice is shown only when a log is open and the limit is positive, which are the
            // same conditions under which WriteLine enforces the limit.
            if(_logFile != null && _appArgs.LogFileMaxSize.HasValue && _appArgs.LogFileMaxSize.Value > 0.0)
            {
                WriteLine(ConsoleColor.Cyan, string.Format(Resources.MSG_WILLEXIT_LOGFILEMAX, _appArgs.LogFileMaxSize.Value));
            }

            if (_appArgs.Timeout.HasValue && _appArgs.Timeout.Value != 0)
            {
                _timer = new System.Timers.Timer();
                _timer.AutoReset = false;
                // Timeout is in minutes: for example, 5 gives 5*60*1000 = 300000 ms; with
                // AutoReset false the timer fires once.
                _timer.Interval = _appArgs.Timeout.Value * 60 * 1000;
                _timer.Elapsed += (e, k) =>
                {
                    // Elapsed runs on a pool thread, which is one reason Stop takes _stopLock.
                    Stop(Resources.MSG_EXITING_TIMEOUT);
                };
                _timer.Start();
                // The announced exit time is the local clock plus Timeout minutes, computed when
                // the timer starts.
                WriteLine(ConsoleColor.Cyan, string.Format(Resources.MSG_WILLEXIT_TIMEOUT, DateTime.Now.AddMinutes((double)_appArgs.Timeout.Value)));
            }

            // Runs on the thread that runs Source.Process. In order, it drops paused or ID-65534
            // events unless Debug is set, builds the message, filters it with CheckMask,
            // optionally prefixes a header, and writes it by severity.
            _session.Source.Dynamic.All += (TraceEvent data) =>
            {
                // either coming from another app or debug message
                if (_paused || 
                    (!_appArgs.Debug.Value && (int)data.ID == 65534))
                    return;

                // When FormattedMessage is empty, AF provider events are rebuilt from payload
                // fields according to their TaskName, and events from any other provider fall back
                // to data.ToString().
                string message = data.FormattedMessage;
                if (string.IsNullOrEmpty(message))
                {
                    if (data.ProviderGuid == AFEventProviderId)
                    {
                        switch (data.TaskName)
                        {
                            case "RelatedMessage":
                                message = string.Format(CultureInfo.InvariantCulture, Resources.FMT_RELATED_MESSAGE, data.PayloadValue(0), data.PayloadString(1));
                                break;
                            case "RelatedMessageStart":
                                message = string.Format(CultureInfo.InvariantCulture, Resources.FMT_RELATED_MESSAGE_START, data.PayloadValue(0), data.PayloadString(1));
                                break;
                            case "RelatedMessageStop":
                                message = string.Format(CultureInfo.InvariantCulture, Resources.FMT_RELATED_MESSAGE_STOP, data.PayloadValue(0), data.PayloadString(1), data.PayloadValue(2));
                                break;
                            default:
                                message = data.PayloadString(0);    // for traces
                                break;
                        }
                    }
                    else
                        message = data.ToString();
                }

                // A false result drops the event completely: it goes to neither the console, the
                // window nor the log.
                if (CheckMask(data, message))
                {
                    string header = null;
                    if (!_appArgs.NoHeader.Value)
                    {
                        // The header carries the timestamp, process name, PID and TID;
                        // GetProcessName caches names so that each event does not rescan all
                        // processes.
                        string processName = GetProcessName(data.ProcessID);
                        header = string.Format(NonTranslatable.FMT_TRACE_MESSAGE, data.TimeStamp.ToString(_dateTimeFormat), processName, data.ProcessID, data.ThreadID);
                    }
                    
                    WriteSeverityLine(data.Level, message, header); 
                }
            };

            // Subscribed only in Debug mode; unhandled events with ID 65534 are still skipped.
            if(_appArgs.Debug.Value)
                _session.Source.UnhandledEvents += (data) =>
                {
                    // don't show because console is used whenever GetTrace is called (since this is a singlton and always via another app)
                    if ((int)data.ID != 65534)      
                        WriteLine("GOT UNHANDLED EVENT: " + data.Dump(false, false));
                };

            // EnableAF and EnablePI are checked separately; if neither is set, no provider is
            // enabled and the callback receives nothing, although both levels and masks were still
            // computed.
            if(_appArgs.EnableAF.Value)
                _session.EnableProvider(AFEventProviderId,                  // AF ETW Event Provider
                                        providerLevel: afLevel,
                                        matchAnyKeywords: (ulong)afKeywords);
            if(_appArgs.EnablePI.Value)
                _session.EnableProvider(MDAEventProviderId,                 // PI ETW Event Provider
                                        providerLevel: mdaLevel,
                                        matchAnyKeywords: (ulong)mdaKeywords);

            // Start trace session

            // use Task.Run() here since TraceEventSession.Start() depends on synchronization context
            Action processMessages = () =>
            {
                // Process blocks for the life of the session and returns once the session is
                // stopped or disposed; a false result is reported as a warning.
                if (!_session.Source.Process())
                {
                    WriteLine(ConsoleColor.Yellow, Resources.WRN_USE_EXISTING_TRACE);
                }
            };

            // Run on the pool so that Start can go on to the key loop, or return in GUI mode,
            // while events flow.
            Task.Run(processMessages);

            // Only no-GUI mode blocks here; in GUI mode Start returns right after processing
            // begins.
            if (_appArgs.NoGUI.IsSet)
            {
                // enable any custom exit of app when started without drop list
                Console.CancelKeyPress += delegate (object sender, ConsoleCancelEventArgs e)
                {
                    // Ctrl+C disposes the session, which ends event processing, but it does not
                    // call Stop, so the log stays open until X or Dispose.
                    WriteLine(ConsoleColor.Cyan, Resources.MSG_EXITING);

                    _session.Dispose();

                    // Cancelling keeps the process alive, so the loop below keeps waiting for
                    // commands.
                    e.Cancel = true;
                };


                // User input loop
                bool done = false;
                // The loop ends only on X; Stop then exits the process from its teardown thread.
                while (!done)
                {
                    if (!_appArgs.Silent.Value)
                    {
                        CommandLineParser.WriteLine(ConsoleColor.Cyan, _paused ? Resources.MSG_PROMPT_PAUSED : Resources.MSG_PROMPT);
                        CommandLineParser.WriteLine((string)null);
                    }

                    // With redirected input, each command is a whole line (see ReadKey).
                    var key = ReadKey();

                    if (key.Key == ConsoleKey.X)
                    {
                        Stop();
                        done = true;
                    }
                    else if (key.Key == ConsoleKey.C)
                    {
                        // Clearing is skipped in Silent mode, because nothing was written to the
                        // console.
                        if (!_appArgs.Silent.Value)
                            Console.Clear();
                    }
                    else if (!_paused && key.Key == ConsoleKey.P)
                    {
                        // P works only while running and R only while paused; a P while paused
                        // fails every earlier test and ends in the unknown-command branch.
                        Pause();
                    }
                    else if (_paused && key.Key == ConsoleKey.R)
                    {
                        Pause(false);
                    }
                    else if (key.Key == ConsoleKey.M)
                    {
                        // M writes a timestamped marker through WriteLine, so it reaches the log
                        // as well as the screen.
                        Mark();
                    }
                    else if (!char.IsControl(key.KeyChar))  // skip new lines
                    {
                        WriteLine();
                        WriteLine(ConsoleColor.Red, string.Format(CultureInfo.CurrentCulture, Resources.ERR_UNKNOWN_COMMAND, key.KeyChar));
                    }
                }
            }

        }

        /// <summary>
        /// The marker uses DateTime.Now at the moment of the call, not an event timestamp, and goes
        /// to every active output.
        /// </summary>
        public void Mark()
        {
            WriteLine();
            WriteLine(ConsoleColor.Green, string.Format(CultureInfo.CurrentCulture, Resources.MSG_MARKER, DateTime.Now));
        }

        /// <summary>
        /// End logging if logging is enabled
        /// </summary>
        public void EndLog()
        {
            // A second call does nothing because _logFile is already null; the saved or appended
            // notice is written after closing, so it never lands in the log itself.
            if (_logFile != null)
            {
                _logFile.Close();
                _logFile = null;

                if (!_appArgs.Silent.Value)
                    WriteLine(ConsoleColor.Cyan, string.Format(_appArgs.AppendLogFile.HasValue && _appArgs.AppendLogFile.Value ? Resources.MSG_APPENDED_LOG : Resources.MSG_SAVED_LOG, _appArgs.LogFile.Value));
            }
        }

        /// <summary>
        /// check if trace messages are written with a header
        /// </summary>
        /// <returns>false when headers are turned off</returns>
        public bool IsWritingHeaders()
        {
            return !_appArgs.NoHeader.Value;
        }

        /// <summary>
        /// a command line argument was passed to this app
        /// </summary>
        /// <returns></returns>
        public bool HasArguments()
        {
            return _hasArguments;
        }

        // Helper to check if message contains any filter we want to hide from the console.
        private bool CheckMask(TraceEvent data, string message)
        {
            // Null or whitespace messages skip every filter and are always shown. Mask entries are
            // ordinal, case-sensitive substrings, and any single match hides the message.
            if (!string.IsNullOrWhiteSpace(message))
            {
                if (_appArgs.Mask.HasValue)
                {
                    foreach (string mask in _appArgs.Mask.Value)
                    {
                        if (message.Contains(mask))
                            return false;
                    }
                }

                // Include lists take precedence: when PID or TID is given, MaskPID and MaskTID are
                // ignored. When both are given, an event must match both; for example, PID {10}
                // and TID {7} reject an event from PID 10 on thread 8.
                if (_appArgs.PID.HasValue || _appArgs.TID.HasValue)
                {
                    bool allow = true;
                    if (_appArgs.PID.HasValue)
                    {
                        allow = false;
                        foreach(uint pid in _appArgs.PID.Value)
                        {
                            if((ulong)pid == (ulong)data.ProcessID)
                            {
                                allow = true;
                                break;
                            }
                        }
                    }
                    if(allow && _appArgs.TID.HasValue)
                    {
                        allow = false;
                        foreach(uint tid in _appArgs.TID.Value)
                        {
                            if((ulong)tid == (ulong)data.ThreadID)
                            {
                                allow = true;
                                break;
                            }
                        }
                    }
                    return allow;
                }
                else
                {
                    // Exclusion lists apply only when no include list is set; a match on either
                    // the process or the thread hides the event.
                    if(_appArgs.MaskPID.HasValue)
                    {
                        foreach(uint pid in _appArgs.MaskPID.Value)
                        {
                            if((ulong)pid == (ulong)data.ProcessID)
                                return false;
                        }
                    }
                    if(_appArgs.MaskTID.HasValue)
                    {
                        foreach(uint tid in _appArgs.MaskTID.Value)
                        {
                            if((ulong)tid == (ulong)data.ThreadID)
                                return false;
                        }
                    }
                }
            }
            
            return true;
        }

        /// <summary>
        /// Keeps the Process object with its name, so that GetProcessName can later check HasExited
        /// to tell whether the cached name is still current.
        /// </summary>
        private struct ProcessNameInfo
        {
            public Process Process;
            public string Name;

            public ProcessNameInfo(Process process, string name)
            {
                Process = process;
                Name = name;
            }
        }

        /// <summary>The process's name, or null once it has exited (its name can no longer be read).</summary>
        private static string NameOf(Process process)
        {
            try { return process.ProcessName; }
            catch (InvalidOperationException) { return null; }
        }

        private string GetProcessName(int id)
        {
            // The first call snapshots every process; processes whose name cannot be read (NameOf
            // returned null) are left out of the cache.
            if (_processes == null)
                _processes = Process.GetProcesses().Select(x => new ProcessNameInfo(x, NameOf(x))).Where(x => x.Name != null).ToDictionary(x => x.Process.Id);

            // format as PID until proved otherwise
            string name       = string.Format("?{0}", id);

            // A cached entry whose process is still running answers at once; an exited one keeps
            // its old name as the fallback.
            if (_processes.TryGetValue(id, out ProcessNameInfo process))
            {
                name = process.Name;    // extra cached info

                if (!process.Process.HasExited)
                {
                    return name;
                }
            }

            // get process info by PID (current process, assume not running)
            Process temp = Process.GetProcesses().FirstOrDefault(x => x.Id == id);

            // When nothing has the PID, the result is either the stale cached name or the "?id"
            // form, for example "?4321".
            if (temp != null)
            {
                // now we have the name
                name = NameOf(temp) ?? name;

                // cached new information
                _processes[id] = new ProcessNameInfo(temp, name);
            }

            // fallback
            return name;
        }

        /// <summary>
        /// Interactive input reads one key without echo. Redirected input reads a line and uses its
        /// first character: P, C, X, R and M map case-insensitively to their keys, and anything
        /// else maps to ConsoleKey.A so that the loop reports it as unknown.
        /// </summary>
        private ConsoleKeyInfo ReadKey()
        {
            if (!_appArgs.RedirectedInput.Value)
                return Console.ReadKey(/*intercept*/true);

            string cmd = Console.ReadLine();
            if (string.IsNullOrWhiteSpace(cmd))
                return default(ConsoleKeyInfo);

            // cmd[0] is already a char, so the conversion returns it unchanged.
            char keyChar = Convert.ToChar(cmd[0]);
            ConsoleKey key;
            switch (keyChar)
            {
                case 'P':
                case 'p': key = ConsoleKey.P; break;
                case 'C':
                case 'c': key = ConsoleKey.C; break;
                case 'X':
                case 'x': key = ConsoleKey.X; break;
                case 'R':
                case 'r': key = ConsoleKey.R; break;
                case 'M':
                case 'm': key = ConsoleKey.M; break;
                default: key = ConsoleKey.A; break;
            }
            return new ConsoleKeyInfo(keyChar, key, false, false, false);
        }
        /// <summary>
        /// Joins the messages down the InnerException chain, each on its own line prefixed with
        /// "&gt;&gt; ": for example, outer "A" with inner "B" gives "A\n&gt;&gt; B". The result
        /// goes to the window (GUI mode only) and the log, but not to the console.
        /// </summary>
        public void DisplayError(Exception ex)
        {            
            var e = ex;
            string message = e.Message;
            while (e.InnerException != null)
            {
                message += "\n>> " + e.InnerException.Message;
                e = e.InnerException;
            }

            if (!_appArgs.NoGUI.IsSet)
                _window?.WriteLine(null, message);

            if (_logFile != null)
            {
                _logFile.WriteLine(message);
                // This is the same size check as in WriteLine; crossing the limit stops the
                // session after the message has been written.
                if (_appArgs.LogFileMaxSize.HasValue && _appArgs.LogFileMaxSize.Value > 0.0
                    && _logFile.BaseStream.Length >= _appArgs.LogFileMaxSize.Value * 1024 * 1024)
                    Stop(Resources.MSG_EXITING_LOGFILEMAX);
            }
        }

        /// <summary>
        /// Critical and Error print in red and Warning in yellow, with the uppercased level name
        /// before the message, such as "WARNING: "; other levels print plainly without it. A null
        /// header concatenates as empty.
        /// </summary>
        private void WriteSeverityLine(TraceEventLevel level, string message, string header = null)
        {
            ConsoleColor? color;
            switch (level)
            {
                case TraceEventLevel.Critical:
                case TraceEventLevel.Error: color = ConsoleColor.Red; break;
                case TraceEventLevel.Warning: color = ConsoleColor.Yellow; break;
                default:
                    WriteLine(header + message);
                    return;
            }

            WriteLine(color, header + level.ToString().ToUpperInvariant() + ": " + message);
        }

        /// <summary>
        /// A null message produces an empty line in every output.
        /// </summary>
        private void WriteLine(string message = null)
        {
            WriteLine(null, message);
        }

        /// <summary>
        /// No-GUI mode writes to the console unless Silent is set; otherwise the line goes to the
        /// window if one is set. The log receives every line in both modes.
        /// </summary>
        private void WriteLine(ConsoleColor? color, string message)
        {
            if (_appArgs.NoGUI.IsSet)
            {
                if (!_appArgs.Silent.Value)
                {
                    if (color != null)
                        CommandLineParser.WriteLine(color.Value, message);
                    else
                        CommandLineParser.WriteLine(message);
                }
            }
            else
                _window?.WriteLine(color, message);

            // A write that reaches the limit (>=) stays in the file, then Stop runs; Stop closes
            // the log through EndLog before writing further, so its own messages do not trigger
            // this check again.
            if (_logFile != null)
            {
                _logFile.WriteLine(message);
                if (_appArgs.LogFileMaxSize.HasValue && _appArgs.LogFileMaxSize.Value > 0.0
                    && _logFile.BaseStream.Length >= _appArgs.LogFileMaxSize.Value * 1024 * 1024)
                    Stop(Resources.MSG_EXITING_LOGFILEMAX);
            }

        }
        /// <summary>
        /// After a completed Stop the timer and session are already null, so only what is still set
        /// gets released.
        /// </summary>
        public void Dispose()
        {
            _timer?.Dispose();
            _logFile?.Dispose();
            _session?.Dispose();
        }
    }
}
