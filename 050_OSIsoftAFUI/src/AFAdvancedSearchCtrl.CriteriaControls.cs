/*
 * Builds the editor controls that sit beside each criterion row of an advanced search panel, and
 * keeps the add-criteria button enabled only while more criteria can still be added.
 * AddDropDownButton is the entry point: it re-shows an existing row button found by name, reveals
 * a hidden duplicate row, or creates a new button and lets AddControlType pick the Add* method for
 * the criterion type. Each Add* method creates one editor, seeds it from the initial value, may
 * store the button's LastSearchString, hooks change events and requests a relayout. The button and
 * its editor point at each other through AttachedControl and Tag, and mAFDropDownButtons and
 * mVisibleCriteria are the shared state that later visibility and limit checks read.
 */
namespace OSIsoft.AF.UI
{
	using System;
	using System.Windows.Forms;
    using System.Collections;
    using System.Collections.Generic;
	
	using OSIsoft.AF;
	using OSIsoft.AF.UI;
	using OSIsoft.AF.Asset;
	using OSIsoft.AF.Data;
	using OSIsoft.AF.Diagnostics;
	using OSIsoft.AF.EventFrame;
	using OSIsoft.AF.Time;
	using OSIsoft.AF.UI.Search;


	public partial class AFAdvancedSearchCtrl : AFBaseUserControl, ICriteriaPanel
	{
        /// <summary>
        /// set list and initialvalue to null is All/&lt;Empty&gt; or everything
        /// </summary>
        private void AddComboBox(AFDropDownButtonCtrl dropDownButton, IList list, object initialValue)
        {
            // Only a button without an editor gets one, so a repeated call for the same button
            // does nothing; every Add* method and AddControlType use this same guard.
            if ((dropDownButton != null) && (dropDownButton.AttachedControl == null))
            {
                // A null list becomes an empty ArrayList so InitializeObject always receives a
                // list; the combo then shows only the selection set below.
                if (list == null) { list = new ArrayList(); }
                AFComboBox combo = new AFComboBox();
                // Sorting is off so the entries keep the order of the list passed in.
                combo.Sorted = false;
                combo.InitializeObject(list);
                object comboBoxInitialObject = initialValue;
                bool useAllEntryText = false;

                // A null initial value means the all-entry: the localized all-entry label is tried
                // as the selection, and useAllEntryText records that no LastSearchString should be
                // stored for it.
                if (comboBoxInitialObject == null)
                {
                    comboBoxInitialObject = OSIsoft.AF.UI.Properties.Resources.LABEL_AllEntry;
                    useAllEntryText = true;
                }
                if (comboBoxInitialObject != null)
                {
                    combo.AFSelection = comboBoxInitialObject;
                }
                // SelectedIndex stays below zero when the selection matched no entry. The retry
                // uses the initial value only if it is a non-empty string, otherwise the all-entry
                // label again; for example an object that is neither in the list nor a string ends
                // with the all-entry label and useAllEntryText set.
                if (combo.SelectedIndex < 0)
                {
                    string initialString = (initialValue is string) ? initialValue as string : null;
                    if (string.IsNullOrEmpty(initialString))
                    {
                        initialString = OSIsoft.AF.UI.Properties.Resources.LABEL_AllEntry;
                        useAllEntryText = true;
                    }
                    if (initialString != null)
                    {
                        combo.AFSelection = initialString;
                    }
                }
                // Only a real selection yields a search string; for the all-entry case the button
                // keeps whatever LastSearchString it already had.
                if (!useAllEntryText)
                {
                    string selectedEntry = combo.EditedObjectString;
                    string commandText =  GetCommandText(dropDownButton, selectedEntry);
                    commandText.Trim();
                    // An empty result from GetCommandText leaves LastSearchString unchanged rather
                    // than clearing it.
                    if (!string.IsNullOrEmpty(commandText))
                    {
                        dropDownButton.LastSearchString = commandText;
                    }
                }
                // The editor takes the button's name, the button holds the editor in
                // AttachedControl, and the editor's Tag points back to the button so event
                // handlers can reach the row, as SearchOperation_UpdatedQuery does.
                combo.Name = dropDownButton.Name;
                dropDownButton.AttachedControl = combo;
                combo.Tag = dropDownButton;
                combo.SelectedIndexChanged += new EventHandler(comboBox_SelectedIndexChanged);
                AddControl(combo);
                // The editor is added before it is sized; GetDefaultSize scales the default text
                // box size with the font, and RelayOutControls asks for the panel to be laid out
                // again.
                combo.Size = GetDefaultSize(this.TextBoxDefaultWidth, this.TextBoxDefaultHeight);
                this.RelayOutControls = true;
            }
        }
        /// <summary>
        /// Decides whether a criterion type may appear in several rows: only ValueSearch,
        /// DurationQuery, PIPointAttributeSearch and DateQuery return true, and every other value,
        /// including Text and any unlisted value, reaches false. AddValueQuery, AddDateQuery and
        /// InitializeDropdownControl read this result; the value search, duration, severity and PI
        /// point methods set the button flag themselves.
        /// </summary>
        private bool AllowsMultipleControls(AdvancedSearchControlType searchControlType)
		{
			bool multipleControls = false;
			
			switch (searchControlType)
			{
				case AdvancedSearchControlType.ValueSearch:
				case AdvancedSearchControlType.DurationQuery:
				case AdvancedSearchControlType.PIPointAttributeSearch:
				case AdvancedSearchControlType.DateQuery:
					multipleControls = true;
					break;
				
				case AdvancedSearchControlType.Unknown:
				case AdvancedSearchControlType.Date:
				case AdvancedSearchControlType.Database:
				case AdvancedSearchControlType.ComboBox:
				case AdvancedSearchControlType.ElementSearch:
				case AdvancedSearchControlType.EventFrameSearch:
				case AdvancedSearchControlType.MultipleSelectionDropDown:
				case AdvancedSearchControlType.SecurityIdentitySearch:
				case AdvancedSearchControlType.SeverityQuery:
				case AdvancedSearchControlType.SingleDateQuery:
				case AdvancedSearchControlType.ValueQuery:
				default:
					multipleControls = false;
					break;
			}
			
			return multipleControls;
		}

