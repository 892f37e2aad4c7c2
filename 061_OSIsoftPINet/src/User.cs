namespace OSIsoft.PI.Net
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security;

    using OSIsoft.PI.Resources;

    /// <summary>
    /// PI User
    /// </summary>
    public partial class User : IEquatable<User>
    {
        private string _name;
        private string _description;
        private IList<string> _groups;

        /// <summary>
        /// Instantiates a new User instance
        /// </summary>
        /// <param name="name">User name.</param>
        /// <param name="description">Description.</param>
        /// <param name="groups">List of PI Group user is a member.</param>
        public User(string name, string description, IList<string> groups)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            _name = name;
            _description = description;
            _groups = groups;
        }

        /// <summary>
        /// Private ctor so that unused use constructors will get flagged
        /// </summary>
        private User()
        {
        }

        /// <summary>
        /// User name
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
        }

        /// <summary>
        /// List of PI Groups user is a member.
        /// </summary>
        public IList<string> Groups
        {
            get
            {
                return _groups;
            }
        }

        /// <summary>
        /// Gets username from id.
        /// </summary>
        /// <param name="channel">Open client channel with primary identity.</param>
        /// <param name="id">Numeric identifier.</param>
        public static string GetName(
            ClientChannel channel,
            long id)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }

            // The id is taken as a long but must fit in a uint; for example -1 and 4294967296 are
            // both rejected here, while 0 and 4294967295 pass.
            if (0 > id || id > UInt32.MaxValue)
            {
                throw new ArgumentOutOfRangeException(
                    "id",
                    id,
                    String.Format("id must be equal to or larger than {0} and equal to or less than {1}", UInt32.MinValue, UInt32.MaxValue));
            }

            // Servers that support bulk search answer with one filtered query; older servers fall
            // back to scanning every user name.
            if (channel.ServerVersion >= PIGTableBulk< OSIsoft.PI.Net.IdentityCollection, OSIsoft.PI.Net.Identity >.MinimumSupportedVersion)
            {
                List<BulkSearchFilter> filters = new List<BulkSearchFilter>(1);
                // The cast to uint cannot lose data, because the range check above already limited
                // id to 0 through UInt32.MaxValue.
                filters.Add(new BulkSearchFilter(FilterField.Id, (uint)id, PIRelationalOperator.Equal));
                // Starting at index zero asks for the first page of results; the value is passed
                // by ref, so the search may move it forward.
                long startingIndex = 0;
                IdentityCollection values = PIGTableBulk<IdentityCollection, Identity>.Search(channel, ref startingIndex, filters, PITBLENUM.UserIdentity, Identity._parseVariantTable);
                if (values != null && values.Count > 0)
                {
                    // Only the first match is returned, so if the filter ever matched several
                    // identities, the others would be ignored.
                    foreach (Identity identity in values)
                    {
                        return identity.Name;
                    }

                    // The Count check above means the loop normally returns; this throw only runs
                    // if the collection reports items but yields none.
                    throw new PIException(String.Format("identity id {0} not found from bulk search", id));
                }

                throw new PIException(String.Format("no results found from bulk search identity id {0}", id));
            }
            else
            {
                // This fallback makes one server call per user name, so its cost grows with the
                // number of users.
                foreach (string name in Search(channel, "*"))
                {
                    if (id == User.GetID(channel, name))
                    {
                        return name;
                    }
                }
            }

            // Reached only by the fallback path when no user name maps to the id.
            throw new PIException(String.Format("identity id {0} not found", id));
        }

        /// <summary>
        /// Get piadmin user name
        /// </summary>
        /// <param name="channel">Open client channel with primary identity.</param>
        /// <remarks>
        /// This uses the id of 1, which should always be the same between different PI Systems
        /// </remarks>
        public static string GetPiadminUserName(ClientChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }

            // This relies on the identity with id 1 being the admin user.
            return User.GetName(channel, 1);
        }

        /// <summary>
        /// Gets a unique numeric identifier by name
        /// </summary>
        /// <param name="channel">Open client channel with primary identity.</param>
        /// <param name="name">User name.</param>
        public static long GetID(
            ClientChannel channel,
            string name)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }

            if (name == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Name);
            }

            // The server version check comes first, so unsupported servers fail before either
            // table is queried.
            Identity.MinimumServerVersionPIGTableCheck(channel);

            Identity id;

            // Newer servers keep users and groups in one identity table; older ones keep separate
            // user and group tables.
            if (channel.ServerVersion >= Identity._minimumSupportedVersion)
            {
                id = PIGTable<Identity>.Get(channel, name, PITBLENUM.UserIdentity, Identity._parseVariantTable);

            }
            else
            {
                id = PIGTable<Identity>.Get(channel, name, PITBLENUM.IsUser, Identity._parseVariantTable);
            }

            return id.ID;
        }

        /// <summary>
        /// Adds a PI Identity.
        /// </summary>
        /// <param name="channel">Open client channel with primary identity.</param>
        /// <param name="user">User.</param>
        /// <param name="password">User's logon password.</param>
        /// <exception cref="ArgumentNullException">Thrown when name is null.</exception>
        /// <exception cref="PIVersionException">
        /// Thrown when server version does not support this functionality.
        /// </exception>
        /// <exception cref="PIPrivilegeException">
        /// PI User does not have sufficient privilege for this operation.
        /// </exception>
        /// <exception cref="PIAlreadyExistsException">User already exists.</exception>
        public static void Create(
            ClientChannel channel,
            User user,
            SecureString password)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }

            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            // The instance fields are passed on unchanged, so a null description or null group
            // list reaches the named-argument overload as null.
            User.Create(channel, user._name, user._description, password, user._groups);
        }

        /// <summary>
        /// Edits a PI Identity.
        /// </summary>
        /// <param name="channel">Open client channel with primary identity.</param>
        /// <param name="user">User with new values.</param>
        /// <exception cref="ArgumentNullException">Thrown when name is null.</exception>
        /// <exception cref="PIVersionException">
        /// Thrown when server version does not support this functionality.
        /// </exception>
        /// <exception cref="PIPrivilegeException">
        /// PI User does not have sufficient privilege for this operation.
        /// </exception>
        /// <exception cref="PIAlreadyExistsException">User already exists.</exception>
        /// <exception cref="PINotFoundException">User does not exist.</exception>
        public static void Edit(
            ClientChannel channel,
            User user)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }

            if (user == null)
            {
                throw new ArgumentNullException("userEdit");
            }

            // The name is the key of the user being edited, so the user's name is not changed by
            // this call.
            User.Edit(channel, user._name, user._description, user._groups);
        }

        /// <summary>
        /// Hashcode
        /// </summary>
        public override int GetHashCode()
        {
            // The hash uses only the name, so users that are equal, which requires equal names,
            // always hash alike.
            return this.Name.GetHashCode();
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="other"></param>
        public virtual Boolean Equals( User other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            string name = other._name;
            // Name cannot be null because the public constructor rejects null, so calling Equals
            // on it is guarded.
            if (_name.Equals(name))
            {
                string description = other._description;
                if (String.Equals(_description, description))
                {
                    IList<string> groups = other._groups;
                    // Group lists compare in order, so the same groups in a different order are
                    // treated as different users; two null lists are equal.
                    if (_groups == groups || (_groups != null && groups != null && _groups.SequenceEqual(groups)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="other"></param>
        public override Boolean Equals(Object other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            var that = other as User;
            // When other is not a User, the as cast yields null and the typed Equals returns
            // false.
            return this.Equals(that);
        }
    }

    /// <summary>
    /// PI Group
    /// </summary>
    public partial class Group : IEquatable<Group>
    {
        private string _name;
        private string _description;
        private IList<string> _users;

        /// <summary>
        /// Instantiates a new Group instance
        /// </summary>
        /// <param name="name">User name.</param>
        /// <param name="description">Description.</param>
        /// <param name="users">List of PI Users that are a member of this group</param>
        internal Group(string name, string description, IList<string> users)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            _name = name;
            _description = description;
            _users = users;
        }

        /// <summary>
        /// Private ctor so that unused use constructors will get flagged
        /// </summary>
        private Group()
        {
        }

        /// <summary>
        /// Group name
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
        }

        /// <summary>
        /// List of PI Users that are a member of this group
        /// </summary>
        public IList<string> Users
        {
            get
            {
                return _users;
            }
        }

        /// <summary>
        /// Gets group name from id.
        /// </summary>
        /// <param name="channel">Open client channel with primary identity.</param>
        /// <param name="id">Numeric identifier.</param>
        public static string GetName(
            ClientChannel channel,
            long id)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }

            // The id must fit in a uint, for example 0 through 4294967295; negative values and
            // anything larger are rejected.
            if (0 > id || id > UInt32.MaxValue)
            {
                throw new ArgumentOutOfRangeException(
                    "id",
                    id,
                    String.Format("id must be equal to or larger than {0} and equal to or less than {1}", UInt32.MinValue, UInt32.MaxValue));
            }

            if (channel.ServerVersion >= PIGTableBulk< OSIsoft.PI.Net.IdentityCollection, OSIsoft.PI.Net.Identity >.MinimumSupportedVersion)
            {
                List<BulkSearchFilter> filters = new List<BulkSearchFilter>(1);
                filters.Add(new BulkSearchFilter(FilterField.Id, (uint)id, PIRelationalOperator.Equal));
                long startingIndex = 0;
                // The bulk search queries the combined identity table, the same table the user
                // lookup uses.
                IdentityCollection values = PIGTableBulk<IdentityCollection, Identity>.Search(channel, ref startingIndex, filters, PITBLENUM.UserIdentity, Identity._parseVariantTable);
                if (values != null && values.Count > 0)
                {
                    foreach (Identity identity in values)
                    {
                        return identity.Name;
                    }

                    throw new PIException(String.Format("identity id {0} not found from bulk search", id));
                }

                throw new PIException(String.Format("no results found from bulk search identity id {0}", id));
            }
            else
            {
                // The fallback calls the server once per group name until a match is found.
                foreach (string name in Search(channel, "*"))
                {
                    if (id == Group.GetID(channel, name))
                    {
                        return name;
                    }
                }
            }

            throw new PIException(String.Format("identity id {0} not found", id));
        }

        /// <summary>
        /// Gets a unique numeric identifier by name
        /// </summary>
        /// <param name="channel">Open client channel with primary identity.</param>
        /// <param name="name">Group name.</param>
        public static long GetID(
            ClientChannel channel,
            string name)
        {
            if (channel == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Channel);
            }

            if (name == null)
            {
                throw new ArgumentNullException(Nonlocalizable.Name);
            }

            Identity.MinimumServerVersionPIGTableCheck(channel);

            Identity id;

            // Newer servers hold groups in the identity table; older servers use a separate group
            // table.
            if (channel.ServerVersion >= Identity._minimumSupportedVersion)
            {
                id = PIGTable<Identity>.Get(channel, name, PITBLENUM.UserIdentity, Identity._parseVariantTable);
            }
            else
            {
                id = PIGTable<Identity>.Get(channel, name, PITBLENUM.IsGroup, Identity._parseVariantTable);
            }

            return id.ID;
        }

        /// <summary>
        /// Hashcode
        /// </summary>
        public override int GetHashCode()
        {
            // Only the name feeds the hash, matching Equals, which also requires equal names.
            return this.Name.GetHashCode();
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="other"></param>
        public virtual Boolean Equals( Group other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            string name = other._name;
            if (_name.Equals(name))
            {
                string description = other._description;
                if (String.Equals(_description, description))
                {
                    IList<string> users = other._users;
                    // Member lists compare in order; the same members in a different order make
                    // the groups unequal.
                    if (_users == users || (_users != null && users != null && _users.SequenceEqual(users)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Equals
        /// </summary>
        /// <param name="other"></param>
        public override Boolean Equals(Object other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            var that = other as Group;
            return this.Equals(that);
        }
    }
}
