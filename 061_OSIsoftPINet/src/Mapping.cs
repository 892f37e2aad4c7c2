using System;
using System.Collections.Generic;


namespace OSIsoft.PI.Net
{

	/// <summary>
	/// Represents a mapping between a PI identity and a Windows identity
	/// </summary>
	/// <remarks>
	/// This class is immutable
	/// </remarks>
	public partial class Mapping : IEquatable<Mapping>
	{
		/// <summary>
		/// Create a mapping between a PI identity and a Windows identity
		/// </summary>
		/// <param name="name">The name of the PI identity</param>
		/// <param name="identity">The name of the Windows identity</param>
		/// <param name="description">A description for this mapping</param>
		/// <param name="type">The type of identity mapped</param>
		/// <param name="principal">The domain or machine the identity belongs to</param>
		/// <param name="isEnabled">Whether this mapping is enabled</param>
		public Mapping(String name, String identity, String description, MappingType type, String principal, bool isEnabled)
		{

			// Name, identity and principal must be non-null, but description may be null and is
			// stored as given.
			if (name == null)
			{
				throw new ArgumentNullException(nameof(name));
			}

			if (identity == null)
			{
				throw new ArgumentNullException(nameof(identity));
			}

			if (principal == null)
			{
				throw new ArgumentNullException(nameof(principal));
			}

			_name = name;
			_identity = identity;
			_description = description;
			_mappingType = type;
			_principal = principal;
			_isEnabled = isEnabled;
		}

		/// <summary>
		/// Used by the name-only Edit overload, which fills fields directly so it can leave the
		/// mapping type and identity unchecked.
		/// </summary>
		private Mapping()
		{
		}

		/// <summary>
		/// Mapping operations on a server older than this version are rejected before any call
		/// reaches the server.
		/// </summary>
		private static readonly Version _minimumSupportedVersion = new Version(3, 4, 380);
		/// <summary>
		/// Delegates are built once and shared by every call; the parse delegate is internal so
		/// MappingCollection.Refresh can decode rows the same way.
		/// </summary>
		static unsafe readonly ToVariantTableDelegate<Mapping> _toVariantTable = new ToVariantTableDelegate<Mapping>(Mapping.ToVariantTable);
		internal static unsafe readonly ParseVariantTableDelegate<Mapping> _parseVariantTable = new ParseVariantTableDelegate<Mapping>(Mapping.ParseVariantTable);

		#region Private methods

		private static void MinimumServerVersionCheck(ClientChannel channel)
		{
			// A server version equal to new Version(), that is 0.0, is let through rather than
			// rejected, so a channel that reports no version is not blocked by this check.
			if (channel.ServerVersion < _minimumSupportedVersion && channel.ServerVersion != new Version())
			{
				throw new PIVersionNotSupportedException(String.Format("Mapping operations are not supported on pre-{0} servers.  The server you are operating against is {1}.", _minimumSupportedVersion, channel.ServerVersion), _minimumSupportedVersion);
			}
		}

		private static void MinimumServerVersionBulkAccessCheck(ClientChannel channel)
		{
			// Bulk calls use the bulk table's own minimum version, which can differ from the
			// single-item minimum above; a 0.0 version is let through here as well.
			if (channel.ServerVersion < PIGTableBulk<MappingCollection, Mapping>.MinimumSupportedVersion && channel.ServerVersion != new Version())
			{
				throw new PIVersionNotSupportedException(String.Format("Bulk mapping operations are not supported on pre-{0} servers.  The server you are operating against is {1}.", PIGTableBulk<MappingCollection, Mapping>.MinimumSupportedVersion, channel.ServerVersion), PIGTableBulk<MappingCollection, Mapping>.MinimumSupportedVersion);
			}
		}

		#endregion


		#region Public properties

		/// <summary>
		/// The name of the PI identity
		/// </summary>
		public String Name
		{
			get { return _name; }
		}

		/// <summary>
		/// The name of the Windows identity
		/// </summary>
		public String Identity
		{
			get { return _identity; }
		}

		/// <summary>
		/// The description for this mapping
		/// </summary>
		public String Description
		{
			get { return _description; }
		}

		/// <summary>
		/// The type of identity being mapped
		/// </summary>
		public MappingType MappingType
		{
			get { return _mappingType; }
		}

		/// <summary>
		/// The ID for this mapping
		/// </summary>
		public long ID
		{
			// ID is never set by any constructor in this class, so a mapping built on the client
			// reads 0 until it comes back from the server.
			get { return _id; }
		}

