using System;
using System.Windows.Forms;
using System.Collections;


namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Tree node to represent collection
	/// </summary>
	internal class AFTreeNodeList : AFTreeNode
	{
		#region Construction

		/// <summary>
		/// Create a tree node to represent the specified AF object
		/// </summary>
		internal AFTreeNodeList(AFTreeView treeview, TreeNode parentNode, IList afobject, object context, object filter)
		  : base(treeview, parentNode, afobject, null, null)
		{
			// As in the collection node, any failure during construction is swallowed.
			try
			{
				string text = null;

				IAFList list = (afobject as IAFList);
				if (AFValid(list) && list.ItemIdentity == AFIdentity.Model)
				{
					text = OSIsoft.AF.UI.Properties.Resources.IDENTITY_Models;
				}
				else
				{
					text = AFHelper.GetIdentityString(mIdentity);
				}

				// fallback to a known resource id...
				if (String.IsNullOrEmpty(text))
				{
					text = OSIsoft.AF.UI.Properties.Resources.TITLE_List;
				}

				Text = text;

				// The placeholder is added only when the list has items, so an empty list shows no
				// expand arrow.
				if (afobject.Count > 0)
				{
					Nodes.Add(new DummyNode());
				}

				// add node to the treeview
				TreeNodeCollection parentNodes = GetNodes(treeview, parentNode);
				if (parentNodes != null)
				{
					parentNodes.Add(this);
				}
			}
			catch (Exception)
			{
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Get the relative path from the root of the tree control
		/// </summary>
		/// <returns>path relative to the root of the tree</returns>
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.Bindable(false)]
		public override string AFPath
		{
			get
			{
				string path = String.Empty;

				// most likely this list's immediate parent can never be a collection, so just account
				// for the case when we're somewhere in the hierarchy and simply move on...
				if (Parent != null)
				{
					if (Parent is AFTreeNode)
					{
						path = ((AFTreeNode)Parent).AFPath;
					}
					else
					{
						path = Parent.FullPath;
					}
				}
				else if ((AFTreeView != null) && (this == AFTreeView.Nodes[0]))
				{
					// if the parent is null, this is the root, so base the path on the treeview configuration
					path = AFTreeView.AFRootPath;

					if (path == null)
					{
						path = String.Empty;
					}
				}

				// An empty path stays empty instead of becoming just a separator. This is unlike
				// the collection node, which always ends its path with a separator.
				if (String.IsNullOrEmpty(path))
				{
					return String.Empty;
				}

				// ensure that the path ends with a path delimiter
				if (path.EndsWith(PathSeparator, StringComparison.CurrentCulture))
					return path;
				else
					return path + PathSeparator;
			}
		}

		#endregion

		#region AFTreeNode overrides

		/// <summary>
		/// Return AF object as an IList reference
		/// </summary>
		internal IList List
		{
			get
			{
				return mAFObject as IList;
			}
		}

		/// <summary>
		/// Perform node load
		/// </summary>
		protected override void InternalLoad()
		{
			IList list = List;
			// A deleted AF list loads no children.
			if ((list != null) && !AFHelper.IsAFListAndIsDeleted(list))
			{
				for (int i = 0; i < list.Count; i++)
				{
					object item = list[i];
					if (IsValidAFObject(item))
					{
						if (this.AFTreeView != null)
						{
							this.AFTreeView.Create(this, item);
						}
						else
						{
							this.AFTreeView.Create(null, item);
						}
					}
				}
			}
		}

		#endregion
	} // end: class

} // OSIsoft.AF.UI
