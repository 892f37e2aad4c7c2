using JetBrains.Annotations;
using OSIsoft.PI.Configuration;
using OSIsoft.PI.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Extension helpers that map directory configuration entries to and from DataArchiveInfo
    /// objects and open channels to every member of a configured server or cluster.
    /// </summary>
    public static class DirectoryProviderExtensions
    {
        /// <summary>
        /// Retrieves configuration entries from directory
        /// </summary>
        /// <param name="directory">IDirectoryProviderimplementation</param>
        /// <param name="configName">Name to query</param>
        /// <exception cref="ArgumentException"><paramref name="configName" /> is empty.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="configName" /> is <see langword="null" />.</exception>
        public static IEnumerable<DataArchiveInfo> Load(
            [NotNull]this IDirectoryProvider directory,
            [NotNull, PINameKind(PINameKind.ConfigurationName)]string configName)
        {
            // The checks run only when enumeration starts, because the method is an iterator and
            // nothing executes until the first MoveNext.
            if (configName == null)
            {
                throw new ArgumentNullException(nameof(configName));
            }
            if (string.IsNullOrWhiteSpace(configName))
            {
                throw new ArgumentException(Localizable.EmptyString, nameof(configName));
            }

            ConnectionEntity connection;
            ServiceEntity service;
            // An unknown name is an argument error here, while UpdateEntry ignores the result of
            // the same lookup.
            if (!directory.TryGetConfiguration(configName, out connection, out service))
            {
                throw new ArgumentException(
                    Localizable.DirectoryProviderExtensions_Load_name_is_not_found_in_the_directory,
                    nameof(configName));
            }

            var roles = service.Roles.Values;

            // Zero roles yields an empty sequence, one role may come from either a direct or a
            // collective binding, and two or more roles always read their settings from the
            // collective binding.
            switch (service.Roles.Count)
            {
                case 0:
                    yield break;
                case 1:
                    // If there is only one role defined in service, it does not matter if it is collective or not.
                    // The reason for this is when a connection is to the only member of the collective, the residing
                    // PI Data Archive machine's name is assigned to the collective, or cluster, namespace bypassing the 
                    // the bindings. 
                    var role = roles.First();
                    var binding = connection.Binding;
                    // A collective binding stores settings per role Uid, so the single role's Uid
                    // selects them; a direct binding carries the settings itself.
                    if (binding.IsCollective)
                    {
                        // RoleSettings may not be defined for all roles
                        yield return new DataArchiveInfo(role, binding.RoleSettings[role.Uid]);
                    }
                    else
                    {
                        yield return new DataArchiveInfo(role, binding);
                    }
                    break;
                default:
                    // if there is more than one role, the bindings and bound roles have to match.
                    var invariantBinding = connection.Binding;
                    // Entries are yielded in the order of the service's role collection, one per
                    // role.
                    foreach (var item in roles)
                    {
                        // RoleSettings may not be defined for all roles
                        yield return new DataArchiveInfo(item, invariantBinding.RoleSettings[item.Uid]);
                    }
                    break;
            }
        }
        
        /// <summary>
        /// Updates the directory configuration entry
        /// </summary>
        /// <remarks>
        /// This update is only applicable to the local machine.
        /// The entry for the local machine is known as <see cref="ConnectType.PIBinding"/>.
        /// </remarks>
        /// <param name="directory">The directory.</param>
        /// <param name="configName">The name of the configuration to update.</param>
        /// <param name="newConfig">The new configuration.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="directory"/> is <c>null</c><br />
        /// -or-<br />
        /// <paramref name="configName"/> is <c>null</c><br />
        /// -or-<br />
        /// <paramref name="newConfig"/> is <c>null</c><br />
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="newConfig"/> contents more than one archive entry, but
        /// <paramref name="configName"/> points to a direct connection entry type.<br />
        /// -or-<br />
        /// <paramref name="newConfig" /> contains a different number or archives than
        /// the bound <paramref name="configName"/> service.
        /// </exception>
        public static void UpdateEntry(
            [NotNull]this IPIDirectoryProvider directory,
            [NotNull, PINameKind(PINameKind.ConfigurationName)]string configName,
            [NotNull]IReadOnlyCollection<DataArchiveInfo> newConfig)
        {
            if (directory == null)
            {
                throw new ArgumentNullException(nameof(directory));
            }
            if (configName == null)
            {
                throw new ArgumentNullException(nameof(configName));
            }
            if (newConfig == null)
            {
                throw new ArgumentNullException(nameof(newConfig));
            }
            // An empty collection returns before the lookup, so no connection is written back.
            if (newConfig.Count == 0)
            {
                // Nothing to update
                return;
            }

            ConnectionEntity connection;
            ServiceEntity service;
            // The Boolean result is ignored, so an unknown name leaves connection and service
            // unset and fails on the next member access.
            directory.TryGetConfiguration(configName, out connection, out service);
            var roleList = service.Roles;

            var binding = connection.Binding;
            if (binding.IsCollective)
            {
                var roleSettingsList = binding.RoleSettings;

                foreach (var item in newConfig)
                {
                    // Update the settings if the role is present in both the service and the role settings
                    var uid = item.Uid;
                    // Every item's Uid must exist in both the role settings and the service roles,
                    // or the indexer lookups below fail partway through the loop.
                    var roleSettings = roleSettingsList[item.Uid];
                    var role = roleList[uid];

                    // Settings for items already copied stay changed in memory even if a later
                    // item fails, but nothing is committed until UpdateConnection runs.
                    item.CopyTo(roleSettings);

                    var path = item.Path;
                    // The path is overridden only when it differs ignoring case, so a change in
                    // case alone is never written.
                    if (!role.GetPath().Equals(path, StringComparison.OrdinalIgnoreCase))
                    {
                        directory.OverridePath(service.Name, role.Uid, path);
                    }
                }                
            }
            else
            {
                // A direct binding holds exactly one archive, so more than one entry is rejected
                // before anything is copied.
                if (newConfig.Count > 1)
                {
                    throw new ArgumentException(
                        String.Format(Localizable.DirectoryProviderExtensionsUpdateEntry_ArgumentException, configName),
                        nameof(newConfig));
                }
                var item = newConfig.Single();
                item.CopyTo(binding);

                // Server path is bolted to the connection object, not the bindings
                connection.ServerPath = item.Path;
            }

            // Commit the change
            directory.UpdateConnection(connection);
        }

        /// <inheritdoc />
        /// <summary>
        /// Connects sequentially to each member of the specified cluster using windows credential.
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <param name="configName">The name of cluster (PINameKind = ClusterName)</param>
        /// <param name="credential">The credential.</param>
        /// <remarks>
        /// What gets emitted is an ordered list. Members in the list appear in the order specified in the configuration
        /// of the cluster. If a member's status is marked as up, it appears at the top of the list. Members with 
        /// down status follow, maintaining the same order as much as possible.
        /// </remarks>
        /// <returns>An ordered list of <see cref="ClientChannel" />s.</returns>
        public static IEnumerable<ClientChannel> ConnectToAllMembers(
            [NotNull]this IDirectoryProvider directory,
            [NotNull, PINameKind(PINameKind.ConfigurationName)]string configName,
            [CanBeNull]NetworkCredential credential)
        {
            // Each member is connected lazily as the caller enumerates, and the credential is
            // wrapped anew for every member.
            return directory.Load(configName).Select(info => info.GetClientChannel(new WindowsCredential(credential), true));
        }
        
        /// <inheritdoc cref="ConnectToAllMembers" />
        /// <summary>
        /// Connects sequentially to each member of the specified collective using sspi security mode
        /// </summary>
        /// <param name="directory">The directory.</param>
        /// <param name="configName">The name of the cluster.</param>
        public static IEnumerable<ClientChannel> ConnectToAllMembers(
            [NotNull]this IDirectoryProvider directory,
            [NotNull, PINameKind(PINameKind.ConfigurationName)]string configName)
        {
            // Each member gets its own SSPI credential object, created as the sequence is
            // enumerated.
            return directory.Load(configName).Select(
                info => info.GetClientChannel(new ImplicitCredential(PISecurityMode.Sspi), true));
        }
    }
} 
