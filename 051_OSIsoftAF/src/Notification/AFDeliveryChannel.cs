using System;
using System.ComponentModel;
using System.Diagnostics;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Asset;
using System.Threading;


namespace OSIsoft.AF.Notification
{
	/// <summary>
	/// Represents the delivery medium.
	/// </summary>
	/// <remarks>
	/// For example, emailing, paging, or using an HTTP POST are delivery channels.
	/// </remarks>
	/// <threadsafety static="true" instance="true" />
    [Serializable]
	public abstract class AFDeliveryChannel : AFObject, IAFNamedObject, IComparable<AFDeliveryChannel>, IAFTrace
	{
		#region Construction

		/// <summary>
		/// Holds either a Guid or an AFPlugIn. The PlugIn getter swaps a Guid for the resolved
		/// plug-in once it is found, and swaps a deleted plug-in back to its ID, so code must test
		/// the runtime type before it uses this field.
		/// </summary>
		private Object _plugInorID;           // Either the plug-in ID (Guid) or AFPlugIn object
		private AFNotificationContactTemplate _template; // AFNotificationContactTemplate to which this instance belongs
		private AFNotificationContact _notificationContact; // Notification Contact to which this delivery channel belongs
		private AFNotificationRuleSubscriber _notificationRuleSubscriber; // Notification Rule subscriber to which this delivery channel belongs
		/// <summary>
		/// Starts at 1, so a new instance counts as initializing until one of the Initialize
		/// overloads calls FinishInitializing. Until then, StartInitializing returns false and
		/// SaveConfigChanges writes nothing back.
		/// </summary>
		private int _isInitializing = 1; // Indicates if delivery channel is being initialized from the database

		/// <summary>
		/// Constructor for deserialization.
		/// </summary>
		protected AFDeliveryChannel()
			: base(Guid.Empty)
		{
			// Set the name
			StorageForName = AFName.GenerateUniqueName;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AFDeliveryChannel"/> class.
		/// </summary>
		/// <param name="name">The Name of the delivery channel stub.</param>
		/// <param name="description">The Description of the delivery channel stub.</param>
		protected AFDeliveryChannel(String name, String description)
			: base(Guid.Empty)
		{
			StorageForName = AFName.Create(name); 
		}
 		#endregion

		internal override AFIdentity StorageForIdentity
		{
			get { return AFIdentity.DeliveryChannel; }
		}
		internal sealed override AFName StorageForName { get; set;  }    // For AFDeliveryChannel only, no lazy loading
		internal override Boolean StorageForIsDeleted { get; set; }         // For AFDeliveryChannel only, no lazy loading
		internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }  // For AFDeliveryChannel only, no lazy loading

        /// <summary>
        /// Gets whether AFDeliveryChannel is still initializing.
        /// </summary>
        public bool IsInitializing
        {
            [DebuggerStepThrough]
            get { return _isInitializing != 0; }
        }

        /// <summary>
        /// Indicates that this AFDeliveryChannel is being initialized
        /// </summary>
        /// <returns>True if AFDeliveryChannel was not already being initialized</returns> 
        internal bool StartInitializing()
        {
            // This atomically flips 0 to 1, and only the caller that sees 0 wins. A concurrent or
            // reentrant SaveConfigChanges, such as one started by the ConfigString setter during
            // Initialize, then does nothing.
            return Interlocked.CompareExchange(ref _isInitializing, 1, 0) == 0;
        }

        /// <summary>
        /// Indicates that initialization of this AFDeliveryChannel is finished
        /// </summary>
        internal void FinishInitializing()
        {
            // Clears the flag without a condition. Every path that set it must reach this line, or
            // later config saves are skipped for good.
            Interlocked.Exchange(ref _isInitializing, 0);
        }

		/// <summary>
		/// Sets the description of the object
		/// </summary>
		/// <param name="description">The description to be set.</param>
		[Browsable(false)]
		[Obsolete("This method is no longer used.")]
		protected void SetDescription(String description)
		{ }

