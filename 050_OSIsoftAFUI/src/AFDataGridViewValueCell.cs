using System;
using System.Windows.Forms;
using System.ComponentModel;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.UI.PropertyPage;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Stores the value of an AF Attribute.
    /// </summary>
    public class AFDataGridViewValueCell : DataGridViewTextBoxCell, IAFDataGridCell
    {
        protected bool mbEditing = false;
        internal AFType mAFType = new AFType(AFType.MissingType);
        /// <summary>
        /// The default time is captured once per cell, and its text is cached so formatting can
        /// show it directly.
        /// </summary>
        protected DateTime mDefaultTime = AFType.GetToday(false);
        protected string mDefaultTimeString = String.Empty;

        /// <summary>
        /// Initializes a new instance of the AFDataGridViewValueCell class.
        /// </summary>
        public AFDataGridViewValueCell()
        {
            mDefaultTimeString = mDefaultTime.ToString();
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedTypeConverter, TypeConverter valueTypeConverter)
        {
            // try to keep Value in original native type by default
            object value = formattedValue;
            System.Type desiredType = ValueType;

            // Without an owning column the cell is treated as an object column, which lets the
            // user pick a type.
            AFType colAFType = new AFType(this.OwningColumn != null ? this.OwningColumn.ValueType : typeof(object));
            if (colAFType.IsVariant)
            {
                // if user changed the type, use it!
                AFType controlAFType = GetControlType();
                
                if (controlAFType != null)
                {
                    // In object columns a type chosen in the editor wins: the control's object is
                    // used directly and text parsing is skipped by clearing formattedValue.
                    desiredType = controlAFType.VarType;
                    formattedValue = null;  // get nothing
                    value = GetControlObject();
                }
            }

            // When the text cannot be parsed to the desired type, the raw input is kept, so a
            // string entry is never lost.
            if (formattedValue != null && 
                !AFType.TryParse(formattedValue.ToString(), desiredType, out value, true))
            {// this should preserve string input
                value = formattedValue;
            }

            return value;
        }

        private object GetControlObject()
        {
            object obj = null;

            // Returns null when the current editing control is of another type.
            AFDataGridValueTypedEditingControl dgvc = this.DataGridView.EditingControl as AFDataGridValueTypedEditingControl;
            if (dgvc != null)
            {
                obj = dgvc.EditedObject;
            }

            return obj;
        }

        private AFType GetControlType()
        {
            AFType type = new AFType(AFType.MissingType);

            // Falls back to the missing type when the current editing control is of another type.
            AFDataGridValueTypedEditingControl dgvc = this.DataGridView.EditingControl as AFDataGridValueTypedEditingControl;
            if (dgvc != null)
            {
                type = dgvc.AFType;
            }

            return type;
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            // using the Value vs. mAFType is dependent on the ValueType of the column. for object
            // columns, we want to use the native value. for non-object columns, we want to
            // use the native type so the user isn't forced to intialize the dialog every
            // single time the go into edit mode
            mAFType = new AFType(this.Value);
            object obj = null;
            if (!mAFType.IsNull || this.OwningColumn == null)
            {
                obj = this.Value;
            }
            else if (this.OwningColumn != null) // NULL value
            {
                mAFType = new AFType(this.OwningColumn.ValueType);
                // A null value in a typed column gets a blank placeholder of that type; in an
                // object column there is nothing to say what type it is, so null is used.
                if (!mAFType.IsVariant)
                    obj = mAFType;  // blank placeholder
                else
                    obj = null; // no info about what type it actually is.
            }

            System.Type valueType = this.OwningColumn != null ? this.OwningColumn.ValueType : AFType.MissingType;
            AFDataGridValueTypedEditingControl dataGridValuedControl = this.DataGridView.EditingControl as AFDataGridValueTypedEditingControl;

            if (dataGridValuedControl != null)
            {
                dataGridValuedControl.InitializeObject(obj);
                // The type picker is shown only in object columns, where the user may choose the
                // value's type.
                dataGridValuedControl.TypeButtonVisible = (valueType == typeof(object));
                dataGridValuedControl.SetEditing(mbEditing);
                // Dates are edited as plain times, not AF times.
                dataGridValuedControl.UseAFTime = false;
            }

            // The editing flag applies to one edit only and is cleared even when the control is of
            // another type.
            mbEditing = false;
        }

        protected override object GetFormattedValue(object value, 
                                                    int rowIndex, 
                                                    ref DataGridViewCellStyle cellStyle, 
                                                    TypeConverter valueTypeConverter, 
                                                    TypeConverter formattedTypeConverter, 
                                                    DataGridViewDataErrorContexts context)
        {
            object formattedValue = String.Empty;

            // Formatting errors are swallowed and the cell shows an empty string instead.
            try
            {
                AFType afType = new AFType(value);
                // A date equal to the cell's default time shows the text cached at construction.
                if (afType.IsArray)
                    formattedValue = afType.ToString();
                else if (afType.IsDate && Object.Equals(value, this.mDefaultTime))
                    formattedValue = this.mDefaultTimeString;
                else
                    formattedValue = base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedTypeConverter, context);
            }
            catch(Exception)
            {
                // we can't do anything here. but we don't want to show exceptions to the user though
            }

            return formattedValue;
        }

        public override Type EditType
        {
            get
            {
                return typeof(AFDataGridValueTypedEditingControl);
            }
        }

        public override Type ValueType
        {
            get
            {
                // The value type follows the type captured when editing last started.
                if (mAFType != null)
                    return mAFType.VarType;

                return typeof(object);
            }
        }

        public override object DefaultNewRowValue
        {
            get
            {
                return null;
            }
        }

        public void SetEditing(bool bEditing)
        {
            mbEditing = bEditing;
        }
    }
}
