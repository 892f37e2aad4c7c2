using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// TextBoxWithCue for the new Expression editor.
    /// </summary>
    class TextBoxWithCue : TextBox
    {

        /// <summary>
        /// The em setcuebanner
        /// </summary>
        private const int EM_SETCUEBANNER = 0x1501;
        /// <summary>
        /// The show cue when focused
        /// </summary>
        private static readonly IntPtr ShowCueWhenFocused = new IntPtr(1);

        /// <summary>
        /// The _cue text
        /// </summary>
        private string _cueText;

        /// <summary>
        /// Sends the message.
        /// </summary>
        /// <param name="hWnd">The h WND.</param>
        /// <param name="msg">The MSG.</param>
        /// <param name="wp">The wp.</param>
        /// <param name="lp">The lp.</param>
        /// <returns>IntPtr.</returns>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, string lp);

        /// <summary>
        /// Gets or sets the cue text.
        /// </summary>
        /// <value>The cue text.</value>
        [Browsable(true)]
        [Category("Appearance")]
        [Localizable(true)]
        public string CueText
        {
            get
            {
                return _cueText;
            }
            set
            {
                // Only a changed value re-sends the hint.
                if (_cueText != value)
                {
                    _cueText = value;
                    UpdateCue();
                }
            }
        }

        /// <summary>
        /// Updates the cue.
        /// </summary>
        private void UpdateCue()
        {
            // The message can't be sent before the handle exists. OnHandleCreated applies the
            // stored text at that point, including after the handle is recreated.
            if (this.IsHandleCreated)
            {
                // Null is sent as an empty string, which removes the hint.
                string text = _cueText ?? string.Empty;
                // A wParam of 1 keeps the hint visible while the box has focus, as long as the box
                // is empty.
                SendMessage(this.Handle, EM_SETCUEBANNER, ShowCueWhenFocused, text);
            }
        }

        /// <summary>
        /// Raises the event at the end of the handle creation.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // This runs after the base call so that the native control exists when the hint is
            // sent.
            UpdateCue();
        }
    }
}