		/// <summary>
		/// Custom initialization code for deserialization.
		/// </summary>
		/// <param name="template">AFNotificationContactTemplate.</param>
		/// <param name="plugIn">AFPlugIn which represents the delivery method.</param>
		/// <param name="id">Unique ID of this delivery channel template.</param>
		/// <param name="configString">The configuration string to use to setup the delivery channel.</param>
		internal void Initialize(AFNotificationContactTemplate template, AFPlugIn plugIn, Guid id, String configString)
		{
			ID = id;
			if (template != null)
			{
				PISystem = template.PISystem;
				_template = template;
			}

			if (plugIn != null)
			{
				PISystem ??= plugIn.PISystem;
				_plugInorID = plugIn;
				// A name of "*" is a placeholder, compared case-insensitively, that takes the
				// plug-in's name. Any other name is kept.
				if (AFSupport.StringCompare(Name, "*", true))
					SetName(plugIn.Name);
			}

			// This overload rethrows only missing-method and missing-member errors. Every other
			// failure while applying the config string is swallowed with no trace, so the channel
			// is still marked initialized.
			try
			{
                // An empty or null configString falls back to the inherited value. Because the
                // flag is still set, a setter that calls SaveConfigChanges does not write it back.
                if (String.IsNullOrEmpty(configString))
                    ConfigString = ConfigStringStored;
                else
					ConfigString = configString; // AFDeliveryChannel setting PluginConfigString
            }
			catch (MissingMethodException) { throw; }
			catch (MissingMemberException) { throw; }
			catch (Exception)
			{
            }
			
			// Runs even when applying the config string failed, so the channel always leaves
			// initializing state.
			FinishInitializing();
		}

		/// <summary>
		/// Custom initialization code for deserialization.
		/// </summary>
		/// <param name="contact">AFNotificationContact.</param>
		/// <param name="plugIn">AFPlugIn which represents the delivery method.</param>
		/// <param name="id">Unique ID of this delivery channel template.</param>
		/// <param name="configString">The configuration string to use to setup the delivery channel.</param>
		internal void Initialize(AFNotificationContact contact, AFPlugIn plugIn, Guid id, String configString)
		{
			ID = id;
			if (contact != null)
			{
				// A contact with no database binds the channel to the contact's system only.
				// Otherwise the database is set, and the later PISystem ??= leaves it alone when
				// it is already set.
				if (contact.MyDatabase == null)
					PISystem = contact.PISystem;	// An orphaned contact

				else
					MyDatabase = contact.MyDatabase;
				_notificationContact = contact;
				_template = contact.Template;
			}

			if (plugIn != null)
			{
				PISystem ??= plugIn.PISystem;
				// The contact and subscriber overloads store only the plug-in ID. The template
				// overload stores the plug-in object. The PlugIn getter later resolves the ID
				// through PISystem.DeliveryChannelPlugIns.
				_plugInorID = plugIn.ID;
				if (AFSupport.StringCompare(Name, "*", true))
					SetName(plugIn.Name);
			}
			
			try
			{
                if (String.IsNullOrEmpty(configString))
                    ConfigString = ConfigStringStored;
                else
                    ConfigString = configString;
            }
			catch (Exception ex)
			{
				if (AFETWTrace.IsErrorEnabled)
					AFETWTrace.WriteError(ex);
			}

			FinishInitializing();
		}

