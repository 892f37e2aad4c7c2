/*
 * Stores attributes that have no template, keeping the value type, default UOM and data reference
 * plug-in as deferred objects that are swapped through their lookups when set. The constructor
 * binds those lookups to the database and its PI system, or to non-persisted and system-less
 * lookups when there is no database, and later setters keep using the same lookups. Template and
 * trait features are fixed: AttributeTemplate and Trait read null, HasOverrides, IsExcluded and
 * IsDataReferencePlugInDefinedByTemplate read false, and their setters do nothing.
 */
using System;
using OSIsoft.AF.Asset;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Support;

namespace OSIsoft.AF.Asset
{
    internal class AttributeNotFromTemplateStorage : AFAttributeStorage
    {
        private AFDeferredObject<AFPlugIn> _deferredDataReferencePlugIn;
        private AFDeferredObject<UOM> _deferredUOM;
        private AFDeferredType _deferredType;
        private AFAttributes _attributes = null;
        /// <summary>
        /// Returned unchanged by GetDisplayDigits until SetDisplayDigits replaces it; the initial
        /// value is -5.
        /// </summary>
        private int _displayDigits = -5;
        internal AttributeNotFromTemplateStorage(AFDatabase database)
        {
            // Without a database, the type and plug-in lookups are non-persisted or system-less;
            // the UOM lookup is chosen separately below.
            if (database == null)
            {
                _deferredType = AFDeferredTypeLookup.NonPersisted.Default;
                _deferredDataReferencePlugIn = AFDataReference.NoSystemDeferredDataReferenceLookup.Empty;
            }
            else
            {
                _deferredType = database.DeferredTypeLookup.Default;
                _deferredDataReferencePlugIn = database.PISystem.DeferredDataReferenceLookup.Empty;
            }

            // GetPISystemFromDatabase falls back to the default PI system, so even with a null
            // database the UOM lookup can belong to a system.
            PISystem system = GetPISystemFromDatabase(database);
            if (system == null)
                _deferredUOM = AFDataReference.NoSystemDeferredUOMLookup.Empty;
            else
                _deferredUOM = system.DeferredUOMLookup.Empty;
        }
        public override AFBasicSecurityRights BasicSecurityRights { get; set; }
        public override bool IsDeleted { get; set; }
        public override AFName Name { get; set; }
        public override AFAttributeTemplate AttributeTemplate
        {
            get { return null; }
        }
        public override bool CanSetCategories
        {
            get { return true; }
        }
        public override AFCategories Categories { get; set; }
        public override Guid DataReferenceId
        {
            get
            {
                return _deferredDataReferencePlugIn.ID;
            }
            set
            {
                // A new deferred plug-in is looked up only when the ID actually changes.
                if (value != _deferredDataReferencePlugIn.ID)
                    _deferredDataReferencePlugIn = _deferredDataReferencePlugIn.Lookup[value];
            }
        }
        public override AFPlugIn DataReferencePlugIn 
        { 
            get { return _deferredDataReferencePlugIn.Object; }
            set
            {
                // A null plug-in is treated as Guid.Empty, which IsDefaultDataReference reports as
                // the default data reference.
                Guid plugInId = value?.ID ?? Guid.Empty;
                if (plugInId != _deferredDataReferencePlugIn.ID)
                {
                    // if the creation of the lookup returned null, then we didn't have a PI System at that point, so we should
                    // recreate the lookup top pick up the PISystem
                    if (_deferredDataReferencePlugIn.Lookup == AFDataReference.NoSystemDeferredDataReferenceLookup)
                        _deferredDataReferencePlugIn = _deferredDataReferencePlugIn.Lookup[value];
                    else
                        _deferredDataReferencePlugIn = _deferredDataReferencePlugIn.Lookup[plugInId];
                }

            }
        }
        public override string Description { get; set; }
        public override bool HasAttributes
        {
            // Stays false until GetAttributes is first called.
            get { return _attributes != null; }
        }
        public override bool HasOverrides
        {
            get { return false; }
        }

        public override bool IsDescriptionOverridden
        {
            get { return false; }
        }
        public override bool IsConfigurationItem { get; set; }

        public override bool IsDefaultDataReference
        {
            get { return DataReferenceId == Guid.Empty; }
        }

        public override bool IsDataReferencePlugInDefinedByTemplate
        {
            get { return false; }
            // Writes are discarded, so when CopyTo copies a template-defined flag into this
            // storage, no plug-in ID is copied and the current one stays.
            set { /*ignored */ }
        }

        public override bool IsExcluded
        {
            get { return false; }
            set { /*ignored */ }
        }

        public override bool IsHidden { get; set; }
        public override bool IsManualDataEntry { get; set; }
        public override AFAttributeTrait Trait
        {
            get { return null; }
            // Writes are discarded; AttributeTraitNotFromTemplateStorage overrides this to keep a
            // trait.
            set { }
        }


        public override AFAttributes GetAttributes(AFAttribute owner)
        {
            // Created on the first call, bound to the owner passed then; owners passed on later
            // calls are not used.
            if (_attributes == null)
            {
                _attributes = new AFAttributes(AFCollectionType.SubCollection, owner);
            }
            return _attributes;
        }
        public override int GetDisplayDigits(AFAttribute owner)
        {
            return _displayDigits;
        }
        public override Guid GetDefaultUOMID(AFAttribute owner)
        {
            return _deferredUOM.ID;
        }
        public override UOM GetDefaultUOM(AFAttribute owner)
        {
            return _deferredUOM.Object;
        }
        public override byte[] GetSerializedType(AFAttribute owner)
        {
            return _deferredType.SerializedType;
        }
        public override byte[] GetSerializedTypeQualifier(AFAttribute owner)
        {
            return _deferredType.SerializedTypeQualifier;
        }
        public override Type GetType(AFAttribute owner)
        {
            return _deferredType.ValueType;
        }
        public override object GetTypeQualifier(AFAttribute owner)
        {
            return _deferredType.ValueTypeQualifier;
        }
        public override AFValue GetValue(AFAttribute owner)
        {
            return AttributeValue;
        }
        public override void SetDisplayDigits(int value)
        {
            _displayDigits = value;
        }
        public override void SetDefaultUOM(Guid value)
        {
            // Resolves through the lookup only when the ID changes; a null UOM arrives here as
            // Guid.Empty.
            if (value != _deferredUOM.ID)
                _deferredUOM = _deferredUOM.Lookup[value];
        }
        public override void SetDefaultUOM(UOM value)
        {
            SetDefaultUOM(value?.ID ?? Guid.Empty);
        }
        public override void SetType(Type type, object qualifier)
        {
            // The lookup is still the one chosen in the constructor, so the new type is resolved
            // against the same database or non-persisted lookup.
            _deferredType = _deferredType.Lookup.GetDeferredType(type, qualifier);
        }
        public override void SetType(byte[] serializedType, byte[] serializedTypeQualifier)
        {
            _deferredType = _deferredType.Lookup.GetDeferredType(serializedType, serializedTypeQualifier);
        }
        public override void SetValue(AFValue value)
        {
            AttributeValue = value;
        }
    }
}
