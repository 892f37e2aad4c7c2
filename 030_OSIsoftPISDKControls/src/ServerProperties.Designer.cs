using System;
using System.Windows.Forms;

namespace OSIsoft.PISDKControls
{
    partial class ServerProperties
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label serverNameLbl;
        private System.Windows.Forms.TextBox serverNameText;
        private System.Windows.Forms.Label portNumberLbl;
        private System.Windows.Forms.ComboBox portNumberCmb;
        private System.Windows.Forms.TextBox defUserNameText;
        private System.Windows.Forms.Label defUserNameLbl;
        private System.Windows.Forms.Button resetPathBtn;
        private System.Windows.Forms.Label accessTimeoutLbl;
        private System.Windows.Forms.Label priorityLbl;
        private System.Windows.Forms.Label opSystemLbl;
        private System.Windows.Forms.Label piVersionLbl;
        private System.Windows.Forms.Label ipAddresslbl;
        private System.Windows.Forms.Label connTypeLbl;
        private System.Windows.Forms.Label serverIDLbl;
        private System.Windows.Forms.Label connUserLbl;
        private System.Windows.Forms.Label connectTimeoutLbl;
        private System.Windows.Forms.TextBox priorityText;
        private System.Windows.Forms.TextBox accessTimeoutText;
        private System.Windows.Forms.TextBox connectTimeoutText;
        private System.Windows.Forms.Label serverIDText;
        private System.Windows.Forms.Label connTypeText;
        private System.Windows.Forms.Label ipAddressText;
        private System.Windows.Forms.Label piVersionText;
        private System.Windows.Forms.Label opSysText;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.ComboBox collectiveCombo;
        private System.Windows.Forms.Label collIDLbl;
        private System.Windows.Forms.Label connUserText;
        private System.Windows.Forms.Label secondsLbl1;
        private System.Windows.Forms.Label secondsLbl2;
        private System.Windows.Forms.ToolTip srvToolTip;
        private System.Windows.Forms.Label txtDescription;
        private System.Windows.Forms.Label lblDescription;
        private HelpProvider f1HelpProvider;

