/*
 * Shows one grid row per member of a collective, with its name, priority and three time spans in
 * seconds, and writes edits back only on Save. Filling stores each member in its row's Tag so Save
 * can map rows back to members, while FillingInFields keeps the page from marking itself dirty
 * during its own filling. CellValidating rejects bad text before it reaches a cell; Save then
 * parses every row again, assigns only the values that differ and applies all changes to the
 * collective in one call.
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
using OSIsoft.AF.Collective;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI.PropertyPage
{
    /// <summary>
    /// The advanced options of a collective: for every member its priority, how often the primary
    /// checks in with it (communications period), how long it may stay silent before it is marked
    /// not available (grace period) and the connection timeout, all in seconds. Edits are kept in
    /// the grid until <see cref="Save"/>, which writes them to the members and applies the changes
    /// to the collective.
    /// </summary>
    public class AFCollectivePage : AFPropertyPage
    {
        /// <summary>
        /// Column names are the keys for looking up columns and cells; the header texts are
        /// separate.
        /// </summary>
        private const string kColName = "colName";
        private const string kColPriority = "colPriority";
        private const string kColPeriod = "colPeriod";
        private const string kColGrace = "colGrace";
        private const string kColTimeOut = "colTimeOut";

        private readonly DataGridView gridMembers;
        private AFCollective mCollective;

        public AFCollectivePage()
        {
            gridMembers = new DataGridView();
            gridMembers.Name = "gridMembers";
            gridMembers.Dock = DockStyle.Fill;
            gridMembers.AllowUserToAddRows = false;
            gridMembers.AllowUserToDeleteRows = false;
            gridMembers.RowHeadersVisible = false;
            gridMembers.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            gridMembers.Columns.Add(kColName, "Member");
            gridMembers.Columns.Add(kColPriority, "Priority");
            gridMembers.Columns.Add(kColPeriod, "Communication period (s)");
            gridMembers.Columns.Add(kColGrace, "Grace period (s)");
            gridMembers.Columns.Add(kColTimeOut, "Timeout (s)");
            // Members cannot be renamed here; only the priority and the three period columns are
            // editable.
            gridMembers.Columns[kColName].ReadOnly = true;
            gridMembers.CellValidating += new DataGridViewCellValidatingEventHandler(gridMembers_CellValidating);
            gridMembers.CellValueChanged += new DataGridViewCellEventHandler(gridMembers_CellValueChanged);
            Controls.Add(gridMembers);
            Name = "AFCollectivePage";
            msTitle = OSIsoft.AF.UI.Properties.Resources.TITLE_General;
        }

        /// <summary>The collective whose members are edited.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Bindable(false), Browsable(false)]
        public AFCollective Collective
        {
            get { return mCollective; }
            set
            {
                // Setting the collective refills the grid at once, which drops any unsaved edits;
                // mAFObject is kept equal to it.
                mCollective = value;
                mAFObject = value;
                FillInFields();
            }
        }

        public override object AFObject
        {
            get { return mCollective; }
            // Any object that is not a collective becomes null, which leaves the grid empty.
            set { Collective = value as AFCollective; }
        }

        protected override void FillInFields()
        {
            FillingInFields = true;
            try
            {
                // Rows are cleared before the null check, so a null collective shows an empty
                // grid.
                gridMembers.Rows.Clear();
                if (mCollective == null)
                    return;
                foreach (AFCollectiveMember member in mCollective.Members)
                {
                    int index = gridMembers.Rows.Add(member.Name,
                        member.Priority.ToString(CultureInfo.CurrentCulture),
                        ToSeconds(member.CommunicationsPeriod),
                        ToSeconds(member.CommunicationsGracePeriod),
                        ToSeconds(member.TimeOut));
                    // The Tag is how Save finds the member behind each row.
                    gridMembers.Rows[index].Tag = member;
                }
                gridMembers.ReadOnly = ReadOnlyState;
                // The name column is locked again after the grid-wide read-only setting, so it
                // stays locked whichever state the grid takes.
                gridMembers.Columns[kColName].ReadOnly = true;
                PageDirtyFlag = false;
            }
            finally
            {
                FillingInFields = false;
            }
        }

        private static string ToSeconds(TimeSpan span)
        {
            // An unset span (MaxValue) shows as an empty cell, and TryParseSeconds turns an empty
            // cell back into MaxValue, so it round-trips unchanged; a span of 1 minute 30 seconds
            // shows "90".
            if (span == TimeSpan.MaxValue)
                return string.Empty;
            return span.TotalSeconds.ToString(CultureInfo.CurrentCulture);
        }

        private static bool TryParseSeconds(object value, out TimeSpan span)
        {
            string text = Convert.ToString(value, CultureInfo.CurrentCulture);
            span = TimeSpan.MaxValue;
            // Blank or whitespace text is accepted and means MaxValue.
            if (string.IsNullOrWhiteSpace(text))
                return true;
            double seconds;
            // Current-culture parsing with NumberStyles.Float: in a culture with a comma decimal
            // sign "2,5" gives 2.5 seconds; negative numbers are rejected.
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out seconds) || seconds < 0)
                return false;
            span = TimeSpan.FromSeconds(seconds);
            return true;
        }

        private void gridMembers_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            string column = gridMembers.Columns[e.ColumnIndex].Name;
            // The read-only name column needs no check.
            if (column == kColName)
                return;
            bool ok;
            if (column == kColPriority)
            {
                int priority;
                // Priority must be a whole number in the current culture: "1.5" and an empty cell
                // both fail, unlike the period columns.
                ok = int.TryParse(Convert.ToString(e.FormattedValue, CultureInfo.CurrentCulture), NumberStyles.Integer, CultureInfo.CurrentCulture, out priority);
            }
            else
            {
                TimeSpan span;
                ok = TryParseSeconds(e.FormattedValue, out span);
            }
            // The message goes on the row, and cancelling keeps the edit in the cell until the
            // value is fixed or the edit is undone.
            gridMembers.Rows[e.RowIndex].ErrorText = ok ? string.Empty : string.Format(CultureInfo.CurrentCulture, "'{0}' is not a valid value.", e.FormattedValue);
            e.Cancel = !ok;
        }

        private void gridMembers_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Changes made while filling, or with a negative row index, do not mark the page
            // dirty.
            if (!FillingInFields && e.RowIndex >= 0)
            {
                PageDirtyFlag = true;
            }
        }

        /// <summary>
        /// Writes the edited values to the members and applies them to the collective. A value that
        /// does not parse throws (the dialog shows it and stays open).
        /// </summary>
        public override bool Save()
        {
            // With no collective or no edits, only the base save runs.
            if (mCollective == null || !IsDirty)
                return base.Save();
            if (!Validate())
                return false;
            // EndEdit pushes the text of the cell being edited into its Value, so the loop below
            // reads it.
            gridMembers.EndEdit();
            foreach (DataGridViewRow row in gridMembers.Rows)
            {
                AFCollectiveMember member = row.Tag as AFCollectiveMember;
                if (member == null)
                    continue;
                int priority;
                // Cell values are parsed again here since Value can hold any object; a failing row
                // throws out of Save.
                if (!int.TryParse(Convert.ToString(row.Cells[kColPriority].Value, CultureInfo.CurrentCulture), NumberStyles.Integer, CultureInfo.CurrentCulture, out priority))
                    throw new FormatException(string.Format(CultureInfo.CurrentCulture, "'{0}': the priority is not a number.", member.Name));
                TimeSpan period, grace, timeOut;
                if (!TryParseSeconds(row.Cells[kColPeriod].Value, out period) ||
                    !TryParseSeconds(row.Cells[kColGrace].Value, out grace) ||
                    !TryParseSeconds(row.Cells[kColTimeOut].Value, out timeOut))
                    throw new FormatException(string.Format(CultureInfo.CurrentCulture, "'{0}': a period is not a number of seconds.", member.Name));
                // Only values that differ are assigned, so unchanged members get no property
                // writes.
                if (member.Priority != priority)
                    member.Priority = priority;
                if (member.CommunicationsPeriod != period)
                    member.CommunicationsPeriod = period;
                if (member.CommunicationsGracePeriod != grace)
                    member.CommunicationsGracePeriod = grace;
                if (member.TimeOut != timeOut)
                    member.TimeOut = timeOut;
            }
            // ApplyChanges runs once after all rows; when a row throws, it is not reached, though
            // members in earlier rows already hold their new values.
            mCollective.ApplyChanges();
            return base.Save();
        }
    }
}
