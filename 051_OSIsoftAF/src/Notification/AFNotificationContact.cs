using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;
using OSIsoft.AF.Service;

namespace OSIsoft.AF.Notification
{
	/// <summary>
	/// Represents a contact used in Notifications
	/// </summary>
	[Serializable()]
	public sealed class AFNotificationContact : AFObject, IAFNamedObject, IAFObjectDescription, IAFNotificationContact, IComparable<AFNotificationContact>, IAFTrace
	{

		string _description;
		Guid _templateID;
		Guid _contactDefinitionID;
		Guid _contactID;
		AFNotificationContactType _contactType;
		bool _available;
		TimeSpan? _retryInterval;
		TimeSpan? _escalationTimeout;
		int? _maximumRetries;
		bool? _notifyWhenInstanceEnded;
		int? _minAcknowledgements;
		Guid _deliveryChannelID;
		string _configString;

		AFNotificationContactTemplate _template;
		AFNotificationContact _contactDefinition;
		AFPlugIn _deliveryChannelPlugIn;
		AFDeliveryChannel _deliveryChannel;
		AFContact _contact;
		AFNotificationContacts _notificationContacts;

		// transient fields
		bool _isLoadingDeliveryChannel;
		int _isSettingDeliveryChannelConfigString;

		const string XML_DESCRIPTION_COL = "Description";
		const string XML_CONTACT_COL = "Contact";
		internal const string XML_CONTACTTYPE_COL = "ContactType";
		const string XML_AVAILABLE_COL = "Available";
		const string XML_RETRYINTERVAL_COL = "RetryInterval";
		const string XML_ESCALATIONTIMEOUT_COL = "EscalationTimeout";
		const string XML_MAXIMUMRETRIES_COL = "MaximumRetries";
		const string XML_MINACKNOWLEDGEMENTS_COL = "MinAcknowledgements";
		const string XML_NOTIFYWHENINSTANCEENDED_COL = "NotifyWhenInstanceEnded";
		const string XML_DELIVERYCHANNEL_COL = "DeliveryChannel";
		const string XML_CONFIGSTRING_COL = "ConfigString";

		int _loadInProgress;

		internal override AFIdentity StorageForIdentity => AFIdentity.NotificationContact;

		internal sealed override AFName StorageForName { get; set; }
		internal override bool StorageForIsDeleted { get; set; }
		internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

		internal AFNotificationContact(AFCollection parentCollection, Guid id, string name, bool skipNameValidation)
			: base(parentCollection, id)
		{
			StorageForName = AFName.Create(this, name, skipNameValidation);

			CreateSubCollections();
		}

		internal AFNotificationContact(AFNotificationContacts parentCollection, AFNotificationContactTemplate template, Guid id, bool inLoad)
			: this(parentCollection, id, template.Name, true)
		{
			_template = template;
			_templateID = template.ID;

			// A null contact is accepted here. It is resolved lazily through GetContact.
			Initialize(template.Contact); // if there is no contact associated with the template we'll let it go, it will be lazy bound
		}

		internal AFNotificationContact(AFNotificationContacts parentCollection, Guid id, AFNotificationContact contactDefinition, bool inLoad)
			: this(parentCollection, id, contactDefinition.Name, true)
		{
			_contactDefinition = contactDefinition;
			_contactDefinitionID = contactDefinition.ID;

			Initialize(contactDefinition.GetContact(inLoad)); // if there is no contact associated with the contact definition we'll let it go, it will be lazy bound
		}

		/// <summary>
		/// A group node created for a sub-collection is named after the Group enum value. It is
		/// available by default and inherits the notification's minimum acknowledgements.
		/// </summary>
		internal AFNotificationContact(Guid id, AFNotificationContacts childCollection)
			: this(childCollection, id, AFEnumConverter.ConvertToString(AFNotificationContactType.Group), true)
		{
			_contactType = AFNotificationContactType.Group;
			_available = true;

			// _notificationContacts was already created by the chained constructor, and this line
			// replaces it with the supplied collection.
			if (childCollection != null && childCollection.Notification != null)
				_minAcknowledgements = childCollection.Notification.MinimumAcknowledgements;

			_notificationContacts = childCollection;
		}

		internal void Initialize(AFContact contact)
		{
			_contact = contact;
			if (contact != null)
				_contactID = contact.ID;
		}

		void CreateSubCollections()
		{
			if (_notificationContacts == null)
			{
				_notificationContacts = new AFNotificationContacts(AFCollectionType.SubCollection, this);
			}
		}

		bool StartLoadingDeliveryChannel()
		{
			if (_isLoadingDeliveryChannel)
				return false;

			_isLoadingDeliveryChannel = true;
			return true;
		}

		void FinishLoadingDeliveryChannel()
		{
			_isLoadingDeliveryChannel = false;
		}

		bool StartSettingDeliveryChannelConfigString()
		{
			return (System.Threading.Interlocked.CompareExchange(ref _isSettingDeliveryChannelConfigString, 1, 0) == 0);
		}

		void FinishSettingDeliveryChannelConfigString()
		{
			System.Threading.Interlocked.Exchange(ref _isSettingDeliveryChannelConfigString, 0);
		}

		#region IComparable<AFNotificationContact> Implementation
		/// <summary>
		/// Ordering is by display name, using the current culture and ignoring case. A null other
		/// sorts first.
		/// </summary>
		int IComparable<AFNotificationContact>.CompareTo(AFNotificationContact other)
		{
			if (other == null) return 1;

			return string.Compare(this.Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
		}
		#endregion
		#region Tracing Helper Methods

		/// <summary>
		/// Determines if the event message should be traced based on the notification template instance being processed then processes the event message accordingly.
		/// </summary>
		/// <param name="level">The level.</param>
		/// <param name="message">The message.</param>
		public void TraceEvent(AFTraceSwitchLevel level, string message)
		{
			if (Notification != null && !Notification.IsDeleted)
				Notification.TraceEvent(level, message);
			else AFTrace.TraceEvent(level, message);
		}

		/// <summary>
		/// Determines if the event message should be traced based on the notification template instance being processed then processes the event message accordingly.
		/// </summary>
		/// <param name="level">The level.</param>
		/// <param name="format">The format.</param>
		/// <param name="args">The format arguments.</param>
		public void TraceEvent(AFTraceSwitchLevel level, string format, params object[] args)
		{
			if (Notification != null && !Notification.IsDeleted)
				Notification.TraceEvent(level, format, args);
			else AFTrace.TraceEvent(level, format, args);
		}

		/// <summary>
		/// Determines if the event message should be traced based on the notification template instance being processed then processes the event message accordingly.
		/// </summary>
		/// <param name="level">The level.</param>
		/// <param name="message">The message.</param>
		/// <param name="durationInMilliseconds">The duration in milliseconds.</param>
		public void TraceEvent(AFTraceSwitchLevel level, string message, int durationInMilliseconds)
		{
			if (Notification != null && !Notification.IsDeleted)
				Notification.TraceEvent(level, message, durationInMilliseconds);
			else AFTrace.TraceEvent(level, message, durationInMilliseconds);
		}

		/// <summary>
		/// Convenient overload to trace messages with a trace level = Error
		/// </summary>
		/// <param name="format"></param>
		/// <param name="args"></param>
		public void TraceError(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Error, format, args);
		}

		/// <summary>
		/// Convenient overload to trace messages with a trace level = Warning
		/// </summary>
		/// <param name="format"></param>
		/// <param name="args"></param>
		public void TraceWarning(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Warning, format, args);
		}

