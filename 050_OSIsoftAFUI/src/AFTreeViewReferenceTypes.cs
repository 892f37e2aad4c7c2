/*
 * Defines the node for a collection of reference types and the node for a single reference type.
 * How the collection loads depends on the view's ReferenceTypeOrganization. ByName defers to the
 * base collection load. ByCategory buckets the valid types by category, then emits a folder for
 * uncategorized types followed by one folder per category in sorted category order. Any other
 * setting creates one flat node per valid type. The single reference type node creates no
 * children.
 */
namespace OSIsoft.AF.UI
{
    using System;
    using System.Windows.Forms;
    using OSIsoft.AF.Asset;
    using System.Collections.Generic;

    internal class AFTreeNodeReferenceTypes : AFTreeNodeCollection
    {
        internal AFTreeNodeReferenceTypes(AFTreeView treeview, TreeNode parentNode, AFReferenceTypes afobject)
            : base(treeview, parentNode, afobject, null, null, false)
        {
            String name = AFHelper.GetIdentityString(this.Identity);
            this.Text = name;

            TreeNodeCollection nodes = AFTreeNode.GetNodes(treeview, parentNode);
            if (nodes != null)
                nodes.Add(this);
        }

        internal AFReferenceTypes ReferenceTypes
        {
            get { return mAFObject as AFReferenceTypes; }
        }

        /// <summary>
        /// Worked example for ByCategory, with types A (categories X and Y), B (no categories) and
        /// C (category X). The loop gives catCollection {X, Y}, catListByCategory with X mapped to
        /// [A, C] and Y to [A], and noneCollection [B]. The output is an arranged collection
        /// holding B with a null category, then one for X with A and C, then one for Y with A. A
        /// type with several categories appears under each of them.
        /// </summary>
        protected override void InternalLoad()
        {
            if (this.AFTreeView.ReferenceTypeOrganization == AFTreeOrganization.ByName)
            {                
                base.InternalLoad();
                return;
            }

            // Category CollectionLists
            AFNamedCollectionList<AFCategory> catCollection = null;
            AFNamedCollectionList<AFReferenceType> noneCollection = null;

            AFReferenceTypes afObject = this.ReferenceTypes;
            // Set once any valid type has no categories at all. It decides whether the
            // uncategorized folder is created.
            Boolean hasNoCategory = false;
            // Keyed by category name. Each list becomes the input to CreateArrangedCollection for
            // that category.
            Dictionary<String, AFNamedCollectionList<AFReferenceType>> catListByCategory = null;
            for (Int32 i = 0; i < afObject.Count; i++)
            {
                AFReferenceType item = afObject[i];

                // Types failing AFValid are left out of every grouping and never get a node here.
                if (!this.AFValid(item))
                    continue;
                
                Boolean runDefaultCode = true;
                // Only ByCategory clears runDefaultCode. Any organization other than ByName and
                // ByCategory falls through to a flat CreateReferenceType call per type.
                if (this.AFTreeView.ReferenceTypeOrganization == AFTreeOrganization.ByCategory)
                {                   
                    runDefaultCode = false;

                    // Grab collection of Categories from the current reference type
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
                                // An invalid category is skipped, but the type is still filed
                                // under its other valid categories. If all of its categories are
                                // invalid, the type lands nowhere, not even in the uncategorized
                                // list.
                                if (!AFValid(cat))
                                    continue;

                                // The Contains check keeps a category object from being listed
                                // twice when several types share it.
                                if (!catCollection.Contains(cat))
                                    catCollection.Add(cat);

                                // Add current reference type to the Category nodelist.
                                if (catListByCategory == null)
                                    catListByCategory = new Dictionary<String, AFNamedCollectionList<AFReferenceType>>();
                                if (catListByCategory != null)                                    
                                {
                                    AFNamedCollectionList<AFReferenceType> catList = null;
                                    if (catListByCategory.ContainsKey(cat.Name))
                                        catList = catListByCategory[cat.Name];
                                    else
                                    {
                                        catList = new AFNamedCollectionList<AFReferenceType>(afObject.Database);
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
                            noneCollection = new AFNamedCollectionList<AFReferenceType>(afObject.Database);
                        if (noneCollection != null)
                            noneCollection.Add(item);
                    }
                }

                if (runDefaultCode)
                    this.AFTreeView.CreateReferenceType(this, item);
            }
                        
            // The specific ordering below is intentional because that's the order
            // that the methods were used to be displayed when they were sorted.

            // If any AF Objects had no Category, create them under the "None" folder
            if (this.AFTreeView.ReferenceTypeOrganization == AFTreeOrganization.ByCategory)
            {
                // Uncategorized types are emitted before any category folder, and that folder is
                // passed a null category.
                if (hasNoCategory)
                    this.AFTreeView.CreateArrangedCollection(this, noneCollection, AFIdentity.ReferenceTypes, null);

                if (catCollection != null)
                {
                    // Sorting catCollection sets the order of the category folders. Inside each
                    // folder, types keep the order in which they were met in the collection.
                    catCollection.Sort();

                    // Add reference types to each of the Categories
                    for (Int32 i = 0; i < catCollection.Count; i++)
                    {
                        AFCategory category = catCollection[i];
                        if (category != null && 
                            catListByCategory != null && 
                            catListByCategory.ContainsKey(category.Name))
                        {
                            AFNamedCollectionList<AFReferenceType> catList = catListByCategory[category.Name];
                            if (catList != null)
                                this.AFTreeView.CreateArrangedCollection(this, catList, AFIdentity.ReferenceTypes, catCollection[i]);
                        }
                    }
                }
            }
        }
    }

    internal class AFTreeNodeReferenceType : AFTreeNodeAFObject
    {
        internal AFTreeNodeReferenceType(AFTreeView treeview, TreeNode parentNode, AFReferenceType afobject)
            : base(treeview, parentNode, afobject, null, null, true)
        {
        }

        internal AFReferenceType ReferenceType
        {
            get { return mAFObject as AFReferenceType; }
        }

        /// <summary>
        /// Empty: a reference type node creates no children.
        /// </summary>
        protected override void InternalLoad()
        {
        }
    }
}
