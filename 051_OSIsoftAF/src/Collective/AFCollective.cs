using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.ServiceProcess;
using OSIsoft.AF;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;
using System.Windows.Forms;

namespace OSIsoft.AF.Collective
{
	/// <summary>
	/// Represents a PI collective.
	/// </summary>
	[Serializable()]
	public sealed class AFCollective : AFObject, IAFChangedEvent, IEquatable<AFCollective>
	{
		private string _description;
		private event EventHandler<AFChangedEventArgs> _changed;
		private AFCollectiveMembers _members;
		private List<AFCollectiveMember> _removedMembers;

		// custom constructors
		/// <summary>
		/// AFCollective class constructor
		/// </summary>
		/// <param name="system">The PISystem that you will add the collective to</param>
		/// <param name="id">The ID of the collective object that you are going to add</param>
		private AFCollective(PISystem system, Guid id)
			: base(id)
		{
			StorageForName = AFName.Create(system.Name);
			this.PISystem = system;
			CreateSubCollections();
		}

		internal AFCollective(PISystem system, bool convertToCollective)
			: this(system, system.ID)
		{
			if (convertToCollective == true)
			{
				string message;
				// Converting a system adds it as the primary before validation so the SQL admin
				// check can run against that member; validation throws on failure.
				AFCollectiveMember primary = Members.Add(system, AFServerRole.Primary);
				CanCreateCollective(system, true, primary, out message);
				this._description = system.Description;
				CurrentMember = primary;
			}
		}

		// used by AFCollective system methods
		internal AFCollective(PISystem system, OSIsoft.AF.Service.dcCollective typedData)
			: this(system, typedData.Header.ID)
		{
			this.UpdateData(typedData, typedData.Header, false, true);
		}

		// use only once to create different collections.
		private void CreateSubCollections()
		{
			if (_members == null)
				_members = new AFCollectiveMembers(AFCollectionType.SubCollection, this);
		}

		/// <summary>
		/// Checks run in order: no collective yet, server reachable and supporting high
		/// availability, not SQL Express, SQL admin rights on the primary, then SQL Agent running.
		/// Failures up to the agent check are errors; not being able to determine the agent state
		/// is only a Warning and never throws.
		/// </summary>
		internal static AFErrorStatus CanCreateCollective(PISystem system, bool throwError, AFCollectiveMember primary, out String message)
		{
			if (system.Collective != null)
			{
				message = AFSupport.FormatString(Properties.Resources.ERR_COLLECTIVE_ALREADY_DEFINED, system.Name);
				if (throwError)
					throw new InvalidOperationException(message);
				return AFErrorStatus.Error;
			}

			try
			{
				system.Connect();
				system.CheckFeatureSupported(PISystemFeatures.HighAvailability, true);
				if (system.IsSQLExpress)   // SQLExpress is not supported. 7.5 will throw error when SQLExpress included into Collective
				{
					message = AFSupport.FormatString(Properties.Resources.DCERR_PRIMARY_COLLECTIVEMEMBER_CANNOT_USE_SQLEXPRESS, system.Name);
					if (throwError)
						throw new InvalidOperationException(message);
					return AFErrorStatus.Error;
				}
			}
			catch (Exception ex)
			{
				if (throwError)
					throw;
				message = ex.Message;
				return AFErrorStatus.Error;
			}

			try
			{
				if (primary != null)
					primary.CheckSqlAdminPermission();
			}
			catch (Exception ex)
			{
				if (throwError)
					throw;
				message = ex.Message;
				return AFErrorStatus.Error;
			}

			Exception agentNotRunning = null;
			try
			{
				// check that SQLAgent.SQLSERVERAGENT service is running
				if (String.IsNullOrEmpty(system.SQLInstance))
				{
					message = AFSupport.FormatString(Properties.Resources.ERR_CANNOT_DETERMINE_SQLAGENT_RUNNING, system.Name);
					return AFErrorStatus.Warning;
				}
				// "host\\instance" maps to the SQLAgent$instance service on that host; a bare
				// "host" maps to the default SQLSERVERAGENT service.
				string[] sqlInstance = system.SQLInstance.Split('\\');
				string hostName = sqlInstance[0];
				using (ServiceController serviceController = new ServiceController(sqlInstance.Length > 1 ? "SQLAgent$" + sqlInstance[1] : "SQLSERVERAGENT", hostName))
				{
					if (serviceController == null)
					{
						message = AFSupport.FormatString(Properties.Resources.ERR_CANNOT_DETERMINE_SQLAGENT_RUNNING, hostName);
						return AFErrorStatus.Warning;
					}

					if (serviceController.Status != ServiceControllerStatus.Running)
					{
						message = AFSupport.FormatString(Properties.Resources.ERR_SQLAGENT_NOT_RUNNING, hostName);
						if (throwError)
							throw agentNotRunning = new InvalidOperationException(message);
						return AFErrorStatus.Error;
					}
				}
			}
			catch (Exception ex) when (ex != agentNotRunning)
			{
				message = ex.Message;
				return AFErrorStatus.Warning;
			}

			message = String.Empty;
			return AFErrorStatus.None;
		}

		// custom
		/// <summary>
		/// Use custom Equals method to check if two obj are the same 
		/// </summary>
		/// <param name="obj">collective object that you want to check</param>
		/// <returns>True if the two AFCollective are same, False if they are not</returns>
		public bool Equals(AFCollective obj)
		{
			if (obj == null)        // the object passed into function is empty
				return false;

			// check if the name matches
			if (!AFSupport.StringCompare(this.Name, obj.Name, true))
				return false;

			// check if the descriptions match 
			if (!AFSupport.StringCompare(this.Description, obj.Description, true))
				return false;

			// check if all the members match
			foreach (OSIsoft.AF.Collective.AFCollectiveMember member in this.Members)
			{
				// first check if the member ids are the same.
				if (!obj.Members.Contains(member.ID))
					return false;

				// check if the other attributes are the same,
				AFCollectiveMember compareMember = obj.Members[member.ID];
				if (!member.Equals(compareMember))
					return false;
			}

			return true;
		}

