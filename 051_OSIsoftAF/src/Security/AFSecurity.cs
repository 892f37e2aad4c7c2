using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.AccessControl;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;

namespace OSIsoft.AF
{
    /// <summary>
    /// The security of one object, or of one <see cref="AFSecurityItem"/> of it: the rights the
    /// current user holds, the security descriptor that grants them, and the object's owner.
    /// </summary>
    /// <remarks>
    /// A security string lists access control entries separated by '|', each one
    /// "identity:A(rights)" to allow or "identity:D(rights)" to deny, with the rights written as
    /// r, w, d, x, a, rd, wd, s, so and an (read, write, delete, execute, admin, read data, write
    /// data, subscribe, subscribe others, annotate).
    /// </remarks>
    public sealed class AFSecurity
    {
        private const char EntrySeparator = '|';
        private const string ExportNodeName = "Security";

        private static readonly KeyValuePair<string, AFSecurityRights>[] RightTokens =
        {
            new KeyValuePair<string, AFSecurityRights>("r", AFSecurityRights.Read),
            new KeyValuePair<string, AFSecurityRights>("w", AFSecurityRights.Write),
            new KeyValuePair<string, AFSecurityRights>("d", AFSecurityRights.Delete),
            new KeyValuePair<string, AFSecurityRights>("x", AFSecurityRights.Execute),
            new KeyValuePair<string, AFSecurityRights>("a", AFSecurityRights.Admin),
            new KeyValuePair<string, AFSecurityRights>("rd", AFSecurityRights.ReadData),
            new KeyValuePair<string, AFSecurityRights>("wd", AFSecurityRights.WriteData),
            new KeyValuePair<string, AFSecurityRights>("s", AFSecurityRights.Subscribe),
            new KeyValuePair<string, AFSecurityRights>("so", AFSecurityRights.SubscribeOthers),
            new KeyValuePair<string, AFSecurityRights>("an", AFSecurityRights.Annotate),
        };

        private AFSecurityRights _rights;
        private IAFSecurityDescriptor _descriptor;
        private int _securityOwnerId;
        private bool _reloadRights;

        /// <summary>
        /// The security of a new object: the user who creates it holds every right and owns it
        /// until the server reports otherwise.
        /// </summary>
        internal AFSecurity(AFObject owner)
            : this(owner, AFSecurityItem.Default, AFSecurityRights.All, 0, -1)
        {
        }

        internal AFSecurity(AFObject owner, AFSecurityItem securityItem, AFSecurityRights rights, long securityId, int securityOwnerId)
        {
            Owner = owner;
            SecurityItem = securityItem;
            _rights = rights;
            _descriptor = securityId != 0 ? new AFSecurityDescriptorAcl(securityId) : (IAFSecurityDescriptor)AFSecurityDescriptorString.Null;
            _securityOwnerId = securityOwnerId;
        }

        #region Properties

        internal AFObject Owner { get; }

        /// <summary>
        /// The security item this object describes; <see cref="AFSecurityItem.Default"/> for the
        /// owner's own security.
        /// </summary>
        public AFSecurityItem SecurityItem { get; }

        /// <summary>
        /// The rights the current user holds.
        /// </summary>
        public AFSecurityRights SecurityRights
        {
            get
            {
                if (_reloadRights)
                {
                    ReloadFromServer();
                }
                return _rights;
            }
        }

        /// <summary>Whether the current user may read the object.</summary>
        public bool CanRead => SecurityRights.CanRead();

        /// <summary>Whether the current user may change the object.</summary>
        public bool CanWrite => SecurityRights.CanWrite();

        /// <summary>Whether the current user may delete the object.</summary>
        public bool CanDelete => SecurityRights.CanDelete();

        /// <summary>Whether the current user may execute (check out, run) the object.</summary>
        public bool CanExecute => SecurityRights.CanExecute();

        /// <summary>Whether the current user may read the object's data.</summary>
        public bool CanReadData => SecurityRights.CanReadData();

        /// <summary>Whether the current user may write the object's data.</summary>
        public bool CanWriteData => SecurityRights.CanWriteData();

        /// <summary>Whether the current user may annotate the object.</summary>
        public bool CanAnnotate => SecurityRights.CanAnnotate();

