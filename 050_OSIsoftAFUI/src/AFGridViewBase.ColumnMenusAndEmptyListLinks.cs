/*
 * Supports the grid's column menus, column naming and the links it offers when a list is empty.
 * Toggling an entry in the attribute-value column drop-down flips the SearchColumn held in its
 * Tag, redraws the values and saves the column list. A lazily built set of lookups maps column IDs
 * to display names and back, including a space-stripped form of each name. CheckLinkButtons is the
 * entry point for the empty-list area: it removes the previous links, checks whether the list
 * qualifies, then has AddEmptyListLinks stack a help label and one LinkLabel per allowed menu
 * command below the header. Clicking a generated link re-posts itself so the command runs after
 * the click finishes, and setting SetFocusAfterLinkSelection or CheckTheLinksButtons to true
 * raises the post-process event, while StartLinksTimer defers CheckLinkButtons. A static table
 * records which category group rows are expanded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Automation.Provider;
using System.Windows.Automation;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Represents a generic grid view.
    /// </summary>
    public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent, IRawElementProviderFragmentRoot, ISelectionProvider, ITableProvider, IGridProvider
    {
        #region Private Methods

        /// <summary>
        /// Clicks on drop-down entries that are not ToolStripMenuItem, such as separators, are
        /// ignored; the result of the toggle is not used here.
        /// </summary>
        private void attributeColumnsToolStripMenuItem_DropDownItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            ToolStripMenuItem cms = e.ClickedItem as ToolStripMenuItem;
            if (cms == null)
            {
                return;
            }

            SearchColumnItemCheckedChanged(cms);
        }

        /// <summary>
        /// Returns true only when the item's Tag is a SearchColumn and every step, including
        /// saving, completes; it returns false when IgnoreCheckChange is set, the item is null, the
        /// Tag is something else, or any step throws, and steps already done before an exception
        /// stay in effect.
        /// </summary>
        private bool SearchColumnItemCheckedChanged(ToolStripMenuItem item)
        {
            // While this flag is set, neither the column nor the menu item changes.
            if (IgnoreCheckChange)
            {
                return false;
            }
            if (item != null)
            {
                try
                {
                    SearchColumn sc = item.Tag as SearchColumn;
                    if (sc != null)
                    {
                        // The column's own state drives the toggle and the menu item then copies
                        // it, so the check mark always reflects the SearchColumn rather than
                        // whatever the menu did to the item.
                        sc.Checked = !sc.Checked; // hit the box not the menu item
                        item.Checked = sc.Checked;
                        UpdateElementAttributeValue(sc, true);

                        // A redraw is needed only when attribute values are being shown and some
                        // exist; otherwise the change is visible after the next fill.
                        if (ShowAttributeValuesChecked && ElementAttributeValuesExist())
                        {
                            RedrawElementAttributes();
                        }

                        // If no column list exists for the current AFList, the toggle still
                        // succeeds and returns true, but nothing is persisted.
                        PropertyPage.ElementAttributeColumnList list = GetGridElementAttributes(AFList);
                        if (list != null)
                        {
                            list.Update(sc);
                            SaveElementAttributeColumns(list);
                        }
                        return true;
                    }
                }
                catch (Exception)
                {
                }
            }
            return false;
        }

        private void afDropDownAttributeValueColumns_VisibleChanged(object sender, EventArgs e)
        {
            // Showing or hiding the drop-down changes the space left for rows, so the scroll bars
            // are recomputed.
            UpdateScrollBars(false);
        }

        private void afDropDownAttributeValueColumns_MouseEnter(object sender, EventArgs e)
        {
            // Clears the grid's mouse-move state once the pointer is over the drop-down.
            ClearMouseMove();
        }

        #endregion Methods

        #region GridViewColumnNameIDs
        /// <summary>
        /// Create the list of column names that are used in all grids
        /// </summary>
        private void BuildColumnNameMap()
        {
            // The forward map doubles as the "already built" flag; the names list and both reverse
            // maps are created in the same call, so once it exists all four lookups exist.
            if (mGridViewColumnMap != null)
                return;

            mGridViewColumnMap = new Dictionary<GridViewColumnNameIDs, string>();
            mGridViewColumnMap[GridViewColumnNameIDs.AdjustedValue] = "Adjusted Value";
            mGridViewColumnMap[GridViewColumnNameIDs.AllowedCategories] = "Allowed Categories";
            mGridViewColumnMap[GridViewColumnNameIDs.AllowedChildElementTemplate] = "Allowed Child Template";
            mGridViewColumnMap[GridViewColumnNameIDs.AllowedElementTemplate] = "Allowed Template";
            mGridViewColumnMap[GridViewColumnNameIDs.AllowedParentElementTemplate] = "Allowed Parent Template";
            mGridViewColumnMap[GridViewColumnNameIDs.BigHeader] = "BIG_Header_";
            mGridViewColumnMap[GridViewColumnNameIDs.BitmapQualifier] = " Bitmap";
            mGridViewColumnMap[GridViewColumnNameIDs.Cardinality] = "Cardinality";
            mGridViewColumnMap[GridViewColumnNameIDs.Category] = "Category";
            mGridViewColumnMap[GridViewColumnNameIDs.ChildName] = "Child Name";
            mGridViewColumnMap[GridViewColumnNameIDs.Column] = "Column";
            mGridViewColumnMap[GridViewColumnNameIDs.ConfigurationItem] = "Configuration Item";
            mGridViewColumnMap[GridViewColumnNameIDs.ConfigurationItemBitmapQualifier] = "Configuration Item Bitmap";
            mGridViewColumnMap[GridViewColumnNameIDs.ConnectionType] = "Connection Type";
            mGridViewColumnMap[GridViewColumnNameIDs.DataDirection] = "Data Direction";
            mGridViewColumnMap[GridViewColumnNameIDs.DataReference] = "Data Reference";
            mGridViewColumnMap[GridViewColumnNameIDs.DefaultValue] = "Default Value";
            mGridViewColumnMap[GridViewColumnNameIDs.Description] = "Description";
            mGridViewColumnMap[GridViewColumnNameIDs.Destination] = "Destination";
            mGridViewColumnMap[GridViewColumnNameIDs.DestinationPort] = "Destination Port";
            mGridViewColumnMap[GridViewColumnNameIDs.EndTime] = "End Time";
            mGridViewColumnMap[GridViewColumnNameIDs.ExternalPersist] = "External";
            mGridViewColumnMap[GridViewColumnNameIDs.Gantt] = "Gantt";
            mGridViewColumnMap[GridViewColumnNameIDs.EventFrameDuration] = "EventFrameDuration";
            mGridViewColumnMap[GridViewColumnNameIDs.IndexedValue] = "Indexed Value";
            mGridViewColumnMap[GridViewColumnNameIDs.IndexedValueBitmapQualifier] = "Indexed Value Bitmap";
            mGridViewColumnMap[GridViewColumnNameIDs.IsClosed] = "IsClosed";
            mGridViewColumnMap[GridViewColumnNameIDs.IsClosedBitmapQualifier] = "IsClosed Bitmap";
            mGridViewColumnMap[GridViewColumnNameIDs.MaximumConnections] = "Maximum Connections";
            mGridViewColumnMap[GridViewColumnNameIDs.MaximumNumberOfChildren] = "Max # Of Children";
            mGridViewColumnMap[GridViewColumnNameIDs.MaximumNumberOfParents] = "Max # Of Parents";
            mGridViewColumnMap[GridViewColumnNameIDs.Name] = "Name";
            mGridViewColumnMap[GridViewColumnNameIDs.Order] = "Order";
            mGridViewColumnMap[GridViewColumnNameIDs.ParentName] = "Parent Name";
            mGridViewColumnMap[GridViewColumnNameIDs.Path] = "Path";
            mGridViewColumnMap[GridViewColumnNameIDs.PortType] = "Port Type";
            mGridViewColumnMap[GridViewColumnNameIDs.Quality] = "Quality";
            mGridViewColumnMap[GridViewColumnNameIDs.Settings] = "Settings";
            mGridViewColumnMap[GridViewColumnNameIDs.Source] = "Source";
            mGridViewColumnMap[GridViewColumnNameIDs.SourcePort] = "Source Port";
            mGridViewColumnMap[GridViewColumnNameIDs.StartTime] = "Start Time";
            mGridViewColumnMap[GridViewColumnNameIDs.Strength] = "Strength";
            mGridViewColumnMap[GridViewColumnNameIDs.Template] = "Template";
            mGridViewColumnMap[GridViewColumnNameIDs.TemplateBitmapQualifier] = "Template Bitmap";
            mGridViewColumnMap[GridViewColumnNameIDs.TimeZone] = "Time Zone";
            mGridViewColumnMap[GridViewColumnNameIDs.Type] = "Type";
            mGridViewColumnMap[GridViewColumnNameIDs.UnitOfMeasure] = "Unit Of Measure";
            mGridViewColumnMap[GridViewColumnNameIDs.UseImage] = "Use Image";
            mGridViewColumnMap[GridViewColumnNameIDs.Value] = "Value";
            mGridViewColumnMap[GridViewColumnNameIDs.ValueType] = "Value Type";
            mGridViewColumnMap[GridViewColumnNameIDs.VariableMapping] = "Variable Mapping";
            mGridViewColumnMap[GridViewColumnNameIDs.Duration] = "Duration";
            mGridViewColumnMap[GridViewColumnNameIDs.State] = "State";
            mGridViewColumnMap[GridViewColumnNameIDs.Priority] = "Priority";
            mGridViewColumnMap[GridViewColumnNameIDs.Acknowledged] = "Acknowledged";
            mGridViewColumnMap[GridViewColumnNameIDs.Action] = "Action";
            mGridViewColumnMap[GridViewColumnNameIDs.Contact] = "Contact";
            mGridViewColumnMap[GridViewColumnNameIDs.ContactMethod] = "ContactMethod";
            mGridViewColumnMap[GridViewColumnNameIDs.Comment] = "Comment";
            mGridViewColumnMap[GridViewColumnNameIDs.TimeStamp] = "Time Stamp";
            mGridViewColumnMap[GridViewColumnNameIDs.PrimaryReferenceElement] = "PrimaryReferenceElement";
            #region UnresolveColumnNames
            // Created here but filled only after the dictionary is complete, because its size
            // depends on the final entry count.
            this.mGridViewColumnNames = new List<string>();

            mGridViewColumnMap[GridViewColumnNameIDs.AnalysisItem] = "Analysis Item";
            mGridViewColumnMap[GridViewColumnNameIDs.AnalysisItemBitmapQualifier] = "Analysis Item Bitmap";
            mGridViewColumnMap[GridViewColumnNameIDs.AnalysisTemplateItemBitmapQualifier] = "Analysis Template Item Bitmap";
            mGridViewColumnMap[GridViewColumnNameIDs.Hidden] = "Hidden";

            mGridViewColumnMap[GridViewColumnNameIDs.Acknowledgement] = "Is Acknowledged";
            mGridViewColumnMap[GridViewColumnNameIDs.Annotation] = "Is Annotated";
            mGridViewColumnMap[GridViewColumnNameIDs.Severity] = "Severity";
            mGridViewColumnMap[GridViewColumnNameIDs.Attachment] = "Attachment";
            mGridViewColumnMap[GridViewColumnNameIDs.Creator] = "Creator";
            mGridViewColumnMap[GridViewColumnNameIDs.CreationDate] = "Creation Date";
            mGridViewColumnMap[GridViewColumnNameIDs.Modifier] = "Modifier";
            mGridViewColumnMap[GridViewColumnNameIDs.ModifyDate] = "Modify Date";
            mGridViewColumnMap[GridViewColumnNameIDs.Trait] = "Trait";
            mGridViewColumnMap[GridViewColumnNameIDs.Apply] = "Apply";

            mGridViewColumnMap[GridViewColumnNameIDs.AFAttribute] = "Attribute";
            mGridViewColumnMap[GridViewColumnNameIDs.ManualDataEntry] = "Manual Data Entry";
            mGridViewColumnMap[GridViewColumnNameIDs.EnumerationSet] = "Enumeration Set";
            mGridViewColumnMap[GridViewColumnNameIDs.DisplayDigits] = "Display Digits";

            // Adds Count + 1 empty slots so the list can be indexed by an ID's integer value; with
            // 10 entries there would be 11 slots, indices 0 to 10. Every ID in the map must have a
            // value inside that range or the indexed assignment in the loop below throws, and
            // values with no entry keep an empty string.
            for (int i = 0, count = mGridViewColumnMap.Count + 1; i < count; i++)
            {
                mGridViewColumnNames.Add(string.Empty);
            }
            #endregion

            #region CreateMapping
            // now go through the dictionary and make the 'reverse lookup' dictionary
            this.mColumnToIDMap = new Dictionary<string, GridViewColumnNameIDs>();
            this.mAlternateColumnToIDMap = new Dictionary<string, GridViewColumnNameIDs>();
            string space = ' '.ToString();
            foreach (KeyValuePair<GridViewColumnNameIDs, string> kvp in mGridViewColumnMap)
            {
                // Positional lookup used by FindColumnString.
                mGridViewColumnNames[(int)kvp.Key] = kvp.Value;

                string name = kvp.Value;
                // Exact lookup keyed by the displayed text.
                this.mColumnToIDMap[name] = kvp.Key;

                // change names to be trimmed and without spaces
                name = name.Trim();
                // The alternate key is trimmed and has every space removed: "Max # Of Children"
                // becomes "Max#OfChildren" and " Bitmap" becomes "Bitmap". If two names collapse
                // to the same key, the later entry overwrites the earlier one.
                name = name.Replace(space, string.Empty);
                mAlternateColumnToIDMap[name] = kvp.Key;
            }
            #endregion
        }

        /// <summary>
        /// Finds the column ID based on its name
        /// </summary>
        /// <param name="name">the displayed column name</param>
        /// <returns>The column ID or Unknown if not found</returns>
        public GridViewColumnNameIDs GetColumnID(string name)
        {
            // Null or empty input returns Unknown without building the lookups.
            if (string.IsNullOrEmpty(name))
                return GridViewColumnNameIDs.Unknown;

            BuildColumnNameMap();

            // The exact name is tried first, then the spaceless key. The input itself is not
            // stripped, so "Unit Of Measure" and "UnitOfMeasure" both resolve, but " Unit Of
            // Measure" with a leading space matches neither; both dictionaries use the default
            // case-sensitive comparer.
            if (this.mColumnToIDMap.ContainsKey(name))
            {
                return mColumnToIDMap[name];
            }

            if (mAlternateColumnToIDMap.ContainsKey(name))
            {
                return mAlternateColumnToIDMap[name];
            }
            string.Format("Name '{0}' does not correspond to column ID", name);
            return GridViewColumnNameIDs.Unknown;
        }

        /// <summary>
        /// find the column index for the grid that corresponds with the grid column ID
        /// </summary>
        /// <param name="columnID"></param>
        /// <returns>-1 if the column is not found or does not exist</returns>
        public int FindColumnIndex(GridViewColumnNameIDs columnID)
        {
            // The ID is turned into its display name and the column collection is searched by that
            // name, so a column renamed away from its mapped text is not found.
            if (this.Columns == null)
                return -1;

            string str = FindColumnString(columnID);
            if (string.IsNullOrEmpty(str))
                return -1;

            return this.Columns.FindColumnIndex(str);
        }

        private string FindColumnString(GridViewColumnNameIDs columnID)
        {
            BuildColumnNameMap();

            // For values inside the list's range the list's answer is final, even when that slot
            // is empty; the dictionary is only consulted for values outside the range, such as
            // negative ones.
            int index = (int)columnID;
            if (index >=0 && index < mGridViewColumnNames.Count)
            {
                return mGridViewColumnNames[index];
            }

            if (mGridViewColumnMap.ContainsKey(columnID))
            {
                return mGridViewColumnMap[columnID];
            }

            return string.Empty;
        }
        #endregion

        #region Properties and Member Variables

        /// <summary>
        /// Created on first access, and only while the header is visible and at least one column
        /// exists; until then it returns null and creation is retried on each access. Once created,
        /// the same object is kept even if the header is later hidden.
        /// </summary>
        internal AFGridViewBase.UIAHeaderRow TheUIAHeaderRow
        {
            get
            {
                if (mUIAHeaderRow == null)
                {
                    // IsVisible().  Not exactly right because we may be scrolled down
                    // but not sure what the UIA has to do.
                    if (this.HeaderVisible && this.ColumnCount > 0)
                    {
                        mUIAHeaderRow = new UIAHeaderRow(this);
                    }
                }
                return mUIAHeaderRow;
            }
        }

        /// <summary>
        /// If the mouse clicks to start editing, an edit timer is used to decide
        /// if it is time to start editing or if the user double-clicked. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timerEditStart_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer one-shot, so each start leads to a single
            // UpdateGridControl call for the current cell.
            timerEditStart.Stop();
            UpdateGridControl(this.CurrentSelection as AFGridViewCell, this.mEditCellIsCurrentSelection, true, true);
        }
        #endregion

        #region Links

        /// <summary>
        /// Setup a dynamic link control
        /// </summary>
        /// <param name="parent">Control that is to hold the link</param>
        /// <param name="link">Link label control that will have its properties updated</param>
        /// <param name="text">Text to put on this link</param>
        /// <param name="toolTip">Tool tip that will be used</param>
        /// <param name="toolTipText">Tool tip Text</param>
        /// <param name="location">Where to put the link</param>
        /// <param name="handler">Event handler for click</param>
        internal static void SetUpLink(Control parent, LinkLabel link, string text, System.Windows.Forms.ToolTip toolTip, string toolTipText, System.Drawing.Point location, EventHandler handler)
        {
            // Null parent or link makes this do nothing. Any exception later is swallowed, so the
            // link may be left partly set up.
            if (parent == null || link == null)
            {
                return;
            }
            try
            {
                if (parent.Font != null)
                {
                    link.Font = parent.Font;
                }
                // AutoSize lets the link size itself to its text; callers read the resulting
                // Height to stack the next link below it.
                link.AutoSize = true;
                if (text == null)
                {
                    text = string.Empty;
                }
                link.Text = text;
                link.Location = location;
                link.Visible = true;
                if (handler != null)
                {
                    // Each call attaches the handler again, so a link that is set up repeatedly
                    // must be given a null handler; SetUpLinks does this for linkMore, while
                    // AddLinks always builds a fresh LinkLabel.
                    link.Click += handler;
                }
                // The link joins the parent's controls only once, so repeated setup of the same
                // link just moves and retexts it.
                if (!parent.Controls.Contains(link))
                {
                    link.Font = parent.Font;
                    parent.Controls.Add(link);
                }
                if (toolTip != null)
                {
                    if (toolTipText == null)
                    {
                        toolTipText = string.Empty;
                    }
                    // A null tooltip text is stored as empty rather than skipped.
                    toolTip.SetToolTip(link, toolTipText);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// True when linkMore is visible or any non-null generated link is visible; the loop stops
        /// at the first visible link.
        /// </summary>
        private bool EmptyLinksVisible
        {
            get
            {
                bool linksVisible = this.linkMore.Visible;
                if (!linksVisible)
                {
                    if (mAddedLinks != null)
                    {
                        if (mAddedLinks.Count > 0)
                        {
                            foreach (LinkLabel link in mAddedLinks)
                            {
                                if (link != null)
                                {
                                    if (link.Visible)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
                return linksVisible;
            }
        }


        /// <summary>
        /// Creates the text and controls for an empty list case.
        /// </summary>
        /// <returns></returns>
        private bool SetUpLinks()
        {
            // Returns whether AddEmptyListLinks showed help text. linkMore is placed at x = 20
            // just below the generated links and made visible with no handler, although
            // CheckLinkButtons hides it again right after this call.
            bool exists = false;
            try
            {
                int top = AddEmptyListLinks(out exists);

                System.Drawing.Point loc = new System.Drawing.Point(20, top);
                AFGridViewBase.SetUpLink(this,
                    linkMore, OSIsoft.AF.UI.Properties.Resources.LINK_More, this.toolTip, OSIsoft.AF.UI.Properties.Resources.TT_More,
                    loc, null);
            }
            catch (System.Exception)
            { }
            return exists;
        }

        /// <summary>
        /// Determines whether the grid is showing an empty list for which links may be offered.
        /// </summary>
        /// <returns></returns>
        private bool ValidEmptyList()
        {
            // DisallowEmptyListLinks vetoes everything; the extended-property, trait and
            // annotation modes each need a CollectionParent and no rows, and only ordinary lists
            // reach the AFListView checks.
            if (DisallowEmptyListLinks)
            {
                return false;
            }
            if (DisplayingExtendedProperties)
            {
                if (CollectionParent == null)
                {
                    return false;
                }
                return RowCount <= 0;
            }
            if (DisplayingTraits)
            {
                if (CollectionParent == null)
                {
                    return false;
                }
                return RowCount <= 0;
            }
            if (DisplayingAnnotations)
            {
                if (CollectionParent == null)
                {
                    return false;
                }
                return RowCount <= 0;
            }
            // Whether links may be offered in this list context is decided by AFListView, with
            // AllowEmptyListLinks passed through.
            if (!AFListView.ValidEmptyListContext(this, AFList, AFContext, AllowEmptyListLinks))
            {
                return false;
            }
            // A list AFListView considers empty-capable still fails when rows exist. One it
            // rejects is accepted anyway when there are no rows and the list has a parent: for
            // example an AFList with a Parent and 0 rows returns true here.
            bool validEmptyList = AFListView.ValidEmptyList(AFList);
            if (validEmptyList && RowCount > 0)
            {
                return false;
            }
            if (!validEmptyList && RowCount <= 0)
            {
                validEmptyList = AFList != null && AFList.Parent != null;
            }
            return validEmptyList;
        }

        /// <summary>
        /// Check the link buttons if the site is setup to allow a refresh.
        /// </summary>
        private void CheckLinkButtons()
        {
            // Rebuilds the empty-list area from scratch and swallows any exception, so a failure
            // leaves whatever state was reached.
            try
            {
                bool validEmptyList = this.ValidEmptyList();

                // remove the old buttons before redisplaying
                RemoveEmptyListLinks();

                bool showLinkMoreButton = false;

                bool securityReadOnly = this.IsSecurityReadOnly;

                bool isReadOnly = this.ReadOnly | securityReadOnly;

                // Links are only built for a qualifying empty list that is neither read-only, by
                // property or security, nor filtered.
                if (validEmptyList && !isReadOnly && !this.FilterActive)
                {
                    showLinkMoreButton = SetUpLinks();
                }

                bool linksAdded = mAddedLinks != null && mAddedLinks.Count > 0;

                // linkMore is hidden here whatever SetUpLinks did.
                linkMore.Visible = false;
                // This can hide help text that AddLinkHelpText just showed: if help text exists
                // but every menu item has an empty text or a MergeIndex of 0, no links are added
                // and the label is hidden, possibly to be replaced by the message below.
                labelHelp.Visible = (validEmptyList && showLinkMoreButton && !isReadOnly && linksAdded);
                afDropDownAttributeValueColumns.TabStop = (validEmptyList && !isReadOnly && linksAdded);

                if (!DisallowEmptyListLinks)
                {
                    // We still want readonly and other error messages
                    if (validEmptyList && !linksAdded)
                    {
                        // Reached only when the list qualifies but produced no links; a read-only
                        // grid, a case list, or an element template that forbids extension gets an
                        // explanatory message instead.
                        if (isReadOnly ||                  // site is read only, but case list might allow read only
                            AFListView.ValidCaseList(AFContext, AFList) || // broken is case is False so seems backwards but not
                            !AllowElementToExtend())    // does not allow element to extend
                        {
                            // The message source follows the display mode; traits use the general
                            // read-only text.
                            string message = null;

                            if (DisplayingExtendedProperties)
                            {
                                message = EmptyListAction.GetExtendedPropertiesSecurityText();
                            }
                            else if (DisplayingAnnotations)
                            {
                                message = EmptyListAction.GetAnnotationsSecurityText(this.AFObject);
                            }
                            else
                            {
                                message = EmptyListAction.GetReadOnlyHelpText(this.AFObject, this.AFList, this.AFFilter, this.mErrorStatus);
                            }
                            if (!string.IsNullOrEmpty(message))
                            {
                                labelHelp.Text = message;
                                labelHelp.Visible = true;
                                // The label is placed just under the header at x = 20; the
                                // returned bottom position is not needed here.
                                SetLabelHelpLocation(this.GetLinkTop());
                                // In this branch no links were added, so the flag passed is false
                                // and only the label is resized.
                                this.CheckLabelHelpSize(mAddedLinks != null && mAddedLinks.Count != 0);
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Returns false only when the list holds ports or attributes, its parent is an
        /// AFBaseElement with a template, and that template disallows extension; every other case,
        /// including a null list, returns true.
        /// </summary>
        private bool AllowElementToExtend()
        {
            if (this.AFList == null)
            {
                return true;
            }
            if (this.AFList.ItemIdentity != AFIdentity.Port && this.AFList.ItemIdentity != AFIdentity.Attribute)
            {
                return true;
            }
            OSIsoft.AF.Asset.AFBaseElement afElement = this.AFList.Parent as OSIsoft.AF.Asset.AFBaseElement;
            if (afElement == null)
            {
                return true;
            }
            if (afElement.Template == null)
            {
                return true;
            }
            return afElement.Template.AllowElementToExtend;
        }

        /// <summary>
        /// Copy the properties of linkMore to the passed control
        /// </summary>
        /// <param name="link"></param>
        private void CopyLinkMoreProperties(System.Windows.Forms.LinkLabel link)
        {
            // Gives each generated link linkMore's tab, IME, size and margin settings; because
            // SetUpLink then turns AutoSize on, the copied size is replaced by one fitted to the
            // link's text.
            if (link == null)
            {
                return;
            }
            link.TabStop = this.linkMore.TabStop;
            link.AutoSize = this.linkMore.AutoSize;
            link.ImeMode = this.linkMore.ImeMode;
            link.Size = this.linkMore.Size;
            link.Margin = this.linkMore.Margin;
        }

        /// <summary>
        /// Indicates whether to contend we are read only. 
        /// </summary>
        private bool MenuReadOnly
        {
            get
            {
                // A context menu that is not an AFMenu adds nothing; then only the grid's own
                // ReadOnly counts.
                AFMenu afCmds = this.ContextMenuStrip as AFMenu;
                return this.ReadOnly || (afCmds != null && afCmds.ReadOnly);
            }
        }

        /// <summary>
        /// Sets the location and adds in its margins
        /// </summary>
        /// <param name="top"></param>
        /// <returns></returns>
        private int SetLabelHelpLocation(int top)
        {
            // Negative positions are clamped to 0.
            if (top < 0)
            {
                top = 0;
            }
            top = top + this.labelHelp.Margin.Top;
            System.Drawing.Point loc = new System.Drawing.Point(20, top);
            this.labelHelp.Location = loc;
            // Returns the y just below the label; Margin.Top is counted before and after the
            // label. With top 22, margins 3 and 3, and height 13, the label sits at 25 and 44 is
            // returned.
            top = top + this.labelHelp.Height + this.labelHelp.Margin.Top + this.labelHelp.Margin.Bottom;
            return top;

        }


        /// <summary>
        /// Adds the no data appropriate links to the view
        /// </summary>
        /// <returns>The top position below the added help text and links</returns>
        private int AddEmptyListLinks(out bool labelHelpVisible)
        {
            // The out flag starts false so every early return reports no help text.
            labelHelpVisible = false;

            // Layout begins below the header, or at 0 when no header is shown.
            int initialTop = GetLinkTop();
            int top = initialTop;

            // The list is created before any early return so later callers such as AddLinks can
            // rely on it being non-null after this call.
            if (mAddedLinks == null)
            {
                mAddedLinks = new List<LinkLabel>();
            }

            // Validity is checked again here, so this method can be called without
            // CheckLinkButtons having done so.
            if (!this.ValidEmptyList())
            {
                return top;
            }

            IAFList list = this.AFList;

            bool extendedProperties = this.DisplayingExtendedProperties;
            bool annotationProperties = false;
            annotationProperties = this.DisplayingAnnotations;

            // In plain list mode a null AFList leaves nothing to offer.
            if (!extendedProperties && !annotationProperties && list == null && !this.DisplayingTraits)
            {
                return top;
            }

            // In the list branch below, list is known to be non-null because of the check above,
            // so the 0 fallback only arises in the other modes, where itemType is not used.
            AFIdentity itemType = list != null ? list.ItemIdentity : 0;

            EmptyListAction emptyListAction = null;

            // Discover the action type. 
            if (extendedProperties)
            {
                emptyListAction = EmptyListAction.GetExtendedPropertiesEmptyListAction();
            }
            else if (this.DisplayingTraits)
            {
                emptyListAction = EmptyListAction.GetTraitEmptyListAction();
            }
            else if (annotationProperties)
            {
                emptyListAction = EmptyListAction.GetAnnotationsEmptyListAction();
            }
            else
            {
                emptyListAction = EmptyListAction.GetEmptyListAction(itemType);
            }

            // Without an action the label is hidden and the header position returned, with no
            // links.
            if (emptyListAction == null)
            {
                this.labelHelp.Visible = false;
                return top; // no data for this grid (means not going to handle)
            }

            List<ToolStripMenuItem> items = null;

            // The grid's own menu is preferred; in the three property modes the enclosing page's
            // menu is the fallback, mode-specific options are added to it, and only then are the
            // allowable commands asked for. If no menu is found in those modes, items stays null.
            AFMenu afCmds = this.ContextMenuStrip as AFMenu;
            if (extendedProperties)
            {
                if (afCmds == null)
                {
                    afCmds = this.GetExtendedPropertiesParentMenu();
                }
                if (afCmds != null)
                {
                    this.AddExtendedPropertyMenuOptions(afCmds);

                    // Let the class populate.

                    items = emptyListAction.AllowableExtendedPropertiesMenuCommands(this.AFObject, this.AFContext, this.AFFilter, this.CollectionParent, this.AFPath, this.MenuReadOnly, afCmds);
                }
            }
            else if (this.DisplayingTraits)
            {
                if (afCmds == null)
                {
                    afCmds = this.GetTraitParentMenu();
                }
                if (afCmds != null)
                {
                    this.AddTraitMenuOptions(afCmds);

                    // Let the class populate.

                    items = emptyListAction.AllowableTraitMenuCommands(this.AFObject, this.AFContext, this.AFFilter, this.CollectionParent, this.AFPath, this.MenuReadOnly, afCmds);
                }
            }
            else if (annotationProperties)
            {
                if (afCmds == null)
                {
                    afCmds = this.GetAnnotationsParentMenu();
                }
                if (afCmds != null)
                {
                    this.AddAnnotationMenuOptions(afCmds);

                    // Let the class populate.

                    items = emptyListAction.AllowableAnnotationsMenuCommands(this.AFObject, this.AFContext, this.AFFilter, this.CollectionParent, this.AFPath, this.MenuReadOnly, afCmds);
                }
            }
            else
            {
                // Safe to read list.Parent here because list is non-null in this branch; the menu
                // is passed even when it is null.
                items = emptyListAction.AllowableMenuCommands(this.AFObject, list, AFContext, AFFilter, list.Parent, AFPath, MenuReadOnly, afCmds, this.mErrorStatus);
            }


            // Help text goes first so the links stack beneath it; top is advanced past the label
            // only when text was shown.
            AddLinkHelpText(ref labelHelpVisible, ref top, emptyListAction);

            // When items is null or empty, AddLinks hides the label that AddLinkHelpText may just
            // have shown.
            top = AddLinks(top, items);
            return top;
        }

        /// <summary>
        /// Only in extended-property mode with a CollectionParent; returns the enclosing
        /// extended-properties page's menu when it is an AFMenu, otherwise null.
        /// </summary>
        private AFMenu GetExtendedPropertiesParentMenu()
        {
            if (!this.DisplayingExtendedProperties)
            {
                return null;
            }

            if (this.CollectionParent != null)
            {
                Control parent = FindParentControl(Parent, typeof(PropertyPage.AFExtendedPropertiesPage));
                PropertyPage.AFExtendedPropertiesPage page = parent as PropertyPage.AFExtendedPropertiesPage;
                if (page != null)
                {
                    return page.ContextMenuStrip as AFMenu;
                }
            }
            return null;
        }

        /// <summary>
        /// Same search as for extended properties, for the annotations page.
        /// </summary>
        private AFMenu GetAnnotationsParentMenu()
        {
            if (!this.DisplayingAnnotations)
            {
                return null;
            }

            if (this.CollectionParent != null)
            {
                Control parent = FindParentControl(Parent, typeof(PropertyPage.AFAnnotationsPage));
                PropertyPage.AFAnnotationsPage page = parent as PropertyPage.AFAnnotationsPage;
                if (page != null)
                {
                    return page.ContextMenuStrip as AFMenu;
                }
            }
            return null;
        }

        /// <summary>
        /// Same search, for the attribute traits page.
        /// </summary>
        private AFMenu GetTraitParentMenu()
        {
            if (!this.DisplayingTraits)
            {
                return null;
            }

            if (this.CollectionParent != null)
            {
                Control parent = FindParentControl(Parent, typeof(PropertyPage.AFAttributeTraitsPage));
                PropertyPage.AFAttributeTraitsPage page = parent as PropertyPage.AFAttributeTraitsPage;
                if (page != null)
                {
                    return page.ContextMenuStrip as AFMenu;
                }
            }
            return null;
        }


        /// <summary>
        /// Walks up the parent chain from the given control, inclusive, and matches the exact
        /// runtime type, so a subclass of the requested page does not match; callers start from the
        /// grid's Parent, so the grid itself is never returned.
        /// </summary>
        private static Control FindParentControl(Control control, Type type)
        {
            if (control == null || type == null)
            {
                return null;
            }

            if (control.GetType() == type)
            {
                return control;
            }

            if (control.Parent == null)
            {
                return null;
            }
            return FindParentControl(control.Parent, type);
        }


        /// <summary>
        /// Does nothing while the label is hidden, and swallows any exception.
        /// </summary>
        private void CheckLabelHelpSize(bool updateLinkLocations)
        {
            try
            {
                if (!this.labelHelp.Visible)
                {
                    return;
                }
                // The wrapping width leaves the label's left offset on both sides: with a client
                // width of 400 and Left of 20, text wraps at 360.
                Size size = new Size(ClientSize.Width - (this.labelHelp.Left * 2), ClientSize.Height);
                Size desiredSize = System.Windows.Forms.TextRenderer.MeasureText(this.labelHelp.Text, this.labelHelp.Font, size, TextFormatFlags.WordBreak);

                Size size2 = this.labelHelp.GetPreferredSize(desiredSize);
                this.labelHelp.Size = size2;
                // When asked, visible links are restacked under the resized label, each placed
                // after its own top margin and followed by its bottom margin; hidden links keep
                // their positions.
                if (updateLinkLocations && mAddedLinks != null &&
                    mAddedLinks.Count > 0)
                {
                    int top = this.labelHelp.Bottom + this.labelHelp.Margin.Bottom;
                    foreach (LinkLabel link in mAddedLinks)
                    {
                        if (link != null && link.Visible)
                        {
                            link.Top = top + link.Margin.Top;
                            top = link.Bottom + link.Margin.Bottom;
                        }
                    }
                }
            }
            catch (System.Exception)
            { }
        }

        /// <summary>
        /// The caller has already checked emptyListAction for null. Empty help text hides the label
        /// and leaves both top and the flag unchanged.
        /// </summary>
        private void AddLinkHelpText(ref bool labelHelpVisible, ref int top, EmptyListAction emptyListAction)
        {
            if (!String.IsNullOrEmpty(emptyListAction.HelpText))
            {
                this.labelHelp.ForeColor = this.mHelpForeColor;
                this.labelHelp.BackColor = System.Drawing.Color.Transparent;
                // A pending error status overrides the normal help colours with dark red on white.
                if (!String.IsNullOrEmpty(this.mErrorStatus))
                {
                    this.labelHelp.ForeColor = System.Drawing.Color.DarkRed;
                    this.labelHelp.BackColor = System.Drawing.Color.White;
                }
                this.labelHelp.Visible = true;
                this.labelHelp.Text = emptyListAction.HelpText;
                // The size is fixed before positioning so SetLabelHelpLocation can use the new
                // height when computing the next top.
                this.CheckLabelHelpSize(mAddedLinks != null && mAddedLinks.Count != 0);
                top = this.SetLabelHelpLocation(top);
                labelHelpVisible = true;
            }
            else
            {
                this.labelHelp.Visible = false;
            }
        }

        /// <summary>
        /// One link per non-null item that has text and a MergeIndex above 0; other items are
        /// skipped without using vertical space. Relies on mAddedLinks having been created by
        /// AddEmptyListLinks.
        /// </summary>
        private int AddLinks(int top, List<ToolStripMenuItem> linkItems)
        {

            if (linkItems != null && linkItems.Count > 0)
            {
                // now create those links for any item with a menu item

                foreach (ToolStripMenuItem menu in linkItems)
                {
                    if (menu != null)
                    {
                        if (!String.IsNullOrEmpty(menu.Text))
                        {
                            if (menu.MergeIndex > 0)
                            {
                                // The MergeIndex is stored as an int in Tag; link_Click treats any
                                // int Tag as an AFMenu.MenuCommand, so the menu items' merge
                                // indexes carry the command values.
                                LinkLabel newLink = new LinkLabel();
                                // component tag used to store menu command
                                newLink.Tag = menu.MergeIndex;
                                // Name and tab index come from the current top, for example
                                // "LINK44", so links later in the stack get higher tab indexes.
                                newLink.Name = String.Format("LINK{0}", top);
                                newLink.TabIndex = top;
                                CopyLinkMoreProperties(newLink);

                                System.Drawing.Point loc = new System.Drawing.Point(20, top);
                                // The menu's hotkey marker is stripped from the text, and the menu
                                // item's tooltip is reused.
                                AFGridViewBase.SetUpLink(this, newLink, AFMenu.StripHotKey(menu.Text), this.toolTip, menu.ToolTipText,
                                    loc, new System.EventHandler(link_Click));

                                mAddedLinks.Add(newLink);
                                // The next link starts below this one's auto-sized height plus
                                // both margins.
                                top = top + newLink.Height + newLink.Margin.Top + newLink.Margin.Bottom;
                            }
                        }
                    }
                }
            }
            else
            {
                // With no commands there is nothing for the help text to introduce, so it is
                // hidden.
                this.labelHelp.Visible = false;
            }

            return top;
        }

        /// <summary>
        /// Removes the controls that were added from a no data situation
        /// </summary>
        private void RemoveEmptyListLinks()
        {
            // If the grid has no child controls, this returns without clearing mAddedLinks.
            if (this.Controls == null || this.Controls.Count <= 0)
            {
                return;
            }
            if (mAddedLinks == null || mAddedLinks.Count <= 0)
            {
                return;
            }

            // Focus is sampled before removal, because removing the focused link moves focus.
            bool setFocus = this.ContainsFocus;
            foreach (LinkLabel link in mAddedLinks)
            {
                if (link != null)
                {
                    // Unsubscribing with a new delegate works because delegates compare equal by
                    // target and method.
                    link.Click -= new System.EventHandler(link_Click);
                    try
                    {
                        this.Controls.Remove(link);
                        link.Dispose();
                    }
                    catch (System.Exception)
                    { }
                    finally
                    {
                        // When the grid held focus, focus restoration is requested through the
                        // post-process event; this runs once for each link.
                        if (setFocus)
                        {
                            this.SetFocusAfterLinkSelection = true;
                        }
                    }

                }
            }
            // Clearing keeps EmptyLinksVisible and later rebuilds from seeing disposed links.
            mAddedLinks.Clear();
        }

        private void link_Click(object sender, System.EventArgs e)
        {
            LinkLabel theLink = sender as LinkLabel;
            if (theLink == null)
            {
                return;
            }
            try
            {
                // linkMore opens the context menu just below itself; every other link runs the
                // command stored in its Tag.
                if (object.Equals(theLink, linkMore))
                {
                    // do nothing while the menu is open
                    if (this.ContextMenuStrip != null)
                    {
                        if (this.ContextMenuStrip.Visible)
                        {
                            return;
                        }
                    }
                    // Check for pop-up menu for page, being careful not to block OK
                    AFMenu afCmds = this.ContextMenuStrip as AFMenu;
                    if (afCmds == null && this.DisplayingExtendedProperties)
                    {
                        afCmds = this.GetExtendedPropertiesParentMenu();
                    }
                    if (afCmds == null && this.DisplayingAnnotations)
                    {
                        afCmds = GetAnnotationsParentMenu();
                    }
                    if (afCmds != null)
                    {
                        try
                        {
                            // force grid to leave edit mode

                            ApplicationKeyPressed = true;
                             
                            // The menu appears two pixels below linkMore's bottom edge, aligned
                            // with its left side.
                            afCmds.Show(this, new System.Drawing.Point(linkMore.Left, linkMore.Bottom + 2));
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
                else
                {
                    // A link without an int Tag does nothing.
                    if (!(theLink.Tag is int))
                    {
                        return;
                    }
                    // The link's own mouse-up still follows its Click, and the command's sheet and
                    // the list's reload dispose the link, so the command runs once the click is done.
                    if (e != null)
                    {
                        // The re-posted call passes a null event argument, which is what lets the
                        // second pass run the command; calling this directly with null runs it at
                        // once.
                        this.BeginInvoke(new EventHandler(link_Click), theLink, null);
                        return;
                    }
                    try
                    {
                        try
                        {
                            this.Cursor = Cursors.WaitCursor;
                            // The int stored from the menu item's MergeIndex is read back as the
                            // command enum.
                            AFMenu.MenuCommand cmd = (AFMenu.MenuCommand)theLink.Tag;

                            if (cmd == AFMenu.MenuCommand.NewExtendedProperty)
                            {
                                this.AddExtendedProperty();
                            }
                            else if (cmd == AFMenu.MenuCommand.AddTrait)
                            {
                                // AddTrait only acts when the context is the Forecast trait class;
                                // any other context leaves the click without effect.
                                if ((AFAttributeTraitClass)this.AFContext == AFAttributeTraitClass.Forecast)
                                {
                                    this.AddTrait(OSIsoft.AF.Asset.AFAttributeTrait.Forecast);
                                }
                            }
                            else if (cmd == AFMenu.MenuCommand.NewAnnotation)
                            {
                                this.AddAnnotation();
                            }

                            else
                            {
                                bool showProperties = false;
                                bool showPropertiesDefaults = false;
                                // ShowProperties fills the two flags, but only its return value is
                                // passed on.
                                bool okProps = this.ShowProperties(cmd, ref showProperties, ref showPropertiesDefaults);
                                // The command targets the search object when one is set, otherwise
                                // the list; the parent is the list's parent, or the collection
                                // parent when there is no list.
                                AFOperations.PerformCommand(this, cmd, this.AFSearchBase != null ? (object)this.AFSearchBase : AFList, AFContext, AFFilter, AFPath, (AFList != null) ? AFList.Parent : this.CollectionParent, okProps, this.ReadOnly);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // Command failures are reported here; failures elsewhere fall through
                            // to DisplayErrorMessage in the outer handler.
                            DrawingHelper.DisplayErrorMessage(this, null, null, ex.Message);
                        }
                    }
                    finally
                    {
                        // Runs whether or not the command failed, so the cursor is always restored
                        // and focus handling is always scheduled.
                        this.SetFocusAfterLinkSelection = true;
                        this.Cursor = Cursors.Default;
                    }
                }
            }
            catch (System.Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// Some menu options may cause the entire screen to refresh and the grid may not be the only place effected
        /// set focus to the grid if any links were used
        /// </summary>
        protected bool SetFocusAfterLinkSelection
        {
            get
            {
                return mSetFocusAfterLinkSelection;
            }
            set
            {
                // Only setting true raises the post-process event; setting false just clears the
                // flag.
                mSetFocusAfterLinkSelection = value;
                if (value == true)
                {
                    this.SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// Some menu options may cause the entire screen to refresh and the buttons (gray links stuff
        /// needs to be checked
        /// </summary>
        protected bool CheckTheLinksButtons
        {
            get
            {
                return mCheckTheLinksButtons;
            }
            set
            {
                // Same pattern: true both records the request and raises the post-process event.
                mCheckTheLinksButtons = value;
                if (value)
                {
                    this.SetPostProcessEvent();
                }
            }
        }

        /// <summary>
        /// This timer is used to check the gray links after an event has completed to allow it to finish up
        /// otherwise the CheckLinkButtons call may be invalid
        /// </summary>
        private void StartLinksTimer()
        {
            // The timer is created once and reused.
            if (this.mLinksTimer == null)
            {
                this.mLinksTimer = new System.Windows.Forms.Timer();
                this.mLinksTimer.Tick += new System.EventHandler(this.mLinksTimer_Tick);
                // A Windows Forms timer ticks through the message loop, so even a 10 ms interval
                // lets the current event finish before the check runs.
                this.mLinksTimer.Interval = 10; // actually happens in deferred mode, allows event to finish
            }
            // Stopping before starting restarts the countdown, so several calls in quick
            // succession result in one CheckLinkButtons after the last.
            this.mLinksTimer.Stop();
            this.mLinksTimer.Start();
        }

        /// <summary>
        /// Timer expiration, check gray links
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mLinksTimer_Tick(object sender, System.EventArgs e)
        {
            // Stopping first makes each start produce one check.
            this.mLinksTimer.Stop();
            this.CheckLinkButtons();
        }

        /// <summary>
        /// If there is a header, we need to start the link (gray out) buttons after it. 
        /// </summary>
        /// <returns></returns>
        private int GetLinkTop()
        {
            // Links and help text begin at the header's height when a header is shown, or at 0
            // otherwise.
            int top = 0;
            if (this.HeaderVisible)
            {
                top = this.HeaderHeight;
            }
            return top;
        }
        /// <summary>
        /// In a deferred mode, the links cannot be setup until after loading is done
        /// </summary>
        protected void FinishLoad()
        {
            // Setting the property raises the post-process event, through which the links are
            // rebuilt once loading is done.
            CheckTheLinksButtons = true;
        }
        #endregion

        #region Group Collapse/Expansion Save/Restore

        /// <summary>
        /// Save the expanded state of grouped rows in an AFGridView.
        /// Updates an in-memory expanded state table.
        /// </summary>
        /// <param name="grid"></param>
        private static void SaveCategoryGroupState(AFGridViewBase grid)
        {
            // Records, for each top-level group row, whether it is expanded, keyed by its category
            // string. The table is static and shared by every grid, so the same category in two
            // grids shares one entry, with the last save winning.
            if (grid == null)
            {
                return;
            }

            // Nothing is saved unless categories are shown, grouping is set and rows exist.
            if (!grid.ShowCategories)
            {
                return;
            }
            if (!grid.GroupingIsSet)
            {
                return;
            }

            if (grid.RowCount <= 0)
            {
                return;
            }

            try
            {
                AFGridViewRows top = grid.GetTopLevelRows();
                if (top != null)
                {
                    if (top.Count > 0)
                    {
                        // The shared table is created on the first save that has rows to record.
                        if (mCategoryGroupRowExpansionState == null)
                        {
                            mCategoryGroupRowExpansionState = new Dictionary<string, bool>();
                        }
                        foreach (AFGridViewRow child in top)
                        {
                            // Ordinary rows and group rows without a category ID are skipped; an
                            // existing entry for an ID is overwritten.
                            if (child != null && child.IsGroupRow)
                            {
                                string categoryString = GetCategoryID(child);
                                if (!string.IsNullOrEmpty(categoryString))
                                {
                                    mCategoryGroupRowExpansionState[categoryString] = child.ItemsOpened;
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }
        #endregion
    }
}
