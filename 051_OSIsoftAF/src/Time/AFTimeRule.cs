using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Security.Principal;
using System.Threading;

using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AF.Time
{
    /// <summary>
    /// The AFTimeRule defines the logic that is used for time rule evaluation.
    /// it is the abstract class that is inherited by other subclasses.
    /// </summary>
    [Serializable]
    public abstract class AFTimeRule : AFObject, IAFNamedObject, IAFObjectDescription, IComparable<AFTimeRule>, OSIsoft.AF.Diagnostics.IAFTrace
    {
        /// <summary>
        /// A delegate that is used when the AFTimeRule object is changed via the ConfigString property.
        /// </summary>
        /// <remarks>
        /// The SaveConfigChangesHandler can be used to customize save logic.
        /// If no handler is provided, an internal call will be made to DefaultSaveConfigChanges.
        /// The handler must be provided via SetSaveConfigChangesHandler.
        /// </remarks>
        public delegate void SaveConfigChangesHandler(AFTimeRule sender, string newConfigString);

        /// <summary>
        /// Tracks whether this object is being initialized.
        /// </summary>
        private int _isInitializing = 1;
        /// <summary>
        /// True from construction until Initialize calls FinishInitializing, because the flag
        /// starts at 1. It is also true while SaveConfigChanges is saving.
        /// </summary>
        public bool IsInitializing
        {
            get { return _isInitializing != 0; }
        }

        /// <summary>
        /// Begins an initialization process for this instance.
        /// </summary>
        /// <returns>false if a previous initialization is in progress. true if this is the winner.</returns>
        internal bool StartInitializing()
        {
            // Succeeds only when the flag is 0, and sets it to 1 atomically. A caller that gets
            // false must not run the guarded work, because another initialization or save holds
            // the flag.
            return Interlocked.CompareExchange(ref _isInitializing, 1, 0) == 0;
        }

        /// <summary>
        /// Finish the initialization process.
        /// </summary>
        internal void FinishInitializing()
        {
            Interlocked.Exchange(ref _isInitializing, 0);
        }

        private SaveConfigChangesHandler _saveConfigChangesHandler;

        /// <summary>
        /// A single static timer drives event checks for every time rule in the process.
        /// </summary>
        private static SharedTimeRuleTimer _sharedTimer = new SharedTimeRuleTimer();

        /// <summary>
        /// Default constructor
        /// </summary>
        protected AFTimeRule()
            : base(Guid.Empty)
        {
            this.StorageForName = AFName.GenerateUniqueName;
        }

        /// <summary>
        /// Constructor with name and description
        /// </summary>
        protected AFTimeRule(string name, string description)
            : base(Guid.Empty)
        {
            this.StorageForName = AFName.Create(name);
        }

        #region AFObject, IAFNamedObject Implementation

        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.TimeRule; }
        }

        internal sealed override AFName StorageForName { get; set; }
        internal override bool StorageForIsDeleted { get; set; }
        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        /// <summary>
        /// Gets the name of the time rule.
        /// </summary>
        /// <value>The name of the time rule.</value>
        public string Name
        {
            [DebuggerStepThrough]
            get { return this.MyName; }
        }

        #endregion

        #region IAFObjectDescription Implementation

        /// <summary>
        /// Gets the description associated with the time rule.
        /// </summary>
        /// <value>The description of the time rule.</value>
        public string Description
        {
            [DebuggerStepThrough]
            get
            {
                // A stub reports its error text. Other rules take the plug-in description, or an
                // empty string when there is no plug-in.
                if (this is AFTimeRuleStub)
                {
                    return ((AFTimeRuleStub)this).ErrorDescription;
                } 
                else 
                {
                    AFPlugIn pi = this.PlugIn;
                    return (pi != null) ? pi.Description : string.Empty;
                }
            }
        }

        [Obsolete("This method is no longer used.", false)]
        [Browsable(false)]
        protected void SetDescription(string description)
        {
            //Do nothing
        }

        #endregion

        /// <summary>
        /// Gets the database in which the time rule is contained.
        /// </summary>
        /// <value>The database that contains the time rule.</value>
        public AFDatabase Database
        {
            [DebuggerStepThrough]
            get { return this.MyDatabase; }
        }

        /// <summary>
        /// Gets the plug-in for the time rule.
        /// </summary>
        /// <value>The plug-in.</value>
        public AFPlugIn PlugIn
        {
            get
            {
                // Lookup order is analysis, then template, then a plug-in stored directly. A
                // plug-in is stored only when Initialize received neither owner.
                if (this.Analysis != null)
                    return this.Analysis.TimeRulePlugIn;
                else if (AnalysisTemplate != null)
                    return AnalysisTemplate.TimeRulePlugIn;
                else 
                    return _analysisOrTemplateOrPlugIn as AFPlugIn;
            }
        }

        /// <summary>
        /// Reference to the AnalysisTemplate that owns this AFTimeRule.
        /// </summary>
        public virtual AFAnalysisTemplate AnalysisTemplate
        {
            [DebuggerStepThrough]
            get
            {
                return _analysisOrTemplateOrPlugIn as AFAnalysisTemplate;
            }

            set
            {
                // Taking an owner also takes its database. Assigning null clears the owner but
                // keeps the database.
                if (value != null)
                    this.MyDatabase = value.Database;
                _analysisOrTemplateOrPlugIn = value;
            }
        }

        /// <summary>
        /// Reference to the Analysis that owns this AFTimeRule.
        /// </summary>
        public virtual AFAnalysis Analysis
        {
            [DebuggerStepThrough]
            get
            {
                return _analysisOrTemplateOrPlugIn as AFAnalysis;
            }

            set
            {
                if (value != null)
                    this.MyDatabase = value.Database;
                _analysisOrTemplateOrPlugIn = value;
            }
        }

        /// <summary>
        /// Holds exactly one of analysis, template or plug-in, so assigning any of them replaces
        /// the others.
        /// </summary>
        private object _analysisOrTemplateOrPlugIn = null;

        internal void Initialize(AFAnalysisTemplate template, AFAnalysis analysis, AFPlugIn plugIn, string configString)
        {

            // The ID comes from the owning analysis, else the template, else a new Guid. A rule
            // owned by an analysis or template therefore shares its owner's ID.
            if (analysis != null)
            {
                this.ID = analysis.ID;
                this.Analysis = analysis;
            }
            else if (template != null)
            {
                this.ID = template.ID;
                AnalysisTemplate = template;
            }
            else
            {   
                this.ID = System.Guid.NewGuid();
                _analysisOrTemplateOrPlugIn = plugIn;
            }

            // Set the PISystem if it hasn't already been set
            if (plugIn != null)
            {
                if (this.PISystem == null)
                {
                    this.PISystem = plugIn.PISystem;
                }
                // if name is wild card, replace it by plug-in's name
                if (AFSupport.StringCompare(this.Name, "*", true))
                {
                    this.SetName(plugIn.Name);
                }                
            }
                 
            // Only missing-method and missing-member exceptions escape. Any other failure while
            // applying the config string is swallowed, so the rule is still created. An empty
            // argument falls back to the owner's stored string, which is null when there is no
            // owner.
            try
            {
                if (string.IsNullOrEmpty(configString))
                {
                    this.ConfigString = this.ConfigStringStored;
                }
                else
                {
                    this.ConfigString = configString;
                }

            }
            // Do not catch MissingMethod and MissingMember exceptions
            catch (MissingMethodException)
            {
                throw;
            }
            catch (MissingMemberException)
            {
                throw;
            }
            // All other errors are ignored.
            catch
            {
            }

            // set initialization finished
            this.FinishInitializing();

        }

        #region IComparable<AFTimeRule> Members

        int IComparable<AFTimeRule>.CompareTo(AFTimeRule other)
        {
            // A null other sorts first. Names compare ignoring case under the current culture.
            return
                other == null
                ? 1
                : String.Compare(this.Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        #endregion

        #region IAFTrace Members

        /// <summary>
        /// Outputs a trace message at the specified level
        /// </summary>
        /// <param name="level">trace level</param>
        /// <param name="message">trace message</param>
        public void TraceEvent(AFTraceSwitchLevel level, string message)
        {
            // Messages go through the owning analysis when it exists and is not deleted. Otherwise
            // they go to the global trace.
            if (this.Analysis != null && !this.Analysis.IsDeleted)
            {
                this.Analysis.TraceEvent(level, message);
            }
            else
            {
                AFTrace.TraceEvent(level, message);
            }
        }

        /// <summary>
        /// Outputs a formatted trace message at the specified level
        /// </summary>
        /// <param name="level">trace level</param>
        /// <param name="format">trace message</param>
        /// <param name="args">format arguments</param>
        public void TraceEvent(AFTraceSwitchLevel level, string format, params object[] args)
        {
            if (this.Analysis != null && !this.Analysis.IsDeleted)
            {
                this.Analysis.TraceEvent(level, format, args);
            }
            else
            {
                AFTrace.TraceEvent(level, format, args);
            }
        }

        /// <summary>
        /// Outputs a trace message at the specified level with a duration
        /// </summary>
        /// <param name="level">trace level</param>
        /// <param name="message">trace message</param>
        /// <param name="durationInMilliseconds">duration in milliseconds</param>
        public void TraceEvent(AFTraceSwitchLevel level, string message, int durationInMilliseconds)
        {
            if (this.Analysis != null && !this.Analysis.IsDeleted)
            {
                this.Analysis.TraceEvent(level, message, durationInMilliseconds);
            }
            else
            {
                AFTrace.TraceEvent(level, message, durationInMilliseconds);
            }
        }

        /// <summary>
        /// Outputs a formatted trace message at the error level
        /// </summary>
        /// <param name="format">trace message</param>
        /// <param name="args">format arguments</param>
        public void TraceError(string format, params object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Error, format, args);
        }

        /// <summary>
        /// Outputs a formatted trace message at the warning level
        /// </summary>
        /// <param name="format">trace message</param>
        /// <param name="args">format arguments</param>
        public void TraceWarning(string format, params object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Warning, format, args);
        }

        /// <summary>
        /// Outputs a formatted trace message at the informational level
        /// </summary>
        /// <param name="format">trace message</param>
        /// <param name="args">format arguments</param>
        public void TraceInformation(string format, params object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Information, format, args);
        }

        /// <summary>
        /// Outputs a formatted trace message at the summary level
        /// </summary>
        /// <param name="format">trace message</param>
        /// <param name="args">format arguments</param>
        public void TraceSummary(string format, params object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Summary, format, args);
        }

        /// <summary>
        /// Outputs a formatted trace message at the detail level
        /// </summary>
        /// <param name="format">trace message</param>
        /// <param name="args">format arguments</param>
        public void TraceDetail(string format, params object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Detail, format, args);
        }

        /// <summary>
        /// Outputs a formatted trace message at the data level
        /// </summary>
        /// <param name="format">trace message</param>
        /// <param name="args">format arguments</param>
        public void TraceData(string format, params object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Data, format, args);
        }

        /// <summary>
        /// Queries whether trace messages of the specified level are enabled
        /// </summary>
        public bool IsTraced(AFTraceSwitchLevel level)
        {
            return AFTrace.IsTraced(level, this.Analysis);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Searches an AnalysisTemplate for the TimeRule with the given unique identifier, if it exists.
        /// </summary>
        /// <param name="template">The AnalysisTemplate to search for the specified TimeRule</param>
        /// <param name="id">The Guid of the TimeRule to find</param>
        /// <returns>The found AFTimeRule</returns>
        public static AFTimeRule FindTimeRule(AFAnalysisTemplate template, Guid id)
        {
            // An owner holds at most one time rule. It is returned only when its ID matches;
            // otherwise null.
            CheckNullOrDeleted("template", template);
            if (template.TimeRule == null) return null;
            if (template.TimeRule.ID == id)
                return template.TimeRule;
            else
                return null;
        }

        /// <summary>
        /// Searches an AFAnalysis for the TimeRule with the given unique identifier, if it exists.
        /// </summary>
        /// <param name="analysis">The AFAnalysis to search for the specified TimeRule</param>
        /// <param name="id">The Guid of the TimeRule to find</param>
        /// <returns>The found AFTimeRule</returns>
        public static AFTimeRule FindTimeRule(AFAnalysis analysis, Guid id)
        {
            CheckNullOrDeleted("analysis", analysis);
            if (analysis.TimeRule == null) return null;
            if (analysis.TimeRule.ID == id)
                return analysis.TimeRule;
            else
                return null;
        }

        /// <summary>
        /// Gets the ConfigString of the AFTimeRule.
        /// </summary>
        /// <remarks>
        /// It is overridden in sub classes to get the relevant timerule config string for the sub class.
        /// </remarks>
        public virtual string ConfigString
        {
            // The base rule has no config string: it reads null and ignores assignments.
            // Subclasses store the value and call SaveConfigChanges.
            [DebuggerStepThrough]
            get { return null; }
            [DebuggerStepThrough]
            set { }  // Do nothing.
        }

        /// <summary>
        /// Defaults to the full config string. Import assigns through this when config string
        /// validation is enabled.
        /// </summary>
        public virtual string SimplifiedConfigString
        {
            get
            {
                return this.ConfigString;
            }
            set 
            {
                this.ConfigString = value;
            }
        }

        /// <summary>
        /// Gets or sets the additional information stored in the AFAnalysis or AFAnalysisTemplate for the time rule.
        /// </summary>
        public object AdditionalInfo
        {
            [DebuggerStepThrough]
            get
            {
                if (this.Analysis != null)
                    return this.Analysis.TimeRuleAdditionalInfo;
                else if (AnalysisTemplate != null)
                    return AnalysisTemplate.TimeRuleAdditionalInfo;
                else
                    return null;
            }
            set
            {
                // An unchanged value is skipped, so there is no check-out and no change events.
                // With no owner, the getter reads null and the setter stores nothing.
                if (!object.Equals(this.AdditionalInfo, value))
                {
                    // RaiseEventItems receives what InitEventItems returned, and runs in finally
                    // even when AutoCheckOut or the store throws.
                    bool originalRaiseChanged = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        if (this.Analysis != null)
                            this.Analysis.TimeRuleAdditionalInfo = value;
                        else if (AnalysisTemplate != null)
                            AnalysisTemplate.TimeRuleAdditionalInfo = value;
                    }
                    finally
                    {
                        RaiseEventItems(originalRaiseChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether duplicated items are merged, as stored in the AFAnalysis or AFAnalysisTemplate.
        /// </summary>
        public bool MergeDuplicatedItems
        {
            [DebuggerStepThrough]
            get
            {
                if (this.Analysis != null)
                    return this.Analysis.TimeRuleMergeDuplicatedItems;
                // Reads false when there is no owner.
                return AnalysisTemplate != null && AnalysisTemplate.TimeRuleMergeDuplicatedItems;
            }
            set
            {
                if (this.MergeDuplicatedItems != value)
                {
                    bool originalRaiseChanged = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        if (this.Analysis != null)
                            this.Analysis.TimeRuleMergeDuplicatedItems = value;
                        else if (AnalysisTemplate != null)
                            AnalysisTemplate.TimeRuleMergeDuplicatedItems = value;
                    }
                    finally
                    {
                        RaiseEventItems(originalRaiseChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the type of the editor for the time rule.  The default implementation returns null.
        /// </summary>
        public virtual Type EditorType
        {
            [DebuggerStepThrough]
            get { return null; }
        }

        /// <summary>
        /// Gets the editor for the time rule.  The default implementation returns the default value.
        /// </summary>
        public virtual T GetEditor<T>() where T : class
        {
            return default(T);
        }

        /// <summary>
        /// Gets the display string of the time rule.
        /// </summary>
        public virtual string DisplayString
        {
            get { return this.ToString(); }
        }

        /// <summary>
        /// Resolves the time rule configuration against the target of the owning analysis or template.
        /// </summary>
        public void RefreshConfiguration()
        {
            // The analysis target is used only when the analysis defines its own time rule.
            // Otherwise the template target is used. A deleted rule or owner yields no target, and
            // then ResolveConfiguration is not called.
            AFObject target = null;
            if (!this.IsDeleted)
            {
                if (this.Analysis != null && !this.Analysis.IsTimeRuleDefinedByTemplate)
                {
                    if (!this.Analysis.IsDeleted)
                        target = this.Analysis.Target as AFObject;
                }
                else if (AnalysisTemplate != null && !AnalysisTemplate.IsDeleted)
                {
                    target = AnalysisTemplate.Target;
                }
            }

            if (target != null)
                ResolveConfiguration(target);
        }

        /// <summary>
        /// Gets the ConfigString for the AFTimeRule stored in the AFAnalysis or AFAnalysisTemplate.
        /// </summary>
        public string ConfigStringStored
        {
            get
            {
                if (this.Analysis != null)
                    return this.Analysis.TimeRuleConfigString;
                else if (AnalysisTemplate != null)
                    return AnalysisTemplate.TimeRuleConfigString;
                else
                    return null;
            }
        }

        /// <summary>
        /// Protected method to save any changes to ConfigString.
        /// If handler is provided, it will be the responsibility of the handler to do saving and error handling.
        /// Otherwise, it will call DefaultSaveConfigChanges()
        /// </summary>
        protected void SaveConfigChanges()
        {
            // A save happens only when the current string differs from the stored one, compared
            // ordinally, case included.
            if (!string.Equals(this.ConfigString, this.ConfigStringStored, StringComparison.Ordinal))
            {
                // This fails while Initialize is still running or another save holds the flag.
                // Config strings applied during initialization are therefore not saved, and a
                // handler that sets ConfigString again does not start a nested save.
                if (StartInitializing())
                {
                    bool originalRaiseChanged = InitEventItems();
                    try
                    {
                        // Validation runs before either save path. If it throws, nothing is
                        // stored, but finally still clears the flag and raises events.
                        ValidateConfigString(this.ConfigString);

                        // The handler is copied to a local so a concurrent
                        // SetSaveConfigChangesHandler(null) cannot clear it between the check and
                        // the call.
                        SaveConfigChangesHandler handler = _saveConfigChangesHandler;
                        if (handler != null)
                        {
                            handler(this, this.ConfigString);
                        }
                        else
                        {
                            DefaultSaveConfigChanges();
                        }
                    }
                    finally
                    {
                        this.FinishInitializing();
                        RaiseEventItems(originalRaiseChanged);
                    }
                }
            }
        }

        /// <summary>
        /// Method called to resolve the timerule with the RefreshConfiguration action
        /// </summary>
        protected internal virtual void ResolveConfiguration(AFObject target)
        {
            
        }

        /// <summary>
        /// Sets the save changes handler.  The save changes handler is a function that gets called when the AFTimeRule object
        /// gets changed by the user.
        /// </summary>
        public void SetSaveConfigChangesHandler(SaveConfigChangesHandler handler)
        {
            this._saveConfigChangesHandler = handler;
        }

        /// <summary>
        /// Provides for the default save changed implementation. It will be used if a save
        /// changes handler is not available.
        /// </summary>
        public void DefaultSaveConfigChanges()
        {
            // For an analysis whose string equals its template's, the analysis value is set to
            // null so the template's string applies. This happens only when the analysis holds a
            // raw value of its own. A differing string is stored on the analysis. Check-out
            // happens only when a stored value actually changes.
            if (this.Analysis != null)
            {
                AFAnalysisTemplate template = this.Analysis.Template;
                if (template != null && !template.IsDeleted && string.Equals(this.ConfigString, template.TimeRuleConfigString, StringComparison.Ordinal))
                {
                    if (this.Analysis.TimeRuleRawConfigString != null)
                    {
                        AutoCheckOut(null, false, true, true, true); // Don't check for range - only this object
                        this.Analysis.TimeRuleConfigString = null;
                    }
                }
                else
                {
                    if (!string.Equals(this.Analysis.TimeRuleConfigString, this.ConfigString, StringComparison.Ordinal))
                    {
                        AutoCheckOut(null, false, true, true, true); // Don't check for range - only this object
                        this.Analysis.TimeRuleConfigString = this.ConfigString;
                    }
                }
            }
            else if (AnalysisTemplate != null)
            {
                if (!string.Equals(this.ConfigString, AnalysisTemplate.TimeRuleConfigString, StringComparison.Ordinal))
                {
                    AutoCheckOut(null, false, true, true, true); // Don't check for range - only this object
                    AnalysisTemplate.TimeRuleConfigString = this.ConfigString;
                }
            }
        }

        /// <summary>
        /// Method called to load data for this object.
        /// </summary>
        protected void Load()
        {
            // The analysis header is reloaded in preference to the template's. Nothing is loaded
            // when the owner has no transactable.
            if (this.Analysis != null && this.Analysis.AFTransactable != null)
                this.Analysis.AFTransactable.LoadHeader(true);
            else if (AnalysisTemplate != null && AnalysisTemplate.AFTransactable != null)
                AnalysisTemplate.AFTransactable.LoadHeader(true);
        }

        /// <summary>
        /// Computes the next start time of this AFTimeRule.
        /// </summary>
        /// <param name="prevStartTime">The previous start time to compute for.</param>
        /// <returns>The next event time</returns>
        protected virtual AFTime ComputeNextStartTime(AFTime prevStartTime)
        {
            // Base behaviour: an empty time gives the start of the first event, or MinValue when
            // there is none. Any other time is returned unchanged, so base events have equal start
            // and end. Subclasses override this with real scheduling.
            if (prevStartTime.IsEmpty)
            {
                // Get the first event
                AFTimeRuleEvent firstEvent = this.ComputeFirstEvent();
                if (firstEvent != null)
                {
                    return firstEvent.StartTime;
                }
                else
                {
                    return AFTime.MinValue;
                }
            }
            else
            {
                return prevStartTime;
            }
        }

        /// <summary>
        /// Computes the first event from the current time.
        /// </summary>
        /// <returns>The first event found scanning back through time.</returns>
        protected AFTimeRuleEvent ComputeFirstEvent()
        {
            return ComputeFirstEvent(AFTime.Now);
        }

        /// <summary>
        /// Computes the first event from the specified reference time
        /// </summary>
        /// <param name="referenceTime">The time at which the search will begin</param>
        /// <returns>The first event prior to or at the specified time</returns>
        /// <remarks>
        /// The backward search is limited to 1095 days.
        /// </remarks>
        protected AFTimeRuleEvent ComputeFirstEvent(AFTime referenceTime)
        {
            // Stage one steps back a day at a time from prevStartTime, at most 1094 days, until an
            // earlier start is found. It repeats while the following start is still later than the
            // clock, not referenceTime. Example for a rule whose next start is always the
            // following 06:00, with reference 10:00: the first pass finds today 06:00. Its next
            // start, tomorrow 06:00, is in the future, so a second pass finds yesterday 06:00,
            // whose next start is today 06:00.
            int i;
            AFTime prevStartTime = referenceTime;
            AFTime nextStartTime;
            AFTimeRuleEvent firstEvent;

            do
            {
                i = 1;
                AFTime candidateStartTime;
                do
                {
                    candidateStartTime = ComputeNextStartTime((AFTime)prevStartTime.LocalTime.AddDays(-1*i)); //Use LocalTime to be safe with respect to daylight savings changes.
                    i++;
                } while (candidateStartTime >= prevStartTime && i < 1095);
                prevStartTime = candidateStartTime;
                nextStartTime = ComputeNextStartTime(prevStartTime);
            } while (i < 1095 && nextStartTime > AFTime.Now);

            firstEvent = new AFTimeRuleEvent(prevStartTime, nextStartTime);
            i = 0; //Avoid immediate infinite loop
            AFTimeRuleEvent nextEvent = firstEvent;
            // Stage two steps forward while the next event ends at or before referenceTime. It
            // stops on a null event, on a repeated end time, or after 48*60*60 = 172800 steps. In
            // the example above, yesterday 06:00 to today 06:00 is returned, because the following
            // event ends tomorrow.
            do // Loop to find the first event prior to the referenceTime
            {
                firstEvent = nextEvent;
                nextEvent = GetNextEvent(firstEvent);
                if (nextEvent == null)
                {
                    break;
                }
                i++;
            } while (nextEvent.EndTime <= referenceTime && firstEvent.EndTime != nextEvent.EndTime && i < 48*60*60);
            return firstEvent;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Gets the next event starting from the current time.
        /// </summary>
        /// <returns>The next event.</returns>
        public virtual AFTimeRuleEvent GetNextEvent()
        {
            return GetNextEvent(AFTime.Now);
        }

        /// <summary>
        /// Gets the event following the specified event.
        /// </summary>
        /// <returns>The next event, or null if it equals the previous event.</returns>
        public virtual AFTimeRuleEvent GetNextEvent(AFTimeRuleEvent previousEvent)
        {
            // The following event starts where the previous one ended. Null is returned when it
            // compares equal to the previous event, which ends the enumeration loops. A null
            // previous event means the next event from now.
            if (previousEvent != null)
            {
                AFTimeRuleEvent nextEvent = GetNextEvent(previousEvent.EndTime);
                return (nextEvent != previousEvent) ? nextEvent : null;
            }
            else
            {
                return GetNextEvent();
            }
        }

        /// <summary>
        /// Gets the next event starting at the specified time.
        /// </summary>
        /// <returns>The next event.</returns>
        public virtual AFTimeRuleEvent GetNextEvent(AFTime startTime)
        {
            // The event runs from startTime to the computed next start.
            AFTime endTime = ComputeNextStartTime(startTime);
            return new AFTimeRuleEvent(startTime, endTime, this);
        }

        /// <summary>
        /// Starts the event generating.
        /// </summary>
        public virtual void Start()
        {
            // Registers with the shared timer, which starts ticking if it was idle. Starting the
            // same instance again has no effect.
            _sharedTimer.AddTimeRule(this);
        }

        /// <summary>
        /// Pauses the event generating.
        /// </summary>
        public virtual void Pause()
        {
        }

        /// <summary>
        /// Reminds the event generating after the time suspend.
        /// </summary>
        public void Pause(TimeSpan span)
        {
            // Stores the reminder as whole UTC seconds plus the span. Example: now 1000.4 s with a
            // 90 s span gives 1090. GetEvents then emits one "Reminder" event once that time has
            // passed.
            AFTime currentUTCTime = new AFTime(DateTime.UtcNow);
            _reminderUTCTime = Math.Round(currentUTCTime.UtcSeconds) + span.TotalSeconds;
        }

        /// <summary>
        /// Stops the event generating.
        /// </summary>
        public virtual void Stop()
        {
            // When this removes the last registered rule, the shared timer stops.
            _sharedTimer.RemoveTimeRule(this);
        }

        /// <summary>
        /// Returns the localized description of the specified error code.
        /// </summary>
        /// <param name="errorCode">The error code to be localized.</param>
        /// <param name="info">The culture info to use</param>
        /// <param name="args">arguments that are placed in the description (i.e. {0},{1}).</param>
        /// <returns>The localized error based upon the specified culture parameter</returns>
        public virtual string ErrorToLocalizedString(int errorCode, CultureInfo info, params string[] args)
        {
            return AFSupport.FormatString(OSIsoft.AF.Properties.Resources.ERR_TIMERULE_UNKNOWNCODE, errorCode, this.Name);
        }

        /// <summary>
        /// Clears the internal cache of data for this time rule.
        /// </summary>
        public virtual void Reset()
        {

        }

        /// <summary>
        /// IsConfigured is used to determine whether the time rule has 
        /// an empty time rule configuration string.  By default this will return true.
        /// Derived time rules should overwrite this and return false if the time rule
        /// requires a configuration string and the configuration string is empty.
        /// </summary>
        public virtual bool IsConfigured
        {
            [DebuggerStepThrough]
            get { return true; }
        }

        /// <summary>
        /// Gets the event of this time rule will return from now.
        /// </summary>
        public AFTimeRuleEvents GetEvents()
        {
            AFTimeRuleEvents aFTimeRuleEvents = new AFTimeRuleEvents();
            AFTimeRuleEvent nextEvent;
            nextEvent = GetNextEvent();

            // The reminder is used only when there is no regular event. It stays armed until it is
            // due. When a regular event exists, a pending reminder is cleared and never emitted.
            if (nextEvent == null && _reminderUTCTime > 0)
            {
                AFTime currentUTCTime = new AFTime(DateTime.UtcNow);
                if (currentUTCTime.UtcSeconds >= _reminderUTCTime)
                {
                    nextEvent = new AFTimeRuleEvent(currentUTCTime);
                    if (AdditionalInfo != null)
                    {
                        nextEvent.AdditionalInfo.Add(AdditionalInfo);
                    }

                    nextEvent.AdditionalInfo.Add(@"Reminder");
                    aFTimeRuleEvents.Add(nextEvent);
                    //Refresh for pause
                    _reminderUTCTime = 0;
                }
            }
            else
            {
                //Refresh for pause
                _reminderUTCTime = 0;
                // This ends only when the parameterless GetNextEvent returns null. Subclasses must
                // return null once no further event is due.
                while (nextEvent != null)
                {
                    // AdditionalInfo is re-read from the owner for each event, and is added only
                    // when it is not null.
                    if (AdditionalInfo != null)
                    {
                        nextEvent.AdditionalInfo.Add(AdditionalInfo);
                    }

                    aFTimeRuleEvents.Add(nextEvent);
                    nextEvent = GetNextEvent();
                }
            }

            return aFTimeRuleEvents;
        }

        /// <summary>
        /// Gets the events of this time rule which fall within a given time range, starting after the closest preceding event.
        /// </summary>
        /// <param name="timeRange">The time range to calculate return events.</param>
        /// <returns>The collection of time rule events whose start time is not later than the end of the specified time range.</returns>
        public virtual AFTimeRuleEvents GetEvents(AFTimeRange timeRange)
        {
            // A null range gives an empty collection. Events start after the one preceding the
            // range start, and include those whose start is not later than EndTime.
            AFTimeRuleEvents aFTimeRuleEvents = new AFTimeRuleEvents();
            if (timeRange == null)
                return aFTimeRuleEvents;
            AFTimeRuleEvent nextEvent = ComputeFirstEvent(timeRange.StartTime); //We want the closest preceding event from start.
            if (nextEvent == null)
                nextEvent = GetNextEvent(timeRange.StartTime);
            else
                nextEvent = GetNextEvent(nextEvent);
            while (nextEvent != null && nextEvent.StartTime <= timeRange.EndTime)
            {
                aFTimeRuleEvents.Add(nextEvent);
                nextEvent = GetNextEvent(nextEvent);
            }

            return aFTimeRuleEvents;
        }


        /// <summary>
        /// Returns the config string
        /// </summary>
        /// <returns>The config string of the AFTimeRule</returns>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return this.ConfigString;
        }

        /// <summary>
        /// Raises the EventsGenerated event when there are events to report.
        /// </summary>
        internal void CheckForEvents()
        {
            // Runs on the shared timer thread. GetEvents is called only when there is a
            // subscriber, so no events or reminders are consumed without one. Any exception,
            // including one thrown by a stub, is swallowed so the other rules still get checked.
            try
            {
                EventHandler<AFTimeRuleEventArgs> handler = _eventsGenerated;
                if (handler != null)
                {
                    AFTimeRuleEvents events = GetEvents();
                    if (events.Count > 0)
                    {
                        handler(this, new AFTimeRuleEventArgs(events));
                    }
                }
            }
            catch
            {
            }
        }

        #endregion

        #region Obsolete

        /// <summary>
        /// Indicates whether a particular AFTimeRule permits child objects.
        /// Child TimeRules are not currently supported.
        /// </summary>
        [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
        [Browsable(false)]
        [Obsolete("Child TimeRules are not supported.", false)]
        public sealed class SupportsChildTimeRuleAttribute : Attribute
        {
            public bool Value { get; private set; }
            public SupportsChildTimeRuleAttribute(bool value)
            {
                Value = value;
            }
        }

        [Browsable(false)]
        [Obsolete("Child TimeRules are not supported.", false)]
        public static bool SupportsChildTimeRule(AFPlugIn plugIn)
        {
            CheckNullOrDeleted("plugIn", plugIn);
            return plugIn.SupportsChildRules;
        }

        /// <summary>
        /// Gets parent of the time rule.  
        /// Child TimeRules are not currently supported.
        /// </summary>
        /// <value>The parent.</value>
        [Browsable(false)]
        [Obsolete("Child TimeRules are not supported.", false)]
        public AFTimeRule Parent
        {
            [DebuggerStepThrough]
            get { return null; }
        }

        /// <summary>
        /// Gets a flag stating whether or not the time rule has children.  
        /// Child TimeRules are not currently supported.
        /// </summary>
        /// <value>A boolean flag stating whether or not the time rule has children</value>
        [Browsable(false)]
        [Obsolete("Child TimeRules are not supported.", false)]
        public bool HasChildren
        {
            get { return false; }
        }

        /// <summary>
        /// Always returns a new collection containing a collection of child time rules.  
        /// Child TimeRules are not currently supported.
        /// </summary>
        /// <value>The collection of time rules</value>
        [Browsable(false)]
        [Obsolete("Child TimeRules are not supported.", false)]
        public AFTimeRules TimeRules
        {
            [DebuggerStepThrough]
            get
            {
                return new AFTimeRules(AFCollectionType.AllowDuplicateNames | AFCollectionType.UserDefined | AFCollectionType.NoAutoCheckOut | AFCollectionType.SubCollection, this);
            }
        }

        #endregion

        #region Other Methods

        protected override void ValidateNameInParentCollection(string newName) { }
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad) { }

        #endregion

        #region Event

        private event EventHandler<AFTimeRuleEventArgs> _eventsGenerated;

        public event EventHandler<AFTimeRuleEventArgs> EventsGenerated
        {
            [DebuggerStepThrough]
            add
            {
                // ETW logging sees the delegate list after the change.
                _eventsGenerated += value; 
                if (AFETWTrace.IsEventsEnabled)
                    AFETWTrace.WriteAddEventHandler(@"EVENTSGENERATED", this, _eventsGenerated, value);
            }
            [DebuggerStepThrough]
            remove
            {
                _eventsGenerated -= value; 
                if (AFETWTrace.IsEventsEnabled)
                    AFETWTrace.WriteRemoveEventHandler(@"EVENTSGENERATED", this, _eventsGenerated, value);
            }
        }

        #endregion

        private double _reminderUTCTime;


        #region Import/Export Support

        private const string XML_DESCRIPTION_COL = @"Description";
        internal const string XML_CONFIGSTRING_COL = @"ConfigString";
        internal const string CSV_OBJECT_TYPE = @"TimeRule";
        internal const string CSV_DESCRIPTION_COL = @"Description";
        internal const string CSV_CONFIGSTRING_COL = @"TimeRuleConfigString";

        /// <summary>
        /// Maps XML column names to CSV names: Description to Description, and ConfigString to
        /// TimeRuleConfigString. It is built on first read.
        /// </summary>
        static private StringDictionary _csvColNameDictionary = null;

        static private StringDictionary CsvColumnDictionary {
            get {
                if (_csvColNameDictionary == null) {
                    _csvColNameDictionary = new StringDictionary();
                    _csvColNameDictionary[AFTimeRule.XML_DESCRIPTION_COL] = AFTimeRule.CSV_DESCRIPTION_COL;
                    _csvColNameDictionary[AFTimeRule.XML_CONFIGSTRING_COL] = AFTimeRule.CSV_CONFIGSTRING_COL;
                }
                return _csvColNameDictionary;
            }
        }

        internal static AFCsvColumns GetCsvColumns()
        {
            // The rule adds three columns: its description, the time rule column itself (with an
            // empty object type), and its config string.
            AFCsvColumns csvCols = AFObject.GetStandardCsvColumns(true);
            if (csvCols == null)
                csvCols = new AFCsvColumns();
            if (csvCols != null) {
                csvCols.Add(new AFCsvColumn(false, AFTimeRule.CSV_OBJECT_TYPE, AFTimeRule.CSV_DESCRIPTION_COL, OSIsoft.AF.Properties.Resources.CSVCOL_DESC_DESCRIPTION, typeof(OSIsoft.AF.Time.AFTimeRule), typeof(string)));
                csvCols.Add(new AFCsvColumn(false, string.Empty, AFTimeRule.CSV_OBJECT_TYPE, OSIsoft.AF.Properties.Resources.CSVCOL_DESC_ANALYSIS_TIMERULE, typeof(OSIsoft.AF.Time.AFTimeRule), typeof(OSIsoft.AF.Time.AFTimeRule)));
                csvCols.Add(new AFCsvColumn(false, string.Empty, AFTimeRule.CSV_CONFIGSTRING_COL, OSIsoft.AF.Properties.Resources.CSVCOL_DESC_TIMERULE_CONFIGSTRING, typeof(OSIsoft.AF.Time.AFTimeRule), typeof(string)));
                csvCols.SetType(typeof(OSIsoft.AF.Time.AFTimeRule));
            }
            return csvCols;
        }

        internal override void ExportStart(AFExportInfo exportInfo)
        {
            string elemName = typeof(AFTimeRule).Name;  // TimeRule
            exportInfo.ExportStartElement(elemName);
        }

        internal override void ExportCore(AFExportInfo exportInfo)
        {
            // The plug-in reference is always written. The config string is written only when a
            // stored one exists or default values are requested. The value written is the current
            // string, or the simplified form when simplified export is requested.
            PlugIn.ExportReference(exportInfo);
            if ((!String.IsNullOrEmpty(ConfigStringStored)) || exportInfo.DefaultValues)
            {
                exportInfo.ExportStringValue(AFTimeRule.XML_CONFIGSTRING_COL, InternalExportConfigString(exportInfo));
            }
        }

        private string InternalExportConfigString(AFExportInfo exportInfo)
        {
            if (exportInfo != null && exportInfo.SimplifiedConfigStrings)
            {
                return SimplifiedConfigString;
            }
            else
            {
                return ConfigString;
            }
        }

        internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
        {
            try
            {
                // A missing or non-string value leaves the configuration unchanged. Catchable
                // exceptions are reported through the import progress event; all others propagate.
                string s = nodeValues[AFTimeRule.XML_CONFIGSTRING_COL] as string;
                if (s != null)
                {
                    if (PISystem.ConfigStringValidationEnabled)
                    {
                        this.SimplifiedConfigString = s;
                    }
                    else
                    {
                        this.ConfigString = s;
                    }
                }
            }
            catch (Exception ex)
            {
                if (AFImportInfo.IsCatchableException(ex))
                {
                    if (importInfo.RaiseProgressEvent(this, ex, true))
                        return;
                }
                else
                    throw;
            }
        }
        #endregion
    }
}
