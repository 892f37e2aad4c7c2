using System;
using System.Windows.Forms;
using System.ComponentModel;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Stores the value of an AF Attribute.
    /// </summary>
    public class AFArrayCell : DataGridViewTextBoxCell
    {
        protected bool mbEditing = false;
        internal AFType mAFType = new AFType(AFType.MissingType);

        /// <summary>
        /// Initializes a new instance of the AFArrayCell class.
        /// </summary>
        public AFArrayCell()
        {}

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, TypeConverter formattedTypeConverter, TypeConverter valueTypeConverter)
        {
            // the formatted value is passed through unchanged
            return formattedValue;
        }

        protected override bool SetValue(int rowIndex, object value)
        {
            return base.SetValue(rowIndex, value);
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            AFArrayEditingControl arrayEditControl = this.DataGridView.EditingControl as AFArrayEditingControl;

            // using the Value vs. mAFType is dependent on the ValueType of the column. for object
            // columns, we want to use the native value. for non-object columns, we want to
            // use the native type so the user isn't forced to intialize the dialog every
            // single time the go into edit mode
            mAFType = new AFType(this.Value);
            // A non-null value is edited as is; with no owning column there is no type to fall
            // back on, so even a null value is passed straight through.
            if (!mAFType.IsNull || this.OwningColumn == null)
            {
                arrayEditControl.InitializeObject(this.Value);
            }
            else if (this.OwningColumn != null) // NULL value
            {
                // For a null value the column's type is handed to the editor as a blank
                // placeholder, so its type is already known when editing starts.
                mAFType = new AFType(this.OwningColumn.ValueType);
                arrayEditControl.InitializeObject(mAFType);
            }

            // The editing flag is consumed once: it is passed to the control and then cleared, so
            // it must be set again before each edit.
            arrayEditControl.SetEditing(mbEditing);
            mbEditing = false;
        }

        protected override object GetFormattedValue(object value, 
                                                    int rowIndex, 
                                                    ref DataGridViewCellStyle cellStyle, 
                                                    TypeConverter valueTypeConverter, 
                                                    TypeConverter formattedTypeConverter, 
                                                    DataGridViewDataErrorContexts context)
        {
            // just call ToString since we don't allow bad values
            AFType afType = new AFType(value);
            Object retVal = String.Empty;

            // Arrays show their AFType text; all other values use the standard text box
            // formatting.
            if (afType.IsArray)
                retVal = afType.ToString();
            else
                retVal = base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedTypeConverter, context);

            return retVal;
        }

        public override Type EditType
        {
            get
            {
                return typeof(AFArrayEditingControl);
            }
        }

        public override Type ValueType
        {
            get
            {
                // The cell's value type follows the type last captured when editing started, not
                // the column type.
                if (mAFType != null)
                    return mAFType.VarType;

                return typeof(object);
            }
        }

        public override object DefaultNewRowValue
        {
            get
            {
                // New rows start with a null value rather than a typed default.
                return null;
            }
        }

        public void SetEditing(bool bEditing)
        {
            mbEditing = bEditing;
        }
    }
}
