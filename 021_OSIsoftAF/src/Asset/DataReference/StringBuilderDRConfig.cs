/*
 * Provides a modal Windows Forms editor for a StringBuilderDR data reference, whose configuration
 * is an ordered list of string-operation rows capped at kiMaxEquationCount. The ConfigString
 * setter loads the rows from the data reference, and the getter joins the non-empty rows back into
 * one string. That string feeds both the live preview box and, when OK is pressed, the data
 * reference itself, which then runs CheckDataType. Rows can be plain strings or StringOperator
 * objects, so every test of a row goes through ToString, and a row counts as empty when that text
 * is null or empty. Editing happens in an EditControlWithCompletionAid overlaid on a list row,
 * whose help menu inserts literals, attributes, substitution parameters and functions. When an
 * edit ends, the ClearEditControl flag is set, and the idle handler later hides the editor, prunes
 * blank rows and restores focus and selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI;
using OSIsoft.AF.Search;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// StringBuilderDRConfig serves as the custom editor of the Data Reference
    /// </summary>
    internal class StringBuilderDRConfig : Form
    {
        static StringBuilderDRConfig()
        {
        }

        /// <summary>
        /// Shared by every instance and only ever moved from false to true, so the assembly version
        /// check in the constructor runs until one instance finds a version of at least 2.8.5.
        /// OnHelpRequested reads it to choose the help file.
        /// </summary>
        private static bool isAF285SDKOrGreater = false;

        private const string ksElementDelimiter = "\\";
        /// <summary>
        /// Prefixed to an attribute path when the searched attribute sits on the same element as
        /// the context attribute, marking the path as relative to that element.
        /// </summary>
        private const string ksAttributeDelimiter = "|";
        /// <summary>
        /// Upper bound on rows: AdjustStringOperationEmptyRow stops adding the trailing blank row
        /// once the list holds this many items, and StartNewRow and the New button refuse once this
        /// many non-empty rows exist.
        /// </summary>
        private const int kiMaxEquationCount = 14;

        /// <summary>
        /// Set only by the constructor; when true, no row can be edited and
        /// EnableStringOperationButtons keeps every row button disabled.
        /// </summary>
        private bool mbIsReadOnly;
        /// <summary>
        /// Set by the New button when the editor is open on a freshly appended row, so the idle
        /// cleanup selects the last row after editing ends.
        /// </summary>
        private bool mbSelectStringOperationEmptyRow;
        /// <summary>
        /// Tells the idle cleanup to give focus back to the New button instead of the list after an
        /// edit that the New button started.
        /// </summary>
        private bool mbNewStringOperationFocus;
        /// <summary>
        /// Backing store for ClearEditControl; it is raised when an edit is accepted, canceled or
        /// validated and consumed by Application_Idle.
        /// </summary>
        protected bool mbClearEditControl;
        private StringBuilderDR mDataReference;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TextBox txtOutputval;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ImageList imageList1;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnNewStringOperation;
        private System.Windows.Forms.Button btnRemoveAllStringOperations;
        private System.Windows.Forms.Button btnRemoveStringOperation;
        private ListBoxEx.ListBoxEx lstStringOperationSet;
        private System.Windows.Forms.Button MoveUp;
        private System.Windows.Forms.Button MoveDown;
        private System.Windows.Forms.Label labelStrings;
        private System.Windows.Forms.Label labelValue;
        private OSIsoft.AF.UI.EditControlWithCompletionAid editControlWithCompletionAid2;
        /// <summary>
        /// Font captured right after InitializeComponent; SetDialogFont applies the system dialog
        /// font only while the form still uses this one.
        /// </summary>
        private System.Drawing.Font mOriginalFont;

        /// <summary>
        /// Builds the dialog for a data reference. When bReadOnly is true, rows can be viewed but
        /// not changed, and only a Close button stays active.
        /// </summary>
        public StringBuilderDRConfig(StringBuilderDR dataReference, bool bReadOnly)
        {
            // check AF SDK version
            if (!isAF285SDKOrGreater && (AFObject)dataReference != null)
            {
                AssemblyFileVersionAttribute assemblyFileVersion = Attribute.GetCustomAttribute(dataReference.GetType().Assembly, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
                if (assemblyFileVersion != null)
                {
                    isAF285SDKOrGreater = new Version(assemblyFileVersion.Version) >= new Version(2, 8, 5);
                }
            }

            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();
            // Captured before any font change so SetDialogFont can tell whether the designer font
            // is still in place.
            mOriginalFont = this.Font;
            UpdateStringOperationColumnWidth();

            // The data reference must be stored before ConfigString is assigned, because the
            // setter reads mDataReference.PlugIn.Version.
            mDataReference = dataReference;
            ConfigString = mDataReference.ConfigString;

            // Fills the preview box from the configuration just loaded.
            UpdatePreview();

            if (bReadOnly)
            {
                // The flag is set before DisableControls so later calls to
                // EnableStringOperationButtons keep the row buttons off.
                mbIsReadOnly = true;
                DisableControls(Controls);
                btnOK.Visible = false;
                btnOK.Enabled = false;
                // Moves Cancel to the midpoint between the two buttons' left edges; with OK at 200
                // and Cancel at 300 it lands at 250, centring the lone Close button in the vacated
                // space.
                btnCancel.Left = (btnOK.Left + btnCancel.Left) / 2;
                btnCancel.Text = Properties.Resources.BTN_Close;
                AcceptButton = btnCancel;
            }

            // Add sub-menus to help menu
            ContextMenu ctx = this.editControlWithCompletionAid2.HelpMenu;
            // Each helper adds a submenu whose entries pass their text to the given click handler.
            // The format strings wrap literals and substitution parameters in double quotes;
            // attribute names are quoted later by menuAttributes_Click.
            CompletionAidHelper.CreateLiteralsSubMenu(ctx, new EventHandler(menuLiterals_Click), "\"{0}\"");
            CompletionAidHelper.CreateAttributesSubMenu(ctx, new EventHandler(menuAttributes_Click), mDataReference, "{0}");
            CompletionAidHelper.CreateRelatedAttributesSubMenu(ctx, new EventHandler(menuAttributes_Click), new EventHandler(menuSearch_Click), mDataReference, "{0}");
            CompletionAidHelper.CreateSubstitutionParametersSubMenu(ctx, new EventHandler(menuLiterals_Click), mDataReference, "\"{0}\"", true);
            MenuItem functions = ctx.MenuItems.Add(Properties.Resources.MENU_Functions);

            // Only operators whose IsOperatorSupported accepts the plug-in version add entries to
            // the Functions submenu, so the offered functions follow the installed plug-in.
            foreach (IStringOperator psOp in StringOperatorFactory.StringOperators)
            {
                if (psOp.IsOperatorSupported(mDataReference.PlugIn.Version))
                {
                    foreach (string menuValue in psOp.GetMenuValues())
                        CompletionAidHelper.AddSubMenuItem(functions, menuValue, new EventHandler(menuFunctions_Click));
                }
            }

            // An empty configuration still gets one StringOperator row, which is selected and
            // passed to StartEditing with no edit control, so the list never opens with zero rows.
            if (lstStringOperationSet.Items.Count <= 0)
            {
                IStringOperator psOp = new StringOperator();
                lstStringOperationSet.Items.Add(psOp);
                lstStringOperationSet.SetSelected(0, true);
                lstStringOperationSet.StartEditing(null, 0);
                UpdatePreview();
            }

            // The row height is scaled through AFOperations.ScaleInt after the rows are loaded.
            lstStringOperationSet.ItemHeight = AF.UI.AFOperations.ScaleInt(lstStringOperationSet.ItemHeight);
        }

        /// <summary>
        /// Lets the user pick an attribute through a search dialog and puts a quoted path to it
        /// into the selected row, replacing that row's source.
        /// </summary>
        private void menuSearch_Click(object sender, System.EventArgs e)
        {
            AFAttribute attr = CompletionAidHelper.DoAttributeSearch(this, mDataReference);
            if ((AFObject)attr != null)
            {
                AFAttribute contextAttribute = mDataReference.Attribute;
                string value = string.Empty;
                // The path is built relative to the most specific context available. On the same
                // element as the context attribute it becomes the delimiter plus the path relative
                // to that element. Otherwise it is made relative to the context attribute, then to
                // the template, and with neither it is an absolute path.
                if ((AFObject)contextAttribute != null && (AFObject)attr.Element == (AFObject)contextAttribute.Element)
                    value = ksAttributeDelimiter + attr.GetPath((AFObject)contextAttribute.Element);
                else if ((AFObject)contextAttribute != null)
                    value = attr.GetPath(contextAttribute);
                else if ((AFObject)mDataReference.Template != null)
                    value = attr.GetPath(mDataReference.Template);
                else
                    value = attr.GetPath();

                // An empty path leaves the row unchanged; otherwise it is wrapped in single
                // quotes, the same quoting menuAttributes_Click uses.
                if (!string.IsNullOrEmpty(value))
                {
                    value = "'" + value + "'";
                    object item = lstStringOperationSet.SelectedItem;
                    // A plain-string row, or the blank row, is replaced by a new StringOperator so
                    // SetSource can be called on it. Items[SelectedIndex] assumes a row is
                    // selected.
                    if (!(lstStringOperationSet.SelectedItem is IStringOperator))
                    {
                        item = new StringOperator();
                        lstStringOperationSet.Items[lstStringOperationSet.SelectedIndex] = item;
                    }
                    IStringOperator op2 = (IStringOperator)item;
                    op2.SetSource(value);
                    // The editor shows the operator's full text, which includes the new source.
                    editControlWithCompletionAid2.Text = op2.ToString();
                    UpdatePreview();
                }
            }
        }

        /// <summary>
        /// Replaces the selected row with the chosen function, using that row's current text as the
        /// function's first argument when there is one.
        /// </summary>
        private void menuFunctions_Click(object sender, System.EventArgs e)
        {
            IStringOperator op = StringOperatorFactory.GetStringOperatorFromMenuValue(((MenuItem)sender).Text);
            if (op != null)
            {
                object item = lstStringOperationSet.SelectedItem;
                // When the selected row is an operator and the editor holds text, the row's
                // existing expression becomes the function's source, so choosing a function wraps
                // what is already there.
                if (item != null && item is IStringOperator && !string.IsNullOrEmpty(editControlWithCompletionAid2.Text))
                {

                    op.SetSource(item.ToString());
                }
                else
                {
                    // With nothing to wrap, a placeholder matching the function's first parameter
                    // type is inserted: a quoted sample string, or a type word such as Real,
                    // Integer, DateTime or Array. Unknown types fall back to the string
                    // placeholder.
                    switch (op.GetParameterTypes()[0])
                    {
                        case StringOperatorParameterType.String:
                            op.SetSource("\"String\"");
                            break;
                        case StringOperatorParameterType.Float:
                            op.SetSource("Real");
                            break;
                        case StringOperatorParameterType.Integer:
                            op.SetSource("Integer");
                            break;
                        case StringOperatorParameterType.DateTime:
                            op.SetSource("DateTime");
                            break;
                        case StringOperatorParameterType.Array:
                            op.SetSource("Array");
                            break;
                        default:
                            op.SetSource("\"String\"");
                            break;
                    }
                }

                // With no row selected, Items[-1] throws; the exception is discarded so the editor
                // text and the preview are still updated below.
                try
                {
                    lstStringOperationSet.SelectedItem = op;
                    lstStringOperationSet.Items[lstStringOperationSet.SelectedIndex] = op;
                }
                catch(Exception)
                {
                }

                editControlWithCompletionAid2.Text = op.ToString();
                UpdatePreview();
            }
        }

        /// <summary>
        /// Sets the selected row's source to the clicked menu text as it stands; the literal and
        /// substitution-parameter entries already carry their double quotes from the format passed
        /// when the menu was built.
        /// </summary>
        private void menuLiterals_Click(object sender, System.EventArgs e)
        {
            string stringData = ((MenuItem)sender).Text;
            object item = lstStringOperationSet.SelectedItem;
            // Same replacement as menuSearch_Click: a row that is not an operator becomes a new
            // StringOperator before its source is set.
            if (!(lstStringOperationSet.SelectedItem is IStringOperator))
            {
                item = new StringOperator();
                lstStringOperationSet.Items[lstStringOperationSet.SelectedIndex] = item;
            }
            ((IStringOperator)item).SetSource(stringData);
            editControlWithCompletionAid2.Text = item.ToString();
            UpdatePreview();
        }

        /// <summary>
        /// Uses the same steps as menuLiterals_Click, putting the clicked menu text into the
        /// selected row's source.
        /// </summary>
        private void menuSubstitutionParameters_Click(object sender, System.EventArgs e)
        {
            string stringData = ((MenuItem)sender).Text;
            object item = lstStringOperationSet.SelectedItem;
            if (!(lstStringOperationSet.SelectedItem is IStringOperator))
            {
                item = new StringOperator();
                lstStringOperationSet.Items[lstStringOperationSet.SelectedIndex] = item;
            }
            ((IStringOperator)item).SetSource(stringData);
            editControlWithCompletionAid2.Text = item.ToString();
            UpdatePreview();
        }

        /// <summary>
        /// Inserts the clicked attribute name wrapped in single quotes as the selected row's
        /// source. A name that is blank after trimming does nothing.
        /// </summary>
        private void menuAttributes_Click(object sender, System.EventArgs e)
        {
            string attrName = ((MenuItem)sender).Text.Trim();
            if (attrName.Length > 0)
            {
                attrName = "'" + attrName + "'";
                object item = lstStringOperationSet.SelectedItem;
                if (!(lstStringOperationSet.SelectedItem is IStringOperator))
                {
                    item = new StringOperator();
                    lstStringOperationSet.Items[lstStringOperationSet.SelectedIndex] = item;
                }
                ((IStringOperator)item).SetSource(attrName);
                editControlWithCompletionAid2.Text = item.ToString();
                UpdatePreview();
            }
        }

        /// <summary>
        /// Removes every row whose text is empty or only whitespace, then restores the single
        /// trailing blank row.
        /// </summary>
        protected void CheckForEmptyRows()
        {
            if (lstStringOperationSet != null)
            {
                ArrayList arr = new ArrayList();
                for (int i = 0; i < lstStringOperationSet.Items.Count; i++)
                {
                    string value = lstStringOperationSet.Items[i].ToString();
                    if (value == null || value.Trim().Length == 0)
                        arr.Add(i);
                }

                // Indexes are removed from last to first so earlier indexes stay valid; with
                // blanks at 1 and 3, row 3 goes before row 1.
                for (int iC = arr.Count - 1; iC >= 0; iC--)
                    lstStringOperationSet.Items.RemoveAt((int)arr[iC]);

                AdjustStringOperationEmptyRow();
            }
        }

        /// <summary>
        /// Swaps in the system dialog font only when the form still has its designer font, then
        /// rescales the layout to match the new font. Nothing is done in design mode.
        /// </summary>
        protected void SetDialogFont()
        {
            if (!this.DesignMode)
            {
                if (Equals(mOriginalFont, this.Font))
                    AFLocalization.SetDialogFont(this); //set the system font for all dialogs
                this.PerformAutoScale(); //because we have replaced the font, now we need to autoscale
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            // The font must be set before base.OnLoad raises Load, so StringBuilderDRConfig_Load
            // and the layout see the final sizes.
            SetDialogFont();
            base.OnLoad(e);
        }

        /// <summary>
        /// Runs the cleanup deferred by the editor's Accepted, Canceled and Validated handlers.
        /// Those handlers only raise ClearEditControl, so the editor is hidden and the rows are
        /// rearranged once the edit events have finished.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            try
            {
                if (ClearEditControl)
                {
                    // The flag is cleared first so a later idle event does not repeat the cleanup.
                    ClearEditControl = false;
                    editControlWithCompletionAid2.Editing = false;
                    editControlWithCompletionAid2.Visible = false;
                    if (!mbNewStringOperationFocus)
                        lstStringOperationSet.Focus();
                    else
                        btnNewStringOperation.Focus();

                    // Blank rows left by an empty edit are pruned and the trailing blank row is
                    // restored before the buttons are re-enabled.
                    CheckForEmptyRows();
                    mbNewStringOperationFocus = false;
                    EnableStringOperationButtons();
                    // When the selection ended up on the blank row, or the New button asked for
                    // it, the last row is selected.
                    if (GetStringOperationSelected(false) < 0 || mbSelectStringOperationEmptyRow)
                        SelectStringOperation(-1);

                    mbSelectStringOperationEmptyRow = false;
                }
            }
            catch (Exception eTrace)
            {
                // Exceptions are written to the trace output instead of being raised.
                System.Diagnostics.Trace.WriteLine(eTrace.ToString());
            }
        }

        protected bool ClearEditControl
        {
            get { return mbClearEditControl; }
            set { mbClearEditControl = value; }
        }

        /// <summary>
        /// Sets the list's column width to the control width minus the two 3D borders, so one
        /// column fills the visible area; a negative result is clamped to zero.
        /// </summary>
        private void UpdateStringOperationColumnWidth()
        {
            if (lstStringOperationSet != null)
            {
                int width = lstStringOperationSet.Width - (SystemInformation.Border3DSize.Width * 2);
                if (width < 0)
                    width = 0; // Width must be >= 0.
                lstStringOperationSet.ColumnWidth = width;
            }
        }
        /// <summary>
        /// Only the controls directly in the collection passed in are changed; children of nested
        /// containers are not visited. Cancel stays enabled so the dialog can be closed, and text
        /// boxes are made read-only instead of disabled.
        /// </summary>
        public void DisableControls(Control.ControlCollection controls)
        {
            foreach (Control c in controls)
            {
                if (c is ComboBox)
                    ((ComboBox)c).Enabled = false;
                if (c is Button && c != this.btnCancel)
                    ((Button)c).Enabled = false;
                if (c is TextBox)
                    ((TextBox)c).ReadOnly = true;
                if (c is CheckBox)
                    ((CheckBox)c).Enabled = false;
            }
        }
        /// <summary>
        /// Keeps one blank row at the end of the list while it holds fewer than kiMaxEquationCount
        /// items; the blank row is where new input starts.
        /// </summary>
        private void AdjustStringOperationEmptyRow()
        {
            if (lstStringOperationSet != null)
            {
                int iC = lstStringOperationSet.Items.Count;
                if (iC < kiMaxEquationCount)
                {
                    // A blank row is appended only when the list is empty or its last item is
                    // non-empty, so repeated calls never stack several blank rows.
                    if (iC <= 0 || (iC > 0 && !(string.IsNullOrEmpty(lstStringOperationSet.Items[iC - 1].ToString()))))
                    {
                        AddStringOperationString(string.Empty, true);
                    }
                    // A list of one row, usually just the blank row, has that row selected.
                    if (lstStringOperationSet.Items.Count == 1)
                        SelectStringOperation(0);
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing the container releases the image list and the tooltip that
            // InitializeComponent registered in it.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // The help file depends on the SDK version found by the constructor, while the topic
            // name stays the same. The event is marked handled so the default help does not also
            // run.
            if (isAF285SDKOrGreater)
            {
                AFHelp.ShowHelpTopic("AF.chm", "GUID-A8FA993F-9028-4398-8F41-A9839DFD3F29.html");
            }
            else
            {
                AFHelp.ShowHelpTopic("PISystemExplorerUser.chm", "GUID-A8FA993F-9028-4398-8F41-A9839DFD3F29.html");
            }
            if (hevent != null)
                hevent.Handled = true;
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StringBuilderDRConfig));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.txtOutputval = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnNewStringOperation = new System.Windows.Forms.Button();
            this.btnRemoveAllStringOperations = new System.Windows.Forms.Button();
            this.btnRemoveStringOperation = new System.Windows.Forms.Button();
            this.MoveUp = new System.Windows.Forms.Button();
            this.MoveDown = new System.Windows.Forms.Button();
            this.labelStrings = new System.Windows.Forms.Label();
            this.labelValue = new System.Windows.Forms.Label();
            this.lstStringOperationSet = new ListBoxEx.ListBoxEx();
            this.editControlWithCompletionAid2 = new OSIsoft.AF.UI.EditControlWithCompletionAid();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Magenta;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            // 
            // txtOutputval
            // 
            resources.ApplyResources(this.txtOutputval, "txtOutputval");
            this.txtOutputval.Name = "txtOutputval";
            this.txtOutputval.ReadOnly = true;
            // 
            // btnNewStringOperation
            // 
            resources.ApplyResources(this.btnNewStringOperation, "btnNewStringOperation");
            this.btnNewStringOperation.ImageList = this.imageList1;
            this.btnNewStringOperation.Name = "btnNewStringOperation";
            this.toolTip1.SetToolTip(this.btnNewStringOperation, resources.GetString("btnNewStringOperation.ToolTip"));
            this.btnNewStringOperation.Click += new System.EventHandler(this.btnNewStringOperation_Click);
            // 
            // btnRemoveAllStringOperations
            // 
            resources.ApplyResources(this.btnRemoveAllStringOperations, "btnRemoveAllStringOperations");
            this.btnRemoveAllStringOperations.ImageList = this.imageList1;
            this.btnRemoveAllStringOperations.Name = "btnRemoveAllStringOperations";
            this.toolTip1.SetToolTip(this.btnRemoveAllStringOperations, resources.GetString("btnRemoveAllStringOperations.ToolTip"));
            this.btnRemoveAllStringOperations.Click += new System.EventHandler(this.btnRemoveAllStringOperation_Click);
            // 
            // btnRemoveStringOperation
            // 
            resources.ApplyResources(this.btnRemoveStringOperation, "btnRemoveStringOperation");
            this.btnRemoveStringOperation.ImageList = this.imageList1;
            this.btnRemoveStringOperation.Name = "btnRemoveStringOperation";
            this.toolTip1.SetToolTip(this.btnRemoveStringOperation, resources.GetString("btnRemoveStringOperation.ToolTip"));
            this.btnRemoveStringOperation.Click += new System.EventHandler(this.btnRemoveStringOperation_Click);
            // 
            // MoveUp
            // 
            resources.ApplyResources(this.MoveUp, "MoveUp");
            this.MoveUp.ImageList = this.imageList1;
            this.MoveUp.Name = "MoveUp";
            this.toolTip1.SetToolTip(this.MoveUp, resources.GetString("MoveUp.ToolTip"));
            this.MoveUp.Click += new System.EventHandler(this.MoveUp_Click);
            // 
            // MoveDown
            // 
            resources.ApplyResources(this.MoveDown, "MoveDown");
            this.MoveDown.ImageList = this.imageList1;
            this.MoveDown.Name = "MoveDown";
            this.toolTip1.SetToolTip(this.MoveDown, resources.GetString("MoveDown.ToolTip"));
            this.MoveDown.Click += new System.EventHandler(this.MoveDown_Click);
            // 
            // labelStrings
            // 
            resources.ApplyResources(this.labelStrings, "labelStrings");
            this.labelStrings.Name = "labelStrings";
            // 
            // labelValue
            // 
            resources.ApplyResources(this.labelValue, "labelValue");
            this.labelValue.Name = "labelValue";
            // 
            // lstStringOperationSet
            // 
            this.lstStringOperationSet.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            resources.ApplyResources(this.lstStringOperationSet, "lstStringOperationSet");
            this.lstStringOperationSet.Name = "lstStringOperationSet";
            this.lstStringOperationSet.Click += new System.EventHandler(this.lstStringOperationSet_DoubleClick);
            this.lstStringOperationSet.SelectedIndexChanged += new System.EventHandler(this.lstStringOperationSet_SelectedIndexChanged);
            this.lstStringOperationSet.DoubleClick += new System.EventHandler(this.lstStringOperationSet_DoubleClick);
            this.lstStringOperationSet.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstStringOperationSet_KeyDown);
            this.lstStringOperationSet.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lstStringOperationSet_KeyPress);
            this.lstStringOperationSet.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lstStringOperationSet_KeyUp);
            this.lstStringOperationSet.Leave += new System.EventHandler(this.lstStringOperationSet_Leave);
            this.lstStringOperationSet.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lstStringOperationSet_MouseMove);
            // 
            // editControlWithCompletionAid2
            // 
            resources.ApplyResources(this.editControlWithCompletionAid2, "editControlWithCompletionAid2");
            this.editControlWithCompletionAid2.Editing = false;
            this.editControlWithCompletionAid2.Name = "editControlWithCompletionAid2";
            this.editControlWithCompletionAid2.SelectedText = "";
            this.editControlWithCompletionAid2.SelectionLength = 0;
            this.editControlWithCompletionAid2.SelectionStart = 0;
            this.editControlWithCompletionAid2.UseEscapeAsCancel = true;
            this.editControlWithCompletionAid2.UseReturnAsAccept = true;
            this.editControlWithCompletionAid2.Canceled += new OSIsoft.AF.UI.EditControlWithCompletionAid.CancelEventHandler(this.editControlWithCompletionAid2_Canceled);
            this.editControlWithCompletionAid2.Accepted += new OSIsoft.AF.UI.EditControlWithCompletionAid.AcceptedEventHandler(this.editControlWithCompletionAid2_Accepted);
            this.editControlWithCompletionAid2.Validating += new System.ComponentModel.CancelEventHandler(this.editControlWithCompletionAid2_Validating);
            this.editControlWithCompletionAid2.Validated += new System.EventHandler(this.editControlWithCompletionAid2_Validated);
            // 
            // StringBuilderDRConfig
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.labelValue);
            this.Controls.Add(this.labelStrings);
            this.Controls.Add(this.lstStringOperationSet);
            this.Controls.Add(this.MoveDown);
            this.Controls.Add(this.editControlWithCompletionAid2);
            this.Controls.Add(this.MoveUp);
            this.Controls.Add(this.txtOutputval);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnRemoveAllStringOperations);
            this.Controls.Add(this.btnRemoveStringOperation);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnNewStringOperation);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StringBuilderDRConfig";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.StringBuilderDRConfig_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// Refreshes the preview on each key press in the editor; the throttle in UpdatePreview
        /// drops repeats while the configuration is unchanged.
        /// </summary>
        private void editControlWithCompletionAid2_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            UpdatePreview();
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Setting DialogResult to None overrides the OK button's own result, so the dialog
            // stays open and the user can correct the configuration.
            if (GetValuesFromForm() == false)
            {
                // If either validation fails, set DialogResult to
                // DialogResult.None so that the dialog remains open.
                DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Returns the text of each non-empty row in list order; blank rows are left out.
        /// </summary>
        private System.Collections.Generic.List<string> GetStringOperationStrings()
        {
            System.Collections.Generic.List<string> ret = new System.Collections.Generic.List<string>();
            if (lstStringOperationSet != null)
            {
                for (int i = 0; i < lstStringOperationSet.Items.Count; i++)
                {
                    if (!string.IsNullOrEmpty(lstStringOperationSet.Items[i].ToString()))
                        ret.Add(lstStringOperationSet.Items[i].ToString());
                }
            }
            return ret;
        }

        /// <summary>
        /// The configuration string for the string operators in the Configure UI.
        /// </summary>
        private string ConfigString
        {
            // Joins the text of every non-empty row, each followed by a semicolon; rows "A", "",
            // "B" give "A;B;".
            get 
            {
                StringBuilder config = new StringBuilder();
                foreach (var item in lstStringOperationSet.Items)
                {
                    if (!string.IsNullOrEmpty(item.ToString()))
                    {
                        config.Append(item);
                        config.Append(";");
                    }
                }
                return config.ToString();
            }
            set 
            {
                // All rows are replaced by the strings that GetConfigListFromConfigString parses
                // for the plug-in version. The loaded rows are plain strings rather than
                // StringOperator objects.
                lstStringOperationSet.Items.Clear();
                foreach (string str in StringBuilderDR.GetConfigListFromConfigString(value, mDataReference.PlugIn.Version))
                {
                    lstStringOperationSet.Items.Add(str);
                }
            }
        }

        /// <summary>
        /// Writes the current rows into the data reference and runs CheckDataType. Any exception
        /// from either step is shown in a message box and makes the result false.
        /// </summary>
        private bool GetValuesFromForm()
        {
            bool bError = false;

            try
            {
                mDataReference.ConfigString = ConfigString;
                mDataReference.CheckDataType();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, string.Format(Properties.Resources.Culture, Properties.Resources.ERR_UnableToApplyChanges, ex.Message), Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                bError = true;
                return false;
            }
            return !bError;
        }

        private void StringBuilderDRConfig_Load(object sender, EventArgs e)
        {
            // Button states are set here, after the constructor has loaded the rows. The title
            // gets the attribute name appended, for example "Title:(Name)", when there is an
            // attribute.
            btnRemoveStringOperation.Enabled = false;
            EnableStringOperationButtons();
            if ((AFObject)mDataReference != null && (AFObject)mDataReference.Attribute != null)
            {
                this.Text = string.Format(Properties.Resources.Culture, "{0}:({1})", this.Text, mDataReference.Attribute.Name);
            }
        }

        /// <summary>
        /// Sets each row button from the non-empty rows. With rows "A", "B" and a blank row, and
        /// "B" selected: Remove is on, Up is on since 0 &lt; 1, and Down is off because the last
        /// non-empty row is 1. New is on since 2 &lt; 14.
        /// </summary>
        private void EnableStringOperationButtons()
        {
            if (!mbIsReadOnly)
            {
                bool bEnableAll = (0 < GetStringOperationCount());
                btnRemoveAllStringOperations.Enabled = bEnableAll;
                int iSelected = GetStringOperationSelected(false);
                btnRemoveStringOperation.Enabled = (0 <= iSelected);
                MoveUp.Enabled = (0 < iSelected);
                MoveDown.Enabled = (0 <= iSelected && iSelected < GetLastStringOperationRow());
                btnNewStringOperation.Enabled = (GetStringOperationCount() < kiMaxEquationCount);
            }
            else
            {
                btnRemoveAllStringOperations.Enabled = false;
                btnRemoveStringOperation.Enabled = false;
                MoveUp.Enabled = false;
                MoveDown.Enabled = false;
                btnNewStringOperation.Enabled = false;
            }
        }
        /// <summary>
        /// Removes the selected non-empty row and selects the row that takes its place, or the one
        /// before it when the last row was removed. With rows A, B, C and C selected, two rows
        /// remain and B becomes selected.
        /// </summary>
        private void RemoveStringOperation(bool bSetFocusToBtnRemoveStringOperation)
        {
            int i = GetStringOperationSelected(false);
            if (i >= 0)
                lstStringOperationSet.Items.RemoveAt(i);
            // With no selection, i stays -1: nothing is removed and nothing is selected.
            if (lstStringOperationSet.Items.Count <= i)
                i--; // same for the same row index that was removed, or the previous to it
            if (i >= 0)
                SelectStringOperation(i);
            EnableStringOperationButtons();
            if (bSetFocusToBtnRemoveStringOperation)
            {
                if (0 <= GetStringOperationSelected(false))
                    btnRemoveStringOperation.Focus();
            }
            UpdateStringOperationColumnWidth();
            UpdatePreview();
        }

        /// <summary>
        /// Focus passes through the list before reaching the button, then the blank trailing row is
        /// restored after the removal.
        /// </summary>
        private void btnRemoveStringOperation_Click(object sender, System.EventArgs e)
        {
            if (lstStringOperationSet != null)
                lstStringOperationSet.Focus();
            btnRemoveStringOperation.Focus();

            RemoveStringOperation(true);
            AdjustStringOperationEmptyRow();
            UpdatePreview();
        }

        /// <summary>
        /// Clearing leaves an empty list, so AdjustStringOperationEmptyRow adds the single blank
        /// row before the buttons are updated.
        /// </summary>
        private void btnRemoveAllStringOperation_Click(object sender, System.EventArgs e)
        {
            if (lstStringOperationSet != null)
                lstStringOperationSet.Focus();
            btnRemoveAllStringOperations.Focus();
            lstStringOperationSet.Items.Clear();
            AdjustStringOperationEmptyRow();
            EnableStringOperationButtons();
            UpdatePreview();

        }

        /// <summary>
        /// Button states and the preview follow the selection; exceptions from either are
        /// discarded.
        /// </summary>
        private void lstStringOperationSet_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                EnableStringOperationButtons();
                UpdatePreview();

            }
            catch (Exception)
            {
            }
        }

        void AddStringOperationString(string str)
        {
            AddStringOperationString(str, false);
        }

        /// <summary>
        /// Appends the string unless it is empty and bAddEmpty is false; only
        /// AdjustStringOperationEmptyRow passes true, to add the trailing blank row.
        /// </summary>
        void AddStringOperationString(string str, bool bAddEmpty)
        {
            if (lstStringOperationSet != null)
            {
                if (bAddEmpty || !string.IsNullOrEmpty(str))
                    lstStringOperationSet.Items.Add(str);
            }
            UpdateStringOperationColumnWidth();
            UpdatePreview();
        }

        /// <summary>
        /// Returns the count of non-empty rows minus one, which equals the index of the last
        /// non-empty row as long as blank rows sit only at the end. MoveDown, the Delete key and
        /// button enabling use it as the lower bound.
        /// </summary>
        private int GetLastStringOperationRow()
        {
            int iLast = -1; // If the items list is empty, there's no last row
            if (lstStringOperationSet != null)
            {
                for (int i = 0; i < lstStringOperationSet.Items.Count; i++)
                {
                    if (!string.IsNullOrEmpty(lstStringOperationSet.Items[i].ToString()))
                        iLast++;
                }
            }
            return iLast;
        }
        /// <summary>
        /// Returns the selected index, or -1 when nothing is selected or, unless bIncludeEmptyRow
        /// is true, when the selected row is blank.
        /// </summary>
        private int GetStringOperationSelected(bool bIncludeEmptyRow)
        {
            if (lstStringOperationSet != null)
            {
                if (lstStringOperationSet.SelectedIndex >= 0)
                {
                    if ( bIncludeEmptyRow || !string.IsNullOrEmpty(lstStringOperationSet.Items[lstStringOperationSet.SelectedIndex].ToString()) )
                        return lstStringOperationSet.SelectedIndex;
                }
            }
            return -1;
        }

        /// <param name="index">if -1 selects last row</param>
        private void SelectStringOperation(int index)
        {
            if (lstStringOperationSet != null)
            {
                // Index -1 means the last row; with three rows it selects index 2. An empty list
                // or an out-of-range index leaves the selection unchanged.
                if (index < 0)
                    index = lstStringOperationSet.Items.Count - 1;
                if (index >= 0 && index < lstStringOperationSet.Items.Count)
                    lstStringOperationSet.SelectedIndex = index;
            }
        }

        /// <summary>
        /// Swaps the selected non-empty row with the one above and keeps it selected. Rows are
        /// written back as their text, so any StringOperator object in the swapped rows becomes a
        /// plain string.
        /// </summary>
        private void MoveUp_Click(object sender, System.EventArgs e)
        {
            if (lstStringOperationSet != null)
                lstStringOperationSet.Focus();
            MoveUp.Focus();

            int iIndex = GetStringOperationSelected(false);
            if (0 < iIndex)
            {
                string tmp = lstStringOperationSet.Items[iIndex].ToString();
                string tmp1 = lstStringOperationSet.Items[iIndex -1].ToString();
                lstStringOperationSet.Items[iIndex] = tmp1;
                lstStringOperationSet.Items[iIndex -1] = tmp;
                --iIndex;
                SelectStringOperation(iIndex);
            }
            EnableStringOperationButtons();
            // When the row reached the top, Up is disabled, so focus moves to Down and is not left
            // on a disabled button.
            if (MoveUp.Enabled)
                MoveUp.Focus();
            else
                MoveDown.Focus();
            UpdatePreview();
        }

        /// <summary>
        /// Swaps the selected row with the one below, only while it sits before the last non-empty
        /// row, so the trailing blank row never moves up.
        /// </summary>
        private void MoveDown_Click(object sender, System.EventArgs e)
        {
            if (lstStringOperationSet != null)
                lstStringOperationSet.Focus();
            MoveDown.Focus();

            int iIndex = GetStringOperationSelected(false);
            if (0 <= iIndex && iIndex < GetLastStringOperationRow())
            {
                string tmp = lstStringOperationSet.Items[iIndex].ToString();
                string tmp1 = lstStringOperationSet.Items[iIndex+1].ToString();
                lstStringOperationSet.Items[iIndex] = tmp1;
                lstStringOperationSet.Items[iIndex+1] = tmp;
                ++iIndex;
                SelectStringOperation(iIndex);
            }
            EnableStringOperationButtons();
            if (MoveDown.Enabled)
                MoveDown.Focus();
            else
                MoveUp.Focus();
            UpdatePreview();
        }
        /// <summary>
        /// Opens the editor on the selected row, including the blank row. Nothing happens when
        /// read-only or while the editor is already shown. This handler also serves the list's
        /// single Click.
        /// </summary>
        private void lstStringOperationSet_DoubleClick(object sender, System.EventArgs e)
        {
            if (mbIsReadOnly)
                return;
            if (editControlWithCompletionAid2.Visible)
                return;
            int i = GetStringOperationSelected(true);
            if (i >= 0)
            {
                lstStringOperationSet.StartEditing(editControlWithCompletionAid2, i);
            }
        }
        /// <summary>
        /// On acceptance the edited text is written back into the row and ClearEditControl is
        /// raised so Application_Idle hides the editor later; a rejected edit leaves the editor
        /// open.
        /// </summary>
        private void editControlWithCompletionAid2_Accepted(object sender, AcceptedEventArgs e)
        {
            e.Accepted = Validates();
            if (e.Accepted)
            {
                lstStringOperationSet.EndEditing(true);
                ClearEditControl = true;
            }
            UpdatePreview();
        }

        /// <summary>
        /// Ends editing without keeping the typed text, then schedules the same idle cleanup as an
        /// accepted edit.
        /// </summary>
        private void editControlWithCompletionAid2_Canceled(object sender)
        {
            lstStringOperationSet.EndEditing(false);
            ClearEditControl = true;
            UpdatePreview();
        }

        /// <summary>
        /// Typing a printable character on the list starts an edit. Control characters are ignored,
        /// and read-only mode blocks editing, though the preview is still refreshed.
        /// </summary>
        private void lstStringOperationSet_KeyPress(object sender, KeyPressEventArgs e)
        {
            UpdatePreview();
            if (mbIsReadOnly)
                return;
            if (char.IsControl(e.KeyChar))
                return;
            int i = GetStringOperationSelected(true);
            int StartPnt = 0;
            // A letter or digit replaces the row's text with that character and sets the caret
            // value to 2. Any other printable character opens the row's existing text with the
            // caret at 0.
            if (i >= 0) // New editing so the current character is typed into EditControl
            {
                string eStr = lstStringOperationSet.Items[i].ToString();
                if (char.IsLetterOrDigit(e.KeyChar))
                {
                    StartPnt = 2;
                    eStr = e.KeyChar.ToString();
                }
                lstStringOperationSet.StartEditing(editControlWithCompletionAid2, i, eStr);
                
                e.Handled = true;
            }
            else
            {
                // With no row selected, a letter or digit starts a new row seeded with that
                // character. When StartNewRow refuses at the row limit, the caret value stays 0.
                if (char.IsLetterOrDigit(e.KeyChar))
                {
                    if (StartNewRow(e.KeyChar.ToString()))
                        StartPnt = 2;
                }
                e.Handled = true;
            }
            if (e.Handled)
                editControlWithCompletionAid2.SelectionStart = StartPnt;
        }

        private void lstStringOperationSet_KeyDown(object sender, KeyEventArgs e)
        {
            AdjustStringOperationEmptyRow();
            // F2 and Delete are marked handled so the list takes no default action for them; the
            // actual edit or removal happens in lstStringOperationSet_KeyUp.
            e.Handled = (e.KeyCode == Keys.F2 || e.KeyCode == Keys.Delete);
            UpdatePreview();
        }

        /// <summary>
        /// Counts rows whose text is non-empty, so the trailing blank row is not counted toward
        /// kiMaxEquationCount.
        /// </summary>
        private int GetStringOperationCount()
        {
            int iCount = 0;
            if (lstStringOperationSet != null)
            {
                for (int i = 0; i < lstStringOperationSet.Items.Count; i++)
                {
                    if (!string.IsNullOrEmpty(lstStringOperationSet.Items[i].ToString()))
                        iCount++;
                }
            }
            return iCount;
        }
        private void lstStringOperationSet_KeyUp(object sender, KeyEventArgs e)
        {
            int i = GetStringOperationSelected(true);
            if (i >= 0)
            {
                // F2 opens the editor on the selected row, the blank row included.
                if (e.KeyCode == Keys.F2)
                {
                    lstStringOperationSet.StartEditing(editControlWithCompletionAid2, i);
                    e.Handled = true;
                    return;
                }
                // Delete removes the selected row only when it lies before the last non-empty row,
                // so the last non-empty row and the blank row stay in place.
                if (e.KeyCode == Keys.Delete && i < GetLastStringOperationRow())
                {
                    RemoveStringOperation(false);
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Shows the hovered row's full text as the list's tooltip, setting it only when the text
        /// differs from the current tip. Hovering outside any row clears it.
        /// </summary>
        private void lstStringOperationSet_MouseMove(object sender, MouseEventArgs e)
        {
            string lastToolTip = toolTip1.GetToolTip(lstStringOperationSet);
            int ix = lstStringOperationSet.IndexFromPoint(e.X, e.Y);
            if (ix >= 0)
            {
                string stringOperationString = lstStringOperationSet.Items[ix].ToString();
                if (lastToolTip != stringOperationString)
                    toolTip1.SetToolTip(lstStringOperationSet, stringOperationString);
            }
            else
            {
                toolTip1.SetToolTip(lstStringOperationSet, string.Empty);
            }
        }

        private bool StartNewRow(IStringOperator op)
        {
            return StartNewRow(op.ToString());
        }
        /// <summary>
        /// Appends a new StringOperator row and opens the editor on it, seeded with the given text.
        /// At kiMaxEquationCount non-empty rows an error is shown and false is returned; a null
        /// seed counts as empty.
        /// </summary>
        private bool StartNewRow(string startingString)
        {
            if (GetStringOperationCount() >= kiMaxEquationCount)
            {
                MessageBox.Show(this, string.Format(Properties.Resources.Culture, Properties.Resources.ERR_MaxEquations, kiMaxEquationCount), Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            if (startingString == null)
                startingString = string.Empty;
            lstStringOperationSet.Items.Add(new StringOperator());
            if (lstStringOperationSet != null)
            {
                lstStringOperationSet.StartEditing(editControlWithCompletionAid2, lstStringOperationSet.Items.Count - 1, startingString);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens the editor on the first blank row when one exists, otherwise on a newly appended
        /// row, and arranges for focus to return to the New button when editing ends.
        /// </summary>
        private void btnNewStringOperation_Click(object sender, System.EventArgs e)
        {
            if (lstStringOperationSet != null)
                lstStringOperationSet.Focus();

            // See whether there is already an empty row that can be edited
            int i = 0;
            // The scan stops at the first row whose text is empty, leaving i at that row's index;
            // with no empty row, bFoundRow stays false.
            bool bFoundRow = false;
            foreach (var item in lstStringOperationSet.Items)
            {
                if (string.IsNullOrEmpty(item.ToString()))
                {
                    bFoundRow = true;
                    break;
                }
                i++;
            }

            if (bFoundRow)
            {
                btnNewStringOperation.Focus();
                lstStringOperationSet.StartEditing(editControlWithCompletionAid2, i, string.Empty);
                mbNewStringOperationFocus = true;
            }
            else
            {
                btnNewStringOperation.Focus();
                StartNewRow(string.Empty);
                SelectStringOperation(-1);
                // When the editor opened on the new row, the idle cleanup is told to select the
                // last row once editing ends.
                mbSelectStringOperationEmptyRow = (editControlWithCompletionAid2 != null && editControlWithCompletionAid2.Visible);
                mbNewStringOperationFocus = true;
            }
            EnableStringOperationButtons();
            UpdatePreview();

        }

        private DateTime _lastUpdateTime = DateTime.MinValue;
        private string _lastUpdateConfig;
        internal void UpdatePreview()
        {
            // Calls that arrive within 25 ms of the last successful refresh of the same
            // configuration are skipped. With refreshes at 0 ms and 10 ms and no change to the
            // rows between them, only the first recomputes the preview text.
            if (DateTime.UtcNow - _lastUpdateTime < TimeSpan.FromMilliseconds(25) && ConfigString == _lastUpdateConfig)
                return;
            // Only a successful refresh records the time and configuration, so after an error the
            // next call computes the preview again.
            try
            {
                txtOutputval.Text = mDataReference.GetPreviewStringFromConfig(ConfigString, mDataReference.PlugIn.Version);
                _lastUpdateTime = DateTime.UtcNow;
                _lastUpdateConfig = ConfigString;
            }
            catch (Exception eUpdateDisplayed)
            {
                // A failed preview shows the exception message in the output box instead of
                // raising it.
                txtOutputval.Text = eUpdateDisplayed.Message;
            }
        }

        /// <summary>
        /// Trims the editor text in place and refreshes the preview, discarding any exception.
        /// Accepted and Validating use the returned value to decide whether to commit the edit or
        /// keep the editor open.
        /// </summary>
        protected bool Validates()
        {
            bool bValidated = true;

            string eStr = editControlWithCompletionAid2.Text.Trim();
            try
            {
                editControlWithCompletionAid2.Text = eStr;
                UpdatePreview();
            }
            catch (Exception)
            {
            }
            return bValidated;
        }


        private void editControlWithCompletionAid2_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Validation applies only while the editor is shown and editing; a false result
            // cancels the focus change and keeps the editor active.
            if (editControlWithCompletionAid2.Visible && editControlWithCompletionAid2.Editing )
            {
                e.Cancel = !Validates();
            }
            UpdatePreview();

        }

        /// <summary>
        /// After validation passes, a visible editor's text is committed to the row, and
        /// ClearEditControl is raised so the idle cleanup runs.
        /// </summary>
        private void editControlWithCompletionAid2_Validated(object sender, System.EventArgs e)
        {
            if (editControlWithCompletionAid2.Visible)
                lstStringOperationSet.EndEditing(true);
            ClearEditControl = true;
            UpdatePreview();
        }

        /// <summary>
        /// Refreshes the preview when focus leaves the list.
        /// </summary>
        private void lstStringOperationSet_Leave(object sender, System.EventArgs e)
        {
            UpdatePreview();
        }
    }
}
