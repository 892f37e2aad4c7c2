using OSIsoft.PI.Net;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

using Resources = OSIsoft.AF.Properties.Resources;

namespace OSIsoft.AF.PI
{
	#region PIPointSource
	/// <summary>
	/// A read-only collection of <see cref="PIPointSource"/> objects.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("PIPointSources Count = {Count}")]
	public sealed class PIPointSources : IList<PIPointSource>, IList
	{
		#region IList<PIPointSource> Method

		/// <summary>
		/// Gets the index of the specified <see cref="PIPointSource"/> in the collection.
		/// </summary>
		/// <param name="item">Represents the <see cref="PIPointSource"/> to locate in the collection. The value can be null.</param>
		/// <returns>The index of the <see cref="PIPointSource"/>, if found; otherwise, -1.</returns>
		public int IndexOf(PIPointSource item)
		{
			// Every read of _nameCollection locks on the collection itself, so reads cannot
			// interleave with a Load that is changing it.
			lock (_nameCollection)
			{
				return this._nameCollection.IndexOf(item);
			}
		}

		/// <summary>
		/// Unsupported. This collection is read-only.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="item"></param>
		/// <exception cref="System.NotSupportedException"/>
		void IList<PIPointSource>.Insert(int index, PIPointSource item)
		{
			throw new System.NotSupportedException(Resources.ERR_COLLECTION_READONLY);
		}

		/// <summary>
		/// Unsupported. This collection is read-only.
		/// </summary>
		/// <param name="index"></param>
		/// <exception cref="System.NotSupportedException"/>
		void IList<PIPointSource>.RemoveAt(int index)
		{
			throw new System.NotSupportedException(Resources.ERR_COLLECTION_READONLY);
		}

