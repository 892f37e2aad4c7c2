/*
 * Tree node for a named list of contacts, held with no context; showing the members is left
 * entirely to the collection base class.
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
    /// Tree node of notification contacts.
    /// </summary>
    internal class AFTreeNodeContacts : AFTreeNodeCollection
    {
        internal AFTreeNodeContacts(AFTreeView treeview, TreeNode parentNode, AFNamedCollectionList<AFContact> afobject)
            : base(treeview, parentNode, afobject, null, null, true)
        {
        }
    }
}
