using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The editing control portion of an AF GridView cell for editing Arrays.
    /// </summary>
    class AFArrayEditingControl : AFValueCell, IDataGridViewEditingControl
    {
        protected DataGridView dataGridView;
        protected bool valueChanged = false;
        protected int rowIndex;

        /// <summary>
        /// Default constructor
        /// </summary>
        public AFArrayEditingControl()
        {
            GridViewBase = true;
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
                // The formatted value is the edited object itself, not its text, which matches the
                // cell's pass-through parsing.
                return this.EditedObject;
            }
            set
            {
                // Assigning a formatted value reloads the editor with that object.
                this.InitializeObject(value);

            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return this.EditingControlFormattedValue;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            this.Font = dataGridViewCellStyle.Font;
                                                
            this.ForeColor = dataGridViewCellStyle.ForeColor;
            this.BackColor = dataGridViewCellStyle.BackColor;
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
                return this.rowIndex;
            }
            set
            {
                this.rowIndex = value;
            }
        }

        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Returning false leaves every key to the grid, since values are edited through the
            // dialog rather than by typing.
            return false;
        }

        /// <summary>
        /// Called to prepare the cell for editing
        /// </summary>
        /// <param name="selectAll"></param>
        public void PrepareEditingControlForEdit(bool selectAll)
        {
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
                return this.dataGridView;
            }
            set
            {
                this.dataGridView = value;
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
                return this.Cursor;
            }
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

            // Only a dialog closed during an edit marks the cell dirty; closing it at other times
            // leaves the grid's current cell untouched.
            if (Editing)
            {
                valueChanged = true;

                // Telling the grid the current cell is dirty lets it commit the dialog's result
                // when editing ends.
                this.EditingControlDataGridView.NotifyCurrentCellDirty(true);
            }
        }
    }
}
