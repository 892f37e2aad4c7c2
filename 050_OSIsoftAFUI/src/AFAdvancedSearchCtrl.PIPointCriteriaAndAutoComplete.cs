/*
 * Builds the PI point and event-frame criteria buttons of the advanced search control, and the
 * auto-complete lists that feed its simple search input. Each Add method returns null when
 * preloading is on and its criterion is not listed as visible; otherwise it creates a drop-down
 * button through AddStandardDropDownButton, seeded from GetInitialValue, and it turns any
 * exception into null. PreloadPIPointSearch and PreloadEventFrames add the criteria in a fixed
 * order while relayout is suspended, and they record each created button in mCriteriaButtonsState.
 * Point classes are requested at most once per server list: SetPIServerList stores the list,
 * UpdatePointClasses consumes it, and UpdatePointData applies returned names on the UI thread.
 * Element and event-frame filter lists are cached in fields after their first fetch, and
 * IsValidCommand checks typed commands against the list for the current search identity.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF.UI
{
   public partial class AFAdvancedSearchCtrl : AFBaseUserControl, ICriteriaPanel
   {
      #region Value Query
      /// <summary>
      /// Adds the value-query criterion, then aligns its operator menu with any point-type button
      /// already present. If the point-type combo reads the string label, the menu is cut down to
      /// equals and not-equals and the command text is cleared. Any exception makes the method
      /// return null, including one raised after the button was created.
      /// </summary>
      private AFDropDownButtonCtrl AddValueQuery()
      {
         try
         {
            // While PreloadingCriteria is set, a criterion not listed as visible is skipped and
            // null tells the caller to record nothing; outside preloading the button is always
            // added.
            if (PreloadingCriteria && !VisibleCriteria(Resources.AS_ValueQuery))
            {
               return null;
            }

            AFDropDownButtonCtrl controlButton = AddStandardDropDownButton(Resources.AS_ValueQuery,
                                                                          AdvancedSearchControlType.ValueQuery,
                                                                          GetInitialValue(Resources.AS_ValueQuery, null),
                                                                          toolStripMenuItemValue);

            // changing the point type should adjust the text box functionality to just equals and no equals for strings
            AFDropDownButtonCtrl attachedButton = FindDropDownButton(Resources.AS_PointType);
            if (attachedButton != null && attachedButton.AttachedControl != null)
            {
               // The as-cast yields null when the attached control is not an AFComboBox, and that
               // null reaches GetRawData.
               string curValue = GetRawData(attachedButton.AttachedControl as AFComboBox);
               AFDropDownButtonCtrl valueQueryButton = FindDropDownButton(Resources.AS_Value);
               if (valueQueryButton != null)
               {
                  AFValueQueryControl valueQueryControl = valueQueryButton.AttachedControl as AFValueQueryControl;
                  if (valueQueryControl != null)
                  {
                     // The match ignores case under the current culture, so a lower-case or
                     // upper-case form of the string label also selects the restricted menu.
                     if (string.Equals(Resources.LABEL_String, curValue, StringComparison.CurrentCultureIgnoreCase))
                     {
                        // Only these two operators stay available for string points, and
                        // UpdateCommand is then called with an empty string on the value button.
                        valueQueryControl.RebuildContextMenu(new String[]{"=", ksNotEquals});
                        UpdateCommand(valueQueryButton, string.Empty, true);
                     }
                     else
                     {
                        // Any other point type, including an empty or unmatched selection,
                        // rebuilds the menu with null instead of the two-operator list.
                        valueQueryControl.RebuildContextMenu(null);
                     }
                  }
               }
            }

            return controlButton;
         }
         catch (Exception)
         {
            // if we fail do not initialize with a default setting
         }
         return null;
      }
      #endregion

      #region Time Stamp
      /// <summary>
      /// Adds the time-stamp criterion as a single-date query control seeded from any initial form
      /// value.
      /// </summary>
      private AFDropDownButtonCtrl AddTimeStamp()
      {
         try
         {
            if (PreloadingCriteria && !VisibleCriteria(Resources.AS_TimeStamp))
            {
               return null;
            }

            return AddStandardDropDownButton(Resources.AS_TimeStamp,
                                             AdvancedSearchControlType.SingleDateQuery,
                                             GetInitialValue(Resources.AS_TimeStamp, null),
                                             toolStripMenuItemTimeStamp);
         }
         catch (Exception)
         {
            // if we fail do not initialize with a default setting
         }
         return null;
      }
      #endregion

      #region Is Good
      /// <summary>
      /// The three combo items give a tri-state filter: the all entry for no filter, then false and
      /// true.
      /// </summary>
      private AFDropDownButtonCtrl AddIsGood()
      {
         try
         {
            if (PreloadingCriteria && !VisibleCriteria(Resources.AS_IsGood))
            {
               return null;
            }

            return AddStandardDropDownButton(Resources.AS_IsGood,
                                             AdvancedSearchControlType.ComboBox,
                                             GetInitialValue(Resources.AS_IsGood, null),
                                             toolStripMenuItemIsGood,
                                             new System.Collections.ArrayList() { Resources.LABEL_AllEntry, false, true });
         }
         catch (Exception)
         {
            // if we fail do not initialize with a default setting
         }
         return null;
      }
      #endregion

      #region Annotated
      /// <summary>
      /// Same tri-state combo as the Is Good criterion: all entry, false or true.
      /// </summary>
      private AFDropDownButtonCtrl AddAnnotated()
      {
         try
         {
            if (PreloadingCriteria && !VisibleCriteria(Resources.AS_Annotated))
            {
               return null;
            }

            return AddStandardDropDownButton(Resources.AS_Annotated,
                                             AdvancedSearchControlType.ComboBox,
                                             GetInitialValue(Resources.AS_Annotated, null),
                                             toolStripMenuItemAnnotated,
                                             new System.Collections.ArrayList() { Resources.LABEL_AllEntry, false, true });
         }
         catch (Exception)
         {
            // if we fail do not initialize with a default setting
         }
         return null;
      }
      #endregion

      #region Substituted
      /// <summary>
      /// Same tri-state combo as the Is Good criterion, bound to the substituted flag.
      /// </summary>
      private AFDropDownButtonCtrl AddSubstituted()
      {
         try
         {
            if (PreloadingCriteria && !VisibleCriteria(Resources.AS_Substituted))
            {
               return null;
            }

            return AddStandardDropDownButton(Resources.AS_Substituted,
                                             AdvancedSearchControlType.ComboBox,
                                             GetInitialValue(Resources.AS_Substituted, null),
                                             toolStripMenuItemSubstituted,
                                             new System.Collections.ArrayList() { Resources.LABEL_AllEntry, false, true });
         }
         catch (Exception)
         {
            // if we fail do not initialize with a default setting
         }
         return null;
      }
      #endregion

      #region Questionable
      /// <summary>
      /// Same tri-state combo as the Is Good criterion, bound to the questionable flag.
      /// </summary>
      private AFDropDownButtonCtrl AddQuestionable()
      {
         try
         {
            if (PreloadingCriteria && !VisibleCriteria(Resources.AS_Questionable))
            {
               return null;
            }

            return AddStandardDropDownButton(Resources.AS_Questionable,
                                             AdvancedSearchControlType.ComboBox,
                                             GetInitialValue(Resources.AS_Questionable, null),
                                             toolStripMenuItemQuestionable,
                                             new System.Collections.ArrayList() { Resources.LABEL_AllEntry, false, true });
         }
         catch (Exception)
         {
            // if we fail do not initialize with a default setting
         }
         return null;
      }
      #endregion

      #region Point Types
      /// <summary>
      /// Builds the point-type combo from the PI point types that DrawingHelper supplies, plus a
      /// "*" wildcard entry. If no type list comes back, the button is still added with a null item
      /// list.
      /// </summary>
      private AFDropDownButtonCtrl AddPointTypes()
      {
         try
         {
            if (PreloadingCriteria && !VisibleCriteria(Resources.AS_PointType))
            {
               return null;
            }

            ComboResourceCollection useTypes = DrawingHelper.GetPIPointTypes();
            if (useTypes != null)
            {
               // The wildcard is typed as System.Object, so it stands for no particular point
               // type.
               ComboResourceItem newItem = new ComboResourceItem(typeof(System.Object), "*");
               useTypes.Insert(0, newItem);
            }

            if (useTypes != null)
            {
               // Sorting runs after the insert, so the wildcard ends up wherever the sorter places
               // it, not necessarily first.
               useTypes.Sort(new SimpleComboResourceItemSorter(true));
            }

            return AddStandardDropDownButton(Resources.AS_PointType,
                                             AdvancedSearchControlType.ComboBox,
                                             GetInitialValue(Resources.AS_PointType, null),
                                             toolStripMenuItemPointType,
                                             useTypes);
         }
         catch (Exception)
         {
            // if we fail to get the point type from PI then do not initialize with a default setting
         }
         return null;
      }
      #endregion

      #region Point Classes
      /// <summary>
      /// Storing the list and calling UpdatePointClasses at once lets the classes load even when
      /// the point-class button already exists; a null or empty list does nothing.
      /// </summary>
      internal void SetPIServerList(List<PIServer> list)
      {
         mPIServerList = list;
         UpdatePointClasses();
      }

      /// <summary>
      /// Adds the point-class combo with built-in class names and any initial form value, then
      /// triggers a server class fetch if a server list is pending. SaveInitializingState runs
      /// before the visibility gate, and the finally block restores the state on every exit,
      /// including the early null return, so the pair stays balanced.
      /// </summary>
      private AFDropDownButtonCtrl AddPointClasses(bool displayErrorMessage)
      {
         try
         {
            SaveInitializingState(true);
            if (PreloadingCriteria && !VisibleCriteria(Resources.AS_PointClass))
            {
               return null;
            }
            // These names fill the combo before any server classes arrive; UpdateClasses later
            // replaces the whole list with the server names plus "*".
            List<string> classesList = new List<string>() { "*", "Alarm", "base", "classic", "SQC_Alarm", "Totalizer" };

            // get any value from the form for pre-population as well as dynamic classes list
            object classFormValue = GetInitialValue(Resources.AS_PointClass, null);

            if (classesList != null && classFormValue is string)
            {
               // A form value that is already in the list is added a second time here; duplicates
               // are only removed when UpdateClasses rebuilds the list.
               classesList.Insert(0, classFormValue as string);
            }

            if (classesList != null)
            {
               // Sorting with the default string comparer decides the final order, so inserting at
               // index 0 does not keep the form value at the top.
               classesList.Sort();
            }


            AFDropDownButtonCtrl retControl = AddStandardDropDownButton(Resources.AS_PointClass,
                                             AdvancedSearchControlType.ComboBox,
                                             classFormValue,
                                             toolStripMenuItemPointClass,
                                             classesList);

            // This has to run after the button exists, because UpdateClasses finds the point-class
            // combo through FindDropDownButton.
            UpdatePointClasses();

            return retControl;
         }
         catch (Exception)
         {
            // if we fail to get the point type from PI then do not initialize with a default setting
         }
         finally
         {
            RestoreInitializingState();
         }
         return null;
      }

      /// <summary>
      /// Hands the pending server list to GetClasses at most once; whichever caller finds a
      /// non-empty list triggers the fetch.
      /// </summary>
      private void UpdatePointClasses()
      {
         // get the class list only once
         if (mPIServerList != null && mPIServerList.Count > 0)
         {
            List<PIServer> serverList = new List<PIServer>(mPIServerList);
            // The field is cleared before GetClasses runs, so a later call from SetPIServerList or
            // AddPointClasses does not fetch again, even if this fetch throws.
            mPIServerList = null;
            GetClasses(serverList);
         }
      }

      private delegate void UpdatePointDataDelegate(List<String> classes, List<string> attributes);
      /// <summary>
      /// Applies server-supplied class and attribute names. It returns early when both lists are
      /// null or empty. Off the UI thread it re-enters itself through Control.Invoke, which blocks
      /// the calling thread until the update finishes on the UI thread.
      /// </summary>
      private void UpdatePointData(List<String> classes, List<string> attributes)
      {
         if ((classes == null || classes.Count <= 0) && (attributes == null || attributes.Count <= 0))
         {
            return;
         }

         if (this.InvokeRequired)
         {
            UpdatePointDataDelegate dele = new UpdatePointDataDelegate(UpdatePointData);
            this.Invoke(dele, classes, attributes);
            return;
         }

         try
         {
            // As in AddPointClasses, the combo and auto-complete changes happen while the control
            // is flagged as initializing, and the finally block restores the flag even if an
            // update throws.
            SaveInitializingState(true);
            UpdateClasses(classes);
            UpdateAttributes(attributes);
         }
         finally
         {
            RestoreInitializingState();
         }
      }

      /// <summary>
      /// Turns attribute names into the simple search input's auto-complete list: case-insensitive
      /// duplicates are dropped, with the first casing seen kept (for example "Temp" and "TEMP"
      /// leave "Temp"), empty names are removed, ProcessAttributeNames is applied, and the result
      /// is sorted numerically in ascending order. Exceptions are swallowed, so a failure before
      /// SetAutoCompleteList leaves the earlier list in place.
      /// </summary>
      private void UpdateAttributes(List<string> attributes)
      {
         try
         {
            if (attributes != null && attributes.Count > 0)
            {
               // remove duplicates 
               HashSet<string> useList = new HashSet<string>(attributes, StringComparer.OrdinalIgnoreCase);

               List<string> sortList = new List<string>();
               foreach (string val in useList)
               {
                  if (!string.IsNullOrEmpty(val))
                  {
                     sortList.Add(val);
                  }
               }

               if (sortList != null && sortList.Count > 0)
               {
                  StringList useAttributes = ProcessAttributeNames(sortList);
                  useAttributes.SortNumerically(SortOrder.Ascending);

                  afSimpleSearchInputCtrl.SetAutoCompleteList(useAttributes);
               }
            }
         }
         catch (Exception)
         {
         }
      }

      /// <summary>
      /// Replaces the point-class combo items with the deduplicated server classes plus "*", and
      /// tries to keep the current selection. For example, classes {"base", "Base", "classic", ""}
      /// become {"base", "classic", "*"} before the numeric sort. Nothing happens if the button or
      /// its combo is missing.
      /// </summary>
      private void UpdateClasses(List<string> classes)
      {
         try
         {
            if (classes != null && classes.Count > 0)
            {
               AFDropDownButtonCtrl curButton = FindDropDownButton(Resources.AS_PointClass);
               if (curButton != null)
               {
                  AFComboBox curControl = curButton.AttachedControl as AFComboBox;
                  if (curControl != null)
                  {
                     // save the current value so it can be restored
                     object curPointClass = curControl.ForceDropDownClose();

                     // remove duplicates
                     HashSet<string> useList = new HashSet<string>(classes, StringComparer.OrdinalIgnoreCase);

                     // insert the "*" wild card
                     useList.Add("*");
                     // Empty names are filtered out while the set is copied, so a blank class from
                     // the server never becomes a combo item.
                     StringList useStringList = new StringList();
                     foreach (string val in useList)
                     {
                        if (!string.IsNullOrEmpty(val))
                        {
                           useStringList.Add(val);
                        }
                     }

                     if (useStringList != null && useStringList.Count > 0)
                     {
                        useStringList.SortNumerically(SortOrder.Ascending);
                        // The value captured by ForceDropDownClose is passed back in so the combo
                        // can reselect it among the new items.
                        curControl.InitializeCombo(useStringList, curPointClass);

                        // guard against the case where the previous value cannot be restored 
                        // due to the list no longer containing the value or some unknown cause
                        if (curControl.SelectedIndex < 0 && curControl.Items.Count > 0)
                        {
                           // Falls back to the first sorted item so the combo never ends up with
                           // no selection while it has items.
                           curControl.SelectedIndex = 0;
                        }
                     }
                  }
               }
            }
         }
         catch (Exception)
         {
         }
      }
      #endregion

      #region Point Source
      /// <summary>
      /// Adds point source as a free-text criterion; PreloadPIPointSearch then sets its search
      /// command to "pointsource".
      /// </summary>
      private AFDropDownButtonCtrl AddPointSource()
      {
         try
         {
            if (PreloadingCriteria && !VisibleCriteria(Resources.AS_PointSource))
            {
               return null;
            }

            return AddStandardDropDownButton(Resources.AS_PointSource,
                                             AdvancedSearchControlType.Text,
                                             GetInitialValue(Resources.AS_PointSource, null),
                                             toolStripMenuItemPointSource);
         }
         catch (Exception)
         {
         }
         return null;
      }
      #endregion

      #region Include Description
      /// <summary>
      /// Unlike the tri-state flags, this combo has no all entry, so the choice is only false or
      /// true.
      /// </summary>
      private AFDropDownButtonCtrl AddIncludeDescription()
      {
         try
         {
            if (PreloadingCriteria && !VisibleCriteria(Resources.AS_IncludeDescriptionInSearch))
            {
               return null;
            }

            return AddStandardDropDownButton(Resources.AS_IncludeDescriptionInSearch,
                                             AdvancedSearchControlType.ComboBox,
                                             GetInitialValue(Resources.AS_IncludeDescriptionInSearch, null),
                                             toolStripMenuItemIncludeDescription,
                                             new System.Collections.ArrayList() { false, true });
         }
         catch (Exception)
         {
            // if we fail do not initialize with a default setting
         }
         return null;
      }
      #endregion

      /// <summary>
      /// Returns a new list on each call holding the four criteria names (tag mask, point type,
      /// point class and point source), so callers can change it without affecting one another.
      /// </summary>
      internal StringList GetPreloadPIPointCriteria()
      {
         return new StringList()
                   {
                      Resources.AS_TagMask,
                      Resources.AS_PointType,
                      Resources.AS_PointClass,
                      Resources.AS_PointSource
                   };
      }

      /// <summary>
      /// Adds every PI point criterion in a fixed order and records each created button as true in
      /// mCriteriaButtonsState. Relayout is suspended for the whole sequence, and the finally block
      /// clears the suspension and sets RelayOutControls even if an add throws. An exception from
      /// one add skips all the adds after it.
      /// </summary>
      private void PreloadPIPointSearch()
      {
         try
         {
            SuspendDropDownRelayout = true;

            // Runs before any Add method, all of which read their starting values through
            // GetInitialValue.
            AddPIPointInitializeValues();

            // The dictionary is created lazily and never cleared here, so buttons from an earlier
            // preload keep their entries and the same button is simply overwritten.
            if (mCriteriaButtonsState == null)
            {
               mCriteriaButtonsState = new Dictionary<AFDropDownButtonCtrl, bool>();
            }

            AFDropDownButtonCtrl newButton = AddTagMask();
            if (newButton != null)
            {
               mCriteriaButtonsState[newButton] = true;
            }
            newButton = AddPointSource();
            if (newButton != null)
            {
               mCriteriaButtonsState[newButton] = true;
               // Only point source, point class and engineering units get an explicit search
               // command here; the other buttons keep whatever AddStandardDropDownButton assigned.
               newButton.SearchCommand = "pointsource";
            }

            newButton = AddPointTypes();
            if (newButton != null)
            {
               mCriteriaButtonsState[newButton] = true;
            }

            newButton = AddPointClasses(false);
            if (newButton != null)
            {
               mCriteriaButtonsState[newButton] = true;
               newButton.SearchCommand = "ptclassname";
            }

            newButton = AddEngineeringUnits();
            if (newButton != null)
            {
               mCriteriaButtonsState[newButton] = true;
               newButton.SearchCommand = "engunits";
            }

            newButton = AddDescriptor();
            if (newButton != null)
            {
               mCriteriaButtonsState[newButton] = true;
            }

            // The value query is added after the point-type button, because AddValueQuery reads
            // that button to decide whether to restrict its operators.
            newButton = AddValueQuery();
            if (newButton != null)
            {
               mCriteriaButtonsState[newButton] = true;
            }

            newButton = AddTimeStamp();
            if (newButton != null)
            {
               mCriteriaButtonsState[newButton] = true;
            }

            newButton = AddIsGood();
            if (newButton != null)
            {
               mCriteriaButtonsState[newButton] = true;
            }

            newButton = AddAnnotated();
            if (newButton != null)
            {
               mCriteriaButtonsState[newButton] = true;
            }

            newButton = AddSubstituted();
            if (newButton != null)
            {
               mCriteriaButtonsState[newButton] = true;
            }

            newButton = AddQuestionable();
            if (newButton != null)
            {
               mCriteriaButtonsState[newButton] = true;
            }

            newButton = AddIncludeDescription();
            if (newButton != null)
            {
               mCriteriaButtonsState[newButton] = true;
            }
         }
         catch (Exception)
         {
         }
         finally
         {
            SuspendDropDownRelayout = false;
            RelayOutControls = true;
         }
      }

      /// <summary>
      /// Needs an exact, ordinal, case-insensitive match of the whole text with the Duration filter
      /// name, unlike the prefix checks in IsDateQuery and IsValueQuery.
      /// </summary>
      private bool IsDurationQuery(string text)
      {
         if (string.IsNullOrEmpty(text))
         {
            return false;
         }

         return string.Equals(AFSearchFilter.Duration.ToString(), text, StringComparison.OrdinalIgnoreCase);
      }

      /// <summary>
      /// Prefix test after lower-casing: the text counts as a date query if it starts with the
      /// Start or End filter name or the TimeStamp keyword. Because it only checks the prefix, any
      /// longer word starting with one of these also returns true.
      /// </summary>
      internal static bool IsDateQuery(string text)
      {
         if (string.IsNullOrEmpty(text))
         {
            return false;
         }

         text = text.ToLower();
         return (text.StartsWith(AFSearchFilter.Start.ToString().ToLower()) || 
                 text.StartsWith(AFSearchFilter.End.ToString().ToLower()) ||
                 text.StartsWith(SupportedKeyword.TimeStamp.ToString().ToLower()));

      }

      /// <summary>
      /// Prefix test on the lower-cased Value keyword; any text that begins with it returns true,
      /// whatever follows.
      /// </summary>
      internal static bool IsValueQuery(string text)
      {
         if (string.IsNullOrEmpty(text))
         {
            return false;
         }

         text = text.ToLower();
         return text.StartsWith(SupportedKeyword.Value.ToString().ToLower());
      }

      /// <summary>
      /// Exact, ordinal, case-insensitive match of the whole text with the Severity filter name.
      /// </summary>
      private bool IsSeverityQuery(string text)
      {
         if (string.IsNullOrEmpty(text))
         {
            return false;
         }

         return string.Equals(AFSearchFilter.Severity.ToString(), text, StringComparison.OrdinalIgnoreCase);
      }

      /// <summary>
      /// Exact, ordinal, case-insensitive match of the whole text with the Template filter name.
      /// </summary>
      private bool IsTemplateQuery(string text)
      {
         if (string.IsNullOrEmpty(text))
         {
            return false;
         }

         return string.Equals(AFSearchFilter.Template.ToString(), text, StringComparison.OrdinalIgnoreCase);
      }

      /// <summary>
      /// Delegates to IsAttributeValueQueryCommand and discards the attribute name it produces.
      /// </summary>
      internal static bool IsAttributeValueQuery(string text)
      {
         if (string.IsNullOrEmpty(text))
         {
            return false;
         }

         string attributeName;
         return IsAttributeValueQueryCommand(text, out attributeName);
      }
      /// <summary>
      /// Finds the longest leading operator by growing the prefix one character at a time, and
      /// keeps going while prefixes still match. If the map held both "&lt;" and "&lt;=", text
      /// "&lt;=5" would yield "&lt;=", and the loop would break at "&lt;=5". Once a match is found,
      /// the first non-matching prefix stops the search, so a longer operator beyond such a gap is
      /// never reached. Prefixes that fail before any match do not stop the loop.
      /// </summary>
      internal static bool IsOperatorQuery(string text, out string operatorString)
      {
         bool isOperator = false;
         operatorString = string.Empty;
         if (string.IsNullOrEmpty(text))
         {
            return false;
         }

         for (int i = 1; i <= text.Length; ++i)
         {
            string nextString = text.Substring(0, i);
            if (SearchOperatorMap.ContainsSearchOperator(nextString))
            {
               operatorString = nextString;
            }
            else if (!string.IsNullOrEmpty(operatorString))
            {
               break;
            }
         }

         if (!string.IsNullOrEmpty(operatorString))
         {
            try
            {
               // An exception from GetSearchOperator leaves isOperator false, so the found
               // operator is discarded.
               if (SearchOperatorMap.GetSearchOperator(operatorString) == AFSearchOperator.EqualWith)
               {
                  // the '=' is special and can only be used if it starts an Attribute Value query
                  isOperator = IsAttributeValueQuery(text);
               }
               else
               {
                  isOperator = true;
               }
            }
            catch (Exception)
            {
            }

            // reset to empty string if we do not find a valid command
            if (!isOperator)
            {
               // Callers only get a non-empty operatorString together with a true result.
               operatorString = string.Empty;
            }
         }

         return isOperator;
      }

      /// <summary>
      /// Returns the event-frame filter names with the command separator appended, fetched from the
      /// server once and then served from mEventFrameAutoCompleteList. An exception during the
      /// fetch still caches whatever was collected, possibly an empty list, so the fetch is not
      /// retried while the field stays set.
      /// </summary>
      private StringList GetEventFrameAutoCompleteList()
      {
         if (mEventFrameAutoCompleteList != null)
         {
            return mEventFrameAutoCompleteList;
         }

         StringList retValue = new StringList();

         try
         {
            // add any filters from the server
            foreach (AFSearchFilter filter in OSIsoft.AF.Search.AFEventFrameSearch.GetFilters(PISystem))
            {
               // The separator suffix is part of each entry, and IsValidEventFrameCommand compares
               // against these suffixed strings.
               retValue.Add(filter.ToString() + AFCommandAction.CommandActionSeparator);
            }
         }
         catch (Exception)
         {
            // we must be offline 
         }

         if (retValue != null)
         {
            mEventFrameAutoCompleteList = retValue;
         }

         return retValue;
      }
      /// <summary>
      /// Combines the cached event-frame filters with the attribute templates of
      /// LastElementTemplateSelected. Each template attribute becomes StartOfAttribute, then its
      /// name, then the separator, and the result is pushed to the simple search input. Template
      /// entries go only into this new list, not into the cache, so IsValidEventFrameCommand does
      /// not recognise them.
      /// </summary>
      private StringList BuildEventFrameAutoComplete()
      {
         StringList retValue = new StringList();
         try
         {
            retValue.AddRange(GetEventFrameAutoCompleteList());

            // add any available template fields
            if (AFValid(LastElementTemplateSelected))
            {
               List<string> templateFields = AFSearchOperationCtrl.GetAllowedTemplates(LastElementTemplateSelected.AttributeTemplates);
               if (templateFields != null && templateFields.Count > 0)
               {
                  foreach (string val in templateFields)
                  {
                     if (!string.IsNullOrEmpty(val))
                     {
                        retValue.Add(string.Format("{0}{1}{2}", AFSearchOperationCtrl.StartOfAttribute, val, AFCommandAction.CommandActionSeparator));
                     }
                  }
               }
            }

            afSimpleSearchInputCtrl.SetAutoCompleteList(retValue);
         }
         catch (Exception)
         {
         }

         return retValue;
      }

      /// <summary>
      /// Rebuilds the event-frame criteria by invoking the same menu-click handlers a user would
      /// trigger, each inside its own try so one failing criterion does not stop the others.
      /// Visibility here comes from VisibleCriteria alone, without the PreloadingCriteria check
      /// that the PI point adds use. As in PreloadPIPointSearch, relayout is suspended until the
      /// finally block.
      /// </summary>
      private void PreloadEventFrames()
      {
         try
         {
            SuspendDropDownRelayout = true;

            // build the auto complete list
            BuildEventFrameAutoComplete();

            // set the current property database to the one sent by the criteria
            if (AFEventFrameCriteria != null && AFEventFrameCriteria.Database != null)
            {
               // Database is copied before AddEventFrameInitializeValues and the click handlers
               // run.
               Database = AFEventFrameCriteria.Database;
            }

            if (mCriteriaButtonsState == null)
            {
               mCriteriaButtonsState = new Dictionary<AFDropDownButtonCtrl, bool>();
            }

            AddEventFrameInitializeValues();

            try
            {
               if (VisibleCriteria(Resources.AS_TagMask))
               {
                  AddTheTagMask(false);
               }
            }
            catch (Exception)
            {
            }

            try
            {
               if (VisibleCriteria(Resources.AS_AnalysisNameFilter))
               {
                  toolStripMenuItemAnalysisNameFilter_Click(toolStripMenuItemAnalysisNameFilter, EventArgs.Empty);
               }
            }
            catch (Exception)
            {
            }

            try
            {
               if (VisibleCriteria(Resources.AS_ReferencedElementNameFilter))
               {
                  toolStripMenuItemReferencedElementNameFilter_Click(toolStripMenuItemReferencedElementNameFilter, EventArgs.Empty);
               }
            }
            catch (Exception)
            {
            }

            try
            {
               if (VisibleCriteria(Resources.AS_SearchMode))
               {
                  toolStripMenuItemAFSearchMode_Click(toolStripMenuItemAFSearchMode, EventArgs.Empty);
               }
            }
            catch (Exception)
            {
            }

            try
            {
               if (VisibleCriteria(Resources.AS_ElementCategory))
               {
                  toolStripMenuItemElementCategory_Click(toolStripMenuItemElementCategory, EventArgs.Empty);
               }
            }
            catch (Exception)
            {
            }

            try
            {
               if (VisibleCriteria(Resources.AS_EventFrameTemplate))
               {
                  toolStripMenuItemEventFrameTemplate_Click(toolStripMenuItemEventFrameTemplate, EventArgs.Empty);
               }
            }
            catch (Exception)
            {
            }

            try
            {
               if (VisibleCriteria(Resources.AS_AllDescendants))
               {
                  toolStripMenuItemAllDescendants_Click(toolStripMenuItemAllDescendants, EventArgs.Empty);
               }
            }
            catch (Exception)
            {
            }

            try
            {
               if (VisibleCriteria(Resources.AS_EventFrameSearchRoot))
               {
                  toolStripMenuItemEventFrameSearchRoot_Click(toolStripMenuItemEventFrameSearchRoot, EventArgs.Empty);
               }
            }
            catch (Exception)
            {
            }

            try
            {
               // The description criterion needs both visibility and doDescriptionSearch to be
               // true.
               if (VisibleCriteria(Resources.AS_Descriptor) && doDescriptionSearch)
               {
                  toolStripMenuItemDescriptionSearch_Click(toolStripMenuItemDescriptionSearch, EventArgs.Empty);
               }
            }
            catch (Exception)
            {
            }

            try
            {
               if (VisibleCriteria(Resources.AS_CreationDate))
               {
                  // One click always adds a control, and the loop adds one more per extra query,
                  // so the control count equals the query count. For example, three creation-date
                  // queries give one click plus two loop clicks, then all three values are set.
                  // With a null or empty array a single control is added and
                  // SetCreationDateQueries receives that array.
                  toolStripMenuItemCreationDate_Click(toolStripMenuItemCreationDate, EventArgs.Empty);

                  // collect any of the query date values from the search criteria
                  AFDateQuery[] useQueries = null;
                  if (AFEventFrameCriteria != null)
                  {
                     useQueries = AFEventFrameCriteria.CreationDateQueries;
                  }

                  // if there are more than one query already existing then add this enough new controls to match the existing queries
                  if (useQueries != null && useQueries.Length > 1)
                  {
                     for (int i = 1; i < useQueries.Length; ++i)
                     {
                        toolStripMenuItemCreationDate_Click(toolStripMenuItemCreationDate, EventArgs.Empty);
                     }
                  }

                  SetCreationDateQueries(useQueries);
               }
            }
            catch (Exception)
            {
            }

            try
            {
               if (VisibleCriteria(Resources.AS_ModifyDate))
               {
                  // Follows the same pattern as creation dates: one control per existing
                  // modify-date query, then SetModifyDateQueries fills them.
                  toolStripMenuItemModifyDate_Click(toolStripMenuItemModifyDate, EventArgs.Empty);

                  // collect any of the query date values from the search criteria
                  AFDateQuery[] useQueries = null;
                  if (AFEventFrameCriteria != null)
                  {
                     useQueries = AFEventFrameCriteria.ModifyDateQueries;
                  }

                  // if there are more than one query already existing then add this enough new controls to match the existing queries
                  if (useQueries != null && useQueries.Length > 1)
                  {
                     for (int i = 1; i < useQueries.Length; ++i)
                     {
                        toolStripMenuItemModifyDate_Click(toolStripMenuItemModifyDate, EventArgs.Empty);
                     }
                  }

                  SetModifyDateQueries(useQueries);
               }
            }
            catch (Exception)
            {
            }

            try
            {
               if (VisibleCriteria(Resources.AS_AttributeValueSearch))
               {
                  // Adds one control per existing attribute value query; this method does not copy
                  // the query values into them.
                  toolStripMenuItemValueSearch_Click(toolStripMenuItemValueSearch, EventArgs.Empty);

                  // collect any of the attribute value queries from the search criteria
                  AFAttributeValueQuery[] useQueries = null;
                  if (AFEventFrameCriteria != null)
                  {
                     useQueries = AFEventFrameCriteria.AttributeValueQueries;
                  }

                  // if there are more than one query already existing then add this enough new controls to match the existing queries
                  if (useQueries != null && useQueries.Length > 1)
                  {
                     for (int i = 1; i < useQueries.Length; ++i)
                     {
                        toolStripMenuItemValueSearch_Click(toolStripMenuItemValueSearch, EventArgs.Empty);
                     }
                  }
               }
            }
            catch (Exception)
            {
            }

            try
            {
               if (VisibleCriteria(Resources.AS_DurationQuery))
               {
                  // Adds one control per existing duration query; this method does not copy the
                  // durations into them.
                  toolStripMenuItemDurationQuery_Click(toolStripMenuItemDurationQuery, EventArgs.Empty);

                  // collect any of the duration queries from the search criteria
                  AFDurationQuery[] useQueries = null;
                  if (AFEventFrameCriteria != null)
                  {
                     useQueries = AFEventFrameCriteria.DurationQueries;
                  }

                  // if there are more than one query already existing then add this enough new controls to match the existing queries
                  if (useQueries != null && useQueries.Length > 1)
                  {
                     for (int i = 1; i < useQueries.Length; ++i)
                     {
                        toolStripMenuItemDurationQuery_Click(toolStripMenuItemDurationQuery, EventArgs.Empty);
                     }
                  }
               }
            }
            catch (Exception)
            {
            }

            try
            {
               if (VisibleCriteria(Resources.AS_MaximumQueryCount))
               {
                  toolStripMenuItemMaximumCount_Click(toolStripMenuItemMaximumCount, EventArgs.Empty);
               }
            }
            catch (Exception)
            {
            }

            try
            {
               if (VisibleCriteria(Resources.AS_CanBeAcknowledged))
               {
                  toolStripMenuItemCanbeAcknowledged_Click(toolStripMenuItemCanbeAcknowledged, EventArgs.Empty);
               }
            }
            catch (Exception)
            {
            }

            try
            {
               if (VisibleCriteria(Resources.AS_IsAcknowledged))
               {
                  toolStripMenuItemIsAcknowledged_Click(toolStripMenuItemIsAcknowledged, EventArgs.Empty);
               }
            }
            catch (Exception)
            {
            }

            try
            {
               if (VisibleCriteria(Resources.AS_IsAnnotated))
               {
                  toolStripMenuItemIsAnnotated_Click(toolStripMenuItemIsAnnotated, EventArgs.Empty);
               }
            }
            catch (Exception)
            {
            }

            try
            {
               if (VisibleCriteria(Resources.AS_Severity))
               {
                  // Adds one control per existing severity query, then SetSeverityQueries fills
                  // them.
                  toolStripMenuItemSeverity_Click(toolStripMenuItemSeverity, EventArgs.Empty);

                  // collect any of the severity values from the search criteria
                  AFSeverityQuery[] useQueries = null;
                  if (AFEventFrameCriteria != null)
                  {
                     useQueries = AFEventFrameCriteria.Severity;
                  }

                  // if there are more than one query already existing then add this enough new controls to match the existing queries
                  if (useQueries != null && useQueries.Length > 1)
                  {
                     for (int i = 1; i < useQueries.Length; ++i)
                     {
                        toolStripMenuItemSeverity_Click(toolStripMenuItemSeverity, EventArgs.Empty);
                     }
                  }
                  SetSeverityQueries(useQueries);
               }
            }
            catch (Exception)
            {
            }

            // Runs after every criterion has been attempted, because each inner catch stops a
            // failure from reaching this step.
            UpdateQueryInfo();
         }
         catch (Exception)
         {
         }
         finally
         {
            SuspendDropDownRelayout = false;
            RelayOutControls = true;
         }
      }

      private void PreloadElementTemplates()
      {
      }

      /// <summary>
      /// A command is valid only if it matches a cached element filter entry exactly, ignoring
      /// case, including the trailing separator. An empty or unavailable filter list makes every
      /// command invalid.
      /// </summary>
      private bool IsValidElementCommand(string command)
      {
         if (string.IsNullOrEmpty(command))
         {
            return false;
         }

         StringList list = GetElementAutoCompleteList();
         if (list == null || list.Count <= 0)
         {
            return false;
         }

         return list.Contains(command, StringComparison.OrdinalIgnoreCase);
      }
      /// <summary>
      /// Same exact, case-insensitive lookup as IsValidElementCommand, run against the cached
      /// event-frame filters.
      /// </summary>
      private bool IsValidEventFrameCommand(string command)
      {
         if (string.IsNullOrEmpty(command))
         {
            return false;
         }

         StringList list = GetEventFrameAutoCompleteList();
         if (list == null || list.Count <= 0)
         {
            return false;
         }

         return list.Contains(command, StringComparison.OrdinalIgnoreCase);
      }
      /// <summary>
      /// Picks the validator for the current ExpandedModeAFIdentity; Analysis and any unlisted
      /// identity always give false.
      /// </summary>
      private bool IsValidCommand(string command)
      {
         if (string.IsNullOrEmpty(command))
         {
            return false;
         }

         bool retValue = false;
         switch (ExpandedModeAFIdentity)
         {
            case AFIdentity.ElementSearch:
               retValue = IsValidElementCommand(command);
               break;
            case AFIdentity.EventFrameSearch:
               retValue = IsValidEventFrameCommand(command);
               break;
            case AFIdentity.PIPointSearch:
               retValue = IsValidPIServerCommand(command);
               break;
            case AFIdentity.Analysis:
            default:
               break;
         }

         return retValue;
      }
      /// <summary>
      /// Element counterpart of GetEventFrameAutoCompleteList: AFElementSearch filters plus the
      /// separator, cached in mElementAutoCompleteList after the first attempt, even when that
      /// attempt failed and left the list empty.
      /// </summary>
      private StringList GetElementAutoCompleteList()
      {
         if (mElementAutoCompleteList != null)
         {
            return mElementAutoCompleteList;
         }

         StringList retValue = new StringList();

         try
         {
            // add any filters from the server
            foreach (AFSearchFilter filter in OSIsoft.AF.Search.AFElementSearch.GetFilters(PISystem))
            {
               retValue.Add(filter.ToString() + AFCommandAction.CommandActionSeparator);
            }
         }
         catch (Exception)
         {
            // we must be offline 
         }

         if (retValue != null)
         {
            mElementAutoCompleteList = retValue;
         }

         return retValue;
      }

      /// <summary>
      /// Element counterpart of BuildEventFrameAutoComplete: the cached element filters plus
      /// separator-terminated attribute entries from LastElementTemplateSelected, set as the simple
      /// search input's auto-complete list and returned.
      /// </summary>
      private StringList BuildElementAutoComplete()
      {
         StringList retValue = new StringList();
         try
         {
            retValue.AddRange(GetElementAutoCompleteList());

            // add any available template fields
            if (AFValid(LastElementTemplateSelected))
            {
               List<string> templateFields = AFSearchOperationCtrl.GetAllowedTemplates(LastElementTemplateSelected.AttributeTemplates);
               if (templateFields != null && templateFields.Count > 0)
               {
                  foreach (string val in templateFields)
                  {
                     if (!string.IsNullOrEmpty(val))
                     {
                        retValue.Add(string.Format("{0}{1}{2}", AFSearchOperationCtrl.StartOfAttribute, val, AFCommandAction.CommandActionSeparator));
                     }
                  }
               }
            }

            afSimpleSearchInputCtrl.SetAutoCompleteList(retValue);
         }
         catch (Exception)
         {
         }

         return retValue;
      }
   }
}
