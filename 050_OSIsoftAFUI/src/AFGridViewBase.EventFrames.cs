/*
 * Defines the grid's event-frame layout and keeps it filled: AddEventFrameColumns creates the
 * columns, UpdateRow writes one event frame's cells, and the GetColumnValue overloads return one
 * comparable value per column. UpdateRow advances its cellIndex through the same sixteen positions
 * in the same order that AddEventFrameColumns adds the fixed columns, so the two must change
 * together. ExpandEventFrameRow, AddRowToGroup, the AddRow overloads and FixUpParent place an
 * event frame's row in Rows: under rows showing its owner or parents, inside a group row, or at
 * top level. These methods share grid state such as Columns, Rows, UseLikeATree, ContainsChildren
 * and GanttColumn.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Automation.Provider;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UI.Search;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent, IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple, ISelectionProvider, ITableProvider, IGridProvider
    {
        #region Constructors
        #region AddEventFrameColumns Helper functions
        /// <summary>
        /// Builds the event-frame column set in a fixed order: four bitmap columns, Name, Gantt,
        /// duration, start and end times, then the text columns, then two date columns that start
        /// hidden. Optional attribute-value columns come last. Every position matters because
        /// UpdateRow fills cells by position, not by name.
        /// </summary>
        protected void AddEventFrameColumns(IAFList eventFrames)
        {
            AFDatabase database = AFHelper.GetDatabase(eventFrames);

            // initial setup of columns. will be adjusted later.
            #region Add BitmapColumns
            int index = Columns.Add(CreateBitmapColumn(FindColumnString(GridViewColumnNameIDs.TemplateBitmapQualifier), OSIsoft.AF.UI.Properties.Resources.MENU_TemplateBitmapQualifier, kiImageIndexAttributeTemplate));
            // Columns.Add returns the new column's position, and the code treats a negative result
            // as "not added", so each per-column setting is guarded by this check.
            if (index >= 0)
            {
                Columns[index].UsesBaseTag = true;
            }
            Columns.Add(CreateBitmapColumn(FindColumnString(GridViewColumnNameIDs.IsClosedBitmapQualifier), OSIsoft.AF.UI.Properties.Resources.MENU_IsLockedBitmapQualifier, kiImageIndexIsClosed));
            // The literal 10 is the same image index that UpdateRow sets for annotated event
            // frames, so the two must stay equal.
            Columns.Add(CreateBitmapColumn(FindColumnString(GridViewColumnNameIDs.Annotation), OSIsoft.AF.UI.Properties.Resources.MENU_IsAnnotatedBitmapQualifier, 10));
            Columns.Add(CreateBitmapColumn(FindColumnString(GridViewColumnNameIDs.Acknowledgement), OSIsoft.AF.UI.Properties.Resources.MENU_IsNotAcknowledgedBitmapQualifier, kiImageIndexNotAcknowledged));
            // Marks the end of the bitmap block. If the collection started empty, this is position
            // 3, the acknowledgement column.
            Columns.LastBitmapColumnIndex = Columns.Count - 1;
            #endregion

            #region Add Event Frame End, Start, EventFrameDuration, and Gantt chart columns
            index = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Name), OSIsoft.AF.UI.Properties.Resources.MENU_Name, false));
            if (index >= 0)
            {
                // The Name column becomes both the column exempt from visibility changes and the
                // tie-breaking sort column.
                this.VisibilityExemptColumnIndex = index;
                this.SecondarySortColumn = index;
            }
            // This is taken from Count rather than from index, so it is set even if the Add above
            // failed. In that case it points at whatever column is last.
            Columns.FixedSizedColumnIndex = Columns.Count - 1;
            if (index >= 0)
            {
                Columns[index].ShowTreeImage = true;
            }

            index = Columns.Add(CreateGanttColumn(FindColumnString(GridViewColumnNameIDs.Gantt), OSIsoft.AF.UI.Properties.Resources.MENU_Gantt));
            if (index >= 0)
            {
                // UpdateRow and AddRow only touch Gantt ranges when GanttColumn is set, so this
                // assignment is what turns Gantt updates on.
                GanttColumn = Columns[index];
            }
            index = Columns.Add(CreateEventFrameDurationColumn(FindColumnString(GridViewColumnNameIDs.EventFrameDuration), OSIsoft.AF.UI.Properties.Resources.MENU_EventFrameDuration));
            if (index >= 0)
            {
                // Attaches the changeDuration form to the duration column as its floating editor.
                Columns[index].FloatingForm = this.changeDuration;
            }
            index = Columns.Add(CreateDateColumn(FindColumnString(GridViewColumnNameIDs.StartTime), OSIsoft.AF.UI.Properties.Resources.MENU_StartTime, false));
            // Set right after the start-time column is added, so by default the grid sorts on
            // start time.
            this.InitialSortIndex = Columns.Count - 1;
            index = Columns.Add(CreateDateColumn(FindColumnString(GridViewColumnNameIDs.EndTime), OSIsoft.AF.UI.Properties.Resources.MENU_EndTime, false));
            #endregion

            #region Add Event Frame text columns
            Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Description), OSIsoft.AF.UI.Properties.Resources.MENU_Description, false));
            Columns.Add(CreateCategoriesDialogColumn(FindColumnString(GridViewColumnNameIDs.Category), OSIsoft.AF.UI.Properties.Resources.MENU_Category, false));
            Columns.Add(CreateComboBoxColumn(FindColumnString(GridViewColumnNameIDs.Severity), OSIsoft.AF.UI.Properties.Resources.MENU_Severity, false, OSIsoft.AF.UI.AFOperations.GetSeverityOptionsString(), false, false, false, false));
            Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Template), OSIsoft.AF.UI.Properties.Resources.MENU_Template, true));
            Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.PrimaryReferenceElement), OSIsoft.AF.UI.Properties.Resources.MENU_PrimaryReferenceElement, true));
            #endregion

            #region Add Event Frame DateTime columns
            index = Columns.Add(CreateDateColumn(FindColumnString(GridViewColumnNameIDs.CreationDate), OSIsoft.AF.UI.Properties.Resources.MENU_CreationDate, true));
            // Creation and modify dates are added so their positions stay aligned with UpdateRow,
            // but they are hidden until the user shows them.
            this.SetColumnVisibility(index, false);
            index = Columns.Add(CreateDateColumn(FindColumnString(GridViewColumnNameIDs.ModifyDate), OSIsoft.AF.UI.Properties.Resources.MENU_ModifyDate, true));
            this.SetColumnVisibility(index, false);
            #endregion

            if (this.DisplayTheAttributeValueColumns)
            {
                // Appended after ModifyDate, so these columns sit after the sixteen fixed
                // positions that UpdateRow fills.
                this.AddAttributeValueColumns(Columns);
            }

            SetColumnWidths();

            // mViewableColumns is emptied after the column set has been rebuilt.
            mViewableColumns.Clear();
        }

        #endregion
        #endregion

        #region Methods
        #region Column functions
        /// <summary>
        /// Maps a column position to its column and delegates to the name overload. A null event
        /// frame, an index that ValidColumn rejects, or a null column all give null.
        /// </summary>
        protected object GetColumnValue(AFEventFrame eventFrame, int sortColumn)
        {
            if ((eventFrame == null) || (ValidColumn(sortColumn) == false))
            {
                return null;
            }
            AFGridViewColumn column = Columns[sortColumn];
            object textValue = null;
            if (column != null)
            {
                return GetColumnValue(eventFrame, column.Name);
            }
            return textValue;
        }
        /// <summary>
        /// Turns a display name into a GridViewColumnNameIDs value by comparing it with
        /// FindColumnString. A name that matches none of these IDs returns null.
        /// </summary>
        protected object GetColumnValue(AFEventFrame eventFrame, string columnName)
        {
            if ((eventFrame == null) || String.IsNullOrEmpty(columnName))
            {
                return null;
            }

            object textValue = null;

            #region Event Frame Columns
            // The static String.Equals used in every branch is ordinal and case-sensitive, so the
            // name must match FindColumnString's text exactly.
            if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Name)))
            {
                return GetColumnValue(eventFrame, GridViewColumnNameIDs.Name);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Gantt)))
            {
                return GetColumnValue(eventFrame, GridViewColumnNameIDs.Gantt);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.EventFrameDuration)))
            {
                return GetColumnValue(eventFrame, GridViewColumnNameIDs.EventFrameDuration);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.StartTime)))
            {
                return GetColumnValue(eventFrame, GridViewColumnNameIDs.StartTime);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.EndTime)))
            {
                return GetColumnValue(eventFrame, GridViewColumnNameIDs.EndTime);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Description)))
            {
                return GetColumnValue(eventFrame, GridViewColumnNameIDs.Description);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Category)))
            {
                return GetColumnValue(eventFrame, GridViewColumnNameIDs.Category);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Template)))
            {
                return GetColumnValue(eventFrame, GridViewColumnNameIDs.Template);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.PrimaryReferenceElement)))
            {
                return GetColumnValue(eventFrame, GridViewColumnNameIDs.PrimaryReferenceElement);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.TemplateBitmapQualifier)))
            {
                return GetColumnValue(eventFrame, GridViewColumnNameIDs.TemplateBitmapQualifier);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.IsClosed)))
            {
                return GetColumnValue(eventFrame, GridViewColumnNameIDs.IsClosed);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Acknowledgement)))
            {
                return GetColumnValue(eventFrame, GridViewColumnNameIDs.Acknowledgement);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Annotation)))
            {
                return GetColumnValue(eventFrame, GridViewColumnNameIDs.Annotation);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Severity)))
            {
                return GetColumnValue(eventFrame, GridViewColumnNameIDs.Severity);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.IsClosedBitmapQualifier)))
            {
                return GetColumnValue(eventFrame, GridViewColumnNameIDs.IsClosedBitmapQualifier);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.CreationDate)))
            {
                return GetColumnValue(eventFrame, GridViewColumnNameIDs.CreationDate);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.ModifyDate)))
            {
                return GetColumnValue(eventFrame, GridViewColumnNameIDs.ModifyDate);
            }
            #endregion
            // Still null here, because no branch matched.
            return textValue;
        }
        /// <summary>
        /// Reads the value for one column ID straight from the event frame. The result is a string,
        /// DateTime, bool, severity, template object or GanttObject, depending on the column. An ID
        /// not listed below returns null.
        /// </summary>
        protected object GetColumnValue(AFEventFrame eventFrame, GridViewColumnNameIDs columnID)
        {
            if (eventFrame == null)
            {
                return null;
            }
            object textValue = null;

            #region Event Frame Columns
            if (columnID == GridViewColumnNameIDs.Name)
            {
                textValue = eventFrame.Name;
            }
            else if (columnID == GridViewColumnNameIDs.Gantt)
            {
                // Start and end are converted to DateTime before building the Gantt object, the
                // same as in SetGanttCell in UpdateRow, so sort values and cell contents match.
                textValue = new GanttObject((DateTime)eventFrame.StartTime, (DateTime)eventFrame.EndTime);
            }
            else if (columnID == GridViewColumnNameIDs.EventFrameDuration)
            {
                // The duration value is whatever GetTimeSpan derives from the same two DateTime
                // values passed to SetEventFrameDurationCell.
                textValue = GetTimeSpan((DateTime)eventFrame.StartTime, (DateTime)eventFrame.EndTime);
            }
            else if (columnID == GridViewColumnNameIDs.StartTime)
            {
                textValue = (DateTime)eventFrame.StartTime;
            }
            else if (columnID == GridViewColumnNameIDs.EndTime)
            {
                textValue = (DateTime)eventFrame.EndTime;
            }
            else if (columnID == GridViewColumnNameIDs.Description)
            {
                textValue = eventFrame.Description;
            }
            else if (columnID == GridViewColumnNameIDs.Category)
            {
                textValue = eventFrame.CategoriesString;
            }
            else if (columnID == GridViewColumnNameIDs.Template)
            {
                // An event frame without a template leaves the value null rather than an empty
                // string, unlike the Template cell in UpdateRow.
                if (eventFrame.Template != null)
                {
                    textValue = eventFrame.Template.Name;
                }
            }
            else if (columnID == GridViewColumnNameIDs.PrimaryReferenceElement)
            {
                if (eventFrame.PrimaryReferencedElement != null)
                {
                    textValue = eventFrame.PrimaryReferencedElement.ToString();
                }
            }
            else if (columnID == GridViewColumnNameIDs.TemplateBitmapQualifier)
            {
                // Returns the template object itself, not its name. This matches the object
                // UpdateRow stores in the template bitmap cell.
                textValue = eventFrame.Template;
            }
            else if (columnID == GridViewColumnNameIDs.IsClosed || columnID == GridViewColumnNameIDs.IsClosedBitmapQualifier)
            {
                // The value is the tooltip text, so this column compares by message. MSG_Unlocked
                // survives when the frame is neither locked nor captured, because
                // GetLockedCaptureState then leaves both ref arguments as they are.
                int imageIndex = 0;
                string tooltip = OSIsoft.AF.UI.Properties.Resources.MSG_Unlocked;
                GetLockedCaptureState(eventFrame, ref tooltip, ref imageIndex);
                textValue = tooltip;
            }
            else if (columnID == GridViewColumnNameIDs.Annotation)
            {
                textValue = eventFrame.IsAnnotated;
            }
            else if (columnID == GridViewColumnNameIDs.Severity)
            {
                textValue = eventFrame.Severity;
            }
            else if (columnID == GridViewColumnNameIDs.Acknowledgement)
            {
                int imageIndex = 0;
                string tooltip = Properties.Resources.MSG_NotAcknowledgable;
                int iTemp = GetAcknowledgedToolTip(eventFrame, ref tooltip, ref imageIndex);

                // Maps the image index to a value where not-acknowledged is lowest. Not
                // acknowledged: iTemp equals kiImageIndexNotAcknowledged, giving 0. Not
                // acknowledgeable: iTemp is 0, giving kiImageIndexNotAcknowledged. Acknowledged:
                // the absolute difference between the two constants.
                textValue = Math.Abs((iTemp - kiImageIndexNotAcknowledged));
            }
            else if (columnID == GridViewColumnNameIDs.CreationDate)
            {
                // The creation and modify dates come from FindCreationDate and FindModifyDate,
                // cast to DateTime exactly as in the corresponding cells in UpdateRow.
                textValue = (DateTime)FindCreationDate(eventFrame);
            }
            else if (columnID == GridViewColumnNameIDs.ModifyDate)
            {
                textValue = (DateTime)FindModifyDate(eventFrame);
            }
            #endregion

            return textValue;
        }
        #endregion

        #region Expand Event Frame
        //************************************
        // Method:		UpdateRow
        // FullName:	OSIsoft.AF.UI.AFGridViewBase.UpdateRow
        // Access:		protected 
        // Qualifier:	
        // Parameter:	AFGridViewRow row
        // Parameter:	AFEventFrame eventFrame
        // Returns:		void
        //************************************
        protected void UpdateRow(AFGridViewRow row, AFEventFrame eventFrame)
        {
            // Refills every cell of an existing row from the event frame. A null row or an event
            // frame that AFValid rejects leaves the row untouched.
            if (row == null
            || AFValid(eventFrame) == false)
            {
                return;
            }
            row.ClearSafeStrings();
            int cellIndex = 0;
            int imageIndex;

            // The row is read-only if either the object's security or the whole grid is read-only.
            // Most editable cells below receive this flag.
            bool readOnly = (AFHelper.IsSecurityReadOnly(eventFrame) || (this.ReadOnly));
            try
            {
                // extensible is only used by the Category cell, which is editable when the row is
                // writable and TemplateExtensible allows it.
                bool extensible = (!readOnly && TemplateExtensible(eventFrame));

                #region Initialize Row
                row.HasChildren = eventFrame.HasChildEventFrames;
                if (row.HasChildren)
                {
                    // ContainsChildren is only ever set to true here, never cleared, so one row
                    // with children marks the whole grid.
                    ContainsChildren = true;
                }
                #endregion
                #region Template Column
                try
                {
                    // Each bitmap cell is first reset to an empty value. If setting the bitmap
                    // then fails, the empty value remains, because these catch blocks do not call
                    // SetErrorCell.
                    InitializeCellsValue(row, cellIndex, string.Empty);
                    object templateObj = null;
                    imageIndex = 0;
                    if (eventFrame.Template != null)
                    {
                        templateObj = eventFrame.Template;
                        imageIndex = kiImageIndexAttributeTemplate;
                    }
                    // Without a template, the cell gets image 0 and a null object, which matches
                    // the null value GetColumnValue returns for TemplateBitmapQualifier.
                    SetBitmapCell(row, cellIndex, imageIndex, templateObj, templateObj);
                }
                catch (Exception)
                {//irrecoverable
                }
                finally
                {
                    // The increment sits in finally so that a failure in one cell cannot shift all
                    // later cells into the wrong columns.
                    cellIndex++;
                }
                #endregion
                #region Is Locked And/Or Captured
                try
                {
                    InitializeCellsValue(row, cellIndex, string.Empty);
                    string tooltip = OSIsoft.AF.UI.Properties.Resources.MSG_Unlocked;
                    imageIndex = 0;
                    // Uses the same precedence as GetColumnValue: locked and captured, then
                    // locked, then captured. Otherwise image 0 with MSG_Unlocked is kept.
                    GetLockedCaptureState(eventFrame, ref tooltip, ref imageIndex);
                    SetBitmapCell(row, cellIndex, imageIndex, tooltip, null);
                }
                catch (Exception)
                {//irrecoverable
                }
                finally
                {
                    cellIndex++;
                }
                #endregion
                #region Has Annotation
                try
                {
                    InitializeCellsValue(row, cellIndex, string.Empty);
                    string tooltip = string.Empty;
                    imageIndex = 0;
                    if (eventFrame.IsAnnotated)
                    {
                        imageIndex = 10;
                    }
                    SetAnnotationCell(row, cellIndex, imageIndex, eventFrame.IsAnnotated, null, tooltip);
                }
                catch (Exception)
                {//irrecoverable
                }
                finally
                {
                    cellIndex++;
                }
                #endregion
                #region Is Acknowledged
                try
                {
                    InitializeCellsValue(row, cellIndex, string.Empty);
                    string tooltip = OSIsoft.AF.UI.Properties.Resources.MSG_NotAcknowledgable;
                    imageIndex = 0;
                    int iTemp = GetAcknowledgedToolTip(eventFrame, ref tooltip, ref imageIndex);

                    // Same formula as the Acknowledgement case in GetColumnValue, so the value
                    // stored in the cell and the sort value agree.
                    int index = Math.Abs((iTemp - kiImageIndexNotAcknowledged));
                    SetAckCell(row, cellIndex, imageIndex, tooltip, tooltip, index);
                }
                catch (Exception)
                {//irrecoverable
                }
                finally
                {
                    cellIndex++;
                }
                #endregion
                #region Event Frame Name
                // This block is outside any per-cell try. An exception here falls through to the
                // outer catch and leaves the Name cell and every later cell as they were.
                AFGridViewRow parent = row.ParentRow;
                object o = null;
                // The state image is computed relative to the parent row's event frame when the
                // row is nested under one. Otherwise it is computed relative to CollectionParent.
                if (parent != null && AFHelper.IsActualEventFrame(parent.Tag) == true)
                {
                    o = parent.Tag;
                }
                else
                {
                    o = CollectionParent;
                }
                string key = AFImageList.GetStateImageKey(AFImageList.ImageListAFObject20, eventFrame, o);
                // An empty key leaves the row's existing TreeImage unchanged rather than clearing
                // it.
                if (String.IsNullOrEmpty(key) == true)
                { }
                else
                {
                    row.TreeImage = AFImageList.ImageListAFObject20.Images[key];
                }
                #endregion
                #region Name
                try
                {
                    // Unlike the bitmap cells, text-like cells that fail get an error cell through
                    // SetErrorCell, so the failure is visible in the grid.
                    SetTagCell(row, cellIndex, readOnly);
                }
                catch (Exception ex)
                {
                    SetErrorCell(row, cellIndex, ex);
                }
                finally
                {
                    cellIndex++;
                }
                #endregion
                #region Gantt
                try
                {
                    SetGanttCell(row, cellIndex, (DateTime)eventFrame.StartTime, (DateTime)eventFrame.EndTime, readOnly);
                }
                catch (Exception ex)
                {
                    SetErrorCell(row, cellIndex, ex);
                }
                finally
                {
                    cellIndex++;
                }
                #endregion
                #region EventFrameDuration
                try
                {
                    SetEventFrameDurationCell(row, cellIndex, (DateTime)eventFrame.StartTime, (DateTime)eventFrame.EndTime, readOnly);
                }
                catch (Exception ex)
                {
                    SetErrorCell(row, cellIndex, ex);
                }
                finally
                {
                    cellIndex++;
                }
                #endregion
                #region Start Time
                try
                {
                    SetDateCell(row, cellIndex, (DateTime)eventFrame.StartTime, readOnly);
                }
                catch (Exception ex)
                {
                    SetErrorCell(row, cellIndex, ex);
                }
                finally
                {
                    cellIndex++;
                }
                #endregion

                #region End Time
                try
                {
                    SetDateCell(row, cellIndex, (DateTime)eventFrame.EndTime, readOnly);
                }
                catch (Exception ex)
                {
                    SetErrorCell(row, cellIndex, ex);
                }
                finally
                {
                    cellIndex++;
                }
                #endregion
                #region Description
                try
                {
                    SetTextCell(row, cellIndex, eventFrame.Description, readOnly);
                }
                catch (Exception ex)
                {
                    SetErrorCell(row, cellIndex, ex);
                }
                finally
                {
                    cellIndex++;
                }
                #endregion
                #region Category
                try
                {
                    // Category edits are refused when the row is read-only or when
                    // TemplateExtensible says no. The cell takes the inverse of extensible as its
                    // read-only flag.
                    SetAFCategoriesDialogCell(row, cellIndex, eventFrame, !extensible);
                }
                catch (Exception)
                {//irrecoverable
                }
                finally
                {
                    cellIndex++;
                }
                #endregion
                #region Severity
                try
                {
                    // Severity is read-only when the row is, and also when the event frame's PI
                    // System does not support the EventFrameSeverity feature.
                    SetComboBoxCell(row, cellIndex, eventFrame.Severity, (readOnly || !eventFrame.PISystem.Supports(PISystemFeatures.EventFrameSeverity)), false, false);
                }
                catch (Exception ex)
                {
                    SetErrorCell(row, cellIndex, ex);
                }
                finally
                {
                    cellIndex++;
                }
                #endregion
                #region Template
                string templateName = string.Empty;
                try
                {
                    if (eventFrame.Template != null)
                    {
                        templateName = eventFrame.Template.Name;
                    }
                    // Template name and primary reference element are always read-only cells. A
                    // missing template or element shows as an empty string.
                    SetTextCell(row, cellIndex, templateName, true);
                }
                catch (Exception ex)
                {
                    SetErrorCell(row, cellIndex, ex);
                }
                finally
                {
                    cellIndex++;
                }
                #endregion
                #region Primary Reference Element
                string refElementInfo;
                if (eventFrame.PrimaryReferencedElement != null)
                {
                    refElementInfo = eventFrame.PrimaryReferencedElement.ToString();
                }
                else
                {
                    refElementInfo = String.Empty;
                }
                try
                {
                    SetTextCell(row, cellIndex, refElementInfo, true);
                }
                catch (Exception ex)
                {
                    SetErrorCell(row, cellIndex, ex);
                }
                finally
                {
                    cellIndex++;
                }
                #endregion
                #region Creation Date
                try
                {
                    // Creation and modify dates are always read-only.
                    SetDateCell(row, cellIndex, (DateTime)FindCreationDate(eventFrame), true);
                }
                catch (Exception ex)
                {
                    SetErrorCell(row, cellIndex, ex);
                }
                finally
                {
                    cellIndex++;
                }
                #endregion
                #region Modify Date
                try
                {
                    SetDateCell(row, cellIndex, (DateTime)FindModifyDate(eventFrame), true);
                }
                catch (Exception ex)
                {
                    SetErrorCell(row, cellIndex, ex);
                }
                finally
                {
                    cellIndex++;
                }
                #endregion
                #region Element Attribute Values
                // Attribute-value cells continue from the position after ModifyDate, because
                // UpdateElementAttributeValues is called last.
                if (this.DisplayingElementAttributeValues)
                {
                    this.UpdateElementAttributeValues(row, eventFrame, readOnly);
                }
                #endregion
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Returns the image index it also writes to imageIndex. When the event frame cannot be
        /// acknowledged, the result is 0 and the caller's tooltip is kept. Otherwise the tooltip is
        /// set to either the formatted acknowledged-by text or MSG_IsNotAcknowledged.
        /// </summary>
        private static int GetAcknowledgedToolTip(AFEventFrame eventFrame, ref string tooltip, ref int imageIndex)
        {
            imageIndex = 0;
            if (eventFrame.CanBeAcknowledged)
            {
                if (eventFrame.IsAcknowledged)
                {
                    // The TT_Acknowledged resource is formatted with the acknowledging user as
                    // argument 0 and the acknowledgement date as argument 1.
                    tooltip = string.Format(OSIsoft.AF.UI.Properties.Resources.TT_Acknowledged, eventFrame.AcknowledgedBy, eventFrame.AcknowledgedDate);
                    imageIndex = kiImageIndexIsAcknowledged;
                }
                else
                {
                    tooltip = OSIsoft.AF.UI.Properties.Resources.MSG_IsNotAcknowledged;
                    imageIndex = kiImageIndexNotAcknowledged;
                }
            }
            return imageIndex;
        }

        /// <summary>
        /// Sets the image and tooltip for the lock/capture state. When the frame is neither locked
        /// nor captured, neither ref argument is written, so callers must preset them (image 0,
        /// MSG_Unlocked).
        /// </summary>
        private static void GetLockedCaptureState(AFEventFrame eventFrame, ref string tooltip, ref int imageIndex)
        {
            bool locked = eventFrame.IsLocked;
            bool captured = eventFrame.AreValuesCaptured;
            if (locked && captured)
            {
                imageIndex = kiImageIndexIsClosedAndCaptured;
                tooltip = OSIsoft.AF.UI.Properties.Resources.MSG_IsLockedAndCaptured;
            }
            else if (locked)
            {
                imageIndex = kiImageIndexIsClosed;
                tooltip = OSIsoft.AF.UI.Properties.Resources.MSG_IsLocked;
            }
            else if (captured)
            {
                imageIndex = kiImageIndexIsCaptured;
                tooltip = OSIsoft.AF.UI.Properties.Resources.MSG_IsCaptured;
            }
        }
        /// <summary>
        /// Scans ElementTypes in order and returns the text of the first entry whose AFElementType
        /// equals the event frame's Type. An invalid event frame or no match gives an empty string.
        /// </summary>
        protected string FindEventFrameType(AFEventFrame eventFrame)
        {
            if (AFValid(eventFrame))
            {
                for (int i = 0; i < ElementTypes.Count; i++)
                {
                    InstanceAndElementType info = ElementTypes[i];
                    if (info != null && info.AFElementType == eventFrame.Type)
                    {
                        return info.ToString();
                    }
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Loads and opens the children of every row showing eventFrame, then looks up its row
        /// again. Returns true whenever at least one row was found, even if the second lookup finds
        /// nothing and row stays null.
        /// </summary>
        protected bool ExpandEventFrameRow(AFEventFrame eventFrame, out AFGridViewRow row)
        {
            row = null;
            if (eventFrame == null)
            {
                return false;
            }
            bool foundParent = false;
            ArrayList foundRows = FindTagRowIndex(eventFrame);
            if (foundRows != null && foundRows.Count > 0)
            {
                AFGridViewRows rows = Rows;
                // Walks the matches from last to first. If adding children inserts rows below a
                // parent, the positions of the earlier matches stay valid.
                for (int index = foundRows.Count - 1; index >= 0; index--)
                {
                    AFGridViewRow parent = rows[(int)foundRows[index]];
                    if (parent != null)
                    {
                        AddEventFrameChildren(eventFrame, parent, true);
                        ToggleItemsOpened(parent, true);
                    }
                }
                // The top-level row list and highlighted row are refreshed before the second
                // lookup, so that lookup sees the opened rows.
                RebuildTopLevelRows();
                EnsureHighlightedRow();

                // The second lookup passes true as an extra flag and returns positions for GetRow.
                // Only the first match is handed back.
                foundRows = FindTagRowIndex(eventFrame, true);
                if (foundRows != null && foundRows.Count > 0)
                {
                    row = GetRow((int)foundRows[0]);
                }
                foundParent = true;
            }
            return foundParent;
        }
        /// <summary>
        /// Lowers the stored total counts after rows are removed. It only acts when the search
        /// returns event frames, the reduction is positive, and the base criteria are event-frame
        /// criteria. Every count is clamped at 0: TotalCount 3 with reduction 5 becomes 0.
        /// </summary>
        private void ReduceEventFrameTotalCounts(int reduction)
        {
            if (this.AFSearchBase == null
            || reduction <= 0
            || this.AFSearchBase.SearchContentsIdentity != AFIdentity.EventFrame)
            {
                return;
            }
            AFEventFrameCriteria criteria = this.AFSearchBase.BaseSearchCriteria as AFEventFrameCriteria;
            if (criteria == null)
            {
                return;
            }

            criteria.TotalCount -= reduction;
            if (criteria.TotalCount < 0)
            {
                criteria.TotalCount = 0;
            }

            // Rows[0] is only adjusted if it is a page row. The page row that FindMatchingPageRow
            // returns for it is then reduced by the same amount.
            AFGridViewPageRow pageRow = this.Rows[0] as AFGridViewPageRow;
            if (pageRow != null)
            {
                pageRow.TotalItemCount -= reduction;
                if (pageRow.TotalItemCount < 0)
                {
                    pageRow.TotalItemCount = 0;
                }
                pageRow = FindMatchingPageRow(pageRow);
                if (pageRow != null)
                {
                    pageRow.TotalItemCount -= reduction;
                    if (pageRow.TotalItemCount < 0)
                    {
                        pageRow.TotalItemCount = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Places eventFrame under its owner's row, in a group row, or at top level, and returns
        /// the row to select. If the owner is an event frame, its row is expanded first. The rest
        /// depends on whether that row was found and whether eventFrame already sits under it.
        /// </summary>
        protected AFGridViewRow AddRowToGroup(AFEventFrame eventFrame, object owner, bool checkParents)
        {
            AFGridViewRow row = null;
            AFEventFrame pOwner = owner as AFEventFrame;
            bool foundParent = false;
            if (pOwner != null)
            {
                foundParent = ExpandEventFrameRow(pOwner, out row);
            }
            // childRow shows whether eventFrame already appears under the expanded owner row. It
            // decides between adding a child and only locating the row.
            AFGridViewRow childRow = row != null ? row.FindRow(eventFrame) : null;
            //can't find the parent, so add it to the grid
            if (foundParent == false)
            {
                // Without grouping, or while a row filter is active, the row is added ungrouped
                // and the group logic below is skipped.
                if (GroupingIsSet == false || this.FilterRows != null)
                {
                    row = AddRow(eventFrame, checkParents, pOwner);
                    RebuildTopLevelRows();
                    EnsureHighlightedRow();
                }
                else
                {
                    try
                    {
                        SetToWaitCursor();

                        object groupTag = null;
                        AFIdentity identity = AFIdentity.None;
                        // The group key follows the grid's mode, in this precedence: first
                        // category named in CategoriesString, then template, then the first
                        // reference type between owner and eventFrame. With no match, groupTag
                        // stays null.
                        if (this.ShowCategories == true)
                        {
                            identity = AFIdentity.Category;
                            StringList stringList = CategoriesListDlg.GetItemsList(eventFrame.CategoriesString);
                            if (stringList != null && stringList.Count > 0)
                            {
                                // Only the first category name is used, looked up in the
                                // database's ElementCategories.
                                groupTag = eventFrame.Database.ElementCategories[stringList[0]];
                            }
                        }
                        else if (ShowTemplates)
                        {
                            identity = AFIdentity.Template;
                            groupTag = eventFrame.Template;
                        }
                        else if (ShowReferenceTypes)
                        {
                            identity = AFIdentity.ReferenceType;
                            if (pOwner != null)
                            {
                                AFNamedCollectionList<AFReferenceType> referenceTypes = pOwner.GetReferenceTypes(eventFrame);
                                if (referenceTypes != null && referenceTypes.Count > 0)
                                {
                                    groupTag = referenceTypes[0];
                                }
                            }
                        }

                        bool sortGroupRows = false;
                        // A missing group row is created under the owner, or under the event
                        // frame's database when the owner is not an AFObject. Group rows are
                        // re-sorted only when a new one was created.
                        AFGridViewGroupRow groupRow = FindGroupRow(groupTag);
                        if (groupRow == null)
                        {
                            AFObject o = owner as AFObject;
                            if (o == null)
                            {
                                o = AFHelper.GetDatabase(eventFrame);
                            }
                            groupRow = AddGroupRow(identity, groupTag, o, null);
                            if (groupRow != null)
                            {
                                sortGroupRows = true;
                            }
                        }

                        if (groupRow != null)
                        {
                            ToggleItemsOpened(groupRow);
                            // Checks the group's child rows by tag first, so an event frame
                            // already in the group is reused rather than added twice.
                            int childIndex = groupRow.Rows.IndexOfTag(eventFrame);
                            if (childIndex < 0)
                            {
                                row = AddRow(eventFrame, groupRow, checkParents, pOwner, true);
                            }
                            else
                            {
                                row = groupRow.Rows[childIndex];
                            }
                        }
                        else
                        {
                            row = AddRow(eventFrame, checkParents, pOwner);
                        }
                        // If eventFrame is the pending DelayedSelection, ForceAdditionRowCells is
                        // run on its row.
                        if (row != null && object.Equals(DelayedSelection, eventFrame))
                        {
                            ForceAdditionRowCells(row, true, true);
                        }

                        if (sortGroupRows)
                        {
                            SortGroupRows();
                        }

                        RebuildTopLevelRows();
                        SelectTheRow(eventFrame, ref row);
                        EnsureHighlightedRow();
                        UpdateScrollbars = true;
                    }
                    finally
                    {
                        // Runs even when an exception escapes, so the wait cursor set above is
                        // always reset.
                        ResetToDefaultCursor();
                    }
                }
            }//end can't find parent
            else if (row != null && childRow == null)
            {
                // The owner row was found but eventFrame is not yet under it, so it is added as
                // that row's child.
                row = AddRow(eventFrame, row, checkParents, pOwner);
                RebuildTopLevelRows();
                EnsureHighlightedRow();
            }
            else if (row == null || object.Equals(eventFrame, row.Tag) == false)
            {//make sure it's visible - may have been moved
                // The search for the saved row starts at the owner row's position, or at 0 when no
                // row came back. If FindSavedTagRow finds nothing, row is returned unchanged.
                int rowIndex = row != null ? row.RowIndex : 0;
                AFGridViewRow tempRow = FindSavedTagRow(eventFrame, rowIndex);
                if (tempRow != null)
                {
                    row = tempRow;
                }
            }
            return row;
        }

        /// <summary>
        /// Marked obsolete and hidden from the designer. It differs from AddRowToGroup in the
        /// grouped case, where it redisplays the whole AFList through DisplayAFEventFrames, and it
        /// never checks whether eventFrame is already under the owner row.
        /// </summary>
        [Browsable(false)]
        [Obsolete("Use AddRowToGroup")]
        protected AFGridViewRow xAddRowToGroup(AFEventFrame eventFrame, object owner, bool checkParents)
        {
            AFGridViewRow row = null;
            AFEventFrame pOwner = owner as AFEventFrame;
            bool foundParent = false;
            if (pOwner != null)
            {
                foundParent = ExpandEventFrameRow(pOwner, out row);
            }
            //can't find the parent, so add it to the grid
            if (foundParent == false)
            {
                if (GroupingIsSet == false || this.FilterRows != null)
                {
                    row = AddRow(eventFrame, checkParents, pOwner);
                    RebuildTopLevelRows();
                    EnsureHighlightedRow();
                }
                else
                {
                    try
                    {
                        SetToWaitCursor();
                        row = DisplayAFEventFrames(AFList, checkParents);
                        SelectTheRow(eventFrame, ref row);
                        UpdateScrollbars = true;
                    }
                    finally
                    {
                        ResetToDefaultCursor();
                    }
                }
            }//end can't find parent
            else if (row == null || object.Equals(eventFrame, row.Tag) == false)
            {//make sure it's visible - may have been moved
                int rowIndex = row != null ? row.RowIndex : 0;
                AFGridViewRow tempRow = FindSavedTagRow(eventFrame, rowIndex);
                if (tempRow != null)
                {
                    row = tempRow;
                }
            }
            return row;
        }
        /// <summary>
        /// Adds a top-level row with no explicit parent. It goes through the four-argument
        /// overload, which passes addToRows as true.
        /// </summary>
        protected AFGridViewRow AddRow(AFEventFrame eventFrame, bool checkParents, AFEventFrame owner)
        {
            return AddRow(eventFrame, null, checkParents, owner);
        }
        /// <summary>
        /// Creates a row for eventFrame. An invalid or temporary event frame returns null before
        /// anything changes. With addToRows false, the new row is returned without being added to
        /// the grid or attached to parents.
        /// </summary>
        protected AFGridViewRow AddRow(AFEventFrame eventFrame, AFGridViewRow parentRow, bool checkParents, AFEventFrame owner, bool addToRows)
        {
            if (AFValid(eventFrame) == false)
            {
                return null;
            }
            if (eventFrame.IsTemporary)
            {
                return null;
            }
            AFGridViewRow row = null;
            try
            {
                if (this.GanttColumn != null)
                {
                    // Widens the Gantt range to cover this event frame before its row exists, but
                    // only when a Gantt column was created.
                    UpdateGantt(eventFrame.StartTime, eventFrame.EndTime);
                }

                bool foundParent = false;
                // The owner is only expanded when the row is not being added directly. In that
                // case the owner's row found by ExpandEventFrameRow is what gets returned.
                if (owner != null && !addToRows)
                {
                    foundParent = ExpandEventFrameRow(owner, out row);
                }
                //can't find the parent, so add it to the grid
                if (foundParent == false)
                {
                    row = new AFGridViewRow(this);
                    IntializeRow(row, eventFrame, false);
                    row.ItemsOpened = false;
                    row.HasChildren = eventFrame.HasChildEventFrames;
                    if (row.HasChildren)
                    {
                        ContainsChildren = true;
                    }
                    if (addToRows == false)
                    {
                        return row;
                    }
                    else
                    {
                        AddRow(row);
                    }

                    // When FixUpParent reports that AddToParent returned true for some parent row,
                    // and there is no owner, a second row for the same event frame is created and
                    // added. That second row is the one returned.
                    if (FixUpParent(row, eventFrame, parentRow, checkParents) && owner == null)
                    {
                        row = new AFGridViewRow(this);
                        IntializeRow(row, eventFrame, false);
                        AddRow(row);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are reported through DisplayErrorMessage instead of being thrown.
                // Whatever row was built so far, possibly null, is still returned.
                DisplayErrorMessage(this, null, null, ex, false);
            }
            return row;
        }
        /// <summary>
        /// Same as the five-argument overload with setItemsOpened true.
        /// </summary>
        protected bool FixUpParent(AFGridViewRow row, AFEventFrame eventFrame, AFGridViewRow parentRow, bool checkParents)
        {
            return FixUpParent(row, eventFrame, parentRow, checkParents, true);
        }
        /// <summary>
        /// Attaches row to parent rows. It does nothing and returns false for a null row, an
        /// invalid event frame, a flat list, or an active row filter. Returns true only if
        /// AddToParent returned true for at least one parent row found through eventFrame.Parents.
        /// </summary>
        protected bool FixUpParent(AFGridViewRow row, AFEventFrame eventFrame, AFGridViewRow parentRow, bool checkParents, bool setItemsOpened)
        {
            if (row == null || AFValid(eventFrame) == false
            || this.ShowFlatList == true)
            {
                return false;
            }
            bool addedAnotherRow = false;
            if (this.FilterRows == null)
            {
                // An event frame with children turns tree mode on, unless attribute values are
                // displayed.
                if (eventFrame.HasChildEventFrames == true && this.UseLikeATree == false)
                {
                    this.UseLikeATree = !this.DisplayAttributeValues;
                }

                // With checkParents and no explicit parent row, row is attached under every row
                // that shows one of eventFrame's Parents, and tree mode is forced on.
                if (checkParents && parentRow == null && eventFrame.Parents != null && eventFrame.Parents.Count > 0)
                {
                    ArrayList foundRows = FindTagRowIndex(eventFrame.Parents, false);
                    if (foundRows != null && foundRows.Count > 0)
                    {
                        this.UseLikeATree = true;
                        AFGridViewRows rows = Rows;
                        for (int index = 0; index < foundRows.Count; index++)
                        {
                            parentRow = rows[(int)foundRows[index]];
                            if (parentRow != null && AddToParent(parentRow, row, setItemsOpened))
                            {
                                addedAnotherRow = true;
                            }
                        }
                    }
                }
                else if (parentRow != null)
                {
                    // With an explicit parent row, tree mode is set only when attribute values are
                    // hidden. AddToParent's result is not used, so this path returns false.
                    if (this.DisplayAttributeValues == false)
                    {
                        this.UseLikeATree = true;
                    }

                    AddToParent(parentRow, row);
                }
            }
            return addedAnotherRow;
        }
        /// <summary>
        /// Rejects an invalid event frame, then adds the row under parentRow, or at top level when
        /// parentRow is null.
        /// </summary>
        protected AFGridViewRow AddRow(AFEventFrame eventFrame, AFGridViewRow parentRow, bool checkParents, AFEventFrame owner)
        {
            if (AFValid(eventFrame) == false)
            {
                return null;
            }
            return AddRow(eventFrame, parentRow, checkParents, owner, true);
        }
        #endregion // Expand Event Frame

        #endregion
    }
}
