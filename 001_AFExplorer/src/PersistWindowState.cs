using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.ComponentModel;
using System.Globalization;
using OSIsoft.AF.UI;

namespace AFExplorer
{
    /// <summary>
    /// Persists the window state.
    /// </summary>
    internal class PersistWindowState : Component
    {
        /// <summary>
        /// Not read in this class; the default size below uses its own 0.9 constant.
        /// </summary>
        private const double INITIAL_WINDOW_PERCENT_SIZE = 90d;

        /// <summary>
        /// State delegate.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="key">The key.</param>
        public delegate void WindowStateDelegate(object sender, RegistryKey key);


        /// <summary>
        /// Occurs before window state is loaded.
        /// </summary>
        public event WindowStateDelegate LoadStateEvent;

        public event WindowStateDelegate SaveStateEvent;


        /// <summary>
        /// Initializes a new instance of the <see cref="PersistWindowState"/> class.
        /// </summary>
        public PersistWindowState()
        {
        }


        /// <summary>
        /// Parent must be set once, with a non-null form, before the form loads. Each set attaches
        /// handlers again and captures the current size as the normal size.
        /// </summary>
        Form m_parent;
        /// <summary>
        /// Gets or sets the parent form.
        /// </summary>
        /// <value>The parent form.</value>
        public Form Parent
        {
            get
            {
                return m_parent;
            }
            set
            {
                m_parent = value;
                // Closing fires before the window goes away, so the last normal bounds are still
                // available to save.
                m_parent.Closing += new CancelEventHandler(OnClosing);
                m_parent.Resize += new EventHandler(OnResize);
                m_parent.Move += new EventHandler(OnMove);
                m_parent.Load += new EventHandler(OnLoad);
                m_normalWidth = m_parent.Width;
                m_normalHeight = m_parent.Height;
            }
        }

        string m_regPath;
        /// <summary>
        /// Gets or sets the registry path.
        /// </summary>
        /// <value>The registry path.</value>
        public string RegistryPath
        {
            get
            {
                return m_regPath;
            }
            set
            {
                m_regPath = value;
            }
        }

        bool m_allowSaveMinimized;
        /// <summary>
        /// Sets or gets a boolean to indicate whether state is saved as minimized when window closes.  By default, the state is always saved as normal and not minimized.
        /// </summary>
        /// <value><c>true</c> if window state is to be saved as minimized; otherwise, <c>false</c>.</value>
        public bool AllowSaveMinimized
        {
            set
            {
                m_allowSaveMinimized = value;
            }
        }


        bool m_disablePositionAndState;
        /// <summary>
        /// Gets or sets a boolean indicating if window position and state should NOT be saved/restored.
        /// </summary>
        /// <value>
        /// Indicates if window position and state are NOT saved/restored.
        /// </value>
        public bool DisablePositionAndState
        {
            get
            {
                return m_disablePositionAndState;
            }
            set
            {
                m_disablePositionAndState = value;
            }
        }

        /// <summary>
        /// Called when [resize].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnResize(object sender, EventArgs e)
        {
            // Only the normal-state size is tracked, so a maximized or minimized window saves the
            // bounds it returns to.
            if (m_parent.WindowState == FormWindowState.Normal)
            {
                m_normalWidth = m_parent.Width;
                m_normalHeight = m_parent.Height;
            }
        }

        /// <summary>
        /// Called when [move].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnMove(object sender, EventArgs e)
        {
            if (m_parent.WindowState == FormWindowState.Normal)
            {
                m_normalLeft = m_parent.Left;
                m_normalTop = m_parent.Top;
            }
            // The window state is recorded on move as well as on resize, and is what
            // ForceSaveState writes.
            m_windowState = m_parent.WindowState;
        }

