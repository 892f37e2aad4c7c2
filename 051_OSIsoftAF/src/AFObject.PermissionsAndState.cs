using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Xml.Schema;
using Microsoft.Win32.SafeHandles;
using OSIsoft.AF;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Collective;
using OSIsoft.AF.Support;
using OSIsoft.AF.Notification;

namespace OSIsoft.AF
{
    /// <summary>
    /// Class that all AF classes inherit from.
    /// </summary>
	public abstract partial class AFObject : IComparable<AFObject>, IComparable, IEquatable<AFObject>, ISerializable, IPIPersist
	{
		#region Instance Interface

		internal AFCollection MyParentCollection
		{
			get
			{
				// If we've been created and then associated with a parentCollection we should have an ObjectContext
				AFCollection result = ObjectContext?.ParentCollection;

				// If the object has been deleted, do not allow it to be contained in a collection
				bool setToNull = false;
				// A collection whose owner is deleted is not reported as this object's parent. The
				// flag makes sure the stale collection is cleared from the context below, even
				// when no fallback collection is found.
				if (result != null && result.ParentObject != null && result.ParentObject.IsDeleted)
				{
					result = null;
					setToNull = true;
				}

				// There is no usable collection in the context, so the parent collection is worked
				// out from the object's own identity. For some types a null context only means the
				// object has not been added to its parent collection yet, for example while that
				// collection is being enumerated.
				if (result == null)
				{
					//AFSDK-1870: For certain object types (AFTable, AFTableCategory, AFConnection, etc.)
					//A null 'ObjectContext' means that the object was not yet added to its parent collection (EG: Enumerating the collection).
				   
					switch (this.Identity)
					{
						case AFIdentity.SecurityIdentity:
							if (this.PISystem != null)
								result = this.PISystem.SecurityIdentities;
							break;
						case AFIdentity.SecurityMapping:
							if (this.PISystem != null)
								result = this.PISystem.SecurityMappings;
							break;
						case AFIdentity.NotificationContent:
							AFNotificationContent content = this as AFNotificationContent;
							if (content.Notification != null)
								result = content.Notification.Contents;
							else if (content.NotificationTemplate != null)
								result = content.NotificationTemplate.Contents;
							break;
						case AFIdentity.CollectiveMember:
							var collectiveMember = this as AFCollectiveMember;
							if (collectiveMember.Collective != null)
								result = collectiveMember.Collective.Members;
							break;
						case AFIdentity.UOM:
							if (this.PISystem != null && this.PISystem.UOMDatabase != null)
								result = this.PISystem.UOMDatabase.UOMs;
							break;
						case AFIdentity.UOMGroup:
							if (this.PISystem != null && this.PISystem.UOMDatabase != null)
								result = this.PISystem.UOMDatabase.UOMGroups;
							break;
						case AFIdentity.UOMClass:
							if (this.PISystem != null && this.PISystem.UOMDatabase != null)
								result = this.PISystem.UOMDatabase.UOMClasses;
							break;
						case AFIdentity.UOMBaseClass:
							UOMClass parentUOMClass = (this as UOMBaseClass).Class;
							if (parentUOMClass != null)
								result = parentUOMClass.BaseClasses;
							break;
						case AFIdentity.Database:
							if (this.PISystem != null)
								result = this.PISystem.Databases;
							break;
						case AFIdentity.EnumerationSet:
							if (this.MyDatabase != null)
								result = this.MyDatabase.EnumerationSets;
							break;
						case AFIdentity.ReferenceType:
							if (this.MyDatabase != null)
								result = this.MyDatabase.ReferenceTypes;
							break;
						case AFIdentity.Library:
							if (this.PISystem != null)
								result = this.PISystem.Libraries;
							break;
						case AFIdentity.ElementTemplate:
						// Notification templates are resolved through the database's element
						// templates collection.
						case AFIdentity.NotificationTemplate:
							if (this.MyDatabase != null)
								result = this.MyDatabase.ElementTemplates;
							break;
						case AFIdentity.Element:
						case AFIdentity.Model:
							AFElement element = this as AFElement;
							// An element whose parent ID is the database's ID is a top-level
							// element and lives in the database's Elements collection. Any other
							// element is found through its parent element.
							if (this.MyDatabase != null && element.ParentID == this.MyDatabase.ID)
								result = this.MyDatabase.Elements;
							else
							{
								AFElement parentElement = element.Parent;
								if (parentElement != null)
									result = parentElement.Elements;
							}
							break;
						case AFIdentity.Port:
							AFPort parentPort = this as AFPort;
							if (parentPort.Element != null)
								result = parentPort.Element.Ports;
							else if (parentPort.ElementTemplate != null)
								result = parentPort.ElementTemplate.Ports;
							break;
						case AFIdentity.PlugInDataReference:
							if (this.PISystem != null)
								result = this.PISystem.DataReferencePlugIns;
							break;
						case AFIdentity.CategoryElement:
							if (this.MyDatabase != null)
								result = this.MyDatabase.ElementCategories;
							break;
						case AFIdentity.CategoryAttribute:
							if (this.MyDatabase != null)
								result = this.MyDatabase.AttributeCategories;
							break;
						case AFIdentity.CategoryReferenceType:
							if (this.MyDatabase != null)
								result = this.MyDatabase.ReferenceTypeCategories;
							break;
						case AFIdentity.CategoryAnalysis:
							if (this.MyDatabase != null)
								result = MyDatabase.AnalysisCategories;
							break;
						case AFIdentity.AnalysisTemplate:
							if (this.MyDatabase != null)
								result = this.MyDatabase.AnalysisTemplates;
							break;
						case AFIdentity.Table:
							if (this.MyDatabase != null)
								result = this.MyDatabase.Tables;
							break;
						case AFIdentity.TableConnection:
							if (MyDatabase != null)
								result = MyDatabase.TableConnections;
							break;
						case AFIdentity.Connection:
							AFModel model = (this as AFConnection).Model;
							if (model != null)
								result = model.Connections;
							break;
						case AFIdentity.NotificationContactTemplate:
							if (this.PISystem != null)
								result = this.PISystem.NotificationContactTemplates;
							break;
						case AFIdentity.CategoryTable:
							if (this.MyDatabase != null)
								result = this.MyDatabase.TableCategories;
							break;
						case AFIdentity.Adjustment:
							AFResult parentResult = (this as Analysis.AFAdjustment).Result;
							if (parentResult != null)
								result = parentResult.Adjustments;
							break;
						case AFIdentity.Result:
							AFResult analysisResult = this as AFResult;
							if (analysisResult != null)
								result = analysisResult.Case.Results;
							break;
						case AFIdentity.Layer:
							AFLayer layer = (this as AFLayer);
							model = layer.Model;
							if (model != null)
								result = model.Layers;
							break;
						case AFIdentity.EventFrame:
							AFEventFrame eventFrame = (this as AFEventFrame);
							// GetParent(false) is used to get the parent event frame. A root event
							// frame has no parent, so it yields no collection here.
							AFEventFrame parent = eventFrame.GetParent(false);
							if (parent != null)
								result = parent.EventFrames;
							break;
						case AFIdentity.PlugInAnalysisRule:
							if (this.PISystem != null)
								result = this.PISystem.AnalysisRulePlugIns;
							break;
						case AFIdentity.PlugInTimeRule:
							if (this.PISystem != null)
								result = this.PISystem.TimeRulePlugIns;
							break;
						case AFIdentity.PlugInDeliveryChannel:
							if (this.PISystem != null)
								result = this.PISystem.DeliveryChannelPlugIns;
							break;
						// Collection-type identities and these other item types have no parent
						// collection to derive, so the result stays null.
						case AFIdentity.UOMs:
						case AFIdentity.UOMBaseClasses:
						case AFIdentity.UOMClasses:
						case AFIdentity.Databases:
						case AFIdentity.ElementTemplates:
						case AFIdentity.EnumerationSets:
						case AFIdentity.EnumerationValue:
						case AFIdentity.ReferenceTypes:
						case AFIdentity.Collective:
						case AFIdentity.Libraries:
						case AFIdentity.Case:
						case AFIdentity.NotificationContactTemplates:
						case AFIdentity.Contact:
						case AFIdentity.Layers:
						case AFIdentity.CategoriesElement:
						case AFIdentity.CategoriesAttribute:
						case AFIdentity.CategoriesReferenceType:
						case AFIdentity.CategoriesAnalysis:
						case AFIdentity.Results:
						case AFIdentity.CategoriesTable:
						case AFIdentity.NotificationContents:
						case AFIdentity.CollectiveMembers:
						case AFIdentity.PlugInsAnalysisRule:
						case AFIdentity.PlugInsTimeRule:
						case AFIdentity.PlugInsDataReference:
						case AFIdentity.PlugInsDeliveryChannel:
						case AFIdentity.Connections:
						case AFIdentity.DataReference:
						case AFIdentity.Elements:
						case AFIdentity.Ports:
						case AFIdentity.EventFrames:
						case AFIdentity.Transfer:
						case AFIdentity.DeliveryChannel:
							break;
						case AFIdentity.CategoryNotificationRule:
							if (this.MyDatabase != null)
								result = MyDatabase.NotificationRuleCategories;
							break;
					}

					// The fallback result is written into the context so later reads take the fast
					// path. The context is also rewritten when a deleted owner's collection was
					// dropped, even if the result is now null, so that collection is not served
					// again.
					if (setToNull || (result != null))
						UpdateObjectContext(this.PISystem, this.MyDatabase, result);
				}

				return result;
			}

			set
			{
				UpdateObjectContext(this.PISystem, this.MyDatabase, value);
			}
		}

