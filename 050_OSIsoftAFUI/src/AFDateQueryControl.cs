using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.Properties;


namespace OSIsoft.AF.UI
{
    /// <summary>Control to manage an instance of the AF date query, <see cref="AFDateQuery"/>.</summary>
    /// <seealso cref="OSIsoft.AF.UI.AFQueryControl" />
    public class AFDateQueryControl : AFBaseEditControl
    {
        #region Construction

        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;
        private AFButton btnComparer;
        private ContextMenuStrip contextMenuSearchOptions;
        private ContextMenuStrip contextMenuOperators;
        private AFDateTimePickerCtrl datePicker;

        ///  <summary>Constructor</summary>
        public AFDateQueryControl() : base()
        {
            InitializeComponent();

            // Create the context menu
            BuildContextMenu();

            // Show the operator menu when the comparer button is clicked
            btnComparer.Click += new System.EventHandler(btnComparer_Click);

            datePicker.ShowTimesHelpContext = true;
            datePicker.AllowTextChangedEventOnTextChange = true;
            datePicker.TextChanged += DatePicker_TextChanged;
        }

        private void DatePicker_TextChanged(object sender, EventArgs e)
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

        /// <summary>Gets the default date query</summary>
        /// <value>The default query</value>
        static internal AFDateQuery DefaultDateQuery
        {
            get { return new AFDateQuery(AFSearchOperator.Equal, "*"); }
        }

        /// <summary>Gets the default query start</summary>
        /// <value>The default query start.</value>
        static internal AFDateQuery DefaultDateQueryStart
        {
            // Relative to now: thirty days back with the equal operator.
            get { return new AFDateQuery(AFSearchOperator.Equal, "*-30d"); }
        }

        /// <summary>Gets the default query end</summary>
        /// <value>The default query end</value>
        static internal AFDateQuery DefaultDateQueryEnd
        {
            // Relative to now: one day ahead with the less-or-equal operator.
            get { return new AFDateQuery(AFSearchOperator.LessOrEqual, "*+1d"); }
        }

        #region Properties

        /// <inheritdoc />
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object EditedObject
        {
            /// <summary>Returns the AF date query from the operator button and the date picker.</summary>
            get { return DateQuery(GetSearchOperator()); }
            /// <summary>Changing this property will change the control.</summary>
            set
            {
                if (DoNotAllowChanges == true) return;
                if (value is AFDateQuery)
                {
                    AFDateQuery adq = (AFDateQuery)value;
                    AFSearchOperator nOp = adq.Operator;

                    // An unset date, equal to the minimum time value, falls back to the default
                    // operator.
                    if (adq.Date.Equals(AFTime.MinValue))
                    {
                        nOp = DefaultSearchOperator;
                    }

                    btnComparer.Text = GetSearchOperatorText(nOp);
                    btnComparer.Tag = nOp;
                    // The date text is written to the picker unchecked; validity is judged only
                    // when it is read back.
                    datePicker.Text = adq.DateString;

                }
            }
        }

        /// <inheritdoc />
        [Browsable(false)]
        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string EditedObjectString
        {
            get { return GetDateQuery((AFDateQuery)EditedObject); }
            set
            {
                if (DoNotAllowChanges == true) return;
                bool op = false;
                EditedObject = GetDateQuery(value, ref op);
            }
        }

        /// <summary>Returns true if the date contains a valid AFDateTime value.</summary>
        /// <value>True of False</value>
        [DefaultValue(false)]
        [Browsable(false)]
        [Bindable(false)]
        public bool ValidDateTime
        {
            get
            {
                bool validDate = false;
                // Empty text counts as valid here, since GetDate returns early with the flag still
                // set.
                GetDate(datePicker.Text, out validDate);
                return validDate;
            }
        }
        #endregion

        /// <summary>Parses the parameters and returns the corresponding AF date query</summary>
        /// <returns>The AF date query.</returns>
        public AFDateQuery DateQuery(AFSearchOperator searchOperator)
        {
            // Unparsable picker text yields an empty query and the selected operator is dropped.
            if (!datePicker.TextIsValidTime)
                return new AFDateQuery();

            return new AFDateQuery(searchOperator, datePicker.Text);
        }

