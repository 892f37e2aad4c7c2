/*
 * Tool window that holds a PIServersList and acts as a drop-down list. The owner assigns
 * ServersList, which adds the list to this form; Load then refreshes the list, sizes the window
 * and sorts it alphabetically. In single-select mode the buttons are hidden, the list fills the
 * form and losing focus cancels. In multi-select mode OK and Cancel are shown. Both buttons and
 * selectionComplete set DialogResult, tell the list whether the choice was cancelled through
 * updateSrvListOnClose, and hide the form rather than close it.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// A form to hold the PIServersList and simmulate a drop-down list from a button on the 
    /// the Server Properties
    /// </summary>
    internal class ServersDropDown : System.Windows.Forms.Form
    {
        /// <summary>
        /// At most 50 rows count toward the window height.
        /// </summary>
        private const int MAX_LIST_ITEMS = 50;
        /// <summary>
        /// Lists shorter than this get extra height.
        /// </summary>
        private const int NUM_ITEMS_TO_RESIZE = 6;
        /// <summary>
        /// Number of extra pixels added to short lists.
        /// </summary>
        private const int RESIZE_ITEM_CNT = 6;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStripMenuItem testMenuItemT;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;
       
        private bool multiSelect = false;
        private bool ignoreLeave = false;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServersDropDown));
            this.testMenuItemT = new System.Windows.Forms.ToolStripMenuItem();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // testMenuItemT
            // 
            this.testMenuItemT.Name = "testMenuItemT";
            resources.ApplyResources(this.testMenuItemT, "testMenuItemT");
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.AutoEllipsis = true;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.AutoEllipsis = true;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // ServersDropDown
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ControlBox = false;
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ServersDropDown";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Deactivate += new System.EventHandler(this.ServersDropDown_Deactivate);
            this.Load += new System.EventHandler(this.ServersDropDown_Load);
            this.VisibleChanged += new System.EventHandler(this.ServersDropDown_VisibleChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private PIServersList serversList;

        /// <summary>
        /// Constructor
        /// </summary>
        public ServersDropDown()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets/Sets PIServersList property.
        /// </summary>
        [DefaultValue(null), Description("PIServersList")]
        internal PIServersList ServersList
        {
            get
            {
                if (this.IsDisposed) throw new ObjectDisposedException(this.Name);
                return serversList;
            }
            set
            {
                // Must be assigned before the form loads or is shown, since Load, resizeList and
                // both buttons use the list.
                serversList = value;

                SuspendLayout();
                serversList.myOwnerForm = this;  
                serversList.Visible = true;
                Controls.Add(serversList);
                ResumeLayout();
            }
        }

        /// <summary>
        /// Enable multi-select
        /// </summary>
        [DefaultValue(null), Description("PIServersList")]
        internal bool MultiSelect
        {
            get 
            {
                if (this.IsDisposed) throw new ObjectDisposedException(this.Name);
                // The getter refreshes the cached flag from the list; it is false when there is no
                // list.
                multiSelect = (this.serversList != null) ? this.serversList.MultiSelect : false; 
                return multiSelect;
            }
            set
            {
                multiSelect = value;
                if (this.serversList != null)
                    this.serversList.MultiSelect  = value;
            }
        }
        /// <summary>
        /// Logic called as a result of the user's selection
        /// </summary>
        /// <param name="lvItem">The ServersList item the user clicked on</param>
        /// <param name="status">Remove, Select = 0 or Add</param>
        internal void selectionComplete(ListViewItem lvItem, int status)
        {
            // A non-negative status accepts the choice; a negative one cancels it.
            if (status >= 0)
                okButton_Click(this, new EventArgs());
            else
                cancelButton_Click(this, new EventArgs());
        }

        private void ServersDropDown_Load(object sender, EventArgs e)
        {

            try
            {
                if (this.serversList != null)
                {
                    // The list is refreshed before sizing, so ItemCount reflects the current
                    // servers.
                    this.serversList.mnuItemRefresh_Click(this, new EventArgs());
                    resizeList();
                    this.serversList.SortMode = PIServerPickList.SrvSortMode.Alpha;
                    this.serversList.SortDirection = PIServerPickList.SrvSortDirection.Ascending;
               }
            }
            catch (Exception)
            {
      
            }
        }

        private void ServersDropDown_Deactivate(object sender, EventArgs e)
        {
            // In single-select mode, clicking elsewhere cancels, as closing a drop-down would; it
            // does not while ignoreLeave is true.
            if (!this.MultiSelect && this.Visible && !this.ignoreLeave)
                this.cancelButton_Click(sender, e);
        }

        internal void okButton_Click(object sender, EventArgs e)
        {

            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            // false keeps the selection; hiding lets the owner read the result and reuse the form.
            this.serversList.updateSrvListOnClose(false);
            this.Hide();

        }

        internal void cancelButton_Click(object sender, EventArgs e)
        {

            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.serversList.updateSrvListOnClose(true);
            this.Hide();
        }

        private void ServersDropDown_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
                resizeList();
        }

        private void resizeList()
        {  
  
            this.serversList.Width = this.Width - 1;
            this.serversList.Left = this.serversList.Top = 0;

            okButton.Visible = cancelButton.Visible = this.MultiSelect;

            if (this.MultiSelect)
            {
                // OK sits 10 pixels to the left of Cancel.
                okButton.Left = cancelButton.Left - okButton.Width - 10;
            }

            int maxItems = this.serversList.ItemCount;

            if (maxItems > MAX_LIST_ITEMS)
                maxItems = MAX_LIST_ITEMS;

            if (this.MultiSelect)
            {
                this.serversList.Dock = DockStyle.None;            

                // Rows times (ItemHeight+3) plus the button height plus 2. With ItemHeight 16 and
                // 4 items this is 76 plus the button height plus 2; since 4 is under 6, (6-4)+1 =
                // 3 more is added.
                this.Height = maxItems * (this.serversList.ItemHeight+3) + this.okButton.Height+2;

                if (maxItems < NUM_ITEMS_TO_RESIZE)
                    this.Height += (RESIZE_ITEM_CNT - maxItems)+1;              

                this.serversList.Height = this.okButton.Top - 1;
                this.serversList.Anchor = AnchorStyles.None;
            }
            else
            {
                // Example with ItemHeight 16: 2 items give 38, +6 for fewer than 6 items, +3 for
                // fewer than 3, totalling 47; a single item gives 19+6+3+1 = 29.
                this.Height = maxItems * (this.serversList.ItemHeight+3);
                if (maxItems < NUM_ITEMS_TO_RESIZE)
                    this.Height += RESIZE_ITEM_CNT;
                if (maxItems < 3)
                    this.Height += 3;
                if (maxItems == 1)
                    this.Height += 1;
                

                this.serversList.Anchor = AnchorStyles.None;
                this.serversList.Dock = DockStyle.Fill;
            }
        }
    }
}
