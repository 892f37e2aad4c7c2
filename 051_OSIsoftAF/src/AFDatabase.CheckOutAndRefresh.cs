using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using System.Security.Policy;
using System.Data;
using System.ServiceModel;
using OSIsoft.AF.Data;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Search;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.Diagnostics;
using PSC = OSIsoft.AF.Support.AFProcessChangesList.ProcessMode;

namespace OSIsoft.AF
{
	#region Class AFDatabase
	/// <summary>
	/// 	AFDatabase implements essentially the same things as a Windows account
	/// 	on a Vista machine.  It isolates the user from going outside of their
	/// 	database by default and therefore functions as the security context
	/// 	and most visible part of an AF server at the top of an outline.  Since
	/// 	it's at top of the outline, all changes made by users are always at or
	/// 	below the database in the outline when viewed as a tree-structure.
	/// </summary>
	/// <requirements id="AF-DJY-1K0-P0D">
	///   <tag type="Updated">V1.01</tag>
	///   <tag type="dotNETDelta">No delta on SDK side, Server implementation of Query expressions (e.g. “*” replacement) are not officially supported and may change unexpectedly in future releases.  User queries should allow for case-insensitive replacement when possible.</tag>
	///   <dotNETType name="OSIsoft.AF.AFDatabase" namespace="OSIsoft.AF" />
	/// </requirements>
	public sealed partial class AFDatabase : AFObject, IAFSecurable, IAFNamedObject, IAFObjectDescription, IAFChangedEvent, IComparable<AFDatabase>, IAFObjectContext
	{
		#region Apply Changes Methods

		/// <summary>
		/// Check changes in to this database.
		/// </summary>
		/// <param name="mode">Mode of check in.</param>
		/// <requirements id="AF-KDD-J94-D4">
		///   <tag type="Added">V1.0.0.0</tag>
		///   <dotNETType name="OSIsoft.AF.AFDatabase" namespace="OSIsoft.AF">
		///     <method name="ApplyChanges" />
		///   </dotNETType>
		/// </requirements>
		public void CheckIn(AFCheckedOutMode mode)
		{
			// AllObjects is rejected because a check-in may only cover items this caller checked
			// out, by user, session or thread; AllObjects is accepted by FindCheckedOutItems and
			// UndoCheckOut only.
			if (mode == AFCheckedOutMode.AllObjects)
				throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_INVALID_MODE_FOR_APPLYCHANGES, mode), "mode");

