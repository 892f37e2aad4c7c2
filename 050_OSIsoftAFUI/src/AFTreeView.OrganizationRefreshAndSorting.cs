/*
 * Re-applies sort and grouping choices to the loaded tree, switches display options, swaps and
 * restores the object the tree is rooted at, and runs refresh and delete for the selected node.
 * The Refresh*Organization walkers recurse through the node tree and call RefreshNode on
 * collection nodes of one kind. The SortBy* methods store a new organization for the node's kind
 * and reset that node's StartingDisplayIndex when the value changes. ReplaceAFRoot swaps the
 * Changed subscription from the old root to the new one, stores the root, context and path in
 * shared fields and builds the top-level nodes. MakeRootNode and ResetRootNode push and pop
 * earlier roots on afrootStack, so each drill-down into a selected node can be undone in reverse
 * order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

using OSIsoft.AF;
using OSIsoft.AF.Search;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Data;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Represents the OSIsoft .NET Framework (SDK) Tree Control with behavior meant for use as an object explorer.
    /// </summary>
    public partial class AFTreeView : TreeView
    {
        /// <summary>
        /// Depth-first walk from the given node. Plain TreeNodes are always descended. AF nodes are
        /// descended only once loaded, so unbuilt branches are skipped. When an AFReferenceTypes
        /// collection node is found, RefreshNode(afnode, false) is called on it and the walk goes
        /// no deeper on that branch.
        /// </summary>
        internal void RefreshReferenceTypeOrganization(TreeNode node)
        {
            AFTreeNode afnode = node as AFTreeNode;
            if (afnode != null)
            {
                // An AF node that is not yet loaded is neither refreshed nor descended, even if it
                // is a reference-types collection.
                if (afnode.IsLoaded)
                {
                    if (afnode.AFObject is AFReferenceTypes)
                    {
                        RefreshNode(afnode, false);
                    }
                    else
                    {
                        foreach (TreeNode child in node.Nodes)
                        {
                            RefreshReferenceTypeOrganization(child);
                        }
                    }
                }
            }
            else
            {
                // Non-AF nodes, such as grouping nodes, carry no AF object, so the walk passes
                // through to their children.
                foreach (TreeNode child in node.Nodes)
                {
                    RefreshReferenceTypeOrganization(child);
                }
            }
        }

        /// <summary>
        /// Same walk as RefreshReferenceTypeOrganization, but it stops at and refreshes AFTables
        /// collection nodes inside loaded branches.
        /// </summary>
        internal void RefreshTableOrganization(TreeNode node)
        {
            AFTreeNode afnode = node as AFTreeNode;
            if (afnode != null)
            {
                if (afnode.IsLoaded)
                {
                    if (afnode.AFObject is AFTables)
                    {
                        RefreshNode(afnode, false);
                    }
                    else
                    {
                        foreach (TreeNode child in node.Nodes)
                        {
                            RefreshTableOrganization(child);
                        }
                    }
                }
            }
            else
            {
                foreach (TreeNode child in node.Nodes)
                {
                    RefreshTableOrganization(child);
                }
            }
        }

        /// <summary>
        /// Same walk, but it stops at and refreshes AFTableConnections collection nodes.
        /// </summary>
        internal void RefreshTableConnectionOrganization(TreeNode node)
        {
            AFTreeNode afnode = node as AFTreeNode;
            if (afnode != null)
            {
                if (afnode.IsLoaded)
                {
                    if (afnode.AFObject is AFTableConnections)
                    {
                        RefreshNode(afnode, false);
                    }
                    else
                    {
                        foreach (TreeNode child in node.Nodes)
                        {
                            RefreshTableConnectionOrganization(child);
                        }
                    }
                }
            }
            else
            {
                foreach (TreeNode child in node.Nodes)
                {
                    RefreshTableConnectionOrganization(child);
                }
            }
        }

        /// <summary>
        /// Same walk, but it stops at and refreshes AFAnalysisTemplates collection nodes.
        /// </summary>
        internal void RefreshAnalysisTemplateOrganization(TreeNode node)
        {
            AFTreeNode afnode = node as AFTreeNode;
            if (afnode != null)
            {
                if (afnode.IsLoaded)
                {
                    if (afnode.AFObject is AFAnalysisTemplates)
                    {
                        RefreshNode(afnode, false);
                    }
                    else
                    {
                        foreach (TreeNode child in node.Nodes)
                        {
                            RefreshAnalysisTemplateOrganization(child);
                        }
                    }
                }
            }
            else
            {
                foreach (TreeNode child in node.Nodes)
                {
                    RefreshAnalysisTemplateOrganization(child);
                }
            }
        }

        /// <summary>
        /// Same walk, but the target is matched by AFHelper.GetIdentity equal to
        /// AFIdentity.Analyses rather than by a collection type test.
        /// </summary>
        internal void RefreshAnalysisOrganization(TreeNode node)
        {
            AFTreeNode afnode = node as AFTreeNode;
            if (afnode != null)
            {
                if (afnode.IsLoaded)
                {
                    if (AFHelper.GetIdentity(afnode.AFObject) == AFIdentity.Analyses)
                    {
                        RefreshNode(afnode, false);
                    }
                    else
                    {
                        foreach (TreeNode child in node.Nodes)
                        {
                            RefreshAnalysisOrganization(child);
                        }
                    }
                }
            }
            else
            {
                foreach (TreeNode child in node.Nodes)
                {
                    RefreshAnalysisOrganization(child);
                }
            }
        }

        /// <summary>
        /// Refreshes only those element-template collection nodes whose AFFilter is the given
        /// instance Type. For example, passing typeof(AFEventFrame) refreshes the event frame
        /// templates node and leaves the element templates node unchanged. A templates node whose
        /// filter is a different Type is neither refreshed nor descended. A templates node with no
        /// Type filter falls through to the else branch and is descended.
        /// </summary>
        internal void RefreshTemplateOrganization(TreeNode node, Type instanceType)
        {
            AFTreeNode afnode = node as AFTreeNode;
            if (afnode != null)
            {
                if (afnode.IsLoaded)
                {
                    if ((afnode.AFObject is AFElementTemplates) &&
                        (afnode.AFFilter is Type))
                    {
                        // Element templates collection
                        if (instanceType == (afnode.AFFilter as Type))
                        {
                            RefreshNode(afnode, false);
                        }
                    }
                    else
                    {
                        foreach (TreeNode child in node.Nodes)
                        {
                            RefreshTemplateOrganization(child, instanceType);
                        }
                    }
                }
            }
            else
            {
                foreach (TreeNode child in node.Nodes)
                {
                    RefreshTemplateOrganization(child, instanceType);
                }
            }
        }

        /// <summary>
        /// Same walk, but it refreshes nodes holding either AFBaseElements or AFElements, so both
        /// kinds of element collection pick up a changed ElementOrganization.
        /// </summary>
        internal void RefreshElementOrganization(TreeNode node)
        {
            AFTreeNode afnode = node as AFTreeNode;
            if (afnode != null)
            {
                if (afnode.IsLoaded)
                {
                    if ((afnode.AFObject is AFBaseElements) ||
                        (afnode.AFObject is AFElements))
                    {
                        RefreshNode(afnode, false);
                    }
                    else
                    {
                        foreach (TreeNode child in node.Nodes)
                        {
                            RefreshElementOrganization(child);
                        }
                    }
                }
            }
            else
            {
                foreach (TreeNode child in node.Nodes)
                {
                    RefreshElementOrganization(child);
                }
            }
        }

        /// <summary>
        /// Recurses through loaded AF branches and through plain nodes in the same way as the other
        /// walkers, but calls RefreshNode on no node.
        /// </summary>
        internal void RefreshModelOrganization(TreeNode node)
        {
            AFTreeNode afnode = node as AFTreeNode;
            if (afnode != null)
            {
                if (afnode.IsLoaded)
                {
                    foreach (TreeNode child in node.Nodes)
                    {
                        RefreshModelOrganization(child);
                    }
                }
            }
            else
            {
                foreach (TreeNode child in node.Nodes)
                {
                    RefreshModelOrganization(child);
                }
            }
        }

        /// <summary>
        /// Sets ignoreRefresh and returns the value it held before, so the caller can tell whether
        /// suppression was already on. EndIgnoreRefresh clears the flag to false however many Begin
        /// calls came before it.
        /// </summary>
        internal bool BeginIgnoreRefresh()
        {
            bool beginState = ignoreRefresh;
            ignoreRefresh = true;
            return beginState;
        }

        internal void EndIgnoreRefresh()
        {
            ignoreRefresh = false;
        }

        /// <summary>
        /// LabelEdit is switched on for the whole control before BeginEdit, because
        /// TreeNode.BeginEdit does not start an edit while the TreeView's LabelEdit is off.
        /// inLabelEdit records that this edit was started here. A null node does nothing.
        /// </summary>
        internal void RenameNode(TreeNode node)
        {
            if (node != null)
            {
                this.LabelEdit = true;
                inLabelEdit = true;
                node.BeginEdit();
            }
        }

        /// <summary>
        /// The nodes of the current defaults are looked up and queued for redraw before
        /// AFOperations.SetAsDefault runs, so the searches still find the old default and its
        /// drawing can be updated. The selected node, which is the new default, is queued after the
        /// change.
        /// </summary>
        internal void SetAsDefault(object afobject)
        {
            AFTreeNode theNode;

            PISystem pisystem = afobject as PISystem;
            if (pisystem != null)
            {
                // A new PISystems instance is used here only to read which system is currently the
                // default.
                theNode = FindNode(new PISystems().DefaultPISystem, null, null, null, null) as AFTreeNode;
                if (theNode != null)
                {
                    AddRedrawNode(theNode);
                }
            }
            AFDatabase database = afobject as AFDatabase;
            // The database lookup is limited to nodes under the selected node's parent, so it
            // needs a selected node that has a parent. Without one, no old default database is
            // queued.
            if (database != null && SelectedNode.Parent != null)
            {
                // Search for the node of the current default database
                theNode = FindNode(database.PISystem.Databases.DefaultDatabase, SelectedNode.Parent, null, null, null) as AFTreeNode;
                if (theNode != null)
                {
                    AddRedrawNode(theNode);
                }
            }
            // The attribute template's current default attribute is looked up only while
            // ShowAttributes is on.
            if (this.ShowAttributes)
            {
                AFAttributeTemplate aftemplate = afobject as AFAttributeTemplate;
                if (aftemplate != null)
                {
                    theNode = FindNode(aftemplate.ElementTemplate.DefaultAttribute, null, null, null, null) as AFTreeNode;
                    if (theNode != null)
                    {
                        AddRedrawNode(theNode);
                    }
                }
            }

            // This call performs the actual change of default. The surrounding code only decides
            // which nodes to redraw.
            AFOperations.SetAsDefault(afobject);

            AddRedrawNode(this.SelectedNode as AFTreeNode);
        }

        /// <summary>
        /// Maps the node's kind to the organization property it controls and sets it to ByName.
        /// doRefresh is true only when the value actually changes. For example, if
        /// ElementOrganization is already ByName, StartingDisplayIndex is left as it is. Element
        /// template nodes go through SetTemplateTypeOrganization, which does its own reset. Node
        /// kinds not listed change no setting. A null node does nothing.
        /// </summary>
        internal void SortByName(AFTreeNode theTreeNode)
        {
            if (theTreeNode != null)
            {
                bool doRefresh = false;
                if (theTreeNode is AFTreeNodeAnalysisTemplates)
                {
                    doRefresh = this.AnalysisTemplateOrganization != AFTreeOrganization.ByName;
                    this.AnalysisTemplateOrganization = AFTreeOrganization.ByName;
                }
                else if (theTreeNode is AFTreeNodeAnalyses)
                {
                    doRefresh = this.AnalysisOrganization != AFTreeOrganization.ByName;
                    this.AnalysisOrganization = AFTreeOrganization.ByName;
                }
                else if (theTreeNode is AFTreeNodeElementTemplates)
                {
                    AFTreeNodeElementTemplates afTreeNode = theTreeNode as AFTreeNodeElementTemplates;
                    SetTemplateTypeOrganization(afTreeNode, AFTreeOrganization.ByName);
                }
                else if (theTreeNode is AFTreeNodeTables)
                {
                    doRefresh = this.TableOrganization != AFTreeOrganization.ByName;
                    this.TableOrganization = AFTreeOrganization.ByName;
                }
                else if (theTreeNode is AFTreeNodeReferenceTypes)
                {
                    doRefresh = this.ReferenceTypeOrganization != AFTreeOrganization.ByName;
                    this.ReferenceTypeOrganization = AFTreeOrganization.ByName;
                }
                else if (theTreeNode is AFTreeNodeEventFrames
                    || theTreeNode is AFTreeNodeEventFrameSearch)
                {
                    doRefresh = this.EventFrameOrganization != AFTreeOrganization.ByName;
                    this.EventFrameOrganization = AFTreeOrganization.ByName;
                }
                else if (theTreeNode is AFTreeNodeTransfers
                    || theTreeNode is AFTreeNodeTransferSearch)
                {
                    doRefresh = this.TransferOrganization != AFTreeOrganization.ByName;
                    this.TransferOrganization = AFTreeOrganization.ByName;
                }
                else if (theTreeNode is AFTreeNodeElements)
                {
                    doRefresh = this.ElementOrganization != AFTreeOrganization.ByName;
                    this.ElementOrganization = AFTreeOrganization.ByName;
                }
                else if (theTreeNode is AFTreeNodeBaseElements)
                {
                    doRefresh = this.ElementOrganization != AFTreeOrganization.ByName;
                    this.ElementOrganization = AFTreeOrganization.ByName;
                }
                // Setting StartingDisplayIndex back to 0 makes the node's display start again from
                // its first child after the order changes.
                if (doRefresh)
                {
                    theTreeNode.StartingDisplayIndex = 0;
                }
            }
        }

        /// <summary>
        /// Time ordering applies only to event frame and transfer nodes, list or search. Any other
        /// node kind is ignored and its index is not reset.
        /// </summary>
        internal void SortByStartTime(AFTreeNode theTreeNode)
        {
            if (theTreeNode != null)
            {
                bool doRefresh = false;
                if (theTreeNode is AFTreeNodeEventFrames
                    || theTreeNode is AFTreeNodeEventFrameSearch)
                {
                    doRefresh = (this.EventFrameOrganization != AFTreeOrganization.ByStartTime);
                    this.EventFrameOrganization = AFTreeOrganization.ByStartTime;
                }
                else if (theTreeNode is AFTreeNodeTransfers
                    || theTreeNode is AFTreeNodeTransferSearch)
                {
                    doRefresh = (this.TransferOrganization != AFTreeOrganization.ByStartTime);
                    this.TransferOrganization = AFTreeOrganization.ByStartTime;
                }
                if (doRefresh)
                {
                    theTreeNode.StartingDisplayIndex = 0;
                }
            }
        }

        /// <summary>
        /// Same as SortByStartTime but with ByEndTime, again only for event frame and transfer
        /// nodes.
        /// </summary>
        internal void SortByEndTime(AFTreeNode theTreeNode)
        {
            if (theTreeNode != null)
            {
                bool doRefresh = false;
                if (theTreeNode is AFTreeNodeEventFrames
                    || theTreeNode is AFTreeNodeEventFrameSearch)
                {
                    doRefresh = (this.EventFrameOrganization != AFTreeOrganization.ByEndTime);
                    this.EventFrameOrganization = AFTreeOrganization.ByEndTime;
                }
                else if (theTreeNode is AFTreeNodeTransfers
                    || theTreeNode is AFTreeNodeTransferSearch)
                {
                    doRefresh = (this.TransferOrganization != AFTreeOrganization.ByEndTime);
                    this.TransferOrganization = AFTreeOrganization.ByEndTime;
                }
                if (doRefresh)
                {
                    theTreeNode.StartingDisplayIndex = 0;
                }
            }
        }

        /// <summary>
        /// Sets ByUnsorted for event frame and transfer nodes only. The index reset happens only
        /// when the previous value was a different organization.
        /// </summary>
        internal void SortByUnsorted(AFTreeNode theTreeNode)
        {
            if (theTreeNode != null)
            {
                bool doRefresh = false;
                if (theTreeNode is AFTreeNodeEventFrames
                    || theTreeNode is AFTreeNodeEventFrameSearch)
                {
                    doRefresh = (this.EventFrameOrganization != AFTreeOrganization.ByUnsorted);
                    this.EventFrameOrganization = AFTreeOrganization.ByUnsorted;
                }
                else if (theTreeNode is AFTreeNodeTransfers
                    || theTreeNode is AFTreeNodeTransferSearch)
                {
                    doRefresh = (this.TransferOrganization != AFTreeOrganization.ByUnsorted);
                    this.TransferOrganization = AFTreeOrganization.ByUnsorted;
                }
                if (doRefresh)
                {
                    theTreeNode.StartingDisplayIndex = 0;
                }
            }
        }

        /// <summary>
        /// Template inheritance applies to element templates (per instance type), analyses, event
        /// frames, transfers and both element node kinds. Analysis templates, tables and reference
        /// types are not handled here.
        /// </summary>
        internal void SortByTemplateInheritance(AFTreeNode theTreeNode)
        {
            if (theTreeNode != null)
            {
                bool doRefresh = false;
                if (theTreeNode is AFTreeNodeElementTemplates)
                {
                    AFTreeNodeElementTemplates afTreeNode = theTreeNode as AFTreeNodeElementTemplates;
                    SetTemplateTypeOrganization(afTreeNode, AFTreeOrganization.ByTemplateInheritance);
                }
                else if (theTreeNode is AFTreeNodeAnalyses)
                {
                    doRefresh = (this.AnalysisOrganization != AFTreeOrganization.ByTemplateInheritance);
                    this.AnalysisOrganization = AFTreeOrganization.ByTemplateInheritance;
                }
                else if (theTreeNode is AFTreeNodeEventFrames
                    || theTreeNode is AFTreeNodeEventFrameSearch)
                {
                    doRefresh = (this.EventFrameOrganization != AFTreeOrganization.ByTemplateInheritance);
                    this.EventFrameOrganization = AFTreeOrganization.ByTemplateInheritance;
                }
                else if (theTreeNode is AFTreeNodeTransfers
                    || theTreeNode is AFTreeNodeTransferSearch)
                {
                    doRefresh = (this.TransferOrganization != AFTreeOrganization.ByTemplateInheritance);
                    this.TransferOrganization = AFTreeOrganization.ByTemplateInheritance;
                }
                else if (theTreeNode is AFTreeNodeElements)
                {
                    doRefresh = (this.ElementOrganization != AFTreeOrganization.ByTemplateInheritance);
                    this.ElementOrganization = AFTreeOrganization.ByTemplateInheritance;
                }
                else if (theTreeNode is AFTreeNodeBaseElements)
                {
                    doRefresh = (this.ElementOrganization != AFTreeOrganization.ByTemplateInheritance);
                    this.ElementOrganization = AFTreeOrganization.ByTemplateInheritance;
                }
                if (doRefresh)
                {
                    theTreeNode.StartingDisplayIndex = 0;
                }
            }
        }

        /// <summary>
        /// Category grouping covers the widest set of node kinds of all the SortBy methods. It
        /// includes analysis templates, tables and reference types, which the time and inheritance
        /// orderings skip.
        /// </summary>
        internal void SortByCategory(AFTreeNode theTreeNode)
        {
            if (theTreeNode != null)
            {
                bool doRefresh = false;
                if (theTreeNode is AFTreeNodeAnalysisTemplates)
                {
                    doRefresh = (this.AnalysisTemplateOrganization != AFTreeOrganization.ByCategory);
                    this.AnalysisTemplateOrganization = AFTreeOrganization.ByCategory;
                }
                else if (theTreeNode is AFTreeNodeAnalyses)
                {
                    doRefresh = (this.AnalysisOrganization != AFTreeOrganization.ByCategory);
                    this.AnalysisOrganization = AFTreeOrganization.ByCategory;
                }
                else if (theTreeNode is AFTreeNodeElementTemplates)
                {
                    AFTreeNodeElementTemplates afTreeNode = theTreeNode as AFTreeNodeElementTemplates;
                    SetTemplateTypeOrganization(afTreeNode, AFTreeOrganization.ByCategory);
                }
                else if (theTreeNode is AFTreeNodeTables)
                {
                    doRefresh = (this.TableOrganization != AFTreeOrganization.ByCategory);
                    this.TableOrganization = AFTreeOrganization.ByCategory;
                }
                else if (theTreeNode is AFTreeNodeReferenceTypes)
                {
                    doRefresh = (this.ReferenceTypeOrganization != AFTreeOrganization.ByCategory);
                    this.ReferenceTypeOrganization = AFTreeOrganization.ByCategory;
                }
                else if (theTreeNode is AFTreeNodeEventFrames
                    || theTreeNode is AFTreeNodeEventFrameSearch)
                {
                    doRefresh = (this.EventFrameOrganization != AFTreeOrganization.ByCategory);
                    this.EventFrameOrganization = AFTreeOrganization.ByCategory;
                }
                else if (theTreeNode is AFTreeNodeTransfers
                    || theTreeNode is AFTreeNodeTransferSearch)
                {
                    doRefresh = (this.TransferOrganization != AFTreeOrganization.ByCategory);
                    this.TransferOrganization = AFTreeOrganization.ByCategory;
                }
                else if (theTreeNode is AFTreeNodeElements)
                {
                    doRefresh = (this.ElementOrganization != AFTreeOrganization.ByCategory);
                    this.ElementOrganization = AFTreeOrganization.ByCategory;
                }
                else if (theTreeNode is AFTreeNodeBaseElements)
                {
                    doRefresh = (this.ElementOrganization != AFTreeOrganization.ByCategory);
                    this.ElementOrganization = AFTreeOrganization.ByCategory;
                }
                if (doRefresh)
                {
                    theTreeNode.StartingDisplayIndex = 0;
                }
            }
        }

        /// <summary>
        /// Template-reference ordering applies only to element templates (per instance type) and
        /// the two element node kinds.
        /// </summary>
        internal void SortByTemplateReferences(AFTreeNode theTreeNode)
        {
            if (theTreeNode != null)
            {
                bool doRefresh = false;
                if (theTreeNode is AFTreeNodeElementTemplates)
                {
                    AFTreeNodeElementTemplates afTreeNode = theTreeNode as AFTreeNodeElementTemplates;
                    SetTemplateTypeOrganization(afTreeNode, AFTreeOrganization.ByTemplateReferences);
                }
                else if (theTreeNode is AFTreeNodeElements)
                {
                    doRefresh = (this.ElementOrganization != AFTreeOrganization.ByTemplateReferences);
                    this.ElementOrganization = AFTreeOrganization.ByTemplateReferences;
                }
                else if (theTreeNode is AFTreeNodeBaseElements)
                {
                    doRefresh = (this.ElementOrganization != AFTreeOrganization.ByTemplateReferences);
                    this.ElementOrganization = AFTreeOrganization.ByTemplateReferences;
                }
                if (doRefresh)
                {
                    theTreeNode.StartingDisplayIndex = 0;
                }
            }
        }

        /// <summary>
        /// The node's AFFilter Type selects which of six per-type template organization properties
        /// is set. For example, filter typeof(AFEventFrame) with ByCategory while
        /// EventFrameTemplateOrganization is ByName sets it to ByCategory and resets
        /// StartingDisplayIndex to 0. A null filter, a non-Type filter or a Type not listed changes
        /// nothing.
        /// </summary>
        void SetTemplateTypeOrganization(AFTreeNodeElementTemplates treeNode, AFTreeOrganization treeOrganization)
        {
            if (treeNode != null)
            {
                Type aftype = treeNode.AFFilter as Type;
                if (aftype != null)
                {
                    bool doRefresh = false;
                    if (aftype == typeof(AFCase))
                    {
                        doRefresh = (this.CaseTemplateOrganization != treeOrganization);
                        this.CaseTemplateOrganization = treeOrganization;
                    }
                    else if (aftype == typeof(AFElement))
                    {
                        doRefresh = (this.ElementTemplateOrganization != treeOrganization);
                        this.ElementTemplateOrganization = treeOrganization;
                    }
                    else if (aftype == typeof(AFEventFrame))
                    {
                        doRefresh = (this.EventFrameTemplateOrganization != treeOrganization);
                        this.EventFrameTemplateOrganization = treeOrganization;
                    }
                    else if (aftype == typeof(AFModel))
                    {
                        doRefresh = (this.ModelTemplateOrganization != treeOrganization);
                        this.ModelTemplateOrganization = treeOrganization;
                    }
                    else if (aftype == typeof(AFNotification))
                    {
                        doRefresh = (this.NotificationTemplateOrganization != treeOrganization);
                        this.NotificationTemplateOrganization = treeOrganization;
                    }
                    else if (aftype == typeof(AFTransfer))
                    {
                        doRefresh = (this.TransferTemplateOrganization != treeOrganization);
                        this.TransferTemplateOrganization = treeOrganization;
                    }

                    if (doRefresh)
                    {
                        treeNode.StartingDisplayIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Flips ShowAttributes and queues each top-level AF node for refresh. Only nodes directly
        /// in this.Nodes are queued here, not their descendants.
        /// </summary>
        internal void ToggleShowAttributes()
        {
            this.ShowAttributes = !this.ShowAttributes;
            foreach (TreeNode node in this.Nodes)
            {
                if (node is AFTreeNode)
                {
                    AddRefreshNode(node as AFTreeNode);
                }
            }
        }

        /// <summary>
        /// Same as ToggleShowAttributes but for ShowPorts.
        /// </summary>
        internal void ToggleShowPorts()
        {
            this.ShowPorts = !this.ShowPorts;
            foreach (TreeNode node in this.Nodes)
            {
                if (node is AFTreeNode)
                {
                    AddRefreshNode(node as AFTreeNode);
                }
            }
        }

        /// <summary>
        /// Sets the root object to be used for populating the tree view.
        /// </summary>
        /// <param name="root">The root object.</param>
        /// <param name="rootcontext">The context of the root object.</param>
        /// <param name="rootpath">The path of the root object.</param>
        public void ReplaceAFRoot(Object root, Object rootcontext, string rootpath)
        {
            // The handler is detached from the old root before the root fields are overwritten.
            // After that point, afroot no longer refers to the object the handler was attached to.
            if (rootChangedEventHandler != null)
            {
                try
                {
                    IAFChangedEvent fromRoot = afroot as IAFChangedEvent;
                    // If we have a new root collection, then the root type may not be IAF... but the owner is.
                    if (fromRoot == null && root is AFCollection)
                    {
                        fromRoot = AFHelper.GetOwningObject(afroot) as IAFChangedEvent;
                    }
                    if (fromRoot != null)
                    {
                        fromRoot.Changed -= rootChangedEventHandler;
                    }
                }
                catch (System.Exception) { /* This can fail if Root has been removed */ }
                // The handler reference is cleared even when detaching failed, so a later call
                // does not try to remove it again.
                rootChangedEventHandler = null;
            }
            try
            {
                // BeginUpdate is paired with EndUpdate in the finally block, so the early return
                // for a null root still resumes painting.
                BeginUpdate();

                TreeNode theRoot = null;
                // The root, context and path fields are set before the path is derived, because
                // the steps below read afroot.
                afroot = root as Object;    // This might not be an AFElement...
                afrootcontext = rootcontext;
                afrootpath = rootpath;

                querydate = AFHelper.QueryDate(afroot);

                // When no path is given, one is derived from the root. Transfer and event frame
                // lists and searches use their database, written as \\System\Database\. For
                // example, system Srv and database Db give \\Srv\Db\. An AFObject uses its own
                // path. A collection uses its owner's path plus that owner's delimiter. Anything
                // else, or a list or search with no database, gets an empty path or keeps the
                // value passed in.
                if (String.IsNullOrEmpty(afrootpath))
                {
                    if (root is AFNamedCollectionList<AFTransfer>)
                    {
                        AFDatabase database = (root as IAFList).Database;
                        if (database != null)
                        {
                            afrootpath = String.Format(CultureInfo.CurrentCulture, "\\\\{0}\\{1}\\", database.PISystem.Name, database.Name);
                        }
                    }
                    else if (root is AFTransferSearch)
                    {
                        AFDatabase database = (root as AFTransferSearch).Database;
                        if (database != null)
                        {
                            afrootpath = String.Format(CultureInfo.CurrentCulture, "\\\\{0}\\{1}\\", database.PISystem.Name, database.Name);
                        }
                    }
                    else if (root is AFEventFrames)
                    {
                        AFDatabase database = (root as IAFList).Database;
                        if (database != null)
                        {
                            afrootpath = String.Format(CultureInfo.CurrentCulture, "\\\\{0}\\{1}\\", database.PISystem.Name, database.Name);
                        }
                    }
                    else if (root is AFEventFrameSearch)
                    {
                        AFDatabase database = (root as AFEventFrameSearch).Database;
                        if (database != null)
                        {
                            afrootpath = String.Format(CultureInfo.CurrentCulture, "\\\\{0}\\{1}\\", database.PISystem.Name, database.Name);
                        }
                    }
                    else if (root is AFObject)
                    {
                        AFObject afobject = root as AFObject;
                        afrootpath = afobject.GetPath();
                    }
                    else if (root is AFCollection)
                    {
                        AFObject afobject = AFHelper.GetOwningObject(root) as AFObject;
                        if (afobject != null)
                        {
                            afrootpath = afobject.GetPath() + AFHelper.PathDelimiter(afobject);
                        }
                        else
                        {
                            afrootpath = String.Empty;
                        }
                    }
                    else
                    {
                        afrootpath = String.Empty;
                    }
                }

                // A null root returns after the old handler has been removed and the fields
                // cleared, without creating any nodes.
                if (afroot == null)
                {
                    return;
                }
                else if ((afroot is System.Collections.IList)
                    && !(afroot is AFCollection)
                    && !(afroot is AFBaseSearches))   // base search is an IList
                {
                    // This could be a new tree with multiple roots (internal collection of the control)
                    bool firstFirstNode = true;
                    this.ShowPlusMinus = true;
                    this.ShowLines = false;
                    // Each item becomes a top-level node carrying the shared root context. Only
                    // the first item's node is loaded up front. firstFirstNode turns false after
                    // the first item even when that item produced no AF node, in which case no
                    // node is loaded.
                    foreach (object aroot in (afroot as System.Collections.IList))
                    {
                        theRoot = Create(null, aroot); // This may be an IAFSortedList / not an AFElement
                        AFTreeNode afRoot = theRoot as AFTreeNode;
                        if (theRoot != null && afRoot != null)
                        {
                            afRoot.AFContext = rootcontext;
                        }
                        if (firstFirstNode && afRoot != null)
                        {
                            afRoot.Load();
                        }
                        firstFirstNode = false;
                    }

                    if (afroot is AFCollection)
                    {
                        IAFChangedEvent fromRoot = AFHelper.GetOwningObject(afroot) as IAFChangedEvent;
                        if (fromRoot != null)
                        {
                            rootChangedEventHandler = OnRootCollectionChangedEvent;
                            fromRoot.Changed += rootChangedEventHandler;
                        }
                    }
                }
                else
                {
                    // Single-root case. The root is created as a top-level node and is loaded and
                    // expanded immediately.
                    this.ShowRootLines = false;
                    theRoot = Create(null, afroot);  // This may be an IAFSortedList / not an AFElement

                    // When more than one top-level node exists after Create, the first is removed
                    // and the new root node is moved to position 0.
                    if (this.Nodes.Count > 1)
                    {
                        this.Nodes[0].Remove();
                        theRoot.Remove();
                        this.Nodes.Insert(0, theRoot);
                    }
                    if (theRoot != null)
                    {
                        AFTreeNode afRoot = theRoot as AFTreeNode;
                        if (afRoot != null)
                        {
                            afRoot.AFContext = rootcontext;
                            afRoot.Load();
                        }
                        theRoot.Expand();
                    }

                    // Transfer and event frame search roots get extra event wiring through these
                    // helpers in addition to the Changed subscription below.
                    if (afroot is AFTransferSearch)
                    {
                        AddEventAFTransferSearch(afroot as AFTransferSearch);
                    }
                    else if (afroot is AFEventFrameSearch)
                    {
                        AddEventAFEventFrameSearch(afroot as AFEventFrameSearch);
                    }

                    // The handler is kept in rootChangedEventHandler so the next ReplaceAFRoot
                    // call can detach it from this root.
                    IAFChangedEvent fromRoot = afroot as IAFChangedEvent;
                    if (fromRoot != null)
                    {
                        rootChangedEventHandler = OnRootObjectChangedEvent;
                        fromRoot.Changed += rootChangedEventHandler;
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        #region Root Node Events
        /// <summary>
        /// Event raised when the paste operation is active.
        /// </summary>
        [Description("Event raised when the paste operation is active.")]
        [Category("AF")]
        internal event RootNodeChangedEventHandler RootNodeChangedEvent;

        /// <summary>
        /// Raises RootNodeChangedEvent only when it has subscribers. MakeRootNode passes true and
        /// ResetRootNode passes false.
        /// </summary>
        private void OnRootNodeChangedEventHandler(RootChangedEventArgs e)
        {
            if (RootNodeChangedEvent != null)
            {
                RootNodeChangedEvent(this, e);
            }
        }
        #endregion

        /// <summary>
        /// When AFRoot differs from defaultRoot, one saved root level is popped first. AFRoot is
        /// then assigned only if it still differs after that pop. Finally inObj is selected and
        /// made the new root, which pushes the current root onto the stack. A null defaultRoot
        /// returns before layout is suspended. Any exception ends the operation silently, and the
        /// finally block always resumes layout and painting.
        /// </summary>
        internal void MakeRootNode(IAFList defaultRoot, object inObj)
        {
            if (defaultRoot == null)
            {
                return;
            }
            try
            {
                this.SuspendLayout();
                this.BeginUpdate();
                // ResetRootNode pops only one level, which is why the second comparison is needed.
                if (!object.Equals(AFRoot, defaultRoot)) { ResetRootNode(); }
                if (!object.Equals(AFRoot, defaultRoot)) { AFRoot = defaultRoot; }
                if (inObj != null)
                {
                    SelectNode(inObj, null, null, null, false);
                    MakeRootNode();
                }
            }
            catch (System.Exception)
            {
                // Do nothing, just stop performing the MakeRootNode() operation
                // if we encounter an exception
            }
            finally
            {
                this.EndUpdate();
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Saves the current root, context and path as an AFTreeRootNode on the stack, then
        /// re-roots the tree at the selected node's object, context and path. The stack is created
        /// on first use. With no selection, or a selection that is not an AF node, nothing is
        /// pushed and the root is unchanged.
        /// </summary>
        internal void MakeRootNode()
        {
            AFTreeNode theNode = this.SelectedNode as AFTreeNode;
            if (theNode != null)
            {
                if (this.afrootStack == null)
                {
                    this.afrootStack = new Stack<AFTreeRootNode>();
                }

                AFTreeRootNode previousRoot = new AFTreeRootNode(afroot, afrootcontext, afrootpath);
                afrootStack.Push(previousRoot);

                // Set the new AF root attributes
                InternalSetAFRoot(theNode.AFObject, theNode.AFContext, theNode.AFPath);

                // The event with true is raised only when afroot now refers to the selected node's
                // object after InternalSetAFRoot.
                if (theNode.AFObject == afroot)
                {
                    // Raise an event indicating that the initial Tree Root Node has been replaced
                    this.OnRootNodeChangedEventHandler(new RootChangedEventArgs(true));
                }
            }
        }

        /// <summary>
        /// Restores the most recently saved root. The stack is set to null once it is empty, so a
        /// later call with nothing saved is a no-op rather than a Pop on an empty stack. The event
        /// with false is raised only when afroot now refers to the restored root.
        /// </summary>
        internal void ResetRootNode()
        {
            if (this.afrootStack != null)
            {
                AFTreeRootNode previousRoot = this.afrootStack.Pop();
                // Reset the old AF root attributes
                InternalSetAFRoot(previousRoot.root, previousRoot.rootcontext, previousRoot.rootpath);

                if (this.afrootStack.Count <= 0)
                {
                    this.afrootStack = null;
                }

                if (previousRoot.root == afroot)
                {
                    // Raise an event indicating that the initial Tree Root Node has been restored
                    this.OnRootNodeChangedEventHandler(new RootChangedEventArgs(false));
                }
            }
        }

        /// <summary>
        /// Both locals start as the selected node. If the selected node holds one of the pending
        /// new-search objects, that search node is updated and the method returns early. In that
        /// case the SDK refresh, the node refresh and the refresh event are all skipped.
        /// </summary>
        internal void Refresh(Object selection, string selectedpath)
        {
            AFTreeNode selectedTreeNode = null;
            AFTreeNode afTreeNode = this.SelectedNode as AFTreeNode;
            selectedTreeNode = SelectedNode as AFTreeNode;
            if (selectedTreeNode != null)
            {
                if (mNewEventFrameSearchTreeNode != null && selectedTreeNode.AFObject == mNewEventFrameSearchTreeNode)
                {
                    UpdateExistingNewEventFrameSearchTreeNode(mNewEventFrameSearchTreeNode.Database, true);
                    return;
                }
                else if (mNewTransferSearchTreeNode != null && selectedTreeNode.AFObject == mNewTransferSearchTreeNode)
                {
                    UpdateExistingNewTransferSearchTreeNode(mNewTransferSearchTreeNode.Database, true);
                    return;
                }
            }
            // The SDK-level refresh is skipped for transfer and event frame search objects. Other
            // search types still reach the ResetSearch step below.
            if (selectedTreeNode != null 
                && !(selectedTreeNode.AFObject is AFTransferSearch)
                && !(selectedTreeNode.AFObject is AFEventFrameSearch))
            {
                DoSDKRefresh(selectedTreeNode, true);
            }

            if (selectedTreeNode != null && selectedTreeNode.AFObject is AFSearchBase)
            {
                (selectedTreeNode.AFObject as AFSearchBase).ResetSearch();
            }

            // RefreshNode is called even when nothing is selected, which passes a null node.
            this.RefreshNode(selectedTreeNode, false, false, true);

            if (afTreeNode != null && afTreeNode != selectedTreeNode && afTreeNode.AFObject != null)
            {
                SelectedNode = null;
                NextObjectToShow = afTreeNode.AFObject;
                IgnoreSelectionChange = true;
                mNextPathToShow = selectedpath + @"\" + AFHelper.GetName(afTreeNode.AFObject);
            }

            // The control-wide refresh event is raised after the node refresh, for the selected
            // node's object.
            if (afTreeNode != null && afTreeNode.AFObject != null)
            {
                AFOperations.AFControlEventManager.RaiseRefreshEvent(this, afTreeNode.AFObject);
            }
        }

        /// <summary>
        /// Deleting the tree's root object is refused with an error message.
        /// </summary>
        internal void Delete(Object selection, string selectedpath)
        {
            if (selection != null && selection == AFRoot)
            {
                DrawingHelper.DisplayErrorMessage(this, AFMenu.GetMenuText(AFMenu.MenuCommand.Delete, true), null, OSIsoft.AF.UI.Properties.Resources.ERR_CannotDeleteRoot);
                return;
            }

            // The identity comes from the selection argument, while the search-result test below
            // uses the selected node's own Identity.
            AFIdentity identity = AFHelper.GetIdentity(selection);

            AFTreeNode afTreeNode = SelectedNode as AFTreeNode;

            // A search-result node is cleared and removed from the top-level Nodes only after the
            // user answers Yes or OK. Any other answer leaves it in place.
            if (afTreeNode != null && afTreeNode.Identity == AFIdentity.SearchResult)
            {
                // Clean up notification results
                AFSearchResult searchResult = afTreeNode.AFObject as AFSearchResult;
                if (searchResult != null)
                {
                    DialogResult  answer = DrawingHelper.ShowQuestionMessage(this, OSIsoft.AF.UI.Properties.Resources.TITLE_Delete, null,
                        string.Format(CultureInfo.CurrentCulture, OSIsoft.AF.UI.Properties.Resources.MSG_DeleteSearchResult, searchResult.Text));
                    if ((answer == DialogResult.Yes) || (answer == DialogResult.OK))
                    {
                        afTreeNode.Clear();
                        Nodes.Remove(SelectedNode);
                    }
                }
            }
            else if (identity == AFIdentity.SearchFolder)
            {
                if (afTreeNode != null)
                {
                    afTreeNode.Clear();
                }
                Nodes.Remove(SelectedNode);
            }
            else
            {
                // Every other selection is passed to AFOperations.Delete with the control's
                // AFContext.
                AFOperations.Delete(this, selection, AFContext, true);
            }
        }
    }
}
