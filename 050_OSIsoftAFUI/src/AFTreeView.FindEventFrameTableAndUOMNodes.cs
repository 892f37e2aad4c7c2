/*
 * Locates the tree node that shows a given AF object (an event frame search, an event frame list,
 * an event frame, tables, table connections, units of measure, categories) by walking the tree
 * from a start node or from the root. Each finder checks the children of one level and dispatches
 * on node.Identity. It loads and descends into containers whose PI System or database matches the
 * target, and stops at the first node whose name, ID or reference matches. Several finders first
 * narrow to an enclosing node (a database, a Tables or TableConnections node, a parent event
 * frame) by calling another finder. Paged parents are asked to show the page holding the target,
 * so that its child node exists before the scan.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
using System.Collections;


namespace OSIsoft.AF.UI
{
    /// <summary>
    /// AFTreeView is a WinForms control that is fully AF enabled. It is a tree view that can navigate a hierarchy
    /// of PI Systems, Asset Databases, elements, element templates, etc. It can also be customized to display
    /// just a portion, such as element databases. It is used by the UI Editors.
    /// </summary>
	public partial class AFTreeView : TreeView
	{
        #region Methods
        /// <summary>
        /// Finds the node for an event frame search under parentNode, or under the root when
        /// parentNode is null. Returns null when no child at any level it descends into matches.
        /// </summary>
        internal AFTreeNode FindNodeEventFrameSearch(AFEventFrameSearch afObj, AFTreeNode parentNode)
        {
            TreeNodeCollection nodes = null;

            // A null parent means the scan starts at the control's top-level nodes.
            if (parentNode == null)
                nodes = this.Nodes;
            else
                nodes = parentNode.Nodes;

            for (int i = 0; i < nodes.Count; ++i)
            {
                AFTreeNode node = nodes[i] as AFTreeNode;
                if (node == null)
                    continue;

                // Systems and Databases are grouping nodes, so the search loads the node and moves
                // into it. It returns that result at once, so siblings after such a node are never
                // examined even when nothing is found inside.
                if (node.Identity == AFIdentity.Systems || node.Identity == AFIdentity.Databases)
                {
                    node.Load();
                    // the return value here would be the same as searching all children at this level,
                    // but this avoids the rest of the if conditions, so it is more efficient
                    return this.FindNodeEventFrameSearch(afObj, node);
                }

                // Only the database that owns the search is entered; databases with other IDs are
                // skipped and the loop moves on to the next sibling.
                if (node.Identity == AFIdentity.Database)
                {
                    AFDatabase afObjDatabase = node.AFObject as AFDatabase;
                    AFDatabase afDatabase = afObj.Database;

                    if (afObjDatabase != null && afDatabase != null && afObjDatabase.ID == afDatabase.ID)
                    {
                        node.Load();

                        return this.FindNodeEventFrameSearch(afObj, node);
                    }
                }
                else if (node.Identity == AFIdentity.PlugIns)
                {
                    // A PlugIns node is loaded and searched without any check, and its result is
                    // returned directly, ending the scan of this level.
                    node.Load();

                    return this.FindNodeEventFrameSearch(afObj, node);
                }
                else if (node.Identity == AFIdentity.EventFrameSearch)
                {
                    // Searches are compared by name: after a refresh the node holds another
                    // instance of the same search.
                    if (afObj != null && ((AFEventFrameSearch)node.AFObject).Name == afObj.Name)
                        return node;
                }
                else if (node.Identity == AFIdentity.System)
                {
                    // if the pisystem for the AFObject we're looking for is valid
                    // and is the same as this node's pisystem...
                    PISystem nodeP = node.AFObject as PISystem;            // The PISystem represented by this node
                    PISystem afObjP = afObj.PISystem;                  // The PISystem that the AFObject belongs to

                    // note pisystems don't usually respond to .equals in C#, so comparing guids
                    if (nodeP != null && afObjP != null && nodeP.ID == afObjP.ID)
                    {
                        // Load creates the child nodes before the recursive call reads
                        // parentNode.Nodes; without it an unexpanded system would look empty.
                        node.Load();
                        return this.FindNodeEventFrameSearch(afObj, node);
                    }
                }
            }

            // Reached when no child at this level matched and no branch above returned.
            return null;
        }

        /// <summary>
        /// Finds the PlugIn node whose AFObject is the given event frame list. With a null parent
        /// it tries the subtree of the selected node first and then the whole tree. It loads and
        /// enters only the system and database that own the list, plus the Analysis,
        /// PlugInsAnalysisRule, ElementTemplates and ReferenceTypes containers.
        /// </summary>
        internal AFTreeNode FindNodeEventFrames(AFNamedCollectionList<AFEventFrame> afObj, AFTreeNode parentNode)
        {
            TreeNodeCollection nodes = null;

            if (parentNode == null)
            {
                // The selected node is searched first, so a match near the user's current position
                // wins over one found from the root.
                AFTreeNode theNode = this.SelectedNode as AFTreeNode;
                AFTreeNode foundNode = null;

                if (theNode != null)
                {
                    foundNode = this.FindNodeEventFrames(afObj, theNode);
                }

                if (foundNode != null)
                    return foundNode;

                // The root is scanned only after the selected subtree gave nothing, which also
                // covers the case of no selection.
                nodes = this.Nodes;
            }
            else
                nodes = parentNode.Nodes;

            for (int i = 0; i < nodes.Count; ++i)
            {
                AFTreeNode node = nodes[i] as AFTreeNode;
                if (node == null)
                    continue;

                // Grouping nodes are loaded and entered, and their result is returned directly
                // without looking at later siblings.
                if (node.Identity == AFIdentity.Systems || node.Identity == AFIdentity.Databases)
                {
                    node.Load();
                    return this.FindNodeEventFrames(afObj, node);
                }

                if (node.Identity == AFIdentity.Database)
                {
                    // The list is viewed through IAFList to read its Database. An invalid list, or
                    // one with no database, never matches a database node, so that branch does
                    // nothing for it.
                    IAFList afList = afObj;
                    if (AFValid(afList) && afList.Database != null)
                    {
                        AFDatabase afObjDatabase = node.AFObject as AFDatabase;
                        AFDatabase afDatabase = afList.Database;

                        if (afObjDatabase != null && afDatabase != null && afObjDatabase.ID == afDatabase.ID)
                        {
                            AFTreeNode foundNode = null;
                            node.Load();
                            // Unlike the grouping branch, a failed search inside a matching
                            // database lets the loop go on to the next sibling.
                            if ((foundNode = this.FindNodeEventFrames(afObj, node)) != null)
                                return foundNode;
                        }
                    }
                }
                else
                    if (node.Identity == AFIdentity.Analysis || node.Identity == AFIdentity.PlugInsAnalysisRule ||
                        node.Identity == AFIdentity.ElementTemplates || node.Identity == AFIdentity.ReferenceTypes)
                {
                    // These containers are loaded and searched in turn; the first non-null result
                    // is returned, otherwise the loop continues.
                    AFTreeNode foundNode = null;
                    node.Load();
                    if ((foundNode = this.FindNodeEventFrames(afObj, node)) != null)
                        return foundNode;
                }
                else
                    if (node.Identity == AFIdentity.PlugIns)
                {
                    AFTreeNode foundNode = null;
                    // A PlugIns node is entered only when it is already loaded; this method never
                    // loads it, so unexpanded plug-in branches are skipped.
                    if (node.IsLoaded)
                    {
                        if ((foundNode = this.FindNodeEventFrames(afObj, node)) != null)
                            return foundNode;
                    }
                }
                else
                    if (node.Identity == AFIdentity.PlugIn)
                {

                    // A PlugIn node is loaded here only when its context is the ElementTemplates
                    // identity; any other unloaded PlugIn node stays unloaded and cannot match.
                    if (!node.IsLoaded && AFHelper.GetIdentity(node.AFContext) == AFIdentity.ElementTemplates)
                        node.Load();

                    if (node.IsLoaded)
                    {
                        AFNamedCollectionList<AFEventFrame> efs = node.AFObject as AFNamedCollectionList<AFEventFrame>;

                        // The match compares the node's list with the searched list using ==, not
                        // an ID, so it depends on the node holding the same list that the caller
                        // passes.
                        if (afObj == efs)
                            return node;
                    }
                }
                else
                    if (node.Identity == AFIdentity.System)
                {
                    // note pisystems don't usually respond to .equals in C#, so comparing guids via the .ID property
                    PISystem nodeP = node.AFObject as PISystem;                           // The PISystem represented by this node
                    PISystem afObjP = afObj.PISystem;										// The PISystem that the AFObject belongs to

                    // PI Systems are matched by ID; only the owning system is loaded and entered,
                    // and its result ends the scan.
                    if (nodeP != null && afObjP != null && nodeP.ID == afObjP.ID)
                    {
                        node.Load();
                        return this.FindNodeEventFrames(afObj, node);
                    }
                }
            }
            // Null when no node at this level or below it matched.
            return null;
        }
        /// <summary>
        /// Searches the whole subtree, not just the first level, by passing false for
        /// bFirstLevelOnly.
        /// </summary>
        internal AFTreeNode FindNodeEventFrame(AFEventFrame afObj, AFTreeNode parentNode, bool bParentFound)
        {
            return FindNodeEventFrame(afObj, parentNode, bParentFound, false);
        }

        /// <summary>
        /// Finds the node for an event frame. Unless bParentFound or bFirstLevelOnly is set, it
        /// first finds the node of the frame's parent and searches only below it. With
        /// bFirstLevelOnly it compares IDs among the direct children only and never descends. A
        /// paged parentNode that holds the frame is switched to the page with it before its
        /// children are read.
        /// </summary>
        internal AFTreeNode FindNodeEventFrame(AFEventFrame afObj, AFTreeNode parentNode, bool bParentFound, bool bFirstLevelOnly)
        {
            // The parent-first step runs only for a full search that has not yet reached the
            // parent's node; bParentFound stops it from repeating at the next level.
            if (!bParentFound && !bFirstLevelOnly)
            {
                // try the parent first
                AFEventFrame parentEF = afObj.Parent;
                if (parentEF != null)
                {
                    // This call recurses up the chain of parents. For frames A, B and C, where C's
                    // parent is B and B's parent is A, the search for C calls the search for B,
                    // which calls the search for A. A has no parent, so A's node is found by a
                    // plain scan. B is then searched under A's loaded node, and C under B's.
                    AFTreeNode node1 = this.FindNodeEventFrame(parentEF, parentNode, bParentFound, false);
                    if (node1 != null)
                    {
                        node1.Load();
                        // Passing true skips the parent step for this call, so the search looks
                        // among the parent node's children. If the parent node was not found, the
                        // code falls through to a normal scan from parentNode.
                        return this.FindNodeEventFrame(afObj, node1, true);
                    }
                }
            }

            // is this ef in the page?
            if (parentNode != null && parentNode.IsPaged && parentNode.Contains(afObj) && !bFirstLevelOnly)
                parentNode.ShowPageContaining(afObj);

            // Paging is handled before the children are read, so when the frame sits on another
            // page its node is already in parentNode.Nodes for the loop below.
            TreeNodeCollection nodes = null;
            if (parentNode == null)
            {
                // With no start node, the selected node's subtree is tried first. It is passed
                // with bParentFound false, so the parent step runs again under that node.
                AFTreeNode theNode = this.SelectedNode as AFTreeNode;
                AFTreeNode foundNode = null;

                if (theNode != null)
                {
                    foundNode = this.FindNodeEventFrame(afObj, theNode, false);
                }

                if (foundNode != null)
                    return foundNode;

                nodes = this.Nodes;
            }
            else
                nodes = parentNode.Nodes;

            for (int i = 0; i < nodes.Count; ++i)
            {
                AFTreeNode node = nodes[i] as AFTreeNode;
                if (node == null)
                    continue;

                // In first-level mode any node with an AFObject counts, whatever its Identity, and
                // nothing is loaded or entered.
                if (bFirstLevelOnly)
                {
                    // AFHelper.GetID reads the ID of the node's object so that it can be compared
                    // with the frame's ID.
                    if (node.AFObject != null && afObj.ID == AFHelper.GetID(node.AFObject))
                        return node;
                }
                else
                {
                    // Every recursive call in this loop passes bParentFound false, so the
                    // parent-first step is tried again within each subtree that is entered.
                    if (node.Identity == AFIdentity.Systems || node.Identity == AFIdentity.Databases)
                    {
                        node.Load();
                        return this.FindNodeEventFrame(afObj, node, false);
                    }

                    // Only the frame's own database is loaded and entered; a miss inside it lets
                    // the loop try later siblings.
                    if (node.Identity == AFIdentity.Database)
                    {
                        AFDatabase afObjDatabase = node.AFObject as AFDatabase;
                        AFDatabase afDatabase = afObj.Database;

                        if (afObjDatabase != null && afDatabase != null && afObjDatabase.ID == afDatabase.ID)
                        {
                            AFTreeNode foundNode = null;
                            node.Load();
                            if ((foundNode = this.FindNodeEventFrame(afObj, node, false)) != null)
                                return foundNode;
                        }
                    }
                    else
                        if (node.Identity == AFIdentity.Analysis || node.Identity == AFIdentity.PlugInsAnalysisRule ||
                            node.Identity == AFIdentity.ElementTemplates || node.Identity == AFIdentity.Notifications ||
                        node.Identity == AFIdentity.ReferenceTypes)
                    {
                        // Analysis, rule, template, notification and reference-type containers are
                        // always loaded and searched; the first hit is returned.
                        AFTreeNode foundNode = null;
                        node.Load();
                        if ((foundNode = this.FindNodeEventFrame(afObj, node, false)) != null)
                            return foundNode;
                    }
                    else
                        if (node.Identity == AFIdentity.PlugIns || node.Identity == AFIdentity.Notification)
                    {
                        // PlugIns and Notification nodes are searched only when they are already
                        // loaded; this branch never loads them.
                        AFTreeNode foundNode = null;
                        if (node.IsLoaded)
                        {
                            if ((foundNode = this.FindNodeEventFrame(afObj, node, false)) != null)
                                return foundNode;
                        }
                    }
                    else
                        if (node.Identity == AFIdentity.PlugIn)
                    {
                        AFTreeNode foundNode = null;

                        // Same loading rule as in FindNodeEventFrames: only a PlugIn whose context
                        // identity is ElementTemplates is loaded here.
                        if (!node.IsLoaded && AFHelper.GetIdentity(node.AFContext) == AFIdentity.ElementTemplates)
                            node.Load();

                        if (node.IsLoaded)
                        {
                            if ((foundNode = this.FindNodeEventFrame(afObj, node, false)) != null)
                                return foundNode;
                        }
                    }
                    else
                            if (node.Identity == AFIdentity.EventFrame)
                    {
                        AFEventFrame theEF = node.AFObject as AFEventFrame;

                        // Event frame nodes match by ID. The afObj null check guards only this
                        // branch, because the parent step and the database branch read afObj
                        // before it.
                        if (afObj != null && theEF != null && afObj.ID == theEF.ID)
                            return node;
                    }
                    else
                                if (node.Identity == AFIdentity.NamedCollectionList)
                    {
                        // A collection node is entered only when it is a valid list of event
                        // frames. It is not loaded first, so only children that already exist are
                        // searched.
                        IAFList pList = node.AFObject as IAFList;

                        if (AFValid(pList) && pList.ItemIdentity == AFIdentity.EventFrame)
                        {
                            AFTreeNode foundNode = null;
                            if ((foundNode = this.FindNodeEventFrame(afObj, node, false)) != null)
                                return foundNode;
                        }
                    }
                    else
                                    if (node.Identity == AFIdentity.System)
                    {
                        // note pisystems don't usually respond to .equals in C#, so comparing guids via the .ID property
                        PISystem pisysNode = node.AFObject as PISystem;                           // The PISystem represented by this node
                        PISystem pisysAfObj = afObj.PISystem;										// The PISystem that the AFObject belongs to

                        // The owning PI System is loaded and entered, and its result ends the scan
                        // whether or not it found the frame.
                        if (pisysNode != null && pisysAfObj != null && pisysNode.ID == pisysAfObj.ID)
                        {
                            node.Load();
                            return this.FindNodeEventFrame(afObj, node, false);
                        }
                    }
                }
            }
            // Null when the frame is not at this level or in any subtree entered from it.
            return null;
        }
        /// <summary>
        /// Finds the Tables node of afObj's database. It first narrows to the database node through
        /// FindNodeDatabase, then returns the direct child whose Identity is Tables and whose
        /// database ID matches.
        /// </summary>
        internal AFTreeNode FindNodeTables(AFTables afObj, AFTreeNode parentNode)
        {
            if (parentNode == null)
            {
                // From the root, the database node is located and loaded first. If it is not
                // found, parentNode stays null and the root's own children are scanned instead.
                parentNode = this.FindNodeDatabase(afObj.Database, parentNode);
                if (parentNode != null)
                {
                    parentNode.Load();
                }
            }

            else if (parentNode != null)
            {
                // A start node above database level is replaced by the matching database node.
                // Here a miss returns null at once instead of scanning the start node's children.
                if (parentNode.Identity == AFIdentity.Systems || parentNode.Identity == AFIdentity.System || parentNode.Identity == AFIdentity.Databases)
                {
                    parentNode = this.FindNodeDatabase(afObj.Database, parentNode);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                    else
                        return null;
                }
            }
            // A start node of any other identity, such as a Database node, is scanned directly
            // without narrowing.
            TreeNodeCollection nodes = null;
            if (parentNode == null)
                nodes = this.Nodes;
            else
                nodes = parentNode.Nodes;

            for (int i = 0; i < nodes.Count; ++i)
            {
                AFTreeNode node = nodes[i] as AFTreeNode;
                if (node == null)
                    continue;

                if (node.Identity == AFIdentity.Tables)
                {
                    AFTables Tables = node.AFObject as AFTables;

                    // Tables nodes are matched by database ID, so a Tables node from another
                    // database at this level is skipped.
                    if (afObj.Database.ID == Tables.Database.ID)
                    {
                        return node;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the node of one table. It narrows the start node to the database's Tables node
        /// through FindNodeTables, and a paged Tables node is switched to the page with the table.
        /// The table is then matched by ID among the children, entering any Tables node found on
        /// the way.
        /// </summary>
        internal AFTreeNode FindNodeTable(AFTable afObj, AFTreeNode parentNode)
        {
            if (parentNode == null)
            {
                // With no start node, the Tables node is found from the root and loaded so that
                // its table children exist.
                parentNode = this.FindNodeTables(afObj.Database.Tables, parentNode);
                if (parentNode != null)
                {
                    parentNode.Load();
                }
            }

            else if (parentNode != null)
            {
                // Starts at or above database level are narrowed to the Tables node; if none is
                // found the method returns null without scanning.
                if (parentNode.Identity == AFIdentity.Systems || parentNode.Identity == AFIdentity.System || parentNode.Identity == AFIdentity.Databases || parentNode.Identity == AFIdentity.Database)
                {
                    parentNode = this.FindNodeTables(afObj.Database.Tables, parentNode);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                    else
                        return null;
                }
            }
            // is this found object in the page?
            if (parentNode != null && parentNode.IsPaged && (parentNode.Identity == AFIdentity.Tables) && parentNode.Contains(afObj))
                parentNode.ShowPageContaining(afObj);

            TreeNodeCollection nodes = null;
            if (parentNode == null)
                nodes = this.Nodes;
            else
                nodes = parentNode.Nodes;

            for (int i = 0; i < nodes.Count; ++i)
            {
                AFTreeNode node = nodes[i] as AFTreeNode;
                if (node == null)
                    continue;

                // A Tables child is loaded and searched recursively. Because the method is called
                // with that node, the narrowing step is skipped and only its paging and children
                // are used.
                if (node.Identity == AFIdentity.Tables)
                {
                    AFTreeNode foundNode = null;
                    node.Load();
                    if ((foundNode = this.FindNodeTable(afObj, node)) != null)
                        return foundNode;
                }
                else if (node.Identity == AFIdentity.Table)
                {
                    AFTable Trans = node.AFObject as AFTable;

                    // Tables match by ID, so another instance of the same table still matches.
                    if (afObj != null && Trans != null && afObj.ID == Trans.ID)
                        return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the TableConnections node of afObj's database, using the same narrowing to the
        /// database node as FindNodeTables and the same database ID match.
        /// </summary>
        internal AFTreeNode FindNodeTableConnections(AFTableConnections afObj, AFTreeNode parentNode)
        {
            if (parentNode == null)
            {
                // A null start node leads to a lookup of the database node from the root; if it is
                // missing, the root children are scanned.
                parentNode = this.FindNodeDatabase(afObj.Database, parentNode);
                if (parentNode != null)
                {
                    parentNode.Load();
                }
            }

            else if (parentNode != null)
            {
                // Starts above database level are replaced by the database node, or the method
                // returns null when that node cannot be found.
                if (parentNode.Identity == AFIdentity.Systems || parentNode.Identity == AFIdentity.System || parentNode.Identity == AFIdentity.Databases)
                {
                    parentNode = this.FindNodeDatabase(afObj.Database, parentNode);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                    else
                        return null;
                }
            }
            TreeNodeCollection nodes = null;
            if (parentNode == null)
                nodes = this.Nodes;
            else
                nodes = parentNode.Nodes;

            for (int i = 0; i < nodes.Count; ++i)
            {
                AFTreeNode node = nodes[i] as AFTreeNode;
                if (node == null)
                    continue;

                if (node.Identity == AFIdentity.TableConnections)
                {
                    AFTableConnections Tables = node.AFObject as AFTableConnections;

                    // Only a TableConnections node of the same database is returned.
                    if (afObj.Database.ID == Tables.Database.ID)
                    {
                        return node;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the node of one table connection. It narrows to the TableConnections node, pages
        /// it to the connection, then matches connection nodes by ID among the children.
        /// </summary>
        internal AFTreeNode FindNodeTableConnection(AFTableConnection afObj, AFTreeNode parentNode)
        {
            if (parentNode == null)
            {
                // With no start node, the TableConnections node is located from the root and
                // loaded before its children are scanned.
                parentNode = this.FindNodeTableConnections(afObj.Database.TableConnections, parentNode);
                if (parentNode != null)
                {
                    parentNode.Load();
                }
            }

            else if (parentNode != null)
            {
                // A start at or above database level is narrowed to the TableConnections node,
                // returning null if that node is missing.
                if (parentNode.Identity == AFIdentity.Systems || parentNode.Identity == AFIdentity.System || parentNode.Identity == AFIdentity.Databases || 
                    parentNode.Identity == AFIdentity.Database)
                {
                    parentNode = this.FindNodeTableConnections(afObj.Database.TableConnections, parentNode);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                    else
                        return null;
                }
            }
            // is this found object in the page?
            if (parentNode != null && parentNode.IsPaged && (parentNode.Identity == AFIdentity.TableConnections) && parentNode.Contains(afObj))
                parentNode.ShowPageContaining(afObj);

            TreeNodeCollection nodes = null;
            if (parentNode == null)
                nodes = this.Nodes;
            else
                nodes = parentNode.Nodes;

            for (int i = 0; i < nodes.Count; ++i)
            {
                AFTreeNode node = nodes[i] as AFTreeNode;
                if (node == null)
                    continue;

                if (node.Identity == AFIdentity.TableConnections)
                {
                    // A TableConnections child is loaded and searched; a miss lets the loop
                    // continue with later siblings.
                    AFTreeNode foundNode = null;
                    node.Load();
                    if ((foundNode = this.FindNodeTableConnection(afObj, node)) != null)
                        return foundNode;
                }
                else if (node.Identity == AFIdentity.TableConnection)
                {
                    AFTableConnection Trans = node.AFObject as AFTableConnection;

                    // Connections match by ID.
                    if (afObj != null && Trans != null && afObj.ID == Trans.ID)
                        return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the UOMClasses node for a unit-of-measure class collection by walking the owning
        /// PI System and its UOM database.
        /// </summary>
        internal AFTreeNode FindNodeUOMClasses(UOMClasses afObj, AFTreeNode parentNode)
        {
            TreeNodeCollection nodes = null;

            if (parentNode == null)
                nodes = this.Nodes;
            else
                nodes = parentNode.Nodes;

            for (int i = 0; i < nodes.Count; ++i)
            {
                AFTreeNode node = nodes[i] as AFTreeNode;
                if (node == null)
                    continue;

                // The Systems grouping node is loaded and entered, and its result ends the scan of
                // this level.
                if (node.Identity == AFIdentity.Systems)
                {
                    node.Load();
                    return this.FindNodeUOMClasses(afObj, node);
                }

                // Only the UOM database with the collection's database ID is loaded and searched;
                // a miss lets the loop continue.
                if (node.Identity == AFIdentity.UOMDatabase)
                {
                    UOMDatabase nodeDatabase = node.AFObject as UOMDatabase;
                    UOMDatabase afDatabase = afObj.Database;

                    if (nodeDatabase != null && afDatabase != null && nodeDatabase.ID == afDatabase.ID)
                    {
                        AFTreeNode foundNode = null;

                        node.Load();

                        if ((foundNode = this.FindNodeUOMClasses(afObj, node)) != null)
                            return foundNode;
                    }
                }
                else if (node.Identity == AFIdentity.UOMClasses)
                {
                    UOMClasses Classes = node.AFObject as UOMClasses;
                    // The collection is matched by reference, so the node must hold the same
                    // instance as afObj; an equal collection held in another object will not
                    // match.
                    if (object.ReferenceEquals(afObj, Classes))
                        return node;
                }
                else if (node.Identity == AFIdentity.System)
                {
                    // note pisystems don't usually respond to .equals in C#, so comparing guids via the .ID property
                    PISystem nodePISystem = node.AFObject as PISystem;                           // The PISystem represented by this node
                    PISystem afPISystem = afObj.PISystem;										// The PISystem that the AFObject belongs to

                    // The owning PI System is matched by ID, loaded and entered, and its result is
                    // returned directly.
                    if (nodePISystem != null && afPISystem != null && nodePISystem.ID == afPISystem.ID)
                    {
                        node.Load();
                        return this.FindNodeUOMClasses(afObj, node);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the node of one UOM class, matched by ID. A paged UOMClasses start node is first
        /// switched to the page that holds the class. Systems, the owning UOM database and the
        /// UOMClasses container are loaded and entered on the way down.
        /// </summary>
        internal AFTreeNode FindNodeUOMClass(UOMClass afObj, AFTreeNode parentNode)
        {
            // is this found object in the page?
            if (parentNode != null && parentNode.IsPaged && (parentNode.Identity == AFIdentity.UOMClasses) && parentNode.Contains(afObj))
                parentNode.ShowPageContaining(afObj);

            TreeNodeCollection nodes = null;
            if (parentNode == null)
                nodes = this.Nodes;
            else
                nodes = parentNode.Nodes;

            // The scan covers the root when parentNode is null, otherwise the children of
            // parentNode.
            for (int i = 0; i < nodes.Count; ++i)
            {
                AFTreeNode node = nodes[i] as AFTreeNode;
                if (node == null)
                    continue;

                if (node.Identity == AFIdentity.Systems)
                {
                    node.Load();
                    return this.FindNodeUOMClass(afObj, node);
                }

                if (node.Identity == AFIdentity.UOMDatabase)
                {
                    UOMDatabase nodeDatabase = node.AFObject as UOMDatabase;
                    UOMDatabase afDatabase = afObj.Database;

                    if (nodeDatabase != null && afDatabase != null && nodeDatabase.ID == afDatabase.ID)
                    {
                        AFTreeNode foundNode = null;
                        node.Load();
                        if ((foundNode = this.FindNodeUOMClass(afObj, node)) != null)
                            return foundNode;
                    }
                }
                else if (node.Identity == AFIdentity.UOMClasses)
                {
                    // The first UOMClasses node met is loaded and entered, and its result is
                    // returned without checking later siblings. The paging step at the top of the
                    // recursive call uses this node as the parent.
                    node.Load();
                    return this.FindNodeUOMClass(afObj, node);
                }
                else if (node.Identity == AFIdentity.UOMClass)
                {
                    UOMClass Class = node.AFObject as UOMClass;
                    // Classes match by ID rather than by reference.
                    if (afObj != null && Class != null && afObj.ID == Class.ID)
                        return node;
                }
                else if (node.Identity == AFIdentity.System)
                {
                    // note pisystems don't usually respond to .equals in C#, so comparing guids via the .ID property
                    PISystem nodePISystem = node.AFObject as PISystem;                           // The PISystem represented by this node
                    PISystem afPISystem = afObj.PISystem;										// The PISystem that the AFObject belongs to

                    // The PI System is matched by ID before it is loaded and entered.
                    if (nodePISystem != null && afPISystem != null && nodePISystem.ID == afPISystem.ID)
                    {
                        node.Load();
                        return this.FindNodeUOMClass(afObj, node);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the UOMs node for a unit collection by walking from the PI System to the owning
        /// UOM database.
        /// </summary>
        internal AFTreeNode FindNodeUOMs(UOMs afObj, AFTreeNode parentNode)
        {
            TreeNodeCollection nodes = null;

            if (parentNode == null)
                nodes = this.Nodes;
            else
                nodes = parentNode.Nodes;

            for (int i = 0; i < nodes.Count; ++i)
            {
                AFTreeNode node = nodes[i] as AFTreeNode;
                if (node == null)
                    continue;

                if (node.Identity == AFIdentity.Systems)
                {
                    node.Load();
                    return this.FindNodeUOMs(afObj, node);
                }

                // Only the collection's own UOM database is loaded and entered; a miss there lets
                // later siblings be tried.
                if (node.Identity == AFIdentity.UOMDatabase)
                {
                    UOMDatabase nodeDatabase = node.AFObject as UOMDatabase;
                    UOMDatabase afDatabase = afObj.Database;

                    if (nodeDatabase != null && afDatabase != null && nodeDatabase.ID == afDatabase.ID)
                    {
                        AFTreeNode foundNode = null;
                        node.Load();
                        if ((foundNode = this.FindNodeUOMs(afObj, node)) != null)
                            return foundNode;
                    }
                }
                else if (node.Identity == AFIdentity.UOMs)
                {
                    UOMs UOMs = node.AFObject as UOMs;
                    // Reference equality: only the very UOMs instance that the node holds is
                    // accepted.
                    if (object.ReferenceEquals(afObj, UOMs))
                        return node;
                }
                else if (node.Identity == AFIdentity.System)
                {
                    // note pisystems don't usually respond to .equals in C#, so comparing guids via the .ID property
                    PISystem nodePISystem = node.AFObject as PISystem;   // The PISystem represented by this node
                    PISystem afPISystem = afObj.PISystem;               // The PISystem that the AFObject belongs to

                    // A matching PI System is loaded and entered, and its result ends this level's
                    // scan.
                    if (nodePISystem != null && afPISystem != null && nodePISystem.ID == afPISystem.ID)
                    {
                        node.Load();
                        return this.FindNodeUOMs(afObj, node);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the node of one unit of measure, matched by ID. A paged UOMs start node is
        /// switched to the page that holds the unit before its children are read.
        /// </summary>
        internal AFTreeNode FindNodeUOM(UOM afObj, AFTreeNode parentNode)
        {
            // is this found object in the page?
            if (parentNode != null && parentNode.IsPaged && (parentNode.Identity == AFIdentity.UOMs) && parentNode.Contains(afObj))
                parentNode.ShowPageContaining(afObj);

            TreeNodeCollection nodes = null;
            if (parentNode == null)
                nodes = this.Nodes;
            else
                nodes = parentNode.Nodes;

            for (int i = 0; i < nodes.Count; ++i)
            {
                AFTreeNode node = nodes[i] as AFTreeNode;
                if (node == null)
                    continue;

                if (node.Identity == AFIdentity.Systems)
                {
                    node.Load();
                    return this.FindNodeUOM(afObj, node);
                }

                // The UOM database that owns the unit is loaded and searched; other databases are
                // skipped.
                if (node.Identity == AFIdentity.UOMDatabase)
                {
                    UOMDatabase nodeDatabase = node.AFObject as UOMDatabase;
                    UOMDatabase afDatabase = afObj.Database;

                    if (nodeDatabase != null && afDatabase != null && nodeDatabase.ID == afDatabase.ID)
                    {
                        AFTreeNode foundNode = null;
                        node.Load();
                        if ((foundNode = this.FindNodeUOM(afObj, node)) != null)
                            return foundNode;
                    }
                }
                else if (node.Identity == AFIdentity.UOMs)
                {
                    // The first UOMs node is loaded and entered, so its paging step can show the
                    // page with the unit. Its result is returned without checking later siblings.
                    node.Load();
                    return this.FindNodeUOM(afObj, node);
                }
                else if (node.Identity == AFIdentity.UOM)
                {
                    UOM UOM = node.AFObject as UOM;
                    // Units match by ID.
                    if (afObj != null && UOM != null && afObj.ID == UOM.ID)
                        return node;
                }
                else if (node.Identity == AFIdentity.System)
                {
                    // note pisystems don't usually respond to .equals in C#, so comparing guids via the .ID property
                    PISystem nodePISystem = node.AFObject as PISystem;   // The PISystem represented by this node
                    PISystem afPISystem = afObj.PISystem;               // The PISystem that the AFObject belongs to

                    // Only the owning PI System is loaded and entered.
                    if (nodePISystem != null && afPISystem != null && nodePISystem.ID == afPISystem.ID)
                    {
                        node.Load();
                        return this.FindNodeUOM(afObj, node);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the categories collection node under afObj's database. Any CategoriesCollection
        /// child of the chosen node matches; the collection itself is not compared.
        /// </summary>
        internal AFTreeNode FindNodeCategoriesCollection(AFCategoriesCollection afObj, AFTreeNode parentNode)
        {
            if (parentNode == null)
            {
                // From the root the database node is found and loaded first. When it is missing,
                // the root children themselves are checked.
                parentNode = this.FindNodeDatabase(afObj.Database, parentNode);
                if (parentNode != null)
                {
                    parentNode.Load();
                }
            }

            else if (parentNode != null)
            {
                // Starts above database level are narrowed to the database node, and a missing
                // database returns null.
                if (parentNode.Identity == AFIdentity.Systems || parentNode.Identity == AFIdentity.System || parentNode.Identity == AFIdentity.Databases)
                {
                    parentNode = this.FindNodeDatabase(afObj.Database, parentNode);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                    else
                        return null;
                }
            }
            TreeNodeCollection nodes = null;
            if (parentNode == null)
                nodes = this.Nodes;
            else
                nodes = parentNode.Nodes;

            for (int i = 0; i < nodes.Count; ++i)
            {
                AFTreeNode node = nodes[i] as AFTreeNode;
                if (node == null)
                    continue;

                if (node.Identity == AFIdentity.CategoriesCollection)
                {
                    // The first CategoriesCollection node at this level is returned.
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the arranged-collection node that shows a given list with the same context and
        /// filter. Only objects whose identity is NamedCollectionList are handled; any other
        /// object, a null object or any exception gives null.
        /// </summary>
        internal AFTreeNode FindNodeCategory(Object afobject, AFTreeNode parentNode, object afcontext, object affilter, bool bFirstLevelOnly)
        {
            // Every exception in the search is caught and discarded, so a failure anywhere below
            // looks the same to callers as not found.
            try
            {
                if (afobject == null)
                    return null;

                // Anything that is not a named collection list skips the whole search and reaches
                // the final return null.
                if (AFHelper.GetIdentity(afobject) == AFIdentity.NamedCollectionList)
                {
                    AFIdentity listIdentity = AFHelper.GetListIdentity(afobject as IList);

                    // With no start node, the first item of the list gives the database, and the
                    // database's collection node of the same item kind becomes the start node. An
                    // empty list, or one whose item kind has no branch here, such as event frames
                    // or transfers, leaves parentNode null, so the root is scanned.
                    if (parentNode == null)
                    {
                        if (listIdentity == AFIdentity.Analysis)
                        {
                            AFNamedCollectionList<AFAnalysis> thelist = afobject as AFNamedCollectionList<AFAnalysis>;
                            if (thelist != null && thelist.Count > 0)
                            {
                                // Analyses are obtained through GetAnalyses for the first item's
                                // database, not through a Database property as the other kinds
                                // are.
                                AFNamedCollectionList<AFAnalysis> theanalyses = GetAnalyses(thelist[0].Database);
                                parentNode = this.FindNodeAnalyses(theanalyses, null);
                                if (parentNode != null)
                                    parentNode.Load();
                            }
                        }
                        else
                            if (listIdentity == AFIdentity.Element)
                        {
                            AFNamedCollectionList<AFElement> thelist = afobject as AFNamedCollectionList<AFElement>;
                            if (thelist != null && thelist.Count > 0)
                            {
                                AFElements theelements = thelist[0].Database.Elements;
                                parentNode = this.FindNodeElements(theelements, null);
                                if (parentNode != null)
                                    parentNode.Load();
                            }
                        }
                        else
                                if (listIdentity == AFIdentity.ElementTemplate)
                        {
                            AFNamedCollectionList<AFElementTemplate> thelist = afobject as AFNamedCollectionList<AFElementTemplate>;
                            if (thelist != null && thelist.Count > 0)
                            {
                                AFElementTemplates theelementtemplates = thelist[0].Database.ElementTemplates;
                                // Element templates are the only kind whose collection lookup also
                                // receives the filter.
                                parentNode = this.FindNodeElementTemplates(theelementtemplates, null, affilter);
                                if (parentNode != null)
                                    parentNode.Load();
                            }
                        }
                        else
                                    if (listIdentity == AFIdentity.AnalysisTemplate)
                        {
                            AFNamedCollectionList<AFAnalysisTemplate> thelist = afobject as AFNamedCollectionList<AFAnalysisTemplate>;
                            if (thelist != null && thelist.Count > 0)
                            {
                                AFAnalysisTemplates theanalysistemplates = thelist[0].Database.AnalysisTemplates;
                                parentNode = this.FindNodeAnalysisTemplates(theanalysistemplates, null);
                                if (parentNode != null)
                                    parentNode.Load();
                            }
                        }
                        else
                                        if (listIdentity == AFIdentity.ReferenceType)
                        {
                            AFNamedCollectionList<AFReferenceType> thelist = afobject as AFNamedCollectionList<AFReferenceType>;
                            if (thelist != null && thelist.Count > 0)
                            {
                                AFReferenceTypes thereferencetypes = thelist[0].Database.ReferenceTypes;
                                parentNode = this.FindNodeReferenceTypes(thereferencetypes, null);
                                if (parentNode != null)
                                    parentNode.Load();
                            }
                        }
                        else
                                            if (listIdentity == AFIdentity.Table)
                        {
                            AFNamedCollectionList<AFTable> thelist = afobject as AFNamedCollectionList<AFTable>;
                            if (thelist != null && thelist.Count > 0)
                            {
                                AFTables thetables = thelist[0].Database.Tables;
                                parentNode = this.FindNodeTables(thetables, null);
                                if (parentNode != null)
                                    parentNode.Load();
                            }
                        }
                        
                        else
                                                if (listIdentity == AFIdentity.TableConnection)
                        {
                            AFNamedCollectionList<AFTableConnection> thelist = afobject as AFNamedCollectionList<AFTableConnection>;
                            if (thelist != null && thelist.Count > 0)
                            {
                                AFTableConnections thetables = thelist[0].Database.TableConnections;
                                parentNode = this.FindNodeTableConnections(thetables, null);
                                if (parentNode != null)
                                    parentNode.Load();
                            }
                        }
                    }

                    // The scan covers either the collection node found above or the root.
                    TreeNodeCollection nodes = null;
                    if (parentNode == null)
                        nodes = this.Nodes;
                    else
                        nodes = parentNode.Nodes;

                    for (int i = 0; i < nodes.Count; ++i)
                    {
                        AFTreeNode node = nodes[i] as AFTreeNode;

                        if (node != null)
                        {
                            // A node matches only when it is an arranged collection whose object,
                            // context and filter are all equal by == to the arguments. An event
                            // frame search node for a list of event frames, or a transfer search
                            // node for a list of transfers, is searched recursively instead, and
                            // its result is returned.
                            if ((node is AFTreeNodeArrangedCollection) && node.AFObject == afobject
                                && node.AFContext == afcontext && node.AFFilter == affilter)
                                return node;
                            else
                                if ((node is AFTreeNodeEventFrameSearch && listIdentity == AFIdentity.EventFrame)
                                    || (node is AFTreeNodeTransferSearch && listIdentity == AFIdentity.Transfer))
                                return FindNodeCategory(afobject, node, afcontext, affilter, bFirstLevelOnly);
                        }
                    }
                }
            }
            catch (Exception)
            {
                
            }
            // Reached on a non-list object, a list with no matching node, or a caught exception.
            return null;
        }
        #endregion
	}	// class AFTreeView
}	// OSIsoft.AF.UI
