// Stand-in for the asset server: security identities and mappings, and the security descriptors (ACLs)
// of objects. The stand-in keeps the descriptors the client sets but checks no access: every user holds
// every right.
using System;
using System.Collections.Generic;
using System.Linq;
using OSIsoft.AF.Service;

namespace AFServerStandIn
{
    internal sealed partial class AssetServer
    {
        /// <summary>The descriptor every object starts with: administrators hold all rights, everyone reads.</summary>
        private const long AdministratorsSDID = 2;

        private const string AllRightsACL = "A(r,w,rd,wd,d,x,a,s,so,an)";

        private static void SeedSecurity(StoreData data, DateTime now)
        {
            data.SecurityDescriptors.Add(new dcSecurityDescriptor { ID = dcServerCommon.EveryoneReadOnlySDID, SecurityDescriptor = "World:A(r,rd)", OwnerRights = AllRights });
            data.SecurityDescriptors.Add(new dcSecurityDescriptor { ID = AdministratorsSDID, SecurityDescriptor = "Administrators:" + AllRightsACL + "|World:A(r,rd)", OwnerRights = AllRights });
            SeedIdentity(data, now, dcServerCommon.SecurityIdentityAdminID, "Administrators", "Administrators of the asset server");
            SeedIdentity(data, now, dcServerCommon.SecurityIdentityEngineerID, "Engineers", "Engineers who build the asset models");
            SeedIdentity(data, now, dcServerCommon.SecurityIdentityWorldID, "World", "Everyone");
        }

        private static void SeedIdentity(StoreData data, DateTime now, Guid id, string name, string description)
        {
            data.Add(new StoredObject
            {
                Kind = dcTopObjects.SecurityIdentity,
                ID = id,
                Committed = new dcSecurityIdentity { ID = id, Name = name, Description = description, Enabled = true, IsSystemDefined = true, SecurityDescriptorID = AdministratorsSDID },
                Revision = 1,
                CreationDate = now,
                ModifyDate = now,
            });
        }

        /// <summary>The identities the calling user holds: those its mappings name, and World.</summary>
        private static Guid[] CurrentIdentities(StoreData data)
        {
            var ids = new List<Guid> { dcServerCommon.SecurityIdentityWorldID };
            foreach (var mapping in VisibleObjects(data, dcTopObjects.SecurityMapping, Guid.Empty, null))
            {
                var m = (dcSecurityMapping)mapping.Value;
                // Mappings are matched by comparing the caller's UserName, ignoring case, with
                // both the mapping's Account and its Name. The real server resolves identities
                // from the caller's Windows account and group SIDs, which this stub never
                // consults.
                if (string.Equals(m.Account, UserName, StringComparison.OrdinalIgnoreCase) || string.Equals(m.Name, UserName, StringComparison.OrdinalIgnoreCase))
                    ids.Add(m.SecurityIdentityID);
            }
            // A count of one means no mapping named the caller. The stub then adds Administrators
            // ahead of World, so an unmapped user still holds the administrators' identity.
            if (ids.Count == 1)
                ids.Insert(0, dcServerCommon.SecurityIdentityAdminID);
            return ids.Distinct().ToArray();
        }

        #region Identities

        public dcSecurityIdentity GetSecurityIdentity(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName)
        {
            return GetOne<dcSecurityIdentity>(out err, dcTopObjects.SecurityIdentity, objectID, checkOut, machineName);
        }

        public dcSecurityIdentity[] GetSecurityIdentities(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName)
        {
            return GetMany<dcSecurityIdentity>(out err, dcTopObjects.SecurityIdentity, objectIDs, checkOut, machineName);
        }

        public dcSecurityIdentity[] GetSecurityIdentityList(out dcServerError err, int clientVersion)
        {
            return Run(out err, false, (data, reply) =>
                Page<dcSecurityIdentity>(VisibleObjects(data, dcTopObjects.SecurityIdentity, Guid.Empty, null), null, reply, null));
        }

        public dcSecurityIdentity[] FindSecurityIdentities(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query)
        {
            return Run(out err, false, (data, reply) =>
                Page<dcSecurityIdentity>(VisibleObjects(data, dcTopObjects.SecurityIdentity, Guid.Empty, null).Where(o => Matches(o.Value, queryString, fields)), query, reply, null));
        }