        private void AddPIPointAttributeSearch(AFDropDownButtonCtrl dropDownButton, String initialValue)
        {
            if ((dropDownButton != null) && (dropDownButton.AttachedControl == null))
            {
				// A null value becomes an empty string, so the search control starts empty and no
				// LastSearchString is stored.
				if (initialValue == null) { initialValue = string.Empty; }
				
				PIPointQuerySearchCtrl search = new PIPointQuerySearchCtrl(); 
                search.UsePIPointOperations = true;
				search.Text = initialValue;
				// The text is read back from the control after assignment, and only non-empty text
				// is turned into a search string.
				if (!string.IsNullOrEmpty(search.Text))
				{
					string commandText =  GetCommandText(dropDownButton, search.Text);
					commandText.Trim();
					if (!string.IsNullOrEmpty(commandText))
					{
						dropDownButton.LastSearchString = commandText;
					}
				}
				search.Name = dropDownButton.Name;
				dropDownButton.AttachedControl = search;
				search.Tag = dropDownButton;
				
				search.TextChanged += new EventHandler(text_TextChanged);
				
				AddControl(search);
				search.Size = GetDefaultSize(this.TextBoxDefaultWidth, this.TextBoxDefaultHeight);
				
				// Several rows are allowed, but no MaximumMultipleCount is set here, so the
				// button's own value is the limit; MaximumCountMet ignores a limit of
				// int.MaxValue.
				dropDownButton.AllowMultipleControls = true;
				this.RelayOutControls = true;
            }
        }
		
		private void AddValueSearch(AFDropDownButtonCtrl dropDownButton, object initialValue)
		{
			if ((dropDownButton != null) && (dropDownButton.AttachedControl == null))
			{
				// One editor per row, and GroupWithIdenticalType makes FindLastMatchingType insert
				// a new row right after the last row with the same name.
				dropDownButton.SingleToARowOnly = true;
				dropDownButton.GroupWithIdenticalType = true;
				if (initialValue == null) { initialValue = string.Empty; }

				var valueOperator = new AFSearchOperationCtrl(true);
				valueOperator.PISystem = this.mPISystem;
				// The editor is attached before the initial value is applied; the duplicate scan
				// below skips this button by reference, so attaching early does not make it match
				// itself.
				dropDownButton.AttachedControl = valueOperator;
				
				String displayString = null;
				// Other value search rows are found by the localized value-search label, not by
				// this button's name.
				List<AFDropDownButtonCtrl> existingButtons = FindDropDownButtons(OSIsoft.AF.UI.Properties.Resources.AS_AttributeValueSearch);
				if (initialValue is AFAttributeValueQuery)
				{
					AFAttributeValueQuery valueQuery = (AFAttributeValueQuery)initialValue;

					valueOperator.AttributeValueQuery = valueQuery;

					// A query object is shown through the operator control's static formatter, and
					// that text is the source of the search string.
					displayString = AFSearchOperationCtrl.GetString(valueQuery);
					
					string commandText = GetCommandText(string.Empty,displayString);
					if (!string.IsNullOrEmpty(commandText))
					{
						commandText = commandText.Trim();
						
						// A search string is kept only if no other visible row of the same kind
						// already holds it, compared ignoring case; for example, if a visible row
						// holds "A" and this row yields "a", this row keeps its previous
						// LastSearchString.
						bool lastSearchStringExists = false;
						if (existingButtons != null && existingButtons.Count > 0)
						{
							foreach (AFDropDownButtonCtrl aButton in existingButtons)
							{
								if (aButton != null && aButton.Visible && !object.Equals(aButton, dropDownButton) && string.Equals(aButton.LastSearchString, commandText, StringComparison.OrdinalIgnoreCase))
								{
									lastSearchStringExists = true;
									break;
								}
							}
						}
						if (!lastSearchStringExists)
						{
							dropDownButton.LastSearchString = commandText.Trim();
						}
					}
				}
				else if (initialValue is String)
				{
					// A plain string only fills the operator's text and produces no
					// LastSearchString.
					valueOperator.Text = (String)initialValue;
				}
				
				valueOperator.Name = dropDownButton.Name;
				valueOperator.Tag = dropDownButton;
				
				valueOperator.TextChanged += new EventHandler(text_TextChanged);

				// Besides text changes, field edits inside the operator control are routed to
				// searchOperation_FieldUpdated.
				valueOperator.FieldUpdated += searchOperation_FieldUpdated;
				
				AddControl(valueOperator);

				valueOperator.Size = GetDefaultSize(this.TextBoxDefaultWidth, this.TextBoxDefaultHeight);
				
				dropDownButton.AllowMultipleControls = true;
				// Value search allows up to three rows; MaximumCountMet and AttemptDisableCriteria
				// both read this limit.
				dropDownButton.MaximumMultipleCount = 3;
				this.RelayOutControls = true;
			}
		}
		
		/// <summary>
		/// Returns a size no smaller than the default text box size, scaled up by the ratio of the
		/// current font height to mInitialFontHeight when the font has grown. Example: defaults 200
		/// by 20, initial font height 13, current 16 gives 200*16/13 = 246 and 20*16/13 = 24 with
		/// integer division. A smaller font never shrinks it, and a zero initial height skips
		/// scaling, which also avoids dividing by zero.
		/// </summary>
		private System.Drawing.Size GetDefaultSize(int width, int height)
		{
			width = Math.Max(TextBoxDefaultWidth, width);
			height = Math.Max(TextBoxDefaultHeight, height);
			if(mInitialFontHeight>0)
			{
				if (this.Font != null)
				{
					int h = this.Font.Height;
					if(h>mInitialFontHeight)
					{
						// Multiplying before dividing keeps the integer result close to the true
						// ratio instead of truncating the ratio to 1.
						width = (h*width)/mInitialFontHeight;
						height = (h*height)/mInitialFontHeight;
					}
				}
			}
			return new System.Drawing.Size(width, height);
		}

