/*
 * Lets the user search a database's elements by name filter, template and category, and pick from
 * the results. The fields build an AFElementCriteria, and Search runs it and shows the found list
 * and count. Elements returns either the selected results or the whole found list. The OK button
 * follows UpdateOK, which reruns after each search and each selection change.
 * CollectSearchCriteria and SaveSearchCriteria load and store the three text fields under a subkey
 * of RegistryLocation; the database is not kept.
 */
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
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// The simple element search: elements of a database found by name (with wildcards), template
    /// and category, listed for the user to pick. The last criteria can be kept under
    /// <see cref="AFDialogForm.RegistryLocation"/>.
    /// </summary>
    public class ElementSearchDialog : AFDialogForm
    {
        /// <summary>
        /// The subkey under RegistryLocation where the three criteria texts are kept.
        /// </summary>
        private const string kCriteriaKey = "ElementSearchDialog";

        private readonly TableLayoutPanel layoutFields;
        private readonly AFDatabasePicker afDatabasePicker;
        private readonly TextBox txtName;
        private readonly TextBox txtTemplate;
        private readonly TextBox txtCategory;
        private readonly Button btnSearch;
        private readonly Label txtFoundCount;
        private readonly AFViewControl afViewControl;
        private readonly Button btnOK;
        private readonly Button btnCancel;

        /// <summary>
        /// Null until the first search that completes. Elements and UpdateOK treat null as nothing
        /// found.
        /// </summary>
        private AFNamedCollectionList<AFElement> mFound;
        private bool mMultiSelect = true;
        private bool mEnablePISystem = true;

        public ElementSearchDialog()
        {
            SuspendLayout();
            layoutFields = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(6) };
            layoutFields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layoutFields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            afDatabasePicker = new AFDatabasePicker { Name = "afDatabasePicker", Dock = DockStyle.Fill };
            txtName = new TextBox { Name = "txtName", Dock = DockStyle.Fill, Text = "*" };
            txtTemplate = new TextBox { Name = "txtTemplate", Dock = DockStyle.Fill };
            txtCategory = new TextBox { Name = "txtCategory", Dock = DockStyle.Fill };
            AddField(Properties.Resources.TITLE_Database, afDatabasePicker);
            AddField(Properties.Resources.IDENTITY_Element, txtName);
            AddField(Properties.Resources.TITLE_Template, txtTemplate);
            AddField(Properties.Resources.TITLE_Category, txtCategory);

            btnSearch = new Button { Name = "btnSearch", Text = Properties.Resources.LABEL_Search, AutoSize = true };
            btnSearch.Click += delegate { Search(); };
            txtFoundCount = new Label { Name = "txtFoundCount", AutoSize = true, Anchor = AnchorStyles.Left };
            FlowLayoutPanel searchRow = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(6, 0, 6, 0) };
            searchRow.Controls.Add(btnSearch);
            searchRow.Controls.Add(txtFoundCount);

            afViewControl = new AFViewControl { Name = "afViewControl", Dock = DockStyle.Fill, DisplayPathLabel = false, PreferListView = true, ReadOnly = true };
            afViewControl.ItemSelected += delegate { UpdateOK(); };
            // A double-click accepts only when OK is enabled, so it follows the same rule as the
            // button.
            afViewControl.ItemDoubleClick += delegate { if (btnOK.Enabled) DialogResult = DialogResult.OK; };

            btnOK = new Button { Name = "btnOK", Text = Properties.Resources.BTN_OK, DialogResult = DialogResult.OK };
            btnCancel = new Button { Name = "btnCancel", Text = Properties.Resources.LABEL_CancelButton, DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);

            // The Fill view is added first, then the two Top panels and the Bottom buttons. The
            // fixed strips are therefore docked before the view takes the rest, with the fields
            // above the search row.
            Controls.Add(afViewControl);
            Controls.Add(searchRow);
            Controls.Add(layoutFields);
            Controls.Add(buttons);
            // Enter runs the search rather than accepting the dialog.
            AcceptButton = btnSearch;
            CancelButton = btnCancel;
            Name = "ElementSearchDialog";
            Text = Properties.Resources.IDENTITY_ElementSearch;
            ClientSize = new Size(560, 480);
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            // The base setter is used so that a choice made in the picker is not written back to
            // the picker.
            afDatabasePicker.SelectionChange += delegate { base.Database = afDatabasePicker.AFDatabase; };
            ResumeLayout(false);
            // Nothing has been found yet, so OK starts disabled.
            UpdateOK();
        }

        /// <summary>
        /// Each call fills one row of the two-column table: the label goes in the auto-sized column
        /// and the field in the stretching one.
        /// </summary>
        private void AddField(string label, Control field)
        {
            layoutFields.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            layoutFields.Controls.Add(field);
        }

        #region settings

        public bool MultiSelect
        {
            get { return mMultiSelect; }
            set
            {
                mMultiSelect = value;
                afViewControl.MultiSelect = value;
            }
        }

        /// <summary>Another PI System may be chosen (its databases are then offered).</summary>
        public bool EnablePISystem
        {
            get { return mEnablePISystem; }
            set { mEnablePISystem = value; }
        }

        /// <summary>Another database may be chosen.</summary>
        public bool EnableDatabase
        {
            get { return afDatabasePicker.Enabled; }
            set { afDatabasePicker.Enabled = value; }
        }

        /// <summary>The found elements have the context menu of the explorer.</summary>
        public bool EnableResultListContextMenu
        {
            get { return afViewControl.ContextMenuStrip != null; }
            set
            {
                // Only false has an effect, removing the view's menu; true leaves the menu as it
                // is.
                if (!value)
                    afViewControl.ContextMenuStrip = null;
            }
        }

        /// <summary>OK returns all found elements rather than the selected ones.</summary>
        public bool ReturnEntireQuery { get; set; }

        public override AFDatabase Database
        {
            get { return base.Database; }
            set
            {
                base.Database = value;
                // A null database clears the dialog's database but leaves the picker showing the
                // previous one.
                if (value != null)
                    afDatabasePicker.AFDatabase = value;
            }
        }

        /// <summary>The elements returned: the selected ones, or all found with <see cref="ReturnEntireQuery"/>.</summary>
        public AFNamedCollectionList<AFElement> Elements
        {
            get
            {
                AFNamedCollectionList<AFElement> elements = new AFNamedCollectionList<AFElement>();
                // Before any search, an empty list is returned whatever the settings.
                if (mFound == null)
                    return elements;
                if (ReturnEntireQuery)
                    return mFound;
                object selection = afViewControl.AFSelection;
                // The view's selection is either a list or a single object; items that are not
                // elements are dropped.
                IList list = selection as IList;
                if (list != null)
                {
                    foreach (object item in list)
                        if (item is AFElement)
                            elements.Add((AFElement)item);
                }
                else if (selection is AFElement)
                    elements.Add((AFElement)selection);
                return elements;
            }
        }

        #endregion

        #region criteria and search

        /// <summary>The criteria of the fields.</summary>
        public AFElementCriteria ElementCriteria
        {
            get
            {
                // The database is read at each call, so the criteria follow the latest picker
                // choice.
                AFElementCriteria criteria = new AFElementCriteria(Database, true);
                // An empty name becomes the match-all wildcard. Template and category are passed
                // as typed, even when empty.
                criteria.NameFilter = string.IsNullOrEmpty(txtName.Text) ? "*" : txtName.Text;
                criteria.Template = txtTemplate.Text;
                criteria.Category = txtCategory.Text;
                return criteria;
            }
            set
            {
                if (value == null)
                    return;
                // A criteria object without a database keeps the current one.
                if (value.Database != null)
                    Database = value.Database;
                txtName.Text = string.IsNullOrEmpty(value.NameFilter) ? "*" : value.NameFilter;
                txtTemplate.Text = value.Template ?? string.Empty;
                txtCategory.Text = value.Category ?? string.Empty;
            }
        }

        /// <summary>Finds the elements of the criteria and lists them.</summary>
        public void Search()
        {
            // Without a database nothing runs, and the earlier results stay listed.
            if (Database == null)
                return;
            Cursor cursor = Cursor;
            try
            {
                Cursor = Cursors.WaitCursor;
                txtFoundCount.Text = Properties.Resources.TITLE_Searching;
                // A null result is replaced by an empty list so that the count below always works.
                mFound = AFElementCriteriaCtrl.FindElements(ElementCriteria) ?? new AFNamedCollectionList<AFElement>();
                afViewControl.AFSetObject(mFound, Database, null, null);
                txtFoundCount.Text = mFound.Count.ToString(CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                // If the search itself throws, mFound and the view keep the earlier results, and
                // the error text replaces the count.
                txtFoundCount.Text = ex.Message;
            }
            finally
            {
                // Runs after success or failure, restoring the cursor and refreshing OK.
                Cursor = cursor;
                UpdateOK();
            }
        }

        private void UpdateOK()
        {
            // With ReturnEntireQuery, OK needs at least one found element. Otherwise it needs a
            // selection in the view.
            btnOK.Enabled = ReturnEntireQuery ? (mFound != null && mFound.Count > 0) : afViewControl.AFSelection != null;
        }

        /// <summary>Reads the criteria kept under <see cref="AFDialogForm.RegistryLocation"/>.</summary>
        public override void CollectSearchCriteria()
        {
            string key = UserSettings.RegistryKey(kCriteriaKey, RegistryLocation);
            // The current text is the default, so a value missing from the settings leaves its
            // field unchanged.
            txtName.Text = UserSettings.GetRegistryString(key, "NameFilter", txtName.Text);
            txtTemplate.Text = UserSettings.GetRegistryString(key, "Template", txtTemplate.Text);
            txtCategory.Text = UserSettings.GetRegistryString(key, "Category", txtCategory.Text);
        }

        /// <summary>Keeps the criteria under <see cref="AFDialogForm.RegistryLocation"/>.</summary>
        public override void SaveSearchCriteria()
        {
            string key = UserSettings.RegistryKey(kCriteriaKey, RegistryLocation);
            // Stored as shown, including an empty name that the search would read as match-all.
            UserSettings.SaveRegistryString(key, "NameFilter", txtName.Text);
            UserSettings.SaveRegistryString(key, "Template", txtTemplate.Text);
            UserSettings.SaveRegistryString(key, "Category", txtCategory.Text);
        }

        #endregion
    }
}
