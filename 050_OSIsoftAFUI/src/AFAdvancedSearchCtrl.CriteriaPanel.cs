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
		/// Rebuilds the criteria buttons for every criterion recorded as visible, in a fixed order.
		/// Each criterion is wrapped in its own try block, so a failure in one leaves the others to
		/// be added. Relayout of the drop-down is suspended for the whole run and a relayout is
		/// requested once in the finally block.
		/// </summary>
		private void PreloadElements()
		{
			try
			{
				this.SuspendDropDownRelayout = true;
				this.BuildElementAutoComplete();
				if (this.AFElementCriteria != null && this.AFElementCriteria.Database != null)
				{
					this.Database = this.AFElementCriteria.Database;
				}
				// The button-state map may already hold entries from an earlier collapse. Those
				// entries are kept rather than replaced.
				if (this.mCriteriaButtonsState == null)
				{
					this.mCriteriaButtonsState = new Dictionary<AFDropDownButtonCtrl, bool>();
				}
				this.AddElementInitializeValues();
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
						// The description search item is only clicked when the description flag is
						// set. A visible descriptor criterion alone does not add it.
						bool flag = this.doDescriptionSearch;
						if (flag)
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
						// The first click adds one creation-date button. Each further query adds
						// one more, so N stored queries end up as N buttons. For example, 3
						// queries give 1 + 2 clicks. SetCreationDateQueries then fills those
						// buttons, and it is also called when the array is null.
						this.toolStripMenuItemCreationDate_Click(this.toolStripMenuItemCreationDate, EventArgs.Empty);
						AFDateQuery[] array = null;
						if (this.AFElementCriteria != null)
						{
							array = this.AFElementCriteria.CreationDateQueries;
						}
						if (array != null && array.Length > 1)
						{
							for (int i = 1; i < array.Length; i++)
							{
								this.toolStripMenuItemCreationDate_Click(this.toolStripMenuItemCreationDate, EventArgs.Empty);
							}
						}
						this.SetCreationDateQueries(array);
					}
				}
				catch (Exception)
				{
				}
				try
				{
					if (this.VisibleCriteria(Resources.AS_ModifyDate))
					{
						// Same pattern as the creation date: one button per stored modify-date
						// query, then the queries are pushed into the buttons.
						this.toolStripMenuItemModifyDate_Click(this.toolStripMenuItemModifyDate, EventArgs.Empty);
						AFDateQuery[] array2 = null;
						if (this.AFElementCriteria != null)
						{
							array2 = this.AFElementCriteria.ModifyDateQueries;
						}
						if (array2 != null && array2.Length > 1)
						{
							for (int i = 1; i < array2.Length; i++)
							{
								this.toolStripMenuItemModifyDate_Click(this.toolStripMenuItemModifyDate, EventArgs.Empty);
							}
						}
						this.SetModifyDateQueries(array2);
					}
				}
				catch (Exception)
				{
				}
				try
				{
					if (this.VisibleCriteria(Resources.AS_AttributeValueSearch))
					{
						// One attribute-value button is added per stored query, with a minimum of
						// one. Unlike the date criteria, the stored queries are not written into
						// the buttons here.
						this.toolStripMenuItemValueSearch_Click(this.toolStripMenuItemValueSearch, EventArgs.Empty);
						AFAttributeValueQuery[] array3 = null;
						if (this.AFElementCriteria != null)
						{
							array3 = this.AFElementCriteria.AttributeValueQueries;
						}
						if (array3 != null && array3.Length > 1)
						{
							for (int i = 1; i < array3.Length; i++)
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
				// Runs last so the query string is rebuilt from every button added above.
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
		/// Upgrades criteria whose Version is below 1. The full search string is regenerated from
		/// the visible buttons, and then Version is set to 1. That makes this a one-time step per
		/// criteria object. Other identities are left untouched.
		/// </summary>
		private void UpdateQueryInfo()
		{
			bool flag = false;
			AFIdentity expandedModeAFIdentity = this.ExpandedModeAFIdentity;
			if (expandedModeAFIdentity == AFIdentity.Element)
			{
				// The upgrade starts from an empty string and empty input text, so each
				// UpdateCommand call appends to a clean query.
				bool flag2 = this.ElementCriteria != null && this.ElementCriteria.Version < 1;
				if (flag2)
				{
					this.ElementCriteria.LastFullSearchString = string.Empty;
					List<AFDropDownButtonCtrl> visibleCriteriaControls = this.GetVisibleCriteriaControls();
					AFSimpleSearchInputCtrl afSimpleSearchInputCtrl = this.afSimpleSearchInputCtrl;
					if (afSimpleSearchInputCtrl != null)
					{
						afSimpleSearchInputCtrl.ResetText();
					}
					bool flag3 = visibleCriteriaControls != null;
					if (flag3)
					{
						foreach (AFDropDownButtonCtrl afdropDownButtonCtrl in visibleCriteriaControls)
						{
							string action = afdropDownButtonCtrl.Action;
							AFSearchOperationCtrl afsearchOperationCtrl = afdropDownButtonCtrl.AttachedControl as AFSearchOperationCtrl;
							bool flag4 = afsearchOperationCtrl != null;
							if (flag4)
							{
								// An attribute-value control that has a valid query supplies its
								// text from that query instead of the button's Action. An invalid
								// query falls back to Action.
								bool isValidAttributeValueQuery = afsearchOperationCtrl.IsValidAttributeValueQuery;
								if (isValidAttributeValueQuery)
								{
									action = AFSearchOperationCtrl.GetString(afsearchOperationCtrl.GetAttributeValueQuery());
								}
							}
							else
							{
								// Non-attribute buttons pass through IncludeCriteria. Excluded
								// ones, such as the maximum count or an "All"/"Any" combo, add
								// nothing to the query.
								bool flag5 = !this.IncludeCriteria(afdropDownButtonCtrl, out flag, false);
								if (flag5)
								{
									continue;
								}
							}
							this.UpdateCommand(afdropDownButtonCtrl, action, false);
						}
					}
					// The stored string is taken from Query only after every command has been
					// applied. The controls are then refreshed from the upgraded criteria.
					this.ElementCriteria.LastFullSearchString = this.Query;
					this.ElementCriteria.Version = 1;
					this.UpdateControlsWithCriteria(this.ElementCriteria);
				}
			}
			else
			{
				bool flag6 = expandedModeAFIdentity == AFIdentity.EventFrame;
				if (flag6)
				{
					bool flag7 = this.EventFrameCriteria != null && this.EventFrameCriteria.Version < 1;
					if (flag7)
					{
						this.EventFrameCriteria.LastFullSearchString = string.Empty;
						List<AFDropDownButtonCtrl> visibleCriteriaControls2 = this.GetVisibleCriteriaControls();
						AFSimpleSearchInputCtrl afSimpleSearchInputCtrl2 = this.afSimpleSearchInputCtrl;
						if (afSimpleSearchInputCtrl2 != null)
						{
							afSimpleSearchInputCtrl2.ResetText();
						}
						bool flag8 = visibleCriteriaControls2 != null;
						if (flag8)
						{
							foreach (AFDropDownButtonCtrl afdropDownButtonCtrl2 in visibleCriteriaControls2)
							{
								string action2 = afdropDownButtonCtrl2.Action;
								AFSearchOperationCtrl afsearchOperationCtrl2 = afdropDownButtonCtrl2.AttachedControl as AFSearchOperationCtrl;
								bool flag9 = afsearchOperationCtrl2 != null;
								if (flag9)
								{
									bool isValidAttributeValueQuery2 = afsearchOperationCtrl2.IsValidAttributeValueQuery;
									if (isValidAttributeValueQuery2)
									{
										action2 = AFSearchOperationCtrl.GetString(afsearchOperationCtrl2.GetAttributeValueQuery());
									}
								}
								else
								{
									bool flag10 = !this.IncludeCriteria(afdropDownButtonCtrl2, out flag, false);
									if (flag10)
									{
										continue;
									}
								}
								this.UpdateCommand(afdropDownButtonCtrl2, action2, false);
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
		/// Decides whether a button's value belongs in the query text. The maximum query count and
		/// the include-description button are never included. An "all descendants" or "search full
		/// hierarchy" button set to the localized true value is excluded, and includeSometimes is
		/// set. A combo showing the "All" or "Any" entry is included only when includeAll is true.
		/// A null control counts as included.
		/// </summary>
		private bool IncludeCriteria(AFDropDownButtonCtrl ctrl, out bool includeSometimes, bool includeAll = false)
		{
			bool result = true;
			includeSometimes = false;
			bool flag = ctrl != null;
			if (flag)
			{
				bool flag2 = AFDropDownButtons.MatchesName(ctrl, Resources.AS_MaximumQueryCount);
				if (flag2)
				{
					result = false;
				}
				else
				{
					bool flag3 = AFDropDownButtons.MatchesName(ctrl, Resources.AS_AllDescendants) || AFDropDownButtons.MatchesName(ctrl, Resources.AS_SearchFullHierarchy);
					if (flag3)
					{
						bool flag4 = string.Equals(ctrl.Action, AFHelper.GetLocalizedBoolString(true), StringComparison.OrdinalIgnoreCase);
						if (flag4)
						{
							includeSometimes = true;
							// Returns early so includeSometimes stays true. The later branches
							// would otherwise reset it.
							return false;
						}
					}
					bool flag5 = AFDropDownButtons.MatchesName(ctrl, Resources.AS_IncludeDescriptionInSearch);
					if (flag5)
					{
						result = false;
						includeSometimes = false;
					}
					else
					{
						AFComboBox afcomboBox = ctrl.AttachedControl as AFComboBox;
						bool flag6 = afcomboBox != null;
						if (flag6)
						{
							string rawData = base.GetRawData(afcomboBox);
							bool flag7 = string.Equals(Resources.LABEL_AllEntry, rawData, StringComparison.CurrentCultureIgnoreCase) || string.Equals(Resources.LABEL_Any, rawData, StringComparison.CurrentCultureIgnoreCase);
							if (flag7)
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
		/// Hides every criteria button and the add button while the simple input is collapsed. Each
		/// button's prior visibility is remembered for RestoreCriteriaButtonsState. Calling this
		/// twice without a restore would record false for every button.
		/// </summary>
		private void SaveCriteriaButtonsState()
		{
			bool flag = this.mAFDropDownButtons != null;
			if (flag)
			{
				bool flag2 = this.mCriteriaButtonsState == null;
				if (flag2)
				{
					this.mCriteriaButtonsState = new Dictionary<AFDropDownButtonCtrl, bool>();
				}
				foreach (AFDropDownButtonCtrl afdropDownButtonCtrl in this.mAFDropDownButtons)
				{
					bool flag3 = afdropDownButtonCtrl != null;
					if (flag3)
					{
						this.mCriteriaButtonsState[afdropDownButtonCtrl] = afdropDownButtonCtrl.Visible;
						afdropDownButtonCtrl.Visible = false;
					}
				}
			}
			this.btnAddSearchCriteria.Visible = false;
		}

		/// <summary>
		/// Puts back the visibility saved on collapse. The add button is always shown again, even
		/// if no state was saved.
		/// </summary>
		private void RestoreCriteriaButtonsState()
		{
			bool flag = this.mCriteriaButtonsState != null;
			if (flag)
			{
				foreach (KeyValuePair<AFDropDownButtonCtrl, bool> keyValuePair in this.mCriteriaButtonsState)
				{
					AFDropDownButtonCtrl key = keyValuePair.Key;
					bool flag3 = key != null;
					if (flag3)
					{
						key.Visible = keyValuePair.Value;
					}
				}
			}
			this.btnAddSearchCriteria.Visible = true;
		}

		private void afSimpleSearchInputCtrl_OpenCloseButtonClicked(object sender, EventArgs e)
		{
			bool opened = this.afSimpleSearchInputCtrl.Opened;
			// Opened already reflects the new state here, so opened means restore and closed means
			// save.
			if (opened)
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
		/// Adds the maximum-count item, an optional separator and the identity selector to the
		/// strip. Each item is added only if it is missing, so reopening a menu does not duplicate
		/// them. A null strip is ignored.
		/// </summary>
		private void AddBasicSearchItems(ContextMenuStrip strip, bool addSeparator)
		{
			bool flag = strip == null;
			if (!flag)
			{
				bool flag2 = !strip.Items.Contains(this.toolStripMenuItemMaximumCount);
				if (flag2)
				{
					strip.Items.Add(this.toolStripMenuItemMaximumCount);
				}
				bool flag3 = addSeparator && !strip.Items.Contains(this.toolStripSeparatorSearchIdentity);
				if (flag3)
				{
					strip.Items.Add(this.toolStripSeparatorSearchIdentity);
				}
				bool flag4 = this.AllowUserToSelectSearchIdentity && !strip.Items.Contains(this.toolStripMenuItemSearchIdentityType);
				if (flag4)
				{
					strip.Items.Add(this.toolStripMenuItemSearchIdentityType);
				}
			}
		}

		/// <summary>
		/// Shows the search-fields separator only if a sort or count item is visible and some
		/// visible item comes before the separator in the strip. This avoids a separator at the top
		/// of the menu.
		/// </summary>
		private void CheckIfSearchFieldsSeparatorNeeded(ContextMenuStrip strip)
		{
			bool flag = this.toolStripSeparatorSearchFields == null;
			if (!flag)
			{
				bool flag2;
				if (this.toolStripMenuItemAFSortField == null || !this.toolStripMenuItemAFSortField.Visible)
				{
					ToolStripMenuItem toolStripMenuItemAFSortOrder = this.toolStripMenuItemAFSortOrder;
					flag2 = (toolStripMenuItemAFSortOrder != null && toolStripMenuItemAFSortOrder.Visible) || (this.toolStripMenuItemMaximumCount != null && this.toolStripMenuItemMaximumCount.Visible);
				}
				else
				{
					flag2 = true;
				}
				this.toolStripSeparatorSearchFields.Visible = flag2;
				bool flag3 = flag2 && strip != null;
				if (flag3)
				{
					// Items are scanned up to the separator itself. Only items above it decide
					// whether it is needed.
					flag2 = false;
					foreach (ToolStripItem toolStripItem in strip.Items)
					{
						bool flag4 = toolStripItem != null;
						if (flag4)
						{
							bool flag5 = toolStripItem == this.toolStripSeparatorSearchFields;
							if (flag5)
							{
								break;
							}
							bool visible = toolStripItem.Visible;
							if (visible)
							{
								flag2 = true;
								break;
							}
						}
					}
					this.toolStripSeparatorSearchFields.Visible = flag2;
				}
			}
		}

		/// <summary>
		/// Shows the identity separator only when identity selection is allowed, the identity item
		/// is visible, and some visible item precedes the separator.
		/// </summary>
		private void CheckIfSearchIdentitySeparatorNeeded(ContextMenuStrip strip)
		{
			bool flag = this.toolStripSeparatorSearchIdentity == null;
			if (!flag)
			{
				this.toolStripSeparatorSearchIdentity.Visible = this.AllowUserToSelectSearchIdentity;
				bool flag2 = this.AllowUserToSelectSearchIdentity && strip != null;
				if (flag2)
				{
					bool flag3 = this.toolStripMenuItemSearchIdentityType != null && this.toolStripMenuItemSearchIdentityType.Visible;
					if (flag3)
					{
						bool flag4 = false;
						foreach (ToolStripItem toolStripItem in strip.Items)
						{
							bool flag5 = toolStripItem != null;
							if (flag5)
							{
								bool flag6 = toolStripItem == this.toolStripSeparatorSearchIdentity;
								if (flag6)
								{
									break;
								}
								bool visible = toolStripItem.Visible;
								if (visible)
								{
									flag4 = true;
									break;
								}
							}
						}
						this.toolStripSeparatorSearchIdentity.Visible = flag4;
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

		private void btnAddSearchCriteria_BeforeMenuShown(object sender, EventArgs e)
		{
			AFIdentity expandedModeAFIdentity = this.ExpandedModeAFIdentity;
			// Before PI System 2.10, attribute-value search needs an element template to be
			// selected first. The item is disabled and its text says so. On 2.10 or later, the
			// item keeps its plain text and its enabled state is left unchanged.
			if (expandedModeAFIdentity == AFIdentity.Element || expandedModeAFIdentity == AFIdentity.EventFrame)
			{
				bool flag9 = this.LastElementTemplateSelected != null;
				if (this.toolStripMenuItemValueSearch != null)
				{
					string text3 = Resources.AS_AttributeValueSearch;
					bool flag10 = !AFHelper.PISystemVersionIsMinimum(this.mPISystem, new Version(2, 10));
					if (flag10)
					{
						this.toolStripMenuItemValueSearch.Enabled = flag9;
						bool flag11 = !flag9;
						if (flag11)
						{
							text3 = string.Format(Resources.FMT_ElementTemplateRequired, Resources.AS_AttributeValueSearch);
						}
					}
					this.toolStripMenuItemValueSearch.Text = text3;
				}
			}
			else if (expandedModeAFIdentity == AFIdentity.PIPoint)
			{
				// For PI points, "include description" is disabled once a value-related criterion
				// is visible and its command appears in the search text. The loop stops as soon as
				// both conditions have been seen.
				List<AFDropDownButtonCtrl> visibleCriteriaControls = this.GetVisibleCriteriaControls();
				bool flag = false;
				bool flag2 = false;
				foreach (AFDropDownButtonCtrl afdropDownButtonCtrl in visibleCriteriaControls)
				{
					bool flag3 = flag && flag2;
					if (flag3)
					{
						break;
					}
					bool flag4 = afdropDownButtonCtrl.Name == Resources.AS_TimeStamp || afdropDownButtonCtrl.Name == Resources.AS_Value || afdropDownButtonCtrl.Name == Resources.AS_IsGood || afdropDownButtonCtrl.Name == Resources.AS_Annotated || afdropDownButtonCtrl.Name == Resources.AS_Substituted || afdropDownButtonCtrl.Name == Resources.AS_Questionable;
					if (flag4)
					{
						flag = true;
						int num;
						this.FindCommandInSearch(this.afSimpleSearchInputCtrl.Text, afdropDownButtonCtrl.Name, out num);
						// The last value-type button checked decides this. A later button without
						// a command can reset the flag to false.
						flag2 = (num > 0);
					}
				}
				this.toolStripMenuItemIncludeDescription.Enabled = !flag2;
				string text = Resources.AS_IncludeDescriptionInSearch;
				bool flag5 = !this.toolStripMenuItemIncludeDescription.Enabled;
				if (flag5)
				{
					text = string.Format(Resources.FMT_RemoveValueCriteria, Resources.AS_IncludeDescriptionInSearch);
				}
				this.toolStripMenuItemIncludeDescription.Text = text;
			}
		}

		/// <summary>
		/// Selects the strip for the current identity. The element menu also depends on
		/// SearchByAttribute. PI point menus never get the basic search items.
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
				bool searchByAttribute = this.SearchByAttribute;
				if (searchByAttribute)
				{
					contextMenuStrip = this.ElementsContextMenuStripByAttribute;
				}
				else
				{
					contextMenuStrip = this.ElementsContextMenuStrip;
				}
			}
			bool flag = contextMenuStrip != null && this.ExpandedModeAFIdentity != AFIdentity.PIPoint;
			if (flag)
			{
				this.AddBasicSearchItems(contextMenuStrip);
			}
		}

		private void contextMenuStrip_Opened(object sender, EventArgs e)
		{
			this.CheckIfSeparatorNeeded(sender as ContextMenuStrip);
		}

		/// <summary>
		/// Hides the button and re-shows its menu item, so the criterion can be added again. The
		/// add button is re-enabled in case it was disabled after all criteria were used.
		/// </summary>
		private void ClearDropDownButton(AFDropDownButtonCtrl dropDownButton)
		{
			bool flag = dropDownButton != null;
			if (flag)
			{
				bool flag2 = dropDownButton.AssociatedToolStripItem != null;
				if (flag2)
				{
					dropDownButton.AssociatedToolStripItem.Visible = true;
				}
				dropDownButton.Visible = false;
				bool flag3 = !this.btnAddSearchCriteria.Enabled;
				if (flag3)
				{
					this.btnAddSearchCriteria.Enabled = true;
				}
			}
		}

		private void toolStripMenuItemRemoveButton_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
			bool flag = sender != null;
			if (flag)
			{
				AFDropDownButtonCtrl afdropDownButtonCtrl = toolStripMenuItem.Tag as AFDropDownButtonCtrl;
				this.RemoveDropDownButton(afdropDownButtonCtrl);
			}
		}

		/// <summary>
		/// Removes a criterion button. Its command is taken out of the query, and a combo's current
		/// value is kept as the initial value for the next time it is added. Dependent buttons are
		/// then processed: their attached attribute-value control has its template cleared. Before
		/// PI System 2.10 those dependent buttons are removed as well, recursively.
		/// </summary>
		private void RemoveDropDownButton(AFDropDownButtonCtrl dropDownButton)
		{
			bool flag = dropDownButton != null;
			if (flag)
			{
				this.RemoveCommandAction(dropDownButton);
				AFComboBox afcomboBox = dropDownButton.AttachedControl as AFComboBox;
				bool flag2 = afcomboBox != null;
				if (flag2)
				{
					object comboActualValue = GetComboActualValue(afcomboBox);
					bool flag3 = comboActualValue != null;
					if (flag3)
					{
						this.AddInitialValue(dropDownButton.Name, comboActualValue);
					}
				}
				bool flag4 = dropDownButton.DependentCommands != null && dropDownButton.DependentCommands.Count > 0;
				if (flag4)
				{
					List<AFDropDownButtonCtrl> list = new List<AFDropDownButtonCtrl>();
					foreach (string text in dropDownButton.DependentCommands)
					{
						bool flag5 = !string.IsNullOrEmpty(text);
						if (flag5)
						{
							List<AFDropDownButtonCtrl> list2 = this.FindDropDownButtons(text);
							bool flag6 = list2 != null && list2.Count > 0;
							if (flag6)
							{
								list.AddRange(list2);
							}
						}
					}
					bool flag7 = list != null && list.Count > 0;
					if (flag7)
					{
						foreach (AFDropDownButtonCtrl afdropDownButtonCtrl in list)
						{
							// Template buttons are processed even when hidden, because an
							// attribute-value control can depend on a template selected elsewhere.
							bool flag8 = afdropDownButtonCtrl != null && (afdropDownButtonCtrl.AssociatedToolStripItem == this.toolStripMenuItemElementTemplate || afdropDownButtonCtrl.AssociatedToolStripItem == this.toolStripMenuItemEventFrameTemplate || afdropDownButtonCtrl.Visible);
							if (flag8)
							{
								AFSearchOperationCtrl afsearchOperationCtrl = afdropDownButtonCtrl.AttachedControl as AFSearchOperationCtrl;
								bool flag9 = afsearchOperationCtrl != null;
								if (flag9)
								{
									afsearchOperationCtrl.ElementTemplate = null;
									bool flag10 = !AFHelper.PISystemVersionIsMinimum(this.mPISystem, new Version(2, 10));
									if (flag10)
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
				bool flag11 = this.VisibleCriteria(dropDownButton.Name);
				if (flag11)
				{
					this.mVisibleCriteria.Remove(dropDownButton.Name);
				}
				bool flag12 = string.Equals(dropDownButton.Name, Resources.AS_IncludeDescriptionInSearch);
				if (flag12)
				{
					// Removing include-description re-enables value-related criteria and resets
					// the flag to false.
					this.SetValueRelatedCriterion(true);
					this.mIncludeDescriptionInSearch = new bool?(false);
				}
				bool flag13 = string.Equals(dropDownButton.Name, Resources.AS_PointType);
				if (flag13)
				{
					// The value control's context menu depends on the point type, so it is rebuilt
					// after the point type is removed.
					AFDropDownButtonCtrl afdropDownButtonCtrl2 = this.FindDropDownButton(Resources.AS_Value);
					bool flag14 = afdropDownButtonCtrl2 != null;
					if (flag14)
					{
						AFValueQueryControl afvalueQueryControl = afdropDownButtonCtrl2.AttachedControl as AFValueQueryControl;
						bool flag15 = afvalueQueryControl != null;
						if (flag15)
						{
							afvalueQueryControl.RebuildContextMenu(null);
						}
					}
				}
			}
			this.RelayOutControls = true;
		}

		/// <summary>
		/// Runs on each paint of the add button. The first paint is used as the point where pending
		/// post-processing and search-type updates can run.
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

		private void RemoveCriteriaPanelEvents()
		{
			Control control = this.mCriteriaPanel as Control;
			bool flag = control != null;
			if (flag)
			{
				control.SizeChanged -= this.control_SizeChanged;
			}
			AFExpanderControl afexpanderControl = this.mCriteriaPanel as AFExpanderControl;
			bool flag2 = afexpanderControl != null;
			if (flag2)
			{
				afexpanderControl.ExpansionChanged -= this.expanderControl_ExpansionChanged;
			}
		}

		/// <summary>
		/// Mirrors panel expansion into the simple input control. The initializing state is raised
		/// during this so the handlers it triggers do not react as if to user changes.
		/// </summary>
		private void expanderControl_ExpansionChanged(object sender, AFExpanderControl.ExpansionEventArgs e)
		{
			bool initializing = this.Initializing;
			if (!initializing)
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
			bool initializing = this.Initializing;
			if (!initializing)
			{
				this.RelayOutControls = true;
			}
		}

		private void AddCriteriaPanelEvents()
		{
			Control control = this.mCriteriaPanel as Control;
			bool flag = control != null;
			if (flag)
			{
				control.SizeChanged += new EventHandler(this.control_SizeChanged);
			}
			AFExpanderControl afexpanderControl = this.mCriteriaPanel as AFExpanderControl;
			bool flag2 = afexpanderControl != null;
			if (flag2)
			{
				afexpanderControl.ExpansionChanged += new EventHandler<AFExpanderControl.ExpansionEventArgs>(this.expanderControl_ExpansionChanged);
			}
		}

		private void ReparentDropDownButtons()
		{
			foreach (object obj in this.Controls)
			{
				AFDropDownButtonCtrl afdropDownButtonCtrl = obj as AFDropDownButtonCtrl;
				bool flag = afdropDownButtonCtrl != null;
				if (flag)
				{
					this.AddControl(afdropDownButtonCtrl);
					bool flag2 = afdropDownButtonCtrl.AttachedControl != null;
					if (flag2)
					{
						this.AddControl(afdropDownButtonCtrl.AttachedControl);
					}
					bool flag3 = afdropDownButtonCtrl.DeleteButton != null;
					if (flag3)
					{
						this.AddControl(afdropDownButtonCtrl.DeleteButton);
					}
				}
			}
		}

		/// <summary>
		/// Moving to another panel detaches events and the add button from the old host. The
		/// buttons are then re-added to the new host, the add button is re-added last and brought
		/// to the front, and the events are reattached. A minimum height of the button height plus
		/// 2 is set only when the panel actually changed and is not null.
		/// </summary>
		internal ICriteriaPanel CriteriaPanel
		{
			get
			{
				return this.mCriteriaPanel;
			}
			set
			{
				// Compared before assignment, because the minimum height must be set only on a
				// real change.
				bool flag = this.CriteriaPanel != value;
				this.RemoveCriteriaPanelEvents();
				this.RemoveControl(this.btnAddSearchCriteria);
				this.mCriteriaPanel = value;
				this.ReparentDropDownButtons();
				this.AddControl(this.btnAddSearchCriteria);
				this.AddCriteriaPanelEvents();
				Control a = (value != null) ? (value as Control) : this;
				this.AdjustSearchCriteriaPosition(a);
				this.btnAddSearchCriteria.BringToFront();
				bool flag2 = flag && this.CriteriaPanel != null;
				if (flag2)
				{
					this.CriteriaPanel.SetParentMinimumHeight(this.btnAddSearchCriteria.Height + 2);
				}
				this.RelayOutControls = true;
			}
		}

		private void AdjustSearchCriteriaPosition()
		{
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

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public Size PanelInitialMinimumSize
		{
			get
			{
				bool flag = this.CriteriaPanel != null;
				Size result;
				if (flag)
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
				bool flag = this.CriteriaPanel != null;
				if (flag)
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
				bool flag = this.CriteriaPanel != null;
				Point result;
				if (flag)
				{
					result = this.CriteriaPanel.PanelLocation;
				}
				else
				{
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
				bool flag = this.CriteriaPanel != null;
				Size result;
				if (flag)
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
				bool flag = this.CriteriaPanel != null;
				if (flag)
				{
					this.CriteriaPanel.PanelSize = value;
				}
				else
				{
					base.Size = value;
				}
			}
		}

		private void AddPanelControl(Control control)
		{
			bool flag = control == null;
			if (!flag)
			{
				bool flag2 = this.mPanelControls == null;
				if (flag2)
				{
					this.mPanelControls = new HashSet<Control>();
				}
				this.mPanelControls.Add(control);
			}
		}

		/// <summary>
		/// Panel controls get tab stops only while the expansion is not collapsed.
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

		private void SetTabStopPanelControls(bool tabStop)
		{
			bool flag = this.mPanelControls != null && this.mPanelControls.Count > 0;
			if (flag)
			{
				List<Control> list = new List<Control>(this.mPanelControls.ToArray<Control>());
				for (int i = 0; i < list.Count; i++)
				{
					AFDropDownButtonCtrl afdropDownButtonCtrl = list[i] as AFDropDownButtonCtrl;
					bool flag2 = afdropDownButtonCtrl != null;
					if (flag2)
					{
						// Drop-down buttons set their inner tab stops first. Their own TabStop is
						// changed only when NoTabStop is not set.
						afdropDownButtonCtrl.SetTabStop(tabStop);
						bool flag3 = !afdropDownButtonCtrl.NoTabStop;
						if (flag3)
						{
							afdropDownButtonCtrl.TabStop = tabStop;
						}
					}
					else
					{
						Control control = list[i];
						bool flag4 = control != null;
						if (flag4)
						{
							control.TabStop = tabStop;
						}
					}
				}
			}
		}

		/// <summary>
		/// Forwards to the external panel when one is set, and brings the control to the front.
		/// Otherwise the control is added here and tracked for tab-stop handling. Returns false for
		/// null or a duplicate.
		/// </summary>
		public bool AddControl(Control control)
		{
			bool flag = control == null;
			bool result;
			if (flag)
			{
				result = false;
			}
			else
			{
				bool flag2 = this.CriteriaPanel != null;
				if (flag2)
				{
					bool flag3 = this.CriteriaPanel.AddControl(control);
					control.BringToFront();
					result = flag3;
				}
				else
				{
					bool flag4 = this.Controls.Contains(control);
					if (flag4)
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

		public void RemoveControl(Control control)
		{
			bool flag = control == null;
			if (!flag)
			{
				bool flag2 = this.CriteriaPanel != null;
				if (flag2)
				{
					this.CriteriaPanel.RemoveControl(control);
				}
				else
				{
					bool flag3 = this.Controls.Contains(control);
					if (flag3)
					{
						this.Controls.Remove(control);
					}
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public bool PanelOpened
		{
			get
			{
				bool flag = this.CriteriaPanel != null;
				bool result;
				if (flag)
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
				bool flag = this.CriteriaPanel != null;
				if (flag)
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
		/// Intentionally empty when this control acts as its own panel.
		/// </summary>
		public void SetParentMinimumHeight(int height)
		{
		}

		private void HandleCopy()
		{
			RichTextBox richTextBox = this.afSimpleSearchInputCtrl.RichTextBox;
			bool flag = richTextBox == null;
			if (!flag)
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
		/// Only plain text is pasted, so rich formatting from the clipboard never enters the search
		/// box.
		/// </summary>
		private void HandlePaste()
		{
			RichTextBox richTextBox = this.afSimpleSearchInputCtrl.RichTextBox;
			bool flag = richTextBox == null;
			if (!flag)
			{
				try
				{
					DataFormats.Format format = DataFormats.GetFormat(DataFormats.Text);
					bool flag2 = richTextBox.CanPaste(format);
					if (flag2)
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

		private void contextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			// Menu items are dispatched by MergeIndex: 46 and 47 are copy and paste on the text
			// box, and the search copy and paste indexes come from fields.
			int mergeIndex = e.ClickedItem.MergeIndex;
			if (mergeIndex != 46)
			{
				if (mergeIndex != 47)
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

		internal void StopTimer()
		{
			this.afSimpleSearchInputCtrl.StopTimer();
		}
	}
}
