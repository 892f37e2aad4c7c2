/*
 * Edits the PI-SDK global options in a modal dialog. The Load handler copies the two timeouts and
 * the default server from a PISDKClass instance into fields and text boxes. The Shown handler then
 * calls loadOptionsInfo and seeds the two server pick lists. Text and selection events feed
 * enableButtons and enableAuthenticationProtocols, which gate the OK button and the protocol-list
 * buttons. On OK the dialog writes any changed timeouts and calls saveOptionsInfo only when some
 * option differs from its saved value. It then pushes changed default servers back to the SDK.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using PISDKCommon;
using OSIsoft.PISDKControls.Properties;

namespace OSIsoft.PISDKControls
{
    /// <summary>
    /// A modal dialog for handling PI-SDK's global options.
    /// It can be used to modify both the user's and the machine's settings.
    /// </summary>
    public partial class GlobalOptionsDlg : Form
    {
        //Registry key for SDK information.
        const string SDKRegName = @"SOFTWARE\PISystem\PI-SDK\1.0";

        //Key names for data in registry
        const string TrustKeyName = "TRUSTCONNECTONLY";
        const string DefByUserKeyName = "DEFSERVERBYUSER";
        const string DefServerKeyName = "DefaultServer";
        const string AllowLoginKeyName = "AllowLoginPrompt";

        #region Initialization

        System.ComponentModel.IContainer components = null;
        System.Windows.Forms.GroupBox timeoutsGrp;
        System.Windows.Forms.Label connTmolbl;
        System.Windows.Forms.TextBox connTmoText;
        System.Windows.Forms.GroupBox defServerGrp;
        System.Windows.Forms.GroupBox srvNameResGrp;
        System.Windows.Forms.GroupBox authProcGroup;
        System.Windows.Forms.Label label1;
        System.Windows.Forms.Label dacTmolbl;
        System.Windows.Forms.TextBox dacTmoText;
        System.Windows.Forms.Label secondsLbl2;
        PIServerPickList pickListForCurrent;
        System.Windows.Forms.CheckBox overrideSrvCB;
        System.Windows.Forms.Label defServerLbl;
        PIServerPickList pickListOverride;
        System.Windows.Forms.CheckBox resolveNameCB;
        System.Windows.Forms.CheckBox autoAddCB;
        System.Windows.Forms.CheckBox allowLoginCB;
        System.Windows.Forms.Label protOrderLbl;
        System.Windows.Forms.ListBox protOrderLB;
        System.Windows.Forms.Label availProtocolsLbl;
        System.Windows.Forms.ListBox availProtLB;
        System.Windows.Forms.Button downArrowBtn;
        System.Windows.Forms.Button upArrowBtn;
        System.Windows.Forms.Button remAllBtn;
        System.Windows.Forms.Button remProtBtn;
        System.Windows.Forms.Button addProtBtn;
        System.Windows.Forms.ImageList imageList1;
        System.Windows.Forms.Button cancelButton;
        System.Windows.Forms.Button okButton;
        System.Windows.Forms.HelpProvider f1HelpProvider;

        /// <summary>
        /// Set in Load when horizontal DPI is above 96; only then does Load re-fit group widths,
        /// list heights and button positions.
        /// </summary>
        bool nonStdDPI = false;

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

        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GlobalOptionsDlg));
            this.timeoutsGrp = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.dacTmolbl = new System.Windows.Forms.Label();
            this.dacTmoText = new System.Windows.Forms.TextBox();
            this.secondsLbl2 = new System.Windows.Forms.Label();
            this.connTmolbl = new System.Windows.Forms.Label();
            this.connTmoText = new System.Windows.Forms.TextBox();
            this.defServerGrp = new System.Windows.Forms.GroupBox();
            this.overrideSrvCB = new System.Windows.Forms.CheckBox();
            this.defServerLbl = new System.Windows.Forms.Label();
            this.srvNameResGrp = new System.Windows.Forms.GroupBox();
            this.resolveNameCB = new System.Windows.Forms.CheckBox();
            this.autoAddCB = new System.Windows.Forms.CheckBox();
            this.authProcGroup = new System.Windows.Forms.GroupBox();
            this.remAllBtn = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.remProtBtn = new System.Windows.Forms.Button();
            this.addProtBtn = new System.Windows.Forms.Button();
            this.downArrowBtn = new System.Windows.Forms.Button();
            this.upArrowBtn = new System.Windows.Forms.Button();
            this.protOrderLbl = new System.Windows.Forms.Label();
            this.allowLoginCB = new System.Windows.Forms.CheckBox();
            this.protOrderLB = new System.Windows.Forms.ListBox();
            this.availProtocolsLbl = new System.Windows.Forms.Label();
            this.availProtLB = new System.Windows.Forms.ListBox();
            this.cancelButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.f1HelpProvider = new System.Windows.Forms.HelpProvider();
            this.pickListOverride = new PISDKControls.PIServerPickList();
            this.pickListForCurrent = new PISDKControls.PIServerPickList();
            this.timeoutsGrp.SuspendLayout();
            this.defServerGrp.SuspendLayout();
            this.srvNameResGrp.SuspendLayout();
            this.authProcGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // timeoutsGrp
            // 
            resources.ApplyResources(this.timeoutsGrp, "timeoutsGrp");
            this.timeoutsGrp.Controls.Add(this.label1);
            this.timeoutsGrp.Controls.Add(this.dacTmolbl);
            this.timeoutsGrp.Controls.Add(this.dacTmoText);
            this.timeoutsGrp.Controls.Add(this.secondsLbl2);
            this.timeoutsGrp.Controls.Add(this.connTmolbl);
            this.timeoutsGrp.Controls.Add(this.connTmoText);
            this.timeoutsGrp.Name = "timeoutsGrp";
            this.f1HelpProvider.SetShowHelp(this.timeoutsGrp, ((bool)(resources.GetObject("timeoutsGrp.ShowHelp"))));
            this.timeoutsGrp.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.f1HelpProvider.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
            // 
            // dacTmolbl
            // 
            resources.ApplyResources(this.dacTmolbl, "dacTmolbl");
            this.dacTmolbl.Name = "dacTmolbl";
            this.f1HelpProvider.SetShowHelp(this.dacTmolbl, ((bool)(resources.GetObject("dacTmolbl.ShowHelp"))));
            // 
            // dacTmoText
            // 
            resources.ApplyResources(this.dacTmoText, "dacTmoText");
            this.dacTmoText.Name = "dacTmoText";
            this.f1HelpProvider.SetShowHelp(this.dacTmoText, ((bool)(resources.GetObject("dacTmoText.ShowHelp"))));
            this.dacTmoText.TextChanged += new System.EventHandler(this.connTmoText_TextChanged);
            // 
            // secondsLbl2
            // 
            resources.ApplyResources(this.secondsLbl2, "secondsLbl2");
            this.secondsLbl2.Name = "secondsLbl2";
            this.f1HelpProvider.SetShowHelp(this.secondsLbl2, ((bool)(resources.GetObject("secondsLbl2.ShowHelp"))));
            // 
            // connTmolbl
            // 
            resources.ApplyResources(this.connTmolbl, "connTmolbl");
            this.connTmolbl.Name = "connTmolbl";
            this.f1HelpProvider.SetShowHelp(this.connTmolbl, ((bool)(resources.GetObject("connTmolbl.ShowHelp"))));
            // 
            // connTmoText
            // 
            resources.ApplyResources(this.connTmoText, "connTmoText");
            this.connTmoText.Name = "connTmoText";
            this.f1HelpProvider.SetShowHelp(this.connTmoText, ((bool)(resources.GetObject("connTmoText.ShowHelp"))));
            this.connTmoText.TextChanged += new System.EventHandler(this.connTmoText_TextChanged);
            // 
            // defServerGrp
            // 
            resources.ApplyResources(this.defServerGrp, "defServerGrp");
            this.defServerGrp.Controls.Add(this.pickListOverride);
            this.defServerGrp.Controls.Add(this.overrideSrvCB);
            this.defServerGrp.Controls.Add(this.defServerLbl);
            this.defServerGrp.Controls.Add(this.pickListForCurrent);
            this.defServerGrp.Name = "defServerGrp";
            this.f1HelpProvider.SetShowHelp(this.defServerGrp, ((bool)(resources.GetObject("defServerGrp.ShowHelp"))));
            this.defServerGrp.TabStop = false;
            // 
            // overrideSrvCB
            // 
            resources.ApplyResources(this.overrideSrvCB, "overrideSrvCB");
            this.overrideSrvCB.Name = "overrideSrvCB";
            this.f1HelpProvider.SetShowHelp(this.overrideSrvCB, ((bool)(resources.GetObject("overrideSrvCB.ShowHelp"))));
            this.overrideSrvCB.UseVisualStyleBackColor = true;
            this.overrideSrvCB.CheckedChanged += new System.EventHandler(this.overrideSrvCB_CheckedChanged);
            // 
            // defServerLbl
            // 
            resources.ApplyResources(this.defServerLbl, "defServerLbl");
            this.defServerLbl.Name = "defServerLbl";
            this.f1HelpProvider.SetShowHelp(this.defServerLbl, ((bool)(resources.GetObject("defServerLbl.ShowHelp"))));
            // 
            // srvNameResGrp
            // 
            resources.ApplyResources(this.srvNameResGrp, "srvNameResGrp");
            this.srvNameResGrp.Controls.Add(this.resolveNameCB);
            this.srvNameResGrp.Controls.Add(this.autoAddCB);
            this.srvNameResGrp.Name = "srvNameResGrp";
            this.f1HelpProvider.SetShowHelp(this.srvNameResGrp, ((bool)(resources.GetObject("srvNameResGrp.ShowHelp"))));
            this.srvNameResGrp.TabStop = false;
            // 
            // resolveNameCB
            // 
            resources.ApplyResources(this.resolveNameCB, "resolveNameCB");
            this.resolveNameCB.Name = "resolveNameCB";
            this.f1HelpProvider.SetShowHelp(this.resolveNameCB, ((bool)(resources.GetObject("resolveNameCB.ShowHelp"))));
            this.resolveNameCB.UseVisualStyleBackColor = true;
            // 
            // autoAddCB
            // 
            resources.ApplyResources(this.autoAddCB, "autoAddCB");
            this.autoAddCB.Name = "autoAddCB";
            this.f1HelpProvider.SetShowHelp(this.autoAddCB, ((bool)(resources.GetObject("autoAddCB.ShowHelp"))));
            this.autoAddCB.UseVisualStyleBackColor = true;
            this.autoAddCB.CheckedChanged += new System.EventHandler(this.autoAddCB_CheckedChanged);
            // 
            // authProcGroup
            // 
            resources.ApplyResources(this.authProcGroup, "authProcGroup");
            this.authProcGroup.Controls.Add(this.remAllBtn);
            this.authProcGroup.Controls.Add(this.remProtBtn);
            this.authProcGroup.Controls.Add(this.addProtBtn);
            this.authProcGroup.Controls.Add(this.downArrowBtn);
            this.authProcGroup.Controls.Add(this.upArrowBtn);
            this.authProcGroup.Controls.Add(this.protOrderLbl);
            this.authProcGroup.Controls.Add(this.allowLoginCB);
            this.authProcGroup.Controls.Add(this.protOrderLB);
            this.authProcGroup.Controls.Add(this.availProtocolsLbl);
            this.authProcGroup.Controls.Add(this.availProtLB);
            this.authProcGroup.Name = "authProcGroup";
            this.f1HelpProvider.SetShowHelp(this.authProcGroup, ((bool)(resources.GetObject("authProcGroup.ShowHelp"))));
            this.authProcGroup.TabStop = false;
            // 
            // remAllBtn
            // 
            resources.ApplyResources(this.remAllBtn, "remAllBtn");
            this.remAllBtn.ImageList = this.imageList1;
            this.remAllBtn.Name = "remAllBtn";
            this.f1HelpProvider.SetShowHelp(this.remAllBtn, ((bool)(resources.GetObject("remAllBtn.ShowHelp"))));
            this.remAllBtn.UseVisualStyleBackColor = true;
            this.remAllBtn.Click += new System.EventHandler(this.remAllBtn_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
            this.imageList1.Images.SetKeyName(0, "delete.bmp");
            this.imageList1.Images.SetKeyName(1, "DownArrow.bmp");
            this.imageList1.Images.SetKeyName(2, "LeftArrow16.bmp");
            this.imageList1.Images.SetKeyName(3, "MoveAllArrow16.bmp");
            this.imageList1.Images.SetKeyName(4, "RightArrow16.bmp");
            this.imageList1.Images.SetKeyName(5, "UpArrow.bmp");
            // 
            // remProtBtn
            // 
            resources.ApplyResources(this.remProtBtn, "remProtBtn");
            this.remProtBtn.ImageList = this.imageList1;
            this.remProtBtn.Name = "remProtBtn";
            this.f1HelpProvider.SetShowHelp(this.remProtBtn, ((bool)(resources.GetObject("remProtBtn.ShowHelp"))));
            this.remProtBtn.UseVisualStyleBackColor = true;
            this.remProtBtn.Click += new System.EventHandler(this.remProtBtn_Click);
            // 
            // addProtBtn
            // 
            resources.ApplyResources(this.addProtBtn, "addProtBtn");
            this.addProtBtn.ImageList = this.imageList1;
            this.addProtBtn.Name = "addProtBtn";
            this.f1HelpProvider.SetShowHelp(this.addProtBtn, ((bool)(resources.GetObject("addProtBtn.ShowHelp"))));
            this.addProtBtn.UseVisualStyleBackColor = true;
            this.addProtBtn.Click += new System.EventHandler(this.addProtBtn_Click);
            // 
            // downArrowBtn
            // 
            resources.ApplyResources(this.downArrowBtn, "downArrowBtn");
            this.downArrowBtn.ImageList = this.imageList1;
            this.downArrowBtn.Name = "downArrowBtn";
            this.f1HelpProvider.SetShowHelp(this.downArrowBtn, ((bool)(resources.GetObject("downArrowBtn.ShowHelp"))));
            this.downArrowBtn.UseVisualStyleBackColor = true;
            this.downArrowBtn.Click += new System.EventHandler(this.downArrowBtn_Click);
            // 
            // upArrowBtn
            // 
            resources.ApplyResources(this.upArrowBtn, "upArrowBtn");
            this.upArrowBtn.ImageList = this.imageList1;
            this.upArrowBtn.Name = "upArrowBtn";
            this.f1HelpProvider.SetShowHelp(this.upArrowBtn, ((bool)(resources.GetObject("upArrowBtn.ShowHelp"))));
            this.upArrowBtn.UseVisualStyleBackColor = true;
            this.upArrowBtn.Click += new System.EventHandler(this.upArrowBtn_Click);
            // 
            // protOrderLbl
            // 
            this.protOrderLbl.AutoEllipsis = true;
            resources.ApplyResources(this.protOrderLbl, "protOrderLbl");
            this.protOrderLbl.Name = "protOrderLbl";
            this.f1HelpProvider.SetShowHelp(this.protOrderLbl, ((bool)(resources.GetObject("protOrderLbl.ShowHelp"))));
            // 
            // allowLoginCB
            // 
            resources.ApplyResources(this.allowLoginCB, "allowLoginCB");
            this.allowLoginCB.Name = "allowLoginCB";
            this.f1HelpProvider.SetShowHelp(this.allowLoginCB, ((bool)(resources.GetObject("allowLoginCB.ShowHelp"))));
            this.allowLoginCB.UseVisualStyleBackColor = true;
            // 
            // protOrderLB
            // 
            this.protOrderLB.FormattingEnabled = true;
            resources.ApplyResources(this.protOrderLB, "protOrderLB");
            this.protOrderLB.Name = "protOrderLB";
            this.f1HelpProvider.SetShowHelp(this.protOrderLB, ((bool)(resources.GetObject("protOrderLB.ShowHelp"))));
            this.protOrderLB.SelectedIndexChanged += new System.EventHandler(this.protOrderLB_SelectedIndexChanged);
            // 
            // availProtocolsLbl
            // 
            this.availProtocolsLbl.AutoEllipsis = true;
            resources.ApplyResources(this.availProtocolsLbl, "availProtocolsLbl");
            this.availProtocolsLbl.Name = "availProtocolsLbl";
            this.f1HelpProvider.SetShowHelp(this.availProtocolsLbl, ((bool)(resources.GetObject("availProtocolsLbl.ShowHelp"))));
            // 
            // availProtLB
            // 
            this.availProtLB.FormattingEnabled = true;
            resources.ApplyResources(this.availProtLB, "availProtLB");
            this.availProtLB.Name = "availProtLB";
            this.f1HelpProvider.SetShowHelp(this.availProtLB, ((bool)(resources.GetObject("availProtLB.ShowHelp"))));
            this.availProtLB.SelectedIndexChanged += new System.EventHandler(this.availProtLB_SelectedIndexChanged);
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Name = "cancelButton";
            this.f1HelpProvider.SetShowHelp(this.cancelButton, ((bool)(resources.GetObject("cancelButton.ShowHelp"))));
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.f1HelpProvider.SetShowHelp(this.okButton, ((bool)(resources.GetObject("okButton.ShowHelp"))));
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // pickListOverride
            // 
            resources.ApplyResources(this.pickListOverride, "pickListOverride");
            this.pickListOverride.BackColor = System.Drawing.SystemColors.Control;
            this.pickListOverride.Name = "pickListOverride";
            this.pickListOverride.ReadOnly = true;
            this.pickListOverride.SelectedServerNames = new string[0];
            this.f1HelpProvider.SetShowHelp(this.pickListOverride, ((bool)(resources.GetObject("pickListOverride.ShowHelp"))));
            this.pickListOverride.ShowIcons = false;
            this.pickListOverride.nodeSelectedEvent += new PISDKControls.NodeSelectedEvent(this.pickListOverride_nodeSelectedEvent);
            // 
            // pickListForCurrent
            // 
            resources.ApplyResources(this.pickListForCurrent, "pickListForCurrent");
            this.pickListForCurrent.BackColor = System.Drawing.SystemColors.Control;
            this.pickListForCurrent.Name = "pickListForCurrent";
            this.pickListForCurrent.ReadOnly = true;
            this.pickListForCurrent.SelectedServerNames = new string[0];
            this.f1HelpProvider.SetShowHelp(this.pickListForCurrent, ((bool)(resources.GetObject("pickListForCurrent.ShowHelp"))));
            this.pickListForCurrent.ShowIcons = false;
            this.pickListForCurrent.nodeSelectedEvent += new PISDKControls.NodeSelectedEvent(this.pickListForCurrent_nodeSelectedEvent);
            // 
            // GlobalOptionsDlg
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.srvNameResGrp);
            this.Controls.Add(this.authProcGroup);
            this.Controls.Add(this.defServerGrp);
            this.Controls.Add(this.timeoutsGrp);
            this.f1HelpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this.f1HelpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GlobalOptionsDlg";
            this.f1HelpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.GlobalOptionsDlg_Load);
            this.Shown += new System.EventHandler(this.GlobalOptionsDlg_Shown);
            this.timeoutsGrp.ResumeLayout(false);
            this.timeoutsGrp.PerformLayout();
            this.defServerGrp.ResumeLayout(false);
            this.defServerGrp.PerformLayout();
            this.srvNameResGrp.ResumeLayout(false);
            this.srvNameResGrp.PerformLayout();
            this.authProcGroup.ResumeLayout(false);
            this.authProcGroup.PerformLayout();
            this.ResumeLayout(false);



        }

        // Save off the initial values in the SDK

        string SaveDefaultConnectionTimeout;
        /// <summary>
        /// Kept as strings because okButton_Click compares them with the raw text box text, so
        /// typing "030" over a saved "30" counts as a change and is parsed and written.
        /// </summary>
        string SaveDefaultDataAcessTimeout;
        string SaveDefaultServer;
        /// <summary>
        /// These are compared with checkbox states mapped to 1 (checked) or 0. SaveDefByUser &gt; 0
        /// also decides how Shown fills the pick lists and whether OK writes the per-user server.
        /// </summary>
        int SaveAutoAdd;
        int SaveRetrieveIP;
        int SaveDefByUser;

        //Registry data
        string machineDefaultSrv = "";
        /// <summary>
        /// okButton_Click compares these with the pick list selections, and updates
        /// machineDefaultSrv after writing the shared default so later comparisons match.
        /// </summary>
        string userDefaultSrv = "";
        bool registryDataFetched = false;

        /// <summary>
        /// The one SDK instance that Load reads and okButton_Click writes.
        /// </summary>
        PISDK.PISDKClass piSDK = new PISDK.PISDKClass();

        NamedValues allAuthOptions = null;
        NamedValues currAuthOptions = null;
        /// <summary>
        /// Set only by enableAuthenticationProtocols(true), which runs after add, remove, clear or
        /// move. When it is true, OK skips the per-option comparisons and saves.
        /// </summary>
        bool isProcotolListChanged = false;
        /// <summary>
        /// Stays false until the end of Shown, so TextChanged events raised while Load fills the
        /// text boxes leave the OK button alone.
        /// </summary>
        bool isLoaded = false;
        NamedValues mappedOptNames = null;

        string initDefServerName = "";
        string initUsrServerName = "";

        /// <summary>
        /// Starts at 1, so if nothing replaces it, an unchecked allowLoginCB makes the options
        /// dirty on OK.
        /// </summary>
        int SaveAllowLogin = 1;

        #endregion

        /// <summary>
        /// Constructor of dialog
        /// </summary>
        public GlobalOptionsDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Load the form, read the options from the SDK, and the setup the form's 
        /// intial state.
        /// </summary>
        private void GlobalOptionsDlg_Load(Object sender, EventArgs e)
        {
            //Save out initial values.
            connTmoText.Text = SaveDefaultConnectionTimeout = piSDK.ConnectTimeout.ToString();
            // Assigning these texts raises TextChanged, but enableButtons does nothing yet because
            // isLoaded is still false.
            dacTmoText.Text = SaveDefaultDataAcessTimeout = piSDK.Timeout.ToString();
            try
            {
                // Reading the default server's name can throw. The catch reports the error and
                // makes the first entry of Servers the new default; with no servers,
                // SaveDefaultServer stays unset.
                SaveDefaultServer = piSDK.Servers.DefaultServer.Name;
            }
            catch (Exception)
            {
                MessageBox.Show(this, Resources.DEF_SRV_REMOVED
                    , Resources.CXN_ERR_TITLE
                    , MessageBoxButtons.OK
                    , MessageBoxIcon.Error);

                // The break means only the first server is ever used.
                foreach (PISDK.Server s in (PISDK.Servers)piSDK.Servers)
                {
                    piSDK.Servers.DefaultServer = s;
                    SaveDefaultServer = s.Name;
                    break;
                }

            }
            //Enable the authentication protocol buttons

            enableAuthenticationProtocols(false);
            // Reading Handle forces the window handle to exist. A DpiX above 96 means text is
            // scaled beyond the layout's design size.
            this.nonStdDPI = (Graphics.FromHwnd(this.Handle)).DpiX > 96;
            if (this.nonStdDPI)
            {
   
                // Shrinks all four groups when they no longer fit with equal side margins.
                // Example: form width 500 and Left 12 give 24 + width >= 484, so every group
                // becomes 500 - 16 - 24 = 460 wide.
                if ((2 * this.timeoutsGrp.Left + this.timeoutsGrp.Width) >= (this.Width - 16))
                    this.timeoutsGrp.Width = this.defServerGrp.Width = this.srvNameResGrp.Width
                        = this.authProcGroup.Width = this.Width - 16 - 2 * this.timeoutsGrp.Left;

                // Both protocol lists get the same height, ending 3 pixels above allowLoginCB.
                this.availProtLB.Height = this.allowLoginCB.Top - this.protOrderLB.Top - 3;
                this.protOrderLB.Height = this.availProtLB.Height;


                // OK and Cancel sit 3 pixels under the authentication group. Cancel's right edge
                // lines up with the group's, and OK sits 6 pixels to its left.
                this.okButton.Top = this.authProcGroup.Top + this.authProcGroup.Height + 3;
                this.cancelButton.Top = this.okButton.Top;

                this.cancelButton.Left = this.authProcGroup.Width + this.authProcGroup.Left - this.cancelButton.Width;
                this.okButton.Left = this.cancelButton.Left - this.okButton.Width - 6;

            }

            try
            {
                // A missing help file is ignored; F1 help then simply has no namespace.
                f1HelpProvider.HelpNamespace = Utility.getHelpFile();
            }
            catch (Exception)
            {
                //Could not get help file, non fatal.
            }

        }//end Load

        /// <summary>
        /// The form has been "shown" so do clean up, and finalize the state of the form and loaded data, so that
        /// pickList is set correctly.
        /// </summary>
        private void GlobalOptionsDlg_Shown(Object sender, EventArgs e)
        {
            // Called first because the lines below read SaveDefByUser, userDefaultSrv and
            // machineDefaultSrv, which Load does not set.
            loadOptionsInfo();
            
            overrideSrvCB.Checked = (SaveDefByUser > 0);
            pickListOverride.Enabled = overrideSrvCB.Checked;

            //if the default server is set per user, show both the user's and the machine's server.
            if (SaveDefByUser > 0)
            {
                // In per-user mode the override list shows the user's server and the other list
                // shows the machine's.
                pickListOverride.SelectedServerName = userDefaultSrv;
                pickListForCurrent.SelectedServerName = machineDefaultSrv;
            }
            else
            {
                //Just set to the first server in the list.
                foreach (PISDK.Server srv in (PISDK.Servers)piSDK.Servers)
                {
                    // Otherwise only the override list is seeded, with the first server.
                    pickListOverride.SelectedServerName = srv.Name;
                    break;
                }
            }

            // Set last, so enableButtons starts gating OK only after the lists are seeded.
            isLoaded = true;

        }//end form shown

        

        /// <summary>
        /// The user has said, go update the SDK settings.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            //Warn about authentication list being empty.

            DialogResult dlgResult;
            // An empty protocol order list asks for confirmation. Choosing Cancel returns with the
            // dialog still open and nothing written.
            if (this.protOrderLB.Items.Count <1)
            {
                dlgResult  = MessageBox.Show(this
                    , Resources.GLOB_OPTS_ERR1
                    , Resources.GLOB_OPTS_TITLE
                    , MessageBoxButtons.OKCancel
                    , MessageBoxIcon.Warning);
                if (dlgResult == DialogResult.Cancel)
                {
                    return;
                }    
            }

            if (SaveDefaultConnectionTimeout != connTmoText.Text)
            {
                // Once the dialog has loaded, enableButtons disables OK whenever either text is
                // not a positive integer, so Parse sees text that has already passed that check.
                piSDK.ConnectTimeout = Int32.Parse(connTmoText.Text);
            }

            if (SaveDefaultDataAcessTimeout != dacTmoText.Text)
            {
                piSDK.Timeout = Int32.Parse(dacTmoText.Text);
            }
            
            //The options are dirty if the protocol list or any of the other options changed
            bool isDirty = isProcotolListChanged;

            if (!isDirty)
            {
                int thisVal = (this.overrideSrvCB.Checked ? 1 : 0);
                if (SaveDefByUser != thisVal)
                    isDirty = true;
                // In per-user mode, a non-empty machine selection that differs from the loaded one
                // also marks the options dirty.
                if (SaveDefByUser > 0 && machineDefaultSrv != pickListForCurrent.SelectedServerName && this.pickListForCurrent.SelectedServerName != "")
                    isDirty = true;
                

    
                thisVal = (autoAddCB.Checked ? 1 : 0);
                if (thisVal != SaveAutoAdd)
                    isDirty = true;
                
                thisVal = (resolveNameCB.Checked? 1 : 0);
                if (thisVal != SaveRetrieveIP)
                    isDirty = true;

                thisVal = (allowLoginCB.Checked ? 1 : 0);
                if (thisVal != SaveAllowLogin)
                    isDirty = true;



            }//end !isdirty

            // The registry-backed options are written only when something differs from the saved
            // state.
            if (isDirty)
            {
                saveOptionsInfo();
            }

            //the default server is used by everyone
            //Do this only if it was changed...

            if (this.pickListForCurrent.SelectedServerName != "" && this.pickListForCurrent.SelectedServerName != machineDefaultSrv)
            {
                piSDK.Servers.DefaultServer = pickListForCurrent.SelectedServer;
                machineDefaultSrv = this.pickListForCurrent.SelectedServerName;
            }

            //this is the default server for the user
            if ( SaveDefByUser > 0 && pickListOverride.SelectedServerName != "" && pickListOverride.SelectedServerName != userDefaultSrv)
            {
               piSDK.Servers.DefaultServer = pickListOverride.SelectedServer;
               
            }

            // The OK button has no DialogResult of its own, unlike cancelButton, so it is set here
            // before closing.
            this.DialogResult = DialogResult.OK;
            this.Close();

        }//end okButton_Click

        private void overrideSrvCB_CheckedChanged(object sender, System.EventArgs e)
        {
            pickListOverride.Enabled = overrideSrvCB.Checked;

        }
        
        /// <summary>
        /// Only a pick that differs from the server captured in Load re-checks the OK button.
        /// </summary>
        private void pickListForCurrent_nodeSelectedEvent(object sender, ServerSelectedEventArgs e)
        {
            if (e.SelectedServerName != SaveDefaultServer)
            {
                this.enableButtons();
            }

        }
        private void pickListOverride_nodeSelectedEvent(object sender, ServerSelectedEventArgs e)
        {

             this.enableButtons();

        }

        private void connTmoText_TextChanged(object sender, EventArgs e)
        {
            this.enableButtons();
        }

        private void autoAddCB_CheckedChanged(object sender, EventArgs e)
        {
            // resolveNameCB is usable only while autoAddCB is checked.
            this.resolveNameCB.Enabled = this.autoAddCB.Checked;
        }

        //Handlers for authentication options
        private void protOrderLB_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selection changes only refresh button states; they do not mark the list changed.
            enableAuthenticationProtocols(false);
        }
        private void availProtLB_SelectedIndexChanged(object sender, EventArgs e)
        {
            enableAuthenticationProtocols(false);
        }

        private void addProtBtn_Click(object sender, EventArgs e)
        {
            // addProtBtn is enabled only when an available item is selected and not already in the
            // order list, so this adds no duplicates.
            protOrderLB.Items.Add(availProtLB.SelectedItem);
            enableAuthenticationProtocols(true);
        }

        private void remProtBtn_Click(object sender, EventArgs e)
        {
            // remProtBtn is enabled only while an item is selected, so SelectedIndex is valid
            // here.
            protOrderLB.Items.RemoveAt(this.protOrderLB.SelectedIndex);
            enableAuthenticationProtocols(true);
        }

        private void remAllBtn_Click(object sender, EventArgs e)
        {
            protOrderLB.Items.Clear();
            enableAuthenticationProtocols(true);
        }

        private void upArrowBtn_Click(object sender, EventArgs e)
        {
            // upArrowBtn is enabled only when SelectedIndex > 0, so idx - 1 is valid. Example: idx
            // 2 is removed and reinserted at 1.
            int idx = protOrderLB.SelectedIndex;
            object val = protOrderLB.SelectedItem;
            protOrderLB.Items.RemoveAt(idx);
            protOrderLB.Items.Insert(idx-1, val);

            enableAuthenticationProtocols(true);
        }

        private void downArrowBtn_Click(object sender, EventArgs e)
        {
            // downArrowBtn requires idx < Count - 1, so idx + 1 is within the list after removal.
            // Example: with 3 items and idx 1, two remain and the item is inserted at 2, the end.
            int idx = protOrderLB.SelectedIndex;
            object val = protOrderLB.SelectedItem;
            
            protOrderLB.Items.RemoveAt(idx);
            protOrderLB.Items.Insert(idx+1, val);

            enableAuthenticationProtocols(true);
        }

        #region UIHelpers

        private void enableButtons()
        {
            if (isLoaded)
            {
                // TryParse writes 0 on failure, so "abc", "0" or an empty box all leave OK
                // disabled.
                int dtCC = -1;
                int cntC = -1;
                Int32.TryParse(this.dacTmoText.Text, out dtCC);
                Int32.TryParse(this.connTmoText.Text, out cntC);

                this.okButton.Enabled = (dtCC > 0 && cntC > 0);

            }

        }
        private void enableAuthenticationProtocols(bool setDirty)
        {
            // hasItem is true when a protocol is selected in the order list.
            bool hasItem = (protOrderLB.SelectedIndex > -1);

            // Up needs a selected item above the first; down needs one above the last.
            upArrowBtn.Enabled = (protOrderLB.SelectedIndex > 0);
            downArrowBtn.Enabled = (hasItem && protOrderLB.SelectedIndex < protOrderLB.Items.Count - 1);

            addProtBtn.Enabled = (availProtLB.SelectedIndex >= 0 && !(protOrderLB.Items.Contains(availProtLB.SelectedItem)));
            remProtBtn.Enabled = hasItem;
            remAllBtn.Enabled = protOrderLB.Items.Count >0;

            // Only the list-editing buttons pass true; selection changes pass false.
            if (setDirty)
            {
                isProcotolListChanged = true;
            }
        }

        #endregion

    }//end GlobalOptionsDlg
}
