using OSIsoft.PI.Net.ServiceOperations;
using OSIsoft.PI.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.PI.Net
{
    /// <summary>
    /// Provides members to manage PI Firewall
    /// </summary>
    public class PIFirewall : IEquatable<PIFirewall>
    {
        /// <summary>
        /// Enumerates all firewall rules of this PI Server
        /// </summary>
        /// <param name="clientChannel">The PI ClientChannel to the PI Data Archive</param>
        /// <returns>Collection of all firewall rules</returns>
        public static IEnumerable<PIFirewall> Get(ClientChannel clientChannel)
        {
            // If an invalid client channel is supplied, throw an exception
            if (clientChannel == null) throw new ArgumentNullException("clientChannel");

            // Because this method is an iterator, nothing in it runs until the first MoveNext, not
            // even the null check above. The handle and tables stay open until enumeration ends or
            // the enumerator is disposed.
            using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            using (VariantTableTable variantTableTable = new VariantTableTable()) // The output variant table from the data archive
            using (VariantTable innerVariantTable = new VariantTable())
            {
                // The inner table is added empty, so the read is not narrowed to one hostmask. The
                // single-rule lookup instead seeds it with one key.
                variantTableTable.Add("PIFirewall", innerVariantTable);

                ServiceOperationFactory.Operations.AccessRegistryParameters(operationHandle, PIAccessRegistryParametersMode.Read, variantTableTable);
                if (operationHandle.Error != null) { throw operationHandle.Error; }

                IVariantTable firewallRules = null;
                try
                {
                    // The results are read back from the same table that was sent. If the key is
                    // missing, the sequence is empty rather than an error.
                    if (!variantTableTable.TryGetValue("PIFirewall", out firewallRules)) yield break;

                    foreach (KeyValuePair<string, object> rule in firewallRules)
                    {
                        yield return new PIFirewall(rule);
                    }
                }
                finally
                {
                    // This also runs when a caller stops enumerating early, because disposing the
                    // enumerator executes pending finally blocks.
                    if (firewallRules != null) firewallRules.Dispose();
                }
            }

            yield break;
        }

        /// <summary>
        /// Gets a given firewall rule
        /// </summary>
        /// <param name="clientChannel">The PI ClientChannel to the PI Data Archive</param>
        /// <param name="hostmask">The hostmask of the target firewall rule</param>
        /// <returns>The target firewall rule if exists, else null</returns>
        public static PIFirewall Get(ClientChannel clientChannel, string hostmask)
        {
            if (clientChannel == null) throw new ArgumentNullException("clientChannel");
            if (hostmask == null) throw new ArgumentNullException("hostmask");
            // Null gets its own ArgumentNullException above. Empty or whitespace-only hostmasks
            // are rejected here, before the server is contacted.
            if (string.IsNullOrWhiteSpace(hostmask)) throw new ArgumentException(Localizable.PIFirewall_Get_hostmask_cannot_be_empty, "hostmask");

            using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            using (VariantTableTable variantTableTable = new VariantTableTable()) // The output variant table from the data archive
            using (VariantTable innerVariantTable = new VariantTable())
            {
                // The null value marks this hostmask as the one key to read.
                innerVariantTable.Add(hostmask, null);
                variantTableTable.Add("PIFirewall", innerVariantTable);

                ServiceOperationFactory.Operations.AccessRegistryParameters(operationHandle, PIAccessRegistryParametersMode.Read, variantTableTable);
                if (operationHandle.Error != null) { throw operationHandle.Error; }

                IVariantTable firewallRules = null;
                try
                {
                    if (!variantTableTable.TryGetValue("PIFirewall", out firewallRules)) return null;

                    foreach (KeyValuePair<string, object> rule in firewallRules)
                    {
                        // A failure for a single rule comes back as a PIStatus in place of the
                        // access value, so it is raised as an exception here.
                        PIStatus innermostError = rule.Value as PIStatus;
                        if (innermostError != null)
                            throw innermostError.ToException(operationHandle);

                        // Only one hostmask was requested, so the first entry is returned and any
                        // others are ignored.
                        return new PIFirewall(rule);
                    }
                }
                finally
                {
                    if (firewallRules != null) firewallRules.Dispose();
                }
            }

            // No target firewall rule found
            return null;
        }

        /// <summary>
        /// Deletes a given firewall rule
        /// </summary>
        /// <param name="clientChannel">The PI ClientChannel to the PI Data Archive</param>
        /// <param name="hostmask">The hostmask of the target firewall rule</param>
        public static void Delete(ClientChannel clientChannel, string hostmask)
        {
            if (clientChannel == null) throw new ArgumentNullException("clientChannel");
            if (hostmask == null) throw new ArgumentNullException("hostmask");
            if (string.IsNullOrWhiteSpace(hostmask)) throw new ArgumentException(Localizable.PIFirewall_Get_hostmask_cannot_be_empty, "hostmask");

            using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            using (VariantTableTable variantTableTable = new VariantTableTable()) // The output variant table from the data archive
            using (VariantTable innerVariantTable = new VariantTable())
            {
                // The key names the rule to remove. Delete mode sends no access value.
                innerVariantTable.Add(hostmask, null);
                variantTableTable.Add("PIFirewall", innerVariantTable);

                ServiceOperationFactory.Operations.AccessRegistryParameters(operationHandle, PIAccessRegistryParametersMode.Delete, variantTableTable);
                if (operationHandle.Error != null) { throw operationHandle.Error; }
            }
        }

        /// <summary>
        /// Adds a firewall if it doesn't exist or modifies it if it does exist
        /// </summary>
        /// <param name="clientChannel">The PI ClientChannel to the PI Data Archive</param>
        /// <param name="hostmask">The hostmask of the target firewall rule</param>
        /// <param name="access">Firewall access enum</param>
        /// <returns>The added or modified firewall rule</returns>
        public static PIFirewall AddOrEdit(ClientChannel clientChannel, string hostmask, PIFirewallAccess access)
        {
            if (clientChannel == null) throw new ArgumentNullException("clientChannel");
            if (hostmask == null) throw new ArgumentNullException("hostmask");
            if (string.IsNullOrWhiteSpace(hostmask)) throw new ArgumentException(Localizable.PIFirewall_Get_hostmask_cannot_be_empty, "hostmask");
            // Unknown and any other value are rejected here. This guarantees the switch below
            // always adds exactly one entry.
            if ((access != PIFirewallAccess.Allow) && (access != PIFirewallAccess.Disallow)) throw new ArgumentException(Localizable.PIFirewall_AddOrEdit_Unsupported_firewall_access_specified, "access");

            using (OperationHandle operationHandle = new OperationHandle(clientChannel, PIObjectType.User, true))
            using (VariantTableTable variantTableTable = new VariantTableTable()) // The output variant table from the data archive
            using (VariantTable innerVariantTable = new VariantTable())
            {
				// Depending on what access the user wants to a add or modify, set the access parameter accordingly
                switch (access)
                {
                    case PIFirewallAccess.Allow:
                        innerVariantTable.Add(hostmask, "Allow");
                        break;
                    case PIFirewallAccess.Disallow:
                        innerVariantTable.Add(hostmask, "Disallow");
                        break;
                }

                variantTableTable.Add("PIFirewall", innerVariantTable);

                // Change mode both creates a missing rule and overwrites an existing one. The
                // resulting rule is then read back from the same table.
                ServiceOperationFactory.Operations.AccessRegistryParameters(operationHandle, PIAccessRegistryParametersMode.Change, variantTableTable);
                if (operationHandle.Error != null) { throw operationHandle.Error; }

                // Return the added or modified firewall
                IVariantTable firewallRules = null;
                try
                {
                    if (!variantTableTable.TryGetValue("PIFirewall", out firewallRules)) return null;

                    foreach (KeyValuePair<string, object> rule in firewallRules)
                    {
                        // A rejected change comes back as a PIStatus in place of the access value,
                        // so it is raised as an exception here.
                        PIStatus innermostError = rule.Value as PIStatus;
                        if (innermostError != null)
                            throw innermostError.ToException(operationHandle);

                        // Only the first returned entry is used, which matches the single hostmask
                        // that was sent.
                        return new PIFirewall(rule);
                    }
                }
                finally
                {
                    if (firewallRules != null) firewallRules.Dispose();
                }
            }

            // No target firewall rule found
            return null;
        }

        /// <summary>
        /// Private constructor
        /// </summary>
        /// <param name="firewall">KeyValuePair containing information about firewall rule</param>
        private PIFirewall(KeyValuePair<string, object> firewall)
        {
            this.Hostmask = firewall.Key;

            string stringAccess = firewall.Value.ToString();

            // The match is case-insensitive. Any other text maps to Unknown instead of throwing.
            if (stringAccess.Equals("Allow", StringComparison.InvariantCultureIgnoreCase))
                this.Access = PIFirewallAccess.Allow;
            else if (stringAccess.Equals("Disallow", StringComparison.InvariantCultureIgnoreCase))
                this.Access = PIFirewallAccess.Disallow;
            else
                this.Access = PIFirewallAccess.Unknown;
        }

        /// <summary>
        /// Hostmask for which this firewall rule applies
        /// </summary>
        public string Hostmask { get; }

        /// <summary>
        /// Firewall rule access
        /// </summary>
        public PIFirewallAccess Access { get; }

        /// <summary>
        /// Compare this Firewall to another PIFirewall
        /// </summary>
        /// <param name="other">PIFirewall to compare to</param>
        /// <returns>True if they are equal, else False</returns>
        public bool Equals(PIFirewall other)
        {
            if (object.ReferenceEquals(other, null))
                return false;

            if (object.ReferenceEquals(this, other))
                return true;

            // Hostmask is compared ordinally and case-sensitively, so "Host" and "host" are
            // different rules.
            return ((this.Access == other.Access) && this.Hostmask.Equals(other.Hostmask));
        }

        public override bool Equals(object obj)
        {
            // An object of any other type becomes null here and therefore compares unequal.
            return Equals(obj as PIFirewall);
        }

        public override int GetHashCode()
        {
            // Both fields used by Equals feed the hash, so equal rules always hash alike.
            return Hostmask.GetHashCode() ^ Access.GetHashCode();
        }
    }
}
