/*
 * A Windows Forms dialog that edits one PIPtLstDR data reference: its server, one or more tag
 * names, the retrieval and time range settings, the units of measure and the read-only flag. The
 * constructor builds the controls and checks the SDK version once. The Load handler then copies
 * the data reference's current values into the controls. The selection-changed handlers keep
 * dependent controls enabled or visible to match the chosen methods. On OK, GetValuesFromForm
 * checks every input and writes the values back with config events suspended; any failure keeps
 * the dialog open. The static version flags are shared by every instance and choose which help
 * topic opens.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;
using OSIsoft.AF;
using OSIsoft.AF.PI;
using OSIsoft.AF.Asset.DataReference;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Configuration dialog for the PIPtLstDR data reference.
    /// </summary>
    public class PIPtLstDRConfig : OSIsoft.AF.UI.AFFormBase
    {
        /// <summary>
        /// Three-state flag: -1 means the SDK version has not been read yet, 1 means 2.6 or later,
        /// 0 means older. It is static, so the version is read at most once per process, unless the
        /// version attribute is missing, in which case it stays -1 and every new dialog tries
        /// again.
        /// </summary>
        private static int isAF26SDKOrGreater = -1;
        /// <summary>
        /// Only set when the version check at construction runs; until then it stays false, so help
        /// falls back to the oldest topic choice.
        /// </summary>
        private static bool isAF27SDKOrGreater = false;
        private static bool isAF285SDKOrGreater = false;

        /// <summary>
        /// The data reference being edited; every load, validation and save step reads or writes it
        /// directly.
        /// </summary>
        private PIPtLstDR m_dataReference;

        /// <summary>
        /// c'tor.
        /// </summary>
        /// <param name="dataReference">The PIPtLstDR.</param>
        /// <param name="readOnly">Whether the dialog box should be read-only.</param>
        public PIPtLstDRConfig(PIPtLstDR dataReference, bool readOnly)
        {
            if (isAF26SDKOrGreater == -1 && dataReference != null)
            {
                System.Reflection.Assembly assembly = dataReference.GetType().Assembly;
                System.Reflection.AssemblyFileVersionAttribute versionAttr = Attribute.GetCustomAttribute(assembly, typeof(System.Reflection.AssemblyFileVersionAttribute)) as System.Reflection.AssemblyFileVersionAttribute;
                if (versionAttr != null)
                {
                    isAF26SDKOrGreater = new System.Version(versionAttr.Version) >= new System.Version(2, 6) ? 1 : 0;
                    isAF27SDKOrGreater = new System.Version(versionAttr.Version) >= new System.Version(2, 7);
                                isAF285SDKOrGreater = new System.Version(versionAttr.Version) >= new System.Version(2, 8, 5);
                }
            }

            InitializeComponent();

            // Captured right after InitializeComponent, so SetTheDialogFont can tell later whether
            // anything has replaced the designer font before the dialog is shown.
            mOriginalFont = Font;

            // The tag button shows image index 1 of imageList1, which the designer keys as
            // "Find.bmp".
            btnTag.ImageList = imageList1;
            btnTag.ImageIndex = 1;

            m_dataReference = dataReference;

            // In read-only mode the editable controls are locked or hidden rather than removed, so
            // the Load handler can still fill them in.
            if (readOnly == true)
            {
                // Set form read-only or invisible
                comboServer.ReadOnly = true;
                btnServer.Visible = false;
                txtTag.ReadOnly = true;
                btnTag.Visible = false;
                btnReadOnly.Enabled = false;
                comboTimeMethod.ReadOnly = true;
                txtRelativeTime.ReadOnly = true;
                comboTimeRangeMethod.ReadOnly = true;
                comboTimeRangeBasis.ReadOnly = true;
                txtPercentGood.ReadOnly = true;
                comboUOM.ReadOnly = true;
                comboRateUOM.ReadOnly = true;
                btnOK.Visible = false;
                btnOK.Enabled = false;
                // Moves Cancel to the midpoint between the OK and Cancel positions, because OK is
                // hidden. It is relabelled as Close and made the accept button, so Enter also
                // closes the dialog.
                btnCancel.Left = (btnOK.Left + btnCancel.Left) / 2;
                btnCancel.Text = Properties.Resources.BTN_Close;
                AcceptButton = btnCancel;
            }

            // Runs last, after the controls exist and the data reference is stored.
            SetDefaultRegistryKey();
        }

        /// <summary>
        /// Sets the current font back to Windows standard; this keeps designer standard.
        /// </summary>
        protected void SetTheDialogFont()
        {
            // We need to set our dialog font after the font has been localized OnLoad.
            // However, this can only be done if the DataReference implementor has not let the base implementation under it go and overrode the font; hence, the checks.
            if (!DesignMode)
            {
                // The localized dialog font is applied only when Font still equals the font
                // captured in the constructor; a font set by a derived dialog is left alone, but
                // scaling is still performed.
                if (Equals(mOriginalFont, Font))
                {
                    AFLocalization.SetDialogFont(this);
                }

                PerformAutoScale();
            }
        }

        /// <summary>
        /// The OnLoad routine is used to intialize controls based on the actual state sof the member variables.
        /// </summary>
        /// <param name="e">The OnLoad property event.</param>
        protected override void OnLoad(EventArgs e)
        {
            // Before the OnLoad is called on Form Base, we must set the dialog font back
            // to Windows--so that if we use the OSIsoft form base, the localization does the right thing...
            SetTheDialogFont();

            // Must come after SetTheDialogFont, because the base OnLoad works with whatever font
            // is current at that point.
            base.OnLoad(e);

            // AutoSize of the Dialog should be set to false here (since this is the last
            // event before the Dialog is drawn and after the AutoSize was initialized during the load event) 
            AutoSize = false;
        }

        /// <summary>
        /// Handler for the Load event.
        /// </summary>
        private void PIPtLstDRConfig_Load(object sender, System.EventArgs e)
        {
            string serverName;
            string tagName;

            // Reads the stored server and tag, which may be empty when nothing has been configured
            // yet.
            serverName = m_dataReference.PIServer;
            tagName = m_dataReference.TagName;

            PIServers piServers = new PIServers();

            foreach (PIServer server in piServers)
            {
                comboServer.Items.Add(server.Name);
            }

            // FindStringExact ignores case, so a stored "srv1" still selects a listed "SRV1". When
            // no item matches, the server collection is asked for the name, and that server's
            // listed name is used if the combo contains it.
            int idx = comboServer.FindStringExact(serverName);
            if (idx >= 0)
            {
                comboServer.SelectedIndex = idx;
            }
            else
            {
                try
                {
                    PIServer dataServer = piServers[serverName];
                    if (dataServer != null)
                    {
                        idx = comboServer.FindStringExact(dataServer.Name);
                        if (idx >= 0)
                        {
                            comboServer.SelectedIndex = idx;
                        }
                        else
                        {
                            comboServer.Text = serverName;
                        }
                    }
                    else
                    {
                        comboServer.Text = serverName;
                    }
                }
                catch
                {
                    comboServer.Text = serverName;
                }
            }

            txtTag.Text = tagName;

            // The UOM combos are filled before the retrieval combos. EnableRateConversion, called
            // inside InitializeUOM, treats empty retrieval combos as allowing rate conversion.
            InitializeUOM();

            PIPointDRConfig.AddEnumerations(comboTimeMethod, typeof(RetrievalType));
            PIPointDRConfig.SelectTag(comboTimeMethod, m_dataReference.TimeMethod);
            // Relative time matters only when a time method is chosen;
            // comboTimeMethod_SelectedIndexChanged applies the same rule after the user changes
            // the method.
            txtRelativeTime.Enabled = (m_dataReference.TimeMethod != RetrievalType.NotSupported);
            txtRelativeTime.Text = m_dataReference.RelativeTime;

            PIPointDRConfig.AddEnumerations(comboTimeRangeMethod, typeof(RangeRetrievalType));
            PIPointDRConfig.SelectTag(comboTimeRangeMethod, m_dataReference.TimeRangeMethod);

            PIPointDRConfig.AddEnumerations(comboTimeRangeBasis, typeof(CalculationBasis));
            PIPointDRConfig.SelectTag(comboTimeRangeBasis, m_dataReference.TimeRangeBasis);

            // The calculation basis is disabled for five range types: NotSupported, Delta,
            // StartTime, Minimum and Maximum. GetValuesFromForm forces TimeWeighted for the same
            // five.
            comboTimeRangeBasis.Enabled = (
                m_dataReference.TimeRangeMethod != RangeRetrievalType.NotSupported &&
                m_dataReference.TimeRangeMethod != RangeRetrievalType.Delta &&
                m_dataReference.TimeRangeMethod != RangeRetrievalType.StartTime &&
                m_dataReference.TimeRangeMethod != RangeRetrievalType.Minimum &&
                m_dataReference.TimeRangeMethod != RangeRetrievalType.Maximum
                );

            txtPercentGood.Text = m_dataReference.TimeRangeMinPercentGood.ToString(System.Globalization.CultureInfo.CurrentCulture);
            // Minimum percent good is disabled for only three range types, so Minimum and Maximum
            // still use it. This matches the parse condition in GetValuesFromForm.
            txtPercentGood.Enabled = (
                m_dataReference.TimeRangeMethod != RangeRetrievalType.NotSupported &&
                m_dataReference.TimeRangeMethod != RangeRetrievalType.Delta &&
                m_dataReference.TimeRangeMethod != RangeRetrievalType.StartTime
                );

            btnReadOnly.Checked = m_dataReference.ReadOnly;

        }

        /// <summary>
        /// Initialize the UOM comboboxes.
        /// </summary>
        private void InitializeUOM()
        {
            UOMs uoms;

            // Use category UOM list by default
            if (m_dataReference.Attribute.DefaultUOM != null)
                uoms = m_dataReference.Attribute.DefaultUOM.Class.UOMs;
            else
                uoms = m_dataReference.SafeGetPISystem.UOMDatabase.UOMs;

            foreach (OSIsoft.AF.UnitsOfMeasure.UOM uom in uoms)
            {
                comboUOM.Items.Add(uom.Abbreviation);
            }

            // Turning off sorting lets the label inserted next stay at index 0 instead of being
            // placed by sort order; the abbreviations already added keep the sorted order they
            // were given.
            comboUOM.Sorted = false;

            // Select default UOM, if set
            if (m_dataReference.Attribute.DefaultUOM != null)
                comboUOM.Items.Insert(0, OSIsoft.AF.AFBackwardCompatibility.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, OSIsoft.AF.Asset.DataReference.Properties.Resources.LABEL_Default, m_dataReference.Attribute.DefaultUOM.Abbreviation));
            else
                comboUOM.Items.Insert(0, OSIsoft.AF.Asset.DataReference.Properties.Resources.LABEL_None);

            if (comboUOM.Items.Count > 0)
            {
                if (m_dataReference.UOM != null)
                {
                    if (!PIPointDRConfig.SetComboSelection(comboUOM, m_dataReference.UOM.Abbreviation))
                        comboUOM.SelectedIndex = 0;
                }
                else
                    comboUOM.SelectedIndex = 0;
            }

            // The rate UOM list is filled first and its visibility set before the stored rate UOM
            // is selected. The selection is restored only when rate conversion is on and a rate
            // UOM is stored.
            PIPointDRConfig.FillTimeUOMCombo(m_dataReference.SafeGetPISystem, comboRateUOM);
            EnableRateConversion();
            if (m_dataReference.RateConversion && m_dataReference.RateUOM != null)
                PIPointDRConfig.SetComboSelection(comboRateUOM, m_dataReference.RateUOM.Name);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds the image list created in InitializeComponent; it is disposed only
            // on an explicit Dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Overrides the OnHelpRequested method to register help topic using help provider.
        /// </summary>
        /// <param name="hevent">help event args used to override into this method.</param>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            if (hevent == null)
            {
                throw new ArgumentNullException("hevent");
            }

            // The flags are checked newest first, so a 2.8.5 SDK uses the first help file even
            // though the 2.7 flag is also true.
            if (isAF285SDKOrGreater)
{
                                AFHelp.ShowHelpTopic("AF.chm", "GUID-AEB2411F-5E73-42A1-ACE9-6C2F7F263290.html");
            }
else if (isAF27SDKOrGreater)
            {
                AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", "GUID-AEB2411F-5E73-42A1-ACE9-6C2F7F263290.html");
            }
            else
            {
                AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", isAF26SDKOrGreater > 0 ? "GUID-180C3C11-7CAE-4D18-B486-B9D61A88A208.html" : "ConfiguringThePIPointDataArrayReference.htm");
            }

            // Marking the event handled stops the base form from running its own help handling
            // after the topic has been shown.
            hevent.Handled = true;
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PIPtLstDRConfig));
            this.comboServer = new MyComboBox();
            this.labelPIServer = new System.Windows.Forms.Label();
            this.btnServer = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnTag = new System.Windows.Forms.Button();
            this.txtTag = new System.Windows.Forms.TextBox();
            this.labelTagNames = new System.Windows.Forms.Label();
            this.grpRetrieval = new System.Windows.Forms.GroupBox();
            this.txtRelativeTime = new System.Windows.Forms.TextBox();
            this.labelRelativeTime = new System.Windows.Forms.Label();
            this.txtPercentGood = new System.Windows.Forms.TextBox();
            this.labelCalculationBasis = new System.Windows.Forms.Label();
            this.comboTimeRangeBasis = new MyComboBox();
            this.labelRetrieval = new System.Windows.Forms.Label();
            this.comboTimeMethod = new MyComboBox();
            this.labelByTimeRange = new System.Windows.Forms.Label();
            this.comboTimeRangeMethod = new MyComboBox();
            this.labelMinPercentGood = new System.Windows.Forms.Label();
            this.btnReadOnly = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpUOM = new System.Windows.Forms.GroupBox();
            this.lblRate = new System.Windows.Forms.Label();
            this.comboRateUOM = new MyComboBox();
            this.labelUOM = new System.Windows.Forms.Label();
            this.comboUOM = new MyComboBox();
            this.grpRetrieval.SuspendLayout();
            this.grpUOM.SuspendLayout();
            this.SuspendLayout();
            // 
            // comboServer
            // 
            resources.ApplyResources(this.comboServer, "comboServer");
            this.comboServer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboServer.Name = "comboServer";
            this.comboServer.ReadOnly = false;
            this.comboServer.Sorted = true;
            // 
            // labelPIServer
            // 
            resources.ApplyResources(this.labelPIServer, "labelPIServer");
            this.labelPIServer.Name = "labelPIServer";
            // 
            // btnServer
            // 
            resources.ApplyResources(this.btnServer, "btnServer");
            this.btnServer.ImageList = this.imageList1;
            this.btnServer.Name = "btnServer";
            this.btnServer.Click += new System.EventHandler(this.btnServer_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
            this.imageList1.Images.SetKeyName(0, "properties.bmp");
            this.imageList1.Images.SetKeyName(1, "Find.bmp");
            this.imageList1.Images.SetKeyName(2, "dots.bmp");
            // 
            // btnTag
            // 
            resources.ApplyResources(this.btnTag, "btnTag");
            this.btnTag.Name = "btnTag";
            this.btnTag.Click += new System.EventHandler(this.btnTag_Click);
            // 
            // txtTag
            // 
            resources.ApplyResources(this.txtTag, "txtTag");
            this.txtTag.Name = "txtTag";
            // 
            // labelTagNames
            // 
            resources.ApplyResources(this.labelTagNames, "labelTagNames");
            this.labelTagNames.Name = "labelTagNames";
            // 
            // grpRetrieval
            // 
            resources.ApplyResources(this.grpRetrieval, "grpRetrieval");
            this.grpRetrieval.Controls.Add(this.txtRelativeTime);
            this.grpRetrieval.Controls.Add(this.labelRelativeTime);
            this.grpRetrieval.Controls.Add(this.txtPercentGood);
            this.grpRetrieval.Controls.Add(this.labelCalculationBasis);
            this.grpRetrieval.Controls.Add(this.comboTimeRangeBasis);
            this.grpRetrieval.Controls.Add(this.labelRetrieval);
            this.grpRetrieval.Controls.Add(this.comboTimeMethod);
            this.grpRetrieval.Controls.Add(this.labelByTimeRange);
            this.grpRetrieval.Controls.Add(this.comboTimeRangeMethod);
            this.grpRetrieval.Controls.Add(this.labelMinPercentGood);
            this.grpRetrieval.Name = "grpRetrieval";
            this.grpRetrieval.TabStop = false;
            // 
            // txtRelativeTime
            // 
            resources.ApplyResources(this.txtRelativeTime, "txtRelativeTime");
            this.txtRelativeTime.Name = "txtRelativeTime";
            // 
            // labelRelativeTime
            // 
            resources.ApplyResources(this.labelRelativeTime, "labelRelativeTime");
            this.labelRelativeTime.Name = "labelRelativeTime";
            // 
            // txtPercentGood
            // 
            resources.ApplyResources(this.txtPercentGood, "txtPercentGood");
            this.txtPercentGood.Name = "txtPercentGood";
            // 
            // labelCalculationBasis
            // 
            resources.ApplyResources(this.labelCalculationBasis, "labelCalculationBasis");
            this.labelCalculationBasis.Name = "labelCalculationBasis";
            // 
            // comboTimeRangeBasis
            // 
            resources.ApplyResources(this.comboTimeRangeBasis, "comboTimeRangeBasis");
            this.comboTimeRangeBasis.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboTimeRangeBasis.Name = "comboTimeRangeBasis";
            this.comboTimeRangeBasis.ReadOnly = false;
            this.comboTimeRangeBasis.Sorted = true;
            this.comboTimeRangeBasis.SelectedIndexChanged += new System.EventHandler(this.comboTimeRangeBasis_SelectedIndexChanged);
            // 
            // labelRetrieval
            // 
            resources.ApplyResources(this.labelRetrieval, "labelRetrieval");
            this.labelRetrieval.Name = "labelRetrieval";
            // 
            // comboTimeMethod
            // 
            resources.ApplyResources(this.comboTimeMethod, "comboTimeMethod");
            this.comboTimeMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboTimeMethod.Name = "comboTimeMethod";
            this.comboTimeMethod.ReadOnly = false;
            this.comboTimeMethod.Sorted = true;
            this.comboTimeMethod.SelectedIndexChanged += new System.EventHandler(this.comboTimeMethod_SelectedIndexChanged);
            // 
            // labelByTimeRange
            // 
            resources.ApplyResources(this.labelByTimeRange, "labelByTimeRange");
            this.labelByTimeRange.Name = "labelByTimeRange";
            // 
            // comboTimeRangeMethod
            // 
            resources.ApplyResources(this.comboTimeRangeMethod, "comboTimeRangeMethod");
            this.comboTimeRangeMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboTimeRangeMethod.Name = "comboTimeRangeMethod";
            this.comboTimeRangeMethod.ReadOnly = false;
            this.comboTimeRangeMethod.Sorted = true;
            this.comboTimeRangeMethod.SelectedIndexChanged += new System.EventHandler(this.comboTimeRangeMethod_SelectedIndexChanged);
            // 
            // labelMinPercentGood
            // 
            resources.ApplyResources(this.labelMinPercentGood, "labelMinPercentGood");
            this.labelMinPercentGood.Name = "labelMinPercentGood";
            // 
            // btnReadOnly
            // 
            resources.ApplyResources(this.btnReadOnly, "btnReadOnly");
            this.btnReadOnly.Name = "btnReadOnly";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // grpUOM
            // 
            resources.ApplyResources(this.grpUOM, "grpUOM");
            this.grpUOM.Controls.Add(this.lblRate);
            this.grpUOM.Controls.Add(this.comboRateUOM);
            this.grpUOM.Controls.Add(this.labelUOM);
            this.grpUOM.Controls.Add(this.comboUOM);
            this.grpUOM.Name = "grpUOM";
            this.grpUOM.TabStop = false;
            // 
            // lblRate
            // 
            resources.ApplyResources(this.lblRate, "lblRate");
            this.lblRate.Name = "lblRate";
            // 
            // comboRateUOM
            // 
            resources.ApplyResources(this.comboRateUOM, "comboRateUOM");
            this.comboRateUOM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboRateUOM.Name = "comboRateUOM";
            this.comboRateUOM.ReadOnly = false;
            this.comboRateUOM.Sorted = true;
            // 
            // labelUOM
            // 
            resources.ApplyResources(this.labelUOM, "labelUOM");
            this.labelUOM.Name = "labelUOM";
            // 
            // comboUOM
            // 
            resources.ApplyResources(this.comboUOM, "comboUOM");
            this.comboUOM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboUOM.Name = "comboUOM";
            this.comboUOM.ReadOnly = false;
            this.comboUOM.Sorted = true;
            // 
            // PIPtLstDRConfig
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.grpRetrieval);
            this.Controls.Add(this.btnReadOnly);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.labelTagNames);
            this.Controls.Add(this.labelPIServer);
            this.Controls.Add(this.comboServer);
            this.Controls.Add(this.btnServer);
            this.Controls.Add(this.txtTag);
            this.Controls.Add(this.btnTag);
            this.Controls.Add(this.grpUOM);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PIPtLstDRConfig";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.PIPtLstDRConfig_Load);
            this.grpRetrieval.ResumeLayout(false);
            this.grpRetrieval.PerformLayout();
            this.grpUOM.ResumeLayout(false);
            this.grpUOM.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// The MyComboBox fields expose the ReadOnly property that the constructor sets when the
        /// dialog is opened read-only.
        /// </summary>
        private MyComboBox comboServer;
        private System.Windows.Forms.Button btnServer;
        private System.Windows.Forms.Button btnTag;
        private System.Windows.Forms.TextBox txtTag;
        private System.Windows.Forms.TextBox txtPercentGood;
        private MyComboBox comboTimeRangeBasis;
        private System.Windows.Forms.Label labelRetrieval;
        private MyComboBox comboTimeMethod;
        private MyComboBox comboTimeRangeMethod;
        private System.Windows.Forms.CheckBox btnReadOnly;

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox grpUOM;
        private System.Windows.Forms.Label lblRate;
        private MyComboBox comboRateUOM;
        private System.Windows.Forms.Label labelUOM;
        private MyComboBox comboUOM;
        private System.Windows.Forms.Label labelPIServer;
        private System.Windows.Forms.Label labelTagNames;
        private System.Windows.Forms.GroupBox grpRetrieval;
        private System.Windows.Forms.Label labelCalculationBasis;
        private System.Windows.Forms.Label labelByTimeRange;
        private System.Windows.Forms.Label labelMinPercentGood;
        private System.Windows.Forms.Label labelRelativeTime;
        private System.Windows.Forms.TextBox txtRelativeTime;
        private System.Windows.Forms.ImageList imageList1;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The original font of the dialog.
        /// </summary>
        private Font mOriginalFont;

        /// <summary>
        /// Enables or Disables the rate conversion component based upon the selected time range method.
        /// </summary>
        private void EnableRateConversion()
        {
            // The data reference can be null here, because the designer-wired handlers may fire
            // while controls are being filled.
            if (m_dataReference != null)
            {
                bool isVisible = true;
                // With empty combos, rate conversion stays visible by default; otherwise both the
                // range method and the basis must be present before ValidRateConversion decides.
                if (comboTimeRangeMethod.Items.Count > 0)
                {
                    RangeRetrievalType rangeType = GetRangeRetrievalType();

                    if (comboTimeRangeBasis.Items.Count > 0)
                    {
                        CalculationBasis basisType = GetCalculationBasis();
                        isVisible = PIBaseDR.ValidRateConversion(rangeType.ToString(), basisType.ToString());
                    }
                }

                // The rate combo is shown whenever conversion is valid, but it is enabled only
                // when the time UOM list actually has entries. The label follows the combo's
                // visibility.
                comboRateUOM.Enabled = isVisible && comboRateUOM.Items.Count > 0;
                comboRateUOM.Visible = isVisible;
                lblRate.Visible = comboRateUOM.Visible;
            }
        }

        /// <summary>
        /// Gets the retrieval type selected.
        /// </summary>
        private RetrievalType GetRetrievalType()
        {
            // The initial value is always overwritten by one of the two branches.
            RetrievalType retrievalType = RetrievalType.NotSupported;
            // If there is nothing in the combobox, these calls will return null
            // The function will not be called because we have set the enabled state of the form elements to false.
            object retrieval = PIPointDRConfig.GetSelectedTag(comboTimeMethod, typeof(RetrievalType));
            if (retrieval != null)
            {
                retrievalType = (RetrievalType)retrieval;
            }
            else
            {
                // With no tagged selection, the combo's display text is passed to GetDefaultString
                // together with the stored method's enum type, and the result is cast back to that
                // enum.
                retrievalType = (RetrievalType)PIPointDRConfig.GetDefaultString(m_dataReference.TimeMethod.GetType(), comboTimeMethod.Text);
            }
            return retrievalType;
        }

        /// <summary>
        /// Gets the range retrieval type selected.
        /// </summary>
        private RangeRetrievalType GetRangeRetrievalType()
        {
            RangeRetrievalType rangeRetrievalType = RangeRetrievalType.NotSupported;
            // If there is nothing in the combobox, these calls will return null
            // The function will not be called because we have set the enabled state of the form elements to false.
            object rangeRetrieval = PIPointDRConfig.GetSelectedTag(comboTimeRangeMethod, typeof(RangeRetrievalType));

            if (rangeRetrieval != null)
            {
                rangeRetrievalType = (RangeRetrievalType)rangeRetrieval;
            }
            else
            {
                rangeRetrievalType = (RangeRetrievalType)PIPointDRConfig.GetDefaultString(m_dataReference.TimeRangeMethod.GetType(), comboTimeRangeMethod.Text);
            }
            return rangeRetrievalType;
        }

        /// <summary>
        /// Gets the calculation basis type selected.
        /// </summary>
        private CalculationBasis GetCalculationBasis()
        {
            // Same pattern as GetRetrievalType, for the calculation basis combo and the stored
            // TimeRangeBasis type.
            CalculationBasis calculationBasisType = CalculationBasis.TimeWeighted;
            // If there is nothing in the combobox, these calls will return null
            // The function will not be called because we have set the enabled state of the form elements to false.
            object objBasis = PIPointDRConfig.GetSelectedTag(comboTimeRangeBasis, typeof(CalculationBasis));
            if (objBasis != null)
            {
                calculationBasisType = (CalculationBasis)objBasis;
            }
            else
            {
                calculationBasisType = (CalculationBasis)PIPointDRConfig.GetDefaultString(m_dataReference.TimeRangeBasis.GetType(), comboTimeRangeBasis.Text);
            }
            return calculationBasisType;
        }

        /// <summary>
        /// Get the values from form.
        /// </summary>
        private bool GetValuesFromForm()
        {
            // anError tracks whether a failure has already been reported, so the finally block
            // does not show a second message for the same call.
            bool anError = false;
            PIPoint piPoint = null;

            try
            {
                // Config events stay suspended until the finally block resumes them, which happens
                // on every exit path, including the early validation returns.
                m_dataReference.SuspendConfigEvents();

                // PI Server
                string serverName = string.Empty;
                string tagName = string.Empty;

                serverName = comboServer.Text;

                // An empty tag box is rejected before any trimming, so text made only of spaces
                // passes this check and is saved as an empty trimmed name.
                if (txtTag.Text.Length <= 0)
                {
					// Every message box in this method passes RTL reading and right-align options
					// when the form is right-to-left, and zero otherwise.
					MessageBox.Show(this, Properties.Resources.ERR_TagNameCannotBeBlank, Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0);
                    return false;
                }
                else
                    tagName = txtTag.Text.Trim();

                // The tag is resolved only when the server or tag text differs from the stored
                // values; an unchanged pair leaves piPoint null.
                if ((serverName != m_dataReference.PIServer) || (tagName != m_dataReference.TagName))
                {
                    try
                    {
                        piPoint = m_dataReference.ResolveTag(serverName, tagName);
                    }
                    catch (Exception ex)
                    {
                        string report = ex.Message;
						// Cancel is the default button, so pressing Enter aborts and returns focus
						// to the tag box. Choosing OK continues saving the unresolved name, with
						// piPoint left null.
						if (MessageBox.Show(this, report, Properties.Resources.TITLE_Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2, (RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0) != DialogResult.OK)
                        {
                            txtTag.Focus();
                            return false;
                        }
                    }
                }

                // Retrieval Method
                RetrievalType retrievalType = GetRetrievalType();

                // Retrieval Range Method
                RangeRetrievalType rangeType = GetRangeRetrievalType();

                // Calculation Basis
                CalculationBasis calculationBasis = GetCalculationBasis();

                // Relative Time
                string relativeTime = txtRelativeTime.Text.Trim();
                // A leading asterisk is dropped, so "*-1h" is stored as "-1h". A lone "*" becomes
                // empty and then counts as blank for the check that follows.
                if (relativeTime.StartsWith("*", StringComparison.Ordinal))
                {
                    // If time is expressed as "*", remove.
                    relativeTime = relativeTime.Substring(1);
                }

                // The two time-range retrieval methods need a relative time; the other methods
                // accept an empty one.
                if ((retrievalType == RetrievalType.TimeRange) || (retrievalType == RetrievalType.TimeRangeOverride))
                {
                    if (relativeTime.Length <= 0)
                    {
						MessageBox.Show(this, Properties.Resources.ERR_RelativeTimeCannotBeBlank, Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0);
						txtRelativeTime.Focus();
                        return false;
                    }
                }

                if (relativeTime.Length > 0)
                {
                    try
                    {
                        // Text recognised as an attribute substitution skips parsing. Otherwise
                        // AFTime.Parse is used purely as a check; its result is discarded and the
                        // trimmed text is what gets stored.
                        if (PIPointHelper.IsAttributeSubstitute(relativeTime, 0) == false)
                        {
                            AFTime time = AFTime.Parse(relativeTime, null);
                        }
                    }
                    catch (Exception)
                    {
                        string report = OSIsoft.AF.AFBackwardCompatibility.Format(OSIsoft.AF.Asset.DataReference.Properties.Resources.Culture, OSIsoft.AF.Asset.DataReference.Properties.Resources.ERR_RelativeTimeFormatInvalid, txtRelativeTime.Text);
						MessageBox.Show(this, report, Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0);
						txtRelativeTime.Focus();
                        return false;
                    }
                }

                // All changes the UOM, so with it any time method other than NotSupported,
                // TimeRange or TimeRangeOverride is rejected.
                if (rangeType == RangeRetrievalType.All &&
                    retrievalType != RetrievalType.NotSupported &&
                    retrievalType != RetrievalType.TimeRange &&
                    retrievalType != RetrievalType.TimeRangeOverride)
                {
                    // All cannot be combined with a point-in-time method.
					MessageBox.Show(this, OSIsoft.AF.AFBackwardCompatibility.Format(Properties.Resources.Culture, Properties.Resources.ERR_TimeRangeCannotBeCombinedWithTimeBecauseOfUOM, rangeType.ToString()), Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0);
					comboTimeRangeMethod.Focus();
                    return false;
                }

                // A Count range method is accepted only when the time method is NotSupported too.
                // This check focuses the time method combo, while the one above focuses the range
                // method combo.
                if (rangeType == RangeRetrievalType.Count)
                {
                    if (retrievalType != RetrievalType.NotSupported)
                    {
						// If a Count is selected for the timeRange
						MessageBox.Show(this, OSIsoft.AF.AFBackwardCompatibility.Format(Properties.Resources.Culture, Properties.Resources.ERR_TimeRangeCannotBeCombinedWithTimeBecauseOfUOM, rangeType.ToString()), Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0);
						comboTimeMethod.Focus();
						return false;
                    }
                }

                // These five range types disable the basis combo, so the basis is pinned to
                // TimeWeighted whatever the disabled combo shows.
                if (rangeType == RangeRetrievalType.NotSupported || rangeType == RangeRetrievalType.Delta || rangeType == RangeRetrievalType.StartTime || rangeType == RangeRetrievalType.Minimum || rangeType == RangeRetrievalType.Maximum)
                {
                    // If time range method is not supported, make sure basis is timeWeighted
                    calculationBasis = CalculationBasis.TimeWeighted;
                }

                // Percent Good
                double minPercentGood = 80;
                // For NotSupported, Delta and StartTime, the box is disabled and not read, and 80
                // is stored. Otherwise the text is parsed with the current culture, so "85,5" is
                // accepted under a comma-decimal culture, and 0 to 100 inclusive is the allowed
                // range.
                if ((rangeType != RangeRetrievalType.NotSupported) && (rangeType != RangeRetrievalType.Delta) && (rangeType != RangeRetrievalType.StartTime))
                {
                    try
                    {
                        minPercentGood = System.Convert.ToDouble(txtPercentGood.Text, System.Globalization.CultureInfo.CurrentCulture);
                    }
                    catch
                    {
						MessageBox.Show(this, Properties.Resources.ERR_MinPercentGood, Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0);
						txtPercentGood.Focus();
                        return false;
                    }

                    if ((minPercentGood < 0) || (minPercentGood > 100))
                    {
						MessageBox.Show(this, Properties.Resources.ERR_MinPercentGood, Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0);
						txtPercentGood.Focus();
                        return false;
                    }
                }

                // UOM
                if (!SaveUOM())
                {
                    return false;
                }

                try
                {
                    // Assignments run in this order. If one throws, the ones before it have
                    // already been applied before the error is shown.
                    m_dataReference.PIServer = serverName;
                    m_dataReference.TagName = tagName;

                    m_dataReference.TimeMethod = retrievalType;
                    m_dataReference.RelativeTime = relativeTime;

                    m_dataReference.TimeRangeMethod = rangeType;
                    m_dataReference.TimeRangeBasis = calculationBasis;
                    m_dataReference.TimeRangeMinPercentGood = minPercentGood;
                    m_dataReference.ReadOnly = btnReadOnly.Checked;

                    // The rate UOM is looked up from the combo's selection. RateConversion is
                    // turned on only when that lookup gives a UOM and the range method and basis
                    // allow conversion, so hiding the combo is not what turns conversion off.
                    m_dataReference.RateUOM = m_dataReference.GetTimeUOM(PIPointDRConfig.GetComboSelection(comboRateUOM));
                    m_dataReference.RateConversion = (m_dataReference.RateUOM != null) && PIBaseDR.ValidRateConversion(rangeType, calculationBasis);

                    // piPoint is the tag resolved above, or null when the server and tag were
                    // unchanged or the user chose to continue after a failed resolve.
                    m_dataReference.CheckDataType(piPoint);
                }
                catch (Exception ex)
                {
					MessageBox.Show(this, ex.Message, Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0);
					anError = true;
                    return false;
                }

            }
            catch (Exception ex)
            {
				MessageBox.Show(this, OSIsoft.AF.AFBackwardCompatibility.Format(Properties.Resources.Culture, Properties.Resources.ERR_UnableToApplyChanges, ex.Message), Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0);
				anError = true;
                return false;
            }
            finally
            {
                try
                {
                    // Resuming events can itself throw. Its error is reported only if nothing else
                    // has been reported in this call, and it still makes the method return false
                    // through anError.
                    m_dataReference.ResumeConfigEvents();
                }
                catch (Exception ex)
                {
                    if (anError == false)
                    {
						MessageBox.Show(this, OSIsoft.AF.AFBackwardCompatibility.Format(Properties.Resources.Culture, Properties.Resources.ERR_UnableToApplyChanges, ex.Message), Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0);
						anError = true;
                    }
                }
            }
            // Reached only when no early return happened; the result is false only when resuming
            // config events failed.
            return !anError;
        }

        /// <summary>
        /// Saves the uom.
        /// </summary>
        private bool SaveUOM()
        {
            // Hidden UOM combos leave the stored UOM untouched. Otherwise the combo text is looked
            // up by abbreviation in the whole UOM database, and the result is written only when it
            // differs. The method always returns true.
            if (comboUOM.Visible)
            {
                OSIsoft.AF.UnitsOfMeasure.UOM uom = m_dataReference.SafeGetPISystem.UOMDatabase.UOMs[comboUOM.Text];

                if (uom != m_dataReference.UOM)
                    m_dataReference.UOM = uom;
            }

            return true;
        }

        #region Events

        /// <summary>
        /// Handler for the OK button click event.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // btnOK carries DialogResult.OK, so resetting DialogResult to None is what keeps the
            // dialog open after a failed save.
            if (!GetValuesFromForm())
            {
                DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Handler for the server button click event.
        /// </summary>
        private void btnServer_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The connections dialog can add servers, so the collection is refreshed and the
                // combo refilled afterwards.
                OSIsoft.AF.PI.PIServer connectionInfo = DialogWrapper.ShowConnectionsDialog(this);

                OSIsoft.AF.PI.PIServers piServers = new PIServers();
                piServers.Refresh();

                string saveName = comboServer.Text;
                comboServer.BeginUpdate();
                comboServer.Items.Clear();

                // Use all servers.
                foreach (OSIsoft.AF.PI.PIServer serverInfo in piServers)
                {
                    comboServer.Items.Add(serverInfo.Name);
                }

                // The typed server text is restored after the refill. A server chosen in the
                // dialog then replaces it, and the default server is used only when the text ends
                // up empty.
                comboServer.Text = saveName;

                if (connectionInfo != null)
                {
                    comboServer.Text = connectionInfo.Name;
                }
                else if (string.IsNullOrEmpty(comboServer.Text))
                {
                    if (piServers.DefaultPIServer != null)
                    {
                        comboServer.Text = piServers.DefaultPIServer.Name;
                    }
                }

                comboServer.EndUpdate();
            }
            catch (Exception ex)
            {
				MessageBox.Show(this, ex.Message, Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0);
			}
        }

        /// <summary>
        /// Handler for the tag search button click event.
        /// </summary>
        void btnTag_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The tag search starts from the server currently shown in the combo.
                System.Collections.Generic.IList<PIPoint> tagInfo = DialogWrapper.ShowTagSearch(this, comboServer.Text, true);
                if (tagInfo != null)
                {
                    int i = 0;
                    string tagName = String.Empty;
                    foreach (PIPoint point in tagInfo)
                    {
                        // The first returned point sets both the server and the first name. Later
                        // points are appended with "|" only if they are on that same server,
                        // ignoring case. For A and B on srv1 and C on srv2, the box gets "A|B".
                        if (i == 0)
                        {
                            comboServer.Text = point.Server.Name;
                            tagName = point.Name;
                        }
                        else if (comboServer.Text.Equals(point.Server.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            tagName += "|" + point.Name;
                        }
                        ++i;
                    }

                    // An empty result leaves the existing tag text unchanged.
                    if (tagName.Length > 0)
                    {
                        txtTag.Text = tagName;
                    }
                }
            }
            catch (Exception ex)
            {
				MessageBox.Show(this, ex.Message, Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1, (RightToLeft == RightToLeft.Yes) ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0);
            }
        }

        /// <summary>
        /// Handler for time method combobox selection changed event.
        /// </summary>
        private void comboTimeMethod_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            RetrievalType retrievalType = GetRetrievalType();
            // Mirrors the Load rule: relative time is editable for every method except
            // NotSupported.
            txtRelativeTime.Enabled = (retrievalType != RetrievalType.NotSupported);
        }

        /// <summary>
        /// Handler for time range method combobox selection changed event.
        /// </summary>
        private void comboTimeRangeMethod_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            RangeRetrievalType rangeType = GetRangeRetrievalType();
            // Mirrors the Load rules, five range types disabling the basis and three disabling
            // percent good. Rate conversion is then re-evaluated, since its validity depends on
            // the range type.
            comboTimeRangeBasis.Enabled = (rangeType != RangeRetrievalType.NotSupported && rangeType != RangeRetrievalType.Delta && rangeType != RangeRetrievalType.StartTime && rangeType != RangeRetrievalType.Minimum && rangeType != RangeRetrievalType.Maximum);
            txtPercentGood.Enabled = (rangeType != RangeRetrievalType.NotSupported && rangeType != RangeRetrievalType.Delta && rangeType != RangeRetrievalType.StartTime);
            EnableRateConversion();
        }

        /// <summary>
        /// Handler for time range basis combobox selection changed event.
        /// </summary>
        private void comboTimeRangeBasis_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Changing only the basis can also change whether rate conversion is valid, so the
            // rate controls are re-evaluated.
            EnableRateConversion();
        }
        #endregion
    }
}
