/*
 * Shows a label and a check box on a wizard page, and copies the box's state into the inherited
 * UserCompletedEntry each time the box is ticked or cleared.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI.Collective
{
    public class AFBackUpCompletedWizardPanel : AFWizardPage
    {
		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFBackUpCompletedWizardPanel));
			this.label1 = new System.Windows.Forms.Label();
			this.chkBackUpComplete = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// chkBackUpComplete
			// 
			resources.ApplyResources(this.chkBackUpComplete, "chkBackUpComplete");
			this.chkBackUpComplete.Name = "chkBackUpComplete";
			this.chkBackUpComplete.UseVisualStyleBackColor = true;
			this.chkBackUpComplete.CheckedChanged += new System.EventHandler(this.chkBackUpComplete_CheckedChanged);
			// 
			// AFBackUpCompletedWizardPanel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.chkBackUpComplete);
			this.Controls.Add(this.label1);
			this.Name = "AFBackUpCompletedWizardPanel";
			this.ResumeLayout(false);

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private IContainer components;
		private Label label1;
		private CheckBox chkBackUpComplete;

		private void chkBackUpComplete_CheckedChanged(object sender, EventArgs e)
		{
			// The flag follows the box both ways, so clearing the box sets it back to false. Until
			// the first change, the flag keeps whatever value the base page holds.
			this.UserCompletedEntry = this.chkBackUpComplete.Checked;
		}
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="AFBackUpCompletedWizardPanel"/> class.
		/// </summary>
		public AFBackUpCompletedWizardPanel()
		{
			InitializeComponent();
		}
	}
}
