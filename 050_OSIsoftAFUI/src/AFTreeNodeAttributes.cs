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
    /// Tree node of the attributes of an element or event frame.
    /// </summary>
    internal class AFTreeNodeAttributes : AFTreeNodeCollection
    {
        internal AFTreeNodeAttributes(AFTreeView treeview, TreeNode parentNode, AFCollection afobject, object afcontext, object affilter)
            : base(treeview, parentNode, afobject, afcontext, affilter, true)
        {
        }
    }
}
