/*
 * Represents a notification rule template as a cached, transactable and securable object. It holds
 * header fields (description, criteria, intervals, the create-enabled flag, the multi-trigger
 * option and a categories string), a target element template and a content example. The target and
 * the example are each kept as either a resolved object or a Guid. Categories, subscribers,
 * delivery formats and default delivery formats live in child collections built by
 * CreateSubCollections. Getters load the header or the full data through the shared AFTransactable
 * before reading fields, and setters wrap changes in an InitEventItems/RaiseEventItems pair after
 * AutoCheckOut. Static members find, load, check out and delete templates in batches through the
 * server proxy and the system manager's cache, resolving target references one layer deep; the
 * remaining code maps the object to XML/CSV import and export and to the dc data contracts used
 * for saving and refreshing.
 */
namespace OSIsoft.AF.Notification
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Linq;
	using System.Text;
	using OSIsoft.AF;
	using OSIsoft.AF.Asset;
	using OSIsoft.AF.Diagnostics;
	using OSIsoft.AF.PI;
	using OSIsoft.AF.Service;
	using OSIsoft.AF.Support;
	using OSIsoft.AF.Search;
	using OSIsoft.AF.Time;

	/// <summary>
	/// 	Defines a notification rule template.
	/// </summary>
	/// <remarks>
	/// A notification rule may define update criteria, an AFObject content example, 
	/// resend and non-repetition rules and a list of subscribers.
	/// </remarks>
	[Serializable]
	public sealed class AFNotificationRuleTemplate : AFObject, IAFTransactable, IAFChangedEvent, IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFCategories, IComparable<AFNotificationRuleTemplate>
	{
		static AFNotificationRuleTemplate()
		{
		}
		/// <summary>
		/// Backing field for None; it stays null until that property is first read and then holds
		/// the instance built there.
		/// </summary>
		private static AFNotificationRuleTemplate _none;

		//
		// private instance varaibles
		//
		private string _categoriesString;
		/// <summary>
		/// Raw criteria text; it may be null, and the Criteria getter turns null into an empty
		/// string through NonNullString.
		/// </summary>
		private string _criteria;
		private string _description;
		/// <summary>
		/// Holds either the resolved target AFElementTemplate, its Guid, or null for no target.
		/// TargetID reads the Guid out of either form, GetTarget and SetReferencedObjects replace a
		/// Guid with the cached object, and SetTarget and ImportAddReference store the object
		/// directly.
		/// </summary>
		private object _targetOrID;
		/// <summary>
		/// Same object-or-Guid scheme as _targetOrID, but for the content example;
		/// LoadContentExample turns a Guid into an object by looking it up under
		/// ContentExampleType.
		/// </summary>
		private object _exampleOrID;
		private bool _createEnabled;

		/// <summary>
		/// Left at the enum's default until a header or setter assigns it; export treats ByEvent as
		/// the value that need not be written.
		/// </summary>
		private AFMultiTriggerEventOption _multiTriggerEventOption;
		/// <summary>
		/// Stored as a TimeSpan but sent to the server as Ticks and exported as total seconds. For
		/// example, 90 seconds is exported as 90 and sent as 900,000,000 ticks.
		/// </summary>
		private TimeSpan _nonrepetitionInterval;
		private TimeSpan _resendInterval;

		//
		// child collections
		//
		private AFCategories _categories;
		/// <summary>
		/// Child collections are created by CreateSubCollections, not by field initializers, so a
		/// template built in load mode can see them null until that method runs.
		/// </summary>
		private AFDeliveryFormats _deliveryFormats;
		private AFNotificationRuleSubscribers _subscribers; // lazy

		//
		// common attributes.
		//
		private readonly AFTransactable _transactable;
		private readonly AFSecurity _security;
		/// <summary>
		/// Default format per delivery channel for this template; GetAllDefaultDeliveryFormats
		/// merges it with the system-wide defaults, and GetChanges sends it as a Guid array.
		/// </summary>
		private AFDefaultDeliveryFormats _defaultDeliveryFormats;

		#region XML/CSV column names
		/// <summary>
		/// Column names shared by XML and CSV import and export; the same keys are read from
		/// nodeValues in ImportNodeUpdate and used as deferred-change tags in ImportDeferred.
		/// </summary>
		private const string XML_DESCRIPTION_COL = "Description";
		private const string XML_CREATEENABLED_COL = "CreateEnabled";
		private const string XML_RESENDINTERVAL_COL = "ResendInterval";
		private const string XML_NONREPETITIONINTERVAL_COL = "NonrepetitionInterval";
		private const string XML_CRITERIA_COL = "Criteria";
		private const string XML_CONTENTEXAMPLE_COL = "ContentExample";
		/// <summary>
		/// Internal because other types also read this column name; the ContentExample setter
		/// passes it as the parameter name when verifying the database.
		/// </summary>
		internal const string XML_TARGET_COL = "Target";
		private const string XML_MULTITRIGGEREVENTOPTION_COL = "MultiTriggerEventOption";
		/// <summary>
		/// This column carries the default delivery format paths joined by ';', as written by
		/// InternalExportDefaultDeliveryChannels and split on ';' during import.
		/// </summary>
		private const string XML_DEFAULTDELIVERYFORMATS_COL = "DefaultDeliveryFormat";
		#endregion

		#region IAFSecurable

		/// <summary>
		/// Identity of the content example, used by LoadContentExample to look up a stored Guid.
		/// SetContentExample sets it from the example, and UpdateHeaderImplementation sets it from
		/// the header's byte value.
		/// </summary>
		internal AFIdentity ContentExampleType { get; set; }

		internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

		internal override AFIdentity StorageForIdentity
		{
			// Always reports the notification rule template identity, whatever the object's state.
			get { return AFIdentity.NotificationRuleTemplate; }
		}

		internal override bool StorageForIsDeleted { get; set; }

		internal sealed override AFName StorageForName { get; set; }

		#endregion

		#region Constructors & Initialization

		/// <summary>
		/// Initializes a new instance of the <see cref="AFNotificationRuleTemplate"/> class.
		/// </summary>
		/// <remarks>
		/// Initializes the AFNotificationRuleTemplate with the friendly name "*"
		/// </remarks>
		public AFNotificationRuleTemplate()
			: this("*", null, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AFNotificationRuleTemplate"/> class.
		/// This constructor does not connect on the server, therefore the object is saved
		/// only when its member function <see cref="PISystem.CheckIn()"/> method is called.
		/// </summary>
		/// <param name="name">The name of the AFNotificationRuleTemplate.</param>
		/// <param name="target">The target AFElement template to check whether the notification is valid.</param>
		/// <param name="createEnabled">If true, the notification rule created from this template is enabled by default.</param>
		public AFNotificationRuleTemplate(string name, AFElementTemplate target = null, bool createEnabled = false)
			: this(AFGuid.NewGuid(AFIdentity.NotificationRuleTemplate, null), name, target, createEnabled, false)
		{
		}

		/// <summary>
		/// Shared constructor for the public constructors, for Create when the header is of another
		/// type, and for None. The name is trimmed, and the database is taken from the target when
		/// the target has one. When not in load, the object is registered in the manager's cache
		/// and checked out before its child collections exist, and only then is it added to the
		/// target's template list.
		/// </summary>
		internal AFNotificationRuleTemplate(System.Guid id, string name, AFElementTemplate target, bool createEnabled, bool inLoad)
			: base(id)
		{
			// This runs before _transactable is assigned at the next lines, which is why Load,
			// LoadHeader and IsLoaded tolerate a null _transactable.
			StorageForName = AFName.Create(this, AFSupport.TrimString(name), inLoad);
			if (target != null && target.Database != null)
				MyDatabase = target.Database;

			_transactable = new AFTransactable(this, inLoad, false);
			_security = new AFSecurity(this);
			_createEnabled = createEnabled;

			// Only objects created locally register themselves and check out here; objects built
			// from server data get cached by the Create overloads through AddObjectOrUseExisting.
			if (!inLoad)
			{
				PISystem system = PISystem;
				if (system != null)
					system.Manager.NotificationRuleTemplates.AddObject(this);

				// add it to checked out items collection also
				CheckOut();
			}

			// all sub-collections
			CreateSubCollections();

			// Linking to the target comes last so that the sub-collections and the check-out
			// already exist when the target's collection receives this template.
			if (!inLoad && target != null)
				target.NotificationRuleTemplates.Add(this);
		}

		/// <summary>
		/// Constructor used for templates created inside a parent collection. In load mode it
		/// neither checks out nor creates sub-collections; those are left for CreateSubCollections,
		/// which UpdateData calls.
		/// </summary>
		private AFNotificationRuleTemplate(AFCollection parentCollection, System.Guid id, string name, bool createEnabled, bool inLoad)
			: base(parentCollection, id)
		{
			StorageForName = AFName.Create(this, name, inLoad);

			_transactable = new AFTransactable(this);
			_security = new AFSecurity(this);
			_createEnabled = createEnabled;

			if (!inLoad)
			{
				// add it to CheckedOutItems also
				CheckOut();

				CreateSubCollections();
			}
		}

		/// <summary>
		/// Builds an instance from a server header without checking it out or caching it. The
		/// database is resolved from the header's DatabaseID at the query date, and fullLoad tells
		/// the transactable whether full data, not just the header, is arriving.
		/// </summary>
		private AFNotificationRuleTemplate(PISystem system, dcNotificationRuleTemplateHeader header, AFTime queryDate, bool fullLoad)
			: base(header.ID)
		{
			StorageForName = AFName.Create(header.Name);

			SetMyDatabase(system, header.DatabaseID, queryDate);

			_transactable = new AFTransactable(this, true, fullLoad);
			_security = new AFSecurity(this);
		}

		/// <summary>
		/// The caller must use the returned object: when the system cache already holds a template
		/// with this ID, that existing instance comes back and the new one is dropped.
		/// </summary>
		internal static AFNotificationRuleTemplate Create(AFCollection parentCollection, System.Guid id, string name, bool createEnabled, bool inLoad)
		{
			AFNotificationRuleTemplate newObject = new AFNotificationRuleTemplate(parentCollection, id, name, createEnabled, inLoad);
			PISystem system = newObject.PISystem;
			return system == null ? newObject : system.Manager.NotificationRuleTemplates.AddObjectOrUseExisting(newObject);
		}

		/// <summary>
		/// Builds a template from server data. data may be null when only a header is known, and
		/// fullLoad then selects UpdateHeader over UpdateData. A header of another type falls back
		/// to the generic constructor in load mode. A SecurityException yields null when no
		/// database was passed; FindNotificationRuleTemplate and LoadReferencedObjects pass null,
		/// so templates the caller may not read simply come back as null there.
		/// </summary>
		internal static AFNotificationRuleTemplate Create(PISystem system, AFDatabase database, AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header, AFTime queryDate)
		{
			dcNotificationRuleTemplate notificationRuleTemplate = data as dcNotificationRuleTemplate;
			dcNotificationRuleTemplateHeader notificationRuleTemplateHeader = header as dcNotificationRuleTemplateHeader;
			bool fullLoad = (notificationRuleTemplate != null);

			AFNotificationRuleTemplate newObject = null;
			try
			{
				if (notificationRuleTemplateHeader == null)
				{
					newObject = new AFNotificationRuleTemplate(header.UniqueID, header.Name, null, false, true);
				}
				else
				{
					newObject = new AFNotificationRuleTemplate(system, notificationRuleTemplateHeader, queryDate, fullLoad);
				}
			}
			catch (System.Security.SecurityException)
			{
				if (database == null)
					return null;

				throw;
			}

			// Sub-collections must exist before UpdateData or UpdateHeader fills them, because the
			// header-based constructor does not create them.
			newObject.CreateSubCollections();

			// Database, system and parent are filled in only where the constructor left them
			// unset, so values resolved from the header take priority.
			if (newObject.Database == null)
				newObject.MyDatabase = database;

			if (newObject.PISystem == null)
				newObject.PISystem = system;

			if (parentCollection != null)
				newObject.MyParentCollection = parentCollection;

			if (fullLoad)
				newObject.UpdateData(data, header, false, true);
			else
				newObject.UpdateHeader(data, header);

			// add to cache
			return system.Manager.NotificationRuleTemplates.AddObjectOrUseExisting(newObject);
		}

		/// <summary>
		/// Idempotent: each collection is created only while still null. This makes repeated calls
		/// from the constructors, Create and UpdateData keep whatever each collection already
		/// holds.
		/// </summary>
		private void CreateSubCollections()
		{
			if (_categories == null)
				_categories = new AFCategories(AFCollectionType.RefSubCollection, this);

			if (_subscribers == null)
				_subscribers = new AFNotificationRuleSubscribers(this);

			if (_deliveryFormats == null)
				_deliveryFormats = new AFDeliveryFormats(this);

			if (_defaultDeliveryFormats == null)
				_defaultDeliveryFormats = new AFDefaultDeliveryFormats(this);
		}

		#endregion

		#region Public properties & member functions

		//
		// Public Properties
		//

		/// <summary>
		/// Gets the parent <see cref="T:OSIsoft.AF.AFDatabase"/> object.
		/// </summary>
		public AFDatabase Database
		{
			[DebuggerStepThrough]
			get { return this.MyDatabase; }
		}

		/// <summary>
		/// 	Gets or sets the friendly name of this object.
		/// </summary>
		/// <remarks>
		/// SetMyName() does not checkout and save the changes. Checkout has to be called before calling
		/// SetMyName(), and changes have to be saved after.
		/// </remarks>
		public string Name
		{
			[DebuggerStepThrough]
			get { return this.MyName; }
			set { this.MyName = value; }
		}

		/// <summary>
		/// The getter loads the header without the deleted check, so the name of a deleted template
		/// can still be read. The setter trims the value, and when a target's base template exists
		/// it also updates notification rules auto-created on elements. The rename itself does not
		/// check out; see the remarks on Name.
		/// </summary>
		internal override string MyName
		{
			[DebuggerStepThrough]
			get
			{
				LoadHeader(false);
				return base.MyName;
			}
			set
			{
				value = AFSupport.TrimString(value);
				// The comparison runs after trimming, so assigning "  Alarm " to a template named
				// "Alarm" changes nothing and raises no events.
				if (this.MyName != value)
				{
					bool raiseEventItems = InitEventItems();
					try
					{
						// keep the old name before renaming
						string oldName = MyName;
						base.MyName = value;

						if (this.PISystem != null)
						{
							// if this object is referenced by any element template or this is an ElementTemplate object name,
							// those element templates will need updates
							if (Target != null && Target.BaseTemplate != null)
							{
								// The result is indexed by both the old and the new name. The two
								// entries are passed as the before and after templates when
								// refreshing the rules auto-created on elements of Target.
								AFNamedCollectionList<AFNotificationRuleTemplate> targetTemplates = Target.BaseTemplate.FindTargetedTemplatesByName<AFNotificationRuleTemplate>(oldName, MyName);
								this.PISystem.Manager.UpdateAutoCreatedObjectsForElements(typeof(AFNotificationRule), targetTemplates[oldName], targetTemplates[MyName], Target, null, false);
							}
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
		/// 	Gets or sets the description for this object.
		/// </summary>
		public string Description
		{
			// Loads the header with the deleted check before reading the field, and maps a null
			// description to an empty string.
			[DebuggerStepThrough]
			get
			{
				LoadHeader(true);
				return NonNullString(_description);
			}

			set
			{
				// The comparison goes through the getter, which loads the header and maps null to
				// empty. So assigning null over an empty description still passes this check and
				// stores null.
				if (this.Description != value)
				{
					ValidateDescription(value);
					// The flag from InitEventItems is handed back to RaiseEventItems in the
					// finally block, so the pair stays matched even when validation-free steps
					// such as AutoCheckOut throw. Every setter in this class uses the same
					// pattern.
					bool raiseEventItems = InitEventItems();
					try
					{
						// The object is checked out before the field changes; the same order holds
						// in every setter here.
						AutoCheckOut();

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
		/// 	Gets the collection of categories that this object is assigned to.
		/// </summary>
		public AFCategories Categories
		{
			// Needs a full load, not just the header, because categories arrive with the full
			// data.
			[DebuggerStepThrough]
			get { Load(); return _categories; }
		}

		/// <summary>
		/// 	Gets the string representation of all categories that this object is assigned to.
		/// </summary>
		public string CategoriesString
		{
			// Before a full load, returns the string cached from the header, which avoids loading
			// the whole object. After a full load, builds the string from the Categories
			// collection so that unsaved category edits show up.
			get
			{
				LoadHeader(true);
				if (!this.AFTransactable.IsLoaded)
				{
					return NonNullString(_categoriesString);
				}
				else
				{
					return AF.AFCategory.BuildCategoryString(Categories);
				}
			}
		}

		/// <summary>
		/// Gets or sets the multi-trigger event option for the AFNotificationRules derived from this AFNotificationRuleTemplate.
		/// </summary>
		public AFMultiTriggerEventOption MultiTriggerEventOption
		{
			get
			{
				LoadHeader(true);
				return _multiTriggerEventOption;
			}
			set
			{
				// The comparison reads through the getter, so the header is loaded before the old
				// and new values are compared.
				if (this.MultiTriggerEventOption != value)
				{
					bool raiseEventItems = InitEventItems();
					try
					{
						AutoCheckOut();

						_multiTriggerEventOption = value;
					}
					finally
					{
						RaiseEventItems(raiseEventItems);
					}
				}
			}
		}

        //
        // Public Child Collections
        //
        /// <summary>
        /// 	Gets or sets the criteria used by the AFNotificationRules derived from this AFNotificationRuleTemplate.
        /// </summary>
        public string Criteria
        {
            // Same lazy header load and null-to-empty mapping as Description.
            get
            {
				LoadHeader(true);
				return NonNullString(_criteria);
            }

            set
            {
                // Unlike Description, the new text is not validated before checkout; any string,
                // null included, is accepted.
                if (this.Criteria != value)
                {
					bool raiseEventItems = InitEventItems();
					try
					{
						AutoCheckOut();

						_criteria = value;
					}
					finally
					{
						RaiseEventItems(raiseEventItems);
					}
                }
            }
        }

        /// <summary>
        /// 	Gets the collection of notification rule subscribers.
        /// </summary>
        public AFNotificationRuleSubscribers Subscribers
		{
			[DebuggerStepThrough]
			get { return GetNotificationRuleSubscribers(false); }
        }

		/// <summary>
		/// With inLoad true, Load is skipped so that code running during a load can reach the
		/// collection without starting another load. The field is then returned as it is and may
		/// still be null.
		/// </summary>
		internal AFNotificationRuleSubscribers GetNotificationRuleSubscribers(bool inLoad)
		{
			if (!inLoad)
			{
				Load();
			}
			return _subscribers;
		}

		/// <summary>
		/// 	Gets the collection of notification rule delivery formats.
		/// </summary>
		public AFDeliveryFormats DeliveryFormats
		{
			get { return GetNotificationRuleDeliveryFormats(false); }
		}

		/// <summary>
		/// Same inLoad rule as GetNotificationRuleSubscribers, for the delivery formats collection.
		/// </summary>
		private AFDeliveryFormats GetNotificationRuleDeliveryFormats(bool inLoad)
		{
			if (!inLoad)
			{
				Load();
			}
			return _deliveryFormats;
		}

		/// <summary>
		/// 	Gets the collection of notification rule default delivery formats.
		/// </summary>
		public AFDefaultDeliveryFormats DefaultDeliveryFormats
		{
			// Forces a full load because default delivery formats come only with the full data.
			get { Load(); return _defaultDeliveryFormats; }
		}

		/// <summary>
		/// 	Gets a list of all AFDeliveryFormat including the notification rule internal ones <see cref="AFNotificationRuleTemplate.DeliveryFormats"/> 
		/// 	and the system-wide include ones <see cref="OSIsoft.AF.PISystem.DeliveryFormats"/>.
		/// </summary>
		/// <param name="deliveryChannelPlugIn">The plug-in for which to get delivery formats.</param>
		/// <returns>A collection of all the delivery formats.</returns>
		public AFNamedCollectionList<AFDeliveryFormat> GetAllDeliveryFormats(AFPlugIn deliveryChannelPlugIn = null)
		{
			// Wraps the formats returned by the DeliveryFormats collection for the given plug-in
			// (null passes through unchanged) in a new read-only list, so callers cannot add to
			// it.
			return new AFNamedCollectionList<AFDeliveryFormat>(AFIdentity.DeliveryFormat, AFCollectionType.NoAutoCheckOutUserDefined, DeliveryFormats.GetAllDeliveryFormats(deliveryChannelPlugIn), null) { IsReadOnly = true };
		}

		/// <summary>
		/// 	Gets an instance of AFDefaultDeliveryFormats that represents all of the 
		/// 	default delivery formats <see cref="AFNotificationRuleTemplate.DefaultDeliveryFormats"/> 
		/// 	and the system-wide defaults <see cref="OSIsoft.AF.PISystem.DefaultDeliveryFormats"/>.
		/// </summary>
		/// <returns>An object representing all default delivery formats for this object.</returns>
		public AFDefaultDeliveryFormats GetAllDefaultDeliveryFormats()
		{
			// always construct a new instance
			AFDefaultDeliveryFormats retval = new AFDefaultDeliveryFormats();

			// add entries from the rule template first
			foreach (AFDeliveryFormat deliveryFormat in DefaultDeliveryFormats)
			{
				// must be a member of DeliveryFormats collection
				if (!deliveryFormat.IsDeleted)
				{
					// it is ok to have duplicates b/c AFDefaultDeliveryFormats is using a 
					// dictionary; however, have to check for IsDeleted because they are
					// not reflected in DefaultDeliveryFormats.
					retval[deliveryFormat.DeliveryChannelPlugIn] = deliveryFormat;
				}
			}

			// insert any server-wide default if it is not present in the notification rule template
			if (PISystem != null)
			{
				// Only channels without a template-level default get the system-wide one. For
				// example, if the template has a default only for plug-in P1 and the system has
				// defaults for P1 and P2, the result holds the template's P1 format and the
				// system's P2 format.
				foreach (AFPlugIn plugIn in PISystem.DeliveryChannelPlugIns)
				{
					// System formats are looked up by the plug-in's ID, and deleted or missing
					// ones are skipped.
					AFDeliveryFormat deliveryFormat = PISystem.DeliveryFormats[plugIn.ID];
					if (deliveryFormat != null && !deliveryFormat.IsDeleted && retval[plugIn] == null)
						retval[plugIn] = deliveryFormat;
				}
			}

			// The result is a fresh snapshot each call and is marked read-only; changes must go
			// through DefaultDeliveryFormats.
			retval.IsReadOnly = true;
			return retval;
		}

		/// <summary>
		/// 	Gets or sets the value of non-repetition interval.
		/// </summary>
		public TimeSpan NonrepetitionInterval
		{
			get
			{
				LoadHeader(true);
				return _nonrepetitionInterval;
			}

			set
			{
				// Compared through the getter after a header load; the value is stored as given,
				// with no range check, so negative intervals are accepted.
				if (this.NonrepetitionInterval != value)
				{
					bool raiseEventItems = InitEventItems();
					try
					{
						AutoCheckOut();

						_nonrepetitionInterval = value;
					}
					finally
					{
						RaiseEventItems(raiseEventItems);
					}
				}
			}
		}

		/// <summary>
		/// 	Gets or sets the value of resend interval.
		/// </summary>
		public TimeSpan ResendInterval
		{
			get
			{
				LoadHeader(true);
				return _resendInterval;
			}

			set
			{
				// Same pattern as NonrepetitionInterval: no range check, and the change is
				// recorded only when it differs from the loaded value.
				if (this.ResendInterval != value)
				{
					bool raiseEventItems = InitEventItems();
					try
					{
						AutoCheckOut();

						_resendInterval = value;
					}
					finally
					{
						RaiseEventItems(raiseEventItems);
					}
				}
			}
		}

		/// <summary>
		/// 	Gets or sets the content example for the AFNotificationRules derived from this AFNotificationRuleTemplate.
		/// </summary>
		public AFObject ContentExample
		{
			get
			{
				// Loads the header and then resolves the stored example, re-finding it when the
				// cached object is stale; see LoadContentExample.
				return GetContentExample(false);
			}

			set
			{
				// object.Equals handles nulls on both sides, so clearing an already empty example
				// does nothing.
				if (!object.Equals(this.ContentExample, value))
				{
					// Checks the new example against this template's database before anything is
					// checked out.
					AFObject.VerifyDatabaseParameter<AFObject>(AFNotificationRuleTemplate.XML_TARGET_COL, this.Database, value);
					bool raiseEventItems = InitEventItems();
					try
					{
						AutoCheckOut();
						SetContentExample(value);
					}
					finally
					{
						RaiseEventItems(raiseEventItems);
					}
				}
			}
		}

		/// <summary>
		/// 	Gets the target template to check whether the notification is valid.
		/// </summary>
		public AFElementTemplate Target
		{
			[DebuggerStepThrough]
			get { return GetTarget(false); }
		}
		
		/// <summary>
		/// 	Returns true if a target is set.
		/// </summary>
		public bool HasTarget
		{
			// Only tests the stored ID and does not resolve the template, so it stays true even
			// when the target can no longer be found.
			get
			{
				LoadHeader(true);
				return this.TargetID != System.Guid.Empty;
			}
		}

		/// <summary>
		/// 	Gets or sets the CreateEnabled Boolean value. If true, the notification rules created from this AFNotificationRuleTemplate are enabled by default.
		/// </summary>
		public bool CreateEnabled
		{
			get
			{
				LoadHeader(true);
				return _createEnabled;
			}

			set
			{
				// The field is compared directly here; the getter is not used.
				if (_createEnabled != value)
				{
					bool raiseEventItems = InitEventItems();
					try
					{
						AutoCheckOut();

						_createEnabled = value;

						// need to look through all elements
						PISystem system = PISystem;
						// Rules derived from this template are updated through the manager only
						// when the template belongs to a PISystem; a detached template just stores
						// the flag.
						if (system != null)
							system.Manager.UpdateEnabledNotificationRules(this);
					}
					finally
					{
						RaiseEventItems(raiseEventItems);
					}
				}
			}
		}

		/// <summary>
		/// 	Deletes this AFNotificationRuleTemplate object.
		/// </summary>
		public void Delete()
		{
			// The header is loaded without the deleted check so that an already deleted template
			// can reach the IsDeleted test below. Deleting twice is then a no-op.
			LoadHeader(false);

			if (IsDeleted)
				return;

			bool raiseEventItems = InitEventItems();
			try
			{
				// Permission is checked before the checkout, so a caller without delete rights
				// does not leave the object checked out.
				CheckDeletePermission();

				AutoCheckOut();

				// The target element template owns the template when there is one; otherwise the
				// database is treated as its parent for the delete event.
				AFObject parent = this.Target;
				if (parent == null)
					parent = this.Database;
				// fullDelete is true, so the DeleteItem override also removes the notification
				// rules derived from this template.
				DeleteItem(parent, true, false, true, false);
			}
			finally
			{
				RaiseEventItems(raiseEventItems);
			}
		}

        #endregion
                
        #region Notification

        /// <summary>
		/// 	An event issued when an attribute of this object changes.
		/// </summary>
		public event EventHandler<AFChangedEventArgs> Changed
		{
			[DebuggerStepThrough]
			add
			{
				// Handlers are stored on the shared transactable, which raises the change events;
				// the registration is traced only when event tracing is on.
				_transactable.Changed += value;
				if (AFETWTrace.IsEventsEnabled)
					_transactable.WriteAddChangedEventHandler(value);
			}
			[DebuggerStepThrough]
			remove
			{
				_transactable.Changed -= value;
				if (AFETWTrace.IsEventsEnabled)
					_transactable.WriteRemoveChangedEventHandler(value);
			}
		}

		#endregion

		#region IAFTransactable

		internal override AFTransactable AFTransactable
		{
			get { return _transactable; }
		}

		/// <summary>
		/// Indicates whether this is a system defined object or not.
		/// </summary>
		/// <value>True, if this is a system defined object; Otherwise, false.</value>
		bool IAFTransactable.IsSystemDefined
		{
			get
			{
				return _transactable.IsSystemDefined;
			}
		}

		/// <summary>
		/// Indicates whether this is a new object or not.
		/// </summary>
		/// <value>True, if this is a new object; Otherwise, false.</value>
		public bool IsNew
		{
			get { return _transactable.IsNew; }
		}

		/// <summary>
		/// Indicates whether the object is dirty or not.
		/// </summary>
		/// <value>True, if this object is dirty; Otherwise, false.</value>
		public bool IsDirty
		{
			get { return _transactable.IsDirty; }
		}

		/// <summary>
		/// Gets the create date time of this object.
		/// </summary>
		AFTime IAFTransactable.CreationDate
		{
			get { return _transactable.CreationDate; }
		}

		/// <summary>
		/// Gets the last modified date time of this object. 
		/// </summary>
		AFTime IAFTransactable.ModifyDate
		{
			get { return _transactable.ModifyDate;}
		}

		/// <summary>
		/// Gets the revision number of this object
		/// </summary>
		int IAFTransactable.RevisionNumber
		{
			get { return _transactable.RevisionNumber; }
		}

		/// <summary>
		/// Provides checkout information to the current checked-out object.
		/// </summary>
		public AFCheckOutInfo CheckOutInfo
		{
			get { return _transactable.CheckOutInfo; }
		}

		/// <summary>
		/// Saves changes to a list of checked-out objects to the server.  All children are saved also.
		/// </summary>
		/// <seealso cref="UndoCheckOut(bool)"/>
		public void CheckIn()
		{
			_transactable.CheckIn();
		}

		/// <summary>
		/// Checks out a given object along with all of its children.
		/// </summary>
		/// <returns>The true if the object have been checked out or false otherwise
		/// for objects that do not support the IAFTransactable interface (e.g. AFDataReference).</returns>
		public bool CheckOut()
		{
			return _transactable.CheckOut();
		}

		/// <summary>
		/// Discards all changes made to the given object.  All children are undone also.
		/// </summary>
		/// <param name="force">If <c>true</c>, the object will be undone even if
		/// the object is checked out to other users.  Otherwise, an exception will be thrown if
		/// the object is not checked out to me. </param>
		public void UndoCheckOut(bool force)
		{
			// The current target is read without loading and passed as context. This lets
			// AfterUndoCheckOut compare it with the target restored by the undo.
			_transactable.UndoCheckOut(force, GetTarget(true));
		}

		/// <summary>
		/// Commits changes in the sandbox of the current AFSDK session. This is similar to
		/// PISystem.CheckIn. If this instance is checked out by current AFSDK session, this
		/// method only changes the local copy of this first instance. It does not change
		/// the server cache or database.
		/// </summary>
		public void ApplyChanges()
		{
			_transactable.ApplyChanges();
		}

		/// <summary>
		/// Refreshes the AFObject with latest changes stored on the server. Note that this does not refresh any child AFObject.
		/// </summary>
		public void Refresh()
		{
			_transactable.Refresh(false, false);
		}

		/// <summary>
		/// context is the target that was in effect before the undo. If the undo restored a
		/// different target, this template moves between the two templates' lists. For example,
		/// retargeting from T1 to T2 and then undoing gives context T2 and a restored target T1:
		/// the template is removed from T2 and re-added to T1. A deleted template counts as having
		/// no target.
		/// </summary>
		internal override void AfterUndoCheckOut(bool databaseLevel, bool updateCheckedOutItems, bool force, object context)
		{
			base.AfterUndoCheckOut(databaseLevel, updateCheckedOutItems, force, context);

			AFElementTemplate oldTarget = context as AFElementTemplate;
			AFElementTemplate newTarget = (IsDeleted) ? null : GetTarget(false);

			if (oldTarget != newTarget)
			{
				if (oldTarget != null && !oldTarget.IsDeleted)
					oldTarget.RemoveNotificationRuleTemplate(this, null, true);

				if (newTarget != null && !newTarget.IsDeleted)
					newTarget.AddNotificationRuleTemplate(this, true);
			}

			// Derived rules are refreshed afterwards; changes are applied immediately only when
			// the undo was not done at database level.
			RefreshNotificationRules(!databaseLevel);
		}

		internal override void AfterRefresh(bool wasUpdated)
		{
			base.AfterRefresh(wasUpdated);

			// Derived rules are refreshed only when the refresh actually changed this template.
			if (wasUpdated)
				RefreshNotificationRules(true);
		}

		private void RefreshNotificationRules(bool applyChanges)
		{
			PISystem system = PISystem;
			if (system != null)
			{
				try
				{
					// FinishRefreshTransactableItems runs in finally, so the manager's refresh
					// bookkeeping completes even if refreshing the rules throws.
					system.Manager.NotificationRules.RefreshNotificationRules(this);
				}
				finally
				{
					system.Manager.FinishRefreshTransactableItems(applyChanges);
				}
			}
		}

		internal override void UpdateChangedItem(AFProcessChangesList.ProcessMode mode, DateTime modifyDate)
		{
			// The flags are read before the base update runs, so the decision reflects the state
			// before the changes were processed. A template that is still new never triggers the
			// rule refresh.
			bool hadChanges = IsDirty && !IsNew;
			base.UpdateChangedItem(mode, modifyDate);

			// still checked out
			if (this.PISystem != null && hadChanges)
				this.PISystem.Manager.NotificationRules.RefreshNotificationRules(this);
		}

		/// <summary>
		/// Guards against a null _transactable because members can be reached from the constructor
		/// before that field is assigned.
		/// </summary>
		internal bool IsLoaded
		{
			get { return _transactable == null ? false : _transactable.IsLoaded; }
		}

		[DebuggerStepThrough]
		private void Load()
		{
			if (_transactable != null)
				_transactable.Load();
		}

		[DebuggerStepThrough]
		private void LoadHeader(bool checkDeleted)
		{
			if (_transactable != null)
				_transactable.LoadHeader(checkDeleted);
		}

		/// <summary>
		/// Re-keys this template in the target's list only when that list is loaded; an unloaded
		/// list will read the new ID when it loads.
		/// </summary>
		internal override void UpdateIdInParentCollection(System.Guid oldId, System.Guid newId)
		{
			AFElementTemplate target = this.GetTarget(true);
			if (target != null && target.IsNotificationTemplatesLoaded)
				target.NotificationRuleTemplates.ChangeItemId(this, oldId, newId);
		}

		internal override void ReloadParents(bool removeReference, object context)
		{
			ReloadParents(GetTarget(true));
		}

		/// <summary>
		/// Resets the loaded list's update marker on the target so it gets reloaded; targets whose
		/// list was never loaded are left alone.
		/// </summary>
		internal static void ReloadParents(AFElementTemplate target)
		{
			if (target != null && target.IsNotificationTemplatesLoaded)
				target.NotificationRuleTemplates.ResetLastCollUpdate();
		}

		internal override AFSecurity AFSecurity
		{
			get { return _security; }
		}

		/// <summary>
		/// Security info arrives with the header (UpdateHeaderImplementation passes it to
		/// _security), so loading the header is enough.
		/// </summary>
		internal override void LoadSecurity()
		{
			LoadHeader(true);
		}

		/// <summary>
		/// Gets the security for this object.
		/// </summary>
		public AFSecurity Security
		{
			[DebuggerStepThrough]
			get { LoadHeader(true); return _security; }
		}

		[DebuggerStepThrough]
		public AFSecurity GetSecurity(AFSecurityItem securityItem)
		{
			// Only the default security item exists for this type; any other item yields null.
			if (securityItem != AFSecurityItem.Default)
				return null;

			return Security;
		}

		#endregion

		#region Static Template Methods

		/// <summary>
		/// Resolves a rule's template reference, held as an object or a Guid, and writes the
		/// resolved object back through templateOrID. A deleted cached template is re-found by ID
		/// outside load; if that fails, the deleted object itself is returned. A Guid is tried
		/// first with the latest version and then at the owner's query date. If neither finds it,
		/// the owner is marked deleted and, outside load, an InvalidOperationException is thrown.
		/// An empty Guid or any other type gives null.
		/// </summary>
		internal static AFNotificationRuleTemplate GetTemplate(AFNotificationRule owner, ref object templateOrID, bool inLoad)
		{
			if (owner == null || templateOrID == null)
				return null;

			AFDatabase database = owner.MyDatabase;
			AFNotificationRuleTemplate template = templateOrID as AFNotificationRuleTemplate;
			if (!inLoad && template != null && template.IsDeleted && database != null)
			{
				// The lookup uses a null query date, and the resolved object replaces the stale
				// one in the owner's reference.
				template = FindNotificationRuleTemplate(owner.PISystem, template.ID, null);
				if (template != null)
				{
					templateOrID = template;
					return template;
				}
			}
			if (template != null)
				return template;

			if (templateOrID is Guid)
			{
				Guid templateID = (Guid)templateOrID;
				if (templateID != System.Guid.Empty)
				{
					if (owner.PISystem != null)
						template = AFNotificationRuleTemplate.FindNotificationRuleTemplate(owner.PISystem, templateID);
					if (template == null && owner.PISystem != null)
					{
						AFTime queryDate = AFVersion.GetQueryDate(owner);
						template = AFNotificationRuleTemplate.FindNotificationRuleTemplate(owner.PISystem, templateID, queryDate);
					}
					if (template != null)
					{
						templateOrID = template;
						return template;
					}

					// The owner is marked deleted even in load mode, where no exception follows.
					owner.IsDeleted = true;
					if (!inLoad)
						throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_OBJECT_DELETED, owner.MyName));
				}
			}

			return null;
		}


        /// <summary>
		/// 	Changes the name of an existing AF child object.
		/// </summary>
		/// <param name="oldName">Current name of the object</param>
		/// <param name="newName">New object name.</param>
        /// <param name="force">If true, the AF child object will be removed immediately. Currently not used and internal</param>
        /// <param name="inLoad">If true, do not cause other properties to be loaded. Currently not used and internal</param>
		protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
		{
			// Only the key in the parent collection changes; a template without a parent
			// collection is renamed through MyName alone.
			AFNotificationRuleTemplates ruleTemplates = ParentCollection<AFNotificationRuleTemplates>();
			if (ruleTemplates != null)
				ruleTemplates.ChangeItemName(this, newName);
		}

        /// <summary>
        /// Implements actual checking for name in parent collection, including possible otherwise case
        /// sensitivity valiation by AF database.
        /// </summary>
        /// <param name="newName">The name of a new object being added.</param>
        protected override void ValidateNameInParentCollection(string newName)
        {
			// Validation goes against the parent template collection; "name" is the parameter name
			// reported on failure.
			ValidateName<AFNotificationRuleTemplate>(ParentCollection<AFNotificationRuleTemplates>(), newName, "name");
        }

		internal override void DeleteItem(AFObject parent, bool raiseParentEvent, bool inLoad, bool fullDelete, bool setDirty)
		{
			// On a full delete, the derived notification rules are removed before the template
			// leaves its target's list.
			if (fullDelete && this.PISystem != null)
				this.PISystem.Manager.NotificationRules.DeleteNotificationRules(this);

			// In load mode the target's list is left untouched; the batch delete path uses this
			// after the server has already deleted the template.
			if (!inLoad)
			{
				AFElementTemplate target = this.GetTarget(true);
				if (target != null)
					target.RemoveNotificationRuleTemplate(this, null, false);
			}

			base.DeleteItem(parent, raiseParentEvent, inLoad, fullDelete, setDirty);
		}

		/// <summary>
		/// The getter returns the Guid whether the example is stored as an ID or as an object, and
		/// an empty Guid when none is set. The setter clears the field for an empty Guid and
		/// otherwise replaces it only when the ID differs. This keeps an already resolved object
		/// with the same ID instead of downgrading it to a Guid.
		/// </summary>
		private System.Guid ContentExampleID
		{
			get
			{
				object example = _exampleOrID;
				if (example is System.Guid)
					return (System.Guid)example;

				AFObject obj = example as AFObject;
				return (obj != null) ? obj.ID : System.Guid.Empty;
			}
			set
			{
				if (value == System.Guid.Empty)
				{
					_exampleOrID = null;
				}
				else if (ContentExampleID != value)
				{
					_exampleOrID = value;
				}
			}
		}

		private AFObject GetContentExample(bool inLoad)
		{
			// In load mode the header is not loaded, so this can run while the header itself is
			// being applied.
			if (!inLoad)
				LoadHeader(true);
			return LoadContentExample(true, inLoad);
		}

		private AFObject LoadContentExample(bool fullLoad, bool inLoad)
		{
			AFObject obj = _exampleOrID as AFObject;
			// A cached example that is deleted, or that belongs to another version than this
			// template's query date, is replaced by its ID so that it is looked up again below at
			// the right version.
			if (!inLoad && obj != null && (obj.IsDeleted || AFVersion.GetQueryDate(obj) != AFVersion.GetQueryDate(this)))
			{
				// it has been deleted, need to re-find it from cache
				_exampleOrID = obj.ID;
				obj = null;
			}
			
			if (obj != null)
				return obj;

			if (_exampleOrID is System.Guid)
			{
				System.Guid id = (System.Guid)_exampleOrID;
				AFTime queryDate = AFVersion.GetQueryDate(this);
				// The lookup uses ContentExampleType and this template's query date, and its
				// result (null included) replaces the stored Guid.
				obj = AFObject.FindObjectByID(this, ContentExampleType, id, System.Guid.Empty, queryDate, fullLoad);
				_exampleOrID = obj;
			}

			return obj;
		}

		internal void SetContentExample(AFObject newExample)
		{
			if (newExample != null)
			{
				// Only identities accepted by AFNotificationRule.IsValidContentExampleType can
				// become examples; any other throws before anything is stored.
				if (!AFNotificationRule.IsValidContentExampleType(newExample.Identity))
					throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_UNSUPPORTED_CONTENTEXAMPLE,
						newExample.FriendlyName(), this.FriendlyName()));

				_exampleOrID = newExample;
				ContentExampleType = newExample.Identity;
			}
			else
			{
				// Clearing also resets the type to Unknown, so no stale identity is sent with a
				// later header.
				_exampleOrID = null;
				ContentExampleType = AFIdentity.Unknown;
			}
		}

		#endregion

		#region Utility Methods

		#region Path & Name

		/// <summary>
		/// Resolves one path token to a template in relativeFrom's database. From an element, it
		/// searches templates targeting that element's path, matches the token there, and then
		/// falls back to an ID lookup and to the database's modified objects. From other objects,
		/// it tries a one-item name search, then modified objects by name, then the ID within the
		/// same database.
		/// </summary>
		static AFNotificationRuleTemplate FindNotificationRuleTemplateInCollection(ref AFPathToken pathToken, AFObject relativeFrom, bool handlePathInName)
        {
            if (relativeFrom == null || relativeFrom.MyDatabase == null)
                return null;

            AFDatabase filterBase = relativeFrom.MyDatabase;

            // try element 
            AFElement element = relativeFrom as AFElement;
            if (element != null)
            {
                AFNamedCollectionList<AFNotificationRuleTemplate> collection = new AFNamedCollectionList<AFNotificationRuleTemplate>(AFIdentity.NotificationRuleTemplate, AFCollectionType.NoAutoCheckOutUserDefined,
                    SearchNotificationRuleTemplates(filterBase, AFSearchFilter.Target, element.GetPath(), AFSortOrder.Ascending, int.MaxValue),
                    null);
                AFNotificationRuleTemplate image = AFCollection<AFNotificationRuleTemplate>.FindItemInCollection(collection, ref pathToken, relativeFrom, handlePathInName);
                if (image == null)
                {
                    if (pathToken.ID != System.Guid.Empty)
                    {
                        image = FindNotificationRuleTemplate(element.PISystem, pathToken.ID, element.QueryDate);
                        if (image != null)
                        {
                            // A template found by ID is accepted here only if it is in the same
                            // database and has no target.
                            if (image.Database != filterBase || image.Target != null)
                                image = null;
                        }
                    }

                    if (image == null)
                    {
                        image = filterBase.FindModifiedObject(typeof(AFNotificationRuleTemplate), element, pathToken.Name) as AFNotificationRuleTemplate;
                    }
                }

				return image;
            }
            else
            {
                // Name lookup comes first when the token prefers names or carries no ID; the ID
                // lookup below runs when both name steps find nothing.
                if (pathToken.NameIsPreferred || pathToken.ID == System.Guid.Empty)
                {
                    if (!string.IsNullOrEmpty(pathToken.Name))
                    {
                        AFNamedCollectionList<AFNotificationRuleTemplate> foundByAttributesCollection = new AFNamedCollectionList<AFNotificationRuleTemplate>(AFIdentity.NotificationRuleTemplate, AFCollectionType.NoAutoCheckOutUserDefined,
                            SearchNotificationRuleTemplates(filterBase, AFSearchFilter.Name, pathToken.Name, AFSortOrder.Ascending, 1), null);
                        if (foundByAttributesCollection.Count > 0)
                        {
                            return foundByAttributesCollection[0];
                        }

						AFNotificationRuleTemplate modified = filterBase.FindModifiedObject(typeof(AFNotificationRuleTemplate), pathToken.Name) as AFNotificationRuleTemplate;
                        if (modified != null)
                            return modified;
                    }
                }
                if (pathToken.ID != System.Guid.Empty)
                {
					AFNotificationRuleTemplate template = FindNotificationRuleTemplate(relativeFrom.PISystem, pathToken.ID, AFVersion.GetQueryDate(relativeFrom));
                    if (template != null && template.Database == filterBase)
                        return template;
                }
            }

            return null;
        }

        /// <summary>
        /// Name-or-ID tokens go to the single-item lookup. Other tokens run filters. From an
        /// element, every filter is applied in memory to the templates targeting that element.
        /// Otherwise the first filter drives a server search, its index is applied, and the
        /// remaining filters run in memory. An unknown category gives null, and unsupported filter
        /// types throw NotSupportedException.
        /// </summary>
        internal static AFObject FindNotificationRuleTemplatesInCollection(ref AFPathToken pathToken, AFObject relativeFrom, bool handlePathInName, bool returnFoundItems, out IList<AFObject> foundItems)
        {
            if (relativeFrom == null || relativeFrom.MyDatabase == null)
            {
                foundItems = null;
                return null;
            }

            if (pathToken.IsNameOrID)
            {
                foundItems = null;
                AFNotificationRuleTemplate template = FindNotificationRuleTemplateInCollection(ref pathToken, relativeFrom, handlePathInName);
                if (returnFoundItems)
                    AFCollection.AddFoundItem(template, ref foundItems);
                return template;
            }

            AFDatabase filterBase = relativeFrom.MyDatabase;

            AFElement element = relativeFrom as AFElement;
            if (element != null)
            {
                IList<AFNotificationRuleTemplate> searchResults = SearchNotificationRuleTemplates(filterBase, AFSearchFilter.Target, element.GetPath(), AFSortOrder.Ascending, int.MaxValue);
                for (int iFilter = 0; iFilter < pathToken.Filters.Count; iFilter++)
                {
                    AFPathFilter filter = pathToken.Filters[iFilter];
                    searchResults = FindNotificationRuleTemplatesInCollection(filterBase, searchResults, ref pathToken, filter, returnFoundItems);
                }
                return AFCollection<AFNotificationRuleTemplate>.AddFoundItems(searchResults, returnFoundItems, out foundItems);
            }
            else
            {
                AFPathFilter filter = pathToken.Filters[0];

                IList<AFNotificationRuleTemplate> searchResults;
                switch (filter.Type)
                {
                    case AFPathFilterType.Name:
                        searchResults = SearchNotificationRuleTemplates(filterBase, AFSearchFilter.Name, filter.Expression, pathToken.SortOrder, filter.SearchCount);
                        break;
                    case AFPathFilterType.Index:
                        // An index filter searches with an empty name, limited to the filter's
                        // search count, and the index is picked from those results further down.
                        searchResults = SearchNotificationRuleTemplates(filterBase, AFSearchFilter.Name, string.Empty, pathToken.SortOrder, filter.SearchCount);
                        break;
                    case AFPathFilterType.Description:
                        searchResults = SearchNotificationRuleTemplates(filterBase, AFSearchFilter.Description, filter.Expression, pathToken.SortOrder, filter.SearchCount);
                        break;
                    case AFPathFilterType.Category:
                        AFCategory category = filterBase.NotificationRuleCategories[filter.Expression];
                        if (category == null)
                        {
                            foundItems = null;
                            return null;
                        }
                        searchResults = SearchNotificationRuleTemplates(filterBase, AFSearchFilter.Category, category.GetPath(), pathToken.SortOrder, filter.SearchCount);
                        break;
                    default:
                        throw new NotSupportedException(AFSupport.FormatString(Properties.Resources.ERR_UNSUPPORTED_PATH_FILTER, filter.Type, AFIdentity.NotificationRule));
                }

                if (searchResults == null)
                {
                    foundItems = null;
                    return null;
                }

                if (filter.HasIndex)
                {
                    searchResults = AFCollection<AFNotificationRuleTemplate>.DefaultFindItemsInCollection(searchResults, ref pathToken, filter.Index);
                }
                // Filtering starts at 1 because filter 0 already shaped the server search.
                for (int iFilter = 1; iFilter < pathToken.Filters.Count; iFilter++)
                {
                    filter = pathToken.Filters[iFilter];
                    searchResults = FindNotificationRuleTemplatesInCollection(filterBase, searchResults, ref pathToken, filter, returnFoundItems);
                }
                return AFCollection<AFNotificationRuleTemplate>.AddFoundItems(searchResults, returnFoundItems, out foundItems);
            }
        }

        /// <summary>
        /// In-memory filtering for one path filter. It works from the CategoriesString and
        /// Description getters, which use header data, so a full load is not needed just to filter.
        /// </summary>
        private static IList<AFNotificationRuleTemplate> FindNotificationRuleTemplatesInCollection(AFDatabase database, IList<AFNotificationRuleTemplate> items, ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems)
        {
            switch (filter.Type)
            {
				case AFPathFilterType.Category:
					// An empty category expression matches templates that have no categories at
					// all.
					if (string.IsNullOrEmpty(filter.Expression))
					{
						return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => string.IsNullOrEmpty(i.CategoriesString));
					}
					else
					{
						AFCategory cat = (database == null) ? null : database.NotificationRuleCategories[filter.Expression];
						if (cat == null)
						{
							// A category name unknown to the database matches nothing, so an empty
							// list comes back rather than null.
							return new List<AFNotificationRuleTemplate>();
						}
						else
						{
							string catName = AFCategory.GetCategoryMatchName(cat.Name);
							return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => AFCategory.IsMatch(catName, i.CategoriesString, false));
						}
					}
                case AFPathFilterType.Description:
                    return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => AFSupport.StringCompare(i.Description, filter.Expression, true));
                default:
                    return AFCollection<AFNotificationRuleTemplate>.DefaultFindItemsInCollection(AFIdentity.NotificationRule, items, ref pathToken, filter, returnFoundItems);
            }
        }

        /// <summary>
        /// Runs one search with an equality filter and a sort order, then copies at most maxCount
        /// results. For example, maxCount 1 stops after the first template. The search object is
        /// disposed when the method ends.
        /// </summary>
        private static IList<AFNotificationRuleTemplate> SearchNotificationRuleTemplates(AFDatabase database, AFSearchFilter searchFilter, string value, AFSortOrder sortOrder = AFSortOrder.Ascending, int maxCount = int.MaxValue)
		{
            using (AFNotificationRuleTemplateSearch search = new AFNotificationRuleTemplateSearch(database, string.Empty, new[]
				{
                    new AFSearchFilterToken(searchFilter, value, AFSearchOperator.Equal),
                    new AFSearchFilterToken(AFSearchFilter.SortOrder, sortOrder.ToString(), AFSearchOperator.Equal)
				}))
			{
                // Requests larger than one collection page get a one-minute cache timeout on the
                // search.
                if (maxCount > AFGlobalSettings.CollectionPageSize)
                {
                    search.CacheTimeout = TimeSpan.FromMinutes(1);
                }

				List<AFNotificationRuleTemplate> arr = new List<AFNotificationRuleTemplate>();
				IEnumerable<AFNotificationRuleTemplate> results = search.FindObjects();
				int count = 0;
				foreach (AFNotificationRuleTemplate current in results)
				{
					if (count >= maxCount)
						break;
					arr.Add(current);
					count++;
				}
                return arr;
            }
        }

		internal override bool AddToCollection(AFCollection parentCollection)
		{
			// The name is expanded and validated against the target collection before the base add
			// runs, so an invalid name throws before the item is added.
			ExpandAndValidateName<AFNotificationRuleTemplate>(parentCollection, this.Name, true);
			return base.AddToCollection(parentCollection);
		}
		#endregion
		#endregion

		#region None

		/// <summary>
		/// Singleton instance of <see cref="AFNotificationRuleTemplate"/> object that represents 'None' <see cref="AFNotificationRuleTemplate"/> object.
		/// This object is available on the node <see cref="OSIsoft.AF.PISystem"/>.
		/// </summary>
		public static AFNotificationRuleTemplate None
		{
			get
			{
				// Built through the internal constructor with inLoad false, so it goes through the
				// same check-out and sub-collection setup as a new template, under the None ID and
				// name.
				if (_none == null)
					_none = new AFNotificationRuleTemplate(OSIsoft.AF.Service.dcServerCommon.NoneID, "None", null, false, false);
				return _none;
			}
		}
		#endregion

		#region Static shared section
		/// <summary>
		/// Checkout a set of notification rule templates
		/// </summary>
		/// <param name="system">The PISystem the notification rule templates belong to</param>
		/// <param name="ids">The unique ids of the notication rule templates</param>
		/// <param name="queryDate">The query date to load the version of the templates. Null to get the latest notification rule templates.</param>
		/// <returns>The collection of <see cref="AFNotificationRuleTemplate"/> checked out</returns>
		public static AFNamedCollectionList<AFNotificationRuleTemplate> CheckOutNotificationRuleTemplates(PISystem system, IList<System.Guid> ids, object queryDate = null)
		{
			// The system must be non-null and not deleted. Empty or null ids give an empty list
			// without calling the server.
			AFObject.CheckNullOrDeleted("system", system);

            if (ids == null || ids.Count == 0)
                return new AFNamedCollectionList<AFNotificationRuleTemplate>(AFIdentity.NotificationRuleTemplate, system);

			bool raiseEventItems = system.InitEventItems();
			try
			{
				// Servers below this compatibility number get one check-out per template. Newer
				// servers check out the whole set in a single proxy call.
				if (system.ServerCompatibilityNumber < 210000000)
				{
					AFNamedCollectionList<AFNotificationRuleTemplate> coll = AFNotificationRuleTemplate.FindNotificationRuleTemplates(system, ids.ToArray(), queryDate);
					foreach (AFNotificationRuleTemplate notificationRuleTemplate in coll)
					{
						notificationRuleTemplate.CheckOut();

						// if it happens to be checked-out by the other session(thread), update the 
						// information only.
						if (!(notificationRuleTemplate.CheckOutInfo == null || notificationRuleTemplate.CheckOutInfo.IsCheckedOutThisSession))
							notificationRuleTemplate.AFTransactable.UpdateCheckOutInfoThisThread(false);
					}

					return coll;
				}
				else
				{
					dcNotificationRuleTemplate[] notificationRuleTemplates;
					using (AFSerialProxy proxy = system.GetProxy())
					{
						// The true argument asks the server to check the templates out while
						// returning them; the results are built at the resolved query date and
						// sponsored in the cache.
						notificationRuleTemplates = proxy.GetNotificationRuleTemplates(ids.ToArray(), true);
					}

					AFTime time = AFTime.ResolveQueryDate(queryDate);

					AFNamedCollectionList<AFNotificationRuleTemplate> results = new AFNamedCollectionList<AFNotificationRuleTemplate>(AFIdentity.NotificationRuleTemplate, AFCollectionType.NoAutoCheckOutUserDefined, system, notificationRuleTemplates, time);
					AFCache.SponsorCreated(results);

					return results;
				}
			}
			finally
			{
				system.RaiseEventItems(raiseEventItems);
			}
		}

		/// <summary>
		/// Delete a set of notification rule templates
		/// </summary>
		/// <param name="system">The PISystem the notification rule template belong to</param>
		/// <param name="ids">The unique ids of the notication rule template</param>
		/// <remarks>
		/// Note that all the checked-out notification rules of this version child are discarded of the notification rule template to be deleted.
		/// </remarks>
		public static void DeleteNotificationRuleTemplates(PISystem system, IList<System.Guid> ids)
		{
			// The same null, deleted and empty-input rules apply as for
			// CheckOutNotificationRuleTemplates; empty ids return without doing anything.
			AFObject.CheckNullOrDeleted("system", system);

            if (ids == null || ids.Count == 0)
                return;

			bool raiseEventItems = system.InitEventItems();
			try
			{
				if (system.ServerCompatibilityNumber < 210000000)
				{
					AFNamedCollectionList<AFNotificationRuleTemplate> coll = AFNotificationRuleTemplate.FindNotificationRuleTemplates(system, ids.ToArray(), null);

					List<IAFTransactable> transactableColl = new List<IAFTransactable>(coll.Count);
					foreach (AFNotificationRuleTemplate obj in coll)
					{
						// A template checked out by someone else is force-undone before the delete
						// so the local delete can proceed. All deletions are then checked in
						// together.
						if (!(obj.CheckOutInfo == null || obj.CheckOutInfo.IsCheckedOutToMe))
						{
							obj.UndoCheckOut(true);
						}
						obj.Delete();
						transactableColl.Add(obj);
					}
					system.CheckIn(transactableColl);

					return;
				}
				else
				{
					using (AFSerialProxy proxy = system.GetProxy())
					{
						// On newer servers the server deletes the templates first; the loop below
						// only brings the local cache in line.
						proxy.DeleteNotificationRuleTemplates(ids.ToArray());
					}

					foreach (System.Guid id in ids)
					{
						AFNotificationRuleTemplate found = system.Manager.NotificationRuleTemplates.FindObject(id, Guid.Empty, true);
						if (found != null && !found.IsDeleted)
						{
							AFObject parent = found.GetTarget(true);
							// A Delete change event carrying the target's ID (or an empty Guid) is
							// queued before DeleteItem. DeleteItem runs in load mode, so the
							// target list is not edited, and as a full delete, so derived rules
							// are removed.
							found.AFTransactable.AddChangedEvent(AFChangeAction.Delete, parent != null ? parent.ID : Guid.Empty);
							if (parent == null)
								parent = found.Database;
							found.DeleteItem(parent, false, true, true, false);
						}
					}
				}
			}
			finally
			{
				system.RaiseEventItems(raiseEventItems);
			}
		}

		/// <summary>
		/// Find the AFNotificationRuleTemplate based on ID
		/// </summary>
		/// <param name="system">The AF Server to find the notification rule template</param>
		/// <param name="id">The unique ID.</param>
		/// <returns>The AFNotificationRuleTemplate object if found. Otherwise, return null. </returns>
		public static AFNotificationRuleTemplate FindNotificationRuleTemplate(PISystem system, System.Guid id)
		{
			// AFTime.MaxValue asks for the latest version.
			return FindNotificationRuleTemplate(system, id, AFTime.MaxValue);
		}

		/// <summary>
		/// Find the AFNotificationRuleTemplate by time stamp
		/// </summary>
		/// <param name="system">The AF Server to find the notification rule template</param>
		/// <param name="id">The unique ID.</param>
		/// <param name="queryDate">The version of the notification rule template.</param>
		/// <returns>The AFNotificationRuleTemplate object if found. Otherwise, return null.</returns>
		public static AFNotificationRuleTemplate FindNotificationRuleTemplate(PISystem system, System.Guid id, object queryDate)
		{
			AFObject.CheckNullOrDeleted("system", system);

			AFTime time = AFTime.ResolveQueryDate(queryDate);
			// The cache is checked first; only on a miss is the server asked, without checking the
			// template out.
			AFNotificationRuleTemplate obj = system.Manager.NotificationRuleTemplates.FindObject(time, id, true);
			if (obj == null)
			{
				bool found;
				dcNotificationRuleTemplate notificationRuleTemplate;
				using (AFSerialProxy proxy = system.GetProxy())
				{
					notificationRuleTemplate = proxy.GetNotificationRuleTemplate(id, null, false, out found);
				}
				if (notificationRuleTemplate != null)
				{
					// Create receives a null database, so a template the caller may not read comes
					// back as null instead of throwing.
					obj = Create(system, null, null, notificationRuleTemplate, notificationRuleTemplate.Header, time);
					AFCache.SponsorCreated(obj);
				}
			}

			// Deleted templates, cached or not, are reported as not found.
			return (obj != null && !obj.IsDeleted) ? obj : null;
		}

		/// <summary>
        /// Find a collection of AFNotificationRuleTemplate based on their list of unique identify IDs.
		/// </summary>
        /// <param name="system">The AF Server to get the loaded objects from.</param>
        /// <param name="ids">The unique IDs of the objects.</param>
		/// <param name="queryDate">The query date</param>
		/// <returns>The collection of <see cref="AFNotificationRuleTemplate"/> objects.</returns>
		/// <remarks>Server version 2.9</remarks>
        public static AFNamedCollectionList<AFNotificationRuleTemplate> FindNotificationRuleTemplates(PISystem system, System.Guid[] ids, object queryDate = null)
        {
            AFObject.CheckNullOrDeleted("system", system);

			// Servers below this compatibility number go through LoadNotificationRuleTemplates,
			// which loads full data rather than headers.
			if (system.ServerCompatibilityNumber < 2900000)
			{
				return LoadNotificationRuleTemplates(system, ids, queryDate);
			}

            AFNamedCollectionList<AFNotificationRuleTemplate> newItems = new AFNamedCollectionList<AFNotificationRuleTemplate>(AFIdentity.NotificationRuleTemplate, system);
            if (ids == null || ids.Length == 0)
                return newItems;

            AFTime time = AFTime.ResolveQueryDate(queryDate);

            HashSet<System.Guid> findItems = null;
            // Cache hits are added once per occurrence in ids, while misses are collected in a set
            // and fetched once. For example, ids [A, B, A] with only A cached give [A, A, B].
            foreach (System.Guid id in ids)
            {
                AFNotificationRuleTemplate image = system.Manager.NotificationRuleTemplates.FindObject(time, id, true);
                if (image == null)
                {
                    LazyCollection.Get(ref findItems).Add(id);
                }
                else if (!image.IsDeleted)
                {
                    newItems.Add(image);
                }
            }
            if (!LazyCollection.IsNullOrEmpty(findItems))
            {
                System.Guid[] guidFindItems = findItems.ToArray();
                dcNotificationRuleTemplateHeader[] headerItems;
                using (AFSerialProxy proxy = system.GetProxy())
                {
                    headerItems = proxy.GetNotificationRuleTemplateHeaders(guidFindItems);
                }
                if (headerItems != null)
                {
                    foreach (dcNotificationRuleTemplateHeader header in headerItems)
                    {
                        // Null or empty-ID headers are skipped.
                        if (header == null || header.ID == System.Guid.Empty)
                        {
                            continue;
                        }
                        // Remove succeeds only the first time an ID appears, so duplicate or
                        // unrequested headers are ignored.
                        if (findItems.Remove(header.ID))
                        {
                            AFNotificationRuleTemplate template = system.Manager.NotificationRuleTemplates.FindObject(time, header.ID, true);
                            if (template == null)
                            {
								// No data object is passed, so Create applies only the header; the
								// template loads its full data later on demand.
								template = Create(system, null, null, null, header, time);
                            }
                            if (template != null && !template.IsDeleted)
                            {
                                newItems.Add(template);
                            }
                        }
                    }
                }
            }

            AFCache.SponsorCreated(newItems);

            return newItems;
        }

		/// <summary>
		/// Loads a batch of AFNotificationRuleTemplates.
		/// Each AFNotificationRuleTemplate must belong to a single AF server.
		/// Non AF Server versions will throw NotSupportedException.
		/// Any object will throw an exception when loading fails.
		/// </summary>
		/// <param name="notificationRuleTemplates">A collection of all notification rule templates to be loaded.</param>
		/// <remarks>
		/// If multiple AF servers is used, see <see cref="FindNotificationRuleTemplates(PISystem, System.Guid[], object)"/> instead.
		/// </remarks>
		public static void LoadNotificationRuleTemplates(IList<AFNotificationRuleTemplate> notificationRuleTemplates)
		{
			// The first template decides the system and the query date for the whole batch. It
			// must be non-null and already in a database, and every other non-null template must
			// belong to the same system. Only templates that are not loaded yet are fetched, each
			// ID once; nulls in the list are skipped.
			if (notificationRuleTemplates == null || notificationRuleTemplates.Count == 0)
				return;

			AFNotificationRuleTemplate templ1 = notificationRuleTemplates[0];
			if (templ1 == null)
				throw new ArgumentNullException("notificationRuleTemplates[0]");

			if (templ1.Database == null)
				throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_MUST_ADD_TO_COLLECTION, templ1.FriendlyName()), "notificationRuleTemplates");

			PISystem system = templ1.PISystem;
			AFObject.CheckNullOrDeleted("system", system);
			AFTime queryDate = AFVersion.GetQueryDate(templ1);
			
			HashSet<System.Guid> ids = new HashSet<System.Guid>();
			foreach (AFNotificationRuleTemplate template in notificationRuleTemplates)
			{
				if (template != null)
				{
					AFObject.VerifySystemParameter<AFNotificationRuleTemplate>("notificationRuleTemplates", system, template);
					if (!template.IsLoaded && !ids.Contains(template.ID))
						ids.Add(template.ID);
				}
			}

			if (ids.Count > 0)
			{
				LoadReferencedObjects(system, ids, queryDate, null, null, null, null, false);
			}
		}

		/// <summary>
		/// Loads a set of notification rule templates.
		/// </summary>
		/// <param name="system">The PISystem the notification rule templates belong to</param>
		/// <param name="ids">The unique ids of the AFNotificationRuleTemplate</param>
		/// <param name="queryDate">The query date to load the notification rule templates. Null to get the latest notification rule templates.</param>
		/// <returns>A collection of <see cref="AFNotificationRuleTemplate"/> objects that has been loaded.</returns>
		public static AFNamedCollectionList<AFNotificationRuleTemplate> LoadNotificationRuleTemplates(PISystem system, System.Guid[] ids, object queryDate)
		{
			IList<AFNotificationRuleTemplate> newItems;
			AFTime time;
			IList<System.Guid> findItems;
			// LoadObjects returns the objects already known plus the IDs still to fetch. newItems
			// is passed as the pre-created list so that LoadReferencedObjects fills it for those
			// IDs.
			newItems = LoadObjects<AFNotificationRuleTemplate>(system, AFIdentity.NotificationRuleTemplate, ids, queryDate, out time, out findItems);
			if (findItems != null && findItems.Count > 0)
			{
				LoadReferencedObjects(system, findItems, time, null, null, null, newItems, false);
			}

			AFCache.SponsorCreated(newItems);

			return new AFNamedCollectionList<AFNotificationRuleTemplate>(AFIdentity.NotificationRuleTemplate, AFCollectionType.NoAutoCheckOutUserDefined, newItems, null);
		}
		#endregion // end of static section

		#region Comparisons
		/// <summary>
		/// Provides comparability for AFNotificationRuleTemplate objects.
		/// </summary>
		/// <param name="other">An instance of a AFNotificationRuleTemplate object.</param>
		/// <returns></returns>
		/// <remarks>
		/// AFNotificationRuleTemplate objects are compared by name, ignoring case.
		/// </remarks>
		int IComparable<AFNotificationRuleTemplate>.CompareTo(AFNotificationRuleTemplate other)
		{
			// Any template sorts after null. Names compare culturally and ignore case, so "alarm"
			// and "Alarm" compare equal.
			if (other == null)
			{
				return 1;
			}
			else
			{
				return string.Compare(this.Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
			}
		}
		#endregion // end of Comparisons
		#region Referenced Objects Handlers

		/// <summary>
		/// Loads templates by ID in chunks of at most CollectionPageSize. With a page size of 100,
		/// 250 IDs go out as 100, 100 and 50. Existing cache instances are updated in place and new
		/// ones created. The outermost call (idElementTemplateList null) then loads the referenced
		/// target element templates one layer deep. In refreshOnly mode no lists are created and
		/// each updated template gets AfterRefresh.
		/// </summary>
		internal static void LoadReferencedObjects(PISystem system, ICollection<System.Guid> ids, AFTime queryDate, List<AFObject> objList = null, HashSet<System.Guid> idLookup = null, HashSet<System.Guid> idElementTemplateList = null, IList<AFNotificationRuleTemplate> loadedList = null, bool refreshOnly = false)
		{
			if (ids != null && ids.Count > 0)
			{
				int idCount = ids.Count;
				System.Guid[] findItems = new System.Guid[Math.Min(idCount, AFGlobalSettings.CollectionPageSize)];
				IEnumerator<System.Guid> idList = ids.GetEnumerator();

				// already pre-created objects
				bool preCreated = loadedList != null;

				// just one layer of load for "ref example" and "ref target"
				bool topLayer = (idElementTemplateList == null);

				int loadIndex = 0;

				if (!refreshOnly)
				{
					// need to pre-create the list if not given
					if (!preCreated)
						loadedList = new List<AFNotificationRuleTemplate>(ids.Count);

					if (idLookup == null)
						idLookup = new HashSet<System.Guid>();

					if (topLayer)
						idElementTemplateList = new HashSet<System.Guid>();

					if (objList == null)
						objList = new List<AFObject>();
				}

				do
				{
					// decide if this is the last chunck
					if (idCount < findItems.Length)
						findItems = new System.Guid[idCount];
					// The chunk array shrinks to the remaining count before the last chunk, so
					// GetNextIDChunck fills it exactly; a false return ends the loop.
					if (!AFSupport.GetNextIDChunck(idList, findItems))
						break;
					idCount -= findItems.Length;

					dcNotificationRuleTemplate[] ruleTemplates;
					using (AFSerialProxy proxy = system.GetProxy())
					{
						ruleTemplates = proxy.GetNotificationRuleTemplates(findItems, false);
					}
					if (ruleTemplates != null && ruleTemplates.Length > 0)
					{
						AFDatabase database = null;
						for (int i = 0; i < findItems.Length; i++)
						{
							// If the server returns fewer entries than IDs requested, the rest of
							// this chunk is skipped.
							if (i >= ruleTemplates.Length)
								break; // error

							if (preCreated)
							{
								for (; loadIndex < loadedList.Count; loadIndex++)
								{
									AFNotificationRuleTemplate origTemplate = loadedList[loadIndex];
									if (origTemplate == null)
										break; // error

									// put into objList before we update children list
									origTemplate.GetReferencedObjects(system, idLookup, idElementTemplateList, objList, queryDate);
								}
							}

							dcNotificationRuleTemplate ruleTemplate = ruleTemplates[i];

							// handle missing notification rule templates
							if ((ruleTemplate?.Header?.ID ?? System.Guid.Empty) == System.Guid.Empty)
							{
								AFNotificationRuleTemplate deleted = system.Manager.NotificationRuleTemplates.FindObject(queryDate, findItems[i], true);
								if (deleted != null && !deleted.IsDeleted)
								{
									if (AFETWTrace.IsCacheVerboseEnabled)
										AFETWTrace.Write(Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, deleted);

									deleted.IsDeleted = true;
									system.Manager.NotificationRuleTemplates.RemoveObject(deleted, true);
									deleted.AddChangedEvent(AFChangeAction.Delete);
								}

								// remove from list of loaded objects if we pre-created it
								if (preCreated)
								{
									// The pre-created slot is removed instead of filled, so
									// loadIndex stays where it is for the next entry.
									loadedList.RemoveAt(loadIndex);
									continue; // do not increment index
								}
							}
							else
							{
								if (!refreshOnly)
								{
									// The database lookup is reused while consecutive entries
									// share a database. Its notification rule categories are
									// loaded before any of its templates so category references
									// can be resolved; a versioned database is used when a query
									// date is set.
									if (database == null || database.ID != ruleTemplate.Header.DatabaseID)
									{
										// get this object to speed up AFDatabase lookup
										database = system.Databases[ruleTemplate.Header.DatabaseID];
										if (database != null && queryDate < AFTime.MaxValue)
											database = database.FindDatabase(queryDate, false);
										if (database != null)
											database.NotificationRuleCategories.LoadIfNeeded();
									}
								}

								AFNotificationRuleTemplate template = system.Manager.NotificationRuleTemplates.FindObject(queryDate, ruleTemplate.Header.ID, true);
								if (template != null)
								{
									// An existing cache instance is updated in place, so
									// references held elsewhere see the new data.
									template.AFTransactable.Load(ruleTemplate);

									if (refreshOnly)
										template.AfterRefresh(true);
								}
								else
								{
									template = AFNotificationRuleTemplate.Create(system, null, null, ruleTemplate, ruleTemplate.Header, queryDate);
									// Create returns null when the template can't be read (no
									// database is passed), and such entries are skipped.
									if (template == null)
									{
										if (AFETWTrace.IsCacheVerboseEnabled)
											AFETWTrace.Write(Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, template);

										continue;
									}
								}

								// we earlier pre-created the list, so just set it by index
								if (!refreshOnly)
								{
									if (preCreated)
										loadedList[loadIndex++] = template;
									else
										loadedList.Add(template);

									// Target IDs that still need loading are gathered here for the
									// single element template load after the loop.
									template.GetReferencedObjects(system, idLookup, idElementTemplateList, objList, queryDate);
								}

								if (objList != null)
									objList.Add(template);
							}
						}// for
					} // if (ruleTemplates != null)
				} while (idCount > 0);

				if (!refreshOnly)
				{
					// just do one layer load for now
					if (topLayer && idElementTemplateList.Count > 0)
					{
						AFElementTemplate.LoadReferencedObjects(system, idElementTemplateList, queryDate, objList, null, false);
						foreach (AFObject obj in objList)
						{
							obj.SetReferencedObjects(system, queryDate);
						}
					}
				}
			} // if (ids.Count > 0)
		}

		/// <summary>
		/// Each target ID is handled once per batch through idLookup. Targets that are missing or
		/// not loaded are queued for loading; loaded, live ones go into objList so their references
		/// are resolved too.
		/// </summary>
		private void GetReferencedObjects(PISystem system, HashSet<System.Guid> idLookup, HashSet<System.Guid> idElementTemplateList, List<AFObject> objList, AFTime queryDate)
		{
			if (this.TargetID != System.Guid.Empty && !idLookup.Contains(this.TargetID))
			{
				AFElementTemplate loaded = system.Manager.ElementTemplates.FindObject(queryDate, this.TargetID, true);
				idLookup.Add(this.TargetID);
				if (loaded == null || !loaded.IsLoaded)
				{
					idElementTemplateList.Add(this.TargetID);
				}
				else if (!loaded.IsDeleted)
				{
					if (objList != null)
						objList.Add(loaded);
				}
			}
		}

		internal override void SetReferencedObjects(PISystem system, AFTime queryDate)
		{
			// Only the Guid form needs resolving; if the cache still lacks the template, the Guid
			// is kept.
			if (_targetOrID is System.Guid)
			{
				System.Guid id = (System.Guid)_targetOrID;
				if (id != System.Guid.Empty)
				{
					AFElementTemplate loaded = system.Manager.ElementTemplates.FindObject(queryDate, id, true);
					if (loaded != null)
						_targetOrID = loaded;
				}
			}
		}
		#endregion // Referenced Objects Handlers

		#region Export

		internal override int Export(AFExportInfo exportInfo)
		{
			return Export(exportInfo, false);
		}

		/// <summary>
		/// In all-references mode the template is skipped (0 is returned) unless force is set.
		/// </summary>
		internal int Export(AFExportInfo exportInfo, bool force)
		{
			// override parent
			if (force || !exportInfo.AllReferences)
				return base.Export(exportInfo);

			return 0;
		}

		internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
		{
			// In all-references mode, every system-wide delivery format is added along with this
			// template's subscribers, categories (skipped for database exports), target and
			// content example. This way all referenced objects travel with the export.
			if (base.ExportBuildList(exportInfo, includePeers, topLevelOnly))
			{
				if (exportInfo.AllReferences)
				{
					// devise all peer reference objects
					foreach (AFDeliveryFormat deliveryFormat in this.PISystem.DeliveryFormats)
					{
						deliveryFormat.ExportBuildList(exportInfo, false, true);
					}

					foreach (AFNotificationRuleSubscriber sub in Subscribers)
					{
						if (sub != null)
							sub.ExportBuildList(exportInfo, false, true);
					}

					if (!exportInfo.DatabaseExport)
					{
						foreach (AFCategory cat in Categories)
						{
							cat.ExportBuildList(exportInfo, false, true);
						}
					}

					if (Target != null)
						Target.ExportBuildList(exportInfo, false, true);

					if (this.ContentExample != null)
						this.ContentExample.ExportBuildList(exportInfo, false, true);
				}

				return true;
			}
			return false;
		}

		internal override void ExportCore(AFExportInfo exportInfo)
		{
			base.ExportCore(exportInfo);

			// With DefaultValues off, each field below is written only when it differs from its
			// default.
			bool exportDefaults = exportInfo.DefaultValues;

			// export attributes
			if (!string.IsNullOrEmpty(this.Description) || exportDefaults)
				exportInfo.ExportStringValue(AFNotificationRuleTemplate.XML_DESCRIPTION_COL, this.Description);

			if (this.CreateEnabled || exportDefaults)
				exportInfo.WriteElementBoolean(AFNotificationRuleTemplate.XML_CREATEENABLED_COL, this.CreateEnabled);

			// ByEvent is the value left out of the export.
			if (this.MultiTriggerEventOption != AFMultiTriggerEventOption.ByEvent || exportDefaults)
				exportInfo.ExportStringValue(AFNotificationRuleTemplate.XML_MULTITRIGGEREVENTOPTION_COL, this.MultiTriggerEventOption.ToString());

			// Only positive intervals count as set; the value is written as total seconds, so 90
			// seconds becomes 90.
			if (this.ResendInterval.Ticks > 0 || exportDefaults)
				exportInfo.WriteElementDouble(AFNotificationRuleTemplate.XML_RESENDINTERVAL_COL, this.ResendInterval.TotalSeconds);

			if (this.NonrepetitionInterval.Ticks > 0 || exportDefaults)
				exportInfo.WriteElementDouble(AFNotificationRuleTemplate.XML_NONREPETITIONINTERVAL_COL, this.NonrepetitionInterval.TotalSeconds);

			// Uses the raw field instead of the getter, so no header load happens here.
			if (!string.IsNullOrEmpty(_criteria) || exportDefaults)
				exportInfo.ExportStringValue(AFNotificationRuleTemplate.XML_CRITERIA_COL, AFObject.NonNullString(_criteria));


			if (exportInfo.UseCSV)
			{
				exportInfo.ExportStringValue(AFObject.CSV_IDENTITY_COL, this.Identity.ToString());

				if (this.Target != null)
				{
					// use short name for our target so we get more predictable behavior - path with "%\\" dependent on configuration
					exportInfo.ExportStringValue(AFObject.CSV_PARENT_COL, this.Target.GetPath(AFEncodeType.ShortName, this.Target.Database));
					exportInfo.ExportStringValue(AFObject.CSV_PARENT_UNIQUEID_COL, System.Xml.XmlConvert.ToString(this.TargetID));
				}

				if (this.ContentExample != null)
					exportInfo.ExportStringValue(AFNotificationRuleTemplate.XML_CONTENTEXAMPLE_COL, this.ContentExample.GetPath(AFEncodeType.LongName, this.ContentExample.MyDatabase));

				if (this.Categories != null)
					exportInfo.ExportStringValue(AFObject.CSV_CATEGORIES_COL, AFCategory.BuildCategoryString(this.Categories));

				this.InternalExportDefaultDeliveryChannels(exportInfo);
				
				exportInfo.ExportFinishCurrentLine(this);
			}

			// XML writes the target by name only. With DefaultValues set, an empty target or
			// example is written as an empty string.
			if (exportInfo.UseXML)
			{
				if (this.Target != null)
					exportInfo.ExportStringValue(AFNotificationRuleTemplate.XML_TARGET_COL, this.Target.Name);
				else if (exportDefaults)
					exportInfo.ExportStringValue(AFNotificationRuleTemplate.XML_TARGET_COL, string.Empty);

				if (this.ContentExample != null)
					exportInfo.ExportStringValue(AFNotificationRuleTemplate.XML_CONTENTEXAMPLE_COL, this.ContentExample.GetPath(AFEncodeType.LongName, this.ContentExample.MyDatabase));
				else if (exportDefaults)
					exportInfo.ExportStringValue(AFNotificationRuleTemplate.XML_CONTENTEXAMPLE_COL, string.Empty);

				this.InternalExportDefaultDeliveryChannels(exportInfo);
			}
		}

		/// <summary>
		/// Joins the path of each default format, taken relative to this template, with ';' and
		/// drops the trailing separator. For example, paths P1 and P2 become "P1;P2". An empty
		/// collection still writes an empty value.
		/// </summary>
		private void InternalExportDefaultDeliveryChannels(AFExportInfo exportInfo)
		{
			if (exportInfo != null)
			{
				StringBuilder defaultDeliveryChannels = new StringBuilder();

				foreach (AFDeliveryFormat deliveryFormat in this.DefaultDeliveryFormats)
				{
					if (deliveryFormat != null)
						defaultDeliveryChannels.Append(deliveryFormat.GetPath(this) + ";");
				}

				if (defaultDeliveryChannels.Length > 0)
					defaultDeliveryChannels.Remove(defaultDeliveryChannels.Length - 1, 1);

				exportInfo.ExportStringValue(AFNotificationRuleTemplate.XML_DEFAULTDELIVERYFORMATS_COL, defaultDeliveryChannels.ToString());
			}
		}

		internal override void ExportChildren(AFExportInfo exportInfo)
		{
			base.ExportChildren(exportInfo);

			// XML writes category references in sorted order, then, unless references are
			// excluded, the delivery formats and the subscribers sorted.
			if (exportInfo.UseXML)
			{
				// categories
				AFCategory[] categories = Categories.CopyToSortedArray();
				foreach (AFCategory category in categories)
				{
					category.ExportReference(exportInfo);
				}

				if (!exportInfo.NoReferences)
				{
					// export the templates
					foreach (AFDeliveryFormat deliveryFormat in DeliveryFormats)
					{
						if (deliveryFormat != null)
							deliveryFormat.Export(exportInfo);
					}

					// export the templates
					AFNotificationRuleSubscriber[] subArray = Subscribers.CopyToSortedArray();
					foreach (AFNotificationRuleSubscriber sub in subArray)
					{
						if (sub != null)
							sub.Export(exportInfo);
					}
				}
			}
			else
			{
				// CSV writes delivery formats and subscribers only when those types are selected
				// for export.
				if (exportInfo.UseCSV)
				{
					if (!exportInfo.NoReferences)
					{
						// export the templates
						if (exportInfo.IsExportingType(typeof(AFDeliveryFormat)))
						{
							foreach (AFDeliveryFormat deliveryFormat in DeliveryFormats)
							{
								if (deliveryFormat != null)
									deliveryFormat.Export(exportInfo);
							}
						}

						// export the templates
						if (exportInfo.IsExportingType(typeof(AFNotificationRuleSubscriber)))
						{
							AFNotificationRuleSubscriber[] subArray = Subscribers.CopyToSortedArray();
							foreach (AFNotificationRuleSubscriber sub in subArray)
							{
								if (sub != null)
									sub.Export(exportInfo);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds or updates one child read during import. In XML the subscriber's contact template
		/// comes from the template column; in CSV it comes from "Name". An empty child ID gets a
		/// fresh Guid.
		/// </summary>
		internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, System.Guid childID, IDictionary nodeValues)
		{
			string templateAttribute = XML_TEMPLATE_COL;
			if (importInfo.UseCSV)
				templateAttribute = "Name";

			if (childID == System.Guid.Empty)
				childID = NewGuid(this, identity);

			switch (identity)
			{
				case AFIdentity.NotificationRuleSubscriber:
					{
						AFNotificationRuleSubscriber subscriber = this.Subscribers[childName];
						// A new subscriber needs a contact template that exists on the system.
						// Without one, an error is reported through the progress event and null is
						// returned, so the subscriber's attributes are not imported.
						if (subscriber == null)
						{
							AFNotificationContactTemplate template = null;
							string contactTemplateName = nodeValues[templateAttribute] as string;
							if (!string.IsNullOrEmpty(contactTemplateName))
							{
								template = this.PISystem.NotificationContactTemplates[contactTemplateName];
							}
							if (template == null)
							{
								Exception exception = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_NOTIFICATION_CONTACT_TEMPLATE_NOT_FOUND_CANNOT_ADD_SUBSCRIBER, contactTemplateName, childName, this.FriendlyName()));
								importInfo.RaiseProgressEvent(this, exception, true);
								// return null so we don't import the attributes of subscriber
								return null;
							}
							subscriber = this.Subscribers.Add(template);
						}
						if (subscriber != null)
							subscriber.ImportNodeUpdate(importInfo, childName, nodeValues);
						return subscriber;
					}
				case AFIdentity.DeliveryFormat:
					{
						AFDeliveryFormat deliveryFormat = this.DeliveryFormats.AddImportItem(childID, childName);
						if (deliveryFormat != null)
							deliveryFormat.ImportNodeUpdate(importInfo, childName, nodeValues);
						return deliveryFormat;
					}
				case AFIdentity.CategoryNotificationRule:
					return ImportAddReference(importInfo, identity, childName, childID, null);
				default:
					break;
			}
			
			return null;
		}

		internal override AFObject ImportAddReference(AFImportInfo importInfo, AFIdentity identity, string refName, System.Guid refID, AFReferenceType refType)
		{
			try
			{
				switch (identity)
				{
					case AFIdentity.ElementTemplate:
						{
							// The target is looked up by name or ID in this template's database
							// and stored directly in _targetOrID after the checkout; SetTarget is
							// not called here.
							AFElementTemplate target = this.Database.ElementTemplates.FindItemInCollection(refName, refID, false, false);
							if (target != null)
							{
								if (target != Target)
								{
									AutoCheckOut();
									_targetOrID = target;
								}
							}
							else
							{
								Exception exception = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_TEMPLATE_NOT_FOUND, refName, this.FriendlyName()));
								importInfo.RaiseProgressEvent(this, exception, false);
							}
							return target;
						}
					case AFIdentity.CategoryNotificationRule:
						AFCategory category = this.MyDatabase.NotificationRuleCategories.FindItemInCollection(refName, refID, false, false);
						// A missing category is created only when the import allows both creation
						// and category creation and the name is non-empty.
						if (category == null && importInfo.AllowCreate && importInfo.CreateCategories && !string.IsNullOrEmpty(refName))
							category = this.MyDatabase.NotificationRuleCategories.AddInternal(refID, refName);
						if (category != null)
							this.Categories.Add(category);
						return category;
				}
			}
			catch (Exception ex)
			{
				// Exceptions that IsCatchableException rejects are rethrown. The rest go to the
				// progress event, and null is returned either way.
				if (!AFImportInfo.IsCatchableException(ex))
					throw;
				else if (importInfo.RaiseProgressEvent(this, ex, true))
					return null;
			}

			return null;
		}

		/// <summary>
		/// Applies imported values column by column. A column counts as present when its value is
		/// non-null, so an empty string does overwrite. Intervals are read as seconds, so "90"
		/// gives 90 seconds. Unresolved target names, content examples and default delivery format
		/// paths are queued as deferred changes and retried later through ImportDeferred.
		/// </summary>
		internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
		{
			try
			{
				this.Name = newName;

				string value = nodeValues[AFNotificationRuleTemplate.XML_DESCRIPTION_COL] as string;
				if (value != null)
					this.Description = value;

				value = nodeValues[AFNotificationRuleTemplate.XML_CREATEENABLED_COL] as string;
				if (value != null)
					this.CreateEnabled = importInfo.ReadBoolean(value);

				value = nodeValues[AFNotificationRuleTemplate.XML_CRITERIA_COL] as string;
				if (value != null)
					this.Criteria = value;

				value = nodeValues[AFNotificationRuleTemplate.XML_RESENDINTERVAL_COL] as string;
				if (value != null)
					this.ResendInterval = TimeSpan.FromSeconds(importInfo.ReadDouble(value));

				value = nodeValues[AFNotificationRuleTemplate.XML_NONREPETITIONINTERVAL_COL] as string;
				if (value != null)
					this.NonrepetitionInterval = TimeSpan.FromSeconds(importInfo.ReadDouble(value));

				value = nodeValues[AFNotificationRuleTemplate.XML_CREATEENABLED_COL] as string;
				if (value != null)
					this.CreateEnabled = importInfo.ReadBoolean(value);
				
				value = nodeValues[AFNotificationRuleTemplate.XML_MULTITRIGGEREVENTOPTION_COL] as string;
				if (value != null)
				{
					try
					{
						// The option is parsed ignoring case, so "byevent" matches ByEvent. An
						// unknown value is reported, and if the progress event returns true the
						// remaining columns are skipped.
						AFMultiTriggerEventOption eventOption = (AFMultiTriggerEventOption)Enum.Parse(typeof(AFMultiTriggerEventOption), value, true);
						this.MultiTriggerEventOption = eventOption;
					}
					catch (ArgumentException argException)
					{
						Exception exception = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_MULTITRIGGEREVENTOPTION_ENUM_NOT_RECOGNIZED, value, this.FriendlyName()), argException);
						if (importInfo.RaiseProgressEvent(this, exception, true))
							return;
					}
				}

				value = nodeValues[AFNotificationRuleTemplate.XML_DEFAULTDELIVERYFORMATS_COL] as string;
				if (value != null)
				{
					// Empty pieces, such as those from a trailing ';', are skipped. Each path is
					// resolved relative to this template, and each unresolved one is deferred on
					// its own.
					string[] deliveryFormatIdentities = (value).Split(';');

					foreach (string deliveryFormatIdentity in deliveryFormatIdentities)
					{
						if (deliveryFormatIdentity.Length > 0)
						{
							AFDeliveryFormat deliveryFormat = AFObject.FindObject(deliveryFormatIdentity, this) as AFDeliveryFormat;
							if (deliveryFormat == null)
							{
								string error = AFSupport.FormatString(Properties.Resources.ERR_OBJECT_PATH_NOT_FOUND, value, this.FriendlyName());
								AFDeferredChange defChange = new AFDeferredChange(new object[] { this, error, AFNotificationRuleTemplate.XML_DEFAULTDELIVERYFORMATS_COL, deliveryFormatIdentity }, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
								importInfo.AddDeferredChange(defChange);
								continue;
							}
							this.DefaultDeliveryFormats.Add(deliveryFormat);
						}
					}
				}

				// The import machinery may already have resolved the target into an object;
				// otherwise XML supplies a name that is looked up in this database. SetTarget runs
				// with checkout and list updates, and a non-empty name that stays unresolved is
				// deferred.
				if (nodeValues[AFNotificationRuleTemplate.XML_TARGET_COL] is AFElementTemplate)
				{
					AFElementTemplate target = nodeValues[AFNotificationRuleTemplate.XML_TARGET_COL] as AFElementTemplate;
					if (target != this.Target)
						this.SetTarget(target, this.Target, true, true);
				}
				else
				{
					if (importInfo.UseXML)
					{
						value = nodeValues[AFNotificationRuleTemplate.XML_TARGET_COL] as string;
						if (value != null)
						{
							AFElementTemplate target = this.Database.ElementTemplates[value];
							if (target != this.Target)
								this.SetTarget(target, this.Target, true, true);
							if (this.Target == null && !string.IsNullOrEmpty(value))
							{
								string error = AFSupport.FormatString(Properties.Resources.ERR_IMPORT_TEMPLATE_NOT_FOUND, value, this.FriendlyName());
								AFDeferredChange defChange = new AFDeferredChange(new object[] { this, error, AFNotificationRuleTemplate.XML_TARGET_COL, value }, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
								importInfo.AddDeferredChange(defChange);
							}
						}
					}
				}

				value = nodeValues[AFNotificationRuleTemplate.XML_CONTENTEXAMPLE_COL] as string;
				if (!string.IsNullOrEmpty(value))
				{
					// The example path is resolved relative to this template's database.
					var example = AFObject.FindObject(value, this.Database);
					if (example == null)
					{
						string error = AFSupport.FormatString(Properties.Resources.ERR_OBJECT_PATH_NOT_FOUND, value, this.FriendlyName());
						AFDeferredChange defChange = new AFDeferredChange(new object[] { this, error, AFNotificationRuleTemplate.XML_CONTENTEXAMPLE_COL, value }, importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
						importInfo.AddDeferredChange(defChange);
					}
					this.ContentExample = example;
				}

				if (importInfo.UseCSV)
				{
					// Categories arrive as a single string column only in CSV; XML brings them as
					// separate reference nodes.
					value = nodeValues[AFObject.CSV_CATEGORIES_COL] as string;
					if (value != null)
						this.Categories.ImportCategories(importInfo, value);
				}
			}
			catch (Exception ex)
			{
				if (!AFImportInfo.IsCatchableException(ex))
					throw;
				else if (importInfo.RaiseProgressEvent(this, ex, true))
					return;
			}
		}

		/// <summary>
		/// The deferred array holds the object, the error text, the column name and the unresolved
		/// path, in that order. True means the value is now applied; false means the target,
		/// example or delivery format still can't be found, or the column is unknown.
		/// </summary>
		internal override bool ImportDeferred(AFImportInfo importInfo, object[] deferredChanges)
		{
			string attrib = deferredChanges[2] as string;
			string namePath = deferredChanges[3] as string;

			if (attrib == AFNotificationRuleTemplate.XML_TARGET_COL)
			{
				AFElementTemplate target = this.Database.ElementTemplates[namePath];
				if (target != this.Target)
					this.SetTarget(target, this.Target, true, true);
				if (this.Target == null && !string.IsNullOrEmpty(namePath))
					return false;
				return true;
			}
			else if (attrib == AFNotificationRuleTemplate.XML_CONTENTEXAMPLE_COL)
			{
				var example = AFObject.FindObject(namePath, this.Database);
				if (example == null)
					return false;
				this.ContentExample = example;
				return true;
			}
			else if (attrib == AFNotificationRuleTemplate.XML_DEFAULTDELIVERYFORMATS_COL)
			{
				AFDeliveryFormat deliveryFormat = AFObject.FindObject(namePath, this) as AFDeliveryFormat;
				if (deliveryFormat == null)
					return false;
				this.DefaultDeliveryFormats.Add(deliveryFormat);
				return true;
			}
			return false;
		}

		internal override void ImportRemove(AFImportInfo importInfo, AFObject item)
		{
			// Each child identity is removed from its own collection; anything else goes to the
			// base class.
			switch (item.Identity)
			{
				case AFIdentity.NotificationRuleSubscriber:
					Subscribers.Remove(item as AFNotificationRuleSubscriber);
					return;
				case AFIdentity.DeliveryFormat:
					DeliveryFormats.Remove(item as AFDeliveryFormat);
					return;
				case AFIdentity.CategoryNotificationRule:
					Categories.Remove(item as AFCategory);
					return;
				default:
					base.ImportRemove(importInfo, item);
					return;
			}
		}

		internal static AFCsvColumns GetCsvColumns()
		{
			// Standard columns come first, then this type's own columns, then the delivery format
			// and subscriber columns, so one CSV layout covers a template and its children.
			// SetType tags the resulting set with this type.
			AFCsvColumns columns = AFObject.GetStandardCsvColumns(true);

			if (columns == null)
				columns = new AFCsvColumns();

			if (columns != null)
			{
				columns.Add(new AFCsvColumn(false, string.Empty, AFNotificationRuleTemplate.XML_DESCRIPTION_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULETMPL_DESCRIPTION, typeof(AFNotificationRuleTemplate), typeof(string)));
				columns.Add(new AFCsvColumn(false, string.Empty, AFNotificationRuleTemplate.XML_CREATEENABLED_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULETMPL_CREATEDENABLED, typeof(AFNotificationRuleTemplate), typeof(bool)));
				columns.Add(new AFCsvColumn(false, string.Empty, AFNotificationRuleTemplate.XML_MULTITRIGGEREVENTOPTION_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULETMPL_MULTITRIGGEREVENTOPTION, typeof(AFNotificationRuleTemplate), typeof(AFMultiTriggerEventOption)));
				columns.Add(new AFCsvColumn(false, string.Empty, AFNotificationRuleTemplate.XML_RESENDINTERVAL_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULETMPL_RESENDINTERVAL, typeof(AFNotificationRuleTemplate), typeof(double)));
				columns.Add(new AFCsvColumn(false, string.Empty, AFNotificationRuleTemplate.XML_NONREPETITIONINTERVAL_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULETMPL_NONREPETITIONINTERVAL, typeof(AFNotificationRuleTemplate), typeof(double)));
				columns.Add(new AFCsvColumn(false, string.Empty, AFNotificationRuleTemplate.XML_CRITERIA_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULETMPL_CRITERIA, typeof(AFNotificationRuleTemplate), typeof(string)));
				columns.Add(new AFCsvColumn(false, string.Empty, AFNotificationRuleTemplate.XML_CONTENTEXAMPLE_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULETMPL_CONTENTEXAMPLE, typeof(AFNotificationRuleTemplate), typeof(AFObject)));
				columns.Add(new AFCsvColumn(false, string.Empty, AFNotificationRuleTemplate.XML_DEFAULTDELIVERYFORMATS_COL, Properties.Resources.CSVCOL_DESC_NOTIFRULETMPL_DEFAULTDELIVERYFORMATS, typeof(AFNotificationRuleTemplate), typeof(AFDefaultDeliveryFormats)));

				columns.AddRange(AFDeliveryFormat.GetCsvColumns());
				columns.AddRange(AFNotificationRuleSubscriber.GetCsvColumns(true));
				columns.SetType(typeof(AFNotificationRuleTemplate));
			}

			return columns;
		}

		#endregion

		#region TargetID

		/// <summary>
		/// Same object-or-Guid scheme as ContentExampleID. The setter keeps an already resolved
		/// target that has the same ID, and an empty Guid clears the target.
		/// </summary>
		internal System.Guid TargetID
		{
			get
			{
				object target = _targetOrID;
				if (target is System.Guid)
					return (System.Guid)target;

				AFElementTemplate obj = target as AFElementTemplate;
				return (obj != null) ? obj.ID : System.Guid.Empty;
			}
			set
			{
				if (value == System.Guid.Empty)
				{
					_targetOrID = null;
				}
				else if (TargetID != value)
				{
					_targetOrID = value;
				}
			}
		}

		internal AFElementTemplate GetTarget(bool inLoad)
		{
			if (!inLoad)
				LoadHeader(true);

			// GetTemplate may replace the stored Guid with the resolved template through the ref
			// argument.
			return AFElementTemplate.GetTemplate(this, ref _targetOrID, inLoad);
		}

		/// <summary>
		/// Sets AF Element Template target for Notification Rule Template.
		/// </summary>
		/// <param name="newTarget">AF Element Template to set.</param>
		/// <param name="origTarget">Origin target.</param>
		/// <param name="addToNotifications">Add to AF Element Template notification regardless.</param>
		/// <param name="checkOut">Auto checkout after.</param>
		internal void SetTarget(AFElementTemplate newTarget, AFElementTemplate origTarget = null, bool addToNotifications = true, bool checkOut = false)
		{
			// With checkOut false, InitEventItems is never called (the && short-circuits) and the
			// flag stays false.
			bool raiseEventItems = checkOut && InitEventItems();
			try
			{
				if (checkOut)
					AutoCheckOut();

				if (newTarget != null)
				{
					if (addToNotifications)
					{
						// Force load child object. Here we safe guard the operation in case user is importing from xml.
						if (newTarget.AFTransactable.IsNewInSandbox && !newTarget.IsNotificationTemplatesLoaded)
							newTarget.LoadNotificationRuleTemplates();

						// A target that already holds a template with this name rejects the
						// assignment with InvalidOperationException.
						if (newTarget.IsNotificationTemplatesLoaded && newTarget.NotificationRuleTemplates.Contains(Name))
							throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ALREADY_EXISTS, this));
					}

					_targetOrID = newTarget;

					// A new template without a database joins the target's database here, and also
					// its template list when addToNotifications is set.
					if (IsNew && this.MyDatabase == null && newTarget.Database != null)
						newTarget.Database.AddNewObject<AFNotificationRuleTemplate>((addToNotifications) ? newTarget.NotificationRuleTemplates : null, this);

					newTarget.AddNotificationRuleTemplate(this, addToNotifications);
				}
				else
				{
					_targetOrID = null;
				}
			
				// The previous target is told to drop this template only after the new one is set,
				// and it is passed the new target.
				if (origTarget != null)
					origTarget.RemoveNotificationRuleTemplate(this, newTarget, true);
			}
			finally
			{
				RaiseEventItems(raiseEventItems);
			}
		}
		#endregion

		#region Remote Proxy

		internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
		{
			dcNotificationRuleTemplate dataTemplate;
			using (AFSerialProxy proxy = this.GetProxy())
			{
				// Fetches by ID and name and can check out in the same call; alreadyCheckedOut
				// comes back from the server.
				dataTemplate = proxy.GetNotificationRuleTemplate(this.ID, this.GetMyName(), checkOut, out alreadyCheckedOut);
			}
			if (dataTemplate != null)
			{
				return UpdateData(dataTemplate, dataTemplate.Header, raiseEvents, inLoad);
			}

			// A null reply means the template is gone on the server. It is marked deleted, evicted
			// from the cache and reported with a Delete event, and true is returned as a change.
			if (AFETWTrace.IsCacheVerboseEnabled)
				AFETWTrace.Write(Properties.NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, this);

			// it could have been checked in remotely
			IsDeleted = true;
			this.PISystem.Manager.NotificationRuleTemplates.RemoveObject(this, true);
			AddChangedEvent(AFChangeAction.Delete);

			return true;
		}

		internal override void RemoteAddReferencedObjects(AFProcessChangesList changesList)
		{
			base.RemoteAddReferencedObjects(changesList);

			// On check-in, elements with auto-created objects from this template are added to the
			// changes list.
			if (this.Database != null && changesList.Mode == AFProcessChangesList.ProcessMode.CheckIn)
				this.Database.AddElementsWithAutoCreatedObjects(changesList, this);

			// categories
			IEnumerator<AFCategory> categories = Categories.GetLoadedObjectsEnumerator();
			while (categories.MoveNext())
			{
				changesList.AddReferenceIfNew(categories.Current);
			}

			Subscribers.AddReferencedContactTemplates(changesList);

			// The example and the target are read in load mode so that collecting references does
			// not load the header.
			changesList.AddReferenceIfNew(GetContentExample(true));
			changesList.AddReferenceIfNew(GetTarget(true));
		}

		internal static void RemoteSaveNotificationRuleTemplate(bool checkIn, AFDatabase database, HashSet<System.Guid> processedItems, dcNotificationRuleTemplate[] changes, dcObjectIdentity[] deletedIdentities, Guid[] elementsWithAutoCreatedNotifications)
		{
			int[] oldRevisionNumbers;
			long[] stamps;
			DateTime modifyDate;
			using (AFSerialProxy proxy = database.GetProxy())
			{
				// One proxy call saves both changes and deletions, returning the previous revision
				// numbers, stamps and a modify date that are then applied to the local objects.
				oldRevisionNumbers = proxy.SaveNotificationRuleTemplate(checkIn, changes, deletedIdentities, elementsWithAutoCreatedNotifications, out stamps, out modifyDate);
			}

			PISystem system = database.PISystem;
			try
			{
				// note that we do not check if a null item was returned which indicates
				// the remote checked-in item was deleted by somebody else
				AFObject.UpdateChangedObjects(system, checkIn, false, changes, deletedIdentities, oldRevisionNumbers, stamps, modifyDate);

			}
			finally
			{
				// Runs in finally so the manager finishes its refresh bookkeeping even when
				// applying the results throws.
				system.Manager.FinishRefreshTransactableItems(true, processedItems);
			}
		}

		internal override void RemoteCheckIn()
		{
			// A deleted template is sent only as an identity in the deletion list; otherwise its
			// full changes are gathered and saved.
			if (IsDeleted) // delete remotely
			{
				dcObjectIdentity identity = new dcObjectIdentity(this);
				RemoteSaveNotificationRuleTemplate(true, this.Database, null, null, new dcObjectIdentity[] { identity }, null);
			}
			else
			{
				dcNotificationRuleTemplate template = new dcNotificationRuleTemplate();
				template.Header = new dcNotificationRuleTemplateHeader();
				GetChanges(template, template.Header);
				RemoteSaveNotificationRuleTemplate(true, this.Database, null, new dcNotificationRuleTemplate[] { template }, null, null);
			}
		}

		internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
		{
			base.GetChanges(changes, header, parentCollection, idx);
			dcNotificationRuleTemplateHeader nrTemplateHeader = header as dcNotificationRuleTemplateHeader;

			// Database is dereferenced, so the template must belong to a database before its
			// changes can be gathered.
			nrTemplateHeader.DatabaseID = this.Database.ID;
			nrTemplateHeader.Description = _description;
			AFElementTemplate target = GetTarget(true);
			// A target that is missing or deleted is sent as an empty Guid.
			nrTemplateHeader.TargetID = (target == null || target.IsDeleted) ? System.Guid.Empty : target.ID;
			nrTemplateHeader.CategoriesString = _categoriesString;
			nrTemplateHeader.NonrepetitionInterval = _nonrepetitionInterval.Ticks;
			nrTemplateHeader.ResendInterval = _resendInterval.Ticks;
			nrTemplateHeader.CreateEnabled = _createEnabled;
			nrTemplateHeader.Criteria = _criteria;
			nrTemplateHeader.MultiTriggerEventOption = (short)this._multiTriggerEventOption;
			// The example ID and type are written only when they differ from what the header
			// already carries.
			if (ContentExampleID != nrTemplateHeader.ContentExampleID)
			{
				nrTemplateHeader.ContentExampleID = ContentExampleID;
				nrTemplateHeader.ContentExampleType = (byte)this.ContentExampleType;
			}

			if (!IsDeleted)
			{
				dcNotificationRuleTemplate nrTemplateChanges = changes as dcNotificationRuleTemplate;

                // categories
                _categories.GetChanges(nrTemplateChanges, header);
				nrTemplateChanges.CategoriesNotification = nrTemplateChanges.CategoriesNotificationRuleList.ToArray();
				_categoriesString = AFCategory.BuildCategoryString(nrTemplateChanges.CategoriesStringList);
				nrTemplateHeader.CategoriesString = _categoriesString;

				// delivery formats
				_deliveryFormats.GetChanges(nrTemplateChanges, nrTemplateHeader);

				// The subscribers collection is checked for null here, unlike the categories and
				// delivery formats collections.
				if (this._subscribers != null)
					_subscribers.GetChanges(nrTemplateChanges, nrTemplateHeader);
				nrTemplateChanges.Subscribers = nrTemplateChanges.SubscribersList.ToArray();
				nrTemplateChanges.DeliveryFormats = nrTemplateChanges.DeliveryFormatsList.ToArray();
				nrTemplateChanges.DefaultDeliveryFormats = (this._defaultDeliveryFormats == null) ? null : this._defaultDeliveryFormats.ToGuidArray();
			}
		}
		#endregion
		#region Update Data & Header

		/// <summary>
		/// Each header field is compared with the current value and copied only when it differs,
		/// setting hasChanges. Strings are compared through StringCompare, and intervals arrive as
		/// ticks. Security and check-out info are updated whether or not the header is of this
		/// type.
		/// </summary>
		internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
		{
			bool hasChanges = base.UpdateHeaderImplementation(data, header);
			dcNotificationRuleTemplateHeader nrTemplataHeader = header as dcNotificationRuleTemplateHeader;
			if (nrTemplataHeader != null)
			{
				if (!AFSupport.StringCompare(_description, nrTemplataHeader.Description, true))
				{
					AFObject.SetBool(ref hasChanges);
					_description = nrTemplataHeader.Description;
				}
				if (!AFSupport.StringCompare(_categoriesString, nrTemplataHeader.CategoriesString, true))
				{
					AFObject.SetBool(ref hasChanges);
					_categoriesString = nrTemplataHeader.CategoriesString;
				}
				if (_createEnabled != nrTemplataHeader.CreateEnabled)
				{
					AFObject.SetBool(ref hasChanges);
					_createEnabled = nrTemplataHeader.CreateEnabled;
				}
				if (this.TargetID != nrTemplataHeader.TargetID)
				{
					AFObject.SetBool(ref hasChanges);
					// Going through the TargetID setter keeps a resolved target when the ID is
					// unchanged and clears it for an empty ID.
					this.TargetID = nrTemplataHeader.TargetID;
				}
				if (_nonrepetitionInterval.Ticks != nrTemplataHeader.NonrepetitionInterval)
				{
					AFObject.SetBool(ref hasChanges);
					_nonrepetitionInterval = new TimeSpan(nrTemplataHeader.NonrepetitionInterval);
				}
				if (_resendInterval.Ticks != nrTemplataHeader.ResendInterval)
				{
					AFObject.SetBool(ref hasChanges);
					_resendInterval = new TimeSpan(nrTemplataHeader.ResendInterval);
				}
				if (_multiTriggerEventOption != (AFMultiTriggerEventOption)nrTemplataHeader.MultiTriggerEventOption)
				{
					AFObject.SetBool(ref hasChanges);
					_multiTriggerEventOption = (AFMultiTriggerEventOption)nrTemplataHeader.MultiTriggerEventOption;
				}
				if (_createEnabled != nrTemplataHeader.CreateEnabled)
				{
					AFObject.SetBool(ref hasChanges);
					_createEnabled = nrTemplataHeader.CreateEnabled;
				}
				if (!AFSupport.StringCompare(_criteria, nrTemplataHeader.Criteria, true))
				{
					AFObject.SetBool(ref hasChanges);
					_criteria = nrTemplataHeader.Criteria;
				}
				if (ContentExampleID != nrTemplataHeader.ContentExampleID)
				{
					AFObject.SetBool(ref hasChanges);
					this.ContentExampleID = nrTemplataHeader.ContentExampleID;
					this.ContentExampleType = (AFIdentity)nrTemplataHeader.ContentExampleType;
				}
			}

			_security.UpdateSecurityInfo(header as IdcSecurityHeader);
			_transactable.UpdateCheckOutInfo(header as IdcCheckOutInfoHeader);
			return hasChanges;
		}

		internal override void UpdateObjectAndChildren(AFObject.UpdateObjectAction action, bool newValue = false)
		{
			base.UpdateObjectAndChildren(action, newValue);

			if (_subscribers != null)
				_subscribers.UpdateObjectAndChildren(action, newValue);
		}


		internal override bool UpdateData(IdcObjectData data, IdcObjectHeader header, bool raiseEvents, bool inLoad)
		{
			bool hasChange = false;

			// When StartUpdateInProgress refuses, nothing is touched and false is returned.
			// Otherwise FinishUpdateInProgress always runs in the finally block.
			if (!this.AFTransactable.StartUpdateInProgress())
				return hasChange;

			try
			{
				hasChange = base.UpdateData(data, header, raiseEvents, inLoad);
				// The categories line dereferences this cast, so data must be a
				// dcNotificationRuleTemplate.
				dcNotificationRuleTemplate updatedTemplate = data as dcNotificationRuleTemplate;
				CreateSubCollections();
				AFCollectionMode mode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);
				if (_categories.Load(data, updatedTemplate.CategoriesNotification, mode))
				{
					AFObject.SetBool(ref hasChange);
				}

				// sort the subscribers
				if (_subscribers.Load(data,
					updatedTemplate.ParentSubscribers.Values.OrderBy(s => s.Order).Cast<OSIsoft.AF.Service.IdcObjectHeader>().ToList(),
					mode))
				{
					AFObject.SetBool(ref hasChange);
				}

				if (_deliveryFormats.Load(data, updatedTemplate.DeliveryFormats, mode))
				{
					AFObject.SetBool(ref hasChange);
				}
				// This runs only after both the subscribers and the delivery formats are loaded.
				_subscribers.UpdateDeliveryChannel();

				if (_defaultDeliveryFormats.Load(updatedTemplate?.DefaultDeliveryFormats))
				{
					AFObject.SetBool(ref hasChange);
				}
			}
			finally
			{
				this.AFTransactable.FinishUpdateInProgress();
			}
			return hasChange;
		}

		internal void CreateCategories(AFCategories categories)
		{
			// The check is decided once, before the loop. An initially empty target collection
			// takes every category without name checks; otherwise names already present are
			// skipped.
			bool useInList = categories.Count > 0;
			foreach (AFCategory cat in this.Categories)
			{
				if (!useInList || !categories.Contains(cat.Name))
					categories.Add(cat, true);
			}
		}
		#endregion
	}
}
