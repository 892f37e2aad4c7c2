/*
 * Gives each AF object a Guid ID, an object context fixed at construction, and abstract storage
 * hooks that each subclass fills in for identity, deleted flag and security rights. The
 * constructors choose that context from the parent collection and a query date: an object whose
 * date differs from its database's gets a context bound to the database found for that date. The
 * other members are shared static helpers. They cover numeric conversion that never throws, string
 * and byte-array validation that throws ArgumentException with resource messages, and null/deleted
 * checks that return an item's system, database or ID. They also cover GUID creation through
 * AFGuid, checks that a passed system or database matches an object, the required CSV columns with
 * the XML and CSV column names, and a lookup from a Type to its AFIdentity.
 */
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace OSIsoft.AF
{
    /// <summary>
    /// Base class for most AFSDK objects.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{Identity} {GetMyName()} {ID}")]
    public abstract partial class AFObject : IComparable<AFObject>, IComparable, IEquatable<AFObject>, ISerializable, IPIPersist
    {
        #region Constructors

        /// <summary>
        /// Only stores the ID and leaves ObjectContext unassigned (null), so objects built through
        /// this overload alone have no context until something inside the class sets one.
        /// </summary>
        internal AFObject(Guid id)
        {
            _id = id;
        }

        /// <summary>
        /// The query date comes from AFVersion.GetQueryDate on the parent collection. It is
        /// computed before the three-argument constructor runs its null check on that collection.
        /// </summary>
        internal AFObject(AFCollection parentCollection, Guid id)
            : this(parentCollection, id, Asset.AFVersion.GetQueryDate(parentCollection))
        {
        }

        /// <summary>
        /// this(id) runs first, so _id is already set when the null check below throws.
        /// </summary>
        internal AFObject(AFCollection parentCollection, Guid id, AFTime queryDate)
            : this(id)
        {
            // A null parent collection is rejected because every branch below stores the
            // collection, or wraps it, as the object's context.
            if (parentCollection == null)
            {
                throw new ArgumentNullException("parentCollection");
            }

            // A database object never gets a dated context of its own, nor does any object whose
            // collection has no database; both simply use the collection as context.
            if (parentCollection.MyDatabase != null && !(this is AFDatabase))
            {
                // Do we need to set up an ObjectContext?
                if (queryDate != parentCollection.MyDatabase.QueryDate)
                {
                    // The requested date differs from the date the owning database was opened for.
                    // The object is therefore tied to the database instance that FindDatabase
                    // returns for that date, paired with the parent collection. For example, if
                    // the database is at its own query date and the collection asks for an earlier
                    // date, the object lives in the context of the earlier-dated database.
                    this.ObjectContext = new AFDatabaseObjectContext(parentCollection.MyDatabase.FindDatabase(queryDate, false), parentCollection);
                }
                else
                {
                    // Same date as the owning database, so the parent collection itself serves as
                    // the context and no wrapper is created.
                    this.ObjectContext = parentCollection;
                }
            }
            else
            {
                this.ObjectContext = parentCollection;
            }
        }
        #endregion

        #region Object sub-types

        /// <summary>
        /// Each concrete subclass reports which kind of AF object it is. TypeToIdentity below maps
        /// CLR types to the same AFIdentity values.
        /// </summary>
        internal abstract AFIdentity StorageForIdentity
        {
            get;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The constructors overwrite this, so Guid.Empty remains only if a subclass path never
        /// passes an ID.
        /// </summary>
        private Guid _id = Guid.Empty;

        /// <summary>
        /// Subclasses keep the deleted flag in their own storage; this base class only declares
        /// access to it.
        /// </summary>
        internal abstract bool StorageForIsDeleted
        {
            get;
            set;
        }

        /// <summary>
        /// The private setter means only code inside AFObject can assign the context. Within this
        /// class the constructors are the only assignments, and the value does not change
        /// afterwards.
        /// </summary>
        internal IAFObjectContext ObjectContext { get; private set; }

        /// <summary>
        /// Objects without a name keep this default. The getter returns the default (empty) name and
        /// the setter ignores the value.
        /// </summary>
        internal virtual AFName StorageForName
        {
            get
            {
                return default;
            }

            set
            {
            }
        }

        /// <summary>
        /// Security rights are stored per subclass, and both reading and writing go through the
        /// subclass.
        /// </summary>
        internal abstract AFBasicSecurityRights StorageForBasicSecurityRights
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Subclasses decide how a proposed name is checked against the other members of their
        /// parent collection.
        /// </summary>
        protected abstract void ValidateNameInParentCollection(string newName);

        /// <summary>
        /// Subclasses update their parent collection's name lookup when an item is renamed. The
        /// force and inLoad flags are passed through for the subclass to interpret.
        /// </summary>
        protected abstract void ChangeItemName(string oldName, string newName, bool force, bool inLoad);

        /// <summary>
        /// Return Empty if the string is null.
        /// </summary>
        /// <param name="theString">A possibly null string.</param>
        /// <returns>The possibly null string that was passed in if it is not null; otherwise, returns Empty.</returns>
        [DebuggerStepThrough]
        internal static string NonNullString(string theString)
        {
            if (theString == null)
            {
                return String.Empty;
            }

            return theString;
        }

        /// <summary>
        /// Any exception from the conversion (bad format, overflow, unsupported type) is swallowed,
        /// and the method returns false with result 0. A null value converts to 0 and returns true.
        /// A double is rounded to the nearest even integer, so 2.5 gives 2 and 3.5 gives 4. The
        /// string "12" gives 12.
        /// </summary>
        internal static bool TryConvertToInt32(object value, out int result)
        {
            try
            {
                result = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                return true;
            }
            catch
            {
                // not interested in handling errors here
            }

            // result is an out parameter and must be assigned on the failure path too; 0 is the
            // value callers see when false is returned.
            result = 0;
            return false;
        }

        /// <summary>
        /// Parsing uses the invariant culture, so the outcome does not depend on the machine's
        /// locale. A null string gives 0 and true. "12.5" or a value above long.MaxValue throws
        /// inside and returns false with result 0.
        /// </summary>
        internal static bool TryConvertToInt64(string value, out long result)
        {
            try
            {
                result = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                return true;
            }
            catch
            {
                // not interested in handling errors here
            }

            result = 0;
            return false;
        }

        /// <summary>
        /// The invariant culture makes "1.5" parse as 1.5 on every machine. A null string yields 0
        /// and true; unparsable text yields false and 0.
        /// </summary>
        internal static bool TryConvertToDouble(string value, out double result)
        {
            try
            {
                result = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                return true;
            }
            catch
            {
                // not interested in handling errors here
            }

            result = 0;
            return false;
        }

        /// <summary>
        /// Sets the referenced flag to true whatever it held before; there is no way to clear it
        /// through this method.
        /// </summary>
        internal static void SetBool(ref bool currentValue)
        {
            currentValue = true;
        }

        internal void ValidateDescription(string newValue)
        {

            // Descriptions may be up to 1000 characters and may not contain control characters.
            // Null or empty passes.
            this.ValidateString("Description", newValue, 1000);
        }

        internal void ValidateSearchableDescription(string newValue)
        {

            // Same check with a tighter 440-character limit. The reported parameter name is still
            // "Description", so the exception looks the same to callers as the 1000-character
            // case.
            this.ValidateString("Description", newValue, 440);
        }

        internal void ValidateConfigString(string newValue)
        {
            // The limit is int.MaxValue and control characters are not checked, so no string
            // length can exceed it and this call accepts every value, including ones with
            // newlines.
            this.ValidateString("ConfigString", newValue, int.MaxValue, false);
        }

        /// <summary>
        /// Ensure that the passed-in string is neither too long nor contains control chars
        /// </summary>
        /// <param name="newValue">The candidate string.</param>
        /// <param name="maxLength">The maximum allowed length.</param>
        /// <param name="checkForControlChars">True if we should check for control chars.</param>
        internal void ValidateString(string paramName, string newValue, int maxLength, bool checkForControlChars = true)
        {
            // Null and empty strings are always accepted, whatever the limit.
            if (String.IsNullOrEmpty(newValue))
            {
                return;
            }

            // The message shows at most the first 50 characters of the value, plus the limit and
            // actual length. A 1200-character description against the 1000 limit therefore reports
            // its first 50 characters, 1000 and 1200.
            if (newValue.Length > maxLength)
            {
                throw new ArgumentException(
                    AFSupport.FormatString(Properties.Resources.ERR_STRING_LENGTH_TOO_LONG,
                                           newValue.Substring(0, Math.Min(maxLength, 50)),
                                           maxLength,
                                           newValue.Length),
                    paramName);
            }

            // The scan stops at the first control character (tab, newline and the like, as judged
            // by Char.IsControl) and throws.
            if (checkForControlChars)
            {
                foreach (char c in newValue)
                {
                    if (Char.IsControl(c))
                    {
                        // This message holds the whole offending value and the object's
                        // friendly-name path from GetPath, but, unlike the length error, it sets
                        // no parameter name on the exception.
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_CONTROL_CHARACTER_NOT_ALLOWED_IN_STRING,
                                                                           newValue,
                                                                           this.GetPath(AFEncodeType.FriendlyName, null)));
                    }
                }
            }
        }

        /// <summary>
        /// Ensure that the passed-in string is neither too long nor contains control chars
        /// </summary>
        /// <param name="name">A string used in the Exception message.</param>
        /// <param name="newValue">The candidate string.</param>
        /// <param name="maxLength">The maximum allowed length.</param>
        internal static void ValidateString(string name, string paramName, string newValue, int maxLength, bool checkForControlChars)
        {
            // Static form, for callers without an AFObject instance; null or empty input is
            // accepted.
            if (String.IsNullOrEmpty(newValue))
            {
                return;
            }

            if (newValue.Length > maxLength)
            {
                // Unlike the instance overload, the message quotes the first maxLength characters
                // rather than at most 50. With a limit of 440 and an 800-character value, 440
                // characters appear in the message.
                throw new ArgumentException(
                    AFSupport.FormatString(Properties.Resources.ERR_STRING_LENGTH_TOO_LONG,
                                           newValue.Substring(0, maxLength), // Just take the maximum
                                           maxLength,
                                           newValue.Length),
                    paramName);
            }

            if (checkForControlChars)
            {
                foreach (char c in newValue)
                {
                    if (Char.IsControl(c))
                    {
                        // The context shown is the supplied name wrapped in single quotes, so a
                        // name of Foo appears as 'Foo', instead of an object path.
                        throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_CONTROL_CHARACTER_NOT_ALLOWED_IN_STRING,
                                                                           newValue, AFSupport.FormatString("'{0}'", name)));
                    }
                }
            }
        }

        /// <summary>
        /// Ensure that the serialized byte array is within the size threshold
        /// </summary>
        /// <param name="paramName">A string used in the Exception message.</param>
        /// <param name="orgValue">The original string.</param>
        /// <param name="newValue">The candidate serialized byte array.</param>
        /// <param name="maxLength">The maximum allowed length.</param>
        internal static void ValidateSerializedByteArray(string paramName, string orgValue, byte[] newValue, int maxLength = 1024)
        {
            // A null array passes, and so does an empty one, since its length 0 never exceeds the
            // limit.
            if (newValue == null)
            {
                return;
            }

            // The size test is on bytes, but the message shows the original string and the limit,
            // not the byte count. With the default 1024, a 1025-byte serialization is rejected.
            if (newValue.Length > maxLength)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_SERIALIZED_LENGTH_TOLONG, orgValue, maxLength), paramName);
            }
        }

        /// <summary>
        /// Wrapper for String.Format that always uses the invariant culture.
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <param name="args">The args.</param>
        /// <returns>Formatted string.</returns>
        [DebuggerStepThrough]
        internal static string InvariantCultureFormat(string format, params object[] args)
        {
            // With the invariant culture, a double 1.5 formatted through "{0}" always renders as
            // "1.5", regardless of the user's regional settings.
            return String.Format(
                CultureInfo.InvariantCulture,
                format,
                args);
        }

        /// <summary>
        /// Wrapper for String.Format that always uses the current culture.
        /// </summary>
        /// <param name="format">The format string.</param>
        /// <param name="args">The args.</param>
        /// <returns>Formatted string.</returns>
        [DebuggerStepThrough]
        internal static string CurrentCultureFormat(string format, params object[] args)
        {
            // Unlike InvariantCultureFormat, the output follows the thread's current culture, so
            // the same 1.5 may render as "1,5" on some machines.
            return String.Format(
                CultureInfo.CurrentCulture,
                format,
                args);
        }

        /// <summary>
        /// Checks that the item is neither null nor deleted and returns its PISystem.
        /// </summary>
        /// <param name="paramName">The parameter name.</param>
        /// <param name="item">The item which might have a null or deleted database.</param>
        /// <returns>Returns the PISystem.</returns>
        [DebuggerStepThrough]
        internal static PISystem GetPISystem(string paramName, AFObject item)
        {
            // The item is dereferenced only after CheckNullOrDeleted returns, so the property read
            // never happens on an item that failed the check.
            CheckNullOrDeleted(paramName, item);

            return item.PISystem;
        }

        /// <summary>
        /// Checks that the item is neither null nor deleted and returns its database.
        /// </summary>
        /// <param name="paramName">The parameter name.</param>
        /// <param name="item">The item which might have a null or deleted database.</param>
        /// <returns>Returns the AFDatabase.</returns>
        [DebuggerStepThrough]
        internal static AFDatabase GetAFDatabase(string paramName, AFObject item)
        {
            // Same order as GetPISystem: check first, then read MyDatabase.
            CheckNullOrDeleted(paramName, item);

            return item.MyDatabase;
        }

        /// <summary>
        /// Checks that the item is neither null nor deleted and returns its ID.
        /// </summary>
        /// <param name="paramName">The parameter name.</param>
        /// <param name="item">The item which might be null or deleted.</param>
        /// <returns>Returns the item ID.</returns>
        [DebuggerStepThrough]
        internal static Guid GetID(string paramName, AFObject item)
        {
            // Same order again; the ID is read only after the check.
            CheckNullOrDeleted(paramName, item);

            return item.ID;
        }

        /// <summary>
        /// This variant checks the item before the GUID is made, so a null item reaches
        /// CheckNullOrDeleted instead of being tolerated as in the overload below.
        /// </summary>
        internal static Guid NewGuid(string paramName, AFObject item, AFIdentity identity)
        {
            CheckNullOrDeleted(paramName, item);

            return item.NewGuid(identity);
        }

        /// <summary>
        /// A null item is allowed here: AFGuid.NewGuid is called with a null system instead of the
        /// item's PISystem.
        /// </summary>
        internal static Guid NewGuid(AFObject item, AFIdentity identity)
        {
            if (item == null)
            {
                // With no item there is no system to pass, so null stands in its place.
                return AFGuid.NewGuid(identity, null);
            }

            return item.NewGuid(identity);
        }

        /// <summary>
        /// The ID changes only when AFGuid.UpdateGuid reports true, using this object's system and
        /// identity. Otherwise the current ID is kept unchanged.
        /// </summary>
        internal void UpdateGuid()
        {
            Guid guid;
            if (AFGuid.UpdateGuid(this.PISystem, this.Identity, out guid))
            {
                this.ID = guid;
            }
        }

        /// <summary>
        /// The identity passed in may differ from this object's own, for example when the object is
        /// making an ID for a child, while the system is always this object's.
        /// </summary>
        internal Guid NewGuid(AFIdentity identity)
        {
            return AFGuid.NewGuid(identity, this.PISystem);
        }

        /// <summary>
        /// Unlike NewGuid, this uses the object's own identity and no caller-supplied one.
        /// </summary>
        internal Guid NewVersionGuid()
        {
            return AFGuid.NewVersionGuid(this.PISystem, this.Identity);
        }

        /// <summary>
        /// Check to make sure that the system parameter and the object passed in are consistent.
        /// </summary>
        internal static void VerifySystemParameter<TParam>(string paramName, PISystem system, TParam paramObj, bool checkAddedToCollection = false) where TParam : AFObject
        {
            // Nothing to compare when either side is null, so the method returns without error.
            if ((paramObj == null) || (system == null))
            {
                return;
            }

            // Without checkAddedToCollection, an object not yet in a system passes; the check
            // below is reached only when the flag is true.
            if ((paramObj.PISystem == null) && (!checkAddedToCollection)) // PISystem is only null if we're not added to a database
            {
                return;
            }

            if (paramObj.PISystem == null)
            {
                // The caller required the object to be added first, and it has no system, so the
                // error asks for it to be added to a collection.
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_MUST_ADD_TO_COLLECTION, paramObj.FriendlyName(true, false)), paramName);
            }

            // Both systems are known here; they are compared with the != operator, and a mismatch
            // names both systems in the message.
            if (paramObj.PISystem != system)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_SYSTEM_DOES_NOT_MATCH, paramObj.FriendlyName(true, false), paramObj.PISystem.Name, system.Name), paramName);
            }
        }

        /// <summary>
        /// Check to make sure that the database parameter and the object passed in are consistent.
        /// </summary>
        internal static void VerifyDatabaseParameter<TParam>(
            string paramName,
            AFDatabase database,
            TParam paramObj,
            bool checkAddedToCollection = false)
            where TParam : AFObject
        {
            // Unlike VerifySystemParameter, a null database does not return early here. With
            // checkAddedToCollection true, a parameter object that has no database is still
            // rejected.
            if (paramObj == null)
            {
                return;
            }

            // An object outside any database passes only when the caller did not ask for the
            // added-to-collection check.
            if (paramObj.MyDatabase == null)
            {
                if (!checkAddedToCollection)
                {
                    return;
                }
            }

            // Reached with a null MyDatabase only when checkAddedToCollection is true.
            if (paramObj.MyDatabase == null)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_MUST_ADD_TO_COLLECTION, paramObj.FriendlyName(true, false)), paramName);
            }

            // The database comparison is skipped when no database was passed, so then the method
            // only ensures that the object belongs to some database.
            if (database != null &&
                paramObj.MyDatabase != database)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_DATABASE_DOES_NOT_MATCH, paramObj.FriendlyName(true, false), paramObj.MyDatabase.Name, database.Name), paramName);
            }
        }

        /// <summary>
        /// Builds the columns every CSV export needs, in this order: Selected(x), Parent (only when
        /// includeParentCol is true), Name, ObjectType. That gives four columns, or three without
        /// the parent column. The header texts match CSV_SELECTED_COL, CSV_PARENT_COL, CSV_NAME_COL
        /// and CSV_IDENTITY_COL below.
        /// </summary>
        internal static AFCsvColumns GetRequiredCsvColumns(bool includeParentCol = true)
        {
            AFCsvColumns csvCols = new AFCsvColumns();

            if (csvCols != null)
            {
                // The selected column is typed bool, while Parent and Name are string and
                // ObjectType is AFIdentity, so importers can convert each cell to its declared
                // type.
                csvCols.Add(new AFCsvColumn(
                                 true,
                                 String.Empty,
                                 "Selected(x)",
                                 Properties.Resources.CSVCOL_DESC_SELECTED,
                                 typeof(AFObject),
                                 typeof(bool)));

                // parent column 
                if (includeParentCol)
                {
                    csvCols.Add(new AFCsvColumn(
                                    true,
                                    String.Empty,
                                    "Parent",
                                    Properties.Resources.CSVCOL_DESC_PARENT,
                                    typeof(AFObject),
                                    typeof(string)));
                }

                // name column
                csvCols.Add(new AFCsvColumn(
                                 true,
                                 String.Empty,
                                 "Name",
                                 Properties.Resources.CSVCOL_DESC_NAME,
                                 typeof(AFObject),
                                 typeof(string)));

                // identity column
                csvCols.Add(new AFCsvColumn(
                                true,
                                String.Empty,
                                "ObjectType",
                                Properties.Resources.CSVCOL_DESC_IDENTITY,
                                typeof(AFObject),
                                typeof(AFIdentity)));
            }

            // A fresh collection is returned on each call, so callers may add their own columns
            // without affecting other callers.
            return csvCols;
        }
        #endregion

        #region Strings for all XML parsing
        /// <summary>
        /// Element and attribute names shared by the XML import and export code.
        /// </summary>
        internal const string XML_IDENTITY_COL = "Identity";
        internal const string XML_TYPE_ATTR = "type";
        internal const string XML_REFERENCE_TYPE_ATTR = "ReferenceType";
        internal const string XML_DEFAULT_ATTR = "default";
        internal const string XML_MAPPING = "Mapping";
        internal const string XML_OPERATION_ATTR = "operation";
        /// <summary>
        /// Values of the operation attribute above.
        /// </summary>
        internal const string XML_OPERATION_DELETE = "delete";
        internal const string XML_OPERATION_REMOVE = "remove";
        internal const string XML_OPERATION_REPLACE = "replace";
        internal const string XML_OPERATION_CREATECONFIG = "createconfig";
        internal const string XML_REF = "Ref";
        internal const string XML_REMOVED_REF = "RemovedRef";

        internal const string XML_ID_COL = "id";
        internal const string XML_NAME_COL = "Name";
        internal const string XML_TEMPLATE_COL = "Template";
        internal const string XML_TYPE_COL = "Type";
        internal const string XML_VALUE_COL = "Value";
        internal const string XML_ITEM_COL = "Item";
        #endregion

        #region Strings for all CSV parsing

        /// <summary>
        /// Column headers recognized in CSV files; several have alternate spellings that are
        /// accepted as the same column.
        /// </summary>
        internal const string CSV_NAME_COL = "Name";
        internal const string CSV_SELECTED_COL = "Selected(x)";
        /// <summary>
        /// The three spellings after Selected(x) are alternates for the same selection column: a
        /// short form and versions with a space before "(x)".
        /// </summary>
        internal const string CSV_SELECTED_COL_SHORT = "Select(x)";
        internal const string CSV_SELECTED_COL_WITHSPACE = "Selected (x)";
        internal const string CSV_SELECTED_COL_SHORT_WITHSPACE = "Select (x)";
        internal const string CSV_PARENT_COL = "Parent";
        internal const string CSV_IDENTITY_COL = "ObjectType";   // formally: TypeName
        /// <summary>
        /// The comments on the following constants mark which columns are optional in import and
        /// export.
        /// </summary>
        internal const string CSV_PARENT_UNIQUEID_COL = "ParentUniqueID"; // an optional new column for import/export
        internal const string CSV_NEW_NAME_COL = "NewName"; // an optional new column for import/export rename
        internal const string CSV_UNIQUEID_COL = "UniqueID"; // an optional new column for import/export UniqueID
        internal const string CSV_REF_TYPE_COL = "ReferenceType"; // an optional new column for import/export ReferenceType
        internal const string CSV_CATEGORIES_COL = "Categories"; // an optional new column for import/export Categories
        internal const string CSV_REFERENCE = "Reference"; // a value for the import/export command
        internal const string CSV_NEW_PARENT_COL = "NewParent";
        internal const string CSV_ERRORS_COL = "Error";

        private static StringDictionary _csvColNameDictionary;

        #endregion

        /// <summary>
        /// Find the object given an identity and an id.
        /// </summary>
        /// <param name="targetDB">target database</param>
        /// <param name="identity">the identity of the object</param>
        /// <param name="id">the object ID</param>
        /// <param name="versionID">the version ID</param>
        /// <param name="queryDate">the query date</param>
        /// <param name="fullLoad">true if we need to load the object if it isn't already loaded</param>
        /// <returns>the object or null</returns>
        internal static AFObject FindObjectInDatabaseByID(AFDatabase targetDB, AFIdentity identity, Guid id, Guid versionID, AFTime queryDate, bool fullLoad)
        {
            // The lookup by identity and ID may find an object anywhere. It is returned only when
            // its database equals targetDB; a null item, or one with a null database, yields null
            // through the null-conditional chain.
            AFObject item = FindObjectByID(targetDB, identity, id, versionID, queryDate, fullLoad);

            if (item?.MyDatabase?.Equals(targetDB) == true)
            {
                return item;
            }

            return null;
        }

        /// <summary>
        /// Matching uses exact Type equality, so a type derived from a listed type is not
        /// recognized unless it is listed itself. The first matching branch wins, and a null
        /// objType falls through to Unknown.
        /// </summary>
        internal static AFIdentity TypeToIdentity(Type objType)
        {
            if (objType == typeof(Modeling.AFModel))
            {
                return AFIdentity.Model;
            }
            else if (objType == typeof(Asset.AFElement))
            {
                return AFIdentity.Element;
            }
            else if (objType == typeof(PISystem))
            {
                return AFIdentity.System;
            }
            else if (objType == typeof(PISystems))
            {
                return AFIdentity.Systems;
            }
            else if (objType == typeof(PI.PIServer))
            {
                return AFIdentity.PIServer;
            }
            else if (objType == typeof(PI.PIPoint))
            {
                return AFIdentity.PIPoint;
            }
            else if (objType == typeof(UOMDatabase))
            {
                return AFIdentity.UOMDatabase;
            }
            else if (objType == typeof(UOM))
            {
                return AFIdentity.UOM;
            }
            else if (objType == typeof(UOMs))
            {
                return AFIdentity.UOMs;
            }
            else if (objType == typeof(UOMBaseClass))
            {
                return AFIdentity.UOMBaseClass;
            }
            else if (objType == typeof(UOMBaseClasses))
            {
                return AFIdentity.UOMBaseClasses;
            }
            else if (objType == typeof(UOMClass))
            {
                return AFIdentity.UOMClass;
            }
            else if (objType == typeof(UOMClasses))
            {
                return AFIdentity.UOMClasses;
            }
            else if (objType == typeof(UOMGroup))
            {
                return AFIdentity.UOMGroup;
            }
            else if (objType == typeof(UOMGroups))
            {
                return AFIdentity.UOMGroups;
            }
            else if (objType == typeof(AFDatabase))
            {
                return AFIdentity.Database;
            }
            else if (objType == typeof(AFDatabases))
            {
                return AFIdentity.Databases;
            }
            else if (objType == typeof(Analysis.AFAdjustment))
            {
                return AFIdentity.Adjustment;
            }
            else if (objType == typeof(Analysis.AFAdjustments))
            {
                return AFIdentity.Adjustments;
            }
            else if (objType == typeof(Analysis.AFAnalysis))
            {
                return AFIdentity.Analysis;
            }
            else if (objType == typeof(Analysis.AFAnalyses))
            {
                return AFIdentity.Analyses;
            }
            else if (objType == typeof(Analysis.AFAnalysisRule))
            {
                return AFIdentity.AnalysisRule;
            }
            else if (objType == typeof(Analysis.AFAnalysisRules))
            {
                return AFIdentity.AnalysisRules;
            }
            else if (objType == typeof(Analysis.AFAnalysisService))
            {
                return AFIdentity.AnalysisService;
            }
            else if (objType == typeof(Analysis.AFAnalysisTemplate))
            {
                return AFIdentity.AnalysisTemplate;
            }
            else if (objType == typeof(Analysis.AFAnalysisTemplates))
            {
                return AFIdentity.AnalysisTemplates;
            }
            else if (objType == typeof(Asset.AFAttribute))
            {
                return AFIdentity.Attribute;
            }
            else if (objType == typeof(Asset.AFAttributeList))
            {
                return AFIdentity.AttributeList;
            }
            else if (objType == typeof(Asset.AFAttributes))
            {
                return AFIdentity.Attributes;
            }
            else if (objType == typeof(Asset.AFAttributeTemplate))
            {
                return AFIdentity.AttributeTemplate;
            }
            else if (objType == typeof(Asset.AFAttributeTemplates))
            {
                return AFIdentity.AttributeTemplates;
            }
            else if (objType == typeof(Asset.AFBaseElements))
            {
                return AFIdentity.BaseElements;
            }
            else if (objType == typeof(Analysis.AFCase))
            {
                return AFIdentity.Case;
            }
            else if (objType == typeof(Collective.AFCollective))
            {
                return AFIdentity.Collective;
            }
            else if (objType == typeof(Collective.AFCollectiveMember))
            {
                return AFIdentity.CollectiveMember;
            }
            else if (objType == typeof(Collective.AFCollectiveMembers))
            {
                return AFIdentity.CollectiveMembers;
            }
            else if (objType == typeof(Modeling.AFConnection))
            {
                return AFIdentity.Connection;
            }
            else if (objType == typeof(Modeling.AFConnections))
            {
                return AFIdentity.Connections;
            }
            else if (objType == typeof(AFContact))
            {
                return AFIdentity.Contact;
            }
            else if (objType == typeof(Asset.AFDataReference))
            {
                return AFIdentity.DataReference;
            }
            else if (objType == typeof(Notification.AFDeliveryChannel))
            {
                return AFIdentity.DeliveryChannel;
            }
            else if (objType == typeof(Notification.AFDeliveryFormat))
            {
                return AFIdentity.DeliveryFormat;
            }
            else if (objType == typeof(Notification.AFDeliveryFormats))
            {
                return AFIdentity.DeliveryFormats;
            }
            else if (objType == typeof(Asset.AFElements))
            {
                return AFIdentity.Elements;
            }
            else if (objType == typeof(Asset.AFElementTemplate))
            {
                return AFIdentity.ElementTemplate;
            }
            else if (objType == typeof(Asset.AFElementTemplates))
            {
                return AFIdentity.ElementTemplates;
            }
            else if (objType == typeof(Asset.AFEnumerationSet))
            {
                return AFIdentity.EnumerationSet;
            }
            else if (objType == typeof(Asset.AFEnumerationSets))
            {
                return AFIdentity.EnumerationSets;
            }
            else if (objType == typeof(Asset.AFEnumerationValue))
            {
                return AFIdentity.EnumerationValue;
            }
            else if (objType == typeof(Modeling.AFLayer))
            {
                return AFIdentity.Layer;
            }
            else if (objType == typeof(Modeling.AFLayers))
            {
                return AFIdentity.Layers;
            }
            else if (objType == typeof(AFLibrary))
            {
                return AFIdentity.Library;
            }
            else if (objType == typeof(AFLibraries))
            {
                return AFIdentity.Libraries;
            }
            else if (objType == typeof(Notification.AFNotification))
            {
                return AFIdentity.Notification;
            }
            else if (objType == typeof(Notification.AFNotifications))
            {
                return AFIdentity.Notifications;
            }
            else if (objType == typeof(Notification.AFNotificationContact))
            {
                return AFIdentity.NotificationContact;
            }
            else if (objType == typeof(Notification.AFNotificationContacts))
            {
                return AFIdentity.NotificationContacts;
            }
            else if (objType == typeof(Notification.AFNotificationContactTemplate))
            {
                return AFIdentity.NotificationContactTemplate;
            }
            else if (objType == typeof(Notification.AFNotificationContactTemplates))
            {
                return AFIdentity.NotificationContactTemplates;
            }
            else if (objType == typeof(Notification.AFNotificationContent))
            {
                return AFIdentity.NotificationContent;
            }
            else if (objType == typeof(Notification.AFNotificationContents))
            {
                return AFIdentity.NotificationContents;
            }
            else if (objType == typeof(Notification.AFNotificationRule))
            {
                return AFIdentity.NotificationRule;
            }
            else if (objType == typeof(Notification.AFNotificationRules))
            {
                return AFIdentity.NotificationRules;
            }
            else if (objType == typeof(Notification.AFNotificationRuleSubscriber))
            {
                return AFIdentity.NotificationRuleSubscriber;
            }
            else if (objType == typeof(Notification.AFNotificationRuleSubscribers))
            {
                return AFIdentity.NotificationRuleSubscribers;
            }
            else if (objType == typeof(Notification.AFNotificationRuleTemplate))
            {
                return AFIdentity.NotificationRuleTemplate;
            }
            else if (objType == typeof(Notification.AFNotificationRuleTemplates))
            {
                return AFIdentity.NotificationRuleTemplates;
            }
            else if (objType == typeof(Notification.AFNotificationTemplate))
            {
                return AFIdentity.NotificationTemplate;
            }
            else if (objType == typeof(Modeling.AFPort))
            {
                return AFIdentity.Port;
            }
            else if (objType == typeof(Modeling.AFPorts))
            {
                return AFIdentity.Ports;
            }
            else if (objType == typeof(Asset.AFReferenceType))
            {
                return AFIdentity.ReferenceType;
            }
            else if (objType == typeof(Asset.AFReferenceTypes))
            {
                return AFIdentity.ReferenceTypes;
            }
            else if (objType == typeof(Analysis.AFResult))
            {
                return AFIdentity.Result;
            }
            else if (objType == typeof(Analysis.AFResults))
            {
                return AFIdentity.Results;
            }
            else if (objType == typeof(AFSecurityIdentity))
            {
                return AFIdentity.SecurityIdentity;
            }
            else if (objType == typeof(AFSecurityIdentities))
            {
                return AFIdentity.SecurityIdentities;
            }
            else if (objType == typeof(AFSecurityMapping))
            {
                return AFIdentity.SecurityMapping;
            }
            else if (objType == typeof(AFSecurityMappings))
            {
                return AFIdentity.SecurityMappings;
            }
            else if (objType == typeof(Asset.AFTable))
            {
                return AFIdentity.Table;
            }
            else if (objType == typeof(Asset.AFTables))
            {
                return AFIdentity.Tables;
            }
            else if (objType == typeof(Asset.AFTableConnection))
            {
                return AFIdentity.TableConnection;
            }
            else if (objType == typeof(Asset.AFTableConnections))
            {
                return AFIdentity.TableConnections;
            }
            else if (objType == typeof(Time.AFTimeRule))
            {
                return AFIdentity.TimeRule;
            }
            else if (objType == typeof(Time.AFTimeRules))
            {
                return AFIdentity.TimeRules;
            }
            else if (objType == typeof(AFTransfer))
            {
                return AFIdentity.Transfer;
            }
            else if (objType == typeof(EventFrame.AFEventFrame))
            {
                return AFIdentity.EventFrame;
            }
            else if (objType == typeof(Asset.AFBaseElement))
            {
                return AFIdentity.BaseElement;
            }
            else if (objType == typeof(Asset.AFBaseElements))
            {
                return AFIdentity.BaseElements;
            }
            else
            {
                // Any type not listed above, including null, maps to AFIdentity.Unknown instead of
                // throwing.
                return AFIdentity.Unknown;
            }
        }
    }
}
