using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
	/// <summary>
	/// This class contains information about a single trust relationship on a PI Server.
	/// </summary>
	public partial class Trust : IEquatable<Trust>
	{
		/// <summary>
		/// Fields are assigned only by the constructors and by the parser; no public member changes
		/// a trust after it is built.
		/// </summary>
		private string _name;
		/// <summary>
		/// The ID is never set by either public constructor, so it stays 0 until the trust is
		/// parsed from server data.
		/// </summary>
		private long _id;
		private string _description;
		private string _identity;
		private string _domain;
		private string _osUser;
		private string _applicationName;
		private string _networkHost;
		private IPAddress _ipAddress;
		private IPAddress _netMask;
		/// <summary>
		/// Null means the caller did not specify enabled state, which lets the trust be sent to
		/// servers that predate the IsEnabled flag.
		/// </summary>
		private bool? _isEnabled;

		/// <summary>
		/// Creates a new trust.
		/// </summary>
		/// <param name="name">Name. Must be unique.
		/// Must be 1 to 16 alphanumeric characters or symbols. Cannot contain forward and back slashes or globbing symbols.
		/// Cannot be any globbing string.
		/// Cannot be the same as a trust name.</param>
		/// <param name="description">Describes the trust.
		/// Must contain only alphanumeric characters in UTF-16 encoding.
		/// 1023 character max limit.</param>
		/// <param name="identity">Logon id for a Windows type user to be trusted.
		/// Must be 1 to 32 alphanumeric characters.
		/// May not contain forward and back slashes or globbing symbols.
		/// Cannot be any globbing string.
		/// Can be empty if a network host, network address or application name is used</param>
		/// <param name="domain">The domain to be trusted.
		/// Must be 1 to 12 alphanumeric characters.
		/// Cannot be any globbing string.
		/// May not contain forward or backward slashes.
		/// May be empty.</param>
		/// <param name="osUser">Specifies the OS user attribute for the trust.
		/// Specifies the "run as" user for the trust user process.
		/// Must be 1 to 32 alphanumeric characters.
		/// Cannot be any globbing string.
		/// May not contain forward or backward slashes.
		/// May be empty.</param>
		/// <param name="applicationName">Restricts the trust to this application.
		/// Must be 1 to 32 alphanumeric characters.
		/// Cannot be any globbing string.
		/// May not contain forward or backward slashes.
		/// May be empty.</param>
		/// <param name="networkHost">Restricts the trust to this host identified by name.
		/// Must be 1 to 32 characters.
		/// May not contain forward or backward slashes or globbing symbols.
		/// Cannot contain any globbing string.	
		/// IP4/6 address format and colon(s) not allowed.
		/// May be empty.</param>
		/// <param name="ipAddress">Restricts the trust to this host identified by its IP address or subnet, if netMask is spcecified.
		/// May be empty.</param>
		/// <param name="netMask">Restricts the IP address host to a subset of hosts.
		/// May be empty.</param>
		/// <param name="isEnabled">A value indicating whether the trust is enabled.</param>
		public Trust(string name, string description, string identity, string domain, string osUser, string applicationName, string networkHost, IPAddress ipAddress, IPAddress netMask, [MarshalAs(UnmanagedType.U1)] bool isEnabled)
		{
			// Name and identity are the only fields checked here; every other field may be null
			// and is passed to the server unchanged.
			if (name == null)
				throw new ArgumentNullException("name");

			if (identity == null)
				throw new ArgumentNullException("identity");

			_name = name;
			_description = description;
			_identity = identity;
			_domain = domain;
			_osUser = osUser;
			_applicationName = applicationName;
			_networkHost = networkHost;
			_ipAddress = ipAddress;
			_netMask = netMask;
			// Assigning a bool here always gives _isEnabled a value, so the IsEnabled version
			// check applies to every trust built by this overload.
			_isEnabled = isEnabled;
		}

		/// <summary>
		/// Creates a new trust.
		/// </summary>
		/// <param name="name">Name. Must be unique.
		/// Must be 1 to 16 alphanumeric characters or symbols. Cannot contain forward and back slashes or globbing symbols.
		/// Cannot be any globbing string.
		/// Cannot be the same as a trust name.</param>
		/// <param name="description">Describes the trust.
		/// Must contain only alphanumeric characters in UTF-16 encoding.
		/// 1023 character max limit.</param>
		/// <param name="identity">Logon id for a Windows type user to be trusted.
		/// Must be 1 to 32 alphanumeric characters.
		/// May not contain forward and back slashes or globbing symbols.
		/// Cannot be any globbing string.
		/// Can be empty if a network host, network address or application name is used</param>
		/// <param name="domain">The domain to be trusted.
		/// Must be 1 to 12 alphanumeric characters.
		/// Cannot be any globbing string.
		/// May not contain forward or backward slashes.
		/// May be empty.</param>
		/// <param name="osUser">Specifies the OS user attribute for the trust.
		/// Specifies the "run as" user for the trust user process.
		/// Must be 1 to 32 alphanumeric characters.
		/// Cannot be any globbing string.
		/// May not contain forward or backward slashes.
		/// May be empty.</param>
		/// <param name="applicationName">Restricts the trust to this application.
		/// Must be 1 to 32 alphanumeric characters.
		/// Cannot be any globbing string.
		/// May not contain forward or backward slashes.
		/// May be empty.</param>
		/// <param name="networkHost">Restricts the trust to this host identified by name.
		/// Must be 1 to 32 characters.
		/// May not contain forward or backward slashes or globbing symbols.
		/// Cannot contain any globbing string.	
		/// IP4/6 address format and colon(s) not allowed.
		/// May be empty.</param>
		/// <param name="ipAddress">Restricts the trust to this host identified by its IP address or subnet, if netMask is spcecified.
		/// May be empty.</param>
		/// <param name="netMask">Restricts the IP address host to a subset of hosts.
		/// May be empty.</param>
		public Trust(string name, string description, string identity, string domain, string osUser, string applicationName, string networkHost, IPAddress ipAddress, IPAddress netMask)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			if (identity == null)
				throw new ArgumentNullException("identity");

			_name = name;
			_description = description;
			_identity = identity;
			_domain = domain;
			_osUser = osUser;
			_applicationName = applicationName;
			_networkHost = networkHost;
			_ipAddress = ipAddress;
			// _isEnabled is left null, so MinimumServerVersionIsEnabledCheck never rejects a trust
			// built by this overload.
			_netMask = netMask;
		}

		/// <summary>
		/// Needed by the parser, which fills the fields directly.
		/// </summary>
		private Trust()
		{
		}

		/// <summary>
		/// Trust operations on servers older than 3.4.375 are refused on the client before any
		/// request is sent.
		/// </summary>
		static readonly Version _minimumSupportedVersion = new Version(3, 4, 375);
		static void MinimumServerVersionCheck(ClientChannel channel)
		{
			// A server version equal to new Version() (0.0) is treated as unknown and let through
			// rather than rejected.
			if (channel.ServerVersion < _minimumSupportedVersion && channel.ServerVersion != new Version())
				throw new PIVersionNotSupportedException(
					string.Format(
						"Trust operations are not supported on pre-{0} servers.  " +
						"The server you are operating against is {1}.",
						_minimumSupportedVersion,
						channel.ServerVersion),
					_minimumSupportedVersion);
		}

		static readonly Version _minimumSupportedIsEnabledVersion = new Version(3, 4, 380);
		static void MinimumServerVersionIsEnabledCheck(ClientChannel channel, Trust trust)
		{
			// A trust whose enabled state is unset passes on any server version, since nothing
			// about the flag is sent.
			if (trust._isEnabled.HasValue && channel.ServerVersion < _minimumSupportedIsEnabledVersion &&
				channel.ServerVersion != new Version())
				throw new PIVersionNotSupportedException(
					string.Format(
						"The IsEnabled flag on trusts is not supported on pre-{0} servers.  " +
						"The server you are operating against is {1}.",
						_minimumSupportedIsEnabledVersion,
						channel.ServerVersion),
					_minimumSupportedIsEnabledVersion);
		}

		static void MinimumServerVersionBulkAccessCheck(ClientChannel channel)
		{
			// Bulk operations follow the shared bulk table minimum, not the trust-specific one, so
			// the two limits can differ.
			if (channel.ServerVersion < PIGTableBulk<TrustCollection, Trust>.MinimumSupportedVersion &&
				channel.ServerVersion != new Version())
				throw new PIVersionNotSupportedException(
					string.Format(
						"Bulk trust operations are not supported on pre-{0} servers.  " +
						"The server you are operating against is {1}.",
						PIGTableBulk<TrustCollection, Trust>.MinimumSupportedVersion,
						channel.ServerVersion),
					PIGTableBulk<TrustCollection, Trust>.MinimumSupportedVersion);
		}

		/// <summary>
		/// Gets the name of the trust.
		/// </summary>
		public string Name { get { return _name; } }
		/// <summary>
		/// Gets the ID of the trust.
		/// </summary>
		public long ID { get { return _id; } }
		/// <summary>
		/// Gets the description of the trust.
		/// </summary>
		public string Description { get { return _description; } }
		/// <summary>
		/// Gets the security identity (login username) of the trust.
		/// </summary>
		public string Identity { get { return _identity; } }
		/// <summary>
		/// Gets the Windows authentication domain of the trust.
		/// </summary>
		public string Domain { get { return _domain; } }
		/// <summary>
		/// Gets the OS user of the trust.
		/// </summary>
		public string OSUser { get { return _osUser; } }
		/// <summary>
		/// Gets the name of the application for which the trust is authorized.
		/// </summary>
		public string ApplicationName { get { return _applicationName; } }
		/// <summary>
		/// Gets the network host name for which the trust is authorized.
		/// </summary>
		public string NetworkHost { get { return _networkHost; } }
		/// <summary>
		/// Gets the IP address for which the trust is authorized.
		/// </summary>
		public IPAddress IPAddress { get { return _ipAddress; } }

		/// <summary>
		/// Gets the network mask for which the trust is authorized.
		/// </summary>
		public IPAddress NetMask { get { return _netMask; } }

		/// <summary>
		/// Gets a value indicating whether the trust is enabled.
		/// </summary>
		public bool? IsEnabled { get { return _isEnabled; } }

		/// <summary>See base member</summary>
		public override int GetHashCode()
		{
			// Only the ID is hashed, which matches Equals: equal trusts have equal IDs. Trusts not
			// yet read from the server all have ID 0 and share one hash bucket.
			return _id.GetHashCode();
		}

		/// <summary>See base member</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Equals(Trust other)
		{
			if (other == null)
				return false;

			if (Object.ReferenceEquals(this, other))
				return true;

			// Every field takes part, including ID, so a locally built trust (ID 0) never equals
			// the same trust read back from the server.
			return
				_id == other._id &&
				_isEnabled == other._isEnabled &&
				_name == other._name &&
				_identity == other._identity &&
				Object.Equals(_ipAddress, other._ipAddress) &&
				Object.Equals(_netMask, other._netMask) &&
				Object.Equals(_networkHost, other._networkHost) &&
				Object.Equals(_applicationName, other._applicationName) &&
				Object.Equals(_domain, other._domain) &&
				Object.Equals(_osUser, other._osUser) &&
				Object.Equals(_description, other._description);
		}

		/// <summary>See base member</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Equals(object other)
		{
			if (other == null)
				return false;

			if (Object.ReferenceEquals(this, other))
				return true;

			// A non-Trust argument becomes null here, and the typed Equals then returns false.
			Trust casted = other as Trust;
			return Equals(casted);
		}

		/// <summary>
		/// Returns a NameTable of all trusts on the server.
		/// </summary>
		/// <param name="channel">The channel to be used for communicating with the PI Server. If the object was retrieved with
		/// one connection string and must be communicated with on another host, create a PIServer object using the new
		/// connection string and use the PIServer.Channel property.</param>
		/// <param name="id">The unique id of the trust passed in by the framework.</param>
		/// <returns>NameTable of all trusts on the server.</returns>
		public static NameTable GetNameTable(ClientChannel channel, long id)
		{
			if (channel == null)
				throw new ArgumentNullException(Nonlocalizable.Channel);

			// This lookup by ID skips MinimumServerVersionCheck, unlike the lookup by name.
			return PIGTable<Trust>.GetNameTable(channel, id, PITBLENUM.TRN_TYPE);
		}

		/// <summary>
		/// Returns a NameTable containing the properties of the trust on the server.
		/// </summary>
		/// <param name="channel">The channel to be used for communicating with the PI Server. If the object was retrieved with
		/// one connection string and must be communicated with on another host, create a PIServer object using the new
		/// connection string and use the PIServer.Channel property.</param>
		/// <param name="name">The name of the trust on the server.</param>
		/// <returns>NameTable of properties on the server.</returns>
		public static NameTable GetNameTable(ClientChannel channel, string name)
		{
			if (channel == null)
				throw new ArgumentNullException(Nonlocalizable.Channel);
			if (name == null)
				throw new ArgumentNullException("name");

			MinimumServerVersionCheck(channel);

			return PIGTable<Trust>.GetNameTable(channel, name, PITBLENUM.TRN_TYPE);
		}

		/// <summary>
		/// Returns all trusts on the server at or newer than the given change counter.
		/// </summary>
		/// <param name="channel">The channel to be used for communicating with the PI Server. If the object was retrieved with
		/// one connection string and must be communicated with on another host, create a PIServer object using the new
		/// connection string and use the PIServer.Channel property.</param>
		/// <param name="changeCounter">The change counter of the collection.
		/// Pass in a value of 0 to retrieve all trusts.</param>
		/// <returns>A collection of trusts indicating the server's current state.
		/// <para>Can be null. If this is the case, there were no new or removed trusts that match the collection's filter.
		/// Check both ChangeCounter and to determine whether collection is null or simply needs to be refreshed.</para></returns>
		public static TrustCollection GetCollection(
			ClientChannel channel,
			long changeCounter)
		{
			if (channel == null)
				throw new ArgumentNullException(Nonlocalizable.Channel);

			MinimumServerVersionBulkAccessCheck(channel);

			// changeCounter is passed by ref and comes back holding the server's counter; that
			// value is stored on the collection so Refresh can ask for changes only.
			TrustCollection items = PIGTableBulk<TrustCollection, Trust>.Get(
				channel,
				ref changeCounter,
				PITBLENUM.TRN_TYPE,
				_parseVariantTable);

			// Null means nothing changed since changeCounter, so there is no collection to stamp
			// with the channel and counter.
			if (items != null)
			{
				items._channel = channel;
				items._changeCounter = changeCounter;
			}

			return items;
		}

		/// <summary>
		/// Returns all trusts on the server at or newer than the given change counter.
		/// </summary>
		/// <param name="channel">The channel to be used for communicating with the PI Server. If the object was retrieved with
		/// one connection string and must be communicated with on another host, create a PIServer object using the new
		/// connection string and use the PIServer.Channel property.</param>
		/// <returns>A collection of trusts indicating the server's current state.
		/// <para>Can be null. If this is the case, there were no new or removed trusts that match the collection's filter.
		/// Check both ChangeCounter and to determine whether collection is null or simply needs to be refreshed.</para></returns>
		public static TrustCollection GetCollection(ClientChannel channel)
		{
			if (channel == null)
				throw new ArgumentNullException(Nonlocalizable.Channel);

			MinimumServerVersionBulkAccessCheck(channel);

			// A counter of 0 asks for every trust.
			return GetCollection(channel, 0);
		}

		/// <summary>
		/// Returns a trust with the specified name.
		/// </summary>
		/// <param name="channel">The channel to be used for communicating with the PI Server. If the object was retrieved with
		/// one connection string and must be communicated with on another host, create a PIServer object using the new
		/// connection string and use the PIServer.Channel property.</param>
		/// <param name="name">The unique name of the trust.</param>
		/// <returns>The trust.</returns>
		public static Trust Get(ClientChannel channel, string name)
		{
			if (channel == null)
				throw new ArgumentNullException(Nonlocalizable.Channel);
			if (name == null)
				throw new ArgumentNullException("name");

			MinimumServerVersionCheck(channel);

			return PIGTable<Trust>.Get(channel, name, PITBLENUM.TRN_TYPE, _parseVariantTable);
		}

		/// <summary>
		/// Returns all trusts on the server that match the search from.
		/// </summary>
		/// <remarks>
		/// If reusing a BulkSearchFilter instance from one Search operation to another, first call
		/// <see cref="BulkSearchFilter.Reset"/> method on the instance.
		/// <para>
		/// Unlike <see cref="GetCollection(ClientChannel,long)"/>, if <see cref="TrustCollection.Refresh"/>
		/// is then called on the results of Search, it will apply the search filter.  Calling Refresh will re-issue
		/// the query to obtain the latest values from the server using a full load instead of a delta on the previous
		/// results.
		/// </para></remarks>
		/// <param name="channel">The channel to be used for communicating with the PI Server. If the object was retrieved with
		/// one connection string and must be communicated with on another host, create a PIServer object using the new
		/// connection string and use the PIServer.Channel property.</param>
		/// <param name="filter">Limits the search result to items that match the specified filter.</param>
		/// <returns>A collection of trusts indicating the server's current state that matched the provided filter.
		/// <para>Can be null.</para></returns>
		public static TrustCollection Search(ClientChannel channel, IEnumerable<BulkSearchFilter> filter)
		{
			if (channel == null)
				throw new ArgumentNullException(Nonlocalizable.Channel);
			if (filter == null)
				throw new ArgumentNullException("filter");

			MinimumServerVersionBulkAccessCheck(channel);

			TrustCollection items;
			// Search always starts from counter 0, so it returns a full result rather than a
			// delta.
			long changeCounter = 0;
			items = PIGTableBulk<TrustCollection, Trust>.Search(
				channel,
				ref changeCounter,
				filter,
				PITBLENUM.TRN_TYPE,
				_parseVariantTable);

			if (items != null)
			{
				items._channel = channel;
				items._changeCounter = changeCounter;
				// Keeping the filter makes a later Refresh re-run this search as a full load
				// instead of a delta.
				items._searchFilter = filter;
			}

			return items;
		}

		/// <summary>
		/// Returns all currently named trusts that match the wildcard.
		/// </summary>
		/// <remarks>Note: Due to performance implications, prefer the use of
		/// <see cref="GetCollection(ClientChannel, long)"/> or <see cref="Search(ClientChannel, IEnumerable{BulkSearchFilter})"/>
		/// when possible.</remarks>
		/// <param name="channel">The channel to be used for communicating with the PI Server. If the object was retrieved with
		/// one connection string and must be communicated with on another host, create a PIServer object using the new
		/// connection string and use the PIServer.Channel property.</param>
		/// <param name="wildcard">Filter the result set by the supplied wildcard expression.</param>
		/// <returns>List of names.</returns>
		public static IList<string> Search(ClientChannel channel, string wildcard)
		{
			if (channel == null)
				throw new ArgumentNullException(Nonlocalizable.Channel);

			MinimumServerVersionCheck(channel);

			// wildcard is not checked for null here; it is passed to the server lookup as it
			// stands.
			return PIGTable<Trust>.Search(channel, wildcard, PITBLENUM.TRN_TYPE);
		}

		/// <summary>
		/// The conversion delegate is cached once so Create and Edit do not build a new one on
		/// every call.
		/// </summary>
		static ToVariantTableDelegate<Trust> _toVariantTable = ToVariantTable;

		/// <summary>
		/// Creates a trust.
		/// </summary>
		/// <param name="channel">The channel to be used for communicating with the PI Server. If the object was retrieved with
		/// one connection string and must be communicated with on another host, create a PIServer object using the new
		/// connection string and use the PIServer.Channel property.</param>
		/// <param name="trust">The trust to create.</param>
		public static void Create(ClientChannel channel, Trust trust)
		{
			if (channel == null)
				throw new ArgumentNullException(Nonlocalizable.Channel);
			if (trust == null)
				throw new ArgumentNullException("trust");

			MinimumServerVersionCheck(channel);
			// Runs after the general check, so an old server is reported with the general message
			// first.
			MinimumServerVersionIsEnabledCheck(channel, trust);

			PIGTable<Trust>.Create(channel, trust, PITBLENUM.TRN_TYPE, _toVariantTable);
		}

		/// <summary>
		/// Creates a new trust with the specified parameters.
		/// </summary>
		/// <param name="channel">The channel to be used for communicating with the PI Server. If the object was retrieved with
		/// one connection string and must be communicated with on another host, create a PIServer object using the new
		/// connection string and use the PIServer.Channel property.</param>
		/// <param name="name">Trust name.</param>
		/// <param name="description">Describes the trust.</param>
		/// <param name="identity">Windows authentication identity (username).</param>
		/// <param name="domain">The Windows domain against which to authenticate.</param>
		/// <param name="osUser">The OS username.</param>
		/// <param name="applicationName">The associated applicaiton name.</param>
		/// <param name="networkHost">The network hostname.</param>
		/// <param name="ipAddress">The IP Address.</param>
		/// <param name="netMask">The network mask.</param>
		/// <param name="isEnabled">A value indicating whether the trust is enabled.</param>
		public static void Create(ClientChannel channel, string name, string description, string identity, string domain, string osUser, string applicationName, string networkHost, IPAddress ipAddress, IPAddress netMask, [MarshalAs(UnmanagedType.U1)] bool isEnabled)
		{
			if (channel == null)
				throw new ArgumentNullException(Nonlocalizable.Channel);
			if (name == null)
				throw new ArgumentNullException("name");
			if (identity == null)
				throw new ArgumentNullException("identity");

			MinimumServerVersionCheck(channel);

			// The trust is built before the IsEnabled check because the check reads the trust's
			// _isEnabled field.
			Trust toAdd = new Trust(name, description, identity, domain, osUser, applicationName, networkHost, ipAddress, netMask, isEnabled);
			MinimumServerVersionIsEnabledCheck(channel, toAdd);
			PIGTable<Trust>.Create(channel, toAdd, PITBLENUM.TRN_TYPE, _toVariantTable);
		}

		/// <summary>
		/// Creates a new trust with the specified parameters.
		/// </summary>
		/// <param name="channel">The channel to be used for communicating with the PI Server. If the object was retrieved with
		/// one connection string and must be communicated with on another host, create a PIServer object using the new
		/// connection string and use the PIServer.Channel property.</param>
		/// <param name="name">Trust name.</param>
		/// <param name="description">Describes the trust.</param>
		/// <param name="identity">Windows authentication identity (username).</param>
		/// <param name="domain">The Windows domain against which to authenticate.</param>
		/// <param name="osUser">The OS username.</param>
		/// <param name="applicationName">The associated applicaiton name.</param>
		/// <param name="networkHost">The network hostname.</param>
		/// <param name="ipAddress">The IP Address.</param>
		/// <param name="netMask">The network mask.</param>
		public static void Create(ClientChannel channel, string name, string description, string identity, string domain, string osUser, string applicationName, string networkHost, IPAddress ipAddress, IPAddress netMask)
		{
			if (channel == null)
				throw new ArgumentNullException(Nonlocalizable.Channel);
			if (name == null)
				throw new ArgumentNullException("name");
			if (identity == null)
				throw new ArgumentNullException("identity");

			MinimumServerVersionCheck(channel);

			// No IsEnabled check is needed: this overload leaves the enabled state unset.
			Trust toAdd = new Trust(name, description, identity, domain, osUser, applicationName, networkHost, ipAddress, netMask);

			PIGTable<Trust>.Create(channel, toAdd, PITBLENUM.TRN_TYPE, _toVariantTable);
		}

		/// <summary>
		/// Creates a trust.
		/// </summary>
		/// <param name="channel">The channel to be used for communicating with the PI Server. If the object was retrieved with
		/// one connection string and must be communicated with on another host, create a PIServer object using the new
		/// connection string and use the PIServer.Channel property.</param>
		/// <param name="itemData">A NameTable containing the properties of the new trust.</param>
		public static void Create(ClientChannel channel, NameTable itemData)
		{
			if (channel == null)
				throw new ArgumentNullException(Nonlocalizable.Channel);
			if (itemData == null)
				throw new ArgumentNullException("itemData");

			MinimumServerVersionCheck(channel);

			// The NameTable is sent as given, with no IsEnabled version check, because its
			// contents are not inspected here.
			PIGTable<Trust>.Create(channel, itemData, PITBLENUM.TRN_TYPE);
		}

		/// <summary>
		/// Writes the properties of the given Trust to the trust on the server
		/// with the same name as trustEdit.
		/// </summary>
		/// <param name="channel">The channel to be used for communicating with the PI Server. If the object was retrieved with
		/// one connection string and must be communicated with on another host, create a PIServer object using the new
		/// connection string and use the PIServer.Channel property.</param>
		/// <param name="trustEdit">The Trust containing new values for properties.</param>
		public static void Edit(ClientChannel channel, Trust trustEdit)
		{
			if (channel == null)
				throw new ArgumentNullException(Nonlocalizable.Channel);
			if (trustEdit == null)
				throw new ArgumentNullException("trustEdit");

			MinimumServerVersionCheck(channel);
			MinimumServerVersionIsEnabledCheck(channel, trustEdit);

			// The trust on the server is found by trustEdit's name, not by its ID.
			PIGTable<Trust>.Edit(channel, trustEdit, PITBLENUM.TRN_TYPE, _toVariantTable);
		}

		/// <summary>
		/// Writes the provided properties to the trust with the provided existing name.
		/// </summary>
		/// <param name="channel">The channel to be used for communicating with the PI Server. If the object was retrieved with
		/// one connection string and must be communicated with on another host, create a PIServer object using the new
		/// connection string and use the PIServer.Channel property.</param>
		/// <param name="existingName">This parameter identifies the trust to edit.</param>
		/// <param name="description">Describes the trust.</param>
		/// <param name="identity">Windows authentication identity (username).</param>
		/// <param name="domain">The Windows domain against which to authenticate.</param>
		/// <param name="osUser">The OS username.</param>
		/// <param name="applicationName">The associated applicaiton name.</param>
		/// <param name="networkHost">The network hostname.</param>
		/// <param name="ipAddress">The IP Address.</param>
		/// <param name="netMask">The network mask.</param>
		/// <param name="isEnabled">A value indicating whether the trust is enabled.</param>
		public static void Edit(ClientChannel channel, string existingName, string description, string identity, string domain, string osUser, string applicationName, string networkHost, IPAddress ipAddress, IPAddress netMask, [MarshalAs(UnmanagedType.U1)] bool isEnabled)
		{
			if (channel == null)
				throw new ArgumentNullException(Nonlocalizable.Channel);
			if (existingName == null)
				throw new ArgumentNullException("existingName");

			MinimumServerVersionCheck(channel);

			// existingName is used as the new trust's name, which is how the server trust to edit
			// is found. A null identity throws here from the constructor, not from a check in this
			// method.
			Trust toEdit = new Trust(existingName, description, identity, domain, osUser, applicationName, networkHost, ipAddress, netMask, isEnabled);
			MinimumServerVersionIsEnabledCheck(channel, toEdit);

			PIGTable<Trust>.Edit(channel, toEdit, PITBLENUM.TRN_TYPE, _toVariantTable);
		}

		/// <summary>
		/// Writes the provided properties to the trust with the provided existing name.
		/// </summary>
		/// <param name="channel">The channel to be used for communicating with the PI Server. If the object was retrieved with
		/// one connection string and must be communicated with on another host, create a PIServer object using the new
		/// connection string and use the PIServer.Channel property.</param>
		/// <param name="existingName">This parameter identifies the trust to edit.</param>
		/// <param name="description">Describes the trust.</param>
		/// <param name="identity">Windows authentication identity (username).</param>
		/// <param name="domain">The Windows domain against which to authenticate.</param>
		/// <param name="osUser">The OS username.</param>
		/// <param name="applicationName">The associated applicaiton name.</param>
		/// <param name="networkHost">The network hostname.</param>
		/// <param name="ipAddress">The IP Address.</param>
		/// <param name="netMask">The network mask.</param>
		public static void Edit(ClientChannel channel, string existingName, string description, string identity, string domain, string osUser, string applicationName, string networkHost, IPAddress ipAddress, IPAddress netMask)
		{
			if (channel == null)
				throw new ArgumentNullException(Nonlocalizable.Channel);
			if (existingName == null)
				throw new ArgumentNullException("existingName");

			MinimumServerVersionCheck(channel);

			// With no isEnabled argument the enabled flag is left unset and no IsEnabled version
			// check applies.
			Trust toEdit = new Trust(existingName, description, identity, domain, osUser, applicationName, networkHost, ipAddress, netMask);
			PIGTable<Trust>.Edit(channel, toEdit, PITBLENUM.TRN_TYPE, _toVariantTable);
		}

		/// <summary>
		/// Writes the provided properties to the trust matching the name property
		/// in the NameTable supplied.
		/// </summary>
		/// <param name="channel">The channel to be used for communicating with the PI Server. If the object was retrieved with
		/// one connection string and must be communicated with on another host, create a PIServer object using the new
		/// connection string and use the PIServer.Channel property.</param>
		/// <param name="itemData">A NameTable containing the properties of the trust to edit and new values for changed properties.</param>
		public static void Edit(ClientChannel channel, NameTable itemData)
		{
			if (channel == null)
				throw new ArgumentNullException(Nonlocalizable.Channel);
			if (itemData == null)
				throw new ArgumentNullException("itemData");

			MinimumServerVersionCheck(channel);

			PIGTable<Trust>.Edit(channel, itemData, PITBLENUM.TRN_TYPE);
		}

		/// <summary>
		/// Removes the trust with the given name from the PI Server.
		/// </summary>
		/// <param name="channel">The channel to be used for communicating with the PI Server. If the object was retrieved with
		/// one connection string and must be communicated with on another host, create a PIServer object using the new
		/// connection string and use the PIServer.Channel property.</param>
		/// <param name="name">The name of the trust.</param>
		public static void Delete(ClientChannel channel, string name)
		{
			if (channel == null)
				throw new ArgumentNullException(Nonlocalizable.Channel);
			if (name == null)
				throw new ArgumentNullException(Nonlocalizable.Name);

			MinimumServerVersionCheck(channel);

			PIGTable<Trust>.Delete(channel, name, PITBLENUM.TRN_TYPE);
		}

		/// <summary>
		/// Changes the name of the trust with the given name on the PI Server.
		/// </summary>
		/// <param name="channel">The channel to be used for communicating with the PI Server. If the object was retrieved with
		/// one connection string and must be communicated with on another host, create a PIServer object using the new
		/// connection string and use the PIServer.Channel property.</param>
		/// <param name="name">The current name of the trust.</param>
		/// <param name="newName">The new name of the trust.</param>
		public static void Rename(ClientChannel channel, string name, string newName)
		{
			if (channel == null)
				throw new ArgumentNullException(Nonlocalizable.Channel);
			if (name == null)
				throw new ArgumentNullException(Nonlocalizable.Name);
			if (newName == null)
				throw new ArgumentNullException("newName");

			MinimumServerVersionCheck(channel);

			PIGTable<Trust>.Rename(channel, name, newName, PITBLENUM.TRN_TYPE);
		}

		/// <summary>
		/// Internal so TrustCollection.Refresh can parse server rows with the same delegate.
		/// </summary>
		internal static ParseVariantTableDelegate<Trust> _parseVariantTable = ParseVariantTable;
	}
}
