using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;

namespace OSIsoft.AF
{
	/// <summary>
	/// A list of named <see cref="PISystem"/> objects with their respective connection information.
	/// <para/>
	/// This object is the root of the PI AF object hierarchy accessible via the default AF SDK directory. 
	/// <para/>
	/// Objects in the PI AF model are represented primarily as mutable, strongly-typed .NET classes. 
	/// Most AF objects can be uniquely identified by string-based names. 
	/// Child objects can also be optionally identified by unique identifiers that can be set by applications. 
	/// <para/>
	/// Mutable lists containing one type of child object can also be accessed via strongly-typed properties. For example, collections of child objects such as 
	/// <see cref="PISystem.Databases"/> and <see cref="AFDatabase.Elements"/> can be accessed via an indexer or enumerator. Collections that support 
	/// only a subset of the specified interfaces will throw <see cref="NotSupportedException"/>. 
	/// Additional properties that may define other object properties or relationships are noted on the individual object.
	/// <para/>
	/// Thread safety: Since this collection represents a moment-in-time snapshot of a variety of "live" PI AF server objects, 
	/// this collection should strictly be used only for inspect, read-only purposes and should not be reused or cached outside the 
	/// scope of an individual transaction.  
	/// <para/>
	/// To get an updated version of the configuration data, a new instance or call to <see cref="PISystems.Refresh()"/> must be issued.
	/// Direct writing or saving of this collection is not supported at this time. Please use the <see cref="PISystemConfigurationEnterprise"/> 
	/// object to make changes.
	/// </summary>
	[DebuggerDisplay("PISystems Count = {Count}")]
	public sealed class PISystems : IList<PISystem>, IAFList, IAFChangedEvent
	{
		/// <summary>
		/// Designates the options to use for the PISystems. 
		/// </summary>
		[TypeConverter(typeof(AFEnumConverter))]
		[Flags]
		public enum AFDirectoryOptions
		{
			/// <summary>
			/// Only use the manually configured PI AF servers.
			/// </summary>
			None = 0,
			/// <summary>
			/// Automatically add unknown PI AF Servers.
			/// </summary>
			AutoAdd = 1,
			/// <summary>
			/// Check the IP address of the manually configured PI AF servers.
			/// Use this option mainly with DNS aliases.
			/// </summary>
			CheckIP = 2,
			/// <summary>
			/// Use Auto-Add and IP checking of PI AF servers.
			/// </summary>
			Default = AutoAdd | CheckIP,
		}

		/// <summary>
		/// Create an instance of PISystems.
		/// </summary>
		public PISystems()
			: this(false)
		{ }

		/// <summary>
		/// Create an instance of PISystems.
		/// </summary>
		/// <param name="forceNewInstance">If <c>true</c>, then a new instance object will be created. Otherwise
		/// the common cached copy is used.
		/// </param>
		public PISystems(bool forceNewInstance)
		{
			// The expiry check runs before any shared or fresh list is fetched, so an expired
			// assembly never gets a list.
			CheckTimeout();
			// With forceNewInstance false, every wrapper built this way shares one cached
			// PISystemsGlobal, so Add, Remove, Sort, Clear and Refresh through one wrapper show up
			// in all the others.
			_piSystems = _piSystemsManager.GetPISystems(forceNewInstance);
		}

		/// <summary>
		/// Wraps an existing PISystemsGlobal and skips the expiry check the public constructors
		/// perform.
		/// </summary>
		internal PISystems(PISystemsGlobal globalPISystems)
		{
			_piSystems = globalPISystems;
		}

		/// <summary>
		/// One manager for the whole process; it decides whether a caller gets the cached or a new
		/// PISystemsGlobal.
		/// </summary>
		private static PISystemsManager _piSystemsManager = new PISystemsManager();

		internal static PISystemsManager Manager { get { return _piSystemsManager; } }

