/*
 * Builds and enables the context menus of a grid that can show analysis rules, time rules or lists
 * of elements and event frames, and manages the extra attribute-value columns such lists can
 * carry. The analysis-rule and time-rule paths share one set of menu items. Each path sets their
 * text, visibility and enabled state when the menu opens, and only after pending edits commit.
 * Attribute column lists are looked up in a fixed order: the search base, then
 * PassedAttributeColumnList, then mGridElementAttributesMap, which caches one list per list
 * identity. Saving uses the same order, falling back to user settings keyed by that identity.
 * Show-attributes and show-full-path choices are stored the same way, so each kind of list keeps
 * its own setting.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Text;
using System.Globalization;
using System.Collections.Generic;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Search;
using OSIsoft.AF.EventFrame;

using OSIsoft.AF.UI;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.UI.PropertyPage;
using System.Linq;
using System.Windows.Automation.Provider;


namespace OSIsoft.AF.UI
{

    /// <summary>
    /// AFGridViewBase
    /// </summary>
    public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent, 
        IRawElementProviderFragmentRoot, IRawElementProviderFragment, IRawElementProviderSimple, 
        ISelectionProvider, ITableProvider, IGridProvider 
    {
        #region Cut Copy Paste

        #region AnalysisRules

        /// <summary>
        /// EnableAnalysisRuleMenuItems
        /// </summary>
        protected void EnableAnalysisRuleMenuItems()
        {
            // Any exception is only reported through Debug.Fail, which runs in debug builds alone,
            // so in release builds the menu is left in whatever partly updated state it reached.
            try
            {
                // This local shadows the control's ReadOnly property and comes from
                // AnalysisReadOnly. It gates only Settings and Paste; Add and Delete depend on
                // InsertEnabled and DeleteEnabled instead.
                bool ReadOnly = this.AnalysisReadOnly;

                AFGridViewRows highlightedRows = AllHighlightedRows();

                // True only for exactly one highlighted row. Zero rows, two rows or a null result
                // all disable Settings, Add and Add Child.
                bool highlightedRow = highlightedRows != null && highlightedRows.Count == 1;

                toolStripMenuItemSettings.Enabled = !ReadOnly && highlightedRow;

                // When IncludesTopPlugIn reports that the selection holds the top plug-in, both
                // adding a sibling and deleting are disabled.
                bool containsTopPlugIn = IncludesTopPlugIn(highlightedRows);

                toolStripMenuItemAddPlugIn.Enabled = highlightedRow && this.InsertEnabled && !containsTopPlugIn;

                // Add Child needs one row, insert permission and a row tag that is an
                // AFAnalysisRule whose plug-in accepts children. If the tag is some other object,
                // the item keeps the Enabled value it already had.
                if (highlightedRow && this.InsertEnabled)
                {
                    AFAnalysisRule analysisRule = highlightedRows[0].Tag as AFAnalysisRule;

                    if (analysisRule != null)
                    {
                        if (AFAnalysisRule.SupportsChildAnalysisRule(analysisRule.PlugIn))
                            toolStripMenuItemAddChildPlugIn.Enabled = true;
                        else
                            toolStripMenuItemAddChildPlugIn.Enabled = false;
                    }
                }
                else
                {
                    toolStripMenuItemAddChildPlugIn.Enabled = false;
                }

                toolStripMenuItemDeletePlugIn.Enabled = this.DeleteEnabled && !containsTopPlugIn;
                // The move items and the separator are hidden by the time-rule path, so this path
                // must show them again each time because the items are shared.
                toolStripMenuItemMoveAnalysisRuleDown.Visible = true;
                toolStripMenuItemMoveAnalysisRuleUp.Visible = true;
                toolStripMenuItemMoveAnalysisRuleDown.Enabled = this.MoveAnalysisRuleDownAllowed;
                toolStripMenuItemMoveAnalysisRuleUp.Enabled = this.MoveAnalysisRuleUpAllowed;

                // The texts are reset on every opening because EnableTimeRuleMenuItems writes
                // time-rule wording into the same items.
                toolStripMenuItemAddPlugIn.Text = Resources.MENU_AddAnalysisRule;
                toolStripMenuItemAddChildPlugIn.Text = Resources.MENU_AddAnalysisRuleChild;
                toolStripMenuItemCopy.Text = Resources.MENU_Copy;

                // Copy works on any number of highlighted rows, unlike the add and settings items,
                // which need exactly one.
                toolStripMenuItemCopy.Enabled = highlightedRows != null && highlightedRows.Count > 0;

                toolStripMenuItemPaste.Text = Resources.MENU_Paste;

                bool validDropTargets = false;
                // The checks short-circuit left to right. ValidDropTarget is only asked when the
                // grid is writable, an AF object is on the clipboard and the list is valid and
                // non-empty.
                if (!ReadOnly && ClipboardHelper.IsAFObjectOnClipboard && AFValid(this.AFList) && this.AFList.Count > 0)
                    validDropTargets = ClipboardHelper.ValidDropTarget(AFIdentity.AnalysisRule);

                // Paste also requires Add Child to be enabled, so it has to run after Add Child's
                // state is set. A paste therefore needs one selected rule whose plug-in accepts
                // children.
                toolStripMenuItemPaste.Enabled = validDropTargets && toolStripMenuItemAddChildPlugIn.Enabled;

                this.toolStripSeparatorMove.Visible = true;
            }
            catch (Exception e)
            {
                Debug.Fail(e.ToString());
            }
        }
        /// <summary>
        /// Shows and enables the attribute-value column drop-down together, so it is never visible
        /// but disabled, or hidden but enabled.
        /// </summary>
        internal void EnableColumnFilterGear(bool value)
        {
            this.afDropDownAttributeValueColumns.Visible = value;
            this.afDropDownAttributeValueColumns.Enabled = value;
        }

        /// <summary>
        /// EnableTimeRuleMenuItems
        /// </summary>
        protected void EnableTimeRuleMenuItems()
        {
            // Same structure as EnableAnalysisRuleMenuItems, with the same Debug.Fail-only error
            // reporting.
            try
            {
                bool ReadOnly = this.AnalysisReadOnly;

                AFGridViewRows highlightedRows = AllHighlightedRows();
                bool highlightedRow = highlightedRows != null && highlightedRows.Count == 1;

                // Unlike the analysis-rule path, Settings here ignores the read-only flag and
                // needs only a single highlighted row.
                toolStripMenuItemSettings.Enabled = highlightedRow;
                bool containsTopPlugIn = IncludesTopPlugIn(highlightedRows);

                toolStripMenuItemAddPlugIn.Enabled = highlightedRow && this.InsertEnabled && !containsTopPlugIn;
                // Time rules never offer Add Child. Because Paste below is ANDed with this item's
                // state, Paste is always disabled in this mode.
                toolStripMenuItemAddChildPlugIn.Enabled = false;

                toolStripMenuItemDeletePlugIn.Enabled = this.DeleteEnabled && !containsTopPlugIn;
                // Moving is not offered for time rules, so the move items are both hidden and
                // disabled, and the move separator is hidden below.
                toolStripMenuItemMoveAnalysisRuleDown.Visible = false;
                toolStripMenuItemMoveAnalysisRuleUp.Visible = false;
                toolStripMenuItemMoveAnalysisRuleDown.Enabled = false;
                toolStripMenuItemMoveAnalysisRuleUp.Enabled = false;

                // Switches the shared items to time-rule wording; the analysis-rule path switches
                // it back when it runs.
                toolStripMenuItemAddPlugIn.Text = Resources.MENU_AddTimeRule;
                toolStripMenuItemAddChildPlugIn.Text = Resources.MENU_AddTimeRuleChild;
                toolStripMenuItemCopy.Text = Resources.MENU_Copy;

                toolStripMenuItemCopy.Enabled = highlightedRows != null && highlightedRows.Count > 0;

                toolStripMenuItemPaste.Text = Resources.MENU_Paste;
                bool validDropTargets = false;
                if (!ReadOnly && ClipboardHelper.IsAFObjectOnClipboard && AFValid(this.AFList) && this.AFList.Count > 0)
                    validDropTargets = ClipboardHelper.ValidDropTarget(AFIdentity.TimeRule);

                toolStripMenuItemPaste.Enabled = validDropTargets && toolStripMenuItemAddChildPlugIn.Enabled;

                this.toolStripSeparatorMove.Visible = false;
            }
            catch (Exception e)
            {
                Debug.Fail(e.ToString());
            }
        }
        /// <summary>
        /// Analysis-rule grids are checked first, so a grid that qualifies as both is treated only
        /// as an analysis-rule grid. A grid that is neither opens the menu without any enabling
        /// pass.
        /// </summary>
        private void contextMenuStripAnalysis_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Analysis Rules don't support the drop-down, so the following test is necessary to assure validity.
            if (this.AnalysisRuleParent != null || this.TreatAsAnalysisRule)
            {
                // Pending edits must commit before the items are enabled from the rows. If the
                // commit fails, the menu is cancelled rather than shown over an uncommitted edit.
                if (!CommitChanges())
                {
                    e.Cancel = true;
                    return;
                }

                EnableAnalysisRuleMenuItems();
                return;
            }

            // Time Rules can't support the drop-down, so the following test is necessary to assure validity.
            if (this.TimeRuleParent != null || this.TreatAsTimeRule)
            {
                if (!CommitChanges())
                {
                    e.Cancel = true;
                    return;
                }

                EnableTimeRuleMenuItems();
            }
        }

        /// <summary>
        /// AddPlugIn
        /// </summary>
        /// <param name="addChild"></param>
        protected void AddPlugIn(bool addChild)
        {
            // Adding works relative to exactly one highlighted row; any other selection makes the
            // call do nothing.
            AFGridViewRows selectedRows = this.AllHighlightedRows();

            // Only one row can be selected
            if (selectedRows == null || selectedRows.Count != 1)
                return;

            // The associated AFAnalysisRule or AFAnalysisTemplate
            if (this.AnalysisRuleParent != null)
            {
                // Nothing happens unless the grid has an AnalysisRuleParent. A grid flagged only
                // by TreatAsAnalysisRule cannot add plug-ins through this method.
                AFAnalysisRule selectedAnalysisRule = selectedRows[0].Tag as AFAnalysisRule;

                // There has to be a selected AFAnalysisRule.
                //
                // If we are not adding a child, then the parent
                // AFAnalysisRule cannot be null.
                if (selectedAnalysisRule == null || (!addChild && selectedAnalysisRule.Parent == null))
                    return;

                // Shows a plug-in picker for the parent's PI System and the grid's rule type. A
                // cancelled pick or a non-plug-in result gives null, and the identity check below
                // then stops the add.
                object selectedItem = AFOperations.SelectPlugIn(this, this.AnalysisRuleParent.PISystem, mRuleType);

                AFPlugIn analysisPlugIn = selectedItem as AFPlugIn;
                AFIdentity analysisIdentity = AFHelper.GetIdentity(analysisPlugIn);

                if (analysisPlugIn != null && analysisIdentity == AFIdentity.PlugInAnalysisRule)
                {
                    AFAnalysisRules analysisRules = null;

                    // A child goes into the selected rule's own collection. A sibling goes into
                    // the parent's collection, which the guard above ensures is non-null.
                    if (addChild)
                    {
                        analysisRules = selectedAnalysisRule.AnalysisRules;
                    }
                    else
                    {
                        analysisRules = selectedAnalysisRule.Parent.AnalysisRules;
                    }


                    if (analysisRules != null)
                    {
                        AFAnalysisRule newRule = null;

                        try
                        {
                            // The grid is put in the initializing state while the collection
                            // changes, and the finally block restores the previous state even if
                            // Add throws.
                            SaveInitializingState(true);
                            newRule = analysisRules.Add(analysisPlugIn);
                        }
                        finally
                        {
                            RestoreInitializingState();
                        }

                        if (newRule != null)
                        {
                            if (addChild)
                            {
                                // The selected rule's row is expanded so the new child is visible.
                                // Only the first matching row index is used.
                                ArrayList selectedIndices = FindTagRowIndex(selectedAnalysisRule);

                                if (selectedIndices != null && selectedIndices.Count > 0)
                                    this.ExpandRow((int)selectedIndices[0]);

                            }

                            // The grid is reloaded with its current parent, rule type, context,
                            // path and filter. The new rule is then named as the item to select,
                            // so the reloaded grid highlights it.
                            SetAnalysisRule(this.AnalysisRuleParent, mRuleType, this.AFContext, this.AFPath, this.AFFilter);

                            this.InitiallySelectedItem = newRule;
                        }
                    }
                }
            }
        }
        private void toolStripMenuItemAddPlugIn_Click(object sender, System.EventArgs e)
        {
            // Both add handlers work the same way: a wait cursor during the add, errors shown in a
            // message, and the original cursor restored in finally even on failure.
            Cursor saveCursor = this.Cursor;

            try
            {
                this.Cursor = Cursors.WaitCursor;

                AddPlugIn(false);

            }
            catch (Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
            finally
            {
                this.Cursor = saveCursor;
            }
        }
        private void toolStripMenuItemAddChildPlugIn_Click(object sender, System.EventArgs e)
        {
            Cursor saveCursor = this.Cursor;

            try
            {
                this.Cursor = Cursors.WaitCursor;

                AddPlugIn(true);

            }
            catch (Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
            finally
            {
                this.Cursor = saveCursor;
            }
        }
        #endregion
        #region Shared

        private void toolStripMenuItemCopy_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Puts the AF objects and a text form of the selected cells on the clipboard
                // together, so both AF-aware and plain-text targets can paste.
                ClipboardHelper.SetClipboardFormats(GetClipboardObject(), SelectedGridString(true));
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }

            // Sits outside the try, so LastOperationWasCopy is set even when placing data on the
            // clipboard failed.
            this.LastOperationWasCopy = true;
        }

        private void toolStripMenuItemPaste_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The read-only and security checks apply only when the grid has a
                // CollectionParent; without one, pasting goes straight to the clipboard check.
                if (this.CollectionParent != null)
                {
                    if (this.ReadOnly || AFHelper.IsSecurityReadOnly(this.CollectionParent))
                        return;
                }

                if (ClipboardHelper.IsAFObjectOnClipboard)
                    PasteClipboard();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(null, ex);
            }
        }

        #endregion
        #region UIAutomationAccessibility

        /// <summary>
        /// The accessibile object we have the focus.
        /// </summary>
        internal AccessibleObject SelectedAccessibilityObject
        {
            get { return mSelectedAccessibilityObject; }
            set { mSelectedAccessibilityObject = value; }
        }

        internal void SelectAccessibilityObject(AccessibleObject sender)
        {
            SelectedAccessibilityObject = sender;
        }

        /// <summary>
        /// This is used to raise the IFrameworkElement events when appropriate.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="accEvent"></param>
        /// <param name="childID"></param>
        public virtual void AFAccessibilityNotifyClients(AccessibleObject sender, AccessibleEvents accEvent, int childID)
        {
            bool hasFocus = this.ContainsFocus;
        }

        /// <summary>
        /// This is used to raise the IFrameworkElement events when appropriate.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="accEvent"></param>
        /// <param name="objectID"></param>
        /// <param name="childID"></param>
        public virtual void AFAccessibilityNotifyClients(AccessibleObject sender, AccessibleEvents accEvent, int objectID, int childID)
        {
            // Events are raised only while focus is inside this control. Focus is sent before
            // Selection, and objectID is passed as the child ID to the base notification.
            if (this.ContainsFocus == false) return;

            this.AccessibilityNotifyClients(AccessibleEvents.Focus, objectID);
            this.AccessibilityNotifyClients(AccessibleEvents.Selection, objectID);
        }

        #endregion

        /// <summary>
        /// SaveShowAttributes
        /// </summary>
        /// <param name="isChecked"></param>
        private void SaveShowAttributes(bool isChecked)
        {
            // Lists whose identity is not one of the element-like identities keep no
            // show-attributes setting.
            AFIdentity identity = AFHelper.GetListIdentity(AFList);

            if (!ValidElementAttributeIdentity(identity))
                return;

            // The key joins the constant with the list identity, so element lists and event-frame
            // searches, for example, remember their choices separately.
            string userKey = UserSettings.CombineKeys(kElementAttributesRegistryKey, identity.ToString());

            UserSettings.SaveBool(userKey, kElementAttributesRegistryKey, isChecked);
        }

        /// <summary>
        /// GetShowElementAttributes
        /// </summary>
        /// <param name="defaultIsChecked"></param>
        /// <returns></returns>
        private bool GetShowAttributes(bool defaultIsChecked)
        {
            AFIdentity identity = AFHelper.GetListIdentity(AFList);

            // For an unsupported identity the default is returned and ShowAttributeValuesChecked
            // is left untouched.
            if (!ValidElementAttributeIdentity(identity))
                return defaultIsChecked;

            string userKey = UserSettings.CombineKeys(kElementAttributesRegistryKey, identity.ToString());

            bool value = UserSettings.GetBool(userKey, kElementAttributesRegistryKey, defaultIsChecked);
            // Reading the setting also applies it to ShowAttributeValuesChecked, so calling this
            // method has a side effect on the grid.
            ShowAttributeValuesChecked = value;

            return value;
        }

        /// <summary>
        /// SaveShowFullPaths
        /// </summary>
        private void SaveShowFullPaths()
        {
            // No identity check is made here; any list for which SupportsFullPathName is true gets
            // its own stored value.
            if (!SupportsFullPathName())
                return;

            AFIdentity identity = AFHelper.GetListIdentity(AFList);
            string userKey = UserSettings.CombineKeys(kShowFullPathsRegistryKey, identity.ToString());
            UserSettings.SaveBool(userKey, kShowFullPathsRegistryKey, ShowFullPathInNameColumn);
        }

        /// <summary>
        /// GetShowFullPaths
        /// </summary>
        /// <returns></returns>
        private bool GetShowFullPaths()
        {
            if (!SupportsFullPathName())
                return false;

            // The list identity is used, giving the same key that SaveShowFullPaths uses for the
            // same list.
            AFIdentity identity = AFHelper.GetListIdentity(this.AFList);

            string userKey = UserSettings.CombineKeys(kShowFullPathsRegistryKey, identity.ToString());

            // The current value acts as the default when nothing is stored. The backing field is
            // written directly rather than through the property.
            mShowFullPathInNameColumn = UserSettings.GetBool(userKey, kShowFullPathsRegistryKey, ShowFullPathInNameColumn);

            return ShowFullPathInNameColumn;
        }

        private bool IgnoreCheckChange
        {
            get { return mIgnoreCheckChange; }
            set { mIgnoreCheckChange = value; }
        }

        /// <summary>
        /// Column-visibility items carry a MergeIndex of kiColumnMergeIndexStart plus the column
        /// index. The item for column 0 therefore marks that those items are already in the
        /// collection.
        /// </summary>
        private bool VisibilityColumnsExist(ToolStripItemCollection items)
        {
            if (items == null || items.Count <= 0)
                return false;

            foreach (ToolStripItem item in items)
            {
                if (item.MergeIndex == kiColumnMergeIndexStart)
                    return true;
            }

            return false;
        }

        internal static void CheckIfValidElementTemplateList(IAFList elementTemplates, bool nullIsValid)
        {
            // Null passes only when nullIsValid is true. A non-null list passes only if it holds
            // element templates.
            if ((!nullIsValid && elementTemplates == null) ||
                (elementTemplates != null && elementTemplates.ItemIdentity != AFIdentity.ElementTemplate))
                throw new ArgumentException(string.Format(
                    "The element templates IAFList must have an ItemIdentity of {0}",
                    AFHelper.GetIdentityString(AFIdentity.ElementTemplate)));
        }

        internal static void CheckIfValidElementList(IAFList elements, bool nullIsValid)
        {
            // Accepts the same six identities as ValidElementAttributeIdentity, and the message
            // lists them through ValidElementAttributeIdentities.
            if ((!nullIsValid && elements == null) ||
                (elements != null && !ValidElementAttributeIdentity(elements.ItemIdentity)))
                throw new ArgumentException(string.Format(
                    "The elements AFList must have an ItemIdentity of one of the following {0}", ValidElementAttributeIdentities()));
        }

        internal static string ValidElementAttributeIdentities()
        {
            StringBuilder stringBuilder = new StringBuilder();

            // The first five names go through the FMT_CommaSeparator format and the last is
            // appended bare. The six names must stay in step with the cases in
            // ValidElementAttributeIdentity.
            stringBuilder.Append(string.Format(CultureInfo.CurrentCulture, Properties.NonTranslatable.FMT_CommaSeparator,
                AFHelper.GetIdentityString(AFIdentity.Element)));
            stringBuilder.Append(string.Format(CultureInfo.CurrentCulture, Properties.NonTranslatable.FMT_CommaSeparator,
                AFHelper.GetIdentityString(AFIdentity.EventFrame)));
            stringBuilder.Append(string.Format(CultureInfo.CurrentCulture, Properties.NonTranslatable.FMT_CommaSeparator,
                AFHelper.GetIdentityString(AFIdentity.ElementSearch)));
            stringBuilder.Append(string.Format(CultureInfo.CurrentCulture, Properties.NonTranslatable.FMT_CommaSeparator,
                AFHelper.GetIdentityString(AFIdentity.EventFrameSearch)));
            stringBuilder.Append(string.Format(CultureInfo.CurrentCulture, Properties.NonTranslatable.FMT_CommaSeparator,
                AFHelper.GetIdentityString(AFIdentity.TransferSearch)));
            stringBuilder.Append(AFHelper.GetIdentityString(AFIdentity.AnnotatedEvent));


            return stringBuilder.ToString();
        }

        internal static bool ValidElementAttributeIdentity(AFIdentity identity)
        {
            // The initial value is overwritten on every path of the switch below.
            bool valid = true;  // Assume valid

            switch (identity)
            {
                case AFIdentity.Element:
                case AFIdentity.EventFrame:
                case AFIdentity.ElementSearch:
                case AFIdentity.EventFrameSearch:
                case AFIdentity.AnnotatedEvent:
                case AFIdentity.TransferSearch:
                    valid = true;
                    break;
                default:
                    valid = false;
                    break;
            }
            return valid;
        }


        /// <summary>
        /// ValidElementAttributeCollection
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private bool ValidElementAttributeCollection(IAFList list)
        {
            // Returns false when the attribute menu items are turned off, when the list is null,
            // or when the context is an AFCase.
            if (!ShowSelectAttributeMenuItems)
                return false;

            if (list == null)
                return false;

            if (this.AFContext is AFCase)
                return false;

            // The identity is read from AFList; the parameter itself is only checked for null.
            return ValidElementAttributeIdentity(AFHelper.GetListIdentity(AFList));
        }

        /// <summary>
        /// ElementAttributeMapExist
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private bool ElementAttributeMapExist(IAFList list)
        {
            if (list == null)
                return false;

            AFIdentity identity = AFHelper.GetListIdentity(list);

            return ElementAttributeMapExist(identity);
        }
        /// <summary>
        /// ElementAttributeMapExist
        /// </summary>
        /// <param name="identity"></param>
        /// <returns></returns>
        private bool ElementAttributeMapExist(AFIdentity identity)
        {
            if (!ValidElementAttributeIdentity(identity))
                return false;

            // True only after a column list has been cached for this identity, by
            // AddGridElementAttributes or SaveElementAttributeColumns.
            if (mGridElementAttributesMap == null)
                return false;

            return mGridElementAttributesMap.ContainsKey(identity);
        }

        /// <summary>
        /// AddElementAttributes
        /// </summary>
        /// <param name="afmenu"></param>
        /// <param name="items"></param>
        /// <param name="gridElementAttributes"></param>
        /// <param name="index"></param>
        private void AddElementAttributes(AFMenu afmenu, ToolStripItemCollection items, ElementAttributeColumnList gridElementAttributes, int index, bool insertSeparator)
        {
            if (items == null)
                return;

            // With no AFMenu, the collection is rebuilt from empty; with one, existing items are
            // kept and new ones are added to them.
            if (afmenu == null)
                items.Clear();

            // Column-visibility items are added first. The collection returned is the one every
            // later item goes into.
            items = AddColumnVisibility(afmenu, items, index, insertSeparator);

            // Without a list, only the visibility items are built, and the visibility of the show
            // and columns items is not updated.
            if (AFList == null)
            {
                return;
            }

            if (ValidElementAttributeCollection(AFList))
            {
                // A separator is added only when something precedes it, so the menu never starts
                // with a separator.
                if (items.Count > 0)
                    items.Add(new ToolStripSeparator());

                // These three items belong to the grid and are reused. Adding a ToolStripItem to a
                // collection takes it away from its previous owner, so they move into this menu
                // each time it is built.
                items.Add(toolStripMenuItemShowAttributes);
                items.Add(toolStripMenuItemSelectAttributes);
                items.Add(attributeColumnsToolStripMenuItem);
                attributeColumnsToolStripMenuItem.DropDownItems.Clear();
            }

            if (gridElementAttributes == null)
            {
                // When the caller has no list, one is obtained and cached under the list's
                // identity, so later lookups find it in mGridElementAttributesMap.
                gridElementAttributes = GetElementAttributeValues(true, AFList);

                if (gridElementAttributes != null)
                    AddGridElementAttributes(AFList, gridElementAttributes);
            }

            if (gridElementAttributes == null)
            {
                // An empty list lets the rest run, leaving the columns drop-down empty and hiding
                // the show and columns items.
                gridElementAttributes = new ElementAttributeColumnList();
            }

            ElementAttributeColumnList elementAttributes = new ElementAttributeColumnList(gridElementAttributes);

            if (elementAttributes != null && elementAttributes.Count > 0)
            {
                // Create ordered list
                //
                foreach (SearchColumn searchColumn in elementAttributes.OrderBy(s => s.OrderIndex))
                {
                    // And display ordered list

                    if (!String.IsNullOrEmpty(searchColumn.Name))
                    {
                        string name = searchColumn.Name;

                        string text = name;

                        bool visible = searchColumn.Visible;

                        // A hidden column's text is formatted with the not-visible marker. The
                        // item's own Visible flag is also false.
                        if (!visible)
                            text = string.Format(CultureInfo.CurrentCulture, Properties.NonTranslatable.FMT_ColumnVisible,
                                name, Resources.MENU_NotVisible);

                        // Only the displayed text goes through AddTheAmpersand; the item's Name
                        // keeps the raw column name.
                        text = AddTheAmpersand(text);

                        ToolStripMenuItem toolStripMenuItem = new ToolStripMenuItem(text);

                        toolStripMenuItem.Name = name;
                        toolStripMenuItem.Visible = visible;

                        toolStripMenuItem.CheckOnClick = true;

                        toolStripMenuItem.Checked = searchColumn.Checked;

                        // The SearchColumn travels on the item's Tag, so click and check handlers
                        // can map the item back to its column.
                        toolStripMenuItem.Tag = searchColumn;

                        attributeColumnsToolStripMenuItem.DropDownItems.Add(toolStripMenuItem);
                    }
                }
            }

            // The count includes items whose Visible is false, so a list whose columns are all
            // hidden still shows these two items.
            toolStripMenuItemShowAttributes.Visible = attributeColumnsToolStripMenuItem.DropDownItems.Count > 0;
            attributeColumnsToolStripMenuItem.Visible = attributeColumnsToolStripMenuItem.DropDownItems.Count > 0;
        }


        /// <summary>
        /// PassedAttributeColumnList
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        public ElementAttributeColumnList PassedAttributeColumnList
        {
            // When set, this list takes precedence over the per-identity cache in
            // GetGridElementAttributes, but an IElementAttributeParent search base comes before
            // it.
            get { return mPassedAttributeColumnList; }
            set { mPassedAttributeColumnList = value; }
        }

        /// <summary>
        /// GetSearchAttributes
        /// </summary>
        /// <param name="attributes"></param>
        /// <returns></returns>
        internal static ElementAttributeColumnList GetSearchAttributes(string attributes)
        {
            ElementAttributeColumnList elementAttributeColumnList = new ElementAttributeColumnList();

            // Never returns null: null or empty text, or text that parses to no entries, gives an
            // empty list.
            if (String.IsNullOrEmpty(attributes))
                return elementAttributeColumnList;

            StringList stringList = AFHelper.GetStringList(attributes);

            if (stringList == null || stringList.Count <= 0)
                return elementAttributeColumnList;

            elementAttributeColumnList = new ElementAttributeColumnList(stringList);

            return elementAttributeColumnList;
        }

        /// <summary>
        /// GetSearchAttributes
        /// </summary>
        /// <param name="elementAttributeParent"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        internal static bool GetSearchAttributes(IElementAttributeParent elementAttributeParent, ref ElementAttributeColumnList list)
        {
            // With a parent, the list is replaced by whatever the parent returns, which may be
            // null, and the method reports true. Without a parent, the list is left unchanged and
            // false is returned.
            if (elementAttributeParent != null)
            {
                list = elementAttributeParent.GetAttributeColumnList();
                return true;
            }

            return false;
        }


        /// <summary>
        /// GetElementAttributeValues
        /// </summary>
        /// <param name="identity"></param>
        /// <returns></returns>
        private ElementAttributeColumnList GetGridElementAttributes(AFIdentity identity)
        {
            IElementAttributeParent elementAttributeParent = this.AFSearchBase as IElementAttributeParent;

            ElementAttributeColumnList list = null;

            // An IElementAttributeParent search base wins even when its list is null; the later
            // sources are not consulted in that case.
            if (elementAttributeParent != null && GetSearchAttributes(elementAttributeParent, ref list))
                return list;

            if (PassedAttributeColumnList != null)  // The use of PassedAttributeColumnList overrides all
                return PassedAttributeColumnList;

            if (!ValidElementAttributeIdentity(identity))
                return null;

            if (mGridElementAttributesMap == null || mGridElementAttributesMap.Count <= 0)
                return null;

            // The cache is the last source and is consulted only for the six supported identities.
            if (mGridElementAttributesMap.ContainsKey(identity))
                return mGridElementAttributesMap[identity];

            return null;
        }
        /// <summary>
        /// GetGridElementAttributes
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private ElementAttributeColumnList GetGridElementAttributes(IAFList list)
        {
            if (list == null)
                return null;

            AFIdentity identity = AFHelper.GetListIdentity(list);

            return GetGridElementAttributes(identity);
        }

        /// <summary>
        /// GridElementAttributesExist
        /// </summary>
        /// <param name="identity"></param>
        /// <returns></returns>
        private bool GridElementAttributesExist(AFIdentity identity)
        {
            // Gives the same answer as ElementAttributeMapExist; the extra Count check cannot
            // change the result, because ContainsKey is false on an empty map.
            if (!ValidElementAttributeIdentity(identity))
                return false;

            if (mGridElementAttributesMap == null || mGridElementAttributesMap.Count <= 0)
                return false;

            return mGridElementAttributesMap.ContainsKey(identity);
        }
        /// <summary>
        /// AddGridElementAttributes
        /// </summary>
        /// <param name="identity"></param>
        /// <param name="list"></param>
        private void AddGridElementAttributes(AFIdentity identity, ElementAttributeColumnList list)
        {
            // Both overloads create the map on first use and overwrite any list already stored for
            // the identity; unsupported identities are ignored.
            if (!ValidElementAttributeIdentity(identity))
                return;

            if (mGridElementAttributesMap == null)
                mGridElementAttributesMap = new Dictionary<AFIdentity, ElementAttributeColumnList>();

            mGridElementAttributesMap[identity] = list;
        }

        /// <summary>
        /// AddGridElementAttributes
        /// </summary>
        /// <param name="aflist"></param>
        /// <param name="list"></param>
        private void AddGridElementAttributes(IAFList aflist, ElementAttributeColumnList list)
        {
            if (aflist == null)
                return;

            AFIdentity identity = AFHelper.GetListIdentity(aflist);

            if (!ValidElementAttributeIdentity(identity))
                return;

            if (mGridElementAttributesMap == null)
                mGridElementAttributesMap = new Dictionary<AFIdentity, ElementAttributeColumnList>();

            mGridElementAttributesMap[identity] = list;
        }

        /// <summary>
        /// ElementAttributesContain
        /// </summary>
        /// <param name="searchColumn"></param>
        /// <param name="identity"></param>
        /// <returns></returns>
        private bool ElementAttributesContain(SearchColumn searchColumn, AFIdentity identity)
        {
            if (searchColumn == null)
                return false;

            // Uses the same source order as GetGridElementAttributes, so a search base or passed
            // list can answer instead of the cache.
            ElementAttributeColumnList elementAttributeColumns = GetGridElementAttributes(identity);

            if (elementAttributeColumns == null || elementAttributeColumns.Count <= 0)
                return false;

            // Membership is decided by whatever equality Contains on ElementAttributeColumnList
            // applies to a SearchColumn.
            return elementAttributeColumns.Contains(searchColumn);

        }

        internal static string GetDelimitedAttributes(ElementAttributeColumnList elementAttributeColumns)
        {
            if (elementAttributeColumns == null)
                return string.Empty;

            // A null list, or one with no names, gives an empty string rather than null.
            List<string> names = elementAttributeColumns.GetNames();

            if (names == null || names.Count <= 0)
                return string.Empty;

            return AFHelper.DelimitedString(new StringList(names));
        }

        /// <summary>
        /// Save the Element Columns
        /// </summary>
        /// <param name="elementAttributeColumns"></param>
        private void SaveElementAttributeColumns(ElementAttributeColumnList elementAttributeColumns)
        {
            if (elementAttributeColumns == null)
                return;

            // SearchBases take precedence
            if (this.AFSearchBase != null &&
                    SaveAttributeColumns(elementAttributeColumns))
                return;

            // Passed column list takes precedence assuming InitializeElementAttributes is false
            if (PassedAttributeColumnList != null && !InitializeElementAttributes)
            {
                PassedAttributeColumnList = elementAttributeColumns;
                return;
            }

            // Use values previously stored in persistence store or passed in
            //
            AFIdentity identity = AFHelper.GetListIdentity(AFList);

            if (!ValidElementAttributeIdentity(identity))
                return;

            // The columns are written to user settings under the element-attributes key plus the
            // list identity, which is the key space GetShowAttributes also uses.
            elementAttributeColumns.SaveEntries(kElementAttributesRegistryKey, identity.ToString(), false, false);

            if (mGridElementAttributesMap == null)
                mGridElementAttributesMap = new Dictionary<AFIdentity, ElementAttributeColumnList>();

            // The cache is updated after saving, so later lookups return the saved list without
            // reading settings again.
            mGridElementAttributesMap[identity] = elementAttributeColumns;
        }

        private bool SaveAttributeColumns(ElementAttributeColumnList elementAttributeColumns)
        {
            // The three search types are tried in turn and the first match handles the save.
            AFElementSearch elementSearch = this.AFSearchBase as AFElementSearch;
            if (elementSearch != null)
                return SaveAttributeColumns(elementAttributeColumns, elementSearch);

            AFEventFrameSearch eventFrameSearch = this.AFSearchBase as AFEventFrameSearch;

            if (eventFrameSearch != null)
                return SaveAttributeColumns(elementAttributeColumns, eventFrameSearch);

            AFTransferSearch transferSearch = this.AFSearchBase as AFTransferSearch;

            if (transferSearch != null)
                return SaveAttributeColumns(elementAttributeColumns, transferSearch);


            return false;
        }
        private bool SaveAttributeColumns(ElementAttributeColumnList elementAttributeColumns, AFElementSearch search)
        {
            if (search != null)
            {
                // During initialization, true is returned without storing anything. This still
                // stops SaveElementAttributeColumns from trying its other options.
                if (this.InitializeElementAttributes)
                    return true;

                // Both the list object and its persisted string form are stored on the search, so
                // in-memory users and saved criteria agree. The three overloads must be kept in
                // step.
                search.AttributeColumnList = elementAttributeColumns;

                search.AttributeColumns = ElementAttributeColumnList.PersistString(elementAttributeColumns);

                // Criteria are persisted immediately only outside the search dialog.
                if (this.InSearchDialog == false)
                    search.PersistCriteria();

                return true;
            }

            return false;
        }
        private bool SaveAttributeColumns(ElementAttributeColumnList elementAttributeColumns, AFEventFrameSearch search)
        {
            if (search != null)
            {
                if (this.InitializeElementAttributes)
                    return true;

                search.AttributeColumnList = elementAttributeColumns;

                search.AttributeColumns = ElementAttributeColumnList.PersistString(elementAttributeColumns);

                if (this.InSearchDialog == false)
                    search.PersistCriteria();

                return true;
            }

            return false;
        }
        private bool SaveAttributeColumns(ElementAttributeColumnList elementAttributeColumns, AFTransferSearch search)
        {
            if (search != null)
            {
                if (this.InitializeElementAttributes)
                    return true;

                search.AttributeColumnList = elementAttributeColumns;

                search.AttributeColumns = ElementAttributeColumnList.PersistString(elementAttributeColumns);


                if (this.InSearchDialog == false)
                    search.PersistCriteria();

                return true;
            }


            return false;
        }


        #region Select Attributes

        /// <summary>
        /// toolStripMenuItemSelectAttributes_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripMenuItemSelectAttributes_Click(object sender, System.EventArgs e)
        {
            // Determine possible template types based on what's in ElementList
            //
            List<Type> defaultElementTypes;
            // The candidate template types are derived from the items in AFList and passed to the
            // dialog.
            BuildDefaultElementTypes(AFList, out defaultElementTypes);

            AFElementTemplate templateForType = null;   // Default
            // The template comes from the current selection if that is a base element, otherwise
            // from the first list item. It stays null when neither is a base element or the
            // element has no template.
            AFBaseElement afbaseElement = this.AFSelection as AFBaseElement;
            if (afbaseElement == null && AFList != null && AFList.Count > 0)
                afbaseElement = AFList[0] as AFBaseElement;

            if (afbaseElement != null)
                templateForType = afbaseElement.Template;

            // First try and get it from the persistence store
            //
            ElementAttributeColumnList elementAttributeColumns = GetGridElementAttributes(AFList);

            // Fake up enough so that the ShowSelectedTemplatesDialog can work
            //

            AFDatabase database = this.AFDatabase ?? (templateForType == null ? afbaseElement?.Database : templateForType.Database);

            // The dialog edits the column list by reference; the changes are applied only when it
            // returns true.
            if (AFOperations.ShowSelectAttributeTemplatesDialog(
                this,
                database,
                ref elementAttributeColumns,
                null,
                null,
                defaultElementTypes,
                templateForType,
                afbaseElement))
            {
                // When attribute values are not shown yet and columns were chosen, Show Attributes
                // is switched on. Setting Checked raises
                // toolStripMenuItemShowAttributes_CheckedChanged, which redraws and saves when the
                // state actually changes.
                if (!ElementAttributeValuesExist() && elementAttributeColumns.Count > 0)
                {
                    toolStripMenuItemShowAttributes.Checked = true;
                    SaveShowAttributes(toolStripMenuItemShowAttributes.Checked);   // If initially checked, then we need to clean up the checked state
                }

                // The cache is updated and the columns are persisted before the redraw, so the
                // redraw sees the new column list.
                AddGridElementAttributes(AFList, elementAttributeColumns);

                SaveElementAttributeColumns(elementAttributeColumns);

                RedrawElementAttributes();
            }
        }
        private void RedrawElementAttributes()
        {
            // The last visible column is recorded by name, so the same column can be found again
            // after the column count changes. For example, if one attribute column is added before
            // it, its index shifts by one but its name does not.
            string lastVisibleColumnName = null;
            bool originalIgnoreRestoreSelectedState = IgnoreRestoreSelectedState;
            try
            {
                // Try and use the underlying name of the selected column if one exists.
                var lastVisibleColumn = this.LastVisibleColumn();

                if (lastVisibleColumn != null)
                    lastVisibleColumnName = lastVisibleColumn.Name;

                // Note:  IgnoreRestoreSelectedState is set since RestoreSelectedState uses a column index -- not a 
                //        column name -- and the column index may change when the number of columns changes.
                //
                IgnoreRestoreSelectedState = true;

                SetToWaitCursor();

                // Paging is turned on for the redraw and turned off again in finally, even if the
                // redraw throws.
                Paging = true;  // This will prevent the selection from changing

                // Exceptions from the redraw are swallowed by the empty catch. The finally block
                // still restores Paging, the cursor and the restore flag.
                this.HandleRedrawContents(true);

            }
            catch
            {
            }
            finally
            {
                Paging = false;
                ResetToDefaultCursor();

                IgnoreRestoreSelectedState = originalIgnoreRestoreSelectedState;

                // The name-based restore runs only when a last visible column was found before the
                // redraw.
                if (!String.IsNullOrEmpty(lastVisibleColumnName))
                    ReplaceColumnRestoreState(lastVisibleColumnName);
            }
        }

        #endregion // Select Attributes

        #region Attribute Context Menu

        private bool SelectAttributesClicked(ToolStripMenuItem clickedItem)
        {
            // Default equality is used, so only the Select Attributes item itself matches.
            return clickedItem != null && object.Equals(toolStripMenuItemSelectAttributes, clickedItem);
        }

        private bool VisibilityColumnClicked(ToolStripMenuItem clickedItem)
        {
            if (clickedItem == null)
                return false;

            // Visibility items occupy the MergeIndex range from kiColumnMergeIndexStart up to that
            // start plus ColumnCount minus one. For example, with 5 columns, the item at start
            // plus 2 controls column 2.
            int maxMergeIndex = kiColumnMergeIndexStart + this.ColumnCount - 1;

            if (kiColumnMergeIndexStart <= clickedItem.MergeIndex && clickedItem.MergeIndex <= maxMergeIndex)
            {
                ToolStripMenuItem menuItem = clickedItem as ToolStripMenuItem;

                if (menuItem != null)
                {
                    int columnIndex = clickedItem.MergeIndex - kiColumnMergeIndexStart;

                    if (this.ValidColumn(columnIndex))
                        this.Columns[columnIndex].Visible = !menuItem.Checked;

                    // The new visibility is persisted, then widths, scroll bars and the last
                    // column are recomputed before repainting and raising the visibility-change
                    // event.
                    SaveColumnVisibility();
                    RestoreColumnWidths();
                    UpdateScrollBars(false);
                    AdjustLastColumn();

                    MyInvalidate();


                    OnColumnVisibleChangeEvent(EventArgs.Empty);
                }

                // Any item in the range counts as handled, so the caller stops looking at the
                // click.
                return true;
            }

            return false;
        }

        #endregion // AttributeContextMenu

        #region Show Attributes

        private void contextMenuStripShowAttributes_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Passing no AFMenu clears and rebuilds the whole menu from the current list's cached
            // or fetched columns each time it opens.
            AddElementAttributes(null, contextMenuStripShowAttributes.Items, GetGridElementAttributes(AFList), 0, false);
        }

        private void toolStripMenuItemShowAttributes_CheckedChanged(object sender, System.EventArgs e)
        {
            // Returns early when the stored state already matches, for example when Checked is set
            // in code to its current value, so no redundant redraw or save occurs.
            if (mShowAttributeValuesChecked == toolStripMenuItemShowAttributes.Checked)
                return;

            ShowAttributeValuesChecked = toolStripMenuItemShowAttributes.Checked;
            // The state is applied and redrawn before it is saved, so the saved setting matches
            // what is displayed.
            RedrawElementAttributes();

            SaveShowAttributes(toolStripMenuItemShowAttributes.Checked);
        }

        private void contextMenuStripShowAttributes_ItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            ToolStripMenuItem clickedItem = e.ClickedItem as ToolStripMenuItem;

            if (clickedItem == null)
                return;

            // Column-visibility items are handled here. The Select Attributes item needs nothing
            // here, because toolStripMenuItemSelectAttributes_Click opens the dialog, and other
            // items are ignored.
            if (VisibilityColumnClicked(clickedItem))
                return;

            if (SelectAttributesClicked(clickedItem))
                return;
        }

        #endregion



        #endregion
    }
}