		private void AddDurationQuery(AFDropDownButtonCtrl dropDownButton, object initialValue)
		{
			if ((dropDownButton != null) && (dropDownButton.AttachedControl == null))
			{
				// Same row rules as value search: one editor per row, grouped after rows of the
				// same name.
				dropDownButton.SingleToARowOnly = true;
				dropDownButton.GroupWithIdenticalType = true;
				if (initialValue == null) { initialValue = string.Empty; }
				
				AFDurationControl ctrl = new AFDurationControl();
				ctrl.HideDurationLabel = true;

				String displayString = null;
				if (initialValue is AFDurationQuery)
				{
					AFDurationQuery durationQuery = (AFDurationQuery)initialValue;
					// The query object becomes the editor's edited object, and its display text
					// from GetDurationQuery is what the search string is built from.
					ctrl.EditedObject = durationQuery;
					displayString = AFDurationControl.GetDurationQuery(durationQuery);
					
					string commandText = GetCommandText(dropDownButton,displayString);
					if (!string.IsNullOrEmpty(commandText))
					{
						commandText = commandText.Trim();

						bool lastSearchStringExists = false;
						// Other duration rows are found by the localized duration label; the same
						// visible-duplicate rule as for value search decides whether this row gets
						// its search string.
						List<AFDropDownButtonCtrl> existingButtons = FindDropDownButtons(OSIsoft.AF.UI.Properties.Resources.AS_DurationQuery);
						if (existingButtons != null && existingButtons.Count > 0)
						{
							foreach (AFDropDownButtonCtrl aButton in existingButtons)
							{
								if (aButton != null && aButton.Visible && !object.Equals(aButton, dropDownButton) && string.Equals(aButton.LastSearchString, commandText, StringComparison.OrdinalIgnoreCase))
								{
									lastSearchStringExists = true;
									break;
								}
							}
						}
						if (!lastSearchStringExists)
						{
							dropDownButton.LastSearchString = commandText.Trim();
						}
					}
				}
				else if (initialValue is String)
				{
					// A string value only becomes the control's text and produces no search
					// string.
					ctrl.Text = (String)initialValue;
				}
				
				ctrl.Name = dropDownButton.Name;
				dropDownButton.AttachedControl = ctrl;
				ctrl.Tag = dropDownButton;
				
				ctrl.TextChanged += new EventHandler(text_TextChanged);
				
				AddControl(ctrl);
				ctrl.Size = GetDefaultSize(this.TextBoxDefaultWidth, this.TextBoxDefaultHeight);
				
				dropDownButton.AllowMultipleControls = true;
				// Duration criteria allow at most two rows.
				dropDownButton.MaximumMultipleCount = 2;
				this.RelayOutControls = true;
			}
		}

		private void AddSeverityQuery(AFDropDownButtonCtrl dropDownButton, object initialValue)
		{
			if ((dropDownButton != null) && (dropDownButton.AttachedControl == null))
			{
				// Follows the duration pattern: one editor per row, grouped with rows of the same
				// name, at most two rows.
				dropDownButton.SingleToARowOnly = true;
				dropDownButton.GroupWithIdenticalType = true;
				if (initialValue == null) { initialValue = string.Empty; }
				
				AFSeverityControl ctrl = new AFSeverityControl();
				ctrl.HideSeverityLabel = true;

				String displayString = null;
				if (initialValue is AFSeverityQuery)
				{
					AFSeverityQuery severityQuery = (AFSeverityQuery)initialValue;
					ctrl.EditedObject = severityQuery;
					// The severity query is formatted by the control's static
					// GetSeverityQueryString to build the search string.
					displayString = AFSeverityControl.GetSeverityQueryString(severityQuery);
					
					string commandText = GetCommandText(dropDownButton,displayString);
					if (!string.IsNullOrEmpty(commandText))
					{
						commandText = commandText.Trim();

						bool lastSearchStringExists = false;
						// Other severity rows are looked up by the localized severity label for
						// the duplicate check.
						List<AFDropDownButtonCtrl> existingButtons = FindDropDownButtons(OSIsoft.AF.UI.Properties.Resources.AS_Severity);
						if (existingButtons != null && existingButtons.Count > 0)
						{
							foreach (AFDropDownButtonCtrl aButton in existingButtons)
							{
								if (aButton != null && aButton.Visible && !object.Equals(aButton, dropDownButton) && string.Equals(aButton.LastSearchString, commandText, StringComparison.OrdinalIgnoreCase))
								{
									lastSearchStringExists = true;
									break;
								}
							}
						}
						if (!lastSearchStringExists)
						{
							dropDownButton.LastSearchString = commandText.Trim();
						}
					}
				}
				else if (initialValue is String)
				{
					ctrl.Text = (String)initialValue;
				}
				
				ctrl.Name = dropDownButton.Name;
				dropDownButton.AttachedControl = ctrl;
				ctrl.Tag = dropDownButton;
				
				ctrl.TextChanged += new EventHandler(text_TextChanged);
				
				AddControl(ctrl);
				ctrl.Size = GetDefaultSize(this.TextBoxDefaultWidth, this.TextBoxDefaultHeight);
				
				dropDownButton.AllowMultipleControls = true;
				dropDownButton.MaximumMultipleCount = 2;
				this.RelayOutControls = true;
				// Only severity editors subscribe to UpdatedQuery, so the handler below can treat
				// its sender as an AFSeverityControl.
				ctrl.UpdatedQuery += SearchOperation_UpdatedQuery;
			}
		}
		