        public int[] ApplyChangesSecurityIdentity(out dcServerError err, int clientVersion, dcSecurityIdentity[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            return Save(out err, dcTopObjects.SecurityIdentity, changed, deleted, machineName, false);
        }

        public int[] CheckInSecurityIdentity(out dcServerError err, int clientVersion, dcSecurityIdentity[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            return Save(out err, dcTopObjects.SecurityIdentity, changed, deleted, machineName, true);
        }

        #endregion

        #region Mappings

        public dcSecurityMapping GetSecurityMapping(out dcServerError err, int clientVersion, dcObjectIdentity objectID, bool checkOut, string machineName)
        {
            return GetOne<dcSecurityMapping>(out err, dcTopObjects.SecurityMapping, objectID, checkOut, machineName);
        }

        public dcSecurityMapping[] GetSecurityMappings(out dcServerError err, int clientVersion, dcObjectIdentity[] objectIDs, bool checkOut, string machineName)
        {
            return GetMany<dcSecurityMapping>(out err, dcTopObjects.SecurityMapping, objectIDs, checkOut, machineName);
        }

        public dcSecurityMapping[] GetSecurityMappingList(out dcServerError err, int clientVersion)
        {
            return Run(out err, false, (data, reply) =>
                Page<dcSecurityMapping>(VisibleObjects(data, dcTopObjects.SecurityMapping, Guid.Empty, null), null, reply, null));
        }

        public dcSecurityMapping[] FindSecurityMappings(out dcServerError err, int clientVersion, dcObjectIdentity rootObject, string queryString, int fields, dcQueryOptions query)
        {
            return Run(out err, false, (data, reply) =>
                Page<dcSecurityMapping>(VisibleObjects(data, dcTopObjects.SecurityMapping, Guid.Empty, null).Where(o => Matches(o.Value, queryString, fields)), query, reply, null));
        }

        public int[] ApplyChangesSecurityMapping(out dcServerError err, int clientVersion, dcSecurityMapping[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            return Save(out err, dcTopObjects.SecurityMapping, changed, deleted, machineName, false, CheckMapping);
        }

        public int[] CheckInSecurityMapping(out dcServerError err, int clientVersion, dcSecurityMapping[] changed, dcObjectIdentity[] deleted, string machineName)
        {
            return Save(out err, dcTopObjects.SecurityMapping, changed, deleted, machineName, true, CheckMapping);
        }

        /// <summary>A mapping names an existing identity; an account maps to one identity only.</summary>
        private static void CheckMapping(StoreData data, dcSecurityMapping m, string machineName)
        {
            if (Visible(Find(data, dcTopObjects.SecurityIdentity, m.SecurityIdentityID, null, Guid.Empty, machineName), machineName) == null)
                throw Fail(dcErrorNumber.ObjectDoesNotExistOnCheckOut, dcTopObjects.SecurityIdentity, m.SecurityIdentityID, m.Name);
            foreach (var other in VisibleObjects(data, dcTopObjects.SecurityMapping, Guid.Empty, machineName))
            {
                if (other.Key.ID != m.ID && !string.IsNullOrEmpty(m.Account)
                    && string.Equals(((dcSecurityMapping)other.Value).Account, m.Account, StringComparison.OrdinalIgnoreCase))
                    throw Fail(dcErrorNumber.SecurityRequiresOneToOne, dcTopObjects.SecurityMapping, m.ID, m.Name);
            }
        }

        #endregion

        #region Security descriptors and rights

        public dcSecurityDescriptor[] GetACLCollection(out dcServerError err, int clientVersion, int startIndex, int maxCount, bool returnTotalCount)
        {
            return Run(out err, false, (data, reply) =>
            {
                reply.TotalCount = data.SecurityDescriptors.Count;
                return data.SecurityDescriptors.Skip(startIndex).Take(maxCount > 0 ? maxCount : int.MaxValue).Select(DataCopy.Clone).ToArray();
            });
        }

        public dcSecurityDescriptor[] GetSDCollection(out dcServerError err, int clientVersion, int startIndex, int maxCount, bool returnTotalCount)
        {
            return Run(out err, false, (data, reply) =>
            {
                reply.TotalCount = data.SecurityDescriptors.Count;
                return data.SecurityDescriptors.Skip(startIndex).Take(maxCount > 0 ? maxCount : int.MaxValue)
                    .Select(d => { var copy = DataCopy.Clone(d); copy.SecurityDescriptor = SddlOf(data, d.SecurityDescriptor); return copy; }).ToArray();
            });
        }

        public int GetACL(out string SD, out long SDID, out dcServerError err, int clientVersion, dcObjectIdentity objectID, byte securityItem)
        {
            return ReadDescriptor(out SD, out SDID, out err, objectID, securityItem, (data, acl) => acl);
        }

        /// <summary>The object's security item's descriptor, in the form the conversion gives it.</summary>
        private int ReadDescriptor(out string SD, out long SDID, out dcServerError err, dcObjectIdentity objectID, byte securityItem, Func<StoreData, string, string> form)
        {
            string sd = null;
            long id = 0;
            int rights = Run(out err, false, (data, reply) =>
            {
                id = DescriptorOf(data, objectID, securityItem);
                sd = form(data, data.SecurityDescriptors.First(d => d.ID == id).SecurityDescriptor);
                // The rights returned are always AllRights, whatever the descriptor just read
                // says. The real server returns the caller's own rights on the object.
                return AllRights;
            });
            SD = sd;
            SDID = id;
            return rights;
        }

        public int GetSD(out string SD, out dcServerError err, int clientVersion, dcObjectIdentity objectID, byte securityItem)
        {
            long id;
            return GetSD2(out SD, out id, out err, clientVersion, objectID, securityItem);
        }

        /// <summary>The descriptor in SDDL form.</summary>
        public int GetSD2(out string SD, out long SDID, out dcServerError err, int clientVersion, dcObjectIdentity objectID, byte securityItem)
        {
            return ReadDescriptor(out SD, out SDID, out err, objectID, securityItem, SddlOf);
        }

        /// <summary>Gives the object's security item (0: the object itself) a descriptor (a security string or
        /// SDDL), and the item of its children too when asked.</summary>
        public int SetSD(out dcServerError err, int clientVersion, dcObjectIdentity objectID, byte securityItem, string SD, bool applyToChildren)
        {
            return Run(out err, true, (data, reply) =>
            {
                long id = DescriptorFor(data, IsSddl(SD) ? AclOf(data, SD) : SD);
                reply.SecurityId = new[] { id };
                data.ObjectSecurity[SecurityKey(objectID.ID, securityItem)] = id;
                if (applyToChildren)
                {
                    // Children are only the objects whose DatabaseID equals objectID.ID, so the
                    // flag reaches anything only when objectID is a database. Each child gets the
                    // descriptor on item 0 only, whatever securityItem was given.
                    foreach (StoredObject child in data.Objects.Where(o => o.DatabaseID == objectID.ID && o.ID != objectID.ID))
                        data.ObjectSecurity[SecurityKey(child.ID, 0)] = id;
                }
                return AllRights;
            });
        }

        public int GetSecurityRights(out dcServerError err, int clientVersion, dcObjectIdentity rootIdentity, byte securityItem)
        {
            // rootIdentity and securityItem are ignored and every caller gets AllRights. The real
            // server evaluates the object's descriptor against the caller's identities.
            return Run(out err, false, (data, reply) => AllRights);
        }

        public int[] GetSecurityRightsAndIdentities(out dcServerError err, out Guid[] userAssociatedIdentities, int clientVersion, long[] securityIDs, string upn, string user, string[] groups)
        {
            Guid[] identities = null;
            int[] rights = Run(out err, false, (data, reply) =>
            {
                identities = CurrentIdentities(data);
                // upn, user and groups are ignored. Each requested security ID gets AllRights, and
                // a null array gives an empty result.
                return (securityIDs ?? new long[0]).Select(id => AllRights).ToArray();
            });
            userAssociatedIdentities = identities;
            return rights;
        }

        public dcUser[] GetUserTable(out dcServerError err, int clientVersion)
        {
            // The table always holds one row, the current user with Id 1, rather than the users
            // the server has seen.
            return Run(out err, false, (data, reply) => new[] { new dcUser { Id = 1, UserName = UserName } });
        }

        private static string SecurityKey(Guid id, byte item)
        {
            return id.ToString("N") + ":" + item.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private static long DescriptorOf(StoreData data, dcObjectIdentity objectID, byte item)
        {
            long id;
            if (objectID != null && data.ObjectSecurity.TryGetValue(SecurityKey(objectID.ID, item), out id))
                return id;
            return AdministratorsSDID;
        }

        /// <summary>The ID of a descriptor, added to the table when new.</summary>
        private static long DescriptorFor(StoreData data, string sd)
        {
            dcSecurityDescriptor found = data.SecurityDescriptors.FirstOrDefault(d => string.Equals(d.SecurityDescriptor, sd, StringComparison.OrdinalIgnoreCase));
            if (found != null)
                return found.ID;
            long id = data.SecurityDescriptors.Max(d => d.ID) + 1;
            data.SecurityDescriptors.Add(new dcSecurityDescriptor { ID = id, SecurityDescriptor = sd, OwnerRights = AllRights });
            return id;
        }

        /// <summary>The right tokens of a security string; token i is the access-mask bit 1 &lt;&lt; i.</summary>
        private static readonly string[] RightTokens = { "r", "w", "d", "x", "a", "rd", "wd", "s", "so", "an" };

        private static bool IsSddl(string sd)
        {
            string text = (sd ?? "").TrimStart();
            return text.StartsWith("O:", StringComparison.Ordinal) || text.StartsWith("G:", StringComparison.Ordinal) || text.StartsWith("D:", StringComparison.Ordinal);
        }

        /// <summary>The SID an identity stands under in SDDL: built from its ID.</summary>
        private static string SidOf(Guid id)
        {
            byte[] b = id.ToByteArray();
            return "S-1-5-21-" + string.Join("-", Enumerable.Range(0, 4).Select(i => BitConverter.ToUInt32(b, i * 4).ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }

        private static IEnumerable<dcSecurityIdentity> Identities(StoreData data)
        {
            return VisibleObjects(data, dcTopObjects.SecurityIdentity, Guid.Empty, null).Select(o => (dcSecurityIdentity)o.Value);
        }

        /// <summary>A security string ("World:A(r,rd)|...") as SDDL, each identity under its SID.</summary>
        private static string SddlOf(StoreData data, string acl)
        {
            var sddl = new System.Text.StringBuilder("O:BAG:BAD:");
            foreach (string entry in (acl ?? "").Split('|'))
            {
                int colon = entry.LastIndexOf(':');
                int open = entry.IndexOf('(', colon + 1);
                if (colon <= 0 || open < 0)
                    continue;
                string name = entry.Substring(0, colon).Trim();
                dcSecurityIdentity identity = Identities(data).FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
                uint mask = 0;
                foreach (string token in entry.Substring(open + 1).TrimEnd(')').Split(','))
                {
                    int bit = Array.IndexOf(RightTokens, token.Trim());
                    if (bit >= 0)
                        mask |= 1u << bit;
                }
                sddl.AppendFormat("({0};;0x{1:x};;;{2})", char.ToUpperInvariant(entry[colon + 1]) == 'D' ? "D" : "A", mask, identity != null ? SidOf(identity.ID) : name);
            }
            return sddl.ToString();
        }

        /// <summary>SDDL as a security string, each SID under its identity's name.</summary>
        private static string AclOf(StoreData data, string sddl)
        {
            int dacl = sddl.IndexOf("D:", StringComparison.Ordinal);
            var descriptor = new System.Security.AccessControl.RawSecurityDescriptor(sddl.Substring(dacl));
            var entries = new List<string>();
            foreach (var ace in (descriptor.DiscretionaryAcl ?? new System.Security.AccessControl.RawAcl(2, 0)).OfType<System.Security.AccessControl.CommonAce>())
            {
                string sid = ace.SecurityIdentifier.Value;
                dcSecurityIdentity identity = Identities(data).FirstOrDefault(i => SidOf(i.ID) == sid);
                string rights = string.Join(",", RightTokens.Where((t, bit) => (ace.AccessMask & (1 << bit)) != 0));
                entries.Add((identity != null ? identity.Name : sid) + (ace.AceQualifier == System.Security.AccessControl.AceQualifier.AccessDenied ? ":D(" : ":A(") + rights + ")");
            }
            return string.Join("|", entries);
        }

        #endregion
    }
}
