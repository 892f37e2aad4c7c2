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
                if (string.Equals(m.Account, UserName, StringComparison.OrdinalIgnoreCase) || string.Equals(m.Name, UserName, StringComparison.OrdinalIgnoreCase))
                    ids.Add(m.SecurityIdentityID);
            }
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
            return GetACLCollection(out err, clientVersion, startIndex, maxCount, returnTotalCount);
        }

        public int GetACL(out string SD, out long SDID, out dcServerError err, int clientVersion, dcObjectIdentity objectID, byte securityItem)
        {
            string sd = null;
            long id = 0;
            int rights = Run(out err, false, (data, reply) =>
            {
                id = DescriptorOf(data, objectID, securityItem);
                sd = data.SecurityDescriptors.First(d => d.ID == id).SecurityDescriptor;
                return AllRights;
            });
            SD = sd;
            SDID = id;
            return rights;
        }

        public int GetSD(out string SD, out dcServerError err, int clientVersion, dcObjectIdentity objectID, byte securityItem)
        {
            long id;
            return GetACL(out SD, out id, out err, clientVersion, objectID, securityItem);
        }

        public int GetSD2(out string SD, out long SDID, out dcServerError err, int clientVersion, dcObjectIdentity objectID, byte securityItem)
        {
            return GetACL(out SD, out SDID, out err, clientVersion, objectID, securityItem);
        }

        /// <summary>Gives the object's security item (0: the object itself) a descriptor, and the item of its
        /// children too when asked.</summary>
        public int SetSD(out dcServerError err, int clientVersion, dcObjectIdentity objectID, byte securityItem, string SD, bool applyToChildren)
        {
            return Run(out err, true, (data, reply) =>
            {
                long id = DescriptorFor(data, SD);
                data.ObjectSecurity[SecurityKey(objectID.ID, securityItem)] = id;
                if (applyToChildren)
                {
                    foreach (StoredObject child in data.Objects.Where(o => o.DatabaseID == objectID.ID && o.ID != objectID.ID))
                        data.ObjectSecurity[SecurityKey(child.ID, 0)] = id;
                }
                return AllRights;
            });
        }

        public int GetSecurityRights(out dcServerError err, int clientVersion, dcObjectIdentity rootIdentity, byte securityItem)
        {
            return Run(out err, false, (data, reply) => AllRights);
        }

        public int[] GetSecurityRightsAndIdentities(out dcServerError err, out Guid[] userAssociatedIdentities, int clientVersion, long[] securityIDs, string upn, string user, string[] groups)
        {
            Guid[] identities = null;
            int[] rights = Run(out err, false, (data, reply) =>
            {
                identities = CurrentIdentities(data);
                return (securityIDs ?? new long[0]).Select(id => AllRights).ToArray();
            });
            userAssociatedIdentities = identities;
            return rights;
        }

        public dcUser[] GetUserTable(out dcServerError err, int clientVersion)
        {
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

        #endregion
    }
}