		internal void UpdateObjectContext(PISystem piSystem, AFDatabase database, AFCollection parentCollection)
		{
			// If the parentCollection is not null, then the parentCollection will have one or both of the needed contexts
			//    (the database context could be of a different database than the object)
			if ((parentCollection != null) && ((piSystem == null) || (piSystem == parentCollection.PISystem)))
			{
				// The object's database differs from the collection's, so a wrapper keeps both.
				// Using the collection alone would report the wrong database. The instances are
				// compared: == counts the same database at another query date as equal.
				if ((database != null) && !ReferenceEquals(database, parentCollection.MyDatabase))
				{
					this.ObjectContext = new AFDatabaseObjectContext(database, parentCollection);
				}
				else
				{
					this.ObjectContext = parentCollection;
				}
			}
			else if (database != null)
			{
				// A database is not its own context: it would ask itself for its PISystem.
				this.ObjectContext = ReferenceEquals(this, database) ? new AFObjectContext(piSystem, database, null) : (IAFObjectContext)database;
			}
			else
			{
				this.ObjectContext = piSystem;
			}
		}

		internal bool SetParentCollection(AFCollection parentCollection, bool force = false)
		{
			// First check if the context should be updated
			// We can force an update (currently this is only done when first creating a child object
			// which may not be in the normal collection - EG: creating an attribute for an element so it can be added to the element.Attributes collection at which point it will be missing the doc context)
			// Check if the child has a context already from the first time the collection is enumerated then enumerated again
			// If we are forcing the context or the object context presently did not have a parent collection then update the object context
			bool update = ((this.ObjectContext?.ParentCollection == null) &&
				   (!(this is AFElement)) && (!(this is AFEventFrame)) && (!(this is AFContact)));

			if (force || update)
			{
				this.UpdateObjectContext(this.PISystem, this.MyDatabase, parentCollection);
			}

			// Then any missing information from the parent collection
			bool parentInfoUpdated = false;
			// The database from the collection's owner is preferred. The PISystem branch runs only
			// when no database could be taken, so an object never gets both assignments in one
			// call.
			if (((update) || (this.MyDatabase == null)) && (parentCollection.ParentObject != null && parentCollection.ParentObject.MyDatabase != null))
			{
				this.MyDatabase = parentCollection.ParentObject.MyDatabase;
				if (this.AFTransactable != null)
				{
					if (this.PISystem != null)
						this.AFTransactable.SupportsSandbox = !this.PISystem.Supports(PISystemFeatures.NoSandbox);
					// The check-out info is stamped on this thread before the object is
					// registered, so the database's modified list holds an object that is already
					// marked as checked out.
					this.AFTransactable.SetCheckOutInfoThisThread();
					this.MyDatabase.AddModifiedCheckedOutObject(this);
				}
				parentInfoUpdated = true;
			}
			else if ((update) || (this.PISystem == null))
			{
				if (parentCollection.PISystem != null)
				{
					this.PISystem = parentCollection.PISystem;
					if (this.AFTransactable != null)
					{
						if (this.PISystem != null)
							this.AFTransactable.SupportsSandbox = !this.PISystem.Supports(PISystemFeatures.NoSandbox);
						this.AFTransactable.SetCheckOutInfoThisThread();
						this.PISystem.AddModifiedCheckedOutObject(this);
					}
					parentInfoUpdated = true;
				}
			}
			// The GUID and the version are refreshed only when database or PISystem information
			// actually changed. The return value tells callers whether that happened.
			if (parentInfoUpdated)
			{
				this.UpdateGuid();
				if (this is IAFVersionable)
					AFVersion.Update(PISystem);
			}
			return parentInfoUpdated;
		}

