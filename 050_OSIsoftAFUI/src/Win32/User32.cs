using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace OSIsoft.AF.UI.Win32
{
    /// <summary>Window messages the controls react to.</summary>
    public enum WinMessages
    {
        WM_PAINT = 0x000F,
        WM_GETOBJECT = 0x003D,
        WM_KEYDOWN = 0x0100,
        WM_CHAR = 0x0102,
        WM_MOUSEWHEEL = 0x020A,
    }

    /// <summary>Window messages a text box handles itself.</summary>
    public enum Msgs
    {
        WM_PASTE = 0x0302,
    }

    /// <summary>
    /// Window helpers of the AF user interface. They are built on the managed window tree of
    /// Windows Forms; the few window-system calls (beep, capture, messages) are made only where the
    /// window system offers them and otherwise do nothing.
    /// </summary>
    public static class User32
    {
        public const string Dll = "user32.dll";
        private const int WM_SETREDRAW = 0x000B;

        [DllImport(Dll, EntryPoint = "SendMessage")]
        private static extern IntPtr NativeSendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport(Dll, EntryPoint = "MessageBeep")]
        private static extern bool NativeMessageBeep(uint type);

        [DllImport(Dll, EntryPoint = "SetCapture")]
        private static extern IntPtr NativeSetCapture(IntPtr hWnd);

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        /// <summary>Sends a window message; without the window system the message is not sent and 0 is returned.</summary>
        public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            if (!IsWindows)
                return IntPtr.Zero;
            return NativeSendMessage(hWnd, msg, wParam, lParam);
        }

        public static void MessageBeep(uint type)
        {
            if (IsWindows)
                NativeMessageBeep(type);
            else
                System.Media.SystemSounds.Beep.Play();
        }

        public static void SetCapture(IntPtr handle)
        {
            Control control = Control.FromHandle(handle);
            if (control != null)
                control.Capture = true;
            else if (IsWindows)
                NativeSetCapture(handle);
        }

        /// <summary>The form that is active in this program.</summary>
        public static Form GetActiveForm()
        {
            return Form.ActiveForm;
        }

        /// <summary>Handle of the active window of this program.</summary>
        public static IntPtr GetActiveWindow()
        {
            Form form = Form.ActiveForm;
            return form == null ? IntPtr.Zero : form.Handle;
        }

        public static IntPtr GetForegroundWindow()
        {
            return GetActiveWindow();
        }

        /// <summary>The control that has the keyboard focus, searched through the active form.</summary>
        public static Control GetControlFocus()
        {
            Control control = Form.ActiveForm;
            while (control != null)
            {
                if (control.Focused)
                    return control;
                ContainerControl container = control as ContainerControl;
                Control next = container == null ? null : container.ActiveControl;
                if (next == null || next == control)
                    return control.ContainsFocus ? control : null;
                control = next;
            }
            return null;
        }

        /// <summary>The active control of the active form.</summary>
        public static Control GetActiveControl()
        {
            Form form = Form.ActiveForm;
            return form == null ? null : form.ActiveControl;
        }

        public static Control GetWindowFromHandle(IntPtr handle)
        {
            return Control.FromHandle(handle);
        }

        public static Control GetControlFromWindow(IWin32Window window)
        {
            Control control = window as Control;
            return control ?? (window == null ? null : Control.FromHandle(window.Handle));
        }

        /// <summary>The deepest visible control of this program under a point on the screen.</summary>
        public static Control GetControlFromPoint(Point screenPoint)
        {
            foreach (Form form in Application.OpenForms)
            {
                if (!form.Visible || !form.Bounds.Contains(screenPoint))
                    continue;
                Control control = form;
                Control child;
                while ((child = control.GetChildAtPoint(control.PointToClient(screenPoint), GetChildAtPointSkip.Invisible)) != null)
                    control = child;
                return control;
            }
            return null;
        }

        /// <summary>Whether a key is held down now.</summary>
        public static bool IsKeyPressed(Keys key)
        {
            switch (key)
            {
                case Keys.ShiftKey:
                case Keys.Shift:
                    return (Control.ModifierKeys & Keys.Shift) != 0;
                case Keys.ControlKey:
                case Keys.Control:
                    return (Control.ModifierKeys & Keys.Control) != 0;
                case Keys.Menu:
                case Keys.Alt:
                    return (Control.ModifierKeys & Keys.Alt) != 0;
                default:
                    return Control.IsKeyLocked(key);
            }
        }

        /// <summary>Shows or clears the wait cursor on a window.</summary>
        public static void ShowWaitCursor(IWin32Window window, bool wait)
        {
            Control control = GetControlFromWindow(window);
            if (control != null)
                control.Cursor = wait ? Cursors.WaitCursor : Cursors.Default;
            Cursor.Current = wait ? Cursors.WaitCursor : Cursors.Default;
        }

        /// <summary>Stops a control from painting until <see cref="ResumeDrawing"/>.</summary>
        public static void SuspendDrawing(Control control)
        {
            if (control == null || !control.IsHandleCreated)
                return;
            if (IsWindows)
                SendMessage(control.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
            else
                control.SuspendLayout();
        }

        public static void ResumeDrawing(Control control)
        {
            if (control == null || !control.IsHandleCreated)
                return;
            if (IsWindows)
                SendMessage(control.Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
            else
                control.ResumeLayout();
            control.Refresh();
        }

        /// <summary>Whether the control shows its vertical scroll bar.</summary>
        public static bool VerticalScrollBarVisible(Control control)
        {
            ScrollableControl scrollable = control as ScrollableControl;
            if (scrollable != null)
                return scrollable.VerticalScroll.Visible;
            foreach (Control child in control.Controls)
                if (child is VScrollBar && child.Visible)
                    return true;
            return false;
        }
    }
}
