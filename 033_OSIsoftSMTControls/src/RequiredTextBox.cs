using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace OSIsoft.SMT.Controls
{
   /// <summary>
   /// Text box that shows RequiredText as a cue banner hint while it is empty.
   /// </summary>
   [ToolboxBitmap(typeof(TextBox))]
	public class RequiredTextBox : TextBox
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private string _requiredText = "Required";

      public RequiredTextBox() 
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
         // Reading Handle inside SetRequiredText creates the window handle here, during
         // construction.
         this.SetRequiredText();
		}

      /// <summary>
      /// A recreated handle loses the cue banner, so the banner is sent again every time a handle
      /// is created.
      /// </summary>
      protected override void OnHandleCreated(EventArgs e)
      {
         base.OnHandleCreated(e);
         this.SetRequiredText();
      }

		/// <summary>
		/// No SetRequiredText call is made here. The banner is set when OnHandleCreated runs.
		/// </summary>
		public RequiredTextBox(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			if (container != null)
         {
            container.Add(this);
         }
			InitializeComponent();
		}

		public string RequiredText
		{
			get { return _requiredText; }
			set
			{
				_requiredText = value;
            this.SetRequiredText();
			}
		}

      private void SetRequiredText()
      {
         // The banner is sent only on Windows major version 5 or later, and earlier systems show
         // no hint.
         if (System.Environment.OSVersion.Version.Major >= 5)
         {
            // wParam 1 keeps the hint visible while the box has focus.
            Win32.SendMessage(new HandleRef(this, this.Handle), Win32.EM_SETCUEBANNER, new System.IntPtr(1), _requiredText);
         }
      }

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// RequiredTextBox
			// 
			this.Name = "RequiredTextBox";
			this.Size = new System.Drawing.Size(171, 20);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
