/*
 * Tree node for one AF element. The constructor decides whether the node can expand and attaches
 * it to its parent. InternalLoad fills it on demand with attributes, ports and one page of child
 * elements, bracketed by paging nodes. Redraw restores the expand placeholder on an unloaded,
 * empty node, and GetPageList exposes the same child list that the paging indexes into.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
	internal class AFTreeNodeElement : AFTreeNodeAFObject
	{
		internal AFTreeNodeElement(AFTreeView treeview, TreeNode parentNode, AFElement afobject, object context, object filter)
			: base(treeview, parentNode, afobject, context, filter, false) {
			// A DummyNode child lets WinForms draw the node as expandable before its real children
			// exist. It is added only when InternalLoad has something it could create.
			if (afobject.HasChildren || treeview.ShowAttributes || treeview.ShowPorts)
				Nodes.Add(new OSIsoft.AF.UI.DummyNode());
			// The node attaches itself to the collection GetNodes returns for this parent; when
			// that is null, the node stays unattached here.
			TreeNodeCollection nodeCol = AFTreeNode.GetNodes(treeview, parentNode);
			if (nodeCol != null)
				nodeCol.Add(this);
		}

		/// <summary>
		/// Null when the node's object is not an AFElement.
		/// </summary>
		internal AFElement Element { get { return mAFObject as AFElement; } }

		protected override void InternalLoad() {
			isPaged = false;
			if (this.AFTreeView.ShowAttributes)
				AFTreeView.CreateAttributes(this, Element.Attributes);
			if (this.AFTreeView.ShowPorts)
				AFTreeView.CreatePorts(this, Element.Ports);
			AFElements elements = Element.Elements;
			int tmpPageSize = UserSettings.MaximumTreeBranchPageSize;
			int endDisplayNode = elements.Count;
			// The paging window uses the inherited startingDisplayNode and page size P. End is
			// start + P capped at Count, then start is end - P floored at 0, so a full page is
			// always shown. For example, Count 250, P 100 and start 200 give end 250 and start
			// 150, which yields a leading paging node and items 150 to 249.
			if (elements.Count > tmpPageSize) {
				endDisplayNode = tmpPageSize;
				endDisplayNode = startingDisplayNode + tmpPageSize;
				if (endDisplayNode > elements.Count)
					endDisplayNode = elements.Count;
				startingDisplayNode = endDisplayNode - tmpPageSize;
				if (startingDisplayNode < 0)
					startingDisplayNode = 0;
				if (startingDisplayNode > 0) {
					CollectionPagingNode pagingNodeStart = new CollectionPagingNode(true);
					AFTreeView.Create(this, pagingNodeStart);
					isPaged = true;
				}
			}
			else
				startingDisplayNode = 0;
			for (int i = startingDisplayNode; i < endDisplayNode; i++) {
				AFElement afElement = elements[i];
				if (AFValid(afElement))
					AFTreeView.Create(this, afElement);
			}
			// Create the closing paging node if there are more items
			if (elements.Count > startingDisplayNode + tmpPageSize) {
				// With start 0 and Count 250 the window ends at 100, so 250 > 100 adds this
				// trailing node. With start 150, nothing follows.
				CollectionPagingNode pagingNodeEnd = new CollectionPagingNode(false);
				AFTreeView.Create(this, pagingNodeEnd);
				isPaged = true;
			}
		}

		internal override void Redraw() {
			// The placeholder comes back only for an unloaded, childless node that could have
			// content, so a redraw keeps the expand marker on such an element.
			if (!IsLoaded && Nodes.Count == 0 && (Element.HasChildren || this.AFTreeView.ShowAttributes || this.AFTreeView.ShowPorts))
				Nodes.Add(new OSIsoft.AF.UI.DummyNode());
			base.Redraw();
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public override string AFPath {
			get {
				// At the root, or under an element or database parent, the base path is used.
				// Under any other parent, the path is built relative to the tree's AFRoot.
				if ((Parent == null) || this.AFParent is AFElement || this.AFParent is AFDatabase)
					return base.AFPath;
				else
					return Element.GetPath(AFEncodeType.Name, (this.AFTreeView.AFRoot) as AFObject);
			}
		}

		internal override bool Contains(object afobject) {
			// Only a direct child element matches; attributes, ports and other object types never
			// do.
			bool contains = (afobject is AFElement) && Element.Elements.Contains((afobject as AFElement));
			return contains;
		}

		internal override IAFList GetPageList() {
			if (Element == null)
				return null;
			return Element.Elements;
		}

	}
}
