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
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// A text box for a duration ("1h", "8h 30m", "00:10:00"), with a button that offers common
    /// durations (<see cref="ContextMenuItems"/>). It also holds the parsing of duration texts that
    /// the duration controls share.
    /// </summary>
    public class AFDurationQueryCtrl : AFTextButtonCtrl
    {
        private List<string> mContextMenuItems;
        private readonly ContextMenuStrip contextMenuDurations;
        private bool mShowFindButton;
        private bool mUseAsAFTimeSpan;

        public AFDurationQueryCtrl()
        {
            contextMenuDurations = new ContextMenuStrip();
            contextMenuDurations.ItemClicked += new ToolStripItemClickedEventHandler(contextMenuDurations_ItemClicked);
            btnFind.IsVisible = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                contextMenuDurations.Dispose();
            base.Dispose(disposing);
        }

        #region parsing

        /// <summary>The query a new duration condition starts with: at least nothing.</summary>
        internal static AFDurationQuery DefaultDurationQuery
        {
            get { return new AFDurationQuery(AFDurationControl.DefaultSearchOperator, TimeSpan.Zero); }
        }

        /// <summary>The duration of the text as an AF time span ("1mo", "2h"); a .NET time span text ("01:00:00") is taken too.</summary>
        internal static AFTimeSpan GetAFTimeSpan(string text, out bool valid)
        {
            valid = false;
            AFTimeSpan span = new AFTimeSpan();
            if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
                return span;
            text = text.Trim();
            if (AFTimeSpan.TryParse(text, CultureInfo.CurrentCulture, out span))
            {
                valid = true;
                return span;
            }
            TimeSpan timeSpan;
            if (TimeSpan.TryParse(text, CultureInfo.CurrentCulture, out timeSpan))
            {
                valid = true;
                return new AFTimeSpan(timeSpan);
            }
            return new AFTimeSpan();
        }

        /// <summary>The duration of the text as a time span (zero when it is no duration).</summary>
        internal static TimeSpan GetTimeSpan(string text, out bool valid)
        {
            AFTimeSpan span = GetAFTimeSpan(text, out valid);
            if (!valid)
                return TimeSpan.Zero;
            try
            {
                return span.ToTimeSpan();
            }
            catch (Exception)
            {
                valid = false;
                return TimeSpan.Zero;
            }
        }

        /// <summary>The comparison named by the operator text ("&gt;=", "=" ...).</summary>
        internal static AFSearchOperator GetSearchOperator(string text)
        {
            return AFDurationControl.GetTheSearchOperator(text == null ? null : text.Trim());
        }

        #endregion

        #region value

        /// <summary>The text is read as an AF time span (calendar units such as months allowed).</summary>
        [DefaultValue(false)]
        public bool UseAsAFTimeSpan
        {
            get { return mUseAsAFTimeSpan; }
            set { mUseAsAFTimeSpan = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFTimeSpan AFTimeSpan
        {
            get
            {
                bool valid;
                return GetAFTimeSpan(Text, out valid);
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TimeSpan TimeSpan
        {
            get
            {
                bool valid;
                return GetTimeSpan(Text, out valid);
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ValidTimeSpan
        {
            get
            {
                bool valid;
                if (UseAsAFTimeSpan)
                    GetAFTimeSpan(Text, out valid);
                else
                    GetTimeSpan(Text, out valid);
                return valid;
            }
        }

        /// <summary>The query of the duration with the comparison; an empty query when the text is no duration.</summary>
        public AFDurationQuery DurationQuery(AFSearchOperator searchOperator)
        {
            if (!ValidTimeSpan)
                return new AFDurationQuery();
            return new AFDurationQuery(searchOperator, TimeSpan);
        }

        /// <summary>Shows the duration of the query (nothing for a zero duration).</summary>
        public void SetTimeSpan(AFDurationQuery query)
        {
            if (query.Duration == TimeSpan.Zero)
                InitializeObject(string.Empty);
            else
                InitializeObject(UserSettings.FormatTimeSpan(query.Duration, false));
        }

        /// <summary>Shows the duration as the given text.</summary>
        public void SetTimeSpan(string text)
        {
            InitializeObject(text ?? string.Empty);
        }

        /// <summary>The template of the elements searched for, for a duration of one of its attributes.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFElementTemplate ElementTemplate { get; set; }

        #endregion

        #region durations offered

        /// <summary>The button that offers the common durations is shown.</summary>
        [DefaultValue(false)]
        public bool ShowFindButton
        {
            get { return mShowFindButton; }
            set
            {
                mShowFindButton = value;
                btnFind.IsVisible = value;
                RelayoutControls();
            }
        }

        /// <summary>The durations offered by the button.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<string> ContextMenuItems
        {
            get { return mContextMenuItems; }
            set { mContextMenuItems = value; }
        }

        /// <summary>The find button offers the common durations.</summary>
        protected override void btnFind_Click(object sender, EventArgs e)
        {
            if (ReadOnly)
                return;
            contextMenuDurations.Items.Clear();
            List<string> items = mContextMenuItems ?? new List<string> { "1h", "8h", "1d", "1w" };
            foreach (string item in items)
                if (!string.IsNullOrEmpty(item))
                    contextMenuDurations.Items.Add(item);
            contextMenuDurations.Show(this, new Point(btnFind.Left, btnFind.Bottom));
        }

        private void contextMenuDurations_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == null)
                return;
            Text = e.ClickedItem.Text;
            SetEditing(true);
            IssueCommit();
        }

        #endregion
    }
}
