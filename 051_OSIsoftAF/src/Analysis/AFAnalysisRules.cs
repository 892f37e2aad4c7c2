using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using System;
using System.Diagnostics;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// Represents a collection of AFAnalysisRule objects.
    /// </summary>
    public sealed class AFAnalysisRules : AFNamedCollection<AFAnalysisRule>, IAFTrace
    {
        #region Constructors

        internal AFAnalysisRules(AFCollectionType collectionType, AFAnalysisTemplate analysisTemplate)
            : base(AFIdentity.AnalysisRules, collectionType, analysisTemplate)
        {
            // Exactly one owner is kept. The Analysis and AnalysisTemplate properties cast it, so
            // the other one reads null.
            _analysisOrTemplate = analysisTemplate;
        }

        internal AFAnalysisRules(AFCollectionType collectionType, AFAnalysis analysis)
            : base(AFIdentity.AnalysisRules, collectionType, analysis)
        {
            _analysisOrTemplate = analysis;
        }

        /// <summary>
        /// For a child-rule collection the parent object is the rule. The owner is the analysis
        /// when one is given, otherwise the template.
        /// </summary>
        internal AFAnalysisRules(AFCollectionType collectionType, AFAnalysisRule parent, AFAnalysisTemplate template, AFAnalysis analysis)
            : base(AFIdentity.AnalysisRules, collectionType, parent)
        {
            if (analysis == null)
                _analysisOrTemplate = template;
            else
                _analysisOrTemplate = analysis;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// The database owning this AFAnalysisRules.
        /// </summary>
        public AFDatabase Database
        {
            [DebuggerStepThrough]
            get
            {
                // The analysis takes precedence over the template.
                if (this.Analysis != null)
                {
                    return this.Analysis.Database;
                }
                else
                {
                    return AnalysisTemplate.Database;
                }
            }
        }

        /// <summary>
        /// The template owning this AFAnalysisRules.
        /// </summary>
        public AFAnalysisTemplate AnalysisTemplate
        {
            [DebuggerStepThrough]
            get { return _analysisOrTemplate as AFAnalysisTemplate; }
        }

        /// <summary>
        /// The analysis owning this AFAnalysisRules.
        /// </summary>
        public AFAnalysis Analysis
        {
            [DebuggerStepThrough]
            get { return _analysisOrTemplate as AFAnalysis; }
        }

        /// <summary>
        /// The parent rule owning this AFAnalysisRules collection.
        /// </summary>
        public AFAnalysisRule Parent
        {
            [DebuggerStepThrough]
            get { return this.ParentObject as AFAnalysisRule; }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Copies a template rule into this collection under the given ID. The template's plug-in
        /// must exist and not be deleted, and its config string is reused.
        /// </summary>
        internal AFAnalysisRule Add(Guid id, AFAnalysisRule template)
        {
            AFObject.CheckNullOrDeleted("Template.PlugIn", template.PlugIn);

            AFCollectionMode mode = AFCollectionMode.InLoad;
            // Load may change mode, and the updated mode is used for the insert.
            Load(ref mode);

            AFObject parent = this.Analysis != null ? (AFObject)this.Analysis : AnalysisTemplate;
            AFAnalysisRule instance =
                           template.PlugIn.CreateAnalysisRuleInstance(
                           this, parent, template, id, template.ConfigString);

            // base.InsertItem is called directly, so this class's ownership checks and AddItem are
            // bypassed. A null instance from the plug-in is neither inserted nor reported, only
            // returned.
            if (instance != null)
            {
                base.InsertItem(null, -1, instance, (int)mode);
            }

            return instance;
        }

        internal static AFAnalysisRule CreateLoadItem(
            PISystem system,
            AFCollection parentCollection,
            AFAnalysisTemplate template,
            AFAnalysis analysis,
            IdcObjectData data,
            IdcObjectHeader header,
            AFCollectionType collType)
        {
            // Only dcAnalysisRule headers produce a rule; any other header returns null.
            var ar = header as dcAnalysisRule;

            AFAnalysisRule instance = null;
            if (ar != null)
            {

                AFPlugIn plugIn = system.AnalysisRulePlugIns[ar.PlugInID];


                // A rule whose plug-in is not registered still loads, as a stub keeping its ID and
                // config string, so it is not lost on a later save.
                if (plugIn != null)
                {
                    AFObject parent = analysis != null ? (AFObject)analysis : (AFObject)template;
                    instance = plugIn.CreateAnalysisRuleInstance(parentCollection as AFAnalysisRules, parent, null, ar.ID, ar.ConfigString);
                }
                else
                {
                    instance = new AFAnalysisRuleStub(
                        Properties.Resources.MSG_UNKNOWN,
                        AFSupport.FormatString(Properties.Resources.ERR_UNKNOWN_PLUGIN, ar.PlugInID));

                    instance.Initialize(parentCollection, template, analysis, plugIn, null, ar.ID, ar.ConfigString);

                }

                // Update properties that are not covered by Initialize method.
                if (instance != null)
                    instance.UpdateData(data, header, false, true);

            }

            return instance;
        }

        internal override AFAnalysisRule CreateLoadItem(IdcObjectData data, IdcObjectHeader header)
        {
            return CreateLoadItem(this.PISystem, this, this.AnalysisTemplate, this.Analysis, data, header, this.CollectionType);
        }

        internal override void InsertItem(
            IAFCollectionPage<AFAnalysisRule> list,
            int index,
            AFAnalysisRule item,
            int mode,
            AFReferenceType refType = null)
        {
            // Null and deleted rules are silently ignored rather than rejected.
            if (item == null || item.IsDeleted)
                return;

            // Ownership checks apply only outside a load and only to owned collections, not
            // reference or user-defined ones.
            if (!IsInLoadMode(mode) && item != null && !this.IsRefCollection && !this.IsUserDefined)
            {
                AFAnalysisRules old = item.ParentCollection<AFAnalysisRules>();
                // A rule may belong to only one rules collection.
                if (old != null && !Object.ReferenceEquals(old, this))
                {
                    throw new InvalidOperationException(AFSupport.FormatString(
                                                        Properties.Resources.ERR_ITEM_OWNED_BY_ANOTHER,
                                                        item.Identity, item.Name, old.ParentObject.Identity, old.ParentObject.FriendlyName(true, false)));
                }

                // A rule that is the top-level rule of an analysis or template cannot also be
                // inserted as a child.
                if (item.Analysis != null && object.ReferenceEquals(item, this.Analysis.AnalysisRule))
                {
                    throw new InvalidOperationException(AFSupport.FormatString(
                                                        Properties.Resources.ERR_ITEM_OWNED_BY_ANOTHER,
                                                        item.Identity, item.Name, AFIdentity.Analysis, item.Analysis.FriendlyName(true, false)));
                }

                if (item.AnalysisTemplate != null && object.ReferenceEquals(item, this.AnalysisTemplate.AnalysisRule))
                {
                    throw new InvalidOperationException(AFSupport.FormatString(
                                                        Properties.Resources.ERR_ITEM_OWNED_BY_ANOTHER,
                                                        item.Identity, item.Name, AFIdentity.AnalysisTemplate, item.AnalysisTemplate.FriendlyName(true, false)));
                }

                // A templated analysis gets its child rules from the template, so none can be
                // inserted here directly.
                if (this.Analysis != null && this.Analysis.HasTemplate && this.Parent != null)
                {
                    throw new InvalidOperationException(AFSupport.FormatString(
                                                        Properties.Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE,
                                                        AFIdentity.AnalysisRules, item.FriendlyName(true, false)));
                }

                // The parent rule's plug-in must declare support for child rules.
                if (this.Parent != null && this.Parent.PlugIn != null && !this.Parent.PlugIn.SupportsChildRules)
                {
                    throw new InvalidOperationException(AFSupport.FormatString(
                                                        Properties.Resources.ERR_CHILDRULES_NOT_SUPPORTED,
                                                        Parent.PlugIn.FriendlyName(true, false), this.Identity));
                }
            }

            base.InsertItem(list, index, item, mode, refType);
        }

        #endregion

        #region Remove/Clear

        internal void RemoveTemplateItem(AFAnalysisRule item, bool fullDelete)
        {
            // Both modes include InLoad, so the removal is treated as load-driven. fullDelete
            // chooses Full over Array.
            AFCollectionMode mode = (fullDelete ? AFCollectionMode.Full : AFCollectionMode.Array) | AFCollectionMode.InLoad;
            RemoveItem(-1, item, (int)mode);
        }

        internal void RemoveAll(bool inUnload)
        {
            // Page -1 clears regardless of paging.
            ClearItems(-1, inUnload, false);
        }
        #endregion

        #region Trace

        /// <summary>
        /// Whenever an AFAnalysisRule calls TraceEvent it will make the call on the AFAnalysis owning the rule.
        /// TraceEvent is delegated since the AFAnalysisRules object may not know what the AFAnalysisRule's owning 
        /// object is.
        /// This will in turn call TraceEvent on the owning AFAnalysis which will post to the Trace Log.
        /// </summary>
        /// <param name="level">The trace level for the message.</param>
        /// <param name="message">The message to post.</param>
        public void TraceEvent(AFTraceSwitchLevel level, string message)
        {
            // Messages go to the nearest live owner: the parent rule, then the analysis, then the
            // global AFTrace. A deleted owner is skipped, so template-owned collections without a
            // parent rule post globally.
            if (this.Parent != null && !this.Parent.IsDeleted)
            {
                this.Parent.TraceEvent(level, message);
            }
            else if (this.Analysis != null && !this.Analysis.IsDeleted)
            {
                this.Analysis.TraceEvent(level, message);
            }
            else
            {
                AFTrace.TraceEvent(level, message);
            }
        }

        /// <summary>
        /// Whenever an AFAnalysisRule calls TraceEvent it will make the call on the AFAnalysis owning the rule.
        /// TraceEvent is delegated since the AFAnalysisRules object may not know what the AFAnalysisRule's owning 
        /// object is.
        /// This will in turn call TraceEvent on the owning AFAnalysis which will post to the Trace Log.
        /// </summary>
        /// <param name="level">The trace level for the message.</param>
        /// <param name="format">A C# Formatting string.</param>
        /// <param name="args">Optional formatting arguments.</param>
        public void TraceEvent(AFTraceSwitchLevel level, string format, params object[] args)
        {
            // Same routing order as the message overload.
            if (this.Parent != null && !this.Parent.IsDeleted)
            {
                this.Parent.TraceEvent(level, format, args);
            }
            else if (this.Analysis != null && !this.Analysis.IsDeleted)
            {
                this.Analysis.TraceEvent(level, format, args);
            }
            else
            {
                AFTrace.TraceEvent(level, format, args);
            }
        }

        /// <summary>
        /// This method differs from TraceEvent(level, message) by providing duration to measure the performance of
        /// the operation.
        /// A call to this method is made by the owning AFAnalysisRule. However, since it may not know the owning
        /// object, delegation is used to call TraceEvent on the owning AFAnalysis. 
        /// </summary>
        /// <param name="level">The trace level for the message.</param>
        /// <param name="message">The message to post.</param>
        /// <param name="durationInMilliseconds">duration in milliseconds</param>
        public void TraceEvent(AFTraceSwitchLevel level, string message, int durationInMilliseconds)
        {
            // Same routing order; the duration is passed through unchanged.
            if (this.Parent != null && !this.Parent.IsDeleted)
            {
                this.Parent.TraceEvent(level, message, durationInMilliseconds);
            }
            else if (this.Analysis != null && !this.Analysis.IsDeleted)
            {
                this.Analysis.TraceEvent(level, message, durationInMilliseconds);
            }
            else
            {
                AFTrace.TraceEvent(level, message, durationInMilliseconds);
            }
        }

        /// <summary>
        /// Whenever an AFAnalysisRule calls TraceError it will make the call on the AFAnalysis owning the rule.
        /// TraceEvent is delegated since the AFAnalysisRules object may not know what the AFAnalysisRule's owning 
        /// object is.
        /// This will in turn call TraceEvent on the owning AFAnalysis which will post to the Trace Log.
        /// </summary>
        /// <param name="format">A C# Formatting string.</param>
        /// <param name="args">Optional formatting arguments.</param>
        public void TraceError(string format, params object[] args)
        {
            // The level-specific helpers below all route through the format overload.
            this.TraceEvent(AFTraceSwitchLevel.Error, format, args);
        }

        /// <summary>
        /// Whenever an AFAnalysisRule calls TraceWarning it will make the call on the AFAnalysis owning the rule.
        /// TraceEvent is delegated since the AFAnalysisRules object may not know what the AFAnalysisRule's owning 
        /// object is.
        /// This will in turn call TraceEvent on the owning AFAnalysis which will post to the Trace Log.
        /// </summary>
        /// <param name="format">A C# Formatting string.</param>
        /// <param name="args">Optional formatting arguments.</param>
        public void TraceWarning(string format, params object[] args)
        {
            this.TraceEvent(AFTraceSwitchLevel.Warning, format, args);
        }

        /// <summary>
        /// Whenever an AFAnalysisRule calls TraceInformation it will make the call on the AFAnalysis owning the rule.
        /// TraceEvent is delegated since the AFAnalysisRules object may not know what the AFAnalysisRule's owning 
        /// object is.
        /// This will in turn call TraceEvent on the owning AFAnalysis which will post to the Trace Log.
        /// </summary>
        /// <param name="format">A C# Formatting string.</param>
        /// <param name="args">Optional formatting arguments.</param>
        public void TraceInformation(string format, params object[] args)
        {
            this.TraceEvent(AFTraceSwitchLevel.Information, format, args);
        }

        /// <summary>
        /// Whenever an AFAnalysisRule calls TraceSummary it will make the call on the AFAnalysis owning the rule.
        /// TraceEvent is delegated since the AFAnalysisRules object may not know what the AFAnalysisRule's owning 
        /// object is.
        /// This will in turn call TraceEvent on the owning AFAnalysis which will post to the Trace Log.
        /// </summary>
        /// <param name="format">A C# Formatting string.</param>
        /// <param name="args">Optional formatting arguments.</param>
        public void TraceSummary(string format, params object[] args)
        {
            this.TraceEvent(AFTraceSwitchLevel.Summary, format, args);
        }

        /// <summary>
        /// Whenever an AFAnalysisRule calls TraceDetail it will make the call on the AFAnalysis owning the rule.
        /// TraceEvent is delegated since the AFAnalysisRules object may not know what the AFAnalysisRule's owning 
        /// object is.
        /// This will in turn call TraceEvent on the owning AFAnalysis which will post to the Trace Log.
        /// </summary>
        /// <param name="format">A C# Formatting string.</param>
        /// <param name="args">Optional formatting arguments.</param>
        public void TraceDetail(string format, params object[] args)
        {
            this.TraceEvent(AFTraceSwitchLevel.Detail, format, args);
        }

        /// <summary>
        /// Whenever an AFAnalysisRule calls TraceData it will make the call on the AFAnalysis owning the rule.
        /// TraceEvent is delegated since the AFAnalysisRules object may not know what the AFAnalysisRule's owning 
        /// object is.
        /// This will in turn call TraceEvent on the owning AFAnalysis which will post to the Trace Log.
        /// </summary>
        /// <param name="format">A C# Formatting string.</param>
        /// <param name="args">Optional formatting arguments.</param>
        public void TraceData(string format, params object[] args)
        {
            this.TraceEvent(AFTraceSwitchLevel.Data, format, args);
        }

        /// <summary>
        /// The AFAnalysisRules object calls the AFTrace object to check whether the owning AFAnalysis object is being
        /// traced when level based filtering is being used for trace.
        /// </summary>
        /// <param name="level">Trace level to check</param>
        /// <returns>True if the owning Analysis is set to this trace level, False otherwise.</returns>
        public bool IsTraced(AFTraceSwitchLevel level)
        {
            // Level filtering is checked against the analysis or template, not the parent rule
            // that may receive the message.
            return AFTrace.IsTraced(level, _analysisOrTemplate);
        }

        #endregion

        #region private members

        private AFObject _analysisOrTemplate;

        #endregion

        #region AFAnalysisRules IList<> interface
        /// <summary>
        /// Inserts an AFAnalysisRule at the specified index.
        /// </summary>
        /// <param name="index">The index where we want to insert the AFAnalysisRule.</param>
        /// <param name="item">The AFAnalyis to insert.</param>
        /// <remarks>By default, an analysis rule is appended to the collection. This method allows you to reorder the analysis rule at a desired index.</remarks>
        public new void Insert(int index, AFAnalysisRule item)
        {
            ((System.Collections.Generic.IList<AFAnalysisRule>)this).Insert(index, item);
        }
        #endregion

        #region Add AFAnalysisRule

        /// <summary>
        /// Creates a new analysis rule for this object.
        /// </summary>
        /// <param name="plugIn">The PlugIn to use to process the rule.</param>
        /// <exception cref="ArgumentException">The plug-in is not an analysis rule plug-in.</exception>
        public AFAnalysisRule Add(AFPlugIn plugIn)
        {
            // A null or deleted plug-in is rejected first. Then only analysis rule plug-ins are
            // accepted; the error names the analysis, the template, or "AnalysisRules" when
            // neither is set.
            AFObject.CheckNullOrDeleted("plugIn", plugIn);

            if (plugIn.Identity != AFIdentity.PlugInAnalysisRule)
            {
                string parent = Analysis != null ? Analysis.FriendlyName(true, false) :
                                AnalysisTemplate != null ? AnalysisTemplate.FriendlyName(true, false) : "AnalysisRules";
                throw new ArgumentException(AFSupport.FormatString(
                                            Properties.Resources.ERR_SETTING_ANALYSISRULEPLUGIN,
                                            parent, plugIn));
            }
            
            bool addedEvents = InitEventItems();
            try
            {
                // Check-out happens before the plug-in creates the rule. The new rule gets a fresh
                // ID and no config string.
                AFCollectionMode mode = AutoCheckOut(true, false);

                AFObject parent = this.Analysis != null ? (AFObject)this.Analysis : AnalysisTemplate;
                AFAnalysisRule newItem =
                          plugIn.CreateAnalysisRuleInstance(this, parent, null, NewGuid(), null);
                // A plug-in may return null, in which case nothing is added and null is returned.
                if (newItem != null)
                {
                    AddItem(newItem, mode, null);
                }
                return newItem;
            }
            finally
            {
                RaiseEventItems(addedEvents);
            }
        }

        #endregion

        #region Swap

        /// <summary>
        /// <para>Moves the AFAnalysisRule object at the specified index to a new location in the collection,</para>
        /// <para>and moves the AFAnalysisRule object that is already at the new location to the location where the first item was.</para>
        /// <para>The indexes must be within the count of the collection, or else this function does nothing.</para>
        /// </summary>
        /// <param name="firstIndex">The zero-based index of the first AFAnalysisRule in the collection to swap.</param>
        /// <param name="secondIndex">The zero-based index of the second AFAnalysisRule in the collection to swap.</param>
        /// <remarks>If the collection is stale, it is reloaded to make sure it is up to date before being manipulated.</remarks>
        public void Swap(int firstIndex, int secondIndex)
        {
            this.BaseSwap(firstIndex, secondIndex);
        }

        #endregion
    }
}
