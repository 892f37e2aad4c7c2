/*
 * Handles the grid's context-menu commands. OnMenuItemClicked reads the clicked item's MergeIndex,
 * picks one handler and marks the event handled when that handler takes it; unhandled clicks are
 * left for other code. The handlers cover display UOM, default attribute or port, clipboard paste,
 * copy and cut, properties, link and bulk deletion, the primary element, full-path display,
 * time-series data and excluded attributes. Adding and deleting extended properties and
 * annotations follow a shared pattern: change the backing store, remove rows from both the
 * filtered and unfiltered row sets, renumber, then reselect the nearest row. RefreshCollection
 * decides whether to refresh only the highlighted objects or rebuild the whole list, rerunning any
 * active search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Runtime.ConstrainedExecution;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Class that uses GridView controls
    /// </summary>
    public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent, System.Windows.Automation.Provider.IRawElementProviderFragmentRoot, System.Windows.Automation.Provider.IRawElementProviderFragment, System.Windows.Automation.Provider.IRawElementProviderSimple, System.Windows.Automation.Provider.ISelectionProvider, System.Windows.Automation.Provider.ITableProvider, System.Windows.Automation.Provider.IGridProvider
    {
        /// <summary>
        /// Tries to get the parent tag for the row.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <param name="useGroupRow">If false, only Rows are searched. If true, groups are searched if the tag is not found in an entry.</param>
        /// <returns></returns>
        private object GetParentTag(IGridCellBase cell, bool useGroupRow)
        {
            // Looks up, in a fixed order, the object a new or pasted item should belong to. First
            // the owning row's parent tag, then (group mode only) the row's own tag, then the
            // cell's tag, and last the displayed list's Parent. It returns null when every
            // candidate is missing.
            object result;
            if (cell == null)
            {
                result = null;
            }
            else
            {
                // Group rows are only considered for a highlighted cell; an unhighlighted cell
                // behaves as if useGroupRow were false.
                if (!(cell).Highlighted && useGroupRow)
                {
                    useGroupRow = false;
                }
                AFGridViewRow parent = null;
                AFGridViewRow row = cell.OwningRow;
                if (row != null)
                {
                    parent = row.ParentRow;
                }
                // A group-row parent is skipped unless group rows are allowed, so an ordinary
                // child row under a group header falls through to the fallbacks below.
                if (parent != null && (!(parent).IsGroupRow || useGroupRow) && (parent).Tag != null)
                {
                    result = ((parent).Tag);
                }
                else
                {
                    // In group mode, a group row has no usable parent, so its own tag (the row's,
                    // then the cell's when the cell is a group row) stands in for the parent.
                    if (useGroupRow)
                    {
                        if (row != null && (row).Tag != null)
                        {
                            result = ((row).Tag);
                        }
                        else
                        {
                            if ((cell).IsGroupRow && (cell).Tag != null)
                                result = ((cell).Tag);
                            else
                            {
                                // Last resort is the Parent of the displayed list, which requires
                                // AFList to pass AFValid.
                                if (AFBaseUserControl.AFValid(AFList) && AFList.Parent != null)
                                {
                                    result = (AFList).Parent;
                                }
                                else
                                {
                                    result = null;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without group mode the row's own tag is never used; only the list's
                        // Parent can stand in for a missing parent tag.
                        if (AFBaseUserControl.AFValid(AFList) && AFList.Parent != null)
                        {
                            result = (AFList).Parent;
                        }
                        else
                        {
                            result = null;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the parent tag for the row.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <returns></returns>
        protected object GetParentTag(IGridCellBase cell)
        {
            // Subclasses always get the non-group lookup; group rows are only searched through the
            // private overload.
            return GetParentTag(cell, false);
        }
        
        /// <summary>
        /// Gets or sets the processing command key.
        /// </summary>
        /// <value>The processing command key.</value>
        protected AFMenu.MenuCommand ProcessingCommandKey
        {
            // When this is anything other than None, OnMenuItemClicked first passes the clicked
            // command to ProcessCommand and stops there if it was handled.
            get;
            set;
        }

        /// <summary>
        /// Handles the MenuItemClicked event of the menu control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MenuItemClickedEventArgs" /> instance containing the event data.</param>
        public override void OnMenuItemClicked(object sender, MenuItemClickedEventArgs e)
        {
            // Becomes true only in the Copy, CopyPath and CopyCell branches. The finally block
            // writes it to LastOperationWasCopy, so any other click, including Cut and early
            // returns, resets that flag to false.
            bool bCopy = false;
            // Captured before SetToWaitCursor so the Properties and SetPrimaryElement branches can
            // put back the cursor that was showing on entry.
            Cursor privateCursor = Cursor;
            try
            {
                // Paging items are checked before anything else. The finally block still runs
                // ResetToDefaultCursor on this early return, even though no wait cursor was set
                // yet.
                if (HandlePagingContextMenuItems(sender as AFMenu, e) && e.Handled)
                {
                    return;
                }
                if (ProcessingCommandKey != AFMenu.MenuCommand.None)
                {
                    // Every dispatch in this method treats ToolStripItem.MergeIndex as the command
                    // identifier, cast here to AFMenu.MenuCommand.
                    e.Handled = ProcessCommand((AFMenu.MenuCommand)e.ClickedItem.MergeIndex);
                    if (e.Handled)
                    {
                        return;
                    }
                }
                SetToWaitCursor();
                // Gives the "new" prompt handling a chance to consume the click before the command
                // dispatch below.
                if (OverrideNewPrompt(e))
                {
                    return;
                }
                int columnCount = ColumnCount;
                // Null when the sender is not an AFMenu; several branches then do nothing and
                // leave the event unhandled.
                AFMenu _oAFMenu = sender as AFMenu;
                // Column-visibility and select-attributes items are recognised by the item itself
                // rather than by a command index, so they are tested first.
                if (VisibilityColumnClicked(e.ClickedItem as ToolStripMenuItem))
                {
                    e.Handled = true;
                }
                else if (SelectAttributesClicked(e.ClickedItem as ToolStripMenuItem))
                {
                    e.Handled = true;
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.ChangeDisplayUOM)
                {
                    e.Handled = true;
                    if (_oAFMenu != null && AFBaseUserControl.AFValid(AFList))
                    {
                        AFAttribute attrib = null;
                        AFResult res = null;
                        // The attribute comes straight from the menu object for attribute lists.
                        // For a Results list it comes through AFResult.Attribute, and res is kept
                        // so the result's row is updated instead of the attribute's.
                        if ((AFList.Identity == AFIdentity.Attributes || AFList.Identity == AFIdentity.AttributeList) && _oAFMenu.AFObject is AFAttribute)
                            attrib = _oAFMenu.AFObject as AFAttribute;
                        else if ((AFList.Identity == AFIdentity.Results) && _oAFMenu.AFObject is AFResult)
                        {
                            res = _oAFMenu.AFObject as AFResult;
                            if (res != null)
                                attrib = res.Attribute;
                        }

                        if (attrib != null)
                        {
                            UOM uom = GetUOM(attrib);
                            if (uom != null)
                            {
                                bool bDisplay = false;
                                // GetDisplayUOM starts from the attribute's current UOM and its
                                // default and display UOMs, returns the chosen UOM and sets
                                // bDisplay through ref. A null return leaves the attribute and
                                // grid untouched.
                                uom = AFOperations.GetDisplayUOM(this, uom, attrib.DefaultUOM, attrib.DisplayUOM, ref bDisplay);
                                if (uom != null)
                                {
                                    UpdateDisplayUOM(attrib, uom, bDisplay);

                                    // The value is only re-read for attributes that are writable
                                    // both in this grid and by AFHelper.SupportsSetValue for the
                                    // current context.
                                    bool bSkip = IsReadOnly(attrib);
                                    if (!bSkip)
                                        bSkip = !AFHelper.SupportsSetValue(attrib, false, AFContext);
                                    if (!bSkip)
                                    {
                                        // When the chosen UOM is the attribute's default UOM, the
                                        // current value is fetched and queued through
                                        // AddAttributeValue. DelayedValuesUpdated marks that
                                        // queued values exist.
                                        if (Object.Equals(uom, attrib.DefaultUOM))
                                        {
                                            AFValue value = GetTheAFValue(attrib);
                                            if (value != null)
                                            {
                                                AddAttributeValue(attrib, value);
                                                DelayedValuesUpdated = true;
                                            }
                                        }
                                    }

                                    // The row is found by the object it was built from: the
                                    // AFResult when the click came from a Results list, otherwise
                                    // the attribute.
                                    if (res == null)
                                        UpdateRow(attrib, null);
                                    else
                                        UpdateRow(res, null);

                                    // The owning property page shows the same attribute, so it is
                                    // redrawn to reflect the new display UOM.
                                    ForceParentPropertiesRedraw();
                                }
                            }   //end of uom != null
                        }   //end of attrib != null
                    }
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.SetAsDefaultAttribute || e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.SetAsDefaultPort)
                {
                    e.Handled = true;
                    try
                    {
                        // Initializing stays true while the default changes and both rows are
                        // redrawn. The finally block clears it even if PerformCommand throws.
                        Initializing = true;

                        AFMenu.MenuCommand commandKey = (AFMenu.MenuCommand)e.ClickedItem.MergeIndex;
                        object objSelection = AFSelection;
                        object objBefore = null;

                        // The previous default is only captured when the collection belongs to an
                        // element template. Its row then has to be redrawn along with the new one
                        // so both reflect the change.
                        AFElementTemplate eTmpl = CollectionParent as AFElementTemplate;
                        if (eTmpl != null)
                        {
                            if (commandKey == AFMenu.MenuCommand.SetAsDefaultAttribute)
                                objBefore = eTmpl.DefaultAttribute;
                            else if (commandKey == AFMenu.MenuCommand.SetAsDefaultPort)
                            {
                                // Ports keep separate defaults per direction, so the previous
                                // default is read from the slot matching the selected port's Type.
                                // Any other port type leaves objBefore null.
                                AFPort port = objSelection as AFPort;
                                if (port != null)
                                {
                                    switch (port.Type)
                                    {
                                        case AFPortType.Input:
                                            objBefore = port.ElementTemplate.DefaultInputPort;
                                            break;

                                        case AFPortType.Output:
                                            objBefore = port.ElementTemplate.DefaultOutputPort;
                                            break;

                                        case AFPortType.Undirected:
                                            objBefore = port.ElementTemplate.DefaultUndirectedPort;
                                            break;

                                        default:
                                            break;
                                    }
                                }
                            }
                        }

                        // Runs the default-setting command on the selection first. Only afterwards
                        // are the old and new rows updated, so they render the new state.
                        AFOperations.PerformCommand(this, commandKey, objSelection, AFContext);

                        if (objBefore != null)
                            UpdateTheRow(objBefore, null);
                        if (objSelection != null)
                            UpdateTheRow(objSelection, null);
                    }
                    finally
                    {
                        Initializing = false;
                    }
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.NewExtendedProperty)
                {
                    e.Handled = true;
                    AddExtendedProperty();
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.NewAnnotation)
                {
                    e.Handled = true;
                    AddAnnotation();
                }
                else if (e.ClickedItem.MergeIndex == kiExpandAllMergeIndex)
                {
                    e.Handled = true;
                    ExpandAll(true);
                }
                else if (e.ClickedItem.MergeIndex == kiCollapseAllMergeIndex)
                {
                    e.Handled = true;
                    ExpandAll(false);
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.Refresh)
                {
                    e.Handled = true;
                    RefreshCollection();
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.Paste)
                {
                    if (_oAFMenu != null)
                    {
                        // The paste target is stored on the menu before pasting;
                        // GetPasteTarget(false) is the plain-paste variant. List types other than
                        // elements and attribute templates leave the event unhandled.
                        _oAFMenu.AFObject = GetPasteTarget(false);
                        if (AFList is OSIsoft.AF.Asset.AFElements)
                        {
                            //paste clipboard arrangement using the Clipboard framework
                            e.Handled = true;
                            ClipboardExportHeader exportHeader;
                            // For elements, the clipboard's own format is read with its export
                            // header. Nothing is pasted unless both the objects and the header are
                            // present; the header's AFIdentity tells PasteClipboardCopy what kind
                            // of objects they are.
                            object objects = ClipboardHelper.GetClipboardObject(out exportHeader);
                            if (objects != null && exportHeader != null)
                            {
                                PasteClipboardCopy(objects, exportHeader.AFIdentity);
                            }//end of paste clipboard when we have our clipboard format
                        }
                        else if (AFList is OSIsoft.AF.Asset.AFAttributeTemplates && ClipboardHelper.IsAFObjectOnClipboard)
                        {
                            e.Handled = true;
                            PasteClipboard();
                            // Pending events are drained before SelectLastAddEventAndClear, so the
                            // rows created by the paste exist when the last added one is selected.
                            BleedOffPendingEvents();
                            SelectLastAddEventAndClear();
                        }
                    }
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.PasteReference)
                {
                    if (_oAFMenu != null && AFList is OSIsoft.AF.Asset.AFElements)
                    {
                        //paste special using the clipboard framework
                        e.Handled = true;
                        ClipboardExportHeader exportHeader;
                        object objects = ClipboardHelper.GetClipboardObject(out exportHeader);
                        if (objects != null && exportHeader != null)
                        {
                            // Paste-as-reference uses GetPasteTarget(true) and only applies to
                            // element lists with the clipboard format present.
                            _oAFMenu.AFObject = GetPasteTarget(true);
                            AFIdentity afIdentity = exportHeader.AFIdentity;
                            // The context handed to the paste is the menu object just assigned
                            // from GetPasteTarget(true).
                            object ctxt = sender is AFMenu ? ((AFMenu)sender).AFObject : null;
                            PasteClipboardAddReference(objects, afIdentity, ctxt);
                        }//end of paste special when we have our clipboard format
                    }
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.Copy)
                {
                    if (_oAFMenu != null)
                    {
                        e.Handled = true;
                        // Copy puts both the selected objects and a text rendering of the selected
                        // grid cells on the clipboard. CopyPath supplies only the objects, and
                        // CopyCell supplies the current cell's text, or an empty string when the
                        // selection is not a cell.
                        ClipboardHelper.SetClipboardFormats(GetClipboardObject(), SelectedGridString(true));
                        bCopy = true;
                    }
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.CopyPath)
                {
                    if (_oAFMenu != null)
                    {
                        e.Handled = true;
                        ClipboardHelper.SetClipboardFormats(GetClipboardObject());
                        bCopy = true;
                    }
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.CopyCell)
                {
                    if (_oAFMenu != null)
                    {
                        e.Handled = true;
                        IGridCellBase cell = CurrentSelection as IGridCellBase;
                        string strText = cell != null ? cell.ToString() : string.Empty;
                        ClipboardHelper.SetClipboardFormats(GetClipboardObject(), strText);
                        bCopy = true;
                    }
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.Cut)
                {
                    if (_oAFMenu != null)
                    {
                        e.Handled = true;
                        ClipboardHelper.SetClipboardFormats(GetClipboardObject(), SelectedGridString(true));
                        // Cut always fills the clipboard but removes rows only when the grid is
                        // backed by a DataTable. It does not set bCopy.
                        if (DataTable != null)
                            DeleteSelectedDataTableRows();
                    }
                }
                else if (e.ClickedItem.MergeIndex == kiImageIndexIsAcknowledged && DisplayingExtendedProperties)
                {
                    e.Handled = true;
                    DeleteSelectedExtendedProperties();
                }
                else if (e.ClickedItem.MergeIndex == kiImageIndexIsAcknowledged && DisplayingAnnotations)
                {
                    e.Handled = true;
                    DeleteSelectedAnnotations();
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.Properties && this.SelectedAttributeValueCellsExist())
                {
                    e.Handled = true;
                    List<AFAttribute> listAttrib = GetSelectedAttributeValues();
                    if (listAttrib != null)
                    {
                        try
                        {
                            Cursor = Cursors.WaitCursor;
                            AFOperations.ShowProperties(this, listAttrib, AFContext, AFPath, AFFilter, ReadOnly);
                            // The selected value cells are invalidated after the dialog closes, so
                            // any edits made in it are repainted.
                            InvalidateSelectedAttributeValues();
                        }
                        finally
                        {
                            Cursor = privateCursor;
                        }
                    }
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.Properties && ReadOnlyHighligtedRowsExist(GetCollectionItemIdentityType()))
                {
                    e.Handled = true;
                    try
                    {
                        Cursor = Cursors.WaitCursor;
                        object objProxy;
                        objProxy = AFSelection;
                        if (objProxy != null)
                            AFOperations.ShowProperties(this, objProxy, AFContext, AFPath, AFFilter, true);
                    }
                    finally
                    {
                        Cursor = privateCursor;
                    }
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.DeleteLink && AFListIdentity == AFIdentity.AFElementReferenceAttributes)
                {
                    e.Handled = true;
                    DeleteElementLinks(true);
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.DeleteLink && (AFListIdentity == AFIdentity.AFEventFrameReferenceAttributes || AFSearchBase is AFEventFrameSearch))
                {
                    e.Handled = true;
                    DeleteEventFrameLinks(true);
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.DeleteAll)
                {
                    // DeleteAll only acts on a selected group row: every non-null child row is
                    // highlighted. Deletion then runs only when more than one row ended up
                    // highlighted; otherwise the event stays unhandled.
                    AFGridViewRow row = this.GetSelectedRow();
                    if (row != null && row.IsGroupRow)
                    {
                        AFGridViewRows tmpRows = new AFGridViewRows();
                        for (int i = 0; i < row.RowCount; i++)
                        {
                            AFGridViewRow child = row[i];
                            if (child != null)
                                tmpRows.Add(child);
                        }
                        // The flag passed to AddHighlightedRow is false when the child count
                        // exceeds the visible scrollable area, as reported by
                        // RowCountGreaterThanScrollableArea.
                        bool bShouldDelete = !RowCountGreaterThanScrollableArea(tmpRows.Count);
                        for (int i = 0; i < tmpRows.Count; i++)
                        {
                            AFGridViewRow tmpRow = tmpRows[i];
                            if (tmpRow != null)
                                this.AddHighlightedRow(tmpRow, bShouldDelete, false);
                        }
                        if (mHighlightedRows.Count > 1)
                        {
                            object sel = AFSelection;
                            // A multi-row selection arrives as an Array and goes to
                            // AFOperations.DeleteAll; any other selection goes to the
                            // single-object Delete.
                            if (sel is Array)
                            {
                                e.Handled = true;
                                AFOperations.DeleteAll(this, sel as IList, AFContext, true);
                            }
                            else
                            {
                                e.Handled = true;
                                AFOperations.Delete(this, sel, AFContext, true);
                            }
                        }
                    }
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.SetPrimaryElement)
                {
                    e.Handled = true;
                    AFElement elem = AFSelection as AFElement;
                    if (elem != null)
                    {
                        try
                        {
                            Cursor = Cursors.WaitCursor;
                            if (AFList is AFElements)
                            {
                                // The event frame comes from the element list's Parent when the
                                // grid shows AFElements. Otherwise it is the context, when that is
                                // an actual event frame. UpdateAllTheRows is set in both cases and
                                // also when neither applies.
                                AFOperations.SetPrimaryElement(this, (AFList as AFElements).Parent as AFEventFrame, elem);
                            }
                            else if (AFHelper.IsActualEventFrame(AFContext))
                            {
                                AFOperations.SetPrimaryElement(this, AFContext as AFEventFrame, elem);
                            }
                            UpdateAllTheRows = true;
                        }
                        finally
                        {
                            this.Cursor = privateCursor;
                        }
                    }
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.ShowFullPaths)
                {
                    e.Handled = true;
                    // Toggles full-path display, saves the new setting and repaints; the setting
                    // is applied before it is saved.
                    this.InitializeShowFullPathInNameColumn(!ShowFullPathInNameColumn);
                    this.SaveShowFullPaths();
                    MyInvalidate();
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.TimeSeriesData)
                {
                    e.Handled = true;
                    AFAttribute attrib = this.AFSelection as AFAttribute;
                    if (attrib != null && attrib.Data != null)
                    {
                        // The series is shown in the attribute's display UOM, falling back to the
                        // attribute's own UOM when none is set. The UOM is also stored as the
                        // menu's AFContext.
                        UOM displayUOM = this.GetDisplayUOM(attrib);
                        if (displayUOM == null)
                        {
                            displayUOM = GetUOM(attrib);
                        }
                        if (_oAFMenu != null)
                        {
                            _oAFMenu.AFContext = displayUOM;
                            AFOperations.PerformCommand(this, AFMenu.MenuCommand.TimeSeriesData, attrib.Data, displayUOM, null, null, true, false);
                        }
                    }
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.ShowExcludedAttributes)
                {
                    // The global flag is always set, but the event is only handled when
                    // ShowExcludedAttributesRecentChange was set; that flag is consumed here. A
                    // forced refresh follows only if ExcludedNeedsRefresh says the current
                    // collection is affected.
                    AFOperations.ShowExcludedAttributes = true;
                    if (AFOperations.ShowExcludedAttributesRecentChange)
                    {
                        AFOperations.ShowExcludedAttributesRecentChange = false;
                        e.Handled = true;
                        if (ExcludedNeedsRefresh())
                            RefreshCollection(true);
                    }
                }
                else if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.HideExcludedAttributes)
                {
                    AFOperations.ShowExcludedAttributes = false;
                    if (AFOperations.ShowExcludedAttributesRecentChange == true)
                    {
                        AFOperations.ShowExcludedAttributesRecentChange = false;
                        e.Handled = true;
                        if (ExcludedNeedsRefresh())
                            RefreshCollection(true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the dispatch above is reported to the user instead of propagating
                // out of the menu event.
                DisplayErrorMessage(null, ex);
            }
            finally
            {
                // Runs on every exit path, including the early returns, so the copy flag and
                // cursor are always brought back to a known state.
                LastOperationWasCopy = bCopy;
                ResetToDefaultCursor();
            }
        }

        /// <summary>
        /// Called after the menu item has been clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MenuItemClickedEventArgs" /> instance containing the event data.</param>
        internal override void OnAfterMenuItemClicked(object sender, MenuItemClickedEventArgs e)
        {
            // After a DeleteAll on a filtered grid, rows whose objects now report IsDeleted are
            // collected by index and removed in one RemoveRows call.
            if (e.ClickedItem.MergeIndex == (int)AFMenu.MenuCommand.DeleteAll && mFilteredGridRows != null)
            {
                //remove objects that may have been deleted
                ArrayList rowIndices = new ArrayList();
                foreach (object obj in mFilteredGridRows)
                {
                    AFObject afObj = obj as AFObject;
                    if (afObj != null && afObj.IsDeleted)
                    {
                        rowIndices.Add(FindTheTagRowIndex(obj));
                    }
                }
                RemoveRows(rowIndices);
            }
        }

        /// <summary>
        /// Determines if the excluded attributes needs to be shown/hidden
        /// </summary>
        /// <returns></returns>
        private bool ExcludedNeedsRefresh()
        {
            // Returns true when the grid does not show an AFAttributes collection, since it cannot
            // tell, or when any attribute in it is excluded. An AFAttributes collection with no
            // excluded members, including an empty one, needs no refresh.
            AFAttributes attribColl = this.AFObject as AFAttributes;
            if (attribColl == null)
                return true;
            for (int i = 0; i < attribColl.Count; i++)
            {
                if (attribColl[i].IsExcluded)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the type of the collection item identity.
        /// </summary>
        /// <returns></returns>
        private Type GetCollectionItemIdentityType()
        {
            // Maps the collection identity to the item type used by the Properties check.
            // Attributes and attribute templates map to AFAttributeTemplate, contacts and ports
            // map to AFPort, and any other identity maps to null.
            Type type = null;
            switch (CollectionIdentity)
            {
                case AFIdentity.AttributeTemplates:
                case AFIdentity.Attributes:
                    type = typeof(AFAttributeTemplate);
                    break;

                case AFIdentity.Contacts:
                case AFIdentity.Ports:
                    type = typeof(AFPort);
                    break;

                default:
                    break;
            }
            return type;
        }

        /// <summary>
        /// Gets the collection sort information.
        /// </summary>
        /// <param name="savedSortColumn">The saved sort column.</param>
        /// <param name="savedSortOrder">The saved sort order.</param>
        internal void GetCollectionSortInformation(out AFGridViewColumn savedSortColumn, out SortOrder savedSortOrder)
        {
            // SaveSortInformation runs first so the out values reflect the sort currently applied
            // rather than an older saved one.
            SaveSortInformation();
            savedSortColumn = mSavedSortColumn;
            savedSortOrder = mSavedSortOrder;
        }

        /// <summary>
        /// Sets the collection sort column.
        /// </summary>
        /// <param name="col">The col.</param>
        /// <param name="sortOrder">The sort order.</param>
        internal void SetCollectionSortColumn(AFGridViewColumn col, SortOrder sortOrder)
        {
            // col must not be null; its ColumnID selects the column, and the new sort is saved
            // straight away so GetCollectionSortInformation returns it.
            SetSortColumn(col.ColumnID, sortOrder);
            SaveSortInformation();
        }

        /// <summary>
        /// Refreshes the collection.
        /// </summary>
        internal void RefreshTheCollection()
        {
            try
            {
                // Marshals to the UI thread when called from another thread, then does a forced
                // refresh. Any exception, including one from Invoke, is swallowed.
                if (InvokeRequired)
                    Invoke(new System.Windows.Forms.MethodInvoker(() => RefreshTheCollection()));
                else
                    RefreshCollection(true);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Called to refresh the collection.
        /// </summary>
        protected void RefreshCollection()
        {
            // Non-forced refresh: highlighted objects are refreshed individually when possible
            // instead of rebuilding the list.
            RefreshCollection(false);
        }   //end of RefreshCollection method

        /// <summary>
        /// Called to refresh the collection.
        /// </summary>
        /// <param name="forceListRefresh">if set to <c>true</c> [force list refresh].</param>
        private void RefreshCollection(bool forceListRefresh)
        {
            // A forced refresh clears the highlighted rows, which makes the whole list refresh.
            // Without highlighted rows the whole list is refreshed too; otherwise only the
            // selected objects are refreshed.
            bool isAList = AFBaseUserControl.AFValid(AFList);
            bool listNeedsRefresh = false;

            if (forceListRefresh && isAList)
                ClearHighlightedRows();

            if (isAList && mHighlightedRows.Count == 0)
                listNeedsRefresh = true;
            else if (isAList)
            {
                IList refreshObjects = null;
                // SelectionRows returns the selected rows and, through the out parameter, the
                // objects behind them. Group rows are included according to
                // IncludeGroupsInItemSelectedArguments.
                AFGridViewRows rows = SelectionRows(IncludeGroupsInItemSelectedArguments, out refreshObjects);

                if (refreshObjects != null && refreshObjects.Count > 0)
                {
                    if (rows != null && AFList.ItemIdentity == AFIdentity.AnalysisItem)
                    {
                        // Analysis items are not refreshed one by one: outputs are re-resolved and
                        // the selected rows' values updated. SelectionChanged stops the refresh
                        // from moving the selection to the first item.
                        FindAnalysisOutputs(false);
                        UpdateAttributeValues(rows);
                        SelectionChanged = true;    //do not select the first item on the refresh
                    }
                    else
                    {
                        // bOnlyOne tells AFOperations.Refresh whether a single object is being
                        // refreshed. With three selected objects it is false for each of the three
                        // calls.
                        bool bOnlyOne = refreshObjects.Count == 1;
                        for (int i = 0; i < refreshObjects.Count; i++)
                        {
                            object afObject;
                            afObject = refreshObjects[i];

                            if (afObject != null)
                            {
                                if ((AFHelper.IsRefreshableObject(afObject)))
                                    AFOperations.Refresh(afObject, bOnlyOne);
                                else
                                {
                                    // One object that cannot be refreshed on its own makes the
                                    // whole list refresh, and the loop stops, leaving any later
                                    // objects to that full refresh.
                                    listNeedsRefresh = true;
                                    break;  //need to refresh the entire list
                                }
                            }   //end of there was a supported afObject
                        }   //end of for each row
                    }
                }   //end of we >0 refresh objects
            }   //end of we have a list

            if (listNeedsRefresh)
            {
                // Expanded rows are saved before the list is rebuilt so their state can be
                // restored afterwards.
                SaveExpandedRows();
                bool bSearchRefreshed = false;
                if (this.AFSearchBase != null)
                {
                    // With an active search the search is rerun and AFList replaced by its
                    // results, because refreshing the old list would not pick up search changes.
                    bSearchRefreshed = true;
                    //Always refresh search if we had one otherwise List will not refresh
                    this.AFSearchBase.DoSearch(true, new SearchUpdatedEventArgs(this));
                    AFList = this.AFSearchBase.SearchResults;
                }
                else
                    AFOperations.Refresh(AFList, true);
                // The refresh event is raised only when no search was rerun and RedrawTheContents
                // is false; RefreshAllObject records which list was refreshed.
                if (!RedrawTheContents && !bSearchRefreshed)
                {
                    RefreshAllObject = AFList;
                    AFOperations.AFControlEventManager.RaiseRefreshEvent(this, AFList);
                }
                return;
            }
            else if (DisplayingExtendedProperties && CollectionParent != null)
            {
                // For extended properties, the owning object is refreshed only when no row filter
                // is active; with a filter nothing is refreshed.
                if (FilterRows == null)
                {
                    AFOperations.Refresh(CollectionParent, true);
                    return;
                }
            }
            else if (DisplayingAnnotations && CollectionParent != null && FilterRows == null)
            {
                // Annotations follow the same rule as extended properties: the owning object is
                // refreshed only when unfiltered.
                AFOperations.Refresh(CollectionParent, true);
            }
        }

        /// <summary>
        /// Deletes the selected extended properties.
        /// </summary>
        protected void DeleteSelectedExtendedProperties()
        {
            // Deletes nothing when the owning object is read-only. With no selected rows, every
            // displayed row becomes a candidate, which the confirmation prompt then covers.
            if (DisplayingExtendedProperties && mExtendedProperties != null && !IsReadOnly(CollectionParent))
            {
                AFGridViewRows rows;
                GetSelectedObject(out rows);
                if (rows == null || rows.Count <= 0)
                    rows = new AFGridViewRows(Rows);
                if (rows != null && rows.Count > 0)
                {
                    string strMessage = string.Empty;
                    // The prompt names the count for several rows or the property name for one. If
                    // a single row has no Name cell the message stays empty, so nothing is asked
                    // or deleted.
                    if (rows.Count > 1)
                        strMessage = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.Q_DeleteAll, rows.Count, Resources.MSG_ExtendedProperties);
                    else
                    {
                        AFGridViewRow row = rows[0];
                        if (row != null)
                        {
                            AFGridViewCell cell = FindCell(row, FindColumnString(GridViewColumnNameIDs.Name));
                            if (cell != null)
                                strMessage = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.Q_Delete, Resources.MSG_ExtendedProperty, cell.GetSafeToString());
                        }
                    }

                    if (!String.IsNullOrEmpty(strMessage))
                    {
                        DialogResult result;
                        using (AFMessageBox box = new AFMessageBox())
                        {
                            box.ShowHelp = false;
                            box.Message = strMessage;
                            box.Text = Resources.TITLE_Delete;
                            box.SetStandardIcon(MessageBoxIcon.Question);
                            box.YesNo = true;
                            box.HelpButton = false;
                            // Only a Yes answer deletes; closing the box or answering No leaves
                            // everything in place.
                            result = box.ShowDialog(this);
                        }

                        if (result == DialogResult.Yes)
                        {
                            // The current column is remembered so the row selected after deletion
                            // keeps the same column.
                            int intColumn = 0;
                            if (CurrentSelection != null)
                                intColumn = CurrentSelection.ColumnIndex;

                            //delete
                            List<AFGridViewRow> deleted = new List<AFGridViewRow>();
                            List<AFGridViewRow> deletedMatching = new List<AFGridViewRow>();

                            foreach (AFGridViewRow row in rows)
                            {
                                AFGridViewCell cell = FindCell(row, FindColumnString(GridViewColumnNameIDs.Name));
                                if (cell != null)
                                {
                                    string strCell = cell.GetSafeToString();
                                    // Properties are removed by the Name cell's text; a row whose
                                    // name is empty or no longer a key is left in the grid.
                                    if (!string.IsNullOrEmpty(strCell) && mExtendedProperties.ContainsKey(strCell))
                                    {
                                        mExtendedProperties.Remove(strCell);
                                        deleted.Add(row);
                                        // While a filter is active, the same property's row in the
                                        // unfiltered set is also collected, so clearing the filter
                                        // does not bring it back.
                                        if (FilterRows != null && NonFilterRows != null)
                                        {
                                            AFGridViewRow found = FindMatchingRow(NonFilterRows, row.Tag);
                                            if (found != null)
                                                deletedMatching.Add(found);
                                        }
                                    }
                                }
                            }
                            if (Rows != null)
                            {
                                // Tracks the lowest deleted row index for reselection. With six
                                // rows and rows 2 and 4 deleted, it ends at 2, which after removal
                                // is the row that followed row 2.
                                int minRowIndex = int.MaxValue;
                                AFGridViewRows lRows = Rows;
                                foreach (AFGridViewRow row in deleted)
                                {
                                    if (row.RowIndex < minRowIndex)
                                        minRowIndex = row.RowIndex;
                                    lRows.Remove(row);
                                }

                                // When unfiltered matches were removed, minRowIndex is recomputed
                                // from their indices in the unfiltered set, and that value is the
                                // one used for reselection.
                                if (NonFilterRows != null && deletedMatching.Count > 0)
                                {
                                    minRowIndex = int.MaxValue;
                                    foreach (AFGridViewRow row in deletedMatching)
                                    {
                                        if (row.RowIndex < minRowIndex)
                                            minRowIndex = row.RowIndex;
                                        NonFilterRows.Remove(row);
                                    }
                                }

                                // Rows are renumbered after removal so RowIndex values match
                                // positions again before a row is selected by index.
                                SetRowIndexes();
                                if (minRowIndex < int.MaxValue)
                                {
                                    // A deletion at the end is clamped to the new last row. With
                                    // six rows and rows 4 and 5 deleted, four rows remain and row
                                    // 3 is selected.
                                    if (minRowIndex >= lRows.Count)
                                        minRowIndex = lRows.Count - 1;
                                    if (minRowIndex < lRows.Count)
                                        SelectNewCell(intColumn, minRowIndex);
                                }
                                // Row removal changes the content height, so the scrollbars are
                                // flagged for recalculation.
                                UpdateScrollbars = true;
                            }   //end of we have rows
                        }   //end of result was OK
                    }   //end of string message
                }   //end of we have rows
            }   //end of row delete 
        }

        /// <summary>
        /// Deletes the selected annotations.
        /// </summary>
        protected void DeleteSelectedAnnotations()
        {
            // Deletion requires that annotations can be created on the owning object, and it falls
            // back to all displayed rows when none are selected.
            if (DisplayingAnnotations && Annotations != null && AFHelper.CanCreateAnnotation(CollectionParent))
            {
                AFGridViewRows rows;
                GetSelectedObject(out rows);
                if (rows == null || rows.Count <= 0)
                    rows = new AFGridViewRows(Rows);
                if (rows != null && rows.Count > 0)
                {
                    //verify that all of the deleting rows are annotations that can be deleted
                    foreach (AFGridViewRow row in rows)
                    {
                        AFAnnotation evtObject = row.Tag as AFAnnotation;
                        if (evtObject == null)
                            return;
                        if (!AFHelper.CanDeleteAnnotation(evtObject))
                            return;
                    }

                    string strMessage = string.Empty;
                    if (rows.Count > 1)
                        strMessage = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.Q_DeleteAll, rows.Count, Resources.MSG_Annotations);
                    else
                    {
                        AFGridViewRow row = rows[0];
                        if (row != null)
                        {
                            // A single annotation is identified in the prompt by its CreationDate
                            // cell rather than by a name.
                            AFGridViewCell cell = FindCell(row, FindColumnString(GridViewColumnNameIDs.CreationDate));
                            if (cell != null)
                                strMessage = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.Q_Delete, Resources.MSG_Annotation, cell.GetSafeToString());
                        }
                    }

                    if (!String.IsNullOrEmpty(strMessage))
                    {
                        DialogResult result;
                        using (AFMessageBox box = new AFMessageBox())
                        {
                            box.ShowHelp = false;
                            box.Message = strMessage;
                            box.Text = Resources.TITLE_Delete;
                            box.SetStandardIcon(MessageBoxIcon.Question);
                            box.YesNo = true;
                            box.HelpButton = false;
                            result = box.ShowDialog(this);
                        }

                        if (result == DialogResult.Yes)
                        {
                            int intColumn = 0;
                            if (CurrentSelection != null)
                                intColumn = CurrentSelection.ColumnIndex;

                            //delete
                            List<AFGridViewRow> deleted = new List<AFGridViewRow>();
                            List<AFGridViewRow> deletedMatching = new List<AFGridViewRow>();

                            foreach (AFGridViewRow row in rows)
                            {
                                AFAnnotation evtFrame = row.Tag as AFAnnotation;
                                // Each annotation is removed from the Annotations collection and
                                // then deleted through its own Delete call. Rows whose tag is not
                                // in the collection are skipped.
                                if (evtFrame != null && Annotations.Contains(evtFrame))
                                {
                                    Annotations.Remove(evtFrame);
                                    evtFrame.Delete();
                                    deleted.Add(row);
                                    if (FilterRows != null && NonFilterRows != null)
                                    {
                                        AFGridViewRow found = FindMatchingRow(NonFilterRows, row.Tag);
                                        if (found != null)
                                            deletedMatching.Add(found);
                                    }
                                }
                            }
                            if (Rows != null)
                            {
                                int minRowIndex = int.MaxValue;
                                AFGridViewRows lRows = Rows;
                                foreach (AFGridViewRow row in deleted)
                                {
                                    if (row.RowIndex < minRowIndex)
                                        minRowIndex = row.RowIndex;
                                    lRows.Remove(row);
                                }

                                // As with extended properties, removals from the unfiltered set
                                // replace minRowIndex with their own lowest index before
                                // reselection.
                                if (NonFilterRows != null && deletedMatching.Count > 0)
                                {
                                    minRowIndex = int.MaxValue;
                                    foreach (AFGridViewRow row in deletedMatching)
                                    {
                                        if (row.RowIndex < minRowIndex)
                                            minRowIndex = row.RowIndex;
                                        NonFilterRows.Remove(row);
                                    }
                                }

                                SetRowIndexes();
                                if (minRowIndex < int.MaxValue)
                                {
                                    if (minRowIndex >= lRows.Count)
                                        minRowIndex = lRows.Count - 1;
                                    if (minRowIndex < lRows.Count)
                                        SelectNewCell(intColumn, minRowIndex);
                                }
                                UpdateScrollbars = true;
                            }   //end of we have rows
                        }   //end of result was OK
                    }   //end of string message
                }   //end of we have rows
            }   //end of row delete 
        }

        /// <summary>
        /// Adds the annotation.
        /// </summary>
        protected void AddAnnotation()
        {
            // Only owners identified as element templates, elements, event frames, event frame
            // templates or transfers get a new annotation. Any other identity returns before
            // anything is created.
            if (DisplayingAnnotations && Annotations != null && AFListOwningObject as AFObject != null && AFHelper.CanCreateAnnotation(AFListOwningObject))
            {
                AFAnnotation annotation;
                AFIdentity id = AFHelper.GetIdentity(AFListOwningObject);
                switch (id)
                {
                    case AFIdentity.ElementTemplate:
                    case AFIdentity.Element:
                    case AFIdentity.EventFrame:
                    case AFIdentity.EventFrameTemplate:
                    case AFIdentity.Transfer:
                        annotation = new AFAnnotation(AFListOwningObject as AFObject);
                        break;

                    default:
                        return;
                }
                // The annotation is saved before it is added to the collection and to the grid,
                // and the new row is selected in the first column.
                annotation.Save();
                Annotations.Add(annotation);
                AFGridViewRow row = AddRow(annotation);
                if (row != null)
                {
                    int intColumn = 0;
                    SelectNewCell(intColumn, row.RowIndex);
                }
                UpdateScrollbars = true;
            }
        }

        /// <summary>
        /// Adds the extended property.
        /// </summary>
        protected void AddExtendedProperty()
        {
            // Builds a unique key by appending a number to the default name, starting at 1. If
            // keys ending in 1 and 2 already exist, the loop ends at 3.
            if (DisplayingExtendedProperties && mExtendedProperties != null && !IsReadOnly(CollectionParent))
            {
                int number = 1;
                string strTest = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}{1}", Resources.DEFAULT_ExtendedPropertyName, number);
                while (mExtendedProperties.ContainsKey(strTest))
                {
                    number++;
                    strTest = String.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}{1}", Resources.DEFAULT_ExtendedPropertyName, number);
                }

                // The new property starts with an empty value, and its row is selected in the
                // column that was current before.
                mExtendedProperties.Add(strTest, String.Empty);

                AFGridViewRow row = AddRow(strTest, String.Empty);
                if (row != null)
                {
                    int intColumn = 0;
                    if (CurrentSelection != null)
                        intColumn = CurrentSelection.ColumnIndex;
                    SelectNewCell(intColumn, row.RowIndex);
                }
                UpdateScrollbars = true;
            }
        }

        /// <summary>
        /// Gets the attribute list.
        /// </summary>
        /// <param name="rows">The rows.</param>
        /// <returns></returns>
        protected AFAttributeList GetAttributeList(AFGridViewRows rows)
        {
            // Returns null for null or empty input. Otherwise it returns a list of the rows'
            // attribute tags; rows that are null or not tagged with an attribute are skipped, so
            // the list may be empty.
            if (rows == null || rows.Count <= 0)
                return null;

            AFAttributeList list = new AFAttributeList();
            for (int i = 0; i < rows.Count; i++)
            {
                AFGridViewRow row = rows[i];
                if (row != null)
                {
                    AFAttribute attrib = row.Tag as AFAttribute;
                    if (attrib != null)
                        list.Add(attrib);
                }
            }
            return list;
        }
    }   //end of class
}   //end of namespace
