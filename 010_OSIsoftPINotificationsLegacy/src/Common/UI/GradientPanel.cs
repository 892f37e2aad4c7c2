using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace OSIsoft.PINotifications.Legacy.Common.UI
{
	public class GradientPanel : System.Windows.Forms.Panel
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private Color _topColor = System.Drawing.SystemColors.Control;
		private Color _bottomColor = System.Drawing.SystemColors.ControlDark;

		public GradientPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Runs the parameterless constructor first so designer setup is done before the colors are
		/// applied.
		/// </summary>
		public GradientPanel(Color topColor, Color bottomColor): this()
		{
			this.TopColor = topColor;
			this.BottomColor = bottomColor;
		}

		[Description("Gets or sets color to use on the top of the control")]
		[DisplayName("Top Color")]
		[Category("GradientPanel")]
		public Color TopColor
		{
			get
			{
				return this._topColor;
			}
			set
			{
				this._topColor = value;
			}
		}

		[Description("Gets or sets color to use on the top of the control")]
		[DisplayName("Bottom Color")]
		[Category("GradientPanel")]
		public Color BottomColor
		{
			get
			{
				return this._bottomColor;
			}
			// Setting a color does not invalidate the panel, so the new gradient appears only on
			// the next repaint.
			set
			{
				this._bottomColor = value;
			}
		}

		/// <summary>
		/// Left empty so the base class never erases the background; OnPaint fills the whole client
		/// area with the gradient, and skipping the erase avoids a flash of the plain back color
		/// before each paint.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			Rectangle rGradientRegion = new Rectangle(0, 0,this.Width, this.Height);
			if (rGradientRegion.Width <= 0 || rGradientRegion.Height <= 0)
			{
				return;
			}

			//Gradient Background.
			LinearGradientBrush objLGBrush = new LinearGradientBrush(
				rGradientRegion , this._topColor, this._bottomColor,
				LinearGradientMode.Vertical);
			e.Graphics.FillRectangle(objLGBrush, rGradientRegion );

			//Text.
			SolidBrush objTextBrush = new SolidBrush(this.ForeColor);
			StringFormat objTextFormat = new StringFormat();
			objTextFormat.Alignment = StringAlignment.Near;
			// Top edge is half the height minus half the font height, so a single line sits
			// vertically centered. For example, a height of 40 and a font height of 16 put the
			// text at y = 12.
			Rectangle rText = new Rectangle(0,this.Height / 2 - this.Font.Height / 2, this.Width, this.Height);

			// The leading space keeps the caption off the left edge, since Near alignment starts
			// text at x = 0.
			e.Graphics.DrawString(" " + this.Text , this.Font, objTextBrush,
				rText , objTextFormat);
		}

		// disable IDE-generated code inspection because not modifying this code
		//     by hand		
		// R#-disable

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( this.components != null )
				{
					this.components.Dispose();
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
			// 
			// GradientPanel
			// 
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		// R#-restore
	}
}