        /// <summary>Whether the current user may subscribe to the object.</summary>
        public bool CanSubscribe => SecurityRights.CanSubscribe();

        /// <summary>Whether the current user may subscribe others to the object.</summary>
        public bool CanSubscribeOthers => SecurityRights.CanSubscribeOthers();

        /// <summary>Whether the current user may change the object's security.</summary>
        public bool HasAdmin => SecurityRights.HasAdmin();

        /// <summary>
        /// The name of the user who owns the object; empty when the server does not keep owners.
        /// </summary>
        public string OwnerName
        {
            get
            {
                PISystem system = Owner?.PISystem;
                if (system == null || _securityOwnerId == 0)
                {
                    return string.Empty;
                }
                return system.GetUserName(_securityOwnerId);
            }
        }

        internal int SecurityOwnerId => _securityOwnerId;

        internal long SecurityDescriptorId => _descriptor.SecurityDescriptorId;

        /// <summary>
        /// The descriptor string set on this object and not yet known to the server by id; null
        /// when the descriptor is known only by its id.
        /// </summary>
        internal string SecurityDesciptorString => _descriptor.SecurityDesciptorString;

        /// <summary>
        /// Set when a descriptor string was given to an object whose changes are not saved yet;
        /// the string is then sent with the object's changes.
        /// </summary>
        internal bool SecurityDescriptorNeedsToBeSaved { get; set; }

        /// <summary>
        /// Names this security record for the server's bulk rights checks.
        /// </summary>
        internal AFSecurityRightsToken Token =>
            new AFSecurityRightsToken(Owner?.MyDatabase?.ID ?? Guid.Empty, SecurityDescriptorId, Owner?.Identity ?? AFIdentity.Unknown, Owner?.ID ?? Guid.Empty, _securityOwnerId, SecurityItem);

        #endregion

        #region Security information from the server

        internal void UpdateSecurityInfo(AFSecurityRights rights, long securityId, string securityDescriptor, bool isSDDLFormat, int securityOwnerId = -1)
        {
            _rights = rights;
            _reloadRights = false;
            _descriptor = securityId != 0
                ? new AFSecurityDescriptorAcl(securityId)
                : (IAFSecurityDescriptor)AFSecurityDescriptorString.Create(securityDescriptor, isSDDLFormat);
            if (securityOwnerId >= 0)
            {
                _securityOwnerId = securityOwnerId;
            }
        }

        internal void UpdateSecurityInfo(IdcSecurityHeader header)
        {
            if (header == null)
            {
                return;
            }
            UpdateSecurityInfo((AFSecurityRights)header.Security, header.SecurityDescriptorID, header.AccessControlList, false, header.SecurityOwnerId);
        }

        internal void UpdateSecurityInfo(dcSecurityRights rights)
        {
            _rights = (AFSecurityRights)rights;
            _reloadRights = false;
        }

        /// <summary>
        /// Writes this security into a header sent to the server.
        /// </summary>
        internal void SetSecurityInfo(IdcSecurityHeader header)
        {
            if (header == null)
            {
                return;
            }
            header.Security = (dcSecurityRights)_rights;
            header.SecurityDescriptorID = _descriptor.SecurityDescriptorId;
            header.AccessControlList = _descriptor.SecurityDesciptorString;
            header.SecurityOwnerId = _securityOwnerId;
        }

        /// <summary>
        /// Forgets what is cached: the rights are asked from the server on next use
        /// (<paramref name="clearSelf"/>), the descriptor string is dropped
        /// (<paramref name="clearDescriptor"/>), and the rights cached by the owner and its
        /// children are cleared (<paramref name="clearDependentObjects"/>).
        /// </summary>
        internal void ClearSecurityInfo(bool clearSelf, bool clearDescriptor = false, bool clearDependentObjects = false)
        {
            if (clearSelf)
            {
                _reloadRights = true;
            }
            if (clearDescriptor && !_descriptor.HasSecurityDescriptorId && !SecurityDescriptorNeedsToBeSaved)
            {
                _descriptor = AFSecurityDescriptorString.Null;
            }
            if (clearDependentObjects)
            {
                Owner?.ClearCachedPermissions(true);
            }
        }

