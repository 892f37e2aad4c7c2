/*
 * Finds the tree node that displays a given AF object, loading nodes along the way so that their
 * child nodes exist before they are scanned. Each Find method takes the object and an optional
 * start node, where null means the tree's root nodes, scans that node's children, and recurses
 * into children that lie on the path to the target: server nodes by PISystem ID, database nodes by
 * database ID, then element, template, category, attachment or search container nodes. The
 * attribute and attribute-template lookups first move the start to the owner's node through
 * FindNode, and the element lookup first walks up the element's parents, tracked in the shared
 * circularCheck collection. Nodes loaded during a search stay loaded, and paged parents are
 * switched to the page that holds the target. Most matches are by ID; saved searches match by
 * Name, and collections by Equals or ==.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.UI
{
    public partial class AFTreeView : TreeView
    {
        #region "Explicit Loading"
        /// <summary>
        /// Returns the node for afObj, or null. bParentFound means parentNode is already the node
        /// to look in, so element children are compared but not descended into. bFirstLevelOnly
        /// limits the work to comparing parentNode's direct children by ID, with no parent walk,
        /// paging or loading. With both false, the parent's node is resolved first by recursion,
        /// and the children are then scanned and descended into.
        /// </summary>
        internal AFTreeNode FindNodeElement(AFElement afObj, AFTreeNode parentNode,
            bool bParentFound, bool bFirstLevelOnly)
        {
            TreeNodeCollection nodeCollection;

            // The parent walk runs only for a full search whose parent node is not yet known.
            // Looking up the parent first means each ancestor's node is found and loaded before
            // its child is looked for, so the child nodes created by Load() exist when the next
            // lookup runs.
            if (!bParentFound && !bFirstLevelOnly)
            {
                // find the node for the parent of this Element and load it
                AFElement parent = ((AFElement)afObj).Parent;
                // A null Parent means a root element, so there is nothing to walk and the scan
                // below starts at parentNode or the tree's roots.
                if (parent != null)
                {
                    // make sure there isn't a circular reference
                    if (!circularCheck.Contains(parent))
                    {
                        // circularCheck collects each ancestor visited during one upward walk;
                        // meeting a parent a second time means the parent chain loops back, and
                        // the walk stops instead of recursing without end.
                        circularCheck.Add(parent);

                        // this will leave the loaded state of the intermediate parent nodes 
                        // up to the user, so they should Unload() at the end of their 
                        // exploration...
                        AFTreeNode tnResult = FindNodeElement(parent, parentNode, false);
                        // If the parent's node was found, it is loaded so that its child element
                        // nodes exist, and the lookup for afObj restarts from that node; if not,
                        // control falls through to the scan of parentNode or the roots.
                        if (tnResult != null)
                        {
                            tnResult.Load();
                            return FindNodeElement(afObj, tnResult, true);
                        }

                        // FindNodeElement will Clear the circularCheck collection as soon
                        // as it recognizes afObj is valid and is done trying to find its
                        // tree view node
                    }
                    else
                    {
                        // A loop in the parent chain was found; the collection is emptied so the
                        // next lookup starts fresh.
                        circularCheck.Clear();
                    }
                }
            }

            // make sure the circular check is cleared when no parents can be determined
            circularCheck.Clear();

            // A paged node shows only a window of its children; switching to the page that holds
            // afObj puts afObj's node into parentNode.Nodes before the scan. First-level lookups
            // skip this.
            if (parentNode != null && parentNode.IsPaged && parentNode.Contains(afObj) && !bFirstLevelOnly)
            {
                parentNode.ShowPageContaining(afObj);
            }

            // look through all of the nodes looking for a match
            nodeCollection = null;
            // A null start node means the scan covers the tree's root nodes.
            if (parentNode == null)
            {
                nodeCollection = this.Nodes;
            }
            else
            {
                nodeCollection = parentNode.Nodes;
            }

            // In the full search, an Element or RootElement child matches by ID; otherwise (while the
            // parent is not yet known) it is loaded and searched, and a miss goes on with its siblings.
            // The first EventFrame child is loaded and its result is returned as-is.
            for (int i = 0; i < nodeCollection.Count; i++)
            {
                AFTreeNode node = nodeCollection[i] as AFTreeNode;
                if (node != null)
                {
                    if (bFirstLevelOnly)
                    {
                        // In a first-level lookup, a node of any identity matches when its
                        // object's ID, read through AFHelper.GetID, equals afObj's ID; nodes
                        // without an object are passed over.
                        if (node.AFObject != null && ((AFObject)afObj).ID == AFHelper.GetID(node.AFObject))
                            return node;
                    }
                    else
                    {
                        // recurse through to find Child Elements too
                        if (node.Identity == AFIdentity.Element ||
                            node.Identity == AFIdentity.RootElement)
                        {
                            if (node.AFObject != null && afObj.ID == AFHelper.GetID(node.AFObject))
                                return node;
                            // When the parent is already known, a non-matching element child is
                            // not descended into, so only direct children are compared.
                            if (!bParentFound)
                            {
                                AFTreeNode tnResult = null;
                                // Load() creates the child nodes that the recursive call scans,
                                // and the node stays loaded even when the target is not inside it.
                                node.Load();
                                if ((tnResult = FindNodeElement(afObj, node, false)) != null)
                                {
                                    return tnResult;
                                }
                            }
                        }
                        else if (node.Identity == AFIdentity.EventFrame)
                        {
                            node.Load();
                            return FindNodeElement(afObj, node, false);
                        }
                        else if (node.Identity == AFIdentity.Database)
                        {
                            // A database node is entered only when it holds afObj's database,
                            // compared by ID. Other databases are skipped, and a miss inside the
                            // matching one moves on to later siblings.
                            AFDatabase dbNodeDb = node.AFObject as AFDatabase;
                            AFDatabase dbDb = afObj.Database;
                            if (dbNodeDb != null && dbDb != null && dbNodeDb.ID == dbDb.ID)
                            {
                                AFTreeNode tnResult = null;
                                //make sure Element categories is loaded
                                node.Load();
                                if ((tnResult = FindNodeElement(afObj, node, false)) != null)
                                {
                                    return tnResult;
                                }
                            }
                        }
                        else if (node.Identity == AFIdentity.CategoriesElement ||
                            node.Identity == AFIdentity.EventFrameCategories ||
                            node.Identity == AFIdentity.Elements)
                        {
                            // Category container and Elements nodes are loaded and searched
                            // whatever database they belong to; a miss moves on to the next
                            // sibling.
                            AFTreeNode tnResult = null;
                            //make sure ElementCategory is loaded 
                            node.Load();
                            if ((tnResult = FindNodeElement(afObj, node, false)) != null)
                            {
                                return tnResult;
                            }
                        }
                        else if (node.Identity == AFIdentity.Category ||
                        node.Identity == AFIdentity.EventFrameCategory)
                        {
                            // A category node is compared only when its object is an AFElement;
                            // any other object fails the cast, and the node is passed over without
                            // being loaded.
                            AFElement tempObj = node.AFObject as AFElement;
                            if (tempObj != null && afObj.ID == tempObj.ID)
                            {
                                return node;
                            }

                        }
                        else if (node.Identity == AFIdentity.System)
                        {
                            // Server nodes are compared by PISystem ID. On a match, the result of
                            // the search inside is returned as-is, so later siblings are not
                            // scanned after a miss inside that server.
                            PISystem nodeServer = node.AFObject as PISystem;
                            PISystem server = afObj.PISystem;
                            if (nodeServer != null && server != null && nodeServer.ID == server.ID)
                            {
                                //make sure DB is loaded
                                node.Load();
                                return FindNodeElement(afObj, node, false);
                            }
                        }
                    }
                }
            }

            // No child matched or led to a match.
            return null;
        }

        /// <summary>
        /// Returns the AttributeTemplates node that Equals afObj, or null. When the start node is
        /// not one it could sit under, the start moves to the node of afObj's parent, or of its
        /// element template when there is no parent. That node is found through FindNode and
        /// loaded, and then only its direct children are scanned.
        /// </summary>
        internal AFTreeNode FindNodeAttributeTemplates(AFAttributeTemplates afObj, AFTreeNode parentNode)
        {
            // parentNode is kept as the start when it is an Attribute, Attributes or
            // EventFrameTemplate node or shows afObj's element template; the template cast is
            // reached only when parentNode is non-null and has none of those three identities.
            if (parentNode == null ||  //check if it is the parent node
                (parentNode.Identity != AFIdentity.Attribute &&   // check if it is the parent of the node
                parentNode.Identity != AFIdentity.Attributes &&
                parentNode.Identity != AFIdentity.EventFrameTemplate &&
                !((AFElementTemplate)afObj.ElementTemplate).Equals(parentNode.AFObject)))  // check if under a different element template
            {
                if (afObj.Parent != null) // for now atts can have parent atts and atts directly off the templates
                {
                    // If FindNode returns null, parentNode becomes null and the scan below falls
                    // back to the tree's root nodes.
                    parentNode = FindNode(afObj.Parent, parentNode);
                    if (parentNode != null)
                    {
                        //make sure the parent Node is loaded, so that new Att exists in the treeview
                        parentNode.Load();
                    }
                }
                else
                {
                    // A collection with no parent hangs directly off a template, so it is looked
                    // for under that template's node.
                    parentNode = FindNode(afObj.ElementTemplate, parentNode);

                    if (parentNode != null)
                    {
                        //make sure the parent Node is loaded, so that new Att exists in the treeview
                        parentNode.Load();
                    }
                }
            }

            TreeNodeCollection nodeCollection = null;
            if (parentNode == null)
            {
                nodeCollection = this.Nodes;
            }
            else
            {
                nodeCollection = parentNode.Nodes;
            }

            // Only direct children are scanned, with no loading or recursion, so the Load() on the
            // resolved parent above is what makes the target node exist.
            for (int i = 0; i < nodeCollection.Count; i++)
            {
                AFTreeNode node = nodeCollection[i] as AFTreeNode;
                if (node != null && node.Identity == AFIdentity.AttributeTemplates)
                {
                    AFAttributeTemplates attsNode = node.AFObject as AFAttributeTemplates;
                    // The match uses afObj.Equals on the node's object; a node whose object is not
                    // an AFAttributeTemplates gives null after the cast.
                    if (afObj.Equals(attsNode))
                    {
                        return node;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the AttributeTemplate node whose ID equals afObj's, searching depth-first.
        /// Example: with a null start, the start moves to afObj's element template node, which is
        /// loaded. Its AttributeTemplates child is loaded and passed back in as the start; because
        /// of its identity the start is not moved again, its page is shown, and its
        /// AttributeTemplate children are compared by ID, each non-match being loaded and searched
        /// for nested templates.
        /// </summary>
        internal AFTreeNode FindNodeAttributeTemplate(AFAttributeTemplate afObj, AFTreeNode parentNode)
        {
            // An AttributeTemplate or AttributeTemplates start node is kept, so the recursive
            // calls below, which pass such nodes, do not repeat the owner lookup.
            if (parentNode == null ||  //check if it is the parent node
             (parentNode.Identity != AFIdentity.AttributeTemplate &&  //check if it is the parent of the node
             parentNode.Identity != AFIdentity.AttributeTemplates && // make sure AFObject is not a child AttributeTemplate
             !((AFElementTemplate)afObj.ElementTemplate).Equals(parentNode.AFObject))) // check if under a different element template
            {
                if (afObj.Parent != null)
                {
                    // A nested template's owner is another template, so that template's node is
                    // looked up and loaded to create its child nodes.
                    parentNode = FindNode(afObj.Parent, parentNode);
                    if (parentNode != null)
                    {
                        //make sure the parent Node is loaded, so that new Att exists in the treeview
                        parentNode.Load();
                    }
                }
                else
                {
                    // A template with no parent template is looked for under its element
                    // template's node.
                    parentNode = FindNode(afObj.ElementTemplate, parentNode);

                    if (parentNode != null)
                    {
                        //make sure the parent Node is loaded, so that new Att exists in the treeview
                        parentNode.Load();
                    }
                }
            }

            // Only an AttributeTemplates container is switched to the page that holds afObj, so
            // that afObj's node is in its collection before the scan.
            if (parentNode != null && parentNode.IsPaged && 
                parentNode.Identity == AFIdentity.AttributeTemplates && parentNode.Contains(afObj))
            {
                parentNode.ShowPageContaining(afObj);
            }

            TreeNodeCollection nodeCollection = null;
            if (parentNode == null)
            {
                nodeCollection = this.Nodes;
            }
            else
            {
                nodeCollection = parentNode.Nodes;
            }

            for (int i = 0; i < nodeCollection.Count; i++)
            {
                AFTreeNode node = nodeCollection[i] as AFTreeNode;
                if (node != null)
                {
                    // Every AttributeTemplates container met is loaded and searched; a miss moves
                    // on to later siblings.
                    if (node.Identity == AFIdentity.AttributeTemplates)
                    {
                        AFTreeNode tnResult = null;
                        //make sure Child Atts have been created
                        node.Load();
                        if ((tnResult = FindNodeAttributeTemplate(afObj, node)) != null)
                        {
                            return tnResult;
                        }
                    }
                    else if (node.Identity == AFIdentity.AttributeTemplate)
                    {
                        AFAttributeTemplate attNode = node.AFObject as AFAttributeTemplate;
                        // A template matches by ID; otherwise its own children may hold the
                        // target, so it is loaded and searched before the next sibling is tried.
                        if (afObj != null && attNode != null && afObj.ID == attNode.ID)
                        {
                            return node;
                        }
                        //check if has children
                        AFTreeNode tnResult = null;
                        //make sure Child Atts have been created
                        node.Load();
                        if ((tnResult = FindNodeAttributeTemplate(afObj, node)) != null)
                        {
                            return tnResult;
                        }
                    }
                }
            }

            // The target was found neither among these children nor below them.
            return null;
        }

        /// <summary>
        /// Returns the Attributes node that Equals afObj, or null. When the start node is not one
        /// it could sit under, the start moves to the node of afObj's parent attribute, or of its
        /// element when there is none, found through FindNode and loaded. Only direct children of
        /// that start are compared.
        /// </summary>
        internal AFTreeNode FindNodeAttributes(AFAttributes afObj, AFTreeNode parentNode)
        {
            // parentNode is kept when it is an Attribute, Attributes or EventFrameTemplate node or
            // shows afObj's element; the element cast is reached only when parentNode is non-null
            // and has none of those identities.
            if (parentNode == null || //check if it is the parent node
             (parentNode.Identity != AFIdentity.Attribute &&  // check if it is the parent of the node
              parentNode.Identity != AFIdentity.Attributes &&
              parentNode.Identity != AFIdentity.EventFrameTemplate &&
              !((AFElement)afObj.Element).Equals(parentNode.AFObject))) // check if under a different element 
            {
                if (afObj.Parent != null) // for now atts can have parent atts and atts directly off the elements
                {
                    // If the parent attribute's node is not found, parentNode becomes null and the
                    // scan uses the root nodes.
                    parentNode = FindNode(afObj.Parent, parentNode);

                    if (parentNode != null)
                    {
                        //make sure the parent Node is loaded, so that new Att exists in the treeview
                        parentNode.Load();
                    }
                }
                else
                {
                    // A collection that hangs directly off an element is looked for under that
                    // element's node.
                    parentNode = FindNode(afObj.Element, parentNode);

                    if (parentNode != null)
                    {
                        //make sure the parent Node is loaded, so that new Att exists in the treeview
                        parentNode.Load();
                    }
                }
            }

            TreeNodeCollection nodeCollection = null;
            if (parentNode == null)
            {
                nodeCollection = this.Nodes;
            }
            else
            {
                nodeCollection = parentNode.Nodes;
            }

            // Only direct children are compared, with nothing loaded here, so the target appears
            // only if the Load() above created it.
            for (int i = 0; i < nodeCollection.Count; i++)
            {
                AFTreeNode node = nodeCollection[i] as AFTreeNode;
                if (node != null &&
                    node.Identity == AFIdentity.Attributes)
                {
                    AFAttributes attsNode = node.AFObject as AFAttributes;
                    // Equality goes through afObj.Equals on the node's object, which is null when
                    // that object is not an AFAttributes.
                    if (afObj.Equals(attsNode))
                    {
                        return node;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the Attribute node whose ID equals afObj's, searching depth-first. Example: with
        /// a null start and a top-level attribute, the start moves to the element's node, which is
        /// loaded. Its Attributes child is loaded and passed in as the new start; since that
        /// identity keeps the start, its page is shown and its Attribute children are compared by
        /// ID, each non-match being loaded so nested attributes are searched too.
        /// </summary>
        internal AFTreeNode FindNodeAttribute(AFAttribute afObj, AFTreeNode parentNode)
        {
            // The element cast runs only when parentNode is non-null and is not an Attribute,
            // Attributes or EventFrameTemplate node, so recursive calls that pass such nodes keep
            // their start.
            if (parentNode == null ||  //check if it is the parent node
              (parentNode.Identity != AFIdentity.Attribute &&  //check if it is the parent of the node
               parentNode.Identity != AFIdentity.Attributes &&
               parentNode.Identity != AFIdentity.EventFrameTemplate &&
               !((AFElement)afObj.Element).Equals(parentNode.AFObject))) // check if under a differnet element 
            {
                if (afObj.Parent != null)
                {
                    // A child attribute's owner is an attribute, so that attribute's node is found
                    // and loaded to create its child attribute nodes.
                    parentNode = FindNode(afObj.Parent, parentNode);

                    if (parentNode != null)
                    {
                        //make sure the parent Node is loaded, so that new Att exists in the treeview
                        parentNode.Load();
                    }
                }
                else
                {
                    // An attribute with no parent attribute is looked for under its element's
                    // node.
                    parentNode = FindNode(afObj.Element, parentNode);

                    if (parentNode != null)
                    {
                        //make sure the parent Node is loaded, so that new Att exists in the treeview
                        parentNode.Load();
                    }
                }
            }

            // Only an Attributes container is paged to the page holding afObj, so afObj's node is
            // present before the scan.
            if (parentNode != null && parentNode.IsPaged && 
                parentNode.Identity == AFIdentity.Attributes && parentNode.Contains(afObj))
            {
                parentNode.ShowPageContaining(afObj);
            }

            TreeNodeCollection nodeCollection = null;
            if (parentNode == null)
            {
                nodeCollection = this.Nodes;
            }
            else
            {
                nodeCollection = parentNode.Nodes;
            }

            for (int i = 0; i < nodeCollection.Count; i++)
            {
                AFTreeNode node = nodeCollection[i] as AFTreeNode;
                if (node != null)
                {
                    // Every Attributes container met is loaded and searched; a miss moves on to
                    // later siblings.
                    if (node.Identity == AFIdentity.Attributes)
                    {
                        AFTreeNode tnResult = null;
                        //make sure Child Atts have been created
                        node.Load();
                        if ((tnResult = FindNodeAttribute(afObj, node)) != null)
                        {
                            return tnResult;
                        }
                    }
                    else if (node.Identity == AFIdentity.Attribute)
                    {
                        AFAttribute attNode = node.AFObject as AFAttribute;
                        // An attribute matches by ID; otherwise it is loaded and searched for
                        // child attributes before the next sibling is tried.
                        if (afObj != null && attNode != null && afObj.ID == attNode.ID)
                        {
                            return node;
                        }
                        //check if has children
                        AFTreeNode tnResult = null;
                        //make sure Child Atts have been created
                        node.Load();
                        if ((tnResult = FindNodeAttribute(afObj, node)) != null)
                        {
                            return tnResult;
                        }
                    }
                }
            }

            // Neither these children nor anything below them matched.
            return null;
        }

        /// <summary>
        /// Compares only the direct children of parentNode, or the root nodes, against afObj,
        /// looking at EventFrame nodes whose object is an AFCase and matching by ID. Nothing is
        /// loaded or descended into, so the target's node must already exist in that collection.
        /// </summary>
        internal AFTreeNode FindNodeCase(AFCase afObj, AFTreeNode parentNode)
        {
            TreeNodeCollection nodeCollection = null;
            if (parentNode == null)
            {
                nodeCollection = this.Nodes;
            }
            else
            {
                nodeCollection = parentNode.Nodes;
            }

            for (int i = 0; i < nodeCollection.Count; i++)
            {
                AFTreeNode node = nodeCollection[i] as AFTreeNode;
                if (node != null &&
                    node.Identity == AFIdentity.EventFrame)
                {
                    AFCase NodeObj = node.AFObject as AFCase;
                    if (afObj != null && NodeObj != null && afObj.ID == NodeObj.ID)
                    {
                        return node;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Walks server, database and element nodes down to a TransferSearches node, loading each
        /// node it enters. Each descent returns the result of the call below it directly, so at
        /// each level only the first child that qualifies is followed.
        /// </summary>
        internal AFTreeNode FindNodeTransferSearches(AFTransferSearches afObj, AFTreeNode parentNode)
        {
            TreeNodeCollection nodeCollection = null;
            if (parentNode == null)
            {
                nodeCollection = this.Nodes;
            }
            else
            {
                nodeCollection = parentNode.Nodes;
            }

            for (int i = 0; i < nodeCollection.Count; i++)
            {
                AFTreeNode node = nodeCollection[i] as AFTreeNode;
                if (node != null)
                {
                    // The first Element or RootElement child is loaded and its result returned
                    // as-is; later siblings are not looked at after a miss there.
                    if (node.Identity == AFIdentity.RootElement ||
                        node.Identity == AFIdentity.Element)
                    {
                        node.Load(); // load node so children are created
                        return FindNodeTransferSearches(afObj, node);
                    }
                    else if (node.Identity == AFIdentity.Database)
                    {
                        AFDatabase dbNodeDb = node.AFObject as AFDatabase;
                        AFDatabase dbDb = afObj.Database;
                        // A database node is entered only when its database ID equals that of
                        // afObj's database; other databases are skipped.
                        if (dbNodeDb != null && dbDb != null && dbNodeDb.ID == dbDb.ID)
                        {
                            node.Load();
                            return FindNodeTransferSearches(afObj, node);
                        }
                    }
                    else if (node.Identity == AFIdentity.TransferSearches)
                    {
                        // A TransferSearches node is loaded so that its children exist, and the
                        // search continues inside it.
                        node.Load();
                        return FindNodeTransferSearches(afObj, node);
                    }
                    else if (node.Identity == AFIdentity.System)
                    {
                        PISystem nodeServer = node.AFObject as PISystem;
                        PISystem server = afObj.PISystem;
                        // A server node is entered only when its PISystem ID equals afObj's; other
                        // servers are skipped.
                        if (nodeServer != null && server != null && nodeServer.ID == server.ID)
                        {
                            node.Load();
                            return FindNodeTransferSearches(afObj, node);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Follows a server, then database, then element path down to the first PIPointSearches
        /// node, and returns it as the match. Its contents are not compared with afObj.
        /// </summary>
        internal AFTreeNode FindNodePIPointSearches(PIPointSearches afObj, AFTreeNode parentNode)
        {
            TreeNodeCollection nodeCollection = null;
            if (parentNode == null)
            {
                nodeCollection = this.Nodes;
            }
            else
            {
                nodeCollection = parentNode.Nodes;
            }

            for (int i = 0; i < nodeCollection.Count; i++)
            {
                AFTreeNode node = nodeCollection[i] as AFTreeNode;
                if (node != null)
                {
                    // The first Element or RootElement child is loaded and followed; a miss there
                    // ends the search at this level.
                    if (node.Identity == AFIdentity.RootElement ||
                        node.Identity == AFIdentity.Element)
                    {
                        node.Load(); // load node so children are created
                        return FindNodePIPointSearches(afObj, node);
                    }
                    else if (node.Identity == AFIdentity.Database)
                    {
                        AFDatabase dbNodeDb = node.AFObject as AFDatabase;
                        AFDatabase dbDb = afObj.Database;
                        // A database node is entered only when its ID equals that of afObj's
                        // database.
                        if (dbNodeDb != null && dbDb != null && dbNodeDb.ID == dbDb.ID)
                        {
                            node.Load();
                            return FindNodePIPointSearches(afObj, node);
                        }
                    }
                    else if (node.Identity == AFIdentity.PIPointSearches)
                    {
                        // The first PIPointSearches node reached ends the search, because every
                        // branch that descends returns the result of the call below it.
                        return node;
                    }
                    else if (node.Identity == AFIdentity.System)
                    {
                        PISystem nodeServer = node.AFObject as PISystem;
                        PISystem server = afObj.PISystem;
                        // Server nodes are compared by PISystem ID before being loaded and
                        // entered.
                        if (nodeServer != null && server != null && nodeServer.ID == server.ID)
                        {
                            node.Load();
                            return FindNodePIPointSearches(afObj, node);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Walks server, database and element nodes, loading each node it enters, and returns the
        /// first Searches node reached. That node's contents are not compared with afObj.
        /// </summary>
        internal AFTreeNode FindNodeEventFrameSearches(AFEventFrameSearches afObj, AFTreeNode parentNode)
        {
            TreeNodeCollection nodeCollection = null;
            if (parentNode == null)
            {
                nodeCollection = this.Nodes;
            }
            else
            {
                nodeCollection = parentNode.Nodes;
            }

            for (int i = 0; i < nodeCollection.Count; i++)
            {
                AFTreeNode node = nodeCollection[i] as AFTreeNode;
                if (node != null)
                {
                    // The first element-type child is loaded and followed, and its result ends the
                    // scan at this level.
                    if (node.Identity == AFIdentity.RootElement ||
                        node.Identity == AFIdentity.Element)
                    {
                        node.Load(); // load node so children are created
                        return FindNodeEventFrameSearches(afObj, node);
                    }
                    else if (node.Identity == AFIdentity.Database)
                    {
                        AFDatabase dbNodeDb = node.AFObject as AFDatabase;
                        AFDatabase dbDb = afObj.Database;
                        // A database node is entered only when its ID matches that of afObj's
                        // database.
                        if (dbNodeDb != null && dbDb != null && dbNodeDb.ID == dbDb.ID)
                        {
                            node.Load();
                            return FindNodeEventFrameSearches(afObj, node);
                        }
                    }
                    else if (node.Identity == AFIdentity.Searches)
                    {
                        // Any Searches node reached is returned as the match.
                        return node;
                    }
                    else if (node.Identity == AFIdentity.System)
                    {
                        PISystem nodeServer = node.AFObject as PISystem;
                        PISystem server = afObj.PISystem;
                        if (nodeServer != null && server != null && nodeServer.ID == server.ID)
                        {
                            node.Load();
                            return FindNodeEventFrameSearches(afObj, node);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Walks server, database and element nodes, loading each node it enters, and returns the
        /// first PISystemSearches node reached, without comparing it with afObj.
        /// </summary>
        internal AFTreeNode FindNodeSearchResult(AFSearchResult afObj, AFTreeNode parentNode)
        {
            TreeNodeCollection nodeCollection = null;
            if (parentNode == null)
            {
                nodeCollection = this.Nodes;
            }
            else
            {
                nodeCollection = parentNode.Nodes;
            }

            for (int i = 0; i < nodeCollection.Count; i++)
            {
                AFTreeNode node = nodeCollection[i] as AFTreeNode;
                if (node != null)
                {
                    // The first element-type child is loaded and followed; a miss there is
                    // returned without trying later siblings.
                    if (node.Identity == AFIdentity.RootElement ||
                        node.Identity == AFIdentity.Element)
                    {
                        node.Load(); // load node so children are created
                        return FindNodeSearchResult(afObj, node);
                    }
                    else if (node.Identity == AFIdentity.Database)
                    {
                        AFDatabase dbNodeDb = node.AFObject as AFDatabase;
                        AFDatabase dbDb = afObj.Database;
                        if (dbNodeDb != null && dbDb != null && dbNodeDb.ID == dbDb.ID)
                        {
                            node.Load();
                            return FindNodeSearchResult(afObj, node);
                        }
                    }
                    else if (node.Identity == AFIdentity.PISystemSearches)
                    {
                        // Any PISystemSearches node reached is returned as the match.
                        return node;
                    }
                    else if (node.Identity == AFIdentity.System)
                    {
                        PISystem nodeServer = node.AFObject as PISystem;
                        PISystem server = afObj.PISystem;
                        if (nodeServer != null && server != null && nodeServer.ID == server.ID)
                        {
                            node.Load();
                            return FindNodeSearchResult(afObj, node);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the PIPointSearch node whose Name equals afObj's, descending through server,
        /// database, element and PIPointSearches nodes and loading each one it enters. Every
        /// descent returns its result directly, so only the first qualifying child at each level is
        /// explored.
        /// </summary>
        internal AFTreeNode FindNodePIPointSearch(PIPointSearch afObj, AFTreeNode parentNode)
        {
            TreeNodeCollection nodeCollection = null;
            if (parentNode == null)
            {
                nodeCollection = this.Nodes;
            }
            else
            {
                nodeCollection = parentNode.Nodes;
            }

            for (int i = 0; i < nodeCollection.Count; i++)
            {
                AFTreeNode node = nodeCollection[i] as AFTreeNode;
                if (node != null)
                {
                    if (node.Identity == AFIdentity.RootElement ||
                        node.Identity == AFIdentity.Element)
                    {
                        node.Load(); // load node so children are created
                        return FindNodePIPointSearch(afObj, node);
                    }
                    else if (node.Identity == AFIdentity.Database)
                    {
                        AFDatabase dbNodeDb = node.AFObject as AFDatabase;
                        AFDatabase dbDb = afObj.Database;
                        if (dbNodeDb != null && dbDb != null && dbNodeDb.ID == dbDb.ID)
                        {
                            node.Load();
                            return FindNodePIPointSearch(afObj, node);
                        }
                    }
                    else if (node.Identity == AFIdentity.PIPointSearches)
                    {
                        // The PIPointSearches container is loaded so that its saved-search nodes
                        // exist before they are compared.
                        node.Load();
                        return FindNodePIPointSearch(afObj, node);
                    }
                    else if (node.Identity == AFIdentity.PIPointSearch)
                    {
                        PIPointSearch nodeObj = node.AFObject as PIPointSearch;
                        // Saved searches are matched by Name with ordinal, case-sensitive string
                        // equality, not by ID; a non-matching search node is passed over.
                        if (nodeObj != null && afObj != null && afObj.Name == nodeObj.Name)
                        {
                            return node;
                        }
                    }
                    else if (node.Identity == AFIdentity.System)
                    {
                        PISystem nodeServer = node.AFObject as PISystem;
                        PISystem server = afObj.PISystem;
                        if (nodeServer != null && server != null && nodeServer.ID == server.ID)
                        {
                            node.Load();
                            return FindNodePIPointSearch(afObj, node);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the AttributeSearch node whose Name equals afObj's, descending through server,
        /// database and element nodes and into the one search container that fits afObj's
        /// QualifiedIdentity, loading each node it enters.
        /// </summary>
        internal AFTreeNode FindNodeAttributeSearch(AFAttributeSearch afObj, AFTreeNode parentNode)
        {
            TreeNodeCollection nodeCollection = null;
            if (parentNode == null)
            {
                nodeCollection = this.Nodes;
            }
            else
            {
                nodeCollection = parentNode.Nodes;
            }

            for (int i = 0; i < nodeCollection.Count; i++)
            {
                AFTreeNode node = nodeCollection[i] as AFTreeNode;
                if (node != null)
                {
                    if (node.Identity == AFIdentity.RootElement ||
                        node.Identity == AFIdentity.Element)
                    {
                        node.Load(); // load node so children are created
                        return FindNodeAttributeSearch(afObj, node);
                    }
                    else if (node.Identity == AFIdentity.Database)
                    {
                        AFDatabase dbNodeDb = node.AFObject as AFDatabase;
                        AFDatabase dbDb = afObj.Database;
                        if (dbNodeDb != null && dbDb != null && dbNodeDb.ID == dbDb.ID)
                        {
                            node.Load();
                            return FindNodeAttributeSearch(afObj, node);
                        }
                    }
                    else if (node.Identity == AFIdentity.AttributeSearch)
                    {
                        AFAttributeSearch nodeObj = node.AFObject as AFAttributeSearch;
                        // An attribute search is matched by Name with case-sensitive string
                        // equality; a non-matching node is passed over.
                        if (nodeObj != null && afObj != null && afObj.Name == nodeObj.Name)
                        {
                            return node;
                        }
                    }
                    else if (node.Identity == AFIdentity.ElementAttributeSearches &&
                        afObj.QualifiedIdentity == AFIdentity.Category)
                    {
                        node.Load();
                        return FindNodeAttributeSearch(afObj, node);
                    }
                    else if (node.Identity == AFIdentity.Searches &&
                        afObj.QualifiedIdentity == AFIdentity.EventFrameSearches)
                    {
                        node.Load();
                        return FindNodeAttributeSearch(afObj, node);
                    }
                    else if (node.Identity == AFIdentity.TransferSearches &&
                        afObj.QualifiedIdentity == AFIdentity.Transfer)
                    {
                        node.Load();
                        return FindNodeAttributeSearch(afObj, node);
                    }
                    else if (node.Identity == AFIdentity.System)
                    {
                        PISystem nodeServer = node.AFObject as PISystem;
                        PISystem server = afObj.PISystem;
                        // A server node is entered only when its PISystem ID equals afObj's.
                        if (nodeServer != null && server != null && nodeServer.ID == server.ID)
                        {
                            node.Load();
                            return FindNodeAttributeSearch(afObj, node);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a saved-search node whose Name equals afObj's, descending through server,
        /// database, element and TransferSearches nodes and loading each one it enters; each
        /// descent returns its result directly.
        /// </summary>
        internal AFTreeNode FindNodeTransferSearch(AFTransferSearch afObj, AFTreeNode parentNode)
        {
            TreeNodeCollection nodeCollection = null;
            if (parentNode == null)
            {
                nodeCollection = this.Nodes;
            }
            else
            {
                nodeCollection = parentNode.Nodes;
            }

            for (int i = 0; i < nodeCollection.Count; i++)
            {
                AFTreeNode node = nodeCollection[i] as AFTreeNode;
                if (node != null)
                {
                    if (node.Identity == AFIdentity.RootElement ||
                        node.Identity == AFIdentity.Element)
                    {
                        node.Load(); // load node so children are created
                        return FindNodeTransferSearch(afObj, node);
                    }
                    else if (node.Identity == AFIdentity.Database)
                    {
                        AFDatabase dbNodeDb = node.AFObject as AFDatabase;
                        AFDatabase dbDb = afObj.Database;
                        if (dbNodeDb != null && dbDb != null && dbNodeDb.ID == dbDb.ID)
                        {
                            node.Load();
                            return FindNodeTransferSearch(afObj, node);
                        }
                    }
                    else if (node.Identity == AFIdentity.TransferSearches)
                    {
                        // The TransferSearches container is loaded so that its search nodes exist
                        // before they are compared.
                        node.Load();
                        return FindNodeTransferSearch(afObj, node);
                    }
                    else if (node.Identity == AFIdentity.AttributeSearch)
                    {
                        AFAttributeSearch nodeObj = node.AFObject as AFAttributeSearch;
                        // An AttributeSearch node whose name equals afObj's name is also returned
                        // as the match, so a same-named attribute search met earlier in the scan
                        // wins over the TransferSearch node.
                        if (nodeObj != null && afObj != null && afObj.Name == nodeObj.Name)
                        {
                            return node;
                        }
                    }
                    else if (node.Identity == AFIdentity.TransferSearch)
                    {
                        AFTransferSearch nodeObj = node.AFObject as AFTransferSearch;
                        // A TransferSearch node matches by Name with case-sensitive string
                        // equality.
                        if (nodeObj != null && afObj != null && afObj.Name == nodeObj.Name)
                        {
                            return node;
                        }
                    }
                    else if (node.Identity == AFIdentity.System)
                    {
                        PISystem nodeServer = node.AFObject as PISystem;
                        PISystem server = afObj.PISystem;
                        if (nodeServer != null && server != null && nodeServer.ID == server.ID)
                        {
                            node.Load();
                            return FindNodeTransferSearch(afObj, node);
                        }
                    }
                }
            }
            return null;
        }         

        /// <summary>
        /// Returns the node that holds the given transfer collection, or null. Database, template,
        /// event-frame and category nodes are loaded and searched; search containers are searched
        /// only when already loaded; and the collection is finally matched on an
        /// EventFrameAttachments node.
        /// </summary>
        internal AFTreeNode FindNodeTransfers(AFNamedCollectionList<AFTransfer> afObj, AFTreeNode parentNode)
        {
            TreeNodeCollection nodeCollection = null;
            // With no start node, the selected node's children are tried first, so a collection
            // near the current selection is found without a walk from the roots; on a miss the
            // root nodes are scanned. The recursive call passes a non-null start node, so this
            // first pass runs once per top-level call.
            if (parentNode == null)
            {
                AFTreeNode selectedNode = SelectedNode as AFTreeNode;
                AFTreeNode tnResult = null;
                if (selectedNode != null)
                {
                    tnResult = FindNodeTransfers(afObj, selectedNode);
                }
                if (tnResult != null)
                {
                    return tnResult;
                }

                nodeCollection = this.Nodes;
            }
            else
            {
                nodeCollection = parentNode.Nodes;
            }

            for (int i = 0; i < nodeCollection.Count; i++)
            {
                AFTreeNode node = nodeCollection[i] as AFTreeNode;
                if (node != null)
                {
                    // The first element-type child is loaded and followed, and its result ends the
                    // scan at this level.
                    if (node.Identity == AFIdentity.RootElement ||
                        node.Identity == AFIdentity.Element)
                    {
                        node.Load(); // load node so children are created
                        return FindNodeTransfers(afObj, node);
                    }
                    else if (node.Identity == AFIdentity.Database)
                    {
                        // The collection is read through IAFList to get its Database, and AFValid
                        // gates that read.
                        IAFList coll = afObj;

                        if (AFValid(coll))
                        {
                            if (coll.Database != null)
                            {
                                AFDatabase dbNodeDb = node.AFObject as AFDatabase;
                                AFDatabase dbDb = coll.Database;
                                // The database node is entered only when its ID matches the
                                // collection's database; a miss inside it moves on to later
                                // siblings.
                                if (dbNodeDb != null && dbDb != null && dbNodeDb.ID == dbDb.ID)
                                {
                                    AFTreeNode tnResult = null;
                                    //make sure database is loaded
                                    node.Load();
                                    if ((tnResult = FindNodeTransfers(afObj, node)) != null)
                                    {
                                        return tnResult;
                                    }
                                }

                            }

                        }
                    }
                    else if (node.Identity == AFIdentity.ElementTemplates ||
                        node.Identity == AFIdentity.EventFrameTemplates ||
                        node.Identity == AFIdentity.EventFrame ||
                        node.Identity == AFIdentity.CategoriesElement)
                    {
                        // These container nodes are loaded and searched whatever their database; a
                        // miss moves on to the next sibling.
                        AFTreeNode tnResult = null;
                        //make sure is loaded
                        node.Load();
                        if ((tnResult = FindNodeTransfers(afObj, node)) != null)
                        {
                            return tnResult;
                        }
                    }
                    else if (node.Identity == AFIdentity.TransferSearches)
                    {
                        AFTreeNode tnResult = null;
                        // TransferSearches nodes are searched only if already loaded; they are
                        // never loaded here.
                        if (node.IsLoaded)
                        {
                            if ((tnResult = FindNodeTransfers(afObj, node)) != null)
                            {
                                return tnResult;
                            }
                        }
                    }
                    else if (node.Identity == AFIdentity.EventFrameAttachments)
                    {
                        // An attachments node that is not loaded is loaded only when its context
                        // object is an event frame; if it is still not loaded afterwards, it is
                        // skipped.
                        if (!node.IsLoaded &&                           // that means collection wasn't connected before
                            AFHelper.GetIdentity(node.AFContext) == AFIdentity.EventFrame)
                        {
                            node.Load();
                        }

                        if (node.IsLoaded)
                        {
                            AFNamedCollectionList<AFTransfer> nodeColl = node.AFObject as AFNamedCollectionList<AFTransfer>;

                            // Matches the collections with == rather than by ID.
                            if (afObj == nodeColl)
                            {
                                return node;
                            }
                        }
                    }
                    else if (node.Identity == AFIdentity.System)
                    {
                        PISystem server = node.AFObject as PISystem;
                        PISystem curServer = afObj.PISystem;
                        // A server node is entered only when its PISystem ID equals the
                        // collection's server; on a match its result is returned directly.
                        if (server != null && curServer != null && server.ID == curServer.ID)
                        {
                            node.Load(); // load node so children are created
                            return FindNodeTransfers(afObj, node);
                        }
                    }
                }
            }
            return null;

        }

        /// <summary>
        /// Returns the Transfer node whose ID equals afObj's, or null, searching through database,
        /// template, event-frame, category, attachment, saved-search and transfer-list nodes.
        /// Containers of most kinds are loaded before being searched, while saved-search nodes are
        /// searched only when already loaded.
        /// </summary>
        internal AFTreeNode FindNodeTransfer(AFTransfer afObj, AFTreeNode parentNode)
        {

            // When the start node is paged and holds afObj, it is switched to the page containing
            // afObj so that afObj's node is among its children; with a null start this first
            // applies to the selected node in the pass below.
            if (parentNode != null && 
                parentNode.IsPaged && parentNode.Contains(afObj))
            {
                parentNode.ShowPageContaining(afObj);
            }

            TreeNodeCollection nodeCollection = null;
            // With no start node, the selected node's subtree is searched first; only on a miss
            // are the root nodes scanned. The recursive call passes a start node, so this runs
            // once per top-level call.
            if (parentNode == null)
            {
                AFTreeNode selectedNode = SelectedNode as AFTreeNode;
                AFTreeNode tnResult = null;
                if (selectedNode != null)
                {
                    tnResult = FindNodeTransfer(afObj, selectedNode);
                }
                if (tnResult != null)
                {
                    return tnResult;
                }

                nodeCollection = this.Nodes;
            }
            else
            {
                nodeCollection = parentNode.Nodes;
            }

            for (int i = 0; i < nodeCollection.Count; i++)
            {
                AFTreeNode node = nodeCollection[i] as AFTreeNode;
                if (node != null)
                {
                    // The first element-type child is loaded and followed, and its result is
                    // returned without trying later siblings.
                    if (node.Identity == AFIdentity.RootElement ||
                        node.Identity == AFIdentity.Element)
                    {
                        node.Load(); // load node so children are created
                        return FindNodeTransfer(afObj, node);
                    }
                    else if (node.Identity == AFIdentity.Database)
                    {
                        AFDatabase dbNodeDb = node.AFObject as AFDatabase;
                        AFDatabase dbDb = afObj.Database;
                        // The database node is entered only when its ID matches afObj's database;
                        // a miss inside it moves on to later siblings.
                        if (dbNodeDb != null && dbDb != null && dbNodeDb.ID == dbDb.ID)
                        {
                            AFTreeNode tnResult = null;
                            //make sure database is loaded
                            node.Load();
                            if ((tnResult = FindNodeTransfer(afObj, node)) != null)
                            {
                                return tnResult;
                            }
                        }
                    }
                    else if (node.Identity == AFIdentity.ElementTemplates ||
                        node.Identity == AFIdentity.EventFrameTemplates ||
                        node.Identity == AFIdentity.EventFrame ||
                        node.Identity == AFIdentity.EventFrameCategories ||
                        node.Identity == AFIdentity.CategoriesElement)
                    {
                        // Template, event-frame and category nodes are loaded and searched
                        // whatever their database; a miss moves on to the next sibling.
                        AFTreeNode tnResult = null;
                        node.Load();
                        if ((tnResult = FindNodeTransfer(afObj, node)) != null)
                        {
                            return tnResult;
                        }
                    }
                    else if (node.Identity == AFIdentity.AttributeSearch)
                    {
                        AFTreeNode tnResult = null;
                        // An attribute search node is searched only if already loaded; it is not
                        // loaded here.
                        if (node.IsLoaded)
                        {
                            if ((tnResult = FindNodeTransfer(afObj, node)) != null)
                            {
                                return tnResult;
                            }
                        }
                    }
                    else if (node.Identity == AFIdentity.TransferSearches ||
                        node.Identity == AFIdentity.TransferSearch)
                    {
                        AFTreeNode tnResult = null;
                        // Transfer search nodes are searched only when already loaded.
                        if (node.IsLoaded)
                        {
                            if ((tnResult = FindNodeTransfer(afObj, node)) != null)
                            {
                                return tnResult;
                            }
                        }
                    }
                    else if (node.Identity == AFIdentity.EventFrameAttachments)
                    {
                        AFTreeNode tnResult = null;

                        // An attachments node that is not loaded is loaded only when its context
                        // is an event frame; if it is still not loaded afterwards, it is skipped.
                        if (!node.IsLoaded &&                           // that means collection wasn't connected before
                            AFHelper.GetIdentity(node.AFContext) == AFIdentity.EventFrame)
                        {
                            node.Load();
                        }

                        if (node.IsLoaded)
                        {
                            if ((tnResult = FindNodeTransfer(afObj, node)) != null)
                            {
                                return tnResult;
                            }
                        }
                    }
                    else if (node.Identity == AFIdentity.Transfer)
                    {
                        AFTransfer att = node.AFObject as AFTransfer;
                        // A transfer matches by ID; a non-matching transfer node is not descended
                        // into.
                        if (afObj != null && att != null && afObj.ID == att.ID)
                        {
                            return node;
                        }
                    }
                    else if (node.Identity == AFIdentity.NamedCollectionList)
                    {
                        IAFList coll = node.AFObject as IAFList;

                        // A named list node is entered only when it holds transfers; it is not
                        // loaded first, so only the child nodes that already exist are compared.
                        if (AFValid(coll) && coll.ItemIdentity == AFIdentity.Transfer)
                        {
                            AFTreeNode tnResult = null;
                            if ((tnResult = FindNodeTransfer(afObj, node)) != null)
                            {
                                return tnResult;
                            }
                        }
                    }
                    else if (node.Identity == AFIdentity.System)
                    {
                        PISystem server = node.AFObject as PISystem;
                        PISystem curServer = afObj.PISystem;
                        // A server node is entered only when its PISystem ID equals afObj's; its
                        // result is returned directly, so a miss there ends the scan.
                        if (server != null && curServer != null && server.ID == curServer.ID)
                        {
                            node.Load(); // load node so children are created
                            return FindNodeTransfer(afObj, node);
                        }
                    }
                }
            }
            // No child matched or led to a match.
            return null;
        }

        #endregion

    }
}
