/*
 * Creates data reference configuration for one attribute, one element, or a list, set through the
 * public properties before ShowDialog is called. Both ShowDialog overrides show a ProgressDialog
 * in place of this form, pass AutoCreateOperation to it as the work to run, and return the
 * progress dialog's result.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI
{
	class CreateConfigDialog : AFFormBase
	{
		#region Private Member Variables
		/// <summary>
		/// Both flags are passed straight to AFDataReference.CreateConfig; which one is used
		/// depends on the target picked in AutoCreateOperation.
		/// </summary>
		private bool mIncludeChildAttributes;
		private bool mIncludeChildElements;
		private System.Collections.IList mList;
		private OSIsoft.AF.Asset.AFBaseElement mAFElement; // not marked deprecated
		private OSIsoft.AF.Asset.AFAttribute mAFAttribute; // not marked deprecated
		private System.ComponentModel.IContainer components = null;
		#endregion

		public CreateConfigDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

		}

		#region Public Member Properties
		public System.Collections.IList List
		{
			get { return mList; }
			set { mList = value; }
		}

        public AFBaseElement AFElement
        {
            get { return mAFElement; }
            set { mAFElement = value; }
        }


		public OSIsoft.AF.Asset.AFAttribute AFAttribute
		{
			get	{return mAFAttribute;}
			set	{mAFAttribute=value;}
		}

		public bool IncludeChildAttributes
		{
			get	{return mIncludeChildAttributes; }
			set	{mIncludeChildAttributes=value; }
		}

		public bool IncludeChildElements
		{
			get	{return mIncludeChildElements;	}
			set	{mIncludeChildElements=value; }
		}
		#endregion

		#region Public Instance Functions
		/// <summary>
		/// The form itself is not shown; its Text becomes the progress dialog's caption. The
		/// progress dialog is disposed even when showing it throws.
		/// </summary>
		public override DialogResult ShowDialog(IWin32Window window)
		{
			// Cancel is returned if creating or showing the progress dialog throws before a result
			// is set.
			DialogResult result = DialogResult.Cancel;
			ProgressDialog progress = null;
			try
			{
				progress = new ProgressDialog();


				progress.HelpFile = "AF.chm";
				progress.HelpTopic = "GUID-FBC4ED44-9448-4C17-95FE-BA55AA5CABF1.html";

				result = progress.ShowDialog(window, this.Text, new ProgressDialog.DoOperation(AutoCreateOperation), null);
			}
			finally
			{
				if (progress != null) progress.Dispose();
			}
			return result;
		}

		/// <summary>
		/// Works like the owner overload, but with no owner window and no help topic on the
		/// progress dialog.
		/// </summary>
		public override DialogResult ShowDialog()
		{
			DialogResult result = DialogResult.Cancel;
			ProgressDialog progress = null;
			try
			{
				progress = new ProgressDialog();
				result = progress.ShowDialog(null, this.Text, new ProgressDialog.DoOperation(AutoCreateOperation), null);
			}
			finally
			{
				if (progress != null) progress.Dispose();
			}
			return result;
		}

		private void AutoCreateOperation(EventHandler<AFProgressEventArgs> handler, object param)
		{
			// Only one target is processed, in the order attribute, element, list; if none is set,
			// nothing happens. An attribute uses IncludeChildAttributes, while an element or a
			// list uses IncludeChildElements. A list that AFHelper reports as a deleted AF list is
			// skipped.
			if (AFAttribute != null)
			{
				AFDataReference.CreateConfig(AFAttribute, IncludeChildAttributes, handler);
			}
			else if (AFElement != null)
			{
				AFDataReference.CreateConfig(AFElement, IncludeChildElements, handler);
			}
			else if ((List != null) && (!AFHelper.IsAFListAndIsDeleted(List)))
			{
				AFDataReference.CreateConfig(List, IncludeChildElements, handler);
			}
		}
		#endregion

		#region Protected functions
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			base.OnHelpRequested (hevent);

			// The help topic is shown only when the base handling has not already dealt with the
			// request.
			if (hevent.Handled == true)
				return;
			AFHelp.ShowHelpTopic("AF.chm", "GUID-FBC4ED44-9448-4C17-95FE-BA55AA5CABF1.html");
			hevent.Handled = true;			
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OSIsoft.AF.UI.CreateConfigDialog));
			this.SuspendLayout();
			// 
			// CreateConfigDialog
			// 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CreateConfigDialog";
			this.ShowIcon = false;
			this.ResumeLayout(false);

		}
		#endregion
	}
}
