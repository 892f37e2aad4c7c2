using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace OSIsoft.AF.Notification
{
	/// <summary>
	/// Represents a list of default <see cref="AFDeliveryFormat">AFDeliveryFormats</see> 
	/// to be used for an <see cref="AFNotificationRule"/>.
	/// </summary>
	/// <exclude/>
	[DebuggerDisplay("Count = {Count}")]
	public sealed class AFDefaultDeliveryFormats : IList<AFDeliveryFormat>, IAFList
	{
		#region Private Properties

		private AFList<AFDeliveryFormat> _innerList;

		private AFObject Owner { get { return _innerList.Owner; } }

		#endregion

		#region Internal Constructor

		internal AFDefaultDeliveryFormats()
		{
			_innerList = new AFList<AFDeliveryFormat>();
		}

		internal AFDefaultDeliveryFormats(AFObject owner)
		{
			_innerList = new AFList<AFDeliveryFormat>(owner);
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Compares the stored formats with a set of IDs while ignoring order. A null array matches
		/// only an empty list. Callers must already hold the lock on _innerList.
		/// </summary>
		private bool IsEqual(Guid[] guids)
		{
			// Note: This is only called with the lock already held
			if (guids == null)
				return _innerList.Count == 0;

			if (_innerList.Count != guids.Length)
				return false;

			int count = guids.Length;

			foreach (AFDeliveryFormat deliveryFormat in _innerList)
			{
				if (!deliveryFormat.IsDeleted)
				{
					if (guids.Contains(deliveryFormat.ID))
						count--;
				}
			}
			// Counts down once per stored, non-deleted format whose ID is in guids. Lengths
			// already match, so reaching zero means every stored format is present; duplicate IDs
			// in guids still count once per stored match, e.g. stored {A,B} vs guids {A,A} leaves
			// count 0 and reports equal.
			return count <= 0;
		}
		#endregion

		#region Internal Methods

		/// <summary>
		/// Returns null instead of an empty array when the list is empty; Load and IsEqual treat
		/// null as "no formats", so an empty list survives a round trip.
		/// </summary>
		internal Guid[] ToGuidArray()
		{
			Guid[] guids = null;

			lock (_innerList)
			{
				if (this.Count > 0)
				{
					guids = new Guid[this.Count];
					for (int i = 0; i < guids.Length; i++)
						guids[i] = this[i].ID;
				}
			}

			return guids;
		}

		/// <summary>
		/// Rebuilds the list from stored format IDs and returns true only when the list was
		/// actually reloaded. When IsEqual finds the IDs already match, nothing is touched and
		/// false is returned.
		/// </summary>
		internal bool Load(Guid[] formatIds)
		{
			bool result = false;

			lock (_innerList)
			{
				if (!IsEqual(formatIds))
				{
					result = true;

					// Candidate formats come from the owning rule, or from the owning rule
					// template when the owner is not a rule; any other owner yields no candidates,
					// so the list is left empty.
					var deliveryFormats = Owner as AFNotificationRule != null ? ((AFNotificationRule)Owner).GetAllDeliveryFormats(null) : null;

					if (deliveryFormats == null)
						deliveryFormats = Owner as AFNotificationRuleTemplate != null ? ((AFNotificationRuleTemplate)Owner).GetAllDeliveryFormats(null) : null;

					// Re-load _items with what is needed (as GUIDs)
					this._innerList.ClearItems(true);
					// A null formatIds, or an owner that offers no formats, leaves the list
					// cleared.
					if (deliveryFormats != null && formatIds != null)
					{
						foreach (var formatId in formatIds)
						{
							var deliveryFormat = deliveryFormats[formatId];

							// IDs that are not found, deleted formats and repeated IDs are
							// skipped, so duplicates in formatIds never produce duplicate entries.
							// AddItem with InLoad is used here instead of Add.
							if (deliveryFormat != null && !deliveryFormat.IsDeleted && !this._innerList.Contains(deliveryFormat))
								this._innerList.AddItem(deliveryFormat, AFCollectionMode.InLoad);
						}
					}
				}
			}

			return result;
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the number of the default <see cref="AFDeliveryFormat">AFDeliveryFormats</see>
		/// that are stored
		/// </summary>
		public int Count
		{
			get { return _innerList.Count; }
		}

		/// <summary>
		/// Gets the object at the specified index
		/// </summary>
		public AFDeliveryFormat this[int index]
		{
			get
			{
				lock (_innerList)
				{
					return _innerList[index];
				}
			}
			// Setting by position always throws, because it would bypass the
			// one-format-per-channel rule enforced by the channel indexer.
			set
			{
				throw new System.InvalidOperationException(
					AFSupport.FormatString(Properties.Resources.ERR_SETITEM_NOT_ALLOWED, AFIdentity.DeliveryFormat, value?.Name, AFIdentity.DeliveryFormat));
			}
		}

		/// <summary>
		/// Gets the <see cref="AFDeliveryFormat" /> with the specified unique ID
		/// </summary>
		/// <param name="id"></param>
		/// <returns>
		/// The <see cref="AFDeliveryFormat" /> if it exists, <see langword="null" /> otherwise
		/// </returns>
		public AFDeliveryFormat this[System.Guid id]
		{
			get
			{
				lock (_innerList)
				{
					foreach (AFDeliveryFormat item in this._innerList)
					{
						if (item.ID == id)
							return item;
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the <see cref="AFDeliveryFormat" /> with the specified name
		/// </summary>
		/// <param name="name"></param>
		/// <returns>
		/// The <see cref="AFDeliveryFormat" /> if it exists, <see langword="null" /> otherwise
		/// </returns>
		public AFDeliveryFormat this[string name]
		{
			get
			{
				lock (_innerList)
				{
					foreach (AFDeliveryFormat item in this._innerList)
					{
						// Name lookup passes true to StringCompare, so names are compared without
						// regard to case.
						if (AFSupport.StringCompare(item.Name, name, true))
							return item;
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the <see cref="AFDeliveryFormat"/> with the specified <see cref="AFPlugIn"/>
		/// </summary>
		/// <param name="deliveryChannelPlugIn"></param>
		/// <returns>
		/// The <see cref="AFDeliveryFormat"/> if it exists, <see langword="null"/> otherwise
		/// </returns>
		public AFDeliveryFormat this[AFPlugIn deliveryChannelPlugIn]
		{
			get
			{
				lock (_innerList)
				{
					foreach (AFDeliveryFormat item in this._innerList)
					{
						if (item.DeliveryChannelPlugIn == deliveryChannelPlugIn)
							return item;
					}
				}

				return null;
			}
			set
			{
				// Read-only and null or deleted plug-in checks run before any lock is taken or the
				// list is changed.
				_innerList.CheckReadOnly();

				AFObject.CheckNullOrDeleted(nameof(deliveryChannelPlugIn), deliveryChannelPlugIn);

				// Assigning null removes the format for that channel instead of storing a null
				// entry.
				if (value == null)
				{
					Remove(deliveryChannelPlugIn);
					return;
				}

				// The format must belong to the channel used as the key; a mismatch throws instead
				// of storing it under the wrong channel.
				if (value.DeliveryChannelPlugIn != deliveryChannelPlugIn)
				{
					string msg = Properties.Resources.ERR_DEFAULTDELIVERYFORMATS_DELIVERYCHANNELMISMATCH;

					throw new InvalidOperationException(
						AFSupport.FormatString(
							msg,
							deliveryChannelPlugIn?.FriendlyName(true, false),
							value.FriendlyName(true, false),
							value.DeliveryChannelPlugIn.FriendlyName(true, false)));
				}

				// checkedOut records whether InitEventsAndCheckOut ran, so the finally block
				// raises item events for whatever changed even when Remove or Add throws.
				bool checkedOut = false;
				try
				{
					lock (_innerList)
					{
						var current = this[deliveryChannelPlugIn];

						// Assigning the format already stored for this channel is a no-op, so no
						// check-out happens and no events are raised.
						if (value.Equals(current))
							return;

						checkedOut = _innerList.InitEventsAndCheckOut();

						// The existing format for the channel is removed before the new one is
						// added, which keeps at most one format per delivery channel.
						if (current != null)
							Remove(current);

						_innerList.Add(value);
					}
				}
				finally
				{
					_innerList.RaiseEventItems(checkedOut);
				}
			}
		}

		/// <summary>
		/// Removes the first occurrence of a specific <see cref="AFPlugIn" />
		/// </summary>
		/// <param name="deliveryChannelPlugIn">The <see cref="AFPlugIn" /> to remove</param>
		/// <returns>True if removed, otherwise False</returns>
		public bool Remove(AFPlugIn deliveryChannelPlugIn)
		{
			bool result = false;
			int i = 0;

			lock (_innerList)
			{
				for (; i < this.Count; ++i)
				{
					if (this[i].DeliveryChannelPlugIn == deliveryChannelPlugIn)
					{
						result = true;
						break;
					}
				}

				if (result == true)
					_innerList.RemoveAt(i);
			}

			return result;
		}

		/// <summary>
		/// Determines the index of a specific <see cref="AFDeliveryFormat" />
		/// </summary>
		/// <param name="item">The <see cref="AFDeliveryFormat"/> to locate in the <see cref="AFDefaultDeliveryFormats"/></param>
		/// <returns>The index of deliveryFormat if found in the list; otherwise, -1</returns>
		public int IndexOf(AFDeliveryFormat item)
		{
			return _innerList.IndexOf(item);
		}

		/// <summary>
		/// Inserts an <see cref="AFDeliveryFormat" /> into the <see cref="AFDefaultDeliveryFormats" /> at the specified index
		/// </summary>
		/// <param name="index">The index at which the "item" is to be inserted</param>
		/// <param name="item">The <see cref="AFDeliveryFormat" /> to insert into ths list</param>
		public void Insert(int index, AFDeliveryFormat item)
		{
			lock (_innerList)
			{
				_innerList.Insert(index, item);
			}
		}

		/// <summary>
		/// Removes the <see cref="AFDeliveryFormat" />  at the specified index
		/// </summary>
		/// <param name="index">The index to remove the <see cref="AFDeliveryFormat" /> at</param>
		public void RemoveAt(int index)
		{
			lock (_innerList)
			{
				_innerList.RemoveAt(index);
			}
		}

		/// <summary>
		/// Adds an <see cref="AFDeliveryFormat"/> to the <see cref="AFDefaultDeliveryFormats"/>
		/// </summary>
		/// <param name="item">The <see cref="AFDeliveryFormat"/> to add to the <see cref="AFDefaultDeliveryFormats"/></param>
		public void Add(AFDeliveryFormat item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			 // Routes through the channel indexer so an existing format for the same channel is
			 // replaced rather than duplicated.
			 this[item.DeliveryChannelPlugIn] = item;
		}

		/// <summary>
		/// Removes all <see cref="AFDeliveryFormat"/> instances from the <see cref="AFDefaultDeliveryFormats"/>
		/// </summary>
		public void Clear()
		{
			lock (_innerList)
			{
				_innerList.Clear();
			}
		}

		/// <summary>
		/// Determines whether an <see cref="AFDeliveryFormat"/> is in the <see cref="AFDefaultDeliveryFormats"/>
		/// </summary>
		/// <param name="item">The <see cref="AFDeliveryFormat"/> to locate in the <see cref="AFDefaultDeliveryFormats"/></param>
		/// <returns>True if in the <see cref="AFDefaultDeliveryFormats"/>, otherwise False</returns>
		public bool Contains(AFDeliveryFormat item)
		{
			lock (_innerList)
			{
				return _innerList.Contains(item);
			}
		}

		/// <summary>
		/// Determines whether an <see cref="AFDeliveryFormat"/> is in the <see cref="AFDefaultDeliveryFormats"/>
		/// </summary>
		/// <param name="id">The identity of the <see cref="AFDeliveryFormat"/> to locate in the <see cref="AFDefaultDeliveryFormats"/></param>
		/// <returns>True if in the <see cref="AFDefaultDeliveryFormats"/>, otherwise False</returns>
		public bool Contains(Guid id)
		{
			return this[id] != null;
		}

		/// <summary>
		/// Determines whether an <see cref="AFDeliveryFormat"/> is in the <see cref="AFDefaultDeliveryFormats"/>
		/// </summary>
		/// <param name="name">The name of the <see cref="AFDeliveryFormat"/> to locate in the <see cref="AFDefaultDeliveryFormats"/></param>
		/// <returns>True if in the <see cref="AFDefaultDeliveryFormats"/>, otherwise False</returns>
		public bool Contains(string name)
		{
			return this[name] != null;
		}

		/// <summary>
		/// Copies the entire collection to a compatible one-dimensional array, starting at the specified index of the target array
		/// </summary>
		/// <param name="array">The one-dimensional array to receive the data.</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		public void CopyTo(AFDeliveryFormat[] array, int index)
		{
			lock (_innerList)
			{
				this._innerList.CopyTo(array, index);
			}
		}

		/// <summary>
		/// Removes the specified element from the collection, if it is in the <see cref="AFDefaultDeliveryFormats"/>
		/// </summary>
		/// <param name="item">The element object to remove from the <see cref="AFDefaultDeliveryFormats"/></param>
		/// <returns>True if removed, otherwise False</returns>
		public bool Remove(AFDeliveryFormat item)
		{
			lock (_innerList)
			{
				return _innerList.Remove(item);
			}
		}

		/// <summary>
		/// Returns an enumerator that iterates through the <see cref="AFDefaultDeliveryFormats"/>
		/// </summary>
		public IEnumerator<AFDeliveryFormat> GetEnumerator()
		{
			// The enumerator is returned without holding the lock, so enumerating while another
			// thread changes the list is not protected here.
			return _innerList.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
		#endregion

		#region IAFList

		PISystem IAFList.PISystem { get { return Owner?.PISystem; } }

		AFDatabase IAFList.Database { get { return Owner?.MyDatabase; } }

		AFObject IAFList.Parent { get { return Owner; } }

		AFIdentity IAFList.Identity { get { return AFIdentity.DeliveryFormats; } }

		AFIdentity IAFList.ItemIdentity { get { return AFIdentity.DeliveryFormat; } }

		/// <summary>
		/// A list without an owner is reported as not deleted.
		/// </summary>
		bool IAFList.IsDeleted { get { return Owner?.IsDeleted ?? false; } }

		bool IAFList.SupportsPaging { get { return false; } }

		bool IAFList.IsPaging { get { return false; } }

		int IAFList.PageSize { get { return int.MaxValue; } }

		bool System.Collections.IList.IsReadOnly { get { return IsReadOnly; } }
		bool ICollection<AFDeliveryFormat>.IsReadOnly { get { return IsReadOnly; } }

		bool System.Collections.IList.IsFixedSize => ((System.Collections.IList)this._innerList).IsFixedSize;

		object System.Collections.ICollection.SyncRoot => ((System.Collections.ICollection)this._innerList).SyncRoot;

		bool System.Collections.ICollection.IsSynchronized => ((System.Collections.ICollection)this._innerList).IsSynchronized;

		object System.Collections.IList.this[int index] 
		{
			get { return this[index]; }
			// A value that is not an AFDeliveryFormat becomes null, but the positional setter
			// throws in every case.
			set { this[index] = value as AFDeliveryFormat; }
		}

		AFObject IAFList.this[string name] { get { return this[name]; } }

		AFObject IAFList.this[System.Guid id] { get { return this[id]; } }

		internal bool IsReadOnly
		{
			get { return _innerList.IsReadOnly; }
			set { _innerList.IsReadOnly = value; }
		}

		void IAFList.Sort()
		{
			lock (_innerList)
			{
				_innerList.Sort();
			}
		}

		void IAFList.Sort(System.Collections.IComparer comparer)
		{
			lock (_innerList)
			{
				_innerList.Sort(comparer);
			}
		}

		void IAFList.Sort(int index, int count, System.Collections.IComparer comparer)
		{
			lock (_innerList)
			{
				_innerList.Sort(index, count, comparer);
			}
		}

		/// <summary>
		/// The non-generic Add and Insert go straight to the inner list and skip the per-channel
		/// replacement done by Add(AFDeliveryFormat).
		/// </summary>
		int System.Collections.IList.Add(object value)
		{
			lock (_innerList)
			{
				return ((System.Collections.IList)this._innerList).Add(value);
			}
		}

		bool System.Collections.IList.Contains(object value)
		{
			return Contains(value as AFDeliveryFormat);
		}

		int System.Collections.IList.IndexOf(object value)
		{
			lock (_innerList)
			{
				return ((System.Collections.IList)this._innerList).IndexOf(value as AFDeliveryFormat);
			}
		}

		void System.Collections.IList.Insert(int index, object value)
		{
			lock (_innerList)
			{
				((System.Collections.IList)this._innerList).Insert(index, value as AFDeliveryFormat);
			}
		}

		void System.Collections.IList.Remove(object value)
		{
			Remove(value as AFDeliveryFormat);
		}

		void System.Collections.ICollection.CopyTo(System.Array array, int index)
		{
			lock (_innerList)
			{
				((System.Collections.ICollection)this._innerList).CopyTo(array, index);
			}
		}
		#endregion
	}
}
