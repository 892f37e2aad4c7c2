/*
 * Locates the tree node that shows a given AF object: the Layers, Layer, Ports and Port nodes,
 * case child collections, element template collections and templates, enumeration sets, reference
 * types, element collections and element searches. Most methods first resolve a container node,
 * either by calling the Find method for the owning object or by walking down from the top of the
 * tree. They load that container so its children exist, then scan its Nodes for a matching
 * identity, recursing into nested container nodes. When no container is found, the scan runs over
 * the control's root Nodes instead. Each method returns the first matching AFTreeNode, or null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Search;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Modeling;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Represents an AFTreeView control.  An AFTreeView control is a System.Windows.Forms.TreeView
    /// </summary>
    public partial class AFTreeView : TreeView
    {
        /// <summary>
        /// Finds the Layers node of afObj's model. The model's node is resolved first unless
        /// parentNode is already a Layers node or already shows that model.
        /// </summary>
        internal AFTreeNode FindNodeLayers(AFLayers afObj, AFTreeNode parentNode)
        {
            // On a recursive call parentNode is the model node whose AFObject equals afObj.Model,
            // so this test fails and the model is not resolved a second time.
            if (parentNode == null || (parentNode.Identity != AFIdentity.Layers && !afObj.Model.Equals(parentNode.AFObject)))
            {
                // found top node
                parentNode = FindNode(afObj.Model, parentNode, null, null, null);
                if (parentNode != null)
                {
                    parentNode.Load();
                }
            }
            // If no container was resolved, the scan falls back to the tree's top-level nodes.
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
                AFTreeNode afNode = nodeCollection[i] as AFTreeNode;
                if (afNode != null)
                {
                    if (afNode.Identity == AFIdentity.Model)
                    {
                        AFModel node = afNode.AFObject as AFModel;
                        AFModel refObject = afObj.Model;

                        // A model node counts as a match only by ID, and both sides must be
                        // non-null. A match loads that node and searches its children for the
                        // Layers node through the recursive call.
                        if (node != null && refObject != null && node.ID == refObject.ID)
                        {
                            // Load the node in case it hasn't been expanded
                            afNode.Load();
                            return FindNodeLayers(afObj, afNode);
                        }
                    }
                    else if (afNode.Identity == AFIdentity.Layers)
                    {
                        AFLayers node = afNode.AFObject as AFLayers;
                        // Layers nodes are compared with == against afObj, not by an ID.
                        if (afObj == node)
                        {
                            // Match
                            return afNode;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the node of one layer under the Layers node of its model. Only the direct children
        /// of the resolved container are scanned, with no recursion.
        /// </summary>
        internal AFTreeNode FindNodeLayer(AFLayer afObj, AFTreeNode parentNode)
        {
            // Unless the caller already passed a Layer or Layers node, the Layers node of afObj's
            // model is located through the tree's FindNode method and then loaded.
            if (parentNode == null || (parentNode.Identity != AFIdentity.Layer && parentNode.Identity != AFIdentity.Layers))
            {
                // found top node
                parentNode = FindNode(afObj.Model.Layers, parentNode, null, null, null);
                if (parentNode != null)
                {
                    parentNode.Load();
                }
            }

            // A paged Layers node may not have a child node for afObj on the page it shows.
            // Switching to the page that contains afObj lets the scan below find it.
            if (parentNode != null && parentNode.IsPaged && parentNode.Identity == AFIdentity.Layers && parentNode.Contains((object)afObj))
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
                AFTreeNode afNode = nodeCollection[i] as AFTreeNode;

                if (afNode != null && afNode.Identity == AFIdentity.Layer)
                {
                    AFLayer node = afNode.AFObject as AFLayer;
                    // Layers are matched by ID, so a different AFLayer instance with the same ID
                    // still matches.
                    if (node != null && afObj.ID == node.ID)
                    {
                        // Match
                        return afNode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the Ports node of an element or, when there is no element, of an element template.
        /// The Element is checked first, so ElementTemplate is used only when Element is null.
        /// </summary>
        internal AFTreeNode FindNodePorts(AFPorts afObj, AFTreeNode parentNode)
        {
            // The owner's node is resolved only when parentNode is null, or is not a Port or Ports
            // node and does not already show the owner. With neither an element nor a template,
            // the passed parentNode is scanned as it is.
            if (afObj.Element != null)
            {
                if (parentNode == null || (parentNode.Identity != AFIdentity.Port && parentNode.Identity != AFIdentity.Ports && !afObj.Element.Equals(parentNode.AFObject)))
                {
                    // found top node
                    parentNode = FindNode(afObj.Element, parentNode, null, null, null);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                }
            }
            else if (afObj.ElementTemplate != null)
            {
                // Same rule as the element branch, applied to the owning element template.
                if (parentNode == null || (parentNode.Identity != AFIdentity.Port && parentNode.Identity != AFIdentity.Ports && !afObj.ElementTemplate.Equals(parentNode.AFObject)))
                {
                    // found top node
                    parentNode = FindNode(afObj.ElementTemplate, parentNode, null, null, null);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                }
            }
            // Without a resolved owner, the root nodes are scanned.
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
                AFTreeNode afNode = nodeCollection[i] as AFTreeNode;
                if (afNode != null && afNode.Identity == AFIdentity.Ports)
                {
                    AFPorts node = afNode.AFObject as AFPorts;
                    // The match uses afObj.Equals on the Ports object held by the node, not an ID
                    // comparison.
                    if (afObj.Equals(node))
                    {
                        return afNode;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the node of a single port. Its owner (element or template) is resolved the same
        /// way as in FindNodePorts. It then searches Ports containers under that owner, and Port
        /// nodes directly.
        /// </summary>
        internal AFTreeNode FindNodePort(AFPort afObj, AFTreeNode parentNode)
        {
            if (afObj.Element != null)
            {
                if (parentNode == null || (parentNode.Identity != AFIdentity.Port && parentNode.Identity != AFIdentity.Ports && !afObj.Element.Equals(parentNode.AFObject)))
                {
                    // found top node
                    parentNode = FindNode(afObj.Element, parentNode, null, null, null);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                }
            }
            else if (afObj.ElementTemplate != null)
            {
                if (parentNode == null || (parentNode.Identity != AFIdentity.Port && parentNode.Identity != AFIdentity.Ports && !afObj.ElementTemplate.Equals(parentNode.AFObject)))
                {
                    // found top node
                    parentNode = FindNode(afObj.ElementTemplate, parentNode, null, null, null);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                }
            }

            // Brings the page that holds afObj into view on a paged parent, so that its Port node
            // exists before the scan.
            if (parentNode != null && parentNode.IsPaged && parentNode.Identity == AFIdentity.Port && parentNode.Contains(afObj))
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
                AFTreeNode afNode = nodeCollection[i] as AFTreeNode;
                if (afNode != null)
                {
                    // Each Ports child is loaded and searched recursively. Because the recursive
                    // call receives a Ports node, the owner resolution above is skipped there.
                    if (afNode.Identity == AFIdentity.Ports)
                    {
                        // Load the node in case it hasn't been expanded
                        afNode.Load();
                        AFTreeNode treeNode = null;
                        if (null != (treeNode = FindNodePort(afObj, afNode)))
                        {
                            return treeNode;
                        }
                    }
                    else if (afNode.Identity == AFIdentity.Port)
                    {
                        AFPort node = afNode.AFObject as AFPort;
                        // Ports are identified by ID. The first Ports container or Port node that
                        // yields a match ends the search.
                        if (node != null && afObj.ID == node.ID)
                        {
                            // Match
                            return afNode;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the node of a child case collection (an IAFList) whose Parent is expected to be an
        /// AFCase. It walks Case nodes and ChildCaseCollection nodes until a node whose object
        /// equals afObj is reached.
        /// </summary>
        internal AFTreeNode FindBaseElementCollection(IAFList afObj, AFTreeNode parentNode)
        {
            // With no starting node, the case that owns the list is located from the top of the
            // tree (null parent) and loaded.
            if (parentNode == null)
            {
                parentNode = FindNodeCase(afObj.Parent as AFCase, parentNode);
                if (parentNode != null)
                {
                    parentNode.Load();
                }
            }
            else
            {
                // A Case node passed in is not trusted as the owner. The owning case is located
                // again from the top, and the search stops with null if it cannot be found.
                if (parentNode != null && parentNode.Identity == AFIdentity.Case)
                {
                    parentNode = FindNodeCase(afObj.Parent as AFCase, null);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                    else
                    {
                        // Reset parent node to null in case it was never set and the AFObject was another database
                        return null;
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

            for (int i = 0; i < nodeCollection.Count; i++)
            {
                AFTreeNode afNode = nodeCollection[i] as AFTreeNode;
                if (afNode != null)
                {
                    if (afNode.Identity == AFIdentity.Case)
                    {
                        AFCase node = afNode.AFObject as AFCase;
                        AFCase refObject = afObj.Parent as AFCase;
                        // When afObj has no case parent, only Case nodes that are already loaded
                        // are searched, so unexpanded cases are not loaded during that search.
                        if (refObject == null && afNode.IsLoaded)
                        {
                            AFTreeNode treeNode = null;
                            if (null != (treeNode = FindBaseElementCollection(afObj, afNode)))
                            {
                                return treeNode;
                            }
                        }
                        else if (refObject != null && node != null && node.ID == refObject.ID)
                        {
                            // Load the node in case it hasn't been expanded
                            AFTreeNode treeNode = null;
                            afNode.Load();
                            if (null != (treeNode = FindBaseElementCollection(afObj, afNode)))
                            {
                                return treeNode;
                            }
                        }
                    }
                    else if (afNode.Identity == AFIdentity.ChildCaseCollection)
                    {
                        // A ChildCaseCollection node matches when its object equals afObj by ==.
                        // Otherwise it is loaded and searched, because collections can be nested
                        // below it.
                        IAFList node = afNode.AFObject as IAFList;
                        if (afObj == node)
                        {
                            // Match
                            return afNode;
                        }
                        // Load the node in case it hasn't been expanded
                        AFTreeNode treeNode = null;
                        afNode.Load();
                        if (null != (treeNode = FindBaseElementCollection(afObj, afNode)))
                        {
                            return treeNode;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the ElementTemplates node for afObj in its database. affilter can be a Type or an
        /// AFElementTemplateFilterCriteria. When several template collection nodes show the same
        /// collection, the filter's instance type picks the one whose own Type filter matches.
        /// </summary>
        internal AFTreeNode FindNodeElementTemplates(AFElementTemplates afObj, AFTreeNode parentNode, object affilter)
        {
            if (parentNode == null)
            {
                parentNode = FindNodeDatabase(afObj.Database, parentNode);
                if (parentNode != null)
                {
                    parentNode.Load();
                }
            }
            else
            {
                // A System, Systems or Databases node passed in is replaced by the database node.
                // If the database is not under it, null is returned rather than scanning the wrong
                // subtree.
                if (parentNode != null
                    && (parentNode.Identity == AFIdentity.Systems ||
                        parentNode.Identity == AFIdentity.System ||
                        parentNode.Identity == AFIdentity.Databases))
                {
                    parentNode = FindNodeDatabase(afObj.Database, parentNode);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                    else
                    {
                        // Reset parent node to null in case it was never set and the AFObject was another database
                        return null;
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
            
            // typeof(object) means no instance type restriction. It stays so when affilter is null
            // or is neither a Type nor filter criteria.
            Type afType = typeof(object);
            if (affilter != null)
            {
                if (affilter is Type)
                {
                    afType = affilter as Type;
                }
                else if (affilter is AFElementTemplateFilterCriteria)
                {
                    AFElementTemplateFilterCriteria filter = affilter as AFElementTemplateFilterCriteria;
                    if (filter != null)
                    {
                        afType = filter.InstanceType;
                    }
                }
            }

            for (int i = 0; i < nodeCollection.Count; i++)
            {
                AFTreeNode afNode = nodeCollection[i] as AFTreeNode;
                if (afNode != null)
                {
                    if (afNode.Identity == AFIdentity.Database)
                    {
                        AFDatabase node = afNode.AFObject as AFDatabase;
                        AFDatabase refObject = afObj.Database;
                        // When afObj has no database, every already loaded Database node is
                        // searched. When it has one, only the node with that database's ID is
                        // loaded and searched.
                        if (refObject == null && afNode.IsLoaded)
                        {
                            AFTreeNode treeNode = null;
                            if (null != (treeNode = FindNodeElementTemplates(afObj, afNode, affilter)))
                            {
                                return treeNode;
                            }
                        }
                        else if (refObject != null && node != null && node.ID == refObject.ID)
                        {
                            // Load the node in case it hasn't been expanded
                            AFTreeNode treeNode = null;
                            afNode.Load();
                            if (null != (treeNode = FindNodeElementTemplates(afObj, afNode, affilter)))
                            {
                                return treeNode;
                            }
                        }
                    }
                    else if (afNode.Identity == AFIdentity.ElementTemplates)
                    {
                        AFElementTemplates node = afNode.AFObject as AFElementTemplates;
                        // The type check applies only when both the caller's filter and the node's
                        // AFFilter are Types. For example, with afType = typeof(AFElement), a node
                        // filtered on that same type and holding afObj matches, while one filtered
                        // on another type is skipped. Nodes without a Type filter match on ==
                        // alone.
                        if (affilter != null 
                            && afType != typeof(object) 
                            && afNode.AFFilter != null && afNode.AFFilter is Type)
                        {
                            if (((afNode.AFFilter as Type) == afType) 
                                && afObj == node)
                            {
                                return afNode;
                            }
                        }
                        else if (afObj == node)
                        {
                            return afNode;
                        }

                        // Load the node in case it hasn't been expanded
                        AFTreeNode treeNode = null;
                        // A non-matching ElementTemplates node is still loaded and searched, since
                        // template collection nodes can contain further such nodes.
                        afNode.Load();
                        if (null != (treeNode = FindNodeElementTemplates(afObj, afNode, affilter)))
                        {
                            return treeNode;
                        }
                    }
                    else if (afNode.Identity == AFIdentity.TrashCanCollection || afNode.Identity == AFIdentity.TemplatesCollection)
                    {
                        // Load the node in case it hasn't been expanded
                        AFTreeNode treeNode = null;
                        // Deleted templates can appear under the trash can, and the library's
                        // templates nodes under the Templates placeholder, so that node is loaded
                        // and searched too.
                        afNode.Load();
                        if (null != (treeNode = FindNodeElementTemplates(afObj, afNode, affilter)))
                        {
                            return treeNode;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the node of one element template. afObj is either an AFElementTemplate, or an
        /// AFCollection whose template is passed in affilter. bParentFound true means parentNode is
        /// already the right container, and the walk through base templates or reference types is
        /// skipped.
        /// </summary>
        internal AFTreeNode FindNodeElementTemplate(object afObj, AFTreeNode parentNode, object afcontext, object affilter, bool bParentFound)
        {
            // Null afObj, or an afObj that is neither a template nor a collection, yields null.
            if (afObj == null)
            {
                return null;
            }
            AFElementTemplate afTemplateObj = null;
            bool bAFTemplateObjFromAffilter = false;
            // For a collection, the template is taken from affilter only when affilter is an
            // AFElementTemplate. Otherwise afTemplateObj stays null.
            if (afObj is AFElementTemplate)
            {
                afTemplateObj = afObj as AFElementTemplate;
            }
            else if (afObj is AFCollection)
            {
                if (affilter is AFElementTemplate)
                {
                    afTemplateObj = affilter as AFElementTemplate;
                    bAFTemplateObjFromAffilter = true;
                }
            }
            else
            {
                return null;
            }

            // The container is resolved from the top when no parentNode is given, and also every
            // time the template came from affilter, even if a parentNode was passed.
            if (parentNode == null || bAFTemplateObjFromAffilter)
            {
                if (afObj is AFElementTemplate)
                {
                    // A template is searched under its database's ElementTemplates node, found
                    // from the root with the same filter.
                    parentNode = FindNodeElementTemplates(afTemplateObj.Database.ElementTemplates, null, affilter);
                }
                else if (afObj is IList)
                {
                    IList afList = afObj as IList;
                    if (afList.Count > 0)
                    {
                        // For a non-empty list, the kind of its items chooses the container.
                        // Element or model lists use the Elements node of the first element's
                        // database, event frame lists use the event frame search node, and
                        // transfer lists use the transfer search node. Other kinds or an empty
                        // list leave parentNode unchanged.
                        AFIdentity afid = AFHelper.GetListIdentity(afList);
                        switch (afid)
                        {
                            case AFIdentity.Element:
                            case AFIdentity.Model:
                                {
                                    AFElement afElement = afList[0] as AFElement;
                                    if (afElement != null)
                                    {
                                        parentNode = FindNodeElements(afElement.Database.Elements, null);
                                    }
                                    break;
                                }
                            case AFIdentity.EventFrame:
                                {
                                    parentNode = FindNodeEventFrameSearch(null, null);
                                    break;
                                }
                            case AFIdentity.Transfer:
                                {
                                    parentNode = FindNodeTransferSearch(null, null);
                                    break;
                                }
                        }
                    }

                    // Only the list branch sets bParentFound here. A found list container is
                    // scanned directly, without the template hierarchy walk below.
                    if (parentNode != null)
                    {
                        // Found a element template reference
                        bParentFound = true;
                    }
                }

                if (parentNode != null)
                {
                    parentNode.Load();
                }
            }
            else
            {
                // A system or database level node passed in is narrowed to the database's
                // ElementTemplates node, honouring the filter. If that fails, null is returned.
                if (parentNode != null
                    && (parentNode.Identity == AFIdentity.Systems ||
                        parentNode.Identity == AFIdentity.System ||
                        parentNode.Identity == AFIdentity.Databases ||
                        parentNode.Identity == AFIdentity.Database
                        ))
                {
                    parentNode = FindNodeElementTemplates(afTemplateObj.Database.ElementTemplates, parentNode, affilter);
                    if (parentNode != null)
                    {
                        parentNode.Load();

                        // Found a element template reference
                        bParentFound = true;
                    }
                    else
                    {
                        // Reset parent node to null in case it was never set and the AFObject was another database
                        return null;
                    }
                }
            }

            // When the container was not confirmed, the organization of the template subtree
            // decides whether the template sits under its base template, under a reference-type
            // parent template, or directly in the container.
            if( !bParentFound )
            {
                // A templates node filtered on a Type can only hold templates of that instance
                // type. A template of another type is rejected at once.
                if (parentNode is AFTreeNodeElementTemplates)
                {
                    if (afTemplateObj != null)
                    {
                        if (parentNode.AFFilter is Type)
                        {
                            if (afTemplateObj.InstanceType != (Type)parentNode.AFFilter)
                            {
                                return null;
                            }
                        }
                    }
                }

                // ByName is the default for a plain template with no special organization.
                // Collections use the organization of their item identity, and templates use that
                // of their instance type.
                AFTreeOrganization eTemplateOrganization = AFTreeOrganization.ByName;
                if( afObj is AFCollection )
                {
                    eTemplateOrganization = GetSubtreeOrganization(((AFCollection)afObj).ItemIdentity);
                }
                else
                {
                    if( afTemplateObj != null )
                    {
                        eTemplateOrganization = GetTemplateSubtreeOrganization(afTemplateObj.InstanceType);
                    }
                }

                if (eTemplateOrganization == AFTreeOrganization.ByTemplateInheritance)
                {
                    AFElementTemplate afBaseTemplate = afTemplateObj.BaseTemplate;

                    // The base template's node is found first with bParentFound false, so its own
                    // chain is resolved. For example, for C based on B based on A, finding C finds
                    // B, which finds A. A is loaded and B is found under it, then B is loaded and
                    // C is found under it with bParentFound true.
                    if (afBaseTemplate != null)
                    {
                        AFTreeNode treeNode = FindNodeElementTemplate(afBaseTemplate, parentNode, afcontext, affilter, false);
                        if (treeNode != null)
                        {
                            treeNode.Load();
                            // If the base template has no node, or there is no base template, the
                            // code falls through and scans parentNode's children directly.
                            return FindNodeElementTemplate(afObj, treeNode, afcontext, affilter, true);
                        }
                    }
                }
                else if (eTemplateOrganization == AFTreeOrganization.ByTemplateReferences)
                {
                    // Each parent reference type names an allowed parent template. The first such
                    // parent whose node can be found becomes the container for afObj.
                    AFNamedCollectionList<AFReferenceType> afParentReferenceTypes = afTemplateObj.ParentReferenceTypes;
                    if (afParentReferenceTypes != null)
                    {
                        for (int i = 0; i < afParentReferenceTypes.Count; i++)
                        {
                            AFReferenceType afReferenceType = afParentReferenceTypes[i];
                            if (afReferenceType != null)
                            {
                                AFElementTemplate afAllowedParentTemplate = afReferenceType.AllowedParentElementTemplate;
                                if (afAllowedParentTemplate != null)
                                {
                                    AFElementTemplate afAllowedChildTemplate = afReferenceType.AllowedChildElementTemplate;
                                    if (afAllowedChildTemplate != null)
                                    {
                                        // Check if the Object Template is the Parent and the Child Template, if so only check if the Parent is the desired node
                                        AFTreeNode treeNode;
                                        // For a reference type whose parent and child templates
                                        // are the same, the loop stops if afObj is that template
                                        // and parentNode already shows it. Otherwise bParentFound
                                        // is always false inside this block, so the type is
                                        // skipped.
                                        if (afAllowedParentTemplate.ID == afAllowedChildTemplate.ID)
                                        {
                                            AFElementTemplate afParentElementTemplateTop = parentNode.AFObject as AFElementTemplate;

                                            if (afParentElementTemplateTop != null
                                                && afParentElementTemplateTop.ID == afAllowedChildTemplate.ID
                                                && afTemplateObj.ID == afParentElementTemplateTop.ID)
                                            {
                                                break;
                                            }
                                            if (!bParentFound)
                                            {
                                                continue;
                                            }
                                        }

                                        // The allowed parent template's node is located with its
                                        // own walk, loaded, and afObj is then looked up beneath it
                                        // without another walk.
                                        treeNode = FindNodeElementTemplate(afAllowedParentTemplate, parentNode, afcontext, affilter, false);
                                        if (treeNode != null)
                                        {
                                            treeNode.Load();
                                            return FindNodeElementTemplate(afObj, treeNode, afcontext, affilter, true);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // On a paged ElementTemplates container, the page holding the template is shown so its
            // node can be found by the scan.
            if (parentNode != null && parentNode.IsPaged && parentNode.Identity == AFIdentity.ElementTemplates && parentNode.Contains(afTemplateObj))
            {
                parentNode.ShowPageContaining(afTemplateObj);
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
                AFTreeNode afNode = nodeCollection[i] as AFTreeNode;
                if (afNode != null)
                {
                    if (afNode.Identity == AFIdentity.ElementTemplates)
                    {
                        AFTreeNode treeNode = null;
                        // Load the node in case it hasn't been expanded
                        afNode.Load();
                        // Nested ElementTemplates nodes are loaded and searched with bParentFound
                        // false, so the organization walk runs again inside each one.
                        if (null != (treeNode = FindNodeElementTemplate(afObj, afNode, afcontext, affilter, false)))
                        {
                            return treeNode;
                        }
                    }
                    else if (afNode.Identity == AFIdentity.ElementTemplate || afNode.Identity == AFIdentity.AFDeletedElementTemplate)
                    {
                        // Both live and deleted template nodes are matched by the template's ID.
                        AFElementTemplate node = afNode.AFObject as AFElementTemplate;
                        if (node != null && afTemplateObj.ID == node.ID)
                        {
                            // Match
                            return afNode;
                        }
                    }
                    else if (afNode is AFTreeNodeArrangedCollection)
                    {
                        // Dynamically created nodes so match the objects
                        if (afNode.AFObject == afObj
                            && afNode.AFContext == afcontext
                            && afNode.AFFilter == affilter
                            )
                        {
                            // All three values are compared with ==, so the same collection shown
                            // with a different context or filter is a different node.
                            return afNode;
                        }
                    }
                }
            }

            // Null means no container, template node or arranged collection node matched.
            return null;
        }

        /// <summary>
        /// Finds the EnumerationSets node of afObj's database. Null input returns null before the
        /// database is read.
        /// </summary>
        internal AFTreeNode FindNodeEnumerationSets(AFEnumerationSets afObj, AFTreeNode parentNode)
        {
            if (afObj == null)
            {
                return null;
            }
            if (parentNode == null)
            {
                parentNode = FindNodeDatabase(afObj.Database, parentNode);
                if (parentNode != null)
                {
                    parentNode.Load();
                }
            }
            else
            {
                // The same narrowing as for element templates: a system or database list node is
                // replaced by the database node, or null is returned if the database is not below
                // it.
                if (parentNode != null
                    && (parentNode.Identity == AFIdentity.Systems ||
                        parentNode.Identity == AFIdentity.System ||
                        parentNode.Identity == AFIdentity.Databases))
                {
                    parentNode = FindNodeDatabase(afObj.Database, parentNode);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                    else
                    {
                        // Reset parent node to null in case it was never set and the AFObject was another database
                        return null;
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

            for (int i = 0; i < nodeCollection.Count; i++)
            {
                AFTreeNode afNode = nodeCollection[i] as AFTreeNode;
                if (afNode != null && afNode.Identity == AFIdentity.EnumerationSets)
                {
                    AFEnumerationSets node = afNode.AFObject as AFEnumerationSets;
                    // A node matches when its collection belongs to the same database by ID, not
                    // when the collection object itself is equal.
                    if (afObj.Database.ID == node.Database.ID)
                    {
                        return afNode;
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Finds the node of one enumeration set, reaching it through the EnumerationSets node of
        /// the set's database.
        /// </summary>
        internal AFTreeNode FindNodeEnumerationSet(AFEnumerationSet afObj, AFTreeNode parentNode)
        {
            if (afObj == null)
            {
                return null;
            }
            // A set without a database gives a null collection. FindNodeEnumerationSets then
            // returns null, and the scan falls back to the root nodes.
            AFEnumerationSets nodeParent =
                ((afObj != null && afObj.Database != null) ? afObj.Database.EnumerationSets : null);
            if (parentNode == null)
            {
                parentNode = FindNodeEnumerationSets(nodeParent, parentNode);
                if (parentNode != null)
                {
                    parentNode.Load();
                }
            }
            else
            {
                // A Database node also counts as too high here, because the container needed is
                // the EnumerationSets node one level down.
                if (parentNode != null
                    && (parentNode.Identity == AFIdentity.Systems ||
                        parentNode.Identity == AFIdentity.System ||
                        parentNode.Identity == AFIdentity.Databases ||
                        parentNode.Identity == AFIdentity.Database
                        ))
                {
                    parentNode = FindNodeEnumerationSets(nodeParent, parentNode);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                    else
                    {
                        // Reset parent node to null in case it was never set and the AFObject was another database
                        return null;
                    }
                }
            }
            // Shows the page containing afObj when the EnumerationSets container is paged, so the
            // set's node is present for the scan.
            if (parentNode != null
                && parentNode.IsPaged
                && parentNode.Identity == AFIdentity.EnumerationSets
                && parentNode.Contains(afObj)
                )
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
                AFTreeNode afNode = nodeCollection[i] as AFTreeNode;
                if (afNode != null)
                {
                    // A nested EnumerationSets node is loaded and searched. The recursive call
                    // receives that node, so it skips resolving the container again.
                    if (afNode.Identity == AFIdentity.EnumerationSets)
                    {
                        AFTreeNode treeNode = null;
                        // Load the node in case it hasn't been expanded
                        afNode.Load();
                        if (null != (treeNode = FindNodeEnumerationSet(afObj, afNode)))
                        {
                            return treeNode;
                        }
                    }
                    else if (afNode.Identity == AFIdentity.EnumerationSet)
                    {
                        AFEnumerationSet node = afNode.AFObject as AFEnumerationSet;
                        if (node != null && afObj.ID == node.ID)
                        {
                            // Match
                            return afNode;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the ReferenceTypes node of afObj's database. A node matches when its collection
        /// belongs to the same database ID.
        /// </summary>
        internal AFTreeNode FindNodeReferenceTypes(AFReferenceTypes afObj, AFTreeNode parentNode)
        {
            if (parentNode == null)
            {
                parentNode = FindNodeDatabase(afObj.Database, parentNode);
                if (parentNode != null)
                {
                    parentNode.Load();
                }
            }
            else
            {
                if (parentNode != null
                    && (parentNode.Identity == AFIdentity.Systems ||
                        parentNode.Identity == AFIdentity.System ||
                        parentNode.Identity == AFIdentity.Databases))
                {
                    parentNode = FindNodeDatabase(afObj.Database, parentNode);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                    else
                    {
                        // Reset parent node to null in case it was never set and the AFObject was another database
                        return null;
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

            for (int i = 0; i < nodeCollection.Count; i++)
            {
                AFTreeNode afNode = nodeCollection[i] as AFTreeNode;
                if (afNode != null && afNode.Identity == AFIdentity.ReferenceTypes)
                {
                    AFReferenceTypes node = afNode.AFObject as AFReferenceTypes;
                    // Like enumeration sets, matching is by owning database, not by object.
                    if (afObj.Database.ID == node.Database.ID)
                    {
                        return afNode;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the node of one reference type through the ReferenceTypes node of its database.
        /// </summary>
        internal AFTreeNode FindNodeReferenceType(AFReferenceType afObj, AFTreeNode parentNode)
        {
            if (parentNode == null)
            {
                // With no starting node, the database's ReferenceTypes container is found from the
                // top and loaded.
                parentNode = FindNodeReferenceTypes(afObj.Database.ReferenceTypes, parentNode);
                if (parentNode != null)
                {
                    parentNode.Load();
                }
            }
            else
            {
                // Nodes at system or database level are narrowed to the ReferenceTypes container.
                // Failure to find it returns null.
                if (parentNode != null
                    && (parentNode.Identity == AFIdentity.Systems ||
                        parentNode.Identity == AFIdentity.System ||
                        parentNode.Identity == AFIdentity.Databases ||
                        parentNode.Identity == AFIdentity.Database
                        ))
                {
                    parentNode = FindNodeReferenceTypes(afObj.Database.ReferenceTypes, parentNode);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                    else
                    {
                        // Reset parent node to null in case it was never set and the AFObject was another database
                        return null;
                    }
                }
            }

            // Paging is handled only when the container is a ReferenceTypes node that holds afObj.
            if (parentNode != null && parentNode.IsPaged && parentNode.Identity == AFIdentity.ReferenceTypes && parentNode.Contains(afObj))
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
                AFTreeNode afNode = nodeCollection[i] as AFTreeNode;
                if (afNode != null)
                {
                    // The first ReferenceTypes child that yields a match ends the search.
                    // Reference type nodes match by ID.
                    if (afNode.Identity == AFIdentity.ReferenceTypes)
                    {
                        AFTreeNode treeNode = null;
                        // Load the node in case it hasn't been expanded
                        afNode.Load();
                        if (null != (treeNode = FindNodeReferenceType(afObj, afNode)))
                        {
                            return treeNode;
                        }
                    }
                    else if (afNode.Identity == AFIdentity.ReferenceType)
                    {
                        AFReferenceType node = afNode.AFObject as AFReferenceType;
                        if (node != null && afObj.ID == node.ID)
                        {
                            // Match
                            return afNode;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds an Elements collection node. For a child collection the owner is the parent
        /// element's node; for a top-level collection it is the database node.
        /// </summary>
        internal AFTreeNode FindNodeElements(AFElements afObj, AFTreeNode parentNode)
        {
            if (parentNode == null)
            {
                // The parent element's node is found with bParentFound false, so FindNodeElement
                // resolves that element's own position.
                if (afObj.Parent is AFElement)
                {
                    parentNode = FindNodeElement(afObj.Parent as AFElement, parentNode, false);
                    if (parentNode != null)
                    {
                        parentNode.Load();
                    }
                }
                else
                {
                    if (afObj.Database != null)
                    {
                        parentNode = FindNodeDatabase(afObj.Database, parentNode);
                        if (parentNode != null)
                        {
                            parentNode.Load();
                        }
                    }
                }
            }
            else
            {
                // Only system or database list nodes trigger resolution when a parentNode is
                // passed. Any other node is scanned as given.
                if (parentNode != null
                    && (parentNode.Identity == AFIdentity.Systems ||
                        parentNode.Identity == AFIdentity.System ||
                        parentNode.Identity == AFIdentity.Databases))
                {
                    if (afObj.Parent is AFElement)
                    {
                        parentNode = FindNodeElement(afObj.Parent as AFElement, parentNode, false);
                        if (parentNode != null)
                        {
                            parentNode.Load();
                        }
                        else
                        {
                            // Reset parent node to null in case it was never set and the AFObject was another AFElement
                            return null;
                        }
                    }
                    else
                    {
                        if (afObj.Database != null)
                        {
                            parentNode = FindNodeDatabase(afObj.Database, parentNode);
                            if (parentNode != null)
                            {
                                parentNode.Load();
                            }
                            else
                            {
                                // Reset parent node to null in case it was never set and the AFObject was another database
                                return null;
                            }
                        }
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

            for (int i = 0; i < nodeCollection.Count; i++)
            {
                AFTreeNode afNode = nodeCollection[i] as AFTreeNode;
                if (afNode != null)
                {
                    if (afNode.Identity == AFIdentity.Elements)
                    {
                        AFElements node = afNode.AFObject as AFElements;
                        // Elements nodes match on ==. A non-matching one is loaded and searched,
                        // since child element collections lie deeper in the tree.
                        if (afObj == node)
                        {
                            return afNode;
                        }
                        // Load the node in case it hasn't been expanded
                        AFTreeNode treeNode = null;
                        afNode.Load();
                        if (null != (treeNode = FindNodeElements(afObj, afNode)))
                        {
                            return treeNode;
                        }
                    }
                    else if (afNode.Identity == AFIdentity.TrashCanCollection)
                    {
                        AFTreeNode treeNode = null;
                        // The trash can is searched only if it is already loaded, so looking for
                        // an element collection never loads it.
                        if (afNode.IsLoaded)
                        {
                            if (null != (treeNode = FindNodeElements(afObj, afNode)))
                            {
                                return treeNode;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the node of an element search by walking down from the given node or the root. It
        /// enters system list, database list, matching system, matching database and trash can
        /// nodes.
        /// </summary>
        internal AFTreeNode FindNodeElementSearch(AFElementSearch afObj, AFTreeNode parentNode)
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
                AFTreeNode afNode = nodeCollection[i] as AFTreeNode;
                if (afNode != null)
                {
                    // The recursive result is returned at once, so the first Systems or Databases
                    // child ends the scan at this level, even when the result is null.
                    if (afNode.Identity == AFIdentity.Systems || afNode.Identity == AFIdentity.Databases)
                    {
                        // Load the node in case it hasn't been expanded
                        afNode.Load();
                        return FindNodeElementSearch(afObj, afNode);
                    }
                    else if (afNode.Identity == AFIdentity.Database)
                    {
                        AFDatabase node = afNode.AFObject as AFDatabase;
                        AFDatabase refObject = afObj.Database;
                        // A database node is entered only when its ID equals the search's database
                        // ID. Other databases are skipped.
                        if (node != null && refObject != null && node.ID == refObject.ID)
                        {
                            // Load the node in case it hasn't been expanded
                            afNode.Load();
                            return FindNodeElementSearch(afObj, afNode);
                        }

                    }
                    else if (afNode.Identity == AFIdentity.TrashCanCollection)
                    {
                        // Load the node in case it hasn't been expanded
                        afNode.Load();
                        // Like the list nodes, the first trash can met is loaded and its result
                        // returned without checking later siblings.
                        return FindNodeElementSearch(afObj, afNode);
                    }
                    else if (afNode.Identity == AFIdentity.ElementSearches)
                    {
                        // The match is by == between the node's object and the search itself.
                        if (afNode.AFObject == afObj)
                        {
                            // Match
                            return afNode;
                        }
                    }
                    else if (afNode.Identity == AFIdentity.System)
                    {
                        // A system node is entered only when its PISystem ID equals the search's
                        // PISystem ID.
                        PISystem node = afNode.AFObject as PISystem;
                        PISystem refObject = afObj.PISystem;
                        if (node != null && refObject != null && node.ID == refObject.ID)
                        {
                            // Load the node in case it hasn't been expanded
                            afNode.Load();
                            return FindNodeElementSearch(afObj, afNode);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the element searches collection node by the same top-down walk as
        /// FindNodeElementSearch.
        /// </summary>
        internal AFTreeNode FindNodeElementSearches(AFElementSearches afObj, AFTreeNode parentNode)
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
                AFTreeNode afNode = nodeCollection[i] as AFTreeNode;
                if (afNode != null)
                {
                    // The first Systems or Databases child is loaded and its recursive result
                    // returned immediately.
                    if (afNode.Identity == AFIdentity.Systems || afNode.Identity == AFIdentity.Databases)
                    {
                        // Load the node in case it hasn't been expanded
                        afNode.Load();
                        return FindNodeElementSearches(afObj, afNode);
                    }
                    else if (afNode.Identity == AFIdentity.Database)
                    {
                        AFDatabase node = afNode.AFObject as AFDatabase;
                        AFDatabase refObject = afObj.Database;
                        if (node != null && refObject != null && node.ID == refObject.ID)
                        {
                            // Load the node in case it hasn't been expanded
                            afNode.Load();
                            return FindNodeElementSearches(afObj, afNode);
                        }

                    }
                    else if (afNode.Identity == AFIdentity.TrashCanCollection)
                    {
                        // A TrashCanCollection node met at this level is returned as the result,
                        // without looking inside it.
                        return afNode;
                    }
                    else if (afNode.Identity == AFIdentity.System)
                    {
                        PISystem node = afNode.AFObject as PISystem;
                        PISystem refObject = afObj.PISystem;
                        if (node != null && refObject != null && node.ID == refObject.ID)
                        {
                            // Load the node in case it hasn't been expanded
                            afNode.Load();
                            return FindNodeElementSearches(afObj, afNode);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Shorter form of FindNodeElement that passes false as the fourth argument.
        /// </summary>
        internal AFTreeNode FindNodeElement(AFElement afObj, AFTreeNode parentNode, bool bParentFound)
        {
            return FindNodeElement(afObj, parentNode, bParentFound, false);
        }
    }
}
