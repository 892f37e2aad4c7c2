using System;
using System.Windows.Forms;

namespace OSIsoft.SMT.Controls
    {
    // Reduces flicker: http://stackoverflow.com/questions/2612487/how-to-fix-the-flickering-in-user-controls
    public class ListViewEx : ListView
        {
        public ListViewEx()
            {
            // Double buffering paints off screen first, which reduces flicker when the list
            // redraws.
            this.DoubleBuffered = true;
            }

        protected override bool DoubleBuffered
            {
            get
                {
                return base.DoubleBuffered;
                }
            set
                {
                base.DoubleBuffered = value;
                }
            }

        // User theme handles drawing.
        protected override void OnHandleCreated(EventArgs e)
            {
            base.OnHandleCreated(e);
            // The explorer theme is applied only on Windows versions reporting major version 6 or
            // higher (elsewhere the version is not Windows' and there is no theme library).
            if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6)
                {
                Win32.SetWindowTheme(this.Handle, "explorer", null);
                }
            }
        }
    }