        /// <summary>Given the date string, return the AF date.</summary>
        /// <param name="text">date to get</param>
        /// <param name="validDate">whether it's valid</param>
        /// <returns>AFTime</returns>
        internal static AFTime GetDate(string text, out bool validDate)
        {
            // Starts as true so that empty text is reported as valid.
            validDate = true;
            DateTime dt = new DateTime();
            // Empty input returns the default DateTime converted to AFTime rather than failing.
            if (string.IsNullOrEmpty(text)) return (AFTime)dt;

            AFTime afTime = new AFTime();
            // AF time syntax is tried first so relative forms such as "*-30d" are accepted;
            // DateTime parsing only runs as a fallback.
            if (AFTime.TryParse(text, out afTime))
            {
                validDate = true;
            }
            else if (DateTime.TryParse(text, out dt))
            {
                afTime = new AFTime(dt);
            }
            else
            {
                // On failure the default AFTime is still returned, so callers must check
                // validDate.
                validDate = false;
            }
            return afTime;
        }

        /// <summary>
        /// Given the AF date query, return the corresponding string
        /// </summary>
        /// <param name="query">to return</param>
        /// <returns>date query string</returns>
        internal static string GetDateQuery(AFDateQuery query)
        {
            SearchOperatorMapCollection operators = GetOperators();
            return String.Format("{0}{1}", operators.FindOperatorString(query.Operator), query.DateString);
        }

        internal static AFDateQuery GetDateQuery(string text, ref bool validOperator)
        {
            // Initialize
            validOperator = false;
            AFDateQuery query = new AFDateQuery();
            if (string.IsNullOrEmpty(text)) return query;
            text = text.Trim();

            // Find the matching operator
            SearchOperatorMapCollection operators = GetOperators();
            foreach (SearchOperatorMap m in operators)
            {
                if (m == null)
                    continue;

                // Split the string - the var could be at the beginning of at the end of the string
                string textDate = String.Empty;
                string operatorString = m.OperatorString;
                // Operators are tried in collection order and the first one leaving a non-empty
                // remainder wins, as in the value control.
                if (text.StartsWith(operatorString))
                    textDate = text.Substring(operatorString.Length).Trim();
                else if (text.EndsWith(operatorString))
                    textDate = text.Substring(0, text.Length - operatorString.Length).Trim();

                // Remove the "[ ]" characters at the front and end of the string
                if (!string.IsNullOrEmpty(textDate))
                {
                    if ((textDate.StartsWith(AFCommandAction.ActionStart) && textDate.EndsWith(AFCommandAction.ActionEnd)) ||
                        (textDate.StartsWith(AFCommandAction.AlternativeActionStart) && textDate.EndsWith(AFCommandAction.AlternativeActionEnd)))
                    {
                        textDate = textDate.Substring(1, textDate.Length - 2);
                    }

                    // Validate date - if false then exception
                    bool dateValid = false;
                    // Unlike the value control, a matched operator with a bad date throws instead
                    // of returning an unset query; callers of the string setter must be ready for
                    // the exception.
                    GetDate(textDate, out dateValid);
                    if (!dateValid)
                        throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ERR_InvalidDateValue, textDate));

                    query = new AFDateQuery(m.SearchOperator, textDate);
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
            if (string.IsNullOrEmpty(btnComparer.Text))
                return DefaultSearchOperator;

            return FindOperator(btnComparer.Text);
        }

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
            // Change notifications are held back while the picker text is not a valid date, so
            // listeners only see parsable values.
            if (ValidDateTime)
                base.OnTextChanged(e);
        }

        #region OnPaint and Controls

        private bool mRelayOutTheControls;

