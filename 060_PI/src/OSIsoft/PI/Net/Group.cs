using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.PI.Net.ServiceOperations;
using OSIsoft.PI.Resources;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Provides information about a user group within the PI Server.
    /// </summary>
    public class Group : IEquatable<Group>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Group"/> class.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">name</exception>
        public Group(string name, string description, IList<string> users)
        {
            // Name must be non-null because Equals and GetHashCode call methods on it without a
            // null check. Users is stored as the given reference, not copied.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            Name = name;
            Description = description;
            Users = users;
        }

        /// <summary>
        /// Gets the name of the PI group.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the description of the PI group.
        /// May return null if the description was not provided or could not be found.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Gets the PI users belonging to the PI group.
        /// May return null if the users were not provided or could not be found.
        /// </summary>
        public IList<string> Users { get; }

        /// <summary>
        /// Returns a value indicating whether a Group object is equal to another Group object.
        /// </summary>
        /// <param name="other">The other Group.</param>
        /// <returns>
        /// True if the objects are the same, false otherwise.
        /// </returns>
        public bool Equals(Group other)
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
            // Name and Description compare ordinally and case-sensitively. Users must match
            // element by element in the same order, so {"a","b"} and {"b","a"} are unequal. A null
            // Users list equals only another null list.
            return this.Name.Equals(other.Name) &&
                string.Equals(this.Description, other.Description) &&
                (this.Users == null ? other.Users == null : other.Users != null && this.Users.SequenceEqual(other.Users));
        }

        /// <summary>
        /// Gets a group object.
        /// </summary>
        /// <param name="channel">The channel to the PI Server to retrieve the group from.</param>
        /// <param name="name">The name of the PI Server group to get info about.</param>
        /// <returns>The PI Server group.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if channel is null.  Thrown if name is null.</exception>
        /// <exception cref="PIException">Thrown on a PI Server operational error.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected.</exception>
        public static Group Get(ClientChannel channel, string name)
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
            IReadOnlyList<string> users;
            // The handle error is thrown inside the using block, so the handle is still disposed
            // when the operation fails. The other operations below follow the same pattern.
            using (var handle = new OperationHandle(channel, PIObjectType.User, true))
            {
                ServiceOperationFactory.Operations.ListGroup(handle, name, out description, out users);
                if (handle.Error != null)
                {
                    throw handle.Error;
                }
            }
            // The users are copied into a new List, so the returned group does not hold the
            // read-only list from the service call.
            return new Group(name, description, users.ToList());
        }

        /// <summary>
        /// Gets the identifier of a PI group given the name.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown if the channel is null.  Thrown if the name is null.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the connection has been closed.</exception>
        /// <exception cref="PIException">Thrown on a PI Server operational error.</exception>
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

            // This rejects a non-default server version below the PIGTable minimum. A version for
            // which IsDefault is true passes.
            Identity.MinimumServerVersionPIGTableCheck(channel);

            Version minimumVersion;
            // Servers with Windows security support are looked up in the Identity table, and
            // others in the User table. The minimum version output is not used here.
            PITableType type = channel.ServerVersion.SupportWindowsSecurity(out minimumVersion) ? PITableType.Identity : PITableType.User;
            Identity id = PIGTable<Identity>.Get(channel, name, type, Identity.ParseVariantTable);
            return id.ID;
        }

        /// <summary>
        /// Gets the name of a PI identity given the identifier.
        /// </summary>
        /// <param name="channel">The channel to the PI Server.</param>
        /// <param name="id">The identifier to look up.</param>
        /// <returns>The name of the identity.</returns>
        /// <exception cref="ArgumentNullException">Thrown if the channel is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Thrown if the id does not fit in an unsigned 32-bit integer.</exception>
        /// <exception cref="PIException">Thrown if no identity with the identifier could be found.</exception>
        public static string GetName(ClientChannel channel, long id)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            // The ID is later cast to uint for the bulk filter. Rejecting values below 0 or above
            // uint.MaxValue keeps that cast from wrapping; for example, 4294967296 would otherwise
            // become 0.
            if (id < 0 || id > uint.MaxValue)
            {
                throw new ArgumentOutOfRangeException("id", id, string.Format("id must be equal to or larger than {0} and equal to or less than {1}", 0u, uint.MaxValue));
            }

            Version minimumVersion;
            if (channel.ServerVersion.SupportPIGTableBulkAccess(out minimumVersion))
            {
                var filter = new List<BulkSearchFilter>(1)
                {
                    new BulkSearchFilter(FilterField.Id, (uint)id, PIRelationalOperator.Equal)
                };
                // The bulk search updates this counter by reference; the updated value is not used
                // here.
                long changeCounter = 0;
                IList<Identity> identities = PIGTableBulk<Identity>.Search(channel, ref changeCounter, filter, PITableType.Identity, Identity.ParseVariantTable);
                // A null or empty result counts as not found. When several identities match, only
                // the first name is returned.
                if (identities == null || identities.Count <= 0)
                {
                    throw new PIException(string.Format("no results found from bulk search for identity id {0}", id));
                }
                return identities[0].Name;
            }

            // This path runs when the server lacks bulk access. It lists every group with the
            // wildcard constant, then looks up each one's ID in turn. Each GetID call is a
            // separate server request, so cost grows with the number of groups. The loop returns
            // the first name whose ID matches and stops there.
            IReadOnlyList<string> groups = Search(channel, Nonlocalizable.Wildcard);
            foreach (var group in groups.Where(item => id == GetID(channel, item)))
            {
                return group;
            }
            throw new PIException(string.Format("identity id {0} not found", id));
        }

        /// <summary>
        /// Searches for PI groups names given a wildcard filter.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="wildcard">The name search filter.</param>
        /// <returns>A collection of PI groups.</returns>
        /// <exception cref="System.ArgumentNullException">Thrown if channel is null.</exception>
        /// <exception cref="PIException">Thrown on a PI Server operational error.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected.</exception>
        public static IReadOnlyList<string> Search(ClientChannel channel, string wildcard = "*")
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            // A null wildcard is treated the same as the default "*".
            if (wildcard == null)
            {
                wildcard = "*";
            }
            IReadOnlyList<string> groups;
            using (var handle = new OperationHandle(channel, PIObjectType.User, true))
            {
                ServiceOperationFactory.Operations.SearchGroups(handle, wildcard, out groups);
                if (handle.Error != null)
                {
                    throw handle.Error;
                }
            }
            return groups;
        }

        /// <summary>
        /// Creates a PI Server group.
        /// </summary>
        /// <param name="channel">The channel to the PI Server.</param>
        /// <param name="name">The name of the new group.</param>
        /// <param name="description">The description of the new group.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if channel is null.  Thrown if name is null.</exception>
        /// <exception cref="PIException">Thrown on a PI Server operational error.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected.</exception>
        public static void Create(ClientChannel channel, string name, string description)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            // A null description is sent as an empty string, so null and "" produce the same
            // request.
            if (description == null)
            {
                description = String.Empty;
            }
            using (var handle = new OperationHandle(channel, PIObjectType.User, true))
            {
                ServiceOperationFactory.Operations.AddGroup(handle, name, description);
                if (handle.Error != null)
                {
                    throw handle.Error;
                }
            }
        }

        /// <summary>
        /// Deletes the specified group.
        /// </summary>
        /// <param name="channel">The channel to the PI Server to delete the group from.</param>
        /// <param name="name">The name of the group to be deleted.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if channel is null.  Thrown if name is null.</exception>
        /// <exception cref="PIException">Thrown on a PI Server operational error.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the channel is not connected.</exception>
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
            using (var handle = new OperationHandle(channel, PIObjectType.User, true))
            {
                ServiceOperationFactory.Operations.DeleteGroup(handle, name);
                if (handle.Error != null)
                {
                    throw handle.Error;
                }
            }
        }

        /// <summary>
        /// Renames a group.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Thrown if the channel is null.  Thrown if the name is null.  Thrown if the newName is null.</exception>
        /// <exception cref="PIException">Thrown on a PI Server operational error.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the connection has been closed.</exception>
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

            using (var handle = new OperationHandle(channel, PIObjectType.User, true))
            {
                ServiceOperationFactory.Operations.RenameGroup(handle, name, newName);
                if (handle.Error != null)
                {
                    throw handle.Error;
                }
            }
        }

        /// <summary>
        /// Edits an exisiting group.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Thrown if the channel is null.  Thrown if name is null.</exception>
        /// <exception cref="PIException">Thrown on a PI Server operational error.</exception>
        /// <exception cref="PINotConnectedException">Thrown if the connection has been closed.</exception>
        public static void Edit(ClientChannel channel, string name, string description)
        {
            if (channel == null)
            {
                throw new ArgumentNullException("channel");
            }
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            // As in Create, null and an empty description produce the same request.
            if (description == null)
            {
                description = String.Empty;
            }

            using (var handle = new OperationHandle(channel, PIObjectType.User, true))
            {
                ServiceOperationFactory.Operations.EditGroup(handle, name, description);
                if (handle.Error != null)
                {
                    throw handle.Error;
                }
            }
        }

        #region Object Overrides

        /// <summary>
        /// Returns a hash function for this instance.
        /// </summary>
        /// <returns>
        /// A hash function for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // Only Name feeds the hash, which agrees with Equals because equal groups always have
            // equal names.
            return Name.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is a <see cref="OSIsoft.PI.Net.Group"/> and is identical.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this <see cref="OSIsoft.PI.Net.Group"/>.</param>
        /// <returns>
        /// True if the specified <see cref="System.Object"/> is a <see cref="OSIsoft.PI.Net.Group"/> and is equal to the current <see cref="OSIsoft.PI.Net.Group"/>; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            return this.Equals(obj as Group);
        }

        #endregion
    }
}
