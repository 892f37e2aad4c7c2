/*
 * Edits an AF value query as an operator button beside a value text box. Clicking the button drops
 * a context menu of search operators built from the AFSearchOperator resource list; picking one
 * writes its display text and operator to the button and raises TextChanged. EditedObject reads
 * the operator back from the button text through a static operator map shared by all instances,
 * and pairs it with the text box value. EditedObjectString converts to and from
 * operator-plus-value text. RebuildContextMenu narrows the menu to given display names. Layout is
 * deferred: size changes set a flag that schedules a post-process pass, which then fits the text
 * box beside the button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.UI
{
    /// <summary>Control to edit an AF value query </summary>
    public class AFValueQueryControl : AFBaseEditControl
    {
        /// <summary>
        /// Used as the value when the text box is empty, both in DefaultValueQuery and in
        /// ValueQuery, so a blank box yields "*" rather than an empty string.
        /// </summary>
        private const string ksAll = "*";

        #region Construction

        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The button's Text holds the operator's display text and its Tag the AFSearchOperator;
        /// GetSearchOperator reads the Text, not the Tag, so every writer sets both together.
        /// </summary>
        private AFButton btnComparer;
        private ContextMenuStrip contextMenuSearchOptions;
        /// <summary>
        /// Holds one item per offered operator with the operator in Tag; GetSearchOperatorText
        /// searches it, so an operator without an item gets empty button text.
        /// </summary>
        private ContextMenuStrip contextMenuOperators;
        private AFTextBoxCtrl txtValue;

        ///  <summary>Constructor</summary>
        public AFValueQueryControl() : base()
        {
            // Must run first, because BuildContextMenu fills contextMenuOperators and sizes
            // btnComparer, which are created here.
            InitializeComponent();

            // Create the context menu
            BuildContextMenu(true);

            // Show the operator menu when the comparer button is clicked
            btnComparer.Click += new System.EventHandler(btnComparer_Click);
            // Edits in the value box are passed on through OnTextChanged so subscribers of this
            // control hear about them.
            txtValue.TextChanged += TextValue_TextChanged;
        }

        private void TextValue_TextChanged(object sender, EventArgs e)
        {
            OnTextChanged(e);
        }

        /// <summary>Comparer button click event. </summary>
        private void btnComparer_Click(object sender, EventArgs e)
        {
            // Compute the coordinates of the lower left side of the button. 
            Point lowerLeft = new Point(btnComparer.Left, btnComparer.Bottom);

            // Convert the relative coordinates of the button to coordinates
            // relative to the screen. 
            Point screenLocation = PointToScreen(lowerLeft);

            // Show the context menu at the coordinates of the control.
            contextMenuOperators.Show(screenLocation);
        }

        #endregion

        /// <summary>Gets the default value query</summary>
        /// <value>The default query</value>
        static internal AFValueQuery DefaultValueQuery
        {
            get { return new AFValueQuery(AFSearchOperator.Equal, ksAll); }
        }

        #region Properties

        /// <inheritdoc />
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object EditedObject
        {
            /// <summary>Returns the AF value query from the operator button and the value text box.</summary>
            get { return ValueQuery(GetSearchOperator()); }
            /// <summary>Changing this property will change the control.</summary>
            set
            {
                // While DoNotAllowChanges is true, assignments are ignored and the button and text
                // box keep their state.
                if (DoNotAllowChanges == true) return;
                // A value that is not an AFValueQuery, including null, is ignored without error.
                if (value is AFValueQuery)
                {
                    AFValueQuery avq = (AFValueQuery)value;
                    AFSearchOperator nVOp = avq.Operator;

                    // A query whose ToString is empty is shown with the default Equal operator
                    // instead of its own.
                    if (string.IsNullOrEmpty(avq.ToString()))
                    {
                        nVOp = DefaultSearchOperator;
                    }

                    // Set the operator button.
                    btnComparer.Text = GetSearchOperatorText(nVOp);
                    // If nVOp has no menu item, the Text set above is empty and GetSearchOperator
                    // later returns Equal whatever this Tag holds.
                    btnComparer.Tag = nVOp;
                    // Set the value text box.
                    txtValue.Text = avq.ValueString;
                }
            }
        }

        /// <inheritdoc />
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string EditedObjectString
        {
            // Gives the operator's string from the shared map followed by ValueString, the same
            // form the setter parses back through GetValueQuery.
            get { return GetValueQuery((AFValueQuery)EditedObject); }
            set
            {
                if (DoNotAllowChanges == true) return;
                bool op = false;
                // When no operator is found, GetValueQuery returns new AFValueQuery() with op
                // still false, and that default query is still assigned to EditedObject.
                EditedObject = GetValueQuery(value, ref op);
            }
        }
        #endregion

        /// <summary>Parses the parameters and returns the corresponding AF value query</summary>
        /// <returns>The AF value query.</returns>
        public AFValueQuery ValueQuery(AFSearchOperator searchOperator)
        {
            // The operator comes from the caller; only the value comes from the text box.
            // Whitespace-only text is not empty here, so it is used as the value unchanged.
            if (!string.IsNullOrEmpty(txtValue.Text))
                return new AFValueQuery(searchOperator, txtValue.Text);
            else
                return new AFValueQuery(searchOperator, ksAll);
        }

        /// <summary>
        /// Given the AF value query, return the corresponding string
        /// </summary>
        /// <param name="query">to return</param>
        /// <returns>value query string</returns>
        internal static string GetValueQuery(AFValueQuery query)
        {
            // GetOperators returns the lazily built static map shared by all instances.
            SearchOperatorMapCollection operators = GetOperators();
            return String.Format("{0}{1}", operators.FindOperatorString(query.Operator), query.ValueString);
        }

        /// <summary>
        /// Parses operator-then-value or value-then-operator text; validOperator tells whether any
        /// operator matched. Maps are tried in the collection's order and the first one that leaves
        /// a non-empty remainder wins, so an operator string that is a prefix of a longer one
        /// captures text meant for the longer one if it comes first. Example: trimmed text made of
        /// an operator string followed by " 12" leaves "12" as the value.
        /// </summary>
        internal static AFValueQuery GetValueQuery(string text, ref bool validOperator)
        {
            // Initialize
            validOperator = false;
            AFValueQuery query = new AFValueQuery();
            // Trimming happens only after this check, so whitespace-only text reaches the loop,
            // leaves nothing to match, and also returns the default query.
            if (string.IsNullOrEmpty(text)) return query;
            text = text.Trim();

            // Find the matching operator
            SearchOperatorMapCollection operators = GetOperators();
            foreach (SearchOperatorMap m in operators)
            {
                if (m == null)
                    continue;

                // Split the string - the var could be at the beginning of at the end of the string
                string textVar = String.Empty;
                string operatorString = m.OperatorString;
                // The suffix form is tried only when the text does not start with this operator
                // string. Text that is just the operator leaves an empty remainder, so the loop
                // moves on to the next map.
                if (text.StartsWith(operatorString))
                    textVar = text.Substring(operatorString.Length).Trim();
                else if (text.EndsWith(operatorString))
                    textVar = text.Substring(0, text.Length - operatorString.Length).Trim();

                // Remove the "[ ]" characters at the front and end of the string
                if (!string.IsNullOrEmpty(textVar))
                {
                    // Only a matching pair of markers at both ends is removed, one character from
                    // each end; a value with a marker on one side keeps it.
                    if ((textVar.StartsWith(AFCommandAction.ActionStart) && textVar.EndsWith(AFCommandAction.ActionEnd)) ||
                        (textVar.StartsWith(AFCommandAction.AlternativeActionStart) && textVar.EndsWith(AFCommandAction.AlternativeActionEnd)))
                    {
                        textVar = textVar.Substring(1, textVar.Length - 2);
                    }

                    // validOperator is set only here, together with the query, and break keeps the
                    // first match.
                    query = new AFValueQuery(m.SearchOperator, textVar);
                    validOperator = true;
                    break;
                }
            }
            return query;
        }

        /// <summary>Returns the selected AFSearchOperator</summary>
        /// <remarks>First converts the toolbarButtonOperator.Text into asearch operator and then returns it</remarks>
        /// <returns>selected AFSearchOperator</returns>
        public AFSearchOperator GetSearchOperator()
        {
            // Empty button text means Equal; otherwise the display text is mapped back to an
            // operator through the shared map.
            if (string.IsNullOrEmpty(btnComparer.Text))
                return DefaultSearchOperator;

            return FindOperator(btnComparer.Text);
        }

        /// <summary>
        /// Commit and validating events of an inner editor are relayed to this control's own
        /// OnCommit and OnValidating.
        /// </summary>
        private void txtDuration_Commit(object sender, CommitEventArgs e)
        {
            OnCommit(e);
        }

        private void txtDuration_Validating(object sender, CancelEventArgs e)
        {
            OnValidating(e);
        }

        /// <summary>
        /// Called when the text of the control changes
        /// </summary>
        /// <param name="e">arguments</param>
        protected override void OnTextChanged(EventArgs e)
        {
            // Raised without any check, so every edit and every operator pick reaches subscribers.
            base.OnTextChanged(e);
        }

        #region OnPaint and Controls

        /// <summary>
        /// Pending-relayout flag: set by OnSizeChanged and by RelayoutControls while hidden,
        /// cleared in ExecutePostProcessEvent.
        /// </summary>
        private bool mRelayOutTheControls;

        /// <summary>Set when the control needs to be relayed out</summary>
        protected bool RelayOutTheControls
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return mRelayOutTheControls; }
            set
            {
                mRelayOutTheControls = value;
                // Setting true asks the base class to schedule ExecutePostProcessEvent, where the
                // layout runs; setting false schedules nothing.
                if (value == true)
                    SetPostProcessEvent();
            }
        }

        /// <summary>Set the height of the control to show correctly</summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // The requested height is replaced by the tallest child: a 23-pixel button beside a
            // 20-pixel text box gives 23, so callers cannot set the control's height.
            height = GetControlHeight();
            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>Relays out the inner controls during a resize or other actions that need it. </summary>
        protected void RelayoutControls()
        {
            // While hidden, the flag is raised again so a later post-process pass retries the
            // layout.
            if (this.Visible == false)
            {
                RelayOutTheControls = true;
                return;
            }

            try
            {
                int iHeight = GetControlHeight();

                Control[] ctrls = new Control[] { this.btnComparer, this.txtValue };

                // After this the button and the text box share one height for vertical centering.
                this.btnComparer.Height = txtValue.Height;

                // The text box takes the rest of the client width less one pixel: a 200-pixel
                // client and a button whose right edge is at 40 give it 159.
                int midWidth = this.ClientSize.Width - btnComparer.Right - 1;
                this.txtValue.Width = midWidth;
                
                DrawingHelper.CenterInVertical(ctrls, this.ClientRectangle);
            }
            catch (Exception) { }
        }

        private int GetControlHeight()
        {
            // Starting from the button's height makes that the floor; the loop then keeps the
            // larger child height.
            int height = this.btnComparer.Height;

            try
            {
                Control[] ctrls = { this.btnComparer, this.txtValue };
                foreach (Control ctrl in ctrls)
                    if ((ctrl != null) && (ctrl.Height > height)) height = ctrl.Height;
            }
            catch (Exception) { }

            return height;
        }

        /// <summary>Resize the controls</summary>
        /// <param name="e">arguments</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Only flagged here; the layout itself runs later in ExecutePostProcessEvent.
            base.OnSizeChanged(e);
            // Set the flag to indicate the control has changed
            RelayOutTheControls = true;
        }

        #endregion

        #region Operator buttons

        /// <summary>Adds a menu item to the supplied ContextMenuStrip</summary>
        /// <param name="name">name</param>
        /// <param name="text">text</param>
        /// <param name="toolTipText">text</param>
        /// <param name="tag">tag</param>
        protected void AddMenuItem(ContextMenuStrip contextMenu, string name, string text, string toolTipText, Object tag)
        {
            // Items without name or text are not added, and a missing tooltip falls back to the
            // display text. Because an empty name is rejected here, GetToolStripMenuItem never
            // returns null to this method.
            if (string.IsNullOrEmpty(name)) return;
            if (string.IsNullOrEmpty(text)) return;
            if (string.IsNullOrEmpty(toolTipText)) toolTipText = text;

            ToolStripMenuItem tsItem = GetToolStripMenuItem(name, text);
            tsItem.ToolTipText = toolTipText;
            // menuItemOperators_Click copies this operator to the button, and
            // GetSearchOperatorText matches on it.
            tsItem.Tag = tag;
            contextMenu.Items.Add(tsItem);

            tsItem.Click += menuItemOperators_Click;
        }

        /// <summary>Cached collection of operators from resource manager</summary>
        private static SearchOperatorMapCollection mOperatorsResourceCollection = null;
        /// <summary>
        /// Both are overwritten on every call to their getters, unlike
        /// mOperatorsResourceCollection, which is built once and then reused.
        /// </summary>
        private static ComboResourceCollection mSearchOperatorsResourcesCollection = null;
        private static ComboResourceCollection mSortedByLengthSearchOperatorsResourcesCollection = null;

        private static SearchOperatorMapCollection GetOperators()
        {
            // The first call builds the map; every later call, from any instance, returns that
            // same object.
            if (mOperatorsResourceCollection != null)
                return mOperatorsResourceCollection;

            // Create the collection
            if (mOperatorsResourceCollection == null)
                mOperatorsResourceCollection = SearchOperatorMapCollection.GetPopulatedMapCollection(true);

            return mOperatorsResourceCollection;
        }

        /// <summary>
        /// Fallback for empty button text and for queries whose ToString is empty, and the operator
        /// BuildContextMenu selects at start.
        /// </summary>
        static internal AFSearchOperator DefaultSearchOperator
        {
            get { return AFSearchOperator.Equal; }
        }

        static internal AFSearchOperator FindOperator(string text)
        {
            if (string.IsNullOrEmpty(text))
                return DefaultSearchOperator;

            return GetOperators().FindSearchOperator(text);
        }

        /// <summary>
        /// Finds the menu item tagged with searchOperator and returns its ToString, which for a
        /// ToolStripItem gives its Text. Returns empty when the menu is empty or no item carries
        /// that operator, as with AbsoluteTime, which is never added.
        /// </summary>
        private string GetSearchOperatorText(AFSearchOperator searchOperator)
        {
            if (contextMenuOperators == null)
                return String.Empty;
            if (contextMenuOperators.Items.Count <= 0)
                return String.Empty;

            // Find the menu item of the operator
            foreach (ToolStripMenuItem tsm in contextMenuOperators.Items)
            {
                if (tsm == null)
                    continue;
                if (!(tsm.Tag is AFSearchOperator))
                    continue;
                AFSearchOperator newVop = (AFSearchOperator)tsm.Tag;
                if (searchOperator != newVop)
                    continue;

                return (tsm.ToString());
            }

            return String.Empty;
        }

        private static ComboResourceCollection GetSearchOperatorsResourcesCollection()
        {
            // Fetched anew on each call; the field's earlier value is never reused.
            mSearchOperatorsResourcesCollection = DrawingHelper.GetEnumList(typeof(AFSearchOperator), false, true);
            return mSearchOperatorsResourcesCollection;
        }

        /// <summary>
        /// Orders items by display-text length, longest first: comparing every pair and swapping
        /// when the item at x is longer than the one at y sorts descending, e.g. lengths 3,1,2 end
        /// as 3,2,1. Null or empty input is returned as given.
        /// </summary>
        private static ComboResourceCollection SortByLength(ComboResourceCollection inList)
        {
            if ((inList == null) || (inList.Count <= 0)) return inList;

            ComboResourceCollection outList = new ComboResourceCollection(inList);
            for (int x = 0; x < outList.Count; x++)
            {
                for (int y = 0; y < outList.Count; y++)
                {
                    if (outList[x].ToString().Length > outList[y].ToString().Length)
                    {
                        ComboResourceItem temp = outList[x];
                        outList[x] = outList[y];
                        outList[y] = temp;
                    }
                }
            }

            return outList;
        }

        private static ComboResourceCollection GetSortedByLengthSearchOperatorsResourcesCollection()
        {
            mSortedByLengthSearchOperatorsResourcesCollection = SortByLength(GetSearchOperatorsResourcesCollection());
            return mSortedByLengthSearchOperatorsResourcesCollection;
        }

        /// <summary>Builds the Context menu</summary>
        protected void BuildContextMenu(bool checkSize = true)
        {
            // Get the operators
            ComboResourceCollection operators = GetSearchOperatorsResourcesCollection();
            // Without an operator list the menu stays empty and the button keeps its designer text
            // and Tag.
            if (operators == null) return;

            // Create a menu item for each operator
            string firstOperatorText = string.Empty;
            foreach (ComboResourceItem ri in operators)
            {
                AFSearchOperator newOp = (AFSearchOperator)ri.Tag;
                // The button's initial text comes from the Equal entry found during the scan, not
                // from the first item in the list.
                if (newOp == DefaultSearchOperator)
                    firstOperatorText = ri.ToString();

                if (newOp == AFSearchOperator.AbsoluteTime) continue;

                AddMenuItem(contextMenuOperators, newOp.ToString(), ri.ToString(), ri.FullName, newOp);
            }

            // Set the first value
            this.btnComparer.AccessibleDescription = AF.UI.Properties.NonTranslatable.AC_DurationOperators;
            this.btnComparer.Text = firstOperatorText;
            // RebuildContextMenu passes false so a rebuild keeps the button's current size.
            if (checkSize)
                this.btnComparer.Size = this.btnComparer.PreferredSize;
            this.btnComparer.Tag = DefaultSearchOperator;
        }

        /// <summary>
        /// Boxed AFSearchOperator of the latest menu pick, or null before any pick; set only in
        /// menuItemOperators_Click.
        /// </summary>
        private object lastSearchOperator = null;

        /// <summary>Rebuilds the Context menu with only the allowed operators</summary>
        public void RebuildContextMenu(string[] allowedEntries)
        {
            // allowedEntries are compared with the operators' display texts, not enum names.
            // selectOp stays None unless the last picked operator is among the allowed ones.
            AFSearchOperator selectOp = AFSearchOperator.None;

            if (allowedEntries == null || allowedEntries.Length == 0)
            {
                // A null or empty list restores the full menu only when at most two items are
                // present; with more, nothing changes and no event is raised.
                if (contextMenuOperators.Items.Count > 2)
                    return;

                contextMenuOperators.Items.Clear();

                // Resets the button to Equal through BuildContextMenu, leaving the text box and
                // lastSearchOperator as they are.
                BuildContextMenu(false);

                OnTextChanged(EventArgs.Empty);

                return;
            }

            ComboResourceCollection operators = GetSearchOperatorsResourcesCollection();
            // When the operator list is null the old items stay, but the selection below is still
            // applied.
            if (operators != null)
            {
                contextMenuOperators.Items.Clear();
                foreach (ComboResourceItem ri in operators)
                {
                    if (!allowedEntries.Contains(ri.ToString()))
                        continue;

                    AFSearchOperator newOp = (AFSearchOperator)ri.Tag;
                    if (lastSearchOperator != null && newOp == (AFSearchOperator)lastSearchOperator)
                        selectOp = newOp;

                    if (newOp == AFSearchOperator.AbsoluteTime) continue;

                    AddMenuItem(contextMenuOperators, newOp.ToString(), ri.ToString(), ri.FullName, newOp);
                }
            }

            // Set the selected value
            this.btnComparer.Text = GetSearchOperatorText(selectOp);
            this.btnComparer.Tag = selectOp;
            // Goes through the EditedObject setter, so it is skipped when DoNotAllowChanges is
            // true. When selectOp has no menu item the button text ends empty, and
            // GetSearchOperator then returns Equal.
            EditedObject = new AFValueQuery(selectOp, txtValue.Text);

            OnTextChanged(EventArgs.Empty);
        }

        /// <summary>Event handler for initial operator menu items</summary>
        private void menuItemOperators_Click(object sender, EventArgs e)
        {
            // Set the toolBarOperator button text to the menuItem text
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            if (menuItem != null)
            {
                try
                {
                    this.btnComparer.Text = menuItem.Text;
                    this.btnComparer.Tag = menuItem.Tag;
                    // Kept so a later RebuildContextMenu can reselect this operator when it is
                    // still allowed.
                    lastSearchOperator = menuItem.Tag;
                    this.txtValue.Focus();

                    // Raised after each pick so subscribers can read EditedObject with the new
                    // operator; any exception in this block, subscribers' included, is caught
                    // below.
                    OnTextChanged(EventArgs.Empty);
                }
                catch (Exception) { }
            }
        }

        /// <summary>Clones the Context Menu Type</summary>
        protected ToolStripMenuItem GetToolStripMenuItem(string name, string text)
        {
            if (string.IsNullOrEmpty(name)) return null;

            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = name;
            item.Size = new System.Drawing.Size(131, 22);
            item.Text = text;
            return item;
        }

        #endregion

        #region Post process

        /// <summary>Executes post process events after this class has a chance to repaint </summary>
        /// <summary>Performed after exiting from this thread so the screen image is updated </summary>
        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();
            try
            {
                // Relay out the controls
                if (RelayOutTheControls == true)
                {
                    // Cleared before the relayout, so if RelayoutControls finds the control hidden
                    // and raises the flag again, that request survives for a later pass.
                    RelayOutTheControls = false;
                    RelayoutControls();
                }
            }
            catch (Exception) { }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>Clean up any resources being used.</summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns both context menus, so they are disposed with it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFValueQueryControl));
            this.btnComparer = new OSIsoft.AF.UI.AFButton();
            this.contextMenuSearchOptions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuOperators = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.txtValue = new AFTextBoxCtrl();
            this.SuspendLayout();
            // 
            // btnComparer
            // 
            resources.ApplyResources(this.btnComparer, "btnComparer");
            this.btnComparer.Name = "btnComparer";
            this.btnComparer.Tag = "";
            this.btnComparer.UseVisualStyleBackColor = true;
            // 
            // contextMenuSearchOptions
            // 
            this.contextMenuSearchOptions.Name = "contextMenuSearchOptions";
            this.contextMenuSearchOptions.ShowImageMargin = false;
            resources.ApplyResources(this.contextMenuSearchOptions, "contextMenuSearchOptions");
            // 
            // contextMenuOperators
            // 
            this.contextMenuOperators.Name = "contextMenuOperators";
            resources.ApplyResources(this.contextMenuOperators, "contextMenuOperators");
            // 
            // txtValue
            // 
            resources.ApplyResources(this.txtValue, "txtValue");
            this.txtValue.Name = "txtValue";
            // 
            // AFValueQueryControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.btnComparer);
            this.Name = "AFValueQueryControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
