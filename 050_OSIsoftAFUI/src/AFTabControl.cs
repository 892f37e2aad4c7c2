using System;
using System.ComponentModel;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Implements the AFTabControl TabControl used to provide the page tabs
	/// on AF dialogs. 
	/// </summary>
	internal class AFTabControl : TabControl
	{
		protected bool mReceivedFocus;
		protected bool mTestedForPropertySheet;
		protected AFViewControl mViewControlParent;
		protected AFPropertySheet mProperySheet;

		#region Construction

		/// <summary>
		/// Default AFTabControl constructor
		/// </summary>
		public AFTabControl()
		{
			InitializeComponent();
		} // AFTabControl

		#endregion

		#region Public Properties

		/// <summary>
		/// The parent AFViewControl.
		/// </summary>
		/// <value>The view control parent.</value>
		public AFViewControl ViewControlParent
		{
			get
			{
				return mViewControlParent;
			}
			set
			{
				mViewControlParent = value;
			}
		} // ViewControlParent

		#endregion

		#region Overrides

		protected override void OnKeyDown(KeyEventArgs ke)
		{
			// Any key press clears the flag. The KeyDown of the Tab that moved focus here went to
			// the previous control, so only that Tab's KeyUp can still see ReceivedFocus set.
			ReceivedFocus = false;
			base.OnKeyDown(ke);
		}

		/// <summary>
		/// Gets or sets the property sheet parent.
		/// </summary>
		/// <value>The property sheet parent.</value>
		protected AFPropertySheet ProperySheet
		{
			get
			{
				return mProperySheet;
			}
			set
			{
				mProperySheet = value;
			}
		} // PropertySheetParent

		protected bool IsChildOfPropertySheet
		{
			get
			{
				// The parent chain is searched only on the first call and the result cached. A
				// later reparenting is not reflected.
				if (!mTestedForPropertySheet)
				{
					mTestedForPropertySheet = true;
					// If the property sheet tab is Parent then the AFTabControl 
					// is really a property sheet control
					Control parent = this.Parent;
					while (parent != null)
					{
						ProperySheet = parent as AFPropertySheet;
						if (ProperySheet != null)
							break;

						parent = parent.Parent;
					}
				}

				return ProperySheet != null;
			}
		} // IsChildOfPropertySheet

		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (ReceivedFocus && !IsChildOfPropertySheet)
			{
				// Cleared whether or not the page is selected, so each focus arrival is acted on
				// at most once.
				ReceivedFocus = false;
				// Shift+Tab is excluded, so moving focus backwards does not redirect into the
				// active page.
				if (e.Shift == false &&
					ViewControlParent != null &&
					(e.KeyCode & Keys.Tab) == Keys.Tab)
				{
					// This assume that a Tab key is used to move the focus from the 
					// navigation tree to the TabControl
					ViewControlParent.SelectActivePage();
				}
			}
			base.OnKeyUp(e);
		}

		/// <summary>
		/// True if the control has received focus.
		/// </summary>
		/// <value>True if the control has received focus.</value>
		protected bool ReceivedFocus
		{
			get
			{
				return mReceivedFocus;
			}
			set
			{
				mReceivedFocus = value;
			}
		} // ReceivedFocus

		protected override void OnGotFocus(EventArgs e)
		{
			// Consumed by the next OnKeyUp or cleared by the next OnKeyDown.
			ReceivedFocus = true;
			base.OnGotFocus(e);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.ResumeLayout(false);
		}
		#endregion

		#endregion
	} // AFTabControl Class
} // End of OSIsoft namespace