		/// <summary>
		/// Custom initialization code for deserialization.
		/// </summary>
		/// <param name="subscriber">AFNotificationRuleSubscriber.</param>
		/// <param name="plugIn">AFPlugIn which represents the delivery method.</param>
		/// <param name="id">Unique ID of this delivery channel template.</param>
		/// <param name="configString">The configuration string to use to setup the delivery channel.</param>
		internal void Initialize(AFNotificationRuleSubscriber subscriber, AFPlugIn plugIn, Guid id, String configString)
		{
			ID = id;
			if (subscriber != null)
			{
				if (subscriber.Database == null)
					PISystem = subscriber.PISystem;	// An orphaned subscriber
				else
					MyDatabase = subscriber.Database;

				_notificationRuleSubscriber = subscriber;
				_template = subscriber.ContactTemplate;
			}

			if (plugIn != null)
			{
				PISystem ??= plugIn.PISystem;
				_plugInorID = plugIn.ID;
				if (AFSupport.StringCompare(Name, "*", true))
					SetName(plugIn.Name);
			}

			try
			{
                if (String.IsNullOrEmpty(configString))
                    ConfigString = ConfigStringStored;
                else
                    ConfigString = configString;
            }
			catch (Exception ex)
			{
				if (AFETWTrace.IsErrorEnabled)
					AFETWTrace.WriteError(ex);
			}


			FinishInitializing();
		}
 		#region IComparable
		int IComparable<AFDeliveryChannel>.CompareTo(AFDeliveryChannel other)
		{
			// A null compares as smaller, so nulls sort first. Names compare in the current
			// culture, ignoring case.
			if (other == null) return 1;
			return String.Compare(this.Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
		}

		#endregion

        #region IAFTrace

        /// <summary>
        /// Write a trace event for objects derived from RegistryObject
        /// </summary>
        /// <param name="level">AF tracing level</param>
        /// <param name="message">Message to write to trace</param>
        public void TraceEvent(AFTraceSwitchLevel level, String message)
        {
            // Trace output goes to the first live owner: the contact first, then its notification,
            // then the global AF trace. A deleted owner is skipped.
            if ((NotificationContact != null) && (NotificationContact.IsDeleted == false))
                NotificationContact.TraceEvent(level, message);
            else if ((Notification != null) && (Notification.IsDeleted == false))
                Notification.TraceEvent(level, message);
            else
                AFTrace.TraceEvent(level, message);
        }

        /// <summary>
        /// Write a trace event for objects derived from RegistryObject
        /// </summary>
        /// <param name="level">AF tracing level</param>
        /// <param name="format">Formatting string</param>
        /// <param name="args">Optional message parameters</param>
        public void TraceEvent(AFTraceSwitchLevel level, String format, params Object[] args)
        {
            if ((NotificationContact != null) && (NotificationContact.IsDeleted == false))
                NotificationContact.TraceEvent(level, format, args);
            else if ((Notification != null) && (Notification.IsDeleted == false))
                Notification.TraceEvent(level, format, args);
            else
                AFTrace.TraceEvent(level, format, args);
        }

        /// <summary>
        /// Write a trace event for objects derived from RegistryObject
        /// </summary>
        /// <param name="level">AF tracing level</param>
        /// <param name="message">Message to write to trace</param>
        /// <param name="durationInMilliseconds">Duration of the trace event being written</param>
        public void TraceEvent(AFTraceSwitchLevel level, String message, int durationInMilliseconds)
        {
            if ((NotificationContact != null) && (NotificationContact.IsDeleted == false))
                NotificationContact.TraceEvent(level, message, durationInMilliseconds);
            else if ((Notification != null) && (Notification.IsDeleted == false))
                Notification.TraceEvent(level, message, durationInMilliseconds);
            else
                AFTrace.TraceEvent(level, message, durationInMilliseconds);
        }

        /// <summary>
        /// Write error message to the Asset Framework Trace.
        /// </summary>
        /// <param name="format">Formatting string</param>
        /// <param name="args">Optional message parameters</param>
        public void TraceError(String format, params Object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Error, format, args);
        }

        /// <summary>
        /// Write warning message to the Asset Framework Trace.
        /// </summary>
        /// <param name="format">Formatting string</param>
        /// <param name="args">Optional message parameters</param>
        public void TraceWarning(String format, params Object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Warning, format, args);
        }

