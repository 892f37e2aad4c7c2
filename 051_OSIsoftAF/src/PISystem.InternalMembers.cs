/*
 * Keeps a PI System connection's internal state and helper logic. It holds a case-insensitive
 * security-rights cache guarded by the _aclTable lock, and stores the default PI server name in
 * extended properties. It also tracks the dirty flag, tears down cached state on disconnect,
 * resolves the parent object for rows being imported by identity, checks CSV headings, updates
 * collective identity, finishes check-in or undo-checkout for cached objects, builds system paths
 * and picks the default and configuration databases. Methods that change several pieces of state
 * bracket the work with EventQueue.InitEventItems and RaiseEventItems, so queued change events are
 * raised once the work is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Diagnostics;
using System.ServiceModel;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.DirectoryServices.AccountManagement;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.PI.Net;
using System.Diagnostics.CodeAnalysis;

namespace OSIsoft.AF
{
    #region PISystem
    /// <summary>
    /// Represents a connection to the specified AF Server.
    /// </summary>
    public sealed partial class PISystem : AFObject, IAFSecurable, IAFNamedObject, IAFObjectDescription, OSIsoft.AF.Time.IAFTimeSource, IAFChangedEvent, IComparable<PISystem>, IEquatable<PISystem>, IDisposable, IAFObjectContext
    {
        #region Data Members
        internal bool TryGetSecurityRightsFromCache(string key, out AFSecurityRights rights)
        {
            if (!string.IsNullOrEmpty(key) && Supports(PISystemFeatures.SecurityIdentity))                                            // Don't cache rights if there is not a usable key or if we don't support security identities
            {
                // _aclTable serves as the lock for the rights dictionary in this method, in
                // AddSecurityRightsToCache and in ClearSecurityRightsCache, so creating, reading
                // and clearing it never overlap.
                lock (_aclTable)
                {
                    // The first lookup creates the empty dictionary and skips the search, since
                    // nothing could be found in it yet; this call then falls through to a miss.
                    if (_securityRightsCache == null)
                    {
                        _securityRightsCache = new Dictionary<string, AFSecurityRights>(StringComparer.OrdinalIgnoreCase);
                    }
                    else
                    {
                        if (_securityRightsCache.TryGetValue(key, out rights))                                                              // Check if the function has been run with the same inputs already
                        {
                            return true;
                        }
                    }
                }
            }
            // A miss for any reason (empty key, unsupported feature, new or empty cache, absent
            // key) reports None, because the out parameter must be assigned.
            rights = AFSecurityRights.None;
            return false;
        }

        /// <summary>
        /// Stores rights under a key, creating the dictionary on first use. Unlike the lookup, it
        /// does not check the key or the SecurityIdentity feature, so callers must pass a non-null
        /// key. An existing entry for the same key, compared case-insensitively, is overwritten.
        /// </summary>
        internal void AddSecurityRightsToCache(string key, AFSecurityRights rights)
        {
            lock (_aclTable)
            {
                if (_securityRightsCache == null)
                {
                    _securityRightsCache = new Dictionary<string, AFSecurityRights>(StringComparer.OrdinalIgnoreCase);
                }
                _securityRightsCache[key] = rights;
            }
        }

        /// <summary>
        /// Clears both the rights cache and the user tables. It takes the two locks one after the
        /// other, never nested, so a lookup can run between the two clears.
        /// </summary>
        internal void ClearSecurityRightsCache()
        {
            // Clearing is done under the _aclTable lock used by the lookup and add methods.
            lock (_aclTable)
            {
                if (_securityRightsCache != null)
                {
                    _securityRightsCache.Clear();
                }
            }
            // The user table and the unknown-users list share the _userTable lock and are emptied
            // together, so a name cannot stay marked unknown after the user table is reset.
            lock (_userTable)
            {
                _userTable.Clear();
                _unknownUsers.Clear();
            }
        }

        /// <summary>
        /// Passes the check to the system provider when one is set; with no provider, no check is
        /// made and the call returns normally.
        /// </summary>
        internal void ValidateCaller()
        {
            if (SystemProvider != null)
            {
                SystemProvider.ValidateCaller(this);
            }
        }

        /// <summary>
        /// Internal state set only inside this class through the private setters.
        /// </summary>
        internal AFGuid AFGuid { get; private set; }
        internal string SQLInstance { get; private set; }
        internal bool IsSQLExpress { get; private set; }

        internal AFObjectManager Manager { get; private set; }
        internal AFVersionManager VersionManager { get; private set; }
        internal AFDatabaseStateManager DatabaseStateManager { get; private set; }
        internal PISystemsGlobal ParentCollection { get; private set; }
        internal IPISystemProvider SystemProvider { get; private set; }

        internal AFAliasList AliasNameList { get; private set; }

        internal string ServerFQDN { get; private set; }

        /// <summary>
        /// Settable from other internal code, unlike the surrounding properties.
        /// </summary>
        internal DateTime TimeOfLastRpc { get; set; }
        internal string AuthenticationType { get; set; }

        /// <summary>
        /// Has a getter only, so it can be assigned only during construction.
        /// </summary>
        internal AFRpcMetrics RpcMetrics { get; }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Throws with the operation name in the message when the system provider is in shared
        /// mode. SystemProvider must be non-null here, because this method does not null-check it
        /// as ValidateCaller does.
        /// </summary>
        internal void VerifyNotInReadOnlyMode(string operationName)
        {
            if (SystemProvider.IsShared)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_OperationNotPermittedInSharedMode, operationName));
            }
        }

        /// <summary>
        /// Resolves the default PI server name in two steps. A Guid stored under DefaultPIServerID
        /// is looked up in this system's PIServers, and the live server's name wins. If that is
        /// absent, not a Guid or matches no server, a string stored under DefaultPIServer is
        /// returned. No extended properties, or neither key usable, gives null.
        /// </summary>
        internal static string GetDefaultPIServerName(PISystem piSystem, AFExtendedProperties extendedProperties)
        {
            if (extendedProperties == null)
            {
                return null;
            }

            AFExtendedProperty prop = extendedProperties["DefaultPIServerID"];
            if (prop != null)
            {
                PI.PIServer piServer = null;

                // Only a Guid-typed value is used; any other type leaves piServer null and falls
                // through to the name key.
                if (prop.Value is Guid)
                {
                    piServer = PI.PIServers.GetPIServers(piSystem)[(Guid)prop.Value];
                }

                if (piServer != null)
                {
                    return piServer.Name;
                }
            }

            prop = extendedProperties["DefaultPIServer"];
            if (prop != null)
            {
                if (prop.Value is string)
                {
                    return (string)prop.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Stores the default PI server by name and, when possible, by ID. A null or empty value
        /// removes both keys. The delegate is called with false, so nothing is created when no
        /// extended properties exist yet. Any other value forces the properties to exist and is
        /// stored before any server lookup, so the name is kept even if resolving the server fails.
        /// </summary>
        internal static void SetDefaultPIServerName(PISystem piSystem, Func<bool, AFExtendedProperties> getExtendedProperties, string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                var extendedProperties = getExtendedProperties.Invoke(false);

                if (extendedProperties != null)
                {
                    extendedProperties.Remove("DefaultPIServer");
                    extendedProperties.Remove("DefaultPIServerID");
                }

                return;
            }

            var extendedPropertiesToChange = getExtendedProperties.Invoke(true);
            // A new key goes through Add; an existing one is replaced through the dictionary
            // indexer.
            if (extendedPropertiesToChange["DefaultPIServer"] == null)
            {
                extendedPropertiesToChange.Add("DefaultPIServer", value);
            }
            else
            {
                ((IDictionary<string, object>)extendedPropertiesToChange)["DefaultPIServer"] = value;
            }
            // Removes any ID from an earlier server; otherwise GetDefaultPIServerName would prefer
            // that stale ID over the new name.
            extendedPropertiesToChange.Remove("DefaultPIServerID");

            try
            {
                PI.PIServers piServers = PI.PIServers.GetPIServers(piSystem);
                PI.PIServer piServer = piServers[value];

                // A name not yet known is added to the PIServers collection and read back, so the
                // connection attempt below has an object to work on.
                if (piServer == null)
                {
                    piServers.Add(value);
                    piServer = piServers[value];
                }

                if (piServer != null)
                {
                    piServer.Connect(false);

                    // The ID is recorded only after a successful connection; a server that cannot
                    // be reached keeps only its name entry.
                    if (piServer.ConnectionInfo != null && piServer.ConnectionInfo.IsConnected)
                    {
                        if (extendedPropertiesToChange["DefaultPIServerID"] == null)
                        {
                            extendedPropertiesToChange.Add("DefaultPIServerID", piServer.ID);
                        }
                        else
                        {
                            ((IDictionary<string, object>)extendedPropertiesToChange)["DefaultPIServerID"] = piServer.ID;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Lookup, add and connect errors are logged when ETW error tracing is on and are
                // otherwise swallowed, so the caller never sees them.
                if (AFETWTrace.IsErrorEnabled)
                {
                    AFETWTrace.WriteError(exc);
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Exposes the deferred lookup field for data reference plug-ins without copying it.
        /// </summary>
        internal AFDeferredObjectLookup<AFPlugIn> DeferredDataReferenceLookup
        {
            get { return _deferredDataReferenceLookup; }
        }

        internal AFDeferredObjectLookup<OSIsoft.AF.UnitsOfMeasure.UOM> DeferredUOMLookup
        {
            get { return _deferredUOMLookup; }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Returns true only on the change from clean to dirty, and raises one Change event at that
        /// moment. Later calls return false and raise nothing until ClearDirty resets the flag. The
        /// raiseEvents and addModifiedObject arguments are not read.
        /// </summary>
        internal override bool SetDirty(AFObject parentObject = null, bool raiseEvents = true, bool addModifiedObject = true) // parentObject is unused
        {
            bool wasDirty = !_isDirtyFlag;
            if (wasDirty)
            {
                _isDirtyFlag = true;
                AddChangedEvent(AFChangeAction.Change);
            }
            return wasDirty;
        }

        internal void ClearDirty()
        {
            // The flag is cleared only when the IsDirty property no longer reports dirty. A
            // DirtyCleared event is queued unless the system is deleted.
            if (_isDirtyFlag && !IsDirty)
            {
                _isDirtyFlag = false;
                if (!IsDeleted)
                {
                    AddChangedEvent(AFChangeAction.DirtyCleared);
                }
            }
        }

        /// <summary>
        /// A cached contact that has since been deleted is dropped on read, so callers get null
        /// rather than a deleted object.
        /// </summary>
        internal AFContact CurrentContact
        {
            [DebuggerStepThrough]
            get
            {
                if ((_currentContact != null) && _currentContact.IsDeleted)
                {
                    _currentContact = null;
                }

                return _currentContact;
            }
            set { _currentContact = value; }
        }

        #region Plug-In Verify
        internal AFVerifySignatureLevel PlugInVerifyLevel
        {
            get
            {
                // On a remote connection, Load runs first so that the proxy manager's verify level
                // is filled before it is read.
                if (IsConnectedToRemoteServer)
                {
                    Load();
                }
                return ProxyManager.PlugInVerifyLevel;
            }
        }

        internal IEnumerable<string> PlugInTrustedProviders { get;  private set; }
        #endregion
        
        #endregion

        #region Internal methods
        /// <summary>
        /// Resets all connection-derived state. The cache is cleared and the provider notified
        /// first. Under the ProxyManager lock, the collections, managers, update stamps, IDs, load
        /// status and cached databases are reset before the proxy is disconnected. Zeroing
        /// _loadStatus and the refresh and modify IDs keeps values from the old connection from
        /// being reused after a reconnect.
        /// </summary>
        internal void DisconnectInternal()
        {
            // The flag from InitEventItems goes back to RaiseEventItems in the finally block, so
            // events queued during teardown are raised even if a step throws.
            bool startedEvent = EventQueue.InitEventItems();
            try
            {
                AFCache.ClearInternal(false);

                SystemProvider.OnDisconnect(this);

                lock (ProxyManager)
                {
                    if (AFETWTrace.IsConnectionEnabled)                 // Performance Enhancement
                    {
                        AFETWTrace.Write(Properties.NonTranslatable.ETW_DISCONNECT, Name);
                    }

                    UnloadSubCollections(); // it is important to unload collections that access database state as soon as possible
                    Manager.Clear();
                    // Clears the security state too, so rights cached under the old connection do
                    // not carry over.
                    ClearSecurityCache();
                    _modifiedObjectList.Clear();
                    VersionManager.Clear();
                    DatabaseStateManager.Clear();
                    LastSystemUpdate.Reset();
                    ResetServerCollectionsLastUpate();
                    _lastRemoteRefreshID = 0;
                    _lastModifyID = 0;

                    _loadStatus = 0;
                    _defaultDatabase = null;
                    _configurationDatabase = null;

                    ProxyManager.Disconnect(true, false);

                    if (Collective != null)     // Only set if Collective was fetched
                    {
                        Collective.CurrentMember = null;
                    }

                    // The connection info and the UOM database are dropped last, after the proxy
                    // has disconnected.
                    _connectionInfo = null;

                    _uomDatabase = null;
                }
            }
            finally
            {
                EventQueue.RaiseEventItems(startedEvent);   // Once we have released PISystem lock we can raise the events
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Finds the object an imported row should be attached to. The child identity decides where
        /// the parent lives. Most cases try the parent ID first, with the parent's identity taken
        /// from a path prefix or from childIdentityStr, and fall back to a path lookup.
        /// immediateParentFound is cleared when an analysis rule's nested parent is missing or when
        /// no parent is found at all. Identities not listed in the switch return null.
        /// </summary>
        private static AFObject FindImportParent(AFDatabase targetDB, string parentPath, Guid parentID, AFIdentity childIdentity, string name, string childIdentityStr, out bool immediateParentFound)
        {
            AFObject targetParent = null;

            immediateParentFound = true;
            switch (childIdentity)
            {
                case AFIdentity.Analysis:
                case AFIdentity.Attribute:
                case AFIdentity.Element:
                case AFIdentity.Model:
                case AFIdentity.EventFrame:
                case AFIdentity.NotificationRule:
                    // Without a path or an ID, these rows sit directly under the database.
                    // Attributes are left out of that shortcut, so they always need a parent
                    // object.
                    if ((childIdentity != AFIdentity.Attribute) && String.IsNullOrEmpty(parentPath) && (parentID == Guid.Empty))
                    {
                        targetParent = targetDB;
                    }
                    else if (targetDB != null && !targetDB.IsDeleted)
                    {
                        AFIdentity parentIdentity = AFIdentity.Element;
                        // The parent's identity comes from the path prefix. For example,
                        // "EventFrames[Run1]" gives EventFrame, "Transfers[T1]" gives Transfer,
                        // and anything else stays Element.
                        if (!String.IsNullOrEmpty(parentPath))
                        {
                            if (parentPath.StartsWith("EventFrames[", StringComparison.OrdinalIgnoreCase))
                            {
                                parentIdentity = AFIdentity.EventFrame;
                            }
                            else if (parentPath.StartsWith("Transfers[", StringComparison.OrdinalIgnoreCase))
                            {
                                parentIdentity = AFIdentity.Transfer;
                            }
                        }
                        if (parentID != Guid.Empty)
                        {
                            targetParent = AFObject.FindObjectInDatabaseByID(targetDB, parentIdentity, parentID, Guid.Empty, AFTime.MaxValue, false);
                        }
                        // A path lookup is used when there is no ID or when the ID matched nothing
                        // in the database.
                        if (targetParent == null)
                        {
                            targetParent = AFObject.FindObject(parentPath, targetDB);
                        }
                    }
                    break;
                case AFIdentity.Port:
                    if (targetDB != null && !targetDB.IsDeleted)
                    {
                        AFIdentity parentIdentity = AFIdentity.Element;
                        // A TemplatePort row belongs to an element template. The Transfers[ prefix
                        // is checked only when childIdentityStr is non-empty and is not
                        // TemplatePort.
                        if (!String.IsNullOrEmpty(childIdentityStr))
                        {
                            if (childIdentityStr.Equals("TemplatePort", StringComparison.OrdinalIgnoreCase))
                            {
                                parentIdentity = AFIdentity.ElementTemplate;
                            }
                            else if (parentPath.StartsWith("Transfers[", StringComparison.OrdinalIgnoreCase))
                            {
                                parentIdentity = AFIdentity.Transfer;
                            }
                        }
                        if (parentID != Guid.Empty)
                        {
                            targetParent = AFObject.FindObjectInDatabaseByID(targetDB, parentIdentity, parentID, Guid.Empty, AFTime.MaxValue, false);
                        }
                        if (targetParent == null)
                        {
                            targetParent = AFObject.FindObject(parentPath, targetDB);
                        }
                    }
                    break;
                case AFIdentity.AnalysisTemplate:
                case AFIdentity.NotificationRuleTemplate:
                    // An analysis template with no path and no ID goes under the database.
                    // Notification rule templates never take that shortcut. The ID lookup for both
                    // treats the parent as an element template.
                    if (((childIdentity != AFIdentity.NotificationRuleTemplate) && String.IsNullOrEmpty(parentPath)) && (parentID == Guid.Empty))
                    {
                        targetParent = targetDB;
                    }
                    else if (targetDB != null && !targetDB.IsDeleted)
                    {
                        if (parentID != Guid.Empty)
                        {
                            targetParent = AFObject.FindObjectInDatabaseByID(targetDB, AFIdentity.ElementTemplate, parentID, Guid.Empty, AFTime.MaxValue, false);
                        }
                        if (targetParent == null)
                        {
                            targetParent = AFObject.FindObject(parentPath, targetDB);
                        }
                    }
                    break;
                case AFIdentity.Unknown:
                    if (targetDB != null && !targetDB.IsDeleted)
                    {
                        AFIdentity parentIdentity = AFIdentity.Unknown;
                        // Extended-property rows for analyses, analysis templates and element
                        // templates are recognized by childIdentityStr. Any other row takes its
                        // parent identity from the path as for elements, with Element as the
                        // default.
                        if (!String.IsNullOrEmpty(childIdentityStr))
                        {
                            if (childIdentityStr.Equals("AnalysisExtendedProperty", StringComparison.OrdinalIgnoreCase))
                            {
                                parentIdentity = AFIdentity.Analysis;
                            }
                            else if (childIdentityStr.Equals("AnalysisTemplateExtendedProperty", StringComparison.OrdinalIgnoreCase))
                            {
                                parentIdentity = AFIdentity.AnalysisTemplate;
                            }
                            else if (childIdentityStr.Equals("TemplateExtendedProperty", StringComparison.OrdinalIgnoreCase))
                            {
                                parentIdentity = AFIdentity.ElementTemplate;
                            }
                        }
                        if (parentIdentity == AFIdentity.Unknown)
                        {
                            parentIdentity = AFIdentity.Element;
                            if (!String.IsNullOrEmpty(parentPath))
                            {
                                if (parentPath.StartsWith("Transfers[", StringComparison.OrdinalIgnoreCase))
                                {
                                    parentIdentity = AFIdentity.Transfer;
                                }
                                else if (parentPath.StartsWith("EventFrames[", StringComparison.OrdinalIgnoreCase))
                                {
                                    parentIdentity = AFIdentity.EventFrame;
                                }
                            }
                        }
                        if (parentID != Guid.Empty)
                        {
                            targetParent = AFObject.FindObjectInDatabaseByID(targetDB, parentIdentity, parentID, Guid.Empty, AFTime.MaxValue, false);
                        }
                        if (targetParent == null)
                        {
                            targetParent = AFObject.FindObject(parentPath, targetDB);
                        }
                    }
                    break;
                case AFIdentity.CategoryAnalysis:
                case AFIdentity.CategoryAttribute:
                case AFIdentity.CategoryElement:
                case AFIdentity.CategoryReferenceType:
                case AFIdentity.CategoryTable:
                case AFIdentity.ElementTemplate:
                case AFIdentity.EnumerationSet:
                case AFIdentity.ReferenceType:
                case AFIdentity.Transfer:
                case AFIdentity.CategoryNotificationRule:
                    // These database-level collections attach to the database when the path is
                    // empty. An element template with a path is looked up by name in
                    // ElementTemplates, which gives its base template; the others use a general
                    // path lookup.
                    if (String.IsNullOrEmpty(parentPath))
                    {
                        targetParent = targetDB;
                    }
                    else if (targetDB != null && !targetDB.IsDeleted)
                    {
                        if (childIdentity == AFIdentity.ElementTemplate)
                        {
                            targetParent = targetDB.ElementTemplates[parentPath];
                        }
                        else
                        {
                            targetParent = AFObject.FindObject(parentPath, targetDB);
                        }
                    }
                    break;
                case AFIdentity.AnalysisRule:
                    if (targetDB != null && !targetDB.IsDeleted)
                    {
                        AFAnalysisRule rule = null;
                        AFObject target = null;
                        // The ID names the owning analysis, or the analysis template when
                        // childIdentityStr is TemplateAnalysisRule.
                        if (parentID != Guid.Empty)
                        {
                            AFIdentity parentIdentity = AFIdentity.Analysis;
                            if (!String.IsNullOrEmpty(childIdentityStr) && childIdentityStr.Equals("TemplateAnalysisRule", StringComparison.OrdinalIgnoreCase))
                            {
                                parentIdentity = AFIdentity.AnalysisTemplate;
                            }
                            target = AFObject.FindObjectInDatabaseByID(targetDB, parentIdentity, parentID, Guid.Empty, AFTime.MaxValue, false);
                        }
                        // The owner's root rule is read only when parentPath is non-empty. With an
                        // empty path, rule stays null even if the ID found the owner.
                        if (!String.IsNullOrEmpty(parentPath))
                        {
                            if (target == null)
                            {
                                target = AFObject.FindObject(parentPath, targetDB);  // could be template or analysis object
                            }

                            AFAnalysisTemplate temp = target as AFAnalysisTemplate;        // in which case we need to get the corresponding rule object if the parent is found to be a template. 
                            if (temp != null)
                            {
                                rule = temp.AnalysisRule;
                            }
                            else
                            {
                                AFAnalysis analysis = target as AFAnalysis;
                                if (analysis != null)
                                {
                                    rule = analysis.AnalysisRule;
                                }
                            }
                        }

                        if ((rule != null) && (!String.IsNullOrEmpty(name)))
                        {
                            AFAnalysisRule rootRule = rule as AFAnalysisRule;
                            string parentRuleName = String.Empty;

                            // A backslash in name marks a nested rule. Everything before the last
                            // one is the parent rule path searched from the root. For
                            // "Root\Child\Leaf" that path is "Root\Child". A name with no
                            // backslash, or with one only at index 0, uses the root rule itself.
                            int lastIndexOfChar = name.LastIndexOf('\\');
                            if (lastIndexOfChar > 0)
                            {
                                parentRuleName = name.Substring(0, lastIndexOfChar);
                                rule = AFAnalysisRule.FindImportAnalysisRule(rule, parentRuleName, Guid.Empty);
                                immediateParentFound = (rule != null);
                            }

                            if (immediateParentFound)
                            {
                                targetParent = rule;
                            }
                            else
                            {
                                // When the nested parent is missing, the root rule is still
                                // returned, but immediateParentFound is false so the caller can
                                // tell.
                                targetParent = rootRule;
                            }
                        }
                    }
                    break;
                case AFIdentity.AttributeTemplate:
                    if (targetDB != null && !targetDB.IsDeleted)
                    {
                        if (parentID != Guid.Empty)
                        {
                            targetParent = AFObject.FindObjectInDatabaseByID(targetDB, AFIdentity.ElementTemplate, parentID, Guid.Empty, AFTime.MaxValue, false);
                        }
                        if (targetParent == null)
                        {
                            // A path is split at the first pipe. For example, "Pump|Flow" finds
                            // template "Pump" and then its attribute template "Flow", which is the
                            // parent of a nested attribute template. A path without a pipe, or
                            // with one only at index 0, is looked up whole as an element template
                            // name.
                            int iPip = parentPath.IndexOf("|", StringComparison.Ordinal);
                            if (iPip > 0)
                            {
                                targetParent = targetDB.ElementTemplates[parentPath.Substring(0, iPip)];
                                if (targetParent != null)
                                {
                                    targetParent = ((AFElementTemplate)targetParent).AttributeTemplates[parentPath.Substring(iPip + 1)];
                                }
                            }
                            else
                            {
                                targetParent = targetDB.ElementTemplates[parentPath];
                            }
                        }
                    }
                    break;
                case AFIdentity.Contact:
                    if (targetDB != null && !targetDB.IsDeleted)
                    {
                        targetParent = targetDB.PISystem;
                    }
                    break;
                case AFIdentity.Connection:
                case AFIdentity.Layer:
                    if (targetDB != null && !targetDB.IsDeleted)
                    {
                        if (parentID != Guid.Empty)
                        {
                            targetParent = AFObject.FindObjectInDatabaseByID(targetDB, AFIdentity.Model, parentID, Guid.Empty, AFTime.MaxValue, false);
                        }
                        if (targetParent == null)
                        {
                            targetParent = AFObject.FindObject(parentPath, targetDB);
                            // Connections and layers must hang off a model. A path that resolves
                            // to anything else is discarded, and the result is null.
                            if ((targetParent != null) && (!(targetParent is AFModel)))
                            {
                                targetParent = null;
                            }
                        }
                    }
                    break;
                case AFIdentity.DeliveryFormat:
                    if (targetDB != null && !targetDB.IsDeleted)
                    {
                        if (String.IsNullOrEmpty(parentPath))
                        {
                            targetParent = targetDB.PISystem;
                        }
                        else
                        {
                            if (parentID != Guid.Empty)
                            {
                                // A DeliveryFormatProperty row belongs to a delivery format.
                                // Otherwise an ElementTemplates[ prefix means a notification rule
                                // template, and anything else means a notification rule.
                                AFIdentity parentIdentity = AFIdentity.NotificationRule;
                                if (!String.IsNullOrEmpty(childIdentityStr) && childIdentityStr.Equals("DeliveryFormatProperty", StringComparison.OrdinalIgnoreCase))
                                {
                                    parentIdentity = AFIdentity.DeliveryFormat;
                                }
                                else if (parentPath.StartsWith("ElementTemplates[", StringComparison.OrdinalIgnoreCase))
                                {
                                    parentIdentity = AFIdentity.NotificationRuleTemplate;
                                }
                                targetParent = AFObject.FindObjectInDatabaseByID(targetDB, parentIdentity, parentID, Guid.Empty, AFTime.MaxValue, false);
                            }
                            if (targetParent == null)
                            {
                                targetParent = AFObject.FindObject(parentPath, targetDB);
                            }
                        }
                    }
                    break;
                case AFIdentity.EnumerationValue:
                    if (targetDB != null && !targetDB.IsDeleted)
                    {
                        var child = targetDB.FindChildObject(AFIdentity.EnumerationSet, parentPath, parentID, false, true);
                        if (child != null)
                        {
                            targetParent = child;
                        }
                    }
                    break;
                case AFIdentity.NotificationContactTemplate:
                    if (targetDB != null && !targetDB.IsDeleted)
                    {
                        if (String.IsNullOrEmpty(parentPath))
                        {
                            targetParent = targetDB.PISystem;
                        }
                        else
                        {
                            // Searches this system's contact templates by name, sorted by path,
                            // and takes at most one match. No match leaves the parent null.
                            var list = AFNotificationContactTemplate.FindNotificationContactTemplates(targetDB.PISystem, parentPath, AFSearchField.Name, AFSortField.Path, AFSortOrder.Ascending, 1);
                            if ((list != null) && (list.Count > 0))
                            {
                                targetParent = list[0];
                            }
                        }
                    }
                    break;
                case AFIdentity.NotificationRuleSubscriber:
                    if (targetDB != null && !targetDB.IsDeleted)
                    {
                        if (String.IsNullOrEmpty(parentPath))
                        {
                            targetParent = targetDB.PISystem;
                        }
                        else
                        {
                            if (parentID != Guid.Empty)
                            {
                                // An ElementTemplates[ prefix selects the template flavor of the
                                // subscriber as the identity for the ID lookup.
                                AFIdentity parentIdentity = parentPath.StartsWith("ElementTemplates[", StringComparison.OrdinalIgnoreCase) ? AFIdentity.NotificationRuleSubscriberTemplate : AFIdentity.NotificationRuleSubscriber;
                                targetParent = AFObject.FindObjectInDatabaseByID(targetDB, parentIdentity, parentID, Guid.Empty, AFTime.MaxValue, false);
                            }
                            if (targetParent == null)
                            {
                                targetParent = AFObject.FindObject(parentPath, targetDB);
                            }
                        }
                    }
                    break;
                case AFIdentity.UOMDatabase:
                case AFIdentity.SecurityIdentity:
                case AFIdentity.SecurityMapping:
                    if (targetDB != null && !targetDB.IsDeleted)
                    {
                        targetParent = targetDB.PISystem;
                    }
                    break;
                case AFIdentity.UOMClass:
                case AFIdentity.UOMGroup:
                    if (targetDB != null && !targetDB.IsDeleted)
                    {
                        targetParent = targetDB.PISystem.UOMDatabase;
                    }
                    break;
                case AFIdentity.UOM:
                    if (targetDB != null && !targetDB.IsDeleted)
                    {
                        // A UOM's parent is the UOM class whose name is parentPath.
                        targetParent = targetDB.PISystem.UOMDatabase.UOMClasses[parentPath];
                    }
                    break;
            }
            // Any case that ends without a parent reports not found, overriding the true set at
            // the start.
            if (targetParent == null)
            {
                immediateParentFound = false;
            }
            return (targetParent);
        }

        /// <summary>
        /// Throws when the headings array is null or empty. It also throws, naming the first
        /// missing column, when a required CSV column other than Selected or Parent is absent.
        /// Headings match case-insensitively, and extra headings are allowed.
        /// </summary>
        private static void VerifyRequiredColumns(string[] headings)
        {
            if (headings != null && headings.GetLength(0) > 0)              // Must have headers!
            {
                IList<AFCsvColumn> requiredCols = AFObject.GetRequiredCsvColumns(true);
                if (requiredCols != null)
                {
                    foreach (object colObj in requiredCols)
                    {
                        if (colObj != null)
                        {
                            string col = colObj.ToString();
                            if (!String.IsNullOrEmpty(col))
                            {
                                if (!String.Equals(col, CSV_SELECTED_COL, StringComparison.OrdinalIgnoreCase) &&     // Selected and Parent columns can be empty
                                    !String.Equals(col, CSV_PARENT_COL, StringComparison.OrdinalIgnoreCase))
                                {
                                    bool bFound = false;
                                    foreach (string heading in headings)
                                    {
                                        if (String.Equals(col, heading, StringComparison.OrdinalIgnoreCase))
                                        {
                                            bFound = true;
                                            break;
                                        }
                                    }

                                    if (!bFound)
                                    {
                                        throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_REQUIRED_HEADING_NOT_FOUND, col));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                throw new InvalidOperationException(Properties.Resources.ERR_NO_REQUIRED_HEADINGS_FOUND);
            }
        }
        #endregion

        #region Collective
        /// <summary>
        /// Re-keys the system only when the ID actually changed. The description is written to the
        /// field directly.
        /// </summary>
        internal void UpdateCollective(Guid newID, string newDescription)
        {
            if (ID != newID)
            {
                ChangeItemUniqueID(ID, newID, true, true);
            }
            _description = newDescription;
        }

        /// <summary>
        /// Switches the system to the given collective's identity. The collective is set, the name
        /// changed silently, and the ID and description updated. The settings are then saved, with
        /// a flag telling whether this is the default system, and a SubObjectAdd event is queued
        /// for the collective's ID.
        /// </summary>
        internal void UpdateCollective(OSIsoft.AF.Collective.AFCollective newCollective)
        {
            Collective = newCollective;

            bool isDefaultSystem = false;

            // Change the name without raising a Changed Event
            if (SetMyName(newCollective.Name, false, false, true) && Equals(ParentCollection.DefaultPISystem))
            {
                isDefaultSystem = true;
            }

            UpdateCollective(newCollective.ID, newCollective.Description);

            AFConfigSettings.Save(this, AFChangeInfoAction.Updated, isDefaultSystem);

            AddSubObjectChangedEvent(AFChangeAction.SubObjectAdd, AFIdentity.Collective, Collective.ID, Guid.Empty);
        }
        #endregion

        #region Extended Properties
        /// <summary>
        /// With true, the properties come through the ExtendedProperties property; with false, the
        /// backing field is returned as is and may be null. The signature fits the Func&lt;bool,
        /// AFExtendedProperties&gt; that SetDefaultPIServerName expects.
        /// </summary>
        private AFExtendedProperties GetExtendedProperties(bool forceInitialize)
        {
            if (forceInitialize)
            {
                return ExtendedProperties as AFExtendedProperties;
            }
            else
            {
                return _extendedProperties;
            }
        }

        #region Checkout/Checkin

        /// <summary>
        /// AllObjects and ObjectsCheckedOutToMe map straight onto FindCheckedOutItems. Any other
        /// mode asks for checked-out item infos and keeps only the cached checked-out objects whose
        /// ID appears among them. In that branch the result is null, not empty, when nothing
        /// matches.
        /// </summary>
        private IList<IAFTransactable> FindFilteredCheckedOutItems(AFCheckedOutMode mode)
        {
            IList<IAFTransactable> items = null;

            if (mode == AFCheckedOutMode.AllObjects)
            {
                items = FindCheckedOutItems(false);
            }
            else if (mode == AFCheckedOutMode.ObjectsCheckedOutToMe)
            {
                items = FindCheckedOutItems(true);
            }
            else
            {
                // We need these 'infos' only to identify object types/IDs that are checked out so we can filter to just the objects in our cache.
                var infos = FindCheckedOutItemsInfo(mode);
                List<Guid> infosIDs = infos.Select(info => info.ID).ToList();
                foreach (IAFTransactable item in FindCheckedOutItems(false))
                {
                    AFObject afObj = item as AFObject;
                    if (afObj != null && infosIDs.Contains(afObj.ID))                           // We cement infosIDs to a list so it is evaluated only 1x
                    {
                        if (items == null)
                        {
                            items = new List<IAFTransactable>();
                        }
                        items.Add(item);
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Finishes a check-in or an undo-checkout for cached objects, scoped to one database when
        /// db is given and to the whole system otherwise. On check-in, the last-modify date is set
        /// before the objects are told, so they see the same date. Objects not added to a
        /// collection are skipped.
        /// </summary>
        internal void ClearCheckedOutItemsList(bool checkIn, AFCheckedOutMode mode, System.Nullable<DateTime> lastModifyDate = null, AFDatabase db = null)
        {
            IList<IAFTransactable> items = null;
            // A missing date becomes DateTime.MinValue, which is what both the last-modify setter
            // and AfterCheckIn receive.
            DateTime lmd = lastModifyDate != null ? lastModifyDate.Value : DateTime.MinValue;

            var haveDB = db != null;
            var isAllObjects = mode == AFCheckedOutMode.AllObjects;

            if (haveDB)
            {
                items = db.FindCheckedOutItems(mode);
                if (checkIn)
                {
                    db.SetLastModifyDate(lmd);
                }
            }
            else
            {
                items = FindFilteredCheckedOutItems(mode);
                if (checkIn)
                {
                    SetLastModifyDate(lmd);
                }

            }

            if (items != null)
            {
                foreach (var i in items)
                {
                    AFObject o = i as AFObject;
                    if (o != null && o.IsAddedToCollection)
                    {
                        if (checkIn)
                        {
                            o.AfterCheckIn(true, lmd);
                        }
                        else
                        {
                            o.AfterUndoCheckOut(haveDB, true, isAllObjects, null);
                        }
                    }
                }
            }
        }

        #endregion
        
        /// <summary>
        /// Finds the specified extended property by ID.
        /// </summary>
        /// 
        /// <param name="id">GUID of the extended property being searched for</param>
        /// 
        /// <returns>Matching extended property object</returns>
        internal AFExtendedProperty FindExtendedPropertyByID(Guid id)
        {
            // Reads only the existing field, so this lookup never creates extended properties and
            // returns null when none exist.
            if (_extendedProperties != null)
            {
                return _extendedProperties[id];
            }
            return null;
        }

        /// <summary>
        /// Finds the specified extended property by name.
        /// </summary>
        /// 
        /// <param name="name">Name of the configuration property being searched for</param>
        /// 
        /// <returns>Matching extended property object</returns>
        internal AFExtendedProperty FindExtendedPropertyByName(string name)
        {
            if (_extendedProperties != null)
            {
                return _extendedProperties[name];
            }

            return null;
        }
        #endregion
        #region Parent/Child

        /// <summary>
        /// Name rules belong to the owning systems collection, not to this object.
        /// </summary>
        protected override void ValidateNameInParentCollection(string newName)
        {
            ParentCollection.ValidateName(newName);
        }

        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            // The force and inLoad arguments are not used; the rename always goes through the
            // parent collection.
            ParentCollection.ChangeItemName(this, oldName, newName);
        }

        #endregion Parent/Child
        #region AFObject Paths and Naming

        internal AFUpdateStamp LastSystemUpdate
        {
            get { return _lastSystemUpdate; }
        }

        internal bool NeedsToLoadCollection(AFUpdateStamp lastUpdate)
        {
            Load(); //Needed so _lastSystemUpdate is set
            // A reset stamp, as after DisconnectInternal, or a system stamp newer than the
            // caller's stamp means the caller's collection must be reloaded.
            bool needsToLoadCollection = LastSystemUpdate.IsReset || LastSystemUpdate.IsGreater(lastUpdate);
            if (needsToLoadCollection && AFETWTrace.IsCacheDetailEnabled)
            {
                LastSystemUpdate.WriteIsGreater("NEEDTOLOADCOLLECTION", this, "LastSystemUpdate", null, lastUpdate);
            }
            return needsToLoadCollection;
        }

        /// <summary>
        /// A path relative to an object in this same system becomes "\\." or, for friendly names,
        /// the this-format. Otherwise, for a system named Plant1, LongName gives \\Systems[Plant1],
        /// FriendlyName gives the encoded name alone, and any other encoding gives \\Plant1.
        /// </summary>
        internal override string FullPathName(AFEncodeType encodeType, AFObject relativeTo, bool inLoad, bool checkInverseRelativity, Stack<AFObject> recurseList)
        {
            if (relativeTo != null && relativeTo.PISystem == this)
            {
                if (encodeType == AFEncodeType.FriendlyName)
                {
                    return AFSupport.FormatString(Properties.Resources.FMT_PATH_This, EncodeName(encodeType, inLoad));
                }
                return "\\\\.";
            }

            if (encodeType == AFEncodeType.FriendlyName)
            {
                return EncodeName(encodeType, inLoad);
            }

            if (encodeType == AFEncodeType.LongName)
            {
                return InvariantCultureFormat(
                    "{0}{1}[{2}]",
                    "\\\\",
                    AFIdentity.Systems.ToString(),
                    EncodeName(encodeType, inLoad));
            }

            return InvariantCultureFormat(
                "{0}{1}",
                "\\\\",
                EncodeName(encodeType, inLoad));
        }

        [DebuggerStepThrough]
        string FriendlyName()
        {
            // Wraps the name in single quotes, for example 'Plant1'.
            return "'" + Name + "'";
        }

        private void ValidateName(string name)
        {
            // An empty name throws ArgumentNullException too, not only null; other rules come from
            // the parent collection.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            ParentCollection.ValidateName(name);
        }
        #endregion
        #region Default Database

        internal void ClearDefaultDatabase()
        {
            // Clearing both the object and the ID makes the next DefaultDatabase read choose a
            // database again.
            _defaultDatabase = null;
            _defaultDatabaseID = Guid.Empty;
        }

        internal void ClearDefaultDatabaseIfEqual(AFDatabase database)
        {
            // Clears the default only when the given database is the one recorded by ID, so other
            // databases leave it untouched.
            if (database != null && database.ID == _defaultDatabaseID)
            {
                ClearDefaultDatabase();
            }
        }
        #endregion
        #region Misc Database Helpers

        /// <summary>
        /// Drops a deleted cached default, then resolves a default only when databases exist. Load
        /// fills the stored ID, which is tried first. With no usable ID, the first database is
        /// picked unless it is the configuration database, in which case the second is used. For
        /// example, [Configuration, Plant] gives Plant, and [Configuration] alone gives null.
        /// </summary>
        internal AFDatabase DefaultDatabase
        {
            get
            {
                if (_defaultDatabase != null && _defaultDatabase.IsDeleted)
                {
                    _defaultDatabase = null;
                }

                bool startedEvent = EventQueue.InitEventItems();
                try
                {
                    if ((_defaultDatabase == null) && (Databases.Count > 0))
                    {
                        Load(); // Needed so _defaultDatabaseID is set

                        if (_defaultDatabaseID != Guid.Empty)
                        {
                            _defaultDatabase = Databases[_defaultDatabaseID];
                        }

                        if (_defaultDatabase == null)
                        {
                            if ((Databases.ConfigurationDatabase != null) && (Databases.ConfigurationDatabase.ID == Databases[0].ID))
                            {
                                if (Databases.Count > 1)
                                {
                                    _defaultDatabase = Databases[1];
                                }
                            }
                            else
                            {
                                _defaultDatabase = Databases[0];
                            }

                            if (_defaultDatabase != null)
                            {
                                // A picked default is written back to the server only when the
                                // user can write; its ID is recorded locally either way.
                                if (Security.CanWrite)
                                {
                                    RemoteSetDefaultDatabase(_defaultDatabase);
                                }

                                _defaultDatabaseID = _defaultDatabase.ID;
                            }
                        }
                    }
                }
                finally
                {
                    EventQueue.RaiseEventItems(startedEvent);
                }

                return _defaultDatabase;
            }
            set
            {
                // Rejects null or deleted databases before anything else.
                AFObject.CheckNullOrDeleted("DefaultDatabase", value);

                // Reading DefaultDatabase here runs the getter, which may pick a default and write
                // it to the server before the comparison is made.
                if (_defaultDatabaseID == Guid.Empty || DefaultDatabase != value)
                {
                    if (!Equals(value.PISystem))
                    {
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_AFSYSTEM_DOES_NOT_MATCH, value.Name, value.PISystem.Name, Name), "DefaultDatabase");
                    }

                    bool startedEvent = EventQueue.InitEventItems();
                    try
                    {
                        // The server is updated before local state, so if the remote call throws,
                        // the ID and cached object stay as they were.
                        RemoteSetDefaultDatabase(value);
                        _defaultDatabaseID = value.ID;
                        // Change events go to the old and the new database only when the default
                        // actually moves to a different object.
                        if (_defaultDatabase != value)
                        {
                            if (_defaultDatabase != null)
                            {
                                _defaultDatabase.AddChangedEvent(AFChangeAction.Change);
                            }
                            value.AddChangedEvent(AFChangeAction.Change);
                        }
                        _defaultDatabase = value;
                    }
                    finally
                    {
                        EventQueue.RaiseEventItems(startedEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the configuration database by its fixed ID and caches it. A deleted cached copy is
        /// dropped first, and the result is null when there are no databases or none has that ID.
        /// </summary>
        internal AFDatabase ConfigurationDatabase
        {
            get
            {
                if (_configurationDatabase != null && _configurationDatabase.IsDeleted)
                {
                    _configurationDatabase = null;
                }

                if (_configurationDatabase == null)
                {
                    if (Databases.Count > 0)
                        _configurationDatabase = Databases[OSIsoft.AF.Service.dcServerCommon.ConfigurationDatabaseID];
                }
                return _configurationDatabase;
            }
        }
        #endregion
    }
    #endregion
}
