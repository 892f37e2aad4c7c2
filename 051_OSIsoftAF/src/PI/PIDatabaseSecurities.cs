namespace OSIsoft.AF.PI
{
	using OSIsoft.PI.Net;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;

	/// <summary>
	/// The database security entries (one access list per table of the PI Data Archive) of a
	/// <see cref="PIServer"/>, read from the server on first use and again on <see cref="Refresh"/>.
	/// </summary>
	[DebuggerDisplay("PIDatabaseSecurities Count = {Count}")]
	public sealed class PIDatabaseSecurities : IReadOnlyCollection<DatabaseSecurity>
	{
		private readonly object _lock = new object();
		private IList<DatabaseSecurity> _items;

		internal PIDatabaseSecurities(PIServer piServer)
		{
			Server = piServer;
		}

		/// <summary>Gets the PIServer that owns these database securities.</summary>
		public PIServer Server { get; private set; }

		/// <summary>Gets the number of database security entries.</summary>
		public int Count => Items.Count;

		/// <summary>Gets the database security of the named table, or null when there is none.</summary>
		public DatabaseSecurity this[string tableName]
		{
			get { return Items.FirstOrDefault(item => string.Equals(item.Tablename, tableName, StringComparison.OrdinalIgnoreCase)); }
		}

		/// <summary>Reads the database securities from the server again.</summary>
		public void Refresh()
		{
			lock (_lock)
			{
				_items = null;
			}
		}

		private IList<DatabaseSecurity> Items
		{
			get
			{
				lock (_lock)
				{
					if (_items == null)
					{
						Server.AutoConnect(true, false);
						_items = DatabaseSecurity.Get(Server.Channel);
					}
					return _items;
				}
			}
		}

		/// <summary>Returns an enumerator over the database security entries.</summary>
		public IEnumerator<DatabaseSecurity> GetEnumerator() => Items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
