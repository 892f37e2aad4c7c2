using System.Collections.Generic;
using System.Security;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Creating identities that stand for a PI user or a PI group.
    /// </summary>
    public partial class Identity
    {
        /// <summary>
        /// Creates a PI user (with its password and groups) and sets the flags of its identity.
        /// </summary>
        public static void CreateUser(ClientChannel channel, string name, string description, SecureString password, IList<string> groups,
            bool isEnabled, bool allowMappings, bool allowTrusts, bool canDelete, bool allowExplicitLogin)
        {
            User.Create(channel, name, description, password, groups);
            Edit(channel, new Identity(name, description, IdentityType.User, isEnabled, allowMappings, allowTrusts, canDelete, allowExplicitLogin));
        }

        /// <summary>
        /// Creates an identity of type group with the given flags.
        /// </summary>
        public static void CreateGroup(ClientChannel channel, string name, string description,
            bool isEnabled, bool allowMappings, bool allowTrusts, bool canDelete, bool allowExplicitLogin)
        {
            Create(channel, new Identity(name, description, IdentityType.Group, isEnabled, allowMappings, allowTrusts, canDelete, allowExplicitLogin));
        }
    }
}
