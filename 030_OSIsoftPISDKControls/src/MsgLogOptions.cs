/*
 * Loads the message-list options from Settings.Default into the controls on Load, checks the
 * update interval as it is edited, and assigns all four values back to Settings.Default when OK is
 * clicked. The internal read-only properties give the caller the current values of the controls.
 */
using System;
using System.Windows.Forms;

using PISDK;
using PISDKCommon;

using OSIsoft.PISDKControls.Properties;

namespace OSIsoft.PISDKControls
{
    internal partial class MsgLogOptions : Form
    {
        public MsgLogOptions()
        {
            InitializeComponent();
        }

        internal bool AutoUpdate
        {
            get { return this.autoUpdChk.Checked; }
        }

        internal int AutoUpdateRate
        {
            // Parses the text each time it is read, so text that is not an integer throws a
            // FormatException.
            get { return int.Parse(this.updateIntTxt.Text); }
        }

        internal string TimeFormatString
        {
            get { return this.timeFormatTxt.Text; }
        }

        internal bool UseTimeReceived
        {
            get { return this.ShowTimeCB.Checked; }
        }

        /// <summary>
        /// Stays false while Load fills the controls, because those assignments raise the change
        /// handlers before every value is in place.
        /// </summary>
        private bool isLoaded;

        private void MsgLogOptions_Load(object sender, EventArgs e)
        {
            this.autoUpdChk.Checked = Settings.Default.MSGLIST_AutoUpd;
            this.updateIntTxt.Text = "" + Settings.Default.MSGLIST_UpdateRate;
            this.timeFormatTxt.Text = Settings.Default.MSGLIST_TimeFormat;
            this.ShowTimeCB.Checked = Settings.Default.MSGLIST_UseTimeReceived;
            isLoaded = true;
        }

        private void autoUpdChk_CheckedChanged(object sender, EventArgs e)
        {
            okButton.Enabled = true;
            // Runs the interval check again, so the OK enabled just above is turned off if the
            // interval is invalid.
            updateIntTxt_TextChanged(sender, e);
        }

        private void updateIntTxt_TextChanged(object sender, EventArgs e)
        {
            if (isLoaded)
            {
                int updateInt = -1;
                bool intParsed = int.TryParse(this.updateIntTxt.Text, out updateInt);
                // Only a positive integer enables OK. "30" passes, while "0", "-5" or "abc"
                // disable OK and show the error.
                okButton.Enabled = intParsed && updateInt > 0;
                if (!okButton.Enabled)
                    errorProvider.SetError(updateIntTxt, "Update interval is invalid");
                else
                    errorProvider.SetError(updateIntTxt, "");
            }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            Settings.Default.MSGLIST_AutoUpd = this.autoUpdChk.Checked;
            Settings.Default.MSGLIST_UpdateRate = int.Parse(this.updateIntTxt.Text);
            Settings.Default.MSGLIST_TimeFormat = this.timeFormatTxt.Text;
            Settings.Default.MSGLIST_UseTimeReceived = this.ShowTimeCB.Checked;
        }

        private void logTimeCB_CheckedChanged(object sender, EventArgs e)
        {
            okButton.Enabled = true;
            updateIntTxt_TextChanged(sender, e);
        }
    }
}
