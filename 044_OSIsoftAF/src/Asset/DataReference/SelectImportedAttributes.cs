/*
 * Shows a checkbox list of a PI point class's attributes that an auto-create setting names, so the
 * user can pick which attributes to import. Before the form loads, the caller sets dataReference,
 * strAutoCreate and pipoint, and may call SetFormAttributes. On load, the form font is applied and
 * then the auto-create string is parsed through PIBaseDR.ParseAutoCreate. The result fills the
 * list through LoadAttributes, and after the dialog closes the caller reads CheckedAttributes.
 * Column sizing is deferred: a flag is set and the form is invalidated, and OnPaint then stretches
 * the last column to fill the list's client width.
 */
namespace OSIsoft.AF.Asset.DataReference
{
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Diagnostics;
    using OSIsoft.AF.PI;
    using OSIsoft.AF.UI;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Windows.Forms;

    public class SelectImportedAttributes : AFFormBase
    {
        /// <summary>
        /// With strAutoCreate and pipoint, this must be set before the form loads; a null reference
        /// or an empty auto-create string leaves the list empty.
        /// </summary>
        internal PIBaseDR dataReference;

        internal string strAutoCreate = string.Empty;

        internal PIPoint pipoint;

        private Font mBoldFont;

        private Font mSubItemBoldFont;

        /// <summary>
        /// Keyed by attribute name; lookups use whatever comparer the caller built the dictionary
        /// with, and the reference is kept as given rather than copied.
        /// </summary>
        private Dictionary<string, ValueState> mFormAttributes;

        /// <summary>
        /// Holds the designer font captured in the constructor, so SetTheDialogFont can tell
        /// whether anything has replaced the font since.
        /// </summary>
        private Font mOriginalFont;

        #region Constructor and Destructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public SelectImportedAttributes()
        {
            InitializeComponent();
            mOriginalFont = this.Font;
            OSIsoft.AF.Asset.DataReference.AutoCreate.SetDoubleBuffered(listView, true);
            SetDefaultRegistryKey();
        }

        #endregion

        /// <summary>
        /// Must be called before the form loads to affect the third column, because the list is
        /// filled only in OnLoad.
        /// </summary>
        public void SetFormAttributes(Dictionary<string, ValueState> formAttributes)
        {
            mFormAttributes = formAttributes;
        }

        #region Public methods

        public PIPointClass PointClass
        {
            get
            {
                if (pipoint != null)
                {
                    return pipoint.PointClass;
                }

                return null;
            }
        }

        public PIPointType PointType
        {
            get
            {
                if (pipoint != null)
                {
                    return pipoint.PointType;
                }

                // With no point, Float32 is returned, so callers cannot tell a missing point from
                // a real Float32 point by this value alone.
                return PIPointType.Float32; // make compiler happy
            }
        }

