/*
 * Dialog that creates a new version of an AFVersion at a chosen effective time, with a comment. On
 * load, the picker is set to the current local time. When the dialog closes with OK, EndShowDialog
 * converts the picked time to UTC, calls Create and exposes the result through NewVersion.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI
{
	internal class CreateVersionDialog : AFFormBase
	{
		private AFVersion mVersion;
		/// <summary>
		/// Set only by a successful Create in EndShowDialog.
		/// </summary>
		private IAFVersionable mNewVersion;

		private IContainer components;
		private Button btnOK;
		private Button btnCancel;
		private AFDateTimePickerCtrl txtEffectiveDate;
		private Label label1;
		private Label label2;
		private TextBox txtComment;

		public CreateVersionDialog(AFVersion version)
		{
			if (version == null) 
                throw new ArgumentNullException("version");

			this.mVersion = version;
			this.InitializeComponent();
			this.SetDefaultRegistryKey();
		}

		public AFVersion Version
		{
			get { return this.mVersion; }
		}

		public IAFVersionable NewVersion
		{
			get { return this.mNewVersion; }
		}

		private void CreateVersionDialog_Load(object sender, EventArgs e)
		{
            // For example, 10:15:42.738 becomes 10:15:42.
            DateTime now = DateTime.Now;
            now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));  // Lose all resolution finer than 1 second
			this.txtEffectiveDate.DateTime	= now;
		}

		protected override void EndShowDialog(DialogResult dr)
		{
			if (dr == DialogResult.OK)
			{
				Cursor currentCurrsor = Cursor.Current;
				
				try
				{
					Cursor.Current						= Cursors.WaitCursor;

                    // The picked local time is converted to UTC before being passed to Create.
                    DateTime effective = new AFTime(this.txtEffectiveDate.DateTime).UtcTime;
                    this.mNewVersion = this.mVersion.Create(effective, this.txtComment.Text);
				}
				catch (Exception ex)
				{
					DrawingHelper.DisplayErrorMessage(this, AFMenu.GetMenuText(AFMenu.MenuCommand.CreateVersion, true), null, ex);
					// Abort rather than OK tells the caller that no version was made; NewVersion
					// is then left unassigned.
					this.DialogResult = DialogResult.Abort;
				}
				finally
				{
					Cursor.Current = currentCurrsor;
				}
			}
		}

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);

			if (hevent.Handled)
				return;

            AFHelp.ShowHelpTopic("AF.chm", "GUID-09A2F557-65BE-4E1F-8021-2C0F685B58B7.html");
			hevent.Handled = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
				this.components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CreateVersionDialog));
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.txtEffectiveDate = new AFDateTimePickerCtrl();
			this.label1 = new Label();
			this.label2 = new Label();
			this.txtComment = new TextBox();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.CausesValidation = false;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// txtEffectiveDate
			// 
			this.txtEffectiveDate.AutoValidate = AutoValidate.EnablePreventFocusChange;
			this.txtEffectiveDate.ImageIndex = 1;
			resources.ApplyResources(this.txtEffectiveDate, "txtEffectiveDate");
			this.txtEffectiveDate.Name = "txtEffectiveDate";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.BackColor = Color.Transparent;
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.BackColor = Color.Transparent;
			this.label2.Name = "label2";
			// 
			// txtComment
			// 
			resources.ApplyResources(this.txtComment, "txtComment");
			this.txtComment.Name = "txtComment";
			// 
			// CreateVersionDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.txtComment);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtEffectiveDate);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CreateVersionDialog";
			this.SaveWindowState = false;
			this.ShowIcon = false;
			this.Load += new EventHandler(this.CreateVersionDialog_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