        /// <summary>
        /// Gives this (new) object the security of <paramref name="source"/>.
        /// </summary>
        internal void CopySecurity(AFSecurity source)
        {
            if (source == null || ReferenceEquals(source, this))
            {
                return;
            }
            _rights = source.SecurityRights;
            _reloadRights = false;
            _descriptor = source._descriptor;
            SecurityDescriptorNeedsToBeSaved = source.SecurityDescriptorNeedsToBeSaved;
        }

        private bool IsOnServer
        {
            get
            {
                PISystem system = Owner?.PISystem;
                return system != null && system.IsConnectedToRemoteServer && !(Owner.AFTransactable?.IsNew ?? false);
            }
        }

        private void ReloadFromServer()
        {
            _reloadRights = false;
            if (!IsOnServer)
            {
                return;
            }
            string descriptor;
            long securityId = 0;
            using (AFSerialProxy proxy = Owner.GetProxy(false))
            {
                if (Owner.PISystem.Supports(PISystemFeatures.SecurityIdentity))
                {
                    _rights = proxy.GetSD2(Owner, SecurityItem, out descriptor, out securityId);
                }
                else
                {
                    _rights = proxy.GetSD(Owner, SecurityItem, out descriptor);
                }
            }
            _descriptor = securityId != 0
                ? new AFSecurityDescriptorAcl(securityId)
                : (IAFSecurityDescriptor)AFSecurityDescriptorString.Create(descriptor, true);
        }

        #endregion

        #region Security descriptor and security string

