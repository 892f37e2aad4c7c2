/*
 * Deletes an AF collective behind a progress dialog instead of showing a form of its own. The
 * caller sets AFCollective and, optionally, ForceDelete before calling ShowDialog. ShowDialog then
 * runs a ProgressDialog that calls DeleteCollectiveOperation, which passes ForceDelete and the
 * dialog's progress handler to the collective's Delete. As an IProgressDialogParent, the class
 * also supplies GetContinueMessage, which builds the error text naming the collective's PI system.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI;
using OSIsoft.AF;
using OSIsoft.AF.Collective;
using System.Globalization;

namespace OSIsoft.AF.UI.Collective
{
	#region Delete Collective Dialog
	internal class DeleteCollectiveDialog : AFFormBase, IProgressDialogParent
	{
		public DeleteCollectiveDialog()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Returns an empty string when no collective or PI system is set. Otherwise it fills the
		/// resource message with the system name and the progress text, treating null progress text
		/// as empty.
		/// </summary>
		public string GetContinueMessage(string progressText)
		{
			if (AFCollective == null || AFCollective.PISystem == null)
			{
				return string.Empty;
			}
			if (progressText == null)
			{
				progressText = string.Empty;
			}
			return string.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_ErrorOccuredDeletingCollective, AFCollective.PISystem.Name, progressText);
		}

		public AFCollective AFCollective
		{
			get
			{
				return mAFCollective;
			}
			set
			{
				mAFCollective = value;
			}
		}

		public bool ForceDelete
		{
			get
			{
				return mForceDelete;
			}
			set
			{
				mForceDelete = value;
			}
		}

		#region Overrides

		/// <summary>
		/// This owner overload only disables Cancel. Unlike the parameterless overload, it sets
		/// neither SaveWindowState, ShowContinueMessageOnError nor ProgressParent.
		/// </summary>
		public override DialogResult ShowDialog(IWin32Window window)
		{
			DialogResult result = DialogResult.Cancel;

			ProgressDialog progressDialog = null;
			try
			{
				progressDialog = new ProgressDialog();
				// Once pressed, Cancel stays disabled until the delete finishes.
				progressDialog.DisableCancelUntilCompletion = true;
				result = progressDialog.ShowDialog(window, this.Text, new ProgressDialog.DoOperation(DeleteCollectiveOperation), null);
			}
			finally
			{
				if (progressDialog != null)
				{
					// The progress dialog is disposed even if showing it or the delete throws.
					progressDialog.Dispose();
				}
			}
			return result;
		}

		public override DialogResult ShowDialog()
		{
			DialogResult result = DialogResult.Cancel;

			ProgressDialog progressDialog = null;
			try
			{
				progressDialog = new ProgressDialog();
				progressDialog.DisableCancelUntilCompletion = true;
				progressDialog.SaveWindowState = true;
				// The continue-on-error prompt is offered only for forced deletes. This instance
				// is handed over as the IProgressDialogParent.
				progressDialog.ShowContinueMessageOnError = this.ForceDelete;
				progressDialog.ProgressParent = this;
				result = progressDialog.ShowDialog(null, this.Text, new ProgressDialog.DoOperation(DeleteCollectiveOperation), null);
			}
			finally
			{
				if (progressDialog != null)
				{
					progressDialog.Dispose();
				}
			}
			return result;
		}
		#endregion

		#region Private Methods

		private void DeleteCollectiveOperation(System.EventHandler<AFProgressEventArgs> handler, object param)
		{
			// With no collective set, the operation returns without doing anything.
			if (this.AFCollective != null)
			{
				this.AFCollective.Delete(this.ForceDelete, handler);
			}
		}
		#endregion Private Methods

		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested(hevent);
			if (hevent.Handled)
				return;

			AFHelp.ShowHelpTopic("AF.chm", "GUID-8CE2545D-E797-4015-9D93-C3C472E10ECE.html");
			hevent.Handled = true;
		}

		#region Designer Stuff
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeleteCollectiveDialog));
			this.SuspendLayout();
			// 
			// DeleteCollectiveDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "DeleteCollectiveDialog";
			this.ShowIcon = false;
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region Private Members
		/// <summary>
		/// By default a delete is not forced.
		/// </summary>
		private bool mForceDelete = false;
		private OSIsoft.AF.Collective.AFCollective mAFCollective;

		private System.ComponentModel.IContainer components;
		#endregion

	}
	#endregion
} // namespace OSIsoft.AF.UI.Collective
