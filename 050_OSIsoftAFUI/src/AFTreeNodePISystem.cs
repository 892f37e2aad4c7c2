using System;
using System.Windows.Forms;


namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Tree node to represent PISystem
	/// </summary>
	internal class AFTreeNodePISystem : AFTreeNodeAFObject
	{
		#region Construction

		/// <summary>
		/// Create a tree node to represent the specified AF object
		/// </summary>
		internal AFTreeNodePISystem(AFTreeView treeview, TreeNode parentNode, PISystem afobject)
		  : base(treeview, parentNode, afobject, null, null, false)
		{
			// new
			_connectChangedEventHandler = OnConnectChanged;
			afobject.ConnectChanged += _connectChangedEventHandler;

			// display the name
			Text = afobject.Name;

			// add the child node
			Nodes.Add(new DummyNode());

			// add node to the treeview
			TreeNodeCollection parentNodes = GetNodes(treeview, parentNode);
			if (parentNodes != null)
			{
				parentNodes.Add(this);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// PISystem reference
		/// </summary>
		internal PISystem PISystem
		{
			get
			{
				return mAFObject as PISystem;
			}
		}

		#endregion

		#region Load

		/// <summary>
		/// Perform node load
		/// </summary>
		protected override void InternalLoad()
		{
			PISystem system = this.PISystem;

			if (system != null)
			{
				// Each kind of child appears only if the tree view's matching Show option is on.
				// If all of them are off, the node expands to nothing.
				if (this.AFTreeView.ShowDatabases)
				{ // databases
					this.AFTreeView.CreateDatabases(this, system.Databases);
				}

				if (this.AFTreeView.ShowUOMClasses)
				{ // UOM classes
					this.AFTreeView.CreateUOMClasses(this, system.UOMDatabase.UOMClasses);
				}

				if (this.AFTreeView.ShowUOMs)
				{ // UOMs
					this.AFTreeView.CreateUOMs(this, system.UOMDatabase.UOMs);
				}

				if (this.AFTreeView.ShowPlugIns)
				{ // PlugIns
					this.AFTreeView.CreatePlugInCollection(this, system);
				}
			}
		}

		/// <summary>
		/// Perform node clear
		/// </summary>
		protected override void InternalClear()
		{
			// unregister
			if (_connectChangedEventHandler != null)
			{
				// This runs before base.InternalClear, while the node's object is still available.
				this.PISystem.ConnectChanged -= _connectChangedEventHandler;
				_connectChangedEventHandler = null;
			}

			base.InternalClear();
		}

		#endregion

		#region Fields

		EventHandler _connectChangedEventHandler = null;

		#endregion
	} // end: class

} // OSIsoft.AF.UI
