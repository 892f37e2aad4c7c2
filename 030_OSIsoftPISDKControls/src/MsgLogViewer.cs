/******************************** MODULE HEADER ******************************
* DESCRIPTION:  UserControl for retreiving and displaying Message Logs
******************************************************************************/
#region using declarations

using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using PISDK;
using PISDKCommon;
using PITimeServer;

#endregion using declarations


namespace OSIsoft.PISDKControls
{
    /// <summary>Provides the ability to view the PI Message Log and edit options such as filter settings.</summary>
    /// <remarks>
    ///   <para>Use the <b>severity</b> level to filter the messages. There are 5 severity
    ///     levels, ranging from the least severe (0), to the most severe (4). </para>
    ///   <para>When your selection of filter options is complete, click <b>Create
    ///     List</b>. The <b>PI Message Log Viewer</b> window displays the selected messages
    ///     in the main window. The messages are sorted into columns: Time, Message
    ///     text, Severity, Program name, ID, and Priority. </para>
    /// </remarks>
    /// <platform>OS = Windows NT 4.x or later. </platform>
    public sealed partial class MsgLogViewer : UserControl
    {
        #region Ctors and Dtors

        /// <overloads>Constructs a MsgLogViewer object.</overloads>
        /// <summary>Initializes a new instance of the MsgLogViewer class.</summary>
        /// <seealso cref="System.Windows.Forms.UserControl"></seealso>
        public MsgLogViewer()
        {
            //  Needed for Win Form Designer support
            InitializeComponent();

            // PISDK instances
            piSDK = new PISDK.PISDK();
            // The MessageLog2 cast is needed for MessageFilterNames, which is used for the source
            // filter below.
            msgLog2 = (PISDK.MessageLog2)this.piSDK.MessageLog;

            this.source1_Filter = new NamedValues();
            // The COM Add call takes its value by ref, so the text is boxed into a local first.
            // The filter is seeded with whatever the text box holds at construction.
            object val = this.src1FilterTxt.Text;
            this.source1_Filter.Add(this.msgLog2.MessageFilterNames.Source1_Filter, ref val);

            // setup the help file
            f1HelpProvider.HelpNamespace = Utility.getHelpFile(); // get correct help file
        }

        #endregion Ctors and Dtors


        #region Instance Fields

        const int MAXUPDATECNT = 250;


        /// <summary>
        /// time format string
        /// </summary>
        string piTimeFormatStr = ""; // default time format

        /// <summary>
        /// 'this' instance to MessageLog2
        /// </summary>
        private PISDK.MessageLog2 msgLog2;

        /// <summary>
        /// 'this' instance of PISDK
        /// </summary>
        private PISDK.PISDK piSDK;

        /// <summary>
        /// control's auto-update option
        /// </summary>
        private bool autoUpdate = false;

        /// <summary>
        /// instance of filter to source1
        /// </summary>
        private NamedValues source1_Filter;

        /// <summary>
        /// last column index sorted
        /// </summary>
        private int lastSortColumnIdx;

        private PISDKCommon.PIAsynchStatus piAsynchStatus;
        /// <summary>
        /// fetched LogMessage2's
        /// </summary>
        internal static PISDK.LogMessagesEx logMessages;
        /// <summary>
        /// state of asynchronous call
        /// </summary>
        private PISDKCommon.CallStatusConstants asynCallStat;

        /// <summary>
        /// number of messages added to the list view
        /// </summary>
        private int numMessagesInserted = 0;

        /// <summary>
        /// cursor before retrieving messages
        /// </summary>
        private Cursor cursor;

        /// <summary>
        /// indicates whether abort button was clicked or not
        /// </summary>
        private bool forceAbort = false;

        /// <summary>
        /// which columns are enabled columns array
        /// </summary>
        private bool[] enabledColumns;

        /// <summary>
        /// grpBox1 size coefficient
        /// </summary>
        private float grpBox1SizeCoeff;

        /// <summary>
        /// grpBox2 size coefficient
        /// </summary>
        private float grpBox2SizeCoeff;

        /// <summary>
        /// use time extracted from message or time that the pi event was rx-ed
        /// </summary>
        private bool useReceivedTime = false;

        #endregion Instance Fields

        #region Common Methods

        /// <summary>
        /// handled the asynch status chnage event
        /// </summary>
        /// <param name="csc">new call state</param>
        private void asyncStatusChangeHandler(PISDKCommon.CallStatusConstants csc)
        {
            // Stores the latest state reported by the asynchronous call.
            this.asynCallStat = csc;

        }

