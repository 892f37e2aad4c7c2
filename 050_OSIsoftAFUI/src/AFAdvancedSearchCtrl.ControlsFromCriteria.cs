using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Summary description for AFAdvancedSearchCtrl.
	/// </summary>
	public partial class AFAdvancedSearchCtrl : AFBaseUserControl, ICriteriaPanel
	{
		/// <summary>
		/// Create a element criteria object calling all of the internal controls
		/// </summary>
		/// <param name="restoreFromCriteria"></param>
		/// <param name="query"></param>
		/// <param name="criteria"></param>
		/// <returns></returns>
		internal AFElementCriteria GetElementCriteria(bool restoreFromCriteria, string query, AFElementCriteria criteria)
		{
			//	This is called during the initialization of the control, don't return any non null criteria.
			if (!restoreFromCriteria && Initializing)
				return mElementCriteria;

			//	This is to help with multiple changes that will call this method.
			if (!restoreFromCriteria)
				if (!mOnLoadCompleted || !mFirstParentPaintCompleted)
					if (mElementCriteria != null)
						return mElementCriteria;


			try
			{
				// Keep the control in its initializing state while the criteria is rebuilt, so
				// setters called below do not re-enter this method; the finally block always
				// restores the previous state.
				SaveInitializingState(true);

				// Capture any transient root before mElementCriteria is replaced below, so it can
				// be carried onto the new or supplied criteria object.
				bool transientRoot = mElementCriteria != null ? mElementCriteria.IsTransientRoot : false;
				string transientRootString = mElementCriteria != null ? mElementCriteria.TransientRoot : null;
				AFElement transientRootElement = null;
				if (transientRoot)
					transientRootElement = mElementCriteria.RootElement;

				// A null criteria means a fresh build from the panel; a non-null one is used as
				// is, so its previously set transient element survives.
				if (criteria == null)
					mElementCriteria = new AFElementCriteria(Database, true);
				else
					mElementCriteria = criteria;	//	Use this criteria so we can get the previously set transient element

				// Copy the transient root back after the swap; a freshly built criteria would
				// otherwise lose the root element the user had set.
				if (transientRoot)
				{
					mElementCriteria.IsTransientRoot = transientRoot;
					mElementCriteria.TransientRoot = transientRootString;
					mElementCriteria.RootElement = transientRootElement;
				}

				if (mElementCriteria.Database != Database)
					mDatabase = criteria.Database;

				// TotalCount is reset to zero so counts from an earlier search are not carried
				// into this one.
				mElementCriteria.TotalCount = 0;	//	Start over.

				string restQuery = null;
				// Commands are parsed from the query first; restQuery receives the text that no
				// command consumed and becomes the default name filter at the end.
				AFCommandActionCollection commands = GetCommandsFromQuery(query, out restQuery);
				if (criteria != null)
				{
					// A supplied criteria contributes the commands from its stored search string,
					// unescaped first because the stored form has quotes and backslashes escaped.
					AddLastFullSeachStringCommands(RemoveEscapeQuotes(criteria.LastFullSearchString), commands);
				}
				else
				{
					// Without a supplied criteria, the stored search string is only filled when
					// empty, and it is stored escaped to match what UpdateLastFullSearchString
					// writes.
					if (string.IsNullOrEmpty(mElementCriteria.LastFullSearchString))
						mElementCriteria.LastFullSearchString = EscapeQuotes(LastFullSearchString);
				}

				// Before the first paint the input box text may not reflect the query yet, so the
				// stored search string is only refreshed from it afterwards.
				if (FirstPaintCompleted)
					UpdateLastFullSearchString(afSimpleSearchInputCtrl.Text);

				// The template is read before the other commands because SearchByAttributes below
				// depends on whether one was chosen.
				AFElementTemplate template = GetAFElementTemplate(commands);
				// save template for use in GetAFTags() call later
				LastElementTemplateSelected = template;

				GetElementSearchRoot(commands);
				GetAFElementCategory(commands);
				GetElementType(commands);
				GetAFSortField(commands);
				GetAFSortOrder(commands);
				GetIsAnnotated(commands);

				string descriptionTerm = GetDescription(commands);
				mElementCriteria.DescriptionFilter = descriptionTerm;

				// The maximum count is pushed to the panel rather than only stored on the
				// criteria.
				UpdateMaximumQueryCount(MaximumQueryCount(commands));

				GetAllDescendants(commands);
				AFAttributeValueQuery[] attributeQueries = GetAttributeQueries(commands);
				GetCreationDateQueries(commands);
				GetModifyDateQueries(commands);
				// Attribute searching needs either a template or a server at version 2.10 or
				// later, and the attribute queries must also be valid.
				mElementCriteria.SearchByAttributes = ((template != null) || AFHelper.PISystemVersionIsMinimum(mPISystem, new Version(2, 10)))
					&& AFSearchOperationCtrl.ValidAttributeValueQueries(attributeQueries);

				//	Get this last since it has a fallback method.
				UpdateNameFilter(restQuery, commands);

				//	Limit the recursion
				if (ElementCriteria == null)
					return null;

				// The text search option from the panel is only applied to criteria built here; a
				// supplied criteria keeps its own.
				if (criteria == null)
					ElementCriteria.TextSearchOption = this.AFUITextSearchOption;
			}
			catch (Exception ex)
			{
				// Parsing failures are reported through the event instead of thrown, and the
				// criteria built so far is still returned.
				OnParsingError(new ParsingErrorEventArgs(ex.Message));
			}
			finally
			{
				RestoreInitializingState();
			}
			// This can be the previous criteria, a partly built one after an error, or the new
			// one.
			return mElementCriteria;
		}

		/// <summary>
		/// Stores the Last Full Search String
		/// <para> Used when parsing queries keeps track of the original query</para>
		/// </summary>
		protected string LastFullSearchString
		{
			get { return mLastFullSearchString; }
			set { mLastFullSearchString = value; }
		}

		/// <summary>
		///	Get the Advanced Search Control updated with the existing Event Frame Criteria object controls.
		/// </summary>
		/// <param name="eventFrameCriteria"></param>
		private void UpdateControlsWithCriteria(AFEventFrameCriteria eventFrameCriteria)
		{
			if (eventFrameCriteria == null)
				return;

			// Criteria saved with a version below 1 carry no visible control list, so the visible
			// controls are rebuilt from the panel.
			if (eventFrameCriteria.Version < 1)
				GetVisibleCriteriaControls(); // since we did not know about visible controls before

			//	Set this to the search string
			LastFullSearchString = RemoveEscapeQuotes(eventFrameCriteria.LastFullSearchString);
			// The maximum count command is taken out of the displayed text; the count is restored
			// through its own control further down.
			LastFullSearchString = RemoveCommandFromString(LastFullSearchString, Properties.Resources.AS_MaximumQueryCount);
			afSimpleSearchInputCtrl.UpdateTextAndMakeVisible(LastFullSearchString, true);

			AFElementTemplate template = null;
			// The template is looked up by name in the criteria's own database; with no database
			// or no name it stays null.
			if (eventFrameCriteria.Database != null && !String.IsNullOrEmpty(eventFrameCriteria.TemplateName))
				template = eventFrameCriteria.Database.ElementTemplates[eventFrameCriteria.TemplateName];
			LastElementTemplateSelected = template;

			// With a time range search the saved name filter is shown; otherwise the saved query
			// string is shown.
			if (eventFrameCriteria.SearchUsingTimeRange)
			{
				SetNameFilter(eventFrameCriteria.NameFilter);
			}
			else
			{
				SetNameFilter(eventFrameCriteria.QueryString);
			}
			SetStartTime(eventFrameCriteria.StartTime);
			SetEndTime(eventFrameCriteria.EndTime);
			SetSearchMode(eventFrameCriteria.SearchMode);

			// A search by maximum count sets the start time again from AFStartTimeString, after
			// the plain StartTime set above.
			if (eventFrameCriteria.SearchUsingMaxCount)
			{
				SetStartTime(eventFrameCriteria.AFStartTimeString);
			}

			// An empty category or template makes the setter return early, leaving whatever the
			// control already shows.
			if (eventFrameCriteria.ElementCategory != null)
			{
				SetElementCategory(eventFrameCriteria.Category);
			}
			else
			{
				SetElementCategory(string.Empty);
			}

			if (eventFrameCriteria.ElementTemplate != null)
			{
				SetEventFrameTemplate(eventFrameCriteria.TemplateName);
			}
			else
			{
				SetEventFrameTemplate(string.Empty);
			}

			SetAnalysisNameFilter(eventFrameCriteria.AnalysisNameFilter);
			SetReferencedElementNameFilter(eventFrameCriteria.ReferencedElementNameFilter);

			SetIncludeChildren(eventFrameCriteria.SearchFullHierarchy);
			SetSearchRoot(eventFrameCriteria.SearchRoot);
			SetSortField(eventFrameCriteria.SortField);
			SetSortOrder(eventFrameCriteria.SortOrder);

			SetAttributeValueQueries(eventFrameCriteria.AttributeValueQueries);
			SetDurationQueries(eventFrameCriteria.DurationQueries);
			SetMaximumQueryCount(eventFrameCriteria.MaximumQueryCount);
			SetIsAcknowledged(eventFrameCriteria.IsAcknowledged);
			SetCanBeAcknowledged(eventFrameCriteria.CanBeAcknowledged);
			SetIsAnnotated(eventFrameCriteria.IsAnnotated);
			SetSeverityQueries(eventFrameCriteria.Severity);
			SetCreationDateQueries(eventFrameCriteria.CreationDateQueries);
			SetModifyDateQueries(eventFrameCriteria.ModifyDateQueries);
		}

		/// <summary>
		/// Get the Advanced Search Control updated with the existing Element Criteria object controls
		/// </summary>
		/// <param name="elementCriteria"></param>
		private void UpdateControlsWithCriteria(AFElementCriteria elementCriteria)
		{
			if (elementCriteria == null)
				return;

			if (elementCriteria.Version < 1)
				GetVisibleCriteriaControls(); // since we did not know about visible controls before

			//	Set this to the search string
			LastFullSearchString = RemoveEscapeQuotes(elementCriteria.LastFullSearchString);
			LastFullSearchString = RemoveCommandFromString(LastFullSearchString, Properties.Resources.AS_MaximumQueryCount);
			// Without description search enabled, a descriptor command in a saved string is
			// dropped from the displayed text.
			if (!doDescriptionSearch)
				LastFullSearchString = RemoveCommandFromString(LastFullSearchString, Properties.Resources.AS_Descriptor);
			afSimpleSearchInputCtrl.UpdateTextAndMakeVisible(LastFullSearchString, true);

			AFElementTemplate template = null;
			if (elementCriteria.Database != null && !String.IsNullOrEmpty(elementCriteria.Template))
				template = elementCriteria.Database.ElementTemplates[elementCriteria.Template];
			LastElementTemplateSelected = template;

			SetNameFilter(elementCriteria.NameFilter);

			if (elementCriteria.ElementCategory != null)
			{
				SetElementCategory(elementCriteria.Category);
			}
			else
			{
				SetElementCategory(string.Empty);
			}

			if (elementCriteria.ElementTemplate != null)
			{
				SetElementTemplate(elementCriteria.Template);
			}
			else
			{
				SetElementTemplate(string.Empty);
			}

			SetElementType(elementCriteria.ElementType);

			SetIncludeChildren(elementCriteria.SearchFullHierarchy);
			SetSearchRoot(elementCriteria.RootElement);
			SetSortField(elementCriteria.SortField);
			SetSortOrder(elementCriteria.SortOrder);
			SetAttributeValueQueries(elementCriteria.AttributeValueQueries);

			SetMaximumQueryCount(elementCriteria.MaximumQueryCount);

			SetIsAnnotated(elementCriteria.IsAnnotated);

			SetCreationDateQueries(elementCriteria.CreationDateQueries);
			SetModifyDateQueries(elementCriteria.ModifyDateQueries);
		}

		/// <summary>
		/// Removes the first command starting with the search command from the source string
		/// </summary>
		/// <param name="source">string to remove the command from</param>
		/// <param name="searchCommand">command to remove</param>
		/// <returns>the source string without the command</returns>
		internal static string RemoveCommandFromString(string source, string searchCommand)
		{
			// A null or empty source, or an empty command, is returned unchanged.
			if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(searchCommand))
				return source;

			// The cheap Contains test skips the quote-aware split when the command cannot occur.
			if (source.Contains(searchCommand))
			{
				List<string> quotedStrings, unquotedStrings;
				TextLocations textLocations;
				List<string> parts = SplitQuotedStrings(source, out quotedStrings, out unquotedStrings, out textLocations);
				if (parts != null && parts.Count > 0)
				{
					// Only the first command starting with searchCommand is removed; the text it
					// covered is cut at its recorded position and length.
					int index = textLocations.FindByCommandStartingWith(searchCommand);
					if (index >= 0)
					{
						TextLocation location = textLocations[index];
						return source.Remove(location.Position, location.Command.Length);
					}
				}
			}
			return source;
		}

		// Sets the AFSortOrder
		private void SetSortOrder(AFSortOrder aFSortOrder)
		{
			AddInitialValue(Properties.Resources.AS_SortOrder, aFSortOrder);

			AFDropDownButtonCtrl button = FindDropDownButton(Properties.Resources.AS_SortOrder);
			if (button != null)
			{
				AFComboBox combo = button.AttachedControl as AFComboBox;
				if (combo != null)
				{
					combo.AFSelection = aFSortOrder;
				}
			}
		}

		// Sets the AFSortField
		private void SetSortField(AFSortField aFSortField)
		{
			AddInitialValue(Properties.Resources.AS_SortField, aFSortField);

			AFDropDownButtonCtrl button = FindDropDownButton(Properties.Resources.AS_SortField);
			if (button != null)
			{
				AFComboBox combo = button.AttachedControl as AFComboBox;
				if (combo != null)
				{
					combo.AFSelection = aFSortField;
				}
			}
		}

		// Sets wether to search full hierarchy
		private void SetSearchFullHierarchy(bool searchFullHierarchy)
		{
			AddInitialValue(Properties.Resources.AS_SearchFullHierarchy, searchFullHierarchy);

			AFDropDownButtonCtrl button = FindDropDownButton(Properties.Resources.AS_SearchFullHierarchy);
			if (button != null)
			{
				AFComboBox combo = button.AttachedControl as AFComboBox;
				if (combo != null)
				{
					combo.AFSelection = searchFullHierarchy;
				}
			}
		}

		// Sets wether to include children in the search
		private void SetIncludeChildren(bool includeChildren)
		{
			AddInitialValue(Properties.Resources.AS_AllDescendants, includeChildren);

			AFDropDownButtonCtrl button = FindDropDownButton(Properties.Resources.AS_AllDescendants);

			// Event frame criteria always search the full hierarchy, but a text search needs at
			// least one all-descendants clause, so a hidden one is added when none exists.
			if (button == null && AFEventFrameCriteria != null)
			{
				// The AFEventFrameCriteria always contain SearchFullHierarchy = true.
				// But we need to add an atleast one allDescendants search clause in order to do a 'text' based search (when user started the search without adding a search clause).
				toolStripMenuItemAllDescendants_Click(null, null);
				button = FindDropDownButton(Properties.Resources.AS_AllDescendants);
				if (button != null)
				{
					button.Visible = false;
					if (button.AttachedControl != null)
					{
						button.AttachedControl.Visible = false;
					}
				}
			}

			if (button != null)
			{
				AFComboBox combo = button.AttachedControl as AFComboBox;
				if (combo != null)
				{
					combo.AFSelection = includeChildren;
				}
			}
		}

		// Adds (without a value) and toggles the visibility of the All Descendant's control. (Special logic).
		private void AddAllDescendantButton(bool visible = false)
		{
			ComboResourceCollection comboResList = DrawingHelper.GetBooleanList(true);
			bool includeChildren = true;

			// Before preload finishes, a previously recorded initial value wins over the default
			// of true.
			if (!PreloadComplete)
			{
				object o = GetInitialValue(Properties.Resources.AS_AllDescendants, includeChildren);
				if (o is bool)
					includeChildren = (bool)o;
			}

			AFDropDownButtonCtrl button = AddStandardDropDownButton(Properties.Resources.AS_AllDescendants, AdvancedSearchControlType.ComboBox, includeChildren, null, comboResList);

			if (button != null)
				button.Visible = visible;

			// Set the value after the button has been added.
			if (PreloadComplete && button != null)
			{
				AFComboBox combo = button.AttachedControl as AFComboBox;
				if (combo != null)
				{
					combo.AFSelection = true;
				}
			}
		}

		// Sets the AFElement desired template
		private void SetElementTemplate(string template)
		{
			// A null or empty template is skipped, so the control and initial values are left as
			// they were.
			if (string.IsNullOrEmpty(template))
				return;

			AddInitialValue(Properties.Resources.AS_ElementTemplate, template);

			AFDropDownButtonCtrl button = FindDropDownButton(Properties.Resources.AS_ElementTemplate);
			if (button != null)
			{
				AFComboBox combo = button.AttachedControl as AFComboBox;
				if (combo != null)
				{
					combo.AFSelection = template;
				}
			}
		}

		// Sets the AFElement desired type
		private void SetElementType(OSIsoft.AF.Asset.AFElementType elementType)
		{
			AddInitialValue(Properties.Resources.AS_ElementType, elementType);

			AFDropDownButtonCtrl button = FindDropDownButton(Properties.Resources.AS_ElementType);
			if (button != null)
			{
				AFComboBox combo = button.AttachedControl as AFComboBox;
				if (combo != null)
				{
					combo.AFSelection = elementType;
				}
			}
		}

		// Sets the AFEventFrameTemplate
		private void SetEventFrameTemplate(string template)
		{
			if (string.IsNullOrEmpty(template))
				return;

			AddInitialValue(Properties.Resources.AS_EventFrameTemplate, template);

			AFDropDownButtonCtrl button = FindDropDownButton(Properties.Resources.AS_EventFrameTemplate);
			if (button != null)
			{
				AFComboBox combo = button.AttachedControl as AFComboBox;
				if (combo != null)
				{
					combo.AFSelection = template;
				}
			}
		}

		// Sets the AFElementCategory
		private void SetElementCategory(string category)
		{
			if (string.IsNullOrEmpty(category))
				return;

			AddInitialValue(Properties.Resources.AS_ElementCategory, category);

			AFDropDownButtonCtrl button = FindDropDownButton(Properties.Resources.AS_ElementCategory);
			if (button != null)
			{
				AFComboBox combo = button.AttachedControl as AFComboBox;
				if (combo != null)
				{
					combo.AFSelection = category;
				}
			}
		}

		/// <summary>
		/// Sets the AFSearchMode
		/// </summary>
		/// <param name="searchMode"></param>
		private void SetSearchMode(AFSearchMode searchMode)
		{
			AddInitialValue(Properties.Resources.AS_SearchMode, searchMode);

			AFDropDownButtonCtrl button = FindDropDownButton(Properties.Resources.AS_SearchMode);
			if (button != null)
			{
				AFComboBox combo = button.AttachedControl as AFComboBox;
				if (combo != null)
				{
					combo.AFSelection = searchMode;
				}
			}
		}

		/// <summary>
		/// Sets the StartTime
		/// </summary>
		/// <param name="startTime"></param>
		private void SetStartTime(string startTime)
		{
			if (string.IsNullOrEmpty(startTime))
				return;

			AddInitialValue(Properties.Resources.AS_StartTime, startTime);

			AFDropDownButtonCtrl button = FindDropDownButton(Properties.Resources.AS_StartTime);
			if (button != null)
			{
				AFDateTimePickerCtrl dtp = button.AttachedControl as AFDateTimePickerCtrl;
				if (dtp != null)
				{
					dtp.Text = startTime;
				}
			}
		}

		/// <summary>
		/// Sets the EndTime
		/// </summary>
		/// <param name="endTime"></param>
		private void SetEndTime(string endTime)
		{
			if (string.IsNullOrEmpty(endTime))
				return;

			AddInitialValue(Properties.Resources.AS_EndTime, endTime);

			AFDropDownButtonCtrl button = FindDropDownButton(Properties.Resources.AS_EndTime);
			if (button != null)
			{
				AFDateTimePickerCtrl dtp = button.AttachedControl as AFDateTimePickerCtrl;
				if (dtp != null)
				{
					dtp.Text = endTime;
				}
			}
		}

		/// <summary>
		/// Sets the duration queries and populates the duration controls
		/// </summary>
		/// <param name="durationQueries">array of duration queries to search for</param>
		private void SetDurationQueries(AFDurationQuery[] durationQueries)
		{
			if (durationQueries == null || durationQueries.Length == 0)
				return;

			List<AFDropDownButtonCtrl> ddBtns = FindDropDownButtons(Properties.Resources.AS_DurationQuery);

			List<AFDropDownButtonCtrl> validDDBtns = new List<AFDropDownButtonCtrl>();
			// Only controls whose query is not yet valid are collected; these are treated as free
			// slots to be filled in order.
			if (ddBtns != null && ddBtns.Count > 0)
			{
				foreach (AFDropDownButtonCtrl ddBtn in ddBtns)
				{
					if (ddBtn != null && ddBtn.AttachedControl != null)
					{
						AFSearchOperationCtrl searchOperationCtrl = ddBtn.AttachedControl as AFSearchOperationCtrl;
						if (searchOperationCtrl != null && !searchOperationCtrl.IsValidAttributeValueQuery)
						{
							validDDBtns.Add(ddBtn);
						}
					}
				}
			}

			// Each query is always recorded as an initial value; the first free slot, when there
			// is one, is given the query and taken off the list, so extra queries beyond the free
			// slots are only recorded.
			foreach (AFDurationQuery durationQuery in durationQueries)
			{
				AddInitialValue(Properties.Resources.AS_DurationQuery, durationQuery, true, false);

				if (validDDBtns != null && validDDBtns.Count > 0)
				{
					((validDDBtns[0].AttachedControl as AFDurationControl)).EditedObject = durationQuery;
					validDDBtns.RemoveAt(0);
				}
			}
		}

		/// <summary>
		/// Sets the CreationDateQueries
		/// </summary>
		/// <param name="queries"></param>
		private void SetCreationDateQueries(AFDateQuery[] queries)
		{
			if (queries == null || queries.Length == 0)
				return;

			List<AFDropDownButtonCtrl> ddBtns = FindDropDownButtons(Properties.Resources.AS_CreationDate);

			List<AFDropDownButtonCtrl> validDDBtns = new List<AFDropDownButtonCtrl>();
			if (ddBtns != null && ddBtns.Count > 0)
			{
				foreach (AFDropDownButtonCtrl ddBtn in ddBtns)
				{
					if (ddBtn != null && ddBtn.AttachedControl != null)
					{
						AFSearchOperationCtrl searchOperationCtrl = ddBtn.AttachedControl as AFSearchOperationCtrl;
						if (searchOperationCtrl != null && !searchOperationCtrl.IsValidAttributeValueQuery)
						{
							validDDBtns.Add(ddBtn);
						}
					}
				}
			}

			foreach (AFDateQuery dateQuery in queries)
			{
				AddInitialValue(Properties.Resources.AS_CreationDate, dateQuery, true, false);

				if (validDDBtns != null && validDDBtns.Count > 0)
				{
					((validDDBtns[0].AttachedControl as AFDateQueryControl)).EditedObject = dateQuery;
					validDDBtns.RemoveAt(0);
				}
			}
		}

		/// <summary>
		/// Sets the ModifyDateQueries
		/// </summary>
		/// <param name="queries"></param>
		private void SetModifyDateQueries(AFDateQuery[] queries)
		{
			if (queries == null || queries.Length == 0)
				return;

			List<AFDropDownButtonCtrl> ddBtns = FindDropDownButtons(Properties.Resources.AS_ModifyDate);

			List<AFDropDownButtonCtrl> validDDBtns = new List<AFDropDownButtonCtrl>();
			if (ddBtns != null && ddBtns.Count > 0)
			{
				foreach (AFDropDownButtonCtrl ddBtn in ddBtns)
				{
					if (ddBtn != null && ddBtn.AttachedControl != null)
					{
						AFSearchOperationCtrl searchOperationCtrl = ddBtn.AttachedControl as AFSearchOperationCtrl;
						if (searchOperationCtrl != null && !searchOperationCtrl.IsValidAttributeValueQuery)
						{
							validDDBtns.Add(ddBtn);
						}
					}
				}
			}

			foreach (AFDateQuery dateQuery in queries)
			{
				AddInitialValue(Properties.Resources.AS_ModifyDate, dateQuery, true, false);

				if (validDDBtns != null && validDDBtns.Count > 0)
				{
					((validDDBtns[0].AttachedControl as AFDateQueryControl)).EditedObject = dateQuery;
					validDDBtns.RemoveAt(0);
				}
			}
		}

		/// <summary>
		/// Sets the AttributeValueQueries
		/// </summary>
		/// <param name="queries"></param>
		private void SetAttributeValueQueries(AFAttributeValueQuery[] queries)
		{
			if (queries == null || queries.Length == 0)
				return;

			List<AFDropDownButtonCtrl> ddBtns = FindDropDownButtons(Properties.Resources.AS_AttributeValueSearch);

			List<AFDropDownButtonCtrl> validDDBtns = new List<AFDropDownButtonCtrl>();
			if (ddBtns != null && ddBtns.Count > 0)
			{
				foreach (AFDropDownButtonCtrl ddBtn in ddBtns)
				{
					if (ddBtn != null && ddBtn.AttachedControl != null)
					{
						AFSearchOperationCtrl searchOperationCtrl = ddBtn.AttachedControl as AFSearchOperationCtrl;
						if (searchOperationCtrl != null && !searchOperationCtrl.IsValidAttributeValueQuery)
						{
							validDDBtns.Add(ddBtn);
						}
					}
				}
			}

			foreach (AFAttributeValueQuery attributeValue in queries)
			{
				string searchString = string.Empty;
				// Attribute value queries that fail ValidValue are skipped entirely and neither
				// recorded nor shown.
				if (AFSearchOperationCtrl.ValidValue(attributeValue, ref searchString))
				{
					AddInitialValue(Properties.Resources.AS_AttributeValueSearch, attributeValue, true, false);
					if (validDDBtns != null && validDDBtns.Count > 0)
					{
						((validDDBtns[0].AttachedControl as AFSearchOperationCtrl)).AttributeValueQuery = attributeValue;
						validDDBtns.RemoveAt(0);
					}
				}
			}
		}

		// Sets the AFAnalysis Name Filter
		private void SetAnalysisNameFilter(string analysisNameFilter)
		{
			if (string.IsNullOrEmpty(analysisNameFilter))
				return;

			AddInitialValue(Properties.Resources.AS_AnalysisNameFilter, analysisNameFilter);

			AFDropDownButtonCtrl button = FindDropDownButton(Properties.Resources.AS_AnalysisNameFilter);

			if (button != null)
			{
				AFTextBoxCtrl textBox = button.AttachedControl as AFTextBoxCtrl;
				if (textBox != null)
				{
					textBox.Text = analysisNameFilter;
				}
			}
		}

		// Sets the Referenced Element Name Filter
		private void SetReferencedElementNameFilter(string referencedNameFilter)
		{
			if (string.IsNullOrEmpty(referencedNameFilter))
				return;

			AddInitialValue(Properties.Resources.AS_ReferencedElementNameFilter, referencedNameFilter);

			AFDropDownButtonCtrl button = FindDropDownButton(Properties.Resources.AS_ReferencedElementNameFilter);
			if (button != null)
			{
				AFTextBoxCtrl textBox = button.AttachedControl as AFTextBoxCtrl;
				if (textBox != null)
				{
					textBox.Text = referencedNameFilter;
				}
			}
		}

		// Set the MaximumCount
		private void SetMaximumQueryCount(int maximumQueryCount)
		{
			// The maximum count is recorded with flags unlike the list setters.
			AddInitialValue(Properties.Resources.AS_MaximumQueryCount, maximumQueryCount, false, true);
			AFDropDownButtonCtrl button = FindDropDownButton(Properties.Resources.AS_MaximumQueryCount);
			if (button != null)
			{
				AFTextBoxCtrl textBox = button.AttachedControl as AFTextBoxCtrl;
				if (textBox != null)
				{
					// The count is written with the current culture, matching what the user would
					// type.
					textBox.Text = maximumQueryCount.ToString(CultureInfo.CurrentCulture);
				}
			}
		}

		// Set the search root
		private void SetSearchRoot(object searchRoot)
		{
			if (searchRoot == null)
				return;

			// An event frame root is handled first and returns; otherwise an element root is
			// tried; any other object is ignored.
			AFEventFrame afEventFrame = searchRoot as AFEventFrame;
			if (afEventFrame != null)
			{
				AddInitialValue(Properties.Resources.AS_EventFrameSearchRoot, afEventFrame);
				AFDropDownButtonCtrl button = FindDropDownButton(Properties.Resources.AS_EventFrameSearchRoot);
				if (button != null)
				{
					AFEventFrameFindCtrl eventFrameFindCtrl = button.AttachedControl as AFEventFrameFindCtrl;
					if (eventFrameFindCtrl != null)
					{
						eventFrameFindCtrl.AFEventFrame = afEventFrame;
					}
				}
				return;
			}

			AFElement afElement = searchRoot as AFElement;
			if (afElement != null)
			{
				AddInitialValue(Properties.Resources.AS_ElementSearchRoot, afElement);
				AFDropDownButtonCtrl button = FindDropDownButton(Properties.Resources.AS_ElementSearchRoot);
				if (button != null)
				{
					AFElementFindCtrl findCtrl = button.AttachedControl as AFElementFindCtrl;
					if (findCtrl != null)
					{
						findCtrl.AFElement = afElement;
					}
				}
			}
		}

		// Set the CanBeAcknowledged
		private void SetCanBeAcknowledged(bool? canBeAcknowledged)
		{
			AddInitialValue(Properties.Resources.AS_CanBeAcknowledged, canBeAcknowledged);

			AFDropDownButtonCtrl button = FindDropDownButton(Properties.Resources.AS_CanBeAcknowledged);
			if (button != null)
			{
				AFComboBox combo = button.AttachedControl as AFComboBox;
				if (combo != null)
				{
					// A null value selects the All entry, meaning no filter on this flag.
					if (canBeAcknowledged == null)
					{
						combo.AFSelection = Properties.Resources.LABEL_AllEntry;
					}
					else
					{
						combo.AFSelection = canBeAcknowledged.Value;
					}
				}
			}
		}

		// Set the IsAcknowledged.
		private void SetIsAcknowledged(bool? isAcknowledged)
		{
			AddInitialValue(Properties.Resources.AS_IsAcknowledged, isAcknowledged);

			AFDropDownButtonCtrl button = FindDropDownButton(Properties.Resources.AS_IsAcknowledged);
			if (button != null)
			{
				AFComboBox combo = button.AttachedControl as AFComboBox;
				if (combo != null)
				{
					if (isAcknowledged == null)
					{
						combo.AFSelection = Properties.Resources.LABEL_AllEntry;
					}
					else
					{
						combo.AFSelection = isAcknowledged.Value;
					}
				}
			}
		}

		// Set the IsAnnotated
		private void SetIsAnnotated(bool? isAnnotated)
		{
			AddInitialValue(Properties.Resources.AS_IsAnnotated, isAnnotated);

			AFDropDownButtonCtrl button = FindDropDownButton(Properties.Resources.AS_IsAnnotated);
			if (button != null)
			{
				AFComboBox combo = button.AttachedControl as AFComboBox;
				if (combo != null)
				{
					if (isAnnotated == null)
					{
						combo.AFSelection = Properties.Resources.LABEL_AllEntry;
					}
					else
					{
						combo.AFSelection = isAnnotated.Value;
					}
				}
			}
		}

		// Set the AFSeverity queries
		private void SetSeverityQueries(AFSeverityQuery[] severity)
		{
			if (severity == null || severity.Length == 0)
				return;

			List<AFDropDownButtonCtrl> ddBtns = FindDropDownButtons(Properties.Resources.AS_Severity);
			foreach (AFSeverityQuery severityQuery in severity)
			{
				AddInitialValue(Properties.Resources.AS_Severity, severityQuery, true, false);

				// Severity queries fill the found controls in order; DontUpdate is raised while
				// the edited object is set and lowered afterwards.
				if (ddBtns != null && ddBtns.Count > 0)
				{
					AFSeverityControl afSeverityControl = (ddBtns[0].AttachedControl as AFSeverityControl);
					afSeverityControl.DontUpdate = true;
					afSeverityControl.EditedObject = severityQuery;
					afSeverityControl.DontUpdate = false;
					// The button's last search string is kept in the command form of name,
					// separator and query text.
					ddBtns[0].LastSearchString = Properties.Resources.AS_Severity + AFCommandAction.CommandActionSeparator + severityQuery.ToString();
					ddBtns.RemoveAt(0);
				}
			}
		}

		/// <summary>
		/// Set the text search box with the input name filter string
		/// </summary>
		/// <param name="nameFilter">string to display</param>
		private void SetNameFilter(string nameFilter)
		{
			if (nameFilter == null)
				nameFilter = String.Empty;
			afSimpleSearchInputCtrl.Text.Insert(0, nameFilter);
		}

		/// <summary>
		/// Updated ElementType in the AFElementCriteria
		/// </summary>
		/// <param name="type">type to update to</param>
		protected void UpdateElementType(AFElementType type)
		{
			// we are in the right mode for updating (e.g. AFIdentity.Element)
			if (ExpandedModeAFIdentity == AFIdentity.Element)
			{
				// we have an element criteria object to update
				if (ElementCriteria != null)
					ElementCriteria.ElementType = type;
			}
		}

		/// <summary>
		/// Update AnalysisNameFilter in the AFEventFrameCriteria
		/// </summary>
		/// <param name="analysisNameFilter">analys name filter to update to</param>
		protected void UpdateAnalysisNameFilter(string analysisNameFilter)
		{
			// we are in the right mode for updating (e.g. AFIdentity.EventFrame)
			if (ExpandedModeAFIdentity == AFIdentity.EventFrame)
			{
				// we have an event frame criteria object to update
				if (EventFrameCriteria != null)
					EventFrameCriteria.AnalysisNameFilter = analysisNameFilter;
			}
		}

		/// <summary>
		/// Update ReferenceElementNameFilter in the AFEventFrameCriteria
		/// </summary>
		/// <param name="referencedElementNameFilter">referenced element name filter to update to</param>
		protected void UpdateReferenceElementNameFilter(string referencedElementNameFilter)
		{
			// we are in the right mode for updating (e.g. AFIdentity.EventFrame)
			if (ExpandedModeAFIdentity == AFIdentity.EventFrame)
			{
				// we have an event frame criteria object to update
				if (EventFrameCriteria != null)
					EventFrameCriteria.ReferencedElementNameFilter = referencedElementNameFilter;
			}
		}


		/// <summary>
		/// Escapes double quotes, single quotes and backslashes with a backslash. Already escaped characters are kept as they are.
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		internal static string EscapeQuotes(string text)
		{
			if (string.IsNullOrEmpty(text))
				return text;

			// The escape character is a single backslash.
			char escapeSeq = "\\"[0];

			StringBuilder newString = new StringBuilder();
			// Already escaped pairs are copied unchanged, so escaping twice does not add more
			// backslashes. Example: a"b becomes a\"b, and a\"b stays a\"b.
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				// A backslash as the last character has no following character to pair with, so it
				// is escaped itself: x\ becomes x\\.
				if (c == escapeSeq && (i + 1 < text.Length))
				{
					char c2 = text[i + 1];
					if (c2 == '\"' || c2 == '\'' || c2 == escapeSeq)
					{
						i++;
						newString.Append(c);
						newString.Append(c2);
						continue;
					}
				}

				if (c == '\"')
				{
					newString.Append(escapeSeq);
				}
				else if (c == '\'')
				{
					newString.Append(escapeSeq);
				}
				else if (c == escapeSeq)
				{
					newString.Append(escapeSeq);
				}

				newString.Append(c);
			}

			return newString.ToString();
		}

		/// <summary>
		/// Replaces backslash-escaped double quotes, single quotes and backslashes with the unescaped characters.
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		internal static string RemoveEscapeQuotes(string text)
		{
			if (string.IsNullOrEmpty(text))
				return text;

			string doubleQuote = "\"";
			string singleQuote = "'";
			string escapeSequence = kEscapedEscapes;

			string escapedDoubleQuote = "\\\"";
			string escapedSingleQuote = "\\'";

			// Escaped double and single quotes are restored before escaped backslashes.
			text = text.Replace(escapedDoubleQuote, String.Format("{0}", doubleQuote));
			text = text.Replace(escapedSingleQuote, String.Format("{0}", singleQuote));
			text = text.Replace(escapeSequence, @"\");

			return text;
		}

		/// <summary>
		/// Update the last full search string in the elemnent or event frame criteria
		/// </summary>
		/// <param name="search"></param>
		protected void UpdateLastFullSearchString(string search)
		{
			// Only element and event frame modes are updated; any other mode leaves both criteria
			// unchanged.
			switch (ExpandedModeAFIdentity)
			{
				case AFIdentity.Element:
					if (ElementCriteria != null)
						ElementCriteria.LastFullSearchString = EscapeQuotes(search);
					break;
				case AFIdentity.EventFrame:
					if (EventFrameCriteria != null)
						EventFrameCriteria.LastFullSearchString = EscapeQuotes(search);
					break;
			}
		}

		/// <summary>
		/// Update the name filter in the element or event frame criteria
		/// </summary>
		/// <param name="nameFilter"></param>
		protected void UpdateNameFilter(string nameFilter)
		{
			UpdateNameFilter(nameFilter, null);
		}

		/// <summary>
		/// Update the name filter in the element or event frame criteria
		/// </summary>
		/// <param name="nameFilter"></param>
		/// <param name="commands"></param>
		protected void UpdateNameFilter(string nameFilter, AFCommandActionCollection commands)
		{
			GetNameFilter(nameFilter, commands);
		}

		/// <summary>
		/// If there is a command with that specifically enables the name filter (ie a tag search
		///  then use the search string from that command if one exists. Otherwise use the original name filter.
		///  <para>Update the name filter in the element or event frame criteria to this.</para>
		/// </summary>
		/// <param name="defaultNameFilter"></param>
		/// <param name="commands"></param>
		private string GetNameFilter(string defaultNameFilter, AFCommandActionCollection commands)
		{
			string nameFilter = defaultNameFilter;
			try
			{
				// A tag mask command overrides the default name filter when it has a non-empty
				// action.
				if (commands != null && commands.Count > 0)
				{
					// Check for a TagMask command first
					string action = GetActionFromCommand(commands, Properties.Resources.AS_TagMask);
					if (!string.IsNullOrEmpty(action))
					{
						nameFilter = action;
					}
				}
			}
			finally
			{
				// Update the name filter in the criteria
				if (EventFrameCriteria != null)
					EventFrameCriteria.NameFilter = nameFilter;
				// The name filter is written in finally so both criteria receive it even if
				// reading the commands throws.
				if (ElementCriteria != null)
					ElementCriteria.NameFilter = nameFilter;
			}
			return nameFilter;
		}

	}
}
