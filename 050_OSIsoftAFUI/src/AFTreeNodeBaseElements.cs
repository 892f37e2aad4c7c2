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
    /// Tree node of a collection of elements and event frames; the name, when given, replaces the collection text.
    /// </summary>
    internal class AFTreeNodeBaseElements : AFTreeNodeCollection
    {
        internal AFTreeNodeBaseElements(AFTreeView treeview, TreeNode parentNode, AFBaseElements afobject, object afcontext, object affilter, string name)
            : base(treeview, parentNode, afobject, afcontext, affilter, true)
        {
            if (!string.IsNullOrEmpty(name))
                Text = name;
        }
    }
}