        /// <summary>
        /// Write informational message to the Asset Framework Trace.
        /// </summary>
        /// <param name="format">Formatting string</param>
        /// <param name="args">Optional message parameters</param>
        public void TraceInformation(String format, params Object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Information, format, args);
        }

        /// <summary>
        /// Write summary message to the Asset Framework Trace.
        /// </summary>
        /// <param name="format">Formatting string</param>
        /// <param name="args">Optional message parameters</param>
        public void TraceSummary(String format, params Object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Summary, format, args);
        }

        /// <summary>
        /// Write detail message to the Asset Framework Trace.
        /// </summary>
        /// <param name="format">Formatting string</param>
        /// <param name="args">Optional message parameters</param>
        public void TraceDetail(String format, params Object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Detail, format, args);
        }

        /// <summary>
        /// Write data message to the Asset Framework Trace.
        /// </summary>
        /// <param name="format">Formatting string</param>
        /// <param name="args">Optional message parameters</param>
        public void TraceData(String format, params Object[] args)
        {
            TraceEvent(AFTraceSwitchLevel.Data, format, args);
        }

        /// <summary>
        /// Determine whether the <see cref="AFTraceSwitchLevel"/> of a tracepoint is active.
        /// </summary>
        /// <param name="level">AF tracing level</param>
        /// <returns>True if the AF tracing level is active; otherwise false.</returns>
        public Boolean IsTraced(AFTraceSwitchLevel level)
        {
            // Checks the level against the notification, which may be null. Routing in TraceEvent
            // also looks at the contact, so the two can differ.
            return AFTrace.IsTraced(level, Notification);
        }
        #endregion

		/// <summary>
		/// Gets the name of AFDeliveryChannel.
		/// </summary>
		/// <value>The AFDeliveryChannel name.</value>
		public virtual String Name
		{
			[DebuggerStepThrough]
			get { return MyName; }
		}

		/// <summary>
		/// Gets the object description.
		/// </summary>
		/// <value>The object description.</value>
		public virtual String Description
		{
			[DebuggerStepThrough]
			get
			{
				// Get description from plug-in
				AFPlugIn plugIn = PlugIn;
				if (plugIn != null)
					return plugIn.Description;
				else
					return String.Empty;
			}
		}

		/// <summary>
		/// Gets the parent <see cref="AFDatabase"/> for the contact containing this delivery channel
		/// </summary>
		public AFDatabase Database
		{
			[DebuggerStepThrough]
			get
			{
				if (NotificationContact != null)
					return NotificationContact.Database;
				else
					return null;
			}
		}

		/// <summary>
		/// Gets the PlugIn
		/// Will handle deferred conversion between guid and PlugIn object.
		/// </summary>
		/// <value>The plug in.</value>
		public AFPlugIn PlugIn
		{
			get
			{
				if (_plugInorID == null) return null;
				AFPlugIn PlugIn = _plugInorID as AFPlugIn;

				// Handle deleted plug-ins
				if (PlugIn != null && PlugIn.IsDeleted)
				{
					_plugInorID = PlugIn.ID;
					PlugIn = null;
				}

				// Return the plugin
				if (PlugIn != null)
					return PlugIn;

				if (_plugInorID is Guid)
				{
					Guid id = PlugInID;

					// A lookup happens only with a non-empty ID and a known system. When the
					// lookup returns null, the Guid stays and the lookup is tried again on the
					// next get.
					if (id != Guid.Empty && PISystem != null)
					{
						PlugIn = PISystem.DeliveryChannelPlugIns[id];
						if (PlugIn != null)
							_plugInorID = PlugIn;

						return PlugIn;
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the parent <see cref="AFNotification"/> object for the contact associated with the delivery channel,
		/// or null if it is not contained in notification.
		/// </summary>
		public AFNotification Notification
		{
			[DebuggerStepThrough]
			get
			{
				if (NotificationContact != null)
					return NotificationContact.Notification;
				else
					return null;
			}
		}

		/// <summary>
		/// Gets the parent <see cref="AFNotificationTemplate"/> object for the contact associated with the delivery channel,
		/// or null if it is not contained in notification.
		/// </summary>
		public AFNotificationTemplate NotificationTemplate
		{
			[DebuggerStepThrough]
			get
			{
				if (NotificationContact != null)
					return NotificationContact.NotificationTemplate;
				else
					return null;
			}
		}

		/// <summary>
		/// Gets the parent <see cref="AFNotificationContactTemplate"/> for the AFDeliveryChannel.
		/// </summary>
		public AFNotificationContactTemplate Template
		{
			[DebuggerStepThrough]
			get { return _template; }
			set
			{
				_template = value; 
				// A channel that already belongs to a database keeps its binding. Only a channel
				// without a database takes the template's system.
				if (_template != null && MyDatabase == null)
					PISystem = _template.PISystem;
			}
		}

		/// <summary>
		/// Gets the parent <see cref="AFNotificationContact"/> for the AFDeliveryChannel.
		/// </summary>
		public AFNotificationContact NotificationContact
		{
			[DebuggerStepThrough]
			get { return _notificationContact; }
			set 
				{ 
				_notificationContact = value;  
				// Setting null changes only the field. The earlier database or system binding
				// stays.
				if (_notificationContact != null && _notificationContact.Database != null)
					MyDatabase = _notificationContact.Database;
				else if (_notificationContact != null)
					PISystem = _notificationContact.PISystem;
			}
		}

		/// <summary>
		/// Gets the parent <see cref="AFNotificationRule"/> for the AFDeliveryChannel.
		/// </summary>
		public AFNotificationRule NotificationRule
		{
			get
			{
				if (NotificationRuleSubscriber != null)
					return NotificationRuleSubscriber.NotificationRule;
				else
					return null;
			}
		}

		/// <summary>
		/// Gets the parent <see cref="AFNotificationRuleTemplate"/> for the AFDeliveryChannel if
		/// configured by a template
		/// </summary>
		public AFNotificationRuleTemplate NotificationRuleTemplate
		{
			get
			{
				if (NotificationRuleSubscriber != null)
					return NotificationRuleSubscriber.NotificationRuleTemplate;
				else
					return null;
			}
		}
		/// <summary>
		/// Gets the parent <see cref="AFNotificationRuleSubscriber"/> for the AFDeliveryChannel if
		/// configured by a Notification Rule Template
		/// </summary>
		public AFNotificationRuleSubscriber NotificationRuleSubscriber
		{
			get { return _notificationRuleSubscriber; }
		}

		/// <summary>
		/// Gets or sets the config string.
		/// </summary>
		/// <value>The config string.</value>
		public virtual String ConfigString
		{
			[DebuggerStepThrough]
			get { return null; }
			[DebuggerStepThrough]
			set { }
		}

        /// <summary>
        /// Gets the type of AFDeliveryChannelEditor.
        /// </summary>
		/// <value>The type of the AFDeliveryChannelEditor.</value>
        public virtual Type EditorType
        {
            [DebuggerStepThrough]
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the type of AFDeliveryChannelEditor for the notification content.
        /// </summary>
		/// <value>The type of the AFDeliveryChannelEditor.</value>
        public virtual Type ContentEditorType
        {
            [DebuggerStepThrough]
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object" />.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents the current <see cref="System.Object" />.</returns>
        [DebuggerStepThrough]
		public override String ToString()
		{
			// Can be null. The base ConfigString always returns null.
			return this.ConfigString;
		}

		/// <summary>
		/// Sends the specified notification.
		/// </summary>
		/// <param name="results">The notification results</param>
		public virtual void Send(AFNotificationContentResults results)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Sends a test notification
		/// </summary>
		public virtual void Test()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Indicates whether this instance is correctly configured.
		/// </summary>
		/// <value><c>true</c> if this instance is configured; otherwise, <c>false</c>.</value>
		public virtual Boolean IsConfigured
		{
			[DebuggerStepThrough]
			get { return true; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance can be acknowledged.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance can be acknowledged; otherwise, <c>false</c>.
		/// </value>
		public virtual Boolean CanBeAcknowledged
		{
			[DebuggerStepThrough]
			get { return false; }
		}

		/// <summary>Indicates whether this delivery channel is available now for sending.  </summary>
		public virtual Boolean AvailableForSend
		{
			[DebuggerStepThrough]
			get
			{
				// Assume a new plug-in instance is available
				return true;
			}
		}

		/// <summary>Gets the entire ConfigString string for the delivery channel if it is defined by templates or customized.
		/// Setting sets the ConfigString to the value if it is a template or customized delivery channel, otherwise sets property InlinedConfigString. </summary>
		public String ConfigStringStored
		{
			// The lookup order is: the channel's own override, then the subscriber defined on the
			// template, then the contact template. An inherited source counts only when it is not
			// deleted and uses this same plug-in. Otherwise the override is returned, with null
			// turned into a non-null string.
			get
			{
				// The subscriber knows the configstring if defined in the template or delivery channel
				// It could also be defined on the channel if the user chooses to override an inherited config string
				if (NotificationRuleSubscriber != null)
				{
					if(NotificationRuleSubscriber.PlugInConfigString == null)
					{
						if (NotificationRuleSubscriber.IsDefinedByTemplate &&  
							!NotificationRuleSubscriber.SubscriberDefinedOnTemplate.IsDeleted &&
							Object.Equals(NotificationRuleSubscriber.SubscriberDefinedOnTemplate.DeliveryChannelPlugIn, this.PlugIn))
							return NotificationRuleSubscriber.SubscriberDefinedOnTemplate.ConfigString;

						AFNotificationContactTemplate template = NotificationRuleSubscriber.ContactTemplate;
						if (template != null && !template.IsDeleted && Object.Equals(template.DeliveryChannelPlugIn, this.PlugIn))
							return template.ConfigString;
					}

					return NonNullString(NotificationRuleSubscriber.PlugInConfigString);
				}

				if (NotificationContact != null)
				{
					if (NotificationContact.PlugInConfigString == null)
					{
						// For a contact, the contact definition is checked before the contact
						// template.
						AFNotificationContact contact = NotificationContact.GetContactDefinition(false);
						if (contact != null && !contact.IsDeleted && Object.Equals(contact.DeliveryChannelPlugIn, this.PlugIn))
							return contact.ConfigString;
						
						AFNotificationContactTemplate template = NotificationContact.Template;
						if (template != null && !template.IsDeleted && Object.Equals(template.DeliveryChannelPlugIn, this.PlugIn))
							return template.ConfigString;
					}

					// Return the PlugInConfigString
					return NonNullString(NotificationContact.PlugInConfigString);
				}
				else 	// On a contact template
				{
					// A channel on a contact template has no inherited level. It returns the
					// template's own value, which may be null.
					if (Template != null)
						return Template.PlugInConfigString;
				}

				return null;
			}
		}


		/// <summary>
		/// Determines if a change has been made to this delivery channel and saves correctly to
		/// either the notification, contact template or notification contact template
		/// </summary>
		protected void SaveConfigChanges()
		{
			// Ordinal comparison. When the value is unchanged, nothing is checked out, validated
			// or raised.
			if (!String.Equals(this.ConfigString, this.ConfigStringStored, StringComparison.Ordinal))
			{
				// When initialization is already in progress, the whole save is skipped silently.
				// This keeps load-time assignments from writing back.
				if (StartInitializing())
				{
					bool raiseEvents = InitEventItems();
					try
					{
						// Validation comes before any checkout. A validation exception leaves the
						// owners unchanged, and the finally block still clears the flag.
						this.ValidateConfigString(this.ConfigString);
						if (NotificationRuleSubscriber != null)
						{
							AFNotificationRuleSubscriber subscriberTemplate = NotificationRuleSubscriber.SubscriberDefinedOnTemplate;
							AFNotificationContactTemplate contactTemplate = NotificationRuleSubscriber.ContactTemplate;
							// When the new value equals an inherited one, the override is cleared
							// to null rather than stored. For example, if the template value is
							// "A" and the channel is set to "A", the override becomes null and
							// later template edits flow through.
							if (subscriberTemplate != null && !subscriberTemplate.IsDeleted &&
								String.Equals(this.ConfigString, subscriberTemplate.ConfigString, StringComparison.Ordinal))
							{
								if (NotificationRuleSubscriber.PlugInConfigString != null)
								{
									// Checks out the owning object before it is modified. This
									// happens only when its value actually changes.
									AutoCheckOut(NotificationRuleSubscriber, false, true, true, true);
									NotificationRuleSubscriber.PlugInConfigString = null;
								}
							}
							else if (contactTemplate != null && !contactTemplate.IsDeleted &&
									String.Equals(this.ConfigString, contactTemplate.ConfigString, StringComparison.Ordinal))
							{
								if (NotificationRuleSubscriber.PlugInConfigString != null)
								{
									AutoCheckOut(NotificationRuleSubscriber, false, true, true, true);
									NotificationRuleSubscriber.PlugInConfigString = null;
								}
							}
							else if(!String.Equals(NotificationRuleSubscriber.PlugInConfigString, this.ConfigString, StringComparison.Ordinal))
							{
								AutoCheckOut(NotificationRuleSubscriber, false, true, true, true);
								NotificationRuleSubscriber.PlugInConfigString = this.ConfigString;
							}
						}
						else if (NotificationContact != null)
						{
							AFNotificationContact contactTemplate = NotificationContact.GetContactDefinition(false);
							AFNotificationContactTemplate template = NotificationContact.Template;
							if (contactTemplate != null && !contactTemplate.IsDeleted &&
								String.Equals(this.ConfigString, contactTemplate.ConfigString, StringComparison.Ordinal))
							{
								if (NotificationContact.PlugInConfigString != null)
								{
									AutoCheckOut(NotificationContact, false, true, true, true);
									NotificationContact.PlugInConfigString = null;
								}
							}
							else if (template != null && !template.IsDeleted &&
									String.Equals(this.ConfigString, template.ConfigString, StringComparison.Ordinal))
							{
								if (NotificationContact.PlugInConfigString != null)
								{
									AutoCheckOut(NotificationContact, false, true, true, true);
									NotificationContact.PlugInConfigString = null;
								}
							}
							else if(!String.Equals(NotificationContact.PlugInConfigString, this.ConfigString, StringComparison.Ordinal))
							{
								AutoCheckOut(NotificationContact, false, true, true, true);
								NotificationContact.PlugInConfigString = this.ConfigString;
							}
						}
						else if (Template != null)
						{
							if(!String.Equals(Template.PlugInConfigString, this.ConfigString, StringComparison.Ordinal))
							{
								AutoCheckOut(Template, false, true, true, true);
                                Template.PlugInConfigString = this.ConfigString;
							}
						}
					}
					finally
					{
						// The flag is cleared before events are raised, so handlers that set
						// ConfigString can save again.
						FinishInitializing();
						RaiseEventItems(raiseEvents);
					}
				}
			}
		}

		/// <summary>
		/// Loads this Delivery Channel from the appropriate object
		/// </summary>
		protected void Load()
		{
			// Loads the first owner in this order: notification, then notification template, then
			// contact template.
			if (Notification != null && Notification.AFTransactable != null)
				Notification.AFTransactable.Load();
			else if (NotificationTemplate != null && NotificationTemplate.AFTransactable != null)
				NotificationTemplate.AFTransactable.Load();
			else if (Template != null && Template.AFTransactable != null)
                Template.AFTransactable.Load();
		}

        /// <summary>
        /// Validate a proposed name is legal and unique in this object's parent collection.
        /// </summary>
        /// <param name="newName">The proposed new name to validate</param>
        protected override void ValidateNameInParentCollection(String newName)
        {
        }

        
        /// <summary>
        /// Handles name change
        /// </summary>
        /// <param name="oldName">The old name.</param>
        /// <param name="newName">The new name.</param>
        /// <param name="force">Force the handler to run regardless of lazy loading condition.</param>
        /// <param name="inLoad">Called during loading of data</param>
        protected override void ChangeItemName(String oldName, String newName, Boolean force, Boolean inLoad)
        {
        }
 


		#region Private DeliveryChannel properties

		
		/// <summary>
		/// Gets or sets the delivery channel plug-in ID.
		/// </summary>
		private Guid PlugInID
		{
			get 
			{ 
				Object id = _plugInorID;
				// Reads the ID from whichever form is stored. An empty result means no plug-in.
				if (id is Guid)
					return (Guid)id;

				// Get GUID from plugin
				AFPlugIn plugIn = id as AFPlugIn;
				if (plugIn != null)
					return plugIn.ID;

				return Guid.Empty;
			}
			set 
			{ 
				// ID is all zeros, clear it
				if (value == Guid.Empty)
				{
					_plugInorID = null;
					return;
				}

				// Keeps a resolved plug-in object when its ID matches. Otherwise it stores the
				// bare Guid, which the PlugIn getter resolves later.
				if (PlugInID != value)
                {
					// Don't call PlugIn to save some overhead at deserialization
                    _plugInorID = value;
                }
			}
		}

		#endregion Private DeliveryChannel properties

		#region Attributes

        /// <summary>
        /// Class-level attribute to allow delivery channel plug-ins to specify
        /// the name of the notification contact property they consume. Note that
        /// FriendlyName should be set to the name of the contact property so
        /// that the user interface can find it.
        /// </summary>
        [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
        public sealed class ContactPropertyAttribute : Attribute
        {
            /// <summary>
            ///     Constructor.
            /// </summary>
            /// <param name="value">
            ///     The value of the attribute.
            /// </param>
            public ContactPropertyAttribute(String value)
            {
                this.Value = value;
            }

            /// <summary>
            ///     Value of the attribute.
            /// </summary>
            public String Value { get; private set; }
        }
        #endregion attributes
    }
}