		// Collective Property---------------------------------------------------------------
		/// <summary>
		/// Determines whether the associated AFCollective object has changed since the last time it was saved.
		/// Not settable.
		/// </summary>
		/// <returns>True if the object is dirty; otherwise, False.</returns>
		/// <remarks>The <see cref="IsDirty"/> value will be True whenever one of the 
		/// required properties is modified although the changes mays not have been saved to the PI collective database.</remarks>
		/// <seealso cref="ApplyChanges"/>
		public bool IsDirty { get; private set; }

		/// <summary>
		/// Modified date of the collective configuration
		/// </summary>
		public AFTime ModifyDate { get; private set; }

		//------------------------------------------------------------Connecection and Members 
		/// <summary>
		/// Returns the role of the currently connected collective member
		/// </summary>
		public AFServerRole ConnectedMemberType
		{
			get
			{
				if (PISystem != null && CurrentMember != null)
					return CurrentMember.ServerRole;
				return AFServerRole.None;
			}
		}

		/// <summary>
		/// Returns the currently connected collective member
		/// </summary>
		public AFCollectiveMember CurrentMember { get; internal set; }

		/// <summary>
		/// Returns a collection of AFCollectiveMember objects
		/// </summary>
		public AFCollectiveMembers Members
		{
			[DebuggerStepThrough]
			get
			{
				CheckDeleted();
				return _members;
			}
		}

		/// <summary>
		/// Finds the primary collective member
		/// </summary>
		public AFCollectiveMember FindPrimary()
		{
			CheckDeleted();
			return FindPrimary(false);
		}

		// Members End-----------------------------------------------------------

		/// <summary>
		/// Connects to another collective member.
		/// If the connected member is not the primary, then it switches to the primary.
		/// If the connected member is the primary, then it connects to the secondary member with the next highest priority.
		/// </summary>
		/// <param name="preference">The collective member preference</param>
		/// <exception cref="System.InvalidOperationException">Another secondary collective member is not found.</exception>
		/// <remarks>Certain objects, including the Connection, AFDatabase, AFElement, and PIDataServer objects, cache PI system configuration and asset data. 
		/// After the SwitchMember has been called, it is advised to perform the PISystem.ForceRefresh() method to refresh cached PI system configuration data.
		/// Else, the application needs to Disconnect and create new objects.</remarks>
		public void SwitchMember(AFConnectionPreference preference = AFConnectionPreference.Any)
		{
			SwitchMember(false, null, preference);
		}

		/// <summary>
		/// Connects to another collective member.
		/// If the connected member is not the primary, then it switches to the primary.
		/// If the connected member is the primary, then it connects to the secondary member with the next highest priority.
		/// </summary>
		/// <param name="autoPrompt">Whether to automatically prompt for credential info if authentication fails  
		/// (This argument is ignored if the owner argument is not NULL.)</param>
		/// <param name="owner">Window that owns the prompt that will be displayed</param>
		/// <param name="preference">The collective member preference</param>
		/// <exception cref="System.InvalidOperationException">Another secondary collective member is not found.</exception>
		/// <remarks>When you call the SwitchMember method with an owner other than NULL and the connection attempt fails because 
		/// the credentials are invalid, this method attempts to reconnect using exponential backoff. If this causes invalid credential 
		/// information to be submitted, count failed logins for lockout purposes. To avoid this issue, modify your method call by setting 
		/// the autoPrompt parameter to true and setting the owner parameter to NULL (Visual Basic Nothing).
		/// Certain objects, including the Connection, AFDatabase, AFElement, and PIDataServer objects, cache PI system configuration and asset data. 
		/// After the SwitchMember has been called, it is advised to perform the PISystem.ForceRefresh() method to refresh cached PI system configuration data.
		/// Else, the application needs to Disconnect and create new objects.
		/// </remarks>
		public void SwitchMember(bool autoPrompt, IWin32Window owner, AFConnectionPreference preference = AFConnectionPreference.Any)
		{
			CheckDeleted();
			if (PISystem != null)
			{
				bool raiseEventItems = false;
				try
				{
					// Holding the proxy manager lock keeps the disconnect and reconnect from
					// interleaving with other connection work on the same PISystem.
					lock (this.PISystem.ProxyManager)
					{
						raiseEventItems = InitEventItems();

						// Resetting here lets every member be tried again on each SwitchMember
						// call, while calls inside one session still avoid repeats.
						ResetAttemptedConnections();	// once per "SwitchMember" session.
						AFCollectiveMember member = SelectMemberToConnect(preference, true);
						// When the chosen member is already connected, nothing is disconnected or
						// reconnected.
						if (member != null && !member.IsConnected)
						{
							this.PISystem.ProxyManager.Disconnect(false, false /*no events are created*/);
							this.PISystem.ProxyManager.Connect(member, true, false, autoPrompt, owner, this.PISystem.ConnectionInfo.Preference);
						}
					}
				}
				finally
				{
					// Queued change events are raised outside the lock, after the switch completes
					// or fails.
					RaiseEventItems(raiseEventItems);
				}
			}
		}

