/*
 * Modal options dialog that edits a CaseRunnerConfig held in mCaseRunnerConfig through four
 * Always/Never/Ask radio groups and eight check boxes. InitializeShowDialog copies the config onto
 * the controls, and UpdateCaseRunnerConfig copies the controls back. Apply writes the controls
 * into the config, then raises OnApplyButton so the handler can inspect the config and set Cancel.
 * OK only sets DialogResult, and EndShowDialog does the final copy when the result is OK. Assign
 * CaseRunnerConfig before showing the dialog, or the controls start from a fresh default instance.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Extension to our standard Options dialog class to interact with our CaseRunnerConfig structure
	/// </summary>
	internal class CaseRunnerProperties : AFFormBase
	{
		private IContainer components;

		private TabControl tabControl1;
		private TabPage tabPageResetResults;
		private GroupBox grpOnCollectInputs;
		private TabPage tabPageRunAsNeeded;
		private GroupBox grpResults;
		private RadioButton radioAlwaysResults;
		private GroupBox groupBox1;
		private RadioButton radioAskAdjustments;
		private RadioButton radioNeverAdjustments;
		private RadioButton radioAlwaysAdjustments;
		private RadioButton radioAskResults;
		private RadioButton radioNeverResults;

		private GroupBox groupBox2;
		private GroupBox groupBox3;
		private RadioButton radioAskOutputAdjustments;
		private RadioButton radioNeverOutputAdjustments;
		private RadioButton radioAlwaysOutputAdjustments;
		private GroupBox groupBox4;
		private RadioButton radioAskOutputs;
		private RadioButton radioNeverOutputs;
		private RadioButton radioAlwaysOutputs;
		private Label label1;
		private CheckBox chkClearLog;
		private CheckBox chkShowButtonText;
		private CheckBox chkShowRunAsNeeded;
		private GroupBox groupBox5;
		private CheckBox chkRun;
		private CheckBox chkCollectInputs;
		private CheckBox chkCollectTransfers;
		private CheckBox chkCollectElements;
		private Button btnApply;
		private Button btnCancel;
		private Button btnOK;
		private CheckBox chkHorizontalLayout;

		/// <summary>
		/// Starts as a new default instance so the dialog works even if the caller never assigns
		/// one. Because the copy methods assign members through the property, CaseRunnerConfig is a
		/// class, and all writes land in whatever object was assigned here.
		/// </summary>
		internal CaseRunnerConfig mCaseRunnerConfig = new CaseRunnerConfig();

		/// <summary>
		/// Constructor
		/// </summary>
		public CaseRunnerProperties()
		{
			InitializeComponent();

			this.SetDefaultRegistryKey();
		}

		/// <summary>
		/// The CaseRunnerConfig from the caller
		/// </summary>
		internal CaseRunnerConfig CaseRunnerConfig
		{
			get { return (mCaseRunnerConfig); }
			// There is no null check; a null value makes InitializeShowDialog and
			// UpdateCaseRunnerConfig fail on their first member access.
			set { mCaseRunnerConfig = value; }
		}

		/// <summary>
		/// Overrride AF base class
		/// </summary>
		protected override void ControlChanged()
		{
			base.ControlChanged();
			// Any control edit re-enables Apply, including after a successful Apply disabled it.
			btnApply.Enabled = true;
		}

		/// <summary>
		/// Override base function
		/// </summary>
		/// <param name="hevent"></param>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			AFHelp.ShowHelpTopic("AF.chm", @"GUID-E7EC2CE3-7C19-4CAE-B74A-867661FCF15D.html");
			// Marking the event handled keeps it from going on to a parent's help handler.
			hevent.Handled = true;
		}

		/// <summary>
		/// The Apply Button is Clicked.
		/// 1. Cause dialog controls to be copied to the config
		/// 2. Give the caller a chance to w/draw and validate the config input, still leaving the dialog up
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnApply_Click(object sender, EventArgs e)
		{
			// The copy runs before the event is raised, so the handler sees the selections
			// currently on screen rather than the stale config.
			UpdateCaseRunnerConfig();

			// Give the caller a chance to w/draw and validate the input
			ApplyButtonChangeEventArgs ebArgs = new ApplyButtonChangeEventArgs(CaseRunnerConfig);
			// If the handler sets Cancel to true, Apply stays enabled and the page stays dirty; if
			// it leaves Cancel false, Apply is disabled and the dirty flag is cleared.
			OnApplyButton(ebArgs);

			// Enable/Disable our Apply button depending on whether the caller tells us to stay in this dialog or not
			btnApply.Enabled = ebArgs.Cancel;

			// No longer need flags since we are disabling the control
			PageDirtyFlag = ebArgs.Cancel;
		}

		/// <summary>
		/// Runs with the final result when the dialog closes. On OK, edits made since the last
		/// Apply are copied in. On Cancel nothing is copied, but values an earlier Apply wrote stay
		/// in the config.
		/// </summary>
		protected override void EndShowDialog(DialogResult dr)
		{
			// Only want to update the config on an OK
			if (dr == DialogResult.OK)
				UpdateCaseRunnerConfig();
		}

		/// <summary>
		/// The OK Button is Clicked.
		/// 1. Let the FormBase close dialog for us
		/// 2. Caller will take the resulting DialogResult.OK from the dialog and do something with CaseRunnerConfig
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnOK_Click(object sender, EventArgs e)
		{
			// Setting DialogResult closes the modal form; the config itself is not written here
			// but in EndShowDialog.
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Copy Dialog controls to Config Variables
		/// </summary>
		protected void UpdateCaseRunnerConfig()
		{
			// Copy the user selections from our tab to the underlying structure
			if (radioAlwaysResults.Checked == true)
				this.CaseRunnerConfig.Results = CaseRunnerAskChoice.Always;
			else
				if (radioNeverResults.Checked == true)
				this.CaseRunnerConfig.Results = CaseRunnerAskChoice.Never;
			else
				if (radioAskResults.Checked == true)
				this.CaseRunnerConfig.Results = CaseRunnerAskChoice.Ask;

			// Each group is tested Always, Never, Ask in that order. Buttons in one group box are
			// mutually exclusive, so at most one matches. If none is checked, the config field
			// keeps its previous value.
			if (radioAlwaysAdjustments.Checked == true)
				this.CaseRunnerConfig.Adjustments = CaseRunnerAskChoice.Always;
			else
				if (radioNeverAdjustments.Checked == true)
				this.CaseRunnerConfig.Adjustments = CaseRunnerAskChoice.Never;
			else
				if (radioAskAdjustments.Checked == true)
				this.CaseRunnerConfig.Adjustments = CaseRunnerAskChoice.Ask;

			if (radioAlwaysOutputs.Checked == true)
				this.CaseRunnerConfig.Outputs = CaseRunnerAskChoice.Always;
			else
				if (radioNeverOutputs.Checked == true)
				this.CaseRunnerConfig.Outputs = CaseRunnerAskChoice.Never;
			else
				if (radioAskOutputs.Checked == true)
				this.CaseRunnerConfig.Outputs = CaseRunnerAskChoice.Ask;

			if (radioAlwaysOutputAdjustments.Checked == true)
				this.CaseRunnerConfig.OutputAdjustments = CaseRunnerAskChoice.Always;
			else
				if (radioNeverOutputAdjustments.Checked == true)
				this.CaseRunnerConfig.OutputAdjustments = CaseRunnerAskChoice.Never;
			else
				if (radioAskOutputAdjustments.Checked == true)
				this.CaseRunnerConfig.OutputAdjustments = CaseRunnerAskChoice.Ask;

			// The check boxes map one-to-one onto boolean fields and are always written, whether
			// or not they changed.
			this.CaseRunnerConfig.CollectElementsRunAsNeeded			= chkCollectElements.Checked;
			this.CaseRunnerConfig.CollectTransfersRunAsNeeded			= chkCollectTransfers.Checked;
			this.CaseRunnerConfig.CollectInputsRunAsNeeded				= chkCollectInputs.Checked;
			this.CaseRunnerConfig.RunRunAsNeeded						= chkRun.Checked;
			this.CaseRunnerConfig.ShowText								= chkShowButtonText.Checked;
			this.CaseRunnerConfig.ClearLogOnCaseAction					= chkClearLog.Checked;
			this.CaseRunnerConfig.ShowRunAsNeededCheckBoxes				= chkShowRunAsNeeded.Checked;
			this.CaseRunnerConfig.HorizontalLayout						= chkHorizontalLayout.Checked;
		}

		/// <summary>
		/// Initialize dialog controls given the current values in our config
		/// </summary>
		protected override void InitializeShowDialog()
		{
			// If a field holds a value other than the three choices, no button in its group gets
			// checked. UpdateCaseRunnerConfig then leaves that field unchanged. For example, an
			// unknown Results value survives an OK untouched.
			if (this.CaseRunnerConfig.Results == CaseRunnerAskChoice.Always)
				radioAlwaysResults.Checked = true;
			else
				if (this.CaseRunnerConfig.Results == CaseRunnerAskChoice.Never)
				radioNeverResults.Checked = true;
			else
				if (this.CaseRunnerConfig.Results == CaseRunnerAskChoice.Ask)
				radioAskResults.Checked = true;

			if (this.CaseRunnerConfig.Adjustments == CaseRunnerAskChoice.Always)
				radioAlwaysAdjustments.Checked = true;
			else
				if (this.CaseRunnerConfig.Adjustments == CaseRunnerAskChoice.Never)
				radioNeverAdjustments.Checked = true;
			else
				if (this.CaseRunnerConfig.Adjustments == CaseRunnerAskChoice.Ask)
				radioAskAdjustments.Checked = true;

			if (this.CaseRunnerConfig.Outputs == CaseRunnerAskChoice.Always)
				radioAlwaysOutputs.Checked = true;
			else
				if (this.CaseRunnerConfig.Outputs == CaseRunnerAskChoice.Never)
				radioNeverOutputs.Checked = true;
			else
				if (this.CaseRunnerConfig.Outputs == CaseRunnerAskChoice.Ask)
				radioAskOutputs.Checked = true;

			if (this.CaseRunnerConfig.OutputAdjustments == CaseRunnerAskChoice.Always)
				radioAlwaysOutputAdjustments.Checked = true;
			else
				if (this.CaseRunnerConfig.OutputAdjustments == CaseRunnerAskChoice.Never)
				radioNeverOutputAdjustments.Checked = true;
			else
				if (this.CaseRunnerConfig.OutputAdjustments == CaseRunnerAskChoice.Ask)
				radioAskOutputAdjustments.Checked = true;

			// Check boxes mirror the same eight fields that UpdateCaseRunnerConfig writes back, so
			// the two methods must be kept in step.
			chkCollectElements.Checked							= this.CaseRunnerConfig.CollectElementsRunAsNeeded;
			chkCollectTransfers.Checked							= this.CaseRunnerConfig.CollectTransfersRunAsNeeded;
			chkCollectInputs.Checked							= this.CaseRunnerConfig.CollectInputsRunAsNeeded;
			chkRun.Checked										= this.CaseRunnerConfig.RunRunAsNeeded;
			chkShowButtonText.Checked							= this.CaseRunnerConfig.ShowText;
			chkClearLog.Checked									= this.CaseRunnerConfig.ClearLogOnCaseAction;
			chkShowRunAsNeeded.Checked							= this.CaseRunnerConfig.ShowRunAsNeededCheckBoxes;
			chkHorizontalLayout.Checked							= this.CaseRunnerConfig.HorizontalLayout;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">
		/// true if managed resources should be disposed; otherwise, false.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// components is only disposed when it exists and disposal is explicit, not during
			// finalization.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// The base class is disposed last, after this form's own components.
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CaseRunnerProperties));
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPageResetResults = new System.Windows.Forms.TabPage();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.radioAskOutputAdjustments = new System.Windows.Forms.RadioButton();
			this.radioNeverOutputAdjustments = new System.Windows.Forms.RadioButton();
			this.radioAlwaysOutputAdjustments = new System.Windows.Forms.RadioButton();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.radioAskOutputs = new System.Windows.Forms.RadioButton();
			this.radioNeverOutputs = new System.Windows.Forms.RadioButton();
			this.radioAlwaysOutputs = new System.Windows.Forms.RadioButton();
			this.grpOnCollectInputs = new System.Windows.Forms.GroupBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.radioAskAdjustments = new System.Windows.Forms.RadioButton();
			this.radioNeverAdjustments = new System.Windows.Forms.RadioButton();
			this.radioAlwaysAdjustments = new System.Windows.Forms.RadioButton();
			this.grpResults = new System.Windows.Forms.GroupBox();
			this.radioAskResults = new System.Windows.Forms.RadioButton();
			this.radioNeverResults = new System.Windows.Forms.RadioButton();
			this.radioAlwaysResults = new System.Windows.Forms.RadioButton();
			this.tabPageRunAsNeeded = new System.Windows.Forms.TabPage();
			this.chkHorizontalLayout = new System.Windows.Forms.CheckBox();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.chkRun = new System.Windows.Forms.CheckBox();
			this.chkCollectInputs = new System.Windows.Forms.CheckBox();
			this.chkCollectTransfers = new System.Windows.Forms.CheckBox();
			this.chkCollectElements = new System.Windows.Forms.CheckBox();
			this.chkShowButtonText = new System.Windows.Forms.CheckBox();
			this.chkShowRunAsNeeded = new System.Windows.Forms.CheckBox();
			this.chkClearLog = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnApply = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.tabControl1.SuspendLayout();
			this.tabPageResetResults.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.grpOnCollectInputs.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.grpResults.SuspendLayout();
			this.tabPageRunAsNeeded.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPageResetResults);
			this.tabControl1.Controls.Add(this.tabPageRunAsNeeded);
			resources.ApplyResources(this.tabControl1, "tabControl1");
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			// 
			// tabPageResetResults
			// 
			this.tabPageResetResults.Controls.Add(this.groupBox2);
			this.tabPageResetResults.Controls.Add(this.grpOnCollectInputs);
			resources.ApplyResources(this.tabPageResetResults, "tabPageResetResults");
			this.tabPageResetResults.Name = "tabPageResetResults";
			this.tabPageResetResults.UseVisualStyleBackColor = true;
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Controls.Add(this.groupBox3);
			this.groupBox2.Controls.Add(this.groupBox4);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.radioAskOutputAdjustments);
			this.groupBox3.Controls.Add(this.radioNeverOutputAdjustments);
			this.groupBox3.Controls.Add(this.radioAlwaysOutputAdjustments);
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// radioAskOutputAdjustments
			// 
			resources.ApplyResources(this.radioAskOutputAdjustments, "radioAskOutputAdjustments");
			this.radioAskOutputAdjustments.Name = "radioAskOutputAdjustments";
			this.radioAskOutputAdjustments.TabStop = true;
			this.radioAskOutputAdjustments.UseVisualStyleBackColor = true;
			// 
			// radioNeverOutputAdjustments
			// 
			resources.ApplyResources(this.radioNeverOutputAdjustments, "radioNeverOutputAdjustments");
			this.radioNeverOutputAdjustments.Name = "radioNeverOutputAdjustments";
			this.radioNeverOutputAdjustments.TabStop = true;
			this.radioNeverOutputAdjustments.UseVisualStyleBackColor = true;
			// 
			// radioAlwaysOutputAdjustments
			// 
			resources.ApplyResources(this.radioAlwaysOutputAdjustments, "radioAlwaysOutputAdjustments");
			this.radioAlwaysOutputAdjustments.Name = "radioAlwaysOutputAdjustments";
			this.radioAlwaysOutputAdjustments.TabStop = true;
			this.radioAlwaysOutputAdjustments.UseVisualStyleBackColor = true;
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.radioAskOutputs);
			this.groupBox4.Controls.Add(this.radioNeverOutputs);
			this.groupBox4.Controls.Add(this.radioAlwaysOutputs);
			resources.ApplyResources(this.groupBox4, "groupBox4");
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.TabStop = false;
			// 
			// radioAskOutputs
			// 
			resources.ApplyResources(this.radioAskOutputs, "radioAskOutputs");
			this.radioAskOutputs.Name = "radioAskOutputs";
			this.radioAskOutputs.TabStop = true;
			this.radioAskOutputs.UseVisualStyleBackColor = true;
			// 
			// radioNeverOutputs
			// 
			resources.ApplyResources(this.radioNeverOutputs, "radioNeverOutputs");
			this.radioNeverOutputs.Name = "radioNeverOutputs";
			this.radioNeverOutputs.TabStop = true;
			this.radioNeverOutputs.UseVisualStyleBackColor = true;
			// 
			// radioAlwaysOutputs
			// 
			resources.ApplyResources(this.radioAlwaysOutputs, "radioAlwaysOutputs");
			this.radioAlwaysOutputs.Name = "radioAlwaysOutputs";
			this.radioAlwaysOutputs.TabStop = true;
			this.radioAlwaysOutputs.UseVisualStyleBackColor = true;
			// 
			// grpOnCollectInputs
			// 
			resources.ApplyResources(this.grpOnCollectInputs, "grpOnCollectInputs");
			this.grpOnCollectInputs.Controls.Add(this.groupBox1);
			this.grpOnCollectInputs.Controls.Add(this.grpResults);
			this.grpOnCollectInputs.Name = "grpOnCollectInputs";
			this.grpOnCollectInputs.TabStop = false;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.radioAskAdjustments);
			this.groupBox1.Controls.Add(this.radioNeverAdjustments);
			this.groupBox1.Controls.Add(this.radioAlwaysAdjustments);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// radioAskAdjustments
			// 
			resources.ApplyResources(this.radioAskAdjustments, "radioAskAdjustments");
			this.radioAskAdjustments.Name = "radioAskAdjustments";
			this.radioAskAdjustments.TabStop = true;
			this.radioAskAdjustments.UseVisualStyleBackColor = true;
			// 
			// radioNeverAdjustments
			// 
			resources.ApplyResources(this.radioNeverAdjustments, "radioNeverAdjustments");
			this.radioNeverAdjustments.Name = "radioNeverAdjustments";
			this.radioNeverAdjustments.TabStop = true;
			this.radioNeverAdjustments.UseVisualStyleBackColor = true;
			// 
			// radioAlwaysAdjustments
			// 
			resources.ApplyResources(this.radioAlwaysAdjustments, "radioAlwaysAdjustments");
			this.radioAlwaysAdjustments.Name = "radioAlwaysAdjustments";
			this.radioAlwaysAdjustments.TabStop = true;
			this.radioAlwaysAdjustments.UseVisualStyleBackColor = true;
			// 
			// grpResults
			// 
			this.grpResults.Controls.Add(this.radioAskResults);
			this.grpResults.Controls.Add(this.radioNeverResults);
			this.grpResults.Controls.Add(this.radioAlwaysResults);
			resources.ApplyResources(this.grpResults, "grpResults");
			this.grpResults.Name = "grpResults";
			this.grpResults.TabStop = false;
			// 
			// radioAskResults
			// 
			resources.ApplyResources(this.radioAskResults, "radioAskResults");
			this.radioAskResults.Name = "radioAskResults";
			this.radioAskResults.TabStop = true;
			this.radioAskResults.UseVisualStyleBackColor = true;
			// 
			// radioNeverResults
			// 
			resources.ApplyResources(this.radioNeverResults, "radioNeverResults");
			this.radioNeverResults.Name = "radioNeverResults";
			this.radioNeverResults.TabStop = true;
			this.radioNeverResults.UseVisualStyleBackColor = true;
			// 
			// radioAlwaysResults
			// 
			resources.ApplyResources(this.radioAlwaysResults, "radioAlwaysResults");
			this.radioAlwaysResults.Name = "radioAlwaysResults";
			this.radioAlwaysResults.TabStop = true;
			this.radioAlwaysResults.UseVisualStyleBackColor = true;
			// 
			// tabPageRunAsNeeded
			// 
			this.tabPageRunAsNeeded.Controls.Add(this.chkHorizontalLayout);
			this.tabPageRunAsNeeded.Controls.Add(this.groupBox5);
			this.tabPageRunAsNeeded.Controls.Add(this.chkShowButtonText);
			this.tabPageRunAsNeeded.Controls.Add(this.chkShowRunAsNeeded);
			this.tabPageRunAsNeeded.Controls.Add(this.chkClearLog);
			this.tabPageRunAsNeeded.Controls.Add(this.label1);
			resources.ApplyResources(this.tabPageRunAsNeeded, "tabPageRunAsNeeded");
			this.tabPageRunAsNeeded.Name = "tabPageRunAsNeeded";
			this.tabPageRunAsNeeded.UseVisualStyleBackColor = true;
			// 
			// chkHorizontalLayout
			// 
			resources.ApplyResources(this.chkHorizontalLayout, "chkHorizontalLayout");
			this.chkHorizontalLayout.Name = "chkHorizontalLayout";
			this.chkHorizontalLayout.UseVisualStyleBackColor = true;
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.chkRun);
			this.groupBox5.Controls.Add(this.chkCollectInputs);
			this.groupBox5.Controls.Add(this.chkCollectTransfers);
			this.groupBox5.Controls.Add(this.chkCollectElements);
			resources.ApplyResources(this.groupBox5, "groupBox5");
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.TabStop = false;
			// 
			// chkRun
			// 
			resources.ApplyResources(this.chkRun, "chkRun");
			this.chkRun.Name = "chkRun";
			this.chkRun.UseVisualStyleBackColor = true;
			// 
			// chkCollectInputs
			// 
			resources.ApplyResources(this.chkCollectInputs, "chkCollectInputs");
			this.chkCollectInputs.Name = "chkCollectInputs";
			this.chkCollectInputs.UseVisualStyleBackColor = true;
			// 
			// chkCollectTransfers
			// 
			resources.ApplyResources(this.chkCollectTransfers, "chkCollectTransfers");
			this.chkCollectTransfers.Name = "chkCollectTransfers";
			this.chkCollectTransfers.UseVisualStyleBackColor = true;
			// 
			// chkCollectElements
			// 
			resources.ApplyResources(this.chkCollectElements, "chkCollectElements");
			this.chkCollectElements.Name = "chkCollectElements";
			this.chkCollectElements.UseVisualStyleBackColor = true;
			// 
			// chkShowButtonText
			// 
			resources.ApplyResources(this.chkShowButtonText, "chkShowButtonText");
			this.chkShowButtonText.Name = "chkShowButtonText";
			this.chkShowButtonText.UseVisualStyleBackColor = true;
			// 
			// chkShowRunAsNeeded
			// 
			resources.ApplyResources(this.chkShowRunAsNeeded, "chkShowRunAsNeeded");
			this.chkShowRunAsNeeded.Name = "chkShowRunAsNeeded";
			this.chkShowRunAsNeeded.UseVisualStyleBackColor = true;
			// 
			// chkClearLog
			// 
			resources.ApplyResources(this.chkClearLog, "chkClearLog");
			this.chkClearLog.Name = "chkClearLog";
			this.chkClearLog.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// btnApply
			// 
			resources.ApplyResources(this.btnApply, "btnApply");
			this.btnApply.Name = "btnApply";
			this.btnApply.UseVisualStyleBackColor = true;
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.CausesValidation = false;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// CaseRunnerProperties
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tabControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CaseRunnerProperties";
			this.SaveWindowState = false;
			this.ShowIcon = false;
			this.tabControl1.ResumeLayout(false);
			this.tabPageResetResults.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.grpOnCollectInputs.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.grpResults.ResumeLayout(false);
			this.grpResults.PerformLayout();
			this.tabPageRunAsNeeded.ResumeLayout(false);
			this.tabPageRunAsNeeded.PerformLayout();
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

	}
}
