/*
 * Defines the event-argument types that pass a module database tree node to event handlers, along
 * with selection or context-menu details. Every type derives from MDBBaseEventArgs, which holds
 * the node and a writable Handled flag that handlers may set. MenuItemSelectedEventArgs extends
 * MenuSelectedEventArgs, so an item click carries both the clicked item and its menu.
 */
using System;
using System.Windows.Forms;
using OSIsoft.PISDK;

namespace OSIsoft.PISDK.Controls
{
	#region Event base argument classes
	
	/********************************************************
	 *			ModuleDB Base event arguments
	 ********************************************************/
	public class MDBBaseEventArgs : EventArgs {
		/// <summary>
		/// Set only by the constructor; the property exposes no setter, so handlers cannot swap the
		/// node.
		/// </summary>
		protected IMDBNode treeNode;
		/// <summary>
		/// Starts false, because a bool field defaults to false, which matches the DefaultValue
		/// attribute on Handled.
		/// </summary>
		protected bool handled;
		
		/// <summary>
		/// A null node is stored as given; nothing here checks it.
		/// </summary>
		public MDBBaseEventArgs(IMDBNode node) {
			this.treeNode = node;
		}
		#region properties
		[System.ComponentModel.Description("The tree node that is expanding (readonly)")]
		public IMDBNode TreeNode {
			get {return treeNode;}
		}

		/// <summary>
		/// The only mutable member, so a handler can signal back to the code that raised the event.
		/// </summary>
		[System.ComponentModel.Description("User can set flag to indicate that the event is handled and further processing should be cancelled")]
		[System.ComponentModel.DefaultValue(false)]
		public bool Handled {
			get {return handled;}
			set {handled = value;}
		}
		#endregion properties
	}
	#endregion
	/********************************************************************
	 *					EventArguments classes
	 *	Contains event arguments relating the PIModuleDBTree events
	 ********************************************************************/
	#region tree event argument classes
	
	/*****************************************************************
	 *			Tree Node Selected Event Args (extends MDBBaseEventArgs)
	 *	Event is fired when the user selects a node in the tree
	 *****************************************************************/
	public class NodeSelectedEventArgs : MDBBaseEventArgs {
		private bool rightClick;
		/// <summary>
		/// Its description gives the codes as 0 for single, 1 for multi and -1 for deselect; the
		/// value is stored without validation.
		/// </summary>
		private int selectType;
		
		public NodeSelectedEventArgs(IMDBNode node, int selectType, bool rightClick) : base(node) {
			this.rightClick = rightClick;
			this.selectType = selectType;
		}
		#region event properties
		[System.ComponentModel.Description("Right mouse button was clicked (readonly)")]
		[System.ComponentModel.DefaultValue(false)]
		public bool isRightButton {
			get {return rightClick;}
		}

		/// <summary>
		/// Returns the int boxed as object, so callers must unbox to int before comparing with the
		/// codes.
		/// </summary>
		[System.ComponentModel.Description("Type of selection performed: 0=single, 1-multi; -1=deselect")]
		public object selectionType {
			get {return selectType;}
		}
		#endregion event properties
	}
	
	/*************************************************
	 *		Tree MenuSelected Event Arguments
	 *	Event fired when a context menu is displayed
	 *************************************************/
	public class MenuSelectedEventArgs : MDBBaseEventArgs {
		/// <summary>
		/// Handed through from the constructor unchanged and exposed read-only as SelectedMenu.
		/// </summary>
		private ContextMenu menu;
		
		public MenuSelectedEventArgs(IMDBNode node, ContextMenu menu) : base (node) {
			this.menu = menu;
		}
		#region event properties
		[System.ComponentModel.Description("The Context menu that was selected")]
		public ContextMenu SelectedMenu {
			get {return menu;}
		}
		#endregion
	}
	
	/*************************************************
	 *		Tree MenuItem Selected Event Arguments
	 *	Event fired when a context menu item is clicked on
	 *************************************************/
	public class MenuItemSelectedEventArgs : MenuSelectedEventArgs {
		private MenuItem item;
		
		/// <summary>
		/// The node and menu go to MenuSelectedEventArgs, so SelectedMenu is also available on an
		/// item-click event.
		/// </summary>
		public MenuItemSelectedEventArgs(IMDBNode node, ContextMenu menu, MenuItem item) : base(node, menu) {
			this.item = item;
		}
		#region events arg properties
		[System.ComponentModel.Description("The Context menu item that was selected")]
		public MenuItem SelectedItem {
			get { return item;}
		}
		#endregion
	}
	#endregion
}
