/*
 * Holds user-defined units of measure either for a whole UOM database or for a single UOM class,
 * and keeps those two views of the same UOM objects in step. Adds on a class collection are
 * forwarded to the database collection, and inserts and removals on either side are mirrored into
 * the other. Names, abbreviations, formulas and reference chains are validated before any item is
 * created. A private abbreviation dictionary lets lookups find a UOM by abbreviation, including a
 * "deg" spelling of "°", before falling back to name lookup. Two flags keep the mirroring from
 * recursing and let bulk removal drop canonical UOMs.
 */
#pragma warning disable CS3015 // Type has a member with a parameter type that is not CLS-compliant
#pragma warning disable CS3001 // Argument type is not CLS-compliant
#pragma warning disable CS3003 // Type is not CLS-compliant
#pragma warning disable CS3002 // Return type is not CLS-compliant
#pragma warning disable CS3024 // Constraint type is not CLS-compliant
#pragma warning disable CS3008 // Identifier is not CLS-compliant
#pragma warning disable CS3016 // Arrays as attribute arguments are not CLS-compliant
#pragma warning disable CS3010 // CLS-compliant interfaces must have only CLS-compliant members
#pragma warning disable CS3011 // Only CLS-compliant members can be abstract
#pragma warning disable CS3027 // Type is not CLS-compliant because base interface is not CLS-compliant
#pragma warning disable CS3009 // Base type is not CLS-compliant
#pragma warning disable CS3007 // Overloaded method differs in CLS compliance only and should be marked with CLSCompliant attribute
#pragma warning disable CS3006 // Overloaded method differs in CLS compliance only and is unsafe

