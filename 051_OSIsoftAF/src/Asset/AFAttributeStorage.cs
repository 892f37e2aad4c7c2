/*
 * Holds the per-attribute state behind an AFAttribute, through abstract accessors that concrete
 * storage classes implement differently for template-based and template-less attributes. Static
 * Create overloads pick a concrete class from a template, or from a database and a trait.
 * CopyToNewStorage uses them to build a fresh storage, copy each field across through CopyTo, and
 * then apply a new trait or description. The data reference sits in an untyped field so a sentinel
 * object can mark it as loading, and CoerceValueToType keeps the stored value consistent after a
 * type change.
 */
using System;
using System.Security.Permissions;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Support;
using OSIsoft.AF;
using OSF = OSIsoft.AF;
using OSIsoft.AF.Search;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.PI;

namespace OSIsoft.AF.Asset
{
    internal abstract class AFAttributeStorage : AFObjectStorage
    {
        /// <summary>
        /// Shared sentinel plug-in with no lookup; resolving its object through the lambda throws
        /// InvalidOperationException.
        /// </summary>
        protected static readonly AFDeferredObject<AFPlugIn> DataReferenceDefinedByTemplate = new AFDeferredObject<AFPlugIn>((AFDeferredObjectLookup<AFPlugIn>)null, new Guid("1d1d1d1d-0000-0000-0000-1d1d1d1d1d1d"), id => { throw new InvalidOperationException(); });
        /// <summary>
        /// Stored in _dataReference while a data reference is loading; because the DataReference
        /// getter casts with 'as', it reads null during that time.
        /// </summary>
        private static readonly object DataReferenceInitializing = new object();

        public abstract AFAttributeTemplate AttributeTemplate { get; }


        public abstract bool CanSetCategories { get; }

        public abstract AFCategories Categories { get; set; }
        public abstract Guid DataReferenceId { get; set; }
        public abstract AFPlugIn DataReferencePlugIn { get; set; }
        public abstract string Description { get; set; }
        public abstract bool HasAttributes { get; }
        public abstract bool HasOverrides { get; }

        public abstract bool IsDescriptionOverridden { get; }

        public abstract bool IsConfigurationItem { get; set; }

        public abstract bool IsDefaultDataReference { get; }
        public abstract bool IsDataReferencePlugInDefinedByTemplate { get; set; }

        public abstract bool IsExcluded { get; set; }

        public abstract bool IsHidden { get; set; }
        public abstract bool IsManualDataEntry { get; set; }
        public abstract AFAttributeTrait Trait { get; set; }

        protected AFValue AttributeValue { get; set; }
        public string ConfigString { get; set; }
        private object _dataReference;
        public AFDataReference DataReference
        {
            get
            {
                return _dataReference as AFDataReference;
            }
            set
            {
                _dataReference = value;
            }
        }

        /// <summary>
        /// Returns true and marks the reference as loading only when it is not already marked, so a
        /// second call before DataReference is assigned again returns false. Any data reference
        /// already held is replaced by the marker.
        /// </summary>
        public bool StartLoadingDataReference()
        {
            if (DataReferenceInitializing == _dataReference)
                return false;

            _dataReference = DataReferenceInitializing;
            return true;
        }
        public OSIsoft.AF.Service.dcAttributeTrait TraitID
        {
            get
            {
                return Trait?.ID ?? OSIsoft.AF.Service.dcAttributeTrait.None;
            }
        }

        public abstract AFAttributes GetAttributes(AFAttribute owner);
        public abstract int GetDisplayDigits(AFAttribute owner);
        public abstract UOM GetDefaultUOM(AFAttribute owner);
        public abstract Guid GetDefaultUOMID(AFAttribute owner);
        public abstract byte[] GetSerializedType(AFAttribute owner);
        public abstract byte[] GetSerializedTypeQualifier(AFAttribute owner);
        public abstract Type GetType(AFAttribute owner);
        public abstract object GetTypeQualifier(AFAttribute owner);
        public abstract AFValue GetValue(AFAttribute owner);
        public abstract void SetDisplayDigits(int value);
        public abstract void SetDefaultUOM(Guid value);
        public abstract void SetDefaultUOM(UOM value);
        public abstract void SetType(Type type, object qualifier);
        public abstract void SetType(byte[] serializedType, byte[] serializedTypeQualifier);
        public abstract void SetValue(AFValue value);



