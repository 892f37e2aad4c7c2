using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.PI.Net.ServiceOperations;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Provides information about a PI identity.
    /// </summary>
    public partial class Identity : IEquatable<Identity>
    {
        /// <summary>
        /// When true, ToVariantTable leaves out the Flags entry, so none of the five booleans is
        /// sent. Only the name-and-description Create and Edit overloads set it, through object
        /// initializers. It stays false for every other instance, including identities read from
        /// the server.
        /// </summary>
        private bool _ignoreBooleanFlags;

        /// <summary>
        /// Initializes a new instance of the <see cref="Identity"/> class.
        /// </summary>
        /// <param name="name">The name to associate with the identity.</param>
        /// <param name="description">The description of the identity.</param>
        /// <param name="isEnabled">Indicates whether or not the identity is enabled.</param>
        /// <param name="allowMappings">Indicates whether or not mappings (between Windows user account and non-Windows identities) are allowed.</param>
        /// <param name="allowTrusts">Indicates whether or not trusts (connections between PI Servers) are allowed.</param>
        /// <param name="canDelete">Indicates whether or not the identity can be deleted.</param>
        /// <param name="allowExplicitLogin">Indicates whether or not explicit login (the material used for authentication is supplied explicitly by the application rather than being obtained from the operating system) is allowed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if name is null.</exception>
        public Identity(string name, string description, bool isEnabled, bool allowMappings, bool allowTrusts, bool canDelete, bool allowExplicitLogin)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            Name = name;
            Description = description;
            // The public constructors leave ID at 0 and ReadOnlyFlags at the enum's zero value. So
            // a caller-built identity equals one read from the server only if that one also has ID
            // 0 and a zero read-only mask.
            IdentityType = IdentityType.Default;
            IsEnabled = isEnabled;
            AllowMappings = allowMappings;
            AllowTrusts = allowTrusts;
            AllowExplicitLogin = allowExplicitLogin;
            CanDelete = canDelete;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Identity"/> class.
        /// </summary>
        /// <param name="name">The name to associate with the identity.</param>
        /// <param name="description">The description of the identity.</param>
        /// <param name="type">The type of identity.</param>
        /// <param name="isEnabled">Indicates whether or not the identity is enabled.</param>
        /// <param name="allowMappings">Indicates whether or not mappings (between Windows user account and non-Windows identities) are allowed.</param>
        /// <param name="allowTrusts">Indicates whether or not trusts (connections between PI Servers) are allowed.</param>
        /// <param name="canDelete">Indicates whether or not the identity can be deleted.</param>
        /// <param name="allowExplicitLogin">Indicates whether or not explicit login (the material used for authentication is supplied explicitly by the application rather than being obtained from the operating system) is allowed.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if name is null.</exception>
        public Identity(string name, string description, IdentityType type, bool isEnabled, bool allowMappings, bool allowTrusts, bool canDelete, bool allowExplicitLogin)
            : this(name, description, isEnabled, allowMappings, allowTrusts, canDelete, allowExplicitLogin)
        {
            IdentityType = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Identity"/> class.
        /// </summary>
        /// <param name="name">The name to associate with the identity.</param>
        /// <param name="description">The description of the identity.</param>
        /// <param name="type">The type of identity.</param>
        /// <param name="isEnabled">Indicates whether or not the identity is enabled.</param>
        /// <param name="allowMappings">Indicates whether or not mappings (between Windows user account and non-Windows identities) are allowed.</param>
        /// <param name="allowTrusts">Indicates whether or not trusts (connections between PI Servers) are allowed.</param>
        /// <param name="canDelete">Indicates whether or not the identity can be deleted.</param>
        /// <param name="allowExplicitLogin">Indicates whether or not explicit login (the material used for authentication is supplied explicitly by the application rather than being obtained from the operating system) is allowed.</param>
        /// <param name="id">The unique ID of the identity.</param>
        /// <param name="readOnlyFlags">The bit mask of the fields that are read only.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if name is null.</exception>
        private Identity(string name, string description, IdentityType type, bool isEnabled, bool allowMappings, bool allowTrusts, bool canDelete, bool allowExplicitLogin, long id, IdentitySecurityAttributes readOnlyFlags)
            : this(name, description, isEnabled, allowMappings, allowTrusts, canDelete, allowExplicitLogin)
        {
            IdentityType = type;
            ID = id;
            ReadOnlyFlags = readOnlyFlags;
        }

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
        /// Gets the type of identity.
        /// </summary>
        /// <value>
        /// The identity type.
        /// </value>
        public IdentityType IdentityType { get; }

        /// <summary>
        /// The ID uniquely associated to this identity.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public long ID { get; }

        /// <summary>
        /// Gets a value indicating whether or not explicit login is allowed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if explicit login is allowed; otherwise, <c>false</c>.
        /// </value>
        public bool AllowExplicitLogin { get; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Identity"/> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether or not mappings are allowed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if mappings are allowed; otherwise, <c>false</c>.
        /// </value>
        public bool AllowMappings { get; }

        /// <summary>
        /// Gets a value indicating whether or not trusts are allowed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if trusts are allowed; otherwise, <c>false</c>.
        /// </value>
        public bool AllowTrusts { get; }

        /// <summary>
        /// Gets a value indicating whether or not the identity can be deleted.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the identity can be deleted; otherwise, <c>false</c>.
        /// </value>
        public bool CanDelete { get; }

        /// <summary>
        /// The attributes of security fields that are read-only.
        /// </summary>
        /// <value>
        /// Returns The bit mask of the read only attributes.
        /// </value>
        public IdentitySecurityAttributes ReadOnlyFlags { get; }

        /// <summary>
        /// Returns a value indicating whether an Idenity object is equal to another Idenity object.
        /// </summary>
        /// <param name="other">The other Idenity.</param>
        /// <returns>
        /// True if the objects are the same, false otherwise.
        /// </returns>
        public bool Equals(Identity other)
        {
            //Check against null
            if (other == null)
            {
                return false;
            }

            //Check direct references
            if (object.ReferenceEquals(this, other))
            {
                return true;
            }
            // Every property must match, including ID and ReadOnlyFlags. Name and Description
            // compare ordinally and case-sensitively.
            if (!this.Name.Equals(other.Name))
            {
                return false;
            }
            if (!this.ID.Equals(other.ID))
            {
                return false;
            }
            if (!string.Equals(this.Description, other.Description))
            {
                return false;
            }
            if (!this.IdentityType.Equals(other.IdentityType))
            {
                return false;
            }
            if (!this.AllowExplicitLogin.Equals(other.AllowExplicitLogin))
            {
                return false;
            }
            if (!this.AllowMappings.Equals(other.AllowMappings))
            {
                return false;
            }
            if (!this.AllowTrusts.Equals(other.AllowTrusts))
            {
                return false;
            }
            if (!this.CanDelete.Equals(other.CanDelete))
            {
                return false;
            }
            if (!this.IsEnabled.Equals(other.IsEnabled))
            {
                return false;
            }
            return this.ReadOnlyFlags.Equals(other.ReadOnlyFlags);
        }

        /// <summary>
        /// Verifies that it is appropriate to operate against the connected PI Server, given the server version.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown if the channel is null.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the server is too old to support this operation.</exception>
        internal static void MinimumServerVersionPIGTableCheck(ClientChannel channel)
        {
            Version minimumRequiredVersion;
            // The three version checks test different capabilities: PIGTable access, Windows
            // security and bulk access. Each one throws only when a non-default server version
            // lacks the capability; a version for which IsDefault is true passes. The channel is
            // dereferenced directly, so callers check it for null first.
            if (!channel.ServerVersion.SupportPIGTableAccess(out minimumRequiredVersion) && !channel.ServerVersion.IsDefault())
            {
                throw new PIVersionNotSupportedException(string.Format("PIGTable access is not supported on pre-{0} servers.  The server you are operating against is {1}.", minimumRequiredVersion, channel.ServerVersion), minimumRequiredVersion);
            }
        }

        /// <summary>
        /// Verifies that it is appropriate to operate against the connected PI Server, given the server version.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown if the channel is null.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the server is too old to support this operation.</exception>
        private static void MinimumServerVersionCheck(ClientChannel channel)
        {
            Version minimumRequiredVersion;
            // This check gates single-identity get, exists, search, create, edit, delete and
            // rename.
            if (!channel.ServerVersion.SupportWindowsSecurity(out minimumRequiredVersion) && !channel.ServerVersion.IsDefault())
            {
                throw new PIVersionNotSupportedException(string.Format("Identity operations are not supported on pre-{0} servers.  The server you are operating against is {1}.", minimumRequiredVersion, channel.ServerVersion), minimumRequiredVersion);
            }
        }

        /// <summary>
        /// Verifies that it is appropriate to operate against the connected PI Server for bulk identity operations, given the server version.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown if the channel is null.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the server is too old to support this operation.</exception>
        private static void MinimumServerVersionBulkAccessCheck(ClientChannel channel)
        {
            Version minimumRequiredVersion;
            // This check gates GetCollection and Search with a filter.
            if (!channel.ServerVersion.SupportPIGTableBulkAccess(out minimumRequiredVersion) && !channel.ServerVersion.IsDefault())
            {
                throw new PIVersionNotSupportedException($"Bulk identity operations access is not supported on pre-{minimumRequiredVersion} servers.  The server you are operating against is {channel.ServerVersion}.", minimumRequiredVersion);
            }
        }

        /// <summary>
        /// Parses the variant table into an identity object.
        /// </summary>
        internal static unsafe Identity ParseVariantTable(string identityName, IVariantTable variantTable)
        {
            sbyte* tempAnnotation;
            int type;
            int flags;
            long id;
            int readOnlyFlags;
            sbyte* description;

            UnsafeNativeMethods.PIGTable.GetIdentity(variantTable.Pointer, out tempAnnotation, out type, out flags, out id, out readOnlyFlags, out description);
            string name = identityName;
            // The type and read-only values are cast without range checks, so any integer from the
            // server passes through as a raw enum value.
            IdentityType identityType = (IdentityType)type;
            // The server stores "disabled" bits, so each boolean below is true when its bit is
            // clear. Flags of 0 give all five true. Flags with only NoDelete set give canDelete
            // false and the other four true.
            InternalIdentitySecurityAttributes securityAttributes = (InternalIdentitySecurityAttributes)flags;
            //reverse the checking attribute that says the feature is disabled to check if it's enabled
            bool isEnabled = ((securityAttributes & InternalIdentitySecurityAttributes.IsDisabled) != InternalIdentitySecurityAttributes.IsDisabled);
            bool mappingEnabled = ((securityAttributes & InternalIdentitySecurityAttributes.MappingDisabled) != InternalIdentitySecurityAttributes.MappingDisabled);
            bool trustEnabled = ((securityAttributes & InternalIdentitySecurityAttributes.TrustDisabled) != InternalIdentitySecurityAttributes.TrustDisabled);
            bool canDelete = ((securityAttributes & InternalIdentitySecurityAttributes.NoDelete) != InternalIdentitySecurityAttributes.NoDelete);
            bool explicitLoginEnabled = ((securityAttributes & InternalIdentitySecurityAttributes.ExplicitDisabled) != InternalIdentitySecurityAttributes.ExplicitDisabled);
            IdentitySecurityAttributes attributes = (IdentitySecurityAttributes)readOnlyFlags;
            // The string from the native description output becomes Name when its pointer is
            // non-zero; otherwise the looked-up identityName is used. The tempAnnotation string
            // becomes Description, with null turned into an empty string. ID and the read-only
            // mask are set only through this private constructor.
            return new Identity(((IntPtr)description).Equals(IntPtr.Zero) ? name : PIString.FromSBytePointer(description), PIString.FromSBytePointer(tempAnnotation) ?? String.Empty, identityType, isEnabled, mappingEnabled, trustEnabled, canDelete, explicitLoginEnabled, id, attributes);
        }

        /// <summary>
        /// Produces a VariantTable for an identity object.
        /// </summary>
        private static VariantTable ToVariantTable(Identity identity)
        {
            // DispRName is always present; the other entries are added only when they carry a
            // value.
            var variantTable = new VariantTable
            {
                {"DispRName", identity.Name}
            };

            // A null Description leaves Desc out of the table, while an empty string is sent as an
            // empty value.
            if (identity.Description != null)
            {
                variantTable.Add("Desc", identity.Description);
            }

            // The Default type is left out rather than sent as a number.
            if (identity.IdentityType != IdentityType.Default)
            {
                variantTable.Add("Type", (int)identity.IdentityType);
            }

            // With _ignoreBooleanFlags set, the constructor's placeholder true values never reach
            // the server.
            if (!identity._ignoreBooleanFlags)
            {
                // Each bit is set when its property is false, the inverse of ParseVariantTable.
                // With IsEnabled true, AllowTrusts false and the rest true, Flags is TrustDisabled
                // alone. With all five true, a Flags value of 0 is still sent.
                var flags = (InternalIdentitySecurityAttributes)0;

                //Notice that the checking attributes are reversed.
                if (!identity.IsEnabled)
                {
                    flags |= InternalIdentitySecurityAttributes.IsDisabled;
                }
                if (!identity.AllowMappings)
                {
                    flags |= InternalIdentitySecurityAttributes.MappingDisabled;
                }
                if (!identity.AllowTrusts)
                {
                    flags |= InternalIdentitySecurityAttributes.TrustDisabled;
                }
                if (!identity.CanDelete)
                {
                    flags |= InternalIdentitySecurityAttributes.NoDelete;
                }
                if (!identity.AllowExplicitLogin)
                {
                    flags |= InternalIdentitySecurityAttributes.ExplicitDisabled;
                }

                variantTable.Add("Flags", (int)flags);
            }

            return variantTable;
        }

        /// <summary>
        /// Gets all of the PI identities from the PI Server.
        /// </summary>
        /// <param name="channel">The channel to communicate with.</param>
        /// <returns>A collection of identities.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if channel is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected.</exception>
        /// <exception cref="PIException">Thrown on a general PI SDK error.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version does not support the requested functionality.</exception>
        public static IdentityCollection GetCollection(ClientChannel channel)
        {
            // This starts from a change counter of 0.
            return GetCollection(channel, 0);
        }

        /// <summary>
        /// Gets all of the PI identities from the PI Server.
        /// </summary>
        /// <param name="channel">The channel to communicate with.</param>
        /// <param name="changeCounter">The pre-existing collection change counter.</param>
        /// <returns>
        /// A collection of identities.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if channel is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected.</exception>
        /// <exception cref="PIException">Thrown on a general PI SDK error.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version does not support the requested functionality.</exception>
        public static IdentityCollection GetCollection(ClientChannel channel, long changeCounter)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            MinimumServerVersionBulkAccessCheck(channel);
            // The bulk call updates changeCounter by reference, and the updated value is stored in
            // the returned collection.
            IList<Identity> identities = PIGTableBulk<Identity>.Get(channel, ref changeCounter, PITableType.Identity, ParseVariantTable);

            IdentityCollection results = new IdentityCollection {Channel = channel, ChangeCounter = changeCounter};
            // A null bulk result still yields a collection object, with _items left unassigned.
            // Search with a filter returns null in the same case.
            if (identities != null)
            {
                results._items = identities;
            }
            return results;
        }

        /// <summary>
        /// Gets a PI identity.
        /// </summary>
        /// <param name="channel">The channel to the PI Server to get the identity from.</param>
        /// <param name="name">The user defined name (unique) to find the identity for.</param>
        /// <returns>An identity object.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if channel is null.  Thrown if name is null.</exception>
        /// <exception cref="PIObjectNotFoundException">Thrown if no identity with the specified user defined name could be found.</exception>
        /// <exception cref="PIException">Thrown on a PI Server operational error.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version does not support the requested functionality.</exception>
        public static Identity Get(ClientChannel channel, string name)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            // This requires Windows security support. Unlike Group.GetID, there is no fallback to
            // the User table.
            MinimumServerVersionCheck(channel);
            return PIGTable<Identity>.Get(channel, name, PITableType.Identity, ParseVariantTable);
        }

        /// <summary>
        /// Returns a value indicating whether or not the identity exists.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="id">The identity identifier.</param>
        /// <returns>True if the object exists, false otherwise.</returns>
        /// <exception cref="ArgumentNullException">Thrown if the channel is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the connection has been closed.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version does not support the requested functionality.</exception>
        public static bool Exists(ClientChannel channel, long id)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            MinimumServerVersionCheck(channel);

            // Only PIObjectNotFoundException maps to false, and other exceptions propagate. A null
            // result also gives false.
            try
            {
                return PIGTable<Identity>.GetResult(channel, id, PITableType.Identity) != null;
            }
            catch (PIObjectNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a value indicating whether or not the identity exists.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="id">The identity identifier.</param>
        /// <param name="error">The subsequent error, if any, when getting the identity.</param>
        /// <returns>True if the object exists, false otherwise.</returns>
        /// <exception cref="ArgumentNullException">Thrown if the channel is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version does not support the requested functionality.</exception>
        public static bool Exists(ClientChannel channel, long id, out Exception error)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            // The version check runs before the try, so an unsupported server throws instead of
            // reporting through error.
            MinimumServerVersionCheck(channel);
            error = null;
            // Any exception from the lookup is caught, stored in error, and turned into false.
            // error stays null when the identity is found.
            try
            {
                return PIGTable<Identity>.GetResult(channel, id, PITableType.Identity) != null;
            }
            catch (Exception e)
            {
                error = e;
                return false;
            }
        }

        /// <summary>
        /// Searches for identities.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="wildcard">The wildcard filter.</param>
        /// <returns>A list of identity names that satisfy the filter.</returns>
        /// <exception cref="ArgumentNullException">Thrown if the channel is null.</exception>
        /// <exception cref="PIException">Thrown on a PI Server operational error.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the connection has been closed.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version does not support the requested functionality.</exception>
        public static IList<string> Search(ClientChannel channel, string wildcard)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            MinimumServerVersionCheck(channel);

            // The wildcard is passed on as given; unlike Group.Search, null is not replaced with
            // "*". The result is copied into a new list.
            return PIGTable<Identity>.Search(channel, wildcard, PITableType.Identity).ToList();
        }

        /// <summary>
        /// Searches for identities using the specified filter criteria.
        /// </summary>
        /// <param name="channel">The server to retrieve the identities from.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>
        /// All identities on the server that satisfy the criteria.
        /// </returns>
        public static IdentityCollection Search(ClientChannel channel, IEnumerable<BulkSearchFilter> filter)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            MinimumServerVersionBulkAccessCheck(channel);
            long changeCounter = 0;
            // The filter is enumerated once, so the same list goes to the search and is kept as
            // SearchFilter.
            var bulkFilter = filter.ToList();
            IList<Identity> identities = PIGTableBulk<Identity>.Search(channel, ref changeCounter, bulkFilter, PITableType.Identity, ParseVariantTable);

            // This returns null rather than a collection when the bulk search gives no list.
            IdentityCollection results = null;
            if (identities != null)
            {
                results = new IdentityCollection { Channel = channel, ChangeCounter = changeCounter, SearchFilter = bulkFilter, _items = identities };
            }
            return results;
        }

        /// <summary>
        /// Creates the specified identity on the PI Server.
        /// </summary>
        /// <param name="channel">The channel to the PI Server.</param>
        /// <param name="identity">The new identity.</param>
        /// <exception cref="ArgumentNullException">Thrown if the channel is null.  Thrown if the identity is null.  Thrown if the name is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the connection has been closed.</exception>
        /// <exception cref="PIException">Thrown on a PI Server operational error.</exception>
        public static void Create(ClientChannel channel, Identity identity)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            if (identity == null)
            {
                throw new ArgumentNullException("identity");
            }
            if (identity.Name == null)
            {
                throw new ArgumentNullException("Name");
            }
            // Argument checks run before the version check, so a null argument reports
            // ArgumentNullException even on an unsupported server.
            MinimumServerVersionCheck(channel);

            PIGTable<Identity>.Create(channel, identity, PITableType.Identity, ToVariantTable);
        }

        /// <summary>
        /// Creates a PI Server identity with the specified options enabled.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        /// <param name="allowMappings">if set to <c>true</c> [allow mappings].</param>
        /// <param name="allowTrusts">if set to <c>true</c> [allow trusts].</param>
        /// <param name="canDelete">if set to <c>true</c> [can delete].</param>
        /// <param name="allowExplicitLogin">if set to <c>true</c> [allow explicit login].</param>
        /// <exception cref="ArgumentNullException">Thrown if the channel is null.  Thrown if the name is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the connection has been closed.</exception>
        /// <exception cref="PIException">Thrown on a PI Server operational error.</exception>
        public static void Create(ClientChannel channel, string name, string description, bool isEnabled, bool allowMappings, bool allowTrusts, bool canDelete, bool allowExplicitLogin)
        {
            // The constructor throws for a null name before Create checks the channel, so a null
            // name is reported ahead of a null channel.
            var identity = new Identity(name, description, isEnabled, allowMappings, allowTrusts, canDelete, allowExplicitLogin);
            Create(channel, identity);
        }

        /// <summary>
        /// Creates a PI Server new by setting the name and the description.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="name">The name.</param>
        /// <param name="description">The description.</param>
        public static void Create(ClientChannel channel, string name, string description)
        {
            // The five true values are placeholders that are never sent. The table holds only
            // DispRName and, when non-null, Desc.
            var identity = new Identity(name, description, true, true, true, true, true) { _ignoreBooleanFlags = true };
            Create(channel, identity);
        }

        /// <summary>
        /// Edits an existing identity.  The name of the provided identity is used as the identity to modify.  If the name is not provided, an unexpected error will occur.
        /// </summary>
        /// <param name="channel">The channel to the PI Server.</param>
        /// <param name="identity">The identity to modify.</param>
        /// <exception cref="ArgumentNullException">Thrown if the channel is null.  Thrown if the identity is null.  Thrown if the name is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the connection has been closed.</exception>
        /// <exception cref="PIException">Thrown on a PI Server operational error.</exception>
        public static void Edit(ClientChannel channel, Identity identity)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            if (identity == null)
            {
                throw new ArgumentNullException("identity");
            }
            if (identity.Name == null)
            {
                throw new ArgumentNullException("Name");
            }
            MinimumServerVersionCheck(channel);
            PIGTable<Identity>.Edit(channel, identity, PITableType.Identity, ToVariantTable);
        }

        /// <summary>
        /// Edits an exisiting identity using the specified options.  Missing values where appropriate will result in the value not changing from it's existing value.
        /// </summary>
        /// <param name="channel">The channel to the PI Server.</param>
        /// <param name="name">The name of the identity to modify.</param>
        /// <param name="description">The description.</param>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        /// <param name="allowMappings">if set to <c>true</c> [allow mappings].</param>
        /// <param name="allowTrusts">if set to <c>true</c> [allow trusts].</param>
        /// <param name="canDelete">if set to <c>true</c> [can delete].</param>
        /// <param name="allowExplicitLogin">if set to <c>true</c> [allow explicit login].</param>
        /// <exception cref="ArgumentNullException">Thrown if the channel is null.  Thrown if the name is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the connection has been closed.</exception>
        /// <exception cref="PIException">Thrown on a PI Server operational error.</exception>
        public static void Edit(ClientChannel channel, string name, string description, bool isEnabled, bool allowMappings, bool allowTrusts, bool canDelete, bool allowExplicitLogin)
        {
            // All five booleans are sent, so each one overwrites the server value. This overload
            // cannot leave a single flag unchanged.
            var identity = new Identity(name, description, isEnabled, allowMappings, allowTrusts, canDelete, allowExplicitLogin);
            Edit(channel, identity);
        }

        /// <summary>
        /// Edits an exisiting identity modifying the name and description only.
        /// </summary>
        /// <param name="channel">The channel to the PI Server to edit the identity on.</param>
        /// <param name="name">The name of the identity to modify.</param>
        /// <param name="description">The description.</param>
        /// <exception cref="ArgumentNullException">Thrown if the channel is null.  Thrown if the name is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected.</exception>
        /// <exception cref="PIException">Thrown on a PI Server operational error.</exception>
        public static void Edit(ClientChannel channel, string name, string description)
        {
            // Only DispRName and, when non-null, Desc are sent. A null description is left out of
            // the request entirely.
            var identity = new Identity(name, description, true, true, true, true, true)
            {
                _ignoreBooleanFlags = true
            };
            Edit(channel, identity);
        }

        /// <summary>
        /// Deletes an identity.
        /// </summary>
        /// <param name="channel">The channel to the PI Server to delete the identitty from.</param>
        /// <param name="name">The name of the identity to delete.</param>
        /// <exception cref="ArgumentNullException">Thrown if the channel is null.  Thrown if the name is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the connection has been closed.</exception>
        /// <exception cref="PIException">Thrown on a PI Server operational error.</exception>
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
            PIGTable<Identity>.Delete(channel, name, PITableType.Identity);
        }

        /// <summary>
        /// Renames an identity.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown if the channel is null.  Thrown if the name is null.  Thrown if the newName is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the connection has been closed.</exception>
        /// <exception cref="PIException">Thrown on a PI Server operational error.</exception>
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
            PIGTable<Identity>.Rename(channel, name, newName, PITableType.Identity);
        }

        #region Object Overrides

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object other)
        {
            return Equals(other as Identity);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // Only Name feeds the hash, which agrees with Equals because equal identities always
            // have equal names.
            return Name.GetHashCode();
        }
        #endregion
    }
}
