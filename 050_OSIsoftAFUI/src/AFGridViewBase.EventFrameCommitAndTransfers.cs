/*
 * Handles event frames and transfers shown in the grid. It finds and refreshes rows tagged with
 * given event frames, writes an in-place cell edit back to the event frame or attribute, and fills
 * the grid with transfers, either flat or grouped under category or template header rows.
 * DisplayAFTransfers drives the fill: it clears the grid, sets CollectionParent, builds the
 * columns through AddTransferColumns, then adds rows, using GetTemplates to bucket items by
 * template name when template grouping is on. The three GetColumnValue overloads map a transfer
 * and a column, given by index, name or ID, to the value shown or sorted in that cell.
 */
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Time;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Security.Principal;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.UI
{
    public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent, IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple, ISelectionProvider, ITableProvider, IGridProvider
    {
        /// <summary>
        /// Scans the grid's rows from last to first and collects the index of each row whose Tag is
        /// an AFEventFrame contained in eventFrames. Because the scan runs backwards, indexes come
        /// out in descending order, and with bFindFirstAndStop set only the highest-index match is
        /// returned: with matches at rows 1 and 3 the result is [3, 1], or [3] when stopping early.
        /// Returns null, not an empty list, when eventFrames is null or nothing matches.
        /// </summary>
        protected System.Collections.ArrayList FindTagRowIndex(AFNamedCollectionList<OSIsoft.AF.EventFrame.AFEventFrame> eventFrames, bool bFindFirstAndStop)
        {
            ArrayList indexes = new ArrayList();
            if (eventFrames != null)
            {
                // Row count and row collection are read once before the loop rather than on every
                // pass.
                int rowCount = RowCount;
                AFGridViewRows rows = Rows;

                for (int i = rowCount - 1; i >= 0; --i)
                {
                    // Rows whose Tag is not an AFEventFrame give null here and are skipped.
                    AFEventFrame eventFrame = rows[i].Tag as AFEventFrame;
                    if (eventFrame != null)
                    {
                        if (eventFrames.Contains(eventFrame))
                        {
                            indexes.Add(i);
                            if (bFindFirstAndStop)
                                break;
                        }
                    }
                }
                // An empty result is reported as null, so callers test for null rather than for a
                // zero Count.
                if (indexes.Count > 0)
                {
                    return indexes;
                }

            }
            return null;
        }
        /// <summary>
        /// Calls RemoveElementEvent with true for each event frame in the list; a null list does
        /// nothing.
        /// </summary>
        protected void ClearEventFramesEvents(AFNamedCollectionList<AFEventFrame> eventFrames)
        {
            if (eventFrames != null)
            {
                foreach (AFEventFrame eventFrame in eventFrames)
                {
                    RemoveElementEvent(eventFrame,true);
                }
            }
        }
        /// <summary>
        /// Refreshes the grid rows that show eventFrame. When rowIndexes is null they are looked up
        /// first: without grouping only one matching row is sought, while with grouping every
        /// matching row is collected, and if none is found nothing happens. Indexes outside
        /// 0..RowCount-1 are ignored, so a stale index list after rows were removed does not throw.
        /// </summary>
        protected void UpdateRow(AFEventFrame eventFrame, ArrayList rowIndexes)
        {
            // An event frame failing AFValid is not redrawn at all.
            if (!AFValid(eventFrame))
                return;

            if (rowIndexes == null)
            {
                rowIndexes = FindTagRowIndex(eventFrame, (!GroupingIsSet));
                if (rowIndexes == null)
                    return;
            }

            bool beenMarked = false;
            int rowCount = RowCount;
            AFGridViewRows rows = Rows;
            // Each index is handled on its own, so a problem with one row does not stop the
            // others.
            for (int i = 0; i < rowIndexes.Count; ++i)
            {
                int iIndex = (int)rowIndexes[i];
                if (iIndex >= 0 && iIndex <= rowCount - 1)
                {
                    // Exceptions from refreshing a single row are caught and swallowed so the
                    // remaining indexes are still processed.
                    try
                    {
                        AFGridViewRow row = rows[iIndex];

                        if (row != null)
                        {
                            bool isExpanded = row.HasChildren;
                            // The row-level UpdateRow overload refreshes the cells; the row's
                            // HasChildren is checked only after it has run.
                            UpdateRow(row, eventFrame);

                            // Hmm may need to change hirarchy, but careful this may cause invalidate/update
                            // cycle. Also careful with excluded attribute templates
                            if (!UseLikeATree && row.HasChildren)
                            {
                                // Once any refreshed row has children the grid switches to tree
                                // mode; nothing here switches it back.
                                UseLikeATree = true;
                            }

                            // Repaints this row so the refreshed values show.
                            InvalidateRow(iIndex);
                        }
                    }
                    catch (System.Exception)
                    {
                        if (!beenMarked)
                        {
                            beenMarked = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Writes the value in the active cell editor back to the object the current cell is tagged
        /// with, and returns false only when that write threw. Nothing is written, and true is
        /// returned, unless ControlEditing reports the cell control as editing and the current
        /// selection is a cell. Event frame cells are routed by column; attribute cells go to
        /// SetAttributeValue only while attribute values are displayed.
        /// </summary>
        protected bool CommitEventFrameChange()
        {
            bool success = true;
            bool moving = false;

            try
            {
                // The wait cursor is undone in the finally block, so it is reset even when the
                // write throws.
                SetToWaitCursor();
                if (ControlEditing(CellControl))
                {
                    AFGridViewCell cell = CurrentSelection as AFGridViewCell;
                    if (cell != null)
                    {
                        // Records whether the edit is in the last column; this flag is passed to
                        // the retry/cancel dialog if the write fails.
                        moving = (cell.ColumnIndex >= (ColumnCount - 1));

                        // ctrl is null when the editor does not implement IGridControl; branches
                        // that read EditedObjectString then throw and land in the catch below.
                        IGridControl ctrl = CellControl as IGridControl;

                        AFEventFrame eventFrame = cell.Tag as AFEventFrame;
                        if (eventFrame != null)
                        {
                            AFGridViewColumn column = Columns[cell.ColumnIndex];
                            string columnString = column.Name;
                            GridViewColumnNameIDs columnID = column.ColumnID;
                            if (!Empty(columnString))
                            {
                                // Each branch matches the column either by its ColumnID or, for
                                // columns whose ID differs, by comparing its name with the
                                // standard name for that ID.
                                if (columnID == GridViewColumnNameIDs.Name || (columnString == FindColumnString(GridViewColumnNameIDs.Name)))
                                {
                                    eventFrame.Name = ctrl.EditedObjectString;
                                }
                                else if (columnID == GridViewColumnNameIDs.Description || (columnString == FindColumnString(GridViewColumnNameIDs.Description)))
                                {
                                    eventFrame.Description = ctrl.EditedObjectString;
                                }
                                else if (columnID == GridViewColumnNameIDs.StartTime || (columnString == FindColumnString(GridViewColumnNameIDs.StartTime)))
                                {
                                    // An empty picker means the start time was cleared; it is
                                    // stored as AFTime.MinValue in local time.
                                    if (string.IsNullOrEmpty(afDateTimePicker.Text))
                                    {
                                        eventFrame.SetStartTime(AFTime.MinValue.LocalTime);
                                    }
                                    else
                                    {
                                        eventFrame.SetStartTime(afDateTimePicker.DateTime);
                                    }
                                }
                                else if (columnID == GridViewColumnNameIDs.EndTime || (columnString == FindColumnString(GridViewColumnNameIDs.EndTime)))
                                {
                                    // A cleared end time is stored as AFTime.MaxValue in UTC.
                                    if (string.IsNullOrEmpty(afDateTimePicker.Text))
                                    {
                                        eventFrame.SetEndTime(AFTime.MaxValue.UtcTime);
                                    }
                                    else
                                    {
                                        eventFrame.SetEndTime(afDateTimePicker.DateTime);
                                    }
                                }
                                else if (columnID == GridViewColumnNameIDs.Category || (columnString == FindColumnString(GridViewColumnNameIDs.Category)))
                                {
                                    // The edited text is turned into a category list, DeletedItems
                                    // works out a deleted list from that text and the category
                                    // items of the database's ElementCategories, and
                                    // UpdateCategories applies both; its result becomes the return
                                    // value.
                                    string editedString = ctrl.EditedObjectString;
                                    StringList list = CategoriesListDlg.GetItemsList(editedString);
                                    string catItems = CategoriesListDlg.GetCategoryItems(eventFrame.Database.ElementCategories);
                                    StringList deleted = CategoriesListDlg.DeletedItems(editedString, catItems);
                                    success = CategoriesListDlg.UpdateCategories(eventFrame, list, deleted, list, true, true, false);
                                }
                                else if (columnID == GridViewColumnNameIDs.Severity || (columnString == FindColumnString(GridViewColumnNameIDs.Severity)))
                                {
                                    // The severity is the combo box's SelectedIndex cast to
                                    // AFSeverity, so the combo items must be in the same order as
                                    // the enum values; if the editor is not an AFComboBox the cast
                                    // gives null and the access throws into the catch.
                                    eventFrame.Severity = (AFSeverity)(ctrl as AFComboBox).SelectedIndex;
                                }
                            }
                        }
                        else if (cell.Tag is AFAttribute)
                        {
                            // Attribute edits are written only in modes that show attribute
                            // values; otherwise the edit is dropped and true is returned.
                            if (DisplayAttributeValues || DisplayingElementAttributeValues)
                            {
                                AFAttribute attribute = cell.Tag as AFAttribute;
                                if (attribute != null)
                                {
                                    SetAttributeValue(attribute, ctrl);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception exception)
            {
                // Any failure in the write marks the commit unsuccessful and asks the user to
                // retry or cancel.
                success = false;
                DialogResult dlgResult = DisplayRetryCancel(null, CellControl, null, null, exception, true, moving);
                if (dlgResult == DialogResult.Cancel)
                {
                    // Cancel sets CancelEditing; Retry leaves it as it is, and the method just
                    // returns false.
                    CancelEditing = true;
                }
            }
            finally
            {
                ResetToDefaultCursor();
            }

            return success;
        }

        /// <summary>
        /// Buckets event frames by template name and returns a dictionary of name to ArrayList of
        /// frames, with keys inserted in sorted order. If afTemplates is null it is computed from
        /// eventFrames. With no templates, every valid frame goes into one list under
        /// LABEL_NoneEntry. Otherwise there is a key for LABEL_NoneEntry and one for each valid
        /// template in afTemplates; frames without a template go under LABEL_NoneEntry. An invalid
        /// eventFrames gives an empty dictionary.
        /// </summary>
        protected HybridDictionary GetTemplates(AFNamedCollectionList<AFEventFrame> eventFrames, HybridDictionary afTemplates)
        {

            HybridDictionary templates = new System.Collections.Specialized.HybridDictionary();

            if (!AFValid(eventFrames))
                return templates;

            if (afTemplates == null)
                afTemplates = AFHelper.GetTemplates(eventFrames);

            // names holds the keys in their final order; in the no-template branch it is reused as
            // the frame list itself.
            System.Collections.ArrayList names = new System.Collections.ArrayList();
            if (afTemplates == null || afTemplates.Count <= 0)
            {
                foreach (AFEventFrame eventFrame in eventFrames)
                {
                    if (AFValid(eventFrame))
                    {
                        names.Add(eventFrame);
                    }
                }
                templates[Properties.Resources.LABEL_NoneEntry] = names;
                return templates;
            }

            // The none entry is added to names so it is sorted together with the template names.
            names.Add(Properties.Resources.LABEL_NoneEntry);
            templates[Properties.Resources.LABEL_NoneEntry] = new System.Collections.ArrayList();

            // return an dictionary based on the -available- element templates (which may
            // not be all that are in memory) rather than the ones in memory
            foreach (DictionaryEntry entry in afTemplates)
            {
                // Only the keys of afTemplates are read here. Two templates with the same name
                // share one key and one list.
                AFElementTemplate template = entry.Key as AFElementTemplate;
                if (AFValid(template))
                {
                    names.Add(template.Name);
                    templates[template.Name] = new System.Collections.ArrayList();
                }
            }

            // This sort decides the order in which the entries are inserted into the returned
            // dictionary.
            names.Sort(new SimpleSorter(false));

            foreach (AFEventFrame eventFrame in eventFrames)
            {
                if (AFValid(eventFrame))
                {
                    // An exception while reading one frame's template is swallowed and that frame
                    // is left out of every list.
                    try
                    {
                        AFElementTemplate template = eventFrame.Template;
                        if (template != null)
                        {
                            // There may NOT be element template if that element template has not have been
                            // called HasElementTemplate() method.
                            // This is so because AFDatabase.ElementTemplates cannot return a result if the
                            // ForceRefresh is not called. This happens to the child database (Concurrent Mode configuration).
                            System.Collections.ArrayList transfers = templates[template.Name] as System.Collections.ArrayList;
                            // A template that is not among afTemplates has no list here, so its
                            // frame is dropped rather than moved to the none entry.
                            if (transfers != null)
                            {
                                transfers.Add(eventFrame);
                            }
                        }
                        else
                        {
                            System.Collections.ArrayList transfers =
                            templates[Properties.Resources.LABEL_NoneEntry] as System.Collections.ArrayList;
                            if (transfers != null)
                            {
                                transfers.Add(eventFrame);
                            }
                        }
                    }
                    catch (System.Exception) { }
                }
            }

            // The result is rebuilt by inserting entries in the sorted order of names; names
            // entries that are not strings are skipped.
            HybridDictionary sortedTemplates = new System.Collections.Specialized.HybridDictionary();
            for (int iIndex = 0; iIndex < names.Count; ++iIndex)
            {
                string templateString = names[iIndex] as string;
                if (templateString != null)
                {
                    sortedTemplates[templateString] = templates[templateString];
                }
            }
            return sortedTemplates;
        }
        /// <summary>
        /// Replaces the grid contents with the given transfers and returns the last row added, or
        /// null if nothing was added. The list must pass AFValid and have ItemIdentity Transfer,
        /// otherwise the grid is left untouched. Without grouping each valid transfer becomes a
        /// top-level row; with ShowCategories rows go under category group rows, otherwise with
        /// ShowTemplates under template group rows. Selections are saved before the clear and
        /// restored in the finally block after row indexes are reset.
        /// </summary>
        protected AFGridViewRow DisplayAFTransfers(IAFList transfers)
        {
            // Set before the validity checks, so it takes effect even when the method returns
            // without adding rows.
            afDateTimePicker.ConvertBetweenLocalAndUniversalTime = true;
            AFGridViewRow addedRow = null;

            if (!AFValid(transfers))
                return addedRow;

            if (transfers.ItemIdentity != AFIdentity.Transfer)
                return addedRow;

            try
            {
                // Don't restore selections until we are actually finished adding rows
                IgnoreRestoreSelectedState = true;
                // Selection is saved before ClearAllRowsAndColumns wipes the rows; the flag holds
                // off any restore until the finally block.
                SaveSelectedState(false);
                ClearAllRowsAndColumns();

                // Both branches take the list's Database as CollectionParent, which is then passed
                // to AddObjectEvent before the columns are built.
                if (transfers is AFNamedCollectionList<AFTransfer>)
                {
                    var temp = (IAFList)transfers;
                    CollectionParent = temp.Database;
                }
                else
                {
                    CollectionParent = transfers.Database;
                }

                AddObjectEvent(CollectionParent);
                // Columns must exist before AddRow is called for any transfer.
                AddTransferColumns(transfers);

                if (!GroupingIsSet)
                {
                    foreach (AFTransfer transfer in transfers)
                    {
                        if (AFValid(transfer))
                        {
                            addedRow = AddRow(transfer, null);
                        }
                    }
                }
                else if (ShowCategories)
                {
                    // Categories come from the transfers' database; a null catalog ends the fill
                    // with only columns in place, and the finally block still restores selection
                    // state.
                    AFCategories catalog = AFHelper.GetDatabaseCategories(transfers);

                    // If there are no categories in catalog then nothing to show
                    // so just return
                    if (catalog == null)
                        return addedRow;

                    int iLevel = ShiftWidth;
                    // Only category names that resolve in the catalog, or the none entry, become
                    // groups, and a name with an empty transfer list gets no group row.
                    HybridDictionary templates = GetCategories(transfers, catalog);
                    foreach (DictionaryEntry entry in templates)
                    {
                        string catString = entry.Key as string;
                        if (!Empty(catString))
                        {
                            AFCategory category = catalog[catString];
                            if (AFValid(category) || (catString == Properties.Resources.LABEL_NoneEntry))
                            {
                                ArrayList transferss = entry.Value as ArrayList;
                                if (transferss != null && transferss.Count > 0)
                                {
                                    // Groups are added at indent ShiftWidth, and each transfer row
                                    // is attached to its group right after AddRow creates it.
                                    AFGridViewGroupRow group = AddGroupRow(catString, category, iLevel);
                                    if (group != null)
                                    {
                                        for (int iIndex = 0; iIndex < transferss.Count; ++iIndex)
                                        {
                                            AFTransfer transfer = transferss[iIndex] as AFTransfer;
                                            if (AFValid(transfer))
                                            {
                                                addedRow = AddRow(transfer, null);
                                                if (addedRow != null)
                                                {
                                                    group.Add(addedRow);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // And no elements (or categories) if we are categorized
                    SetCategoryColumnVisibility(false);
                    // Group rows are sorted only once every row is in, so each sort sees complete
                    // groups.
                    SortGroupRows();

                    // Restore the state of the tree
                    RestoreCategoryGroupState(this);
                }
                else if (ShowTemplates)
                {
                    // The templates are fetched once here and passed into GetTemplates together
                    // with the transfers.
                    HybridDictionary afTemplates = AFHelper.GetTemplates(transfers);

                    int iLevel1 = ShiftWidth;
                    // We want the element templates in our dictionary to be listed
                    // in hierarchal alphabetical order because we want to finally
                    // add them to the tree in this order.
                    HybridDictionary templates = GetTemplates(transfers, afTemplates);
                    foreach (DictionaryEntry entry in templates)
                    {
                        string templateString = entry.Key as string;
                        if (!Empty(templateString))
                        {
                            ArrayList transferss = entry.Value as ArrayList;
                            if (transferss != null && transferss.Count > 0)
                            {
                                // The group's template is taken from the first transfer in the
                                // bucket, because the bucket key is only a name.
                                AFTransfer transfer = transferss[0] as AFTransfer;
                                if (AFValid(transfer))
                                {
                                    AFElementTemplate template = transfer.Template;

                                    // Note there may NOT be element template if that element template has not have been
                                    // called HasElementTemplate() method.
                                    // This is so because AFDatabase.ElementTemplates cannot return a result if the
                                    // ForceRefresh is not called. This happens to the child database (Concurrent Mode configuration).
                                    if (AFValid(template) || string.Equals(templateString, Properties.Resources.LABEL_NoneEntry))
                                    {
                                        // Each valid transfer in the bucket gets a row attached to
                                        // this group at indent ShiftWidth.
                                        AFGridViewGroupRow group = AddGroupRow(templateString, template, iLevel1);
                                        if (group != null)
                                        {
                                            for (int jIndex = 0; jIndex < transferss.Count; ++jIndex)
                                            {
                                                AFTransfer transfer1 = transferss[jIndex] as AFTransfer;
                                                if (AFValid(transfer1))
                                                {
                                                    addedRow = AddRow(transfer1, null);
                                                    if (addedRow != null)
                                                    {
                                                        group.Add(addedRow);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // ShowTemplates is true in this branch, so this hides the template column,
                    // whose value the group header rows already show.
                    SetTemplateColumnVisibility(!ShowTemplates);
                    SortGroupRows();
                }
            }
            finally
            {
                // Runs on every exit, including the early return for a null catalog: the flag is
                // cleared, row indexes are recomputed and the saved selection is restored against
                // the new rows.
                IgnoreRestoreSelectedState = false;
                SetRowIndexes();
                RestoreSelectedState();
            }

            return addedRow;
        }
        /// <summary>
        /// Builds the transfer columns in display order. The three bitmap columns come first and
        /// LastBitmapColumnIndex marks the last of them; the Name column is exempt from hiding, is
        /// the secondary sort column and carries the tree image; the start time column is the
        /// initial sort column. Creation and modify date columns start hidden, attribute value
        /// columns are appended only when DisplayTheAttributeValueColumns is set, and widths are
        /// computed after all columns exist.
        /// </summary>
        protected void AddTransferColumns(IAFList transfers)
        {
            AFDatabase database = AFHelper.GetDatabase(transfers);

            int iColumnIndex = Columns.Add(CreateBitmapColumn(FindColumnString(GridViewColumnNameIDs.TemplateBitmapQualifier), Properties.Resources.MENU_TemplateBitmapQualifier, kiImageIndexAttributeTemplate));
            if (iColumnIndex >= 0)
            {
                AFGridViewColumn column = Columns[iColumnIndex];
                // Of all the columns added here, only the template bitmap column is flagged
                // UsesBaseTag.
                column.UsesBaseTag = true;
            }

            Columns.Add(CreateBitmapColumn(FindColumnString(GridViewColumnNameIDs.IsClosedBitmapQualifier), Properties.Resources.MENU_IsLockedBitmapQualifier, kiImageIndexIsClosed));
            iColumnIndex = Columns.Add(CreateBitmapColumn(FindColumnString(GridViewColumnNameIDs.Annotation), Properties.Resources.MENU_IsAnnotatedBitmapQualifier, 10));
            // Taken after the third bitmap column; after ClearAllRowsAndColumns, as in
            // DisplayAFTransfers, this index is 2.
            Columns.LastBitmapColumnIndex = Columns.Count - 1;

            iColumnIndex = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Name), Properties.Resources.MENU_Name, false));
            if (iColumnIndex >= 0)
            {
                VisibilityExemptColumnIndex = iColumnIndex;
                SecondarySortColumn = iColumnIndex;
            }
            // Read right after Name is added, so the fixed-size column is the Name column.
            Columns.FixedSizedColumnIndex = Columns.Count - 1;
            if (iColumnIndex >= 0)
            {
                AFGridViewColumn column = Columns[iColumnIndex];
                column.ShowTreeImage = true;
            }

            iColumnIndex = Columns.Add(CreateGanttColumn(FindColumnString(GridViewColumnNameIDs.Gantt), Properties.Resources.MENU_Gantt));
            if (iColumnIndex >= 0)
            {
                GanttColumn = Columns[iColumnIndex];
            }
            iColumnIndex = Columns.Add(CreateEventFrameDurationColumn(FindColumnString(GridViewColumnNameIDs.EventFrameDuration), Properties.Resources.MENU_EventFrameDuration));
            if (iColumnIndex >= 0)
            {
                AFGridViewColumn column = Columns[iColumnIndex];
                column.FloatingForm = changeDuration;
            }
            Columns.Add(CreateDateColumn(FindColumnString(GridViewColumnNameIDs.StartTime), Properties.Resources.MENU_StartTime, false));
            // The start time column, added just above, becomes the initial sort column.
            InitialSortIndex = Columns.Count - 1;
            Columns.Add(CreateDateColumn(FindColumnString(GridViewColumnNameIDs.EndTime), Properties.Resources.MENU_EndTime, false));

            // Transfer stuff
            Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Source), Properties.Resources.MENU_Source, true));
            Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.SourcePort), Properties.Resources.MENU_SourcePort, true));
            Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Destination), Properties.Resources.MENU_Destination, true));
            Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.DestinationPort), Properties.Resources.MENU_DestinationPort, true));


            Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Description), Properties.Resources.MENU_Description, false));

            Columns.Add(CreateCategoriesDialogColumn(FindColumnString(GridViewColumnNameIDs.Category), Properties.Resources.MENU_Category, false));
            Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Template), Properties.Resources.MENU_Template, true));

            iColumnIndex = Columns.Add(CreateDateColumn(FindColumnString(GridViewColumnNameIDs.CreationDate), Properties.Resources.MENU_CreationDate, true));
            // Creation and modify dates are available to the user but start hidden.
            SetColumnVisibility(iColumnIndex, false);

            iColumnIndex = Columns.Add(CreateDateColumn(FindColumnString(GridViewColumnNameIDs.ModifyDate), Properties.Resources.MENU_ModifyDate, true));
            SetColumnVisibility(iColumnIndex, false);

            if (DisplayTheAttributeValueColumns)
            {
                AddAttributeValueColumns(Columns);
            }

            // Widths are set only after every column, including the optional attribute columns,
            // has been added.
            SetColumnWidths();

            // Cleared last, after the new columns and their widths are in place.
            mViewableColumns.Clear();
        }
        /// <summary>
        /// Returns the value of column sortColumn for a transfer, or null when the transfer is null
        /// or ValidColumn rejects the index. Columns with a known ColumnID go straight to the ID
        /// overload; columns whose ColumnID is Other are resolved by name through the string
        /// overload.
        /// </summary>
        protected object GetColumnValue(AFTransfer transfer, int sortColumn)
        {
            if (transfer == null || !ValidColumn(sortColumn))
            {
                return null;
            }

            AFGridViewColumn column = Columns[sortColumn];
            object value = null;

            if (column != null)
            {

                if (column.ColumnID != GridViewColumnNameIDs.Other)
                {
                    value = GetColumnValue(transfer, column.ColumnID);
                }
                else
                {
                    // Custom (i.e. sometimes mysterious) column
                    value = GetColumnValue(transfer, column.Name);
                }

            }
            return value;
        }

        /// <summary>
        /// Maps a column name to its ColumnID by comparing it with FindColumnString for each known
        /// ID, then defers to the ID overload. Any name that matches none of these, including the
        /// creation and modify date names, gives null.
        /// </summary>
        protected object GetColumnValue(AFTransfer transfer, string columnName)
        {
            if (transfer == null || String.IsNullOrEmpty(columnName))
            {
                return null;
            }
            object value = null;

            if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Name)))
            {
                value = GetColumnValue(transfer, GridViewColumnNameIDs.Name);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Gantt)))
            {
                value = GetColumnValue(transfer, GridViewColumnNameIDs.Gantt);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.EventFrameDuration)))
            {
                value = GetColumnValue(transfer, GridViewColumnNameIDs.EventFrameDuration);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.StartTime)))
            {
                value = GetColumnValue(transfer, GridViewColumnNameIDs.StartTime);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.EndTime)))
            {
                value = GetColumnValue(transfer, GridViewColumnNameIDs.EndTime);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Source)))
            {
                value = GetColumnValue(transfer, GridViewColumnNameIDs.Source);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.SourcePort)))
            {
                value = GetColumnValue(transfer, GridViewColumnNameIDs.SourcePort);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Destination)))
            {
                value = GetColumnValue(transfer, GridViewColumnNameIDs.Destination);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.DestinationPort)))
            {
                value = GetColumnValue(transfer, GridViewColumnNameIDs.DestinationPort);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Description)))
            {
                value = GetColumnValue(transfer, GridViewColumnNameIDs.Description);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Category)))
            {
                value = GetColumnValue(transfer, GridViewColumnNameIDs.Category);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Template)))
            {
                value = GetColumnValue(transfer, GridViewColumnNameIDs.Template);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.TemplateBitmapQualifier)))
            {
                value = GetColumnValue(transfer, GridViewColumnNameIDs.TemplateBitmapQualifier);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Annotation)))
            {
                return GetColumnValue(transfer, GridViewColumnNameIDs.Annotation);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.IsClosed)))
            {
                value = GetColumnValue(transfer, GridViewColumnNameIDs.IsClosed);
            }
            else if (string.Equals(columnName, FindColumnString(GridViewColumnNameIDs.IsClosedBitmapQualifier)))
            {
                value = GetColumnValue(transfer, GridViewColumnNameIDs.IsClosedBitmapQualifier);
            }

            return value;
        }

        /// <summary>
        /// Produces a transfer's cell value for one column ID: names and descriptions as strings,
        /// times as DateTime, and Source, SourcePort, Destination, DestinationPort and Template as
        /// their names, or null when unset. IDs not handled here give null.
        /// </summary>
        protected object GetColumnValue(AFTransfer transfer, GridViewColumnNameIDs columnID)
        {
            if (transfer == null)
            {
                return null;
            }

            object value = null;

            if (columnID == GridViewColumnNameIDs.Name)
            {
                value = transfer.Name;
            }
            else if (columnID == GridViewColumnNameIDs.Gantt)
            {
                // The Gantt column's value is the start time, so sorting by it orders transfers by
                // start.
                value = (DateTime)transfer.StartTime;
            }
            else if (columnID == GridViewColumnNameIDs.EventFrameDuration)
            {
                // Duration comes from GetTimeSpan applied to the start and end times converted to
                // DateTime.
                value = GetTimeSpan((DateTime)transfer.StartTime, (DateTime)transfer.EndTime);
            }
            else if (columnID == GridViewColumnNameIDs.StartTime)
            {
                value = (DateTime)transfer.StartTime;
            }
            else if (columnID == GridViewColumnNameIDs.EndTime)
            {
                value = (DateTime)transfer.EndTime;
            }
            else if (columnID == GridViewColumnNameIDs.Description)
            {
                value = transfer.Description;
            }
            else if (columnID == GridViewColumnNameIDs.Source)
            {
                if (transfer.Source != null)
                {
                    value = transfer.Source.Name;
                }

            }
            else if (columnID == GridViewColumnNameIDs.SourcePort)
            {
                if (transfer.SourcePort != null)
                {
                    value = transfer.SourcePort.Name;
                }

            }
            else if (columnID == GridViewColumnNameIDs.Destination)
            {
                if (transfer.Destination != null)
                {
                    value = transfer.Destination.Name;
                }

            }
            else if (columnID == GridViewColumnNameIDs.DestinationPort)
            {
                if (transfer.DestinationPort != null)
                {
                    value = transfer.DestinationPort.Name;
                }

            }
            else if (columnID == GridViewColumnNameIDs.Category)
            {
                value = transfer.CategoriesString;
            }
            else if (columnID == GridViewColumnNameIDs.Template)
            {
                if (transfer.Template != null)
                {
                    value = transfer.Template.Name;
                }
            }
            else if (columnID == GridViewColumnNameIDs.TemplateBitmapQualifier)
            {
                // The template bitmap column gets the template object itself, possibly null, not
                // its name.
                value = transfer.Template;
            }
            else if (columnID == GridViewColumnNameIDs.Annotation)
            {
                value = transfer.IsAnnotated;
            }
            else if (columnID == GridViewColumnNameIDs.IsClosed || columnID == GridViewColumnNameIDs.IsClosedBitmapQualifier)
            {
                // Both lock columns give the text description from GetLockedCaptureState, which
                // starts as MSG_Unlocked; the lock type it fills in is not used here.
                int locktype = 0;
                string desc = Properties.Resources.MSG_Unlocked;
                GetLockedCaptureState(transfer, ref desc, ref locktype);
                value = desc;
            }
            else if (columnID == GridViewColumnNameIDs.CreationDate)
            {
                // The result of FindCreationDate is cast to DateTime, as is the modify date below,
                // so both date columns hold DateTime values.
                value = (DateTime)FindCreationDate(transfer);
            }
            else if (columnID == GridViewColumnNameIDs.ModifyDate)
            {
                value = (DateTime)FindModifyDate(transfer);
            }

            return value;
        }
    }
}
