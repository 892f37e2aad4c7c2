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
    /// Tree node of a database; its children are its root elements.
    /// </summary>
    internal class AFTreeNodeDatabase : AFTreeNodeAFObject
    {
        internal AFTreeNodeDatabase(AFTreeView treeview, TreeNode parentNode, AFDatabase afobject)
            : base(treeview, parentNode, afobject, null, null, true)
        {
            Nodes.Add(new DummyNode());
        }

        internal AFDatabase Database
        {
            get { return mAFObject as AFDatabase; }
        }

        protected override void InternalLoad()
        {
            if (Database != null)
                AFTreeView.Create(this, Database.Elements);
        }
    }
}
