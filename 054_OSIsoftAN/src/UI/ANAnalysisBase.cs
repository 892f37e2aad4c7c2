namespace OSIsoft.AN.UI
{
    using OSIsoft.AF;
    using OSIsoft.AF.Analysis;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Time;
    using OSIsoft.AN.WCF;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using OSIsoft.AN.Constants;
    using Media = System.Windows.Media;

    /// <summary>
    /// Class ANAnalysisBase
    /// </summary>
    /// <typeparam name="T">The type of AF object.</typeparam>
    internal abstract class ANAnalysisBase<T> : AFNamedTransactableWrapper<T>, IANAnalysisViewable, IWeakEventListener
        where T : AFObject, IAFNamedObject, IAFTransactable, IAFChangedEvent, IAFCategories, IAFSecurable
    {
        /// <summary>
        /// The display level permission modes.
        /// </summary>
        public enum DisplayLevelPermissionMode : int
        {
            /// <summary>
            /// These values are numbered from 0 in the order listed, so inserting or reordering
            /// members changes their integer values.
            /// </summary>
            ReadOnly = 0,
            AnalysisRuleReadOnly,
            Execute,
            Delete,
            CheckIn,
            UndoCheckOut,
            CheckOut
        }

        /// <summary>
        /// The database view model
        /// </summary>
        protected readonly ANDatabase DatabaseViewModel;

        private ANAnalysisVerifier _analysisVerifier;

        private IANTargetViewModel _target;

        /// <summary>
        /// Initializes a new instance of the <see cref="ANAnalysisBase{T}"/> class.
        /// </summary>
        /// <param name="databaseViewModel">The database view model.</param>
        /// <param name="analysis">The analysis.</param>
        internal ANAnalysisBase(ANDatabase databaseViewModel, T analysis)
            : base(analysis)
        {
            // A null database is rejected before the base wrapper is used by anything here.
            if (databaseViewModel == null)
            {
                throw new ArgumentNullException(nameof(databaseViewModel));
            }

            this.DatabaseViewModel = databaseViewModel;

            // The AF object holds only a weak reference to this listener, so its change
            // notifications do not keep this view model alive. Changes arrive through
            // IWeakEventListener.ReceiveWeakEvent.
            WeakEventManagerForAFChanges.AddListener(analysis, this);
        }

        /// <summary>
        /// Gets whether the analysis supports status
        /// </summary>
        public abstract bool SupportsStatus { get; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public abstract string Description { get; set; }

        /// <summary>
        /// Gets the runtime information if available
        /// </summary>
        /// <value>The runtime information if available.</value>
        public abstract IANAnalysisRuntimeInformation RuntimeInformation { get; }

        /// <summary>
        /// Gets or sets the override
        /// </summary>
        protected abstract string OutputTimeOverrideImpl { get; set; }

        /// <summary>
        /// Gets the analysis rule
        /// </summary>
        protected abstract AFAnalysisRule RawAnalysisRule { get; }

        /// <summary>
        /// Gets or sets the analysis rule plug-in.
        /// </summary>
        /// <value>The analysis rule plug-in.</value>
        protected abstract AFPlugIn RawAnalysisRulePlugIn { get; set; }

        /// <summary>
        /// Gets the time rule.
        /// </summary>
        /// <value>The time rule.</value>
        protected abstract AFTimeRule RawTimeRule { get; }

        /// <summary>
        /// Gets or sets the time rule plug-in.
        /// </summary>
        /// <value>The time rule plug-in.</value>
        protected abstract AFPlugIn RawTimeRulePlugIn { get; set; }

        /// <summary>
        /// Gets or sets the target as an AFObject.
        /// </summary>
        protected abstract AFObject RawTargetAsAFObject { get; set; }

        /// <summary>
        /// Gets a value indicating whether the service connection
        /// is supported
        /// </summary>
        public bool IsServiceConnectionSupported { get; } = true;

        /// <summary>
        /// Gets the selection tracker (multi-select container)
        /// </summary>
        /// <value>The selection tracker.</value>
        public IANSelectionTracker SelectionTracker { get; set; }

        /// <summary>
        /// Gets or sets whether the analysis is suspended
        /// </summary>
        public virtual bool IsSuspended { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        public bool IsSelected
        {
            get
            {
                // Without a tracker the item always reads as unselected.
                if (this.SelectionTracker == null)
                {
                    return false;
                }

                return this.SelectionTracker.IsSelected(this);
            }

            set
            {
                // Without a tracker, setting the value is silently ignored.
                if (this.SelectionTracker != null)
                {
                    this.SelectionTracker.SetSelection(this, value);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is new not yet checked in].
        /// </summary>
        /// <value><c>true</c> if [is new not yet checked in]; otherwise, <c>false</c>.</value>
        public bool HasNeverBeenCheckedIn
        {
            get
            {
                // Revision 0 means the object has never been checked in.
                return this.AFObject.RevisionNumber == 0;
            }
        }

        /// <summary>
        /// Gets whether the analysis was deleted (raised when AF reports its deletion).
        /// </summary>
        public bool IsDeleted => this.AFObject.IsDeleted;

        /// <summary>
        /// Gets the override
        /// </summary>
        public virtual string OutputTimeOverride
        {
            get
            {
                return this.OutputTimeOverrideImpl;
            }
        }

        /// <summary>
        /// Gets or sets the status of analysis
        /// </summary>
        public virtual AFStatus Status
        {
            get
            {
                // By default every status is reported and setting a status is rejected. Subclasses
                // that support status override both.
                return AFStatus.All;
            }

            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets the type of analysis (used for display)
        /// </summary>
        public virtual string AnalysisTypeText
        {
            get
            {
                if (this.AnalysisRulePlugIn != null)
                {
                    // The following is a try to generically convert plugin names from DataPipe to descriptive names.
                    string text = LocalizedResources.ResourceManager.GetString($"N_PlugInDisplayName_{this.AnalysisRulePlugIn.Name}");

                    // A missing or blank resource falls back to the raw plug-in name.
                    if (string.IsNullOrWhiteSpace(text))
                    {
                        text = this.AnalysisRulePlugIn.Name;
                    }

                    return text;
                }

                // This is shown when no plug-in is assigned.
                return LocalizedResources.N_PlugInDisplayName_Unknown;
            }
        }

        /// <summary>
        /// Gets the analysis ID
        /// </summary>
        public Guid ID
        {
            get
            {
                return this.AFObject.ID;
            }
        }

        /// <summary>
        /// Gets the database view model
        /// </summary>
        IANDatabase IANAnalysisViewable.Database
        {
            get
            {
                return this.Database;
            }
        }

        /// <summary>
        /// Gets the database view model
        /// </summary>
        public ANDatabase Database
        {
            get
            {
                return this.DatabaseViewModel;
            }
        }

        /// <summary>
        /// True if object is instantiated from a template
        /// </summary>
        public virtual bool IsFromTemplate
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the template
        /// </summary>
        public virtual IANAnalysisViewable Template
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the configuration string
        /// </summary>
        public string ConfigurationString
        {
            get
            {
                if (this.AnalysisRule != null)
                {
                    string expression = this.AnalysisRule.DisplayString;
                    if (expression != null)
                    {
                        // Surrounding whitespace is removed. A rule with null display text yields
                        // null rather than an empty string.
                        return expression.Trim();
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the target view model
        /// </summary>
        public IANTargetViewModel Target
        {
            get
            {
                if (this.TargetAsAFObject != null)
                {
                    // Setting the view model will set the associated template.
                    if (this._target == null || ((IANObject)this._target).AFObject != this.TargetAsAFObject)
                    {
                        this._target = this.GetTarget();
                    }
                }
                else if (this.TargetAsAFObject == null && this._target != null)
                {
                    this._target = null;
                }

                return this._target;
            }

            protected internal set
            {
                // The raw target is assigned first, so the getter's reference check matches and
                // keeps the supplied view model instead of rebuilding it. Target is raised again
                // here even when the AF object did not change.
                this.TargetAsAFObject = value != null ? value.AFObject : null;
                this._target = value;
                this.OnPropertyChanged(nameof(this.Target));
            }
        }

        /// <summary>
        /// Gets the target view model
        /// </summary>
        public AFObject TargetAsAFObject
        {
            get
            {
                return this.RawTargetAsAFObject;
            }

            protected internal set
            {
                // Assigning the same reference raises nothing.
                if (this.RawTargetAsAFObject != value)
                {
                    this.RawTargetAsAFObject = value;
                    this.OnPropertyChanged(nameof(this.TargetAsAFObject));
                    this.OnPropertyChanged(nameof(this.Target));
                }
            }
        }

        /// <summary>
        /// Gets the analysis verifier
        /// </summary>
        public virtual ANAnalysisVerifier AnalysisVerifier
        {
            get
            {
                if (this._analysisVerifier == null)
                {
                    this._analysisVerifier = this.GetAnalysisVerifier();
                }

                return this._analysisVerifier;
            }
        }

        /// <summary>
        /// Gets the analysis rule
        /// </summary>
        public AFAnalysisRule AnalysisRule
        {
            get
            {
                // Deleted analyses report no rule, so the rule-based display strings fall back to
                // null.
                if (this.AFObject.IsDeleted)
                {
                    return null;
                }

                return this.RawAnalysisRule;
            }
        }

        /// <summary>
        /// Gets or sets the analysis rule plug-in.
        /// </summary>
        /// <value>The analysis rule plug-in.</value>
        public virtual AFPlugIn AnalysisRulePlugIn
        {
            get
            {
                return this.RawAnalysisRulePlugIn;
            }

            protected internal set
            {
                if (this.RawAnalysisRulePlugIn != value)
                {
                    this.RawAnalysisRulePlugIn = value;
                    this.OnPropertyChanged(nameof(this.AnalysisRulePlugIn));
                    // Every display value derived from the rule plug-in is re-raised, so the grid
                    // columns stay consistent after the plug-in is swapped.
                    this.OnPropertyChanged(nameof(this.AnalysisRule));
                    this.OnPropertyChanged(nameof(this.OutputString));
                    this.OnPropertyChanged(nameof(this.AnalysisIcon));
                    this.OnPropertyChanged(nameof(this.AnalysisTypeText));
                    this.OnPropertyChanged(nameof(this.ConfigurationString));
                }
            }
        }

        /// <summary>
        /// Gets the time rule.
        /// </summary>
        /// <value>The time rule.</value>
        public AFTimeRule TimeRule
        {
            get
            {
                if (this.AFObject.IsDeleted)
                {
                    return null;
                }

                return this.RawTimeRule;
            }
        }

        /// <summary>
        /// Gets or sets the time rule plug-in.
        /// </summary>
        /// <value>The time rule plug-in.</value>
        public virtual AFPlugIn TimeRulePlugIn
        {
            get
            {
                return this.RawTimeRulePlugIn;
            }

            protected internal set
            {
                if (this.RawTimeRulePlugIn != value)
                {
                    this.RawTimeRulePlugIn = value;
                    // Only the values derived from the time rule plug-in are raised.
                    this.OnPropertyChanged(nameof(this.TimeRulePlugIn));
                    this.OnPropertyChanged(nameof(this.TimeRule));
                    this.OnPropertyChanged(nameof(this.ScheduleString));
                }
            }
        }

        /// <summary>
        /// Gets the string representing schedule
        /// </summary>
        public string ScheduleString
        {
            get
            {
                try
                {
                    // This reads RawTimeRule directly, so unlike TimeRule it does not return null
                    // for a deleted object.
                    if (this.RawTimeRule == null)
                    {
                        return null;
                    }

                    // The first read here creates the verifier through GetAnalysisVerifier.
                    if (!this.AnalysisVerifier.IsTimeRuleValid)
                    {
                        return LocalizedResources.E_TimeRuleConfigurationError;
                    }

                    // If the time rule has no display text, its type name is shown instead.
                    if (this.RawTimeRule.DisplayString != null)
                    {
                        return this.RawTimeRule.DisplayString;
                    }

                    return this.RawTimeRule.GetType().Name;
                }
                catch (Exception ex)
                {
                    // Any failure while building the text is shown as the exception message, so
                    // binding this property never throws.
                    return ex.Message;
                }
            }
        }

        /// <summary>
        /// Gets a string representing the outputs
        /// </summary>
        public string OutputString
        {
            get
            {
                if (this.AnalysisRule != null)
                {
                    // Mixed outputs put the event frame label first and then the scalar output
                    // names. For example, outputs "A" and "B" give "<EventFrame label>;
                    // A<delimiter>B".
                    if (this.AnalysisVerifier.HasMixedOutputs)
                    {
                        string outputs = string.Join(LocalizedResources.N_SemiColonDelimiter, this.AnalysisVerifier.GetOutputs().Select(a => a.Name));
                        return $"{LocalizedResources.N_OutputEnum_EventFrame}; {outputs}";
                    }
                    else if (this.AnalysisVerifier.HasScalarOutput)
                    {
                        return string.Join(LocalizedResources.N_SemiColonDelimiter, this.AnalysisVerifier.GetOutputs().Select(a => a.Name));
                    }
                    else if (this.AnalysisVerifier.HasEventFrameOutput)
                    {
                        return $"{LocalizedResources.N_OutputEnum_EventFrame}";
                    }
                }

                // Null is returned for a deleted object, a missing rule, or a verifier that
                // reports no outputs.
                return null;
            }
        }

        /// <summary>
        /// Returns a comma delimited string of the AFCategory names
        /// </summary>
        /// <value>The categories string.</value>
        public string CategoriesString
        {
            get
            {
                // A null or empty collection gives null, not an empty string. Otherwise the names
                // are joined with ", ", for example "Cat1, Cat2".
                if (this.AFObject.Categories != null && this.AFObject.Categories.Count > 0)
                {
                    return string.Join(", ", this.AFObject.Categories);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets an image source representing the type of analysis
        /// </summary>
        public Media.ImageSource AnalysisIcon
        {
            get
            {
                return AnalysisTypeImageList.GetStateImageSource(this.AnalysisRulePlugIn, this.AFObject);
            }
        }

        /// <summary>
        /// Gets the error string.
        /// </summary>
        /// <param name="errorInfos">The error infos.</param>
        /// <returns>Error string combined from the list of errors informations.</returns>
        public abstract string GetErrorString(IEnumerable<ANAnalysisErrorInfo> errorInfos);

        /// <summary>
        /// Raises the property changes.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public void RaisePropertyChanges(string propertyName)
        {
            // A null name is ignored rather than forwarded.
            if (propertyName != null)
            {
                this.OnPropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// Converts to a string.
        /// </summary>
        /// <returns>A <see cref="string"/> that represents this instance.</returns>
        public override string ToString()
        {
            return this.AFObject.Name;
        }

        /// <summary>
        /// Reloads the data to be displayed.
        /// </summary>
        /// <param name="getServerChanges">if set to <c>true</c> [get server changes].</param>
        public virtual void Reload(bool getServerChanges)
        {
            // The verifier is cleared before an optional server refresh and the property
            // broadcast, so the broadcast sees validation built from the current state.
            this.ClearValidationResult();
            if (getServerChanges)
            {
                // Only when requested are pending server-side changes pulled into the AF object
                // before the properties are raised.
                this.AFObject.Refresh();
            }

            this.RefreshAllProperties();
        }

        /// <summary>
        /// Called when [selection changed].
        /// </summary>
        public void OnSelectionChanged()
        {
            this.OnPropertyChanged(nameof(this.IsSelected));
        }

        /// <summary>
        /// Returns true if the specified object has the same underlying AF object as this object.
        /// </summary>
        /// <param name="other">The object to compare.</param>
        /// <returns>True if both objects wrap the same underlying AF object.</returns>
        public bool Equals(IANAnalysisViewable other)
        {
            // Equality is delegated to the wrapper base, which compares the wrapped AF objects.
            return base.Equals(other);
        }

        /// <summary>
        /// Gets the target which is an AF object
        /// </summary>
        /// <returns>The target as an AFView model.</returns>
        protected abstract IANTargetViewModel GetTarget();

        /// <summary>
        /// Logic for reacting to notifications from a dependency source. Subclasses should override this function
        /// if they can be notified of changes in dependent objects, rather than just having to poll for changes.
        /// </summary>
        /// <param name="managerType">The type object of the manager invoking this method. This can be used to differentiate between multiple events of the same type that have different sources (sender parameter values).</param>
        /// <param name="sender">The object that generated the notification.</param>
        /// <param name="e">An object containing any arguments that are specific to the type of event.</param>
        /// <returns>
        /// True if the listener handled the event. It is considered an error by the
        /// System.Windows.WeakEventManager handling in WPF to register a listener for an
        /// event that the listener does not handle. Regardless, the method should return
        /// false if it receives an event that it does not recognize or handle.
        /// </returns>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            AFChangedEventArgs afEvent = e as AFChangedEventArgs;

            if (afEvent != null)
            {
                // The cached verifier is dropped before anything is re-raised, so the bindings
                // that follow rebuild it lazily against the changed configuration instead of
                // reading stale validation results.
                this.ClearValidationResult();
                if (afEvent.Action == AFChangeAction.Change)
                {
                    // A modify refreshes every property but skips the server round trip, because
                    // the change event already reflects the local object's state.
                    this.Reload(false);
                }
                else if (afEvent.Action != AFChangeAction.Delete)
                {
                    // Any other change that is not a delete refreshes the icon
                    this.OnPropertyChanged(nameof(this.AnalysisIcon));
                }

                // A delete raises only IsDeleted here. AnalysisRule and TimeRule already return
                // null once the object reports IsDeleted.
                if (afEvent.Action == AFChangeAction.Delete)
                {
                    this.OnPropertyChanged(nameof(this.IsDeleted));
                }

                if (afEvent.Identity == AFIdentity.TimeRule)
                {
                    this.OnPropertyChanged(nameof(this.ScheduleString));
                    this.OnPropertyChanged(nameof(this.TimeRule));
                    this.OnPropertyChanged(nameof(this.TimeRulePlugIn));
                }
                else if (afEvent.Identity == AFIdentity.AnalysisRule)
                {
                    this.OnPropertyChanged(nameof(this.AnalysisRule));
                    this.OnPropertyChanged(nameof(this.AnalysisRulePlugIn));
                    this.OnPropertyChanged(nameof(this.OutputString));
                    this.OnPropertyChanged(nameof(this.ConfigurationString));

                    // If we have the peer timing, the schedule string returns the list of views, and the list needs to be updated.
                    if (this.TimeRulePlugIn != null && this.TimeRulePlugIn.ID == TimeRuleIDs.Natural)
                    {
                        this.OnPropertyChanged(nameof(this.ScheduleString));
                    }
                }

                // Subclasses get the event after the base properties have been raised, whatever
                // the action or identity.
                this.OnAnalysisConfigurationChanged(afEvent);
            }

            // Every event is reported as handled, including ones that are not AFChangedEventArgs.
            return true;
        }

        /// <summary>
        /// Handles the changed event.
        /// </summary>
        /// <param name="e">The <see cref="AFChangedEventArgs"/> instance containing the event data.</param>
        protected abstract void OnAnalysisConfigurationChanged(AFChangedEventArgs e);

        /// <summary>
        /// Gets the current AN analysis verifier.
        /// </summary>
        /// <returns>Current AN analysis verifier.</returns>
        protected abstract ANAnalysisVerifier GetAnalysisVerifier();

        /// <summary>
        /// Clears the validation result.
        /// </summary>
        protected void ClearValidationResult()
        {
            this._analysisVerifier = null;
        }

        /// <summary>
        /// Refreshes all properties.
        /// </summary>
        protected void RefreshAllProperties()
        {
            // The runtime type is used, so properties declared only in subclasses are raised as
            // well. Expect one notification per public property.
            foreach (PropertyDescriptor pInfo in TypeDescriptor.GetProperties(this.GetType()))
            {
                this.OnPropertyChanged(pInfo.Name);
            }
        }
    }
}