        /// <summary>
        /// abort control operation
        /// </summary>
        private void abortTsButton_Click(object sender, System.EventArgs e)
        {
            // disable the abort button
            this.abortTsButton.Enabled = false;

            // Cancel is only tried in states where a call may still be running. Its exceptions are
            // swallowed so the rest of the abort still restores the UI.
            if (this.piAsynchStatus.Status == PISDKCommon.CallStatusConstants.csInProgress
                || this.piAsynchStatus.Status == PISDKCommon.CallStatusConstants.csInitial
                || this.piAsynchStatus.Status == PISDKCommon.CallStatusConstants.csCancelPending)
            {
                try
                {
                    this.piAsynchStatus.Cancel();
                }
                catch (Exception) { }
            }

            // if we have some messages, just stop processing
            if (logMessages != null && logMessages.Count > this.MessageList.Items.Count)
            {
                this.forceAbort = true;
            }

            // Aborting a fetch does not stop auto-update. The timer is re-armed for the next
            // cycle.
            if (autoUpdate)
            {
                this.autoUpdTimer.Enabled = true;
            }

            // Only replaces the wait cursor. Any other cursor the user sees is left alone.
            if (this.Cursor == Cursors.WaitCursor)
            {
                this.Cursor = this.cursor;
            }
        }

