/*
 * Decides whether AF change notifications concern the collection this grid shows, and runs the
 * post-processing pass that acts on work queued by events and commands. BelongsInCollection
 * filters events by object identity and then by parent ID or by which rows are loaded.
 * ExecutePostProcessEvent drains mRefreshEvents, then acts on one-shot flags such as
 * SelectedPageRow, ForceSelectionObject and CheckTheHeightFontChange, and raises UI Automation
 * notifications. ProcessCmdKey maps keys to menu commands, which go through the context menu first
 * and then fall back to ProcessCommand. Column resizing, hit testing and tooltip visibility checks
 * share the grid's row, column and scroll geometry.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Diagnostics;
using UIA = System.Windows.Automation;
using UIAProvider = System.Windows.Automation.Provider;
using UIAText = System.Windows.Automation.Text;

namespace OSIsoft.AF.UI
{
    public partial class AFGridViewBase : AF.UI.AFPropertyPage, IAFControlSecurity, IGridViewCellParent, UIAProvider.IRawElementProviderFragmentRoot, UIAProvider.IRawElementProviderFragment, UIAProvider.IRawElementProviderSimple, UIAProvider.ISelectionProvider, UIAProvider.ITableProvider, UIAProvider.IGridProvider
    {
        #region AFGridView Members

        /// <summary>
        /// Method BelongsInCollection
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">AFChangedEventArgs</param>
        /// <returns>bool</returns>
        protected bool BelongsInCollection(object sender, AFChangedEventArgs e)
        {
            // A missing sender or missing event args always means the event is ignored.
            if (sender == null || e == null)
                return false;

            // Identity check first. An undefined identity is taken from the sender, and an
            // identity the bound list cannot hold rejects the event before any parent test.
            bool bBelongs = BelongsInCollection(e.Identity, sender);
            if (bBelongs)
            {
                // An empty ParentID marks a change at the root level rather than under a parent
                // object.
                bool bAddForRoot = object.Equals(e.ParentID, Guid.Empty);
                // A sub-object added at the root always belongs, so no owner comparison is made.
                if (e.Action == AFChangeAction.SubObjectAdd && bAddForRoot)
                {
                    return true;
                }

                // With no owning object there is no parent to compare against, so passing the
                // identity check is enough.
                object parentObject = AFHelper.GetOwningObject(this.AFList);
                if (parentObject == null)
                {
                    return true;
                }

                // A root-level change raised by the owning object itself concerns this list
                // directly.
                if (bAddForRoot && object.Equals(sender, parentObject))
                {
                    return true;
                }
                
                // An owner with a non-empty ID that differs from the event's parent means the
                // change happened under some other parent. An empty owner ID skips this test and
                // keeps bBelongs true.
                Guid guidParent = AFHelper.GetID(parentObject);
                if (!Guid.Equals(guidParent, Guid.Empty) && !Guid.Equals(guidParent, e.ParentID))
                {
                    bBelongs = false;
                }
                
                // Sub-object events that failed the parent test get a second check. Other failed
                // events fall through and return false.
                if (!bBelongs && e.IsSubObjectEvent)
                {
                    // Every sub-object action except Rename is accepted here, whatever its parent.
                    if (e.Action != AFChangeAction.Rename)
                    {
                        return true;
                    }

                    object changedObject = null;
                    // Renames raised for analyses or analysis templates resolve the changed
                    // object. An attribute or attribute template belongs only if its owner's ID
                    // equals the list owner's ID. An empty owner ID makes MatchesCollectionID
                    // return false.
                    if (e.Identity == AFIdentity.AnalysisTemplate || e.Identity == AFIdentity.Analysis)
                    {
                        changedObject = e.FindObject(sender);
                        if (changedObject is AFAttribute)
                        {
                            return MatchesCollectionID(changedObject as AFAttribute, guidParent);
                        }
                        else if (changedObject is AFAttributeTemplate)
                        {
                            return MatchesCollectionID(changedObject as AFAttributeTemplate, guidParent);
                        }
                    }
                 
                    // Any other rename needs the sender's own type to fit this list; otherwise it
                    // is rejected.
                    AFIdentity identElement = AFHelper.GetIdentity(sender);
                    if (BelongsInCollection(identElement) == false)
                    {
                        return false;
                    }
                    

                    // Chooses the parent to look for among the rows: the sender's ID for a root
                    // change, otherwise the event's parent ID. For example, a rename under element
                    // X is accepted only if some row is tagged with X's ID.
                    Guid guidUsing = bAddForRoot ? AFHelper.GetID(sender) : e.ParentID;


                    // only update if the currently loaded element
                    bBelongs = false;
                    // check if the id found

                    AFGridViewRows rows = this.Rows;
                    // An empty or missing row collection means no parent can be loaded, so the
                    // event is rejected.
                    if(rows != null && rows.Count > 0 && rows.IndexOfTag(guidUsing) >= 0)
                    {
                        return true;
                    }

                }
            }

            
            // True here only when the identity check passed and the owner test did not clear it:
            // either the owner ID matched ParentID or the owner ID was empty.
            return bBelongs;

        }

        /// <summary>
        /// True only when the attribute's Element has exactly collectionID as its ID. A null
        /// attribute, an empty collectionID or an attribute with no Element gives false.
        /// </summary>
        private bool MatchesCollectionID(AFAttribute attribute, Guid collectionID)
        {
            if ((AFObject)attribute == null || object.Equals(collectionID, Guid.Empty))
            {
                return false;
            }
            AFBaseElement parent = attribute.Element;
            if ((AFObject)parent == null)
            {
                return false;
            }
            return Guid.Equals(collectionID, parent.ID);
        }

        /// <summary>
        /// Template counterpart of the attribute overload: it compares the owning ElementTemplate's
        /// ID with collectionID, with the same false results for null or empty inputs.
        /// </summary>
        private bool MatchesCollectionID(AFAttributeTemplate attribute, Guid collectionID)
        {
            if ((AFObject)attribute == null || object.Equals(collectionID, Guid.Empty))
            {
                return false;
            }
            AFElementTemplate parent = attribute.ElementTemplate;
            if ((AFObject)parent == null)
            {
                return false;
            }
            return Guid.Equals(collectionID, parent.ID);
        }
        /// <summary>
        /// Method BelongsInCollection
        /// </summary>
        /// <param name="identity">AFIdentity</param>
        /// <param name="sender">object</param>
        /// <returns>bool</returns>
        protected bool BelongsInCollection(AFIdentity identity, object sender)
        {
            // An undefined identity is replaced by the sender's identity. If the sender has none
            // either, nothing can belong.
            if (identity == AFIdentity.Undefined)
                identity = AFHelper.GetIdentity(sender);

            if (identity == AFIdentity.Undefined)
                return false;

            return BelongsInCollection(identity);
        }
        /// <summary>
        /// Method BelongsInCollection
        /// </summary>
        /// <param name="identity">AFIdentity</param>
        /// <returns>bool</returns>
        protected bool BelongsInCollection(AFIdentity identity)
        {
            // The identity test runs first, but its result is discarded whenever AFList fails
            // AFValid, which forces false.
            bool bBelongs = AFHelper.BelongsInCollection(this.AFListIdentity, identity);
            if (!AFValid(this.AFList))
                return false;

            // Attribute lists get a second, instance-level test against the list itself when the
            // identity-only test failed.
            if (bBelongs == false && this.AFListIdentity == AFIdentity.Attribute)
            {
                bBelongs = AFHelper.BelongsInCollection(this.AFList, identity);
            }


            return bBelongs;
        }

        /// <summary>
        /// Adds an item to an attribute- or element-identity list only when the item's identity
        /// equals the list's ItemIdentity. Returns true only if Add actually ran; a null item, an
        /// invalid list or an item already in the list gives false.
        /// </summary>
        internal static bool AddItemToList(IAFList list, object item)
        {
            if (item == null || !AFValid(list))
                return false;

            bool bAdd = false;
            try
            {
                AFIdentity ident = AFHelper.GetIdentity(item);
                if (list.Identity == AFIdentity.Attribute || list.Identity == AFIdentity.Element)
                {
                    if (ident == list.ItemIdentity)
                    {
                        bool bContinue = true;
                        // Event frames join the list only when the list is owned by a database and
                        // the frame has no parent, or when the list's parent equals the frame's
                        // parent. This keeps child frames out of a root list.
                        if (ident == AFIdentity.EventFrame)
                        {
                            AFObject ownObject = list.Parent;
                            AFEventFrame ef = item as AFEventFrame;
                            // event frame children are not in the root collection
                            bContinue = ((ownObject is AFDatabase && ef.Parent == null) ||
                                        object.Equals(list.Parent, ef.Parent));
                        }
                        else
                        {
                            bContinue = true;
                        }

                        if (bContinue)
                        {
                            // Contains guards against duplicates, so repeated notifications for
                            // the same item add it once.
                            if (((IList)list).Contains(item) == false)
                            {
                                ((IList)list).Add(item);
                                bAdd = true;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignore - listChanges will process
            }

            // Any exception leaves bAdd false, because bAdd is set only after Add returns.
            return bAdd;
        }

        /// <summary>
        /// Called off the UI thread, this re-enters itself through Invoke so that Invalidate runs
        /// on the control's thread. Exceptions, such as Invoke before the window handle exists, are
        /// swallowed.
        /// </summary>
        protected override void InvalidateAll()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    InvalidateAllDelegate pfnInvoke = new InvalidateAllDelegate(InvalidateAll);
                    this.Invoke(pfnInvoke);
                }
                else
                {
                    this.Invalidate();
                }
            }
            catch (Exception e)
            {
                // control may not be loaded yet
                e.GetHashCode();
            }
        }

        /// <summary>
        /// The empty override means the base implementation never runs for this grid.
        /// </summary>
        protected override void FillInFields()
        {
        }

        /// <summary>
        /// Processes queued refresh events unless a full refresh already covers them. Outside
        /// post-processing, DoRefreshAll runs and its result decides this. During post-processing,
        /// only the current RefreshAll flag is read, so no new full refresh is started. Errors are
        /// swallowed.
        /// </summary>
        private void BleedOffPendingEvents(bool executingPostProcessing)
        {
            try
            {
                bool bRefreshAlready = this.RefreshAll;
                if (!executingPostProcessing)
                {
                    bRefreshAlready = DoRefreshAll();
                }

                if (!bRefreshAlready && mRefreshEvents.Count > 0)
                {
                    HandleRefreshEvents();
                }
            }
            catch (Exception e)
            {
                // quiet operation - unilities will update as needed
                e.GetHashCode();
            }
        }

        /// <summary>
        /// Public entry used after commands. It passes false so a pending full refresh is executed
        /// first.
        /// </summary>
        protected void BleedOffPendingEvents()
        {
            BleedOffPendingEvents(false);
        }

        /// <summary>
        /// Picks the last queued sub-object add and selects its object. For a queue of add A,
        /// rename B, add C, C is selected. The whole queue is cleared, including events that are
        /// not adds.
        /// </summary>
        private void SelectLastAddEventAndClear()
        {
            if(mRefreshEvents == null || mRefreshEvents.Count < 0)
            {
                return;
            }
            
            ObjectChanges occurrence = null;

            // lock the events so no one else touches
            lock(mRefreshEvents)
            {
                foreach (ObjectChanges change in mRefreshEvents)
                {
                    if(change != null && change.IsSubObjectAdd == true)
                    {
                        occurrence = change;
                    }
                }

                // done with our array
                mRefreshEvents.Clear();
            }
            

            // The object is looked up and selected after the lock is released. An add whose object
            // can no longer be found changes nothing.
            if (occurrence != null)
            {
                object objSelect = occurrence.ChangedEventArgs.FindObject(occurrence.Sender);
                if (objSelect != null)
                {
                    this.AFSelection = objSelect;
                }
            }
        }

        /// <summary>
        /// Selects the page row whose tag matches SelectedPageRowTag. Mode 1 searches from the top
        /// and takes the first match; mode 2 searches from the bottom and takes the last. Other
        /// modes select nothing.
        /// </summary>
        private void HandleSelectedPageRow()
        {
            if(this.ValidSelectedPageRow == false)
            {
                return;
            }
            
            try
            {
                if (this.SelectedPageRow == 1)
                {
                    foreach (AFGridViewRow row in this.Rows)
                    {
                        if (row.IsPageRow && object.Equals(row.Tag, this.SelectedPageRowTag))
                        {
                            // Highlighted rows are cleared before SelectCellBase so only the
                            // matched page row ends up selected.
                            ClearHighlightedRows();
                            SelectCellBase(row, true);
                            break;
                        }
                    }
                }
                else if (this.SelectedPageRow == 2)
                {
                    AFGridViewRows collection = this.Rows;
                    for (int iIndex = this.Rows.Count - 1; iIndex >= 0; iIndex--)
                    {
                        AFGridViewRow row = collection[iIndex];
                        if (row != null && row.IsPageRow && object.Equals(row.Tag, SelectedPageRowTag))
                        {
                            ClearHighlightedRows();
                            SelectCellBase(row, true);
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // quiet operation - unilities will update as needed
                e.GetHashCode();
            }
            finally
            {
                // Reset in finally so the request is consumed once, even when no row matched or
                // selection threw.
                SelectedPageRow = 0;
                SelectedPageRowTag = null;
            }

        }

        /// <summary>
        /// Order matters: the base class runs first, then queued events are drained, then each
        /// pending flag is cleared before it is acted on, so an exception does not repeat the work
        /// on the next pass.
        /// </summary>
        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();

            try
            {
                // True makes BleedOffPendingEvents read RefreshAll instead of calling DoRefreshAll
                // from inside post-processing.
                BleedOffPendingEvents(true);

                HandlePostProcessEventChanges();

                if(this.ClearTheHighlightedRows == true)
                {
                    ClearTheHighlightedRows = false;
                    ClearHighlightedRows();
                }

                if (this.ValidSelectedPageRow)
                {
                    HandleSelectedPageRow();
                }
                if (this.CheckTheHeightFontChange)
                {
                    this.CheckTheHeightFontChange = false;
                    this.CheckHeightFontChange();
                }

                // While the values thread runs, the flag stays set and the check list waits for a
                // later pass.
                if (ProcessTheValueEditorCheckList && GetValuesThreadExecuting == false)
                {
                    this.ProcessTheValueEditorCheckList = false;
                    ProcessValueEditorCheckList();
                }

                // The true argument is passed as given; its meaning lies in FindAnalysisOutputs.
                if (this.FindTheAnalysisOuputs)
                {
                    this.FindTheAnalysisOuputs = false;
                    FindAnalysisOutputs(true);
                }

            }
            catch (Exception e)
            {
                // quiet operation - unilities will update as needed
                e.GetHashCode();
            }
            finally
            {
                // Runs in finally so a forced selection is still applied when an earlier step
                // threw.
                if (this.ForceSelectionObject != null)
                {
                    CheckForcesSelectionObject();
                }
            }

            // The automation checks run outside the try block, after all grid state above has
            // settled, so an exception in them reaches the caller.
            CheckAutomationFocusChange(false);
            CheckAutomationStructureAddChange(false);
            CheckAutomationStructureRemoveChange(false);
            CheckAutomationStructureInvalidatedChange(false);
            CheckAutomationStructureReorderedChange(false);
            CheckAutomationSelectionChanged(false);
            CheckAutomationAddedToSelectionChanged(false);
            CheckAutomationRemovedFromSelectionChanged(false);

            // Focus is handled last so it lands on the selection produced by the steps above.
            CheckFocusAfterLinkSelection();
        }

        /// <summary>
        /// One-shot: the flag is cleared before acting. When there is no current cell, or the
        /// current selection has no column, the first valid cell from row 0, column 0 is selected
        /// before the grid takes focus.
        /// </summary>
        private void CheckFocusAfterLinkSelection()
        {
            if (this.SetFocusAfterLinkSelection)
            {
                try
                {
                    SetFocusAfterLinkSelection = false;
                    if (this.CurrentSelection == null || this.CurrentSelection.ColumnIndex < 0)
                    {
                        SelectFirstValidCellRight(0, 0, false);
                    }

                    SetFocusHere();
                }
                catch (Exception e)
                {
                    // quiet operation - unilities will update as needed
                    e.GetHashCode();
                }
            }
        }

        /// <summary>
        /// Applies ForceSelectionObject only when no full refresh is pending. Otherwise the object
        /// stays stored and is retried on a later pass.
        /// </summary>
        private void CheckForcesSelectionObject()
        {
            try
            {
                if (this.ForceSelectionObject != null)
                {
                    if (this.RefreshAll == false)
                    {
                        object objSelect = this.ForceSelectionObject;
                        // Cleared before assignment so an exception while selecting does not make
                        // it retry forever.
                        this.ForceSelectionObject = null;
                        // Reference comparison: AFSelection is reassigned only when it is not
                        // already this exact object.
                        if (AFSelection != objSelect)
                        {
                            this.AFSelection = objSelect;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // quiet operation - unilities will update as needed
                e.GetHashCode();
            }
        }

        /// <summary>
        /// Setting a non-null object schedules a post-process event, whose finally block applies it
        /// through CheckForcesSelectionObject. Setting null cancels a pending request without
        /// scheduling anything.
        /// </summary>
        protected object ForceSelectionObject 
        {
            get
            {
                return mForceSelectionObject;
            }
            set
            {
                mForceSelectionObject = value;
                if (value != null)
                {
                    SetPostProcessEvent();
                }

            }
        }

        /// <summary>
        /// Returns the list that holds the row's object. An attribute maps to its parent's
        /// Attributes, an attribute template to its parent's AttributeTemplates, and an element to
        /// the Elements of the row's parent tag. Any other case, or a missing parent, falls back to
        /// AFList.
        /// </summary>
        protected IAFList GetParentCollection(AFGridViewRow row)
        {
            IAFList list = this.AFList;
            if (row != null)
            {
                object tag = row.Tag;
                if (tag != null)
                {
                    if (tag is AFAttribute)
                    {
                        AFAttribute att = tag as AFAttribute;
                        if (att.Parent != null)
                        {
                            list = att.Parent.Attributes;
                        }
                    }
                    else if (tag is AFAttributeTemplate)
                    {
                        AFAttributeTemplate att = tag as AFAttributeTemplate;
                        if (att.Parent != null)
                        {
                            list = att.Parent.AttributeTemplates;
                        }
                    }
                    else if (tag is AFElement)
                    {
                        AFElement att = GetParentTag(row) as AFElement;
                        if (att != null)
                        {
                            list = att.Elements;
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Returns true whenever the context menu is an AFMenu, whatever the click does, so the
        /// caller skips ProcessCommand. False means the caller must handle the command itself.
        /// </summary>
        protected bool MenuSelect(AFMenu.MenuCommand command)
        {
            bool bReturn = false;
            if (this.ContextMenuStrip is AFMenu)
            {
                bReturn = true;
                AFMenu menu = (AFMenu)this.ContextMenuStrip;

                // With nothing selected, the menu acts on the grid's own AFObject.
                object objSelect = AFSelection;
                if (objSelect == null)
                    objSelect = this.AFObject;

                menu.AFObject = objSelect;
                menu.AFContext = this.AFContext;
                menu.AFFilter = this.AFFilter;
                menu.AFPath = this.AFSelectedPath;
                menu.PerformClick(this, command);
            }

            return bReturn;
        }

        /// <summary>
        /// Runs a command directly on the grid. It returns true for Delete, Copy, Cut, Paste,
        /// Insert and Refresh, even when a read-only or disabled check stops the work early. An
        /// exception is shown to the user and still returns the value set before it.
        /// </summary>
        protected bool ProcessCommand(AFMenu.MenuCommand command)
        {
            bool bProcessed = false;

            try
            {
                // take the sub-menu selections first
                if (command == AFMenu.MenuCommand.Delete)
                {
                    bProcessed = true;
                    if (this.DisplayingAnnotations)
                    {
                        DeleteSelectedAnnotations();
                    }
                    else if (this.DisplayingExtendedProperties == false)
                    {
                        if (this.PlugInParentIdentity != AFIdentity.Undefined)
                        {
                            DeleteSelectedPlugIns();
                        }
                        else if (this.DataTable == null)
                        {
                            DeleteSelectedObjects();
                        }
                        else
                        {
                            DeleteSelectedDataTableRows();
                        }

                    }
                    else
                    {
                        DeleteSelectedExtendedProperties();
                    }

                    this.LastOperationWasCopy = false;
                }
                else if (command == AFMenu.MenuCommand.Copy)
                {
                    bProcessed = true;
                    // Copy puts both the AF clipboard object and the grid text on the clipboard,
                    // so AF-aware and plain-text targets can both paste.
                    ClipboardHelper.SetClipboardFormats(GetClipboardObject(), SelectedGridString(true));

                    this.LastOperationWasCopy = true;
                }
                else if (command == AFMenu.MenuCommand.Cut)
                {
                    bProcessed = true;

                    // Cut copies to the clipboard, but only DataTable views delete the rows here.
                    // Other views keep their objects.
                    if (IsMenuCommandEnabled(AFMenu.MenuCommand.Cut) == false)
                        return true;

                    ClipboardHelper.SetClipboardFormats(GetClipboardObject(), SelectedGridString(true));

                    if (this.DataTable != null) // performing a delete
                        DeleteSelectedDataTableRows();
                }
                else if (command == AFMenu.MenuCommand.Paste)
                {
                    bProcessed = true;

                    // Paste into a read-only grid, or under a parent the user may not write to, is
                    // consumed without doing anything.
                    if (CollectionParent != null)
                    {
                        if (ReadOnly || AFHelper.IsSecurityReadOnly(CollectionParent))
                            return true;
                    }

                    if (IsMenuCommandEnabled(AFMenu.MenuCommand.Paste) == false)
                        return true;

                    // After pasting, pending events are drained so the add notifications arrive,
                    // then the last added object is selected.
                    if (ClipboardHelper.IsAFObjectOnClipboard)
                    {
                        PasteClipboard();

                        // Make sure the best effort to complete possible adds
                        BleedOffPendingEvents();

                        // check for the last add event associated with the insert
                        SelectLastAddEventAndClear();
                    }
                }
                else if (command == AFMenu.MenuCommand.Insert)
                {
                    bProcessed = true;

                    if (this.DisplayingAnnotations)
                    {
                        AddAnnotation();
                    }
                    else if (this.DisplayingExtendedProperties == false)
                    {
                        if (CollectionParent != null)
                        {
                            if (ReadOnly || AFHelper.IsSecurityReadOnly(CollectionParent))
                                return true;
                        }

                        if (IsMenuCommandEnabled(AFMenu.MenuCommand.Insert) == false)
                            return true;

                        // For PI point association, attribute and mismatch collections, the target
                        // list follows the selection: AFList with no rows selected, the selected
                        // row's parent collection with one row, and nothing at all with several
                        // rows. The final flag is true only for analysis associations.
                        if (this.CollectionIdentity == AFIdentity.PIPointAnalysisAssociation ||
                            this.CollectionIdentity == AFIdentity.PIPointAFAttribute ||
                            this.CollectionIdentity == AFIdentity.PIPointMismatch)
                        {
                            IAFList list = null;
                            if (this.SelectedRowCount <= 0)
                            {
                                list = this.AFList;
                            }
                            else if (this.SelectedRowCount == 1)
                            {
                                AFGridViewRow selectedRow = GetSelectedRow();
                                if (selectedRow != null) list = GetParentCollection(selectedRow);
                            }
                            if (list != null)
                            {
                                AFOperations.Insert(this, list, this.AFContext, AFPath, CollectionIdentity == AFIdentity.PIPointAnalysisAssociation);
                            }
                        }
                        else
                        {
                            AFOperations.Insert(this, this.AFList, this.AFContext, AFPath, false);
                        }
                    }
                    else
                    {
                        AddExtendedProperty();
                    }

                    // Need to be reactive about possible inserts before we can select the latest
                    BleedOffPendingEvents();

                    // check for the last add event associated with the insert
                    SelectLastAddEventAndClear();
                }
                else if (command == AFMenu.MenuCommand.Refresh)
                {
                    bProcessed = true;
                    RefreshCollection();
                }
            }
            catch (Exception e)
            {
                DisplayErrorMessage(null, e);
            }

            return bProcessed;
        }
        /// <summary>
        /// Method ProcessCmdKey
        /// </summary>
        /// <param name="msg">Message</param>
        /// <param name="keyData">Keys</param>
        /// <returns>bool</returns>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.InheritanceDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The edit-start timer is stopped so a pending in-place edit does not begin while the
            // key is handled. The cursor is saved so the finally block can restore it after the
            // wait cursor.
            timerEditStart.Stop();
            Cursor currentCursor = this.Cursor;
            // Captured before ProcessedKey runs, so command mapping uses the editor state the key
            // arrived with.
            bool bCellControlVisible = this.CellControlVisible;
            // Set on every key and true only for the Apps key.
            this.ApplicationKeyPressed = keyData == Keys.Apps;

            if (ProcessedKey(keyData))
                return true;

            bool bIsValid = false;
            if (bCellControlVisible == false)
            {
                try
                {
                    // KeyToCommand receives the read-only state, which lets it suppress editing
                    // commands in a read-only grid.
                    bool bIsReadOnly = (ReadOnly || IsSecurityReadOnly);
                    AFMenu.MenuCommand command = AFMenu.KeyToCommand(keyData, bIsReadOnly);
                    bIsValid = true;
                    bool bProcessed = true;
                    switch (command)
                    {
                        case AFMenu.MenuCommand.Delete:
                            this.Cursor = Cursors.WaitCursor;
                            this.ProcessingCommandKey = command;
                            // prevents a crash resulting from a MenuSelect with no ContextMenu 
                            // (occurs when AFSelection == null when view is created)
                            if (AFSelection == null)
                            {
                                // With nothing selected, Delete skips the menu and goes to
                                // ProcessCommand below.
                                bProcessed = false;
                            }
                            else
                            {
                                bProcessed = MenuSelect(command);
                            }
                            this.LastOperationWasCopy = false;
                            break;
                        case AFMenu.MenuCommand.Copy:
                            this.Cursor = Cursors.WaitCursor;
                            this.ProcessingCommandKey = command;
                            bProcessed = MenuSelect(command);
                            this.LastOperationWasCopy = true;
                            break;
                        case AFMenu.MenuCommand.Cut:
                        case AFMenu.MenuCommand.Paste:
                        case AFMenu.MenuCommand.Refresh:
                        case AFMenu.MenuCommand.Insert:
                            this.Cursor = Cursors.WaitCursor;
                            this.ProcessingCommandKey = command;
                            bProcessed = MenuSelect(command);
                            break;
                        // CopyPath copies only the clipboard object. bProcessed stays true, so
                        // ProcessCommand is not called.
                        case AFMenu.MenuCommand.CopyPath:
                            ClipboardHelper.SetClipboardFormats(GetClipboardObject());
                            break;
                        // Unrecognised keys leave bProcessed true, so ProcessCommand is skipped,
                        // and clear bIsValid, so base.ProcessCmdKey gets the key.
                        default:
                            bIsValid = false;
                            break;
                    }

                    // A command the context menu could not take, because there is no AFMenu or
                    // Delete had no selection, is run directly.
                    if (bProcessed == false)
                    {
                        ProcessCommand(command);
                    }
                }
                catch (Exception ex)
                {
                    DisplayErrorMessage(null, ex);
                }
                finally
                {
                    // Always resets the in-progress command and the cursor, even after an error
                    // was displayed.
                    this.ProcessingCommandKey = AFMenu.MenuCommand.None;
                    this.Cursor = currentCursor;
                }

                // A recognised command consumes the key. If KeyToCommand itself throws, bIsValid
                // is still false and the base class handles the key.
                if (bIsValid)
                    return true;
            }

            bIsValid = base.ProcessCmdKey(ref msg, keyData);

            return bIsValid;
        }

        /// <summary>
        /// Consumes Return when a cell editor was present, so closing the editor does not also
        /// trigger a dialog default action. Derived grids may override this.
        /// </summary>
        protected virtual bool EatTheReturnKey(Keys keyData)
        {
            if(keyData == Keys.Return && this.CellControlWasPresent == true)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Method ProcessDialogKey
        /// </summary>
        /// <param name="keyData">Keys</param>
        /// <returns>bool</returns>
        [System.Security.Permissions.UIPermission(System.Security.Permissions.SecurityAction.LinkDemand, Window = System.Security.Permissions.UIPermissionWindow.AllWindows)]
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Tab handling for the attribute-value-columns drop-down applies only while it is
            // visible and empty links are hidden. Tab moves focus into it from outside; Shift+Tab
            // from inside it returns focus to the grid. Other combinations fall through.
            timerEditStart.Stop();
            Cursor currentCursor = this.Cursor;

            // if the afDropDownAttributeValueColumns has focus, it will be handled in the MyPreProcess
            if (StripModifierKeys(keyData, false) == Keys.Tab && afDropDownAttributeValueColumns.Visible && this.EmptyLinksVisible == false)
            {
                if (this.ShiftOn == false && this.afDropDownAttributeValueColumns.ContainsFocus == false)
                {
                    this.afDropDownAttributeValueColumns.SetFocusAndMakeActive();
                    return true;
                }
                else if (this.ShiftOn == true && this.afDropDownAttributeValueColumns.ContainsFocus == true)
                {
                    SetFocusHere();
                    MyInvalidate();
                    return true;
                }
            }
            if (ProcessedKey(keyData))
                return true;

            bool bIsValid = false;

            if (bIsValid == false)
            {
                bIsValid = EatTheReturnKey(keyData);
            }

            // Cleared on every key that gets this far, so a Return is eaten at most once after an
            // editor closes. Keys consumed above leave the flag unchanged.
            this.CellControlWasPresent = false;

            if (bIsValid == false)
            {
                bIsValid = base.ProcessDialogKey(keyData);
            }

            return bIsValid;
        }

        /// <summary>
        /// Null never counts as the last column. Otherwise the column is compared with
        /// LastVisibleColumn using object.Equals.
        /// </summary>
        protected bool IsLastVisibleColumn(AFGridViewColumn column)
        {
            if (column == null)
                return false;

            AFGridViewColumn lastColumn = LastVisibleColumn();
            return object.Equals(lastColumn, column);
        }

        /// <summary>
        /// Out-of-range indexes, including negatives, give false instead of throwing.
        /// </summary>
        protected bool IsLastVisibleColumn(int columnIndex)
        {
            if (columnIndex < 0 || columnIndex >= this.ColumnCount)
                return false;

            AFGridViewColumn column = this.Columns[columnIndex];
            return IsLastVisibleColumn(column);
        }

        /// <summary>
        /// The new width is the largest of the header's preferred width, measured with the header
        /// font, and the preferred width of every row whose cells exist, measured with the cell
        /// font. Rows without created cells are ignored.
        /// </summary>
        protected void ResizeColumnToPreferredSize(int columnIndex)
        {
            if (columnIndex < 0 || columnIndex >= this.ColumnCount)
                return;

            AFGridViewColumn column = this.Columns[columnIndex];
            if (column == null)
                return;

            Graphics g = null;
            bool bAdjustAdjustLastColumn = true;

            try
            {
                g = this.CreateGraphics();
                int iPreferredWidth = column.GetPreferredWidth(g, HeaderStyle.Font);

                // reference the protected member for speed
                int iCount = this.RowCount;
                AFGridViewRows rows = Rows;
                for (int iRowIndex = 0; iRowIndex < iCount; iRowIndex++)
                {
                    AFGridViewRow row = rows[iRowIndex];
                    if (row != null && row.CellsCreated)
                    {
                        int iCellPreferredWidth = row.GetCellPreferredWidth(columnIndex, g, this.CellStyle.Font);
                        if (iCellPreferredWidth > iPreferredWidth)
                        {
                            iPreferredWidth = iCellPreferredWidth;
                        }
                    }
                }

                // We want a little bit extra buffer and a scrollbar/divider
                // zone at the end of the column
                if (IsLastVisibleColumn(columnIndex) == false)
                {
                    column.Width = iPreferredWidth + Math.Max(9, this.RowHeight);
                }
                else
                {
                    // For the last column, AdjustLastColumn runs first. The column is widened only
                    // if its preferred width still exceeds the resulting width, and
                    // AdjustLastColumn is not called a second time.
                    bAdjustAdjustLastColumn = false;
                    AdjustLastColumn();

                    if (iPreferredWidth > column.Width)
                    {
                        column.Width = iPreferredWidth + Math.Max(9, this.RowHeight);
                    }
                }

                if (bAdjustAdjustLastColumn)
                {
                    AdjustLastColumn();
                }

                // Scroll range, child control positions and saved widths are updated only after
                // the final width is known, then the grid repaints.
                this.RecalculateHorizontalScroll(false);
                UpdateControlPositionAndSize(true, true);
                SaveColumnWidths();
                MyInvalidate();

            }
            catch (Exception e)
            {
                e.GetHashCode();
            }
            finally
            {
                // The Graphics from CreateGraphics is disposed in finally so a failed measurement
                // does not leak it.
                if (g != null)
                {
                    g.Dispose();
                    g = null;
                }
            }
        }

        /// <summary>
        /// Sets the width to the distance from the column's start to the mouse, clamped to the
        /// column's minimum. With a start of 100 and a minimum of 30, mouse X 200 gives 100 and
        /// mouse X 120 gives 30.
        /// </summary>
        protected void ResizeColumn(Point mousePoint, int columnIndex)
        {
            if (columnIndex < 0 || columnIndex >= this.ColumnCount)
                return;

            try
            {
                int columnStart = this.ColumnStart(columnIndex);
                int iMinimumWidth = this.MinimumColumnWidth(columnIndex);
                if (mousePoint.X > (columnStart + iMinimumWidth))
                {
                    this.Columns[columnIndex].Width = mousePoint.X - columnStart;
                }
                else
                {
                    this.Columns[columnIndex].Width = iMinimumWidth;
                }

                // refresh from the column start of row to the right edge of the scroll area
                Rectangle areaScroll = ScrollableArea();
                // Only the area from the column start, clamped at 0, to the right edge of the
                // scroll area is repainted, including the header height, because columns to the
                // left do not move.
                int left = Math.Max(0, columnStart);
                int width = areaScroll.Right - left;
                Rectangle rectInvalidate = new Rectangle(left, 0, width, areaScroll.Height + this.HeaderHeight);
                UpdateScrollBars(false);
                // if the column width has changed, refresh
                UpdateControlPositionAndSize(true, true);
                MyInvalidate(rectInvalidate);
            }
            catch (Exception e)
            {
                // This can happen when we are changing colors
                // control may not be loaded yet
                e.GetHashCode();
            }
        }

        /// <summary>
        /// Only grows the fixed-size column up to its minimum width; larger widths are left alone.
        /// An index of -1 or any out-of-range index does nothing.
        /// </summary>
        protected void ResizeFixedColumn()
        {
            int iFixedSizeIndex = Columns.FixedSizedColumnIndex;
            if (iFixedSizeIndex >= 0 && iFixedSizeIndex < this.ColumnCount)
            {
                int iMinimumWidth = MinimumColumnWidth(iFixedSizeIndex, true);
                if (Columns[iFixedSizeIndex].Width < iMinimumWidth)
                {
                    Columns[iFixedSizeIndex].Width = iMinimumWidth;
                    AdjustLastColumn();
                    SaveColumnWidths();
                }
            }
        }

        /// <summary>
        /// Runs HitTest on the control's thread with one blocking Invoke and returns its result.
        /// Returns null when the window handle does not exist or Invoke throws.
        /// </summary>
        internal AFHitTestInfo AutomationHitTest(int x, int y)
        {
            AFHitTestInfo hitInfo = null;

            try 
            {
                // Go straight to the only one that requires invoke, so we only have 
                // to do a single invoke, rather than multiple
                if (this.IsHandleCreated == false)
                    return null;
                
                this.Invoke(new MethodInvoker(() => hitInfo = HitTest(x, y)));
                
            } catch (Exception) {
                //most likely invalid windows handle
            }
            return hitInfo;
        }

        /// <summary>
        /// Classifies a client point, checking in this order: scrollbar, row-header corner, column
        /// header, row area outside any column, row-header strip, cell. Anything else is Outside.
        /// </summary>
        protected AFHitTestInfo HitTest(int x, int y)
        {
            AFHitTestInfo hitInfo = new AFHitTestInfo();

            int left = 0;
            int xValue = left;
            int shiftRight = this.ShiftWidth + left;
            // Points on a scrollbar are reported as Outside before any row or column lookup.
            Rectangle scrollbarBounds = this.ScrollbarBounds();

            if (scrollbarBounds.Contains(x, y))
            {
                hitInfo.Type = AFHitTestInfoType.Outside;
                return hitInfo;
            }

            // The top-left corner above the row headers is reported as RowColumnHeader only when
            // rows are shifted right for a row header.
            if (y >= 0 && y <= this.HeaderHeight && ShiftOverForRowHeader)
            {

                if (x >= xValue && x <= shiftRight)
                {
                    hitInfo.Type = AFHitTestInfoType.RowColumnHeader;
                    hitInfo.RowY = 0;
                    hitInfo.ColumnX = left;
                    hitInfo.Bounds = new System.Drawing.Rectangle(hitInfo.ColumnX, hitInfo.RowY, ShiftWidth, RowHeight);
                    return hitInfo;
                }
            }

            int xColumn;
            int yRow;
            AFGridViewRow row;
            hitInfo.RowIndex = FindRow(y, out row, out yRow);
            hitInfo.Row = row;
            hitInfo.RowY = yRow;

            AFGridViewColumn column;
            hitInfo.ColumnIndex = FindColumn(row, x, out column, out xColumn);
            hitInfo.Column = column;
            hitInfo.ColumnX = xColumn;
            // Converts x to scrolled content coordinates for the range and text/image checks
            // below. With x = 50 and a horizontal scroll of 200, checkX is 250.
            int checkX = x + this.HorizontalScrollValue;
            int checkY = y;

            if (y <= this.HeaderHeight && hitInfo.Column != null)
            {
                hitInfo.Type = AFHitTestInfoType.Header;
                hitInfo.Bounds = new Rectangle(hitInfo.ColumnX, hitInfo.RowY, hitInfo.Column.Width, this.HeaderHeight);
            }
            else if (hitInfo.RowIndex >= 0 && hitInfo.ColumnIndex < 0 && hitInfo.Row != null)
            {
                // A row hit outside every column counts only up to the group row's right edge, or
                // the header's right edge for other rows.
                int right = hitInfo.Row.IsGroupRow ? GroupRowRight : HeaderBounds.Right;
                if (checkX >= this.ClientRectangle.Left && checkX <= right)
                {
                    hitInfo.Type = hitInfo.Row.IsGroupRow ? AFHitTestInfoType.Group : AFHitTestInfoType.Row;
                    hitInfo.Bounds = new Rectangle(0, yRow, this.Width, hitInfo.Row.Height);
                }
                else
                {
                    hitInfo.Type = AFHitTestInfoType.Outside;
                }
            }
            else if (checkX <= shiftRight && hitInfo.Row != null)
            {
                hitInfo.Type = hitInfo.Row.IsGroupRow ? AFHitTestInfoType.Group : AFHitTestInfoType.Row;
                hitInfo.Bounds = new System.Drawing.Rectangle(0, hitInfo.RowY, this.ShiftWidth, this.HeaderHeight);
            }
            else if (hitInfo.RowIndex >= 0 && hitInfo.ColumnIndex >= 0 && hitInfo.Row != null && hitInfo.Column != null)
            {
                hitInfo.Type = hitInfo.Row.IsGroupRow ? AFHitTestInfoType.Group : AFHitTestInfoType.Cell;
                hitInfo.Bounds = new System.Drawing.Rectangle(xColumn, yRow, hitInfo.Column.Width, hitInfo.Row.Height);
                if (hitInfo.Type == AFHitTestInfoType.Cell)
                {
                    AFGridViewCell cell = GetCell(hitInfo.ColumnIndex, hitInfo.RowIndex);
                    if (cell != null && hitInfo.Type == AFHitTestInfoType.Cell)
                    {
                        // Read-only cells are not text targets unless they hold an array value, so
                        // InText and OverText stay false for them.
                        bool bIgnore = cell.ReadOnly && !AFType.IsArrayType(cell.Value);
                        // Tree-image cells report separate text and image hits, so clicking the
                        // image is told apart from clicking the text.
                        if (cell.TreeImage != null && cell.ShowTreeImage == true)
                        {
                            hitInfo.TextBounds = cell.TextBounds(hitInfo.Bounds);
                            hitInfo.OverText = !bIgnore && hitInfo.TextBounds.Contains(checkX, checkY);
                            hitInfo.InText = !bIgnore && hitInfo.OverText;
                            hitInfo.ImageBounds = cell.TreeImageBounds(hitInfo.Bounds);
                            hitInfo.InImage = hitInfo.ImageBounds.Contains(checkX, checkY);
                        }
                        else if (cell.IsValidUri())
                        {
                            hitInfo.TextBounds = cell.TextBounds(hitInfo.Bounds);
                            hitInfo.InText = hitInfo.TextBounds.Contains(checkX, checkY);
                        }
                        else
                        {
                            // Plain cells count the whole cell as text, unless ignored. OverText
                            // still records whether the pointer is over the drawn text.
                            hitInfo.TextBounds = cell.TextBounds(hitInfo.Bounds);
                            hitInfo.InText = !bIgnore;
                            hitInfo.InImage = false;
                            hitInfo.OverText = !bIgnore && hitInfo.TextBounds.Contains(checkX, checkY);
                        }
                    }


                }
            }
            else
            {
                hitInfo.Type = AFHitTestInfoType.Outside;
            }

            return hitInfo;
        }

        /// <summary>
        /// Finds the cell through the column's own ColumnIndex. It does nothing for an invalid
        /// index or a row without cells, and swallows any lookup errors.
        /// </summary>
        protected void SetErrorString(int columnIndex, AFGridViewRow row, string error)
        {
            if (!ValidColumn(columnIndex) || row == null || row.Cells == null)
            {
                return;
            }

            try
            {
                AFGridViewColumn column = Columns[columnIndex];
                if (column != null)
                {
                    IGridCellBase cell = row.Cells[column.ColumnIndex];
                    if (cell != null)
                    {
                        cell.ErrorString = error;
                    }
                }
            }
            catch (Exception e)
            {
                e.GetHashCode();
            }
        }

        /// <summary>
        /// Returns true when there is no tooltip text to show. selection receives the cell's
        /// tooltip text, or its ToString when it is not an AFGridViewCellBase, and is cleared when
        /// the text fits.
        /// </summary>
        protected bool TextFullyVisible(AFHitTestInfo hitTestInfo, IGridCellBase cell, ref string selection)
        {
            if (hitTestInfo == null || cell == null)
                return true;

            bool bInHeader = hitTestInfo.Type == AFHitTestInfoType.Header;
            AFGridViewCellBase baseCell = cell as AFGridViewCellBase;
            if (baseCell != null)
            {
                selection = baseCell.GetSafeToolTipString();
            }
            else
            {
                selection = cell.ToString();
            }

            if (!string.IsNullOrEmpty(selection))
            {
                Rectangle areaClip = hitTestInfo.Bounds;
                // Usable width is the cell width minus the tree image and any part clipped at
                // either edge. A 120-pixel cell with a 16-pixel image, a left edge of -10 and 20
                // pixels past the right edge leaves 74.
                int width = cell.Width;
                if (cell.ShowTreeImage && cell.TreeImage != null)
                {
                    width -= cell.TreeImage.Width;
                }
                Rectangle areaScroll = ScrollableArea();

                Rectangle rect = cell.Bounds;
                if (rect.Left < 0)
                {
                    width += (rect.Left);
                }

                if (rect.Right > areaScroll.Right)
                {
                    width -= ((rect.Right) - areaScroll.Right);
                }

                int shiftWidth = BitmapColumnWidth();
                // In the header the scroll area is moved up by the header height, so header bounds
                // are tested against the right vertical range.
                if (bInHeader == true)
                {
                    areaScroll.Offset(0, -this.HeaderHeight);
                }
                if (hitTestInfo.Type == AFHitTestInfoType.RowColumnHeader)
                {
                    areaScroll.Offset(-shiftWidth, 0);
                }

                // The text counts as fully visible only if the hit bounds lie inside the scroll
                // area, past the bitmap columns, and the measured string fits the usable width.
                if (areaClip.Left >= shiftWidth &&
                    areaClip.Right <= areaScroll.Right &&
                    areaClip.Top >= areaScroll.Top &&
                    areaClip.Bottom <= areaScroll.Bottom &&
                    hitTestInfo.ColumnIndex > Columns.LastBitmapColumnIndex &&
                    GetStringWidth(selection, bInHeader) <= width)
                {
                    selection = string.Empty;
                }
            }


            // False means selection holds text that is clipped and should be shown, for example as
            // a tooltip.
            return (string.IsNullOrEmpty(selection) ? true : false);
        }

        protected void SetAccessibleObject(AFHitTestInfo hitTestInfo)
        {

            if (hitTestInfo == null)
            {
                return;
            }

            // Reading AccessibilityObject makes WinForms create it through
            // CreateAccessibilityInstance on first use. Nothing else is done with the hit-test
            // result.
            AccessibleObject accessibleObject = this.AccessibilityObject;
            if (accessibleObject == null)
            {
                return;
            }
        }

        /// <summary>
        /// Caches the accessible object in a field, so every call returns the same instance bound
        /// to this grid.
        /// </summary>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            if (mAFGridViewBaseControlAccessibleObject == null)
            {
                mAFGridViewBaseControlAccessibleObject = new AFGridViewBaseControlAccessibleObject(this);
            }

            return mAFGridViewBaseControlAccessibleObject;
        }

        #endregion
    }
}
