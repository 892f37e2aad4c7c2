using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using AFNode = OSIsoft.AF.Asset.AFElement;
using ParentNode = System.Windows.Forms.TreeNode;

namespace OSIsoft.AF.UI
	{
	internal class DummyNode : TreeNode
		{
		internal DummyNode()
			{
			}
		}

	/// <summary>
	/// A SubClass of TreeNode that is used to page to the previous or next page of a collection.
	/// </summary>
	internal class CollectionPagingNode : TreeNode
		{
		/// <summary>
		/// Constructs the node with the specified direction.
		/// </summary>
		/// <param name="pagePrevious">if set to <c>true</c> [page previous].</param>
		public CollectionPagingNode(bool pagePrevious)
			{
			DirectionPrevious = pagePrevious;
            // The tooltip is fixed here. Changing DirectionPrevious later updates the label from
            // ToString but not the tooltip.
            if (pagePrevious)
                { ToolTipText = Properties.Resources.TT_PreviousPage; }
            else
                { ToolTipText = Properties.Resources.TT_NextPage; }
			}

		public bool DirectionPrevious
			{
			get { return mPagePrevious; }
			set { mPagePrevious = value; }
			}

		public override string ToString()
			{
			if (DirectionPrevious)
				return Properties.Resources.LABEL_PreviousPage;
			else
				return Properties.Resources.LABEL_NextPage;
			}

		/// <summary>
		/// The constructor always overwrites this default.
		/// </summary>
		protected bool mPagePrevious = true;
		}
	}
