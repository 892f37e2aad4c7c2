using System;
using System.Linq;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.PI;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using System.ComponentModel;

using System.Dynamic;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// Provides storage for AFAttribute objects that were created from a custom AFAttributeTrait.
    /// </summary>
    /// <remarks>
    /// This implementation of AFAttributeStorage does not support Descendants nor Children and 
    /// it does not store Type and UOM. The Type will be String when the Trait requires a string,
    /// otherwise Type and UOM will be provided by the Parent.
    ///
    /// Many properties are not supported because all Attributes with a given Trait will always have the 
    /// same value for the property. For example, all Attributes with a given Trait will always 
    /// have the same Name (the Name of the Trait).
    /// </remarks>
    internal class AttributeTraitNotFromTemplateStorage_NoChildrenNoTypeNoUOMNoDisplayDigits : AFAttributeStorage
    {
        /// <summary>
        /// Initializes a new instance of the AttributeTraitNotFromTemplateStorage_NoChildrenNoTypeNoUOMNoDisplayDigits 
        /// class which can be used to store the instance.
        /// </summary>
        /// <remarks>
        /// This class is used by AFAttribute to store the attribute's
        /// persisted data or configured data. Things like value and timestamp
        /// are not stored here.
        /// </remarks>
        /// <param name="database">
        /// The AFDatabase of the AFElement where the AFAttribute exists.
        /// </param>
        /// <param name="newTrait">The AFAttributeTrait.</param>
        internal AttributeTraitNotFromTemplateStorage_NoChildrenNoTypeNoUOMNoDisplayDigits(AFDatabase database, AFAttributeTrait newTrait)
            : base()
        {
            // The trait is assigned first, while the remaining steps depend only on the database.
            Trait = newTrait;

            // A null database means there is no PI system to resolve against, so the shared
            // no-system lookup is used; either way the storage starts with the lookup's empty
            // entry, meaning no plug-in is chosen.
            if (database == null)
                _deferredDataReferencePlugIn = AFDataReference.NoSystemDeferredDataReferenceLookup.Empty;
            else
                _deferredDataReferencePlugIn = database.PISystem.DeferredDataReferenceLookup.Empty;
        }

        /// <summary>
        /// The plug-in is held as a deferred object so that it is resolved only when
        /// DataReferencePlugIn is read; the id alone is enough for DataReferenceId.
        /// </summary>
        private AFDeferredObject<AFPlugIn> _deferredDataReferencePlugIn;

        private static bool IsStringRequired(AFAttribute owner)
        {
            // A null trait counts as not requiring a string, so type and UOM then come from the
            // parent.
            return owner.Trait != null && owner.Trait.RequireString;
        }

        /// <summary>
        /// Gets or sets the security rights cache for this Attribute.
        /// </summary>
        /// <remarks>
        /// The rights are of the current user.
        /// </remarks>
        public override AFBasicSecurityRights BasicSecurityRights { get; set; }

        /// <summary>
        /// Gets or sets whether the Attribute has been deleted.
        /// A deleted attribute is no longer stored in AF and is cleared from proxy cache after
        /// checkin.
        /// </summary>
        public override bool IsDeleted { get; set; }

        /// <summary>
        /// Gets or sets the name of the Attribute.
        /// </summary>
        public override AFName Name { get; set; }

        /// <summary>
        /// Gets the AttributeTemplate object which is utilized by this Attribute.
        /// </summary>
        public override AFAttributeTemplate AttributeTemplate
        {
            // Trait storage is never tied to a template, so this is always null.
            get { return null; }
        }

        /// <summary>
        /// Gets whether implementation supports setting Categories
        /// </summary>
        public override bool CanSetCategories
        {
            // Unlike the template storages, categories are kept here and can be set.
            get { return true; }
        }

        /// <summary>
        /// Gets the Categories for this Attribute.
        /// </summary>
        public override AFCategories Categories { get; set; }

        /// <summary>
        /// Gets the id to use when creating a datareference for the Attribute.
        /// </summary>
        public override Guid DataReferenceId
        {
            get { return _deferredDataReferencePlugIn.ID; }
            set
            {
                // Re-resolving is skipped when the id is unchanged, so setting the same id twice
                // keeps the existing deferred object and does not trigger a lookup.
                if (value != _deferredDataReferencePlugIn.ID)
                {
                    // The new deferred object comes from the same lookup as the old one, so the
                    // attribute stays bound to the system chosen in the constructor.
                    _deferredDataReferencePlugIn = _deferredDataReferencePlugIn.Lookup[value];
                }
            }
        }

        /// <summary>
        /// Gets or sets the plug in called by the Attribute to read or write values.
        /// </summary>
        public override AFPlugIn DataReferencePlugIn
        {
            get { return _deferredDataReferencePlugIn.Object; }
            set
            {
                // A null plug-in maps to Guid.Empty, so clearing the plug-in makes
                // IsDefaultDataReference return true.
                var id = value != null ? value.ID : Guid.Empty;

                // An unchanged id keeps the current deferred object, so resolution is skipped and
                // any plug-in already resolved stays cached.
                if (id != _deferredDataReferencePlugIn.ID)
                {
                    // Without a PI system the lookup is the shared no-system instance, so the
                    // plug-in object itself is handed to it; with a system only the id is
                    // resolved, so a plug-in from another system is not passed in.
                    if (_deferredDataReferencePlugIn.Lookup == AFDataReference.NoSystemDeferredDataReferenceLookup)
                        _deferredDataReferencePlugIn = _deferredDataReferencePlugIn.Lookup[value];
                    else
                        _deferredDataReferencePlugIn = _deferredDataReferencePlugIn.Lookup[id]; // Lookup[value] will throw because value not in the right system
                }
            }
        }

        /// <summary>
        /// Gets or sets the Attribute description.
        /// </summary>
        public override string Description { get; set; }

        /// <summary>
        /// Gets whether this AFAttributeStorage can have children. It returns 
        /// false because this implementation of AFAttributeStorage does not support
        /// Descendants nor Children.
        /// </summary>
        /// <remarks>
        /// If HasChildren is false, then all methods on this AFAttributeStorage
        /// that can help storing/retrieving children will throw.
        /// </remarks>
        public override bool HasAttributes { get { return false; } }

        /// <summary>
        /// Gets whether this Attribute has overrides. This property
        /// returns false because ValueType and UOM are never overriden in
        /// AttributeTraitNotFromTemplateStorage_NoChildrenNoTypeNoUOMNoDisplayDigits.
        /// </summary>
        public override bool HasOverrides { get { return false; } }

        /// <summary>
        /// Gets whether the description has been overridden (even if the overridden
        /// value is the same as that inherited from template).
        /// </summary>
        public override bool IsDescriptionOverridden { get { return false; } }

        /// <summary>
        /// Gets or sets whether the Attribute represents configuration data.
        /// </summary>
        public override bool IsConfigurationItem { get; set; }

        /// <summary>
        /// Gets whether the AttributeStorage is using the default data 
        /// reference Plug-In.
        /// </summary>
        public override bool IsDefaultDataReference
        {
            // A data reference counts as the default only when no plug-in id is set; an empty
            // deferred entry or a null plug-in both give Guid.Empty here.
            get { return (this.DataReferenceId == Guid.Empty); }
        }

        /// <summary>
        /// Gets or sets whether the AttributeStorage is using the data reference
        /// specified by the Template.
        /// </summary>
        /// <remarks>
        /// Some data references require a type that is specified in the 
        /// Template, but allow other instance specific configuration. 
        /// If <see cref="AFAttributeTemplate.IsDataReferencePlugInDefinedByTemplate"/> 
        /// is true, then the getter will return the
        /// <see cref="AFDataReference" /> instance as specified in the 
        /// Template, and ignore any <see cref="AFDataReference" />
        /// object that is set on the <see cref="AFAttribute" />.  The
        /// setter will set the value of <see cref="AFDataReference"/>
        /// such that the behavior will match the value set by the parameter.
        /// <para/>
        /// This property returns false because data reference plugin cannot be specified in template.
        /// </remarks>
        public override bool IsDataReferencePlugInDefinedByTemplate
        {
            get { return false; }
            // The setter is ignored, so the getter stays false whatever is assigned.
            set { }
        }

        /// <summary>
        /// Gets or sets whether this Attribute has been excluded from a derived 
        /// element.  Not used for static Attributes.
        /// </summary>
        /// <remarks>
        /// This property returns false because overrides are not supported.
        /// </remarks>
        public override bool IsExcluded 
        {
            // Exclusion applies only to template-derived attributes, so this is always false.
            get 
            { 
                return false; 
            }
            // Assignments are discarded so that HasOverrides stays false.
            set 
            {
            }
        }

        /// <summary>
        /// Gets or sets whether the Attribute should be hidden when <see cref="AFAttributes.ShouldHideAttributes"/>
        /// returns true.
        /// </summary>
        /// <remarks>
        /// Attributes created from custom traits can have IsHidden overridden.
        /// </remarks>
        public override bool IsHidden { get; set; }

        /// <summary>
        /// Gets or sets whether the Attribute may be written to a derived element.
        /// </summary>
        /// <remarks>
        /// Attributes created from custom traits may have manual data entry allowed.
        /// </remarks>
        public override bool IsManualDataEntry { get; set; }

        /// <summary>
        /// Gets or sets the custom trait assigned to this attribute.
        /// </summary>
        public override AFAttributeTrait Trait { get; set; }

        /// <summary>
        /// Gets the child Attributes, in a user defined collection.
        /// This property always return an AFAttributes object with the 
        /// IsReadOnly property set to True because this implementation 
        /// of AFAttributeStorage does not support Children.
        /// </summary>
        /// <remarks>
        /// It is an error to call this method when HasChildren is true.
        /// </remarks>
        public override AFAttributes GetAttributes(AFAttribute owner)
        {
            // Always user defined because there are no descendants or children
            AFAttributes attributes = new AFAttributes(AFCollectionType.UserDefined, owner);
            // The collection is read-only, so callers cannot add children; a new instance is built
            // on every call and nothing is cached, so HasAttributes stays false.
            attributes.IsReadOnly = true;

            return attributes;
        }

        /// <summary>
        /// Retrieves the number of digits to the right of the decimal point to be used 
        /// when displaying the value and whether the digits to the right of the decimal point 
        /// are defined.
        /// This property always returns -5 unless the Attribute has an parent (Element) 
        /// in which case it returns the parents display digits.
        /// </summary>
        /// <returns>The number of digits to the right of the decimal point. If positive, then
        /// the digits are defined. If negative, the digits are not defined.</returns>
        public override int GetDisplayDigits(AFAttribute owner)
        {
            // With no parent, -5 is returned, the marker for undefined digits; otherwise the
            // parent's digits are used. For example, a parent with 2 digits gives 2.
            return owner.Parent != null ? owner.Parent.DisplayDigits : -5;
        }

        /// <summary>
        /// Retrieves the default unit of measure the value data. This 
        /// property always returns the unit of measure of the attribute's parent (Element),
        /// unless the value is StringType in which case this returns null.
        /// This is consistent with the contract that strings do not have a UOM.
        /// </summary>
        /// <returns>The default unit of measure</returns>
        public override UOM GetDefaultUOM(AFAttribute owner)
        {
            // A string-requiring trait never has a UOM, even when the parent has one; without a
            // parent the UOM is null as well.
            return IsStringRequired(owner) ? (UOM) null : (owner.Parent != null ? owner.Parent.DefaultUOM : null);
        }
        
        /// <summary>
        /// Returns the ID of the DefaultUOM
        /// </summary>
        /// <returns>Guid.Empty if DefaultUOM is null</returns>
        public override Guid GetDefaultUOMID(AFAttribute owner)
        {
            // This goes through GetDefaultUOM so that the string rule and the missing-parent rule
            // also apply to the id; a null UOM gives Guid.Empty.
            var uom = GetDefaultUOM(owner);
            return uom == null ? Guid.Empty : uom.ID;
        }       
    
        /// <summary>
        /// Gets the system type for the value data. This property returns null (meaning
        /// invalid type) if IsStringRequired is true, otherwise the serialized type of the parent.
        /// </summary>
        /// <returns>The system type.</returns>
        public override byte[] GetSerializedType(AFAttribute owner)
        {
            // This returns null both for a string-requiring trait and when there is no parent, so
            // callers cannot tell those two cases apart from the result.
            return IsStringRequired(owner) ? (byte[]) null : (owner.Parent != null ? owner.Parent.SerializedType : null);
        }

        /// <summary>
        /// Serialized SystemType Qualifier
        /// </summary>
        public override byte[] GetSerializedTypeQualifier(AFAttribute owner)
        {
            // The qualifier follows the same rules as GetSerializedType, so both stay consistent
            // for a given owner.
            return IsStringRequired(owner) ? (byte[]) null : (owner.Parent != null ? owner.Parent.SerializedTypeQualifier : null);
        }

        /// <summary>
        /// Returns the type of the value data.
        /// This is typeof(string) if IsStringRequired is true, otherwise the type of the parent.
        /// </summary>
        /// <returns>The system type.</returns>
        public override System.Type GetType(AFAttribute owner)
        {
            // A string-requiring trait is always typeof(string), even with no parent; otherwise a
            // missing parent yields null.
            return IsStringRequired(owner) ? typeof(string) : (owner.Parent != null ? owner.Parent.Type : null);
        }
        
        /// <summary>
        /// Gets a reference to an object which can be used to qualify the
        /// ValueType property. This method returns null if IsStringRequired is true,
        /// otherwise the type qualifier of the parent.
        /// </summary>
        /// <returns>An object whose meaning is determined by the Type.</returns>
        public override object GetTypeQualifier(AFAttribute owner)
        {
            // A string type carries no qualifier, so null is returned when a string is required.
            return IsStringRequired(owner) ? (object) null : (owner.Parent != null ? owner.Parent.TypeQualifier : null);
        }
                
        /// <summary>
        /// Gets the value data (value, timestamp, quality).
        /// If AttributeValue is null, then a default value for the type is assigned to AttributeValue.
        /// If AttributeValue is not null, then the Value is coerced to the type when needed and returned.
        /// </summary>
        /// <returns>The attribute value.</returns>
        public override AFValue GetValue(AFAttribute owner)
        {
            // The type is read once and then used both for the default value and for the coercion
            // check.
            Type type = GetType(owner);

            if (AttributeValue == null)
            {
                // A missing value is replaced by the default for the current type and stored, so
                // later calls return the same instance instead of null.
                AttributeValue = new AFValue(AFValue.DefaultValue(type));
            }
            else if ((type == null) || !(type.Equals(AttributeValue.GetType())))
            {
                // Coercion runs when the type is unknown (null) or differs from what
                // AttributeValue.GetType() reports, and it changes the stored AttributeValue in
                // place.
                this.CoerceValueToType(type);
            }
            return AttributeValue;
        }

        /// <summary>
        /// Sets the number of display digits. This method does nothing because 
        /// AttributeTraitNotFromTemplateStorage_NoChildrenNoTypeNoUOMNoDisplayDigits does not support overrides.
        /// </summary>
        /// <param name="value">The number display digits. Use -5 if no display digits.</param>
        public override void SetDisplayDigits(int value)
        {
        }

        /// <summary>
        /// Sets the default unit of measure for the value data. This method does
        /// nothing because AttributeTraitNotFromTemplateStorage_NoChildrenNoTypeNoUOMNoDisplayDigits 
        /// does not support overrides.
        /// </summary>
        /// <param name="value">The default unit of measure.</param>
        public override void SetDefaultUOM(Guid value)
        {
        }
        
        /// <summary>
        /// Configure this AFAttribute to use this UOM by default
        /// </summary>
        /// <param name="value"></param>
        public override void SetDefaultUOM(UOM value)
        {

        }

        /// <summary>
        /// Sets the system type and type of the value data. This method does 
        /// nothing because AttributeTraitNotFromTemplateStorage_NoChildrenNoTypeNoUOMNoDisplayDigits does not 
        /// support type qualifiers.
        /// </summary>
        /// <param name="type">The system type.</param>
        /// <param name="typeQualifier">An object whose meaning is determined by the Type.</param>
        public override void SetType(System.Type type, object typeQualifier)
        {
        }

        /// <summary>
        /// Serialized SystemType Qualifier
        /// </summary>
        public override void SetType(byte[] serializedType, byte[] serializedTypeQualifier)
        {
        }
        
        /// <summary>
        /// Sets the value data (value, timestamp, quality).
        /// Set the attribute value to value. Note this does not 
        /// convert the value to the type expected by this archive, and does not 
        /// return an error if the type of the value is unexpected.
        /// </summary>
        /// <param name="value">The attribute value.</param>
        public override void SetValue(AFValue value)
        {
            // The value is stored as given, with no coercion; GetValue coerces it on the next
            // read.
            this.AttributeValue = value;
        }
    }

    /// <summary>
    /// Provides storage for AFAttribute objects that were created from a custom AFAttributeTrait.
    /// </summary>
    /// <remarks>
    /// This implementation of AFAttributeStorage does not support Descendants nor Children and 
    /// it does not store Type and UOM. The Type will be String when the Trait requires a string,
    /// otherwise Type and UOM will be provided by the Parent.
    ///
    /// Many properties are not supported because all Attributes with a given Trait will always have the 
    /// same value for the property. For example, all Attributes with a given Trait will always 
    /// have the same Name (the Name of the Trait).
    /// <para />
    /// AttributeTraitNotFromTemplateStorage_NoChildrenNoTypeNoUOM differs to AttributeTraitNotFromTemplateStorage_NoChildrenNoTypeNoUOMNoDisplayDigits
    /// in that it allows DisplayDigits to be overriden.
    /// </remarks>
    internal sealed class AttributeTraitNotFromTemplateStorage_NoChildrenNoTypeNoUOM : AttributeTraitNotFromTemplateStorage_NoChildrenNoTypeNoUOMNoDisplayDigits
    {
        /// <summary>
        /// Initializes a new instance of the AttributeTraitNotFromTemplateStorage_NoChildrenNoTypeNoUOM 
        /// class which can be used to store the instance.
        /// </summary>
        /// <remarks>
        /// This class is used by AFAttribute to store the attribute's
        /// persisted data or configured data. Things like value and timestamp
        /// are not stored here.
        /// </remarks>
        /// <param name="database">
        /// The AFDatabase of the AFElement where the AFAttribute exists.
        /// </param>
        /// <param name="newTrait">The AFAttributeTrait.</param>
        internal AttributeTraitNotFromTemplateStorage_NoChildrenNoTypeNoUOM(AFDatabase database, AFAttributeTrait newTrait)
            : base(database, newTrait)
        {
        }

        /// <summary>
        /// -5 marks the digits as undefined until SetDisplayDigits is called. Unlike the base
        /// class, this storage never falls back to the parent's digits.
        /// </summary>
        private int _displayDigits = -5;
        /// <summary>
        /// Retrieves the number of digits to the right of the decimal point to be used 
        /// when displaying the value and whether the digits to the right of the decimal point 
        /// are defined.
        /// </summary>
        /// <returns>The number of digits to the right of the decimal point. If positive, then
        /// the digits are defined. If negative, the digits are not defined.</returns>
        public override int GetDisplayDigits(AFAttribute owner)
        {
            // The stored digits are returned even when there is a parent, so an override replaces
            // the parent's value.
            return this._displayDigits;
        }

        /// <summary>
        /// Sets the number of display digits. Overrides the parent element's display digits.
        /// </summary>
        /// <param name="value">The number display digits. Use -5 if no display digits.</param>
        public override void SetDisplayDigits(int value)
        {
            // The value is stored unchecked; a negative value such as -5 means undefined.
            this._displayDigits = value;
        }
    }

    /// <summary>
    /// Provides storage for AFAttribute objects that were created from a custom AFAttributeTrait.
    /// </summary>
    /// <remarks>
    /// This implementation of AFAttributeStorage does not support Descendants nor Children and 
    /// it does not support overrides for Name, PlugIn, Description, Categories, IsConfigurationItem, 
    /// Trait, IsHidden, and IsManualDataEntry. 
    /// <para />
    /// This class differs from AttributeTraitNotFromTemplateStorage_NoChildrenNoTypeNoUOM in that 
    /// it does support Type and DefaultUOM.
    /// </remarks>
    internal class AttributeTraitNotFromTemplateStorage_NoChildrenNoDisplayDigits : AttributeTraitNotFromTemplateStorage_NoChildrenNoTypeNoUOMNoDisplayDigits
    {
        /// <summary>
        /// Initializes a new instance of the AttributeTraitNotFromTemplateStorage_NoChildrenNoDisplayDigits 
        /// class which can be used to store the instance.
        /// </summary>
        /// <remarks>
        /// This class is used by AFAttribute to store the attribute's
        /// persisted data or configured data. Things like value and timestamp
        /// are not stored here.
        /// </remarks>
        /// <param name="database">
        /// The AFDatabase of the AFElement where the AFAttribute exists.
        /// </param>
        /// <param name="newTrait">The AFAttributeTrait.</param>
        internal AttributeTraitNotFromTemplateStorage_NoChildrenNoDisplayDigits(AFDatabase database, AFAttributeTrait newTrait)
            : base(database, newTrait)
        {
            // With no database a non-persisted type lookup is used; either way the type starts as
            // the lookup's default entry.
            if (database == null)
                _deferredType = AFDeferredTypeLookup.NonPersisted.Default;
            else
                _deferredType = database.DeferredTypeLookup.Default;

            // The UOM lookup needs a PI system; when none is found the no-system lookup is used
            // and the UOM starts empty.
            PISystem system = AFAttributeStorage.GetPISystemFromDatabase(database);
            if (system == null)
                _deferredUOM = AFDataReference.NoSystemDeferredUOMLookup.Empty;
            else
                _deferredUOM = system.DeferredUOMLookup.Empty;
        }

        /// <summary>
        /// The UOM and the type are held as deferred objects so that they are resolved only when
        /// the object, rather than the id, is needed.
        /// </summary>
        private AFDeferredObject<UOM> _deferredUOM;
        private AFDeferredType _deferredType;

        /// <summary>
        /// Returns the ID of the DefaultUOM
        /// </summary>
        /// <returns>Guid.Empty if DefaultUOM is null</returns>
        public override Guid GetDefaultUOMID(AFAttribute owner)
        {
            // This reads the stored id directly, so the UOM is not resolved and the parent and
            // string rules of the base class do not apply.
            return _deferredUOM.ID;
        }

        /// <summary>
        /// Retrieves the default unit of measure the value data.
        /// </summary>
        /// <returns>The default unit of measure</returns>
        public override UOM GetDefaultUOM(AFAttribute owner)
        {
            // The parent's UOM is never used here; an empty entry yields no UOM.
            return _deferredUOM.Object;
        }        
    
        /// <summary>
        /// Gets the system type for the value data.
        /// </summary>
        /// <returns>The system type.</returns>
        public override byte[] GetSerializedType(AFAttribute owner)
        {
            // This comes from the stored type, not from the parent, and ignores the trait's string
            // requirement.
            return _deferredType.SerializedType;
        }

        /// <summary>
        /// Serialized SystemType Qualifier
        /// </summary>
        public override byte[] GetSerializedTypeQualifier(AFAttribute owner)
        {
            return _deferredType.SerializedTypeQualifier;
        }

        /// <summary>
        /// Returns the type of the value data.
        /// </summary>
        /// <returns>The system type.</returns>
        public override System.Type GetType(AFAttribute owner)
        {
            // This overrides the base rule, so a string-requiring trait does not force
            // typeof(string) here; only SetType enforces trait rules.
            return _deferredType.ValueType;
        }
        /// <summary>
        /// Gets a reference to an object which can be used to qualify the
        /// ValueType property.
        /// </summary>
        /// <returns>An object whose meaning is determined by the Type.</returns>
        public override object GetTypeQualifier(AFAttribute owner)
        {
            return _deferredType.ValueTypeQualifier;
        }

        /// <summary>
        /// Sets the default unit of measure for the value data.
        /// </summary>
        /// <param name="value">The default unit of measure.</param>
        public override void SetDefaultUOM(Guid value)
        {
            // An unchanged id keeps the existing deferred UOM and avoids a lookup.
            if (value != _deferredUOM.ID)
            {
                // The new entry comes from the same lookup, so the UOM stays bound to the system
                // chosen in the constructor.
                _deferredUOM = _deferredUOM.Lookup[value];
            }
        }
        
        /// <summary>
        /// Configure this AFAttribute to use this UOM by default
        /// </summary>
        /// <param name="value"></param>
        public override void SetDefaultUOM(UOM value)
        {
            // A null UOM clears the setting through Guid.Empty.
            this.SetDefaultUOM(value == null ? Guid.Empty : value.ID);
        }

        /// <summary>
        /// Sets the system type and type qualifier of the value data. If the Trait
        /// requires an enumeration value, the type is forced to AFEnumerationValue.
        /// </summary>
        /// <param name="type">The system type.</param>
        /// <param name="qualifier">An object whose meaning is determined by the Type.</param>
        public override void SetType(System.Type type, object qualifier)
        {
            // An enumeration-requiring trait overrides any requested type, but the qualifier
            // passed in is still used below.
            if (Trait != null && Trait.RequireEnumerationValue)
                type = typeof(AFEnumerationValue);

            // Each call replaces the deferred type through the same lookup; no unchanged-value
            // check is made here.
            _deferredType = _deferredType.Lookup.GetDeferredType(type, qualifier);
        }

        /// <summary>
        /// Serialized SystemType Qualifier
        /// </summary>
        public override void SetType(byte[] serializedType, byte[] serializedTypeQualifier)
        {
            // The serialized form does not apply the enumeration rule of the other overload, so
            // the bytes are stored as given.
            _deferredType = _deferredType.Lookup.GetDeferredType(serializedType, serializedTypeQualifier);
        }
    }
    
    /// <summary>
    /// Provides storage for AFAttribute objects that were created from a custom AFAttributeTrait.
    /// </summary>
    /// <remarks>
    /// This implementation of AFAttributeStorage does not support Descendants nor Children and 
    /// it does not support overrides for Name, PlugIn, Description, Categories, IsConfigurationItem, 
    /// Trait, IsHidden, and IsManualDataEntry. 
    /// <para />
    /// This class differs from AttributeTraitNotFromTemplateStorage_NoChildrenNoDisplayDigits in that 
    /// it supports overriding of DisplayDigits.
    /// </remarks>
    internal sealed class AttributeTraitNotFromTemplateStorage_NoChildren : AttributeTraitNotFromTemplateStorage_NoChildrenNoDisplayDigits
    {
        /// <summary>
        /// Initializes a new instance of the AttributeTraitNotFromTemplateStorage_NoChildren 
        /// class which can be used to store the instance.
        /// </summary>
        /// <remarks>
        /// This class is used by AFAttribute to store the attribute's
        /// persisted data or configured data. Things like value and timestamp
        /// are not stored here.
        /// </remarks>
        /// <param name="database">
        /// The AFDatabase of the AFElement where the AFAttribute exists.
        /// </param>
        /// <param name="newTrait">The AFAttributeTrait.</param>
        internal AttributeTraitNotFromTemplateStorage_NoChildren(AFDatabase database, AFAttributeTrait newTrait)
            : base(database, newTrait)
        {
        }

        /// <summary>
        /// -5 marks the digits as undefined until they are set; there is no fallback to the parent
        /// or to the trait.
        /// </summary>
        private int _displayDigits = -5;
        /// <summary>
        /// Retrieves the number of digits to the right of the decimal point to be used 
        /// when displaying the value and whether the digits to the right of the decimal point 
        /// are defined.
        /// </summary>
        /// <returns>The number of digits to the right of the decimal point. If positive, then
        /// the digits are defined. If negative, the digits are not defined.</returns>
        public override int GetDisplayDigits(AFAttribute owner)
        {
            // The override is returned as stored, including the -5 marker.
            return this._displayDigits;
        }

        /// <summary>
        /// Sets the number of display digits. Overrides the parent element's display digits.
        /// </summary>
        /// <param name="value">The number display digits. Use -5 if no display digits.</param>
        public override void SetDisplayDigits(int value)
        {
            // The value is stored without a range check.
            this._displayDigits = value;
        }
    }

    /// <summary>
    /// Provides storage for AFAttribute objects created from 
    /// Templates and inherit all properties from the Template.
    /// </summary>
    /// <remarks>
    /// This implementation of AFAttributeStorage does not support any on overrides 
    /// from the template.
    /// </remarks>
    internal class AttributeFromTemplateStorage : AFAttributeStorage
    {
        /// <summary>
        /// Initializes a new instance of the AttributeFromTemplateStorage class which can 
        /// be used to store the instance.
        /// </summary>
        /// <remarks>
        /// This class is used by AFAttribute to store the attribute's
        /// persisted data or configured data. Things like value and timestamp
        /// are not stored here.
        /// </remarks>
        /// <param name="attributeTemplate">
        /// The template of the attribute belonging to this storage.
        /// </param>
        internal AttributeFromTemplateStorage(AFAttributeTemplate attributeTemplate)
            : base()
        {
            // The template is fixed for the life of the storage; most getters below read from it
            // and ignore their setters.
            _attributeTemplate = attributeTemplate;
            // New storage starts in template-defined mode, meaning the shared sentinel is held
            // rather than a resolved plug-in.
            _deferredDataReferencePlugIn = DataReferenceDefinedByTemplate;
        }

        private AFDeferredObject<AFPlugIn> _deferredDataReferencePlugIn;
        /// <summary>
        /// This field is readonly and protected so that subclasses share the same template without
        /// changing it.
        /// </summary>
        protected readonly AFAttributeTemplate _attributeTemplate;
        /// <summary>
        /// Null until children are first requested or are copied in by CopyToFinalize;
        /// HasAttributes depends on this.
        /// </summary>
        protected AFAttributes _attributes;

        /// <summary>
        /// Gets or sets the security rights cache for this Attribute.
        /// </summary>
        /// <remarks>
        /// The rights are of the current user.
        /// </remarks>
        public override AFBasicSecurityRights BasicSecurityRights { get; set; }

        /// <summary>
        /// Gets or sets whether the Attribute has been deleted.
        /// A deleted attribute is no longer stored in AF and is cleared from proxy cache after
        /// checkin.
        /// </summary>
        public override bool IsDeleted { get; set; }

        /// <summary>
        /// Gets or sets the name of the Attribute.
        /// This property always returns the name of the AttributeTemplate. 
        /// Setting the value has no effect.
        /// </summary>
        public override AFName Name
        {
            // The template's name storage is returned, so renaming the attribute is not possible;
            // the setter is a no-op.
            get { return this.AttributeTemplate.StorageForName; }
            set { }
        }

        /// <summary>
        /// Gets the AttributeTemplate object which is utilized by this Attribute.
        /// </summary>
        public override AFAttributeTemplate AttributeTemplate
        {
            get { return _attributeTemplate; }
        }

        /// <summary>
        /// Gets whether implementation supports setting Categories
        /// </summary>
        public override bool CanSetCategories
        {
            // Categories come from the template, so setting them is reported as unsupported.
            get { return false; }
        }

        /// <summary>
        /// Gets the Categories for this Attribute.
        /// This property always returns the Categories of the AttributeTemplate. Setting the property has
        /// no effect.
        /// </summary>
        public override AFCategories Categories
        {
            get { return this.AttributeTemplate.Categories; }
            set { }
        }

        /// <summary>
        /// Gets the id to use when creating a datareference for the Attribute.
        /// </summary>
        public override Guid DataReferenceId
        {
            get
            {
                // In template-defined mode the id is the template's plug-in id, so the held
                // sentinel's id is never exposed.
                if (this.IsDataReferencePlugInDefinedByTemplate)
                    return this.AttributeTemplate.PlugInID;

                return _deferredDataReferencePlugIn.ID;
            }
            set
            {
                // When template-defined, any assignment, even of the template's own id, replaces
                // the sentinel. That switches the storage out of template-defined mode, because
                // the check below is by reference. For example, template id X followed by setting
                // X leaves IsDataReferencePlugInDefinedByTemplate false.
                if (this.IsDataReferencePlugInDefinedByTemplate || value != _deferredDataReferencePlugIn.ID)
                {
                    // The lookup comes from the template's PI system, so the template must belong
                    // to a system.
                    _deferredDataReferencePlugIn = _attributeTemplate.PISystem.DeferredDataReferenceLookup[value];
                }
            }
        }

        /// <summary>
        /// Gets or sets the plug in called by the Attribute to read or write values.
        /// </summary>
        public override AFPlugIn DataReferencePlugIn
        {
            get 
            {
                // The template's plug-in wins while the sentinel is held; the locally stored
                // object is ignored.
                if (this.IsDataReferencePlugInDefinedByTemplate)
                    return this.AttributeTemplate.DataReferencePlugIn;

                return _deferredDataReferencePlugIn.Object;
            }
            set
            {
                // Null clears to Guid.Empty, which still resolves through the system lookup below.
                var id = value != null ? value.ID : Guid.Empty;

                // As with DataReferenceId, any set while template-defined leaves template mode,
                // even if the plug-in is the same.
                if (this.IsDataReferencePlugInDefinedByTemplate || id != _deferredDataReferencePlugIn.ID)
                {
                    _deferredDataReferencePlugIn = _attributeTemplate.PISystem.DeferredDataReferenceLookup[id];
                }
            }
        }

        /// <summary>
        /// Gets or sets the Attribute description.
        /// This property always returns the description of the AttributeTemplate. 
        /// Setting the value has no effect.
        /// </summary>
        public override string Description
        {
            get { return this.AttributeTemplate.Description; }
            set { }
        }
        
        /// <summary>
        /// Gets whether this AFAttributeStorage has any child Attributes.
        /// </summary>
        /// <remarks>
        /// If HasChildren is false, then all methods on this AFAttributeStorage
        /// that can help storing/retrieving children will throw.
        /// This property returns true once the child Attributes collection has been created.
        /// </remarks>
        public override bool HasAttributes { get { return (_attributes != null); } }

        /// <summary>
        /// Gets whether this Attribute has overrides. This property
        /// returns true only when the Attribute is excluded.
        /// </summary>
        public override bool HasOverrides { get { return this.IsExcluded; } }

        /// <summary>
        /// Gets whether the description has been overridden (even if the overridden
        /// value is the same as that inherited from template).
        /// This always returns false because overrides are not supported.
        /// </summary>
        public override bool IsDescriptionOverridden { get { return false; } }

        /// <summary>
        /// Gets or sets whether the Attribute represents configuration data.
        /// This property always returns the value of the configuration item 
        /// property of the AttributeTemplate. Setting the value has no effect.
        /// </summary>
        public override bool IsConfigurationItem
        {
            get { return this.AttributeTemplate.IsConfigurationItem; }
            set { }
        }

        /// <summary>
        /// Gets whether the AttributeStorage is using the default data 
        /// reference Plug-In.
        /// </summary>
        public override bool IsDefaultDataReference
        {
            // Here "default" means template-defined, not an empty id as in the trait storage.
            get { return (this.IsDataReferencePlugInDefinedByTemplate); }
        }

        /// <summary>
        /// Gets or sets whether the AttributeStorage is using the data reference
        /// specified by the Template.
        /// </summary>
        /// <remarks>
        /// Some data references require a type that is specified in the 
        /// Template, but allow other instance specific configuration. 
        /// If <see cref="AFAttributeTemplate.IsDataReferencePlugInDefinedByTemplate"/> 
        /// is true, then the getter will return the
        /// <see cref="AFDataReference" /> instance as specified in the 
        /// Template, and ignore any <see cref="AFDataReference" />
        /// object that is set on the <see cref="AFAttribute" />.  The
        /// setter will set the value of <see cref="AFDataReference"/>
        /// such that the behavior will match the value set by the parameter.
        /// </remarks>
        public override bool IsDataReferencePlugInDefinedByTemplate
        {
            // The test is by reference against the shared sentinel, so a deferred object resolved
            // to the same plug-in id does not count as template-defined.
            get { return (ReferenceEquals(AFAttributeStorage.DataReferenceDefinedByTemplate, this._deferredDataReferencePlugIn)); }
            set
            {
                if (value)
                {
                    // Restoring the shared sentinel is the only way back into template-defined
                    // mode.
                    this._deferredDataReferencePlugIn = AFAttributeStorage.DataReferenceDefinedByTemplate;
                }
                else
                {
                    // if made false, derived element data references use plugin from template.
                    // The template must have IsDataReferencePlugInDefinedByTemplate == true
                    // in this instance.  To ensure proper behavior, set 
                    // this attribute data reference equal to the template data reference.
                    this._deferredDataReferencePlugIn = AttributeTemplate.PISystem.DeferredDataReferenceLookup[AttributeTemplate.PlugInID];
                }
            }
        }

        /// <summary>
        /// Gets or sets whether this Attribute has been excluded from a derived 
        /// element.  Not used for static Attributes.
        /// </summary>
        public override bool IsExcluded { get; set; }

        /// <summary>
        /// Gets or sets whether the Attribute should be hidden when <see cref="AFAttributes.ShouldHideAttributes"/>
        /// returns true.
        /// </summary>
        /// <remarks>
        /// Attributes created from a template can't have IsHidden overridden.
        /// </remarks>
        public override bool IsHidden 
        {
            get { return AttributeTemplate.IsHidden; }
            set { }
        }

        /// <summary>
        /// Gets or sets whether the Attribute may be written to a derived element.
        /// </summary>
        /// <remarks>
        /// Attributes created from an Template can't have manual data entry overridden.
        /// </remarks>
        public override bool IsManualDataEntry 
        {
            get { return AttributeTemplate.IsManualDataEntry; }
            set { }
        }

        /// <summary>
        /// Gets or sets the custom trait assigned to this attribute.
        /// </summary>
        public override AFAttributeTrait Trait
        {
            get { return AttributeTemplate.Trait; }
            set {}
        }

        /// <summary>
        /// Gets the child Attributes, in a sub collection.
        /// The collection is created on first use and the same instance is returned afterwards.
        /// </summary>
        public override AFAttributes GetAttributes(AFAttribute owner)
        {
            // The collection is created lazily on first request, and from then on HasAttributes is
            // true and the same instance is returned.
            if (_attributes == null)
            {
                // A sub-collection is created here, unlike the read-only user-defined collection
                // of the no-children storages.
                _attributes = new AFAttributes(AFCollectionType.SubCollection, owner);
            }
            return _attributes;
        }

        /// <summary>
        /// Internal method used to access attributes no matter what collection
        /// type.
        /// </summary>
        /// <returns></returns>
        public AFAttributes GetAttributes()
        {
            // This does not create the collection, so it may return null; CopyToFinalize relies on
            // that to copy the state as it is.
            return _attributes;
        }

        /// <summary>
        /// Retrieves the number of digits to the right of the decimal point to be used 
        /// when displaying the value and whether the digits to the right of the decimal point 
        /// are defined.
        /// <para />
        /// This property always returns the DisplayDigits of the AttributeTemplate because 
        /// overrides are not supported.
        /// </summary>
        /// <returns>The number of digits to the right of the decimal point. If positive, then
        /// the digits are defined. If negative, the digits are not defined.</returns>
        public override int GetDisplayDigits(AFAttribute owner)
        {
            // There is no local override; SetDisplayDigits is a no-op.
            return this.AttributeTemplate.DisplayDigits;
        }

        /// <summary>
        /// Retrieves the default unit of measure the value data.
        /// <para />
        /// This property always returns the unit of measure of the AttributeTemplate
        /// because overrides are not supported.
        /// </summary>
        /// <returns>The default unit of measure</returns>
        public override UOM GetDefaultUOM(AFAttribute owner)
        {
            return this.AttributeTemplate.DefaultUOM;
        }

        /// <summary>
        /// Returns the ID of the DefaultUOM
        /// </summary>
        /// <returns>Guid.Empty if DefaultUOM is null</returns>
        public override Guid GetDefaultUOMID(AFAttribute owner)
        {
            // This reads the template directly and maps a null UOM to Guid.Empty.
            var uom = this.AttributeTemplate.DefaultUOM;
            return uom == null ? Guid.Empty : uom.ID;
        }       
    
        /// <summary>
        /// Gets the system type for the value data. Not supported by this storage.
        /// </summary>
        /// <returns>The system type.</returns>
        public override byte[] GetSerializedType(AFAttribute owner)
        {
            // This storage keeps no serialized type, so callers must use GetType and
            // GetTypeQualifier instead.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Serialized SystemType Qualifier. Not supported by this storage.
        /// </summary>
        public override byte[] GetSerializedTypeQualifier(AFAttribute owner)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Returns the type of the value data.
        /// <para />
        /// This property always returns the ValueType of the AttributeTemplate
        /// because overrides are not supported.
        /// </summary>
        /// <returns>The system type.</returns>
        public override System.Type GetType(AFAttribute owner)
        {
            return this.AttributeTemplate.Type;
        }

        /// <summary>
        /// Gets a reference to an object which can be used to qualify the
        /// ValueType property.
        /// <para />
        /// This property always returns the TypeQualifier of the
        /// AttributeTemplate because overrides are not supported.
        /// </summary>
        /// <returns>An object whose meaning is determined by the Type.</returns>
        public override object GetTypeQualifier(AFAttribute owner)
        {
            return this.AttributeTemplate.TypeQualifier;
        }

        /// <summary>
        /// Gets the value data (value, timestamp, quality) as stored, which may be null.
        /// </summary>
        /// <returns>The attribute value.</returns>
        public override AFValue GetValue(AFAttribute owner)
        {
            // Unlike the no-children variant, the value is returned without a default or coercion
            // and may be null.
            return AttributeValue;
        }


        /// <summary>
        /// Sets the number of display digits. This method does nothing because the AFAttributeStorage 
        /// does not implement override properties.
        /// </summary>
        /// <param name="value">The number display digits. Use -5 if no display digits.</param>
        public override void SetDisplayDigits(int value)
        {
        }

        /// <summary>
        /// Sets the default unit of measure for the value data. This method does nothing 
        /// because the AFAttributeStorage does not implement override properties.
        /// </summary>
        /// <param name="value">The default unit of measure.</param>
        public override void SetDefaultUOM(Guid value)
        {
        }
        
        /// <summary>
        /// Configure this AFAttribute to use this UOM by default
        /// </summary>
        /// <param name="value"></param>
        public override void SetDefaultUOM(UOM value)
        {

        }
        /// <summary>
        /// Sets the system type and type of the value data. This method does nothing because
        /// the AFAttributeStorage does not implement override properties.
        /// </summary>
        /// <param name="type">The system type.</param>
        /// <param name="typeQualifier">An object whose meaning is determined by the Type.</param>
        public override void SetType(System.Type type, object typeQualifier)
        {
        }

        /// <summary>
        /// Serialized SystemType Qualifier
        /// </summary>
        public override void SetType(byte[] serializedType, byte[] serializedTypeQualifier)
        {
        }

        /// <summary>
        /// Sets the value data (value, timestamp, quality).
        /// </summary>
        /// <param name="value">The attribute value.</param>
        public override void SetValue(AFValue value)
        {
            // The value is stored as given with no type check.
            this.AttributeValue = value;
        }

        /// <summary>
        /// This method is called when the container that owns this storage object
        /// calls CopyTo.
        /// </summary>
        /// <remarks>
        /// This implementation sets _attributes to a reference to the copyFrom storage.
        /// If copyFrom has null _attributes, then the owners have to worry about recreating
        /// the _attributes.
        /// </remarks>
        protected override void CopyToFinalize(AFAttribute owner, AFAttributeStorage copyFrom)
        {
            // The base copy runs first, and the child collection is attached afterwards.
            base.CopyToFinalize(owner, copyFrom);
            // Only another template storage has a collection to share; for any other storage type
            // _attributes is left unchanged.
            AttributeFromTemplateStorage copyFromFromTemplateStorage = copyFrom as AttributeFromTemplateStorage;
            if (copyFromFromTemplateStorage != null)
            {
                // Call internal method
                _attributes = copyFromFromTemplateStorage.GetAttributes();
            }
        }
    }

    /// <summary>
    /// Provides storage for AFAttribute objects created from Templates 
    /// and support configurations to the Description as an override value.
    /// </summary>
    /// <remarks>
    /// This implementation of AFAttributeStorage does not support any other overrides 
    /// from the template.
    /// </remarks>
    internal sealed class AttributeFromTemplateStorage_WithDescription : AttributeFromTemplateStorage
    {
        /// <summary>
        /// Initializes a new instance of the AttributeFromTemplateStorage_WithDescription class which can 
        /// be used to store the instance.
        /// </summary>
        /// <remarks>
        /// This class is used by AFAttribute to store the attribute's
        /// persisted data or configured data. Things like value and timestamp
        /// are not stored here.
        /// </remarks>
        /// <param name="attributeTemplate">
        /// The template of the attribute belonging to this storage.
        /// </param>
        internal AttributeFromTemplateStorage_WithDescription(AFAttributeTemplate attributeTemplate)
            : base(attributeTemplate)
        {
        }

        /// <summary>
        /// Gets or sets the Attribute description.
        /// </summary>
        public override string Description { get; set; }

        /// <summary>
        /// Gets whether this Attribute has overrides. This property
        /// returns true because the description property can be overriden.
        /// </summary>
        public override bool HasOverrides { get { return true; } }

        /// <summary>
        /// Gets whether the description has been overridden (even if the overridden
        /// value is the same as that inherited from template).
        /// </summary>
        public override bool IsDescriptionOverridden { get { return true; } }
    }
    

    /// <summary>
    /// Provides storage for AFAttribute objects created from 
    /// Templates and inherit all properties from the Template.
    /// </summary>
    /// <remarks>
    /// This implementation of AFAttributeStorage does not support any on overrides 
    /// from the template.  It also only allows default attributes and does
    /// not have a child collection.
    /// </remarks>
    internal class AttributeFromTemplateStorage_NoChildren : AFAttributeStorage
    {
        /// <summary>
        /// Initializes a new instance of the AttributeFromTemplateStorage_NoChildren class which can 
        /// be used to store the instance.
        /// </summary>
        /// <remarks>
        /// This class is used by AFAttribute to store the attribute's
        /// persisted data or configured data. Things like value and timestamp
        /// are not stored here.
        /// </remarks>
        /// <param name="attributeTemplate">
        /// The template of the attribute belonging to this storage.
        /// </param>
        internal AttributeFromTemplateStorage_NoChildren(AFAttributeTemplate attributeTemplate)
            : base()
        {
            // This mirrors AttributeFromTemplateStorage, but without a child collection.
            _attributeTemplate = attributeTemplate;
            // It starts in template-defined mode by holding the shared sentinel.
            _deferredDataReferencePlugIn = DataReferenceDefinedByTemplate;
        }

        private AFDeferredObject<AFPlugIn> _deferredDataReferencePlugIn;
        private readonly AFAttributeTemplate _attributeTemplate;

        /// <summary>
        /// Gets or sets the security rights cache for this Attribute.
        /// </summary>
        /// <remarks>
        /// The rights are of the current user.
        /// </remarks>
        public override AFBasicSecurityRights BasicSecurityRights { get; set; }

        /// <summary>
        /// Gets or sets whether the Attribute has been deleted.
        /// A deleted attribute is no longer stored in AF and is cleared from proxy cache after
        /// checkin.
        /// </summary>
        public override bool IsDeleted { get; set; }

        /// <summary>
        /// Gets or sets the name of the Attribute.
        /// This property always returns the name of the AttributeTemplate. 
        /// Setting the value has no effect.
        /// </summary>
        public override AFName Name
        {
            // The name always comes from the template; the setter does nothing.
            get { return this.AttributeTemplate.StorageForName; }
            set { }
        }

        /// <summary>
        /// Gets the AttributeTemplate object which is utilized by this Attribute.
        /// </summary>
        public override AFAttributeTemplate AttributeTemplate
        {
            get { return _attributeTemplate;}
        }

        /// <summary>
        /// Gets whether implementation supports setting Categories
        /// </summary>
        public override bool CanSetCategories
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the Categories for this Attribute.
        /// This property always returns the Categories of the AttributeTemplate. Setting the property has
        /// no effect.
        /// </summary>
        public override AFCategories Categories
        {
            get { return this.AttributeTemplate.Categories; }
            set { }
        }

        /// <summary>
        /// Gets the id to use when creating a datareference for the Attribute.
        /// </summary>
        public override Guid DataReferenceId
        {
            get
            {
                // While the sentinel is held, the template's plug-in id is reported.
                if (this.IsDataReferencePlugInDefinedByTemplate)
                    return this.AttributeTemplate.PlugInID;

                return _deferredDataReferencePlugIn.ID;
            }
            set
            {
                // Any assignment while template-defined leaves that mode because of the reference
                // check, even when the id is the same.
                if (this.IsDataReferencePlugInDefinedByTemplate || value != _deferredDataReferencePlugIn.ID)
                {
                    // Resolution uses the template's PI system lookup.
                    _deferredDataReferencePlugIn = _attributeTemplate.PISystem.DeferredDataReferenceLookup[value];
                }
            }
        }

        /// <summary>
        /// Gets or sets the plug in called by the Attribute to read or write values.
        /// </summary>
        public override AFPlugIn DataReferencePlugIn
        {
            get 
            {
                if (this.IsDataReferencePlugInDefinedByTemplate)
                    return this.AttributeTemplate.DataReferencePlugIn;

                return _deferredDataReferencePlugIn.Object;
            }
            set
            {
                // A null plug-in maps to Guid.Empty before the lookup.
                var id = value != null ? value.ID : Guid.Empty;

                // The same rule as DataReferenceId applies: any set leaves template-defined mode.
                if (this.IsDataReferencePlugInDefinedByTemplate || id != _deferredDataReferencePlugIn.ID)
                {
                    _deferredDataReferencePlugIn = _attributeTemplate.PISystem.DeferredDataReferenceLookup[id];
                }
            }
        }

        /// <summary>
        /// Gets or sets the Attribute description.
        /// This property always returns the description of the AttributeTemplate. 
        /// Setting the value has no effect.
        /// </summary>
        public override string Description
        {
            get { return this.AttributeTemplate.Description; }
            set { }
        }

        /// <summary>
        /// Gets whether this AFAttributeStorage can have children. It returns 
        /// false because this implementation of AFAttributeStorage does not support
        /// Descendants nor Children.
        /// </summary>
        /// <remarks>
        /// If HasChildren is false, then all methods on this AFAttributeStorage
        /// that can help storing/retrieving children will throw.
        /// </remarks>
        public override bool HasAttributes { get { return false; } }

        /// <summary>
        /// Gets whether this Attribute has overrides. This property
        /// returns true only when the Attribute is excluded.
        /// </summary>
        public override bool HasOverrides { get { return this.IsExcluded; } }

        /// <summary>
        /// Gets whether the description has been overridden (even if the overridden
        /// value is the same as that inherited from template).
        /// This always returns false because overrides are not supported.
        /// </summary>
        public override bool IsDescriptionOverridden { get { return false; } }

        /// <summary>
        /// Gets or sets whether the Attribute represents configuration data.
        /// This property always returns the value of the configuration item 
        /// property of the AttributeTemplate. Setting the value has no effect.
        /// </summary>
        public override bool IsConfigurationItem
        {
            get { return this.AttributeTemplate.IsConfigurationItem; }
            set { }
        }

        /// <summary>
        /// Gets whether the AttributeStorage is using the default data 
        /// reference Plug-In.
        /// </summary>
        public override bool IsDefaultDataReference
        {
            // Here "default" means the sentinel is held.
            get { return (this.IsDataReferencePlugInDefinedByTemplate); }
        }

        /// <summary>
        /// Gets or sets whether the AttributeStorage is using the data reference
        /// specified by the Template.
        /// </summary>
        /// <remarks>
        /// Some data references require a type that is specified in the 
        /// Template, but allow other instance specific configuration. 
        /// If <see cref="AFAttributeTemplate.IsDataReferencePlugInDefinedByTemplate"/> 
        /// is true, then the getter will return the
        /// <see cref="AFDataReference" /> instance as specified in the 
        /// Template, and ignore any <see cref="AFDataReference" />
        /// object that is set on the <see cref="AFAttribute" />.  The
        /// setter will set the value of <see cref="AFDataReference"/>
        /// such that the behavior will match the value set by the parameter.
        /// </remarks>
        public override bool IsDataReferencePlugInDefinedByTemplate
        {
            // Only the shared sentinel instance counts, so an equal id resolved separately does
            // not.
            get { return (ReferenceEquals(AFAttributeStorage.DataReferenceDefinedByTemplate, this._deferredDataReferencePlugIn)); }
            set
            {
                if (value)
                {
                    this._deferredDataReferencePlugIn = AFAttributeStorage.DataReferenceDefinedByTemplate;
                }
                else
                {
                    // if made false, derived element data references use plugin from template.
                    // The template must have IsDataReferencePlugInDefinedByTemplate == true
                    // in this instance.  To ensure proper behavior, set 
                    // this attribute data reference equal to the template data reference.
                    this._deferredDataReferencePlugIn = AttributeTemplate.PISystem.DeferredDataReferenceLookup[AttributeTemplate.PlugInID];
                }
            }
        }

        /// <summary>
        /// Gets or sets whether this Attribute has been excluded from a derived 
        /// element.  Not used for static Attributes.
        /// </summary>
        public override bool IsExcluded { get; set; }

        /// <summary>
        /// Gets or sets whether the Attribute should be hidden when <see cref="AFAttributes.ShouldHideAttributes"/>
        /// returns true.
        /// </summary>
        /// <remarks>
        /// Attributes created from a template can't have IsHidden overridden.
        /// </remarks>
        public override bool IsHidden 
        {
            get { return AttributeTemplate.IsHidden; }
            set { }
        }

        /// <summary>
        /// Gets or sets whether the Attribute may be written to a derived element.
        /// </summary>
        /// <remarks>
        /// Attributes created from an Template can't have manual data entry overridden.
        /// </remarks>
        public override bool IsManualDataEntry 
        {
            get { return AttributeTemplate.IsManualDataEntry; }
            set { }
        }

        /// <summary>
        /// Gets or sets the custom trait assigned to this attribute.
        /// </summary>
        public override AFAttributeTrait Trait
        {
            get { return AttributeTemplate.Trait; }
            set {}
        }

        /// <summary>
        /// Gets the child Attributes, in a user defined collection.
        /// This property always return an AFAttributes object with the 
        /// IsReadOnly property set to True because this implementation 
        /// of AFAttributeStorage does not support Children.
        /// </summary>
        /// <remarks>
        /// It is an error to call this method when HasChildren is true.
        /// </remarks>
        public override AFAttributes GetAttributes(AFAttribute owner)
        {
            // Always user defined because there are no descendants or children
            AFAttributes attributes = new AFAttributes(AFCollectionType.UserDefined, owner);
            // The collection is read-only and new on each call, so no children can be added and
            // HasAttributes stays false.
            attributes.IsReadOnly = true;

            return attributes;
        }

        /// <summary>
        /// Retrieves the number of digits to the right of the decimal point to be used 
        /// when displaying the value and whether the digits to the right of the decimal point 
        /// are defined.
        /// <para />
        /// This property always returns the DisplayDigits of the AttributeTemplate because 
        /// overrides are not supported.
        /// </summary>
        /// <returns>The number of digits to the right of the decimal point. If positive, then
        /// the digits are defined. If negative, the digits are not defined.</returns>
        public override int GetDisplayDigits(AFAttribute owner)
        {
            return this.AttributeTemplate.DisplayDigits;
        }

        /// <summary>
        /// Retrieves the default unit of measure the value data.
        /// <para />
        /// This property always returns the unit of measure of the AttributeTemplate
        /// because overrides are not supported.
        /// </summary>
        /// <returns>The default unit of measure</returns>
        public override UOM GetDefaultUOM(AFAttribute owner)
        {
            return this.AttributeTemplate.DefaultUOM;
        }

        /// <summary>
        /// Returns the ID of the DefaultUOM
        /// </summary>
        /// <returns>Guid.Empty if DefaultUOM is null</returns>
        public override Guid GetDefaultUOMID(AFAttribute owner)
        {
            var uom = this.AttributeTemplate.DefaultUOM;
            return uom == null ? Guid.Empty : uom.ID; 
        }       
    
        /// <summary>
        /// Gets the system type for the value data. Not supported by this storage.</summary>
        /// <returns>The system type.</returns>
        public override byte[] GetSerializedType(AFAttribute owner)
        {
            // There is no serialized type for this storage, so callers must use GetType.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Serialized SystemType Qualifier. Not supported by this storage.
        /// </summary>
        public override byte[] GetSerializedTypeQualifier(AFAttribute owner)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Returns the type of the value data.
        /// <para />
        /// This property always returns the ValueType of the AttributeTemplate
        /// because overrides are not supported.
        /// </summary>
        /// <returns>The system type.</returns>
        public override System.Type GetType(AFAttribute owner)
        {
            return this.AttributeTemplate.Type;
        }
        
        /// <summary>
        /// Gets a reference to an object which can be used to qualify the
        /// ValueType property.
        /// <para />
        /// This property always returns the TypeQualifier of the
        /// AttributeTemplate because overrides are not supported.
        /// </summary>
        /// <returns>An object whose meaning is determined by the Type.</returns>
        public override object GetTypeQualifier(AFAttribute owner)
        {
            return this.AttributeTemplate.TypeQualifier;
        }
        
        /// <summary>
        /// Gets the value data (value, timestamp, quality).
        /// <para />
        /// If AttributeValue is not null, then the Value is coerced to the type when needed.
        /// The stored AttributeValue, which may be null, is returned.
        /// </summary>
        /// <returns>The attribute value.</returns>
        public override AFValue GetValue(AFAttribute owner)
        {
            // The type always comes from the template, so a template type change takes effect on
            // the next read.
            Type type = this.GetType(owner);
            // Unlike the trait storage, a null value is not replaced with a default and stays
            // null.
            if (AttributeValue != null)
            {
                if ((type == null) || !(type.Equals(AttributeValue.GetType())))
                {
                    // Coercion updates the stored AttributeValue, so later reads skip it when the
                    // types match.
                    this.CoerceValueToType(type);
                }
            }
            return AttributeValue;
        }
        
        /// <summary>
        /// Sets the number of display digits. This method does nothing because the AFAttributeStorage 
        /// does not implement override properties.
        /// </summary>
        /// <param name="value">The number display digits. Use -5 if no display digits.</param>
        public override void SetDisplayDigits(int value)
        {
        }

        /// <summary>
        /// Sets the default unit of measure for the value data. This method does nothing 
        /// because the AFAttributeStorage does not implement override properties.
        /// </summary>
        /// <param name="value">The default unit of measure.</param>
        public override void SetDefaultUOM(Guid value)
        {
        }
        
        /// <summary>
        /// Configure this AFAttribute to use this UOM by default
        /// </summary>
        /// <param name="value"></param>
        public override void SetDefaultUOM(UOM value)
        {

        }
        /// <summary>
        /// Sets the system type and type of the value data. This method does nothing because
        /// the AFAttributeStorage does not implement override properties.
        /// </summary>
        /// <param name="type">The system type.</param>
        /// <param name="typeQualifier">An object whose meaning is determined by the Type.</param>
        public override void SetType(System.Type type, object typeQualifier)
        {
        }

        /// <summary>
        /// Serialized SystemType Qualifier
        /// </summary>
        public override void SetType(byte[] serializedType, byte[] serializedTypeQualifier)
        {
        }
        
        /// <summary>
        /// Sets the value data (value, timestamp, quality).
        /// </summary>
        /// <param name="value">The attribute value.</param>
        public override void SetValue(AFValue value)
        {
            // The value is stored as given; coercion is left to GetValue.
            this.AttributeValue = value;
        }
    }

    /// <summary>
    /// Provides storage for AFAttribute objects created from 
    /// Templates and inherit all properties from the Template.  It also 
    /// allows descriptions to be set as overrides.
    /// </summary>
    /// <remarks>
    /// This implementation of AFAttributeStorage does not support any other overrides 
    /// from the template.  It also only allows default attributes and does
    /// not have a child collection.
    /// </remarks>
    internal sealed class AttributeFromTemplateStorage_NoChildren_WithDescription : AttributeFromTemplateStorage_NoChildren
    {
        /// <summary>
        /// Initializes a new instance of the AttributeFromTemplateStorage_NoChildren_WithDescription class which can 
        /// be used to store the instance.
        /// </summary>
        /// <remarks>
        /// This class is used by AFAttribute to store the attribute's
        /// persisted data or configured data. Things like value and timestamp
        /// are not stored here.
        /// </remarks>
        /// <param name="attributeTemplate">
        /// The template of the attribute belonging to this storage.
        /// </param>
        internal AttributeFromTemplateStorage_NoChildren_WithDescription(AFAttributeTemplate attributeTemplate)
            : base(attributeTemplate)
        {
        }

        /// <summary>
        /// Gets or sets the Attribute description.
        /// </summary>
        public override string Description { get; set; }

        /// <summary>
        /// Gets whether this Attribute has overrides. This property
        /// returns true because description overrides are supported
        /// </summary>
        public override bool HasOverrides { get { return true; } }

        /// <summary>
        /// Gets whether the description has been overridden (even if the overridden
        /// value is the same as that inherited from template).
        /// </summary>
        public override bool IsDescriptionOverridden { get { return true; } }
    }
}
