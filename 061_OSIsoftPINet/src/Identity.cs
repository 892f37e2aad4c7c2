using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Represents a PI Identity.
    /// PI Identities can be created and managed with this class by a user that has PI administrator privileges.
    /// </summary>
    public partial class Identity
    {
        /// <summary>
        /// Construct a Identity object with the specified parameters.
        /// </summary>
        /// <param name="name">Name of identity.</param>
        /// <param name="description">Description of identity.</param>
        /// <param name="type">Identity type.</param>
        /// <param name="isEnabled">Is identity enabled.</param>
        /// <param name="allowMappings">Does identity allow mappings.</param>
        /// <param name="allowTrusts">Does identity allow PI Trusts.</param>
        /// <param name="canDelete">Can identity be deleted.</param>
        /// <param name="allowExplicitLogin">Does identity allow explicit login.</param>
        public Identity(string name,
                        string description,
                        IdentityType type,
                        [MarshalAs(UnmanagedType.U1)] bool isEnabled,
                        [MarshalAs(UnmanagedType.U1)] bool allowMappings,
                        [MarshalAs(UnmanagedType.U1)] bool allowTrusts,
                        [MarshalAs(UnmanagedType.U1)] bool canDelete,
                        [MarshalAs(UnmanagedType.U1)] bool allowExplicitLogin)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            _name = name;
            _description = description;
            _identityType = type;
            _isEnabled = isEnabled;
            _allowMappings = allowMappings;
            _allowTrusts = allowTrusts;
            _allowExplicitLogin = allowExplicitLogin;
            _canDelete = canDelete;
            // Flags set through this constructor are written on create or edit unless a caller
            // sets _ignoreBooleanFlags afterwards.
            _ignoreBooleanFlags = false;
        }

        /// <summary>
        /// Constructs an Identity object with the default settings.
        /// </summary>
        private Identity() 
        {
            // Used for instances built by parsing server data; the fields keep their type defaults
            // until they are filled in.
            _ignoreBooleanFlags = false;
        }

        /// <summary>
        /// Verifies that the server is the required minimum supported version.
        /// </summary>
        /// <param name="channel">The channel to already open channel to the server being checked for the required minimum supported version.</param>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the server version is not supported.</exception>
        private static void MinimumServerVersionCheck(ClientChannel channel)
        {
            // A server that reports an empty Version (0.0) passes this check, so an unknown
            // version is let through rather than rejected; only a known version below the minimum
            // throws.
            if (channel.ServerVersion < _minimumSupportedVersion && channel.ServerVersion != new Version())
            {
                throw new PIVersionNotSupportedException(string.Format("Identity operations are not supported on pre-{0} servers.  The server you are operating against is {1}.", _minimumSupportedVersion, channel.ServerVersion), _minimumSupportedVersion);
            }
        }

        /// <summary>
        /// Verifies that the server is the required minimum supported version for performing bulk operations.
        /// </summary>
        /// <param name="channel">The channel to already open channel to the server being checked for the required minimum supported version.</param>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the server version is not supported.</exception>
        private static void MinimumServerVersionBulkAccessCheck(ClientChannel channel)
        {
            // Same rule as the single-item check, but against the bulk table minimum, so bulk
            // calls can fail on servers where single-item calls succeed.
            if (channel.ServerVersion < PIGTableBulk<IdentityCollection, Identity>.MinimumSupportedVersion && channel.ServerVersion != new Version())
            {
                throw new PIVersionNotSupportedException(string.Format("Bulk identity operations are not supported on pre-{0} servers.  The server you are operating against is {1}.", PIGTableBulk<IdentityCollection, Identity>.MinimumSupportedVersion, channel.ServerVersion), PIGTableBulk<IdentityCollection, Identity>.MinimumSupportedVersion);
            }
        }

        /// <summary>
        /// Verifies that the server version is the required minimum supported PIGTable version.
        /// </summary>
        /// <param name="channel">The channel to already open channel to the server being checked for the required minimum supported version.</param>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the server version is not supported.</exception>
        internal static void MinimumServerVersionPIGTableCheck(ClientChannel channel)
        {
            // An empty reported version is let through here too; only a known version below the
            // PIGTable minimum throws.
            if (channel.ServerVersion < _minimumSupportedPIGTableVersion && channel.ServerVersion != new Version())
            {
                throw new PIVersionNotSupportedException(string.Format("PIGTable access is not supported on pre-{0} servers.  The server you are operating against is {1}.", _minimumSupportedPIGTableVersion, channel.ServerVersion), _minimumSupportedPIGTableVersion);
            }
        }

        /// <summary>
        /// Name of the PI Identity.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Description of the PI Identity.
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
        }

        /// <summary>
        /// Type of the PI Identity.
        /// </summary>
        public IdentityType IdentityType
        {
            get
            {
                return _identityType;
            }
        }

        /// <summary>
        /// System wide unique PI identifier for the PI Identity.
        /// This id may change between copies of the PI directory.
        /// </summary>
        public long ID
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// Does the PI Identity allow explicit login.
        /// </summary>
        public bool AllowExplicitLogin
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _allowExplicitLogin;
            }
        }

        /// <summary>
        /// Is the PI Identity enabled.
        /// </summary>
        public bool IsEnabled
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _isEnabled;
            }
        }

        /// <summary>
        /// Does the PI Identity allow mappings.
        /// </summary>
        public bool AllowMappings
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _allowMappings;
            }
        }

        /// <summary>
        /// Does the PI Identity allow PI Trusts.
        /// </summary>
        public bool AllowTrusts
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _allowTrusts;
            }
        }

        /// <summary>
        /// Can the PI Identity be deleted.
        /// </summary>
        public bool CanDelete
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return _canDelete;
            }
        }

        /// <summary>
        /// Returns the read only flags for the PI Identity.
        /// </summary>
        public IdentitySecurityAttributes ReadOnlyFlags
        {
            get
            {
                return _readOnlyFlags;
            }
        }

        /// <summary>
        /// Returns a collection of PI identity.  These identities are cached on the PI Server the users is connected to.
        /// This call disregards of the change counter parameter's value in respect to supporting monitoring the cache for
        /// changes to its content; the identity collection returned will always contain all of the identities in the cache.
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <param name="changeCounter">The change counter value.</param>
        /// <returns>Returns the collection of PI identities.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if channel is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel"/>
        /// <seealso cref="OSIsoft.PI.Net.IdentityCollection"/>
        public static IdentityCollection GetCollection(ClientChannel channel, long changeCounter)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }

            MinimumServerVersionBulkAccessCheck(channel);

            // changeCounter is passed by reference and updated by the bulk call; the updated value
            // is stored on the collection so a later Refresh can compare against it.
            var returnItem = PIGTableBulk<IdentityCollection, Identity>.Get(channel, ref changeCounter, PITBLENUM.PrivilegesTable, _parseVariantTable);
            // The bulk call may return null; channel and counter are attached only when a
            // collection came back, and null is passed on to the caller.
            if (returnItem != null)
            {
                returnItem._channel = channel;
                returnItem._changeCounter = changeCounter;
            }

            return returnItem;
        }

        /// <summary>
        /// Returns a collection of PI identity.  These identities are cached on the PI Server the users is connected to.
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <returns>Returns the collection of PI identities.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if channel is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel"/>
        /// <seealso cref="OSIsoft.PI.Net.IdentityCollection"/>
        public static IdentityCollection GetCollection(ClientChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }

            MinimumServerVersionBulkAccessCheck(channel);

            // A starting counter of 0 requests the full set of identities.
            return GetCollection(channel, 0);
        }

        /// <summary>
        /// Returns a PI identity.  This identity is cached on the PI Server the users is connected to.
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <param name="name">The name of the identity.</param>  
        /// <returns>Returns the PI identity.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if channel is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel"/>
        /// <seealso cref="OSIsoft.PI.Net.Identity"/>
        public static Identity Get(ClientChannel channel, string name)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }
            if (name == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Name);
            }

            MinimumServerVersionCheck(channel);

            return PIGTable<Identity>.Get(channel, name, PITBLENUM.PrivilegesTable, _parseVariantTable);
        }

        /// <summary>
        /// Gets a NameTable representation of the PI identity.  This identity is cached on the PI Server the users is connected to.
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <param name="id">The id of the identity.</param>  
        /// <returns>Returns the PI identity as a NameTable.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if channel is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel"/>
        /// <seealso cref="OSIsoft.PI.Net.NameTable"/>
        [Obsolete("Use Exists(ClientChannel channel, Int64 id)")]
        public static NameTable GetNameTable(ClientChannel channel, long id)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }

            MinimumServerVersionCheck(channel);

            return PIGTable<Identity>.GetNameTable(channel, id, PITBLENUM.PrivilegesTable);
        }

        /// <summary>
        /// Gets a NameTable representation of the PI identity.  This identity is cached on the PI Server the users is connected to.
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <param name="name">The name of the identity.</param>  
        /// <returns>Returns the PI identity as a NameTable.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if channel is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel"/>
        /// <seealso cref="OSIsoft.PI.Net.NameTable"/>
        [Obsolete("Use Get(ClientChannel channel, String name) instead")]
        public static NameTable GetNameTable(ClientChannel channel, string name)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }
            if (name == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Name);
            }

            MinimumServerVersionCheck(channel);

            return PIGTable<Identity>.GetNameTable(channel, name, PITBLENUM.PrivilegesTable);
        }

        /// <summary>
        /// Tests whether the identity exists.
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <param name="id">The ID of the identity.</param>
        /// <param name="error">If this method returns false then error contains the exception.</param>
        /// <returns>Returns true if the identity exists, false otherwise.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if channel is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel" />
        /// <seealso cref="OSIsoft.PI.Net.Identity"/>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Exists(ClientChannel channel, long id, out Exception error)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }

            MinimumServerVersionCheck(channel);

            // Any failure of the lookup, including connection errors, is reported as false and
            // handed back through error instead of being thrown; only a null channel and the
            // version check throw.
            try
            {
                NameTable identity = PIGTable<Identity>.GetNameTable(channel, id, PITBLENUM.PrivilegesTable);
                error = null;

                // A null name table also counts as not found, with error left null, so false with
                // a null error means the lookup succeeded but found nothing.
                return (identity != null ? true : false);
            }
            catch (Exception ex)
            {
                error = ex;
                return false;
            }
        }

        /// <summary>
        /// Tests whether the identity exists.
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <param name="id">The ID of the identity.</param>
        /// <returns>Returns true if the identity exists, false otherwise.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if channel is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel" />
        /// <seealso cref="OSIsoft.PI.Net.Identity"/>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool Exists(ClientChannel channel, long id)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }

            MinimumServerVersionCheck(channel);

            // Every exception from the lookup is swallowed and reported as false, so a lost
            // connection cannot be told apart from a missing identity here.
            try
            {
                NameTable identity = PIGTable<Identity>.GetNameTable(channel, id, PITBLENUM.PrivilegesTable);

                return (identity != null ? true : false);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a collection of identities based on the specified search filter.  This PI identity is cached on the PI Server the users is connected to.
        /// This call disregards of the change counter parameter's value in respect to supporting monitoring the identity cache for
        /// changes to its content; the identity collection returned will always contain all of the identities in the cache.
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <param name="filter">The search filter.</param>
        /// <returns>Returns the collection of PI identity.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if channel or filter is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel"/>
        /// <seealso cref="OSIsoft.PI.Net.IdentityCollection"/>
        /// <seealso cref="OSIsoft.PI.Net.BulkSearchFilter"/>
        public static IdentityCollection Search(ClientChannel channel, IEnumerable<BulkSearchFilter> filter)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }
            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            MinimumServerVersionBulkAccessCheck(channel);

            IdentityCollection returnItem;
            // Search always starts from a counter of 0; the counter returned is kept so Refresh
            // can detect later changes.
            long changeCounter = 0;
            returnItem = PIGTableBulk<IdentityCollection, Identity>.Search(channel, ref changeCounter, filter, PITBLENUM.PrivilegesTable, _parseVariantTable);
            if (returnItem != null)
            {
                returnItem._channel = channel;
                returnItem._changeCounter = changeCounter;
                // The filter is kept on the collection so Refresh repeats the same search rather
                // than reloading every identity.
                returnItem._searchFilter = filter;
            }

            return returnItem;
        }

        /// <summary>
        /// Returns a list of identity names based on the specified search.  This PI identity is cached on the PI Server the users is connected to.
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <param name="wildcard">The search wildcard.</param>
        /// <returns>Returns the list of PI identity names.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if channel is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel"/>
        /// <seealso cref="OSIsoft.PI.Net.Identity"/>
        public static IList<String> Search(ClientChannel channel, String wildcard)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }

            // Name searches use the single-item version minimum rather than the bulk minimum.
            MinimumServerVersionCheck(channel);

            return PIGTable<Identity>.Search(channel, wildcard, PITBLENUM.PrivilegesTable);
        }

        /// <summary>
        /// Creates a PI identity.
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <param name="identity">Identity to be created.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if channel or identity is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel"/>
        /// <seealso cref="OSIsoft.PI.Net.Identity"/>
        /// <seealso cref="OSIsoft.PI.Net.ToVariantTableDelegate{T}"/>
        public static void Create(ClientChannel channel, Identity identity)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }
            if (identity == null)
            {
                throw new ArgumentNullException(nameof(identity));
            }

            MinimumServerVersionCheck(channel);

            PIGTable<Identity>.Create(channel, identity, PITBLENUM.PrivilegesTable, _toVariantTable);
        }

        /// <summary>
        /// Creates a PI identity with the specified name and description.
        /// Member flags are set to the device default.
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <param name="name">The name of the identity.</param>
        /// <param name="description">The description of the identity.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if channel or name is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel"/>
        /// <seealso cref="OSIsoft.PI.Net.Identity"/>
        public static void Create(ClientChannel channel, string name, string description)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }
            if (name == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Name);
            }

            MinimumServerVersionCheck(channel);

            Identity identity = new Identity(name, description, IdentityType.Identity, true, true, true, true, true);
            // Set after construction so the write sends only name and description; the five true
            // values passed above are placeholders and are not meant to reach the server as flag
            // settings.
            identity._ignoreBooleanFlags = true;

            PIGTable<Identity>.Create(channel, identity, PITBLENUM.PrivilegesTable, _toVariantTable);
        }

        /// <summary>
        /// Creates a PI identity with all of the specified parameters.
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <param name="name">Name of identity.</param>
        /// <param name="description">Description of identity.</param>
        /// <param name="isEnabled">Is identity enabled.</param>
        /// <param name="allowMappings">Does identity allow mappings.</param>
        /// <param name="allowTrusts">Does identity allow PI Trusts.</param>
        /// <param name="canDelete">Can identity be deleted.</param>
        /// <param name="allowExplicitLogin">Does identity allow explicit login.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if channel or name is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel"/>
        /// <seealso cref="OSIsoft.PI.Net.Identity"/>
        public static void Create(ClientChannel channel,
                                  string name,
                                  string description,
                                  [MarshalAs(UnmanagedType.U1)] bool isEnabled,
                                  [MarshalAs(UnmanagedType.U1)] bool allowMappings,
                                  [MarshalAs(UnmanagedType.U1)] bool allowTrusts,
                                  [MarshalAs(UnmanagedType.U1)] bool canDelete,
                                  [MarshalAs(UnmanagedType.U1)] bool allowExplicitLogin)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }
            if (name == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Name);
            }

            MinimumServerVersionCheck(channel);

            Identity identity = new Identity(name, description, IdentityType.Identity, isEnabled, allowMappings, allowTrusts, canDelete, allowExplicitLogin);

            PIGTable<Identity>.Create(channel, identity, PITBLENUM.PrivilegesTable, _toVariantTable);
        }

        /// <summary>
        /// Creates a PI identity with all of the specified parameters.  For mappings use the AddMapping(channel, identityName, targetName, accountName) method.
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <param name="name">Name of identity.</param>
        /// <param name="description">Description of identity.</param>
        /// <param name="type">Identity type.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if channel or name is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel"/>
        /// <seealso cref="OSIsoft.PI.Net.Identity"/>
        [Obsolete("Use Get(ClientChannel channel, String name, String description) instead")]
        public static void Create(ClientChannel channel, string name, string description, IdentityType type)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }
            if (name == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Name);
            }

            MinimumServerVersionCheck(channel);

            Identity identity = new Identity(name, description, type, true, true, true, true, true);
            // As in the name-and-description Create, the flags passed above are placeholders; this
            // line makes the write skip them so the server applies its defaults.
            identity._ignoreBooleanFlags = true;

            PIGTable<Identity>.Create(channel, identity, PITBLENUM.PrivilegesTable, _toVariantTable);
        }

        /// <summary>
        /// Creates a PI identity with all of the specified parameters.  For mappings use the AddMapping(channel, identityName, targetName, accountName) method.
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <param name="name">Name of identity.</param>
        /// <param name="description">Description of identity.</param>
        /// <param name="type">Identity type.</param>
        /// <param name="isEnabled">Is identity enabled.</param>
        /// <param name="allowMappings">Does identity allow mappings.</param>
        /// <param name="allowTrusts">Does identity allow PI Trusts.</param>
        /// <param name="canDelete">Can identity be deleted.</param>
        /// <param name="allowExplicitLogin">Does identity allow explicit login.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if channel or name is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel"/>
        /// <seealso cref="OSIsoft.PI.Net.Identity"/>
        [Obsolete("Use Create(ClientChannel channel, String name, String description, bool isEnabled, bool allowMappings, bool allowTrusts, bool canDelete, bool allowExplicitLogin) instead")]
        public static void Create(ClientChannel channel,
                                  string name,
                                  string description,
                                  IdentityType type,
                                  [MarshalAs(UnmanagedType.U1)] bool isEnabled,
                                  [MarshalAs(UnmanagedType.U1)] bool allowMappings,
                                  [MarshalAs(UnmanagedType.U1)] bool allowTrusts,
                                  [MarshalAs(UnmanagedType.U1)] bool canDelete,
                                  [MarshalAs(UnmanagedType.U1)] bool allowExplicitLogin)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }
            if (name == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Name);
            }

            MinimumServerVersionCheck(channel);

            Identity identity = new Identity(name, description, type, isEnabled, allowMappings, allowTrusts, canDelete, allowExplicitLogin);

            PIGTable<Identity>.Create(channel, identity, PITBLENUM.PrivilegesTable, _toVariantTable);
        }

        /// <summary>
        /// Creates a PI identity from the specified NameTable.
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <param name="itemData">Identity as a NameTable to be created.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if channel or itemData is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel"/>
        /// <seealso cref="OSIsoft.PI.Net.Identity"/>
        /// <seealso cref="OSIsoft.PI.Net.NameTable"/>
        public static void Create(ClientChannel channel, NameTable itemData)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }
            if (itemData == null)
            {
                throw new ArgumentNullException(nameof(itemData));
            }

            MinimumServerVersionCheck(channel);

            PIGTable<Identity>.Create(channel, itemData, PITBLENUM.PrivilegesTable);
        }

        /// <summary>
        /// Edits a PI identity.
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <param name="identityEdit">Identity edits to be made.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if channel or identityEdit is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel"/>
        /// <seealso cref="OSIsoft.PI.Net.Identity"/>
        /// <seealso cref="OSIsoft.PI.Net.ToVariantTableDelegate{T}"/>
        public static void Edit(ClientChannel channel, Identity identityEdit)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }
            if (identityEdit == null)
            {
                throw new ArgumentNullException(nameof(identityEdit));
            }

            MinimumServerVersionCheck(channel);

            PIGTable<Identity>.Edit(channel, identityEdit, PITBLENUM.PrivilegesTable, _toVariantTable);
        }

        /// <summary>
        /// Edits a PI identity with the specified name and description.
        /// The existing enabled, mappings, trusts, and explicit login values will not be changed.
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <param name="existingName">The name of the identity.</param>
        /// <param name="description">The new description of the identity.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if channel or existingName is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel"/>
        /// <seealso cref="OSIsoft.PI.Net.Identity"/>
        public static void Edit(ClientChannel channel, string existingName, string description)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }
            if (existingName == null)
            {
                throw new ArgumentNullException(nameof(existingName));
            }

            MinimumServerVersionCheck(channel);

            // The flags and IdentityType.Default are placeholders; with the next line the edit
            // leaves the stored flag values unchanged and changes only the description.
            Identity identity = new Identity(existingName, description, IdentityType.Default, true, true, true, true, true);
            // Without this, the edit would overwrite the identity's existing flags with the
            // placeholder true values.
            identity._ignoreBooleanFlags = true;

            PIGTable<Identity>.Edit(channel, identity, PITBLENUM.PrivilegesTable, _toVariantTable);
        }

        /// <summary>
        /// Edits a PI identity with all of the specified parameters.
        /// The existing trusts values will not be changed. To change trusts use Create or Edit (channel, NameTable itemData).
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <param name="existingName">The name of the identity.</param>
        /// <param name="description">The new description of the identity.</param>
        /// <param name="isEnabled">Is identity enabled.</param>
        /// <param name="allowMappings">Does identity allow mappings.</param>
        /// <param name="allowTrusts">Does identity allow PI Trusts.</param>
        /// <param name="canDelete">Can identity be deleted.</param>
        /// <param name="allowExplicitLogin">Does identity allow explicit login.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if channel or existingName is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel"/>
        /// <seealso cref="OSIsoft.PI.Net.Identity"/>
        public static void Edit(ClientChannel channel,
                                string existingName,
                                string description,
                                [MarshalAs(UnmanagedType.U1)] bool isEnabled,
                                [MarshalAs(UnmanagedType.U1)] bool allowMappings,
                                [MarshalAs(UnmanagedType.U1)] bool allowTrusts,
                                [MarshalAs(UnmanagedType.U1)] bool canDelete,
                                [MarshalAs(UnmanagedType.U1)] bool allowExplicitLogin)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }
            if (existingName == null)
            {
                throw new ArgumentNullException(nameof(existingName));
            }

            MinimumServerVersionCheck(channel);

            // Unlike the two-argument Edit, _ignoreBooleanFlags stays false, so every flag passed
            // here is written; the type is Default because an edit is not meant to change it.
            Identity identity = new Identity(existingName, description, IdentityType.Default, isEnabled, allowMappings, allowTrusts, canDelete, allowExplicitLogin);

            PIGTable<Identity>.Edit(channel, identity, PITBLENUM.PrivilegesTable, _toVariantTable);
        }

        /// <summary>
        /// Edits a PI identity from the specified NameTable.
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <param name="itemData">The PI identity as a NameTable to be edited.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if channel or itemData is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel"/>
        /// <seealso cref="OSIsoft.PI.Net.Identity"/>
        /// <seealso cref="OSIsoft.PI.Net.NameTable"/>
        public static void Edit(ClientChannel channel, NameTable itemData)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }
            if (itemData == null)
            {
                throw new ArgumentNullException(nameof(itemData));
            }

            MinimumServerVersionCheck(channel);

            PIGTable<Identity>.Edit(channel, itemData, PITBLENUM.PrivilegesTable);
        }

        /// <summary>
        /// Deletes a PI identity.
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <param name="name">The name of the identity to be deleted.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if channel or name is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel"/>
        /// <seealso cref="OSIsoft.PI.Net.Identity"/>.
        public static void Delete(ClientChannel channel, string name)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }
            if (name == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Name);
            }

            MinimumServerVersionCheck(channel);

            PIGTable<Identity>.Delete(channel, name, PITBLENUM.PrivilegesTable);
        }

        /// <summary>
        /// Renames a PI identity.
        /// </summary>
        /// <param name="channel">The channel to operate on.</param>
        /// <param name="name">The name of the identity.</param>
        /// <param name="newName">The new name of the identity.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if channel, name or newName is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel" />
        /// <seealso cref="OSIsoft.PI.Net.Identity"/>.
        public static void Rename(ClientChannel channel, string name, string newName)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }
            if (name == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Name);
            }
            if (newName == null)
            {
                throw new ArgumentNullException(nameof(newName));
            }

            MinimumServerVersionCheck(channel);

            PIGTable<Identity>.Rename(channel, name, newName, PITBLENUM.PrivilegesTable);
        }

        /// <summary>
        /// Delegate used when converting an identity to a variant table.
        /// </summary>
        private static unsafe ToVariantTableDelegate <Identity> _toVariantTable = ToVariantTable;

        /// <summary>
        /// Minimum supported PIGTable server version.
        /// </summary>
        private readonly static Version _minimumSupportedPIGTableVersion = new Version(3, 4, 375);

        /// <summary>
        /// Minimum supported server version that this class will work against.
        /// </summary>
        internal readonly static Version _minimumSupportedVersion = new Version(3, 4, 380);

        /// <summary>
        /// Delegate to parse an identity variant table. 
        /// </summary>
        internal static unsafe ParseVariantTableDelegate<Identity> _parseVariantTable = ParseVariantTable;

        /// <summary>
        /// Name of the identity.
        /// </summary>
        private string _name;

        /// <summary>
        /// Description of the identity.
        /// </summary>
        private string _description;

        /// <summary>
        /// Type of the identity.
        /// </summary>
        private IdentityType _identityType;

        /// <summary>
        /// Identifier of the identity.
        /// </summary>
        private long _id;

        /// <summary>
        /// Does the identity allow explicit login.
        /// </summary>
        private bool _allowExplicitLogin;

        /// <summary>
        /// Is the identity enabled.
        /// </summary>
        private bool _isEnabled;

        /// <summary>
        /// Does the identity allow mappings.
        /// </summary>
        private bool _allowMappings;

        /// <summary>
        /// Does the identity allow PI Trusts.
        /// </summary>
        private bool _allowTrusts;

        /// <summary>
        /// Can the identity be deleted.
        /// </summary>
        private bool _canDelete;

        /// <summary>
        /// Read only flags of the identity.
        /// </summary>
        private IdentitySecurityAttributes _readOnlyFlags;

        /// <summary>
        /// Whether the boolean flags are ignored when writing the identity.
        /// </summary>
        private bool _ignoreBooleanFlags;
    }

    /// <summary>
    /// A collection of PI identity.
    /// </summary>
    public class IdentityCollection : ICollection<Identity>, IPIGTableBulk<IdentityCollection>
    {
        /// <summary>
        /// Construct a IdentityCollection object.
        /// </summary>
        public IdentityCollection()
        {
            // A counter of 0 marks a collection that has not been loaded from the server yet.
            _changeCounter = 0;
            _items = new List<Identity>();
        }

        /// <summary>
        /// The ChangeCounter value when the last refresh was done.
        /// </summary>
        public virtual long ChangeCounter
        {
            get
            {
                return _changeCounter;
            }
        }

        /// <summary>
        /// The BulkSearchFilter that was used to initialize this collection.  Can be null.
        /// </summary>
        public virtual IEnumerable<BulkSearchFilter> SearchFilter
        {
            get
            {
                return _searchFilter;
            }
        }

        /// <summary>
        /// The ClientChannel associated with the IdentityCollection or null if none.
        /// </summary>
        public virtual ClientChannel Channel
        {
            get
            {
                return _channel;
            }
        }

        /// <summary>
        /// Refreshes the collection.
        /// </summary>
        /// <returns>Returns true if the collection was dirty.</returns>
        /// <exception cref="System.InvalidOperationException">Thrown if a channel reference is unexpectedly unavailable.</exception>
        /// <exception cref="PINotFoundException">Thrown if this IdentityCollection is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected to the PI Module Database.</exception>
        /// <exception cref="PIVersionNotSupportedException">Thrown if the PI Server version is not supported.</exception>
        /// <seealso cref="OSIsoft.PI.Net.ClientChannel"/>
        /// <seealso cref="OSIsoft.PI.Net.Identity"/>
        /// <seealso cref="OSIsoft.PI.Net.ParseVariantTableDelegate{T}"/>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Refresh()
        {
            // _changeCounter is passed by reference so the bulk refresh can store the new counter
            // value directly on this collection. A collection built with the public constructor
            // has no channel and no filter, which leaves the refresh with nothing to reload from.
            return PIGTableBulk<IdentityCollection, Identity>.Refresh(this, _channel, ref _changeCounter, _searchFilter, PITBLENUM.PrivilegesTable, Identity._parseVariantTable);
        }

        /// <summary>
        /// The number of identities in the collection.
        /// </summary>
        public virtual int Count
        {
            get
            {
                return _items.Count;
            }
        }

        /// <summary>
        /// IsReadOnly always returns true; this collection should be refreshed using the Refresh call.
        /// </summary>
        /// <returns>Always returns true</returns>
        public virtual bool IsReadOnly
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Reported as read-only even though Add, Remove and Clear still change the list;
                // the bulk refresh fills the collection through those members.
                return true;
            }
        }

        /// <summary>
        /// Adds an item to the collection.
        /// </summary>
        /// <param name="item">The identity to add to the collection.</param>
        public virtual void Add(Identity item)
        {
            _items.Add(item);
        }

        /// <summary>
        /// Copies the contents of this collection to the array starting at the arrayIndex.
        /// </summary>
        /// <param name="array">Array to contain the identity that are copied from this collection.</param>
        /// <param name="arrayIndex">The starting index in the array.</param>
        public virtual void CopyTo(Identity[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Removes an item from the collection.
        /// </summary>
        /// <param name="item">The identity to remove from the collection.</param>
        /// <returns>Returns true if the item was removed from the collection, false otherwise.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Remove(Identity item)
        {
            return _items.Remove(item);
        }

        /// <summary>
        /// Clears the collection of all items it contains.
        /// </summary>
        public virtual void Clear()
        {
            _items.Clear();
        }

        /// <summary>
        /// Returns true iff the argument identity is contained in this collection.
        /// </summary>
        /// <param name="item">The identity to search for.</param>
        /// <returns>Returns true if item is found, false otherwise.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Contains(Identity item)
        {
            return _items.Contains(item);
        }
        /// <summary>
        /// Support for old style enumerator; just delegates to the strongly type enumerator.
        /// </summary>
        /// <returns>Returns the enumerator for the identity items.</returns>
        public virtual System.Collections.IEnumerator OldGetEnumerator()
        {
            // GetEnumerator is virtual, so an override also changes what the non-generic
            // enumerator returns.
            return GetEnumerator();
        }

        /// <summary>
        /// Support for the IEnumerable interface.
        /// </summary>
        /// <returns>Returns the enumerator for the identity items.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.OldGetEnumerator();
        }

        /// <summary>
        /// Support for the IEnumerable&lt;Identity&gt; interface.
        /// </summary>
        /// <returns>Returns the enumerator for the identity items.</returns>
        public virtual IEnumerator<Identity> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        /// <summary>
        /// List of identity items contained in this collection.
        /// </summary>
        private List<Identity> _items;

        /// <summary>
        /// Change counter for this collection.
        /// </summary>
        internal long _changeCounter;

        /// <summary>
        /// The ClientChannel associated with this IdentityCollection.
        /// </summary>
        internal ClientChannel _channel;

        /// <summary>
        /// Represents the search filter this collection was created with; null if none.
        /// </summary>
        internal IEnumerable<BulkSearchFilter> _searchFilter;
    }
}
