using NLog;
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;

namespace OSIsoft.PINotifications.Client
{
    /// <summary>
    /// These methods can be used during development to help determine why WPF isn't rendering correctly or there are other UI related issues.
    /// </summary>
    internal static class DebugHelper
    {
        /// <summary>
        /// Looked up by name through reflection because WPF exposes no setter for
        /// MenuDropAlignment; null when the field is absent, and then the override is never
        /// applied.
        /// </summary>
        private static readonly FieldInfo _MenuDropAlignmentField = typeof(SystemParameters).GetField("_menuDropAlignment", BindingFlags.Static | BindingFlags.NonPublic);
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

        private static bool? _alignmentOverride;
        private static bool _alignmentSetupComplete;

        /// <summary>
        /// Calls are removed at compile time in non-DEBUG builds, so release builds attach no
        /// handlers.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public static void AttachUnhandledExceptionHandler()
        {
            // If this is a managed only exception (comes from .NET not native code).
            // Works for both Win Forms and WPF applications.
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
            // Removing before adding keeps a repeated call from registering the handler twice.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            Application.ThreadException -= Application_ThreadException;
            Application.ThreadException += Application_ThreadException;
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void EnableWpfTraceSources()
        {
            System.Diagnostics.PresentationTraceSources.Refresh();
        }

        /// <summary>
        /// Allow force setting the <see cref="SystemParameters.MenuDropAlignment"/> to either true or false.
        /// </summary>
        /// <remarks>When a Windows Forms control is being rendered monitor 1 it may decide to align all WPF context menus from the left or from the right depending on where the window is.</remarks>
        [System.Diagnostics.Conditional("DEBUG")]
        public static void EnableAdjustmentOverride()
        {
            // Runs once per process; later calls return even if no override was found.
            if (_alignmentSetupComplete)
                return;

            _alignmentSetupComplete = true;
            var commands = Environment.GetCommandLineArgs();

            foreach (var command in commands)
            {
                // Parse out command. Format = menudropalignment:true
                var regex = System.Text.RegularExpressions.Regex.Match(command, @"/menudropalignment:(.*)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                // A value that is not "true" or "false" (case-insensitive) is skipped and the next
                // argument is tried; the first valid one wins.
                if (regex.Success && bool.TryParse(regex.Groups[1].Value, out var tempResult))
                {
                    _alignmentOverride = tempResult;
                    break;
                }
            }

            if (!_alignmentOverride.HasValue)
                return;

            if (_MenuDropAlignmentField != null)
            {
                EnsureStandardPopupAlignment();
                // Reapplies the override whenever a system parameter changes, since the system can
                // reset the alignment at any time.
                SystemParameters.StaticPropertyChanged += SystemParameters_StaticPropertyChanged;
            }

        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            var exception = e.Exception;

            _Logger.Error(e.Exception, "An unhandled forms application exception occurred");

            // A dialog is shown only in an interactive session; otherwise the exception is logged
            // and swallowed.
            if (SystemInformation.UserInteractive)
            {
                using (var form = new ThreadExceptionDialog(exception))
                {
                    // Cancel means continue running; any other result ends the process.
                    if (form.ShowDialog() == DialogResult.Cancel)
                        return;
                }

                Application.Exit();
                // Forces process exit in case Application.Exit leaves foreground threads running.
                Environment.Exit(0);
            }
        }

        private static void SystemParameters_StaticPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            EnsureStandardPopupAlignment();
        }

        private static void EnsureStandardPopupAlignment()
        {
            // Compared against the nullable, so the write happens only when the value differs;
            // Value is safe here because this runs only after an override was parsed.
            if (SystemParameters.MenuDropAlignment != _alignmentOverride)
            {
                _MenuDropAlignmentField.SetValue(null, _alignmentOverride.Value);
            }
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject can be a non-Exception object thrown from non-CLS code, hence the
            // fallback message.
            var exception = e.ExceptionObject as Exception;

            if (exception != null)
                _Logger.Fatal(exception, "An unhandled exception occurred");
            else
                _Logger.Fatal("An unhandled exception occurred");
        }

    }
}
