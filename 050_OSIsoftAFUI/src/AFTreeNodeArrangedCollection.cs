using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Tree node of a collection arranged by the identity given as context (for example grouped by template or category).
    /// </summary>
    internal class AFTreeNodeArrangedCollection : AFTreeNodeCollection
    {
        internal AFTreeNodeArrangedCollection(AFTreeView treeview, TreeNode parentNode, AFCollection afobject, AFIdentity afcontext, object affilter)
            : base(treeview, parentNode, afobject, afcontext, affilter, true)
        {
        }
    }
}
