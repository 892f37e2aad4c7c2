using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.PI.Net
{
    /// <summary>Represents a PI Security Identity Mapping
    /// </summary>
    public class Mapping : IEquatable<Mapping>
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Mapping"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="identity">The identity.</param>
        /// <param name="description">The description.</param>
        /// <param name="mappingType">Type of the mapping.</param>
        /// <param name="principal">The principal.</param>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        /// <exception cref="ArgumentNullException">identity</exception>
        /// <exception cref="System.ArgumentNullException">identity</exception>
        public Mapping(string name, string identity, string description, MappingType mappingType, string principal, bool isEnabled) 
            : this(name, description, mappingType, isEnabled)
        {
            // Identity is checked and assigned before principal. A null principal still throws
            // after Identity is set, and the half-built instance is discarded.
            if (identity == null)
            {
                throw new ArgumentNullException("identity");
            }

            this.Identity = identity;

            if (principal == null)
            {
                throw new ArgumentNullException("principal");
            }

            this.Principal = principal;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Mapping"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="mappingType">Type of the mapping.</param>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        /// <exception cref="System.ArgumentNullException">If <paramref name="name"/> is null</exception>
        private Mapping(string name, string description, MappingType mappingType, bool isEnabled)
        {
            // Name is required by every construction path, because the public constructor chains
            // here first.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            this.Name = name;
            this.Description = description;
            this.MappingType = mappingType;
            this.IsEnabled = isEnabled;
        }
        #endregion

        #region Properties & Indexers
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; }

        /// <summary>
        /// Gets the type of the mapping.
        /// </summary>
        /// <value>
        /// The type of the mapping.
        /// </value>
        public MappingType MappingType { get; }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the id.
        /// </summary>
        public long ID { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled { get; }

        /// <summary>
        /// Gets the name of the principal.
        /// </summary>
        /// <value>
        /// The name of the principal.
        /// </value>
        public string PrincipalName { get; private set; }

        /// <summary>
        /// Gets the principal.
        /// </summary>
        /// <value>
        /// The principal.
        /// </value>
        public string Principal { get; private set; }

        /// <summary>
        /// Gets the identity.
        /// </summary>
        /// <value>
        /// The identity.
        /// </value>
        public string Identity { get; private set; }
        #endregion

        #region IEquatable<Mapping>

        /// <summary>
        /// Determines whether the specified mapping is equal to this instance.
        /// </summary>
        /// <param name="other">Other.</param>
        /// <returns></returns>
        public bool Equals(Mapping other)
        {
            // No equality operator is defined on Mapping, so this is a reference comparison with
            // null.
            if (other == null)
            {
                return false;
            }

            // reference equality 
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Every field takes part, including ID and PrincipalName. A mapping built locally (ID
            // 0) therefore never equals a fetched one with a nonzero ID, even when the names
            // match.
            return (this.ID == other.ID &&
                this.IsEnabled == other.IsEnabled &&
                this.MappingType == other.MappingType &&
                this.Name.Equals(other.Name) &&
                string.Equals(this.Identity, other.Identity) &&
                string.Equals(this.PrincipalName, other.PrincipalName) &&
                string.Equals(this.Principal, other.Principal) &&
                string.Equals(this.Description, other.Description));
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Parses the table.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="variantTable">The variant table.</param>
        /// <returns></returns>
        internal static unsafe Mapping ParseVariantTable(string name, IVariantTable variantTable)
        {
            // Native out-pointers filled by GetMapping. They are read only through PIString
            // conversions before the method returns.
            sbyte* identity;
            sbyte* description;
            int type;
            int securityAttributes;
            long id;
            sbyte* principalName;
            sbyte* principal;
            sbyte* innerName;

            UnsafeNativeMethods.PIGTable.GetMapping(variantTable.Pointer, out description, out identity, out type, out securityAttributes, out id, out principalName, out principal, out innerName);
            var mappingType = (MappingType)type;
            // Bit 0 of the security attributes marks the mapping as disabled, so enabled is its
            // inverse. For example, flags 3 give a disabled mapping and flags 2 give an enabled
            // one. ToVariantTable writes the same bit back.
            var isEnabled = (securityAttributes & 1) != 1;

            // When the table has no inner name, the name the caller looked up is used. A missing
            // description becomes an empty string. Identity and principal go through the public
            // constructor, so they must convert to non-null strings or parsing throws
            // ArgumentNullException.
            return new Mapping(innerName == null ? name : PIString.FromSBytePointer(innerName), 
                PIString.FromSBytePointer(identity), PIString.FromSBytePointer(description) ?? string.Empty, mappingType, PIString.FromSBytePointer(principal), isEnabled)
            {
                ID = id,
                PrincipalName = PIString.FromSBytePointer(principalName)
            };
        }

        /// <summary>
        /// Converts the mapping to a variant table.
        /// </summary>
        /// <param name="mapping">The mapping.</param>
        /// <returns></returns>
        private static VariantTable ToVariantTable(Mapping mapping)
        {
            // DispRName is always written. The constructors guarantee Name is never null.
            var mappingVT = new VariantTable { { "DispRName", mapping.Name } };

            // Null fields are left out of the table rather than sent empty. The name-based Edit
            // can leave Identity and Principal null, so only the supplied values are sent.
            if (mapping.Identity != null)
            {
                mappingVT.Add("PIIdent", mapping.Identity);
            }

            if (mapping.Description != null)
            {
                mappingVT.Add("Desc", mapping.Description);
            }

            // Type is only written for non-Default mapping types.
            if (mapping.MappingType != MappingType.Default)
            {
                mappingVT.Add("Type", (int)mapping.MappingType);
            }

            // Flags is always sent, even when it is 0. An enabled mapping therefore sends 0, and
            // editing it clears the disabled bit on the server.
            var securityAttributes = (MappingSecurityAttributes)0;
            if (!mapping.IsEnabled)
            {
                securityAttributes |= MappingSecurityAttributes.IsDisabled;
            }

            mappingVT.Add("Flags", (int)securityAttributes);

            if (mapping.Principal != null)
            {
                mappingVT.Add("Principal", mapping.Principal);
            }

            return mappingVT;
        }

        /// <summary>
        /// Minimums the server version check.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <exception cref="PIVersionNotSupportedException">If server version is less than minimum client server version compatibility</exception>
        private static void MinimumServerVersionCheck(ClientChannel channel)
        {
            Version minimumVersion;
            // A server version that reports IsDefault is let through. The check only rejects a
            // version that is known and lacks Windows security support.
            if (!channel.ServerVersion.SupportWindowsSecurity(out minimumVersion) && !channel.ServerVersion.IsDefault())
            {
                throw new PIVersionNotSupportedException(string.Format("Mapping operations are not supported on pre-{0} servers.  The server you are operating against is {1}.", minimumVersion, channel.ServerVersion), minimumVersion);
            }
        }

        /// <summary>
        /// Minimums the server version bulk access check.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <exception cref="PIVersionNotSupportedException">If server version is less than minimum client server compatibility for bulk access</exception>
        /// <exception cref="global::OSIsoft.PI.Net.PIVersionNotSupportedException">If version is not supported because of older server version</exception>
        private static void MinimumServerVersionBulkAccessCheck(ClientChannel channel)
        {
            Version minimumVersion;
            // Same rule as the single-item check, but tested against bulk table access.
            // GetCollection and the filter Search need this instead.
            if (!channel.ServerVersion.SupportPIGTableBulkAccess(out minimumVersion) && !channel.ServerVersion.IsDefault())
            {
                throw new PIVersionNotSupportedException(string.Format("Bulk mapping operations are not supported on pre-{0} servers.  The server you are operating against is {1}.", minimumVersion, channel.ServerVersion), minimumVersion);
            }
        }

        /// <summary>
        /// Gets the <see cref="MappingCollection"/> collection of <see cref="Mapping"/> at the target server once.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        public static MappingCollection GetCollection(ClientChannel channel)
        {
            // A counter of 0 starts without any prior change point.
            return GetCollection(channel, 0);
        }

        /// <summary>
        /// Gets the <see cref="MappingCollection"/> collection of <see cref="Mapping"/> from the target server
        /// considering also mappings that have changed since the last call.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="changeCounter">The change counter.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="channel"/> is null</exception>
        /// <exception cref="global::OSIsoft.PI.Net.PINotConnectedException">If client channel is null</exception>
        public static MappingCollection GetCollection(ClientChannel channel, long changeCounter)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            // Arguments are checked before the version, so a null channel throws
            // ArgumentNullException before the server is consulted.
            MinimumServerVersionBulkAccessCheck(channel);

            // The counter is passed by ref. The value returned by the server is stored on the
            // collection so a later call can ask for changes since this one.
            var items = PIGTableBulk<Mapping>.Get(channel, ref changeCounter, PITableType.IdentityMapping, ParseVariantTable);

            var collection = new MappingCollection
            {
                Channel = channel,
                ChangeCounter = changeCounter
            };

            // Null items leave the collection's own default list in place, so GetCollection always
            // returns a collection.
            if (items != null)
            {
                collection._items = items;
            }

            return collection;
        }

        /// <summary>
        /// Gets the specified channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="channel"/> is null
        /// or if <paramref name="name"/> is null</exception>
        /// <exception cref="global::OSIsoft.PI.Net.PINotConnectedException">If client channel is null</exception>
        public static Mapping Get(ClientChannel channel, string name)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            MinimumServerVersionCheck(channel);

            return PIGTable<Mapping>.Get(channel, name, PITableType.IdentityMapping, ParseVariantTable);
        }

        /// <summary>
        /// Searches the specified channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="wildcard">The wildcard.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="channel"/> is null</exception>
        /// <exception cref="global::OSIsoft.PI.Net.PINotConnectedException">If client channel is null</exception>
        public static IList<string> Search(ClientChannel channel, string wildcard)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            MinimumServerVersionCheck(channel);

            // Wildcard is not checked here. The results are copied into a list before returning.
            return PIGTable<Mapping>.Search(channel, wildcard, PITableType.IdentityMapping).ToList();
        }

        /// <summary>
        /// Searches the specified channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="filter">The filter.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="channel" />is null
        /// or if <paramref name="filter" /> is null</exception>
        /// <exception cref="global::OSIsoft.PI.Net.PINotConnectedException">If client channel is null</exception>
        public static MappingCollection Search(ClientChannel channel, IEnumerable<BulkSearchFilter> filter)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            MinimumServerVersionBulkAccessCheck(channel);

            // Searches always start from counter 0.
            long changeCounter = 0;

            // The filter is enumerated once. The same list is passed to the search and kept on the
            // collection.
            var searchFilter = filter.ToList();
            var items = PIGTableBulk<Mapping>.Search(channel, ref changeCounter, searchFilter, PITableType.IdentityMapping, ParseVariantTable);

            MappingCollection collection = null;

            // Unlike GetCollection, this returns null when the bulk search yields no items.
            if (items != null)
            {
                collection = new MappingCollection
                {
                    Channel = channel,
                    ChangeCounter = changeCounter,
                    SearchFilter = searchFilter,
                    _items = items
                };
            }

            return collection;
        }

        /// <summary>
        /// Creates the specified channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="name">The name.</param>
        /// <param name="identity">The identity.</param>
        /// <param name="description">The description.</param>
        /// <param name="mappingType">Type of the mapping.</param>
        /// <param name="principal">The principal.</param>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        public static void Create(ClientChannel channel, string name, string identity, string description, MappingType mappingType, string principal, bool isEnabled)
        {
            // The public constructor enforces non-null name, identity and principal before
            // anything reaches the server.
            var mapping = new Mapping(name, identity, description, mappingType, principal, isEnabled);
            Create(channel, mapping);
        }

        /// <summary>
        /// Creates the specified channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="name">The name.</param>
        /// <param name="identity">The identity.</param>
        /// <param name="description">The description.</param>
        /// <param name="principal">The principal.</param>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        public static void Create(ClientChannel channel, string name, string identity, string description, string principal, bool isEnabled)
        {
            // This overload always creates a Windows mapping.
            Create(channel, name, identity, description, MappingType.Windows, principal, isEnabled);
        }

        /// <summary>
        /// Creates the specified channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="mapping">The mapping.</param>
        /// <exception cref="System.ArgumentNullException">If <paramref name="channel"/> is null
        /// or if <paramref name="mapping"/> is null</exception>
        /// <exception cref="global::OSIsoft.PI.Net.PINotConnectedException">If client channel is null</exception>
        public static void Create(ClientChannel channel, Mapping mapping)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (mapping == null)
            {
                throw new ArgumentNullException("mapping");
            }

            // Every operation checks arguments first, then the server version, then calls the
            // table.
            MinimumServerVersionCheck(channel);

            PIGTable<Mapping>.Create(channel, mapping, PITableType.IdentityMapping, ToVariantTable);
        }

        /// <summary>
        /// Edits the specified channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="name">The name.</param>
        /// <param name="identity">The identity.</param>
        /// <param name="description">The description.</param>
        /// <param name="principal">The principal.</param>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        /// <exception cref="ArgumentNullException"><paramref name="channel"/> is null
        /// or <paramref name="name"/> is null</exception>
        /// <exception cref="PINotConnectedException">If client channel is null</exception>
        public static void Edit(ClientChannel channel, string name, string identity, string description, string principal, bool isEnabled)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            MinimumServerVersionCheck(channel);

            // The private constructor skips the identity and principal null checks. Either one may
            // be null here, and ToVariantTable then omits it. The type is always Windows.
            var mapping = new Mapping(name, description, MappingType.Windows, isEnabled) { Identity = identity, Principal = principal };

            PIGTable<Mapping>.Edit(channel, mapping, PITableType.IdentityMapping, ToVariantTable);
        }

        /// <summary>
        /// Edits the specified channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="mapping">The mapping.</param>
        /// <exception cref="System.ArgumentNullException">If <paramref name="channel"/> is null
        /// or if <paramref name="mapping"/> is null</exception>
        /// <exception cref="global::OSIsoft.PI.Net.PINotConnectedException">If client channel is null</exception>
        public static void Edit(ClientChannel channel, Mapping mapping)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (mapping == null)
            {
                throw new ArgumentNullException("mapping");
            }

            MinimumServerVersionCheck(channel);

            PIGTable<Mapping>.Edit(channel, mapping, PITableType.IdentityMapping, ToVariantTable);
        }

        /// <summary>
        /// Deletes the specified channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="name">The name.</param>
        /// <exception cref="System.ArgumentNullException">If <paramref name="channel"/> is null
        /// or if <paramref name="name"/> is null</exception>
        /// <exception cref="global::OSIsoft.PI.Net.PINotConnectedException">If client channel is null</exception>
        public static void Delete(ClientChannel channel, string name)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            MinimumServerVersionCheck(channel);

            PIGTable<Mapping>.Delete(channel, name, PITableType.IdentityMapping);
        }

        /// <summary>
        /// Renames the specified channel.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="name">The name.</param>
        /// <param name="newName">The new name.</param>
        /// <exception cref="System.ArgumentNullException">If <paramref name="channel"/> is null
        /// or if <paramref name="name"/> is not specified or if <paramref name="newName"/> is not specified</exception>
        /// <exception cref="global::OSIsoft.PI.Net.PINotConnectedException">If client channel is null</exception>
        public static void Rename(ClientChannel channel, string name, string newName)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (newName == null)
            {
                throw new ArgumentNullException("newName");
            }

            MinimumServerVersionCheck(channel);

            // Both names must be non-null. Other checks on the new name are left to the table
            // rename.
            PIGTable<Mapping>.Rename(channel, name, newName, PITableType.IdentityMapping);
        }

        /// <summary>
        /// Determines whether a mapping with the specified id exists.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="channel"/> is null</exception>
        public static bool Exists(ClientChannel channel, long id)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            MinimumServerVersionCheck(channel);

            // Any failure, including connection or version errors raised by the lookup, is
            // reported as "does not exist". Use the overload with an error out-parameter to tell
            // these cases apart.
            try
            {
                var variantTable = PIGTable<Mapping>.GetResult(channel, id, PITableType.IdentityMapping);
                // A null result means no mapping has this id.
                return variantTable != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether a mapping with the specified id exists.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="id">The id.</param>
        /// <param name="error">The error.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="channel"/> is null</exception>
        public static bool Exists(ClientChannel channel, long id, out Exception error)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            MinimumServerVersionCheck(channel);

            try
            {
                var variantTable = PIGTable<Mapping>.GetResult(channel, id, PITableType.IdentityMapping);
                // Error is null whenever the lookup completed, whether or not the mapping was
                // found.
                error = null;
                return variantTable != null;
            }
            catch (Exception ex)
            {
                // The caught exception is returned instead of thrown. A false result with a
                // non-null error means the existence check itself failed.
                error = ex;
                return false;
            }
        }
        #endregion

        #region Object Overrides

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Only Name is hashed. Equal mappings always have equal names, so this agrees with
            // Equals while staying stable across edits to other fields.
            return this.Name.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/>, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object"/> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // A non-Mapping argument becomes null here, and Equals(Mapping) returns false for
            // null.
            return this.Equals(obj as Mapping);
        }

        #endregion
    }
}