		/// <summary>
		/// Connects to another collective member.
		/// If the connected member is not the primary, then it switches to the primary.
		/// If the connected member is the primary, then it connects to the secondary member with the next highest priority.  
		/// </summary>
		/// <param name="credential">The user authentication credentials</param>
		/// <param name="preference">The collective member preference</param>
		/// <exception cref="System.InvalidOperationException">Another secondary collective member is not found.</exception>
		/// <remarks>
		/// To protect your credential information from being exposed through an unencrypted network connection, the credential you provide should only be a domain account. 
		/// If this method connects with local credentials, local authentication will be attempted at your PI Network Manager's host machine rather than the remote machine, 
		/// where the authentication is required and may result in unexpected behaviors.
		/// </remarks>
		public void SwitchMember(System.Net.NetworkCredential credential, AFConnectionPreference preference = AFConnectionPreference.Any)
		{
			CheckDeleted();
			if (PISystem != null)
			{
				bool raiseEventItems = false;
				try
				{
					lock (this.PISystem.ProxyManager) 
					{
						raiseEventItems = InitEventItems();
						bool useCredentials = credential != null;
						if (useCredentials) {
							// With explicit credentials the system is fully disconnected first so
							// the new login uses them rather than an existing session.
							this.PISystem.DisconnectInternal();
						}
						AFCollectiveMember member = null;
						try
						{
							ResetAttemptedConnections();	// once per "SwitchMember" session.
							member = SelectMemberToConnect(preference, true);
							if (member != null && !member.IsConnected)
							{
								this.PISystem.ProxyManager.Disconnect(true, false /*no events are created*/);
								this.PISystem.ProxyManager.Connect(member, false, 0, null, credential, this.PISystem.ConnectionInfo.Preference);
							}
						}
						finally
						{
							// if there was a credential passed in, then setting the connection's credential to null
							// prevents an implicit login if the connection is made by other API calls.
							if (useCredentials && member != null && !member.IsConnected)
							{
								this.PISystem.ProxyManager.ClearCredential();
							}
						}
					}
				}
				finally
				{
					RaiseEventItems(raiseEventItems);
				}
			}
		}


		// methods
		/// <summary>
		/// Applies any changes made locally to this collective object to the PI collective database
		/// </summary>
		public void ApplyChanges()
		{
			ApplyChanges(null);
		}

		/// <summary>
		/// Applies any changes made locally to this collective object to the PI collective database
		/// </summary>
		/// <param name="eventHandler">A delegate that references an event handler method which will be notified
		/// as significant progress is made towards completing the save operation. To continue the operation,
		/// set ProgressEventArgs.Cancel to false in the event handler method. To cancel the save operation,
		/// set ProgressEventArgs.Cancel to true in the event handler method. This argument can be NULL.</param>
		/// <remarks>The syncronization may take a long time if there is a lot of data. The progress handler method of the
		/// user will keep receiving the progress events until the AFSyncStatus is complete.
		/// </remarks>
		/// <exception cref="System.OperationCanceledException">The save operation was canceled by the progress event handler.</exception>
		public void ApplyChanges(EventHandler<AFProgressEventArgs> eventHandler)
		{
			CheckDeleted();

			if (PISystem.ConnectionInfo.IsConnected)
				PISystem.CheckAdminPermission();

			bool raiseEventItems = InitEventItems();
			try
			{
				bool updateChanges = true;
				if (PISystem.ConnectionInfo.IsConnected)
					updateChanges = RemoteApplyChanges(eventHandler);

				// A disconnected system skips the server step and only saves the local
				// configuration; the dirty flag is cleared either way.
				if (updateChanges)	// if something may have been updated....
					AFConfigSettings.Save(PISystem, AFChangeInfoAction.Updated);

				ClearDirty();
			}
			finally
			{
				RaiseEventItems(raiseEventItems);
			}
		}

		/// <summary>
		/// Refreshes this object from information from the collective. If there are unsaved local changes, they will
		/// be overwritten with the collective values. This method is useful if the state of the object on the collective
		/// may have changed (e.g. another user may have changed the description of this collective member) and you want
		/// your local copy to be up to date.
		/// </summary>
		public void Refresh()
		{
			CheckDeleted();

			bool raiseEventItems = InitEventItems();
			try
			{
				bool alreadyCheckedOut;
				RemoteUpdateData(false, true, false, out alreadyCheckedOut);
				AddCollectiveChangedEvent(AFChangeAction.Refresh);
				ClearDirty();
			}
			finally
			{
				RaiseEventItems(raiseEventItems);
			}
		}

		// Removes all the objects from the Collective.
		/// <summary>
		/// Deletes the collective from server list
		/// The collective member can still be deleted even though the Delete operation is unsuccessful. 
		/// i.e. When Delete is called to delete a collective member that is not running correctly (e.g. data archive service is down), 
		/// that member has been deleted from list, but its status cannot be updated, and Delete() will throw a system exception.
		/// </summary>
		/// <param name="continueOnError">Whether to continue to delete the rest of collective members when one of the members throw an exception</param>
		/// <param name="eventHandler">the system event that it receives to handle</param>
		public void Delete(bool continueOnError, EventHandler<AFProgressEventArgs> eventHandler)
		{
			// No operation, when this object has been deleted
			if (IsDeleted)
				return;

			// user must have local admin rights on the home server
			PISystem.CheckAdminPermission();

			bool raiseEventItems = InitEventItems();
			try
			{
				// Passing null changes tells every member to drop the collective; local state is
				// cleared only if the run was not canceled, even when some members failed.
				if (RemoteApplyChanges(continueOnError, eventHandler, null))
				{
					Members.Clear();

					IsDeleted = true;
					// Free up the collective in the PISystem
					PISystem.Collective = null;

					AFConfigSettings.Save(PISystem, AFChangeInfoAction.Updated);
				}
			}
			finally
			{
				RaiseEventItems(raiseEventItems);
			}
		}

		/// <summary>
		/// Gets collective status details.
		/// </summary>
		/// <param name="errorsOnly">Whether to include necessary information for error reporting only</param>
		/// <param name="maxSecondaryEntries">Maximum secondary entries that should be included.</param>
		public AFCollectiveStatus GetStatusDetails(bool errorsOnly, int maxSecondaryEntries)
		{
			CheckDeleted();
			bool raiseEventItems = InitEventItems();
			try
			{
				OSIsoft.AF.Service.dcCollectiveStatus collectiveStatus;
				using (AFSerialProxy proxy = GetProxy(true))
				{
					collectiveStatus = proxy.ReportCollectiveStatusDetails(errorsOnly, maxSecondaryEntries);
				}
				return new AFCollectiveStatus(this, collectiveStatus);
			}
			finally
			{
				RaiseEventItems(raiseEventItems);
			}
		}