		/// <summary>
		/// Returns the <see cref="PIPointSource"/> from the collection, at the specified index.
		/// </summary>
		/// <value>The item at the specified index.</value>
		/// <exception cref="System.NotSupportedException"/>
		PIPointSource IList<PIPointSource>.this[int index]
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this[index];
			}
			set
			{
				throw new System.NotSupportedException(Resources.ERR_COLLECTION_READONLY);
			}
		}
		#endregion

		#region IList<PIPointSource> Properties

		/// <summary>
		/// Gets the <see cref="PIPointSource"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the value to get. Valid values for index are from zero to <see cref="Count"/> minus one.</param>
		/// <returns>
		/// The object associated with index.
		/// </returns>
		public PIPointSource this[int index]
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				// return the element in this collection by the index
				lock (_nameCollection)
				{
					return this._nameCollection[index];
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="PIPointSource"/> at the specified name.
		/// </summary>
		/// <param name="name">The name of the value to get.</param>
		/// <returns>The <see cref="PIPointSource"/> object associated with name.</returns>
		public PIPointSource this[string name]
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				PIPointSource result;
				// The result of the lookup is ignored, so an unknown name gives null instead of an
				// exception, while a blank name still throws ArgumentNullException.
				TryGetPIPointSourceByName(name, out result);

				return result;
			}
		}
		#endregion

		#region ICollection<PIPointSource> Method

		/// <summary>
		/// Unsupported. This collection is read-only.
		/// </summary>
		/// <param name="item"></param>
		/// <exception cref="System.NotSupportedException"/>
		void ICollection<PIPointSource>.Add(PIPointSource item)
		{
			throw new System.NotSupportedException(Resources.ERR_COLLECTION_READONLY);
		}

		/// <summary>
		/// Unsupported. This collection is read-only.
		/// </summary>
		/// <exception cref="System.NotSupportedException"/>
		void ICollection<PIPointSource>.Clear()
		{
			throw new System.NotSupportedException(Resources.ERR_COLLECTION_READONLY);
		}

		/// <summary>
		/// Gets a value indicating whether an element is in the <see cref="System.Collections.Generic.ICollection{T}"/>.
		/// </summary>
		/// <param name="item">The object to locate in the <see cref="ICollection{T}"/>.</param>
		/// <returns>
		/// True if item is found in the <see cref="System.Collections.Generic.ICollection{T}"/>; otherwise, false.
		/// </returns>
		public bool Contains(PIPointSource item)
		{
			lock (_nameCollection)
			{
				return this._nameCollection.Contains(item);
			}
		}

		/// <summary>
		/// Copies the elements of the <see cref="System.Collections.Generic.ICollection{T}"/> to an <see cref="Array"/>, starting at a particular index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from <see cref="ICollection{T}"/>. The <see cref="Array"/> must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		public void CopyTo(PIPointSource[] array, int index)
		{
			lock (_nameCollection)
			{
				this._nameCollection.CopyTo(array, index);
			}
		}
		#endregion

		#region ICollection<PIPointSource> Properties

		/// <summary>
		/// Gets the number of elements contained in the collection.
		/// </summary>
		/// <value>The number of elements contained in the collection.</value>
		public int Count
		{
			get
			{
				lock (_nameCollection)
				{
					return this._nameCollection.Count;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="System.Collections.Generic.ICollection{T}"/> is read-only.
		/// </summary>
		/// <value>
		/// True if the <see cref="System.Collections.Generic.ICollection{T}"/> is read-only; otherwise, false.
		/// <para />By default in the AF SDK, PIPointSources is read-only. Hence, the 
		/// default value is true.
		/// </value>
		bool ICollection<PIPointSource>.IsReadOnly
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Unsupported. This collection is read-only.
		/// </summary>
		/// <param name="item"></param>
		/// <exception cref="System.NotSupportedException"/>
		bool ICollection<PIPointSource>.Remove(PIPointSource item)
		{
			throw new System.NotSupportedException(Resources.ERR_COLLECTION_READONLY);
		}
		#endregion

		#region IEnumerable<PIPointSource> Method

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>A <see cref="System.Collections.Generic.IEnumerator{T}"/> that can be used to iterate through the collection.</returns>
		public IEnumerator<PIPointSource> GetEnumerator()
		{
			return this._nameCollection.GetEnumerator();
		}

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>A <see cref="System.Collections.IEnumerator"/> that can be used to iterate through the collection.</returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this._nameCollection.GetEnumerator();
		}
		#endregion

		#region IList Method

		/// <summary>
		/// Unsupported. This collection is read-only.
		/// </summary>
		/// <param name="value"></param>
		/// <exception cref="System.NotSupportedException"/>
		int IList.Add(object value)
		{
			throw new System.NotSupportedException(Resources.ERR_COLLECTION_READONLY);
		}

		/// <summary>
		/// Determines whether the <see cref="PIPointSource"/> is in the collection.
		/// </summary>
		/// <param name="value">The <see cref="PIPointSource"/> to locate in the collection.</param>
		/// <returns>True if the <see cref="PIPointSource"/> is found in the collection; otherwise, false.</returns>
		bool IList.Contains(object value)
		{
			// A value that is not a PIPointSource becomes null through the "as" cast and is looked
			// up as null instead of throwing.
			return ((ICollection<PIPointSource>)this).Contains(value as PIPointSource);
		}

		/// <summary>
		/// Gets the index of the specified <see cref="PIPointSource"/> in the collection.
		/// </summary>
		/// <param name="value">The <see cref="PIPointSource"/> to locate in the collection.</param>
		/// <returns>The index of the <see cref="PIPointSource"/>, if found; otherwise, -1.</returns>
		int IList.IndexOf(object value)
		{
			// As with Contains, an object of another type is looked up as null.
			return this.IndexOf(value as PIPointSource);
		}

		/// <summary>
		/// Unsupported. This collection is read-only.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		/// <exception cref="System.NotSupportedException"/>
		void IList.Insert(int index, object value)
		{
			throw new System.NotSupportedException(Resources.ERR_COLLECTION_READONLY);
		}

		/// <summary>
		/// Unsupported. This collection is read-only.
		/// </summary>
		/// <param name="value"></param>
		/// <exception cref="System.NotSupportedException"/>
		void IList.Remove(object value)
		{
			throw new System.NotSupportedException(Resources.ERR_COLLECTION_READONLY);
		}

		/// <summary>
		/// Unsupported. This collection is read-only.
		/// </summary>
		/// <param name="index"></param>
		/// <exception cref="System.NotSupportedException"/>
		void IList.RemoveAt(int index)
		{
			throw new System.NotSupportedException(Resources.ERR_COLLECTION_READONLY);
		}

		/// <summary>
		/// Unsupported. This collection is read-only.
		/// </summary>
		/// <exception cref="System.NotSupportedException"/>
		void IList.Clear()
		{
			throw new System.NotSupportedException(Resources.ERR_COLLECTION_READONLY);
		}
		#endregion

		#region IList Properties

		/// <summary>
		/// Gets whether the collection has a fixed size.
		/// </summary>
		/// <value>Whether the collection has a fixed size.</value>
		bool IList.IsFixedSize
		{
			get
			{
				// Reported as fixed size so IList consumers do not try to add or remove items. The
				// contents can still change on Refresh.
				return true;
			}
		}

		/// <summary>
		/// Gets whether the collection is read-only.
		/// </summary>
		/// <value>Whether the collection is read-only. Always true.</value>
		bool IList.IsReadOnly
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets an item at the specified index.
		/// </summary>
		/// <value>Object.</value>
		object IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				throw new System.NotSupportedException(Resources.ERR_COLLECTION_READONLY);
			}
		}
		#endregion

		#region ICollection Method

		/// <summary>
		/// Copies the elements of the ICollection to an Array, starting at a particular Array index.
		/// </summary>
		/// <param name="array">The one-dimensional Array that is the destination of the elements copied from the collection. The Array must have zero-based indexing. </param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		void ICollection.CopyTo(Array array, int index)
		{
			lock (_nameCollection)
			{
				((ICollection)this._nameCollection).CopyTo(array, index);
			}
		}
		#endregion

		#region ICollection Properties

		/// <summary>
		/// Gets a value indicating whether access to the ICollection is synchronized (thread safe).
		/// </summary>
		/// <value>
		/// True if access to the ICollection is synchronized (thread safe); otherwise, false.
		/// </value>
		bool ICollection.IsSynchronized
		{
			get
			{
				return ((ICollection)_nameCollection).IsSynchronized;
			}
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the ICollection.
		/// </summary>
		/// <value>
		/// An object that can be used to synchronize access to the <see cref="PIPointSources"/>.
		/// </value>
		/// <remarks>
		/// This property returns the synchronization object of the underlying collection.
		/// </remarks>
		object ICollection.SyncRoot
		{
			get
			{
				// This is the underlying collection's SyncRoot. This class locks on
				// _nameCollection itself, not on the object returned here.
				return ((ICollection)_nameCollection).SyncRoot;
			}
		}
		#endregion

		#region PIPointSources Properties

		/// <summary>
		/// Gets the PI Server that these sources belong to.
		/// </summary>
		/// <value>The PI Server that these sources belong to.</value>
		public PIServer Server { get; private set; }

		#endregion

		#region PIPointSources Methods

		/// <summary>
		/// Forces to load all PI point sources.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public void Refresh()
		{
			// Always reloads, whatever was loaded before. Sources deleted on the server are
			// removed here, and renamed ones are re-keyed.
			Load(true);
		}

		/// <summary>
		/// Determines whether a source name is in the collection.
		/// </summary>
		/// <param name="name">The source name to locate in the collection.</param>
		/// <returns>True if the <see cref="PIPointSource"/> is found in the collection; otherwise, false.</returns>
		public bool Contains(string name)
		{
			lock (_nameCollection)
			{
				return this._nameCollection.Contains(name);
			}
		}
		#endregion

		#region Private/Internal Methods

		/// <summary>
		/// Initializes a new instance of the <see cref="PIPointSources"/> class.
		/// </summary>
		/// <param name="piServer">Represents the PI Server containing this value.</param>
		internal PIPointSources(PIServer piServer)
		{
			// Server must be set before AutoConnect and Load, because both go through it. Load
			// reads from Server.Channel, so the connection is made first.
			this.Server = piServer;

			this.AutoConnect();
			// load
			Load(true);
		}

		private void AutoConnect()
		{
			Server.AutoConnect(true, false);
		}

		/// <summary>
		/// Runs under the collection lock so readers never see a half-updated list. With force
		/// false it does nothing once a load has succeeded; the constructor and Refresh both pass
		/// true, so every call reloads from the server.
		/// </summary>
		private void Load(bool force)
		{
			lock (_nameCollection)
			{
				if (force || !_isLoaded)
				{
					// A failed server read throws out of this method before the collection is
					// touched and before _isLoaded is set, so the entries from the last good load
					// stay as they were.
					var ptSources = GetAllPointSources();
					if (ptSources == null)
						return;

					// remove old ptSource
					foreach (PIPointSource piPS in _nameCollection.Where(piPS 
						=> ptSources.ContainsKey(piPS.ID) == false).ToList())
						this._nameCollection.Remove(piPS.Name);

					// Entries are matched to server sources by ID (the source code), not by name,
					// so a source renamed on the server keeps its existing PIPointSource object,
					// and callers holding that object see the new name.
					foreach (KeyValuePair<long, OSIsoft.PI.Net.PIPointSource> ptSource in ptSources)
					{
						var items = _nameCollection.Where(piPS
							=> piPS.ID == ptSource.Key);
						// When a source's ID matches, the existing object is updated in place;
						// otherwise a new object is added. Each ID appears at most once among the
						// server sources, because the dictionary keys are unique.
						if (items.Count() > 0)
						{
							PIPointSource oldItem = items.First();
							// The name key must be moved before UpdatePIPointSource overwrites
							// Name. The collection is keyed by name, and afterwards the old key
							// could no longer be found from the item. For example, ID 7 renamed
							// from "A" to "B" is re-keyed from "A" to "B" first, then its fields
							// are copied.
							_nameCollection.ChangeKey(oldItem, oldItem.Name, ptSource.Value.Name); // in case it was changed
							PIPointSource.UpdatePIPointSource(ptSource.Value, oldItem);
						}
						else
						{
							_nameCollection.Add(new PIPointSource(Server, ptSource.Value));
						}
					}

					_isLoaded = true;
				} // end of if
			}
		}

		/// <summary>
		/// Reads every point source from the server into a dictionary keyed by its code.
		/// Dictionary.Add throws ArgumentException if the server returns two sources with the same
		/// code, so duplicates are never kept silently.
		/// </summary>
		private Dictionary<long, OSIsoft.PI.Net.PIPointSource> GetAllPointSources()
		{
			Dictionary<long, OSIsoft.PI.Net.PIPointSource> ptSources
				= new Dictionary<long, OSIsoft.PI.Net.PIPointSource>();

			try
			{
				foreach (OSIsoft.PI.Net.PIPointSource item in OSIsoft.PI.Net.PIPointSource.Get(Server.Channel))
				{
					ptSources.Add(item.Code, item);
				}
			}
			catch (OSIsoft.PI.Net.PIException piEx)
			{
				// Errors from the PI.Net layer are rethrown as this library's PIException, tied to
				// this server, so callers only have to handle one exception type.
				throw PIException.ConvertToPIException(Server, piEx, null, null, false);
			}

			return ptSources;
		}

		/// <summary>
		/// A null, empty or all-blank name throws ArgumentNullException rather than returning
		/// false. The name is trimmed before lookup, so " Foo " finds "Foo". A name not in the
		/// collection leaves piPS null, which the string indexer returns as is.
		/// </summary>
		private bool TryGetPIPointSourceByName(string name, out PIPointSource piPS)
		{
			if (string.IsNullOrWhiteSpace(name))
				throw new ArgumentNullException("name");

			name = AFSupport.TrimString(name);

			lock (_nameCollection)
			{
				return this._nameCollection.TryGetValue(name, out piPS);
			}
		}

		private AFBaseNameCollection<PIPointSource> _nameCollection
			= new AFBaseNameCollection<PIPointSource>();

		private bool _isLoaded = false;
		#endregion
	}
	#endregion

	#region PIPointSource
	/// <summary>
	/// Represents a point source in the PI Data Archive.
	/// </summary>
	public sealed class PIPointSource : IAFNamedObject, IComparable<PIPointSource>,
		IComparable, IEquatable<PIPointSource>
	{
		#region PIPointSource Properties

		/// <summary>
		/// Gets the PI Server that owns this data archive.
		/// </summary>
		/// <value>The PI Server that contains this object.</value>
		public PIServer Server { get; private set; }

		/// <summary>
		/// Gets the code that identifies this point source.
		/// </summary>
		/// <value>The code of this point source.</value>
		internal long ID { get; private set; }

		/// <summary>
		/// Gets the name of this object.
		/// </summary>
		/// <value>The name of this object.</value>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the description of this object.
		/// </summary>
		/// <value>The description of this object.</value>
		public string Description { get; internal set; }

		/// <summary>Gets the count (number of PI Points) of the PI Point source.</summary>
		/// <value>Returns the number of PI Points for this source in the PI Data Archive.</value>
		public long PointCount { get; private set; }


		#endregion

		#region PIPointSource Methods

		// to be used internally first time or for updating
		internal static void UpdatePIPointSource(OSIsoft.PI.Net.PIPointSource pointSource, PIPointSource piPointSource)
		{
			// Only Name, Description and PointCount are copied; ID and Server stay as they were.
			// The caller has already matched the two by code.
			piPointSource.Name = pointSource.Name;
			piPointSource.Description = pointSource.Description;
			piPointSource.PointCount = pointSource.Count;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PIPointSource"/> class.
		/// </summary>
		/// <param name="piServer">Represents the PI Server containing this source.</param>
		/// <param name="pointSource">Represents the source code, name, description and count.</param>
		internal PIPointSource(PIServer piServer, OSIsoft.PI.Net.PIPointSource pointSource)
		{
			this.Server = piServer;
			// ID is taken from the server's source code and never changes after construction.
			// Name, Description and PointCount can be overwritten later by UpdatePIPointSource.
			this.ID = pointSource.Code;
			Name = pointSource.Name;
			Description = pointSource.Description;
			PointCount = pointSource.Count;
		}

		#endregion

		#region ICompareable/IComparable<PIPointSource> Methods

		/// <summary>
		/// Compares the current instance with another object of the same type and returns an
		/// integer that indicates whether the current instance precedes, follows, or occurs
		/// in the same position in the sort order as the other object.
		/// </summary>
		/// <param name="obj">An object to compare with this instance.</param>
		/// <returns>
		/// A value that indicates the relative order of the objects being compared.
		/// The return value has the following meanings: 
		/// 
		/// Value | Meaning  
		/// -----------   
		/// Less than zero | This instance precedes <paramref name="obj"/> in the sort order.
		/// Zero | This instance occurs in the same position in the sort order as <paramref name="obj"/>.
		/// Greater than zero | This instance follows <paramref name="obj"/> in the sort order.
		/// </returns>
		/// <exception cref="System.ArgumentException">Attempts to compare a PIPointSource object to an object of another type.</exception>
		public int CompareTo(object obj)
		{
			if (obj == null) return 1;
			// The class is sealed, so in practice only an object of exactly this type passes this
			// check. Anything else throws ArgumentException instead of being ordered.
			if (this.GetType() != obj.GetType() && !this.GetType().IsSubclassOf(obj.GetType()) && !obj.GetType().IsSubclassOf(this.GetType()))
				throw new ArgumentException(AFSupport.FormatString(Resources.ERR_TYPE_MISMATCH, obj.GetType(), this.GetType()), "obj");

			return CompareTo(obj as PIPointSource);
		}

		/// <summary>
		/// Compares the current instance with another object of the same type and returns an
		/// integer that indicates whether the current instance precedes, follows, or occurs
		/// in the same position in the sort order as the other object.
		/// </summary>
		/// <param name="obj">An object to compare with this instance.</param>
		/// <returns>
		/// A value that indicates the relative order of the objects being compared.
		/// The return value has the following meanings: 
		///    
		/// Value | Meaning  
		/// -----------   
		/// Less than zero | This instance precedes <paramref name="obj"/> in the sort order.
		/// Zero | This instance occurs in the same position in the sort order as <paramref name="obj"/>.
		/// Greater than zero | This instance follows <paramref name="obj"/> in the sort order.
		/// </returns>
		public int CompareTo(PIPointSource obj)
		{
			// A null argument sorts before every instance, so this instance compares as greater.
			if ((object)obj == null) return 1;

			// Ordering is by name only, ignoring case and using the current culture. Two sources
			// from different servers with the same name compare as 0 even though Equals returns
			// false for them.
			return string.Compare(Name, obj.Name, StringComparison.CurrentCultureIgnoreCase);
		}
		#endregion

		#region IEquatable<PIPointSource> Methods

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj">An object to compare with this instance.</param>
		/// <returns>True if the specified point sources are equal; otherwise, false.</returns>
		public bool Equals(PIPointSource obj)
		{
			// Equality uses ID and Server, not Name, so a renamed source still equals its earlier
			// copy. Any exception, such as a null Server, makes the result false instead of
			// propagating.
			try
			{
				if ((object)obj == null) return false;
				if (!this.ID.Equals(obj.ID)) return false;
				if (!this.Server.Equals(obj.Server)) return false;

				return true;
			}
			catch
			{
				return false;
			}
		}
		#endregion

		#region Object Methods

		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj">The object to compare with the current object.</param>
		/// <returns>True if the specified object is equal to the current object; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			return this.Equals(obj as PIPointSource);
		}

		/// <summary>
		/// Generates a 32-bit signed integer that identifies the current instance.
		/// </summary>
		/// <returns>A 32-bit signed integer that identifies this instance.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public override int GetHashCode()
		{
			// Hashes ID only. This fits Equals, because equal instances always share an ID.
			// Same-ID sources on different servers share a hash but are not equal.
			return ID.GetHashCode();
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>The name of the point source.</returns>
		public override string ToString()
		{
			return this.Name;
		}
		#endregion

		#region Operators

		/// <summary>
		/// Determines whether the left side value is equivalent to the right side value. This operator depends on Equals().
		/// </summary>
		/// <param name="lhs">The left-hand side.</param>
		/// <param name="rhs">The right-hand side.</param>
		/// <returns>True if the arguments are equal, false otherwise.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator ==(PIPointSource lhs, PIPointSource rhs)
		{
			// Two nulls are equal, and null never equals an instance. The object casts stop the
			// operator from calling itself.
			if ((object)lhs == null) return ((object)rhs == null);

			// This calls PIPointSource.Equals(PIPointSource).
			return lhs.Equals(rhs);
		}

		/// <summary>
		/// Determines whether the left side value is not equivalent to the right side value. This operator depends on Equals().
		/// </summary>
		/// <param name="lhs">The left-hand side.</param>
		/// <param name="rhs">The right-hand side.</param>
		/// <returns>True if the arguments are different, false otherwise.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator !=(PIPointSource lhs, PIPointSource rhs)
		{
			if ((object)lhs == null) return ((object)rhs != null);

			// This calls PIPointSource.Equals(PIPointSource).
			return !lhs.Equals(rhs);
		}
		/// <summary>
		/// Determines whether the left side value is “less” than the right side value.
		/// This operator depends on CompareTo().
		/// </summary>
		/// <param name="lhs">The left-hand side.</param>
		/// <param name="rhs">The right-hand side.</param>
		/// <returns>True if the left side is “less” than the right, false otherwise.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator <(PIPointSource lhs, PIPointSource rhs)
		{
			// Null sorts before everything except null, matching CompareTo treating null as
			// smallest. For example, null < x is true, and null < null is false.
			if ((object)lhs == null) return ((object)rhs != null);

			return lhs.CompareTo(rhs) < 0;
		}

		/// <summary>
		/// Determines whether the left side value is “less than or equal” to the right side value.
		/// </summary>
		/// <param name="lhs">The left-hand side.</param>
		/// <param name="rhs">The right-hand side.</param>
		/// <returns>True if the left side is “less then or equal” to the right, false otherwise.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator <=(PIPointSource lhs, PIPointSource rhs)
		{
			// Null is less than or equal to any value, including null.
			if ((object)lhs == null) return true;

			return lhs.CompareTo(rhs) <= 0;
		}

		/// <summary>
		/// Determines whether the left side value is “greater” than the right side value.
		/// </summary>
		/// <param name="lhs">The left-hand side.</param>
		/// <param name="rhs">The right-hand side.</param>
		/// <returns>True if the left side is “greater” than the right, false otherwise.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator >(PIPointSource lhs, PIPointSource rhs)
		{
			// Null is never greater than anything.
			if ((object)lhs == null) return false;

			return lhs.CompareTo(rhs) > 0;
		}

		/// <summary>
		/// Determines whether the left side value is “greater than or equal” to the right side value.
		/// </summary>
		/// <param name="lhs">The left-hand side.</param>
		/// <param name="rhs">The right-hand side.</param>
		/// <returns>True if the left side is “greater than or equal” to the right, false otherwise.</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator >=(PIPointSource lhs, PIPointSource rhs)
		{
			// Null is greater than or equal only to null. A non-null left side compared with a
			// null right side returns true through CompareTo, which returns 1.
			if ((object)lhs == null) return ((object)rhs == null);

			return lhs.CompareTo(rhs) >= 0;
		}
		#endregion
	}
	#endregion
}
