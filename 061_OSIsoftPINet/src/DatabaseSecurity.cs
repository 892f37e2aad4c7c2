/*
 * Reads per-database security rows from a PI Server table and keeps them in a collection that can
 * be refreshed. GetCollection and Search first check the server version. They then hand
 * PIGTableBulk a parse delegate that turns each native name/value row into a DatabaseSecurity.
 * When a collection comes back, they store the channel, the change counter and any filter on it,
 * so that its Refresh can rerun the same query later. Items compare by table name, description and
 * ACL contents.
 */
using OSIsoft.PI.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace OSIsoft.PI.Net
{
	/// <summary>
	/// Represents a database in a PI Server.
	/// </summary>
	public class DatabaseSecurity : IEquatable<DatabaseSecurity>
	{
		private string _tablename;
		private string _description;
		private ACL _security;

		private static readonly System.Version _maxLegacyACLVersion = new System.Version(3, 4, 380);
		private static readonly System.Version _usePIGTableAccessVersion = new System.Version(3, 4, 375);

		#region Constructors
		private DatabaseSecurity()
		{
		}

		/// <summary>
		/// Shared by GetCollection and Search. It must run before any bulk call, so an older server
		/// fails here with a version exception rather than at the table call.
		/// </summary>
		private static void MinimumServerVersionBulkAccessCheck(ClientChannel channel)
		{
			// A server at 3.4.380 is below the bulk minimum of 3.4.395 and throws, and 3.4.395
			// itself passes. A server version equal to new System.Version(), which is 0.0, skips
			// the check.
			if (channel.ServerVersion < PIGTableBulk<DatabaseSecurityCollection, DatabaseSecurity>.MinimumSupportedVersion && channel.ServerVersion != new System.Version())
			{
				throw new PIVersionNotSupportedException(String.Format("Bulk database operations are not supported on pre-{0} servers.  The server you are operating against is {1}.", PIGTableBulk<DatabaseSecurityCollection, DatabaseSecurity>.MinimumSupportedVersion, channel.ServerVersion), PIGTableBulk<DatabaseSecurityCollection, DatabaseSecurity>.MinimumSupportedVersion);
			}
		}
		#endregion

		#region Parse
		/// <summary>
		/// Walks the row's name/value pairs and collects Owner, Group and Access into a LegacyACL.
		/// Names it does not know are ignored, and Description is never set here, so it stays null.
		/// </summary>
		internal static unsafe DatabaseSecurity ParseLegacyVariantTable(string table, w* nameTable)
		{
			uint count = NativeMethods.GetCount((PInt*)nameTable);
			DatabaseSecurity item = new DatabaseSecurity();
			item._tablename = table;
			LegacyACL legacySecurity = new LegacyACL();

			for (uint n = 0; n < count; ++n)
			{
				// Retrieve the name
				string name = NativeMethods.ToManagedString(NativeMethods.GetName((PInt*)nameTable, n));
				// Names match without regard to case, using the current culture, so "owner" and
				// "OWNER" are both read.
				if (string.Equals(name, "Owner", StringComparison.CurrentCultureIgnoreCase))
					legacySecurity.Owner = NativeMethods.VariantToString(NativeMethods.GetValue(nameTable, n));
				else if (string.Equals(name, "Group", StringComparison.CurrentCultureIgnoreCase))
					legacySecurity.Group = NativeMethods.VariantToString(NativeMethods.GetValue(nameTable, n));
				else if (string.Equals(name, "Access", StringComparison.CurrentCultureIgnoreCase))
					legacySecurity.Access = NativeMethods.VariantToString(NativeMethods.GetValue(nameTable, n));
				else if (string.Equals(name, "DispRName", StringComparison.CurrentCultureIgnoreCase))
					item._tablename = NativeMethods.VariantToString(NativeMethods.GetValue(nameTable, n));
			}

			// The ACL is built only after the loop, so the order of the fields in the row does not
			// matter.
			item._security = legacySecurity.ToACL();
			return item;
		}

        /// <summary>
        /// Builds an entry from a current-format row. If the row has no Security field, _security
        /// stays null, and Equals then matches that entry only against another null ACL.
        /// </summary>
        internal static unsafe DatabaseSecurity ParseVariantTable(string table, w* nameTable)
		{
			uint count = NativeMethods.GetCount((PInt*)nameTable);
			DatabaseSecurity item = new DatabaseSecurity();
			item._tablename = table;

			for (uint n = 0; n < count; ++n)
			{
				// Retrieve the name
				string name = NativeMethods.ToManagedString(NativeMethods.GetName((PInt*)nameTable, n));
				// Uses the same case-insensitive matching as the legacy parser. A DispRName field
				// replaces the table name passed in, whatever its position in the row.
				if (string.Equals(name, "Description", StringComparison.CurrentCultureIgnoreCase))
					item._description = NativeMethods.VariantToString(NativeMethods.GetValue(nameTable, n));
				else if (string.Equals(name, "Security", StringComparison.CurrentCultureIgnoreCase))
					item._security = ACL.ParseACL(NativeMethods.VariantToString(NativeMethods.GetValue(nameTable, n)));
				else if (string.Equals(name, "DispRName", StringComparison.CurrentCultureIgnoreCase))
					item._tablename = NativeMethods.VariantToString(NativeMethods.GetValue(nameTable, n));
			}

			return item;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Name of the table.
		/// </summary>
		public string Tablename
		{
			get
			{
				return _tablename;
			}
		}

		/// <summary>
		/// Description of the table.
		/// </summary>
		public string Description
		{
			get
			{
				return _description;
			}
		}

		/// <summary>
		/// Access control list of the table.
		/// </summary>
		public ACL Security
		{
			get
			{
				return _security;
			}
		}
		#endregion

		#region Get
		/// <summary>
		/// Gets the security of all databases from the server.
		/// </summary>
		public static DatabaseSecurityCollection GetCollection(ClientChannel channel, long changeCounter)
		{
			if (channel == null) { throw new ArgumentNullException(Nonlocalizable.Channel); }
			MinimumServerVersionBulkAccessCheck(channel);
			// changeCounter is passed by ref, so the value stored below is the one PIGTableBulk
			// leaves after the fetch. A null result skips the bookkeeping and is returned as is.
			DatabaseSecurityCollection collection = PIGTableBulk<DatabaseSecurityCollection, DatabaseSecurity>.Get(channel, ref changeCounter, PITBLENUM.Database, _parseVariantTable);
			if (collection != null)
			{
				collection._channel = channel;
				collection._changeCounter = changeCounter;
			}
			// A collection filled here has a null _searchFilter, so its Refresh reloads the whole
			// table.
			return collection;
		}

		/// <summary>
		/// Gets the security of all databases from the server.
		/// </summary>
		public static DatabaseSecurityCollection GetCollection(ClientChannel channel)
		{
			if (channel == null) { throw new ArgumentNullException(Nonlocalizable.Channel); }
			MinimumServerVersionBulkAccessCheck(channel);
			// Starts from change counter zero.
			return GetCollection(channel, 0L);
		}

		/// <summary>
		/// Gets the security of the databases matching the filter.
		/// </summary>
		public static DatabaseSecurityCollection Search(ClientChannel channel, IEnumerable<BulkSearchFilter> filter)
		{
			if (channel == null) { throw new ArgumentNullException(Nonlocalizable.Channel); }
			if (filter == null) { throw new ArgumentNullException("filter"); }
			MinimumServerVersionBulkAccessCheck(channel);
			// A search always starts from change counter zero.
			long changeCounter = 0L;
			DatabaseSecurityCollection collection = PIGTableBulk<DatabaseSecurityCollection, DatabaseSecurity>.Search(channel, ref changeCounter, filter, PITBLENUM.Database, _parseVariantTable);
			if (collection != null)
			{
				collection._channel = channel;
				collection._changeCounter = changeCounter;
				// Keeping the filter lets Refresh rerun the same search rather than the whole
				// table.
				collection._searchFilter = filter;
			}
			return collection;
		}
		#endregion

		#region Equality
		public override int GetHashCode()
		{
			// Hashes on the table name alone, which agrees with Equals because equal items always
			// have equal table names.
			return _tablename.GetHashCode();
		}

		public virtual bool Equals(DatabaseSecurity other)
		{
			if (other == null)
				return false;
			if (object.ReferenceEquals(this, other))
				return true;
			// Strings compare ordinally. ACLs compare element by element through SequenceEqual,
			// and two null ACLs count as equal.
			return string.Equals(_tablename, other._tablename)
				&& string.Equals(_description, other._description)
				&& (_security == null ? other._security == null : other._security != null && _security.SequenceEqual(other._security));
		}

		public override bool Equals(object other)
		{
			if (other == null)
				return false;
			if (object.ReferenceEquals(this, other))
				return true;
			// The as cast yields null for any other type, which the typed Equals turns into false.
			return Equals(other as DatabaseSecurity);
		}
		#endregion

		/// <summary>
		/// Kept as static delegate fields so that callers such as
		/// DatabaseSecurityCollection.Refresh can pass a parser without building a new delegate.
		/// </summary>
		internal static unsafe ParseVariantTableDelegate<DatabaseSecurity> _parseLegacyVariantTable = ParseLegacyVariantTable;
		internal static unsafe ParseVariantTableDelegate<DatabaseSecurity> _parseVariantTable = ParseVariantTable;
	}

	/// <summary>
	/// A collection of DatabaseSecurity objects.
	/// </summary>
	public class DatabaseSecurityCollection : ICollection<DatabaseSecurity>, IPIGTableBulk<DatabaseSecurityCollection>
	{
		private List<DatabaseSecurity> _items;
		/// <summary>
		/// Updated in place by Refresh through a ref argument, and passed back to the server as the
		/// point to compare changes against.
		/// </summary>
		internal long _changeCounter;
		/// <summary>
		/// Set by DatabaseSecurity.GetCollection or Search. A collection made with the public
		/// constructor has a null channel until one of them sets it.
		/// </summary>
		internal ClientChannel _channel;
		/// <summary>
		/// Null for a whole-table collection, and the search filters for one built by Search.
		/// </summary>
		internal IEnumerable<BulkSearchFilter> _searchFilter;

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the DatabaseSecurityCollection class.
		/// </summary>
		public DatabaseSecurityCollection()
		{
			_changeCounter = 0;
			_items = new List<DatabaseSecurity>();
		}
		#endregion

		#region Properties
		/// <summary>
		/// Change counter of the last update.  Required by IPIGTableBulk.
		/// </summary>
		public virtual long ChangeCounter
		{
			get
			{
				return _changeCounter;
			}
		}

		/// <summary>
		/// Filter used to fill the collection, or null.  Required by IPIGTableBulk.
		/// </summary>
		public virtual IEnumerable<BulkSearchFilter> SearchFilter
		{
			get
			{
				return _searchFilter;
			}
		}

		/// <summary>
		/// Channel to which this collection is connected.
		/// </summary>
		public virtual ClientChannel Channel
		{
			get
			{
				return _channel;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Updates the collection with data from the server.
		/// </summary>
		/// <returns>Returns false if data has not changed since last refresh.</returns>
		public virtual bool Refresh()
		{
			// Passes its own counter field by ref, so the new counter is stored directly on this
			// collection. It reuses the saved filter, and returns false when the server reports no
			// change since the stored counter.
			return PIGTableBulk<DatabaseSecurityCollection, DatabaseSecurity>.Refresh(this, _channel, ref this._changeCounter, this._searchFilter, PITBLENUM.Database, DatabaseSecurity._parseVariantTable);
		}
		#endregion

		#region ICollection
		public virtual int Count
		{
			get
			{
				return _items.Count;
			}
		}

		public virtual bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public virtual void Add(DatabaseSecurity item)
		{
			_items.Add(item);
		}

		public virtual void CopyTo(DatabaseSecurity[] array, int arrayIndex)
		{
			_items.CopyTo(array, arrayIndex);
		}

		public virtual bool Remove(DatabaseSecurity item)
		{
			// List.Remove finds the item through DatabaseSecurity.Equals. A different instance
			// with the same name, description and ACL is therefore removed.
			return _items.Remove(item);
		}

		public virtual void Clear()
		{
			_items.Clear();
		}

		public virtual bool Contains(DatabaseSecurity item)
		{
			// Matches by value through DatabaseSecurity.Equals, not by reference.
			return _items.Contains(item);
		}
		#endregion

		#region IEnumerable
		public virtual System.Collections.IEnumerator OldGetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Non-generic enumeration goes through OldGetEnumerator to the same list enumerator as the
		/// generic form.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.OldGetEnumerator();
		}
		#endregion

		#region IEnumerable<DatabaseSecurity>
		public virtual IEnumerator<DatabaseSecurity> GetEnumerator()
		{
			return _items.GetEnumerator();
		}
		#endregion
	}
}
