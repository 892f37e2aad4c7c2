/*
 * Builds the advanced-search criteria area: it seeds the stored initial values for element or
 * event-frame searches, adds one drop-down button per criterion when a menu item is clicked, and
 * lays those buttons out in rows above the add-criteria button. Each click handler builds an
 * option list if it needs one, then calls AddStandardDropDownButton with a value from
 * GetInitialValue. Most handlers then call UpdateCommand so the choice reaches the search command.
 * Layout is deferred: setting RelayOutControls to true schedules a post-process event, and
 * ExecutePostProcessEvent then runs DoRelayOutControls once, which also resizes the panel. The
 * mElementInitialized and mEventFrameInitialized flags, the mAFDropDownButtons collection and the
 * relayout flags are shared by these members.
 */
using Microsoft.Win32;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using WinForms = System.Windows.Forms;


namespace OSIsoft.AF.UI
{
	public partial class AFAdvancedSearchCtrl : AFBaseUserControl, ICriteriaPanel
	{
		#region InternalMembers

		/// <summary>
		/// Queues an initial value for each element criterion from the current element criteria. It
		/// does nothing once mElementInitialized is true. The flag is set before GetElementCriteria
		/// is read, so it stays set even if a later step throws.
		/// </summary>
		private void AddElementInitializeValues()
		{
			if (mElementInitialized)
				return;

			mElementInitialized = true;

			AFElementCriteria currentElementCriteria = GetElementCriteria();

            if (currentElementCriteria == null)
            {
                // With no current criteria, a fresh AFElementCriteria(null, true) supplies its own
                // defaults, so every key below still gets a value.
                currentElementCriteria = new AFElementCriteria(null, true);
            }

			AddInitialValue(Properties.Resources.AS_TagMask, currentElementCriteria.NameFilter);
            // The description filter is seeded only when doDescriptionSearch is on; otherwise no
            // initial value exists for AS_Descriptor.
            if (doDescriptionSearch) { AddInitialValue(Properties.Resources.AS_Descriptor, currentElementCriteria.DescriptionFilter); }
            AddInitialValue(Properties.Resources.AS_SortField, currentElementCriteria.SortField);
			AddInitialValue(Properties.Resources.AS_SortOrder, currentElementCriteria.SortOrder);
			AddInitialValue(Properties.Resources.AS_MaximumQueryCount, currentElementCriteria.MaximumQueryCount);
			AddInitialValue(Properties.Resources.AS_ElementCategory, currentElementCriteria.ElementCategory, false, true);
			AddInitialValue(Properties.Resources.AS_EventFrameTemplate, currentElementCriteria.ElementTemplate, false, true);
			// All-descendants is seeded with a literal true rather than a value read from the
			// criteria.
			AddInitialValue(Properties.Resources.AS_AllDescendants, true, false, true);
            AddInitialValue(Properties.Resources.AS_ElementSearchRoot, currentElementCriteria.RootElement, false, true);
			AddInitialValue(Properties.Resources.AS_ElementType, currentElementCriteria.ElementType, false, true);
			AddInitialValue(Properties.Resources.AS_IsAnnotated, currentElementCriteria.IsAnnotated, false, true);

			// Multi-valued criteria add one entry per query under the same key. A null or empty
			// array falls back to a single default attribute value query instead.
			if (currentElementCriteria.AttributeValueQueries != null && currentElementCriteria.AttributeValueQueries.Length > 0)
			{
				foreach(AFAttributeValueQuery valueQuery in currentElementCriteria.AttributeValueQueries)
				{
					AddInitialValue(Properties.Resources.AS_AttributeValueSearch, valueQuery, true, true);
				}
			}
			else
			{
                AddInitialValue(Properties.Resources.AS_AttributeValueSearch, AFSearchOperationCtrl.DefaultAttributeValueQuery, true, true);
			}

			if (currentElementCriteria.CreationDateQueries != null && currentElementCriteria.CreationDateQueries.Length > 0)
			{
				foreach(AFDateQuery creationQuery in currentElementCriteria.CreationDateQueries)
				{
					AddInitialValue(Properties.Resources.AS_CreationDate, creationQuery, true, false);
				}
			}
			else
			{
				// With no creation-date queries, two entries are queued under the same key: the
				// default start query and then the default end query.
				AddInitialValue(Properties.Resources.AS_CreationDate, AFDateQueryControl.DefaultDateQueryStart, true, false);
				AddInitialValue(Properties.Resources.AS_CreationDate, AFDateQueryControl.DefaultDateQueryEnd, true, false);
			}

			if (currentElementCriteria.ModifyDateQueries != null && currentElementCriteria.ModifyDateQueries.Length > 0)
			{
				foreach(AFDateQuery modifyQuery in currentElementCriteria.ModifyDateQueries)
				{
					AddInitialValue(Properties.Resources.AS_ModifyDate, modifyQuery, true, false);
				}
			}
			else
			{
				AddInitialValue(Properties.Resources.AS_ModifyDate, AFDateQueryControl.DefaultDateQueryStart, true, false);
				AddInitialValue(Properties.Resources.AS_ModifyDate, AFDateQueryControl.DefaultDateQueryEnd, true, false);
			}			
		}