        /// <summary>
        /// Chooses among four template-based storage classes by two tests: whether the template's
        /// trait forbids child attributes and whether a description is given. The description is
        /// not passed to the constructors; CopyToNewStorage assigns it afterwards.
        /// </summary>
        public static AFAttributeStorage Create(AFAttributeTemplate template, string description = null)
        {
            // A template without a trait counts as allowing child attributes.
            if (!(template.Trait?.AllowChildAttributes ?? true))
            {
                if (String.IsNullOrEmpty(description))
                    return new AttributeFromTemplateStorage_NoChildren(template);
                else
                    return new AttributeFromTemplateStorage_NoChildren_WithDescription(template);
            }

            if (String.IsNullOrEmpty(description))
                return new AttributeFromTemplateStorage(template);
            else
                return new AttributeFromTemplateStorage_WithDescription(template);
        }
        public static AFAttributeStorage Create(AFDatabase database, OSIsoft.AF.Service.dcAttributeTrait traitId = OSIsoft.AF.Service.dcAttributeTrait.None)
        {
            // None yields a null trait and therefore plain template-less storage; any other ID is
            // resolved with FindTrait first.
            return Create(database, traitId == OSIsoft.AF.Service.dcAttributeTrait.None ? null : OSIsoft.AF.Asset.AFAttributeTrait.FindTrait(traitId));
        }
        /// <summary>
        /// Narrows the storage class by trait capabilities. For example, a trait that disallows
        /// child attributes and display digits and requires a string gets the
        /// NoChildrenNoTypeNoUOMNoDisplayDigits class, while a trait allowing child attributes gets
        /// the general trait storage.
        /// </summary>
        private static AFAttributeStorage Create(AFDatabase database, AFAttributeTrait newTrait)
        {
            if (newTrait == null)
            {
                return new AttributeNotFromTemplateStorage(database);
            }
            // Unknown traits skip the capability checks.
            if (newTrait.IsUnknown)
                return new AttributeTraitNotFromTemplateStorage(database, newTrait);
            if (!newTrait.AllowChildAttributes)
            {
                if (!newTrait.AllowDisplayDigits)
                {
                    // A string-only trait, or one inheriting both type and UOM, gets a class
                    // without its own type and UOM.
                    if (newTrait.RequireString || (newTrait.IsTypeInherited && newTrait.IsUOMInherited))
                        return new AttributeTraitNotFromTemplateStorage_NoChildrenNoTypeNoUOMNoDisplayDigits(database, newTrait);
                    return new AttributeTraitNotFromTemplateStorage_NoChildrenNoDisplayDigits(database, newTrait);
                }
                if (newTrait.RequireString || (newTrait.IsTypeInherited && newTrait.IsUOMInherited))
                    return new AttributeTraitNotFromTemplateStorage_NoChildrenNoTypeNoUOM(database, newTrait);
                return new AttributeTraitNotFromTemplateStorage_NoChildren(database, newTrait);
            }
            return new AttributeTraitNotFromTemplateStorage(database, newTrait);
        }