		/// <summary>
		/// Throws InvalidOperationException once the local clock is past the TimeOutDate of the
		/// AssemblyTimeOutDateAttribute found on the calling assembly. With no such attribute, it
		/// never throws.
		/// </summary>
		static private void CheckTimeout()
		{
			if (!_isTimeoutChecked)
			{
				// Assembly.GetCallingAssembly returns the assembly of the method that called
				// CheckTimeout, so the attribute is looked up there.
				AssemblyTimeOutDateAttribute timeOutAttribute = Attribute.GetCustomAttribute(Assembly.GetCallingAssembly(), typeof(AssemblyTimeOutDateAttribute)) as AssemblyTimeOutDateAttribute;
				if ((timeOutAttribute != null) && (DateTime.Now > timeOutAttribute.TimeOutDate))
				{
					throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_TIMEOUT, AFSupport.GetVersionString()));
				}
			}
			// The flag is set only when no exception was thrown. After one check passes, later
			// constructions skip it, even if the date passes while the process runs. An expired
			// check throws again on every construction.
			_isTimeoutChecked = true;
		}


		#region List operations

		#region IList operations

		/// <summary>
		/// Determines the index of a specific item in the collection.
		/// </summary>
		/// <param name="item">The <see cref="PISystem"/> to use in determining the index.</param>
		/// <returns>The index of <paramref name="item"/> if found in the list; otherwise, -1.</returns>
		[DebuggerStepThrough]
		public Int32 IndexOf(PISystem item)
		{
			return _piSystems.IndexOf(item);
		}

		[DebuggerStepThrough]
		void IList<PISystem>.Insert(Int32 index, PISystem item)
		{
			_piSystems.Insert(index, item);
		}

		/// <summary>
		/// Removes the item at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the item to remove.</param>
		[DebuggerStepThrough]
		public void RemoveAt(Int32 index)
		{
			_piSystems.RemoveAt(index);
		}

		/// <summary>
		/// The explicit IList&lt;PISystem&gt; indexer can be read but not assigned. Items enter
		/// only through Add or Insert.
		/// </summary>
		PISystem IList<PISystem>.this[Int32 index]
		{
			[DebuggerStepThrough]
			get
			{
				return _piSystems[index];
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		
		/// <summary>
		/// Gets the item at a specified index.
		/// </summary>
		/// <param name="index">The index at which to get the value.</param>
		public PISystem this[Int32 index]
		{
			[DebuggerStepThrough]
			get
			{
				return _piSystems[index];
			}
		}

		/// <summary>
		/// Gets the item with the specified name.
		/// </summary>
		/// <param name="name">The name of the item to get.</param>
		public PISystem this[String name]
		{
			[DebuggerStepThrough]
			get
			{
				return _piSystems[name];
			}
		}

		/// <summary>
		/// Gets the item with the specified id.
		/// </summary>
		/// <param name="id">The id of the item to get.</param>
		public PISystem this[Guid id]
		{
			[DebuggerStepThrough]
			get
			{
				return _piSystems[id];
			}
		}


		#endregion IList operations

		#region ICollection operations

		[DebuggerStepThrough]
		void ICollection<PISystem>.Add(PISystem item)
		{
			_piSystems.Add(item);
		}

		/// <summary>
		/// Removes all items from the collection.
		/// </summary>
		[DebuggerStepThrough]
		public void Clear()
		{
			_piSystems.Clear();
		}

		[DebuggerStepThrough]
		bool ICollection<PISystem>.Contains(PISystem item)
		{
			return _piSystems.Contains(item);
		}

		/// <summary>
		/// Copies the elements of the collection to an <see cref="Array"/>, starting at a particular <see cref="Array"/> index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from the collection.</param>
		/// <param name="index">The zero-based index in <paramref name="array"/> at which copying begins.</param>
		[DebuggerStepThrough]
		public void CopyTo(PISystem[] array, Int32 index)
		{
			_piSystems.CopyTo(array, index);
		}

		/// <summary>
		/// Gets the count of items in the collection.
		/// </summary>
		public Int32 Count
		{
			[DebuggerStepThrough]
			get
			{
				return _piSystems.Count;
			}
		}

		Boolean ICollection<PISystem>.IsReadOnly
		{
			[DebuggerStepThrough]
			get
			{
				return (_piSystems as ICollection<PISystem>).IsReadOnly;
			}
		}

		/// <summary>
		/// Removes an item from the collection, if it is a member.
		/// </summary>
		/// <param name="item">The item to remove.</param>
		/// <returns><c>true</c> if the values was removed from the collection; otherwise <c>false</c></returns>
		[DebuggerStepThrough]
		public Boolean Remove(PISystem item)
		{
			return _piSystems.Remove(item);
		}


		#endregion ICollection operations

		#region IEnumerable operations

		/// <summary>
		/// Gets an enumerator that iterates the items of the collection.
		/// </summary>
		/// <returns>An <see cref="IEnumerator"></see> that can be used to iterate the collection.</returns>
		[DebuggerStepThrough]
		public IEnumerator<PISystem> GetEnumerator()
		{
			return _piSystems.GetEnumerator();
		}

		[DebuggerStepThrough]
		IEnumerator IEnumerable.GetEnumerator()
		{
			return _piSystems.GetEnumerator();
		}
		#endregion IEnumerable operations

		#endregion List operations


		#region IAFListSupport

		/// <summary>
		/// This list is the root of the hierarchy, so it has no owning PISystem, database or
		/// parent. Those three members return null.
		/// </summary>
		PISystem IAFList.PISystem
		{
			[DebuggerStepThrough]
			get
			{
				return null;
			}
		}

		AFDatabase IAFList.Database
		{
			[DebuggerStepThrough]
			get
			{
				return null;
			}
		}

		AFObject IAFList.Parent
		{
			[DebuggerStepThrough]
			get
			{
				return null;
			}
		}

		/// <summary>
		/// This is the identity of the items (PISystem objects). The list's own identity is the
		/// Identity property, which returns Systems.
		/// </summary>
		AFIdentity IAFList.ItemIdentity
		{
			[DebuggerStepThrough]
			get
			{
				return AFIdentity.System;
			}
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
			get
			{
				return false;
			}
		}

		bool IAFList.IsPaging
		{
			[DebuggerStepThrough]
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The list is never paged, so the page size is unbounded and the whole list is one page.
		/// </summary>
		int IAFList.PageSize
		{
			[DebuggerStepThrough]
			get
			{
				return int.MaxValue;
			}
		}

		AFObject IAFList.this[Guid id]
		{
			[DebuggerStepThrough]
			get
			{
				return this[id];
			}
		}

		AFObject IAFList.this[string name]
		{
			[DebuggerStepThrough]
			get
			{
				return this[name];
			}
		}

		/// <summary>
		/// The non-generic Sort always covers the full range, from 0 to the current Count.
		/// </summary>
		void IAFList.Sort(IComparer comparer)
		{
			_piSystems.Sort(0, this.Count, comparer);
		}

		void IAFList.Sort(Int32 index, Int32 count, IComparer comparer)
		{
			_piSystems.Sort(index, count, comparer);
		}
		#endregion IAFListSupport


		#region IAFList

		/// <summary>
		/// A value that is not a PISystem reaches the typed Add as null. The index returned is
		/// Count - 1, the last position after the add.
		/// </summary>
		[DebuggerStepThrough]
		Int32 IList.Add(object value)
		{
			(this as ICollection<PISystem>).Add(value as PISystem);
			return Count - 1;
		}

		/// <summary>
		/// A non-PISystem value is passed on as null instead of making this return false right
		/// away.
		/// </summary>
		[DebuggerStepThrough]
		Boolean IList.Contains(object value)
		{
			return (this as ICollection<PISystem>).Contains(value as PISystem);
		}

		/// <summary>
		/// A non-PISystem value is looked up as null.
		/// </summary>
		[DebuggerStepThrough]
		Int32 IList.IndexOf(object value)
		{
			return this.IndexOf(value as PISystem);
		}

		[DebuggerStepThrough]
		void IList.Insert(Int32 index, object value)
		{
			(this as IList<PISystem>).Insert(index, value as PISystem);
		}

		Boolean IList.IsFixedSize
		{
			[DebuggerStepThrough]
			get
			{
				return (_piSystems as IList).IsFixedSize;
			}
		}

		/// <summary>
		/// Reports the same value as ICollection&lt;PISystem&gt;.IsReadOnly, so both interfaces
		/// agree.
		/// </summary>
		Boolean IList.IsReadOnly
		{
			[DebuggerStepThrough]
			get
			{
				return (this as ICollection<PISystem>).IsReadOnly;
			}
		}

		[DebuggerStepThrough]
		void IList.Remove(object value)
		{
			(this as ICollection<PISystem>).Remove(value as PISystem);
		}

		/// <summary>
		/// Read-only through IList as well. Assigning by index always throws NotSupportedException.
		/// </summary>
		Object IList.this[Int32 index]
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

		[DebuggerStepThrough]
		void ICollection.CopyTo(Array array, Int32 index)
		{
			(_piSystems as ICollection).CopyTo(array, index);
		}

		Boolean ICollection.IsSynchronized
		{
			[DebuggerStepThrough]
			get
			{
				return (_piSystems as ICollection).IsSynchronized;
			}
		}

		Object ICollection.SyncRoot
		{
			[DebuggerStepThrough]
			get
			{
				return (_piSystems as ICollection).SyncRoot;
			}
		}

		#endregion IAFList

		#region Properties

		/// <summary>
		/// Gets AFIdentity of this object.
		/// </summary>
		public AFIdentity Identity
		{
			[DebuggerStepThrough]
			get { return AFIdentity.Systems; }
		}

		/// <summary>
		/// Get/Set AFDirectoryOptions for this PISystems.
		/// </summary>
		public static AFDirectoryOptions DirectoryOptions
		{
			// Static and kept in AFGlobalSettings, so setting it through any access point changes
			// the value every PISystems instance reads.
			get { return AFGlobalSettings.PISystemsDirectoryOptions; }
			set { AFGlobalSettings.PISystemsDirectoryOptions = value; }
		}

		/// <summary>
		/// The version of the object.
		/// </summary>
		public String Version
		{
			// Static on PISystemsGlobal, so every instance reports the same version.
			[DebuggerStepThrough]
			get { return OSIsoft.AF.PISystemsGlobal.Version; }
		}

		///<summary>
		/// Gets or sets the default PISystem.
		/// </summary>
		public PISystem DefaultPISystem
		{
			[DebuggerStepThrough]
			get
			{
				return _piSystems.DefaultPISystem;
			}
			[DebuggerStepThrough]
			set
			{
				_piSystems.DefaultPISystem = value;
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Sets the application identity to consistently use in log files
		/// </summary>
		/// <param name="appIdentity">The application identity.</param>
		[DebuggerStepThrough]
		public void SetApplicationIdentity(String appIdentity)
		{
			// The identity is set on PISystemsGlobal, not on this instance, so it applies to every
			// PISystems.
			PISystemsGlobal.SetApplicationIdentity(appIdentity);
		}

		/// <summary>
		/// Updates the collection with the data from the directory.
		/// New PISystem and AFDatabase object of the same names are preserved.
		/// </summary>
		[DebuggerStepThrough]
		public void Refresh()
		{
			// Refreshes connected PISystem objects but leaves databases alone; the two-flag
			// overload is needed to refresh databases.
			Refresh(true);
		}

		/// <summary>
		/// Updates the collection with the data from the directory. 
		/// New AFDatabase objects of the same <see cref="AFDatabase.Name"/> and parent <see cref="PISystem"/> are preserved.
		/// </summary>
		/// <param name="refreshConnectedPISystems">If <c>true</c>, then refresh connected <see cref="PISystem"/> objects.</param>
		[DebuggerStepThrough]
		public void Refresh(Boolean refreshConnectedPISystems)
		{
			// Databases are not refreshed on this path.
			Refresh(refreshConnectedPISystems, false);
		}

		/// <summary>
		/// Updates the collection with the data from the directory. 
		/// New PISystem and AFDatabase objects of the same names are preserved.
		/// </summary>
		/// <param name="refreshConnectedPISystems">If <c>true</c>, then refresh connected <see cref="PISystem"/> objects.</param>
		/// <param name="refreshDatabases">If <c>true</c>, then also refresh all the <see cref="AFDatabase"/> objects in the list.</param>
		[DebuggerStepThrough]
		public void Refresh(Boolean refreshConnectedPISystems, Boolean refreshDatabases)
		{
			_piSystems.Refresh(refreshConnectedPISystems, refreshDatabases);
		}

		/// <summary>
		/// Determines if the collection contains an item with the given Id.
		/// </summary>
		/// <param name="id">The identifier.</param>
		/// <returns><c>true</c> if the collection contains an item with the same Id; otherwise, <c>false</c>.</returns>
		[DebuggerStepThrough]
		public Boolean Contains(Guid id)
		{
			return _piSystems.Contains(id);
		}

		/// <summary>
		/// Determines if the collection contains an item with the given name.
		/// </summary>
		/// <param name="name">The name of the entry to test for presence in the list.</param>
		/// <returns><c>true</c> if the collection contains an item with the same name; otherwise, <c>false</c>.</returns>
		[DebuggerStepThrough]
		public Boolean Contains(String name)
		{
			return _piSystems.Contains(name);
		}

		/// <summary>
		/// Creates a new PISystem with the given name, and adds it to this collection.
		/// </summary>
		/// <param name="name">The name of the new PISystem.</param>
		/// <returns>The newly created and added PISystem if successful.</returns>
		[DebuggerStepThrough]
		public PISystem Add(String name)
		{
			return _piSystems.Add(name);
		}

		/// <summary>
		/// Removes the item with the given name.
		/// </summary>
		/// <param name="name">The name of the PISystem to remove.</param>
		/// <returns><c>true</c> if the item with the given name has been removed from the collection; otherwise, <c>false</c></returns>
		[DebuggerStepThrough]
		public Boolean Remove(String name)
		{
			// The name is trimmed before the check, so a name of only whitespace counts as empty.
			// Null, empty or blank names throw ArgumentNullException instead of returning false;
			// Remove(Guid) makes no such check.
			name = AFSupport.TrimString(name);
			if (String.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}
			return _piSystems.Remove(name);
		}

		/// <summary>
		/// Removes the item with the given id.
		/// </summary>
		/// <param name="id">The id of the PISystem to remove.</param>
		/// <returns><c>true</c> if the item with the given id has been removed from the collection; otherwise, <c>false</c></returns>
		[DebuggerStepThrough]
		public Boolean Remove(Guid id)
		{
			return _piSystems.Remove(id);
		}

		/// <summary>
		/// Disconnects all PISystems in the collection. This calls <see cref="PISystem.Disconnect()"/>.
		/// </summary>
		[DebuggerStepThrough]
		public void DisconnectAll()
		{
			_piSystems.DisconnectAll();
		}

		/// <summary>
		/// Sorts the elements in the entire <see cref="PISystems"/> collection using the default comparer.
		/// </summary>
		[DebuggerStepThrough]
		public void Sort()
		{
			_piSystems.Sort();
		}

		/// <summary>
		/// Sorts the elements in the entire <see cref="PISystems"/> collection using a specified comparer.
		/// </summary>
		[DebuggerStepThrough]
		public void Sort(IComparer<PISystem> comparer)
		{
			_piSystems.Sort(comparer);
		}

		/// <summary>
		/// Sorts the elements in a range of elements in <see cref="PISystems"/> collection using the specified comparer.
		/// </summary>
		/// <param name="index">The starting index of the range to sort.</param>
		/// <param name="count">The number of elements in the range to sort.</param>
		/// <param name="comparer">The <see cref="IComparer"/> implementation to use when comparing elements.</param>
		[DebuggerStepThrough]
		public void Sort(Int32 index, Int32 count, IComparer<PISystem> comparer)
		{
			_piSystems.Sort(index, count, comparer);
		}

		/// <summary>
		/// Returns the identity of this object as a string.
		/// </summary>
		/// <returns>A <see cref="System.String"/>.</returns>
		[DebuggerStepThrough]
		public override String  ToString()
		{
			return Identity.ToString();
		}

		/// <summary>
		/// Determines whether this instance and a specified object, which must also be a <see cref="PISystems"/> object, have the same value.
		/// </summary>
		/// <param name="obj">The <see cref="PISystems"/> object to compare to this instance.</param>
		/// <returns><c>true</c> if <paramref name="obj"/> is a <see cref="PISystems"/> and its value is the same as this instance; otherwise, <c>false</c>.</returns>
		[DebuggerStepThrough]
		public override Boolean Equals(Object obj)
		{
			// Values of any other type, and null, compare unequal.
			PISystems pisystems = obj as PISystems;
			if ((Object)pisystems == null)
				return false;
			// Equality is left to the wrapped PISystemsGlobal. Two wrappers are equal exactly when
			// that object's Equals says their globals are.
			return _piSystems.Equals(pisystems.PISystemsGlobal);
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>A 32-bit signed integer hash code.</returns>
		[DebuggerStepThrough]
		public override Int32 GetHashCode()
		{
			// The hash comes from the same wrapped object Equals compares, which keeps the two
			// consistent.
			return _piSystems.GetHashCode();
		}

		/// <summary>
		/// Compare two <see cref="PISystems"/> objects for equality.
		/// </summary>
		/// <returns>True if the two <see cref="PISystems"/> objects are references to the same object</returns>
		[DebuggerStepThrough]
		public static Boolean operator ==(PISystems lhs, PISystems rhs)
		{
			// Two nulls are equal. With a null only on the right, Equals returns false.
			if ((Object)lhs == null)
				return ((Object)rhs == null);
			return lhs.Equals(rhs);
		}

		/// <summary>
		/// Compare two <see cref="PISystems"/> objects for inequality.
		/// </summary>
		/// <returns>True if the two <see cref="PISystems"/> objects referenece different objects</returns>
		[DebuggerStepThrough]
		public static Boolean operator !=(PISystems lhs, PISystems rhs)
		{
			// Mirrors operator ==: two nulls are not unequal, and a null only on the right is
			// handled by Equals.
			if ((Object)lhs == null)
				return ((Object)rhs != null);
			return !lhs.Equals(rhs);
		}

		#endregion Methods

		#region AFChangedEventSupport

		/// <summary>
		/// Adds an event handler for changes made to the referenced object.
		/// </summary>
		public event EventHandler<AFChangedEventArgs> Changed
		{
			// Handlers attach to the wrapped PISystemsGlobal, not to this wrapper. When the shared
			// copy is in use, a handler added here also receives changes made through any other
			// wrapper over it. It can be detached through any wrapper over that same global.
			[DebuggerStepThrough]
			add { _piSystems.Changed += value; }
			[DebuggerStepThrough]
			remove { _piSystems.Changed -= value; }
		}

		internal PISystemsGlobal PISystemsGlobal
		{
			[DebuggerStepThrough]
			get { return _piSystems; }
		}
		#endregion AFChangedEventSupport
		
		#region Private Members

		/// <summary>
		/// One flag for the whole process, shared by all instances and constructors.
		/// </summary>
		static private bool _isTimeoutChecked = false;
		/// <summary>
		/// Every list operation, lookup, refresh and event delegates to this object; this class
		/// holds no list state of its own.
		/// </summary>
		private PISystemsGlobal _piSystems;

		#endregion Private Members

		#region Obsolete

		/// <summary>
		/// Convert a <see cref="VarTime"/> in Variant format to a <see cref="DateTime"/>.
		/// </summary>
		[Browsable(false), Obsolete("Replace with 'new AFTime(object)'.")]
		public static DateTime VariantTimeToDateTime(object varTime)
		{
			// Returns the UtcTime of the parsed AFTime.
			return new AFTime(varTime, null).UtcTime;
		}

		/// <summary>
		/// Disconnects all PISystems in the collection. This calls <see cref="PISystem.Disconnect()"/>.
		/// </summary>
		[Browsable(false), Obsolete("Replace with calling 'DisconnectAll' or 'Disconnect' for each PISystem.")]
		public void UnloadAll()
		{
			// Same effect as DisconnectAll.
			DisconnectAll();
		}

		#endregion Obsolete
	}
}
