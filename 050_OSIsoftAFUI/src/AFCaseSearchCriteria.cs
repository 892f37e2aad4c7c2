/*
 * Edits the name, time-match type and times of an AFCaseCriteria held by the control. ShowCriteria
 * writes the criteria into the fields, and ReadCriteria writes the fields back. The fields are
 * read again whenever the criteria are asked for or validated, and on each user edit before
 * CriteriaChanged is raised. A flag stops edits made by code from being reported. The analysis,
 * count and search modes are stored only on the criteria object and are never shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The criteria fields of the case search dialog: the name of the cases, how their time is
    /// matched, and the start and end times. The fields make up an <see cref="AFCaseCriteria"/> for the
    /// chosen analysis; every edit raises <see cref="CriteriaChanged"/>.
    /// </summary>
    public class AFCaseSearchCriteria : AFBaseUserControl
    {
        public delegate void CriteriaChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// The choices offered when IncludeFullSearchChoices is false.
        /// </summary>
        private static readonly AFBaseEventFrameCriteria.EventFrameSearchType[] kBasicSearchTypes =
        {
            AFBaseEventFrameCriteria.EventFrameSearchType.ActiveBetween,
            AFBaseEventFrameCriteria.EventFrameSearchType.StartingBetween,
            AFBaseEventFrameCriteria.EventFrameSearchType.EndingBetween,
            AFBaseEventFrameCriteria.EventFrameSearchType.EntirelyBetween,
        };

        private readonly TextBox txtName;
        private readonly AFComboBox cmbSearchType;
        /// <summary>
        /// Internal so other code in the assembly can reach the start time box.
        /// </summary>
        internal readonly TextBox txtStartTime;
        private readonly TextBox txtEndTime;
        private readonly Label lblEndTime;
        /// <summary>
        /// Never null, because the CaseCriteria setter replaces null with new criteria.
        /// </summary>
        private AFCaseCriteria mCaseCriteria = new AFCaseCriteria();
        private bool mIncludeFullSearchChoices;
        /// <summary>
        /// True while code fills the fields, so their change events do not count as user edits.
        /// </summary>
        private bool mFilling;

        /// <summary>A field of the criteria was changed.</summary>
        public event CriteriaChangedEventHandler CriteriaChanged;

        public AFCaseSearchCriteria()
        {
            SuspendLayout();
            // Two columns: the labels size to their text and the fields take the remaining width.
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            txtName = new TextBox { Name = "txtName", Dock = DockStyle.Fill, Text = "*" };
            cmbSearchType = new AFComboBox { Name = "cmbSearchType", Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
            txtStartTime = new TextBox { Name = "txtStartTime", Dock = DockStyle.Fill };
            txtEndTime = new TextBox { Name = "txtEndTime", Dock = DockStyle.Fill };
            lblEndTime = new Label { Text = Properties.Resources.LABEL_EndTime, AutoSize = true, Anchor = AnchorStyles.Left };
            AddRow(layout, new Label { Text = Properties.Resources.LABEL_Name, AutoSize = true, Anchor = AnchorStyles.Left }, txtName);
            AddRow(layout, new Label { Text = Properties.Resources.LABEL_Search, AutoSize = true, Anchor = AnchorStyles.Left }, cmbSearchType);
            AddRow(layout, new Label { Text = Properties.Resources.TITLE_StartTime, AutoSize = true, Anchor = AnchorStyles.Left }, txtStartTime);
            AddRow(layout, lblEndTime, txtEndTime);
            Controls.Add(layout);
            Size = new Size(360, 112);
            ResumeLayout(false);

            // The combo is filled before the handlers are attached, so filling it raises nothing.
            // ShowCriteria then copies the default criteria into the fields.
            FillSearchTypes();
            txtName.TextChanged += delegate { FieldChanged(); };
            txtStartTime.TextChanged += delegate { FieldChanged(); };
            txtEndTime.TextChanged += delegate { FieldChanged(); };
            // The end time is enabled or disabled before the change is reported.
            cmbSearchType.SelectedIndexChanged += delegate { UpdateEndTimeState(); FieldChanged(); };
            ShowCriteria();
        }

        private static void AddRow(TableLayoutPanel layout, Control label, Control field)
        {
            // With two columns, controls added in turn take one cell each, so every call fills one
            // row with a label and then its field.
            layout.Controls.Add(label);
            layout.Controls.Add(field);
        }

        #region criteria

        /// <summary>Offer every way of matching the time, not only the four common ones.</summary>
        [DefaultValue(false)]
        public bool IncludeFullSearchChoices
        {
            get { return mIncludeFullSearchChoices; }
            set
            {
                mIncludeFullSearchChoices = value;
                // Refilling keeps the current choice when it is still offered.
                FillSearchTypes();
            }
        }

        /// <summary>The criteria made of the fields.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFCaseCriteria CaseCriteria
        {
            get
            {
                // The fields are read into the criteria on every get. The same object is returned
                // each time and is changed by later edits.
                ReadCriteria();
                return mCaseCriteria;
            }
            set
            {
                mCaseCriteria = value ?? new AFCaseCriteria();
                ShowCriteria();
            }
        }

        /// <summary>The analysis whose cases are searched.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFAnalysis Analysis
        {
            // These properties pass straight through to the criteria and have no field in the
            // control.
            get { return mCaseCriteria.Analysis; }
            set { mCaseCriteria.Analysis = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MaximumCount
        {
            get { return mCaseCriteria.MaximumCount; }
            set { mCaseCriteria.MaximumCount = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFSearchMode SearchMode
        {
            get { return mCaseCriteria.SearchMode; }
            set { mCaseCriteria.SearchMode = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFEventFrameSearchMode EventFrameSearchMode
        {
            get { return mCaseCriteria.EventFrameSearchMode; }
            set { mCaseCriteria.EventFrameSearchMode = value; }
        }

        /// <summary>How the time of the cases is matched (the choice of the search field).</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFBaseEventFrameCriteria.EventFrameSearchType SearchType
        {
            get
            {
                object selection = cmbSearchType.AFSelection;
                // The stored criteria type is used when the combo has no search type selected.
                return selection is AFBaseEventFrameCriteria.EventFrameSearchType ? (AFBaseEventFrameCriteria.EventFrameSearchType)selection : mCaseCriteria.SearchType;
            }
            set
            {
                mCaseCriteria.SearchType = value;
                cmbSearchType.AFSelection = value;
                // Enables the end time only when the chosen type needs a time range.
                UpdateEndTimeState();
            }
        }

        /// <summary>Shows the criteria again after they were set for another database.</summary>
        public void UpdateTheFields(AFDatabase database)
        {
            // With no database given, only the fields are refreshed.
            if (database != null)
                mCaseCriteria.ReconcileDatabase(database);
            ShowCriteria();
        }

        /// <summary>Whether the fields make a search: an analysis is chosen and the times can be read.</summary>
        public bool ValidCriteria()
        {
            // Checks in order: an analysis is set, then the start time parses, then, for range
            // searches, the end time. Any parse failure puts focus on the start time box, even if
            // the end time was the one that failed.
            ReadCriteria();
            if (mCaseCriteria.Analysis == null)
            {
                DisplayErrorMessage(Caption, Properties.Resources.IDENTITY_Analysis);
                return false;
            }
            try
            {
                // For a range search the start time is in StartTime; otherwise it is in
                // AFStartTimeString.
                AFTime.Parse(mCaseCriteria.SearchUsingTimeRange ? mCaseCriteria.StartTime : mCaseCriteria.AFStartTimeString);
                if (mCaseCriteria.SearchUsingTimeRange)
                    AFTime.Parse(mCaseCriteria.EndTime);
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
                txtStartTime.Focus();
                return false;
            }
            return true;
        }

        /// <summary>The cases of the criteria's analysis that meet the criteria.</summary>
        public static AFNamedCollectionList<AFCase> FindCases(AFCaseCriteria criteria)
        {
            // A null criteria object, or a Find result that is not a list of cases, gives an empty
            // list rather than null.
            if (criteria == null)
                return new AFNamedCollectionList<AFCase>();
            return criteria.Find() as AFNamedCollectionList<AFCase> ?? new AFNamedCollectionList<AFCase>();
        }

        /// <summary>The cases that meet the criteria, in the given order.</summary>
        public static AFNamedCollectionList<AFCase> FindCases(AFCaseCriteria criteria, AFSortField sortField, AFSortOrder sortOrder)
        {
            if (criteria == null)
                return new AFNamedCollectionList<AFCase>();
            // The sort is written into the criteria passed in, so it stays on that object after
            // the search.
            criteria.SortField = sortField;
            criteria.SortOrder = sortOrder;
            return FindCases(criteria);
        }

        #endregion

        #region fields

        private void FillSearchTypes()
        {
            // Keeps the combo's current choice, or else the criteria's type when nothing is
            // selected yet.
            object selection = cmbSearchType.AFSelection ?? (object)mCaseCriteria.SearchType;
            List<object> items = new List<object>();
            if (mIncludeFullSearchChoices)
            {
                // Offers every value of the enumeration, in its declared order.
                foreach (AFBaseEventFrameCriteria.EventFrameSearchType type in Enum.GetValues(typeof(AFBaseEventFrameCriteria.EventFrameSearchType)))
                    items.Add(new ComboResourceItem(type));
            }
            else
            {
                foreach (AFBaseEventFrameCriteria.EventFrameSearchType type in kBasicSearchTypes)
                    items.Add(new ComboResourceItem(type));
            }
            // The combo's SelectedIndexChanged handler still runs while filling and updates the
            // end time, but FieldChanged returns early.
            mFilling = true;
            try
            {
                cmbSearchType.InitializeCombo(items, selection);
                // When the kept choice is not among the new items, the first item is selected.
                if (cmbSearchType.SelectedIndex < 0 && cmbSearchType.Items.Count > 0)
                    cmbSearchType.SelectedIndex = 0;
            }
            finally
            {
                mFilling = false;
            }
        }

        private void ShowCriteria()
        {
            mFilling = true;
            try
            {
                // An empty name filter is shown as "*", which also matches the text the field
                // starts with.
                txtName.Text = string.IsNullOrEmpty(mCaseCriteria.NameFilter) ? "*" : mCaseCriteria.NameFilter;
                cmbSearchType.AFSelection = mCaseCriteria.SearchType;
                // The start time box shows one of two properties, depending on whether the
                // criteria search a time range.
                txtStartTime.Text = mCaseCriteria.SearchUsingTimeRange ? mCaseCriteria.StartTime : mCaseCriteria.AFStartTimeString;
                txtEndTime.Text = mCaseCriteria.EndTime;
                UpdateEndTimeState();
            }
            finally
            {
                mFilling = false;
            }
        }

        /// <summary>Takes the fields into the criteria.</summary>
        private void ReadCriteria()
        {
            // The type comes from the combo, so the criteria take the choice shown even before a
            // change event.
            AFBaseEventFrameCriteria.EventFrameSearchType searchType = SearchType;
            bool timeRange = AFBaseEventFrameCriteria.GetSearchUsingTimeRange(searchType);
            mCaseCriteria.NameFilter = txtName.Text;
            mCaseCriteria.SearchType = searchType;
            mCaseCriteria.SearchUsingTimeRange = timeRange;
            if (timeRange)
            {
                // In range mode both times are stored, and SearchMode comes from the type together
                // with the InProgress setting.
                mCaseCriteria.StartTime = txtStartTime.Text;
                mCaseCriteria.EndTime = txtEndTime.Text;
                mCaseCriteria.SearchMode = AFBaseEventFrameCriteria.GetSearchMode(searchType, mCaseCriteria.InProgress);
            }
            else
            {
                mCaseCriteria.AFStartTimeString = txtStartTime.Text;
                // Only the After types search forward, and only the Ending types count from the
                // end time. For example, EndingAfter gives ForwardFromEndTime and EndingBefore
                // gives BackwardFromEndTime. Any other type gives BackwardFromStartTime.
                bool forward = searchType == AFBaseEventFrameCriteria.EventFrameSearchType.StartingAfter || searchType == AFBaseEventFrameCriteria.EventFrameSearchType.EndingAfter;
                bool fromEnd = searchType == AFBaseEventFrameCriteria.EventFrameSearchType.EndingBefore || searchType == AFBaseEventFrameCriteria.EventFrameSearchType.EndingAfter;
                mCaseCriteria.EventFrameSearchMode = forward
                    ? (fromEnd ? AFEventFrameSearchMode.ForwardFromEndTime : AFEventFrameSearchMode.ForwardFromStartTime)
                    : (fromEnd ? AFEventFrameSearchMode.BackwardFromEndTime : AFEventFrameSearchMode.BackwardFromStartTime);
            }
        }

        private void UpdateEndTimeState()
        {
            bool timeRange = AFBaseEventFrameCriteria.GetSearchUsingTimeRange(SearchType);
            // The end time means something only in a time range search.
            txtEndTime.Enabled = timeRange;
            lblEndTime.Enabled = timeRange;
        }

        private void FieldChanged()
        {
            // Also silent while the base control reports Initializing.
            if (mFilling || Initializing)
                return;
            // The criteria are updated before subscribers are told.
            ReadCriteria();
            CriteriaChangedEventHandler handler = CriteriaChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            base.ReadOnlyUpdated(bReadOnly);
            txtName.ReadOnly = bReadOnly;
            txtStartTime.ReadOnly = bReadOnly;
            txtEndTime.ReadOnly = bReadOnly;
            // A combo box has no read-only mode, so it is disabled instead.
            cmbSearchType.Enabled = !bReadOnly;
        }

        #endregion
    }
}
