using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Support;
using OSIsoft.PI.Net;

namespace OSIsoft.AF.PI
{
    /// <summary>
    /// Contains information about the Mapping object on the PI server. This class represents a mapping of a trust
    /// to an PI identity.
    /// </summary>
    public sealed partial class PIIdentityMapping : IAFNamedObject, IComparable, IComparable<PIIdentityMapping>, IEquatable<PIIdentityMapping>
    {
        static long NewID; // for managing new identity mapping ID

        string _name;
        string _identity;
        string _description;
        bool _isEnabled;

        #region Public Properties

        /// <summary>
        /// Gets the unique ID of the identity mapping. ID is same as mapping ID
        /// </summary>
        public long ID { get; private set; }

        /// <summary>
        /// Gets or sets the name of the of the identity mapping.
        /// </summary> 
        public string Name
        {
            get { return _name; }
            set
            {
                // Trimming happens before the comparison, so setting " abc " on a mapping named
                // "abc" is a no-op and raises no change event.
                value = value.TrimString();
                // Ordinal comparison means a change of case alone ("abc" to "ABC") counts as a
                // rename and marks the object dirty.
                if (!Name.Equals(value, StringComparison.Ordinal))
                {
                    // Whitespace-only input is rejected after trimming, so " " fails with
                    // ArgumentNullException just like null or empty.
                    if (String.IsNullOrWhiteSpace(value))
                        throw new ArgumentNullException("Name");

                    // The collection key is renamed before _name changes, so a failure in the
                    // collection (for example a name already in use) throws before this object's
                    // state is altered. This line dereferences Server before the null check below,
                    // so renaming a mapping with no Server throws NullReferenceException.
                    Server.IdentityMappings.UpdateNameCollectionKey(this, value);
                    _name = value;
                    IsDirty = true;
                    // Change events are only queued when the mapping belongs to a server; a
                    // detached mapping only records IsDirty.
                    if (Server != null)
                        AddChangedEventOnPIServer(AFChangeAction.SubObjectChange, Server, AFIdentity.PIIdentityMapping, Guid.Empty, Guid.Empty, Server);
                }
            }
        }

        /// <summary>
        /// Gets or sets the identity this mapping maps to. If the identity is not valid, an exception is thrown.
        /// </summary>
        public string Identity
        {
            get { return _identity; }
            set
            {
                value = value.TrimString();
                // Same trim-then-compare rule as Name: surrounding whitespace alone is not a
                // change, but a change of case is.
                if (!Identity.Equals(value, StringComparison.Ordinal))
                {
                    if (String.IsNullOrWhiteSpace(value))
                        throw new ArgumentNullException("Identity");

                    _identity = value;
                    IsDirty = true;
                    if (Server != null)
                        AddChangedEventOnPIServer(AFChangeAction.SubObjectChange, Server, AFIdentity.PIIdentityMapping, Guid.Empty, Guid.Empty, Server);
                }
            }
        }

        /// <summary>
        /// Gets or sets the description of the identity mapping.
        /// </summary> 
        public string Description
        {
            get { return _description; }
            set
            {
                // Description is neither trimmed nor validated, so null and empty are both
                // accepted and a whitespace difference counts as an edit.
                if (Description != value)
                {
                    _description = value;
                    IsDirty = true;
                    if (Server != null)
                        AddChangedEventOnPIServer(AFChangeAction.SubObjectChange, Server, AFIdentity.PIIdentityMapping, Guid.Empty, Guid.Empty, Server);
                }
            }
        }

