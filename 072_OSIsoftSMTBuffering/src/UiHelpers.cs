using System;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32;

namespace OSIsoft.SMT.Buffering
{
    /// <summary>
    /// A command whose work and whose availability are given as delegates.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }

    /// <summary>
    /// Shows the given mouse cursor over the whole program until disposed, then the previous one.
    /// </summary>
    public sealed class OverrideCursor : IDisposable
    {
        private readonly Cursor _previous;

        public OverrideCursor(Cursor cursor)
        {
            _previous = Mouse.OverrideCursor;
            Mouse.OverrideCursor = cursor;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = _previous;
        }
    }

    /// <summary>
    /// A WPF window as the owner of a Windows Forms dialog.
    /// </summary>
    public sealed class Win32Window : System.Windows.Forms.IWin32Window
    {
        private Win32Window(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }

        public static System.Windows.Forms.IWin32Window GetIWin32Window(System.Windows.Media.Visual visual)
        {
            var source = visual == null ? null : PresentationSource.FromVisual(visual) as HwndSource;
            return new Win32Window(source == null ? IntPtr.Zero : source.Handle);
        }
    }

    /// <summary>
    /// Dialog windows without the icon in their title bar.
    /// </summary>
    public static class IconHelper
    {
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_DLGMODALFRAME = 0x0001;
        private const int SWP_NOSIZE = 0x0001, SWP_NOMOVE = 0x0002, SWP_NOZORDER = 0x0004, SWP_FRAMECHANGED = 0x0020;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hwnd, int index, int newStyle);

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hwnd, IntPtr hwndInsertAfter, int x, int y, int width, int height, uint flags);

        /// <summary>
        /// Gives the window a dialog frame, which has no icon; call it once the window has a handle.
        /// </summary>
        public static void RemoveIcon(Window window)
        {
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            if (hwnd == IntPtr.Zero)
                return;
            int extendedStyle = GetWindowLong(hwnd, GWL_EXSTYLE);
            SetWindowLong(hwnd, GWL_EXSTYLE, extendedStyle | WS_EX_DLGMODALFRAME);
            SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOZORDER | SWP_FRAMECHANGED);
        }
    }

    /// <summary>
    /// A hint text shown in an empty text or combo box (attached property CueBanner).
    /// </summary>
    public static class CueBannerService
    {
        public static readonly DependencyProperty CueBannerProperty = DependencyProperty.RegisterAttached(
            "CueBanner", typeof(object), typeof(CueBannerService), new FrameworkPropertyMetadata(string.Empty));

        public static object GetCueBanner(Control control)
        {
            return control.GetValue(CueBannerProperty);
        }

        public static void SetCueBanner(Control control, object value)
        {
            control.SetValue(CueBannerProperty, value);
        }
    }

    /// <summary>
    /// Changes how a Windows service starts (its Start value under the services key).
    /// </summary>
    public static class ServiceInstaller
    {
        private const string ServicesKey = @"SYSTEM\CurrentControlSet\Services\";

        public static void SetServiceStartMode(string serviceName, ServiceStartMode mode)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ServicesKey + serviceName, true))
            {
                if (key == null)
                    throw new InvalidOperationException("Service " + serviceName + " does not exist.");
                key.SetValue("Start", (int)mode, RegistryValueKind.DWord);
            }
        }
    }

    /// <summary>
    /// The queue directory the buffer subsystem uses unless it is configured otherwise.
    /// </summary>
    public static class QueuePath
    {
        public static string DefaultQueuePath
        {
            get { return Globals.GetProgramDataBufferingDirectory(); }
        }
    }

    /// <summary>
    /// One loaded assembly as the about window lists it.
    /// </summary>
    public class AssemblyInfo
    {
        public string Name { get; set; }

        public Version AssemblyVersion { get; set; }

        public Version FileVersion { get; set; }

        public string Path { get; set; }

        public override string ToString()
        {
            return string.Join(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator, Name, AssemblyVersion, FileVersion, Path);
        }
    }

    /// <summary>
    /// Holds a setting's kind and bounds for a validation rule, so they can be bound in markup.
    /// </summary>
    public class ValueHolder : Freezable
    {
        public static readonly DependencyProperty SettingTypeProperty = DependencyProperty.Register("SettingType", typeof(ServerSettingType), typeof(ValueHolder));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(object), typeof(ValueHolder));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(object), typeof(ValueHolder));

        public ServerSettingType SettingType
        {
            get { return (ServerSettingType)GetValue(SettingTypeProperty); }
            set { SetValue(SettingTypeProperty, value); }
        }

        public object Minimum
        {
            get { return GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public object Maximum
        {
            get { return GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new ValueHolder();
        }
    }

    /// <summary>
    /// Buffer subsystem requests that change its state.
    /// </summary>
    public static class SecurityCriticalCommands
    {
        /// <summary>
        /// Starts, stops or dismounts buffering of one physical server, waiting at most the given time.
        /// </summary>
        public static void SetControlState(PI.Net.BufferControlCommand command, string logicalServerName, string physicalServerName, TimeSpan timeout)
        {
            Configuration.Commands.BufferControlCommands.SetControlState(command, logicalServerName, physicalServerName, timeout);
        }
    }
}
