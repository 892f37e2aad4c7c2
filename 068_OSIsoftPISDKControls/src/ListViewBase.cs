using System;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using PISDK;
using PITimeServer;

namespace OSIsoft.PISDK.Controls
{
	/// <summary>
	/// Summary description for ListViewBase.
	/// </summary>
	internal class ListViewBase : System.Windows.Forms.ListView
	{
		/// <summary>
		/// The pop up menu
		/// </summary>
		protected ContextMenu myMenu;
		/// <summary>
		/// The current module that is being chosen within this list view
		/// </summary>
		protected PIModule currentVal;
		/// <summary>
		/// Gets or sets the copy buffer.
		/// </summary>
		/// <value>The copy buffer.</value>
		[Description("Gets or sets the current copy buffer/clipborad content")]
		public SortedList CopyBuffer
		{
			get
			{
				return copyBuffer;
			}
			set
			{
				copyBuffer = value;
			}
		}
		/// <summary>
		/// The copy buffer
		/// </summary>
		protected SortedList copyBuffer;
		/// <summary>
		/// The full path to the parent module
		/// </summary>
		protected string fullParentPath;
				
		/// <summary>
		/// Gets or sets the full parent path.
		/// </summary>
		/// <value>The full parent path.</value>
		[DefaultValue(""),
		Description("Gets or sets the fullpath of the module")]
		public string FullParentPath
		{
			get
			{
				return fullParentPath;
			}
			set
			{
				fullParentPath = value;
			}
		}
		/// <summary>
		/// The PI time format object for string formatting
		/// </summary>
		protected PITimeFormatClass piTimeFmt = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="ListViewBase"/> class.
		/// </summary>
		public ListViewBase()
		{
			// Each view keeps its own time formatter, so setting a server time zone on one view
			// does not affect the others.
			piTimeFmt = new PITimeFormatClass();
		}
		
		/// <summary>
		/// The handle to the modDB driver, which allows the Db to perform certain actions
		/// </summary>
		protected IModuleDB dbDriver;

		/// <summary>
		/// Gets or sets the DB driver.
		/// </summary>
		/// <value>The DB driver.</value>
		[Description("Gets or sets a reference to current instance of the ModuleDB"),
		DefaultValue("")]
		public IModuleDB DBDriver
		{
			get
			{
				return dbDriver;
			}
			set
			{
				dbDriver = value;
			}
		}

		/// <summary>
		/// Sets the current value.
		/// </summary>
		/// <param name="theValue">The new value.</param>
		public virtual void setCurrentValue(PIModule theValue)
		{
			currentVal = theValue;
		}
		
		/// <summary>
		/// Gets the current value.
		/// </summary>
		/// <returns></returns>
		public PIModule getCurrentValue()
		{
			return currentVal;
		}

		/// <summary>
		/// Sets the menu.
		/// </summary>
		/// <param name="menu">The menu.</param>
		public void setMenu(ContextMenu menu)
		{
			myMenu = menu;
		}

		/// <summary>
		/// Gets the menu.
		/// </summary>
		/// <returns></returns>
		public ContextMenu getMenu()
		{
			// Returns the context menu only when setMenuItems accepts the current selection,
			// otherwise null; the first selected item stands for the whole selection.
			bool ok = false;
			bool selectedAnItem = false;
			ListViewItem selected = null;
			if(SelectedIndices.Count > 0)
			{
				selectedAnItem=true;
				selected = SelectedItems[0];
			}
			ok = setMenuItems(selected, selectedAnItem);
			if(ok)
				return myMenu;
			return null;
		}
		
		/// <summary>
		/// Invokes the menu if right click.
		/// </summary>
		/// <param name="e">The e.</param>
		/// <returns></returns>
		public virtual bool invokeMenuIfRightClick(MouseEventArgs e)
		{
			bool ok = false;
			bool selectedAnItem = false;
			if(e.Button == MouseButtons.Right)
			{
				// A right click on empty space gives a null item and still shows the menu, with
				// item-specific entries disabled by setMenuItems.
				ListViewItem lItem = this.GetItemAt(e.X, e.Y);
				//if clicked on a single object, and it isn't selected, do nothing
				if(lItem!=null&&SelectedItems.Contains(lItem))
				{
					selectedAnItem=true;
				}
				else if(lItem!=null)
				{
					//clicked on just one item in a selected group
					//do nothing
					return false;
				}
			
				// Derived views enable or disable entries by fixed position in myMenu, so the menu
				// passed to setMenu must have the layout each view expects.
				ok = setMenuItems(lItem, selectedAnItem);
				//show the menu
				if(ok)
					myMenu.Show(this, new Point(e.X, e.Y));
			}
			return ok;
		}
		
		/// <summary>
		/// Sets the menu items.
		/// </summary>
		/// <param name="lItem">The l item.</param>
		/// <param name="isItemSelected">if set to <c>true</c> [is item selected].</param>
		/// <returns></returns>
		internal virtual bool	setMenuItems(ListViewItem lItem, bool isItemSelected)
		{
			// The base view accepts every selection; derived views override this to set the
			// Enabled state of each menu entry.
			return true;
		}
		
		/// <summary>
		/// Handles the selected item change event
		/// </summary>
		public virtual object selectItemChanged()
		{
			return null;
		}
		
		/// <summary>
		/// Menus the item selected.
		/// </summary>
		/// <param name="mItem">The item.</param>
		/// <returns></returns>
		public virtual bool menuItemSelected(MenuItem mItem)
		{
			return false;
		}
		
		/// <summary>
		/// Checks to see if the drop target is valid
		/// </summary>
		/// <param name="lItem">The l item.</param>
		/// <returns></returns>
		public virtual DropTargetType isValidDropTarget(ListViewItem lItem)
		{
			return DropTargetType.Invalid;
		}

		/// <summary>
		/// Check to see if we can make a node of the current object(s)
		/// </summary>
		/// <returns></returns>
		public virtual SortedList makeNodeForActiveObject()
		{
			return null;
		}

		/// <summary>
		/// ll the specified rename.
		/// </summary>
		/// <param name="newName">The new name.</param>
		public virtual bool renameNode(String newName)
		{
			return false;
		}

		/// <summary>
		/// Copies the object(s) currently from the selected clip board
		/// </summary>
		public virtual bool copyFromClipBoard(MDBModifyTypes copyAction)
		{
			return false;
		}

		/// <summary>
		/// Funcition returns the zero based index of the specified menuItem
		/// or -1 if unable to locate the item
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns></returns>
		protected int findMenuItem(MenuItem item)
		{
			// Matches by Text rather than by reference, so a MenuItem from a cloned or merged menu
			// still maps to its position here; two entries with the same text always resolve to
			// the first.
			int index = -1;
			foreach(MenuItem mItem in myMenu.MenuItems)
			{
				if(mItem.Text == item.Text)
				{
					// The index returned is the position the derived views switch on, so
					// reordering menu entries changes which action runs.
					index = myMenu.MenuItems.IndexOf(mItem);
					break;
				}
			}
			return index;
		}
				
	}
}
