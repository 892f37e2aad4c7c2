using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Class that implements an Advanced Search user control. It is derived from the AFBaseUserControl and implements the ICriteriaPanel interface.
	/// </summary>
	/// <remarks>This class is derived from the AFBaseUserControl and implements the ICriteriaPanel. You can show this control to collect advanced search criterion that can be fed into various UI components such as the AFFindElementsCtrl and the AFFindEventFramesCtrl.
    /// <para>If all of the fields in an advanced search expression are empty, then it returns a null for all of the individual criterion upon executing the <see cref="ICriteriaPanel.UpdateCriteria()"/> method.
    ///  Or, you can use the <see cref="ICriteriaPanel.GetEmptyCriteria()"/> method to get the actual empty objects in this case.</para>
    /// 
	/// <para>The user clicks the right-arrow button on the right side of the dialog to see all of the drop-down menus, one for each search-type supported.  These menus include child menus that the user can descend to specify additional values that are usually related to the command. In contrast to the <see cref="AFSimpleSearchCtrl"/> class, the
	/// <see cref="AFAdvancedSearchCtrl"/> class displays the criteria in a system of indentation that fully depicts the structure of the search being formulated.
	/// </para></remarks>
	/// 
    /// <example>
    /// <para>The example below shows the declaration of an AFAdvancedSearchCtrl object.</para>
    /// <para> After constructing this object, proper settings such as AFFrozenCommands and AFSupportedSearchCommands are set to configure the search control. Along with these, suitable objects of interest to limit the criteria such as expanded commands and expanded objects are also set. The code is for example purposes and is not complete.</para>
    /// <code source="..\AFFindControlSimpleFormDialog.cs" region="code" />
    /// </example>
    public partial class AFAdvancedSearchCtrl : AFBaseUserControl, ICriteriaPanel
	{
		/// <summary>
		/// Returns the text written into the search for a combo's criterion. Only combos whose
		/// button is a raw-data button return the tag or underlying value; all others return the
		/// displayed string. A null combo gives an empty string.
		/// </summary>
		private string GetRawData(AFComboBox combo)
		{
			if (combo == null)
			{
				return String.Empty;
			}

			AFDropDownButtonCtrl btn = combo.Tag as AFDropDownButtonCtrl;
			if (btn == null)
			{
                return combo.EditedObjectString;
			}

            if (!IsRawDataDropDownButton(btn))
            {
                return combo.EditedObjectString;
            }

            object content = combo.EditedObject;
            if (content is ComboResourceItem)
            {
                ComboResourceItem item = content as ComboResourceItem;
                if (item.Tag != null)
                {
                    // An element-type tag of Any falls back to the item's display text rather than
                    // the enum name.
                    if (item.Tag is AFElementType)
                    {
                        AFElementType elemType = (AFElementType)item.Tag;
                        if (elemType != AFElementType.Any)
                        {
                            return elemType.ToString();
                        }

                        return item.ToString();
                    }

                    return item.Tag.ToString();
                }

                return item.ToString();
            }

            if (content != null)
            {
                return content.ToString();
            }

            return combo.EditedObjectString;
		}

        /// <summary>
        /// Sets the activation of the related criterions
        /// </summary>
		protected void SetValueRelatedCriterion(bool enable)
		{
			List<AFDropDownButtonCtrl> criteriaControls = GetAllCriteriaControls();
			// The set records criteria taken out of the search text while disabled, so that
			// re-enabling redraws only those.
			if (removedControls == null)
			{
				removedControls = new HashSet<AFDropDownButtonCtrl>();
			}
			toolStripMenuItemTimeStamp.Enabled = enable;
			toolStripMenuItemValue.Enabled = enable;
			toolStripMenuItemIsGood.Enabled = enable;
			toolStripMenuItemAnnotated.Enabled = enable;
			toolStripMenuItemSubstituted.Enabled = enable;
			toolStripMenuItemQuestionable.Enabled = enable;

			foreach (var menu in criteriaControls)
			{
				if ((menu.Name == Resources.AS_TimeStamp) ||
					(menu.Name == Resources.AS_Value) ||
					(menu.Name == Resources.AS_IsGood) ||
					(menu.Name == Resources.AS_Annotated) ||
					(menu.Name == Resources.AS_Substituted) ||
					(menu.Name == Resources.AS_Questionable))
				{
					menu.AttachedControl.Enabled = enable;
					if (enable)
					{
						// Only criteria removed by an earlier disable call are written back;
						// others already placed are left alone.
						if (removedControls.Contains(menu))
						{
							UpdateCommand(menu, menu.Action, true); //force-draw again
							removedControls.Remove(menu);
						}
					}
					else
					{
						int idx;
						// An index of 0 is treated as "command not in the search", the same
						// reading used in comboBox_SelectedIndexChanged, so only criteria present
						// in the text are removed and remembered.
						FindCommandInSearch(afSimpleSearchInputCtrl.Text, menu.Name, out idx);
						if (idx > 0)
						{
							RemoveCommandAction(menu);
							removedControls.Add(menu);
						}
					}
				}
			}
		}

        /// <summary>
        /// Handles the selected value change for combo boxes
        /// </summary>
		protected void comboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Skipped while initializing so that loading initial values does not rewrite the
			// search text.
			if (Initializing)
			{
				return;
			}

			AFComboBox combo = sender as AFComboBox;
			if (combo != null)
			{
				if (!ReferenceEquals(SearchIdentityComboBox, combo))
				{
					string rawData = GetRawData(combo);
					// "All" and "Any" both mean no restriction, so they become null rather than a
					// literal value in the command.
					if (string.Equals(Resources.LABEL_AllEntry, rawData, StringComparison.CurrentCultureIgnoreCase))
					{
						rawData = null;
					}

					if (string.Equals(Resources.LABEL_Any, rawData, StringComparison.CurrentCultureIgnoreCase))
					{
						rawData = null;
					}

					if (AFDropDownButtons.MatchesName(combo.Tag as AFDropDownButtonCtrl, Resources.AS_AllDescendants))
					{
						if (String.Equals(rawData, true.ToString(), StringComparison.OrdinalIgnoreCase))
						{
							rawData = null; // so that we don't produce def.DescendantsOf in ExprNode.Sql when true is selected.
						}
					}

					if (AFDropDownButtons.MatchesName(combo.Tag as AFDropDownButtonCtrl, Resources.AS_SearchFullHierarchy))
					{
						if (String.Equals(rawData, true.ToString(), StringComparison.OrdinalIgnoreCase))
						{
							rawData = null; // so that we don't produce def.DescendantsOf in ExprNode.Sql when true is selected.
						}
					}

					// Template-driven handling below applies only when searching for elements or
					// event frames.
					bool expandedMode = (ExpandedModeAFIdentity == AFIdentity.Element || ExpandedModeAFIdentity == AFIdentity.EventFrame);
					AFDropDownButtonCtrl valueButton = FindDropDownButton(Resources.AS_Value);
					AFDropDownButtonCtrl pointTypeButton = FindDropDownButton(Resources.AS_PointType);
					// Only a change to the point type combo rebuilds the value criterion's
					// operator menu.
					if (pointTypeButton != null && ReferenceEquals(pointTypeButton.AttachedControl, combo))
					{
						// reset the rebuilding of the context menu on the value ddb
						if (valueButton != null)
						{
							AFValueQueryControl valueCtrl = valueButton.AttachedControl as AFValueQueryControl;
							if (valueCtrl != null)
							{
								// Because PI Point::pointtype object has flags, we pay special attention to the point type strings
								// such that it works for the 'string' type: 
								if (String.Equals(Resources.LABEL_String, rawData, StringComparison.CurrentCultureIgnoreCase))
								{
									// A string point type limits the value operators to equality
									// and the not-equals operator; any other type gets the default
									// menu.
									valueCtrl.RebuildContextMenu(new string[] { "=", AFAdvancedSearchCtrl.ksNotEquals });
								}
								else
								{
									valueCtrl.RebuildContextMenu(null);
								}
							}
						}
					}

					if (AFDropDownButtons.MatchesName(combo.Tag as AFDropDownButtonCtrl, Resources.AS_IncludeDescriptionInSearch))
					{
						// Turning description search on disables the value criteria when no name
						// filter is in the search, and enables them when one is. Turning it off
						// always enables them.
						bool includeControlInSearch = Convert.ToBoolean(GetComboActualValue(combo));
						this.mIncludeDescriptionInSearch = includeControlInSearch;
						if (includeControlInSearch)
						{
							int i;
							FindCommandInSearch(afSimpleSearchInputCtrl.Text, Resources.AS_NameFilter, out i);
							if (i == 0)
							{ // NameFilter not exist
								SetValueRelatedCriterion(false);
							}
							else
							{
								SetValueRelatedCriterion(true);
							}
						}
						else
						{
							SetValueRelatedCriterion(true);
						}
					}

					// The element template drives the attribute template combo and every attribute
					// value search criterion, so they are updated together with the command.
					if (expandedMode && AFDropDownButtons.MatchesName(combo.Tag as AFDropDownButtonCtrl, Resources.AS_ElementTemplate))
					{
						this.LastElementTemplateSelected = combo.EditedObject as AFElementTemplate;
						UpdateTheAttributeTemplateCombo(this.LastElementTemplateSelected);
						UpdateCommand(combo.Tag as AFDropDownButtonCtrl, rawData, true);
						List<AFDropDownButtonCtrl> ddbs = FindDropDownButtons(Resources.AS_AttributeValueSearch);
						if (ddbs != null && ddbs.Count > 0)
						{
							foreach (AFDropDownButtonCtrl ddb in ddbs)
							{
								var searchOp = ddb.AttachedControl as AFSearchOperationCtrl;
								if (searchOp != null)
								{
									searchOp.ElementTemplate = this.LastElementTemplateSelected;
								}
							}
						}
					}
					else if (expandedMode && SearchByAttribute && combo.EditedObject is AFAttributeTemplate)
					{
						// Choosing an attribute template only records it; no command is written to
						// the search text.
						LastAttributeTemplateSelected = combo.EditedObject as AFAttributeTemplate;
						return;
					}
					else
					{
						UpdateCommand(combo.Tag as AFDropDownButtonCtrl, rawData, true);
						return;
					}
				}
				else
				{
					// The identity combo stores AFIdentity values in its item tags.
					object selecteditem = GetComboActualValue(combo);

					if (selecteditem is AFIdentity)
						ExpandedModeAFIdentity = (AFIdentity)selecteditem;
				}
			}
		}

        /// <summary>
        /// Gets the AF combo actual value from a combo box (the selected index value in Object format)
        /// </summary>
		private static object GetComboActualValue(AFComboBox combo)
		{
			if (combo == null)
			{
				return null;
			}
			object selecteditem = combo.AFSelection;
			ComboResourceItem item = combo.AFSelection as ComboResourceItem;
			if (item != null)
			{
				return item.Tag;
			}
			return selecteditem;
		}

        /// <summary>
        /// Handles change of the AF selection
        /// </summary>
		private void picker_SelectionCommitted(object sender, SelectionChangeEventArgs e)
		{
			if (Initializing)
			{
				return;

			}

			AFBasePicker picker = sender as AFBasePicker;
			if (picker != null)
			{
				object value = picker.AFSelection;
				// A cleared picker writes an empty value, not a null one.
				UpdateCommand(picker.Tag as AFDropDownButtonCtrl, value != null ? value.ToString() : String.Empty, true);
			}
		}

        /// <summary>
        /// Inserts spaces into the original text at insert index.
        /// </summary>
        internal static string InsertNeededSpaces(string originalText, string insertionText, int insertionIndex)
		{
			return InsertNeededSpaces(originalText, insertionText, insertionIndex, false);
		}

        /// <summary>
        /// Inserts spaces into the original text at insert index.
        /// </summary>
        internal static string InsertNeededSpaces(string originalText, string insertionText, int insertionIndex, bool includeSpaceAtTheEnd)
		{
			// Null or empty insertion text is returned unchanged. A null original text returns the
			// insertion text with no padding.
			if (String.IsNullOrEmpty(insertionText) || originalText == null)
			{
				return insertionText;
			}
			// An index outside the text (including one equal to its length, i.e. appending) gets
			// no padding, except a trailing space when includeSpaceAtTheEnd is set.
			if (insertionIndex < 0 || insertionIndex >= originalText.Length)
			{
				return includeSpaceAtTheEnd ? insertionText + " " : insertionText;
			}

			//check right
			int lastIndInsertion = insertionText.Length - 1;
			if (!char.IsWhiteSpace(originalText[insertionIndex]) && lastIndInsertion >= 0
					&& !char.IsWhiteSpace(insertionText[lastIndInsertion]))
			{
				insertionText = insertionText + " ";
			}
			//check left
			int insIdx = insertionIndex - 1;
			// Example: original "a=1b", insertion "x", index 3: '1' before and 'b' at the index
			// are not whitespace, so the result is " x ". With original "a 1" and index 1 the
			// character at the index is a space, so the result is just "x".
			if (insIdx >= 0 && !char.IsWhiteSpace(originalText[insIdx])
				&& insertionText.Length > 0 && !char.IsWhiteSpace(insertionText[0]))
			{
				insertionText = insertionText.Insert(0, " ");
			}
			return insertionText;
		}

        /// <summary>
        /// Handles change of the text for IAdvanceSearchControl
        /// </summary>
		private void text_TextChanged(object sender, EventArgs e)
		{
			if (Initializing)
			{
				return;
			}
			Control ctrl = sender as Control;
			if (ctrl == null)
				return;

			AFElementFindCtrl eleFind = sender as AFElementFindCtrl;
			if (eleFind == null)
			{
				AFSearchOperationCtrl dualComboEdit = sender as AFSearchOperationCtrl;
				if (dualComboEdit != null)
				{
					// retrieve current position and text
					int index = afSimpleSearchInputCtrl.SelectionStart;
					if (index < 0)
					{
						index = 0;
					}

					// append text
					string content = dualComboEdit.Text;
					// Empty text inserts nothing and leaves the selection as it was.
					if (String.IsNullOrEmpty(content))
						return;

					afSimpleSearchInputCtrl.ClearSelectedText();
					string oldText = afSimpleSearchInputCtrl.Text;
					content = InsertNeededSpaces(oldText, content, index);
					if (ExpandedModeAFIdentity == AFIdentity.Element)
					{
						content = GetCommandText((dualComboEdit.Tag as AFDropDownButtonCtrl), content);
					}
					string newText = oldText.Insert(index, content);

					// update text and selection of selection
					afSimpleSearchInputCtrl.UpdateTextAndMakeVisible(newText, false);
					afSimpleSearchInputCtrl.ScrollTextIntoView(index, index + newText.Length); // display complete added text if possible
					// The inserted text, including any added spaces, is left selected so that the
					// next change replaces it.
					afSimpleSearchInputCtrl.SelectionStart = index;
					afSimpleSearchInputCtrl.SelectionLength = content.Length;
					return;
				}
				else if (sender is IGridControl)
				{
					//replacement to update the command text box in ElementSearch
					IGridControl grid = sender as IGridControl;

					if (grid != null)
					{
						UpdateCommand(ctrl.Tag as AFDropDownButtonCtrl, grid.EditedObjectString, true);
						return;
					}
				}
				else if (sender is IAdvancedSearchControl)
				{
					IAdvancedSearchControl advSearchCtrl = sender as IAdvancedSearchControl;
					if (advSearchCtrl != null)
					{
						UpdateCommand(ctrl.Tag as AFDropDownButtonCtrl, advSearchCtrl.SearchString, true);
						return;
					}
				}
			}
			else if (eleFind.AFElement == null)
			{
				UpdateCommand(eleFind.Tag as AFDropDownButtonCtrl, String.Empty, true);
			}
		}

		/// <summary>
		/// Indicates that the "<see cref="System.Windows.Forms.ToolStripItem.Text"/>" menu item was clicked.
		/// </summary>
	 	private void toolStripMenuItemEndTime_Click(object sender , EventArgs e)
		{
			AFDropDownButtonCtrl button = AddStandardDropDownButton(Resources.AS_EndTime, AdvancedSearchControlType.Date, GetInitialValue(Resources.AS_EndTime, String.Empty), sender as ToolStripItem);
			if (button != null)
			{
				UpdateCommand(button, button.Action, true);
			}
		}

		/// <summary>
		/// Indicates that the "<see cref="System.Windows.Forms.ToolStripItem.Text"/>" menu item was clicked.
		/// </summary>
	 	private void toolStripMenuItemStartTime_Click(object sender , EventArgs e)
		{
			AFDropDownButtonCtrl button = AddStandardDropDownButton(Resources.AS_StartTime, AdvancedSearchControlType.Date, GetInitialValue(Resources.AS_StartTime, String.Empty), sender as ToolStripItem);
			if (button != null)
			{
				UpdateCommand(button, button.Action, true);
			}
		}

		/// <summary>
		/// Indicates that the "<see cref="System.Windows.Forms.ToolStripItem.Text"/>" menu item was clicked.
		/// </summary>
		private void toolStripMenuItemAnalysisNameFilter_Click(object sender, EventArgs e)
		{
			AFDropDownButtonCtrl button = AddStandardDropDownButton(Resources.AS_AnalysisNameFilter, AdvancedSearchControlType.Text, GetInitialValue(Resources.AS_AnalysisNameFilter, String.Empty), sender as ToolStripItem);
			if (button != null)
			{
				UpdateCommand(button, button.Action, true);
			}
		}

		/// <summary>
		/// Indicates that the "<see cref="System.Windows.Forms.ToolStripItem.Text"/>" menu item was clicked.
		/// </summary>
		private void toolStripMenuItemReferencedElementNameFilter_Click(object sender, EventArgs e)
		{
			AFDropDownButtonCtrl button = AddStandardDropDownButton(Resources.AS_ReferencedElementNameFilter, AdvancedSearchControlType.Text, GetInitialValue(Resources.AS_ReferencedElementNameFilter, String.Empty), sender as ToolStripItem);
			if (button != null)
			{
				UpdateCommand(button, button.Action, true);
			}
		}

		/// <summary>
		/// Indicates that the "<see cref="System.Windows.Forms.ToolStripItem.Text"/>" menu item was clicked.
		/// </summary>
		private void toolStripMenuItemMaximumCount_Click(object sender, EventArgs e)
		{
			AFDropDownButtonCtrl button = AddStandardDropDownButton(Resources.AS_MaximumQueryCount, AdvancedSearchControlType.Text, GetInitialValue(Resources.AS_MaximumQueryCount, UserSettings.MaximumQueryCount), sender as ToolStripItem);
			if (button != null)
			{
				UpdateCommand(button, button.Action, true);
			}
		}

		/// <summary>
		/// Indicates that the "<see cref="System.Windows.Forms.ToolStripItem.Text"/>" menu item was clicked.
		/// </summary>
		private void toolStripMenuItemElementSearchRoot_Click(object sender, EventArgs e)
		{
			AFDropDownButtonCtrl button = AddStandardDropDownButton(Resources.AS_ElementSearchRoot, AdvancedSearchControlType.ElementSearch, GetInitialValue(Resources.AS_ElementSearchRoot, null), sender as ToolStripItem);
			if (button != null)
			{
				UpdateCommand(button, button.Action, true);
			}
		}

		/// <summary>
		/// Indicates that the "<see cref="System.Windows.Forms.ToolStripItem.Text"/>" menu item was clicked.
		/// </summary>
		private void toolStripMenuItemEventFrameSearchRoot_Click(object sender, EventArgs e)
		{
			AFDropDownButtonCtrl button = AddStandardDropDownButton(Resources.AS_EventFrameSearchRoot, AdvancedSearchControlType.EventFrameSearch, GetInitialValue(Resources.AS_EventFrameSearchRoot, null), sender as ToolStripItem);
			if (button != null)
			{
				UpdateCommand(button, button.Action, true);
			}
		}

		/// <summary>
		/// Indicates that the "<see cref="System.Windows.Forms.ToolStripItem.Text"/>" menu item was clicked.
		/// </summary>
		private void toolStripMenuItemCanbeAcknowledged_Click(object sender, EventArgs e)
		{
			String commandName = Resources.AS_CanBeAcknowledged;
			// The criterion Is/Can be acknoledged might be in another language,
			// but the values should be English
			ArrayList values = new ArrayList { Resources.LABEL_AllEntry, false, true };
			if (values != null)
			{
				values.Sort(new SimpleSorter(true));
			}
			AFDropDownButtonCtrl button = AddStandardDropDownButton(commandName, AdvancedSearchControlType.ComboBox, GetInitialValue(commandName, String.Empty), sender as ToolStripItem, values);
			// The "All" value means no restriction, so no command is written for it.
			if (button != null && !string.Equals(button.Action, Resources.LABEL_AllEntry, StringComparison.OrdinalIgnoreCase))
			{
				UpdateCommand(button, button.Action, true);
			}
		}

		/// <summary>
		/// Indicates that the "<see cref="System.Windows.Forms.ToolStripItem.Text"/>" menu item was clicked.
		/// </summary>
		private void toolStripMenuItemIsAcknowledged_Click(object sender, EventArgs e)
		{
			String commandName =Resources.AS_IsAcknowledged;

			// The criterion Is/Can be acknoledged might be in another language,
			// but the values should be English
			ArrayList values = new ArrayList { Resources.LABEL_AllEntry, false, true };
			if (values != null)
			{
				values.Sort(new SimpleSorter(true));
			}
			AFDropDownButtonCtrl button = AddStandardDropDownButton(commandName, AdvancedSearchControlType.ComboBox, GetInitialValue(commandName, String.Empty), sender as ToolStripItem, values);
			if (button != null && !string.Equals(button.Action, Resources.LABEL_AllEntry, StringComparison.OrdinalIgnoreCase))
			{
				UpdateCommand(button, button.Action, true);
			}
		}

		/// <summary>
		/// Indicates that the "<see cref="System.Windows.Forms.ToolStripItem.Text"/>" menu item was clicked.
		/// </summary>
		private void toolStripMenuItemIsAnnotated_Click(object sender, EventArgs e)
		{
			String commandName = Resources.AS_IsAnnotated;

			// The criterion might be in another language,
			// but the values should be English
			ArrayList values = new ArrayList { Resources.LABEL_AllEntry, false, true };
			if (values != null)
			{
				values.Sort(new SimpleSorter(true));
			}
			AFDropDownButtonCtrl button = AddStandardDropDownButton(commandName, AdvancedSearchControlType.ComboBox, GetInitialValue(commandName, String.Empty), sender as ToolStripItem, values);
			if (button != null && !string.Equals(button.Action, Resources.LABEL_AllEntry, StringComparison.OrdinalIgnoreCase))
			{
				UpdateCommand(button, button.Action, true);
			}
		}

		/// <summary>
		/// Indicates that the "<see cref="System.Windows.Forms.ToolStripItem.Text"/>" menu item was clicked.
		/// </summary>
		private void toolStripMenuItemSeverity_Click(object sender, EventArgs e)
		{
			string commandName = Resources.AS_Severity;

			AFDropDownButtonCtrl button = AddStandardDropDownButton(commandName, AdvancedSearchControlType.SeverityQuery, GetInitialValue(Resources.AS_Severity, String.Empty, true), sender as ToolStripItem);

			if (button != null)
			{
				UpdateCommand(button, button.Action, true);
			}
		}

		/// <summary>
		/// Indicates that the "<see cref="System.Windows.Forms.ToolStripItem.Text"/>" menu item was clicked.
		/// </summary>
		private void toolStripMenuItemCreationDate_Click(object sender, EventArgs e)
		{
			string commandName = Resources.AS_CreationDate;

			AFDropDownButtonCtrl button = AddStandardDropDownButton(commandName, AdvancedSearchControlType.DateQuery, GetInitialValue(Resources.AS_CreationDate, String.Empty, true), sender as ToolStripItem);

			if (button != null)
			{
				UpdateCommand(button, button.Action, true);
			}
		}

		/// <summary>
		/// Indicates that the "<see cref="System.Windows.Forms.ToolStripItem.Text"/>" menu item was clicked.
		/// </summary>
		private void toolStripMenuItemModifyDate_Click(object sender, EventArgs e)
		{
			string commandName = Resources.AS_ModifyDate;
			AFDropDownButtonCtrl button = AddStandardDropDownButton(commandName, AdvancedSearchControlType.DateQuery, GetInitialValue(Resources.AS_ModifyDate, String.Empty, true), sender as ToolStripItem);

			if (button != null)
			{
				UpdateCommand(button, button.Action, true);
			}
		}

		/// <summary>
		/// Indicates that the "<see cref="System.Windows.Forms.ToolStripItem.Text"/>" menu item was clicked.
		/// </summary>
		private void toolStripMenuItemTagMask_Click(object sender, EventArgs e)
		{
			AddTheTagMask(true);
		}
		private void AddTheTagMask(bool updateTheCommand)
		{
			AFDropDownButtonCtrl dropDown = AddTagMask();
			if (dropDown != null && updateTheCommand)
			{
				UpdateCommand(dropDown, dropDown.Action, true);
			}
		}

		/// <summary>
		/// Any non-empty command is accepted while the attribute list is unknown or empty; once it
		/// holds names the command must match one, ignoring case.
		/// </summary>
		private bool IsValidPIServerCommand(string command)
		{
			if (String.IsNullOrEmpty(command))
			{
				return false;
			}

			if (mPIServerAutoCompleteList != null && mPIServerAutoCompleteList.Count > 0)
			{
				return mPIServerAutoCompleteList.Contains(command, StringComparison.OrdinalIgnoreCase);
			}

			return true;
		}

		/// <summary>
		/// Gets the point attribute commands.
		/// </summary>
		/// <param name="servers">The servers.</param>
		/// <param name="updateAutoCompleteList">if set to <c>true</c> [update automatic complete list].</param>
		/// <returns><see cref="StringList"/> object</returns>
		private static StringList GetPIServerCommands(List<PIServer> servers, bool updateAutoCompleteList)
		{
			// The cached list is static and shared by every instance; once set it is returned
			// whatever servers are passed. Calls with updateAutoCompleteList false always query
			// the servers and never touch the cache.
			if (updateAutoCompleteList && mPIServerAutoCompleteList != null)
			{
				// we have looked up before. No need again.
				return mPIServerAutoCompleteList;
			}

			StringList list = new StringList();
			// With no servers the result is empty; if that is cached, IsValidPIServerCommand
			// accepts any non-empty command.
			if (servers != null && servers.Count > 0)
			{
				list = ProcessAttributeNames(PIServerHelper.GetPICommonPointAttributes(servers, null));
			}

			if (updateAutoCompleteList)
			{
				// Cache the result if to be used for autocomplete:
				mPIServerAutoCompleteList = list;
			}

			return list;
		}

		/// <summary>
		/// Converts point attribute names into search commands, each ending in the command-action
		/// separator. The passed list itself is changed: descriptor is localized and tagmask and
		/// pointtype are appended when absent.
		/// </summary>
		private static StringList ProcessAttributeNames(List<string> attributes)
		{
			StringList list = new StringList();
			if (attributes != null && attributes.Count > 0)
			{
				int idx = attributes.IndexOf("descriptor");
				if (idx >= 0)
				{
					// The descriptor attribute is shown under its localized, lower-cased criterion
					// name.
					attributes[idx] = Resources.AS_Descriptor.ToLower(CultureInfo.CurrentCulture);
				}
				// add filter commands that might not be defined on the server:

				// Add 'tagmask' if not exist
				string canonicalCommand = AFCommandAction.GetSearchCommand(Resources.AS_TagMask);
				// Lower-cased so the IndexOf check matches the lower-case attribute names and
				// tagmask or pointtype is not added twice.
				canonicalCommand = canonicalCommand.ToLower(CultureInfo.CurrentCulture);
				idx = attributes.IndexOf(canonicalCommand);
				if (idx < 0)
				{
					attributes.Add(canonicalCommand);
				}

				// Add 'pointtype' if not exist
				canonicalCommand = AFCommandAction.GetSearchCommand(Resources.AS_PointType);
				canonicalCommand = canonicalCommand.ToLower(CultureInfo.CurrentCulture);
				idx = attributes.IndexOf(canonicalCommand);
				if (idx < 0)
				{
					attributes.Add(canonicalCommand);
				}

				// always add a separator for each attribute name:
				List<string> allCommands = new List<string>();
				foreach (string attributeName in attributes)
				{
					allCommands.Add(attributeName + AFCommandAction.CommandActionSeparator);
				}

				list.AddRange(allCommands);
			}

			return list;
		}

		/// <summary>
		/// Connects to PI server by name.
		/// </summary>
		/// <param name="piServerName">Pi server name</param>
		/// <returns><see cref="OSIsoft.AF.PI.PIServer"/> object</returns>
		private static PIServer ConnectToPIServer(string piServerName)
		{
			// Looks a server up by name in the known servers; null for an empty name, no server
			// collection, or any lookup failure.
			if (String.IsNullOrEmpty(piServerName))
			{
				return null;
			}

			PIServers servers = AFHelper.PIServers;
			if (servers == null)
			{
				return null;
			}

			try
			{
				// The lookup can throw; the failure is reported as null rather than passed on.
				PIServer pis = servers[piServerName];

				return pis;
			}
			catch (Exception)
			{
				// Most likely the caller does not have authorization to login as PI user (PI_Trusts and PI_Mapping)
			}

			return null;
		}

		/// <summary>
		/// Connects to PI server by piserver object
		/// </summary>
		/// <param name="piServer">PI server</param>
		/// <param name="displayErrorMessage">If true and exception encountered while connecting to the server, display the error message to the user</param>
		/// <returns><see cref="OSIsoft.AF.PI.PIServer"/> object</returns>
		private PIServer ConnectToPIServer(PIServer piServer, bool displayErrorMessage)
		{
			// Returns the server only when it ends up connected; a failed attempt returns null,
			// and the error is shown only when displayErrorMessage is set.
			if (piServer != null)
			{
				if (!AFHelper.Connected(piServer))
				{
					try
					{
						// Connection errors are caught here so that the connected check below
						// decides the result.
						piServer.Connect(false);
					}
					catch (Exception ex)
					{
						if (displayErrorMessage)
						{
                            DisplayErrorMessage(ex);
						}
					}

					if (!AFHelper.Connected(piServer))
					{
						piServer = null;
					}
				}
			}

			return piServer;
		}

		/// <summary>
		/// Gets the connected piserver by calling the ConnectToPIServer method.
		/// </summary>
		/// <param name="displayErrorMessage">If true and exception encountered while connecting to the server, display the error message to the user</param>
		/// <returns><see cref="OSIsoft.AF.PI.PIServer"/> object</returns>
		private PIServer GetConnectedPIServer(bool displayErrorMessage)
		{
			// Tries the control's server first, then the default server. The default is skipped
			// when it is the same server, so a failed connection is not attempted twice.
			PIServer piServer = ConnectToPIServer(this.PIServer, displayErrorMessage);
			if (piServer == null)
			{
				PIServer defaultPIServer = AFHelper.DefaultPIServer;
				if (!object.Equals(defaultPIServer, this.PIServer))
				{
					piServer = ConnectToPIServer(defaultPIServer, displayErrorMessage);
				}
			}

			return piServer;
		}

		/// <summary>
		/// Occurs when menu item was clicked.
		/// </summary>
		private void toolStripMenuItemPointType_Click(object sender, EventArgs e)
		{
			AFDropDownButtonCtrl dropDown = AddPointTypes();
			if (dropDown != null)
			{
				UpdateCommand(dropDown, dropDown.Action, true);
			}
		}



		/// <summary>
		/// Occurs when menu item was clicked.
		/// </summary>
		private void toolStripMenuItemPointClass_Click(object sender, EventArgs e)
		{
			AFDropDownButtonCtrl dropDown = AddPointClasses(false);
			if (dropDown != null)
			{
				// The search command is set after the button is created and before the command is
				// written, so the text uses this attribute name.
				dropDown.SearchCommand = "ptclassname";
				UpdateCommand(dropDown, dropDown.Action, true);
			}
		}

		/// <summary>
		/// Occurs when menu item was clicked.
		/// </summary>
		private void toolStripMenuItemPointSource_Click(object sender, EventArgs e)
		{
			AFDropDownButtonCtrl dropDown = AddPointSource();
			if (dropDown != null)
			{
				dropDown.SearchCommand = "pointsource";
				UpdateCommand(dropDown, dropDown.Action, true);
			}
		}

		/// <summary>
		/// Occurs when menu item was clicked.
		/// </summary>
		private void toolStripMenuItemEngineeringUnits_Click(object sender, EventArgs e)
		{
			AFDropDownButtonCtrl dropDown = AddEngineeringUnits();
			if (dropDown != null)
			{
				dropDown.SearchCommand = "engunits";
				UpdateCommand(dropDown, dropDown.Action, true);
			}
		}

	 	private void toolStripMenuItemDescriptor_Click(object sender , EventArgs e)
		{
			AFDropDownButtonCtrl dropDown = AddDescriptor();
			if (dropDown != null)
			{
				UpdateCommand(dropDown, dropDown.Action, true);
			}
		}

		private void toolStripMenuItemValue_Click(object sender, EventArgs e)
		{
			AFDropDownButtonCtrl dropDown = AddValueQuery();
			if (dropDown != null)
			{
				UpdateCommand(dropDown, dropDown.Action, true);
			}
		}
		private void toolStripMenuItemTimeStamp_Click(object sender, EventArgs e)
		{
			AFDropDownButtonCtrl dropDown = AddTimeStamp();
			if (dropDown != null)
			{
				UpdateCommand(dropDown, dropDown.Action, true);
			}
		}

		private void toolStripMenuItemIsGood_Click(object sender, EventArgs e)
		{
			AFDropDownButtonCtrl dropDown = AddIsGood();
			if (dropDown != null && !string.Equals(dropDown.Action, Resources.LABEL_AllEntry, StringComparison.OrdinalIgnoreCase))
			{
				UpdateCommand(dropDown, dropDown.Action, true);
			}
		}

		private void toolStripMenuItemIncludeDescription_Click(object sender, EventArgs e)
		{
			AFDropDownButtonCtrl dropDown = AddIncludeDescription();
			if (dropDown != null)
			{
				UpdateCommand(dropDown, dropDown.Action, true);
			}
		}
		private void toolStripMenuItemAnnotated_Click(object sender, EventArgs e)
		{
			AFDropDownButtonCtrl dropDown = AddAnnotated();
			if (dropDown != null && !string.Equals(dropDown.Action, Resources.LABEL_AllEntry, StringComparison.OrdinalIgnoreCase))
			{
				UpdateCommand(dropDown, dropDown.Action, true);
			}
		}
		private void toolStripMenuItemSubstituted_Click(object sender, EventArgs e)
		{
			AFDropDownButtonCtrl dropDown = AddSubstituted();
			if (dropDown != null && !string.Equals(dropDown.Action, Resources.LABEL_AllEntry, StringComparison.OrdinalIgnoreCase))
			{
				UpdateCommand(dropDown, dropDown.Action, true);
			}
		}
		private void toolStripMenuItemQuestionable_Click(object sender, EventArgs e)
		{
			AFDropDownButtonCtrl dropDown = AddQuestionable();
			if (dropDown != null && !string.Equals(dropDown.Action, Resources.LABEL_AllEntry, StringComparison.OrdinalIgnoreCase))
			{
				UpdateCommand(dropDown, dropDown.Action, true);
			}
		}

		/// <summary>
		/// Registers the initial values of the point criteria once per instance; later calls return
		/// at once.
		/// </summary>
		private void AddPIPointInitializeValues()
		{
			if (mPIPointInitialized)
			{
				return;
			}
			mPIPointInitialized = true;
			AddInitialValue(Resources.AS_PointType, "*");
			AddInitialValue(Resources.AS_PointClass, "*");
			AddInitialValue(Resources.AS_TagMask, String.Empty);
			AddInitialValue(Resources.AS_PointSource, String.Empty);
			AddInitialValue(Resources.AS_EngineeringUnits, String.Empty);
			AddInitialValue(Resources.AS_Descriptor, String.Empty);
			// The "All" entries use the non-translatable label, unlike the localized label the
			// click handlers compare against.
			AddInitialValue(Resources.AS_IsGood, OSIsoft.AF.UI.Properties.NonTranslatable.LABEL_AllEntry);
			AddInitialValue(Resources.AS_Annotated, OSIsoft.AF.UI.Properties.NonTranslatable.LABEL_AllEntry);
			AddInitialValue(Resources.AS_Substituted, OSIsoft.AF.UI.Properties.NonTranslatable.LABEL_AllEntry);
			AddInitialValue(Resources.AS_Questionable, OSIsoft.AF.UI.Properties.NonTranslatable.LABEL_AllEntry);
			AddInitialValue(Resources.AS_TimeStamp, "< *");
			AddInitialValue(Resources.AS_ValueQuery, "*");
			AddInitialValue(Resources.AS_IncludeDescriptionInSearch, false);
		}
	}
}
