using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Collective;
using System.Windows.Forms;

namespace OSIsoft.AF
{
    public sealed partial class PISystem : AFObject, IAFSecurable, IAFNamedObject, IAFObjectDescription, OSIsoft.AF.Time.IAFTimeSource, IAFChangedEvent, IComparable<PISystem>, IEquatable<PISystem>, IDisposable, IAFObjectContext
    {
        #region Change Cycle Methods

        /// <summary>
        /// <para>Retrieve collection of all changed PI AF objects since the last refresh or the last <see cref="M:OSIsoft.AF.PI.PISystem.ApplyChanges">ApplyChanges</see> per connection to the PI Server. </para> 
        /// <para>This includes the PI Server and all modified PI AF child objects</para>
        /// </summary>
        /// <param name="searchSandbox">An output parameter to return the sandbox items if specified, otherwise it returns the actual glass items.</param>
        /// <param name="fullSearch">Search all the objects from the system.</param>
        /// <param name="maxCount">Maximum number of objects to return per server call.</param>
        /// <param name="cookie">The cookie or opaque state variable returned by a previous call to GetChangedCollection, or null if this is the first call or a retry after 
        /// a previous call has timed-out.
        /// </param>
        /// <param name="nextCookie">On success, returns the cookie or opaque state variable to pass to a subsequent call to GetChangedCollection, or null if there 
        /// are no further changes to obtain. The opaque state variable is used by the server to cache search results for up to five minutes, so subsequent calls 
        /// to GetChangedCollection can be made for a few minutes after each call returns.
        /// </param>
        /// <returns>Returns an AFCollection object containing the collection of all modified objects.</returns>
        public IList<AFChangeInfo> FindChangedItems(bool searchSandbox, bool fullSearch, int maxCount, object cookie, out object nextCookie)
        {
            return FindChangedItems(AFIdentity.Unknown, searchSandbox, fullSearch, maxCount, cookie, out nextCookie);
        }

        /// <summary>
        /// <para>Retrieve collection of all changed PI AF objects since the last refresh or the last ApplyChanges per connection to the PI Server. </para> 
        /// <para>This includes the PI Server and all modified PI AF child objects</para>
        /// </summary>
        /// <param name="identity">Search for the specified object type or monikers.</param>
        /// <param name="searchSandbox">An output parameter to return the sandbox items if specified, otherwise it returns the actual glass items.</param>
        /// <param name="fullSearch">Search all the objects from the system.</param>
        /// <param name="maxCount">Maximum number of objects to return per server call.</param>
        /// <param name="cookie">The cookie or opaque state variable returned by a previous call to GetChangedCollection, or null if this is the first call or a retry after 
        /// a previous call has timed-out.
        /// </param>
        /// <param name="nextCookie">On success, returns the cookie or opaque state variable to pass to a subsequent call to GetChangedCollection, or null if there 
        /// are no further changes to obtain. The opaque state variable is used by the server to cache search results for up to five minutes, so subsequent calls 
        /// to GetChangedCollection can be made for a few minutes after each call returns.
        /// </param>
        /// <returns>Returns an AFCollection object containing the collection of all modified objects.</returns>
        public IList<AFChangeInfo> FindChangedItems(AFIdentity identity, bool searchSandbox, bool fullSearch, int maxCount, object cookie, out object nextCookie)
        {
            return RemoteFindChangedItems(this, this, identity, searchSandbox, maxCount, _lastRemoteRefreshTime, _lastModifyDate, _lastModifyID, cookie, out nextCookie, fullSearch, false);
        }

        /// <summary>
        /// Applies changes since the last change cycle
        /// </summary>
        public void ApplyChanges()
        {
            ApplyChanges(AFCheckedOutMode.ObjectsCheckedOutToMe);
        }

