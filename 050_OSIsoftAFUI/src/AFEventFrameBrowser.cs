/*
 * Lets the user pick one event frame of a database from a tree. The database picker at the top and
 * the Database setter both lead into ShowDatabase. ShowDatabase roots the tree in an event frame
 * search of a database, but only when that database differs from the one already shown. Setting
 * AFEventFrame or FoundEventFrame switches the tree to the frame's database and selects the frame.
 * OK is enabled only while an event frame is selected. When the dialog closes with OK, the
 * selection is copied into mFoundElement, so FoundEventFrame still answers after the tree is gone.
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
    /// Browses the event frames of a database in a tree and returns the event frame picked
    /// (<see cref="FoundEventFrame"/>).
    /// </summary>
    public class AFEventFrameBrowser : AFDialogForm
    {
        private readonly AFDatabasePicker afDatabasePicker;
        private readonly AFTreeView afTreeView;
        private readonly Button btnOK;
        private readonly Button btnCancel;
        /// <summary>
        /// The frame the tree starts at; the dialog only stores it and selects it, and never
        /// changes it itself.
        /// </summary>
        private AFEventFrame mStartElement;
        /// <summary>
        /// The result that outlives the dialog: set by the FoundEventFrame setter, and replaced in
        /// OnFormClosing when the dialog closes with OK on an event frame.
        /// </summary>
        private AFEventFrame mFoundElement;

        public AFEventFrameBrowser()
        {
            SuspendLayout();
            afDatabasePicker = new AFDatabasePicker { Name = "afDatabasePicker", Dock = DockStyle.Top };
            afTreeView = new AFTreeView { Name = "afTreeView", Dock = DockStyle.Fill };
            // Any selection that is not an event frame disables OK, so neither the OK button nor a
            // double-click can return anything but an event frame.
            afTreeView.AfterSelect += delegate { btnOK.Enabled = afTreeView.AFSelection is AFEventFrame; };
            // A double-click closes the dialog only when OK is enabled; setting DialogResult on a
            // modal form closes it.
            afTreeView.DoubleClick += delegate { if (btnOK.Enabled) DialogResult = DialogResult.OK; };
            btnOK = new Button { Name = "btnOK", Text = Properties.Resources.BTN_OK, DialogResult = DialogResult.OK, Enabled = false };
            btnCancel = new Button { Name = "btnCancel", Text = Properties.Resources.LABEL_CancelButton, DialogResult = DialogResult.Cancel };
            // With RightToLeft flow the first control added sits at the right edge, so Cancel ends
            // up to the right of OK.
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            // Docked controls are laid out from the last added to the first: the buttons (bottom)
            // and the picker (top) take their space first, and the filling tree gets what is left.
            Controls.Add(afTreeView);
            Controls.Add(afDatabasePicker);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Name = "AFEventFrameBrowser";
            Text = Properties.Resources.IDENTITY_EventFrames;
            ClientSize = new Size(360, 440);
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            // A new pick in the database picker re-roots the tree through ShowDatabase.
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
                // The picker is updated only for a non-null database, and ShowDatabase ignores
                // null, so clearing the database leaves the tree as it was.
                base.Database = value;
                if (value != null)
                    afDatabasePicker.AFDatabase = value;
                ShowDatabase(value);
            }
        }

        /// <summary>The event frame the tree starts at (selected when the dialog opens).</summary>
        public AFEventFrame AFEventFrame
        {
            get { return mStartElement; }
            set
            {
                mStartElement = value;
                // A start frame given before any database supplies its own database, and the
                // Database setter roots the tree before SelectElement runs.
                if (value != null && Database == null)
                    Database = value.Database;
                SelectElement(value);
            }
        }

        /// <summary>The event frame picked (or the one selected first).</summary>
        public AFEventFrame FoundEventFrame
        {
            // After OK the live tree selection wins, and the stored frame is used when the
            // selection is not an event frame. While the dialog is open or after Cancel, only the
            // stored frame is returned.
            get { return (DialogResult == DialogResult.OK) ? (afTreeView.AFSelection as AFEventFrame ?? mFoundElement) : mFoundElement; }
            set
            {
                mFoundElement = value;
                SelectElement(value);
            }
        }

        private void ShowDatabase(AFDatabase database)
        {
            // Re-rooting is skipped when the tree already shows a search of the same database, so
            // repeated calls from the setters and the picker neither rebuild the tree nor drop its
            // selection.
            AFEventFrameSearch current = afTreeView.AFRoot as AFEventFrameSearch;
            if (database == null || (current != null && object.Equals(current.Database, database)))
                return;
            // base.Database is written only when it differs, so a call that came from the Database
            // setter does not write the same value again.
            if (!object.Equals(base.Database, database))
                base.Database = database;
            // The event frames of a database are reached through a search of them.
            afTreeView.AFRoot = new AFEventFrameSearch(database);
        }

        private void SelectElement(AFEventFrame element)
        {
            if (element == null)
                return;
            ShowDatabase(element.Database);
            // The frame is found by its path within its database, after ShowDatabase has made sure
            // the tree is rooted there.
            afTreeView.AFSelect(element, element.Database, element.GetPath());
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The selection is read before the base class closes the form; a selection that is not
            // an event frame keeps the earlier result.
            if (DialogResult == DialogResult.OK)
                mFoundElement = afTreeView.AFSelection as AFEventFrame ?? mFoundElement;
            base.OnFormClosing(e);
        }

    }
}