		/// <summary>
		/// Returns a string that represents this AFCollective object
		/// </summary>
		public override string ToString()
		{
			return Name;
		}

		#region Change Events

		/// <summary>
		/// Event raised whenever this (or a subobject) is changed or is added or removed from a parent collection.
		/// </summary>
		public event EventHandler<AFChangedEventArgs> Changed
		{
			[DebuggerStepThrough]
			add
			{
				_changed += value;

				if (AFETWTrace.IsEventsEnabled)
					AFETWTrace.WriteAddEventHandler(NonTranslatable.ETW_CHANGED_EVENT, this, _changed, value);
			}
			[DebuggerStepThrough]
			remove
			{
				_changed -= value;

				if (AFETWTrace.IsEventsEnabled)
					AFETWTrace.WriteRemoveEventHandler(NonTranslatable.ETW_CHANGED_EVENT, this, _changed, value);
			}
		}

		//private
		private void AddCollectiveChangedEvent(AFChangeAction action)
		{
			if (PISystem == null || !PISystem.EventsEnabled) return;
			if (_changed != null)
			{
				AFChangedEventArgs args = new AFChangedEventArgs(action);
				PISystem.EventQueue.AddEvent(this, args);
			}
			PISystem.AddSystemSubObjectChangedEvent(action, this.Identity, this.ID);
		}

		//internal
		internal void AddCollectiveSubObjectChangedEvent(AFChangeAction action, Guid id, bool setDirty)
		{
			if (setDirty)
				SetDirty(null, true, true);

			if (PISystem == null || !PISystem.EventsEnabled)
				return;

			// The PISystem-level change is queued only when this collective has its own Changed
			// subscribers.
			if (_changed != null)
			{
				AFChangedEventArgs args = new AFChangedEventArgs(action, AFIdentity.CollectiveMember, id, Guid.Empty);
				PISystem.EventQueue.AddEvent(this, args);
				// changing a collective member should mark the collective as changed 
				PISystem.AddSystemSubObjectChangedEvent(action, this.Identity, this.ID);
			}
		}

		internal void RaiseChanged(AFETWTraceBuffer buffer, AFChangedEventArgs e)
		{
			EventHandler<AFChangedEventArgs> evt = _changed;
			if (evt != null)
			{
				if (buffer != null)
					AFETWTrace.WriteEvents(buffer, NonTranslatable.ETW_CHANGED_EVENT, evt.GetInvocationList());

				evt(this, e);
			}
		}

		#endregion

		internal override AFIdentity StorageForIdentity
		{
			get { return AFIdentity.Collective; }
		}

		internal sealed override AFName StorageForName { get; set; }

		// Needed by base class.
		internal override bool StorageForIsDeleted { get; set; }

		/// <summary>
		/// Access rights to the object based on current user credentials.
		/// </summary>
		internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

		//internal
		/// <summary>
		/// Gets or sets the name of the collective. This method is internal for now. It is possible that we may make it public in the future
		/// or when PI System Explorer gets refactored.
		/// </summary>
		internal string Name
		{
			[DebuggerStepThrough]
			get { return MyName; }
			set { MyName = value; }
		}

		/// <summary>
		/// Gets or sets the description for the server.
		/// </summary>
		internal string Description
		{
			[DebuggerStepThrough]
			get { return NonNullString(_description); }
			set
			{
				if (Description != value)
				{
					ValidateDescription(value);

					// raise pending events.
					bool raiseEvents = InitEventItems();
					try
					{
						AutoCheckOut();
						_description = value;
					}
					finally
					{
						RaiseEventItems(raiseEvents);
					}
				}
			}
		}

		//internal
		// Called when any property or subobject is changed.
		// Call raiseEvents = false in methods that raise events themselves, or in which the changes should not be "saved" (e.g. refresh)
		internal override bool SetDirty(AFObject parentObject = null, bool raiseEvents = true, bool addModifiedObject = true)
		{
			// Raise a change event whenever any property or sub object is modified.
			bool raiseOwnerChanged = !IsDirty;  // only trigger if we weren't already dirty
			IsDirty = true;
			if (raiseEvents)
				AddCollectiveChangedEvent(AFChangeAction.Change);

			return raiseOwnerChanged;
		}

		// Called after the object has been successfully updated from the server or whenever the object is successfully saved or checked in (using SaveChanges).
		private void ClearDirty()
		{
			if (IsDirty)
			{
				IsDirty = false;
				AddCollectiveChangedEvent(AFChangeAction.DirtyCleared);
			}
		}

		// Find the Primary Collective Member.
		// checkForOnePrimary indicates whether we should do an extra check to make sure we don't have
		// duplicate primaries
		AFCollectiveMember FindPrimary(bool checkForOnePrimary)
		{
			// Without the duplicate check the first primary found is returned; with it, a second
			// primary throws so a save never proceeds with two primaries.
			AFCollectiveMember primary = null;
			foreach (AFCollectiveMember member in Members)
			{
				if (member.ServerRole == AFServerRole.Primary)
				{
					if (!checkForOnePrimary)
					{
						primary = member;
						break;
					}

					if (primary != null)
						throw new InvalidProgramException(AFSupport.FormatString(Properties.Resources.ERR_DUPLICATE_PRIMARY_DEFINED, primary.Name, member.Name, Name));
					primary = member;
				}
			}
			return primary;
		}

		// this is only called by a collective member to register it to be deleted
		internal void RemoveMember(AFCollectiveMember member)
		{
			if (member != null)
			{
				if (_removedMembers == null)
					_removedMembers = new List<AFCollectiveMember>();
				_removedMembers.Add(member);
			}
		}

	

		// These methods are used to support renaming of items in a collection.
		protected override void ValidateNameInParentCollection(string newName)
		{
			PISystem.ParentCollection.ValidateName(newName);
		}

		protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
		{
			PISystem?.ParentCollection?.ChangeItemName(PISystem, oldName, newName);
		}

		internal void ResetAttemptedConnections()
		{
			foreach (AFCollectiveMember collectiveMember in Members)
			{
				collectiveMember.AttemptedConnection = false;
			}
		}

		//internal
		internal AFCollectiveMember SelectMemberToConnect(AFConnectionPreference preference, bool nextMember = true, bool throwError = true)
		{
			// For convenience, if requesting for a default/next collective member connection while currently 
			// connected to a remote collective with RequirePrimary preference, reset the preference to
			// RequirePrimary to reconnect to the same "remote" or possibly switch to a new remote primary.
			if (nextMember && preference != AFConnectionPreference.RequirePrimary
				&& PISystem.IsConnectedToRemoteServer
				&& PISystem.ConnectionInfo.Preference == AFConnectionPreference.RequirePrimary)
			{
				preference = AFConnectionPreference.RequirePrimary;
			}
			
			// First, try to select a collective member based on online/availability
			AFCollectiveMember member = SelectMemberToConnectInternal(preference, nextMember, true);
			
			// Then, try the selection logic just based on the given preference
			if (member == null)
			{
				member = SelectMemberToConnectInternal(preference, nextMember, false);
			}

			if (member != null)
			{
				// Marking the chosen member keeps repeated calls in the same session from choosing
				// it again.
				member.AttemptedConnection = true;
			}
			else if (throwError)
			{
				if (preference == AFConnectionPreference.RequirePrimary)
					throw new InvalidOperationException(Properties.Resources.ERR_CANNOT_SWITCH_TO_PRIMARY);

				//logic: preference is Any and no member to connect to:
				throw new InvalidOperationException(Properties.Resources.ERR_CANNOT_SWITCH_TO_COLLECTIVE_MEMBER);
			}

			return member;
		}
		
		/// <summary>
		/// Selection order: under RequirePrimary only the primary is considered; under Any the
		/// primary is tried first when not already current, then the members by ascending Priority
		/// and then name. A negative Priority excludes a member, and AttemptedConnection keeps each
		/// member to one try per switch session.
		/// </summary>
		private AFCollectiveMember SelectMemberToConnectInternal(AFConnectionPreference preference, bool nextMember, bool onlyTryAvailableMembers)
		{
			if (preference == AFConnectionPreference.RequirePrimary)
			{
				AFCollectiveMember primary = FindPrimary();
				if (primary != null)
				{
					// A primary that is excluded or already tried yields null rather than a
					// fallback, so RequirePrimary never lands on a secondary.
					if (primary.Priority < 0 || primary.AttemptedConnection)
						return null;
				}
				return primary;
			}

			if (preference == AFConnectionPreference.Any)
			{
				// switch to Primary if not connected to primary.
				if (CurrentMember == null || CurrentMember.ServerRole != AFServerRole.Primary)
				{
					AFCollectiveMember primary = FindPrimary();
					if (primary != null && primary.Priority >= 0
						&& !primary.AttemptedConnection
						&& (primary.IsAvailable || !onlyTryAvailableMembers))
						return primary;
				}
				else if (!onlyTryAvailableMembers)
				{
					// CurrentMember is non-null && is Primary (and user resets the collective data)
					// try again for the primary if the first attempt failed
					AFCollectiveMember primary = FindPrimary();
					if (primary != null && primary.Priority >= 0 && !primary.AttemptedConnection)
						return primary;
				}
			}

			// connect to the member with the next highest priority.
			List<AFCollectiveMember> availableMembers = new List<AFCollectiveMember>(Members);
			// Ties in Priority are broken by case-insensitive name, so two members with Priority 1
			// named "b" and "A" are ordered A, b on every run.
			availableMembers.Sort((lhs, rhs) =>
			{
				int ret = lhs.Priority.CompareTo(rhs.Priority);
				if (ret != 0)
					return ret;
				return StringComparer.InvariantCultureIgnoreCase.Compare(lhs.Name, rhs.Name);
			});

			// With no current member, or when not asked for the next one, the lowest-priority
			// eligible member that is not current wins.
			if (!nextMember || CurrentMember == null)	 // select the best available
			{
				foreach (AFCollectiveMember member in availableMembers)
				{
					if (member != null && member.Priority >= 0 && !member.Equals(CurrentMember) && !member.AttemptedConnection)
						if (member.IsAvailable || !onlyTryAvailableMembers)
							return member;
				}
			}
			else	// for "next" operation
			{
				// For "next", members after the current one in sorted order are preferred; if none
				// qualifies, the search wraps round to the first eligible member seen. For sorted
				// priorities 1, 2, 3 with current 3, the member with priority 1 is returned.
				AFCollectiveMember firstFound = null;
				bool currentFound = false;
				foreach (AFCollectiveMember member in availableMembers)
				{
					if (member != null)
					{
						if (firstFound == null && member.Priority >= 0 && !member.AttemptedConnection)	// save the first one
							if (member.IsAvailable || !onlyTryAvailableMembers)
								firstFound = member;

						if (!currentFound)	// find the current one
						{
							if (member.Equals(CurrentMember))
								currentFound = true;
							// Members up to and including the current one are skipped as
							// candidates for "next", but may still be kept as the wrap-around
							// choice.
							continue;
						}

						if (member.Priority >= 0 && !member.AttemptedConnection)	// find the next one
							if (member.IsAvailable || !onlyTryAvailableMembers)
								return member;
					}
				}
				return firstFound;
			}

			return null;	// a suitable collective member is not found.
		}

