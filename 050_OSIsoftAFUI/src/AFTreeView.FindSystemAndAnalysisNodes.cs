/*
 * Locates the tree node that shows a given AF object, loading nodes along the way so that lazily
 * filled branches gain their children as needed. The context-and-path FindNode overload is the
 * entry point. It tries beneath a context object's node, then beneath the selected node, then from
 * the root, then by a text path, and finally through an element's parents. Each attempt goes
 * through the dispatching FindNode overload, which picks a type-specific finder from the object's
 * AFIdentity. Each finder first resolves the container node above its object (PI system, database
 * list, database, collection), calls Load on it, pages to the object when that container is paged,
 * and then scans its children.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.PI;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.UnitsOfMeasure;  
using OSIsoft.AF.Modeling;

namespace OSIsoft.AF.UI
{
	/// <summary>
    /// Renders a TreeView comprising an arbitrary tree structure of AF objects.
    /// </summary>
    public partial class AFTreeView : TreeView
    {
        /// <summary>
        /// Tries a sequence of search strategies and returns the first hit, or null. alreadySeen
        /// carries the parents already visited across the recursive parent walk below; top-level
        /// callers leave it null. Any exception raised during the search is caught, and the method
        /// then returns null.
        /// </summary>
        internal AFTreeNode FindNode(object afobject, object afcontext, object affilter, string path, HashSet<object> alreadySeen = null)
        {
            try
            {
                // Holds the result of each strategy; every later strategy runs only while it is
                // still null.
                AFTreeNode foundNode = null;

                // When the context is itself an AF object, such as a database, its own node is
                // found first with no context. That node is loaded so its children exist, and the
                // target is then searched only beneath it.
                if (afcontext is AFObject)
                {
                    AFTreeNode databaseNode = FindNode(afcontext, null, affilter, path, null);
                    if (databaseNode != null)
                    {
                        databaseNode.Load();
                        // With five arguments this calls the dispatching overload, so databaseNode
                        // becomes the starting node and the original context and filter are passed
                        // on to the finder.
                        foundNode = FindNode(afobject, databaseNode, afcontext, affilter, false);
                        if (foundNode != null)
                        {
                            return foundNode;
                        }
                    }
                }

                // If nothing was found under the context, the search falls through to the
                // currently selected node, which is loaded first so its lazily created children
                // are present.
                if (SelectedNode is AFTreeNode)
                {
                    AFTreeNode selectedNode = SelectedNode as AFTreeNode;
                    selectedNode.Load();
                    foundNode = FindNode(afobject, selectedNode, afcontext, affilter, false);
                }

                if (foundNode == null)
                {
                    // A null starting node makes every finder begin from the tree's top-level
                    // Nodes and resolve the whole container chain itself.
                    foundNode = FindNode(afobject, null, afcontext, affilter, false);
                }

                // Text-path lookup runs only when both a path and the view's AFRootPath are set,
                // because FindNodeByPath removes the root path from the front of path.
                if (foundNode == null && !string.IsNullOrEmpty(path) && !String.IsNullOrEmpty(this.AFRootPath))
                {
                    foundNode = FindNodeByPath(afobject, path);
                }

                // As a last resort for an element with no context, the search climbs through its
                // parents. Each parent's node is found recursively and loaded, and the element is
                // then searched beneath it. This lets an element in a branch that was never
                // expanded be reached through whichever ancestor can be found.
                if (foundNode == null && afobject is AFElement && afcontext == null)
                {
                    // All parents are requested, sorted by name, so the first parent in name order
                    // whose node leads to the element wins.
                    AFNamedCollectionList<AFElement> parents = (afobject as AFElement).GetParents(AFSortField.Name, AFSortOrder.Ascending, int.MaxValue);
                    if (parents != null && parents.Count > 0)
                    {
                        // prevent infinite recursion for a circular reference
                        HashSet<object> hashSet;
                        // Reusing the caller's set shares it across the whole chain of recursive
                        // calls. With A a parent of B and B a parent of A, a search for B adds A,
                        // and the recursive search for A adds B. The nested search for B then
                        // finds A already in the set and stops.
                        if (alreadySeen != null)
                        {
                            hashSet = alreadySeen;
                        }
                        else
                        {
                            hashSet = new HashSet<object>();
                        }

                        foreach (AFElement parent in parents)
                        {
                            if (!hashSet.Contains(parent))
                            {
                                hashSet.Add(parent);
                                // The parent is searched with a null path, so this call never
                                // reaches FindNodeByPath, and with the shared set so cycles stay
                                // blocked.
                                AFTreeNode item = FindNode(parent, afcontext, affilter, null, hashSet);
                                if (item != null)
                                {
                                    // The parent's node is loaded so the element's node exists
                                    // among its children before the dispatching overload scans
                                    // them.
                                    item.Load();
                                    foundNode = FindNode(afobject, item, afcontext, affilter, false);
                                    if (foundNode != null)
                                    {
                                        return foundNode;
                                    }
                                }
                            }
                        }
                    }
                }
                return foundNode;
            }
            catch (Exception ex) 
            {
            }
            return null;
        }

        internal AFTreeNode FindNode(Guid guid, AFTreeNode startingNode, object afcontext, object affilter, bool bFirstLevelOnly, AFIdentity identity)
        {
            return FindNodeGuid(guid, startingNode, bFirstLevelOnly, identity);
        }

        /// <summary>
        /// Dispatches on the AFIdentity of afobject to the finder for that kind of object and
        /// returns its node. It returns null when no case applies, when a case breaks, or when an
        /// exception is thrown. startingNode is passed through as the parent to search beneath;
        /// null means the tree's top level.
        /// </summary>
        internal AFTreeNode FindNode(object afobject, AFTreeNode startingNode, object afcontext, object affilter, bool bFirstLevelOnly)
        {
            try
            {
                AFIdentity identity = AFHelper.GetIdentity(afobject);

                // Objects that carry no identity of their own, such as a bare Guid, can still be
                // routed when the caller passes the intended AFIdentity as the context value.
                if (identity == AFIdentity.None && afcontext is AFIdentity)
                {
                    identity = (AFIdentity)afcontext;
                }

                // Most cases cast with as, so an object whose runtime type differs from what its
                // identity implies reaches its finder as null.
                switch (identity)
                {
                    case AFIdentity.System:
                        // For Systems, the PISystem argument plays no part in matching, because
                        // FindPISystems chooses the node by identity alone.
                        return FindPISystem(afobject as PISystem, startingNode);
                    case AFIdentity.Systems:
                        return FindPISystems(afobject as PISystem, startingNode);
                    case AFIdentity.Analysis:
                        {
                            return FindNodeAnalysis(afobject as AFAnalysis, startingNode);
                        }
                    case AFIdentity.Analyses:
                        {
                            return FindNodeAnalyses(afobject as AFAnalyses, startingNode);
                        }
                    case AFIdentity.AnalysisTemplate:
                        {
                            return FindNodeAnalysisTemplate(afobject, startingNode, afcontext, affilter);
                        }
                    case AFIdentity.AnalysisTemplates:
                        {
                            // This identity is shared by the template collection itself and by a
                            // template-type grouping, so the runtime type picks the finder. Any
                            // other type breaks out and ends with null.
                            if (afobject is AFAnalysisTemplates)
                            {
                                return FindNodeAnalysisTemplates(afobject as AFAnalysisTemplates, startingNode);
                            }
                            else if (afobject is AFTemplateType)
                            {
                                return FindNodeTemplateType(afobject as AFTemplateType, startingNode);
                            }
                            break;
                        }
                    case AFIdentity.Attribute:
                        {
                            return FindNodeAttribute(afobject as AFAttribute, startingNode);
                        }
                    case AFIdentity.AttributeList:
                        {
                            return FindNodeAttributes(afobject as AFAttributes, startingNode);
                        }
                    case AFIdentity.AttributeTemplate:
                        {
                            return FindNodeAttributeTemplate(afobject as AFAttributeTemplate, startingNode);
                        }
                    case AFIdentity.AttributeTemplates:
                        {
                            return FindNodeAttributeTemplates(afobject as AFAttributeTemplates, startingNode);
                        }
                    case AFIdentity.Case:
                        {
                            return FindNodeCase(afobject as AFCase, startingNode);
                        }
                    case AFIdentity.CaseSearch:
                        {
                            return FindNodeCaseSearch(afobject as AFCaseSearch, startingNode);
                        }
                    // These category and enumeration-set identities all go to FindNodeCategory
                    // uncast, together with the context, the filter and the first-level flag.
                    case AFIdentity.Category:
                    case AFIdentity.AFCategories_CategorySet:
                    case AFIdentity.AFAnalysisTemplateDependentCategory:
                    case AFIdentity.AFCategories_Category:
                    case AFIdentity.AFEnumerationSetsItemBase:
                        {
                            return FindNodeCategory(afobject, startingNode, afcontext, affilter, bFirstLevelOnly);
                        }
                    case AFIdentity.AFCategorySetList:
                    case AFIdentity.CategoryList:
                    case AFIdentity.AFEnumerationSetsList:
                    case AFIdentity.CategoriesElement:
                    case AFIdentity.CategoriesAnalysis:
                    case AFIdentity.CategoriesAttribute:
                    case AFIdentity.CategoriesReferenceType:
                    case AFIdentity.CategoriesNotificationRule:
                    case AFIdentity.CategoriesTable:
                        {
                            return FindNodeCategories(afobject as AFCategories, startingNode);
                        }
                    case AFIdentity.AFElementTemplate_CategoriesList:
                    case AFIdentity.AFAnalysisTemplate_CategoriesList:
                        {
                            // Template category lists are looked up only when the owning PI system
                            // reports the AnalysisTemplateCategories feature; otherwise the case
                            // breaks and yields null.
                            if (AFHelper.GetPISystem(afobject).Supports(PISystemFeatures.AnalysisTemplateCategories))
                            {
                                return FindNodeCategories(afobject as AFCategories, startingNode);
                            }
                            break;
                        }
                    case AFIdentity.Database:
                        {
                            return FindNodeDatabase(afobject as AFDatabase, startingNode);
                        }
                    case AFIdentity.Databases:
                        {
                            return FindNodeDatabases(afobject as AFDatabases, startingNode);
                        }
                    // Elements and models share one finder, and this dispatcher always passes
                    // false as its third argument.
                    case AFIdentity.Element:
                    case AFIdentity.Model:
                        {
                            return FindNodeElement(afobject as AFElement, startingNode, false, bFirstLevelOnly);
                        }
                    case AFIdentity.Elements:
                        {
                            return FindNodeElements(afobject as AFElements, startingNode);
                        }
                    // Element and event frame templates and the two template-list identities share
                    // FindNodeElementTemplate, which receives the uncast object along with the
                    // context and filter.
                    case AFIdentity.ElementTemplate:
                    case AFIdentity.EventFrameTemplate:
                    case AFIdentity.AFElementTemplate_ElementTemplateList:
                    case AFIdentity.AFElementTemplate_ChildrenElementTemplateList:
                        {
                            return FindNodeElementTemplate(afobject, startingNode, afcontext, affilter, false);
                        }
                    // As with analysis templates, the collection type and a template-type object
                    // share this identity and are told apart by runtime type.
                    case AFIdentity.ElementTemplates:
                        {
                            if (afobject is AFElementTemplates)
                            {
                                return FindNodeElementTemplates(afobject as AFElementTemplates, startingNode, affilter);
                            }
                            else if (afobject is AFTemplateType)
                            {
                                return FindNodeTemplateType(afobject as AFTemplateType, startingNode);
                            }
                            break;
                        }
                    case AFIdentity.AFElement_ElementList:
                        {
                            return FindBaseElementCollection(afobject as IAFList, startingNode);
                        }
                    case AFIdentity.EnumerationSet:
                        {
                            return FindNodeEnumerationSet(afobject as AFEnumerationSet, startingNode);
                        }
                    case AFIdentity.EnumerationSets:
                        {
                            return FindNodeEnumerationSets(afobject as AFEnumerationSets, startingNode);
                        }
                    case AFIdentity.EventFrame:
                        {
                            return FindNodeEventFrame(afobject as AFEventFrame, startingNode, false);
                        }
                    case AFIdentity.AFEvenFrameList:
                        {
                            return FindNodeEventFrames(afobject as AFNamedCollectionList<AFEventFrame>, startingNode);
                        }
                    case AFIdentity.EventFrameSearch:
                        {
                            return FindNodeEventFrameSearch(afobject as AFEventFrameSearch, startingNode);
                        }
                    case AFIdentity.EventFrameSearchResult:
                        {
                            return FindNodeSearchResult(afobject as AFSearchResult, startingNode);
                        }
                    case AFIdentity.EventFrameSearches:
                        {
                            return FindNodeEventFrameSearches(afobject as AFEventFrameSearches, startingNode);
                        }
                    // All four plug-in kinds arrive as AFPlugIns and share one finder.
                    case AFIdentity.PlugInsDataReference:
                    case AFIdentity.PlugInsAnalysisRule:
                    case AFIdentity.PlugInsTimeRule:
                    case AFIdentity.PlugInsDeliveryChannel:
                        {
                            return FindNodePlugIns(afobject as AFPlugIns, startingNode);
                        }
                    case AFIdentity.PlugInsCollection:
                        {
                            return FindNodePlugInsCollection(afobject as AFPlugInsCollection, startingNode);
                        }
                    case AFIdentity.Port:
                        {
                            return FindNodePort(afobject as AFPort, startingNode);
                        }
                    case AFIdentity.Ports:
                        {
                            return FindNodePorts(afobject as AFPorts, startingNode);
                        }
                    case AFIdentity.PIPointSearch:
                        {
                            return FindNodePIPointSearch(afobject as PIPointSearch, startingNode);
                        }
                    case AFIdentity.PIPointSearches:
                        {
                            return FindNodePIPointSearches(afobject as PIPointSearches, startingNode);
                        }
                    case AFIdentity.ReferenceType:
                        {
                            return FindNodeReferenceType(afobject as AFReferenceType, startingNode);
                        }
                    case AFIdentity.ReferenceTypes:
                        {
                            return FindNodeReferenceTypes(afobject as AFReferenceTypes, startingNode);
                        }
                    case AFIdentity.Table:
                        {
                            return FindNodeTable(afobject as AFTable, startingNode);
                        }
                    case AFIdentity.Tables:
                        {
                            return FindNodeTables(afobject as AFTables, startingNode);
                        }
                    case AFIdentity.TableConnection:
                        {
                            return FindNodeTableConnection(afobject as AFTableConnection, startingNode);
                        }
                    case AFIdentity.TableConnections:
                        {
                            return FindNodeTableConnections(afobject as AFTableConnections, startingNode);
                        }
                    case AFIdentity.Transfer:
                        {
                            return FindNodeTransfer(afobject as AFTransfer, startingNode);
                        }
                    case AFIdentity.TransferList:
                        {
                            return FindNodeTransfers(afobject as AFNamedCollectionList<AFTransfer>, startingNode);
                        }
                    case AFIdentity.TransferSearch:
                        {
                            return FindNodeTransferSearch(afobject as AFTransferSearch, startingNode);
                        }
                    case AFIdentity.TransferSearches:
                        {
                            return FindNodeTransferSearches(afobject as AFTransferSearches, startingNode);
                        }
                    case AFIdentity.Layer:
                        {
                            return FindNodeLayer(afobject as AFLayer, startingNode);
                        }
                    case AFIdentity.Layers:
                        {
                            return FindNodeLayers(afobject as AFLayers, startingNode);
                        }
                    case AFIdentity.UOM:
                        {
                            return FindNodeUOM(afobject as UOM, startingNode);
                        }
                    case AFIdentity.UOMClass:
                        {
                            return FindNodeUOMClass(afobject as UOMClass, startingNode);
                        }
                    case AFIdentity.UOMClasses:
                        {
                            return FindNodeUOMClasses(afobject as UOMClasses, startingNode);
                        }
                    case AFIdentity.UOMs:
                        {
                            return FindNodeUOMs(afobject as UOMs, startingNode);
                        }
                    // With no identity, only a Guid can be resolved, by searching node IDs under
                    // startingNode; any other object ends with null.
                    case AFIdentity.None:
                        {
                            if (afobject is Guid)
                            {
                                return FindNodeGuid((Guid)afobject, startingNode, bFirstLevelOnly);
                            }
                            break;
                        }
                    case AFIdentity.CategoriesCollection:
                        return FindNodeCategoriesCollection(afobject as AFCategoriesCollection, startingNode);
                    case AFIdentity.TemplatesCollection:
                        return FindNodeTemplateTypesCollection(afobject as AFTemplateTypesCollection, startingNode);
                    case AFIdentity.TemplateType:
                    case AFIdentity.AFElementTemplateType:
                    case AFIdentity.AFEventFrameTemplateType:
                    case AFIdentity.AFTransferTemplateType:
                    case AFIdentity.AFCaseTemplateType:
                        return FindNodeTemplateType(afobject as AFTemplateType, startingNode);
                    case AFIdentity.ElementSearch:
                        return FindNodeElementSearch(afobject as AFElementSearch, startingNode);
                    case AFIdentity.ElementSearches:
                        return FindNodeElementSearches(afobject as AFElementSearches, startingNode);
                    case AFIdentity.AttributeSearch:
                        return FindNodeAttributeSearch(afobject as AFAttributeSearch, startingNode);
                    default:
                        break;
                }
            }
            catch(Exception ex)
            {
            }

            return null;
        }

        /// <summary>
        /// Walks the tree by node text along path after removing AFRootPath from its front, loading
        /// each matched node so its children can be matched at the next level. It returns null when
        /// path is not longer than the root path. For example, with root "\\S" (three characters)
        /// and path "\\S\DB\E", the remainder "\DB\E" splits into "", "DB" and "E". The empty first
        /// part matches a top-level node with empty text or a top-level AFTreeNodeCollection, and
        /// then "DB" and "E" are matched by text.
        /// </summary>
        internal AFTreeNode FindNodeByPath(object afobject, string path)
        {
            if (AFRootPath.Length >= path.Length)
            {
                return null;
            }

            // The first AFRootPath.Length characters are removed by position.
            string foundPath = path.Substring(AFRootPath.Length);
            TreeNodeCollection nodes = this.Nodes;
            AFTreeNode foundNode = null;

            // Both backslash and vertical bar separate path parts.
            string[] pathParts = foundPath.Split(new char[] { '\\','|' });
            for (int i = 0; i < pathParts.Length; i++)
            {
                string item = pathParts[i];
                bool done = false;
                foreach (TreeNode node in nodes)
                {
                    if (node.Text == item)
                    {
                        // The last part returns the matching node directly, without loading it.
                        // The result is null if that node is not an AFTreeNode.
                        if (i == (pathParts.Length - 1))
                        {
                            return node as AFTreeNode;
                        }
                        AFTreeNode loadNode = node as AFTreeNode;
                        if (loadNode != null)
                        {
                            loadNode.Load();
                        }
                        nodes = node.Nodes;
                        foundNode = node as AFTreeNode;
                        done = true;
                        break;
                    }
                    else if (i == 0 && String.IsNullOrEmpty(item) && node is AFTreeNodeCollection)
                    {
                        // At the first level, an empty part such as the one a leading separator
                        // leaves is satisfied by any top-level AFTreeNodeCollection, whose
                        // children become the next level.
                        AFTreeNodeCollection collectionNode = node as AFTreeNodeCollection;
                        if (collectionNode != null)
                        {
                            collectionNode.Load();
                        }
                        nodes = node.Nodes;
                        foundNode = node as AFTreeNode;
                        done = true;
                        break;
                    }
                }

                // When a part matches no node, the search hands over to FindNode beneath the
                // deepest matched node, or from the top if nothing matched yet. With four
                // arguments this resolves to the context-and-path overload. foundNode becomes the
                // context and path is null, so that call never comes back here.
                if (!done)
                {
                    return FindNode(afobject, foundNode, null, null);
                }
            }

            return null;
        }

        /// <summary>
        /// Matching is by identity alone: the first child of parentNode, or the first top-level
        /// node when parentNode is null, whose Identity is Systems is returned. Otherwise the
        /// result is null.
        /// </summary>
        internal AFTreeNode FindPISystems(PISystem afObj, AFTreeNode parentNode)
        {
            TreeNodeCollection nodes = null;
            if (parentNode == null)
            {
                nodes = this.Nodes;
            }
            else
            {
                nodes = parentNode.Nodes;
            }

            for (int i = 0; i < nodes.Count; i++)
            {
                AFTreeNode node = nodes[i] as AFTreeNode;
                if (node != null && node.Identity == AFIdentity.Systems)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the node of a PI system by ID, descending into the first Systems node it meets.
        /// </summary>
        internal AFTreeNode FindPISystem(PISystem afObj, AFTreeNode parentNode)
        {
            // A paged Systems node holds only one page of children, so it is first switched to the
            // page containing the system; otherwise the system's node might not be among its
            // Nodes.
            if (parentNode != null && parentNode.IsPaged && parentNode.Identity == AFIdentity.Systems)
            {
                if (parentNode.Contains(afObj))
                {
                    parentNode.ShowPageContaining(afObj);
                }
            }

            TreeNodeCollection nodes = null;
            if (parentNode == null)
            {
                nodes = this.Nodes;
            }
            else
            {
                nodes = parentNode.Nodes;
            }

            // Children are checked in order. A Systems node is loaded and searched recursively,
            // and that result is returned even when it is null, so later siblings are not checked.
            for (int i = 0; i < nodes.Count; i++)
            {
                AFTreeNode node = nodes[i] as AFTreeNode;
                if (node != null && node.Identity == AFIdentity.Systems)
                {
                    node.Load();
                    return FindPISystem(afObj, node);
                }
                
                // System nodes are compared by ID through AFHelper.GetID rather than by reference.
                if (node != null && node.Identity == AFIdentity.System && node.AFObject != null && afObj.ID == AFHelper.GetID(node.AFObject))
                {
                    return node;
                }
            }

            return null;
        }

        /// <summary>
        /// Finds a PI system's database list node. With no parent, the system node is resolved
        /// first; if it is not found, the top-level nodes are scanned instead. A Systems parent is
        /// narrowed to the system node, and the method returns null when that fails, while any
        /// other parent is scanned as given. The finders below repeat this three-way resolution,
        /// one container level deeper each time.
        /// </summary>
        internal AFTreeNode FindNodeDatabases(AFDatabases afObj, AFTreeNode parentNode)
        {
            if (parentNode == null)
            {
                parentNode = FindPISystem(afObj.PISystem, parentNode);
                if (parentNode != null)
                {
                    parentNode.Load();
                }
            }
            else if (parentNode != null && parentNode.Identity == AFIdentity.Systems)
            {
                parentNode = FindPISystem(afObj.PISystem, parentNode);
                if (parentNode != null)
                {
                    parentNode.Load();
                }
                else
                {
                    return null;
                }
            }

            TreeNodeCollection nodes = null;
            if (parentNode == null)
            {
                nodes = this.Nodes;
            }
            else
            {
                nodes = parentNode.Nodes;
            }

            for (int i = 0; i < nodes.Count; i++)
            {
                AFTreeNode node = nodes[i] as AFTreeNode;
                if (node != null && node.Identity == AFIdentity.Databases)
                {
                    AFDatabases afinfo = node.AFObject as AFDatabases;
                    // The node's list is compared to afObj with ==, not by database or system ID.
                    if (afObj == afinfo)
                    {
                        return node;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds a database node by ID. The Databases node is resolved first through
        /// FindNodeDatabases when the search starts from nothing or from a System or Systems node.
        /// </summary>
        internal AFTreeNode FindNodeDatabase(AFDatabase afObj, AFTreeNode parentNode)
        {
            if (parentNode == null)
            {
                // From nothing, the system's database list is resolved and loaded. If that fails,
                // the parent stays null and the top-level nodes are scanned.
                parentNode = FindNodeDatabases(afObj.PISystem.Databases, parentNode);
                if (parentNode != null)
                {
                    parentNode.Load();
                }
            }
            else if (parentNode != null)
            {
                if (parentNode.Identity == AFIdentity.System ||
                    parentNode.Identity == AFIdentity.Systems)
                {
                    parentNode = FindNodeDatabases(afObj.PISystem.Databases, parentNode);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            // Paging is applied only when the resolved parent is a paged Databases node that
            // contains the database.
            if (parentNode != null && parentNode.IsPaged && parentNode.Identity == AFIdentity.Databases)
            {
                if (parentNode.Contains(afObj))
                {
                    parentNode.ShowPageContaining(afObj);
                }
            }

            TreeNodeCollection nodes = null;
            if (parentNode == null)
            {
                nodes = this.Nodes;
            }
            else
            {
                nodes = parentNode.Nodes;
            }

            for (int i = 0; i < nodes.Count; i++)
            {
                AFTreeNode node = nodes[i] as AFTreeNode;

                if (node != null)
                {
                    // A Databases child is loaded and searched, and its result is returned
                    // directly. This covers a parent that sits one level above the list.
                    if (node.Identity == AFIdentity.Databases)
                    {
                        node.Load();
                        return FindNodeDatabase(afObj, node);
                    }
                    else if (node.Identity == AFIdentity.Database)
                    {
                        AFDatabase database = node.AFObject as AFDatabase;
                        if (database != null && afObj.ID == database.ID)
                        {
                            return node;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Both public FindNodeAnalyses overloads route here. It resolves the database node and
        /// returns the first Analyses child whose list belongs to a database with the same ID. A
        /// null list, including the null that GetAnalyses returns for a null database, gives null.
        /// </summary>
        private AFTreeNode FindNodeAnalyses(IAFList list, AFTreeNode parentNode)
        {
            if (list == null)
            {
                return null;
            }

            if (parentNode == null)
            {
                parentNode = FindNodeDatabase(list.Database, parentNode);
                if (parentNode != null)
                {
                    parentNode.Load();
                }
            }
            else if (parentNode != null)
            {
                if (parentNode.Identity == AFIdentity.System ||
                    parentNode.Identity == AFIdentity.Systems ||
                    parentNode.Identity == AFIdentity.Databases)
                {
                    parentNode = FindNodeDatabase(list.Database, parentNode);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            TreeNodeCollection nodes = null;
            if (parentNode == null)
            {
                nodes = this.Nodes;
            }
            else
            {
                nodes = parentNode.Nodes;
            }

            for (int i = 0; i < nodes.Count; i++)
            {
                AFTreeNode node = nodes[i] as AFTreeNode;
                if (node != null && node.Identity == AFIdentity.Analyses)
                {
                    IAFList afinfo = node.AFObject as IAFList;
                    // If either side's database is null, that node is skipped rather than matched.
                    if (afinfo != null &&
                        afinfo.Database != null &&
                        list.Database != null)
                    {
                        if (list.Database.ID == afinfo.Database.ID)
                        {
                            return node;
                        }
                    }
                }
            }

            return null;
        }

        internal AFTreeNode FindNodeAnalyses(AFAnalyses afObj, AFTreeNode parentNode)
        {
            return FindNodeAnalyses((IAFList)afObj, parentNode);
        }

        internal AFTreeNode FindNodeAnalyses(AFNamedCollectionList<AFAnalysis> afObj, AFTreeNode parentNode)
        {
            return FindNodeAnalyses((IAFList)afObj, parentNode);
        }

        /// <summary>
        /// Lists every analysis in the database sorted by name, with a null query and int.MaxValue
        /// as the limit. Its callers use the list to reach the Analyses node of that database.
        /// </summary>
        private AFNamedCollectionList<AFAnalysis> GetAnalyses(AFDatabase database)
        {
            if (database == null)
            {
                return null;
            }
            return AFAnalysis.FindAnalyses(database, null, AFSearchField.Name, AFSortField.Name, AFSortOrder.Ascending, int.MaxValue);
        }

        /// <summary>
        /// Finds an analysis node by ID beneath the Analyses node of its database. That Analyses
        /// node is resolved first when the search starts from nothing or from a System, Systems,
        /// Databases or Database node.
        /// </summary>
        internal AFTreeNode FindNodeAnalysis(AFAnalysis afObj, AFTreeNode parentNode)
        {

            if (parentNode == null)
            {
                parentNode = FindNodeAnalyses(GetAnalyses(afObj.Database), parentNode);
                if (parentNode != null)
                {
                    parentNode.Load();
                }
            }
            else if (parentNode != null)
            {
                if (parentNode.Identity == AFIdentity.System ||
                    parentNode.Identity == AFIdentity.Systems ||
                    parentNode.Identity == AFIdentity.Databases ||
                    parentNode.Identity == AFIdentity.Database)
                {
                    parentNode = FindNodeAnalyses(GetAnalyses(afObj.Database), parentNode);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            // Only a paged Analyses parent that contains the analysis is switched to the page
            // holding it.
            if (parentNode != null && parentNode.IsPaged && parentNode.Identity == AFIdentity.Analyses)
            {
                if (parentNode.Contains(afObj))
                {
                    parentNode.ShowPageContaining(afObj);
                }
            }

            TreeNodeCollection nodes = null;
            if (parentNode == null)
            {
                nodes = this.Nodes;
            }
            else
            {
                nodes = parentNode.Nodes;
            }

            for (int i = 0; i < nodes.Count; i++)
            {
                AFTreeNode node = nodes[i] as AFTreeNode;

                if (node != null)
                {

                    // Unlike the database finder, an Analyses child that does not contain the
                    // analysis is passed over, and the scan goes on to the next sibling.
                    if (node.Identity == AFIdentity.Analyses)
                    {
                        AFTreeNode findNode = null;
                        node.Load();
                        if ((findNode = FindNodeAnalysis(afObj, node)) != null)
                        {
                            return findNode;
                        }
                    }
                    else if (node.Identity == AFIdentity.Analysis)
                    {
                        AFAnalysis analysis = node.AFObject as AFAnalysis;
                        if (analysis != null && afObj.ID == analysis.ID)
                        {
                            return node;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the AnalysisTemplates node for afObj's database. The first TemplatesCollection
        /// child met is loaded and searched, and its result is returned directly. AnalysisTemplates
        /// nodes match by database ID.
        /// </summary>
        internal AFTreeNode FindNodeAnalysisTemplates(AFAnalysisTemplates afObj, AFTreeNode parentNode)
        {
            if (parentNode == null)
            {
                parentNode = FindNodeDatabase(afObj.Database, parentNode);
                if (parentNode != null)
                {
                    parentNode.Load();
                }
            }
            else if (parentNode != null)
            {
                if (parentNode.Identity == AFIdentity.System ||
                    parentNode.Identity == AFIdentity.Systems ||
                    parentNode.Identity == AFIdentity.Databases)
                {
                    parentNode = FindNodeDatabase(afObj.Database, parentNode);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            TreeNodeCollection nodes = null;
            if (parentNode == null)
            {
                nodes = this.Nodes;
            }
            else
            {
                nodes = parentNode.Nodes;
            }

            for (int i = 0; i < nodes.Count; i++)
            {
                AFTreeNode node = nodes[i] as AFTreeNode;
                if (node != null)
                {
                    if (node.Identity == AFIdentity.TemplatesCollection)
                    {
                        node.Load();
                        return FindNodeAnalysisTemplates(afObj, node);
                    }
                    else if (node.Identity == AFIdentity.AnalysisTemplates)
                    {
                        AFAnalysisTemplates afinfo = node.AFObject as AFAnalysisTemplates;
                        if (afObj.Database.ID == afinfo.Database.ID)
                        {
                            return node;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds either a single analysis template node or an arranged collection node. afObj is an
        /// AFAnalysisTemplate, or an AFCollection whose template comes through affilter; any other
        /// type returns null.
        /// </summary>
        internal AFTreeNode FindNodeAnalysisTemplate(object afObj, AFTreeNode parentNode, object afcontext, object affilter)
        {
            if (afObj == null)
            {
                return null;
            }

            AFAnalysisTemplate afent = null;
            bool bAffilter = false;
            if (afObj is AFAnalysisTemplate)
            {
                afent = afObj as AFAnalysisTemplate;
            }
            else if (afObj is AFCollection)
            {
                // In collection mode the template comes from the filter, and bAffilter forces the
                // parent to be resolved again even when one was given.
                if (affilter is AFAnalysisTemplate)
                {
                    afent = affilter as AFAnalysisTemplate;
                    bAffilter = true;
                }
            }
            else
            {
                return null;
            }

            if (parentNode == null || bAffilter)
            {
                if (afObj is AFAnalysisTemplate)
                {
                    // A single template starts from the AnalysisTemplates collection node of its
                    // own database.
                    parentNode = FindNodeAnalysisTemplates(afent.Database.AnalysisTemplates, parentNode);
                }
                else if (afObj is System.Collections.IList)
                {
                    // A non-empty list whose identity is Analysis instead starts from the Analyses
                    // node of its first item's database.
                    System.Collections.IList afinfo = afObj as System.Collections.IList;
                    if (afinfo.Count > 0 && AFHelper.GetListIdentity(afinfo) == AFIdentity.Analysis)
                    {
                        AFAnalysis analysis = afinfo[0] as AFAnalysis;
                        if (analysis != null)
                        {
                            parentNode = FindNodeAnalyses(GetAnalyses(analysis.Database), null);
                        }
                    }
                }

                if (parentNode != null)
                {
                    parentNode.Load();
                }
            }
            else if (parentNode != null)
            {
                if (parentNode.Identity == AFIdentity.System ||
                    parentNode.Identity == AFIdentity.Systems ||
                    parentNode.Identity == AFIdentity.Databases ||
                    parentNode.Identity == AFIdentity.Database)
                {
                    parentNode = FindNodeAnalysisTemplates(afent.Database.AnalysisTemplates, parentNode);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                    else
                    {
                        return null;
                    }
                }
            }

            // Page switching applies only to a paged AnalysisTemplates parent that holds afent.
            if (parentNode != null && parentNode.IsPaged)
            {
                if (parentNode.Identity == AFIdentity.AnalysisTemplates && parentNode.Contains(afent))
                {
                    parentNode.ShowPageContaining(afent);
                }
            }

            TreeNodeCollection nodes = null;
            if (parentNode == null)
            {
                nodes = this.Nodes;
            }
            else
            {
                nodes = parentNode.Nodes;
            }

            // Children are tried in order, and each one is checked as a nested AnalysisTemplates
            // node, an arranged collection or a single template.
            for (int i = 0; i < nodes.Count; i++)
            {
                AFTreeNode node = nodes[i] as AFTreeNode;

                if (node != null)
                {

                    // Recursing with afent rather than afObj puts the nested call in
                    // single-template mode, so it does not resolve the parent again.
                    if (node.Identity == AFIdentity.AnalysisTemplates)
                    {
                        AFTreeNode foundNode = null;
                        node.Load();
                        if ((foundNode = FindNodeAnalysisTemplate(afent, node, afcontext, affilter)) != null)
                        {
                            return foundNode;
                        }
                    }
                    else if (node is AFTreeNodeArrangedCollection)
                    {
                        // An arranged collection node matches only when its object, context and
                        // filter are each equal to the arguments under ==.
                        if (node.AFObject == afObj && node.AFContext == afcontext && node.AFFilter == affilter)
                        {
                            return node;
                        }
                    }
                    else if (node.Identity == AFIdentity.AnalysisTemplate)
                    {
                        // Template nodes match by ID, so a different instance of the same template
                        // still finds its node.
                        AFAnalysisTemplate analysis = node.AFObject as AFAnalysisTemplate;
                        if (analysis != null && afent.ID == analysis.ID)
                        {
                            return node;
                        }
                    }
                }
            }

            return null;
        }
    }
}
