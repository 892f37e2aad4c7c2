/*
 * A WinForms control edits a Coresight configuration: a website address, a display path and a list
 * of key/value parameters. The constructor builds completion-aid menus on three edit controls,
 * then copies the configuration into the controls. Edits are written back into the same
 * configuration object: the website box on validation, the display path on focus loss or menu
 * insertion, and the parameters by rebuilding them from every list view row after an edit or
 * removal. After such changes the list keeps a blank last row that the user can click into to type
 * a new parameter.
 */
namespace OSIsoft.AF.Asset.DataReference
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using OSIsoft.AF;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.UI;
    using ListViewEx = global::ListViewEx.ListViewEx;
    using OSIsoft.AF.Asset.DataReference.Properties;
    using SubitemClickEventArgs = ListViewEx.SubitemClickEventArgs;

    /// <summary>
    /// Control that provides a user interface for configuring the UriBuilder data reference, configuration for Coresight
    /// </summary>
    public class UriBuilderDRConfigControlForCoresight : UserControl
    {
        /// <summary>
        /// Fixed key names offered in the key editor's help menu; clicking one inserts its text as
        /// typed here.
        /// </summary>
        static readonly string[] CoresightParameters = 
        { 
            "StartTime", "EndTime", "TZ", "Asset", "CurrentElement", "DataItems", "Mode", "Symbol", "HideToolbar", "HideTimebar" , "Redirect" 
        };
        readonly AFDataReference _dataReference;     // the datareference with which this object configuration is associated
        /// <summary>
        /// Event handlers write edits straight into this configuration object.
        /// </summary>
        readonly UriBuilderConfigurationForCoresight _config;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// In-place editor for the value column; Escape cancels and Return accepts, unlike the key
        /// editor.
        /// </summary>
        private EditControlWithCompletionAid txtParameterValueEditor;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtWebsite;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Button btnAddQuery;
        private System.Windows.Forms.Button btnRemoveQuery;
        private ListViewEx lvParameters;
        private System.Windows.Forms.ColumnHeader clhKey;
        private System.Windows.Forms.ColumnHeader clhValue;
        private EditControlWithCompletionAid txtDisplayPath;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolTip toolTip1;
        private EditControlWithCompletionAid txtParameterKeyEditor;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;

        /// <summary>
        /// Creates an instance of the UI for the UriBuilder for Coresight Data Reference
        /// </summary>
        /// <param name="dataReference">is the datareference to modify</param>
        /// <param name="config">Config for Coresight data reference</param>
        internal UriBuilderDRConfigControlForCoresight(UriBuilderDR dataReference, UriBuilderConfigurationForCoresight config)
        {
            _dataReference = dataReference;
            _config = config;

            // Must run first, because the menu setup below uses controls created here.
            InitializeComponent();
            
            // Initialize the Completion aid controls
            var pathMenu = this.txtDisplayPath.HelpMenu;
            // Attribute names are inserted wrapped in single quotes, while substitution parameters
            // use the bare "{0}" format.
            CompletionAidHelper.CreateAttributesSubMenu
                (pathMenu, txtPathMenu_Click, dataReference, "'{0}'");
            CompletionAidHelper.CreateRelatedAttributesSubMenu
                (pathMenu, txtPathMenu_Click, menuSearch_Click, dataReference, "'{0}'");
            CompletionAidHelper.CreateSubstitutionParametersSubMenu
                (pathMenu, txtPathMenu_Click, dataReference, "{0}", true);
            
            var queryEditorMenu = this.txtParameterKeyEditor.HelpMenu;
            // Each key name becomes one menu item that inserts its own text into the key editor.
            foreach (var item in CoresightParameters)
                queryEditorMenu.MenuItems.Add(item).Click += this.txtQueryKeyMenu_Click;
            
            var queryValueMenu = this.txtParameterValueEditor.HelpMenu;
            CompletionAidHelper.CreateAttributesSubMenu
                (queryValueMenu, txtQueryValueMenu_Click, dataReference, "'{0}'");
            CompletionAidHelper.CreateRelatedAttributesSubMenu
                (queryValueMenu, txtQueryValueMenu_Click, menuSearch_Click, dataReference, "'{0}'");
            CompletionAidHelper.CreateSubstitutionParametersSubMenu
                (queryValueMenu, txtQueryValueMenu_Click, dataReference, "{0}", true);

            // Set the initial UI state
            this.txtWebsite.Text = config.WebsiteAddress;
            this.txtDisplayPath.Text = config.DisplayPath;
            
            // A null parameter list leaves the list view empty, with no blank row until the first
            // change.
            if (config.Parameters != null)
            {
                try
                {
                    // BeginUpdate and EndUpdate sit in try/finally so that drawing resumes even if
                    // adding a row throws.
                    this.lvParameters.BeginUpdate();
                    foreach (var queryRow in config.Parameters)
                    {
                        var values = new string[]{queryRow.Key, queryRow.Value};
                        this.lvParameters.Items.Add(new ListViewItem(values));
                    }
                }
                finally
                {
                    this.lvParameters.EndUpdate();
                }
            }
            
            // No row is selected yet, so Remove starts disabled.
            this.btnRemoveQuery.Enabled = this.lvParameters.SelectedItems.Count > 0;
            this.txtDisplayPath.SelectAll();
        }

        private void lvParameters_SubitemClicked(object sender, SubitemClickEventArgs e)
        {
            try
            {
                // Subitem 0 is the key column; any other column index uses the value editor.
                if (e.Subitem == 0)
                    lvParameters.StartEditing(txtParameterKeyEditor, e.Item, e.Subitem);
                else
                    lvParameters.StartEditing(txtParameterValueEditor, e.Item, e.Subitem);
            }
            catch (Exception ex)
            {
                // A failure to start editing is shown to the user instead of being thrown out of
                // the event.
                ShowErrorMessageBox(ex.Message);
            }
        }

        private void lvParameters_SubitemChanged(object sender, SubitemClickEventArgs e)
        {
            // Parameters in the dr configuration should always reflect exactly what's in the listview
            // There is a singe chokepoint for the changes to the attributes, so always update the 
            // config object on each change
            _config.Parameters = GetParameters();
            EnsureLastParameterRowEditable();   // end-user can now edit the empty parameter row
        }

        private DialogResult ShowErrorMessageBox(string message)
        {
            // Right-to-left options apply only when the control itself is right-to-left; 0 means
            // no options.
            const MessageBoxOptions rtlOptions = MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign;
            return MessageBox.Show(this, message, Properties.Resources.TITLE_Error, MessageBoxButtons.OK,
                              MessageBoxIcon.Error, MessageBoxDefaultButton.Button1,
                              this.RightToLeft == RightToLeft.Yes ? rtlOptions : 0);
        }

        // ========== General Page Validating and Validated ================

        private void txtWebsite_Validated(object sender, EventArgs e) 
        { 
            // Validated fires only after validation passes, so only accepted text is stored.
            _config.WebsiteAddress = txtWebsite.Text;
        }

        /// <summary>
        /// Wired to TextBoxLostFocus rather than Validated, so this runs each time the path editor
        /// loses focus.
        /// </summary>
        private void txtDisplayPath_Validated(object sender, EventArgs e) 
        {
            _config.DisplayPath = txtDisplayPath.Text;
        }

        // ========== completion aid event handlers  ================
        void txtPathMenu_Click(object sender, EventArgs e) 
        {
            string text = ((MenuItem)sender).Text;
            txtDisplayPath.InsertText(text);
            // Menu insertion does not pass through focus loss, so the path is copied into the
            // configuration here.
            _config.DisplayPath = txtDisplayPath.Text;
        }

        void menuSearch_Click(object sender, EventArgs e) 
        {
            AFAttribute found = CompletionAidHelper.DoAttributeSearch(this, _dataReference);
            // A null result leaves the path unchanged.
            if (found == null)
                return;

            AFAttribute owner = _dataReference.Attribute;
            string path = string.Empty;
            // The path form depends on context: if the found attribute shares the owning
            // attribute's element, it is "|" plus a path relative to that element; with another
            // owner it is relative to the owner; with no owner but a template it is relative to
            // the template; otherwise it is the full path.
            if (owner != null && found.Element == owner.Element)
                path = "|" + found.GetPath(owner.Element);
            else if (owner != null)
                path = found.GetPath(owner);
            else if (_dataReference.Template != null)
                path = found.GetPath(_dataReference.Template);
            else
                path = found.GetPath();

            // An empty path inserts nothing; any other path is quoted the same way as the menu
            // items.
            if (!string.IsNullOrEmpty(path))
            {
                path = "'" + path + "'";
                txtDisplayPath.InsertText(path);
                _config.DisplayPath = txtDisplayPath.Text;
            }
        }

        /// <summary>
        /// Key and value menu clicks change only the editor text; the configuration is rebuilt
        /// later, when the list view raises SubitemChanged.
        /// </summary>
        private void txtQueryKeyMenu_Click(object sender, EventArgs e)
        {
            string text = ((MenuItem)sender).Text;
            txtParameterKeyEditor.InsertText(text);
        }

        private void txtQueryValueMenu_Click(object sender, EventArgs e)
        {
            string text = ((MenuItem)sender).Text;
            txtParameterValueEditor.InsertText(text);
        }

        // ========== Coresight Parameters Group ================
        private void btnAddParameter_Click(object sender, EventArgs e)
        {
            // Gets or creates the blank last row, fills it with placeholders, then calls again so
            // that a fresh blank row follows it. Parameters is not rebuilt here.
            var item = EnsureLastParameterRowEditable();
            item.SubItems[0].Text = Resources.DATA_QueryKeyPlaceholder;
            item.SubItems[1].Text = Resources.DATA_QueryValuePlaceholder;
            EnsureLastParameterRowEditable();
        }

        private void btnRemoveParameter_Click(object sender, EventArgs e)
        {
            if (lvParameters.SelectedItems.Count > 0)
            {
                // Only the first selected row is removed.
                lvParameters.Items.Remove(lvParameters.SelectedItems[0]);
            }
            // The blank row is restored before the rebuild, so Parameters also ends with that row
            // as a pair of empty strings.
            EnsureLastParameterRowEditable();
            _config.Parameters = GetParameters();
        }

        /// <summary>
        /// Yields every row as key/value, including blank ones. Because it is an iterator, the rows
        /// are read each time the sequence is enumerated, not when it is assigned.
        /// </summary>
        IEnumerable<KeyValuePair<string, string>> GetParameters()
        {
            foreach (ListViewItem item in lvParameters.Items)
            {
                string key = item.Text;
                string value = item.SubItems[1].Text;
                yield return new KeyValuePair<string, string>(key, value);
            }
        }

        /// <summary>
        /// Ensures the last row of parameters has no text.  This allows editing the blank item in the listview
        /// </summary>
        private ListViewItem EnsureLastParameterRowEditable()
        {
            // A new blank row is added if the list is empty or the last row has a non-empty key or
            // value; for example, a last row ("Mode", "") gets a new row after it, while ("", "")
            // is returned as it is.
            if (lvParameters.Items.Count == 0 || !string.IsNullOrEmpty(lvParameters.Items[lvParameters.Items.Count - 1].Text) || 
                (lvParameters.Items[lvParameters.Items.Count - 1].SubItems.Count > 1 &&
                 !string.IsNullOrEmpty(lvParameters.Items[lvParameters.Items.Count - 1].SubItems[1].Text)))
            {
                return lvParameters.Items.Add(new ListViewItem(new[] { string.Empty, string.Empty }));
            }

            return lvParameters.Items[lvParameters.Items.Count - 1];
        }

        private void lvParameters_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps Remove enabled only while some row is selected.
            this.btnRemoveQuery.Enabled = this.lvParameters.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The container owns the image list and tooltip created with it in
            // InitializeComponent.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The two parameter editors are added to the control itself, outside both layout tables.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UriBuilderDRConfigControlForCoresight));
            this.txtParameterValueEditor = new EditControlWithCompletionAid();
            this.txtDisplayPath = new EditControlWithCompletionAid();
            this.clhValue = new System.Windows.Forms.ColumnHeader();
            this.clhKey = new System.Windows.Forms.ColumnHeader();
            this.btnAddQuery = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnRemoveQuery = new System.Windows.Forms.Button();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.lvParameters = new ListViewEx();
            this.label2 = new System.Windows.Forms.Label();
            this.txtWebsite = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.txtParameterKeyEditor = new EditControlWithCompletionAid();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtParameterValueEditor
            // 
            resources.ApplyResources(this.txtParameterValueEditor, "txtParameterValueEditor");
            this.txtParameterValueEditor.Editing = false;
            this.txtParameterValueEditor.Name = "txtParameterValueEditor";
            this.txtParameterValueEditor.SelectedText = "";
            this.txtParameterValueEditor.SelectionLength = 0;
            this.txtParameterValueEditor.SelectionStart = 0;
            this.txtParameterValueEditor.TabStop = false;
            this.txtParameterValueEditor.UseEscapeAsCancel = true;
            this.txtParameterValueEditor.UseReturnAsAccept = true;
            // 
            // txtDisplayPath
            // 
            resources.ApplyResources(this.txtDisplayPath, "txtDisplayPath");
            this.txtDisplayPath.Editing = false;
            this.txtDisplayPath.Name = "txtDisplayPath";
            this.txtDisplayPath.SelectedText = "";
            this.txtDisplayPath.SelectionLength = 0;
            this.txtDisplayPath.SelectionStart = 0;
            this.txtDisplayPath.UseEscapeAsCancel = false;
            this.txtDisplayPath.UseReturnAsAccept = false;
            this.txtDisplayPath.TextBoxLostFocus += new System.EventHandler(this.txtDisplayPath_Validated);
            // 
            // clhValue
            // 
            resources.ApplyResources(this.clhValue, "clhValue");
            // 
            // clhKey
            // 
            resources.ApplyResources(this.clhKey, "clhKey");
            // 
            // btnAddQuery
            // 
            resources.ApplyResources(this.btnAddQuery, "btnAddQuery");
            this.btnAddQuery.ImageList = this.imageList1;
            this.btnAddQuery.Name = "btnAddQuery";
            this.toolTip1.SetToolTip(this.btnAddQuery, resources.GetString("btnAddQuery.ToolTip"));
            this.btnAddQuery.UseVisualStyleBackColor = true;
            this.btnAddQuery.Click += new System.EventHandler(this.btnAddParameter_Click);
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
            // btnRemoveQuery
            // 
            resources.ApplyResources(this.btnRemoveQuery, "btnRemoveQuery");
            this.btnRemoveQuery.ImageList = this.imageList1;
            this.btnRemoveQuery.Name = "btnRemoveQuery";
            this.toolTip1.SetToolTip(this.btnRemoveQuery, resources.GetString("btnRemoveQuery.ToolTip"));
            this.btnRemoveQuery.UseVisualStyleBackColor = true;
            this.btnRemoveQuery.Click += new System.EventHandler(this.btnRemoveParameter_Click);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.lvParameters, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.btnRemoveQuery, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.btnAddQuery, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // lvParameters
            // 
            this.lvParameters.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clhKey,
            this.clhValue});
            resources.ApplyResources(this.lvParameters, "lvParameters");
            this.lvParameters.FullRowSelect = true;
            this.lvParameters.GridLines = true;
            this.lvParameters.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvParameters.HideSelection = false;
            this.lvParameters.Name = "lvParameters";
            this.tableLayoutPanel2.SetRowSpan(this.lvParameters, 3);
            this.lvParameters.UseCompatibleStateImageBehavior = false;
            this.lvParameters.View = System.Windows.Forms.View.Details;
            this.lvParameters.SubitemClicked += new System.EventHandler<SubitemClickEventArgs>(this.lvParameters_SubitemClicked);
            this.lvParameters.SubitemChanged += new System.EventHandler<SubitemClickEventArgs>(this.lvParameters_SubitemChanged);
            this.lvParameters.SelectedIndexChanged += new System.EventHandler(this.lvParameters_SelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // txtWebsite
            // 
            resources.ApplyResources(this.txtWebsite, "txtWebsite");
            this.txtWebsite.Name = "txtWebsite";
            this.txtWebsite.Validated += new System.EventHandler(this.txtWebsite_Validated);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtWebsite, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.txtDisplayPath, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // txtParameterKeyEditor
            // 
            resources.ApplyResources(this.txtParameterKeyEditor, "txtParameterKeyEditor");
            this.txtParameterKeyEditor.Editing = false;
            this.txtParameterKeyEditor.Name = "txtParameterKeyEditor";
            this.txtParameterKeyEditor.SelectedText = "";
            this.txtParameterKeyEditor.SelectionLength = 0;
            this.txtParameterKeyEditor.SelectionStart = 0;
            this.txtParameterKeyEditor.UseEscapeAsCancel = false;
            this.txtParameterKeyEditor.UseReturnAsAccept = false;
            // 
            // UriBuilderDRConfigControlForCoresight
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.txtParameterValueEditor);
            this.Controls.Add(this.txtParameterKeyEditor);
            this.Name = "UriBuilderDRConfigControlForCoresight";
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    } // end UriBuilderDRConfigControlForCoresight class def
}
