namespace OSIsoft.AF.Notification.DeliveryChannel
{
    partial class RestOptionsControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RestOptionsControl));
            this.cboHttpMethod = new System.Windows.Forms.ComboBox();
            this.lblMethod = new System.Windows.Forms.Label();
            this.lblUrl = new System.Windows.Forms.Label();
            this.urlTextBox = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.authenticationControl1 = new OSIsoft.AF.Notification.DeliveryChannel.AuthenticationControl();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cboHttpMethod
            // 
            resources.ApplyResources(this.cboHttpMethod, "cboHttpMethod");
            this.cboHttpMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboHttpMethod.FormattingEnabled = true;
            this.cboHttpMethod.Items.AddRange(new object[] {
            resources.GetString("cboHttpMethod.Items"),
            resources.GetString("cboHttpMethod.Items1"),
            resources.GetString("cboHttpMethod.Items2")});
            this.cboHttpMethod.Name = "cboHttpMethod";
            this.cboHttpMethod.SelectedIndexChanged += new System.EventHandler(this.CboHttpMethod_SelectedIndexChanged);
            // 
            // lblMethod
            // 
            resources.ApplyResources(this.lblMethod, "lblMethod");
            this.lblMethod.Name = "lblMethod";
            // 
            // lblUrl
            // 
            resources.ApplyResources(this.lblUrl, "lblUrl");
            this.lblUrl.Name = "lblUrl";
            // 
            // urlTextBox
            // 
            resources.ApplyResources(this.urlTextBox, "urlTextBox");
            this.urlTextBox.Name = "urlTextBox";
            this.urlTextBox.TextChanged += new System.EventHandler(this.UrlTextBox_TextChanged);
            this.urlTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.UrlTextBox_Validating);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.urlTextBox, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblUrl, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.cboHttpMethod, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblMethod, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.authenticationControl1, 1, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // authenticationControl1
            // 
            resources.ApplyResources(this.authenticationControl1, "authenticationControl1");
            this.authenticationControl1.ContactID = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.authenticationControl1.Name = "authenticationControl1";
            this.authenticationControl1.ScrapeUI = null;
            // 
            // RestOptionsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "RestOptionsControl";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox cboHttpMethod;
        private System.Windows.Forms.Label lblMethod;
        private System.Windows.Forms.Label lblUrl;
        private System.Windows.Forms.TextBox urlTextBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private AuthenticationControl authenticationControl1;


    }
}
