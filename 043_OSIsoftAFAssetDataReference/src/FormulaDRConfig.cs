/*
 * Edits a formula data reference: letter variables bound to attributes with an optional unit, an
 * ordered list of equations, an output unit, min/max limits, and the use-default and stepped
 * flags. The constructor loads Parameters and Equations into two owner-drawn lists, and each list
 * keeps a trailing blank row for adding entries. Equations are edited in place in a completion-aid
 * control whose help menu inserts variables, operators and functions. Compiles checks every edit
 * before it is accepted, and Application_Idle hides the editor afterwards. OK writes all values
 * back between SuspendConfigEvents and ResumeConfigEvents, while Test evaluates the equations
 * against current values.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.Collections.Generic;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Asset.DataReference;
using OSIsoft.AF.UI;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Form class for configuring a formula data reference.
    /// </summary>
    internal class FormulaDRConfig : System.Windows.Forms.Form
    {
        #region private static variables

        /// <summary>
        /// Cap on distinct variable letters, matching the 26 letters A to Z put in the Variables
        /// menu. At this count AdjustDefinitionEmptyRow stops adding the blank row,
        /// EnableVarButtons disables Add, and UpdateDefsSelection refuses to add another
        /// definition.
        /// </summary>
        private const int kiMaxVariableCount = 26;
        /// <summary>
        /// Cap on equations. AdjustFormulaEmptyRow compares the raw row count to it, while
        /// EnableFormulaButtons and StartNewRow compare the non-empty count. A list holding 26
        /// formulas therefore has no blank row, and New Formula is disabled.
        /// </summary>
        private const int kiMaxEquationCount = 26;
        /// <summary>
        /// Key written before the unit in a definition row. UpdateDefsSelection appends it after a
        /// ';' so GetVariable can read the unit from the second segment.
        /// </summary>
        private const string ksUOMText = "UOM";
        /// <summary>
        /// Menu text for unary minus. A WinForms menu item whose text is "-" is drawn as a
        /// separator, so this entry carries a trailing space to show as a real item.
        /// menuItem_OperatorClick maps it back to a plain "-" when inserting.
        /// </summary>
        private const string ksMenuMinusSign = "- ";
        private const string ksSpace = " ";
        /// <summary>
        /// Three states: -1 means not yet probed, 1 means the AF SDK file version is at least
        /// 2.8.5, 0 means it is lower. It is static, so one constructor call sets it for every
        /// later dialog. OnHelpRequested uses it to pick the help file.
        /// </summary>
        private static int isAF285SDKOrGreater = -1;
        /// <summary>
        /// Same three states for version 2.4. The constructor also uses its -1 value as the "not
        /// yet probed" test for all three version fields.
        /// </summary>
        private static int isAF24SDKOrGreater = -1;
        /// <summary>
        /// Stays false until the probe finds version 2.6 or later. OnHelpRequested uses it to pick
        /// the help topic name.
        /// </summary>
        private static bool isAF26SDKOrGreater = false;
        #endregion

        #region private member variables
        /// <summary>
        /// Set once in the constructor for read-only mode. Every editing handler returns early when
        /// it is set, and EnableVarButtons and EnableFormulaButtons then disable every list button.
        /// </summary>
        private bool mbIsReadOnly;
        /// <summary>
        /// Set to TRUE after the warning dialog box about defaults has been displayed once.
        /// FALSE if the warning box has yet to be displayed.
        /// </summary>
        private bool mbWarningAlreadyDisplayed;
        /// <summary>
        /// The reference being configured. InitializeUOM reads from it at construction, Test
        /// evaluates through it, and GetValuesFromForm writes the edited values back to it on OK.
        /// </summary>
        private FormulaDR mDataReference;
        /// <summary>
        /// Attribute picker for one definition row. UpdateDefsSelection creates it and disposes it
        /// in its finally block, so it is non-null only while that picker is open. The Closed
        /// handler also disposes any instance still held.
        /// </summary>
        private OtherAttributeDlg mDlg;
        /// <summary>
        /// Texts of the Variables submenu items. SelectIndex also locks on this object while it
        /// sets the UOM combo selection.
        /// </summary>
        private FormulaArray mVariables = new FormulaArray();
        /// <summary>
        /// Texts of the Operators submenu entries, including the "-" separators. Nothing else in
        /// this class reads it.
        /// </summary>
        private FormulaArray mOperators = new FormulaArray();
        /// <summary>
        /// Texts of the Functions submenu items. menuItem_FunctionClick searches it for the
        /// selected editor text to decide whether to append "()".
        /// </summary>
        private FormulaArray mFunctions = new FormulaArray();
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private MyComboBox comboUOM;
        private System.Windows.Forms.Label labelUOM;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnTest;
        private System.Windows.Forms.Label lblMax;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtMax;
        private System.Windows.Forms.TextBox txtMin;
        private System.Windows.Forms.CheckBox chkUseDefault;
        private System.Windows.Forms.TextBox txtOutputval;
        private System.Windows.Forms.Button MoveUp;
        private System.Windows.Forms.Button MoveDown;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button btnAddDefinition;
        private System.Windows.Forms.Button btnRemoveDefinition;
        private System.Windows.Forms.Button btnRemoveAllDefinition;
        private System.Windows.Forms.Button btnRemoveFormula;
        private System.Windows.Forms.Button btnRemoveAllFormula;
        private GroupBox groupBox3;
        private ListBoxEx.ListBoxEx lstFormulaSet;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnNewFormula;
        private ColumnHeader chEquations;
        /// <summary>
        /// Set by the Accepted, Canceled and Validated handlers of the editor. Application_Idle
        /// polls it and does the hide-and-restore work later, outside the editor's own event
        /// handlers.
        /// </summary>
        protected bool mbClearEditControl;
        private ListBoxEx.ListBoxEx lstDefs;
        private ColumnHeader colVariables;
        /// <summary>
        /// Set by the New Formula button when the editor came up. The next idle cleanup then
        /// reselects the last row, the blank one, instead of keeping the current selection.
        /// </summary>
        private bool mbSelectFormulaEmptyRow = false;
        /// <summary>
        /// Font captured right after InitializeComponent. SetDialogFont applies the localized font
        /// only while the form still uses this font, so the font is replaced at most once.
        /// </summary>
        private System.Drawing.Font mOriginalFont;
        /// <summary>
        /// Set by the New Formula button. The next idle cleanup returns focus to that button
        /// instead of to the formula list, then clears this flag.
        /// </summary>
        private bool mbNewFormulaFocus = false;
        /// <summary>
        /// Matches the pairs "**", "//" or "^^". Compiles rejects any formula containing one, and
        /// it runs on the raw text, so a pair inside quotes is rejected too.
        /// </summary>
        private static System.Text.RegularExpressions.Regex regexDoubleCharacters = new System.Text.RegularExpressions.Regex(@"(\*\*|//|\^\^)");

        /// <summary>
        /// Characters that Compiles rejects when they appear outside double-quoted strings. Each
        /// check uses IndexOfAny, so the order of the characters does not matter.
        /// </summary>
        protected char[] InvalidChars = { '?', ';', '{', '}', '[', ']', '|', '\\', '\'', '"', '`', '~', '!', '@', '#', '$', '&', '{', '}' };

        private CheckBox chkStepped;
        private OSIsoft.AF.UI.EditControlWithCompletionAid editControlWithCompletionAid2;
        
        #endregion

        #region public members

        /// <summary>
        /// FormulaDRConfig constructor.
        /// </summary>
        /// <param name="dataReference">FormulaDR object.</param>
        /// <param name="bReadOnly">TRUE if user requested read-only mode, false if writable mode.</param>
        public FormulaDRConfig(FormulaDR dataReference, bool bReadOnly)
        {
            if (isAF24SDKOrGreater == -1)
            {
                Assembly asm = typeof(AFDataReference).Assembly;
                AssemblyFileVersionAttribute asmattr = System.Attribute.GetCustomAttribute(asm, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
                if (asmattr != null)
                {
                    isAF285SDKOrGreater = new Version(asmattr.Version) >= new Version(2, 8, 5) ? 1 : 0;
                    isAF24SDKOrGreater = new Version(asmattr.Version) >= new Version(2, 4) ? 1 : 0;
                    isAF26SDKOrGreater = new Version(asmattr.Version) >= new Version(2, 6);
                }
            }

            // The controls must exist before the item heights, column widths and InitializeUOM
            // touch them. The font is captured right here, before OnLoad can swap it.
            InitializeComponent();
            mOriginalFont = this.Font;

            // Both lists are owner-drawn with a fixed row height. The designer height is passed
            // through AFOperations.ScaleInt before any rows are added.
            lstDefs.ItemHeight = AFOperations.ScaleInt(lstDefs.ItemHeight);
            lstFormulaSet.ItemHeight = AFOperations.ScaleInt(lstFormulaSet.ItemHeight);

            UpdateFormulaColumnWidth();
            UpdateDefsColumnWidth();

            mDataReference = dataReference;

            // Fills the UOM combo and both lists from the data reference, and sets the limits and
            // check boxes. This runs before read-only mode changes the controls, so the loaded
            // values still show.
            InitializeUOM();

            // DisableControls covers only direct children of the collection it is given. The form
            // and group boxes 1 and 2 are passed to it; group box 3 is not, so its combo and text
            // boxes are made read-only directly below.
            if (bReadOnly)
            {
                mbIsReadOnly = true;
                DisableControls(this.Controls);
                DisableControls(groupBox1.Controls);
                DisableControls(groupBox2.Controls);
                comboUOM.ReadOnly = true;
                txtMax.ReadOnly = true;
                txtMin.ReadOnly = true;
                btnOK.Visible = false;
                btnOK.Enabled = false;
                // OK is hidden, and Cancel moves to the midpoint between the two old button
                // positions. Cancel is relabelled Close and becomes the accept button, so Enter
                // closes the dialog.
                btnCancel.Left = (btnOK.Left + btnCancel.Left) / 2;
                btnCancel.Text = Properties.Resources.BTN_Close;
                this.AcceptButton = btnCancel;
            }


            // Adds three submenus to the editor's help menu (Variables A to Z, Operators,
            // Functions), then substitution parameters. Each leaf item inserts its text at the
            // editor caret.
            ContextMenu helpMenu = editControlWithCompletionAid2.HelpMenu;

            MenuItem item = helpMenu.MenuItems.Add(Properties.Resources.MENU_Variables);
            item.Click += new System.EventHandler(menuItemDefault_Click);
            // Incrementing the char walks from 'A' to 'Z' over the 26 iterations, one item per
            // letter.
            char variable = 'A';
            for (int i = 0; i < 26; i++)
            {
                this.AddVariableSubMenuItem(item, variable.ToString());
                variable++;
            }

            // Each "-" entry becomes a separator in the WinForms menu, splitting the operators
            // into groups. The separators are still recorded in mOperators.
            MenuItem item1 = helpMenu.MenuItems.Add(Properties.Resources.MENU_Operators);
            AddOperatorSubMenuItem(item1, "=");
            AddOperatorSubMenuItem(item1, "-");
            AddOperatorSubMenuItem(item1, "+");
            AddOperatorSubMenuItem(item1, ksMenuMinusSign);
            AddOperatorSubMenuItem(item1, "*");
            AddOperatorSubMenuItem(item1, "/");
            AddOperatorSubMenuItem(item1, "mod");
            AddOperatorSubMenuItem(item1, "^");
            AddOperatorSubMenuItem(item1, "-");
            AddOperatorSubMenuItem(item1, "(");
            AddOperatorSubMenuItem(item1, ")");
            AddOperatorSubMenuItem(item1, "-");
            AddOperatorSubMenuItem(item1, "if");
            AddOperatorSubMenuItem(item1, "then");
            AddOperatorSubMenuItem(item1, "else");
            AddOperatorSubMenuItem(item1, "-");
            AddOperatorSubMenuItem(item1, "==");
            AddOperatorSubMenuItem(item1, "<>");
            AddOperatorSubMenuItem(item1, "<=");
            AddOperatorSubMenuItem(item1, "<");
            AddOperatorSubMenuItem(item1, ">");
            AddOperatorSubMenuItem(item1, ">=");
            AddOperatorSubMenuItem(item1, "-");
            AddOperatorSubMenuItem(item1, "and");
            AddOperatorSubMenuItem(item1, "or");
            AddOperatorSubMenuItem(item1, "not");

            MenuItem item2 = helpMenu.MenuItems.Add(Properties.Resources.MENU_Functions);
            // Adds one item per entry of KeyWords.Functions, and records each in mFunctions for
            // the parenthesis check in menuItem_FunctionClick.
            for (int i = 0; i < KeyWords.Functions.Length; i++)
            {
                this.AddFunctionSubMenuItem(item2, KeyWords.Functions[i]);
            }

            // The idle handler finishes in-place edits after the editor's events have returned.
            // Dispose removes it again.
            Application.Idle +=new EventHandler(Application_Idle);

            // Substitution parameter items reuse menuItem_VariableClick, so they are inserted with
            // the same spacing rules as variable letters.
            CompletionAidHelper.CreateSubstitutionParametersSubMenu(helpMenu, new System.EventHandler(menuItem_VariableClick), mDataReference, "{0}", false);

        }

        /// <summary>
        /// Remove empty rows.
        /// </summary>
        protected void CheckForEmptyRows()
        {
            // Whitespace-only rows count as empty here. Their indices are collected first and
            // removed in reverse. Example: in five rows with rows 1 and 3 blank, row 3 goes first,
            // so index 1 still points at the right row. AdjustFormulaEmptyRow then puts back one
            // trailing blank row if the cap allows.
            if (this.lstFormulaSet != null)
            {
                ArrayList al = new ArrayList();

                for (int i = 0; i < this.lstFormulaSet.Items.Count; i++)
                {
                    string item = this.lstFormulaSet.Items[i].ToString();
                    if (item == null || item.Trim().Length <= 0)
                    {
                        al.Add(i);
                    }
                }

                for (int i = al.Count - 1; i >= 0; i--)
                {
                    this.lstFormulaSet.Items.RemoveAt((int)al[i]);
                }

                AdjustFormulaEmptyRow();
            }
        }

        /// <summary>
        /// Set form font on the dialog when not in design mode.
        /// Don't immediately set the localized font as it will break the AutoScaling functionality.
        /// </summary>
        protected void SetDialogFont()
        {
            // Skipped in the designer. Outside it, the localized font is applied only while the
            // original font is still in place, and auto-scaling then runs on every load.
            if (!this.DesignMode)
            {
                // Don't immediately set the localized font as it will break the AutoScaling functionality.
                if (Object.Equals(this.mOriginalFont, this.Font))
                {
                    // Make sure that the dialog is using, if any, the local font assigned by Windows. 
                    // Only attempt it once and before any other Forms operations.
                    AFLocalization.SetDialogFont(this);
                }
                this.PerformAutoScale();
            }
        }

        /// <summary>
        /// Form loaded event runs when the form is loaded. Executed just before Visible is set to true and the form is shown.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Set any custom font before anything else. Make sure that no windows methods querying for dialog 
            // metrics are called BEFORE this method. Otherwise the controls probably won't be the correct size.
            this.SetDialogFont();

            // Execute the event handler logic.
            base.OnLoad(e);
        }// end of the event handler method

        /// <summary>
        /// Runs on every idle cycle but works only after an edit ended. The flag is cleared first
        /// so the next idle pass does nothing. It then hides the editor, moves focus, strips blank
        /// rows and re-adds the trailing one, refreshes the buttons, and selects the last row if no
        /// formula is selected or New Formula asked for it.
        /// </summary>
        private void Application_Idle(object sender, System.EventArgs e)
        {
            try
            {
                if (this.ClearEditControl)
                {
                    this.ClearEditControl = false;
                    this.editControlWithCompletionAid2.Editing = false;
                    this.editControlWithCompletionAid2.Visible = false;

                    if (!mbNewFormulaFocus)
                    {
                        // Restore focus
                        lstFormulaSet.Focus();
                    }
                    else
                    {
                        // Restore focus to New Formulas button to prevent UI glitches
                        this.btnNewFormula.Focus();
                    }

                    CheckForEmptyRows();
                    mbNewFormulaFocus = false;

                    this.EnableFormulaButtons();
                    if (GetFormulaSelected(false) < 0 || mbSelectFormulaEmptyRow)
                    {
                        this.SelectFormula(-1);
                    }
                    mbSelectFormulaEmptyRow = false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions go to trace output and are not rethrown, so the handler is still
                // called on later idle cycles.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }

        }

        /// <summary>
        /// Get or set the switch variable to clear the edit control
        /// </summary>
        protected bool ClearEditControl
        {
            get { return this.mbClearEditControl; }
            set { this.mbClearEditControl = value; }
        }

        #endregion


        #region private functions
        /// <summary>
        /// Each of these three helpers creates a submenu item, records its text in the matching
        /// list, and wires the click handler that inserts that text into the editor.
        /// </summary>
        private MenuItem AddVariableSubMenuItem(MenuItem menu, string text)
        {
            MenuItem item = menu.MenuItems.Add(text);
            this.mVariables.Add(text);
            item.Click += new System.EventHandler(this.menuItem_VariableClick);
            return item;
        }

        private MenuItem AddOperatorSubMenuItem(MenuItem menu, string text)
        {
            MenuItem item = menu.MenuItems.Add(text);
            this.mOperators.Add(text);
            item.Click += new System.EventHandler(this.menuItem_OperatorClick);
            return item;
        }

        private MenuItem AddFunctionSubMenuItem(MenuItem menu, string text)
        {
            MenuItem item = menu.MenuItems.Add(text);
            this.mFunctions.Add(text);
            item.Click += new System.EventHandler(this.menuItem_FunctionClick);
            return item;
        }

        /// <summary>
        /// Column width is the list width minus both 3D borders, minus the scroll bar when one
        /// shows, floored at 0. Example: a 300-pixel list with 2-pixel borders and a 17-pixel
        /// scroll bar gives 300 - 4 - 17 = 279.
        /// </summary>
        private void UpdateFormulaColumnWidth()
        {
            if (this.lstFormulaSet != null)
            {
                int width = this.lstFormulaSet.Width - SystemInformation.Border3DSize.Width * 2;
                if (this.lstFormulaSet.VerticalScrollBarPresent())
                {
                    width -= SystemInformation.VerticalScrollBarWidth;
                }

                if (width < 0)
                {
                    width = 0;
                }
                lstFormulaSet.ColumnWidth = width;
            }
        }

        /// <summary>
        /// Same sum as for the formula list, but without the scroll-bar check.
        /// </summary>
        private void UpdateDefsColumnWidth()
        {
            if (this.lstDefs != null)
            {
                int width = this.lstDefs.Width - SystemInformation.Border3DSize.Width * 2;

                if (width < 0)
                {
                    width = 0;
                }
                lstDefs.ColumnWidth = width;
            }
        }

        /// <summary>
        /// Disables a collection of controls.
        /// </summary>
        public void DisableControls(Control.ControlCollection controls)
        {
            // Only direct children are touched, so nested containers need their own call. Combos,
            // buttons and check boxes are disabled, and text boxes become read-only so their text
            // can still be selected. btnCancel is skipped so the dialog can still be closed.
            // MyComboBox derives from ComboBox, so it is disabled here too.
            foreach (Control ctl in controls)
            {

                if (ctl is System.Windows.Forms.ComboBox)
                {
                    ((System.Windows.Forms.ComboBox)ctl).Enabled = false;
                }

                if (ctl is System.Windows.Forms.Button && ctl != btnCancel)
                {
                    ((System.Windows.Forms.Button)ctl).Enabled = false;
                }

                if (ctl is System.Windows.Forms.TextBox)
                {
                    ((System.Windows.Forms.TextBox)ctl).ReadOnly = true;
                }

                if (ctl is System.Windows.Forms.CheckBox)
                {
                    ((System.Windows.Forms.CheckBox)ctl).Enabled = false;
                }

            }
        }

        /// <summary>
        /// Parses each definition row with the three-output GetVariable. The returned table holds
        /// each variable name as key and value; usedAttributes holds each attribute text. Rows
        /// whose first segment yields no variable, such as the blank row, are skipped. Letter case
        /// is kept as stored. Duplicate letters collapse into one key.
        /// </summary>
        private Hashtable GetUsedVariables(out Hashtable usedAttributes)
        {
            usedAttributes = new Hashtable();
            Hashtable inUse = new Hashtable();

            for (int i = 0; i < lstDefs.Items.Count; i++)
            {
                string str = lstDefs.Items[i].ToString();
                string attribute = String.Empty;
                string uom = String.Empty;
                string var = GetVariable(str, out attribute, out uom);
                if (!String.IsNullOrEmpty(var))
                {
                    inUse[var] = var;
                    if (!String.IsNullOrEmpty(attribute))
                    {
                        usedAttributes[attribute] = attribute;
                    }
                }
            }
            return inUse;
        }
        /// <summary>
        /// Same as the overload above, but the attribute table is thrown away.
        /// </summary>
        private Hashtable GetUsedVariables()
        {
            Hashtable usedAttributes = new Hashtable();
            return GetUsedVariables(out usedAttributes);
        }

        /// <summary>
        /// Number of distinct variable names across the definition rows. Add, Remove All and the
        /// blank-row rule all compare against this count.
        /// </summary>
        private int GetUsedVariableCount()
        {
            Hashtable inUse = GetUsedVariables();
            if (inUse == null)
            {
                return 0;
            }
            return inUse.Count;
        }

        /// <summary>
        /// Exact-match lookup by item text. IndexOf returns -1 when nothing matches, which clears
        /// the selection; InitializeUOM then falls back to index 0.
        /// </summary>
        private void SelectIndex(System.Windows.Forms.ComboBox combo, string findStr)
        {
            lock (this.mVariables)
            {
                combo.SelectedIndex = combo.Items.IndexOf(findStr);
            }
        }

        /// <summary>
        /// Arrays and strings are rejected. AFEnumerationValue is accepted before the
        /// reference-type rule runs, so it passes whatever its kind. Other reference types fail
        /// unless they are exactly object. Examples: double is true, double[] is false, object is
        /// true, string is false.
        /// </summary>
        private static bool TypeAllowed(System.Type valueType)
        {
            if (valueType.IsArray)
            {
                return false;
            }

            if (valueType == typeof(string))
            {
                return false;
            }

            if (valueType == typeof(AFEnumerationValue))
            {
                return true;
            }

            if (!valueType.IsValueType && valueType != typeof(object))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds a blank row when the list is empty or its last row is filled, but only while fewer
        /// than 26 variables are used. At the cap no row is added, so a full list has no blank row.
        /// When the list holds a single row, that row is selected. Extra blank rows are not removed
        /// here.
        /// </summary>
        private void AdjustDefinitionEmptyRow()
        {
            if (this.lstDefs != null)
            {
                int count = this.lstDefs.Items.Count;

                int usedVariableCount = this.GetUsedVariableCount();
                if (usedVariableCount < kiMaxVariableCount)
                {
                    if (0 >= count || (0 < count && !String.IsNullOrEmpty(this.lstDefs.Items[count - 1].ToString())))
                    {
                        this.AddDefsString(string.Empty, true);
                    }
                    if (this.lstDefs.Items.Count == 1)
                    {
                        this.SelectDefs(0);
                    }
                }
            }
        }

        /// <summary>
        /// Same rule as for definitions, but it compares the raw row count, blank row included, to
        /// the cap. Example: 25 formulas with no blank row gives count 25, which is under 26, so a
        /// blank row makes 26. With 26 formulas nothing is added.
        /// </summary>
        private void AdjustFormulaEmptyRow()
        {
            if (lstFormulaSet != null)
            {
                int count = lstFormulaSet.Items.Count;

                if (count < kiMaxEquationCount)
                {
                    if (0 >= count || (0 < count && !String.IsNullOrEmpty(lstFormulaSet.Items[count - 1].ToString())))
                    {
                        AddFormulaString(string.Empty, true);
                    }
                    if (lstFormulaSet.Items.Count == 1)
                    {
                        SelectFormula(0);
                    }
                }
            }
        }

        /// <summary>
        /// Initialize EU controls.
        /// </summary>
        private void InitializeUOM()
        {
            // Unit choices come from the attribute's default UOM class when it has one, or from
            // the whole UOM database. Without an attribute, they come from the template's default
            // UOM class, or again the whole database. The code dereferences Template whenever
            // Attribute is null.
            UOMs uoms;
            if (mDataReference.Attribute != null)
            {
                if (mDataReference.Attribute.DefaultUOM != null)
                {
                    uoms = mDataReference.Attribute.DefaultUOM.Class.UOMs;
                }
                else
                {
                    uoms = mDataReference.PISystem.UOMDatabase.UOMs;
                }
            }
            else if (mDataReference.Template.DefaultUOM != null)
            {
                uoms = mDataReference.Template.DefaultUOM.Class.UOMs;
            }
            else
            {
                uoms = mDataReference.PISystem.UOMDatabase.UOMs;
            }

            // Sorted is on while adding so the abbreviations come out alphabetical. It is then
            // turned off so that Insert(0) keeps the default or none label at the top instead of
            // sorting it in.
            comboUOM.Sorted = true;
            foreach (UOM uom in uoms)
            {
                comboUOM.Items.Add(uom.Abbreviation);
            }

            comboUOM.Sorted = false;

            if (mDataReference.Attribute != null)
            {
                if (mDataReference.Attribute.DefaultUOM != null)
                {
                    comboUOM.Items.Insert(0, String.Format(
                        Properties.Resources.Culture, Properties.Resources.LABEL_DefaultWithName, mDataReference.Attribute.DefaultUOM.Abbreviation.ToString())
                        );
                }
                else
                {
                    comboUOM.Items.Insert(0, Properties.Resources.LABEL_None);
                }
            }
            else if (mDataReference.Template.DefaultUOM != null)
            {
                comboUOM.Items.Insert(0, String.Format(
                        Properties.Resources.Culture, Properties.Resources.LABEL_DefaultWithName, mDataReference.Template.DefaultUOM.Abbreviation.ToString())
                        );
            }
            else
            {
                comboUOM.Items.Insert(0, Properties.Resources.LABEL_None);
            }

            // Preselects the stored unit by its abbreviation. If the unit is not stored or not
            // found, index 0 is selected, which is the default or none label.
            if (mDataReference.UOM != null)
            {
                SelectIndex(comboUOM, mDataReference.UOM.Abbreviation);
            }

            if (comboUOM.SelectedIndex < 0 && 0 < comboUOM.Items.Count)
            {
                comboUOM.SelectedIndex = 0;
            }

            // Definitions are loaded inside BeginUpdate/EndUpdate, then get a blank row, are
            // sorted, and the last row is selected. Any exception is swallowed, so a bad entry can
            // leave a partial list while the dialog still opens.
            lstDefs.BeginUpdate();

            try
            {
                foreach (string str in mDataReference.Parameters)
                {
                    this.AddDefsString(str);
                }
                this.AdjustDefinitionEmptyRow();
                lstDefs.Sort(true);
                this.SelectDefs(-1);
            }
            catch (Exception) 
            { 
            }
            
            this.EnableVarButtons();
            lstDefs.EndUpdate();

            lstFormulaSet.BeginUpdate();
            try
            {
                // Equations keep their stored order and are not sorted; the Move Up and Move Down
                // buttons are the only way to reorder them.
                foreach (string str in mDataReference.Equations)
                {
                    this.AddFormulaString(str);
                }
                this.AdjustFormulaEmptyRow();
                SelectFormula(-1);
            }
            catch (Exception) 
            { 
            }
            lstFormulaSet.EndUpdate();

            // Limits are stored in invariant culture, with "N" in any case, or an empty string,
            // meaning no limit. They are shown in the current culture. Example: a stored "1234.5"
            // shows as "1234,5" under a comma-decimal culture. GetValuesFromForm does the reverse.
            if (mDataReference.Max != null && mDataReference.Max.Length > 0
                && !String.Equals(mDataReference.Max, "N", StringComparison.OrdinalIgnoreCase))
            {
                txtMax.Text = Convert.ToDouble(mDataReference.Max, CultureInfo.InvariantCulture).ToString(CultureInfo.CurrentCulture);
            }

            if (mDataReference.Min != null && mDataReference.Min.Length > 0
                && !String.Equals(mDataReference.Min, "N", StringComparison.OrdinalIgnoreCase))
            {
                txtMin.Text = Convert.ToDouble(mDataReference.Min, CultureInfo.InvariantCulture).ToString(CultureInfo.CurrentCulture);
            }

            // A null value leaves the box unchecked. Any value other than "0" checks it, so both
            // "1" and "true" count as on.
            if (mDataReference.DefaultValueAllowed != null)
            {
                chkUseDefault.Checked = !String.Equals(mDataReference.DefaultValueAllowed, "0", StringComparison.OrdinalIgnoreCase);
            }
            else
            {
                chkUseDefault.Checked = false;
            }

            chkStepped.Checked = mDataReference.Stepped;

            this.EnableVarButtons();
            this.EnableFormulaButtons();
        }

        #endregion

        #region control events
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Application.Idle is a static event. The handler must be removed here, or the static
            // event keeps a reference to this form after it closes.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                Application.Idle -= new EventHandler(Application_Idle);
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Display help
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // The help file is picked in order: the 2.8.5 check first, then the 2.4 check, else
            // the third file. The topic depends on the 2.6 flag. Example: version 2.7 selects
            // PISystemExplorerUser.chm with the first topic. Marking the event handled stops the
            // default help handling.
            OSIsoft.AF.UI.AFHelp.ShowHelpTopic(FormulaDRConfig.isAF285SDKOrGreater > 0 ? "AF.chm": FormulaDRConfig.isAF24SDKOrGreater > 0 ? "PISystemExplorerUser.chm": "AFOverview.chm", isAF26SDKOrGreater ? "GUID-7BD83062-02CD-4858-8A6E-04F53C419661.html" : "FillingInTheFormulaConfigurationDialogBox.htm");
            if (hevent != null)
            {
                hevent.Handled = true;
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer-built layout; resources.ApplyResources supplies the localized text, positions
        /// and sizes. Every event handler in the class is wired here. btnOK carries
        /// DialogResult.OK, so the dialog closes unless btnOK_Click resets it. btnCancel has
        /// CausesValidation false, so cancelling does not run the editor's Validating check.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormulaDRConfig));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.labelUOM = new System.Windows.Forms.Label();
            this.btnAddDefinition = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnRemoveDefinition = new System.Windows.Forms.Button();
            this.btnRemoveAllDefinition = new System.Windows.Forms.Button();
            this.btnRemoveFormula = new System.Windows.Forms.Button();
            this.btnRemoveAllFormula = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lstDefs = new ListBoxEx.ListBoxEx();
            this.chkUseDefault = new System.Windows.Forms.CheckBox();
            this.colVariables = new System.Windows.Forms.ColumnHeader();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.MoveDown = new System.Windows.Forms.Button();
            this.MoveUp = new System.Windows.Forms.Button();
            this.lstFormulaSet = new ListBoxEx.ListBoxEx();
            this.btnNewFormula = new System.Windows.Forms.Button();
            this.chEquations = new System.Windows.Forms.ColumnHeader();
            this.txtMin = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.lblMax = new System.Windows.Forms.Label();
            this.txtMax = new System.Windows.Forms.TextBox();
            this.btnTest = new System.Windows.Forms.Button();
            this.txtOutputval = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.chkStepped = new System.Windows.Forms.CheckBox();
            this.comboUOM = new OSIsoft.AF.Asset.DataReference.MyComboBox();
            this.editControlWithCompletionAid2 = new OSIsoft.AF.UI.EditControlWithCompletionAid();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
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
            // labelUOM
            // 
            resources.ApplyResources(this.labelUOM, "labelUOM");
            this.labelUOM.Name = "labelUOM";
            // 
            // btnAddDefinition
            // 
            resources.ApplyResources(this.btnAddDefinition, "btnAddDefinition");
            this.btnAddDefinition.ImageList = this.imageList1;
            this.btnAddDefinition.Name = "btnAddDefinition";
            this.toolTip1.SetToolTip(this.btnAddDefinition, resources.GetString("btnAddDefinition.ToolTip"));
            this.btnAddDefinition.Click += new System.EventHandler(this.btnAddDefinition_Click);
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
            // btnRemoveDefinition
            // 
            resources.ApplyResources(this.btnRemoveDefinition, "btnRemoveDefinition");
            this.btnRemoveDefinition.ImageList = this.imageList1;
            this.btnRemoveDefinition.Name = "btnRemoveDefinition";
            this.toolTip1.SetToolTip(this.btnRemoveDefinition, resources.GetString("btnRemoveDefinition.ToolTip"));
            this.btnRemoveDefinition.Click += new System.EventHandler(this.btnRemoveDefinition_Click);
            // 
            // btnRemoveAllDefinition
            // 
            resources.ApplyResources(this.btnRemoveAllDefinition, "btnRemoveAllDefinition");
            this.btnRemoveAllDefinition.ImageList = this.imageList1;
            this.btnRemoveAllDefinition.Name = "btnRemoveAllDefinition";
            this.toolTip1.SetToolTip(this.btnRemoveAllDefinition, resources.GetString("btnRemoveAllDefinition.ToolTip"));
            this.btnRemoveAllDefinition.Click += new System.EventHandler(this.btnRemoveAllDefinition_Click);
            // 
            // btnRemoveFormula
            // 
            resources.ApplyResources(this.btnRemoveFormula, "btnRemoveFormula");
            this.btnRemoveFormula.ImageList = this.imageList1;
            this.btnRemoveFormula.Name = "btnRemoveFormula";
            this.toolTip1.SetToolTip(this.btnRemoveFormula, resources.GetString("btnRemoveFormula.ToolTip"));
            this.btnRemoveFormula.Click += new System.EventHandler(this.btnRemoveFormula_Click);
            // 
            // btnRemoveAllFormula
            // 
            resources.ApplyResources(this.btnRemoveAllFormula, "btnRemoveAllFormula");
            this.btnRemoveAllFormula.ImageList = this.imageList1;
            this.btnRemoveAllFormula.Name = "btnRemoveAllFormula";
            this.toolTip1.SetToolTip(this.btnRemoveAllFormula, resources.GetString("btnRemoveAllFormula.ToolTip"));
            this.btnRemoveAllFormula.Click += new System.EventHandler(this.btnRemoveAllFormula_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lstDefs);
            this.groupBox1.Controls.Add(this.chkUseDefault);
            this.groupBox1.Controls.Add(this.btnAddDefinition);
            this.groupBox1.Controls.Add(this.btnRemoveDefinition);
            this.groupBox1.Controls.Add(this.btnRemoveAllDefinition);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // lstDefs
            // 
            this.lstDefs.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            resources.ApplyResources(this.lstDefs, "lstDefs");
            this.lstDefs.Name = "lstDefs";
            this.lstDefs.SelectedIndexChanged += new System.EventHandler(this.lstDefs_SelectedIndexChanged);
            this.lstDefs.DoubleClick += new System.EventHandler(this.lstDefs_DoubleClick);
            this.lstDefs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstDefs_KeyDown);
            this.lstDefs.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lstDefs_KeyPress);
            this.lstDefs.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lstDefs_KeyUp);
            this.lstDefs.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lstDefs_MouseMove);
            // 
            // chkUseDefault
            // 
            resources.ApplyResources(this.chkUseDefault, "chkUseDefault");
            this.chkUseDefault.Name = "chkUseDefault";
            // 
            // colVariables
            // 
            resources.ApplyResources(this.colVariables, "colVariables");
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.MoveDown);
            this.groupBox2.Controls.Add(this.MoveUp);
            this.groupBox2.Controls.Add(this.lstFormulaSet);
            this.groupBox2.Controls.Add(this.btnRemoveFormula);
            this.groupBox2.Controls.Add(this.btnRemoveAllFormula);
            this.groupBox2.Controls.Add(this.btnNewFormula);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // MoveDown
            // 
            resources.ApplyResources(this.MoveDown, "MoveDown");
            this.MoveDown.ImageList = this.imageList1;
            this.MoveDown.Name = "MoveDown";
            this.toolTip1.SetToolTip(this.MoveDown, resources.GetString("MoveDown.ToolTip"));
            this.MoveDown.Click += new System.EventHandler(this.MoveDown_Click);
            // 
            // MoveUp
            // 
            resources.ApplyResources(this.MoveUp, "MoveUp");
            this.MoveUp.ImageList = this.imageList1;
            this.MoveUp.Name = "MoveUp";
            this.toolTip1.SetToolTip(this.MoveUp, resources.GetString("MoveUp.ToolTip"));
            this.MoveUp.Click += new System.EventHandler(this.MoveUp_Click);
            // 
            // lstFormulaSet
            // 
            this.lstFormulaSet.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            resources.ApplyResources(this.lstFormulaSet, "lstFormulaSet");
            this.lstFormulaSet.Name = "lstFormulaSet";
            this.lstFormulaSet.SelectedIndexChanged += new System.EventHandler(this.lstFormulaSet_SelectedIndexChanged);
            this.lstFormulaSet.DoubleClick += new System.EventHandler(this.lstFormulaSet_DoubleClick);
            this.lstFormulaSet.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstFormulaSet_KeyDown);
            this.lstFormulaSet.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lstFormulaSet_KeyPress);
            this.lstFormulaSet.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lstFormulaSet_KeyUp);
            this.lstFormulaSet.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lstFormulaSet_MouseMove);
            // 
            // btnNewFormula
            // 
            resources.ApplyResources(this.btnNewFormula, "btnNewFormula");
            this.btnNewFormula.ImageList = this.imageList1;
            this.btnNewFormula.Name = "btnNewFormula";
            this.toolTip1.SetToolTip(this.btnNewFormula, resources.GetString("btnNewFormula.ToolTip"));
            this.btnNewFormula.Click += new System.EventHandler(this.btnNewFormula_Click);
            // 
            // chEquations
            // 
            resources.ApplyResources(this.chEquations, "chEquations");
            // 
            // txtMin
            // 
            resources.ApplyResources(this.txtMin, "txtMin");
            this.txtMin.Name = "txtMin";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // lblMax
            // 
            resources.ApplyResources(this.lblMax, "lblMax");
            this.lblMax.Name = "lblMax";
            // 
            // txtMax
            // 
            resources.ApplyResources(this.txtMax, "txtMax");
            this.txtMax.Name = "txtMax";
            // 
            // btnTest
            // 
            resources.ApplyResources(this.btnTest, "btnTest");
            this.btnTest.Name = "btnTest";
            this.toolTip1.SetToolTip(this.btnTest, resources.GetString("btnTest.ToolTip"));
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // txtOutputval
            // 
            resources.ApplyResources(this.txtOutputval, "txtOutputval");
            this.txtOutputval.Name = "txtOutputval";
            this.txtOutputval.ReadOnly = true;
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.chkStepped);
            this.groupBox3.Controls.Add(this.labelUOM);
            this.groupBox3.Controls.Add(this.comboUOM);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.txtMin);
            this.groupBox3.Controls.Add(this.lblMax);
            this.groupBox3.Controls.Add(this.txtMax);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // chkStepped
            // 
            resources.ApplyResources(this.chkStepped, "chkStepped");
            this.chkStepped.Name = "chkStepped";
            this.chkStepped.UseVisualStyleBackColor = true;
            // 
            // comboUOM
            // 
            this.comboUOM.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboUOM, "comboUOM");
            this.comboUOM.Name = "comboUOM";
            this.comboUOM.ReadOnly = false;
            this.comboUOM.Sorted = true;
            // 
            // editControlWithCompletionAid2
            // 
            resources.ApplyResources(this.editControlWithCompletionAid2, "editControlWithCompletionAid2");
            this.editControlWithCompletionAid2.Editing = false;
            this.editControlWithCompletionAid2.Name = "editControlWithCompletionAid2";
            this.editControlWithCompletionAid2.SelectedText = "";
            this.editControlWithCompletionAid2.SelectionLength = 0;
            this.editControlWithCompletionAid2.SelectionStart = 0;
            this.editControlWithCompletionAid2.TabStop = false;
            this.editControlWithCompletionAid2.UseEscapeAsCancel = true;
            this.editControlWithCompletionAid2.UseReturnAsAccept = true;
            this.editControlWithCompletionAid2.Canceled += new OSIsoft.AF.UI.EditControlWithCompletionAid.CancelEventHandler(this.editControlWithCompletionAid2_Canceled);
            this.editControlWithCompletionAid2.Accepted += new OSIsoft.AF.UI.EditControlWithCompletionAid.AcceptedEventHandler(this.editControlWithCompletionAid2_Accepted);
            this.editControlWithCompletionAid2.Validating += new System.ComponentModel.CancelEventHandler(this.editControlWithCompletionAid2_Validating);
            this.editControlWithCompletionAid2.Validated += new System.EventHandler(this.editControlWithCompletionAid2_Validated);
            // 
            // FormulaDRConfig
            // 
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.editControlWithCompletionAid2);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.txtOutputval);
            this.Controls.Add(this.btnTest);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormulaDRConfig";
            this.ShowInTaskbar = false;
            this.Closed += new System.EventHandler(this.FormulaDRConfig_Closed);
            this.Load += new System.EventHandler(this.FormulaDRConfig_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


        

        /// <summary>
        /// The designer sets DialogResult to OK for this button. Resetting it to None keeps the
        /// dialog open when GetValuesFromForm fails, and its message has already been shown.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            if (!GetValuesFromForm())
            {
                DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Returns the non-empty formula rows in display order, leaving out the trailing blank row.
        /// This is the equation list that is saved and tested.
        /// </summary>
        private List<string> GetFormulaStrings()
        {
            List<String> list = new List<string>();
            if (this.lstFormulaSet != null)
            {
                for (int i = 0; i < this.lstFormulaSet.Items.Count; i++)
                {
                    if (!String.IsNullOrEmpty(this.lstFormulaSet.Items[i].ToString()))
                    {                    
                        list.Add(this.lstFormulaSet.Items[i].ToString());
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the non-empty definition rows in their sorted display order. These become
        /// Parameters on save and feed the parameter loading in Test.
        /// </summary>
        private List<string> GetDefsStrings()
        {
            List<String> list = new List<string>();
            if (this.lstDefs != null)
            {
                for (int i = 0; i < this.lstDefs.Items.Count; i++)
                {
                    if (!string.IsNullOrEmpty(this.lstDefs.Items[i].ToString()))
                    {
                        list.Add(this.lstDefs.Items[i].ToString());
                    }
                }
            }
            return list;
        }


        /// <summary>
        /// Steps run in a fixed order: suspend events, normalize the limits, save the unit, then
        /// set parameters, equations, flags, max and min, and finally call CheckDataType. The first
        /// exception shows one message and returns false. The finally block always resumes events,
        /// and reports a resume failure only if no message was shown yet. The result is true only
        /// when nothing failed.
        /// </summary>
        private bool GetValuesFromForm()
        {
            bool errorPosted = false;

            try
            {
                this.mDataReference.SuspendConfigEvents();

                NormalizeMinimumAndMaximum();

                if (!SaveUOM())
                {
                    return false;
                }

                this.mDataReference.Parameters = this.GetDefsStrings();
                this.mDataReference.Equations = this.GetFormulaStrings();
                this.mDataReference.DefaultValueAllowed = this.chkUseDefault.Checked ? "1" : "0";
                this.mDataReference.Stepped = this.chkStepped.Checked;
                // The text is parsed in the current culture and stored in invariant culture; empty
                // or unparseable text is stored as "N". NormalizeMinimumAndMaximum has already
                // blanked unparseable text, so a typed "abc" reaches here empty and becomes "N".
                if (!string.IsNullOrEmpty(this.txtMax.Text))
                {
                    try
                    {
                        double dbl = Convert.ToDouble(txtMax.Text, CultureInfo.CurrentCulture);
                        this.mDataReference.Max = dbl.ToString(CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        this.mDataReference.Max = "N";
                    }
                }
                else
                {
                    this.mDataReference.Max = "N";
                }
                if (!string.IsNullOrEmpty(this.txtMin.Text))
                {
                    try
                    {
                        double dbl = Convert.ToDouble(this.txtMin.Text, CultureInfo.CurrentCulture);
                        this.mDataReference.Min = dbl.ToString(CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        this.mDataReference.Min = "N";
                    }
                }
                else
                {
                    this.mDataReference.Min = "N";
                }

                // Runs after every property is set, so the data type check sees the final
                // configuration. Anything it throws goes to the catch block below.
                this.mDataReference.CheckDataType();

            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(this, String.Format(
                    Properties.Resources.Culture, Properties.Resources.ERR_UnableToApplyChanges, exc.Message),
                    Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                errorPosted = true;
                return false;
            }
            finally
            {
                // ResumeConfigEvents sits in the finally block so events resume on every path. Its
                // own try keeps a resume failure from escaping the finally block, and that failure
                // is reported only if no earlier error was shown.
                try
                {
                    this.mDataReference.ResumeConfigEvents();
                }
                catch (Exception exc)
                {
                    if (!errorPosted)
                    {
                        System.Windows.Forms.MessageBox.Show(this, String.Format(
                            Properties.Resources.Culture, Properties.Resources.ERR_UnableToApplyChanges, exc.Message),
                            Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        errorPosted = true;
                    }

                }
            }

            return !errorPosted;
        }

        /// <summary>
        /// Works only while the combo is visible. It looks up the combo text in the whole UOM
        /// database, not the class-filtered list shown. It assigns only when the result differs
        /// from the current unit, and every path returns true.
        /// </summary>
        private bool SaveUOM()
        {
            if (this.comboUOM.Visible)
            {
                UOMs uoms = this.mDataReference.PISystem.UOMDatabase.UOMs;
                UOM uom = uoms[this.comboUOM.Text];

                if (uom != mDataReference.UOM)
                {
                    this.mDataReference.UOM = uom;
                }
            }
            return true;
        }

        /// <summary>
        /// The remove buttons start disabled, and both Enable methods then recompute all button
        /// states. With an attribute, the title becomes "Title:(AttributeName)".
        /// </summary>
        private void FormulaDRConfig_Load(object sender, EventArgs e)
        {
            this.btnRemoveDefinition.Enabled = false;
            this.btnRemoveFormula.Enabled = false;
            this.EnableVarButtons();
            this.EnableFormulaButtons();
            if (mDataReference != null && mDataReference.Attribute != null)
            {
                this.Text = String.Format(Properties.Resources.Culture, "{0}:({1})", this.Text, mDataReference.Attribute.Name);
            }
        }

        /// <summary>
        /// Focus goes to the list and then the button before the picker opens. UpdateDefsSelection
        /// with -1 reuses the trailing blank row or appends a new row. On success the last row is
        /// selected, which is the blank row once AdjustDefinitionEmptyRow has added it.
        /// </summary>
        private void btnAddDefinition_Click(object sender, System.EventArgs e)
        {
            // Restore focus
            if (this.lstDefs != null)
            {
                this.lstDefs.Focus();
            }

            // Restore focus to Add button to prevent UI glitches while the add is being processed
            this.btnAddDefinition.Focus();

            bool bUpdated = this.UpdateDefsSelection(-1, null);
            if (bUpdated)
            {
                SelectDefs(-1);
            }
            this.AdjustDefinitionEmptyRow();            

            this.EnableVarButtons();
        }

        /// <summary>
        /// In read-only mode selection changes leave the buttons as the constructor set them;
        /// otherwise the Remove button follows the selection.
        /// </summary>
        private void lstDefs_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (this.mbIsReadOnly)
            {
                return;
            }
            this.EnableVarButtons();
        }

        /// <summary>
        /// Clearing removes the blank row too, so AdjustDefinitionEmptyRow adds a fresh one, which
        /// it also selects as the only row.
        /// </summary>
        private void btnRemoveAllDefinition_Click(object sender, System.EventArgs e)
        {
            // Restore focus
            if (this.lstDefs != null)
            {
                this.lstDefs.Focus();
            }
            
            // Restore focus to Remove All button to prevent UI glitches while the operation is being processed
            this.btnRemoveAllDefinition.Focus();

            this.lstDefs.Items.Clear();
            this.AdjustDefinitionEmptyRow();
            this.EnableVarButtons();
        }

        /// <summary>
        /// Remove All needs at least one variable, and Add needs fewer than 26. Remove needs a
        /// selected non-empty row, since GetDefsSelected(false) returns -1 on the blank row. The
        /// call at the end keeps a blank row in both modes. Example: with 26 variables used, Add is
        /// disabled and no blank row is added.
        /// </summary>
        private void EnableVarButtons()
        {
            if (!this.mbIsReadOnly)
            {
                int usedCount = GetUsedVariableCount();
                this.btnRemoveAllDefinition.Enabled = 0 < usedCount;
                this.btnAddDefinition.Enabled = usedCount < kiMaxVariableCount;
                this.btnRemoveDefinition.Enabled = 0 <= this.GetDefsSelected(false);
            }
            else
            {
                this.btnRemoveAllDefinition.Enabled = false;
                this.btnAddDefinition.Enabled = false;
                this.btnRemoveDefinition.Enabled = false;
            }

            AdjustDefinitionEmptyRow();
        }

        /// <summary>
        /// Focus goes to the list and then back to the button before the row is removed.
        /// RemoveDefinition(true) may then move focus back to this button.
        /// </summary>
        private void btnRemoveDefinition_Click(object sender, System.EventArgs e)
        {
            // Restore focus
            if (lstDefs != null)
            {
                lstDefs.Focus();
            }

            // Restore focus to btnRemoveDefinition to prevent UI glitches while the remove is being processed
            btnRemoveDefinition.Focus();

            RemoveDefinition(true);
        }

        /// <summary>
        /// Example: rows "a", "b", "c", "" with row 2 selected make GetLastFormulaRow 2, so Move Up
        /// is enabled and Move Down is not. With the blank row selected, GetFormulaSelected(false)
        /// is -1, which disables Remove, Move Up and Move Down. New Formula depends only on the
        /// cap.
        /// </summary>
        private void EnableFormulaButtons()
        {
            if (!this.mbIsReadOnly)
            {
                bool bHasFormula = 0 < this.GetFormulaCount();
                this.btnRemoveAllFormula.Enabled = bHasFormula;
                this.btnTest.Enabled = bHasFormula;
                int index = this.GetFormulaSelected(false);
                this.btnRemoveFormula.Enabled = 0 <= index;
                this.MoveUp.Enabled = 0 < index;
                this.MoveDown.Enabled = 0 <= index && index < this.GetLastFormulaRow();
                this.btnNewFormula.Enabled = kiMaxEquationCount > this.GetFormulaCount();
            }
            else
            {
                this.btnRemoveAllFormula.Enabled = false;
                this.btnTest.Enabled = false;
                this.btnRemoveFormula.Enabled = false;
                this.MoveUp.Enabled = false;
                this.MoveDown.Enabled = false;
                this.btnNewFormula.Enabled = false;
            }
        }

        /// <summary>
        /// After removing the selected row, the index steps back one if it now points past the end.
        /// Example: in [A, B, blank], removing B leaves 2 rows, so row 1, the blank, is selected.
        /// With no selection the index is -1 and nothing changes. EnableVarButtons then restores
        /// the blank row. Focus returns to the button only if a non-empty row is selected.
        /// </summary>
        private void RemoveDefinition(bool bSetFocusToBtnRemoveDefinition)
        {
            int index = this.GetDefsSelected(false);
            if (0 <= index)
            {
                this.lstDefs.Items.RemoveAt(index);
            }
            if (this.lstDefs.Items.Count <= index)
            {
                index--;
            }
            if (0 <= index)
            {
                this.SelectDefs(index);
            }

            this.EnableVarButtons();

            // Set focus to the Remove Definition button
            if (bSetFocusToBtnRemoveDefinition && 0 <= this.GetDefsSelected(false))
            {
                btnRemoveDefinition.Focus();
            }

            UpdateDefsColumnWidth();
        }

        /// <summary>
        /// Same steps as RemoveDefinition. EnableFormulaButtons does not add a blank row, so
        /// callers call AdjustFormulaEmptyRow themselves.
        /// </summary>
        private void RemoveFormula(bool bSetFocusToBtnRemoveFormula)
        {
            int index = this.GetFormulaSelected(false);
            if (0 <= index)
            {
                this.lstFormulaSet.Items.RemoveAt(index);
            }
            if (this.lstFormulaSet.Items.Count <= index)
            {
                index--;
            }
            if (0 <= index)
            {
                this.SelectFormula(index);
            }

            this.EnableFormulaButtons();

            // Set focus to the Remove Formula button
            if (bSetFocusToBtnRemoveFormula && 0 <= this.GetFormulaSelected(false))
            {
                btnRemoveFormula.Focus();
            }

            UpdateFormulaColumnWidth();
        }

        /// <summary>
        /// A full list of 26 formulas has no blank row. After one removal only 25 remain, so
        /// AdjustFormulaEmptyRow must add the blank row back.
        /// </summary>
        private void btnRemoveFormula_Click(object sender, System.EventArgs e)
        {
            // Restore focus
            if (lstFormulaSet != null)
            {
                lstFormulaSet.Focus();
            }

            // Restore focus to btnRemoveFormula to prevent UI glitches while the remove is being processed
            btnRemoveFormula.Focus();

            RemoveFormula(true);            
            AdjustFormulaEmptyRow();
        }

        /// <summary>
        /// Clearing removes the blank row as well. AdjustFormulaEmptyRow adds one back and selects
        /// it as the only row.
        /// </summary>
        private void btnRemoveAllFormula_Click(object sender, System.EventArgs e)
        {
            // Restore focus
            if (lstFormulaSet != null)
            {
                lstFormulaSet.Focus();
            }

            // Restore focus to btnRemoveAllFormula to prevent UI glitches while the remove all is being processed
            btnRemoveAllFormula.Focus();

            lstFormulaSet.Items.Clear();
            AdjustFormulaEmptyRow();
            this.EnableFormulaButtons();
        }

        /// <summary>
        /// Both boxes are parsed in the current culture. A failed or empty parse leaves the side at
        /// infinity. Reversed limits are swapped, and infinite sides are written back as empty.
        /// Example: min "10" and max "5" become min "5" and max "10". Min "x" becomes empty.
        /// </summary>
        private void NormalizeMinimumAndMaximum()
        {
            double dblMin = double.NegativeInfinity;
            double dblMax = double.PositiveInfinity;

            if (!string.IsNullOrEmpty(this.txtMin.Text))
            {
                try
                {
                    dblMin = Convert.ToDouble(this.txtMin.Text, CultureInfo.CurrentCulture);
                }
                catch
                {
                    // Just suppress error on check... 
                }
            }
            if (!string.IsNullOrEmpty(this.txtMax.Text))
            {
                try
                {
                    dblMax = Convert.ToDouble(this.txtMax.Text, CultureInfo.CurrentCulture);
                }
                catch
                {
                    // Just suppress error on check... 
                }
            }

            if (dblMin > dblMax)
            {
                double tempResult = dblMin;
                dblMin = dblMax;
                dblMax = tempResult;
            }

            if (dblMin > double.NegativeInfinity)
            {
                this.txtMin.Text = dblMin.ToString(CultureInfo.CurrentCulture);
            }
            else
            {
                this.txtMin.Text = String.Empty;
            }

            if (dblMax < double.PositiveInfinity)
            {
                this.txtMax.Text = dblMax.ToString(CultureInfo.CurrentCulture);
            }
            else
            {
                this.txtMax.Text = string.Empty;
            }
        }

        /// <summary>
        /// An empty formula list shows a message, but the test still goes on. For a template,
        /// parameter values come from the attribute templates; the defaults warning shows once per
        /// dialog, and missing values become 0.0. For an instance, values come from the live
        /// attributes. Either way the result goes into txtOutputval. The unit is appended only when
        /// a specific unit is chosen, not index 0, and the value is a value type.
        /// </summary>
        private void btnTest_Click(object sender, System.EventArgs e)
        {
            if (this.GetFormulaCount() <= 0)
            {
                System.Windows.Forms.MessageBox.Show(this, Properties.Resources.ERR_AtLeastOneFormulaNeeded, Properties.Resources.TITLE_TestResult, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            NormalizeMinimumAndMaximum();

            if (this.mDataReference.Template != null)
            {
                string[] parameterNames;
                AFAttributeTemplate[] parameterAttributes;
                UOM[] parameterUOMs;

                try
                {
                    FormulaDR.LoadTemplateParameters(this.mDataReference, this.GetDefsStrings(), out parameterNames, out parameterAttributes, out parameterUOMs);
                }
                catch (Exception exc)
                {
                    System.Windows.Forms.MessageBox.Show(this, exc.Message, Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                try
                {
                    int parameterCount = parameterAttributes.Length;
                    AFValues parameterValues = new AFValues();

                    if (!this.mbWarningAlreadyDisplayed)
                    {
                        System.Windows.Forms.MessageBox.Show(this, Properties.Resources.WARN_TestWithDefaults, Properties.Resources.TITLE_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        this.mbWarningAlreadyDisplayed = true;
                    }

                    for (int i = 0; i < parameterCount; i++)
                    {
                        AFValue value = null;

                        if (parameterAttributes[i] != null)
                        {
                            // The attribute template's value is read in the parameter's unit. A
                            // template with no attribute, or a null value, falls through to 0.0
                            // below.
                            value = new AFValue(parameterAttributes[i].GetValue(parameterUOMs[i]));
                        }

                        if (value == null || value.Value == null)
                        {
                            value = new AFValue(0.0);
                        }

                        parameterValues.Add(value);
                    }

                    // Arguments are positional. The second one is false here, while the instance
                    // branch passes the Use Default checkbox. Attributes are null because only
                    // template parameters exist. The limits go as the normalized text and the
                    // equations as the saved list.
                    AFValue result =
                        mDataReference.Calculate(
                        true,
                        false,
                        this.txtMin.Text,
                        this.txtMax.Text,
                        parameterNames,
                        null, // if template, don't pass values. 
                        parameterUOMs,
                        parameterValues,
                        this.GetFormulaStrings(),
                        SubstitutionHelper.CreateSubstituter(mDataReference, true));
                    // The appended unit is the combo text. Index 0 is the default or none label,
                    // so the 0 < SelectedIndex test leaves that label out.
                    this.txtOutputval.Text = result.Value.ToString();
                    if (0 < this.comboUOM.SelectedIndex && result.Value != null && result.Value.GetType().IsValueType)
                    {
                        this.txtOutputval.Text += " " + this.comboUOM.Text;
                    }
                }
                catch (Exception exc)
                {
                    System.Windows.Forms.MessageBox.Show(this, String.Format(
                        Properties.Resources.Culture, Properties.Resources.ERR_ErrorCalculatingResult, exc.Message),
                        Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
            }
            else
            {
                FormulaDR.FormulaParameters parameters;

                try
                {
                    parameters = FormulaDR.LoadParameters(mDataReference, this.GetDefsStrings());
                }
                catch (Exception exc)
                {
                    System.Windows.Forms.MessageBox.Show(this, exc.Message, Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                bool useDefaultParameters = this.chkUseDefault.Checked;
                try
                {
                    int parameterCount = parameters.Attributes.Length;
                    AFValues parameterValues = new AFValues();

                    for (int i = 0; i < parameterCount; i++)
                    {
                        AFAttribute attribute = parameters.Attributes[i];
                        // A parameter without an attribute contributes null, keeping the values
                        // aligned by position with the names and units.
                        parameterValues.Add(attribute != null ? attribute.GetValue(parameters.UOMs[i]) : null);
                    }

                    AFValue result =
                        mDataReference.Calculate(
                        true,
                        useDefaultParameters,
                        this.txtMin.Text,
                        this.txtMax.Text,
                        parameters.Names,
                        parameters.Attributes,
                        parameters.UOMs,
                        parameterValues,
                        this.GetFormulaStrings(),
                        SubstitutionHelper.CreateSubstituter(mDataReference, true));
                    this.txtOutputval.Text = result.Value.ToString();
                    if (0 < this.comboUOM.SelectedIndex && result.Value != null && result.Value.GetType().IsValueType)
                    {
                        this.txtOutputval.Text += " " + this.comboUOM.Text;
                    }
                }
                catch (Exception exc)
                {
                    System.Windows.Forms.MessageBox.Show(this, String.Format(
                        Properties.Resources.Culture, Properties.Resources.ERR_ErrorCalculatingResult, exc.Message),
                        Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
            }

        }

        /// <summary>
        /// Exceptions from refreshing the buttons are swallowed, so a selection change never fails.
        /// </summary>
        private void lstFormulaSet_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                this.EnableFormulaButtons();
            }
            catch (Exception)
            {
            }
        }

        private void AddFormulaString(string str)
        {
            AddFormulaString(str, false);
        }

        /// <summary>
        /// Empty strings are added only when bAddEmpty is true, and only AdjustFormulaEmptyRow
        /// passes true. The column width is recomputed because a new row may bring up the scroll
        /// bar.
        /// </summary>
        private void AddFormulaString(string str, bool bAddEmpty)
        {
            if (this.lstFormulaSet != null)
            {
                if (bAddEmpty || !string.IsNullOrEmpty(str))
                {
                    lstFormulaSet.Items.Add(str);
                }
            }
            UpdateFormulaColumnWidth();
        }

        private void AddDefsString(string str)
        {
            AddDefsString(str, false);
        }

        /// <summary>
        /// Same rule for definitions: only AdjustDefinitionEmptyRow adds the blank row. Loaded and
        /// edited rows come through the one-argument overload.
        /// </summary>
        private void AddDefsString(string str, bool bAddEmpty)
        {
            if (this.lstDefs != null)
            {
                if (bAddEmpty || !string.IsNullOrEmpty(str))
                {
                    lstDefs.Items.Add(str);
                }
            }
            UpdateDefsColumnWidth();
        }

        /// <summary>
        /// Splits at the first FormulaDR.AssignSeparators character into at most two parts. The
        /// left part is returned as the variable, and the rest, further separators included, goes
        /// to assigned. Text with no separator yields an empty variable and an empty assigned
        /// value.
        /// </summary>
        private static string GetVariable(string str, out string assigned)
        {
            assigned = String.Empty;
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }
            string[] strings = str.Split(FormulaDR.AssignSeparators, 2);
            string variable = string.Empty;
            if (2 == strings.Length)
            {
                variable = strings[0];
                assigned = strings[1];
            }

            return variable;
        }

        /// <summary>
        /// Splits the row on ';'. The first segment gives the variable and its attribute text, and
        /// the right side of the second segment gives the unit. The left side of the second
        /// segment, the UOM key, is ignored, as are any later segments. Rows built by
        /// UpdateDefsSelection have exactly these two segments.
        /// </summary>
        private static string GetVariable(string str, out string attribute, out string uom)
        {
            attribute = string.Empty;
            uom = string.Empty;
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }
            string variable = string.Empty;
            string[] assigns = str.Split(new char[] { ';'});
            if (0 < assigns.Length)
            {
                variable = GetVariable(assigns[0], out attribute);
                if (1 < assigns.Length)
                {
                    uom = string.Empty;
                    GetVariable(assigns[1], out uom);
                }
            }

            return variable;
        }

        /// <summary>
        /// Returns the number of non-empty rows minus one, or -1 when there are none. Because the
        /// only blank row sits last, this equals the index of the last formula. Example: ["a", "b",
        /// ""] gives 1.
        /// </summary>
        private int GetLastFormulaRow()
        {
            int lastIndex = -1;

            if (this.lstFormulaSet != null)
            {
                for (int i = 0; i < lstFormulaSet.Items.Count; i++)
                {
                    if (!String.IsNullOrEmpty(lstFormulaSet.Items[i].ToString()))
                    {
                        lastIndex++;
                    }
                }
            }
            return lastIndex;
        }

        /// <summary>
        /// Returns the selected index, or -1. A blank selected row counts only when
        /// bIncludeEmptyRow is true. Edit paths pass true so the blank row can be typed into, and
        /// button-state checks pass false.
        /// </summary>
        private int GetFormulaSelected(bool bIncludeEmptyRow)
        {
            if (this.lstFormulaSet != null && 0 <= this.lstFormulaSet.SelectedIndex)
            {
                if (bIncludeEmptyRow || !string.IsNullOrEmpty(this.lstFormulaSet.Items[this.lstFormulaSet.SelectedIndex].ToString()))
                {
                    return this.lstFormulaSet.SelectedIndex;
                }
            }

            return -1;
        }

        /// <summary>
        /// Same rule for definitions. Double-click and F2 pass true so the blank row opens the
        /// picker for a new definition.
        /// </summary>
        private int GetDefsSelected(bool bIncludeEmptyRow)
        {
            if (this.lstDefs != null && 0 <= this.lstDefs.SelectedIndex)
            {
                if (bIncludeEmptyRow || !string.IsNullOrEmpty(this.lstDefs.Items[this.lstDefs.SelectedIndex].ToString()))
                {
                    return this.lstDefs.SelectedIndex;
                }
            }

            return -1;
        }

        /// <summary>
        /// A negative index means the last row. Out-of-range values and an empty list leave the
        /// selection unchanged.
        /// </summary>
        private void SelectFormula(int index)
        {
            if (this.lstFormulaSet != null)
            {
                if (index < 0)
                {
                    index = lstFormulaSet.Items.Count - 1;
                }
                if (0 <= index && index < lstFormulaSet.Items.Count)
                {
                    lstFormulaSet.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// Same rule for definitions: negative selects the last row, usually the blank one.
        /// </summary>
        private void SelectDefs(int index)
        {
            if (this.lstDefs != null)
            {
                if (index < 0)
                {
                    index = lstDefs.Items.Count - 1;
                }
                if (0 <= index && index < lstDefs.Items.Count)
                {
                    lstDefs.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// Compares variable names without case. Returns the first matching row, or -1 for empty
        /// input or no match. UpdateDefsSelection uses it to find a row again after sorting.
        /// </summary>
        private int FindDefinitionVariable(string inVariable)
        {
            if (string.IsNullOrEmpty(inVariable))
            {
                return -1;
            }

            inVariable = inVariable.ToUpperInvariant();
            int rc = -1;
            for (int i = 0; i < lstDefs.Items.Count; i++)
            {
                string str = lstDefs.Items[i].ToString();
                string attribute = string.Empty;
                string uom = string.Empty;
                string var = GetVariable(str, out attribute, out uom).ToUpperInvariant();
                if (var == inVariable)
                {
                    rc = i;
                    break;
                }
            }

            return rc;
        }

        /// <summary>
        /// Swaps the selected formula with the row above it as strings, then selects the moved row.
        /// Only a non-empty row below the top moves. Focus stays on Move Up while it remains
        /// enabled, and moves to Move Down once the row reaches the top.
        /// </summary>
        private void MoveUp_Click(object sender, System.EventArgs e)
        {
            // Restore focus
            if (lstFormulaSet != null)
            {
                lstFormulaSet.Focus();
            }

            // Restore focus to MoveUp button to prevent UI glitches while the MoveUp is being processed
            MoveUp.Focus();

            int start = this.GetFormulaSelected(false);
            if (0 < start)
            {
                string current = lstFormulaSet.Items[start].ToString();
                string other = lstFormulaSet.Items[start - 1].ToString();
                lstFormulaSet.Items[start] = other;
                lstFormulaSet.Items[start - 1] = current;
                start--;
                this.SelectFormula(start);
            }

            this.EnableFormulaButtons();
        
            // If still able to MoveUp, set focus to MoveUp button
            if (MoveUp.Enabled)
            {
                MoveUp.Focus();
            }
            // Otherwise, the MoveUp button is disabled due to the moved item being at the top, so set focus to MoveDown
            else
            {
                MoveDown.Focus();
            }
        }

        /// <summary>
        /// The bound is GetLastFormulaRow, so a formula never swaps with the trailing blank row.
        /// Example: with ["a", "b", ""] and row 1 selected, 1 &lt; 1 is false and nothing moves.
        /// </summary>
        private void MoveDown_Click(object sender, System.EventArgs e)
        {
            // Restore focus
            if (lstFormulaSet != null)
            {
                lstFormulaSet.Focus();
            }

            // Restore focus to MoveDown button to prevent UI glitches while the MoveDown is being processed
            MoveDown.Focus();

            int start = this.GetFormulaSelected(false);
            if (0 <= start && start < this.GetLastFormulaRow())
            {
                string current = lstFormulaSet.Items[start].ToString();
                string other = lstFormulaSet.Items[start + 1].ToString();
                lstFormulaSet.Items[start] = other;
                lstFormulaSet.Items[start + 1] = current;
                start++;
                this.SelectFormula(start);
            }

            this.EnableFormulaButtons();

            // If still able to MoveDown, set focus to MoveDown button
            if (MoveDown.Enabled)
            {
                MoveDown.Focus();
            }
            // Otherwise, the MoveDown button is disabled due to the moved item being at the bottom, so set focus to MoveUp
            else
            {
                MoveUp.Focus();
            }
        }
        /// <summary>
        /// Ignored in read-only mode or while the editor is already showing. The blank row is
        /// included, so double-clicking it starts a new formula in that row.
        /// </summary>
        private void lstFormulaSet_DoubleClick(object sender, System.EventArgs e)
        {
            if (this.mbIsReadOnly)
            {
                return;
            }
            if (editControlWithCompletionAid2.Visible)
            {
                return;
            }
            int index = this.GetFormulaSelected(true);
            if (0 <= index)
            {
                lstFormulaSet.StartEditing(this.editControlWithCompletionAid2, index);
            }
        }

        /// <summary>
        /// Clicking the Variables parent item clears the editor text unless exactly one formula row
        /// is selected.
        /// </summary>
        private void menuItemDefault_Click(object sender, EventArgs e)
        {
            if (this.lstFormulaSet.SelectedItems.Count != 1)
            {
                this.editControlWithCompletionAid2.Text = String.Empty;
            }
        }

        private void menuItem_VariableClick(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;

            if (this.mbIsReadOnly)
            {
                return;
            }
            try
            {
                // Any selected text is cut first. The item text then goes in at the caret. A space
                // is put before it if the previous character is a letter or digit and the text
                // starts with a letter. A space is put after it if the character at the caret is a
                // letter or digit, is not the last character, and the text ends with a letter.
                // Example: "C+D" with the caret at 0 and item "A" becomes "A C+D", caret at 2.
                int selStart = this.editControlWithCompletionAid2.SelectionStart;
                int selLength = this.editControlWithCompletionAid2.SelectionLength;
                if (0 < selLength)
                {
                    this.mFunctions.FindStringExact(this.editControlWithCompletionAid2.SelectedText);
                    this.editControlWithCompletionAid2.Cut();
                }

                StringBuilder tmp = new StringBuilder();
                tmp.Append(this.editControlWithCompletionAid2.Text);
                string txt = item.Text;
                if (0 < selStart && char.IsLetterOrDigit(this.editControlWithCompletionAid2.Text[selStart - 1]) && 0 < txt.Length && char.IsLetter(txt, 0))
                {
                    txt = ksSpace + txt;
                }
                if (0 <= selStart && selStart < this.editControlWithCompletionAid2.Text.Length - 1
                    && char.IsLetterOrDigit(this.editControlWithCompletionAid2.Text[selStart])
                    && 0 < txt.Length && char.IsLetter(txt, txt.Length - 1))
                {
                    txt = txt + ksSpace;
                }
                tmp.Insert(selStart, txt);
                this.editControlWithCompletionAid2.Text = tmp.ToString();
                selStart = selStart + txt.Length;
                this.editControlWithCompletionAid2.SelectionStart = selStart;
                this.editControlWithCompletionAid2.SelectionLength = 0;
            }
            catch
            {
                // Any failure clears the editor text rather than leaving a half-done insert. Focus
                // returns to the editor in every case.
                this.editControlWithCompletionAid2.Text = String.Empty;
            }
            this.editControlWithCompletionAid2.TextFocus();
        }

        private void menuItem_OperatorClick(object sender, EventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (this.mbIsReadOnly)
            {
                return;
            }
            try
            {
                int selStart = this.editControlWithCompletionAid2.SelectionStart;
                int selLength = this.editControlWithCompletionAid2.SelectionLength;
                if (0 < selLength)
                {
                    this.mFunctions.FindStringExact(this.editControlWithCompletionAid2.SelectedText);
                    this.editControlWithCompletionAid2.Cut();
                }

                StringBuilder tmp = new StringBuilder();
                tmp.Append(this.editControlWithCompletionAid2.Text);
                // The unary-minus entry inserts a plain "-". Word operators such as "and" get the
                // same spacing as variables; symbol operators do not start or end with a letter,
                // so they are never padded. Example: the caret right after "A" with "and" inserts
                // " and".
                string txt = item.Text != ksMenuMinusSign ? item.Text : "-";
                if (0 < selStart && char.IsLetterOrDigit(this.editControlWithCompletionAid2.Text[selStart - 1]) && 0 < txt.Length && char.IsLetter(txt, 0))
                {
                    txt = ksSpace + txt;
                }
                if (0 <= selStart && selStart < this.editControlWithCompletionAid2.Text.Length - 1
                    && char.IsLetterOrDigit(this.editControlWithCompletionAid2.Text[selStart])
                    && 0 < txt.Length && char.IsLetter(txt, txt.Length - 1))
                {
                    txt = txt + ksSpace;
                }
                tmp.Insert(selStart, txt);
                this.editControlWithCompletionAid2.Text = tmp.ToString();
                selStart = selStart + txt.Length;
                this.editControlWithCompletionAid2.SelectionStart = selStart;
                this.editControlWithCompletionAid2.SelectionLength = 0;
            }
            catch
            {
                this.editControlWithCompletionAid2.Text = String.Empty;
            }
            this.editControlWithCompletionAid2.TextFocus();
        }

        private void menuItem_FunctionClick(object sender, EventArgs e)
        {
            if (this.mbIsReadOnly)
            {
                return;
            }
            MenuItem item = sender as MenuItem;
            try
            {
                // Appends "()" and leaves the caret between the parentheses. If the selected text
                // exactly matches a function name, only the name is replaced and no parentheses
                // are added. Example: with a function named F in empty text, you get "F()" with
                // the caret at 2. No spacing rules apply here.
                bool bInsertParen = true;
                int selStart = this.editControlWithCompletionAid2.SelectionStart;
                int selLength = this.editControlWithCompletionAid2.SelectionLength;
                if (0 < selLength)
                {
                    int index = this.mFunctions.FindStringExact(this.editControlWithCompletionAid2.SelectedText);
                    bInsertParen = (0 > index);
                    this.editControlWithCompletionAid2.Cut();
                }

                StringBuilder tmp = new StringBuilder();
                tmp.Append(this.editControlWithCompletionAid2.Text);
                string txt = item.Text;
                if (bInsertParen)
                {
                    txt += "()";
                }
                tmp.Insert(selStart, txt);
                this.editControlWithCompletionAid2.Text = tmp.ToString();
                selStart = selStart + txt.Length;
                if (bInsertParen)
                {
                    selStart--;
                }
                this.editControlWithCompletionAid2.SelectionStart = selStart;
                this.editControlWithCompletionAid2.SelectionLength = 0;
            }
            catch
            {
                this.editControlWithCompletionAid2.Text = String.Empty;
            }
            this.editControlWithCompletionAid2.TextFocus();
        }

        private void editControlWithCompletionAid2_Accepted(object sender, OSIsoft.AF.UI.AcceptedEventArgs e)
        {
            // Validates runs Compiles and may rewrite the editor text with corrected keyword case.
            // On success the row is committed and idle cleanup is flagged. On failure Accepted is
            // false and editing continues.
            e.Accepted = this.Validates();
            if (e.Accepted)
            {
                this.lstFormulaSet.EndEditing(true);
                this.ClearEditControl = true;
            }
        }

        private void editControlWithCompletionAid2_Canceled(object sender)
        {
            // Discards the edit and flags the idle cleanup, which hides the editor and restores
            // the list.
            this.lstFormulaSet.EndEditing(false);
            this.ClearEditControl = true;
        }

        private void lstDefs_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (this.mbIsReadOnly)
            {
                return;
            }
            // Typing a letter opens the attribute picker for that variable, upper-cased. An unused
            // letter fills the blank row or adds a new one. A letter already in use selects and
            // edits its row. Other keys are left unhandled.
            if (char.IsLetter(e.KeyChar))
            {
                string var = e.KeyChar.ToString().ToUpperInvariant();
                e.Handled = true;

                Hashtable inUse = GetUsedVariables();
                if (!inUse.Contains(var))
                {
                    UpdateDefsSelection(-1, var);
                }
                else
                {
                    int index = this.FindDefinitionVariable(var);
                    if (0 <= index)
                    {
                        this.SelectDefs(index);
                        UpdateDefsSelection(index, var);
                    }
                }
                this.EnableVarButtons();
            }

        }

        private void lstFormulaSet_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (this.mbIsReadOnly)
            {
                return;
            }
            // Control characters, such as Enter and Backspace, are left to the list.
            if (char.IsControl(e.KeyChar))
            {
                return;
            }
            // With a row selected, blank included, a letter or digit replaces the row text with
            // that character and sets the caret start to 2. Other printable keys open the existing
            // text with the caret at 0, and are not inserted. With no selection, a letter or digit
            // opens a new row through StartNewRow.
            int index = GetFormulaSelected(true);
            int selStart = 0;
            if (0 <= index)
            {
                string str = lstFormulaSet.Items[index].ToString();
                if (char.IsLetterOrDigit(e.KeyChar))
                {
                    selStart = 2;
                    str = e.KeyChar.ToString();
                }
                lstFormulaSet.StartEditing(this.editControlWithCompletionAid2, index, str);
                e.Handled = true;
            }
            else
            {
                if (char.IsLetterOrDigit(e.KeyChar))
                {
                    if( this.StartNewRow(e.KeyChar.ToString()) )
                    {
                        selStart = 2;
                    }
                    e.Handled = true;
                }
            }

            if (e.Handled)
            {
                this.editControlWithCompletionAid2.SelectionStart = selStart;
            }
        }

        private void lstFormulaSet_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Makes sure the blank row exists before the key is processed. F2 and Delete are
            // marked handled so the list does not act on them; KeyUp does the work.
            AdjustFormulaEmptyRow();

            e.Handled = e.KeyCode == Keys.F2 || e.KeyCode == Keys.Delete;
        }

        /// <summary>
        /// Counts non-empty rows only, so the blank row never counts toward the cap.
        /// </summary>
        private int GetFormulaCount()
        {
            int count = 0;

            if (lstFormulaSet != null)
            {
                for (int i = 0; i < lstFormulaSet.Items.Count; i++)
                {
                    if (!String.IsNullOrEmpty(lstFormulaSet.Items[i].ToString()))
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        private void lstFormulaSet_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // F2 starts editing the selected row, blank included. Delete removes the selected row
            // only when its index is below GetLastFormulaRow. Example: with ["a", "b", ""], Delete
            // on row 0 removes "a", while on row 1 it does nothing.
            int index = GetFormulaSelected(true);
            if (0 <= index)
            {
                if (e.KeyCode == Keys.F2)
                {
                    lstFormulaSet.StartEditing(editControlWithCompletionAid2, index);
                    e.Handled = true;
                    return;
                }
                if (e.KeyCode == Keys.Delete)
                {
                    if (index < this.GetLastFormulaRow())
                    {
                        this.RemoveFormula(false);
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// The tooltip shows the full text of the row under the mouse. It is reset only when the
        /// text changes, so it is not reset on every mouse move. It is cleared when the mouse is
        /// off the rows.
        /// </summary>
        private void lstDefs_MouseMove(object sender, MouseEventArgs e)
        {
            string oldTip = this.toolTip1.GetToolTip(this.lstDefs);
            int index = lstDefs.IndexFromPoint(e.X, e.Y);
            if (0 <= index)
            {
                string newTip = lstDefs.Items[index].ToString();
                if (oldTip != newTip)
                {
                    this.toolTip1.SetToolTip(this.lstDefs, newTip);
                }
            }
            else
            {
                this.toolTip1.SetToolTip(this.lstDefs, string.Empty);
            }
        }

        private void lstFormulaSet_MouseMove(object sender, MouseEventArgs e)
        {
            string oldTip = this.toolTip1.GetToolTip(this.lstFormulaSet);
            int index = lstFormulaSet.IndexFromPoint(e.X, e.Y);
            if (0 <= index)
            {
                string newTip = lstFormulaSet.Items[index].ToString();
                if (oldTip != newTip)
                {
                    this.toolTip1.SetToolTip(this.lstFormulaSet, newTip);
                }
            }
            else
            {
                this.toolTip1.SetToolTip(this.lstFormulaSet, string.Empty);
            }
        }

        /// <summary>
        /// Checks run in order, and the first failure shows a message and returns false.
        /// convertedFormula starts as the input text and becomes the case-corrected text once the
        /// parenthesis check passes. The checks are: empty text, a leading '=', doubled operators,
        /// invalid characters outside quotes, unbalanced parentheses, the token-adjacency rules,
        /// and the formula cap.
        /// </summary>
        private bool Compiles(string text, out string convertedFormula)
        {
            bool rc = false;
            convertedFormula = text;
            try
            {
                if (string.IsNullOrEmpty(text))
                {
                    throw new System.InvalidOperationException(Properties.Resources.ERR_FormulaCannotBeEmpty);
                }

                if (text[0] == '=')
                {
                    throw new System.InvalidOperationException(Properties.Resources.ERR_FormulaCannotBeginWithEquals);
                }

                if (regexDoubleCharacters.IsMatch(text))
                {
                    throw new System.InvalidOperationException(Properties.Resources.ERR_IllegalPairOfOperators);
                }

                string strippedText = RemoveQuotedStrings(text);
                // The reported character and its 1-based position come from the raw text. The
                // quote-stripped text only decides whether to fail, so quoted text may hold any of
                // these characters.
                int invalidStart = text.IndexOfAny(InvalidChars);
                if (0 <= invalidStart)
                {
                    if (strippedText.IndexOfAny(InvalidChars) >= 0) // Check for invalid chars unless they are inside a string
                    {
                        throw new System.InvalidOperationException(String.Format(Properties.Resources.Culture, Properties.Resources.ERR_IllegalCharacters, text[invalidStart], invalidStart + 1));
                    }
                }
                // Counts parentheses outside quotes and stops at the first negative, so ")(" stays
                // at -1 instead of returning to 0. Example: "(A+B" ends at 1, and both fail as
                // unbalanced.
                int count = 0;
                for (int i = 0; i < strippedText.Length; i++)
                {
                    if (strippedText[i] == '(')
                    {
                        count++;
                    }
                    else if (strippedText[i] == ')')
                    {
                        count--;
                    }
                    if (count < 0)
                    {
                        break;
                    }
                }
                if (0 != count)
                {
                    throw new System.InvalidOperationException(Properties.Resources.ERR_UnbalancedParens);
                }

                convertedFormula = KeyWords.CorrectEquationCase(text);

                // The loop stops at Length - 2 because each step reads the next character. Each
                // double quote flips the in-string state, and characters inside quotes are not
                // checked.
                bool insideQuote = false;
                for (int i = 0; i <= convertedFormula.Length - 2; i++)
                {
                    // Skip double quoted strings
                    if (convertedFormula[i] == '\"')
                    {
                        insideQuote = !insideQuote;
                    }

                    if (!insideQuote)
                    {
                        char currentChar = convertedFormula[i];

                        // FYI start index is zero based, while displayed IndexOf error messages are one based.
                        string substitution;
                        // When '%' begins a substitution that SubstitutionHelper recognizes, is
                        // longer than four characters, and has letters at offsets 1 and 2, the
                        // whole token is skipped. The loop's own increment adds the last step.
                        if (currentChar == '%' && SubstitutionHelper.TryGetSubstitutionFrom(convertedFormula, i, out substitution) && substitution.Length > 4 && Char.IsLetter(substitution[1]) && Char.IsLetter(substitution[2]))
                        {
                            i += substitution.Length - 1;
                            continue; // Reset checking as we are between token markers
                        }

                        char nextChar = convertedFormula[i + 1];

                        //Check if its a Variable (single uppercase letter), and also check that the next char is an uppercase letter
                        if (Char.IsLetter(currentChar) && Char.IsLetter(nextChar) && Char.IsUpper(currentChar) && Char.IsUpper(nextChar))
                        {
                            throw new System.InvalidOperationException(Properties.Resources.ERR_VariablesNeedOperators);
                        }

                        //Check if its a Number, and also check that the next char is a letter
                        if (Char.IsDigit(currentChar) && Char.IsLetter(nextChar))
                        {
                            throw new System.InvalidOperationException(Properties.Resources.ERR_ContantsNeedOperators);
                        }

                        //Check if its a letter, and also check that the next char is a Digit
                        if (Char.IsLetter(currentChar) && Char.IsDigit(nextChar))
                        {
                            throw new System.InvalidOperationException(Properties.Resources.ERR_ContantsNeedOperators);
                        }
                    }
                }

                // Fails when the list already holds more than 26 non-empty rows. This count comes
                // from the list, not from the text being checked.
                if (convertedFormula.Length > 0 && GetFormulaCount() > kiMaxEquationCount)
                {
                    throw new System.InvalidOperationException(String.Format(Properties.Resources.Culture, Properties.Resources.ERR_MaxFormulas, kiMaxEquationCount));
                }
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(this, exc.Message, Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                rc = true;
            }
            return !rc;
        }

        /// <summary>
        /// Drops each double quote and everything between a pair. An unmatched quote drops the rest
        /// of the text. Example: A+"x;y" becomes A+, so the parenthesis and invalid-character
        /// checks ignore quoted content.
        /// </summary>
        private static string RemoveQuotedStrings(string inText)
        {
            bool isInString = false;
            StringBuilder outText = new StringBuilder(inText.Length);
            foreach (char item in inText)
            {
                if (item == '"') // Do not append a string token, but instead toggle string parsing through the text.
                {
                    isInString = !isInString;
                    continue;
                }

                if (!isInString) // Skip appending any characters found within strings
                {
                    outText.Append(item);
                }
            }

            return outText.ToString();
        }

        private bool StartNewRow(string startingString)
        {
            // Refuses with a message at the cap. Otherwise it opens the last row, the blank one
            // when present, with the given starting text; a null starting text becomes empty.
            if (this.GetFormulaCount() >= kiMaxEquationCount)
            {
                System.Windows.Forms.MessageBox.Show(this, String.Format(Properties.Resources.Culture, Properties.Resources.ERR_MaxEquations, kiMaxEquationCount), Properties.Resources.TITLE_Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            if (startingString == null)
            {
                startingString = String.Empty;
            }
            if (this.lstFormulaSet != null)
            {
                lstFormulaSet.StartEditing(this.editControlWithCompletionAid2, lstFormulaSet.Items.Count - 1, startingString);
                return true;
            }

            return false;
        }

        private void btnNewFormula_Click(object sender, System.EventArgs e)
        {
            // Restore focus
            if (lstFormulaSet != null)
            {
                lstFormulaSet.Focus();
            }

            // Restore focus to New Formula button to prevent UI glitches while the new is being processed
            btnNewFormula.Focus();

            // Opens the editor on the last row and selects it. The two flags tell the next idle
            // cleanup to reselect the blank row if the editor came up, and to return focus to this
            // button.
            this.StartNewRow(string.Empty);
            this.SelectFormula(-1);

            mbSelectFormulaEmptyRow = editControlWithCompletionAid2 != null && editControlWithCompletionAid2.Visible;
            mbNewFormulaFocus = true;

            this.EnableFormulaButtons();
        }

        private bool UpdateDefsSelection(int index, string initialVariable)
        {
            bool rc = false;

            if (this.lstDefs == null)
            {
                return rc;

            }
            try
            {
                // A negative index means add: the trailing blank row is reused if there is one.
                // With no row to use and all 26 letters taken, the error is shown and false
                // returned.
                if (0 > index)
                {
                    int count = lstDefs.Items.Count;
                    if (0 != count && String.IsNullOrEmpty(lstDefs.Items[count - 1].ToString()))
                    {
                        index = count - 1;
                    }
                }
                Hashtable usedAttributes = null;
                Hashtable usedVariables = GetUsedVariables(out usedAttributes);

                if (0 > index && kiMaxVariableCount <= usedVariables.Count)
                {
                    MessageBox.Show(
                        this,
                        Properties.Resources.ERR_AllVariablesInUse,
                        Properties.Resources.TITLE_Error,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return false;
                }

                if (null == mDlg)
                {
                    mDlg = new OtherAttributeDlg();
                }
                string str = string.Empty;
                if (0 <= index && index < lstDefs.Items.Count)
                {
                    str = lstDefs.Items[index].ToString();
                }
                string attribute = string.Empty;
                string uom = string.Empty;
                // The picker starts with the row's variable, attribute and unit, with
                // initialVariable overriding the variable. It also gets the used variables and
                // attributes.
                string var = GetVariable(str, out attribute, out uom);
                mDlg.Owner = this;
                if (!string.IsNullOrEmpty(initialVariable))
                {
                    var = initialVariable;
                }
                mDlg.InitialVariable(var);
                mDlg.InitialAttribute(attribute);
                mDlg.InitialUOM(uom);
                mDlg.UsedAttributes = usedAttributes;
                mDlg.UsedVariables = usedVariables;
                if (this.mDataReference != null)
                {
                    mDlg.DataReference = this.mDataReference;
                }

                if (DialogResult.OK == mDlg.ShowDialog())
                {
                    // The row is written as "variable=attribute", with ";UOM=unit" appended when a
                    // unit was chosen. It replaces the row at index, or is appended when there is
                    // none.
                    StringBuilder defBld = new StringBuilder();
                    defBld.AppendFormat("{0}={1}", mDlg.GetVariableChoice(), mDlg.GetAttributeChoice());
                    string attrUOM = mDlg.GetUOMChoice();
                    if (!String.IsNullOrEmpty(defBld.ToString()))
                    {
                        if (!String.IsNullOrEmpty(attrUOM))
                        {
                            defBld.AppendFormat(";{0}={1}", ksUOMText, attrUOM);
                        }
                        if (0 <= index && index < this.lstDefs.Items.Count)
                        {
                            this.lstDefs.Items[index] = defBld.ToString();
                        }
                        else
                        {
                            this.AddDefsString(defBld.ToString());
                        }

                        if (0 > index)
                        {
                            index = this.lstDefs.Items.Count - 1;
                        }
                        // Sorting moves rows, so the index worked out above is replaced by a fresh
                        // lookup of the chosen variable before selecting. Any exception is
                        // swallowed and false returned, and the picker is always disposed in the
                        // finally block.
                        this.AdjustDefinitionEmptyRow();
                        this.lstDefs.Sort(true);
                        index = this.FindDefinitionVariable(mDlg.GetVariableChoice());
                        this.SelectDefs(index);
                        rc = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (null != mDlg)
                {
                    mDlg.Dispose();
                    mDlg = null;
                }
            }

            return rc;
        }

        private void lstDefs_DoubleClick(object sender, EventArgs e)
        {
            if (this.mbIsReadOnly)
            {
                return;
            }
            // The blank row is included, so double-clicking it adds a definition while
            // double-clicking a filled row edits it. The buttons are refreshed whether or not the
            // picker was accepted.
            int index = this.GetDefsSelected(true);
            if (0 <= index)
            {
                this.UpdateDefsSelection(index, null);
            }
            EnableVarButtons();
        }

        private void lstDefs_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // F2 and Delete are marked handled so the list does not act on them; lstDefs_KeyUp
            // does the work.
            e.Handled = e.KeyCode == Keys.F2 || e.KeyCode == Keys.Delete;
        }

        private void lstDefs_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // F2 opens the picker for the selected row, blank included, or with -1 when nothing is
            // selected. Delete removes the selected non-empty row without moving focus to the
            // Remove button.
            if (e.KeyCode == Keys.F2)
            {
                e.Handled = true;
                this.UpdateDefsSelection(this.GetDefsSelected(true), null);
                EnableVarButtons();
                return;
            }
            if (e.KeyCode == Keys.Delete)
            {
                e.Handled = true;
                this.RemoveDefinition(false);
            }
        }

        private void FormulaDRConfig_Closed(object sender, System.EventArgs e)
        {
            // Disposes the picker if one is still held when the dialog closes; UpdateDefsSelection
            // normally disposes it itself.
            if (null != mDlg)
            {
                mDlg.Dispose();
                mDlg = null;
            }
        }

        /// <summary>
        /// Do the formula equation validation.
        /// </summary>
        /// <returns>Returns true if the formula is valid.</returns>
        protected bool Validates()
        {
            // Trims the editor text and runs Compiles on it. On success the case-corrected text is
            // written back into the editor, so the list gets that version when editing ends.
            // Returns false on failure, after Compiles has shown its message.
            bool rc = false;
            string text = editControlWithCompletionAid2.Text.Trim();
            try
            {
                string tmp = string.Empty;
                rc = this.Compiles(text, out tmp);
                if (rc)
                {
                    this.editControlWithCompletionAid2.Text = tmp;
                }
            }
            catch (Exception)
            {
            }
            return rc;
        }

        private void editControlWithCompletionAid2_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Checks only while the editor is visible and editing. Setting Cancel keeps focus in
            // the editor until the formula passes.
            if (this.editControlWithCompletionAid2.Visible && this.editControlWithCompletionAid2.Editing)
            {
                e.Cancel = !Validates();
            }
        }

        private void editControlWithCompletionAid2_Validated(object sender, EventArgs e)
        {
            // Commits the row if the editor is still visible, then flags the idle cleanup in every
            // case.
            if (this.editControlWithCompletionAid2.Visible)
            {
                this.lstFormulaSet.EndEditing(true);
            }
            this.ClearEditControl = true;
        }
        #endregion

    }


    #region my combobox inner class
    /// <summary>
    /// A combo that looks read-only without setting Enabled false. While ReadOnly is set, mouse
    /// move, click and double-click messages never reach the base handler, so the list cannot drop
    /// down or change with the mouse.
    /// </summary>
    class MyComboBox : ComboBox
    {
        const int WM_PAINT = 0xF;
        const int WM_MOUSEMOVE = 0x200;
        const int WM_LBUTTONDBLCLK = 0x203;
        const int WM_MBUTTONDBLCLK = 0x209;
        const int WM_RBUTTONDBLCLK = 0x206;
        const int WM_LBUTTONDOWN = 0x201;
        const int WM_MBUTTONDOWN = 0x207;
        const int WM_RBUTTONDOWN = 0x204;
        const int WM_KEYDOWN = 0x100;

        /// <summary>
        /// Defaults to false. The constructor sets it in read-only mode, and WndProc reads it on
        /// each message.
        /// </summary>
        public bool ReadOnly
        {
            get;
            set;
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                case WM_KEYDOWN:  //not ideal but disables keyboard inuput ... makes readonly seem readonly            
                    break;
                case WM_MOUSEMOVE:
                case WM_LBUTTONDBLCLK:
                case WM_MBUTTONDBLCLK:
                case WM_RBUTTONDBLCLK:
                case WM_LBUTTONDOWN:
                case WM_MBUTTONDOWN:
                case WM_RBUTTONDOWN:
                    if (!ReadOnly)
                        base.WndProc(ref m);
                    break;
                case WM_PAINT:
                    // Colors are set before each base paint, so a change to ReadOnly shows on the
                    // next repaint: Control and ControlDarkDark when read-only, Window and
                    // WindowText otherwise.
                    if (ReadOnly)
                        SetColorsToControl();
                    else
                        SetColorsToWindow();
                    base.WndProc(ref m);
                    break;
                default:
                    base.WndProc(ref m);
                    break;
            }
        }

        private void SetColorsToControl()
        {
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
        }

        private void SetColorsToWindow()
        {
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ForeColor = System.Drawing.SystemColors.WindowText;
        }
    }
    #endregion
    
}
