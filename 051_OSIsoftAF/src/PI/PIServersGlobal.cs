using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using OSIsoft.AF;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.Data;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Properties;
using OSIsoft.PI.Configuration;

namespace OSIsoft.AF.PI
{
	/// <summary>
	/// Represents the default <see cref="T:OSIsoft.AF.PI.PIServers"/> implementation containing a collection of
	/// <see cref="T:OSIsoft.AF.PI.PIServer"/> that correspond to PI Servers known to the operating system.
	/// </summary>
	[DebuggerDisplay("PIServersGlobal Count = {Count}")]
	internal sealed class PIServersGlobal : IList<PIServer>, IAFList, IList, IAFChangedEvent, IDisposable, IPIServerProvider
	{
		#region "Public"

		#region "Events"

		/// <summary>
		/// Occurs when a connection has failed.
		/// </summary>
		public event EventHandler<PIConnectFailedEventArgs> ConnectFailed;

		/// <summary>
		/// Occurs when the PI Server collection has changed.
		/// </summary>
		public event EventHandler<AFChangedEventArgs> Changed;
		#endregion

		#region "Properties"

		/// <summary>
		/// Gets the identity for the <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </summary>
		public AFIdentity Identity
		{
			[DebuggerStepThrough]
			get
			{
				return AFIdentity.PIServers;
			}
		}

		/// <summary>
		/// Gets or sets the default <see cref="T:OSIsoft.AF.PI.PIServer"/>.
		/// </summary>
		public PIServer DefaultPIServer
		{
			get
			{
				return _defaultServer;
			}
			set
			{
				// A default server cannot be cleared through this setter.
				if (value == null)
					throw new ArgumentNullException("DefaultPIServer");

				// Events are queued while the lock is held and raised in finally, outside the
				// lock, even if the body throws.
				bool eventsInit = _eventQueue.InitEventItems();
				try
				{
					lock (_idCollection)
					{
						SetDefaultPIServer(value, true);
					}
				}
				finally
				{
					_eventQueue.RaiseEventItems(eventsInit);
				}
			}
		}
		#endregion

		#region "Get PIServers Count (Count)"

		/// <summary>
		/// Gets the number of elements contained in the <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </summary>
		public int Count
		{
			get
			{
				lock (_idCollection)
					return _idCollection.Count;
			}
		}
		#endregion

		#region ".NET Interfaces"

		#region "ICollection<PIServer>"

		/// <summary>
		/// Copies the entire <see cref="T:OSIsoft.AF.PI.PIServers"/> to a compatible
		/// one-dimensional <see cref="T:System.Array"/>, starting at the specified <paramref name="index"/> of
		/// the target array.
		/// </summary>
		/// <param name="array">
		/// The one-dimensional <see cref="T:System.Array"/> that is the destination of the
		/// <see cref="T:OSIsoft.AF.PI.PIServer"/> elements copied from the <see cref="T:OSIsoft.AF.PI.PIServers"/>. The <see cref="T:System.Array"/> must have
		/// zero-based indexing.
		/// </param>
		/// <param name="index">
		/// The zero-based index in <paramref name="array"/> at which copying begins.
		/// </param>
		public void CopyTo(PIServer[] array, int index)
		{
			lock (_idCollection)
				_idCollection.CopyTo(array, index);
		}

		/// <summary>
		/// Determines the index of a specified item in the <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </summary>
		/// <param name="item">
		/// The object to locate in the <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </param>
		/// <returns>
		/// The index of the item, or -1 if the object is not found.
		/// </returns>
		public int IndexOf(PIServer item)
		{
			lock (_idCollection)
				return _idCollection.IndexOf(item);
		}

		void IList<PIServer>.Insert(int index, PIServer item)
		{
			InsertItem(index, item, true);
		}