		/// <summary>
		/// Event-frame counterpart of AddElementInitializeValues, guarded the same way by
		/// mEventFrameInitialized. It seeds event-frame-only criteria such as times, search mode,
		/// acknowledgement, severity and duration alongside the shared ones.
		/// </summary>
		private void AddEventFrameInitializeValues()
		{
			if (mEventFrameInitialized)
				return;

			mEventFrameInitialized = true;

            AFEventFrameCriteria currentEventFrameCriteria = GetEventFrameCriteria();

            if (currentEventFrameCriteria == null)
            {
                currentEventFrameCriteria = new AFEventFrameCriteria(null, true);
            }

            AddInitialValue(Properties.Resources.AS_TagMask, currentEventFrameCriteria.NameFilter);
            AddInitialValue(Properties.Resources.AS_SortField, currentEventFrameCriteria.SortField);
            AddInitialValue(Properties.Resources.AS_SortOrder, currentEventFrameCriteria.SortOrder);
            
           
            // Unlike the element version, the maximum query count here is passed with the extra
            // false, true arguments.
            AddInitialValue(Properties.Resources.AS_MaximumQueryCount, currentEventFrameCriteria.MaximumQueryCount,false, true);

			AddInitialValue(Properties.Resources.AS_StartTime, currentEventFrameCriteria.StartTime, false, true);
			AddInitialValue(Properties.Resources.AS_EndTime, currentEventFrameCriteria.EndTime, false, true);

			AddInitialValue(Properties.Resources.AS_AnalysisNameFilter, currentEventFrameCriteria.AnalysisNameFilter, false, true);
			AddInitialValue(Properties.Resources.AS_ReferencedElementNameFilter, currentEventFrameCriteria.ReferencedElementNameFilter, false, true);
			AddInitialValue(Properties.Resources.AS_SearchMode, currentEventFrameCriteria.SearchMode, false, true);
            AddInitialValue(Properties.Resources.AS_ElementCategory, currentEventFrameCriteria.ElementCategory, false, true);
            AddInitialValue(Properties.Resources.AS_EventFrameTemplate, currentEventFrameCriteria.ElementTemplate, false, true);
            AddInitialValue(Properties.Resources.AS_AllDescendants, true, false, true);
            AddInitialValue(Properties.Resources.AS_EventFrameSearchRoot, currentEventFrameCriteria.SearchRoot, false, true);
            AddInitialValue(Properties.Resources.AS_IsAcknowledged, currentEventFrameCriteria.IsAcknowledged, false, true);
            AddInitialValue(Properties.Resources.AS_CanBeAcknowledged, currentEventFrameCriteria.CanBeAcknowledged, false, true);
            AddInitialValue(Properties.Resources.AS_IsAnnotated, currentEventFrameCriteria.IsAnnotated, false, true);

            if (currentEventFrameCriteria.Severity != null && currentEventFrameCriteria.Severity.Length > 0)
            {
                foreach (AFSeverityQuery severityQuery in currentEventFrameCriteria.Severity)
                {
                    AddInitialValue(Properties.Resources.AS_Severity, severityQuery, true, true);
                }
            }
            else
            {
                // A missing or empty Severity array gets a newly built AFSeverityQuery as its
                // single default entry.
                AddInitialValue(Properties.Resources.AS_Severity, new AFSeverityQuery(), true, true);
            }

            if (currentEventFrameCriteria.AttributeValueQueries != null && currentEventFrameCriteria.AttributeValueQueries.Length > 0)
            {
                foreach (AFAttributeValueQuery valueQuery in currentEventFrameCriteria.AttributeValueQueries)
                {
                    AddInitialValue(Properties.Resources.AS_AttributeValueSearch, valueQuery, true, true);
                }
            }
            else
            {
                AddInitialValue(Properties.Resources.AS_AttributeValueSearch, AFSearchOperationCtrl.DefaultAttributeValueQuery, true, true);
            }

            if (currentEventFrameCriteria.DurationQueries != null && currentEventFrameCriteria.DurationQueries.Length > 0)
            {
                foreach (AFDurationQuery durationQuery in currentEventFrameCriteria.DurationQueries)
                {
                    AddInitialValue(Properties.Resources.AS_DurationQuery, durationQuery, true, true);
                }
            }
            else
            {
                // With no duration queries, AFDurationQueryCtrl.DefaultDurationQuery is the single
                // default entry.
                AddInitialValue(Properties.Resources.AS_DurationQuery, AFDurationQueryCtrl.DefaultDurationQuery, true, true);
            }

            if (currentEventFrameCriteria.CreationDateQueries != null && currentEventFrameCriteria.CreationDateQueries.Length > 0)
            {
                foreach (AFDateQuery creationQuery in currentEventFrameCriteria.CreationDateQueries)
                {
                    AddInitialValue(Properties.Resources.AS_CreationDate, creationQuery, true, false);
                }
            }
            else
            {
                AddInitialValue(Properties.Resources.AS_CreationDate, AFDateQueryControl.DefaultDateQueryStart, true, false);
                AddInitialValue(Properties.Resources.AS_CreationDate, AFDateQueryControl.DefaultDateQueryEnd, true, false);
            }

            if (currentEventFrameCriteria.ModifyDateQueries != null && currentEventFrameCriteria.ModifyDateQueries.Length > 0)
            {
                foreach (AFDateQuery modifyQuery in currentEventFrameCriteria.ModifyDateQueries)
                {
                    AddInitialValue(Properties.Resources.AS_ModifyDate, modifyQuery, true, false);
                }
            }
            else
            {
                AddInitialValue(Properties.Resources.AS_ModifyDate, AFDateQueryControl.DefaultDateQueryStart, true, false);
                AddInitialValue(Properties.Resources.AS_ModifyDate, AFDateQueryControl.DefaultDateQueryEnd, true, false);
            }
		}
		#endregion