        /// <summary>
        /// add retrieved messages to the list view
        /// </summary>
        private void addMessagesToList()
        {
            bool allOK = true;
            // indicate that we need to define whether to increment forward or backward
            bool decrementIncr = true;

            Cursor oldCursor = null;

            // check if we have been cancelled
            if ((this.piAsynchStatus != null && this.forceAbort)
                || this.piAsynchStatus.Status == PISDKCommon.CallStatusConstants.csCancelComplete
                || this.piAsynchStatus.Status == PISDKCommon.CallStatusConstants.csFailedToComplete
                || this.piAsynchStatus.Status == PISDKCommon.CallStatusConstants.csComplete
                || this.piAsynchStatus.Status == PISDKCommon.CallStatusConstants.csCompleteWithErrors)
            {
                // Both the refresh and get buttons are re-enabled together once the call can no
                // longer add rows.
                this.refreshTSButton.Enabled = this.getMessagesTSButton.Enabled = true;

                if (this.forceAbort)
                {
                    this.MessageList.EndUpdate();
                    this.forceAbort = false;
                    this.abortTsButton.Enabled = false;
                    return; // exit if we have been aborted
                }
            }

            // The failure flag is tested as a bit mask. Rows are inserted unless the asynchronous
            // call failed to complete.
            if (this.piAsynchStatus != null
                && (this.piAsynchStatus.Status & PISDKCommon.CallStatusConstants.csFailedToComplete) == 0)
            {
                // Only messages beyond those already inserted are added. An empty or null
                // collection adds nothing.
                if (logMessages != null && logMessages.Count > numMessagesInserted)
                {
                    // Updates are suspended only for the first batch of a fetch. The EndUpdate
                    // below runs only when rows were added.
                    if (this.numMessagesInserted == 0)
                    {
                        this.MessageList.BeginUpdate();
                    }

                    // show that we are inserting
                    this.Cursor = Cursors.WaitCursor;

                    int addCnt = 0;

                    string[] rowItems = new string[this.enabledColumns.GetLength(0)];
                    PITimeFormat PITimeFmt = new PITimeFormat();
                    PITimeFmt.FormatString = this.piTimeFormatStr;

                    try
                    {
                        // Walks the fetched collection from the last message to the first. The
                        // collection is indexed from 1, and each later call picks up after the
                        // rows already inserted. Example: Count 10 with 0 inserted gives idx 10
                        // for j=1 and idx 1 for j=10; with 4 already inserted it resumes at j=5,
                        // which is idx 6.
                        for (int j = numMessagesInserted + 1; j <= logMessages.Count; j++)
                        {
                            // Set by the abort button. That click can only run during the DoEvents
                            // calls below, so the flag is checked on every pass.
                            if (forceAbort)
                            {
                                break;
                            }

                            // pause every 50 for bulk updates
                            if (j % 50 == 0)
                            {
                                // With more than 600 messages, the list is redrawn once at row 200
                                // so rows appear before the whole batch is in. The update is then
                                // suspended again, which keeps the EndUpdate after the loop
                                // paired.
                                if (j == 200 && logMessages.Count > 600)
                                {
                                    // this gives a visual cue to the user that we are 'processing'
                                    this.MessageList.EndUpdate();
                                    System.Windows.Forms.Application.DoEvents();
                                    this.MessageList.BeginUpdate();
                                }

                                System.Windows.Forms.Application.DoEvents();
                            }

                            int idx;
                            // if incrementing down.
                            if (decrementIncr)
                            {
                                idx = logMessages.Count - j + 1;
                            }
                            else
                            {
                                idx = j;
                            }

                            // get the log message
                            LogMessage2 lm = logMessages[idx];

                            // set severity to a string
                            string sev = lm.Severity.ToString().Substring(2);

                            if (lm.Severity == pisdkSeverityLevel.slNoSeverity)
                            {
                                sev = Properties.Resources.MSGLOG_SEVERITY_NONE;
                            }

                            // format the time
                            // check if we should use received time instead
                            if (useReceivedTime)
                            {
                                PITimeFmt.LocalDate = lm.LogTime;
                            }
                            else
                            {
                                PITimeFmt.UTCSeconds = lm.LoggedPITime.UTCSeconds;
                            }
                            // reset the row text array
                            int rowItemsIdx = 0;
                            // The column order below must match enabledColumns and the header
                            // order: Time, ID, Severity, Message, Program, Priority, Source1,
                            // Source2, PID, Category, ProcessHost, ProcessOSUser, ProcessPIUser,
                            // OriginatingHost, OriginatingOSUser, OriginatingPIUser. A disabled
                            // column still gets an empty string, so sub-item x always lines up
                            // with column x. Export and sort rely on that.
                            int colIdx = 0;

                            // Time
                            if (this.enabledColumns[colIdx++])
                            {
                                rowItems[rowItemsIdx++] = PITimeFmt.OutputString;
                            }
                            else
                            {
                                rowItems[rowItemsIdx++] = "";
                            }

                            // ID
                            if (this.enabledColumns[colIdx++])
                            {
                                rowItems[rowItemsIdx++] = lm.ID.ToString();
                            }
                            else
                            {
                                rowItems[rowItemsIdx++] = "";
                            }

                            // Severity
                            if (this.enabledColumns[colIdx++])
                            {
                                rowItems[rowItemsIdx++] = sev; 
                            }
                            else
                            {
                                rowItems[rowItemsIdx++] = ""; 
                            }

                            // Message
                            if (this.enabledColumns[colIdx++] 
                                    && !string.IsNullOrEmpty( lm.message) )
                            {
                                // CRLF becomes " ," and any remaining bare LF becomes a space, so
                                // each message stays on one list row.
                                string temp = lm.message.Replace("\r\n", " ,");
                                temp = temp.Replace('\n', ' ');
                                rowItems[rowItemsIdx++] = temp;
                            }
                            else
                            {
                                rowItems[rowItemsIdx++] = "";
                            }

                            // Program
                            if (this.enabledColumns[colIdx++])
                            {
                                rowItems[rowItemsIdx++] = lm.ProgramName;
                            }
                            else
                            {
                                rowItems[rowItemsIdx++] = ""; ;
                            }

                            // Priority
                            if (this.enabledColumns[colIdx++])
                            {
                                rowItems[rowItemsIdx++] = lm.Priority.ToString();
                            }
                            else
                            {
                                rowItems[rowItemsIdx++] = ""; ;
                            }

                            // Source 1
                            if (this.enabledColumns[colIdx++])
                            {
                                rowItems[rowItemsIdx++] = lm.Source1;
                            }
                            else
                            {
                                rowItems[rowItemsIdx++] = "";
                            }

                            // Source 2
                            if (this.enabledColumns[colIdx++])
                            {
                                rowItems[rowItemsIdx++] = lm.Source2;
                            }
                            else
                            {
                                rowItems[rowItemsIdx++] = "";
                            }

                            // PID
                            if (this.enabledColumns[colIdx++])
                            {
                                rowItems[rowItemsIdx++] = lm.PID.ToString();
                            }
                            else
                            {
                                rowItems[rowItemsIdx++] = ""; ;
                            }

                            // Category
                            if (this.enabledColumns[colIdx++])
                            {
                                rowItems[rowItemsIdx++] = lm.Category;
                            }
                            else
                            {
                                rowItems[rowItemsIdx++] = ""; ;
                            }

                            // ProcessHost
                            if (this.enabledColumns[colIdx++])
                            {
                                rowItems[rowItemsIdx++] = lm.ProcessHost;
                            }
                            else
                            {
                                rowItems[rowItemsIdx++] = ""; ;
                            }

                            // ProcessOSUser
                            if (this.enabledColumns[colIdx++])
                            {
                                rowItems[rowItemsIdx++] = lm.ProcessOSUser;
                            }
                            else
                            {
                                rowItems[rowItemsIdx++] = ""; ;
                            }

                            // ProcessPIUser
                            if (this.enabledColumns[colIdx++])
                            {
                                rowItems[rowItemsIdx++] = lm.ProcessPIUser;
                            }
                            else
                            {
                                rowItems[rowItemsIdx++] = ""; ;
                            }

                            // OriginatingHost
                            if (this.enabledColumns[colIdx++])
                            {
                                rowItems[rowItemsIdx++] = lm.OriginatingHost;
                            }
                            else
                            {
                                rowItems[rowItemsIdx++] = ""; ;
                            }

                            // OriginatingOSUser
                            if (this.enabledColumns[colIdx++])
                            {
                                rowItems[rowItemsIdx++] = lm.OriginatingOSUser;
                            }
                            else
                            {
                                rowItems[rowItemsIdx++] = ""; ;
                            }

                            // OriginatingPIUser
                            if (this.enabledColumns[colIdx++])
                            {
                                rowItems[rowItemsIdx++] = lm.OriginatingPIUser;
                            }
                            else
                            {
                                rowItems[rowItemsIdx++] = ""; ;
                            }
                            
                            // The loop counter j is passed as the item's image index.
                            ListViewItem lvItem = new ListViewItem(rowItems, j);

                            this.MessageList.Items.Add(lvItem);
                            ++addCnt;
                            ++numMessagesInserted;

                        } // for

                    } // try

                    catch (Exception exc)
                    {
                        // An exception stops the insert and its text replaces the status line.
                        // allOK then suppresses the "retrieved" count below.
                        this.StatusBarInfo.Text = exc.Message;
                        allOK = false;
                    }

                    // update the rows if we added any
                    if (addCnt > 0)
                    {
                        this.MessageList.EndUpdate();
                    }

                    // switch it back if we tweaked it
                    if (oldCursor != null)
                    {
                        this.Cursor = oldCursor;
                    }
                }

                // we are done
                this.refreshTSButton.Enabled = true;
                // Restores the cursor saved before the fetch, whether or not rows were added.
                this.Cursor = this.cursor;
                this.abortTsButton.Enabled = false;

                if (allOK)
                {
                    this.StatusBarInfo.Text = string.Format(Properties.Resources.MSG_RETRIEVED, numMessagesInserted.ToString());
                }
            } // if end

            // restart the timer if we are doing an auto-update
            if (autoUpdate && this.refreshTSButton.Enabled)
            {
                this.autoUpdTimer.Enabled = true;
            }
        }

