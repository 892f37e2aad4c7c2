namespace OSIsoft.AF.UnitsOfMeasure
{
    #region Using Directives

    using System;
    using System.Collections;

    using OSIsoft.AF;
    using OSIsoft.AF.Asset;
    using OSIsoft.AF.Diagnostics;
    using OSIsoft.AF.Properties;
    using OSIsoft.AF.Support;
    using OSIsoft.AF.Search;
    using OSIsoft.AF.Time;

    using OSI = OSIsoft.AF;
    using OSIS = OSIsoft.AF.Service;
    using OSIU = OSIsoft.AF.UnitsOfMeasure;

    #endregion	

    /// <summary>
    /// This class represents a unit of measure used to measure things such as distance or temperature.
    /// </summary>
    [Serializable]
    public sealed class UOMBaseClass : AFObject, IAFNamedObject, IComparable<UOMBaseClass>
    {
        /// <summary>
        /// RawID is the server-side key of this link, separate from the object ID, which is the ID
        /// of the referenced base class; GetChanges creates it lazily when it is still empty.
        /// </summary>
        private Guid _rawID;
        /// <summary>
        /// ID of the owning UOMClass, whose BaseClasses collection holds this item.
        /// </summary>
        private Guid _uomClassID;
        /// <summary>
        /// ID of the referenced base class; Class re-resolves through it whenever the cached object
        /// is missing or deleted.
        /// </summary>
        private Guid _baseUOMClassID;
        private short _basePower;
        private UOMDatabase _uomDatabase;

        // Non-persistent data
        private UOMClass _baseClass;


        #region Constants

        // XML Element/Attribute names

        /// <summary>
        /// Element name of a base power value in an XML representation of a unit of measure
        /// </summary>
        private const string XML_BASEPOWER_COL = "BasePower";

        #endregion


        #region Object Identity and Caching


        internal override AFIdentity StorageForIdentity
        {
            get { return AFIdentity.UOMBaseClass; }
        }

        internal sealed override AFName StorageForName { get; set; }
        internal override bool StorageForIsDeleted { get; set; }
        internal override AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }
        #endregion

        #region Constructors

        /// <summary>
        /// The object ID passed here is the base class's ID and the name is its name, so in one
        /// collection each base class can appear only once and items are looked up by base-class
        /// name.
        /// </summary>
        internal UOMBaseClass(AFCollection parentCollection, Guid id, string name, bool inLoad)
            : base(parentCollection, id)
        {
            StorageForName = AFName.Create(this, name, inLoad);

            // The database is taken only from a UOMBaseClasses parent; with any other parent
            // Database stays null, and Class would then throw when it has to resolve.
            if (parentCollection is UOMBaseClasses)
            {
                UOMBaseClasses bases = (UOMBaseClasses)parentCollection;
                _uomDatabase = bases.Database;
            }
        }

        /// <summary>
        /// The caller must pass non-null classes. Add has already checked baseClass and rejected a
        /// self reference before this runs.
        /// </summary>
        internal void Initialize(UOMClass uomClass, UOMClass baseClass, short power)
        {
            _rawID = this.NewGuid(Identity);
            _uomClassID = uomClass.ID;
            _baseClass = baseClass;
            _baseUOMClassID = baseClass.ID;
            _basePower = power;
        }

        #endregion


        // Overloaded functions for supporting value comparisons.
        #region Generic Methods

        int IComparable<UOMBaseClass>.CompareTo(UOMBaseClass other)
        {
            if (other == null)
                return 1;
            // Ordering follows the base class name, case-insensitive and culture-sensitive, so
            // sorted exports and ToString output come out alphabetical.
            return string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }
        #endregion

        // Properties
        
        /// <summary>
        /// Gets the name of the unit of measure that is the base class
        /// for this unit of measure base.
        /// </summary>
        public string Name 
        {
            get { return MyName; }
        }
           
        /// <summary>
        /// The live name of the referenced class wins over the stored name, so renaming the base
        /// class is reflected here without updating this item.
        /// </summary>
        internal override string MyName 
        {
            get
            {
                if (Class == null)
                    return base.MyName;
                return Class.Name;
            }
        }

        /// <summary>
        /// Gets the units-of-measure database containing 
        /// the parent unit of measure.
        /// </summary>
        public UOMDatabase Database		
        {
            get { return _uomDatabase; }
        }

        /// <summary>
        /// Gets the unit of measure class that is the base class
        /// for this unit of measure base.
        /// </summary>
        public UOMClass Class
        {
            get
            {
                // A cached class deleted elsewhere is dropped, so the lookup below can return null
                // instead of a dead object.
                if (_baseClass != null && _baseClass.IsDeleted)
                    _baseClass = null;

                if (_baseClass == null)
                    _baseClass = Database.UOMClasses[_baseUOMClassID];
                return _baseClass; 
            }
        }

        /// <summary>
        /// Gets or sets the value of the power of the Class property.
        /// </summary>
        /// <value>
        /// The value of the power of the Class property. The default is 1.
        /// </value>
        public short Power
        {
            get { return _basePower; }
            set
			{
                // Events queued during the change are raised in the finally block even if checkout
                // throws.
                bool initArgs = InitEventItems();
                try
                {
                    // Setting the same power again does no checkout and no edit.
                    if (_basePower != value)
                    {
                        // Checkout happens before the field changes, so a failed checkout leaves
                        // the power untouched.
                        AutoCheckOut(null, false, true, true, true);
                        _basePower = value;
                    }
                }
                finally
                {
                    RaiseEventItems(initArgs);
                }
            }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// The string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            // Class can be null once its base class is deleted; the placeholder keeps ToString
            // from throwing.
            return AFSupport.FormatString(Resources.FMT_UOMBaseClass, ((Class != null) ? Class.Name : "<null Class>"), Power);
        }

        internal Guid RawID
        {
	        get { return _rawID; }
            private set { _rawID = value; }
        }


        // Functions

        #region Other Members
        // Internal Members
        protected override void ValidateNameInParentCollection(string newName)
        {
        }

        /// <summary>
        /// Renaming is a no-op because the name is always taken from the referenced class.
        /// </summary>
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
        }

        #endregion  Other Members

        #region I/O Members
        internal override void ExportCore(AFExportInfo exportInfo)
        {
            base.ExportCore(exportInfo);

            exportInfo.WriteElementInteger(XML_BASEPOWER_COL, Power);
        }

        internal override void ImportNodeUpdate(AFImportInfo importInfo, string strName, IDictionary nodeValues)
        {
            try
            {
                // A missing BasePower value imports as power 1, the documented default.
                short power = 1;

                string strValue = nodeValues[XML_BASEPOWER_COL] as string;
                if (strValue != null)
                {
                    // The cast truncates an integer outside the short range without any error.
                    power = (short)importInfo.ReadInteger(strValue);
                }

                // Assignment goes through the property so that checkout and change events apply on
                // import as well.
                Power = power;
            }
            catch (Exception ex)
            {
                // Catchable errors go to the progress handler; when it returns true the item is
                // skipped and import continues.
                if (AFImportInfo.IsCatchableException(ex))
                {
                    if (importInfo.RaiseProgressEvent(this, ex, true))
                        return;
                }
                else
                    throw;	// rethrow exception
            }
        }

        #endregion  I/O Members

        #region Backup Strategy
        internal override void GetChanges(OSIS.IdcObjectData changes, OSIS.IdcObjectHeader header, AFCollection parentCollection = null, int idx = 0)
        {
            OSIS.dcUOMBaseClass dc = new OSIS.dcUOMBaseClass();
            
            base.GetChanges(changes, dc, parentCollection, idx);

            // Items that were loaded or created without a raw ID get one the first time they are
            // sent to the server.
            if (_rawID == Guid.Empty)
                _rawID = this.NewGuid(Identity);
            
            dc.RawID = _rawID;			
            dc.UOMClassID = _uomClassID;
            dc.BaseUOMClassID = _baseUOMClassID;
            dc.Power = _basePower;

            // This assumes the change set is a dcUOMDatabase; any other type would make db null
            // and the Add would throw.
            OSIS.dcUOMDatabase db = changes as OSIS.dcUOMDatabase;
            db.UOMBaseClassList.Add(dc);
        }


        internal override bool UpdateHeaderImplementation(OSIS.IdcObjectData data, OSIS.IdcObjectHeader header)
        {
            bool change = base.UpdateHeaderImplementation(data, header);
            OSIS.dcUOMBaseClass def = header as OSIS.dcUOMBaseClass;
            if (def != null)
            {
                if (_rawID != def.RawID)
                {
                    SetBool(ref change);
                    _rawID = def.RawID;
                }
                if (_uomClassID != def.UOMClassID)
                {
                    SetBool(ref change);
                    _uomClassID = def.UOMClassID;
                }
                if (_baseUOMClassID != def.BaseUOMClassID)
                {
                    // Clearing the cached class makes the next Class read fetch the new target
                    // instead of returning the old one.
                    SetBool(ref change);
                    // force retrieval of corresponding UOMClass
                    _baseClass = null;
                    _baseUOMClassID = def.BaseUOMClassID;
                }
                if (_basePower != def.Power)
                {
                    SetBool(ref change);
                    _basePower = def.Power;
                }
            }
            return change;
        }
        #endregion

    }
}
