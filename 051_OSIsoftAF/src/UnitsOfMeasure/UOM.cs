/*
 * Models a unit of measure that converts values to and from its reference unit and, through the
 * chain of references, to the canonical unit of its class. Each unit stores its reference ID and
 * either a factor and offset or a pair of formula strings. The derived canonical factor and offset
 * are computed lazily into an immutable DeferredMembers record and pushed down to dependent units
 * whenever a reference changes. Formula units are compiled on first use into in-memory methods,
 * kept in a static cache shared by all instances. Parsing of strings such as "12 m", group
 * mappings, XML and CSV export and import, and merging of incoming change records complete the
 * type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data.Measurement;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Search;
using OSIsoft.AF.Service;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UnitsOfMeasure
{
    /// <summary>
    /// Represents a unit of measure, such as feet.
    /// </summary>
    [Serializable()]
    public sealed class UOM : AFObject, IAFNamedObject, IAFObjectDescription, IComparable<UOM>
    {
        /// <summary>
        /// Guards creation of the shared formula cache: 0 means free and 1 means held.
        /// CompileFormula takes it with Interlocked.CompareExchange and releases it with
        /// Interlocked.Exchange.
        /// </summary>
        private static int _spinLock;
        /// <summary>
        /// Cache of compiled Evaluate methods shared by every UOM, keyed by the whole generated
        /// source text with case-insensitive comparison; it is created on first compile and locked
        /// on itself for reads and writes.
        /// </summary>
        private static Dictionary<string, MethodInfo> _allCompiledFormula;

        internal const string XML_ABBREVIATION_COL = "Abbreviation";
        internal const string XML_DESCRIPTION_COL = "Description";
        /// <summary>
        /// ID of the owning unit class; Class resolves it lazily and UpdateHeaderImplementation
        /// replaces it from incoming data.
        /// </summary>
        Guid _uomClassID;
        /// <summary>
        /// ID of the reference unit, Guid.Empty for a canonical unit; ResolveDeferredMembers looks
        /// it up in the database to rebuild the factor and offset.
        /// </summary>
        Guid _refUOMID;
        string _description;
        /// <summary>
        /// Stored abbreviation; when null or empty, the Abbreviation property falls back to Name.
        /// </summary>
        string _abbreviation;
        /// <summary>
        /// Multiplier from this unit to its reference unit; 1.0 means no scaling, and formula units
        /// hold 0.
        /// </summary>
        double _refFactor = 1.0;

        /// <summary>
        /// Cached class object, dropped and looked up again by ID when it is found deleted.
        /// </summary>
        UOMClass _uomClass;
        /// <summary>
        /// Computed canonical factor and reference unit, always replaced as a whole rather than
        /// edited; null until first resolved, or after an incoming reference or factor change.
        /// </summary>
        DeferredMembers _deferredMembers;
        /// <summary>
        /// Offsets and formula data, allocated only when an offset is non-zero or formulas are
        /// used, so most units keep this null and read zero defaults.
        /// </summary>
        UOMRareDataMembers _uomRareDataMembers;

        private const string XML_REFFORMULAFROM_COL = "RefFormulaFrom";
        private const string XML_REFFORMULATO_COL = "RefFormulaTo";
        private const string XML_REFFACTOR_COL = "RefFactor";
        private const string XML_REFOFFSET_COL = "RefOffset";
        private const string XML_FACTOR_COL = "Factor";
        private const string XML_OFFSET_COL = "Offset";
        internal const string XML_REFUOM_COL = "RefUOM";
        internal const string XML_CLASS_COL = "Class";
        internal const string XML_UOMMAPPING_COL = "UOMMapping";
        internal const string XML_UOMGROUP_ATTR = "UOMGroup";

        internal const string CSV_OBJECT_TYPE = "UOM";
        internal const string CSV_ORIGIN_COL = "Origin";
        /// <summary>
        /// Group mapping CSV columns are named by wrapping the group name in these, so group
        /// "Metric" gives the column "[Metric]"; ImportNodeUpdate strips them by position.
        /// </summary>
        private const string CSV_UOMMAPPING_PREFIX = "[";
        private const string CSV_UOMMAPPING_SUFFIX = "]";

        // private constructor
        private UOM(AFCollection parentCollection, Guid id, String name, bool inLoad)
            : base(parentCollection, id)
        {
            this.StorageForName = AFName.Create(this, name, inLoad);
        }

        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.UOM; }
        }
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal sealed override AFName StorageForName { get; set; }
        internal override bool StorageForIsDeleted { get; set; }
        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        /// <summary>
        /// Builds a candidate instance only to learn its PISystem and ID, then returns the instance
        /// the system manager already holds for that ID, so one object stands for each unit. The
        /// new candidate is returned only when there is no system or no cached match.
        /// </summary>
        internal static UOM Create(AFCollection parentCollection, Guid id, String name, bool inLoad)
        {
            UOM newObj = new UOM(parentCollection, id, name, inLoad);

            PISystem piSystem = newObj.PISystem;
            return piSystem?.Manager.FindObject<UOM>(AFTime.MaxValue, AFIdentity.UOM, newObj.ID) ?? newObj;
        }

        /// <summary>
        /// Same lookup as the other Create, but only a newly made instance is filled from the data
        /// record; a cached instance is returned as it is, without UpdateData.
        /// </summary>
        internal static UOM Create(AFCollection parentCollection, IdcObjectData data, IdcObjectHeader header)
        {
            UOM newObj = new UOM(parentCollection, header.UniqueID, header.Name, true);

            UOM find = newObj.PISystem?.Manager.FindObject<UOM>(AFTime.MaxValue, AFIdentity.UOM, newObj.ID);
            if (find != null)
                return find;

            newObj.UpdateData(data, header, false, true);
            return newObj;
        }

        /// <summary>
        /// Sets member values to the passed in values.  Internal use in the Load process prior to 1.0.
        /// Remains for compatibility reasons (AF 1.10).
        /// </summary>
        internal void Initialize(string abbreviation, UOM refUOM, UOMClass uomClass,
            double refFactor, double refOffset, string fromFormula, string toFormula)
        {
            _abbreviation = abbreviation;

            // A reference unit overrides the passed class with its own, so the unit always joins
            // the class of its reference.
            if (refUOM != null)
            {
                _refUOMID = refUOM.ID;
                uomClass = refUOM.Class;
            }

            if (uomClass != null)
            {
                _uomClassID = uomClass.ID;
                _uomClass = uomClass;
            }

            _refFactor = refFactor;
            // Rare members are created only when an offset or a formula must be stored; with
            // refOffset 0 and no formulas they stay unallocated and read as defaults.
            if (_uomRareDataMembers == null)
            {
                if (refOffset != 0.0 || !String.IsNullOrEmpty(fromFormula) || !String.IsNullOrEmpty(toFormula))
                    _uomRareDataMembers = new UOMRareDataMembers(); // only create if necessary
            }

            // These must be set before SetFactorAndOffset runs below, because it reads RefOffset
            // and IsFormula from them.
            if (_uomRareDataMembers != null)
            {
                _uomRareDataMembers.refOffset = refOffset;
                _uomRareDataMembers.refFormulaFrom = fromFormula;
                _uomRareDataMembers.refFormulaTo = toFormula;
            }

            // Set the Factor/Offset properties...
            SetFactorAndOffset(refUOM);
        }
        #region ICollectionLink implementation
        /// <summary>
        /// Name and abbreviation checks run only when adding to the database-wide UOM collection;
        /// any other parent collection goes straight to the base add, whose result is returned.
        /// </summary>
        internal override bool AddToCollection(AFCollection parentCollection)
        {
            // The collection holds the item already when it calls this: only another UOM of the name clashes.
            if (Equals(parentCollection, Database.UOMs) && !ReferenceEquals(Database.UOMs[Name], this))
            {
                String reason;
                // A failed check turns its reason text into an ArgumentException, so
                // base.AddToCollection is not reached.
                if (Database.UOMs.CheckNameAndAbbreviation(FriendlyName(true, false), Name, Abbreviation, out reason) == false)
                    throw new ArgumentException(reason);
            }

            return base.AddToCollection(parentCollection);
        }
        #endregion

        #region IComparable implementation
        /// <summary>
        /// Orders units by Name with current-culture, case-insensitive comparison; a null other
        /// sorts first because any unit compares greater than it.
        /// </summary>
        int IComparable<UOM>.CompareTo(UOM other)
        {
            if (other == null)
                return 1;
            return String.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }
        #endregion

        #region FindUOMs Support

        /// <summary>
        /// Finds the UOMs that match the specified parameters.
        /// </summary>
        /// <param name="database">The associated database.</param>
        /// <param name="query">The search query.</param>
        /// <param name="field">The UOM field(s) to search.</param>
        /// <param name="sortField">The UOM field to sort on.</param>
        /// <param name="sortOrder">Sort the results in ascending or descending order.</param>
        /// <param name="maxCount">The maximum number of objects to find.</param>
        /// <returns>A list of UOMs that match the specified parameters.</returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "database")]
        public static AFNamedCollectionList<UOM> FindUOMs(UOMDatabase database, string query, AFSearchField field, AFSortField sortField, AFSortOrder sortOrder, int maxCount)
        {
            // Throws for a null or deleted database; maxCount must be at least 1.
            AFObject.CheckNullOrDeleted("database", database);

            if (maxCount <= 0)
                throw new ArgumentOutOfRangeException(nameof(maxCount), maxCount, Properties.Resources.ERR_MUST_BE_GREATER_THAN_ZERO);

            dcUOM[] headers;
            // The proxy is disposed right after the single search call; only the returned headers
            // are kept and wrapped into a list bound to the database.
            using (var proxy = database.GetProxy(false))
            {
                headers = proxy.FindUOMs(query, field, sortField, sortOrder, maxCount);
            }
            return new AFNamedCollectionList<UOM>(AFIdentity.UOM, AFCollectionType.Many, database, headers);
        }
        #endregion

        /// <summary>
        /// Gets or sets the name of the unit of measure.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "uom")]
        [SuppressMessage("Microsoft.Usage","CA2241:ProvideCorrectArgumentsToFormattingMethods")]
        public string Name
        {
            [DebuggerStepThrough]
            get { return MyName; }
            set { MyName = value; }
        }

        /// <summary>
        /// Gets or sets a description for the unit of measurement.
        /// </summary>
        public string Description
        {
            [DebuggerStepThrough]
            get { return NonNullString(_description); }
            set
            {
                // Nothing happens when the value equals the current one; the getter turns a stored
                // null into an empty string, so the check compares against that.
                if (Description != value)
                {
                    ValidateDescription(value);

                    // InitEventItems starts collecting change events, and RaiseEventItems in the
                    // finally block raises them even when AutoCheckOut throws.
                    bool notify = InitEventItems();
                    try
                    {
                        // Checkout comes before the assignment, so the field changes only after
                        // AutoCheckOut returns without throwing.
                        AutoCheckOut(null, false, true, true, true);
                        _description = value;
                    }
                    finally
                    {
                        RaiseEventItems(notify);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the unit database that the UOM resides in.
        /// </summary>
        public UOMDatabase Database => PISystem.UOMDatabase;

        /// <summary>
        /// Gets or sets the abbreviation for the unit of measure.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "uom")]
        public string Abbreviation
        {
            [DebuggerStepThrough]
            get
            {
                // An unset abbreviation reads as the Name, so an empty abbreviation and one equal
                // to Name look the same to callers.
                if (String.IsNullOrEmpty(_abbreviation))
                    return Name;
                return NonNullString(_abbreviation);
            }
            set
            {
                // The value is trimmed before comparing, so " m " and "m" count as the same
                // abbreviation.
                value = AFSupport.TrimString(value);
                if (Abbreviation != value)
                {
                    // An empty or null value is rejected, with the column name as the parameter
                    // name, but only once it differs from the current one.
                    if (string.IsNullOrEmpty(value))
                        throw new ArgumentNullException(XML_ABBREVIATION_COL);
                    // The system's UomCaseSensitive feature decides whether abbreviations
                    // differing only in case are distinct; when the feature is absent, a case-only
                    // change skips the duplicate check.
                    bool caseInsensitive = PISystem.Supports(PISystemFeatures.UomCaseSensitive) == false;
                    String reason;
                    //PI is not case sensitive, so if only the case is different we don't need to do a duplicate check.
                    if (AFSupport.StringCompare(Abbreviation, value, caseInsensitive) == false
                        && AFSupport.StringCompare(Name, value, true) == false
                        && Database.UOMs.CheckAbbreviation(FriendlyName(true, false), value, out reason) == false)
                    {
                        // The duplicate check runs only when the value differs beyond case (per
                        // the flag above) and is not this unit's own Name ignoring case. Example:
                        // changing "M" to "m" on a case-insensitive system passes the inequality
                        // above but makes no lookup.
                        throw new ArgumentException(reason);
                    }

                    bool notify = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        // The old abbreviation is read before the field changes, so the
                        // collections can drop the entry under the old key and add it under the
                        // new one.
                        string oldName = Abbreviation;
                        _abbreviation = value;
                        ChangeItemAbbreviation(oldName);
                    }
                    finally
                    {
                        RaiseEventItems(notify);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the unit class that the unit of measure belongs to.
        /// </summary>
        public UOMClass Class
        {
            [DebuggerStepThrough]
            get
            {
                // A cached class that was deleted is discarded and looked up again by ID; if the
                // database has no class with that ID, null is returned and the lookup is retried
                // on the next read.
                if (_uomClass?.IsDeleted ?? false)
                    _uomClass = null;

                if (_uomClass == null)
                    _uomClass = Database.UOMClasses[_uomClassID];
                return _uomClass;
            }
        }

        /// <summary>
        /// Gets the origin of the UOM.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "uom")]
        public UOMOrigin Origin { get; private set; }

        /// <summary>
        /// Gets the factor to convert this unit into its canonical unit.
        /// </summary>
        public double Factor => ResolveDeferredMembers().Factor;

        /// <summary>
        /// Gets the offset to convert this unit into its canonical unit.
        /// </summary>
        public double Offset
        {
            // Resolving first makes sure the rare offset was recomputed for the current reference;
            // a unit without rare members has a canonical offset of 0.
            [DebuggerStepThrough]
            get { ResolveDeferredMembers(); return _uomRareDataMembers?.offset ?? 0.0; }
        }
        #region RefUOM and RefFactor

        /// <summary>
        /// Gets the reference unit of measure to this unit of measure.
        /// </summary>
        /// <remarks>
        /// The UOMs associated with a formula are always referenced against the Canonical UOM
        /// for the associated UOMClass.  In this case, the RefUOM will always return the
        /// Canonical UOM.
        /// </remarks>
        public UOM RefUOM => ResolveDeferredMembers().RefUom;

        /// <summary>
        /// Gets a value that, together with RefOffset whose default value is 0, converts
        /// the current unit into the canonical unit for the unit's UOMClass.
        /// </summary>
        /// <remarks>
        /// If both <see cref="OSIsoft.AF.UnitsOfMeasure.UOM.RefFormulaFrom"/> and <see cref="OSIsoft.AF.UnitsOfMeasure.UOM.RefFormulaTo"/>
        /// are null or empty, RefFactor specifies the multiplier to change from a UOM to the RefUOM.
        /// For example, if the Name is "kilometers" and the RefUOM.Name is "meters", then RefFactor would return 1000.  If both
        /// RefFormulaFrom and RefFormulaTo have values RefFactor returns 1.
        /// </remarks>
        public double RefFactor => _refFactor;

        /// <summary>
        /// Gets a value that, together with RefFactor whose default value is 1.0, converts
        /// the current unit into the canonical unit for the unit's UOMClass.
        /// </summary>
        /// <remarks>If both <see cref="OSIsoft.AF.UnitsOfMeasure.UOM.RefFormulaFrom"/> and <see cref="OSIsoft.AF.UnitsOfMeasure.UOM.RefFormulaTo"/>
        /// are null or empty, RefOffset specifies the offset to change from a UOM to the RefUOM.
        /// For example, calculating Fahrenheit into Kelvin has a RefFactor of 0.55556; the RefOffset in this case
        /// is -32 * 0.55556 or -17.77792.  If both RefFormulaFrom and RefFormulaTo have values RefOffset returns 0.</remarks>
        public double RefOffset => _uomRareDataMembers?.refOffset ?? 0.0;

        /// <summary>
        /// Gets an equation that converts this UOM to the RefUOM.
        /// </summary>
        /// <remarks>
        /// RefFormulaFrom contains a mathematical equation that converts a UOM into its RefUOM.
        /// RefFormulaTo has the corresponding mathematical equation that converts the RefUOM to the UOM.
        /// RefFormulaFrom and RefFormulaTo must both be populated if the instance takes advantage of them.
        /// If either one or both RefFormulaFrom and RefFormulaTo are null or empty,
        /// RefFactor and RefOffset are used.
        /// </remarks>
        [SuppressMessage("Microsoft.Usage","CA2241:ProvideCorrectArgumentsToFormattingMethods")]
        public string RefFormulaFrom => NonNullString(_uomRareDataMembers?.refFormulaFrom);

        /// <summary>
        /// Gets an equation that converts the RefUOM to this UOM.
        /// </summary>
        /// <remarks>
        /// RefFormulaFrom contains a mathematical equation that converts a UOM into its RefUOM.
        /// RefFormulaTo has the corresponding mathematical equation that converts the RefUOM to the UOM.
        /// RefFormulaFrom and RefFormulaTo must both be populated if the instance takes advantage of them.
        /// If either one or both RefFormulaFrom and RefFormulaTo are null or empty,
        /// RefFactor and RefOffset are used.
        /// </remarks>
        [SuppressMessage("Microsoft.Usage","CA2241:ProvideCorrectArgumentsToFormattingMethods")]
        public string RefFormulaTo => NonNullString(_uomRareDataMembers?.refFormulaTo);
        #endregion

        /// <summary>
        /// Gets the unit of measure stored in the group (default is DisplayUOMGroup) UOM mappings.
        /// </summary>
        /// <param name="group"> The alternate UOM group. </param>
        public UOM GetGroupMapping(UOMGroup group = null)
        {
            // Without a group the database's display group is used; if that is null too, or it has
            // no entry for this unit, the unit itself is returned. A mapping stored with a null
            // target returns null.
            if (group == null)
                group = Database.DisplayUOMGroup;

            UOM mappedUOM = null;
            if (group?.Mappings.TryGetValue(this, out mappedUOM) == true)
                return mappedUOM;

            return this;
        }

        /// <summary>
        /// Converts the value to its display value based on the value's units of measure.
        /// </summary>
        /// <param name="fromValue">The value to convert.</param>
        /// <param name="fromUOM">The unit of measure to convert from.</param>
        /// <returns>The converted value.</returns>
        public double Convert(object fromValue, UOM fromUOM)
        {
            double tempFromValue;
            UOM tempFromUOM;

            // A string with a unit suffix such as "12.5 m" supplies both the number and the unit,
            // and the parsed unit replaces the fromUOM argument; an unknown unit throws
            // InvalidCastException from ConvertString. An empty string yields 0 with a null unit,
            // which ConvertValue returns unchanged.
            if (ConvertString(Database, fromValue as string, CultureInfo.CurrentCulture, out tempFromValue, out tempFromUOM))
            {
                fromUOM = tempFromUOM; 
            }
            else
            {
                // Anything else, including a bare number string like "12", is converted with the
                // current culture; failures are rethrown as InvalidCastException carrying the
                // value and this unit's name.
                try
                {
                    tempFromValue = System.Convert.ToDouble(fromValue, CultureInfo.CurrentCulture);
                }
                catch (Exception ex)
                {
                    throw new InvalidCastException(AFSupport.FormatString(Properties.Resources.ERR_CONVERT_TODOUBLE, fromValue, Name), ex);
                }
            }

            return ConvertValue(tempFromValue, fromUOM);
        }
        /// <summary>
        /// Converts rValue from fromUOM into this unit by the shortest path the reference links
        /// allow: a direct link either way, a shared reference, or else the canonical factor and
        /// offset. A null fromUOM or the same unit returns the value unchanged; units of different
        /// classes throw.
        /// </summary>
        internal double ConvertValue(double rValue, UOM fromUOM)
        {
            if (fromUOM != null)
            {
                // Classes are compared by reference, so both units must resolve to the same class
                // object.
                if (fromUOM.Class != Class)
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_UOMS_SAME_CLASS, fromUOM, Name));

                if (fromUOM != this) // from object is the same, do nothing
                { 
                    // fromUOM is this unit's reference, so this unit's own step is undone. Example
                    // with RefFactor 1000 and RefOffset 0: 2000 becomes (2000 - 0) / 1000 = 2.
                    // Formula units use the from formula instead.
                    if (fromUOM == RefUOM) // fromUOM is the RefUOM for this UOM
                    {
                        if (IsFormula == false)
                            rValue = (rValue - RefOffset) / RefFactor;
                        else
                            rValue = ConvertUsingFromFormula(rValue);
                    }
                    else if (fromUOM.RefUOM == this) // from UOM is this object's reference! Bingo!
                    {
                        // Here this unit is fromUOM's reference, so fromUOM's own step is applied
                        // forward: 2 with RefFactor 1000 and RefOffset 0 gives 2 * 1000 + 0 =
                        // 2000.
                        if (fromUOM.IsFormula == false)
                            rValue = (rValue * fromUOM.RefFactor) + fromUOM.RefOffset;
                        else
                            rValue = fromUOM.ConvertUsingToFormula(rValue);
                    }
                    else if (fromUOM.RefUOM == RefUOM) // both have same reference
                    {
                        // Shared reference: go up from fromUOM to the common reference, then down
                        // into this unit. Example: fromUOM RefFactor 1000 and this RefFactor 0.01,
                        // both against the same unit: 3 becomes 3000 in the reference, then 3000 /
                        // 0.01 = 300000.
                        if (fromUOM.IsFormula == false)
                            rValue = (rValue * fromUOM.RefFactor) + fromUOM.RefOffset;
                        else
                            rValue = fromUOM.ConvertUsingToFormula(rValue);
                        if (IsFormula == false)
                            rValue = (rValue - RefOffset) / RefFactor;
                        else
                            rValue = ConvertUsingFromFormula(rValue);
                    }
                    else if (Factor == 0.0 && RefUOM != null)
                    {
                        // A canonical factor of 0 marks a formula unit (UpdateFormula and
                        // SetFactorAndOffset store 0 for them), so the canonical route can't
                        // divide by it. The value is first converted into this unit's reference,
                        // then from there into this unit through the direct-link case.
                        rValue = Convert(RefUOM.Convert(rValue, fromUOM), RefUOM);
                    }
                    else if (fromUOM.Factor == 0.0 && fromUOM.RefUOM != null)
                    {
                        // Same idea when fromUOM is the formula unit: the value is converted into
                        // fromUOM's reference first, then from that reference into this unit.
                        rValue = Convert(fromUOM.RefUOM.Convert(rValue, fromUOM), fromUOM.RefUOM);
                    }
                    else
                    {
                        // General case through the canonical unit. Example: fromUOM Factor 1000
                        // and Offset 0, this Factor 0.3048 and Offset 0: 1 becomes 1000 canonical,
                        // then 1000 / 0.3048 ≈ 3280.84.
                        rValue = (rValue * fromUOM.Factor) + fromUOM.Offset;
                        rValue = (rValue - Offset) / Factor;
                    }
                }
            }
            return rValue;
        }
        #region Update/UpdateFormula Methods
        /// <summary>
        /// Updates the UOM reference used to convert to and from this UOM based on the values passed in.
        /// </summary>
        /// <param name="refUOM">The new UOM reference instance used for conversion.</param>
        /// <param name="refFactor">The new converstion factor.</param>
        /// <param name="refOffset">The new converstion offset.</param>
        /// <remarks>
        /// RefFormulaFrom and RefFormulaTo are cleared if they are used in the conversion.
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "refUom", Justification="Null is acceptable for refUOM")]
        public void Update(UOM refUOM, double refFactor, double refOffset)
        {
            // No change is made, and no events are raised, when the reference, factor and offset
            // all equal the current ones.
            if (refUOM != RefUOM || refFactor != RefFactor || refOffset != RefOffset)
            {
                bool notify = InitEventItems();
                try
                {
                    if (refUOM != null)
                    {
                        // A canonical unit (no reference) can't be given one, and the new
                        // reference must belong to a class of the same name.
                        if (RefUOM == null)
                            throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_UPDATE_CANONICAL_UOM, Name));
                        if (refUOM.Class.Name != Class.Name)
                            throw new ArgumentException(Properties.Resources.ERR_UOMREFERENCE_DIFFERENT_CLASS, nameof(refUOM));
                        if (refUOM != RefUOM)
                        {
                            // Walks up from the proposed reference; meeting this unit means the
                            // change would close a loop. Example: with B referenced to A, calling
                            // A.Update(B, ...) starts at B, steps to A, finds this and throws.
                            for (UOM check = refUOM; check != null; check = check.RefUOM)
                            {
                                if (check == this)
                                    throw new ArgumentException(Properties.Resources.ERR_CIRCULAR_REFERENCE, nameof(refUOM));
                            }
                        }
                        AutoCheckOut(null, false, true, true, true);
                        _refUOMID = refUOM.ID;
                        // The canonical factor is derived at once from the new reference:
                        // refUOM.Factor 1000 and refFactor 0.001 give 1. The canonical offset
                        // below follows the same rule as SetFactorAndOffset.
                        _deferredMembers = new DeferredMembers(refUOM, refUOM.Factor * refFactor);
                        if (_uomRareDataMembers == null)
                        {
                            if (refUOM.Offset + (refOffset * refUOM.Factor) != 0.0)
                                _uomRareDataMembers = new UOMRareDataMembers(); // only allocate if necessary
                        }
                        if (_uomRareDataMembers != null)
                            _uomRareDataMembers.offset = refUOM.Offset + (refOffset * refUOM.Factor);
                    }
                    else
                    {
                        // A null reference is only accepted for a unit that is already canonical;
                        // the given factor and offset then become its canonical values directly.
                        if (RefUOM != null)
                            throw new ArgumentNullException(nameof(refUOM), AFSupport.FormatString(Properties.Resources.ERR_NOT_CANONICAL_UOM, Name));
                        AutoCheckOut(null, false, true, true, true);
                        _refUOMID = Guid.Empty;
                        _deferredMembers = new DeferredMembers(null, refFactor);
                        if (_uomRareDataMembers == null)
                        {
                            if (refOffset != 0.0) // only create rare data members if offset isn't zero
                                _uomRareDataMembers = new UOMRareDataMembers();
                        }
                        if (_uomRareDataMembers != null)
                            _uomRareDataMembers.offset = refOffset;
                    }
                    // Ensures refOffset has storage when it is non-zero, even if the canonical
                    // offset computed above was zero.
                    if (_uomRareDataMembers == null)
                    {
                        if (refOffset != 0.0)
                            _uomRareDataMembers = new UOMRareDataMembers();
                    }
                    _refFactor = refFactor;
                    // Switching to factor and offset clears both formulas and their compiled
                    // methods, so IsFormula turns false and no stale compiled method is reused.
                    if (_uomRareDataMembers != null)
                    {
                        _uomRareDataMembers.refOffset = refOffset;
                        _uomRareDataMembers.refFormulaFrom = null; // null out the from/to formulas; using factor/offset
                        _uomRareDataMembers.refFormulaTo = null;
                        _uomRareDataMembers.refCompiledFormulaFrom = null; // null out the compiled representation
                        _uomRareDataMembers.refCompiledFormulaTo = null;
                    }
                    // Recomputes the factor and offset of every unit in the class that uses this
                    // one as its reference, and so on down the chain.
                    UpdateReferencedUOMs();
                }
                finally
                {
                    RaiseEventItems(notify);
                }
            }
        }

        /// <summary>
        /// Updates the UOM reference used to convert to and from this UOM based on the formula passed in.
        /// </summary>
        /// <param name="refUOM">The new UOM reference instance used for conversion.</param>
        /// <param name="fromFormula">The new formula string used to convert from this UOM into the RefUOM.</param>
        /// <param name="toFormula">The new formula string used to convert from the RefUOM into this UOM.</param>
        /// <remarks>
        /// RefFactor and RefOffset are NOT used and are cleared.
        /// </remarks>
        public void UpdateFormula(UOM refUOM, String fromFormula, String toFormula)
        {
            // Unlike Update, the reference is required, and the formulas must be non-empty and
            // within the length limit before anything is compared.
            CheckNullOrDeleted("refUOM", refUOM);
            CheckFormulaStrings(fromFormula, toFormula);
            if (refUOM != RefUOM || fromFormula != RefFormulaFrom || toFormula != RefFormulaTo)
            {
                // Canonical units can't take formulas, and the same class and circular-reference
                // checks as Update apply.
                if (RefUOM == null)
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_CANNOT_UPDATE_CANONICAL_UOM, Name));
                if (refUOM.Class.Name != Class.Name)
                    throw new ArgumentException(Properties.Resources.ERR_UOMREFERENCE_DIFFERENT_CLASS, nameof(refUOM));
                if (refUOM != RefUOM)
                {
                    for (UOM check = refUOM; check != null; check = check.RefUOM)
                    {
                        if (check == this)
                            throw new ArgumentException(Properties.Resources.ERR_CIRCULAR_REFERENCE, nameof(refUOM));
                    }
                }
                // The from formula must mention the reference unit's abbreviation and the to
                // formula this unit's abbreviation, ignoring case. A "°" in the abbreviation may
                // also be written as "DEG", so for abbreviation "°F" either "°F" or "DEGF" passes
                // the check.
                if (fromFormula.IndexOf(refUOM.Abbreviation, StringComparison.OrdinalIgnoreCase) < 0
                    && fromFormula.IndexOf(refUOM.Abbreviation.Replace("°", "DEG"), StringComparison.OrdinalIgnoreCase) < 0) // ignore special DEG characters, ok to just use regular ones
                {
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_MUST_REFERENCE_UOM_FROMFORMULA, refUOM.Abbreviation));
                }
                if (toFormula.IndexOf(Abbreviation, StringComparison.OrdinalIgnoreCase) < 0
                    && toFormula.IndexOf(Abbreviation.Replace("°", "DEG"), StringComparison.OrdinalIgnoreCase) < 0) // ignore special DEG characters, ok to just use regular ones
                {
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_MUST_REFERENCE_UOM_TOFORMULA, Abbreviation));
                }

                bool notify = InitEventItems();
                try
                {
                    AutoCheckOut(null, false, true, true, true);

                    // Formula units keep a canonical factor of 0 and offsets of 0; ConvertValue
                    // treats factor 0 as the sign to route through the reference.
                    _deferredMembers = new DeferredMembers(refUOM, 0.0);
                    if (_uomRareDataMembers == null)
                        _uomRareDataMembers = new UOMRareDataMembers();
                    _uomRareDataMembers.offset = 0.0;
                    _refUOMID = refUOM.ID;
                    _refFactor = 0.0;
                    _uomRareDataMembers.refOffset = 0.0;
                    _uomRareDataMembers.refFormulaFrom = fromFormula;
                    _uomRareDataMembers.refFormulaTo = toFormula;
                    // Clearing the compiled methods makes the next conversion compile the new
                    // text.
                    _uomRareDataMembers.refCompiledFormulaFrom = null;
                    _uomRareDataMembers.refCompiledFormulaTo = null;
                    UpdateReferencedUOMs();
                }
                finally
                {
                    RaiseEventItems(notify);
                }
            }
        }
        #endregion

        #region Multiply and Compound
        /// <summary>
        /// Gets the day-based time integral UOM of this UOM.
        /// </summary>
        public UOM DayBasedTimeIntegralUOM => Database.GetRelationships().GetUomMapping(this).DayBasedTimeIntegralUOM;

        /// <summary>
        /// Gets the UOM of this UOM integrated with Time.  If the UOM class for a UOM is time, this
        /// is a UOM in the same UOM class; otherwise this UOM is find out by going through the UOM mappings.
        /// </summary>
        public UOM TimeIntegralUOM => Database.GetRelationships().GetUomMapping(this).GetTimeIntegratedUom(1.0, AFValueStatus.Good, null).UOM;

        /// <summary>
        /// Multiplies a value in this unit by one in uom and returns the product as a measurement;
        /// a null uom returns the value in this unit with Good status. When either class is named
        /// exactly "Time", the value is scaled by that time unit's Factor and divided by
        /// UOMRelationships.DayBasedTimeFactor, then handed to the other unit's mapping as a time
        /// integral. This unit is tested first, so two time units take the first branch. Otherwise
        /// the database relationships compute the product.
        /// </summary>
        internal AFMeasurement Multiply(double value, UOM uom)
        {
            if (uom == null)
                return AFMeasurementFactory.Create(value, this, AFValueStatus.Good, null);

            if (Class.Name == "Time")
                return uom.UomMapping.GetTimeIntegratedUom(((value / UOMRelationships.DayBasedTimeFactor) * Factor), AFValueStatus.Good, null);
            if (uom.Class.Name == "Time")
                return UomMapping.GetTimeIntegratedUom(((value / UOMRelationships.DayBasedTimeFactor) * uom.Factor), AFValueStatus.Good, null);

            return Database.GetRelationships().Multiply(value, uom, this);
        }

        /// <summary>
        /// Unit-only product; a null uom leaves this unit as the result.
        /// </summary>
        internal UOM Multiply(UOM uom)
        {
            if (uom == null)
                return this;

            return Database.GetRelationships().Multiply(uom, this);
        }

        /// <summary>
        /// Gets the delta UOM if one exists for a specific UOM.
        /// </summary>
        public UOM DeltaUOM => DeltaUOMEquivalent();

        internal IUomMapping UomMapping => Database.GetRelationships().GetUomMapping(this);

        /// <summary>
        /// True when this unit or any unit up its reference chain uses formulas; reaching null ends
        /// the walk with false.
        /// </summary>
        internal static bool IsFormulaUOM(UOM uom)
        {
            if (uom == null)
                return false;

            if (uom.IsFormula)
                return true;

            return IsFormulaUOM(uom.RefUOM);
        }

        /// <summary>
        /// Finds the UOM from which to obtain the delta measurement equivalent.
        /// </summary>
        internal UOM DeltaUOMEquivalent()
        {
            // Looks first for a unit named "delta " plus the abbreviation, for example "delta m".
            // Without one, a unit whose chain has no formula and whose canonical offset is 0
            // serves as its own delta unit; otherwise null is returned.
            UOM uom = Database.UOMs["delta " + Abbreviation];
            if (uom == null && IsFormulaUOM(this) == false && Offset == 0.0)
            {
                uom = this;
            }
            return uom;
        }
        #endregion

        #region Try/Convert String
        /// <summary>
        /// Only InvalidCastException is turned into false with 0 and null; other exceptions
        /// propagate.
        /// </summary>
        internal static bool TryConvertString(UOMDatabase uomDatabase, string fromValue, CultureInfo culture, out double newValue, out UOM newValueUOM)
        {
            try
            {
                return ConvertString(uomDatabase, fromValue, culture, out newValue, out newValueUOM);
            }
            catch (InvalidCastException)
            {
                newValue = 0;
                newValueUOM = null;
                return false;
            }
        }

        /// <summary>
        /// Returns true with a value and a unit when the string splits into number and unit.
        /// Example: "12.5 m" splits into "12.5" and "m", the unit is looked up by that text and the
        /// number is parsed with the given culture. An empty string returns true with 0 and null; a
        /// plain number, whitespace only, a null string or a null database returns false. An
        /// unknown unit or an unparsable number throws InvalidCastException.
        /// </summary>
        internal static bool ConvertString(UOMDatabase uomDatabase, string fromValue, CultureInfo culture, out double newValue, out UOM newValueUOM)
        {
            bool retVal = false;
            newValue = 0;
            newValueUOM = null;
            if (uomDatabase != null && fromValue != null)
            {
                string[] res = SplitValueAndUOM(fromValue, culture);
                if (res != null && res.Length == 2)
                {
                    newValueUOM = uomDatabase.UOMs[res[1]];
                    if (newValueUOM == null)
                        throw new InvalidCastException(AFSupport.FormatString(Properties.Resources.ERR_CONVERT_TODOUBLE, fromValue, res[1]));
                    try
                    {
                        newValue = System.Convert.ToDouble(res[0], culture);
                        retVal = true;
                    }
                    catch (Exception ex)
                    {
                        throw new InvalidCastException(AFSupport.FormatString(Properties.Resources.ERR_CONVERT_TODOUBLE, fromValue, res[1]), ex);
                    }
                }
                else if (fromValue.Length == 0)
                {
                    //Returns true if the string is empty.
                    retVal = true;
                }
            }
            return retVal;
        }
        /// <summary>
        /// Scans from the start, accepting digits, 'e' or 'E', the culture's decimal separator,
        /// group separator and signs, and the infinity and NaN symbols at index 0. The first other
        /// character splits the string: the trimmed text before it is the number and the rest is
        /// the unit. Example: "1.5E-4 kg" splits at the space into "1.5E-4" and "kg". Null is
        /// returned when either half is empty or when no character stops the scan.
        /// </summary>
        private static string[] SplitValueAndUOM(string strValue, CultureInfo culture)
        {
            if (strValue != null)
            {
                // A null culture falls back to the current thread's number format.
                NumberFormatInfo fmt = culture == null ? NumberFormatInfo.CurrentInfo : culture.NumberFormat;
                strValue = strValue.Trim();
                for (int idx = 0; idx < strValue.Length; )
                {
                    string symbol;
                    char ch = strValue[idx];
                    // check for special keywords first.
                    if (idx == 0 && AFSupport.MultiCharsCompare(ch, strValue, ref idx, out symbol,
                        fmt.NegativeInfinitySymbol, fmt.PositiveInfinitySymbol, fmt.NaNSymbol))
                    {
                        // The ref index carries the position past the matched keyword, so the scan
                        // resumes after it.
                        continue;
                    }

                    // accept any number charactor and 'E' character (e.g., 1.5E-4 format). 
                    if (Char.IsDigit(ch) || ch == 'e' || ch == 'E')
                    {
                        idx++;
                    }
                    // accept symbols.
                    else if (!AFSupport.MultiCharsCompare(ch, strValue, ref idx, out symbol,
                        fmt.NumberDecimalSeparator, fmt.NumberGroupSeparator, fmt.PositiveSign, fmt.NegativeSign))
                    {
                        // not digit and symbol. 
                        string fromValue = AFSupport.TrimString(strValue.Substring(idx));
                        // This is the only place a split happens; a string made solely of accepted
                        // characters runs off the end and yields null.
                        strValue = AFSupport.TrimString(strValue.Substring(0, idx));
                        if (!String.IsNullOrEmpty(strValue) && !String.IsNullOrEmpty(fromValue))
                            return new string[2] { strValue, fromValue };
                        return null;
                    }
                }
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Checks that the newName is not empty and is an unique name in the parent.
        /// Called by MyName property setter.
        /// </summary>
        /// <exception cref="ArgumentNullException">Thrown when newName is null</exception>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when newName is too long.</exception>
        /// <exception cref="ArgumentException">Thrown when newName has invalid characters.</exception>
        /// <exception cref="ArgumentException">Thrown when newName is not unique.</exception>
        protected override void ValidateNameInParentCollection(String newName)
        {
            //PI is not case sensitive, so if only the case is different we don't need to do a duplicate check.
            if (AFSupport.StringCompare(Abbreviation, newName, true) == false)
                this.ValidateName<UOM>(Database.UOMs, newName, "name");
        }

        /// <summary>
        /// Re-keys this unit under its new name in the database collection and, when the class
        /// resolves, in the class collection as well; oldName, force and inLoad are not used.
        /// </summary>
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            Database.UOMs.ChangeItemName(this, newName);
            // constructor calls this method before Class is valid
            if (Class != null)
                // Don't have to deal with the issue of whether UOM is a member of the UOMClass collection because ChangeItemName will do nothing if the item is not there.
                Class.UOMs.ChangeItemName(this, newName);
        }

        /// <summary>
        /// Paths taken relative to this unit's own class are built relative to the database
        /// instead; any other relativeTo passes through unchanged.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "relativeTo")]
        internal override string FullPathName(AFEncodeType encodeType, AFObject relativeTo, bool inLoad, bool checkInverseRelativity, Stack<AFObject> recurseList)
        {
            if (relativeTo == Class)
                return base.FullPathName(encodeType, Database, inLoad, checkInverseRelativity, recurseList); //Should override parent node.
            else
                return base.FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity, recurseList);
        }
        /// <summary>
        /// Same re-keying as ChangeItemName, but for the abbreviation index; oldName is the
        /// abbreviation before the change.
        /// </summary>
        private void ChangeItemAbbreviation(string oldName)
        {
            Database.UOMs.ChangeItemAbbreviation(this, oldName);
            // constructor calls this method before Class is valid
            if (Class != null)
                // Don't have to deal with the issue of whether UOM is a member of the UOMClass collection because ChangeItemName will do nothing if the item is not there.
                Class.UOMs.ChangeItemAbbreviation(this, oldName);
        }

        #region Relative UOM support

        /// <summary>
        /// Returns true if RefFormulaFrom (and thus RefFormulaTo) are set; otherwise false.
        /// </summary>
        internal bool IsFormula => !String.IsNullOrEmpty(RefFormulaFrom) || !String.IsNullOrEmpty(RefFormulaTo);

        /// <summary>
        /// Resolves _deferredMembers so that subsequent calls to Factor/Offset/RefUOM will be fast.
        /// </summary>
        /// <returns>Returns the resolved _deferredmembers</returns>
        private DeferredMembers ResolveDeferredMembers()
        {
            // Reads the field once, so the check and the return use the same record even if
            // another thread replaces it meanwhile.
            DeferredMembers members = _deferredMembers;
            // Recomputes when nothing is cached or the cached reference unit was deleted. Because
            // SetFactorAndOffset reads refUOM.Factor, resolving one unit resolves its whole
            // reference chain up to the canonical unit.
            if (members?.IsValid != true)
            {
                // Even if threads hit this line multiple times, the end result is the same so we don't need a lock!

                UOM refUOM = null;
                if (_refUOMID != Guid.Empty)
                {
                    // A reference ID that no longer resolves gives null, so the unit is then
                    // computed as if canonical, from its own RefFactor and RefOffset.
                    refUOM = Database.UOMs[_refUOMID];
                }
                members = SetFactorAndOffset(refUOM);
            }
            return members;
        }

        /// <summary>
        /// Sets the Factor, RefUOM and Offset properties.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification="Null is acceptable for refUOM")]
        private DeferredMembers SetFactorAndOffset(UOM refUOM)
        {
            // Computes the canonical factor and offset from this unit's own step and its
            // reference's canonical values. Example: reference Factor 2 and Offset 3, this
            // RefFactor 5 and RefOffset 4: x here is 5x + 4 in the reference, and (5x + 4) * 2 + 3
            // = 10x + 11 canonical, so the factor is 10 and the offset is 3 + 4 * 2 = 11.
            double factor;
            if (refUOM == null)
            {
                // Canonical unit: its own factor and offset are already canonical.
                factor = RefFactor;
                if (_uomRareDataMembers == null)
                {
                    if (RefOffset != 0.0)       // only create if non-zero
                        _uomRareDataMembers = new UOMRareDataMembers();
                }
                if (_uomRareDataMembers != null)
                    _uomRareDataMembers.offset = RefOffset;
            }
            else if (IsFormula == false)
            {
                factor = refUOM.Factor * RefFactor;
                if (_uomRareDataMembers == null) // refOffset and refUOM.offset are typically NOT 0, only create if we are NOT using both
                {
                    if (refUOM.Offset + (RefOffset * refUOM.Factor) != 0.0)
                        _uomRareDataMembers = new UOMRareDataMembers();
                }
                if (_uomRareDataMembers != null)
                    _uomRareDataMembers.offset = refUOM.Offset + (RefOffset * refUOM.Factor);
            }
            else // factor/refOffset aren't used for formula use
            {
                // Formula units get factor 0 and offset 0; their conversion goes through the
                // formulas instead.
                factor = 0;
                if (_uomRareDataMembers != null)
                    _uomRareDataMembers.offset = 0;
            }
            // The new record is published by a single reference assignment, so readers see the old
            // or the new factor and reference as a pair.
            var newDeferred = new DeferredMembers(refUOM, factor);
            _deferredMembers = newDeferred;
            return newDeferred;
        }

        /// <summary>
        /// Called when a UOM is updating its refUOM (which affect's its child objects' Factor and Offset); by calling SetFactorAndOffset,
        /// _deferredMembers is updated to the correct values.
        /// </summary>
        private void UpdateFactorAndOffset(UOM refUOM)
        {
            // Recomputes against the given reference, then cascades to this unit's own dependents.
            SetFactorAndOffset(refUOM);
            UpdateReferencedUOMs(); // propagate update to all child objects
        }

        /// <summary>Updates the child UOMs referenced to this class...
        /// This is defined at the class level (instead of the UOM database) because when a UOM is in a Class.UOMs collection it is calculated against
        /// the referenceing UOM and thus needs to be updated with the reference UOM.  It does NOT refer to UOMs in the UOMs collection that are referenced against
        /// RefUOM.
        /// 
        /// Called when RefUOM, RefFactor, RefOffset, RefFormulaTo, RefFormulaFrom are updates.</summary>
        internal void UpdateReferencedUOMs()
        {
            // Only units inside this unit's class collection are visited; a unit with no
            // resolvable class updates nobody.
            if (Class != null)
            {
                foreach (var uom in Class.UOMs)
                {
                    if (Equals(uom.RefUOM)) // ok since RefUOM doesn't iterate the collection
                    {
                        // Each dependent recomputes and then visits its own dependents, so a
                        // change to A reaches B, which references A, and then C, which references
                        // B.
                        uom.UpdateFactorAndOffset(this);
                    }
                }
            }
        }
        #endregion
        #region reflection calling code

        /// <summary> Substitutes the occurrences of the variables in a formula so that it is ready to be compiled. </summary>
        private static string SubstituteParameter(string strFormula, string strAbbreviation, string strParameter)
        {
            // Replaces the abbreviation in a formula with a parameter name. Bracketed forms such
            // as "[SG]" are replaced first wherever they occur, ignoring case; bare occurrences
            // are then replaced only when no letter or digit touches them on either side. Example
            // with abbreviation "m" and parameter "_ThisUOM": "m*1000+mm" becomes
            // "_ThisUOM*1000+mm", since both m's in "mm" have a letter neighbour.
            int pos = 0;

            // Substitute the [UOM] first since it must be exact
            string substring = "[" + strAbbreviation + "]";
            while ((pos = strFormula.IndexOf(substring, StringComparison.OrdinalIgnoreCase)) >= 0)
            {
                // Skips the bracket pair as well, hence the extra 2 characters beyond the
                // abbreviation length.
                strFormula = strFormula.Substring(0, pos) + strParameter + strFormula.Substring(pos + 2 + strAbbreviation.Length);
            }

            // Substitute free variable and check for swapping variables and delimiters.
            pos = 0;
            while ((pos = strFormula.IndexOf(strAbbreviation, pos, StringComparison.OrdinalIgnoreCase)) >= 0)
            {
                if (pos == 0 || !char.IsLetterOrDigit(strFormula[pos - 1]))
                {
                    if (pos + strAbbreviation.Length == strFormula.Length || !char.IsLetterOrDigit(strFormula[pos + strAbbreviation.Length]))
                    {
                        strFormula = strFormula.Substring(0, pos) + strParameter + strFormula.Substring(pos + strAbbreviation.Length);
                    }
                }
                // Advances by one after every hit, replaced or not, so the next search starts past
                // this position; the boundary check keeps letters inside the inserted parameter
                // from matching again.
                pos += 1; // makes sure we don't replace a relative abbreviation within the [] we just inserted.
            }
            return strFormula;
        }

        /// <summary> Compile a formula into an instance of the MethodInfo class.</summary>
        [DebuggerNonUserCode] // to speed up debugging
        internal static MethodInfo CompileFormula(string strFormula, string strParameter)
        {
            // The formula must pass IsPlainFormula; it is then wrapped as the body of a static
            // Evaluate(double parameter) method, compiled in memory, and the method is cached
            // under the full source text. The cache dictionary is created lazily under the spin
            // lock with a second null check, so only one thread creates it.
            if (_allCompiledFormula == null)
            {
                SpinWait.SpinUntil(() => 0 == Interlocked.CompareExchange(ref _spinLock, 1, 0)); 
                try
                {
                    if (_allCompiledFormula == null)
                    {
                        _allCompiledFormula = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
                    }
                }
                finally
                {
                    Interlocked.Exchange(ref _spinLock, 0);
                }
            }
            // Rejected text throws before any source is built or compiled.
            if (!IsPlainFormula(strFormula, strParameter))
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ERROR_IN_FORMULA, strFormula));

            StringBuilder registeredCode = new StringBuilder();

            registeredCode.Append("using System; \n");
            registeredCode.Append("namespace OSIsoft.AF.UnitsOfMeasure { \n");
            registeredCode.Append("  public static class _FormulaEvaluator { \n");
            registeredCode.Append("    public static double Evaluate(double ");
            registeredCode.Append(strParameter);
            registeredCode.Append(") { return (");
            registeredCode.Append(strFormula);
            registeredCode.Append("); } } }\n");

            // The complete source serves as the cache key, so the same formula with a different
            // parameter name is cached separately.
            string strTokenCheck = registeredCode.ToString();

            // Lookups and stores take the dictionary lock, but compiling happens outside it; two
            // threads compiling the same new formula each compile, and the later store replaces
            // the earlier entry.
            lock (_allCompiledFormula)
            {
                if (_allCompiledFormula.TryGetValue(strTokenCheck, out MethodInfo compiledFormula) && compiledFormula != null)
                    return compiledFormula;
            }

            // Compile new formula
            using (Microsoft.CSharp.CSharpCodeProvider compiler = new Microsoft.CSharp.CSharpCodeProvider())
            {
                System.CodeDom.Compiler.CompilerParameters parameters = new System.CodeDom.Compiler.CompilerParameters();

                // Only system.dll is referenced, and the assembly is produced in memory rather
                // than as a file.
                parameters.ReferencedAssemblies.Add("system.dll");
                parameters.GenerateExecutable = false;
                parameters.GenerateInMemory = true;
                System.CodeDom.Compiler.CompilerResults results = compiler.CompileAssemblyFromSource(parameters, new string[] { strTokenCheck });

                // All compiler error texts are joined, one per line, into the message of a single
                // InvalidOperationException.
                if (results.Errors.HasErrors)
                {
                    StringBuilder strErrorMsg = new StringBuilder();
                    foreach (System.CodeDom.Compiler.CompilerError error in results.Errors)
                    {
                        strErrorMsg.AppendFormat(CultureInfo.CurrentCulture, "{0}\n", error.ErrorText);
                    }
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_ERROR_IN_FORMULA, strErrorMsg));
                }
                else
                {
                    // The type and method names looked up here must match the source text built
                    // above.
                    MethodInfo newlyCompileFormula = results.CompiledAssembly.GetType("OSIsoft.AF.UnitsOfMeasure._FormulaEvaluator").GetMethod("Evaluate", BindingFlags.Static | BindingFlags.Public);

                    lock (_allCompiledFormula)
                    {
                        _allCompiledFormula[strTokenCheck] = newlyCompileFormula;
                    }

                    return newlyCompileFormula;
                }
            }

        }

        /// <summary> Returns true if the formula holds only numbers, operators, the parameter and Math members. </summary>
        private static bool IsPlainFormula(string strFormula, string strParameter)
        {
            // Tokenises the formula and accepts only whitespace, the listed operator and
            // punctuation characters, numeric literals, the exact parameter name (case-sensitive)
            // and members written as Math.Name. Example with parameter "_ThisUOM":
            // "Math.Sqrt(_ThisUOM) * 1.8e+2" passes, while "2x", "System.Exit" or any text with
            // quotes, brackets or semicolons fails. Null fails.
            if (strFormula == null)
                return false;
            int len = strFormula.Length;
            int i = 0;
            while (i < len)
            {
                char ch = strFormula[i];
                if (char.IsWhiteSpace(ch) || "+-*/%(),<>=!?:&|^~".IndexOf(ch) >= 0)
                {
                    i++;
                }
                else if (char.IsDigit(ch) || (ch == '.' && i + 1 < len && char.IsDigit(strFormula[i + 1])))
                {
                    while (i < len && char.IsDigit(strFormula[i])) i++;
                    // A fraction needs a digit after the point; ".5" also enters this branch,
                    // reads no digits first and reads the fraction here.
                    if (i + 1 < len && strFormula[i] == '.' && char.IsDigit(strFormula[i + 1]))
                    {
                        i++;
                        while (i < len && char.IsDigit(strFormula[i])) i++;
                    }
                    // An exponent needs at least one digit after its optional sign, so "1e" or
                    // "1e+" fails.
                    if (i < len && (strFormula[i] == 'e' || strFormula[i] == 'E'))
                    {
                        i++;
                        if (i < len && (strFormula[i] == '+' || strFormula[i] == '-')) i++;
                        if (i >= len || !char.IsDigit(strFormula[i]))
                            return false;
                        while (i < len && char.IsDigit(strFormula[i])) i++;
                    }
                    // A literal directly followed by a letter, an underscore or another point, as
                    // in "2x" or "1.2.3", fails.
                    if (i < len && (char.IsLetter(strFormula[i]) || strFormula[i] == '_' || strFormula[i] == '.'))
                        return false;
                }
                else if (char.IsLetter(ch) || ch == '_')
                {
                    int start = i;
                    while (i < len && (char.IsLetterOrDigit(strFormula[i]) || strFormula[i] == '_')) i++;
                    string name = strFormula.Substring(start, i - start);
                    // Math must be followed by a point and a letter-led member name, and the
                    // member name itself is not checked; any other identifier must equal the
                    // parameter exactly.
                    if (name == "Math" && i + 1 < len && strFormula[i] == '.' && char.IsLetter(strFormula[i + 1]))
                    {
                        i++;
                        while (i < len && char.IsLetterOrDigit(strFormula[i])) i++;
                    }
                    else if (!string.Equals(name, strParameter, StringComparison.Ordinal))
                        return false;
                }
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Evaluates a method info instance given a parameter.
        /// </summary>
        /// <param name="compiledFormula">The info instance to evaluate.</param>
        /// <param name="parameter">The parameter required to evaluate the MethodInfo instance.</param>
        /// <returns>The value calculated.</returns>
        [DebuggerNonUserCode] // to speed up debugging
        internal static double EvaluateFormula(MethodInfo compiledFormula, double parameter)
        {
            // Boxes the argument, invokes the static method with no target and unboxes the double
            // it returns; an exception thrown inside the formula arrives wrapped by Invoke.
            object[] parameters = new object[] { parameter };
            return (double)compiledFormula.Invoke(null, parameters);
        }

        /// <summary>
        /// Turns a value in the reference unit into this unit using RefFormulaFrom, where the
        /// reference unit's abbreviation is the variable. The compiled method is created on first
        /// use and kept on this instance.
        /// </summary>
        internal double ConvertUsingFromFormula(double rValue)
        {
            if (_uomRareDataMembers == null)
                _uomRareDataMembers = new UOMRareDataMembers();
            if (_uomRareDataMembers.refCompiledFormulaFrom == null)
            {
                // One known formula text is evaluated directly instead of compiled; since nothing
                // is stored, every call takes this path. Example: 1.0 gives 141.5 / 1.0 - 131.5 =
                // 10.
                if (String.Equals(Abbreviation, "API", StringComparison.OrdinalIgnoreCase) &&
                    String.Equals(RefUOM.Abbreviation, "SG", StringComparison.OrdinalIgnoreCase) &&
                    String.Equals(RefFormulaFrom, "141.5/SG-131.5", StringComparison.OrdinalIgnoreCase))
                {
                    return (141.5 / rValue) - 131.5;
                }

                // The reference abbreviation becomes _ReferenceUOM, the name the generated method
                // takes as its parameter.
                _uomRareDataMembers.refCompiledFormulaFrom =
                    CompileFormula(SubstituteParameter(RefFormulaFrom, RefUOM.Abbreviation, "_ReferenceUOM"),
                    "_ReferenceUOM");
            }
            return EvaluateFormula(_uomRareDataMembers.refCompiledFormulaFrom, rValue);
        }

        /// <summary>
        /// Counterpart of ConvertUsingFromFormula: turns a value in this unit into the reference
        /// unit using RefFormulaTo, where this unit's abbreviation is the variable.
        /// </summary>
        internal double ConvertUsingToFormula(double rValue)
        {
            if (_uomRareDataMembers == null)
                _uomRareDataMembers = new UOMRareDataMembers();
            if (_uomRareDataMembers.refCompiledFormulaTo == null)
            {
                // Direct evaluation of the matching formula, also not cached: 10 gives 141.5 /
                // (131.5 + 10) = 1.0, the inverse of the from-formula example.
                if (String.Equals(Abbreviation, "API", StringComparison.OrdinalIgnoreCase) &&
                    String.Equals(RefUOM.Abbreviation, "SG", StringComparison.OrdinalIgnoreCase) &&
                    String.Equals(RefFormulaTo, "141.5/(131.5+API)", StringComparison.OrdinalIgnoreCase))
                {
                    return 141.5 / (131.5 + rValue);
                }
                _uomRareDataMembers.refCompiledFormulaTo =
                    CompileFormula(SubstituteParameter(RefFormulaTo, Abbreviation, "_ThisUOM"), "_ThisUOM");
            }
            return EvaluateFormula(_uomRareDataMembers.refCompiledFormulaTo, rValue);
        }
        #endregion

        /// <summary>
        /// Both formulas are required: null or empty throws ArgumentNullException naming the
        /// parameter, and each formula is then validated against a limit of 100 characters.
        /// </summary>
        internal void CheckFormulaStrings(string fromFormula, string toFormula)
        {
            if (String.IsNullOrEmpty(fromFormula))
                throw new ArgumentNullException(nameof(fromFormula));
            if (String.IsNullOrEmpty(toFormula))
                throw new ArgumentNullException(nameof(toFormula));

            this.ValidateString(nameof(fromFormula), fromFormula, 100, true);
            this.ValidateString(nameof(toFormula), toFormula, 100, true);
        }
        #region Export/Import/CSV Definition

        /// <summary>
        /// Mappings of groups that point from this unit are added when references are wanted and
        /// the export is not of the whole database.
        /// </summary>
        internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
        {
            // conditionally insert UOMGroup's mapping list in order to resolve UOM references in UOM Mapping
            if (exportInfo != null && !(exportInfo.ExportObject is UOMDatabase) && exportInfo.AllReferences)
                InternalExportBuildUOMGroupList(exportInfo);

            // want to insert the reference UOM before the dependent UOM
            if (RefUOM != null)
            {
                // The reference unit is listed before this one so an import meets it first, and
                // the recursion runs up the chain. This is skipped when this unit is already
                // listed, or when neither AllReferences nor includePeers is set.
                if (!exportInfo.ExportListContains(this))
                {
                    if (exportInfo.AllReferences || includePeers)
                        RefUOM.ExportBuildList(exportInfo, includePeers, topLevelOnly);
                }
            }

            return base.ExportBuildList(exportInfo, includePeers, topLevelOnly);
        }

        /// <summary>
        /// Adds every group of this unit's database whose mappings have this unit as a key.
        /// </summary>
        internal void InternalExportBuildUOMGroupList(AFExportInfo exportInfo)
        {
            if (exportInfo != null && MyUOMDatabase != null && MyUOMDatabase.UOMGroups != null)
            {
                foreach (var group in MyUOMDatabase.UOMGroups)
                {
                    if (group?.Mappings != null && group.Mappings.ContainsKey(this))
                        group.ExportBuildList(exportInfo, false, false);
                }
            }
        }

        /// <summary>
        /// Writes the unit's fields after the base fields. Values equal to their defaults (empty
        /// strings, RefFactor 1, RefOffset 0) are left out unless DefaultValues is set. Formula
        /// units write only the two formulas; others write the factor and offset.
        /// </summary>
        internal override void ExportCore(AFExportInfo exportInfo)
        {
            base.ExportCore(exportInfo);
            bool defaultValues = exportInfo.DefaultValues;

            if (!String.IsNullOrEmpty(Abbreviation) || defaultValues)
                exportInfo.ExportStringValue(XML_ABBREVIATION_COL, Abbreviation);

            if (!String.IsNullOrEmpty(Description) || defaultValues)
                exportInfo.ExportStringValue(XML_DESCRIPTION_COL, Description);

            if (IsFormula)
            {
                exportInfo.ExportStringValue(XML_REFFORMULAFROM_COL, RefFormulaFrom);
                exportInfo.ExportStringValue(XML_REFFORMULATO_COL, RefFormulaTo);
            }
            else
            {
                if (RefFactor != 1.0 || defaultValues)
                    exportInfo.WriteElementDouble(XML_REFFACTOR_COL, RefFactor);
                if (RefOffset != 0.0 || defaultValues)
                    exportInfo.WriteElementDouble(XML_REFOFFSET_COL, RefOffset);
            }
            // The computed canonical Factor and Offset are written only for XML with defaults on;
            // the reference unit is written by name.
            if (RefUOM != null)
            {
                if (defaultValues && !exportInfo.UseCSV)
                {
                    exportInfo.WriteElementDouble(XML_FACTOR_COL, Factor);
                    exportInfo.WriteElementDouble(XML_OFFSET_COL, Offset);
                }

                exportInfo.ExportStringValue(XML_REFUOM_COL, RefUOM.Name);
            }

            // export the UOM mappings of every group that maps this UOM
            if (MyUOMDatabase != null && MyUOMDatabase.UOMGroups != null)
            {
                // Each group that maps this unit contributes one mapping entry, written by the
                // target unit through ExportMapping.
                foreach (var group in MyUOMDatabase.UOMGroups)
                {
                    if (group?.Mappings != null && group.Mappings.ContainsKey(this))
                        group.Mappings[this]?.ExportMapping(exportInfo, group.Name);
                }
            }

            // CSV finishes the row with the class name, identity and origin; XML writes the class
            // name as a separate element.
            if (exportInfo.UseCSV)
            {
                exportInfo.ExportStringValue(CSV_PARENT_COL, Class.Name);
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, Identity.ToString());
                exportInfo.ExportStringValue(CSV_ORIGIN_COL, Origin.ToString());
                exportInfo.ExportFinishCurrentLine(this);
            }
            else
                exportInfo.ExportStringValue(XML_CLASS_COL, Class.Name);
        }

        /// <summary>
        /// Called on a mapping's target unit. XML writes a UOMMapping element with the group name
        /// attribute, an optional ID and this unit's abbreviation as content. CSV writes the
        /// abbreviation under a "[group]" column, and writes nothing without a group name.
        /// </summary>
        internal void ExportMapping(AFExportInfo exportInfo, string groupName)
        {
            if (exportInfo.UseXML)
            {
                string elemName = XML_UOMMAPPING_COL;
                exportInfo.ExportStartElement(elemName);
                if (!String.IsNullOrEmpty(groupName))
                    exportInfo.ExportAttributeString(XML_UOMGROUP_ATTR, groupName);
                if (exportInfo.UniqueID)
                    exportInfo.WriteAttributeID(ID);
                exportInfo.ExportValue(Abbreviation); // uses abbreviation instead of Name which is more explicit in XML file
                exportInfo.ExportEndElement();
            }
            else if (exportInfo.UseCSV && !String.IsNullOrEmpty(groupName))
            {
                exportInfo.ExportStringValue(CSV_UOMMAPPING_PREFIX + groupName + CSV_UOMMAPPING_SUFFIX, Abbreviation);
            }
        }

        /// <summary>
        /// Reads one group mapping for this unit and returns the target unit when it can be found
        /// now; only the UOM identity is handled, and other identities return null. The group name
        /// comes from an attribute in XML, or from mappingObjName in CSV, where mappedTargetName
        /// already holds the target text.
        /// </summary>
        internal override AFObject ImportMapping(AFImportInfo importInfo, string identityName, string mappingObjName, string mappedTargetName)
        {
            AFIdentity childIdentity = IdentityFromImportName(identityName);
            string equationAttr = null;     // only needed for XML, since CSV has the value in the caller

            // gets the mapped guid id (if not supplied will be a empty guid)
            Guid subMoniker = importInfo.ReaderGetAttributeAsGuid(XML_ID_COL);

            string groupName = null;
            UOMGroup group = null;

            if (childIdentity == AFIdentity.UOM)
            {
                if (importInfo.UseXML) // the attribute will have the name of the UOMGroup
                    groupName = importInfo.ReaderGetAttribute(XML_UOMGROUP_ATTR);
                else if (importInfo.UseCSV) // mappingObjName will have the name of the UOMGroup for CSV
                {
                    groupName = mappingObjName;
                    equationAttr = mappedTargetName; // CSV has the string of the value in the caller already
                }
            }
            else
                return null;

            // Without a group name nothing is imported; for CSV with a listener, an error event is
            // raised.
            if (!string.IsNullOrEmpty(groupName))
            {
                group = MyUOMDatabase?.UOMGroups?[groupName];
            }
            else
            {
                if (importInfo.UseCSV && importInfo.HasEventHandler)
                {
                    // Since CSV UOMGroup is exported as part of the header, the mapping should have the value. 
                    // Almost certainly the error is due to the unsupported 1.0.1 CSV file format.
                    importInfo.RaiseProgressEvent(this, new ArgumentException(Properties.Resources.ERR_IMPORT_UOMGROUP_NAME_NULL), true);
                }
                return null;
            }

            // An XML remove or delete operation, when updates are allowed, drops this unit's
            // mapping from the group and stops.
            if (importInfo.UseXML && importInfo.AllowUpdate)
            {
                if (string.Equals(XML_OPERATION_REMOVE, importInfo.NextOperation, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(XML_OPERATION_DELETE, importInfo.NextOperation, StringComparison.OrdinalIgnoreCase))
                {
                    group?.Mappings.Remove(this); // Remove the mapping
                    return null;
                }
            }

            if (importInfo.UseXML)
            {
                // In XML the target text is the content of the element that follows.
                if (importInfo.Read()) // position to mapping value immediately after header; MustUnderstand and reference attributes are already consumed by caller
                {
                    importInfo.ReaderMoveToContent();
                    equationAttr = importInfo.ReadString();
                }
            }
            AFObject diffUomGroupUom = null;

            // object carried over from source item, which is the equation target
            if (!string.IsNullOrEmpty(equationAttr))
            {
                // Check the UOM target and add it to the collection. There may be paths, so we will need to take
                // the last string in the path and parse it out.
                int i = equationAttr.LastIndexOf('\\');
                // Only the text after the last backslash names the target, so "Units\Metric\m"
                // gives "m".
                string equationStr = i < 0 ? equationAttr : equationAttr.Substring(i + 1);
                diffUomGroupUom = FindChildObject(childIdentity, equationStr, subMoniker, false);

                // The found UOM will be null if it has not been loaded yet at this point or doesn't exist in the given UOM DB.
                if (diffUomGroupUom == null)
                {
                    // The source object may not have been imported yet.  Save the information to resolve this later.
                    string errMsg = AFSupport.FormatString(Properties.Resources.ERR_IMPORT_CANT_FIND_UOM_MAPPING_TARGET, FriendlyName(true, false), equationStr, equationStr);
                    // A target not found yet is saved as a deferred change to retry after the rest
                    // of the import. ImportDeferred reads this array by position, so the order of
                    // its entries must stay as it is.
                    var newDeferred = new AFDeferredChange(new object[]{ this, // importItem
                            errMsg, // message
                            identityName, // XML_TYPE_ATTR
                            equationStr, // mappedTargetName
                            childIdentity, 
                            subMoniker,
                            groupName, // Bulk attribute name 
                            group }, // result target group to process at the resolve phase
                        importInfo.ReaderCurrentLineNumber, importInfo.ReaderCurrentPosition);
                    importInfo.AddDeferredChange(newDeferred);
                }
                else
                {
                    string errMessage = null;
                    // When the mapping can't be added and a reason is given, an error event is
                    // raised and null returned; a false result without a reason falls through and
                    // returns the target.
                    if (!InternalImportAddMapping(importInfo, groupName, group, childIdentity, diffUomGroupUom, out errMessage))
                    {
                        if (!string.IsNullOrEmpty(errMessage))
                        {
                            importInfo.RaiseProgressEvent(this, new ArgumentException(errMessage), true);
                            return null;
                        }
                    }
                }
            }
            else if (importInfo.AllowUpdate && group != null && group.Mappings.ContainsKey(this))
            {
                // An empty target with updates allowed removes the existing mapping for this unit
                // and counts it as imported.
                if (importInfo.HasEventHandler)
                {
                    var e = new AFProgressEventArgs(AFProgressStatus.InProgress, childIdentity, subMoniker, AFSupport.FormatString(Properties.Resources.MSG_IMPORT_REMOVING_UOM_MAPPING, Name, group.Name));
                    importInfo.RaiseProgressEvent(this, e);
                }
                group.Mappings.Remove(this); // Remove the mapping
                importInfo.IncrementImportedCounts(false, childIdentity);
                return null;
            }
            return diffUomGroupUom;
        }

        /// <summary>
        /// Adds the mapping from this unit to item in the group and returns true once it is stored;
        /// nothing happens unless update or create is allowed. A missing group is created only for
        /// CSV imports that allow create; otherwise the reason is returned and the result is false.
        /// </summary>
        private bool InternalImportAddMapping(AFImportInfo importInfo, string uomGroupString, UOMGroup group, AFIdentity childIdentity, AFObject item, out string errMessage)
        {
            bool isProcessed = false;
            errMessage = null;

            if (importInfo.AllowUpdate || importInfo.AllowCreate)
            {
                if (null == group)
                {
                    if (importInfo.UseCSV && importInfo.AllowCreate)
                    {
                        // CSV always has group name and the Create attributes to auto-create and map to the UOM.
                        group = MyUOMDatabase.UOMGroups.Add(uomGroupString);
                        if (importInfo.HasEventHandler)
                        {
                            var e = new AFProgressEventArgs(AFProgressStatus.InProgress, AFIdentity.UOMGroup, group.ID,
                                AFSupport.FormatString(Properties.Resources.MSG_IMPORT_AUTO_ADDED_UOMGROUP, uomGroupString, Name, item.MyName));
                            importInfo.RaiseProgressEvent(this, e);
                        }
                    }
                    else
                    {
                        // CSV shouldn't get here since the CSV header has UOMGroup and Create, unless no UOMGroup exists
                        if (importInfo.UseCSV)
                            errMessage = AFSupport.FormatString(Properties.Resources.ERR_IMPORT_CANT_AUTO_ADD_UOMGROUP, uomGroupString, Name, item.MyName);
                        else
                            errMessage = AFSupport.FormatString(Properties.Resources.ERR_IMPORT_UOMGROUP_NOT_FOUND, uomGroupString, Name, item.MyName);
                        return false;
                    }
                }
                // A non-UOM item stores a null target; the import count rises only for a non-null
                // item.
                group.Mappings[this] = item as UOM; // add a new mapping between this UOM and the other UOM
                isProcessed = true;

                // Count as part of importExport progress (for UI)
                if (item != null)
                    importInfo.IncrementImportedCounts(false, childIdentity);
            }
            return isProcessed;
        }

        /// <summary>
        /// Applies one imported row or node in order: name, abbreviation, description, then the
        /// reference link as factor and offset or as formulas, and for CSV the group mapping
        /// columns. Every value is read from nodeValues as a string, and one variable is reused for
        /// each column read.
        /// </summary>
        internal override void ImportNodeUpdate(AFImportInfo importInfo, string strName, IDictionary nodeValues)
        {
            try
            {
                Name = strName; // for delete pattern where it hasn't been set yet for xml and CSV imports
                // check this property; a PI DA 2.8.2 CSV bug exported Abbreviation as the same as the name, which we ignore and use Name as the default
                String abbreviationAttr = nodeValues[XML_ABBREVIATION_COL] as String;
                // An abbreviation is applied only when given and different. A failed duplicate
                // check raises an error event, and processing stops when RaiseProgressEvent
                // returns true.
                if (abbreviationAttr != null && abbreviationAttr != Abbreviation)
                {
                    string reason;
                    if (Database.UOMs.CheckAbbreviation(Name, abbreviationAttr, out reason))
                        Abbreviation = abbreviationAttr;
                    else
                    {
                        Exception e = new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_UOM_ABBREVIATION, abbreviationAttr, strName, reason));
                        if (importInfo.RaiseProgressEvent(this, e, true))
                            return;
                    }
                }

                abbreviationAttr = nodeValues[XML_DESCRIPTION_COL] as String;
                if (abbreviationAttr != null)
                    Description = abbreviationAttr;

                // hold until we have a UOMClass and complete other validation in next iteration
                double refFactor = 1; // set factor to Base
                // These defaults describe a unit equal to its reference: factor 1, offset 0 and no
                // formulas.
                double refOffset = 0;
                string refFormulaFrom = null;
                string refFormulaTo = null;
                string refAbbreviation = null;
                UOM refUOM = null;

                abbreviationAttr = nodeValues[XML_REFFACTOR_COL] as String;
                if (!String.IsNullOrEmpty(abbreviationAttr))
                {
                    refFactor = importInfo.ReadDouble(abbreviationAttr);
                }
                abbreviationAttr = nodeValues[XML_REFOFFSET_COL] as String;
                if (!String.IsNullOrEmpty(abbreviationAttr))
                {
                    refOffset = importInfo.ReadDouble(abbreviationAttr);
                }

                abbreviationAttr = nodeValues[XML_REFFORMULAFROM_COL] as String;
                if (!String.IsNullOrEmpty(abbreviationAttr))
                {
                    refFormulaFrom = abbreviationAttr;
                }
                abbreviationAttr = nodeValues[XML_REFFORMULATO_COL] as String;
                if (!String.IsNullOrEmpty(abbreviationAttr))
                {
                    refFormulaTo = abbreviationAttr;
                }

                abbreviationAttr = nodeValues[XML_REFUOM_COL] as String;
                // With the older schema, one specific pair of abbreviation and reference name has
                // its reference name replaced before the lookup.
                if (abbreviationAttr != null)
                {
                    refAbbreviation = abbreviationAttr;
                    if (importInfo.IsAF1Schema && string.Equals(Abbreviation, "MM aft3/d", StringComparison.OrdinalIgnoreCase) && string.Equals(refAbbreviation, "cubic foot per second", StringComparison.OrdinalIgnoreCase))
                    { // AF 1.x --> switch "cubic foot per second" to match what we do in AF 2.x
                        refAbbreviation = "actual cubic foot per second";
                        _ = Database.UOMs[refAbbreviation];
                    }
                    refUOM = Database.UOMs[refAbbreviation];
                    // A reference name that can't be found stops the row with an error only when
                    // the unit already had a reference; a unit without one continues with no
                    // reference.
                    if (refUOM == null && RefUOM != null)
                    {
                        Exception e = new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_REFUOM_NOT_FOUND, refAbbreviation, strName));
                        importInfo.RaiseProgressEvent(this, e, true);
                        return;
                    }
                }
                // Factor and offset are applied only with a found reference and no formulas. Any
                // formula goes to UpdateFormula, which throws when a formula or the reference is
                // missing, and that exception reaches the handler below. With neither, the link is
                // left unchanged.
                if (refFormulaFrom == null && refFormulaTo == null && refUOM != null)
                {
                    Update(refUOM, refFactor, refOffset);
                }
                else if (refFormulaFrom != null || refFormulaTo != null)
                {
                    UpdateFormula(refUOM, refFormulaFrom, refFormulaTo);
                }
                // Import CSV UOM mappings as part of the CSV
                if (importInfo.UseCSV)
                {
                    foreach (string key in nodeValues.Keys)
                    {
                        if (!string.IsNullOrEmpty(key) &&
                                key.StartsWith(CSV_UOMMAPPING_PREFIX, StringComparison.OrdinalIgnoreCase) &&
                                key.EndsWith(CSV_UOMMAPPING_SUFFIX, StringComparison.OrdinalIgnoreCase) &&
                                nodeValues[key] is String)
                        {
                            // Strips the brackets: "[Metric]" gives "Metric".
                            string groupName = key.Substring(1);
                            groupName = groupName.Substring(0, groupName.Length-1);                           

                            ImportMapping(importInfo, XML_UOMMAPPING_COL, groupName, nodeValues[key] as string);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Don't catch just any exception
                if (AFImportInfo.IsCatchableException(ex))
                {
                    // Errors that AFImportInfo deems catchable become progress events; others are
                    // rethrown.
                    if (importInfo.RaiseProgressEvent(this, ex, true))
                        return;
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Retries a mapping saved by ImportMapping, reading the array by position: 3 the target
        /// name, 4 the identity, 5 the ID, 6 the group name and 7 the group. The group object wins,
        /// otherwise the group is looked up by name. Returns false while the target is still
        /// missing, or when adding fails with a reason, which then replaces the message at index 1.
        /// </summary>
        internal override bool ImportDeferred(AFImportInfo importInfo, object[] deferredChanges)
        {
            bool resolved = false;
            // If the reference string and mapping UOM group exists, create the mapping; otherwise throw a "cannot find" error.
            string referenceString = deferredChanges[3] as string;
            AFIdentity childIdentity = deferredChanges[4] is AFIdentity ? (AFIdentity)deferredChanges[4] : AFIdentity.All;
            Guid refMoniker = deferredChanges[5] is Guid ? (Guid)deferredChanges[5] : Guid.Empty;
            string uomGroupString = deferredChanges[6] as string; // for 1.1 uses uomGroupString
            UOMGroup group = deferredChanges[7] as UOMGroup; // for 1.2+ cast to UOMGroup
            if (group == null && !string.IsNullOrEmpty(uomGroupString))
                group = MyUOMDatabase?.UOMGroups?[uomGroupString];
            AFObject diffUOMGroupUOM = FindChildObject(childIdentity, referenceString, refMoniker, false);
            if (diffUOMGroupUOM != null)
            {
                string errMessage = null;
                resolved = InternalImportAddMapping(importInfo, uomGroupString, group,
                    childIdentity, diffUOMGroupUOM, out errMessage);
                if (!resolved && !string.IsNullOrEmpty(errMessage))
                    deferredChanges[1] = errMessage;
                else
                    resolved = true;
            }
            return resolved;
        }

        // Only called by UOMCollection.Export(), never any other collection
        internal static void ExportResolveMappingList(AFExportInfo exportInfo)
        {
            // When all references are wanted, adds to the export every unit reachable through
            // group mappings from the units already listed and from their reference units.
            if (exportInfo != null && exportInfo.AllReferences)
            {
                ListDictionary list = exportInfo.ExportList;
                if (list != null)
                {
                    AFCollectionList<AFObject> uomList = list[typeof(UOM).Name] as AFCollectionList<AFObject>;
                    if (uomList != null)
                    {
                        // Works on a copy, so units added to the export list by the
                        // ExportBuildList calls below don't change the loop.
                        AFObject[] exportUOMs = new AFObject[uomList.Count];
                        uomList.CopyTo(exportUOMs, 0);

                        List<UOM> mappedUOMList = new List<UOM>(); // container for all mapped UOMs

                        // Iterate through the UOMs to be exported and build up the mapping list
                        foreach (AFObject item in exportUOMs)
                        {
                            UOM uom = item as UOM;
                            if (uom != null && !uom.IsDeleted)
                            {
                                ExportBuildMappingList(uom, ref mappedUOMList);
                                // ReferenceUOM must also be mapped since the value will always be delivered 
                                // to the caller based on the reference UOM. i.e., Degree F -> K
                                if (uom.RefUOM != null && !uom.RefUOM.IsDeleted)
                                    ExportBuildMappingList(uom.RefUOM, ref mappedUOMList);
                            }
                        }

                        if (mappedUOMList != null)
                        {
                            // Invokes the standard export to build up the list of exported objects
                            foreach (UOM uom in mappedUOMList)
                            {
                                if (uom != null)
                                    uom.ExportBuildList(exportInfo, false, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects, without repeats, every unit reachable from rootUOM by following group mappings
        /// depth first. Example: A maps to B in one group and B maps to C in another, so the list
        /// becomes B, C. The Contains check ends cycles: for A mapping to B and B back to A, the
        /// walk stops after both are added.
        /// </summary>
        internal static void ExportBuildMappingList(UOM rootUOM, ref List<UOM> mappedUOMList)
        {
            if (rootUOM != null && !rootUOM.IsDeleted && mappedUOMList != null)
            {
                // Iterates through the UOMGroups looking for a matching mapping
                if (rootUOM.MyUOMDatabase?.UOMGroups != null)
                {
                    foreach (var group in rootUOM.MyUOMDatabase.UOMGroups)
                    {
                        if (group?.Mappings != null)
                        {
                            // Found a mapping
                            UOM mappedUOM = null;
                            if (group.Mappings.TryGetValue(rootUOM, out mappedUOM))
                            {
                                if (mappedUOM != null && !mappedUOM.IsDeleted && !mappedUOMList.Contains(mappedUOM))
                                {
                                    mappedUOMList.Add(mappedUOM);
                                    // Recurse to handle the case where the mappedUOM is a member of another UOMGroup
                                    ExportBuildMappingList(mappedUOM, ref mappedUOMList);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the standard CSV columns string object used for exporting.
        /// </summary>
        /// <param name="uomDB">The UOM database whose UOM groups add mapping columns.</param>
        /// <returns>Returns the standard CSV columns object used for exporting an UOM.</returns>
        internal static AFCsvColumns GetCsvColumns(UOMDatabase uomDB)
        {
            // Starts from the standard columns, adds the unit's own columns, then one "[group]"
            // column per non-deleted group in the database, so the column set depends on the
            // groups present.
            AFCsvColumns cols = AFObject.GetStandardCsvColumns(true);
            if (cols == null)
                cols = new AFCsvColumns();

            if (cols != null)
            {
                // add UOM-specific columns
                cols.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, XML_DESCRIPTION_COL, Properties.Resources.CSVCOL_DESC_DESCRIPTION, typeof(UOM), typeof(String)));
                cols.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, XML_ABBREVIATION_COL, Properties.Resources.CSVCOL_DESC_UOM_ABBREVIATION, typeof(UOM), typeof(String)));
                cols.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, CSV_ORIGIN_COL, Properties.Resources.CSVCOL_DESC_UOM_ORIGIN, typeof(UOM), typeof(String)));
                cols.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, XML_REFUOM_COL, Properties.Resources.CSVCOL_DESC_UOM_REFUOM, typeof(UOM), typeof(String)));
                cols.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, XML_REFFACTOR_COL, Properties.Resources.CSVCOL_DESC_UOM_REFFACTOR, typeof(UOM), typeof(double)));
                cols.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, XML_REFOFFSET_COL, Properties.Resources.CSVCOL_DESC_UOM_REFOFFSET, typeof(UOM), typeof(double)));
                cols.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, XML_REFFORMULAFROM_COL, Properties.Resources.CSVCOL_DESC_UOM_REFFORMULAFROM, typeof(UOM), typeof(String)));
                cols.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, XML_REFFORMULATO_COL, Properties.Resources.CSVCOL_DESC_UOM_REFFORMULATO, typeof(UOM), typeof(String)));

                cols.SetType(typeof(UOM));

                // add the CSV UOM Mapping columns if necessary...
                if (uomDB != null && uomDB.UOMGroups != null)
                {
                    foreach (var group in uomDB.UOMGroups)
                    {
                        if (group != null && !group.IsDeleted)
                            cols.Add(new AFCsvColumn(false,
                                string.Empty, // empty since owner is encoded in the column name "[GROUP]"
                                CSV_UOMMAPPING_PREFIX + group.Name + CSV_UOMMAPPING_SUFFIX,
                                AFSupport.FormatString(Properties.Resources.CSVCOL_DESC_UOM_MAPPING, group.IdentityString, group.Name),
                                typeof(Dictionary<UOM,UOM>), typeof(UOM)));
                    }
                }
            }
            return cols;
        }
        #endregion

        #region Refresh()
        internal override void GetChanges(IdcObjectData changes, IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            // Copies the stored fields into a dcUOM change record appended to the database's UOM
            // list. Rare fields are copied only when allocated and otherwise keep the record's
            // defaults; the canonical factor is read through Factor, which resolves it if needed.
            dcUOM change = new dcUOM();
            base.GetChanges(changes, change, parentCollection, idx);

            change.UOMClassID = _uomClassID; 
            change.RefUOMID = _refUOMID; 
            change.Description = _description;
            change.Abbreviation = _abbreviation;
            if (_uomRareDataMembers != null)
            {
                change.RefFormulaFrom = _uomRareDataMembers.refFormulaFrom;
                change.RefFormulaTo = _uomRareDataMembers.refFormulaTo;
                change.RefOffset = _uomRareDataMembers.refOffset;
                change.CanonicalOffset = Offset;
            }
            change.RefFactor = _refFactor; 
            change.CanonicalFactor = Factor;

            ((dcUOMDatabase)changes).UOMList.Add(change);
        }
        /// <summary>
        /// Merges an incoming record into this unit field by field, marking the result changed for
        /// each difference. Text fields compare ignoring case, so a difference in case alone is not
        /// applied.
        /// </summary>
        internal override bool UpdateHeaderImplementation(IdcObjectData data, IdcObjectHeader header)
        {
            bool changed = base.UpdateHeaderImplementation(data, header);
            dcUOM uom = header as dcUOM;
            if (uom != null)
            {
                if (_uomClassID != uom.UOMClassID)
                {
                    SetBool(ref changed);
                    _uomClassID = uom.UOMClassID;
                }
                if (_refUOMID != uom.RefUOMID)
                {
                    SetBool(ref changed);

                    // A new reference ID drops the cached factor record, so the next Factor or
                    // RefUOM read recomputes it against the new reference.
                    _deferredMembers = null;

                    if (_uomRareDataMembers != null)
                        _uomRareDataMembers.offset = 0;

                    _refUOMID = uom.RefUOMID;
                }
                if (!AFSupport.StringCompare(_description, uom.Description, true))
                { 
                    SetBool(ref changed);
                    _description = uom.Description;
                }
                if (!AFSupport.StringCompare(_abbreviation, uom.Abbreviation, true)) 
                {
                    SetBool(ref changed);
                    string oldAbbrev = _abbreviation;
                    _abbreviation = uom.Abbreviation;
                    // Re-keying needs the old abbreviation; when there was none, the collections
                    // are left as they are.
                    if (!string.IsNullOrEmpty(oldAbbrev))
                        ChangeItemAbbreviation(oldAbbrev);
                }
                if (Origin != uom.UOMOrigin)
                {
                    SetBool(ref changed);
                    Origin = uom.UOMOrigin;
                }
                if (!AFSupport.StringCompare(RefFormulaFrom, uom.RefFormulaFrom, true))
                {
                    SetBool(ref changed);
                    // A changed formula drops its compiled method, so the next conversion compiles
                    // the new text.
                    if (_uomRareDataMembers == null)
                        _uomRareDataMembers = new UOMRareDataMembers();
                    _uomRareDataMembers.refCompiledFormulaFrom = null;
                    _uomRareDataMembers.refFormulaFrom = uom.RefFormulaFrom;
                }
                if (!AFSupport.StringCompare(RefFormulaTo, uom.RefFormulaTo, true))
                {
                    SetBool(ref changed);
                    if (_uomRareDataMembers == null)
                        _uomRareDataMembers = new UOMRareDataMembers();
                    _uomRareDataMembers.refCompiledFormulaTo = null;
                    _uomRareDataMembers.refFormulaTo = uom.RefFormulaTo;
                }
                if (_refFactor != uom.RefFactor)
                {
                    SetBool(ref changed);
                    _refFactor = uom.RefFactor;
                    // Dropping the record forces the canonical factor to be recomputed with the
                    // new RefFactor.
                    _deferredMembers = null;
                }
                if (RefOffset != uom.RefOffset)
                {
                    SetBool(ref changed);
                    if (_uomRareDataMembers == null)
                        _uomRareDataMembers = new UOMRareDataMembers();
                    _uomRareDataMembers.refOffset = uom.RefOffset;
                }

                // Changed units with a class are queued on the data record's
                // ReferenceUOMUpdateList when the data is a dcUOMDatabase.
                if (changed && Class != null)
                    (data as dcUOMDatabase)?.ReferenceUOMUpdateList.Add(this);  
            }
            return changed;
        }
        #endregion

        #region Private/internal members

        // Deferred members have been split from the main class in order keep the class smaller (64 bytes or less)
        // in order to improve CPU cache hits.

        /// <summary>
        /// Holds a range of member variables that can be deferred or are infrequently used together.
        /// This reduces the memory foot print of the UOM class instance (better cache experience).
        /// </summary>
        class DeferredMembers
        {
            /// <summary>
            /// Canonical factor, which is 0 for formula units.
            /// </summary>
            public readonly double Factor;
            public readonly UOM RefUom;

            public DeferredMembers( UOM refUom, double factor)
            {
                RefUom = refUom; 
                Factor = factor;
            }

            /// <summary>
            /// Stays valid while the reference is null or not deleted; ResolveDeferredMembers
            /// rebuilds the record once this turns false.
            /// </summary>
            public bool IsValid => !(RefUom?.IsDeleted ?? false);
        }

        /// <summary>
        /// Holds a range of member variables that are rarely used (eg. "offset" and "refOffset").
        /// This class is only allocated when necessary to save memory.
        /// </summary>
        class UOMRareDataMembers
        {
            /// <summary>
            /// Formula text as stored; null when factor and offset are used instead.
            /// </summary>
            internal string refFormulaFrom;
            internal string refFormulaTo;
            /// <summary>
            /// Compiled methods cached per instance; null until the first conversion and reset
            /// whenever the formula text changes.
            /// </summary>
            internal MethodInfo refCompiledFormulaFrom;
            internal MethodInfo refCompiledFormulaTo;
            /// <summary>
            /// Offset relative to the reference unit, applied after RefFactor.
            /// </summary>
            internal double refOffset;
            internal double offset;  // not typically used since offset = refUOM.offset + refOffset * refUOM.factor
        }
        #endregion
    }
}