        /// <summary>
        /// Builds template-less or template-based storage to match the owner, copies the current
        /// storage into it, then assigns the new trait, replacing the one CopyTo copied.
        /// </summary>
        public static AFAttributeStorage CopyToNewStorage(AFAttribute owner, AFAttributeTrait newTrait)
        {
            AFAttributeStorage newStorage;
            if (owner.Template == null)
            {
                newStorage = CopyTo(owner, Create(owner.Database, newTrait), owner.AttributeStorage);
            }
            else
            {
                newStorage = CopyTo(owner, Create(owner.Template), owner.AttributeStorage);
            }

            newStorage.Trait = newTrait;

            if (newTrait != null)
            {
                // A trait requiring enumeration values clears any type other than
                // AFEnumerationValue; with an inherited type, the stored value is converted to the
                // type the new storage now reports.
                if (newTrait.RequireEnumerationValue && newStorage.GetType(owner) != typeof(AFEnumerationValue))
                    newStorage.SetType(null, null);
                if (newTrait.IsTypeInherited)
                    newStorage.CoerceValueToType(newStorage.GetType(owner));
            }

            return newStorage;
        }
        /// <summary>
        /// Always builds template-based storage, chosen by whether newDescription is empty, and
        /// sets the description after the copy so the copied old description is overwritten.
        /// </summary>
        public static AFAttributeStorage CopyToNewStorage(AFAttribute owner, string newDescription)
        {
            var newStorage = CopyTo(owner, Create(owner.Template, newDescription), owner.AttributeStorage);
            newStorage.Description = newDescription;
            return newStorage;
        }

        private static AFAttributeStorage CopyTo(AFAttribute owner, AFAttributeStorage copyTo, AFAttributeStorage copyFrom)
        {
            CopyTo(copyTo, copyFrom);
            // When the template supplies the plug-in, only the flag is copied so the target keeps
            // deferring to its template; otherwise the plug-in ID is copied.
            if (copyFrom.IsDataReferencePlugInDefinedByTemplate)
                copyTo.IsDataReferencePlugInDefinedByTemplate = true;
            else
                copyTo.DataReferenceId = copyFrom.DataReferenceId;

            copyTo.SetValue(copyFrom.GetValue(owner));
            copyTo.ConfigString = copyFrom.ConfigString;
            copyTo.DataReference = copyFrom.DataReference;
            copyTo.Description = copyFrom.Description;

            copyTo.Trait = copyFrom.Trait;

            // Categories are copied only when the source allows setting them.
            if (copyFrom.CanSetCategories)
                copyTo.Categories = copyFrom.Categories;
            copyTo.IsHidden = copyFrom.IsHidden;
            copyTo.IsExcluded = copyFrom.IsExcluded;
            copyTo.IsManualDataEntry = copyFrom.IsManualDataEntry;
            copyTo.SetType(copyFrom.GetType(owner), copyFrom.GetTypeQualifier(owner));
            copyTo.SetDefaultUOM(copyFrom.GetDefaultUOMID(owner));
            copyTo.IsConfigurationItem = copyFrom.IsConfigurationItem;
            // Runs after every other field is copied so subclasses can copy their own state; the
            // base version does nothing.
            copyTo.CopyToFinalize(owner, copyFrom);
            return copyTo;
        }

        protected virtual void CopyToFinalize(AFAttribute owner, AFAttributeStorage copyFrom)
        {
        }

        public static PISystem GetPISystemFromDatabase(AFDatabase database)
        {
            // With no database, or a database without a PI system, falls back to the default PI
            // system from PISystems.
            return database?.PISystem ?? new PISystems().DefaultPISystem;

        }

        /// <summary>
        /// A missing value is left alone, a null value becomes the default for newType, a value of
        /// another type is converted with no UOM, and a value already of newType is kept as is.
        /// </summary>
        public void CoerceValueToType(Type newType)
        {
            if (AttributeValue == null)
                return;
            try
            {
                if (AttributeValue.IsValueNull)
                {
                    AttributeValue.Value = AFValue.DefaultValue(newType);
                }
                else if (newType != AttributeValue.ValueType)
                {
                    AFValueConverter.UpdateTypeAndUom(AttributeValue, newType, null, null, null);
                }
            }
            catch
            {
                // Any failure during conversion falls back to the default value of newType instead
                // of propagating.
                AttributeValue.Value = AFValue.DefaultValue(newType);
            }

        }
    }
}
