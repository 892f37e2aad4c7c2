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
    /// Tree node of the databases of a PI System; the context says whether the configuration database is listed.
    /// </summary>
    internal class AFTreeNodeDatabases : AFTreeNodeCollection
    {
        internal AFTreeNodeDatabases(AFTreeView treeview, TreeNode parentNode, AFDatabases afobject, ShowConfigurationDatabase showConfigurationDatabase)
            : base(treeview, parentNode, afobject, showConfigurationDatabase, null, true)
        {
        }
    }
}
