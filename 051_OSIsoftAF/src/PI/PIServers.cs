using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;
using System.Security;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.ServiceModel;
using Xml = System.Xml;

using OSIsoft;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;

using OSIsoft.AF.PI;
using OSIsoft.AF.UnitsOfMeasure;
using AF = OSIsoft.AF;
using OSIsoft.PI.Configuration;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// Represents a collection of PI Servers (all versions).
    /// </summary>
    [DebuggerDisplay("PIServers Count = {Count}")]
    public sealed class PIServers : IList<PIServer>, IAFList, IList, ICollection, IAFChangedEvent
    {
        /// <summary>
        /// All state, events, defaults and sort order live in this PIServersGlobal; this class only
        /// forwards to it, so every wrapper over the same global object sees the same changes.
        /// </summary>
        private PIServersGlobal _piServers;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PIServers"/> class. Accesses PI Servers
        /// in the configuration database.
        /// </summary>
        public PIServers()
            : this(PIServersGlobal.GetPIServers(new PISystems()))
        {
        }

        /// <summary>
        /// The argument is not checked; a null global collection makes every member throw
        /// NullReferenceException.
        /// </summary>
        internal PIServers(PIServersGlobal globalPIServers)
        {
            _piServers = globalPIServers;
        }

        /// <summary>
        /// Gets (creates) a cached instance of the <see cref="PIServers"/> object.
        /// </summary>
        /// <param name="system">Provides a default PI Server and related PI Systems.</param>
        public static PIServers GetPIServers(PISystem system = null)
        {
            // The cast to object makes this a reference null test. A null system falls back to the
            // parameterless constructor, which starts from a new PISystems.
            return ((object)system == null)
                        ? new PIServers()
                        : new PIServers(PIServersGlobal.GetPIServers(system));
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when initial connection fails while initializing the server collection.
        /// </summary>
        public event System.EventHandler<PIConnectFailedEventArgs> ConnectFailed
        {
            // The handler is stored on the PIServersGlobal, not on this wrapper, so it stays
            // attached as long as that object lives unless it is removed.
            [DebuggerStepThrough()]
            add { this._piServers.ConnectFailed += value; }
            [DebuggerStepThrough()]
            remove { this._piServers.ConnectFailed -= value; }
        }

        /// <summary>
        /// Provides the Changed event for AF SDK.
        /// </summary>
        public event System.EventHandler<AFChangedEventArgs> Changed
        {
            // Same forwarding as ConnectFailed: Changed handlers belong to the shared global
            // collection.
            [DebuggerStepThrough()]
            add { this._piServers.Changed += value; }
            [DebuggerStepThrough()]
            remove { this._piServers.Changed -= value; }
        }

        #endregion

        #region Methods - Explicit Interface Implementations

        /// <summary>
        /// Insertion goes through the global collection's explicit IList implementation, so its
        /// rules on index and duplicates apply here.
        /// </summary>
        void IList<PIServer>.Insert(int index, PIServer item)
        {
            ((IList<PIServer>)this._piServers).Insert(index, item);
        }

        PIServer IList<PIServer>.this[int index]
        {
            [DebuggerStepThrough()]
            get { 	return this._piServers[index]; }
            // Replacing an item by index is not supported; use Remove and Add instead.
            set { throw new NotSupportedException(); }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the PI Server at the given zero-based index.
        /// </summary>
        /// <param name="index">A zero-based integer index into the collection.</param>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "0#")]
        public PIServer this[int index]
        {
            [DebuggerStepThrough()]
            get { return _piServers[index]; }
        }

        /// <summary>
        /// Gets the PI Server with the given name from this collection.
        /// </summary>
        /// <param name="name">A correctly-spelled and properly capitalized name of the PI Server (case insensitive).</param>
        /// <returns>The PI Server or null if the name is not found.</returns>
        /// <remarks>
        /// If multiple computers are in the collection with the same name, preference is given
        /// to PI Servers that are fully-qualified DNS names.
        /// </remarks>
        public PIServer this[string name]
        {
            [DebuggerStepThrough()]
            get { return _piServers[name]; }
        }

        /// <summary>
        /// Gets the PI Server with the given ID from this collection.
        /// </summary>
        /// <param name="id">The ID of an PI Server currently in this collection.</param>
        /// <returns>The PI Server or null if the name is not found.</returns>
        public PIServer this[Guid id]
        {
            [DebuggerStepThrough()]
            get { return _piServers[id]; }
        }

        void ICollection<PIServer>.Add(PIServer item)
        {
            ((ICollection<PIServer>)this._piServers).Add(item);
        }

        bool ICollection<PIServer>.IsReadOnly
        {
            [DebuggerStepThrough()]
            get { return ((ICollection<PIServer>)this._piServers).IsReadOnly; }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>An IEnumerator object that can be used to iterate the collection.</returns>
        [DebuggerStepThrough()]
        public IEnumerator<PIServer> GetEnumerator()
        {
			return this._piServers.GetEnumerator();
        }

        [DebuggerStepThrough()]
        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
			return this._piServers.GetEnumerator();
        }

        /// <summary>
        /// This collection is not owned by any PI System, database or parent object, so those
        /// members report null.
        /// </summary>
        PISystem IAFList.PISystem
        {
            [DebuggerStepThrough()]
            get { return null; }
        }

        AFDatabase IAFList.Database
        {
            [DebuggerStepThrough()]
            get { return null; }
        }

        AFObject IAFList.Parent
        {
            [DebuggerStepThrough()]
            get { return null; }
        }

        AFIdentity IAFList.ItemIdentity
        {
            [DebuggerStepThrough()]
            get { return AFIdentity.PIServer; }
        }

        bool IAFList.IsDeleted
        {
            [DebuggerStepThrough()]
            get { return false; }
        }

        bool IAFList.SupportsPaging
        {
            [DebuggerStepThrough()]
            get { return false; }
        }

        bool IAFList.IsPaging
        {
            [DebuggerStepThrough()]
            get { return false; }
        }

        /// <summary>
        /// Paging is not supported, so the whole collection counts as a single page of int.MaxValue
        /// items.
        /// </summary>
        int IAFList.PageSize
        {
            [DebuggerStepThrough()]
            get { return int.MaxValue; }
        }

        AFObject IAFList.this[Guid id]
        {
            [DebuggerStepThrough()]
            get { return this[id]; }
        }

        AFObject IAFList.this[string name]
        {
            get { return this[name]; }
        }

        void IAFList.Sort(IComparer comparer)
        {
            this._piServers.Sort(comparer);
        }

        void IAFList.Sort(int index, int count, IComparer comparer)
        {
            this._piServers.Sort(index, count, comparer);
        }

        /// <summary>
        /// The returned index assumes the item was appended at the end. A value that is not a
        /// PIServer is passed on as null through the "as" cast.
        /// </summary>
        int IList.Add(object value)
        {
            ((ICollection<PIServer>)this).Add(value as PIServer);
            return this.Count - 1;
        }

        /// <summary>
        /// A value that is not a PIServer becomes null through the "as" cast, so the search runs on
        /// null rather than failing on the type.
        /// </summary>
        bool IList.Contains(object value)
        {
            return ((ICollection<PIServer>)this).Contains(value as PIServer);
        }

        int IList.IndexOf(object value)
        {
            return this.IndexOf(value as PIServer);
        }

        void IList.Insert(int index, object value)
        {
            ((IList<PIServer>)this).Insert(index, value as PIServer);
        }

        bool IList.IsFixedSize
        {
            get { return ((IList)this._piServers).IsFixedSize; }
        }

        bool IList.IsReadOnly
        {
            get { return ((ICollection<PIServer>)this).IsReadOnly; }
        }

        void IList.Remove(object value)
        {
            ((ICollection<PIServer>)this).Remove(value as PIServer);
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            // Setting by index is not supported, matching the generic indexer.
            set { throw new NotSupportedException(); }
        }

        void ICollection.CopyTo(System.Array array, int index)
        {
            ((ICollection)this._piServers).CopyTo(array, index);
        }

        bool ICollection.IsSynchronized
        {
            get { return ((ICollection)this._piServers).IsSynchronized; }
        }

        /// <summary>
        /// Locking on this root locks the shared global collection, which also blocks every other
        /// wrapper over it.
        /// </summary>
        object ICollection.SyncRoot
        {
            get { return ((ICollection)this._piServers).SyncRoot; }
        }

        /// <summary>
        /// Gets an identity that represents the PIServers collection.
        /// </summary>
        public AFIdentity Identity
        {
            [DebuggerStepThrough()]
            get { return AFIdentity.PIServers; }
        }

        /// <summary>
        /// Gets or set a value indicating how the PI Servers collection will use the Active Directory.
        /// </summary>
        /// <returns>The specified behavior, or none if the PI Directory is not configured.</returns>
        /// <seealso cref="PIServers.AuthenticationOptions"/>
        public static PISystems.AFDirectoryOptions DirectoryOptions
        {
            get
            {
                // Static and process-wide: a change here affects every PIServers instance, not
                // only this one.
                return AFGlobalSettings.PIServersDirectoryOptions;
            }
            set
            {
                AFGlobalSettings.PIServersDirectoryOptions = value;
            }
        }

        /// <summary>
        /// Gets or sets the connection security methods that will be attempted on each new PI Server connection.
        /// </summary>
        /// <value>The list of PI Server authentication options.</value>
        /// <remarks>
        /// This option applies globally and current connected PI Servers are not changed.
        /// Use this property to set defaults to ensure compatibility with PI Servers version 3.4.375 or later.
        /// <para/>
        /// Append PI Server name, user name or full path to ignore these options for special cases.
        /// <para/>
        /// Use the static methods on the <see cref="PIAuthenticationOption"/> class to get resource strings.
        /// </remarks>
        /// <exception cref="AFNotAuthorizedException">
        /// This method requires Administrative privilege. To set this property, the user must be a member of the PI_Admins table or
        /// Windows Administrators group on the local computer. In the case of a client running Windows Vista or later,
        /// the user must also have elevated her permissions to Administrator.
        /// </exception>
        public static IList<PIAuthenticationOption> AuthenticationOptions
        {
            get
            {
                // Builds a new list on every call and returns it read-only; changing the settings
                // needs an assignment to the setter, not an edit of this list.
                List<PIAuthenticationOption> tempList = new List<PIAuthenticationOption>();
                if (PIServersGlobal.PIDirectoryProvider != null)
                {
                    foreach (PISecurityMode option in PIServersGlobal.PIDirectoryProvider.SecurityModes)
                        tempList.Add((PIAuthenticationOption)option);

                    // The login prompt flag is reported as AllowExplicit and is always added after
                    // the security modes, matching how the setter splits it back out.
                    if (PIServersGlobal.PIDirectoryProvider.AllowLoginPrompt)
                        tempList.Add(PIAuthenticationOption.AllowExplicit);
                }

                return tempList.AsReadOnly();
            }
            set
            {
                // The administrator check runs before anything else, so an unauthorized caller
                // leaves the current settings untouched.
                AFSecurity.CheckIsUserAdministratorIgnoreUAC(Properties.Resources.OPER_SetAuthenticationOptions);

                // With no directory provider the setter returns without doing anything, and the
                // getter then reports an empty list.
                if (PIServersGlobal.PIDirectoryProvider != null)
                {
                    // AllowExplicit is not kept as a security mode; it only switches
                    // AllowLoginPrompt on. Every other option becomes a security mode in the order
                    // given, duplicates included. A null value clears all modes and turns the
                    // login prompt off.
                    bool userAllowed = false;
                    List<PISecurityMode> options = new List<PISecurityMode>();
                    if (value != null)
                    {
                        foreach (var i in value)
                        {
                            // PIAuthenticationOption and PISecurityMode convert implicitly into
                            // each other, which lets the same values move between the two lists.
                            if (i == PIAuthenticationOption.AllowExplicit)
                                userAllowed = true;
                            else
                                options.Add((PISecurityMode)i);
                        }
                    }

                    PIServersGlobal.PIDirectoryProvider.SecurityModes = options;
                    PIServersGlobal.PIDirectoryProvider.AllowLoginPrompt = userAllowed;
                }
            }
        }
        /// <summary>
        /// Gets or sets the default PI Server for the PI Systems collection.
        /// </summary>
        /// <value>The default PI Server, or null if none is specified.</value>
        /// <remarks>
        /// The setter of this property requires AFSetDefaultInstanceAccess permission, which members of the 
        /// AF Editors and AF Managers groups have by default.
        /// </remarks>
        /// <exception cref="System.UnauthorizedAccessException">The current user does not have AFSetDefaultInstanceAccess privilege.</exception>
        public PIServer DefaultPIServer
        {
            get
            {
                return this._piServers.DefaultPIServer;
            }
            set
            {
                this._piServers.DefaultPIServer = value;
            }
        }

        /// <summary>
        /// Gets the number of PI Servers in this collection.
        /// </summary>
        public int Count
        {
            get { return this._piServers.Count; }
        }

        /// <summary>
        /// Copies the entire PI Servers collection to a compatible one-dimensional Array, starting at the specified index of the target array.
        /// </summary>
        /// <param name="array">The array to contain a copy of the collection.</param>
        /// <param name="index">The zero-based index in the array at which copying begins.</param>
        public void CopyTo(PIServer[] array, int index)
        {
            this._piServers.CopyTo(array, index);
        }

        /// <summary>
        /// Searches for the specified PI Server and returns the zero-based index of its first occurrence in the PI Serers collection.
        /// </summary>
        /// <param name="item">An PI Server.</param>
        /// <returns>The zero-based index of the first occurrence of value within the PI Servers collection, if found; otherwise, -1.</returns>
        public int IndexOf(PIServer item)
        {
            return this._piServers.IndexOf(item);
        }

        /// <summary>
        /// Updates this collection from the configuration database.
        /// </summary>
        /// <remarks>
        /// In the case of multiple users, this will update with items added by others.
        /// </remarks>
        [DebuggerStepThrough()]
        public void Refresh()
        {
            // Same as Refresh(true): connected servers are also refreshed.
            this._piServers.Refresh(true);
        }

        /// <summary>
        /// Updates this collection from the configuration database.
        /// </summary>
        /// <param name="refreshConnectedPIServers">Whether to update the values of connected PI Servers.</param>
        /// <remarks>
        /// In the case of multiple users, this will update with items added by others.
        /// <para>If False, this process may use fewer system resources</para>
        /// </remarks>
        [DebuggerStepThrough()]
        public void Refresh(bool refreshConnectedPIServers)
        {
            this._piServers.Refresh(refreshConnectedPIServers);
        }
        /// <summary>
        /// Returns a value indicating whether a certain PI Server currently exists in the collection.
        /// </summary>
        /// <param name="id">The ID of the PI Server to find.</param>
        /// <returns>True if the PI Server is in the collection, otherwise False.</returns>
        public bool Contains(Guid id)
        {
            return this._piServers.Contains(id);
        }

        /// <summary>
        /// Returns a value indicating whether a certain PI Server currently exists in the collection.
        /// </summary>
        /// <param name="name">The name of the PI Server to find.</param>
        /// <returns>True if the PI Server is in the collection, otherwise False.</returns>
        public bool Contains(string name)
        {
            return this._piServers.Contains(name);
        }

        /// <summary>
        /// Returns a value indicating whether this collection contains a certain PI Server .
        /// </summary>
        /// <param name="item">The PI Server to find.</param>
        /// <returns>True if the PI Server is in the collection, otherwise False.</returns>
        public bool Contains(PIServer item)
        {
            return this._piServers.Contains(item);
        }

        /// <summary>
        /// Adds or finds a PI Server .
        /// </summary>
        /// <param name="name">The name of the new PI Server .</param>
        /// <returns>The new PI Server , or an existing PI Server if a PI Server with this name is already in the collection.</returns>
        /// <seealso cref="PIServers.Contains(string)"/>
        public PIServer Add(string name)
        {
            return this._piServers.Add(name);
        }

        /// <summary>
        /// Removes the PI Server with the given name from the collection and deletes it from the configuration database.
        /// </summary>
        /// <param name="name">The name of the PI Server to be deleted.</param>
        /// <returns>True if the PI Server was found and deleted; false if it did not exist.</returns>
        /// <exception cref="AFDatabaseException">One or more PI Servers (in this case the one being removed) could not be deleted because they are referenced by other objects or child objects. In that case, the exception contains an inner AFReferencedExceptionCollection containing the list of exceptions.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [DebuggerStepThrough()]
        public bool Remove(string name)
        {
			// Trimming first means a name made only of whitespace is treated as empty. Both empty
			// and null throw ArgumentNullException. The Guid and PIServer overloads do no such
			// check.
			name = AFSupport.TrimString(name);
			if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");

            return this._piServers.Remove(name);
        }

        /// <summary>
        /// Removes the PI Server with the given ID from the collection and deletes it from the configuration database.
        /// </summary>
        /// <param name="id">The ID of the PI Server object to be deleted.</param>
        /// <returns>True if the PI Server was found and deleted; false if it did not exist.</returns>
        /// <exception cref="AFDatabaseException">One or more PI Servers (in this case the one being removed) could not be deleted because they are referenced by other objects or child objects. In that case, the exception contains an inner AFReferencedExceptionCollection containing the list of exceptions.</exception>
        [DebuggerStepThrough()]
        public bool Remove(Guid id)
        {
            return this._piServers.Remove(id);
        }

        /// <summary>
        /// Removes the given PI Server from the collection and deletes it from the configuration database.
        /// </summary>
        /// <param name="item">The PI Server to be deleted.</param>
        /// <returns>True if the PI Server was found and deleted; false if it did not exist.</returns>
        /// <exception cref="AFDatabaseException">One or more PI Servers (in this case the one being removed) could not be deleted because they are referenced by other objects or child objects. In that case, the exception contains an inner AFReferencedExceptionCollection containing the list of exceptions.</exception>
		public bool Remove(PIServer item)
        {
            return this._piServers.Remove(item);
        }

        /// <summary>
        /// Removes the PI Server at the given zero-based index and deletes it from the configuration database.
        /// </summary>
        /// <param name="index">The zero-based index of the PI Server to remove.</param>
        /// <exception cref="AFDatabaseException">One or more PI Servers (in this case the one being removed) could not be deleted because they are referenced by other objects or child objects. In that case, the exception contains an inner AFReferencedExceptionCollection containing the list of exceptions.</exception>
        public void RemoveAt(int index)
        {
            this._piServers.RemoveAt(index);
        }

        /// <summary>
        /// Removes all PI Servers in the collection and deletes them from the configuration database.
        /// </summary>
        /// <exception cref="AFDatabaseException">One or more PI Servers could not be deleted because they are referenced by other objects or child objects. In that case, the exception contains an inner AFReferencedExceptionCollection containing the list of exceptions.</exception>
        public void Clear()
        {
            this._piServers.Clear();
        }

        /// <summary>
        /// Closes all connections to all PI Servers.
        /// </summary>
        [DebuggerStepThrough()]
        public void DisconnectAll()
        {
            // Closes connections held by the shared global collection, so other wrappers over it
            // are disconnected too.
            this._piServers.DisconnectAll();
        }
  
        /// <summary>
        /// Sorts the PI Servers in this collection using their names.
        /// </summary>
        [DebuggerStepThrough()]
        public void Sort()
        {
            this._piServers.Sort();
        }

        /// <summary>
        /// Sorts the PI Servers in this collection using the provided comparer.
        /// </summary>
        /// <param name="comparer">The comparer to use for the sorting algorithm.</param>
        [DebuggerStepThrough()]
        public void Sort(IComparer<PIServer> comparer)
        {
            this._piServers.Sort(comparer);
        }

        /// <summary>
        /// Sorts a subset of the collection using the provided comparer.
        /// </summary>
        /// <param name = "index">The index of the first element of the range to sort.</param>
        /// <param name = "count">The number of elements in the range.</param>
        /// <param name = "comparer">The comparer to use when comparing elements.</param>
        [DebuggerStepThrough()]
        public void Sort(int index, int count, IComparer<PIServer> comparer)
        {
            this._piServers.Sort(index, count, comparer);
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        [DebuggerStepThrough()]
        public override string ToString()
        {
			// Returns the identity name, not a list of the servers.
			return this.Identity.ToString();
        }

        /// <summary>
        /// Returns a value indicating whether two instances of PIServers are equal.
        /// </summary>
        /// <param name="obj">The other instance of PIServers to compare with this one.</param>
        /// <returns>True if the objects are equal, otherwise False.</returns>
        [DebuggerStepThrough()]
        public override bool Equals(object obj)
        {
            PIServers pIServers = obj as PIServers;
            // The cast to object keeps this null test from going through the overloaded ==
            // operator.
            if ((object)pIServers == null) return false;

            // Equality is decided by the shared PIServersGlobal, not by this wrapper, so two
            // PIServers built over the same global collection compare equal even though they are
            // different instances.
            return this._piServers.Equals((object)pIServers.PIServersGlobal);
        }

        /// <summary>
        /// Returns a hash code that can be used to uniquely identify this PIServers.
        /// </summary>
        [DebuggerStepThrough()]
        public override int GetHashCode()
        {
            // Hashes the same PIServersGlobal that Equals compares, so equal wrappers always
            // produce equal hash codes.
            return this._piServers.GetHashCode();
        }

        /// <summary>
        /// Returns a value indicating whether the two specified instances of PIServers are equal.
        /// </summary>
        /// <param name="lhs">The first PIServers to compare.</param>
        /// <param name="rhs">The second PIServers to compare.</param>
        /// <returns>True if the objects are equal, otherwise False.</returns>
        [DebuggerStepThrough()]
        public static bool operator ==(PIServers lhs, PIServers rhs)
        {
            // The cast to object forces a reference null check; using == here would call this
            // operator again and recurse.
            if ((object)lhs == null) return ((object)rhs == null);

            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Returns a value indicating whether two specified instances of PIServers are different.
        /// </summary>
        /// <param name="lhs">The first PIServers to compare.</param>
        /// <param name="rhs">The second PIServers to compare.</param>
        /// <returns>True if the objects are the not same instance, otherwise False.</returns>
        [DebuggerStepThrough()]
        public static bool operator !=(PIServers lhs, PIServers rhs)
        {
            // Same object cast as in operator ==, so a null lhs never reaches Equals.
            if ((object)lhs == null) return ((object)rhs != null);

            return !lhs.Equals(rhs);
        }
        
        /// <summary>
        /// Internal accessor that Equals uses to reach the other instance's global collection.
        /// </summary>
        internal PIServersGlobal PIServersGlobal { [DebuggerStepThrough()] get { return _piServers; } }
        #endregion

        #region Version Control

        internal static Version _supportedVersion		= new Version("3.4.380.0");

        internal static Version _warningVersion			= new Version("3.4.370.0");

        #endregion

        /// <summary>
        /// Gets the PI Buffer status information
        /// </summary>
        /// <returns>New immutable PIBufferStatus instance</returns>
        public PIBufferStatus GetBufferStatus()
        {
            // Static call that does not depend on which servers are in this collection.
            return PIBuffer.GetStatus();
        }
    }
}