		/// <summary>
		/// The fully qualified name of the principal
		/// </summary>
		public String PrincipalName
		{
			// No constructor sets PrincipalName, so it stays null on mappings built locally.
			get { return _principalName; }
		}

		/// <summary>
		/// The domain or hostname part of the name
		/// </summary>
		public String Principal
		{
			get { return _principal; }
		}

		/// <summary>
		/// True if this mapping is enabled
		/// </summary>
		public bool IsEnabled
		{
			get { return _isEnabled; }
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Fetches a collection of mappings
		/// </summary>
		/// <param name="channel">The channel to a PI data access API</param>
		/// <param name="changeCounter">A counter indicating the changes seen by the client since the last get a collection operation</param>
		/// <returns>A collection of mappings or null if the change counter was satisfied</returns>
		public static MappingCollection GetCollection(ClientChannel channel, long changeCounter)
		{
			if (channel == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Channel);
			}

			MinimumServerVersionBulkAccessCheck(channel);

			// changeCounter goes in by reference and comes back updated; a null result means the
			// server reported nothing newer than the counter given.
			MappingCollection toReturn = PIGTableBulk<MappingCollection, Mapping>.Get(channel, ref changeCounter, PITBLENUM.PITABLE_PINADMINMAP, _parseVariantTable);
			if (toReturn != null)
			{
				// The collection keeps the channel and the new counter so a later Refresh can ask
				// only for changes since this fetch.
				toReturn._channel = channel;
				toReturn._changeCounter = changeCounter;
			}
			return toReturn;
		}

		/// <summary>
		/// Fetches a collection of mappings
		/// </summary>
		/// <param name="channel">The channel to a PI data access API</param>
		/// <returns>A collection of mappings</returns>
		/// <exception cref="ArgumentNullException">thrown if channel is null</exception>
		public static MappingCollection GetCollection(ClientChannel channel)
		{
			if (channel == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Channel);
			}

			MinimumServerVersionBulkAccessCheck(channel);

			// A counter of 0 asks for the full table, so this overload is expected to return a
			// collection rather than null.
			return GetCollection(channel, 0);
		}

		/// <summary>
		/// Finds a mapping on a PI Server
		/// </summary>
		/// <param name="channel">A channel to a PI data access API</param>
		/// <param name="name">The name of the mapping to find</param>
		/// <returns>The mapping found</returns>
		/// <exception cref="ArgumentNullException">thrown when channel or name is null</exception>
		/// <exception cref="PIPointNotFoundException">thrown when the mapping can not be found</exception>
		/// <exception cref="PIException">thrown when there was an error communciating to the PI Data Access Library</exception>
		public static Mapping Get(ClientChannel channel, String name)
		{
			if (channel == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Channel);
			}

			if (name == null)
			{
				throw new ArgumentNullException(nameof(name));
			}

			MinimumServerVersionCheck(channel);