		#region Toolbar Items

		protected AFDropDownButtonCtrl AttributeTemplateCtrl
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return mAttributeTemplateCtrl;
			}

			set
			{
				mAttributeTemplateCtrl = value;
			}
		}

		/// <summary>
		/// Reuses the ValueSearch control type for PI point search and switches the attached
		/// AFSearchOperationCtrl to PI point operations. No UpdateCommand call is made here.
		/// </summary>
		private void toolStripMenuItemPIPointSearch_Click(object sender, EventArgs e)
		{
			AFDropDownButtonCtrl ctrl = AddStandardDropDownButton(Properties.Resources.AS_PIPointSearch, AdvancedSearchControlType.ValueSearch, GetInitialValue(Properties.Resources.AS_PIPointSearch, string.Empty), sender as ToolStripItem);
            if (ctrl != null)
			{
				AFSearchOperationCtrl opCtrl = ctrl.AttachedControl as AFSearchOperationCtrl;
                if (opCtrl != null)
                {
                    opCtrl.UsePIPointOperations = true;
                }
			}	
		}

		/// <summary>
		/// Creates an attribute value search button. It passes the last selected element template
		/// to the operation control, then turns PI point operations off because this control type
		/// is shared with PI point search.
		/// </summary>
		private void toolStripMenuItemValueSearch_Click(object sender, EventArgs e)
		{
			AFDropDownButtonCtrl ctrl = AddStandardDropDownButton(Properties.Resources.AS_AttributeValueSearch, AdvancedSearchControlType.ValueSearch, GetInitialValue(Properties.Resources.AS_AttributeValueSearch, string.Empty, true), sender as ToolStripItem);
			if (ctrl != null)
			{
				AFSearchOperationCtrl opCtrl = ctrl.AttachedControl as AFSearchOperationCtrl;
				if (opCtrl != null)
				{
					opCtrl.ElementTemplate = LastElementTemplateSelected;
					opCtrl.UsePIPointOperations = false;
				}
			}
		}

		/// <summary>
		/// While criteria are preloading, the description button is added only if VisibleCriteria
		/// allows it. Any exception is swallowed, which leaves the button out without notice.
		/// </summary>
		private void toolStripMenuItemDescriptionSearch_Click(object sender, EventArgs e)
		{
			try
			{
				if (PreloadingCriteria)
				{
					if (!VisibleCriteria(Properties.Resources.AS_Descriptor))
						return;
				}

				AFDropDownButtonCtrl ctrl = AddStandardDropDownButton(Properties.Resources.AS_Descriptor, AdvancedSearchControlType.Text, GetInitialValue(Properties.Resources.AS_Descriptor, string.Empty), sender as ToolStripItem);
				if (ctrl != null)
				{
					UpdateCommand(ctrl, ctrl.Action, true);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Adds a duration query button, hands it the last selected element template, and pushes
		/// its current action into the command.
		/// </summary>
		private void toolStripMenuItemDurationQuery_Click(object sender, EventArgs e)
		{
			AFDropDownButtonCtrl ctrl = AddStandardDropDownButton(Properties.Resources.AS_DurationQuery, AdvancedSearchControlType.DurationQuery, GetInitialValue(Properties.Resources.AS_DurationQuery, string.Empty, true), sender as ToolStripItem);
			if (ctrl != null)
			{
				AFDurationQueryCtrl durationQueryCtrl = ctrl.AttachedControl as AFDurationQueryCtrl;
				if (durationQueryCtrl != null)
				{
					durationQueryCtrl.ElementTemplate = LastElementTemplateSelected;
				}
				UpdateCommand(ctrl, ctrl.Action, true);
			}
		}

		/// <summary>
		/// Offers AFElementType values except Attribute and Event. UpdateCommand is skipped when
		/// the selection is LABEL_Any, so the default choice adds no term.
		/// </summary>
		private void toolStripMenuItemElementType_Click(object sender, EventArgs e)
		{
			ComboResourceCollection elementTypeList = DrawingHelper.GetEnumList(typeof(AFElementType), false);
			elementTypeList.RemoveTag(AFElementType.Attribute);
			elementTypeList.RemoveTag(AFElementType.Event);
			if (elementTypeList != null)
				elementTypeList.Sort();

			AFDropDownButtonCtrl ctrl = AddStandardDropDownButton(Properties.Resources.AS_ElementType, AdvancedSearchControlType.ComboBox, GetInitialValue(Properties.Resources.AS_ElementType, string.Empty), sender as ToolStripItem, elementTypeList);
			if (ctrl != null && !string.Equals(ctrl.Action, Properties.Resources.LABEL_Any, StringComparison.OrdinalIgnoreCase))
				UpdateCommand(ctrl, ctrl.Action, true);
		}

		/// <summary>
		/// Sort order list comes from the AFSortOrder enum. The command is always updated,
		/// including for the default selection.
		/// </summary>
		private void toolStripMenuItemAFSortOrder_Click(object sender, EventArgs e)
		{
			ComboResourceCollection sortOrderList = DrawingHelper.GetEnumList(typeof(AFSortOrder), false);
			if (sortOrderList != null)
				sortOrderList.Sort();

			AFDropDownButtonCtrl ctrl = AddStandardDropDownButton(Properties.Resources.AS_SortOrder, AdvancedSearchControlType.ComboBox, GetInitialValue(Properties.Resources.AS_SortOrder, string.Empty), sender as ToolStripItem, sortOrderList);
			if (ctrl != null)
				UpdateCommand(ctrl, ctrl.Action, true);
		}

		/// <summary>
		/// Same pattern as sort order, using the AFSortField enum.
		/// </summary>
		private void toolStripMenuItemAFSortField_Click(object sender, EventArgs e)
		{
			ComboResourceCollection sortFieldList = DrawingHelper.GetEnumList(typeof(AFSortField), false);
			if (sortFieldList != null)
				sortFieldList.Sort();

			AFDropDownButtonCtrl ctrl = AddStandardDropDownButton(Properties.Resources.AS_SortField, AdvancedSearchControlType.ComboBox, GetInitialValue(Properties.Resources.AS_SortField, string.Empty), sender as ToolStripItem, sortFieldList);
			if (ctrl != null)
				UpdateCommand(ctrl, ctrl.Action, true);
		}

		/// <summary>
		/// Same pattern, using the AFSearchField enum.
		/// </summary>
		private void toolStripMenuItemAFSearchField_Click(object sender, EventArgs e)
		{
			ComboResourceCollection searchFieldList = DrawingHelper.GetEnumList(typeof(AFSearchField), false);
			if (searchFieldList != null)
				searchFieldList.Sort();

			AFDropDownButtonCtrl ctrl = AddStandardDropDownButton(Properties.Resources.AS_SearchField, AdvancedSearchControlType.ComboBox, GetInitialValue(Properties.Resources.AS_SearchField, string.Empty), sender as ToolStripItem, searchFieldList);
			if (ctrl != null)
				UpdateCommand(ctrl, ctrl.Action, true);
		}

        /// <summary>
        /// Full hierarchy defaults to true. Before preload completes, a stored boolean initial
        /// value overrides that default, and a non-boolean one is ignored. After preload, the
        /// combo's AFSelection is set to true and the command is updated.
        /// </summary>
        private void toolStripMenuItemSearchFullHierachy_Click(object sender, EventArgs e)
        {
            ComboResourceCollection fullHierarchyList = DrawingHelper.GetBooleanList(true);
            bool fullHierarchy = true;

            if (!PreloadComplete)
            {
                object val = GetInitialValue(Properties.Resources.AS_SearchFullHierarchy, fullHierarchy);
                if (val is bool)
                    fullHierarchy = (bool)val;
            }

            AFDropDownButtonCtrl ctrl = AddStandardDropDownButton(Properties.Resources.AS_SearchFullHierarchy, AdvancedSearchControlType.ComboBox, fullHierarchy, sender as ToolStripItem, fullHierarchyList);
            if (PreloadComplete && ctrl != null)
            {
                AFComboBox comboBox = ctrl.AttachedControl as AFComboBox;
                if (comboBox != null)
                    comboBox.AFSelection = true;
                UpdateCommand(ctrl, ctrl.Action, true);
            }
        }


        /// <summary>
        /// Mirrors the full-hierarchy handler for all descendants, except that UpdateCommand
        /// receives a null action rather than ctrl.Action.
        /// </summary>
        private void toolStripMenuItemAllDescendants_Click(object sender, EventArgs e)
        {
            ComboResourceCollection allDescendantsList = DrawingHelper.GetBooleanList(true);
            bool allDescendants = true;

            if (!PreloadComplete)
            {
                object val = GetInitialValue(Properties.Resources.AS_AllDescendants, allDescendants);
                if (val is bool)
                    allDescendants = (bool)val;
            }

            AFDropDownButtonCtrl ctrl = AddStandardDropDownButton(Properties.Resources.AS_AllDescendants, AdvancedSearchControlType.ComboBox, allDescendants, sender as ToolStripItem, allDescendantsList);
            if (PreloadComplete && ctrl != null)
            {
                AFComboBox comboBox = ctrl.AttachedControl as AFComboBox;
                if (comboBox != null)
                    comboBox.AFSelection = true;
                UpdateCommand(ctrl,null, true);
            }
        }

        /// <summary>
        /// Needs a Database; without one nothing is added. Templates are filtered by
        /// ExpandedModeAFIdentity and sorted. The button lists AS_AttributeValueSearch as a
        /// dependent command. UpdateCommand is skipped for the LABEL_AllEntry choice.
        /// </summary>
        private void toolStripMenuItemEventFrameTemplate_Click(object sender, EventArgs e)
		{
			if (Database != null)
			{
				string title = Properties.Resources.AS_EventFrameTemplate;
				ArrayList elementCategories = AFHelper.ElementTemplates(Database.ElementTemplates, true, false, false, ExpandedModeAFIdentity, false);
				if (elementCategories != null)
					elementCategories.Sort(new SimpleSorter(true));

				AFDropDownButtonCtrl ctrl = AddStandardDropDownButton(title, AdvancedSearchControlType.ComboBox, GetInitialValue(title, string.Empty), sender as ToolStripItem, elementCategories);
				if (ctrl != null)
				{
					// Turn on dependent behavior when this drop down changes
					List<string> dependentCommands = new List<string>();
					dependentCommands.Add(Properties.Resources.AS_AttributeValueSearch);
					ctrl.DependentCommands = dependentCommands;
					if (!string.Equals(ctrl.Action, Properties.Resources.LABEL_AllEntry, StringComparison.OrdinalIgnoreCase))
						UpdateCommand(ctrl, ctrl.Action, true);
				}
			}
		}

		/// <summary>
		/// Same flow as the event-frame template handler, but the options come from
		/// AFHelper.ElementTypeTemplatesOnly and are sorted with SimpleObjectSorter.
		/// </summary>
		private void toolStripMenuItemElementTemplate_Click(object sender, EventArgs e)
		{
			if (Database != null)
			{
				string title = Properties.Resources.AS_ElementTemplate;
				List<object> elementCategories = AFHelper.ElementTypeTemplatesOnly(Database, true, false, false, false);
				if (elementCategories != null)
					elementCategories.Sort(new SimpleObjectSorter(true));

				AFDropDownButtonCtrl ctrl = AddStandardDropDownButton(title, AdvancedSearchControlType.ComboBox, GetInitialValue(title, string.Empty), sender as ToolStripItem, elementCategories);
				if (ctrl != null)
				{
					// Turn on dependent behavior when this drop down changes
					List<string> dependentCommands = new List<string>();
					dependentCommands.Add(Properties.Resources.AS_AttributeValueSearch);
					ctrl.DependentCommands = dependentCommands;
					if (!string.Equals(ctrl.Action, Properties.Resources.LABEL_AllEntry, StringComparison.OrdinalIgnoreCase))
						UpdateCommand(ctrl, ctrl.Action, true);
				}
			}
		}

		/// <summary>
		/// Lists the database's element categories, sorted. As with templates, UpdateCommand is
		/// skipped when the selection is LABEL_AllEntry.
		/// </summary>
		private void toolStripMenuItemElementCategory_Click(object sender, EventArgs e)
		{
			if (Database != null)
			{
				ArrayList elementCategories = AFHelper.Categories(Database.ElementCategories, true);
				if(elementCategories != null)
					elementCategories.Sort(new SimpleSorter(true));
				
				AFDropDownButtonCtrl ctrl = AddStandardDropDownButton(Properties.Resources.AS_ElementCategory, AdvancedSearchControlType.ComboBox, GetInitialValue(Properties.Resources.AS_ElementCategory, string.Empty), sender as ToolStripItem, elementCategories);
				if (ctrl != null && !string.Equals(ctrl.Action, Properties.Resources.LABEL_AllEntry, StringComparison.OrdinalIgnoreCase))
					UpdateCommand(ctrl, ctrl.Action, true);
			}
		}

		/// <summary>
		/// Applies only while SupportsSearchMode is true, that is in event-frame mode.
		/// AFSearchMode.None is removed from the choices.
		/// </summary>
		private void toolStripMenuItemAFSearchMode_Click(object sender, EventArgs e)
		{
			if(!SupportsSearchMode)
				return;

			ComboResourceCollection searchModeList = DrawingHelper.GetEnumList(typeof(AFSearchMode), false);
			searchModeList.RemoveTag(AFSearchMode.None);
			if (searchModeList != null)
				searchModeList.Sort();

			AFDropDownButtonCtrl ctrl = AddStandardDropDownButton(Properties.Resources.AS_SearchMode, AdvancedSearchControlType.ComboBox, GetInitialValue(Properties.Resources.AS_SearchMode, string.Empty), sender as ToolStripItem, searchModeList);
			if (ctrl != null)
				UpdateCommand(ctrl, ctrl.Action, true);
		}

		/// <summary>
		/// Keeps the created button and its combo in properties for later use, and preselects the
		/// combo to the current ExpandedModeAFIdentity. The command is not updated here.
		/// </summary>
		private void toolStripMenuItemSearchIdentityButton_Click(object sender, EventArgs e)
		{
			ComboResourceCollection searchIdentityCombo = GetSupportedSearchIdentities();
			if(searchIdentityCombo != null)
				searchIdentityCombo.Sort();

			SearchIdentityDropDownButton = AddStandardDropDownButton(Properties.Resources.AS_SearchIdentity, AdvancedSearchControlType.ComboBox, GetInitialValue(Properties.Resources.AS_SearchIdentity, string.Empty), sender as ToolStripItem, searchIdentityCombo);
			if (SearchIdentityDropDownButton != null)
			{
				if (SearchIdentityDropDownButton.AttachedControl is AFComboBox)
				{
					SearchIdentityComboBox = SearchIdentityDropDownButton.AttachedControl as AFComboBox;
				    if (SearchIdentityComboBox != null) SearchIdentityComboBox.AFSelection = ExpandedModeAFIdentity;
				}
			}
		}


        /// <summary>
        /// Returns false unless the expanded identity is Element and mElementCriteria exists; in
        /// that case it returns that criteria's SearchFullHierarchy.
        /// </summary>
        protected bool GetCurrentFullHierarchySetting()
        {
            bool returnResult = false;
            if(ExpandedModeAFIdentity == AFIdentity.Element)
            {
                if(mElementCriteria != null)
                    return mElementCriteria.SearchFullHierarchy;
            }
            return returnResult;
        }
        
        /// <summary>
        /// True only when ExpandedModeAFIdentity is EventFrame; this gates the search-mode menu
        /// handler.
        /// </summary>
        protected bool SupportsSearchMode
		{
			get
			{
                bool returnResult = false;
				if(this.ExpandedModeAFIdentity == AFIdentity.EventFrame)
					returnResult = true;
				return returnResult;
			}
		}

		protected AFDropDownButtonCtrl SearchIdentityDropDownButton
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return mSearchIdentityDropDownButton;
			}

			set
			{
				mSearchIdentityDropDownButton = value;
			}
		}

		protected AFComboBox SearchIdentityComboBox
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return mSearchIdentityComboBox;
			}

			set
			{
				mSearchIdentityComboBox = value;
			}
		}

		/// <summary>
		/// Adds a Database-type button seeded with the current Database. The returned control is
		/// not used.
		/// </summary>
		private void toolStripMenuItemDatabase_Click(object sender, EventArgs e)
		{
			AddStandardDropDownButton(Properties.Resources.AS_Database, AdvancedSearchControlType.Database, Database, sender as ToolStripItem);
		}

        /// <summary>
        /// Returns Element, Attribute, EventFrame and Analysis in that fixed order, and callers
        /// sort it. An exception during construction is swallowed, leaving a partial or empty list.
        /// </summary>
        public ComboResourceCollection GetSupportedSearchIdentities()
        {
            ComboResourceCollection componentResolverList = new ComboResourceCollection();
            try
            {
                ComboResourceItem tempItem = new ComboResourceItem(AFIdentity.Element);
                componentResolverList.Add(tempItem);
                tempItem = new ComboResourceItem(AFIdentity.Attribute);
                componentResolverList.Add(tempItem);
                tempItem = new ComboResourceItem(AFIdentity.EventFrame);
                componentResolverList.Add(tempItem);
                tempItem = new ComboResourceItem(AFIdentity.Analysis);
                componentResolverList.Add(tempItem);
            }
            catch (Exception)
            { }
            return componentResolverList;
        }
		 
		#endregion

		#region Utilities
		/// <summary>
		/// While true, requests to set RelayOutControls to true are dropped rather than queued.
		/// </summary>
		protected bool SuspendDropDownRelayout
		{
			get
			{
				return mSuspendDropDownRelayout;
			}

			set
			{
				mSuspendDropDownRelayout = value;
			}
		}

		protected bool RelayOutControls
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return mRelayOutControls;
			}

			// Setting true schedules a post-process event unless relayout is suspended. Setting
			// false only clears the flag, which is how ExecutePostProcessEvent consumes a request.
			set
			{
				if (value && SuspendDropDownRelayout)
					return;

				mRelayOutControls = value;
				if (value)
					SetPostProcessEvent();
			}
		}

		/// <summary>
		/// Raises CriteriaVisibilityChanged at most once per pending request. The flag is cleared
		/// before the event is raised, so a handler that triggers another post-process pass does
		/// not raise it again. Exceptions are swallowed.
		/// </summary>
		protected override void HandlePostProcessEvent()
		{
			try
			{
				base.HandlePostProcessEvent();
				
				if (CallCriteriaVisibilityChanged)
				{
					CallCriteriaVisibilityChanged = false;
					
					// Issue OnCriteriaVisibilityChanged at the appropriate time
					OnCriteriaVisibilityChanged(EventArgs.Empty);
				}
			}
			catch (Exception)
			{
				;
			}
		}

		/// <summary>
		/// The flag is cleared before DoRelayOutControls runs, so any number of requests made
		/// before this point collapse into one layout pass.
		/// </summary>
		protected override void ExecutePostProcessEvent()
		{
			base.ExecutePostProcessEvent();
			if (RelayOutControls)
			{
				RelayOutControls = false;
				DoRelayOutControls();
			}
		}

		/// <summary>
		/// Captures the current BorderStyle for ShowErrorBorder to restore later, along with the
		/// input box's selection color when a rich text box exists.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			mOriginalBorderStyle = BorderStyle;

			RichTextBox rtb = afSimpleSearchInputCtrl.RichTextBox;
			if (rtb != null)
			{
				mOriginalSelectionColor = rtb.SelectionColor;
			}
		}

		internal bool ShowErrorBorder
		{
			get
			{
				return mShowErrorBorder;
			}

			// True removes this control's border and lets the inner input control show the error
			// border. False restores the style captured in OnParentChanged. Either way a full
			// invalidate repaints the change.
			set
			{
				mShowErrorBorder = value;
				
				if (value)
				{
					BorderStyle = BorderStyle.None;
				}
				else
				{
					BorderStyle = mOriginalBorderStyle;
				}
				this.afSimpleSearchInputCtrl.ShowErrorBorder = value;
				InvalidateAll();
			}
		}

		/// <summary>
		/// Paints a horizontal gradient when visual styles are on and a flat control color
		/// otherwise. A dark separator line under the input box is drawn only while the expansion
		/// is not collapsed. Painting is skipped during RefreshingControl, yet the finally block
		/// marks the first paint as completed even on that early return or on an exception.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				base.OnPaint(e);
				if (RefreshingControl)
					return;

				if (e.ClipRectangle.Height > 0 && e.ClipRectangle.Width > 0)
				{
					if (Application.RenderWithVisualStyles)
					{
						using (System.Drawing.Drawing2D.LinearGradientBrush brush =
							new System.Drawing.Drawing2D.LinearGradientBrush(ClientRectangle,
																			  SystemColors.ControlLightLight,
																			  SystemColors.GradientActiveCaption,
																			  System.Drawing.Drawing2D.LinearGradientMode.Horizontal))
						{
							e.Graphics.FillRectangle(brush, ClientRectangle);

						}
					}
					else
					{
						e.Graphics.FillRectangle(SystemBrushes.Control, ClientRectangle);
					}

					if (!CollapseExpansion)
					{
						e.Graphics.DrawLine(SystemPens.ControlDarkDark,
											this.afSimpleSearchInputCtrl.Left, this.afSimpleSearchInputCtrl.Bottom,
											this.afSimpleSearchInputCtrl.Right, this.afSimpleSearchInputCtrl.Bottom);
					}
				}
			}
			finally
			{
				mFirstParentPaintCompleted = true;
			}
		}

		/// <summary>
		/// Computes the height needed to show the panel. Example: PanelLocation.Y 30 and a visible
		/// button of height 23 with top margin 3 give 30+2+23+2+6 = 63. If the lowest visible
		/// drop-down bottom is 120 and the input box bottom is 28, it adds 120+2-28 = 94, for 157.
		/// With no visible drop-downs it adds only 2.
		/// </summary>
		protected int DetermineMinimumExpansionHeight()
		{
            int returnResult = PanelLocation.Y;

			if (btnAddSearchCriteria.Visible)
			{
				returnResult += 2 + btnAddSearchCriteria.Height + 2 + (btnAddSearchCriteria.Margin.Top * 2);
			}

            if (mAFDropDownButtons != null)
			{
				int controlBottom = 0;
				foreach(AFDropDownButtonCtrl ctrl in mAFDropDownButtons)
				{
					if (ctrl != null && ctrl.Visible)
					{
						if (ctrl.BottomIncludingAttachedControl > controlBottom)
							controlBottom = ctrl.BottomIncludingAttachedControl;
					}
				}

				if (controlBottom > 0)
				{
					returnResult += controlBottom + 2 - this.afSimpleSearchInputCtrl.Bottom;
				}
				else
				{
					returnResult += 2;
				}
			}
			else
			{
				returnResult += 2;
			}
			return returnResult;
		}

		/// <summary>
		/// Runs only with drop-down buttons and a parent. It lays out inside CriteriaPanel if one
		/// is set, otherwise inside this control. Layout is suspended and the initializing state
		/// saved for the whole pass, and both are restored in finally even when an exception is
		/// swallowed.
		/// </summary>
		private void DoRelayOutControls()
		{
			if (mAFDropDownButtons != null && Parent != null)
			{
				Control panel = null;

				try
				{
					SaveInitializingState(true);
					panel = CriteriaPanel == null ? this : CriteriaPanel as Control;
					if (panel == null)
						return;

					panel.SuspendLayout();

					AdjustSearchCriteriaPosition(panel);

					// Every non-null button counts toward the common size, hidden ones included,
					// so a hidden wide button still widens all the others.
					int maxWidth = Int32.MinValue;
					int maxHeight = Int32.MinValue;
					

					// Find max dimensions
					foreach (AFDropDownButtonCtrl toolbarCtrl in mAFDropDownButtons)
					{
						if (toolbarCtrl != null)
						{
							Size size = toolbarCtrl.CombinedPreferredSize;
							if (size.Width > maxWidth)
								maxWidth = size.Width;
							if (size.Height > maxHeight)
								maxHeight = size.Height;
						}
					}

					Rectangle rect = new Rectangle(PanelLocation, PanelSize);

					int panelLocX = btnAddSearchCriteria.Left;

					int xLoc = rect.Left;
					int yLoc = 2 + rect.Top;
					int maxElementHeight = yLoc;
					bool lastControlWasSingleRow = false;
					string previousName = string.Empty;

					// Relayout		
					IEnumerable<AFDropDownButtonCtrl> sortedControls = mAFDropDownButtons.OrderBy(d => d.SingleToARowOnly);
					foreach (AFDropDownButtonCtrl dropDown in sortedControls)
					{
						if (dropDown != null && dropDown.Visible)
						{
							Size requiredSize = new Size(maxWidth, maxHeight);
							// Buttons are only enlarged to the common size, never shrunk below
							// their current size.
							if (requiredSize.Width > dropDown.Size.Width || requiredSize.Height > dropDown.Size.Height)
								dropDown.Size = requiredSize;
							
							// A wrap is never forced at the start of a row. Later it wraps when
							// the button would pass the panel width, or when this or the previous
							// button is single-row-only and the names differ, so same-named
							// single-row buttons stay together on one row.
							if (xLoc > panelLocX)
							{
								if (xLoc + dropDown.WidthIncludingAttachedControl > PanelSize.Width ||
									((lastControlWasSingleRow || dropDown.SingleToARowOnly) &&
									!string.Equals(previousName, dropDown.Name, StringComparison.OrdinalIgnoreCase)))
								{
									// A new row begins 2 pixels below the lowest bottom placed so
									// far, attached controls included.
									yLoc = maxElementHeight + 2;
									xLoc = rect.Left;
								}
							}
							// Set bounds and keep track of control heights
							dropDown.Location = new Point(xLoc, yLoc);							
                            if (dropDown.BottomIncludingAttachedControl > maxElementHeight)
								maxElementHeight = dropDown.BottomIncludingAttachedControl;
                            xLoc += dropDown.WidthIncludingAttachedControl + 2;
							lastControlWasSingleRow = dropDown.SingleToARowOnly;
							previousName = dropDown.Name;
						}
					}

					// A negative available height, when the panel is shorter than the button's
					// bottom, is replaced with 2.
					int availHeight = panel.ClientSize.Height - btnAddSearchCriteria.Bottom;
					if (availHeight < 0)
						availHeight = 2;
			
					int maxHeightWithStandardSearchBoxes = (maxElementHeight + btnAddSearchCriteria.Height + availHeight + (btnAddSearchCriteria.Margin.Top * 2));
					bool expand = PanelOpened;

					// If CriteriaPanel is null this means the control is not in a splitter panel so we
					// are responsible for setting the containing panels dimensions in addition to the content
					if (CriteriaPanel == null || expand)
					{
						// When expanding, the panel gets the computed content height plus 2.
						// Otherwise it collapses to PanelLocation.Y. The size is set only if the
						// height differs, and the add button is then re-pinned to the new bottom.
						int height = expand ? maxHeightWithStandardSearchBoxes + 2 : PanelLocation.Y;
						if (height != panel.Height)
							panel.Size = new Size(PanelSize.Width, height);
						AdjustSearchCriteriaPosition(panel);
					}

					SafeInvalidate(true);

				}
				catch (Exception)
				{
				}
				finally
				{
					if (panel != null)
						panel.ResumeLayout();
					// Put the initializing back to where it was because we messed with it
					RestoreInitializingState();
				}
			}
		}

		/// <summary>
		/// Pins the add-criteria button to the panel's bottom-left. Example: client height 100,
		/// button height 23 and bottom margin 3 give y = 74; a panel shorter than the button clamps
		/// y to 0.
		/// </summary>
		private void AdjustSearchCriteriaPosition(Control panel)
		{
			if (panel == null)
				return;
			int searchButtonsY = panel.ClientSize.Height - btnAddSearchCriteria.Height - btnAddSearchCriteria.Margin.Bottom;
			searchButtonsY = Math.Max(0, searchButtonsY);
			btnAddSearchCriteria.Location = new Point(btnAddSearchCriteria.Margin.Left, searchButtonsY);
		}

		public bool SearchByAttribute
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return mSearchByAttribute;
			}

			// Menus are cleared only when the value actually changes, so assigning the same value
			// again keeps the current menus.
			set
			{
				bool changed = mSearchByAttribute != value;
				mSearchByAttribute = value;
				if (changed)
				{
					ClearMenus();
				}
			}
		}

		#endregion
	}
}
