using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Service;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.PI;
using OSIsoft.AF.Properties;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using OSIsoft.AF.Search;
using OSIsoft.AF.EventFrame;

namespace OSIsoft.AF.Analysis
{
	/// <summary>
	/// Represents an analysis instance that is owned by &lt;see cref="AFDatabase" /&gt;.
	/// </summary>
	public partial class AFAnalysis : AFObject, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFTargetedObject, IAFNamedObject, IAFObjectDescription, IAFCategories, IComparable<AFAnalysis>, OSIsoft.AF.Diagnostics.IAFTrace
	{
		#region Properties

		/// <summary>
		/// Gets or sets the group ID based on the analysis template.
		/// </summary>
		public short GroupID
		{
			// Reads the local override when one is set, otherwise the template's value, otherwise
			// 0. A null _groupID means "follow the template".
			get
			{
				LoadHeader(true);
				if (_groupID != null)
					return _groupID.Value;

				if (Template != null)
					return Template.GroupID;
				else
					return 0;
			}
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("value", value, Resources.ERR_MUST_BE_GREATER_THAN_EQUAL_ZERO);

				// Compares against the effective value, so assigning the value already in effect
				// does not check out the object or raise events.
				if (GroupID != value)
				{
					bool sentEvent = InitEventItems();
					try
					{
						AutoCheckOut(null, false, true, true, true);
						// Assigning the template's value clears the override rather than storing a
						// copy, so later template changes flow through again.
						if (Template != null && value == Template.GroupID)
							_groupID = null;
						else
							_groupID = value;
					}
					finally
					{
						RaiseEventItems(sentEvent);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the output timestamp reference.
		/// </summary>
		public string OutputTime
		{
			get
			{
				LoadHeader(true);
				// A null _outputTime means "inherit from the template". An empty string is a real
				// override and is returned as is.
				if (_outputTime == null && Template != null)
					return Template.OutputTime;

				return NonNullString(_outputTime);
			}
			set
			{
				if (OutputTime != value)
				{
					bool sentEvent = InitEventItems();
					try
					{
						AutoCheckOut(null, false, true, true, true);
						// As with GroupID, matching the template value drops the override instead
						// of pinning it locally.
						if (Template != null && value == Template.OutputTime)
							_outputTime = null;
						else
							_outputTime = value;
					}
					finally
					{
						RaiseEventItems(sentEvent);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the current status.
		/// </summary>
		public AFStatus Status
		{
			get
			{
				LoadHeader(true);
				return _status;
			}
			set
			{
				if (Status != value)
				{
					bool sentEvent = InitEventItems();
					try
					{
						AutoCheckOut(null, false, true, true, true);
						_status = value;
						// Marks the status as changed by the user, so it is persisted along with
						// the other edits. SetStatusInternal leaves this flag alone.
						_updateStatus = true;
					}
					finally
					{
						RaiseEventItems(sentEvent);
					}
				}
			}
		}

		/// <summary>
		/// Gets a Boolean value representing whether the analysis has enough parameters configured to execute properly.
		/// </summary>
		public bool IsConfigured
		{
			get
			{
				// If the analysis is enabled it must have been configured correctly
				if (Status == AFStatus.Enabled)
					return true;

				return
					AnalysisRule != null && AnalysisRule.IsConfigured &&
					TimeRule != null && TimeRule.IsConfigured &&
					Target != null;
			}
		}

		/// <summary>
		/// Gets or sets a Boolean value indicating if the analysis results are to be sent to the PI System.
		/// </summary>
		public bool PublishResults
		{
			get
			{
				LoadHeader(true);
				return _publishResults;
			}
			set
			{
				if (PublishResults != value)
				{
					bool sentEvent = InitEventItems();
					try
					{
						AutoCheckOut(null, false, true, true, true);
						_publishResults = value;
					}
					finally
					{
						RaiseEventItems(sentEvent);
					}
				}
			}
		}

		/// <summary>
		/// Determines if time rule is defined by the analysis or its associated template.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if the time rule is defined by the template; otherwise, <c>false</c>.
		/// </value>
		public bool IsTimeRuleDefinedByTemplate
		{
			// True only when a template exists and no local time-rule plug-in override has been
			// recorded.
			get { LoadPlugInInfo(); return (_templateOrID != null) && !_timeRuleOverridden; }
		}

		/// <summary>
		/// Gets or sets the associated analysis time rule.
		/// </summary>
		/// <returns>An &lt;see cref="AFTimeRule" /&gt; object.</returns>
		public AFTimeRule TimeRule
		{
			get
			{
				LoadPlugInInfo();	// LoadPlugInInfo in case local/timeRule not valid during database Load, where _timeRuleOverridden could be incorrect otherwise

				// Reads the field once outside the lock so the usual cached case does not lock.
				// The lock below re-checks it because another thread may have created the rule
				// first.
				AFTimeRule timeRule = _timeRule;
				if (timeRule == null)
				{
					bool sentEvent = false;
					lock (_transactable)
					{
						// StartLoadingPlugIn guards against re-entry. If it returns false, the
						// field stays null and this call returns null.
						if (_timeRule == null && StartLoadingPlugIn())
						{
							sentEvent = InitEventItems();
							try
							{
								if (this.TimeRulePlugIn != null)
									_timeRule = TimeRulePlugIn.CreateTimeRuleInstance(this, this.TimeRuleConfigString);
								else if (IsTimeRuleDefined)
								{
									// The plug-in ID is set but the plug-in cannot be resolved. A
									// stub rule keeps the configuration string and reports the
									// unknown plug-in instead of losing the settings.
									_timeRule = new AFTimeRuleStub(Resources.MSG_UNKNOWN, AFSupport.FormatString(Resources.ERR_UNKNOWN_PLUGIN, this.TimeRulePlugInID));
									if (_timeRule != null)
										_timeRule.Initialize(this.Template, this, this.TimeRulePlugIn, this.TimeRuleConfigString);
								}
							}
							finally
							{
								FinishLoadingPlugIn();
							}
						}
						timeRule = _timeRule;
					}
					// Events are raised after the lock is released, so handlers do not run while
					// _transactable is held.
					RaiseEventItems(sentEvent);
				}
				return timeRule;
			}
		}

		/// <summary>
		/// Gets or sets the plug-in that is used for the time rule.
		/// </summary>
		/// <returns>An &lt;see cref="AFPlugIn" /&gt; object.</returns>
		public AFPlugIn TimeRulePlugIn
		{
			get
			{
				LoadPlugInInfo();

				// _timeRulePlugInOrID holds either a resolved AFPlugIn or its Guid, and is
				// resolved lazily to the object.
				AFPlugIn plugIn = _timeRulePlugInOrID as AFPlugIn;
				if (plugIn == null)
				{
					bool sentEvent = false;
					try
					{
						lock (_transactable)
						{
							sentEvent = InitEventItems();
							plugIn = _timeRulePlugInOrID as AFPlugIn;
							if (plugIn != null)
							{
								// Check for stale plug-in
								if (!plugIn.IsDeleted)
									return plugIn;

								// The cached plug-in was deleted. The field falls back to its ID
								// and the rule built from it is dropped, so both are resolved
								// again.
								_timeRulePlugInOrID = plugIn.ID;
								_timeRule = null;
								plugIn = null;
							}

							// An empty Guid or a missing PISystem leaves the plug-in null and does
							// not fall back to the template.
							if (_timeRulePlugInOrID is Guid)
							{
								Guid timeRulePlugInID = (Guid)_timeRulePlugInOrID;
								if ((timeRulePlugInID != Guid.Empty) && (PISystem != null))
								{
									plugIn = PISystem.TimeRulePlugIns[timeRulePlugInID];
									if (plugIn != null)
										_timeRulePlugInOrID = plugIn;
								}
							}
							else if ((Template != null) && !Template.IsDeleted)
							{
								// Neither a plug-in nor an ID is stored, so the template's plug-in
								// is used and cached. A deleted template leaves this null.
								plugIn = Template.TimeRulePlugIn;
								_timeRulePlugInOrID = plugIn;
							}
						}
					}
					finally
					{
						RaiseEventItems(sentEvent);
					}
				}
				return plugIn;
			}
			set
			{
				if (this.TimeRulePlugIn != value)
				{
					// Only plug-ins of the time-rule kind are accepted. Null is allowed and means
					// revert to the template, or clear when there is no template.
					if (value != null && value.Identity != AFIdentity.PlugInTimeRule)
						throw new ArgumentException(AFSupport.FormatString(Resources.ERR_SETTING_TIMERULEPLUGIN, this.FriendlyName(true, false), value));

					bool sentEvent = InitEventItems();
					try
					{
						AutoCheckOut(null, false, true, true, true);
						if (_timeRule != null)
						{
							// The old rule instance is flagged deleted so anyone still holding a
							// reference sees that it is stale.
							_timeRule.IsDeleted = true;
							_timeRule = null;
						}
						if (this.Template != null &&
							(value == null || value == Template.TimeRulePlugIn))	// Can we revert to the template value?
						{
							this._timeRuleOverridden = false;
							_timeRulePlugInOrID = Template.TimeRulePlugIn;
						}
						else	// Must set an override value 
						{
							this._timeRuleOverridden = true;
							_timeRulePlugInOrID = value;
						}
						// The old configuration string belongs to the previous plug-in, so it is
						// always cleared on a change.
						TimeRuleConfigString = null;
					}
					finally
					{
						RaiseEventItems(sentEvent);
					}
				}
			}
		}

		/// <summary>
		/// Gets the associated analysis rule definition.
		/// </summary>
		/// <returns>An &lt;see cref="AFAnalysisRule" /&gt; object.</returns>
		public AFAnalysisRule AnalysisRule
		{
			get
			{
				LoadPlugInInfo();

				// Get a local copy to avoid locking
				AFAnalysisRule rule = _analysisRule;
				// Same double-checked lazy creation as TimeRule. Creation happens inside the lock
				// and event raising happens outside it.
				if (rule == null)
				{
					bool sentEvent = false;
					lock (_transactable)
					{
						if (_analysisRule == null && StartLoadingPlugIn())
						{
							sentEvent = InitEventItems();
							try
							{
								if (AnalysisRulePlugIn != null)
									_analysisRule = AnalysisRulePlugIn.CreateAnalysisRuleInstance(null, this, null, ID, AnalysisRuleConfigString);
								else if (IsAnalysisRuleDefined)
								{
									// The plug-in cannot be resolved but a rule is defined, so a
									// stub keeps the ID and configuration string.
									_analysisRule = new AFAnalysisRuleStub(Resources.MSG_UNKNOWN, AFSupport.FormatString(Resources.ERR_UNKNOWN_PLUGIN, AnalysisRulePlugInID));
									if (_analysisRule != null)
										_analysisRule.Initialize(null, Template, this, AnalysisRulePlugIn, null, ID, AnalysisRuleConfigString);
								}
							}
							finally
							{
								FinishLoadingPlugIn();
							}
						}
						rule = _analysisRule;
					}
					RaiseEventItems(sentEvent);
				}
				return rule;
			}
		}

		/// <summary>
		/// Gets or sets the associated analysis rule logic plug-in.
		/// </summary>
		/// <returns>An &lt;see cref="AFPlugIn" /&gt; object.</returns>
		public AFPlugIn AnalysisRulePlugIn
		{
			get
			{
				LoadPlugInInfo();

				AFPlugIn plugIn = _analysisRulePlugInOrID as AFPlugIn;
				if (plugIn == null)
				{
					bool sentEvent = false;
					try
					{
						lock (_transactable)
						{
							sentEvent = InitEventItems();
							plugIn = _analysisRulePlugInOrID as AFPlugIn;
							if (plugIn != null)
							{
								// Check for stale plug-in
								if (!plugIn.IsDeleted)
									return plugIn;

								// A stale, deleted plug-in is turned back into its ID so it can be
								// looked up again, and the rule built from it is discarded.
								_analysisRulePlugInOrID = plugIn.ID;
								_analysisRule = null;
								plugIn = null;
							}

							if (_analysisRulePlugInOrID is Guid)
							{
								Guid analysisPlugInID = (Guid)_analysisRulePlugInOrID;
								if ((analysisPlugInID != Guid.Empty) && (PISystem != null))
								{
									plugIn = PISystem.AnalysisRulePlugIns[analysisPlugInID];
									if (plugIn != null)
										_analysisRulePlugInOrID = plugIn;
								}
							}
							else if ((Template != null) && (!Template.IsDeleted))
							{
								plugIn = Template.AnalysisRulePlugIn;
								_analysisRulePlugInOrID = plugIn;
							}
						}
					}
					finally
					{
						RaiseEventItems(sentEvent);
					}
				}
				return plugIn;
			}
			set
			{
				if (this.AnalysisRulePlugIn != value)
				{
					if (value != null && value.Identity != AFIdentity.PlugInAnalysisRule)
						throw new ArgumentException(AFSupport.FormatString(Resources.ERR_SETTING_ANALYSISRULEPLUGIN, this.FriendlyName(true, false), value));
					// With a template, the analysis rule plug-in is fixed by the template and
					// cannot be overridden, unlike the time rule.
					if (Template != null)
						throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE, "AnalysisRulePlugIn", FriendlyName(true, false)));

					bool sentEvent = InitEventItems();
					try
					{
						AutoCheckOut(null, false, true, true, true);
						if (_analysisRule != null)
						{
							_analysisRule.IsDeleted = true;
							_analysisRule = null;
						}

						_analysisRulePlugInOrID = value;
						// The configuration and variable mapping are specific to the old plug-in,
						// so both are reset with the plug-in.
						AnalysisRuleConfigString = null;
						AnalysisRuleVariableMapping = null;
					}
					finally
					{
						RaiseEventItems(sentEvent);
					}
				}
			}
		}

		/// <summary>
		/// Gets a Boolean value indicating whether the AFAnalysis.Target has been configured.
		/// </summary>
		public bool HasTarget
		{
			get
			{
				LoadHeader(true);
				// Checks only the stored ID, so the target object itself is not loaded.
				return TargetID != Guid.Empty;
			}
		}

		/// <summary>
		/// Gets or sets the target of this analysis.
		/// </summary>
		/// <returns></returns>
		public object Target
		{
			[DebuggerStepThrough()]
			get
			{
				return GetTarget(false);
			}
			set
			{
				AssignTarget(value, true);
			}
		}

		/// <summary>
		/// Gets or sets the maximum allowable queue size for the analysis.
		/// </summary>
		public int MaximumQueueSize
		{
			get
			{
				LoadHeader(true);
				return _maxQueueSize;
			}
			set
			{
				if (MaximumQueueSize != value)
				{
					bool sentEvent = InitEventItems();
					try
					{
						AutoCheckOut(null, false, true, true, true);
						_maxQueueSize = value;
					}
					finally
					{
						RaiseEventItems(sentEvent);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the priority level for this analysis.
		/// </summary>
		public AFPriority Priority
		{
			get
			{
				LoadHeader(true);
				return _priority;
			}
			set
			{
				if (Priority != value)
				{
					bool sentEvent = InitEventItems();
					try
					{
						AutoCheckOut(null, false, true, true, true);
						_priority = value;
					}
					finally
					{
						RaiseEventItems(sentEvent);
					}
				}
			}
		}

		/// <summary>
		/// Gets the dictionary of extended properties.
		/// </summary>
		/// <remarks>
		/// Extended properties are similar to custom properties that can be created on many types of objects.
		/// AF clients are free to use this property as desired or may use the extensibility mechanism to change
		/// its implementation. To add/remove a value, use the appropriate Dictionary methods. To change one
		/// or more values, just set the Values property for that index. Values set to null will remove the
		/// pair from the collection.
		/// <para>
		/// If the extended property is being tracked in the UndoManager, it is necessary to call BeginEdit() 
		/// first then retrieve the Values property. This is different from all other properties on the object.
		/// </para>
		/// </remarks>
		public IDictionary<string, object> ExtendedProperties
		{
			[DebuggerStepThrough()]
			get
			{
				Load();
				if (_extendedProperties == null)
				{
					lock (_transactable)
					{
						// Re-checked inside the lock so that concurrent readers share a single
						// dictionary instance.
						if (_extendedProperties == null)
							_extendedProperties = new AFExtendedProperties(this);
					}
				}
				return _extendedProperties;
			}
		}

		/// <summary>
		/// Gets a delimited string of the categories of the analysis.
		/// </summary>
		public string CategoriesString
		{
			get
			{
				// With a template, categories always come from it. Without one, an unloaded object
				// returns the cached string rather than forcing a load.
				if (Template != null)
					return Template.CategoriesString;
				else if (!IsLoaded)
					return NonNullString(_categoriesString);
				else
					return AFCategory.BuildCategoryString(Categories);
			}
		}

		/// <summary>
		/// Gets the categories of the analysis.
		/// </summary>
		public AFCategories Categories
		{
			[DebuggerStepThrough()]
			get
			{
				if (Template != null)
					return Template.Categories;
				Load();
				return _categories;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Resets all rules back to the template.
		/// </summary>
		/// <returns>True if a change has occurred.</returns>
		public bool ResetToTemplate()
		{
			bool changed = false;

			if (Template != null)
			{
				// A differing plug-in is reset through the setter, which also clears the config
				// string. A matching plug-in needs only its config string reverted.
				if (Template.TimeRulePlugIn != this.TimeRulePlugIn)
				{
					changed = true;
					TimeRulePlugIn = Template.TimeRulePlugIn;
				}
				else if (this.TimeRulePlugIn != null && this.TimeRuleConfigString != Template.TimeRuleConfigString)
				{
					changed = true;
					// The config is pushed into the rule only if the rule is already created.
					// Otherwise the null config string is picked up from the template when the
					// rule is next built.
					if (this._timeRule != null)
						this.TimeRule.ConfigString = Template.TimeRuleConfigString;
					this.TimeRuleConfigString = null;
				}
				// The override flag is cleared separately because the plug-in may already match
				// while still being marked overridden. The check-out is needed because this writes
				// a field directly.
				if (this._timeRuleOverridden)
				{
					AutoCheckOut(null, false, true, true, true);
					changed = true;
					this._timeRuleOverridden = false;
				}
				if (this._groupID != null)
				{
					changed = true;
					// Assigning the template's value makes the GroupID setter clear _groupID.
					this.GroupID = Template.GroupID;
				}
				if (this.OutputTime != Template.OutputTime)
				{
					changed = true;
					// Null never equals the template value here, so the setter stores null, which
					// means "inherit from the template".
					this.OutputTime = null;
				}
			}

			return changed;
		}

		/// <summary>
		/// Gets the cached status of the analysis.
		/// </summary>
		/// <returns>An &lt;see cref="EnumerationValue" /&gt; object set to the status of the analysis.</returns>
		public AFStatus GetStatus()
		{
			// NOTE: for new or deleted objects the *current status value in memory* is returned
			if (IsNew || IsDeleted)
				return Status;

			AFStatus status;
			using (AFSerialProxy proxy = GetProxy(false))
			{
				// Fetches the server's status so the cached value can be refreshed. This may
				// differ from local unsaved edits.
				status = proxy.GetStatus(this);
			}

			if (Status != status)
			{
				bool sentEvent = InitEventItems();
				try
				{
					// Written directly rather than through the setter, so there is no check-out
					// and _updateStatus is not set, because the server value is not a local edit.
					_status = status;
					AddValueChangedEvent();
				}
				finally
				{
					RaiseEventItems(sentEvent);
				}
			}
			return status;
		}

		/// <summary>
		/// Sets the status of the analysis.
		/// </summary>
		/// <param name="status">An &lt;see cref="EnumerationValue" /&gt; object set to the status of the analysis.</param>
		public void SetStatus(AFStatus status)
		{
			if (Status != status)
			{
				bool sentEvent = InitEventItems();
				try
				{
					// New objects do not exist on the server yet, so only the in-memory value is
					// changed. Existing ones are written through to the server first, so a failure
					// there leaves local state unchanged.
					if (!IsNew)
					{
						CheckWritePermission();
						using (AFSerialProxy proxy = GetPrimaryProxyForEditOperation("SetStatus"))
						{
							proxy.SetStatus(this, status, null);
						}
					}
					SetStatusInternal(status);
				}
				finally
				{
					RaiseEventItems(sentEvent);
				}
			}
		}

		/// <summary />
		internal void SetStatusInternal(AFStatus newStatus)
		{
			_status = newStatus;
			// Don't set _updateStatus here.  SetStatusInternal is called when loading statuses from server or secondary
			// proxy.
			
			AddValueChangedEvent();
		}

		/// <summary>
		/// Creates an analysis template from this analysis object.
		/// </summary>
		/// <param name="name">The name of the new analysis template.</param>
		/// <returns>An &lt;see cref="AFAnalysisTemplate" /&gt; object.</returns>
		public AFAnalysisTemplate CreateAnalysisTemplate(string name)
		{
			bool sentEvent = InitEventItems();
			try
			{
				bool alreadyExists;
				AFAnalysisTemplate template = CreateAnalysisTemplateInternal(name, out alreadyExists, true);
				// Template rules are refreshed only for a newly created template, not when an
				// existing one with this name was returned.
				if (!alreadyExists) // force template rehash
					RefreshTemplateRules(true);
				return template;
			}
			finally
			{
				RaiseEventItems(sentEvent);
			}
		}

		/// <summary>
		/// Deletes the analysis from the database.
		/// </summary>
		public void Delete()
		{
			if (Database != null && Database.IsAnalysesLoaded)
			{
				// When the database collection is loaded, deletion goes through the collection,
				// which handles the delete itself. It returns only if the item was removed.
				if (Database.Analyses.Remove(this))
					return;
			}
			LoadHeader(false);
			if (IsDeleted)
				return;

			bool sentEvent = InitEventItems();
			try
			{
				if (AutoCreated)
					throw new System.Security.SecurityException(AFSupport.FormatString(Resources.ERR_NO_DELETE_PERMISSION_AUTOCREATED, FriendlyName(true, false)));
				CheckDeletePermission();
				// The check-out fails if the object cannot be taken for this user, before anything
				// is deleted.
				AutoCheckOut(null, false, true, true, true);	// verify we don't have changes and will be deleted
				// If we are deleted as a result of a Element deletion, we may be synced to that
				AFObject notification = GetNotification(true);
				if (notification == null)
					notification = Target as AFObject;
				if (notification == null)
					notification = Database;

				DeleteItem(notification, true, false, true, false);
			}
			finally
			{
				RaiseEventItems(sentEvent);
			}
		}

		/// <summary>
		/// Runs the analysis.
		/// </summary>
		public void Run()
		{
			AnalysisRule.Run();
		}

		/// <summary>
		/// Runs the analysis on a specific case.
		/// </summary>
		/// <param name="theCase">The case.</param>
		public void Run(AFCase theCase)
		{
			AFObject.CheckNullOrDeleted("theCase", theCase);
			theCase.Run();
		}
		/// <summary>
		/// Adds a new case to the analysis.  If it is the first case, it will be based on the TimeRule alone.
		/// If it is not the first event, it will try and build the event without the previous case.
		/// </summary>
		/// <returns>An &lt;see cref="AFCase" /&gt; object.</returns>
		public AFCase AddCase()
		{
			AFTimeRuleEvent timeRuleEvent;
			AFCase theCase = GetLastCase();
			if (theCase != null)
			{
				if (TimeRule != null)
					// If a case exists, then passing a fake previous event (based on the start time) will work 90% of the time.
					timeRuleEvent = TimeRule.GetNextEvent(new AFTimeRuleEvent(theCase));
				else
				{
					// Using just the time range of the previous case doesn't always work, hence this exception.
					TimeSpan span = theCase.EndTime - theCase.StartTime;
					try
					{
						AFTime endTime = theCase.EndTime + span;
						timeRuleEvent = new AFTimeRuleEvent(theCase.EndTime, endTime);
					}
					catch (Exception ex)
					{
						throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_INVALID_NEXT_ENDTIME, span, theCase.EndTime, ex.Message));
					}
				}
			}
			else if (TimeRule != null)
				// start time is MinValue, but we have no way of knowing when the endtime is
				timeRuleEvent = TimeRule.GetNextEvent(AFTime.MinValue);
			else
			{
				// No defined time rule.   24 hours ago until now is "the first case" and thus a default work-around
				AFTime endTime = AFTime.Now;
				// No rule and no previous case: the case covers the last day, ending now.
				timeRuleEvent = new AFTimeRuleEvent(endTime.LocalTime.AddDays(-1), endTime);
			}
			return new AFCase(this, timeRuleEvent);
		}
		/// <summary>
		/// Adds a new case to the analysis with the specified start time.
		/// </summary>
		/// <param name="startTime">The start time.</param>
		/// <returns>An &lt;see cref="AFCase" /&gt; object.</returns>
		public AFCase AddCase(AFTime startTime)
		{
			if (TimeRule == null)
				throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_TIMERULE_UNDEFINED, FriendlyName(true, false)));

			AFTimeRuleEvent timeRuleEvent = TimeRule.GetNextEvent(startTime);
			return new AFCase(this, timeRuleEvent);
		}
		/// <summary>
		/// Adds a new case to the analysis with the specified previous event.
		/// </summary>
		/// <param name="previousEvent">The previous event.</param>
		/// <returns>An &lt;see cref="AFCase" /&gt; object.</returns>
		public AFCase AddCase(AFTimeRuleEvent previousEvent)
		{
			// A null previous event falls back to the overload that chooses the start from the
			// last case.
			if (previousEvent == null)
				return AddCase();

			if (this.TimeRule == null)
				return AddCase(previousEvent.EndTime);

			AFTimeRuleEvent timeRuleEvent = TimeRule.GetNextEvent(previousEvent);
			return new AFCase(this, timeRuleEvent);
			
		}
		/// <summary>
		/// Removes an &lt;see cref="AFCase" /&gt; from the analysis.
		/// </summary>
		/// <param name="item">An &lt;see cref="AFCase" /&gt; object.</param>
		public void RemoveCase(AFCase item)
		{
			AFObject.CheckNullOrDeleted("item", item);
			// Only cases that belong to this analysis can be removed here.
			if (item.Analysis != this)
				throw new ArgumentException(AFSupport.FormatString(Resources.ERR_REMOVE_CASE, item.Analysis.FriendlyName(true, false), FriendlyName(true, false)), "item");
			item.Delete();
		}
		/// <summary>
		/// Gets an &lt;see cref="AFCase" /&gt; object representing the last case on this analysis.
		/// </summary>
		/// <returns>An &lt;see cref="AFCase" /&gt; object.</returns>
		public AFCase GetLastCase()
		{
			// The cached LastCase is used once found. New analyses are never searched, and a
			// search with no result is repeated on the next call.
			if (LastCase == null && !IsNew)
			{
				using (AFCaseSearch search = new AFCaseSearch(Database, String.Empty, new AFSearchFilterToken[] {
					new AFSearchFilterToken(AFSearchFilter.Analysis, this.GetPath(AFEncodeType.ID, Database), AFSearchOperator.Equal),
					new AFSearchFilterToken(AFSearchFilter.Sandbox, Boolean.TrueString, AFSearchOperator.Equal),
					new AFSearchFilterToken(AFSearchFilter.SortField, AFSortField.StartTime.ToString(), AFSearchOperator.Equal),
					new AFSearchFilterToken(AFSearchFilter.SortOrder, AFSortOrder.Descending.ToString(), AFSearchOperator.Equal) }))
				{
					// The search is sorted by start time descending, so the first hit is the
					// latest case.
					var result = search.FindObjects(0, false, 1).FirstOrDefault();
					if (result != null)
						LastCase = result;
				}
			}
			return LastCase;
		}


		/// <summary>
		/// Gets results from evenframes created by the analysis for any mode of data retrieval.
		/// </summary>
		/// <param name="searchMode">
		///   Specifies the data retrieval mode.
		/// </param>
		/// <param name="startTime">
		///   An &lt;see cref="AFTime" /&gt; object that specifies the start time for the data
		///   search. For an interpolated search, the range can be specified with the start/end
		///   times in any order. An invalid or null time will be automatically converted to the other time range. If both times are invalid or null, the default times specified in &lt;see cref="AFTime.Now" /&gt; will be used.
		/// </param>
		/// <param name="endTime">
		///   An &lt;see cref="AFTime" /&gt; object that specifies the end time for the data
		///   retrieval. An invalid or null time will be automatically converted to the other time range. If both times are invalid or null, the default times specified in &lt;see cref="AFTime.Now" /&gt; will be used.
		/// </param>
		/// <param name="maxCount">
		/// Limits the number of values that should be returned
		/// </param>
		/// <param name="attribute">
		/// The particular Attribute that that you would like associated values for.  This attribute must live on an EventFrame in the Analysis' output collection
		/// </param>
		/// <param name="desiredUOM">
		/// The desired Unit of Measure for the values about to be returned.  The values returned will be automatically converted as needed, or thrown to a default.
		/// </param>
		/// <returns>
		/// An &lt;see cref="AFValues" /&gt; object containing the list of AFValue objects.
		/// </returns>
		public AFValues GetResults(AFSearchMode searchMode, object startTime, object endTime, int maxCount, AFAttribute attribute, UOM desiredUOM)
		{
			AFObject.CheckSearchMode(this.PISystem, searchMode);
			if (Database == null)
				throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_MUST_ADD_TO_COLLECTION, FriendlyName(true, false)));
			// maxCount must be at least 1. Zero and negative values throw.
			if (maxCount <= 0)
				throw new ArgumentOutOfRangeException("maxCount", maxCount, Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
			AFObject.CheckNullOrDeleted("attribute", attribute);
			VerifyDatabaseParameter("attribute", Database, attribute, false);

			// Both times are resolved relative to the object's query date, so relative time
			// strings follow the version being viewed.
			AFTime startT = AFTime.ResolveTime(startTime, AFVersion.GetQueryDate(this));
			AFTime endT = AFTime.ResolveTime(endTime, AFVersion.GetQueryDate(this));

			dcValue[] values;
			using (AFSerialProxy proxy = GetProxy(false))
			{
				values = proxy.GetAnalysisValueRangeMode(ID, attribute.ID, searchMode, startT.UtcTime, endT.UtcTime, maxCount);
			}
			return GetAFValuesFromResultValues(PISystem, attribute, endT, desiredUOM, values);
		}

		/// <summary>
		///   Gets results from evenframes created by the analysis in only one direction starting from the specified time.
		/// </summary>
		/// <param name="startTime">
		///   Specifies the time of the first event to be returned.
		/// </param>
		/// <param name="maxCount">
		///   Limits the number of values that should be returned.
		/// </param>
		/// <param name="forward">
		///   Specifies whether to get the events in forward or backward direction.  True is forward, false is backward.
		/// </param>
		/// <param name="attribute">
		/// The particular Attribute that that you would like associated values for.  This attribute must live on an EventFrame in the Analysis' output collection
		/// </param>
		/// <param name="desiredUOM">
		/// The desired Unit of Measure for the values about to be returned.  The values returned will be automatically converted as needed, or thrown to a default.
		/// </param>
		/// <returns>
		///   An &lt;see cref="AFValues" /&gt; that contains the list of events.
		/// </returns>
		public AFValues GetResults(object startTime, int maxCount, bool forward, AFAttribute attribute, UOM desiredUOM)
		{
			if (Database == null)
				throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_MUST_ADD_TO_COLLECTION, FriendlyName(true, false)));
			if (maxCount <= 0)
				throw new ArgumentOutOfRangeException("maxCount", maxCount, Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
			AFObject.CheckNullOrDeleted("attribute", attribute);
			VerifyDatabaseParameter("attribute", Database, attribute, false);

			AFTime startT = AFTime.ResolveTime(startTime, AFVersion.GetQueryDate(this));
			// In a backward read, the start time also serves as the end time passed on for value
			// conversion.
			AFTime endT = forward ? AFTime.MaxValue : startT;
			dcValue[] values;
			using (AFSerialProxy proxy = GetProxy(false))
			{
				values = proxy.GetAnalysisValueRange(ID, attribute.ID, startT.UtcTime, forward, maxCount);
			}
			return GetAFValuesFromResultValues(PISystem, attribute, endT, desiredUOM, values);
		}

		private void AddValueChangedEvent()
		{
			if (this.AFTransactable != null)
				this.AFTransactable.AddSubObjectChangedEvent(AFChangeAction.SubObjectValueChange, Identity, this.ID, Guid.Empty, false);
		}
		#endregion

		#region private methods

		internal void ResetTarget(AFDatabase newDatabaseOwner)
		{
			// A resolved target object is turned back into its ID so it can be resolved again
			// against the new database.
			AFObject obj = _targetOrID as AFObject;
			if (obj != null)
				_targetOrID = obj.ID;

			UpdateObjectContext(this.PISystem, newDatabaseOwner, null);
		}

		private static AFAnalysis FindAnalysisInCollection(ref AFPathToken pathToken, AFObject relativeFrom, bool handlePathInName)
		{
			// An owner without a database cannot hold analyses, so nothing is found.
			if (relativeFrom == null || relativeFrom.MyDatabase == null)
				return null;
			
			AFDatabase database = relativeFrom.MyDatabase;
			// check element analyses first
			if (relativeFrom is AFElement)
			{
				AFElement element = (AFElement)relativeFrom;
				AFAnalysis analysis = AFCollection<AFAnalysis>.FindItemInCollection(element.Analyses, ref pathToken, relativeFrom, handlePathInName);
				if (analysis == null)
				{
					// The ID lookup is system-wide. The result is kept only if it is in the same
					// database and targets this element.
					if (pathToken.ID != Guid.Empty)
					{
						analysis = AFAnalysis.FindAnalysis(element.PISystem, pathToken.ID, element.QueryDate);
						if (analysis != null)
						{
							// Make sure this analysis was created on this element
							if (analysis.Database != database || analysis.TargetID != element.ID)
								analysis = null;
						}
					}
					if (analysis == null)
						analysis = database.FindModifiedObject(typeof(AFAnalysis), element, pathToken.Name) as AFAnalysis;
				}
				return analysis;
			}

			if (pathToken.ID != Guid.Empty)
			{
				// The ID lookup is skipped when the token prefers its name and has one.
				if (!pathToken.NameIsPreferred || String.IsNullOrEmpty(pathToken.Name))
				{
					AFAnalysis analysis = AFAnalysis.FindAnalysis(relativeFrom.PISystem, pathToken.ID, AFVersion.GetQueryDate(relativeFrom));
					// Make sure the analysis was found and its element matches what we were looking for
					if (analysis != null && analysis.Database == database)
						return analysis;
				}
			}

			// now we have to do the full search by name
			if (!String.IsNullOrEmpty(pathToken.Name))
			{
				AFAnalysis analysis;
				using (AFAnalysisSearch search = new AFAnalysisSearch(database, String.Empty, new AFSearchFilterToken[] {
					new AFSearchFilterToken(AFSearchFilter.Name, pathToken.Name, AFSearchOperator.Equal),
					new AFSearchFilterToken(AFSearchFilter.Sandbox, Boolean.TrueString, AFSearchOperator.Equal),
					new AFSearchFilterToken(AFSearchFilter.SortField, AFSortField.Name.ToString(), AFSearchOperator.Equal),
					new AFSearchFilterToken(AFSearchFilter.SortOrder, AFSortOrder.Ascending.ToString(), AFSearchOperator.Equal) }))
				{
					// Ascending name order returns the first match deterministically when more
					// than one analysis has the name.
					analysis = search.FindObjects(0, false, 1).FirstOrDefault();
				}
				if (analysis == null)
					analysis = database.FindModifiedObject(typeof(AFAnalysis), pathToken.Name) as AFAnalysis;
				return analysis;
			}
			return null;
		}
		#endregion
	}
}