		private void RaiseProgressEvent(EventHandler<AFProgressEventArgs> eventHandler, AFProgressEventArgs args)
		{
			if (eventHandler != null)
				eventHandler(this, args);
			// Cancel is honoured only for HasError and InProgress events; setting it on a Complete
			// or Canceled event has no effect.
			if (args.Cancel == true)
			{
				if (args.Status == AFProgressStatus.HasError)
					throw new OperationCanceledException(args.ToString());
				else if (args.Status == AFProgressStatus.InProgress)
					throw new OperationCanceledException(Properties.Resources.ERR_COLLECTIVE_SAVE_CANCELED);
			}
		}

		internal void RaiseProgressEvent(EventHandler<AFProgressEventArgs> eventHandler, AFProgressStatus status, int operationsCompleted, string message)
		{
			// An empty message raises no event at all, not even the trace write.
			if (String.IsNullOrEmpty(message))
				return;

			if (AFETWTrace.IsEventsEnabled && AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(NonTranslatable.ETW_COLLECTIVE_PROGRESS_EVENT, message);
			}

			AFProgressEventArgs args = new AFProgressEventArgs(status, Identity, ID, message);
			args.OperationsCompleted = operationsCompleted;
			RaiseProgressEvent(eventHandler, args);
		}

		/// <summary>
		/// Without a handler the exception is rethrown, so callers passing a null handler get the
		/// first member error as an exception instead of a progress event.
		/// </summary>
		internal void RaiseProgressEvent(EventHandler<AFProgressEventArgs> eventHandler, int operationsCompleted, Exception ex, bool canContinue)
		{
			if (ex == null)
				return;

			if (AFETWTrace.IsEventsEnabled && AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.Write(NonTranslatable.ETW_COLLECTIVE_PROGRESS_EVENT, ex.Message);
			}

			if (eventHandler == null)
				throw ex;

			AFProgressEventArgs args = new AFProgressEventArgs(AFProgressStatus.HasError, Identity, ID, ex.Message);
			args.OperationsCompleted = operationsCompleted;
			// canContinue leaves Cancel false before the handler runs; if the handler sets Cancel,
			// the HasError status makes RaiseProgressEvent throw OperationCanceledException with
			// the error text.
			if (canContinue == true)
				args.Cancel = false;
			RaiseProgressEvent(eventHandler, args);
		}

		// Determine whether audit logging is on for the server that's about to be added to this collective.
		// Throws an error if it is on.
		internal static bool CheckAuditEnabled(PISystem system)
		{
			// Servers below compatibility 2600000 skip the audit check and are always accepted.
			if (system.ServerCompatibilityNumber >= 2600000)
			{
				if (system.ServerCompatibilityNumber >= 2600010)
				{
					// 2600010+ has a Remote Server to use
					using (AFSerialProxy proxy = system.GetProxy(false))
					{
						int numEntries = 0;
						try
						{
							// A failed audit query is only traced; numEntries stays 0 and the
							// server is accepted.
							numEntries = proxy.IsAuditEnabled();
						}
						catch (Exception error)
						{
							if (AFETWTrace.IsErrorEnabled)
								AFETWTrace.WriteError(error);
						}

						if (numEntries > 0)
						{
							string message = AFSupport.FormatString(Properties.Resources.ERR_AUDITENABLED_CANT_ADD_TO_COLLECTIVE, system.Name);
							throw new InvalidOperationException(message);
						}
					}
				}
				else
				{
					// 2600000-2600009 use GetAuditTrail looking for existing entries from the last few minutes.
					using (AFSerialProxy proxy = system.GetProxy(false))
					{
						int numEntries = -1;
						AFTime time = AFTime.Now;
						try
						{
							// The older path asks for one audit entry at the current instant; any
							// positive count means auditing is on. If the query fails, numEntries
							// stays -1 and the server is accepted.
							proxy.GetAuditTrail((DateTime)time, (DateTime)time, null, 1, false, out numEntries);
						}
						catch (Exception error)
						{
							if (AFETWTrace.IsErrorEnabled)
								AFETWTrace.WriteError(error);
						}

						if (numEntries > 0)
						{
							string message = AFSupport.FormatString(Properties.Resources.ERR_AUDITENABLED_CANT_ADD_TO_COLLECTIVE, system.Name);
							throw new InvalidOperationException(message);
						}
					}
				}
			}

			return true;
		}

		//-------------------serialization

		internal override bool RemoteUpdateData(bool checkOut, bool raiseEvents, bool inLoad, out bool alreadyCheckedOut)
		{
			CheckDeleted();

			alreadyCheckedOut = checkOut;

			OSIsoft.AF.Service.dcCollective data;
			using (AFSerialProxy proxy = GetProxy(false))
			{
				data = proxy.ReportServerStatus(true, true);
			}

			// object is non-existent on server...
			if (data != null)
				return UpdateData(data, data.Header, raiseEvents, inLoad);

			if (AFETWTrace.IsCacheVerboseEnabled)
				AFETWTrace.Write(NonTranslatable.ETW_ATTEMPT_LOAD_DELETED_OBJECT, this);

			// remove collective

			IsDeleted = true;
			AddCollectiveChangedEvent(AFChangeAction.Delete);
			return true;
		}

		private bool RemoteApplyChanges(EventHandler<AFProgressEventArgs> eventHandler)
		{
			bool canceled = false;					// cancel flag
			OSIsoft.AF.Service.dcCollective typedData = null;	// new collective changes

			// Send over the entire AFCollective.
			try
			{
				typedData = new Service.dcCollective();
				typedData.Header = new Service.dcCollectiveHeader();
				this.GetChanges(typedData, typedData.Header, null, 0);
			}
			catch (Exception exError)
			{
				canceled = true;
				RaiseProgressEvent(eventHandler, 0, exError, true);
				RaiseProgressEvent(eventHandler, AFProgressStatus.CompleteWithErrors, 0,
								   Properties.Resources.MSG_COLLECTIVE_SAVE_COMPLETE_WITH_ERRORS);
			}
			// Apply runs only when GetChanges succeeded; on failure the error and a
			// CompleteWithErrors event are already raised and false is returned, so ApplyChanges
			// skips its config save path only through this result.
			return (typedData != null) && !canceled && RemoteApplyChanges(false, eventHandler, typedData);
		}

