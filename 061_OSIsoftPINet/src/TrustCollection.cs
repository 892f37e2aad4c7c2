using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace OSIsoft.PI.Net
{
	/// <summary>
	/// This class contains a collection of Trusts.
	/// </summary>
	public class TrustCollection : ICollection<Trust>, IPIGTableBulk<TrustCollection>
	{
		/// <summary>
		/// Holds the trusts in the order they were added, and duplicates are allowed.
		/// </summary>
		private List<Trust> _items;

		/// <summary>
		/// Creates a new instance of TrustCollection
		/// </summary>
		public TrustCollection()
		{
			// A counter of 0 makes the first Refresh load everything.
			_changeCounter = 0;
			_items = new List<Trust>();
		}

		internal long _changeCounter;
		/// <summary>
		/// Gets the current change counter of the collection.
		/// </summary>
		public virtual long ChangeCounter { get { return _changeCounter; } }
		/// <summary>
		/// Null for collections from GetCollection. Refresh then fetches a delta by change counter
		/// rather than re-running a search.
		/// </summary>
		internal IEnumerable<BulkSearchFilter> _searchFilter;
		/// <summary>
		/// Gets the filter used when getting the collection.
		/// </summary>
		public virtual IEnumerable<BulkSearchFilter> SearchFilter { get { return _searchFilter; } }
		/// <summary>
		/// Null for a collection built with the public constructor until one of the Trust methods
		/// fills it in.
		/// </summary>
		internal ClientChannel _channel;
		/// <summary>
		/// Gets the channel used to retrieve and will be used to update this collection.
		/// </summary>
		public virtual ClientChannel Channel { get { return _channel; } }

		/// <summary>
		/// Refreshes the collection with the current state of the server.
		/// </summary>
		/// <returns>True if the collection was updated. Most likely due to the Change Counter having been incremented.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Refresh()
		{
			// The counter is passed by ref so a successful refresh advances it in place.
			return PIGTableBulk<TrustCollection, Trust>.Refresh(
				this,
				_channel,
				ref _changeCounter,
				_searchFilter,
				PITBLENUM.TRN_TYPE,
				Trust._parseVariantTable);
		}

		#region ICollection Members
		/// <summary>See base member</summary>
		public virtual int Count
		{
			get { return _items.Count; }
		}

		/// <summary>See base member</summary>
		public virtual bool IsReadOnly
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return false; }
		}

		/// <summary>See base member</summary>
		public virtual void Add(Trust item)
		{
			_items.Add(item);
		}

		/// <summary>See base member</summary>
		public virtual void CopyTo(Trust[] array, int arrayIndex)
		{
			_items.CopyTo(array, arrayIndex);
		}

		/// <summary>See base member</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Remove(Trust item)
		{
			// Removal uses Trust.Equals, so it removes the first item whose fields all match, not
			// necessarily the same instance.
			return _items.Remove(item);
		}

		/// <summary>See base member</summary>
		public virtual void Clear()
		{
			_items.Clear();
		}

		/// <summary>See base member</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Contains(Trust item)
		{
			return _items.Contains(item);
		}
		#endregion

		//Need to create a non-generic wrapper to satisify interface
		public virtual IEnumerator OldGetEnumerator()
		{
			// Forwards to the generic enumerator so both interfaces walk the same list.
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.OldGetEnumerator();
		}

		/// <summary>See base member</summary>
		public virtual IEnumerator<Trust> GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	} // end class TrustCollection
} // end namespace OSIsoft.PI.Net