		/// <summary>
		/// Convenient overload to trace messages with a trace level = Information
		/// </summary>
		/// <param name="format"></param>
		/// <param name="args"></param>
		public void TraceInformation(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Information, format, args);
		}

		/// <summary>
		/// Convenient overload to trace messages with a trace level = Summary
		/// </summary>
		/// <param name="format"></param>
		/// <param name="args"></param>
		public void TraceSummary(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Summary, format, args);
		}

		/// <summary>
		/// Convenient overload to trace messages with a trace level = Detail
		/// </summary>
		/// <param name="format"></param>
		/// <param name="args"></param>
		public void TraceDetail(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Detail, format, args);
		}

		/// <summary>
		/// Convenient overload to trace messages with a trace level = Data
		/// </summary>
		/// <param name="format"></param>
		/// <param name="args"></param>
		public void TraceData(string format, params object[] args)
		{
			TraceEvent(AFTraceSwitchLevel.Data, format, args);
		}

		/// <summary>
		/// Determine if tracing is enabled
		/// </summary>
		/// <param name="level">Trace Level</param>
		/// <returns>Tracing enabled or not</returns>
		public bool IsTraced(AFTraceSwitchLevel level)
		{
			return AFTrace.IsTraced(level, Notification);
		}

		#endregion Tracing Helper Methods

		#region IAFNotificationContact Members

		IAFNamedCollection<IAFNotificationContact> IAFNotificationContact.NotificationContacts => this.NotificationContacts;

		#endregion

		#region Static Find Methods

		/// <summary>
		/// Find a <see cref="AFNotificationContact"/> given a specified Notification <see cref="AFNotificationTemplate"/> and the Notification Contact ID.
		/// </summary>
		/// <param name="template"><see cref="AFNotificationTemplate"/> where the <see cref="AFNotificationContact"/> is to be found or returned.</param>
		/// <param name="id"><see cref="AFNotificationContact"/> to find, based on ID.</param>
		/// <returns><see cref="AFNotificationContact"/> found.</returns>
		public static AFNotificationContact FindNotificationContact(AFNotificationTemplate template, Guid id)
		{
			return FindNotificationContact(template, id, Guid.Empty);
		}

		/// <summary>
		/// Find a <see cref="AFNotificationContact"/> given a specified Notification <see cref="AFNotificationTemplate"/> parent Guid identifier and
		/// the Notification Contact ID.
		/// </summary>
		/// <param name="template"><see cref="AFNotificationTemplate"/> where the <see cref="AFNotificationContact"/> is to be found or returned.</param>
		/// <param name="id"><see cref="AFNotificationContact"/> to find, based on ID.</param>
		/// <param name="parentID">Parent (<see cref="AFNotificationContact"/>) Guid. Only used if there are sub contacts within Notification Contacts.</param>
		/// <returns><see cref="AFNotificationContact"/> found.</returns>
		public static AFNotificationContact FindNotificationContact(AFNotificationTemplate template, Guid id, Guid parentID)
		{
			CheckNullOrDeleted("template", template);

			return FindNotificationContact(template, id, parentID, false);
		}

		/// <summary>
		/// Find a <see cref="AFNotificationContact"/> given a specified Notification and
		/// the Notification Contact ID.
		/// </summary>
		/// <param name="notification"><see cref="AFNotification"/> where the <see cref="AFNotificationContact"/> is to be found or returned.</param>
		/// <param name="id"><see cref="AFNotificationContact"/> to find, based on ID.</param>
		/// <returns><see cref="AFNotificationContact"/> found.</returns>
		public static AFNotificationContact FindNotificationContact(AFNotification notification, Guid id)
		{
			return FindNotificationContact(notification, id, Guid.Empty);
		}

		/// <summary>
		/// Find a <see cref="AFNotificationContact"/> given a specified Notification, parent Guid identifier and
		/// the Notification Contact ID.
		/// </summary>
		/// <param name="notification"><see cref="AFNotification"/> where the <see cref="AFNotificationContact"/> is to be found or returned.</param>
		/// <param name="id"><see cref="AFNotificationContact"/> to find, based on ID.</param>
		/// <param name="parentID">Parent (<see cref="AFNotificationContact"/>) Guid. Only used if there are sub contacts within Notification Contacts.</param>
		/// <returns><see cref="AFNotificationContact"/> found.</returns>
		public static AFNotificationContact FindNotificationContact(AFNotification notification, Guid id, Guid parentID)
		{
			CheckNullOrDeleted("notification", notification);

			// The notification null check follows CheckNullOrDeleted, which handles the public
			// argument check. An empty ID always returns null.
			if (id == Guid.Empty || notification == null)
				return null;

			// A parent ID restricts the lookup to that parent's direct children, with no deeper
			// search.
			if (parentID != Guid.Empty)
			{
				AFNotificationContact parent = FindNotificationContact(notification.NotificationContacts, parentID, false);
				return (parent == null) ? null : parent.NotificationContacts[id];
			}
			return FindNotificationContact(notification.NotificationContacts, id, false);
		}

		static AFNotificationContact FindNotificationContact(AFNotificationTemplate template, Guid id, Guid parentID, bool inLoad)
		{
			if (id == Guid.Empty || template == null)
				return null;

			if (parentID != Guid.Empty)
			{
				AFNotificationContact parent = FindNotificationContact(template.GetNotificationContacts(inLoad), parentID, inLoad);
				return (parent == null) ? null : parent.NotificationContacts[id];
			}
			return FindNotificationContact(template.GetNotificationContacts(inLoad), id, inLoad);
		}

		/// <summary>
		/// Searches this level first, then recurses depth-first through sub-contacts, skipping
		/// deleted parents. A deleted match found below the top level returns null instead of
		/// continuing the search.
		/// </summary>
		static AFNotificationContact FindNotificationContact(AFNotificationContacts contacts, Guid id, bool inLoad)
		{
			if (contacts == null) return null; // Will occur when a deleted AFNotification is passed in

			// Not creating unloaded notification contacts
			AFNotificationContact item = contacts.GetItemTyped(id, false, !inLoad, inLoad);
			if (item != null)
				return item;

			IEnumerator<AFNotificationContact> enumerator = contacts.GetEnumerator(!inLoad, inLoad);
			while (enumerator.MoveNext())
			{
				AFNotificationContact parent = enumerator.Current;
				if (parent == null || parent.IsDeleted)
					continue;	// Skip missing and deleted notification contacts
				item = FindNotificationContact(parent.NotificationContacts, id, inLoad);
				if (item != null)
					return item.IsDeleted ? null : item;
			}
			return null;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Get or set the notification contact name. If the notification contact is defined by a contact definition
		/// or a notification contact template, the name is read from it; otherwise the name of this notification
		/// contact is used.
		/// </summary>
		/// <value>The name of the contact definition, the notification contact template, or this notification contact.</value>
		public string Name
		{
			[System.Diagnostics.DebuggerStepThrough]
			get => MyName;

			[System.Diagnostics.DebuggerStepThrough]
			set => MyName = value;
		}

		internal override string MyName
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				// A deleted contact falls back to its own stored name, because resolving the
				// definition or template could fail at that point.
				if (!IsDeleted)
				{
					if (GetContactDefinition(false) != null)
						return GetContactDefinition(false).Name;

					if (Template != null)
						return Template.Name;
				}
				return base.MyName;
			}

			set
			{
				// The comparison uses the inherited name, so assigning the current effective name
				// is a no-op even on template-defined contacts.
				if (MyName != value)
				{
					if (IsDefinedByTemplate)
						throw new InvalidOperationException(
							AFSupport.FormatString(AF.Properties.Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE, "Name",
							FriendlyName(true, false)));

					base.MyName = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the notification contact description.
		/// </summary>
		/// <value>The notification contact description.</value>
		public string Description
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				if (GetContactDefinition(false) != null)
					return GetContactDefinition(false).Description;

				if (Template != null)
					return Template.Description;

				return NonNullString(_description);
			}

			set
			{
				if (Description != value)
				{
					if (IsDefinedByTemplate)
						throw new InvalidOperationException(
							AFSupport.FormatString(AF.Properties.Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE,
						    XML_DESCRIPTION_COL, FriendlyName(true, false)));

					ValidateDescription(value);
					bool raiseEventItems = InitEventItems();
					try
					{
						AutoCheckOut(null, false, true, true, true);
						_description = value;
					}
					finally
					{
						RaiseEventItems(raiseEventItems);
					}
				}
			}
		}

		/// <summary>
		/// Gets the Database that contains this notification contact
		/// </summary>
		/// <value>The <see cref="AFDatabase"/> for the notification contact.</value>
		public AFDatabase Database
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				if (Notification != null)
					return Notification.Database;
				else if (NotificationTemplate == null)
					return null;
				else
					return NotificationTemplate.Database;
			}
		}

		/// <summary>
		/// Gets the notification contact template for this notification contact.
		/// </summary>
		/// <value>If contact is linked to a notification contact template, returns the notification contact template instance; null if not linked to a notification contact template.</value>
		public AFNotificationContactTemplate Template
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return GetTemplate(false); }
		}

		/// <summary>
		/// Gets the notification contact definition.
		/// </summary>
		/// <value>The notification contact.</value>
		public AFNotificationContact ContactDefinition
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return GetContactDefinition(false);
			}
		}

		/// <summary>
		/// Gets the notification template.
		/// </summary>
		/// <value>The notification template.</value>
		public AFNotificationTemplate NotificationTemplate
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				if (IsDefinedByNotificationTemplate && ContactDefinition != null)
					return ContactDefinition.NotificationTemplate;
				else if (Notification == null)
				{
					AFNotificationContacts contacts = ParentCollection<AFNotificationContacts>();
					if (contacts != null)
						return contacts.NotificationTemplate;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the notification.
		/// </summary>
		/// <value>The notification instance for this contact.</value>
		public AFNotification Notification
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				AFNotificationContacts contacts = ParentCollection<AFNotificationContacts>();
				if (contacts != null)
					return contacts.Notification;
				return null;
			}
		}

		/// <summary>
		/// Gets or sets the contact type.
		/// </summary>
		/// <value>The contact type. Either group, or single contact.</value>
		public AFNotificationContactType ContactType
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				if (GetContactDefinition(false) != null)
					return GetContactDefinition(false).ContactType;

				if (Template != null)
					return Template.ContactType;

				return _contactType;
			}
			set
			{
				if (ContactType != value)
				{
					if (IsDefinedByTemplate)
						throw new InvalidOperationException(
							AFSupport.FormatString(AF.Properties.Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE,
							XML_CONTACTTYPE_COL, FriendlyName(true, false)));

					// Changing the primary contact to a group removes it from the notification
					// instead of changing its type. The setter then returns with the type
					// unchanged.
					if (value == AFNotificationContactType.Group)
					{
						if (Notification != null && Notification.IsPrimaryContact(ID))
						{
							// Instance parameterization relies on the primary contact never being a group
							Notification.NotificationContacts.Remove(ID);
							return;
						}
					}
					bool raiseEventItems = InitEventItems();
					try
					{
						AutoCheckOut(null, false, true, true, true);
						_contactType = value;
					}
					finally
					{
						RaiseEventItems(raiseEventItems);
					}
				}
			}
		}

		/// <summary>
		/// Gets the custom db object associated with this Notification Contact.
		/// </summary>
        /// <returns>The <see cref="AFContact"/> for the notification contact.</returns>
        public AFContact Contact
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return GetContact(false);
			}
		}

		/// <summary>
		/// Gets the parent of this notification contact.
		/// </summary>
		/// <value>The parent notification contact. Returns null if this is a top-level notification contact.</value>
		public AFNotificationContact Parent
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				AFNotificationContacts parent = ParentCollection<AFNotificationContacts>();
				if (parent != null)
					return parent.Parent;
				return null;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether notifications and reminders should be sent to this notification contact.
		/// </summary>
		/// <value><c>true</c> if reminders and notification messages can be sent to this notification contact; otherwise, <c>false</c>.</value>
		public bool Available
		{
			get
			{
				if (GetContactDefinition(false) != null)
					return GetContactDefinition(false).Available;

				if (Template != null)
					return Template.Available;

				return _available;
			}
			set
			{
				if (Available != value)
				{
					if (IsDefinedByTemplate)
						throw new InvalidOperationException(
							AFSupport.FormatString(AF.Properties.Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE,
							XML_AVAILABLE_COL, FriendlyName(true, false)));

					bool raiseEventItems = InitEventItems();
					try
					{
						AutoCheckOut(null, false, true, true, true);
						_available = value;
					}
					finally
					{
						RaiseEventItems(raiseEventItems);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the retry interval.
		/// </summary>
		/// <value>The retry interval between notification attempts.</value>
		public TimeSpan RetryInterval
		{
			get
			{
				// The local override wins. After that come the contact definition, then the
				// template, and finally a zero interval.
				if (_retryInterval.HasValue == false)
				{
                    if (GetContactDefinition(false) != null)
                    {
                        return GetContactDefinition(false).RetryInterval;
                    }
					if (Template != null)
						return Template.RetryInterval;

					return (new TimeSpan());
				}
				return _retryInterval.Value;
			}
			set
			{
				if (RetryInterval != value)
				{
					bool raiseEventItems = InitEventItems();
					try
					{
						AutoCheckOut(null, false, true, true, true);
						// Setting a value equal to the inherited one stores null instead of an
						// override. This keeps later template changes flowing through and keeps
						// export and GetChanges writing "no override". The same pattern applies to
						// the other overridable settings below.
						if ((Template != null && Template.RetryInterval == value) ||
							(GetContactDefinition(false) != null && GetContactDefinition(false).RetryInterval == value))
						{
							_retryInterval = null;
						}
						else _retryInterval = value;
					}
					finally
					{
						RaiseEventItems(raiseEventItems);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum retries.
		/// </summary>
		/// <value>The number of attempts that can be made to deliver a notification.</value>
		public int MaximumRetries
		{
			get
			{
				if (_maximumRetries.HasValue == false)
				{
					if (GetContactDefinition(false) != null)
						return GetContactDefinition(false).MaximumRetries;

					if (Template != null)
						return Template.MaximumRetries;
				}
				// With no override and no source, the default is 0.
				return _maximumRetries.GetValueOrDefault();
			}
			set
			{
				if (MaximumRetries != value)
				{
					if (value < 0)
						throw new ArgumentOutOfRangeException(XML_MAXIMUMRETRIES_COL, value, AF.Properties.Resources.ERR_GREATER_THAN_EQUAL_ZERO);

					bool raiseEventItems = InitEventItems();
					try
					{
						AutoCheckOut(null, false, true, true, true);
						if ((Template != null && Template.MaximumRetries == value) ||
							(GetContactDefinition(false) != null && GetContactDefinition(false).MaximumRetries == value))
						{
							_maximumRetries = null;
						}
						else _maximumRetries = value;
					}
					finally
					{
						RaiseEventItems(raiseEventItems);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether a notification should be sent when an event ends.
		/// </summary>
		/// <value><c>true</c> if a notification should be sent when an event ends; otherwise, <c>false</c>.</value>
		public bool NotifyWhenInstanceEnded
		{
			get
			{
				if (_notifyWhenInstanceEnded.HasValue == false)
				{
					if (GetContactDefinition(false) != null)
						return GetContactDefinition(false).NotifyWhenInstanceEnded;

					if (Template != null)
						return Template.NotifyWhenInstanceEnded;
				}
				return _notifyWhenInstanceEnded.GetValueOrDefault();
			}
			set
			{
				if (NotifyWhenInstanceEnded != value)
				{
					bool raiseEventItems = InitEventItems();
					try
					{
						AutoCheckOut(null, false, true, true, true);
						if ((Template != null && Template.NotifyWhenInstanceEnded == value) ||
							(GetContactDefinition(false) != null && GetContactDefinition(false).NotifyWhenInstanceEnded == value))
						{
							_notifyWhenInstanceEnded = null;
						}
						else _notifyWhenInstanceEnded = value;
					}
					finally
					{
						RaiseEventItems(raiseEventItems);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the minimum acknowledgements.
		/// </summary>
		/// <value>The minimum acknowledgements.</value>
		public int MinimumAcknowledgements
		{
			get
			{
				if (_minAcknowledgements.HasValue == false)
				{
					if (GetContactDefinition(false) != null)
						return GetContactDefinition(false).MinimumAcknowledgements;

					if (Template != null)
						return Template.MinimumAcknowledgements;
				}
				return _minAcknowledgements.GetValueOrDefault();
			}
			set
			{
				if (MinimumAcknowledgements != value)
				{
					// For the notification's primary contact, the value is written to the
					// notification first and then cached locally, without the range check,
					// check-out or events used below.
					if (Notification != null && Notification.IsPrimaryContact(ID))
					{
						// Instance parameterization relies on the minimum acknowledgements being propogated from the notification to the primary contact
						Notification.MinimumAcknowledgements = value;
						_minAcknowledgements = value;
						return;
					}

					if (value < 0)
						throw new ArgumentOutOfRangeException("MinimumAcknowledgements", value, AF.Properties.Resources.ERR_GREATER_THAN_EQUAL_ZERO);

					bool raiseEventItems = InitEventItems();
					try
					{
						AutoCheckOut(null, false, true, true, true);
						if ((Template != null && Template.MinimumAcknowledgements == value) ||
							(GetContactDefinition(false) != null && GetContactDefinition(false).MinimumAcknowledgements == value))
						{
							_minAcknowledgements = null;
						}
						else _minAcknowledgements = value;
					}
					finally
					{
						RaiseEventItems(raiseEventItems);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the escalation timeout.
		/// </summary>
		/// <value>The time to wait before sending a notification to the contacts contained within this contact.</value>
		public TimeSpan EscalationTimeout
		{
			get
			{
				if (_escalationTimeout.HasValue == false)
				{
                    if (GetContactDefinition(false) != null)
                    {
                        return GetContactDefinition(false).EscalationTimeout;
                    }
					if (Template != null)
						return Template.EscalationTimeout;

					return (new TimeSpan());
				}
				return _escalationTimeout.Value;
			}
			set
			{
				if (EscalationTimeout != value)
				{
					bool raiseEventItems = InitEventItems();
					try
					{
						AutoCheckOut(null, false, true, true, true);
						if ((Template != null && Template.EscalationTimeout == value) ||
							(GetContactDefinition(false) != null && GetContactDefinition(false).EscalationTimeout == value))
						{
							_escalationTimeout = null;
						}
						else _escalationTimeout = value;
					}
					finally
					{
						RaiseEventItems(raiseEventItems);
					}
				}
			}
		}

		/// <summary>
		/// Get the notification contacts.
		/// </summary>
		/// <value>The notification contacts.</value>
		public AFNotificationContacts NotificationContacts
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return _notificationContacts;
			}
		}

		/// <summary>
		/// Gets the delivery channel instance.
		/// </summary>
		/// <value>The delivery channel instance.</value>
		/// <seealso cref="AFDeliveryChannel"/>
		/// <seealso cref="AFPlugIn"/>
		/// <seealso cref="AFPlugInType"/>
		public AFDeliveryChannel DeliveryChannel
		{
			get
			{
				AFDeliveryChannel result = _deliveryChannel;
				if (result == null)
				{
					bool raiseEventItems = false;
					// Double-checked lock. The field is re-read inside the lock, and
					// StartLoadingDeliveryChannel blocks recursion when the plug-in's
					// CreateDeliveryChannelInstance reads this property again on the same thread,
					// which re-entering the same lock would otherwise allow.
					lock (this)
					{
						if (_deliveryChannel == null && StartLoadingDeliveryChannel())
						{
							raiseEventItems = InitEventItems();
							try
							{
								if (DeliveryChannelPlugIn != null)
								{
									_deliveryChannel = DeliveryChannelPlugIn.CreateDeliveryChannelInstance(this, PlugInConfigString);
								}
								else if (_deliveryChannelID != Guid.Empty)
								{
									_deliveryChannel = new AFDeliveryChannelStub(AF.Properties.Resources.MSG_UNKNOWN, AFSupport.FormatString(AF.Properties.Resources.ERR_UNKNOWN_PLUGIN, _deliveryChannelID));
									if (_deliveryChannel != null)
									{
										_deliveryChannel.Initialize(this, DeliveryChannelPlugIn, ID, PlugInConfigString);
									}
								}
							}
							finally
							{
								FinishLoadingDeliveryChannel();
							}
						}
						result = _deliveryChannel;
					}
					// Events are raised outside the lock so handlers cannot deadlock against other
					// threads waiting on this contact.
					RaiseEventItems(raiseEventItems);
				}
				return result;
			}
		}

		/// <summary>
		/// Gets or sets the delivery channel plug-in.
		/// </summary>
		/// <value>The delivery channel plug-in.</value>
		/// <exception cref="ArgumentException">The provided <see cref="AFPlugInType"/> does not match <see cref="AFPlugInType.NotificationDeliveryChannel"/>.</exception>
		public AFPlugIn DeliveryChannelPlugIn
		{
			get
			{
				AFPlugIn result = _deliveryChannelPlugIn;
				if (result == null)
				{
					bool raiseEventItems = false;
					try
					{
						lock (this)
						{
							if (_deliveryChannelPlugIn == null)
							{
								raiseEventItems = InitEventItems();
								// An empty _deliveryChannelID means the plug-in is inherited from
								// the contact definition first, then from the template. A
								// non-empty ID is looked up in the PI system's delivery channel
								// plug-ins.
								if (_deliveryChannelID == Guid.Empty)
								{
									AFNotificationContact contactDefinition = GetContactDefinition(false);
									if (contactDefinition != null && !contactDefinition.IsDeleted)
										_deliveryChannelPlugIn = contactDefinition.DeliveryChannelPlugIn;
									else if (Template != null && !Template.IsDeleted)
										_deliveryChannelPlugIn = Template.DeliveryChannelPlugIn;
								}
								else if (PISystem != null)
								{
									_deliveryChannelPlugIn = PISystem.DeliveryChannelPlugIns[_deliveryChannelID];
								}
							}
							result = _deliveryChannelPlugIn;
						}
					}
					finally
					{
						RaiseEventItems(raiseEventItems);
					}
				}
				return result;
			}
			set
			{
				if (DeliveryChannelPlugIn != value)
				{
					if (value != null && value.Identity != AFIdentity.PlugInDeliveryChannel)
						throw new ArgumentException(
							AFSupport.FormatString(AF.Properties.Resources.ERR_SETTING_DELIVERYCHANNELPLUGIN,
						    FriendlyName(true, false), value));

					bool raiseEventItems = InitEventItems();
					try
					{
						AutoCheckOut(null, false, true, true, true);

						// Changing the plug-in invalidates the existing channel instance, so it is
						// marked deleted before the reference is dropped.
						if (_deliveryChannel != null)
						{
							_deliveryChannel.IsDeleted = true;
							_deliveryChannel = null;
						}

						_deliveryChannelPlugIn = value;
						// Choosing the same plug-in as the template or definition stores no local
						// ID, which makes the contact inherit again. In both branches the local
						// config string is reset, because a string written for one plug-in does
						// not carry over to another.
						if ((Template != null && _deliveryChannelPlugIn == Template.DeliveryChannelPlugIn) ||
							(GetContactDefinition(false) != null && _deliveryChannelPlugIn == GetContactDefinition(false).DeliveryChannelPlugIn))
						{
							_deliveryChannelID = Guid.Empty;
							PlugInConfigString = null;
						}
						else
						{
							if (_deliveryChannelPlugIn != null)
								_deliveryChannelID = _deliveryChannelPlugIn.ID;
							else _deliveryChannelID = Guid.Empty;

							PlugInConfigString = null;
						}
					}
					finally
					{
						RaiseEventItems(raiseEventItems);
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="AFDeliveryChannel"/>'s config string.
		/// </summary>
		/// <seealso cref="DeliveryChannel">Delivery Channel</seealso>
		/// <value>The config string.</value>
		/// <exception cref="InvalidOperationException"><see cref="DeliveryChannel">Delivery Channel</see> is <c>null</c>.</exception>
		public string ConfigString
		{
			get
			{
				// With no channel instantiated yet, the getter resolves the value without creating
				// one where possible: first the local string, then the definition or template when
				// it uses the same plug-in. Only as a last resort does it read DeliveryChannel,
				// which creates the instance.
				if (_deliveryChannel == null)
				{
					if (PlugInConfigString == null)
					{
						AFNotificationContact contactDefinition = GetContactDefinition(false);
						if (contactDefinition != null && !contactDefinition.IsDeleted && Object.Equals(contactDefinition.DeliveryChannelPlugIn, DeliveryChannelPlugIn))
							return NonNullString(contactDefinition.ConfigString);

						if (Template != null && !Template.IsDeleted && Object.Equals(Template.DeliveryChannelPlugIn, DeliveryChannelPlugIn))
							return Template.ConfigString;

						if (DeliveryChannel != null)
							return NonNullString(DeliveryChannel.ConfigString);
					}

					return NonNullString(PlugInConfigString);
				}

				// Once a channel exists, the channel's own config string is authoritative over the
				// stored fields.
				if (DeliveryChannel != null)
					return NonNullString(DeliveryChannel.ConfigString);

				return string.Empty;
			}
			set
			{
				// With validation disabled, only the stored PlugInConfigString is changed and the
				// live channel is updated best-effort. With validation enabled, the value goes
				// through DeliveryChannel.ConfigString, which requires an existing channel.
				if (PISystem != null && PISystem.ConfigStringValidationEnabled == false)
				{
					if (value != PlugInConfigString)
					{
						// A non-empty config string needs a plug-in, either local or inherited. An
						// empty or null value is still accepted so an override can be cleared.
						if (PlugInID == Guid.Empty && !String.IsNullOrEmpty(value))
						{
							throw new InvalidOperationException(
								AFSupport.FormatString(AF.Properties.Resources.ERR_DELIVERYCHANNEL_NOT_DEFINE,
								XML_CONFIGSTRING_COL, FriendlyName(true, false)));
						}

						ValidateConfigString(value);
						bool raiseEventItems = InitEventItems();
						try
						{
							AutoCheckOut(null, false, true, true, true);
							PlugInConfigString = value;
							// StartInitializing guards against re-entry. If the channel is already
							// initializing, the new string is stored here but not pushed to the
							// channel.
							if (_deliveryChannel != null)
							{
								if (_deliveryChannel.StartInitializing())
								{
									try
									{
										AFNotificationContact contactDefinition = GetContactDefinition(false);
										if (value == null && contactDefinition != null && contactDefinition.PlugInID == PlugInID)
											_deliveryChannel.ConfigString = contactDefinition.ConfigString;
										else if (value == null && Template != null && Template.PlugInID == PlugInID)
											_deliveryChannel.ConfigString = Template.ConfigString;
										else
											_deliveryChannel.ConfigString = _configString;
									}
									catch
									{
									}
									finally
									{
										_deliveryChannel.FinishInitializing();
									}
								}
							}

							// Clearing the string unpins the plug-in ID when it equals the
							// inherited one, so the contact follows its definition or template
							// again.
							if (value == null)
							{
								AFNotificationContact contactDefinition = GetContactDefinition(false);
								if (contactDefinition != null && contactDefinition.PlugInID == PlugInID)
									_deliveryChannelID = Guid.Empty;
								else if (Template != null && Template.PlugInID == PlugInID)
									_deliveryChannelID = Guid.Empty;
							}
						}
						finally
						{
							RaiseEventItems(raiseEventItems);
						}
					}
					return;
				}

				if (DeliveryChannel == null)
					throw new InvalidOperationException(
						AFSupport.FormatString(AF.Properties.Resources.ERR_DELIVERYCHANNEL_NOT_DEFINE,
						XML_CONFIGSTRING_COL, FriendlyName(true, false)));

				if (DeliveryChannel.ConfigString != value)
				{
					ValidateConfigString(value);

					// The Interlocked flag stops re-entry when setting
					// DeliveryChannel.ConfigString calls back into this setter. A nested call
					// returns without doing anything.
					if (StartSettingDeliveryChannelConfigString())
					{
						bool raiseEventItems = InitEventItems();
						try
						{
							bool stop = false;
							// Setting null restores the inherited string when the definition or
							// template uses the same plug-in. In that case the plug-in ID is
							// unpinned and `stop` skips the direct assignment below.
							if (value == null)
							{
								AutoCheckOut(null, false, true, true, true);
								_configString = null;
								if (DeliveryChannel.StartInitializing())
								{
									try
									{
										AFNotificationContact contactDefinition = GetContactDefinition(false);
										if (contactDefinition != null && contactDefinition.PlugInID == PlugInID)
										{
											DeliveryChannel.ConfigString = contactDefinition.ConfigString;
											_deliveryChannelID = Guid.Empty;
											stop = true;
										}
										else if (Template != null && Template.PlugInID == PlugInID)
										{
											DeliveryChannel.ConfigString = Template.ConfigString;
											_deliveryChannelID = Guid.Empty;
											stop = true;
										}
									}
									catch
									{
									}
									finally
									{
										DeliveryChannel.FinishInitializing();
									}
								}
							}
							if (!stop)
							{
								DeliveryChannel.ConfigString = value;
							}
						}
						finally
						{
							FinishSettingDeliveryChannelConfigString();
							RaiseEventItems(raiseEventItems);
						}
					}
				}
			}
		}

		/// <summary>
		/// Find notification contact with the specified ID.
		/// </summary>
		/// <remarks>
		/// The ID is matched against this notification contact, its contact definition, its template and its contact,
		/// then against the template of the contact definition, and finally against the sub contacts.
		/// </remarks>
		/// <param name="contactID">contact id</param>
		/// <returns>contact object</returns>
		public AFNotificationContact FindContact(Guid contactID)
		{
			// A single ID can match this contact through its own ID, its definition, its template
			// or its contact, so template or contact IDs resolve to the first contact in the tree
			// that uses them.
			if ((contactID == ID) ||
				(contactID == _contactDefinitionID) ||
				(contactID == _templateID) ||
				(contactID == _contactID))
			{
				return this;
			}

			AFNotificationContact contactDefinition = GetContactDefinition(false);
			if (contactDefinition != null && contactDefinition.Template != null && contactDefinition.Template.ID == contactID)
				return this;

			foreach (AFNotificationContact subContact in NotificationContacts)
			{
				AFNotificationContact found = subContact.FindContact(contactID);
				if (found != null)
					return found.IsDeleted ? null : found;
			}

			return null;
		}

		internal bool IsDefinedByTemplate
		{
			get
			{
				return (Template != null || IsDefinedByNotificationTemplate);
			}
		}

		internal bool IsDefinedByNotificationTemplate
		{
			get
			{
				// The test uses only the stored ID, so it stays true even when the definition can
				// no longer be resolved.
				return (_contactDefinitionID != Guid.Empty);
			}
		}

		internal bool IsHierarchyDefinedByTemplate
		{
			get
			{
				// A contact is hierarchy-defined when it comes from a contact definition, or when
				// it has a template and its parent also has one.
				if (IsDefinedByNotificationTemplate)
					return true;
				if (_templateID != Guid.Empty && Parent != null && Parent.Template != null)
					return true;
				return false;
			}
		}

		internal bool IsContentHierarchyDefinedByTemplate(AFNotificationContent tmplContent)
		{
			return (tmplContent != null &&
					tmplContent.TemplateContent != null &&
					IsDefinedByNotificationTemplate &&
					ContactDefinition != null &&
					tmplContent.TemplateContent.NotificationContacts.Contains(ContactDefinition.ID));
		}

        /// <summary>
        /// Gets the notification contact template.
        /// </summary>
        /// <value>The AFNotificationContactTemplate.</value>
		internal AFNotificationContactTemplate GetTemplate(bool inLoad)
		{
			// During load, a template marked deleted is kept and resolved without the normal
			// lookup. Outside load, an unresolvable template ID marks this contact deleted and
			// clears the ID.
			if (!inLoad && _template != null && _template.IsDeleted)
				_template = null;
			if (_template == null && _templateID != Guid.Empty && PISystem != null)
			{
				if (inLoad)
				{
					_template = PISystem.Manager.NotificationContactTemplates.FindObject(PISystem, _templateID, true);
                }
                else
                {
                    _template = AFNotificationContactTemplate.FindNotificationContactTemplate(PISystem, _templateID);
					if (_template == null)
					{
						IsDeleted = true;
						_templateID = Guid.Empty;
                    }
                }
            }
            return _template;
        }

        /// <summary>
        /// Gets the associated contact.
        /// </summary>
        /// <value>The AFContact.</value>
		AFContact GetContact(bool inLoad)
		{
			// The first check uses the caller's inLoad flag, but the definition itself is then
			// read with inLoad = true.
			if (GetContactDefinition(inLoad) != null)
				return GetContactDefinition(true).Contact;

			if (Template != null)
				return Template.Contact;

			if (_contact != null)
			{
				if (_contact.IsDeleted)
					_contact = null;
			}

			if (_contact == null && _contactID != Guid.Empty)
				_contact = AFContact.FindContact(PISystem, _contactID);

			return _contact;
		}

        /// <summary>
        /// Gets the associated contact definition.
        /// </summary>
        /// <value>The contact definition.</value>
		internal AFNotificationContact GetContactDefinition(bool inLoad)
		{
			// A definition that cannot be found in the parent's notification template marks this
			// contact deleted. Callers may therefore see IsDeleted change as a side effect of a
			// getter.
			if (_contactDefinition != null && _contactDefinition.IsDeleted)
				_contactDefinition = null;

			if (_contactDefinition == null && _contactDefinitionID != Guid.Empty)
			{
				AFNotificationContacts parent = ParentCollection<AFNotificationContacts>();
				if (parent != null)
					_contactDefinition = FindNotificationContact(parent.NotificationTemplate, _contactDefinitionID, Guid.Empty, inLoad);
				if (_contactDefinition == null)
					IsDeleted = true;
			}
			return _contactDefinition;
		}

		/// <summary>
		/// Gets the contact definition for the given contact definition within the notification
		/// </summary>
		/// <param name="notification">AFNotification instance</param>
		/// <param name="contactDefinition">AFNotificationContact (ContactDefinition)</param>
		/// <returns>AFNotificationContact instance within the AFNotification instance that is associated with the contactDefinition</returns>
		internal static AFNotificationContact FindNotificationContact(AFNotification notification, AFNotificationContact contactDefinition)
		{
			if (notification != null && contactDefinition != null)
			{
				// Contacts in a notification that come from a definition have a derived ID built
				// from the notification ID and the definition ID, so this is a direct lookup with
				// no name matching.
				return FindNotificationContact(notification.NotificationContacts, AFGuid.GenerateNotificationContactID(notification.ID, contactDefinition.ID));
			}
			return null;
		}

		static AFNotificationContact FindNotificationContact(AFNotificationContacts contacts, Guid id)
		{
			// Unlike the loader-aware overload, this one indexes and enumerates the collections
			// with their defaults.
			AFNotificationContact item = contacts[id];
			if (item != null)
				return item;

			foreach (AFNotificationContact parent in contacts)
			{
                item = FindNotificationContact(parent.NotificationContacts, id);
				if (item != null)
					return item.IsDeleted ? null : item;
			}
			return null;
		}

		protected override void ValidateNameInParentCollection(string newName)
		{
			ValidateName<AFNotificationContact>(ParentCollection<AFNotificationContacts>(), newName, "name");
		}

		internal override string GetEncodedName(AFEncodeType encodeType, bool inLoad)
		{
			return EscapeInvalidChararacters(base.GetEncodedName(encodeType, inLoad));
		}

		protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
		{
			AFNotificationContacts parent = ParentCollection<AFNotificationContacts>();
			if (parent != null)
				parent.ChangeItemName(this, newName);
		}

		/// <summary>
		/// This gives the effective plug-in ID. It is the local pinned ID if there is one,
		/// otherwise the definition's, then the template's, and Guid.Empty when there is none.
		/// </summary>
		Guid PlugInID
		{
			get
			{
				if (_deliveryChannelID == Guid.Empty)
				{
					AFNotificationContact contactDefinition = GetContactDefinition(false);
					if (contactDefinition != null && !contactDefinition.IsDeleted)
						return contactDefinition.PlugInID;

					if (Template != null && !Template.IsDeleted)
						return Template.PlugInID;

					return Guid.Empty;
				}

				return _deliveryChannelID;
			}
		}

		internal string PlugInConfigString
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return _configString;
			}

			set
			{
				// When the first local config string is stored on a contact that inherits its
				// plug-in, _deliveryChannelID is pinned to the inherited plug-in's ID. This makes
				// the override survive even if the definition or template later switches plug-ins.
				// The template check runs second, so the template's plug-in ID wins when both
				// sources exist.
				if (value != null && _deliveryChannelID == Guid.Empty && !StringComparer.Ordinal.Equals(_configString, value))
				{
					AFNotificationContact contactDefinition = GetContactDefinition(false);
					if (contactDefinition != null && !contactDefinition.IsDeleted)
					{
						// The ID is pinned only when there was no local string yet, or when the
						// local string differed from the source's own string.
						if (_configString == null || !StringComparer.Ordinal.Equals(contactDefinition.PlugInConfigString, _configString))
							_deliveryChannelID = contactDefinition.PlugInID;
					}

					if (Template != null && !Template.IsDeleted)
					{
						if (_configString == null || !StringComparer.Ordinal.Equals(Template.PlugInConfigString, _configString))
							_deliveryChannelID = Template.PlugInID;
					}
				}
				_configString = value;
			}
		}

		#endregion

		#region Import Export

		internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
		{
			// We don't want to export the notification contacts or templates, those are handled separately.  We only
			// want to export the notification contact when there is an explicit request like exporting a user or notification contact.
			if (!exportInfo.ExportListContains(this) && ((exportInfo.AllReferences || includePeers) && exportInfo.AllReferences))
			{
				if (Template != null)
					Template.ExportBuildList(exportInfo, false, true);

				foreach (AFNotificationContact contact in NotificationContacts)
					contact.ExportBuildList(exportInfo, true, topLevelOnly);

				if (Contact != null)
					Contact.ExportBuildList(exportInfo, false, true);
			}
			// With topLevelOnly set, this contact itself is never added to the export list.
			return !topLevelOnly && base.ExportBuildList(exportInfo, includePeers, topLevelOnly);
		}

		internal override void ExportCore(AFExportInfo exportInfo)
		{
			base.ExportCore(exportInfo);

			bool writeDefaultValues = exportInfo.DefaultValues;

			// Write description
			if ((!IsDefinedByTemplate || writeDefaultValues) && (!string.IsNullOrEmpty(Description) || writeDefaultValues))
				exportInfo.ExportStringValue(XML_DESCRIPTION_COL, Description);

			// Write template reference
			if (Template != null)
				exportInfo.ExportStringValue(XML_TEMPLATE_COL, Template.Name);
			else if (writeDefaultValues)
				exportInfo.ExportStringValue(XML_TEMPLATE_COL, string.Empty);

			if (!IsDefinedByTemplate || writeDefaultValues)
			{
				// Contact Type
				exportInfo.ExportStringValue(XML_CONTACTTYPE_COL, ContactType.ToString());

				// Write Available
				exportInfo.WriteElementBoolean(XML_AVAILABLE_COL, Available);
			}
			// Write RetryInterval
			if ((_retryInterval.HasValue && RetryInterval.Ticks > 0) || writeDefaultValues)
				exportInfo.WriteElementDouble(XML_RETRYINTERVAL_COL, RetryInterval.TotalSeconds);

			// Write EscalationTimeout
			if ((_escalationTimeout.HasValue && EscalationTimeout.Ticks > 0) || writeDefaultValues)
				exportInfo.WriteElementDouble(XML_ESCALATIONTIMEOUT_COL, EscalationTimeout.TotalSeconds);

			// Write MaximumRetries
			if ((_maximumRetries.HasValue && MaximumRetries > 0) || writeDefaultValues)
				exportInfo.WriteElementInteger(XML_MAXIMUMRETRIES_COL, MaximumRetries);

			// Write MinimumAcknowledgements
			if ((_minAcknowledgements.HasValue && MinimumAcknowledgements > 0) || writeDefaultValues)
				exportInfo.WriteElementInteger(XML_MINACKNOWLEDGEMENTS_COL, MinimumAcknowledgements);

			// Write NotifyWhenInstanceEnded
			if (_notifyWhenInstanceEnded.HasValue || writeDefaultValues)
				exportInfo.WriteElementBoolean(XML_NOTIFYWHENINSTANCEENDED_COL, NotifyWhenInstanceEnded);

			// Write Delivery Channel PlugIn
			if (DeliveryChannelPlugIn != null)
				exportInfo.ExportStringValue(XML_DELIVERYCHANNEL_COL, DeliveryChannelPlugIn.Name);
			else if (writeDefaultValues)
				exportInfo.ExportStringValue(XML_DELIVERYCHANNEL_COL, string.Empty);

			// Write Config String
			if (!String.IsNullOrEmpty(ConfigString) || writeDefaultValues)
				exportInfo.ExportStringValue(XML_CONFIGSTRING_COL, ConfigString);

			// Write Contact Export Reference
			if (Contact != null)
				Contact.ExportReference(exportInfo);
		}

		internal override void ExportChildren(AFExportInfo exportInfo)
		{
			base.ExportChildren(exportInfo);

			if (!exportInfo.NoReferences)
			{
				// Write Notification Contacts
				foreach (AFNotificationContact contact in NotificationContacts)
				{
					contact.Export(exportInfo);
				}
			}
		}

		internal override void ExportReference(AFExportInfo exportInfo)
		{
			if (exportInfo.UseXML)
			{
				String element = GetType().Name + XML_REF;

				// Export Xml reference to AFNotification
				AFObject notification = (AFObject)this.Notification ?? NotificationTemplate;

				if (notification != null)
				{
					if (exportInfo.UniqueID)
					{
						exportInfo.ExportStartElement(element);
						exportInfo.WriteAttributeID(ID);
						exportInfo.ExportValue(FullPathName(AFEncodeType.ShortName, notification, false, false));
						exportInfo.ExportEndElement();
					}
					else
					{
						exportInfo.ExportStringValue(element, FullPathName(AFEncodeType.ShortName, notification, false, false));
					}
				}
			}
		}

		internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
		{
			try
			{
				base.ImportNodeUpdate(importInfo, newName, nodeValues);

				// Check template before everything
				string valueString = nodeValues[XML_TEMPLATE_COL] as string;
				if (!String.IsNullOrEmpty(valueString))
				{
					AFNotificationContactTemplate tmpl = PISystem.NotificationContactTemplates[valueString];
					if (tmpl == null)
					{
						Exception ex = new ArgumentException(
							AFSupport.FormatString(AF.Properties.Resources.ERR_IMPORT_NOTIFICATION_CONTACT_TEMPLATE_NOT_FOUND,
							valueString, FriendlyName(true, false)));
						if (importInfo.RaiseProgressEvent(this, ex, true))
							return;
					}
					// The template is already set.  This function does not support changing the template.
					if (Template != tmpl)
					{
						Exception ex = new ArgumentException(
							AFSupport.FormatString(AF.Properties.Resources.ERR_IMPORT_NOTIFICATION_TEMPLATE_CANNOT_BE_MODIFIED,
							Name));
						if (importInfo.RaiseProgressEvent(this, ex, true))
							return;
					}
				}
				else if (valueString != null && valueString.Length == 0 && Template != null)
				{
					// trying to remove the template
					Exception ex = new ArgumentException(
						AFSupport.FormatString(AF.Properties.Resources.ERR_IMPORT_NOTIFICATION_TEMPLATE_CANNOT_BE_MODIFIED,
						Name));
					if (importInfo.RaiseProgressEvent(this, ex, true))
						return;
				}

				// Template-defined fields are skipped on import because their setters would throw.
				if (IsDefinedByTemplate == false)
				{
					// Description
					valueString = nodeValues[XML_DESCRIPTION_COL] as string;
					if (valueString != null)
						Description = valueString;

					// Contact Type
					valueString = nodeValues[XML_CONTACTTYPE_COL] as string;
					if (valueString != null)
					{
						try
						{
							ContactType = (AFNotificationContactType)Enum.Parse(typeof(AFNotificationContactType), valueString, true);
						}
						catch (ArgumentException ex)
						{
							Exception newException = new ArgumentException(
								AFSupport.FormatString(AF.Properties.Resources.ERR_IMPORT_CONTACTTYPE_ENUM_NOT_RECOGNIZED,
								valueString, FriendlyName(true, false)), ex);
							if (importInfo.RaiseProgressEvent(this, newException, true))
								return;
						}
					}

					// Available
					valueString = nodeValues[XML_AVAILABLE_COL] as string;
					if (valueString != null)
						Available = importInfo.ReadBoolean(valueString);
				}
				// Retry Interval
				valueString = nodeValues[XML_RETRYINTERVAL_COL] as string;
				if (valueString != null)
					RetryInterval = TimeSpan.FromSeconds(importInfo.ReadDouble(valueString));

				// Escalation Timeout
				valueString = nodeValues[XML_ESCALATIONTIMEOUT_COL] as string;
				if (valueString != null)
					EscalationTimeout = TimeSpan.FromSeconds(importInfo.ReadDouble(valueString));

				// Maximum Retries
				valueString = nodeValues[XML_MAXIMUMRETRIES_COL] as string;
				if (valueString != null)
					MaximumRetries = importInfo.ReadInteger(valueString);

				// Minimum Acknowledgements
				valueString = nodeValues[XML_MINACKNOWLEDGEMENTS_COL] as string;
				if (valueString != null)
					MinimumAcknowledgements = importInfo.ReadInteger(valueString);

				// Notify When Instance Ended
				valueString = nodeValues[XML_NOTIFYWHENINSTANCEENDED_COL] as string;
				if (valueString != null)
					NotifyWhenInstanceEnded = importInfo.ReadBoolean(valueString);

				valueString = nodeValues[XML_DELIVERYCHANNEL_COL] as string;
				if (valueString != null)
				{
					if (valueString.Length > 0)
					{
						AFPlugIn deliveryPlugIn = PISystem.DeliveryChannelPlugIns[valueString];
						if (deliveryPlugIn == null)
						{
							Exception ex = new InvalidOperationException(
								AFSupport.FormatString(AF.Properties.Resources.ERR_IMPORT_DELIVERYCHANNEL_NOT_FOUND,
								valueString, FriendlyName(true, false)));
							if (importInfo.RaiseProgressEvent(this, ex, true))
								return;
						}
						// If the named plug-in is missing and the import continues, the plug-in is
						// set to null.
						DeliveryChannelPlugIn = deliveryPlugIn;
					}
					else
					{
						DeliveryChannelPlugIn = null;
					}
				}

				// The config string is applied after the plug-in, because a config string needs a
				// plug-in.
				if (DeliveryChannelPlugIn != null)
				{
					valueString = nodeValues[XML_CONFIGSTRING_COL] as string;
					if (valueString != null)
						ConfigString = valueString;
				}
			}
			catch (Exception ex)
			{
				// Only exceptions that AFImportInfo treats as catchable are reported through
				// progress. All others are rethrown.
				if (AFImportInfo.IsCatchableException(ex))
				{
					if (importInfo.RaiseProgressEvent(this, ex, true))
						return;
				}
				else { throw; }
			}
		}

		internal override AFObject ImportAddReference(AFImportInfo importInfo, AFIdentity identity, string refName, Guid refID, AFReferenceType refType)
		{
			try
			{
				// The only reference a notification contact can have is to a contact.
				if (identity == AFIdentity.Contact)
				{
					AFContact contact = AFContact.FindItem(PISystem, refName, refID, false);
					// The reference is rebound only when it names a different contact, which
					// avoids an unnecessary check-out.
					if (contact != null && contact.ID != _contactID)
					{
						AutoCheckOut(null, false, true, true, true);
						_contact = contact;
						_contactID = contact.ID;
					}
					return contact;
				}
			}
			catch (Exception ex)
			{
				if (AFImportInfo.IsCatchableException(ex))
				{
					if (importInfo.RaiseProgressEvent(this, ex, true))
						return null;
				}
				else { throw; }
			}

			return null;
		}

		internal override AFObject ImportNodeAdd(
			AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID,
			IDictionary nodeValues)
		{
			// Children without an ID are given a new one before they are added.
			if (childID == Guid.Empty)
				childID = NewGuid(this, identity);

			if (identity == AFIdentity.NotificationContact)
			{
				AFNotificationContactTemplate tmpl = null;
				string valueString = nodeValues[XML_TEMPLATE_COL] as string;
				AFNotificationContact item;
				if (!String.IsNullOrEmpty(valueString))
				{
					tmpl = PISystem.NotificationContactTemplates[valueString];
					if (tmpl == null)
					{
						Exception ex = new ArgumentException(
							AFSupport.FormatString(AF.Properties.Resources.ERR_IMPORT_NOTIFICATION_CONTACT_TEMPLATE_NOT_FOUND_CANNOT_ADD,
								valueString, childName, FriendlyName(true, false)));
						// A missing template ends this child's import with null, whatever the
						// progress handler answers.
						importInfo.RaiseProgressEvent(this, ex, true);
						return null;
					}
				}

				if (tmpl != null)
					item = NotificationContacts.Add(tmpl);
				else item = NotificationContacts.Add(childName);

				if (item != null)
				{
					// The update reuses the generated name so that a template-derived name is not
					// replaced by the imported childName.
					item.ImportNodeUpdate(importInfo, item.Name, nodeValues);
				}

				return item;
			}
			return null;

		}

		internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
		{
			if (afobject.Identity == AFIdentity.NotificationContact)
			{
				NotificationContacts.Remove(afobject as AFNotificationContact);
			}
			else
			{
				base.ImportRemove(importInfo, afobject);
			}
		}

		#endregion

		#region Deprecated

		/// <summary>
		/// Gets or sets the contact category.
		/// </summary>
		/// <value>Remarks: This property has never been used and is always ignored.</value>
		[System.ComponentModel.Browsable(false)]
		[Obsolete("This property has never been used and is always ignored.")]
		public string CategoryString
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return String.Empty; }

			set { }
		}

		/// <summary>
		/// Gets or sets the expiration period.
		/// Remarks: This property has never been used and is always ignored.
		/// Setting the property has no affect and getting will always return TimeSpan.Zero
		/// </summary>
		/// <value>Always TimeSpan.Zero.</value>
		[System.ComponentModel.Browsable(false)]
		[Obsolete("This property has never been used and is always ignored.")]
		public TimeSpan ExpirationPeriod
		{
			[System.Diagnostics.DebuggerStepThrough]
			get { return TimeSpan.Zero; }

			set { }
		}


		#endregion

		#region Common Helpers

		/// <summary>
		/// This uses an Interlocked compare-and-swap, so only one caller can start a load until
		/// FinishLoadInProgress resets the flag.
		/// </summary>
		bool StartLoadInProgress()
		{
			return (System.Threading.Interlocked.CompareExchange(ref _loadInProgress, 1, 0) == 0);
		}

		void FinishLoadInProgress()
		{
			System.Threading.Interlocked.Exchange(ref _loadInProgress, 0);
		}

		/// <summary>
		/// Adds the template of this notification contact as a reference if it is new, then repeats
		/// adding references for all loaded child notification contacts.
		/// </summary>
		/// <param name="changesList">AFProcessChangesList collection to update if this object needs to be updated.</param>
		internal override void RemoteAddReferencedObjects(AFProcessChangesList changesList)
		{
			// Only loaded children are visited, so unloaded contacts are not fetched just to
			// collect references.
			changesList.AddReferenceIfNew(Template);
			IEnumerator<AFNotificationContact> erator = NotificationContacts.GetLoadedObjectsEnumerator();
			while (erator.MoveNext())
			{
				erator.Current.RemoteAddReferencedObjects(changesList);
			}
		}

		internal override void UpdateObjectAndChildren(AFObject.UpdateObjectAction action, bool newValue = false)
		{
			base.UpdateObjectAndChildren(action, newValue);

			if (_notificationContacts != null)
				_notificationContacts.UpdateObjectAndChildren(action, newValue);
		}

		#endregion

		#region Object Services Accessors

		internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
		{
			IdcObjectHeader thisHeader;
			// In reference collections only a reference header is written. Full contact data goes
			// into the notification contact list.
			if (parentCollection != null && parentCollection.IsRefCollection)
			{
				thisHeader = new dcNotificationContactRef();
			}
			else
			{
				thisHeader = new dcNotificationContact();
			}

			// Base data
			base.GetChanges(changes, thisHeader, parentCollection, idx);

			if (parentCollection == null || !parentCollection.IsRefCollection)
			{
				dcNotificationContact noteConHeader = thisHeader as dcNotificationContact;

				// Notification contact data
				noteConHeader.Description = _description;
				noteConHeader.TemplateID = _templateID;
				noteConHeader.ContactDefinitionID = _contactDefinitionID;
				noteConHeader.ContactID = _contactID;
				noteConHeader.NotificationContactType = _contactType;

				// A contact defined by a contact definition is marked so that the actual contact type
				// is taken from the NotificationTemplate's contact definition.
				if (IsDefinedByNotificationTemplate)
					noteConHeader.TypeOfContact = 255;
				else noteConHeader.NotificationContactType = _contactType;

				noteConHeader.Available = _available;

				// Notification contact parent ID, if any
				if (Parent != null)
					noteConHeader.ParentID = Parent.ID;

				// Absent overrides are sent as -1, or as None for the bool, which UpdateHeader
				// reads back as "inherit".
				if (_retryInterval.HasValue)
					noteConHeader.RetryInterval = _retryInterval.Value.Ticks;
				else noteConHeader.RetryInterval = -1;

				if (_escalationTimeout.HasValue)
					noteConHeader.EscalationTimeout = _escalationTimeout.Value.Ticks;
				else noteConHeader.EscalationTimeout = -1;

				if (_maximumRetries.HasValue)
					noteConHeader.MaximumRetries = _maximumRetries.Value;
				else noteConHeader.MaximumRetries = -1;

				if (_notifyWhenInstanceEnded.HasValue == false)
					noteConHeader.NotifyWhenInstanceEndedValue = dcOverridableBool.None;
				else if (_notifyWhenInstanceEnded.Value)
					noteConHeader.NotifyWhenInstanceEndedValue = dcOverridableBool.True;
				else noteConHeader.NotifyWhenInstanceEndedValue = dcOverridableBool.False;

				if (_minAcknowledgements.HasValue)
					noteConHeader.MinAcknowledgements = _minAcknowledgements.Value;
				else noteConHeader.MinAcknowledgements = -1;

				noteConHeader.DeliveryChannelID = _deliveryChannelID;

				noteConHeader.ConfigString = _configString;

				// Only call GetChanges on the notifications contacts if this is not being deleted.
				if (!IsDeleted)
				{
					_notificationContacts.GetChanges(changes, noteConHeader);
				}

				// Convert to order header
				IdcNotificationObjectData data = changes as IdcNotificationObjectData;
				IdcOrderHeader orderedHeader = thisHeader as IdcOrderHeader;

				if (orderedHeader != null)
				{
					orderedHeader.Order = idx;
				}

				data.NotificationContactList.Add(noteConHeader);
			}
			else
			{
				// Only add a reference to a notification contact that is not in a definition
				AFNotificationContacts parentContacts = ParentCollection<AFNotificationContacts>(parentCollection);
				// References to contacts that the template content already defines are omitted, so
				// they are not added twice.
				if (parentContacts == null || !IsContentHierarchyDefinedByTemplate(parentContacts.ParentObject as AFNotificationContent))
				{
					(header as dcNotificationContent).ContactList.Add(thisHeader as dcNotificationContactRef);
				}
			}
		}

		internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
		{
			return (UpdateHeader(data, header, false));
		}

		internal bool UpdateHeader(IdcObjectData data, IdcObjectHeader header, bool force)
		{
			// Base class
			bool changed = base.UpdateHeaderImplementation(data, header);

			dcNotificationContact header2 = header as dcNotificationContact;
			// Headers marked with TypeOfContact 255 come from GetChanges for contacts defined by a
			// contact definition, and their own fields are skipped. UpdateDataFromTemplate passes
			// force = true so those fields are still applied from the template data.
			if (header2 != null && (force || header2.TypeOfContact != 255))
			{
				// Notification Contact properties
				if (!AFSupport.StringCompare(_description, header2.Description, true))
				{
					SetBool(ref changed);
					_description = header2.Description;
				}

				if (_templateID != header2.TemplateID)
				{
					SetBool(ref changed);
					_template = null;
					_templateID = header2.TemplateID;

					// A cleared template reference means this notification contact is no longer valid.
					if (_templateID == Guid.Empty)
					{
						_contact = null;
						IsDeleted = true;
						return true;
					}
				}

				// Set to true so we can clear out override values if a template is set.  Otherwise,
				// we would have to check the template as well as the contactDefinition prior to clearing.
				bool templateOrContactDefinition = header2.ContactDefinitionID != Guid.Empty || Template != null;

				// IsDeleted can become true just above, or through the Template getter when the
				// template ID no longer resolves. In that case the cached contact, channel and
				// plug-in are released and the remaining fields are not applied.
				if (IsDeleted)
				{
					// After setting _templateID, check if template got removed

					_contact = null;
					if (_deliveryChannel != null)
					{
						_deliveryChannel.IsDeleted = true;
						_deliveryChannel = null;
					}
					_deliveryChannelPlugIn = null;
					return true;
				}

				if (_contactDefinitionID != header2.ContactDefinitionID)
				{
					SetBool(ref changed);
					_contactDefinition = null;
					_contactDefinitionID = header2.ContactDefinitionID;
				}

				if (_contactID != header2.ContactID)
				{
					SetBool(ref changed);
					_contact = null;
					_contactID = header2.ContactID;
				}

				if (_contactType != header2.NotificationContactType)
				{
					SetBool(ref changed);
					_contactType = header2.NotificationContactType;
				}

				if (_available != header2.Available)
				{
					SetBool(ref changed);
					_available = header2.Available;
				}

				// Don't check template for Initializer case.
				// Also don't check for template.RetryInterval so that we don't
				// break serialization in AFObject by setting a value.
				if (header2.RetryInterval == -1)
				{
					if (templateOrContactDefinition && _retryInterval.HasValue)
						SetBool(ref changed);
					_retryInterval = null;
				}
				else
				{
					// Positive header values are ticks. For example, 300000000 ticks becomes a
					// 30-second interval.
					TimeSpan interval = new TimeSpan(header2.RetryInterval);
					if (_retryInterval == null || _retryInterval.Value != interval)
					{
						SetBool(ref changed);
						_retryInterval = interval;
					}
				}

				// Don't check template for Initializer case.
				// Also don't check for template.EscalationTimeout so that we don't
				// break serialization in AFObject by setting a value.
				if (header2.EscalationTimeout == -1)
				{
					if (templateOrContactDefinition && _escalationTimeout.HasValue)
						SetBool(ref changed);
					_escalationTimeout = null;
				}
				else
				{
					TimeSpan timeout = new TimeSpan(header2.EscalationTimeout);
					if (_escalationTimeout == null || _escalationTimeout.Value != timeout)
					{
						SetBool(ref changed);
						_escalationTimeout = timeout;
					}
				}

				// Don't check template for Initializer case.
				// Also don't check for template.MaximumRetries so that we don't
				// break serialization in AFObject by setting a value.
				if (header2.MaximumRetries == -1)
				{
					if (templateOrContactDefinition && _maximumRetries != null)
						SetBool(ref changed);
					_maximumRetries = null;
				}
				else
				{
					if (_maximumRetries != header2.MaximumRetries)
					{
						SetBool(ref changed);
						_maximumRetries = header2.MaximumRetries;
					}
				}

				// Don't set a default if we've taken it from the template for the Initializer case or if we've had a defaults set
				// from a contact template in the regular case. Also don't check template for 
				// template.NotifyWhenInstanceEnded so that we don't break 
				// serialization in AFObject by setting a value we don't want.
				if ((_notifyWhenInstanceEnded.HasValue == false &&
					header2.NotifyWhenInstanceEndedValue != dcOverridableBool.None) ||
					(_notifyWhenInstanceEnded.HasValue == true &&
					((_notifyWhenInstanceEnded.Value == true &&
					header2.NotifyWhenInstanceEndedValue != dcOverridableBool.True) ||
					(_notifyWhenInstanceEnded.Value == false &&
					header2.NotifyWhenInstanceEndedValue != dcOverridableBool.False))))
				{
					// With an inherited source, None only clears an existing override. Without
					// one, every mismatch is applied directly.
					if (templateOrContactDefinition &&
						header2.NotifyWhenInstanceEndedValue == dcOverridableBool.None)
					{
						if (_notifyWhenInstanceEnded.HasValue)
						{
							SetBool(ref changed);
							_notifyWhenInstanceEnded = null;
						}
					}
					else
					{
						SetBool(ref changed);
						if (header2.NotifyWhenInstanceEndedValue == dcOverridableBool.None)
						{
							_notifyWhenInstanceEnded = null;
						}
						else if (header2.NotifyWhenInstanceEndedValue == dcOverridableBool.True)
						{
							_notifyWhenInstanceEnded = true;
						}
						else
						{
							_notifyWhenInstanceEnded = false;
						}
					}
				}

				// Don't check template for Initializer case.
				// Also don't check for template.MinAcknowledgements so that we don't
				// break serialization in AFObject by setting a value.
				if (header2.MinAcknowledgements == -1)
				{
					if (templateOrContactDefinition && _minAcknowledgements != null)
						SetBool(ref changed);
					_minAcknowledgements = null;
				}
				else
				{
					if (_minAcknowledgements != header2.MinAcknowledgements)
					{
						SetBool(ref changed);
						_minAcknowledgements = header2.MinAcknowledgements;
					}
				}

				// Plugin and Confstring need to be in the same lock since they
				// both need to be either different or same when accessing
				lock (this)
				{
					// The delivery channel ID and the config string are compared and replaced
					// under one lock so that a concurrent DeliveryChannel or DeliveryChannelPlugIn
					// getter never sees a new plug-in ID paired with the old config string. If the
					// local plug-in already has the incoming ID, the cached plug-in and channel
					// are kept and only the config string below may change.
					if (_deliveryChannelID != header2.DeliveryChannelID)
					{
						// The cached channel is dropped only when the new ID really names a
						// different plug-in. If the plug-in resolved from the template or
						// definition already has the incoming ID, the channel instance survives.
						if ((_deliveryChannelPlugIn == null) ||
							(header2.DeliveryChannelID == Guid.Empty) ||
							(_deliveryChannelPlugIn.ID != header2.DeliveryChannelID))
						{
							SetBool(ref changed);

							if (_deliveryChannel != null)
							{
								_deliveryChannel.IsDeleted = true;
								_deliveryChannel = null;
							}

							_deliveryChannelPlugIn = null;
							_deliveryChannelID = header2.DeliveryChannelID;
						}
					}

					// Don't check template for Initializer case, only local template set.
					// This is a best-effort approach and isn't guaranteed to handle parent delivery
					// channel changes properly.
					if (templateOrContactDefinition && _deliveryChannelPlugIn != null)
					{
						// A plug-in resolved earlier from the template or contact definition is
						// dropped when it no longer matches the source. The next
						// DeliveryChannelPlugIn get then resolves it again from the current
						// template or definition.
						AFNotificationContact parentDefinition = GetContactDefinition(true);
						if ((Template != null && Template.DeliveryChannelPlugIn != _deliveryChannelPlugIn) ||
							(parentDefinition != null && parentDefinition.DeliveryChannelPlugIn != _deliveryChannelPlugIn))
						{
							SetBool(ref changed);

							if (_deliveryChannel != null)
							{
								_deliveryChannel.IsDeleted = true;
								_deliveryChannel = null;
							}

							_deliveryChannelPlugIn = null;
						}
					}

					// The comparison passes true to StringCompare, the same flag used for the
					// description. A config string that differs only in the way that flag
					// tolerates does not count as a change.
					if (!AFSupport.StringCompare(_configString, header2.ConfigString, true))
					{
						SetBool(ref changed);
						_configString = header2.ConfigString;

						// Update the ConfigString on the plugin even if IsInitializing is false
						// We can get here when importing ConfigString with RegisterChildDelIfNew
						// IsInitializing will be true during import and will be updated when
						// FinishInitialize is called
						if (_deliveryChannel != null && _deliveryChannel.StartInitializing())
						{
							try
							{
								AFNotificationContact parentDefinition = GetContactDefinition(true);
								// A null local config string means "inherit". The live channel
								// then gets the definition's or the template's string, but only
								// when that source uses the same plug-in. Otherwise the channel
								// receives the local value, even if it is null.
								if (_configString == null && parentDefinition != null && parentDefinition.PlugInID == PlugInID)
								{
									_deliveryChannel.ConfigString = parentDefinition.ConfigString;
								}
								else if (_configString == null && Template != null && Template.PlugInID == PlugInID)
								{
									_deliveryChannel.ConfigString = Template.ConfigString;
								}
								else
								{
									_deliveryChannel.ConfigString = _configString;
								}
							}
							catch
							{
							}
							finally
							{
								_deliveryChannel.FinishInitializing();
							}
						}
					}
					// Override case where we want to go back to the template value
					//
					// Don't check for template for Initializer case. This is a best-effort 
					// approach and isn't guaranteed to handle template config strings exactly.
					else if (header2.ConfigString == null && templateOrContactDefinition && _deliveryChannel != null)
					{
						AFNotificationContact parentDefinition = GetContactDefinition(true);
						if ((Template != null && !AFSupport.StringCompare(Template.ConfigString, _deliveryChannel.ConfigString, true)) ||
							(parentDefinition != null && !AFSupport.StringCompare(parentDefinition.ConfigString, _deliveryChannel.ConfigString, true)))
						{
							SetBool(ref changed);
							if (_deliveryChannel.StartInitializing())
							{
								try
								{
									if (_configString == null && parentDefinition != null && parentDefinition.PlugInID == PlugInID)
										_deliveryChannel.ConfigString = parentDefinition.ConfigString;
									else if (_configString == null && Template != null && Template.PlugInID == PlugInID)
										_deliveryChannel.ConfigString = Template.ConfigString;
									else
										_deliveryChannel.ConfigString = _configString;
								}
								catch
								{
								}
								finally
								{
									_deliveryChannel.FinishInitializing();
								}
							}
						}
					}
				}
			}
			else if (ContactDefinition != null && ContactDefinition.IsDeleted)
			{
				// Update the status of the notification contact based on the status of
				// the contact definition
				SetBool(ref changed);
				IsDeleted = true;
			}
			return changed;
		}

		internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
		{
			bool changed = base.UpdateData(data, header, raiseEvents, inLoad);

			if (!IsDeleted)
			{
				CreateSubCollections();

				IdcNotificationObjectData notificationData = data as IdcNotificationObjectData;

				// If this notification contact is defined by a template, update the values from the template
				// and add the missing contacts to this collection from the template.
				AFNotificationContactTemplate template = GetTemplate(inLoad);
				// For a templated contact, missing sub-contacts come from the template and
				// existing ones are kept. Contacts defined by a definition load nothing here.
				if (template != null)
				{
					// This function will not overwrite existing contacts.
					template.CreateNotificationContacts(NotificationContacts, notificationData);
					// The data is null when an initializer adds elements.
					if (data != null)	// An initializer could cause elements to be added with a null data
						UpdateDataFromTemplate(data);
				}
				else if (IsDefinedByNotificationTemplate == false)
				{
					AFCollectionMode collectionMode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);
					if (_notificationContacts.Load(data, notificationData.NotificationContactDict, ID, collectionMode))
						SetBool(ref changed);
				}
			}
			return changed;
		}

		internal bool UpdateDataFromTemplate(IdcObjectData data)
		{
			bool changed = false;

			IdcNotificationObjectData notificationData = data as IdcNotificationObjectData;
			if (notificationData == null)
				return changed;

			// Only this contact's own header is applied, and it is forced even when marked 255.
			dcNotificationContact header = notificationData.FindNotificationContact(ID);
			if (header != null)
			{
				// This forces an update and ignores the lack of a template setting on this specific
				// notification contact when importing templates.
				changed = UpdateHeader(data, header, true);
			}

			return changed;
		}
		#endregion
	}
}