			// InitEventItems starts collecting change events, and RaiseEventItems in the finally
			// block fires them even when the check-in throws partway through.
			bool isChanged = InitEventItems();
			try
			{
				// Check-in writes go to the primary server; checkout info is loaded afterwards so
				// it reflects the server that takes the write.
				PISystem.SwitchToPrimary();
				LoadCheckOutInfo();

				// Local changes are saved before the server check-in call, because the check-in
				// commits whatever the server holds for the checked-out items.
				ProcessDatabaseChanges(PSC.CheckIn, mode);

				DateTime serverTime;
				// Only the to-me mode commits everything checked out to this user; the other modes
				// send just the items matching the mode so that the rest stay checked out.
				if (mode == AFCheckedOutMode.ObjectsCheckedOutToMe)
					serverTime = RemoteCheckInWithModifyDate();
				else
				{
					// Code changed to fix Defect 6492: Checkin of subset of AF checkouts removes all AF checkedout objects 
					serverTime = PISystem.RemoteCheckInList(_state.FindCheckedOutItemsInfo(this, mode));
				}

				// The dirty flag is cleared only after the server check-in returned, so a failed
				// check-in leaves the database dirty.
				ClearDirty();
				// Servers at compatibility number 210000000 or higher report the check-in among
				// the general database changes, so the local list is cleared with the server time
				// instead of making another server call.
				if (PISystem.ServerCompatibilityNumber >= 210000000)
                {
					// This new logic avoids an additional per-database server call to UpdateCheckOutInfo,
					// and will retrieve the change in AF 2.10 as part of the general database changes
 					PISystem.ClearCheckedOutItemsList(true, mode, serverTime, this);
				}
				else
				{
                    // Update the checkout information
                    UpdateCheckOutInfo(UpdateAction.CheckIn);
				}

                // Now that we have applied checked-in changes to our database, and we have applied them
				// to our internal object manager, we can clear the list of 'deleted' objects from the object
				// manager (in fact it's not updated until all of the database items are saved in case they 
				// fail.
				PISystem.Manager.RemovedDeletedObjects(this);
			}
			finally
			{
				RaiseEventItems(isChanged);
			}
		}

		#endregion

		#region UndoCheckOut Methods

		/// <summary>
		/// Undo all the items in this database checked out earlier.
		/// </summary>
		/// <requirements id="AF-KDO-C44-45L">
		///   <tag type="Added">V2.0.0.2430</tag>
		///   <dotNETType name="OSIsoft.AF.AFDatabase" namespace="OSIsoft.AF">
		///     <method name="UndoCheckOut" />
		///   </dotNETType>
		/// </requirements>
		public void UndoCheckOut(bool force)
		{
			// Change events are collected for the whole undo and raised in the finally block, even
			// on failure.
			bool isChanged = InitEventItems();
			try
			{
				PISystem.SwitchToPrimary();
				// The server undo runs first; local objects are reverted only after it succeeds,
				// so a failure leaves local edits in place.
				PISystem.RemoteUndoCheckOut(Identity, ID, GetMyName(), force, true);

				AFCheckedOutMode checkOutMode;
                // The true argument is passed through unchanged; each modified object reverts its
                // own local state after the server undo.
                foreach (AFObject obj in _state.GetModifiedObjectArray(true))
                {
					obj.AfterUndoCheckOut(true, true, force, null);
				}

				// Now that we have reversed our locally changed objects, we can tell the object manager to
				// remove objects that would have been deleted on a checkin
				PISystem.Manager.RemovedDeletedObjects(this);

				// Refresh is queued before the cookie and collection timestamps are reset, so
				// listeners reload after the data below is refreshed.
				AddChangedEvent(AFChangeAction.Refresh);
				LastDatabaseUpdate.Reset();
				ResetServerCollectionsLastUpate();
				UpdateData(true, true, false);
				// A forced undo can release items checked out to others, so the local checkout
				// list is cleared for all objects; otherwise only items checked out to this user
				// are cleared.
				checkOutMode = force ? AFCheckedOutMode.AllObjects : AFCheckedOutMode.ObjectsCheckedOutToMe;
				PISystem.ClearCheckedOutItemsList(false, checkOutMode, null, this);
				ClearDirty();
			}
			finally
			{
				RaiseEventItems(isChanged);
			}
		}

		#endregion

		#region Public CheckedOut Methods

		/// <summary>
		/// Gets whether the database contains any checked out items.
		/// </summary>
		public bool HasItemsCheckedOut
		{
			[DebuggerStepThrough]
			get { return _state.HasItemsCheckedOut(this); }
		}

		/// <summary>
		/// Gets whether the database contains any checked out items checked out to the current user.
		/// </summary>
		public bool HasItemsCheckedOutToMe
		{
			[DebuggerStepThrough]
			get { return _state.HasItemsCheckedOutToMe(this); }
		}

		/// <overloads>
		/// <para>
		/// Find all the items in this database that are checked out.
		/// </para>
		/// <para>
		/// Note: This method currently does not find checked-out items directly in the AFRoot or AFLinkRoot; however, since the recommendation is that
		/// items be placed in a database under the AFRoot or AFLinkRoot, this should not pose much of a problem.
		/// </para>
		/// </overloads>
		/// <summary>
		/// Find all the items in this database that are checked out.
		/// </summary>
		/// <param name="checkedOutOnlyToMe">
		/// If <c>true</c>, return only items that are checked out to the active identity.
		/// </param>
		/// <returns>
		/// Returns the checked out items.
		/// </returns>
		public IList<IAFTransactable> FindCheckedOutItems(bool checkedOutOnlyToMe)
		{
			if (checkedOutOnlyToMe)
				return FindCheckedOutItems(AFCheckedOutMode.ObjectsCheckedOutToMe);
			else
				return FindCheckedOutItems(AFCheckedOutMode.AllObjects);
		}

		/// <summary>
		/// Find all the items in this database that are checked out.
		/// </summary>
		/// <param name="mode">Mode indicating criteria by which objects are determined as checked out</param>
		/// <returns>Returns the checked out items.</returns>
		public IList<IAFTransactable> FindCheckedOutItems(AFCheckedOutMode mode)
		{
			// lock on state to prevent multiple simultaneous calls from flooding the server
			lock (_state)
			{
                LoadCheckOutInfo();

				IList<dcCheckOutInfo> coin = _state.GetCheckOutInfoList();
				List<IAFTransactable> transactables = new List<IAFTransactable>();
				int currentThreadID = Thread.CurrentThread.ManagedThreadId;

                foreach (dcCheckOutInfo info in coin)
				{
					// Each mode filters on a different field: user, session, or the managed thread
					// ID taken when this call started.
					if (mode == AFCheckedOutMode.AllObjects ||
                        (mode == AFCheckedOutMode.ObjectsCheckedOutToMe && info.IsCheckedOutToMe) ||
                        (mode == AFCheckedOutMode.ObjectsCheckedOutThisSession && info.IsCheckedOutThisSession) ||
                        (mode == AFCheckedOutMode.ObjectsCheckedOutThisThread && info.CheckedOutThreadId == currentThreadID))
					{
						// The local object manager is tried first, then a server lookup, so
						// objects already in memory are reused.
						AFObject obj = PISystem.Manager.FindObject(AFSerialize.DCTopObjectToAFIdentity((int)info.Identity), info.ID, info.VersionID);

						if (obj == null)
						{
							obj = AFObject.FindObjectByID(PISystem, info.AFIdentity, info.ID, info.VersionID, QueryDate, false);
						}

						if (obj == null)
						{
							// An object that cannot be found still counts if it existed before
							// (revision above 0) or is checked out to this user. It is a delete
							// pending check-in, so a placeholder is built and marked deleted so
							// that it can be checked in or undone.
							if (info.RevisionNumber > 0 || info.IsCheckedOutToMe)
							{
                                obj = AFObject.DefaultCreateLoadItem(PISystem, this, info.AFIdentity, null, AFCollectionType.None, QueryDate, null, info);

								// The placeholder stands for an object that exists on the server,
								// so it must not be treated as new on check-in.
								if (obj.AFTransactable != null)
									obj.AFTransactable.IsNew = false;

								obj.IsDeleted = true;
							}
						}
						// Ignore any objects logically parented under other objects
						if (obj != null)
						{
							bool ignoreObject = false;
							// Composition children are checked in with their parent, so they are
							// left out of the list to keep the parent as the only entry.
							if (PISystem.SupportsCompositionAutoCheckOut())
							{
								AFElement element = obj as AFElement;
								AFEventFrame eventFrame = obj as AFEventFrame;

								if (element != null)
								{
									ignoreObject = element.IsCompositionReference();
								}
								else if (eventFrame != null)
								{
									ignoreObject = eventFrame.GetParentReferenceType(true)?.Strength == AFReferenceStrength.Composition;
								}
							}

							// Analyses and analysis templates that belong to a notification or
							// notification template are left out of the list because the owning
							// object carries them.
							if (!ignoreObject && PISystem.Supports(PISystemFeatures.Notification))
							{
								AFAnalysis analysis = obj as AFAnalysis;
								AFAnalysisTemplate analysisTemplate = obj as AFAnalysisTemplate;

								if (analysis != null)
								{
									ignoreObject = analysis.GetNotification(false) != null;
								}
								else if (analysisTemplate != null)
								{
									ignoreObject = analysisTemplate.GetNotificationTemplate(false) != null;
								}
							}

							if (!ignoreObject)
							{
								transactables.Add(obj as IAFTransactable);
							}
						}
					}
				}
				return transactables;
			}
		}

		#endregion

		#region Remote Changes Methods

		/// <summary>
		/// Find remote changes.
		/// </summary>
		/// <param name="searchSandbox">if set to <c>true</c> [search sandbox].</param>
		/// <param name="maxCount">The maximum count of objects.</param>
		/// <param name="cookie">AFDatabase cookie.</param>
		/// <param name="nextCookie">Next cookie.</param>
		/// <returns>Collection of changes to AF items.</returns>
		/// <requirements id="AF-3P9-I39-DOY">
		///   <tag type="Added">V1.0.0.0</tag>
		///   <dotNETType name="OSIsoft.AF.AFDatabase" namespace="OSIsoft.AF">
		///     <method name="FindChanges" />
		///   </dotNETType>
		/// </requirements>
		public IList<AFChangeInfo> FindChangedItems(bool searchSandbox, int maxCount, object cookie, out object nextCookie)
		{
			return FindChangedItems(AFIdentity.Unknown, searchSandbox, maxCount, cookie, out nextCookie);
		}


		/// <summary>
		///  Find remote changes.
		/// </summary>
		/// <param name="identity">Identity of the item for which you want the changes.</param>
		/// <param name="searchSandbox">if set to <c>true</c> [search sandbox].</param>
		/// <param name="maxCount">The maximum count of objects.</param>
		/// <param name="cookie">AFDatabase cookie.</param>
		/// <param name="nextCookie">Next cookie.</param>
		/// <returns>Collection of changes to AF items.</returns>
		/// <requirements id="AF-QSE-U4U-6S9">
		///   <tag type="Added">V1.0.0.0</tag>
		///   <dotNETType name="OSIsoft.AF.AFDatabase" namespace="OSIsoft.AF">
		///     <method name="FindChanges" />
		///   </dotNETType>
		/// </requirements>
		public IList<AFChangeInfo> FindChangedItems(AFIdentity identity, bool searchSandbox, int maxCount, object cookie, out object nextCookie)
		{
			// Server changes are searched from the last refresh time and modify ID, so results
			// start after what this database has already applied.
			return PISystem.RemoteFindChangedItems(PISystem, this, identity, searchSandbox, maxCount, _lastRemoteRefreshTime, ModifyDate, _lastModifyID, cookie, out nextCookie, false, false);
		}

		#endregion

		#region Transfer Methods

		/// <overloads>
		/// <summary>
		/// Adds a transfer to the database.
		/// </summary>
		/// <param name="name">The name for the object.</param>
		/// <param name="template">The template for the object (may be null).</param>
		/// <returns>The object that was created.</returns>
		/// <requirements id="AF-LJM-G54-7E8">
		///   <tag type="Updated">V1.01</tag>
		///   <tag type="dotNETDelta">No delta on SDK side, GUID is longer a user-provided field on the Server side.</tag>
		///   <dotNETType name="OSIsoft.AF.AFDatabase" namespace="OSIsoft.AF">
		///     <method name="AddTransfer" />
		///   </dotNETType>
		/// </requirements>
		/// </overloads>
		public AFTransfer AddTransfer(string name)
		{
			return AddTransfer(name, null);
		}

		/// <overloads>
		/// <summary>
		/// Adds a transfer to the database.
		/// </summary>
		/// <param name="name">The name for the object.</param>
		/// <param name="template">The template for the object (may be null).</param>
		/// <returns>The object that was created.</returns>
		/// <requirements id="AF-QQZ-941-3RQ">
		///   <tag type="Updated">V1.01</tag>
		///   <tag type="dotNETDelta">No delta on SDK side, GUID is longer a user-provided field on the Server side.</tag>
		///   <dotNETType name="OSIsoft.AF.AFDatabase" namespace="OSIsoft.AF">
		///     <method name="AddTransfer" />
		///   </dotNETType>
		/// </requirements>
		/// </overloads>
		public AFTransfer AddTransfer(string name, AFElementTemplate template)
		{
			// Creating a transfer adds it to the database and can queue change events, so event
			// collection wraps the constructor.
			bool isChanged = InitEventItems();
			try
			{
				AFTransfer transfer = new AFTransfer(this, name, template);
				return transfer;
			}
			finally
			{
				RaiseEventItems(isChanged);
			}
		}

		/// <summary>
		/// Removes an item from the database.
		/// </summary>
		/// <param name="item">The item to be removed.</param>
		/// <requirements id="AF-QQN-M15-NTT">
		///   <tag type="Added">V1.0.0.0</tag>
		///   <dotNETType name="OSIsoft.AF.AFDatabase" namespace="OSIsoft.AF">
		///     <method name="RemoveTransfer" />
		///   </dotNETType>
		/// </requirements>
		public void RemoveTransfer(AFTransfer item)
		{
			// Null or already-deleted items are rejected before Delete is called.
			CheckNullOrDeleted("item", item);
			item.Delete();
		}

		#endregion

		#region Refresh Methods

		/// <overloads>
		/// <summary>
		/// Refreshes the database to reflect remote changes.
		/// </summary>
		/// <remarks>
		/// 	NOTE: An AFServerNotConnected exception will be thrown if this AFDatabase
		/// 	is in a PISystem that is currently disconnected.
		/// </remarks>
		/// <returns>Nothing.</returns>
		/// <requirements id="AF-RBY-PX1-WZM">
		///   <tag type="Added">V1.01</tag>
		///   <dotNETType name="OSIsoft.AF.AFDatabase" namespace="OSIsoft.AF">
		///     <method name="Refresh" />
		///   </dotNETType>
		/// </requirements>
		/// </overloads>
		public void Refresh()
		{
			Refresh(false);
		}

		/// <overloads>
		/// <summary>
		/// Refreshes the database to reflect remote changes.
		/// </summary>
		/// <remarks>
		/// 	NOTE: An AFServerNotConnected exception will be thrown if this AFDatabase
		/// 	is in a PISystem that is currently disconnected.
		/// </remarks>
		/// <param name="discardUnappliedChanges">if set to <c>true</c> [discard unapplied changes].</param>
		/// <returns>Nothing.</returns>
		/// <requirements id="AF-K5D-3TF-UFB">
		///   <tag type="Updated">V1.01</tag>
		///   <tag type="dotNETDelta">Undo/Redo are not supported.</tag>
		///   <dotNETType name="OSIsoft.AF.AFDatabase" namespace="OSIsoft.AF">
		///     <method name="Refresh" />
		///   </dotNETType>
		/// </requirements>
		/// </overloads>
		public void Refresh(bool discardUnappliedChanges)
		{
			bool isChanged = InitEventItems();
			try
			{
				RefreshDatabase(discardUnappliedChanges, true, false);
			}
			finally
			{
				RaiseEventItems(isChanged);
			}
		}

		#endregion

		#region Obsolete

		// NOTE: These methods are no longer needed, but still exist for backwards compatibility

		/// <summary>
        /// Gets this database.
        /// </summary>
        /// <value>
        /// This database.
        /// </value>
		[Browsable(false)]
		[Obsolete("Replace with reference to self (this or Me)")]
		public AFDatabase Database
		{
			[DebuggerStepThrough]
			get { return this; }
		}

        /// <summary>
        /// Indicates whether this object is writeable.
        /// </summary>
        /// <returns><c>true</c> if this object is writeable.</returns>
        [Browsable(false)]
        [Obsolete("Replace with AFDatabase.Security.CanWrite.")]
		public bool IsWriteable()
		{
			return Security.CanWrite;
		}

        /// <summary>
        /// Gets the collection of analyses in this database.
        /// </summary>
        /// <value>
        /// The collection of analyses in this database.
        /// </value>
		[Browsable(false)]
		[Obsolete("Replace with AFAnalysis.FindAnalyses.")]
		public AFAnalyses Analyses
		{
			get
			{
                // A weak reference caches the collection; the collection can be reclaimed when
                // unused and is rebuilt on the next access.
                AFAnalyses analyses = AFWeakReference<AFAnalyses>.GetTarget(_analyses, true);
				if (analyses == null)
				{
					lock (_state)
					{
						// Check again, within the lock
                        analyses = AFWeakReference<AFAnalyses>.GetTarget(_analyses, false);
						if (analyses == null)
						{
							// for finding a static type
							analyses = new AFAnalyses(AFCollectionType.AllowDuplicateNames | AFCollectionType.ServerCollection | AFCollectionType.AutoAddObjectManager, this);
                            _analyses = new AFWeakReference<AFAnalyses>(analyses, true);
						}
					}
				}
				return analyses;
			}
		}

        /// <summary>
        /// Gets the collection of notifications in this database.
        /// </summary>
        /// <value>
        /// The collection of notifications in this database.
        /// </value>
        [Browsable(false)]
        [Obsolete("Replace with AFNotification.FindNotifications.")]
		public AFNotifications Notifications
		{
			get
			{
                // Same double-checked, weak-referenced creation as Analyses.
                AFNotifications notifications = AFWeakReference<AFNotifications>.GetTarget(_notifications, true);
				if (notifications == null)
				{
					lock (_state)
					{
						// Check again, within the lock
                        notifications = AFWeakReference<AFNotifications>.GetTarget(_notifications, false);
						if (notifications == null)
						{
							// for finding a static type
							notifications = new AFNotifications(AFCollectionType.AllowDuplicateNames | AFCollectionType.ServerCollection | AFCollectionType.AutoAddObjectManager, this);
                            _notifications = new AFWeakReference<AFNotifications>(notifications, true);
						}
					}
				}
				return notifications;
			}
		}

        /// <summary>
        /// Gets the set of Analysis Rule plug-ins that are supported on this server.
        /// </summary>
        /// <value>
        /// The collection of PlugIn objects.
        /// </value>
		[Browsable(false)]
		[Obsolete("Replace with PISystem.AnalysisRulePlugIns.")]
		public AFPlugIns AnalysisRules
		{
			[DebuggerStepThrough]
			get { return PISystem.AnalysisRulePlugIns; }
		}

        /// <summary>
        /// Gets the set of Data Reference plug-ins that are supported on this server.
        /// </summary>
        /// <value>
        /// The collection of PlugIn objects.
        /// </value>
		[Browsable(false)]
		[Obsolete("Replace with PISystem.DataReferencePlugIns.")]
		public AFPlugIns DataReferences
		{
			[DebuggerStepThrough]
			get { return PISystem.DataReferencePlugIns; }
		}

        /// <summary>
        /// Gets the set of Time Rule plug-ins that are supported on this server.
        /// </summary>
        /// <value>
        /// The collection of PlugIn objects.
        /// </value>
        [Browsable(false)]
        [Obsolete("Replace with PISystem.TimeRulePlugIns.")]
		public AFPlugIns TimeRules
		{
			[DebuggerStepThrough]
			get { return PISystem.TimeRulePlugIns; }
		}

        /// <summary>
        /// Gets the collection of unit of measure classes in this database.
        /// </summary>
        /// <value>
        /// The collection of unit of measure classes in this database.
        /// </value>
        [Browsable(false)]
        [Obsolete("Replace with PISystem.UOMDatabase.UOMClasses.")]
		public UOMClasses UOMClasses
		{
			[DebuggerStepThrough]
			get { return PISystem.UOMDatabase == null ? null : PISystem.UOMDatabase.UOMClasses; }
		}

        /// <summary>
        /// Gets the collection of units of measure in this database.
        /// </summary>
        /// <value>
        /// The collection of units of measure in this database.
        /// </value>
		[Browsable(false)]
		[Obsolete("Replace with PISystem.UOMDatabase.UOMs.")]
		public UOMs UOMs
		{
			[DebuggerStepThrough]
			get { return PISystem.UOMDatabase == null ? null : PISystem.UOMDatabase.UOMs; }
		}

        /// <summary>
        /// Gets the collection of the models in this database.
        /// </summary>
        /// <value>
        /// The collection of the models in this database.
        /// </value>
		[Browsable(false)]
		[Obsolete("Replace with AFModel.FindModels.")]
		public AFModels Models
		{
			[DebuggerStepThrough]
			get { return new AFModels(this); }
		}

        /// <overloads>
        /// <summary>
        /// Imports a configuration from an XML file to the database.
        /// </summary>
        /// </overloads>
        /// <param name="importObject">Object to be imported. Currently, the supported type is <see cref="AFDatabase"/>.
        /// Use <see cref="AFDatabase"/> to import an AF Database, or pass null to import into this database.</param>
        /// <param name="importMode">Import mode.</param>
        /// <param name="xml">The XML config which contains the folders and objects to import.</param>
        /// <returns>A number that indicates import results. 0 indicates a success, 1 indicates a failure.</returns>
        [Browsable(false)]
        [Obsolete("Replace with PISystem.ImportXml.")]
		public int ImportXml(object importObject, PIImportMode importMode, string xml)
		{
			// A null import object means this database is the target.
			if (importObject == null)
				importObject = this;

			return PISystem.ImportXml(importObject, importMode, xml);
		}

        /// <overloads>
        /// <summary>
        /// Exports a configuration from the database to an XML file.
        /// </summary>
        /// </overloads>
        /// <param name="exportObject">
        /// Object to be exported. Currently, the supported type is <see cref="AFDatabase"/>.
        /// Use <see cref="AFDatabase"/> to export an AF Database, or pass null to export this database.
        /// </param>
        /// <param name="exportMode">Export mode.</param>
        /// <returns>Exported xml as a string.</returns>
        [Browsable(false)]
        [Obsolete("Replace with PISystem.ExportXml.")]
		public string ExportXml(object exportObject, PIExportMode exportMode)
		{
			// A null export object means this database is exported.
			if (exportObject == null)
				exportObject = this;

			return PISystem.ExportXml(exportObject, exportMode);
		}

		#region Transfer

		/// <summary>
		/// List of transfers in an AF Database.
		/// </summary>
		/// <returns>
		/// The list of transfers found in a database constrained by the user.
		/// </returns>
		[Browsable(false)]
		[Obsolete("Replace with AFTransfer.FindTransfers.")]
		public AFTransfers GetTransfers(object startTime, int maxCount, bool forward)
		{
			AFNamedCollectionList<AFTransfer> transfers = AFTransfer.FindTransfers(this, startTime, maxCount, forward, null, (AFBaseElement)null, (AFBaseElement)null, (AFCategory)null, (AFElementTemplate)null);
			if (transfers == null)
				return null;
			return new AFTransfers(this, transfers);
		}

		/// <summary>
		/// List of transfers in an AF Database.
		/// </summary>
		/// <param name="searchMode">Search mode.</param>
		/// <param name="startTime">The start time.</param>
		/// <param name="endTime">The end time.</param>
		/// <param name="sourceFilter">The source filter contains group of elements separated by '\' as separator. This is optional.</param>
		/// <param name="destinationFilter">The destination filter contains group of elements separated by '\' as separator. This is optional.</param>
		/// <param name="transferDuration">Duration between transferLowerDuration and transferUpperDuration.</param>
		/// <returns>
		/// The list of transfers found in a database constrained by the user.
		/// </returns>
		[Browsable(false)]
		[Obsolete("Replace with AFTransfer.FindTransfers.")]
		public AFTransfers GetTransfers(AFSearchMode searchMode,
					object startTime, object endTime,
					string sourceFilter, string destinationFilter,
					double transferDuration)
		{
			bool wildcarded = true;
			AFElement sourceElement = null;
			// The filter is first tried as a GUID for a direct lookup; a FormatException means it
			// is a backslash path such as "Plant\\Unit1" and is walked from the root elements
			// down.
			if (!string.IsNullOrEmpty(sourceFilter))
			{
				try
				{
					Guid gSource = new Guid(sourceFilter);
					sourceElement = AFElement.FindElement(PISystem, gSource, QueryDate);
					wildcarded = false;
				}
				catch (FormatException)
				{
					// Not a guid
				}

				// this is an expensive operation, so only do it if the user didn't use the guids
				if (wildcarded)
				{
					foreach (string token in sourceFilter.Split(new char[] { '\\' }))
					{
						if (sourceElement != null)
							sourceElement = GetElement(sourceElement.Elements, token);
						else
							sourceElement = GetElement(Elements, token);
						// The walk stops at the first missing segment, and the check below turns
						// that into an ArgumentException.
						if (sourceElement == null)
							break;
					}
				}

				if (sourceElement == null)
				{
					throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_OBJECT_NOTFOUND, AFIdentity.Element, sourceFilter), "sourceFilter");
				}
			}

			// The flag is reset because the source block may have cleared it.
			wildcarded = true;
			AFElement destinationElement = null;
			if (!string.IsNullOrEmpty(destinationFilter))
			{
				try
				{
					Guid gDest = new Guid(destinationFilter);
					destinationElement = AFElement.FindElement(PISystem, gDest, QueryDate);
					wildcarded = false;
				}
				catch (FormatException)
				{
					// Not a guid
				}
				// this is an expensive operation, so only do it if the user didn't use the guids
				if (wildcarded)
				{
					foreach (string token in destinationFilter.Split(new char[] { '\\' }))
					{
						if (destinationElement != null)
							destinationElement = GetElement(destinationElement.Elements, token);
						else
							destinationElement = GetElement(Elements, token);
						if (destinationElement == null)
							break;
					}
				}

				if (destinationElement == null)
				{
					throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_OBJECT_NOTFOUND, AFIdentity.Element, destinationFilter), "destinationFilter");
				}
			}

			AFNamedCollectionList<AFTransfer> transfers = AFTransfer.FindTransfers(this, searchMode, startTime, endTime, null, sourceElement, destinationElement, null, null, AFSortField.StartTime, AFSortOrder.Ascending, int.MaxValue);
			if (transfers == null)
				return null;
			return new AFTransfers(this, transfers);
		}


		/// <summary>
		/// A token that parses as a GUID is looked up system-wide and ignores coll; any other token
		/// is looked up by name in coll.
		/// </summary>
		private AFElement GetElement(AFElements coll, string token)
		{
			try
			{
				return AFElement.FindElement(PISystem, new Guid(token), QueryDate);
			}
			catch (FormatException) { }

			return coll[token];
		}

		#endregion

		#region FindChangedItems

		/// <summary>
		/// Returns a time-based list of updates to items in the AF database.  This
		/// method is obsolete.
		/// </summary>
		/// <param name="searchSandbox">
		/// If <c>false</c>, the search does not return updates made within a sandbox.
		/// </param>
		/// <param name="sinceTime">
		/// The time after which updates are desired.
		/// </param>
		/// <param name="lastUpdateTime">
		/// The last time a searched item was updated.
		/// </param>
		/// <returns>A collection of items updated.  Item collections are grouped by database.</returns>
		[Browsable(false)]
		[Obsolete("This method has been replaced with FindChangedItems(bool,int,object,out object).")]
		public IList<AFChangeInfo> FindChangedItems(bool searchSandbox,
														AFTime sinceTime,
														out AFTime lastUpdateTime)
		{
			return FindChangedItems(AFIdentity.Unknown, searchSandbox, sinceTime, out lastUpdateTime);
		}


		/// <summary>
		/// Same as above, but allows for the search to be limited to just
		/// items found for the given AFIdentity.   This method is obsolete.
		/// </summary>
		/// <param name="identity">Identity of the item for which you want the changes.</param>
		/// <param name="searchSandbox">The search sandbox.</param>
		/// <param name="sinceTime">The updates since time.</param>
		/// <param name="nextUpdateTime">The next update time.</param>
		[Browsable(false)]
		[Obsolete("This method has been replaced with FindChangedItems(AFIdentity,bool,int,object,out object).")]
		public IList<AFChangeInfo> FindChangedItems(AFIdentity identity, bool searchSandbox, AFTime sinceTime, out AFTime nextUpdateTime)
		{
			dcObjectChange[] changes;
			using (AFSerialProxy proxy = GetProxy(false))
			{
				DateTime serverTime;
				changes = proxy.FindChanges(this, identity, searchSandbox, 1000, sinceTime.UtcTime, out serverTime);
				nextUpdateTime = serverTime;
			}
			if (changes == null)
				return null;
			List<AFChangeInfo> chClist = new List<AFChangeInfo>(changes.Length);
			foreach (dcObjectChange change in changes)
				chClist.Add(new AFChangeInfo(this, change));

			return chClist;
		}

        #endregion
        #endregion

        #region Change Stuff

        private event EventHandler<AFChangedEventArgs> _changed;

        /// <summary>
        /// Occurs when session objects change in response to an internal database action or an external call of
        /// DirectoryAccess.Refresh. The database object on which this event is raised could be a child object that has
        /// changed.
        /// </summary>
        /// <remarks>
        ///   <para>
        /// 		All objects associated with an AF Database that changed in the session's object cache generate a call to
        /// 		this handler function. The caller of the function exhieibt synchronization behavior.  The argument
        /// 		list is a pointer to the object that generated the event. See <see cref="AFObject"/>. Also, handler of this
        /// 		event should implement an argument which is an AFChangedEventArgs class.
        /// 		Since any changes in a child objects of a database generate this event, additional information on the nature
        /// 		of the original event is provided by the AFChangedEventArgs. See <see cref="AFChangedEventArgs"/>.
        /// </para>
        /// </remarks>
        /// <events id="AF-VW0-D3S-U3Z">
        ///   <tag type="Added">V1.0.0.0</tag>
        ///   <tag type="ETW">Database Changed Event (InvokeList:OSIsoft-AF-Diagnostics/E=23/W=4/R=1)</tag>
        ///   <dotNETType name="OSIsoft.AF.AFDatabase" namespace="OSIsoft.AF">
        ///     <event name="Changed" />
        ///   </dotNETType>
        /// </events>
        public event EventHandler<AFChangedEventArgs> Changed
        {
            [DebuggerStepThrough]
            add
            {
                _changed += value;
                if (AFETWTrace.IsEventsEnabled)
                    AFETWTrace.WriteAddEventHandler(Properties.NonTranslatable.ETW_CHANGED_EVENT, this, _changed, value);
            }
            [DebuggerStepThrough]
            remove
            {
                _changed -= value;
                if (AFETWTrace.IsEventsEnabled)
                    AFETWTrace.WriteRemoveEventHandler(Properties.NonTranslatable.ETW_CHANGED_EVENT, this, _changed, value);
            }
        }

        internal override void AddChangedEvent(AFChangeAction action)
        {
            // No events are queued without a PISystem or while events are disabled, and none when
            // nobody subscribes.
            if (PISystem == null || !PISystem.EventsEnabled)
                return;

            if (_changed != null)
            {
                AFChangedEventArgs args = new AFChangedEventArgs(action);
                PISystem.EventQueue.AddEvent(this, args);
            }
        }

        internal override void AddSubObjectChangedEvent(AFChangeAction action, AFIdentity identity, Guid id, Guid parentID, bool setDirty = false)
        {
            if (PISystem == null || !PISystem.EventsEnabled)
                return;

            if (_changed == null)
                return;

            // A parent ID equal to the database ID is sent as Guid.Empty, so handlers see objects
            // at the database root as having no parent.
            if (parentID == ID)
                parentID = Guid.Empty;

            AFChangedEventArgs args = new AFChangedEventArgs(action, identity, id, parentID);
            PISystem.EventQueue.AddEvent(this, args);
        }

        internal void RaiseChanged(AFETWTraceBuffer buffer, AFChangedEventArgs e)
        {
            // The delegate is copied first so that a handler removed on another thread cannot make
            // the field null between the check and the call.
            EventHandler<AFChangedEventArgs> changed = _changed;
            if (changed != null)
            {
                if (buffer != null)
                    AFETWTrace.WriteEvents(buffer, Properties.NonTranslatable.ETW_CHANGED_EVENT, changed.GetInvocationList());
                changed(this, e);
            }
        }
        #endregion

		#region Internal Members


		internal AFDeferredTypeLookup DeferredTypeLookup
		{
			get { return _typeLookup; }
		}

		internal AFDeferredObjectLookup<AFElementTemplate> DeferredTemplateLookup
		{
			get { return _templateLookup; }
		}

        internal AFDeferredObjectLookupWithLoad<AFReferenceType> DeferredReferenceTypeLookup
		{
			get { return _referenceTypeLookup; }
		}

		AFDatabaseStateManager StateManager
		{
			[DebuggerStepThrough]
			get { return PISystem != null ? PISystem.DatabaseStateManager : null; }
		}

		internal bool IsDisconnected
		{
			get { return _state.IsDisconnected; }
		}

		internal void CheckDisconnected(AFObject item)
		{
			if (IsDisconnected)
			{
				InvalidOperationException ex = new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_DATABASE_DISCONNECTED, Name));
				if (AFETWTrace.IsConnectionEnabled)
					AFETWTrace.WriteError(ex, false, Properties.NonTranslatable.ETW_DATABASE_DISCONNECTED, Name, item);
				throw ex;
			}
		}

        internal bool IsAnalysesLoaded
		{
			[DebuggerStepThrough]
			get { return (_analyses != null && Analyses.IsLoaded); }
		}

        internal bool IsNotificationsLoaded
		{
			[DebuggerStepThrough]
			get { return (_notifications != null && Notifications.IsLoaded); }
		}

		internal override bool SetDirty(AFObject parentObject = null, bool raiseEvents = true, bool addModifiedObject = true)
		{
			// Only the first edit queues a Change event; later SetDirty calls return false and
			// queue nothing.
			bool itemEdit = !_isDirtyFlag;

			if (itemEdit)
			{
				_isDirtyFlag = true;
				AddChangedEvent(AFChangeAction.Change);
			}
			return itemEdit;
		}

		internal void ClearDirty()
		{
			if (_isDirtyFlag)
			{
				// The flag is cleared only when IsDirty reports no remaining dirty content;
				// otherwise the database stays flagged.
				if (IsDirty == false)
				{
					_isDirtyFlag = false;

					if (IsDeleted == false)
					{
						// Cached element references are dropped and added items leave deferment,
						// so the next access reads committed state.
						_elementReferences = null;

						// Exit deferment mode on the added items
						if (_elements != null)
							_elements.RemoveAddedItemsPage(false);
						AddChangedEvent(AFChangeAction.DirtyCleared);
					}
				}
			}
		}

		/// <summary>
		/// Resetting each collection's last update time makes its next access reload from the
		/// server. Only collections already created are touched; null weak targets are skipped.
		/// </summary>
		private void ResetServerCollectionsLastUpate()
		{
			AFAnalysisTemplates tAnalysisTemplates = AFWeakReference<AFAnalysisTemplates>.GetTarget(_analysisTemplates, true);
			if (tAnalysisTemplates != null)
				tAnalysisTemplates.ResetLastCollUpdate();

			AFElementTemplates tElementTemplates = AFWeakReference<AFElementTemplates>.GetTarget(_elementTemplates, true);
			if (tElementTemplates != null)
				tElementTemplates.ResetLastCollUpdate();

			AFEnumerationSets tEnumerationSets = AFWeakReference<AFEnumerationSets>.GetTarget(_enumerationSets, true);
			if (tEnumerationSets != null)
				tEnumerationSets.ResetLastCollUpdate();

			AFTables tTables = AFWeakReference<AFTables>.GetTarget(_tables, true);
			if (tTables != null)
				tTables.ResetLastCollUpdate();

			AFTableConnections tTableConnections = AFWeakReference<AFTableConnections>.GetTarget(_tableConnections, true);
			if (tTableConnections != null)
				tTableConnections.ResetLastCollUpdate();

			AFAnalyses tAnalyses = AFWeakReference<AFAnalyses>.GetTarget(_analyses, true);
			if (tAnalyses != null)
				tAnalyses.ResetLastCollUpdate();

			AFNotifications tNotifications = AFWeakReference<AFNotifications>.GetTarget(_notifications, true);
			if (tNotifications != null)
				tNotifications.ResetLastCollUpdate();

			// Reset the root elements
			if (_elements != null)
				_elements.ResetLastCollUpdate();

			if (_analysisCategories != null)
				_analysisCategories.ResetLastCollUpdate();
			if (_attributeCategories != null)
				_attributeCategories.ResetLastCollUpdate();
			if (_elementCategories != null)
				_elementCategories.ResetLastCollUpdate();
			if (_referenceTypeCategories != null)
				_referenceTypeCategories.ResetLastCollUpdate();
			if (_tableCategories != null)
				_tableCategories.ResetLastCollUpdate();
			if (_referenceTypes != null)
				_referenceTypes.ResetLastCollUpdate();
			if (_notificationCategories != null)
				_notificationCategories.ResetLastCollUpdate();
		}

		internal AFDatabase FindDatabase(object queryDate, bool autoRefresh = false)
		{
			AFTime tQueryDate = AFTime.ResolveQueryDate(queryDate);
			// A matching query date, or no PISystem, returns this instance unchanged.
			if (PISystem == null || tQueryDate == QueryDate)
				return this;

			AFDatabase retVal = PISystem.Manager.Databases.FindObject(tQueryDate, ID, true);
			// A database for another query date is created when none is cached; only a cached one
			// is refreshed, and only when autoRefresh is set.
			if (retVal == null)
				retVal = Create(ParentCollection<AFDatabases>(), ID, GetMyName(), tQueryDate, true);
			else
			{
				if (autoRefresh)
				{
					bool isChanged = InitEventItems();
					try
					{
						retVal.RefreshDatabase(false, true, true);
					}
					finally
					{
						RaiseEventItems(isChanged);
					}
				}
			}
			return retVal;
		}

		/// <summary>
		/// Returns the cookie used by the FindRemoteChanges methods
		/// </summary>
		internal object[] GetDatabaseCookieWithID(long sinceID, DateTime sinceTime, long sinceSandboxID)
		{
			// The cookie layout is ID, change ID, change time, sandbox change ID, matching the
			// fields that UpdateDatabaseCookie stores.
			return new object[] { ID, sinceID, sinceTime, sinceSandboxID };
		}

		/// <summary>
		/// Returns the cookie used by the FindRemoteChanges methods
		/// </summary>
		internal object[] GetDatabaseCookieWithID()
		{
			return GetDatabaseCookieWithID(_lastRemoteRefreshID, _lastRemoteRefreshTime, _lastRemoteSandboxRefreshID);
		}

		/// <summary>
		/// Update the internal database cookie.
		/// </summary>
		internal void UpdateDatabaseCookie(long sinceID, DateTime sinceTime, long sinceSandboxID)
		{
			_lastRemoteRefreshID = sinceID;
			_lastRemoteRefreshTime = sinceTime;
			_lastRemoteSandboxRefreshID = sinceSandboxID;
		}

        /// <summary>
        /// Refresh Database
        /// </summary>
        /// <param name="discardUnappliedChanges">Discard all the Unapplied changes.</param>
        /// <param name="updateIfFoundChanges">if set to <c>true</c> [update if found changes].</param>
        /// <param name="inLoad">if set to <c>true</c> [in load].</param>
        internal void RefreshDatabase(bool discardUnappliedChanges, bool updateIfFoundChanges, bool inLoad)
		{
			// Parent and child reference types are refreshed before object changes are applied.
			_state.RefreshParentChildReferenceTypes(inLoad);

			bool hasChanges = false;
			bool moreItems;
			do
			{
				dcObjectChange[] changes = null;

				// The change query searches for IDs larger than the cookie, so a value of 0 or 1
				// is widened to -1; otherwise the database's own change record would be skipped on
				// a first refresh.
				if (_lastRemoteRefreshID <= 1)
				{
					// Look for the database itself since ID=0 there are no items larger than 1
					_lastRemoteRefreshID = -1;
					_lastRemoteSandboxRefreshID = -1;
				}

				using (AFSerialProxy proxy = GetProxy(false))
				{
					bool forceRefresh;
					IList<object> unknownObjects = null;
					// The three out arguments advance the refresh cookie in place, so the next
					// pass of the loop continues from where this page ended rather than from the
					// start.
					changes = proxy.FindChangesRID(this, AFIdentity.Unknown, true, 10000,
															_lastRemoteRefreshID, _lastRemoteRefreshTime, _lastRemoteSandboxRefreshID,
															out _lastRemoteRefreshID, out _lastRemoteRefreshTime, out _lastRemoteSandboxRefreshID,
															out forceRefresh, ref _lastUncommittedChanges,
															ref unknownObjects, null, false, false, false);
				}
				// The modify ID and date follow the refresh cookie only when the server returned a
				// positive ID, so a -1 sentinel never becomes the database's last modify ID.
				if (_lastRemoteRefreshID > 0)
				{
					_lastModifyID = _lastRemoteRefreshID;
					_lastModifyDate = _lastRemoteRefreshTime;
				}
				moreItems = false;

				if (changes != null && changes.Length > 0)
				{
					hasChanges = true;

					// Determine updates for the server objects
					PISystem.Manager.RefreshObjects(this, changes, inLoad, null);

					// A full page of 10000 changes means the server may hold more, so the loop
					// asks again from the cookie the call just returned. A page of 9999 or fewer
					// ends the loop.
					moreItems = (changes.Length >= 10000);
				}
			} while (moreItems);

			// Discarding unapplied changes runs after all remote pages are applied, so local edits
			// are replaced by the server state that was just loaded.
			if (discardUnappliedChanges)
			{
				RefreshDatabaseChanges(inLoad);
			}

			// Use the cookies to force all necessary updates
			UpdateData(false, false, true);

			// Collection timestamps are reset only when this refresh found changes and the caller
			// asked for updates.
			if (hasChanges && updateIfFoundChanges)
			{
				ResetServerCollectionsLastUpate();
			}

			// A paging element collection is marked unloaded so its next access reloads pages that
			// may be stale after the refresh.
			if (Elements.IsPaging)
				Elements.IsLoaded = false;
		}

		#region AttributeTracking

		private AFExtendedProperties GetExtendedProperties(bool forceInitialize)
		{
			// forceInitialize goes through the ExtendedProperties property; otherwise the field is
			// returned and may be null.
			if (forceInitialize)
				return ExtendedProperties as AFExtendedProperties;

			return _extendedProperties;
		}


		internal AFExtendedProperty FindExtendedPropertyByID(Guid id)
		{
			// Load runs first so that the field is filled before the lookup; a null field yields
			// null.
			Load();
			if (_extendedProperties != null)
			{
				return _extendedProperties[id];
			}
			return null;

		}

		internal AFExtendedProperty FindExtendedPropertyByName(String name)
		{
			// As above, Load runs before the lookup by name.
			Load();
			if (_extendedProperties != null)
			{
				return _extendedProperties[name];
			}
			return null;
		}

		#endregion

		#region AFReferenceTypes

		internal AFNamedCollectionList<AFReferenceType> ParentReferenceTypes(Guid templateID)
		{
			return _state.ParentReferenceTypes(this, templateID);
		}

        internal AFNamedCollectionList<AFReferenceType> ChildReferenceTypes(Guid templateID)
		{
			return _state.ChildReferenceTypes(this, templateID);
		}

		internal void RefreshParentChildReferenceTypes()
		{
			_state.RefreshParentChildReferenceTypes(false);
		}

		#endregion

		#endregion

		#region AFObject Overrides

		/// <summary>
        /// Validates the object's name within the given parent collection.
        /// </summary>
        protected override void ValidateNameInParentCollection(string newName)
		{
			ValidateName<AFDatabase>(ParentCollection<AFDatabases>(), newName, "name");
		}

		internal override string FullPathName(AFEncodeType encodeType,
							   AFObject relativeTo, bool inLoad, bool checkInverseRelativity,
							   Stack<AFObject> recurseList)
		{
			if (relativeTo != null)
			{
				// For an object in this database, a relative path to the database is empty unless
				// a friendly name is requested.
				if (relativeTo != this)
				{
					if (relativeTo.MyDatabase == this)
					{
						if (encodeType != AFEncodeType.FriendlyName)
							return string.Empty;

						return CurrentCultureFormat(Properties.Resources.FMT_PATH_This, EncodeName(encodeType, inLoad));
					}
				}
			}
			return base.FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity, recurseList);
		}

		/// <summary>
		/// The method of handling a name change.
		/// </summary>
		protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
		{
			// The server rename runs before the local name changes, so a failed remote call leaves
			// the local name untouched.
			if (!inLoad)
				RemoteSetDatabaseName(newName);

			// Must update name after remote succeeds. Otherwise some types of failure will leave
			// the object in a partial state. Database does not need to re-trigger a collection run here.
			AFDatabases parent = ParentCollection<AFDatabases>();
			// The parent collection is updated so that lookups by the new name find this database.
			if (parent != null)
				parent.ChangeItemName(this, newName);

			// AddChangedEvent triggers on and so emits events for a load.
			AddChangedEvent(AFChangeAction.Change);
		}
		#endregion
	}
	#endregion
}
