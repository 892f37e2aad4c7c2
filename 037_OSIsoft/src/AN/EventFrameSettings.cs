/*
 * Holds the event-frame options of an analysis, reads them from and writes them back to a
 * key/value configuration string, and uses them to create event frames in an AF database.
 * LoadFromConfigString fills the fields from a parser. A setter that changes a value clears the
 * cached configuration string, and ConfigString rebuilds it lazily through ComposeConfigString.
 * The template and the root-cause category are each kept as an ID, a name and a cached object, and
 * are resolved against the database on demand, first by ID and then by name. The create and open
 * methods build an event frame from the resolved template, set its start time and severity,
 * optionally attach a root-cause child, and write the trigger name and expression attributes.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AN
{
    class EventFrameSettings
    {
        /// <summary>
        /// Keys used in the configuration string; LoadFromConfigString reads them, and
        /// ComposeConfigString and ResolvedConfigString write them, so renaming one changes the
        /// stored format.
        /// </summary>
        internal const string EventFrameGuidString = "EFTGUID";
        internal const string EventFrameNameString = "EFTNAME";
        internal const string EventFrameGenerationModeString = "EFGMODE";
        internal const string ImplicitBehaviorString = "EFIMPLTRIG";
        internal const string EventFrameZeroStatesString = "EFZEROSTATES";
        internal const string RootCauseCategoryGuidString = "RCCATGUID";
        internal const string RootCauseCategoryNameString = "RCCATNAME";
        internal const string RootCauseNameString = "RCNAME";
        internal const string RootCauseTimeValueString = "RCTIMEVALUE";
        internal const string SaveTriggerNameString = "SAVETRIGGERNAME";
        internal const string SaveTriggerExpressionString = "SAVETRIGGEREXPRESSION";

        /// <summary>
        /// Sentinel severity meaning use the template's severity; SetSeverityTypeUnsafe treats it,
        /// and any other negative value, that way.
        /// </summary>
        public const int NoSeverity = -1;

        #region Data

        /// <summary>
        /// The template is tracked three ways: the ID and name are what the configuration string
        /// stores, and the object is a cache filled by the EventFrameTemplate getter or setter.
        /// </summary>
        private Guid? _eventFrameTemplateId = null;
        private string _eventFrameTemplateName = null;
        private AFElementTemplate _eventFrameTemplate = null;

        /// <summary>
        /// Same ID, name and cached-object scheme as the template, used for the category added to
        /// root-cause event frames.
        /// </summary>
        private Guid? _rootCauseCategoryId = null;
        private string _rootCauseCategoryName = null;
        private AFCategory _rootCauseCategory = null;

        private string _rootCauseName = null;
        /// <summary>
        /// Length in seconds of the root-cause window before an event frame starts; zero, the
        /// default, means no root-cause child is created and the key is left out of the
        /// configuration string.
        /// </summary>
        private double _rootCauseTimeValueInSeconds = 0;

        private bool _saveTriggerName = false;
        private bool _saveTriggerExpression = false;
        private EventFrameGenerationMode _mode;
        private ImplicitBehaviorMode _behavior;
        /// <summary>
        /// Read from configuration only when the implicit behavior is neither None nor
        /// StepContinuous, and written only when the behavior is not None and the value is
        /// non-empty.
        /// </summary>
        private string _zeroStates = null;

        // We might need this field to do more enhanced checking,
        // however we do not keep any AFDatabase reference exports to the outside
        // so that we can protect against cross-references.
        private AFDatabase _database = null;

        // Never null - just to be able to create a string[1]{null} for null string
        private string[] _configString = new string[1];

        #endregion

        /// <summary>
        /// Loads the fields first and then stores the given string as the cached configuration; the
        /// loader assigns fields directly, so nothing clears that cache afterwards.
        /// </summary>
        public EventFrameSettings(AFDatabase database, string configString)
        {
            _database = database;
            LoadFromConfigString(configString);
            _configString[0] = configString;
        }

        /// <summary>
        /// Loads nothing: every field keeps its default until LoadFromConfigString is called. The
        /// array is shared with the caller, so SetDirty here also clears the caller's cached string
        /// in slot zero, and a string cached here becomes visible to the caller.
        /// </summary>
        public EventFrameSettings(AFDatabase database, string[] parentConfigString)
        {
            _database = database;
            _configString = parentConfigString;
        }

        public string ConfigString
        {
            // Returns the cached string, or rebuilds it from the stored fields through ToString
            // after a setter has cleared it; no database lookup is done here.
            get 
            {
                if (_configString[0] == null)
                {
                    _configString[0] = this.ToString();
                }
                return _configString[0]; 
            }
        }

        public AFElementTemplate EventFrameTemplate
        {
            // A cached template that has been deleted makes the getter return null; the cache is
            // kept, so no fresh lookup runs while it stays set.
            get 
            {
                if (_eventFrameTemplate != null)
                {
                    if (_eventFrameTemplate.IsDeleted)
                    {
                        return null;
                    }
                }

                // With nothing cached, resolve by ID and then by name and, on success, refresh the
                // stored ID and name from the found object; this refresh does not clear the cached
                // configuration string.
                if (_eventFrameTemplate == null)
                {
                    if (TryFindElementTemplate(this._database, _eventFrameTemplateId, _eventFrameTemplateName, out _eventFrameTemplate))
                    {
                        _eventFrameTemplateId = _eventFrameTemplate.ID;
                        _eventFrameTemplateName = _eventFrameTemplate.Name;
                    }
                }

                return _eventFrameTemplate; 
            }
            // Changing the template clears the cached configuration string and replaces the stored
            // ID and name with the new object's, or clears both for null; assigning the same
            // object does nothing. The other setters follow the same compare, SetDirty, assign
            // order.
            set
            {
                if (_eventFrameTemplate != value)
                {
                    this.SetDirty();
                    _eventFrameTemplate = value;
                    if (_eventFrameTemplate != null)
                    {
                        _eventFrameTemplateId = _eventFrameTemplate.ID;
                        _eventFrameTemplateName = _eventFrameTemplate.Name;
                    }
                    else
                    {
                        _eventFrameTemplateId = null;
                        _eventFrameTemplateName = null;
                    }
                }
            }
        }
        public AFCategory RootCauseCategory
        {
            get 
            {
                // Unlike the template getter, a deleted cached category is dropped so that the
                // lookup below can find a replacement by ID or name.
                if (_rootCauseCategory != null)
                {
                    if (_rootCauseCategory.IsDeleted)
                    {
                        _rootCauseCategory = null;
                    }
                }

                if (_rootCauseCategory == null)
                {
                    if (TryFindElementCategory(this._database, _rootCauseCategoryId, _rootCauseCategoryName, out _rootCauseCategory))
                    {
                        _rootCauseCategoryId = _rootCauseCategory.ID;
                        _rootCauseCategoryName = _rootCauseCategory.Name;
                    }
                }
                return _rootCauseCategory; 
            }
            set
            {
                if (_rootCauseCategory != value)
                {
                    this.SetDirty();
                    _rootCauseCategory = value;
                    if (_rootCauseCategory != null)
                    {
                        _rootCauseCategoryId = _rootCauseCategory.ID;
                        _rootCauseCategoryName = _rootCauseCategory.Name;
                    }
                    else
                    {
                        _rootCauseCategoryId = null;
                        _rootCauseCategoryName = null;
                    }
                }
            }
        }
        public string RootCauseName 
        { 
            // Returns the default root-cause name from the UI resources while the field is null;
            // the field itself stays null, so ComposeConfigString leaves the key out.
            get 
            {
                if (_rootCauseName == null)
                {
                    return OSIsoft.AF.Analysis.UIResources.N_RootCauseDefaultName;
                }
                else
                {
                    return _rootCauseName; 
                }
            } 
            set 
            {
                if (_rootCauseName != value)
                {
                    this.SetDirty();
                    _rootCauseName = value;
                }
            }
        }
        public double RootCauseTimeValueInSeconds 
        { 
            get { return _rootCauseTimeValueInSeconds; } 
            set 
            {
                if (_rootCauseTimeValueInSeconds != value)
                {
                    this.SetDirty();
                    _rootCauseTimeValueInSeconds = value;
                }
            } 
        }
        public bool SaveTriggerName
        {
            get { return _saveTriggerName; }
            set
            {
                if (_saveTriggerName != value)
                {
                    this.SetDirty();
                    _saveTriggerName = value;
                }
            }
        }
        public bool SaveTriggerExpression
        {
            get { return _saveTriggerExpression; }
            set
            {
                if (_saveTriggerExpression != value)
                {
                    this.SetDirty();
                    _saveTriggerExpression = value;
                }
            }
        }

        public EventFrameGenerationMode GenerationMode
        {
            get { return _mode; }
            set
            {
                if (_mode != value)
                {
                    this.SetDirty();
                    _mode = value;
                }
            }
        }

        public String ZeroStates
        {
            get { return _zeroStates; }
            set
            {
                if (_zeroStates != value)
                {
                    this.SetDirty();
                    _zeroStates = value;
                }
            }
        }

        public ImplicitBehaviorMode ImplicitTriggerBehavior
        {
            get { return _behavior; }
            set
            {
                if (_behavior != value)
                {
                    this.SetDirty();
                    _behavior = value;
                }
            }
        }

        /// <summary>
        /// Returns the attribute carrying the analysis start trigger name trait, or null when the
        /// lookup throws for any reason.
        /// </summary>
        public static AFAttribute FindAttributeWithTriggerNameTraitSafe(AFEventFrame eventFrame)
        {
            try
            {
                return FindAttributeWithTriggerNameTraitUnsafe(eventFrame);
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Same as the trigger name lookup, for the start trigger expression trait.
        /// </summary>
        public static AFAttribute FindAttributeWithTriggerExpressionTraitSafe(AFEventFrame eventFrame)
        {
            try
            {
                return FindAttributeWithTriggerExpressionTraitUnsafe(eventFrame);
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// True only strictly between the AF minimum and maximum times, so an end time of
        /// AFTime.MaxValue, which CloseChildEventFrames treats as still open, is rejected.
        /// </summary>
        public static bool ValidEventFrameTime(AFTime time)
        {
            return (time > AFTime.MinValue) && (time < AFTime.MaxValue);
        }

        /// <summary>
        /// Ends each direct child that is still open, meaning its end time equals AFTime.MaxValue,
        /// at the given time; children that are already closed and deeper descendants are left as
        /// they are.
        /// </summary>
        public static void CloseChildEventFrames(AFEventFrame parent, AFTime endTime)
        {
            var childEventFrames = from ef in parent.EventFrames where ef.EndTime == AFTime.MaxValue select ef;
            foreach (var ef in childEventFrames)
            {
                ef.SetEndTime(endTime);
            }
        }

        /// <summary>
        /// Returns whether the severity changed; a TypeLoadException or MissingMethodException from
        /// the AF calls is swallowed and reported as no change, while other exceptions propagate.
        /// </summary>
        public static bool SetSeverityTypeSafe(AFEventFrame ef, int severity, bool onlyUpgrade)
        {
            try
            {
                return SetSeverityTypeUnsafe(ef, severity, onlyUpgrade);
            }
            catch (TypeLoadException)
            {
            }
            catch (MissingMethodException)
            {
            }
            return false;
        }

        /// <summary>
        /// Same pattern as SetSeverityTypeSafe, with nothing reported back.
        /// </summary>
        public static void SetCanBeAcknowledgedSafe(AFEventFrame ef, bool canBeAcknowledged)
        {
            try
            {
                SetCanBeAcknowledgedUnsafe(ef, canBeAcknowledged);
            }
            catch (TypeLoadException)
            {
            }
            catch (MissingMethodException)
            {
            }
        }

        public static void CopySeverityTypeSafe(AFEventFrame sourceEventFrame, AFEventFrame targetEventFrame)
        {
            try
            {
                CopySeverityTypeUnsafe(sourceEventFrame, targetEventFrame);
            }
            catch (TypeLoadException)
            {
            }
            catch (MissingMethodException)
            {
            }
        }

        /// <summary>
        /// Unlike ToString, resolves the template and category against the database and adds the
        /// found objects' current name, and their ID unless simplified, after the stored fields. In
        /// simplified mode the GUID keys are removed afterwards, which also drops the stored IDs
        /// that ComposeConfigString wrote when a lookup failed.
        /// </summary>
        public String ResolvedConfigString( bool simplifiedConfigString = false)
        {
            ANConfigStringParser parser = ComposeConfigString();

            AFElementTemplate resolvedTemplate = null;
            if (TryFindElementTemplate(this._database, _eventFrameTemplateId, _eventFrameTemplateName, out resolvedTemplate))
            {
                if (!simplifiedConfigString)
                {
                    parser.AddNameValue(EventFrameGuidString, resolvedTemplate.ID.ToString());
                }
                parser.AddNameValue(EventFrameNameString, resolvedTemplate.Name);
            }

            AFCategory resolvedCategory = null;
            if (TryFindElementCategory(this._database, _rootCauseCategoryId, _rootCauseCategoryName, out resolvedCategory))
            {
                if (!simplifiedConfigString)
                {
                    parser.AddNameValue(RootCauseCategoryGuidString, resolvedCategory.ID.ToString());
                }
                parser.AddNameValue(RootCauseCategoryNameString, resolvedCategory.Name);
            }

            if (simplifiedConfigString)
            {
                parser.Remove(EventFrameGuidString);
                parser.Remove(RootCauseCategoryGuidString);
            }

            return parser.Configuration;
        }

        /// <summary>
        /// Serializes only the stored fields, with no database lookup; ConfigString uses this to
        /// rebuild its cache.
        /// </summary>
        public override string ToString()
        {
            ANConfigStringParser parser = ComposeConfigString();
            return parser.Configuration;
        }

        /// <summary>
        /// Copies only the source's name, start time and severity; the clone uses this object's
        /// template rather than the source's, and gets no end time, root cause or trigger
        /// attributes. An empty source name makes CreateTemporaryEventFrame return null, and this
        /// method then throws.
        /// </summary>
        public AFEventFrame CloneEventFrame(AFEventFrame source)
        {
            AFEventFrame clonedEventFrame = CreateTemporaryEventFrame(source.Name);
            if (clonedEventFrame == null)
            {
                throw new InvalidOperationException("Event frame object is null - can not start it.");
            }

            clonedEventFrame.SetStartTime(source.StartTime);
            EventFrameSettings.CopySeverityTypeSafe(source, clonedEventFrame);

            return clonedEventFrame;
        }

        /// <summary>
        /// Names the frame after its start time and sets severity without the upgrade-only rule, so
        /// NoSeverity applies the template severity. It then adds a root-cause child when a
        /// positive window is configured and not suppressed. Trigger name and expression are
        /// written last, and only when their save flags are on.
        /// </summary>
        public AFEventFrame CreateAndStartEventFrame(AFTime startTime, int severity, String name, String expression, Boolean suppressRootCause = false)
        {
            AFEventFrame newEventFrame = CreateTemporaryEventFrame(ConstructEventFrameName(startTime));
            if (newEventFrame == null)
            {
                throw new InvalidOperationException("Event frame object is null - can not start it.");
            }

            newEventFrame.SetStartTime(startTime);
            EventFrameSettings.SetSeverityTypeSafe(newEventFrame, severity, false);

            if (this.RootCauseTimeValueInSeconds > 0.0 && suppressRootCause == false)
            {
                this.CreateAndAddRootCauseEventFrame(newEventFrame);
            }

            this.SetTriggerNameOnEventFrame(newEventFrame, name);
            this.SetTriggerExpressionOnEventFrame(newEventFrame, expression);

            return newEventFrame;
        }

        /// <summary>
        /// Attaches the child to the parent and then raises the parent's severity only if the
        /// child's is higher: with a parent at 2, a child opened at 4 lifts the parent to 4, while
        /// one opened at 1 leaves it at 2. No root-cause frame is created for children.
        /// </summary>
        public AFEventFrame OpenChildEventFrame(AFEventFrame parent, AFTime startTime, int severity, String name, String expression)
        {
            AFEventFrame child = CreateTemporaryEventFrame(ConstructEventFrameName(startTime));
            if (child == null)
            {
                throw new InvalidOperationException("Event frame object is null - can not start it.");
            }
            child.SetStartTime(startTime);
            EventFrameSettings.SetSeverityTypeSafe(child, severity, false);

            parent.EventFrames.Add(child);
            // The IsRootCause flag is read-only. We need to set it to 
            // false right away because this event frame is now a child of
            // some other event frame 

            child.IsRoot = false;
            EventFrameSettings.SetSeverityTypeSafe(parent, severity, true);

            this.SetTriggerNameOnEventFrame(child, name);
            this.SetTriggerExpressionOnEventFrame(child, expression);

            return child;
        }

        /// <summary>
        /// Goes through the EventFrameTemplate property, so it runs the lookup and caches the
        /// result.
        /// </summary>
        public bool IsEventFrameTemplateValid()
        {
            return this.EventFrameTemplate != null;
        }

        /// <summary>
        /// Fields are assigned directly, without SetDirty. Template and category IDs, root-cause
        /// time and the two save flags change only when their value parses, so missing keys keep
        /// earlier values. Names are always overwritten with whatever the parser returns, and mode
        /// and behavior fall back to Normal and None.
        /// </summary>
        public void LoadFromConfigString(ANConfigStringParser parser)
        {
            Guid templateId;
            if (Guid.TryParse(parser.GetValue(EventFrameGuidString), out templateId))
            {
                _eventFrameTemplateId = templateId;
            }
            _eventFrameTemplateName = parser.GetValue(EventFrameNameString);

            EventFrameGenerationMode mode;
            if (EventFrameGenerationMode.TryParse(parser.GetValue(EventFrameGenerationModeString), out mode))
            {
                _mode = mode;
            }
            else
            {
                _mode = EventFrameGenerationMode.Normal;
            }

            ImplicitBehaviorMode behavior;
            if (ImplicitBehaviorMode.TryParse(parser.GetValue(ImplicitBehaviorString), out behavior))
            {
                _behavior = behavior;
            }
            else
            {
                _behavior = ImplicitBehaviorMode.None;
            }

            // For the None and StepContinuous behaviors the zero states are not read, and the
            // previous value is kept.
            if (_behavior != ImplicitBehaviorMode.None && _behavior != ImplicitBehaviorMode.StepContinuous)
            {
                _zeroStates = parser.GetValue(EventFrameZeroStatesString);
            }

            Guid rootCauseCategoryId;
            if (Guid.TryParse(parser.GetValue(RootCauseCategoryGuidString), out rootCauseCategoryId))
            {
                _rootCauseCategoryId = rootCauseCategoryId;
            }
            _rootCauseCategoryName = parser.GetValue(RootCauseCategoryNameString);

            _rootCauseName = parser.GetValue(RootCauseNameString);
            String errMsg;
            // Validate the name - to avoid stupid errors - if for example somebody types in 'cde0'.
            if (String.IsNullOrEmpty(_rootCauseName) || !AFObject.ValidateName(_rootCauseName, out errMsg))
            {
                // A null field makes the RootCauseName getter return the default name and keeps
                // the key out of composed strings.
                _rootCauseName = null;
            }
            
            double rootCauseTimeValueInSeconds;
            if (double.TryParse(parser.GetValue(RootCauseTimeValueString), out rootCauseTimeValueInSeconds))
            {
                _rootCauseTimeValueInSeconds = rootCauseTimeValueInSeconds;
            }

            bool saveTriggerName;
            if (Boolean.TryParse(parser.GetValue(SaveTriggerNameString), out saveTriggerName))
            {
                _saveTriggerName = saveTriggerName;
            }

            bool saveTriggerExpression;
            if (Boolean.TryParse(parser.GetValue(SaveTriggerExpressionString), out saveTriggerExpression))
            {
                _saveTriggerExpression = saveTriggerExpression;
            }
        }

        public void LoadFromConfigString(String configString)
        {
            ANConfigStringParser parser = new ANConfigStringParser(configString);
            this.LoadFromConfigString(parser);
        }

        /// <summary>
        /// The root-cause frame covers the window just before the parent starts: for a parent
        /// starting at UTC second 1000 with a 300-second window, it runs from second 700 to 1000.
        /// It uses the same template as the main frame and is created under the default name, then
        /// renamed to RootCauseName. If CreateTemporaryEventFrame returns null, nothing is added.
        /// </summary>
        public void CreateAndAddRootCauseEventFrame(AFEventFrame parentEventFrame)
        {
            AFEventFrame RootCauseEventFrame = CreateTemporaryEventFrame(OSIsoft.AF.Analysis.UIResources.N_RootCauseDefaultName);
            if (RootCauseEventFrame != null)
            {
                // The category is added when there is no template or the template allows extension;
                // otherwise adding a category to a templated event frame is not attempted.
                if ((this.EventFrameTemplate == null || this.EventFrameTemplate.AllowElementToExtend) && this.RootCauseCategory != null)
                {
                    if (!RootCauseEventFrame.Categories.Contains(RootCauseCategory))
                    {
                        RootCauseEventFrame.Categories.Add(RootCauseCategory);
                    }
                }

                AFTime parentStartTime = parentEventFrame.StartTime;
                RootCauseEventFrame.SetStartTime(new AFTime(parentStartTime.UtcSeconds - this.RootCauseTimeValueInSeconds));
                RootCauseEventFrame.SetEndTime(parentStartTime);

                parentEventFrame.EventFrames.Add(RootCauseEventFrame);
                // The IsRootCause flag is read-only. We need to set it to 
                // false right away because this event frame is now a child of
                // some other event frame 
                RootCauseEventFrame.IsRoot = false;

                if (!String.IsNullOrEmpty(this.RootCauseName))
                {
                    RootCauseEventFrame.Name = this.RootCauseName;
                }

                // We do not want users to see Root Cause EFs while they're acknowledging them.
                // They'll be added when user acks 'parent' EF.
                SetCanBeAcknowledgedSafe(RootCauseEventFrame, false);
            }
        }

        /// <summary>
        /// Only swaps the database; a template or category already cached from the previous
        /// database stays cached.
        /// </summary>
        internal void SetDatabase(AFDatabase database)
        {
            this._database = database;
        }

        #region Internal and Private

        /// <summary>
        /// Holds the AF trait access that FindAttributeWithTriggerNameTraitSafe guards with its
        /// catch-all.
        /// </summary>
        private static AFAttribute FindAttributeWithTriggerNameTraitUnsafe(AFEventFrame eventFrame)
        {
            AFAttributeTrait triggerNameTrait = AFAttributeTrait.AnalysisStartTriggerName;
            return eventFrame.GetAttributeByTrait(triggerNameTrait);
        }

        private static void SetCanBeAcknowledgedUnsafe(AFEventFrame eventFrame, bool canBeAcknowledged)
        {
            if (eventFrame == null)
            {
                return;
            }

            eventFrame.CanBeAcknowledged = canBeAcknowledged;                
        }

        private static AFAttribute FindAttributeWithTriggerExpressionTraitUnsafe(AFEventFrame eventFrame)
        {
            AFAttributeTrait triggerExpressionTrait = AFAttributeTrait.AnalysisStartTriggerExpression;
            return eventFrame.GetAttributeByTrait(triggerExpressionTrait);
        }

        /// <summary>
        /// A null frame on either side makes this a no-op.
        /// </summary>
        private static void CopySeverityTypeUnsafe(AFEventFrame sourceEventFrame, AFEventFrame targetEventFrame)
        {
            if (targetEventFrame == null || sourceEventFrame == null)
            {
                return;
            }

            targetEventFrame.Severity = sourceEventFrame.Severity;
        }

        /// <summary>
        /// Looks up by ID first and falls back to the name when the ID is absent, unknown or
        /// deleted. Deleted matches are never returned, and the out value is null whenever false is
        /// returned.
        /// </summary>
        private static bool TryFindElementCategory(AFDatabase database, Guid? categoryId, String categoryName, out AFCategory category)
        {
            category = null;

            if (database == null)
            {
                return false;
            }
            
            if (categoryId != null)
            {
                category = database.ElementCategories[categoryId.Value];
                if (category != null && !category.IsDeleted)
                {
                    return true;
                }
            }

            if (categoryName != null)
            {
                category = database.ElementCategories[categoryName];
                if (category != null && !category.IsDeleted)
                {
                    return true;
                }
            }

            category = null;
            return false;
        }

        /// <summary>
        /// Tries three ways in order: the ID in this database; the ID anywhere in the PI System,
        /// accepted only when the found template belongs to this same database; and finally the
        /// name in this database. Each candidate must pass IsEventFrameTemplateValid.
        /// </summary>
        private static bool TryFindElementTemplate(AFDatabase database, Guid? templateId, String templateName, out AFElementTemplate template)
        {
            template = null;

            if (database == null)
            {
                return false;
            }

            if (templateId != null)
            {
                template = database.ElementTemplates[templateId.Value];
                if (IsEventFrameTemplateValid(template))
                {
                    return true;
                }

                // Try find the template in the PI System - it might be in different databse
                template = AFElementTemplate.FindElementTemplate(database.PISystem, templateId.Value);
                if (IsEventFrameTemplateValid(template))
                {
                    if (template.Database == database)
                    {
                        return true;
                    }
                }
            }

            if (templateName != null)
            {
                template = database.ElementTemplates[templateName];
                if (IsEventFrameTemplateValid(template))
                {
                    return true;
                }
            }

            template = null;
            return false;
        }

        /// <summary>
        /// Only templates whose instance type is AFEventFrame and that are not deleted qualify, so
        /// an element template with a matching name or ID is rejected.
        /// </summary>
        private static bool IsEventFrameTemplateValid(AFElementTemplate eventFrameTemplate)
        {
            if (eventFrameTemplate == null)
            {
                return false;
            }

            return eventFrameTemplate.InstanceType == typeof(AFEventFrame) && !eventFrameTemplate.IsDeleted;
        }

        /// <summary>
        /// Worked cases: NoSeverity sets the template's severity when it differs from the current
        /// one, and changes nothing when there is no template or the current value already equals
        /// it. A non-negative value replaces a different current severity, except that with
        /// onlyUpgrade a current 3 and a requested 2 leaves 3. Returns true only when Severity was
        /// written.
        /// </summary>
        private static bool SetSeverityTypeUnsafe(AFEventFrame ef, int severity, bool onlyUpgrade)
        {
            int currentSeverity = (int)ef.Severity;

            if (severity == EventFrameSettings.NoSeverity || severity < 0)
            {
                if (ef.Template == null || (currentSeverity == (int)ef.Template.Severity))
                {
                    return false;
                }
                severity = (int)ef.Template.Severity;
            }

            if ( (severity != currentSeverity) )
            {
                if (!onlyUpgrade ||
                     (currentSeverity < severity)
                   )
                {
                    ef.Severity = (AFSeverity)severity;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Produces the word EventFrame followed by the start time, converted to local time and
        /// formatted as yyyyMMdd HH:mm:ss. If that throws a FormatException or ArgumentException,
        /// the error is traced and the bare prefix is returned, so the name stays non-empty for
        /// CreateTemporaryEventFrame.
        /// </summary>
        private static string ConstructEventFrameName(AFTime startTime)
        {
            string name = "EventFrame";
            try
            {
                DateTime utcDate = (DateTime)startTime;

                name = string.Format("{0} {1}", name, utcDate.ToLocalTime().ToString("yyyyMMdd HH:mm:ss"));
            }
            catch (System.FormatException ex)
            {
                ANTrace.TraceError(ex);
            }
            catch (ArgumentException ex)
            {
                ANTrace.TraceError(ex);
            }

            return name;
        }

        /// <summary>
        /// Invalidates the cached configuration string in slot zero, which ConfigString rebuilds on
        /// its next read; when the array is shared with a parent, this clears the parent's cache
        /// too.
        /// </summary>
        private void SetDirty()
        {
            this._configString[0] = null;
        }

        /// <summary>
        /// Writes the trigger name only when saving is enabled, the name is non-empty, and the
        /// frame has a trait attribute that is a configuration item. The value is stamped with the
        /// frame's start time, so callers set the start time before calling this.
        /// </summary>
        private void SetTriggerNameOnEventFrame(AFEventFrame eventFrame, String name)
        {
            if (this.SaveTriggerName == true &&
                String.IsNullOrEmpty(name) == false)
            {
                AFAttribute attribute = FindAttributeWithTriggerNameTraitSafe(eventFrame);
                if (attribute != null && attribute.IsConfigurationItem == true)
                {
                    attribute.SetValue(new AFValue(name, eventFrame.StartTime));
                }
            }
        }

        /// <summary>
        /// Same conditions and timestamping as SetTriggerNameOnEventFrame, for the trigger
        /// expression.
        /// </summary>
        private void SetTriggerExpressionOnEventFrame(AFEventFrame eventFrame, String expression)
        {
            if (this.SaveTriggerExpression == true &&
                String.IsNullOrEmpty(expression) == false)
            {
                AFAttribute attribute = FindAttributeWithTriggerExpressionTraitSafe(eventFrame);
                if (attribute != null && attribute.IsConfigurationItem == true)
                {
                    attribute.SetValue(new AFValue(expression, eventFrame.StartTime));
                }
            }
        }

        /// <summary>
        /// Returns null for a null or empty name, which every caller except
        /// CreateAndAddRootCauseEventFrame turns into an InvalidOperationException. Otherwise it
        /// builds a new frame in this database with the resolved template and no analysis.
        /// </summary>
        private AFEventFrame CreateTemporaryEventFrame(String name)
        {
            if (!String.IsNullOrEmpty(name))
            {
                return new AFEventFrame(_database, name, this.EventFrameTemplate, (AFAnalysis)null, true);
            }

            return null;
        }

        /// <summary>
        /// Emits a key only when its value differs from the default. For example, with behavior
        /// None the mode, behavior and zero states are all omitted, so reloading yields mode
        /// Normal. Save flags appear only when true, and the root-cause time only when non-zero.
        /// </summary>
        private ANConfigStringParser ComposeConfigString()
        {
            ANConfigStringParser parser = new ANConfigStringParser();

            if (_eventFrameTemplateId != null)
            {
                parser.AddNameValue(EventFrameGuidString, _eventFrameTemplateId.Value.ToString());
            }
            if (_eventFrameTemplateName != null)
            {
                parser.AddNameValue(EventFrameNameString, _eventFrameTemplateName);
            }
            if (_behavior != ImplicitBehaviorMode.None)
            {
                parser.AddNameValue(EventFrameGenerationModeString, _mode.ToString());
                parser.AddNameValue(ImplicitBehaviorString, _behavior.ToString());
                if (!String.IsNullOrEmpty(_zeroStates))
                {
                    parser.AddNameValue(EventFrameZeroStatesString, _zeroStates);
                }
            }
            
            if (_rootCauseCategoryId != null)
            {
                parser.AddNameValue(RootCauseCategoryGuidString, _rootCauseCategoryId.Value.ToString());
            }
            if (_rootCauseCategoryName != null)
            {
                parser.AddNameValue(RootCauseCategoryNameString, _rootCauseCategoryName);
            }
            if (!String.IsNullOrEmpty(_rootCauseName))
            {
                parser.AddNameValue(RootCauseNameString, _rootCauseName);
            }
            if (_rootCauseTimeValueInSeconds != 0.0)
            {
                parser.AddNameValue(RootCauseTimeValueString, _rootCauseTimeValueInSeconds.ToString());
            }

            if (_saveTriggerName)
            {
                parser.AddNameValue(SaveTriggerNameString, _saveTriggerName.ToString());
            }
            if (_saveTriggerExpression)
            {
                parser.AddNameValue(SaveTriggerExpressionString, _saveTriggerExpression.ToString());
            }

            return parser;
        }
        #endregion Internal and Private
    }
}
