using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// The rows of a table in a grid of typed cells; with Define Table checked, the page's grid view
    /// shows the table's columns instead (a row per column: name, value type, time zone, UOM, use
    /// image, with the Insert, Delete, Move Up and Move Down menu). The definition and the rows are
    /// written to the table together (<see cref="Save"/>, also when the definition is left), each
    /// row's values going to its column by the name it had before a rename.
    /// </summary>
    public class AFTableGridPage : AFGridPage
    {
        private readonly AFDataGridView dataGridView;
        private readonly CheckBox chkDefineTable;
        private DataTable mShownTable;

        public AFTableGridPage()
        {
            Name = "AFTableGridPage";

            afGridView.SetAFGridViewBase(new AFGridViewBase());
            afGridView.AFGridViewBase.IsDefineTablePage = true;
            afGridView.ShowSearchControl = false;
            afGridView.ShowPropertiesSubwindow = false;
            afGridView.Dock = DockStyle.Fill;

            dataGridView = new AFDataGridView();
            dataGridView.Name = "dataGridView";
            dataGridView.Dock = DockStyle.Fill;
            dataGridView.CellBeginEdit += new DataGridViewCellCancelEventHandler(CheckOutForEdit);
            dataGridView.UserDeletingRow += new DataGridViewRowCancelEventHandler(CheckOutForEdit);
            dataGridView.CellValidating += new DataGridViewCellValidatingEventHandler(dataGridView_CellValidating);
            dataGridView.CellValueChanged += delegate { if (!Initializing) PageDirtyFlag = true; };
            dataGridView.UserDeletedRow += delegate { PageDirtyFlag = true; };

            chkDefineTable = new CheckBox();
            chkDefineTable.Name = "chkDefineTable";
            chkDefineTable.Text = Properties.Resources.LABEL_DefineTable;
            chkDefineTable.Dock = DockStyle.Top;
            chkDefineTable.CheckedChanged += new EventHandler(chkDefineTable_CheckedChanged);
            AddNoCheckOutControl(chkDefineTable);

            Controls.Add(dataGridView);
            Controls.Add(chkDefineTable);
            afGridView.BringToFront();
            dataGridView.BringToFront();
        }

        private AFTable AFTable
        {
            get { return mAFObject as AFTable; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
        public override object AFObject
        {
            get { return mAFObject; }
            set { base.AFObject = value; }
        }

        /// <summary>The rows go to the grid, the definition to the grid view.</summary>
        protected override void FillInFields()
        {
            base.FillInFields();

            AFTable afTable = AFTable;
            mShownTable = AFValid(afTable) ? afTable.Table : null;
            try
            {
                SaveInitializingState(true);
                dataGridView.Rows.Clear();
                dataGridView.Columns.Clear();
                if (mShownTable != null)
                {
                    foreach (DataColumn column in mShownTable.Columns)
                    {
                        AFDataGridViewValueColumn gridColumn = new AFDataGridViewValueColumn();
                        gridColumn.Name = column.ColumnName;
                        gridColumn.ValueType = column.DataType;
                        dataGridView.Columns.Add(gridColumn);
                    }
                    foreach (DataRow row in mShownTable.Rows)
                        dataGridView.Rows.Add(row.ItemArray);
                }
            }
            finally
            {
                RestoreInitializingState();
            }

            afGridView.AFGridViewBase.SetDefineTablePage(afTable);
            ReadOnlyUpdated(ReadOnly || IsSecurityReadOnly);
        }

        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            base.ReadOnlyUpdated(bReadOnly);
            bReadOnly |= !AFValid(AFTable) || AFTable.ExternalPersist;
            dataGridView.ReadOnly = bReadOnly;
            dataGridView.AllowUserToAddRows = !bReadOnly;
            dataGridView.AllowUserToDeleteRows = !bReadOnly;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
        public override bool IsDirty
        {
            get { return PageDirtyFlag || base.IsDirty; }
        }

        /// <summary>
        /// Writes the rows in the columns as defined: a column takes the values of the column of the
        /// name it had before a rename (none for a new one); then the columns' time zone, UOM and
        /// image settings, and the page shows the table again. A value the grid refuses keeps the
        /// edit open and nothing is written.
        /// </summary>
        public override bool Save()
        {
            if (!dataGridView.EndEdit())
                return false;

            AFGridViewBase defineTable = afGridView.AFGridViewBase;
            AFTable afTable = AFTable;
            if (IsDirty && AFValid(afTable) && defineTable.DataTable != null)
            {
                DataTable table = defineTable.DataTable.Clone();
                foreach (DataGridViewRow row in dataGridView.Rows)
                {
                    if (row.IsNewRow)
                        continue;
                    DataRow newRow = table.NewRow();
                    foreach (DataColumn column in table.Columns)
                    {
                        string name = defineTable.FindOriginalColumnName(column.ColumnName);
                        if (dataGridView.Columns.Contains(name))
                            newRow[column] = row.Cells[name].Value ?? DBNull.Value;
                    }
                    table.Rows.Add(newRow);
                }
                table.AcceptChanges();

                try
                {
                    CommittingChanges = true;
                    afTable.Table = table;
                    defineTable.RenameExtendedProperties();
                    defineTable.UpdateDataTableExtendedProperties();
                }
                finally
                {
                    CommittingChanges = false;
                }
            }

            if (!base.Save())
                return false;
            PageDirtyFlag = false;
            FillInFields();
            return true;
        }

        /// <summary>Leaving the definition writes it, so the rows are shown in the columns as defined.</summary>
        private void chkDefineTable_CheckedChanged(object sender, EventArgs e)
        {
            if (!chkDefineTable.Checked && afGridView.IsDirty)
            {
                try
                {
                    Save();
                }
                catch (Exception ex)
                {
                    DisplayErrorMessage(ex);
                }
            }
            dataGridView.Visible = !chkDefineTable.Checked;
        }

        /// <summary>
        /// A change of the table shows it again only when its data was replaced (an import, a
        /// refresh, an undone check out), not for the check out of an edit.
        /// </summary>
        protected override void ReinitializeAll()
        {
            AFTable afTable = AFTable;
            if (!AFValid(afTable) || afTable.Table != mShownTable)
                base.ReinitializeAll();
        }

        /// <summary>An edit or a deletion of a row checks the table out first; it is cancelled when that fails.</summary>
        private void CheckOutForEdit(object sender, CancelEventArgs e)
        {
            bool checkedOut;
            ImmediatelyCheckedOut(dataGridView, true, out checkedOut);
            e.Cancel = !checkedOut;
        }

        /// <summary>A value the column cannot hold is refused with the column's error; the edit stays open.</summary>
        private void dataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (mShownTable == null || !dataGridView.IsCurrentCellInEditMode || string.Empty.Equals(e.FormattedValue))
                return;
            try
            {
                mShownTable.Clone().NewRow()[e.ColumnIndex] = e.FormattedValue;
            }
            catch (ArgumentException ex)
            {
                DisplayErrorMessage(ex);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The value a new table cell of the type starts with: today for a date (an array of one date
        /// for a date array), else the type's default object.
        /// </summary>
        internal static object GetDefaultTableObject(AFType type)
        {
            if (type == null)
                return null;
            if (type.IsDate)
            {
                DateTime today = AFType.GetToday(false);
                return type.IsArray ? (object)new DateTime[] { today } : today;
            }
            return AFType.GetDefaultObject(type.VarType);
        }

        /// <summary>The value a new table cell of the .NET type starts with (see the <see cref="AFType"/> form).</summary>
        internal static object GetDefaultTableObject(Type type)
        {
            if (type == null)
                return null;
            return GetDefaultTableObject(new AFType(type.IsArray ? type.GetElementType() : type, type.IsArray));
        }
    }
}