		/// <summary>
		/// handle key presses for the messages list
		/// </summary>
		private void MessageList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter in any filter box, or in the list, starts a fetch. The designer wires several
			// text boxes to this handler.
			if (e.KeyCode.Equals(Keys.Return))
			{
				this.GetEventsBtn_Click(sender, e);
			}
		}

        private void clearAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.MessageList.Items.Clear();
        }

        private void exportTSButton_Click(object sender, EventArgs e)
        {
            // create a dialog to give user the option to save to a file
            // change the name to reflect the monitor file name
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.InitialDirectory = Environment.SpecialFolder.Personal.ToString();
            saveFileDialog.FileName = "Messages.csv";
            saveFileDialog.Filter = "csv files(*.csv)|*.csv|Text files (*.txt)|*.txt";
            // Show the modal dialog
            DialogResult doneOK = saveFileDialog.ShowDialog(this);
            // Yes is accepted as well as OK as a confirmation.
            if (doneOK == DialogResult.OK || doneOK == DialogResult.Yes)
            {
                try
                {
                    System.IO.StreamWriter outFile = System.IO.File.CreateText(saveFileDialog.FileName);

                    // do header one
                    string columnHeader = "";
                    for (int x = 0; x < this.enabledColumns.Length; x++)
                    {
                        if (this.enabledColumns[x])
                        {
                            // add comma between enabled cols
                            if (!string.IsNullOrEmpty(columnHeader))
                            {
                                columnHeader += ", " + this.MessageList.Columns[x].Text;
                            }
                            // none before
                            else
                            {
                                columnHeader = this.MessageList.Columns[x].Text;
                            }
                        }
                    }
                    outFile.WriteLine(columnHeader);

                    int i = 0;
                    while (i < this.MessageList.Items.Count)
                    {
                        ListViewItem lvItem  = this.MessageList.Items[i++];
                        string data = ""; ;
                        for (int x = 0; x < this.enabledColumns.Length; x++)
                        {
                            if (this.enabledColumns[x])
                            {
                                // add comma between enabled cols
                                if (!string.IsNullOrEmpty(data))
                                {
                                    data += " ,";
                                }
                                // Commas inside a value become semicolons, so they are not read as
                                // field separators in the CSV.
                                data += lvItem.SubItems[x].Text.Replace(',',';');
                            }
                        }

                        outFile.WriteLine(data); 
                    }
                    //close the file
                    outFile.Flush();
                    outFile.Close();

                }
                catch (Exception ex)
                {
                    MessageBox.Show("Failed to create the file: " + ex.Message);
                } 
            }
        }

        private void msgListItem_Copy_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();

            // for all selected items
            for (int i = 0; i < this.MessageList.SelectedItems.Count; i++)
            {
                // for all sub items
                string rowData = "";
                // Copies every sub-item of the row, including the empty strings held for hidden
                // columns.
                foreach (ListViewItem.ListViewSubItem subItem in this.MessageList.SelectedItems[i].SubItems)
                {
                    // add comma between sub items
                    if (string.IsNullOrEmpty(rowData))
                    {
                        rowData = subItem.Text;
                    }
                    else
                    {
                        rowData += ", " + subItem.Text;
                    }
                }
                // add row to string builder
                sb.AppendLine(rowData);
            }

            string text = sb.ToString();
            // Clipboard.SetText throws on an empty string, so nothing is copied when no rows are
            // selected.
            if (!string.IsNullOrEmpty(text))
            {
                Clipboard.SetText(text);
            }
        }

        private void msgListContextMenu_Opening(object sender, CancelEventArgs e)
        {
            // if we have a selection, enable the copy menu
            if (MessageList.SelectedItems != null && MessageList.SelectedItems.Count > 0)
            {
                this.msgListItem_Copy.Enabled = true;
            }
            else
            {
                this.msgListItem_Copy.Enabled = false;
            }

            // if we have list items, enable clear all
            this.clearAllToolStripMenuItem.Enabled = MessageList.Items.Count > 0
;        }

        #endregion Common Methods

        #region Event Handlers

        private void MessageList_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Set the ListViewItemSorter property to a new ListViewItemComparer
            // object. Setting this property immediately sorts the
            // ListView using the ListViewItemComparer object.

            //first see if this item is visible, need to skip cols that are not visible
            //in the mapping of the columns col
            int msgListIdx =  GetTrueColumnIndex(this.MessageList.Columns, e.Column);

            // get the complete list and find the associated index and the visible flag
            ColumnHeaderEx col = this.MessageList.Columns.CompleteColumnList[msgListIdx];

            // only if it is visible should we sort it
            if (col.Visible)
            {
                // if this is the first time to sort set to a new comparer
                if (this.MessageList.ListViewItemSorter == null)
                {
                    this.MessageList.ListViewItemSorter = new ListViewColumnSorter();
                }

                // The sorter stores the visible column index. Clicking the same column again flips
                // the order; a new column starts ascending.
                if (e.Column == ((ListViewColumnSorter)this.MessageList.ListViewItemSorter).SortColumn)
                { // Reverse the current sort direction for this column.
                    if (((ListViewColumnSorter)this.MessageList.ListViewItemSorter).Order == SortOrder.Ascending)
                    {
                        ((ListViewColumnSorter)this.MessageList.ListViewItemSorter).Order = SortOrder.Descending;
                    }
                    else
                    {
                        ((ListViewColumnSorter)this.MessageList.ListViewItemSorter).Order = SortOrder.Ascending;
                    }
                }
                else
                {
                    // Set the column number that is to be sorted; default to ascending.
                    ((ListViewColumnSorter)this.MessageList.ListViewItemSorter).SortColumn = e.Column;
                    ((ListViewColumnSorter)this.MessageList.ListViewItemSorter).Order = SortOrder.Ascending;
                }

                // Perform the sort with these new sort options.
                this.MessageList.Sort();
            }
        }


        private void optionsTSButton_Click(object sender, EventArgs e)
        {
            MsgLogOptions dlg = new MsgLogOptions();
            dlg.StartPosition = FormStartPosition.CenterParent;
            if (DialogResult.OK == dlg.ShowDialog(this))
            {
                this.piTimeFormatStr = dlg.TimeFormatString;

                // stop the existing timer and restart with new rate
                this.autoUpdTimer.Enabled = false;
                this.autoUpdate = dlg.AutoUpdate;
                // The dialog rate is in seconds. Example: 10 gives a 10000 ms interval.
                this.autoUpdTimer.Interval = dlg.AutoUpdateRate * 1000; // secs to ms

                // start the timer now
                if (this.autoUpdate)
                {
                    // Starts the timer only if no fetch is in progress (refresh enabled) or
                    // nothing has been fetched yet.
                    if (this.refreshTSButton.Enabled || this.MessageList.Items.Count == 0)
                    {
                        this.autoUpdTimer.Enabled = true;
                    }
                }

                this.useReceivedTime = dlg.UseTimeReceived;
               
            }//if OK
        }

        /// <summary>
        /// Group box widths track the control width by fixed ratios. Example: Width 800 with a
        /// coefficient of 0.4 gives 320. The filter box is then placed 4 pixels right of the time
        /// box.
        /// </summary>
        private void MsgLogViewer_Resize(object sender, EventArgs e)
        {
            // grp box 2
            this.FiltersGroupBox.Width = (int)(this.Width * this.grpBox2SizeCoeff + 2.0F);

            // grp box 1
            this.timeGroupBox.Width = (int)(this.Width * this.grpBox1SizeCoeff);

            this.FiltersGroupBox.Left = this.timeGroupBox.Left + this.timeGroupBox.Width + 4;

        }

        #endregion Event Handlers

        #region Misc Methods
        /// <summary>
        /// This method gets the true Index (taking into account the user's show/hide columns)
        /// of the columns index.  
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="colIdx"></param>
        /// <returns></returns>
        private int GetTrueColumnIndex(ColumnHeaderCollectionEx columns, int colIdx)
        {
            // Returns the position in the complete header list of the colIdx-th visible header.
            // Example: with the first two headers hidden, colIdx 0 returns 2. If fewer headers are
            // visible than asked for, the list count is returned.
            int visibleCnt = 0;

            //  Get the index into the complete list of headers for the 
            //  column index that was sent from the list's visible header selections.
            //  This is needed since the user may select to hide some columns, 
            //  and the last column sorted will point to an index possibly outside
            //  the visible columns.  Example, the 4th column in the list view is column 
            //  number '4', however, if the are 3 hidden columns and only one visible then
            //  the 4th column is really the 7th header column.
            int answer = 0;
            for (; answer < columns.CompleteColumnList.Count; answer++)
            {
                // count the visible ones
                if (columns.CompleteColumnList[answer].Visible)
                {
                    ++visibleCnt;
                }

                // if we have our answer, break out
                if ((visibleCnt - 1) >= colIdx)
                {
                    break;
                }
            }

            // return the answer
            return answer;
        }
        #endregion Misc Methods

        #region StatusStrip methods

        private void StatusBarInfo_MouseDown(object sender, MouseEventArgs e)
        {
            // checkto see if we have text and we are right mouse clicking
            if (e.Button == System.Windows.Forms.MouseButtons.Right
                && !string.IsNullOrEmpty(this.StatusBarInfo.Text))
            {
                // show menu
                this.contextMenuStrip1.Show(this.statusStrip1, e.Location);
            }
        }

        private void copyErrorStringToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // place the status bar info onto the clipboard
            Clipboard.SetText(this.StatusBarInfo.Text);
        }

        #endregion  StatusStrip methods

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if disposing</param>
        /// <exclude></exclude>
        protected override void Dispose(bool disposing)
        {
            // save the col settings
            System.Collections.Specialized.StringCollection sizeCol = new System.Collections.Specialized.StringCollection();
            int i = 0;
            // Widths are saved only for visible headers, looked up by header text, in display
            // order. Settings are saved before the components are disposed.
            foreach (ColumnHeaderEx header in this.MessageList.Columns)
            {
                if (header.Visible)
                {
                    // add visible ones
                    sizeCol.Add(this.MessageList.Columns[header.Text].Width.ToString());
                    ++i;
                }
            }
            Properties.Settings.Default.MSGLIST_ColSizes = sizeCol;

            // save the settings
            Properties.Settings.Default.Save();
            
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Dispose
    }//MsgLogViewer
}