			return PIGTable<Mapping>.Get(channel, name, PITBLENUM.PITABLE_PINADMINMAP, _parseVariantTable);
		}

		/// <summary>
		/// Determines if a mapping exists
		/// </summary>
		/// <param name="channel">A channel to a PI data access API</param>
		/// <param name="id">The ID of the mapping to find</param>
		/// <param name="error">The error, if there was one, thrown when calling this method</param>
		/// <returns>True if the mapping exists</returns>
		/// <exception cref="ArgumentNullException">thrown when channel is null</exception>
		public static bool Exists(ClientChannel channel, long id, out Exception error)
		{
			if (channel == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Channel);
			}

			MinimumServerVersionCheck(channel);

			// Failures are returned through error rather than thrown, so a lookup error and a
			// missing mapping both give false and the caller tells them apart by error.
			try
			{
				Object obj = PIGTable<Mapping>.GetNameTable(channel, id, PITBLENUM.PITABLE_PINADMINMAP);
				// error is set before the return so it is always assigned on the success path, as
				// an out parameter requires.
				error = null;
				return (obj != null);
			}
			catch (Exception e)
			{
				error = e;
			}
			return false;

		}

		///<summary>
		/// Determines if a mapping exists.
		///</summary>
		/// <param name="channel">A channel to a PI data access API</param>
		/// <param name="id">The ID of the mapping to find</param>
		/// <returns>True if the mapping exists, false otherwise</returns>
		/// <exception cref="ArgumentNullException">thrown when channel is null</exception>
		public static bool Exists(ClientChannel channel, long id)
		{
			if (channel == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Channel);
			}

			MinimumServerVersionCheck(channel);

			// Any exception, including a connection failure, is reported as false, so this
			// overload cannot tell a missing mapping from an unreachable server.
			try
			{
				return (PIGTable<Mapping>.GetNameTable(channel, id, PITBLENUM.PITABLE_PINADMINMAP) != null);
			}
			catch (Exception)
			{
				return false;
			}

		}

		/// <summary>
		/// Gets the name table for a mapping
		/// </summary>
		/// <param name="channel">A channel to a PI data access API</param>
		/// <param name="id">The id of the mapping to find</param>
		/// <exception cref="ArgumentNullException">thrown when channel is null.</exception>
		/// <exception cref="PIPointNotFoundException">thrown when the mapping can not be found</exception>
		/// <exception cref="PIException">thrown when there was an error communciating to the PI Data Access Library</exception>
		public static NameTable GetNameTable(ClientChannel channel, long id)
		{
			if (channel == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Channel);
			}

			MinimumServerVersionCheck(channel);

			return PIGTable<Mapping>.GetNameTable(channel, id, PITBLENUM.PITABLE_PINADMINMAP);
		}

		/// <summary>
		/// Gets the name table for a mapping
		/// </summary>
		/// <param name="channel">A channel to a PI data access API</param>
		/// <param name="name">The name of the mapping to find</param>
		/// <exception cref="ArgumentNullException">thrown when channel or name are null.</exception>
		/// <exception cref="PIPointNotFoundException">thrown when the mapping can not be found</exception>
		/// <exception cref="PIException">thrown when there was an error communciating to the PI Data Access Library</exception>
		public static NameTable GetNameTable(ClientChannel channel, String name)
		{
			if (channel == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Channel);
			}

			if (name == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Name);
			}

			MinimumServerVersionCheck(channel);

			return PIGTable<Mapping>.GetNameTable(channel, name, PITBLENUM.PITABLE_PINADMINMAP);
		}

		/// <summary>
		/// Gets a search on the server for multiple mappings
		/// </summary>
		/// <param name="channel">A channel to a PI data access API</param>
		/// <param name="filter">One or more filters on mapping attributes</param>
		/// <returns>The collection of mappings</returns>
		/// <exception cref="ArgumentNullException">Thrown if either the channel or filters are null</exception>
		public static MappingCollection Search(ClientChannel channel, IEnumerable<BulkSearchFilter> filter)
		{
			if (channel == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Channel);
			}

			if (filter == null)
			{
				throw new ArgumentNullException(nameof(filter));
			}

			MinimumServerVersionBulkAccessCheck(channel);

			MappingCollection toReturn;
			// Searches always start from a counter of 0, giving a full result set, not a change
			// set.
			Int64 changeCounter = 0;
			toReturn = PIGTableBulk<MappingCollection, Mapping>.Search(channel, ref changeCounter, filter, PITBLENUM.PITABLE_PINADMINMAP, _parseVariantTable);
			if (toReturn != null)
			{
				toReturn._channel = channel;
				toReturn._changeCounter = changeCounter;
				// The filter is stored so Refresh repeats the same search instead of fetching the
				// whole table.
				toReturn._searchFilter = filter;
			}
			return toReturn;
		}

		/// <summary>
		/// Finds mappings matching the wildcard criteria
		/// </summary>
		/// <param name="channel">A channel to a PI data access API</param>
		/// <param name="wildcard">The wildcard that the names of the mappings must match (may be null).</param>
		/// <returns>The collection of names of mappings matching the wildcard criteria</returns>
		/// <exception cref="ArgumentNullException">Thrown if channel is null</exception>
		public static IList<String> Search(ClientChannel channel, String wildcard)
		{
			if (channel == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Channel);
			}

			MinimumServerVersionCheck(channel);

			// wildcard is passed through unchecked and may be null.
			return PIGTable<Mapping>.Search(channel, wildcard, PITBLENUM.PITABLE_PINADMINMAP);
		}

		/// <summary>
		/// Creates a mapping on the PI Server
		/// </summary>
		/// <param name="channel">A channel to a PI data access API</param>
		/// <param name="mapping">The mapping to add. This mapping object does not persist on the local machine unless you call the Get method on the newly created PI mapping</param>
		/// <exception cref="ArgumentNullException">Thrown if channel or mapping is null</exception>
		/// <exception cref="PIPointNotFoundException">thrown when the mapping can not be found</exception>
		/// <exception cref="PIException">thrown when there was an error communciating to the PI Data Access Library</exception>
		public static void Create(ClientChannel channel, Mapping mapping)
		{
			if (channel == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Channel);
			}

			if (mapping == null)
			{
				throw new ArgumentNullException(nameof(mapping));
			}

			MinimumServerVersionCheck(channel);

			PIGTable<Mapping>.Create(channel, mapping, PITBLENUM.PITABLE_PINADMINMAP, _toVariantTable);
		}


		/// <summary>
		/// Creates a mapping on the PI Server
		/// </summary>
		/// <param name="channel">A channel to a PI data access API</param>
		/// <param name="name">The name of the PI mapping</param>
		/// <param name="identity">The name of the Windows identity</param>
		/// <param name="description">A description for this mapping</param>
		/// <param name="type">The type of identity being mapped</param>
		/// <param name="principal">The domain or hostname part of the name</param>
		/// <param name="isEnabled">Whether this mapping is enabled</param>
		/// <exception cref="ArgumentNullException">thrown when any of the parameters channel, name, identity or principal  are null</exception>
		/// <exception cref="PIPointNotFoundException">thrown when the mapping can not be found</exception>
		/// <exception cref="PIException">thrown when there was an error communciating to the PI Data Access Library</exception>
		public static void Create(ClientChannel channel, String name, String identity, String description, MappingType type, String principal, bool isEnabled)
		{
			if (channel == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Channel);
			}

			if (name == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Name);
			}

			if (identity == null)
			{
				throw new ArgumentNullException(nameof(identity));
			}

			if (principal == null)
			{
				throw new ArgumentNullException(nameof(principal));
			}

			MinimumServerVersionCheck(channel);

			// Building a Mapping repeats the null checks of the constructor; the checks above just
			// fail first with the same parameter names.
			Mapping toCreate = new Mapping(name, identity, description, type, principal, isEnabled);
			PIGTable<Mapping>.Create(channel, toCreate, PITBLENUM.PITABLE_PINADMINMAP, _toVariantTable);
		}

		/// <summary>
		/// Creates a mapping on the PI Server
		/// </summary>
		/// <param name="channel">A channel to a PI data access API</param>
		/// <param name="itemData">The NameTable for the mapping</param>
		/// <exception cref="ArgumentNullException">Thrown if channel or name table is null.</exception>
		/// <exception cref="PIPointNotFoundException">thrown when the mapping can not be found</exception>
		/// <exception cref="PIException">thrown when there was an error communciating to the PI Data Access Library</exception>
		public static void Create(ClientChannel channel, NameTable itemData)
		{
			if (channel == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Channel);
			}

			if (itemData == null)
			{
				throw new ArgumentNullException(nameof(itemData));
			}

			MinimumServerVersionCheck(channel);

			PIGTable<Mapping>.Create(channel, itemData, PITBLENUM.PITABLE_PINADMINMAP);
		}

		/// <summary>
		/// Edits a mapping on the PI Server
		/// </summary>
		/// <param name="channel">A channel to a PI data access API</param>
		/// <param name="mappingEdit">The mapping to edit. This must refer to an existing mapping on the server</param>
		/// <exception cref="ArgumentNullException">Thrown if channel or mapping is null.</exception>
		/// <exception cref="PIPointNotFoundException">thrown when the mapping can not be found</exception>
		/// <exception cref="PIException">thrown when there was an error communciating to the PI Data Access Library</exception>
		public static void Edit(ClientChannel channel, Mapping mappingEdit)
		{
			if (channel == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Channel);
			}

			if (mappingEdit == null)
			{
				throw new ArgumentNullException(nameof(mappingEdit));
			}

			MinimumServerVersionCheck(channel);

			PIGTable<Mapping>.Edit(channel, mappingEdit, PITBLENUM.PITABLE_PINADMINMAP, _toVariantTable);
		}

		/// <summary>
		/// Edits a mapping on the PI Server
		/// </summary>
		/// <param name="channel">A channel to a PI data access API</param>
		/// <param name="existingName">The name of the mapping to edit</param>
		/// <param name="identity">The name of the Windows identity</param>
		/// <param name="description">A description for this mapping</param>
		/// <param name="principal">The domain or hostname part of the name</param>
		/// <param name="isEnabled">Whether this mapping is enabled</param>
		public static void Edit(ClientChannel channel, String existingName, String identity, String description, String principal, bool isEnabled)
		{

			if (channel == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Channel);
			}

			if (existingName == null)
			{
				throw new ArgumentNullException(nameof(existingName));
			}

			MinimumServerVersionCheck(channel);

			// Goes around the public constructor so identity and principal may be null here,
			// unlike on Create.
			Mapping toEdit = new Mapping();

			toEdit._name = existingName;
			toEdit._identity = identity;
			toEdit._description = description;
			// This overload always sends the Windows mapping type; there is no parameter to keep
			// or change another type.
			toEdit._mappingType = MappingType.Windows;
			toEdit._principal = principal;
			toEdit._isEnabled = isEnabled;

			PIGTable<Mapping>.Edit(channel, toEdit, PITBLENUM.PITABLE_PINADMINMAP, _toVariantTable);
		}

		/// <summary>
		/// Edits a mapping on the PI Server
		/// </summary>
		/// <param name="channel">A channel to a PI data access API</param>
		/// <param name="itemData">The NameTable of the mapping</param>
		public static void Edit(ClientChannel channel, NameTable itemData)
		{
			if (channel == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Channel);
			}

			if (itemData == null)
			{
				throw new ArgumentNullException(nameof(itemData));
			}

			MinimumServerVersionCheck(channel);

			PIGTable<Mapping>.Edit(channel, itemData, PITBLENUM.PITABLE_PINADMINMAP);
		}

		/// <summary>
		/// Deletes a mapping on the PI Server
		/// </summary>
		/// <param name="channel">A channel to a PI data access API</param>
		/// <param name="name">The name of the mapping to delete</param>
		/// <exception cref="ArgumentNullException">thrown when the channel or name are null</exception>
		/// <exception cref="PIPointNotFoundException">thrown when the mapping can not be found</exception>
		/// <exception cref="PIException">thrown when there was an error communciating to the PI Data Access Library</exception>
		public static void Delete(ClientChannel channel, String name)
		{
			if (channel == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Channel);
			}

			if (name == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Name);
			}

			MinimumServerVersionCheck(channel);

			PIGTable<Mapping>.Delete(channel, name, PITBLENUM.PITABLE_PINADMINMAP);
		}

		/// <summary>
		/// Renames a mapping on the PI Server
		/// </summary>
		/// <param name="channel">A channel to a PI data access API</param>
		/// <param name="name">The name of the mapping</param>
		/// <param name="newName">The new name for the mapping</param>
		/// <exception cref="ArgumentNullException">thrown when the channel, name or newName is null</exception>
		public static void Rename(ClientChannel channel, String name, String newName)
		{
			if (channel == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Channel);
			}

			if (name == null)
			{
				throw new ArgumentNullException(Resources.Nonlocalizable.Name);
			}

			if (newName == null)
			{
				throw new ArgumentNullException(nameof(newName));
			}

			MinimumServerVersionCheck(channel);

			PIGTable<Mapping>.Rename(channel, name, newName, PITBLENUM.PITABLE_PINADMINMAP);
		}
		#endregion

		#region Operator overrides

		/// <summary>
		/// Overrides Equals 
		/// </summary>
		/// <param name="other">A mapping</param>
		/// <returns>True if each of the attributes of both objects are the same</returns>
		public virtual bool Equals(Mapping other)
		{
			if (other == null)
			{
				return false;
			}

			if (Object.ReferenceEquals(this, other))
			{
				return true;
			}

			// _id and _principalName take part in equality, so a locally built mapping and the
			// same mapping read back from the server usually compare unequal.
			return (
				(_id == other._id) &&
				(String.Equals(_name, other._name)) &&
				(String.Equals(_identity, other._identity)) &&
				(String.Equals(_description, other._description)) &&
				(_mappingType == other._mappingType) &&
				(String.Equals(_principalName, other._principalName)) &&
				(String.Equals(_principal, other._principal)) &&
				(_isEnabled == other._isEnabled)
				);
		}

		/// <summary>
		/// Generates a hashcode
		/// </summary>
		/// <returns>The hash code of the mapping's name</returns>
		public override int GetHashCode()
		{
			// Hashes on the name only; mappings equal by Equals always share a name, so this stays
			// consistent with Equals. _name is non-null for every constructed instance.
			return _name.GetHashCode();
		}

		/// <summary>
		/// Overrides Equals 
		/// </summary>
		/// <param name="other">An object to compare to</param>
		/// <returns>True if each of the attributes of both objects are the same</returns>
		public override bool Equals(Object other)
		{
			if (other == null)
			{
				return false;
			}

			if (Object.ReferenceEquals(this, other))
			{
				return true;
			}

			// A non-Mapping object becomes null here, and Equals(Mapping) returns false for null.
			Mapping mapping = other as Mapping;
			return this.Equals(mapping);
		}

		#endregion

		#region Private members

		private String _name;
		private String _description;
		private MappingType _mappingType;
		private long _id;
		private bool _isEnabled;
		private String _principalName;
		private String _principal;
		private String _identity;

		#endregion
	}
}