		private void AddValueQuery(AFDropDownButtonCtrl dropDownButton, object initialValue, AdvancedSearchControlType controlType)
		{
			if ((dropDownButton != null) && (dropDownButton.AttachedControl == null))
			{
				// Unlike the other query editors, this one sets no single-row or grouping flags,
				// so FindLastMatchingType returns -1 and a new row is appended at the end.
				if (initialValue == null) { initialValue = string.Empty; }

				AFValueQueryControl ctrl = new AFValueQueryControl();
				
				String displayString = null;
				if (initialValue is AFValueQuery)
				{
					AFValueQuery valueQuery = (AFValueQuery)initialValue;
					ctrl.EditedObject = valueQuery;
					displayString = AFValueQueryControl.GetValueQuery(valueQuery);
					
					string commandText = GetCommandText(dropDownButton,displayString);
					if (!string.IsNullOrEmpty(commandText))
					{
						commandText = commandText.Trim();
						
						bool lastSearchStringExists = false;
						// Duplicate search strings are looked for among buttons carrying this
						// button's own name.
						List<AFDropDownButtonCtrl> existingButtons = FindDropDownButtons(dropDownButton.Name);
						if (existingButtons != null && existingButtons.Count > 0)
						{
							foreach (AFDropDownButtonCtrl aButton in existingButtons)
							{
								if (aButton != null && aButton.Visible && !object.Equals(aButton, dropDownButton) && string.Equals(aButton.LastSearchString, commandText, StringComparison.OrdinalIgnoreCase))
								{
									lastSearchStringExists = true;
									break;
								}
							}
						}
						if (!lastSearchStringExists)
						{
							dropDownButton.LastSearchString = commandText.Trim();
						}
					}
				}
				else if (initialValue is String)
				{
					ctrl.Text = (String)initialValue;
				}
				
				ctrl.Name = dropDownButton.Name;
				dropDownButton.AttachedControl = ctrl;
				ctrl.Tag = dropDownButton;
				
				ctrl.TextChanged += new EventHandler(text_TextChanged);
				
				AddControl(ctrl);
				ctrl.Size = GetDefaultSize(this.TextBoxDefaultWidth, this.TextBoxDefaultHeight);
				
				// AddControlType calls this only with ValueQuery, for which AllowsMultipleControls
				// returns false, so this criterion stays in one row.
				dropDownButton.AllowMultipleControls = AllowsMultipleControls(controlType);
				this.RelayOutControls = true;
			}
		}
		
		/// <summary>
		/// Serves both DateQuery and SingleDateQuery; they differ only in the AllowMultipleControls
		/// result, true for DateQuery and false for SingleDateQuery.
		/// </summary>
		private void AddDateQuery(AFDropDownButtonCtrl dropDownButton, object initialValue, AdvancedSearchControlType controlType)
		{
			if ((dropDownButton != null) && (dropDownButton.AttachedControl == null))
			{
				dropDownButton.SingleToARowOnly = true;
				dropDownButton.GroupWithIdenticalType = true;
				if (initialValue == null) { initialValue = string.Empty; }
				
				AFDateQueryControl ctrl = new AFDateQueryControl();

				String displayString = null;
				if (initialValue is AFDateQuery)
				{
					AFDateQuery dateQuery = (AFDateQuery)initialValue;
					ctrl.EditedObject = dateQuery;
					// The date query's display text comes from the control's static GetDateQuery
					// and feeds the search string.
					displayString = AFDateQueryControl.GetDateQuery(dateQuery);
					
					string commandText = GetCommandText(dropDownButton,displayString);
					if (!string.IsNullOrEmpty(commandText))
					{
						commandText = commandText.Trim();
						
						bool lastSearchStringExists = false;
						List<AFDropDownButtonCtrl> existingButtons = FindDropDownButtons(dropDownButton.Name);
						if (existingButtons != null && existingButtons.Count > 0)
						{
							foreach (AFDropDownButtonCtrl aButton in existingButtons)
							{
								if (aButton != null && aButton.Visible && !object.Equals(aButton, dropDownButton) && string.Equals(aButton.LastSearchString, commandText, StringComparison.OrdinalIgnoreCase))
								{
									lastSearchStringExists = true;
									break;
								}
							}
						}
						if (!lastSearchStringExists)
						{
							dropDownButton.LastSearchString = commandText.Trim();
						}
					}
				}
				else if (initialValue is String)
				{
					ctrl.Text = (String)initialValue;
				}
				
				ctrl.Name = dropDownButton.Name;
				dropDownButton.AttachedControl = ctrl;
				ctrl.Tag = dropDownButton;
				
				ctrl.TextChanged += new EventHandler(text_TextChanged);
				
				AddControl(ctrl);
				ctrl.Size = GetDefaultSize(this.TextBoxDefaultWidth, this.TextBoxDefaultHeight);
				
				dropDownButton.AllowMultipleControls = AllowsMultipleControls(controlType);
				// The limit of two rows is set for both types, but it only matters where
				// AllowMultipleControls is true, since MaximumCountMet checks that flag first.
				dropDownButton.MaximumMultipleCount = 2;
				this.RelayOutControls = true;
			}
		}

		/// <summary>
		/// Pushes the severity editor's current text to the row's search command through
		/// UpdateCommand, finding the row through the editor's Tag.
		/// </summary>
		private void SearchOperation_UpdatedQuery(object sender, object e)
		{
			AFSeverityControl ctrl = sender as AFSeverityControl;
			var updateText = ctrl.EditedObjectString;
			
			UpdateCommand(ctrl.Tag as AFDropDownButtonCtrl, updateText, true);
		}

		private void AddElementSearch(AFDropDownButtonCtrl dropDownButton, object initialValue)
		{
			if ((dropDownButton != null) && (dropDownButton.AttachedControl == null))
			{
				if (initialValue == null) { initialValue = string.Empty; }
				
				AFElementFindCtrl ctrl = new AFElementFindCtrl();
				ctrl.ShowDatabaseRelativePath = true;
				// The finder is bound to the panel's database before any value is assigned.
				ctrl.Database = this.Database;
				
				if (initialValue is AFElement)
				{
					AFElement element = initialValue as AFElement;
					// An element from another database is not assigned, so the finder stays empty;
					// any value that is not an element is passed as a string, which is null for
					// non-string values.
					if (object.Equals(element.Database, this.Database)) { ctrl.AFElement = element; }
				}
				else { ctrl.EditedObjectString = initialValue as String; }
				
				ctrl.LetParentValidate = true;
				ctrl.Name = dropDownButton.Name;
				dropDownButton.AttachedControl = ctrl;
				ctrl.Tag = dropDownButton;

				// The search string is built from the text read back from the finder, not from
				// initialValue, so it reflects only what the control accepted.
				string displayString = GetElementFindControlText(ctrl);
				if (!string.IsNullOrEmpty(displayString))
				{
					string commandText =  GetCommandText(dropDownButton, displayString);
					commandText.Trim();
					if (!string.IsNullOrEmpty(commandText))
					{
						dropDownButton.LastSearchString = commandText;
					}
				}
				
				// Element selections and free text edits both notify the panel, through
				// find_AFElementUpdated and text_TextChanged.
				ctrl.AFElementUpdated += new AFElementFindCtrl.AFElementUpdatedEventHandler(find_AFElementUpdated);
				ctrl.TextChanged += new EventHandler(text_TextChanged);
				
				AddControl(ctrl);
				ctrl.Size = GetDefaultSize(this.TextBoxDefaultWidth, this.TextBoxDefaultHeight);
				this.RelayOutControls = true;
			}
		}

