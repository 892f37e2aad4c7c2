namespace OSIsoft.AF.Asset.DataReference
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Windows.Forms;
    using OSIsoft.AF;
    using OSIsoft.AF.Analysis;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Data;
    using OSIsoft.AF.Time;
    using OSIsoft.AF.UI;
    using OSIsoft.AF.UnitsOfMeasure;
    using OSIsoft.AF.EventFrame;
    using System.Globalization;
    using Resources = OSIsoft.AF.Asset.DataReference.Properties.Resources;

    #endregion Using Directives

    /// <summary>
    /// TableLookupDRConfig is the form that provides the user interface
    /// for the TableLookupDR configuration dialog.
    /// </summary>
    internal class TableLookupDRConfig : AFFormBase
    {
        #region Constructors

        /// <summary>
        /// TableLookupDRConfig is the default constructor for the TableLookupDRConfig class.
        /// </summary>
        public TableLookupDRConfig(TableLookupDR dataReference, bool bReadOnly)
        {
            if (isAF26SDKOrGreater == -1)
            {
                System.Reflection.Assembly assembly = typeof(AFDataReference).Assembly;
                if (Attribute.GetCustomAttribute(assembly, typeof(System.Reflection.AssemblyFileVersionAttribute)) is System.Reflection.AssemblyFileVersionAttribute file_version)
                {
                    isAF285SDKOrGreater = new Version(file_version.Version) >= new Version(2, 8, 5) ? 1 : 0;
                    isAF27SDKOrGreater = new Version(file_version.Version) >= new Version(2, 7) ? 1 : 0;
                    isAF26SDKOrGreater = new Version(file_version.Version) >= new Version(2, 6) ? 1 : 0;
                    isAF24SDKOrGreater = new Version(file_version.Version) >= new Version(2, 4);
                    isAF23SDKOrGreater = new Version(file_version.Version) >= new Version(2, 3);
                    isAF22SDKOrGreater = new Version(file_version.Version) >= new Version(2, 2);
                }
            }

            isUpdatingConfigurationInUI = true;
            this.InitializeComponent();

            Bitmap img = new Bitmap(Resources.dots);
            img.MakeTransparent(Color.Magenta);
            listTableButton.Image = img;
            listTableButton.ImageAlign = ContentAlignment.MiddleCenter;

            Bitmap img2 = new Bitmap(Resources.hand);
            img2.MakeTransparent(Color.Magenta);
            propertyTableButton.Image = img2;
            propertyTableButton.ImageAlign = ContentAlignment.MiddleCenter;

            Bitmap img3 = new Bitmap(Resources.newtable1);
            img3.MakeTransparent(Color.Magenta);
            addTableButton.Image = img3;
            addTableButton.ImageAlign = ContentAlignment.MiddleCenter;

            this.InitializeCombos();

            mOriginalFont = this.Font;

            dataReferenceContext = dataReference;
            dataReferenceUnderEdit = dataReference;
            TableLookupConfiguration originalConfiguration = dataReference.Config;
            isReadOnly = bReadOnly;

            this.InitializeUOM(originalConfiguration.UOMName);
            this.InitializeTimeZone(originalConfiguration.TimeZoneName);
            this.InitializeStepped(originalConfiguration.Stepped);

            if (bReadOnly)
            {
                this.comboTimeZone.ReadOnly = true;
                this.comboUOM.ReadOnly = true;
                this.comboTable.ReadOnly = true;
                this.comboField.ReadOnly = true;
                this.comboCompute.ReadOnly = true;
                this.comboOrderBy.ReadOnly = true;
                this.comboAscending.ReadOnly = true;
                this.txtFilter.ReadOnly = true;
                this.comboFieldFilter.ReadOnly = true;
                this.comboOpFilter.ReadOnly = true;
                this.comboValueFilter.ReadOnly = true;
                this.comboTimeColumn.ReadOnly = true;
                this.comboBehavior.ReadOnly = true;

                this.btnAddAnd.Enabled = false;

                this.btnOK.Visible = false;
                this.btnOK.Enabled = false;
                this.btnCancel.Left = (this.btnOK.Left + this.btnCancel.Left) / 2;
                this.btnCancel.Text = Properties.Resources.BTN_Close;
                this.AcceptButton = this.btnCancel;
            }

            // Disable Time Column functionality for data references that do not support it.
            if (!dataReference.TimeColumnSupported)
            {
                this.comboTimeColumn.ReadOnly = true;
                this.checkboxStepped.Enabled = false;

                // Remove Time Column from the combo box list, since it's not supported for this data reference.
                this.comboBehavior.Items.RemoveAt(2);
            }

            this.comboBehavior.SelectedIndex = 0;   // Default to table row behavior.

            if ((this.dataReferenceContext.Attribute != null) && this.dataReferenceContext.Attribute.Type.IsArray)
            {
                this.comboBehavior.Items[0] = Resources.LABEL_ArrayValues;
            }

            // Hide certain controls.
            this.comboCompute.Visible = false;
            this.labelSummary.Visible = false;
            this.comboTimeColumn.Visible = false;
            this.labelTimeColumn.Visible = false;
            this.comboOrderBy.Visible = true;
            this.comboAscending.Visible = true;
            this.labelOrderBy.Visible = true;

            if (isAF26SDKOrGreater <= 0)
            {
                listTableButton.Visible = false;
                propertyTableButton.Visible = false;
            }

            this.InitializeDialog(originalConfiguration);
        }

        #endregion Constructors

        #region Implementation Methods

        /// <summary>
        /// Update the dialog based on the given configuration.
        /// </summary>
        private void InitializeDialog(TableLookupConfiguration configuration)
        {
            isUpdatingConfigurationInUI = true;

            try
            {
                this.InitializeTable(configuration.TableName);
                this.InitializeField(
                    configuration.Field,
                    configuration.Computation,
                    configuration.OrderBy,
                    configuration.TimeColumn,
                    configuration.TableParameters);
                this.FieldChanged(true);
                this.InitializeFilter();

                this.FillMissingValueCombo(configuration.MissingReplacement);
                this.FillNullValueCombo(configuration.NullReplacement);

                this.txtFilter.Text = configuration.Filter.
                    Replace(" AND ", " AND\r\n").Replace(" OR ", " OR\r\n");
            }
            finally
            {
                isUpdatingConfigurationInUI = false;
            }

            if (string.Equals(comboField.Text, comboOrderBy.Text, StringComparison.Ordinal))
            {
                this.orderByTracksField = true;
            }
        }

        /// <summary>
        /// Sets up each combobox to contain all possible values.
        /// </summary>
        private void InitializeCombos()
        {
            InitializeOpFilterList();

            // Initialize the computation combobox.  
            List<string> computations = new List<string>
            {
                Resources.LABEL_None,
                "Avg",   // SQL computations.
                "Count",
                "Max",
                "Min",
                "StDev",
                "Sum",
                "Var"
            };

            InitializeCombo(comboCompute, computations);

            // Initialize the ascending/descending combobox.  
            List<string> order = new List<string>
            {
                "ASC", 
                "DESC"
            };

            InitializeCombo(comboAscending, order);

            List<string> timeColumns = new List<string>
            {
                Resources.LABEL_None
            };

            InitializeCombo(comboTimeColumn, timeColumns);
        }

        /// <summary>
        /// Populates the operator filter combobox to contain all possible values.
        /// </summary>
        private void InitializeOpFilterList()
        {
            List<string> opFilter = new List<string> { "LIKE", "IN" };

            if (this.comboBehavior.SelectedIndex == 0)  // Table Row Behavior
            {
                opFilter.Add("INTERPOLATE");
            }

            List<string> opNoneAscii = new List<string>(mOpFilterNonAsciiKeywords.Keys);
            opNoneAscii.AddRange(opFilter);

            InitializeCombo(comboOpFilter, opNoneAscii);
        }

        private static string GetSelectedComboItem(System.Windows.Forms.ComboBox combo)
        {
            if (combo != null)
            {
                if (combo.SelectedIndex >= 0)
                {
                    return combo.Text;
                }
            }

            return string.Empty;
        }

        private string GetComboOpFilter()
        {
            return GetSelectedComboItem(comboOpFilter);
        }

        private string GetComboCompute()
        {
            return GetSelectedComboItem(comboCompute);
        }

        private string GetComboAscending()
        {
            return GetSelectedComboItem(comboAscending);
        }

        private static void InitializeCombo(System.Windows.Forms.ComboBox combo, List<string> items)
        {
            if (combo == null)
            {
                return;
            }

            combo.Items.Clear();

            if (items == null || items.Count <= 0)
            {
                return;
            }

            foreach (string item in items)
            {
                combo.Items.Add(item);
            }

            if (combo.SelectedIndex < 0)
            {
                combo.SelectedIndex = 0;
            }
        }

        protected void SetDialogFont()
        {
            if (!DesignMode)
            {
                if (object.Equals(mOriginalFont, this.Font))
                {
                    AFLocalization.SetDialogFont(this);
                }

                PerformAutoScale();
            }
        }

        override protected void OnLoad(EventArgs e)
        {
            SetDialogFont();
            base.OnLoad(e);
        }

        private AFDatabase Database
        {
            get
            {
                if (this.dataReferenceContext.Attribute != null)
                {
                    return this.dataReferenceContext.Attribute.Database;
                }

                return this.dataReferenceContext.Template.Database;
            }
        }

        private void InitializeTable(string strTable)
        {
            this.comboTable.Items.Clear();
            _tables = this.Database.Tables;
            propertyTableButton.Enabled = (this._tables != null) && (this._tables.Count > 0);
            PopulateTableCombo(_tables);

            int index = -1;

            if (this.comboTable.Items.Count > 1)
            {
                index = this.comboTable.FindStringExact(strTable, 0);
            }

            if (index >= 0)
            {
                this.comboTable.SelectedIndex = index;
                _table = _tables[strTable];
            }
            else if (this.comboTable.Items.Count > 0)
            {
                this.comboTable.SelectedIndex = 0;
                _table = null;
            }
        }

        private void PopulateTableCombo(AFTables tablesToPopulate)
        {
            this.comboTable.BeginUpdate();
            this.comboTable.Items.Add(Resources.LABEL_None);

            foreach (AFTable item in tablesToPopulate)
            {
                this.comboTable.Items.Add(item.Name);
            }

            this.comboTable.EndUpdate();
        }

        private void addTableButton_Click(object sender, EventArgs e)
        {
            object selected = AFOperations.PerformCommand(
                this,
                AFMenu.MenuCommand.NewTable,
                Database.Tables,
                null,
                null);

            SelectTable(selected as AFTable);
        }

        /// <summary>
        /// Opens a TablePicker dialog pointed to the currently selected table and reinitializes
        /// the dialog whether the dialog was canceled or not.  This will pick up any new
        /// tables the user has created.
        /// </summary>
        private void listTableButton_Click(object sender, EventArgs e)
        {
            AFBasePicker tablePicker = this.GetTablePicker(this._table);
            if (tablePicker != null)
            {
                this.SetupTableListDialog(tablePicker);
            }
        }

        private void SetupTableListDialog(AFBasePicker dlg)
        {
            TableLookupConfiguration config = this.GetValuesFromForm();
            dlg.AllowEmptyListLinks = true;

            if (dlg.AFSelection == null)
            {
                if (_table != null)
                {
                    dlg.AFSelection = _table;
                }
            }

            dlg.SimulateListAction();

            AFTable selected = dlg.AFSelection as AFTable;

            if (selected == _table)
            {
                config = config.WithTableName(this.GetTableName());
                this.InitializeDialog(config);
            }
            else
            {
                this.SelectTable(dlg.AFSelection as AFTable);
            }
        }

        private void SelectTable(AFTable selectedTable)
        {
            if (selectedTable != null && selectedTable.IsDeleted == true)
            {
                selectedTable = null;
            }

            if (selectedTable != this._table)
            {
                string selection = selectedTable != null ? selectedTable.Name : Resources.LABEL_None;

                foreach (object cbitem in comboTable.Items)
                {
                    if (selection == (string)cbitem)
                    {
                        comboTable.SelectedItem = selection;
                        return;
                    }
                }

                // Selected table isn't in the list - add it.
                comboTable.Items.Add(selection);
                comboTable.SelectedItem = selection;
            }
        }

        private void propertyTableButton_Click(object sender, EventArgs e)
        {
            // Get the current configuration.
            TableLookupConfiguration config = this.GetValuesFromForm();

            AFBasePicker tablePicker = this.GetTablePicker(this._table);
            if (tablePicker != null)
            {
                this.SetupTablePropertyDialog(tablePicker);
            }

            // Update the field dropbox to show any changes made through the dialog.
            config = config.WithTableName(this.GetTableName());
            this.InitializeDialog(config);
        }

        private void SetupTablePropertyDialog(AFBasePicker dlg)
        {
            if (dlg.AFSelection == null)
            {
                try
                {
                    this.GetSubstitutedDataTable();
                }
                catch (Exception error)
                {
                    // If unable to get correct parameters, reset them to default.
                    // Otherwise, table combobox will not initialize properly, causing crash.
                    MessageBox.Show(
                        string.Format(CultureInfo.CurrentCulture, Resources.ERR_ParametersResetDefault, error.Message),
                        Resources.TITLE_Error,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1,
                        this.RightToLeft == RightToLeft.Yes ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0);
                }

                dlg.AFSelection = _table;
            }

            dlg.SimulatePropertiesAction();
        }

        private DataTable GetSubstitutedDataTable()
        {
            if (TableLookupDR.TableHasParameters(_table))
            {
                // Need to Substitute First
                Dictionary<string, object> tableParams = new Dictionary<string, object>();

                string paramName = string.Empty;
                string paramValue = string.Empty;

                foreach (Control ctlType in panelParameters.Controls)
                {
                    TextBox tbType = ctlType as TextBox;

                    if (tbType != null)
                    {
                        paramName = tbType.Text;
                    }

                    ComboBox cbType = ctlType as ComboBox;

                    if (cbType != null)
                    {
                        // UI shows '@' only.
                        if (cbType.Text.StartsWith("@", StringComparison.Ordinal))
                        {
                            // On storage, '@' is transformed to '@['.
                            // This is required for the TableLookup DR to find the attribute.
                            paramValue = "@" + TableLookupDR.ToDBString(cbType.Text.TrimStart(new char[] { '@' }));
                        }
                        else
                        {
                            paramValue = cbType.Text;
                        }

                        tableParams.Add(paramName, paramValue);
                    }
                }

                return this.dataReferenceContext.GetDataTable(this._table, DateTime.Now, tableParams);
            }
            else
            {
                if (_table != null)
                {
                    return _table.Table;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a TablePicker or null if creation fails.
        /// </summary>
        private AFBasePicker GetTablePicker(AFTable table)
        {
            try
            {
                return this.SafeGetTablePicker(table);
            }
            catch (Exception)
            {
                // Something has gone wrong. Return null so the calling function
                // can be safe.
                return null;
            }
        }

        private AFBasePicker SafeGetTablePicker(AFTable table)
        {
            try
            {
                // Create matching dialog and have it simulate onClick event.
                AFBasePicker tablePicker = new TablePicker(this.dataReferenceContext.Database, table, this);
                return tablePicker;
            }
            catch (MissingMethodException)
            {
                // Fall through to return null.
            }
            catch (Exception)
            {
                // Fall through to return null so the caller can handle it.
            }

            return null;
        }

        private Dictionary<string, object> TableGetParameters()
        {
            try
            {
                return this.SafeTableGetParameters();
            }
            catch (Exception)
            {
                return null;
            }
        }

        private Dictionary<string, object> SafeTableGetParameters()
        {
            if (this._table != null)
            {
                try
                {
                    return this._table.GetDefaultTableParameters();
                }
                catch (MissingMethodException)
                {
                }
                catch (Exception)
                {
                }
            }

            return null;
        }

        private void parameterValueChanged(object sender, EventArgs e)
        {
            ComboBox send = sender as ComboBox;

            if (send != null)
            {
                if (!isUpdatingConfigurationInUI)
                {
                    string selectedItem = send.Text;

                    if (selectedItem.Contains("Time%"))
                    {
                        MessageBox.Show(
                            string.Format(CultureInfo.CurrentCulture, Resources.WARN_TableCachingTime, selectedItem),
                            Resources.TITLE_Warning,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation,
                            MessageBoxDefaultButton.Button1,
                            this.RightToLeft == RightToLeft.Yes ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0);
                    }

                    if (selectedItem.StartsWith("@", StringComparison.Ordinal))
                    {
                        string strParam = "@" + TableLookupDR.ToDBString(selectedItem.Replace("@", string.Empty));
                        AFAttribute attribute = this.dataReferenceContext.GetAttribute(strParam);

                        if (this.dataReferenceContext.Template != null && attribute == null)
                        {
                            AFAttributeTemplate template =
                                AFAttributeTemplate.FindAttributeTemplate(strParam, this.dataReferenceContext.Template.ElementTemplate);

                            if (template != null && template.DataReference != null)
                            {
                                MessageBox.Show(
                                    string.Format(CultureInfo.CurrentCulture, Resources.WARN_NoTimeSeriesParameters, selectedItem),
                                    Resources.TITLE_Warning,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Exclamation,
                                    MessageBoxDefaultButton.Button1,
                                    this.RightToLeft == RightToLeft.Yes ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0);
                            }
                        }

                        if (attribute != null && attribute.DataReference != null)
                        {
                            MessageBox.Show(
                                string.Format(CultureInfo.CurrentCulture, Resources.WARN_NoTimeSeriesParameters, selectedItem),
                                Resources.TITLE_Warning,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation,
                                MessageBoxDefaultButton.Button1,
                                this.RightToLeft == RightToLeft.Yes ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0);
                        }
                    }
                }
            }
        }

        private void InitializeField(string strField, string strCompute, string strOrderBy, string strTimeColumn, Dictionary<string, object> tableParameters)
        {
            this.comboField.Items.Clear();
            this.comboOrderBy.Items.Clear();
            this.comboFieldFilter.Items.Clear();
            this.comboTimeColumn.Items.Clear();
            this.comboTimeColumn.Items.Add(Resources.LABEL_None);

            if (this._table != null)
            {
                if (TableLookupDR.TableHasParameters(this._table))
                {
                    this.panelParameters.Controls.Clear();
                    this.panelParameters.Visible = true;
                    this.panelParameters.Enabled = true;
                    this.groupParameters.Visible = true;
                    this.groupParameters.Enabled = true;

                    Dictionary<string, object> paramList = this.TableGetParameters();

                    if (paramList != null)
                    {
                        int width = (this.panelParameters.Width - 20) / 2;
                        int height = 20;

                        int currentPosition = 0;

                        foreach (string item in paramList.Keys)
                        {
                            TextBox textBox = new TextBox();
                            textBox.Text = item;
                            textBox.Width = width;
                            textBox.Height = height;
                            textBox.Left = 0;
                            textBox.Top = currentPosition;
                            textBox.ReadOnly = true;

                            ComboBox comboBox = new ComboBox();
                            comboBox.SelectedIndexChanged += parameterValueChanged;

                            string selected = string.Empty;
                            if (tableParameters != null && tableParameters.ContainsKey(item))
                            {
                                selected = tableParameters[item].ToString();
                            }
                            else
                            {
                                selected = paramList[item].ToString();
                            }

                            if (selected.StartsWith("@[", StringComparison.Ordinal) && selected.EndsWith("]", StringComparison.Ordinal))
                            {
                                selected = "@" + selected.Substring(2, selected.Length - 3);
                            }

                            // set initial value
                            comboBox.Items.Add(selected);
                            FillParameterValueCombo(comboBox, selected);
                            comboBox.SelectedIndex = 0;

                            comboBox.Width = width;
                            comboBox.Height = height;
                            comboBox.Left = width;
                            comboBox.Top = currentPosition;

                            currentPosition += height;

                            this.panelParameters.Controls.Add(textBox);
                            this.panelParameters.Controls.Add(comboBox);
                        }
                    }
                }
                else
                {
                    this.panelParameters.Controls.Clear();
                    this.panelParameters.Visible = true;
                    this.panelParameters.Enabled = false;
                    this.groupParameters.Visible = true;
                    this.groupParameters.Enabled = false;
                }

                DataTable dataTable = null;

                // Set column names in comboFields
                try
                {
                    dataTable = this.GetSubstitutedDataTable();
                }
                catch (Exception messageException)
                {
                    // If unable to get correct parameters, reset them to default.
                    // Otherwise, field combobox will not initialize properly and 
                    // end out with programatically selecting the fields combobox
                    // with the field text that is not in the combolist, which results
                    // in crash/exception.
                    if (TableLookupDR.TableHasParameters(this._table))
                    {
                        MessageBox.Show(
                            string.Format(CultureInfo.CurrentCulture, Resources.ERR_ParametersResetDefault, messageException.Message),
                            Resources.TITLE_Error,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1,
                            this.RightToLeft == RightToLeft.Yes ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0);

                        // Fall through to try to get substitution without parameters.
                        try
                        {
                            dataTable = TableLookupDR.GetTableWithParameters(this._table, null);
                        }
                        catch (Exception)
                        {
                            // Failed to get the table.
                        }
                    }
                }

                if (dataTable == null && this._table != null)
                {
                    try
                    {
                        dataTable = this._table.Table;
                    }
                    catch (Exception)
                    {
                        dataTable = null;
                    }
                }

                if (dataTable != null)
                {
                    this.comboField.BeginUpdate();
                    this.comboOrderBy.BeginUpdate();
                    this.comboFieldFilter.BeginUpdate();
                    this.comboTimeColumn.BeginUpdate();
                    this.comboOrderBy.Items.Add(Resources.LABEL_None);

                    foreach (DataColumn dataColumn in dataTable.Columns)
                    {
                        this.comboField.Items.Add(dataColumn.ColumnName);
                        this.comboOrderBy.Items.Add(dataColumn.ColumnName);
                        this.comboFieldFilter.Items.Add(dataColumn.ColumnName);

                        // We want to add only time columns that are sortable.
                        // We don't want to add timezone columns, and other columns that aren't sortable
                        // shouldn't be added.
                        if ((dataColumn.DataType == typeof(DateTime)) && TimeColumnIsValid(this._table, dataColumn.ColumnName))
                        {
                            this.comboTimeColumn.Items.Add(dataColumn.ColumnName);
                        }
                    }

                    this.comboField.EndUpdate();
                    this.comboOrderBy.EndUpdate();
                    this.comboFieldFilter.EndUpdate();
                    this.comboTimeColumn.EndUpdate();

                    // Initialize controls based on input configuration.
                    // Initialize the field.                    
                    int index = this.comboField.FindStringExact(strField, -1);

                    if (index >= 0)
                    {
                        this.comboField.SelectedIndex = index;
                    }
                    else
                    {
                        if (dataTable.Columns.Count > 0)
                        {
                            this.comboField.SelectedIndex = 0;
                        }
                    }

                    // Initialize the computation.
                    index = this.comboCompute.FindStringExact(strCompute, -1);

                    if (index >= 0)
                    {
                        this.comboCompute.SelectedIndex = index;

                        if (index > 0)
                        {
                            this.comboBehavior.SelectedIndex = 1;   // Summary Only
                            this.ProcessComboBehaviorChange(null, null);
                        }
                    }
                    else
                    {
                        this.comboCompute.SelectedIndex = 0;
                    }

                    // Initialize the Time Column.
                    index = this.comboTimeColumn.FindStringExact(strTimeColumn, -1);

                    if (index >= 0)
                    {
                        this.comboTimeColumn.SelectedIndex = index;
                        this.comboBehavior.SelectedIndex = 2;   // Time Column
                    }
                    else
                    {
                        this.comboTimeColumn.SelectedIndex = 0;
                    }

                    // Initialize the order by.
                    // Allow orderBy to hold only one value; All other data is truncated.
                    int trunc = strOrderBy.IndexOf(',');
                    if (trunc > 0)
                    {
                        // An unqualified name can't include a ','.  So I only need care
                        // about those cases when there are unfiltered names and int parameters
                        // prepended.
                        int startPotientalName = strOrderBy.IndexOf(']');
                        if ((startPotientalName < 0) || (startPotientalName > trunc))
                        {
                            strOrderBy = strOrderBy.Substring(0, trunc);
                        }
                    }

                    string selectedOrderBy;
                    if (strOrderBy.EndsWith(" ASC", StringComparison.Ordinal))
                    {
                        selectedOrderBy = strOrderBy.Substring(0, strOrderBy.Length - 4).Trim();
                        this.comboAscending.SelectedIndex = 0;
                    }
                    else if (strOrderBy.EndsWith(" DESC", StringComparison.Ordinal))
                    {
                        selectedOrderBy = strOrderBy.Substring(0, strOrderBy.Length - 5).Trim();
                        this.comboAscending.SelectedIndex = 1;
                    }
                    else
                    {
                        selectedOrderBy = strOrderBy.Trim();
                        this.comboAscending.SelectedIndex = 0;
                    }

                    // An unqualified name is always enclosed in a []s.
                    if (selectedOrderBy.StartsWith("[", StringComparison.Ordinal) && selectedOrderBy.EndsWith("]", StringComparison.Ordinal))
                    {
                        selectedOrderBy = selectedOrderBy.Substring(1, selectedOrderBy.Length - 2);
                    }

                    if (string.IsNullOrEmpty(selectedOrderBy))
                    {
                        this.comboOrderBy.SelectedIndex = 0;
                    }
                    else
                    {
                        index = this.comboOrderBy.FindStringExact(selectedOrderBy, -1);

                        if (index >= 0)
                        {
                            this.comboOrderBy.SelectedIndex = index;
                        }
                        else
                        {
                            // The order by column doesn't exist in the table anymore.
                            if (dataTable.Columns.Count > 0)
                            {
                                this.comboOrderBy.Text = this.comboField.Text;
                            }
                        }
                    }

                    // Update order by buttons
                    this.comboAscending.Enabled = this.comboOrderBy.SelectedIndex > 0;

                    // Now initialize the filter.
                    if (dataTable.Columns.Count > 0)
                    {
                        this.comboFieldFilter.SelectedIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Tests whether the time column is valid based:
        /// - It must be a date time
        /// - Its time zone must either be empty or a specific time zone
        /// </summary>
        /// <param name="table">The table used to determine validity</param>
        /// <param name="columnName">The column used to determine validity</param>
        private static bool TimeColumnIsValid(AFTable table, string columnName)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                return true;
            }

            if (null == table)
            {
                return false;
            }

            DataTable dataTable = table.Table;

            if (dataTable == null)
            {
                return false;
            }

            DataColumn dataColumn = dataTable.Columns[columnName.Trim().Replace("[", "").Replace("]", "")];

            if (dataColumn == null)
            {
                return false;
            }

            if (dataColumn.DataType != typeof(DateTime))
            {
                // Column isn't a time
                return false;
            }

            string timeZoneName = TableLookupDR.ResolveTimeZoneName(table, columnName, false);

            if (!string.IsNullOrEmpty(timeZoneName))
            {
                // Can't use a timezone for sorting
                return false;
            }

            return true;
        }

        private bool IsPartOfTransfer()
        {
            if (this.dataReferenceContext.Attribute != null)
            {
                return this.dataReferenceContext.Attribute.Element is AFTransfer;
            }

            return (this.dataReferenceContext.Template != null) &&
                (this.dataReferenceContext.Template.ElementTemplate != null) &&
                (this.dataReferenceContext.Template.ElementTemplate.InstanceType == typeof(AFTransfer));
        }

        private bool IsPartOfEventFrame()
        {
            // \EventFrame and \..\EventFrame aren't valid for Transfers
            if (this.dataReferenceContext.Attribute != null)
            {
                return (
                    this.dataReferenceContext.Attribute.Element is AFEventFrame &&
                    !(this.dataReferenceContext.Attribute.Element is AFTransfer) &&
                    !(this.dataReferenceContext.Attribute.Element is AFCase)
                );
            }

            return (this.dataReferenceContext.Template != null) &&
                (this.dataReferenceContext.Template.ElementTemplate != null) &&
                (this.dataReferenceContext.Template.ElementTemplate.InstanceType == typeof(AFEventFrame));
        }

        private void FillNullValueCombo(string nullReplacement)
        {
            this.comboBoxNullValue.Items.Clear();
            this.comboBoxNullValue.BeginUpdate();

            this.comboBoxNullValue.Items.Insert(0, "DBNull");
            this.comboBoxNullValue.Items.Insert(1, "No Data");

            System.Version version = CompletionAidHelper.GetServerVersion(dataReferenceContext.PISystem);
            if ((version != null) && (version >= new System.Version(2, 9, 5)))
            {
                this.comboBoxNullValue.Items.Insert(2, string.Format(CultureInfo.CurrentCulture, Properties.Resources.COMBO_EmptyString));
            }

            string[] paths = null;

            if (this.dataReferenceContext.Attribute != null)
            {
                paths = AFPath.GetAttributePaths(this.dataReferenceContext.Attribute, null);
            }
            else if (this.dataReferenceContext.Template != null)
            {
                paths = AFPath.GetAttributePaths(this.dataReferenceContext.Template, null);
            }

            if (paths != null)
            {
                foreach (string path in paths)
                {
                    this.comboBoxNullValue.Items.Add("@" + path);
                }
            }

            this.comboBoxNullValue.Items.Add("%Time%");
            this.comboBoxNullValue.Items.Add("%StartTime%");
            this.comboBoxNullValue.Items.Add("%EndTime%");
            this.comboBoxNullValue.Items.Add("%UtcTime%");
            this.comboBoxNullValue.Items.Add("%UtcStartTime%");
            this.comboBoxNullValue.Items.Add("%UtcEndTime%");
            this.comboBoxNullValue.Items.Add("%System%");
            this.comboBoxNullValue.Items.Add("%Database%");

            if (this.IsPartOfTransfer() && isAF22SDKOrGreater)
            {
                // Show Source and Destination transfer only parameters
                this.comboBoxNullValue.Items.Add("%Element%");
                this.comboBoxNullValue.Items.Add("%ElementID%");
                this.comboBoxNullValue.Items.Add("%ElementDescription%");

                if (isAF23SDKOrGreater)
                {
                    this.comboBoxNullValue.Items.Add("%Source%");
                    this.comboBoxNullValue.Items.Add("%Destination%");
                }
            }
            else if (this.IsPartOfEventFrame() && isAF22SDKOrGreater)
            {
                //  Show the EventFrame version of these parameters
                this.comboBoxNullValue.Items.Add("%EventFrame%");
                this.comboBoxNullValue.Items.Add("%EventFrameID%");
                this.comboBoxNullValue.Items.Add("%..\\EventFrame%");
                this.comboBoxNullValue.Items.Add("%\\EventFrame%");
                this.comboBoxNullValue.Items.Add("%EventFrameDescription%");

                this.comboBoxNullValue.Items.Add("%Element%");
                this.comboBoxNullValue.Items.Add("%ElementID%");
                this.comboBoxNullValue.Items.Add("%..\\Element%");
                this.comboBoxNullValue.Items.Add("%\\Element%");
                this.comboBoxNullValue.Items.Add("%ElementDescription%");
            }
            else
            {
                // Show the non EventFrame version of these parameters
                this.comboBoxNullValue.Items.Add("%Element%");
                this.comboBoxNullValue.Items.Add("%ElementID%");
                this.comboBoxNullValue.Items.Add("%..\\Element%");
                this.comboBoxNullValue.Items.Add("%\\Element%");
                this.comboBoxNullValue.Items.Add("%ElementDescription%");
            }

            this.comboBoxNullValue.Items.Add("%Attribute%");
            this.comboBoxNullValue.Items.Add("%AttributeID%");
            this.comboBoxNullValue.Items.Add("%..|Attribute%");
            this.comboBoxNullValue.Items.Add("%Description%");

            if (isAF24SDKOrGreater && dataReferenceContext != null)
            {
                if (this.dataReferenceContext.Template != null ||
                    (this.dataReferenceContext.Attribute != null && this.dataReferenceContext.Attribute.Template != null))
                {
                    this.comboBoxNullValue.Items.Add("%Template%");
                }
            }

            string strNullValue = nullReplacement;

            if (!string.IsNullOrEmpty(strNullValue))
            {
                // Convert Old Style '@[' to '@'
                if (strNullValue.StartsWith("@[", StringComparison.Ordinal) && strNullValue.EndsWith("]", StringComparison.Ordinal))
                {
                    strNullValue = "@" + strNullValue.Substring(2, strNullValue.Length - 3);
                }

                // See if parameter already exists.
                // No reason to add duplicate items, users may get confused.
                int existingIndex = -1;

                for (int n = 0; n < this.comboBoxNullValue.Items.Count; n++)
                {
                    if (this.comboBoxNullValue.Items[n].ToString().ToUpperInvariant() == strNullValue.ToUpperInvariant())
                    {
                        existingIndex = n;
                        break;
                    }
                }

                if (existingIndex < 0)
                {
                    existingIndex = this.comboBoxNullValue.Items.Add(strNullValue);
                }

                this.comboBoxNullValue.SelectedIndex = existingIndex;
            }
            else
            {
                // Item is empty
                if (this.comboBoxNullValue.Items.Count > 0)
                {
                    this.comboBoxNullValue.SelectedIndex = 0;
                }
            }

            this.comboBoxNullValue.EndUpdate();
        }

        private static void AddParameterComboBox(ComboBox comboBox, string add, string selected)
        {
            if (string.Equals(add, selected, StringComparison.OrdinalIgnoreCase))
            {
                // Guard against duplicates
                return;
            }
            comboBox.Items.Add(add);
        }

        private void FillParameterValueCombo(ComboBox comboBox, string selected)
        {
            comboBox.BeginUpdate();
            string[] paths = null;

            if (this.dataReferenceContext.Attribute != null)
            {
                paths = AFPath.GetAttributePaths(this.dataReferenceContext.Attribute, null);
            }
            else if (this.dataReferenceContext.Template != null)
            {
                paths = AFPath.GetAttributePaths(this.dataReferenceContext.Template, null);
            }

            if (paths != null)
            {
                foreach (string path in paths)
                {
                    AddParameterComboBox(comboBox, "@" + path, selected);
                }
            }

            AddParameterComboBox(comboBox, "%Time%", selected);
            AddParameterComboBox(comboBox, "%StartTime%", selected);
            AddParameterComboBox(comboBox, "%EndTime%", selected);
            AddParameterComboBox(comboBox, "%UtcTime%", selected);
            AddParameterComboBox(comboBox, "%UtcStartTime%", selected);
            AddParameterComboBox(comboBox, "%UtcEndTime%", selected);
            AddParameterComboBox(comboBox, "%System%", selected);
            AddParameterComboBox(comboBox, "%Database%", selected);

            if (this.IsPartOfTransfer() && isAF22SDKOrGreater)
            {
                // Show Source and Destination transfer only parameters
                AddParameterComboBox(comboBox, "%Element%", selected);
                AddParameterComboBox(comboBox, "%ElementID%", selected);
                AddParameterComboBox(comboBox, "%ElementDescription%", selected);

                if (isAF23SDKOrGreater)
                {
                    AddParameterComboBox(comboBox, "%Source%", selected);
                    AddParameterComboBox(comboBox, "%Destination%", selected);
                }
            }
            else if (this.IsPartOfEventFrame() && isAF22SDKOrGreater)
            {
                //  Show the EventFrame only version of these parameters
                AddParameterComboBox(comboBox, "%EventFrame%", selected);
                AddParameterComboBox(comboBox, "%EventFrameID%", selected);
                AddParameterComboBox(comboBox, "%..\\EventFrame%", selected);
                AddParameterComboBox(comboBox, "%\\EventFrame%", selected);
                AddParameterComboBox(comboBox, "%EventFrameDescription%", selected);

                // Show the non EventFrame only version of these parameters
                AddParameterComboBox(comboBox, "%Element%", selected);
                AddParameterComboBox(comboBox, "%ElementID%", selected);
                AddParameterComboBox(comboBox, "%..\\Element%", selected);
                AddParameterComboBox(comboBox, "%\\Element%", selected);
                AddParameterComboBox(comboBox, "%ElementDescription%", selected);
            }
            else
            {
                // Show the non EventFrame only version of these parameters
                AddParameterComboBox(comboBox, "%Element%", selected);
                AddParameterComboBox(comboBox, "%ElementID%", selected);
                AddParameterComboBox(comboBox, "%..\\Element%", selected);
                AddParameterComboBox(comboBox, "%\\Element%", selected);
                AddParameterComboBox(comboBox, "%ElementDescription%", selected);
            }

            AddParameterComboBox(comboBox, "%Attribute%", selected);
            AddParameterComboBox(comboBox, "%AttributeID%", selected);
            AddParameterComboBox(comboBox, "%..|Attribute%", selected);
            AddParameterComboBox(comboBox, "%Description%", selected);

            if (isAF24SDKOrGreater && dataReferenceContext != null)
            {
                if (this.dataReferenceContext.Template != null ||
                    (this.dataReferenceContext.Attribute != null && this.dataReferenceContext.Attribute.Template != null))
                {
                    AddParameterComboBox(comboBox, "%Template%", selected);
                }
            }

            comboBox.EndUpdate();
        }

        private void FillMissingValueCombo(string missingReplacement)
        {
            this.comboMissingValue.Items.Clear();
            this.comboMissingValue.BeginUpdate();

            this.comboMissingValue.Items.Insert(0, "No Data");
            this.comboMissingValue.Items.Insert(1, "DBNull");

            System.Version version = CompletionAidHelper.GetServerVersion(dataReferenceContext.PISystem);
            if ((version != null) && (version >= new System.Version(2, 9, 5)))
            {
                this.comboMissingValue.Items.Insert(2, string.Format(CultureInfo.CurrentCulture, Properties.Resources.COMBO_EmptyString));
            }

            string[] paths = null;

            if (this.dataReferenceContext.Attribute != null)
            {
                paths = AFPath.GetAttributePaths(this.dataReferenceContext.Attribute, null);
            }
            else if (this.dataReferenceContext.Template != null)
            {
                paths = AFPath.GetAttributePaths(this.dataReferenceContext.Template, null);
            }

            if (paths != null)
            {
                foreach (string path in paths)
                {
                    this.comboMissingValue.Items.Add("@" + path);
                }
            }

            this.comboMissingValue.Items.Add("%Time%");
            this.comboMissingValue.Items.Add("%StartTime%");
            this.comboMissingValue.Items.Add("%EndTime%");
            this.comboMissingValue.Items.Add("%UtcTime%");
            this.comboMissingValue.Items.Add("%UtcStartTime%");
            this.comboMissingValue.Items.Add("%UtcEndTime%");
            this.comboMissingValue.Items.Add("%System%");
            this.comboMissingValue.Items.Add("%Database%");

            if (this.IsPartOfTransfer() && isAF22SDKOrGreater)
            {
                // Show Source and Destination transfer only parameters
                this.comboMissingValue.Items.Add("%Element%");
                this.comboMissingValue.Items.Add("%ElementID%");
                this.comboMissingValue.Items.Add("%ElementDescription%");

                if (isAF23SDKOrGreater)
                {
                    this.comboMissingValue.Items.Add("%Source%");
                    this.comboMissingValue.Items.Add("%Destination%");
                }
            }
            else if (this.IsPartOfEventFrame() && isAF22SDKOrGreater)
            {
                //  Show the EventFrame version of these parameters
                this.comboMissingValue.Items.Add("%EventFrame%");
                this.comboMissingValue.Items.Add("%EventFrameID%");
                this.comboMissingValue.Items.Add("%..\\EventFrame%");
                this.comboMissingValue.Items.Add("%\\EventFrame%");
                this.comboMissingValue.Items.Add("%EventFrameDescription%");

                // Show the non EventFrame version of these parameters
                this.comboMissingValue.Items.Add("%Element%");
                this.comboMissingValue.Items.Add("%ElementID%");
                this.comboMissingValue.Items.Add("%..\\Element%");
                this.comboMissingValue.Items.Add("%\\Element%");
                this.comboMissingValue.Items.Add("%ElementDescription%");
            }
            else
            {
                // Show the non EventFrame version of these parameters
                this.comboMissingValue.Items.Add("%Element%");
                this.comboMissingValue.Items.Add("%ElementID%");
                this.comboMissingValue.Items.Add("%..\\Element%");
                this.comboMissingValue.Items.Add("%\\Element%");
                this.comboMissingValue.Items.Add("%ElementDescription%");
            }

            this.comboMissingValue.Items.Add("%Attribute%");
            this.comboMissingValue.Items.Add("%AttributeID%");
            this.comboMissingValue.Items.Add("%..|Attribute%");
            this.comboMissingValue.Items.Add("%Description%");

            if (isAF24SDKOrGreater && dataReferenceContext != null)
            {
                if (this.dataReferenceContext.Template != null ||
                    (this.dataReferenceContext.Attribute != null && this.dataReferenceContext.Attribute.Template != null))
                {
                    this.comboMissingValue.Items.Add("%Template%");
                }
            }

            string strMissingValue = missingReplacement;

            if (!string.IsNullOrEmpty(strMissingValue))
            {
                // Convert Old Style '@[' to '@'
                if (strMissingValue.StartsWith("@[", StringComparison.Ordinal) && strMissingValue.EndsWith("]", StringComparison.Ordinal))
                {
                    strMissingValue = "@" + strMissingValue.Substring(2, strMissingValue.Length - 3);
                }

                // See if parameter already exists.
                // No reason to add duplicate items, users may get confused.
                int existingIndex = -1;

                for (int n = 0; n < this.comboMissingValue.Items.Count; n++)
                {
                    if (this.comboMissingValue.Items[n].ToString().ToUpperInvariant() == strMissingValue.ToUpperInvariant())
                    {
                        existingIndex = n;
                        break;
                    }
                }

                if (existingIndex < 0)
                {
                    existingIndex = this.comboMissingValue.Items.Add(strMissingValue);
                }

                this.comboMissingValue.SelectedIndex = existingIndex;
            }
            else
            {
                // Item is empty
                if (this.comboMissingValue.Items.Count > 0)
                {
                    this.comboMissingValue.SelectedIndex = 0;
                }
            }

            this.comboMissingValue.EndUpdate();
        }

        private void InitializeFilter()
        {
            if (this.comboOpFilter.Items.Count > 0)
            {
                int opFilterIndex = this.comboOpFilter.FindStringExact("=", -1);

                if (opFilterIndex >= 0)
                {
                    this.comboOpFilter.SelectedIndex = opFilterIndex;
                }
            }

            this.comboValueFilter.Items.Clear();
            this.comboValueFilter.BeginUpdate();
            string[] paths = null;

            if (this.dataReferenceContext.Attribute != null)
            {
                paths = AFPath.GetAttributePaths(this.dataReferenceContext.Attribute, null);
            }
            else if (this.dataReferenceContext.Template != null)
            {
                paths = AFPath.GetAttributePaths(this.dataReferenceContext.Template, null);
            }

            if (paths != null)
            {
                foreach (string path in paths)
                {
                    this.comboValueFilter.Items.Add(string.Format(CultureInfo.InvariantCulture, "@{0}", path));
                }
            }

            this.comboValueFilter.Items.Add("%Time%");
            this.comboValueFilter.Items.Add("%StartTime%");
            this.comboValueFilter.Items.Add("%EndTime%");
            this.comboValueFilter.Items.Add("%UtcTime%");
            this.comboValueFilter.Items.Add("%UtcStartTime%");
            this.comboValueFilter.Items.Add("%UtcEndTime%");
            this.comboValueFilter.Items.Add("%System%");
            this.comboValueFilter.Items.Add("%Database%");

            if (this.IsPartOfTransfer() && isAF22SDKOrGreater)
            {
                // Show Source and Destination transfer only parameters
                this.comboValueFilter.Items.Add("%Element%");
                this.comboValueFilter.Items.Add("%ElementID%");
                this.comboValueFilter.Items.Add("%ElementDescription%");

                if (isAF23SDKOrGreater)
                {
                    this.comboValueFilter.Items.Add("%Source%");
                    this.comboValueFilter.Items.Add("%Destination%");
                }
            }
            else if (this.IsPartOfEventFrame() && isAF22SDKOrGreater)
            {
                //  Show the EventFrame version of these parameters
                this.comboValueFilter.Items.Add("%EventFrame%");
                this.comboValueFilter.Items.Add("%EventFrameID%");
                this.comboValueFilter.Items.Add("%..\\EventFrame%");
                this.comboValueFilter.Items.Add("%\\EventFrame%");
                this.comboValueFilter.Items.Add("%EventFrameDescription%");

                // Show the non EventFrame version of these parameters
                this.comboValueFilter.Items.Add("%Element%");
                this.comboValueFilter.Items.Add("%ElementID%");
                this.comboValueFilter.Items.Add("%..\\Element%");
                this.comboValueFilter.Items.Add("%\\Element%");
                this.comboValueFilter.Items.Add("%ElementDescription%");
            }
            else
            {
                // Show the non EventFrame version of these parameters
                this.comboValueFilter.Items.Add("%Element%");
                this.comboValueFilter.Items.Add("%ElementID%");
                this.comboValueFilter.Items.Add("%..\\Element%");
                this.comboValueFilter.Items.Add("%\\Element%");
                this.comboValueFilter.Items.Add("%ElementDescription%");
            }

            this.comboValueFilter.Items.Add("%Attribute%");
            this.comboValueFilter.Items.Add("%AttributeID%");
            this.comboValueFilter.Items.Add("%..|Attribute%");
            this.comboValueFilter.Items.Add("%Description%");

            if (isAF24SDKOrGreater && dataReferenceContext != null)
            {
                if (this.dataReferenceContext.Template != null ||
                    (this.dataReferenceContext.Attribute != null && this.dataReferenceContext.Attribute.Template != null))
                {
                    this.comboValueFilter.Items.Add("%Template%");
                }
            }

            this.comboValueFilter.EndUpdate();

            if (this.comboValueFilter.Items.Count > 0)
            {
                this.comboValueFilter.SelectedIndex = 0;
            }
        }

        private void InitializeUOM(string uomName)
        {
            // Load the UOMs from the database.
            UOMs uoms;

            if (this.dataReferenceContext.Attribute != null)
            {
                if (this.dataReferenceContext.Attribute.DefaultUOM != null)
                {
                    uoms = this.dataReferenceContext.Attribute.DefaultUOM.Class.UOMs;
                }
                else
                {
                    uoms = this.Database.PISystem.UOMDatabase.UOMs;
                }
            }
            else
            {
                if (this.dataReferenceContext.Template.DefaultUOM != null)
                {
                    uoms = this.dataReferenceContext.Template.DefaultUOM.Class.UOMs;
                }
                else
                {
                    uoms = this.Database.PISystem.UOMDatabase.UOMs;
                }
            }

            this.comboUOM.BeginUpdate();

            foreach (UOM uom in uoms)
            {
                this.comboUOM.Items.Add(uom.Abbreviation);
            }

            this.comboUOM.EndUpdate();
            this.comboUOM.Sorted = false;

            if (this.dataReferenceContext.Attribute != null)
            {
                if (this.dataReferenceContext.Attribute.DefaultUOM != null)
                {
                    this.comboUOM.Items.Insert(0, string.Format(CultureInfo.CurrentCulture, Resources.LABEL_Default, this.dataReferenceContext.Attribute.DefaultUOM.Abbreviation));
                }
                else
                {
                    this.comboUOM.Items.Insert(0, Resources.LABEL_None);
                }
            }
            else
            {
                if (this.dataReferenceContext.Template.DefaultUOM != null)
                {
                    this.comboUOM.Items.Insert(0, string.Format(CultureInfo.CurrentCulture, Resources.LABEL_Default, this.dataReferenceContext.Template.DefaultUOM.Abbreviation));
                }
                else
                {
                    this.comboUOM.Items.Insert(0, Resources.LABEL_None);
                }
            }

            if (!string.IsNullOrEmpty(uomName))
            {
                this.comboUOM.SelectedIndex = this.comboUOM.Items.IndexOf(uomName);
            }
            else
            {
                this.comboUOM.SelectedIndex = 0;
            }
        }

        private void InitializeStepped(bool stepped)
        {
            this.checkboxStepped.Checked = stepped;
        }

        private void InitializeTimeZone(string timeZoneName)
        {
            if (TableLookupDR.IsTimeZoneSupported(this.dataReferenceContext))
            {
                IList<AFTimeZone> timeZones = AFTimeZone.GetSystemTimeZones();

                this.comboTimeZone.Sorted = false;
                this.comboTimeZone.BeginUpdate();
                this.comboTimeZone.Items.Add(Resources.LABEL_None);

                foreach (AFTimeZone timeZone in timeZones)
                {
                    this.comboTimeZone.Items.Add(timeZone);
                }

                this.comboTimeZone.EndUpdate();

                if (!String.IsNullOrEmpty(timeZoneName))
                {
                    AFTimeZone timeZone = AFTimeZone.FromName(timeZoneName);
                    int index = this.comboTimeZone.FindStringExact(timeZone.ToString(), -1);
                    if (index >= 0)
                    {
                        this.comboTimeZone.SelectedIndex = index;
                    }
                }
                else
                {
                    this.comboTimeZone.SelectedIndex = 0;
                }
            }
            else
            {
                // Hide the comboTimeZone and labelTimeZone since time zone isn't supported
                this.labelTimeZone.Visible = false;
                this.comboTimeZone.Visible = false;
            }
        }

        /// <summary>
        /// Updates various widgets based on the current selected field in the dialog.
        /// </summary>
        private void FieldChanged(bool isInitializing)
        {
            if (isInitializing || this.comboUOM.Visible)
            {
                UOM uom;

                if (TableLookupDR.TryGetUOMDefinedOnTable(this._table, this.comboField.Text, out uom))
                {
                    this.comboUOM.Enabled = false;
                    this.comboUOM.SelectedIndex = this.comboUOM.Items.IndexOf(uom.Abbreviation);
                }
                else
                {
                    this.comboUOM.Enabled = !isReadOnly;
                }
            }

            if (isInitializing || this.comboTimeZone.Visible)
            {
                AFTimeZone timeZone = TableLookupDR.ResolveTimeZone(this._table, this.comboField.Text);

                if (timeZone != null)
                {
                    this.comboTimeZone.Enabled = false;
                    int index = this.comboTimeZone.FindStringExact(timeZone.DisplayName, -1);
                    if (index >= 0)
                    {
                        this.comboTimeZone.SelectedIndex = index;
                    }
                }
                else
                {
                    this.comboTimeZone.Enabled = !isReadOnly;
                }
            }

            this.propertyTableButton.Enabled = (this._table != null);

            this.btnOK.Enabled = this.btnOKEnabled();
            this.btnAddAnd.Enabled = !this.isReadOnly && !string.IsNullOrEmpty(this.comboFieldFilter.Text);
            this.btnAddOr.Enabled = !this.isReadOnly && !string.IsNullOrEmpty(this.comboFieldFilter.Text);
        }

        private bool btnOKEnabled()
        {
            return (!isReadOnly && ((!string.IsNullOrEmpty(this.txtFilter.Text)) ||
                (
                    !string.IsNullOrEmpty(this.comboTimeColumn.Text.Replace(Resources.LABEL_None, "")) && !string.IsNullOrEmpty(this.comboField.Text)
                ))) || (this._table != null && (TableLookupDR.TableHasParameters(this._table)));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (
              components != null
            ))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

         protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            AFHelp.ShowHelpTopic(
                isAF285SDKOrGreater > 0 ? "AF.chm" :
                (isAF24SDKOrGreater) ? "PISystemExplorerUser.chm" : "AFOverview.chm",
                isAF26SDKOrGreater > 0 ? "GUID-3AC87AF5-1184-4638-A3B0-64C847B4CFE4.html" : "ConfiguringTheTableLookUpDataReference.htm");

            if (hevent != null)
            {
                hevent.Handled = true;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                TableLookupConfiguration config = this.GetValuesFromForm();
                this.dataReferenceUnderEdit.ConfigString = config.ToString();
            }
            catch (Exception error)
            {
                MessageBox.Show(
                    this,
                    string.Format(CultureInfo.CurrentCulture, Resources.ERR_CannotApplyChanges, error.Message),
                    Resources.TITLE_Error,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1,
                    this.RightToLeft == RightToLeft.Yes ? (MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign) : 0);

                // Keep the dialog open.
                this.DialogResult = DialogResult.None;
            }
        }

        private string GetTableName()
        {
            if (this._table != null)
            {
                return this._table.Name;
            }

            return TableLookupConfiguration.Default.TableName;
        }

        /// <summary>
        /// Builds a configuration from the current state of the dialog.
        /// </summary>
        private TableLookupConfiguration GetValuesFromForm()
        {
            string tableName = this.GetTableName();
            string field = this.comboField.Text;

            string computation = string.Empty;
            if (this.comboCompute.SelectedIndex > 0)
            {
                computation = this.GetComboCompute();
            }

            string timeColumn = string.Empty;
            if (this.comboTimeColumn.SelectedIndex > 0)
            {
                timeColumn = this.comboTimeColumn.Text;
            }

            string missingReplacement = string.Empty;
            if (this.comboMissingValue.SelectedIndex > 0 || this.comboMissingValue.Text != Resources.LABEL_None)
            {
                if (this.comboMissingValue.Text == string.Format(CultureInfo.CurrentCulture, Resources.COMBO_EmptyString))
                {
                    missingReplacement = "Empty String";
                }
                else
                {
                    missingReplacement = this.comboMissingValue.Text;
                }
            }

            if (missingReplacement.StartsWith("@", StringComparison.Ordinal))
            {
                missingReplacement = "@" + TableLookupDR.ToDBString(missingReplacement.Replace("@", string.Empty));
            }

            string nullReplacement = string.Empty;
            if (this.comboBoxNullValue.SelectedIndex > 0 || this.comboBoxNullValue.Text != Resources.LABEL_None)
            {
                if (this.comboBoxNullValue.Text == Resources.COMBO_EmptyString)
                {
                    nullReplacement = "Empty String";
                }
                else
                {
                    nullReplacement = this.comboBoxNullValue.Text;
                }
            }

            if (nullReplacement.StartsWith("@", StringComparison.Ordinal))
            {
                nullReplacement = "@" + TableLookupDR.ToDBString(nullReplacement.Replace("@", string.Empty));
            }

            string filter = this.txtFilter.Text.Replace("\r\n", " ");

            // Order by is ignored when the filter interpolates.
            string orderBy = string.Empty;
            if (this.comboOrderBy.SelectedIndex > 0 && filter.IndexOf("INTERPOLATE(", StringComparison.OrdinalIgnoreCase) < 0)
            {
                orderBy = this.comboOrderBy.Text;

                if (this.comboAscending.SelectedIndex > 0)
                {
                    orderBy = orderBy + " " + this.GetComboAscending();
                }
            }

            bool stepped = this.checkboxStepped.Checked;
            string timeZoneName = this.GetTimeZone();

            return new TableLookupConfiguration(
                tableName,
                field,
                computation,
                filter,
                orderBy,
                timeColumn,
                this.GetUOMName(),
                timeZoneName,
                missingReplacement,
                nullReplacement,
                this.GetTableParameters(),
                stepped);
        }

        private Dictionary<string, object> GetTableParameters()
        {
            if (TableLookupDR.TableHasParameters(this._table))
            {
                Dictionary<string, object> tableParams = new Dictionary<string, object>();

                string paramName = string.Empty;
                string paramValue = string.Empty;

                foreach (Control ctlType in panelParameters.Controls)
                {
                    TextBox tbType = ctlType as TextBox;

                    if (tbType != null)
                    {
                        paramName = tbType.Text;
                    }

                    ComboBox cbType = ctlType as ComboBox;

                    if (cbType != null)
                    {
                        paramValue = cbType.Text.Trim();

                        if (paramValue.StartsWith("@", StringComparison.Ordinal))
                        {
                            paramValue = "@" + TableLookupDR.ToDBString(paramValue.Replace("@", string.Empty));
                        }

                        tableParams.Add(paramName, paramValue);
                    }
                }

                return tableParams;
            }

            return TableLookupConfiguration.Default.TableParameters;
        }

        private string GetUOMName()
        {
            if (this.comboUOM.Visible && this.comboUOM.Enabled)
            {
                UOM uom = this.Database.PISystem.UOMDatabase.UOMs[this.comboUOM.Text];

                if (uom != null)
                {
                    return uom.Abbreviation;
                }
            }

            return TableLookupConfiguration.Default.UOMName;
        }

        private string GetTimeZone()
        {
            if (this.comboTimeZone.Visible && this.comboTimeZone.Enabled)
            {
                AFTimeZone timeZone = this.comboTimeZone.SelectedItem as AFTimeZone;

                if (timeZone == null)
                {
                    return null;
                }

                return timeZone.Name;
            }

            return TableLookupConfiguration.Default.TimeZoneName;
        }

        private void comboTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool hadNoTable = this._table == null;
            string tableName;

            if (this.comboTable.SelectedIndex == 0 && this.comboTable.Text == Resources.LABEL_None)
            {
                tableName = TableLookupConfiguration.Default.TableName;
                this._table = null;
            }
            else
            {
                AFTables tables = this.Database.Tables;
                tableName = this.comboTable.Text;
                this._table = tables[tableName];
            }

            if (!isUpdatingConfigurationInUI)
            {
                this.propertyTableButton.Enabled = this._table != null;

                TableLookupConfiguration config;

                if (hadNoTable && !this.dataReferenceUnderEdit.Config.IsDefault)
                {
                    config = this.dataReferenceUnderEdit.Config.WithTableName(tableName);
                }
                else
                {
                    config = this.GetValuesFromForm();
                    config = config.WithTimeColumn(TableLookupConfiguration.Default.TimeColumn).WithFilter(TableLookupConfiguration.Default.Filter);
                }

                this.InitializeDialog(config);
            }
        }

        private void comboField_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.FieldChanged(false);

            if (this.orderByTracksField)
            {
                this.comboOrderBy.Text = this.comboField.Text;

                // Changing the order by resets tracking, so restore it.
                this.orderByTracksField = true;
            }
        }

        /// <summary>
        /// Appends a clause built from the filter column, operator and value to the filter text.
        /// </summary>
        private void UpdateFilter(string operation)
        {
            if (operation == null || operation.Length <= 0)
            {
                return;
            }

            string value;

            if (this.comboValueFilter.FindStringExact(this.comboValueFilter.Text) >= 0)
            {
                // A known substitution parameter or attribute path.
                string uomName;
                UOM uom;

                if (TableLookupDR.TryGetUOMDefinedOnTable(this._table, this.comboFieldFilter.Text, out uom))
                {
                    uomName = uom.Abbreviation;
                }
                else
                {
                    uomName = null;
                }

                string timeZoneName = TableLookupDR.ResolveTimeZoneName(this._table, this.comboFieldFilter.Text, false);

                if (this.comboValueFilter.Text.StartsWith("%", StringComparison.Ordinal) && this.comboValueFilter.Text.EndsWith("%", StringComparison.Ordinal))
                {
                    if (this.comboValueFilter.Text.IndexOf("Time", StringComparison.Ordinal) >= 0)
                    {
                        if (timeZoneName == null)
                        {
                            value = "#" + this.comboValueFilter.Text + "#";
                        }
                        else
                        {
                            value = "#[" + this.comboValueFilter.Text + ";TZ=" + timeZoneName + "]#";
                        }
                    }
                    else if (timeZoneName == null)
                    {
                        value = "'" + this.comboValueFilter.Text + "'";
                    }
                    else
                    {
                        value = "'[" + this.comboValueFilter.Text + ";TZ=" + timeZoneName + "]'";
                    }
                }
                else if (!string.IsNullOrEmpty(uomName))
                {
                    value = "@" + TableLookupDR.ToDBString(this.comboValueFilter.Text.Replace("@", string.Empty) + ";UOM=" + uomName);
                }
                else if (!string.IsNullOrEmpty(timeZoneName))
                {
                    value = "@" + TableLookupDR.ToDBString(this.comboValueFilter.Text.Replace("@", string.Empty) + ";TZ=" + timeZoneName);
                }
                else
                {
                    value = "@" + TableLookupDR.ToDBString(this.comboValueFilter.Text.Replace("@", string.Empty));
                }
            }
            else if (this.comboValueFilter.Text.Length >= 2 &&
                ((this.comboValueFilter.Text.StartsWith("'", StringComparison.Ordinal) && this.comboValueFilter.Text[this.comboValueFilter.Text.Length - 1] == '\'') ||
                 (this.comboValueFilter.Text.StartsWith("#", StringComparison.Ordinal) && this.comboValueFilter.Text[this.comboValueFilter.Text.Length - 1] == '#') ||
                 (this.comboValueFilter.Text.StartsWith("\"", StringComparison.Ordinal) && this.comboValueFilter.Text[this.comboValueFilter.Text.Length - 1] == '"')))
            {
                // The user already delimited the value.
                value = this.comboValueFilter.Text;
            }
            else
            {
                DataTable dataTable = this._table.Table;
                DataColumn dataColumn = dataTable.Columns[this.comboFieldFilter.Text];
                Type columnType;

                if (dataColumn != null)
                {
                    columnType = dataColumn.DataType;
                }
                else
                {
                    columnType = typeof(string);
                }

                if (columnType == typeof(string))
                {
                    value = "'" + this.comboValueFilter.Text + "'";
                }
                else
                {
                    try
                    {
                        value = Convert.ToDouble(this.comboValueFilter.Text, CultureInfo.CurrentCulture).ToString(CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        value = "'" + this.comboValueFilter.Text + "'";
                    }
                }
            }

            string op = this.GetComboOpFilter();
            string clause;

            if (string.Equals(op, "IN", StringComparison.OrdinalIgnoreCase))
            {
                clause = TableLookupDR.ToDBString(this.comboFieldFilter.Text) + " " + op + "(" + value + ")";
            }
            else if (string.Equals(op, "INTERPOLATE", StringComparison.OrdinalIgnoreCase))
            {
                clause = op + "(" + TableLookupDR.ToDBString(this.comboFieldFilter.Text) + ", " + value + ")";
            }
            else
            {
                clause = TableLookupDR.ToDBString(this.comboFieldFilter.Text) + " " + op + " " + value;
            }

            string filter = this.txtFilter.Text;

            if (filter == null || filter.Length == 0)
            {
                filter = clause;
            }
            else
            {
                filter = filter + " " + operation + "\r\n" + clause;
            }

            this.txtFilter.Text = filter;

            // Order by doesn't apply to interpolation.
            if (filter.IndexOf("INTERPOLATE(", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                this.comboOrderBy.SelectedIndex = 0;
            }
        }

        private void btnAddAnd_Click(object sender, EventArgs e)
        {
            this.UpdateFilter("AND");
        }

        private void btnAddOr_Click(object sender, EventArgs e)
        {
            this.UpdateFilter("OR");
        }

        private void txtFilter_TextChanged(object sender, EventArgs e)
        {
            this.btnOK.Enabled = this.btnOKEnabled();
        }

        private void comboTimeColumn_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnOK.Enabled = this.btnOKEnabled();

            if (this.comboTimeColumn.Items.Count > 0 && this.comboTimeColumn.SelectedIndex > 0)
            {
                // A time column excludes computation and ordering.
                if (this.comboCompute.Items.Count > 0)
                {
                    this.comboCompute.SelectedIndex = 0;
                }

                if (this.comboOrderBy.Items.Count > 0)
                {
                    this.comboOrderBy.SelectedIndex = 0;
                }
            }
        }

        private void comboOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!isUpdatingConfigurationInUI)
            {
                this.orderByTracksField = false;

                if (this.comboOrderBy.Items.Count > 0 && this.comboOrderBy.SelectedIndex > 0)
                {
                    if (this.comboCompute.Items.Count > 0)
                    {
                        this.comboCompute.SelectedIndex = 0;
                    }

                    if (this.comboTimeColumn.Items.Count > 0)
                    {
                        this.comboTimeColumn.SelectedIndex = 0;
                    }

                    this.checkboxStepped.Checked = false;
                }
            }

            this.comboAscending.Enabled = this.comboOrderBy.SelectedIndex > 0;
        }

        private void comboCompute_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!isUpdatingConfigurationInUI && this.comboCompute.Items.Count > 0 && this.comboCompute.SelectedIndex > 0)
            {
                if (this.comboOrderBy.Items.Count > 0)
                {
                    this.comboOrderBy.SelectedIndex = 0;
                }

                if (this.comboTimeColumn.Items.Count > 0)
                {
                    this.comboTimeColumn.SelectedIndex = 0;
                }

                this.checkboxStepped.Checked = false;
            }
        }

        /// <summary>
        /// Shows the controls that belong to the selected behavior and resets the others.
        /// </summary>
        private void ProcessComboBehaviorChange(object sender, EventArgs e)
        {
            this.InitializeOpFilterList();

            if (this.comboBehavior.SelectedIndex == 0)  // Table Row Behavior
            {
                this.comboCompute.Visible = false;
                if (this.comboCompute.Items.Count > 0)
                {
                    this.comboCompute.SelectedIndex = 0;
                }

                this.labelSummary.Visible = false;
                this.comboTimeColumn.Visible = false;
                if (this.comboTimeColumn.Items.Count > 0)
                {
                    this.comboTimeColumn.SelectedIndex = 0;
                }

                this.labelTimeColumn.Visible = false;
                this.comboOrderBy.Visible = true;
                this.comboAscending.Visible = true;
                this.labelOrderBy.Visible = true;
            }

            if (this.comboBehavior.SelectedIndex == 1)  // Summary Only
            {
                this.comboCompute.Visible = true;
                this.labelSummary.Visible = true;
                this.comboTimeColumn.Visible = false;
                if (this.comboTimeColumn.Items.Count > 0)
                {
                    this.comboTimeColumn.SelectedIndex = 0;
                }

                this.labelTimeColumn.Visible = false;
                this.comboOrderBy.Visible = false;
                if (this.comboOrderBy.Items.Count > 0)
                {
                    this.comboOrderBy.SelectedIndex = 0;
                }

                this.comboAscending.Visible = false;
                if (this.comboAscending.Items.Count > 0)
                {
                    this.comboAscending.SelectedIndex = 0;
                }

                this.labelOrderBy.Visible = false;
            }

            if (this.comboBehavior.SelectedIndex == 2)  // Time Column
            {
                this.comboCompute.Visible = false;
                if (this.comboCompute.Items.Count > 0)
                {
                    this.comboCompute.SelectedIndex = 0;
                }

                this.labelSummary.Visible = false;
                this.comboTimeColumn.Visible = true;
                this.labelTimeColumn.Visible = true;
                this.comboOrderBy.Visible = false;
                if (this.comboOrderBy.Items.Count > 0)
                {
                    this.comboOrderBy.SelectedIndex = 0;
                }

                this.comboAscending.Visible = false;
                if (this.comboAscending.Items.Count > 0)
                {
                    this.comboAscending.SelectedIndex = 0;
                }

                this.labelOrderBy.Visible = false;
            }
        }

        private void comboBehavior_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ProcessComboBehaviorChange(sender, e);
        }

        #endregion Implementation Methods

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TableLookupDRConfig));
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.labelUOM = new Label();
            this.labelTable = new Label();
            this.labelResultCol = new Label();
            this.txtFilter = new TextBox();
            this.btnAddAnd = new Button();
            this.labelWhereClause = new Label();
            this.label3 = new Label();
            this.labelColumn = new Label();
            this.labelOperator = new Label();
            this.labelValue = new Label();
            this.groupWhere = new GroupBox();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.comboFieldFilter = new MyComboBox();
            this.comboValueFilter = new MyComboBox();
            this.comboOpFilter = new MyComboBox();
            this.panel3 = new Panel();
            this.btnAddOr = new Button();
            this.labelTimeZone = new Label();
            this.labelOrderBy = new Label();
            this.labelSummary = new Label();
            this.labelTimeColumn = new Label();
            this.checkboxStepped = new CheckBox();
            this.groupBehavior = new GroupBox();
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.label5 = new Label();
            this.comboAscending = new MyComboBox();
            this.comboBehavior = new MyComboBox();
            this.comboCompute = new MyComboBox();
            this.comboOrderBy = new MyComboBox();
            this.comboTimeColumn = new MyComboBox();
            this.addTableButton = new Button();
            this.propertyTableButton = new Button();
            this.listTableButton = new Button();
            this.groupParameters = new GroupBox();
            this.label8 = new Label();
            this.label7 = new Label();
            this.panelParameters = new Panel();
            this.label1 = new Label();
            this.label2 = new Label();
            this.groupBox1 = new GroupBox();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.comboMissingValue = new MyComboBox();
            this.panel2 = new Panel();
            this.comboBoxNullValue = new MyComboBox();
            this.toolTip = new ToolTip(this.components);
            this.comboUOM = new MyComboBox();
            this.comboTimeZone = new MyComboBox();
            this.comboTable = new MyComboBox();
            this.comboField = new MyComboBox();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.tableLayoutPanel6 = new TableLayoutPanel();
            this.tableLayoutPanel5 = new TableLayoutPanel();
            this.groupWhere.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.panel3.SuspendLayout();
            this.groupBehavior.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.groupParameters.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.SuspendLayout();

            // btnOK
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);

            // btnCancel
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";

            // labelUOM
            resources.ApplyResources(this.labelUOM, "labelUOM");
            this.labelUOM.Name = "labelUOM";

            // labelTable
            resources.ApplyResources(this.labelTable, "labelTable");
            this.labelTable.Name = "labelTable";

            // labelResultCol
            resources.ApplyResources(this.labelResultCol, "labelResultCol");
            this.labelResultCol.Name = "labelResultCol";

            // txtFilter
            resources.ApplyResources(this.txtFilter, "txtFilter");
            this.txtFilter.Name = "txtFilter";
            this.txtFilter.TextChanged += new EventHandler(this.txtFilter_TextChanged);

            // btnAddAnd
            resources.ApplyResources(this.btnAddAnd, "btnAddAnd");
            this.btnAddAnd.Name = "btnAddAnd";
            this.btnAddAnd.Click += new EventHandler(this.btnAddAnd_Click);

            // labelWhereClause
            resources.ApplyResources(this.labelWhereClause, "labelWhereClause");
            this.labelWhereClause.Name = "labelWhereClause";

            // label3
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";

            // labelColumn
            resources.ApplyResources(this.labelColumn, "labelColumn");
            this.labelColumn.Name = "labelColumn";

            // labelOperator
            resources.ApplyResources(this.labelOperator, "labelOperator");
            this.labelOperator.Name = "labelOperator";

            // labelValue
            resources.ApplyResources(this.labelValue, "labelValue");
            this.labelValue.Name = "labelValue";

            // groupWhere
            resources.ApplyResources(this.groupWhere, "groupWhere");
            this.groupWhere.Controls.Add(this.tableLayoutPanel3);
            this.groupWhere.Controls.Add(this.labelWhereClause);
            this.groupWhere.Controls.Add(this.txtFilter);
            this.groupWhere.Name = "groupWhere";
            this.groupWhere.TabStop = false;

            // tableLayoutPanel3
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.labelColumn, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.labelOperator, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.labelValue, 2, 0);
            this.tableLayoutPanel3.Controls.Add(this.comboFieldFilter, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.comboValueFilter, 2, 1);
            this.tableLayoutPanel3.Controls.Add(this.comboOpFilter, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.panel3, 3, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";

            // comboFieldFilter
            resources.ApplyResources(this.comboFieldFilter, "comboFieldFilter");
            this.comboFieldFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboFieldFilter.Name = "comboFieldFilter";
            this.comboFieldFilter.ReadOnly = false;
            this.comboFieldFilter.Sorted = true;

            // comboValueFilter
            resources.ApplyResources(this.comboValueFilter, "comboValueFilter");
            this.comboValueFilter.Name = "comboValueFilter";
            this.comboValueFilter.ReadOnly = false;

            // comboOpFilter
            resources.ApplyResources(this.comboOpFilter, "comboOpFilter");
            this.comboOpFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboOpFilter.Name = "comboOpFilter";
            this.comboOpFilter.ReadOnly = false;

            // panel3
            this.panel3.Controls.Add(this.btnAddAnd);
            this.panel3.Controls.Add(this.btnAddOr);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            this.tableLayoutPanel3.SetRowSpan(this.panel3, 3);

            // btnAddOr
            resources.ApplyResources(this.btnAddOr, "btnAddOr");
            this.btnAddOr.Name = "btnAddOr";
            this.btnAddOr.Click += new EventHandler(this.btnAddOr_Click);

            // labelTimeZone
            resources.ApplyResources(this.labelTimeZone, "labelTimeZone");
            this.labelTimeZone.Name = "labelTimeZone";

            // labelOrderBy
            resources.ApplyResources(this.labelOrderBy, "labelOrderBy");
            this.labelOrderBy.Name = "labelOrderBy";

            // labelSummary
            resources.ApplyResources(this.labelSummary, "labelSummary");
            this.labelSummary.Name = "labelSummary";

            // labelTimeColumn
            resources.ApplyResources(this.labelTimeColumn, "labelTimeColumn");
            this.labelTimeColumn.Name = "labelTimeColumn";

            // checkboxStepped
            resources.ApplyResources(this.checkboxStepped, "checkboxStepped");
            this.checkboxStepped.Name = "checkboxStepped";
            this.checkboxStepped.UseVisualStyleBackColor = true;

            // groupBehavior
            resources.ApplyResources(this.groupBehavior, "groupBehavior");
            this.groupBehavior.Controls.Add(this.tableLayoutPanel4);
            this.groupBehavior.Name = "groupBehavior";
            this.groupBehavior.TabStop = false;

            // tableLayoutPanel4
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.label5, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.comboAscending, 2, 1);
            this.tableLayoutPanel4.Controls.Add(this.comboBehavior, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.labelOrderBy, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.comboCompute, 1, 2);
            this.tableLayoutPanel4.Controls.Add(this.comboOrderBy, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.labelSummary, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.labelTimeColumn, 0, 3);
            this.tableLayoutPanel4.Controls.Add(this.comboTimeColumn, 1, 3);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";

            // label5
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";

            // comboAscending
            resources.ApplyResources(this.comboAscending, "comboAscending");
            this.comboAscending.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboAscending.Name = "comboAscending";
            this.comboAscending.ReadOnly = false;
            this.comboAscending.Sorted = true;

            // comboBehavior
            resources.ApplyResources(this.comboBehavior, "comboBehavior");
            this.tableLayoutPanel4.SetColumnSpan(this.comboBehavior, 2);
            this.comboBehavior.FormattingEnabled = true;
            this.comboBehavior.Items.AddRange(new object[]
            {
                resources.GetString("comboBehavior.Items"),
                resources.GetString("comboBehavior.Items1"),
                resources.GetString("comboBehavior.Items2")
            });
            this.comboBehavior.Name = "comboBehavior";
            this.comboBehavior.ReadOnly = false;
            this.comboBehavior.SelectedIndexChanged += new EventHandler(this.comboBehavior_SelectedIndexChanged);

            // comboCompute
            resources.ApplyResources(this.comboCompute, "comboCompute");
            this.tableLayoutPanel4.SetColumnSpan(this.comboCompute, 2);
            this.comboCompute.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboCompute.Name = "comboCompute";
            this.comboCompute.ReadOnly = false;
            this.comboCompute.Sorted = true;
            this.comboCompute.SelectedIndexChanged += new EventHandler(this.comboCompute_SelectedIndexChanged);

            // comboOrderBy
            resources.ApplyResources(this.comboOrderBy, "comboOrderBy");
            this.comboOrderBy.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboOrderBy.Name = "comboOrderBy";
            this.comboOrderBy.ReadOnly = false;
            this.comboOrderBy.Sorted = true;
            this.comboOrderBy.SelectedIndexChanged += new EventHandler(this.comboOrderBy_SelectedIndexChanged);

            // comboTimeColumn
            resources.ApplyResources(this.comboTimeColumn, "comboTimeColumn");
            this.tableLayoutPanel4.SetColumnSpan(this.comboTimeColumn, 2);
            this.comboTimeColumn.Name = "comboTimeColumn";
            this.comboTimeColumn.ReadOnly = false;
            this.comboTimeColumn.SelectedIndexChanged += new EventHandler(this.comboTimeColumn_SelectedIndexChanged);

            // addTableButton
            resources.ApplyResources(this.addTableButton, "addTableButton");
            this.addTableButton.Image = Resources.newtable;
            this.addTableButton.Name = "addTableButton";
            this.toolTip.SetToolTip(this.addTableButton, resources.GetString("addTableButton.ToolTip"));
            this.addTableButton.UseVisualStyleBackColor = true;
            this.addTableButton.Click += new EventHandler(this.addTableButton_Click);

            // propertyTableButton
            resources.ApplyResources(this.propertyTableButton, "propertyTableButton");
            this.propertyTableButton.Image = Resources.hand;
            this.propertyTableButton.Name = "propertyTableButton";
            this.toolTip.SetToolTip(this.propertyTableButton, resources.GetString("propertyTableButton.ToolTip"));
            this.propertyTableButton.UseVisualStyleBackColor = true;
            this.propertyTableButton.Click += new EventHandler(this.propertyTableButton_Click);

            // listTableButton
            resources.ApplyResources(this.listTableButton, "listTableButton");
            this.listTableButton.Image = Resources.dots;
            this.listTableButton.Name = "listTableButton";
            this.toolTip.SetToolTip(this.listTableButton, resources.GetString("listTableButton.ToolTip"));
            this.listTableButton.UseVisualStyleBackColor = true;
            this.listTableButton.Click += new EventHandler(this.listTableButton_Click);

            // groupParameters
            resources.ApplyResources(this.groupParameters, "groupParameters");
            this.groupParameters.Controls.Add(this.label8);
            this.groupParameters.Controls.Add(this.label7);
            this.groupParameters.Controls.Add(this.panelParameters);
            this.groupParameters.Name = "groupParameters";
            this.groupParameters.TabStop = false;

            // label8
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";

            // label7
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";

            // panelParameters
            resources.ApplyResources(this.panelParameters, "panelParameters");
            this.panelParameters.Name = "panelParameters";

            // label1
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";

            // label2
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";

            // groupBox1
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.tableLayoutPanel1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;

            // tableLayoutPanel1
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";

            // panel1
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.comboMissingValue);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";

            // comboMissingValue
            resources.ApplyResources(this.comboMissingValue, "comboMissingValue");
            this.comboMissingValue.Name = "comboMissingValue";
            this.comboMissingValue.ReadOnly = false;

            // panel2
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.comboBoxNullValue);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";

            // comboBoxNullValue
            resources.ApplyResources(this.comboBoxNullValue, "comboBoxNullValue");
            this.comboBoxNullValue.Name = "comboBoxNullValue";
            this.comboBoxNullValue.ReadOnly = false;

            // comboUOM
            resources.ApplyResources(this.comboUOM, "comboUOM");
            this.comboUOM.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboUOM.Name = "comboUOM";
            this.comboUOM.ReadOnly = false;
            this.comboUOM.Sorted = true;

            // comboTimeZone
            resources.ApplyResources(this.comboTimeZone, "comboTimeZone");
            this.comboTimeZone.Name = "comboTimeZone";
            this.comboTimeZone.ReadOnly = false;

            // comboTable
            resources.ApplyResources(this.comboTable, "comboTable");
            this.comboTable.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboTable.Name = "comboTable";
            this.comboTable.ReadOnly = false;
            this.comboTable.Sorted = true;
            this.comboTable.SelectedIndexChanged += new EventHandler(this.comboTable_SelectedIndexChanged);

            // comboField
            resources.ApplyResources(this.comboField, "comboField");
            this.comboField.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboField.Name = "comboField";
            this.comboField.ReadOnly = false;
            this.comboField.Sorted = true;
            this.comboField.SelectedIndexChanged += new EventHandler(this.comboField_SelectedIndexChanged);

            // tableLayoutPanel2
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.labelTable, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.labelResultCol, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.labelUOM, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.checkboxStepped, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.labelTimeZone, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.comboTable, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.comboField, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.comboUOM, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.comboTimeZone, 1, 3);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel6, 2, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";

            // tableLayoutPanel6
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.listTableButton, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.propertyTableButton, 1, 0);
            this.tableLayoutPanel6.Controls.Add(this.addTableButton, 2, 0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";

            // tableLayoutPanel5
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.btnOK, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.btnCancel, 2, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";

            // TableLookupDRConfig
            this.AcceptButton = this.btnOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.tableLayoutPanel5);
            this.Controls.Add(this.tableLayoutPanel2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupParameters);
            this.Controls.Add(this.groupBehavior);
            this.Controls.Add(this.groupWhere);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TableLookupDRConfig";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.groupWhere.ResumeLayout(false);
            this.groupWhere.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.groupBehavior.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.groupParameters.ResumeLayout(false);
            this.groupParameters.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion Windows Form Designer generated code

        #region Private Members

        /// <summary>
        /// The 3 version of AF lib compare to: unknown, pre2.8.5, 2.8.5 and higher
        /// </summary>
        static int isAF285SDKOrGreater = -1;

        internal static int isAF27SDKOrGreater = -1;

        /// <summary>
        /// The 3 version of AF lib compare to: unknown, pre2.6, 2.6 and higher
        /// </summary>
        static int isAF26SDKOrGreater = -1;

        /// <summary>
        /// The boolean version of AF lib compare to: pre2.4, 2.4 and higher
        /// </summary>
        static bool isAF24SDKOrGreater = false;

        static bool isAF23SDKOrGreater = false;
        static bool isAF22SDKOrGreater = false;

        private ITableLookupContext dataReferenceContext;
        private TableLookupDR dataReferenceUnderEdit;
        private AFTable _table;
        private bool isReadOnly;
        private bool isUpdatingConfigurationInUI;
        private bool orderByTracksField;

        private Button btnOK;
        private Button btnCancel;
        private MyComboBox comboUOM;
        private Label labelUOM;
        private MyComboBox comboTable;
        private MyComboBox comboField;
        private TextBox txtFilter;
        private MyComboBox comboFieldFilter;
        private MyComboBox comboValueFilter;
        private Button btnAddAnd;
        private MyComboBox comboOpFilter;
        private Label label3;
        private Button btnAddOr;
        private Label labelTimeZone;
        private MyComboBox comboTimeZone;
        private Label labelTable;
        private Label labelResultCol;
        private Label labelWhereClause;
        private Label labelColumn;
        private Label labelOperator;
        private Label labelValue;
        private GroupBox groupWhere;
        private MyComboBox comboOrderBy;
        private Label labelOrderBy;
        private MyComboBox comboAscending;
        private MyComboBox comboCompute;
        private Label labelSummary;
        private MyComboBox comboTimeColumn;
        private Label labelTimeColumn;
        private CheckBox checkboxStepped;
        private GroupBox groupBehavior;
        private MyComboBox comboBehavior;
        private Button addTableButton;
        private Button propertyTableButton;
        private Button listTableButton;
        private GroupBox groupParameters;
        private MyComboBox comboMissingValue;
        private Label label1;
        private Label label2;
        private MyComboBox comboBoxNullValue;
        private GroupBox groupBox1;
        private Label label5;
        private Panel panelParameters;
        private Label label8;
        private Label label7;
        private ToolTip toolTip;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private Panel panel2;
        private TableLayoutPanel tableLayoutPanel2;
        private TableLayoutPanel tableLayoutPanel3;
        private Panel panel3;
        private TableLayoutPanel tableLayoutPanel4;
        private TableLayoutPanel tableLayoutPanel5;
        private TableLayoutPanel tableLayoutPanel6;

        private IContainer components;
        private Font mOriginalFont;

        private readonly Dictionary<string, string> mOpFilterNonAsciiKeywords = new Dictionary<string, string>()
        {
            {"=", "EQUAL"},
            {"<>", "NOT_EQUAL"},
            {">", "GREATER_THAN"},
            {">=", "GREATER_THAN_OR_EQUAL"},
            {"<", "LESS_THAN"},
            {"<=", "LESS_THAN_OR_EQUAL"}
        };

        private AFTables _tables;

        #endregion Private Members
    }
}
