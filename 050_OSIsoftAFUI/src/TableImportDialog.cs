using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
	/// <summary>Dialog to allow the specification of the connection and import source queries.</summary>
	internal class TableImportDialog : TableImportLinkBaseDialog
		{
		#region Construction/Destruction

		/// <summary>Initializes a new instance of the TableImportDialog class.</summary>
		public TableImportDialog()
			: base()
			{
			// The designer sets both check boxes to checked, and that state is the default when no
			// saved setting exists, so this must run first.
			InitializeComponent();
			// The registry key must be set before GetRegistryInfo reads its setting under
			// BaseRegistryString.
			SetDefaultRegistryKey();
			GetRegistryInfo();
			txtConnection.DisplayTextVisualizerCue = true;
			txtSource.DisplayTextVisualizerCue = true;
			}

		/// <summary>Raises the System.Windows.Forms.Form.Load event.</summary>
		/// <param name="e">A System.EventArgs that contains the event data.</param>
		protected override void OnLoad(System.EventArgs e)
			{
			base.OnLoad(e);
			// Requests a layout pass for localized text once the form is loaded.
			AdjustControlsForLocalization = true;
			}

		/// <summary>
		/// Rearranges controls whose localized text makes them overlap, and widens the form when
		/// they no longer fit.
		/// </summary>
		protected override void AdjustTheControlsForLocalization()
			{
			 base.AdjustTheControlsForLocalization();

			// Initializing guards against running again while this method resumes layout partway
			// through.
			if (Initializing) return;
			if (!AutoLayoutChildren) return;

			try
				{
				// The finally block always resumes layout and clears Initializing, even when a
				// step throws.
				Initializing = true;
				SuspendLayout();
				System.Windows.Forms.Control[] ctrlList;

																																			// adjust the cmbRetainQueryInformation and cmbPromptForPassword
				ctrlList = new System.Windows.Forms.Control[] {cmbRetainQueryInformation, cmbPromptForPassword};
				if (DrawingHelper.OverlappingHorizontalControlsExist(ctrlList))
					{
					DrawingHelper.LayoutControlsHorizontal(ctrlList);
					ResumeLayout();														// we must resume to force the layout, we must then re-suspend so we don't mess up the calling call to this method.
					SuspendLayout();
					}
																																			// Enlarge the width of the form if to short
				if (cmbPromptForPassword.Right > ClientSize.Width)
					{
					ResumeLayout();														// we must resume to force the layout, we must then re-suspend so we don't mess up the calling call to this method.
					SuspendLayout();
					DrawingHelper.AdjustMinimumWidth(this, ctrlList, cmbRetainQueryInformation);
					}

																																			// adjust the label3, txtConnection and btnBuild
				ctrlList = new System.Windows.Forms.Control[] {label3, txtConnection, btnBuild};
				if (DrawingHelper.OverlappingHorizontalControlsExist(ctrlList))
					{
					ctrlList = new System.Windows.Forms.Control[] {label3, txtConnection};							// layout just these two controls excluding the btnBuild
					// label3 and txtConnection must share the space up to btnBuild's left edge.
					// For example, with label3 at 12 and btnBuild at 400, groupWidth is 388.
					int groupWidth = btnBuild.Left - label3.Left;
					if (DrawingHelper.LayoutControlsHorizontal(ctrlList, txtConnection, grow: false, groupWidth: groupWidth))
						{
						ResumeLayout();												// we must resume to force the layout, we must then re-suspend so we don't mess up the calling call to this method.
						SuspendLayout();
																																					// Enlarge the width of the form if to short
						if (txtConnection.Right > btnBuild.Left)
							{
							ctrlList = new System.Windows.Forms.Control[] {label3, txtConnection, btnBuild};
							DrawingHelper.AdjustMinimumWidth(this, ctrlList, txtConnection, grow: false);
							}
						}
					}

				// For example, with btnBuild.Left at 400 and a left margin of 3, marginLeft is
				// 397. If txtConnection ends at 380, it grows by 17 so it ends at the button's
				// margin.
				int marginLeft = (btnBuild.Left - btnBuild.Margin.Left);// get the end of the margin left of the button. keep the txtConnection from moving this far.
				if (marginLeft > 0 && txtConnection.Right < marginLeft)
					{
					txtConnection.Width += (marginLeft - txtConnection.Right);
					}
				}
			catch (Exception) {/* eat the exceptions - we don't want to bring app down */}
			finally
				{
				ResumeLayout();
				Initializing = false;
				}
			}

		/// <summary>Raises the System.Windows.Forms.Control.Resize event.</summary>
		/// <param name="e">A System.EventArgs that contains the event data.</param>
		protected override void OnSizeChanged(System.EventArgs e)
			{
			base.OnSizeChanged(e);
			// Each resize requests another localization layout pass.
			AdjustControlsForLocalization = true;
			}
		#endregion

		#region Properties

		/// <summary>Gets or sets if the query information is persisted.</summary>
		public bool RetainQueryInformation
			{
			get { return cmbRetainQueryInformation.Checked; }
			set { cmbRetainQueryInformation.Checked = value; }
			}

		/// <summary>Gets or sets if the password is cleared.</summary>
		/// <remarks>This property is actually "CleansePassword" but we are exposing it as the inverse logic so we can have a yes/yes and yes/no gui in the form.</remarks>
		public bool PromptForPassword
			{
			get { return cmbPromptForPassword.Checked; }
			protected set { cmbPromptForPassword.Checked = value; }
			}

		/// <summary>Gets or sets the entered ConnectionString.</summary>
		[DefaultValue(""),
		Bindable(false),
		Browsable(true),
		Description("The current connection string."),
		Category("AF"),
		Localizable(true)]
		public override string ConnectionString
			{
			get { return txtConnection.Text; }
			set { txtConnection.Text = value; }
			}

		/// <summary>Gets or sets the entered SourceString.</summary>
		[DefaultValue(""),
		Bindable(false),
		Browsable(true),
		Description("The current source string."),
		Category("AF"),
		Localizable(true)]
		public override string SourceString
			{
			get { return txtSource.Text; }
			set { txtSource.Text = value; }
			}
		#endregion
		#region Create/Destruct AFTable

		/// <summary>
		/// Called to determine if the AFTable for this dialog will meet its requirements.
		/// </summary>
		/// <param name="aftable">The AFTable we are checking out.</param>
		/// <returns>returns null if it is correct, otherwise the exception describing the problem.</returns>
		protected virtual Exception ValidAFTableForDialog(AFTable aftable)
			{
			if (!AFFormBase.AFValid(aftable) ||
				aftable.ExternalPersist ||
				aftable.HasParameters)
				{
				return new System.ArgumentException("the aftable must be non-null, not have parameters,"+
					" and ExternalPersist must be true", "aftable");
				}
			return null;
			}
		#endregion

		#region Overrides of AFFormBase

		/// <summary>Called to initialize the controls when the ShowDialog is called.</summary>
		protected override void InitializeShowDialog()
			{
			base.InitializeShowDialog();
			Text = Properties.Resources.TITLE_TableImport;
			bool readonlyAll = ReadOnly;
			if (AFFormBase.AFValid(AFTable))
				{					// allow a validated table to be readonly
				txtName.Text = AFTable.Name;
				txtDescription.Text = AFTable.Description;
				}
			else
				{						// we are not allow to edit if no AFTable is defined
				// Without a valid table, the connection and source cannot be edited.
				readonlyAll = true;
				}
			txtConnection.Enabled = !readonlyAll;
			txtSource.Enabled = !readonlyAll;
			CheckOKButton();
			// in the event the base does not correctly initialize these.
			txtSource.AllowTextChangedEventOnTextChange = true;
			txtConnection.AllowTextChangedEventOnTextChange = true;
			}

		/// <summary>Called so we can process the connected DataTable.</summary>
		/// <param name="dr">The DialogResult.</param>
		protected override void EndShowDialog(DialogResult dr)
			{
			base.EndShowDialog(dr);
			if (dr == DialogResult.OK)
				{
				try
					{										// this is the keeper connection we will try and retain
					// Nothing is imported or retained unless a data adapter is available.
					IDbDataAdapter dataAdapter = DataAdapter;
					if (dataAdapter != null)
						{
						string connectionString = txtConnection.Text;
						string connectionStringNoPassword = connectionString;
						// Retained before the import, so the connection is kept even if the import
						// then throws.
						PersistedConnectionString = connectionStringNoPassword;	// so if the user only swaps between different queries this will be saved
						if (PromptForPassword)
							if (ReplacePassword(ref connectionStringNoPassword))
								PersistedConnectionString = connectionStringNoPassword;
						string dbdriverName = null;
						// The import uses the connection text as entered. Any password was removed
						// beforehand, from the retained copy only.
						DataTable = GetImportedDataTable(this, AFTable, dataAdapter, connectionString, SourceString, ref dbdriverName);
						}
					}
				catch(Exception ex)
					{											// can happen Microsoft.Jet.OLEDB.4.0   Microsoft.ACE.OLEDB.12
					// Errors are only shown. The dialog still closes with OK.
					DisplayErrorMessage(null, ex);
					}
				// just fall through to OK the dialog and return to caller.
				finally
					{
					// The prompt-for-password choice is saved whether or not the import succeeded.
					SaveRegistryInfo();
					}
				}
			}
		#endregion

		#region Registry information

		/// <summary>Get additional information saved in the registry.</summary>
		protected void GetRegistryInfo()
			{
			try
				{
				// The current checked state is the default when nothing is saved. Any read failure
				// leaves it unchanged.
				cmbPromptForPassword.Checked = UserSettings.GetBool(BaseRegistryString, kPromptForPassword, cmbPromptForPassword.Checked);
				}
			catch (Exception)
				{                                             // eat any exception
				}
			}

		/// <summary>Save additional information in the registry.</summary>
		protected void SaveRegistryInfo()
			{
			try
				{
				// A failed save is ignored, so the choice is lost for the next session.
				UserSettings.SaveBool(BaseRegistryString, kPromptForPassword, cmbPromptForPassword.Checked);
				}
			catch (Exception)
				{                                             // eat any exception
				}
			}
		#endregion

		#region Event Handlers

		/// <summary>
		/// Raises the connection string builder dialog.
		/// </summary>
		private void btnBuild_Click(object sender, System.EventArgs e)
			{
			string connectionString = ConnectionString;
			// An empty string opens the builder for a new connection; otherwise it edits the
			// current one. The text is replaced only if the prompt returns true.
			if (!string.IsNullOrEmpty(connectionString))
				{
				if (PromptEdit(ref connectionString))
					{
					ConnectionString = connectionString;
					}
				}
			else
				{
				if (PromptNew(ref connectionString))
					{
					ConnectionString = connectionString;
					}
				}
			}

		/// <summary>Process the help button.</summary>
		/// <param name="hevent">The hevent.</param>
		protected override void OnHelpRequested(System.Windows.Forms.HelpEventArgs hevent)
			{
			base.OnHelpRequested(hevent);
			// A help handler in the base or a subscriber takes precedence.
			if (hevent.Handled)
				return;

			AFHelp.ShowHelpTopic(@"AF.chm", "GUID-03F790A5-36AC-4F12-A131-DB5D7ACEFFA7.html");
			hevent.Handled = true;
			}

		/// <summary>Validates we have everything we need to go to ok.</summary>
		private void CheckOKButton()
			{
			// OK needs a writable dialog and non-empty connection and source text. This also runs
			// on Leave, not only on text changes.
			btnOK.Enabled = !ReadOnly && !string.IsNullOrEmpty(txtConnection.Text) && !string.IsNullOrEmpty(txtSource.Text);
			}

		/// <summary>Called when the txtConnection changes.</summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The EventArgs.</param>
		private void txtConnection_TextChanged(object sender, System.EventArgs e)
			{
			CheckOKButton();
			}

		/// <summary>Called when the txtSource changes.</summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The EventArgs.</param>
		private void txtSource_TextChanged(object sender, System.EventArgs e)
			{
			CheckOKButton();
			}
		#endregion

		#region Dispose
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
		#endregion





		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
			{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableImportDialog));
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.txtName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.txtConnection = new OSIsoft.AF.UI.AFTextBoxCtrl();
			this.txtSource = new OSIsoft.AF.UI.AFTextBoxCtrl();
			this.btnBuild = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.cmbRetainQueryInformation = new System.Windows.Forms.CheckBox();
			this.cmbPromptForPassword = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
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
			// txtDescription
			// 
			resources.ApplyResources(this.txtDescription, "txtDescription");
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.ReadOnly = true;
			// 
			// txtName
			// 
			resources.ApplyResources(this.txtName, "txtName");
			this.txtName.Name = "txtName";
			this.txtName.ReadOnly = true;
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// txtConnection
			// 
			resources.ApplyResources(this.txtConnection, "txtConnection");
			this.txtConnection.Name = "txtConnection";
			this.txtConnection.TextChanged += new System.EventHandler(this.txtConnection_TextChanged);
			this.txtConnection.Leave += new System.EventHandler(this.txtConnection_TextChanged);
			// 
			// txtSource
			// 
			resources.ApplyResources(this.txtSource, "txtSource");
			this.txtSource.Name = "txtSource";
			this.txtSource.TextChanged += new System.EventHandler(this.txtSource_TextChanged);
			this.txtSource.Leave += new System.EventHandler(this.txtSource_TextChanged);
			// 
			// btnBuild
			// 
			resources.ApplyResources(this.btnBuild, "btnBuild");
			this.btnBuild.Name = "btnBuild";
			this.btnBuild.UseVisualStyleBackColor = true;
			this.btnBuild.Click += new System.EventHandler(this.btnBuild_Click);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// cmbRetainQueryInformation
			// 
			resources.ApplyResources(this.cmbRetainQueryInformation, "cmbRetainQueryInformation");
			this.cmbRetainQueryInformation.Checked = true;
			this.cmbRetainQueryInformation.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cmbRetainQueryInformation.Name = "cmbRetainQueryInformation";
			this.cmbRetainQueryInformation.UseVisualStyleBackColor = true;
			// 
			// cmbPromptForPassword
			// 
			resources.ApplyResources(this.cmbPromptForPassword, "cmbPromptForPassword");
			this.cmbPromptForPassword.Checked = true;
			this.cmbPromptForPassword.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cmbPromptForPassword.Name = "cmbPromptForPassword";
			this.cmbPromptForPassword.UseVisualStyleBackColor = true;
			// 
			// TableImportDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.cmbPromptForPassword);
			this.Controls.Add(this.cmbRetainQueryInformation);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.btnBuild);
			this.Controls.Add(this.txtSource);
			this.Controls.Add(this.txtConnection);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TableImportDialog";
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();

			}
		#endregion Windows Form Designer generated code

		#region Components
		private System.ComponentModel.IContainer components;
		#endregion

		#region Data members
		private const string kPromptForPassword = "PromptForPassword";	// registry setting names

		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private AFTextBoxCtrl txtConnection;
		private AFTextBoxCtrl txtSource;
		private Button btnBuild;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox cmbRetainQueryInformation;
		private System.Windows.Forms.CheckBox cmbPromptForPassword;
		#endregion
		}
	}