		private void AddEventFrameSearch(AFDropDownButtonCtrl dropDownButton, object initialValue)
		{
			if ((dropDownButton != null) && (dropDownButton.AttachedControl == null))
			{
				if (initialValue == null) { initialValue = string.Empty; }
				
				AFEventFrameFindCtrl ctrl = new AFEventFrameFindCtrl();
				ctrl.ShowDatabaseRelativePath = true;
				// Mirrors the element search: the finder is bound to the panel's database and only
				// accepts an event frame from that database.
				ctrl.Database = this.Database;
				
				if (initialValue is AFEventFrame)
				{
					AFEventFrame eventFrame = initialValue as AFEventFrame;
					if (object.Equals(eventFrame.Database, this.Database)) { ctrl.AFEventFrame = eventFrame; }
				}
				else { ctrl.EditedObjectString = initialValue as String; }
				
				ctrl.LetParentValidate = true;
				ctrl.Name = dropDownButton.Name;
				dropDownButton.AttachedControl = ctrl;
				ctrl.Tag = dropDownButton;
				
				// As with elements, the search string is built from the finder's displayed text
				// after the initial value was applied.
				string displayString = GetEventFrameFindControlText(ctrl);
				if (!string.IsNullOrEmpty(displayString))
				{
					string commandText =  GetCommandText(dropDownButton, displayString);
					commandText.Trim();
					if (!string.IsNullOrEmpty(commandText))
					{
						dropDownButton.LastSearchString = commandText;
					}
				}
				
				ctrl.AFEventFrameUpdated += new AFEventFrameFindCtrl.AFEventFrameUpdatedEventHandler(find_AFEventFrameUpdated);
				ctrl.TextChanged += new EventHandler(text_TextChanged);
				
				AddControl(ctrl);
				ctrl.Size = GetDefaultSize(this.TextBoxDefaultWidth, this.TextBoxDefaultHeight);
				this.RelayOutControls = true;
			}
		}
		
		private void AddDatabase(AFDropDownButtonCtrl dropDownButton, AFDatabase initialValue)
		{
			if ((dropDownButton != null) && (dropDownButton.AttachedControl == null))
			{
				// The picker is bound to the panel's system and given the initial database
				// directly; a null value is passed on as the selection without being replaced.
				AFDatabasePicker ctrl = new AFDatabasePicker();
				ctrl.PISystem = this.PISystem;
				ctrl.AFSelection = initialValue;
				
				// All picker extras are hidden, leaving a plain selector that can show an empty
				// entry.
				ctrl.ShowNavigation = false;
				ctrl.ShowDelete = false;
				ctrl.ShowFind = false;
				ctrl.ShowList = false;
				ctrl.ShowNew = false;
				ctrl.ShowNoEntries = true;
				ctrl.ShowProperties = false;
				
				ctrl.Name = dropDownButton.Name;
				dropDownButton.AttachedControl = ctrl;
				ctrl.Tag = dropDownButton;
				
				// Only a non-null database yields a path, and only a non-empty path is turned into
				// a search string.
				string databasePath = (initialValue != null) ?  initialValue.GetPath() : string.Empty;
				if(!string.IsNullOrEmpty(databasePath))
				{
					string commandText =  GetCommandText(dropDownButton, databasePath);
					commandText.Trim();
					if (!string.IsNullOrEmpty(commandText))
					{
						dropDownButton.LastSearchString = commandText;
					}
				}
				
				// Committed selections are reported through picker_SelectionCommitted rather than
				// text events.
				ctrl.SelectionCommitted += new SelectionCommittedEventHandler(picker_SelectionCommitted);
				
				AddControl(ctrl);
				ctrl.Size = GetDefaultSize(this.TextBoxDefaultWidth, this.TextBoxDefaultHeight);
				this.RelayOutControls = true;
			}
		}
		