        /// <summary>Set when the control needs to be relayed out</summary>
        protected bool RelayOutTheControls
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return mRelayOutTheControls; }
            set
            {
                mRelayOutTheControls = value;
                if (value == true)
                    SetPostProcessEvent();
            }
        }

        /// <summary>Set the height of the control to show correctly</summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            height = GetControlHeight();
            base.SetBoundsCore(x, y, width, height, specified);
        }

        /// <summary>Relays out the inner controls during a resize or other actions that need it. </summary>
        protected void RelayoutControls()
        {
            if (this.Visible == false)
            {
                RelayOutTheControls = true;
                return;
            }

            try
            {
                int iHeight = GetControlHeight();

                Control[] ctrls = new Control[] { this.btnComparer, this.datePicker };

                // The button is sized to the picker's button, not to the whole picker.
                this.btnComparer.Height = datePicker.ButtonSize.Height;

                int midWidth = this.ClientSize.Width - btnComparer.Right - 1;
                this.datePicker.Width = midWidth;

                DrawingHelper.CenterInVertical(ctrls, this.ClientRectangle);
            }
            catch (Exception) { }
        }

        private int GetControlHeight()
        {
            int height = this.btnComparer.Height;

            try
            {
                Control[] ctrls = { this.btnComparer, this.datePicker };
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
            if (string.IsNullOrEmpty(name)) return;
            if (string.IsNullOrEmpty(text)) return;
            if (string.IsNullOrEmpty(toolTipText)) toolTipText = text;

            ToolStripMenuItem tsItem = GetToolStripMenuItem(name, text);
            tsItem.ToolTipText = toolTipText;
            tsItem.Tag = tag;
            contextMenu.Items.Add(tsItem);

            tsItem.Click += menuItemOperators_Click;
        }

        /// <summary>Cached collection of operators from resource manager</summary>
        private static SearchOperatorMapCollection mOperatorsResourceCollection = null;
        private static ComboResourceCollection mSearchOperatorsResourcesCollection = null;
        private static ComboResourceCollection mSortedByLengthSearchOperatorsResourcesCollection = null;

        private static SearchOperatorMapCollection GetOperators()
        {
            if (mOperatorsResourceCollection != null)
                return mOperatorsResourceCollection;

            // Create the collection
            if (mOperatorsResourceCollection == null)
                mOperatorsResourceCollection = SearchOperatorMapCollection.GetPopulatedMapCollection(true);

            return mOperatorsResourceCollection;
        }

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
            mSearchOperatorsResourcesCollection = DrawingHelper.GetEnumList(typeof(AFSearchOperator), false, true);
            return mSearchOperatorsResourcesCollection;
        }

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
        protected void BuildContextMenu()
        {
            // Get the operators
            ComboResourceCollection operators = GetSearchOperatorsResourcesCollection();
            if (operators == null) return;

            // Create a menu item for each operator
            string firstOperatorText = string.Empty;
            foreach (ComboResourceItem ri in operators)
            {
                AFSearchOperator newOp = (AFSearchOperator)ri.Tag;
                if (newOp == DefaultSearchOperator)
                    firstOperatorText = ri.ToString();

                if (newOp == AFSearchOperator.AbsoluteTime) continue;
                // The date menu also leaves out Range besides Absolute time.
                if (newOp == AFSearchOperator.Range) continue;

                AddMenuItem(contextMenuOperators, newOp.ToString(), ri.ToString(), ri.FullName, newOp);
            }

            // Set the first value
            this.btnComparer.AccessibleDescription = AF.UI.Properties.NonTranslatable.AC_DurationOperators;
            this.btnComparer.Text = firstOperatorText;
            // Unlike the value control, the button is always resized to fit its caption.
            this.btnComparer.Size = this.btnComparer.PreferredSize;
            this.btnComparer.Tag = DefaultSearchOperator;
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
                    this.datePicker.Focus();
                    
                    // The override already checks validity, so this guard only skips a call that
                    // would do nothing.
                    if (ValidDateTime)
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AFDateQueryControl));
            this.btnComparer = new OSIsoft.AF.UI.AFButton();
            this.contextMenuSearchOptions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuOperators = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.datePicker = new OSIsoft.AF.UI.AFDateTimePickerCtrl();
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
            // datePicker
            // 
            this.datePicker.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.datePicker.ImageIndex = 1;
            resources.ApplyResources(this.datePicker, "datePicker");
            this.datePicker.Name = "datePicker";
            // 
            // AFDateQueryControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.datePicker);
            this.Controls.Add(this.btnComparer);
            this.Name = "AFDateQueryControl";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