		/// <summary>
		/// Static interface to get parent collection of AFObject. (parentCollection may be null -- cast returns null in that case)
		/// </summary>
		[DebuggerStepThrough]
		internal T ParentCollection<T>() where T : AFCollection => MyParentCollection as T;

		/// <summary>
		/// Static interface to get parent collection of AFObject. (parentCollection may be null -- cast returns null in that case).
		/// This static interface should be used only when it is necessary to convert an AFObject to a type specific AFCollection.  This
		/// is done in performance critical paths where it is known that the AFObject is derived from its specific AFCollection type.
		/// This static interface avoids a member access performance penalty when dealing with inline descendants of AFObject.
		/// </summary>
		[DebuggerStepThrough]
		internal static T ParentCollection<T>( AFCollection parentCollection) where T : AFCollection => parentCollection as T;

		#endregion
		#region Static Interfaces

		#region Checks
		[DebuggerStepThrough]
		internal void CheckDeleted()
		{
			if (IsDeleted)
				throw new InvalidOperationException( AFSupport.FormatString( Properties.Resources.ERR_OBJECT_DELETED, MyName ) ).SetNotRetryable( false );
		}

		internal static void CheckNullOrDeleted(string paramName, AFObject item)
		{
			if (item == null)
				throw new ArgumentNullException(paramName);

			if (item.IsDeleted)
				throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_OBJECT_DELETED, item.MyName), paramName);
		}

		internal static void CheckSearchMode(PISystem system, AFSearchMode searchMode)
		{
			if (searchMode == AFSearchMode.None)
				throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_SEARCHOPTION, searchMode), nameof(searchMode));
			if (searchMode == AFSearchMode.InProgress && system != null)
				system.CheckFeatureSupported(PISystemFeatures.InProgressSearch);
		}


		#endregion
		#endregion

		#region Instance Interface
        /// <summary>
        /// Unknown forces the next permission check to ask the securable parent again. Children are
        /// cleared only on request, and the parent is never updated.
        /// </summary>
        internal void ClearCachedPermissions(bool clearChildren = false)
        {
            this.StorageForBasicSecurityRights = AFBasicSecurityRights.Unknown;

            if (clearChildren)
            {
                UpdateObjectAndChildren(UpdateObjectAction.ClearCachedPermissions);
            }
        }

		internal void CheckAdminPermission()
		{
			PISystem?.VerifyNotInReadOnlyMode("Admin");
			var securable = this.FindSecurableParentObject(true) as IAFSecurable;
			// With no securable parent the check passes. The same null-means-allowed rule holds in
			// the other permission checks.
			if (!(securable?.Security.HasAdmin ?? true))
				throw new System.Security.SecurityException(AFSupport.FormatString(Properties.Resources.ERR_NO_ADMIN_PERMISSION, this.FriendlyName(true)));
		}

		internal void CheckDeletePermission()
		{
			PISystem?.VerifyNotInReadOnlyMode("Delete");
			// Only this object's own security is checked here, not a securable parent's. A
			// non-securable object yields null, which becomes false, so it never throws.
			if (!(this as IAFSecurable)?.Security.CanDelete ?? false)
			{
				// Check if the delete failed due to a lock
				CheckIsLocked();

				// Throw a misc error
				throw new System.Security.SecurityException(AFSupport.FormatString(Properties.Resources.ERR_NO_DELETE_PERMISSION, this.FriendlyName(true)));
			}
		}

        /// <summary>
        /// Checks the cached execute permission for this object, refreshing if needed.  If execute logic needs to be performed.
        /// </summary>
        internal void CheckExecutePermission()
        {
            // Rights are cached in StorageForBasicSecurityRights. The server-side check runs only
            // when the cached rights do not already allow execute. Unknown, the value set by
            // ClearCachedPermissions, always forces a check.
            AFBasicSecurityRights storedRights = this.StorageForBasicSecurityRights;

            if (!AFBasicSecurityRightsExtension.CanExecute(storedRights))
            {
                var securableParentObject = this.FindSecurableParentObject(true) as IAFSecurable;

                if (!(securableParentObject?.Security.CanExecute ?? true))
                {
                    // Check if the execute failed due to a lock
                    CheckIsLocked();

                    // Throw a misc error
                    throw new System.Security.SecurityException(AFSupport.FormatString(Properties.Resources.ERR_NO_EXECUTE_PERMISSION, this.FriendlyName(true)));
                }

                // If we are not securable, there security permissions don't matter!
                this.StorageForBasicSecurityRights = securableParentObject == null ? AFBasicSecurityRights.All : securableParentObject.Security.SecurityRights.ToBasicRights();
            }
        }

		internal void CheckWritePermission()
		{
			PISystem?.VerifyNotInReadOnlyMode("Write");
			if (!((this.FindSecurableParentObject(true) as IAFSecurable)?.Security.CanWrite ?? true))
			{
				// Check if the write failed due to a lock
				CheckIsLocked();

				// Throw a misc error
				throw new System.Security.SecurityException(AFSupport.FormatString(Properties.Resources.ERR_NO_WRITE_PERMISSION, this.FriendlyName(true)));
			}
		}

        internal void CheckReadDataPermission()
        {
            AFBasicSecurityRights storedRights = this.StorageForBasicSecurityRights;

            // Unlike the write checks, read-data skips both the read-only-mode check and the lock
            // check.
            if (!AFBasicSecurityRightsExtension.CanReadData(storedRights))
            {
                var securableParentObject = this.FindSecurableParentObject(true) as IAFSecurable;

                if (!(securableParentObject?.Security.CanReadData ?? true))
                {
                    // Throw a misc error
                    throw new System.Security.SecurityException(AFSupport.FormatString(Properties.Resources.ERR_NO_READDATA_PERMISSION, this.FriendlyName(true)));
                }

                // If we are not securable, there security permissions don't matter!
                this.StorageForBasicSecurityRights = securableParentObject == null ? AFBasicSecurityRights.All : securableParentObject.Security.SecurityRights.ToBasicRights();
            }
        }

        internal void CheckWriteDataPermission()
        {
            PISystem?.VerifyNotInReadOnlyMode("WriteData");

            AFBasicSecurityRights storedRights = this.StorageForBasicSecurityRights;

            if (!AFBasicSecurityRightsExtension.CanWriteData(storedRights))
            {
                var securableParentObject = this.FindSecurableParentObject(true) as IAFSecurable;

                if (!(securableParentObject?.Security.CanWriteData ?? true))
                {
                    // Check if the write failed due to a lock
                    CheckIsLocked();

                    // Throw a misc error
                    throw new System.Security.SecurityException(AFSupport.FormatString(Properties.Resources.ERR_NO_WRITEDATA_PERMISSION, this.FriendlyName(true)));
                }

                // If we are not securable, there security permissions don't matter!
                this.StorageForBasicSecurityRights = securableParentObject == null ? AFBasicSecurityRights.All : securableParentObject.Security.SecurityRights.ToBasicRights();
            }
        }

		internal bool CheckAnnotatePermission(bool throwOnError = true)
		{
			PISystem?.VerifyNotInReadOnlyMode("Annotate");
			var valid = true;
			// When throwOnError is false, a denied annotate only makes this return false. No lock
			// check is made and nothing is thrown.
			if (!((this.FindSecurableParentObject(true) as IAFSecurable)?.Security.CanAnnotate ?? true))
			{
				valid = false;
				if (throwOnError)
				{
					// Check if the annotate failed due to a lock
					CheckIsLocked();

					// Throw a misc error
					throw new System.Security.SecurityException(AFSupport.FormatString(Properties.Resources.ERR_NO_ANNOTATE_PERMISSION, this.FriendlyName(true)));
				}
			}
			return valid;
		}

		internal void CheckSubscribePermission()
		{
			PISystem?.VerifyNotInReadOnlyMode("Subscribe");
			// Subscribing is denied only when both subscribe rights are missing, since holding
			// SubscribeOthers is enough on its own. A non-securable parent never throws.
			if (this.FindSecurableParentObject(true) is IAFSecurable securable && !securable.Security.CanSubscribe && !securable.Security.CanSubscribeOthers)
				throw new System.Security.SecurityException(AFSupport.FormatString(Properties.Resources.ERR_NO_SUBSCRIBE_PERMISSION, this.FriendlyName(true)));
		}

		internal void CheckSubscribeOthersPermission()
		{
			PISystem?.VerifyNotInReadOnlyMode("SubscribeOthers");
			if (!((this.FindSecurableParentObject(true) as IAFSecurable)?.Security.CanSubscribeOthers ?? true))
				throw new System.Security.SecurityException(AFSupport.FormatString(Properties.Resources.ERR_NO_SUBSCRIBEOTHERS_PERMISSION, this.FriendlyName(true)));
		}

		/// <summary>Throws if the securable parent event frame is locked.</summary>
		internal void CheckIsLocked()
		{
			// Only an event frame can be locked. Any other securable parent, or none, passes this
			// check.
			if ((this.FindSecurableParentObject(true) as AFEventFrame)?.IsLocked ?? false)
				throw new System.Security.SecurityException(AFSupport.FormatString(Properties.Resources.ERR_OBJECT_ISLOCKED, this.FriendlyName(true)));
		}
		#endregion
		#region Instance Interface

		/// <summary>
		/// Returns time stamp of last update of the object
		/// </summary>
		internal AFUpdateStamp LastUpdate
		{
			[DebuggerStepThrough]
			get
			{
				if (this is PISystem)
					return (this as PISystem).LastSystemUpdate;
				else if (this is AFDatabase)
					return ( this as AFDatabase ).LastDatabaseUpdate;
				else
				{
					AFObject parentObj = this.FindTransactedParentObject(true);
					// Does this AFObject support being checked out?
					if ((parentObj?.AFTransactable) != null )
					{
						return parentObj.AFTransactable.LastObjUpdate;
					}
				}
				// No tracked stamp is available, so a new stamp is issued on each call. Two reads
				// of this property therefore give different values.
				return new AFUpdateStamp(AFUpdateStamp.NextStamp);
			}
		}

		/// <summary>
		/// Check if the last update happened later than the updateStamp passed in. Returns false if not.
		/// </summary>
		internal bool CheckLastUpdate(AFUpdateStamp lastUpdate)
		{
			if ((this is PISystem))
				return (this as PISystem).NeedsToLoadCollection(lastUpdate);
			else
			{
				AFObject parentObj = this.FindTransactedParentObject(true);
				// Does this AFObject support being checked out?
				if (parentObj?.AFTransactable != null)
				{
					return parentObj.AFTransactable.NeedsToLoadCollection(lastUpdate);
				}
				else
				{
					// A reset stamp always means a reload is needed, whatever the last update was.
					bool needsUpdate = lastUpdate.IsReset || this.LastUpdate.IsGreater(lastUpdate);
					if (needsUpdate && AFETWTrace.IsCacheDetailEnabled)
						this.LastUpdate.WriteIsGreater("CHECKLASTUPDATE", this, "LastUpdate", null, lastUpdate);
					return needsUpdate;
				}
			}
		}

		/// <summary>
		/// Remove the object from the ObjectManager.
		/// </summary>
		internal void RemoveCachedObject()
		{
			if (this.PISystem != null)
				this.PISystem.Manager.RemoveObject(this);

			// The checked-out entry is removed from the database when there is one, and from the
			// PISystem only when there is no database. This matches where SetParentCollection
			// registered it.
			if (MyDatabase != null)
				MyDatabase.RemoveModifiedCheckedOutObject(this);
			else
			{
				if (PISystem != null)
				{
					this.PISystem.RemoveModifiedCheckedOutObject(this);
				}
			}
		}

		/// <summary>
		/// Set the object dirty, so the changes will be saved when CheckIn is called
		/// </summary>
		internal virtual bool SetDirty(AFObject parentObject = null, bool raiseEvents = true, bool addModifiedObject = true)
		{
			bool result = false;

			// Objects that are not transacted pass the dirty state to their transacted parent as a
			// sub-object change. A parent object can be supplied to skip that lookup.
			if (AFTransactable != null)
			{
				result = AFTransactable.SetDirty(raiseEvents, addModifiedObject);
			}
			else
			{
				// We need to find the parent object for that
				if (parentObject == null)
					parentObject = this.FindTransactedParentObject(false);

				if (parentObject != null)
				{
					// Guid.Empty is passed when there is no parent collection owner.
					Guid parentElementId = (MyParentCollection != null && MyParentCollection.ParentObject != null ? MyParentCollection.ParentObject.ID : Guid.Empty);
					result = parentObject.AFTransactable.SetSubObjectDirty(Identity, ID, parentElementId, raiseEvents, addModifiedObject);
				}
			}
			return result;
		}

		/// <summary>
		/// The form the notification classes call: checks this object out (client side only when
		/// <paramref name="clientOnly"/> is set).
		/// </summary>
		internal AFCollectionMode AutoCheckOut(bool clientOnly, bool setDirty = true)
		{
			return AutoCheckOut(null, clientOnly, setDirty);
		}

		internal AFCollectionMode AutoCheckOut(AFObject subObject = null, bool clientOnly = false, bool setDirty = true, bool raiseEvents = true, bool checkIsLocked = true)
		{
			if (checkIsLocked)
				CheckIsLocked();

			// A transactable object checks itself out with a null sub-object. Other objects check
			// out their transacted parent, naming themselves, or the given sub-object, as the
			// changed item.
			if (AFTransactable != null)
				return AFTransactable.AutoCheckOut(null, clientOnly, setDirty, raiseEvents);
			else
			{
				// Find the parent object that tells the AF object that is being transacted
				AFObject parentObj = this.FindTransactedParentObject(true);

				if (parentObj != null)
				{
					if (subObject == null)
						subObject = this;

					return parentObj.AFTransactable.AutoCheckOut(subObject, clientOnly, setDirty, raiseEvents);
				}
				else
				{
					// With no transacted parent, only events are reported.
					var mode = AFCollectionMode.RaiseEvents;
					// Check if the object has been set dirty. If raiseEvents is false, then don't send the change event immediately (raiseEvents will be processed at a later point)
					// If the object has been set dirty, add it to the checked out items. Since we are checking out the object
					if (setDirty && this.SetDirty(null, raiseEvents) && !raiseEvents)
						mode |= AFCollectionMode.RaiseChangeEvent;
					return mode;
				}
			}
		}
		#endregion
		#region PI Persist

		[DebuggerStepThrough]
		internal virtual void AfterApplyChanges(DateTime modifyDate)
		{
			if (AFTransactable != null)
			{
				// A deleted object in a system without sandbox support is checked in fully rather
				// than just having its changes applied.
				if (this.IsDeleted && !this.AFTransactable.SupportsSandbox)
					this.AFTransactable.AfterCheckIn(true, modifyDate);
				else
					this.AFTransactable.AfterApplyChanges(modifyDate);
			}

			// Each after-save, after-undo and after-refresh step clears the pending
			// security-descriptor save, so it is not sent again.
			if (this.AFSecurity?.SecurityDescriptorNeedsToBeSaved ?? false)
				this.AFSecurity.SecurityDescriptorNeedsToBeSaved = false;
		}

		[DebuggerStepThrough]
		internal virtual void AfterCheckIn(bool updateCheckedOutItems, DateTime modifyDate)
		{
			if (AFTransactable != null)
				AFTransactable.AfterCheckIn(updateCheckedOutItems, modifyDate);

			if (this.AFSecurity?.SecurityDescriptorNeedsToBeSaved ?? false)
				this.AFSecurity.SecurityDescriptorNeedsToBeSaved = false;
		}

		[DebuggerStepThrough]
		internal virtual void AfterUndoCheckOut(bool databaseLevel, bool updateCheckedOutItems, bool force, object context)
		{
			if (AFTransactable != null)
				AFTransactable.AfterUndoCheckOut(updateCheckedOutItems, context);

			if (this.AFSecurity?.SecurityDescriptorNeedsToBeSaved ?? false)
				this.AFSecurity.SecurityDescriptorNeedsToBeSaved = false;
		}

		[DebuggerStepThrough]
		internal virtual void AfterRefresh(bool wasUpdated)
		{
			if (this.AFSecurity?.SecurityDescriptorNeedsToBeSaved ?? false)
				this.AFSecurity.SecurityDescriptorNeedsToBeSaved = false;
		}

		[DebuggerStepThrough]
		internal virtual void ResetLastUpdate()
		{
			if (AFTransactable != null)
				AFTransactable.ResetLastUpdate();
		}
		internal virtual void DeleteNewObject(AFCollectionMode mode)
		{
			DeleteNewObject<AFObject>(null, mode);
		}
		internal void DeleteNewObject<T>(AFCollection<T> parentCollection, AFCollectionMode mode) where T : AFObject
		{
			// An item still inside a living parent collection is removed through that collection.
			// Otherwise a transactable item is deleted on its own, and anything else is left as it
			// is.
			if ((parentCollection != null) && (parentCollection.ParentObject != null) && !parentCollection.ParentObject.IsDeleted)
			{
				parentCollection.RemoveItemInternal(this as T, mode);
			}
			else if (AFTransactable != null)
			{
				DeleteItem(null, mode, true, true);
			}
		}
		/// <summary>
		/// Special delete that removes an item added from memory.
		/// </summary>
		internal void DeleteItem(AFObject parent, int mode, bool fullDelete, bool setDirty)
		{
			// The integer mode is read as AFCollectionMode flags.
			DeleteItem(parent, (AFCollectionMode)mode, fullDelete, setDirty);
		}
		/// <summary>
		/// Special delete that removes an item added from memory.
		/// </summary>
		internal void DeleteItem(AFObject parent, AFCollectionMode mode, bool fullDelete, bool setDirty)
		{
			// Only the RaiseEvents and InLoad flags of the mode are used.
			DeleteItem(parent, mode.IsFlagSet(AFCollectionMode.RaiseEvents), mode.IsFlagSet(AFCollectionMode.InLoad), fullDelete, setDirty);
		}

		/// <summary>
		/// Special delete that removes an item added from memory.
		/// </summary>
		internal virtual void DeleteItem(AFObject parent, bool raiseParentEvent, bool inLoad, bool fullDelete, bool setDirty)
		{
			if (AFTransactable != null)
				AFTransactable.Delete(parent, raiseParentEvent, inLoad, fullDelete, setDirty);

		}
		internal virtual bool AddToCollection(AFCollection collection)
		{
			// Adding to a collection never forces a context change, so an existing parent context
			// is kept.
			return SetParentCollection(collection, false);
		}
		#endregion
	}
}
