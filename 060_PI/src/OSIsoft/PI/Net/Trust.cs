using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Trusts specify what authentication credentials (if any) are required when a
    /// client connects to the server.  Trusts evaluate the client's IP address as
    /// well as the application's executable name, and can optionally require the
    /// client provide a specific PI Server Security Identity.
    /// </summary>
    public class Trust : IEquatable<Trust>
    {
        #region Constructors

        /// <summary>
        /// Used only by ParseVariantTable, which fills the private setters through an object
        /// initializer, so a parsed trust can carry a server ID and may leave IsEnabled null.
        /// </summary>
        private Trust()
        {
        }

        /// <summary>
        /// Create a Net.Trust
        /// </summary>
        /// <param name="name">The name of the trust</param>
        /// <param name="description">The description of the trust</param>
        /// <param name="identity">The identity of the trust (Points To PI Identity)</param>
        /// <param name="domain">The domain name of the trust</param>
        /// <param name="osUser">The osuser of the trust</param>
        /// <param name="applicationName">The application path of the trust (eg c:\windows\system32\services.exe)</param>
        /// <param name="networkHost">The hostname of the trust (eg computer or domain/computer)</param>
        /// <param name="ipAddress">The ip addres of the trust</param>
        /// <param name="netMask">The netmask of the trust</param>
        public Trust(
            string name,
            string description,
            string identity,
            string domain,
            string osUser,
            string applicationName,
            string networkHost,
            IPAddress ipAddress,
            IPAddress netMask)
        {
            // Only the name is required here. Create additionally insists on Identity, and Edit
            // needs only the name, so every other argument may be null.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            Name = name;
            Description = description;
            Identity = identity;
            Domain = domain;
            OSUser = osUser;
            ApplicationName = applicationName;
            NetworkHost = networkHost;
            // A null address or mask is kept as null and is left out of the table sent to the
            // server, not sent as an empty value.
            IPAddress = ipAddress;
            NetMask = netMask;
        }

        /// <summary>
        /// Create a Net.Trust
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="description">Description</param>
        /// <param name="identity">Identity</param>
        /// <param name="domain">Domain</param>
        /// <param name="osUser">OSUser</param>
        /// <param name="applicationName">Application Name</param>
        /// <param name="networkHost">Network Host</param>
        /// <param name="ipAddress">IP Address</param>
        /// <param name="netMask">Net Mask</param>
        /// <param name="isEnabled">IsEnabled</param>
        public Trust(
            string name,
            string description,
            string identity,
            string domain,
            string osUser,
            string applicationName,
            string networkHost,
            IPAddress ipAddress,
            IPAddress netMask,
            bool isEnabled)
            : this(name, description, identity, domain, osUser, applicationName, networkHost, ipAddress, netMask)
        {
            // The nine-argument constructor leaves IsEnabled null, which sends no Flags and
            // skips the IsEnabled server version check. This overload always sets a value, so that
            // check applies.
            IsEnabled = isEnabled;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the trust
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the ID property of the trust
        /// </summary>
        public long ID
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the Description property of the trust
        /// </summary>
        public string Description
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the identity of the trust (Points To PI Identity)
        /// </summary>
        public string Identity
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the domain name of the trust
        /// </summary>
        public string Domain
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the OS User of the trust
        /// </summary>
        public string OSUser
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the Application Name property of the trust (eg c:\windows\system32\services.exe)
        /// </summary>
        public string ApplicationName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the Network Host of the trust (eg computer or domain/computer)
        /// </summary>
        public string NetworkHost
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the IP Address of the trust
        /// </summary>
        public IPAddress IPAddress
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the net mask of the trust
        /// </summary>
        public IPAddress NetMask
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a Boolean value indicating whether this trust is enabled.  A null value does
        /// not indicate an unspecified state, but rather that the installed version of PI Server
        /// does not support this property (if this is the case, the trust will behave as if it was enabled).
        /// </summary>
        public bool? IsEnabled { get; private set; }

        #endregion

        #region IEquatable Members

        /// <summary>
        /// Determines if the Trust is equal to another Trust
        /// </summary>
        /// <param name="other">Another trust</param>
        /// <returns>True if the trusts are equal</returns>
        public bool Equals(Trust other)
        {
            // The null test comes before ReferenceEquals, so a null argument always returns false.
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // ID is compared too, so a trust built with a public constructor (ID 0) only equals a
            // trust read back from the server if the server also reports ID 0. Every field
            // compared here is also hashed in GetHashCode, which keeps the two consistent.
            return ID.Equals(other.ID)
                && IsEnabled.Equals(other.IsEnabled)
                && string.Equals(Name, other.Name)
                && string.Equals(Identity, other.Identity)
                && object.Equals(IPAddress, other.IPAddress)
                && object.Equals(NetMask, other.NetMask)
                && string.Equals(NetworkHost, other.NetworkHost)
                && string.Equals(ApplicationName, other.ApplicationName)
                && string.Equals(Domain, other.Domain)
                && string.Equals(OSUser, other.OSUser)
                && string.Equals(Description, other.Description);
        }

        #endregion

        /// <summary>
        /// Parses a variant table and builds a trust
        /// </summary>
        /// <param name="name">The name of the trust</param>
        /// <param name="variantTable">A variantTable containing the properties of the trust</param>
        /// <returns>A trust built from a variant table</returns>
        internal static Trust ParseVariantTable(string name, IVariantTable variantTable)
        {
            // The name argument is only a starting value. A DispRName entry later in the table
            // replaces it.
            var trust = new Trust { Name = name };
            // Keys are matched without regard to case, and unknown keys are ignored. If the same
            // key appears twice, the last value wins.
            foreach (var kvp in variantTable)
            {
                if (string.Equals(kvp.Key, "DispRID", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Convert.ToInt64 throws if the value is not numeric, so a malformed DispRID
                    // fails the whole parse.
                    trust.ID = Convert.ToInt64(kvp.Value);
                }
                else if (string.Equals(kvp.Key, "Description", StringComparison.InvariantCultureIgnoreCase))
                {
                    trust.Description = kvp.Value.ToString() ?? string.Empty;
                }
                else if (string.Equals(kvp.Key, "AppName", StringComparison.InvariantCultureIgnoreCase))
                {
                    trust.ApplicationName = kvp.Value.ToString();
                }
                else if (string.Equals(kvp.Key, "Domain", StringComparison.InvariantCultureIgnoreCase))
                {
                    trust.Domain = kvp.Value.ToString();
                }
                else if (string.Equals(kvp.Key, "IPHost", StringComparison.InvariantCultureIgnoreCase))
                {
                    trust.NetworkHost = kvp.Value.ToString();
                }
                else if (string.Equals(kvp.Key, "IPAddr", StringComparison.InvariantCultureIgnoreCase))
                {
                    // IPAddress.Parse throws FormatException on text that is not an address, which
                    // aborts the parse of this trust.
                    trust.IPAddress = IPAddress.Parse(kvp.Value.ToString());
                }
                else if (string.Equals(kvp.Key, "NetMask", StringComparison.InvariantCultureIgnoreCase))
                {
                    trust.NetMask = IPAddress.Parse(kvp.Value.ToString());
                }
                else if (string.Equals(kvp.Key, "OSUser", StringComparison.InvariantCultureIgnoreCase))
                {
                    trust.OSUser = kvp.Value.ToString();
                }
                else if (string.Equals(kvp.Key, "PIUser", StringComparison.InvariantCultureIgnoreCase))
                {
                    trust.Identity = kvp.Value.ToString();
                }
                else if (string.Equals(kvp.Key, "Flags", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Bit 0 set means disabled, so Flags 1 or 3 gives false and Flags 0 or 2 gives
                    // true. If the table has no Flags key, IsEnabled stays null.
                    trust.IsEnabled =
                        (Convert.ToInt32(kvp.Value) & 1) != 1;
                }
                else if (string.Equals(kvp.Key, "DispRName", StringComparison.InvariantCultureIgnoreCase))
                {
                    trust.Name = kvp.Value.ToString();
                }
            }

            return trust;
        }

        /// <summary>
        /// Parses a trust into a variantTable
        /// </summary>
        /// <param name="trust">The trust to parse into a variantTable</param>
        /// <returns>a variant table built from a trust</returns>
        private static VariantTable ToVariantTable(Trust trust)
        {
            // Null properties are skipped, so the server receives only the fields the trust
            // actually has.
            var trustVariantTable = new VariantTable();
            if (trust.Description != null)
            {
                trustVariantTable.Add("Description", trust.Description);
            }

            if (trust.Identity != null)
            {
                trustVariantTable.Add("PIUser", trust.Identity);
            }

            if (trust.Domain != null)
            {
                trustVariantTable.Add("Domain", trust.Domain);
            }

            if (trust.OSUser != null)
            {
                trustVariantTable.Add("OSUser", trust.OSUser);
            }

            if (trust.ApplicationName != null)
            {
                trustVariantTable.Add("AppName", trust.ApplicationName);
            }

            if (trust.NetworkHost != null)
            {
                trustVariantTable.Add("IPHost", trust.NetworkHost);
            }

            if (trust.IPAddress != null)
            {
                trustVariantTable.Add("IPAddr", trust.IPAddress.ToString());
            }

            if (trust.NetMask != null)
            {
                trustVariantTable.Add("NetMask", trust.NetMask.ToString());
            }

            // Flags is written only when IsEnabled has a value, so an edit without it leaves the
            // trust's enabled state on the server as it is.
            TrustSecurityAttributes flags = 0;
            if (trust.IsEnabled != null)
            {
                if (!trust.IsEnabled.Value)
                {
                    flags |= TrustSecurityAttributes.IsDisabled;
                }

                trustVariantTable.Add("Flags", (int)flags);
            }

            // The server expects the name at the top level and the trust fields nested under
            // TruTrDef, not in one flat table.
            var trustTypeDefVariantTable = new VariantTable
                                          {
                                              { "DispRName", trust.Name },
                                              { "TruTrDef", trustVariantTable }
                                          };

            // Callers pass this method as a delegate to PIGTable, so the layout must match what
            // ParseVariantTable reads back.
            return trustTypeDefVariantTable;
        }

        /// <summary>
        /// Minimum Server version check
        /// </summary>
        /// <param name="channel">The client channel to check against</param>
        /// <exception cref="PIVersionNotSupportedException">Throws a PIVersion exception if the server is too low</exception>
        private static void MinimumServerVersionCheck(ClientChannel channel)
        {
            Version pre325Release;
            // A channel whose ServerVersion reports IsDefault is allowed through rather than
            // rejected. Only a known version that lacks support throws.
            if (!channel.ServerVersion.SupportTrust(out pre325Release) && !channel.ServerVersion.IsDefault())
            {
                throw new PIVersionNotSupportedException(string.Format("Trust operations are not supported on pre-{0} servers.  The server you are operating against is {1}.", pre325Release, channel.ServerVersion), pre325Release);
            }
        }

        /// <summary>
        /// Minimum server version check
        /// </summary>
        /// <param name="channel">The client channel to check against</param>
        /// <param name="trust">The trust on which to check the IsEnabled flag</param>
        private static void MinimumServerVersionIsEnabledCheck(ClientChannel channel, Trust trust)
        {
            Version pre325Release;
            // The check runs only when IsEnabled has a value, so trusts without it still work
            // against servers that do not support the flag.
            if (
                trust.IsEnabled.HasValue &&
                !channel.ServerVersion.SupportTrustIsEnabled(out pre325Release) &&
                !channel.ServerVersion.IsDefault())
            {
                throw new PIVersionNotSupportedException(
                    string.Format(
                        "The IsEnabled flag on trusts is not supported on pre-{0} servers.  The server you are operating against is {1}.",
                        pre325Release,
                        channel.ServerVersion),
                    pre325Release);
            }
        }

        /// <summary>
        /// Minimum server version check
        /// </summary>
        /// <param name="channel">The client channel to check against</param>
        private static void MinimumServerVersionBulkAccessCheck(ClientChannel channel)
        {
            Version pre325Release;
            // GetCollection and the filtered Search use this check, while single-trust operations
            // use MinimumServerVersionCheck instead.
            if (!channel.ServerVersion.SupportPIGTableBulkAccess(out pre325Release) && !channel.ServerVersion.IsDefault())
            {
                throw new PIVersionNotSupportedException(
                    string.Format(
                        "Bulk trust operations are not supported on pre-{0} servers.  The server you are operating against is {1}.",
                        pre325Release,
                        channel.ServerVersion),
                    pre325Release);
            }
        }

        #region CRUD Methods

        /// <summary>
        /// Get a collection of trusts from a ClientChannel
        /// </summary>
        /// <param name="channel">Client channel connected to a PI Server</param>
        /// <returns>TrustCollection</returns>
        public static TrustCollection GetCollection(ClientChannel channel)
        {
            // Starts from a change counter of 0.
            return GetCollection(channel, 0);
        }

        /// <summary>
        /// Get a collection of trusts from a ClientChannel
        /// </summary>
        /// <param name="channel">Client channel connected to a PI Server</param>
        /// <param name="changeCounter">ChangeCounter of the collection</param>
        /// <returns>TrustCollection</returns>
        public static TrustCollection GetCollection(ClientChannel channel, long changeCounter)
        {
            // Null checks run before the version check because every version check reads
            // channel.ServerVersion.
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            MinimumServerVersionBulkAccessCheck(channel);

            // changeCounter is passed by reference, so the value stored in the collection below is
            // the one the call returns, not the argument.
            var trustList = PIGTableBulk<Trust>.Get(channel, ref changeCounter, PITableType.Trust, ParseVariantTable);

            var trustCollection = new TrustCollection { Channel = channel, ChangeCounter = changeCounter };

            // A null result still yields a collection that carries the channel and change counter.
            // Its items are simply never assigned.
            if (trustList != null)
            {
                // hooking public typed list to the internal IList
                trustCollection._items = trustList;
            }

            return trustCollection;
        }

        /// <summary>
        /// Gets a trust from a server using the selected channel and name
        /// </summary>
        /// <param name="channel">The clientchannel of the selected server</param>
        /// <param name="name">The selected trust to get</param>
        /// <returns>A Trust</returns>
        public static Trust Get(ClientChannel channel, string name)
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

            // ParseVariantTable is passed as the builder, so the returned trust takes its name
            // from DispRName when the server sends one.
            return PIGTable<Trust>.Get(channel, name, PITableType.Trust, ParseVariantTable);
        }

        /// <summary>
        /// Search for a list of trust names
        /// </summary>
        /// <param name="channel">The client channel of the server to search within</param>
        /// <param name="wildcard">A wildcard search string</param>
        /// <returns>The list of trusts</returns>
        public static IList<string> Search(ClientChannel channel, string wildcard)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            MinimumServerVersionCheck(channel);

            // ToList runs the search immediately, so the caller gets a materialized list.
            return PIGTable<Trust>.Search(channel, wildcard, PITableType.Trust).ToList();
        }

        /// <summary>
        /// Search for a list of trust names
        /// </summary>
        /// <param name="channel">The client channel of the server to search within</param>
        /// <param name="filter">Filters to apply to the search</param>
        /// <returns>A collection of trusts that were filtered by the given conditions</returns>
        public static TrustCollection Search(ClientChannel channel, IEnumerable<BulkSearchFilter> filter)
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

            // Each filtered search starts from a counter of 0, and the updated value is kept in
            // the returned collection.
            long changeCounter = 0;

            // The filter is enumerated once. The same list is sent to the server and stored in
            // SearchFilter.
            var bulkSearchFilter = filter.ToList();
            var trustList = PIGTableBulk<Trust>.Search(channel, ref changeCounter, bulkSearchFilter, PITableType.Trust, ParseVariantTable);

            TrustCollection trustCollection = null;

            // Unlike GetCollection, a null result here returns null to the caller instead of an
            // empty collection.
            if (trustList != null)
            {
                trustCollection = new TrustCollection { Channel = channel, ChangeCounter = changeCounter, SearchFilter = bulkSearchFilter, _items = trustList };
            }

            return trustCollection;
        }

        /// <summary>
        /// Creates a trust on the selected channel
        /// </summary>
        /// <param name="channel">The clientchannel of the selected server</param>
        /// <param name="name">The name of the trust</param>
        /// <param name="description">The description of the trust</param>
        /// <param name="identity">The identity of the trust</param>
        /// <param name="domain">The domain name of the trust</param>
        /// <param name="osUser">The osuser of the trust</param>
        /// <param name="applicationName">The application path of the trust (eg c:\windows\system32\services.exe)</param>
        /// <param name="networkHost">The hostname of the trust (eg computer or domain/computer)</param>
        /// <param name="ipAddress">The ip addres of the trust</param>
        /// <param name="netMask">The netmask of the trust</param>
        public static void Create(
            ClientChannel channel,
            string name,
            string description,
            string identity,
            string domain,
            string osUser,
            string applicationName,
            string networkHost,
            IPAddress ipAddress,
            IPAddress netMask)
        {
            // The constructor throws ArgumentNullException for a null name before any channel
            // check runs.
            var trust = new Trust(name, description, identity, domain, osUser, applicationName, networkHost, ipAddress, netMask);

            Create(channel, trust);
        }

        /// <summary>
        /// Creates a trust on the selected channel
        /// </summary>
        /// <param name="channel">The clientchannel of the selected server</param>
        /// <param name="name">The name of the trust</param>
        /// <param name="description">The description of the trust</param>
        /// <param name="identity">The identity of the trust</param>
        /// <param name="domain">The domain name of the trust</param>
        /// <param name="osUser">The osuser of the trust</param>
        /// <param name="applicationName">The application path of the trust (eg c:\windows\system32\services.exe)</param>
        /// <param name="networkHost">The hostname of the trust (eg computer or domain/computer)</param>
        /// <param name="ipAddress">The ip addres of the trust</param>
        /// <param name="netMask">The netmask of the trust</param>
        /// <param name="isEnabled">Is Enabled</param>
        public static void Create(
            ClientChannel channel,
            string name,
            string description,
            string identity,
            string domain,
            string osUser,
            string applicationName,
            string networkHost,
            IPAddress ipAddress,
            IPAddress netMask,
            bool isEnabled)
        {
            var trust = new Trust(name, description, identity, domain, osUser, applicationName, networkHost, ipAddress, netMask, isEnabled);

            Create(channel, trust);
        }

        /// <summary>
        /// Creates a trust on the selected channel
        /// </summary>
        /// <param name="channel">The clientchannel of the selected server</param>
        /// <param name="trust">The trust that will be created</param>
        public static void Create(ClientChannel channel, Trust trust)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (trust == null)
            {
                throw new ArgumentNullException("trust");
            }

            // The public constructors already reject a null name, so these two checks guard
            // against a trust built by ParseVariantTable from an unexpected table.
            if (trust.Name == null)
            {
                throw new ArgumentNullException("Name");
            }

            // Create requires an identity, but Edit does not.
            if (trust.Identity == null)
            {
                throw new ArgumentNullException("Identity");
            }

            // Both checks run before any write, so an unsupported server is rejected without
            // partial changes.
            MinimumServerVersionCheck(channel);
            MinimumServerVersionIsEnabledCheck(channel, trust);

            PIGTable<Trust>.Create(channel, trust, PITableType.Trust, ToVariantTable);
        }

        /// <summary>
        /// Edits a trust on the selected channel
        /// </summary>
        /// <param name="channel">The clientchannel of the selected server</param>
        /// <param name="name">The name of the trust</param>
        /// <param name="description">The description of the trust</param>
        /// <param name="identity">The identity of the trust</param>
        /// <param name="domain">The domain name of the trust</param>
        /// <param name="osUser">The osuser of the trust</param>
        /// <param name="applicationName">The application path of the trust (eg c:\windows\system32\services.exe)</param>
        /// <param name="networkHost">The hostname of the trust (eg computer or domain/computer)</param>
        /// <param name="ipAddress">The ip addres of the trust</param>
        /// <param name="netMask">The netmask of the trust</param>
        public static void Edit(
            ClientChannel channel,
            string name,
            string description,
            string identity,
            string domain,
            string osUser,
            string applicationName,
            string networkHost,
            IPAddress ipAddress,
            IPAddress netMask)
        {
            // An edit goes through ToVariantTable like a create, so null fields are omitted and
            // Flags is written only with IsEnabled.
            var trust = new Trust(name, description, identity, domain, osUser, applicationName, networkHost, ipAddress, netMask);

            Edit(channel, trust);
        }

        /// <summary>
        /// Edits a trust on the selected channel.
        /// </summary>
        /// <param name="channel">The clientchannel of the selected server</param>
        /// <param name="name">The name of the trust</param>
        /// <param name="description">The description of the trust</param>
        /// <param name="identity">The identity of the trust</param>
        /// <param name="domain">The domain name of the trust</param>
        /// <param name="osUser">The osuser of the trust</param>
        /// <param name="applicationName">The application path of the trust (eg c:\windows\system32\services.exe)</param>
        /// <param name="networkHost">The hostname of the trust (eg computer or domain/computer)</param>
        /// <param name="ipAddress">The ip addres of the trust</param>
        /// <param name="netMask">The netmask of the trust</param>
        /// <param name="isEnabled">Is Enabled</param>
        public static void Edit(
            ClientChannel channel,
            string name,
            string description,
            string identity,
            string domain,
            string osUser,
            string applicationName,
            string networkHost,
            IPAddress ipAddress,
            IPAddress netMask,
            bool isEnabled)
        {
            var trust = new Trust(name, description, identity, domain, osUser, applicationName, networkHost, ipAddress, netMask, isEnabled);

            Edit(channel, trust);
        }

        /// <summary>
        /// Edits a trust on the selected channel
        /// </summary>
        /// <param name="channel">The clientchannel of the selected server</param>
        /// <param name="trust">The trust that will be edited</param>
        public static void Edit(ClientChannel channel, Trust trust)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (trust == null)
            {
                throw new ArgumentNullException("trust");
            }

            if (trust.Name == null)
            {
                throw new ArgumentNullException("Name");
            }

            MinimumServerVersionCheck(channel);
            // Editing with IsEnabled set against a server without flag support throws here.
            MinimumServerVersionIsEnabledCheck(channel, trust);

            PIGTable<Trust>.Edit(channel, trust, PITableType.Trust, ToVariantTable);
        }

        /// <summary>
        /// Deletes a trust on the selected channel
        /// </summary>
        /// <param name="channel">The clientchannel of the selected server</param>
        /// <param name="name">The name of the trust</param>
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

            PIGTable<Trust>.Delete(channel, name, PITableType.Trust);
        }

        /// <summary>
        /// Renames a trust on the selected channel
        /// </summary>
        /// <param name="channel">The clientchannel of the selected server</param>
        /// <param name="name">The old name of the trust</param>
        /// <param name="newName">The new name of the trust</param>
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

            PIGTable<Trust>.Rename(channel, name, newName, PITableType.Trust);
        }

        #endregion

        /// <summary>
        /// Gets client info
        /// </summary>
        /// <param name="domain">The domain to get.</param>
        /// <param name="user">The server-resolved user name, which may differ from the user name presented by the client channel.</param>
        /// <param name="ipAddress">The client's IP address.</param>
        /// <param name="machine">The client's network host name.</param>
        public static void GetClientInformation(out string domain, out string user, out string ipAddress, out string machine)
        {
            // Each pointer starts at IntPtr.Zero and is overwritten by the native call.
            var domainptr = IntPtr.Zero;
            var userptr = IntPtr.Zero;
            var addressptr = IntPtr.Zero;
            var machineptr = IntPtr.Zero;

            UnsafeNativeMethods.Security.GetClientInformation(
                out domainptr,
                out userptr,
                out addressptr,
                out machineptr);

            // The managed strings are copied out inside the using blocks, before each PIString
            // wrapper is disposed.
            using (var domainPiString = new PIString(domainptr))
            using (var userPiString = new PIString(userptr))
            using (var addressPiString = new PIString(addressptr))
            using (var machinePiString = new PIString(machineptr))
            {
                domain = domainPiString.ToString();
                user = userPiString.ToString();
                ipAddress = addressPiString.ToString();
                machine = machinePiString.ToString();
            }
        }

        #region System.Object Overrides

        /// <summary>
        /// Compares a trust with another object
        /// </summary>
        /// <param name="obj">The object with which to compare the current trust</param>
        /// <returns>True if the object is the same as the trust</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as Trust);
        }

        /// <summary>
        /// A hashcode to aid in using trusts in a hashset or hashtable
        /// </summary>
        /// <returns>The hashcode based off the trust properties</returns>
        public override int GetHashCode()
        {
            // Multiplying by 397 and XORing wraps on overflow. For example, a name hash of 1 and
            // an ID hash of 2 give 1 * 397 ^ 2 = 399.
            unchecked // Overflow is fine, just wrap
            {
                // Null properties contribute 0 so the hash never throws.
                var hash = Name?.GetHashCode() ?? 0;
                hash = hash * 397 ^ ID.GetHashCode();
                hash = hash * 397 ^ (Description?.GetHashCode() ?? 0);
                hash = hash * 397 ^ (Identity?.GetHashCode() ?? 0);
                hash = hash * 397 ^ (Domain?.GetHashCode() ?? 0);
                hash = hash * 397 ^ (OSUser?.GetHashCode() ?? 0);
                hash = hash * 397 ^ (ApplicationName?.GetHashCode() ?? 0);
                hash = hash * 397 ^ (NetworkHost?.GetHashCode() ?? 0);
                hash = hash * 397 ^ (IPAddress?.GetHashCode() ?? 0);
                hash = hash * 397 ^ (NetMask?.GetHashCode() ?? 0);
                // A null IsEnabled hashes to 0, which matches Equals treating null as distinct
                // from false.
                hash = (hash * 397) ^ IsEnabled.GetHashCode();
                return hash;
            }
        }

        #endregion
    }
}