		/// <summary>
		/// Dispatches to the Add* method for the criterion type. It must run after
		/// InitializeDropdownControl, because the accessible names set at the end are built from
		/// the button's AccessibleName.
		/// </summary>
		private void AddControlType(AFDropDownButtonCtrl dropDownButton, AdvancedSearchControlType controlType, object initialValue, IList list)
		{
			if (dropDownButton == null || dropDownButton.AttachedControl != null)
			{
				return;
			}
			
			// Unknown and unlisted types leave the button without an editor and without a
			// ControlType.
			bool setSearchControlType = true;
			switch (controlType)
			{
				case AdvancedSearchControlType.Text:
					AddTextBox(dropDownButton,initialValue);
					break;
				case AdvancedSearchControlType.Date:
					AddDate(dropDownButton, initialValue);
					break;
				case AdvancedSearchControlType.Database:
					AddDatabase(dropDownButton, initialValue as AFDatabase);
					break;
				case AdvancedSearchControlType.ComboBox:
					AddComboBox(dropDownButton, list, initialValue);
					break;
				case AdvancedSearchControlType.ElementSearch:
					AddElementSearch(dropDownButton, initialValue);
					break;
				case AdvancedSearchControlType.EventFrameSearch:
					AddEventFrameSearch(dropDownButton, initialValue);
					break;
				case AdvancedSearchControlType.ValueSearch:
					AddValueSearch(dropDownButton, initialValue);
					break;
				case AdvancedSearchControlType.PIPointAttributeSearch:
					AddPIPointAttributeSearch(dropDownButton, initialValue as string);
					break;
				case AdvancedSearchControlType.DurationQuery:
					AddDurationQuery(dropDownButton, initialValue);
					break;
				case AdvancedSearchControlType.SeverityQuery:
					AddSeverityQuery(dropDownButton, initialValue);
					break;
				case AdvancedSearchControlType.DateQuery:
				case AdvancedSearchControlType.SingleDateQuery:
					AddDateQuery(dropDownButton, initialValue, controlType);
					break;
				case AdvancedSearchControlType.MultipleSelectionDropDown:
					AddMultipleSelection(dropDownButton, list, initialValue);
					break;
                case AdvancedSearchControlType.ValueQuery:
                    AddValueQuery(dropDownButton, initialValue, controlType);
                    break;
				case AdvancedSearchControlType.Unknown:
				default:
					setSearchControlType = false;
					break;
			}
			
			// Type and names are recorded only when an editor was attached, so a button that
			// already had one is left as it was.
			if (setSearchControlType && dropDownButton.AttachedControl != null)
			{
				dropDownButton.ControlType = controlType;
				// The editor's Name uses a localized format, while its AccessibleName uses a
				// non-translatable format built from the button's AccessibleName; the description
				// falls back to the same text only when none was set.
				dropDownButton.AttachedControl.Name = string.Format(OSIsoft.AF.UI.Properties.Resources.FMT_AttachedControlName, dropDownButton.Name);

                string AttachedControlNameStringNonTranslatable = string.Format(OSIsoft.AF.UI.Properties.NonTranslatable.FMT_AttachedControlName, dropDownButton.AccessibleName);
                dropDownButton.AttachedControl.AccessibleName = AttachedControlNameStringNonTranslatable;
				if (string.IsNullOrEmpty(dropDownButton.AttachedControl.AccessibleDescription))
				{
					dropDownButton.AttachedControl.AccessibleDescription = AttachedControlNameStringNonTranslatable;
				}
			}
		}
		
		/// <summary>
		/// Appends a remove item to the given menu strip, returning without changes if the button
		/// already has its own context menu or the strip already holds a remove item as
		/// ContainsRemove reports.
		/// </summary>
		private void AddRemoveMenuItem(ContextMenuStrip contextMenuStrip, AFDropDownButtonCtrl dropDownButton)
		{
			if (contextMenuStrip == null || dropDownButton == null)
			{
				return;
			}

			// We only want to add our remove context menu 
			// item if it doesn't already have a context menu.
			if (dropDownButton.DropDownContextMenuStrip != null)
			{
				return;
			}

			if (ContainsRemove(contextMenuStrip))
			{
				return;
			}
			
			// The item's Tag holds the row button, so the click handler knows which row to remove.
			var removeMenuItem = new ToolStripMenuItem();
			removeMenuItem.Name = OSIsoft.AF.UI.Properties.Resources.MENU_AdvancedSearchRemove;
			removeMenuItem.Text = OSIsoft.AF.UI.Properties.Resources.MENU_AdvancedSearchRemove;
			removeMenuItem.Tag = dropDownButton;
			removeMenuItem.Click += new EventHandler(toolStripMenuItemRemoveButton_Click);

			// A separator is added only when the strip already has items, so an empty strip never
			// starts with a separator.
			if (contextMenuStrip.Items.Count > 0)
			{
				contextMenuStrip.Items.Add(new ToolStripSeparator());
			}

			contextMenuStrip.Items.Add(removeMenuItem);
		}
		
		private void AddTheRemoveContextMenu(AFDropDownButtonCtrl dropDownButton)
		{
			if (dropDownButton == null)
			{
				return;
			}

			// We only want to add our remove context menu 
			// item if it doesn't already have a context menu.
			if (dropDownButton.DropDownContextMenuStrip != null)
			{
				return;
			}
			
			// The strip is created in this.components, so it is disposed together with the panel's
			// other components.
			var contextMenuStrip = new ContextMenuStrip(this.components);
			contextMenuStrip.Name = "contextMenuStripRemove";
			contextMenuStrip.Size = new System.Drawing.Size(153, 48);

			// The item is added before the strip is assigned to the button; in the other order
			// AddRemoveMenuItem would find a context menu on the button and return without adding
			// anything.
			AddRemoveMenuItem(contextMenuStrip, dropDownButton);
			
			dropDownButton.DropDownContextMenuStrip = contextMenuStrip;
		}
		
		/// <summary>
		/// Sets the text of a Text-type row's editor, and only when that editor implements
		/// IGridControl; a null text becomes empty.
		/// </summary>
		private void UpdateTextAction(AFDropDownButtonCtrl dropDownButton, string text) {
			if (dropDownButton == null)
			{
				return;
			}
			
			if (dropDownButton.ControlType != AdvancedSearchControlType.Text)
			{
				return;
			}
			
			if (text == null)
			{
				text = string.Empty;
			}
			
			var gridControl = dropDownButton.AttachedControl as IGridControl;
			if (gridControl == null)
			{
				return;
			}
			// The assignment runs with the initializing state saved and set to true; the finally
			// restores it even when the assignment throws, and any such exception is discarded.
			try
			{
				SaveInitializingState(true);
				gridControl.EditedObjectString = text;
			}
			catch (Exception) 
			{
			}
			finally 
			{
				RestoreInitializingState();
			}
		}
		
