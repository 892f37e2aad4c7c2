/*
 * A leaf tree node for a contact, held with no context. It gets no placeholder child and
 * InternalLoad is empty, so it never shows children.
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
    /// Tree node of a notification contact.
    /// </summary>
    internal class AFTreeNodeContact : AFTreeNodeAFObject
    {
        internal AFTreeNodeContact(AFTreeView treeview, TreeNode parentNode, AFContact afobject)
            : base(treeview, parentNode, afobject, null, null, true)
        {
        }

        internal AFContact Contact
        {
            get { return mAFObject as AFContact; }
        }

        protected override void InternalLoad()
        {
        }
    }
}
