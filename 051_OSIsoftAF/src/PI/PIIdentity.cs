using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Security;
using System.Threading;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Support;
using SDK = OSIsoft.PI.Net;
using NonTranslatable = OSIsoft.AF.Properties.NonTranslatable;
using Resources = OSIsoft.AF.Properties.Resources;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// Represents a PI identity.
    /// </summary>
    public sealed partial class PIIdentity : IAFNamedObject, IComparable, IComparable<PIIdentity>, IEquatable<PIIdentity>
    {
        private static long NewID;
        private string _name;
        private string _description;
        private bool _isEnabled;
        private bool _canDelete;
        private bool _allowExplicitLogin;
        private bool _allowMappings;
        private bool _allowTrusts;

        /// <summary>
        /// Initializes a new instance of the PIIdentity class.
        /// </summary>
        internal PIIdentity(PIServer piServer, SDK.Identity identity)
        {
            Server = piServer;
            ID = identity.ID;
            _name = identity.Name;
            _serverName = identity.Name;
            _description = identity.Description;
            _isEnabled = identity.IsEnabled;
            _canDelete = identity.CanDelete;
            _allowExplicitLogin = identity.AllowExplicitLogin;
            _allowMappings = identity.AllowMappings;
            _allowTrusts = identity.AllowTrusts;
            IdentityType = (PIIdentityType)identity.IdentityType;

            IsDirty = false;
            IsDeleted = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AF.PI.PIIdentity"/> class.
        /// </summary>
        /// <param name="name">The PIIdentity name.</param>
        /// <param name="type">The PIIdentity type.</param>
        internal PIIdentity(string name, PIIdentityType type)
        {
            // Trimming happens after the blank check, so " x " becomes "x" while "   " is
            // rejected.
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException(nameof(name));

            name = AFSupport.TrimString(name);
            // New identities take the next negative ID, which keeps them distinct in Equals and
            // GetHashCode until they are saved.
            ID = GetNewID();
            _name = name;
            _description = string.Empty;
            _isEnabled = true;
            _canDelete = true;

            // Any type not listed here keeps the default of false.
            if (type == PIIdentityType.PIGroup || type == PIIdentityType.PIIdentity)
                _allowExplicitLogin = false;
            else if (type == PIIdentityType.PIUser)
                _allowExplicitLogin = true;

            _allowMappings = true;
            _allowTrusts = true;
            IdentityType = type;
            IsDirty = false;
            IsDeleted = false;
        }

        /// <summary>
        /// Generate a new Identity ID.
        /// </summary>
        /// <returns></returns>
        private static long GetNewID()
        {
            // Unsaved identities get IDs counting down from 0, so the first is -1, then -2, and so
            // on. Saved ones keep their positive server IDs, which is why IsNew tests ID <= 0.
            // Interlocked keeps two threads from getting the same negative ID.
            return Interlocked.Decrement(ref NewID);
        }

        /// <summary>
        /// Gets the ID of the identity. Identities that have not yet been saved have an ID that is not greater than 0.
        /// </summary>
        public long ID { get; private set; }

        /// <summary>
        /// Gets or sets the identity name.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                value = AFSupport.TrimString(value);
                // The comparison is ordinal, so a change in letter case alone counts as a rename.
                // The trimmed value is compared, so "Admin " is the same as "Admin".
                if (!Name.Equals(value, StringComparison.Ordinal))
                {
                    // A blank name is rejected only when it differs from the current name. The
                    // check has to come before the collection key is updated.
                    if (string.IsNullOrWhiteSpace(value))
                        throw new ArgumentNullException(nameof(Name));

                    // The name-keyed collection is re-keyed before _name changes, which lets it
                    // find the entry under the old name. If re-keying throws, the name stays
                    // unchanged.
                    Server.Identities.UpdateNameCollectionKey(this, value);
                    _name = value;
                    IsDirty = true;

                    // Refresh
                    AddChangedEventOnPIServer(AFChangeAction.SubObjectChange, Server, AFIdentity.PIIdentity, Guid.Empty, Guid.Empty, Server);
                }
            }
        }

        /// <summary>
        /// Gets or sets the identity description.
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (Description != value)
                {
                    _description = value;
                    IsDirty = true;

                    // Refresh
                    AddChangedEventOnPIServer(AFChangeAction.SubObjectChange, Server, AFIdentity.PIIdentity, Guid.Empty, Guid.Empty, Server);
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating if the identity is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (IsEnabled != value)
                {
                    _isEnabled = value;
                    IsDirty = true;

                    // Refresh
                    AddChangedEventOnPIServer(AFChangeAction.SubObjectChange, Server, AFIdentity.PIIdentity, Guid.Empty, Guid.Empty, Server);
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating if the identity can be deleted.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                return _canDelete;
            }
            set
            {
                if (CanDelete != value)
                {
                    _canDelete = value;
                    IsDirty = true;

                    // Refresh
                    AddChangedEventOnPIServer(AFChangeAction.SubObjectChange, Server, AFIdentity.PIIdentity, Guid.Empty, Guid.Empty, Server);
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating if mappings are allowed for this identity.
        /// </summary>
        public bool AllowMappings
        {
            get
            {
                return _allowMappings;
            }
            set
            {
                if (AllowMappings != value)
                {
                    _allowMappings = value;
                    IsDirty = true;

                    // Refresh
                    AddChangedEventOnPIServer(AFChangeAction.SubObjectChange, Server, AFIdentity.PIIdentity, Guid.Empty, Guid.Empty, Server);
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating if trusts are allowed for this identity.
        /// </summary>
        public bool AllowTrusts
        {
            get
            {
                return _allowTrusts;
            }
            set
            {
                if (AllowTrusts != value)
                {
                    _allowTrusts = value;
                    IsDirty = true;

                    // Refresh
                    AddChangedEventOnPIServer(AFChangeAction.SubObjectChange, Server, AFIdentity.PIIdentity, Guid.Empty, Guid.Empty, Server);
                }
            }
        }

        /// <summary>
        /// Gets or sets a flag indicating if explicit login is allowed for this identity.
        /// </summary>
        public bool AllowExplicitLogin
        {
            get
            {
                return _allowExplicitLogin;
            }
            set
            {
                if (AllowExplicitLogin != value)
                {
                    // Only a PIUser may allow explicit login. Setting it to false is allowed for
                    // every type.
                    if (value && IdentityType != PIIdentityType.PIUser)
                        throw new InvalidOperationException(Resources.ERR_PIIdentity_Set_AllowExplicitLogin_True_NOT_PIUser);

                    _allowExplicitLogin = value;
                    IsDirty = true;

                    // Refresh
                    AddChangedEventOnPIServer(AFChangeAction.SubObjectChange, Server, AFIdentity.PIIdentity, Guid.Empty, Guid.Empty, Server);
                }
            }
        }

        /// <summary>
        /// Gets the identity type for this identity.
        /// </summary>
        public PIIdentityType IdentityType { get; internal set; }

        /// <summary>
        /// Gets the PI Data Archive that contains the identity.
        /// </summary>
        public PIServer Server { get; private set; }

        /// <summary>
        /// Gets the PI Identity mappings that refers to this PI Identity.
        /// </summary>
        /// <returns>The PI Identity mappings that refers to this PI Identity.</returns>
        public IDictionary<string, PIIdentityMapping> GetPIIdentityMappings()
        {
            IDictionary<string, PIIdentityMapping> dict = new Dictionary<string, PIIdentityMapping>();
            if (Server != null)
            {
                foreach (PIIdentityMapping map in Server.IdentityMappings)
                {
                    // Mappings match on the identity name regardless of case, unlike the ordinal
                    // rename check. Deleted mappings are left out.
                    if (map.IsDeleted == false && string.Compare(Name, map.Identity, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // Add throws if two live mappings share the same name.
                        dict.Add(map.Name, map);
                    }
                }
            }
            return dict;
        }

        /// <summary>
        /// Gets the user memberships for this PI group.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Cannot perform the requested operation on a PI User. Use GetGroupMemberships() instead.</exception>
        /// <returns>The user memberships for this PI group.</returns>
        public IList<string> GetUserMemberships()
        {
            if (IdentityType != PIIdentityType.PIGroup)
                throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_INVALID_PIIDENTITY_NOT_PIGROUP));
            // Membership calls go to the server by the current Name. A dirty identity may have a
            // name or type the server does not yet have, so these calls are refused until it is
            // checked in.
            if (IsDirty)
                throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_INVALID_PIIDENTITY_DIRTY));

            return Server.Identities.GetPIGroup(Name).Users;
        }

        /// <summary>
        /// Gets the group memberships for this PI user.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">Cannot perform the requested operation on a PI Group. Use GetUserMemberships() instead.</exception>
        /// <returns>The group memberships for this PI user.</returns>
        public IList<string> GetGroupMemberships()
        {
            if (IdentityType != PIIdentityType.PIUser)
                throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_INVALID_PIIDENTITY_NOT_PIUSER));
            if (IsDirty)
                throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_INVALID_PIIDENTITY_DIRTY));

            return Server.Identities.GetPIUser(Name).Groups;
        }

        /// <summary>
        /// Sets the group memberships for this PI user.
        /// </summary>
        /// <param name="groups">The group memberships to use for this PI user.</param>
        public void SetGroupMemberships(IList<string> groups)
        {
            if (IdentityType != PIIdentityType.PIUser)
                throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_INVALID_PIIDENTITY_NOT_PIUSER));
            if (IsDirty)
                throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_INVALID_PIIDENTITY_DIRTY));

            // The current Description is sent along with the groups, so this call keeps the
            // description that is stored locally.
            Server.Identities.EditPIUser(Name, Description, groups);
        }

        /// <summary>
        /// Sets the password for this PI user.
        /// </summary>
        /// <param name="newPassword">The new password to use for this PI user.</param>
        /// <param name="oldPassword">The old password to use for authentication to the server for this operation.</param>
        /// <exception cref="System.InvalidOperationException">Cannot perform the requested operation on a PI Group or Identity. Only applicable to PI Users.</exception>
        public void SetPassword(SecureString newPassword, SecureString oldPassword = null)
        {
            if (IdentityType != PIIdentityType.PIUser)
                throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_INVALID_PIIDENTITY_NOT_PIUSER));
            if (IsDirty)
                throw new InvalidOperationException(AFSupport.FormatString(Resources.ERR_INVALID_PIIDENTITY_DIRTY));

            // When oldPassword is null it is passed through unchanged. Whether the server then
            // needs other credentials depends on ChangePIUserPassword.
            Server.Identities.ChangePIUserPassword(Name, newPassword, oldPassword);
        }

        /// <summary>
        /// Set the PIServer for the PIIdentity.
        /// </summary>
        /// <param name="piServer">PIServer to set.</param>
        internal void SetPIIdentityServer(PIServer piServer)
        {
            // Attaching to a server counts as the saved state, so pending changes are no longer
            // marked dirty.
            IsDirty = false;
            Server = piServer;
        }

        /// <summary>
        /// Update the specified PI identity.
        /// </summary>
        /// <param name="identity">Update PIIdentity using SDK stub.</param>
        /// <param name="piId">Updated PIIdentity.</param>
        internal static void UpdatePIIdentity(SDK.Identity identity, ref PIIdentity piId)
        {
            // Each assignment goes through the public setter, so any field that differs sets
            // IsDirty and queues a change event. An unchanged field does neither.
            piId.Name = identity.Name;
            piId._serverName = identity.Name;
            piId.Description = identity.Description;
            piId.IsEnabled = identity.IsEnabled;
            piId.CanDelete = identity.CanDelete;
            // AllowExplicitLogin is assigned before IdentityType. If the incoming value is true
            // while the current type is not PIUser, the setter throws and IdentityType is never
            // updated.
            piId.AllowExplicitLogin = identity.AllowExplicitLogin;
            piId.AllowMappings = identity.AllowMappings;
            piId.AllowTrusts = identity.AllowTrusts;
            // IdentityType has no change check and sets no dirty flag.
            piId.IdentityType = (PIIdentityType)identity.IdentityType;
        }

        #region IComparable Members

        /// <summary>
        /// Compare, for sorting, two collection members.
        /// </summary>
        /// <param name="obj">Second member.</param>
        /// <returns>If first member (this) is greater returns positive number; if less, negative; if equal, zero.</returns>
        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;
            // Only the same type or a type related by inheritance can be compared. Any other type
            // throws instead of returning an order.
            if ((GetType() != obj.GetType()) && !GetType().IsSubclassOf(obj.GetType()) && !obj.GetType().IsSubclassOf(GetType()))
                throw (new ArgumentException(AFSupport.FormatString(Resources.ERR_TYPE_MISMATCH, obj.GetType(), GetType()), nameof(obj)));
            return CompareTo(obj as PIIdentity);
        }


        /// <summary>
        /// Compare, for sorting, two collection members.
        /// </summary>
        /// <param name="obj">Second member.</param>
        /// <returns>If first member (this) is greater returns positive number; if less, negative; if equal, zero.</returns>
        public int CompareTo(PIIdentity obj)
        {
            if (obj == null)
                return 1;

            // Ordering ignores case while Equals uses ID and Server. Two identities can therefore
            // compare as 0 without being equal.
            return string.Compare(Name, obj.Name, true);
        }

        #endregion IComparable Members

        #region IEquatable Members


        /// <summary>
        /// Returns true if the compared to object is equal to this.
        /// </summary>
        /// <param name="obj">Object to compare.</param>
        /// <returns>True if equal, else false.</returns>
        public bool Equals(PIIdentity obj)
        {
            // Any exception, for example a null Server, is treated as not equal instead of being
            // thrown.
            try
            {
                if (obj == null)
                    return false;

                if (!ID.Equals(obj.ID))
                    return false;

                // IDs repeat from one server to the next, so both the ID and the server must
                // match.
                return Server.Equals(obj.Server);
            }
            catch
            {
                return false;
            }
        }

        #endregion IEquatable Members

        public bool IsNew
        {
            get
            {
                return (ID <= 0);
            }
        }

        public bool IsDirty { get; private set; }

        /// <summary>
        /// The name the server knows this identity by, so a rename is sent as one.
        /// </summary>
        private string _serverName;

        /// <summary>
        /// Saves the identity on its server: a new identity is created there (and takes the
        /// server's ID), a changed one is renamed and edited. Nothing happens when nothing changed.
        /// </summary>
        internal void CheckIn()
        {
            if (Server == null || IsDeleted || !(IsNew || IsDirty))
                return;

            if (IsNew)
            {
                ID = Server.Identities.CreateIdentity(this).ID;
            }
            else
            {
                string serverName = _serverName ?? Name;
                if (!serverName.Equals(Name, StringComparison.Ordinal))
                    Server.Identities.RenameIdentity(serverName, Name);
                Server.Identities.EditIdentity(this);
            }
            _serverName = Name;
            IsDirty = false;
        }

        internal void AddChangedEventOnPIServer(AFChangeAction action, PIServer piServer, AFIdentity identity, Guid id, Guid parentID, object sender = null)
        {
            // Add event to queue.
            if (piServer != null && piServer.EventsEnabled)
            {
                // Events are queued only when a server is attached and its events are turned on.
                // Otherwise the change is made without any notice.
                AFChangedEventArgs args = new AFChangedEventArgs(action, identity, id, parentID);
                // Property setters pass the server as the sender. The identity itself is used only
                // when no sender is given.
                piServer.EventQueue.AddEvent(sender ?? this, args);
            }
        }

        /// <summary>
        /// Null throws ArgumentNullException. A deleted item throws ArgumentException with its name
        /// in the message.
        /// </summary>
        internal static void CheckNullOrDeleted(string paramName, PIIdentity item)
        {
            if (item == null)
                throw new ArgumentNullException(paramName);
            if (item.IsDeleted)
                throw new ArgumentException(AFSupport.FormatString(Resources.ERR_OBJECT_DELETED, item.Name), paramName);
        }

        public bool IsDeleted { get; internal set; }

        #region Object Overrides

        /// <summary>
        /// Determines if two objects are equal.
        /// </summary>
        /// <param name="obj">Object to compare.</param>
        /// <returns>True if equal; else, false.</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as PIIdentity);
        }

        /// <summary>
        /// Returns a hash code used for ordering and associating members in collections.
        /// </summary>
        /// <returns>
        /// A hash code value for this <see cref="AF.PI.PIIdentity"/> instance.
        /// </returns>
        [DebuggerStepThrough]
        public override int GetHashCode()
        {
            // The hash uses only the ID, which matches Equals: equal identities share an ID and so
            // share a hash.
            return ID.GetHashCode();
        }

		/// <summary>
        /// Returns name of the PIIdentity.
        /// </summary>
        /// <returns>A String containing the name of the PIIdentity</returns>
        public override string ToString()
        {
            return Name;
        }

        #endregion

        #region Numeric Operators

        /// <summary>
        /// Determines whether two PIIdentity objects are equal.
        /// </summary>
        /// <param name="lhs">An object.</param>
        /// <param name="rhs">An object to compare with this instance.</param>
        /// <returns>true if lhs and rhs are equal, false otherwise</returns>
        [DebuggerStepThrough]
        public static bool operator ==(PIIdentity lhs, PIIdentity rhs)
        {
            // Null equals only null. A non-null left side defers to Equals, which returns false
            // for a null right side.
            if (ReferenceEquals(lhs, null))
            {
                return ReferenceEquals(rhs, null);
            }
            return lhs.Equals(rhs);
        }

        /// <summary>
        /// Determines whether two PIIdentity objects are not equal.
        /// </summary>
        /// <param name="lhs">An object.</param>
        /// <param name="rhs">An object to compare with this instance.</param>
        /// <returns>true if lhs and rhs are not equal, false otherwise</returns>
        [DebuggerStepThrough]
        public static bool operator !=(PIIdentity lhs, PIIdentity rhs)
        {
            if (ReferenceEquals(lhs, null))
            {
                return !ReferenceEquals(rhs, null);
            }
            return !lhs.Equals(rhs);
        }

        /// <summary>
        /// Compares two PIIdentity objects of the same type for ordering.
        /// </summary>
        /// <param name="lhs">An object.</param>
        /// <param name="rhs">An object to compare with this instance.</param>
        /// <returns>true if lhs should come before rhs, false otherwise</returns>
        [DebuggerStepThrough]
        public static bool operator <(PIIdentity lhs, PIIdentity rhs)
        {
            if (ReferenceEquals(lhs, null))
            {
                return !ReferenceEquals(rhs, null);
            }
            return (lhs.CompareTo(rhs) < 0);
        }

        /// <summary>
        /// Compares two PIIdentity objects of the same type for ordering.
        /// </summary>
        /// <param name="lhs">An object.</param>
        /// <param name="rhs">An object to compare with this instance.</param>
        /// <returns>true if lhs should come before or at the same position as rhs, false otherwise</returns>
        [DebuggerStepThrough]
        public static bool operator <=(PIIdentity lhs, PIIdentity rhs)
        {
            // Null sorts before everything, so null <= x is always true. For x > null, CompareTo
            // returns 1.
            if (ReferenceEquals(lhs, null))
            {
                return true;
            }
            return (lhs.CompareTo(rhs) <= 0);
        }

        /// <summary>
        /// Compares two PIIdentity objects of the same type for ordering.
        /// </summary>
        /// <param name="lhs">An object.</param>
        /// <param name="rhs">An object to compare with this instance.</param>
        /// <returns>true if lhs should come after rhs, false otherwise</returns>
        [DebuggerStepThrough]
        public static bool operator >(PIIdentity lhs, PIIdentity rhs)
        {
            if (ReferenceEquals(lhs, null))
            {
                return false;
            }
            return (lhs.CompareTo(rhs) > 0);
        }

        /// <summary>
        /// Compares two PIIdentity objects of the same type for ordering.
        /// </summary>
        /// <param name="lhs">An object.</param>
        /// <param name="rhs">An object to compare with this instance.</param>
        /// <returns>true if lhs should come after or at the same position as rhs, false otherwise</returns>
        [DebuggerStepThrough]
        public static bool operator >=(PIIdentity lhs, PIIdentity rhs)
        {
            // A null left side is >= only another null.
            if (ReferenceEquals(lhs, null))
            {
                return ReferenceEquals(rhs, null);
            }
            return (lhs.CompareTo(rhs) >= 0);
        }
        #endregion


        internal static AFCsvColumns GetCsvColumns(IList<Type> childObjTypes)
        {
            // The three required columns come first, before Error and the identity columns.
            AFCsvColumns csvCols = GetRequiredCsvColumns();

            if (csvCols != null)
            {
                csvCols.Add(new AFCsvColumn(false, string.Empty, "Error", Resources.CSVCOL_DESC_ERRORS, typeof(Exception), typeof(string)));

                Type piIdType = typeof(PIIdentity);

                csvCols.Add(new AFCsvColumn(false, string.Empty, "NewName", Resources.CSVCOL_DESC_NEWNAME, piIdType, typeof(string)));
                // UniqueID is declared as int while ID is a long.
                csvCols.Add(new AFCsvColumn(false, string.Empty, "UniqueID", Resources.CSVCOL_DESC_PIIdentity_ID, piIdType, typeof(int)));
                csvCols.Add(new AFCsvColumn(false, string.Empty, CSV_DESCRIPTION_COL, Resources.CSVCOL_DESC_DESCRIPTION, piIdType, typeof(string)));
                csvCols.Add(new AFCsvColumn(false, string.Empty, CSV_ISENABLED_COL, Resources.CSVCOL_DESC_PIIdentity_IsEnabled, piIdType, typeof(bool)));
                csvCols.Add(new AFCsvColumn(false, string.Empty, CSV_CAN_DELETE_COL, Resources.CSVCOL_DESC_PIIdentity_CanDelete, piIdType, typeof(bool)));
                csvCols.Add(new AFCsvColumn(false, string.Empty, CSV_ALLOW_MAPPINGS_COL, Resources.CSVCOL_DESC_PIIdentity_AllowMappings, piIdType, typeof(bool)));
                csvCols.Add(new AFCsvColumn(false, string.Empty, CSV_ALLOW_TRUSTS_COL, Resources.CSVCOL_DESC_PIIdentity_AllowTrusts, piIdType, typeof(bool)));
                csvCols.Add(new AFCsvColumn(false, string.Empty, CSV_ALLOW_EXPLICIT_LOGIN, Resources.CSVCOL_DESC_PIIdentity_AllowExplicitLogin, piIdType, typeof(bool)));
                csvCols.Add(new AFCsvColumn(false, string.Empty, CSV_IDENTITY_TYPE, Resources.CSVCOL_DESC_PIIdentity_IdentityType, piIdType, typeof(PIIdentityType)));

                // The columns added so far are tagged with the PIIdentity type. Mapping columns
                // are added after this, so they keep their own type.
                csvCols.SetType(piIdType);

                // A null list means all child types. Otherwise mapping columns are added only when
                // they are asked for.
                if (childObjTypes == null || childObjTypes.Contains(typeof(PIIdentityMapping)))
                {
                    AFCsvColumns Cols = PIIdentityMapping.GetCsvColumns();
                    if (Cols != null)
                    {
                        csvCols.AddRange(Cols);
                    }
                }
            }
            return csvCols;
        }

        internal static AFCsvColumns GetRequiredCsvColumns()
        {
            AFCsvColumns csvCols = new AFCsvColumns();

            if (csvCols != null)
            {
                csvCols.Add(new AFCsvColumn(true, string.Empty, "Selected(x)", Resources.CSVCOL_DESC_SELECTED, typeof(AFObject), typeof(bool)));
                csvCols.Add(new AFCsvColumn(true, string.Empty, "Name", Resources.CSVCOL_DESC_NAME, typeof(AFObject), typeof(string)));
                csvCols.Add(new AFCsvColumn(true, string.Empty, "ObjectType", Resources.CSVCOL_DESC_IDENTITY, typeof(AFObject), typeof(AFIdentity)));
            }

            return csvCols;
        }

        //
        // CSV
        //

        private const string CSV_ALLOW_MAPPINGS_COL = "AllowMappings";
        private const string CSV_ALLOW_TRUSTS_COL = "AllowTrusts";
        private const string CSV_ALLOW_EXPLICIT_LOGIN = "AllowExplicitLogin";
        private const string CSV_CAN_DELETE_COL = "CanDelete";
        private const string CSV_DESCRIPTION_COL = "Description";
        private const string CSV_IDENTITY_TYPE = "IdentityType";
        private const string CSV_ISENABLED_COL = "IsEnabled";

        internal static Dictionary<string, string> CSVHeaderToPropertyMap
        {
            get
            {
                // A new dictionary is built on every access. Headers are matched ignoring case, so
                // "description" maps like "Description".
                return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                {
                    { "Name", NonTranslatable.PIIDENTITY_PropertyName_Name },
                    { "UniqueID", NonTranslatable.PIIDENTITY_PropertyName_ID },

                    { CSV_DESCRIPTION_COL, NonTranslatable.PIIDENTITY_PropertyName_Description },
                    { CSV_ISENABLED_COL, NonTranslatable.PIIDENTITY_PropertyName_IsEnabled },
                    { CSV_CAN_DELETE_COL, NonTranslatable.PIIDENTITY_PropertyName_CanDelete },
                    { CSV_ALLOW_MAPPINGS_COL, NonTranslatable.PIIDENTITY_PropertyName_AllowMappings },
                    { CSV_ALLOW_TRUSTS_COL, NonTranslatable.PIIDENTITY_PropertyName_AllowTrusts },
                    { CSV_ALLOW_EXPLICIT_LOGIN, NonTranslatable.PIIDENTITY_PropertyName_AllowExplicitLogin },
                    { CSV_IDENTITY_TYPE, NonTranslatable.PIIDENTITY_PropertyName_IdentityType },
                };
            }
        }

        internal static void ExportBuildList(AFExportInfo exportInfo, IEnumerable<PIIdentity> idList)
        {
            if (exportInfo != null && idList != null)
            {
                exportInfo.AddToPIIdentityExportList(idList);
            }
        }

        internal bool ExportBuildList(AFExportInfo exportInfo)
        {
            // Returns false when exportInfo is null or this identity was not added to the list.
            if (exportInfo != null && exportInfo.AddToPIIdentityExportList(this))
            {
                return true;
            }
            return false;
        }

        internal int Export(AFExportInfo exportInfo)
        {
            return Export(Server, exportInfo, this, Name, AFIdentity.PIIdentity, nameof(PIIdentity));
        }

        internal void ImportNodeUpdate(Dictionary<string, string> values, String newnameHeader = null)
        {
            string value;

            // A NewName column that is blank or only whitespace leaves the name unchanged rather
            // than making the Name setter throw.
            if (!String.IsNullOrEmpty(newnameHeader) && values.TryGetValue(newnameHeader, out value) && !String.IsNullOrWhiteSpace(value))
                Name = value;

            // The type is applied before AllowExplicitLogin so that a row turning an identity into
            // a PIUser can also set explicit login to true without the setter throwing. Enum.Parse
            // is case-sensitive here, and it throws on an unknown name, an empty value or a null
            // value.
            if (values.TryGetValue(CSV_IDENTITY_TYPE, out value))
            {
                IdentityType = (PIIdentityType)Enum.Parse(typeof(PIIdentityType), value);
            }

            // Description is applied even when the cell is empty, so an empty cell clears it. The
            // boolean columns below are skipped when empty.
            if (values.TryGetValue(CSV_DESCRIPTION_COL, out value))
                Description = value;

            // Boolean.Parse takes only "True" or "False" in any case, with surrounding whitespace
            // allowed. Any other text throws and stops the import of this row partway through.
            if (values.TryGetValue(CSV_ALLOW_EXPLICIT_LOGIN, out value) && !String.IsNullOrEmpty(value))
                AllowExplicitLogin = Boolean.Parse(value);

            if (values.TryGetValue(CSV_ALLOW_MAPPINGS_COL, out value) && !String.IsNullOrEmpty(value))
                AllowMappings = Boolean.Parse(value);

            if (values.TryGetValue(CSV_ALLOW_TRUSTS_COL, out value) && !String.IsNullOrEmpty(value))
                AllowTrusts = Boolean.Parse(value);

            if (values.TryGetValue(CSV_CAN_DELETE_COL, out value) && !String.IsNullOrEmpty(value))
                CanDelete = Boolean.Parse(value);

            if (values.TryGetValue(CSV_ISENABLED_COL, out value) && !String.IsNullOrEmpty(value))
                IsEnabled = Boolean.Parse(value);

            // Every change above has only marked the identity dirty. CheckIn is the step that
            // commits this row.
            CheckIn();
        }

        internal static int Export(
            PIServer server, AFExportInfo exportInfo, object obj, string name, AFIdentity afIdentity,
            string afIdentityConstString)
        {
            var exportObjectType = obj.GetType();

            if (exportInfo != null)
            {
                if (exportInfo.UseXML)
                {
                    if (exportInfo.HasEventHandler)
                    {
                        var args = new AFProgressEventArgs(AFProgressStatus.InProgress, afIdentity, Guid.Empty,
                            AFSupport.FormatString(Resources.MSG_PROCESSING_LONG, afIdentityConstString, name));

                        exportInfo.RaiseProgressEvent(obj, args);

                        // A cancel skips writing this object, yet it still counts as exported and
                        // returns 0.
                        if (args.CancelNext)
                        {
                            exportInfo.ExportedCount++; // Count this as a successful export
                            return 0; // Do not export this object.
                        }
                    }

                    // The XML element opens before any values are written, and the end element
                    // closes it further down.
                    exportInfo.ExportStartElement(exportObjectType.Name);
                }

                if (!string.IsNullOrEmpty(name))
                    exportInfo.ExportStringValue("Name", name);

                if (exportInfo.UseCSV)
                {
                    if (exportInfo.IncludeCSVSelected)
                    {
                        // A first heading that is a variant of Selected(x) is reused so the export
                        // matches the source file's header.
                        if (exportInfo.ExportHeadings != null && exportInfo.ExportHeadings[0] != null &&
                            AFCsvColumn.StringIsVariantOfSelectedX(exportInfo.ExportHeadings[0]))
                            exportInfo.ExportStringValue(exportInfo.ExportHeadings[0], "x");
                        else
                            exportInfo.ExportStringValue("Selected(x)", "x");
                    }

                    exportInfo.ExportStringValue("ObjectType", afIdentityConstString);
                }

                if (exportInfo.MappedExportHeadings != null && exportInfo.MappedExportHeadings.Length > 0)
                {
                    List<PropertyInfo> propInfos = PIServer.GetTypePropertyInfosIgnoreServer(exportObjectType);

                    Dictionary<string, string> map = null;
                    // For any other afIdentity the map stays null, and the lookup below throws
                    // once mapped headings are present.
                    switch (afIdentity)
                    {
                        case AFIdentity.PIIdentity:
                            map = CSVHeaderToPropertyMap;
                            break;
                        case AFIdentity.PIIdentityMapping:
                            map = PIIdentityMapping.CSVHeaderToPropertyMap;
                            break;
                    }

                    foreach (var csvItem in exportInfo.MappedExportHeadings)
                    {
                        // A heading that is not in the map looks for an empty property name, which
                        // matches no property, so that column is left empty.
                        string exportProperty = map.ContainsKey(csvItem) ? map[csvItem] : string.Empty;

                        var thisProp = propInfos.Find(p => string.Equals(p.Name, exportProperty, StringComparison.OrdinalIgnoreCase));
                        if (thisProp != null)
                        {
                            var value = thisProp.GetValue(obj, null);
                            var stringValue = value as string;

                            // An empty string falls through the type checks to the last branch and
                            // is written as an empty value.
                            if (!string.IsNullOrEmpty(stringValue))
                                exportInfo.ExportStringValue(csvItem, stringValue);
                            else if (value is Int32)
                                exportInfo.WriteElementInteger(csvItem, (Int32) value);
                            else if (value is Int64)
                                exportInfo.WriteElementBigInt(csvItem, (Int64) value);
                                else if (value is Single)
                                    exportInfo.WriteElementFloat(csvItem, (Single) value);
                                    else if (value is Double)
                                        exportInfo.WriteElementDouble(csvItem, (Double) value);
                                    else if (value is Boolean)
                                        exportInfo.WriteElementBoolean(csvItem, (Boolean) value);
                                    else if (value is DateTime)
                                    {
                                        // With no server, a null time zone is passed to
                                        // PersistDateTimeToString.
                                        string temp = exportInfo.PersistDateTimeToString((DateTime) value, server?.ServerTimeZone);
                                        exportInfo.ExportStringValue(csvItem, temp);
                                    }
                                    else if (value != null)
                                        exportInfo.ExportStringValue(csvItem, value.ToString());
                        }
                    }
                }

                // Only CSV rows are counted here. A finished XML element does not add to
                // ExportedCount.
                if (exportInfo.UseXML)
                    exportInfo.ExportEndElement();
                else
                    if (exportInfo.UseCSV)
                    {
                        exportInfo.ExportedCount++;
                        exportInfo.ExportFinishCurrentLine(afIdentity, null, Guid.Empty, name);
                    }

                // Each mapping is exported after its owning identity's row or element, and for XML
                // that is after the element closes.
                if (afIdentity == AFIdentity.PIIdentity && exportInfo.IsExportingType(typeof(PIIdentityMapping)))
                {
                    var pii = obj as PIIdentity;
                    if (pii != null)
                    {
                        var mappings = pii.GetPIIdentityMappings();
                        if (mappings != null)
                        {
                            foreach (var map in mappings.Values)
                            {
                                map.Export(exportInfo);
                            }
                        }
                    }
                }

                // Returns 1 when the object was written, and 0 when exportInfo is null.
                return 1;
            }
            return 0;
        }
    }
}
