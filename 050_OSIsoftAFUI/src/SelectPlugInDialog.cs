using System;
using System.Windows.Forms;
using System.Globalization;

using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// <p><font color="orange">Warning: For internal use only. This class should not be used directly.</font></p>
	/// Provides a dialog that allows the user to easily select a plug-in
	/// </summary>
	internal class SelectPlugInDialog : AFFormBase
	{
		/// <summary>
		/// Constructor for creating a SelectPlugInDialog.
		/// </summary>
		public SelectPlugInDialog() : base()
		{
			InitializeComponent();

			SetDefaultRegistryKey();
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Released the unmanaged resources and optionally disposes of the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// true to release both managed and unmanaged resources; false to release only unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectPlugInDialog));
			this.cmbPlugIns = new OSIsoft.AF.UI.AFComboBox();
			this.labelPlugIn = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// cmbPlugIns
			// 
			resources.ApplyResources(this.cmbPlugIns, "cmbPlugIns");
			this.cmbPlugIns.FormattingEnabled = true;
			this.cmbPlugIns.Name = "cmbPlugIns";
			// 
			// labelPlugIn
			// 
			resources.ApplyResources(this.labelPlugIn, "labelPlugIn");
			this.labelPlugIn.Name = "labelPlugIn";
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
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// SelectPlugInDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.labelPlugIn);
			this.Controls.Add(this.cmbPlugIns);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectPlugInDialog";
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// The pi system to be used.
		/// </summary>
		public PISystem PISystem
		{
			get
			{
				return mPISystem;
			}
			set
			{
				mPISystem = value;
			}
		}

		/// <summary>
		/// The plug in the user chose.
		/// </summary>
		public AFObject ChosenPlugIn
		{
			get
			{
				// Null when nothing is selected or when the selection is not an AFObject.
				return this.cmbPlugIns.AFSelection as AFObject;
			}
		}

		/// <summary>
		/// Identifies the type of plug-in to choose
		/// </summary>
		public AFUIRuleType RuleType
		{
			get
			{
				return mRuleType;
			}
			set
			{
				mRuleType = value;
			}
		}

		/// <summary>
		/// Initializes the dialog based on the passed in arguments.
		/// </summary>
		protected override void InitializeShowDialog()
		{
			base.InitializeShowDialog();

			// Without a PISystem, the combo box is left unfilled and no selection is made.
			if (this.PISystem != null)
			{
				// Setup the dialog depending on what the caller said he wanted.
				if (RuleType == AFUIRuleType.AllTimeRules)
				{
					// This branch is taken only for AllTimeRules. Every other RuleType, including
					// the default AllAnalysisRules, goes to the analysis-rule branch.
					labelPlugIn.Text = String.Format(CultureInfo.CurrentCulture, NonTranslatable.FMT_SelectPlugInLabel, Resources.IDENTITY_TimeRule);
					cmbPlugIns.InitializeObject(AFHelper.GetRules(this.PISystem, RuleType, 2, false));
					Text = String.Format(CultureInfo.CurrentCulture, Resources.FMT_SelectPlugInTitle, Resources.IDENTITY_TimeRule);
					// Falls back to the first entry when nothing is chosen or when the chosen
					// plug-in's text has no exact match in the list.
					int index = 0;
					if (this.ChosenPlugIn != null)
					{
						int i = cmbPlugIns.FindStringExact(this.ChosenPlugIn.ToString());
						if (i >= 0)
							index = i;
					}
					cmbPlugIns.SelectedIndex = index;
				}
				else // anything else treat it as an analysis rule even if it is invalid!
				{
					labelPlugIn.Text = String.Format(CultureInfo.CurrentCulture, NonTranslatable.FMT_SelectPlugInLabel, Resources.IDENTITY_AnalysisRule);
					cmbPlugIns.InitializeObject(AFHelper.GetRules(this.PISystem, RuleType, 2, false));
					Text = String.Format(CultureInfo.CurrentCulture, Resources.FMT_SelectPlugInTitle, Resources.IDENTITY_AnalysisRule);
					int index = 0;
					if (this.ChosenPlugIn != null)
					{
						int i = cmbPlugIns.FindStringExact(this.ChosenPlugIn.ToString());
						if (i >= 0)
							index = i;
					}
					cmbPlugIns.SelectedIndex = index;
				}
			}
		}

		/// <summary>
		/// Provides handling of the Help.
		/// </summary>
		/// <param name="hevent">Event arguments passed for the event.</param>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			// If we already handled the event, let it be
			base.OnHelpRequested(hevent);
			// If the base call handled help, nothing more is shown. Otherwise this topic is shown
			// and the event is marked handled so it goes no further.
			if (hevent.Handled) return;

			AFHelp.ShowHelpTopic("AF.chm", "GUID-EC09726D-FB18-42F2-9B49-3EB13D1F67EA.html");
			hevent.Handled = true;
		}

		private AFComboBox cmbPlugIns;
		private Label labelPlugIn;
		private Button btnCancel;
		private Button btnOK;

		/// <summary>
		/// The PI system which is managing the plugins.
		/// </summary>
		protected PISystem mPISystem;

		/// <summary>
		/// Where to start looking for the item.
		/// </summary>
		protected AFUIRuleType mRuleType = AFUIRuleType.AllAnalysisRules;
	}
}