		/// <summary>
		/// Gets or sets the element at the specified index in the
		/// <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the element to get or set.
		/// </param>
		PIServer IList<PIServer>.this[int index]
		{
			[DebuggerStepThrough]
			get
			{
				lock (_idCollection)
					return _idCollection[index];
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Gets the element at the specified index in the <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the element to get.
		/// </param>
		public PIServer this[int index]
		{
			[DebuggerStepThrough]
			get
			{
				lock (_idCollection)
					return _idCollection[index];
			}
		}

		/// <summary>
		/// Gets the <see cref="T:OSIsoft.AF.PI.PIServer"/> having the specified <paramref name="name"/> in the
		/// <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </summary>
		/// <param name="name">
		/// The name of the <see cref="T:OSIsoft.AF.PI.PIServer"/> to get.
		/// </param>
		public PIServer this[string name]
		{
			// The lookup order is name, then alias, then host. Only after all three miss, and only
			// when AutoAdd is set, can this getter create a new server, so a read may change the
			// collection and the directory. It returns null when nothing matches and nothing is
			// added.
			get
			{
				name = AFSupport.TrimString(name);
				if (string.IsNullOrEmpty(name))
					return null;

				lock (_idCollection)
				{
					PIServer server;
					if (!_nameCollection.TryGetValue(name, out server) && !_aliasCollection.TryGetValue(name, out server))
					{
						PIServer serverByHost = FindServerByHost(name);
						if (serverByHost != null)
							return serverByHost;

						if (AutoAdd)
						{
							string ErrorMsg;
							string ip = null;
							bool nameIsValid = AFObject.ValidateName(name, out ErrorMsg);
							// With CheckIP set, a name that does not resolve to an address is
							// rejected, and no server is added for it.
							if (nameIsValid && CheckIP)
							{
								ip = AFSupport.CheckIPAddress(name);
								if (string.IsNullOrEmpty(ip))
									nameIsValid = false;
							}

							// If the resolved address equals the address of an existing server's
							// host, the name becomes an alias of that server instead of a new
							// entry.
							if (nameIsValid && !string.IsNullOrEmpty(ip))
							{
								foreach (PIServer srv in _nameCollection)
								{
									try
									{
										string temp = AFSupport.CheckIPAddress(srv.ConnectionInfo.Host);
										if (string.Equals(ip, temp, StringComparison.OrdinalIgnoreCase))
										{
											nameIsValid = false;
											server = srv;
											server.AliasNames.Add(name);
											break;
										}
									}
									catch (Exception ex)
									{
										if (AFETWTrace.IsErrorEnabled)
											AFETWTrace.WriteError(ex);
									}
								}
							}

							if (nameIsValid)
								server = Add(name);
						}
					}
					return server;
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="T:OSIsoft.AF.PI.PIServer"/> having the specified <paramref name="id"/> in the
		/// <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </summary>
		/// <param name="id">
		/// The id of the <see cref="T:OSIsoft.AF.PI.PIServer"/> to get.
		/// </param>
		public PIServer this[Guid id]
		{
			get
			{
				lock (_idCollection)
				{
					PIServer server;
					if (_idCollection.TryGetValue(id, out server))
						return server;

						return null;
				}
			}
		}

		void ICollection<PIServer>.Add(PIServer item)
		{
			InsertItem(-1, item, true);
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="T:OSIsoft.AF.PI.PIServers"/> is read-only.
		/// </summary>
		bool ICollection<PIServer>.IsReadOnly
		{
			get { return ((IList<PIServer>)_idCollection).IsReadOnly; }
		}

		#endregion

		#region "IEnumerable<PIServer>"

		/// <summary>
		/// Returns an enumerator that iterates through the <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.Generic.IEnumerator`1"/> for the
		/// <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </returns>
		public IEnumerator<PIServer> GetEnumerator()
		{
			// Load(false) makes sure the name collection exists. Enumeration follows the name
			// collection, which is the one Sort reorders, while the integer indexer and IndexOf
			// use the id collection.
			Load(false);
			return _nameCollection.GetEnumerator();
		}
		#endregion

		#region "IEnumerable"

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			Load(false);
			return _nameCollection.GetEnumerator();
		}

		#endregion

		#region "IAFList"

		PISystem IAFList.PISystem
		{
			[DebuggerStepThrough]
			get { return null; }
		}

		AFDatabase IAFList.Database
		{
			[DebuggerStepThrough]
			get { return null; }
		}

		AFObject IAFList.Parent
		{
			[DebuggerStepThrough]
			get { return null; }
		}

		AFIdentity IAFList.ItemIdentity
		{
			[DebuggerStepThrough]
			get { return AFIdentity.PIServer; }
		}

		bool IAFList.IsDeleted
		{
			[DebuggerStepThrough]
			get
			{
				return false;
			}
		}

		bool IAFList.SupportsPaging
		{
			[DebuggerStepThrough]
			get { return false; }
		}

		bool IAFList.IsPaging
		{
			[DebuggerStepThrough]
			get { return false; }
		}

		int IAFList.PageSize
		{
			[DebuggerStepThrough]
			get { return int.MaxValue; }
		}

		AFObject IAFList.this[Guid id]
		{
			[DebuggerStepThrough]
			get { return this[id]; }
		}

		AFObject IAFList.this[string name]
		{
			get { return this[name]; }
		}
		#endregion

		#region "IList"

		int IList.Add(object value)
		{
			lock (_idCollection)
			{
				((ICollection<PIServer>)this).Add(value as PIServer);
				// The lock keeps the returned index in step with the item just appended.
				return this.Count - 1;
			}
		}

		bool IList.Contains(object value)
		{
			return ((ICollection<PIServer>)this).Contains(value as PIServer);
		}

		int IList.IndexOf(object value)
		{
			return IndexOf(value as PIServer);
		}

		void IList.Insert(int index, object value)
		{
			((IList<PIServer>)this).Insert(index, value as PIServer);
		}

		bool IList.IsFixedSize
		{
			get
			{
				return ((IList)(this._idCollection)).IsFixedSize;
			}
		}

		bool IList.IsReadOnly
		{
			get
			{
				return ((ICollection<PIServer>)this).IsReadOnly;
			}
		}

		void IList.Remove(object value)
		{
			((ICollection<PIServer>)this).Remove(value as PIServer);
		}

		object IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		#endregion

		#region "ICollection"

		void ICollection.CopyTo(Array array, int index)
		{
			lock (_idCollection)
				((ICollection)_idCollection).CopyTo(array, index);
		}

		bool ICollection.IsSynchronized
		{
			get { return ((ICollection)_idCollection).IsSynchronized; }
		}

		object ICollection.SyncRoot
		{
			get { return ((ICollection)_idCollection).SyncRoot; }
		}
		#endregion

		#endregion

		#region "PIServers Methods"

		/// <summary>
		/// Refreshes the <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </summary>
		/// <param name="refreshConnectedPIServers">
		/// true to refresh the <see cref="T:OSIsoft.AF.PI.PIServer"/> for each item in the
		/// <see cref="T:OSIsoft.AF.PI.PIServers"/> that is connected.
		/// </param>
		public void Refresh(bool refreshConnectedPIServers)
		{
			Load(true);

			if (refreshConnectedPIServers)
			{
				// Load runs first so that servers newly added to the directory are included. Only
				// connected servers are refreshed, in parallel, so Refresh on a server must
				// tolerate concurrent calls for different servers.
				System.Threading.Tasks.Parallel.ForEach(this, srv =>
				{
					if (srv.ConnectionInfo.IsConnected)
						srv.Refresh();
				});
			}
		}

		/// <summary>
		/// Determines whether the <see cref="T:OSIsoft.AF.PI.PIServer"/> having the specified
		/// <paramref name="id"/> is in the <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </summary>
		/// <param name="id">
		/// The <see cref="T:System.Guid"/> of the <see cref="T:OSIsoft.AF.PI.PIServer"/> to locate in
		/// <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </param>
		/// <returns>
		/// true if the object is in the <see cref="T:OSIsoft.AF.PI.PIServers"/>;
		/// false if the object is not in the <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </returns>
		public bool Contains(Guid id)
		{
			lock (_idCollection)
				return _idCollection.Contains(id);
		}

		/// <summary>
		/// Determines whether the <see cref="T:OSIsoft.AF.PI.PIServer"/> having the specified
		/// <paramref name="name"/> is in the <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </summary>
		/// <param name="name">
		/// The name of the <see cref="T:OSIsoft.AF.PI.PIServer"/> to locate in the
		/// <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </param>
		/// <returns>
		/// true if the object is in the <see cref="T:OSIsoft.AF.PI.PIServers"/>;
		/// false if the object is not in the <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </returns>
		public bool Contains(string name)
		{
			lock (_idCollection)
				return _nameCollection.Contains(name);
		}

		/// <summary>
		/// Determines whether the specified <paramref name="item"/> is in the
		/// <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </summary>
		/// <param name="item">
		/// The <see cref="T:OSIsoft.AF.PI.PIServer"/> to locate in the <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </param>
		/// <returns>
		/// true if the object is in the <see cref="T:OSIsoft.AF.PI.PIServers"/>;
		/// false if the object is not in the <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </returns>
		public bool Contains(PIServer item)
		{
			lock (_idCollection)
				return _idCollection.Contains(item);
		}

		/// <summary>
		/// Adds the specified <paramref name="name"/> to the <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// If the specified <paramref name="name"/> already exists in the
		/// <see cref="T:OSIsoft.AF.PI.PIServers"/>, the specified
		/// <see cref="T:OSIsoft.AF.PI.PIServer"/> is returned.
		/// </summary>
		/// <param name="name">
		/// The name of the <see cref="T:OSIsoft.AF.PI.PIServer"/> to add, or
		/// <see cref="T:System.String.Empty"/> to add a unique <see cref="T:OSIsoft.AF.PI.PIServer"/>.
		/// </param>
		public PIServer Add(string name)
		{
			// Validation throws if the name is already in use, and CheckHost throws if another
			// server already has this host. Both checks run before any directory change.
			name = ExpandAndValidateName(name);
			CheckHost(name);

			bool eventsInit = _eventQueue.InitEventItems();
			try
			{
				lock (_idCollection)
				{
					string aliasName = null;
					PIServer server = null;

					// Local-host names are stored under the machine name. The name as given is
					// kept as an alias, so both forms find the same server.
					if (AFSupport.IsLocalHostAddress(name))
					{
						aliasName = name;
						// Use the name of the local machine
						name = Environment.MachineName;

						// When the machine name is already present, that server is reused and only
						// gains the alias.
						if (!_nameCollection.TryGetValue(name, out server))
							server = null;
					}

					if (server == null)
					{
						var connection = CreateConnectionEntity(name);
						
						if (PIDirectoryProvider != null)
						{
							// "Remove" any existing server being overwritten to update the PI directory
							PIDirectoryProvider.RemoveConnection(name);

							try
							{
								PIDirectoryProvider.AddConnection(connection);
							}
							catch (Exception ex)
							{
								string serverName = string.Empty;
								// When the directory reports that the path already exists, the
								// existing server gets this name as an alias and is returned. In
								// that case no entry is added to this collection and no change
								// event is queued. Every other failure is rethrown.
								if (PIException.IsDuplicatePathException(ex, out serverName))
								{
									if (connection != null)
									{
										PIServer srv = PIServer.FindPIServer(serverName);
										srv.AliasNameList.Add(name);
										return srv;
									}
								}
								else
									throw;
							}
						}

						Guid id = OSIsoft.AF.Support.AFGuid.NewGuid(AFIdentity.PIServer);
						server = new PIServer(this, id, string.Empty, name, connection);
						// Events are suppressed here because the add event is queued on the next
						// line. Passing true as well would queue a second add event.
						InsertItem(-1, server, false);

						AddSubObjectChangedEvent(AFChangeAction.SubObjectAdd, server.Identity, server.ID);
					}

					if (!string.IsNullOrEmpty(aliasName))
					{
						server.AliasNameList.Add(aliasName);
					}

					return server;
				}
			}
			finally
			{
				_eventQueue.RaiseEventItems(eventsInit);
			}
		}

		/// <summary>
		/// Removes the <see cref="T:OSIsoft.AF.PI.PIServer"/> having the specified <paramref name="name"/> from the
		/// <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </summary>
		/// <param name="name">
		/// The name of the <see cref="T:OSIsoft.AF.PI.PIServer"/> to remove.
		/// </param>
		[DebuggerStepThrough]
		public bool Remove(string name)
		{
			name = AFSupport.TrimString(name);
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			lock (_idCollection)
			{
				PIServer server;
				// Only primary names are matched. An alias passed here does not remove its server.
				if (_nameCollection.TryGetValue(name, out server))
				{
					return RemoveItem(server, true, false);
				}
			}

			return false;
		}

		/// <summary>
		/// Removes the <see cref="T:OSIsoft.AF.PI.PIServer"/> having the specified <paramref name="id"/> from the
		/// <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </summary>
		/// <param name="id">
		/// The id of the <see cref="T:OSIsoft.AF.PI.PIServer"/> to remove.
		/// </param>
		[DebuggerStepThrough]
		public bool Remove(Guid id)
		{
			lock (_idCollection)
			{
				PIServer server;
				if (_idCollection.TryGetValue(id, out server))
				{
					return RemoveItem(server, true, false);
				}
			}

			return false;
		}

		/// <summary>
		/// Removes the specified <paramref name="item"/> from the
		/// <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </summary>
		/// <param name="item">
		/// The object to remove from the <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </param>
		public bool Remove(PIServer item)
		{
			return RemoveItem(item, true, false);
		}

		/// <summary>
		/// Removes the <see cref="T:OSIsoft.AF.PI.PIServer"/> at the specified <paramref name="index"/>
		/// from the <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </summary>
		/// <param name="index">
		/// The zero-based index of the <see cref="T:OSIsoft.AF.PI.PIServer"/> to remove.
		/// </param>
		public void RemoveAt(int index)
		{
			lock (_idCollection)
			{
				Remove(_idCollection[index]);
			}
		}

		/// <summary>
		/// Removes all items from the <see cref="T:OSIsoft.AF.PI.PIServers"/>.
		/// </summary>
		public void Clear()
		{
			bool eventsInit = _eventQueue.InitEventItems();
			try
			{
				lock (_idCollection)
				{
					var array = new PIServer[this.Count];
					this.CopyTo(array, 0);
					// Iterates over a copy because RemoveItem changes the collection. The default
					// server is always kept, and a single refresh event stands in for the
					// individual removals.
					foreach (PIServer server in array)
					{
						if (server != this.DefaultPIServer)
							RemoveItem(server);
					}
					AddSubObjectChangedEvent(AFChangeAction.SubObjectRefresh, AFIdentity.PIServer, Guid.Empty);
				}
			}
			finally
			{
				_eventQueue.RaiseEventItems(eventsInit);
			}
		}

		/// <summary>
		/// Disconnect all PI connections that are in the global collection.
		/// </summary>
		[DebuggerStepThrough]
		public void DisconnectAll()
		{
			lock (_idCollection)
			{
				foreach (PIServer server in _idCollection)
					server.Disconnect();
			}
		}

		#region "Sort"

		/// <summary>
		/// Sorts the elements in the entire <see cref="T:OSIsoft.AF.PI.PIServers"/>
		/// using the default comparer.
		/// </summary>
		public void Sort()
		{
			lock (_idCollection)
			{
				Load(false);
				_nameCollection.Sort();
			}
		}

		/// <summary>
		/// Sorts the elements in the entire <see cref="T:OSIsoft.AF.PI.PIServers"/>
		/// using the specified <paramref name="comparer"/>.
		/// </summary>
		/// <param name="comparer">
		/// The <see cref="T:System.Collections.Generic.IComparer`1"/> implementation to use
		/// when comparing elements.
		/// </param>
		public void Sort(IComparer<PIServer> comparer)
		{
			lock (_idCollection)
			{
				Load(false);
				_nameCollection.Sort(comparer);
			}
		}

		/// <summary>
		/// Sorts the elements in the entire <see cref="T:OSIsoft.AF.PI.PIServers"/>
		/// using the specified <see cref="T:System.Collections.IComparer"/>.
		/// </summary>
		/// <param name="comparer">
		/// The <see cref="T:System.Collections.IComparer"/> implementation to use when
		/// comparing elements.
		/// </param>
		public void Sort(System.Collections.IComparer comparer)
		{
			this.Sort(0, this.Count, comparer);
		}

		/// <summary>
		/// Sorts the elements in a range of elements in the <see cref="T:OSIsoft.AF.PI.PIServers"/>
		/// using the specified <see cref="T:System.Collections.Generic.IComparer`1"/>.
		/// </summary>
		/// <param name="index">
		/// The zero-based starting index of the range to sort.
		/// </param>
		/// <param name="count">
		/// The length of the range to sort.
		/// </param>
		/// <param name="comparer">
		/// The <see cref="T:System.Collections.Generic.IComparer`1"/> implementation to use
		/// when comparing elements, or null to use the default comparer
		/// <see cref="P:System.Collections.Generic.Comparer`1.Default"/>.
		/// </param>
		public void Sort(int index, int count, IComparer<PIServer> comparer)
		{
			if (index < 0)
				throw new ArgumentOutOfRangeException("index", index, Resources.ERR_MUST_BE_GREATER_THAN_EQUAL_ZERO);
			if (count < 0)
				throw new ArgumentOutOfRangeException("count", count, Resources.ERR_MUST_BE_GREATER_THAN_EQUAL_ZERO);
			// Rejects ranges that go past the end. With Count 5, index 3 and count 3, 5 - 3 = 2 is
			// less than 3, so the call throws.
			if (this.Count - index < count)
				throw new ArgumentException(Resources.ERR_INVALID_OFFSET_LENGTH);


			lock (_idCollection)
			{
				Load(false);
				_nameCollection.Sort(index, count, comparer);
			}
		}

		/// <summary>
		/// Sorts the elements in a range of elements in the <see cref="T:OSIsoft.AF.PI.PIServers"/>
		/// using the specified <see cref="T:System.Collections.IComparer"/>.
		/// </summary>
		/// <param name="index">
		/// The zero-based starting index of the range to sort.
		/// </param>
		/// <param name="count">
		/// The length of the range to sort.
		/// </param>
		/// <param name="comparer">
		/// The <see cref="T:System.Collections.IComparer"/> implementation to use when
		/// comparing elements, or null to use the default comparer
		/// <see cref="P:System.Collections.Generic.Comparer`1.Default"/>.
		/// </param>
		public void Sort(int index, int count, System.Collections.IComparer comparer)
		{
			if (index < 0)
				throw new ArgumentOutOfRangeException("index", index, Resources.ERR_MUST_BE_GREATER_THAN_EQUAL_ZERO);
			if (count < 0)
				throw new ArgumentOutOfRangeException("count", count, Resources.ERR_MUST_BE_GREATER_THAN_EQUAL_ZERO);
			if (this.Count - index < count)
				throw new ArgumentException(Resources.ERR_INVALID_OFFSET_LENGTH);

			lock (_idCollection)
			{
				Load(false);
				_nameCollection.Sort(index, count, comparer);
			}
		}


		#endregion
		#endregion
		#endregion

		#region "PIServer statics"

		private static bool AutoAdd
		{
			[DebuggerStepThrough]
			get { return (PIServers.DirectoryOptions & PISystems.AFDirectoryOptions.AutoAdd) != 0; }
		}

		private static bool CheckIP
		{
			[DebuggerStepThrough]
			get { return (PIServers.DirectoryOptions & PISystems.AFDirectoryOptions.CheckIP) != 0; }
		}

		internal static void AddApplicationID(string appIdentity)
		{
			lock (_applicationIdentifiers)
			{
				if (!_applicationIdentifiers.Contains(appIdentity))
				{
					_applicationIdentifiers.Add(appIdentity);
					// Before the provider exists, the id is only stored and is registered when the
					// provider is created. After that, it is registered at once.
					if (IsInitialized)
					{
						Guid id = Guid.Empty;
						if (Guid.TryParse(appIdentity, out id))
						{
							OSIsoft.PI.Net.ConnectionManager.AddApplicationID(id);
						}
						else
						{
							throw new ArgumentException(Resources.ERR_INVALID_APPLICATION_GUID);
						}
					}
				}
			}
		}

		internal static bool IsInitialized
		{
			// Initialization is tied to the directory provider having been created, not to any
			// server having loaded.
			get { return _directoryProvider != null; }
		}

		/// <summary>
		/// The host defaults to the name, and the port defaults to 5450 when none is given.
		/// </summary>
		internal static ConnectionEntity CreateConnectionEntity(string name, string host = null, int port = 5450)
		{
			var connection = new ConnectionEntity()
			{
				Name = name,
				ServerPath = host ?? name,
				ServerPort = port,
				Binding = new ConnectionBinding()
				{
					SecurityModes = GetPISecurityModes()
				}
			};
			return connection;
		}


		/// <summary>
		/// AllowExplicit is left out of the binding's security modes. Every other configured option
		/// is copied in order.
		/// </summary>
		internal static List<PISecurityMode> GetPISecurityModes()
		{
			var securityModes = new List<PISecurityMode>();
			foreach (var authenticationOption in PIServers.AuthenticationOptions)
			{
				if (authenticationOption != PIAuthenticationOption.AllowExplicit)
					securityModes.Add((PISecurityMode)authenticationOption);
			}
			return securityModes;
		}
		#endregion

		#region "PIServer object"

		internal PISystemsGlobal ParentCollection { get; private set; }

		internal string ExpandAndValidateName(string name)
		{
			name = ExpandUniqueName(name);
			ValidateName(name);
			return name;
		}

		internal string ExpandUniqueName(string name)
		{
			name = AFSupport.TrimString(name);
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			// A trailing "*" asks for a generated unique name. "PIServer*" expands from the base
			// "PIServer", and a bare "*" gives an empty base, which GenerateUniqueName replaces
			// with "PIServer".
			if (name.EndsWith("*", StringComparison.OrdinalIgnoreCase))
			{
				name = GenerateUniqueName(name.Substring(0, name.Length - 1));
			}

			return name;
		}

		/// <summary>
		/// Builds a free name by bumping a trailing number. "Srv09" splits into "Srv" and 9, giving
		/// the template "{0}{1:D2}", so the first candidate is "Srv10". "Srv" has no digits, so the
		/// width defaults to 1 and the first candidate is "Srv1". An empty base becomes "PIServer",
		/// and a base that is still free is returned unchanged.
		/// </summary>
		private string GenerateUniqueName(string name)
		{
			int dex = 0, powerFactor = 1, length = 0;

			if (string.IsNullOrEmpty(name))
				name = "PIServer";

			if (!ContainsNameOrHost(name))
				return name;

			// The Length > 1 guard always leaves at least one character. A name of just "5" is not
			// split, so its first candidate is "51".
			while (name.Length > 1 && char.IsDigit(name[name.Length - 1]))
			{
				dex += (name[name.Length - 1] - '0') * powerFactor;
				powerFactor *= 10;
				length++;
				name = name.Substring(0, name.Length - 1);
			}

			// default length to 1
			if (length == 0)
				length = 1;

			// The digit count sets the zero padding, so the width of the number is kept. Once the
			// number needs more digits than that, the padding no longer limits it: "Srv99" goes on
			// to "Srv100".
			string Template = "{0}{1:D" + length.ToString(CultureInfo.InvariantCulture) + "}";
			string buffer = AFObject.InvariantCultureFormat(Template, name, ++dex);

			// A candidate counts as taken if it matches a name, an alias or a host of any server
			// (see ContainsNameOrHost).
			while (ContainsNameOrHost(buffer))
			{
				buffer = AFObject.InvariantCultureFormat(Template, name, ++dex);
			}

			return buffer;
		}

		internal void ValidateName(string name)
		{
			string message;
			if (!AFObject.ValidateName(name, out message))
				throw new ArgumentException(message, name);
			if (this.Contains(name))
				throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_ALREADY_EXISTS, name));
		}

		internal bool ChangeItemUniqueID(PIServer item, Guid oldId, Guid newId)
		{
			if (_idCollection.Contains(newId))
			{
				_idCollection.RemoveKey(newId);
				return true;
			}
			else
				return _idCollection.ChangeKey(item, oldId, newId);
		}

		internal void ChangeItemName(PIServer item, string oldName, string newName)
		{
			if (string.IsNullOrEmpty(newName))
				throw new ArgumentNullException("newName");
			else
				_nameCollection.ChangeKey(item, oldName, newName);
		}

		/// <summary>
		/// Picks the first other server in enumeration order. Returns null if currentDefault is
		/// null or no other server exists.
		/// </summary>
		internal PIServer FindNewDefaultPIServer(PIServer currentDefault)
		{
			if (currentDefault != null)
			{
				foreach (PIServer srv in this)
				{
                    // found an alternate PIServer object
                    if (!(currentDefault.Equals(srv)))
	                	return srv;
				}
			}

			return null;
		}

		private void SetDefaultPIServer(PIServer newServer, bool raiseEvents)
		{
			// The directory default is written before the field. Both the old and the new server
			// get a change event so listeners can update each of them.
			if (newServer != this.DefaultPIServer)
			{
				PIServer oldServer = this.DefaultPIServer;

				if (PIDirectoryProvider != null)
					PIDirectoryProvider.DefaultServer = newServer?.ConnectionKey;

				_defaultServer = newServer;
				if (raiseEvents)
				{
					if (oldServer != null)
					{
						oldServer.AddChangedEvent(AFChangeAction.Change);
						AddSubObjectChangedEvent(AFChangeAction.SubObjectChange, oldServer.Identity, oldServer.ID);
					}
					if (newServer != null)
					{
						newServer.AddChangedEvent(AFChangeAction.Change);
						AddSubObjectChangedEvent(AFChangeAction.SubObjectChange, newServer.Identity, newServer.ID);
					}
				}
			}
		}

		private void InsertItem(int index, PIServer item, bool raiseEvents)
		{
			if (item == null)
				throw new ArgumentNullException("item");

				bool eventsInit = _eventQueue.InitEventItems();
				try
				{
					lock (_idCollection)
					{
						// ----
						// Add the item to the appropriate dictionaries, etc. 
						// ----

						if (index == -1)
						{
							_idCollection.Add(item);
						}
						else
						{
							_idCollection.Insert(index, item);
						}

						_nameCollection.AddOrUpdate(item);
					}

					if (raiseEvents)
					{
						AddSubObjectChangedEvent(AFChangeAction.SubObjectAdd, item.Identity, item.ID);
					}

				}
				finally
				{
					_eventQueue.RaiseEventItems(eventsInit);
				}
		}

		internal bool RemoveItem(PIServer item, bool raiseEvents = false, bool inLoad = false)
		{
			if(item == null)
				return false;

			bool eventsInit = _eventQueue.InitEventItems();
			try
			{
				lock (_idCollection)
				{
					// inLoad is true when Load removes a server that is already gone from the
					// directory. In that case the last-server guard and the directory update are
					// skipped.
					if (!inLoad)
					{
						// The collection may never be emptied through a normal remove.
						if (this.Count <= 1)
							throw new InvalidOperationException(Resources.ERR_REMOVE_LAST_PISERVER);

						if (PIDirectoryProvider != null)
						{
							// The default moves to another server before the connection is
							// removed, so the directory never keeps a default that points at a
							// deleted connection.
							if (item.Equals(this.DefaultPIServer))
							{
								PIServer newServer = FindNewDefaultPIServer(item);
								SetDefaultPIServer(newServer, raiseEvents);
							}
							PIDirectoryProvider.RemoveConnection(item.ConnectionKey);
						}
					}

					// remove the PIServer
					bool removedItem = _idCollection.Remove(item);
					_nameCollection.Remove(item);
					ClearAliases(item);

					if (raiseEvents)
					{
						AddSubObjectChangedEvent(AFChangeAction.SubObjectRemove, item.Identity, item.ID);
					}
					
					// Returns whether the server was in the id collection. The name and alias
					// entries are cleared either way.
					return removedItem;
				}
			}
			finally
			{
				_eventQueue.RaiseEventItems(eventsInit);
			}
		}

		private void Load(bool force)
		{
			bool eventsInit = _eventQueue.InitEventItems();
			try
			{
				lock (_idCollection)
				{
					// A null name collection means this is the first load. On that pass, add and
					// remove events are not raised (isValid is passed as raiseEvents), so
					// construction produces no change events.
					bool isValid = (_nameCollection != null);

					// Note: intentionally only allocated once per instance
					if (!isValid)
					{
						_nameCollection = new AFBaseNameCollection<PIServer>();
					}

					// Forced or first loads rebuild the collection from the directory. Other calls
					// only make sure the collection exists.
					if (force || !isValid)
					{
						Dictionary<Guid, DBNull> piserverIDs = new Dictionary<Guid, DBNull>();
						Dictionary<string, DBNull> piserverAliases = new Dictionary<string, DBNull>(StringComparer.OrdinalIgnoreCase);
						List<ConnectionEntity> aliasList = new List<ConnectionEntity>();

						if (PIDirectoryProvider != null)
						{
							DomainTable domainTable = PIDirectoryProvider.GetDomainTable();
							IConnectionTable connTable = PIDirectoryProvider.GetConnectionTable();
							ConnectionEntity srvDefault = connTable.Default;
							foreach (var conn in connTable.Connections.Values)
							{
								if (conn != null)
								{
									// A connection with a load error is logged and skipped.
									// Because its id is never recorded, a matching server already
									// in the collection is removed by the cleanup below.
									if (conn.LoadError == null)
									{
										if (PIDirectoryProvider.IsAlias(conn))
											aliasList.Add(conn);
										else
											LoadServer(domainTable, srvDefault, conn, piserverIDs, isValid);
									}
									else
									{
										if(AFETWTrace.IsErrorEnabled)
											AFETWTrace.WriteError(conn.LoadError, true, Resources.ERR_LOAD_PISERVER, conn.Name, conn.LoadError.Message);
									}
								}
							}

							// Aliases are resolved only after every server has loaded, so an alias
							// can point to a server listed later in the table.
							foreach (var alias in aliasList)
							{
								PIServer srv = FindServer(domainTable, alias);
								if (srv != null)
								{
									srv.AliasNameList.AddItem(alias.Name, false, true, false, true); // ignore errors; raise events
									piserverAliases.Add(alias.Name, DBNull.Value);
								}
							}
						}

						// Clear out deleted servers
						var servers = new PIServer[this.Count];
						this.CopyTo(servers, 0);
						foreach (var server in servers)
						{
							if (!piserverIDs.ContainsKey(server.ID))
							{
								RemoveItem(server, isValid, true);
							}
						}

						// Clear out deleted aliases
						var aliases = new string[_aliasCollection.Count];
						_aliasCollection.Keys.CopyTo(aliases, 0);
						foreach (var alias in aliases)
						{
							if (!piserverAliases.ContainsKey(alias))
							{
								PIServer srv;
								if (_aliasCollection.TryGetValue(alias, out srv))
									srv.AliasNameList.RemoveItem(alias, true);
								RemoveAlias(alias);
							}
						}

						// Clear the ConnectionEntity LoadError for all active connections
						foreach (var srv in this)
						{
							srv.ClearFailedServerError();
						}
					}
				}
			}
			finally
			{
				_eventQueue.RaiseEventItems(eventsInit);
			}
		}

		/// <summary>
		/// Works out which server a directory connection stands for: its name (host), the
		/// directory's server ID (broker) and the role of the member it reaches. The ID is the
		/// server ID when the directory knows one; otherwise a server already loaded under that
		/// name keeps its ID, and a new one gets a new ID.
		/// </summary>
		private ServiceEntity DetermineID(DomainTable domainTable, ConnectionEntity connection, out Guid id, out string broker, out string host, out RoleEntity role)
		{
			ServiceEntity service = connection.GetService(domainTable);
			host = connection.Name;
			broker = connection.ServiceUid ?? string.Empty;

			role = service?.CurrentRole;
			if (role == null && service != null)
			{
				foreach (RoleEntity candidate in service.Roles.Values)
				{
					if (candidate?.Host != null && string.Equals(candidate.Host.Path, connection.ServerPath, StringComparison.OrdinalIgnoreCase))
					{
						role = candidate;
						break;
					}
				}
			}

			PIServer existing;
			if (!string.IsNullOrEmpty(broker) && PIServer.TryConvertToServerID(broker, out id))
			{
				if (!_idCollection.TryGetValue(id, out existing) && _nameCollection.TryGetValue(host, out existing))
					id = existing.ID;
			}
			else if (_nameCollection.TryGetValue(host, out existing))
			{
				id = existing.ID;
			}
			else
			{
				id = OSIsoft.AF.Support.AFGuid.NewGuid(AFIdentity.PIServer);
			}
			return service;
		}

		private PIServer FindServer(DomainTable domainTable, ConnectionEntity connection)
		{
			Guid id;
			string broker;
			string host;
			RoleEntity role;
			DetermineID(domainTable, connection, out id, out broker, out host, out role);

			PIServer server;
			// An empty id cannot match, so lookup falls back to the host name in the name
			// collection.
			if (id != Guid.Empty && _idCollection.TryGetValue(id, out server))
			{
				return server;
			}
			else
			{
				_nameCollection.TryGetValue(host, out server);
				return server;
			}
		}

		internal void CheckHost(string host, PIServer currentServer = null)
		{
			PIServer srv = FindServerByHost(host);
			// Passing currentServer lets a server keep or reassign its own host without tripping
			// the duplicate check.
			if (srv != null && !srv.Equals(currentServer))
			{
				throw new ArgumentException(AFSupport.FormatString(Resources.ERR_DUPLICATE_PISERVER_HOST, srv.Name, host));
			}
		}

		private bool ContainsNameOrHost(string name)
		{
			return (Contains(name) || _aliasCollection.ContainsKey(name) || FindServerByHost(name) != null);
		}

		private PIServer FindServerByHost(string host)
		{
			foreach (PIServer srv in _nameCollection)
			{
				if (string.Equals(srv.Host, host, StringComparison.OrdinalIgnoreCase))
					return srv;
			}

			return null;
		}

		private void LoadServer(DomainTable domainTable, ConnectionEntity defaultConnection, ConnectionEntity connection, IDictionary<Guid, DBNull> piserverIDs, bool raiseEvents)
		{
			// First test for a PI Server
			Guid id;
			string broker;
			string host;
			RoleEntity role;
			var service = DetermineID(domainTable, connection, out id, out broker, out host, out role);

			PIServer server;
			if (!_idCollection.TryGetValue(id, out server))
			{
				// New servers are added with events only when this is a reload. A collective
				// service gets a PICollective object.
				server = new PIServer(this, id, broker, host, connection, role);
				InsertItem(-1, server, raiseEvents);

				if (service != null && service.Type == ServiceEntityType.Collective)
				{
					server.Collective = new PICollective(server, id, broker, host, connection);
				}
			}
			else if (server.Collective == null && service != null && service.Type == ServiceEntityType.Collective)
			{
				server.Collective = new PICollective(server, id, broker, host, connection);
				server.Update(broker, host, connection, role, true);
			}
			else if (server.Collective != null && service != null && service.Type != ServiceEntityType.Collective)
			{
				server.Collective = null;
				server.Update(broker, host, connection, role, true);
			}
			else
			{
				server.Update(broker, host, connection, role, true);
			}

			if (!piserverIDs.ContainsKey(id))
			{
				piserverIDs.Add(id, DBNull.Value);
			}

			// Default selection here sets the field directly and queues no default-change events.
			// The directory already holds this default.
			if (connection.Equals(defaultConnection))
			{
				_defaultServer = server;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the collection is in read-only mode.
		/// </summary>
		bool IPIServerProvider.IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the collection is shared.
		/// </summary>
		bool IPIServerProvider.IsShared
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Validates the calling assembly.
		/// </summary>
		/// <param name="piServer">The PI Server sending the request.</param>
		void IPIServerProvider.ValidateCaller(PIServer piServer)
		{
			piServer.CheckConnectingAsSameUser();
		}

		/// <summary>
		/// Get notification when a PI Server has disconnected.
		/// </summary>
		/// <param name="piServer">The PI Server to disconnect.</param>
		void IPIServerProvider.OnDisconnect(PIServer piServer)
		{
			// No-Op
		}

		#endregion

		#region "Supporting Code"

		#region "AF Configuration"

		internal static IDirectoryProvider DirectoryProvider
		{
			get
			{
				// Double-checked lazy creation under the identifiers lock. Application ids that
				// were queued before creation are registered here.
				if (_directoryProvider == null)
				{
					lock (_applicationIdentifiers)
					{
						if (_directoryProvider == null)
						{
							_directoryProvider = new PISDKRegistryDirectoryProvider();
							foreach (var appIdentity in _applicationIdentifiers)
							{
								Guid id = Guid.Empty;
								if (Guid.TryParse(appIdentity, out id))
								{
									OSIsoft.PI.Net.ConnectionManager.AddApplicationID(id);
								}
								else
								{
									throw new ArgumentException(Resources.ERR_INVALID_APPLICATION_GUID);
								}
							}

						}
					}
				}

				return _directoryProvider;
			}
		}

		internal static IPIDirectoryProvider PIDirectoryProvider
		{
			get { return DirectoryProvider as IPIDirectoryProvider; }
		}

		internal static ConnectionEntity GetConnection(string key)
		{
			if (!string.IsNullOrEmpty(key) && PIDirectoryProvider != null)
				return PIDirectoryProvider.GetConnection(key);
			else
				return null;
		}

		internal static ServiceEntity GetServer(ConnectionEntity connection)
		{
			if (connection != null)
				return PIDirectoryProvider.GetService(connection);
			else
				return null;
		}

		// Use a specified private list for Application identifiers.
		// Should contain Application GUIDs as strings.
		private static readonly List<string> _applicationIdentifiers = new List<string>();

		private static IDirectoryProvider _directoryProvider;
		#endregion

		#region "Events"

		#region "Sub-Object Changed Event"

		private void AddSubObjectChangedEvent(AFChangeAction action, AFIdentity identity, Guid id)
		{
			// Nothing is queued when no handler is attached, so changes made with no subscribers
			// raise nothing later.
			if (_eventQueue.EventsEnabled == false)
				return;

			if (Changed == null)
				return;

			var eventArgs = new AFChangedEventArgs(action, identity, id, Guid.Empty);
			_eventQueue.AddEvent(this, eventArgs);
		}
		#endregion

		#region "Raise Event"

		internal void RaiseConnectFailed(AFETWTraceBuffer buffer, PIConnectFailedEventArgs e)
		{
			// The handler is copied to a local so it cannot become null between the check and the
			// call. Each call passes a new PIServers wrapper as the sender.
			EventHandler<PIConnectFailedEventArgs> eventHandler = ConnectFailed;
			if (eventHandler != null)
			{
				if (buffer != null)
					AFETWTrace.WriteEvents(buffer, NonTranslatable.ETW_PICONNECTFAILED_EVENT, eventHandler.GetInvocationList());

				eventHandler(new PIServers(this), e);
			}
		}

		internal void RaiseChanged(AFETWTraceBuffer buffer, AFChangedEventArgs e)
		{
			EventHandler<AFChangedEventArgs> eventHandler = Changed;
			if (eventHandler != null)
			{
				if (buffer != null)
					AFETWTrace.WriteEvents(buffer, NonTranslatable.ETW_CHANGED_EVENT, eventHandler.GetInvocationList());

				eventHandler(new PIServers(this), e);
			}
		}
		#endregion

		#region "ConnectionFailedOccurredEvent"

		internal bool IsConnectFailedEventsEnabled
		{
			get
			{
				return (this.ConnectFailed != null);
			}
		}
		#endregion

		#endregion

		#region "Aliases"

		internal bool AddAlias(string aliasName, PIServer server, bool ignoreErrors = false, bool forceAdd = false)
		{
			lock (_idCollection)
			{
				PIServer serv;
				// An alias that already exists is left alone when ignoreErrors is set or it
				// already points here, and the method returns false. With forceAdd it is moved to
				// the new server. Otherwise an exception is thrown.
				if (_aliasCollection.TryGetValue(aliasName, out serv))
				{
					if (ignoreErrors || server.Equals(serv))
						return false;
					else if (!forceAdd)
						throw new ArgumentException(
							AFSupport.FormatString(Resources.ERR_ALIAS_ALREADY_EXISTS,
							aliasName, serv.FriendlyName(true, false)));
				}

				_aliasCollection[aliasName] = server;
				return true;
			}
		}

		internal void RemoveAlias(string aliasName)
		{
			lock (_idCollection)
			{
				// ignore aliases not in dictionary
				if (_aliasCollection.ContainsKey(aliasName))
					_aliasCollection.Remove(aliasName);
			}
		}

		internal void ClearAliases(PIServer server)
		{
			if (server == null) return;

			lock (_idCollection)
			{
				List<string> keys = new List<string>();
				foreach (var kvp in _aliasCollection)
				{
					if (kvp.Value == server)
						keys.Add(kvp.Key);
				}

				foreach (var key in keys)
				{
					_aliasCollection.Remove(key);
				}
			}
		}
		#endregion

		#region "PIServerCollection"

		private AFBaseNameCollection<PIServer> _nameCollection;
		private AFBaseGuidCollection<PIServer> _idCollection = new AFBaseGuidCollection<PIServer>();
		private PIServer _defaultServer;
		private Dictionary<string, PIServer> _aliasCollection = new Dictionary<string, PIServer>(StringComparer.OrdinalIgnoreCase);
		#endregion

		#region "Constructor"

		internal PIServersGlobal(PISystemsGlobal systems)
		{
			this.ParentCollection = systems;
			// The first load runs in the constructor, so a new instance reflects the directory at
			// once.
			Load(true);
		}

		/// <summary>
		/// Gets the <see cref="T:OSIsoft.AF.PI.PIServersGlobal"/>.
		/// </summary>
		public static PIServersGlobal GetPIServers(PISystem system)
		{
			return GetPIServers(system != null ? system.ParentCollection : null);
		}

		/// <summary>
		/// Gets the <see cref="T:OSIsoft.AF.PI.PIServersGlobal"/>.
		/// </summary>
		public static PIServersGlobal GetPIServers(PISystems systems)
		{
			return GetPIServers(systems != null ? systems.PISystemsGlobal : null);
		}

		/// <summary>
		/// Gets the <see cref="T:OSIsoft.AF.PI.PIServersGlobal"/>.
		/// </summary>
		public static PIServersGlobal GetPIServers(PISystemsGlobal systems)
		{
			// A null argument yields a separate new instance, not a shared one.
			return (systems != null) ? systems.PIServers : new PIServersGlobal(systems);
		}
		#endregion

		#region "IDisposable"

		/// <summary>
		/// Finalize the object
		/// </summary>
		~PIServersGlobal()
		{
			this.CleanUp(false);
		}

		/// <summary>
		/// Implement dispose pattern for IDisposable
		/// </summary>
		public void Dispose()
		{
			this.CleanUp(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Implement dispose pattern for IDisposable
		/// </summary>
		private void CleanUp(bool disposing)
		{
			if (!_isDisposed)
			{
				try
				{
					// The flag is set first so repeated Dispose or finalizer calls do nothing.
					// Exceptions are swallowed because this may run on the finalizer thread.
					_isDisposed = true;
					if (disposing)
					{
						// free other state (managed objects).
						var eventQueue = _eventQueue as IDisposable;
						if (eventQueue != null)
						{
							eventQueue.Dispose();
							_eventQueue = null;
						}
					}
				}
				catch
				{
					// Do not throw exception in this pattern
				}
			}
		}

		private bool _isDisposed;
		#endregion

		private AFEventQueue _eventQueue = new AFEventQueue();

		#endregion
	}
}
