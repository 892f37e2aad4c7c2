/*
 * Static helpers for an advanced search control. They decide, by property name, which criteria
 * properties read by reflection are skipped, renamed, shown only when not at their default, or
 * shown only in one time mode. The file also reads a few flag values from criteria objects and
 * wires context-menu items to their click handlers. The lookup tables (plural names, non-default
 * properties, ignored names, transfer-ignored names) are static and shared by every instance. Each
 * one is created on the first call that needs it, so no setup call is required. The file also
 * looks up command text in resources and flattens OrderedDictionary parameter lists into one
 * space-separated string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Data;
using System.Text;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI
{
	public partial class AFAdvancedSearchCtrl : AFBaseUserControl, ICriteriaPanel
	{
		/// <summary>
		/// Creates the shared static command list only when none exists yet. A second call keeps
		/// the list and whatever it already holds, because of the early return. A list set through
		/// SupportedCommands is likewise left alone.
		/// </summary>
		private static void BuildSupportedCommands()
		{
			if (mSupportedCommands != null)
			{
				return;
			}

			mSupportedCommands = new List<string>();
		}

		/// <summary>
		/// For each menu entry, GetToolStripMenuItem is asked for an item by its lookup name and
		/// its resource caption. The result goes into a field. The Click handler is attached only
		/// when an item came back, so a null result leaves both the field and the handler unset
		/// without stopping the remaining entries.
		/// </summary>
		protected void AddToolStripMenuItems()
		{
			toolStripMenuItemAFSearchField = GetToolStripMenuItem("toolStripMenuItemAFSearchField", Properties.Resources.AS_SearchField);
			if (toolStripMenuItemAFSearchField != null)
			{
				toolStripMenuItemAFSearchField.Click += toolStripMenuItemAFSearchField_Click;
			}

			toolStripMenuItemAFSortField = GetToolStripMenuItem("toolStripMenuItemAFSortField", Properties.Resources.AS_SortField);
			if (toolStripMenuItemAFSortField != null)
			{
				toolStripMenuItemAFSortField.Click += toolStripMenuItemAFSortField_Click;
			}

			toolStripMenuItemAFSortOrder = GetToolStripMenuItem("toolStripMenuItemAFSortOrder", Properties.Resources.AS_SortOrder);
			if (toolStripMenuItemAFSortOrder != null)
			{
				toolStripMenuItemAFSortOrder.Click += toolStripMenuItemAFSortOrder_Click;
			}

			toolStripMenuItemMaximumCount = GetToolStripMenuItem("toolStripMenuItemMaximumCount", Properties.Resources.AS_MaximumQueryCount);
			if (toolStripMenuItemMaximumCount != null)
			{
				toolStripMenuItemMaximumCount.Click += toolStripMenuItemMaximumCount_Click;
			}

			toolStripMenuItemRemoveButton = GetToolStripMenuItem("toolStripMenuItemRemoveButton", Properties.Resources.AS_Remove);
			if (toolStripMenuItemRemoveButton != null)
			{
				// Only the Remove, SearchIdentity and SearchMode items get a tooltip from
				// resources. The other items keep whatever tooltip they already had.
				toolStripMenuItemRemoveButton.ToolTipText = Properties.Resources.TT_AS_Remove;
				toolStripMenuItemRemoveButton.Click += toolStripMenuItemRemoveButton_Click;
			}

			toolStripMenuItemSearchIdentityType = GetToolStripMenuItem("toolStripMenuItemSearchIdentityType", Properties.Resources.AS_SearchIdentity);
			if (toolStripMenuItemSearchIdentityType != null)
			{
				toolStripMenuItemSearchIdentityType.ToolTipText = Properties.Resources.TT_AS_SearchIdentity;
				toolStripMenuItemSearchIdentityType.Click += toolStripMenuItemSearchIdentityButton_Click;
			}

			toolStripMenuItemAFSearchMode = GetToolStripMenuItem("toolStripMenuItemAFSearchMode", Properties.Resources.AS_SearchMode);
			if (toolStripMenuItemAFSearchMode != null)
			{
				toolStripMenuItemAFSearchMode.ToolTipText = Properties.Resources.TT_AS_SearchMode;
				toolStripMenuItemAFSearchMode.Click += toolStripMenuItemAFSearchMode_Click;
			}

			toolStripMenuItemStartTime = GetToolStripMenuItem("toolStripMenuItemStartTime", Properties.Resources.AS_StartTime);
			if (toolStripMenuItemStartTime != null)
			{
				toolStripMenuItemStartTime.Click += toolStripMenuItemStartTime_Click;
			}

			toolStripMenuItemEndTime = GetToolStripMenuItem("toolStripMenuItemEndTime", Properties.Resources.AS_EndTime);
			if (toolStripMenuItemEndTime != null)
			{
				toolStripMenuItemEndTime.Click += toolStripMenuItemEndTime_Click;
			}

			// The lookup name here ("toolStripMenuItemCategory") differs from the field name.
			// GetToolStripMenuItem is given the string, so that string is what must match.
			toolStripMenuItemElementCategory = GetToolStripMenuItem("toolStripMenuItemCategory", Properties.Resources.AS_ElementCategory);
			if (toolStripMenuItemElementCategory != null)
			{
				toolStripMenuItemElementCategory.Click += toolStripMenuItemElementCategory_Click;
			}

			toolStripMenuItemElementTemplate = GetToolStripMenuItem("toolStripMenuItemElementTemplate", Properties.Resources.AS_ElementTemplate);
			if (toolStripMenuItemElementTemplate != null)
			{
				toolStripMenuItemElementTemplate.Click += toolStripMenuItemElementTemplate_Click;
			}

			toolStripMenuItemEventFrameTemplate = GetToolStripMenuItem("toolStripMenuItemEventFrameTemplate", Properties.Resources.AS_EventFrameTemplate);
			if (toolStripMenuItemEventFrameTemplate != null)
			{
				toolStripMenuItemEventFrameTemplate.Click += toolStripMenuItemEventFrameTemplate_Click;
			}

			toolStripMenuItemSearchFullHierachy = GetToolStripMenuItem("toolStripMenuItemSearchFullHierachy", Properties.Resources.AS_SearchFullHierarchy);
			if (toolStripMenuItemSearchFullHierachy != null)
			{
				toolStripMenuItemSearchFullHierachy.Click += toolStripMenuItemSearchFullHierachy_Click;
			}

			// The AllDescendants field is looked up under the name
			// "toolStripMenuItemIncludeChildren", not under its own field name.
			toolStripMenuItemAllDescendants = GetToolStripMenuItem("toolStripMenuItemIncludeChildren", Properties.Resources.AS_AllDescendants);
			if (toolStripMenuItemAllDescendants != null)
			{
				toolStripMenuItemAllDescendants.Click += toolStripMenuItemAllDescendants_Click;
			}

			toolStripMenuItemAnalysisNameFilter = GetToolStripMenuItem("toolStripMenuItemAnalysisNameFilter", Properties.Resources.AS_AnalysisNameFilter);
			if (toolStripMenuItemAnalysisNameFilter != null)
			{
				toolStripMenuItemAnalysisNameFilter.Click += toolStripMenuItemAnalysisNameFilter_Click;
			}

			toolStripMenuItemReferencedElementNameFilter = GetToolStripMenuItem("toolStripMenuItemReferencedElementNameFilter", Properties.Resources.AS_ReferencedElementNameFilter);
			if (toolStripMenuItemReferencedElementNameFilter != null)
			{
				toolStripMenuItemReferencedElementNameFilter.Click += toolStripMenuItemReferencedElementNameFilter_Click;
			}

			toolStripMenuItemElementType = GetToolStripMenuItem("toolStripMenuItemElementType", Properties.Resources.AS_ElementType);
			if (toolStripMenuItemElementType != null)
			{
				toolStripMenuItemElementType.Click += toolStripMenuItemElementType_Click;
			}

			toolStripMenuItemElementSearchRoot = GetToolStripMenuItem("toolStripMenuItemElementSearchRoot", Properties.Resources.AS_ElementSearchRoot);
			if (toolStripMenuItemElementSearchRoot != null)
			{
				toolStripMenuItemElementSearchRoot.Click += toolStripMenuItemElementSearchRoot_Click;
			}

			toolStripMenuItemValueSearch = GetToolStripMenuItem("toolStripMenuItemValueSearch", Properties.Resources.AS_AttributeValueSearch);
			if (toolStripMenuItemValueSearch != null)
			{
				toolStripMenuItemValueSearch.Click += toolStripMenuItemValueSearch_Click;
			}

			// This item and toolStripMenuItemDescriptor use the same AS_Descriptor caption. Only
			// their lookup names and click handlers tell them apart.
			toolStripMenuItemDescriptionSearch = GetToolStripMenuItem("toolStripMenuItemDescriptionSearch", Properties.Resources.AS_Descriptor);
			if (toolStripMenuItemDescriptionSearch != null)
			{
				toolStripMenuItemDescriptionSearch.Click += toolStripMenuItemDescriptionSearch_Click;
			}

			toolStripMenuItemPIPointSearch = GetToolStripMenuItem("toolStripMenuItemPIPointSearch", Properties.Resources.AS_PIPointSearch);
			if (toolStripMenuItemPIPointSearch != null)
			{
				toolStripMenuItemPIPointSearch.Click += toolStripMenuItemPIPointSearch_Click;
			}

			toolStripMenuItemEventFrameSearchRoot = GetToolStripMenuItem("toolStripMenuItemEventFrameSearchRoot", Properties.Resources.AS_EventFrameSearchRoot);
			if (toolStripMenuItemEventFrameSearchRoot != null)
			{
				toolStripMenuItemEventFrameSearchRoot.Click += toolStripMenuItemEventFrameSearchRoot_Click;
			}

			toolStripMenuItemCanbeAcknowledged = GetToolStripMenuItem("toolStripMenuItemCanbeAcknowledged", Properties.Resources.AS_CanBeAcknowledged);
			if (toolStripMenuItemCanbeAcknowledged != null)
			{
				toolStripMenuItemCanbeAcknowledged.Click += toolStripMenuItemCanbeAcknowledged_Click;
			}

			toolStripMenuItemIsAcknowledged = GetToolStripMenuItem("toolStripMenuItemIsAcknowledged", Properties.Resources.AS_IsAcknowledged);
			if (toolStripMenuItemIsAcknowledged != null)
			{
				toolStripMenuItemIsAcknowledged.Click += toolStripMenuItemIsAcknowledged_Click;
			}

			toolStripMenuItemIsAnnotated = GetToolStripMenuItem("toolStripMenuItemIsAnnotated", Properties.Resources.AS_IsAnnotated);
			if (toolStripMenuItemIsAnnotated != null)
			{
				toolStripMenuItemIsAnnotated.Click += toolStripMenuItemIsAnnotated_Click;
			}

			toolStripMenuItemSeverity = GetToolStripMenuItem("toolStripMenuItemSeverity", Properties.Resources.AS_Severity);
			if (toolStripMenuItemSeverity != null)
			{
				toolStripMenuItemSeverity.Click += toolStripMenuItemSeverity_Click;
			}

			toolStripMenuItemDurationQuery = GetToolStripMenuItem("toolStripMenuItemDurationQuery", Properties.Resources.AS_DurationQuery);
			if (toolStripMenuItemDurationQuery != null)
			{
				toolStripMenuItemDurationQuery.Click += toolStripMenuItemDurationQuery_Click;
			}

			toolStripMenuItemTagMask = GetToolStripMenuItem("toolStripMenuItemTagMask", Properties.Resources.AS_TagMask);
			if (toolStripMenuItemTagMask != null)
			{
				toolStripMenuItemTagMask.Click += toolStripMenuItemTagMask_Click;
			}

			toolStripMenuItemCreationDate = GetToolStripMenuItem("toolStripMenuItemCreationDate", Properties.Resources.AS_CreationDate);
			if (toolStripMenuItemCreationDate != null)
			{
				toolStripMenuItemCreationDate.Click += toolStripMenuItemCreationDate_Click;
			}

			toolStripMenuItemModifyDate = GetToolStripMenuItem("toolStripMenuItemModifyDate", Properties.Resources.AS_ModifyDate);
			if (toolStripMenuItemModifyDate != null)
			{
				toolStripMenuItemModifyDate.Click += toolStripMenuItemModifyDate_Click;
			}

			toolStripMenuItemPointType = GetToolStripMenuItem("toolStripMenuItemPointType", Properties.Resources.AS_PointType);
			if (toolStripMenuItemPointType != null)
			{
				toolStripMenuItemPointType.Click += toolStripMenuItemPointType_Click;
			}

			toolStripMenuItemPointClass = GetToolStripMenuItem("toolStripMenuItemPointClass", Properties.Resources.AS_PointClass);
			if (toolStripMenuItemPointClass != null)
			{
				toolStripMenuItemPointClass.Click += toolStripMenuItemPointClass_Click;
			}

			toolStripMenuItemPointSource = GetToolStripMenuItem("toolStripMenuItemPointSource", Properties.Resources.AS_PointSource);
			if (toolStripMenuItemPointSource != null)
			{
				toolStripMenuItemPointSource.Click += toolStripMenuItemPointSource_Click;
			}

			toolStripMenuItemEngineeringUnits = GetToolStripMenuItem("toolStripMenuItemEngineeringUnits", Properties.Resources.AS_EngineeringUnits);
			if (toolStripMenuItemEngineeringUnits != null)
			{
				toolStripMenuItemEngineeringUnits.Click += toolStripMenuItemEngineeringUnits_Click;
			}

			toolStripMenuItemDescriptor = GetToolStripMenuItem("toolStripMenuItemDescriptor", Properties.Resources.AS_Descriptor);
			if (toolStripMenuItemDescriptor != null)
			{
				toolStripMenuItemDescriptor.Click += toolStripMenuItemDescriptor_Click;
			}

			toolStripMenuItemValue = GetToolStripMenuItem("toolStripMenuItemValue", Properties.Resources.AS_Value);
			if (toolStripMenuItemValue != null)
			{
				toolStripMenuItemValue.Click += toolStripMenuItemValue_Click;
			}

			toolStripMenuItemTimeStamp = GetToolStripMenuItem("toolStripMenuItemTimeStamp", Properties.Resources.AS_TimeStamp);
			if (toolStripMenuItemTimeStamp != null)
			{
				toolStripMenuItemTimeStamp.Click += toolStripMenuItemTimeStamp_Click;
			}

			toolStripMenuItemIsGood = GetToolStripMenuItem("toolStripMenuItemIsGood", Properties.Resources.AS_IsGood);
			if (toolStripMenuItemIsGood != null)
			{
				toolStripMenuItemIsGood.Click += toolStripMenuItemIsGood_Click;
			}

			toolStripMenuItemIncludeDescription = GetToolStripMenuItem("toolStripMenuItemIncludeDescription", Properties.Resources.AS_IncludeDescriptionInSearch);
			if (toolStripMenuItemIncludeDescription != null)
			{
				toolStripMenuItemIncludeDescription.Click += toolStripMenuItemIncludeDescription_Click;
			}

			toolStripMenuItemAnnotated = GetToolStripMenuItem("toolStripMenuItemAnnotated", Properties.Resources.AS_Annotated);
			if (toolStripMenuItemAnnotated != null)
			{
				toolStripMenuItemAnnotated.Click += toolStripMenuItemAnnotated_Click;
			}

			toolStripMenuItemSubstituted = GetToolStripMenuItem("toolStripMenuItemSubstituted", Properties.Resources.AS_Substituted);
			if (toolStripMenuItemSubstituted != null)
			{
				toolStripMenuItemSubstituted.Click += toolStripMenuItemSubstituted_Click;
			}

			toolStripMenuItemQuestionable = GetToolStripMenuItem("toolStripMenuItemQuestionable", Properties.Resources.AS_Questionable);
			if (toolStripMenuItemQuestionable != null)
			{
				toolStripMenuItemQuestionable.Click += toolStripMenuItemQuestionable_Click;
			}
		}

		/// <summary>
		/// The backing field is static, so assigning this property replaces the command list for
		/// every instance of the control. Assigning null lets the next BuildSupportedCommands call
		/// create a fresh empty list.
		/// </summary>
		protected List<string> SupportedCommands
		{
			get
			{
				return mSupportedCommands;
			}

			set
			{
				mSupportedCommands = value;
			}
		}

		/// <summary>
		/// Maps two known plural resource ids to their singular form, for example
		/// "AS_SN_DurationQueries" becomes "AS_SN_DurationQuery". Any other id, and null or empty
		/// input, is returned unchanged. Matching uses the default Dictionary comparer, so it is
		/// case-sensitive.
		/// </summary>
		private static string PluralToSingular(string plural)
		{
			if (string.IsNullOrEmpty(plural))
			{
				return plural;
			}
			if (mPluralToSingular == null)
			{
				mPluralToSingular = new Dictionary<string, string>();
				mPluralToSingular.Add("AS_SN_DurationQueries", "AS_SN_DurationQuery");
				mPluralToSingular.Add("AS_SN_AttributeValueQueries", "AS_SN_AttributeValueQuery");
			}
			if ((mPluralToSingular != null) && mPluralToSingular.ContainsKey(plural))
			{
				plural = mPluralToSingular[plural];
			}

			return plural;
		}

		/// <summary>
		/// Null is invalid. Attribute value queries and duration queries are checked by the static
		/// validators of their own controls, and the display text that ValidValue fills in is
		/// discarded. An object of any other type counts as valid.
		/// </summary>
		private static bool ValidArrayObject(object inObj)
		{
			if (inObj == null)
			{
				return false;
			}
			string displayValue = null;

			if (inObj is AFAttributeValueQuery)
			{
				return AFSearchOperationCtrl.ValidValue((AFAttributeValueQuery)inObj, ref displayValue);
			}
			if (inObj is AFDurationQuery)
			{
				return AFEventFrameCriteria.ValidQuery((AFDurationQuery)inObj);
			}

			return true;
		}

		/// <summary>
		/// Returns true, and outputs the default, for three properties: SortField (Name), SortOrder
		/// (Ascending) and SearchMode (EndInclusive). A null or empty name also returns true, with
		/// a null default. An unknown name returns false. The lookup is case-sensitive.
		/// </summary>
		private static bool PropertyToShowOnlyNonDefaults(string name, out object defaultValue)
		{
			defaultValue = null;
			if (string.IsNullOrEmpty(name))
			{
				return true;
			}
			if (mPropertiesToShowOnlyNonDefaults == null)
			{
				mPropertiesToShowOnlyNonDefaults = new Dictionary<string, object>();
				mPropertiesToShowOnlyNonDefaults.Add("SortField", AFSortField.Name);
				mPropertiesToShowOnlyNonDefaults.Add("SortOrder", AFSortOrder.Ascending);
				mPropertiesToShowOnlyNonDefaults.Add("SearchMode", AFSearchMode.EndInclusive);
			}
			bool foundKey = false;
			if (mPropertiesToShowOnlyNonDefaults.ContainsKey(name))
			{
				foundKey = true;
				defaultValue = mPropertiesToShowOnlyNonDefaults[name];
			}
			return foundKey;
		}

		/// <summary>
		/// True only when the name equals StartTime, EndTime or kAFStartTimeString, ignoring case,
		/// and the value parses as an AFTime at or beyond one of the AFTime limits. A value that
		/// does not parse gives false.
		/// </summary>
		private static bool IsDefaultTime(string name, string value)
		{
			if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(value))
			{
				return false;
			}
			if (string.Equals(name, "StartTime", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "EndTime", StringComparison.OrdinalIgnoreCase) || string.Equals(name, kAFStartTimeString, StringComparison.OrdinalIgnoreCase))
			{
				AFTime aftimeVal;

				if (AFTime.TryParse(value, out aftimeVal))
				{
					// Both bounds are inclusive. A value that parses to exactly AFTime.MaxValue or
					// AFTime.MinValue counts as a default time.
					return (aftimeVal >= AFTime.MaxValue) || (aftimeVal <= AFTime.MinValue);
				}
			}
			return false;
		}

		/// <summary>
		/// Membership test against a shared set that ignores case under the current culture, so
		/// "database" matches "Database". A null or empty name returns true, which means a nameless
		/// property is treated as ignored as well.
		/// </summary>
		private static bool PropertyToIgnore(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return true;
			}
			if (mPropertiesToIgnore == null)
			{
				mPropertiesToIgnore = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
				mPropertiesToIgnore.Add("UseEventFrameSearchType");
				mPropertiesToIgnore.Add("AFUITextSearchOption");
				mPropertiesToIgnore.Add("ApplyTextOptionToNameFilter");
				mPropertiesToIgnore.Add("EventFrameSearchMode");
				mPropertiesToIgnore.Add("SearchUsingMaxCount");
				mPropertiesToIgnore.Add("SearchUsingTimeRange");
				mPropertiesToIgnore.Add("SearchByAttributes");
				mPropertiesToIgnore.Add("AFStartTime");
				mPropertiesToIgnore.Add("QuickSearchUsed");
				mPropertiesToIgnore.Add("TextSearchField");
				mPropertiesToIgnore.Add("TextSearchOption");
				mPropertiesToIgnore.Add("Database");
				mPropertiesToIgnore.Add("AFDatabase");
				mPropertiesToIgnore.Add("StartingIndex");
				mPropertiesToIgnore.Add("TotalCount");
				mPropertiesToIgnore.Add("Forward");
				mPropertiesToIgnore.Add("SortOrder");
				mPropertiesToIgnore.Add("SortField");
				mPropertiesToIgnore.Add("TemplateName");
				mPropertiesToIgnore.Add(kMinimumDurationQueryString);
				mPropertiesToIgnore.Add(kMaximumDurationQueryString);
			}

			return mPropertiesToIgnore != null && mPropertiesToIgnore.Contains(name);
		}

		/// <summary>
		/// Uses a set separate from PropertyToIgnore that holds only "InProgress", with the same
		/// case-insensitive current-culture comparison. A null or empty name returns true.
		/// </summary>
		private static bool TransferPropertyToIgnore(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return true;
			}
			if (mTransferPropertiesToIgnore == null)
			{
				mTransferPropertiesToIgnore = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
				mTransferPropertiesToIgnore.Add("InProgress");
			}

			return mTransferPropertiesToIgnore != null && mTransferPropertiesToIgnore.Contains(name);
		}

		/// <summary>
		/// Returns true when the property name equals the minimum duration constant, ignoring case,
		/// and reads its value by reflection. The output is null when the value is not a string and
		/// empty when the method returns false. No exception thrown by GetValue is caught here, so
		/// criteria must be an instance the property can be read from.
		/// </summary>
		private static bool IsMinimumDurationQueryString(PropertyInfo propertyInfo, object criteria, out string value)
		{
			value = string.Empty;
			if (propertyInfo == null || criteria == null)
			{
				return false;
			}

			if (string.Equals(propertyInfo.Name, kMinimumDurationQueryString, StringComparison.OrdinalIgnoreCase))
			{
				value = propertyInfo.GetValue(criteria, null) as string;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Mirror of IsMinimumDurationQueryString for the maximum duration constant: it matches the
		/// name the same way, reads the value the same way, and has the same output on false.
		/// </summary>
		private static bool IsMaximumDurationQueryString(PropertyInfo propertyInfo, object criteria, out string value)
		{
			value = string.Empty;
			if (propertyInfo == null || criteria == null)
			{
				return false;
			}

			if (string.Equals(propertyInfo.Name, kMaximumDurationQueryString, StringComparison.OrdinalIgnoreCase))
			{
				value = propertyInfo.GetValue(criteria, null) as string;
				return true;
			}

			return false;
		}

		/// <summary>
		/// This is a prefix test, not an equality test, so any name that begins with
		/// kAFStartTimeString matches. StartsWith is called directly, so name must not be null.
		/// </summary>
		private static bool IsAFStartTimeString(string name)
		{
			if (name.StartsWith(kAFStartTimeString, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Prefix match against three time prefixes, ignoring case. "EndTime" matches, and so does
		/// any longer name that starts with it. Name must not be null.
		/// </summary>
		private static bool IsTimeValue(string name)
		{
			if (name.StartsWith(kAFStartTimeString, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			if (name.StartsWith("StartTime", StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			if (name.StartsWith("EndTime", StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The AFStartTime field and the StartTime/EndTime pair are shown in opposite modes. With
		/// searchUsingTimeRange true, AFStartTime-prefixed names are hidden and StartTime/EndTime
		/// are shown, and false reverses this. For example, "EndTime" with false returns false.
		/// Names that match none of the prefixes always return true.
		/// </summary>
		private static bool DisplayTimeValue(string name, bool searchUsingTimeRange)
		{
			if (name.StartsWith(kAFStartTimeString, StringComparison.OrdinalIgnoreCase))
			{
				if (searchUsingTimeRange)
				{
					return false;
				}
			}
			else if (name.StartsWith("StartTime", StringComparison.OrdinalIgnoreCase))
			{
				if (!searchUsingTimeRange)
				{
					return false;
				}
			}
			else if (name.StartsWith("EndTime", StringComparison.OrdinalIgnoreCase))
			{
				if (!searchUsingTimeRange)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Only names beginning with kAFStartTimeString may be shown while read-only. A null or
		/// empty name is never allowed.
		/// </summary>
		private static bool ReadOnlyAllowed(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return false;
			}
			if (name.StartsWith(kAFStartTimeString, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Renames a property for display. An AFStartTime-prefixed name becomes "Time", and a
		/// full-hierarchy-prefixed name becomes the AllDescendants keyword through the enum's
		/// ToString. The AFStartTime check runs first and wins if both match.
		/// </summary>
		private static string SubstituteName(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return name;
			}
			if (name.StartsWith(kAFStartTimeString, StringComparison.OrdinalIgnoreCase))
			{
				return "Time";
			}
			if (name.StartsWith(kSearchFullHierarchy, StringComparison.OrdinalIgnoreCase))
			{
				return SupportedKeyword.AllDescendants.ToString();
			}

			return name;
		}

		/// <summary>
		/// Returns the bool value of a property whose name starts with "Forward". Any exception is
		/// swallowed and gives false, whether it comes from reflection (for example null criteria)
		/// or from the unboxing cast on a non-bool value. False therefore also means "not this
		/// property".
		/// </summary>
		private static bool IsForward(PropertyInfo item, object criteria)
		{
			if (item == null)
			{
				return false;
			}

			string itemName = item.Name;
			if (string.IsNullOrEmpty(itemName))
			{
				return false;
			}

			try
			{
				if (itemName.StartsWith("Forward", StringComparison.OrdinalIgnoreCase))
				{
					// The unboxing cast throws when the value is not a boxed bool, and the catch
					// below turns that into false.
					return (bool)item.GetValue(criteria, null);
				}
			}
			// Can occur.  Need to ignore.
			catch (Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// The ref argument is reset to ActiveBetween before anything is checked, so the caller's
		/// incoming value is lost. On false, or when the cast throws, it stays ActiveBetween. True
		/// means the name starts with "SearchType" and its value could be read and cast.
		/// </summary>
		private static bool IsEventFrameSearchType(PropertyInfo item, object criteria, ref AFBaseEventFrameCriteria.EventFrameSearchType searchType)
		{
			searchType = AFBaseEventFrameCriteria.EventFrameSearchType.ActiveBetween;

			if (item == null)
			{
				return false;
			}

			string itemName = item.Name;
			if (string.IsNullOrEmpty(itemName))
			{
				return false;
			}

			try
			{
				if (itemName.StartsWith("SearchType", StringComparison.OrdinalIgnoreCase))
				{
					searchType = (AFBaseEventFrameCriteria.EventFrameSearchType)item.GetValue(criteria, null);
					return true;
				}
			}
			// Can occur.  Need to ignore.
			catch (Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// Same pattern as IsEventFrameSearchType. The output is reset to None first, and true is
		/// returned only for a name starting with "EventFrameSearchMode" whose value reads and
		/// casts without an exception.
		/// </summary>
		private static bool IsEventFrameSearchMode(PropertyInfo item, object criteria, ref AFEventFrameSearchMode eventFrameSearchMode)
		{
			eventFrameSearchMode = AFEventFrameSearchMode.None;

			if (item == null)
			{
				return false;
			}

			string itemName = item.Name;
			if (string.IsNullOrEmpty(itemName))
			{
				return false;
			}

			try
			{
				if (itemName.StartsWith("EventFrameSearchMode", StringComparison.OrdinalIgnoreCase))
				{
					eventFrameSearchMode = (AFEventFrameSearchMode)item.GetValue(criteria, null);
					return true;
				}
			}
			// Can occur.  Need to ignore.
			catch (Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// Returns the property's own value, so false covers three cases that the caller cannot
		/// tell apart: a different property, a property that is false, and a failed read.
		/// </summary>
		private static bool IsSearchUsingTimeRange(PropertyInfo item, object criteria)
		{
			if (item == null)
			{
				return false;
			}

			string itemName = item.Name;
			if (string.IsNullOrEmpty(itemName))
			{
				return false;
			}

			try
			{
				if (itemName.StartsWith("SearchUsingTimeRange", StringComparison.OrdinalIgnoreCase))
				{
					return (bool)item.GetValue(criteria, null);
				}
			}
			// Can occur.  Need to ignore.
			catch (Exception)
			{
			}

			return false;
		}

		/// <summary>
		/// Prefix test, ignoring case, so "SearchByAttributes" and any other name starting with
		/// "SearchBy" match. Null or empty gives false.
		/// </summary>
		private static bool IsSearchByProperty(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return false;
			}

			return name.StartsWith("SearchBy", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Unlike the prefix helpers, this needs an exact, case-insensitive name match. The return
		/// value says whether the property was recognized and read. The ref output carries its bool
		/// value and is reset to false first, so it stays false on every failure path.
		/// </summary>
		private static bool IsSearchByAttributes(PropertyInfo item, object criteria, ref bool searchByAttributesSet)
		{
			searchByAttributesSet = false;
			if (item == null || criteria == null)
			{
				return false;
			}

			if (string.Equals("SearchByAttributes", item.Name, StringComparison.OrdinalIgnoreCase))
			{
				try
				{
					bool searchByAttributes = (bool)item.GetValue(criteria, null);
					searchByAttributesSet = searchByAttributes;
					return true;
				}
				// Handle conversion errors.
				catch (Exception)
				{
				}
			}

			return false;
		}

		/// <summary>
		/// Builds the resource id from a prefix plus the enum member name. Short names use
		/// kCommandStart and long names use "AS_"; for example, a member named Severity would look
		/// up "AS_Severity" for its long name. Translatable resources are searched first and
		/// NonTranslatable second. If neither has non-empty text, the result is string.Empty rather
		/// than null.
		/// </summary>
		private static string GetResourceString(SearchCommand command, bool getShortName)
		{
			string commandStr = command.ToString();
			if (!string.IsNullOrEmpty(commandStr))
			{
				string resourceId = string.Format("{0}{1}", (getShortName ? kCommandStart : "AS_"), commandStr);
				string resourceValue = Properties.Resources.ResourceManager.GetString(resourceId);

				//Not all resources are translatable.  If not found, look in Non-translatable
				if (String.IsNullOrEmpty(resourceValue))
				{
					resourceValue = Properties.NonTranslatable.ResourceManager.GetString(resourceId);
				}
				if (!string.IsNullOrEmpty(resourceValue))
				{
					return resourceValue;
				}
			}

			return string.Empty;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public static string CommandSeparator
		{
			// A single space. SortParameters below joins values with the same literal.
			get { return " "; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Bindable(false)]
		[Browsable(false)]
		public static char CommandSeparatorCharacter
		{
			// Character form of CommandSeparator, suitable for splitting strings that were joined
			// with it.
			get { return ' '; }
		}

		/// <summary>
		/// Does not sort. It walks the entries in insertion order and appends each value of every
		/// List&lt;string&gt;, keeping only the first occurrence of a value. Entries with a
		/// non-string or empty key, or whose value is not a List&lt;string&gt;, are skipped. For
		/// example, {a:["x","y"], b:["y","z"]} gives "x y z". Null or empty input gives
		/// string.Empty.
		/// </summary>
		private static string SortParameters(OrderedDictionary parameters)
		{
			if (parameters == null || parameters.Count <= 0)
			{
				return string.Empty;
			}

			StringBuilder sb = new StringBuilder();
			List<string> encounteredParams = new List<string>();
			foreach (DictionaryEntry entry in parameters)
			{
				if (!string.IsNullOrEmpty(entry.Key as string))
				{
					List<string> vals = entry.Value as List<string>;
					if (vals != null && vals.Count > 0)
					{
						foreach (string aVal in vals)
						{
							// Duplicates are found by List.Contains, which compares
							// case-sensitively, so "X" and "x" are both kept.
							if (!encounteredParams.Contains(aVal))
							{
								if (sb.Length > 0)
								{
									sb.Append(" ");
								}
								sb.Append(aVal);

								encounteredParams.Add(aVal);
							}
						}
					}
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Shallow copy that keeps key order. The value references are shared with the original.
		/// Null or empty input returns a new empty dictionary, never null.
		/// </summary>
		private static OrderedDictionary CopyOrderedDictionary(OrderedDictionary original)
		{
			if (original == null || original.Count <= 0)
			{
				return new OrderedDictionary();
			}
			OrderedDictionary returnVal = new OrderedDictionary();
			foreach (DictionaryEntry dE in original)
			{
				returnVal.Add(dE.Key, dE.Value);
			}
			return returnVal;
		}

		/// <summary>
		/// Appends only the keys of toAdd that the target lacks, each with a null value, and
		/// discards toAdd's values. Existing entries are left untouched, and new keys go to the end
		/// in toAdd's order. A null target or an empty source makes this a no-op.
		/// </summary>
		private static void AddRange(OrderedDictionary dictionary, OrderedDictionary toAdd)
		{
			if (dictionary == null)
			{
				return;
			}
			if (toAdd == null || toAdd.Count <= 0)
			{
				return;
			}

			// The foreach casts each key to string, so a non-string key in toAdd throws
			// InvalidCastException.
			foreach (string aKey in toAdd.Keys)
			{
				if (!dictionary.Contains(aKey))
				{
					// Append a key without a value.
					dictionary.Add(aKey, null);
				}
			}
		}
	}
}