		/// <summary>
		/// Returns the row button for a criterion, or null for an empty name. Three paths: re-show
		/// an existing button that allows one row or has reached its limit; reveal a hidden
		/// duplicate row; or create, set up and insert a new button.
		/// </summary>
		private AFDropDownButtonCtrl AddDropDownButton(string name, AdvancedSearchControlType controlType, object initialValue, System.Windows.Forms.ToolStripItem associateItem, IList list)
		{
			if(string.IsNullOrEmpty(name))
			{
				return null;
			}
			try
			{
				// The button list is created lazily on first use.
				if (this.mAFDropDownButtons == null)
				{
					this.mAFDropDownButtons = new AFDropDownButtons();
				}
				
				int index = mAFDropDownButtons.FindDropDownButtonIndex(name);
				AFDropDownButtonCtrl temp = null;
				if (index >= 0)
				{
					temp = mAFDropDownButtons[index];
				}
				
				// Path one: the existing button cannot take another row, so it is shown again and
				// its menu item hidden instead of creating a new row.
				if ((temp != null) && (!temp.AllowMultipleControls || MaximumCountMet(name, temp)))
				{
					this.AddPanelControl(temp);
					
					if (temp.AssociatedToolStripItem != null)
					{
						temp.AssociatedToolStripItem.Visible = false;
					}
					
					// A combo row gets the new list only if the list is present and not a deleted
					// list, reselecting the value GetInitialValue returns for the row's name.
					if ((list != null) && !AFHelper.IsAFListAndIsDeleted(list))
					{
						AFComboBox combo = temp.AttachedControl as AFComboBox;
						if (combo != null)
						{
							combo.InitializeCombo(list, GetInitialValue(temp.Name,null));
						}
					}
					if (!VisibleCriteria(name))
					{
						mVisibleCriteria.Add(name);
					}
					
					return temp;
				}
				
				AFDropDownButtonCtrl newDropDownButton = null;
				// Path two: the first hidden row with this name is made visible and reused; its
				// name is added to mVisibleCriteria without checking whether it is already listed.
				if (temp != null && temp.AllowMultipleControls)
				{
					AddPanelControl(temp);
					
					List<AFDropDownButtonCtrl> multipleDropDownButtons = FindDropDownButtons(name);
					if (multipleDropDownButtons != null)
					{
						foreach (AFDropDownButtonCtrl aDropDownButton in multipleDropDownButtons)
						{
							if (aDropDownButton != null && !aDropDownButton.Visible)
							{
								aDropDownButton.Visible = true;
								AddPanelControl(aDropDownButton);

								newDropDownButton = aDropDownButton;

								mVisibleCriteria.Add(name);
								break;
							}
						}
					}
				}
				
				if (newDropDownButton == null)
				{
					// Path three: the count of existing rows with this name numbers the new row's
					// accessible name; for example two existing rows make the new one number 3.
					List<AFDropDownButtonCtrl> duplicateButtons = FindDropDownButtons(name);
					int found = (duplicateButtons != null) ? duplicateButtons.Count : 0;

					newDropDownButton = new AFDropDownButtonCtrl(name);
					newDropDownButton.NoTabStop = true;
					newDropDownButton.TabStop = false;
					newDropDownButton.AppendColonToText = true;
					newDropDownButton.IncludeDeleteButton = true;

					// Set-up order matters: InitializeDropdownControl sets the accessible name
					// before AddControlType derives the editor's names from it.
					InitializeDropdownControl(name, newDropDownButton, found, controlType);
					AddControlType(newDropDownButton, controlType, initialValue, list);
					
					// A grouped row is inserted right after the last row with the same name; for
					// example in the list A, V, V, B a new V gets index 3 and lands before B. When
					// the match is the final entry the index equals Count and the row is appended.
					int lastTypeIndex = FindLastMatchingType(newDropDownButton);
					if (lastTypeIndex >= 0 && lastTypeIndex < mAFDropDownButtons.Count)
					{
						mAFDropDownButtons.Insert(lastTypeIndex, newDropDownButton);
					}
					else
					{
						mAFDropDownButtons.Add(newDropDownButton);
					}
					if (!VisibleCriteria(name))
					{
						mVisibleCriteria.Add(name);
					}
				}
				
				// An associated menu item is taken only if the button has none yet, so a reused
				// button keeps its original item.
				if (newDropDownButton.AssociatedToolStripItem == null)
				{
					newDropDownButton.AssociatedToolStripItem = associateItem;
				}
				if (newDropDownButton.AssociatedToolStripItem != null)
				{
					// The menu item is hidden once the criterion cannot take another row, so the
					// user cannot ask for one past the limit.
					if (!newDropDownButton.AllowMultipleControls || MaximumCountMet(name, newDropDownButton))
					{
						newDropDownButton.AssociatedToolStripItem.Visible = false;
					}
				}

				return newDropDownButton;
			}
			finally
			{
				// Runs on every path after the empty-name check: it raises the visibility-changed
				// flag, which schedules post-processing, and rechecks whether the add-criteria
				// button should be disabled.
				CallCriteriaVisibilityChanged = true;
				AttemptDisableCriteria(name);
			}
		}

        /// <summary>
        /// Will disable the add criteria button if all criteria are being used.
        /// </summary>
        private void AttemptDisableCriteria(string name = null)
        {
            // Nothing is checked before preloading has completed.
            if (this.PreloadComplete)
            {
                if (this.mAFDropDownButtons != null)
                {
                    List<AFDropDownButtonCtrl> dropDownButtons = this.mAFDropDownButtons;
                    bool allVisible = true;
                    int multipleCount = 0;
                    Dictionary<string, int> multipleButtons = new Dictionary<string, int>();
                    // Any visible menu item for a button, or any hidden button whose text differs
                    // from name, means something can still be added; the loop stops at the first
                    // such case. Hidden buttons with the given name are ignored.
                    foreach (AFDropDownButtonCtrl dropDownButton in dropDownButtons)
                    {
                        if (dropDownButton.AssociatedToolStripItem != null && dropDownButton.AssociatedToolStripItem.Visible)
                        {
                            allVisible = false;
                        }
                        if (dropDownButton.Visible)
                        {
                            // Visible multi-row buttons are counted per button text, and
                            // multipleCount counts all of them.
                            if (dropDownButton.AllowMultipleControls)
                            {
                                if (!multipleButtons.ContainsKey(dropDownButton.ButtonText))
                                {
                                    multipleButtons.Add(dropDownButton.ButtonText, 0);
                                }
                                multipleButtons[dropDownButton.ButtonText]++;
                                multipleCount++;
                            }
                        }
                        else
                        {
                            if (dropDownButton.ButtonText.Equals(name))
                            {
                                continue;
                            }
                            allVisible = false;
                        }
                        if (!allVisible)
                        {
                            break;
                        }
                    }
                    // Each multi-row criterion must show exactly its MaximumMultipleCount rows,
                    // taken from the first button found with that text; any other count keeps the
                    // button enabled.
                    if (allVisible)
                    {
                        foreach (string aButtonName in multipleButtons.Keys)
                        {
                            if (FindDropDownButtons(aButtonName)[0].MaximumMultipleCount != multipleButtons[aButtonName])
                            {
                                allVisible = false;
                                break;
                            }
                        }
                    }
                    if (allVisible && this.btnAddSearchCriteria.DropDownContextMenuStrip != null)
                    {
                        int itemCount = 0;
                        foreach (object aMenu in this.btnAddSearchCriteria.DropDownContextMenuStrip.Items)
                        {
                            if (!(aMenu is ToolStripSeparator))
                            {
                                itemCount++;
                            }
                        }
                        // The add menu must hold one item per single-row button plus one per
                        // multi-row name. Example: three single-row buttons and two visible value
                        // search rows give 5 - 2 + 1 = 4 items expected, separators not counted.
                        if (itemCount != dropDownButtons.Count - multipleCount + multipleButtons.Count)
                        {
                            allVisible = false;
                        }
                    }
                    // The add button is disabled only when every check above passed; otherwise it
                    // is enabled again.
                    if (allVisible)
                    {
                        this.btnAddSearchCriteria.Enabled = false;
                    }
                    else
                    {
                        this.btnAddSearchCriteria.Enabled = true;
                    }
                }
            }
        }

