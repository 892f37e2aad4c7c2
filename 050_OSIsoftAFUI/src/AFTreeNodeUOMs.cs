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
    /// Tree node of the units of measure of a class.
    /// </summary>
    internal class AFTreeNodeUOMs : AFTreeNodeCollection
    {
        internal AFTreeNodeUOMs(AFTreeView treeview, TreeNode parentNode, UOMs afobject, object afcontext)
            : base(treeview, parentNode, afobject, afcontext, null, true)
        {
        }
    }
}
