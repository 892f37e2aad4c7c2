/*
 * Drives the message log viewer's form. On load it restores the last filters and view options from
 * the user settings and records which columns are visible and how wide the filter group boxes are
 * relative to the form. Pressing Get stores the filters back into the settings and clears the list
 * and counters. It then parses the time range, asks msgLog2.List2 for the matching messages using
 * a new asynchronous status object, and hands the result to addMessagesToList. If the request
 * throws, the buttons and cursor are put back and nothing is listed.
 */
using System;
using System.Windows.Forms;
using PISDK;
using PISDKCommon;
using PITimeServer;

namespace OSIsoft.PISDKControls
{
    public sealed partial class MsgLogViewer
    {
        /// <summary>
        /// Restores the filters and view options last used (the user settings), and notes which
        /// columns are shown and how the two filter boxes share the width.
        /// </summary>
        private void MsgLogViewer_Load(object sender, EventArgs e)
        {
            Properties.Settings settings = Properties.Settings.Default;
            this.startTimeTxt.Text = settings.Msg_StartTime;
            this.endTimeTxt.Text = settings.Msg_EndTime;
            this.prgNameTxt.Text = settings.Msg_ProgName;
            this.messageTxt.Text = settings.Msg_Message;
            this.src1FilterTxt.Text = settings.Msg_Src1Filt;
            // A stored index outside the combo's range, such as -1 or an index from a longer list,
            // leaves the current selection alone.
            if (settings.Msg_Severity >= 0 && settings.Msg_Severity < this.severityCombo.Items.Count)
            {
                this.severityCombo.SelectedIndex = settings.Msg_Severity;
            }
            this.piTimeFormatStr = settings.MSGLIST_TimeFormat;
            this.useReceivedTime = settings.MSGLIST_UseTimeReceived;
            this.autoUpdate = settings.MSGLIST_AutoUpd;
            // The rate is in seconds and is raised to at least 1 before conversion to
            // milliseconds; a stored 0 or a negative rate gives 1000 ms.
            this.autoUpdTimer.Interval = Math.Max(1, settings.MSGLIST_UpdateRate) * 1000;

            // One flag per column in the complete list, hidden columns included, with each flag
            // recording that column's visibility.
            this.enabledColumns = new bool[this.MessageList.Columns.CompleteColumnList.Count];
            for (int i = 0; i < this.enabledColumns.Length; i++)
            {
                this.enabledColumns[i] = this.MessageList.Columns.CompleteColumnList[i].Visible;
            }
            // A zero width would make the ratios meaningless, so they are only taken when the form
            // has a width. For example, a 300-pixel group box on a 900-pixel form gives about
            // 0.333.
            if (this.Width > 0)
            {
                this.grpBox1SizeCoeff = this.timeGroupBox.Width / (float)this.Width;
                this.grpBox2SizeCoeff = this.FiltersGroupBox.Width / (float)this.Width;
            }
            this.abortTsButton.Enabled = false;
        }

        /// <summary>
        /// Fetches the messages of the PI SDK's message log between the start and end times that
        /// match the program, message and source filters and are as severe as the chosen severity
        /// or more, and lists them. The filters are kept as the user settings.
        /// </summary>
        private void GetEventsBtn_Click(object sender, EventArgs e)
        {
            // Auto update is stopped so the timer cannot start another fetch while this one runs.
            this.autoUpdTimer.Enabled = false;
            Properties.Settings settings = Properties.Settings.Default;
            settings.Msg_StartTime = this.startTimeTxt.Text;
            settings.Msg_EndTime = this.endTimeTxt.Text;
            settings.Msg_ProgName = this.prgNameTxt.Text;
            settings.Msg_Message = this.messageTxt.Text;
            settings.Msg_Src1Filt = this.src1FilterTxt.Text;
            settings.Msg_Severity = this.severityCombo.SelectedIndex;

            this.MessageList.Items.Clear();
            this.numMessagesInserted = 0;
            // Clears any abort requested during an earlier fetch.
            this.forceAbort = false;
            // The current cursor is remembered so it can be put back after the wait cursor.
            this.cursor = this.Cursor;
            this.refreshTSButton.Enabled = this.getMessagesTSButton.Enabled = false;
            this.abortTsButton.Enabled = true;

            try
            {
                PITimeFormat startTime = new PITimeFormatClass();
                PITimeFormat endTime = new PITimeFormatClass();
                // PITimeFormat parses the text typed by the user; input it cannot parse throws and
                // is handled by the catch below.
                startTime.InputString = this.startTimeTxt.Text;
                endTime.InputString = this.endTimeTxt.Text;
                this.StatusBarInfo.Text = string.Format(Properties.Resources.MSGLOG_RETRIEVING_MSGS, Environment.MachineName, startTime.InputString, endTime.InputString);
                this.Cursor = Cursors.WaitCursor;

                this.source1_Filter[this.msgLog2.MessageFilterNames.Source1_Filter].Value = this.src1FilterTxt.Text;
                // Combo index -1 (nothing chosen) means no severity filter; otherwise the index is
                // shifted by one, so index 0 becomes level 1. The combo's order must therefore
                // follow the enum's values from 1 up.
                pisdkSeverityLevel severity = this.severityCombo.SelectedIndex < 0 ? pisdkSeverityLevel.slNoSeverity : (pisdkSeverityLevel)(this.severityCombo.SelectedIndex + 1);
                // Each fetch gets a fresh status object, which is passed to List2.
                this.piAsynchStatus = new PIAsynchStatusClass();
                logMessages = this.msgLog2.List2(startTime.LocalDate, endTime.LocalDate, 0, this.prgNameTxt.Text, this.messageTxt.Text, -1,
                    severity, this.source1_Filter, this.piAsynchStatus, 0);
            }
            catch (Exception ex)
            {
                // Restores the buttons and cursor that were changed before the try, so the user
                // can try again.
                this.StatusBarInfo.Text = Properties.Resources.MSGLOG_ERR_GETFAIL + " " + ex.Message;
                this.refreshTSButton.Enabled = this.getMessagesTSButton.Enabled = true;
                this.abortTsButton.Enabled = false;
                this.Cursor = this.cursor;
                return;
            }

            this.addMessagesToList();
            // The empty-result text replaces the status text only when no row was inserted.
            if (this.numMessagesInserted == 0)
            {
                this.StatusBarInfo.Text = Properties.Resources.MSG_NO_MESSSAGES;
            }
        }
    }
}
