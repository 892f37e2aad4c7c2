using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using OSIsoft.PI.Net.ServiceOperations;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// User object for security handlers
    /// </summary>
    public class User : IEquatable<User>
    {
        #region Constructors

        /// <summary>
        /// Creates a user object
        /// </summary>
        /// <param name="name">The username of the user</param>
        /// <param name="description">The description of the user</param>
        /// <param name="groups">A list of groups to which the user is assigned</param>
        public User(string name, string description, IList<string> groups)
        {
            // Only the name is validated. Description and groups may be null and are stored as
            // given.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            Name = name;

            Description = description;

            // The list reference is kept as passed, so later changes to the caller's list show
            // through Groups.
            Groups = groups;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the user object
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the user description
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the groups of which the user is a member
        /// </summary>
        public IList<string> Groups { get; }

        #endregion

        #region IEquatable Members

        /// <summary>
        /// Determines if the User is equal to another User
        /// </summary>
        /// <param name="other">Another user</param>
        /// <returns>True if the user is equal to the other user</returns>
        public bool Equals(User other)
        {
            // Null is rejected before ReferenceEquals, and identical references short-circuit
            // before any field is read.
            if (other == null)
            {
                return false;
            }

            // SequenceEqual compares groups in order, so the same groups in a different order are
            // not equal.
            return
                ReferenceEquals(this, other)
                || (Name.Equals(other.Name) && string.Equals(Description, other.Description)
                    && (ReferenceEquals(Groups, other.Groups)
                        || (Groups != null && other.Groups != null && Groups.SequenceEqual(other.Groups))));
        }

        #endregion

        #region CRUD Methods

        /// <summary>
        /// Gets a user from the given channel
        /// </summary>
        /// <param name="channel">The client channel to use</param>
        /// <param name="name">The name of the user to get</param>
        /// <returns>A user object for the given user from the server</returns>
        public static User Get(ClientChannel channel, string name)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            string description;

            IList<string> groups;

            // The handle is disposed even when the error below is thrown, because the throw
            // happens inside the using block.
            using (var operationHandle = new OperationHandle(channel, PIObjectType.User, true))
            {
                // The trailing out value is discarded, and the user is built only from the name
                // argument, the description and the groups.
                ServiceOperationFactory.Operations.ListUser(
                    operationHandle,
                    name,
                    out description,
                    out groups,
                    out string _);
                if (operationHandle.Error != null)
                {
                    throw operationHandle.Error;
                }
            }

            return new User(name, description, groups);
        }

        /// <summary>
        /// gets the identity id of the given user name from the server
        /// </summary>
        /// <param name="channel">The channel to use to communicate with the server</param>
        /// <param name="name">The name of the user</param>
        /// <returns>The ID of the identity</returns>
        public static long GetID(ClientChannel channel, string name)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // Rejects unsupported servers before the table type is chosen.
            Identity.MinimumServerVersionPIGTableCheck(channel);

            //// The TableType field specifies whether to return trusted or windows IDs.
            Version pre350Release;
            // Servers that support Windows security are read from the WindowsSecurity table, and
            // all others from TrustedSecurity.
            var tableType = channel.ServerVersion.SupportWindowsSecurity(out pre350Release)
                                ? PITableType.WindowsSecurity
                                : PITableType.TrustedSecurity;

            var identity = PIGTable<Identity>.Get(channel, name, tableType, Identity.ParseVariantTable);
            return identity.ID;
        }

        /// <summary>
        /// Gets a username with a given id, in which the username is a PI Identity
        /// </summary>
        /// <param name="channel">The channel to use to communicate with the server</param>
        /// <param name="id">The id of the identity/username to lookup</param>
        /// <returns>The username of the given id (eg piadmin)</returns>
        /// <exception cref="PIException">Throws a PI exception if the id cannot be found from the server</exception>
        public static string GetName(ClientChannel channel, long id)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            // The range matches the uint cast in the filter below. For example, 4294967295 is
            // accepted and -1 or 4294967296 throws.
            if (id < 0 || id > uint.MaxValue)
            {
                throw new ArgumentOutOfRangeException(nameof(id), id, $"id must be equal to or larger than {0u} and equal to or less than {uint.MaxValue}");
            }

            Version pre410Release;
            // With bulk access the lookup is a single filtered search. Without it, the fallback
            // below costs one round trip per user name.
            if (channel.ServerVersion.SupportPIGTableBulkAccess(out pre410Release))
            {
                // search for the identity with a specified id
                var searchFilter = new List<BulkSearchFilter>(1)
                                       {
                                           new BulkSearchFilter(FilterField.Id, (uint)id, PIRelationalOperator.Equal)
                                       };

                long changeCounter = 0;

                var identities = PIGTableBulk<Identity>.Search(
                    channel,
                    ref changeCounter,
                    searchFilter,
                    PITableType.Identity,
                    Identity.ParseVariantTable);

                // A null or empty result throws the "no results" PIException. Otherwise the first
                // identity's name is returned.
                if (identities != null && identities.Count > 0)
                {
                    // we only care about the first one
                    foreach (var identityFound in identities)
                    {
                        return identityFound.Name;
                    }

                    throw new PIException($"identity id {id} not found from bulk search");
                }

                throw new PIException($"no results found from bulk search for identity id {id}");
            }

            // Where evaluates lazily, so GetID is called per name only until the first match is
            // found.
            var filteredNames = Search(channel).Where(item => id == GetID(channel, item));
            foreach (var username in filteredNames)
            {
                return username;
            }

            // if we get to this point, the name and id were not found
            throw new PIException($"identity id {id} not found");
        }

        /// <summary>
        /// Retrieves the name of the default system administrator user, whose id is 1.
        /// </summary>
        /// <param name="channel">The client channel</param>
        /// <returns>The name of the system user</returns>
        public static string GetPiadminUserName(ClientChannel channel)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            // Relies on the default administrator having id 1, so this goes through the same bulk
            // or fallback lookup as GetName.
            return GetName(channel, 1);
        }

        /// <summary>
        /// Searches for a list of users on the server
        /// </summary>
        /// <param name="channel">The client channel to use to communicate with the server</param>
        /// <param name="wildcard">The search terms.  If not provided all users will be returned.</param>
        /// <returns>A list of users</returns>
        public static IReadOnlyList<string> Search(ClientChannel channel, string wildcard = "*")
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            // An explicit null is treated like the default "*", returning all users.
            if (wildcard == null)
            {
                wildcard = "*";
            }

            IReadOnlyList<string> identities;

            using (var operationHandle = new OperationHandle(channel, PIObjectType.User, true))
            {
                ServiceOperationFactory.Operations.SearchUsers(operationHandle, wildcard, out identities);
                if (operationHandle.Error != null)
                {
                    throw operationHandle.Error;
                }
            }

            return identities;
        }

        /// <summary>
        /// Creates a new user on the PI Server
        /// </summary>
        /// <param name="channel">The client channel to use</param>
        /// <param name="name">The username of the user</param>
        /// <param name="description">A description of the user</param>
        /// <param name="password">The password of the user</param>
        /// <param name="groups"> A list of groups to which the user is assigned</param>
        public static void Create(ClientChannel channel, string name, string description, SecureString password, IList<string> groups)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // Null groups and description become empty values, so the server never receives null
            // for either.
            if (groups == null)
            {
                groups = new List<string>();
            }

            if (description == null)
            {
                description = string.Empty;
            }

            // An empty identity is always sent, because this overload takes no identity argument.
            string identity = string.Empty;

            using (var operationHandle = new OperationHandle(channel, PIObjectType.User, true))
            {
                ServiceOperationFactory.Operations.AddUser(operationHandle, name, description, password, groups, identity);
                if (operationHandle.Error != null)
                {
                    throw operationHandle.Error;
                }
            }
        }

        /// <summary>
        /// Creates a new user on the PI Server
        /// </summary>
        /// <param name="channel">The client channel to use</param>
        /// <param name="user">A user object that contains the desired settings for the new user</param>
        /// <param name="password">The new user password</param>
        public static void Create(ClientChannel channel, User user, SecureString password)
        {
            // The channel is not checked here. The delegated Create rejects a null channel before
            // any server call.
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            Create(channel, user.Name, user.Description, password, user.Groups);
        }

        /// <summary>
        /// Deletes a user from the PI Server
        /// </summary>
        /// <param name="channel">The client channel to use</param>
        /// <param name="name">The name of the user to remove</param>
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

            using (var operationHandle = new OperationHandle(channel, PIObjectType.User, true))
            {
                ServiceOperationFactory.Operations.DeleteUser(operationHandle, name);
                if (operationHandle.Error != null)
                {
                    throw operationHandle.Error;
                }
            }
        }

        /// <summary>
        /// Renames a user
        /// </summary>
        /// <param name="channel">The client channel to use</param>
        /// <param name="name">The old name of the user</param>
        /// <param name="newName">The new name of the user</param>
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

            using (var operationHandle = new OperationHandle(channel, PIObjectType.User, true))
            {
                ServiceOperationFactory.Operations.RenameUser(operationHandle, name, newName);
                if (operationHandle.Error != null)
                {
                    throw operationHandle.Error;
                }
            }
        }

        /// <summary>
        /// Edits a user
        /// </summary>
        /// <param name="channel">The client channel to use</param>
        /// <param name="name">The name of the user</param>
        /// <param name="description">The description to use to the user</param>
        /// <param name="groups"> A list of groups to which the user is assigned</param>
        public static void Edit(ClientChannel channel, string name, string description, IList<string> groups)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // Groups are passed through as given, while a null description becomes empty.
            if (description == null)
            {
                description = string.Empty;
            }

            using (var operationHandle = new OperationHandle(channel, PIObjectType.User, true))
            {
                string identity = string.Empty;
                ServiceOperationFactory.Operations.EditUser(operationHandle, name, description, groups, identity);
                if (operationHandle.Error != null)
                {
                    throw operationHandle.Error;
                }
            }
        }

        /// <summary>
        /// Edits a user
        /// </summary>
        /// <param name="channel">The client channel to use</param>
        /// <param name="user">The name of the user</param>
        public static void Edit(ClientChannel channel, User user)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            // The caller's user object is modified in place: a null description is replaced with
            // an empty string before sending.
            if (user.Description == null)
            {
                user.Description = string.Empty;
            }

            using (var operationHandle = new OperationHandle(channel, PIObjectType.User, true))
            {
                string identity = string.Empty;
                ServiceOperationFactory.Operations.EditUser(operationHandle, user.Name, user.Description, user.Groups, identity);
                if (operationHandle.Error != null)
                {
                    throw operationHandle.Error;
                }
            }
        }

        /// <summary>
        /// Changes a user's password
        /// </summary>
        /// <param name="channel">The client channel to use</param>
        /// <param name="username">The username of the account to change.</param>
        /// <param name="password">The current user password.</param>
        /// <param name="newPassword">The new user password.</param>
        public static void ChangePassword(ClientChannel channel, string username, SecureString password, SecureString newPassword)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }

            if (username == null)
            {
                throw new ArgumentNullException("username");
            }

            using (var operationHandle = new OperationHandle(channel, PIObjectType.User, true))
            {
                ServiceOperationFactory.Operations.ChangeUserPassword(operationHandle, username, password, newPassword);
                if (operationHandle.Error != null)
                {
                    throw operationHandle.Error;
                }
            }
        }

        #endregion

        #region System.Object Overrides

        /// <summary>
        /// Compares a user with another object
        /// </summary>
        /// <param name="obj">The object with which to compare the current user</param>
        /// <returns>True if the user is the same as the user</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as User);
        }

        /// <summary>
        /// A hashcode to aid in using users in a hashset or hashtable
        /// </summary>
        /// <returns>The hashcode based off the user name</returns>
        public override int GetHashCode()
        {
            // Name is never null because the constructor rejects it, and equal users always share
            // a name, so hashing on Name alone is consistent with Equals.
            return Name.GetHashCode();
        }

        #endregion
    }
}
