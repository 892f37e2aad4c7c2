/*
 * A dialog that shows a database's element tree and returns the element chosen. The database
 * picker, the Database property and a start element all lead to ShowDatabase, which roots the tree
 * at the database's elements. SelectElement then opens the tree at a given element. OK is enabled
 * only for an element node. On closing with OK, the tree selection is kept as FoundElement. The
 * static FindElement opens the element search dialog instead and can load and save its criteria.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Browses the element hierarchy of a database in a tree and returns the element picked
    /// (<see cref="FoundElement"/>); <see cref="FindElement"/> searches for elements instead.
    /// </summary>
    public class AFElementBrowser : AFDialogForm
    {
        private readonly AFDatabasePicker afDatabasePicker;
        private readonly AFTreeView afTreeView;
        private readonly Button btnOK;
        private readonly Button btnCancel;
        /// <summary>
        /// Set by AFElement: the element selected when the dialog opens.
        /// </summary>
        private AFElement mStartElement;
        /// <summary>
        /// Set by FoundElement, and replaced by the tree selection when the dialog closes with OK.
        /// </summary>
        private AFElement mFoundElement;

        public AFElementBrowser()
        {
            SuspendLayout();
            afDatabasePicker = new AFDatabasePicker { Name = "afDatabasePicker", Dock = DockStyle.Top };
            afTreeView = new AFTreeView { Name = "afTreeView", Dock = DockStyle.Fill };
            // Other nodes in the tree can be selected, but only an element can be returned.
            afTreeView.AfterSelect += delegate { btnOK.Enabled = afTreeView.AFSelection is AFElement; };
            // A double-click closes with OK only when OK is enabled.
            afTreeView.DoubleClick += delegate { if (btnOK.Enabled) DialogResult = DialogResult.OK; };
            btnOK = new Button { Name = "btnOK", Text = Properties.Resources.BTN_OK, DialogResult = DialogResult.OK, Enabled = false };
            btnCancel = new Button { Name = "btnCancel", Text = Properties.Resources.LABEL_CancelButton, DialogResult = DialogResult.Cancel };
            // With right-to-left flow, the first button added, Cancel, sits at the far right.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            // The tree is added before the top and bottom bars. Docking is laid out from the last
            // control added, so the tree fills what the picker and buttons leave.
            Controls.Add(afTreeView);
            Controls.Add(afDatabasePicker);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Name = "AFElementBrowser";
            Text = Properties.Resources.IDENTITY_Elements;
            ClientSize = new Size(360, 440);
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            // Choosing another database in the picker shows its elements at once.
            afDatabasePicker.SelectionChange += delegate { ShowDatabase(afDatabasePicker.AFDatabase); };
            ResumeLayout(false);
        }

        /// <summary>Another database may be chosen.</summary>
        public bool EnableDatabaseChange
        {
            get { return afDatabasePicker.Enabled; }
            set { afDatabasePicker.Enabled = value; }
        }

        public override AFDatabase Database
        {
            get { return base.Database; }
            set
            {
                base.Database = value;
                // A null database leaves the picker and tree as they are.
                if (value != null)
                    afDatabasePicker.AFDatabase = value;
                ShowDatabase(value);
            }
        }

        /// <summary>The element the tree starts at (selected when the dialog opens).</summary>
        public AFElement AFElement
        {
            get { return mStartElement; }
            set
            {
                mStartElement = value;
                // When no database is set yet, it is taken from the start element so the tree can
                // show it.
                if (value != null && Database == null)
                    Database = value.Database;
                SelectElement(value);
            }
        }

        /// <summary>The element picked (or the one selected first).</summary>
        public AFElement FoundElement
        {
            // After OK this is the element selected in the tree, falling back to the stored one.
            // Otherwise it is the stored one.
            get { return (DialogResult == DialogResult.OK) ? (afTreeView.AFSelection as AFElement ?? mFoundElement) : mFoundElement; }
            set
            {
                mFoundElement = value;
                SelectElement(value);
            }
        }

        private void ShowDatabase(AFDatabase database)
        {
            // Skips rebuilding when the tree already shows this database's elements.
            if (database == null || object.Equals(afTreeView.AFRoot, database.Elements))
                return;
            // Sets the base property directly, not the override. The override would call
            // ShowDatabase again.
            if (!object.Equals(base.Database, database))
                base.Database = database;
            afTreeView.AFRoot = database.Elements;
        }

        private void SelectElement(AFElement element)
        {
            if (element == null)
                return;
            ShowDatabase(element.Database);
            // Switches the tree to the element's database if needed, then selects the element by
            // its path.
            afTreeView.AFSelect(element, element.Database, element.GetPath());
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The tree selection is kept on closing, so FoundElement still returns it afterwards.
            if (DialogResult == DialogResult.OK)
                mFoundElement = afTreeView.AFSelection as AFElement ?? mFoundElement;
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Searches for elements of the database in the element search dialog and returns the ones
        /// picked (null when the user cancels).
        /// </summary>
        internal static IAFList FindElement(IWin32Window window, AFDatabase database, bool enableDatabaseChange, bool multiSelect, bool returnEntireQuery, bool userMustSelect, string persistName, ref bool userPressedOK)
        {
            // Stays false unless the dialog closes with OK.
            userPressedOK = false;
            using (ElementSearchDialog dlg = new ElementSearchDialog())
            {
                if (database != null)
                    dlg.Database = database;
                // Database change is always allowed when no database was given.
                dlg.EnableDatabase = enableDatabaseChange || database == null;
                dlg.MultiSelect = multiSelect;
                dlg.ReturnEntireQuery = returnEntireQuery;
                // With a persist name, the dialog loads its earlier criteria from that location
                // before it opens. It saves them again only after OK.
                if (!string.IsNullOrEmpty(persistName))
                {
                    dlg.RegistryLocation = persistName;
                    dlg.CollectSearchCriteria();
                }
                if (dlg.ShowDialog(window) != DialogResult.OK)
                    return null;
                userPressedOK = true;
                if (!string.IsNullOrEmpty(persistName))
                    dlg.SaveSearchCriteria();
                // Which elements are returned depends on the MultiSelect and ReturnEntireQuery
                // settings given to the dialog.
                return dlg.Elements;
            }
        }
    }
}
