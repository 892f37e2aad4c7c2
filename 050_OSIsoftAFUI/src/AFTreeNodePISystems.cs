using System.Windows.Forms;


namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Tree node to represent PISystems
	/// </summary>
	internal class AFTreeNodePISystems : AFTreeNode
	{
		#region Construction

		/// <summary>
		/// Create a tree node to represent the specified AF object
		/// </summary>
		internal AFTreeNodePISystems(AFTreeView treeview, TreeNode parentNode, PISystems afobject)
		  : base(treeview, parentNode, afobject, null, null)
		{
			// There is always a placeholder, so the servers are enumerated only when the node is
			// first expanded.
			Text = AFHelper.GetIdentityString(AFIdentity.System);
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
		/// PISystems reference
		/// </summary>
		internal PISystems PISystems
		{
			get
			{
				return mAFObject as PISystems;
			}
		}

		#endregion

		#region AFTreeNode overrides

		/// <summary>
		/// Perform node load
		/// </summary>
		protected override void InternalLoad()
		{
			PISystems systems = this.PISystems;
			if (systems != null)
			{
				for (int i = 0; i < systems.Count; i++)
				{
					// Deleted servers are skipped, but only when the node loads.
					if (!systems[i].IsDeleted)
					{
						AFTreeView.Create(this, systems[i]);
					}
				}
			}
		}

		#endregion
	} // end: class

} // OSIsoft.AF.UI
