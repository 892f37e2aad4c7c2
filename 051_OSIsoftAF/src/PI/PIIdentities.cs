namespace OSIsoft.AF.PI
{
	using OSIsoft.AF;
	using OSIsoft.AF.Asset;
	using OSIsoft.PI.Net;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Diagnostics;
	using System.Linq;
	using System.Security;
	using System.Threading;

	/// <summary>
	/// Contains a strongly typed enumerable collection of <see cref="OSIsoft.PI.Net.Identity"/>.
	/// </summary>
	/// <remarks>
	/// Using the indexer with a key/name never throws.
	/// See the PI SDK for more information about the access rights and capabilities associated with each identity type.
	/// </remarks>
	[DebuggerDisplay("PIIdentities Count = {Count}")]
	public sealed class PIIdentities : IList<PIIdentity>, IList
	{
		private AFBaseNameCollection<PIIdentity> _nameCollection = new AFBaseNameCollection<PIIdentity>();
		private object _lock = new object();
		private bool _isLoaded;

		private long _changeCounter;

		internal PIIdentities(PIServer piServer)
		{
			Server = piServer;

			AutoConnect();

			Load(true);
		}

		#region IList<PIIdentity>

		/// <summary>
		/// Determines the index of a specific item in the collection.
		/// </summary>
		/// <param name="item">The object to locate in the collection.</param>
		/// <returns>The index of item if found in the collection; otherwise, -1.</returns>
		public int IndexOf(PIIdentity item)
		{
			lock (_lock)
			{
				return _nameCollection.IndexOf(item);
			}
		}

		void IList<PIIdentity>.Insert(int index, PIIdentity item)
		{
			throw new NotSupportedException();
		}

		void IList<PIIdentity>.RemoveAt(int index)
		{
			// Removal by index deletes the identity on the server too, like Remove by name.
			PIIdentity item = this[index];
			((ICollection<PIIdentity>)this).Remove(item);
		}

		/// <summary>
		/// Gets or sets the PIIdentity at the specified index.
		/// </summary>
		/// <param name="index">The index of the element to access, starting from 0.</param>
		/// <returns>The specified PIIdentity.</returns>
		PIIdentity IList<PIIdentity>.this[int index]
		{
			[DebuggerStepThrough]
			get
			{
				return this[index];
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		#endregion IList<PIIdentity>

		#region ICollection<PIIdentity>

		/// <summary>
		/// Gets the PIIdentity at the specified index.
		/// </summary>
		/// <param name="index">The index of the element to access, starting from 0.</param>
		/// <returns>The specified PIIdentity.</returns>
		public PIIdentity this[int index]
		{
			[DebuggerStepThrough]
			get
			{
				lock (_lock)
				{
					return ((Collection<PIIdentity>)this._nameCollection)[index];
				}
			}
		}

		/// <summary>
		/// Gets the PIIdentity with the specified case insensitive name.
		/// <para/>
		/// Returns null if the name is not found in the collection.
		/// </summary>
		/// <param name="name">The name of the PIIdentity to get.</param>
		/// <returns>The PIIdentity with the specified name. Null if not found</returns>
		public PIIdentity this[string name]
		{
			[DebuggerStepThrough]
			get
			{
				TryGetPIIdentityByName(name, out PIIdentity piIdentity);
				return piIdentity;
			}
		}

		void ICollection<PIIdentity>.Add(PIIdentity item)
		{
			throw new NotSupportedException();
		}

		void ICollection<PIIdentity>.Clear()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Determines whether the given PIIdentity is contained in the PIIdentity collection.
		/// </summary>
		/// <param name="item">The PIIdentity to locate in the collection.</param>
		/// <returns>true if the PIIdentity is contained in the collection; otherwise false.</returns>
		public bool Contains(PIIdentity item)
		{
			lock (_lock)
			{
				return _nameCollection.Contains(item);
			}
		}

		/// <summary>
		/// Copies the PIIdentities of the collection to an array, starting at the specified index.
		/// </summary>
		/// <param name="array">The destination array.</param>
		/// <param name="index">The index in the array at which copying begins.</param>
		public void CopyTo(PIIdentity[] array, int index)
		{
			lock (_lock)
			{
				_nameCollection.CopyTo(array, index);
			}
		}

		/// <summary>
		/// Gets a count of the number of PIIdentities in the PIIdentities collection.
		/// </summary>
		public int Count
		{
			get
			{
				lock (_lock)
				{
					return _nameCollection.Count;
				}
			}
		}

		bool ICollection<PIIdentity>.IsReadOnly
		{
			get { return ((IList)_nameCollection).IsReadOnly; }
		}

		bool ICollection<PIIdentity>.Remove(PIIdentity item)
		{
			return Remove(item);
		}

		#endregion ICollection<PIIdentity>

		#region IEnumerable<PIIdentity>

		public IEnumerator<PIIdentity> GetEnumerator()
		{
			// Enumeration is not taken under the lock, so callers enumerating while another thread
			// loads may see the collection change.
			return _nameCollection.GetEnumerator();
		}


		#endregion IEnumerable<PIIdentity>

		#region IEnumerable

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _nameCollection.GetEnumerator();
		}

		#endregion IEnumerable

		#region IList

		int IList.Add(object value)
		{
			throw new NotSupportedException();
		}

		bool IList.Contains(object value)
		{
			PIIdentity item = value as PIIdentity;
			return ((ICollection<PIIdentity>)this).Contains(item);
		}

		int IList.IndexOf(Object value)
		{
			PIIdentity item = value as PIIdentity;
			return IndexOf(item);
		}

		void IList.Insert(Int32 index, Object value)
		{
			throw new NotSupportedException();
		}

		void IList.Remove(Object value)
		{
			PIIdentity item = value as PIIdentity;

			if (item != null)
			{
				((ICollection<PIIdentity>)this).Remove(item);
			}
		}

		void IList.RemoveAt(Int32 index)
		{
			((IList<PIIdentity>)this).RemoveAt(index);
		}

		void IList.Clear()
		{
			((ICollection<PIIdentity>)this).Clear();
		}


		bool IList.IsFixedSize { get { return ((IList)_nameCollection).IsFixedSize; } }

		bool IList.IsReadOnly { get { return ((ICollection<PIIdentity>)this).IsReadOnly; } }


		object IList.this[Int32 index]
		{
			get { return this[index]; }
			set { throw new NotSupportedException(); }
		}

		#endregion IList

		#region ICollection

		void ICollection.CopyTo(Array array, Int32 index)
		{
			lock (_lock)
			{
				((ICollection)this._nameCollection).CopyTo(array, index);
			}
		}

		bool ICollection.IsSynchronized
		{
			get { return ((ICollection)_nameCollection).IsSynchronized; }
		}

		object ICollection.SyncRoot
		{
			get { return ((ICollection)_nameCollection).SyncRoot; }
		}

		#endregion ICollection


		/// <summary>
		/// The PI Server from which these PIIdentity are from.
		/// </summary>
		public PIServer Server { get; private set; }

		/// <summary>
		/// Refreshes the collection of PIIdentities.
		/// </summary>
		/// <remarks>
		/// This method forces a refresh of the identities held by these PIIdentities.
		/// </remarks>
		[DebuggerStepThrough]
		public void Refresh()
		{
			Load(true);
		}

		/// <summary>
		/// Determines whether a PIIdentity with the specified case insensitive name is contained in the PIIdentity collection.
		/// </summary>
		/// <param name="name">The name of the PIIdentity to locate in the collection.</param>
		/// <returns>true if a PIIdentity with the specified name is contained in the collection; otherwise false.</returns>
		public bool Contains(string name)
		{
			return TryGetPIIdentityByName(name, out PIIdentity piIdentity);
		}

		internal bool IsLoaded
		{
			get
			{
				return _isLoaded;
			}
		}

		private void AutoConnect()
		{
			Server.AutoConnect(true, false);
		}

		private void Load(bool force)
		{
			lock (_lock)
			{
				// Load runs whole under the lock, so readers never see a half-merged collection;
				// existing PIIdentity objects are updated in place, keeping references held by
				// callers valid.
				if (force || !_isLoaded)
				{
					Dictionary<long, Identity> allPIIdentities = GetAllIdentities();
					if (allPIIdentities != null)
					{
						// the collection may have been updated before these were loaded 
						foreach (PIIdentity piId in _nameCollection.Where(piId => !allPIIdentities.ContainsKey(piId.ID)).ToList())
						{
							this._nameCollection.Remove(piId.Name);
						}

						foreach (KeyValuePair<long, Identity> identity in allPIIdentities)
						{
							IEnumerable<PIIdentity> piIds = _nameCollection
																.Where(piId => piId.ID == identity.Key);
							if (piIds.Count() > 0)
							{
								// make sure we rename this in the dict
								PIIdentity piId = piIds.First();
								// The name collection is keyed by name, so a server-side rename
								// must move the key before the object is updated, or later name
								// lookups would miss it.
								_nameCollection.ChangeKey(piId, piId.Name, identity.Value.Name);

								// pi id exists, update in place
								PIIdentity.UpdatePIIdentity(identity.Value, ref piId);
							}
							else
							{
								// first time creation
								this._nameCollection.Add(new PIIdentity(Server, identity.Value));
							}
						}

						_isLoaded = true;
					}
				}
			}
		}

		private bool TryGetPIIdentityByName(string name, out PIIdentity piIdentity)
		{
			// Blank names throw even from the string indexer, so "never throws" holds only for
			// non-blank names.
			if (string.IsNullOrWhiteSpace(name))
				throw new ArgumentNullException("name");
			name = AFSupport.TrimString(name);

			lock (_lock)
			{
				// so far not found in local cache, search for it
				if (!_nameCollection.TryGetValue(name, out piIdentity))
				{
					try
					{
						// do a lookup to see if it's in PI
						Identity identity = GetIdentityByName(name);
						if (identity != null)
						{
							// check if we have this in our cache under another name
							IEnumerable<PIIdentity> piIds = _nameCollection
																.Where(piId => piId.ID == identity.ID);
							if (piIds.Count() > 0)
							{
								// rename
								piIdentity = piIds.First();
								// Same ID under a different cached name means the identity was
								// renamed on the server; the key moves before the object is
								// refreshed.
								_nameCollection.ChangeKey(piIdentity, piIdentity.Name, identity.Name);

								// pi id exists, update in place
								PIIdentity.UpdatePIIdentity(identity, ref piIdentity);
							}
							else
							{
								// first time creation
								piIdentity = new PIIdentity(Server, identity);
								_nameCollection.Add(piIdentity);
							}
						}
					}
					catch (OSIsoft.PI.Net.PIObjectNotFoundException)
					{
						piIdentity = null;
						// A name unknown to the server is reported as not found, which makes the
						// string indexer return null rather than throw.
						return false;
					}
					catch (OSIsoft.PI.Net.PIException ex)
					{
						piIdentity = null;
						throw PIException.ConvertToPIException(Server, ex, null);
					}
				}

				// Also reached when the server call returns null without throwing, in which case
				// piIdentity is null despite the true result.
				return true;
			}
		}

		private Dictionary<long, Identity> GetAllIdentities()
		{
			Dictionary<long, Identity> allIdentities = null;

			// The bulk call is tried first; servers that do not support it throw the version
			// exception and the identities are fetched one by one instead.
			try
			{
				allIdentities = GetAllIdentitiesInBulkWithCookie();
			}
			catch (OSIsoft.PI.Net.PIVersionNotSupportedException)
			{
				allIdentities = GetAllIdentitiesInParts();
			}

			return allIdentities;
		}

		private Dictionary<long, Identity> GetAllIdentitiesInParts()
		{
			AutoConnect();

			Dictionary<long, Identity> allIdentities = new Dictionary<long, Identity>();

			try
			{
				// load all identities one-by-one
				foreach (string identityName in Identity.Search(Server.Channel, "*"))
				{
					// Empty names from the search cannot be fetched, so they are logged and
					// skipped rather than failing the whole load.
					if (string.IsNullOrEmpty(identityName))
					{
						if (Diagnostics.AFETWTrace.IsErrorEnabled) Diagnostics.AFETWTrace.WriteWarning(AFSupport.FormatString(Properties.Resources.ERR_PIIdentity_Name_Invalid, System.Array.Empty<object>()), System.Array.Empty<object>());
						continue;
					}

					Identity pId = Identity.Get(Server.Channel, identityName);
					allIdentities.Add(pId.ID, pId);
				}
			}
			catch (OSIsoft.PI.Net.PIException ex)
			{
				throw PIException.ConvertToPIException(Server, ex, null);
			}

			return allIdentities;
		}

		private Dictionary<long, Identity> GetAllIdentitiesInBulkWithCookie()
		{
			AutoConnect();

			Dictionary<long, Identity> allIdentities = new Dictionary<long, Identity>();

			try
			{
				IdentityCollection identities = Identity.GetCollection(Server.Channel, _changeCounter);
				// The server returns null when the stored counter already matches its own, so an
				// unchanged collection costs no rebuild; a counter of 0 is likewise treated as no
				// data. A null result makes Load keep the cache as is and leave the loaded flag
				// untouched.
				if (identities == null || _changeCounter == identities.ChangeCounter || identities.ChangeCounter == 0)
					return null;

				foreach (Identity pId in identities)
				{
					allIdentities.Add(pId.ID, pId);
				}

				// The counter is advanced only after every identity was copied, so a failure
				// partway leaves the old counter and the next load asks for the full set again.
				Interlocked.Exchange(ref _changeCounter, identities.ChangeCounter);
			}
			catch (OSIsoft.PI.Net.PIVersionNotSupportedException)
			{
				// Rethrown unconverted so GetAllIdentities can recognise it and fall back to
				// loading one identity at a time.
				throw;
			}
			catch (OSIsoft.PI.Net.PIException ex)
			{
				throw PIException.ConvertToPIException(Server, ex, null);
			}

			return allIdentities;
		}

		private Identity GetIdentityByName(string name)
		{
			AutoConnect();

			Identity pId = null;

			try
			{
				pId = Identity.Get(Server.Channel, name);
			}
			catch (OSIsoft.PI.Net.PIObjectNotFoundException)
			{
				throw;
			}
			catch (OSIsoft.PI.Net.PIException ex)
			{
				throw PIException.ConvertToPIException(Server, ex, null);
			}

			return pId;
		}

		internal Identity GetIdentityById(long id)
		{
			AutoConnect();

			Identity pId = null;

			try
			{
				// first check to make sure the pi id exists
				if (!Identity.Exists(Server.Channel, id, out Exception ex) && ex != null)
				{
					throw ex;
				}

				try
				{
					var searchFilters = new List<BulkSearchFilter>()
									{
										new BulkSearchFilter(FilterField.ID, id, PIRelationalOperator.Equal)
									};

					// doing the search on a different bulk call avoids an invalid object/parse fail on filter
					var identities = Identity.Search(Server.Channel, searchFilters)
											 .Where(piId => piId.ID == id);

					if (identities.Count() > 0)
						pId = identities.First();
					else
						throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_PI_OBJECT_INVALID, "PIIdentity", id));
				}
				catch (OSIsoft.PI.Net.PIVersionNotSupportedException)
				{
					// Older servers without bulk search fall back to a full one-by-one load just
					// to find this one ID.
					Dictionary<long, Identity> allIdentities = GetAllIdentitiesInParts();

					if (!allIdentities.TryGetValue(id, out pId))
						throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_PI_OBJECT_INVALID, "PIIdentity", id));
				}
			}
			catch (OSIsoft.PI.Net.PIException ex)
			{
				throw PIException.ConvertToPIException(Server, ex, null);
			}

			return pId;
		}

		internal Identity CreateIdentity(PIIdentity piId)
		{
			AutoConnect();

			try
			{
				switch ((IdentityType)piId.IdentityType)
				{
					case IdentityType.User:
						// The user is created with an empty password; a password is set later
						// through its own call.
						using (SecureString tmp = new SecureString()) // don't use piId.Password - don't want to introduce another code path that stores the password
							Identity.CreateUser(Server.Channel, piId.Name, piId.Description, tmp, null,
											piId.IsEnabled, piId.AllowMappings, piId.AllowTrusts, piId.CanDelete, piId.AllowExplicitLogin);
						break;
					case IdentityType.Group:
						Identity.CreateGroup(Server.Channel, piId.Name, piId.Description,
											piId.IsEnabled, piId.AllowMappings, piId.AllowTrusts, piId.CanDelete, piId.AllowExplicitLogin);
						break;
					default:
						Identity.Create(Server.Channel, piId.Name, piId.Description,
											piId.IsEnabled, piId.AllowMappings, piId.AllowTrusts, piId.CanDelete, piId.AllowExplicitLogin);
						break;
				}

				// The server copy is read back by name, since the create calls do not return the
				// stored identity.
				return Identity.Get(Server.Channel, piId.Name); // the returned object is not the same as what was passed in
			}
			catch (OSIsoft.PI.Net.PIException ex)
			{
				throw PIException.ConvertToPIException(Server, ex, null,
																			AFObject.CurrentCultureFormat(Properties.Resources.ERR_PI_Object_Fail_Create, AFIdentity.PIIdentity, piId.Name),
																			true);
			}
		}

		internal void EditIdentity(PIIdentity piId)
		{
			AutoConnect();

			try
			{
				Identity.Edit(Server.Channel, piId.Name, piId.Description,
											piId.IsEnabled, piId.AllowMappings, piId.AllowTrusts, piId.CanDelete, piId.AllowExplicitLogin);
			}
			catch (OSIsoft.PI.Net.PIException ex)
			{
				throw PIException.ConvertToPIException(Server, ex, null,
																			AFObject.CurrentCultureFormat(Properties.Resources.ERR_PI_Object_Fail_Edit, AFIdentity.PIIdentity, piId.Name),
																			true);
			}
		}

		internal void RenameIdentity(string oldName, string newName)
		{
			AutoConnect();

			try
			{
				Identity.Rename(Server.Channel, oldName, newName);
			}
			catch (OSIsoft.PI.Net.PIException ex)
			{
				throw PIException.ConvertToPIException(Server, ex, null,
																			AFObject.CurrentCultureFormat(Properties.Resources.ERR_PI_Object_Fail_Rename, AFIdentity.PIIdentity, oldName, newName),
																			true);
			}
		}

		internal void DeleteIdentity(string idName, bool errorIfNotExistInPI = true)
		{
			AutoConnect();

			try
			{
				Identity.Delete(Server.Channel, idName);
			}
			catch (OSIsoft.PI.Net.PIObjectNotFoundException ex)
			{
				// With errorIfNotExistInPI false, an identity already gone from the server is
				// treated as deleted.
				if(errorIfNotExistInPI) // if not requested don't throw
				{
					throw PIException.ConvertToPIException(Server, ex, null,
																			AFObject.CurrentCultureFormat(Properties.Resources.ERR_PI_Object_Fail_Delete, AFIdentity.PIIdentity, idName),
																			true);
				}
			}
			catch (OSIsoft.PI.Net.PIException ex)
			{
				throw PIException.ConvertToPIException(Server, ex, null,
																			AFObject.CurrentCultureFormat(Properties.Resources.ERR_PI_Object_Fail_Delete, AFIdentity.PIIdentity, idName),
																			true);
			}
		}

		/// <summary>
		/// Should only return null if PI returns a successful result yet the PI identity cannot be retrieved
		/// </summary>
		internal Group GetPIGroup(string idName)
		{
			AutoConnect();

			Group piId = null;

			try
			{
				piId = Group.Get(Server.Channel, idName);
			}
			catch (OSIsoft.PI.Net.PIException ex)
			{
				throw PIException.ConvertToPIException(Server, ex, null);
			}

			return piId;
		}

		/// <summary>
		/// Should only return null if PI returns a successful result yet the PI identity cannot be retrieved
		/// </summary>
		internal User GetPIUser(string idName)
		{
			AutoConnect();

			User piId = null;

			try
			{
				piId = User.Get(Server.Channel, idName);
			}
			catch (OSIsoft.PI.Net.PIException ex)
			{
				throw PIException.ConvertToPIException(Server, ex, null);
			}

			return piId;
		}

		internal void EditPIUser(string idName, string description, IList<String> groups)
		{
			AutoConnect();

			try
			{
				User.Edit(Server.Channel, idName, description, groups);
			}
			catch (OSIsoft.PI.Net.PIException ex)
			{
				throw PIException.ConvertToPIException(Server, ex, null);
			}
		}

		internal void ChangePIUserPassword(string idName, SecureString newPassword, SecureString oldPassword)
		{
			AutoConnect();

			try
			{
				User.ChangePassword(Server.Channel, idName, oldPassword, newPassword);
			}
			catch (OSIsoft.PI.Net.PIException ex)
			{
				throw PIException.ConvertToPIException(Server, ex, null);
			}
		}

		/// <summary>
		/// Adds a new PIIdentity object to this PIIdentities collection, and returns a reference to that PIIdentity object.
		/// </summary>
		/// <param name="name">The PIIdentity name to add.</param>
		/// <param name="type">The PIIdentity type.</param>
		/// <returns>The PIIdentity that was added.</returns>
		/// <remarks>
		/// <para>
		/// This method creates a new instance of PIIdentity, adds it to the PIIdentities collection, and returns a reference to the new PIIdentity object.
		/// It also adds the PIIdentity to the remote PI Server.
		/// </para>
		/// </remarks>
		/// <seealso cref="Add(string, PIIdentityType)"/>
		/// <seealso cref="PIIdentity.Type"/>
		public PIIdentity Add(string name, PIIdentityType type = PIIdentityType.PIIdentity)
		{
			if (string.IsNullOrWhiteSpace(name))
				throw new ArgumentNullException("name");
			name = AFSupport.TrimString(name);

			PIIdentity item = new PIIdentity(name, type);
			Add(item);
			return item;
		}

		/// <summary>
		/// Add the specified PIIdentity object to this PIIdentity collection.
		/// </summary>
		/// <param name="item">The PIIdentity object to add to this PIIdentity collection. The value cannot be null.</param>
		/// <remarks>
		/// <para>
		/// This method adds the PIIdentity object to the PIIdentity collection.
		/// It also adds the PIIdentity to the remote PI Server.
		/// </para>
		/// </remarks>
		/// <seealso cref="Add(string, PIIdentityType)"/>
		/// <exception cref="T:System.InvalidOperationException">
		/// 	<para>This PIIdentity is already a member of this or another PIIdentities collection, or one of the contained names is not unique.</para>
		///		<para>This PIIdentity has been marked for deletion via the <see cref="OSIsoft.AF.Asset.AFObject.Delete"/> method.</para>
		/// </exception>
		internal void Add(PIIdentity item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			lock (_lock)
			{
				// Names are unique keys in the collection, so a second identity with the same name
				// is refused.
				if (!_nameCollection.Contains(item.Name)) // verify this piid is not already in the collection
				{
					// The server is attached before the deleted check and before insertion, so the
					// item always belongs to this server once it is in the collection.
					item.SetPIIdentityServer(this.Server);
					PIIdentity.CheckNullOrDeleted("item", item);
					_nameCollection.Add(item);
					AddChangedEventOnPIServer(item, AFChangeAction.SubObjectAdd);
				}
				else
				{
					throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ALREADY_EXISTS, item.Name));
				}
			}
		}

		/// <summary>
		/// Removes the PIIdentity with the given name from this PIIdentities collection.
		/// </summary>
		/// <param name="name">The name of the PIIdentity to remove from the PIIdentities collection.</param>
		/// <returns>true if the PIIdentity was successfully removed from this PIIdentities collection; otherwise, false. This method also returns false if the node was not found in this collection.</returns>
		/// <remarks>
		/// <para>
		/// This method locates the PIIdentity with the given name in the PIIdentities collection and removes it. 
		/// The comparison of the specified name with an existing name is case-insensitive.
		/// Before this method returns, it marks the PIIdentity as deleted and deletes it from the remote PI Server. 
		/// All references to any removed members of this PIIdentity collection are invalidated and should not be used.
		/// </para>
		/// </remarks>
		public bool Remove(string name)
		{
			if (string.IsNullOrWhiteSpace(name))
				throw new ArgumentNullException("name");
			name = AFSupport.TrimString(name);

			bool removed = false;

			lock (_lock)
			{
				if (_nameCollection.TryGetValue(name, out PIIdentity item))
				{
					if (item != null)
					{
						// delete it from PI Server if it existed
						if (!item.IsNew)
							DeleteIdentity(item.Name, false);

						// remove it from our collection
						removed = _nameCollection.Remove(name);
						// The item is marked deleted and the change event raised after removal, so
						// the object is flagged even if it is still referenced.
						item.IsDeleted = true;
						AddChangedEventOnPIServer(item, AFChangeAction.SubObjectRemove);
					}
				}
			}

			return removed;
		}

		/// <summary>
		/// Removes the PIIdentity from this PIIdentities collection.
		/// </summary>
		/// <param name="item">The PIIdentity object to remove from the PIIdentities collection. The value cannot be null.</param>
		/// <remarks>
		/// <para>
		/// This method locates the specified PIIdentity in the PIIdentities collection and removes it. 
		/// The comparison of the specified name with an existing name is case-insensitive.
		/// Before this method returns, it marks the PIIdentity object as deleted and removes it from the remote PI Server.
		/// All references to any removed members of this PIIdentity collection are invalidated and should not be used.
		/// </para>
		/// </remarks>
		/// <exception cref="ArgumentNullException">The <i>item</i> argument should not be null.</exception>
		public bool Remove(PIIdentity item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			return Remove(item.Name);
		}

		private void AddChangedEventOnPIServer(PIIdentity piId, AFChangeAction action)
		{
			piId.AddChangedEventOnPIServer(action, Server, AFIdentity.PIIdentity, Guid.Empty, Guid.Empty, Server);
		}

		internal bool UpdateNameCollectionKey(PIIdentity piId, string newName)
		{
			lock (_lock)
			{
				// Used when a PIIdentity is renamed, so the name key follows the new name.
				return _nameCollection.ChangeKey(piId, piId.Name, newName);
			}
		}

	}
}