using System;
using System.Collections.Generic;
using System.Text;
using OSI = OSIsoft.AF;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF.UnitsOfMeasure
{
    /// <summary>
    /// The collection of user-defined UOMs stored in the PI AF UOM Database or in a UOM Class.
    /// </summary>
    public sealed class UOMs : AFNamedCollection<UOM>
    {
        /// <summary>
        /// Set by both constructors; a class collection takes it from its class, so forwarding and
        /// mirroring can always reach the database-level collection.
        /// </summary>
        UOMDatabase _uomDatabase = null;
        UOMClass _uomClass = null;
        /// <summary>
        /// True while InsertItem or RemoveAll is working; the mirrored Insert on the other
        /// collection calls back into this one, and the flag makes that call return at once instead
        /// of bouncing back and forth.
        /// </summary>
        bool _inUpdateItem = false;
        /// <summary>
        /// When true, RemoveItem skips its refusal to remove a class's canonical UOM; only
        /// RemoveAll sets it, and resets it in its finally block.
        /// </summary>
        bool _disableCanonicalUOMCHeck = false;
        /// <summary>
        /// Maps each abbreviation, and for abbreviations containing "°" the same text with "deg" in
        /// its place, to its UOM; created in Initialize with a comparer chosen from server
        /// features.
        /// </summary>
        Dictionary<string, UOM> _abbrDictionary = null;

        /// <summary>
        /// Create a standalone object.
        /// </summary>
        /// <param name="collectionType">The collection type determines if this collection is a primary or reference collection.
        /// Standalone collection is a primary collection but there is no
        /// parent object for it.</param>
        /// <param name="uomDatabase">The parent UOMDatabase or primary collection for the
        /// newly created collection object.</param>
        internal UOMs(AFCollectionType collectionType, UOMDatabase uomDatabase)
            : base(AFIdentity.UOMs, collectionType, uomDatabase)
        {
            AFObject.CheckNullOrDeleted("uomDatabase", uomDatabase);
            _uomDatabase = uomDatabase;
            Initialize();
        }

        /// <summary>
        /// Create a standalone object.
        /// </summary>
        /// <param name="collectionType">The collection type determines if this collection is a primary or reference collection.
        /// Standalone collection is a primary collection but there is no
        /// parent object for it.</param>
        /// <param name="uomClass">The parent UOMClass or primary collection for the
        /// newly created collection object.</param>
        internal UOMs(AFCollectionType collectionType, UOMClass uomClass)
            : base(AFIdentity.UOMs, collectionType, uomClass)
        {
            AFObject.CheckNullOrDeleted("uomClass", uomClass);
            // The database comes from the class, so a class collection can forward adds and mirror
            // changes to the database-level collection.
            _uomDatabase = uomClass.Database;
            _uomClass = uomClass;
            Initialize();
        }

        private void Initialize()
        {
            // Abbreviation lookups ignore case unless the connected PISystem reports
            // case-sensitive UOM support; with no PISystem the case-insensitive comparer is kept.
            StringComparer comparer = StringComparer.OrdinalIgnoreCase;

            if (PISystem != null && PISystem.Supports(PISystemFeatures.UomCaseSensitive))
            {
                comparer = StringComparer.Ordinal;
            }

            _abbrDictionary = new Dictionary<string, UOM>(comparer);
        }
        #region Properties

        /// <summary>
        /// Return the UOM's <see cref="UOMDatabase">database</see> object (parent).
        /// </summary>
        public UOMDatabase Database
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _uomDatabase; }
        }

        /// <summary>
        /// Return the parent <see cref="UOMClass">UOM Class</see> of this UOM collection
        /// object. 
        /// <para>If the collection object is not a child of a UOMClass object but a child of <see cref="Database"/>, this property will return null.</para>
        /// </summary>
        public UOMClass Class
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _uomClass; }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Adds a linear UOM defined by a single factor to a specified reference UOM.
        /// </summary>
        /// <param name="name">The name of the newly created UOM.</param>
        /// <param name="abbreviation">The abbreviation of the new UOM.</param>
        /// <param name="refUOM">The UOM used as a reference when calculating conversion factors.</param>
        /// <param name="refFactor">The linear conversion factor between the reference UOM and the new UOM.</param>
        /// <param name="refOffset">The simple offset between the reference UOM and the new UOM.</param>
        /// <returns>An <see cref="UOM"/> containing the new UOM.</returns>
        public UOM Add(string name, string abbreviation, UOM refUOM, double refFactor, double refOffset)
        {
            // The public overload always generates a fresh ID; AddInternal takes an explicit one.
            return AddInternal(NewGuid(), name, abbreviation, refUOM, refFactor, refOffset);
        }

        internal UOM AddInternal(Guid id, string name, string abbreviation, UOM refUOM, double refFactor, double refOffset)
        {
            AFObject.CheckNullOrDeleted("refUOM", refUOM);

            // A class collection never creates the item itself; the database collection does the
            // work, and its InsertItem mirrors the new item into the class collection.
            if (Class != null)
            {
                return Database.UOMs.AddInternal(id, name, abbreviation, refUOM, refFactor, refOffset);
            }

            name = ExpandAndValidateName(name, "name", false);
            abbreviation = ExpandUniqueName(abbreviation, "abbreviation", name);

            string errMsg;

            // Validation runs against the database collection, so names and abbreviations must be
            // unique across all classes; passing the name as fullName means an abbreviation equal
            // to the name, ignoring case, skips the abbreviation checks.
            if (!Database.UOMs.CheckNameAndAbbreviation(name, name, abbreviation, out errMsg))
            {
                throw new ArgumentException(errMsg);
            }

            UOM refUOMAncestor;

            // Walks from refUOM through each RefUOM until null; if any ancestor has the new name,
            // ignoring case, the new unit would end up referring to itself, so the call throws.
            for (refUOMAncestor = refUOM; refUOMAncestor != null; refUOMAncestor = refUOMAncestor.RefUOM)
            {
                if (AFSupport.StringCompare(refUOMAncestor.Name, name, true))
                {
                    throw new ArgumentException(Properties.Resources.ERR_CIRCULAR_REFERENCE, "refUOM");
                }
            }

            // The flag returned here is handed to RaiseEventItems in the finally block, so that
            // call runs whether or not the add throws.
            bool fireEvents = InitEventItems();

            try
            {
                AFCollectionMode mode = AutoCheckOut(true, false);
                int count = refUOM.Class.UOMs.Count; // to force load if not loaded
                UOM item = UOM.Create(this, id, name, false);
                // No class argument and no formulas are given here; the linear conversion is
                // carried by refFactor and refOffset.
                item.Initialize(abbreviation, refUOM, null, refFactor, refOffset, null, null);
                AddItem(item, mode, null);
                return item;
            }
            finally
            {
                RaiseEventItems(fireEvents);
            }
        }

        /// <summary>
        /// Adds a nonlinear UOM defined by two conversion formulas to a specified reference UOM.
        /// </summary>
        /// <param name="name">The name of the newly created UOM.</param>
        /// <param name="abbreviation">The abbreviation of the new UOM.</param>
        /// <param name="refUOM">The UOM used as a reference when calculating conversion factors.</param>
        /// <param name="fromFormula">The formula used to express the new UOM in terms of the reference
        /// UOM.</param>
        /// <param name="toFormula">The formula used to express the reference UOM in terms
        /// of the new UOM.</param>
        /// <returns>An <see cref="UOM"/> containing the new UOM.</returns>
        public UOM AddFormula(string name, string abbreviation, UOM refUOM, string fromFormula, string toFormula)
        {
            AFObject.CheckNullOrDeleted("refUOM", refUOM);

            if (Class != null)
            {
                return Database.UOMs.AddFormula(name, abbreviation, refUOM, fromFormula, toFormula);
            }

            name = ExpandAndValidateName(name, "name", false);
            // A blank abbreviation falls back to the name: for example, name "Rankine" with
            // abbreviation "  " becomes abbreviation "Rankine", which then matches fullName and
            // bypasses CheckAbbreviation's checks.
            abbreviation = AFSupport.TrimString(abbreviation);

            if (string.IsNullOrEmpty(abbreviation))
            {
                abbreviation = name;
            }

            // Both formulas are checked for emptiness and length before any uniqueness or
            // reference check runs.
            CheckFormulaStrings(name, fromFormula, toFormula);

            string errMsg;

            if (!Database.UOMs.CheckNameAndAbbreviation(name, name, abbreviation, out errMsg))
            {
                throw new ArgumentException(errMsg);
            }

            UOM refUOMAncestor;

            for (refUOMAncestor = refUOM; refUOMAncestor != null; refUOMAncestor = refUOMAncestor.RefUOM)
            {
                if (AFSupport.StringCompare(refUOMAncestor.Name, name, true))
                {
                    throw new ArgumentException(Properties.Resources.ERR_CIRCULAR_REFERENCE, "refUOM");
                }
            }


            // fromFormula must mention the reference UOM's abbreviation, either as written or with
            // "°" spelled "DEG", ignoring case; for reference "°C", a formula containing "degC"
            // passes the second test.
            if ((fromFormula.IndexOf(refUOM.Abbreviation, StringComparison.OrdinalIgnoreCase) < 0) &&
                (fromFormula.IndexOf(refUOM.Abbreviation.Replace("°", "DEG"), StringComparison.OrdinalIgnoreCase) < 0))
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_MUST_REFERENCE_UOM_FROMFORMULA, refUOM.Abbreviation));
            }

            // The same rule applies to toFormula with the new UOM's own abbreviation.
            if ((toFormula.IndexOf(abbreviation, StringComparison.OrdinalIgnoreCase) < 0) &&
                (toFormula.IndexOf(abbreviation.Replace("°", "DEG"), StringComparison.OrdinalIgnoreCase) < 0))
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_MUST_REFERENCE_UOM_TOFORMULA, abbreviation));
            }

            bool fireEvents = InitEventItems();

            try
            {
                AFCollectionMode mode = AutoCheckOut(true, false);
                int count = refUOM.Class.UOMs.Count; // to force load if not loaded
                UOM item = UOM.Create(this, NewGuid(), name, false);
                // Factor and offset are 0.0 because the conversion is defined by the two formulas.
                item.Initialize(abbreviation, refUOM, null, 0.0, 0.0, fromFormula, toFormula);
                AddItem(item, mode, null);
                return item;
            }
            finally
            {
                RaiseEventItems(fireEvents);
            }
        }

        /// <summary>
        /// Resolves a loaded server record to an existing UOM object when one is already known, so
        /// that class and database collections share one instance. The order is: look up by
        /// UniqueID in the database collection when loading into a class collection; otherwise, for
        /// a dcUOM header, find the class by UOMClassID and look in its UOMs. A found object gets
        /// its header refreshed. Reference and user-defined collections return the database lookup.
        /// Only in the remaining case is a new object created.
        /// </summary>
        [System.CLSCompliant(false)]
        internal static UOM CreateLoadItem(PISystem system, AFCollection parentCollection,
            OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header, AFCollectionType collType)
        {
            UOM obj = null;
            UOMs pc = parentCollection as UOMs;
            UOMClass uomClass = pc?.Class;
            OSIsoft.AF.Service.dcUOM dc = header as OSIsoft.AF.Service.dcUOM;

            if (uomClass != null) // is this a child UOM of UOM class in UOM DB
            {
                // Uses the database-level collection so a class collection shares the object the
                // database already holds.
                obj = system.UOMDatabase.UOMs[header.UniqueID];
            }
            else
                if (dc != null)
                {
                    uomClass = system.UOMDatabase.UOMClasses[dc.UOMClassID];

                    if (uomClass != null)
                    {
                        obj = uomClass.UOMs[dc.ID];
                    }
                }

            if (obj != null)
            {
                obj.UpdateHeaderIfNewer(data, header);
                return obj;
            }

            // Reference and user-defined collections never create objects; they return whatever
            // the database collection holds for that ID, which may be null.
            if (collType.IsFlagSet(AFCollectionType.RefCollection) || collType.IsFlagSet(AFCollectionType.UserDefined))
            {
                return system.UOMDatabase.UOMs[header.UniqueID];
            }

            // New objects are always parented to the database-level collection, even when the load
            // came through a class collection.
            if (pc != null && pc.Database != null)
            {
                parentCollection = pc.Database.UOMs;
            }

            obj = UOM.Create(parentCollection, data, header);
            return obj;
        }

        /// <summary>
        /// Passes this collection's own PISystem, itself and its CollectionType to the static
        /// resolver.
        /// </summary>
        internal override UOM CreateLoadItem(Service.IdcObjectData data, Service.IdcObjectHeader header)
        {
            return CreateLoadItem(PISystem, this, data, header, CollectionType);
        }

        internal override IList<UOM> FindItemsInCollection(IList<UOM> items, ref AFPathToken pathToken, AFPathFilter filter, bool returnFoundItems, OSI.AFObject relativeFrom)
        {
            if (items == null)
            {
                return null;
            }

            // Description filters compare the whole description to the expression, ignoring case;
            // every other filter type is left to the base search.
            if (filter.Type == AFPathFilterType.Description)
            {
                return filter.AddFoundItems(items, ref pathToken, returnFoundItems, i => AFSupport.StringCompare(i.Description, filter.Expression, true));
            }
            else
            {
                return base.FindItemsInCollection(items, ref pathToken, filter, returnFoundItems, relativeFrom);
            }
        }

        /// <summary>
        /// The name is trimmed, and a blank name returns null without loading. Otherwise the
        /// collection is loaded unless already in a load. The abbreviation dictionary is tried
        /// first. For example, "degF" finds the UOM with abbreviation "°F" through its "deg" key. A
        /// deleted match is skipped unless deleted items are requested, and the search then falls
        /// through to the base name lookup.
        /// </summary>
        internal override UOM GetItemTyped(string name, bool returnDeletedItems, bool handlePathInName, bool inLoad)
        {
            name = AFSupport.TrimString(name);

            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            if (!inLoad)
            {
                Load();
            }

            UOM uom;

            if (_abbrDictionary.TryGetValue(name, out uom))
            {
                if (returnDeletedItems || (uom != null && !uom.IsDeleted))
                {
                    return uom;
                }
            }

            return base.GetItemTyped(name, returnDeletedItems, handlePathInName, inLoad);
        }

        internal override void InsertItem(IAFCollectionPage<UOM> list, int index, UOM item, int mode,
            AFReferenceType refType = null)
        {
            // Returning here stops the mirrored Insert from re-entering the collection that
            // started it.
            if (_inUpdateItem)
            {
                return;
            }

            // Null or deleted items are silently ignored.
            if ((item == null) || item.IsDeleted)
            {
                return;
            }

            try
            {
                _inUpdateItem = true;
                base.InsertItem(list, index, item, mode, refType);
                AddAbbreviation(item);

                // Mirroring only happens outside load mode. A class collection pushes the item to
                // the database collection, and the database collection pushes it to the item's
                // class collection; that collection then tries to push back and hits this
                // collection's guard.
                if (!IsInLoadMode(mode))
                {
                    if (Class != null)
                    {
                        Database.UOMs.Insert(-1, item);
                    }
                    else
                    {
                        item.Class.UOMs.Insert(-1, item);
                    }
                }
            }
            finally
            {
                _inUpdateItem = false;
            }
        }

        /// <summary>
        /// Removes the specified <see cref="UOM"/> from the collection.
        /// </summary>
        /// <param name="item">The <see cref="UOM"/> to remove.</param>
        /// <returns>True if the item was removed successfully, else false.</returns>
        protected override bool RemoveItem(int page, UOM item, int mode)
        {
            if (item == null)
            {
                return false;
            }

            bool fireEvents = false;
            bool res = false;

            try
            {
                // Captured first so the dictionary keys can be removed after the item is gone.
                string oldName = item.Abbreviation;

                // On the database collection, removal is delegated to the item's class collection,
                // which does the checks, the dependent removals and the database-side removal
                // itself.
                if (!IsInLoadMode(mode) && Class == null)
                {
                    res = item.Class.UOMs.RemoveItem(-1, item, mode);
                }
                else if (!IsInLoadMode(mode))
                {
                    // A class's canonical UOM cannot be removed by itself; RemoveAll turns this
                    // check off when it empties a whole class.
                    if (!_disableCanonicalUOMCHeck && item.Equals(item.Class.CanonicalUOM))
                    {
                        throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_REMOVE_CANONICALUOM,
                            item, item.Class.FriendlyName(true, false)));
                    }

                    fireEvents = InitEventItems();
                    CheckDeletePermission(item);
                    AutoCheckOut(true, false); // Perform auto-checkout of root object

                    // Dependents are gathered into a separate list first because removing them
                    // changes item.Class.UOMs while it would still be enumerated.
                    List<UOM> list = new List<UOM>();

                    foreach (UOM u in item.Class.UOMs)
                    {
                        if (item.Equals(u.RefUOM))
                        {
                            list.Add(u);
                        }
                    }

                    foreach (UOM u in list)
                    {
                        // The recursion removes whole chains: if B refers to A and C refers to B,
                        // removing A first removes C, then B, then A.
                        RemoveItem(-1, u, mode);
                    }

                    // The mode passed on to the database collection gains the UserDefined flag.
                    AFCollectionMode ucMode = (AFCollectionMode)mode | AFCollectionMode.UserDefined;
                    Database.UOMs.RemoveItem(-1, item, (int)ucMode); // remove UOM from UOMs collection of entire database
                    _abbrDictionary.Remove(oldName);

                    // The "deg" key added for a "°" abbreviation has to be removed as well, or
                    // lookups would still find the removed UOM.
                    if (oldName.IndexOf('°') >= 0)
                    {
                        _abbrDictionary.Remove(oldName.Replace("°", "deg"));
                    }

                    res = base.RemoveItem(page, item, mode);
                }
                else
                {
                    // In load mode only the dictionary and base list change: no canonical check,
                    // permission check, checkout, dependent removal or mirroring.
                    _abbrDictionary.Remove(oldName);

                    if (oldName.IndexOf('°') >= 0)
                    {
                        _abbrDictionary.Remove(oldName.Replace("°", "deg"));
                    }

                    res = base.RemoveItem(page, item, mode);
                }
            }
            finally
            {
                // fireEvents stays false except in the class-collection branch, so only that
                // branch raises collected events.
                RaiseEventItems(fireEvents);
            }

            return res;
        }

        /// <summary>
        /// Clear all items from the collection.
        /// </summary>
        /// <param name="inUnload">The inUnload.</param>
        /// <param name="keepNewItems">The keepNewItems</param>
        protected override void ClearItems(int page, bool inUnload, bool keepNewItems)
        {
            // Unloading, or clearing a user-defined collection, just empties the list.
            if (inUnload || IsUserDefined)
            {
                base.ClearItems(page, inUnload, keepNewItems);
                return;
            }

            if (Class != null)
            {
                // A class collection always holds its canonical UOM, which may not be removed, so
                // clearing it is refused.
                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_REMOVE_CANONICALUOM, Class.CanonicalUOM, Class.FriendlyName(true, false)));
            }

            // Clearing the database collection is done by clearing all UOM classes instead.
            Database.UOMClasses.Clear();
        }

        internal void RemoveAll(bool inUnload)
        {
            // && binds before ||, so this returns when an update is already in progress, or when
            // unloading a collection that was never loaded.
            if (_inUpdateItem || inUnload && !IsLoaded)
            {
                return;
            }

            try
            {
                _disableCanonicalUOMCHeck = true;

                if (!inUnload && Class != null)
                {
                    // A snapshot is taken because each Remove through the database collection also
                    // removes the item from this collection while the loop runs.
                    UOM[] objArray = new UOM[Count];
                    CopyTo(objArray, 0);

                    foreach (UOM obj in objArray)
                    {
                        Database.UOMs.Remove(obj);//remove original item from database and all the copied items in OtherCollection at one shot
                    }
                }
                else // remove from UOM DB and UOM classes
                {
                    // The flag makes any insert that arrives during the clear a no-op, and the
                    // dictionary is emptied together with the list.
                    _inUpdateItem = true;
                    _abbrDictionary.Clear();
                    base.ClearItems(-1, inUnload, false);
                }
            }
            finally
            {
                _inUpdateItem = false;
                _disableCanonicalUOMCHeck = false;
            }
        }

        /// <summary>
        /// Update an existing item in the collection.
        /// </summary>
        /// <param name="index">The item index in the collection, -1 to find by UID.</param>
        /// <param name="item">The item data to insert.</param>
        /// <param name="inLoad">True if items are being loaded, false otherwise.</param>
        protected override void UpdateItem(int index, UOM item, bool inLoad)
        {
            base.UpdateItem(index, item, inLoad);
            // The dictionary entry for the item's current abbreviation is overwritten rather than
            // added, so an existing key never causes a failure.
            UpdateAbbreviation(item);
        }

        internal void ChangeItemAbbreviation(UOM item, string oldName)
        {
            // Old keys are removed before the new ones are added. Without this, an abbreviation
            // changed only in letter case would look like an existing key under the
            // case-insensitive comparer, and the add would be skipped.
            _abbrDictionary.Remove(oldName);

            if (oldName.IndexOf('°') >= 0)
            {
                _abbrDictionary.Remove(oldName.Replace("°", "deg"));
            }

            AddAbbreviation(item);
        }

        private void AddAbbreviation(UOM item)
        {
            // If another UOM already holds this abbreviation, the first holder keeps the key and
            // nothing is added.
            if (!string.IsNullOrEmpty(item.Abbreviation) && !_abbrDictionary.ContainsKey(item.Abbreviation))
            {
                _abbrDictionary.Add(item.Abbreviation, item);

                if (item.Abbreviation.IndexOf('°') >= 0)
                {
                    _abbrDictionary.Add(item.Abbreviation.Replace("°", "deg"), item);
                }
            }
        }

        private void UpdateAbbreviation(UOM item)
        {
            if (item != null && !string.IsNullOrEmpty(item.Abbreviation))
            {
                // The indexer replaces any existing entry, unlike AddAbbreviation, which keeps the
                // first holder.
                _abbrDictionary[item.Abbreviation] = item;

                if (item.Abbreviation.IndexOf('°') >= 0)
                {
                    _abbrDictionary[item.Abbreviation.Replace("°", "deg")] = item;
                }
            }
        }

        #endregion

        internal UOM AddCanonical(UOMClass uomClass, string name, string abbreviation, Guid canonicalID)
        {
            // Unlike the public adds, a null or empty name fails here before any forwarding.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            if (Class != null)
            {
                return Database.UOMs.AddCanonical(uomClass, name, abbreviation, canonicalID);
            }

            // The item is added with RaiseEvents and Loaded set, without the auto-checkout and
            // name validation done by the public adds.
            const AFCollectionMode createMode = AFCollectionMode.RaiseEvents | AFCollectionMode.Loaded;

            // An empty ID means "generate one", so a caller may pass Guid.Empty to get a new
            // canonical UOM.
            if (canonicalID == Guid.Empty)
            {
                canonicalID = NewGuid();
            }

            UOM item = UOM.Create(this, canonicalID, name, false);
            // A canonical UOM has no reference UOM, factor 1.0 and offset 0.0, and is the only add
            // that passes the class directly.
            item.Initialize(abbreviation, null, uomClass, 1.0, 0.0, null, null);
            // The class is told its canonical UOM's ID before the item enters the collection.
            uomClass.UpdateCanonicalUOMID(item.ID);
            AddItem(item, createMode, null);
            return item;
        }

        /// <summary>
        /// Checks run in order: the name's syntax, the name's uniqueness in this collection, then
        /// the abbreviation. The first failure sets errMsg and returns false. When the clashing UOM
        /// belongs to a class, the message names that class.
        /// </summary>
        internal bool CheckNameAndAbbreviation(string fullName, string name, string abbreviation, out string errMsg)
        {
            errMsg = null;

            if (!AFObject.ValidateName(name, out errMsg))
            {
                return false;
            }

            if (Contains(name))
            {
                UOM uom = this[name];

                if (uom?.Class != null)
                {
                    errMsg = AFSupport.FormatString(Properties.Resources.ERR_ALREADY_EXISTS_IN, name, uom.Class.FriendlyName(true, false));
                }
                else
                {
                    errMsg = AFSupport.FormatString(Properties.Resources.ERR_ALREADY_EXISTS, name);
                }

                return false;
            }

            if (!CheckAbbreviation(fullName, abbreviation, out errMsg))
            {
                return false;
            }

            return true;
        }

        internal bool CheckAbbreviation(string fullName, string abbreviation, out string errMsg)
        {
            errMsg = null;

            // All abbreviation checks are skipped when the abbreviation equals fullName ignoring
            // case, since name uniqueness has already been checked.
            if (!AFSupport.StringCompare(fullName, abbreviation, true))
            {
                // At most 259 characters are allowed, and the message quotes only the first 50: a
                // 300-character abbreviation reports its first 50 characters, the limit 259 and
                // the length 300.
                if (abbreviation.Length > 259)
                {
                    errMsg = AFSupport.FormatString(Properties.Resources.ERR_STRING_LENGTH_TOO_LONG, abbreviation.Substring(0, 50), 259, abbreviation.Length);
                    return false;
                }

                // The semicolon is the only forbidden delimiter; the message reports the offending
                // character, for example ';' in "m;s", and the full delimiter set built from
                // delims.
                char[] delims = { ';' };
                int index = abbreviation.IndexOfAny(delims);

                if (index >= 0)
                {
                    StringBuilder str = new StringBuilder();
                    foreach (char c in delims)
                    {
                        str.Append(c);
                    }

                    errMsg = AFSupport.FormatString(Properties.Resources.ERR_INVALID_CHARACTER_IN_UOMABBR, abbreviation[index], abbreviation, fullName, str);
                    return false;
                }

                foreach (char ch in abbreviation)
                {
                    if (char.IsControl(ch))
                    {
                        errMsg = AFSupport.FormatString(Properties.Resources.ERR_CONTROL_CHARACTER_NOT_ALLOWED_IN_STRING, abbreviation, fullName);
                        return false;
                    }
                }

                // An abbreviation that is already a name or abbreviation in this collection is
                // rejected, and the message names the UOM that holds it.
                if (Contains(abbreviation))
                {
                    UOM uom = this[abbreviation];

                    if (uom != null)
                    {
                        errMsg = AFSupport.FormatString(Properties.Resources.ERR_ALREADY_EXISTS_IN, abbreviation, uom.FriendlyName(true, false));
                    }
                    else
                    {
                        errMsg = AFSupport.FormatString(Properties.Resources.ERR_ALREADY_EXISTS, abbreviation);
                    }

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Check the to and from formulas.
        /// </summary>
        internal static void CheckFormulaStrings(string name, string fromFormula, string toFormula)
        {
            // Empty checks come first, so ValidateString only sees non-empty formulas; each
            // formula is limited to 100 characters.
            if (string.IsNullOrEmpty(fromFormula))
            {
                throw new ArgumentNullException("fromFormula");
            }

            if (string.IsNullOrEmpty(toFormula))
            {
                throw new ArgumentNullException("toFormula");
            }

            AFObject.ValidateString(name, "fromFormula", fromFormula, 100, true);
            AFObject.ValidateString(name, "toFormula", toFormula, 100, true);
        }
    }
}