        /// <summary>
        /// Forces the save state.
        /// </summary>
        internal void ForceSaveState()
        {
            try
            {
                // Needs RegistryPath; any failure, including a null path, is swallowed, so closing
                // is never blocked and nothing is saved.
                RegistryKey k = Registry.CurrentUser.CreateSubKey(m_regPath);
                // Invariant culture keeps the comma-separated "left,top,width,height" parseable
                // under every locale, e.g. "100,50,1200,800".
                k.SetValue("Position", String.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", m_normalLeft, m_normalTop, m_normalWidth, m_normalHeight));

                // Unless AllowSaveMinimized is set, a minimized window is saved as Normal, so the
                // next start does not open invisible in the taskbar.
                if (!m_allowSaveMinimized && m_windowState == FormWindowState.Minimized)
                    m_windowState = FormWindowState.Normal;
                k.SetValue("WindowState", (int)m_windowState);

                // Subscribers can add their own values to the same key before it is released.
                if (SaveStateEvent != null)
                    SaveStateEvent(this, k);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Called when [closing].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            ForceSaveState();
        }


        /// <summary>
        /// Convenience function for setting initial size and position of window.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Arguments for the event.</param>
        private void OnLoad(object sender, EventArgs e)
        {
            // Perform any scaling here (if windows differs from the designer's machine) so that it is properly
            // sized when the position/size is retrieved from the registry.
            if (m_parent != null)
            {
                // Font and auto-scaling are applied before the saved size is set, so scaling
                // cannot later enlarge the restored bounds.
                if (!DesignMode)
                    m_parent.Font = DrawingHelper.GetDialogFont(m_parent.Font);
                m_parent.PerformAutoScale();
            }

            // Now write the size/position to the window.
            RegistryKey k = Registry.CurrentUser.OpenSubKey(m_regPath);
            int l, t, w, h;

            FormWindowState fstate = FormWindowState.Normal;

            // Set default percent size to 90%
            Rectangle rcWork = Screen.FromControl(m_parent).WorkingArea;

            if (k != null)
            {
                // With no saved Position, the current bounds are used as the default. A value with
                // fewer than four parts makes the indexing below throw.
                string[] pos = k.GetValue("Position", String.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", m_parent.Left, m_parent.Top, m_parent.Width, m_parent.Height)).ToString().Split(new [] { ',' });
                l = Convert.ToInt32(pos[0], CultureInfo.InvariantCulture);
                t = Convert.ToInt32(pos[1], CultureInfo.InvariantCulture);

                // AF340638 - [SDK][UE] PIaNO Explorer crashes during installation
                // (There are a few of issues here: if you have multiple screens with different resolution, then
                //  Screen.PrimaryScreen.WorkingArea may not correctly reflect the right screen for part of the process.)
                rcWork = Screen.FromPoint(new Point(l + 5, t + 5)).WorkingArea;

                // don't let window exceed work area size
                w = Math.Min(rcWork.Width, Convert.ToInt32(pos[2], CultureInfo.InvariantCulture));
                // Width and height are capped to the work area, e.g. a saved 2000x1500 on a
                // 1920x1040 area becomes 1920x1040.
                h = Math.Min(rcWork.Height, Convert.ToInt32(pos[3], CultureInfo.InvariantCulture));

                // The Location returned by Left and Top is now in Global Screen Coordinates.
                int left = Math.Max(0, l - rcWork.Left);
                // The position is made relative to the work area and kept non-negative before it
                // is clamped.
                int top = Math.Max(0, t - rcWork.Top);

                // Also make sure we are not completely off the Work Area... this will only happen if the user has
                // changed the monitor setup (MS AF100552).
                if ((left + w) > rcWork.Width)
                    left = rcWork.Width - w;
                // Slides the window back so its far edge fits, e.g. relative left 1500 with width
                // 600 on a 1920-wide area becomes 1320.
                if ((top + h) > rcWork.Height)
                    top = rcWork.Height - h;

                l = left + rcWork.Left;
                t = top + rcWork.Top;

                // The saved WindowState is cast straight to FormWindowState, with the current
                // state as the default.
                fstate = (FormWindowState)k.GetValue("WindowState", (int)m_parent.WindowState);
            }
            else
            {
                const double dPercent = 0.9;
                // Each margin is 5% of the work area, so the window is centred, e.g. 1920x1040
                // gives 1728x936 at offset (96,52).
                double d = (1d - dPercent) / 2;

                l = rcWork.Left + Convert.ToInt32(rcWork.Width * d);
                t = rcWork.Top + Convert.ToInt32(rcWork.Height * d);
                w = Convert.ToInt32(rcWork.Width * dPercent);
                h = Convert.ToInt32(rcWork.Height * dPercent);
            }

            // Size is applied even when DisablePositionAndState is set. Position, caption
            // visibility and state are applied only when it is not.
            m_parent.Size = new Size(w, h);
            if (!DisablePositionAndState)
            {
                m_parent.Location = new Point(l, t);
                DrawingHelper.EnsureCaptionVisible(m_parent);
                m_parent.WindowState = fstate;
            }

            // Subscribers get the opened key, which is null when nothing has been saved yet.
            if (LoadStateEvent != null)
                LoadStateEvent(this, k);
        }

        #region private data members
        int m_normalLeft;
        int m_normalTop;
        int m_normalWidth;
        int m_normalHeight;
        FormWindowState m_windowState;
        #endregion
    }
}
