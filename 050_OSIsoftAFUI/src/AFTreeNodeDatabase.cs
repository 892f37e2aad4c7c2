/*
 * Shows a database as an expandable tree node whose children are built on first expansion. Each
 * child collection is created through the tree view only when the matching Show option is on, in a
 * fixed order: elements, template types, enumeration sets, reference types, tables, categories.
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
    /// Tree node of a database; its children are the collections the tree's Show flags ask for.
    /// </summary>
    internal class AFTreeNodeDatabase : AFTreeNodeAFObject
    {
        internal AFTreeNodeDatabase(AFTreeView treeview, TreeNode parentNode, AFDatabase afobject)
            : base(treeview, parentNode, afobject, null, null, true)
        {
            // Placeholder so the database can be expanded before its collections are loaded.
            Nodes.Add(new DummyNode());
        }

        internal AFDatabase Database
        {
            get { return mAFObject as AFDatabase; }
        }

        protected override void InternalLoad()
        {
            // A null database loads nothing, leaving the node with no children.
            if (Database == null)
                return;

            // Each child collection shows only where the tree's Show flag asks for it.
            AFTreeView tree = AFTreeView;
            if (tree.ShowElements)
                tree.Create(this, Database.Elements);
            // One template-types node covers every kind of template, so it appears when any one of
            // the seven template flags is set.
            if (tree.ShowElementTemplates || tree.ShowAnalysisTemplates || tree.ShowCaseTemplates || tree.ShowEventFrameTemplates
                || tree.ShowModelTemplates || tree.ShowNotificationTemplates || tree.ShowTransferTemplates)
                tree.CreateTemplateTypesCollection(this, Database);
            if (tree.ShowEnumerations)
                tree.Create(this, Database.EnumerationSets);
            if (tree.ShowReferenceTypes)
                tree.Create(this, Database.ReferenceTypes);
            if (tree.ShowTables)
                tree.Create(this, Database.Tables);
            if (tree.ShowCategories)
                tree.CreateCategoriesCollection(this, Database);
        }
    }
}