		// Sends entire AFCollective from external client to all other externals connected.
		private bool RemoteApplyChanges(bool continueOnError, EventHandler<AFProgressEventArgs> eventHandler, OSIsoft.AF.Service.dcCollective changes)
		{
			CheckDeleted();

			int opsCompleted = 0;	// message shown for opsCompleted
			int opsErrored = 0;		// message shown for complete with errors
			bool canceled = false;
			bool isRemoving = changes == null;

			try
			{
				AFCollectiveMember primary = FindPrimary(true);

				if (primary == null)
				{
					string errMessage = AFSupport.FormatString(Properties.Resources.ERR_PRIMARY_NOT_DEFINED, Name);
					if (!continueOnError)
						throw new InvalidOperationException(errMessage);
					RaiseProgressEvent(eventHandler, AFProgressStatus.InProgress, opsCompleted, errMessage);
				}

				if (_removedMembers != null)
				{
					foreach (AFCollectiveMember member in _removedMembers)
					{
						// Removed secondaries stop replicating before the primary is updated, and
						// only when their sync status is good or Failed; a primary in the removed
						// list is skipped here and in the later removal loop.
						if (member.ServerRole != AFServerRole.Primary)
							if (AFSDKExtension.IsGoodStatus(member.SyncStatus) || member.SyncStatus == AFSyncStatus.Failed)
								member.StopReplication(false, continueOnError, eventHandler, ref opsCompleted, ref opsErrored);
					}
				}

				// if removing, first stop replication on the primary collective member that we are connected to
				if (isRemoving && primary != null)
					primary.StopReplication(false, continueOnError, eventHandler, ref opsCompleted, ref opsErrored);

				String progressLogFormatString = isRemoving ? Properties.Resources.MSG_COLLECTIVE_REMOVING : Properties.Resources.MSG_COLLECTIVE_SAVING;

				// The primary always receives the collective before any secondary, so secondaries
				// never see a configuration the primary has not accepted.
				if (primary != null)
				{
					try
					{
						RaiseProgressEvent(eventHandler, AFProgressStatus.InProgress, opsCompleted, AFSupport.FormatString(progressLogFormatString, primary.Name));

						// primary must be first;
						RemoteApplyChangesCollective(PISystem, primary, changes);
						opsCompleted++;
					}
					catch (Exception ex)
					{
						// A primary failure aborts the whole save unless continueOnError is set;
						// secondary failures below never abort and are only counted and reported.
						if (!continueOnError)
							throw;

						RaiseProgressEvent(eventHandler, opsCompleted, ex, true);
						opsCompleted++;
						opsErrored++;
					}
				}

				if (_removedMembers != null)
				{
					foreach (AFCollectiveMember member in _removedMembers)
					{
						if (member != null && member.ServerRole != AFServerRole.Primary)		// primary must be first
						{
							try
							{
								RaiseProgressEvent(eventHandler, AFProgressStatus.InProgress, opsCompleted, AFSupport.FormatString(Properties.Resources.MSG_COLLECTIVE_REMOVING, member.Name));
								RemoteApplyChangesCollective(PISystem, member, null); // not sending changes since we are removing members
								opsCompleted++;
							}
							catch (Exception ex)
							{
								RaiseProgressEvent(eventHandler, opsCompleted, ex, true);
								opsCompleted++;
								opsErrored++;
							}
						}
					}
					// Removed members are forgotten after one attempt even when their removal
					// failed, so a later ApplyChanges will not retry them.
					_removedMembers = null;
				}

				// Members are copied to an array first, so the loop walks a fixed snapshot even if
				// the collection changes while progress handlers run.
				if (_members.Count > 0)
				{
					AFCollectiveMember[] members = new AFCollectiveMember[_members.Count];
					_members.CopyTo(members, 0);

					foreach (AFCollectiveMember member in members)
					{
						try
						{
							if (member != null && member.ServerRole != AFServerRole.Primary)	// primary must be first
							{
								RaiseProgressEvent(eventHandler, AFProgressStatus.InProgress, opsCompleted, AFSupport.FormatString(progressLogFormatString, member.Name));
								RemoteApplyChangesCollective(PISystem, member, changes);
								opsCompleted++;
							}
						}
						catch (Exception ex)
						{
							RaiseProgressEvent(eventHandler, opsCompleted, ex, true);
							opsCompleted++;
							opsErrored++;
						}
					}
				}
			}
			catch (OperationCanceledException)
			{
				// Cancellation from a progress handler lands here; the method then returns false,
				// which tells callers nothing was committed locally.
				canceled = true;
			}
			catch (Exception ex)
			{
				RaiseProgressEvent(eventHandler, opsCompleted, ex, true);
				opsErrored++;
			}
			finally
			{
				AFProgressStatus status;
				String message;
				// Errors outrank cancellation in the final status: a run with one failed member
				// and a later cancel reports CompleteWithErrors.
				if (opsErrored > 0)
				{
					status = AFProgressStatus.CompleteWithErrors;
					message = isRemoving ? Properties.Resources.MSG_COLLECTIVE_REMOVE_COMPLETE_WITH_ERRORS
						: Properties.Resources.MSG_COLLECTIVE_SAVE_COMPLETE_WITH_ERRORS;
				}
				else if (canceled)
				{
					status = AFProgressStatus.Canceled;
					message = isRemoving ? Properties.Resources.MSG_COLLECTIVE_REMOVE_CANCELED
						: Properties.Resources.MSG_COLLECTIVE_SAVE_CANCELED;
				}
				else
				{
					status = AFProgressStatus.Complete;
					message = isRemoving ? Properties.Resources.MSG_COLLECTIVE_REMOVE_COMPLETE
						: Properties.Resources.MSG_COLLECTIVE_SAVE_COMPLETE;
				}
				RaiseProgressEvent(eventHandler, status, opsCompleted, message);
			}

			// Only cancellation makes this false; a run where every member failed still returns
			// true.
			return !canceled;
		}

