/*
 * Builds AFAttributeCriteria from the chosen database and text fields for attribute name, element
 * name, template and category. It runs the search and lists the hits in a view control from which
 * the user picks. The AFAttributeCriteria property ties this together: reading it rewrites the
 * kept criteria object from the fields, and writing it fills the fields. Search stores the found
 * list on which Attributes and the OK button state depend, and UpdateOK is rerun after every
 * search and selection change. With persistence on, criteria saved under a per-type key are shown
 * at load, and the current criteria are saved when the dialog closes with OK.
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
    /// Finds attributes of the elements of a database by attribute name, element name, element
    /// template and attribute category, and returns the attributes the user picks (or all found).
    /// The search is made by <see cref="AFAttributeCriteria"/>.
    /// </summary>
    public class AttributeSearchDialog : AFDialogForm
    {
        /// <summary>
        /// Prefix of the persistence key. The runtime type name is appended, so each derived dialog
        /// keeps its own saved criteria.
        /// </summary>
        private const string kSearchKey = "AttributeSearchDialog";

        private readonly bool mHandlePersistence;
        private readonly TableLayoutPanel layoutFields;
        private readonly Label labelDatabase;
        private readonly AFDatabasePicker afDatabasePicker;
        protected readonly TextBox txtAttributeName;
        protected readonly Label labelOwnerName;
        protected readonly TextBox txtOwnerName;
        protected readonly TextBox txtTemplate;
        protected readonly TextBox txtAttributeCategory;
        private readonly Button btnSearch;
        private readonly Label txtFoundCount;
        private readonly AFViewControl afViewControl;
        private readonly Button btnOK;
        private readonly Button btnCancel;

        /// <summary>
        /// Kept across reads, so criteria settings that the fields do not cover survive each
        /// rebuild.
        /// </summary>
        private AFAttributeCriteria mCriteria;
        /// <summary>
        /// Null until a search succeeds; Attributes and UpdateOK use this to tell "no search yet"
        /// apart from "nothing found".
        /// </summary>
        private AFAttributeList mFound;
        private bool mSearchDone;
        private bool mMultiSelect = true;

        public AttributeSearchDialog()
            : this(true)
        {
        }

        /// <param name="handlePersistence">The last criteria are read when the dialog opens and kept when it closes with OK.</param>
        public AttributeSearchDialog(bool handlePersistence)
        {
            mHandlePersistence = handlePersistence;
            SuspendLayout();

            layoutFields = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(6) };
            layoutFields.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layoutFields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            labelDatabase = new Label { Text = Properties.Resources.TITLE_Database, AutoSize = true, Anchor = AnchorStyles.Left };
            afDatabasePicker = new AFDatabasePicker { Name = "afDatabasePicker", Dock = DockStyle.Fill };
            // Both name filters start as the * wildcard, so a first search without typing matches
            // any name.
            txtAttributeName = new TextBox { Name = "txtAttributeName", Dock = DockStyle.Fill, Text = "*" };
            labelOwnerName = new Label { Text = Properties.Resources.IDENTITY_Element, AutoSize = true, Anchor = AnchorStyles.Left };
            txtOwnerName = new TextBox { Name = "txtOwnerName", Dock = DockStyle.Fill, Text = "*" };
            txtTemplate = new TextBox { Name = "txtTemplate", Dock = DockStyle.Fill };
            txtAttributeCategory = new TextBox { Name = "txtAttributeCategory", Dock = DockStyle.Fill };
            AddField(labelDatabase, afDatabasePicker);
            AddField(new Label { Text = Properties.Resources.IDENTITY_Attribute, AutoSize = true, Anchor = AnchorStyles.Left }, txtAttributeName);
            AddField(labelOwnerName, txtOwnerName);
            AddField(new Label { Text = Properties.Resources.TITLE_Template, AutoSize = true, Anchor = AnchorStyles.Left }, txtTemplate);
            AddField(new Label { Text = Properties.Resources.TITLE_Category, AutoSize = true, Anchor = AnchorStyles.Left }, txtAttributeCategory);

            btnSearch = new Button { Name = "btnSearch", Text = Properties.Resources.LABEL_Search, AutoSize = true };
            btnSearch.Click += delegate { Search(); };
            txtFoundCount = new Label { Name = "txtFoundCount", AutoSize = true, Anchor = AnchorStyles.Left };
            FlowLayoutPanel searchRow = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(6, 0, 6, 0) };
            searchRow.Controls.Add(btnSearch);
            searchRow.Controls.Add(txtFoundCount);

            afViewControl = new AFViewControl { Name = "afViewControl", Dock = DockStyle.Fill, DisplayPathLabel = false, PreferListView = true };
            afViewControl.ItemSelected += delegate { UpdateOK(); };
            // A double-click closes with OK only while the OK rules in UpdateOK allow it.
            afViewControl.ItemDoubleClick += delegate { if (btnOK.Enabled) { DialogResult = DialogResult.OK; } };

            btnOK = new Button { Name = "btnOK", Text = Properties.Resources.BTN_OK, DialogResult = DialogResult.OK };
            btnCancel = new Button { Name = "btnCancel", Text = Properties.Resources.LABEL_CancelButton, DialogResult = DialogResult.Cancel };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);

            // Docking runs from the last control added to the first. The button bar takes the
            // bottom, the fields and then the search row take the top, and the view, added first,
            // fills the rest.
            Controls.Add(afViewControl);
            Controls.Add(searchRow);
            Controls.Add(layoutFields);
            Controls.Add(buttons);
            // Enter runs a search rather than closing the dialog.
            AcceptButton = btnSearch;
            CancelButton = btnCancel;
            Name = "AttributeSearchDialog";
            Text = Properties.Resources.IDENTITY_AttributeSearch;
            ClientSize = new Size(560, 480);
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            // Writes the base property directly, so a pick in the picker is not pushed back into
            // the picker by the overridden setter.
            afDatabasePicker.SelectionChange += delegate { base.Database = afDatabasePicker.AFDatabase; };
            ResumeLayout(false);
            // With no search and no selection yet, OK starts disabled.
            UpdateOK();
        }

        /// <summary>
        /// Called in pairs, so each label lands in the first column and its field in the second.
        /// </summary>
        private void AddField(Control label, Control field)
        {
            layoutFields.Controls.Add(label);
            layoutFields.Controls.Add(field);
        }

        #region settings

        public bool MultiSelect
        {
            get { return mMultiSelect; }
            set
            {
                mMultiSelect = value;
                // Forwarded so the view control allows picking several attributes only when this
                // is set.
                afViewControl.MultiSelect = value;
            }
        }

        /// <summary>The PI System of the database may be changed.</summary>
        public bool EnablePISystem { get; set; } = true;

        /// <summary>The database may be changed.</summary>
        public bool EnableDatabase
        {
            get { return afDatabasePicker.Enabled; }
            set { afDatabasePicker.Enabled = value; }
        }

        /// <summary>OK returns all found attributes rather than the selected ones.</summary>
        public bool ReturnEntireQuery { get; set; }

        /// <summary>OK stays disabled until an attribute is selected.</summary>
        public bool UserMustSelect { get; set; }

        /// <summary>Whether a search was made since the criteria were last changed.</summary>
        public bool SearchDone
        {
            get { return mSearchDone; }
        }

        public override AFDatabase Database
        {
            get { return base.Database; }
            set
            {
                base.Database = value;
                // A null database leaves the picker's current database in place.
                if (value != null)
                    afDatabasePicker.AFDatabase = value;
            }
        }

        /// <summary>The attribute the search starts from: its name and its element's name fill the fields.</summary>
        public AFAttribute InitialAttribute
        {
            // Write-only: it just fills the fields and the database, and no search runs until
            // Search is called.
            set
            {
                if (value == null)
                    return;
                txtAttributeName.Text = value.Name;
                if (value.Element != null)
                    txtOwnerName.Text = value.Element.Name;
                if (value.Database != null)
                    Database = value.Database;
            }
        }

        /// <summary>The criteria of the search (read from and written to the fields).</summary>
        public AFAttributeCriteria AFAttributeCriteria
        {
            get
            {
                // Each read rebuilds the criteria from the fields on the same object, so the
                // result matches what is typed at that moment.
                mCriteria = CreateCriteria(mCriteria);
                return mCriteria;
            }
            set
            {
                // Kept as given so the next read updates this object; null makes the next read
                // create a new one.
                mCriteria = value;
                if (value == null)
                    return;
                if (value.Database != null)
                    Database = value.Database;
                ShowCriteria(value);
            }
        }

        /// <summary>The attributes returned: the selected ones, or all found with <see cref="ReturnEntireQuery"/>.</summary>
        public AFAttributeList Attributes
        {
            get
            {
                // Before any search, or when all hits are wanted, the found list is returned, or a
                // new empty list when there is none.
                if (ReturnEntireQuery || mFound == null)
                    return mFound ?? new AFAttributeList();
                AFAttributeList selected = new AFAttributeList();
                object selection = afViewControl.AFSelection;
                IList list = selection as IList;
                // The selection may be a list or a single object; items that are not attributes
                // are dropped.
                if (list != null)
                {
                    foreach (object item in list)
                        if (item is AFAttribute)
                            selected.Add((AFAttribute)item);
                }
                else if (selection is AFAttribute)
                    selected.Add((AFAttribute)selection);
                return selected;
            }
        }

        #endregion

        #region criteria and search

        /// <summary>The criteria of the fields, for attributes of elements.</summary>
        protected virtual AFAttributeCriteria CreateCriteria(AFAttributeCriteria criteria)
        {
            if (criteria == null)
                criteria = new AFAttributeCriteria(Database);
            criteria.Database = Database;
            criteria.NameFilter = txtAttributeName.Text;
            // An existing element criteria object is reused and updated rather than replaced.
            AFElementCriteria elementCriteria = criteria.ElementCriteria ?? new AFElementCriteria(Database, true);
            elementCriteria.Database = Database;
            elementCriteria.NameFilter = txtOwnerName.Text;
            elementCriteria.Template = txtTemplate.Text;
            criteria.ElementCriteria = elementCriteria;
            // The category is looked up by name in the database's attribute categories; an empty
            // field or no database means no category filter.
            criteria.AttributeCategory = (Database != null && !string.IsNullOrEmpty(txtAttributeCategory.Text)) ? Database.AttributeCategories[txtAttributeCategory.Text] : null;
            return criteria;
        }

        /// <summary>Shows the criteria in the fields.</summary>
        protected virtual void ShowCriteria(AFAttributeCriteria criteria)
        {
            // Null name filters become empty text. The element fields keep their current text when
            // the criteria have no element criteria.
            txtAttributeName.Text = criteria.NameFilter ?? string.Empty;
            if (criteria.ElementCriteria != null)
            {
                txtOwnerName.Text = criteria.ElementCriteria.NameFilter ?? string.Empty;
                txtTemplate.Text = criteria.ElementCriteria.Template ?? string.Empty;
            }
            txtAttributeCategory.Text = (criteria.AttributeCategory != null) ? criteria.AttributeCategory.Name : string.Empty;
        }

        /// <summary>Finds the attributes of the criteria and lists them.</summary>
        public void Search()
        {
            if (Database == null)
            {
                // Without a database, the count label shows the Database caption as a hint and the
                // previous results stay.
                txtFoundCount.Text = Properties.Resources.TITLE_Database;
                return;
            }
            Cursor cursor = Cursor;
            try
            {
                Cursor = Cursors.WaitCursor;
                txtFoundCount.Text = Properties.Resources.TITLE_Searching;
                // Reading AFAttributeCriteria here rebuilds it from the fields, so the search uses
                // what is typed now.
                mFound = AFAttributeCriteria.FindAttributes(AFAttributeCriteria);
                mSearchDone = true;
                afViewControl.AFSetObject(mFound, Database, null, null);
                txtFoundCount.Text = string.Format(CultureInfo.CurrentCulture, "{0}", mFound.Count);
            }
            catch (Exception ex)
            {
                // A failed search shows its message in place of the count; mFound and mSearchDone
                // keep their earlier values.
                txtFoundCount.Text = ex.Message;
            }
            finally
            {
                // Restored in finally so a failed search does not leave the wait cursor showing.
                Cursor = cursor;
                UpdateOK();
            }
        }

        private void UpdateOK()
        {
            bool hasSelection = afViewControl.AFSelection != null;
            // With ReturnEntireQuery off (the default), OK needs a selection. With it on and
            // UserMustSelect off, any completed search enables OK, even one with zero hits. With
            // both on, either a selection or at least one found attribute is enough.
            btnOK.Enabled = (UserMustSelect || !ReturnEntireQuery) ? hasSelection || (ReturnEntireQuery && mFound != null && mFound.Count > 0) : mFound != null;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Saved criteria are read only when none were set through the property, so criteria
            // given explicitly take precedence. They are shown in the fields but not kept in
            // mCriteria, so the next read builds a new criteria object from the fields.
            if (mHandlePersistence && mCriteria == null)
            {
                AFAttributeCriteria saved = new AFAttributeCriteria(Database);
                if (saved.PersistedDataExists(kSearchKey + GetType().Name))
                {
                    saved.RestoreCriteria(kSearchKey + GetType().Name);
                    ShowCriteria(saved);
                }
            }
            afDatabasePicker.Enabled = afDatabasePicker.Enabled && (EnablePISystem || Database == null || true);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Only a close with OK saves. The criteria are read through the property, so the saved
            // values are those in the fields, and a failure to save is ignored so closing is not
            // held up.
            if (mHandlePersistence && DialogResult == DialogResult.OK)
            {
                try { AFAttributeCriteria.SaveCriteria(kSearchKey + GetType().Name); }
                catch (Exception) { }
            }
            base.OnFormClosed(e);
        }

        #endregion
    }
}
