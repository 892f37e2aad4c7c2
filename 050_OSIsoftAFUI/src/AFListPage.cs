/*
 * Shows a collection, or the results of a search, in a list view, with a label above it naming the
 * collection's parent and a search box that filters the rows. AFSetObject sends a search to
 * SetAFSearchBase and anything else to SetAFCollection. Both of these clear any active filter,
 * store the object, context, path and filter, and hand them to the list view. The list view then
 * calls back ListsSetAFCollectionCalled and RefreshCalledOnListView, so the page can update the
 * parent label and apply the typed filter again. Search box events set mSearching and either
 * filter or restore the rows, raising BeforeSearchChanged first. The list's own events are passed
 * on as the page's events, and most properties read or write the list view directly.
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
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// A property page that lists a collection (or the results of a search) in an
    /// <see cref="AFListView"/>, with the name of the collection's parent above it and a simple search
    /// box that filters the listed items. The page passes the list's selection, double-click and check
    /// events on as its own.
    /// </summary>
    public class AFListPage : AFPropertyPage
    {
        /// <summary>
        /// Because this delegate is declared inside the class, the name ItemCheckedEventHandler
        /// refers to it throughout this class. The list view's WinForms handler in the constructor
        /// therefore has to be spelled with its full namespace.
        /// </summary>
        public delegate void ItemCheckedEventHandler(object sender, ItemCheckedEventArgs e);

        private readonly Label txtParentName;
        private readonly AFSimpleSearchInputCtrl afSimpleSearchInputCtrl;
        private readonly AFListView afListView;
        private readonly AFSplitContainer splitContainer;
        /// <summary>
        /// Backing value of HideSearchControl; the setter also hides the search box and collapses
        /// its panel.
        /// </summary>
        private bool mHideSearchControl;
        private bool mContainerOverridesAddRemoves;
        private bool mEnsureLastItemSelected;
        /// <summary>
        /// Starts true, so by default ItemSelected is raised on every selection change of the list.
        /// </summary>
        private bool mIssueOnItemSelectedImmediately = true;
        /// <summary>
        /// True while the search box holds text. RefreshCalledOnListView uses it to decide whether
        /// to filter the reloaded rows again.
        /// </summary>
        private bool mSearching;
        /// <summary>
        /// The last selection passed to OnItemSelected. It is only compared when
        /// IssueOnItemSelectedImmediately is false.
        /// </summary>
        private object mLastSelection;

        /// <summary>An item's check box was checked or cleared.</summary>
        public event ItemCheckedEventHandler ItemChecked;

        /// <summary>The user starts or ends filtering the list; raised before the list is filtered or restored.</summary>
        public event EventHandler<SearchChangeEventArgs> BeforeSearchChanged;

        /// <summary>The selection of the list changed.</summary>
        public event EventHandler<EventArgs> SelectionChanged;

        /// <summary>Live status of the listed items (PI server buffering).</summary>
        internal event EventHandler<AFListView.StatusArgs> UpdateStatus;

        public AFListPage()
        {
            // Layout stays suspended while the child controls are built and docked.
            // ResumeLayout(false) at the end defers the actual layout to the next layout pass.
            SuspendLayout();

            afListView = new AFListView();
            afListView.Dock = DockStyle.Fill;
            afListView.Name = "listView";
            afListView.View = View.Details;
            afListView.FullRowSelect = true;
            afListView.HideSelection = false;
            // Gives the list a reference back to the page, so that it can call
            // ListsSetAFCollectionCalled and RefreshCalledOnListView.
            afListView.AFListPage = this;
            afListView.SelectionChanged += new EventHandler<EventArgs>(afListView_SelectionChanged);
            afListView.DoubleClick += new EventHandler(afListView_DoubleClick);
            afListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(afListView_ItemChecked);
            afListView.UpdateStatus += new EventHandler<AFListView.StatusArgs>(afListView_UpdateStatus);

            afSimpleSearchInputCtrl = new AFSimpleSearchInputCtrl();
            afSimpleSearchInputCtrl.Name = "afSimpleSearchInputCtrl";
            afSimpleSearchInputCtrl.SearchChanged += new AFSimpleSearchInputCtrl.SearchChangedEventHandler(afSimpleSearchInputCtrl_SearchChanged);
            afSimpleSearchInputCtrl.SearchCleared += new AFSimpleSearchInputCtrl.SearchClearedEventHandler(afSimpleSearchInputCtrl_SearchCleared);
            // A change of the text search option goes to the same handler as a change of text, so
            // the current text is filtered again with the new option.
            afSimpleSearchInputCtrl.AFTextSearchOptionChanged += new AFSimpleSearchInputCtrl.AFTextSearchOptionChangedEventHandler(afSimpleSearchInputCtrl_SearchChanged);

            txtParentName = new Label();
            txtParentName.AutoEllipsis = true;
            txtParentName.Dock = DockStyle.Top;
            txtParentName.Height = 18;
            txtParentName.Name = "txtParentName";

            // The search box sits in the upper panel of a split container and the list in the lower
            // one (callers such as the units-of-measure calculator reach the list by these names).
            splitContainer = new AFSplitContainer();
            splitContainer.Name = "splitContainer";
            splitContainer.Dock = DockStyle.Fill;
            splitContainer.Orientation = Orientation.Horizontal;
            // The upper panel keeps its size when the page is resized, and the user cannot drag
            // the splitter. A minimum size of 0 lets the panel shrink to exactly the height of the
            // search box.
            splitContainer.FixedPanel = FixedPanel.Panel1;
            splitContainer.IsSplitterFixed = true;
            splitContainer.SplitterWidth = 1;
            splitContainer.Size = new Size(300, 250);
            splitContainer.Panel1MinSize = 0;
            afSimpleSearchInputCtrl.Dock = DockStyle.Top;
            // The upper panel keeps the height of the search box.
            afSimpleSearchInputCtrl.SizeChanged += delegate { splitContainer.SplitterDistance = afSimpleSearchInputCtrl.Height; };
            splitContainer.Panel1.Controls.Add(afSimpleSearchInputCtrl);
            splitContainer.Panel2.Controls.Add(afListView);

            // The split container is added before the label. WinForms docks the last-added control
            // first, so the label takes its strip at the top and the container fills the rest.
            Controls.Add(splitContainer);
            Controls.Add(txtParentName);
            Name = "AFListPage";
            Size = new Size(300, 250);

            // Listing, sorting and searching do not change the listed objects.
            AddNoCheckOutControl(afListView);
            AddNoCheckOutControl(afSimpleSearchInputCtrl);
            DoSecurityCheck = false;
            NoLayoutAdjustmentRequired = true;

            ResumeLayout(false);
        }

        #region the list

        /// <summary>The list view of the page.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFListView AFListView
        {
            // Returns the same instance as ListView, which only exposes it under the WinForms base
            // type.
            get { return afListView; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ListView ListView
        {
            get { return afListView; }
        }

        /// <summary>Lists the collection; <paramref name="afcontext"/> and the filter are those it was reached by.</summary>
        public void SetAFCollection(IList collection, object afcontext, string afpath, object affilter)
        {
            // Clears the filter before the new collection arrives, so the new rows start
            // unfiltered. If a search was active, BeforeSearchChanged(false) is raised first.
            ResetSearch();
            mAFObject = collection;
            mAFContext = afcontext;
            mAFPath = afpath;
            mAFFilter = affilter;
            // The page's MultiSelect is copied to the list before the collection is handed over.
            afListView.MultiSelect = MultiSelect;
            afListView.SetAFCollection(collection, afcontext, afpath, affilter);
            SetParentText();
        }

        /// <summary>Lists the results of the search, running it first when it was not run yet.</summary>
        public void SetAFSearchBase(AFSearchBase search, object afcontext, string afpath, object affilter)
        {
            ResetSearch();
            mAFObject = search;
            mAFContext = afcontext;
            mAFPath = afpath;
            mAFFilter = affilter;
            afListView.MultiSelect = MultiSelect;
            afListView.SetAFSearchBase(search, afcontext, afpath, affilter);
            SetParentText();
        }

        public override void AFSetObject(object afobject, object afcontext, string afpath, object affilter)
        {
            // Only an AFSearchBase goes to SetAFSearchBase. Any other object is cast with as, so
            // an object that is not an IList reaches SetAFCollection as null.
            if (afobject is AFSearchBase)
                SetAFSearchBase((AFSearchBase)afobject, afcontext, afpath, affilter);
            else
                SetAFCollection(afobject as IList, afcontext, afpath, affilter);
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object AFObject
        {
            get { return mAFObject; }
            // Assigning a new object keeps the current context, path and filter.
            set { AFSetObject(value, mAFContext, mAFPath, mAFFilter); }
        }

        /// <summary>Called by the list view after it was given its collection.</summary>
        internal void ListsSetAFCollectionCalled(IList collection)
        {
            // When a search is listed, the search itself stays the page's object. A null
            // collection never replaces the stored one.
            if (collection != null && !(mAFObject is AFSearchBase))
                mAFObject = collection;
            SetParentText();
            // The last item is selected only when the flag is set, the list has items and nothing
            // is selected yet. For example, with 5 items and no selection, the item at index 4
            // becomes selected and focused.
            if (EnsureLastItemSelected && afListView.Items.Count > 0 && afListView.SelectedItems.Count == 0)
            {
                ListViewItem last = afListView.Items[afListView.Items.Count - 1];
                last.Selected = true;
                last.Focused = true;
            }
        }

        /// <summary>Called by the list view after it reloaded its collection: a filter typed in the search box is applied again.</summary>
        internal void RefreshCalledOnListView()
        {
            SetParentText();
            // Rows are filtered again only when a search is active; otherwise the reloaded list is
            // left as it is.
            if (mSearching)
                ApplySearch();
        }

        /// <summary>Reloads the listed collection from its source.</summary>
        internal void RefreshTheCollection()
        {
            afListView.RefreshTheCollection();
        }

        /// <summary>Shows the name of the collection's parent above the list.</summary>
        public void SetParentName(string name)
        {
            txtParentName.Text = name ?? string.Empty;
            // Null is shown as empty. The label is visible only when DisplayPathLabel is set and
            // there is text to show.
            txtParentName.Visible = DisplayPathLabel && !string.IsNullOrEmpty(txtParentName.Text);
        }

        private void SetParentText()
        {
            // The parent is taken from the search's Database, or else from the list's Parent,
            // Database or PISystem, in that order.
            IAFList list = mAFObject as IAFList;
            object parent = null;
            if (mAFObject is AFSearchBase)
                parent = ((AFSearchBase)mAFObject).Database;
            else if (list != null)
                parent = (object)list.Parent ?? list.Database ?? (object)list.PISystem;
            // An AFObject parent is shown by its path and any other parent by AFHelper.GetName.
            // When no parent is found, for example for a plain array, the stored path is shown
            // instead.
            string text = (parent is AFObject) ? ((AFObject)parent).GetPath() : (parent != null ? AFHelper.GetName(parent) : mAFPath);
            SetParentName(text);
        }

        /// <summary>
        /// Adds the object named by the change event (a child added to <paramref name="sender"/>) to
        /// the list, and selects it when <paramref name="select"/> is set. Used by containers that
        /// decide themselves what the list shows (<see cref="ContainerOverridesAddRemoves"/>).
        /// </summary>
        public void AddObject(object sender, AFChangedEventArgs e, bool select)
        {
            // Nothing happens when there is no event, or when the event names no object found from
            // sender.
            if (e == null)
                return;
            object afobject = e.FindObject(sender);
            if (afobject == null)
                return;
            afListView.UpdateList(afobject);
            if (select)
            {
                // The new item is looked up by its Tag after UpdateList. The selection is cleared
                // so that only this item is selected, and EnsureVisible scrolls it into view.
                ListViewItem item = FindItem(afobject);
                if (item != null)
                {
                    afListView.SelectedItems.Clear();
                    item.Selected = true;
                    item.EnsureVisible();
                }
            }
        }

        /// <summary>Removes the object named by the change event from the list.</summary>
        public void RemoveObject(AFChangedEventArgs e, object sender)
        {
            if (e == null)
                return;
            // The loop runs backwards, so RemoveAt does not shift items that are still to be
            // checked. Every item whose Tag is an AFObject with the event's ID is removed,
            // duplicates included; items with other Tags are kept.
            for (int i = afListView.Items.Count - 1; i >= 0; i--)
            {
                AFObject afobject = afListView.Items[i].Tag as AFObject;
                if (afobject != null && afobject.ID == e.ID)
                    afListView.Items.RemoveAt(i);
            }
        }

        private ListViewItem FindItem(object afobject)
        {
            // A linear scan that returns the first item whose Tag equals the object. object.Equals
            // also handles items whose Tag is null.
            foreach (ListViewItem item in afListView.Items)
                if (object.Equals(item.Tag, afobject))
                    return item;
            return null;
        }

        #endregion

        #region search box

        /// <summary>Hides the search box above the list.</summary>
        [DefaultValue(false), Category("AF")]
        public bool HideSearchControl
        {
            get { return mHideSearchControl; }
            set
            {
                mHideSearchControl = value;
                // Collapsing the upper panel gives the whole split container to the list.
                afSimpleSearchInputCtrl.Visible = !value;
                splitContainer.Panel1Collapsed = value;
            }
        }

        /// <summary>The search box above the list.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AFSimpleSearchInputCtrl SearchControl
        {
            get { return afSimpleSearchInputCtrl; }
        }

        private void afSimpleSearchInputCtrl_SearchChanged(object sender, EventArgs e)
        {
            // Empty text counts as ending the search. The event is raised before mSearching
            // changes, so handlers still see the previous state.
            bool searching = !string.IsNullOrEmpty(afSimpleSearchInputCtrl.Text);
            OnBeforeSearchChanged(new SearchChangeEventArgs(searching));
            mSearching = searching;
            ApplySearch();
        }

        private void afSimpleSearchInputCtrl_SearchCleared(object sender, EventArgs e)
        {
            // Clearing the box restores all rows without filtering.
            OnBeforeSearchChanged(new SearchChangeEventArgs(false));
            mSearching = false;
            afListView.RestoreRowsVisibility();
        }

        private void ApplySearch()
        {
            // The filter uses the box's text, its text search option and its include-children
            // setting.
            if (mSearching)
                afListView.ApplyFilter(afSimpleSearchInputCtrl.Text, afSimpleSearchInputCtrl.AFUITextSearchOption, afSimpleSearchInputCtrl.IncludeChildrenChecked);
            else
                afListView.RestoreRowsVisibility();
        }

        private void ResetSearch()
        {
            // BeforeSearchChanged is raised only when a search was actually active, so resetting
            // an idle box raises nothing.
            if (mSearching)
                OnBeforeSearchChanged(new SearchChangeEventArgs(false));
            mSearching = false;
            afSimpleSearchInputCtrl.ResetSearch();
        }

        protected virtual void OnBeforeSearchChanged(SearchChangeEventArgs e)
        {
            // The handler is copied to a local first, so that a handler removed between the null
            // test and the call cannot cause a null call.
            EventHandler<SearchChangeEventArgs> handler = BeforeSearchChanged;
            if (handler != null)
                handler(this, e);
        }

        #endregion

        #region list events

        private void afListView_SelectionChanged(object sender, EventArgs e)
        {
            // SelectionChanged is always raised, but ItemSelected may be filtered. For example,
            // with immediate notice off, if the list reports a change while object A stays
            // selected, only SelectionChanged is raised.
            object selection = afListView.AFSelection;
            EventHandler<EventArgs> handler = SelectionChanged;
            if (handler != null)
                handler(this, e);
            // Without immediate notice only a change of the selected object is reported.
            if (!IssueOnItemSelectedImmediately && object.Equals(selection, mLastSelection))
                return;
            mLastSelection = selection;
            OnItemSelected(new SelectionChangeEventArgs(selection));
        }

        private void afListView_DoubleClick(object sender, EventArgs e)
        {
            // A double-click where nothing is selected is not passed on.
            object selection = afListView.AFSelection;
            if (selection != null)
                OnItemDoubleClick(new SelectionChangeEventArgs(selection));
        }

        private void afListView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // While the page's Initializing is set, check changes are not passed on.
            if (Initializing)
                return;
            ItemCheckedEventHandler handler = ItemChecked;
            if (handler != null)
                handler(this, e);
        }

        private void afListView_UpdateStatus(object sender, AFListView.StatusArgs e)
        {
            EventHandler<AFListView.StatusArgs> handler = UpdateStatus;
            if (handler != null)
                handler(this, e);
        }

        #endregion

        #region properties passed to the list

        /// <summary>The container of the page decides what is added to and removed from the list (<see cref="AddObject"/>, <see cref="RemoveObject"/>).</summary>
        [DefaultValue(false), Category("AF")]
        public bool ContainerOverridesAddRemoves
        {
            get { return mContainerOverridesAddRemoves; }
            set { mContainerOverridesAddRemoves = value; }
        }

        /// <summary>After the list was filled its last item is selected when nothing else is.</summary>
        internal bool EnsureLastItemSelected
        {
            get { return mEnsureLastItemSelected; }
            set { mEnsureLastItemSelected = value; }
        }

        /// <summary>ItemSelected is raised for every selection change, not only when another object is selected.</summary>
        internal bool IssueOnItemSelectedImmediately
        {
            get { return mIssueOnItemSelectedImmediately; }
            set { mIssueOnItemSelectedImmediately = value; }
        }

        /// <summary>
        /// These pass-through properties keep no state of their own; each reads and writes the list
        /// view.
        /// </summary>
        [DefaultValue(false), Category("AF")]
        public bool CheckBoxes
        {
            get { return afListView.CheckBoxes; }
            set { afListView.CheckBoxes = value; }
        }

        [DefaultValue(true), Category("AF")]
        public bool FullRowSelect
        {
            get { return afListView.FullRowSelect; }
            set { afListView.FullRowSelect = value; }
        }

        [DefaultValue(false), Category("AF")]
        public bool HideSelection
        {
            get { return afListView.HideSelection; }
            set { afListView.HideSelection = value; }
        }

        [DefaultValue(false), Category("AF")]
        public bool LabelEdit
        {
            get { return afListView.LabelEdit; }
            set { afListView.LabelEdit = value; }
        }

        [DefaultValue(false), Category("AF")]
        public bool ShowItemToolTips
        {
            get { return afListView.ShowItemToolTips; }
            set { afListView.ShowItemToolTips = value; }
        }

        [DefaultValue(true), Category("AF")]
        public bool UseCompatibleStateImageBehavior
        {
            get { return afListView.UseCompatibleStateImageBehavior; }
            set { afListView.UseCompatibleStateImageBehavior = value; }
        }

        [DefaultValue(View.Details), Category("AF")]
        public View View
        {
            get { return afListView.View; }
            set { afListView.View = value; }
        }

        public override bool MultiSelect
        {
            get { return base.MultiSelect; }
            set
            {
                // The value is stored on the page and also on the list. SetAFCollection and
                // SetAFSearchBase copy it to the list again.
                base.MultiSelect = value;
                afListView.MultiSelect = value;
            }
        }

        public override bool DisplayPathLabel
        {
            get { return base.DisplayPathLabel; }
            set
            {
                base.DisplayPathLabel = value;
                // Uses the same visibility rule as SetParentName: the label shows only when it has
                // text.
                txtParentName.Visible = value && !string.IsNullOrEmpty(txtParentName.Text);
            }
        }

        public override ContextMenuStrip ContextMenuStrip
        {
            get { return base.ContextMenuStrip; }
            set
            {
                base.ContextMenuStrip = value;
                // The list gets the same menu, so right-clicking its rows opens it.
                afListView.ContextMenuStrip = value;
            }
        }

        public override bool AllowDrop
        {
            get { return base.AllowDrop; }
            set
            {
                base.AllowDrop = value;
                afListView.AllowDrop = value;
            }
        }

        protected override void ReadOnlyUpdated(bool bReadOnly)
        {
            // Read-only mode is passed to the list view, which keeps the rows from being changed.
            afListView.ReadOnly = bReadOnly;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override object AFSelection
        {
            get { return afListView.AFSelection; }
            set { afListView.AFSelection = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string AFSelectedPath
        {
            get { return afListView.AFSelectedPath; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool ListHasSelectedItems
        {
            get { return afListView.ListHasSelectedItems; }
        }

        public override void ClearAllHighlightedRows()
        {
            afListView.ClearAllHighlightedRows();
        }

        public override Size GetMinimumSize()
        {
            // The width is at least 150, and the height is at least the header plus 100 rows of
            // space. For example, with MinimumSize 0×0 and a header of 20, the result is 150×120.
            int header = afListView.Top - ClientRectangle.Top;
            return new Size(Math.Max(MinimumSize.Width, 150), Math.Max(MinimumSize.Height, header + 100));
        }

        public override void ResetControlFocus()
        {
            // Focus goes to the list, not to the search box.
            afListView.Focus();
        }

        #endregion

        #region menu

        /// <summary>
        /// The menu events of the page's container are handled by the list view.
        /// </summary>
        public override void OnMenuBeforeOpening(object sender, CancelEventArgs e)
        {
            afListView.OnMenuBeforeOpening(sender, e);
        }

        public override void OnMenuOpening(object sender, CancelEventArgs e)
        {
            afListView.OnMenuOpening(sender, e);
        }

        public override void OnMenuItemClicked(object sender, MenuItemClickedEventArgs e)
        {
            afListView.OnMenuItemClicked(sender, e);
        }

        #endregion
    }
}