        /// <summary>
        ///  Clean up any resources being used.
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
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServerProperties));
            this.serverNameLbl = new System.Windows.Forms.Label();
            this.serverNameText = new System.Windows.Forms.TextBox();
            this.portNumberLbl = new System.Windows.Forms.Label();
            this.portNumberCmb = new System.Windows.Forms.ComboBox();
            this.defUserNameText = new System.Windows.Forms.TextBox();
            this.defUserNameLbl = new System.Windows.Forms.Label();
            this.resetPathBtn = new System.Windows.Forms.Button();
            this.accessTimeoutLbl = new System.Windows.Forms.Label();
            this.priorityLbl = new System.Windows.Forms.Label();
            this.opSystemLbl = new System.Windows.Forms.Label();
            this.piVersionLbl = new System.Windows.Forms.Label();
            this.ipAddresslbl = new System.Windows.Forms.Label();
            this.connTypeLbl = new System.Windows.Forms.Label();
            this.serverIDLbl = new System.Windows.Forms.Label();
            this.connUserLbl = new System.Windows.Forms.Label();
            this.connectTimeoutLbl = new System.Windows.Forms.Label();
            this.priorityText = new System.Windows.Forms.TextBox();
            this.accessTimeoutText = new System.Windows.Forms.TextBox();
            this.connectTimeoutText = new System.Windows.Forms.TextBox();
            this.serverIDText = new System.Windows.Forms.Label();
            this.connTypeText = new System.Windows.Forms.Label();
            this.ipAddressText = new System.Windows.Forms.Label();
            this.piVersionText = new System.Windows.Forms.Label();
            this.opSysText = new System.Windows.Forms.Label();
            this.saveButton = new System.Windows.Forms.Button();
            this.collectiveCombo = new System.Windows.Forms.ComboBox();
            this.collIDLbl = new System.Windows.Forms.Label();
            this.connUserText = new System.Windows.Forms.Label();
            this.secondsLbl1 = new System.Windows.Forms.Label();
            this.secondsLbl2 = new System.Windows.Forms.Label();
            this.srvToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.txtDescription = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.f1HelpProvider = new HelpProvider();
            this.SuspendLayout();
            // 
            // serverNameLbl
            // 
            resources.ApplyResources(this.serverNameLbl, "serverNameLbl");
            this.serverNameLbl.Name = "serverNameLbl";
            // 
            // serverNameText
            // 
            resources.ApplyResources(this.serverNameText, "serverNameText");
            this.serverNameText.Name = "serverNameText";
            this.srvToolTip.SetToolTip(this.serverNameText, resources.GetString("serverNameText.ToolTip"));
            this.serverNameText.TextChanged += new System.EventHandler(this.serverNameText_TextChanged);
            // 
            // portNumberLbl
            // 
            resources.ApplyResources(this.portNumberLbl, "portNumberLbl");
            this.portNumberLbl.Name = "portNumberLbl";
            // 
            // portNumberCmb
            // 
            resources.ApplyResources(this.portNumberCmb, "portNumberCmb");
            this.portNumberCmb.FormattingEnabled = true;
            this.portNumberCmb.Items.AddRange(new object[] {
            resources.GetString("portNumberCmb.Items"),
            resources.GetString("portNumberCmb.Items1")});
            this.portNumberCmb.Name = "portNumberCmb";
            this.srvToolTip.SetToolTip(this.portNumberCmb, resources.GetString("portNumberCmb.ToolTip"));
            this.portNumberCmb.SelectedIndexChanged += new System.EventHandler(this.serverNameText_TextChanged);
            this.portNumberCmb.TextChanged += new System.EventHandler(this.serverNameText_TextChanged);
            // 
            // defUserNameText
            // 
            resources.ApplyResources(this.defUserNameText, "defUserNameText");
            this.defUserNameText.Name = "defUserNameText";
            this.srvToolTip.SetToolTip(this.defUserNameText, resources.GetString("defUserNameText.ToolTip"));
            this.defUserNameText.TextChanged += new System.EventHandler(this.serverNameText_TextChanged);
            // 
            // defUserNameLbl
            // 
            resources.ApplyResources(this.defUserNameLbl, "defUserNameLbl");
            this.defUserNameLbl.Name = "defUserNameLbl";
            // 
            // resetPathBtn
            // 
            resources.ApplyResources(this.resetPathBtn, "resetPathBtn");
            this.resetPathBtn.Image = global::OSIsoft.PISDKControls.Properties.Resources.Edit_UndoHS;
            this.resetPathBtn.Name = "resetPathBtn";
            this.srvToolTip.SetToolTip(this.resetPathBtn, resources.GetString("resetPathBtn.ToolTip"));
            this.resetPathBtn.UseVisualStyleBackColor = true;
            this.resetPathBtn.Click += new System.EventHandler(this.resetPathBtn_Click);
            // 
            // accessTimeoutLbl
            // 
            resources.ApplyResources(this.accessTimeoutLbl, "accessTimeoutLbl");
            this.accessTimeoutLbl.Name = "accessTimeoutLbl";
            // 
            // priorityLbl
            // 
            resources.ApplyResources(this.priorityLbl, "priorityLbl");
            this.priorityLbl.Name = "priorityLbl";
            // 
            // opSystemLbl
            // 
            resources.ApplyResources(this.opSystemLbl, "opSystemLbl");
            this.opSystemLbl.Name = "opSystemLbl";
            // 
            // piVersionLbl
            // 
            resources.ApplyResources(this.piVersionLbl, "piVersionLbl");
            this.piVersionLbl.Name = "piVersionLbl";
            // 
            // ipAddresslbl
            // 
            resources.ApplyResources(this.ipAddresslbl, "ipAddresslbl");
            this.ipAddresslbl.Name = "ipAddresslbl";
            // 
            // connTypeLbl
            // 
            resources.ApplyResources(this.connTypeLbl, "connTypeLbl");
            this.connTypeLbl.Name = "connTypeLbl";
            // 
            // serverIDLbl
            // 
            resources.ApplyResources(this.serverIDLbl, "serverIDLbl");
            this.serverIDLbl.Name = "serverIDLbl";
            // 
            // connUserLbl
            // 
            resources.ApplyResources(this.connUserLbl, "connUserLbl");
            this.connUserLbl.Name = "connUserLbl";
            // 
            // connectTimeoutLbl
            // 
            resources.ApplyResources(this.connectTimeoutLbl, "connectTimeoutLbl");
            this.connectTimeoutLbl.Name = "connectTimeoutLbl";
            // 
            // priorityText
            // 
            resources.ApplyResources(this.priorityText, "priorityText");
            this.priorityText.Name = "priorityText";
            this.srvToolTip.SetToolTip(this.priorityText, resources.GetString("priorityText.ToolTip"));
            this.priorityText.TextChanged += new System.EventHandler(this.serverNameText_TextChanged);
            // 
            // accessTimeoutText
            // 
            resources.ApplyResources(this.accessTimeoutText, "accessTimeoutText");
            this.accessTimeoutText.Name = "accessTimeoutText";
            this.accessTimeoutText.TextChanged += new System.EventHandler(this.serverNameText_TextChanged);
            // 
            // connectTimeoutText
            // 
            resources.ApplyResources(this.connectTimeoutText, "connectTimeoutText");
            this.connectTimeoutText.Name = "connectTimeoutText";
            this.connectTimeoutText.TextChanged += new System.EventHandler(this.serverNameText_TextChanged);
            // 
            // serverIDText
            // 
            resources.ApplyResources(this.serverIDText, "serverIDText");
            this.serverIDText.AutoEllipsis = true;
            this.serverIDText.Name = "serverIDText";
            // 
            // connTypeText
            // 
            resources.ApplyResources(this.connTypeText, "connTypeText");
            this.connTypeText.AutoEllipsis = true;
            this.connTypeText.Name = "connTypeText";
            // 
            // ipAddressText
            // 
            resources.ApplyResources(this.ipAddressText, "ipAddressText");
            this.ipAddressText.AutoEllipsis = true;
            this.ipAddressText.Name = "ipAddressText";
            // 
            // piVersionText
            // 
            resources.ApplyResources(this.piVersionText, "piVersionText");
            this.piVersionText.AutoEllipsis = true;
            this.piVersionText.Name = "piVersionText";
            // 
            // opSysText
            // 
            resources.ApplyResources(this.opSysText, "opSysText");
            this.opSysText.AutoEllipsis = true;
            this.opSysText.Name = "opSysText";
            // 
            // saveButton
            // 
            resources.ApplyResources(this.saveButton, "saveButton");
            this.saveButton.Name = "saveButton";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // collectiveCombo
            // 
            resources.ApplyResources(this.collectiveCombo, "collectiveCombo");
            this.collectiveCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.collectiveCombo.FormattingEnabled = true;
            this.collectiveCombo.Name = "collectiveCombo";
            this.srvToolTip.SetToolTip(this.collectiveCombo, resources.GetString("collectiveCombo.ToolTip"));
            this.collectiveCombo.SelectedIndexChanged += new System.EventHandler(this.collectiveCombo_SelectedIndexChanged);
            this.collectiveCombo.TextChanged += new System.EventHandler(this.collectiveCombo_TextChanged);
            // 
            // collIDLbl
            // 
            resources.ApplyResources(this.collIDLbl, "collIDLbl");
            this.collIDLbl.Name = "collIDLbl";
            // 
            // connUserText
            // 
            resources.ApplyResources(this.connUserText, "connUserText");
            this.connUserText.AutoEllipsis = true;
            this.connUserText.Name = "connUserText";
            // 
            // secondsLbl1
            // 
            resources.ApplyResources(this.secondsLbl1, "secondsLbl1");
            this.secondsLbl1.Name = "secondsLbl1";
            // 
            // secondsLbl2
            // 
            resources.ApplyResources(this.secondsLbl2, "secondsLbl2");
            this.secondsLbl2.Name = "secondsLbl2";
            // 
            // txtDescription
            // 
            resources.ApplyResources(this.txtDescription, "txtDescription");
            this.txtDescription.AutoEllipsis = true;
            this.txtDescription.Name = "txtDescription";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // ServerProperties
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.secondsLbl2);
            this.Controls.Add(this.secondsLbl1);
            this.Controls.Add(this.connUserText);
            this.Controls.Add(this.collIDLbl);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.opSysText);
            this.Controls.Add(this.piVersionText);
            this.Controls.Add(this.ipAddressText);
            this.Controls.Add(this.connTypeText);
            this.Controls.Add(this.serverIDText);
            this.Controls.Add(this.connectTimeoutText);
            this.Controls.Add(this.accessTimeoutText);
            this.Controls.Add(this.priorityText);
            this.Controls.Add(this.connectTimeoutLbl);
            this.Controls.Add(this.connUserLbl);
            this.Controls.Add(this.serverIDLbl);
            this.Controls.Add(this.connTypeLbl);
            this.Controls.Add(this.ipAddresslbl);
            this.Controls.Add(this.piVersionLbl);
            this.Controls.Add(this.opSystemLbl);
            this.Controls.Add(this.priorityLbl);
            this.Controls.Add(this.accessTimeoutLbl);
            this.Controls.Add(this.resetPathBtn);
            this.Controls.Add(this.defUserNameText);
            this.Controls.Add(this.defUserNameLbl);
            this.Controls.Add(this.portNumberCmb);
            this.Controls.Add(this.portNumberLbl);
            this.Controls.Add(this.serverNameLbl);
            this.Controls.Add(this.serverNameText);
            this.Controls.Add(this.collectiveCombo);
            resources.ApplyResources(this, "$this");
            this.f1HelpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MinimumSize = new System.Drawing.Size(350, 300);
            this.Name = "ServerProperties";
            this.f1HelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.Tag = "serverproperties";
            this.Load += new System.EventHandler(this.ServerProperties_Load);
            this.VisibleChanged += new System.EventHandler(this.ServerProperties_VisibleChanged);
            this.SizeChanged += new System.EventHandler(this.ServerProperties_SizeChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