		/// <summary>
		/// Setting this to true also schedules post-processing through SetPostProcessEvent; setting
		/// it to false only clears the flag.
		/// </summary>
		protected bool CallCriteriaVisibilityChanged
		{
			get
			{
				return mCallCriteriaVisibilityChanged;
			}
			set
			{
				mCallCriteriaVisibilityChanged = value;
				if (value)
				{
					SetPostProcessEvent();
				}
			}
		}

		/// <summary>
		/// Initialized the dropdown button control
		/// </summary>
		private void InitializeDropdownControl(string name, AFDropDownButtonCtrl dropDownButton, int duplicatButtonCount, AdvancedSearchControlType searchControlType)
		{
			// A null name is treated as empty so the formats and lookups below always get a
			// string.
			if(name == null) {name = string.Empty;}

			// The row's delete button is routed to dropDownButton_ButtonClicked, which removes the
			// row.
			dropDownButton.ButtonClicked += new AFDropDownButtonCtrl.ButtonClickedEventHandler(dropDownButton_ButtonClicked);
			dropDownButton.UseRemoveIcon = false;
			dropDownButton.HideIcon = true;
			dropDownButton.ActAsALabel = true;
			dropDownButton.ButtonText = name;
			// The button's search command is looked up from resources by the criterion's name.
			dropDownButton.SearchCommand = GetSearchCommandFromResource(name);
			AddControl(dropDownButton);
			
			if (this.Font != null)
			{
				dropDownButton.Font = this.Font;
			}
			
			// Single-row types get an accessible name made from the criterion name only; multi-row
			// types also get Name set to the criterion name and a 1-based row number from the
			// count of existing rows.
			if (!AllowsMultipleControls(searchControlType))
			{
				dropDownButton.AccessibleName = string.Format(OSIsoft.AF.UI.Properties.NonTranslatable.FMT_AccessibleName, name);
			}
			else
			{
				int n = duplicatButtonCount + 1;

				dropDownButton.Name = name;
				dropDownButton.AccessibleName = string.Format(OSIsoft.AF.UI.Properties.NonTranslatable.FMT_MultipleDropDownAccessibleName, name, n);
			}
			
			dropDownButton.AccessibleDescription = string.Format(OSIsoft.AF.UI.Properties.NonTranslatable.FMT_DeleteWillRemoveCriteia, name);
		}
		
		/// <summary>
		/// Returns the index just after the last button with an editor whose Name matches ignoring
		/// case, so an insert there groups rows of one kind. It returns -1 when grouping is off,
		/// the list holds at most one button, or the button has no editor yet.
		/// </summary>
		private int FindLastMatchingType(AFDropDownButtonCtrl dropDownButton)
		{
			int found = -1;
			if (dropDownButton == null)
			{
				return found;
			}
			if (this.mAFDropDownButtons == null)
			{
				return found;
			}
			if (!dropDownButton.GroupWithIdenticalType || this.mAFDropDownButtons.Count <= 1 || dropDownButton.AttachedControl == null)
			{
				return found;
			}
			
			for (int n = 0; n < this.mAFDropDownButtons.Count; ++n)
			{
				AFDropDownButtonCtrl aDropDownButton = this.mAFDropDownButtons[n];
				if (aDropDownButton != null && aDropDownButton.AttachedControl != null
					&& string.Equals(aDropDownButton.Name, dropDownButton.Name, StringComparison.OrdinalIgnoreCase))
				{
					// The loop does not stop at the first match, so the result always follows the
					// last matching row.
					found = n + 1;
				}
			}
			
			return found;
		}
		
		/// <summary>
		/// Clicking the row's delete button removes that row from the panel.
		/// </summary>
		private void dropDownButton_ButtonClicked(object sender, System.EventArgs e)
		{
			AFDropDownButtonCtrl button = sender as AFDropDownButtonCtrl;
			if (button != null)
			{
				this.RemoveDropDownButton(button);
			}
		} 
		
		/// <summary>
		/// True only when the button allows several rows, its limit is below int.MaxValue, and the
		/// count FindDropDownButtonCount returns for the name has reached the limit; for example a
		/// limit of 3 with three rows gives true. Empty names and null buttons give false.
		/// </summary>
		private bool MaximumCountMet(string name, AFDropDownButtonCtrl temp)
		{
			if(string.IsNullOrEmpty(name))
			{
				return false;
			}
			if(temp==null)
			{
				return false;
			}

			bool maxMet = false;
			if (temp!=null && temp.AllowMultipleControls && temp.MaximumMultipleCount < int.MaxValue &&
			    this.mAFDropDownButtons.FindDropDownButtonCount(name) >= temp.MaximumMultipleCount)
			{
				maxMet = true;
			}

			return maxMet;
		}

    }
}
