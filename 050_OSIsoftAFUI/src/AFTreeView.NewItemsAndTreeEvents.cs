/*
 * Handles the tree view's commands for creating new items, removing links and editing search
 * criteria, and overrides the tree control's select, expand, collapse, key, label-edit and click
 * handling. New and DeleteLink look at the selected object and at the AF object held by the
 * selected node's parent to choose the collection, parent or path to work on, then hand the work
 * to AFOperations. After an item is created, NextObjectToShow and mNextPathToShow (the selected
 * path, a backslash and the new name) are set, and most branches register the item with
 * AddNewPendingObject so it can be selected later. The search-criteria methods store the chosen
 * criteria on the search or the node, then call RefreshNode so the node offers a refresh. Keys are
 * turned into menu commands through AFMenu.KeyToCommand and MenuSelect, and OnBeforeExpand loads a
 * node's children the first time it opens.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Security.Permissions;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// This custom control is used to browse the AF Model/Analysis and now EventFrames, Transfers and Notifications.
    /// </summary>
    public partial class AFTreeView : System.Windows.Forms.TreeView
    {
        #region Internal methods

        /// <summary>
        /// Unlinks the selected element or event frame from its container. The container comes from
        /// the selected node's parent. With no parent, or a parent holding a database or a
        /// top-level collection, the item is unlinked from its database. With a parent element or
        /// event frame, it is unlinked from that parent. With any other parent it is unlinked by
        /// path. Other selections, and calls with no selected node, do nothing.
        /// </summary>
        internal void DeleteLink(object selection, string selectedpath)
        {
            // The tree's own root object has no container to be unlinked from, so an error titled
            // with the Delete menu text is shown instead.
            if (selection != null && selection == this.AFRoot)
            {
                DrawingHelper.DisplayErrorMessage(this, 
                    AFMenu.GetMenuText(AFMenu.MenuCommand.Delete, true), 
                    null, 
                    Properties.Resources.ERR_CannotDeleteRoot);
                return;
            }

            // SelectedNode is read for its Parent below, so nothing is done unless a node is
            // selected.
            if (this.SelectedNode != null)
            {
                if (selection is AFElement)
                {
                    AFElement e = selection as AFElement;
                    // A null parent means the selected node sits at the top of the tree, so the
                    // database is the container.
                    AFTreeNode parent = this.SelectedNode.Parent as AFTreeNode;
                    if (parent == null)
                    {
                        AFOperations.DeleteLink(this, e, e.Database, true);
                    }
                    else
                    {
                        if (parent.AFObject is AFDatabase)
                        {
                            AFOperations.DeleteLink(this, e, e.Database, true);
                        }
                        else if (parent.AFObject is AFElements)
                        {
                            AFOperations.DeleteLink(this, e, e.Database, true);
                        }
                        else if (parent.AFObject is AFElement)
                        {
                            AFOperations.DeleteLink(this, e, (parent.AFObject as AFElement), true);
                        }
                        else
                        {
                            // Any other parent kind is handled through a path: selectedpath is
                            // used unless it is null or empty, in which case the parent node's
                            // AFPath is used.
                            AFOperations.DeleteLink(this, e, string.IsNullOrEmpty(selectedpath) ? parent.AFPath : selectedpath, true);
                        }
                    }
                }
                else if (selection is AFEventFrame)
                {
                    AFEventFrame e = selection as AFEventFrame;
                    AFTreeNode parent = this.SelectedNode.Parent as AFTreeNode;
                    if (parent == null)
                    {
                        AFOperations.DeleteLink(this, e, e.Database, true);
                    }
                    else
                    {
                        if (parent.AFObject is AFDatabase)
                        {
                            AFOperations.DeleteLink(this, e, e.Database, true);
                        }
                        else if (parent.AFObject is AFEventFrames)
                        {
                            AFOperations.DeleteLink(this, e, e.Database, true);
                        }
                        else if (parent.AFObject is AFEventFrame)
                        {
                            AFOperations.DeleteLink(this, e, (parent.AFObject as AFEventFrame), true);
                        }
                        else if (e.IsRoot)
                        {
                            AFOperations.DeleteLink(this, e, string.IsNullOrEmpty(selectedpath) ? parent.AFPath : selectedpath, true);
                        }
                        else
                        {
                            AFOperations.Delete(this, e, this.AFContext, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new object for a menu command, using the current selection and its tree
        /// position. The branches are tested in order and the first match wins, so the specific
        /// element, model, event frame, transfer and analysis-template cases must stay ahead of the
        /// generic list of shown-item commands. Anything that matches no branch goes to
        /// PerformCommand, and nothing is queued for showing.
        /// </summary>
        internal void New(AFMenu.MenuCommand mergeIndex, object selection, string selectedpath)
        {
            // Save any pending changes
            AFEventFrame tmpEventFrame = selection as AFEventFrame;
            // Pending edits on the selection are applied before anything new is created; an event
            // frame selection skips this step.
            if (tmpEventFrame == null)
            {
                AFOperations.ApplyChanges(selection);
            }

            if (mergeIndex == AFMenu.MenuCommand.NewElement && selection is AFElement)
            {
                AFElement element = selection as AFElement;
                // The parent of the selected node decides which collection receives the new
                // element, so a node must be selected here.
                AFTreeNode parent = this.SelectedNode.Parent as AFTreeNode;
                AFElements elements;
                // No parent, or a database parent, gives the database's top-level Elements. An
                // AFElements parent gives that collection, and an element parent gives its
                // children. Any other parent makes the new element a child of the selected element
                // itself.
                if (parent == null)
                {
                    elements = element.Database.Elements;
                }
                else if (parent.AFObject is AFDatabase)
                {
                    elements = element.Database.Elements;
                }
                else if (parent.AFObject is AFElements)
                {
                    elements = parent.AFObject as AFElements;
                }
                else if (parent.AFObject is AFElement)
                {
                    elements = ((AFElement)parent.AFObject).Elements;
                }
                else
                {
                    elements = element.Elements;
                }
                AFElement tmp = AFOperations.NewElement(this, elements, null, null, null, null, false);
                if (this.ShowElements)
                {
                    this.NextObjectToShow = tmp;
                    // The path to show is the selected path plus the new name, for example a
                    // selected path of Plant\Area1 and a new element named Element1 give
                    // Plant\Area1\Element1.
                    mNextPathToShow = selectedpath + @"\" + AFHelper.GetName(tmp);
                }
            }
            else if (mergeIndex == AFMenu.MenuCommand.NewModel && selection is AFElement)
            {
                AFElement element = selection as AFElement;
                // Picks the target collection by the same parent rules as the NewElement branch
                // above, but creates a model.
                AFTreeNode parent = this.SelectedNode.Parent as AFTreeNode;
                AFElements elements;
                if (parent == null)
                {
                    elements = element.Database.Elements;
                }
                else if (parent.AFObject is AFDatabase)
                {
                    elements = element.Database.Elements;
                }
                else if (parent.AFObject is AFElements)
                {
                    elements = parent.AFObject as AFElements;
                }
                else if (parent.AFObject is AFElement)
                {
                    elements = ((AFElement)parent.AFObject).Elements;
                }
                else
                {
                    elements = element.Elements;
                }
                AFModel tmp = AFOperations.NewModel(this, elements, null, null, null, null, false);
                if (this.ShowElements)
                {
                    this.NextObjectToShow = tmp;
                    mNextPathToShow = selectedpath + @"\" + AFHelper.GetName(tmp);
                }
            }
            else if (mergeIndex == AFMenu.MenuCommand.NewEventFrame && selection is AFEventFrame)
            {
                // Create a new event frame
                AFEventFrame eventFrame = selection as AFEventFrame;
                // Get the parent of the selected node in the tree view
                AFTreeNode parent = this.SelectedNode.Parent as AFTreeNode;

                // Exactly one of these targets is set by the parent checks below. The database is
                // used when there is no parent, when the parent holds a database, or when it holds
                // an event frame search. A collection is used otherwise.
                AFDatabase oDB = null;
                AFEventFrames eventFrames = null;

                // Find out what the Parent of the selection contains
                if (parent == null)
                {
                    oDB = eventFrame.Database;
                }
                else if (parent.AFObject is AFDatabase)
                {
                    oDB = parent.AFObject as AFDatabase;
                }
                else if (parent.AFObject is AFEventFrameSearch)
                {
                    oDB = ((AFEventFrameSearch)parent.AFObject).Database;
                }
                else if (parent.AFObject is AFEventFrames)
                {
                    eventFrames = parent.AFObject as AFEventFrames;
                }
                else if (parent.AFObject is AFEventFrame)
                {
                    eventFrames = ((AFEventFrame)parent.AFObject).EventFrames; // find the child collection of parent
                }
                else
                {
                    eventFrames = eventFrame.EventFrames;
                }

                // tmp stays null when no target was found, and then nothing is shown or
                // registered.
                AFEventFrame tmp = null;
                if (eventFrames != null)
                {
                    tmp = AFOperations.NewEventFrame(this, eventFrames, null, null, null, null, false);
                }
                else if(null != oDB)
                {
                    tmp = AFOperations.NewEventFrame(this, oDB, null, null, null, null, false);
                }

                if (this.ShowEventFrames && tmp != null)
                {
                    // When the new frame was created under an event frame search node, it is added
                    // to that search's results if missing, and the node is reloaded so it appears
                    // there.
                    AFEventFrameSearch eventFrameSearch = (parent == null) ? null : parent.AFObject as AFEventFrameSearch;
                    if (eventFrameSearch != null)
                    {
                        // Make sure that the event frame search contains the new event frame
                        if (!eventFrameSearch.EventFrames.Contains(tmp))
                        {
                            // Add it
                            eventFrameSearch.EventFrames.Add(tmp);
                        }

                        // Refresh it in the treeview
                        if (parent != null)
                        { 
                            parent.Reload();
                        }
                    }

                    this.NextObjectToShow = tmp;
                    mNextPathToShow = selectedpath + @"\" + AFHelper.GetName(tmp);
                }
                if (tmp != null)
                {
                    // The new frame is registered as pending whether or not event frames are
                    // shown.
                    AddNewPendingObject(tmp);
                }
            }
            else if (mergeIndex == AFMenu.MenuCommand.NewTransfer && this.ShowTransfers)
            {
                // Creates a transfer through PerformCommand against the selection's database, then
                // adds it to a search's results when the selection is a transfer search or a
                // transfer under one.
                AFTreeNode parent = this.SelectedNode.Parent as AFTreeNode;
                AFDatabase oDB = AFHelper.GetDatabase(selection);
                // Without a database there is nowhere to create the transfer, so the command is
                // dropped.
                if (oDB == null)
                {
                    return;
                }
                AFTransfer tmp = AFOperations.PerformCommand(this, mergeIndex, oDB, this.AFContext, this.AFFilter, selectedpath, false) as AFTransfer;

                AFTransferSearch search = null;
                AFNamedCollectionList<AFTransfer> transfers = null;
                // Under the searches container, the new transfer is only queued to be shown; it is
                // not added to any result list.
                if (selection is AFBaseSearches)
                {
                    if (tmp != null)
                    {
                        this.NextObjectToShow = tmp;
                        mNextPathToShow = selectedpath + @"\" + AFHelper.GetName(tmp);
                    }
                }
                else if (selection is AFTransferSearch)
                {
                    // With the search node itself selected, that node, rather than its parent, is
                    // the one reloaded later.
                    parent = this.SelectedNode as AFTreeNode;
                    search = selection as AFTransferSearch;
                    if (search != null)
                    {
                        transfers = search.Transfers;
                    }
                }
                else if (selection is AFTransfer)
                {
                    if (parent != null)
                    {
                        search = parent.AFObject as AFTransferSearch;
                        if (search != null)
                        {
                            transfers = search.Transfers;
                            // The selected node is a sibling transfer here, so the path to show is
                            // rebuilt from the search node's full path.
                            selectedpath = parent.FullPath;
                        }
                    }
                }

                if (transfers != null && tmp != null)
                {
                    if (!transfers.Contains(tmp))
                    {
                        // A search that has never run is run first, and Transfers is read again so
                        // the new transfer is added to the list the search now holds.
                        if (search != null && !search.SearchExecuted)
                        {
                            // ensure the transfers are loaded if    
                            // a new transfer is created by the user
                            search.DoSearch(true, new SearchUpdatedEventArgs(this));

                            transfers = search.Transfers;
                        }

                        transfers.Add(tmp);
                    }

                    if (parent != null)
                    { 
                        // After the add, the node is reloaded and listeners of the search are told
                        // it changed, then the new transfer is queued to be shown.
                        parent.Reload();
                    }

                    if (search != null)
                    {
                        search.InvokeSearchUpdated(new SearchUpdatedEventArgs(this));
                    }

                    this.NextObjectToShow = tmp;
                    mNextPathToShow = selectedpath + @"\" + AFHelper.GetName(tmp);
                }

                if (tmp != null)
                {
                    AddNewPendingObject(tmp);
                }
            }
            else if (mergeIndex == AFMenu.MenuCommand.NewEventFrame && this.ShowEventFrames)
            {
                // Same flow as the transfer branch, for event frames. It is only reached when the
                // selection is not an event frame, since that case was taken by the earlier
                // NewEventFrame branch.
                AFTreeNode parent = this.SelectedNode.Parent as AFTreeNode;
                AFDatabase oDB = AFHelper.GetDatabase(selection);
                if (oDB == null)
                {
                    return;
                }
                // tmp is null if the command returned something other than an event frame, and
                // then no search list is touched.
                AFEventFrame tmp = AFOperations.PerformCommand(this, mergeIndex, oDB, this.AFContext, this.AFFilter, selectedpath, false) as AFEventFrame;

                AFEventFrameSearch search = null;
                AFNamedCollectionList<AFEventFrame> eventFrames = null;
                if (selection is AFBaseSearches)
                {
                    if (selection is AFBaseSearches && tmp != null)
                    {
                        this.NextObjectToShow = tmp;
                        mNextPathToShow = selectedpath + @"\" + AFHelper.GetName(tmp);
                    }
                }
                else if (selection is AFEventFrameSearch)
                {
                    parent = this.SelectedNode as AFTreeNode;
                    search = selection as AFEventFrameSearch;
                    if (search != null)
                    {
                        eventFrames = search.EventFrames;
                    }
                }

                if (eventFrames != null && tmp != null)
                {
                    if (!eventFrames.Contains(tmp))
                    {
                        if (search != null && !search.SearchExecuted)
                        {
                            // ensure the event frames are loaded if    
                            // a new event frame is created by the user
                            search.DoSearch(true, new SearchUpdatedEventArgs(this));

                            eventFrames = search.EventFrames;
                        }

                        eventFrames.Add(tmp);
                    }

                    if (parent != null)
                    { 
                        parent.Reload();
                    }

                    if (search != null)
                    {
                        search.InvokeSearchUpdated(new SearchUpdatedEventArgs(this));
                    }

                    this.NextObjectToShow = tmp;
                    mNextPathToShow = selectedpath + @"\" + AFHelper.GetName(tmp);
                }

                if (tmp != null)
                {
                    AddNewPendingObject(tmp);
                }
            }
            else if (mergeIndex == AFMenu.MenuCommand.NewAnalysis && selection is AFElement && !(selection is AFModel))
            {
                // an analysis is not created here when an element is selected
            }
            else if ((mergeIndex == AFMenu.MenuCommand.NewModelAnalysis || mergeIndex == AFMenu.MenuCommand.NewTemplate) && selection is AFAnalysisTemplate)
            {
                AFAnalysisTemplate analysisTemplate = selection as AFAnalysisTemplate;
                // The new analysis template always goes into the database's AnalysisTemplates
                // collection, whichever template was selected.
                AFAnalysisTemplate tmp = AFOperations.NewAnalysisTemplate(this, analysisTemplate.Database.AnalysisTemplates, null, false);
                if (this.ShowAnalysisTemplates)
                {
                    this.NextObjectToShow = tmp;
                    mNextPathToShow = selectedpath + @"\" + AFHelper.GetName(tmp);
                }
            }
            else if ((mergeIndex == AFMenu.MenuCommand.NewElement && this.ShowElements) ||
                        (mergeIndex == AFMenu.MenuCommand.NewChildElement && this.ShowElements) ||
                        (mergeIndex == AFMenu.MenuCommand.NewAttribute && this.ShowAttributes) ||
                        (mergeIndex == AFMenu.MenuCommand.NewChildAttribute && this.ShowAttributes) ||
                        (mergeIndex == AFMenu.MenuCommand.NewAttributeTemplate && this.ShowAttributes) ||
                        (mergeIndex == AFMenu.MenuCommand.NewChildAttributeTemplate && this.ShowAttributes) ||
                        (mergeIndex == AFMenu.MenuCommand.NewElementTemplate && this.ShowElementTemplates) ||
                        (mergeIndex == AFMenu.MenuCommand.NewDerivedElementTemplate && this.ShowElementTemplates) ||
                        (mergeIndex == AFMenu.MenuCommand.NewNotificationTemplate && this.ShowNotificationTemplates) ||
                        (mergeIndex == AFMenu.MenuCommand.NewAnalysis && this.ShowAnalyses) ||
                        (mergeIndex == AFMenu.MenuCommand.NewAnalysisTemplate && this.ShowAnalysisTemplates) ||
                        (mergeIndex == AFMenu.MenuCommand.NewTemplate && this.ShowAnalysisTemplates) ||
                        (mergeIndex == AFMenu.MenuCommand.NewEnumerationSet && this.ShowEnumerations) ||
                        (mergeIndex == AFMenu.MenuCommand.NewTable && this.ShowTables) ||
                        (mergeIndex == AFMenu.MenuCommand.NewTableConnection && this.ShowTableConnections) ||
                        (mergeIndex == AFMenu.MenuCommand.NewTransfer && this.ShowTransfers) ||
                        (mergeIndex == AFMenu.MenuCommand.NewTransferSearch && this.ShowTransfers) ||
                        (mergeIndex == AFMenu.MenuCommand.NewEventFrame && this.ShowEventFrames) ||
                        (mergeIndex == AFMenu.MenuCommand.NewChildEventFrame && this.ShowEventFrames) ||
                        (mergeIndex == AFMenu.MenuCommand.NewEventFrameSearch && this.ShowEventFrames) ||
                        (mergeIndex == AFMenu.MenuCommand.NewReferenceType && this.ShowReferenceTypes) ||
                        (mergeIndex == AFMenu.MenuCommand.NewLayer && this.ShowLayers) ||
                        (mergeIndex == AFMenu.MenuCommand.NewModel && (this.ShowModels || this.ShowElements)) ||
                        (mergeIndex == AFMenu.MenuCommand.NewConnection && ShowConnections) ||
                        (mergeIndex == AFMenu.MenuCommand.NewPort && ShowPorts)
                        )
            {
                // commands that belong to the AF Browser
                object tmp = AFOperations.PerformCommand(this, mergeIndex, selection, this.AFContext, this.AFFilter, selectedpath, false);
                // For the generic commands, NextObjectToShow is set even when PerformCommand
                // returned null; only the pending registration below checks for null.
                this.NextObjectToShow = tmp;
                mNextPathToShow = selectedpath + @"\" + AFHelper.GetName(tmp);

                if (tmp != null)
                {
                    AddNewPendingObject(tmp);
                }
            }
            
            else if (mergeIndex == AFMenu.MenuCommand.NewCase)
            {
                // Cases are created whether or not any show flag is set.
                AddNewCase(selection, selectedpath);
            }
            else if (mergeIndex == AFMenu.MenuCommand.NewReferencedElementTemplate && selection is AFElementTemplate)
            {
                // Creates a template that references the selected element template, and queues it
                // to be shown under the selected path.
                AFElementTemplate tmp = AFOperations.NewReferencedElementTemplate(this, selection as AFElementTemplate, true, false);
                this.NextObjectToShow = tmp;
                mNextPathToShow = selectedpath + @"\" + AFHelper.GetName(this.NextObjectToShow);
            }
            else
            {
                // This PerformCommand overload takes no filter, and its result is ignored, so
                // nothing is selected afterwards.
                AFOperations.PerformCommand(this, mergeIndex, selection, this.AFContext, selectedpath, false);
            }
        }

        /// <summary>
        /// Creates a case from a selected case search or a selected case. It adds the case to the
        /// search's Cases, notifies listeners, adds a tree node for it through CreateCase and
        /// queues it to be shown. Any other selection creates nothing.
        /// </summary>
        internal void AddNewCase(object selection, string selectedpath)
        {
            AFCase tmp = null;
            // Possibilities:
            // Selection is an AFCaseSearch
            // Selection is an AFCase with or without a grandparent of AFCaseSearch
            // Selection is an AFEventFrame - which is a base type of AFCase, or is anything else (none)
            AFCase tmpCase = selection as AFCase;
            AFCaseSearch search = selection as AFCaseSearch;
            AFTreeNode parent = this.SelectedNode as AFTreeNode;
            AFTreeNode grandParent = null;

            if (null != search)
            {
                search = selection as AFCaseSearch;
                tmp = AFOperations.NewCase(this, search, string.Empty, false);
                // The selected node is the search's node here, so it is both the node to highlight
                // and the node the case is added under.
                grandParent = parent;// search's treenode
                            }
            else if (tmpCase != null)
            {
                tmp = AFOperations.NewCase(this, tmpCase, string.Empty, false);
                
                // This is a case node, need to get the search for the Reload call
                if (null != parent)
                {
                    // The selected node is a case, so its parent node is checked for a case
                    // search; that search receives the new case and its node becomes the one the
                    // case is added under.
                    grandParent = parent.Parent as AFTreeNode;
                    if (grandParent != null && grandParent.AFObject is AFCaseSearch)
                    {
                        search = grandParent.AFObject as AFCaseSearch;
                        parent = grandParent; // save the grand parent in the parent reference
                    }
                    else
                    {
                        // This should never happen
                        parent = null;
                    }
                }
            }

            if (tmp != null)
            {
                // The search node is selected when it is not already, so the new case appears
                // under the highlighted node.
                if (grandParent != null && this.SelectedNode != grandParent)
                {
                    // Highlight the Search node if something is set
                    this.SelectedNode = grandParent;
                }

                // The event carries grandParent as its source. AFCaseSearch_SearchUpdated returns
                // early for a source node of this tree, so this view adds the node through
                // CreateCase below rather than refreshing.
                if (search != null)
                {
                    // If the search is not null, it has a collection of (possibly 0) cases
                    search.Cases.Add(tmp);

                    // The AFCaseSearch_SearchUpdated will get called when this happens
                    search.InvokeSearchUpdated(new SearchUpdatedEventArgs(grandParent));
                }

                // parent is null when a selected case had no case-search parent, and then no tree
                // node is created for the case.
                if (parent != null)
                {
                    // add the case to the tree rather than the search
                    CreateCase(parent, tmp);
                }

                this.NextObjectToShow = tmp;
                // Cases are shown by their time range text, so that text, not the name, becomes
                // the last path segment.
                mNextPathToShow = selectedpath + @"\" + ((AFEventFrame)tmp).TimeRange.ToString();
            }
        }

        /// <summary>
        /// Shows the case search dialog for a selected case search. On confirmation it saves the
        /// criteria, stores the search on the selected node and asks the node for a refresh. A
        /// cancelled dialog or another selection does nothing.
        /// </summary>
        internal void GetCaseSearchCriteria(object selection)
        {
            AFCaseSearch search = selection as AFCaseSearch;
            if (search != null)
            {
                if (AFOperations.ShowCaseSearchDialog(this, search))
                {
                    // results of GetCaseSearchCriteria
                    search.PersistCriteria();

                    AFTreeNode parent = SelectedNode as AFTreeNode;

                    if (parent != null)
                    { 
                        parent.UpdateAFObject(selection);
                        // show the "refresh" prompt
                        RefreshNode(parent, false, true);
                    }
                }
            }
        }

        /// <summary>
        /// Edits transfer search criteria. The database comes from the selection, or from the tree
        /// root when the selection has none. An existing search starts from its saved criteria,
        /// otherwise new criteria for the database are used.
        /// </summary>
        internal void GetTransferSearchCriteria(object selection)
        {
            AFDatabase oDB = AFHelper.GetDatabase(selection);
            if (oDB == null)
            {
                oDB = AFHelper.GetDatabase(this.AFRoot);
            }

            if (oDB != null)
            {
                AFTransferCriteria criteria = null;
                AFTransferSearch search = selection as AFTransferSearch;
                if (search != null)
                {
                    search.LoadPersistedCriteria();
                    criteria = search.AFTransferCriteria;
                }
                else
                {
                    criteria = new AFTransferCriteria(oDB);
                }

                // criteria is passed by reference and the dialog may replace it, hence the null
                // check that follows.
                if (AFOperations.GetTransferSearchCriteria(this, oDB, ref criteria, true))
                {
                    if (criteria != null)
                    {
                        AFTreeNode parent = SelectedNode as AFTreeNode;

                        // A selected search keeps and persists the new criteria. With no search,
                        // the transfers are found right away, the criteria are saved in user
                        // settings under an empty key, and the result list is stored on the node.
                        if (search != null)
                        {
                            search.AFTransferCriteria = criteria;
                            search.PersistCriteria();
                        }
                        else
                        {
                            AFNamedCollectionList<AFTransfer> transfers = AFTransferSearchCriteria.FindTransfers(criteria);

                            UserSettings.SetTransferCriteria(string.Empty, criteria);

                            if (parent != null)
                            { 
                                parent.UpdateAFObject(transfers);
                            }
                        }

                        if (parent != null)
                        { 
                            // show the "refresh" prompt
                            RefreshNode(parent, false, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as GetTransferSearchCriteria, for event frame searches. It ends with the
        /// four-argument RefreshNode overload.
        /// </summary>
        internal void GetEventFrameSearchCriteria(object selection)
        {
            AFDatabase oDB = AFHelper.GetDatabase(selection);
            if (oDB == null)
            {
                oDB = AFHelper.GetDatabase(this.AFRoot);
            }

            if (oDB != null)
            {
                AFEventFrameCriteria criteria = null;
                AFEventFrameSearch search = selection as AFEventFrameSearch;
                if (search != null)
                {
                    search.LoadPersistedCriteria();
                    criteria = search.AFEventFrameCriteria;
                }
                else
                {
                    criteria = new AFEventFrameCriteria(oDB, true);
                }

                if (AFOperations.GetEventFrameSearchCriteria(this, oDB, ref criteria, true, true, false, true, true))
                {
                    if (criteria != null)
                    {
                        AFTreeNode parent = SelectedNode as AFTreeNode;

                        if (search != null)
                        {
                            search.AFEventFrameCriteria = criteria;
                            search.PersistCriteria();
                        }
                        else
                        { 
                            AFNamedCollectionList<AFEventFrame> eventFrames = AFEventFrameSearchCriteria.FindEventFrames(criteria);

                            UserSettings.SetEventFrameCriteria(string.Empty, criteria);

                            if (parent != null)
                            { 
                                parent.UpdateAFObject(eventFrames);
                            }
                        }

                        if (parent != null)
                        { 
                            // show the "refresh" prompt
                            RefreshNode(parent, false, true, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes this tree's node for a case search that reported a change. Changes made from a
        /// node of this same tree are skipped, because AddNewCase already adds the node itself. Any
        /// exception is discarded, so a failed refresh does not reach the code that raised the
        /// event.
        /// </summary>
        internal void AFCaseSearch_SearchUpdated(object sender, SearchUpdatedEventArgs e)
        {
            // Make sure that the source of the event isn't this tree view.
            try
            {
                AFTreeNode source = e.Source as AFTreeNode;
                if (source != null && source.AFTreeView == this)
                    return;

                AFTreeNode node = this.FindNode(sender, null, null, null, null);
                if (node != null)
                {
                    RefreshNode(node, false);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gives the template-tree organization for an instance type, compared by exact type, so a
        /// derived type does not pick up its base type's setting. Types not listed get ByName.
        /// </summary>
        internal AFTreeOrganization GetTemplateSubtreeOrganization(Type instanceType)
        {
            AFTreeOrganization ret = AFTreeOrganization.ByName;
            if (instanceType == typeof(AFCase))
            {
                ret = this.CaseTemplateOrganization;
            }
            else if (instanceType == typeof(AFElement))
            {
                ret = this.ElementTemplateOrganization;
            }
            else if (instanceType == typeof(AFEventFrame))
            {
                ret = this.EventFrameTemplateOrganization;
            }
            else if (instanceType == typeof(AFModel))
            {
                ret = this.ModelTemplateOrganization;
            }
            else if (instanceType == typeof(AFNotification))
            {
                ret = this.NotificationTemplateOrganization;
            }
            else if (instanceType == typeof(AFTransfer))
            {
                ret = this.TransferTemplateOrganization;
            }

            return ret;
        }

        /// <summary>
        /// Gives the subtree organization for an AF identity; identities not listed get ByName.
        /// </summary>
        internal AFTreeOrganization GetSubtreeOrganization(AFIdentity identity)
        {
            AFTreeOrganization ret = AFTreeOrganization.ByName;
            if (identity == AFIdentity.Analysis)
            {
                ret = AnalysisOrganization;
            }
            else if (identity == AFIdentity.Element)
            {
                ret = ElementOrganization;
            }
            else if (identity == AFIdentity.EventFrame)
            {
                ret = EventFrameOrganization;
            }
            else if (identity == AFIdentity.Model)
            {
                ret = ModelOrganization;
            }
            else if (identity == AFIdentity.Transfer)
            {
                ret = TransferOrganization;
            }
            return ret;
        }

        #endregion Internal methods

        #region Protected methods

        /// <summary>
        /// Called when help is requested
        /// </summary>
        /// <param name="hevent"></param>
        protected override void OnHelpRequested(System.Windows.Forms.HelpEventArgs hevent)
        {
            // A hosting property page can take over help, in which case nothing else is done.
            if (AFPropertyPage.FormWantsToOverrideHelp(this))
                return;

            // With a help file set, the topic is shown when one is given and the table of contents
            // otherwise. Errors from the help viewer are ignored, and the event is marked handled
            // either way.
            if (!string.IsNullOrEmpty(this.HelpFile))
            {
                try
                {
                    if (!string.IsNullOrEmpty(this.HelpTopic))
                    {
                        AFHelp.ShowHelpTopic(this.HelpFile, this.HelpTopic);
                    }
                    else
                    {
                        AFHelp.ShowHelpToc(this.HelpFile);
                    }
                }
                catch (Exception)
                {
                }
                hevent.Handled = true;
            }
            else
            {
                base.OnHelpRequested(hevent);
            }
        }

        /// <summary>
        /// True only while OnBeforeSelect runs; the finally block there clears it on every exit,
        /// including early returns.
        /// </summary>
        internal bool BeforeSelectInEffect
        {
            get;
            set;
        }

        /// <summary>
        /// Called before the selected node changes.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnBeforeSelect(System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            try
            {
                BeforeSelectInEffect = true;

                // During a drag, the base handler is skipped, so selection listeners are not told
                // about changes caused by the drag.
                if (DragInEffect)
                    return;

                // Ignorning selection change when we get a Delete event, since the UI is left in an ugly state
                // the cancel is allowed because we need to keep orginal focus on the node prior to deleting the case.
                // prior to canelation focus gets negiated to prior sibilng node that no longer exists and is no longer loaded either.
                if (IgnoreSelectionChange)
                {
                    // Cancelling keeps the current node selected instead of letting selection move
                    // elsewhere while a delete is in progress.
                    e.Cancel = true;
                    return;
                }

                base.OnBeforeSelect(e);
            }
            finally
            {
                BeforeSelectInEffect = false;
            }
        }

        /// <summary>
        /// Called before a node is collapsed.  This function prevents the root node from being hidden-- if you don't do this
        /// background image does not work properly.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnBeforeCollapse(System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            // Collapsing the only root node is refused while root lines are hidden.
            if (e.Node == this.Nodes[0] && (this.ShowRootLines == false) && (this.Nodes.Count <= 1))
            {
                e.Cancel = true;
                return;
            }
            // Collapsing a top-level node while root lines are hidden turns them back on;
            // OnBeforeExpand hides them again when the single root is expanded.
            if (e.Node.Parent == null && this.ShowRootLines == false)
            {
                this.ShowRootLines = true;
            }

            base.OnBeforeCollapse(e);
        }

        /// <summary>
        /// Called before a node is expanded, this function loads the node's children and hides the root lines when there is a single root node.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnBeforeExpand(System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            AFTreeNode afTreeNode = e.Node as AFTreeNode;

            // Children are loaded once, on first expansion. Load errors are shown, and the
            // expansion still goes on.
            if ((afTreeNode != null) && (!afTreeNode.IsLoaded))
            {
                // do an in thread callback to load child nodes
                try
                {
                    Cursor = Cursors.WaitCursor;
                    afTreeNode.Load();
                }
                catch (Exception x)
                {
                    DrawingHelper.DisplayErrorMessage(this, null, null, x);
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }

            // A single root node that is being expanded gets no root lines, which pairs with the
            // collapse rule above.
            if (e.Node == this.Nodes[0] && (this.ShowRootLines == true) && (this.Nodes.Count == 1))
            {
                this.ShowRootLines = false;
            }

            base.OnBeforeExpand(e);
        }

        /// <summary>
        /// While no label is being edited, keys that map to menu commands are consumed and run
        /// through MenuSelect. Return on a paging node loads its page, and all other keys go to the
        /// base class.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode), SecurityPermissionAttribute(SecurityAction.InheritanceDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            bool result = false;
            if (!this.inLabelEdit)
            {
                try
                {
                    AFMenu.MenuCommand command = AFMenu.KeyToCommand(keyData, this.ReadOnly);
                    if (command != AFMenu.MenuCommand.None)
                    {
                        result = true;  // consume WM_KEYDOWN

                        bool menuCommandEnabled = true;
                        if (command == AFMenu.MenuCommand.Delete)
                        {
                            // When the tree is rooted at a case, Delete does nothing on a case
                            // node or when no AF node is selected, but the key is still consumed.
                            if (AFRootContext is AFCase)
                            {
                                AFTreeNode selectedNode = this.SelectedNode as AFTreeNode;
                                if (selectedNode == null || selectedNode.AFObject is AFCase)
                                {
                                    menuCommandEnabled = false; // dont perform the del
                                }
                            }
                            // delete link
                            else
                            {
                                // For elements, models and event frames, the Delete key removes
                                // the link instead of the object.
                                AFIdentity identity = AFHelper.GetIdentity(this.AFSelection);
                                if (identity == AFIdentity.Element || identity == AFIdentity.Model || identity == AFIdentity.EventFrame)
                                    command = AFMenu.MenuCommand.DeleteLink;
                            }
                        }

                        if (menuCommandEnabled)
                            this.MenuSelect(command);
                    }
                    else if (keyData == Keys.Return && this.SelectedNode is AFTreeNodeCollectionPaging)
                    {
                        ((AFTreeNodeCollectionPaging)this.SelectedNode).PerformPaging(true);
                        // result is already true when a command later throws, so a failing command
                        // still consumes the key.
                        result = true;
                    }
                }
                catch (Exception)
                {
                }
            }
            // Keys not handled above, and every key during label editing, go to the base class.
            if (!result)
            {
                result = base.ProcessCmdKey(ref msg, keyData);
            }
            return result;
        }

        /// <summary>
        /// Renames the node's AF object with the new label. The edit is cancelled, keeping the old
        /// text, when the rename fails or throws, or when the label is empty or unchanged.
        /// LabelEdit is switched off after every edit, so editing is only on while a rename is
        /// asked for.
        /// </summary>
        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            try
            {
                // Cleared first, so ProcessCmdKey goes back to mapping keys even if the rename
                // fails.
                inLabelEdit = false;
                base.OnAfterLabelEdit(e);
                if (!e.CancelEdit && !string.IsNullOrEmpty(e.Label) && e.Node is AFTreeNode)
                {
                    this.Cursor = Cursors.WaitCursor;
                    object tmp = ((AFTreeNode)e.Node).AFObject;
                    bool result = AFOperations.Rename(this, tmp, e.Label);
                    e.CancelEdit = !result;
                }
                else
                    e.CancelEdit = true;
            }
            catch (Exception x)
            {
                DrawingHelper.DisplayErrorMessage(this, null, null, x);
                e.CancelEdit = true;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }

            // Set the UI to an edit box only when a user needs it
            // Odd behavior if the UI component is left in edit mode
            this.LabelEdit = false;
        }

        /// <summary>
        /// Processes a mouse click on a node. We need to intercept right-clicks and update the selected node in such cases.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            // A right click also selects the clicked node, so a context menu acts on that node and
            // not on the previous selection.
            base.OnNodeMouseClick(e);
            if (e.Button == MouseButtons.Right)
            {
                this.SelectedNode = e.Node;
            }
        }

        #endregion Protected methods
    }
}
