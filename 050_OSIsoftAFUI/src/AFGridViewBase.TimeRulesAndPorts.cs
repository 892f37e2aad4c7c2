/*
 * Fills and refreshes grid rows for analysis rules, time rules and ports, as part of the shared
 * grid base class. The Display methods save the selection, clear rows and columns, register the
 * owning object through AddObjectEvent, add the columns and then add one row per valid item. Each
 * AddRow builds a row for one item and fills its cells through an UpdateRow overload, which writes
 * cells in the same order the matching Add…Columns method created the columns. The UpdateRow
 * overloads that take an item and an index list find the rows through FindTagRowIndex, refresh
 * each one and invalidate it so it repaints. Ports can instead be shown in groups, one group row
 * per template in the inheritance chain, with selection and sort order carried across the rebuild.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.Modeling;
using System.Collections.Generic;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// AFGridView list control, all the GridView controls should inherit from this class
    /// </summary>
    public partial class AFGridViewBase : AFPropertyPage
    {
        #region AFAnalysisRules

        /// <summary>
        /// Finds the indices of rows with Items
        /// </summary>
        /// <param name="analysisRules"></param>
        /// <param name="bFindFirstAndStop"></param>
        /// <returns></returns>
        protected ArrayList FindTagRowIndex(AFNamedCollectionList<AFAnalysisRule> analysisRules, bool bFindFirstAndStop)
        {
            // Scans from the last row to the first, so with bFindFirstAndStop the single index
            // returned is the highest matching row. Example: matches at rows 1 and 3 give [3, 1],
            // or [3] when stopping at the first hit. Returns null instead of an empty list when
            // nothing matches, so callers test for null.
            ArrayList rowIndexes = new ArrayList();
            if (analysisRules != null)
            {
                int count = RowCount;
                AFGridViewRows rows = Rows;
                for (int rowIndex = count - 1; rowIndex >= 0; rowIndex--)
                {
                    // The as-cast yields null for rows tagged with anything other than an analysis
                    // rule, so those rows are skipped.
                    AFAnalysisRule analysisRule = rows[rowIndex].Tag as AFAnalysisRule;
                    if (analysisRule != null && analysisRules.Contains(analysisRule))
                    {
                        rowIndexes.Add(rowIndex);
                        if (bFindFirstAndStop)
                        {
                            break;
                        }
                    }
                }

                if (rowIndexes.Count > 0)
                {
                    return rowIndexes;
                }
            }
            return null;
        }

        /// <summary>
        /// Updates the <see cref="AFAnalysisRule" /> display info
        /// </summary>
        /// <param name="analysisRule"></param>
        /// <param name="rowIndexes"></param>
        protected void UpdateRow(AFAnalysisRule analysisRule, ArrayList rowIndexes)
        {
            // With no index list given, only the first match is looked up. The (object) cast picks
            // the single-item FindTagRowIndex overload, not the collection overload above.
            if (!AFValid(analysisRule)) return;

            if (rowIndexes == null)
            {
                rowIndexes = FindTagRowIndex((object)analysisRule, true);
                if (rowIndexes == null)
                {
                    return;
                }
            }

            // to prevent multiple exceptions from being thrown
            bool bExceptionOccurred = false;

            int count = RowCount;
            AFGridViewRows rows = Rows;
            for (int i = 0; i < rowIndexes.Count; i++)
            {
                int rowIndex = (int)rowIndexes[i];
                // Indexes from the caller are checked against the current RowCount, so an
                // out-of-range value is skipped instead of indexing past Rows.
                if ((rowIndex >= 0) && (rowIndex <= (count - 1)))
                {
                    // Each row has its own try block, so a failure while refreshing one row does
                    // not stop the rows after it.
                    try
                    {
                        AFGridViewRow row = rows[rowIndex];
                        if (row != null) 
						{ 
							UpdateRow(row, analysisRule);
							// Invalidating after the cells change makes the grid repaint this row.
							InvalidateRow(rowIndex); 
						}
                    }
                    catch (Exception ex)
                    {
                        if (!bExceptionOccurred) { bExceptionOccurred = true; }
                    }
                }
            }


        }

        #endregion // AFAnalysisRules

        #region AFTimeRules

        /// <summary>
        /// Displays AFTimeRules
        /// </summary>
        protected AFGridViewRow DisplayAFTimeRules(IAFList list)
        {
            // Returns the last row added, or null when the list is not valid or holds no valid
            // time rule.
            AFGridViewRow row = null;
            if (!AFValid(list)) return row;

            try
            {
                // Selection is saved before the grid is cleared. The flag stays true while rows
                // are added and is cleared in the finally block before RestoreSelectedState, so
                // the restore runs once, even if adding a row throws.
                IgnoreRestoreSelectedState = true;
                SaveSelectedState(false);
                ClearAllRowsAndColumns();

                AddObjectEvent(CollectionParent);
                // Columns must exist before rows are added, because UpdateRow writes cells by
                // column index.
                AddTimeRuleColumns();

                foreach (AFTimeRule item in list)
                {
                    if (AFValid(item))
                    {
                        row = AddRow(item);
                    }
                }
            }
            finally
            {
                IgnoreRestoreSelectedState = false;
                // Row indexes are renumbered after all rows are in place, before the saved
                // selection is restored.
                SetRowIndexes();
                RestoreSelectedState();
            }

            return row;
        }

        protected void AddTimeRuleColumns()
        {
            // Marks the last column already present as the last bitmap column; when no columns
            // exist this is -1.
            Columns.LastBitmapColumnIndex = Columns.Count - 1;

            int iAdd;

            iAdd = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Name), Properties.Resources.MENU_Name, true));
            // Columns.Add returns a negative index on failure, so the Name column settings are
            // applied only when it was added.
            if (iAdd >= 0)
            {
                // exempt the Name column from being hidden.
                VisibilityExemptColumnIndex = iAdd;

                // We will set the last label column width for optimal appearance
                Columns[iAdd].ShowTreeImage = true;
            }

            // Set right after Name is added, so Count - 1 is the Name column: it becomes the
            // fixed-size column and the initial sort column.
            Columns.FixedSizedColumnIndex = Columns.Count - 1;
            InitialSortIndex = Columns.Count - 1;

            iAdd = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Description), Properties.Resources.MENU_Description, true));
            SetColumnVisibility(iAdd, true);

            // Settings is a text-with-dialog column; its text is made read-only below and its
            // dialog button gets the settings tooltip.
            iAdd = Columns.Add(CreateTextDialogColumn(FindColumnString(GridViewColumnNameIDs.Settings), Properties.Resources.MENU_Settings, false));
            SetColumnVisibility(iAdd, true);

            SetColumnWidths();
            // Clearing mViewableColumns after the widths are set discards any list kept from the
            // previous column set.
            mViewableColumns.Clear();
            DialogTextReadOnly = true;
            afTextButtonCtrl.DialogButtonToolTip = Properties.Resources.TITLE_Settings;
        }

        /// <summary>
        /// Time rules have no child rows; nothing is added
        /// </summary>
        /// <param name="timeRule"></param>
        /// <param name="row"></param>
        /// <param name="bThisRowOnly"></param>
        /// <returns></returns>
        private bool AddTimeRuleChildren(AFTimeRule timeRule, AFGridViewRow row, bool bThisRowOnly)
        {
			// Always returns false, because time rule rows never get child rows (UpdateRow also
			// sets HasChildren to false).
			return false;
        }

        protected void UpdateRow(AFGridViewRow row, AFTimeRule timeRule)
        {
            // Cells are filled in the order AddTimeRuleColumns created them: Name at 0,
            // Description at 1, Settings at 2. Each cell has its own try/catch/finally, so a
            // failing property shows as an error in that cell while iCol still advances and later
            // cells stay aligned.
            if (row == null || !AFValid(timeRule)) { return; }

            // Clear Error
            row.ClearSafeStrings();

            int iCol = 0;
            // Only the Settings cell uses this flag. Name and Description are always passed true
            // in the same argument position.
            bool bReadonly = IsReadOnly(timeRule);

            try
            {
                // When no state image key is found, the row keeps its current tree image.
                string iconKey = AFImageList.GetStateImageKey(AFImageList.ImageListAFObject20, timeRule);

                if (!String.IsNullOrEmpty(iconKey))
                {
                    row.TreeImage = AFImageList.ImageListAFObject20.Images[iconKey];
                }

                // Name
                try
                {
                    SetTextCell(row, iCol, timeRule.Name, true);
                }
                catch (Exception ex) { SetErrorCell(row, iCol, ex); }
                finally { ++iCol; }

                // Description
                try
                {
                    SetTextCell(row, iCol, timeRule.Description, true);
                }
                catch (Exception ex) { SetErrorCell(row, iCol, ex); }
                finally { ++iCol; }

                // Settings
                try
                {
                    // A null ConfigString is shown as an empty Settings cell.
                    string sText = (timeRule.ConfigString != null) ? (timeRule.ConfigString) : (String.Empty);
                    SetTextCell(row, iCol, sText, bReadonly);
                }
                catch (Exception ex) { SetErrorCell(row, iCol, ex); }
                finally { ++iCol; }

                row.HasChildren = false;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Nesting happens only when no row filter is active. A given parent row switches the grid
        /// into tree mode and takes this row as a child. The parent is then refreshed, with its Tag
        /// read as a time rule.
        /// </summary>
        protected void FixUpParent(AFGridViewRow row, AFTimeRule timeRule, AFGridViewRow parentRow)
        {
            if (row == null || !AFValid(timeRule)) { return; }
            if (FilterRows == null)
            {
                if (parentRow != null)
                {
                    UseLikeATree = true;
                    AddToParent(parentRow, row);
                }

                if (parentRow != null)
                {
                    UpdateRow(parentRow, parentRow.Tag as AFTimeRule);
                }
            }
        }

        /// <summary>
        /// Adds a AFTimeRule row
        /// </summary>
        /// <param name="timeRule"></param>
        protected AFGridViewRow AddRow(AFTimeRule timeRule)
        {
            return AddRow(timeRule, null);
        }

        /// <summary>
        /// Adds a AFTimeRule row
        /// </summary>
        /// <param name="timeRule"></param>
        /// <param name="parentRow"></param>
        protected AFGridViewRow AddRow(AFTimeRule timeRule, AFGridViewRow parentRow)
        {
            // Order of steps: create the row, initialise it with the time rule, add it to the
            // grid, nest it under parentRow if needed, and only then fill its cells. Any exception
            // is reported through DisplayErrorMessage, and the row built so far (or null if
            // creation failed) is still returned.
            if (!AFValid(timeRule)) { return null; }

            AFGridViewRow row = null;
            try
            {
                row = new AFGridViewRow(this);
                IntializeRow(row, timeRule);
                // New rows start with ItemsOpened false.
                row.ItemsOpened = false;
                AddRow(row);

                // fix up parent if needed
                FixUpParent(row, timeRule, parentRow);

                UpdateRow(row, timeRule);
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(this, null, null, ex, false);
            }
            return row;
        }

		/// <summary>
		/// Finds the indices of rows with Items
		/// </summary>
		/// <param name="timeRules"></param>
		/// <param name="bFindFirstAndStop"></param>
		/// <returns></returns>
		protected ArrayList FindTagRowIndex(AFNamedCollectionList<AFTimeRule> timeRules, bool bFindFirstAndStop)
		{
			// Same reverse scan as the analysis-rule overload: the highest matching index comes
			// first, and no match gives null.
			ArrayList rowIndexes = new ArrayList();
			if (timeRules != null)
			{
				int count = RowCount;
				AFGridViewRows rows = Rows;
				for (int rowIndex = count - 1; rowIndex >= 0; rowIndex--)
				{
					AFTimeRule timeRule = rows[rowIndex].Tag as AFTimeRule;
					if (timeRule != null && timeRules.Contains(timeRule))
					{
						rowIndexes.Add(rowIndex);
						if (bFindFirstAndStop)
						{
							break;
						}
					}
				}

				if (rowIndexes.Count > 0)
				{
					return rowIndexes;
				}
			}
			return null;
		}

		/// <summary>
		/// Updates the <see cref="AFTimeRule" /> display text
		/// </summary>
		/// <param name="timeRule"></param>
		/// <param name="rowIndexes"></param>
		protected void UpdateRow(AFTimeRule timeRule, ArrayList rowIndexes)
		{
			// With no index list, only the first matching row (the highest index) is refreshed.
			if (!AFValid(timeRule)) return;

			if (rowIndexes == null)
			{
				rowIndexes = FindTagRowIndex((object)timeRule, true);
				if (rowIndexes == null)
				{
					return;
				}
			}

			// to prevent multiple exceptions from being thrown
			bool bExceptionOccurred = false;

			int count = RowCount;
			AFGridViewRows rows = Rows;
			for (int i = 0; i < rowIndexes.Count; i++)
			{
				int rowIndex = (int)rowIndexes[i];
				// Stale or out-of-range indexes are skipped against the current RowCount.
				if ((rowIndex >= 0) && (rowIndex <= (count - 1)))
				{
					try
					{
						AFGridViewRow row = rows[rowIndex];
						if (row != null) 
						{ 
							// Refreshes the cells and then invalidates the row so the change is
							// painted.
							UpdateRow(row, timeRule);
							InvalidateRow(rowIndex); 
						}
					}
					catch (Exception ex)
					{
                        if (!bExceptionOccurred) { bExceptionOccurred = true; }
                    }
				}
			}
		}
		#endregion // AFTimeRules

		#region AFPort

		/// <summary>
		/// DisplayAFPorts
		/// </summary>
		/// <param name="ports"></param>
		protected void DisplayAFPorts(AFPorts ports)
        {
			// Forwards with bGroupRedisplay set to false.
			DisplayAFPorts(ports, false);
        }

        protected void DisplayAFPorts(AFPorts ports, bool bGroupRedisplay)
        {
            // Sort is carried across the rebuild. If no columns exist yet but a saved sort does,
            // that sort is reused. If columns already exist, the user's current sort is captured
            // first with SaveSortInformation. The finally block reapplies it by ColumnID, which
            // matches the newly created column with the same ID, and saves it again.
            AFGridViewColumn savedSortColumn = null;
            SortOrder savedSortOrder = SortOrder.None;
            try
            {
                // we handle the restoring selected states when Port is added
                IgnoreRestoreSelectedState = true;
                SaveSelectedState(false);
                bool columnsAlreadyAdded = Columns != null && Columns.Count > 0;
                if (SavedSortColumn != null && mSavedSortOrder != SortOrder.None && !columnsAlreadyAdded)
                {
                    savedSortColumn = SavedSortColumn;
                    savedSortOrder = mSavedSortOrder;
                }
                else if (columnsAlreadyAdded)
                {
                    // save user sort order if sorted already
                    SaveSortInformation();
                    savedSortColumn = SavedSortColumn;
                    savedSortOrder = mSavedSortOrder;
                }

                ClearAllRowsAndColumns();
                // The collection parent is the owning element when there is one, otherwise the
                // element template.
                CollectionParent = ports.Element != null ? (AFObject)ports.Element : (AFObject)ports.ElementTemplate;
                AddObjectEvent(CollectionParent);
                AddObjectEvent(ports.Database);
                // Columns are added before the validity check below, so an invalid collection
                // still gets its column headers.
                AddPortColumns(ports);

                if (!AFValid(ports)) { return; }

                // Decides whether ports are shown grouped by template. The template to walk is the
                // collection parent itself, or the element's template. With a template, the chain
                // comes from GetTemplateInheritanceChain, and the ports come from the element, or
                // from every template in the chain through GetPorts. An element without a template
                // gets an empty chain and its own ports. Grouping stays on only when both a chain
                // and a port list were found.
                bool includeInherited = IncludeInherited;
                List<AFElementTemplate> templateInheritanceChain = null;
                IAFList basePorts = null;

                AFElementTemplate doneTemplate = null;

                if (includeInherited)
                {
                    doneTemplate = CollectionParent as AFElementTemplate;
                    AFBaseElement element = CollectionParent as AFBaseElement;
                    if (doneTemplate == null && element != null)
                    {
                        doneTemplate = element.Template;
                    }

                    if (doneTemplate != null)
                    {
                        // Get the template inheritance chain
                        templateInheritanceChain = GetTemplateInheritanceChain(doneTemplate);

                        if (includeInherited)
                        {
                            if (element != null)
                            {
                                basePorts = element.Ports;
                            }
                            else
                            {
                                basePorts = GetPorts(templateInheritanceChain);
                            }
                        }
                    }
                    else if (element != null)
                    {
                        templateInheritanceChain = new List<AFElementTemplate>();
                        basePorts = element.Ports;
                    }

                    includeInherited = (templateInheritanceChain != null) && (basePorts != null);
                }

                // Flat display: one top-level row per valid port, in collection order.
                if (!includeInherited)
                {
                    // Add ports
                    foreach (AFPort port in ports)
                    {
                        if (AFValid(port))
                        {
                            AddRow(port);
                        }
                    }
                }
                else if (includeInherited && templateInheritanceChain != null && basePorts != null)
                {
                    // Grouped display: one group row per template in the chain that owns ports,
                    // plus a group for ports with no template.
                    DisplayInheritedPorts(doneTemplate, templateInheritanceChain, basePorts);
                }
            }
            finally
            {
                IgnoreRestoreSelectedState = false;
                RestoreSelectedState();

                if (savedSortColumn != null && savedSortOrder != SortOrder.None)
                {
                    SetSortColumn(savedSortColumn.ColumnID, savedSortOrder);
                    SaveSortInformation();
                }
            }
        }

        /// <summary>
        /// Sorts basePorts into buckets by owning template, then walks the chain in its given order
        /// and adds a group row for each template that owns ports. Rows from templates other than
        /// derived are read-only. Ports whose name a later template in the chain reuses get the
        /// Overridden label in the PortType column. Ports without a template go last, under the
        /// None group. Returns the last row added, or null.
        /// </summary>
        private AFGridViewRow DisplayInheritedPorts(AFElementTemplate derived, List<AFElementTemplate> templateInheritanceChain, IAFList basePorts)
        {
            AFGridViewRow addedRow = null;
            if (templateInheritanceChain == null) return addedRow;
            // Only a list whose ItemIdentity is Port is accepted.
            if (basePorts == null || basePorts.ItemIdentity != AFIdentity.Port) return addedRow;

            int shift = ShiftWidth;

            bool savedSelectionExists = SavedSelectionExists();
            AFGridViewGroupRow groupRow = null;

            // To set the "Overridden" green text
            int colIndexForOverriddenText = FindColumnIndex(GridViewColumnNameIDs.PortType);

            List<AFPort> overriddenPortTemplates = GetOverriddenPortTemplates(derived);

            HashSet<AFPort> noTemplatePorts = new HashSet<AFPort>();
            Dictionary<AFElementTemplate, HashSet<AFPort>> templatePorts = new Dictionary<AFElementTemplate, HashSet<AFPort>>();
            // Null entries are skipped. Ports whose template is not valid are dropped. A HashSet
            // per template means a port that appears twice in basePorts gets only one row.
            foreach (AFPort port in basePorts)
            {
                if (port == null) { continue; }
                if (port.ElementTemplate == null)
                {
                    noTemplatePorts.Add(port);
                }
                else if (AFValid(port.ElementTemplate))
                {
                    HashSet<AFPort> ports;
                    if (templatePorts.ContainsKey(port.ElementTemplate))
                    {
                        ports = templatePorts[port.ElementTemplate];
                    }
                    else
                    {
                        ports = new HashSet<AFPort>();
                    }

                    if (!ports.Contains(port))
                    {
                        ports.Add(port);
                        // On first use this stores the new set under its template. For an existing
                        // set it stores the same reference again.
                        templatePorts[port.ElementTemplate] = ports;
                    }
                }
            }

            bool firstAdded = false;
            // Picks the port selected after display. For an element's ports, it is the first port
            // added across the template groups. Otherwise !isElement is true on every port, so
            // each added port replaces it and the last one wins. Example: group A holds p1 and p2;
            // for an element the choice is p1, for a template it is p2.
            bool isElement = basePorts.Parent is AFBaseElement;
            object firstSelectedItem = null;
            foreach (AFElementTemplate template in templateInheritanceChain)
            {
                if (!AFValid(template)) { continue; }
                HashSet<AFPort> ports = null;
                if (templatePorts.ContainsKey(template))
                {
                    ports = templatePorts[template];
                }

                if (ports != null && ports.Count > 0)
                {
                    groupRow = AddGroupRow(template.Name, template, shift);
                    if (groupRow == null) continue;

                    // Only ports of the derived template stay editable. Ports from other templates
                    // in the chain are forced read-only.
                    bool setReadOnly = !Object.Equals(template, derived);

                    foreach (AFPort port in ports)
                    {
                        if (!AFValid(port)) { continue; }
                        // The bucket is keyed by template, and this check skips any port whose
                        // template is not equal to the current group's template.
                        if (!Object.Equals(port.ElementTemplate, template)) { continue; }
                        addedRow = AddRow(port);
                        if (addedRow == null) continue;

                        if (!firstAdded || !isElement)
                        {
                            firstAdded = true;
                            firstSelectedItem = port;
                        }

                        groupRow.Add(addedRow);

                        if (setReadOnly)
                        {
                            addedRow.ReadOnly = true;
                        }

                        // overriddenPortTemplates holds base-template ports whose name appears
                        // again in a later template, so only those rows get the label.
                        if (overriddenPortTemplates != null
                            && overriddenPortTemplates.Contains(port))
                        {
                            addedRow.OverrideText = Properties.Resources.LABEL_Overridden;
                            addedRow.OverrideColumnIndex = colIndexForOverriddenText;
                        }

                    }
                }
            }

            if (noTemplatePorts != null && noTemplatePorts.Count > 0)
            {
                // Resetting firstAdded makes the first port without a template the selection
                // whenever that group exists, replacing any choice from the template groups.
                firstAdded = false;

                groupRow = AddGroupRow(Properties.Resources.LABEL_NoneEntry, null, shift);
                if (groupRow != null)
                {
                    foreach (AFPort port in noTemplatePorts)
                    {
                        addedRow = AddRow(port);
                        if (addedRow == null) continue;

                        if (!firstAdded)
                        {
                            firstAdded = true;
                            firstSelectedItem = port;
                        }

                        groupRow.Add(addedRow);
                    }
                }
            }

            // The first item becomes the delayed selection only when nothing else claims the
            // selection: no pending delayed selection, no saved selection, no initially selected
            // item, and SetLastSelectedItem false.
            if (firstSelectedItem != null
                && DelayedSelection == null
                && !savedSelectionExists
                && InitiallySelectedItem == null
                && this.SetLastSelectedItem == false)
            {
                // set this selection after OnAttributesSorted or OnPortsSorted for group sorts
                DelayedSelection = firstSelectedItem;
            }

            // Group rows are rebuilt once, after every group has been filled.
            RebuildGroupRows(false);
            return addedRow;
        }

        /// <summary>
        /// Concatenates the ports of each valid template in chain order, so ports with the same
        /// name from several templates are all kept. A null or empty chain gives an empty list.
        /// </summary>
        private AFNamedCollectionList<AFPort> GetPorts(List<AFElementTemplate> templateInheritanceChain)
        {
            AFNamedCollectionList<AFPort> ports = new AFNamedCollectionList<AFPort>();
            if (templateInheritanceChain == null || templateInheritanceChain.Count <= 0) { return ports; }

            foreach (AFElementTemplate template in templateInheritanceChain)
            {
                if (AFValid(template) && template.Ports.Count > 0)
                {
                    ports.AddRange(template.Ports);
                }
            }

            return ports;
        }

        /// <summary>
        /// Builds the chain from root to derived: walking BaseTemplate upward and inserting each at
        /// the front puts the root first, then derived is appended. Each port of template i is
        /// added once for every later template j that has a port with the same name. Example: Root,
        /// Mid and Derived all define "In", so Root.In is added twice and Mid.In once. A template
        /// with no base gives an empty list.
        /// </summary>
        private List<AFPort> GetOverriddenPortTemplates(AFElementTemplate derived)
        {
            List<AFPort> overriddenPorts = new List<AFPort>();
            if (!AFValid(derived) || derived.BaseTemplate == null) { return overriddenPorts; }

            // create base template list for searching for overridden ports
            List<AFElementTemplate> baseTemplates = new List<AFElementTemplate>();
            for (AFElementTemplate baseOfDerived = derived.BaseTemplate; AFValid(baseOfDerived); baseOfDerived = baseOfDerived.BaseTemplate)
            {
                baseTemplates.Insert(0, baseOfDerived);
            }
            // If the first base is not valid the loop adds nothing, derived is not appended, and
            // the result stays empty.
            if (baseTemplates.Count > 0)
            {
                baseTemplates.Add(derived);
            }

            for (int i = 0; i < baseTemplates.Count; ++i)
            {
                foreach (AFPort port in baseTemplates[i].Ports)
                {
                    for (int j = i + 1; j < baseTemplates.Count; ++j)
                    {
                        if (baseTemplates[j].Ports[port.Name] != null)
                        {
                            overriddenPorts.Add(port);
                        }
                    }
                }
            }

            return overriddenPorts;
        }

        /// <summary>
        /// Sets the row's tree icon from the port's state image. An empty key leaves the current
        /// icon in place.
        /// </summary>
        protected void SetPortImage(AFGridViewRow row, AFPort port)
        {
            if (row == null || !AFValid(port)) return; 
            try
            {
                string iconKey = AFImageList.GetStateImageKey(AFImageList.ImageListAFObject20, port);

                if (!String.IsNullOrEmpty(iconKey))
                {
                    row.TreeImage = AFImageList.ImageListAFObject20.Images[iconKey];
                }
            }
            catch (Exception ex) { }
        }

        protected void UpdatePortImages()
        {
            // Runs only while the grid shows a port collection. Each row's Tag is read as a port,
            // and the whole grid is invalidated once after the loop, not row by row.
            if (AFList is AFPorts)
            {
                int count = RowCount;
                AFGridViewRows rows = Rows;
                for (int row = 0; row < count; ++row)
                {
                    AFGridViewRow gridRow = rows[row];
                    if (gridRow != null)
                    {
                        SetPortImage(gridRow, gridRow.Tag as AFPort);
                    }
                }

                MyInvalidate();
            }
        }

        /// <summary>
        /// Setting this flag to true will add an extra column giving the template name.
        /// </summary>
        protected bool HasTemplateColumn
        {
            // AddPortColumns sets this when it adds the template bitmap column. UpdateRow(row,
            // port) reads it to decide whether cell 0 holds that bitmap, so it must match the
            // columns actually added.
            get { return mHasTemplateColumn; }
            set { mHasTemplateColumn = value; }
        }

        /// <summary>
        /// Column order: a template bitmap column (only when the ports belong to an element), then
        /// Name, Description, PortType, AllowedCategories, MaximumConnections, ConnectionType and
        /// AllowedElementTemplate. UpdateRow(row, port) fills cells in exactly this order, so a
        /// change to one must be made to the other.
        /// </summary>
        protected void AddPortColumns(AFPorts ports)
        {
            AFDatabase db = AFHelper.GetDatabase(ports);

            // Both indexes are set before any port column is added, so they point at the last
            // column already present (-1 when none).
            Columns.LastBitmapColumnIndex = Columns.Count - 1;

            Columns.FixedSizedColumnIndex = Columns.Count - 1;

            bool bAutoSizeText = false;
            int iCol = 0;

            if (ports.Element != null)
            {
                iCol = Columns.Add(CreateBitmapColumn(FindColumnString(GridViewColumnNameIDs.TemplateBitmapQualifier), Properties.Resources.MENU_TemplateBitmapQualifier, kiImageIndexAttributeTemplate));
                if (iCol >= 0)
                {
                    HasTemplateColumn = true;
                    Columns[iCol].UsesBaseTag = true;
                }
            }

            iCol = Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Name), Properties.Resources.MENU_Name, bAutoSizeText));
            if (iCol >= 0)
            {
                // exempt the Name column from being hidden.
                VisibilityExemptColumnIndex = iCol;

                // We will set the last label column width for optimal appearance
                Columns[iCol].ShowTreeImage = true;
            }

            // Set right after Name is added, so the grid sorts by Name at first.
            InitialSortIndex = Columns.Count - 1;

            Columns.Add(CreateTextColumn(FindColumnString(GridViewColumnNameIDs.Description), Properties.Resources.MENU_Description, bAutoSizeText));
            Columns.Add(CreateComboBoxColumn(FindColumnString(GridViewColumnNameIDs.PortType), Properties.Resources.MENU_PortType, bAutoSizeText, AFHelper.PortTypes(), true, false));
            Columns.Add(CreateCategoriesDialogColumn(FindColumnString(GridViewColumnNameIDs.AllowedCategories), Properties.Resources.MENU_AllowedCategories, bAutoSizeText));

            AFGridViewColumn groupColumn = CreateNumericColumn(FindColumnString(GridViewColumnNameIDs.MaximumConnections), Properties.Resources.MENU_MaximumConnections, bAutoSizeText);
            // Both 0 and Int32.MaxValue are shown with the Unlimited label in the
            // MaximumConnections column. Other numbers are shown as they are.
            HybridDictionary mappings = new HybridDictionary();
            mappings[0] = Properties.Resources.NUM_Unlimited;
            mappings[Int32.MaxValue] = Properties.Resources.NUM_Unlimited;
            groupColumn.SetMappingDictionary(mappings);
            Columns.Add(groupColumn);

            Columns.Add(CreateElementTypesDialogColumn(FindColumnString(GridViewColumnNameIDs.ConnectionType), Properties.Resources.MENU_ConnectionType, bAutoSizeText));
            // Without a database the combo box gets an empty list of element templates.
            ArrayList elementTemplates = db != null ? AFHelper.ElementTemplates(db.ElementTemplates, true, false) : new ArrayList();
            Columns.Add(CreateComboBoxColumn(FindColumnString(GridViewColumnNameIDs.AllowedElementTemplate), Properties.Resources.MENU_AllowedElementTemplate, bAutoSizeText, elementTemplates, false, true));
            
            SetColumnWidths();
            mViewableColumns.Clear();
        }

        /// <summary>
        /// Turns a column's display string into its column ID by comparing it with FindColumnString
        /// for each known column, then delegates to the ID overload. A null port, an empty name or
        /// a name that matches no column gives null.
        /// </summary>
        protected object GetColumnValue(AFPort port, string columnName)
        {
            if (port == null || String.IsNullOrEmpty(columnName))
            {
                return null;
            }

            object oRetVal = null;
            if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Name)))
            {
                return GetColumnValue(port, GridViewColumnNameIDs.Name);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Description)))
            {
                return GetColumnValue(port, GridViewColumnNameIDs.Description);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.PortType)))
            {
                return GetColumnValue(port, GridViewColumnNameIDs.PortType);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.AllowedCategories)))
            {
                return GetColumnValue(port, GridViewColumnNameIDs.AllowedCategories);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.Template)))
            {
                return GetColumnValue(port, GridViewColumnNameIDs.Template);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.TemplateBitmapQualifier)))
            {
                return GetColumnValue(port, GridViewColumnNameIDs.TemplateBitmapQualifier);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.MaximumConnections)))
            {
                return GetColumnValue(port, GridViewColumnNameIDs.MaximumConnections);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.ConnectionType)))
            {
                return GetColumnValue(port, GridViewColumnNameIDs.ConnectionType);
            }
            else if (String.Equals(columnName, FindColumnString(GridViewColumnNameIDs.AllowedElementTemplate)))
            {
                return GetColumnValue(port, GridViewColumnNameIDs.AllowedElementTemplate);
            }
            return oRetVal;
        }

        /// <summary>
        /// Returns the raw value behind each port column. MaxConnections comes back as the number
        /// before any Unlimited mapping. Categories and allowed element types come back as
        /// formatted strings, and the template bitmap column returns the ElementTemplate object.
        /// IDs without a branch give null.
        /// </summary>
        protected object GetColumnValue(AFPort port, GridViewColumnNameIDs columnID)
        {
            if (port == null) return null;

            object oRetVal = null;
            if (columnID == GridViewColumnNameIDs.Name)
            {
                bool bRedisplayName = true;
                // The full path is shown only when the setting is on and the port is a direct
                // member of AFList. Every other case falls back to the plain name.
                if (ShowFullPathInNameColumn && AFList != null && ((IList)AFList).Contains(port))
                {
                    oRetVal = AFGridViewCellBase.GetPathName(port);
                    bRedisplayName = false;
                }

                if (bRedisplayName)
                {
                    oRetVal = port.Name;
                }
            }
            else if (columnID == GridViewColumnNameIDs.Description)
            {
                oRetVal = port.Description;
            }
            else if (columnID == GridViewColumnNameIDs.PortType)
            {
                oRetVal = port.Type;
            }
            else if (columnID == GridViewColumnNameIDs.AllowedCategories)
            {
                oRetVal = CategoriesListDlg.GetCategoriesString(port);
            }
            else if (columnID == GridViewColumnNameIDs.TemplateBitmapQualifier)
            {
                oRetVal = port.ElementTemplate;
            }
            else if (columnID == GridViewColumnNameIDs.MaximumConnections)
            {
                oRetVal = port.MaxConnections;
            }
            else if (columnID == GridViewColumnNameIDs.ConnectionType)
            {
                oRetVal = AFElementTypeCtrl.GetElementTypesString(port.AllowedElementTypes);
            }
            else if (columnID == GridViewColumnNameIDs.AllowedElementTemplate)
            {
                oRetVal = port.AllowedElementTemplate;
            }
            return oRetVal;
        }

        /// <summary>
        /// Fills cells in the order set by AddPortColumns. Each cell has its own try/finally, so
        /// columnIndex advances even when a cell throws and later cells stay aligned. When
        /// HasTemplateColumn is false, Name is at index 0.
        /// </summary>
        protected void UpdateRow(AFGridViewRow row, AFPort port)
        {
            if (row == null || !AFValid(port)) return;

            // Clear Errors
            row.ClearSafeStrings();
            SetPortImage(row, port);

            int columnIndex = 0;
            if (HasTemplateColumn)
            {
                try
                {
                    // For a port that comes from a template, the bitmap cell shows the
                    // attribute-template image, with the template as qualifier and the template's
                    // same-named port as tag. Otherwise image 0, no qualifier and the port itself
                    // as tag.
                    InitializeCellsValue(row, columnIndex, string.Empty);

                    object qualifier = null;
                    int qualifierImageID = 0;

                    object tag = port;
                    if (port.ElementTemplate != null)
                    {
                        qualifier = port.ElementTemplate;
                        tag = port.ElementTemplate.Ports[port.Name];
                        qualifierImageID = kiImageIndexAttributeTemplate;
                    }

                    SetBitmapCell(row, columnIndex, qualifierImageID, qualifier, tag);
                }
                catch (Exception ex)
                {
                }
                finally { ++columnIndex; }
            }

            // A port is read-only when IsReadOnly says so, or when it sits on an element but comes
            // from a template. Example: an element port inherited from its template cannot be
            // edited on the element. A port without a valid element is also read-only when the
            // list owner is a Process or a TimeRule.
            bool bIsReadOnly = IsReadOnly(port) || (port.Element != null && port.ElementTemplate != null);
            if (!bIsReadOnly && !AFValid(port.Element))
            {
                if (AFListOwningIdentity == AFIdentity.Process || AFListOwningIdentity == AFIdentity.TimeRule )
                { 
                    bIsReadOnly = true;
                }
            }

            try
            {
                // The Name cell is written through SetTagCell with the read-only flag worked out
                // above.
                SetTagCell(row, columnIndex, bIsReadOnly);
            }
            catch (Exception ex) { SetErrorCell(row, columnIndex, ex); }
            finally { ++columnIndex; }

            // Description
            try
            {
                SetTextCell(row, columnIndex, port.Description, bIsReadOnly);
            }
            catch (Exception ex) { SetErrorCell(row, columnIndex, ex); }
            finally { ++columnIndex; }

            // TYPE
            try
            {
                SetAFTypeComboBoxCell(row, columnIndex, port.Type, bIsReadOnly, false);
            }
            catch (Exception ex)
            {
            }
            finally { ++columnIndex; }

            // Categories
            try
            {
                SetAFCategoriesDialogCell(row, columnIndex, port, bIsReadOnly);
            }
            catch (Exception ex)
            {
            }
            finally { ++columnIndex; }

            // Maximum connections
            try
            {
                // Stored as Int32, so the column's mapping shows 0 and Int32.MaxValue as
                // Unlimited.
                SetValueCell(row, columnIndex, port.MaxConnections, bIsReadOnly, typeof(Int32));
            }
            catch (Exception ex) { SetErrorCell(row, columnIndex, ex); }
            finally { ++columnIndex; }

            // Connection type
            try
            {
                SetElementTypeCell(row, columnIndex, port.AllowedElementTypes, bIsReadOnly);
            }
            catch (Exception ex)
            {
            }
            finally { ++columnIndex; }

            // Element template
            try
            {
                SetAFTypeComboBoxCell(row, columnIndex, port.AllowedElementTemplate, bIsReadOnly, false);
            }
            catch (Exception ex)
            {
            }
            finally { ++columnIndex; }
        }

        /// <summary>
        /// Adds a port row
        /// </summary>
        /// <param name="port"></param>
        protected AFGridViewRow AddRowToGroup(AFPort port)
        {
            // If a row for the port already exists it is selected and returned, and nothing is
            // added. With inheritance off or a filter active, one flat row is added and the
            // top-level rows are rebuilt. Otherwise the whole port view is redisplayed grouped, so
            // the port lands in its template group, and then it is selected. The wait cursor is
            // reset in finally even if the redisplay throws.
            AFGridViewRow addedRow = null;
            if (port == null) return addedRow;

            // The single-item FindTagRowIndex overload stops at the first match.
            ArrayList indexes = FindTagRowIndex(port, true);
            if (indexes != null && indexes.Count > 0)
            {
                SelectTheRow(port, ref addedRow);
                return addedRow;
            }

            // if includeinherited and no filter
            bool bJustUpdateView = true;
            if (!IncludeInherited || FilterRows != null)
            {
                addedRow = AddRow(port);
                RebuildTopLevelRows();
                EnsureHighlightedRow();
                bJustUpdateView = false;
            }

            // just update the whole group if template-based
            if (bJustUpdateView)
            {
                // although this is not ideal, there's no point in doing a more complicated method
                // to avoid having to refresh the entire view.  'port' couldn't be null, so one of
                // ElementTemplate, Element would be valid
            	try
	        	{
	        	    SetToWaitCursor();
	                // Passing true for bGroupRedisplay marks this as a redisplay of an existing
	                // grouped view.
	                DisplayAFPorts(AFList as AFPorts, true);
	                SelectTheRow(port, ref addedRow);
	                UpdateScrollbars = true;
				}
				finally
				{
					ResetToDefaultCursor();
            	}
            }

            return addedRow;
        }

        /// <summary>
        /// Adds a AFPort row
        /// </summary>
        /// <param name="port"></param>
        protected AFGridViewRow AddRow(AFPort port)
        {
            return AddRow(port, null);
        }

        /// <summary>
        /// Adds a AFPort row
        /// </summary>
        /// <param name="port"></param>
        /// <param name="parentRow"></param>
        protected AFGridViewRow AddRow(AFPort port, AFGridViewRow parentRow)
        {
            // Unlike time rules, the cells are filled before the row is attached: to the grid's
            // top level when there is no parent, otherwise into the parent's child Rows. Errors
            // are reported, and the row built so far (or null if creation failed) is returned.
            if (!AFValid(port)) return null;

            AFGridViewRow row = null;
            try
            {
                row = new AFGridViewRow(this);
                IntializeRow(row, port);
                UpdateRow(row, port);

                if (parentRow == null)
                {
                    AddRow(row);
                }
                else
                {
                    parentRow.Rows.Add(row);
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(this, null, null, ex, false);
            }
            return row;
        }

        /// <summary>
        /// Updates the <see cref="AFPort" /> display text
        /// </summary>
        /// <param name="port"></param>
        /// <param name="rowIndexes"></param>
        protected void UpdateRow(AFPort port, ArrayList rowIndexes)
        {
            // With no index list, only the first matching row is found, and the method returns
            // quietly when the port has no row.
            if (!AFValid(port)) return;

            if (rowIndexes == null)
            {
                rowIndexes = this.FindTagRowIndex(port, true);
                if (rowIndexes == null)
                {
                    return;
                }
            }

            // to prevent multiple exceptions from being thrown
            bool bExceptionOccurred = false;

            int count = RowCount;
            AFGridViewRows rows = Rows;
            for (int i = 0; i < rowIndexes.Count; i++)
            {
                int rowIndex = (int)rowIndexes[i];
                // Indexes are checked against the current RowCount, so stale ones are skipped.
                if ((rowIndex >= 0) && (rowIndex <= (count - 1)))
                {
                    try
                    {
                        AFGridViewRow row = rows[rowIndex];
                        if (row != null) 
                        {
                        	// Refreshes the port's cells and icon, then invalidates the row so the
                        	// grid repaints it.
                        	UpdateRow(row, port);
                        	InvalidateRow(rowIndex); 
                        }
                    }
                    catch (Exception ex)
                    {
                        if (!bExceptionOccurred) { bExceptionOccurred = true; }
                    }
                }
            }
        }

        #endregion // AFPort

    }
}
