using System.Windows.Forms;

namespace OSIsoft.AF.UI
	{
	/// <summary>Over-rides ToolStrip to correct a side-effect of intercepting the mouse click as a result of an apparent focus change.</summary>
	/// <remarks>The default behavior of ToolStrip is to act on a mouse click that only moves the focus to it.
	///
	/// To solve this problem, OnMouseDown first takes the focus and only passes the click on to the base class
	/// when the tool strip then contains the focus.</remarks>
	/// <seealso cref="System.Windows.Forms.ToolStrip" />
	public class AFToolStrip : ToolStrip
		{
		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="AFToolStrip"/> class.
		/// </summary>
		public AFToolStrip() : base()
			{
			InitializeComponent();
			}
		#endregion Construction

		#region Protected methods

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.MouseDown" /> event.
		/// </summary>
		/// <param name="mea">A <see cref="T:System.Windows.Forms.MouseEventArgs" /> that contains the event data.</param>
		protected override void OnMouseDown(MouseEventArgs mea)
			{
			// A click that only brings focus must not also trigger an item. Focus is taken first,
			// and the click is passed on only if this strip then holds it.
			Focus();                                                                             // force the focus to us so we can see if we got focus.
			// If focus was refused, the base handler is skipped and the click is dropped.
			if (!ContainsFocus) return;															 // we don't have focus, we are done because if we call this box we screw up the clicking behavior!
			base.OnMouseDown(mea);                                                               // will never be here if not clicked on
			}
		
		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.MouseUp" /> event.
		/// </summary>
		/// <param name="mea">A <see cref="T:System.Windows.Forms.MouseEventArgs" /> that contains the event data.</param>
		protected override void OnMouseUp(MouseEventArgs mea)
			{
			base.OnMouseUp(mea);
			}
		#endregion Protected methods

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		// ReSharper disable once InconsistentNaming
		void InitializeComponent()
			{
			this.SuspendLayout();
			// 
			// AFToolStrip
			// 
			this.ResumeLayout(false);

			}
		#endregion Windows Form Designer generated code
		}
	}
