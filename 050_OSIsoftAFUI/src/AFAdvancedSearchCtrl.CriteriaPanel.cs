/*
 * Manages the advanced-search criteria area: it rebuilds criterion buttons from stored criteria,
 * keeps button visibility in step with the open or closed state of the simple search input, tidies
 * context-menu separators, and places child controls either on an assigned ICriteriaPanel or on
 * this control itself. PreloadElements replays the menu click handler of each visible criterion.
 * It then calls UpdateQueryInfo, which regenerates the query text once per criteria object and
 * marks that object as Version 1. The CriteriaPanel setter moves buttons between hosts.
 * AddControl, RemoveControl and the Panel* members forward to the assigned panel when one is set
 * and otherwise act on this control. State shared across these members includes
 * mCriteriaButtonsState, mPanelControls, mVisibleCriteria and the RelayOutControls flag.
 */
using OSIsoft.AF.UI.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.UI
{
	public partial class AFAdvancedSearchCtrl : AFBaseUserControl, ICriteriaPanel
	{
		/// <summary>
		/// Rebuilds the criteria buttons from AFElementCriteria by calling the same click handlers
		/// the add-criteria menu uses, once for each criterion that VisibleCriteria reports. An
		/// exception anywhere is swallowed, so a partly built panel is left as it is rather than
		/// failing the caller.
		/// </summary>
		private void PreloadElements()
		{
			try
			{
				// Relayout is suspended so that each simulated click does not lay the controls out
				// again. The finally block turns it back on and sets RelayOutControls, so one
				// layout pass runs at the end even after an exception.
				this.SuspendDropDownRelayout = true;
				this.BuildElementAutoComplete();
				if (this.AFElementCriteria != null && this.AFElementCriteria.Database != null)
				{
					this.Database = this.AFElementCriteria.Database;
				}
				// The state map is created lazily here so that SaveCriteriaButtonsState and
				// RestoreCriteriaButtonsState always have a dictionary to use.
				if (this.mCriteriaButtonsState == null)
				{
					this.mCriteriaButtonsState = new Dictionary<AFDropDownButtonCtrl, bool>();
				}
				this.AddElementInitializeValues();
				// Each criterion has its own try block, so an exception from one handler skips
				// only that criterion and the rest are still added.
				try
				{
					if (this.VisibleCriteria(Resources.AS_TagMask))
					{
						this.AddTheTagMask(false);
					}
				}
				catch (Exception)
				{
				}
				try
				{
					if (this.VisibleCriteria(Resources.AS_Descriptor))
					{
						// The description criterion is replayed only when doDescriptionSearch is
						// set, even if VisibleCriteria lists it.
						if (this.doDescriptionSearch)
						{
							this.toolStripMenuItemDescriptionSearch_Click(this.toolStripMenuItemDescriptionSearch, EventArgs.Empty);
						}
					}
				}
				catch (Exception)
				{
				}
				try
				{
					if (this.VisibleCriteria(Resources.AS_ElementSearchRoot))
					{
						this.toolStripMenuItemElementSearchRoot_Click(this.toolStripMenuItemElementSearchRoot, EventArgs.Empty);
					}
				}
				catch (Exception)
				{
				}
				try
				{
					if (this.VisibleCriteria(Resources.AS_AllDescendants))
					{
						this.toolStripMenuItemAllDescendants_Click(this.toolStripMenuItemAllDescendants, EventArgs.Empty);
					}
				}
				catch (Exception)
				{
				}
				try
				{
					if (this.VisibleCriteria(Resources.AS_ElementTemplate))
					{
						this.toolStripMenuItemElementTemplate_Click(this.toolStripMenuItemElementTemplate, EventArgs.Empty);
					}
				}
				catch (Exception)
				{
				}
				try
				{
					if (this.VisibleCriteria(Resources.AS_ElementCategory))
					{
						this.toolStripMenuItemElementCategory_Click(this.toolStripMenuItemElementCategory, EventArgs.Empty);
					}
				}
				catch (Exception)
				{
				}
				try
				{
					if (this.VisibleCriteria(Resources.AS_ElementType))
					{
						this.toolStripMenuItemElementType_Click(this.toolStripMenuItemElementType, EventArgs.Empty);
					}
				}
				catch (Exception)
				{
				}
				try
				{
					if (this.VisibleCriteria(Resources.AS_IsAnnotated))
					{
						this.toolStripMenuItemIsAnnotated_Click(this.toolStripMenuItemIsAnnotated, EventArgs.Empty);
					}
				}
				catch (Exception)
				{
				}
				try
				{
					if (this.VisibleCriteria(Resources.AS_CreationDate))
					{
						// The first click adds one date row. The loop below adds one more row for
						// each extra query, so the number of rows matches the array length. For
						// example, with 3 queries the first click adds one row and i = 1 and i = 2
						// add two more, giving 3 rows before SetCreationDateQueries fills them. A
						// null or single-entry array gets exactly one row.
						this.toolStripMenuItemCreationDate_Click(this.toolStripMenuItemCreationDate, EventArgs.Empty);
						AFDateQuery[] creationDateQueries = null;
						if (this.AFElementCriteria != null)
						{
							creationDateQueries = this.AFElementCriteria.CreationDateQueries;
						}
						if (creationDateQueries != null && creationDateQueries.Length > 1)
						{
							for (int i = 1; i < creationDateQueries.Length; i++)
							{
								this.toolStripMenuItemCreationDate_Click(this.toolStripMenuItemCreationDate, EventArgs.Empty);
							}
						}
						this.SetCreationDateQueries(creationDateQueries);
					}
				}
				catch (Exception)
				{
				}
				try
				{
					if (this.VisibleCriteria(Resources.AS_ModifyDate))
					{
						// Works the same way as the creation-date block: one row from this click
						// plus one per extra query, then SetModifyDateQueries fills the rows.
						this.toolStripMenuItemModifyDate_Click(this.toolStripMenuItemModifyDate, EventArgs.Empty);
						AFDateQuery[] modifyDateQueries = null;
						if (this.AFElementCriteria != null)
						{
							modifyDateQueries = this.AFElementCriteria.ModifyDateQueries;
						}
						if (modifyDateQueries != null && modifyDateQueries.Length > 1)
						{
							for (int i = 1; i < modifyDateQueries.Length; i++)
							{
								this.toolStripMenuItemModifyDate_Click(this.toolStripMenuItemModifyDate, EventArgs.Empty);
							}
						}
						this.SetModifyDateQueries(modifyDateQueries);
					}
				}
				catch (Exception)
				{
				}
				try
				{
					if (this.VisibleCriteria(Resources.AS_AttributeValueSearch))
					{
						// One attribute value row is added per entry in AttributeValueQueries. For
						// example, 2 queries give one click here and one inside the loop.
						this.toolStripMenuItemValueSearch_Click(this.toolStripMenuItemValueSearch, EventArgs.Empty);
						AFAttributeValueQuery[] attributeValueQueries = null;
						if (this.AFElementCriteria != null)
						{
							attributeValueQueries = this.AFElementCriteria.AttributeValueQueries;
						}
						if (attributeValueQueries != null && attributeValueQueries.Length > 1)
						{
							for (int i = 1; i < attributeValueQueries.Length; i++)
							{
								this.toolStripMenuItemValueSearch_Click(this.toolStripMenuItemValueSearch, EventArgs.Empty);
							}
						}
					}
				}
				catch (Exception)
				{
				}
				try
				{
					if (this.VisibleCriteria(Resources.AS_MaximumQueryCount))
					{
						this.toolStripMenuItemMaximumCount_Click(this.toolStripMenuItemMaximumCount, EventArgs.Empty);
					}
				}
				catch (Exception)
				{
				}
				// This runs after every criterion has been added, so the regenerated query text
				// includes all of them.
				this.UpdateQueryInfo();
			}
			catch (Exception)
			{
			}
			finally
			{
				this.SuspendDropDownRelayout = false;
				this.RelayOutControls = true;
			}
		}

		/// <summary>
		/// Regenerates the search text from the visible criterion buttons, only in Element or
		/// EventFrame mode and only when the matching criteria object still has Version below 1. It
		/// clears LastFullSearchString and the input text, then calls UpdateCommand for each button
		/// that contributes. It then stores the resulting Query, sets Version to 1 so this work is
		/// not repeated for the same object, and pushes the criteria back into the controls. In
		/// every other mode it does nothing.
		/// </summary>
		private void UpdateQueryInfo()
		{
			bool includeSometimes = false;
			AFIdentity expandedModeAFIdentity = this.ExpandedModeAFIdentity;
			if (expandedModeAFIdentity == AFIdentity.Element)
			{
				if (this.ElementCriteria != null && this.ElementCriteria.Version < 1)
				{
					this.ElementCriteria.LastFullSearchString = string.Empty;
					List<AFDropDownButtonCtrl> visibleCriteriaControls = this.GetVisibleCriteriaControls();
					AFSimpleSearchInputCtrl afSimpleSearchInputCtrl = this.afSimpleSearchInputCtrl;
					if (afSimpleSearchInputCtrl != null)
					{
						afSimpleSearchInputCtrl.ResetText();
					}
					if (visibleCriteriaControls != null)
					{
						foreach (AFDropDownButtonCtrl afdropDownButtonCtrl in visibleCriteriaControls)
						{
							string action = afdropDownButtonCtrl.Action;
							// An attribute value operation control supplies its own query string
							// only when IsValidAttributeValueQuery is true; otherwise the button's
							// Action is used. Such controls bypass IncludeCriteria, while every
							// other button is filtered by it.
							AFSearchOperationCtrl afsearchOperationCtrl = afdropDownButtonCtrl.AttachedControl as AFSearchOperationCtrl;
							if (afsearchOperationCtrl != null)
							{
								if (afsearchOperationCtrl.IsValidAttributeValueQuery)
								{
									action = AFSearchOperationCtrl.GetString(afsearchOperationCtrl.GetAttributeValueQuery());
								}
							}
							else
							{
								if (!this.IncludeCriteria(afdropDownButtonCtrl, out includeSometimes, false))
								{
									continue;
								}
							}
							this.UpdateCommand(afdropDownButtonCtrl, action, false);
						}
					}
					this.ElementCriteria.LastFullSearchString = this.Query;
					// Setting Version to 1 is what stops a later call from resetting the text that
					// the user may since have edited.
					this.ElementCriteria.Version = 1;
					this.UpdateControlsWithCriteria(this.ElementCriteria);
				}
			}
			else
			{
				if (expandedModeAFIdentity == AFIdentity.EventFrame)
				{
					// Same sequence as the element branch, but run against EventFrameCriteria.
					if (this.EventFrameCriteria != null && this.EventFrameCriteria.Version < 1)
					{
						this.EventFrameCriteria.LastFullSearchString = string.Empty;
						List<AFDropDownButtonCtrl> visibleCriteriaControls = this.GetVisibleCriteriaControls();
						AFSimpleSearchInputCtrl afSimpleSearchInputCtrl = this.afSimpleSearchInputCtrl;
						if (afSimpleSearchInputCtrl != null)
						{
							afSimpleSearchInputCtrl.ResetText();
						}
						if (visibleCriteriaControls != null)
						{
							foreach (AFDropDownButtonCtrl afdropDownButtonCtrl in visibleCriteriaControls)
							{
								string action = afdropDownButtonCtrl.Action;
								AFSearchOperationCtrl afsearchOperationCtrl = afdropDownButtonCtrl.AttachedControl as AFSearchOperationCtrl;
								if (afsearchOperationCtrl != null)
								{
									if (afsearchOperationCtrl.IsValidAttributeValueQuery)
									{
										action = AFSearchOperationCtrl.GetString(afsearchOperationCtrl.GetAttributeValueQuery());
									}
								}
								else
								{
									if (!this.IncludeCriteria(afdropDownButtonCtrl, out includeSometimes, false))
									{
										continue;
									}
								}
								this.UpdateCommand(afdropDownButtonCtrl, action, false);
							}
						}
						this.EventFrameCriteria.LastFullSearchString = this.Query;
						this.EventFrameCriteria.Version = 1;
						this.UpdateControlsWithCriteria(this.EventFrameCriteria);
					}
				}
			}
		}

		/// <summary>
		/// Decides whether a criterion button adds a command to the query text. A null ctrl returns
		/// true. MaximumQueryCount and IncludeDescriptionInSearch never contribute. AllDescendants
		/// or SearchFullHierarchy set to the localized true value return false with
		/// includeSometimes set to true. A combo box that shows the All or Any label returns
		/// includeAll. Anything else returns true.
		/// </summary>
		private bool IncludeCriteria(AFDropDownButtonCtrl ctrl, out bool includeSometimes, bool includeAll = false)
		{
			bool result = true;
			includeSometimes = false;
			if (ctrl != null)
			{
				if (AFDropDownButtons.MatchesName(ctrl, Resources.AS_MaximumQueryCount))
				{
					result = false;
				}
				else
				{
					if (AFDropDownButtons.MatchesName(ctrl, Resources.AS_AllDescendants) || AFDropDownButtons.MatchesName(ctrl, Resources.AS_SearchFullHierarchy))
					{
						// The comparison is ordinal and case-insensitive against the localized
						// true text. A hierarchy button whose action is false is not excluded here
						// and goes on to the combo-box check.
						if (string.Equals(ctrl.Action, AFHelper.GetLocalizedBoolString(true), StringComparison.OrdinalIgnoreCase))
						{
							includeSometimes = true;
							return false;
						}
					}
					if (AFDropDownButtons.MatchesName(ctrl, Resources.AS_IncludeDescriptionInSearch))
					{
						result = false;
						includeSometimes = false;
					}
					else
					{
						AFComboBox afcomboBox = ctrl.AttachedControl as AFComboBox;
						if (afcomboBox != null)
						{
							string rawData = base.GetRawData(afcomboBox);
							// The All and Any labels are compared with current-culture
							// case-insensitive matching, because they come from localized
							// resources.
							if (string.Equals(Resources.LABEL_AllEntry, rawData, StringComparison.CurrentCultureIgnoreCase) || string.Equals(Resources.LABEL_Any, rawData, StringComparison.CurrentCultureIgnoreCase))
							{
								result = includeAll;
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Records each criterion button's current Visible value in the map and then hides it. A
		/// repeated save overwrites earlier entries with the values seen now. The add-criteria
		/// button is hidden whether or not any buttons exist.
		/// </summary>
		private void SaveCriteriaButtonsState()
		{
			if (this.mAFDropDownButtons != null)
			{
				if (this.mCriteriaButtonsState == null)
				{
					this.mCriteriaButtonsState = new Dictionary<AFDropDownButtonCtrl, bool>();
				}
				foreach (AFDropDownButtonCtrl afdropDownButtonCtrl in this.mAFDropDownButtons)
				{
					if (afdropDownButtonCtrl != null)
					{
						this.mCriteriaButtonsState[afdropDownButtonCtrl] = afdropDownButtonCtrl.Visible;
						afdropDownButtonCtrl.Visible = false;
					}
				}
			}
			this.btnAddSearchCriteria.Visible = false;
		}

		/// <summary>
		/// Puts back the visibility recorded for each button in the map. Buttons missing from the
		/// map keep their current state. The add-criteria button is shown in every case.
		/// </summary>
		private void RestoreCriteriaButtonsState()
		{
			if (this.mCriteriaButtonsState != null)
			{
				foreach (KeyValuePair<AFDropDownButtonCtrl, bool> keyValuePair in this.mCriteriaButtonsState)
				{
					AFDropDownButtonCtrl key = keyValuePair.Key;
					if (key != null)
					{
						key.Visible = keyValuePair.Value;
					}
				}
			}
			this.btnAddSearchCriteria.Visible = true;
		}

		/// <summary>
		/// Opening the input restores the saved button visibility, and closing it saves and hides
		/// the buttons. The size update and the event are raised after the visibility change in
		/// both cases.
		/// </summary>
		private void afSimpleSearchInputCtrl_OpenCloseButtonClicked(object sender, EventArgs e)
		{
			if (this.afSimpleSearchInputCtrl.Opened)
			{
				this.RestoreCriteriaButtonsState();
			}
			else
			{
				this.SaveCriteriaButtonsState();
			}
			this.UpdateSize();
			this.OnOpenCloseButtonClicked(EventArgs.Empty);
		}

		private void AddBasicSearchItems(ContextMenuStrip strip)
		{
			this.AddBasicSearchItems(strip, true);
		}

		/// <summary>
		/// Each shared item is added only when the strip does not already contain it, so repeated
		/// openings do not create duplicates. The identity separator is added only when
		/// addSeparator is true, and the identity-type item only when
		/// AllowUserToSelectSearchIdentity is set.
		/// </summary>
		private void AddBasicSearchItems(ContextMenuStrip strip, bool addSeparator)
		{
			if (strip != null)
			{
				if (!strip.Items.Contains(this.toolStripMenuItemMaximumCount))
				{
					strip.Items.Add(this.toolStripMenuItemMaximumCount);
				}
				if (addSeparator && !strip.Items.Contains(this.toolStripSeparatorSearchIdentity))
				{
					strip.Items.Add(this.toolStripSeparatorSearchIdentity);
				}
				if (this.AllowUserToSelectSearchIdentity && !strip.Items.Contains(this.toolStripMenuItemSearchIdentityType))
				{
					strip.Items.Add(this.toolStripMenuItemSearchIdentityType);
				}
			}
		}

		/// <summary>
		/// Shows the search-fields separator when the sort-field item is visible, or else when the
		/// sort-order or maximum-count item is visible. When a strip is given, the separator is
		/// also hidden unless some visible item comes before it. For example, if the separator is
		/// the first item the loop stops at once and it stays hidden.
		/// </summary>
		private void CheckIfSearchFieldsSeparatorNeeded(ContextMenuStrip strip)
		{
			if (this.toolStripSeparatorSearchFields != null)
			{
				bool separatorVisible;
				if (this.toolStripMenuItemAFSortField == null || !this.toolStripMenuItemAFSortField.Visible)
				{
					ToolStripMenuItem toolStripMenuItemAFSortOrder = this.toolStripMenuItemAFSortOrder;
					separatorVisible = (toolStripMenuItemAFSortOrder != null && toolStripMenuItemAFSortOrder.Visible) || (this.toolStripMenuItemMaximumCount != null && this.toolStripMenuItemMaximumCount.Visible);
				}
				else
				{
					separatorVisible = true;
				}
				this.toolStripSeparatorSearchFields.Visible = separatorVisible;
				if (separatorVisible && strip != null)
				{
					separatorVisible = false;
					foreach (ToolStripItem toolStripItem in strip.Items)
					{
						if (toolStripItem != null)
						{
							if (toolStripItem == this.toolStripSeparatorSearchFields)
							{
								break;
							}
							if (toolStripItem.Visible)
							{
								separatorVisible = true;
								break;
							}
						}
					}
					this.toolStripSeparatorSearchFields.Visible = separatorVisible;
				}
			}
		}

		/// <summary>
		/// The identity separator stays hidden unless the user may choose the search identity and
		/// the identity-type item is visible. Even then it is shown only when a visible item comes
		/// before it in the strip.
		/// </summary>
		private void CheckIfSearchIdentitySeparatorNeeded(ContextMenuStrip strip)
		{
			if (this.toolStripSeparatorSearchIdentity != null)
			{
				this.toolStripSeparatorSearchIdentity.Visible = this.AllowUserToSelectSearchIdentity;
				if (this.AllowUserToSelectSearchIdentity && strip != null)
				{
					if (this.toolStripMenuItemSearchIdentityType != null && this.toolStripMenuItemSearchIdentityType.Visible)
					{
						bool separatorVisible = false;
						foreach (ToolStripItem toolStripItem in strip.Items)
						{
							if (toolStripItem != null)
							{
								if (toolStripItem == this.toolStripSeparatorSearchIdentity)
								{
									break;
								}
								if (toolStripItem.Visible)
								{
									separatorVisible = true;
									break;
								}
							}
						}
						this.toolStripSeparatorSearchIdentity.Visible = separatorVisible;
					}
					else
					{
						this.toolStripSeparatorSearchIdentity.Visible = false;
					}
				}
			}
		}

		private void CheckIfSeparatorNeeded(ContextMenuStrip strip)
		{
			this.CheckIfSearchFieldsSeparatorNeeded(strip);
			this.CheckIfSearchIdentitySeparatorNeeded(strip);
		}

		/// <summary>
		/// Runs just before the add-criteria menu appears and sets menu items according to the
		/// current mode. On a PI System older than 2.10, in Element or EventFrame mode, attribute
		/// value search is enabled only once an element template is selected, and its text explains
		/// the requirement. In PIPoint mode, the include-description item is disabled while a
		/// value-related command is present in the search text.
		/// </summary>
		private void btnAddSearchCriteria_BeforeMenuShown(object sender, EventArgs e)
		{
			AFIdentity expandedModeAFIdentity = this.ExpandedModeAFIdentity;
			if (expandedModeAFIdentity == AFIdentity.Element || expandedModeAFIdentity == AFIdentity.EventFrame)
			{
				bool templateSelected = this.LastElementTemplateSelected != null;
				if (this.toolStripMenuItemValueSearch != null)
				{
					string valueSearchText = Resources.AS_AttributeValueSearch;
					// Version 2.10 is the threshold used here, and in RemoveDropDownButton, below
					// which attribute value queries depend on a selected template.
					if (!AFHelper.PISystemVersionIsMinimum(this.mPISystem, new Version(2, 10)))
					{
						this.toolStripMenuItemValueSearch.Enabled = templateSelected;
						if (!templateSelected)
						{
							valueSearchText = string.Format(Resources.FMT_ElementTemplateRequired, Resources.AS_AttributeValueSearch);
						}
					}
					this.toolStripMenuItemValueSearch.Text = valueSearchText;
				}
			}
			else if (expandedModeAFIdentity == AFIdentity.PIPoint)
			{
				List<AFDropDownButtonCtrl> visibleCriteriaControls = this.GetVisibleCriteriaControls();
				bool valueCriterionVisible = false;
				bool valueCommandInSearch = false;
				foreach (AFDropDownButtonCtrl afdropDownButtonCtrl in visibleCriteriaControls)
				{
					// The loop stops once both flags are true. Because valueCommandInSearch is set
					// only for value-related buttons and the loop exits as soon as it is true, it
					// ends true when any of those commands is found.
					if (valueCriterionVisible && valueCommandInSearch)
					{
						break;
					}
					if (afdropDownButtonCtrl.Name == Resources.AS_TimeStamp || afdropDownButtonCtrl.Name == Resources.AS_Value || afdropDownButtonCtrl.Name == Resources.AS_IsGood || afdropDownButtonCtrl.Name == Resources.AS_Annotated || afdropDownButtonCtrl.Name == Resources.AS_Substituted || afdropDownButtonCtrl.Name == Resources.AS_Questionable)
					{
						valueCriterionVisible = true;
						int commandLength;
						// A positive command length means that criterion's command text currently
						// appears in the input.
						this.FindCommandInSearch(this.afSimpleSearchInputCtrl.Text, afdropDownButtonCtrl.Name, out commandLength);
						valueCommandInSearch = (commandLength > 0);
					}
				}
				this.toolStripMenuItemIncludeDescription.Enabled = !valueCommandInSearch;
				string text = Resources.AS_IncludeDescriptionInSearch;
				if (!this.toolStripMenuItemIncludeDescription.Enabled)
				{
					text = string.Format(Resources.FMT_RemoveValueCriteria, Resources.AS_IncludeDescriptionInSearch);
				}
				this.toolStripMenuItemIncludeDescription.Text = text;
			}
		}

		/// <summary>
		/// Chooses the context menu for the current mode. Element mode uses the by-attribute
		/// variant when SearchByAttribute is set. Modes without a menu leave the strip null, and
		/// nothing is added. PIPoint menus do not receive the basic items.
		/// </summary>
		private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
		{
			ContextMenuStrip contextMenuStrip = null;
			AFIdentity expandedModeAFIdentity = this.ExpandedModeAFIdentity;
			if (expandedModeAFIdentity != AFIdentity.Element)
			{
				if (expandedModeAFIdentity != AFIdentity.ElementTemplate)
				{
					if (expandedModeAFIdentity != AFIdentity.EventFrame)
					{
						if (expandedModeAFIdentity == AFIdentity.PIPoint)
						{
							contextMenuStrip = this.PIPointsContextMenuStrip;
						}
					}
					else
					{
						contextMenuStrip = this.EventFramesContextMenuStrip;
					}
				}
				else
				{
					contextMenuStrip = this.ElementTemplatesContextMenuStrip;
				}
			}
			else
			{
				if (this.SearchByAttribute)
				{
					contextMenuStrip = this.ElementsContextMenuStripByAttribute;
				}
				else
				{
					contextMenuStrip = this.ElementsContextMenuStrip;
				}
			}
			if (contextMenuStrip != null && this.ExpandedModeAFIdentity != AFIdentity.PIPoint)
			{
				this.AddBasicSearchItems(contextMenuStrip);
			}
		}

		private void contextMenuStrip_Opened(object sender, EventArgs e)
		{
			// The separators are recalculated after the menu has opened, using the strip that
			// raised the event.
			this.CheckIfSeparatorNeeded(sender as ContextMenuStrip);
		}

		/// <summary>
		/// The menu item is shown again so the criterion can be added back later. The add button is
		/// re-enabled because a slot is now free.
		/// </summary>
		private void ClearDropDownButton(AFDropDownButtonCtrl dropDownButton)
		{
			if (dropDownButton != null)
			{
				if (dropDownButton.AssociatedToolStripItem != null)
				{
					dropDownButton.AssociatedToolStripItem.Visible = true;
				}
				dropDownButton.Visible = false;
				if (!this.btnAddSearchCriteria.Enabled)
				{
					this.btnAddSearchCriteria.Enabled = true;
				}
			}
		}

		private void toolStripMenuItemRemoveButton_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
			if (sender != null)
			{
				// The menu item's Tag holds the criterion button that the item removes.
				AFDropDownButtonCtrl afdropDownButtonCtrl = toolStripMenuItem.Tag as AFDropDownButtonCtrl;
				this.RemoveDropDownButton(afdropDownButtonCtrl);
			}
		}

		/// <summary>
		/// Removes a criterion: it deletes the criterion's command text and keeps any combo value
		/// so that adding the criterion again restores it. It detaches the template from dependent
		/// attribute value controls, hides the button, and removes it from mVisibleCriteria.
		/// IncludeDescriptionInSearch and PointType then get extra handling. A relayout is
		/// requested even when dropDownButton is null.
		/// </summary>
		private void RemoveDropDownButton(AFDropDownButtonCtrl dropDownButton)
		{
			if (dropDownButton != null)
			{
				this.RemoveCommandAction(dropDownButton);
				AFComboBox afcomboBox = dropDownButton.AttachedControl as AFComboBox;
				if (afcomboBox != null)
				{
					// Storing the combo value through AddInitialValue lets the next add of the
					// same criterion start from the value the user had chosen.
					object comboActualValue = GetComboActualValue(afcomboBox);
					if (comboActualValue != null)
					{
						this.AddInitialValue(dropDownButton.Name, comboActualValue);
					}
				}
				if (dropDownButton.DependentCommands != null && dropDownButton.DependentCommands.Count > 0)
				{
					List<AFDropDownButtonCtrl> dependentButtons = new List<AFDropDownButtonCtrl>();
					foreach (string dependentCommand in dropDownButton.DependentCommands)
					{
						if (!string.IsNullOrEmpty(dependentCommand))
						{
							List<AFDropDownButtonCtrl> matchingButtons = this.FindDropDownButtons(dependentCommand);
							if (matchingButtons != null && matchingButtons.Count > 0)
							{
								dependentButtons.AddRange(matchingButtons);
							}
						}
					}
					if (dependentButtons != null && dependentButtons.Count > 0)
					{
						foreach (AFDropDownButtonCtrl afdropDownButtonCtrl in dependentButtons)
						{
							// Dependent buttons are handled when they are visible or belong to the
							// element or event frame template menu item.
							if (afdropDownButtonCtrl != null && (afdropDownButtonCtrl.AssociatedToolStripItem == this.toolStripMenuItemElementTemplate || afdropDownButtonCtrl.AssociatedToolStripItem == this.toolStripMenuItemEventFrameTemplate || afdropDownButtonCtrl.Visible))
							{
								AFSearchOperationCtrl afsearchOperationCtrl = afdropDownButtonCtrl.AttachedControl as AFSearchOperationCtrl;
								if (afsearchOperationCtrl != null)
								{
									afsearchOperationCtrl.ElementTemplate = null;
									// On systems older than 2.10 an attribute value query cannot
									// stand without its template, so the dependent button is
									// removed as well. This is a recursive call, so that button's
									// own dependents are processed the same way.
									if (!AFHelper.PISystemVersionIsMinimum(this.mPISystem, new Version(2, 10)))
									{
										this.RemoveDropDownButton(afdropDownButtonCtrl);
									}
								}
							}
						}
					}
				}
				this.ClearDropDownButton(dropDownButton);
				this.CallCriteriaVisibilityChanged = true;
				if (this.VisibleCriteria(dropDownButton.Name))
				{
					this.mVisibleCriteria.Remove(dropDownButton.Name);
				}
				// Removing the include-description criterion makes value-related criteria
				// available again and records the setting as false rather than null.
				if (string.Equals(dropDownButton.Name, Resources.AS_IncludeDescriptionInSearch))
				{
					this.SetValueRelatedCriterion(true);
					this.mIncludeDescriptionInSearch = new bool?(false);
				}
				if (string.Equals(dropDownButton.Name, Resources.AS_PointType))
				{
					// After the point type is removed, the value criterion rebuilds its context
					// menu with null.
					AFDropDownButtonCtrl valueButton = this.FindDropDownButton(Resources.AS_Value);
					if (valueButton != null)
					{
						AFValueQueryControl afvalueQueryControl = valueButton.AttachedControl as AFValueQueryControl;
						if (afvalueQueryControl != null)
						{
							afvalueQueryControl.RebuildContextMenu(null);
						}
					}
				}
			}
			this.RelayOutControls = true;
		}

		/// <summary>
		/// Runs on every paint of the add button. It handles any pending post-process work,
		/// refreshes the search type, and records that a paint has completed.
		/// </summary>
		private void btnAddSearchCriteria_Paint(object sender, PaintEventArgs e)
		{
			this.HandlePostProcessEvent();
			this.UpdateSearchType();
			this.mFirstParentPaintCompleted = true;
		}

		private void contextMenuStrip_Closing(object sender, ToolStripDropDownClosingEventArgs e)
		{
		}

		private void afSimpleSearchInputCtrl_SearchChanged(object sender, EventArgs e)
		{
			this.OnSearchChanged(e);
		}

		private void afSimpleSearchInputCtrl_SearchCleared(object sender, EventArgs e)
		{
			this.OnSearchCleared(e);
		}

		/// <summary>
		/// Detaches the size and expansion handlers from the current panel. The CriteriaPanel
		/// setter calls this before mCriteriaPanel changes, so the old panel does not keep calling
		/// back.
		/// </summary>
		private void RemoveCriteriaPanelEvents()
		{
			Control control = this.mCriteriaPanel as Control;
			if (control != null)
			{
				control.SizeChanged -= this.control_SizeChanged;
			}
			AFExpanderControl afexpanderControl = this.mCriteriaPanel as AFExpanderControl;
			if (afexpanderControl != null)
			{
				afexpanderControl.ExpansionChanged -= this.expanderControl_ExpansionChanged;
			}
		}

		/// <summary>
		/// While Initializing is false, this syncs the input's Opened state to the expander and
		/// replays the open/close handling. Initializing is set during that work so that nested
		/// handlers see it, and it is restored in finally even if an exception is swallowed.
		/// </summary>
		private void expanderControl_ExpansionChanged(object sender, AFExpanderControl.ExpansionEventArgs e)
		{
			if (!this.Initializing)
			{
				try
				{
					this.SaveInitializingState(true);
					this.afSimpleSearchInputCtrl.Opened = e.Expanded;
					this.afSimpleSearchInputCtrl_OpenCloseButtonClicked(this.afSimpleSearchInputCtrl, EventArgs.Empty);
				}
				catch (Exception)
				{
				}
				finally
				{
					this.RestoreInitializingState();
				}
			}
		}

		private void control_SizeChanged(object sender, EventArgs e)
		{
			// Size changes during initialization are ignored; otherwise a relayout is requested.
			if (!this.Initializing)
			{
				this.RelayOutControls = true;
			}
		}

		/// <summary>
		/// Each handler is attached only when the panel is of the matching type, so a panel that is
		/// neither a Control nor an AFExpanderControl gets no events.
		/// </summary>
		private void AddCriteriaPanelEvents()
		{
			Control control = this.mCriteriaPanel as Control;
			if (control != null)
			{
				control.SizeChanged += new EventHandler(this.control_SizeChanged);
			}
			AFExpanderControl afexpanderControl = this.mCriteriaPanel as AFExpanderControl;
			if (afexpanderControl != null)
			{
				afexpanderControl.ExpansionChanged += new EventHandler<AFExpanderControl.ExpansionEventArgs>(this.expanderControl_ExpansionChanged);
			}
		}

		/// <summary>
		/// Passes each drop-down button in this control's own Controls, together with its attached
		/// control and delete button, through AddControl. That sends them to the current panel, or
		/// keeps them here when no panel is set.
		/// </summary>
		private void ReparentDropDownButtons()
		{
			foreach (object obj in this.Controls)
			{
				AFDropDownButtonCtrl afdropDownButtonCtrl = obj as AFDropDownButtonCtrl;
				if (afdropDownButtonCtrl != null)
				{
					this.AddControl(afdropDownButtonCtrl);
					if (afdropDownButtonCtrl.AttachedControl != null)
					{
						this.AddControl(afdropDownButtonCtrl.AttachedControl);
					}
					if (afdropDownButtonCtrl.DeleteButton != null)
					{
						this.AddControl(afdropDownButtonCtrl.DeleteButton);
					}
				}
			}
		}

		internal ICriteriaPanel CriteriaPanel
		{
			get
			{
				return this.mCriteriaPanel;
			}
			// The order matters: events and the add button are detached from the old host before
			// the swap, then the buttons are reparented and the add button re-added so it sits on
			// top. panelChanged is captured before the swap because CriteriaPanel returns the new
			// value afterwards.
			set
			{
				bool panelChanged = this.CriteriaPanel != value;
				this.RemoveCriteriaPanelEvents();
				this.RemoveControl(this.btnAddSearchCriteria);
				this.mCriteriaPanel = value;
				this.ReparentDropDownButtons();
				this.AddControl(this.btnAddSearchCriteria);
				this.AddCriteriaPanelEvents();
				Control a = (value != null) ? (value as Control) : this;
				this.AdjustSearchCriteriaPosition(a);
				this.btnAddSearchCriteria.BringToFront();
				// The panel's minimum height is set only when it actually changed and is not null.
				// The value is the add button's height plus 2 pixels, for example 23 becomes 25.
				if (panelChanged && this.CriteriaPanel != null)
				{
					this.CriteriaPanel.SetParentMinimumHeight(this.btnAddSearchCriteria.Height + 2);
				}
				this.RelayOutControls = true;
			}
		}

		private void AdjustSearchCriteriaPosition()
		{
			// Positions the add-criteria button relative to the assigned panel, or to this control
			// when none is set.
			Control a = (this.CriteriaPanel != null) ? (this.CriteriaPanel as Control) : this;
			this.AdjustSearchCriteriaPosition(a);
		}

		protected Size InitialMinimumSize
		{
			[DebuggerStepThrough]
			get
			{
				return this.mInitialMinimumSize;
			}
			set
			{
				this.mInitialMinimumSize = value;
			}
		}

		/// <summary>
		/// When a panel is assigned, the size is read from and written to the panel; otherwise this
		/// control's own Size is used.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public Size PanelInitialMinimumSize
		{
			get
			{
				Size result;
				if (this.CriteriaPanel != null)
				{
					result = this.CriteriaPanel.PanelInitialMinimumSize;
				}
				else
				{
					result = base.Size;
				}
				return result;
			}
			set
			{
				if (this.CriteriaPanel != null)
				{
					this.CriteriaPanel.PanelInitialMinimumSize = value;
				}
				else
				{
					base.Size = value;
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public Point PanelLocation
		{
			get
			{
				Point result;
				if (this.CriteriaPanel != null)
				{
					result = this.CriteriaPanel.PanelLocation;
				}
				else
				{
					// With no panel, the criteria area is taken to start at the bottom-left corner
					// of the simple search input.
					result = new Point(this.afSimpleSearchInputCtrl.Left, this.afSimpleSearchInputCtrl.Bottom);
				}
				return result;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public Size PanelSize
		{
			get
			{
				Size result;
				if (this.CriteriaPanel != null)
				{
					result = this.CriteriaPanel.PanelSize;
				}
				else
				{
					result = base.Size;
				}
				return result;
			}
			set
			{
				if (this.CriteriaPanel != null)
				{
					this.CriteriaPanel.PanelSize = value;
				}
				else
				{
					base.Size = value;
				}
			}
		}

		/// <summary>
		/// Records controls hosted directly on this control so that CheckTabStops can reach them
		/// later. HashSet ignores repeated adds.
		/// </summary>
		private void AddPanelControl(Control control)
		{
			if (control != null)
			{
				if (this.mPanelControls == null)
				{
					this.mPanelControls = new HashSet<Control>();
				}
				this.mPanelControls.Add(control);
			}
		}

		/// <summary>
		/// Tab stops are on only while the expansion is not collapsed. Exceptions are swallowed so
		/// that a failing control cannot break the caller.
		/// </summary>
		internal void CheckTabStops()
		{
			try
			{
				this.SetTabStopPanelControls(!this.CollapseExpansion);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Drop-down buttons always receive SetTabStop, but their own TabStop property changes only
		/// when NoTabStop is false. Other controls have TabStop set directly. The set is copied to
		/// a list before iteration.
		/// </summary>
		private void SetTabStopPanelControls(bool tabStop)
		{
			if (this.mPanelControls != null && this.mPanelControls.Count > 0)
			{
				List<Control> list = new List<Control>(this.mPanelControls.ToArray<Control>());
				for (int i = 0; i < list.Count; i++)
				{
					AFDropDownButtonCtrl afdropDownButtonCtrl = list[i] as AFDropDownButtonCtrl;
					if (afdropDownButtonCtrl != null)
					{
						afdropDownButtonCtrl.SetTabStop(tabStop);
						if (!afdropDownButtonCtrl.NoTabStop)
						{
							afdropDownButtonCtrl.TabStop = tabStop;
						}
					}
					else
					{
						Control control = list[i];
						if (control != null)
						{
							control.TabStop = tabStop;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns false for null. With a panel it returns the panel's result and brings the
		/// control to the front. Without a panel it returns false if the control is already a
		/// child, and otherwise adds it, tracks it for tab-stop handling and returns true. Controls
		/// placed on a panel are not added to mPanelControls.
		/// </summary>
		public bool AddControl(Control control)
		{
			bool result;
			if (control == null)
			{
				result = false;
			}
			else
			{
				if (this.CriteriaPanel != null)
				{
					bool added = this.CriteriaPanel.AddControl(control);
					control.BringToFront();
					result = added;
				}
				else
				{
					if (this.Controls.Contains(control))
					{
						result = false;
					}
					else
					{
						this.Controls.Add(control);
						this.AddPanelControl(control);
						result = true;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Forwards the removal to the assigned panel when one is set. Otherwise it removes the
		/// control only if it is a direct child, so a null or absent control does nothing.
		/// </summary>
		public void RemoveControl(Control control)
		{
			if (control != null)
			{
				if (this.CriteriaPanel != null)
				{
					this.CriteriaPanel.RemoveControl(control);
				}
				else
				{
					if (this.Controls.Contains(control))
					{
						this.Controls.Remove(control);
					}
				}
			}
		}

		/// <summary>
		/// Open state comes from the assigned panel when one is set, or else from the simple search
		/// input.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public bool PanelOpened
		{
			get
			{
				bool result;
				if (this.CriteriaPanel != null)
				{
					result = this.CriteriaPanel.PanelOpened;
				}
				else
				{
					result = this.afSimpleSearchInputCtrl.Opened;
				}
				return result;
			}
			set
			{
				if (this.CriteriaPanel != null)
				{
					this.CriteriaPanel.PanelOpened = value;
				}
				else
				{
					this.afSimpleSearchInputCtrl.Opened = value;
				}
			}
		}

		/// <summary>
		/// Has no effect when this control is itself the panel; the CriteriaPanel setter calls this
		/// method only on an assigned panel.
		/// </summary>
		public void SetParentMinimumHeight(int height)
		{
		}

		/// <summary>
		/// Copy errors are shown to the user through DisplayErrorMessage instead of being thrown.
		/// </summary>
		private void HandleCopy()
		{
			RichTextBox richTextBox = this.afSimpleSearchInputCtrl.RichTextBox;
			if (richTextBox != null)
			{
				try
				{
					richTextBox.Copy();
				}
				catch (Exception ex)
				{
					this.DisplayErrorMessage(ex);
				}
			}
		}

		/// <summary>
		/// Only the plain-text clipboard format is pasted, and only when CanPaste accepts it, so
		/// rich formatting never enters the search text.
		/// </summary>
		private void HandlePaste()
		{
			RichTextBox richTextBox = this.afSimpleSearchInputCtrl.RichTextBox;
			if (richTextBox != null)
			{
				try
				{
					DataFormats.Format format = DataFormats.GetFormat(DataFormats.Text);
					if (richTextBox.CanPaste(format))
					{
						richTextBox.Paste(format);
					}
				}
				catch (Exception ex)
				{
					this.DisplayErrorMessage(ex);
				}
			}
		}

		/// <summary>
		/// The clicked item's MergeIndex serves as a command id. The AFMenu Copy and Paste ids act
		/// on the rich text box, kSearchCopyIndex and kSearchPasteIndex go to the search copy and
		/// paste handlers, and any other index is ignored.
		/// </summary>
		private void contextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			int mergeIndex = e.ClickedItem.MergeIndex;
			if (mergeIndex != (int)AFMenu.MenuCommand.Copy)
			{
				if (mergeIndex != (int)AFMenu.MenuCommand.Paste)
				{
					if (mergeIndex != kSearchCopyIndex)
					{
						if (mergeIndex == kSearchPasteIndex)
						{
							this.HandleSearchPaste();
						}
					}
					else
					{
						this.HandleSearchCopy();
					}
				}
				else
				{
					this.HandlePaste();
				}
			}
			else
			{
				this.HandleCopy();
			}
		}

		/// <summary>
		/// Forwards to the simple search input's timer so that it can be stopped from outside this
		/// control.
		/// </summary>
		internal void StopTimer()
		{
			this.afSimpleSearchInputCtrl.StopTimer();
		}
	}
}
