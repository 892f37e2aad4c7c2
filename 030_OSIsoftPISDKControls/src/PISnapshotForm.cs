namespace OSIsoft.PISDKControls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using PISDK;

    /// <summary>
    /// Snapshot Control Form
    /// Used to make the PI snapshot search control appear in a dialog box form.
    /// </summary>
    public class PISnapShotForm : Form
    {
        #region Fields

        private IContainer components;
        private Button okButton;
        private Button cancelButton;
        private PISnapShotCtl tagSearchCtl;
        private Panel panel1;
        private bool isLoaded;
        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor
        /// Initializes a new instance of the PISnapShotForm class.
        /// Sets up default values and initializes the form.
        /// </summary>
        public PISnapShotForm()
        {
            InitializeComponent();
        }
        #endregion

        #region Protected Methods

        
        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false</param>
        protected override void Dispose( bool disposing )
        {
            if (disposing && components != null) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Designer Generated Code

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PISnapShotForm));
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.panel1 = new Panel();
            this.tagSearchCtl = new PISnapShotCtl();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.okButton);
            this.panel1.Controls.Add(this.cancelButton);
            this.panel1.Name = "panel1";
            // 
            // tagSearchCtl
            // 
            resources.ApplyResources(this.tagSearchCtl, "tagSearchCtl");
            this.tagSearchCtl.BorderStyle = BorderStyle.FixedSingle;
            this.tagSearchCtl.Cursor = Cursors.Default;
            this.tagSearchCtl.Name = "tagSearchCtl";
            this.tagSearchCtl.ServerNames = new string[0];
            this.tagSearchCtl.SearchStatusChanged += new TagSearchStatusChanged(this.tagSearchCtl_SearchStatusChanged);
            // 
            // PISnapShotForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tagSearchCtl);
            this.Name = "PITagSearch";
            this.Load += new EventHandler(this.PITagSearch_Load);
            this.FormClosed += new FormClosedEventHandler(this.PITagSearch_FormClosed);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Read-only PointList object
        /// </summary>
        public PointList TagList
        {
            get
            {
                // Every property throws after disposal, because the hosted control is disposed
                // along with the form. The exception carries the form's Name, which is set to
                // "PITagSearch".
                if (this.IsDisposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                // In the designer the getter returns null instead of reading the hosted control.
                if (this.DesignMode == true)
                {
                    return null;
                }
                return tagSearchCtl.TagList;
            }
        }

        /// <summary>
        /// Get or set the server names.
        /// </summary>
        public string[] ServerNames
        {
            set
            {
                if (this.IsDisposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                // The value goes straight to the hosted control without any check here.
                tagSearchCtl.ServerNames = value;
            }
            get
            {
                if (this.IsDisposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                if (this.DesignMode == true)
                {
                    return null;
                }
                return this.tagSearchCtl.ServerNames;
            }
        }

        /// <summary>
        /// Get or set whether collectives are expanded.
        /// </summary>
        public bool ExpandCollectives
        {
            set
            {
                if (this.IsDisposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                tagSearchCtl.ExpandCollectives = value;
            }
            get
            {
                if (this.IsDisposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                return tagSearchCtl.ExpandCollectives;
            }
        }

        /// <summary>
        /// Multi-Select or Single-Item selection results list.
        /// </summary>
        public bool MultiSelect
        {
            get
            {
                if (this.IsDisposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                return this.tagSearchCtl.MultiSelect;
            }
            set
            {
                if (this.IsDisposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                this.tagSearchCtl.MultiSelect = value;
            }
        }

        /// <summary>
        /// Get or set whether the use of the pick list is disabled in the hosted control.
        /// </summary>
        public bool DisablePickList
        {
            get
            {
                if (this.IsDisposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                return this.tagSearchCtl.DisablePickList;
            }
            set
            {
                if (this.IsDisposed)
                {
                    throw new ObjectDisposedException(this.Name);
                }
                this.tagSearchCtl.DisablePickList = value;
            }
        }
        #endregion

        #region Form Event Handlers
        /// <summary>
        /// This subroutine is the form load event function.
        /// </summary>
        /// <param name="sender">Form object referenced by the handler.</param>
        /// <param name="e">Event argument.</param>
        private void PITagSearch_Load(
            object sender,
            EventArgs e)
        {
            // Load work runs once per showing. The flag is cleared in FormClosed, so showing the
            // same instance again repeats it.
            if (this.isLoaded)
            {
                return;
            }

            // Failures while resetting the cursor or the Cancel button are ignored, and the form
            // still counts as loaded.
            try
            {
                this.Cursor = Cursors.Arrow;
                if (this.cancelButton.Enabled == false)
                    this.cancelButton.Enabled = true;
            }
            catch (Exception)
            {
            }
            this.isLoaded = true;
        }


        private void PITagSearch_FormClosed(
            object sender,
            FormClosedEventArgs e)
        {
            if (this.isLoaded)
            {
                this.isLoaded = false;
            }
        }
        
        #endregion

        #region Event Handlers
        /// <summary>
        /// Clicking on this button changes the cursor to a wait cursor, accepts the
        /// results of the hosted control, saves the form size and closes the form.
        /// The original cursor is restored afterwards.
        /// </summary>
        /// <param name="sender">Button object referenced by the handler.</param>
        /// <param name="e">Event Argument.</param>
        private void okButton_Click(
            object sender,
            EventArgs e)
        {
            // The cursor is saved before the wait cursor is shown. It is restored after both the
            // success and failure paths, because the catch swallows the exception.
            Cursor Cur = this.Cursor;
            this.Cursor = Cursors.WaitCursor;

            // AcceptResults runs outside the try, so an exception from it propagates out of the
            // handler instead of turning the result into Cancel.
            this.tagSearchCtl.AcceptResults();
  
            try
            {
                // The size is saved only when the dialog is accepted.
                OSIsoft.PISDKControls.Properties.Settings.Default.FormSize = this.Size;
                OSIsoft.PISDKControls.Properties.Settings.Default.Save();

                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception)
            {
                // If saving the size fails, the result becomes Cancel. On a form shown with
                // ShowDialog, setting DialogResult also closes the form.
                this.DialogResult = DialogResult.Cancel;
            }
            this.Cursor = Cur;
        }

        /// <summary>
        /// Clicking on the cancel button closes the form and returns a cancel
        /// result to the dialog form.
        /// </summary>
        /// <param name="sender">Button object referenced by the handler.</param>
        /// <param name="e">Event Argument.</param>
        private void cancelButton_Click(
            object sender,
            EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void tagSearchCtl_SearchStatusChanged(object sender, TagSearchStatusChangedArgs e)
        {
            // A cancel raised by the hosted control goes through the Cancel button's handler, so
            // the dialog closes with a Cancel result just as if the user had clicked it.
            if (e.SearchStatus == TagSearchCurrentStatus.Canceled)
            {
                this.cancelButton_Click(sender, new EventArgs());
                return;
            }

            // OK is enabled only while results are available or accepted; every other status
            // disables it.
            if (e.SearchStatus == TagSearchCurrentStatus.ResultsAvailable
                || e.SearchStatus == TagSearchCurrentStatus.Accepted)
            {
                this.okButton.Enabled = true;
            }
            else
            {
                this.okButton.Enabled = false;
            }

            // An accepted search finishes the dialog the same way as clicking OK, which also saves
            // the window size.
            if (e.SearchStatus == TagSearchCurrentStatus.Accepted)
                this.okButton_Click(sender, new EventArgs());
        }
        #endregion

    }
}
