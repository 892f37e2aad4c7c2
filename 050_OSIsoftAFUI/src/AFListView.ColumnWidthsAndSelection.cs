using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;

#if !NET35
using System.Linq;
#endif

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Represents an implementation of a ListView for AF
    /// </summary>
    public partial class AFListView : ListView, IAFControlSecurity
    {
        #region Column Width Persistence

        protected HybridDictionary RegistryColumnWidths
        {
            get
            {
                HybridDictionary widths = new HybridDictionary();
                int count = this.Columns.Count;
                System.Windows.Forms.ColumnHeader lastColumn = LastVisibleColumn();

                for (int index = 0; index < count; index++)
                {
                    System.Windows.Forms.ColumnHeader column = this.Columns[index];

                    if (column != null && !object.Equals(column, lastColumn)) // do not save the last visible item
                    {
                        if (column.Width <= 0)
                        {
                            int lastWidth = 0;
                            if (LastColumnWidthsContain(column.Name, out lastWidth) && lastWidth > 0)
                            {
                                widths[column.Text] = lastWidth; // capture the width because the checkbox has been unchecked
                                continue;
                            }
                        }
                        // Use text, because name is not set outside of design-mode
                        widths[column.Text] = column.Width;
                    }
                }
                return widths;
            }
            set
            {
                if (value != null && value.Count > 0)
                {
                    SearchColumnList list = GetSearchColumnList();
                    System.Windows.Forms.ColumnHeader lastColumn = LastVisibleColumn();

                    foreach (DictionaryEntry entry in value)
                    {
                        string text = entry.Key as string;
                        if (!Empty(text))
                        {
                            try
                            {
                                SaveInitializingState(true);
                                int index = this.Columns.IndexOfKey(text);
                                if (index < 0)
                                {
                                    index = GetColumnIndex(text);
                                }
                                if (index >= 0)
                                {
                                    if (lastColumn != null && lastColumn.Index == index)
                                    {
                                        continue; // cannot set the last visible column width
                                    }
                                    int width = (int)entry.Value;
                                    if (width <= 0)
                                    {
                                        width = GetDefaultColumnWidth(); // cannot have a width 0 because checkbox will not be visible
                                    }
                                    if (IsHidden(list, text))
                                    {
                                        width = 0; // setting the width to 0 works, but then the checkbox is gone
                                    }
                                    this.Columns[index].Width = width;
                                }
                            }
                            catch (Exception)
                            {
                            }
                            finally
                            {
                                RestoreInitializingState();
                            }
                        }
                    }
                }
            }
        }

        private bool IsHidden(SearchColumnList list, string columnName)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                return false;
            }
            if (list == null || list.Count <= 0)
            {
                return false;
            }
            SearchColumn searchColumn = null;
            searchColumn = list.Find(columnName);
            if (searchColumn != null){
                if (!searchColumn.Checked)
                {
                    return true;
                }
            }
            return false;
        }

        private int GetColumnIndex(string text)
        {
            if (string.IsNullOrEmpty(text) || this.Columns.Count <= 0)
            {
                return -1;
            }
            for (int columnIndex = 0; columnIndex < this.Columns.Count; columnIndex++)
            {
                System.Windows.Forms.ColumnHeader column = this.Columns[columnIndex];
                if (column != null && string.Equals(text, column.Text, StringComparison.CurrentCultureIgnoreCase))
                {
                    return columnIndex;
                }
            }

            return -1;
        }

        private string GetColumnWidthRegistryKey()
        {
            string columnWidthRegistryKey = this.ColumnWidthRegistryKey;

            if (string.IsNullOrEmpty(columnWidthRegistryKey))
            {
                AFIdentity identity = AFHelper.GetIdentity(this.AFCollection); // get identity
                if (identity == AFIdentity.Unknown)
                {
                    return null;
                }
                columnWidthRegistryKey = AFHelper.GetIdentityString(identity);
            }
            return columnWidthRegistryKey;
        }

        protected void SaveColumnWidths()
        {
            string columnWidthRegistryKey = GetColumnWidthRegistryKey();
            if (!Empty(columnWidthRegistryKey))
            {
                try
                {
                    UserSettings.SaveColumnWidths(
                        BaseRegistryString,
                        columnWidthRegistryKey,
                        this.RegistryColumnWidths);
                }
                catch (Exception)
                {
                }
            }
        }

        protected void RestoreColumnWidths()
        {
            string columnWidthRegistryKey = GetColumnWidthRegistryKey();
            if (!Empty(columnWidthRegistryKey))
            {
                try
                {
                    this.Initializing = true;
                    if (!mChangingColumnVisibility)
                    {
                        UpdateColumnVisibility();
                    }
                    HybridDictionary dictionary = this.RegistryColumnWidths;
                    UserSettings.RestoreColumnWidths(
                        BaseRegistryString,
                        columnWidthRegistryKey,
                        ref dictionary);
                    this.RegistryColumnWidths = dictionary;
                }
                catch (Exception)
                {
                }
                finally
                {
                    this.Initializing = false;
                }
            }
        }

        protected override void OnColumnWidthChanging(System.Windows.Forms.ColumnWidthChangingEventArgs e)
        {
            HideColumnVisibilityDropDown(); // any widths get set later

            base.OnColumnWidthChanging(e);

            if (!this.OwnerDraw)
            {
                return; // leave the width unchanged
            }
            if (e.ColumnIndex != 1)
            {
                return;
            }
            IAFList list = mCollection as IAFList;
            if (list == null)
            {
                return;
            }
            if (list.ItemIdentity != AFIdentity.Case)
            {
                return; // leave the width unchanged
            }
            // keep the image width the same size
            e.Cancel = true;
            e.NewWidth = kBitmapWidth;
        }

        protected override void OnColumnWidthChanged(System.Windows.Forms.ColumnWidthChangedEventArgs e)
        {
            base.OnColumnWidthChanged(e);
            if (!this.Initializing)
            {
                SaveColumnWidths();
            }

            StartRestoreColumnVisibilityButtonTimer();
        }

        #endregion

        #region Selection Management

        protected void SaveSelection()
        {
            if (this.SelectedIndices == null)
            {
                return;
            }
            mSavedSelection = AFSelection;
            IList list = new ArrayList(this.SelectedIndices);
            if (list.Count == 1)
            {
                mSavedIndex = (int)list[0];
            }
            else
            {
                mSavedIndex = -1;
                for (int index = list.Count, i = 0; i < index; i++)
                {
                    int ndx = (int)list[i];
                    if (ndx > mSavedIndex) // save the max item index
                    {
                        mSavedIndex = ndx;
                    }
                }
            }
            if (mSavedSelection == null)
            {
                System.Windows.Forms.ListViewItem lvi = this.FocusedItem;
                if (lvi != null)
                {
                    mSavedSelection = lvi.Tag; // if selection is null, save the tag
                }
            }
        }

        private bool SelectedItemsMatch(object selectedItems)
        {
            object afselection = AFSelection;

            if (object.Equals(selectedItems, afselection))
            {
                return true;
            }

            if (afselection != null && selectedItems == null)
            {
                return false;
            }

            if (afselection == null && selectedItems != null)
            {
                return false;
            }

            if (afselection is Array)
            {
                Array after = afselection as Array;
                Array before = selectedItems as Array;

                if (ReferenceEquals(after, before))
                {
                    return true;
                }

                if (after != null && before == null)
                {
                    return false;
                }

                if (after == null && before != null)
                {
                    return false;
                }

                if (after.Length != before.Length)
                {
                    return false;
                }
            }

            else if (afselection is IList)
            {
                IList after = afselection as IList;
                IList before = selectedItems as IList;

                if (ReferenceEquals(after, before))
                {
                    return true;
                }

                if (after != null && before == null)
                {
                    return false;
                }

                if (after == null && before != null)
                {
                    return false;
                }

                if (after.Count != before.Count)
                {
                    return false;
                }
            }

            return true;
        }

        private bool RestoreSelection()
        {
            bool retVal = false; // initialize return value

            try
            {
                this.BeginUpdate();

                if (this.MenuItemSelection != null)
                {
                    this.AFSelection = this.MenuItemSelection;
                    retVal = this.AFSelection == this.MenuItemSelection;
                    this.MenuItemSelection = null;
                }

                if (!retVal && mSavedSelection != null)
                {
                    retVal = true; // return true if saved selection is not null

                    this.AFSelection = mSavedSelection; // Set the selection.

                    if (!this.SelectedItemsMatch(mSavedSelection))
                    {
                        bool indexChanged = true;

                        // try the item at the saved index
                        if (mSavedIndex >= 0)
                        {
                            if (mSavedIndex >= this.Items.Count)
                            {
                                mSavedIndex = this.Items.Count - 1;
                            }
                            if (mSavedIndex >= 0)
                            {
                                this.SelectedIndices.Clear();
                                this.SelectedIndices.Add(mSavedIndex); // set the selected item
                                // set the focus so double-clicking work
                                System.Windows.Forms.ListViewItem lvi = this.Items[mSavedIndex];
                                if (lvi != null)
                                {
                                    lvi.Focused = true;
                                    this.EnsureVisibleIndex = lvi.Index;
                                }
                                indexChanged = false;
                            }
                        }
                        if (indexChanged)
                        {
                            OnSelectedIndexChanged(EventArgs.Empty);
                        }
                        mSavedIndex = -1; // reset saved index
                    }
                    else if (this.SelectedIndices.Count == 1)
                    {
                        this.EnsureVisibleIndex = this.SelectedIndices[0];
                    }
                }
                mSavedSelection = null; // reset saved selection

                if (this.RenameSelection) // rename whatever is selected
                {
                    this.RenameSelection = false; // reset rename flag
                    // rename selected item
                    if (this.SelectedItems.Count == 1)
                    {
                        RenameItem(this.SelectedItems[0]);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                this.EndUpdate();
            }

            return retVal;
        }

        #endregion

        #region Invalidation

        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            base.OnInvalidated(e);
        }

        /// <summary>
        /// Event used for when Views want to fire ItemsChanged
        /// only once even if we call OnItemsChanged multiple times
        /// eg. in setlist when we call begin update/ endupdate
        /// </summary>
        internal event EventHandler<EventArgs> ItemsChangeDeferred;

        /// <summary>
        /// Property that manages the flag
        /// for actually firining the ItemsChanged only once
        /// Also sets the post process event.
        /// </summary>
        protected bool CallItemsChanged
        {
            get
            {
                return mCallItemsChanged;
            }
            set
            {
                mCallItemsChanged = value;
                if (value == true)
                {
                    SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Occurs when the selection of an item changes.
        /// </summary>
        public event EventHandler<EventArgs> SelectionChanged;

        /// <summary>
        /// Property that manages the flag
        /// that actually fires the CallSelectionChaned only once.
        /// Also sets the post process event.
        /// </summary>
        protected bool CallSelectionChanged
        {
            get
            {
                return mCallSelectionChanged;
            }
            set
            {
                mCallSelectionChanged = value;
                if (value == true)
                {
                    SetPostProcessEvent();
                }
            }
        }

        protected override void OnItemSelectionChanged(ListViewItemSelectionChangedEventArgs e)
        {
            if (!beforeEditFired.HasValue || beforeEditFired.Value)
            {
                firstClick = false;

                if (beforeEditFired.HasValue)
                {
                    beforeEditFired = null;
                }
            }

            if (selectedItemList != null)
            {
                foreach (ListViewItem item in selectedItemList)
                {
                    if (item != e.Item)
                    {
                        beforeEditFired = null;
                        firstClick = false;
                        selectedItemList = null;
                    }
                }
            }
            base.OnItemSelectionChanged(e);

            CallSelectionChanged = true;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (!mSyncing || !this.SyncCheckedandSelected)
            {
                // Send LVN_ITEMCHANGED for managed clients.
                base.OnSelectedIndexChanged(e);
            }

            if (this.SyncCheckedandSelected && !mSyncing && previousCollection != null)
            {
                try
                {
                    this.BeginUpdate();
                    mSyncing = true;

                    if(previousCollection.Length == this.SelectedIndices.Count)
                    {
                        // Same count: no single item to check or uncheck. Falling through keeps
                        // mSyncing cleared and previousCollection updated below.
                    }
                    else if (previousCollection.Length + 1 == this.SelectedIndices.Count)
                    {
                        foreach (int index in this.SelectedIndices)
                        {
                            if (Array.IndexOf(previousCollection, index) < 0)
                            {
                                this.Items[index].Checked = true;
                                break;
                            }
                        }
                    }
                    else if (previousCollection.Length == this.SelectedIndices.Count + 1)
                    {
                        foreach (int index in previousCollection)
                        {
                            if (!this.SelectedIndices.Contains(index))
                            {
                                this.Items[index].Checked = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        if(!itemChecked)
                        {
                            SyncSelectedItemsToCheckedItemsOnAllItems();
                        }
                        base.OnSelectedIndexChanged(e);
                    }

                }
                finally
                {
                    this.EndUpdate();
                }
            }
            if (this.SyncCheckedandSelected)
            {
                mSyncing = false;

                // SelcectAll checkbox
                if (this.CheckedIndices.Count != this.Items.Count)
                {
                    SelectAllColumnState = false;
                }

                else
                {
                    SelectAllColumnState = true;
                }

                // select all Column Header Checkbox

                previousCollection = Array.CreateInstance(typeof(int), this.SelectedIndices.Count);
                this.SelectedIndices.CopyTo(previousCollection, 0);

                SetSelectAllColumnState();
            }
        }
        #endregion
        protected void RefreshCollection()
        {
            // for restoring the selection purposes
            SaveSelection();

            try
            {
                this.BeginUpdate();

                SaveSortState();

                ClearTheFilterRows();

                if (this.AFTransferSearch == null && this.AFEventFrameSearch == null && this.AFSearchBase == null)
                {
                    // handle the case where listview becomes out of sync with data.
                    OSIsoft.AF.Analysis.AFCase c = AFContext as OSIsoft.AF.Analysis.AFCase;

                    if (c != null && mCollection is AFCollectionList<OSIsoft.AF.Analysis.AFAdjustment>)
                    {
                        mCollection = c.GetAdjustments();
                    }
                    // when doing a refresh on our PI system and PI server list, the list we have was stale so we use the logic from PICommonPicker
                    else if (PIServerAndSystemCollection) 
                    {
                        mCollection = PICommonPicker.GetCommonList(mCollection as IAFList, AFHelper.PIServers, AFHelper.PISystems);
                    }

                    if (mCollection is AFSecurityIdentities)
                    {
                        OSIsoft.AF.PISystem system = mAFContext as OSIsoft.AF.PISystem;
                        if (system != null)
                        {
                            mCollection = system.SecurityIdentities;
                        }
                    }

                    if (mCollection != null)
                    {
                        SetAFCollection(mCollection, mAFContext, mAFPath, mAFFilter);
                    }
                }
                else if (this.AFTransferSearch != null)
                {
                    SetAFTransferSearch(this.AFTransferSearch, mAFContext, mAFPath, mAFFilter);
                }
                else if (this.AFEventFrameSearch != null)
                {
                    SetAFEventFrameSearch(this.AFEventFrameSearch, mAFContext, mAFPath, mAFFilter);
                }
                else if (this.AFSearchBase != null)
                {
                    SetAFSearchBase(this.AFSearchBase, mAFContext, mAFPath, mAFFilter);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (this.AFListPage != null)
                {
                    this.AFListPage.RefreshCalledOnListView();
                }
                if (!RestoreSelection())
                {
                    if (this.SelectedIndices != null && this.SelectedIndices.Count == 1)
                    {
                        // set the selected item
                        System.Windows.Forms.ListViewItem item = this.Items[this.SelectedIndices[0]];
                        if (item != null)
                        {
                            item.Focused = true; // so double-click opens
                            SelectListViewItem(item);
                        }
                    }
                    OnSelectedIndexChanged(EventArgs.Empty);
                }

                RestoreFilterCheckState();
                if (this.AllowSorting && this.Items.Count > 0)
                {
                    try
                    {
                        RestoreSortState();
                        SwapTheSortOrder();
                        SortTheList();
                    }
                    finally
                    {
                        SwapTheSortOrder();
                    }
                }
                this.EndUpdate();
            }
        }

        private void SwapTheSortOrder()
        {
            if (mListIsSorted)
            {
                return;
            }

            ListViewColumnSorter sorter = this.ListViewItemSorter as ListViewColumnSorter;

            if (sorter != null)
            {
                if (sorter.Order == SortOrder.Descending)
                {
                    sorter.Order = SortOrder.Ascending;
                }
                else if (sorter.Order == SortOrder.Ascending)
                {
                    sorter.Order = SortOrder.Descending;
                }
            }
        }

        protected void SetAFCollection()
        {
            try
            {
                mFilteredListRows = null;

                this.SuspendLayout();
                this.BeginUpdate();

                AFCollection collection = mCollection as AFCollection;

                if (collection != null)
                {
                    mCollectionIdentity = collection.Identity;

                    switch (mCollectionIdentity)
                    {
                        #region AFAdjustments

                        case AFIdentity.Adjustments:
                            DisplayAFAdjustments(collection as OSIsoft.AF.Analysis.AFAdjustments);
                            break;

                        #endregion

                        #region AFAnalyses

                        case AFIdentity.Analyses:
                            DisplayAFAnalyses(collection as OSIsoft.AF.Analysis.AFAnalyses);
                            break;

                        #endregion

                         #region AFAttributes

                        case AFIdentity.AttributeList:
                            DisplayAFAttributes(collection as OSIsoft.AF.Asset.AFAttributeList);
                            break;

                        #endregion

                        #region AFAttributes

                        case AFIdentity.Attributes:
                            DisplayAFAttributes(collection as OSIsoft.AF.Asset.AFAttributes);
                            break;

                        #endregion

                        #region AFAttributeTemplates

                        case AFIdentity.AttributeTemplates:
                            DisplayAFAttributeTemplates(collection as OSIsoft.AF.Asset.AFAttributeTemplates);
                            break;

                        #endregion

                        #region AFBaseElements

                        case AFIdentity.BaseElements:
                            DisplayAFBaseElements(collection as OSIsoft.AF.Asset.AFBaseElements);
                            break;

                        #endregion

                        #region AFCategories

                        case AFIdentity.CategoriesAnalysis:
                        case AFIdentity.CategoriesAttribute:
                        case AFIdentity.CategoriesElement:
                        case AFIdentity.CategoriesReferenceType:
                        case AFIdentity.CategoriesTable:
                            DisplayAFCategories(collection as AFCategories);
                            break;

                        case AFIdentity.NotificationRules:
                            if (collection.PISystem.Supports(PISystemFeatures.NotificationRules))
                            {
                                DisplayAFCategories(collection as AFCategories);
                            }
                            break;

                        #endregion

                        #region AFCollectiveMembers

                        case AFIdentity.CollectiveMembers:
                            DisplayAFCollectiveMembers(collection as OSIsoft.AF.Collective.AFCollectiveMembers);
                            break;

                        #endregion

                        #region PICollectiveMembers

                        case AFIdentity.PICollectiveMembers:
                            DisplayPICollectiveMembers(collection as OSIsoft.AF.PI.PICollectiveMembers);
                            break;
                        #endregion

                        #region AFConnections

                        case AFIdentity.Connections:
                            DisplayAFConnections(collection as OSIsoft.AF.Modeling.AFConnections);
                            break;

                        #endregion

                        #region AFDatabases

                        case AFIdentity.Databases:
                            DisplayAFDatabases(collection as AFDatabases);
                            break;

                        #endregion

                        #region AFElements

                        case AFIdentity.Elements:
                            DisplayElements(collection as OSIsoft.AF.Asset.AFElements);
                            break;

                        #endregion

                        #region AFElementTemplates

                        case AFIdentity.ElementTemplates:
                            DisplayAFElementTemplates(collection as OSIsoft.AF.Asset.AFElementTemplates);
                            break;

                        #endregion

                        #region AFEnumerationSets

                        case AFIdentity.EnumerationSets:
                            DisplayAFEnumerationSets(collection as OSIsoft.AF.Asset.AFEnumerationSets);
                            break;

                        #endregion

                        #region AFLayers

                        case AFIdentity.Layers:
                            DisplayAFLayers(collection as OSIsoft.AF.Modeling.AFLayers);
                            break;

                        #endregion

                        #region AFLibraries

                        case AFIdentity.Libraries:
                            DisplayAFLibraries(collection as AFLibraries);
                            break;

                        #endregion

                        #region AFNotificationContactTemplates

                        case AFIdentity.NotificationContactTemplates:
                            DisplayAFNotificationContactTemplates(collection as OSIsoft.AF.Notification.AFNotificationContactTemplates);
                            break;

                        #endregion

                        #region AFPlugIns

                        case AFIdentity.PlugInsDataReference:
                        case AFIdentity.PlugInsDeliveryChannel:
                        case AFIdentity.PlugInsAnalysisRule:
                        case AFIdentity.PlugInsTimeRule:
                            DisplayAFPlugIns(collection as AFPlugIns);
                            break;

                        #endregion

                        #region AFPorts

                        case AFIdentity.Ports:
                            DisplayAFPorts(collection as OSIsoft.AF.Modeling.AFPorts);
                            break;
                        #endregion

                        #region AFReferenceTypes
                        case AFIdentity.ReferenceTypes:
                            DisplayAFReferenceTypes(collection as OSIsoft.AF.Asset.AFReferenceTypes);
                            break;
                        #endregion

                        #region AFSecurityIdentities

                        case AFIdentity.SecurityIdentities:
                            DisplayAFSecurityIdentities(collection as AFSecurityIdentities);
                            break;

                        #endregion

                        #region AFSecurityMappings

                        case AFIdentity.SecurityMappings:
                            DisplayAFSecurityMappings(collection as AFSecurityMappings);
                            break;

                        #endregion

                        #region AFTables

                        case AFIdentity.Tables:
                            DisplayAFTables(collection as OSIsoft.AF.Asset.AFTables);
                            break;
                        #endregion

                        #region AFTableConnections

                        case AFIdentity.TableConnections:
                            DisplayAFTableConnections(collection as OSIsoft.AF.Asset.AFTableConnections);
                            break;
                        #endregion

                        #region UOMClasses

                        case AFIdentity.UOMClasses:
                            DisplayUOMClasses(collection as OSIsoft.AF.UnitsOfMeasure.UOMClasses);
                            break;
                        #endregion

                        #region UOMs

                        case AFIdentity.UOMs:
                            DisplayUOMs(collection as OSIsoft.AF.UnitsOfMeasure.UOMs);
                            break;
                        #endregion
                        #region UOMGroups

                        case AFIdentity.UOMGroups:
                            DisplayUOMGroups(collection as OSIsoft.AF.UnitsOfMeasure.UOMGroups);
                            break;
                        #endregion

                        #region Unknown

                        default:
                            break;
                        #endregion

                    }
                }
                else if (mCollection is AFBaseSearches)
                {
                    DisplayAFBaseSearches(mCollection as AFBaseSearches);
                }
            }
            finally
            {
                this.EndUpdate();
                this.ResumeLayout();
            }
        }

        private void UpdateColumnVisibility()
        {
            //AF-named column chooser
            if (this.ShowColumnVisibilityDropDown == false)
            {
                return;
            }
            if (this.contextMenuStripShowColumnVisibility == null)
            {
                return;
            }

            try
            {
                if (this.Columns == null ||
                    this.Columns.Count <= 0)
                {
                    return;
                }
                if (mSearchColumns == null)
                {
                    mSearchColumns = new Dictionary<AFIdentity, SearchColumnList>();
                }

                SearchColumnList columnList = GetSearchColumnList();
                columnList = SearchColumnList.RestoreSearchColumns(this.GetSearchColumnKey(), columnList);

                foreach (System.Windows.Forms.ColumnHeader column in this.Columns)
                {
                    if (column != null)
                    {
                        string columnText = AFGridViewBase.AddTheAmpersand(column.Text);
                        ToolStripMenuItem menuItem = this.contextMenuStripShowColumnVisibility.Items.Add(column.Text) as ToolStripMenuItem;
                        if (menuItem != null)
                        {
                            string text = column.Name;
                            menuItem.Tag = text; // Name property will "stick", text property won't
                            menuItem.Checked = true;
                            SearchColumn searchColumn = columnList.Find(text);
                            if (searchColumn != null)
                            {
                                if (!searchColumn.Checked)
                                {
                                    menuItem.Checked = false;
                                    HideColumn(text);
                                }
                            }
                            else
                            {
                                searchColumn = new SearchColumn(text, true, false);
                                columnList.Add(searchColumn);
                            }
                        }
                    }
                }
                mSearchColumns[mCollectionIdentity] = columnList;
            }
            catch (Exception) { }
        }

        private string GetSearchColumnKey()
        {
            return string.Format(kVisibilityColumnsFormat, mCollectionIdentity);
        }

        protected void SetList()
        {
            try
            {
                this.SuspendLayout();
                this.BeginUpdate();

                // Capture the identity of the collection we are going to display.
                mCollectionIdentity = AFIdentity.Unknown;

                if (mCollection != null)
                {
                    // Never use the identity of a AFCollectionList it could be a list of anything.
                    if (!(mCollection is AFCollectionList<AFObject>))
                    {
                        mCollectionIdentity = AFHelper.GetPluralIdentity(AFHelper.GetListIdentity(mCollection));

                        if (mCollectionIdentity == AFIdentity.Unknown)
                        {
                            if (mCollection is AFBaseSearches)
                            {
                                mCollectionIdentity = ((AFBaseSearches)mCollection).Identity;
                            }
                        }
                        AFIdentity addColumnsIdentity = AFIdentity.Unknown;

                        switch (mCollectionIdentity)
                        {
                            #region PISystems


                            case AFIdentity.Systems:
                                AddPISystemColumns();
                                addColumnsIdentity = AFIdentity.System;
                                break;
                            #endregion

                            #region PIPoints
                            case AFIdentity.PIPointCollection:
                            case AFIdentity.Tags:
                            if (this.PIPointCollection == false)
                            {

                                AddPIPointColumns();
                            }

                            else
                            {

                                AddAFPIPointColumns();
                                addColumnsIdentity = AFIdentity.PIPoint;
                            }
                                addColumnsIdentity = AFIdentity.PIPoint;
                                break;
                            #endregion

                            #region AFAdjustments
                            case AFIdentity.Adjustments:

                                AddAdjustmentColumns();
                                addColumnsIdentity = AFIdentity.Adjustment;
                                break;
                            #endregion

                            #region AFAnalyses
                            case AFIdentity.Analyses:

                                AddAnalysisColumns();
                                addColumnsIdentity = AFIdentity.Analysis;
                                break;
                            #endregion

                            #region AFAnalysisTemplates
                            case AFIdentity.AnalysisTemplates:
                                AddAnalysisTemplateColumns();
                                addColumnsIdentity = AFIdentity.AnalysisTemplate;
                                break;
                            #endregion

                            #region AFAssignedRoles
                            case AFIdentity.AssignedRoles:
                                addColumnsIdentity = AFIdentity.Role;
                                break;
                            #endregion

                            #region AFBaseElements
                            case AFIdentity.BaseElements:

                                AddBaseElementColumns();
                                addColumnsIdentity = AFIdentity.ElementBase;
                                break;
                            #endregion

                            #region Base AFSearches
                            case AFIdentity.TransferSearches:
                            case AFIdentity.EventFrameSearches:
                            case AFIdentity.ElementSearches:
                            case AFIdentity.PIPointSearches:
                                if (mCollection is AFBaseSearches)
                                {
                                    addColumnsIdentity = AFIdentity.SearchBase;
                                    AddAFSearchBaseColumns();

                                }
                                break;
                            #endregion

                            #region AM - AFElements

                            case AFIdentity.Elements:
                            case AFIdentity.AFSearchElements:
                                AddElementColumns();
                                addColumnsIdentity = AFIdentity.Element;
                                if (this.ShowPath)
                                {
                                    AFNamedCollection<OSIsoft.AF.Asset.AFElement> afelements = mCollection as AFNamedCollection<OSIsoft.AF.Asset.AFElement>;
                                    if (afelements != null)
                                    {
                                        OSIsoft.AF.Asset.AFElement.LoadParents(afelements, kLinksTimeInterval, false);
                                    }
                                }
                                break;
                            #endregion

                            #region AFPIAttributes
                            case AFIdentity.AttributeList:
                            case AFIdentity.Attributes:
                            case AFIdentity.AttributeSearchResults:
                                AddPIPointColumns();
                                addColumnsIdentity = AFIdentity.PIPoint;
                                break;
                            #endregion

                            #region AFAttributes
                            case AFIdentity.Parameters:

                                AddAttributeColumns();
                                addColumnsIdentity = AFIdentity.Attribute;
                                break;
                            #endregion

                            #region AFAttributeTemplates
                            case AFIdentity.AttributeTemplates:

                                AddAttributeTemplateColumns();
                                addColumnsIdentity = AFIdentity.AttributeTemplate;
                                break;
                            #endregion

                            #region AFCases
                            case AFIdentity.Cases:

                                AddCaseColumns();
                                addColumnsIdentity = AFIdentity.Case;
                                break;
                            #endregion
                            #region AFCategories
                            case AFIdentity.Categories:

                                AddCategoriesColumns();
                                break;
                            #endregion

                            #region AFCategories-AFDataMethods
                            case AFIdentity.CategoriesAnalysis:

                                 addColumnsIdentity = AFIdentity.AFDataMethod;
                                 AddCategoryColumns();
                                 break;
                            #endregion

                            #region AFCategories-AFDataReferences
                            case AFIdentity.CategoriesAttribute:

                                addColumnsIdentity = AFIdentity.DataReference;
                                AddCategoryColumns();
                                break;
                            #endregion

                            #region AFCategories-AFStateSets

                            case AFIdentity.CategoriesElement:

                                addColumnsIdentity = AFIdentity.AFStateSet;
                                AddCategoryColumns();
                                break;
                            #endregion

                            #region AFCategories-AFStateTransitions

                            case AFIdentity.CategoriesReferenceType:

                                addColumnsIdentity = AFIdentity.AFStateTransition;
                                AddCategoryColumns();
                                break;
                            #endregion

                            #region AFCategories-AFTemplates

                            case AFIdentity.CategoriesTable:

                                addColumnsIdentity = AFIdentity.AttributeTemplate;
                                AddCategoryColumns();
                                break;
                            #endregion

                            #region AFCategories-AFTransfers
                            case AFIdentity.AFTransfers:

                                AddCategoriesColumns();
                                addColumnsIdentity = AFIdentity.AFTransfers;
                                break;
                            #endregion

                            #region AFConnections
                            case AFIdentity.Connections:

                                AddConnectionColumns();
                                addColumnsIdentity = AFIdentity.Connection;
                                break;
                            #endregion

                            #region AFContacts
                            case AFIdentity.Contacts:
                                AddContactColumns();
                                addColumnsIdentity = AFIdentity.NotificationContact;
                                break;
                            #endregion

                            #region AFDatabases

                            case AFIdentity.Databases:

                                AddDatabaseColumns();
                                addColumnsIdentity = AFIdentity.Database;
                                break;
                            #endregion

                            #region AFElementTemplates

                            case AFIdentity.ElementTemplates:

                                AddElementTemplateColumns();
                                addColumnsIdentity = AFIdentity.ElementTemplate;
                                break;
                            #endregion

                            #region AFEnumerationSets

                            case AFIdentity.EnumerationSets:

                                AddEnumerationSetColumns();
                                addColumnsIdentity = AFIdentity.EnumerationSet;
                                break;
                            #endregion

                            #region AFLayers

                            case AFIdentity.Layers:

                                AddLayerColumns();
                                addColumnsIdentity = AFIdentity.Layer;
                                break;
                            #endregion

                            #region AFLibraries

                            case AFIdentity.Libraries:

                                AddLibraryColumns();
                                addColumnsIdentity = AFIdentity.Library;
                                break;
                            #endregion

                            #region AFNotifications
                            case AFIdentity.Notifications:

                                AddNotificationColumns();
                                addColumnsIdentity = AFIdentity.Notification;
                                break;
                            #endregion

                            #region AF PI Identities
                            case AFIdentity.PIIdentity:
                            case AFIdentity.PIIdentities:
                                AddPIIdentityColumns();
                                addColumnsIdentity = AFIdentity.PIIdentity;
                                break;
                            #endregion

                            #region AF PI Identity Mappings
                            case AFIdentity.PIIdentityMapping:
                            case AFIdentity.PIIdentityMappings:
                                AddPIIdentityMappingColumns();
                                addColumnsIdentity = AFIdentity.PIIdentityMapping;
                                break;
                            #endregion

                            #region AFPlugIns-AFDataReferencePlugIns
                            case AFIdentity.PlugInsDataReference:

                                AddPlugInColumns();
                                addColumnsIdentity = AFIdentity.PlugInDataReference;
                                break;
                            #endregion

                            #region AFPlugIns-AFNotificationContactPlugIns
                            case AFIdentity.PlugInsDeliveryChannel:

                                AddPlugInColumns();
                                addColumnsIdentity = AFIdentity.NotificationContactTemplatePlugIn;
                                break;
                            #endregion

                            #region AFPlugIns-AFNotificationDeliveryPlugIns
                            case AFIdentity.PlugInsAnalysisRule:

                                AddPlugInColumns();
                                addColumnsIdentity = AFIdentity.NotificationRuleSubscriberPlugIn;
                                break;
                            #endregion

                            #region AFPlugIns-AFTableLookupPlugIns

                            case AFIdentity.PlugInsTimeRule:

                                AddPlugInColumns();
                                addColumnsIdentity = AFIdentity.TableLookupPlugIn;
                                break;
                            #endregion

                            #region AFPorts

                            case AFIdentity.Ports:

                                AddPortColumns();
                                addColumnsIdentity = AFIdentity.Port;
                                break;
                            #endregion

                            #region AFReferenceTypes
                            case AFIdentity.ReferenceTypes:
                                AddReferenceTypeColumns();
                                addColumnsIdentity = AFIdentity.ReferenceType;
                                break;
                            #endregion

                            #region AFReferencingChildren
                            case AFIdentity.AFReferencingChildren:

                                addColumnsIdentity = AFIdentity.ReferencingChild;
                                break;
                            #endregion

                            #region AFSecurityIdentities

                            case AFIdentity.SecurityIdentities:

                                AddSecurityIdentityColumns();
                                addColumnsIdentity = AFIdentity.SecurityIdentity;
                                break;
                            #endregion

                            #region AFSecurityMappings
                            case AFIdentity.SecurityMappings:

                                AddSecurityMappingColumns();
                                addColumnsIdentity = AFIdentity.IdentityMapping;
                                break;
                            #endregion

                            #region AFTables
                            case AFIdentity.Tables:

                                AddTableColumns();
                                addColumnsIdentity = AFIdentity.Table;
                                break;

                            #endregion

                            #region AFTableConnections
                            case AFIdentity.TableConnections:
                                addColumnsIdentity = AFIdentity.TableConnection;
                                break;
                            #endregion

                            #region AFEventFrames
                            case AFIdentity.EventFrames:
                            case AFIdentity.EventFrameSearchResults:
                                AddEventFrameColumns();
                                addColumnsIdentity = AFIdentity.EventFrame;
                                break;
                            #endregion

                            #region AFTransfers
                            case AFIdentity.Transfers:
                            case AFIdentity.TransferSearchResults:
                                AddTransferColumns();
                                addColumnsIdentity = AFIdentity.Transfer;
                                break;
                            #endregion

                            #region UOMs

                            case AFIdentity.UOMs:
                                AddUOMColumns();
                                addColumnsIdentity = AFIdentity.UOM;
                                break;
                            #endregion

                            #region UOMClassCategories

                            case AFIdentity.UOMClassCategories:
                                addColumnsIdentity = AFIdentity.UOMClassCategory;
                                break;
                            #endregion

                            #region UOMClasses
                            case AFIdentity.UOMClasses:
                                AddUOMClassColumns();
                                addColumnsIdentity = AFIdentity.UOMClass;
                                break;
                            #endregion

                            #region UOMGroups

                            case AFIdentity.UOMGroups:
                                AddUOMGroupColumns();
                                addColumnsIdentity = AFIdentity.UOMGroup;
                                break;
                            #endregion

                            #region unknown

                            case AFIdentity.Unknown:

                                if (mCollection is AFPlugInsCollection)
                                {

                                    AddPlugInColumns();
                                    this.ShowGroups = true;
                                }
                                else if (mCollection is AFNamedCollectionList<AFContact>)
                                {
                                    AddContactColumns();
                                    addColumnsIdentity = AFIdentity.NotificationContact;
                                }
                                else if (mCollection is AFNamedCollectionList<OSIsoft.AF.Analysis.AFAnalysis>)
                                {
                                    AddAnalysisColumns();
                                    addColumnsIdentity = AFIdentity.Analysis;
                                }
                                else if (mCollection is AFNamedCollectionList<OSIsoft.AF.Notification.AFNotification>)
                                {
                                    AddNotificationColumns();
                                    addColumnsIdentity = AFIdentity.Notification;
                                }

                                else
                                {
                                    AddUnknownColumns();
                                }
                                break;
                            #endregion

                        }

                        // adding the items in the list
                        switch (addColumnsIdentity)
                        {
                            #region unknown
                            // NOTE:  this is a special case for plural collections of unknown types
                            // for AFPlugInCollection we need the AFObjects

                            case AFIdentity.Unknown:
                                for (int j = 0; j < mCollection.Count; j++)
                                {
                                    object o = mCollection[j];
                                    if (this.AFValid(o))
                                    {
                                        AddItem(o);
                                    }
                                }
                                break;
                            #endregion

                            #region default
                            // all others
                            default:
                                for (int j = 0; j < mCollection.Count; j++)
                                {
                                    object o = mCollection[j];
                                    if (this.AFValid(o))
                                    {
                                        AddItem(o, addColumnsIdentity);
                                    }
                                }
                                break;
                            #endregion
                        }
                    }
                    else
                    {
                        if (PIServerAndSystemCollection)
                        {
                            AddPICommonColumns();

                            foreach (object o in mCollection)
                            {
                                AddPICommon(o);
                            }
                        }
                        else // default will be AFObject's
                        {
                            AddAFObjectColumns();
                            for (int j = 0; j < mCollection.Count; j++)
                            {
                                AFObject o = mCollection[j] as AFObject;
                                if (this.AFValid(o))
                                {
                                    AddAFObject(o);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                this.EndUpdate();
                this.ResumeLayout();
            }

        }

        private object FindObjectByIDAndRemove(IList list, Guid guid, bool quitAfterFirstFind)
        {
            if (list == null || list.Count <= 0)
            {
                return null;
            }

            object found = null;

            for (int index = list.Count - 1; index >= 0; index--)
            {
                object o = list[index];
                if (o != null && object.Equals(AFHelper.GetID(o), guid))
                {
                    if (found == null)
                    {
                        found = o;
                    }
                    list.RemoveAt(index);
                    if (quitAfterFirstFind)
                    {
                        break;
                    }
                }
            }
            return found;
        }

        private object FindObjectByID(IList list, Guid guid)
        {
            if (list == null || list.Count <= 0)
            {
                return null;
            }

            foreach (object o in list)
            {
                if (object.Equals(AFHelper.GetID(o), guid))
                {
                    return o;
                }
            }
            return null;
        }

        protected bool IsPIServerAndPISystemCollection(object afcontext)
        {
            return afcontext is AFIdentity && ((AFIdentity)afcontext == AFIdentity.PIServerAndPISystem);
        }

        protected virtual void ReadOnlyUpdated()
        {
            this.LabelEdit = !this.ReadOnly && !IsSecurityReadOnly;
        }

        protected void UpdateSorter()
        {
            UpdateSorter(false);
        }

        private void UpdateSorter(bool transitioningToAllow)
        {
            ListViewColumnSorter sorter = this.ListViewItemSorter as ListViewColumnSorter;
            if (sorter != null)
            {
                sorter.SortColumn = this.DefaultSortColumn;
                if (this.AllowSorting)
                {
                    if (!transitioningToAllow)
                    {
                        sorter.Order = SortOrder.Ascending;
                    }
                    else
                    {
                        sorter.Order = SortOrder.Descending;
                    }
                    sorter.DisallowSorting = false;
                }
                else
                {
                    sorter.Order = SortOrder.None;
                    sorter.DisallowSorting = true;
                }
                sorter.UseNumericSort = this.NumericSortColumns.Contains(this.DefaultSortColumn);
                sorter.UseTagSort = this.TagSortColumns.Contains(this.DefaultSortColumn);
                sorter.UseAlphaNumericSort = this.AlphaNumericSortColumns.Contains(this.DefaultSortColumn);
            }
        }

        protected System.Windows.Forms.ListViewItem AddToItemsCollection(string text)
        {
            // Handle the null string case, do not want to throw exception
            if (text == null)
            {
                text = string.Empty;
            }

            System.Windows.Forms.ListViewItem lvi = new System.Windows.Forms.ListViewItem(text);
            if (lvi != null)
            {
                if (mItems == null)
                {
                    mItems = new List<System.Windows.Forms.ListViewItem>();
                }
                mItems.Add(lvi);

                SetPostProcessEvent();
            }
            return lvi;
        }
    }
}
