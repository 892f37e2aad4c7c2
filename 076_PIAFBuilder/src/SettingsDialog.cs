/*
 * Shows a tabbed settings dialog for the builder, and the caller must set OptionType before the
 * form loads. On load it fills two combo boxes with fixed choices and takes the import and export
 * settings objects from Globals.ThisAddIn. It copies their values into the controls, and
 * OptionType then decides which tab pages stay and which one is selected. When the dialog ends
 * with OK, the control values are written back into those objects and each is saved. On any result
 * the selected tab's name is stored under the form's registry key so that a later untyped open
 * shows that tab again.
 */
using System;
using System.Windows.Forms;
using OSIsoft.AF.UI;
using OSIsoft.AF;
using PIAFBuilder.Properties;

namespace PIAFBuilder
{
    /// <summary>Form override to handle the settings dialog</summary>
    public class SettingsDialog : AFFormBase
    {
        /// <summary>
        /// Help topic used when the selected tab is neither of the two known pages.
        /// </summary>
        private const string c_mainHelpTopic = "GUID-FBEA1671-FF32-46B4-BDAB-E7307FA7A5C2.html";
        /// <summary>
        /// File name passed to AFHelp.FindHelpFile to locate the help file that holds every topic
        /// shown here.
        /// </summary>
        private const string _helpFileName = "PIAFBuilderUserGuide.chm";

        public SettingsDialog()
        {
            InitializeComponent();
            // Called in the constructor, so it runs before OnLoad and EndShowDialog read and write
            // the stored tab name through RegistryKey.
            this.SetDefaultRegistryKey();
        }

        #region Properties

        /// <summary>Indicates what settings option to show</summary>
        internal BuilderOperation OptionType
        {
            get { return this.optionType; }
            set { this.optionType = value; }
        }
        /// <summary>
        /// OnLoad reads this only once, so setting it after the form has loaded changes nothing;
        /// None means the last used tab is restored.
        /// </summary>
        private BuilderOperation optionType = BuilderOperation.None;

        /// <summary>Export settings property</summary>
        internal ExportSettings ExportOpts
        {
            get { return this.exportOpts; }
        }
        /// <summary>
        /// Taken from the add-in in OnLoad only while still null. A null here makes every populate,
        /// update and save step for export settings a no-op.
        /// </summary>
        private ExportSettings exportOpts;

        /// <summary>Import settings property</summary>
        internal ImportSettings ImportOpts
        {
            get { return this.importOpts; }
        }
        private ImportSettings importOpts;

        #endregion


        #region Overrides

        /// <summary>Provides a handler for help</summary>
        /// <param name="hevent">HelpEventArgs</param>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // Each branch compares the selected page itself, so a tab removed in OnLoad can never
            // match.
            string topicFile = c_mainHelpTopic; //default to the general topic
            if (this.tabControl1.SelectedTab == this.BuildOptionsTabPage)
            {
                topicFile = "GUID-93AF8146-1777-4913-8DE5-30D0638F3887.html";
            }
            else if (this.tabControl1.SelectedTab == this.RetrieveOptionsTabPage)
            {
                topicFile = "GUID-927AEA1E-429C-47B3-8E6C-6FE29FCE1115.html";
            }
            // Marking the event handled afterwards stops the base handling from also reacting to
            // the same help request.
            AFHelp.ShowHelpTopic(AFHelp.FindHelpFile(_helpFileName), topicFile);
            if (hevent != null)
            {
                hevent.Handled = true;
            }
        }

