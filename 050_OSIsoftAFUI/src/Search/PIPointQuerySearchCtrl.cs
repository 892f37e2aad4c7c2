/*
 * Lets a user build a PI point query of the form "attribute operator value" from two text boxes
 * and a read-only operator box filled from a context menu, and recomputes SearchString whenever
 * any part changes. Static helpers turn an attribute, operator and value into such a string, and
 * parse a string back into a PIPointQuery by locating an operator's display text in it. The
 * operator texts come from one cached resource collection shared by every instance and rebuilt
 * when the current culture changes; the menu, the operator box width and the parser all read it.
 * Layout and auto-complete rebuilding are deferred: setting RelayOutTheControls or BuildAutoSource
 * to true calls SetPostProcessEvent, and ExecutePostProcessEvent then does the pending work and
 * clears the flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;

namespace OSIsoft.AF.UI.Search
{
    public partial class PIPointQuerySearchCtrl : AFBaseUserControl, IAdvancedSearchControl
    {
        #region Constants

        /// <summary>
        /// Culture the cached operator resources were built for; OperatorResources compares it with
        /// CultureInfo.CurrentCulture and drops the cache when they differ.
        /// </summary>
        private static CultureInfo mCultureInfo = CultureInfo.CurrentCulture;

        /// <summary>
        /// Built lazily by OperatorResources; null until first read and again after a culture
        /// change.
        /// </summary>
        private static ComboResourceCollection mOperatorResources = null;

        /// <summary>
        /// Sentinel returned by FindOperatorInString when no operator text is found;
        /// GetQueryFromString treats it as unparsable input.
        /// </summary>
        internal const AFSearchOperator AFSearchOperator_NotFound = (AFSearchOperator)(-1);

        /// <summary>
        /// Filled once by BuildExcludedAttributesList and passed to PIServerHelper when the PI
        /// point auto-complete list is built.
        /// </summary>
        private static HashSet<string> mExcludedAttributes = null;

        #endregion

        #region Construction

        public PIPointQuerySearchCtrl()
        {
            // Must run first: every following call uses the controls it creates.
            InitializeComponent();
            
            btnContextMenu.IsVisible = true;
            SetFindImage();
            // BuildContextMenu assigns txtOperator.Text while measuring widths; it runs before the
            // handlers below are attached, so those assignments do not rebuild SearchString here.
            BuildContextMenu();

            // All three boxes share one handler, so SearchString is recomputed whichever part is
            // edited.
            txtAttribute.TextChanged +=new EventHandler(text_TextChanged);
            txtValue.TextChanged += new EventHandler(text_TextChanged);
            txtOperator.TextChanged += new EventHandler(text_TextChanged);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Empty override, so nothing is wired to any control passed to this hook.
        /// </summary>
        protected override void AddControlDirtyEvent(System.Windows.Forms.Control control)
        {
        }

        private void text_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Cleared first so the control reports an empty search while any of the three
                // parts is empty.
                mSearchString = string.Empty;

                if (string.IsNullOrEmpty(txtAttribute.Text))
                {
                    return;
                }

                if (string.IsNullOrEmpty(txtValue.Text))
                {
                    return;
                }

                if (string.IsNullOrEmpty(txtOperator.Text))
                {
                    return;
                }

                // For example "tag", "=" and "sin*" give "tag = sin*".
                mSearchString = PIPointQuerySearchCtrl.BuildPointSearch(
                    txtAttribute.Text, txtOperator.Text, txtValue.Text);
            }
            catch (Exception)
            {
            }
            finally
            {
                // In finally, so listeners of this control's TextChanged hear about every edit,
                // including early returns and swallowed exceptions.
                this.OnTextChanged(e);
            }
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Returns an empty string when attribute or value is empty; otherwise the operator is
        /// turned into its short display text by FindOperatorString and the three parts are joined
        /// with single spaces.
        /// </summary>
        internal static string BuildPointSearch(
            string attribute, AFSearchOperator searchOperator, string value)
        {
            if (string.IsNullOrEmpty(attribute))
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            string sOperator = PIPointQuerySearchCtrl.FindOperatorString(searchOperator);

            return string.Format("{0} {1} {2}", attribute, sOperator, value);
        }

        internal static string BuildPointSearch(string attribute, string searchOperator, string value)
        {
            if (string.IsNullOrEmpty(attribute))
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(searchOperator))
            {
                // Unlike text_TextChanged, which requires an operator, this overload falls back to
                // the Equal operator's text.
                searchOperator = PIPointQuerySearchCtrl.FindOperatorString(AFSearchOperator.Equal);
            }
            
            return string.Format("{0} {1} {2}", attribute, searchOperator, value);
        }

        /// <summary>
        /// Prefers the short name of the resource item tagged with the operator, and falls back to
        /// AFValueTypedCell.GetString when the collection is empty, no item matches or the short
        /// name is empty.
        /// </summary>
        internal static string FindOperatorString(AFSearchOperator searchOperator)
        {
            ComboResourceCollection coll = PIPointQuerySearchCtrl.OperatorResources;
            string search = null;
            if (coll != null && coll.Count > 0)
            {
                int index = coll.FindTagIndex(searchOperator);
                if (index >= 0)
                {
                    ComboResourceItem item = coll[index];
                    if (item != null)
                    {
                        search = item.GetShortName();
                    }
                }
            }

            if (string.IsNullOrEmpty(search))
            {
                search = AFValueTypedCell.GetString(searchOperator);
            }

            return search;
        }

        public static PIPointQuery GetQueryFromString(string text)
        {
            // Every failure below returns this empty query rather than null, so callers get a
            // PIPointQuery in all cases.
            PIPointQuery query = new PIPointQuery();
            if (string.IsNullOrEmpty(text))
            {
                return query;
            }

            // find operator string
            string operatorString = null;
            // The operator is looked for in the untrimmed text; its position is found again after
            // trimming.
            AFSearchOperator op = PIPointQuerySearchCtrl.FindOperatorInString(text, out operatorString);
            if (op == PIPointQuerySearchCtrl.AFSearchOperator_NotFound || string.IsNullOrEmpty(operatorString))
            {
                // can't be processed
                return query;
            }

            // get position of operator, can't be zero or less, or 
            // at the end of the string
            text = text.Trim();
            // string.IndexOf(string) compares with the current culture and is case-sensitive, and
            // returns the first occurrence of the chosen operator text.
            int opPos = text.IndexOf(operatorString);
            // Zero means the text starts with the operator, so there is no attribute.
            if (opPos <= 0)
            {
                return query;
            }

            // Rejects text ending with the operator: for "tag =" opPos is 4 and 4 + 1 >= 5, so
            // there is no value.
            if (opPos + operatorString.Length >= text.Length)
            {
                return query;
            }

            // get attribute from the text before the operator
            string attribute = text.Substring(0, opPos).Trim();
            if (string.IsNullOrEmpty(attribute))
            {
                return query;
            }

            // convert attribute
            string convertedAttribute = PIServerHelper.GetPIPointAttribute(attribute);
            // The helper's name replaces the user's only when it returns one; otherwise the typed
            // attribute is kept.
            if (!string.IsNullOrEmpty(convertedAttribute))
            {
                attribute = convertedAttribute;
            }

            // get value
            string value = text.Substring(opPos + operatorString.Length).Trim();

            // build our query 
            query = new PIPointQuery(attribute, op, value);
            
            // For "pointsource = R" with "=" as the matched text, opPos is 12, attribute is
            // "pointsource" and value is "R".
            return query;
        }

        /// <summary>
        /// Builds a query directly from the parts; unlike the string parser it does no attribute
        /// conversion and accepts any operator value.
        /// </summary>
        internal static PIPointQuery GetQueryFromString(
            string attribute, AFSearchOperator searchOperator, string value)
        {
            PIPointQuery query = new PIPointQuery();

            if (string.IsNullOrEmpty(attribute))
            {
                return query;
            }

            if (string.IsNullOrEmpty(value))
            {
                return query;
            }

            query.AttributeName = attribute;
            query.Operator = searchOperator;
            query.AttributeValue = value;

            return query;
        }

        #endregion

        #region Properties

        [DefaultValue(false)]
        [Bindable(true)]
        [Browsable(true)]
        [Description("Gets or sets the flag indicating to use PI point search operations or not.")]
        public bool UsePIPointOperations
        {
            get
            {
                // Read by BuildContextMenu and BuildAutoCompleteSource.
                return mUsePIPointOperations;
            }

            set
            {
                // Rebuilding the menu keeps only Equal when true and resets txtOperator.Text,
                // which now raises text_TextChanged; the auto-complete source is rebuilt later at
                // the post-process event.
                mUsePIPointOperations = value;
                this.BuildContextMenu();
                this.BuildAutoSource = true;
            }
        }

        [DefaultValue((string)null)]
        [Bindable(false)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Gets or sets the list of strings to use for auto completion.")]
        public List<string> AutoCompletionList
        {
            get
            {
                return mAutoCompletionList;
            }

            // A non-null list takes precedence over the PI point attribute list in
            // BuildAutoCompleteSource.
            set
            {
                mAutoCompletionList = value;
                this.BuildAutoSource = true;
            }
        }

        protected static ComboResourceCollection OperatorResources
        {
            get
            {
                // Dropping the cache on a culture change makes the next read rebuild the operator
                // texts in the new culture.
                if (PIPointQuerySearchCtrl.mCultureInfo != CultureInfo.CurrentCulture)
                {
                    PIPointQuerySearchCtrl.mCultureInfo = CultureInfo.CurrentCulture;
                    PIPointQuerySearchCtrl.mOperatorResources = null;
                }

                if (PIPointQuerySearchCtrl.mOperatorResources == null)
                {
                    PIPointQuerySearchCtrl.mOperatorResources =
                        DrawingHelper.GetEnumList(typeof(AFSearchOperator), false, true);
                }

                return PIPointQuerySearchCtrl.mOperatorResources;
            }
        }

        /// <summary>
        /// Returns the matched operator and its display text, or the sentinel with a null text;
        /// matching is against item.ToString(), the same text the menu puts into the operator box.
        /// </summary>
        protected static AFSearchOperator FindOperatorInString(string text, out string operatorString)
        {
            operatorString = null;
            AFSearchOperator op = PIPointQuerySearchCtrl.AFSearchOperator_NotFound;
            // A null operatorString together with index -1 means nothing has matched yet.
            int opIndex = -1;
            if (string.IsNullOrEmpty(text))
            {
                return op;
            }

            // get list of texts
            ComboResourceCollection operators = PIPointQuerySearchCtrl.OperatorResources;
            if (operators == null)
            {
                return op;
            }

            List<string> singleItemsList = new List<string>();
            foreach (ComboResourceItem item in operators)
            {
                if (item == null)
                {
                    continue;
                }

                string formatText = item.ToString();
                if (string.IsNullOrEmpty(formatText))
                {
                    continue;
                }

                if (formatText.Length < 2)
                {
                    singleItemsList.Add(formatText);
                }

                // Culture-sensitive and case-sensitive, so a lower-case word does not match an
                // upper-case operator text.
                int index = text.IndexOf(formatText);
                if (index < 0)
                {
                    continue;
                }

                // we have a find
                // The operator text found first in the text wins, the longest of those found at
                // the same place; on equal length the earlier item in collection order is kept.
                // So "x >= 5" resolves to the ">=" item rather than the "=" item, and
                // "tag = SINUSOID" to "=" rather than the "IN" inside the value.
                if (operatorString == null || index < opIndex || (index == opIndex && formatText.Length > operatorString.Length))
                {
                    operatorString = formatText;
                    opIndex = index;
                    op = (AFSearchOperator)item.Tag;
                }
            }

            // not much we can do - as chances are that we have no result
            if (op == PIPointQuerySearchCtrl.AFSearchOperator_NotFound && singleItemsList.Count > 0)
            {
                foreach (string operatorText in singleItemsList)
                {
                    int index = text.IndexOf(operatorText);
                    if (index < 0)
                    {
                        continue;
                    }

                    ComboResourceItem item = operators.FindResourceItem(operatorText);
                    operatorString = operatorText;
                    if (item != null)
                    {
                        return (AFSearchOperator)item.Tag;
                    }
                }
            }

            return op;
        }

        /// <summary>
        /// Empty string when the operator resources are unavailable; otherwise whatever FindText
        /// returns for the operator.
        /// </summary>
        protected string GetOperatorText(AFSearchOperator searchOperator)
        {
            string opText = string.Empty;
            ComboResourceCollection operators = PIPointQuerySearchCtrl.OperatorResources;
            if (operators != null)
            {
                opText = operators.FindText(searchOperator);
            }

            return opText;
        }

        /// <summary>
        /// Clears and refills the menu, then puts the Equal item's display text into the operator
        /// box; that text stays empty if Equal is filtered out or absent.
        /// </summary>
        protected void BuildContextMenu()
        {
            this.contextMenuSearchOperators.Items.Clear();

            ComboResourceCollection operators = PIPointQuerySearchCtrl.OperatorResources;
            if (operators != null)
            {
                int textWidth = 0;
                string operatorText = string.Empty;
                foreach (ComboResourceItem item in operators)
                {
                    AFSearchOperator op = (AFSearchOperator)item.Tag;

                    // filter out items if we need to
                    if (this.UsePIPointOperations)
                    {
                        if (op != AFSearchOperator.Equal)
                        {
                            continue;
                        }
                    }

                    if (op == AFSearchOperator.Equal)
                    {
                        operatorText = item.ToString();
                    }

                    // Menu name is the enum name, text the display text, tooltip the full name and
                    // tag the enum value read back elsewhere.
                    this.AddMenuItem(op.ToString(), item.ToString(), item.FullName, op);

                    // check the width on the buttons
                    this.txtOperator.Text = item.GetShortName();
                    // Each short name is put in the box to read its preferred size; a later item
                    // only wins if its preferred width beats the stored width, which already
                    // includes the border, so widths 20 then 22 with a border of 4 keep 24.
                    if (textWidth < this.txtOperator.PreferredSize.Width)
                    {
                        // add the client delta
                        int delta = this.txtOperator.Width - this.txtOperator.ClientSize.Width;
                        if (delta < 0)
                        {
                            delta = 0;
                        }

                        // attempt to set the width
                        textWidth = this.txtOperator.PreferredSize.Width + delta;
                    }
                }

                // set the operator text
                this.txtOperator.Text = operatorText;
                // Applied to the box only by the next RelayoutControls.
                this.mOperatorWidth = textWidth;
            }
        }

        /// <summary>
        /// Copies the chosen item's display text into the operator box, which raises
        /// text_TextChanged and rebuilds SearchString; items with empty text are ignored.
        /// </summary>
        private void menuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item != null)
            {
                try
                {
                    string operatorText = item.Text;
                    if (string.IsNullOrEmpty(operatorText))
                    {
                        return;
                    }

                    // set the text in the operator
                    this.txtOperator.Text = operatorText;
                    this.txtOperator.Focus();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Uses the name for text, tooltip and tag alike, so the tag is a string, not an
        /// AFSearchOperator.
        /// </summary>
        protected void AddMenuItem(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            AddMenuItem(name, name, name, name);
        }

        /// <summary>
        /// Skips items with an empty name or text, and uses the text as tooltip when none is given.
        /// </summary>
        protected void AddMenuItem(string name, string text, string toolTipText, object tag)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            // set the tooltop if we need to
            if (string.IsNullOrEmpty(toolTipText))
            {
                toolTipText = text;
            }

            // create the item
            ToolStripMenuItem item = this.GetToolStripMenuItem(name, text);
            item.ToolTipText = toolTipText;

            // set the tag
            item.Tag = tag;

            // place the menu item
            this.contextMenuSearchOperators.Items.Add(item);

            // set the relevant events
            item.Click += new System.EventHandler(this.menuItem_Click);
        }

        protected bool RelayOutTheControls
        {
            get
            {
                return this.mRelayOutTheControls;
            }

            // True calls SetPostProcessEvent; ExecutePostProcessEvent clears the flag and lays the
            // controls out.
            set
            {
                this.mRelayOutTheControls = value;
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }

        protected void SetFindImage()
        {
            btnContextMenu.SmallButtonImageIndex = 10;
        }

        protected void btnContextMenu_Click(object sender, EventArgs e)
        {
            // Point in this control's coordinates at the button's bottom-left, so the menu opens
            // just below the button.
            Point pt = new Point(btnContextMenu.Left, btnContextMenu.Bottom);
            this.contextMenuSearchOperators.Show(this, pt);

            // set focus
            this.txtOperator.Focus();
        }

        protected ToolStripMenuItem GetToolStripMenuItem(string name, string text)
        {
            // Null for an empty name; AddMenuItem never reaches this with one.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            return new System.Windows.Forms.ToolStripMenuItem()
            {
                Name = name,
                Size = new System.Drawing.Size(131, 22),
                Text = text
            };
        }

        private int GetMaximumHeight()
        {
            // Control height follows the taller of the value box and the button.
            return Math.Max(this.txtValue.Height, this.btnContextMenu.Height);
        }

        /// <summary>
        /// The requested height is ignored: with a value box of 20 and a button of 23 the control
        /// is always 25 high, so only position and width can be set from outside.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // set the height base on our uplevel button
            base.SetBoundsCore(x, y, width, GetMaximumHeight() + 2, specified);
        }

        private int GetOperatorWidth()
        {
            return this.mOperatorWidth;
        }

        /// <summary>
        /// Operator box and button keep fixed widths and the rest, minus padding, is split equally
        /// between the attribute and value boxes.
        /// </summary>
        protected void RelayoutControls()
        {
            // if not visble we will want to turn on our flag 
            // for the text box to relayout itself
            if (!this.Visible)
            {
                // While hidden, layout is deferred through the flag, which calls
                // SetPostProcessEvent.
                this.RelayOutTheControls = true;
                return;
            }

            // value
            int buffer = 0;
            // Without visual styles a one-pixel buffer widens the padding and the gap before the
            // button.
            if (!this.RenderWithVisualStyles)
            {
                buffer = 1;
            }

            // set the width of the browse mode
            this.txtOperator.Width = this.GetOperatorWidth();

            // buffer is based on rendering
            int extra = 2 + (buffer * 2);
            AFButton button = this.btnContextMenu;
            if (button.Visible)
            {
                extra += 1 + buffer;
            }

            // With width 300, button 23, operator 40, visual styles on and the button visible,
            // extra is 3 and segment is 117: attribute 0 to 117, operator 118 to 158, button 158
            // to 181, value 182 to 299.
            int segment = Math.Max(
                0, (this.ClientSize.Width - this.btnContextMenu.Width - this.txtOperator.Width - extra) / 2);

            // variable height
            int height = this.GetMaximumHeight();

            // add in name attribute
            this.txtAttribute.Top = 0;
            this.txtAttribute.Left = 0;
            // Max with zero keeps widths non-negative when the control is narrower than its fixed
            // parts.
            this.txtAttribute.Width = Math.Max(0, segment);

            // set the operator 
            this.txtOperator.Left = this.txtAttribute.Right + 1;

            // set the button top and left
            this.btnContextMenu.Left = this.txtOperator.Right + buffer;
            this.txtValue.Left = this.btnContextMenu.Right + 1;
            this.txtValue.Width = Math.Max(0, segment);

            ////////////////////// set the top for the button and value ///////////
            // button always left, top
            this.btnContextMenu.Top = 0;
            button.Top = 0;
            // The three boxes are centered against the button, then the value box takes the
            // operator box's top so both line up.
            DrawingHelper.CenterInVertical(txtAttribute, this.btnContextMenu);
            DrawingHelper.CenterInVertical(this.txtOperator, this.btnContextMenu);
            DrawingHelper.CenterInVertical(this.txtValue, button);

            // now set the top of the operator
            this.txtValue.Top = this.txtOperator.Top;

            // set the height and width
            this.Height = height + 2;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // Every resize lays the controls out again, or defers it while hidden.
            this.RelayoutControls();
        }

        protected override void ExecutePostProcessEvent()
        {
            // Each flag is cleared before its work, so a RelayoutControls that finds the control
            // still hidden can set the flag again and defer once more.
            base.ExecutePostProcessEvent();

            if (this.BuildAutoSource)
            {
                this.BuildAutoSource = false;
                this.BuildAutoCompleteSource();
            }

            if (this.RelayOutTheControls)
            {
                this.RelayOutTheControls = false;
                this.RelayoutControls();
            }
        }
        #endregion

        #region Fields

        private bool mBuildAutoSource = false;
        /// <summary>
        /// True calls SetPostProcessEvent; ExecutePostProcessEvent clears it and calls
        /// BuildAutoCompleteSource.
        /// </summary>
        protected bool BuildAutoSource
        {
            get
            {
                return this.mBuildAutoSource;
            }

            set
            {
                this.mBuildAutoSource = value;
                if (value)
                {
                    SetPostProcessEvent();
                }
            }
        }

        private bool mUsePIPointOperations = false;

        private List<string> mAutoCompletionList = null;

        /// <summary>
        /// Cached auto-complete list; in PI point mode it is built once and reused while non-null.
        /// </summary>
        private StringList mAutoList = null;

        private const char kCharacterSpace = ' ';

        private bool mRelayOutTheControls = false;
        private int mOperatorWidth = 0;

        /// <summary>
        /// Builds the set once and returns early on later calls; the HashSet uses the default
        /// case-sensitive comparer.
        /// </summary>
        private static void BuildExcludedAttributesList()
        {
            if (mExcludedAttributes != null)
            {
                return;
            }

            mExcludedAttributes = new HashSet<string>();
            mExcludedAttributes.Add("tag");
            mExcludedAttributes.Add("ptclassname");
            mExcludedAttributes.Add("pointtype");
            mExcludedAttributes.Add("pointsource");
            mExcludedAttributes.Add("engunits");
            mExcludedAttributes.Add("descriptor");
        }

        // holds the list of pi servers we need to search against
        private System.Collections.Generic.List<OSIsoft.AF.PI.PIServer> mServers = null;
        /// <summary>
        /// Passed to PIServerHelper when the PI point list is built; changing it later has no
        /// effect while mAutoList stays non-null.
        /// </summary>
        internal System.Collections.Generic.List<OSIsoft.AF.PI.PIServer> Servers
        {
            get
            {
                return mServers;
            }

            set
            {
                mServers = value;
            }
        }

        /// <summary>
        /// Three cases: an explicit list is copied into a new StringList each call with Suggest
        /// mode; PI point mode builds the list from the servers only when none is cached; otherwise
        /// the attribute box's custom source is cleared.
        /// </summary>
        protected void BuildAutoCompleteSource()
        {
            if (mAutoCompletionList != null)
            {
                // mAutoList is replaced here and left set, so a later switch to PI point mode
                // reuses this list instead of fetching attributes.
                mAutoList = new StringList();
                foreach (string s in mAutoCompletionList)
                {
                    mAutoList.Add(s);
                }

                // handle it
                this.txtAttribute.AutoCompleteMode = AutoCompleteMode.Suggest;
                this.txtAttribute.SetAutoCompleteList(mAutoList);
                return;
            }

            if (this.UsePIPointOperations)
            {
                if (mAutoList == null)
                {
                    // fill out the auto list
                    mAutoList = new StringList();
                    // The exclusion set must exist before it is passed to the helper below.
                    BuildExcludedAttributesList();

                    ComboResourceCollection coll = 
                        PIServerHelper.GetComboResourcesForPICommonPointAttributes(
                        mServers, mExcludedAttributes);

                    // With a null or empty collection the list stays empty but non-null, so it is
                    // not rebuilt on later calls.
                    if (coll != null && coll.Count > 0)
                    {
                        // build the autolist
                        foreach (ComboResourceItem item in coll)
                        {
                            mAutoList.Add(item.ToString());
                        }
                    }
                }

                // add it and don't build it twice
                if (this.mAutoList != null)
                {
                    // handle it
                    this.txtAttribute.SetAutoCompleteList(mAutoList);
                }
            }
            else
            {
                // reset everything
                this.txtAttribute.AutoCompleteCustomSource = null;
            }
        }
        /// <summary>
        /// Setting null makes the next BuildAutoCompleteSource in PI point mode fetch the
        /// attributes again.
        /// </summary>
        protected StringList AutoList
        {
            get
            {
                return mAutoList;
            }
            set
            {
                mAutoList = value;
            }
        }

        /// <summary>
        /// Null until the first text change; SearchString maps null to an empty string.
        /// </summary>
        string mSearchString = null;
        int mSelectionLength = 0;
        int mSelectionStart = 0;
        /// <summary>
        /// A value set here is overwritten by the next edit to any of the three boxes.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public string SearchString
        {
            get
            {
                if (mSearchString == null)
                {
                    return string.Empty;
                }
                return mSearchString;
            }
            set
            {
                mSearchString = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public int SelectionLength
        {
            get
            {
                return mSelectionLength;
            }
            set
            {
                mSelectionLength = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public int SelectionStart
        {
            get
            {
                return mSelectionStart;
            }
            set
            {
                mSelectionStart = value;
            }
        }
        #endregion
    }
}
