/*
 * Asks for a reference element template name, with an optional check box for editing the reference
 * type, and titles itself after the kind of object named by InstanceType. OK stays disabled until
 * the text box holds at least one character, and this is re-checked on every text change.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;

namespace OSIsoft.AF.UI
{
    internal class SetRefElemTemplateNameDialog : AFFormBase
    {
        public SetRefElemTemplateNameDialog(bool editReferenceTypeVisible)
		{
            InitializeComponent();

            // The caller decides whether the reference type option is offered; when it is hidden,
            // EditReferenceType still reads and writes its Checked state.
            this.editReferenceTypeCheckBox.Visible = editReferenceTypeVisible;
			this.okButton.Enabled = false;
			SetDefaultRegistryKey();
		}

        internal bool EditReferenceType
		{
            get { return this.editReferenceTypeCheckBox.Checked; }
            set { this.editReferenceTypeCheckBox.Checked = value; }
		}	

		internal string ElementTemplateName
		{
			get {return templateNameTextBox.Text;}
			// Setting a non-empty name fires TextChanged, which enables OK, so the user can accept
			// a preset name directly.
			set {templateNameTextBox.Text = value;}
		}

		private Type mInstanceType;
		[DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public Type InstanceType
		{
			get
			{
				return mInstanceType;
			}
			set
			{
				mInstanceType = value;				
			}
		}

        private void templateNameTextBox_TextChanged(object sender, EventArgs e)
        {
            if (templateNameTextBox != null)
            {
                // An empty box disables OK; any text, even whitespace, enables it.
                if (String.IsNullOrEmpty(this.templateNameTextBox.Text))
                    this.okButton.Enabled = false;
                else
                    this.okButton.Enabled = true;
            }
        }

		/// <summary>
		/// Raises the Load event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
            
			string strText = null;

            // Each test checks for exact type equality, so a subclass of these types matches none
            // of them. When nothing matches, or InstanceType is null, the title from the form's
            // resources is kept.
            if (InstanceType == typeof(AFTransfer))
                strText = Properties.Resources.LABEL_SetTransferReferenceTemplate;

            if (InstanceType == typeof(AFEventFrame))
                strText = Properties.Resources.LABEL_SetEventFrameReferenceTemplate;

            if (InstanceType == typeof(AFModel))
                strText = Properties.Resources.LABEL_SetModelReferenceTemplate;

            if (InstanceType == typeof(OSIsoft.AF.Analysis.AFAnalysis))
                strText = Properties.Resources.LABEL_SetAnalysisReferenceTemplate;

            if (InstanceType == typeof(AFCase))
                strText = Properties.Resources.LABEL_SetCaseReferenceTemplate;

            if (!String.IsNullOrEmpty(strText))
				Text = strText;
		}

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested (hevent);

			if (hevent.Handled)
				return;

			// Opens a fixed topic in the AF help file only when no earlier handler has handled the
			// request, then marks the request handled.
			AFHelp.ShowHelpTopic("AF.chm", "GUID-03B093E3-3888-41CB-A219-F8087B3BDC69.html");

			hevent.Handled = true;
		}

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

        #region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetRefElemTemplateNameDialog));
			this.label1 = new System.Windows.Forms.Label();
			this.templateNameTextBox = new OSIsoft.AF.UI.AFTextBoxCtrl();
			this.editReferenceTypeCheckBox = new OSIsoft.AF.UI.AFCheckBox();
			this.okButton = new OSIsoft.AF.UI.AFButton();
			this.cancelButton = new OSIsoft.AF.UI.AFButton();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// templateNameTextBox
			// 
			resources.ApplyResources(this.templateNameTextBox, "templateNameTextBox");
			this.templateNameTextBox.Name = "templateNameTextBox";
			this.templateNameTextBox.TextChanged += new System.EventHandler(this.templateNameTextBox_TextChanged);
			// 
			// editReferenceTypeCheckBox
			// 
			resources.ApplyResources(this.editReferenceTypeCheckBox, "editReferenceTypeCheckBox");
			this.editReferenceTypeCheckBox.Name = "editReferenceTypeCheckBox";
			this.editReferenceTypeCheckBox.UseVisualStyleBackColor = true;
			// 
			// okButton
			// 
			resources.ApplyResources(this.okButton, "okButton");
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Name = "okButton";
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// cancelButton
			// 
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// SetRefElemTemplateNameDialog
			// 
			this.AcceptButton = this.okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.editReferenceTypeCheckBox);
			this.Controls.Add(this.templateNameTextBox);
			this.Controls.Add(this.label1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SetRefElemTemplateNameDialog";
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}

        #endregion
		private System.Windows.Forms.Label label1;
		private AFTextBoxCtrl templateNameTextBox;
        private AFCheckBox editReferenceTypeCheckBox;
		private System.ComponentModel.IContainer components;
		private AFButton okButton;
		private AFButton cancelButton;
	}
}