        /// <summary>
        /// Applies changes since the last change cycle
        /// </summary>
        /// <param name="mode">The Checked Out Mode used to apply changes.</param>
        public void ApplyChanges(AFCheckedOutMode mode)
        {
            // NotChecked has no meaning when applying changes, so it is rejected before any server
            // work starts.
            if (mode == AFCheckedOutMode.NotChecked)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_MODE_FOR_APPLYCHANGES, mode), "mode");
            }

            // The return value says whether this call started event collection. RaiseEventItems in
            // the finally block gets that flag, so only the outermost call raises the queued
            // events, and they are raised even if an exception is thrown.
            bool bEventsInited = EventQueue.InitEventItems();
            try
            {
                // Changes must be written to the primary server, so the connection switches before
                // check-out info is loaded.
                SwitchToPrimary();

                LoadCheckOutInfo();

                // Order matters. Changes are processed first, the dirty flags are cleared only
                // after that succeeds, and only then is check-out info updated. If processing
                // throws, the objects stay dirty.
                ProcessSystemChanges(AFProcessChangesList.ProcessMode.ApplyChanges, mode);
                ClearDirty();
                UpdateCheckOutInfo(AFDatabase.UpdateAction.ApplyChanges);
            }
            finally
            {
                EventQueue.RaiseEventItems(bEventsInited);
            }
        }

        /// <summary>
        /// Partially apply changes since the last change cycle. 
        /// </summary>
        /// <param name="objList">This is the list of objects to apply changes on
        /// </param>
        public void ApplyChanges(IList<IAFTransactable> objList)
        {
            ProcessChanges(objList, AFProcessChangesList.ProcessMode.ApplyChanges);
        }

        /// <summary>
        /// Saves all changes, and checks in any objects that were checked-out by this user. If any object modified was checked-out by another user, no objects are checked in, and 
        /// an exception is thrown.  Calls the appropriate update routines to update the object and its children accordingly.
        /// </summary>
        public void CheckIn()
        {
            CheckIn(AFCheckedOutMode.ObjectsCheckedOutToMe);
        }

        /// <summary>
        /// Saves all changes, checks-in objects checked out by this user based on the checked-out mode. If any object modified was checked-out by another user, no objects are checked in, and 
        /// an exception is thrown.  Calls the appropriate update routines to update the object and its children accordingly.
        /// </summary>
        /// <param name="mode">The Checked Out Mode used to check-in changes.</param>

        public void CheckIn(AFCheckedOutMode mode)
        {
            if (mode == AFCheckedOutMode.NotChecked)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_MODE_FOR_APPLYCHANGES, mode), "mode");
            }

            bool bEventsInited = EventQueue.InitEventItems();
            try
            {
                SwitchToPrimary();

                LoadCheckOutInfo();

                ProcessSystemChanges(AFProcessChangesList.ProcessMode.CheckIn, mode);
                DateTime modifyDate;
                // The default mode checks in everything the user holds in a single call. Other
                // modes send only the items that match the mode, found in the modified-object
                // list.
                if (mode == AFCheckedOutMode.ObjectsCheckedOutToMe)
                {
                    modifyDate = RemoteCheckInWithModifyDate();
                }
                else
                {
                    modifyDate = RemoteCheckInList(_modifiedObjectList.FindCheckedOutItemsInfo(mode));
                }
                ClearDirty();
                // The modify date returned by the server is passed on so the cleared items carry
                // the server's check-in time.
                ClearCheckedOutItemsList(true, mode, modifyDate, null);
                // Objects deleted during this cycle are purged from the manager only after the
                // server has confirmed the check-in.
                Manager.RemovedDeletedObjects(null);
            }
            finally
            {
                EventQueue.RaiseEventItems(bEventsInited);
            }
        }

        /// <summary>
        /// Partially Saves all changes, and check-in the modified objects that was check-out by the User.
        /// </summary>
        /// <param name="objList">This is the list of objects to save changes on
        /// </param>
        public void CheckIn(IList<IAFTransactable> objList)
        {
            ProcessChanges(objList, AFProcessChangesList.ProcessMode.CheckIn);
        }

        /// <summary>
        /// Undoes the check-out of the objects that were checked out by the current user, or of all objects when forced.
        /// </summary>
        /// <exception cref="System.Net.WebException">Thrown when the PI Server connection fails.</exception>
        /// <exception cref="System.Security.SecurityException">Thrown when the current user does not have sufficient permissions</exception>
        public void UndoCheckOut(bool force)
        {
            bool bEventsInited = EventQueue.InitEventItems();

            try
            {
                this.PISystem.SwitchToPrimary();

                // Local changes are undone before the server call, using the check-out list taken
                // before anything is cleared.
                UndoSystemChanges(force, _modifiedObjectList.GetCheckOutInfoList());

                RemoteUndoCheckOut(this.Identity, this.ID, GetMyName(), force, true);

                // ToArray takes a snapshot, so AfterUndoCheckOut can change the modified list
                // without breaking this enumeration.
                foreach (AFObject obj in _modifiedObjectList.ToArray(true))
                    obj.AfterUndoCheckOut(true, true, force, null);

                Manager.RemovedDeletedObjects(null);

                AddChangedEvent(AFChangeAction.Refresh);

                LastSystemUpdate.Reset();
                ResetServerCollectionsLastUpate();

                // Reset lastModifyID to re-validate objects
                UpdateData(true, true, false);

                // A forced undo clears every checked-out item regardless of owner; otherwise only
                // items checked out to the current user are cleared.
                AFCheckedOutMode mode = force ? AFCheckedOutMode.NotChecked : AFCheckedOutMode.ObjectsCheckedOutToMe;
                ClearCheckedOutItemsList(false, mode, null, null);
                ClearDirty();
            }
            finally
            {
                EventQueue.RaiseEventItems(bEventsInited);
            }
        }
        #endregion

        #region Collectives
        /// <summary>
        /// Determines whether or not the current PI system can host a collective. Returns
        /// <c>AFErrorStatus.Ok</c> if the operation is legal, otherwise a proper error status is
        /// returned, and a detail message will also be returned via the out parameter
        /// <paramref name="message"/>.
        /// </summary>
        /// <remarks>
        /// When true is returned via this method, <see cref="PISystem.CreateCollective"/> can be called to
        /// create the collective.
        /// </remarks>
        public AFErrorStatus CanCreateCollective(out string message)
        {
            return AFCollective.CanCreateCollective(this, false, null, out message);
        }

        /// <summary>
        /// Creates a collective.  Only one collective can be defined in a performance farm.
        /// After calling this method, the collective property can be used to access the
        /// just-created collective.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Thrown if a collective has been created.</exception>
        /// <exception cref="System.Net.WebException">Thrown when the PI Server connection fails.</exception>
        /// <exception cref="System.Security.SecurityException">Thrown if the current user does not have sufficient
        /// permissions.</exception>
        public AFCollective CreateCollective()
        {
            // Only one collective may exist, so a second call throws before the admin check or any
            // server work.
            if (this.Collective != null)
            {
                throw new System.InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_COLLECTIVE_ALREADY_DEFINED, Name));
            }

            CheckAdminPermission();

            bool bEventsInited = EventQueue.InitEventItems();
            try
            {
                Load();

                // The collective is created only after Load, so it is built against the loaded
                // system state.
                Collective = new AFCollective(this, true);

                return Collective;
            }
            finally
            {
                EventQueue.RaiseEventItems(bEventsInited);
            }
        }
        #endregion

        #region Connection Methods
        /// <summary>
        /// Tries to connect to the PI Server specified in the property name.
        /// </summary>
        /// <remarks>Use Connect when you plan to use the Application Default authentication.
        /// Use <see cref="AFPromptForCredential.ShowDialog()">AFPromptForCredential.ShowDialog</see> to get
        /// credentials from the signed in user and pass the valid Network credentials with <see cref="PISystem.Connect(NetworkCredential)">Connect</see>
        /// </remarks>
        /// <exception cref="System.Net.WebException">Handle the exception if the connection fails in either the front or back ends.</exception>
        /// <exception cref="System.ArgumentNullException">Handle the exception if the Name property is null.</exception>
        /// <exception cref="System.ArgumentException">Pass in a valid PI Systems PI Server name.</exception>
        /// <exception cref="System.InvalidOperationException">Catch the exception If property Databases is null.</exception>
        /// <seealso cref="OSIsoft.AF.UI.AFPromptForCredential.ShowDialog()">AFPromptForCredential.ShowDialog</seealso>
        /// <seealso cref="PISystem.Connect(NetworkCredential)">PISystem.Connect</seealso>
        /// <seealso cref="OSIsoft.AF.PI.PIServer.IsConnected">PIServer.IsConnected property</seealso>
        public void Connect()
        {
            Connect(false, null);
        }

        /// <summary>
        /// <para> When autoPrompt = true, this method displays a dialog to if the DefaultUserAccount is a Network Account. Otherwise it attempts to automatically connect. </para>
        /// <para> When autoPrompt = false, this method calls Connect() without providing credentials. However, if the credentials cache has a preference that has been 
        /// previously defined then this preference is sent. </para>
        /// </summary>
        /// <exception cref="System.Net.WebException">Handle the exception if the connection fails in either the front or back ends.</exception>
        /// <exception cref="System.ArgumentNullException">Handle the exception if the Name property is null.</exception>
        /// <exception cref="System.ArgumentException">Pass in a valid PI Systems PI Server name.</exception>
        /// <exception cref="System.InvalidOperationException">Catch the exception If property Databases is null.</exception>
        /// <seealso cref="OSIsoft.AF.UI.AFPromptForCredential.ShowDialog()">AFPromptForCredential.ShowDialog</seealso>
        /// <seealso cref="PISystem.Connect(NetworkCredential)">PISystem.Connect</seealso>
        /// <seealso cref="OSIsoft.AF.PI.PIServer.IsConnected">PIServer.IsConnected property</seealso>
        public void Connect(bool autoPrompt, IWin32Window owner)
        {
            Connect(autoPrompt, owner, ConnectionInfo.Preference);
        }

        /// <summary>
        /// <para> When autoPrompt = true, this method displays a dialog to if the DefaultUserAccount is a Network Account. Otherwise it attempts to automatically connect. </para>
        /// <para> When autoPrompt = false, this method calls Connect() without providing credentials. However, if the credentials cache has a preference that has been 
        /// previously defined then this preference is sent. </para>
        /// </summary>
        /// <exception cref="System.Net.WebException">Handle the exception if the connection fails in either the front or back ends.</exception>
        /// <exception cref="System.ArgumentNullException">Handle the exception if the Name property is null.</exception>
        /// <exception cref="System.ArgumentException">Pass in a valid PI Systems PI Server name.</exception>
        /// <exception cref="System.InvalidOperationException">Catch the exception If property Databases is null.</exception>
        /// <seealso cref="OSIsoft.AF.UI.AFPromptForCredential.ShowDialog()">AFPromptForCredential.ShowDialog</seealso>
        /// <seealso cref="PISystem.Connect(NetworkCredential)">PISystem.Connect</seealso>
        /// <seealso cref="OSIsoft.AF.PI.PIServer.IsConnected">PIServer.IsConnected property</seealso>
        public void Connect(bool autoPrompt, IWin32Window owner, AFConnectionPreference preference)
        {
            bool bEventsInited = EventQueue.InitEventItems();
            try
            {                
                // Connections are serialized on the proxy manager, so concurrent Connect calls on
                // one system cannot interleave.
                lock (ProxyManager)
                {
                    ProxyManager.Connect(null, true, true, autoPrompt, owner, preference);
                }
            }
            finally
            {
                EventQueue.RaiseEventItems(bEventsInited);
            }
        }

        /// <summary>
        /// <para> When autoPrompt = true, this method displays a dialog to if the DefaultUserAccount is a Network Account. Otherwise it attempts to automatically connect. </para>
        /// <para> When autoPrompt = false, this method calls Connect() without providing credentials. However, if the credentials cache has a preference that has been 
        /// previously defined then this preference is sent. </para>
        /// </summary>
        /// <exception cref="System.Net.WebException">Handle the exception if the connection fails in either the front or back ends.</exception>
        /// <exception cref="System.ArgumentNullException">Handle the exception if the Name property is null.</exception>
        /// <exception cref="System.ArgumentException">Pass in a valid PI Systems PI Server name.</exception>
        /// <exception cref="System.InvalidOperationException">Catch the exception If property Databases is null.</exception>
        /// <seealso cref="OSIsoft.AF.UI.AFPromptForCredential.ShowDialog()">AFPromptForCredential.ShowDialog</seealso>
        /// <seealso cref="PISystem.Connect(NetworkCredential)">PISystem.Connect</seealso>
        /// <seealso cref="OSIsoft.AF.PI.PIServer.IsConnected">PIServer.IsConnected property</seealso>
        public void Connect(bool autoPrompt, IWin32Window owner, AFConnectionPreference preference, out bool wasCanceled)
        {
            bool bEventsInited = EventQueue.InitEventItems();
            try
            {
                lock (ProxyManager)
                {
                    // The return value of ProxyManager.Connect is reported through wasCanceled;
                    // the overload without the out parameter discards it.
                    wasCanceled = ProxyManager.Connect(null, true, true, autoPrompt, owner, preference);
                }
            }
            finally
            {
                EventQueue.RaiseEventItems(bEventsInited);
            }
        }

        /// <summary>
        /// Tries to connect to the PI Server that this object references as specified by the Network UserName and UserPassword of 
        /// the NetworkCredential object.
        /// </summary>
        /// <param name="credential">Upon success, the credential object is saved and can be retrieved later with <see cref="AFPromptForCredential.ShowDialog()">AFPromptForCredential.ShowDialog</see>.</param>
        /// <exception cref="System.Net.WebException">Handle the exception if the connection fails in either the front or back ends.</exception>
        /// <exception cref="System.ArgumentNullException">Handle the exception if the Name property is null.</exception>
        /// <exception cref="System.ArgumentException">Pass in a valid PI System, and valid Network credentials.</exception>
        /// <exception cref="System.InvalidOperationException">Catch the exception If property Databases is null.</exception>
        /// <seealso cref="OSIsoft.AF.UI.AFPromptForCredential.ShowDialog()">AFPromptForCredential.ShowDialog</seealso>
        /// <seealso cref="OSIsoft.AF.PI.PIServer.IsConnected">PIServer.IsConnected property</seealso>
        public void Connect(NetworkCredential credential)
        {
            Connect(credential, ConnectionInfo.Preference);
        }


        /// <summary>
        /// Tries to connect to the PI Server that this object references as specified by the Network UserName and UserPassword of 
        /// the NetworkCredential object.
        /// </summary>
        /// <param name="credential">Upon success, the credential object is saved and can be retrieved later with <see cref="AFPromptForCredential.ShowDialog()">AFPromptForCredential.ShowDialog</see>.</param>
        /// <exception cref="System.Net.WebException">Handle the exception if the connection fails in either the front or back ends.</exception>
        /// <exception cref="System.ArgumentNullException">Handle the exception if the Name property is null.</exception>
        /// <exception cref="System.ArgumentException">Pass in a valid PI System, and valid Network credentials.</exception>
        /// <exception cref="System.InvalidOperationException">Catch the exception If property Databases is null.</exception>
        /// <seealso cref="OSIsoft.AF.UI.AFPromptForCredential.ShowDialog()">AFPromptForCredential.ShowDialog</seealso>
        /// <seealso cref="OSIsoft.AF.PI.PIServer.IsConnected">PIServer.IsConnected property</seealso>
        public void Connect(NetworkCredential credential, AFConnectionPreference preference)
        {
            bool bEventsInited = false;
            try
            {
                lock (ProxyManager)
                {                    
                    // Event collection starts inside the lock, so the finally block may run with
                    // the flag still false if taking the lock throws. Passing false then means no
                    // events are raised.
                    bEventsInited = EventQueue.InitEventItems();

                    // A non-null credential means the caller wants a fresh login, so any current
                    // connection is dropped first. A null credential connects with whatever the
                    // proxy manager already holds.
                    bool isReconnecting = credential != null;
                    if (isReconnecting)
                    {
                        DisconnectInternal();
                    }

                    try
                    {
                        ProxyManager.Connect(null, true, 0, null, credential, preference);
                    }
                    finally
                    {
                        // A credential that failed to connect is not kept, so a later Connect does
                        // not silently reuse it.
                        if (isReconnecting && !ConnectionInfo.IsConnected)
                        {
                            // clear the credentials only when we just tried to connect with the credentials provided to it
                            ProxyManager.ClearCredential();
                        }
                    }
                }
            }
            finally
            {
                EventQueue.RaiseEventItems(bEventsInited);
            }
        }


        /// <summary>
        /// Uses the <see cref="OSIsoft.AF.UI.AFPromptForCredential.ShowDialog(IWin32Window, Server, bool)">AFPromptForCredential.ShowDialog</see> method to explicitly prompt for credentials
        /// and logs in with this credentials
        /// </summary>
        /// <exception cref="System.Net.WebException">Handle the exception if the connection fails in either the front or back ends.</exception>
        /// <exception cref="System.ArgumentNullException">Handle the exception if the Name property is null.</exception>
        /// <exception cref="System.ArgumentException">Pass in a valid PI System</exception>
        /// <exception cref="System.InvalidOperationException">Catch the exception If property Databases is null.</exception>
        /// <seealso cref="OSIsoft.AF.UI.AFPromptForCredential.ShowDialog()">AFPromptForCredential.ShowDialog</seealso>
        /// <seealso cref="OSIsoft.AF.PI.PIServer.IsConnected">PIServer.IsConnected property</seealso>
        public void ConnectWithPrompt(IWin32Window owner)
        {
            ConnectWithPrompt(owner, ConnectionInfo.Preference);
        }

        /// <summary>
        /// Uses the <see cref="OSIsoft.AF.UI.AFPromptForCredential.ShowDialog(IWin32Window, Server, bool)">AFPromptForCredential.ShowDialog</see> method to explicitly prompt for credentials
        /// and logs in with this credentials
        /// </summary>
        /// <exception cref="System.Net.WebException">Handle the exception if the connection fails in either the front or back ends.</exception>
        /// <exception cref="System.ArgumentNullException">Handle the exception if the Name property is null.</exception>
        /// <exception cref="System.ArgumentException">Pass in a valid PI System</exception>
        /// <exception cref="System.InvalidOperationException">Catch the exception If property Databases is null.</exception>
        /// <seealso cref="OSIsoft.AF.UI.AFPromptForCredential.ShowDialog()">AFPromptForCredential.ShowDialog</seealso>
        /// <seealso cref="OSIsoft.AF.PI.PIServer.IsConnected">PIServer.IsConnected property</seealso>
        public void ConnectWithPrompt(IWin32Window owner, AFConnectionPreference preference)
        {
            bool bEventsInited = false;
            try
            {
                lock (ProxyManager)
                {
                    bEventsInited = EventQueue.InitEventItems();

                    NetworkCredential credential;
                    // A null result means the user canceled the dialog. Nothing is disconnected or
                    // changed in that case.
                    credential = AFPromptForCredential.ShowDialog(owner, this, false);
                    if (credential != null)
                    {
                        // Disconnect to make sure the UI Thread is marked as connected
                        DisconnectInternal();

                        try
                        {
                            ProxyManager.Connect(null, true, AFProxyManager.DefaultNumRetries, owner, credential, preference);
                        }
                        finally
                        {
                            if (!ConnectionInfo.IsConnected)
                            {
                                // clear the credentials only when we just tried to connect with the credentials provided to it
                                ProxyManager.ClearCredential();
                            }
                        }
                    }
                }
            }
            finally
            {
                EventQueue.RaiseEventItems(bEventsInited);
            }
        }

        /// <summary>
        /// Disconnect the connection
        /// </summary>
        public void Disconnect()
        {
            DisconnectInternal();
        }
        /// <summary>
        /// Updates the internal cached information for all child objects.
        /// </summary>
        public void Refresh()
        {
            Refresh(false);
        }
        
        /// <summary>
        /// Updates the internal cached information for all child objects.
        /// </summary>
        public void Refresh(bool refreshDatabases)
        {
            // The cached contact is dropped even when no remote server is connected, so it is
            // reloaded on next use either way.
            _currentContact = null;
            if (IsConnectedToRemoteServer)
            {
                bool bEventsInited = EventQueue.InitEventItems();
                try
                {
                    ClearSecurityCache();

                    if (this.Collective != null)
                    {
                        this.Collective.Refresh();
                    }
                
                    // A set is only created when databases are refreshed; RefreshObjects fills it
                    // with the IDs of the affected databases, and null means that database step is
                    // skipped.
                    HashSet<Guid> databaseList = (refreshDatabases) ? new HashSet<Guid>() : null;
                    bool refreshOccurred = false;
                
                    bool moreRecords;
                    IList<object> parameterList = null;
                    do
                    {
                        // server will RESET when last modify is <= 1
                        if (_lastRemoteRefreshID <= 1)
                        {
                            _lastRemoteRefreshID = -1;
                            _lastRemoteSandboxRefreshID = -1;
                        }

                        // The server returns up to 10000 changes per call and hands back new
                        // refresh IDs and times through the out parameters. Those values feed the
                        // next pass, so the loop keeps paging until a batch comes back short.
                        dcObjectChange[] changes = RemoteFindChangedItemsInternal(this, this, AFIdentity.Unknown, true, 10000, _lastRemoteRefreshID, _lastRemoteRefreshTime, _lastRemoteSandboxRefreshID, ref _lastRemoteUncommittedChanges, out _lastRemoteRefreshID, out _lastRemoteRefreshTime, out _lastRemoteSandboxRefreshID, ref parameterList, refreshDatabases, false, true);
                        // A refresh ID of zero or below is not a usable position, so the
                        // last-modify markers used by FindChangedItems keep their old values in
                        // that case.
                        if (_lastRemoteRefreshID > 0)
                        {
                            _lastModifyID = _lastRemoteRefreshID;
                            _lastModifyDate = _lastRemoteRefreshTime;
                        }

                        moreRecords = false;
                        if ((changes != null ? changes.Length : 0) > 0)
                        {
                            refreshOccurred = true;
                            Manager.RefreshObjects(null, changes, false, databaseList);
                            // A full batch of exactly 10000 means more changes may remain, so the
                            // loop runs again. A batch of 9999 or an empty batch ends it. Changing
                            // the page size above without changing this check would either stop
                            // paging early or loop one extra time.
                            moreRecords = changes.Length >= 10000;
                        }
                    } while (moreRecords);

                    // Update last validate time to avoid validate after refresh
                    UpdateData(false, false, true);
                    if (refreshOccurred)
                    {
                        if (databaseList != null)
                        {
                            dcCheckOutInfo[] infos = null;
                            // Check-out info is only fetched from servers at or above this
                            // compatibility number. On older servers infos stays null and each
                            // database's UpdateCheckOutInfo receives null.
                            if (ServerCompatibilityNumber >= 210000050)
                            {
                                using(AFSerialProxy sProxy = GetProxy(false))
                                {
                                    infos = sProxy.GetCheckOutInfo(null, true, true);
                                }
                            }
                            foreach (Guid id in databaseList)
                            {
                                // The database may no longer exist in the local collection, so a
                                // null lookup is skipped.
                                AFDatabase d = Databases[id];
                                if (d != null)
                                {
                                    d.UpdateCheckOutInfo(infos);
                                }
                            }
                        }
                        // Server collection timestamps are only reset when something actually
                        // changed, so an empty refresh does not force the collections to reload.
                        ResetServerCollectionsLastUpate();
                    }

                }
                finally
                {
                    EventQueue.RaiseEventItems(bEventsInited);
                }
            }
        }

        /// <summary>
        /// Updates the internal cached information for the PI System object and the given PI objects.
        /// </summary>
        public void Refresh(IEnumerable<AFObject> objList)
        {
            bool bEventsInited = EventQueue.InitEventItems();
            try
            {
                ProcessSystemRefreshChanges(objList);
            }
            finally
            {
                EventQueue.RaiseEventItems(bEventsInited);
            }
        }

        #endregion

        #region PI Services

        /// <summary>
        /// Get Rpc metrics from the server
        /// </summary>
        /// <returns>Returns a collection of performance metrics retrieved from the PI System.</returns>
        /// <remarks>
        /// The data returned by this method may include metrics from the PI AF client. Client side metrics are marked with "[Client]" at the beginning of the name.
        /// </remarks>
        public AFRpcMetric[] GetRpcMetrics()
        {
            dcRpcMetric[] aryMetric;
            using (AFSerialProxy sProxy = GetProxy(false))
            {
                aryMetric = sProxy.GetRpcMetrics();
            }

            AFRpcMetric[] metrics = null;
            // A null or empty server reply returns null, not an empty array, so callers must check
            // for null.
            if (aryMetric != null && aryMetric.Length > 0)
            {
                int index = 0;
                metrics = new AFRpcMetric[aryMetric.Length];
                foreach (dcRpcMetric item in aryMetric)
                {
                    metrics[index++] = new AFRpcMetric(item.Name, item.Count, item.Milliseconds, item.RetryCount);
                }
            }
            return metrics;
        }

        /// <summary>
        /// Get client Rpc metrics from the server
        /// </summary>
        /// <returns>Returns a collection of performance metrics retrieved from the PI AF client.</returns>
        public AFRpcMetric[] GetClientRpcMetrics()
        {
            return RpcMetrics.GetRpcMetrics();
        }

        /// <summary>
        /// Get all sessions that connects to this Asset Server.
        /// </summary>
        /// <param name="startTime">If provided, only sessions with login time greater than or equal to this value are returned. Otherwise there is no lower cutoff on the session login time.</param>
        /// <param name="endTime">If provided, only sessions with login time less than or equal to this value are returned. Otherwise there is no upper cutoff on the session login time.</param>
        /// <param name="sortOrder">If provided, the sort order will be applied to the sort field to determine the order in which the sessions will be returned.</param>
        /// <param name="startIndex">If provided, the returned list will start at this offset.</param>
        /// <param name="maxCount">If provided, the number of returned sessions will not exceed this value.  Note that the server limits this value such that the maximum number of sessions returned will not exceed 10,000.</param>
        public AFSession[] GetSessions(AFTime? startTime = null, AFTime? endTime = null, AFSortOrder sortOrder = AFSortOrder.Descending, int startIndex = 0, int maxCount = 10000)
        {
            return this.GetSessions(startTime, endTime, AFSessionSortField.Id, sortOrder, startIndex, maxCount);
        }

        /// <summary>
        /// Get all sessions that connects to this Asset Server.
        /// </summary>
        /// <param name="startTime">If provided, only sessions with login time greater than or equal to this value are returned. Otherwise there is no lower cutoff on the session login time.</param>
        /// <param name="endTime">If provided, only sessions with login time less than or equal to this value are returned. Otherwise there is no upper cutoff on the session login time.</param>
        /// <param name="sortField">If provided, the returned list of sessions will be sorted by the specified field.</param>
        /// <param name="sortOrder">If provided, the sort order will be applied to the sort field to determine the order in which the sessions will be returned.</param>
        /// <param name="startIndex">If provided, the returned list will start at this offset.</param>
        /// <param name="maxCount">If provided, the number of returned sessions will not exceed this value.  Note that the server limits this value such that the maximum number of sessions returned will not exceed 10,000. If this parameter is not positive, an exception is thrown.</param>
        public AFSession[] GetSessions(AFTime? startTime, AFTime? endTime, AFSessionSortField sortField, AFSortOrder sortOrder, int startIndex, int maxCount)
        {
            // Zero or negative maxCount is rejected before the admin check and before any server
            // call.
            if (maxCount <= 0)
            {
                throw new ArgumentOutOfRangeException("maxCount", maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);
            }

            this.CheckAdminPermission();

            DateTime? start = null;
            DateTime? end = null;
            if (startTime.HasValue)
            {
                start = startTime.Value.UtcTime;
            }
            if (endTime.HasValue)
            {
                // AFTime.MaxValue is mapped directly to DateTime.MaxValue instead of being
                // converted through UtcTime, so an open upper bound stays the largest possible
                // value.
                if(endTime.Value == AFTime.MaxValue)
                {
                    end = DateTime.MaxValue;
                }
                else
                {
                    end = endTime.Value.UtcTime;
                }
            }

            dcAFSessionInfo[] aryMetric = null;
            using (AFSerialProxy sProxy = GetProxy(false))
            {
                aryMetric = sProxy.GetSessions(start, end, sortField, sortOrder, startIndex, maxCount);
            }

            // As with the metrics, an empty reply returns null rather than an empty array.
            AFSession[] sessions = null;
            if (aryMetric != null && aryMetric.Length > 0)
            {
                int index = 0;
                sessions = new AFSession[aryMetric.Length];
                foreach (dcAFSessionInfo item in aryMetric)
                {
                    sessions[index++] = new AFSession(item);
                }
            }
            return sessions;
        }

        #endregion

        /// <summary>
        /// Get all database object counts that also belong to the specified database.
        /// </summary>
        /// <param name="database">The database to count the objects in. If null, the PI System is used</param>
        public IDictionary<AFIdentity, long> GetObjectCounts(AFDatabase database)
        {
            // A null database makes the whole system the counting target.
            AFObject targetObj = database ?? (AFObject)this;
            dcObjectCount[] resultList;
            using (AFSerialProxy sProxy = GetProxy(false))
            {
                resultList = sProxy.GetObjectCounts(targetObj);
            }
            Dictionary<AFIdentity, long> dict = new Dictionary<AFIdentity, long>(resultList != null ? resultList.Length : 0);
            if (resultList != null && resultList.Length > 0)
            {
                foreach (var item in resultList)
                {
                    var identity = item.Identity;
                    // Unknown identities are dropped, and for a repeated identity only the first
                    // count is kept, so a duplicate does not throw on Add.
                    if (identity != AFIdentity.Unknown && !dict.ContainsKey(identity))
                    {
                        dict.Add(identity, item.Count);
                    }
                }
            }
            return dict;
        }

        #region Export/Import

        /// <summary>
        /// Exports the PI object(s) as an XML string.
        /// </summary>
        /// <param name="exportObject">The object(s) to export. If unspecified, the PI System is exported.</param>
        /// <param name="exportMode">DefaultValues or DefaultValuesAndReferences or NativeAFValues</param>
        /// <returns>XML representation of object</returns>
        public string ExportXml(object exportObject, PIExportMode exportMode)
        {
            // The declaration is omitted because the result is returned as a string.
            XmlWriterSettings xws = new XmlWriterSettings();
            xws.OmitXmlDeclaration = true;
            xws.Indent = true;
            xws.CheckCharacters = true;
            xws.NewLineHandling = NewLineHandling.Entitize;

            // The 10240-character starting capacity only presizes the buffer; longer output still
            // grows it.
            StringWriter output = new StringWriter(new StringBuilder(10240), CultureInfo.InvariantCulture);
            using (XmlWriter writer = XmlWriter.Create(output, xws))
            {
                ExportXml(exportObject, exportMode, writer, null, null, null);
            }
            // Characters above 127 are escaped to character references here, so the returned
            // string is plain ASCII.
            return ConvertStreamToString(output);
        }

        internal static string ConvertStreamToString(StringWriter stream)
        {
            StringBuilder sb = stream.GetStringBuilder();
            for (int i = 0; i < sb.Length; i++)
            {
                // Each replacement reference is longer than the one character it replaces. After
                // the Insert, the loop moves on through the inserted ASCII text and never
                // re-matches it.
                if (sb[i] > 127)
                {
                    string entitizeChar = string.Format(CultureInfo.InvariantCulture, XML_CHAR_ENCODING_FORMAT, Convert.ToString((int)sb[i], CultureInfo.InvariantCulture));
                    sb.Remove(i, 1);
                    sb.Insert(i, entitizeChar);
                }
            }
            return stream.ToString();
        }

        /// <summary>
        /// Encodes the carriage returns that lie between the first and last non-whitespace characters
        /// of the string as character references.
        /// </summary>
        internal static string EntitizeString(string data)
        {
            // Strings with no carriage return are returned unchanged without being scanned.
            if (data.IndexOf('\r') >= 0)
            {
                // Find if the field is leading or trailing whitespace
                int trimStart = -1;
                int trimEnd = -1;
                for (int i = 0; i < data.Length; ++i)
                {
                    if (!Char.IsWhiteSpace(data[i]))
                    {
                        trimStart = i;
                        break;
                    }
                }

                // If the string is all whitespace, an empty string is returned, so even the line
                // breaks are dropped.
                if (trimStart == -1)
                {
                    return String.Empty;
                }

                for (int i = data.Length - 1; i >= 0; --i)
                {
                    if (!Char.IsWhiteSpace(data[i]))
                    {
                        // trimEnd is one past the last non-whitespace character, so the range
                        // check below excludes it. For "\r a\rb \r", trimStart is 2 and trimEnd is
                        // 6, so only the middle \r becomes &#xD;.
                        trimEnd = i + 1;
                        break;
                    }
                }

                StringBuilder sb = new StringBuilder(data.Length);
                for (int i = 0; i < data.Length; ++i)
                {
                    char c = data[i];
                    if (c == '\r' && i >= trimStart && i < trimEnd)
                    {
                        sb.Append("&#xD;");
                    }
                    else
                    {
                        sb.Append(c);
                    }
                }

                data = sb.ToString();
            }

            return data;
        }

        /// <summary>
        /// Exports PI object(s) as XML to file.
        /// </summary>
        /// <param name="exportObject">The object(s) to export. If unspecified, the PI System is exported.</param>
        /// <param name="exportMode">DefaultValues or DefaultValuesAndReferences</param>
        /// <param name="file">Filename including path</param>
        /// <param name="startTime">The start time of the data to export when export object is AFAttribute or AFAttributes</param>
        /// <param name="endTime">The end time of the data to export when export object is AFAttribute or AFAttributes</param>
        /// <param name="eventHandler">EventHandler used to receive callback status</param>
        /// <exception cref="System.ArgumentException">Handle the exception when no export object is associated with a PI System.</exception>
        /// <exception cref="System.ArgumentNullException">Handle the exception when no destination file path is provided.</exception>
        /// <exception cref="System.UnauthorizedAccessException">Handle the exception when unauthorized access to the destination file.</exception>
        /// <exception cref="System.IO.IOException">Handle the exception when the destination file can not be accessed.</exception> 
        public void ExportXml(object exportObject, PIExportMode exportMode, string file, object startTime, object endTime, EventHandler<AFProgressEventArgs> eventHandler)
        {
            if (string.IsNullOrEmpty(file))
            {
                throw new ArgumentNullException("file");
            }

            XmlWriterSettings xws = new XmlWriterSettings();
            xws.Indent = true;
            xws.CheckCharacters = true;
            xws.NewLineHandling = NewLineHandling.Entitize;

            // The writer is closed in the finally block; the inner ExportXml also closes it, so it
            // ends up closed twice.
            XmlWriter writer = XmlWriter.Create(file, xws);
            try
            {
                this.ExportXml(exportObject, exportMode, writer, startTime, endTime, eventHandler);
            }
            finally
            {
                if (writer != null) writer.Close();
            }
        }

        /// <summary>
        /// Exports PI object(s) as XML to the specified writer.
        /// </summary>
        /// <param name="exportObject">The object(s) to export. If unspecified, the PI System is exported.</param>
        /// <param name="exportMode">DefaultValues (preferred) or DefaultValuesAndReferences</param>
        /// <param name="writer">XMLWriter</param>
        /// <param name="startTime">The start time of the data to export when export object is AFAttribute or AFAttributes</param>
        /// <param name="endTime">The end time of the data to export when export object is AFAttribute or AFAttributes</param>
        /// <param name="eventHandler">EventHandler used to receive callback status</param>
        /// <exception cref="System.ArgumentException">Handle the exception when no export object.</exception>
        /// <exception cref="System.ArgumentNullException">Handle the exception when the <b>XMLWriter</b> is null.</exception>
        /// <exception cref="System.UnauthorizedAccessException">Handle the exception when unauthorized access to the destination.</exception>
        /// <exception cref="System.IO.IOException">Handle the exception when the destination can not be accessed.</exception>
        public void ExportXml(object exportObject, PIExportMode exportMode, XmlWriter writer, object startTime, object endTime, EventHandler<AFProgressEventArgs> eventHandler)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // The writer is always closed when this method exits, including on the early AFLibrary
            // return. A caller's writer cannot be used after this call.
            try
            {
                // Default to system for export object
                if (exportObject == null)
                {
                    exportObject = this;
                }
                // A library writes its own XML, without the AF root element and header attributes
                // written below.
                if (exportObject is AFLibrary)
                {
                    ((AFLibrary)exportObject).ExportXml(writer);
                    return;
                }

                // A libraries collection cannot be exported and is rejected.
                if (exportObject is AFLibraries)
                {
                    throw new ArgumentException(Properties.Resources.ERR_EXPORTOBJECT_NOT_RECOGNIZED, "exportObject");
                }

                string exportedType = null;
                AFIdentity identity = AFIdentity.Unknown;
                string idString = null;
                AFDatabase exportDatabase = null;
                AFExportInfo exportInfo = null;
                Guid guid = Guid.Empty;
                Guid parentId = Guid.Empty;
                // PrepForExport may change exportMode through the ref parameter, so the mode
                // written to the header below is the one actually used.
                PrepForExport(exportObject, ref exportMode, true, writer, startTime, endTime, eventHandler, null, null, out exportInfo, out identity, out idString, out exportedType, out exportDatabase, out guid, out parentId);

                // Start W3C XmlSchema format
                writer.WriteStartElement("AF");
                writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
                writer.WriteAttributeString("xsi", "noNamespaceSchemaLocation", null, "OSIsoft.AF.xsd");
                writer.WriteAttributeString(SCHEMAVERSION_XMLNAME, CURRENT_SCHEMA_VERSION);

                // The file version is written when it exists; otherwise the assembly version is
                // used instead.
                Assembly executingAssembly = Assembly.GetExecutingAssembly();
                AssemblyFileVersionAttribute attrib = Attribute.GetCustomAttribute(executingAssembly, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
                if (attrib != null)
                {
                    writer.WriteAttributeString(SOFTWAREVERSION_XMLNAME, attrib.Version);
                }
                else
                {
                    AssemblyName assemblyName = executingAssembly.GetName();
                    writer.WriteAttributeString(SOFTWAREVERSION_XMLNAME, assemblyName.Version.ToString());
                }
                writer.WriteAttributeString(EXPORTMODE_XMLNAME, exportMode.ToString());
                writer.WriteAttributeString(PISYSTEM_XMLNAME, this.PISystem.Name);

                if (exportDatabase != null)
                {
                    writer.WriteAttributeString(DATABASENAME_XMLNAME, exportDatabase.Name);
                    writer.WriteAttributeString("Description", exportDatabase.Description);
                }
                writer.WriteAttributeString(CREATED_XMLNAME, XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc));
                if (guid != System.Guid.Empty)
                {
                    writer.WriteAttributeString("id", XmlConvert.ToString(guid));
                    // When the exported object has an ID but no separate parent, its own ID is
                    // also written as the parent key.
                    if (parentId == System.Guid.Empty)
                        parentId = guid;
                }

                if (parentId != Guid.Empty)
                {
                    writer.WriteAttributeString(PARENTKEY_XMLNAME, XmlConvert.ToString(parentId));
                }
                writer.WriteAttributeString(EXPORTEDOBJECT_XMLNAME, exportObject.ToString());
                writer.WriteAttributeString(EXPORTEDTYPE_XMLNAME, exportedType);
                if (idString != null)
                    writer.WriteAttributeString("Identity", idString);

                // Add PI Persist definition into schema
                IPIPersist persist = exportObject as IPIPersist;
                if (persist != null)
                {
                    writer.WriteAttributeString(PIPERSIST_XMLNAME, persist.Persist());
                }

                // Special case: When export AFElements and parent of elements is an AFDatabase, but no specified parent element, 
                // the referenced non-element objects need to be exported as well.
                if (exportObject is AFElements
                    && ((AFElements)exportObject).Parent is AFDatabase)
                {
                    // export is on AFElements, only children will be exported, but those referenced objects are not included
                    if (exportInfo.AllReferences)
                    {
                        foreach (AFCollectionList<AFObject> list in exportInfo.ExportList.Values)
                        {
                            if (list != null)
                            {
                                foreach (AFObject obj in list)
                                {
                                    if (obj != null && !obj.IsDeleted && !(obj is AFElement))
                                    {
                                        obj.Export(exportInfo);
                                    }
                                }
                            }
                        }
                    }

                    // then export the child element.
                    (((AFElements)exportObject).Parent as AFDatabase).ExportChildElements(exportInfo);
                }
                else if (exportInfo.ExportList != null)
                {
                    // try to export all linked objects.
                    foreach (AFCollectionList<AFObject> list in exportInfo.ExportList.Values)
                    {
                        if (list != null)
                        {
                            foreach (AFObject obj in list)
                            {
                                // Deleted objects in the export list are skipped.
                                if (obj != null && !obj.IsDeleted)
                                {
                                    obj.Export(exportInfo);
                                }
                            }
                        }
                    }
                }
                else if (exportObject is AFObject)
                {
                    // export the selected object itself.
                    ((AFObject)exportObject).Export(exportInfo);
                }

                // The root element is closed before the completion event is raised, so handlers
                // only see Complete after the XML body has been fully written.
                writer.WriteEndElement();

                // Send completion event if have any eventHandler
                if (exportInfo.HasEventHandler)
                {
                    AFProgressEventArgs eventArgs = new AFProgressEventArgs(AFProgressStatus.Complete, identity, guid, Properties.Resources.MSG_ACTION_COMPLETE);
                    exportInfo.RaiseProgressEvent(this, eventArgs);
                }
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
        }

        /// <summary>
        /// Exports the PI object(s) to the CVS format.
        /// </summary>
        /// <param name="exportObject">The object(s) to export. If unspecified, the PI System is exported.</param>
        /// <param name="objTypes">Optional list of object types that tell the parser to ignore the objects that don't match the type and skip their children.</param>
        /// <param name="culture">Culture used to format numbers and dates.</param>
        /// <returns>CVS representation of the PI objects.</returns>
        public string ExportCsv(object exportObject, IList<Type> objTypes, IList<string> columnHeaders, CultureInfo culture)
        {
            return this.ExportCsv(exportObject, objTypes, columnHeaders, PIExportMode.DefaultValues, culture);
        }

        /// <summary>
        /// Exports the PI object(s) to the CVS format.
        /// </summary>
        /// <param name="exportObject">The object(s) to export. If unspecified, the PI System is exported.</param>
        /// <param name="objTypes">Optional list of object types that tell the parser to ignore the objects that don't match the type and skip their children.</param>
        /// <param name="culture">Culture used to format numbers and dates.</param>
        /// <param name="exportMode">DefaultValues or DefaultValuesAndReferences</param>
        /// <returns>CVS representation of the PI objects.</returns>
        public string ExportCsv(object exportObject, IList<Type> objTypes, IList<string> columnHeaders, PIExportMode exportMode, CultureInfo culture)
        {
            // The given culture is used both for the string writer and for the CSV formatting, so
            // separators and number formats match.
            StringWriter output = new StringWriter(new StringBuilder(10240), culture);
            using (AFCsvWriter csvWriter = AFCsvWriter.Create(output, culture))
            {
                InternalExportCsv(exportObject, csvWriter, objTypes, columnHeaders, exportMode, culture, null, null, null);
            }
            return output.ToString();
        }

        /// <summary>
        /// Export the data as a .CSV file. 
        /// </summary>
        /// <param name="exportObject">The object(s) to export. If unspecified, the PI System is exported.</param>
        /// <param name="objTypes">Optional list of object types that tell the parser to ignore the objects that don't match the type and skip their children</param>
        /// <param name="culture">Culture used to format numbers and dates.</param>
        /// <param name="file">Filename including path</param>
        /// <param name="startTime">The start time of the data to export when export object is AFAttribute or AFAttributes</param>
        /// <param name="endTime">The end time of the data to export when export object is AFAttribute or AFAttributes</param>
        /// <param name="eventHandler">EventHandler used to receive callback status</param>
        public void ExportCsv(object exportObject, IList<Type> objTypes, IList<string> columnHeaders, CultureInfo culture, string file, object startTime, object endTime, EventHandler<AFProgressEventArgs> eventHandler)
        {
            this.ExportCsv(exportObject, objTypes, columnHeaders, PIExportMode.DefaultValues, culture, file, startTime, endTime, eventHandler);
        }

        /// <summary>
        /// Export the data as a .CSV file. 
        /// </summary>
        /// <param name="exportObject">The object(s) to export. If unspecified, the PI System is exported.</param>
        /// <param name="objTypes">Optional list of object types that tell the parser to ignore the objects that don't match the type and skip their children</param>
        /// <param name="culture">Culture used to format numbers and dates.</param>
        /// <param name="exportMode">DefaultValues or DefaultValuesAndReferences</param>
        /// <param name="file">Filename including path</param>
        /// <param name="startTime">The start time of the data to export when export object is AFAttribute or AFAttributes</param>
        /// <param name="endTime">The end time of the data to export when export object is AFAttribute or AFAttributes</param>
        /// <param name="eventHandler">EventHandler used to receive callback status</param>
        public void ExportCsv(object exportObject, IList<Type> objTypes, IList<string> columnHeaders, PIExportMode exportMode, CultureInfo culture, string file, object startTime, object endTime, EventHandler<AFProgressEventArgs> eventHandler)
        {
            if (string.IsNullOrEmpty(file))
            {
                throw new ArgumentNullException("file");
            }

            using (AFCsvWriter writer = AFCsvWriter.Create(file, culture))
            {
                InternalExportCsv(exportObject, writer, objTypes, columnHeaders, exportMode, culture, startTime, endTime, eventHandler);
            }
        }

        /// <summary>
        /// Get the CSV column headers of the specified type.
        /// </summary>
        /// <param name="objType">The type of object to get the column header for.</param>
        /// <returns>The CSV columns headers.</returns>
        /// <remarks>If the type is AFObject, the column headers for all types are returned. Otherwise, the column header for the specified type are returned.</remarks>
        public AFCsvColumns GetCsvColumns(Type objType)
        {
            return GetCsvColumns(objType, null);
        }

        /// <summary>
        /// Get the CSV column headers of the specified type.
        /// </summary>
        /// <param name="objType">The type of object to get the column header for.</param>
        /// <param name="childObjTypes">An optional list of types. This is helpful in the case to export both AFElement and AFAttribute, when elements can have attributes.</param>
        /// <returns>The CSV columns headers.</returns>
        /// <remarks>If the type is AFObject, the column headers for all types are returned. Otherwise, the column header for the specified type are returned.</remarks>
        public AFCsvColumns GetCsvColumns(Type objType, IList<Type> childObjTypes)
        {
            AFCsvColumns csvColumns = null;
            // Asking for AFObject gives the columns for every type combined. Event frame columns
            // are included only when the server supports event frames, and child type filters are
            // ignored.
            if (objType == typeof(AFObject))
            {
                csvColumns = AFElementTemplate.GetCsvColumns(null);
                if (csvColumns != null)
                {
                    csvColumns.AddRange(AFElement.GetCsvColumns(null));
                    csvColumns.AddRange(AFModel.GetCsvColumns(null));
                    if (this.Supports(PISystemFeatures.EventFrame))
                    {
                        csvColumns.AddRange(AFEventFrame.GetCsvColumns(null));
                    }
                    csvColumns.AddRange(AFTransfer.GetCsvColumns(null));
                    csvColumns.AddRange(AFCategory.GetCsvColumns());
                    csvColumns.AddRange(AFEnumerationSet.GetCsvColumns(null, false));
                    csvColumns.AddRange(AFReferenceType.GetCsvColumns());
                    csvColumns.AddRange(AFSecurityIdentity.GetCsvColumns(null));
                    csvColumns.AddRange(AFSecurityMapping.GetCsvColumns());
                    csvColumns.AddRange(UOMDatabase.GetCsvColumns(this.UOMDatabase, null));
                    csvColumns.AddRange(UOMGroup.GetCsvColumns());
                    csvColumns.AddRange(AFContact.GetCsvColumns());
                    csvColumns.AddRange(AFNotificationContactTemplate.GetCsvColumns());
                    csvColumns.AddRange(AFNotificationRuleTemplate.GetCsvColumns());
                }
            }
            else if (objType == typeof(AFElementTemplates) || objType == typeof(AFElementTemplate))
            {
                csvColumns = AFElementTemplate.GetCsvColumns(childObjTypes);
            }
            else if (objType == typeof(AFElements) || objType == typeof(AFElement))
            {
                csvColumns = AFElement.GetCsvColumns(childObjTypes);
            }
            else if (objType == typeof(AFModel))
            {
                csvColumns = AFModel.GetCsvColumns(childObjTypes);
            }
            else if (objType == typeof(AFEventFrames) || objType == typeof(AFEventFrame))
            {
                // When event frames are not supported, the result is null.
                if (this.Supports(PISystemFeatures.EventFrame))
                {
                    csvColumns = AFEventFrame.GetCsvColumns(childObjTypes);
                }
            }
            else if (objType == typeof(AFTransfer))
            {
                csvColumns = AFTransfer.GetCsvColumns(childObjTypes);
            }
            else if (objType == typeof(AFAttributes) || objType == typeof(AFAttribute))
            {
                csvColumns = AFAttribute.GetCsvColumns();
            }
            else if (objType == typeof(AFCategories) || objType == typeof(AFCategory))
            {
                csvColumns = AFCategory.GetCsvColumns();
            }
            else if (objType == typeof(AFEnumerationSets) || objType == typeof(AFEnumerationSet))
            {
                csvColumns = AFEnumerationSet.GetCsvColumns(childObjTypes, false);
            }
            else if (objType == typeof(PIStateSets))
            {
                csvColumns = AFEnumerationSet.GetCsvColumns(childObjTypes, true);
            }
            else if (objType == typeof(AFReferenceTypes) || objType == typeof(AFReferenceType))
            {
                csvColumns = AFReferenceType.GetCsvColumns();
            }
            else if (objType == typeof(AFSecurityIdentities) || objType == typeof(AFSecurityIdentity))
            {
                csvColumns = AFSecurityIdentity.GetCsvColumns(childObjTypes);
            }
            else if (objType == typeof(AFSecurityMappings) || objType == typeof(AFSecurityMapping))
            {
                csvColumns = AFSecurityMapping.GetCsvColumns();
            }
            else if (objType == typeof(UOMDatabase))
            {
                csvColumns = UOMDatabase.GetCsvColumns(this.UOMDatabase, childObjTypes);
            }
            else if (objType == typeof(UOMClasses) || objType == typeof(UOMClass))
            {
                csvColumns = UOMClass.GetCsvColumns(this.UOMDatabase, childObjTypes);
            }
            else if (objType == typeof(UOMs) || objType == typeof(UOM))
            {
                csvColumns = UOM.GetCsvColumns(this.UOMDatabase);
            }
            else if (objType == typeof(AFContact))
            {
                csvColumns = AFContact.GetCsvColumns();
            }
            else if (objType == typeof(AFNotificationContactTemplate))
            {
                csvColumns = AFNotificationContactTemplate.GetCsvColumns();
            }
            else if (objType == typeof(AFNotificationRuleTemplate))
            {
                csvColumns = AFNotificationRuleTemplate.GetCsvColumns();
            }
            // Null is returned for types that are not listed above.
            return csvColumns;
        }

        /// <summary>
        /// Imports XML into a target object. First parameter cannot be null.
        /// </summary>
        /// <param name="importObject">The object to import into</param>
        /// <param name="importMode">Create or Replace</param>
        /// <param name="xml">XML string representation of the object(s) to import</param>
        /// <returns>The number of objects created</returns>
        public int ImportXml(object importObject, PIImportMode importMode, string xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }

            StreamReader sr = null;
            XmlReader reader = null;
            try
            {
                // Text containing '<' is parsed as XML; anything else is treated as a file path
                // and opened with a StreamReader.
                if (xml.IndexOf('<') >= 0)
                {
                    XmlTextReader textReader = new XmlTextReader(xml, XmlNodeType.Document, null);
                    // Clearing the resolver stops external entities and DTDs from being fetched
                    // while the inline XML is parsed.
                    textReader.XmlResolver = null;
                    reader = textReader;
                }
                else
                {
                    sr = new StreamReader(xml);
                    reader = XmlReader.Create(sr);
                }
                return this.ImportXml(importObject, importMode, reader, null);
            }
            finally
            {
                // Only the stream reader is disposed here; the XmlReader itself is not disposed in
                // this method.
                if (sr != null) sr.Dispose();
            }
        }
        #endregion
    }
}
