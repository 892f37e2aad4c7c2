/*
 * Builds example command text for the event-frame and element search modes, and lazily builds
 * static lookup tables that translate between localized resource labels, search keywords,
 * SupportedKeyword values and criteria property names. The example builders take a value from the
 * current criteria or a default query, wrap it in an AFCommandAction and format it through
 * GetCommandText. GetCommandMapping fills three static dictionaries in one pass, and the other
 * getters call it first so that those fields exist. GetKeywordToPropertyMap likewise fills both
 * the keyword-to-property and property-to-keyword maps. Every lookup returns its input unchanged
 * when nothing matches. The file also forwards events from the simple search input control and
 * tears down menus and a worker thread on dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows.Forms;
using System.Security.Permissions;
using System.ComponentModel;
using OSIsoft.AF;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.Search;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    /// <summary>
	/// Advanced search panel
	/// </summary>
	public partial class AFAdvancedSearchCtrl : AFBaseUserControl, ICriteriaPanel
    {
		#region Criteria Example
        /// <summary>
        /// Returns an empty string unless the panel is expanded for event frames. Only PageSize,
        /// ValueSearch, Duration and Severity produce text; every other keyword falls through to
        /// the empty result.
        /// </summary>
        private string GetEventFrameCommandExample(SupportedKeyword supportedKeyWord)
        {
            string result = string.Empty;
            if (this.ExpandedModeAFIdentity != AFIdentity.EventFrame)
            {
                return result;
            }

            // A fresh criteria object is used when none is held, so the PageSize example still has
            // a MaximumQueryCount to show. The fresh object is not stored back on the field.
            AFEventFrameCriteria criteria = this.mEventFrameCriteria ?? new AFEventFrameCriteria(this.Database, true);

            AFCommandAction action = null;
            string cmd = supportedKeyWord.ToString();
            object initialValue = null;

            switch (supportedKeyWord)
            {
                case SupportedKeyword.PageSize:
                    action = new AFCommandAction(cmd, criteria.MaximumQueryCount.ToString());
                    break;
                case SupportedKeyword.ValueSearch:
                    // The initial value may arrive as an array, a list, or an array holding a
                    // list. These two unwrapping steps reduce it to its first item, so only a
                    // single query is formatted.
                    initialValue = GetInitialValue(cmd, AFSearchOperationCtrl.DefaultAttributeValueQuery);
                    if (initialValue is Array && ((Array)initialValue).Length > 0)
                    {
                        initialValue = ((Array)initialValue).GetValue(0);
                    }
                    System.Collections.IList valueQuerys = initialValue as System.Collections.IList;
                    if (valueQuerys != null && valueQuerys.Count > 0)
                    {
                        initialValue = valueQuerys[0];
                    }
                    if (initialValue is AFAttributeValueQuery)
                    {
                        AFAttributeValueQuery query = (AFAttributeValueQuery)initialValue;
                        // The command is empty here, which matches the empty keyword that
                        // GetCommandMapping assigns to the attribute value search label.
                        // Value-search text therefore carries no keyword prefix.
                        action = new AFCommandAction(string.Empty, AFSearchOperationCtrl.GetString(query));
                    }
                    break;
                case SupportedKeyword.Duration:
                    // Duration uses the same two-step unwrapping as ValueSearch, but it keeps the
                    // keyword as the command.
                    initialValue = GetInitialValue(cmd, AFDurationQueryCtrl.DefaultDurationQuery);
                    if (initialValue is Array && ((Array)initialValue).Length > 0)
                    {
                        initialValue = ((Array)initialValue).GetValue(0);
                    }
                    System.Collections.IList durationQueries = initialValue as System.Collections.IList;
                    if (durationQueries != null && durationQueries.Count > 0)
                    {
                        initialValue = durationQueries[0];
                    }
                    if (initialValue is AFDurationQuery)
                    {
                        AFDurationQuery query = (AFDurationQuery)initialValue;
                        action = new AFCommandAction(cmd, AFDurationControl.GetDurationQuery(query));
                    }
                    break;
                case SupportedKeyword.Severity:
                    // The severity example always comes from a new AFSeverityQuery rather than
                    // from the current criteria.
                    action = new AFCommandAction(cmd, new AFSeverityQuery(true).ToString());
                    break;
                default:
                    break;
            }
            // The action stays null when the keyword is unhandled or the unwrapped value is not
            // the expected query type. In that case the method returns the empty string.
            if (action != null)
            {
                result = GetCommandText(action.Command, action.Action);
            }
            return result;
        }

        /// <summary>
        /// The element counterpart of the event-frame example builder. It returns empty unless the
        /// panel is expanded for elements, and it handles only PageSize and ValueSearch.
        /// </summary>
        private string GetElementCommandExample(SupportedKeyword supportedKeyWord)
        {
            string result = string.Empty;
            if (this.ExpandedModeAFIdentity != AFIdentity.Element)
            {
                return result;
            }

            AFElementCriteria criteria = this.mElementCriteria ?? new AFElementCriteria(null, true);
            // This assignment also sets Database on mElementCriteria when that field is already
            // populated, not only on a newly created criteria object.
            criteria.Database = this.Database;

            AFCommandAction action = null;
            string cmd = supportedKeyWord.ToString();
            object initialValue = null;

            switch (supportedKeyWord)
            {
                case SupportedKeyword.PageSize:
                    action = new AFCommandAction(cmd, criteria.MaximumQueryCount.ToString());
                    break;
                case SupportedKeyword.ValueSearch:
                    initialValue = GetInitialValue(cmd, AFSearchOperationCtrl.DefaultAttributeValueQuery);
                    if (initialValue is Array && ((Array)initialValue).Length > 0)
                    {
                        initialValue = ((Array)initialValue).GetValue(0);
                    }
                    System.Collections.IList valueQuerys = initialValue as System.Collections.IList;
                    if (valueQuerys != null && valueQuerys.Count > 0)
                    {
                        initialValue = valueQuerys[0];
                    }
                    if (initialValue is AFAttributeValueQuery)
                    {
                        AFAttributeValueQuery query = (AFAttributeValueQuery)initialValue;
                        action = new AFCommandAction(string.Empty, AFSearchOperationCtrl.GetString(query));
                    }
                    break;
                default:
                    break;
            }
            if (action != null)
            {
                result = GetCommandText(action.Command, action.Action);
            }
            return result;
        }

        /// <summary>
        /// Returns the shared default attribute value query from AFSearchOperationCtrl; it does not
        /// read any current criteria.
        /// </summary>
        private AFAttributeValueQuery GetAttributeValueQuerySubstitution()
        {
            return AFSearchOperationCtrl.DefaultAttributeValueQuery;
        }
        #endregion

        #region Overriden Methods
        ///<summary>
        ///Add a control property dirty event handler.
        ///</summary>
        ///<param name="control">The control to attach to.</param>
        protected override void AddControlDirtyEvent(Control control)
        {
            //// Nothing to do
        }
        #endregion

        #region Event Callbacks
		/// <summary>
		/// Each of these handlers re-raises the simple search input control's event through this
		/// panel's own On… method, passing the same event arguments.
		/// </summary>
		private void afSimpleSearchInputCtrl_AFTextSearchOptionChanged(object sender, EventArgs e)
		{
			this.OnAFTextSearchOptionChanged(e);
		}

		private void afSimpleSearchInputCtrl_SearchColumnChangedEvent(object sender, EventArgs e)
		{
			this.OnSearchColumnChanged(e);
		}

		private void afSimpleSearchInputCtrl_IncludeChildrenChangedEvent(object sender, EventArgs e)
		{
			this.OnIncludeChildrenChanged(e); 
		}

		/// <summary>
		/// The CancelEventArgs are passed through unchanged, so a cancel set by a subscriber of
		/// this panel is visible to the raiser.
		/// </summary>
		private void afSimpleSearchInputCtrl_EnterKeyPressed(object sender, CancelEventArgs e)
		{
			this.OnEnterKeyPressed(e);
		}
		#endregion

		#region Clean up Resources
        /// <summary>
        /// Menus are cleared and components disposed before the worker thread is stopped. The
        /// thread teardown is nested inside the components check, so it runs only when disposing
        /// with components present.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                ClearMenus();
                this.components.Dispose();
                try
                {
                    // Any exception from killing or disposing the thread is swallowed so that
                    // base.Dispose still runs. The field is nulled only when both calls succeed.
                    if (mGeneralSTAThread != null)
                    {
                        mGeneralSTAThread.KillThread();
                        mGeneralSTAThread.Dispose();
                        mGeneralSTAThread = null;
                    }
                }
                catch (Exception)
                {
                }
            }
            base.Dispose(disposing);
        }

		/// <summary>
		/// Returns null for a null or empty name. Otherwise the item is 131 pixels wide and uses
		/// the default text box height.
		/// </summary>
		protected ToolStripMenuItem GetToolStripMenuItem(string name, string text)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			return new ToolStripMenuItem() { Name = name, Size = new System.Drawing.Size(131, kTextBoxDefaultHeight), Text = text };
		}

		/// <summary>
		/// Built on first call and cached in static fields; later calls return mCommandMapping at
		/// once. One call fills three maps: keyword name to SupportedKeyword, resource label to
		/// keyword, and keyword back to resource label.
		/// </summary>
		private static Dictionary<string, string> GetCommandMapping()
		{
			if (mCommandMapping != null)
			{
				return mCommandMapping;
			}

			// Keys are the enum member names, compared with NonLocalizedComparer, so a keyword
			// string can be turned back into its SupportedKeyword value.
			mKeywordToEnumMapping = new Dictionary<string, SupportedKeyword>(new NonLocalizedComparer());
			try
			{
				foreach (SupportedKeyword element in Enum.GetValues(typeof(SupportedKeyword)))
				{
					mKeywordToEnumMapping[element.ToString()] = element;
				}
			}
			catch (Exception)
			{
			}

			// match command with resource
			mCommandMapping = new Dictionary<string, string>(new LocalizedComparer());
			// mCommandMapping is assigned before it is filled, and exceptions are swallowed. A
			// failure part way through therefore leaves a partly filled map that later calls
			// return as is.
			try
			{
				// Keys are localized resource labels and values are keyword strings, mostly
				// SupportedKeyword or AFSearchFilter names. Several labels share one keyword, such
				// as both template labels, both hierarchy labels, both root labels, and the three
				// search-mode labels.
				mCommandMapping[Resources.AS_TagMask] = SupportedKeyword.Name.ToString();
				mCommandMapping[Resources.AS_PointType] = SupportedKeyword.DataType.ToString();
				mCommandMapping[Resources.AS_Descriptor] = AFSearchFilter.Description.ToString();
				mCommandMapping[Resources.AS_SearchField] = SupportedKeyword.Field.ToString();
				mCommandMapping[Resources.AS_SortField] = SupportedKeyword.Sort.ToString();
				mCommandMapping[Resources.AS_SortOrder] = SupportedKeyword.Order.ToString();
				mCommandMapping[Resources.AS_MaximumQueryCount] = SupportedKeyword.PageSize.ToString();
				mCommandMapping[Resources.AS_Remove] = SupportedKeyword.Remove.ToString();
				mCommandMapping[Resources.AS_SearchIdentity] = SupportedKeyword.Identity.ToString();
				mCommandMapping[Resources.AS_SearchMode] = SupportedKeyword.Search.ToString();
				mCommandMapping[Resources.AS_StartTime] = AFSearchFilter.Start.ToString();
				mCommandMapping[Resources.AS_EndTime] = AFSearchFilter.End.ToString();
				mCommandMapping[Resources.AS_ElementCategory] = AFSearchFilter.Category.ToString();
				
				// special case 1: element template
				mCommandMapping[Resources.AS_ElementTemplate] = AFSearchFilter.Template.ToString();
				mCommandMapping[Resources.AS_EventFrameTemplate] = AFSearchFilter.Template.ToString();
				// special case 2: full hierarchy
				mCommandMapping[Resources.AS_SearchFullHierarchy] = AFSearchFilter.AllDescendants.ToString();
				mCommandMapping[Resources.AS_AllDescendants] = AFSearchFilter.AllDescendants.ToString();
				// EF special
				mCommandMapping[Resources.AS_AnalysisNameFilter] = AFSearchFilter.AnalysisName.ToString();
				mCommandMapping[Resources.AS_ReferencedElementNameFilter] = AFSearchFilter.ElementName.ToString();
				mCommandMapping[Resources.AS_ElementType] = AFSearchFilter.Type.ToString();
				mCommandMapping[Resources.AS_ElementSearchRoot] = AFSearchFilter.Root.ToString();
				mCommandMapping[Resources.AS_EventFrameSearchRoot] = AFSearchFilter.Root.ToString();
				// The attribute value search label maps to an empty keyword. GetKeyword then
				// returns empty for it, and the reverse map below skips it.
				mCommandMapping[Resources.AS_AttributeValueSearch] = string.Empty;
				mCommandMapping[Resources.AS_PIPointSearch] = SupportedKeyword.PointSearch.ToString();
				mCommandMapping[Resources.AS_DurationQuery] = AFSearchFilter.Duration.ToString();
				// EF end
				mCommandMapping[Resources.AS_PIServer] = SupportedKeyword.PIServer.ToString();
				mCommandMapping[Resources.AS_EventFrameSearchMode] = SupportedKeyword.Search.ToString();
				mCommandMapping[Resources.AS_SearchType] = SupportedKeyword.Search.ToString();
				// EF special
				mCommandMapping[Resources.AS_InProgress] = AFSearchFilter.InProgress.ToString();
				mCommandMapping[Resources.AS_CanBeAcknowledged] = AFSearchFilter.CanBeAcknowledged.ToString();
				mCommandMapping[Resources.AS_IsAcknowledged] = AFSearchFilter.IsAcknowledged.ToString();
				mCommandMapping[Resources.AS_IsAnnotated] = AFSearchFilter.IsAnnotated.ToString();
				mCommandMapping[Resources.AS_Severity] = AFSearchFilter.Severity.ToString();
				mCommandMapping[Resources.AS_CreationDate] = AFSearchFilter.CreationDate.ToString();
				mCommandMapping[Resources.AS_ModifyDate] = AFSearchFilter.ModifyDate.ToString();
				// PIPoint special: pi point attributes
				mCommandMapping[Resources.AS_PointClass] = "ptclassname";
				mCommandMapping[Resources.AS_PointSource] = "pointsource";
				mCommandMapping[Resources.AS_EngineeringUnits] = "engunits";
				// PIPoint special: pi point value
				mCommandMapping[Resources.AS_Value] = SupportedKeyword.Value.ToString();
				mCommandMapping[Resources.AS_TimeStamp] = SupportedKeyword.TimeStamp.ToString();
				mCommandMapping[Resources.AS_IsGood] = SupportedKeyword.IsGood.ToString();
				mCommandMapping[Resources.AS_Annotated] = SupportedKeyword.Annotated.ToString();
				mCommandMapping[Resources.AS_Substituted] = SupportedKeyword.Substituted.ToString();
				mCommandMapping[Resources.AS_Questionable] = SupportedKeyword.Questionable.ToString();
				mCommandMapping[Resources.AS_IncludeDescriptionInSearch] = SupportedKeyword.IncludeDescription.ToString();
			}
			catch (Exception)
			{
			}

			// Builds the reverse map from keyword to resource label. Where several labels share a
			// keyword, such as Template from the element and event-frame template labels, only one
			// label survives, whichever is enumerated last.
			mKeywordMapping = new Dictionary<string, string>(new NonLocalizedComparer());
			try
			{
				foreach (KeyValuePair<string, string> ele in mCommandMapping)
				{
					// Empty keywords are skipped, so the attribute value search label has no
					// reverse entry.
					if (!string.IsNullOrEmpty(ele.Value))
					{
						mKeywordMapping[ele.Value] = ele.Key;
					}
				}
			}
			catch (Exception)
			{
			}

			return mCommandMapping;
		}
		
		/// <summary>
		/// Translates a resource label to its keyword. A null or empty input, an empty map or an
		/// unknown label all return the input; for example, a label not in the map comes back
		/// unchanged.
		/// </summary>
		private static string GetKeyword(string resourceValue)
		{
			if (string.IsNullOrEmpty(resourceValue))
			{
				return resourceValue;
			}
			Dictionary<string, string> commandMapping = GetCommandMapping();
			if (commandMapping == null || commandMapping.Count <= 0)
			{
				return resourceValue;
			}
			if (!commandMapping.ContainsKey(resourceValue))
			{
				return resourceValue;
			}
			return commandMapping[resourceValue];
		}
		
		/// <summary>
		/// Maps keywords to criteria property names, cached after the first call. Unlike the
		/// command maps it uses the default case-sensitive string comparer. Building it also fills
		/// mPropertyToKeywordMap, which GetPropertyToKeywordMap relies on.
		/// </summary>
		private static Dictionary<string, string> GetKeywordToPropertyMap()
		{
			if (mKeywordToPropertyMap != null)
			{
				return mKeywordToPropertyMap;
			}
			mKeywordToPropertyMap = new Dictionary<string, string>();
			mKeywordToPropertyMap[AFSearchFilter.Description.ToString()] = NameOf<AFBaseSearchCriteria>.Property(e => e.DescriptionFilter);
			mKeywordToPropertyMap[AFSearchFilter.Name.ToString()] = NameOf<AFBaseSearchCriteria>.Property(e => e.NameFilter);
			mKeywordToPropertyMap[SupportedKeyword.Field.ToString()] = NameOf<AFBaseSearchCriteria>.Property(e => e.TextSearchField);
			mKeywordToPropertyMap[SupportedKeyword.Sort.ToString()] = NameOf<AFBaseSearchCriteria>.Property(e => e.SortField);
			mKeywordToPropertyMap[SupportedKeyword.Order.ToString()] = NameOf<AFBaseSearchCriteria>.Property(e => e.SortOrder);
			mKeywordToPropertyMap[SupportedKeyword.PageSize.ToString()] = NameOf<AFBaseSearchCriteria>.Property(e => e.MaximumQueryCount);
			mKeywordToPropertyMap[SupportedKeyword.Identity.ToString()] = NameOf<AFBaseSearchCriteria>.Property(e => e.SearchAFIdentity);
			mKeywordToPropertyMap[AFSearchFilter.Start.ToString()] = NameOf<AFBaseEventFrameCriteria>.Property(e => e.StartTime);
			mKeywordToPropertyMap[AFSearchFilter.End.ToString()] = NameOf<AFBaseEventFrameCriteria>.Property(e => e.EndTime);
			mKeywordToPropertyMap[AFSearchFilter.Category.ToString()] = NameOf<AFBaseEventFrameCriteria>.Property(e => e.Category);
			mKeywordToPropertyMap[AFSearchFilter.Template.ToString()] = NameOf<AFBaseEventFrameCriteria>.Property(e => e.ElementTemplate);
			// AllDescendants and FullHierarchy both point at SearchFullHierarchy, so in the
			// reverse map one of these keywords overwrites the other.
			mKeywordToPropertyMap[AFSearchFilter.AllDescendants.ToString()] = NameOf<AFEventFrameCriteria>.Property(e => e.SearchFullHierarchy);
			mKeywordToPropertyMap[SupportedKeyword.FullHierarchy.ToString()] = NameOf<AFEventFrameCriteria>.Property(e => e.SearchFullHierarchy);
			mKeywordToPropertyMap[AFSearchFilter.AnalysisName.ToString()] = NameOf<AFEventFrameCriteria>.Property(e => e.AnalysisNameFilter);
			mKeywordToPropertyMap[AFSearchFilter.ElementName.ToString()] = NameOf<AFEventFrameCriteria>.Property(e => e.ReferencedElementNameFilter);
			mKeywordToPropertyMap[AFSearchFilter.Type.ToString()] = NameOf<AFElementCriteria>.Property(e => e.ElementType);
			mKeywordToPropertyMap[AFSearchFilter.Duration.ToString()] = NameOf<AFEventFrameCriteria>.Property(e => e.DurationQueries);
			mKeywordToPropertyMap[SupportedKeyword.InProgress.ToString()] = NameOf<AFEventFrameCriteria>.Property(e => e.InProgress);

			// build reverse mapping dict
			mPropertyToKeywordMap = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> ele in mKeywordToPropertyMap)
			{
				mPropertyToKeywordMap[ele.Value] = ele.Key;
			}
			mPropertyToKeywordMap[NameOf<AFEventFrameCriteria>.Property(e => e.RootEventFrameString)] = AFSearchFilter.Root.ToString();
			mPropertyToKeywordMap[NameOf<AFEventFrameCriteria>.Property(e => e.SearchRoot)] = AFSearchFilter.Root.ToString();
			mPropertyToKeywordMap[NameOf<AFEventFrameCriteria>.Property(e => e.TemplateName)] = AFSearchFilter.Template.ToString();
			mPropertyToKeywordMap[NameOf<AFElementCriteria>.Property(e => e.RootElement)] = AFSearchFilter.Root.ToString();
			mPropertyToKeywordMap[NameOf<AFElementCriteria>.Property(e => e.RootElementString)] = AFSearchFilter.Root.ToString();
			mPropertyToKeywordMap[NameOf<AFElementCriteria>.Property(e => e.Template)] = AFSearchFilter.Template.ToString();

			return mKeywordToPropertyMap;
		}
		
		/// <summary>
		/// The reverse map is created only as a side effect of GetKeywordToPropertyMap, so that
		/// method is called whenever the field is still null.
		/// </summary>
		private static Dictionary<string, string> GetPropertyToKeywordMap()
		{
			if (mPropertyToKeywordMap != null)
			{
				return mPropertyToKeywordMap;
			}
			GetKeywordToPropertyMap();
			return mPropertyToKeywordMap;
		}
		
		/// <summary>
		/// Translates a criteria property name to its keyword. A null or empty name, an empty map
		/// or an unknown name returns the input unchanged.
		/// </summary>
		private static string GetKeywordFromPropertyName(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return name;
			}
			Dictionary<string, string> propertyMapping = GetPropertyToKeywordMap();
			if (propertyMapping == null || propertyMapping.Count <= 0)
			{
				return name;
			}
			if (!propertyMapping.ContainsKey(name))
			{
				return name;
			}
			return propertyMapping[name];
		}
		
		/// <summary>
		/// Resolves the shared Root and Template keywords, matched case-insensitively, to the
		/// property name for the criteria's concrete type. For example, "template" with an
		/// AFEventFrameCriteria yields the ElementTemplate property name. Other commands, other
		/// criteria types and a null criteria return the command, and an empty command returns an
		/// empty string.
		/// </summary>
		private static string GetSpecialType(string command, AFBaseSearchCriteria criteria)
		{
			if (string.IsNullOrEmpty(command))
			{
				return string.Empty;
			}
			if (criteria == null)
			{
				return command;
			}
			if (string.Equals(command, AFSearchFilter.Root.ToString(), StringComparison.OrdinalIgnoreCase))
			{
				if (criteria is AFElementCriteria)
				{
					return NameOf<AFElementCriteria>.Property(e => e.RootElement);
				}
				else if (criteria is AFEventFrameCriteria)
				{
					return NameOf<AFEventFrameCriteria>.Property(e => e.SearchRoot);
				}
			}
			if (string.Equals(command, AFSearchFilter.Template.ToString(), StringComparison.OrdinalIgnoreCase))
			{
				if (criteria is AFElementCriteria)
				{
					return NameOf<AFElementCriteria>.Property(e => e.Template);
				}
				else if (criteria is AFEventFrameCriteria)
				{
					return NameOf<AFEventFrameCriteria>.Property(e => e.ElementTemplate);
				}
			}

			return command;
		}
		
		/// <summary>
		/// GetCommandMapping is called only for its side effect of building mKeywordToEnumMapping.
		/// </summary>
		private static Dictionary<string, SupportedKeyword> GetKeywordToEnumMapping()
		{
			GetCommandMapping();
			return mKeywordToEnumMapping;
		}
		
		/// <summary>
		/// GetCommandMapping is called only for its side effect of building mKeywordMapping, the
		/// keyword-to-resource reverse map.
		/// </summary>
		private static Dictionary<string, string> GetKeywordMapping()
		{
			GetCommandMapping();
			return mKeywordMapping;
		}
		
		/// <summary>
		/// Internal counterpart of GetKeyword that turns a resource label into its keyword, falling
		/// back to the input when the label is unknown. It does not check for an empty map, but an
		/// empty map gives the same result through the ContainsKey check.
		/// </summary>
		internal static string GetSearchCommandFromResource(string resource)
		{
			if (string.IsNullOrEmpty(resource))
			{
				return resource;
			}
			Dictionary<string, string> commandMapping = GetCommandMapping();
			if (commandMapping != null && commandMapping.ContainsKey(resource))
			{
				return commandMapping[resource];
			}
			return resource;
		}

		/// <summary>
		/// Turns a keyword back into its resource label through the reverse map and returns the
		/// keyword itself when no label is registered. Keywords mapped from several labels yield
		/// only the one label kept in that map.
		/// </summary>
		internal static string GetKeywordCommand(string keyword)
		{
			if (string.IsNullOrEmpty(keyword))
			{
				return keyword;
			}
			Dictionary<string, string> keywordMapping = GetKeywordMapping();
			if (keywordMapping != null && keywordMapping.ContainsKey(keyword))
			{
				return keywordMapping[keyword];
			}
			return keyword;
		}
		#endregion
    }
}
