/*
 * Links a PI server object to its remote server, imports identity and mapping rows, reads point
 * changes and writes values. A standard connect runs AutoConnect or InternalSwitchMember into
 * InternalConnect, which retries and prompts for credentials, then RemoteConnect,
 * CreateClientChannel and CreateClientChannelInternal. A direct connect to a collective member
 * runs InternalDirectConnect into RemoteDirectConnect. Both paths share the _channel field:
 * DisconnectChannel clears it, and RemoteConnect builds a new channel only when it is null.
 * Failures are checked before connecting and recorded in _serverError or _primaryError under
 * SyncObject, while queued events are raised in finally blocks. Value writes first call
 * AutoConnect and SwitchToPrimaryForWriteValues, then send events over the channel.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.PI.Net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.UI;


namespace OSIsoft.AF.PI
{
	public sealed partial class PIServer : AFObject, IAFNamedObject, IAFTimeSource, IAFChangedEvent, ISerializable, IPIPersist, IComparable<PIServer>, IEquatable<PIServer>, IBulkAnnotationSource
	{
		/// <summary>
		/// Handles one import row for an identity or, when afIdentity is PIIdentityMapping, an
		/// identity mapping, and returns true to stop the import. The existing name is read from
		/// the nameHeader column. After the cancel check the row is deleted, updated or created, as
		/// allowed by the importInfo flags. Cancellation exceptions stop the import without
		/// reporting. Other exceptions go to HandleImportException, whose result becomes the return
		/// value.
		/// </summary>
		private bool ImportPIIdentityOrMapping(AFImportInfo importInfo, string nameHeader, string newnameHeader, Dictionary<string, string> values, AFIdentity afIdentity)
		{
			bool reader = false;
			string str = null;
			if (values != null)
			{
				Dictionary<string, string> dictionary = values;
				// str stays null when values is null or lacks the column. The delete path accepts
				// that and reports a skip, while create or update throws ArgumentNullException.
				dictionary.TryGetValue(nameHeader, out str);
			}
			// The cancel check comes before any change, so a cancelled row leaves the server
			// untouched.
			reader = GetImportCancelNextEventArg(importInfo, afIdentity, str);
			if (reader)
			{
				return reader;
			}
			object obj = null;
			try
			{
				string item = null;
				values.TryGetValue(newnameHeader, out item);
				// A new name counts only if it is non-blank after trimming. For example, "  "
				// trims to "" and is ignored, so the row is created under the name column.
				bool useNewName = false;
				if (!string.IsNullOrEmpty(item))
				{
					item = item.Trim();
				}
				if (!string.IsNullOrEmpty(item))
				{
					useNewName = true;
				}
				if (importInfo.DeleteOperation)
				{
					importInfo.NextOperation = PIServer.XML_OPERATION_DELETE;
					// Any afIdentity other than PIIdentityMapping is handled as a plain identity.
					if (afIdentity != AFIdentity.PIIdentityMapping)
					{
						PIServer.ImportPIIdentityRemove(importInfo, this, str);
					}
					else
					{
						PIServer.ImportPIIdentityMappingRemove(importInfo, this, str);
					}
				}
				else if (string.IsNullOrEmpty(str))
				{
					throw new ArgumentNullException(nameHeader);
				}
				else
				{
					if (afIdentity == AFIdentity.PIIdentityMapping)
					{
						// Looking up the existing name decides the path: a found object is
						// updated, and a missing one is created.
						obj = this.IdentityMappings[str];
					}
					else
					{
						obj = this.Identities[str];
					}
					if (obj != null)
					{
						// A row that matches an existing object is an error when updates are off.
						// It is not skipped silently.
						if (!importInfo.AllowUpdate)
						{
							throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_CANNOT_UPDATE, new object[] { afIdentity, str }));
						}
						if (afIdentity == AFIdentity.PIIdentityMapping)
						{
							(obj as PIIdentityMapping)?.ImportNodeUpdate(values, newnameHeader);
						}
						else
						{
							(obj as PIIdentity)?.ImportNodeUpdate(values, newnameHeader);
						}
					}
					else if (!importInfo.AllowCreate)
					{
						throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_IMPORT_CANNOT_CREATE, new object[] { afIdentity, str }));
					}
					else
					{
						// The column key is passed, not its value, because the Add helpers read
						// the value from values themselves. A non-blank new name therefore becomes
						// the created object's name.
						string createName = (useNewName ? newnameHeader : nameHeader);
						if (afIdentity != AFIdentity.PIIdentityMapping)
						{
							PIServer.ImportPIIdentityAdd(this, values, createName);
						}
						else
						{
							PIServer.ImportPIIdentityMappingAdd(this, values, createName);
						}
					}
				}
			}
			catch (Exception exception)
			{
				if (exception is OperationCanceledException)
				{
					reader = true;
				}
				else
				{
					// obj is non-null only when an existing object was found for update, so the
					// handler gets that object or null.
					reader = HandleImportException(importInfo, obj, importInfo.ReaderCurrentLineNumber, exception);
				}
			}
			return reader;
		}

		/// <summary>
		/// values[nameHeader] throws KeyNotFoundException if the column is absent. The rest of the
		/// row is then applied to the new identity.
		/// </summary>
		private static void ImportPIIdentityAdd(PIServer server, Dictionary<string, string> values, string nameHeader)
		{
			string identities = values[nameHeader];
            server.Identities.Add(identities, PIIdentityType.PIIdentity)?.ImportNodeUpdate(values, nameHeader);
		}

		private static void ImportPIIdentityRemove(AFImportInfo importInfo, PIServer server, string idName)
		{
			// An empty or unknown name reports a skip progress message instead of failing. With a
			// null importInfo the check is bypassed and Remove is called directly.
			if (importInfo != null && (string.IsNullOrEmpty(idName) || !server.Identities.Contains(idName)))
			{
				string item = importInfo.ReaderGetAttribute(PIServer.CSV_IDENTITY_COL);
				AFProgressEventArgs aFProgressEventArg = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.PIIdentity, Guid.Empty, AFSupport.FormatString(Resources.MSG_IMPORT_DELETE_SKIPPING_NOT_FOUND, new object[] { item, idName }));
				importInfo.RaiseProgressEvent(server, aFProgressEventArg);
				return;
			}
			server.Identities.Remove(idName);
		}

		/// <summary>
		/// The account and identity columns are optional and pass null when absent. The mapping
		/// name itself must be present.
		/// </summary>
		private static void ImportPIIdentityMappingAdd(PIServer server, Dictionary<string, string> values, string nameHeader)
		{
			string identityMappings = values[nameHeader];
			string identityMapping = null;
			values.TryGetValue("MappingAccountName", out identityMapping);
			string str = null;
			values.TryGetValue("MappingIdentity", out str);
			server.IdentityMappings.Add(identityMappings, identityMapping, str)?.ImportNodeUpdate(values, nameHeader);
		}

		private static void ImportPIIdentityMappingRemove(AFImportInfo importInfo, PIServer server, string idName)
		{
			// Mirrors ImportPIIdentityRemove for mappings: an empty or unknown name is reported as
			// skipped when importInfo is non-null.
			if (importInfo != null && (string.IsNullOrEmpty(idName) || !server.IdentityMappings.Contains(idName)))
			{
				string item = importInfo.ReaderGetAttribute(PIServer.CSV_IDENTITY_COL);
				AFProgressEventArgs aFProgressEventArg = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.PIIdentityMapping, Guid.Empty, AFSupport.FormatString(Resources.MSG_IMPORT_DELETE_SKIPPING_NOT_FOUND, new object[] { item, idName }));
				importInfo.RaiseProgressEvent(server, aFProgressEventArg);
				return;
			}
			server.IdentityMappings.Remove(idName);
		}

		/// <summary>
		/// Accepts four cookie forms. Null creates a new cookie and returns a null list without
		/// reading. AFTime or DateTime starts a cookie at that time and reads. An existing
		/// PIPointChangesCookie is read in place and handed back as nextCookie. Any other type
		/// throws ArgumentException, and maxCount must be positive.
		/// </summary>
		public IList<PIPointChangeInfo> FindChangedPIPoints(int maxCount, object cookie, out PIPointChangesCookie nextCookie, IEnumerable<PIPoint> filterPoints = null)
		{
			if (maxCount <= 0)
			{
				throw new ArgumentOutOfRangeException("maxCount");
			}
			IList<PIPointChangeInfo> pIPointChangeInfos = null;
			nextCookie = null;
			// The first call with a null cookie returns no changes, so callers must call again
			// with nextCookie to receive any.
			if (cookie == null)
			{
				nextCookie = new PIPointChangesCookie(this);
			}
			else if (cookie is AFTime)
			{
				nextCookie = new PIPointChangesCookie(this, (AFTime)cookie);
				pIPointChangeInfos = nextCookie.Read(maxCount, filterPoints);
			}
			else if (cookie is DateTime)
			{
				DateTime dateTime = (DateTime)cookie;
				// A DateTime earlier than AFTime.MinValue is raised to AFTime.MinValue rather than
				// converted.
				if (dateTime.Ticks >= ((DateTime)AFTime.MinValue).Ticks)
				{
					nextCookie = new PIPointChangesCookie(this, (AFTime)((DateTime)cookie));
				}
				else
				{
					nextCookie = new PIPointChangesCookie(this, AFTime.MinValue);
				}
				pIPointChangeInfos = nextCookie.Read(maxCount, filterPoints);
			}
			else
			{
				PIPointChangesCookie pIPointChangesCookie = cookie as PIPointChangesCookie;
				if (pIPointChangesCookie == null)
				{
					throw new ArgumentException(Resources.ERR_UNKNOWN_TYPE, "cookie");
				}
				pIPointChangeInfos = pIPointChangesCookie.Read(maxCount, filterPoints);
				// The same cookie instance is returned, so state advanced by Read carries into the
				// next call.
				nextCookie = pIPointChangesCookie;
			}
			return pIPointChangeInfos;
		}

		/// <summary>
		/// Explicit interface member that passes the whole list to GetAnnotations in one call.
		/// </summary>
		AFListResults<AFValue, object> OSIsoft.AF.Data.IBulkAnnotationSource.BulkGetAnnotations(IList<AFValue> values)
		{
			AFListResults<AFValue, object> annotations;
			annotations = this.GetAnnotations(values);
			return annotations;
		}

		bool OSIsoft.AF.Data.IBulkAnnotationSource.IsBulkGetAnnotationsSupported
		{
			get
			{
				// Always reports support, so callers may use the bulk path for this server.
				return true;
			}
		}

		/// <summary>
		/// Returns a copied list of the role settings from the stored connection's binding. Returns
		/// null when there is no connection entry or no binding.
		/// </summary>
		internal IList<OSIsoft.PI.Configuration.RoleSettings> GetCollectiveRoleSettings()
		{
			OSIsoft.PI.Configuration.ConnectionBinding binding;
			OSIsoft.PI.Configuration.ConnectionEntity connection = PIServersGlobal.GetConnection(this.ConnectionKey);
			if (connection != null && (binding = connection.Binding) != null)
			{
				return binding.RoleSettings.Values.ToList<OSIsoft.PI.Configuration.RoleSettings>();
			}
			return null;
		}

		private void DisconnectChannel()
		{
			if (this._channel != null)
			{
				this._channel.Disconnect();
				// Clearing the field matters, because RemoteConnect creates a fresh channel only
				// when _channel is null.
				this._channel = null;
			}
		}

		internal void InternalSwitchMember(bool autoPrompt, IWin32Window owner, string memberConnectionKey)
		{
			// autoPrompt true allows two retries with credential prompts, while false allows none.
			// Both start from Windows authentication with no credential.
			int numRetries = (autoPrompt ? 2 : 0);
			this.InternalSwitchMember(memberConnectionKey, numRetries, owner, null, PIAuthenticationMode.WindowsAuthentication);
		}

		/// <summary>
		/// An empty member key does a full reconnect with the stored preference. Otherwise a usable
		/// channel is ensured and its role is switched to the named member.
		/// </summary>
		internal void InternalSwitchMember(string memberConnectionKey, int numRetries, IWin32Window owner, NetworkCredential credential, PIAuthenticationMode authenticationMode)
		{
			if (string.IsNullOrEmpty(memberConnectionKey))
			{
				this.DisconnectChannel();
				this.InternalConnect(numRetries, owner, this.ConnectionInfo.Preference, credential, authenticationMode, true);
				return;
			}
			// A direct connection to one member is dropped, so the reconnect below goes through
			// the connection key instead.
			if (this.Collective.IsDirectConnect)
			{
				this.DisconnectChannel();
			}
			// Reconnects when there is no channel, the channel is down, or a new credential is
			// given. InternalConnect returns true only when the user cancels a prompt, which ends
			// the switch. Its false result on success lets execution continue to SwitchRole.
			if ((this._channel == null || !this._channel.Connected || credential != null) && this.InternalConnect(numRetries, owner, this.ConnectionInfo.Preference, credential, authenticationMode, true))
			{
				return;
			}
			try
			{
				this._channel.SwitchRole(memberConnectionKey);
				// The Server wrapper is rebuilt only when it is bound to a different channel
				// object.
				if (this.Server.Channel != this._channel)
				{
					this.Server = new OSIsoft.PI.Net.Server(this._channel);
				}
				this.Collective.UpdateRoleConnected(this._channel);
				this.AddConnectChanged();
			}
			catch (Exception exception)
			{
				PIException.ConvertAndThrowException(this, exception, null);
				// Rethrows the original exception if ConvertAndThrowException returns without
				// throwing.
				throw;
			}
		}

		/// <summary>
		/// Repeats a full disconnect and direct bind to member until it succeeds. On success it
		/// resets _serverTimeExpiration to its earliest value and clears the stored server failure.
		/// A security failure with retries left prompts for credentials, and a cancelled prompt
		/// leaves the loop without throwing. Other connection failures, or ones after numRetries
		/// retries, are recorded and rethrown. With numRetries 0, the first failure is rethrown.
		/// </summary>
		internal void InternalDirectConnect(PICollectiveMember member, int numRetries, IWin32Window owner, NetworkCredential credential = null, PIAuthenticationMode authenticationMode = PIAuthenticationMode.WindowsAuthentication)
		{
			int attempts = 0;
			do
			{
				attempts++;
				try
				{
					this.Disconnect();
					this.RemoteDirectConnect(member, credential, authenticationMode);
					this._serverTimeExpiration = (AFTime)DateTime.MinValue;
					PIServer.ClearFailedServerError(ref this._serverError);
					return;
				}
				catch (PIConnectionException pIConnectionException)
				{
					if (attempts > numRetries || !pIConnectionException.IsSecurityException)
					{
						// The second argument is true when no retries were allowed.
						this.AddConnectFailed(pIConnectionException, numRetries == 0);
						throw;
					}
					// The prompt may change authenticationMode through ref, so the next attempt
					// can use another method.
					credential = AFPromptForCredential.ShowDialog(owner, this, ref authenticationMode, true, true, true);
					if (credential == null)
					{
						break;
					}
				}
			}
			while (credential != null);
		}

		internal void SwitchToPrimaryForWriteValues()
		{
			// Switches to the primary only when the current member does not allow writes.
			if (this.CheckAllowWriteValues())
			{
				return;
			}
			this.SwitchToPrimary();
		}

		internal void SwitchToPrimary()
		{
			bool failureChecked = false;
			// Queued events are raised in the finally block after the lock is released, on success
			// or failure.
			bool raiseEvents = this.EventQueue.InitEventItems();
			try
			{
				lock (this.SyncObject)
				{
					try
					{
						this.ServerProvider?.ValidateCaller(this);
						// CheckFailedServer runs before failureChecked is set, so an error it throws is not
						// recorded again as a new primary failure.
						PIServer.CheckFailedServer(ref this._primaryError);
						failureChecked = true;
						// Switches only when not already on the primary, so a repeat call does no
						// network work.
						if (!this.Collective.CurrentMember.IsConnectedToPrimary)
						{
							this.Collective.SwitchMember(AFConnectionPreference.RequirePrimary);
						}
					}
					catch (Exception exception)
					{
						// An exception is swallowed if the current member is the primary anyway.
						// Otherwise it is traced, recorded as a primary failure when
						// failureChecked is set, and rethrown.
						if (!this.Collective.CurrentMember.IsConnectedToPrimary)
						{
							if (AFETWTrace.IsErrorEnabled)
							{
								AFETWTrace.WriteError("{0}  {1}  {2}", new object[] { Resources.ERR_NO_ALLOWWRITEVALUES, Resources.ERR_CANNOT_SWITCH_TO_PRIMARY, exception.StackTrace });
							}
							if (failureChecked)
							{
								PIServer.SetFailedServerError(ref this._primaryError, exception);
							}
							throw;
						}
					}
				}
			}
			finally
			{
				this.EventQueue.RaiseEventItems(raiseEvents);
			}
		}

		internal void AutoConnect(bool allowDirectConnect = true, bool force = false)
		{
			// Validates the caller and connects only when NeedToConnectToServer says so. force
			// skips the prior-failure check. A connect error is swallowed when the server is
			// connected regardless, otherwise it is recorded and rethrown. The point cache is
			// loaded only after a successful connect.
			this.ServerProvider?.ValidateCaller(this);
			if (this.NeedToConnectToServer(allowDirectConnect))
			{
				bool failureChecked = false;
				bool raiseEvents = this.EventQueue.InitEventItems();
				try
				{
					lock (this.SyncObject)
					{
						try
						{
							if (!force)
							{
								PIServer.CheckFailedServer(ref this._serverError);
							}
							failureChecked = true;
							// Connects without prompting, without an owner and without the
							// same-user check, because the caller was already validated above.
							this.InternalConnect(false, null, this.ConnectionInfo.Preference, false);
							this.GetPointCacheIfEnabled();
						}
						catch (Exception exception)
						{
							if (!this.IsConnectedToServer)
							{
								if (failureChecked)
								{
									PIServer.SetFailedServerError(ref this._serverError, exception);
								}
								throw;
							}
						}
					}
				}
				finally
				{
					this.EventQueue.RaiseEventItems(raiseEvents);
				}
			}
		}

		internal void CheckConnectingAsSameUser()
		{
			PIServersGlobal parentPIServersCollection;
			// Runs only when the global setting is on, and only for a server whose parent
			// collection has a parent. It throws when the current user id differs from the user
			// identity recorded on that parent.
			if (AFGlobalSettings.CheckConnectAsDifferentUser)
			{
				string currentUserId = AFSupport.CurrentUserId;
				PIServersGlobal parentPIServersCollection1 = this.ParentPIServersCollection;
				if (parentPIServersCollection1 != null && parentPIServersCollection1.ParentCollection != null)
				{
					parentPIServersCollection = this.ParentPIServersCollection;
				}
				else
				{
					parentPIServersCollection = null;
				}
				if (parentPIServersCollection != null && currentUserId != this.ParentPIServersCollection.ParentCollection.UserIdentity)
				{
					throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_CONNECT_AS_DIFFERENT_USER, new object[] { this.FriendlyName(true, false), AFSupport.CurrentUserName, this.ParentPIServersCollection.ParentCollection.CurrentUserName }));
				}
			}
		}

		internal bool InternalConnect(bool autoPrompt, IWin32Window owner, AFConnectionPreference preference, bool checkConnectingAsSameUser = true)
		{
			// autoPrompt true means two retries, matching the InternalSwitchMember overload.
			int numRetries = (autoPrompt ? 2 : 0);
			return this.InternalConnect(numRetries, owner, preference, null, PIAuthenticationMode.WindowsAuthentication, checkConnectingAsSameUser);
		}

		/// <summary>
		/// Returns false on a successful connect and true when the user cancels a credential
		/// prompt. Authentication failures may switch between Windows and PI user authentication
		/// and prompt again. The failure is rethrown on the final attempt, or once neither method
		/// is still allowed.
		/// </summary>
		internal bool InternalConnect(int numRetries, IWin32Window owner, AFConnectionPreference preference, NetworkCredential credential, PIAuthenticationMode authenticationMode, bool checkConnectingAsSameUser = true)
		{
			if (checkConnectingAsSameUser)
			{
				this.ServerProvider?.ValidateCaller(this);
			}
			// A changed preference, or an existing direct connection, drops the channel. Otherwise
			// RemoteConnect would reuse it and ignore the new preference.
			if (preference != this.ConnectionInfo.Preference || this.Collective != null && this.Collective.IsDirectConnect)
			{
				this.DisconnectChannel();
			}
			int attempts = 0;
			bool explicitOptionRead = false;
			bool allowExplicitLogin = true;
			bool allowWindowsLogin = true;
			do
			{
				attempts++;
				try
				{
					this.RemoteConnect(preference, credential, authenticationMode);
					this._serverTimeExpiration = (AFTime)DateTime.MinValue;
					PIServer.ClearFailedServerError(ref this._serverError);
					// The new preference is stored only after a successful connect, so a failed
					// attempt keeps the old one.
					if (preference != this.ConnectionInfo.Preference)
					{
						this.ConnectionInfo.Preference = preference;
					}
					return false;
				}
				catch (PIAuthenticationException pIAuthenticationException)
				{
					// attempts counts the tries, so numRetries 2 allows three attempts with up to two
					// credential prompts. numRetries 0 never prompts and rethrows the first
					// authentication failure.
					bool isFinalAttempt = attempts > numRetries;
					if (!isFinalAttempt)
					{
						// Maps the current mode to the option whose result the server reported, so
						// the check below looks at the method just tried.
						PIAuthenticationOption pIAuthenticationOption = (authenticationMode == PIAuthenticationMode.WindowsAuthentication ? PIAuthenticationOption.Windows : PIAuthenticationOption.Trust);
						PIConnectionResult pIConnectionResult;
						// The fallback happens only if the server reports the tried method as
						// NotSupported or NotAllowed. For example, Windows authentication reported
						// NotAllowed moves to PI user authentication and rules out Windows in the
						// prompt.
						if (pIAuthenticationException.Reason.TryGetValue(pIAuthenticationOption, out pIConnectionResult) && (pIConnectionResult == PIConnectionResult.NotSupported || pIConnectionResult == PIConnectionResult.NotAllowed))
						{
							if (authenticationMode == PIAuthenticationMode.WindowsAuthentication)
							{
								allowWindowsLogin = false;
								authenticationMode = PIAuthenticationMode.PIUserAuthentication;
								if (!explicitOptionRead)
								{
									explicitOptionRead = false;
									try
									{
										allowExplicitLogin = PIServers.AuthenticationOptions.Contains(PIAuthenticationOption.AllowExplicit);
									}
									catch (COMException)
									{
										// If the authentication options cannot be read, explicit
										// login is treated as allowed.
										allowExplicitLogin = true;
									}
								}
							}
							else
							{
								// PI user authentication was refused, so explicit login is ruled
								// out and the next attempt uses Windows authentication.
								allowExplicitLogin = false;
								authenticationMode = PIAuthenticationMode.WindowsAuthentication;
							}
							// Once neither explicit credentials (allowExplicitLogin) nor Windows authentication
							// (allowWindowsLogin) is still possible, the attempt counts as final and the
							// exception is rethrown instead of prompting again.
							if (!allowExplicitLogin && !allowWindowsLogin)
							{
								isFinalAttempt = true;
							}
						}
					}
					if (isFinalAttempt)
					{
						this.AddConnectFailed(pIAuthenticationException, numRetries == 0);
						throw;
					}
					else
					{
						if (!explicitOptionRead)
						{
							explicitOptionRead = false;
							try
							{
								allowExplicitLogin = PIServers.AuthenticationOptions.Contains(PIAuthenticationOption.AllowExplicit);
							}
							catch (COMException)
							{
								allowExplicitLogin = true;
							}
						}
						// The prompt offers only the methods still allowed and may change
						// authenticationMode. A null credential means the user cancelled, and the
						// method returns true.
						credential = AFPromptForCredential.ShowDialog(owner, this, ref authenticationMode, allowExplicitLogin, allowWindowsLogin, true);
						if (credential == null)
						{
							return true;
						}
					}
				}
			}
			while (credential != null);
			return true;
		}

		/// <summary>
		/// Binds straight to one collective member's host and port. PI user credentials become a
		/// PICredential, Windows credentials are passed as they are, and no credential binds with
		/// the configured security modes. After binding, the server version is checked, and the
		/// collective is marked as directly connected to member.
		/// </summary>
		private void RemoteDirectConnect(PICollectiveMember member, NetworkCredential credential, PIAuthenticationMode authenticationMode)
		{
			try
			{
				PICredential pICredential = null;
				if (authenticationMode == PIAuthenticationMode.PIUserAuthentication && credential != null)
				{
					pICredential = new PICredential(credential.UserName, credential.SecurePassword);
					// Nulling credential makes the check below take the PICredential branch only.
					credential = null;
				}
				if (pICredential == null)
				{
					if (credential == null)
					{
						List<OSIsoft.PI.Configuration.PISecurityMode> pISecurityModes = PIServersGlobal.GetPISecurityModes();
						this._channel = ClientChannel.BindToServer(member.Host, member.Port, PIServersGlobal.DirectoryProvider, member.ConnectionTimeOut, member.OperationTimeOut, pISecurityModes, new RPCRetryBehavior(), false);
					}
					else
					{
						this._channel = ClientChannel.BindToServerAs(member.Host, member.Port, PIServersGlobal.DirectoryProvider, member.ConnectionTimeOut, member.OperationTimeOut, credential, new RPCRetryBehavior(), false);
					}
				}
				else
				{
					this._channel = ClientChannel.BindToServerAs(member.Host, member.Port, PIServersGlobal.DirectoryProvider, member.ConnectionTimeOut, member.OperationTimeOut, pICredential, new RPCRetryBehavior(), false);
				}
				// The version check may drop the channel and throw NotSupportedException before
				// the collective is updated.
				this.CheckServerVersion();
				if (this.Collective != null)
				{
					this.Collective.CurrentMember = member;
					this.Collective.IsDirectConnect = true;
				}
				this.UpdateRoleConnected(this._channel);
				this.AddConnectChanged();
			}
			catch (Exception exception)
			{
				PIException.ConvertAndThrowException(this, exception, null);
				throw;
			}
		}

		/// <summary>
		/// Creates a channel through the connection key when none exists, or reconnects an existing
		/// one. When the server reports its unique id, that id is adopted, and the collective state
		/// is reconciled with the configured server type. AddConnectChanged runs only when a
		/// connect actually happened.
		/// </summary>
		private void RemoteConnect(AFConnectionPreference preference, NetworkCredential credential, PIAuthenticationMode authenticationMode)
		{
			try
			{
				PICredential pICredential = null;
				if (credential != null)
				{
					// A new credential always forces a new channel, so the login takes effect.
					this.DisconnectChannel();
					if (authenticationMode == PIAuthenticationMode.PIUserAuthentication)
					{
						pICredential = new PICredential(credential.UserName, credential.SecurePassword);
						credential = null;
					}
				}
				if (this.Collective == null)
				{
					// A standalone server has no members to choose from, so its preference becomes
					// Any. This also means the primary branches below are reached only with a
					// collective present.
					preference = AFConnectionPreference.Any;
				}
				else if (this.Collective.IsDirectConnect)
				{
					this.DisconnectChannel();
					this.Collective.Disconnect();
				}
				bool connected = false;
				if (this._channel == null)
				{
					ConnectionBehavior connectionBehavior = null;
					// RequirePrimary throws when no primary is known. PreferPrimary falls back to
					// highest priority when no primary is found. Any uses RPC retry for a
					// standalone server and highest priority for a collective.
					switch (preference)
					{
						case AFConnectionPreference.RequirePrimary:
						{
							if (this.Collective.FindPrimary() == null)
							{
								throw new InvalidOperationException(Resources.ERR_CANNOT_SWITCH_TO_PRIMARY);
							}
							connectionBehavior = new RequirePrimaryBehavior();
							break;
						}
						case AFConnectionPreference.PreferPrimary:
						{
							if (this.Collective.FindPrimary() == null)
							{
								connectionBehavior = new HighestPriorityBehavior();
							}
							else
							{
								connectionBehavior = new PreferPrimaryBehavior();
							}
							break;
						}
						case AFConnectionPreference.Any:
						{
							if (this.Collective == null)
							{
								connectionBehavior = new RPCRetryBehavior();
							}
							else
							{
								connectionBehavior = new HighestPriorityBehavior();
							}
							break;
						}
					}
					this._channel = this.CreateClientChannel(pICredential, credential, connectionBehavior);
					this.CheckServerVersion();
					string str = null;
					if (this._channel.TryGetServiceUid(out str))
					{
						Guid guid = PIServer.ConvertToServerID(str);
						// When the server id differs, the parent collection is re-keyed from the
						// old ID before ID and _uniqueID are replaced.
						if (!base.ID.Equals(guid))
						{
							if (this.ParentPIServersCollection != null)
							{
								this.ParentPIServersCollection.ChangeItemUniqueID(this, base.ID, guid);
							}
							base.ID = guid;
							this._uniqueID = str;
						}
						OSIsoft.PI.Configuration.ConnectionEntity connection = PIServersGlobal.GetConnection(this.ConnectionKey);
						OSIsoft.PI.Configuration.ServiceEntity server = PIServersGlobal.GetServer(connection);
						if (server != null)
						{
							// A non-collective server drops the collective object. A collective
							// server without one gets a new one, and is first renamed to the
							// connection's name when it differs ignoring case.
							if (server.Type != OSIsoft.PI.Configuration.ServiceEntityType.Collective)
							{
								this.Collective = null;
							}
							else if (this.Collective == null)
							{
								if (!string.Equals(this.Name, connection.Name, StringComparison.OrdinalIgnoreCase))
								{
									base.MyName = connection.Name;
									this.ConnectionKey = connection.Name;
								}
								this.Collective = new PICollective(this, base.ID, this.UniqueID, connection.Name, connection, true);
							}
						}
					}
					if (this.Collective != null)
					{
						// A connection made through the connection key is not direct, so the flag
						// is cleared.
						this.Collective.IsDirectConnect = false;
					}
					this.UpdateRoleConnected(this._channel);
					connected = true;
				}
				else if (!this._channel.Connected || !string.Equals(this._channel.Address.Host, this._connectionInfo.Host, StringComparison.OrdinalIgnoreCase))
				{
					this.CheckServerVersion();
					this._channel.Connect();
					if (this.Collective != null)
					{
						this.Collective.UpdateRoleConnected(this._channel);
					}
					connected = true;
				}
				if (connected)
				{
					this.AddConnectChanged();
				}
			}
			catch (Exception exception)
			{
				PIException.ConvertAndThrowException(this, exception, null);
				throw;
			}
		}

		/// <summary>
		/// If channel creation fails with a duplicate-server-id error, this entry is removed, and
		/// its connection key is added as an alias of the server holding that id when a directory
		/// provider is set. Creation is then retried once. Any other error is converted and thrown,
		/// and an error from the retry propagates as it is.
		/// </summary>
		private ClientChannel CreateClientChannel(PICredential piCredential, NetworkCredential credential, ConnectionBehavior behavior)
		{
			ClientChannel clientChannel;
			try
			{
				clientChannel = this.CreateClientChannelInternal(piCredential, credential, behavior);
			}
			catch (Exception exception)
			{
				string str = string.Empty;
				if (!PIException.IsDuplicateIDException(exception, out str))
				{
					PIException.ConvertAndThrowException(this, exception, null);
					throw;
				}
				if (PIServersGlobal.PIDirectoryProvider != null)
				{
					this.ParentPIServersCollection.RemoveItem(FindPIServer(this.ConnectionKey), false, false);
					FindPIServer(str).AliasNameList.Add(this.ConnectionKey);
				}
				clientChannel = this.CreateClientChannelInternal(piCredential, credential, behavior);
			}
			return clientChannel;
		}

		/// <summary>
		/// PICredential takes precedence, then no credential, then the Windows credential.
		/// </summary>
		private ClientChannel CreateClientChannelInternal(PICredential piCredential, NetworkCredential credential, ConnectionBehavior behavior)
		{
			ClientChannel clientChannel;
			if (piCredential != null)
			{
				clientChannel = ClientChannel.CreateAs(this.ConnectionKey, PIServersGlobal.DirectoryProvider, piCredential, behavior);
			}
			else if (credential == null)
			{
				clientChannel = ClientChannel.Create(this.ConnectionKey, PIServersGlobal.DirectoryProvider, behavior);
			}
			else
			{
				clientChannel = ClientChannel.CreateAs(this.ConnectionKey, PIServersGlobal.DirectoryProvider, credential, behavior);
			}
			return clientChannel;
		}

		/// <summary>
		/// Returns true only when a connected channel was actually dropped.
		/// </summary>
		private bool RemoteDisconnect()
		{
			try
			{
				if (!this.IsConnectedToServer)
				{
					return false;
				}
				else
				{
					this.DisconnectChannel();
					return true;
				}
			}
			catch (Exception exception)
			{
				PIException.ConvertAndThrowException(this, exception, null);
				throw;
			}
		}

		private void CheckServerVersion()
		{
			// Skipped when version checking is off, when there is no channel, or when the server
			// reports no version.
			if (!AFGlobalSettings.CheckPIVersion || this._channel == null)
			{
				return;
			}
			Version _supportedVersion = PIServers._supportedVersion;
			Version _warningVersion = PIServers._warningVersion;
			Version serverVersion = this._channel.ServerVersion;
			if (serverVersion == null)
			{
				return;
			}
			// Versions below 1.0 are only warned about and then return, so the later checks do not
			// apply to them.
			if (serverVersion < new Version("1.0"))
			{
				if (AFETWTrace.IsWarningEnabled)
				{
					AFETWTrace.WriteWarning(AFSupport.FormatString(Resources.ERR_PISERVER_VERSION_NOT_SUPPORTED_BEFORE, new object[] { "3.4.380", this.Name, serverVersion.ToString() }), Array.Empty<object>());
				}
				return;
			}
			if (serverVersion < _warningVersion)
			{
				// The channel is dropped before the throw, so an unsupported server does not stay
				// bound.
				this.DisconnectChannel();
				throw new NotSupportedException(AFSupport.FormatString(Resources.ERR_PISERVER_VERSION_NOT_SUPPORTED_BEFORE, new object[] { "3.4.380", this.Name, serverVersion.ToString() }));
			}
			// Versions between the warning and supported thresholds connect but log a warning.
			if (serverVersion < _supportedVersion && AFETWTrace.IsWarningEnabled)
			{
				AFETWTrace.WriteWarning(AFSupport.FormatString(Resources.ERR_PISERVER_VERSION_NOT_SUPPORTED_BEFORE, new object[] { "3.4.380", this.Name, serverVersion.ToString() }), Array.Empty<object>());
			}
		}

		private AFTime RemoteGetTime()
		{
			AFTime aFTime;
			try
			{
				// Without a channel, the local time is returned instead of the server's.
				if (this.Channel != null)
				{
					aFTime = new AFTime(new OSIsoft.PI.Net.Server(this.Channel).GetTime());
				}
				else
				{
					aFTime = AFTime.Now;
				}
			}
			catch (Exception exception)
			{
				PIException.ConvertAndThrowException(this, exception, null);
				throw;
			}
			return aFTime;
		}

		private AFTimeZone RemoteGetTimeZone()
		{
			AFTimeZone aFTimeZone;
			try
			{
				// Without a channel, the local time zone is returned instead of the server's.
				if (this.Channel != null)
				{
					aFTimeZone = AFTimeZone.FromTimeZoneInfo(new OSIsoft.PI.Net.Server(this.Channel).GetTimeZone());
				}
				else
				{
					aFTimeZone = AFTimeZone.CurrentAFTimeZone;
				}
			}
			catch (Exception exception)
			{
				PIException.ConvertAndThrowException(this, exception, null);
				throw;
			}
			return aFTimeZone;
		}

		/// <summary>
		/// Returns null without connecting when there are no events. Otherwise it dispatches on the
		/// buffer option and returns the per-value errors, which may be null. An unrecognized
		/// option writes nothing and returns null.
		/// </summary>
		internal AFErrors<AFValue> RemoteUpdateValues(IList<AFValue> values, Events mdaEvents, AFUpdateOption? option, AFBufferOption bufferOption)
		{
			if (mdaEvents == null || mdaEvents.Count == 0)
			{
				return null;
			}
			AFErrors<AFValue> fErrors = null;
			switch (bufferOption)
			{
				case AFBufferOption.DoNotBuffer:
				{
					fErrors = this.RemoteUpdateValuesInternal(values, mdaEvents, option);
					break;
				}
				case AFBufferOption.Buffer:
				{
					fErrors = this.RemoteUpdateValuesInternalBuffer(mdaEvents);
					break;
				}
				case AFBufferOption.BufferIfPossible:
				{
					fErrors = this.RemoteUpdateValuesInternalBufferIfPossible(values, mdaEvents, option);
					break;
				}
				default:
				{
					return fErrors;
				}
			}
			return fErrors;
		}

		/// <summary>
		/// Async counterpart of RemoteUpdateValues, with the same empty-input and dispatch rules.
		/// Each branch awaits its write with ConfigureAwait(false).
		/// </summary>
		internal async Task<AFErrors<AFValue>> RemoteUpdateValuesAsync(IList<AFValue> values, Events mdaEvents, AFUpdateOption? option, AFBufferOption bufferOption, CancellationToken ct)
		{
			if (mdaEvents == null || mdaEvents.Count == 0)
			{
				return null;
			}
			AFErrors<AFValue> fErrors = null;
			AFBufferOption aFBufferOption = bufferOption;
			switch (aFBufferOption)
			{
				case AFBufferOption.DoNotBuffer:
				{
					fErrors = await this.RemoteUpdateValuesInternalAsync(values, mdaEvents, option, ct).ConfigureAwait(false);
					break;
				}
				case AFBufferOption.Buffer:
				{
					fErrors = await this.RemoteUpdateValuesInternalBufferAsync(mdaEvents, ct).ConfigureAwait(false);
					break;
				}
				case AFBufferOption.BufferIfPossible:
				{
					fErrors = await this.RemoteUpdateValuesInternalBufferIfPossibleAsync(values, mdaEvents, option, ct).ConfigureAwait(false);
					break;
				}
				default:
				{
					return fErrors;
				}
			}
			return fErrors;
		}

		private AFErrors<AFValue> RemoteUpdateValuesInternal(IList<AFValue> values, Events mdaEvents, AFUpdateOption? option)
		{
			// Connecting and then switching to a write-capable member must happen before the
			// write, because the events go over the current Channel.
			this.AutoConnect(true, false);
			this.SwitchToPrimaryForWriteValues();
			AFErrors<AFValue> fErrors = null;
			try
			{
				OSIsoft.PI.Net.OperationStatus<OSIsoft.PI.Net.Event> operationStatu = PIMDAHelper.EventsWrite(mdaEvents, this.Channel);
				// Maps failed events from the operation status into fErrors for the matching
				// values, so per-value failures come back as results instead of exceptions.
				PIServer.HandlePIExceptionForUpdateOrReplaceValues(this, values, operationStatu, option, ref fErrors);
			}
			catch (Exception exception)
			{
				PIException.ConvertAndThrowException(this, exception, null);
				throw;
			}
			return fErrors;
		}

		private async Task<AFErrors<AFValue>> RemoteUpdateValuesInternalAsync(IList<AFValue> values, Events mdaEvents, AFUpdateOption? option, CancellationToken ct)
		{
			AFErrors<AFValue> aFError;
			// Connects and ensures a write-capable member before the awaited write. Cancellation
			// is rethrown without conversion, so callers still see OperationCanceledException.
			this.AutoConnect(true, false);
			this.SwitchToPrimaryForWriteValues();
			AFErrors<AFValue> fErrors = null;
			try
			{
				OSIsoft.PI.Net.OperationStatus<OSIsoft.PI.Net.Event> operationStatu = await PIMDAHelper.EventsWriteAsync(mdaEvents, this.Channel, ct).ConfigureAwait(false);
				PIServer.HandlePIExceptionForUpdateOrReplaceValues(this, values, operationStatu, option, ref fErrors);
                aFError = fErrors;
			}
			catch (OperationCanceledException operationCanceledException)
			{
                throw operationCanceledException;
			}
			catch (Exception exception)
			{
				PIException.ConvertAndThrowException(this, exception, null);
				throw;
			}
            return aFError;
        }
	}
}
