using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// An AFStatusBar provides some simple status information and a resizing handle for the user.
	/// </summary>
	public class AFStatusBar : StatusStrip
	{
		private object afobject;
		
		#region Private fields - winform designer-managed UI controls
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ToolStripStatusLabel statusText;
		private System.Windows.Forms.ToolStripStatusLabel statusGuid;
		private System.Windows.Forms.ToolStripStatusLabel statusPath;
		#endregion

		#region Constructors
		public AFStatusBar() : base()
		{
			InitializeComponent();
		}
		public AFStatusBar(IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);

			InitializeComponent();
		}
		#endregion

		#region Public interface
		[Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object AFObject
		{
			get 
			{
				return afobject;
			}
			set
			{					
				afobject = value;
                   
				// update statusText
				string stat;
				if (afobject is string)
					stat = afobject as string;
				else
					stat = AFHelper.GetStatusText(afobject);
				if (stat != this.statusText.Text)
				{
					this.statusText.Text = stat;
					this.statusPath.Text = String.Empty;
				}

				// set statusGuid
				AFObject afobj = afobject as AFObject;
				if (afobj != null)
					stat = afobj.ID.ToString();
				else
					stat = String.Empty;
				if (stat != this.statusGuid.Text)
				{
					this.statusGuid.Text = stat;
				}
			}
		}
		[Bindable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string AFPath
		{
			get 
			{
				return statusPath.Text;
			}
			set
			{
				// update statusPath
				if (statusPath.Text != value)
					statusPath.Text = value;
			}
		}
		[Bindable(true), Browsable(true),
		Category("AF"),
		DefaultValue(false),
		Description("Gets or sets a value indicating whether the uniqueID of the object should be shown in the status bar.")]
		public bool ShowID
		{
			get 
			{
				return statusGuid.Visible;
			}
			set
			{
				statusGuid.Visible = value;
			}
		}
        
		[Bindable(true), Browsable(true),
		 Category("AF"),
		 DefaultValue(false),
		 Description("Gets or sets a value indicating whether the path of the object should be shown.")]
		public bool ShowPath
		{
			get 
			{
				return statusPath.Visible;
			}
			set
			{
				statusPath.Visible = value;
			}
		}
		#endregion

		#region Windows.Forms Class Composition code

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFStatusBar));
			this.statusText = new System.Windows.Forms.ToolStripStatusLabel();
			this.statusGuid = new System.Windows.Forms.ToolStripStatusLabel();
			this.statusPath = new System.Windows.Forms.ToolStripStatusLabel();
			this.SuspendLayout();
			// 
			// statusText
			// 
			this.statusText.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
			this.statusText.Name = "statusText";
			resources.ApplyResources(this.statusText, "statusText");
			this.statusText.Spring = true;
			// 
			// statusGuid
			// 
			this.statusGuid.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.statusGuid.Name = "statusGuid";
			resources.ApplyResources(this.statusGuid, "statusGuid");
			// 
			// statusPath
			// 
			this.statusPath.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.statusPath.Name = "statusPath";
			resources.ApplyResources(this.statusPath, "statusPath");
			// 
			// AFStatusBar
			// 
			this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusText,
            this.statusPath,
            this.statusGuid});
			this.ResumeLayout(false);
		}
		#endregion
		#endregion
	}
}
