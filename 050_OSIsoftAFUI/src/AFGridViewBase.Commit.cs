/*
 * Both methods take the value from the active cell editor and write it to the AF object stored in
 * the row's Tag. They return true without writing when no edit is active, or when the selection,
 * editor or Tag is not the expected kind. The target property is chosen by matching the current
 * column's ID or its name. After writing, the row is redrawn from the object. Exceptions become a
 * false result, and a retry/cancel prompt can set CancelEditing.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Writing an edited cell of the annotation and trait displays back to the annotation or to the
    /// attribute that carries the trait.
    /// </summary>
    public partial class AFGridViewBase
    {
        /// <summary>
        /// Writes the edited comment or attachment to the annotation of the row and saves it; true
        /// when the edit was written (or there was nothing to write).
        /// </summary>
        protected bool CommitAnnotationsChange()
        {
            // success only becomes false when an exception is caught, so every early return counts
            // as success.
            bool success = true;
            // isLastColumn stays false if the failure happens before the column is resolved; it is
            // passed to the retry prompt.
            bool isLastColumn = false;
            try
            {
                // With no edit active in the cell editor, there is nothing to write, and the
                // method reports success.
                if (!ControlEditing(CellControl))
                    return true;
                AFGridViewCell cell = CurrentSelection as AFGridViewCell;
                IGridControl gridControl = CellControl as IGridControl;
                // Rows whose Tag is not an AFAnnotation are skipped, as is a cell with no owning
                // row.
                AFAnnotation annotation = cell != null && cell.OwningRow != null ? cell.OwningRow.Tag as AFAnnotation : null;
                if (annotation == null || gridControl == null)
                    return true;
                // For example, with ColumnCount 4, column index 3 counts as the last column.
                isLastColumn = cell.ColumnIndex >= ColumnCount - 1;
                AFGridViewColumn column = Columns[cell.ColumnIndex];
                GridViewColumnNameIDs columnID = column.ColumnID;
                // A column matches either by its ID or by a name equal to that ID's column string,
                // so a column with a different ID can still be recognised by name.
                if (columnID == GridViewColumnNameIDs.Comment || column.Name == FindColumnString(GridViewColumnNameIDs.Comment))
                {
                    annotation.Value = gridControl.EditedObjectString;
                }
                else if (columnID == GridViewColumnNameIDs.Attachment || column.Name == FindColumnString(GridViewColumnNameIDs.Attachment))
                {
                    // If the edited object is not an AFFile, the as cast clears the attachment to
                    // null.
                    annotation.Attachment = gridControl.EditedObject as AFFile;
                }
                else
                {
                    // Any other column returns before Save, so the annotation is left unsaved and
                    // unchanged.
                    return true;
                }
                // The annotation is saved first, and UpdateRow then redraws the row from the saved
                // annotation.
                annotation.Save();
                UpdateRow(cell.OwningRow, annotation);
            }
            catch (Exception ex)
            {
                success = false;
                // Choosing Cancel sets CancelEditing; any other answer leaves it unchanged, and
                // the method still returns false.
                if (DisplayRetryCancel(null, CellControl, null, null, ex, true, isLastColumn) == DialogResult.Cancel)
                    CancelEditing = true;
            }
            return success;
        }

        /// <summary>
        /// Writes the edited cell of a trait row (the attribute's name, value, type, unit, data
        /// reference or its settings) to the attribute or attribute template that carries the trait.
        /// With <paramref name="showError"/> a failure is reported and the edit can be corrected.
        /// </summary>
        protected bool CommitTraitsChange(bool showError)
        {
            bool success = true;
            bool isLastColumn = false;
            try
            {
                if (!ControlEditing(CellControl))
                    return true;
                AFGridViewCell cell = CurrentSelection as AFGridViewCell;
                IGridControl gridControl = CellControl as IGridControl;
                if (cell == null || gridControl == null || cell.OwningRow == null)
                    return true;
                // Only one of the attribute and template casts below normally succeeds; if neither
                // does, no branch writes anything, yet the row is still refreshed and the page
                // marked dirty.
                IAFAttribute target = cell.OwningRow.Tag as IAFAttribute;
                if (target == null)
                    return true;
                AFAttribute attribute = target as AFAttribute;
                AFAttributeTemplate template = target as AFAttributeTemplate;
                isLastColumn = cell.ColumnIndex >= ColumnCount - 1;
                AFGridViewColumn column = Columns[cell.ColumnIndex];
                GridViewColumnNameIDs columnID = column.ColumnID;
                string name = column.Name;

                if (columnID == GridViewColumnNameIDs.AFAttribute || name == FindColumnString(GridViewColumnNameIDs.AFAttribute)
                    || columnID == GridViewColumnNameIDs.Name || name == FindColumnString(GridViewColumnNameIDs.Name))
                {
                    string newName = gridControl.EditedObjectString;
                    // A null or empty name is ignored and the old name is kept, but the row
                    // refresh and dirty flag below still happen.
                    if (!string.IsNullOrEmpty(newName))
                    {
                        if (attribute != null)
                            attribute.Name = newName;
                        else if (template != null)
                            template.Name = newName;
                    }
                }
                else if (columnID == GridViewColumnNameIDs.Value || name == FindColumnString(GridViewColumnNameIDs.Value))
                {
                    // The editor content is first converted by ChangeToAFValueType for this
                    // attribute or template; the template overload takes an extra null argument.
                    if (attribute != null)
                        SetValue(attribute, ChangeToAFValueType(attribute, gridControl));
                    else if (template != null)
                        SetValue(template, ChangeToAFValueType(template, gridControl), null);
                }
                else if (columnID == GridViewColumnNameIDs.ValueType || name == FindColumnString(GridViewColumnNameIDs.ValueType))
                {
                    AFType type = GetCurrentType();
                    if (attribute != null)
                        ChangeAttributeType(attribute, type, AFContext, true);
                    else if (template != null)
                        ChangeAttributeTemplateType(template, type);
                }
                else if (columnID == GridViewColumnNameIDs.UnitOfMeasure || name == FindColumnString(GridViewColumnNameIDs.UnitOfMeasure))
                {
                    if (attribute != null)
                        attribute.DefaultUOM = CheckUOM();
                    else if (template != null)
                        template.DefaultUOM = CheckUOM();
                }
                else if (columnID == GridViewColumnNameIDs.DataReference || name == FindColumnString(GridViewColumnNameIDs.DataReference))
                {
                    AFPlugIn plugIn = GetCurrentDataReference(CellControl as ComboBox);
                    // The plug-in is assigned only when it differs from the current one, so
                    // selecting the same entry does not set it again.
                    if (attribute != null && attribute.DataReferencePlugIn != plugIn)
                        attribute.DataReferencePlugIn = plugIn;
                    else if (template != null && template.DataReferencePlugIn != plugIn)
                        template.DataReferencePlugIn = plugIn;
                }
                else if (columnID == GridViewColumnNameIDs.Settings || name == FindColumnString(GridViewColumnNameIDs.Settings))
                {
                    if (attribute != null)
                        attribute.ConfigString = gridControl.EditedObjectString;
                    else if (template != null)
                        template.ConfigString = gridControl.EditedObjectString;
                }
                else
                {
                    return true;
                }

                // Only an AFAttribute has its value cache refreshed; templates skip this step.
                if (attribute != null)
                    UpdateAFValueCache(attribute);
                // The trait comes from the Tag of the row's Apply cell and is passed to
                // UpdateTraitRow together with the target.
                UpdateTraitRow(cell.OwningRow, cell.OwningRow.Cells[FindColumnIndex(GridViewColumnNameIDs.Apply)].Tag as AFAttributeTrait, target, false, false);
                PageDirtyFlag = true;
            }
            catch (Exception ex)
            {
                success = false;
                // When showError is false, a failure is silent: the method returns false with no
                // prompt, and CancelEditing is left untouched.
                if (showError && DisplayRetryCancel(null, CellControl, null, null, ex, true, isLastColumn) == DialogResult.Cancel)
                    CancelEditing = true;
            }
            return success;
        }
    }
}