        /// <summary>
        /// Gets or sets if the identity mapping is enabled.
        /// </summary> 
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (IsEnabled != value)
                {
                    _isEnabled = value;
                    IsDirty = true;
                    if (Server != null)
                        AddChangedEventOnPIServer(AFChangeAction.SubObjectChange, Server, AFIdentity.PIIdentityMapping, Guid.Empty, Guid.Empty, Server);
                }
            }
        }

        /// <summary>
        /// Gets the account name of the account that this mapping is for. This is the actual account name on the 
        /// host operating system for user and machine accounts, or the group name on the host OS, or the domain or workgroup name
        /// for cross-forest groups.
        /// </summary>
        public string PrincipalName
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets account identifier (AccountName@AccountDomain) which may be different from the PrincipalName for cross-forest groups..
        /// </summary>
        public string Principal
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the type of identity mapping.
        /// </summary>
        public PIIdentityMappingType IdentityMappingType
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the PIServer that this identity mapping is loaded on.
        /// </summary>
        public PIServer Server { get; private set; }

        #endregion Public Properties

        #region Internal Constructors
        /// <summary>
        /// Internal Constructor for loading the PIIdentityMapping from <see cref="Net.Mapping"/>.
        /// The Server property stored below will be updated when the mapping was added on an PIServer object.
        /// </summary>
        /// <param name="piServer">The server that the mapping exists, will be the owner of this identity mapping</param>
        /// <param name="identityMapping">The <see cref="Net.Mapping"/> to load from</param>
        internal PIIdentityMapping(PIServer piServer, OSIsoft.PI.Net.Mapping identityMapping)
        {
            Server = piServer;

            ID = identityMapping.ID;
            _name = identityMapping.Name;
            _serverName = identityMapping.Name;
            _identity = identityMapping.Identity;
            _description = identityMapping.Description;
            _isEnabled = identityMapping.IsEnabled;
            PrincipalName = identityMapping.PrincipalName;
            Principal = identityMapping.Principal;
            IdentityMappingType = (PIIdentityMappingType)identityMapping.MappingType;

            // A mapping loaded from the server starts clean even though the field writes above
            // bypass the property setters.
            IsDirty = false;
            IsDeleted = false;
        }

        /// <summary>
        /// Internal Constructor for create a new PIIdentityMapping (ID will be generated automatically when user call SaveChanges)
        /// </summary>
        /// <param name="name">The name of the identity mapping.</param>
        /// <param name="principalName">The principal name that this maps to.</param>
        /// <param name="identity">The identity to map to.</param>
        /// <param name="type">The type of account that the trust maps to.</param>
        internal PIIdentityMapping(String name, String principalName, String identity, PIIdentityMappingType type)
        {
            if (String.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException("name");
            }

            if (String.IsNullOrWhiteSpace(principalName))
            {
                throw new ArgumentNullException("principalName");
            }

            if (String.IsNullOrWhiteSpace(identity))
            {
                throw new ArgumentNullException("identity");
            }

            // trim any leading/trailing whitespace
            name = name.TrimString();
            principalName = principalName.TrimString();
            identity = identity.TrimString();

            // The negative placeholder ID marks this mapping as new until it is saved; Equals and
            // GetHashCode use it, so two unsaved mappings are distinct even with the same name.
            this.ID = PIIdentityMapping.GetNewID();

            _name = name;
            _identity = identity;
            // New mappings default to an empty description, enabled, and an empty Principal until
            // the server fills them in.
            _description = String.Empty;
            _isEnabled = true;
            PrincipalName = principalName;
            Principal = String.Empty;
            IdentityMappingType = type;

            // A new mapping starts clean; IsNew, not IsDirty, tells that it still has to be saved.
            IsDirty = false;
            IsDeleted = false;
        }
        #endregion

        #region Internal Methods / Static Methods
        /// <summary>
        /// Unsaved mappings get IDs counting down from -1 (-1, -2, ...), so they never collide with
        /// server IDs and IsNew (ID &lt;= 0) holds for them. Interlocked keeps the sequence unique
        /// when several threads create mappings at once.
        /// </summary>
        static long GetNewID()
        {
            return Interlocked.Decrement(ref NewID);
        }

        /// <summary>
        /// Internal Method to set the server after a checkin.
        /// </summary>
        /// <param name="piServer">The server that owns this object.</param>
        internal void SetPIIdentityMappingServer(PIServer piServer)
        {
            // Clearing IsDirty here marks the object as matching the server state after a
            // check-in.
            IsDirty = false;
            Server = piServer;
        }

        /// <summary>
        /// Name, Identity, Description and IsEnabled go through their setters, so they get
        /// trimming, validation, the dirty flag and change events; the last three properties are
        /// assigned directly and raise nothing. An empty Name or Identity from idMap throws here,
        /// leaving the later properties unchanged.
        /// </summary>
        internal static void UpdateIdentityMapping(Mapping idMap, ref PIIdentityMapping piIdMap)
        {
            piIdMap.Name = idMap.Name;
            piIdMap._serverName = idMap.Name;
            piIdMap.Identity = idMap.Identity;
            piIdMap.Description = idMap.Description;
            piIdMap.IsEnabled = idMap.IsEnabled;
            piIdMap.PrincipalName = idMap.PrincipalName;
            piIdMap.Principal = idMap.Principal;
            piIdMap.IdentityMappingType = (PIIdentityMappingType)idMap.MappingType;
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// Compares this object instance to another object and returns an integer that indicates whether
        /// the instance precedes, follows, or occurs in the same position in the sort order as the object
        /// obj. 
        /// </summary>
        /// <param name="obj">An object that is to be compared to this instance.</param>
        /// <returns>an integer that indicates whether the instance precedes, follows, or occurs in the same position in the sort order as the object obj.</returns>
        /// <remarks>
        /// This method uses CompareTo(PIIdentityMapping obj) to do its comparison.
        /// </remarks>
        public int CompareTo(object obj)
        {
            if (obj == null) return 1;

            // Only same-type or subclass-related objects are comparable; anything else throws
            // rather than returning an arbitrary order.
            if ((this.GetType() != obj.GetType()) && !this.GetType().IsSubclassOf(obj.GetType()) && !obj.GetType().IsSubclassOf(this.GetType()))
            {
                throw new ArgumentException(Properties.Resources.ERR_TYPE_MISMATCH.FormatString(obj.GetType(), this.GetType()), "obj");
            }

            // A null after the cast cannot happen here because of the type check, so this reaches
            // the name comparison.
            return ((IComparable<PIIdentityMapping>)this).CompareTo(obj as PIIdentityMapping);
        }

        /// <summary>
        /// Compares this PIIdentityMapping object instance to another PIIdentityMapping object and returns an integer that 
        /// indicates whether the instance precedes, follows, or occurs in the same position in the sort order as the object obj. 
        /// </summary>
        /// <param name="obj">A <see cref="PIIdentityMapping"/> object that is to be compared to this instance.</param>
        /// <returns>an integer that indicates whether the instance precedes, follows, or occurs in the same position in the sort order as the object obj.</returns>
        /// <remarks>The current instance and obj are compared using their Names (case insensitive).</remarks>
        public int CompareTo(PIIdentityMapping obj)
        {
            if ((object)obj == null) return 1;

            // Sorting is by name using the current culture, ignoring case, so the order can differ
            // between cultures and "abc" ties with "ABC". Equality, by contrast, uses ID and
            // Server, so CompareTo returning 0 does not imply Equals.
            return String.Compare(this.Name, obj.Name, StringComparison.CurrentCultureIgnoreCase);
        }

        #endregion

        #region IEquatable

        /// <summary>
        /// Indicates whether this instance of a <see cref="PIIdentityMapping"/> is equal to another object. 
        /// </summary>
        /// <param name="obj">The <see cref="PIIdentityMapping"/> to compare to this object.</param>
        /// <returns><code>true</code> if obj and this instance are the same type and represent the same value.</returns>
        public bool Equals(PIIdentityMapping obj)
        {
            // The catch turns any failure, such as a null Server on either side, into "not equal".
            try
            {
                if ((object)obj == null) return false;

                if (!this.ID.Equals(obj.ID)) return false;

                // The same ID on two different servers refers to different mappings, so the owning
                // server is part of the identity.
                return (this.Server.Equals(obj.Server));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns if the identity mapping has not been applied to the database server. <code>true</code> if this
        /// identity mapping has not been saved yet.
        /// </summary>
        public bool IsNew => ID <= 0;

        /// <summary>
        /// Returns if the identity mapping has been modified since loaded from the database server. <code>true</code> if this
        /// attribute modified since the last save.
        /// </summary>
        public bool IsDirty { get; private set; }

        /// <summary>
        /// The name the server knows this mapping by, so a rename is sent as one.
        /// </summary>
        private string _serverName;

        /// <summary>
        /// Saves the mapping on its server: a new mapping is created there (and takes the server's
        /// ID), a changed one is renamed and edited. Nothing happens when nothing changed.
        /// </summary>
        internal void CheckIn()
        {
            if (Server == null || IsDeleted || !(IsNew || IsDirty))
                return;

            if (IsNew)
            {
                ID = Server.IdentityMappings.CreateMapping(this).ID;
            }
            else
            {
                string serverName = _serverName ?? Name;
                if (!serverName.Equals(Name, StringComparison.Ordinal))
                    Server.IdentityMappings.RenameMapping(serverName, Name);
                Server.IdentityMappings.EditMapping(this);
            }
            _serverName = Name;
            IsDirty = false;
        }

        /// <summary>
        /// Adds an event to PIServer's EventQueue by using the queueAction when checkin and the checkoutAction when checkout.
        /// </summary>
        /// <param name="action">The action of this change.</param>
        /// <param name="piServer">The server that this change is happening on.</param>
        /// <param name="identity">The identity of the item that has changed</param>
        /// <param name="id">The id of the main object that changed.</param>
        /// <param name="parentID">The id of the parent database that has changed, can be Guid.Empty</param>
        /// <param name="sender">The object sending the change, if <code>null</code> this object.</param>
        internal void AddChangedEventOnPIServer(AFChangeAction action, PIServer piServer, AFIdentity identity, Guid id, Guid parentID, Object sender = null)
        {
            // Events are dropped while the server has events disabled, not queued for later.
            if ((object)piServer == null || !piServer.EventsEnabled)
                return;

            AFChangedEventArgs e = new AFChangedEventArgs(action, identity, id, parentID);
            // A null sender falls back to this mapping as the event source.
            piServer.EventQueue.AddEvent(sender ?? this, e);
        }

        /// <summary>
        /// Checks if a PIIdentityMapping object is null (no valid object pointer) and if the item was previously deleted.
        /// </summary>
        /// <param name="paramName">The parameter name used in the exception if the check fails.</param>
        /// <param name="item">The PIIdentityMapping object to check.</param>
        internal static void CheckNullOrDeleted(string paramName, PIIdentityMapping item)
        {
            if ((object)item == null)
            {
                throw new ArgumentNullException(paramName);
            }
            // A deleted object is rejected with ArgumentException so callers cannot keep working
            // on a removed mapping.
            if (item.IsDeleted)
            {
                throw new ArgumentException(Properties.Resources.ERR_OBJECT_DELETED.FormatString(item.Name), paramName);
            }
        }


        /// <summary>
        /// Returns if the identity mapping is deleted. <code>true</code> if this
        /// attribute is deleted, <code>false</code> if this attribute has not been deleted
        /// </summary>
        public bool IsDeleted { get; internal set; }

        #endregion IEquatable

        #region Object Overrides

        /// <summary>
        /// Indicates whether this instance of a <see cref="PIIdentityMapping"/> is equal to another object. 
        /// </summary>
        /// <param name="obj">The object to compare to this object.</param>
        /// <returns><code>true</code> if obj and this instance are the same type and represent the same value.</returns>
        public override bool Equals(Object obj)
        {
            return this.Equals(obj as PIIdentityMapping);
        }

        /// <summary>
        /// Returns a 32-bit signed integer hash code for the object instance.
        /// </summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        [DebuggerStepThrough]
        public override int GetHashCode()
        {
            // Hashing by ID alone keeps equal objects on equal hashes; mappings with the same ID
            // on different servers only collide.
            return this.ID.GetHashCode();
        }

        /// <summary>
        /// Provides a string representation of this instance.
        /// </summary>
        /// <returns>The string representation of this instance.</returns>
        public override string ToString()
        {
            return this.Name;
        }

        #endregion Object Overrides

        #region Operator overloading

        /// <summary>
        /// Indicates whether two PIIdentityMappings are equal. This method will handle the cases where one of the two is null.
        /// </summary>
        /// <param name="lhs">The left hand side object.</param>
        /// <param name="rhs">The right hand side object.</param>
        /// <returns><code>true</code> if the two objects are equal; otherwise <code>false</code>.</returns>
        [DebuggerStepThrough]
        public static bool operator ==(PIIdentityMapping lhs, PIIdentityMapping rhs)
        {
            // A null left operand is equal only to another null; otherwise Equals handles a null
            // right operand by returning false.
            if (object.ReferenceEquals(lhs, null))
                return (object.ReferenceEquals(rhs, null));

            return (lhs.Equals(rhs));
        }

        /// <summary>
        /// Indicates whether two PIIdentityMappings are not equal. This method will handle the cases where one of the two is null.
        /// </summary>
        /// <param name="lhs">The left hand side object.</param>
        /// <param name="rhs">The right hand side object.</param>
        /// <returns><code>true</code> if the two objects are not equal; otherwise <code>false</code>.</returns>
        [DebuggerStepThrough]
        public static bool operator !=(PIIdentityMapping lhs, PIIdentityMapping rhs)
        {
            if (object.ReferenceEquals(lhs, null))
                return (!object.ReferenceEquals(rhs, null));

            return (!lhs.Equals(rhs));
        }

        /// <summary>
        /// Determines whether one PIIdentityMapping is less than another.
        /// </summary>
        /// <param name="lhs">The left hand side object.</param>
        /// <param name="rhs">The right hand side object</param>
        /// <returns><code>true</code> if the left hand side is less than the right hand side; otherwise <code>false</code>.</returns>
        [DebuggerStepThrough]
        public static bool operator <(PIIdentityMapping lhs, PIIdentityMapping rhs)
        {
            // Null sorts before any non-null mapping, which matches CompareTo returning 1 when the
            // argument is null.
            if (object.ReferenceEquals(lhs, null))
                return (!object.ReferenceEquals(rhs, null));

            return (((IComparable<PIIdentityMapping>)lhs).CompareTo(rhs) < 0);
        }

        /// <summary>
        /// Determines whether one PIIdentityMapping is less than or equal to another.
        /// </summary>
        /// <param name="lhs">The left hand side object.</param>
        /// <param name="rhs">The right hand side object</param>
        /// <returns><code>true</code> if the left hand side is less than or equal to the right hand side; otherwise <code>false</code>.</returns>
        [DebuggerStepThrough]
        public static bool operator <=(PIIdentityMapping lhs, PIIdentityMapping rhs)
        {
            // Null is less than or equal to everything, including null.
            if (object.ReferenceEquals(lhs, null))
                return (true);

            return (((IComparable<PIIdentityMapping>)lhs).CompareTo(rhs) <= 0);
        }


        /// <summary>
        /// Determines whether one PIIdentityMapping is greater than another.
        /// </summary>
        /// <param name="lhs">The left hand side object.</param>
        /// <param name="rhs">The right hand side object</param>
        /// <returns><code>true</code> if the left hand side is greater than the right hand side; otherwise <code>false</code>.</returns>
        [DebuggerStepThrough]
        public static bool operator >(PIIdentityMapping lhs, PIIdentityMapping rhs)
        {
            // Null is never greater than anything.
            if (object.ReferenceEquals(lhs, null))
                return (false);

            return (((IComparable<PIIdentityMapping>)lhs).CompareTo(rhs) > 0);
        }

        /// <summary>
        /// Determines whether one PIIdentityMapping is greater than or equal to another.
        /// </summary>
        /// <param name="lhs">The left hand side object.</param>
        /// <param name="rhs">The right hand side object</param>
        /// <returns><code>true</code> if the left hand side is greater than or equal to the right hand side; otherwise <code>false</code>.</returns>
        [DebuggerStepThrough]
        public static bool operator >=(PIIdentityMapping lhs, PIIdentityMapping rhs)
        {
            // A null left operand is >= only another null, since null sorts first.
            if (object.ReferenceEquals(lhs, null))
                return (object.ReferenceEquals(rhs, null));

            return (((IComparable<PIIdentityMapping>)lhs).CompareTo(rhs) >= 0);
        }

        #endregion Operator overloading

        #region Import/Export related methods
        /// <summary>
        /// Returns the csv columns, including all the properties that need to be serialized
        /// </summary>
        /// <returns>AFCsvColumns with all the necessary columns.</returns>
        internal static AFCsvColumns GetCsvColumns()
        {
            // The required columns come from PIIdentity, so both types share the same leading
            // layout; the optional columns are only appended when that list exists.
            AFCsvColumns columns = GetRequiredCsvColumns();
            if (columns != null)
            {
                // Error column is not required, add it as a nice extra column
                columns.Add(new AFCsvColumn(false,
                                                string.Empty,
                                                "Error",
                                                Properties.Resources.CSVCOL_DESC_ERRORS,
                                                typeof(Exception),
                                                typeof(String)));

                Type type = typeof(PIIdentityMapping);

                // add property specific ones
                columns.Add(new AFCsvColumn(false,
                                                string.Empty,
                                                "NewName",
                                                Properties.Resources.CSVCOL_DESC_NEWNAME,
                                                type,
                                                typeof(String)));
                columns.Add(new AFCsvColumn(false,
                                                string.Empty,
                                                "UniqueID",
                                                Properties.Resources.CSVCOL_DESC_PIIdentityMapping_ID,
                                                type,
                                                typeof(int)));
                columns.Add(new AFCsvColumn(false,
                                                string.Empty,
                                                CSV_DESCRIPTION_COL,
                                                Properties.Resources.CSVCOL_DESC_DESCRIPTION,
                                                type,
                                                typeof(String)));
                columns.Add(new AFCsvColumn(false,
                                                string.Empty,
                                                CSV_MAPPEDIDENTITY_COL,
                                                Properties.Resources.CSVCOL_DESC_PIIdentityMapping_Identity,
                                                type,
                                                typeof(bool)));
                columns.Add(new AFCsvColumn(false,
                                                string.Empty,
                                                CSV_ACCOUNTNAME_COL,
                                                Properties.Resources.CSVCOL_DESC_PIIdentityMapping_PrincipalName,
                                                type,
                                                typeof(bool)));
                columns.Add(new AFCsvColumn(false,
                                                string.Empty,
                                                CSV_ISENABLED_COL,
                                                Properties.Resources.CSVCOL_DESC_PIIdentityMapping_IsEnabled,
                                                type,
                                                typeof(bool)));

                // The column set is tagged with the mapping type so that import can tell which
                // kind of object each row describes.
                columns.SetType(type);
            }
            return columns;
        }
        internal static AFCsvColumns GetRequiredCsvColumns()
        {
            return PIIdentity.GetRequiredCsvColumns();
           
        }

        /// <summary>
        /// Column names for fields shared with and PIMapping
        /// </summary>
        internal const string CSV_ACCOUNTNAME_COL = "MappingAccountName";

        private const string CSV_DESCRIPTION_COL = "Description";

        private const string CSV_ISENABLED_COL = "IsEnabled";

        /// <summary>
        /// Column name for the Mapping's Identity field.
        /// </summary>
        internal const string CSV_MAPPEDIDENTITY_COL = "MappingIdentity";

        /// <summary>
        /// A new dictionary is built on every access, so callers can change their copy freely.
        /// Header lookup ignores case, so "description" matches "Description".
        /// </summary>
        internal static Dictionary<string, string> /* key = header name, value = property name */ CSVHeaderToPropertyMap
        {
            get
            {
                return new Dictionary<String, String>(StringComparer.OrdinalIgnoreCase) {
                    {"Name",                            Properties.NonTranslatable.PIIDENTITYMAPPING_PropertyName_Name},
                    {"UniqueID",                        Properties.NonTranslatable.PIIDENTITYMAPPING_PropertyName_ID},
                    {CSV_DESCRIPTION_COL,               Properties.NonTranslatable.PIIDENTITYMAPPING_PropertyName_Description},
                    {CSV_MAPPEDIDENTITY_COL,            Properties.NonTranslatable.PIIDENTITYMAPPING_PropertyName_Identity},
                    {CSV_ACCOUNTNAME_COL,               Properties.NonTranslatable.PIIDENTITYMAPPING_PropertyName_PrincipalName},
                    {CSV_ISENABLED_COL,                 Properties.NonTranslatable.PIIDENTITYMAPPING_PropertyName_IsEnabled},
                };
            }
        }

        internal static void ExportBuildList(AFExportInfo exportInfo, IEnumerable<PIIdentityMapping> idMapList)
        {
            // A null export info or list is ignored silently instead of throwing.
            if (exportInfo != null && idMapList != null)
            {
                // Add the PIItem to the AFExportInfo
                exportInfo.AddToPIIdentityMappingExportList(idMapList);
            }
        }

        /// <summary>
        /// Internal Method for adding the PIIdentityMapping to the AFExportInfo for batch export.
        /// </summary>
        /// <param name="exportInfo">The AFExportInfo that this item needs to be added to.</param>
        /// <returns><code>true</code> if the item was added to the export list.</returns>
        internal bool ExportBuildList(AFExportInfo exportInfo)
        {
            if (exportInfo != null)
            {
                // Add the PIItem to the AFExportInfo
                if (exportInfo.AddToPIIdentityMappingExportList(this))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Internal Method for exporting a PIIdentityMapping.
        /// </summary>
        /// <param name="exportInfo">The AFExportInfo object that contains the information to use.</param>
        /// <returns>The error number for the export if there was an error.</returns>
        internal int Export(AFExportInfo exportInfo)
        {
            return PIIdentity.Export(this.Server, exportInfo, this, this.Name, AFIdentity.PIIdentityMapping, "PIIdentityMapping");
        }

        /// <summary>
        /// Internal method for Importing a PIIdentityMapping
        /// </summary>
        /// <param name="values">Dictionary of name/value pairs.</param>
        /// <param name="newnameHeader">Header name for the new name field when importing.</param>
        internal void ImportNodeUpdate(Dictionary<string, string> values, string newnameHeader = null)
        {
            String value;

            if (!String.IsNullOrEmpty(newnameHeader))
            {
                // A blank NewName cell leaves the name as it is instead of failing the Name
                // setter.
                if (values.TryGetValue(newnameHeader, out value) &&
                    !String.IsNullOrWhiteSpace(value))
                {
                    this.Name = value;
                }
            }

            // The account cannot be changed by import; any value that differs except in case
            // aborts the row before later fields are applied. A Name change made above is kept,
            // because it has already been applied.
            if (values.TryGetValue(CSV_ACCOUNTNAME_COL, out value) &&
                !String.Equals(PrincipalName, value, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException(Properties.Resources.ERR_PI_ImportCannotChangeAccount
                                                .FormatString(Name, PrincipalName, value));
            }

            // An empty MappingIdentity cell reaches the Identity setter and throws, whereas an
            // empty Description cell clears the description.
            if (values.TryGetValue(CSV_MAPPEDIDENTITY_COL, out value))
            {
                this.Identity = value;
            }

            if (values.TryGetValue(CSV_DESCRIPTION_COL, out value))
            {
                this.Description = value;
            }

            if (values.TryGetValue(CSV_ISENABLED_COL, out value))
            {
                // An empty IsEnabled cell keeps the current value; any other text must be "true"
                // or "false" (case-insensitive), or Boolean.Parse throws FormatException.
                if (!String.IsNullOrEmpty(value))
                {
                    this.IsEnabled = Boolean.Parse(value);
                }
            }

            // All edits from the row are saved together at the end, so an exception earlier in the
            // method skips the save.
            this.CheckIn();
        }

        #endregion Import/Export related methods
    }
}
