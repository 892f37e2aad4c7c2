namespace OSIsoft.AF.Analysis {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Collections.Specialized;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Globalization;
  using System.Linq;
  using System.Text;
  using System.Threading;
  using System.Xml;
  using OSIsoft;
  using OSIsoft.AF;
  using OSIsoft.AF.Asset;
  using OSIsoft.AF.Data;
  using OSIsoft.AF.Diagnostics;
  using OSIsoft.AF.EventFrame;
  using OSIsoft.AF.Search;
  using OSIsoft.AF.Support;

  /// <summary>
  /// Encapsulate a plugin and its configuration.
  /// </summary>
  [Serializable()]
  public abstract class AFAnalysisRule
    : AFObject,    // Generic object.
      IAFNamedObject,    // Has a name.
      IComparable<AFAnalysisRule>,   // Supports comparing and sorting.
      IAFTrace,
      IAFLocalizedErrorProvider
      {
    private const AFAnalysisRuleBehaviors DefaultBehaviors = AFAnalysisRuleBehaviors.SupportsRunningCase;

    private bool _initialized;
    /// <summary>
    /// This one field holds an AFAnalysis, an AFAnalysisTemplate, a ChildRuleMembers, or null.
    /// Every accessor tests ChildRuleMembers first, so once a ChildRuleMembers is stored, the
    /// owning analysis or template lives inside it instead of here.
    /// </summary>
    private object _analysisOrTemplateOrMembers;
    private AFCase _currentCase;
    private object _target;
    private AFAttributeVariables _attributeVariables;
    private AFVariableMap _mappedVariables;

    private const string XML_DESCRIPTION_COL = "Description";
    internal const string XML_CONFIGSTRING_COL = "ConfigString";
    internal const string XML_VARIABLEMAPPING_COL = "VariableMapping";
    internal const string CSV_OBJECT_TYPE = "AnalysisRule";
    internal const string CSV_DESCRIPTION_COL = "Description";
    internal const string CSV_CONFIGSTRING_COL = "AnalysisRuleConfigString";
    internal const string CSV_VARIABLEMAPPING_COL = "AnalysisRuleVariableMapping";

    private const int deferredDeleteDataLength = 5;
    private const int deferredAddDataLength = 7;

    /// <summary>
    /// Starts at 1, so a new rule reports IsInitializing until Initialize (or another path) calls
    /// FinishInitializing. StartInitializing fails during construction, so ConfigString setters
    /// that run during construction skip the SaveConfigChanges work.
    /// </summary>
    private int _isInitializing = 1;
    /// <summary>
    /// Determine whether this analysis rule is in the middle of an initialization.
    /// </summary>
    /// <remarks>
    /// This property may be helpful in determining whether a setter operation is being performed
    /// by this class or by a client.
    /// </remarks>
    /// <value>
    /// True, if this analysis rule is in the middle of an initialization; False otherwise.
    /// </value>
    public bool IsInitializing
    {
      get { return _isInitializing != 0; }
    }

    internal bool StartInitializing()
    {
      // Atomically moves 0 to 1. It returns true only for the caller that won the flag. Every
      // caller that gets true must call FinishInitializing in a finally, or the rule stays
      // "initializing" forever and later saves are silently skipped.
      return Interlocked.CompareExchange(ref _isInitializing, 1, 0) == 0;
    }

    internal void FinishInitializing()
    {
      // Unconditionally resets to 0. This also ends the initial state that the field starts in,
      // which is why Initialize calls it even though it never called StartInitializing.
      Interlocked.Exchange(ref _isInitializing, 0);
    }

    protected AFAnalysisRule() : base(System.Guid.Empty) {
      StorageForName = AFName.GenerateUniqueName;
    }

    protected AFAnalysisRule(string name, string description) : base(System.Guid.Empty) {
      StorageForName = AFName.Create(name);
    }

    [Browsable(false)]
    [Obsolete("This method is no longer used.")]
    protected void SetDescription(string description) { }

    internal override void UpdateObjectAndChildren(UpdateObjectAction action, bool newValue = false) {
      base.UpdateObjectAndChildren(action, newValue);
      ChildRuleMembers member = _analysisOrTemplateOrMembers as ChildRuleMembers;
      if (member != null) {
        member.ChildRules.UpdateObjectAndChildren(action, newValue);
      }
    }

    /// <summary>
    /// Only rules with member storage (child rules or rules with children) write their own
    /// dcAnalysisRule header. For other top-level rules, config, mapping and plug-in are already
    /// serialized as fields of the owning analysis or template.
    /// </summary>
    internal override void GetChanges(OSIsoft.AF.Service.IdcObjectData changes, OSIsoft.AF.Service.IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0) {
      ChildRuleMembers member = _analysisOrTemplateOrMembers as ChildRuleMembers;
      if (member != null) {
        OSIsoft.AF.Service.dcAnalysisRule headerNew = new OSIsoft.AF.Service.dcAnalysisRule();
        base.GetChanges((OSIsoft.AF.Service.IdcObjectData)changes, (OSIsoft.AF.Service.IdcObjectHeader)headerNew, parentCollection, idx);
        headerNew.ConfigString = member.ConfigString;
        if (Parent != null) {
          headerNew.ParentID = Parent.ID;
        }
        headerNew.PlugInID = member.PlugInID;
        headerNew.VariableMapping = member.VariableMapping;
        // Children of a deleted rule are not serialized. Only the deleted header itself is sent.
        if (!IsDeleted) {
          member.ChildRules.GetChanges((OSIsoft.AF.Service.IdcObjectData)changes, headerNew);
        }
        // The change container is either an analysis or an analysis template. The else branch
        // assumes a template, and the cast yields null for any other type.
        OSIsoft.AF.Service.dcAnalysis analysisData = changes as OSIsoft.AF.Service.dcAnalysis;
        if (analysisData != null) {
          OSIsoft.AF.Service.IdcOrderHeader orderHeader = headerNew;
          // Order records this rule's position in its parent collection (idx), so sibling order
          // survives a round trip.
          if (orderHeader != null) { orderHeader.Order = idx; }
          analysisData.AnalysisRuleList.Add(headerNew);
        } else {
          OSIsoft.AF.Service.IdcOrderHeader rh = headerNew;
          if (rh != null) { rh.Order = idx; }
          (changes as OSIsoft.AF.Service.dcAnalysisTemplate).AnalysisRuleList.Add((OSIsoft.AF.Service.dcAnalysisRule)headerNew);
        }
      }
    }

    internal override bool UpdateHeaderImplementation(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header) {
      bool dirty = base.UpdateHeaderImplementation(data, header);
      OSIsoft.AF.Service.dcAnalysisRule headerNew = header as OSIsoft.AF.Service.dcAnalysisRule;
      ChildRuleMembers member = _analysisOrTemplateOrMembers as ChildRuleMembers;
      if (headerNew != null && member != null) {
        if (member.PlugInID != headerNew.PlugInID) {
          SetBool(ref dirty);
          member.PlugInID = headerNew.PlugInID;
        }
        // This check is case-insensitive. A server value that differs only in case is not treated
        // as a change and does not reload the config.
        if (!AFSupport.StringCompare(member.ConfigString, headerNew.ConfigString, true)) {
          SetBool(ref dirty);
          member.ConfigString = headerNew.ConfigString;
          // Setting ConfigString here must not trigger SaveConfigChanges back to the server, so it
          // is done under the initializing flag. If another thread already holds the flag, the
          // member value is updated but the derived rule's in-memory config is not reparsed.
          if (StartInitializing()) {
            try {
              ConfigString = member.ConfigString;
            } catch { // eat exceptions in this deferred load case
            } finally {
              FinishInitializing();
            }
          }
        }
        if (!AFSupport.StringCompare(member.VariableMapping, headerNew.VariableMapping, true)) {
          SetBool(ref dirty);
          member.VariableMapping = headerNew.VariableMapping;
        }
      }
      return dirty;
    }

    internal override bool UpdateData(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header, bool raiseEvents, bool inLoad) {
      bool dirty = base.UpdateData(data, header, raiseEvents, inLoad);
      ChildRuleMembers member = _analysisOrTemplateOrMembers as ChildRuleMembers;
      if (member != null) {
        OSIsoft.AF.Service.dcAnalysis dataDefinedByAnalysis = data as OSIsoft.AF.Service.dcAnalysis;
        OSIsoft.AF.Service.dcAnalysisTemplate dataDefinedByAnalysisTemplate = data as OSIsoft.AF.Service.dcAnalysisTemplate;
        AFCollectionMode collectionModeNoCheckin =
          AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);

        // Children are reloaded from whichever dictionary (analysis or template) contains this
        // rule's ID. If neither does, the server has no children for this rule, so any local
        // children are removed.
        if (dataDefinedByAnalysis != null && dataDefinedByAnalysis.AnalysisRuleDict.ContainsKey(ID)) {
          if (member.ChildRules.Load(data, dataDefinedByAnalysis.AnalysisRuleDict, ID, collectionModeNoCheckin)) {
            SetBool(ref dirty);
          }
        } else if (dataDefinedByAnalysisTemplate != null && dataDefinedByAnalysisTemplate.AnalysisRuleDict.ContainsKey(ID)) {
          if (member.ChildRules.Load(data, dataDefinedByAnalysisTemplate.AnalysisRuleDict, ID, collectionModeNoCheckin)) {
            SetBool(ref dirty);
          }
        } else if (member.ChildRules.Count != 0) {
          SetBool(ref dirty);
          member.ChildRules.RemoveAll(inLoad);
        }
      }
      return dirty;
    }

    /// <summary>
    /// This reconciles a rule on an analysis with its template rule. An empty override in the
    /// server data means "use the template's config". A non-empty override that differs replaces
    /// the local value. A rule missing from the data falls back to the template. It returns true if
    /// anything changed. The whole body is skipped if initialization is already in progress.
    /// </summary>
    internal bool UpdateConfig(AFAnalysisRule template, OSIsoft.AF.Service.dcAnalysis typedData) {
      bool changed = false;
      if (StartInitializing()) {
        try {
          ChildRuleMembers member = _analysisOrTemplateOrMembers as ChildRuleMembers;
          if (member != null) {
            OSIsoft.AF.Service.dcAnalysisRule headerNew = typedData.FindAnalysisRule(ID);
            if (headerNew != null) {
              // Null or empty on the server clears the local override (member.ConfigString = null)
              // so the template string is applied. changed is set only if a local override
              // existed.
              if (string.IsNullOrEmpty(headerNew.ConfigString)) {
                if (!string.IsNullOrEmpty(member.ConfigString)) {
                  SetBool(ref changed);
                  member.ConfigString = null;
                  try {
                    ConfigString = template.ConfigString;
                  } catch { // eat exceptions in this deferred load case
                  }
                }
              } else if (!AFSupport.StringCompare(headerNew.ConfigString, member.ConfigString, true)) {
                SetBool(ref changed);
                member.ConfigString = headerNew.ConfigString;
                try {
                  ConfigString = member.ConfigString;
                } catch { // eat exceptions in this deferred load case
                }
              }
            } else {
              // The rule is absent from the data, so any override is dropped. A change is reported
              // only when the effective config differs from the template's, compared ordinal and
              // case-sensitively, unlike the case-insensitive check above.
              member.ConfigString = null;
              if (!string.Equals(ConfigString, template.ConfigString, StringComparison.Ordinal)) {
                SetBool(ref changed);
                try {
                  ConfigString = template.ConfigString;
                } catch { // eat exceptions in this deferred load case
                }
              }
            }
          }
        } finally {
          FinishInitializing();
        }
      }
      return changed;
    }

    #region Initialization/Loading Control Methods

    /// <summary>
    /// This sets up ownership. A parent collection means a child rule. Otherwise the analysis takes
    /// precedence over the template. Member storage is created only when children exist or may
    /// exist. With no owner at all, members are still created, because a data load may attach the
    /// parent later.
    /// </summary>
    internal void Initialize(AFCollection parentCollection, AFAnalysisTemplate template, AFAnalysis analysis, AFPlugIn plugIn, AFAnalysisRule templateAnalysisRule, System.Guid id, string configString) {
      _initialized = true;
      ID = id;
      if (parentCollection != null) {
        // Child Rule.
        MyParentCollection = parentCollection;
        MyDatabase = parentCollection.MyDatabase;
        _analysisOrTemplateOrMembers = new ChildRuleMembers(this, template, analysis, plugIn, templateAnalysisRule);
      }
      else if (analysis != null) {
        // Defined by analysis.
        this.Analysis = analysis;
        // A top-level analysis rule needs member storage only if the stored data or its template
        // rule has children. Otherwise the field keeps the analysis itself, and config and mapping
        // read through to it.
        if (analysis.RawAnalysisRuleHasChildren || (templateAnalysisRule != null && templateAnalysisRule.HasChildren)) {
          _analysisOrTemplateOrMembers = new ChildRuleMembers(this, template, analysis, plugIn, templateAnalysisRule);
        }
      } else if (template != null) {
        // Defined by analysis template.
        AnalysisTemplate = template;
        if (template.RawAnalysisRuleHasChildren) {
          _analysisOrTemplateOrMembers = new ChildRuleMembers(this, template, analysis, plugIn, templateAnalysisRule);
        }
      } else {
        // We are within an update (dataload) operation where the necessary parent collection isn't setup yet!
        _analysisOrTemplateOrMembers = new ChildRuleMembers(this, template, analysis, plugIn, templateAnalysisRule);
      }

      if (plugIn != null) {
        if (PISystem == null) {
          PISystem = plugIn.PISystem;
        }
        // "*" acts as a placeholder name that is replaced by the plug-in's name, compared
        // case-insensitively.
        if (AFSupport.StringCompare(Name, "*", true)) {
          SetName(plugIn.Name);
        }
      }

      // Missing-method and missing-member errors are rethrown because they point to a plug-in
      // assembly that does not match. Any other failure from the derived ConfigString setter is
      // swallowed, so a rule with an empty or invalid config can still be constructed.
      try {
        // initializations (e.g. from CreateCategory) will not have a ConfigString in the template or invalid configstring
        // don't allow this to throw if that is the case, initialize and leave it up to the derived class.
        if (string.IsNullOrEmpty(configString)) {
          ConfigString = ConfigStringStored;
        } else {
          ConfigString = configString;
        }
      }
      catch (MissingMethodException) { throw; }
      catch (MissingMemberException) { throw; }
      catch { }
      // Clears the initial IsInitializing state set by the field initializer. From here on,
      // ConfigString changes go through SaveConfigChanges.
      FinishInitializing();
    }
    #endregion


    #region Property Storage

    internal override AFIdentity StorageForIdentity { get { return AFIdentity.AnalysisRule; } }

    internal sealed override AFName StorageForName { get; set; }

    internal override bool StorageForIsDeleted { get; set; }

    internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

    #endregion

    private ChildRuleMembers GetMembers(bool allocate = false) {
      // After Initialize has run, a rule with no parent collection is top level. Its storage is
      // the analysis or template, so no ChildRuleMembers may be created here even when allocate is
      // true.
      if (_initialized && MyParentCollection == null) {
        // if we have been initialized and there's no parent, then we're cannot be a child rule so
        // _analysisOrTemplateOrMembers must contain an AFAnalysis, an AFAnalysisTemplate or be null.
        return null;
      }

      // This path is reached only before Initialize, or for child rules. It lazily creates member
      // storage with no owner or plug-in so that Raw* setters have somewhere to write.
      if (allocate && _analysisOrTemplateOrMembers == null) {
        _analysisOrTemplateOrMembers = new ChildRuleMembers(this, null, null, null, null);
      }
      return _analysisOrTemplateOrMembers as ChildRuleMembers;
    }

    #region call back handler for updating config and variable map to an analysis rule
    /// <summary>
    /// Recurses depth-first through the whole child tree against the same target. A null collection
    /// or target makes it a no-op.
    /// </summary>
    private static void UpdateConfigAndVariableMappingToAnalysisRules(AFAnalysisRules rules, AFObject target) {
      if (rules != null && target != null) {
        foreach (AFAnalysisRule item in rules) {
          item.ResolveConfiguration(target);
          item.VariableMap.RefreshMappings(target);
          UpdateConfigAndVariableMappingToAnalysisRules(item.AnalysisRules, target);
        }
      }
    }
    #endregion

    #region IComparable Memebers
    /// <summary>
    /// Null sorts before any rule. Names are compared with the current culture, ignoring case, so
    /// sort order can differ between locales.
    /// </summary>
    int IComparable<AFAnalysisRule>.CompareTo(AFAnalysisRule other) {
      if (other == null) {
        return 1;
      } else {
        return string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
      }
    }
    #endregion

    #region IAFTrace Members
    /// <summary>
    /// Traces an event using PI System tracing infrastructure.
    /// </summary>
    /// <param name="level">Indicates the event level.</param>
    /// <param name="message">The message to trace</param>
    public void TraceEvent(AFTraceSwitchLevel level, string message) {
      // Routing order for trace messages is parent rule, then current case, then analysis, then
      // the global trace. The first owner found that is not deleted receives the message, so
      // child-rule messages end up at the top rule's sink.
      if (Parent != null && !Parent.IsDeleted) {
        Parent.TraceEvent(level, message);
      } else if (CurrentCase != null && !CurrentCase.IsDeleted) {
        CurrentCase.TraceEvent(level, message);
      } else if (Analysis != null && !Analysis.IsDeleted) {
        Analysis.TraceEvent(level, message);
      } else {
        AFTrace.TraceEvent(level, message);
      }
    }
    /// <summary>
    /// Traces an event using PI System tracing infrastructure.
    /// </summary>
    /// <param name="level">Indicates the event level.</param>
    /// <param name="format">The format string to use when creating the message to trace.</param>
    /// <param name="args">An array of objects to format.</param>
    public void TraceEvent(AFTraceSwitchLevel level, string format, params object[] args) {
      if (Parent != null && !Parent.IsDeleted) {
        Parent.TraceEvent(level, format, args);
      } else if (CurrentCase != null && !CurrentCase.IsDeleted) {
        CurrentCase.TraceEvent(level, format, args);
      } else if (Analysis != null && !Analysis.IsDeleted) {
        Analysis.TraceEvent(level, format, args);
      } else {
        AFTrace.TraceEvent(level, format, args);
      }
    }
    /// <summary>
    /// Traces an event using PI System tracing infrastructure.
    /// </summary>
    /// <param name="level">Indicates the event level.</param>
    /// <param name="message">The message to trace</param>
    /// <param name="durationInMilliseconds">The operation duration (elapsed time) in milliseconds.</param>
    public void TraceEvent(AFTraceSwitchLevel level, string message, int durationInMilliseconds) {
      if (Parent != null && !Parent.IsDeleted) {
        Parent.TraceEvent(level, message, durationInMilliseconds);
      } else if (CurrentCase != null && !CurrentCase.IsDeleted) {
        CurrentCase.TraceEvent(level, message, durationInMilliseconds);
      } else if (Analysis != null && !Analysis.IsDeleted) {
        Analysis.TraceEvent(level, message, durationInMilliseconds);
      } else {
        AFTrace.TraceEvent(level, message, durationInMilliseconds);
      }
    }
    /// <summary>
    /// Traces an error using PI System tracing infrastructure.
    /// </summary>
    /// <remarks>
    /// This method is used by clients writing custom analysis rules and custom notification actions.
    /// </remarks>
    /// <param name="format">The format string to use when creating the message to trace.</param>
    /// <param name="args">An array of objects to format.</param>
    public void TraceError(string format, params object[] args) {
      TraceEvent(AFTraceSwitchLevel.Error, format, args);
    }
    /// <summary>
    /// Traces a warning using PI System tracing infrastructure.
    /// </summary>
    /// <remarks>
    /// This method is used by clients writing custom analysis rules and custom notification actions.
    /// </remarks>
    /// <param name="format">The format string to use when creating the message to trace.</param>
    /// <param name="args">An array of objects to format.</param>
    public void TraceWarning(string format, params object[] args) {
      TraceEvent(AFTraceSwitchLevel.Warning, format, args);
    }
    /// <summary>
    /// Traces a verbose informative message using PI System tracing infrastructure.
    /// </summary>
    /// <remarks>
    /// This method is used by clients writing custom analysis rules and custom notification actions.
    /// </remarks>
    /// <param name="format">The format string to use when creating the message to trace.</param>
    /// <param name="args">An array of objects to format.</param>
    public void TraceInformation(string format, params object[] args) {
      TraceEvent(AFTraceSwitchLevel.Information, format, args);
    }
    /// <summary>
    /// Traces a summary message using PI System tracing infrastructure.
    /// </summary>
    /// <remarks>
    /// This method is used by clients writing custom analysis rules and custom notification actions.
    /// </remarks>
    /// <param name="format">The format string to use when creating the message to trace.</param>
    /// <param name="args">An array of objects to format.</param>
    public void TraceSummary(string format, params object[] args) {
      TraceEvent(AFTraceSwitchLevel.Summary, format, args);
    }
    /// <summary>
    /// Traces a detailed message using PI System tracing infrastructure.
    /// </summary>
    /// <param name="format">The format string to use when creating the message to trace.</param>
    /// <param name="args">An array of objects to format.</param>
    public void TraceDetail(string format, params object[] args) {
      TraceEvent(AFTraceSwitchLevel.Detail, format, args);
    }
    /// <summary>
    /// Traces a data level message using PI System tracing infrastructure.
    /// </summary>
    /// <param name="format">The format string to use when creating the message to trace.</param>
    /// <param name="args">An array of objects to format.</param>
    public void TraceData(string format, params object[] args) {
      TraceEvent(AFTraceSwitchLevel.Data, format, args);
    }
    /// <summary>
    /// Gets a value indicating whether tracing for this event level is turned on or off.
    /// </summary>
    /// <param name="level">Indicates the event level.</param>
    /// <returns><c>true</c> if this event level tracing is turned on; otherwise <c>false</c>.</returns>
    public bool IsTraced(AFTraceSwitchLevel level) {
      return AFTrace.IsTraced(level, Analysis);
    }
    #endregion

    #region Misc Static Methods
    /// <summary>
    /// Returns whether the specified PI Analysis Rule is a model class PI Analysis Rule.
    /// </summary>
    /// <remarks>
    /// Model class analysis rules are designated attributes "Is Base" attribute 
    /// set to true.
    /// </remarks>
    /// <param name="plugIn">The PI Analysis Rule.</param>
    /// <returns>True if the attribute is a model class attribute.</returns>
    public static bool IsModelAnalysisRule(AFPlugIn plugIn) {
      CheckNullOrDeleted(nameof(plugIn), plugIn);
      return plugIn.IsModelAnalysisRule;
    }

    /// <summary>
    /// Returns whether the specified PI Analysis Rule is can contain child rules
    /// </summary>
    /// <param name="plugIn">The PI Analysis Rule.</param>
    /// <returns>True if the attribute is a model class attribute.</returns>
    public static bool SupportsChildAnalysisRule(AFPlugIn plugIn) {
      CheckNullOrDeleted(nameof(plugIn), plugIn);
      return plugIn.SupportsChildRules;
    }

    /// <summary>
    /// Given an analysis template, attempt to find a particular analysis rule
    /// </summary>
    /// <param name="template">The analysis template</param>
    /// <param name="id">Unique Identifier of the analysis rule to find</param>
    /// <returns>The analysis rule</returns>
    /// <remarks>return null if not found or analysis rule's identifier is empty</remarks>
    public static AFAnalysisRule FindAnalysisRule(AFAnalysisTemplate template, System.Guid id) {
      // Unlike the analysis overload below, this returns child matches even when they are deleted.
      CheckNullOrDeleted(nameof(template), template);
      if (template.AnalysisRule == null) { return null; }
      if (template.AnalysisRule.ID == id) { return template.AnalysisRule; }
      if (template.AnalysisRule.HasChildren) {
        return FindAnalysisRule(template.AnalysisRule.AnalysisRules, id);
      }
      return null;
    }

    /// <summary>
    /// Given an analysis, attempt to find a particular analysis rule
    /// </summary>
    /// <param name="analysis">The analysis</param>
    /// <param name="id">Unique Identifier of the analysis rule to find</param>
    /// <returns>The analysis rule</returns>
    /// <remarks>return null if not found or analysis rule's identifier is empty</remarks>
    public static AFAnalysisRule FindAnalysisRule(AFAnalysis analysis, System.Guid id) {
      CheckNullOrDeleted(nameof(analysis), analysis);
      if (analysis.AnalysisRule == null) { return null; }
      if (analysis.AnalysisRule.ID == id) { return analysis.AnalysisRule; }
      if (analysis.AnalysisRule.HasChildren) {
        AFAnalysisRule rule = FindAnalysisRule(analysis.AnalysisRule.AnalysisRules, id);
        // A deleted child is treated as not found. The root rule is returned without this check.
        if (rule != null && !rule.IsDeleted) { return rule; }
      }
      return null;
    }

    /// <summary>
    /// Looks for a direct child by ID first, then searches each child's subtree depth-first. It
    /// returns the first match found.
    /// </summary>
    private static AFAnalysisRule FindAnalysisRule(AFAnalysisRules rules, System.Guid id) {
      AFAnalysisRule rtnRule = rules[id];
      if (rtnRule != null) { return rtnRule; }
      foreach (AFAnalysisRule innerRule in rules) {
        if (innerRule.HasChildren) {
          rtnRule = FindAnalysisRule(innerRule.AnalysisRules, id);
          if (rtnRule != null) { return rtnRule; }
        }
      }
      return null;
    }

    /// <summary>
    /// indexStr is a backslash-separated path of 1-based bracketed indexes relative to parentRule.
    /// For example, "[2]\[1]" selects the first child of parentRule's second child. If any step is
    /// out of range, the walk stops with null and the method falls back to searching by ID, unless
    /// the ID is empty.
    /// </summary>
    internal static AFAnalysisRule FindImportAnalysisRule(AFAnalysisRule parentRule, string indexStr, System.Guid id) {
      AFAnalysisRule rtnRule = null;
      if ((parentRule != null) && (parentRule.AnalysisRules != null)) {
        if (!string.IsNullOrEmpty(indexStr)) {
          string[] splitIndexArray = indexStr.Split('\\');
          if ((splitIndexArray != null) && (splitIndexArray.Length > 0)) {
            AFAnalysisRule rule = parentRule;
            for (int i = 0; i < splitIndexArray.Length; i++) {
              rtnRule = null;
              int index = GetAnalysisRuleIndex(splitIndexArray[i]);
              if ((index >= 0) && (index < rule.AnalysisRules.Count)) {
                rtnRule = rule.AnalysisRules[index];
              }
              if (rtnRule == null) { break; }
              rule = rtnRule;
            }
          }
        }

        if ((rtnRule == null) && (id != System.Guid.Empty)) {
          rtnRule = parentRule.FindChildObject(AFIdentity.AnalysisRule, null, id, false, false, null) as AFAnalysisRule;
        }
      }
      return rtnRule;
    }

    /// <summary>
    /// Strips the brackets and converts to zero-based. For example, "[3]" gives 2. Unparsable or
    /// empty input gives -1, and "[0]" also gives -1, which callers treat as invalid.
    /// </summary>
    internal static int GetAnalysisRuleIndex(string indexStr) {
      int rtnIndex = -1;
      if (!string.IsNullOrEmpty(indexStr)) {
        string indexString = indexStr.TrimStart('[').TrimEnd(']');
        int index = -1;
        if (TryConvertToInt32(indexString, out index)) {
          rtnIndex = index - 1; // must adjust index back to zero base index read from import string.
        }
      }
      return rtnIndex;
    }

    /// <summary>
    /// This methods is used to return the AFAnalysisRule's Target.
    /// </summary>
    /// <remarks>Note that CurrentCase will return the proxy (snapshot) of the Analysis' Target</remarks>
    /// <param name="analysisRule"></param>
    /// <returns></returns>
    public static AFObject GetTarget(AFAnalysisRule analysisRule) {
      // The case's target takes precedence over the analysis target, then the template target. A
      // deleted analysis yields null without falling through to the template.
      if (analysisRule == null) { return null; }

      if (analysisRule.CurrentCase != null && !analysisRule.CurrentCase.IsDeleted && analysisRule.CurrentCase.Target != null) {
        return analysisRule.CurrentCase.Target as AFObject;
      } else if (analysisRule.Analysis != null) {
        return (analysisRule.Analysis.IsDeleted) ? null : analysisRule.Analysis.Target as AFObject;
      } else if (analysisRule.AnalysisTemplate != null && !analysisRule.AnalysisTemplate.IsDeleted) {
        return analysisRule.AnalysisTemplate.Target;
      }
      return null;
    }

    /// <summary>
    /// Element templates and PI servers are accepted alongside elements, so rules can be evaluated
    /// against a template or a server rather than only an element instance.
    /// </summary>
    internal static bool IsCompatibleTarget(AFObject target) {
      if (target is AFBaseElement || target is AFElementTemplate) { return true; }
      if (target is OSIsoft.AF.PI.PIServer) { return true; }
      return false;
    }

    internal static void AssertIsCompatibleTarget(object target) {
      // A null target passes. Only non-null targets of an unsupported type are rejected.
      if (target == null) { return; }
      if (!IsCompatibleTarget(target as AFObject)) {
        throw new ArgumentException(Properties.Resources.ERR_TARGET_OF_ANALYSIS_RULE_MUST_BE_SUPPORTED_TYPE);
      }
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Gets the name of the analysis rule.
    /// </summary>
    /// <value>The name.</value>
    public virtual string Name {
      [DebuggerStepThrough]
      get { return MyName; }
    }

    /// <summary>
    /// Gets the description of the analysis rule.
    /// </summary>
    /// <value>The description.</value>
    public virtual string Description {
      [DebuggerStepThrough]
      get {
        AFPlugIn plugIn = PlugIn;
        if (plugIn != null) { return plugIn.Description; }
        return string.Empty;
      }
    }

    /// <summary>
    /// Gets the database the analysis rule is defined in.
    /// </summary>
    /// <value>The database.</value>
    public AFDatabase Database {
      [DebuggerStepThrough]
      get { return MyDatabase; }
    }

    /// <summary>
    /// Gets the plug-in.
    /// </summary>
    /// <value>The PlugIn.</value>
    public AFPlugIn PlugIn {
      get {
        // Member storage has precedence. Its plug-in is resolved lazily against PISystem, so this
        // can be null while PISystem is not yet set.
        ChildRuleMembers members = GetMembers();
        if (members != null) {
          return members.PlugIn(PISystem);
        }
        if (Analysis != null) {
          return Analysis.AnalysisRulePlugIn;
        }
        if (AnalysisTemplate != null) {
          return AnalysisTemplate.AnalysisRulePlugIn;
        }

        return null;
      }
    }

    /// <summary>
    /// Gets the analysis template for this analysis rule.
    /// </summary>
    /// <value>The analysis template.</value>
    public virtual AFAnalysisTemplate AnalysisTemplate {
      get {
        ChildRuleMembers member = _analysisOrTemplateOrMembers as ChildRuleMembers;
        if (member != null) {
          return member.AnalysisTemplate;
        }
        return _analysisOrTemplateOrMembers as AFAnalysisTemplate;
      }
      // Sets the database from the template. When member storage exists, the template is stored
      // inside it, leaving the analysis slot there overwritten because both share one field.
      set {
        if (value != null) {
          MyDatabase = value.Database;
        }
        ChildRuleMembers member = _analysisOrTemplateOrMembers as ChildRuleMembers;
        if (member != null) {
          member.AnalysisTemplate = value;
        } else {
          _analysisOrTemplateOrMembers = value;
        }
      }
    }
    /// <summary>
    /// Gets the analysis.
    /// </summary>
    /// <value>The analysis.</value>
    public virtual AFAnalysis Analysis {
      get {
        ChildRuleMembers member = _analysisOrTemplateOrMembers as ChildRuleMembers;
        if (member != null) {
          return member.Analysis;
        }
        return _analysisOrTemplateOrMembers as AFAnalysis;
      }
      set {
        if (value != null) {
          MyDatabase = value.Database;
        }
        ChildRuleMembers member = _analysisOrTemplateOrMembers as ChildRuleMembers;
        if (member != null) {
          member.Analysis = value;
        } else {
          _analysisOrTemplateOrMembers = value;
        }
      }
    }

    /// <summary>
    /// Returns the RuleAnalysisRule's parent, could be null if the analysis rule is defined on either
    /// the Analysis or an AnalysisTemplate (i.e. the AnalyisRules belong to an analysis or template).
    /// </summary>
    public AFAnalysisRule Parent {
      [DebuggerStepThrough]
      get {
        AFAnalysisRules rules = ParentCollection<AFAnalysisRules>();
        if (rules == null) return null;
        return rules.Parent;
      }
    }

    /// <summary>
    /// Determines if a AF Analysis Rule has child rules of type AF Analysis Rule.
    /// </summary>
    /// <value>True if the analysis rule has children; false otherwise.</value>
    public bool HasChildren {
      get {
        ChildRuleMembers members = _analysisOrTemplateOrMembers as ChildRuleMembers;
        if (members == null) { return false; }
        return (members.ChildRules.Count > 0);
      }
    }

    /// <summary>
    /// Gets the sub-analysis rules of type AFAnalysisRule.
    /// </summary>
    /// <value>The list of sub-analysis rules of type AFAnalysisRule.</value>
    [Browsable(false)]
    public AFAnalysisRules AnalysisRules {
      [DebuggerStepThrough]
      get {
        // Reading this property on a rule with no member storage creates the storage and switches
        // the field from analysis/template to ChildRuleMembers. This happens whenever the plug-in
        // allows children or is unknown.
        ChildRuleMembers member = _analysisOrTemplateOrMembers as ChildRuleMembers;
        if (member != null) {
          return member.ChildRules;
        } else {
          AFPlugIn plugIn = PlugIn;
          // When the plug-in does not support children, a new empty collection is returned on
          // every call and is never stored. Rules added to it are not kept.
          if (plugIn == null || plugIn.SupportsChildRules) {
            member = new ChildRuleMembers(this, AnalysisTemplate, Analysis, PlugIn, TemplateAnalysisRule);
            _analysisOrTemplateOrMembers = member;
            return member.ChildRules;
          }
          return new AFAnalysisRules(AFCollectionType.AllowDuplicateNames | AFCollectionType.SubCollection, this, AnalysisTemplate, Analysis);
        }
      }
    }

    /// <summary>
    /// Gets the attribute variables.
    /// </summary>
    /// <value>The attribute variables.</value>
    public AFAttributeVariables GetAttributeVariables() {
      InitializeAttributes();
      // Clones so that merging child variables and outputs does not alter this rule's own cache.
      AFAttributeVariables variables = (_attributeVariables != null) ? _attributeVariables.Clone() : new AFAttributeVariables();
      if (HasChildren) {
        foreach (AFAnalysisRule rule in AnalysisRules) {
          variables.Merge(rule.GetAttributeVariables());
        }
      }
      variables.MergeOutputs(GetOutputs());
      return variables;
    }

    /// <summary>
    /// Gets or sets the current case.
    /// </summary>
    /// <value>The current case.</value>
    public AFCase CurrentCase {
      [DebuggerStepThrough]
      get { return _currentCase; }
      set {
        // Reassigning the same case does nothing. A new case is pushed down to all children.
        if (_currentCase != value) {
          _currentCase = value;
          // Attributes are rebuilt only when the target actually changes. Setting the case to null
          // keeps the old _target.
          if ((_currentCase != null) && (_currentCase.Target != _target)) {
            _target = _currentCase.Target;
            // We need to update the AFAttributes based on the configString when the
            // target changes, so the Analysis Rule can see these changes.
            InitializeAttributes();
          }

          if (HasChildren) {
            foreach (AFAnalysisRule rule in AnalysisRules) {
              rule.CurrentCase = value;
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the configuration string.
    /// </summary>
    /// <value>The configuration string.</value>
    public virtual string ConfigString {
      [DebuggerStepThrough]
      get { return null; }
      [DebuggerStepThrough]
      set { }
    }

    /// <summary>
    /// Gets or sets the configuration string in a less verbose form.
    /// </summary>
    /// <remarks>
    /// Special text-based tokens may be placed in this string and will be
    /// interpreted as different items. The format used is #{name},name being case insensitive.
    ///
    /// Examples: #this will be interpreted as a reference to the target
    ///           #2005-10-10 16:00 will be interpreted as a reference to a time
    /// </remarks>
    /// <value>The configuration string.</value>
    public virtual string SimplifiedConfigString {
      get { return ConfigString; }
      set { ConfigString = value; }
    }

    /// <summary>
    /// Gets the user-readable string describing the ConfigString.
    /// Derived classes can override this to provide a better display string.
    /// The final string here should contain no Guids or DateTime values.
    /// There is no corresponding setter method for this property.
    /// </summary>
    public virtual string DisplayString {
      get { return ToString(); }
    }

    /// <summary>
    /// Defines mappings between analysis rule configuration variables and AF attribute references.
    /// </summary>
    public string VariableMapping {
      get {
        // An empty local mapping means "inherit". The template rule's mapping is returned, and the
        // template rule may itself inherit from its own template.
        if (string.IsNullOrEmpty(RawVariableMapping) && TemplateAnalysisRule != null) {
          return TemplateAnalysisRule.VariableMapping;
        } else {
          return NonNullString(RawVariableMapping);
        }
      }
      set {
        // The comparison is against the effective (possibly inherited) mapping, case-insensitive.
        // Assigning the inherited value, or a case variant of it, does not store an override.
        if (!AFSupport.StringCompare(VariableMapping, value, true)) {
          // Caching pending event and checking out in advance for better performance
          bool eventItemsInitiated = InitEventItems();
          try {
            AutoCheckOut(null, false, true, true, true);

            // An empty value on a templated rule clears the override so the rule inherits again.
            // It is not stored as an empty string.
            if (string.IsNullOrEmpty(value) && TemplateAnalysisRule != null) {
              RawVariableMapping = null;
            } else {
              // translate null to empty string
              value = NonNullString(AFSupport.TrimString(value));
              // Normalizes to a trailing ";". For example, "a=b" is stored as "a=b;", so a value
              // and its terminated form compare equal afterwards.
              if (value.Length > 0 && !value.EndsWith(";", StringComparison.OrdinalIgnoreCase)) {
                value += ";";
              }

              RawVariableMapping = value;
            }
          }
          finally {
            // RaiseEventItems will only raise the pending event items when eventItemsInitiated is true
            RaiseEventItems(eventItemsInitiated);
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the variable mapping in a less verbose form.
    /// </summary>
    /// <remarks>
    /// The SimplifiedVariableMapping converts GUIDs in the variable mapping to user-readable names to make it more visually appealing.
    /// </remarks>
    public string SimplifiedVariableMapping {
      get {
        return AFVariableMap.RefreshMappings(VariableMapping, GetTarget(this), false);
      }
      set {
        VariableMapping = AFVariableMap.RefreshMappings(value, GetTarget(this), true);
      }
    }

    /// <summary>
    /// Gets the variable map.
    /// </summary>
    /// <value>The variable map.</value>
    public AFVariableMap VariableMap {
      get {
        if (_mappedVariables == null) {
          _mappedVariables = AFVariableMap.CreatePersistedVariableMap(this);
        }
        return _mappedVariables;
      }
    }

    /// <summary>
    /// Maps a variable name defined within an analysis rule to an object that implements <see cref="IAFAttributeAccessor" />. 
    /// </summary>
    /// <param name="name">The name of the variable.</param>
    /// <param name="attribute">The attribute that is maps to.</param>
    public void MapVariable(string name, AFAttribute attribute) {
      if (attribute != null) {
        string attributeName = attribute.Name;
        // There is an implict dependency in MapVariable, that is, users of this API are expected to
        // set the Analysis.Target before calling this API. We will fall back on to explicit target set for the
        // case where DE/client/plugin violate this implicit dependency.
        if (OwnerIdentity == AFIdentity.Analysis) {
          // Uses the explicit _target set by CurrentCase, but prefers the analysis's current
          // target when they differ. The path is then written relative to that element.
          AFElement target = (AFElement)_target;
          if (Analysis != null && _target != Analysis.Target) {
            target = Analysis.Target as AFElement;
          }
          if (target != null) {
            attributeName = attribute.FullPathName(AFEncodeType.Name, target, false, false);
          }
        }
        MapVariable(name, attributeName);
      }
    }

    /// <summary>
    /// Maps a variable name defined within an analysis rule to an AF attribute.
    /// </summary>
    /// <param name="name">The name of the variable.</param>
    /// <param name="newAttributeName">The new attribute name.</param>
    public void MapVariable(string name, string newAttributeName) {
      // Mapping a variable to its own name, ignoring case, is the same as having no mapping, so
      // the entry is removed rather than stored.
      if (string.Equals(newAttributeName, name, StringComparison.OrdinalIgnoreCase)) {
        VariableMap.RemoveMapping(name);
      } else {
        VariableMap[name] = new AFVariableMappingData(newAttributeName);
      }
    }

    /// <summary>
    /// Clears the variable mapping when performing paste operation.
    /// </summary>
    /// <remarks>
    /// A plug-in developer can override this method to resolve the variable mapping on their own.
    /// </remarks>
    public virtual void ClearVariableMapForPasteOperation() {
      VariableMap.Clear();
    }

    /// <summary>
    /// Gets the behaviors that the analysis rule supports.
    /// </summary>
    public virtual AFAnalysisRuleBehaviors SupportedBehaviors {
      get { return DefaultBehaviors; }
    }

    /// <summary>
    /// Gets the variable definitions specific to this analysis rule.
    /// </summary>
    public AFAnalysisRuleVariableDefinitions GetVariableDefinitions() {
      return GetVariableDefinitions(GetTarget(this));
    }

    /// <summary>
    /// Gets the variable definitions specific to this analysis rule.
    /// </summary>
    /// <param name="target">The target for evaluation, usually an element, element template, or PI Server.</param>
    public AFAnalysisRuleVariableDefinitions GetVariableDefinitions(AFObject target) {
      // Variable definitions, configuration and state recovery all require state passing. Rules
      // that do not declare it throw here rather than return empty results.
      if ((SupportedBehaviors & AFAnalysisRuleBehaviors.SupportsStatePassing) == 0) {
        throw new NotSupportedException
          (AFSupport.FormatString(Properties.Resources.ERR_AFANALYSISERROR_REQUIRESSTATEPASSINGSUPPORT, nameof(GetVariableDefinitions)));
      }

      AFAnalysisRuleVariableDefinitions variableDefinitions = new AFAnalysisRuleVariableDefinitions(this, target);
      DefineVariables(variableDefinitions);
      return variableDefinitions;
    }

    /// <summary>
    /// Gets the configuration specific to this analysis rule.
    /// </summary>
    public AFAnalysisRuleConfiguration GetConfiguration() {
      return GetConfiguration(GetTarget(this));
    }

    /// <summary>
    /// Gets the  configuration specific to this analysis rule.
    /// </summary>
    /// <param name="target">The target for evaluation, usually an element, element template, or PI Server.</param>
    public AFAnalysisRuleConfiguration GetConfiguration(AFObject target) {
      if ((SupportedBehaviors & AFAnalysisRuleBehaviors.SupportsStatePassing) == 0) {
        throw new NotSupportedException
          (AFSupport.FormatString(Properties.Resources.ERR_AFANALYSISERROR_REQUIRESSTATEPASSINGSUPPORT, nameof(GetConfiguration)));
      }

      AFAnalysisRuleVariableDefinitions variableDefinitions = GetVariableDefinitions(target);
      return GetConfiguration(variableDefinitions);
    }

    /// <summary>
    /// Resolves the configuration and refreshes the variable mappings of this analysis rule
    /// and all of its child rules against the current target.
    /// </summary>
    public void RefreshConfigurationAndVariableMapping() {
      AFObject target = GetTarget(this);
      if (target != null) {
        ResolveConfiguration(target);
        VariableMap.RefreshMappings(target);
        UpdateConfigAndVariableMappingToAnalysisRules(AnalysisRules, target);
      }
    }

    /// <summary>
    /// Recovers the run to run state of the analysis rule.
    /// </summary>
    /// <param name="configuration">The context to recover run to run state.</param>
    /// <param name="state">An area to save (set) and retrieve (get) the recovery state.</param>
    public void RecoverAnalysisRuleState(AFAnalysisRuleConfiguration configuration, IAFAnalysisRuleState state) {
      if (configuration == null) { throw new ArgumentNullException(nameof(configuration)); }
      if (state == null) { throw new ArgumentNullException(nameof(state)); }
      if ((SupportedBehaviors & AFAnalysisRuleBehaviors.SupportsStatePassing) == 0) {
        throw new NotSupportedException
          (AFSupport.FormatString(Properties.Resources.ERR_AFANALYSISERROR_REQUIRESSTATEPASSINGSUPPORT, nameof(RecoverAnalysisRuleState)));
      }
      // Recovering state additionally requires SupportsRecoveringState on top of state passing.
      if ((SupportedBehaviors & AFAnalysisRuleBehaviors.SupportsRecoveringState) == 0) {
        throw new NotSupportedException
          (AFSupport.FormatString(Properties.Resources.ERR_AFANALYSISERROR_REQUIRESSTATERECOVERINGSUPPORT, nameof(RecoverAnalysisRuleState)));
      }
      RecoverState(configuration, state);
    }

    /// <summary>
    /// This method is used to resolve any ambiguity in the configuration string
    /// when the ConfigString is set, and to resolve the variable mapping when
    /// the variable mapping is set.
    /// </summary>
    /// <remarks>
    /// A model may be developed with a configuration string such as "[attributeA] + [attributeB]".
    /// When the model later contains a root element with child elements "ElementA" and "ElementB",
    /// "attributeA" becomes ambiguous and the configuration string fails.
    ///
    /// An alternative to this scheme is to require an exact match and/or extend the variable mapping facility:
    /// 1. Change "attributeA" and "attributeB" to "[ElementA]attributeA" and "[ElementB]attributeB" which works now.
    /// This requires no changes to AFAnalysisRule code, but is less user friendly.
    /// 2. Create to the variable mapping facility to allow "\\..TemplateRoot\ElementA|attributeA" in the model as +
    /// "[attributeA]=\\..TemplateRoot\ElementA|attributeA;and then the old configuration string of "[attributeA] + [attributeB]"
    /// would still work. This would only fail if the target was null or if ElementA did not exist.
    ///
    /// Similarly, expressions with ambiguous mapped references need to be resolved when the target is not known
    /// until a case runs. Therefore, we cannot do the entire MapVariable operation at the time we save the configuration string.
    /// We need the ResolveConfiguration in this case. We expect that the ResolveConfiguration will resolve the variable
    /// references to their full path. This will work in the case where the target is a single object, especially element and element template.
    /// </remarks>
    /// <param name="target">The target, element (or element template) presumed to be used for our analysis.</param>
    protected internal virtual void ResolveConfiguration(AFObject target) {
    }

    /// <summary>
    /// Gets a value indicating whether this analysis rule and all of its child rules are configured.
    /// </summary>
    public virtual bool IsConfigured {
      get {
        if (HasChildren) {
          foreach (AFAnalysisRule rule in AnalysisRules) {
            if (!rule.IsConfigured) { return false; }
          }
        }
        return true;
      }
    }

    /// <summary>
    /// Determines whether the specified attribute can be used as an output of an analysis rule.
    /// </summary>
    /// <param name="attribute">The attribute to check.</param>
    /// <param name="reason">When the attribute is not compatible, the reason why.</param>
    /// <returns>True if the attribute can be used as an output; false otherwise.</returns>
    public static bool IsCompatibleAsOutput(IAFAttribute attribute, out string reason) {
      // A null attribute counts as compatible, meaning an unmapped output is allowed.
      if (attribute == null) {
        reason = null;
        return true;
      }
      if (attribute.DataReference != null) {
        bool methodKnown;
        // When the data reference knows the UpdateValue method, its answer is final. Only when it
        // does not know it does the code fall back to the SetValue capability flag.
        if (attribute.DataReference.IsSupportedDataMethod(AFDataMethods.UpdateValue, out methodKnown)) {
          reason = null;
          return true;
        }
        if (methodKnown) {
          reason = AFSupport.FormatString(Properties.Resources.ERR_DATA_METHOD_NOT_SUPPORTED, AFDataMethods.UpdateValue, attribute.Name);
          return false;
        }
        if ((attribute.DataReference.SupportedMethods & AFDataReferenceMethod.SetValue) == 0) {
          reason = AFSupport.FormatString(Properties.Resources.ERR_DATA_METHOD_NOT_SUPPORTED, AFDataReferenceMethod.SetValue, attribute.Name);
          return false;
        }
        reason = null;
        return true;
      }
      // An attribute without a data reference that is a configuration item cannot receive outputs.
      // Any other static attribute can.
      if (attribute.IsConfigurationItem) {
        reason = Properties.Resources.ERR_OUTPUT_MAPPEDTO_CONFIGURATION_ITEM;
        return false;
      }
      reason = null;
      return true;
    }

    /// <summary>
    /// Gets the type of the editor for this analysis rule.
    /// </summary>
    public virtual Type EditorType {
      [DebuggerStepThrough]
      get { return null; }
    }

    /// <summary>
    /// Gets the editor of the requested type for this analysis rule.
    /// </summary>
    public virtual T GetEditor<T>() where T : class {
      return default(T);
    }

    /// <summary>
    /// Gets the input attributes of the analysis rule.
    /// </summary>
    public virtual AFAttributeList GetInputs() {
      InitializeAttributes();
      if (_attributeVariables == null) {
        return new AFAttributeList();
      }
      return _attributeVariables.GetInputAttributeList();
    }

    /// <summary>
    /// Gets the output attributes of the analysis rule.
    /// </summary>
    public virtual AFAttributeList GetOutputs() {
      InitializeAttributes();
      if (_attributeVariables == null) {
        return new AFAttributeList();
      }
      return _attributeVariables.GetOutputAttributeList();
    }

    /// <summary>
    /// Collects the inputs for the current case.
    /// </summary>
    public virtual bool CollectInputs() {
      return true;
    }

    /// <summary>
    /// Collects the active elements of the current case's model.
    /// </summary>
    public virtual bool CollectElements() {
      if (CurrentCase != null && CurrentCase.Model != null) {
        foreach (AFElement element in CurrentCase.Model.Elements) {
          CheckCancel(AFCaseAction.CollectElements, true);
          if (CurrentCase.IsActiveElement(element)) {
            AddElement(element);
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Collects the active transfers that overlap the current case.
    /// </summary>
    public virtual bool CollectTransfers() {
      if (CurrentCase != null && CurrentCase.Model != null) {
        // Restricts the search to transfers that overlap the case's time range, within the
        // sandbox.
        using (AFTransferSearch search = new AFTransferSearch(Database, string.Empty, AFSearchMode.Overlapped, CurrentCase.StartTime, CurrentCase.EndTime, "Sandbox:True")) {
          search.CacheTimeout = TimeSpan.FromMinutes(5);
          foreach (AFTransfer transfer in search.FindObjects(0, false, 0)) {
            CheckCancel(AFCaseAction.CollectTransfers, true);
            if (CurrentCase.IsActiveTransfer(transfer) != 0) {
              AddElement(transfer);
            }
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Runs the analysis rule.
    /// </summary>
    public virtual bool Run() {
      CheckExecutePermission();
      return true;
    }

    /// <summary>
    /// Runs the analysis rule with the specified state.
    /// </summary>
    /// <param name="state">The analysis rule state.</param>
    public virtual void Run(IAFAnalysisRuleState state) {
    }

    /// <summary>
    /// Resets the analysis rule and all of its child rules.
    /// </summary>
    public virtual void Reset() {
      if (HasChildren) {
        foreach (AFAnalysisRule rule in AnalysisRules) {
          rule.Reset();
        }
      }
    }

    /// <summary>
    /// Publishes the results of the current case.
    /// </summary>
    public virtual bool Publish() {
      CheckExecutePermission();
      if (CurrentCase == null) { return false; }
      return CurrentCase.PublishWithNoAR();
    }

    /// <summary>
    /// Returns the configuration string of the analysis rule.
    /// </summary>
    [DebuggerStepThrough]
    public override string ToString() {
      return ConfigString;
    }

    /// <summary>
    /// Gets the output attributes written by each of the specified analyses.
    /// </summary>
    /// <param name="analyses">The analyses to examine.</param>
    public static AFKeyedResults<AFAttribute, AFAnalysis> GetOutputsForAnalyses(IEnumerable<AFAnalysis> analyses) {
      if (analyses == null) { throw new ArgumentNullException(nameof(analyses)); }
      AFKeyedResults<AFAttribute, AFAnalysis> results = new AFKeyedResults<AFAttribute, AFAnalysis>();
      foreach (AFAnalysis analysis in analyses) {
        // Only analyses without notifications and with state-passing rules are considered. The
        // first analysis to claim an attribute keeps it in Results. Each later one overwrites the
        // error for that attribute, so only the last conflicting analysis is reported.
        if (!analysis.HasNotification && analysis.AnalysisRule != null &&
            (analysis.AnalysisRule.SupportedBehaviors & AFAnalysisRuleBehaviors.SupportsStatePassing) == AFAnalysisRuleBehaviors.SupportsStatePassing) {
          foreach (AFAttribute output in analysis.AnalysisRule.GetConfiguration().GetOutputs()) {
            if (output != null) {
              if (!results.Results.ContainsKey(output)) {
                results.Results.Add(output, analysis);
              } else {
                results.Errors[output] = new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_ANALYSISRULE_MULTIPLE_ANALYSES_WRITING_TO_ATTRIBUTE, analysis, output));
              }
            }
          }
        }
      }
      return results;
    }

    /// <summary>
    /// Gets the output attribute templates written by each of the specified analysis templates.
    /// </summary>
    /// <param name="analysisTemplates">The analysis templates to examine.</param>
    public static AFKeyedResults<AFAttributeTemplate, AFAnalysisTemplate> GetOutputsForAnalysisTemplates(IEnumerable<AFAnalysisTemplate> analysisTemplates) {
      if (analysisTemplates == null) { throw new ArgumentNullException(nameof(analysisTemplates)); }
      AFKeyedResults<AFAttributeTemplate, AFAnalysisTemplate> results = new AFKeyedResults<AFAttributeTemplate, AFAnalysisTemplate>();
      foreach (AFAnalysisTemplate analysisTemplate in analysisTemplates) {
        if (!analysisTemplate.GetHasNotificationTemplate(true) && analysisTemplate.AnalysisRule != null &&
            (analysisTemplate.AnalysisRule.SupportedBehaviors & AFAnalysisRuleBehaviors.SupportsStatePassing) == AFAnalysisRuleBehaviors.SupportsStatePassing) {
          foreach (AFAttributeTemplate output in analysisTemplate.AnalysisRule.GetConfiguration().GetOutputs()) {
            if (output != null) {
              if (!results.Results.ContainsKey(output)) {
                results.Results.Add(output, analysisTemplate);
              } else {
                results.Errors[output] = new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_ANALYSISRULE_MULTIPLE_ANALYSISTEMPLATES_WRITING_TO_ATTRIBUTETEMPLATE, analysisTemplate, output));
              }
            }
          }
        }
      }
      return results;
    }
    #endregion

    #region Protected & Internal & Private Methods

    string RawVariableMapping {
      get {
        ChildRuleMembers members = GetMembers();
        if (members != null) {
          return members.VariableMapping;
        }
        if (Analysis != null) {
          return Analysis.AnalysisRuleVariableMapping;
        }
        if (AnalysisTemplate != null) {
          return AnalysisTemplate.AnalysisRuleVariableMapping;
        }
        return null;
      }
      set {
        // The setter allocates member storage if needed. The getter (via GetMembers()) does not,
        // so before Initialize a write creates storage that a later read will see.
        ChildRuleMembers members = GetMembers(true);
        if (members != null) {
          members.VariableMapping = value;
          return;
        }

        if (Analysis != null) {
          Analysis.AnalysisRuleVariableMapping = value;
        } else if (AnalysisTemplate != null) {
          AnalysisTemplate.AnalysisRuleVariableMapping = value;
        }
      }
    }

    string RawConfigString {
      get {
        ChildRuleMembers members = GetMembers();
        if (members != null) {
          return members.ConfigString;
        }
        if (Analysis != null) {
          return Analysis.AnalysisRuleConfigString;
        }
        if (AnalysisTemplate != null) {
          return AnalysisTemplate.AnalysisRuleConfigString;
        }
        return null;
      }
      set {
        ChildRuleMembers members = GetMembers(true);
        if (members != null) {
          members.ConfigString = value;
          return;
        }

        if (Analysis != null) {
          Analysis.AnalysisRuleConfigString = value;
        } else if (AnalysisTemplate != null) {
          AnalysisTemplate.AnalysisRuleConfigString = value;
        }
      }
    }

    /// <summary>
    /// This is the baseline the live ConfigString is compared with. For a templated analysis it is
    /// the template's string rather than the analysis's own stored value, so any local change on a
    /// templated analysis differs from it.
    /// </summary>
    string ConfigStringStored {
      get {
        ChildRuleMembers members = GetMembers();
        if (members != null) {
          if (members.TemplateAnalysisRule != null) {
            return members.TemplateAnalysisRule.ConfigString;
          }
          if (members.ConfigString != null) {
            return members.ConfigString;
          }
        }
        else {
          if (Analysis != null) {
            AFAnalysis analysis = Analysis;
            AFAnalysisTemplate template = analysis.Template;
            if (template != null && !template.IsDeleted) {
              return template.AnalysisRuleConfigString;
            }
            else {
              return analysis.AnalysisRuleConfigString;
            }
          }
          else if (AnalysisTemplate != null) {
            return AnalysisTemplate.AnalysisRuleConfigString;
          }
        }
        return null;
      }
    }

    /// <summary>
    /// This method is the common code that is executed when the ConfigString is changed.
    /// </summary>
    /// <remarks>
    /// The behavior is different based on the parent of the analysis rule as follows:
    ///
    /// In the case of analysis, when ConfigString differs from ConfigStringStored, then
    /// we need to check out the parent and update the PrivateConfigString.
    ///
    /// In the case of analysis template, when ConfigString differs from ConfigStringStored
    /// then we need to check out the parent and update the PrivateConfigString.
    /// </remarks>
    protected void SaveConfigChanges() {
      // The save runs only if the live config differs from the baseline and nobody is already
      // initializing. Setters fired during load or reconciliation therefore never write back.
      if (!string.Equals(ConfigString, ConfigStringStored, StringComparison.Ordinal) && StartInitializing()) {
        bool eventItemsInitiated = InitEventItems();
        try {
          // A templated analysis cannot override its config. The live value is reverted to the
          // template string before throwing, so the in-memory rule matches storage again. The
          // revert happens while the flag is held, so it does not re-enter this method.
          if (Analysis != null && Analysis.HasTemplate) {
            ConfigString = ConfigStringStored;
            throw new InvalidOperationException(
              AFSupport.FormatString(Properties.Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE, XML_CONFIGSTRING_COL, FriendlyName(true, false))
              );
          }

          ValidateConfigString(this.ConfigString);

          // A registered handler replaces the default save completely. It must call
          // DefaultSaveConfigChanges itself to get checkout and storage.
          if (_saveConfigChangesHandler != null) {
            _saveConfigChangesHandler(this, this.ConfigString);
          } else {
            DefaultSaveConfigChanges();
          }
        } finally {
          FinishInitializing();
          RaiseEventItems(eventItemsInitiated);
        }
      }
    }

    /// <summary>
    /// A delegate that can be used to customize the save configuration behaviors.
    /// </summary>
    /// <param name="sender">The analysis rule that specifies the delegate.</param>
    /// <param name="newConfigString">The new configuration string.</param>
    public delegate void SaveConfigChangesHandler(AFAnalysisRule sender, string newConfigString);

    /// <summary>
    /// Specifies a delegate that will be used to customize the save configuration behavior.
    /// </summary>
    /// <remarks>
    /// Anytime an analysis rule class changes its ConfigString, override behaviors in SaveConfigChanges take
    /// effect. If there are potentially multiple interested consumers in this event then SaveConfigChangesHandler
    /// may be set directly, beware, this will override behaviors in SaveConfigChanges; however, you can call
    /// DefaultSaveConfigChanges in your delegate to get default behaviors.
    /// </remarks>
    /// <param name="handler">The save configuration handler.</param>
    public void SetSaveConfigChangesHandler(SaveConfigChangesHandler handler) {
      _saveConfigChangesHandler = handler;
    }

    SaveConfigChangesHandler _saveConfigChangesHandler;

    /// <summary>
    /// Handles the default behavior for saving config changes to this analysis rule.
    /// </summary>
    public void DefaultSaveConfigChanges() {
      if (Analysis != null) {
        if (Analysis.HasTemplate) {
          throw new System.InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE, XML_CONFIGSTRING_COL, FriendlyName(true, false)));
        } else {
          // Case-insensitive comparison: a change that only alters letter case is not checked out
          // or stored.
          if (AFSupport.StringCompare(RawConfigString, ConfigString, true)) { return; }  // StringCompare takes care of null
          AutoCheckOut(null, false, true, true, true);
          RawConfigString = ConfigString;
        }
      } else if (AnalysisTemplate != null) {
        if (AFSupport.StringCompare(RawConfigString, ConfigString, true)) { return; }  // StringCompare takes care of null
        AutoCheckOut(null, false, true, true, true);
        RawConfigString = ConfigString;
      }
      // Cached attribute variables were built from the old config string, so they are discarded
      // here. This is also reached when neither owner is set, and when the config is unchanged for
      // an untemplated owner.
      ClearAttributeVariables();
    }

    protected bool CheckCancel(AFCaseAction action, bool throwException) {
      if (CurrentCase == null) { return false; }
      return CurrentCase.CheckCancel(action, throwException);
    }

    protected void AddElement(AFBaseElement element) {
      if (CurrentCase != null) {
        if (!CurrentCase.Elements.ContainsItem(element, CurrentCase.LoadElementsInLoad)) {
          AFCollectionMode mode = AFCollectionMode.None;
          if (CurrentCase.LoadElementsInLoad) { mode |= AFCollectionMode.InLoad; }
          CurrentCase.Elements.AddItemInternal(element, mode);
        }
      }
    }

    protected virtual AFAttribute GetAttribute(string name, AFAttributeVariableType variableType) {
      return GetAttributeOrTemplate(name, variableType) as AFAttribute;
    }

    protected virtual AFAttributeTemplate GetAttributeTemplate(string name, AFAttributeVariableType variableType) {
      return GetAttributeOrTemplate(name, variableType) as AFAttributeTemplate;
    }

    protected virtual AFObject GetAttributeOrTemplate(string name, AFAttributeVariableType variableType) {
      return GetAttributeOrTemplate(name, variableType, true);
    }

    /// <summary>
    /// Resolution order: mapped name, cached variable, target-relative lookup (skipped for paths
    /// starting with "\\"), parent rule, database search, then a dynamic attribute if createDynamic
    /// is set. Each result is cached under the variable name. Empty or null names return null.
    /// </summary>
    protected AFObject GetAttributeOrTemplate(string name, AFAttributeVariableType variableType, bool createDynamic) {
      if (string.IsNullOrEmpty(name)) { return null; }

      name = name.Trim();

      string mappedName;
      AFVariableMappingData mapping;
      if (VariableMap.TryGetMapping(name, out mapping)) {
        mappedName = mapping.MappedPath;
      }
      else {
        mappedName = name;
      }

      if (OwnerIdentity == AFIdentity.Analysis) {
        AFAttribute rtnAttribute = null;
        if (_attributeVariables != null) {
          // get the attribute from the internal variables
          if (_attributeVariables.TryGetAttribute(name, mappedName, out rtnAttribute)) { return rtnAttribute; }
        }

        AFElement target;
        if (Analysis != null) {
          target = Analysis.Target as AFElement;
        }
        else {
          target = _target as AFElement;
        }

        if (target != null && !mappedName.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase)) {
          rtnAttribute = target.Attributes[mappedName];
        }

        if (rtnAttribute == null) {
          if (Parent != null) {
            Parent.InitializeAttributes();
            rtnAttribute = Parent.GetAttribute(mappedName, variableType);
          }

          if (rtnAttribute == null) {
            // try to find the attribute from the database
            rtnAttribute = AFAttribute.FindAttribute(mappedName, target);
          }

          if (rtnAttribute == null) {
            if (createDynamic) {
              rtnAttribute = new AFAttribute(Database);
              string reason;
              // check to see if name is a valid attribute name, would fail if the 
              // "name" were a path to a dynamic attribute
              if (ValidateName(mappedName, out reason)) {
                rtnAttribute.Name = mappedName;
              } else {
                // The name is not a valid attribute name, just use a generated name
                // the generated name is not meaningful to the attribute values or its configuration.
                rtnAttribute.Name = System.Guid.NewGuid().ToString();
              }
              // Dynamic attributes are marked as non-configuration so that IsCompatibleAsOutput
              // does not reject them.
              rtnAttribute.IsConfigurationItem = false;
            }
            else {
              return rtnAttribute;
            }
          }
        }

        if (_attributeVariables == null) {
          _attributeVariables = new AFAttributeVariables();
        }
        {
          _attributeVariables.AddOrReplace(new AFAttributeVariable(name, mappedName, variableType, rtnAttribute, this));
        }
        return rtnAttribute;
      } else if (OwnerIdentity == AFIdentity.AnalysisTemplate) {
        if (_attributeVariables != null) {
          // get the attribute template or attribute from the internal variables
          AFAttributeTemplate templateRtn;
          if (_attributeVariables.TryGetAttributeTemplate(name, mappedName, out templateRtn)) { return templateRtn; }

          AFAttribute attributeRtn;
          if (_attributeVariables.TryGetAttribute(name, mappedName, out attributeRtn)) { return attributeRtn; }
        }

        AFElementTemplate target;
        if (AnalysisTemplate != null) {
          target = AnalysisTemplate.Target;
        }
        else {
          target = _target as AFElementTemplate;
        }

        AFObject rtnAttribute = null;
        if (target != null && !mappedName.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase)) {
          rtnAttribute = AFAttributeTemplate.FindAttributeTemplate(mappedName, target);
        }

        if (rtnAttribute == null) {

          // There should always be a parent (the case). If the parent is not loaded, its initialization below will get the parent attributes.
          if (Parent != null) {
            Parent.InitializeAttributes();
            rtnAttribute = Parent.GetAttribute(mappedName, variableType);
          }

          if (rtnAttribute == null) {
            if (createDynamic) {
              AFAttribute tmp;
              if (mappedName.StartsWith(@"\\", StringComparison.OrdinalIgnoreCase)) {
                try {
                  // A "\\" path is tried as an attribute reference. If it cannot be parsed, a
                  // plain dynamic attribute is used instead.
                  tmp = new AFAttribute(Database, mappedName);
                } catch (ArgumentException) {
                  tmp = new AFAttribute(Database);
                }
              } else {
                tmp = new AFAttribute(Database);
              }
              string reason;
              // check to see if name is a valid attribute name, would fail if the 
              // "name" were a path to a dynamic attribute
              if (ValidateName(mappedName, out reason)) {
                tmp.Name = mappedName;
              } else {
                // The name is not a valid attribute name, just use a generated name
                // the generated name is not meaningful to the attribute values or its configuration.
                tmp.Name = System.Guid.NewGuid().ToString();
              }
              tmp.IsConfigurationItem = false;
              rtnAttribute = tmp;
            }
            else {
              return rtnAttribute;
            }
          }
        }

        // Template-owned rules can resolve to either an attribute (from the parent or a database
        // path) or an attribute template. Each type is cached with its own variable constructor,
        // and any other identity is returned uncached.
        if (rtnAttribute.Identity == AFIdentity.Attribute) {
          if (_attributeVariables == null) {
            _attributeVariables = new AFAttributeVariables();
          }
          _attributeVariables.AddOrReplace(
            new AFAttributeVariable(name, mappedName, variableType, (AFAttribute)rtnAttribute, this)
            );
        } else if (rtnAttribute.Identity == AFIdentity.AttributeTemplate) {
          if (_attributeVariables == null) {
            _attributeVariables = new AFAttributeVariables();
          }
          _attributeVariables.AddOrReplace(
            new AFAttributeVariable(name, mappedName, variableType, (AFAttributeTemplate)rtnAttribute, this)
            );
        }
        return rtnAttribute;
      }
      // A rule with no analysis or template owner resolves nothing.
      return null;
    }

    protected void AddAttribute(AFAttribute attribute, AFAttributeVariableType variableType) {
      if (attribute == null) { return; }
      if (_attributeVariables == null) {
        _attributeVariables = new AFAttributeVariables();
      }
      // The attribute's name is used as both variable name and mapped name, so this entry replaces
      // any existing variable with the same name.
      _attributeVariables.AddOrReplace(new AFAttributeVariable(attribute.Name, attribute.Name, variableType, attribute, this));
    }

    protected virtual void InitializeAttributes() {}

    protected void Load() {
      if (Analysis != null && Analysis.AFTransactable != null) {
        // A top-level rule lives in the owner's header, so only the header is loaded. Child rules
        // need the full load to get the rule collection.
        if (MyParentCollection == null) {
          Analysis.AFTransactable.LoadHeader(true);
        } else {
          Analysis.AFTransactable.Load();
        }
      } else if (AnalysisTemplate != null && AnalysisTemplate.AFTransactable != null) {
        if (MyParentCollection == null) {
          AnalysisTemplate.AFTransactable.LoadHeader(true);
        } else {
          AnalysisTemplate.AFTransactable.Load();
        }
      }
    }

    protected void DeleteAttributeVariable(AFAttributeVariable variable) {
      if (_attributeVariables != null) {
        _attributeVariables.Remove(variable);
      }
    }

    protected void ClearAttributeVariables() {
      if (_attributeVariables != null) {
        _attributeVariables.Clear();
      }
    }

    /// <summary>
    /// When the field is ChildRuleMembers, its stored analysis or template is reported. A rule not
    /// yet attached gives Unknown, and the attribute lookups then return null.
    /// </summary>
    AFIdentity OwnerIdentity {
      get {
        AFObject member = _analysisOrTemplateOrMembers as AFObject;
        if (member != null) {
          return member.Identity;
        }

        ChildRuleMembers crmbr = _analysisOrTemplateOrMembers as ChildRuleMembers;
        if (crmbr != null) {
          return crmbr.OwnerIdentity;
        }
        return AFIdentity.Unknown;
      }

    }

    /// <summary>
    /// Duplicate names are allowed among sibling rules, so name checks and rename bookkeeping in
    /// the parent collection are disabled.
    /// </summary>
    protected override void ValidateNameInParentCollection(string newName) { }

    protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad) { }

    /// <summary>
    /// internal PlugIn id
    /// </summary>
    System.Guid PlugInID {
      get {
        ChildRuleMembers members = GetMembers();
        if (members != null) {
          return members.PlugInID;
        }
        if (Analysis != null) {
          return Analysis.AnalysisRulePlugInID;
        }
        if (AnalysisTemplate != null) {
          return AnalysisTemplate.AnalysisRulePlugInID;
        }
        return System.Guid.Empty;
      }
      set {
        ChildRuleMembers members = GetMembers(true);
        if (members != null) {
          members.PlugInID = value;
          return;
        }

        if (Analysis != null) {
          Analysis.AnalysisRulePlugInID = value;
        } else if (AnalysisTemplate != null) {
          AnalysisTemplate.AnalysisRulePlugInID = value;
        }
      }
    }

    AFAnalysisRule TemplateAnalysisRule {
      get {
        ChildRuleMembers members = GetMembers();
        if (members != null) {
          return members.TemplateAnalysisRule;
        }

        if (Analysis != null) {
          // A top-level rule on an analysis inherits from the template's root rule only while that
          // template is not deleted.
          AFAnalysisTemplate template = Analysis.Template;
          if (template != null && !template.IsDeleted) {
            return template.AnalysisRule;
          }
        }
        return null;
      }
    }

    /// <summary>
    /// Built lazily without a lock. Concurrent first calls may each build an identical dictionary,
    /// and the last one assigned wins.
    /// </summary>
    static StringDictionary _csvColNameDictionary = null;
    static StringDictionary CsvColumnDictionary {
      get {
        if (_csvColNameDictionary == null) {
          _csvColNameDictionary = new StringDictionary();
          _csvColNameDictionary[typeof(AFPlugIn).Name] = CSV_OBJECT_TYPE;
          _csvColNameDictionary["Description"] = "Description";
          _csvColNameDictionary[XML_CONFIGSTRING_COL] = CSV_CONFIGSTRING_COL;
          _csvColNameDictionary[XML_VARIABLEMAPPING_COL] = CSV_VARIABLEMAPPING_COL;
        }
        return _csvColNameDictionary;
      }
    }

    internal static AFCsvColumns GetCsvColumns() {
      AFCsvColumns csvColumns = AFObject.GetStandardCsvColumns(true);
      if (csvColumns == null) {
        csvColumns = new AFCsvColumns();
      }

      if (csvColumns != null) {
        // Analysis Rule XML columns.
        csvColumns.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, "Description", Properties.Resources.CSVCOL_DESC_DESCRIPTION, typeof(AFAnalysisRule), typeof(string)));

        csvColumns.Add(new AFCsvColumn(false, string.Empty, CSV_OBJECT_TYPE, Properties.Resources.CSVCOL_DESC_ANALYSIS_ANALYSISRULE, typeof(AFAnalysisRule), typeof(AFAnalysisRule)));
        csvColumns.Add(new AFCsvColumn(false, String.Empty, CSV_CONFIGSTRING_COL, Properties.Resources.CSVCOL_DESC_ANALYSISRULE_CONFIGSTRING, typeof(AFAnalysisRule), typeof(string)));
        csvColumns.Add(new AFCsvColumn(false, String.Empty, CSV_VARIABLEMAPPING_COL, Properties.Resources.CSVCOL_DESC_ANALYSISRULE_VARIABLEMAPPING, typeof(AFAnalysisRule), typeof(string)));

        // set Type
        csvColumns.SetType(typeof(AFAnalysisRule));
      }
      return csvColumns;
    }

    internal override void ExportStart(AFExportInfo exportInfo) {
      if (exportInfo.UseXML) {
        string exportName = typeof(AFAnalysisRule).Name;
        exportInfo.ExportStartElement(exportName);
      }
    }

    internal override void ExportCore(AFExportInfo exportInfo) {
      const string XML_ANALYSIS_RULE_DEFINED_BY_TEMPLATE_COL = @"AnalysisRuleDefinedByTemplate";
      string csvObjectUniquePath = string.Empty;
      string csvObjectPath = string.Empty;
      StringDictionary csvColNames = null;

      if (exportInfo.UseCSV) {
        csvColNames = CsvColumnDictionary;
      }

      if (exportInfo.UseXML) {
        PlugIn.ExportReference(exportInfo);
        // The ID is written only for child rules. A top-level rule's identity comes from its
        // analysis or template.
        if (exportInfo.UniqueID && Parent != null) { exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(csvColNames, AFObject.XML_ID_COL), XmlConvert.ToString(ID)); }

        // In XML, empty values are written only when default values are requested. In CSV, every
        // row writes both columns.
        if (!string.IsNullOrEmpty(RawConfigString) || exportInfo.DefaultValues) {
          exportInfo.ExportStringValue(XML_CONFIGSTRING_COL, InternalExportConfigString(exportInfo));
        }
        if (!string.IsNullOrEmpty(RawVariableMapping) || exportInfo.DefaultValues) {
          exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(csvColNames, XML_VARIABLEMAPPING_COL), InternalExportVariableMapping(exportInfo));
        }
      } else if (exportInfo.UseCSV) {
        if (exportInfo.IncludeCSVSelected) {
          exportInfo.ExportStringValue(CSV_SELECTED_COL, "x");
        }

        AFAnalysis analysis = null;
        AFAnalysisTemplate template = null;
        string targetPath = string.Empty;

        if (Parent != null) {
          string csvObjectParentPath = string.Empty;
          // The parent reported is the analysis or template currently being exported. Only if the
          // export context has none does it fall back to this rule's own owner.
          template = exportInfo.CurrentParent as AFAnalysisTemplate;
          analysis = exportInfo.CurrentParent as AFAnalysis;
          if (template == null && analysis == null) {
            if (OwnerIdentity == AFIdentity.AnalysisTemplate) {
              template = AnalysisTemplate;
            } else if (OwnerIdentity == AFIdentity.Analysis) {
              analysis = Analysis;
            }
          }
          if (template != null) {
            exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL, XmlConvert.ToString(template.ID));
            if (template.HasTarget) {
              csvObjectParentPath = template.Target.GetPath(AFEncodeType.ShortName, Database);
              // Removes "Element" from the target's identity name, so an element target adds no
              // prefix and a template target yields e.g. "Template" before "AnalysisRule". Note
              // that targetPath is set only on the template branch.
              targetPath = template.Target.Identity.ToString().Replace(AFIdentity.Element.ToString(), @"");
            }
            csvObjectParentPath = csvObjectParentPath + @"\" + template.Name;
          } else if (analysis != null) {
            exportInfo.ExportStringValue(CSV_PARENT_UNIQUEID_COL, XmlConvert.ToString(analysis.ID));
            if (analysis.HasTarget) {
              AFObject target = analysis.Target as AFObject;
              if (target != null) {
                csvObjectParentPath = target.GetPath(AFEncodeType.ShortName, Database);
              }
            }
            csvObjectParentPath = csvObjectParentPath + @"\" + analysis.Name;
          }
          if (!string.IsNullOrEmpty(csvObjectParentPath)) {
            exportInfo.ExportStringValue(CSV_PARENT_COL, csvObjectParentPath);
          }

          // a second name property is used to store the export path so that it can be ignored on import
          csvObjectUniquePath = GetIndexPath(this);
          exportInfo.ExportStringValue("Name", csvObjectUniquePath);
        }

        csvObjectPath = targetPath + Identity.ToString();
        exportInfo.ExportStringValue(CSV_IDENTITY_COL, csvObjectPath);

        if (analysis != null) {
          exportInfo.WriteElementBoolean(XML_ANALYSIS_RULE_DEFINED_BY_TEMPLATE_COL, AnalysisTemplate != null || TemplateAnalysisRule != null);
        }

        exportInfo.ExportStringValue(CSV_OBJECT_TYPE, Name);
        exportInfo.ExportStringValue(CSV_UNIQUEID_COL, UniqueID);
        exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(csvColNames, XML_CONFIGSTRING_COL), InternalExportConfigString(exportInfo));
        exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(csvColNames, XML_VARIABLEMAPPING_COL), InternalExportVariableMapping(exportInfo));

        if (!string.IsNullOrEmpty(csvObjectUniquePath) && !string.IsNullOrEmpty(csvObjectPath)) {
          exportInfo.internalExportFinishCurrentLine(
          AFIdentity.AnalysisRule,
          string.Empty,
          System.Guid.Empty,
          AFSupport.FormatString(Properties.Resources.MSG_PROCESSING_LONG, csvObjectPath, csvObjectUniquePath)
          );
        } else {
          exportInfo.ExportFinishCurrentLine(this);
        }
      }
    }

    private string InternalExportVariableMapping(AFExportInfo exportInfo) {
      string result;
      if (exportInfo.SimplifiedConfigStrings) {
        result = SimplifiedVariableMapping;
        // In simplified CSV exports, a templated rule writes a marker instead of its value. Import
        // recognizes the marker and leaves the inherited value alone.
        if (exportInfo.UseCSV && TemplateAnalysisRule != null && !string.IsNullOrEmpty(result)) {
          result = Properties.NonTranslatable.CSV_IMPORT_EXPORT_DEFINED_BY_TEMPLATE;
        }
      } else {
        result = VariableMapping;
      }
      return (result ?? string.Empty);
    }

    private string InternalExportConfigString(AFExportInfo exportInfo) {
      string result;
      if (exportInfo.SimplifiedConfigStrings) {
        result = SimplifiedConfigString;
        if (exportInfo.UseCSV && TemplateAnalysisRule != null && !string.IsNullOrEmpty(result)) {
          result = Properties.NonTranslatable.CSV_IMPORT_EXPORT_DEFINED_BY_TEMPLATE;
        }
      } else {
        result = ConfigString;
      }
      return (result ?? string.Empty);
    }

    private static string GetIndexPath(AFAnalysisRule rule) {
      StringBuilder sb = new StringBuilder();
      CalculateIndexPath(rule, ref sb);
      return sb.ToString();
    }

    /// <summary>
    /// Builds the path from leaf to root by inserting at the front. For example, the 2nd child of
    /// the 3rd top-level child yields "[3]\[2]". A top-level rule, or one missing from its parent's
    /// collection, adds nothing.
    /// </summary>
    private static void CalculateIndexPath(AFAnalysisRule rule, ref StringBuilder sb) {
      if ((rule != null) && (rule.Parent != null)) {
        int idx = rule.Parent.AnalysisRules.IndexOf(rule);
        if (idx >= 0) {
          if (sb.Length > 0) {
            sb.Insert(0, @"\");
          }
          sb.Insert(0, string.Format(CultureInfo.InvariantCulture, "[{0}]", idx + 1)); // use 1 base index for import/export symmetry
          AFAnalysisRule parent = rule.Parent;
          CalculateIndexPath(parent, ref sb);
        }
      }
    }

    internal override void ExportChildren(AFExportInfo exportInfo) {
      // In CSV, children are exported only when rules, analysis templates or analyses are among
      // the exported types. XML always includes them.
      if (!exportInfo.NoReferences && HasChildren) {
        if (exportInfo.UseXML ||
          (exportInfo.UseCSV &&
           (exportInfo.IsExportingType(typeof(AFAnalysisRule)) ||
            exportInfo.IsExportingType(typeof(AFAnalysisTemplate)) ||
            exportInfo.IsExportingType(typeof(AFAnalysis))
           )
          )
         ) {
          foreach (AFAnalysisRule rule in AnalysisRules) {
            rule.Export(exportInfo);
          }
        }
      }
    }

    internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues) {
      try {
        StringDictionary csvColNames = null;
        if (importInfo.UseCSV) {
          csvColNames = CsvColumnDictionary;
        }

        string obj = nodeValues[AFCsvColumn.GetColumnName(csvColNames, XML_CONFIGSTRING_COL)] as string;
        if (obj != null) {
          // Detach the analysis from its template when the config string has changed, as a sign
          // that the new file has already deleted our analysis' children.
          // Only apply this to pre V2.6 version 

          if (importInfo != null && importInfo.UseXML && importInfo.SoftwareVersion != null
                  && importInfo.SoftwareVersion.CompareTo(new System.Version("2.6.0.0")) <= 0
                  && Analysis != null && Analysis.HasTemplate
                  && !string.Equals(this.ConfigString, obj, StringComparison.OrdinalIgnoreCase)) {
            importInfo.RaiseProgressEvent(
                    this,
                    new AFProgressEventArgs(
                            AFProgressStatus.InProgress,
                            Identity,
                            ID,
                            AFSupport.FormatString(Properties.Resources.MSG_IMPORT_DETACHING_ANALYSIS,
                                                                Analysis.GetType().Name,
                                                                Analysis.Name,
                                                                Analysis.Template.Name)));
            Analysis.DetachFromTemplate();
          }

          // no need to validate the string here, it will get validated when saved in SaveConfigChanges
          if (!importInfo.UseCSV || !string.Equals(obj, Properties.NonTranslatable.CSV_IMPORT_EXPORT_DEFINED_BY_TEMPLATE, StringComparison.OrdinalIgnoreCase)) {
            // If the analysis defined by an analysis template, it can only
            // be ConfigStringValidationEnabled independent due to the delay resolution for
            // an element reference until the target element is seen.  
            // 
            // When the ConfigString validation is turned off, exporting from PI AF having attribute 
            // templates in the file and importing on the systems where PI AF is off is broken 
            // unless the ConfigString is deferred to be set later when the attribute template is created.
            //
            // For an Analysis, we need values as is so any 'delayed' resolve will resolve correctly from the
            // Analyses's attributes.
            if ((Analysis == null || !Analysis.HasTemplate) && PISystem.ConfigStringValidationEnabled) {
              SimplifiedConfigString = obj;
            } else {
              ConfigString = obj;
            }
          }
        }

        // no need to validate the string here, it will get validated when saved in SaveConfigChanges
        obj = nodeValues[AFCsvColumn.GetColumnName(csvColNames, XML_VARIABLEMAPPING_COL)] as string;
        if (obj != null) {
          if (!importInfo.UseCSV || !string.Equals(obj, Properties.NonTranslatable.CSV_IMPORT_EXPORT_DEFINED_BY_TEMPLATE, StringComparison.OrdinalIgnoreCase)) {
            if (PISystem.ConfigStringValidationEnabled) {
              SimplifiedVariableMapping = obj;
            } else {
              VariableMapping = obj;
            }
          }
        }

        // Runs even if neither column was present, so the mapping mode's clearing or conflict
        // pruning applies to every imported rule.
        ReconcileOutputMappings(importInfo.AnalysisAttributeMapMode, GetTarget(this));

      } catch (Exception ex) {
        if (AFImportInfo.IsCatchableException(ex)) {
          // Catchable errors are reported and the row is skipped. If the progress handler returns
          // false, execution simply falls out of the catch block. Non-catchable exceptions
          // propagate.
          if (importInfo.RaiseProgressEvent(this, ex, true)) { return; }
        } else {
          throw;
        }
      }
    }

    internal void ReconcileOutputMappings(AFImportInfo.AFAnalysisAttributeMappingMode mappingMode, AFObject target) {
      switch (mappingMode) {
      case AFImportInfo.AFAnalysisAttributeMappingMode.Clear:
        ClearVariableMapForPasteOperation();
        break;
      case AFImportInfo.AFAnalysisAttributeMappingMode.TryToResolve:
        if (target != null && (SupportedBehaviors & AFAnalysisRuleBehaviors.SupportsStatePassing) == AFAnalysisRuleBehaviors.SupportsStatePassing) {
          AFVariableMap variableMap = AFVariableMap.Create(this);
          // Only mappings with a mapped path are checked against other analyses. Unmapped
          // variables are never removed.
          List<KeyValuePair<string, AFVariableMappingData>> resolvedMappings = variableMap.GetMappings().Where(kvPair => { return !string.IsNullOrEmpty(kvPair.Value.MappedPath); }).ToList();
          if (resolvedMappings.Count > 0) {
            if (target is AFBaseElement) {
              AFKeyedResults<AFAttribute, AFAnalysis> keyedResults;

              AFDatabase db = target.MyDatabase;
              using (var analysesOnTargetSearch = new AFAnalysisSearch(db, string.Empty,
                new[] { new AFSearchFilterToken(AFSearchFilter.Target, target.GetPath(db), AFSearchOperator.Equal),
                          new AFSearchFilterToken(AFSearchFilter.Sandbox, bool.TrueString, AFSearchOperator.Equal) })) {
                analysesOnTargetSearch.CacheTimeout = TimeSpan.FromMinutes(5);
                // Other sandbox analyses on the same target are searched. This rule's own analysis
                // is excluded so its own outputs are not seen as conflicts.
                keyedResults = GetOutputsForAnalyses(analysesOnTargetSearch.FindObjects(0, false, 0).Where((a => a != Analysis)));
              }

              foreach (KeyValuePair<string, AFVariableMappingData> mapping in resolvedMappings) {
                AFAttribute attribute = AFVariableResolver.ResolveExplicitMapping(mapping.Value.MappedPath, target, AFExcludedOption.UseGlobalSetting) as AFAttribute;
                AFAnalysis analysis;
                // A mapping is dropped when its attribute is already written by a different
                // analysis. This avoids two analyses writing one attribute after a paste or
                // import.
                if (attribute != null && keyedResults.TryGetValue(attribute, out analysis) && analysis != Analysis) {
                  variableMap.RemoveMapping(mapping.Key);
                }
              }

            } else if (target is AFElementTemplate) {
              IEnumerable<AFAnalysisTemplate> analysisTemplatesOnTargetTemplate;

              using (var analysesOnTargetTemplateSearch = new AFAnalysisTemplateSearch(this.Database, string.Empty,
                new[] { new AFSearchFilterToken(AFSearchFilter.Sandbox, bool.TrueString, AFSearchOperator.Equal),
                          new AFSearchFilterToken(AFSearchFilter.SortField, AFSortField.Name.ToString(), AFSearchOperator.Equal),
                          new AFSearchFilterToken(AFSearchFilter.SortOrder, AFSortOrder.Ascending.ToString(), AFSearchOperator.Equal)}))
                analysisTemplatesOnTargetTemplate = analysesOnTargetTemplateSearch.FindObjects(0, false, 0).Where(at => at != AnalysisTemplate);

              AFKeyedResults<AFAttributeTemplate, AFAnalysisTemplate> keyedResults = GetOutputsForAnalysisTemplates(analysisTemplatesOnTargetTemplate);

              foreach (KeyValuePair<string, AFVariableMappingData> mapping in resolvedMappings) {
                AFAttributeTemplate attribute = AFVariableResolver.ResolveExplicitMapping(mapping.Value.MappedPath, target, AFExcludedOption.UseGlobalSetting) as AFAttributeTemplate;
                AFAnalysisTemplate analysisTemplate;
                if (attribute != null && keyedResults.TryGetValue(attribute, out analysisTemplate) && analysisTemplate != AnalysisTemplate) {
                  variableMap.RemoveMapping(mapping.Key);
                }
              }
            }
          }
          // Written back even if nothing was removed. The setter compares case-insensitively, so
          // an unchanged mapping does not check out the owner.
          VariableMapping = variableMap.ToString();
        }
        break;
      default: break;
      }
    }

    internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, System.Guid childID, IDictionary nodeValues) {
      return InternalImportNodeAdd(importInfo, identity, childName, nodeValues);
    }

    /// <summary>
    /// When a CSV child rule's 1-based index equals the current child count, it is added now. A
    /// larger index, or a parent given through the substitution prefix, is deferred until the
    /// missing siblings or parent are added. A smaller index is a collision and is rejected.
    /// isDeferredAddition suppresses the duplicate "deferring" message on retry.
    /// </summary>
    AFObject InternalImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, IDictionary nodeValues, bool isDeferredAddition=false) {
      if ((importInfo != null) && (identity == AFIdentity.AnalysisRule)) {
        StringDictionary csvColNames = null;
        if (importInfo.UseCSV) {
          csvColNames = CsvColumnDictionary;
        }

        string pluginName = nodeValues[AFCsvColumn.GetColumnName(csvColNames, typeof(AFPlugIn).Name)] as string;
        if (!string.IsNullOrEmpty(pluginName)) {
          AFPlugIn plugIn = PISystem.AnalysisRulePlugIns[pluginName];
          if (plugIn == null) {
            if (Analysis != null) {
              Exception ex = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_ANALYSISRULE_NOT_FOUND, pluginName, Analysis.FriendlyName(true, false)));
              importInfo.RaiseProgressEvent(this, ex, true);
            }
            else if (AnalysisTemplate != null) {
              Exception ex = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_ANALYSISRULE_NOT_FOUND, pluginName, AnalysisTemplate.FriendlyName(true, false)));
              importInfo.RaiseProgressEvent(this, ex, true);
            }
            return null;
          }

          AFAnalysisRule addedRule = null;
          bool canAddNow = true;

          string importIndexStr = string.Empty;
          if (importInfo.UseCSV) {
            if (nodeValues != null) {
              importIndexStr = nodeValues[CSV_IDENTITY_COL] as string;
            }

            bool newRule = (!importInfo.ImportObjectAlternateName.StartsWith(Properties.NonTranslatable.IMPORT_CSV_PARENT_SUBSTITUTION_PREFIX, StringComparison.OrdinalIgnoreCase));
            if (newRule) {
              int index = GetAnalysisRuleIndex(GetChildIndexString(childName));
              if (index >= 0) {
                if (index < AnalysisRules.Count) {
                  Exception ex = new ArgumentOutOfRangeException(@"Name", AFSupport.FormatString(Properties.Resources.ERR_IMPORT_ADD_INDEX_ALREADY_IN_USE, importIndexStr, childName));
                  importInfo.RaiseProgressEvent(this, ex, true);
                  return null;
                } else if (index > AnalysisRules.Count) {
                  // must defer added until parent (with missing children created) is added
                  if (!isDeferredAddition) {
                    AFProgressEventArgs progress = new AFProgressEventArgs(AFProgressStatus.InProgress, identity, System.Guid.Empty, AFSupport.FormatString(Properties.Resources.MSG_DEFERRING_PROCESSING_LONG, importIndexStr, childName));
                    importInfo.RaiseProgressEvent(this, progress);
                  }
                  canAddNow = false;
                  // This seven-slot record must match deferredAddDataLength and the index readers:
                  // [0] parent, [1] delete flag, [2] line number, [3] direct flag, [4] index, [5]
                  // plug-in, [6] row values.
                  AFDeferredChange change = new AFDeferredChange(new object[] { this, importInfo.DeleteOperation, importInfo.ReaderCurrentLineNumber, newRule, index, plugIn, nodeValues }, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
                  importInfo.AddFinalDeferredChange(change);
                }
              } else {
                Exception ex = new ArgumentOutOfRangeException(@"Name", AFSupport.FormatString(Properties.Resources.ERR_IMPORT_ADD_INVALID_INDEX, importIndexStr, childName));
                importInfo.RaiseProgressEvent(this, ex, true);
                return null;
              }
            } else {
              // must defer added until parent (with missing children created) is added
              if (!isDeferredAddition) {
                AFProgressEventArgs progress = new AFProgressEventArgs(AFProgressStatus.InProgress, identity, System.Guid.Empty, AFSupport.FormatString(Properties.Resources.MSG_DEFERRING_PROCESSING_LONG, importIndexStr, childName));
                importInfo.RaiseProgressEvent(this, progress);
              }
              canAddNow = false;
              // The -1 index marks an indirect addition whose parent rule does not exist yet.
              // ProcessWaitingAdditions matches it later by the Name path.
              AFDeferredChange change = new AFDeferredChange(new object[] { this, importInfo.DeleteOperation, importInfo.ReaderCurrentLineNumber, newRule, -1, plugIn, nodeValues }, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
              importInfo.AddFinalDeferredChange(change);
            }
          }

          if (canAddNow) {
            if (importInfo.UseCSV) {
              AFProgressEventArgs progress = new AFProgressEventArgs(AFProgressStatus.InProgress, identity, System.Guid.Empty, AFSupport.FormatString(Properties.Resources.MSG_PROCESSING_LONG, importIndexStr, childName));
              importInfo.RaiseProgressEvent(this, progress);
            }

            addedRule = AnalysisRules.Add(plugIn);

            if (addedRule != null) {
              addedRule.ImportNodeUpdate(importInfo, addedRule.Name, nodeValues);
            }

            if (importInfo.UseCSV && addedRule != null) {
              // This Analysis Rule added is a Parent to some of the previously deferred children
              // so check and handle add of any 'waiting' changes
              // 
              ProcessWaitingAdditions(importInfo, nodeValues[CSV_PARENT_COL] as string, addedRule);
            }
          }

          return addedRule;
        }
      }
      return null;
    }

    /// <summary>
    /// Repeatedly scans the deferred list, newest first so RemoveAt is safe, and moves add records
    /// into two lists until a full pass moves nothing. Direct records belong to this collection.
    /// Indirect records name newParentRule's index path and the same analysis path as their parent.
    /// Each list is then replayed against its own parent.
    /// </summary>
    private void ProcessWaitingAdditions(AFImportInfo importInfo, string owningAnalysisPath, AFAnalysisRule newParentRule) {
      if ((importInfo != null) && importInfo.UseCSV && newParentRule != null) {
        List<AFDeferredChange> changes = importInfo.FinalDeferredChanges;
        if (changes != null && changes.Count > 0) {
          bool done = false;
          var direct = new List<AFDeferredChange>();
          var indirect = new List<AFDeferredChange>();
          IDictionary valueDict = null;

          while (!done) {
            int removed = 0;
            for (int i = changes.Count - 1; i >= 0; i--) {
              AFDeferredChange change = changes[i];
              if (change != null) {
                object[] data = change.ChangeData;
                // Only add records are considered; delete records have five slots. Indexes 1, 3
                // and 6 are read from the layout built in InternalImportNodeAdd.
                if (data != null && data.Length == deferredAddDataLength) {
                  bool isAddEvent = !((bool)data[1]);
                  if (isAddEvent) {
                    // extract data to see if change is a new rollup rule add
                    bool addDirect = ((bool)data[3]);
                    bool changeParentIsRule = (data[0] == this);
                    bool processed = false;

                    valueDict = data[6] as IDictionary;
                    if (valueDict != null) {
                      // Adding a child to our rule
                      if (changeParentIsRule && addDirect) {
                        direct.Add(change);
                        processed = true;
                      }
                      // Any child waiting to be added to a rule at the same level (parent rule child collection) as the new rule being added
                      else if (!addDirect &&
                               (data[0] is AFAnalysisRule)) {
                        string csvObjectPath = valueDict[CSV_PARENT_COL] as string;
                        if (!string.IsNullOrEmpty(csvObjectPath) &&
                            !string.IsNullOrEmpty(owningAnalysisPath) &&
                            string.Equals(owningAnalysisPath, csvObjectPath, StringComparison.OrdinalIgnoreCase)) {
                          // The Name path minus its last segment is the parent's index path, so it
                          // is compared with the new rule's own index path.
                          string csvObjectRulePath = GetParentRulePath(valueDict[@"Name"] as string); //GetParentRulePath will get rule path without name, same as GetIndexPath
                          string potentialParentPath = GetIndexPath(newParentRule);
                          if (!string.IsNullOrEmpty(potentialParentPath) &&
                              !string.IsNullOrEmpty(csvObjectRulePath) &&
                              string.Equals(potentialParentPath, csvObjectRulePath, StringComparison.OrdinalIgnoreCase)) {
                            indirect.Add(change);
                            processed = true;
                          }
                        }
                      }
                    }

                    if (processed) {
                      changes.RemoveAt(i);
                      removed++;
                    }
                  }
                }
              }
            }

            if (removed == 0) { done = true; }
          }
          // Direct records are replayed in the order collected, which is reverse file order
          // because the scan runs backwards. Each replay rechecks the index, and any that still do
          // not fit are deferred again.
          performWaitingAdditions(importInfo, this, direct);
          performWaitingAdditions(importInfo, newParentRule, indirect);
        }
      }
    }

    private static void performWaitingAdditions(AFImportInfo importInfo, AFAnalysisRule parentRule, IList<AFDeferredChange> additions) {
      if ((importInfo != null) && (parentRule != null) && (additions != null)) {
        foreach (AFDeferredChange change in additions) {
          if ((change != null) && (change.ChangeData != null)) {
            var valueDict = change.ChangeData[6] as IDictionary;
            string childName = valueDict[@"Name"] as string;
            // The alternate name and line position are set so that messages and nested deferrals
            // point to the original CSV row, not the row currently being read. They are reset
            // afterwards.
            importInfo.ImportObjectAlternateName = childName;
            try {
              importInfo.ReaderAlternateLineNumber = change.OriginalLineNumber;
              importInfo.ReaderAlternatePosition = change.OriginalPosition;
              parentRule.InternalImportNodeAdd(importInfo, AFIdentity.AnalysisRule, childName, valueDict, true);
            } finally {
              importInfo.ReaderAlternateLineNumber = -1;
              importInfo.ReaderAlternatePosition = -1;
            }
          }
        }
        additions.Clear();  // In case the form of import is attribute template (some additions can get reapplied)
      }
    }

    internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject) {
      if (afobject != null) {
        if (afobject.Identity == AFIdentity.AnalysisRule) {
          AFAnalysisRule rule = afobject as AFAnalysisRule;
          // CSV removals are deferred until after all additions, so index positions used by added
          // rows are not shifted mid-import. Templated analyses reject the removal immediately.
          if (importInfo != null && importInfo.UseCSV) {
            if (Analysis != null && Analysis.HasTemplate) {
              throw new System.InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_REMOVE_TMPLITEM,
                afobject.IdentityString, importInfo.ImportObjectAlternateName, FriendlyName(true, false), Analysis.Template.FriendlyName(true, false)));
            }

            // This five-slot record matches deferredDeleteDataLength: [0] parent, [1] delete flag,
            // [2] line number, [3] index string, [4] rule.
            AFDeferredChange change = new AFDeferredChange(new object[] { this, importInfo.DeleteOperation, importInfo.ReaderCurrentLineNumber, importInfo.ImportObjectAlternateName, rule },
                                                      importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
            importInfo.AddFinalDeferredChange(change);
          } else {
            AnalysisRules.Remove(rule);
          }
        } else {
          base.ImportRemove(importInfo, afobject);
        }
      }
    }

    internal override bool ImportDeferred(AFImportInfo importInfo, object[] deferredChangeData) {
      if (importInfo.UseCSV) {
        if ((bool)deferredChangeData[1]) {    // deferred operation was to remove
          int deletedLineNum = (int)deferredChangeData[2];
          string importIndexStr = deferredChangeData[3] as string;
          AFAnalysisRule rule = deferredChangeData[4] as AFAnalysisRule;
          if (rule != null) {
            AFProgressEventArgs progress = null;
            // The rule may already have been deleted by the time deferred processing runs. That
            // case is reported as skipped, reporting the line number or index, rather than as a
            // failure.
            if (!rule.IsDeleted) {
              string msg = string.IsNullOrEmpty(importIndexStr) ? rule.ToString() : importIndexStr;
              progress = new AFProgressEventArgs(AFProgressStatus.InProgress, rule.Identity, rule.ID, AFSupport.FormatString(Properties.Resources.MSG_IMPORT_DELETING, rule.IdentityString, msg));
              importInfo.RaiseProgressEvent(this, progress);
              AnalysisRules.Remove(rule);
            } else {
              if (string.IsNullOrEmpty(importIndexStr)) {
                progress = new AFProgressEventArgs(AFProgressStatus.InProgress, rule.Identity, rule.ID, AFSupport.FormatString(Properties.Resources.MSG_IMPORT_DELETE_SKIPPING_LINENUM_NOT_FOUND, rule.IdentityString, deletedLineNum.ToString(System.Globalization.CultureInfo.CurrentCulture)));
              } else {
                progress = new AFProgressEventArgs(AFProgressStatus.InProgress, rule.Identity, rule.ID, AFSupport.FormatString(Properties.Resources.MSG_IMPORT_DELETE_SKIPPING_NOT_FOUND, rule.IdentityString, importIndexStr));
              }
              importInfo.RaiseProgressEvent(this, progress);
            }
            return true;
          }
        } else {
          // This is the final pass, so errors are generated. Rows that still do not fit, whether
          // by index or because their parent is missing, throw here rather than being deferred
          // again.
          return ImportDeferredNodeAdd(importInfo, deferredChangeData, true);
        }
      }
      return base.ImportDeferred(importInfo, deferredChangeData);
    }

    private bool ImportDeferredNodeAdd(AFImportInfo importInfo, object[] deferredChangeData, bool generateErrors) {
      bool added = false;
      if ((importInfo != null) && importInfo.UseCSV &&
          deferredChangeData != null) {
        // Data is only processed for AFAnalysisRule instances that are add operations
        bool validTarget = deferredChangeData[0] == this;
        bool isDelete = (bool)deferredChangeData[1];
        if (validTarget && !isDelete) {
          bool direct = (bool)deferredChangeData[3];
          int index = (int)deferredChangeData[4];
          AFPlugIn plugIn = deferredChangeData[5] as AFPlugIn;
          IDictionary valueDict = deferredChangeData[6] as IDictionary;
          if ((plugIn != null) && (valueDict != null)) {
            string importIndexStr = valueDict[CSV_IDENTITY_COL] as string;
            string childName = valueDict[@"Name"] as string;
            if (direct) {
              // we know we have a valid index (orignal provided or one we calculated at the time the change was originally deferred)
              // and are able to directly add the analysis rule based on this index
              if (index < 0) {   // we should not land here since we adjust the index if not provided but just in case
                index = GetAnalysisRuleIndex(GetChildIndexString(childName));
              }
              // Adds only if the child goes directly at the end of the collection. A smaller index
              // means the slot is taken, and a larger one means siblings are still missing.
              if (index == AnalysisRules.Count) {   // we can add the analysis rule now based on index and existing rule count
                try {
                  AFProgressEventArgs progress = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.AnalysisRule, System.Guid.Empty, AFSupport.FormatString(Properties.Resources.MSG_PROCESSING_LONG, importIndexStr, childName));
                  importInfo.RaiseProgressEvent(this, progress);
                  AFAnalysisRule addedRule = AnalysisRules.Add(plugIn);
                  if (addedRule != null) {
                    added = true;
                    addedRule.ImportNodeUpdate(importInfo, addedRule.Name, valueDict);
                  }
                } catch (Exception ex) {
                  if (AFImportInfo.IsCatchableException(ex)) {
                    if (importInfo.RaiseProgressEvent(this, ex, true)) { return added; }
                  } else {
                    throw;
                  }
                }
              } else if (generateErrors) {    //conflict in index
                Exception ex;
                if (index < AnalysisRules.Count) {
                  ex = new System.ArgumentOutOfRangeException(@"Name", AFSupport.FormatString(Properties.Resources.ERR_IMPORT_ADD_INDEX_ALREADY_IN_USE, importIndexStr, childName));
                } else {
                  ex = new System.ArgumentOutOfRangeException(@"Name", AFSupport.FormatString(Properties.Resources.ERR_IMPORT_ADD_INDEX_OUT_OF_RANGE, importIndexStr, childName));
                }
                throw ex;
              }
            } else if (generateErrors) {
              throw new System.ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_PARENT_NOT_FOUND, valueDict[CSV_PARENT_COL] + @"\" + GetParentRulePath(childName)));
            }
          }
        }
      }
      return added;
    }

    /// <summary>
    /// GetChildIndexString assumes the import index is added to the AFAnalysisRules collection that FullPath is from.
    /// </summary>
    /// <param name="fullPathStr"></param>
    /// <returns></returns>
    static string GetChildIndexString(string fullPathStr) {
      string childIndexStr = fullPathStr;
      if (!string.IsNullOrEmpty(fullPathStr)) {
        int index = fullPathStr.LastIndexOf('\\');
        // Returns the last backslash segment. For example, "[1]\[4]" gives "[4]", and a string
        // with no backslash is returned whole.
        childIndexStr = (index >= 0) ? fullPathStr.Substring(index + 1) : fullPathStr;
      }

      return childIndexStr;
    }

    /// <summary>
    /// GetParentRulePath assumes the last bracketed index is the index of the rule in question and returns the path
    /// leading to the rule's parent rule.
    /// </summary>
    /// <param name="fullPathStr"></param>
    /// <returns></returns>
    internal static string GetParentRulePath(string fullPathStr) {
      string parentRuleIndexStr = fullPathStr;
      if (!string.IsNullOrEmpty(fullPathStr)) {
        int index = fullPathStr.LastIndexOf('\\');
        // For example, "[1]\[4]" gives "[1]". A path without a separator, or whose only separator
        // is at position 0, comes back unchanged.
        parentRuleIndexStr = (index > 0) ? fullPathStr.Substring(0, index) : fullPathStr;
      }

      return parentRuleIndexStr;
    }
    #endregion

    #region Errors


    /// <summary>
    /// SDK codes are looked up as "ERR_AFAnalysisError_" plus the enum name. Lookup or formatting
    /// errors are traced and yield an empty string, which callers take as "no localized text".
    /// Other exception types propagate.
    /// </summary>
    public string GetLocalizedError(IFormatProvider formatProvider, int errorCode, bool isSdkError, params object[] args) {
      //effectively, no error if this is thrown...
      string errorReturn = string.Empty;

      try {
        var cultureInfo = formatProvider as System.Globalization.CultureInfo;
        if (isSdkError) {
          AFAnalysisError error = (AFAnalysisError)errorCode;
          var errorKey = "ERR_AFAnalysisError_" + error.ToString();
          errorReturn = AFSupport.FormatString(Properties.Resources.ResourceManager.GetString((errorKey), cultureInfo), args);
        } else {
          errorReturn = ErrorToLocalizedString(errorCode, false, cultureInfo, args);
        }
      } catch (ArgumentException ex) {
        // Catch any argument exceptions, but the errorReturn should
        // still be empty in order to get to the default errors that SDK throws
        if (AFETWTrace.IsErrorEnabled) { AFETWTrace.WriteError(ex); }
      } catch (FormatException fex) {
        // Catch any format exceptions, due to wrong number of arguments in the
        // string but the errorReturn should still be empty.
        if (AFETWTrace.IsErrorEnabled) { AFETWTrace.WriteError(fex); }
      } catch (IndexOutOfRangeException ex) {
        // Catch any index out of range exceptions, again errorReturn should still be empty.
        if (AFETWTrace.IsErrorEnabled) { AFETWTrace.WriteError(ex); }
      }
      return errorReturn;
    }

    /// <summary>
    /// Converts an error code that is not an SDK error code into a localized string. Derived classes
    /// can override this to supply their own error codes and strings.
    /// </summary>
    protected virtual string ErrorToLocalizedString(int errorCode, bool isSdkError, System.Globalization.CultureInfo culture, params object[] args) {
      // For customers who create their own AFErrorCodes.
      string unknownError = Properties.Resources.ResourceManager.GetString("ERR_AFANALYSISERRORCODES_UNHANDLED_NOT_SDK", culture);
      // Derived rules with their own error codes are expected to override this. The default
      // formats a generic message containing the numeric code.
      return string.Format(culture, unknownError, errorCode);
    }
    #endregion


    #region Analysis Rule Methods

    /// <summary>
    /// Called when variables should be defined for the analysis rule. This method is the starting
    /// point in the analysis rule evaluation.
    /// </summary>
    /// <param name="analysisRuleVariableDefinitions">The bulder object that help
    /// define the input and output variables for the analysis rule.</param>
    protected virtual void DefineVariables(AFAnalysisRuleVariableDefinitions analysisRuleVariableDefinitions) { }


    /// <summary>
    /// Called when the configuration has been resolved so that an analysis rule can be interpreted in this
    /// specific context. This may become performance criticial because calls to an analysis can
    /// iterate over timestamps in producing analysis results.
    /// </summary>
    /// <param name="analysisRuleConfiguration">The context to use in resolving the configuration.</param>
    protected virtual void Initialize(AFAnalysisRuleConfiguration analysisRuleConfiguration) { }

    /// <summary>
    /// Called to save any recovery state used in a calculation. State passing enables calculations to have
    /// reproducible results which is essential for publish operations and is highly desirable for running 
    /// analyses on web farms.
    /// </summary>
    /// <seealso cref="IAFAnalysisRuleState"/>
    /// <param name="configuration">The context to recover run to run state.</param>
    /// <param name="state">An area to save (set) and retrieve (get) the recovery state.</param>
    protected virtual void RecoverState(AFAnalysisRuleConfiguration configuration, IAFAnalysisRuleState state) { }

    /// <summary>
    /// A new configuration is created from the definitions, and the derived rule's Initialize hook
    /// runs on every call, so each call returns a freshly initialized object.
    /// </summary>
    internal AFAnalysisRuleConfiguration GetConfiguration(AFAnalysisRuleVariableDefinitions variableDefinitions) {
      if (variableDefinitions == null) { throw new System.ArgumentNullException(nameof(variableDefinitions)); }
      AFAnalysisRuleConfiguration configuration = new AFAnalysisRuleConfiguration(variableDefinitions);
      Initialize(configuration);
      return configuration;
    }
    #endregion

    #region Nested Types

    /// <summary>
    /// Holds the state that cannot be stored on the owning analysis or template: the rule's own
    /// config string, variable mapping, plug-in, template counterpart and child collection. It is
    /// used for nested rules and for top-level rules that have children.
    /// </summary>
    private sealed class ChildRuleMembers {
      private AFObject _analysisOrTemplate;
      /// <summary>
      /// Holds either the AFPlugIn object or only its Guid. PlugIn(system) upgrades a Guid to the
      /// object when it can be looked up, and turns a deleted plug-in back into its Guid.
      /// </summary>
      private object _plugInOrID;

      public ChildRuleMembers(AFAnalysisRule parent, AFAnalysisTemplate template, AFAnalysis analysis, AFPlugIn plugIn, AFAnalysisRule templateAnalysisRule) {
        _plugInOrID = plugIn;
        if (analysis != null) {
          _analysisOrTemplate = analysis;
        } else {
          _analysisOrTemplate = template;
        }
        TemplateAnalysisRule = templateAnalysisRule;
        ChildRules = new AFAnalysisRules(AFCollectionType.AllowDuplicateNames | AFCollectionType.SubCollection, parent, template, analysis);
      }

      public string ConfigString { get; set; }

      public string VariableMapping { get; set; }

      public AFAnalysisRule TemplateAnalysisRule { get; private set; }

      public AFAnalysisRules ChildRules { get; private set; }

      public AFIdentity OwnerIdentity {
        get {
          if (_analysisOrTemplate != null) {
            return _analysisOrTemplate.Identity;
          }
          return AFIdentity.Unknown;
        }
      }

      public AFAnalysis Analysis {
        get { return _analysisOrTemplate as AFAnalysis; }
        set { _analysisOrTemplate = value; }
      }

      public AFAnalysisTemplate AnalysisTemplate {
        get { return _analysisOrTemplate as AFAnalysisTemplate; }
        set { _analysisOrTemplate = value; }
      }

      public System.Guid PlugInID {
        get {
          object plugInOrID = _plugInOrID;
          if (plugInOrID is System.Guid) {
            return (System.Guid)plugInOrID;
          }
          return (plugInOrID as AFPlugIn)?.ID ?? System.Guid.Empty;
        }
        set {
          // An empty Guid clears the slot, so later PlugIn(...) returns null rather than trying to
          // look up Guid.Empty.
          if (value == System.Guid.Empty) {
            _plugInOrID = null;
            return;
          }
          // This comparison keeps a resolved AFPlugIn object in place when the same ID is assigned
          // again, so it is not downgraded to a bare Guid.
          if (PlugInID != value) {
            _plugInOrID = value;
          }
        }
      }

      public AFPlugIn PlugIn(PISystem system) {
        if (_plugInOrID == null) { return null; }

        AFPlugIn plugIn = _plugInOrID as AFPlugIn;
        // A deleted plug-in is replaced by its ID so the next call can resolve a fresh instance
        // from the system's collection.
        if (plugIn != null && plugIn.IsDeleted) {
          _plugInOrID = plugIn.ID;
          plugIn = null;
        }
        if (plugIn != null) { return plugIn; }

        if (_plugInOrID is System.Guid) {
          System.Guid id = PlugInID;
          // If the system is null, or no plug-in with that ID is found, this returns null and
          // leaves the Guid in place so a later call can retry.
          if (id != System.Guid.Empty && system != null) {
            plugIn = system.AnalysisRulePlugIns[id];
            if (plugIn != null) {
              _plugInOrID = plugIn;
            }
            return plugIn;
          }
        }
        return null;
      }
    }

    /// <summary>
    /// Indicates whether an analysis rule class is a model analysis rule.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class IsModelAnalysisRuleAttribute : System.Attribute {
      /// <summary>
      /// Initializes a new instance of the attribute.
      /// </summary>
      /// <param name="value">True if the analysis rule is a model analysis rule.</param>
      public IsModelAnalysisRuleAttribute(bool value) {
        Value = value;
      }

      /// <summary>
      /// Gets whether the analysis rule is a model analysis rule.
      /// </summary>
      public bool Value { get; private set; }
    }

    /// <summary>
    /// Indicates whether an analysis rule class supports child analysis rules.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public sealed class SupportsChildAnalysisRuleAttribute : System.Attribute {
      /// <summary>
      /// Initializes a new instance of the attribute.
      /// </summary>
      /// <param name="value">True if the analysis rule supports child analysis rules.</param>
      public SupportsChildAnalysisRuleAttribute(bool value) {
        Value = value;
      }

      /// <summary>
      /// Gets whether the analysis rule supports child analysis rules.
      /// </summary>
      public bool Value { get; private set; }
    }
    #endregion
  }
}