        /// <summary>
        /// Returns null both when the list is empty and when no row is checked; otherwise it
        /// returns a case-insensitive set of the checked row texts. For example, rows "Span" and
        /// "span" would give one entry. This reads the checked state, not the selection.
        /// </summary>
        public HashSet<string> CheckedAttributes
        {
            get
            {
                // User select nothing.
                if (listView.Items.Count <= 0)
                {
                    return null;
                }

                HashSet<string> checkAttributes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (ListViewItem item in listView.Items)
                {
                    if (item != null && item.Checked)
                    {
                        checkAttributes.Add(item.Text);
                    }
                }

                if (checkAttributes == null || checkAttributes.Count <= 0)
                {
                    return null;
                }

                return checkAttributes;
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Does nothing in the designer. The localized dialog font is applied only if the font
        /// still equals the one captured at construction, but PerformAutoScale runs in either case.
        /// </summary>
        protected void SetTheDialogFont()
        {
            if (!DesignMode)
            {
                if (object.Equals(mOriginalFont, Font))
                {
                    AFLocalization.SetDialogFont(this);
                }

                PerformAutoScale();
            }
        }

        /// <summary>
        /// The font is set before base.OnLoad raises the Load event, and the list is filled after
        /// it.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            SetTheDialogFont();

            base.OnLoad(e);

            LoadTheAttributes();
        }

        private void LoadTheAttributes()
        {
            if (dataReference == null || string.IsNullOrEmpty(strAutoCreate))
            {
                return;
            }

            try
            {
                bool autoCreateAllAttributes;
                IDictionary<string, string> dictAttributesWithSubString;
                // The parsed dictionary maps attribute names to the values shown in the second
                // column; the server name comes from pipoint, and any exception from here on is
                // only traced.
                PIBaseDR.ParseAutoCreate(dataReference, strAutoCreate, pipoint.Server.Name, out autoCreateAllAttributes, out dictAttributesWithSubString);

                LoadAttributes(dictAttributesWithSubString, pipoint.PointClass);
            }
            catch (Exception ex)
            {
                AFTrace.TraceError(ex.Message, AFBackwardCompatibility.EmptyArray);
            }
        }

        /// <summary>
        /// Rows follow the order of pointClass.GetAttributes, not the dictionary, so dictionary
        /// names the class lacks are dropped and system-assigned attributes are skipped. The list
        /// is cleared before the early return, so null or empty input leaves it blank. The finally
        /// block pairs EndUpdate with BeginUpdate on every path and requests a column resize.
        /// </summary>
        protected void LoadAttributes(IDictionary<string, string> attributesDictionary, PIPointClass pointClass)
        {
            try
            {
                listView.BeginUpdate();
                listView.Items.Clear();
                if (attributesDictionary == null || attributesDictionary.Count <= 0 || pointClass == null)
                {
                    return;
                }

                // Both bold fonts are created once, from the list's font, and reused on later
                // loads; Dispose releases them.
                if (mBoldFont == null)
                {
                    mBoldFont = new Font(listView.Font, FontStyle.Bold);
                }

                if (mSubItemBoldFont == null)
                {
                    mSubItemBoldFont = new Font(listView.Font, FontStyle.Bold);
                }

                foreach (KeyValuePair<string, object> item in pointClass.GetAttributes())
                {
                    string attrName = item.Key;

                    if (AutoCreate.IsSystemAssignedAttribute(attrName))
                    {
                        continue;
                    }

                    // Each row added here starts checked and bold in its first two columns.
                    if (attributesDictionary.ContainsKey(attrName))
                    {
                        string value = attributesDictionary[attrName];
                        ListViewItem newItem = listView.Items.Add(attrName);
                        newItem.Checked = true;

                        newItem.Font = mBoldFont;

                        ListViewItem.ListViewSubItem listViewSubItem = newItem.SubItems.Add(value);
                        if (listViewSubItem != null)
                        {
                            listViewSubItem.Font = mSubItemBoldFont;
                        }
                        
                        // Turning off UseItemStyleForSubItems lets each column keep its own font;
                        // SubItems[0] is the row text itself. The third column is bold only for a
                        // non-default value, so a form attribute whose ValueState is default shows
                        // in the regular font.
                        if (mFormAttributes != null && mFormAttributes.ContainsKey(attrName))
                        {
                            newItem.UseItemStyleForSubItems = false;
                            newItem.SubItems[0].Font = mSubItemBoldFont;

                            ValueState valueState = mFormAttributes[attrName];
                            if (valueState != null)
                            {
                                listViewSubItem = newItem.SubItems.Add(valueState.Value);
                                if (listViewSubItem != null && !valueState.IsDefault)
                                {
                                    listViewSubItem.Font = mSubItemBoldFont;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                listView.EndUpdate();
                CheckTheColumnSize = true;
            }
        }

        /// <summary>
        /// Selects every row after enabling MultiSelect; selecting does not check rows, so
        /// CheckedAttributes is unaffected. Focus returns to the list even if an error was traced.
        /// </summary>
        private void SelectAll()
        {
            try
            {
                listView.BeginUpdate();
                listView.MultiSelect = true;
                foreach (ListViewItem item in listView.Items)
                {
                    item.Selected = true;
                }
            }
            catch (Exception ex)
            {
                AFTrace.TraceError(ex.Message, AFBackwardCompatibility.EmptyArray);
            }
            finally
            {
                listView.EndUpdate();
                listView.Focus();
            }
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            SelectAll();
        }

        /// <summary>
        /// Only an exact Ctrl+A matches, so Ctrl+Shift+A does not; the key still goes on to the
        /// base handler either way.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            Keys keyValue = Keys.A;
            Keys keyCode = Keys.Control;
            Keys selectAllCommand = keyValue | keyCode;

            if (keyData == selectAllCommand)
            {
                SelectAll();
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Setting this to true only invalidates the form, so several requests before the next
        /// paint lead to a single resize in OnPaint.
        /// </summary>
        protected bool CheckTheColumnSize
        {
            get
            {
                return mCheckTheColumnSize;
            }
            set
            {
                mCheckTheColumnSize = value;

                // The update will be done in OnPaint
                if (value)
                {
                    Invalidate();
                }
            }
        }

        // used to set all the columns width to client ListView width
        private void CheckColumnSize()
        {
            // The current width is the fallback, so if the calculation throws, the column keeps
            // its width. Example: a client width of 500 with columns of 150 and 200 gives 150, and
            // with a vertical scroll bar 17 wide it gives 133; negative results clamp to 0.
            int valueLastColumnWidth = columnHeader3.Width;
            try
            {
                // Note, there's no simple reliable to find the width of listview component, so we need to calculate it via making sure the the first 
                // and second column has enough space for them.
                valueLastColumnWidth = Math.Max(0, listView.ClientSize.Width - columnHeader1.Width - columnHeader2.Width);
                if (listView.VerticalScrollBarPresent())
                {
                    valueLastColumnWidth = Math.Max(0, valueLastColumnWidth - SystemInformation.VerticalScrollBarWidth);
                }
            }
            catch (Exception ex)
            {
                AFTrace.TraceError(ex.Message, AFBackwardCompatibility.EmptyArray);
            }

            // An equal width means no change is needed, so the assignment is skipped.
            if (valueLastColumnWidth == columnHeader3.Width)
            {
                return;
            }

            try
            {
                columnHeader3.Width = valueLastColumnWidth;
            }
            catch (Exception ex)
            {
                AFTrace.TraceError(ex.Message, AFBackwardCompatibility.EmptyArray);
            }
        }

        private bool mCheckTheColumnSize;

        #endregion

        /// <summary>
        /// Any resize of the list requests a recomputation of the last column on the next paint.
        /// </summary>
        private void listView_SizeChanged(object sender, EventArgs e)
        {
            CheckTheColumnSize = true;
        }

        #region Visual-based methods

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // Check cached CheckTheColumnSize, and update if necessary.
            if (CheckTheColumnSize)
            {
                // The flag is cleared before resizing, so one request produces one resize.
                CheckTheColumnSize = false;
                CheckColumnSize();
            }
        }

        #endregion

        #region Visual Designer Code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();

                // The bold fonts are created by LoadAttributes and owned by this form, so they are
                // disposed here with the other components.
                if (mBoldFont != null)
                {
                    mBoldFont.Dispose();
                }

                if (mSubItemBoldFont != null)
                {
                    mSubItemBoldFont.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.Windows.Forms.ColumnHeader.set_Text(System.String)")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.Windows.Forms.Control.set_Text(System.String)")]
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectImportedAttributes));
            this.labelSelectAttributes = new Label();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.btnSelectAll = new Button();
            this.labelSelectAttributes1 = new Label();
            this.listView = new ListViewEx.ListViewEx();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            SuspendLayout();
            // 
            // labelSelectAttributes
            // 
            resources.ApplyResources(this.labelSelectAttributes, "labelSelectAttributes");
            this.labelSelectAttributes.Name = "labelSelectAttributes";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Name = "btnOK";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // btnSelectAll
            // 
            resources.ApplyResources(this.btnSelectAll, "btnSelectAll");
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += new EventHandler(this.btnSelectAll_Click);
            // 
            // labelSelectAttributes1
            // 
            resources.ApplyResources(this.labelSelectAttributes1, "labelSelectAttributes1");
            this.labelSelectAttributes1.Name = "labelSelectAttributes1";
            // 
            // listView
            // 
            resources.ApplyResources(this.listView, "listView");
            this.listView.CheckBoxes = true;
            this.listView.Columns.AddRange(new ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.listView.FullRowSelect = true;
            this.listView.GridLines = true;
            this.listView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.listView.HideSelection = false;
            this.listView.Name = "listView";
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = View.Details;
            this.listView.SizeChanged += new EventHandler(this.listView_SizeChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // SelectImportedAttributes
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.labelSelectAttributes1);
            this.Controls.Add(this.btnSelectAll);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.labelSelectAttributes);
            this.Controls.Add(this.listView);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectImportedAttributes";
            this.ShowIcon = false;
            ResumeLayout(false);
            PerformLayout();
        }

        // the label program description
        private Label labelSelectAttributes;

        // the OK button
        private Button btnOK;

        // the Cancel button
        private Button btnCancel;

        private ListViewEx.ListViewEx listView;
        /// <summary>
        /// Column one holds the attribute name, column two the value from the auto-create string,
        /// and column three the form attribute's value; CheckColumnSize resizes only the third.
        /// </summary>
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private Button btnSelectAll;
        private Label labelSelectAttributes1;

        #endregion
    }
}
