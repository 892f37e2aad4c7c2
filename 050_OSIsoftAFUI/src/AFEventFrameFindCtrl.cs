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
    /// A text box for an event frame, typed as its path (relative to <see cref="Database"/>), with a button
    /// that browses the event frames of the database and (optionally) a button that searches for the element.
    /// The element named by the text is checked when the box is left.
    /// </summary>
    public class AFEventFrameFindCtrl : AFTextButtonCtrl
    {
        public delegate void AFEventFrameUpdatedEventHandler(object sender, CancelEventArgs e);

        private AFDatabase mDatabase;
        private AFEventFrame mElement;
        private bool mShowAnyButton;
        private readonly ContextMenuStrip contextMenuAny;

        /// <summary>The element of the box changed; a handler may refuse it.</summary>
        public event AFEventFrameUpdatedEventHandler AFEventFrameUpdated;

        public AFEventFrameFindCtrl()
        {
            InvalidEventFrameFormat = Properties.Resources.ERR_SearchRootNotFound;
            btnFind.IsVisible = false;
            contextMenuAny = new ContextMenuStrip();
            contextMenuAny.Items.Add(Properties.Resources.LABEL_Any, null, delegate { SetText(AFAdvancedSearchCtrl.AppendMatchAll(string.Empty)); });
            DialogButtonClick += new DialogButtonClickEventHandler(AFEventFrameFindCtrl_DialogButtonClick);
            Validating += new CancelEventHandler(AFEventFrameFindCtrl_Validating);
            TextChanged += delegate { if (ValidateOnTextChange && !Initializing) ResolveText(false); };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                contextMenuAny.Dispose();
            base.Dispose(disposing);
        }

        #region properties

        /// <summary>The database the path is relative to and where elements are searched.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFDatabase Database
        {
            get { return mDatabase ?? (mElement != null ? mElement.Database : null); }
            set { mDatabase = value; }
        }

        /// <summary>The event frame of the box; setting it shows its path.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFEventFrame AFEventFrame
        {
            get { return mElement; }
            set
            {
                mElement = value;
                SaveInitializingState(true);
                try { InitializeObject(value == null ? string.Empty : GetDisplayPath(value)); }
                finally { RestoreInitializingState(); }
            }
        }

        /// <summary>The path is shown relative to the database (without server and database).</summary>
        [DefaultValue(false)]
        public bool ShowDatabaseRelativePath { get; set; }

        /// <summary>An empty box is accepted (no element).</summary>
        [DefaultValue(false)]
        public bool AllowEmptyText { get; set; }

        /// <summary>A wrong path is not reported by the box; the parent checks it.</summary>
        [DefaultValue(false)]
        public bool LetParentValidate { get; set; }

        /// <summary>The element is looked up as the text changes (not only when the box is left).</summary>
        [DefaultValue(false)]
        public bool ValidateOnTextChange { get; set; }

        /// <summary>The message (with the text as {0}) shown when no element has the path.</summary>
        [Browsable(false)]
        public string InvalidEventFrameFormat { get; set; }

        /// <summary>The button that searches for the element is shown.</summary>
        [DefaultValue(false)]
        public bool ShowFindButton
        {
            get { return btnFind.IsVisible; }
            set
            {
                btnFind.IsVisible = value;
                RelayoutControls();
            }
        }

        /// <summary>The context button offers "any element" (a match-all text).</summary>
        [DefaultValue(false)]
        public bool ShowAnyButton
        {
            get { return mShowAnyButton; }
            set
            {
                mShowAnyButton = value;
                ShowContentButton = value;
                RelayoutControls();
            }
        }

        /// <summary>The name part (last part of the path) of the text.</summary>
        public string EventFrameNameInText()
        {
            string text = (Text ?? string.Empty).Trim();
            int index = text.LastIndexOf('\\');
            return index >= 0 ? text.Substring(index + 1) : text;
        }

        #endregion

        #region finding the element

        private string GetDisplayPath(AFEventFrame element)
        {
            AFDatabase database = Database;
            if (ShowDatabaseRelativePath && database != null)
                return element.GetPath(database);
            return element.GetPath();
        }

        private void SetText(string text)
        {
            Text = text;
            SetEditing(true);
            ResolveText(false);
        }

        /// <summary>Looks the text up as an element path; false (with the message shown unless the parent checks) when nothing has it.</summary>
        private bool ResolveText(bool showError)
        {
            string text = (Text ?? string.Empty).Trim();
            AFEventFrame element = null;
            if (text.Length > 0 && !AFAdvancedSearchCtrl.IsTagMask(text))
            {
                try
                {
                    AFObject relative = (AFObject)Database;
                    element = AFObject.FindObject(text, relative) as AFEventFrame;
                }
                catch (Exception)
                {
                    element = null;
                }
            }

            bool valid = (text.Length == 0) ? AllowEmptyText : (element != null || AFAdvancedSearchCtrl.IsTagMask(text));
            if (!object.Equals(element, mElement))
            {
                AFEventFrame previous = mElement;
                mElement = element;
                CancelEventArgs e = new CancelEventArgs();
                AFEventFrameUpdatedEventHandler handler = AFEventFrameUpdated;
                if (handler != null)
                    handler(this, e);
                if (e.Cancel)
                {
                    mElement = previous;
                    return false;
                }
            }
            if (!valid && showError && !LetParentValidate)
                DisplayErrorMessage(Caption, new ArgumentException(string.Format(CultureInfo.CurrentCulture, InvalidEventFrameFormat ?? "{0}", text)));
            return valid || LetParentValidate;
        }

        private void AFEventFrameFindCtrl_Validating(object sender, CancelEventArgs e)
        {
            if (ReadOnly || !Editing && mElement != null)
                return;
            if (!ResolveText(true))
                e.Cancel = true;
        }

        private void AFEventFrameFindCtrl_DialogButtonClick(object sender, DialogClickEventArgs e)
        {
            if (e.Override || ReadOnly)
                return;
            e.Override = true;
            AFEventFrame element = mElement;
            if (AFOperations.BrowseEventFrame(this, Database, mElement, ref element) && element != null)
            {
                AFEventFrame = element;
                SetEditing(true);
                ResolveText(false);
                IssueCommit();
            }
        }

        protected override void btnFind_Click(object sender, EventArgs e)
        {
            if (ReadOnly)
                return;
            AFNamedCollectionList<AFEventFrame> found;
            AFEventFrameCriteria criteria = null;
            if (AFOperations.FindEventFrames(this, Database, ref criteria, false, false, true, false, out found) == DialogResult.OK && found != null && found.Count > 0)
            {
                AFEventFrame = found[0];
                SetEditing(true);
                ResolveText(false);
                IssueCommit();
            }
        }

        protected override void btnContextMenu_Click(object sender, EventArgs e)
        {
            if (ShowAnyButton && !ReadOnly)
            {
                contextMenuAny.Show(this, new Point(btnContextMenu.Left, btnContextMenu.Bottom));
                return;
            }
            base.btnContextMenu_Click(sender, e);
        }

        #endregion
    }
}