        /// <summary>Loads the user settings and adds options to the form</summary>
        /// <param name="e">EventArgs</param>
        protected override void OnLoad(EventArgs e)
        {
            //call the base before doing anything
            base.OnLoad(e);
            // Each item pairs display text with a PIImportMode flag value; the first item combines
            // both flags. PopulateExportOptionControls selects the item whose ImportMode equals
            // the stored EditMode, so a stored value matching none of these three leaves nothing
            // selected.
            this.EditModeComboBox.Items.Add(new AFImportOptionItem(Properties.Resources.TEXT_CreateAndEdit, PIImportMode.AllowCreate | PIImportMode.AllowEdit));
            this.EditModeComboBox.Items.Add(new AFImportOptionItem(Properties.Resources.TEXT_CreateOnly, PIImportMode.AllowCreate));
            this.EditModeComboBox.Items.Add(new AFImportOptionItem(Properties.Resources.TEXT_EditOnly, PIImportMode.AllowEdit));

            // These items must exist before PopulateImportOptionControls runs, because it searches
            // this list for the stored time zone.
            this.TimeFormatComboBox.Items.Add(new TimeZoneOptionItem(Properties.Resources.TEXT_LocalTimeZone, TimeZoneOptions.Local));
            this.TimeFormatComboBox.Items.Add(new TimeZoneOptionItem(Properties.Resources.TEXT_PIServerTimeZone, TimeZoneOptions.Server));
            this.TimeFormatComboBox.Items.Add(new TimeZoneOptionItem(Properties.Resources.TEXT_UtcTimeZone, TimeZoneOptions.UTC));

            // If the add-in returns null, the controls keep their designer defaults and
            // EndShowDialog skips writing back this set.
            if (this.importOpts == null)
            {
                this.importOpts = Globals.ThisAddIn.ImportOpts;
                if (this.importOpts != null)
                {
                    this.PopulateImportOptionControls();
                }
            }

            if (this.exportOpts == null)
            {
                this.exportOpts = Globals.ThisAddIn.ExportOpts;
                if (this.exportOpts != null)
                {
                    this.PopulateExportOptionControls();
                }
            }

            // OptionType is treated as flags; values matching no case, such as Import combined
            // with Delete, keep both tabs and leave the designer default selection.
            switch (this.OptionType)
            {
                case BuilderOperation.None:
                    // The stored value is a tab's Name, compared ignoring case. An empty or
                    // unknown value leaves the first tab selected, because the designer sets
                    // SelectedIndex to 0.
                    string storedTabPage = UserSettings.GetRegistryString(this.RegistryKey, NonTranslatable.LABEL_SelectedOptionsTabRegValue, string.Empty);
                    if (!string.IsNullOrEmpty(storedTabPage))
                    {
                        if (storedTabPage.Equals(this.BuildOptionsTabPage.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            this.tabControl1.SelectedTab = this.BuildOptionsTabPage;
                        }
                        else if (storedTabPage.Equals(this.RetrieveOptionsTabPage.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            this.tabControl1.SelectedTab = this.RetrieveOptionsTabPage;
                        }
                    }
                    break;
                case BuilderOperation.Delete:
                case BuilderOperation.Publish:
                // For Publish alone the bit test below is false, so the delete group is hidden;
                // for Delete or Delete|Publish it is shown.
                case BuilderOperation.Delete | BuilderOperation.Publish:
                    //select the build options page only
                    this.tabControl1.SelectedTab = this.BuildOptionsTabPage;
                    //remove all other tabs
                    this.tabControl1.TabPages.Remove(this.RetrieveOptionsTabPage);
                    this.DeleteOptionsGroupBox.Visible = (this.OptionType & BuilderOperation.Delete) == BuilderOperation.Delete;
                    break;
                // Mirrors the build case: only the retrieve page remains, so the tab name saved on
                // close is that page's name.
                case BuilderOperation.Import:
                    //select the get items option tab page
                    this.tabControl1.SelectedTab = this.RetrieveOptionsTabPage;
                    //remove all other tabs
                    this.tabControl1.TabPages.Remove(this.BuildOptionsTabPage);
                    break;
            }
        }

        /// <summary>		
        /// Fix the layout in case that some things get wider than their creator thought.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();
            // When automatic child layout is off, the hand positioning below is skipped entirely.
            if (!this.AutoLayoutChildren)
            {
                return;
            }
            try
            {
                // Initializing and suspended layout are both undone in the finally block, and any
                // exception is swallowed, so the dialog still opens with whatever positions were
                // reached.
                this.Initializing = true;
                this.SuspendLayout();

                // Places OK just left of Cancel, allowing for both margins. With Cancel.Left 300,
                // margins 3 and 3, and OK width 75, x is 300-3-3-75 = 219; a negative result is
                // clamped to 0.
                int x = this.btnCancel.Left - this.btnCancel.Margin.Left - this.btnOK.Margin.Right - this.btnOK.Width;
                this.btnOK.Left = (x >= 0) ? x : 0;

                // Widens the combo until its right edge sits 8 pixels inside the group box's right
                // edge less its margin. With box Right 400, margin 3 and combo Right 350, the
                // target is 389 and the width grows by 39. A combo already past the target is
                // never shrunk.
                if (this.EditModeComboBox.Right < this.PublishOptionsGroupBox.Right - this.PublishOptionsGroupBox.Margin.Right - 8)
                {
                    int adjustWidthBy8 = this.PublishOptionsGroupBox.Right - this.PublishOptionsGroupBox.Margin.Right - 8 - this.EditModeComboBox.Right;//adjust the combo width first
                    this.EditModeComboBox.Width = this.EditModeComboBox.Width + adjustWidthBy8;
                }

                // Same widening rule as the edit mode combo, measured against the cell content
                // group box.
                if (this.TimeFormatComboBox.Right < this.CellContentOptionsGroupBox.Right - this.CellContentOptionsGroupBox.Margin.Right - 8)
                {
                    int adjustWidthBy8 = this.CellContentOptionsGroupBox.Right - this.CellContentOptionsGroupBox.Margin.Right - 8 - this.TimeFormatComboBox.Right;//adjust the combo width first
                    this.TimeFormatComboBox.Width = this.TimeFormatComboBox.Width + adjustWidthBy8;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                this.ResumeLayout();
                this.Initializing = false;
            }
        }

        /// <summary>Save user settings at end of dialog</summary>
        /// <param name="dr">DialogResult</param>
        protected override void EndShowDialog(DialogResult dr)
        {
            base.EndShowDialog(dr);
            // Only OK copies the controls back and saves; Cancel or closing leaves both settings
            // objects as they were.
            if (dr == DialogResult.OK)
            {
                if (this.importOpts != null)
                {
                    this.UpdateImportOptions();
                }

                if (this.exportOpts != null)
                {
                    this.UpdateExportOptions();
                }
            }

            //remember the tab that was last selected.
            UserSettings.SaveRegistryString(this.RegistryKey, NonTranslatable.LABEL_SelectedOptionsTabRegValue, this.tabControl1.SelectedTab.Name);
        }

        #endregion

        #region Event Hanlders

        private void PromptToAppendOrOverwriteCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // The append choice is disabled while the prompt option is checked, since that choice
            // would be asked for at run time.
            this.AppendToWorksheetCheckBox.Enabled = !this.PromptToAppendOrOverwriteCheckBox.Checked;
        }
        #endregion

        #region Support methods
        /// <summary>Populates the current form controls with values from the user options</summary>
        protected void PopulateImportOptionControls()
        {

            if (this.importOpts != null)
            {
                this.PromptToAppendOrOverwriteCheckBox.Checked = importOpts.PromptForOverwriteOrAppend;
                this.AppendToWorksheetCheckBox.Checked = importOpts.AppendToWorksheet;
                // Checked changes above only raise CheckedChanged when the value differs, so the
                // enabled state is set explicitly here as well.
                this.AppendToWorksheetCheckBox.Enabled = !this.PromptToAppendOrOverwriteCheckBox.Checked;
                // An unrecognised stored value falls back to the same option that
                // UpdateImportOptions uses when no radio button is checked.
                switch (this.importOpts.OverwriteOption)
                {
                    case WorksheetOverwriteOptions.ClearToEmptyCellBoundary:
                        this.ClearToEmptyCellBoundaryRadioButton.Checked = true;
                        break;
                    case WorksheetOverwriteOptions.OverwriteAddEmptyCellBoundary:
                        this.OverwriteAddEmptyCellBoundaryRadioButton.Checked = true;
                        break;
                    case WorksheetOverwriteOptions.ClearWorksheet:
                        this.ClearEntireWorksheetRadioButton.Checked = true;
                        break;
                    default:
                        this.OverwriteAddEmptyCellBoundaryRadioButton.Checked = true;
                        break;
                }

                this.AlwaysPromptForColumnsCheckBox.Checked = importOpts.PromptForColumnsWhenOverwriting;
                this.AutoExpandColumnsCheckBox.Checked = importOpts.AutoExpandColumns;
                this.ShadeNACellsCheckBox.Checked = importOpts.ShadeNonApplicableCells;
                this.AppendUOMsCheckBox.Checked = importOpts.AppendUOMsToValues;
                this.ShowSimplifiedConfigStringsCheckBox.Checked = importOpts.ShowSimplifiedConfigStrings;
                this.showMillisecondsCheckBox.Checked = importOpts.UseMilliseconds;

                // Matches the stored time zone against the items added in OnLoad; with no match,
                // SelectedItem stays unset.
                foreach (object item in this.TimeFormatComboBox.Items)
                {
                    TimeZoneOptionItem opt = item as TimeZoneOptionItem;
                    if (opt != null && opt.TimeZone == importOpts.TimeZoneOption)
                    {
                        this.TimeFormatComboBox.SelectedItem = item;
                        break;
                    }
                }
            }
        }

        /// <summary>Updates the user options based on the current form controls</summary>
        protected void UpdateImportOptions()
        {
            if (this.importOpts != null)
            {
                importOpts.PromptForOverwriteOrAppend = this.PromptToAppendOrOverwriteCheckBox.Checked;
                importOpts.AppendToWorksheet = this.AppendToWorksheetCheckBox.Checked;

                // Only when not prompting are the current-operation flags fixed from the saved
                // choice. For example, AppendToWorksheet true gives append true and overwrite
                // false. When prompting, both flags are left untouched for the run-time prompt to
                // decide.
                if (!importOpts.PromptForOverwriteOrAppend)
                {
                    importOpts.AppendToWorksheetCurrentOperation = importOpts.AppendToWorksheet;
                    importOpts.OverwriteWorksheetCurrentOperation = !importOpts.AppendToWorksheet;
                }

                // Radio buttons are tested in a fixed order, and the final else gives the same
                // default as PopulateImportOptionControls.
                if (this.ClearToEmptyCellBoundaryRadioButton.Checked)
                {
                    importOpts.OverwriteOption = WorksheetOverwriteOptions.ClearToEmptyCellBoundary;
                }
                else if (this.OverwriteAddEmptyCellBoundaryRadioButton.Checked)
                {
                    importOpts.OverwriteOption = WorksheetOverwriteOptions.OverwriteAddEmptyCellBoundary;
                }
                else if (this.ClearEntireWorksheetRadioButton.Checked)
                {
                    importOpts.OverwriteOption = WorksheetOverwriteOptions.ClearWorksheet;
                }
                else
                {
                    importOpts.OverwriteOption = WorksheetOverwriteOptions.OverwriteAddEmptyCellBoundary;
                }

                importOpts.PromptForColumnsWhenOverwriting = this.AlwaysPromptForColumnsCheckBox.Checked;
                importOpts.AutoExpandColumns = this.AutoExpandColumnsCheckBox.Checked;
                importOpts.ShadeNonApplicableCells = this.ShadeNACellsCheckBox.Checked;
                importOpts.AppendUOMsToValues = this.AppendUOMsCheckBox.Checked;
                importOpts.ShowSimplifiedConfigStrings = this.ShowSimplifiedConfigStringsCheckBox.Checked;
                importOpts.UseMilliseconds = this.showMillisecondsCheckBox.Checked;
                TimeZoneOptionItem timeZoneOption = this.TimeFormatComboBox.SelectedItem as TimeZoneOptionItem;
                importOpts.TimeZoneOption = timeZoneOption.TimeZone;
                // Save runs only after every field has been copied from the controls.
                importOpts.Save();
            }
        }

        /// <summary>Populates the current form controls with values from the user options</summary>
        protected void PopulateExportOptionControls()
        {

            if (this.exportOpts != null)
            {
                this.EnableDeleteCheckBox.Checked = exportOpts.EnableDeletion;
                this.EditOrCreatePITagsCheckBox.Checked = exportOpts.CreateOrUpdatePIPoints;
                this.AutomaticallyCreateCategoriesCheckBox.Checked = exportOpts.AutomaticallyCreateCategories;
                // Selects the combo item whose flag value equals the stored EditMode; see the
                // items added in OnLoad.
                foreach (object item in this.EditModeComboBox.Items)
                {
                    AFImportOptionItem opt = item as AFImportOptionItem;
                    if (opt != null && opt.ImportMode == this.ExportOpts.EditMode)
                    {
                        this.EditModeComboBox.SelectedItem = item;
                        break;
                    }
                }
            }
        }

        /// <summary>Updates the user options based on the current form controls</summary>
        protected void UpdateExportOptions()
        {
            if (this.exportOpts != null)
            {
                this.exportOpts.EnableDeletion = this.EnableDeleteCheckBox.Checked;
                this.exportOpts.CreateOrUpdatePIPoints = this.EditOrCreatePITagsCheckBox.Checked;
                this.exportOpts.AutomaticallyCreateCategories = this.AutomaticallyCreateCategoriesCheckBox.Checked;
                AFImportOptionItem opt = this.EditModeComboBox.SelectedItem as AFImportOptionItem;
                // With nothing selected, the previously stored EditMode is kept rather than
                // cleared.
                if (opt != null)
                {
                    this.ExportOpts.EditMode = opt.ImportMode;
                }

                // Persists the export settings after the three check boxes and the edit mode have
                // been applied.
                this.exportOpts.Save();
            }
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            // Releases designer-owned components before the base form disposes itself.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsDialog));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.BuildOptionsTabPage = new System.Windows.Forms.TabPage();
            this.PublishOptionsGroupBox = new System.Windows.Forms.GroupBox();
            this.AutomaticallyCreateCategoriesCheckBox = new System.Windows.Forms.CheckBox();
            this.EditOrCreatePITagsCheckBox = new System.Windows.Forms.CheckBox();
            this.EditModeLabel = new System.Windows.Forms.Label();
            this.EditModeComboBox = new System.Windows.Forms.ComboBox();
            this.DeleteOptionsGroupBox = new System.Windows.Forms.GroupBox();
            this.EnableDeleteCheckBox = new System.Windows.Forms.CheckBox();
            this.RetrieveOptionsTabPage = new System.Windows.Forms.TabPage();
            this.CellContentOptionsGroupBox = new System.Windows.Forms.GroupBox();
            this.TimeFormatComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.showMillisecondsCheckBox = new System.Windows.Forms.CheckBox();
            this.ShowSimplifiedConfigStringsCheckBox = new System.Windows.Forms.CheckBox();
            this.AppendUOMsCheckBox = new System.Windows.Forms.CheckBox();
            this.ShadeNACellsCheckBox = new System.Windows.Forms.CheckBox();
            this.ColumnOptionsGroupBox = new System.Windows.Forms.GroupBox();
            this.AutoExpandColumnsCheckBox = new System.Windows.Forms.CheckBox();
            this.AlwaysPromptForColumnsCheckBox = new System.Windows.Forms.CheckBox();
            this.WorksheetOptionsGroupBox = new System.Windows.Forms.GroupBox();
            this.AppendToWorksheetCheckBox = new System.Windows.Forms.CheckBox();
            this.ClearEntireWorksheetRadioButton = new System.Windows.Forms.RadioButton();
            this.ClearToEmptyCellBoundaryRadioButton = new System.Windows.Forms.RadioButton();
            this.OverwriteAddEmptyCellBoundaryRadioButton = new System.Windows.Forms.RadioButton();
            this.ClearWorksheetLabel = new System.Windows.Forms.Label();
            this.PromptToAppendOrOverwriteCheckBox = new System.Windows.Forms.CheckBox();
            this.tabControl1.SuspendLayout();
            this.BuildOptionsTabPage.SuspendLayout();
            this.PublishOptionsGroupBox.SuspendLayout();
            this.DeleteOptionsGroupBox.SuspendLayout();
            this.RetrieveOptionsTabPage.SuspendLayout();
            this.CellContentOptionsGroupBox.SuspendLayout();
            this.ColumnOptionsGroupBox.SuspendLayout();
            this.WorksheetOptionsGroupBox.SuspendLayout();
            this.SuspendLayout();
            //
            // btnOK
            //
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            //
            // btnCancel
            //
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.CausesValidation = false;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            //
            // tabControl1
            //
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.BuildOptionsTabPage);
            this.tabControl1.Controls.Add(this.RetrieveOptionsTabPage);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            //
            // BuildOptionsTabPage
            //
            this.BuildOptionsTabPage.Controls.Add(this.PublishOptionsGroupBox);
            this.BuildOptionsTabPage.Controls.Add(this.DeleteOptionsGroupBox);
            resources.ApplyResources(this.BuildOptionsTabPage, "BuildOptionsTabPage");
            this.BuildOptionsTabPage.Name = "BuildOptionsTabPage";
            this.BuildOptionsTabPage.UseVisualStyleBackColor = true;
            //
            // PublishOptionsGroupBox
            //
            resources.ApplyResources(this.PublishOptionsGroupBox, "PublishOptionsGroupBox");
            this.PublishOptionsGroupBox.Controls.Add(this.AutomaticallyCreateCategoriesCheckBox);
            this.PublishOptionsGroupBox.Controls.Add(this.EditOrCreatePITagsCheckBox);
            this.PublishOptionsGroupBox.Controls.Add(this.EditModeLabel);
            this.PublishOptionsGroupBox.Controls.Add(this.EditModeComboBox);
            this.PublishOptionsGroupBox.Name = "PublishOptionsGroupBox";
            this.PublishOptionsGroupBox.TabStop = false;
            //
            // AutomaticallyCreateCategoriesCheckBox
            //
            resources.ApplyResources(this.AutomaticallyCreateCategoriesCheckBox, "AutomaticallyCreateCategoriesCheckBox");
            this.AutomaticallyCreateCategoriesCheckBox.Name = "AutomaticallyCreateCategoriesCheckBox";
            this.AutomaticallyCreateCategoriesCheckBox.UseVisualStyleBackColor = true;
            //
            // EditOrCreatePITagsCheckBox
            //
            resources.ApplyResources(this.EditOrCreatePITagsCheckBox, "EditOrCreatePITagsCheckBox");
            this.EditOrCreatePITagsCheckBox.Name = "EditOrCreatePITagsCheckBox";
            this.EditOrCreatePITagsCheckBox.UseVisualStyleBackColor = true;
            //
            // EditModeLabel
            //
            resources.ApplyResources(this.EditModeLabel, "EditModeLabel");
            this.EditModeLabel.Name = "EditModeLabel";
            //
            // EditModeComboBox
            //
            resources.ApplyResources(this.EditModeComboBox, "EditModeComboBox");
            this.EditModeComboBox.FormattingEnabled = true;
            this.EditModeComboBox.Name = "EditModeComboBox";
            //
            // DeleteOptionsGroupBox
            //
            resources.ApplyResources(this.DeleteOptionsGroupBox, "DeleteOptionsGroupBox");
            this.DeleteOptionsGroupBox.Controls.Add(this.EnableDeleteCheckBox);
            this.DeleteOptionsGroupBox.Name = "DeleteOptionsGroupBox";
            this.DeleteOptionsGroupBox.TabStop = false;
            //
            // EnableDeleteCheckBox
            //
            resources.ApplyResources(this.EnableDeleteCheckBox, "EnableDeleteCheckBox");
            this.EnableDeleteCheckBox.Name = "EnableDeleteCheckBox";
            this.EnableDeleteCheckBox.UseVisualStyleBackColor = true;
            //
            // RetrieveOptionsTabPage
            //
            this.RetrieveOptionsTabPage.Controls.Add(this.CellContentOptionsGroupBox);
            this.RetrieveOptionsTabPage.Controls.Add(this.ColumnOptionsGroupBox);
            this.RetrieveOptionsTabPage.Controls.Add(this.WorksheetOptionsGroupBox);
            resources.ApplyResources(this.RetrieveOptionsTabPage, "RetrieveOptionsTabPage");
            this.RetrieveOptionsTabPage.Name = "RetrieveOptionsTabPage";
            this.RetrieveOptionsTabPage.UseVisualStyleBackColor = true;
            //
            // CellContentOptionsGroupBox
            //
            resources.ApplyResources(this.CellContentOptionsGroupBox, "CellContentOptionsGroupBox");
            this.CellContentOptionsGroupBox.Controls.Add(this.TimeFormatComboBox);
            this.CellContentOptionsGroupBox.Controls.Add(this.label1);
            this.CellContentOptionsGroupBox.Controls.Add(this.showMillisecondsCheckBox);
            this.CellContentOptionsGroupBox.Controls.Add(this.ShowSimplifiedConfigStringsCheckBox);
            this.CellContentOptionsGroupBox.Controls.Add(this.AppendUOMsCheckBox);
            this.CellContentOptionsGroupBox.Controls.Add(this.ShadeNACellsCheckBox);
            this.CellContentOptionsGroupBox.Name = "CellContentOptionsGroupBox";
            this.CellContentOptionsGroupBox.TabStop = false;
            //
            // TimeFormatComboBox
            //
            resources.ApplyResources(this.TimeFormatComboBox, "TimeFormatComboBox");
            this.TimeFormatComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TimeFormatComboBox.FormattingEnabled = true;
            this.TimeFormatComboBox.Name = "TimeFormatComboBox";
            //
            // label1
            //
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            //
            // showMillisecondsCheckBox
            //
            resources.ApplyResources(this.showMillisecondsCheckBox, "showMillisecondsCheckBox");
            this.showMillisecondsCheckBox.Name = "showMillisecondsCheckBox";
            this.showMillisecondsCheckBox.UseVisualStyleBackColor = true;
            //
            // ShowSimplifiedConfigStringsCheckBox
            //
            resources.ApplyResources(this.ShowSimplifiedConfigStringsCheckBox, "ShowSimplifiedConfigStringsCheckBox");
            this.ShowSimplifiedConfigStringsCheckBox.Name = "ShowSimplifiedConfigStringsCheckBox";
            this.ShowSimplifiedConfigStringsCheckBox.UseVisualStyleBackColor = true;
            //
            // AppendUOMsCheckBox
            //
            resources.ApplyResources(this.AppendUOMsCheckBox, "AppendUOMsCheckBox");
            this.AppendUOMsCheckBox.Name = "AppendUOMsCheckBox";
            this.AppendUOMsCheckBox.UseVisualStyleBackColor = true;
            //
            // ShadeNACellsCheckBox
            //
            resources.ApplyResources(this.ShadeNACellsCheckBox, "ShadeNACellsCheckBox");
            this.ShadeNACellsCheckBox.Name = "ShadeNACellsCheckBox";
            this.ShadeNACellsCheckBox.UseVisualStyleBackColor = true;
            //
            // ColumnOptionsGroupBox
            //
            resources.ApplyResources(this.ColumnOptionsGroupBox, "ColumnOptionsGroupBox");
            this.ColumnOptionsGroupBox.Controls.Add(this.AutoExpandColumnsCheckBox);
            this.ColumnOptionsGroupBox.Controls.Add(this.AlwaysPromptForColumnsCheckBox);
            this.ColumnOptionsGroupBox.Name = "ColumnOptionsGroupBox";
            this.ColumnOptionsGroupBox.TabStop = false;
            //
            // AutoExpandColumnsCheckBox
            //
            resources.ApplyResources(this.AutoExpandColumnsCheckBox, "AutoExpandColumnsCheckBox");
            this.AutoExpandColumnsCheckBox.Name = "AutoExpandColumnsCheckBox";
            this.AutoExpandColumnsCheckBox.UseVisualStyleBackColor = true;
            //
            // AlwaysPromptForColumnsCheckBox
            //
            resources.ApplyResources(this.AlwaysPromptForColumnsCheckBox, "AlwaysPromptForColumnsCheckBox");
            this.AlwaysPromptForColumnsCheckBox.Name = "AlwaysPromptForColumnsCheckBox";
            this.AlwaysPromptForColumnsCheckBox.UseVisualStyleBackColor = true;
            //
            // WorksheetOptionsGroupBox
            //
            resources.ApplyResources(this.WorksheetOptionsGroupBox, "WorksheetOptionsGroupBox");
            this.WorksheetOptionsGroupBox.Controls.Add(this.AppendToWorksheetCheckBox);
            this.WorksheetOptionsGroupBox.Controls.Add(this.ClearEntireWorksheetRadioButton);
            this.WorksheetOptionsGroupBox.Controls.Add(this.ClearToEmptyCellBoundaryRadioButton);
            this.WorksheetOptionsGroupBox.Controls.Add(this.OverwriteAddEmptyCellBoundaryRadioButton);
            this.WorksheetOptionsGroupBox.Controls.Add(this.ClearWorksheetLabel);
            this.WorksheetOptionsGroupBox.Controls.Add(this.PromptToAppendOrOverwriteCheckBox);
            this.WorksheetOptionsGroupBox.Name = "WorksheetOptionsGroupBox";
            this.WorksheetOptionsGroupBox.TabStop = false;
            //
            // AppendToWorksheetCheckBox
            //
            resources.ApplyResources(this.AppendToWorksheetCheckBox, "AppendToWorksheetCheckBox");
            this.AppendToWorksheetCheckBox.Name = "AppendToWorksheetCheckBox";
            this.AppendToWorksheetCheckBox.UseVisualStyleBackColor = true;
            //
            // ClearEntireWorksheetRadioButton
            //
            resources.ApplyResources(this.ClearEntireWorksheetRadioButton, "ClearEntireWorksheetRadioButton");
            this.ClearEntireWorksheetRadioButton.Name = "ClearEntireWorksheetRadioButton";
            this.ClearEntireWorksheetRadioButton.TabStop = true;
            this.ClearEntireWorksheetRadioButton.UseVisualStyleBackColor = true;
            //
            // ClearToEmptyCellBoundaryRadioButton
            //
            resources.ApplyResources(this.ClearToEmptyCellBoundaryRadioButton, "ClearToEmptyCellBoundaryRadioButton");
            this.ClearToEmptyCellBoundaryRadioButton.Name = "ClearToEmptyCellBoundaryRadioButton";
            this.ClearToEmptyCellBoundaryRadioButton.TabStop = true;
            this.ClearToEmptyCellBoundaryRadioButton.UseVisualStyleBackColor = true;
            //
            // OverwriteAddEmptyCellBoundaryRadioButton
            //
            resources.ApplyResources(this.OverwriteAddEmptyCellBoundaryRadioButton, "OverwriteAddEmptyCellBoundaryRadioButton");
            this.OverwriteAddEmptyCellBoundaryRadioButton.Name = "OverwriteAddEmptyCellBoundaryRadioButton";
            this.OverwriteAddEmptyCellBoundaryRadioButton.TabStop = true;
            this.OverwriteAddEmptyCellBoundaryRadioButton.UseVisualStyleBackColor = true;
            //
            // ClearWorksheetLabel
            //
            resources.ApplyResources(this.ClearWorksheetLabel, "ClearWorksheetLabel");
            this.ClearWorksheetLabel.Name = "ClearWorksheetLabel";
            //
            // PromptToAppendOrOverwriteCheckBox
            //
            resources.ApplyResources(this.PromptToAppendOrOverwriteCheckBox, "PromptToAppendOrOverwriteCheckBox");
            this.PromptToAppendOrOverwriteCheckBox.Name = "PromptToAppendOrOverwriteCheckBox";
            this.PromptToAppendOrOverwriteCheckBox.UseVisualStyleBackColor = true;
            this.PromptToAppendOrOverwriteCheckBox.CheckedChanged += new System.EventHandler(this.PromptToAppendOrOverwriteCheckBox_CheckedChanged);
            //
            // SettingsDialog
            //
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsDialog";
            this.RestoreLocation = true;
            this.tabControl1.ResumeLayout(false);
            this.BuildOptionsTabPage.ResumeLayout(false);
            this.PublishOptionsGroupBox.ResumeLayout(false);
            this.PublishOptionsGroupBox.PerformLayout();
            this.DeleteOptionsGroupBox.ResumeLayout(false);
            this.DeleteOptionsGroupBox.PerformLayout();
            this.RetrieveOptionsTabPage.ResumeLayout(false);
            this.CellContentOptionsGroupBox.ResumeLayout(false);
            this.CellContentOptionsGroupBox.PerformLayout();
            this.ColumnOptionsGroupBox.ResumeLayout(false);
            this.ColumnOptionsGroupBox.PerformLayout();
            this.WorksheetOptionsGroupBox.ResumeLayout(false);
            this.WorksheetOptionsGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage BuildOptionsTabPage;
        private System.Windows.Forms.TabPage RetrieveOptionsTabPage;
        private System.Windows.Forms.GroupBox CellContentOptionsGroupBox;
        private System.Windows.Forms.CheckBox ShowSimplifiedConfigStringsCheckBox;
        private System.Windows.Forms.CheckBox AppendUOMsCheckBox;
        private System.Windows.Forms.CheckBox ShadeNACellsCheckBox;
        private System.Windows.Forms.GroupBox ColumnOptionsGroupBox;
        private System.Windows.Forms.CheckBox AutoExpandColumnsCheckBox;
        private System.Windows.Forms.CheckBox AlwaysPromptForColumnsCheckBox;
        private System.Windows.Forms.GroupBox WorksheetOptionsGroupBox;
        private System.Windows.Forms.RadioButton ClearEntireWorksheetRadioButton;
        private System.Windows.Forms.RadioButton ClearToEmptyCellBoundaryRadioButton;
        private System.Windows.Forms.RadioButton OverwriteAddEmptyCellBoundaryRadioButton;
        private System.Windows.Forms.Label ClearWorksheetLabel;
        /// <summary>
        /// Its CheckedChanged handler, hooked in InitializeComponent, toggles whether
        /// AppendToWorksheetCheckBox is enabled.
        /// </summary>
        private System.Windows.Forms.CheckBox PromptToAppendOrOverwriteCheckBox;
        private System.Windows.Forms.GroupBox DeleteOptionsGroupBox;
        private System.Windows.Forms.GroupBox PublishOptionsGroupBox;
        private System.Windows.Forms.CheckBox EnableDeleteCheckBox;
        private System.Windows.Forms.Label EditModeLabel;
        /// <summary>
        /// Items come from OnLoad rather than the designer, so the list is empty until the form
        /// loads.
        /// </summary>
        private System.Windows.Forms.ComboBox EditModeComboBox;
        private System.Windows.Forms.CheckBox AutomaticallyCreateCategoriesCheckBox;
        private System.Windows.Forms.CheckBox EditOrCreatePITagsCheckBox;
        private System.Windows.Forms.CheckBox showMillisecondsCheckBox;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// The designer sets DropDownList style, so the user can only choose one of the three time
        /// zone items added in OnLoad.
        /// </summary>
        private System.Windows.Forms.ComboBox TimeFormatComboBox;
        private System.Windows.Forms.CheckBox AppendToWorksheetCheckBox;

        #endregion
    }
}
