/*
 * Defines the node for a collection of tables and the node for a single table, mirroring the
 * reference-type nodes. With TableOrganization set to ByName, the base collection load runs. With
 * ByCategory, the valid tables are grouped into an uncategorized folder plus one folder per
 * category, in sorted category order. Any other setting yields one flat CreateTable call per valid
 * table. A single table node creates no children.
 */
namespace OSIsoft.AF.UI
{
    using System;
    using System.Windows.Forms;
    using OSIsoft.AF.Asset;
    using System.Collections.Generic;
    using OSIsoft.AF.Modeling;

    internal class AFTreeNodeTables : AFTreeNodeCollection
    {        
        internal AFTreeNodeTables(AFTreeView treeview, TreeNode parentNode, AFTables afobject)
            : base(treeview, parentNode, afobject, null, null, true)
        {                       
        }

        internal AFTables Tables
        {
            get { return mAFObject as AFTables; }
        }

        /// <summary>
        /// Worked example for ByCategory, with tables T1 (category Lab), T2 (categories Lab and
        /// Ops) and T3 (no categories). After the loop, catCollection holds Lab and Ops,
        /// catListByCategory maps Lab to [T1, T2] and Ops to [T2], and noneCollection holds [T3].
        /// The output is T3's folder with a null category, then one folder each for Lab and Ops, in
        /// the order that catCollection.Sort gives.
        /// </summary>
        protected override void InternalLoad()
        {
            if (this.AFTreeView.TableOrganization == AFTreeOrganization.ByName)
            {
                base.InternalLoad();
                return;
            }

            // Category CollectionLists
            AFNamedCollectionList<AFCategory> catCollection = null;
            AFNamedCollectionList<AFTable> noneCollection = null;

            AFTables afObject = this.Tables;
            // Becomes true only for a valid table with no categories at all. A table whose
            // categories are all invalid sets nothing and appears in no folder.
            Boolean hasNoCategory = false;
            // Per-category table lists, keyed by the category's Name and filled in the order the
            // tables are met.
            Dictionary<String, AFNamedCollectionList<AFTable>> catListByCategory = null;
            for (Int32 i = 0; i < afObject.Count; i++)
            {
                AFTable item = afObject[i];

                if (!this.AFValid(item))
                    continue;

                Boolean runDefaultCode = true;
                // Any organization other than ByName and ByCategory leaves runDefaultCode true,
                // which gives a flat list of table nodes.
                if (this.AFTreeView.TableOrganization == AFTreeOrganization.ByCategory)
                {
                    runDefaultCode = false;

                    // Grab collection of Categories from the current table
                    AFCategories categories = item.Categories;
                    if (categories != null && categories.Count > 0)
                    {
                        // Add the categories to catCollection if it's not there yet
                        if (catCollection == null)
                            catCollection = new AFNamedCollectionList<AFCategory>();
                        if (catCollection != null)
                        {
                            for (Int32 ii = 0; ii < categories.Count; ii++)
                            {
                                AFCategory cat = categories[ii];
                                if (!AFValid(cat))
                                    continue;

                                // A category shared by several tables is added to catCollection
                                // only once, on the first table that carries it.
                                if (!catCollection.Contains(cat))
                                    catCollection.Add(cat);

                                // Add current table to the Category nodelist.
                                if (catListByCategory == null)
                                    catListByCategory = new Dictionary<String, AFNamedCollectionList<AFTable>>();
                                if (catListByCategory != null)
                                {
                                    AFNamedCollectionList<AFTable> catList = null;
                                    if (catListByCategory.ContainsKey(cat.Name))
                                        catList = catListByCategory[cat.Name];
                                    else
                                    {
                                        // A new category list is tied to the Database of the table
                                        // that first carries that category.
                                        catList = new AFNamedCollectionList<AFTable>(item.Database);
                                        if (catList != null)
                                            catListByCategory[cat.Name] = catList;
                                    }

                                    if (catList != null)
                                        catList.Add(item);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Add to the No Category Collection
                        hasNoCategory = true;
                        if (noneCollection == null)
                            noneCollection = new AFNamedCollectionList<AFTable>(afObject.Database);
                        if (noneCollection != null)
                            noneCollection.Add(item);
                    }
                }

                // In ByCategory mode this call is skipped, and the tables are instead handed to
                // the arranged collections built after the loop.
                if (runDefaultCode)
                    this.AFTreeView.CreateTable(this, item);
            }

            // The specific ordering below is intentional because that's the order
            // that the methods were used to be displayed when they were sorted.

            // If any AF Objects had no Category, create them under the "None" folder
            if (this.AFTreeView.TableOrganization == AFTreeOrganization.ByCategory)
            {
                // The uncategorized folder is emitted first and is passed a null category.
                if (hasNoCategory)
                    this.AFTreeView.CreateArrangedCollection(this, noneCollection, AFIdentity.Tables, null);

                if (catCollection != null)
                {
                    catCollection.Sort();

                    // Add tables to each of the Categories
                    for (Int32 i = 0; i < catCollection.Count; i++)
                    {
                        AFCategory category = catCollection[i];
                        // A category with no entry in catListByCategory gets no folder.
                        if (category != null &&
                            catListByCategory != null &&
                            catListByCategory.ContainsKey(category.Name))
                        {
                            AFNamedCollectionList<AFTable> catList = catListByCategory[category.Name];
                            if (catList != null)
                                this.AFTreeView.CreateArrangedCollection(this, catList, AFIdentity.Tables, catCollection[i]);
                        }
                    }
                }
            }
        }
    }

    internal class AFTreeNodeTable : AFTreeNodeAFObject
    {        
        internal AFTreeNodeTable(AFTreeView treeview, TreeNode parentNode, AFTable afobject)
            : base(treeview, parentNode, afobject, null, null, true)
        {                 
        }

        internal AFTable Table
        {
            get { return mAFObject as AFTable; }
        }

        /// <summary>
        /// Empty: a table node creates no children.
        /// </summary>
        protected override void InternalLoad()
        {
        }
    }
}
