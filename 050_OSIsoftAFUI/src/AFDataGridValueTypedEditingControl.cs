using System;
using System.ComponentModel;
using System.Windows.Forms;
using OSIsoft.AF.UI.PropertyPage;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The editing control portion of an AF GridView cell for editing ValueTypeds.
    /// </summary>
    class AFDataGridValueTypedEditingControl : AFValueTypedCell, IDataGridViewEditingControl
    {
        protected DataGridView dataGridView;
        protected bool valueChanged = false;
        protected int rowIndex = -1;

        /// <summary>
        /// Default constructor
        /// </summary>
        public AFDataGridValueTypedEditingControl()
        {
            GridViewBase = true;
            // Times are edited as entered, with no conversion between local and universal time.
            ConvertBetweenLocalAndUniversalTime = false;
            // Enter is left to the grid to commit, not to the control.
            CommitOnEnterKey = false;
        }

        /// <summary>
        /// Gets or sets the formatted value of the cell
        /// that the editing control represents.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public object EditingControlFormattedValue
        {
            get
            {
                return Text;
            }
            set
            {
                // Null is shown as empty text; setting the text then flags a change, but only
                // while editing.
                if (value == null)
                    value = String.Empty;

                this.Text = value.ToString();

                NotifyEditChange();
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            // On commit the control's selection is returned, so that string input survives parsing
            // in the cell.
            if ((context & DataGridViewDataErrorContexts.Commit) != 0)
            {
                // we need to return the data keyed into the grid or something we can parse later
                // just returning the 'value' in the control will not work for strings although does
                // work for types that can be parsed back from just the string representation
                return AFSelection;
            }

            // all other contexts we just return the formatted data
            return EditedObjectString;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            this.Font = dataGridViewCellStyle.Font;
            this.ForeColor = dataGridViewCellStyle.ForeColor;
            this.BackColor = dataGridViewCellStyle.BackColor;
            this.TextAlign = translateAlignment(dataGridViewCellStyle.Alignment);
        }

        /// <summary>
        /// Gets or sets the Row associated with this cell
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public int EditingControlRowIndex
        {
            get
            {
                return rowIndex;
            }
            set
            {
                rowIndex = value;
            }
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            string theString;
            theString = (this.Text != null) ? this.Text : String.Empty;

            // Arrow, Home, End and Delete keys stay in the text box while they still have room to
            // move or delete; at an edge they go to the grid unless the grid declined them.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Right:
                    if (this.SelectionLength == 0 && this.SelectionStart == theString.Length)
                        return !dataGridViewWantsInputKey;
                    else
                        return true;
                case Keys.Left:
                    if (this.SelectionLength == 0 && this.SelectionStart == 0)
                        return !dataGridViewWantsInputKey;
                    else
                        return true;
                case Keys.Home:
                case Keys.End:
                    if (this.SelectionLength == theString.Length)
                        return !dataGridViewWantsInputKey;
                    else
                        return true;
                case Keys.Prior:
                case Keys.Next:
                    // Once the value has changed, Page Up and Page Down stay in the control.
                    if (this.valueChanged)
                        return true;
                    else
                        return !dataGridViewWantsInputKey;
                case Keys.Delete:
                    if (this.SelectionLength > 0 || this.SelectionStart < theString.Length)
                        return true;
                    else
                        return !dataGridViewWantsInputKey;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        /// <summary>
        /// Called to prepare the cell for editing
        /// </summary>
        /// <param name="selectAll"></param>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public void PrepareEditingControlForEdit(bool selectAll)
        {
            // The drop-down of simple types is rebuilt each time editing starts.
            RebuildNonComplexTypesDropDown(true);

            if (selectAll)
                SelectAll();
            else
                SelectionStart = this.ToString().Length;
        }

        /// <summary>
        /// Determines whether the editing control needs to be
        /// repositioned when its <see cref="P:System.Windows.Forms.DataGridViewTextBoxCell.Value"/> property changes.
        /// </summary>
        /// <returns>true if the editing control should be repositioned; otherwise, false.</returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool RepositionEditingControlOnValueChange
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The <see cref="P:System.Windows.Forms.DataGridView"/> that owns the cell being filled with this control
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public DataGridView EditingControlDataGridView
        {
            get
            {
                return dataGridView;
            }
            set
            {
                dataGridView = value;
            }
        }

        /// <summary>
        /// Determines whether the value of the editing control has changed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public bool EditingControlValueChanged
        {
            get
            {
                return valueChanged;
            }
            set
            {
                valueChanged = value;
            }
        }

        /// <summary>
        /// Determines which <see cref="P:System.Windows.Forms.DataGridView.Cursor"/> is used for a particular editing control.
        /// </summary>
        /// <returns>
        /// The <see cref="P:System.Windows.Forms.DataGridView.Cursor"/> assigned to the editing control's <see cref="P:System.Windows.Forms.Control.Cursor"/> property.
        /// </returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public Cursor EditingPanelCursor
        {
            get
            {
                return Cursors.IBeam;
            }
        }

        private static HorizontalAlignment translateAlignment(DataGridViewContentAlignment align)
        {
            HorizontalAlignment result = HorizontalAlignment.Left;
            switch (align)
            {
                case DataGridViewContentAlignment.TopCenter:
                case DataGridViewContentAlignment.MiddleCenter:
                case DataGridViewContentAlignment.BottomCenter:
                    result = HorizontalAlignment.Center;
                    break;
                case DataGridViewContentAlignment.TopRight:
                case DataGridViewContentAlignment.MiddleRight:
                case DataGridViewContentAlignment.BottomRight:
                    result = HorizontalAlignment.Right;
                    break;
                case DataGridViewContentAlignment.TopLeft:
                case DataGridViewContentAlignment.MiddleLeft:
                case DataGridViewContentAlignment.BottomLeft:
                    result = HorizontalAlignment.Left;
                    break;
            }

            return result;
        }

        protected void NotifyEditChange()
        {
            // we might get changes when not in Edit mode when
            // cell.InitializeEditingControl executing.
            if (Editing)
            {
                valueChanged = true;

                this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            }
        }

        /// <summary>
        /// Called when the value of the text in the edit box has changed.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            NotifyEditChange();
        }

        /// <summary>
        /// Called when the dirty state of the control has changed.
        /// </summary>
        protected override void OnDirtyChange(EventArgs e)
        {
            base.OnDirtyChange(e);

            NotifyEditChange();
        }

        /// <summary>
        /// Event called by the base class prior to the Dialog being closed.
        /// </summary>
        protected override void OnDialogButtonPressing(CancelEventArgs e)
        {
            base.OnDialogButtonPressing(e);
        }

        /// <summary>
        /// Event called by the base class after the Dialog has been closed.
        /// </summary>
        protected override void OnDialogButtonPressed(EventArgs e)
        {
            base.OnDialogButtonPressed(e);
            NotifyEditChange();
        }

        protected override void OnTypeSelected(TypeSelectedArgs e)
        {
            base.OnTypeSelected(e);

            // Choosing a type counts as an edit, so editing is switched on before the change is
            // reported.
            this.SetEditing(true);
            NotifyEditChange();

            // this prevents a crash if the user chooses a complex type in the ddl
            // we do not populate the data, however
            AFType desiredType = new AFType(AFType);
            Type desiredBaseType = desiredType.BaseType;

            object objectOfSelectedType = null;
            object mCurrentObject = EditedObject;
            // The current object is converted to the chosen type when possible; the result may be
            // null.
            if (mCurrentObject != null)
            {
                objectOfSelectedType = AFType.TryChangeType(
                                        mCurrentObject, 
                                        AFType.GetNativeType(desiredType), 
                                        desiredType.IsArray, 
                                        true);
            }

            // if formatted value couldn't be decorated
            else if (desiredType.OriginalObject != null)
            {
                objectOfSelectedType = desiredType.OriginalObject;
            }

            this.ReadOnly = false;

            // Fallback order: converted value, then the type's original object, then a table
            // default, then the base type itself, so the editor always receives something.
            if (objectOfSelectedType == null)
                objectOfSelectedType = AFTableGridPage.GetDefaultTableObject(desiredType);

            if (objectOfSelectedType == null)
                objectOfSelectedType = desiredBaseType;

            this.InitializeObject(objectOfSelectedType);
        }
    }
}