        /// <summary>
        /// Returns the security descriptor in SDDL form.
        /// </summary>
        public string GetAccessControl()
        {
            if (_descriptor.IsSDDLFormat && _descriptor.SecurityDesciptorString != null)
            {
                return _descriptor.SecurityDesciptorString;
            }
            if (_descriptor.HasSecurityDescriptorId && Owner?.PISystem != null)
            {
                string sddl = Owner.PISystem.GetSDDL(_descriptor.SecurityDescriptorId);
                if (!string.IsNullOrEmpty(sddl))
                {
                    return sddl;
                }
            }
            if (!IsOnServer)
            {
                throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_CANNOT_RETURN_ACCESSCONTROL, Owner?.ToString()));
            }
            using (AFSerialProxy proxy = Owner.GetProxy(false))
            {
                _rights = proxy.GetSD(Owner, SecurityItem, out string descriptor);
                return descriptor;
            }
        }

        /// <summary>
        /// Replaces the security descriptor with <paramref name="sddl"/>.
        /// </summary>
        public void SetAccessControl(string sddl, bool applyToChildren)
        {
            SetDescriptor(sddl, true, applyToChildren);
        }

        /// <summary>
        /// Returns the security as a security string (see the class remarks).
        /// </summary>
        public string GetSecurityString()
        {
            if (!_descriptor.HasSecurityDescriptorId && _descriptor.SecurityDesciptorString != null)
            {
                return GetSecurityStringInternal(Owner?.PISystem, _descriptor.SecurityDesciptorString, _descriptor.IsSDDLFormat, true);
            }
            if (_descriptor.HasSecurityDescriptorId && Owner?.PISystem != null)
            {
                string acl = Owner.PISystem.GetACL(_descriptor.SecurityDescriptorId);
                if (!string.IsNullOrEmpty(acl))
                {
                    return GetSecurityStringInternal(Owner.PISystem, acl, false, true);
                }
            }
            if (!IsOnServer)
            {
                return string.Empty;
            }
            using (AFSerialProxy proxy = Owner.GetProxy(false))
            {
                if (Owner.PISystem.Supports(PISystemFeatures.SecurityIdentity))
                {
                    _rights = proxy.GetACL(Owner, SecurityItem, out string acl, out long _);
                    return GetSecurityStringInternal(Owner.PISystem, acl, false, true);
                }
                _rights = proxy.GetSD(Owner, SecurityItem, out string sddl);
                return GetSecurityStringInternal(Owner.PISystem, sddl, true, true);
            }
        }

        /// <summary>
        /// Replaces the security with the entries of <paramref name="securityString"/>.
        /// </summary>
        public void SetSecurityString(string securityString, bool applyToChildren)
        {
            // Parsing checks the string before anything is changed.
            ParseSecurityString(securityString, true);
            SetDescriptor(securityString, false, applyToChildren);
        }

        /// <summary>
        /// Returns the entries of the security string, each with its identity when the PI System
        /// knows one by that name.
        /// </summary>
        public IList<AFSecurityEntry> GetSecurityEntries()
        {
            List<AFSecurityEntry> entries = new List<AFSecurityEntry>();
            PISystem system = Owner?.PISystem;
            foreach (var entry in ParseSecurityString(GetSecurityString(), false))
            {
                AFSecurityIdentity identity = system != null && system.Supports(PISystemFeatures.SecurityIdentity) ? system.SecurityIdentities[entry.Item1] : null;
                entries.Add(identity != null
                    ? new AFSecurityEntry(identity, entry.Item2, entry.Item3)
                    : new AFSecurityEntry(entry.Item1, entry.Item2, entry.Item3));
            }
            return entries;
        }

        private void SetDescriptor(string descriptor, bool isSDDLFormat, bool applyToChildren)
        {
            if (descriptor == null)
            {
                throw new ArgumentNullException(isSDDLFormat ? "sddl" : "securityString");
            }
            if (!HasAdmin)
            {
                throw new SecurityException(AFSupport.FormatString(Resources.ERR_NO_ADMIN_PERMISSION, Owner?.ToString()));
            }
            if (!IsOnServer)
            {
                // Sent with the object's changes when it is saved.
                _descriptor = AFSecurityDescriptorString.Create(descriptor, isSDDLFormat);
                SecurityDescriptorNeedsToBeSaved = true;
                return;
            }
            long securityId;
            using (AFSerialProxy proxy = Owner.GetProxy(false))
            {
                _rights = proxy.SetSD(Owner, SecurityItem, descriptor, applyToChildren, out securityId);
            }
            _reloadRights = false;
            _descriptor = securityId != 0
                ? new AFSecurityDescriptorAcl(securityId)
                : (IAFSecurityDescriptor)AFSecurityDescriptorString.Create(descriptor, isSDDLFormat);
            Owner.ClearCachedPermissions(applyToChildren);
        }

        /// <summary>
        /// Turns a descriptor into a security string: an SDDL descriptor is converted entry by
        /// entry with the account names of its SIDs, a security string is returned as it is.
        /// </summary>
        internal static string GetSecurityStringInternal(PISystem system, string descriptor, bool isSDDLFormat, bool throwOnError)
        {
            if (string.IsNullOrEmpty(descriptor))
            {
                return string.Empty;
            }
            if (!isSDDLFormat)
            {
                return descriptor;
            }
            try
            {
                // Only the DACL is read, so the descriptor is parsed from its "D:" on: Mono's parser
                // rejects an owner or group SID followed directly by "D:".
                int dacl = descriptor.IndexOf("D:", StringComparison.Ordinal);
                RawSecurityDescriptor sd = new RawSecurityDescriptor(dacl > 0 ? descriptor.Substring(dacl) : descriptor);
                StringBuilder buffer = new StringBuilder();
                if (sd.DiscretionaryAcl != null)
                {
                    foreach (GenericAce ace in sd.DiscretionaryAcl)
                    {
                        if (ace is CommonAce common)
                        {
                            if (buffer.Length > 0)
                            {
                                buffer.Append(EntrySeparator);
                            }
                            buffer.Append(GetAccountNameForSID(common.SecurityIdentifier, true));
                            buffer.Append(common.AceQualifier == AceQualifier.AccessDenied ? ":D(" : ":A(");
                            buffer.Append(FormatRights((AFSecurityRights)common.AccessMask));
                            buffer.Append(')');
                        }
                    }
                }
                return buffer.ToString();
            }
            catch (Exception ex) when (!(ex is OutOfMemoryException))
            {
                if (throwOnError)
                {
                    throw new ArgumentException(AFSupport.FormatString(Resources.ERR_SECURITYSTRING_EXCEPTION, descriptor, ex.Message), ex);
                }
                return descriptor;
            }
        }

        private static string FormatRights(AFSecurityRights rights)
        {
            return string.Join(",", RightTokens.Where(t => (rights & t.Value) == t.Value).Select(t => t.Key));
        }

        /// <summary>
        /// Splits a security string into (identity, allow, rights) entries.
        /// </summary>
        private static List<Tuple<string, bool, AFSecurityRights>> ParseSecurityString(string securityString, bool throwOnError)
        {
            var entries = new List<Tuple<string, bool, AFSecurityRights>>();
            if (string.IsNullOrWhiteSpace(securityString))
            {
                return entries;
            }
            foreach (string part in securityString.Split(EntrySeparator))
            {
                string entry = part.Trim();
                if (entry.Length == 0)
                {
                    continue;
                }
                int colon = entry.LastIndexOf(':');
                int open = colon < 0 ? -1 : entry.IndexOf('(', colon);
                bool valid = colon > 0 && open == colon + 2 && entry.EndsWith(")", StringComparison.Ordinal);
                char kind = valid ? char.ToUpperInvariant(entry[colon + 1]) : ' ';
                AFSecurityRights rights = AFSecurityRights.None;
                if (valid && (kind == 'A' || kind == 'D'))
                {
                    foreach (string token in entry.Substring(open + 1, entry.Length - open - 2).Split(','))
                    {
                        string name = token.Trim();
                        if (name.Length == 0)
                        {
                            continue;
                        }
                        int index = Array.FindIndex(RightTokens, t => string.Equals(t.Key, name, StringComparison.OrdinalIgnoreCase));
                        if (index < 0)
                        {
                            valid = false;
                            break;
                        }
                        rights |= RightTokens[index].Value;
                    }
                }
                else
                {
                    valid = false;
                }
                if (!valid)
                {
                    if (throwOnError)
                    {
                        throw new ArgumentException(AFSupport.FormatString(Resources.ERR_INVALID_ACL, securityString));
                    }
                    continue;
                }
                entries.Add(Tuple.Create(entry.Substring(0, colon).Trim(), kind == 'A', rights));
            }
            return entries;
        }

        #endregion

        #region Rights checks for other users

        /// <summary>
        /// Returns the rights that <paramref name="userIdentity"/> holds on this object.
        /// </summary>
        public AFSecurityRights CheckSecurity(WindowsIdentity userIdentity)
        {
            if (userIdentity == null)
            {
                throw new ArgumentNullException(nameof(userIdentity));
            }
            AFSecurityRightsToken token = Token;
            IDictionary<Guid, AFSecurityRights> rights = CheckSecurity(Owner.PISystem, userIdentity, new[] { token });
            return rights.TryGetValue(token.ObjectId, out AFSecurityRights result) ? result : AFSecurityRights.None;
        }

        /// <summary>
        /// Returns the rights that a user who is a member of <paramref name="identities"/> holds
        /// on this object, as its security string grants them: denied rights win over allowed ones.
        /// </summary>
        public AFSecurityRights CheckSecurity(IEnumerable<AFSecurityIdentity> identities)
        {
            if (identities == null)
            {
                throw new ArgumentNullException(nameof(identities));
            }
            HashSet<string> names = new HashSet<string>(identities.Where(i => i != null).Select(i => i.Name), StringComparer.OrdinalIgnoreCase);
            AFSecurityRights allowed = AFSecurityRights.None;
            AFSecurityRights denied = AFSecurityRights.None;
            foreach (var entry in ParseSecurityString(GetSecurityString(), false))
            {
                if (names.Contains(entry.Item1))
                {
                    if (entry.Item2)
                    {
                        allowed |= entry.Item3;
                    }
                    else
                    {
                        denied |= entry.Item3;
                    }
                }
            }
            return allowed & ~denied;
        }

        /// <summary>
        /// Asks the server for the rights <paramref name="userIdentity"/> holds on each token's
        /// security record, with each token's adjustments applied, keyed by object id.
        /// </summary>
        internal static IDictionary<Guid, AFSecurityRights> CheckSecurity(PISystem system, WindowsIdentity userIdentity, AFSecurityRightsToken[] tokens)
        {
            AFObject.CheckNullOrDeleted("system", system);
            Dictionary<Guid, AFSecurityRights> result = new Dictionary<Guid, AFSecurityRights>();
            if (tokens == null || tokens.Length == 0)
            {
                return result;
            }
            int[] rights;
            using (AFSerialProxy proxy = system.GetProxy(false))
            {
                rights = proxy.GetSecurityRightsAndIdentities(userIdentity, tokens.Select(t => t.SecurityId).ToArray(), out Guid[] _);
            }
            for (int i = 0; i < tokens.Length; i++)
            {
                AFSecurityRights value = rights != null && i < rights.Length ? (AFSecurityRights)rights[i] : AFSecurityRights.None;
                result[tokens[i].ObjectId] = (value | tokens[i].AddAdjustments) & ~tokens[i].RemoveAdjustments;
            }
            return result;
        }

        /// <summary>
        /// The security identities of the PI System that the user is mapped to.
        /// </summary>
        /// <param name="system">The PI System.</param>
        /// <param name="userIdentity">The Windows user.</param>
        public static IList<AFSecurityIdentity> GetUserIdentities(PISystem system, WindowsIdentity userIdentity)
        {
            AFObject.CheckNullOrDeleted("system", system);
            if (userIdentity == null)
                throw new ArgumentNullException(nameof(userIdentity));

            Guid[] ids;
            using (AFSerialProxy proxy = system.GetProxy(false))
            {
                proxy.GetSecurityRightsAndIdentities(userIdentity, new long[0], out ids);
            }
            var identities = new List<AFSecurityIdentity>();
            foreach (Guid id in ids ?? new Guid[0])
            {
                AFSecurityIdentity identity = AFSecurityIdentity.FindSecurityIdentity(system, id);
                if (identity != null)
                    identities.Add(identity);
            }
            return identities;
        }

        #endregion

        #region Import and export

        private string NodeName => SecurityItem == AFSecurityItem.Default ? ExportNodeName : ExportNodeName + AFEnumConverter.DeclaredName(SecurityItem);

        /// <summary>
        /// The CSV column that carries an object's security string.
        /// </summary>
        internal static AFCsvColumns GetOptionalCsvColumns()
        {
            AFCsvColumns columns = new AFCsvColumns();
            columns.Add(new AFCsvColumn(false, string.Empty, ExportNodeName, Resources.CSVCOL_DESC_SECURITY_SECURITYSTRING, typeof(AFSecurity), typeof(string)));
            return columns;
        }

        internal void Export(AFExportInfo exportInfo)
        {
            if (exportInfo == null || !exportInfo.Security)
            {
                return;
            }
            string securityString = GetSecurityString();
            if (!string.IsNullOrEmpty(securityString))
            {
                exportInfo.ExportStringValue(NodeName, securityString);
            }
        }

        internal void ImportXml(AFImportInfo importInfo, System.Collections.IDictionary nodeValues)
        {
            if (!(nodeValues?[NodeName] is string securityString))
            {
                return;
            }
            if (string.Equals(securityString, GetSecurityStringIfKnown(), StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            SetSecurityString(securityString, false);
        }

        private string GetSecurityStringIfKnown()
        {
            try
            {
                return GetSecurityString();
            }
            catch (Exception ex) when (ex is InvalidOperationException || ex is ArgumentException)
            {
                return null;
            }
        }

        #endregion

        #region Accounts and the current user

        /// <summary>
        /// Returns the SID of <paramref name="accountName"/>, looked up on
        /// <paramref name="machineName"/> as "machine\account" when a machine is given.
        /// </summary>
        /// <exception cref="IdentityNotMappedException">No such account.</exception>
        public static SecurityIdentifier GetSIDForAccountName(string accountName, string machineName = null)
        {
            if (string.IsNullOrEmpty(accountName))
            {
                return null;
            }
            try
            {
                // An account given as a SID string is that SID.
                return new SecurityIdentifier(accountName);
            }
            catch (ArgumentException)
            {
            }
            string name = string.IsNullOrEmpty(machineName) || accountName.IndexOf('\\') >= 0 ? accountName : machineName + "\\" + accountName;
            return (SecurityIdentifier)new NTAccount(name).Translate(typeof(SecurityIdentifier));
        }

        /// <summary>
        /// Returns the account name of <paramref name="sid"/>, or the SID's own text when it
        /// names no account known here (or on <paramref name="machineName"/>).
        /// </summary>
        public static string GetAccountNameForSID(SecurityIdentifier sid, bool returnSidOnFailure, string machineName = null)
        {
            if (sid == null)
            {
                return null;
            }
            try
            {
                string name = ((NTAccount)sid.Translate(typeof(NTAccount))).Value;
                if (!string.IsNullOrEmpty(machineName) && name.IndexOf('\\') < 0)
                {
                    name = machineName + "\\" + name;
                }
                return name;
            }
            catch (Exception ex) when (ex is IdentityNotMappedException || ex is SystemException)
            {
                return returnSidOnFailure ? sid.Value : null;
            }
        }

        /// <summary>
        /// The current user's name followed by the names of the identities the user is a member of.
        /// </summary>
        internal static string FormatUserIdentityString(PISystem system, string userName, IEnumerable<Guid> identityIds)
        {
            StringBuilder buffer = new StringBuilder(AFObject.NonNullString(userName));
            if (system != null && identityIds != null)
            {
                List<string> names = new List<string>();
                foreach (Guid id in identityIds)
                {
                    AFSecurityIdentity identity = system.SecurityIdentities[id];
                    if (identity != null)
                    {
                        names.Add(identity.Name);
                    }
                }
                if (names.Count > 0)
                {
                    buffer.Append(": ");
                    buffer.Append(string.Join(", ", names));
                }
            }
            return buffer.ToString();
        }

        /// <summary>
        /// Throws <see cref="SecurityException"/> unless the current user runs as a local
        /// administrator; <paramref name="operation"/> names what was tried.
        /// </summary>
        internal static void CheckIsUserAdministrator(string operation)
        {
            if (!IsUserAdministrator())
            {
                throw new SecurityException(AFSupport.FormatString(Resources.ERR_NO_ADMIN_PERMISSION, operation));
            }
        }

        /// <summary>
        /// As <see cref="CheckIsUserAdministrator"/>, but an administrator whose process is not
        /// elevated passes as well: membership of the group is what counts.
        /// </summary>
        internal static void CheckIsUserAdministratorIgnoreUAC(string operation)
        {
            if (IsUserAdministrator())
            {
                return;
            }
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                SecurityIdentifier admins = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
                if (identity.Groups == null || !identity.Groups.Contains(admins))
                {
                    throw new SecurityException(AFSupport.FormatString(Resources.ERR_NO_ADMIN_PERMISSION, operation));
                }
            }
        }

        private static bool IsUserAdministrator()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        #endregion

        #region Plug-in signatures

        /// <summary>
        /// Checks that the assembly at <paramref name="assemblyPath"/> may be loaded at
        /// <paramref name="level"/>: <see cref="AFVerifySignatureLevel.RequireSigned"/> needs a
        /// strong-named assembly, <see cref="AFVerifySignatureLevel.RequireSignedTrustedProvider"/>
        /// also needs a publisher certificate whose subject or issuer is one of
        /// <paramref name="trustedProviders"/> (any publisher when none are listed); lower levels
        /// need nothing.
        /// </summary>
        internal static bool VerifySignature(string assemblyPath, AFVerifySignatureLevel level, IEnumerable<string> trustedProviders)
        {
            if (level != AFVerifySignatureLevel.RequireSigned && level != AFVerifySignatureLevel.RequireSignedTrustedProvider)
            {
                return true;
            }
            if (string.IsNullOrEmpty(assemblyPath) || !File.Exists(assemblyPath))
            {
                return false;
            }
            try
            {
                byte[] publicKey = AssemblyName.GetAssemblyName(assemblyPath).GetPublicKey();
                if (publicKey == null || publicKey.Length == 0)
                {
                    return false;
                }
                if (level == AFVerifySignatureLevel.RequireSigned)
                {
                    return true;
                }
                X509Certificate certificate = X509Certificate.CreateFromSignedFile(assemblyPath);
                List<string> providers = trustedProviders?.Where(p => !string.IsNullOrEmpty(p)).ToList();
                if (providers == null || providers.Count == 0)
                {
                    return true;
                }
                return providers.Any(p => certificate.Subject.IndexOf(p, StringComparison.OrdinalIgnoreCase) >= 0
                    || certificate.Issuer.IndexOf(p, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            catch (Exception ex) when (ex is BadImageFormatException || ex is IOException || ex is System.Security.Cryptography.CryptographicException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Returns the security string.
        /// </summary>
        public override string ToString()
        {
            try
            {
                return GetSecurityString();
            }
            catch (Exception ex) when (!(ex is OutOfMemoryException))
            {
                return _rights.ToString();
            }
        }
    }
}
