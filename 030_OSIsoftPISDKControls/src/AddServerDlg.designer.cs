using System.Windows.Forms;
#pragma warning disable 1591

namespace OSIsoft.PISDKControls
{
    partial class AddServerDlg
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
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(
                typeof (AddServerDlg));
            this.f1HelpProvider = new System.Windows.Forms.HelpProvider();
            this.fqdnLbl = new System.Windows.Forms.Label();
            this.fqdnTxt = new System.Windows.Forms.TextBox();
            this.defUserTxt = new System.Windows.Forms.TextBox();
            this.defUserLbl = new System.Windows.Forms.Label();
            this.pwdTxt = new System.Windows.Forms.TextBox();
            this.pwdLbl = new System.Windows.Forms.Label();
            this.confirmCB = new System.Windows.Forms.CheckBox();
            this.connTypeCmb = new System.Windows.Forms.ComboBox();
            this.lblConnType = new System.Windows.Forms.Label();
            this.portNoLbl = new System.Windows.Forms.Label();
            this.portNoCmb = new System.Windows.Forms.ComboBox();
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.expandbutton = new System.Windows.Forms.Button();
            this.dividerLine = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            //
            // fqdnLbl
            //
            resources.ApplyResources(this.fqdnLbl, "fqdnLbl");
            this.fqdnLbl.Name = "fqdnLbl";
            //
            // f1HelpProvider
            //
            this.f1HelpProvider.HelpNamespace = Properties.Resources.String1;
            //
            // fqdnTxt
            //
            resources.ApplyResources(this.fqdnTxt, "fqdnTxt");
            this.fqdnTxt.Name = "fqdnTxt";
            this.fqdnTxt.TextChanged += new System.EventHandler(this.fqdnTxt_TextChanged);
            //
            // defUserTxt
            //
            resources.ApplyResources(this.defUserTxt, "defUserTxt");
            this.defUserTxt.Name = "defUserTxt";
            //
            // defUserLbl
            //
            resources.ApplyResources(this.defUserLbl, "defUserLbl");
            this.defUserLbl.Name = "defUserLbl";
            //
            // pwdTxt
            //
            resources.ApplyResources(this.pwdTxt, "pwdTxt");
            this.pwdTxt.Name = "pwdTxt";
            //
            // pwdLbl
            //
            resources.ApplyResources(this.pwdLbl, "pwdLbl");
            this.pwdLbl.Name = "pwdLbl";
            //
            // confirmCB
            //
            resources.ApplyResources(this.confirmCB, "confirmCB");
            this.confirmCB.Checked = true;
            this.confirmCB.CheckState = System.Windows.Forms.CheckState.Checked;
            this.confirmCB.Name = "confirmCB";
            this.confirmCB.UseVisualStyleBackColor = true;
            //
            // connTypeCmb
            //
            this.connTypeCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.connTypeCmb, "connTypeCmb");
            this.connTypeCmb.FormattingEnabled = true;
            this.connTypeCmb.Items.AddRange(new object[] {
            resources.GetString("connTypeCmb.Items")});
            this.connTypeCmb.Name = "connTypeCmb";
            this.connTypeCmb.SelectedIndexChanged += new System.EventHandler(this.connTypeCmb_SelectedIndexChanged);
            //
            // lblConnType
            //
            resources.ApplyResources(this.lblConnType, "lblConnType");
            this.lblConnType.Name = "lblConnType";
            //
            // portNoLbl
            //
            resources.ApplyResources(this.portNoLbl, "portNoLbl");
            this.portNoLbl.Name = "portNoLbl";
            //
            // portNoCmb
            //
            resources.ApplyResources(this.portNoCmb, "portNoCmb");
            this.portNoCmb.FormattingEnabled = true;
            this.portNoCmb.Items.AddRange(new object[] {
            resources.GetString("portNoCmb.Items"),
            resources.GetString("portNoCmb.Items1")});
            this.portNoCmb.Name = "portNoCmb";
            this.portNoCmb.TextChanged += new System.EventHandler(this.portNoCmb_TextChanged);
            //
            // okBtn
            //
            resources.ApplyResources(this.okBtn, "okBtn");
            this.okBtn.Name = "okBtn";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            //
            // cancelBtn
            //
            resources.ApplyResources(this.cancelBtn, "cancelBtn");
            this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.UseVisualStyleBackColor = true;
            //
            // expandbutton
            //
            this.expandbutton.BackColor = System.Drawing.Color.Transparent;
            this.expandbutton.Image = OSIsoft.PISDKControls.Properties.Resources.Expand_16;
            resources.ApplyResources(this.expandbutton, "expandbutton");
            this.expandbutton.Name = "expandbutton";
            this.expandbutton.UseVisualStyleBackColor = false;
            this.expandbutton.Click += new System.EventHandler(this.expandBtn_Click);
            //
            // dividerLine
            //
            resources.ApplyResources(this.dividerLine, "dividerLine");
            this.dividerLine.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.dividerLine.Name = "dividerLine";
            //
            // AddServerDlg
            //
            this.AcceptButton = this.okBtn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.Controls.Add(this.dividerLine);
            this.Controls.Add(this.expandbutton);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.portNoLbl);
            this.Controls.Add(this.portNoCmb);
            this.Controls.Add(this.lblConnType);
            this.Controls.Add(this.connTypeCmb);
            this.Controls.Add(this.confirmCB);
            this.Controls.Add(this.pwdTxt);
            this.Controls.Add(this.pwdLbl);
            this.Controls.Add(this.defUserTxt);
            this.Controls.Add(this.defUserLbl);
            this.Controls.Add(this.fqdnTxt);
            this.Controls.Add(this.fqdnLbl);
            this.f1HelpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.f1HelpProvider.SetHelpString(this, Properties.Resources.String1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddServerDlg";
            this.f1HelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Tag = "AddServerDlg";
            this.Load += new System.EventHandler(this.AddServerDlg_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private HelpProvider f1HelpProvider;
        private Label fqdnLbl;
        private TextBox fqdnTxt;
        private TextBox defUserTxt;
        private Label defUserLbl;
        private TextBox pwdTxt;
        private Label pwdLbl;
        private CheckBox confirmCB;
        private ComboBox connTypeCmb;
        private Label lblConnType;
        private Label portNoLbl;
        private ComboBox portNoCmb;
        private Button okBtn;
        private Button cancelBtn;
        private Button expandbutton;
        private Panel dividerLine;
    }
}
