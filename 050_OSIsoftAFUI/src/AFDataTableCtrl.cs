/*
 * Lets a grid cell hold a table: the read-only box shows a summary of it, and the dialog button
 * opens a modal grid on a copy of it. Only OK from an editable control replaces the table and
 * raises DataTableUpdated. DataTable, InitializeObject and EditedObject all go through the same
 * setter, which keeps the summary text and the button state in step with the table.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Grid cell editor for a value that is a table (<see cref="System.Data.DataTable"/>): the box shows
    /// the table's name and size, and its dialog button opens the table in a grid where it can be
    /// edited (unless read-only). An edit accepted with OK replaces the table and raises
    /// <see cref="DataTableUpdated"/>.
    /// </summary>
    public class AFDataTableCtrl : AFTextButtonCtrl
    {
        private DataTable mDataTable;

        /// <summary>The table was changed by the user.</summary>
        [Description("Event Handler for when the table is updated by the user.")]
        [Category("AF")]
        public event EventHandler DataTableUpdated;

        public AFDataTableCtrl()
        {
            // The text is a summary, so typing is blocked and the table changes only through the
            // dialog.
            TextReadOnly = true;
            btnDialog.IsVisible = true;
            Name = "AFDataTableCtrl";
        }

        /// <summary>The table of the box.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DataTable DataTable
        {
            get { return mDataTable; }
            set
            {
                mDataTable = value;
                // The base box is given the summary string, not the table itself.
                base.InitializeObject(DescribeTable(value));
                // A null table leaves an empty box with the dialog button disabled.
                btnDialog.Enabled = value != null;
            }
        }

        public override void InitializeObject(object inObj)
        {
            // An object that is not a DataTable becomes null, which clears the box.
            DataTable = inObj as DataTable;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object EditedObject
        {
            get { return mDataTable; }
            set { DataTable = value as DataTable; }
        }

        protected virtual void OnDataTableUpdated(EventArgs e)
        {
            EventHandler handler = DataTableUpdated;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>The text of the box: the table's name and how many rows and columns it has.</summary>
        private static string DescribeTable(DataTable table)
        {
            if (table == null)
                return string.Empty;
            // Example: a table named "Readings" with 12 rows and 3 columns shows "Readings (12 x
            // 3)"; an unnamed table uses the resource label in place of the name.
            string name = string.IsNullOrEmpty(table.TableName) ? Properties.Resources.IDENTITY_Table : table.TableName;
            return string.Format(CultureInfo.CurrentCulture, "{0} ({1} x {2})", name, table.Rows.Count, table.Columns.Count);
        }

        protected override void OnDialogButtonClick(DialogClickEventArgs e)
        {
            // The base runs first so that its handlers can set Override and take over the click,
            // in which case nothing more is done here.
            base.OnDialogButtonClick(e);
            if (e.Override || mDataTable == null)
                return;
            e.Override = true;

            // The grid edits a copy, so Cancel or closing the form leaves the current table
            // unchanged.
            DataTable edited = mDataTable.Copy();
            using (Form form = new Form())
            using (DataGridView grid = new DataGridView())
            {
                form.Text = DescribeTable(mDataTable);
                form.StartPosition = FormStartPosition.CenterParent;
                form.ClientSize = new Size(560, 360);
                form.MinimizeBox = false;
                form.ShowInTaskbar = false;
                grid.Dock = DockStyle.Fill;
                grid.DataSource = edited;
                grid.ReadOnly = ReadOnly;
                // When read-only, rows cannot be added or deleted either, and OK is disabled
                // below.
                grid.AllowUserToAddRows = !ReadOnly;
                grid.AllowUserToDeleteRows = !ReadOnly;
                FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
                Button btnCancel = new Button { Text = Properties.Resources.LABEL_CancelButton, DialogResult = DialogResult.Cancel };
                Button btnOK = new Button { Text = Properties.Resources.BTN_OK, DialogResult = DialogResult.OK, Enabled = !ReadOnly };
                buttons.Controls.Add(btnCancel);
                buttons.Controls.Add(btnOK);
                form.Controls.Add(grid);
                form.Controls.Add(buttons);
                form.AcceptButton = btnOK;
                form.CancelButton = btnCancel;
                if (form.ShowDialog(this) == DialogResult.OK && !ReadOnly)
                {
                    // Clears the pending row states on the copy before it becomes the table; the
                    // setter then refreshes the summary with the new counts.
                    edited.AcceptChanges();
                    DataTable = edited;
                    SetEditing(true);
                    OnDataTableUpdated(EventArgs.Empty);
                }
            }
        }
    }
}
