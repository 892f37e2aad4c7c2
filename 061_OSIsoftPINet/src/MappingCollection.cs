using System.Collections;
using System.Collections.Generic;

namespace OSIsoft.PI.Net
{
	/// <summary>
	/// Represents a collection of Mappings
	/// </summary>
	/// <remarks>
	/// This class is not thread safe.  Throughout the documentation the term 'refreshed' applies. 
	/// This term refers to calling Refresh on the MappingCollection.  If you call this class's Refresh method, this class updates itself with any new mappings returned by the underlying API.
	/// If your application is long running, you can use this method to refresh mappings being cached.
	/// </remarks>
	public class MappingCollection : ICollection<Mapping>, IPIGTableBulk<MappingCollection>
	{
		/// <summary>
		/// Creates an empty MappingCollection
		/// </summary>
		public MappingCollection()
		{
			// A collection built this way has no channel, so Refresh relies on the caller or
			// Mapping's fetch methods to have set _channel first.
			_changeCounter = 0;
			_items = new List<Mapping>();
		}
		#region ICollection<Mapping> Members

		/// <summary>
		/// Gets a counter that indicates the number of changes made to the collection since the last time the collection was fetched from the server
		/// </summary>
		public virtual long ChangeCounter
		{
			get
			{
				return _changeCounter;
			}
		}

		/// <summary>
		/// Gets the filters used when searching for Mappings
		/// </summary>
		public virtual System.Collections.Generic.IEnumerable<BulkSearchFilter> SearchFilter
		{
			get
			{
				return _searchFilter;
			}
		}

		/// <summary>
		/// Gets the channel used to contact the API on the PI Server
		/// </summary>
		public virtual ClientChannel Channel
		{
			get
			{
				return _channel;
			}
		}

		/// <summary>
		/// Refreshes the collections of mappings if changes have been made on the server
		/// </summary>
		/// <returns>true if the collection was updated, false otherwise</returns>
		public virtual bool Refresh()
		{
			// _changeCounter is passed by reference so Refresh advances it; the stored filter,
			// null for collections from GetCollection, decides between a search and a full fetch.
			return PIGTableBulk<MappingCollection, Mapping>.Refresh(this, _channel, ref _changeCounter, _searchFilter, PITBLENUM.PITABLE_PINADMINMAP, Mapping._parseVariantTable);
		}

		/// <summary>
		/// Gets the number of mappings in the collection
		/// </summary>
		public virtual int Count
		{
			get
			{
				return _items.Count;
			}
		}

		/// <summary>
		/// Returns false as new mappings can be added 
		/// </summary>
		public virtual bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Adds an item to the collection
		/// </summary>
		/// <param name="item">The item to add</param>
		public virtual void Add(Mapping item)
		{
			// Only the local list changes; nothing is sent to the server, and duplicates and null
			// are accepted as List allows.
			_items.Add(item);
		}

		/// <summary>
		/// Copies each of the mappings to the specified array
		/// </summary>
		/// <param name="array">The array to copy data into.  This must be allocated and have sufficient size.</param>
		/// <param name="arrayIndex">The first index of the array used to copy this data</param>
		public virtual void CopyTo(Mapping[] array, int arrayIndex)
		{
			_items.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Removes item from the collection
		/// </summary>
		/// <param name="item">The mapping to remove</param>
		/// <returns>True if the mapping was removed.  Otherwise false.</returns>
		public virtual bool Remove(Mapping item)
		{
			// Removal uses Mapping.Equals, so a mapping whose ID or principal name differ from the
			// stored copy is not found.
			return _items.Remove(item);
		}

		/// <summary>
		/// Clears the underlying collection.  This method does not remove mappings on the PI Server.  To do so, call Mapping.Delete.
		/// </summary>
		public virtual void Clear()
		{
			_items.Clear();
		}

		/// <summary>
		/// Determines if the collection contains the specified mapping
		/// </summary>
		/// <param name="item">The mapping to find</param>
		/// <returns>True if the mapping was found, otherwise false</returns>
		public virtual bool Contains(Mapping item)
		{
			// Contains also goes through Mapping.Equals, comparing every field, not just the name.
			return _items.Contains(item);
		}

		/// <summary>
		/// The non-generic enumerator goes through OldGetEnumerator and ends in the generic one, so
		/// both walk the same list.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.OldGetEnumerator();
		}

		/// <summary>
		/// Gets an enumerator over the collection
		/// </summary>
		public virtual IEnumerator OldGetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// Gets an enumerator over the collection
		/// </summary>
		public virtual IEnumerator<Mapping> GetEnumerator()
		{
			return ((IEnumerable<Mapping>)_items).GetEnumerator();
		}
		#endregion

		#region Private members

		private List<Mapping> _items;


		/// <summary>
		/// These are set by Mapping after a fetch or search; internal so that code can write them
		/// without public setters.
		/// </summary>
		internal long _changeCounter;
		internal ClientChannel _channel;
		internal IEnumerable<BulkSearchFilter> _searchFilter;

		#endregion
	}
}
