/*
 * Tree node for the collection of unit-of-measure classes, held with no context; the collection
 * base class shows its members.
 */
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
    /// Tree node of the unit-of-measure classes.
    /// </summary>
    internal class AFTreeNodeUOMClasses : AFTreeNodeCollection
    {
        internal AFTreeNodeUOMClasses(AFTreeView treeview, TreeNode parentNode, UOMClasses afobject)
            : base(treeview, parentNode, afobject, null, null, true)
        {
        }
    }
}
