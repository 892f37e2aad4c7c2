#pragma warning disable 436 // The type 'OSIsoft.AF.UI._evwcaTextBox' conflicts with the imported type 'OSIsoft.AF.UI._evwcaTextBox'. Using the type defined in this assembly.

namespace OSIsoft.AF.Asset.DataReference
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Drawing;
	using OSIsoft.AF;
	using OSIsoft.AF.UI;
	using OSIsoft.AF.PI;
	using OSIsoft.AF.Asset;
	using OSIsoft.AF.Analysis;
	using OSIsoft.AF.Time;
	using OSIsoft.AF.UnitsOfMeasure;

	partial class PIPointDRConfigTemplate
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		private DRPreview drPreview;
		private GroupBox grpPreview; 
		#region Windows Form Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(PIPointDRConfigTemplate));
			this.grpRetrieval = new System.Windows.Forms.GroupBox();
			this.txtRelativeTime = new System.Windows.Forms.TextBox();
			this.labelRelativeTime = new System.Windows.Forms.Label();
			this.txtPercentGood = new System.Windows.Forms.TextBox();
			this.labelCalculationBasis = new System.Windows.Forms.Label();
			this.comboTimeRangeBasis = new MyComboBox();
			this.labelRetrieval = new System.Windows.Forms.Label();
			this.comboTimeMethod = new OSIsoft.AF.Asset.DataReference.MyComboBox();
			this.labelByTimeRange = new System.Windows.Forms.Label();
			this.comboTimeRangeMethod = new MyComboBox();
			this.labelMinPercentGood = new System.Windows.Forms.Label();
			this.btnReadOnly = new System.Windows.Forms.CheckBox();
			this.labelPIServer = new System.Windows.Forms.Label();
			this.btnServer = new System.Windows.Forms.Button();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.radioTag = new System.Windows.Forms.RadioButton();
			this.btnTag = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnAutoCreate = new System.Windows.Forms.CheckBox();
			this.txtSettings = new System.Windows.Forms.TextBox();
			this.btnSettings = new System.Windows.Forms.Button();
			this.grpAutoCreate = new System.Windows.Forms.GroupBox();
			this.grpUOM = new System.Windows.Forms.GroupBox();
			this.lblRate = new System.Windows.Forms.Label();
			this.comboRateUOM = new OSIsoft.AF.Asset.DataReference.MyComboBox();
			this.labelUOM = new System.Windows.Forms.Label();
			this.comboUOM = new OSIsoft.AF.Asset.DataReference.MyComboBox();
			this.radioAttribute = new System.Windows.Forms.RadioButton();
			this.comboAttribute = new OSIsoft.AF.Asset.DataReference.MyComboBox();
			this.comboServer = new OSIsoft.AF.Asset.DataReference.MyComboBox();
			this.txtTag = new System.Windows.Forms.TextBox();
			this.editControlWithCompletionAidTag = new OSIsoft.AF.UI.EditControlWithCompletionAid();
			this.grpPreview = new System.Windows.Forms.GroupBox();
			this.drPreview = new OSIsoft.AF.Asset.DataReference.DRPreview();
			this.grpRetrieval.SuspendLayout();
			this.grpUOM.SuspendLayout();
			this.grpPreview.SuspendLayout();
			this.SuspendLayout();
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
			// radioTag
			// 
			resources.ApplyResources(this.radioTag, "radioTag");
			this.radioTag.Name = "radioTag";
			this.radioTag.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
			// 
			// btnTag
			// 
			resources.ApplyResources(this.btnTag, "btnTag");
			this.btnTag.Name = "btnTag";
			this.btnTag.Click += new System.EventHandler(this.btnTag_Click);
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
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnAutoCreate
			// 
			resources.ApplyResources(this.btnAutoCreate, "btnAutoCreate");
			this.btnAutoCreate.Name = "btnAutoCreate";
			this.btnAutoCreate.CheckedChanged += new System.EventHandler(this.btnAutoCreate_CheckedChanged);
			// 
			// txtSettings
			// 
			resources.ApplyResources(this.txtSettings, "txtSettings");
			this.txtSettings.Name = "txtSettings";
			// 
			// btnSettings
			// 
			resources.ApplyResources(this.btnSettings, "btnSettings");
			this.btnSettings.ImageList = this.imageList1;
			this.btnSettings.Name = "btnSettings";
			this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
			// 
			// grpAutoCreate
			// 
			resources.ApplyResources(this.grpAutoCreate, "grpAutoCreate");
			this.grpAutoCreate.Name = "grpAutoCreate";
			this.grpAutoCreate.TabStop = false;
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
			// radioAttribute
			// 
			resources.ApplyResources(this.radioAttribute, "radioAttribute");
			this.radioAttribute.Name = "radioAttribute";
			this.radioAttribute.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
			// 
			// comboAttribute
			// 
			resources.ApplyResources(this.comboAttribute, "comboAttribute");
			this.comboAttribute.Name = "comboAttribute";
			this.comboAttribute.ReadOnly = false;
			this.comboAttribute.SelectedIndexChanged += new System.EventHandler(this.comboAttribute_TextChanged);
			this.comboAttribute.TextChanged += new System.EventHandler(this.comboAttribute_TextChanged);
			// 
			// comboServer
			// 
			resources.ApplyResources(this.comboServer, "comboServer");
			this.comboServer.Name = "comboServer";
			this.comboServer.ReadOnly = false;
			this.comboServer.Sorted = true;
			// 
			// txtTag
			// 
			resources.ApplyResources(this.txtTag, "txtTag");
			this.txtTag.Name = "txtTag";
			this.txtTag.TabStop = false;
			// 
			// editControlWithCompletionAidTag
			// 
			resources.ApplyResources(this.editControlWithCompletionAidTag, "editControlWithCompletionAidTag");
			this.editControlWithCompletionAidTag.Editing = false;
			this.editControlWithCompletionAidTag.Name = "editControlWithCompletionAidTag";
			this.editControlWithCompletionAidTag.SelectedText = "";
			this.editControlWithCompletionAidTag.SelectionLength = 0;
			this.editControlWithCompletionAidTag.SelectionStart = 0;
			this.editControlWithCompletionAidTag.UseEscapeAsCancel = false;
			this.editControlWithCompletionAidTag.UseReturnAsAccept = false;
			// 
			// grpPreview
			// 
			resources.ApplyResources(this.grpPreview, "grpPreview");
			this.grpPreview.Controls.Add(this.drPreview);
			this.grpPreview.Name = "grpPreview";
			this.grpPreview.TabStop = false;
			// 
			// drPreview
			// 
			resources.ApplyResources(this.drPreview, "drPreview");
			this.drPreview.Name = "drPreview";
			// 
			// PIPointDRConfigTemplate
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.grpPreview);
			this.Controls.Add(this.editControlWithCompletionAidTag);
			this.Controls.Add(this.txtTag);
			this.Controls.Add(this.comboAttribute);
			this.Controls.Add(this.radioAttribute);
			this.Controls.Add(this.grpUOM);
			this.Controls.Add(this.btnSettings);
			this.Controls.Add(this.txtSettings);
			this.Controls.Add(this.btnAutoCreate);
			this.Controls.Add(this.grpRetrieval);
			this.Controls.Add(this.btnReadOnly);
			this.Controls.Add(this.labelPIServer);
			this.Controls.Add(this.comboServer);
			this.Controls.Add(this.btnServer);
			this.Controls.Add(this.radioTag);
			this.Controls.Add(this.btnTag);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.grpAutoCreate);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PIPointDRConfigTemplate";
			this.ShowIcon = false;
			this.Load += new System.EventHandler(this.PIPointDRConfig_Load);
			this.grpRetrieval.ResumeLayout(false);
			this.grpRetrieval.PerformLayout();
			this.grpUOM.ResumeLayout(false);
			this.grpUOM.PerformLayout();
			this.grpPreview.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private TextBox txtPercentGood;
		private MyComboBox comboTimeRangeBasis;
		private Label labelRetrieval;
		private MyComboBox comboTimeMethod;
		private MyComboBox comboTimeRangeMethod;
		private CheckBox btnReadOnly;
		private MyComboBox comboServer;
		private Button btnServer;
		private RadioButton radioTag;
		private Button btnTag;
		private Button btnOK;
		private Button btnCancel;
		private CheckBox btnAutoCreate;
		private TextBox txtSettings;
		private Button btnSettings;
		private GroupBox grpUOM;
		private Label lblRate;
		private MyComboBox comboRateUOM;
		private Label labelUOM;
		private MyComboBox comboUOM;
		private RadioButton radioAttribute;
		private MyComboBox comboAttribute;
		private GroupBox grpRetrieval;
		private Label labelPIServer;
		private GroupBox grpAutoCreate;
		private Label labelCalculationBasis;
		private Label labelByTimeRange;
		private Label labelMinPercentGood;
		private Label labelRelativeTime;
		private TextBox txtRelativeTime;
		private ImageList imageList1;
		private TextBox txtTag;
		private EditControlWithCompletionAid editControlWithCompletionAidTag;
	}
}

#pragma warning restore 436 // The type 'OSIsoft.AF.UI._evwcaTextBox' conflicts with the imported type 'OSIsoft.AF.UI._evwcaTextBox'. Using the type defined in this assembly.
