/*
 * Edits an array as a one-column grid of texts. Setting Array fills the grid with each item
 * formatted for display; OK parses every row back into the item type and builds a new array of
 * that type. The item type comes from UnderlyingArrayType, which the Array setter replaces with
 * the array's own type only while it is still the object[] default, so a chosen type must be set
 * before Array. GetObjectArray returns the original array until OK succeeds and the new array
 * after that. Row headers are painted with each row's index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Dialog that edits the items of an array value, one item a row. The typed texts are read as the
    /// array's item type (times as AF times, relative to today or to now); a text that cannot be read
    /// is reported and keeps the dialog open. <see cref="GetObjectArray"/> gives the edited array.
    /// </summary>
    public class ArrayEdit : AFDialogForm
    {
        private readonly DataGridView grid;
        private readonly Button btnOK;
        private readonly Button btnCancel;
        /// <summary>
        /// object[] is the default and marks the type as not yet chosen; the Array setter replaces
        /// it.
        /// </summary>
        private Type mUnderlyingArrayType = typeof(object[]);
        private object mArray;
        /// <summary>
        /// Set only when OK parses every row; stays null after Cancel or a failed OK.
        /// </summary>
        private Array mResult;

        public ArrayEdit()
        {
            SuspendLayout();
            grid = new DataGridView { Name = "grid", Dock = DockStyle.Fill, AllowUserToResizeRows = false, RowHeadersWidth = 60 };
            grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "Value", HeaderText = Properties.Resources.TITLE_Value, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            grid.RowPostPaint += grid_RowPostPaint;
            btnOK = new Button { Name = "btnOK", Text = Properties.Resources.BTN_OK };
            btnOK.Click += btnOK_Click;
            btnCancel = new Button { Name = "btnCancel", Text = Properties.Resources.LABEL_CancelButton, DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(3) };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            Controls.Add(grid);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(360, 320);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "ArrayEdit";
            Text = Properties.Resources.TITLE_Value;
            ResumeLayout(false);
        }

        /// <summary>The number of digits numbers are shown with (negative: significant digits).</summary>
        [DefaultValue(-5)]
        public int DisplayDigits { get; set; } = -5;

        /// <summary>Empty time items are today (not now).</summary>
        [DefaultValue(false)]
        public bool UseTodayForDefaultTime { get; set; }

        /// <summary>The type of the array (or of its items).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Type UnderlyingArrayType
        {
            get { return mUnderlyingArrayType; }
            // Null falls back to object[], so ItemType never sees a null type.
            set { mUnderlyingArrayType = value ?? typeof(object[]); }
        }

        /// <summary>The array edited.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Array
        {
            get { return mArray; }
            set
            {
                mArray = value;
                // For example, a double[] given while the type is still object[] makes the item
                // type double; a type chosen earlier is kept.
                if (value != null && (mUnderlyingArrayType == null || mUnderlyingArrayType == typeof(object[])))
                    mUnderlyingArrayType = value.GetType();
                // The grid is refilled on every set, using the DisplayDigits value in force at
                // that moment.
                FillGrid();
            }
        }

        private Type ItemType
        {
            get
            {
                Type type = mUnderlyingArrayType;
                // An array type gives its element type, so int[] yields int; any other type is
                // taken as the item type itself.
                if (type != null && type.IsArray)
                    return type.GetElementType();
                return type ?? typeof(object);
            }
        }

        /// <summary>The edited array, of the array's item type.</summary>
        public object GetObjectArray()
        {
            // Falls back to the given array while no OK has succeeded; a given value that is not
            // an Array then gives null.
            return mResult ?? (mArray as Array);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // ReadOnly is applied only at load, so changing it after the dialog is shown does not
            // reach the grid or the OK button.
            grid.ReadOnly = ReadOnly;
            grid.AllowUserToAddRows = !ReadOnly;
            grid.AllowUserToDeleteRows = !ReadOnly;
            btnOK.Enabled = !ReadOnly;
        }

        private void FillGrid()
        {
            grid.Rows.Clear();
            IEnumerable items = mArray as IEnumerable;
            // A string is an IEnumerable of chars, so it is excluded rather than split into one
            // row per character.
            if (items == null || mArray is string)
                return;
            foreach (object item in items)
                grid.Rows.Add(FormatItem(item));
        }

        private string FormatItem(object item)
        {
            if (item == null)
                return string.Empty;
            if (item is double || item is float)
            {
                double value = Convert.ToDouble(item, CultureInfo.InvariantCulture);
                // A negative setting selects significant digits: the default -5 gives G5, so
                // 3.14159265 shows as 3.1416. A setting of 2 gives F2, so the same value shows as
                // 3.14.
                string format = DisplayDigits < 0 ? "G" + (-DisplayDigits) : "F" + DisplayDigits;
                return value.ToString(format, CultureInfo.CurrentCulture);
            }
            if (item is DateTime)
                return new AFTime((DateTime)item).ToString();
            return Convert.ToString(item, CultureInfo.CurrentCulture);
        }

        /// <summary>Reads a typed text as an item of the array's type.</summary>
        private object ParseItem(string text)
        {
            Type itemType = ItemType;
            // Strings and untyped items keep the text exactly as typed, including empty text.
            if (itemType == typeof(string) || itemType == typeof(object))
                return text;
            if (string.IsNullOrEmpty(text))
                return itemType.IsValueType ? Activator.CreateInstance(itemType) : null;
            if (itemType == typeof(DateTime) || itemType == typeof(AFTime))
            {
                // Relative texts are resolved against today's midnight when UseTodayForDefaultTime
                // is set, otherwise against the current time.
                AFTime relativeTo = UseTodayForDefaultTime ? new AFTime(DateTime.Today) : AFTime.Now;
                AFTime time = AFTime.Parse(text, relativeTo);
                // DateTime items receive the parsed time as local time.
                return itemType == typeof(AFTime) ? (object)time : time.LocalTime;
            }
            if (itemType == typeof(Guid))
                return new Guid(text);
            if (itemType.IsEnum)
                return Enum.Parse(itemType, text, true);
            // Other types go through Convert.ChangeType with the current culture, so decimals use
            // the user's separator; unreadable text throws and is caught by the caller.
            return Convert.ChangeType(text, itemType, CultureInfo.CurrentCulture);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Commits a cell that is still being typed in, so its text is included.
            grid.EndEdit();
            List<object> values = new List<object>();
            foreach (DataGridViewRow row in grid.Rows)
            {
                // The empty row used for adding items is not part of the array.
                if (row.IsNewRow)
                    continue;
                string text = Convert.ToString(row.Cells[0].Value, CultureInfo.CurrentCulture);
                try
                {
                    values.Add(ParseItem(text));
                }
                catch (Exception ex)
                {
                    // The first unreadable row is selected and reported. The method then returns
                    // without setting DialogResult, so the dialog stays open and no partial result
                    // is stored.
                    grid.CurrentCell = row.Cells[0];
                    DisplayErrorMessage(Text, ex);
                    return;
                }
            }
            // The new array is typed by ItemType, so three rows under double[] give a double[3];
            // SetValue stores each parsed value into it.
            Array result = System.Array.CreateInstance(ItemType, values.Count);
            for (int i = 0; i < values.Count; i++)
                result.SetValue(values[i], i);
            mResult = result;
            // btnOK has no DialogResult of its own, so the dialog closes only here, after every
            // row has parsed.
            DialogResult = DialogResult.OK;
        }

        /// <summary>Numbers the rows by the index of their item.</summary>
        private void grid_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            if (grid.Rows[e.RowIndex].IsNewRow)
                return;
            string index = e.RowIndex.ToString(CultureInfo.CurrentCulture);
            // Draws the zero-based index right-aligned in the row header, four pixels short of its
            // edge.
            TextRenderer.DrawText(e.Graphics, index, grid.Font, new Rectangle(e.RowBounds.Left, e.RowBounds.Top, grid.RowHeadersWidth - 4, e.RowBounds.Height), grid.RowHeadersDefaultCellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Right);
        }
    }
}
