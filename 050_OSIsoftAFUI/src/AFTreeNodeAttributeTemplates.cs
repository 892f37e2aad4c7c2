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
    /// Tree node of the attribute templates of an element template.
    /// </summary>
    internal class AFTreeNodeAttributeTemplates : AFTreeNodeCollection
    {
        internal AFTreeNodeAttributeTemplates(AFTreeView treeview, TreeNode parentNode, AFAttributeTemplates afobject, object afcontext, object affilter)
            : base(treeview, parentNode, afobject, afcontext, affilter, true)
        {
        }
    }
}
