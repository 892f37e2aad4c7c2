/*
 * Lets a user pick event logs from a checked list and returns the choice as lowercase log names.
 * The Load handler fills the list once from the machine's logs, checks any log found in
 * selectedLogs, and falls back to a default when nothing is checked. The OK handler maps the
 * checked display names back to log names. The SelectedLogs getter runs both handlers itself, so
 * it returns the current checks even if the dialog was never shown.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections;

namespace OSISoft.PISDKDiagnostics
{
    public class EventLogSettings : Form
    {
        #region Form Designer
        private System.ComponentModel.IContainer components;
        private CheckedListBox checkedListBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;

        // Dispose is required by the class so have to keep it.
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Component management section (managed by Designer only)

        private void InitializeComponent() 
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventLogSettings));
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // checkedListBox1
            // 
            resources.ApplyResources(this.checkedListBox1, "checkedListBox1");
            this.checkedListBox1.CheckOnClick = true;
            this.checkedListBox1.FormattingEnabled = true;
            this.checkedListBox1.MinimumSize = new System.Drawing.Size(214, 49);
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBox1_ItemCheck);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // EventLogSettings
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.checkedListBox1);
            this.Name = "EventLogSettings";
            this.Load += new System.EventHandler(this.EventLogSettings_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Holds lowercase log names. It is compared in lowercase form, so names passed to the
        /// setter must be lowercase to pre-check an entry.
        /// </summary>
        string[] selectedLogs = new string[0];

        public EventLogSettings()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Get/Set Selected List of logs
        /// Raises exception if the form has been disposed
        /// </summary>
        public string[] SelectedLogs
        {
            get
            {
                if (this.IsDisposed)
                    throw new ObjectDisposedException(this.Name);
                // If the dialog was never shown, Load fills the list here. Once the list is
                // filled, Load returns early and keeps the user's checks. The OK handler then
                // rebuilds selectedLogs from the checks and sets DialogResult to OK, so a value
                // set after initialization is replaced.
                EventLogSettings_Load(this, null);
                okButton_Click(this, null);
                return selectedLogs;
            }
            set
            {
                if (this.IsDisposed)
                    throw new ObjectDisposedException(this.Name);
                selectedLogs = value;
            }
        }

        #region Form Event Handlers
        private void EventLogSettings_Load(object sender, EventArgs e)
        {
            // OK is disabled on every load. The ItemCheck handler enables it only after
            // isInitialized is set, so checks placed below by code do not count as a change.
            okButton.Enabled = false;
            if (isInitialized)
                return;

            if (evtLogs == null)
                evtLogs = EventLog.GetEventLogs();

            ArrayList selectedstr = new ArrayList(selectedLogs);

            int defaultIndex = -1;
            int ndx;
            foreach (EventLog log in evtLogs)
            {
                try
                {
                    ndx = checkedListBox1.Items.Add(log.LogDisplayName);
                    // The log name is lowercased before the lookup, so a selected "application"
                    // checks the Application log. Logs whose properties throw are skipped by the
                    // catch.
                    if (selectedstr.Contains(log.Log.ToLowerInvariant()))
                        checkedListBox1.SetItemChecked(ndx, true);

                    if ((defaultIndex < 0) && (log.Log.CompareTo("Application") == 0))
                        defaultIndex = ndx;
                }
                catch (Exception)
                {
                }
            }

            // With nothing checked, the first log named Application becomes the default; if none
            // is found, the item at index 1 is checked.
            if (checkedListBox1.CheckedItems.Count == 0)
            {
                if (defaultIndex < 0)
                    defaultIndex = 1;
                checkedListBox1.SetItemChecked(defaultIndex, true);
            }

            isInitialized = true;
        }

        private void checkedListBox1_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (isInitialized)
            {
                okButton.Enabled = true;
            }
        }
        #endregion

        bool isInitialized = false;
        EventLog[] evtLogs;

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Results follow the list order and are the lowercased log names of the checked
            // items.
            this.selectedLogs = new string[checkedListBox1.CheckedItems.Count];
            for (int i = 0; i < checkedListBox1.CheckedItems.Count; i++)
            {
                string l = (string)checkedListBox1.CheckedItems[i];
                // Maps the display name back to its log name. If no log matches, the display name
                // itself is lowercased and stored.
                foreach (EventLog log in evtLogs)
                {
                    try
                    {
                        if (log.LogDisplayName == l)
                        {
                            l = log.Log;
                            break;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                selectedLogs[i] = (string)l.ToLowerInvariant();
            }
            this.DialogResult = DialogResult.OK;

        }




    }
}
