/*
 * Provides the abstract base for AF collections: it keeps an identity, a set of collection-type
 * flag bits and the owning parent object. From the parent it derives the PI system, database,
 * permission checks, proxy, query date and path text. Static helpers map a collection identity to
 * the identity of its items, and test or change bits in mode values passed as int or
 * AFCollectionMode. FullPathName builds a path by recursing into parent objects and picking a
 * separator from the identity. A name ending in "*" is made unique, either reserved on the server
 * through a primary proxy for some item kinds, or on the client by counting up a numeric suffix
 * until the list no longer contains it.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Diagnostics;
using System;
using System.Collections.Generic;
using System.Xml;
using PI = OSIsoft.AF;
using System.Diagnostics;
using System.Globalization;

namespace OSIsoft.AF
{
	/// <summary>
	/// <b>AFCollection</b> is the base class for all AF collection objects.
	/// These collection objects are used to hold the various objects inside of AF such as
	/// <see cref='PI.PISystems'/>, <see cref='PI.AFDatabases'/>, <see cref='PI.Asset.AFElements'/>, <see cref='PI.Asset.AFAttributes'/>, etc. This class
	/// is an abstract class and all objects of it will instead be derived from it, such
	/// as <see cref='PI.PISystems'/>, <see cref='PI.AFDatabases'/>, etc.
	/// </summary>
	[Serializable]
	[DebuggerDisplay("{Identity}")]
	public abstract class AFCollection :
		IAFObjectContext
	{
		/// <summary>
		/// Page-size and page-number sentinels. The page numbers here are negative, which keeps
		/// them apart from FirstWeakReferencePage, which is 0.
		/// </summary>
		internal const int NotPagedPageSize = int.MaxValue;
		/// <summary>
		/// Besides any threshold use, GenerateClientUniqueName uses this value (10) as the decimal
		/// base when it reads trailing digits.
		/// </summary>
		internal const int DefaultThreshold = 10;
		internal const int LastIndex = -1;
		internal const int UnknownPage = -1;
		internal const int AddedItemsPage = -2;
		internal const int DebugPage = -99;
		internal const int FirstWeakReferencePage = 0;

		/// <summary>
		/// Set only by the constructor and may be null; with no parent, PISystem, MyDatabase,
		/// IsDeleted and the permission checks fall back to null, false or doing nothing.
		/// </summary>
		private AFObject _parent;
		/// <summary>
		/// Created once and changed in place by SetLastCollUpdate and ResetLastCollUpdate; the
		/// reference is never replaced.
		/// </summary>
		private AFUpdateStamp _lastCollUpdate = new AFUpdateStamp();

		/// <summary>
		/// Lets each derived collection re-key an item it holds when that item's id changes.
		/// </summary>
		internal abstract void ChangeItemId(AFObject item, Guid oldId, Guid newId);

		internal AFCollection(AFIdentity identity, AFCollectionType collectionType, AFObject parent)
		{
			Identity = identity;
			CollectionType = collectionType;
			_parent = parent;
		}

		internal bool InitEventItems ()
		{
			// Without a PI system there is no event queue, and the result is false.
			return PISystem?.EventQueue.InitEventItems () ?? false;
		}

		internal void RaiseEventItems (bool raiseEvents)
		{
			// Without a PI system this call does nothing.
			PISystem?.EventQueue.RaiseEventItems (raiseEvents);
		}

		internal static void CheckFeatureSupported (
		  AFCollection collection,
		  PISystemFeatures feature)
		{
			// The static form accepts a null collection and then checks nothing.
			if (collection != null)
				collection.CheckFeatureSupported (feature);
		}

		internal void CheckFeatureSupported (PISystemFeatures feature)
		{
			// The feature check is skipped when the collection has no PI system.
			if (PISystem != null)
				PISystem.CheckFeatureSupported (feature, true);
		}

		/// <exclude />
		internal static AFIdentity GetItemIdentity (AFIdentity collectionIdentity)
		{
			// Maps a collection identity to the identity of its items, e.g. Elements gives
			// Element. The EnumerationSet identity yields EnumerationValue, while EnumerationSets
			// yields EnumerationSet. Both Attributes and AttributeList give Attribute, and both
			// UOMGroup and UOMGroups give UOMGroup. Any identity not listed gives Unknown.
			switch (collectionIdentity)
			{
			  case AFIdentity.Systems:
			    return AFIdentity.System;
			  case AFIdentity.UOMs:
			    return AFIdentity.UOM;
			  case AFIdentity.UOMBaseClasses:
			    return AFIdentity.UOMBaseClass;
			  case AFIdentity.UOMClasses:
			    return AFIdentity.UOMClass;
			  case AFIdentity.Databases:
			    return AFIdentity.Database;
			  case AFIdentity.Adjustments:
			    return AFIdentity.Adjustment;
			  case AFIdentity.Analyses:
			    return AFIdentity.Analysis;
			  case AFIdentity.AnalysisRules:
			    return AFIdentity.AnalysisRule;
			  case AFIdentity.AnalysisTemplates:
			    return AFIdentity.AnalysisTemplate;
			  case AFIdentity.Attributes:
			  case AFIdentity.AttributeList:
			    return AFIdentity.Attribute;
			  case AFIdentity.AttributeTemplates:
			    return AFIdentity.AttributeTemplate;
			  case AFIdentity.BaseElements:
			    return AFIdentity.BaseElement;
			  case AFIdentity.CategoriesAnalysis:
			    return AFIdentity.CategoryAnalysis;
			  case AFIdentity.CategoriesAttribute:
			    return AFIdentity.CategoryAttribute;
			  case AFIdentity.CategoriesElement:
			    return AFIdentity.CategoryElement;
			  case AFIdentity.CategoriesNotificationRule:
			    return AFIdentity.CategoryNotificationRule;
			  case AFIdentity.CategoriesReferenceType:
			    return AFIdentity.CategoryReferenceType;
			  case AFIdentity.CategoriesTable:
			    return AFIdentity.CategoryTable;
			  case AFIdentity.Connections:
			    return AFIdentity.Connection;
			  case AFIdentity.CollectiveMembers:
			    return AFIdentity.CollectiveMember;
			  case AFIdentity.DeliveryFormats:
			    return AFIdentity.DeliveryFormat;
			  case AFIdentity.Elements:
			    return AFIdentity.Element;
			  case AFIdentity.ElementTemplates:
			    return AFIdentity.ElementTemplate;
			  case AFIdentity.EnumerationSet:
			    return AFIdentity.EnumerationValue;
			  case AFIdentity.EnumerationSets:
			    return AFIdentity.EnumerationSet;
			  case AFIdentity.EventFrames:
			    return AFIdentity.EventFrame;
			  case AFIdentity.Layers:
			    return AFIdentity.Layer;
			  case AFIdentity.Libraries:
			    return AFIdentity.Library;
			  case AFIdentity.Notifications:
			    return AFIdentity.Notification;
			  case AFIdentity.NotificationContacts:
			    return AFIdentity.NotificationContact;
			  case AFIdentity.NotificationContactTemplates:
			    return AFIdentity.NotificationContactTemplate;
			  case AFIdentity.NotificationContents:
			    return AFIdentity.NotificationContent;
			  case AFIdentity.NotificationRules:
			    return AFIdentity.NotificationRule;
			  case AFIdentity.NotificationRuleTemplates:
			    return AFIdentity.NotificationRuleTemplate;
			  case AFIdentity.PICollectiveMembers:
			    return AFIdentity.PICollectiveMember;
			  case AFIdentity.PIServers:
			    return AFIdentity.PIServer;
			  case AFIdentity.PlugInsAnalysisRule:
			    return AFIdentity.PlugInAnalysisRule;
			  case AFIdentity.PlugInsTimeRule:
			    return AFIdentity.PlugInTimeRule;
			  case AFIdentity.PlugInsDataReference:
			    return AFIdentity.PlugInDataReference;
			  case AFIdentity.PlugInsDeliveryChannel:
			    return AFIdentity.PlugInsDeliveryChannel;
			  case AFIdentity.Ports:
			    return AFIdentity.Port;
			  case AFIdentity.ReferenceTypes:
			    return AFIdentity.ReferenceType;
			  case AFIdentity.Results:
			    return AFIdentity.Result;
			  case AFIdentity.SecurityIdentities:
			    return AFIdentity.SecurityIdentity;
			  case AFIdentity.SecurityMappings:
			    return AFIdentity.SecurityMapping;
			  case AFIdentity.Tables:
			    return AFIdentity.Table;
			  case AFIdentity.TableConnections:
			    return AFIdentity.TableConnection;
			  case AFIdentity.TimeRules:
			    return AFIdentity.TimeRule;
			  case AFIdentity.UOMGroup:
			  case AFIdentity.UOMGroups:
			    return AFIdentity.UOMGroup;
			  default:
			    return AFIdentity.Unknown;
			}
		}

		/// <summary>
		/// Gets a reference to the <see cref='PI.PISystem'/> that the collection belongs to.
		/// </summary>
		/// <value>The reference to the <see cref='PI.PISystem'/> that the collection belongs to.</value>
		public PISystem PISystem
		{
			get
			{
				// Goes through the virtual MyPISystem, so a derived collection that overrides it
				// changes this public value too.
				return MyPISystem;
			}
		}

		/// <summary>
		/// Gets the unique Identity of the collection.
		/// </summary>
		/// <value>The unique Identity of the collection.</value>
		public AFIdentity Identity { get; }

        /// <summary>
        /// The identity of the items the collection is meant to hold.
        /// </summary>
        /// <value>The Identity of the items in the collection.</value>
        /// <remarks>
        /// This property uses <seealso cref="AFCollection.GetItemIdentity"/> to extract the identity of the items
        /// within the collection.
        /// </remarks>
        public virtual AFIdentity ItemIdentity
		{
			get
			{
				return AFCollection.GetItemIdentity (Identity);
			}
		}

		/// <summary>
		/// Gets the number of items in the collection, loading it first when needed (the typed
		/// collection's own Count, for callers that hold the untyped collection).
		/// </summary>
		public int Count => ((System.Collections.ICollection)this).Count;

		/// <summary>
		/// Gets whether or not the owner of the collection is deleted.
		/// </summary>
		/// <value>Returns <c>true</c> if the owner of the collection is deleted; returns <c>false</c> if the owner of the collection is not deleted.</value>
		public bool IsDeleted
		{
			get
			{
				// A collection with no parent reports false.
				return ParentObject?.IsDeleted
				       ?? false;
			}
		}

		/// <summary>
		/// <para>Returns a string representation of this object in the type AFIdentity.</para>
		/// </summary>
		/// <returns>String representation of this object.</returns>
		[DebuggerStepThrough]
		public override string ToString ()
		{
			// AFExtendedProperties.Identity returns AFIdentity.Unknown .
			if ((Identity == AFIdentity.Unknown) && (this is AFExtendedProperties))
				return "ExtendedProperties";
			else
				return Identity.ToString ();
		}

		[DebuggerStepThrough]
		public override int GetHashCode ()
		{
			int returnValue = Identity.GetHashCode ();
			if (ParentObject != null)
				AFSupport.CombineHashCodes (returnValue, ParentObject.ID.GetHashCode ());

			return returnValue;
		}

		/// <summary>
		/// The private setter lets SetIsStrongReference and ClearIsStrongReference toggle the
		/// StrongReference bit after construction.
		/// </summary>
		internal AFCollectionType CollectionType { get; private set; }

		internal bool AllowDuplicateIDs => CollectionType.IsFlagSet (AFCollectionType.AllowDuplicateIDs);

		internal bool AllowDuplicateNames
		{
			get
			{
				// The flag alone is enough; otherwise a list that is paging also allows duplicate
				// names, and a collection that is not an IAFList does not.
				if (CollectionType.IsFlagSet (AFCollectionType.AllowDuplicateNames))
					return true;

				return (this as IAFList)?.IsPaging
				       ?? false;
			}
		}

		internal bool IsUserDefined => CollectionType.IsFlagSet (AFCollectionType.UserDefined);

		internal bool IsServerCollection => CollectionType.IsFlagSet (AFCollectionType.ServerCollection);

		internal bool NoAutoCheckOut => CollectionType.IsFlagSet (AFCollectionType.NoAutoCheckOut);

		internal bool IsSubCollection => CollectionType.IsFlagSet (AFCollectionType.SubCollection);

		internal bool IsRefCollection => CollectionType.IsFlagSet (AFCollectionType.RefCollection);

		internal bool IsNamedCollection => CollectionType.IsFlagSet (AFCollectionType.NamedCollection);

		internal bool AutoAddObjectManager => CollectionType.IsFlagSet (AFCollectionType.AutoAddObjectManager);

		internal bool AutoCheckOutClientOnly => CollectionType.IsFlagSet (AFCollectionType.AutoCheckOutClientOnly);

		// Sub Collection Types
		internal bool AllowedParent => CollectionType.IsFlagSet (AFCollectionType.AllowedParentSubType);

		internal bool AllowedChild => CollectionType.IsFlagSet (AFCollectionType.AllowedChildSubType);

		internal bool Indirect => CollectionType.IsFlagSet (AFCollectionType.IndirectSubType);

		internal bool Derived => CollectionType.IsFlagSet (AFCollectionType.DerivedSubType);

		internal bool Reference => CollectionType.IsFlagSet (AFCollectionType.ReferenceSubType);

		internal bool IsStrongReference => CollectionType.IsFlagSet (AFCollectionType.StrongReference);

		protected void SetIsStrongReference ()
		{
			CollectionType |= AFCollectionType.StrongReference;
		}

		protected void ClearIsStrongReference ()
		{
			CollectionType &= ~AFCollectionType.StrongReference;
		}

		internal AFCollectionSubType CollectionSubType
		{
			get
			{
				// The subtype bits are tested in a fixed order, so if several are set the first
				// wins: AllowedChild, then AllowedParent, Indirect, Derived and Reference.
				if (AllowedChild)
					return AFCollectionSubType.AllowedChild;
				if (AllowedParent)
					return AFCollectionSubType.AllowedParent;
				if (Indirect)
					return AFCollectionSubType.Indirect;
				if (Derived)
					return AFCollectionSubType.Derived;
				if (Reference)
					return AFCollectionSubType.Reference;

				return AFCollectionSubType.None;
			}
		}

		// Mode helpers
		// Full/Reference Mode
		internal static bool IsFullMode (int mode)
		{
			// These mode helpers take the mode as an int and cast it to AFCollectionMode before
			// testing a single bit.
			return ((AFCollectionMode) mode).IsFlagSet (AFCollectionMode.Full);
		}

		// DefinedByTemplate/NotDefinedByTemplate Mode
		internal static bool IsDefinedByTemplateMode (int mode)
		{
			return ((AFCollectionMode) mode).IsFlagSet (AFCollectionMode.DefinedByTemplate);
		}

		internal static bool IsNotDefinedByTemplateMode (int mode)
		{
			return ((AFCollectionMode) mode).IsFlagSet (AFCollectionMode.NotDefinedByTemplate);
		}

		// RaiseEvents Mode
		internal static bool IsRaiseEventsMode (int mode)
		{
			return ((AFCollectionMode) mode).IsFlagSet (AFCollectionMode.RaiseEvents);
		}

		// RaiseEventChange Mode
		internal static bool IsRaiseChangeEventMode (int mode)
		{
			return ((AFCollectionMode) mode).IsFlagSet (AFCollectionMode.RaiseChangeEvent);
		}

		internal static void ClearRaiseChangeEventMode (ref int mode)
		{
			AFCollectionMode modeTemp = (AFCollectionMode) mode;

			// Only the RaiseChangeEvent bit is cleared; every other bit is written back unchanged
			// through the ref parameter.
			modeTemp &= ~AFCollectionMode.RaiseChangeEvent;

			mode = (int) modeTemp;
		}

		// ObjectManagerAdded Mode
		internal static bool IsObjectManagerAdded (int mode)
		{
			return ((AFCollectionMode) mode).IsFlagSet (AFCollectionMode.ObjectManagerAdded);
		}

		// InLoad Mode
		internal static bool IsInLoadMode (int mode)
		{
			return ((AFCollectionMode) mode).IsFlagSet (AFCollectionMode.InLoad);
		}

		// Loaded Mode
		internal static bool IsLoadedMode (int mode)
		{
			return ((AFCollectionMode) mode).IsFlagSet (AFCollectionMode.Loaded);
		}

		internal static void ClearLoadedMode (ref AFCollectionMode mode)
		{
			// Clears only the Loaded bit of the caller's value.
			mode = mode & ~AFCollectionMode.Loaded;
		}

		// Delete Mode
		internal static bool IsDeleteMode (int mode)
		{
			return ((AFCollectionMode) mode).IsFlagSet (AFCollectionMode.Delete);
		}

		// Set Full/Reference Mode
		internal static int SetFullMode (int mode)
		{
			// The int form answers callers that carry the mode as an int.
			return (int) SetFullMode ((AFCollectionMode) mode);
		}

		internal static AFCollectionMode SetFullMode (AFCollectionMode mode)
		{
			// Full and Reference are kept exclusive: setting one clears the other. E.g. a mode of
			// Reference|RaiseEvents becomes Full|RaiseEvents.
			return (mode & ~AFCollectionMode.Reference) | AFCollectionMode.Full;
		}

		internal static int SetReferenceMode (int mode)
		{
			// The int form answers callers that carry the mode as an int.
			return (int) SetReferenceMode ((AFCollectionMode) mode);
		}

		internal static AFCollectionMode SetReferenceMode (AFCollectionMode mode)
		{
			// Mirror of SetFullMode: Full is cleared before Reference is added.
			return (mode & ~AFCollectionMode.Full) | AFCollectionMode.Reference;
		}

		internal static AFCollectionMode AddRaiseEventsAndInLoad (
		  AFCollectionMode mode,
		  bool raiseEvents,
		  bool inLoad)
		{
			// Only adds bits; a false argument leaves any bit already set in the mode as it is.
			if (raiseEvents)
				mode |= AFCollectionMode.RaiseEvents;
			if (inLoad)
				mode |= AFCollectionMode.InLoad;

			return mode;
		}

		internal AFObject ParentObject => _parent;

		internal bool IsParentObjectNew
		{
			get
			{
				// False when there is no parent or the parent has no transactable part.
				return ParentObject?.AFTransactable?.IsNew
				       ?? false;
			}
		}

		internal virtual AFDatabase MyDatabase
		{
			get
			{
				return ParentObject?.MyDatabase;
			}
		}

		internal virtual PISystem MyPISystem
		{
			get
			{
				return ParentObject?.PISystem;
			}
		}

		internal Guid NewGuid ()
		{
			// The new id is built from the identity of the items this collection holds, not the
			// collection's own identity.
			return AFGuid.NewGuid (ItemIdentity, PISystem);
		}

		/// <summary>
		/// Adding to or changing the collection needs write permission on the object that owns it.
		/// </summary>
		internal void CheckWritePermission ()
		{
			// With no parent, no permission is checked.
			ParentObject?.CheckWritePermission();
		}

		/// <summary>
		/// Removing an item needs delete permission on the item itself.
		/// </summary>
		internal void CheckDeletePermission (AFObject item)
		{
			// A null item is not checked.
			item?.CheckDeletePermission();
		}

		internal AFSerialProxy GetProxy ()
		{
			// Falls back to PISystem, which comes from the virtual MyPISystem, so an override can
			// still supply a proxy when there is no parent; the result is null if neither exists.
			AFObject parentObject = ParentObject
			       ?? (AFObject) PISystem;

			return parentObject?.GetProxy(false);
		}

		protected virtual void ResetCollection ()
		{
			// Empty hook; ResetLastCollUpdate calls it last, after the stamp and remote time are
			// cleared.
			;
		}

		internal AFUpdateStamp LastCollUpdate => _lastCollUpdate;

		internal void SetLastCollUpdate ()
		{
			// Get the most recent object update as our baseline
            AFUpdateStamp objUpdateStamp;

            // The baseline is chosen in order: a non-server collection with a transactable parent
            // uses the parent's LastObjUpdate; a PISystem parent uses the system stamp; an
            // AFDatabase parent uses the database stamp; otherwise a stamp is built from
            // NextStamp. A server collection with a transactable parent therefore falls through to
            // the later branches.
            if (!IsServerCollection && ParentObject != null && ParentObject.AFTransactable != null)
		    {
		        objUpdateStamp = ParentObject.AFTransactable.LastObjUpdate;
		    }
		    else if (ParentObject is PISystem)
			{
				objUpdateStamp = ParentObject.PISystem.LastSystemUpdate;
			}
			else if (ParentObject is AFDatabase)
			{
				objUpdateStamp = ParentObject.MyDatabase.LastDatabaseUpdate;
			}
			else
			{
			    objUpdateStamp = new AFUpdateStamp (AFUpdateStamp.NextStamp);
			}

		    // A baseline that is reset has no usable current value, so a new stamp is allocated
		    // for it instead.
		    ulong updateStamp = objUpdateStamp.IsReset ? AFUpdateStamp.AllocateNextStamp() : objUpdateStamp.Current;

            // The trace record is written only when cache detail tracing is on, and before the
            // stamp changes.
            if (AFETWTrace.IsCacheDetailEnabled)
				LastCollUpdate.WriteSet (ParentObject, Identity, "LastCollUpdate", updateStamp);
			LastCollUpdate.Set (updateStamp);
		}

		internal void ResetLastCollUpdate ()
		{
			if (AFETWTrace.IsCacheDetailEnabled)
				LastCollUpdate.WriteReset (ParentObject, Identity, "LastCollUpdate");
			// The order is: reset the stamp, clear the remote update time, then run the
			// ResetCollection hook.
			LastCollUpdate.Reset ();
			LastRemoteUpdateTime = DateTime.MinValue;
			ResetCollection ();
		}

		/// <exclude />
		internal virtual DateTime LastRemoteUpdateTime
		{
			get
			{
				// The base class keeps no remote update time: the getter returns the default value
				// and the setter discards its value. A derived collection must override both to
				// store one.
				return default(DateTime);
			}
			set
			{
				;
			}
		}

		/// <exclude />
		internal virtual AFTime QueryDate
		{
			get
			{
				// The query date comes from the parent through AFVersion.
				return AFVersion.GetQueryDate (ParentObject);
			}
		}

        /// <summary>
        /// Exposes the collection as an object context; ParentCollection is this collection itself.
        /// </summary>
        PISystem IAFObjectContext.PISystem => this.PISystem;
        AFDatabase IAFObjectContext.Database => MyDatabase;
        AFCollection IAFObjectContext.ParentCollection => this;

        internal virtual AFObject FindTransactedParentObject (bool searchPlugInParents)
		{
			// Delegates the search upward and returns null when there is no parent.
			if (ParentObject == null)
				return null;
			return ParentObject.FindTransactedParentObject (searchPlugInParents);
		}

		/// <summary>
		/// Finds the item (or items, with <paramref name="returnFoundItems"/>) of this collection
		/// that <paramref name="pathToken"/> names; AFCollection&lt;T&gt; implements it with its
		/// FindItemsInCollection.
		/// </summary>
		internal abstract AFObject FindObjectInCollection(ref AFPathToken pathToken, AFObject relativeFrom, bool handlePathInName, bool returnFoundItems, out IList<AFObject> foundItems);

		/// <summary>
		/// Same upward delegation as FindTransactedParentObject, for the securable parent.
		/// </summary>
		internal virtual AFObject FindSecurableParentObject (bool searchPlugInParents)
		{
			if (ParentObject == null)
				return null;
			return ParentObject.FindSecurableParentObject (searchPlugInParents);
		}

		internal static void AddFoundItem (AFObject item, ref IList<AFObject> foundItems)
		{
			// The list is created on the first non-null item, so it stays null when nothing was
			// found.
			if (item != null)
			{
				if (foundItems == null)
					foundItems = new List<AFObject> ();

				foundItems.Add (item);
			}
		}

		internal static AFObject AddFoundItem (
		  AFObject item,
		  bool returnFoundItems,
		  out IList<AFObject> foundItems)
		{
			// The item is returned unchanged. The out list is a new one-element list only when
			// returnFoundItems is true and the item is not null; in every other case it is null.
			if (returnFoundItems && item != null)
			{
				foundItems = new List<AFObject> ();
				foundItems.Add (item);
			}
			else
			{
				foundItems = null;
			}

			return item;
		}

		/// <summary>
		/// Decides whether the collection's own name appears in a path. LongName always yes;
		/// ShortName and FriendlyName never. ActiveDirectory yes, except for the six excluded
		/// collection types, which fall through. Attribute, attribute-template and
		/// enumeration-value collections then get no; any other collection gets yes unless AFPath
		/// treats it as the default collection.
		/// </summary>
		internal bool NameNeedsToBeSpecified (AFEncodeType encodeType)
		{
			if (encodeType == AFEncodeType.LongName)
				return true;
			if (encodeType == AFEncodeType.ShortName)
				return false;
			if (encodeType == AFEncodeType.FriendlyName)
				return false;

			if (encodeType == AFEncodeType.ActiveDirectory &&
			    !(this is AFDatabases) &&
			    !(this is AFEnumerationValues) &&
			    !(this is AFAttributes) &&
			    !(this is AFAttributeTemplates) &&
			    !(this is UOMs) &&
			    !(this is AFNotificationContacts))
				return true;
			if (this is AFAttributes ||
			    this is AFAttributeTemplates ||
			    this is AFEnumerationValues)
				return false;
			return (!AFPath.IsDefaultCollection (this));
		}

		internal string FullPathName (
		  AFEncodeType encodeType,
		  AFObject relativeTo,
		  bool inLoad,
		  bool checkInverseRelativity,
		  Stack<AFObject> recurseList)
		{
			AFObject parent = ParentObject;

			// ActiveDirectory encoding, except for UOMBaseClasses and Adjustments, answers at once
			// when the parent is relativeTo. Otherwise it replaces the parent with the transacted
			// parent, the database or the PI system before the shared logic below.
			if (encodeType == AFEncodeType.ActiveDirectory &&
			    Identity != AFIdentity.UOMBaseClasses &&
			    Identity != AFIdentity.Adjustments)
			{
				if (parent != null &&
				    parent == relativeTo)
				{
					if (NameNeedsToBeSpecified (encodeType))
					{
						if (this is AFEnumerationValues)
						{
							// Enumeration value collections use this fixed text in place of their
							// identity text.
							return "EnumerationValues";
						}
						else
							return Identity.ToString ();
					}

					if (encodeType != AFEncodeType.FriendlyName &&
					    encodeType != AFEncodeType.ShortName)
					{
						if (relativeTo is AFBaseElement)
						{
							if ((this is AFElements) ||
							    (this is AFEventFrames))
							{
								// Relative to a base element, its elements or event frames
								// collection is written as the relative marker `.\`.
								return ".\\";
							}
						}

						if (relativeTo is AFNotification ||
						    relativeTo is AFNotificationTemplate)
						{
							if (this is AFNotificationContacts)
							{
								return ".\\";
							}
						}
					}
					// Otherwise the collection adds nothing to a path relative to its own parent.
					return string.Empty;
				}
				else
				{
					AFObject newParentObj = null;
					// For these six collection kinds the transacted parent is not searched, so
					// they go straight to the database or PI system.
					if (!(this is AFElements) && !(this is AFEventFrames) &&
					    !(this is AFAnalyses) && !(this is AFAnalysisTemplates) &&
					    !(this is AFNotificationRules) && !(this is AFNotificationRuleTemplates))
						newParentObj = FindTransactedParentObject(true);

					if (newParentObj == null)
						if (relativeTo != null && MyDatabase == relativeTo.MyDatabase)
							newParentObj = this.MyDatabase;

					if (newParentObj == null)
						newParentObj = this.PISystem;

					// If every candidate is null, the original parent is kept.
					if (newParentObj != null)
						parent = newParentObj;
				}
			}

			// The same rules as the ActiveDirectory case above, now for a missing parent or one
			// that equals relativeTo after any substitution.
			if (parent == null || parent == relativeTo)
			{
				if (NameNeedsToBeSpecified (encodeType))
				{
					if (this is AFEnumerationValues)
					{
						return "EnumerationValues";
					}
					else
						return Identity.ToString ();
				}

				if (encodeType != AFEncodeType.FriendlyName &&
				    encodeType != AFEncodeType.ShortName)
				{
					if (relativeTo is AFBaseElement)
					{
						if ((this is AFElements) ||
						    (this is AFEventFrames))
						{
							return ".\\";
						}
					}

					if (relativeTo is AFNotification ||
					    relativeTo is AFNotificationTemplate)
					{
						if (this is AFNotificationContacts)
						{
							return ".\\";
						}
					}
				}

				return string.Empty;
			}

			// Recurses into the parent, passing every argument through unchanged, and then appends
			// this collection's part.
			string parentPathName = parent.FullPathName (
			  encodeType,
			  relativeTo,
			  inLoad,
			  checkInverseRelativity,
			  recurseList);

			// Friendly names drop the separator and identity: an empty parent path gives empty
			// text, and any other parent path is wrapped in the FMT_PATH_In1 resource format.
			if (encodeType == AFEncodeType.FriendlyName)
			{
				if (string.IsNullOrEmpty (parentPathName))
				{
					return string.Empty;
				}
				else
				{
					return AFObject.CurrentCultureFormat (
					  Properties.Resources.FMT_PATH_In1,
					  parentPathName);
				}
			}

			string pathSeparator;

			// Attribute and attribute-template collections are joined with "|"; all others use a
			// backslash.
			switch (Identity)
			{
			  case AFIdentity.Attributes:
			  case AFIdentity.AttributeTemplates:
			    pathSeparator = "|";
			    break;

			  default:
			    pathSeparator = "\\";
			    break;
			}

			// E.g. under LongName an AFElements collection with parent path P yields P followed by
			// a backslash and "Elements". Under ShortName an attributes collection yields P
			// followed by "|".
			if (NameNeedsToBeSpecified (encodeType))
			{
				if (this is AFEnumerationValues)
				{
					return parentPathName + pathSeparator + "EnumerationValues";
				}
				else
					return parentPathName + pathSeparator + Identity.ToString ();
			}
			else
				return parentPathName + pathSeparator;
		}

		protected virtual AFObject GetItem (
		  Guid id,
		  bool returnDeletedItems,
		  bool inLoad)
		{
			// The base class supports no lookup by id; derived collections must override it.
			throw new NotSupportedException ();
		}

		protected virtual AFObject GetItem (
		  string name,
		  bool returnDeletedItems,
		  bool handlePathInName,
		  bool inLoad)
		{
			// The base class supports no lookup by name; derived collections must override it.
			throw new NotSupportedException ();
		}

		internal virtual int ImportXml (
		  XmlReader reader,
		  PIImportMode importMode,
		  List<object []> deferredChanges)
		{
			// The base class imports nothing and reports 0 items.
			return 0;
		}

		internal string ExpandUniqueName (
		  string name,
		  string paramName = "name",
		  bool needToTrim = true)
		{
			// After trimming, a null or empty name throws ArgumentNullException, reported under
			// paramName.
			if (needToTrim)
			{
				name = AFSupport.TrimString (name);

				if (name == null || name == string.Empty)
					throw new ArgumentNullException (paramName);
			}

			// A trailing "*" asks for a generated name, e.g. "Pump*" becomes
			// GenerateUniqueName("Pump"). A name of "*" alone passes an empty prefix.
			if (name.EndsWith ("*", StringComparison.CurrentCultureIgnoreCase))
			{
				name = GenerateUniqueName (name.Substring (0, name.Length - 1));
			}

			return name;
		}

		private string GenerateUniqueName (string name)
		{
			AFIdentity itemIdentity = AFCollection.GetItemIdentity (Identity);

			// An empty prefix is replaced by a base name built from the item identity.
			if (name == null || name == string.Empty)
				name = AFNameSubstitution.GenerateBaseItemName (itemIdentity);

			if (PISystem != null)
			{
				// For the item kinds listed, the name is reserved on the server through the
				// primary proxy. Analyses and analysis templates are reserved there only when the
				// parent is a database; any other case, or having no PI system, falls back to
				// client-side generation.
				switch (itemIdentity)
				{
				  case AFIdentity.Database:
				  case AFIdentity.Case:
				  case AFIdentity.CategoryAnalysis:
				  case AFIdentity.CategoryAttribute:
				  case AFIdentity.CategoryElement:
				  case AFIdentity.CategoryReferenceType:
				  case AFIdentity.CategoryTable:
				  case AFIdentity.Contact:
				  case AFIdentity.Element:
				  case AFIdentity.ElementTemplate:
				  case AFIdentity.EnumerationSet:
				  case AFIdentity.Library:
				  case AFIdentity.Notification:
				  case AFIdentity.NotificationContactTemplate:
				  case AFIdentity.ReferenceType:
				  case AFIdentity.Table:
				  case AFIdentity.Transfer:
				  case AFIdentity.EventFrame:
				  case AFIdentity.NotificationTemplate:
				  case AFIdentity.TableConnection:
				  case AFIdentity.SecurityIdentity:
				  case AFIdentity.SecurityMapping:
				  case AFIdentity.CategoryNotificationRule:

				    // The name is reserved under the parent's id, or under the PI system's id when
				    // there is no parent.
				    Guid id = ParentObject?.ID ?? PISystem.ID;

				    // Switches to the primary first, and the using block disposes the edit proxy
				    // once ReserveName returns.
				    PISystem.SwitchToPrimary ();
				    using (AFSerialProxy proxy = PISystem.GetPrimaryProxyForEditOperation ("GenerateUniqueName"))
				    {
				        return proxy.ReserveName (
				            itemIdentity,
				            id,
				            name);
				    }

				  case AFIdentity.Analysis:
				  case AFIdentity.AnalysisTemplate:
				    if (ParentObject is AFDatabase)
				    {
				        PISystem.SwitchToPrimary ();
				        using (AFSerialProxy proxy = PISystem.GetPrimaryProxyForEditOperation ("GenerateUniqueName"))
				        {
				            return proxy.ReserveName (
				                itemIdentity,
				                ParentObject.ID,
				                name);
				        }
				    }
				    break;

				  default:
				    break;
				}
			}

			return GenerateClientUniqueName (name);
		}

		private string GenerateClientUniqueName (string name)
		{
			// A collection that is not an IAFList passes null, and the name is then returned
			// unchanged.
			return GenerateClientUniqueName (name, this as IAFList);
		}

		internal static string GenerateClientUniqueName (string name, IAFList items)
		{
			int final = 0;
			int multiply = 1;
			int numberDigits = 0;
			string nameFormat;

			// A name not already in the list is used as is, with no suffix.
			if (items == null || !items.Contains (name))
				return name;

			// Strips trailing digits and keeps their value and count. The length test keeps at
			// least one character, e.g. "123" leaves name "1" with final 23 and two digits.
			while (name.Length > 1 && char.IsDigit (name [name.Length - 1]))
			{
				final += (int) char.GetNumericValue (name [name.Length - 1]) * multiply;
				multiply *= DefaultThreshold;
				++numberDigits;
				name = name.Substring (0, name.Length - 1);
			}

			// A name with no numeric suffix gets a suffix at least one digit wide.
			if (numberDigits == 0)
				numberDigits = 1;

			// The doubled braces escape to literal braces, e.g. two digits give the format
			// "{0}{1:D2}", which pads the number to at least that width.
			nameFormat = string.Format (
			  CultureInfo.InvariantCulture,
			  "{{0}}{{1:D{0}}}",
			  numberDigits);
			// E.g. "Pump07" gives "Pump08", "Pump" gives "Pump1", "Pump99" gives "Pump100" because
			// D2 is only a minimum width, and "123" gives "124".
			string uniqueName = string.Format (
			  CultureInfo.InvariantCulture,
			  nameFormat,
			  name,
			  ++final);

			// Counts up until the list does not contain the candidate.
			while (items.Contains (uniqueName))
			{
				uniqueName = string.Format (
				  CultureInfo.InvariantCulture,
				  nameFormat,
				  name,
				  ++final);
			}

			return uniqueName;
		}
	}
}
