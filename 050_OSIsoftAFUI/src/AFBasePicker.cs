using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Base of the pickers (PI System, database, table, model, analysis, case pickers): a combo box
    /// listing the objects of a collection, followed by buttons to move to the first, previous, next and
    /// last object, to show the whole list, and to create, delete, find or show the properties of the
    /// chosen object. A picker raises <see cref="SelectionChange"/> whenever its object changes and
    /// <see cref="SelectionCommitted"/> when the user has chosen one.
    /// </summary>
    public class AFBasePicker : AFBaseUserControl
    {
        protected ToolTip toolTip;
        protected AFComboBox comboBox;
        protected AFButton btnBegin;
        protected AFButton btnPrevious;
        protected AFButton btnNext;
        protected AFButton btnEnd;
        protected AFButton btnList;
        protected AFButton btnProperties;
        protected AFButton btnNew;
        protected AFButton btnDelete;
        protected AFButton btnFind;
        /// <summary>The buttons in the order they stand right of the combo box.</summary>
        protected List<Button> mButtonOrder;
        /// <summary>Buttons that size to their text rather than to the small-button width.</summary>
        protected Dictionary<Button, object> NonFixedWidthButtons = new Dictionary<Button, object>();
        protected AFDatabase mAFDatabase;

        private IList mCollection;
        private object mSavedSelection;
        private PISystem mPISystem;
        private AFIdentity mPickerIdentity = AFIdentity.None;
        private readonly List<IAFChangedEvent> mObjectEvents = new List<IAFChangedEvent>();
        private List<object> mExcludedFromComboBox = new List<object>();

        public event SelectionChangeEventHandler SelectionChange;
        public event SelectionCommittedEventHandler SelectionCommitted;

        public AFBasePicker()
        {
            toolTip = new ToolTip();
            comboBox = new AFComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            btnBegin = NewButton("|<");
            btnPrevious = NewButton("<");
            btnNext = NewButton(">");
            btnEnd = NewButton(">|");
            btnList = NewButton("...");
            btnProperties = NewButton("P");
            btnNew = NewButton("+");
            btnDelete = NewButton("X");
            btnFind = NewButton("?");
            mButtonOrder = new List<Button> { btnBegin, btnPrevious, btnNext, btnEnd, btnList, btnNew, btnDelete, btnProperties, btnFind };

            SuspendLayout();
            for (int i = mButtonOrder.Count - 1; i >= 0; i--)
                Controls.Add(mButtonOrder[i]);
            Controls.Add(comboBox);
            Controls.SetChildIndex(comboBox, 0);
            Height = comboBox.PreferredHeight;
            ResumeLayout(false);

            comboBox.SelectedIndexChanged += comboBox_SelectedIndexChanged;
            comboBox.SelectionChangeCommitted += (s, e) => IssueSelectionCommitted();
            comboBox.KeyDown += BaseDialogControl_KeyDown;
            comboBox.KeyUp += BaseDialogControl_KeyUp;
            btnBegin.Click += (s, e) => MoveSelection(0);
            btnPrevious.Click += (s, e) => MoveSelection(comboBox.SelectedIndex - 1);
            btnNext.Click += (s, e) => MoveSelection(comboBox.SelectedIndex + 1);
            btnEnd.Click += (s, e) => MoveSelection(comboBox.Items.Count - 1);
            btnList.Click += (s, e) => SimulateListAction();
            btnNew.Click += (s, e) => SimulateNewAction();
            btnProperties.Click += (s, e) => SimulatePropertiesAction();
            btnFind.Click += (s, e) => SimulateFindAction();
            ShowNavigation = false;
            UpdateButtonsState();
        }

        private AFButton NewButton(string text)
        {
            AFButton button = new AFButton { Text = text, Width = 23, Dock = DockStyle.Right, UseVisualStyleBackColor = true, TabStop = false };
            button.KeyDown += BaseDialogControl_KeyDown;
            button.KeyUp += BaseDialogControl_KeyUp;
            return button;
        }

        #region selection

        /// <summary>The kind of objects the picker lists.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual AFIdentity PickerIdentity
        {
            get { return mPickerIdentity; }
            set { mPickerIdentity = value; }
        }

        /// <summary>The chosen object.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object AFSelection
        {
            get { return GetTag(comboBox.SelectedItem); }
            set
            {
                int index = -1;
                for (int i = 0; i < comboBox.Items.Count && index < 0; i++)
                    if (Equals(GetTag(comboBox.Items[i]), value))
                        index = i;
                if (index < 0 && value != null && AllowedInCombBox(value) && IsValid(value))
                    index = comboBox.Items.Add(value);
                comboBox.SelectedIndex = index;
            }
        }

        /// <summary>Chooses the object of the given name.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Selection
        {
            get { return AFHelper.GetName(AFSelection); }
            set
            {
                for (int i = 0; i < comboBox.Items.Count; i++)
                {
                    if (string.Equals(AFHelper.GetName(GetTag(comboBox.Items[i])), value, StringComparison.OrdinalIgnoreCase))
                    {
                        comboBox.SelectedIndex = i;
                        return;
                    }
                }
            }
        }

        /// <summary>The object chosen when the list is first filled, if it is in the list.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object InitialSelection { get; set; }

        /// <summary>Set while the picker changes its selection itself, so no <see cref="SelectionChange"/> is raised.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SuspendSelectionChange { get; set; }

        /// <summary>The object an item of the combo box stands for.</summary>
        protected object GetTag(object item)
        {
            ComboResourceItem resourceItem = item as ComboResourceItem;
            return resourceItem != null ? resourceItem.Tag : item;
        }

        protected void SaveSelection()
        {
            mSavedSelection = AFSelection;
        }

        /// <summary>Chooses the saved object again; false when it is no longer listed.</summary>
        protected bool RestoreSelection()
        {
            if (mSavedSelection == null)
                return false;
            bool suspend = SuspendSelectionChange;
            SuspendSelectionChange = true;
            try
            {
                AFSelection = mSavedSelection;
            }
            finally
            {
                SuspendSelectionChange = suspend;
            }
            return AFSelection != null && Equals(AFSelection, mSavedSelection);
        }

        /// <summary>
        /// Shows the chosen object again after it was edited elsewhere (for example renamed in its
        /// properties), keeping it chosen.
        /// </summary>
        protected void UpdateSelectedObject()
        {
            int index = comboBox.SelectedIndex;
            if (index < 0)
                return;
            bool suspend = SuspendSelectionChange;
            SuspendSelectionChange = true;
            try
            {
                object item = comboBox.Items[index];
                comboBox.Items[index] = item;
                comboBox.SelectedIndex = index;
            }
            finally
            {
                SuspendSelectionChange = suspend;
            }
            toolTip.SetToolTip(comboBox, GetSelectionToolTip());
            UpdateButtonsState();
        }

        private void MoveSelection(int index)
        {
            if (comboBox.Items.Count == 0)
                return;
            comboBox.SelectedIndex = Math.Max(0, Math.Min(comboBox.Items.Count - 1, index));
            IssueSelectionCommitted();
        }

        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Initializing || SuspendSelectionChange)
                return;
            IssueSelectionChange();
        }

        /// <summary>Raises <see cref="SelectionChange"/> for the current selection and updates the buttons.</summary>
        protected virtual void IssueSelectionChange()
        {
            UpdateButtonsState();
            toolTip.SetToolTip(comboBox, GetSelectionToolTip());
            if (!SuspendSelectionChange)
                OnSelectionChange(new SelectionChangeEventArgs(AFSelection));
        }

        protected virtual void OnSelectionChange(SelectionChangeEventArgs e)
        {
            SelectionChangeEventHandler handler = SelectionChange;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>Raises <see cref="SelectionCommitted"/>: the user has chosen the current object.</summary>
        protected void IssueSelectionCommitted()
        {
            SelectionCommittedEventHandler handler = SelectionCommitted;
            if (handler != null)
                handler(this, new SelectionChangeEventArgs(AFSelection));
        }

        /// <summary>Called when the selection of a dialog holding the picker changes.</summary>
        public virtual void SelectionChanged(object sender, object selection)
        {
            UpdateButtonsState();
        }

        /// <summary>The tool tip of the combo box for the chosen object.</summary>
        protected virtual string GetSelectionToolTip()
        {
            return AFHelper.GetName(AFSelection);
        }

        #endregion

        #region collection

        /// <summary>The objects listed.</summary>
        protected virtual IList Collection
        {
            get { return mCollection; }
        }

        /// <summary>The listed collection as an AF list, or null.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IAFList AFList
        {
            get { return mCollection as IAFList; }
            set
            {
                mCollection = value as IList;
                if (value == null)
                    ClearComboBox(false);
            }
        }

        /// <summary>Objects not listed although they are in the collection.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual List<object> ExcludedFromComboBox
        {
            get { return mExcludedFromComboBox; }
            set { mExcludedFromComboBox = value ?? new List<object>(); }
        }

        /// <summary>Whether an object of the collection is listed.</summary>
        protected virtual bool AllowedInCombBox(object inObj)
        {
            return inObj != null && !mExcludedFromComboBox.Contains(inObj);
        }

        /// <summary>Whether an object may be chosen.</summary>
        protected virtual bool IsValid(object inObj)
        {
            return AFValid(inObj);
        }

        /// <summary>Reads the collection listed by the picker (from its PI System or database).</summary>
        protected virtual void GetCollection()
        {
        }

        /// <summary>Lists the objects of an AF collection and keeps the selection when it is still there.</summary>
        public virtual void SetAFCollection(IAFList inCollection)
        {
            SetAFCollectionToCombo(inCollection as IList, true);
        }

        /// <summary>Lists the given objects.</summary>
        public virtual void SetCollection(object[] objects)
        {
            SetAFCollectionToCombo(objects, true);
        }

        protected void SetAFCollectionToCombo(IEnumerable collection, bool keepSelection)
        {
            object selection = keepSelection ? AFSelection : null;
            mCollection = collection as IList ?? (collection == null ? null : collection.Cast<object>().ToList());
            SaveInitializingState(true);
            try
            {
                comboBox.BeginUpdate();
                comboBox.Items.Clear();
                if (collection != null)
                    foreach (object item in collection)
                        if (AllowedInCombBox(item) && IsValid(item))
                            comboBox.Items.Add(item);
                comboBox.EndUpdate();
            }
            finally
            {
                RestoreInitializingState();
            }
            object choose = selection ?? InitialSelection;
            bool suspend = SuspendSelectionChange;
            SuspendSelectionChange = true;
            try
            {
                AFSelection = choose;
                if (AFSelection == null && comboBox.Items.Count > 0 && choose == null)
                    comboBox.SelectedIndex = 0;
            }
            finally
            {
                SuspendSelectionChange = suspend;
            }
            UpdateNoEntries();
            IssueSelectionChange();
        }

        /// <summary>Adds an object (for example one just created) to the list of the combo box.</summary>
        protected void AddTag(object item)
        {
            if (item == null || !AllowedInCombBox(item) || !IsValid(item))
                return;
            for (int i = 0; i < comboBox.Items.Count; i++)
                if (Equals(GetTag(comboBox.Items[i]), item))
                    return;
            comboBox.Items.Add(item);
            UpdateButtonsState();
        }

        /// <summary>Takes an object (for example one just deleted) off the list; when it was chosen, nothing is chosen any more.</summary>
        protected void RemoveTheItem(object item)
        {
            for (int i = comboBox.Items.Count - 1; i >= 0; i--)
            {
                if (!Equals(GetTag(comboBox.Items[i]), item))
                    continue;
                bool selected = comboBox.SelectedIndex == i;
                comboBox.Items.RemoveAt(i);
                if (selected)
                {
                    comboBox.SelectedIndex = -1;
                    IssueSelectionChange();
                }
            }
            UpdateNoEntries();
            UpdateButtonsState();
        }

        protected void ClearComboBox(bool clearCollection)
        {
            SaveInitializingState(true);
            try
            {
                comboBox.Items.Clear();
                comboBox.Text = string.Empty;
                if (clearCollection)
                    mCollection = null;
            }
            finally
            {
                RestoreInitializingState();
            }
            UpdateButtonsState();
        }

        protected void ResetComboBox()
        {
            ClearComboBox(true);
            IssueSelectionChange();
        }

        /// <summary>Lists the collection again.</summary>
        protected void RebuildComboBox(bool keepSelection)
        {
            SetAFCollectionToCombo(mCollection, keepSelection);
        }

        /// <summary>Shows "no entries" as the tool tip of an empty list.</summary>
        protected void UpdateNoEntries()
        {
            if (comboBox.Items.Count == 0 && ShowNoEntries)
                toolTip.SetToolTip(comboBox, Properties.Resources.LABEL_NoEntries);
        }

        protected void InvalidateTheComboBox()
        {
            comboBox.Invalidate();
        }

        /// <summary>Reads the collection again and keeps the selection.</summary>
        public virtual void ExecuteRefreshAll()
        {
            SaveSelection();
            try
            {
                GetCollection();
            }
            finally
            {
                RestoreSelection();
            }
        }

        /// <summary>Whether a refresh reads the whole collection again.</summary>
        protected bool RefreshAll { get; set; }

        protected virtual bool RefreshAllObjects()
        {
            RefreshAll = true;
            SetPostProcessEvent();
            return true;
        }

        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();
            if (RefreshAll)
            {
                RefreshAll = false;
                ExecuteRefreshAll();
            }
        }

        #endregion

        #region related objects

        /// <summary>The PI System whose objects are listed.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual PISystem PISystem
        {
            get { return mPISystem; }
            set { mPISystem = value; }
        }

        /// <summary>The database whose objects are listed.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual AFDatabase AFDatabase
        {
            get { return mAFDatabase; }
            set { mAFDatabase = value; }
        }

        /// <summary>The picker of the PI System this picker depends on.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual PISystemPicker SystemPicker { get; set; }

        /// <summary>The picker of the database this picker depends on.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual AFDatabasePicker DatabasePicker { get; set; }

        /// <summary>Context and filter handed to the list dialog.</summary>
        protected object ListContext { get; set; }

        public object ListFilter { get; set; }

        public string ListDialogToolTip { get; set; }

        public string ListHelpFile { get; set; }

        public string ListHelpTopic { get; set; }

        /// <summary>Buttons for commands on the listed objects, shown at the top of the list dialog.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolStrip ToolStrip { get; set; }

        /// <summary>Gives two pickers stacked above each other combo boxes of the same width.</summary>
        public void MakeCombosEqualWidth(AFBasePicker other)
        {
            if (other == null)
                return;
            // The narrower combo box sets the width of both, so a repeated call changes nothing.
            int combo = Math.Min(Width - ButtonsWidth(), other.Width - other.ButtonsWidth());
            Width = combo + ButtonsWidth();
            other.Width = combo + other.ButtonsWidth();
        }

        /// <summary>A button a subclass adds later (the system picker's Connect) docks beside the others.</summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (comboBox != null && e.Control is Button && e.Control.Dock == DockStyle.None)
                e.Control.Dock = DockStyle.Right;
        }

        /// <summary>The combo box docks last, so it fills only the room the buttons leave.</summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            if (comboBox != null && Controls.GetChildIndex(comboBox, false) > 0)
                Controls.SetChildIndex(comboBox, 0);
            base.OnLayout(e);
        }

        private int ButtonsWidth()
        {
            return mButtonOrder.Where(b => b.Visible).Sum(b => b.Width);
        }

        /// <summary>Connects to the PI System without asking, when it is not connected.</summary>
        protected void DoAutomaticConnection(PISystem system)
        {
            if (system == null || system.ConnectionInfo.IsConnected)
                return;
            try
            {
                system.Connect();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        /// <summary>The connection of the PI System changed.</summary>
        protected virtual void connect_Changed(object sender, EventArgs e)
        {
            HandleObjectConnectEvents(sender);
        }

        protected virtual void HandleObjectConnectEvents(object sender)
        {
            UpdateButtonsState();
        }

        #endregion

        #region change events

        protected void AddObjectEvent(object afobject)
        {
            IAFChangedEvent changed = afobject as IAFChangedEvent;
            if (changed == null || mObjectEvents.Contains(changed))
                return;
            changed.Changed += object_Changed;
            mObjectEvents.Add(changed);
        }

        protected bool AlreadyContainsEvent(object afobject)
        {
            return mObjectEvents.Contains(afobject as IAFChangedEvent);
        }

        protected void RemoveObjectEvent(object afobject, bool clearSelection)
        {
            IAFChangedEvent changed = afobject as IAFChangedEvent;
            if (changed != null && mObjectEvents.Remove(changed))
                changed.Changed -= object_Changed;
            if (clearSelection)
                ClearComboBox(true);
        }

        protected void RemoveAllAFEvents()
        {
            foreach (IAFChangedEvent changed in mObjectEvents)
                changed.Changed -= object_Changed;
            mObjectEvents.Clear();
        }

        /// <summary>A followed object changed: the list is read again on the UI thread.</summary>
        protected virtual void object_Changed(object sender, AFChangedEventArgs e)
        {
            RefreshAllObjects();
        }

        #endregion

        #region buttons

        public bool ShowBegin { get { return btnBegin.Visible; } set { btnBegin.Visible = value; } }
        public bool ShowPrevious { get { return btnPrevious.Visible; } set { btnPrevious.Visible = value; } }
        public bool ShowNext { get { return btnNext.Visible; } set { btnNext.Visible = value; } }
        public bool ShowEnd { get { return btnEnd.Visible; } set { btnEnd.Visible = value; } }
        public bool ShowList { get { return btnList.Visible; } set { btnList.Visible = value; } }
        public bool ShowNew { get { return btnNew.Visible; } set { btnNew.Visible = value; } }
        public bool ShowDelete { get { return btnDelete.Visible; } set { btnDelete.Visible = value; } }
        public bool ShowProperties { get { return btnProperties.Visible; } set { btnProperties.Visible = value; } }
        public bool ShowFind { get { return btnFind.Visible; } set { btnFind.Visible = value; } }

        /// <summary>Shows or hides the four navigation buttons together.</summary>
        public bool ShowNavigation
        {
            get { return ShowBegin || ShowPrevious || ShowNext || ShowEnd; }
            set { ShowBegin = ShowPrevious = ShowNext = ShowEnd = value; }
        }

        /// <summary>Whether an empty list says so in its tool tip.</summary>
        public bool ShowNoEntries { get; set; } = true;

        public bool EnableComboBox { get; set; } = true;
        public bool EnableNavigation { get; set; } = true;
        public bool EnableList { get; set; } = true;
        public bool EnableNew { get; set; } = true;
        public bool EnableDelete { get; set; } = true;
        public bool EnableProperties { get; set; } = true;
        public bool EnableFind { get; set; } = true;

        /// <summary>Enables the buttons for the selection, the list and the read-only state.</summary>
        protected virtual void UpdateButtonsState()
        {
            int index = comboBox.SelectedIndex;
            int count = comboBox.Items.Count;
            bool editable = !ReadOnly && !IsSecurityReadOnly;
            comboBox.Enabled = EnableComboBox && count > 0;
            btnBegin.Enabled = btnPrevious.Enabled = EnableNavigation && index > 0;
            btnNext.Enabled = btnEnd.Enabled = EnableNavigation && index >= 0 && index < count - 1;
            btnList.Enabled = EnableList && (Collection != null || PISystem != null);
            btnNew.Enabled = EnableNew && editable && (Collection != null || PISystem != null);
            btnDelete.Enabled = EnableDelete && editable && AFSelection != null;
            btnProperties.Enabled = EnableProperties && AFSelection != null;
            btnFind.Enabled = EnableFind;
        }

        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            base.ReadOnlyUpdated(bReadOnly);
            UpdateButtonsState();
        }

        /// <summary>The right-most visible button.</summary>
        protected Button GetLastButton()
        {
            return mButtonOrder.LastOrDefault(b => b.Visible);
        }

        /// <summary>Lays the buttons out again after some were shown or hidden.</summary>
        protected void UpdateSize()
        {
            PerformLayout();
        }

        /// <summary>Moves the focus between the combo box and the buttons with the arrow keys.</summary>
        protected void BaseDialogControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F4 && !(sender is ComboBox))
            {
                comboBox.Focus();
                comboBox.DroppedDown = true;
                e.Handled = true;
            }
        }

        protected void BaseDialogControl_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && sender is ComboBox)
                IssueSelectionCommitted();
        }

        /// <summary>A double click in the list dialog shows the properties of the item rather than choosing it.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool TreatDoubleClickAsShowProperties { get; set; }

        /// <summary>The list dialog has no OK button; what is selected when it is closed is chosen.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HideOKButton { get; set; }

        /// <summary>The list dialog offers its links (such as the one for a new object) even while the collection is empty.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowEmptyListLinks { get; set; }

        /// <summary>How the last list dialog was closed.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DialogResult SimulateListActionResult { get; protected set; }

        /// <summary>Shows the list of all objects and chooses the one picked there.</summary>
        public virtual void SimulateListAction()
        {
            SimulateListActionResult = DialogResult.Cancel;
            if (Collection == null)
                return;
            object selection = AFSelection;
            DialogResult result = AFOperations.ShowList(this, ListDialogToolTip ?? Caption, Collection, ListContext, ListFilter, null, false, ReadOnly, ref selection,
                null, ToolStrip, null, true, false, ListHelpFile, ListHelpTopic, false, null, TreatDoubleClickAsShowProperties, HideOKButton, AllowEmptyListLinks);
            SimulateListActionResult = result;
            if ((result == DialogResult.OK || HideOKButton) && !ReadOnly)
            {
                AFSelection = selection;
                IssueSelectionCommitted();
            }
        }

        public virtual void SimulateNewAction()
        {
        }

        public virtual void SimulatePropertiesAction()
        {
            if (AFSelection != null)
                AFOperations.ShowProperties(this, AFSelection);
        }

        public virtual void SimulateFindAction()
        {
            SimulateListAction();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                RemoveAllAFEvents();
                toolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
