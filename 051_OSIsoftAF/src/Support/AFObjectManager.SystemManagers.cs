/*
 * Routes every cache operation for one PISystem to a set of per-kind object managers, all created
 * in the constructor and reached through GetObjectManager, which maps an AFIdentity to the manager
 * holding that kind of object. System-wide objects (the system, its collective, the UOM database
 * and its contents, libraries and plug-ins) have no manager and are resolved straight from
 * PISystem by FindCommonObject and by the special cases at the top of the id-only lookups. Most
 * lookups first call CleanUp, which prunes every manager at most once per
 * AFGlobalSettings.CacheObjectCleanUpTimeout unless forced. The two RefreshObjects overloads turn
 * server change notifications into collection resets, object refreshes, local deletions and change
 * events. FinishRefreshTransactableItems then applies the dirty objects gathered through
 * AddRefreshTransactableItem, and lookups without an identity walk _typedIdentities, whose order
 * decides which manager answers first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using OSIsoft.AF.Support;
namespace OSIsoft.AF.Support
{
   /// <summary>
   /// ObjectManager keeps track of all the AFObjects in the cache.
   /// It uses an object manager for each AFIdentity to manage the AFObjects in the cache
   /// </summary>
   internal sealed class AFObjectManager
   {
      /// <summary>
      /// Highest value CheckMatchStrength can return; it is given to an object that is checked out
      /// to the current user and also has unsaved changes, ranking above a clean checked-out object
      /// (2) and one checked out to someone else (1).
      /// </summary>
      private const int MaxMatchStrength = 3;

      /// <summary>
      /// Starts at construction time, so the first timed CleanUp only runs after one full
      /// CacheObjectCleanUpTimeout has passed; CleanUp moves this forward each time it actually
      /// prunes.
      /// </summary>
      private DateTime _lastCleanUpTime = DateTime.UtcNow;

      #region AFObjectManager members

      /// <summary>
      /// Creates a new instance of AFObjectManager with reference to the PISystem instance
      /// </summary>
      /// <param name="system">The system.</param>
      public AFObjectManager(PISystem system)
      {
         // The owning system is stored first; it is the source of every system-wide object that
         // FindCommonObject and the id-only lookups return.
         PISystem = system;

         // One manager per kind of cached object, each created with this instance as its owner.
         // There is exactly one manager here for each entry of _typedIdentities, which is how the
         // loops over that array reach all of them. The derived manager types supply the extra
         // calls this class makes, such as RefreshElements, DeleteTargets and FindNewObjects.
         Analyses = new AFAnalysisManager(this);
         AnalysisTemplates = new AFAnalysisTemplateManager(this);
         Cases = new AFCaseManager(this);
         Categories = new AFObjectManager<AFCategory>(this);
         Contacts = new AFObjectManager<AFContact>(this);
         Databases = new AFObjectManager<AFDatabase>(this);
         Elements = new AFElementManager(this);
         ElementTemplates = new AFElementTemplateManager(this);
         EnumerationSets = new AFObjectManager<Asset.AFEnumerationSet>(this);
         EventFrames = new AFObjectManager<EventFrame.AFEventFrame>(this);
         NotificationContactTemplates = new AFNotificationContactTemplateManager(this);
         NotificationRules = new AFNotificationRuleManager(this);
         NotificationRuleTemplates = new AFNotificationRuleTemplateManager(this);
         Notifications = new AFNotificationManager(this);
         ReferenceTypes = new AFObjectManager<Asset.AFReferenceType>(this);
         SecurityIdentities = new AFObjectManager<AFSecurityIdentity>(this);
         SecurityMappings = new AFObjectManager<AFSecurityMapping>(this);
         Tables = new AFObjectManager<Asset.AFTable>(this);
         TableConnections = new AFObjectManager<Asset.AFTableConnection>(this);
         Transfers = new AFTransferManager(this);
      }
      #endregion

      #region PIPropertyManager Members.

      public AFAnalysisManager Analyses { get; }
      public AFAnalysisTemplateManager AnalysisTemplates { get; }
      public AFCaseManager Cases { get; }
      public AFObjectManager<AFCategory> Categories { get; }
      public AFObjectManager<AFContact> Contacts { get; }
      public AFObjectManager<AFDatabase> Databases { get; }
      public AFElementManager Elements { get; }
      public AFElementTemplateManager ElementTemplates { get; }
      public AFObjectManager<Asset.AFEnumerationSet> EnumerationSets { get; }
      public AFObjectManager<EventFrame.AFEventFrame> EventFrames { get; }
      public AFNotificationContactTemplateManager NotificationContactTemplates { get; }
      public AFNotificationRuleManager NotificationRules { get; }
      public AFNotificationRuleTemplateManager NotificationRuleTemplates { get; }
      public AFNotificationManager Notifications { get; }
      public AFObjectManager<Asset.AFReferenceType> ReferenceTypes { get; }
      public AFObjectManager<AFSecurityIdentity> SecurityIdentities { get; }
      public AFObjectManager<AFSecurityMapping> SecurityMappings { get; }
      public AFObjectManager<Asset.AFTable> Tables { get; }
      public AFObjectManager<Asset.AFTableConnection> TableConnections { get; }
      public AFTransferManager Transfers { get; }

      /// <summary>
      /// The result is narrowed with as, so it is null both when no manager serves the identity and
      /// when the manager holds a different element type; for example asking for
      /// AFObjectManager&lt;AFContact&gt; with AFIdentity.Database yields null rather than
      /// throwing.
      /// </summary>
      AFObjectManager<T> GetObjectManager<T>(AFIdentity identity, bool checkType = true) where T : AFObject
      {
         return GetObjectManager(identity, checkType) as AFObjectManager<T>;
      }

      IAFObjectManager GetObjectManager(AFIdentity identity, bool checkType = true)
      {
         // Singular and plural forms of an identity share one manager, every category kind shares
         // Categories, Model shares Elements and NotificationTemplate shares ElementTemplates, so
         // callers can pass whichever form they hold.
         switch (identity)
         {
            case AFIdentity.Database:
            case AFIdentity.Databases:
               return Databases;

            case AFIdentity.Analysis:
            case AFIdentity.Analyses:
               return Analyses;

            case AFIdentity.AnalysisTemplate:
            case AFIdentity.AnalysisTemplates:
               return AnalysisTemplates;

            case AFIdentity.Case:
               return Cases;

            case AFIdentity.CategoriesAnalysis:
            case AFIdentity.CategoriesAttribute:
            case AFIdentity.CategoriesElement:
            case AFIdentity.CategoriesNotificationRule:
            case AFIdentity.CategoriesReferenceType:
            case AFIdentity.CategoriesTable:
            case AFIdentity.CategoryAnalysis:
            case AFIdentity.CategoryAttribute:
            case AFIdentity.CategoryElement:
            case AFIdentity.CategoryNotificationRule:
            case AFIdentity.CategoryReferenceType:
            case AFIdentity.CategoryTable:
               return Categories;

            case AFIdentity.Contact:
               return Contacts;

            case AFIdentity.Element:
            case AFIdentity.Elements:
            case AFIdentity.Model:
               return Elements;

            case AFIdentity.ElementTemplate:
            case AFIdentity.ElementTemplates:
            case AFIdentity.NotificationTemplate:
               return ElementTemplates;

            case AFIdentity.EnumerationSet:
            case AFIdentity.EnumerationSets:
               return EnumerationSets;

            case AFIdentity.EventFrame:
            case AFIdentity.EventFrames:
               return EventFrames;

            case AFIdentity.Notification:
            case AFIdentity.Notifications:
               return Notifications;

            case AFIdentity.NotificationContactTemplate:
            case AFIdentity.NotificationContactTemplates:
               return NotificationContactTemplates;

            case AFIdentity.NotificationRule:
            case AFIdentity.NotificationRules:
               return NotificationRules;

            case AFIdentity.NotificationRuleTemplate:
            case AFIdentity.NotificationRuleTemplates:
               return NotificationRuleTemplates;

            case AFIdentity.ReferenceType:
            case AFIdentity.ReferenceTypes:
               return ReferenceTypes;

            case AFIdentity.SecurityIdentity:
            case AFIdentity.SecurityIdentities:
               return SecurityIdentities;

            case AFIdentity.SecurityMapping:
            case AFIdentity.SecurityMappings:
               return SecurityMappings;

            case AFIdentity.Table:
            case AFIdentity.Tables:
               return Tables;

            case AFIdentity.TableConnection:
            case AFIdentity.TableConnections:
               return TableConnections;

            case AFIdentity.Transfer:
               return Transfers;

            // System-wide identities have no manager here and return null; lookups that must serve
            // them route them to FindCommonObject before reaching this method. Identities not
            // listed at all, such as UOMGroup or PIServer, also fall to default and yield null.
            case AFIdentity.PlugInDataReference:
            case AFIdentity.PlugInsDataReference:
            case AFIdentity.PlugInAnalysisRule:
            case AFIdentity.PlugInsAnalysisRule:
            case AFIdentity.PlugInTimeRule:
            case AFIdentity.PlugInsTimeRule:
            case AFIdentity.PlugInDeliveryChannel:
            case AFIdentity.PlugInsDeliveryChannel:
            case AFIdentity.System:
            case AFIdentity.Systems:
            case AFIdentity.UOMDatabase:
            case AFIdentity.UOM:
            case AFIdentity.UOMs:
            case AFIdentity.UOMClass:
            case AFIdentity.UOMClasses:
            case AFIdentity.Library:
            case AFIdentity.Libraries:
            case AFIdentity.Collective:
            default:
               return null;
         }
      }
      #endregion

      #region Public members

      /// <summary>
      /// The system this cache belongs to; it also owns the system-wide objects that are never
      /// stored in a manager.
      /// </summary>
      public PISystem PISystem { get; }

      public void UpdateId(AFIdentity identity, Guid oldId, Guid newId)
      {
         // An identity without a manager makes this a silent no-op, so callers need no identity
         // check of their own.
         GetObjectManager(identity)?.UpdateId(oldId, newId);
      }

      public T AddObject<T>(T item, bool returnExistingObject = true) where T : AFObject
      {
         // A null item and an identity with no matching manager both return null instead of
         // throwing, so callers must treat null as "not cached".
         if (item == null)
         {
            return null;
         }

         AFObjectManager<T> mgr = GetObjectManager<T>(item.Identity);

         if (mgr == null)
         {
            return null;
         }

         // returnExistingObject is passed through unchanged; whether the manager hands back an
         // already cached instance or the given item is decided inside the manager.
         return mgr.AddObject(item, returnExistingObject);
      }

      /// <summary>
      /// Find the specified object in the cache.
      /// </summary>
      /// <param name="identity">The AFIdentity.</param>
      /// <param name="id">The AFObject's GUID.</param>
      /// <returns>null if the AFObject does not exist.</returns>
      public AFObject FindObject(AFObject contextObject, AFIdentity identity, Guid id)
      {
         // Gives CleanUp its chance to prune the managers before searching; it returns at once
         // unless the timeout has passed since the last run.
         CleanUp();
         IAFObjectManager mgr;
         // The first group is the system-wide identities, which are resolved from PISystem. This
         // list also names UOMGroup and UOMGroups, which GetObjectManager does not, so they still
         // reach FindCommonObject instead of falling through to a null manager.
         switch (identity)
         {
            case AFIdentity.PlugInDataReference:
            case AFIdentity.PlugInsDataReference:
            case AFIdentity.PlugInAnalysisRule:
            case AFIdentity.PlugInsAnalysisRule:
            case AFIdentity.PlugInTimeRule:
            case AFIdentity.PlugInsTimeRule:
            case AFIdentity.PlugInDeliveryChannel:
            case AFIdentity.PlugInsDeliveryChannel:
            case AFIdentity.System:
            case AFIdentity.Systems:
            case AFIdentity.UOMDatabase:
            case AFIdentity.UOM:
            case AFIdentity.UOMs:
            case AFIdentity.UOMClass:
            case AFIdentity.UOMClasses:
            case AFIdentity.Library:
            case AFIdentity.Libraries:
            case AFIdentity.Collective:
            case AFIdentity.UOMGroup:
            case AFIdentity.UOMGroups:
               return FindCommonObject(identity, id);
            default:
               mgr = GetObjectManager(identity);
               if (mgr != null)
               {
                  // The context object is handed to the manager, which uses it to decide which
                  // cached copy of the id to return.
                  return mgr.FindAFObject(contextObject, id);
               }
               break;
         }
         return null;
      }

      /// <summary>
      /// Find the specified object in the cache.
      /// </summary>
      /// <param name="id">The AFObject's GUID.</param>
      /// <returns>null if the AFObject does not exist.</returns>
      public AFObject FindObject(AFObject contextObject, Guid id)
      {
         // Runs CleanUp first, like the other id-only and identity lookups that search the cache
         // without a query date.
         CleanUp();

         // The three system-wide objects are tested first, in this order: the system itself, its
         // collective, then the UOM database, whose id is the fixed server constant UOMDabaseID.
         if (id == PISystem.ID)
         {
            return PISystem;
         }
         // Note, GUID.Empty is used to not match any object
         if (id == (PISystem.Collective?.ID ?? Guid.Empty))
         {
            return PISystem.Collective;
         }
         if (id == Service.dcServerCommon.UOMDabaseID)
         {
            return PISystem.UOMDatabase;
         }

         // Then each manager is asked in _typedIdentities order and the first hit is returned, so
         // if two managers ever held the same id the earlier entry (for example Analysis before
         // Element) would win. Libraries, plug-ins, UOMs and UOM classes are not searched by this
         // overload.
         foreach (AFIdentity identity in _typedIdentities)
         {
            AFObject theObject = GetObjectManager(identity)?.FindAFObject(contextObject, id);
            if (theObject != null)
            {
               return theObject;
            }
         }
         return null;
      }

      /// <summary>
      /// Finds a base element by id at a query date without knowing its kind, by probing the five
      /// managers that hold AFBaseElement objects.
      /// </summary>
      public Asset.AFBaseElement FindAFBaseElement(Time.AFTime queryDate, Guid id)
      {
         CleanUp();
         Asset.AFBaseElement theBaseObject;
         // Probes in a fixed order (elements, event frames, transfers, cases, notifications) and
         // returns the first result that is an AFBaseElement; an object that fails the cast counts
         // as a miss and the search moves on. The third argument false is passed to every
         // manager's FindObject.
         theBaseObject = Elements.FindObject(queryDate, id, false) as Asset.AFBaseElement;
         if (theBaseObject != null)
         {
            return theBaseObject;
         }
         theBaseObject = EventFrames.FindObject(queryDate, id, false) as Asset.AFBaseElement;
         if (theBaseObject != null)
         {
            return theBaseObject;
         }
         theBaseObject = Transfers.FindObject(queryDate, id, false) as Asset.AFBaseElement;
         if (theBaseObject != null)
         {
            return theBaseObject;
         }
         theBaseObject = Cases.FindObject(queryDate, id, false) as Asset.AFBaseElement;
         if (theBaseObject != null)
         {
            return theBaseObject;
         }
         theBaseObject = Notifications.FindObject(queryDate, id, false) as Asset.AFBaseElement;
         if (theBaseObject != null)
         {
            return theBaseObject;
         }
         return null;
      }

      public T FindObject<T>(Time.AFTime queryDate, AFIdentity identity, Guid id, bool checkType = true) where T : AFObject
      {
         // Unlike the lookups above, the overloads that take a query date do not call CleanUp
         // before searching.
         switch (identity)
         {
            case AFIdentity.PlugInDataReference:
            case AFIdentity.PlugInsDataReference:
            case AFIdentity.PlugInAnalysisRule:
            case AFIdentity.PlugInsAnalysisRule:
            case AFIdentity.PlugInTimeRule:
            case AFIdentity.PlugInsTimeRule:
            case AFIdentity.PlugInDeliveryChannel:
            case AFIdentity.PlugInsDeliveryChannel:
            case AFIdentity.System:
            case AFIdentity.Systems:
            case AFIdentity.UOMDatabase:
            case AFIdentity.UOM:
            case AFIdentity.UOMs:
            case AFIdentity.UOMClass:
            case AFIdentity.UOMClasses:
            case AFIdentity.Library:
            case AFIdentity.Libraries:
            case AFIdentity.Collective:
            case AFIdentity.UOMGroup:
            case AFIdentity.UOMGroups:
               AFObject theObject = FindCommonObject(identity, id);
               // A system-wide object of another type than T becomes null through as rather than
               // throwing, which matches how GetObjectManager<T> treats a manager of the wrong
               // type.
               return theObject as T;
            default:
               // checkType is forwarded with the identity; a manager whose element type differs
               // from T gives null and the method falls through to return null.
               AFObjectManager<T> mgr = GetObjectManager<T>(identity, checkType);
               if (mgr != null)
               {
                  return mgr.FindObject(queryDate, id);
               }
               break;
         }
         return null;
      }

      /// <summary>
      /// Same routing as the generic overload, but the untyped query-date lookup of the manager is
      /// used, so no type check against a caller's T takes place.
      /// </summary>
      public AFObject FindObject(Time.AFTime queryDate, AFIdentity identity, Guid id)
      {
         switch (identity)
         {
            case AFIdentity.PlugInDataReference:
            case AFIdentity.PlugInsDataReference:
            case AFIdentity.PlugInAnalysisRule:
            case AFIdentity.PlugInsAnalysisRule:
            case AFIdentity.PlugInTimeRule:
            case AFIdentity.PlugInsTimeRule:
            case AFIdentity.PlugInDeliveryChannel:
            case AFIdentity.PlugInsDeliveryChannel:
            case AFIdentity.System:
            case AFIdentity.Systems:
            case AFIdentity.UOMDatabase:
            case AFIdentity.UOM:
            case AFIdentity.UOMs:
            case AFIdentity.UOMClass:
            case AFIdentity.UOMClasses:
            case AFIdentity.Library:
            case AFIdentity.Libraries:
            case AFIdentity.Collective:
            case AFIdentity.UOMGroup:
            case AFIdentity.UOMGroups:
               return FindCommonObject(identity, id);
            default:
               IAFObjectManager mgr = GetObjectManager(identity);
               if (mgr != null)
               {
                  return mgr.FindAFObject(queryDate, id);
               }
               break;
         }
         return null;
      }

      /// <summary>
      /// Finds the cached copy of an object with a given version; RefreshObjects uses it to match
      /// change notifications to cached objects. System-wide objects are matched by id alone and
      /// versionID is ignored for them.
      /// </summary>
      public AFObject FindObject(AFIdentity identity, Guid id, Guid versionID)
      {
         CleanUp();
         switch (identity)
         {
            case AFIdentity.PlugInDataReference:
            case AFIdentity.PlugInsDataReference:
            case AFIdentity.PlugInAnalysisRule:
            case AFIdentity.PlugInsAnalysisRule:
            case AFIdentity.PlugInTimeRule:
            case AFIdentity.PlugInsTimeRule:
            case AFIdentity.PlugInDeliveryChannel:
            case AFIdentity.PlugInsDeliveryChannel:
            case AFIdentity.System:
            case AFIdentity.Systems:
            case AFIdentity.UOMDatabase:
            case AFIdentity.UOM:
            case AFIdentity.UOMs:
            case AFIdentity.UOMClass:
            case AFIdentity.UOMClasses:
            case AFIdentity.Library:
            case AFIdentity.Libraries:
            case AFIdentity.Collective:
            case AFIdentity.UOMGroup:
            case AFIdentity.UOMGroups:
               return FindCommonObject(identity, id);
            default:
               IAFObjectManager mgr = GetObjectManager(identity);
               if (mgr != null)
               {
                  // Passing Guid.Empty as versionID is how RefreshObjects retries a lookup without
                  // a specific version.
                  return mgr.FindAFObject(id, versionID);
               }
               break;
         }
         return null;
      }

      /// <summary>
      /// Finds the checked out object with a specific version ID.
      /// </summary>
      /// <param name="identity">The AFIdentity.</param>
      /// <param name="id">The AFObject's GUID.</param>
      /// <param name="versionID">The version ID.</param>
      public AFObject FindCheckedOutObject(AFIdentity identity, Guid id, Guid versionID)
      {
         // Cleans up first, then looks only for copies that the managers consider checked out with
         // this version.
         CleanUp();

         // The UOM database is held by PISystem rather than a manager, so its id is answered here
         // from the check-out state alone.
         if (id == Service.dcServerCommon.UOMDabaseID)
         {
            // We do not version UOM so just check match strength
            if (CheckMatchStrength(PISystem.UOMDatabase) <= 0)
            {
               // CheckMatchStrength gives -1 without a transactable part and 0 without check-out
               // information; 1 to 3 mean some check-out exists, whether by the current user or
               // another, and the UOM database is returned.
               return null;
            }
            return PISystem.UOMDatabase;
         }

         // For every other id the identity picks the manager; an identity without a manager yields
         // null.
         return GetObjectManager(identity)?.FindCheckedOutAFObject(id, versionID);
      }

      public List<AFObject> FindObjects(AFIdentity identity, Guid id)
      {
         CleanUp();

         // The result is always a list, never null; system-wide identities add at most one entry.
         List<AFObject> objectList = new List<AFObject>();
         switch (identity)
         {
            case AFIdentity.PlugInDataReference:
            case AFIdentity.PlugInsDataReference:
            case AFIdentity.PlugInAnalysisRule:
            case AFIdentity.PlugInsAnalysisRule:
            case AFIdentity.PlugInTimeRule:
            case AFIdentity.PlugInsTimeRule:
            case AFIdentity.PlugInDeliveryChannel:
            case AFIdentity.PlugInsDeliveryChannel:
            case AFIdentity.System:
            case AFIdentity.Systems:
            case AFIdentity.UOMDatabase:
            case AFIdentity.UOM:
            case AFIdentity.UOMs:
            case AFIdentity.UOMClass:
            case AFIdentity.UOMClasses:
            case AFIdentity.Library:
            case AFIdentity.Libraries:
            case AFIdentity.Collective:
            case AFIdentity.UOMGroup:
            case AFIdentity.UOMGroups:
               AFObject theObject = FindCommonObject(identity, id);
               if (theObject != null)
               {
                  objectList.Add(theObject);
               }
               break;

            default:
               IAFObjectManager mgr = GetObjectManager(identity);
               // The manager appends its matches to objectList; an identity without a manager
               // leaves the list empty.
               mgr?.FindObjects(objectList, id);
               break;
         }
         return objectList;
      }

      /// <summary>
      /// Collects every cached object with this id without knowing its kind; RefreshObjects uses it
      /// to find the cached parents of an object that is not itself cached.
      /// </summary>
      public List<AFObject> FindObjects(Guid id)
      {
         CleanUp();
         List<AFObject> objectList = new List<AFObject>();

         // The system, collective and UOM database are checked first and, on a match, are the only
         // entry returned.
         if (id == PISystem.ID)
         {
            objectList.Add(PISystem);
            return objectList;
         }
         // Note, GUID.Empty is used to not match any object
         if (id == (PISystem.Collective?.ID ?? Guid.Empty))
         {
            objectList.Add(PISystem.Collective);
            return objectList;
         }

         if (id == Service.dcServerCommon.UOMDabaseID)
         {
            objectList.Add(PISystem.UOMDatabase);
            return objectList;
         }

         // Managers are asked in _typedIdentities order and append to the same list; a manager
         // returning true ends the search, while false or a missing manager moves on, so matches
         // from several managers can accumulate before one reports it is done.
         foreach (AFIdentity identity in _typedIdentities)
         {
            bool done = GetObjectManager(identity)?.FindObjects(objectList, id) ?? false;
            if (done)
            {
               return objectList;
            }
         }
         return objectList;
      }

      public void UpdateCheckOutInfo(AFObject item)
      {
         // Objects without a transactable part carry no check-out state, so they are skipped
         // before the manager is even looked up.
         if (item?.AFTransactable != null)
         {
            GetObjectManager(item.Identity)?.UpdateCheckOutInfo(item);
         }
      }

      /// <summary>
      /// Brings the status of newly created analyses in line with a template's CreateEnabled
      /// setting; a null template is ignored.
      /// </summary>
      public void UpdateEnabledAnalyses(Analysis.AFAnalysisTemplate template)
      {
         if (template == null)
         {
            return;
         }

         // We need to get all analyses that have the same parent as the template (element or global)
         var analyses = Analyses.FindNewObjects(template.Database);
         // CreateEnabled is read once; every matching analysis in the loop receives the same
         // Enabled or Disabled status.
         Analysis.AFStatus enabled = template.CreateEnabled ? Analysis.AFStatus.Enabled : Analysis.AFStatus.Disabled;
         foreach (var analysis in analyses)
         {
            // GetTemplate(true, false) yields the analysis's own template; only analyses built
            // from this template change, and analyses of other templates keep their status.
            if (template.Equals(analysis.GetTemplate(true, false)))
            {
               analysis.SetStatusInternal(enabled);
            }
         }
      }

      /// <summary>
      /// Same pattern as UpdateEnabledAnalyses, applied to new notification rules of the template's
      /// database; the status values still come from Analysis.AFStatus.
      /// </summary>
      public void UpdateEnabledNotificationRules(Notification.AFNotificationRuleTemplate template)
      {
         if (template == null)
         {
            return;
         }

         var notificationRules = NotificationRules.FindNewObjects(template.Database);
         Analysis.AFStatus enabled = template.CreateEnabled ? Analysis.AFStatus.Enabled : Analysis.AFStatus.Disabled;
         foreach (var notificationRule in notificationRules)
         {
            if (template.Equals(notificationRule.GetTemplate(true, false)))
            {
               notificationRule.SetStatusInternal(enabled);
            }
         }
      }

      /// <summary>
      /// Removes any items from the cache that belong to a specific database
      /// </summary>
      /// <param name="database">The database object that should be removed along with its children</param>
      public void RemoveDatabase(AFDatabase database)
      {
         // A null database is ignored so that CleanUp is not forced for nothing.
         if (database == null)
         {
            return;
         }

         // Setting removeDatabaseObjects forces CleanUp to run now, bypassing the timeout, and
         // each manager is given this database to remove its cached objects for it.
         CleanUp(false, false, true, database);
      }

      // removes AFObject from its parent collection and its own translation hash
      public void RemoveObject(AFObject item)
      {
         if (item != null)
         {
            // The default removal of the manager applies; RemoveObjectAll differs only in passing
            // an explicit date range.
            GetObjectManager(item.Identity)?.RemoveAFObject(item);
         }
      }

      // removes an AFObject from the cache without regard to the ModifyDate. Used for cleanup purposes only.
      public void RemoveObjectAll(AFObject item)
      {
         if (item != null)
         {
            // Passing the full MinValue to MaxValue range means the removal is not limited to any
            // date window, which is what makes this suitable for cleanup.
            GetObjectManager(item.Identity)?.RemoveAFObject(item, Time.AFTime.MinValue, Time.AFTime.MaxValue);
         }
      }

      /// <summary>
      /// Applies one batch of change notifications in three stages. Each change is first classified
      /// against the cache; the objects picked for refresh are then refreshed in one
      /// PISystem.Refresh call; finally, attribute values queued for value changes are read in one
      /// GetValues round trip and written back into their attributes. Changes for objects that are
      /// not cached only call ResetLastCollUpdate on the cached collections that could list them. A
      /// null batch does nothing.
      /// </summary>
      public void RefreshObjects(IEnumerable<AFChangeInfo> changeInfo)
      {
         if (changeInfo == null)
         {
            return;
         }

         // Keyed by object ID, so an object named by several changes in the batch is refreshed
         // only once.
         Dictionary<Guid, AFObject> objectsToRefresh = new Dictionary<Guid, AFObject>();
         // Maps the key "versionOrOwnerId_attributeId" to the attribute that should receive the
         // value; it is filled by AddNonConfigurationAttributeValuesWithNoDataReference and read
         // back once GetValues returns.
         Dictionary<string, Asset.AFAttribute> objectsQueued = new Dictionary<string, Asset.AFAttribute>();
         // Collects every attribute read of the whole batch so they go to the server in a single
         // call.
         Asset.AFValue.AFQueuedGetValues queuedGetValue = new Asset.AFValue.AFQueuedGetValues();

         foreach (var item in changeInfo)
         {
            // Unchanged entries carry nothing to apply and are skipped before any lookup.
            if (item.Action == AFChangeInfoAction.Unchanged)
            {
               continue;
            }

            AFObject theObject;
            // The system and its collective are not held in a manager, so they are matched against
            // PISystem directly and become null on an id mismatch; every other identity uses the
            // versioned lookup.
            if (item.Identity == AFIdentity.System)
            {
               theObject = PISystem.ID == item.ID ? PISystem : null;
            }
            else if (item.Identity == AFIdentity.Collective)
            {
               // Note, GUID.Empty is used to not match any object
               theObject = item.ID == (PISystem.Collective?.ID ?? Guid.Empty) ? PISystem.Collective : null;
            }
            else
            {
               theObject = FindObject(item.Identity, item.ID, item.VersionID);
            }
            // VI_55_679241 If cannot find the version, try to check if there is a default version
            if (item.IsVersionAdded && theObject == null && item.VersionID != Guid.Empty)
            {
               // The retry only runs for version-added changes that carry a real version ID and
               // found nothing; it repeats the lookup with Guid.Empty as the version.
               theObject = FindObject(item.Identity, item.ID, Guid.Empty);
            }

            if (theObject != null)
            {
               // The object is in the cache, so it has to be refreshed
               if (item.IsValueUpdate)
               {
                  // It is a value change.
                  if (theObject is Asset.AFBaseElement owner)
                  {
                     // Attributes are queued only when the security info allows reading data; with
                     // no security object, or without read access, the value change is ignored for
                     // this owner.
                     if (owner.AFSecurity?.CanReadData ?? false)
                     {
                        AddNonConfigurationAttributeValuesWithNoDataReference(owner, objectsQueued, queuedGetValue, owner.Attributes);
                     }
                  }
                  else
                  {
                     // For objects that are not base elements, only an Updated value change leads
                     // to a refresh; Added and Removed value changes are dropped.
                     if (item.Action == AFChangeInfoAction.Updated)
                     {
                        // VI_52_623532 If the object belongs to the user, "Clear Refresh" shouldn't apply
                        if (!(theObject.AFTransactable?.IsDirty ?? false))
                        {
                           // Assigning by ID means a later change for the same object simply
                           // overwrites the entry.
                           objectsToRefresh[theObject.ID] = theObject;
                        }
                     }
                  }
               }
               else
               {
                  // For configuration changes a system or database is always a candidate. Any
                  // other object qualifies only when it has a transactable part, is not deleted,
                  // has no unsaved edits and its local ModifyDate is older than the change time:
                  // ModifyDate t and ChangeTime t plus five seconds qualifies, while equal times
                  // do not.
                  bool addToRefresh = false;
                  var identityType = theObject.Identity;
                  if (identityType == AFIdentity.System || identityType == AFIdentity.Database)
                  {
                     // VI_54_663007 Use this.PISystem.ModifyDate if identity is System and database.ModifyDate if identity is Database
                     addToRefresh = true;
                  }
                  else
                  {
                     if (theObject.AFTransactable != null && !theObject.IsDeleted && !theObject.AFTransactable.IsDirty && theObject.AFTransactable.ModifyDate < item.ChangeTime)
                     {
                        addToRefresh = true;
                     }
                  }
                  if (addToRefresh)
                  {
                     // Added and Removed objects join the bulk refresh, while an update is applied
                     // at once through RefreshObject with inLoad true, which raises no change
                     // events and leaves objects with unsaved edits untouched. Other actions
                     // change nothing.
                     switch (item.Action)
                     {
                        case AFChangeInfoAction.Added:
                        case AFChangeInfoAction.Removed:
                           objectsToRefresh[theObject.ID] = theObject;
                           break;
                        case AFChangeInfoAction.Updated:
                           // The change info is wrapped as a server change so the shared
                           // RefreshObject path can be reused.
                           var dcChange = new Service.dcObjectChange(item);
                           RefreshObject(theObject.MyDatabase, dcChange, Asset.AFVersion.GetQueryDate(theObject), theObject, true);
                           break;
                     }
                  }
               }
            }
            else
            {
               // item isn't in the cache, only needs to refresh its parentCollection
               if (!item.IsValueUpdate)
               {
                  // The four top-level kinds reset their PISystem collection directly. For the
                  // database-owned kinds listed below, the parent is the change's ParentID, or the
                  // database's ID when there is no parent; any other identity leaves parent empty
                  // and nothing is reset.
                  Guid parent = Guid.Empty;
                  var identity = item.Identity;
                  switch (identity)
                  {
                     case AFIdentity.Database:
                        PISystem.Databases.ResetLastCollUpdate();
                        break;
                     case AFIdentity.NotificationContactTemplate:
                        PISystem.NotificationContactTemplates.ResetLastCollUpdate();
                        break;
                     case AFIdentity.SecurityIdentity:
                        PISystem.SecurityIdentities.ResetLastCollUpdate();
                        break;
                     case AFIdentity.SecurityMapping:
                        PISystem.SecurityMappings.ResetLastCollUpdate();
                        break;
                     case AFIdentity.Analysis:
                     case AFIdentity.AnalysisTemplate:
                     case AFIdentity.CategoryAnalysis:
                     case AFIdentity.CategoryAttribute:
                     case AFIdentity.CategoryElement:
                     case AFIdentity.CategoryReferenceType:
                     case AFIdentity.CategoryTable:
                     case AFIdentity.Element:
                     case AFIdentity.ElementTemplate:
                     case AFIdentity.EnumerationSet:
                     case AFIdentity.Model:
                     case AFIdentity.Notification:
                     case AFIdentity.ReferenceType:
                     case AFIdentity.Table:
                     case AFIdentity.EventFrame:
                     case AFIdentity.NotificationTemplate:
                     case AFIdentity.TableConnection:
                     case AFIdentity.NotificationRuleTemplate:
                     case AFIdentity.CategoryNotificationRule:
                        parent = item.ParentID;
                        if (parent == Guid.Empty && (item.Database != null))
                        {
                           parent = item.Database.ID;
                        }
                        break;
                  }

                  // Every cached object with the parent's id is visited, as returned by the
                  // id-only FindObjects, and each is handled according to its own kind.
                  if (parent != Guid.Empty)
                  {
                     List<AFObject> itemsWithSameParent = FindObjects(parent);
                     foreach (var theItem in itemsWithSameParent)
                     {
                        // The condition is true both for a null entry and for a deleted parent,
                        // and both are skipped.
                        if (theItem?.IsDeleted != false)
                        {
                           continue;
                        }
                        var identityType = theItem.Identity;
                        // The outer switch picks by the kind of the cached parent, the inner one
                        // by the kind of the changed child; only the child collection that could
                        // hold that child is reset. Analyses, notifications, notification rules
                        // and the two rule-template kinds call ReloadParents instead of resetting
                        // a collection.
                        switch (identityType)
                        {
                           case AFIdentity.Database:
                              {
                                 AFDatabase db = theItem as AFDatabase;
                                 switch (item.Identity)
                                 {
                                    case AFIdentity.Analysis:
                                       Analysis.AFAnalysis.ReloadParents(db);
                                       break;
                                    case AFIdentity.AnalysisTemplate:
                                       db.AnalysisTemplates.ResetLastCollUpdate();
                                       break;
                                    case AFIdentity.CategoryAnalysis:
                                       db.AnalysisCategories.ResetLastCollUpdate();
                                       break;
                                    case AFIdentity.CategoryAttribute:
                                       db.AttributeCategories.ResetLastCollUpdate();
                                       break;
                                    case AFIdentity.CategoryElement:
                                       db.ElementCategories.ResetLastCollUpdate();
                                       break;
                                    case AFIdentity.CategoryNotificationRule:
                                       db.NotificationRuleCategories.ResetLastCollUpdate();
                                       break;
                                    case AFIdentity.CategoryReferenceType:
                                       db.ReferenceTypeCategories.ResetLastCollUpdate();
                                       break;
                                    case AFIdentity.CategoryTable:
                                       db.TableCategories.ResetLastCollUpdate();
                                       break;
                                    case AFIdentity.Element:
                                    case AFIdentity.Model:
                                       db.Elements.ResetLastCollUpdate();
                                       break;
                                    case AFIdentity.ElementTemplate:
                                    case AFIdentity.NotificationTemplate:
                                       db.ElementTemplates.ResetLastCollUpdate();
                                       break;
                                    case AFIdentity.EnumerationSet:
                                       db.EnumerationSets.ResetLastCollUpdate();
                                       break;

                                    case AFIdentity.Notification:
                                       Notification.AFNotification.ReloadParents(db);
                                       break;
                                    case AFIdentity.ReferenceType:
                                       db.ReferenceTypes.ResetLastCollUpdate();
                                       break;
                                    case AFIdentity.Table:
                                       db.Tables.ResetLastCollUpdate();
                                       break;
                                    case AFIdentity.TableConnection:
                                       db.TableConnections.ResetLastCollUpdate();
                                       break;
                                 }
                              }
                              break;
                           case AFIdentity.Element:
                           case AFIdentity.Model:
                              {
                                 Asset.AFElement theElement = theItem as Asset.AFElement;
                                 switch (item.Identity)
                                 {
                                    case AFIdentity.Analysis:
                                       Analysis.AFAnalysis.ReloadParents(theElement);
                                       break;
                                    case AFIdentity.Element:
                                    case AFIdentity.Model:
                                       theElement.Elements.ResetLastCollUpdate();
                                       break;
                                    case AFIdentity.NotificationRule:
                                       Notification.AFNotificationRule.ReloadParents(theElement);
                                       break;
                                 }
                              }
                              break;
                           case AFIdentity.ElementTemplate:
                           case AFIdentity.NotificationTemplate:
                              {
                                 Asset.AFElementTemplate theElement = theItem as Asset.AFElementTemplate;
                                 switch (item.Identity)
                                 {
                                    case AFIdentity.AnalysisTemplate:
                                       Analysis.AFAnalysisTemplate.ReloadParents(theElement);
                                       break;
                                    case AFIdentity.NotificationRuleTemplate:
                                       Notification.AFNotificationRuleTemplate.ReloadParents(theElement);
                                       break;
                                 }
                              }
                              break;
                           case AFIdentity.EventFrame:
                              {
                                 EventFrame.AFEventFrame ef = theItem as EventFrame.AFEventFrame;
                                 switch (item.Identity)
                                 {
                                    case AFIdentity.EventFrame:
                                       ef.EventFrames.ResetLastCollUpdate();
                                       break;
                                 }
                              }
                              break;
                        }
                     }
                  }
               }
            }
         }
         // Runs once for everything collected above, even when the dictionary is empty.
         PISystem.Refresh(objectsToRefresh.Values);

         Service.dcValue[] queuedValues;
         // One proxy call reads every queued attribute value, and using disposes the proxy
         // afterwards; the call is made even if nothing was queued.
         using (AFSerialProxy pi = PISystem.GetProxy())
         {
            queuedValues = pi.GetValues(queuedGetValue);
         }

         if (queuedValues != null)
         {
            // VI_58_741613. Add file support on attributes without data reference
            Service.IdcAFFileData fileData = null;
            List<Guid> blobIDs = null;
            // The first pass gathers the blob ids of file-typed values so all file contents come
            // back in one GetFiles call; fileData stays null when no value is a file.
            foreach (Service.dcValue value in queuedValues)
            {
               if (value.ActualValueType == Service.dcActualType.File)
               {
                  blobIDs ??= new List<Guid>();
                  blobIDs.Add(value.ValueGuid);
               }
            }
            if (blobIDs != null)
            {
               fileData = new Service.dcAFFileData();
               using (AFSerialProxy pi = PISystem.GetProxy())
               {
                  fileData.Files = pi.GetFiles(blobIDs.ToArray(), false);
               }
            }

            // The second pass rebuilds the queue key from each value's VersionID and AttributeID:
            // a value with VersionID V and AttributeID A finds the attribute stored under "V_A".
            // Values whose key was never queued are dropped.
            foreach (Service.dcValue value in queuedValues)
            {
               if (objectsQueued.TryGetValue(value.VersionID.ToString() + "_" + value.AttributeID.ToString(), out Asset.AFAttribute att))
               {
                  // The value is built at the attribute's own query date and default UOM, with
                  // fileData supplying any file content, then tied to the attribute before being
                  // stored in it.
                  Asset.AFValue afValue = Asset.AFValue.GetAFValueFromDCValue(att.Element, Asset.AFVersion.GetQueryDate(att), att.DefaultUOM, fileData, value);
                  afValue.Attribute = att;
                  att.UpdateInternalAFValue(afValue, true);
               }
            }
         }
      }

      /// <summary>
      /// Walks an owner's attribute tree depth-first and queues one value read for each attribute
      /// that is neither a configuration item nor backed by a data reference plug-in. The queue key
      /// joins the owner's version ID (or the owner's ID when it has no AFVersion) and the
      /// attribute ID with an underscore, matching how RefreshObjects rebuilds it from server
      /// values.
      /// </summary>
      private void AddNonConfigurationAttributeValuesWithNoDataReference(Asset.AFBaseElement owner, Dictionary<string, Asset.AFAttribute> queuedDict, Asset.AFValue.AFQueuedGetValues queuedGetValues, IList<Asset.AFAttribute> attributes)
      {
         foreach (var att in attributes)
         {
            // A templated attribute is keyed and requested by its template's ID; only an attribute
            // without a template uses its own ID.
            Guid attID = att.Template?.ID ?? att.ID;

            // VI_58_741613. Update attributes without data reference
            if (!att.IsConfigurationItem && att.DataReferencePlugIn == null)
            {
               // A key already in the dictionary is not queued again, so a second change for the
               // same owner in the batch adds no duplicate read.
               if (!queuedDict.ContainsKey((owner.AFVersion?.VersionID ?? owner.ID).ToString() + "_" + attID.ToString()))
               {
                  queuedDict[(owner.AFVersion?.VersionID ?? owner.ID).ToString() + "_" + attID.ToString()] = att;

                  queuedGetValues.AddValue(owner, attID);
               }
            }

            // Children are visited whether or not the parent was queued, so a configuration
            // attribute or one with a data reference can still have queued children.
            if (att.HasChildren)
            {
               AddNonConfigurationAttributeValuesWithNoDataReference(owner, queuedDict, queuedGetValues, att.Attributes);
            }
         }
      }

      /// <summary>
      /// Applies server-side object changes in two passes: every change is first resolved by its
      /// manager into a cached object and query date, then each resolved item is refreshed in turn.
      /// The finally block makes sure the objects gathered through AddRefreshTransactableItem are
      /// applied and the list cleared even if one refresh throws.
      /// </summary>
      public void RefreshObjects(AFDatabase database, Service.dcObjectChange[] dcChanges, bool inLoad, HashSet<Guid> databaseIdsWithUpdates = null)
      {
         // A null or empty batch returns before CleanUp runs.
         if (dcChanges == null || dcChanges.Length == 0)
         {
            return;
         }

         CleanUp();

         List<AFRefreshObjectItem> refreshList = new List<AFRefreshObjectItem>();

         foreach (Service.dcObjectChange change in dcChanges)
         {
            if (change.ChangeAction != AFChangeInfoAction.Unchanged)
            {
               // The system and the UOM database are not in managers, so their refresh items are
               // built here at MaxValue; every other change is resolved through
               // AddRefreshObjectItem, where the owning manager decides what to add.
               if (change.Identity == AFIdentity.System)
               {
                  refreshList.Add(new AFRefreshObjectItem(change, Time.AFTime.MaxValue, this.PISystem));
               }
               else if (change.ID == Service.dcServerCommon.UOMDabaseID)
               {
                  refreshList.Add(new AFRefreshObjectItem(change, Time.AFTime.MaxValue, PISystem?.UOMDatabase));
               }
               else
               {
                  AddRefreshObjectItem(refreshList, change);
               }
               // Each database touched by a change other than Unchanged is reported to the
               // caller's set when one was given.
               if (change.DatabaseID != Guid.Empty)
               {
                  databaseIdsWithUpdates?.Add(change.DatabaseID);
               }
            }
         }
         try
         {
            foreach (AFRefreshObjectItem item in refreshList)
            {
               RefreshObject(database, item.Change, item.QueryDate, item.Object, inLoad);
            }
         }
         finally
         {
            FinishRefreshTransactableItems(true);
         }
      }

      /// <summary>
      /// Objects waiting for FinishRefreshTransactableItems. Being a HashSet, an object added twice
      /// is processed once, and every access takes a lock on the set itself.
      /// </summary>
      HashSet<AFObject> _refreshTransactableResetList = new HashSet<AFObject>();

      public void AddRefreshTransactableItem(AFObject item)
      {
         // The lock lets items be added while another thread copies or clears the set.
         lock (_refreshTransactableResetList)
         {
            _refreshTransactableResetList.Add(item);
         }
      }

      public void FinishRefreshTransactableItems(bool applyChanges, HashSet<Guid> processedItems = null)
      {
         // The set is copied under the lock and processed outside it, so ApplyChanges and
         // ResetLastUpdate never run while the lock is held; an empty set returns at once.
         AFObject[] transactables;
         lock (_refreshTransactableResetList)
         {
            if (_refreshTransactableResetList.Count == 0)
            {
               return;
            }
            transactables = new AFObject[_refreshTransactableResetList.Count];
            _refreshTransactableResetList.CopyTo(transactables, 0);
         }

         // With applyChanges false nothing is applied, but every item still gets ResetLastUpdate
         // in the loop below.
         if (applyChanges)
         {
            AFDatabase database = null;
            List<AFObject> systemsItems = null;
            List<AFObject> dbItems = new List<AFObject>(transactables.Length);
            foreach (AFObject item in transactables)
            {
               try
               {
                  IAFTransactable transactable = item as IAFTransactable;
                  if (transactable.IsDirty)
                  {
                     // VI_53_668654 Skip items that have been already processed by RefreshNameCategories
                     if (processedItems?.Contains(item.ID) == true)
                     {
                        continue;
                     }

                     // Dirty items are grouped: system-level items of this PISystem go into one
                     // ProcessSystemChanges call, items of the first database seen (matched by ID
                     // through AreSame) into one ProcessDatabaseChanges call, and anything else,
                     // such as items of another system or of a second database, is applied on its
                     // own.
                     if (item.MyDatabase == null)
                     {
                        if (PISystem == item.PISystem)
                        {
                           systemsItems ??= new List<AFObject>();
                           systemsItems.Add(item);
                        }
                        else
                        {
                           transactable.ApplyChanges();
                        }
                     }
                     else
                     {
                        if (database == null)
                        {
                           database = item.MyDatabase;
                        }
                        if (AreSame(item.MyDatabase, database))
                        {
                           dbItems.Add(item);
                        }
                        else
                        {
                           transactable.ApplyChanges();
                        }
                     }
                  }
               }
               catch (Exception ex)
               {
                  // An exception from one item is traced when error tracing is on and then
                  // swallowed, so the rest of the batch still runs.
                  if (Diagnostics.AFETWTrace.IsErrorEnabled)
                  {
                     Diagnostics.AFETWTrace.WriteError(ex);
                  }
               }
            }
            if (systemsItems != null)
            {
               PISystem.ProcessSystemChanges(AFProcessChangesList.ProcessMode.ApplyChanges, AFCheckedOutMode.ObjectsCheckedOutToMe, systemsItems, null);
            }
            // database is only set when some dirty item had a database, and that item was added to
            // dbItems right away, so the batch passed here is never empty.
            if (database != null)
            {
               database.ProcessDatabaseChanges(AFProcessChangesList.ProcessMode.ApplyChanges, AFCheckedOutMode.ObjectsCheckedOutToMe, dbItems, null, null);
            }
         }

         // Runs for every copied item, dirty or not and whether or not changes were applied, with
         // failures traced and swallowed as above.
         foreach (AFObject item in transactables)
         {
            try
            {
               // VI_55_618530 Removed IAFTransactable check
               item.ResetLastUpdate();
            }
            catch (Exception ex)
            {
               if (Diagnostics.AFETWTrace.IsErrorEnabled)
               {
                  Diagnostics.AFETWTrace.WriteError(ex);
               }
            }
         }

         // The set is cleared only after all processing is finished.
         lock (_refreshTransactableResetList)
         {
            _refreshTransactableResetList.Clear();
         }
      }

      /// <summary>
      /// Updates the auto-created objects for elements that belong to a specific template and type.
      /// </summary>
      internal void UpdateAutoCreatedObjectsForElements(Type childType, AFObject addTargetedTemplate, AFObject removeTargetedTemplate, Asset.AFElementTemplate template, Asset.AFElementTemplate exludeTemplate = null, bool raiseEvents = false)
      {
         // Wraps one child type's add and remove templates in a one-entry dictionary so the same
         // Elements call used by the template-comparison overload applies; elements are looked up
         // in the template's database.
         var targetedTemplateChanges = new Dictionary<Type, AFTargetedTemplateChanges>(1);
         targetedTemplateChanges.Add(childType, new AFTargetedTemplateChanges(addTargetedTemplate, removeTargetedTemplate));
         Elements.UpdateAutoCreatedObjectsForElements(template.Database, targetedTemplateChanges, template, exludeTemplate, false, raiseEvents);
      }

      internal void UpdateAutoCreatedObjectsForElements(Asset.AFElementTemplate newTemplate, Asset.AFElementTemplate oldTemplate, Asset.AFElementTemplate derivedTemplate)
      {
         Dictionary<Type, AFTargetedTemplateChanges> targetedTemplateChanges;
         // The differences between the new and old templates' auto-created templates come back
         // through targetedTemplateChanges; the derived template's database is used when one is
         // given, otherwise the new template's.
         Asset.AFElementTemplate.CompareAutoCreatedTemplates(newTemplate, oldTemplate, out targetedTemplateChanges);
         Elements.UpdateAutoCreatedObjectsForElements(derivedTemplate?.Database ?? newTemplate.Database, targetedTemplateChanges, derivedTemplate, null, true, false);
      }

      public void RefreshElements(Asset.AFElementTemplate template)
      {
         if (template == null)
         {
            return;
         }
         // The template's instance type picks the manager; Element, Model and any identity not
         // listed all go to Elements. A null template returns before this.
         var identity = Asset.AFBaseElement.ElementTypeToIdentity(template.GetInstanceType(false));
         switch (identity)
         {
            case AFIdentity.Case:
               Cases.RefreshElements(template);
               break;
            case AFIdentity.Element:
            case AFIdentity.Model:
            default:
               Elements.RefreshElements(template);
               break;
            case AFIdentity.EventFrame:
               EventFrames.RefreshElements(template);
               break;
            case AFIdentity.Notification:
               Notifications.RefreshElements(template);
               break;
            case AFIdentity.Transfer:
               Transfers.RefreshElements(template);
               break;
         }
      }

      public void RefreshNotificationRuleSubscribers(Notification.AFNotificationContactTemplate template)
      {
         if (template == null)
         {
            return;
         }
         // Rule templates are refreshed first because the ids they return are handed to the
         // notification rule refresh, so the two calls must stay in this order.
         HashSet<Guid> notificationRuleTemplateIds = NotificationRuleTemplates.RefreshNotificationRuleSubscribers(template);
         NotificationRules.RefreshNotificationRuleSubscribers(template, notificationRuleTemplateIds);
      }

      /// <summary>
      /// Removing deleted targeted elements if the template is as a targeted template.
      /// </summary>
      public void DeleteTargets(Asset.AFElementTemplate template)
      {
         if (template == null)
         {
            return;
         }

         // Each of the three template managers is asked to drop its targets for this template; a
         // null template is ignored.
         ElementTemplates.DeleteTargets(template);
         AnalysisTemplates.DeleteTargets(template);
         NotificationRuleTemplates.DeleteTargets(template);
      }

      /// <summary>
      /// Removing deleted targeted elements if the element is a targeting element.
      /// </summary>
      public void DeleteTargets(Asset.AFElement element)
      {
         if (element == null)
         {
            return;
         }

         // Each of the three managers that hold objects attached to elements is asked to drop its
         // targets for this element; a null element is ignored.
         Notifications.DeleteTargets(element);
         Analyses.DeleteTargets(element);
         NotificationRules.DeleteTargets(element);
      }

      /// <summary>
      /// Removes deleted items from the cache that belong to a specific database
      /// </summary>
      /// <param name="database">The database object that should be removed along with its deleted children</param>
      public void RemovedDeletedObjects(AFDatabase database)
      {
         // removeDeleted forces CleanUp to run now, and each manager receives the database whose
         // deleted items it should remove.
         CleanUp(false, true, false, database);
      }

      // This should be called when the collective is changed.
      public void ClearSecurity()
      {
         // UOMDatabase belongs to PISystem, but doesn't have owner
         PISystem.UOMDatabase.AFSecurity.ClearSecurityInfo(false, true, false);
         PISystem.UOMDatabase.AddChangedEvent(AFChangeAction.Refresh);

         // Every manager then clears its security information with a null owner and the default
         // security item.
         foreach (AFIdentity identity in _typedIdentities)
         {
            GetObjectManager(identity)?.ClearSecurity(null, AFSecurityItem.Default);
         }
      }

      public void ClearSecurityElements(Asset.AFElementTemplate template)
      {
         if (template == null)
         {
            return;
         }
         // Same dispatch as RefreshElements: Element, Model and unlisted identities go to
         // Elements.
         var identity = Asset.AFBaseElement.ElementTypeToIdentity(template.GetInstanceType(false));
         switch (identity)
         {
            case AFIdentity.Case:
               Cases.ClearSecurityElements(template);
               break;
            case AFIdentity.Element:
            case AFIdentity.Model:
            default:
               Elements.ClearSecurityElements(template);
               break;
            case AFIdentity.EventFrame:
               EventFrames.ClearSecurityElements(template);
               break;
            case AFIdentity.Notification:
               Notifications.ClearSecurityElements(template);
               break;
            case AFIdentity.Transfer:
               Transfers.ClearSecurityElements(template);
               break;
         }
      }

      public void Clear()
      {
         // Clears every manager once, in _typedIdentities order; system-wide objects held by
         // PISystem are not touched.
         foreach (AFIdentity identity in _typedIdentities)
         {
            GetObjectManager(identity)?.Clear();
         }

         if (Diagnostics.AFETWTrace.IsCacheEnabled)
         {
            Diagnostics.AFETWTrace.Write(Properties.NonTranslatable.ETW_OM_CLEARED);
         }
      }

      /// <summary>
      /// Gives the query date of an item's cache context and returns true only when that date is
      /// MaxValue or later. A null item gets MaxValue and true.
      /// </summary>
      internal static bool DetermineContext(AFObject item, out Time.AFTime queryDate)
      {
         if (item == null)
         {
            queryDate = Time.AFTime.MaxValue;
            return true;
         }
         // A database takes its query date from MyDatabase and returns false when that date is
         // earlier than MaxValue.
         if (item is AFDatabase)
         {
            // A snapshot of a database query date is maintained as a refrence.
            queryDate = item.MyDatabase.QueryDate;
            return (queryDate >= Time.AFTime.MaxValue);
         }
         // The system, UOM objects, categories, contacts, enumeration sets, contact templates, PI
         // servers and security objects always get MaxValue and true; every other kind takes the
         // date from its version.
         switch (item.Identity)
         {
            case AFIdentity.System:
            case AFIdentity.UOMDatabase:
            case AFIdentity.UOM:
            case AFIdentity.UOMClass:
            case AFIdentity.CategoryAnalysis:
            case AFIdentity.CategoryAttribute:
            case AFIdentity.CategoryElement:
            case AFIdentity.CategoryReferenceType:
            case AFIdentity.CategoryTable:
            case AFIdentity.Contact:
            case AFIdentity.EnumerationSet:
            case AFIdentity.NotificationContactTemplate:
            case AFIdentity.PIServer:
            case AFIdentity.SecurityIdentity:
            case AFIdentity.SecurityMapping:
            case AFIdentity.CategoryNotificationRule:
            case AFIdentity.UOMGroup:
               queryDate = Time.AFTime.MaxValue;
               return true;
            default:
               queryDate = Asset.AFVersion.GetQueryDate(item);
               return (queryDate >= Time.AFTime.MaxValue);
         }
      }

      /// <summary>
      /// The key is the UTC tick count written as invariant digits, so equal times always give
      /// equal keys whatever the culture; QueryDateFromKey parses those digits back into an AFTime.
      /// </summary>
      internal static string CreateKey(Time.AFTime queryDate)
      {
         return queryDate.UtcTime.Ticks.ToString(CultureInfo.InvariantCulture);
      }

      internal static Time.AFTime QueryDateFromKey(string key)
      {
         // A null or empty key maps to MaxValue; text that is not a whole number makes long.Parse
         // throw a FormatException.
         if (string.IsNullOrEmpty(key))
         {
            return Time.AFTime.MaxValue;
         }
         return new Time.AFTime(long.Parse(key, CultureInfo.InvariantCulture));
      }

      /// <summary>
      /// Check if AFVersion in the cache matches the version ID.
      /// If versionID is GUID.Empty, it only checks AFVersion is null or
      /// versionID of the AFVersion in the cache matches the version ID.      
      /// </summary>
      /// <param name="item">An AFVersion in the cache.</param>
      /// <param name="versionID">A version ID.</param>
      /// <returns>true if AFVersion in the cache matches the version ID.</returns>
      internal static bool CheckVersion(Guid versionID, AFObject item)
      {
         // A null item never matches, whatever the version ID.
         if (item == null)
         {
            return false;
         }
         // An empty versionID accepts any non-null item, versioned or not; a non-empty one needs
         // an AFVersion with that VersionID.
         if (versionID != Guid.Empty)
         {
            if (item.AFVersion == null)
            {
               return false;
            }
            // When LoadIfNeeded reports that it loaded the version, the item is checked again for
            // deletion, and a deleted item is not a match.
            if (item.AFVersion.LoadIfNeeded())
            {
               if (item?.IsDeleted != false)
               {
                  return false;
               }
            }

            return (item.AFVersion.VersionID == versionID);
         }

         return true;
      }

      /// <summary>
      /// Ranks an object's check-out state: -1 for null or no transactable part, 0 for no check-out
      /// information, 1 checked out to someone else, 2 checked out to the current user without
      /// changes, and MaxMatchStrength (3) checked out to the current user with unsaved changes.
      /// </summary>
      internal static int CheckMatchStrength(AFObject afObject)
      {
         if (afObject?.AFTransactable != null)
         {
            // The check-out information is requested with true; a null result gives 0.
            var checkOutInfo = afObject.AFTransactable.GetCheckOutInfo(true);
            if (checkOutInfo != null)
            {
               if (checkOutInfo.IsCheckedOutToMe)
               {
                  if (afObject.AFTransactable.IsDirty)
                  {
                     return MaxMatchStrength;
                  }
                  return 2;
               }
               return 1;
            }
            return 0;
         }
         return -1;
      }

      /// <summary>
      /// Id-only search at a query date, used to find the parent of a removed object. It checks the
      /// UOM database but not the system or collective, then asks the managers in _typedIdentities
      /// order and returns the first hit.
      /// </summary>
      private AFObject FindObject(Time.AFTime queryDate, Guid id)
      {
         CleanUp();
         // The UOM database is returned for its fixed id whatever the query date.
         if (id == Service.dcServerCommon.UOMDabaseID)
         {
            return PISystem.UOMDatabase;
         }
         foreach (AFIdentity identity in _typedIdentities)
         {
            AFObject theObject = GetObjectManager(identity)?.FindAFObject(queryDate, id);
            if (theObject != null)
            {
               return theObject;
            }
         }
         return null;
      }

      /// <summary>
      /// Resolves system-wide identities straight from PISystem. The system, collective and UOM
      /// database match only their own id and give null otherwise; libraries, plug-ins, UOMs, UOM
      /// classes and UOM groups are looked up in PISystem's collections, all with the same
      /// GetItemTyped flags. Any other identity returns null.
      /// </summary>
      public AFObject FindCommonObject(AFIdentity identity, Guid id)
      {
         switch (identity)
         {
            case AFIdentity.System:
            case AFIdentity.Systems:
               return (id == PISystem.ID) ? (AFObject)PISystem : null;
            case AFIdentity.Collective:
               // Note, GUID.Empty is used to not match any object
               return ((id == (PISystem.Collective?.ID ?? Guid.Empty)) ? PISystem.Collective : null);
            case AFIdentity.UOMDatabase:
               return (id == Service.dcServerCommon.UOMDabaseID) ? PISystem.UOMDatabase : null;
            case AFIdentity.Library:
            case AFIdentity.Libraries:
               return FindLibrary(id);
            case AFIdentity.PlugInAnalysisRule:
            case AFIdentity.PlugInsAnalysisRule:
               return PISystem.AnalysisRulePlugIns.GetItemTyped(id, true, false, true);
            case AFIdentity.PlugInTimeRule:
            case AFIdentity.PlugInsTimeRule:
               return PISystem.TimeRulePlugIns.GetItemTyped(id, true, false, true);
            case AFIdentity.PlugInDataReference:
            case AFIdentity.PlugInsDataReference:
               return PISystem.DataReferencePlugIns.GetItemTyped(id, true, false, true);
            case AFIdentity.PlugInDeliveryChannel:
            case AFIdentity.PlugInsDeliveryChannel:
               return PISystem.DeliveryChannelPlugIns.GetItemTyped(id, true, false, true);
            case AFIdentity.UOM:
            case AFIdentity.UOMs:
               return PISystem.UOMDatabase.UOMs.GetItemTyped(id, true, false, true);
            case AFIdentity.UOMClass:
            case AFIdentity.UOMClasses:
               return PISystem.UOMDatabase.UOMClasses.GetItemTyped(id, true, false, true);
            case AFIdentity.UOMGroup:
            case AFIdentity.UOMGroups:
               return PISystem.UOMDatabase.UOMGroups.GetItemTyped(id, true, false, true);
            default:
               return null;
         }
      }

      /// <summary>
      /// Shared by FindCommonObject and AddRefreshObjectItem so both resolve libraries the same
      /// way.
      /// </summary>
      private AFLibrary FindLibrary(Guid id)
      {
         return PISystem.Libraries.GetItemTyped(id, true, false, true);
      }

      /// <summary>
      /// One pending refresh: the server change, the query date to refresh at and the cached
      /// object, which is null when nothing was found for the change.
      /// </summary>
      internal struct AFRefreshObjectItem
      {
         public Service.dcObjectChange Change;
         public Time.AFTime QueryDate;
         public AFObject Object;

         public AFRefreshObjectItem(Service.dcObjectChange change, Time.AFTime queryDate, AFObject item)
         {
            QueryDate = queryDate;
            Change = change;
            Object = item;
         }
      }

      void AddRefreshObjectItem(List<AFRefreshObjectItem> refreshList, Service.dcObjectChange dcItem)
      {
         // Libraries have no manager, so they are resolved here and refreshed at MaxValue; every
         // other identity is resolved by its manager, and an identity without one adds nothing to
         // the list.
         if (dcItem.Identity == AFIdentity.Library)
         {
            // Note, we don't have versioning for message formats library
            refreshList.Add(new AFRefreshObjectItem(dcItem, Time.AFTime.MaxValue, FindLibrary(dcItem.ID)));
            return;
         }

         GetObjectManager(dcItem.Identity, true)?.AddRefreshObjectItem(refreshList, dcItem);
      }

      /// <summary>
      /// Applies one resolved change to the cache. haveDatabase records whether a database argument
      /// was given and is passed on as noSystemEvents, so a database-scoped refresh raises no
      /// sub-object events on the system.
      /// </summary>
      void RefreshObject(AFDatabase database, Service.dcObjectChange change, Time.AFTime queryDate, AFObject item, bool inLoad)
      {
         AFDatabase parentDatabase = null;

         bool haveDatabase = (database != null);

         // Outside a load, and only for changes that are not databases, the affected database is
         // taken from the cached item first, then from the database argument, then by looking up
         // the change's DatabaseID; during a load it stays null.
         if (inLoad == false && change.Identity != AFIdentity.Database)
         {
            // a param is just as good as a search by id.
            if (item != null)
            {
               parentDatabase = item.MyDatabase;
            }
            else if (haveDatabase)
            {
               parentDatabase = database;
            }
            else if (change.DatabaseID != Guid.Empty)
            {
               parentDatabase = PISystem?.Databases[change.DatabaseID];
            }
         }

         switch (change.ChangeAction)
         {
            case AFChangeInfoAction.Added:
               if (item != null)
               {
                  // A cached item still marked new is now known to the server: its new flag is
                  // cleared, its revision starts at 1 and AfterUndoCheckOut is run.
                  if (item.AFTransactable?.IsNew ?? false)
                  {
                     item.AFTransactable.IsNew = false;
                     item.AFTransactable.RevisionNumber = 1; // the revision number may have the wrong value set by the serializer. Flip it now.
                     item.AfterUndoCheckOut(false, true, false, null);  // resets the security object incase a new object is added to a parent AND checked in.
                  }
               }
               else if (inLoad == false)  // do not consider parents for a fake load / snapshot.
               {
                  // For an item that is not cached, the parent's child collection is reset and a
                  // SubObjectAdd event is raised, but only outside a load.
                  RefreshParentCollection(parentDatabase, change, queryDate);
                  AddSystemOrDatabaseChangedEvent(haveDatabase, parentDatabase, queryDate, AFChangeAction.SubObjectAdd, change);
               }
               break;
            case AFChangeInfoAction.Removed:
               // we have to mark all children as deleted - this can be very time consuming as we may have to delete thousands of items
               // simulate DeleteItem - but without the back end save since we know we are getting called from the fe. We still want there be no
               // locks on any of the children since SP DeleteItem() silently skips on hitting locked items in the table, and the FE cannot repeat the operation.
               // NOTE: this is the only case where we don't care about the mode.  If we are coming from a new install, or a Checkin. 
               // All SubObjects are deleted.   Only in the case of an undoCheckOut do we care about the state of the object. But then all of the subitems should have been check in at that time as well.
               // Also, we have to first get parent in a separate step since passing in the parent guid may point to a parent just deleted in this same call.  
               // That parent would not be accessible by id to find it, and would just return a null.
               if (item != null)
               {
                  AFObject parent = null;

                  // Without a ParentID the item is deleted with a null parent.
                  if (change.ParentID != Guid.Empty)
                  {
                     //has to be a check out since an object is removed into a checked out parent by definition.
                     parent = FindObject(queryDate, change.ParentID);
                  }

                  item.DeleteItem(parent, true, inLoad, true, false);
                  item.ReloadParents(true, null);
               }
               // The SubObjectRemove event is raised even when the removed item was not cached.
               if (!inLoad)
               {
                  AddSystemOrDatabaseChangedEvent(haveDatabase, parentDatabase, queryDate, AFChangeAction.SubObjectRemove, change);
               }
               break;
            case AFChangeInfoAction.Updated:
            default:
               // Updated and any other action refresh the cached item, if there is one, and
               // outside a load raise SubObjectRefresh.
               if (item != null)
               {
                  RefreshObject(item, inLoad);
               }
               if (!inLoad)
               {
                  AddSystemOrDatabaseChangedEvent(haveDatabase, parentDatabase, queryDate, AFChangeAction.SubObjectRefresh, change);
               }
               break;
         }
      }

      /// <summary>
      /// Resets the child collection that could list a newly added object. With a ParentID only
      /// analyses, analysis templates, notification rule templates and notification rules are
      /// handled, by resetting the collection on the cached parent element or element template; an
      /// unloaded collection, a deleted parent or a parent not found is left alone.
      /// </summary>
      void RefreshParentCollection(AFDatabase database, Service.dcObjectChange change, Time.AFTime queryDate)
      {
         if (change.ParentID != Guid.Empty)
         {
            switch ((Service.dcObjectType)change.Type)
            {
               case Service.dcObjectType.Analysis:
                  {
                     var theElement = Elements.FindObject(queryDate, change.ParentID, true);
                     if (theElement?.IsAnalysesLoaded == true && !theElement.IsDeleted)
                     {
                        theElement.Analyses.ResetLastCollUpdate();
                     }
                  }
                  break;

               case Service.dcObjectType.AnalysisTemplate:
                  {
                     var theElementTemplate = ElementTemplates.FindObject(queryDate, change.ParentID, true);
                     if (theElementTemplate?.IsAnalysisTemplatesLoaded == true && !theElementTemplate.IsDeleted)
                     {
                        theElementTemplate.AnalysisTemplates.ResetLastCollUpdate();
                     }
                  }
                  break;

               case Service.dcObjectType.NotificationRuleTemplate:
                  {
                     var theElementTemplate = ElementTemplates.FindObject(queryDate, change.ParentID, true);
                     if (theElementTemplate?.IsNotificationTemplatesLoaded == true && !theElementTemplate.IsDeleted)
                     {
                        theElementTemplate.NotificationRuleTemplates.ResetLastCollUpdate();
                     }
                  }
                  break;
               case Service.dcObjectType.NotificationRule:
                  {
                     var theElement = Elements.FindObject(queryDate, change.ParentID, true);
                     if (theElement?.IsNotificationRulesLoaded == true && !theElement.IsDeleted)
                     {
                        theElement.NotificationRules.ResetLastCollUpdate();
                     }
                  }
                  break;
            }
         }
         else if (change.DatabaseID != Guid.Empty)
         {
            // Without a ParentID but with a database, the matching collection of the given
            // database is reset if it is loaded; a null database skips every case.
            switch ((Service.dcObjectType)change.Type)
            {
               case Service.dcObjectType.Analysis:
                  if (database?.Analyses.IsLoaded == true)
                  {
                     database.Analyses.ResetLastCollUpdate();
                  }
                  break;

               case Service.dcObjectType.AnalysisTemplate:
                  if (database?.AnalysisTemplates.IsLoaded == true)
                  {
                     database.AnalysisTemplates.ResetLastCollUpdate();
                  }
                  break;

               // Any category kind, including plain Category and CategoryView, resets all six
               // category collections of the database that are loaded.
               case Service.dcObjectType.Category:
               case Service.dcObjectType.CategoryAnalysis:
               case Service.dcObjectType.CategoryAttribute:
               case Service.dcObjectType.CategoryElement:
               case Service.dcObjectType.CategoryNotificationRule:
               case Service.dcObjectType.CategoryReferenceType:
               case Service.dcObjectType.CategoryTable:
               case Service.dcObjectType.CategoryView:
                  if (database?.AnalysisCategories.IsLoaded == true)
                  {
                     database.AnalysisCategories.ResetLastCollUpdate();
                  }
                  if (database?.AttributeCategories.IsLoaded == true)
                  {
                     database.AttributeCategories.ResetLastCollUpdate();
                  }
                  if (database?.ElementCategories.IsLoaded == true)
                  {
                     database.ElementCategories.ResetLastCollUpdate();
                  }
                  if (database?.NotificationRuleCategories.IsLoaded == true)
                  {
                     database.NotificationRuleCategories.ResetLastCollUpdate();
                  }
                  if (database?.ReferenceTypeCategories.IsLoaded == true)
                  {
                     database.ReferenceTypeCategories.ResetLastCollUpdate();
                  }
                  if (database?.TableCategories.IsLoaded == true)
                  {
                     database.TableCategories.ResetLastCollUpdate();
                  }
                  break;

               case Service.dcObjectType.ElementTemplate:
                  if (database?.ElementTemplates.IsLoaded == true)
                  {
                     database.ElementTemplates.ResetLastCollUpdate();
                  }
                  break;

               case Service.dcObjectType.Element:
                  if (database?.Elements.IsLoaded == true)
                  {
                     database.Elements.ResetLastCollUpdate();
                  }
                  break;

               case Service.dcObjectType.EnumerationSet:
                  if (database?.EnumerationSets.IsLoaded == true)
                  {
                     database.EnumerationSets.ResetLastCollUpdate();
                  }
                  break;

               case Service.dcObjectType.Notification:
                  if (database?.Notifications.IsLoaded == true)
                  {
                     database.Notifications.ResetLastCollUpdate();
                  }
                  break;

               case Service.dcObjectType.ReferenceType:
                  if (database?.ReferenceTypes.IsLoaded == true)
                  {
                     database.ReferenceTypes.ResetLastCollUpdate();
                  }
                  break;

               case Service.dcObjectType.Table:
                  if (database?.Tables.IsLoaded == true)
                  {
                     database.Tables.ResetLastCollUpdate();
                  }
                  break;
               case Service.dcObjectType.TableConnection:
                  if (database?.TableConnections.IsLoaded == true)
                  {
                     database.TableConnections.ResetLastCollUpdate();
                  }
                  break;
            }
         }
      }

      /// <summary>
      /// Refreshes one cached object in place. During a load, deleted objects are skipped; outside
      /// a load every non-null object is handled, and a Refresh change event is raised only outside
      /// a load.
      /// </summary>
      void RefreshObject(AFObject theObject, bool inLoad)
      {
         if (theObject != null)
         {
            if (inLoad == false || theObject.IsDeleted == false)
            {
               switch (theObject)
               {
                  // The system and databases reset their own last-update trackers instead of
                  // calling ResetLastUpdate, and return right after.
                  case PISystem sys:
                     sys.LastSystemUpdate.Reset();
                     if (inLoad == false)
                     {
                        theObject.AddChangedEvent(AFChangeAction.Refresh);
                     }
                     return;

                  case AFDatabase database:
                     database.LastDatabaseUpdate.Reset();
                     if (inLoad == false)
                     {
                        theObject.AddChangedEvent(AFChangeAction.Refresh);
                     }
                     return;

                  default:
                     // Objects without a transactable part only get a Refresh event, and only
                     // outside a load.
                     if (theObject.AFTransactable == null)
                     {
                        if (!inLoad)
                        {
                           theObject.AddChangedEvent(AFChangeAction.Refresh);
                        }
                        return;
                     }
                     // During a load an object with unsaved edits is left untouched. Otherwise
                     // each of the four calls below receives the object cast to one template type,
                     // so only the call matching its type gets a non-null argument;
                     // RefreshElements and RefreshNotificationRuleSubscribers return at once on
                     // null.
                     if (inLoad == false || theObject.AFTransactable.IsDirty == false)
                     {
                        // clear the last update flag so the next time we don't have to go to the back end to check, so we can get the new values
                        theObject.ResetLastUpdate();
                        RefreshElements(theObject as Asset.AFElementTemplate);
                        Analyses.RefreshAnalyses(theObject as Analysis.AFAnalysisTemplate);
                        NotificationRules.RefreshNotificationRules(theObject as Notification.AFNotificationRuleTemplate);
                        RefreshNotificationRuleSubscribers(theObject as Notification.AFNotificationContactTemplate);
                        if (!inLoad)
                        {
                           theObject.AddChangedEvent(AFChangeAction.Refresh);
                        }
                        return;
                     }
                     break;
               }
            }
         }
      }

      /// <summary>
      /// Raises the change event for a sub-object change on the system or a database. With no
      /// database, a change to the system itself becomes its own Change, Refresh or Delete event
      /// (Add and ValueChange raise nothing), and a change to another object becomes a sub-object
      /// event on the system unless noSystemEvents is set. With a database, events are raised only
      /// when its QueryDate equals queryDate.
      /// </summary>
      void AddSystemOrDatabaseChangedEvent(bool noSystemEvents, AFDatabase database, Time.AFTime queryDate, AFChangeAction subObjectAction, Service.dcObjectChange dcItem)
      {
         // noSystemEvents indicates we got here because of a call to RefreshObjects.
         // This is necessary both for properti.locking (for names) and loading.
         if (database == null && PISystem != null)
         {
            if (PISystem.ID == dcItem.ID)
            {
               // noSystemEvents == true means this is being called from an AFRefresh (i.e. PISystem refresh); avoid adding the same set of events again.
               switch (subObjectAction)
               {
                  case AFChangeAction.SubObjectValueChange:
                  case AFChangeAction.SubObjectAdd:
                     // nothing really changed, just the state to may need refreshing.
                     break;
                  case AFChangeAction.SubObjectChange:
                     PISystem.AddChangedEvent(AFChangeAction.Change);
                     break;
                  case AFChangeAction.SubObjectRefresh:
                     PISystem.AddChangedEvent(AFChangeAction.Refresh);
                     break;
                  case AFChangeAction.SubObjectRemove:
                     PISystem.AddChangedEvent(AFChangeAction.Delete);
                     break;
               }
            }
            else if (noSystemEvents == false)
            {
               // The child's identity is derived from its server object type so listeners receive
               // an AFIdentity.
               PISystem.AddSubObjectChangedEvent(subObjectAction, AFSerialize.DCTopObjectToAFIdentity((int)dcItem.Type), dcItem.ID, dcItem.ParentID, false);
            }
         }
         else if (database != null && database.QueryDate == queryDate)
         {
            // A change to the database itself raises only Change or Delete; any other action for
            // it raises nothing.
            if (database.ID == dcItem.ID)
            {
               switch (subObjectAction)
               {
                  case AFChangeAction.SubObjectChange:
                     database.AddChangedEvent(AFChangeAction.Change);
                     break;
                  case AFChangeAction.SubObjectRemove:
                     // database isn't being deleted, just removed from the collective.
                     database.AddChangedEvent(AFChangeAction.Delete);
                     break;
               }
            }
            else
            {
               // Changes to any other object become a sub-object event on the database, carrying
               // the child's id and parent id.
               database.AddSubObjectChangedEvent(subObjectAction, AFSerialize.DCTopObjectToAFIdentity((int)dcItem.Type), dcItem.ID, dcItem.ParentID, false);
            }
         }
      }

      /// <summary>
      /// Either removal flag forces a run; otherwise pruning only happens once more than
      /// CacheObjectCleanUpTimeout has passed since the last run. With a 60-second timeout and a
      /// last run at 0 s, a call at 30 s does nothing, while a call at 61 s prunes and moves the
      /// mark to 61 s.
      /// </summary>
      public void CleanUp(bool force = false, bool removeDeleted = false, bool removeDatabaseObjects = false, AFDatabase database = null)
      {
         if (removeDeleted || removeDatabaseObjects)
         {
            force = true;
         }
         if (force || DateTime.UtcNow - _lastCleanUpTime > AFGlobalSettings.CacheObjectCleanUpTimeout)
         {
            // The mark is moved before pruning, so a lookup that calls CleanUp during the prune
            // does not start another run.
            _lastCleanUpTime = DateTime.UtcNow;
            // With cache tracing on, all tables are dumped before and after the prune so the two
            // dumps can be compared.
            if (Diagnostics.AFETWTrace.IsCacheEnabled)
            {
               Diagnostics.AFETWTraceBuffer startBuffer = new Diagnostics.AFETWTraceBuffer();
               startBuffer.AppendLine(Properties.NonTranslatable.ETW_OM_START_CLEANUP, force, removeDeleted, removeDatabaseObjects, database);
               DumpAllTables(startBuffer, false);
               startBuffer.Flush();
            }

            foreach (AFIdentity identity in _typedIdentities)
            {
               // Every manager prunes with the same flags and database filter; a null database
               // applies no filter.
               GetObjectManager(identity)?.CleanUp(removeDeleted, removeDatabaseObjects, database);
            }

            if (Diagnostics.AFETWTrace.IsCacheEnabled)
            {
               Diagnostics.AFETWTraceBuffer finishBuffer = new Diagnostics.AFETWTraceBuffer();
               finishBuffer.AppendLine(Properties.NonTranslatable.ETW_OM_FINISH_CLEANUP);
               DumpAllTables(finishBuffer, true);
               finishBuffer.Flush();
            }
         }
      }

      /// <summary>
      /// Either side being null gives false, even when both are null; otherwise databases match by
      /// ID, so two different instances of one database count as the same.
      /// </summary>
      internal static bool AreSame(AFDatabase lhs, AFDatabase rhs)
      {
         if (lhs == null || rhs == null)
         {
            return false;
         }
         return lhs.ID == rhs.ID;
      }

      /// <summary>
      /// One identity per manager, in search order. GetObjectManager maps each entry to a different
      /// manager, so loops over this array visit every manager exactly once; CategoryElement stands
      /// for the shared Categories manager.
      /// </summary>
      private static AFIdentity[] _typedIdentities = new AFIdentity[]{
         AFIdentity.Analysis,
         AFIdentity.AnalysisTemplate,
         AFIdentity.Case,
         AFIdentity.CategoryElement,
         AFIdentity.Contact,
         AFIdentity.Database,
         AFIdentity.Element,
         AFIdentity.ElementTemplate,
         AFIdentity.EnumerationSet,
         AFIdentity.EventFrame,
         AFIdentity.NotificationContactTemplate,
         AFIdentity.NotificationRule,
         AFIdentity.NotificationRuleTemplate,
         AFIdentity.Notification,
         AFIdentity.ReferenceType,
         AFIdentity.SecurityIdentity,
         AFIdentity.SecurityMapping,
         AFIdentity.Table,
         AFIdentity.TableConnection,
         AFIdentity.Transfer,
      };

      /// <summary>
      /// Check for old version of item and set the existing item 
      /// to need transaction check.
      /// </summary>
      internal static bool DetermineIfStillValid(AFObject oldItem, AFObject item, Time.AFTime queryDate)
      {
         // With no older cached item there is nothing to invalidate.
         if (oldItem == null)
         {
            return true;
         }
         // The old item stays valid only if it equals the new one and, for versioned items, the
         // query date lies between the version's EffectiveDate and ObsoleteDate with both ends
         // included: with effective 10 and obsolete 20, query 20 is valid and 21 is not.
         bool valid = oldItem.Equals(item);
         if (valid && item.AFVersion != null)
         {
            valid = ((item.AFVersion.EffectiveDate <= queryDate) && (queryDate <= item.AFVersion.ObsoleteDate));
         }
         // An invalidated old item raises VersionChange through its transactable part, if it has
         // one.
         if (valid == false)
         {
            if (oldItem.AFTransactable != null)
            {
               oldItem.AFTransactable.AddChangedEvent(AFChangeAction.VersionChange);
            }
         }
         return valid;
      }

      /// <summary>
      /// Writes every manager's tables to a new trace buffer and flushes it right away.
      /// </summary>
      internal void DumpAllTables(bool checkTable = true)
      {
         Diagnostics.AFETWTraceBuffer buffer = new Diagnostics.AFETWTraceBuffer();
         DumpAllTables(buffer, checkTable);
         buffer.Flush();
      }

      private void DumpAllTables(Diagnostics.AFETWTraceBuffer buffer, bool checkTable)
      {
         // The per-manager output is indented under one heading line, and the indent is undone
         // once all managers have written.
         buffer.NewLine(true);
         buffer.AppendLine(Properties.NonTranslatable.ETW_OM_DUMP_ALL_TABLES);
         buffer.Indent();
         foreach (AFIdentity identity in _typedIdentities)
         {
            GetObjectManager(identity)?.DumpAllTables(buffer, checkTable);
         }
         buffer.Unindent();
      }

      /// <summary>
      /// Returns false when a cached item belongs to another query date than the table holding it:
      /// a versioned item compares its version's QueryDate, an unversioned database compares its
      /// database's QueryDate, and anything else, including null, passes.
      /// </summary>
      internal bool CheckQueryDate(Time.AFTime tableQueryDate, AFObject item, bool raiseError = true)
      {
         if (item != null)
         {
            if (item.AFVersion != null)
            {
               if (item.AFVersion.QueryDate != tableQueryDate)
               {
                  // raiseError only controls tracing and the table dump; the returned result is
                  // the same either way.
                  if (raiseError)
                  {
                     Diagnostics.AFETWTraceBuffer buffer = new Diagnostics.AFETWTraceBuffer();
                     AddObjectToTrace(buffer, tableQueryDate, item);
                     buffer.Flush();
                     if (Diagnostics.AFETWTrace.IsCacheEnabled)
                     {
                        DumpAllTables(false);
                     }
                  }
                  return false;
               }
            }
            else if (item is AFDatabase && item.MyDatabase.QueryDate != tableQueryDate)
            {
               if (raiseError)
               {
                  Diagnostics.AFETWTraceBuffer buffer = new Diagnostics.AFETWTraceBuffer();
                  AddObjectToTrace(buffer, tableQueryDate, item);
                  buffer.Flush();
                  if (Diagnostics.AFETWTrace.IsCacheEnabled)
                  {
                     DumpAllTables(false);
                  }
               }
               return false;
            }
         }
         return true;
      }

      private void AddObjectToTrace(Diagnostics.AFETWTraceBuffer buffer, Time.AFTime tableQueryDate, AFObject item)
      {
         if (item != null)
         {
            // CheckQueryDate is called with raiseError false, so tracing a mismatch cannot loop
            // back into this method; mismatched items are marked with a prefix in the trace.
            if (!CheckQueryDate(tableQueryDate, item, false))
            {
               buffer.Append(Properties.NonTranslatable.ETW_OM_OBJECT_PREFIX);
            }
            buffer.AppendLine(Diagnostics.AFETWTrace.Format(item));
         }
      }
   }

   #endregion
}
