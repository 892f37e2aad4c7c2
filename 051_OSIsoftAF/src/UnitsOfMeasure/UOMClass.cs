/*
 * Represents one category of units that share a base for conversion, and owns two sub-collections:
 * its UOMs, and the base classes that define it as a product of other classes raised to powers.
 * Instances come from the static Create methods, which give back an already cached object with the
 * same ID when the PI system manager has one. Base units move as text in CSV:
 * UOMBaseClasses.ToString writes an expression such as "(A * B) / C^2", and SetBaseUnits(string)
 * parses it back into classes and signed powers. Export puts base classes ahead of this class and
 * its UOMs after it, while GetChanges and UpdateData move the persistent state to and from a
 * dcUOMDatabase.
 */
namespace OSIsoft.AF.UnitsOfMeasure
{
    #region Using Directives

    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Collections.Generic;
	using System.ComponentModel;

    using OSIsoft.AF;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Properties;
    using OSIsoft.AF.Support;
    using OSIsoft.AF.Time;

    using OSIS = OSIsoft.AF.Service;

    #endregion	

    /// <summary>
    /// This class represents a unit of measure class -- a category of units of measure sharing a common base for making conversions.
    /// </summary>
    [Serializable]
    public sealed class UOMClass : AFObject, IAFNamedObject, IAFObjectDescription, IComparable<UOMClass>
    {
        #region XML Constants

        /// <summary>
        /// Column names shared by XML export, CSV column definitions and import; CanonicalID is
        /// only written when the export asks for unique IDs.
        /// </summary>
        internal const string XML_CANONICALUOM_COL = "CanonicalUOM";
        internal const string XML_CANONICALABBR_COL = "CanonicalAbbr";
        internal const string XML_CANONICALID_COL = "CanonicalID";
        internal const string XML_DESCRIPTION_COL = "Description";

        #endregion

        // base class fields
        private string _description;
        /// <summary>
        /// Persisted ID of the canonical UOM; CanonicalUOM turns it into an object on demand
        /// through Database.UOMs.
        /// </summary>
        private Guid _canonicalUOMID;
        /// <summary>
        /// Set only when the parent collection is a UOMClasses; otherwise it stays null, and
        /// CanonicalUOM, ParseUnitAndPower and ImportNodeAdd all go through Database.
        /// </summary>
        private UOMDatabase _uomDatabase;

        // Non-persistent data
        private UOMs _uoms;
        /// <summary>
        /// Created in the constructor by CreateSubCollections; UOMBaseClasses.CheckBaseUOM walks
        /// these collections recursively to find circular references.
        /// </summary>
        private UOMBaseClasses _baseClasses;
        /// <summary>
        /// Cached result of CanonicalUOM; cleared when it is deleted or when the canonical ID
        /// changes.
        /// </summary>
        private UOM _canonicalUOM;

        #region Constants
        // CSV constants
        private const string CSV_OBJECT_TYPE = "UOMClass";
        /// <summary>
        /// Holds the base-unit expression in the grammar that UOMBaseClasses.ToString writes and
        /// SetBaseUnits(string) reads.
        /// </summary>
        private const string CSV_BASEUNITS_COL = "BaseUnits";
        #endregion

