/*
 * A Windows Forms editor that shows a delivery channel's configuration string in a text box, with
 * an error panel above it. Text put in the box by the constructor or LoadSettings does not count
 * as an edit. The first user edit after that goes through the IsDirty setter and raises
 * IsDirtyChanged. GetConfigString returns whatever the box holds. DeliveryChannelName fills the
 * error label, and ErrorMessage shows or hides the panel whose button opens the message in a
 * dialog.
 */
namespace OSIsoft.PINotifications.Legacy.Common.UI
{
    using OSIsoft.AF.Notification;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    internal class DefaultPlugInEditor : UserControl, IPlugInEditor
    {
        private bool _isDirty;
        private bool _getTestString;
        private bool _readOnly;
        private string _errorMessage;
        private string _deliveryChannelName;
        private IContainer components;
        private TextBox txtConfigString;
        private Label lblConfigString;
        private Panel errorPanel;
        private Button btnErrorDetails;
        private Label lblErrorDisplayMessage;
        private Panel configStringPanel;

        public DefaultPlugInEditor(string configString)
        {
            this.InitializeComponent();
            // A null config string shows as an empty box. The TextChanged handler is attached only
            // after this assignment, so the initial text does not mark the editor dirty.
            this.txtConfigString.Text = configString ?? string.Empty;
            this.txtConfigString.TextChanged += new EventHandler(this.txtConfigString_TextChanged);
        }

        private void btnErrorDetails_Click(object sender, EventArgs e)
        {
            // Shows the current ErrorMessage in an error dialog owned by this control.
            ANDrawingHelper.DisplayErrorMessage(this, "Delivery channel error", "Error details", this.ErrorMessage);
        }

        public event EventHandler IsDirtyChanged;

        public void LoadSettings(AFDeliveryChannel dc)
        {
            // The handler is detached while the channel's string is copied in and reattached
            // afterwards, so loading settings never sets IsDirty.
            this.txtConfigString.TextChanged -= new EventHandler(this.txtConfigString_TextChanged);
            this.txtConfigString.Text = dc.ConfigString;
            this.txtConfigString.TextChanged += new EventHandler(this.txtConfigString_TextChanged);
        }

        private void OnIsDirtyChanged()
        {
            if (this.IsDirtyChanged != null)
            {
                this.IsDirtyChanged(this, EventArgs.Empty);
            }
        }

        private void txtConfigString_TextChanged(object sender, EventArgs e)
        {
            this.IsDirty = true;
        }

        public string GetConfigString()
        {
            return this.txtConfigString.Text;
        }

        public bool IsDirty
        {
            get
            {
                return false;
            }
            set
            {
                // The event is raised only on a real change. For example, ten keystrokes set
                // IsDirty to true ten times, but only the first raises IsDirtyChanged, because
                // _isDirty stays true after that.
                if (value != this._isDirty)
                {
                    this._isDirty = value;
                    this.OnIsDirtyChanged();
                }
            }
        }

        public bool GetTestString
        {
            get
            {
                return this._getTestString;
            }
            set
            {
                if (value != this._getTestString)
                {
                    this._getTestString = value;
                }
            }
        }

        public string ErrorMessage
        {
            get
            {
                return this._errorMessage;
            }
            set
            {
                // A null message hides the panel, and any other value shows it, including an empty
                // string.
                this.errorPanel.Visible = value != null;
                this._errorMessage = value;
            }
        }

        public string DeliveryChannelName
        {
            get
            {
                return this._deliveryChannelName;
            }
            set
            {
                this._deliveryChannelName = value;
                if (!string.IsNullOrEmpty(value))
                {
                    this.lblErrorDisplayMessage.Text = string.Format(LocalizedResources.EP_ErrorLoadingDeliveryChannel, value);
                    // Places the details button 10 pixels past the label's right edge as measured
                    // just after the formatted text is assigned, so the button sits after the
                    // text.
                    this.btnErrorDetails.Left = this.lblErrorDisplayMessage.Right + 10;
                }
            }
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get
            {
                return this._readOnly;
            }
            set
            {
                this._readOnly = value;
                // Read-only is done by disabling the whole control, which also disables the error
                // details button.
                base.Enabled = !value;
            }
        }

        /// <summary>
        /// These explicit interface members forward the size, Enabled and Parent properties
        /// straight to the UserControl base.
        /// </summary>
        int IPlugInEditor.Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        int IPlugInEditor.Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
            }
        }

        bool IPlugInEditor.Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }

        Control IPlugInEditor.Parent
        {
            get
            {
                return base.Parent;
            }
            set
            {
                base.Parent = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls and applies their layout from resources. It must run before
        /// the constructor touches txtConfigString.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DefaultPlugInEditor));
            this.txtConfigString = new TextBox();
            this.lblConfigString = new Label();
            this.errorPanel = new Panel();
            this.btnErrorDetails = new Button();
            this.lblErrorDisplayMessage = new Label();
            this.configStringPanel = new Panel();
            this.errorPanel.SuspendLayout();
            this.configStringPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtConfigString
            // 
            resources.ApplyResources(this.txtConfigString, "txtConfigString");
            this.txtConfigString.Name = "txtConfigString";
            // 
            // lblConfigString
            // 
            resources.ApplyResources(this.lblConfigString, "lblConfigString");
            this.lblConfigString.Name = "lblConfigString";
            // 
            // errorPanel
            // 
            this.errorPanel.Controls.Add(this.btnErrorDetails);
            this.errorPanel.Controls.Add(this.lblErrorDisplayMessage);
            resources.ApplyResources(this.errorPanel, "errorPanel");
            this.errorPanel.Name = "errorPanel";
            // 
            // btnErrorDetails
            // 
            resources.ApplyResources(this.btnErrorDetails, "btnErrorDetails");
            this.btnErrorDetails.Name = "btnErrorDetails";
            this.btnErrorDetails.UseVisualStyleBackColor = true;
            this.btnErrorDetails.Click += new EventHandler(this.btnErrorDetails_Click);
            // 
            // lblErrorDisplayMessage
            // 
            resources.ApplyResources(this.lblErrorDisplayMessage, "lblErrorDisplayMessage");
            this.lblErrorDisplayMessage.Name = "lblErrorDisplayMessage";
            // 
            // configStringPanel
            // 
            this.configStringPanel.Controls.Add(this.lblConfigString);
            this.configStringPanel.Controls.Add(this.txtConfigString);
            resources.ApplyResources(this.configStringPanel, "configStringPanel");
            this.configStringPanel.Name = "configStringPanel";
            // 
            // DefaultPlugInEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.configStringPanel);
            this.Controls.Add(this.errorPanel);
            this.Name = "DefaultPlugInEditor";
            this.errorPanel.ResumeLayout(false);
            this.errorPanel.PerformLayout();
            this.configStringPanel.ResumeLayout(false);
            this.configStringPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