		// Sends the whole collective to one collective member.
		private static void RemoteApplyChangesCollective(PISystem system, AFCollectiveMember member, OSIsoft.AF.Service.dcCollective changes)
		{
			if (system == null || member == null)
				return;

			system.CheckFeatureSupported(PISystemFeatures.HighAvailability, true);

			if (AFETWTrace.IsServerEnabled)
			{
				AFETWTrace.WriteObject(changes, NonTranslatable.ETW_REMOTE_APPLYCHANGES_COLLECTIVE, member);
			}

			OSIsoft.AF.Service.dcServerError serverError;
			using (OSIsoft.AF.Service.IAFServerChannel client = AFSerialProxy.CreateProxy(member.Protocol, member.Host, member.Port, member.AccountName, member.TimeOut, Int32.MaxValue, null))
			{
				client.Open();

				string localComputerName = System.Environment.MachineName;
				// Every member is reached through its own connection built from the member's
				// protocol, host, port, account and timeout, not through the PISystem's current
				// connection; a null changes object asks the member to drop the collective.
				serverError = client.ApplyChangesCollective(210000090, changes, localComputerName);
				system.CheckServerError(serverError, false);
			}

			// The collective's ModifyDate follows the last member that returned a date, so with
			// several members it ends as the value from the final one applied.
			if (serverError.ModifyDate != DateTime.MinValue)
				system.Collective.ModifyDate = (AFTime)serverError.ModifyDate;
		}

		//internal
		internal override void UpdateObjectAndChildren(AFObject.UpdateObjectAction action, bool newValue = false)
		{
			base.UpdateObjectAndChildren(action, newValue);

			if (_members != null)
				_members.UpdateObjectAndChildren(action, newValue);
		}

		internal override void GetChanges(OSIsoft.AF.Service.IdcObjectData changes, OSIsoft.AF.Service.IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
		{
			base.GetChanges(changes, header, parentCollection, idx);

			(header as OSIsoft.AF.Service.dcCollectiveHeader).Description = this._description;
			(header as OSIsoft.AF.Service.dcCollectiveHeader).ModifiedDate = (DateTime)ModifyDate;

			if (!IsDeleted)
			{
				OSIsoft.AF.Service.dcCollective cData = changes as OSIsoft.AF.Service.dcCollective;
				_members.GetChanges(changes, header);
				cData.Members = cData.MemberList.ToArray();
			}
		}

		// Used AFObject during "update" operations
		internal override bool UpdateHeaderImplementation(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
		{
			bool changed = base.UpdateHeaderImplementation(data, header);
			OSIsoft.AF.Service.dcCollectiveHeader h = header as OSIsoft.AF.Service.dcCollectiveHeader;
			if (h != null)
			{
				// update the CurrentMember based on what the server returned.
				UpdateCurrentMember(h.CurrentMemberID);

				if (!AFSupport.StringCompare(this._description, h.Description, true))
				{
					SetBool(ref changed);
					this._description = h.Description;
				}

				var mdate = (AFTime)h.ModifiedDate;
				// Modify dates within the 1d tolerance of Equals count as unchanged, so small
				// round-trip differences do not mark the collective changed.
				if (!ModifyDate.Equals(mdate, 1d))
				{
					SetBool(ref changed);
					ModifyDate = mdate;
				}
			}
			return changed;
		}

		// Used AFObject during "update" operations
		internal override bool UpdateData(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header, bool raiseEvents, bool inLoad)
		{
			OSIsoft.AF.Service.dcCollectiveHeader h = header as OSIsoft.AF.Service.dcCollectiveHeader;
			OSIsoft.AF.Service.dcCollective cData = data as OSIsoft.AF.Service.dcCollective;

			// The Arc's Name and ID needs to be updated here after an upgrade
			if (PISystem != null)
			{
				// When the server reports a different name, the old name is kept as an alias so
				// lookups by the previous name still resolve.
				string oldName = PISystem.Name;
				string newName = h.Name;
				if (!AFSupport.StringCompare(oldName, newName, true))
				{
					// remove old mapping.
					if (PISystem.ParentCollection != null)
						PISystem.ParentCollection.Remove(newName);
					PISystem.AliasNameList.AddItem(oldName, true);
				}
				PISystem.UpdateCollective(h.ID, h.Description);
			}

			ID = h.ID;
			bool changed = base.UpdateData(data, header, raiseEvents, inLoad);

			CreateSubCollections();
			// Pending removals are dropped on reload so members already gone on the server are not
			// removed again or reported.
			_removedMembers = null;	// do not raise the removing member events.

			var colAddMode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);
			if (_members.Load(data, cData.Members, colAddMode))
				SetBool(ref changed);

			UpdateCurrentMember(h.CurrentMemberID);

			// The local configuration is saved only outside loading and only when something
			// changed; save failures are traced and do not fail the update.
			if (!inLoad & changed)	// Mirror only if some info was actually updated
			{
				try
				{
					AFConfigSettings.Save(PISystem, AFChangeInfoAction.Updated);
				}
				catch (Exception ex)
				{
					if (AFETWTrace.IsErrorEnabled)
						AFETWTrace.WriteError(ex);
				}
			}

			return changed;
		}

		internal void UpdateCurrentMember(Guid memberID)
		{
			// If the server's current member ID is empty or unknown, the first member becomes
			// current, so CurrentMember is null only when there are no members.
			if (CurrentMember == null || CurrentMember.ID != memberID)
			{
				if (_members == null || _members.Count == 0)
				{
					CurrentMember = null;
					return;
				}

				if (memberID != Guid.Empty)
					CurrentMember = _members[memberID];

				if (CurrentMember == null)
					CurrentMember = _members[0];	// currentMember is out of sync lets it be the first of collectivemember
			}
		}
	}
}