        #region Object Identity and Caching
        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.UOMClass; }
        }

        internal sealed override AFName StorageForName { get; set; }
        internal override bool StorageForIsDeleted { get; set; }
        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Always builds a new instance first, then asks the manager cache for an object with the
        /// same ID; a cached one wins and the new instance is dropped. With no PISystem the ?.
        /// yields null and ?? returns the new item.
        /// </summary>
        internal static UOMClass Create(AFCollection parentCollection, Guid id, string name, bool inLoad)
        {
            UOMClass item = new UOMClass(parentCollection, id, name, inLoad);
            return item.PISystem?.Manager.FindObject<UOMClass>(AFTime.MaxValue, AFIdentity.UOMClass, item.ID, true) ?? item;
        }

        /// <summary>
        /// Load path: if the cache already holds this ID, that object is returned unchanged; only a
        /// fresh instance is filled from the service data, with inLoad set to true.
        /// </summary>
        internal static UOMClass Create(AFCollection parentCollection, OSIS.IdcObjectData data, OSIS.IdcObjectHeader header)
        {
            // Base functions agree not to return null
            UOMClass item = new UOMClass(parentCollection, header.UniqueID, header.Name, true);
            UOMClass cacheItem = item.PISystem?.Manager.FindObject<UOMClass>(AFTime.MaxValue, AFIdentity.UOMClass, item.ID, true);
            if (cacheItem != null) return cacheItem;
            
            item.UpdateData(data, header, false, true);
            return item;
        }

        /// <summary>
        /// Private so that callers go through Create and its cache lookup.
        /// </summary>
        private UOMClass(AFCollection parentCollection, Guid id, string name, bool inLoad)
            : base(parentCollection, id)
        {
            StorageForName = AFName.Create(this, name, inLoad);

            if (parentCollection is UOMClasses)
            {
                UOMClasses collection = (UOMClasses)parentCollection;
                _uomDatabase = collection.Database;
            }

            // Runs here so that BaseClasses and UOMs are non-null from construction onward.
            CreateSubCollections();
        }
        #endregion

        /// <summary>
        /// Creates each collection only if it is missing, so the repeated call from UpdateData
        /// keeps existing collections.
        /// </summary>
        private void CreateSubCollections()
        {
            if (_uoms == null)
                _uoms = new UOMs(AFCollectionType.SubCollection, this);
            if (_baseClasses == null)
                _baseClasses = new UOMBaseClasses(AFCollectionType.SubCollection, this);
        }

        #region Generic Methods

        /// <summary>
        /// Orders by name, ignoring case under the current culture; a null other sorts first by
        /// returning 1.
        /// </summary>
        int IComparable<UOMClass>.CompareTo(UOMClass other)
        {
            if (other == null)
                return 1;
            return string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the value of the Name property of the base class.
        /// </summary>
        /// <value>
        /// The the Name property of the base class.
        /// </value>
        public string Name 
        {
            get { return MyName; }
            set { MyName = value; }
        }

        /// <summary>
        /// Gets or sets the value of the Description property of the base class.
        /// </summary>
        /// <value>
        /// The the Description property of the base class.
        /// </value>
        public string Description 
        {
            get { return NonNullString(_description); }
            set
			{
				// The comparison goes through the getter, so assigning a value equal to the
				// current description does no checkout and raises no events.
				if (Description != value)
				{
                    // Validation runs before InitEventItems and the checkout, so a rejected value
                    // throws without checking the object out.
                    ValidateDescription(value);
                    bool initArgs = InitEventItems();
                    try
                    {
                        // Checkout comes before the field changes; RaiseEventItems sits in
                        // finally, so the event setup is always closed even if the checkout
                        // throws.
                        AutoCheckOut(null, false, true, true, true);
                        // assign to _description and not Description property
                        _description = value;
                    }
                    finally
                    {
                        RaiseEventItems(initArgs);
                    }
				}
			}
        }


        /// <summary>
        /// Gets the value of the Database property.
        /// </summary>
        /// <value>
        /// A UOMDatabase object containing the unit of measure.
        /// </value>
        public UOMDatabase Database        
        {
            get { return _uomDatabase; }
        }

        /// <summary>
        /// Gets the value of the standard base class for this class.
        /// </summary>
        /// <value>
        /// UOM object that is the standard base class for this class.
        /// </value>
        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification="Needed since CanonicalUOMID is a guid")]
        public UOM CanonicalUOM
        {
            get
            {
                // A cached UOM that has since been deleted is dropped, so the next step resolves
                // the ID again through Database.UOMs.
                if (_canonicalUOM != null && _canonicalUOM.IsDeleted)
                    _canonicalUOM = null;

                if (_canonicalUOM == null)
                    _canonicalUOM = Database.UOMs[_canonicalUOMID];
                return _canonicalUOM;
            }
        }

        /// <summary>
        /// Returns true if the UOM cannot be expressed as a complex base type, i.e. BaseClasses collection is empty.
        /// </summary>
        /// <value>True if the UOM cannot be expressed as a complex base type, false otherwise.</value>
        public bool IsBaseClass
        {
            // A class is a base class exactly when its BaseClasses collection has no items.
            get { return BaseClasses.Count == 0; }
        }
        #endregion

        #region Child Collection properties
        /// <summary>
        /// This collection contains unit of measure members for a unit of measure class.
        /// </summary>
        /// <value>
        /// A UOMBaseClasses collection item defining the new unit.
        /// </value>
        public UOMBaseClasses BaseClasses
        {
            get { return _baseClasses; }
        }

        /// <summary>
        /// This collection contains unit of measure members for a unit of measure class.
        /// </summary>
        /// <value>
        /// A UOMs collection item defining the new unit.
        /// </value>
        public UOMs UOMs 
        { 
            get { return _uoms; } 
        }
        #endregion


        /// <summary>
        /// Defines which unit of measure to use when no unit of measure
        /// is specified.
        /// </summary>
        /// <param name="uomClass">The unit of measure class.</param>
        /// <param name="power">The exponential power value for the new unit.</param>
        [Browsable(false)]
        [Obsolete("Use BaseClasses.Add().")]
        public void AddBaseUOM(UOMClass uomClass, int power)
        {
            // The int power is narrowed to short with a cast before it reaches BaseClasses.Add.
            BaseClasses.Add(uomClass, (short)power);
        }


        /// <summary>
        /// Returns an array of unit-of-measure class objects and corresponding array of integers representing
        /// the powers of the unit-of-measure class objects making up the new combined unit.
        /// </summary>
        /// <param name="baseClass">An array of UOMClass objects</param>
        /// <param name="basePower">An array of power values</param>
        [Browsable(false)]
        [Obsolete("Use UOMClass.BaseClasses collection.")]
        public void GetBaseUOMs(out UOMClass[] baseClass, out int[] basePower)
        {
            // Both arrays are sized from the same Count and filled by the same index, so
            // baseClass[i] pairs with basePower[i].
            baseClass = new UOMClass[BaseClasses.Count];
            basePower = new int[BaseClasses.Count];
            for (int i = 0; i < BaseClasses.Count; ++i)
            {
                baseClass[i] = BaseClasses[i].Class;
                basePower[i] = BaseClasses[i].Power;
            }
        }


        // Functions

        internal void UpdateCanonicalUOMID(Guid canonicalUOMID)
        { 
            // The ID is set here and the cached _canonicalUOM is cleared, so it is resolved again
            // from the new ID.
            _canonicalUOM = null;
            // Only the ID is kept; CanonicalUOM resolves the new object on its next read.
            _canonicalUOMID = canonicalUOMID;
        }

        // Internal Members

        #region Subclass Member Stubs
        protected override void ValidateNameInParentCollection(string newName)
        {
            // Checks the proposed name against the sibling classes in the parent UOMClasses
            // collection.
            UOMClasses collection = this.ParentCollection<UOMClasses>();
            this.ValidateName<UOMClass>(collection, newName, "name");
        }

        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            // Re-keys this class under its new name in the parent collection; with no parent
            // nothing happens.
            UOMClasses reg = this.ParentCollection<UOMClasses>();
            if (reg != null)
                reg.ChangeItemName(this, newName);
        }
        #endregion  Subclass Member Stubs

        #region Import/Export

        /// <summary>
        /// Parses a base-unit expression into classes and signed powers. For example "(A * B) /
        /// C^2" splits on '/' into "(A * B)" and "C^2", the parentheses are stripped, and the
        /// result is classes [A, B, C] with powers [1, 1, -2]. "1 / C" gives only C with power -1.
        /// A null or empty expression passes empty arrays, which clears existing base classes.
        /// </summary>
        internal void SetBaseUnits(string baseUnitsExpression)
        {
            List<UOMClass> classes = new List<UOMClass>();
            List<short> powers = new List<short>();
            if (!string.IsNullOrEmpty(baseUnitsExpression))
            {
                string[] expr = baseUnitsExpression.Split('/');
                string numerator = expr[0].Trim();
                string denominator = (expr.Length > 1) ? expr[1].Trim() : string.Empty;
                // Only one '/' is allowed; this check comes after the two sides have been taken
                // from the split.
                if (expr.Length > 2)
                    throw new ArgumentException(Resources.ERR_INVALID_BASE_UNITS_EXPRESSION, "baseUnitsExpression");

                // Outer parentheses are removed only when both are present, matching how ToString
                // wraps a side that has more than one term.
                if (numerator.StartsWith("(", StringComparison.Ordinal) && 
                    numerator.EndsWith(")", StringComparison.Ordinal))
                    numerator = numerator.Substring(1, numerator.Length - 2).Trim();
                // "1" is the placeholder ToString writes for the numerator when every power is
                // negative, so it adds no class.
                if (!string.Equals(numerator, "1", StringComparison.Ordinal))
                {
                    expr = numerator.Split('*');
                    foreach (string s in expr)
                    {
                        UOMClass cls;
                        short power;
                        // Empty terms, for example from a trailing '*', make ParseUnitAndPower
                        // return false and are skipped; an unknown class name throws instead.
                        if (ParseUnitAndPower(s.Trim(), out cls, out power))
                        {
                            classes.Add(cls);
                            powers.Add(power);
                        }
                    }
                }

                if (denominator.StartsWith("(", StringComparison.Ordinal) && 
                    denominator.EndsWith(")", StringComparison.Ordinal))
                    denominator = denominator.Substring(1, denominator.Length - 2).Trim();
                if (!string.Equals(denominator, "1", StringComparison.Ordinal))
                {
                    expr = denominator.Split('*');
                    foreach (string s in expr)
                    {
                        UOMClass cls;
                        short power;
                        if (ParseUnitAndPower(s.Trim(), out cls, out power))
                        {
                            classes.Add(cls);
                            // Denominator powers are negated, so "C^2" below the line is stored as
                            // -2; the cast is needed because negating a short yields an int.
                            powers.Add((short)-power);
                        }
                    }
                }
            }
            SetBaseUnits(classes.ToArray(), powers.ToArray());
        }

        /// <summary>
        /// Changes the collection only as much as needed. If it is non-empty, has the same count
        /// and contains every given name, each power is updated in place and the method returns.
        /// Otherwise the collection is cleared and rebuilt. Example: existing {A:1, B:1} with input
        /// [A, B] and powers [1, 2] only sets B's power to 2.
        /// </summary>
        internal void SetBaseUnits(UOMClass[] baseClass, short[] basePower)
        {
            if (BaseClasses.Count > 0)
            {
                bool clear = false;
                if (baseClass.Length != BaseClasses.Count)
                {
                    clear = true;
                }
                else
                {
                    for (int i = 0; i < baseClass.Length && i < basePower.Length; i++)
                    {
                        UOMClass bc = baseClass[i];
                        short bp = basePower[i];
                        // Looked up by name because a UOMBaseClass takes its Name from its Class;
                        // a missing name forces a full rebuild.
                        if (!BaseClasses.Contains(bc.Name))
                        {
                            clear = true;
                            break;
                        }
                        if (BaseClasses[bc.Name].Power != bp)
                            BaseClasses[bc.Name].Power = bp;
                    }
                }

                if (!clear)
                    return;

                // Rebuilding goes through Add, which rejects a class that refers to itself and,
                // through InsertItem, checks for circular references.
                BaseClasses.Clear();
            }

            // Only indexes present in both arrays are used, so the shorter array sets the count.
            for (int i = 0; i < baseClass.Length && i < basePower.Length; i++)
                BaseClasses.Add(baseClass[i], basePower[i]);
        }

        /// <summary>
        /// Splits one term such as "B^3" into class B and power 3; a term without '^' gets power 1.
        /// A '^' in first position is treated as no caret, so the whole text is looked up as a
        /// name. Only empty input returns false; an unparsable power or an unknown class throws
        /// ArgumentException.
        /// </summary>
        private bool ParseUnitAndPower(string input, out UOMClass uomClass, out short power)
        {
            power = 1;
            uomClass = null;
            if (string.IsNullOrEmpty(input))
                return false;
            int i = input.IndexOf('^');
            if (i <= 0)
            {
                uomClass = Database.UOMClasses[input];
            }
            else
            {
                uomClass = Database.UOMClasses[input.Substring(0, i).Trim()];
                // short.TryParse with default integer styles accepts a sign and surrounding
                // spaces, so "B^ -2" gives power -2 even in the numerator.
                if (!short.TryParse(input.Substring(i + 1), out power))
                    throw new ArgumentException(Resources.ERR_INVALID_BASE_UNITS_EXPRESSION, "power");
            }
            if (uomClass == null)
                throw new ArgumentException(Resources.ERR_INVALID_BASE_UNITS_EXPRESSION, "input");
            return true;
        }

        /// <summary>
        /// Adds base classes to the export list before this class, but only when this class is not
        /// yet listed and references or peers are wanted, so that an import meets dependencies
        /// first. UOMs follow unless topLevelOnly is set or a CSV type filter leaves UOM out.
        /// Returns false when the base call did not add this class.
        /// </summary>
        internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
        {
            // Export base classes first so they precede this class in the export list
            if (!exportInfo.ExportListContains(this) && (exportInfo.AllReferences || includePeers))
            {
                foreach (UOMBaseClass baseClsPtr in BaseClasses)
                    baseClsPtr.Class.ExportBuildList(exportInfo, includePeers, topLevelOnly);
            }

            // Export us so we are in the export list before our children
            if (base.ExportBuildList(exportInfo, includePeers, topLevelOnly))
            {
                // Now call children
                bool exportingUOM = true;
                if (exportInfo.UseCSV)
                {
                    IList<Type> objTypesToExport = exportInfo.ObjectTypesToExport;
                    if (objTypesToExport != null && !objTypesToExport.Contains(typeof(UOM)))
                        exportingUOM = false;
                }
                if (!topLevelOnly & exportingUOM)
                {
                    foreach (UOM valPtr in UOMs)
                        valPtr.ExportBuildList(exportInfo, true, topLevelOnly);
                }
                return true;
            }
            return false;
        }


        /// <summary>
        /// Description is written only when non-empty or when default values are requested;
        /// canonical UOM name and abbreviation are always written, so CanonicalUOM is read here.
        /// CSV adds the identity and base-unit columns and then ends the row.
        /// </summary>
        internal override void ExportCore(AFExportInfo exportInfo)
        {
            base.ExportCore(exportInfo);

            // Write description
            bool writeDefaults = exportInfo.DefaultValues;
            if (!string.IsNullOrEmpty(Description) || writeDefaults)
                exportInfo.ExportStringValue(XML_DESCRIPTION_COL, Description);

            // Write complete base unit definition
            exportInfo.ExportStringValue(XML_CANONICALUOM_COL, CanonicalUOM.Name);
            exportInfo.ExportStringValue(XML_CANONICALABBR_COL, CanonicalUOM.Abbreviation);

            if (exportInfo.UniqueID)
                exportInfo.ExportStringValue(XML_CANONICALID_COL, CanonicalUOM.UniqueID);

            if (exportInfo.UseCSV)
            {
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, Identity.ToString());
                // Writes the expression from UOMBaseClasses.ToString, for example "(A * B) / C^2",
                // which SetBaseUnits(string) parses again on CSV import.
                exportInfo.ExportStringValue(CSV_BASEUNITS_COL, BaseClasses.ToString());
                exportInfo.ExportFinishCurrentLine(this);
            }
        }

        /// <summary>
        /// XML export writes base classes in sorted order as child elements unless references are
        /// turned off. CSV export instead writes this class's UOMs right after its own row.
        /// </summary>
        internal override void ExportChildren(AFExportInfo exportInfo)
        {
            base.ExportChildren(exportInfo);

            if (!exportInfo.NoReferences && !exportInfo.UseCSV)
            {
                foreach (UOMBaseClass baseUOM in BaseClasses.CopyToSortedArray())
                    baseUOM.Export(exportInfo);
            }

            if (exportInfo.UseCSV && exportInfo.IsExportingType(typeof(UOM)))
            {
                ListDictionary curLDExportList = new ListDictionary();
                curLDExportList.Add(typeof(UOM).Name, null);
                ListDictionary myLDExportList = exportInfo.ExportList;
                // The shared export list is swapped for a local one, so ExportBuildList on the
                // UOMs fills only the local list with this class's units.
                exportInfo.ExportList = curLDExportList;
                foreach (UOM valPtr in UOMs)
                    valPtr.ExportBuildList(exportInfo, true, false);
                AFCollectionList<AFObject> myUOMExportList = curLDExportList[typeof(UOM).Name] as AFCollectionList<AFObject>;
                if (myUOMExportList != null)
                {
                    foreach (AFObject obj in myUOMExportList)
                        if (obj != null && !obj.IsDeleted)
                            obj.Export(exportInfo);
                }
                // Puts the shared export list back after the local UOM rows are written.
                exportInfo.ExportList = myLDExportList;
            }
        }

        /// <summary>
        /// Applies name, description and, for CSV, the base-unit expression. Catchable exceptions
        /// go to the progress event; if that returns false, the catch still ends without
        /// rethrowing. Other exceptions are rethrown.
        /// </summary>
        internal override void ImportNodeUpdate(AFImportInfo importInfo, string strName, IDictionary nodeValues)
        {
            try
            {
                Name = strName;

                string strValue = nodeValues[XML_DESCRIPTION_COL] as string;
                if (strValue != null)
                    Description = strValue;

                if(importInfo.UseCSV)
                {
                    strValue= nodeValues[CSV_BASEUNITS_COL] as string;
                    if(strValue != null)
                        SetBaseUnits(strValue);
                }
            }
            catch (Exception ex)
            {
                if (AFImportInfo.IsCatchableException(ex))
                {
                    if (importInfo.RaiseProgressEvent(this, ex, true))
                        return;
                }
                else
                    throw;	// rethrow exception
            }
        }

        /// <summary>
        /// UOM children are added through the database. A base-class child is found by name; if it
        /// is missing, the error goes to the progress event and null is returned. Otherwise it is
        /// added with power 1 and then updated from the node, which sets the imported BasePower, or
        /// 1 if absent.
        /// </summary>
        internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, IDictionary nodeValues)
        {
            if (identity == AFIdentity.UOM)
            {
                return Database.ImportNodeAdd(importInfo, identity, childName, childID, nodeValues);
            }

            if (identity == AFIdentity.UOMBaseClass)
            {
                UOMClass baseClass = Database.UOMClasses[childName];
                if (baseClass == null)
                {
                    Exception ex = new InvalidOperationException(
                        AFSupport.FormatString(Resources.ERR_IMPORT_BASEUOMCLASS_NOT_FOUND, childName, Name));
                    importInfo.RaiseProgressEvent(this, ex, true);
                    return null;
                }

                UOMBaseClass uomBase = BaseClasses.Add(baseClass, 1);
                if (uomBase != null)
                    uomBase.ImportNodeUpdate(importInfo, uomBase.Name, nodeValues);
                return uomBase;
            }
            return null;
        }

        /// <summary>
        /// Routes removal by identity to the matching sub-collection; other identities go to the
        /// base implementation.
        /// </summary>
        internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
        {
            switch (afobject.Identity)
            {
                case AFIdentity.UOM:
                    UOMs.Remove(afobject as UOM);
                    break;

                case AFIdentity.UOMBaseClass:
                    BaseClasses.Remove(afobject as UOMBaseClass);
                    break;

                default:
                    base.ImportRemove(importInfo, afobject);
                    break;
            }
        }
        #region CSV
        /// <summary>
        /// Builds the CSV layout: the standard columns, then description, canonical UOM, canonical
        /// abbreviation and base units, then the UOM columns when those are requested.
        /// </summary>
        internal static AFCsvColumns GetCsvColumns(UOMDatabase uomDB, IList<Type> childObjTypes)
        {
            AFCsvColumns cols = GetStandardCsvColumns(true);
            if (cols == null)
                cols = new AFCsvColumns();

            if (cols != null)
            {
                cols.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, XML_DESCRIPTION_COL, 
                    Resources.CSVCOL_DESC_DESCRIPTION, typeof(UOMClass), typeof(string)));
                cols.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, XML_CANONICALUOM_COL, 
                    Resources.CSVCOL_DESC_UOMCLASS_CANONICALUOM, typeof(UOMClass), typeof(string)));
                cols.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, XML_CANONICALABBR_COL, 
                    Resources.CSVCOL_DESC_UOMCLASS_CANONICALABBR, typeof(UOMClass), typeof(string)));
                cols.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, CSV_BASEUNITS_COL,
                    Resources.CSVCOL_DESC_UOMCLASS_BASEUNITS, typeof(UOMClass), typeof(string)));
            }
            cols.SetType(typeof(UOMClass));

            // A null type list means every child type is included, so UOM columns are added.
            if (childObjTypes == null || (childObjTypes != null && childObjTypes.Contains(typeof(UOM))))
            {
                AFCsvColumns valCols = UOM.GetCsvColumns(uomDB);
                if (valCols != null)
                    cols.AddRange(valCols);
            }

            return cols;
        }
        #endregion

        #endregion

        #region Backup Strategy

        /// <summary>
        /// Fills a dcUOMClass with this object's fields and adds it to the database's class list;
        /// the cast assumes changes is a dcUOMDatabase. Child UOMs and base classes add their own
        /// records only while this class is not deleted.
        /// </summary>
        internal override void GetChanges(OSIS.IdcObjectData changes, OSIS.IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            OSIS.dcUOMClass dc = new OSIS.dcUOMClass();

            base.GetChanges(changes, dc, parentCollection, idx);

            dc.Description = _description;
            dc.CanonicalUOMID = _canonicalUOMID;

            if (!IsDeleted)
            {
                _uoms.GetChanges(changes, dc);
                _baseClasses.GetChanges(changes, dc);
            }

            OSIS.dcUOMDatabase db = changes as OSIS.dcUOMDatabase;
            db.UOMClassList.Add(dc);
        }
        #endregion

        #region Site/Safe Update Functions

        /// <summary>
        /// Passes the same action on to both sub-collections after this object handles it.
        /// </summary>
        internal override void UpdateObjectAndChildren(UpdateObjectAction action, bool newValue = false)
        {
            base.UpdateObjectAndChildren(action, newValue);
            if (_uoms != null)
                _uoms.UpdateObjectAndChildren(action, newValue);
            if (_baseClasses != null)
                _baseClasses.UpdateObjectAndChildren(action, newValue);
        }


        /// <summary>
        /// Copies description and canonical ID from the service header and reports whether anything
        /// changed. Descriptions are compared through AFSupport.StringCompare with the true flag,
        /// and a new canonical ID clears the cached UOM.
        /// </summary>
        internal override bool UpdateHeaderImplementation(OSIS.IdcObjectData data, OSIS.IdcObjectHeader header)
        {
            bool changed = base.UpdateHeaderImplementation(data, header);
            OSIS.dcUOMClass def = header as OSIS.dcUOMClass;
            if (def != null)
            {
                if (!AFSupport.StringCompare(_description, def.Description, true))
                {
                    SetBool(ref changed);
                    _description = def.Description;
                }
                if (_canonicalUOMID != def.CanonicalUOMID)
                {
                    SetBool(ref changed);
                    // force retrieval of corresponding UOM
                    _canonicalUOM = null;
                    _canonicalUOMID = def.CanonicalUOMID;
                }
            }
            return changed;
        }


        /// <summary>
        /// After the base update, reloads both sub-collections from the database dictionaries for
        /// this class's ID; the mode adds the raiseEvents and inLoad flags to Full.
        /// </summary>
        internal override bool UpdateData(OSIS.IdcObjectData data, OSIS.IdcObjectHeader header, bool raiseEvents, bool inLoad)
        {
            bool change = base.UpdateData(data, header, raiseEvents, inLoad);

            CreateSubCollections();
            OSIS.dcUOMDatabase db = data as OSIS.dcUOMDatabase;
            AFCollectionMode mode = AFCollection.AddRaiseEventsAndInLoad(AFCollectionMode.Full, raiseEvents, inLoad);
            // Load reports whether the collection changed, and that result is folded into the
            // value this method returns.
            if (_uoms.Load(data, db.UOMDict, ID, mode))
                SetBool(ref change);
            if (_baseClasses.Load(data, db.UOMBaseClassDict, ID, mode))
                SetBool(ref change);

            return change;
        }
        #endregion
    }
}
