/*
 * Defines a fixed catalogue of attribute traits, each a shared static instance with flags that
 * control where the trait may be placed and which value type, enumeration set and unit of measure
 * its attribute must use. It also builds permissive placeholder traits for ids outside the
 * catalogue. Lookups resolve a trait from its id, its name or abbreviation, a "<Unknown>;N"
 * string, or a group keyword in a path expression. The CheckIfSet… methods test a proposed change
 * of trait, type, type qualifier, display digits or UOM and throw InvalidOperationException with a
 * formatted resource message; ValidateTrait applies the trait rules without throwing.
 * UpdateAttribute coerces an attribute's type, qualifier and default UOM to fit a trait and, when
 * duplicates are not allowed, clears the same trait from competing attributes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Data;
using OSIsoft.AF.Asset;

#pragma warning disable 1591 // disable warnings for undocumented items

namespace OSIsoft.AF.Asset
{
    #region AFAttributeTrait

    /// <summary>
    /// Instances cannot be changed from outside: every flag has a private setter and is fixed by an
    /// object initializer, either in the static fields or in CreateUnknown. Equals is not
    /// overridden here, so comparisons such as trait.Equals(childAttribute.Trait) are by reference.
    /// The catalogue traits are singletons, but two placeholders built for the same id are separate
    /// objects.
    /// </summary>
    public class AFAttributeTrait : IAFNamedObject
    {
        #region Constructor

        /// <summary>
        /// Abbreviation falls back to the name when none is given. For example, HealthScore has
        /// Abbreviation "HealthScore", and FindAttributeTrait can match it by either property.
        /// </summary>
        private AFAttributeTrait(AF.Service.dcAttributeTrait id, string name, string abbreviation = null)
        {
            ID = id;
            Name = name;
            Abbreviation = abbreviation ?? name;
        }

        /// <summary>
        /// Builds a placeholder for an id that is not in _allTraits, returning a new instance on
        /// each call rather than a cached one. The name embeds the numeric id, so id 42 gives
        /// "&lt;Unknown&gt;;42", which FindAttributeTrait parses back into the same id.
        /// </summary>
        internal static AFAttributeTrait CreateUnknown(AF.Service.dcAttributeTrait id)
        {
            return new AFAttributeTrait(id, AFSupport.FormatString("<Unknown>;{0}", (int)id))
            {
                // All placement flags are on and no type, enumeration set or UOM requirement is
                // set, so the root, children, display-digit and duplicate rules never fail for a
                // placeholder. UpdateAttribute also never clears competitors for it.
                // CheckIfSetTypeValid still rejects a null new type, because IsTypeInherited stays
                // false.
                IsUnknown = true,
                AllowChildAttributes = true,
                AllowDisplayDigits = true,
                AllowDuplicates = true,
                IsAllowedOnRootAttribute = true,
            };
        }

        #endregion

        #region Get AFAttributeTrait

        /// <summary>
        /// Each catalogue getter returns the same shared instance on every call; the instance is
        /// built once in the static fields below.
        /// </summary>
        public static AFAttributeTrait AnalysisStartTriggerName
        {
            get
            {
                return _analysisStartTriggerName;
            }
        }

        public static AFAttributeTrait AnalysisStartTriggerExpression
        {
            get
            {
                return _analysisStartTriggerExpression;
            }
        }

        public static AFAttributeTrait HealthScore
        {
            get
            {
                return _healthScore;
            }
        }

        public static AFAttributeTrait HealthStatus
        {
            get
            {
                return _healthStatus;
            }
        }

        public static AFAttributeTrait LimitMinimum
        {
            get
            {
                return _limitMinimum;
            }
        }

        public static AFAttributeTrait LimitLoLo
        {
            get
            {
                return _limitLoLo;
            }
        }

        public static AFAttributeTrait LimitLo
        {
            get
            {
                return _limitLo;
            }
        }

        public static AFAttributeTrait LimitTarget
        {
            get
            {
                return _limitTarget;
            }
        }

        public static AFAttributeTrait LimitHi
        {
            get
            {
                return _limitHi;
            }
        }

        public static AFAttributeTrait LimitHiHi
        {
            get
            {
                return _limitHiHi;
            }
        }

        public static AFAttributeTrait LimitMaximum
        {
            get
            {
                return _limitMaximum;
            }
        }

        public static AFAttributeTrait LocationLatitude
        {
            get
            {
                return _locationLatitude;
            }
        }

        public static AFAttributeTrait LocationLongitude
        {
            get
            {
                return _locationLongitude;
            }
        }

        public static AFAttributeTrait LocationAltitude
        {
            get
            {
                return _locationAltitude;
            }
        }

        /// <summary>
        /// Backed by _otherForecast; its id is OtherForecast, but both its Name and its
        /// Abbreviation are "Forecast".
        /// </summary>
        public static AFAttributeTrait Forecast
        {
            get
            {
                return _otherForecast;
            }
        }

        public static AFAttributeTrait Reason
        {
            get
            {
                return _otherReason;
            }
        }

        /// <summary>
        /// The group getters expose arrays typed as ICollection. Arrays report IsReadOnly and throw
        /// NotSupportedException on Add or Remove, so callers cannot change the groups.
        /// </summary>
        public static ICollection<AFAttributeTrait> AllAnalyses
        {
            get
            {
                return _allAnalyses;
            }
        }

        public static ICollection<AFAttributeTrait> AllForecasts
        {
            get
            {
                return _allForecasts;
            }
        }

        public static ICollection<AFAttributeTrait> AllHealth
        {
            get
            {
                return _allHealth;
            }
        }

        public static ICollection<AFAttributeTrait> AllLimits
        {
            get
            {
                return _allLimits;
            }
        }

        public static ICollection<AFAttributeTrait> AllLocations
        {
            get
            {
                return _allLocations;
            }
        }

        public static ICollection<AFAttributeTrait> AllOther
        {
            get
            {
                return _allOther;
            }
        }

        /// <summary>
        /// Returns the dictionary's value view, which holds only the 16 catalogue traits;
        /// placeholders from CreateUnknown never appear in it. Dictionary does not promise an
        /// enumeration order.
        /// </summary>
        public static ICollection<AFAttributeTrait> AllTraits
        {
            get
            {
                return _allTraits.Values;
            }
        }

        #endregion

        #region Public Helpers (instance)

        /// <summary>
        /// For a placeholder this is "&lt;Unknown&gt;;N", the same text ToString returns.
        /// </summary>
        public string Name { get; private set; }
        public string Abbreviation { get; private set; }

        #endregion

        #region Public Helpers (static)

        /// <summary>
        /// Public form of the trait rules. Null arguments raise ArgumentNullException, but a broken
        /// rule returns false with the resource message in errMsg. CheckIfSetTraitValid applies the
        /// same rules, but it throws on failure and lets nulls pass.
        /// </summary>
        public static bool ValidateTrait(AFAttributeTrait trait, IAFAttribute attribute, out string errMsg)
        {
            if (trait == null)
            {
                throw new ArgumentNullException("trait");
            }
            if (attribute == null)
            {
                throw new ArgumentNullException("attribute");
            }

            return ValidateTraitImpl(trait, attribute, out errMsg);
        }

        /// <summary>
        /// Resolves text in three steps. Null or empty text gives null. Next comes a
        /// case-insensitive match on Name or Abbreviation: "hihi" finds LimitHiHi and "latitude"
        /// finds LocationLatitude. Last comes the "&lt;Unknown&gt;;N" form. All 16 names and
        /// abbreviations differ, so at most one catalogue trait can match, and the dictionary's
        /// enumeration order does not affect the result.
        /// </summary>
        public static AFAttributeTrait FindAttributeTrait(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                return null;
            }

            // by Name or Abbreviation
            foreach (var trait in _allTraits.Values)
            {
                if (String.Equals(trait.Name, name, StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(trait.Abbreviation, name, StringComparison.OrdinalIgnoreCase))
                {
                    return trait;
                }
            }

            // by ID
            const string kPrefix = "<Unknown>;";
            // Any Int32 after the prefix is accepted, and the cast does not check that the number
            // is a defined enum member. For example, "<unknown>;7" yields a new placeholder for id
            // 7. Because this branch calls CreateUnknown directly rather than FindTrait, a number
            // that belongs to a catalogue trait still yields a placeholder. Non-integer text falls
            // through to null.
            int id;
            if (name.StartsWith(kPrefix, StringComparison.OrdinalIgnoreCase) &&
                Int32.TryParse(name.Substring(kPrefix.Length), out id))
            {
                return CreateUnknown((AF.Service.dcAttributeTrait)id);
            }

            return null;
        }

        #endregion

        #region Object Overrides

        /// <summary>
        /// Returns Name, so a placeholder prints as "&lt;Unknown&gt;;N" and that text round-trips
        /// through FindAttributeTrait.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #endregion

        #region Trait Options

        #region Children

        /// <summary>
        /// Read by ValidateTraitImpl: when false, an attribute that already has children cannot
        /// take the trait. No catalogue trait sets this flag, so only placeholders allow children.
        /// </summary>
        public bool AllowChildAttributes { get; private set; }

        #endregion

        #region UOM

        /// <summary>
        /// Checked by CheckIfSetDisplayDigitsValid. Among catalogue traits, only HealthScore and
        /// the three location traits set it.
        /// </summary>
        public bool AllowDisplayDigits { get; private set; }

        #endregion

        #region Duplicates

        /// <summary>
        /// <para>
        /// Indicates whether or not duplicate traits are allowed to exist on an object.
        /// </para>
        /// <para>
        /// If duplicates are allowed, attributes with the same trait can exist at different
        /// places in the hierarchical structure.
        /// </para>
        /// <para>
        /// If duplicates are not allowed, only the last attribute to be assigned with a
        /// given trait will have that trait.
        /// </para>
        /// </summary>
        public bool AllowDuplicates { get; private set; }

        #endregion

        #region UOM

        /// <summary>
        /// Resolves DefaultUOMName against the UOM database of the given system, falling back to
        /// PISystemsManager.DefaultPISystem when system is null. Returns null when the trait has no
        /// default UOM name or no system is available. Only the location traits set a name: "deg"
        /// for latitude and longitude, "m" for altitude.
        /// </summary>
        public UOM GetDefaultUOM(PISystem system = null)
        {
            if (!String.IsNullOrEmpty(DefaultUOMName))
            {
                PISystem pisystem = system ?? PISystemsManager.DefaultPISystem;
                if (pisystem == null)
                {
                    return null;
                }

                return pisystem.UOMDatabase.UOMs[DefaultUOMName];
            }

            return null;
        }

        /// <summary>
        /// Holds only a name. Each call to GetDefaultUOM resolves it afresh, so the resulting UOM
        /// depends on the system passed in.
        /// </summary>
        private string DefaultUOMName { get; set; }

        #endregion

        #region Root

        /// <summary>
        /// <para>
        /// Indicates whether or not the trait is allowed on a root-level attribute of an AFElement/AFElementTemplate.
        /// </para>
        /// </summary>
        public bool IsAllowedOnRootAttribute { get; private set; }

        #endregion

        #region Type

        /// <summary>
        /// When set, the attribute takes its value type from its parent. DetermineUpdateType copies
        /// the parent's type, ValidateTraitImpl checks the numeric, string or enumeration
        /// requirement against the parent's type, and CheckIfSetTypeValid forbids setting the type
        /// directly while a parent exists. All limit traits and Forecast set this flag.
        /// </summary>
        public bool IsTypeInherited { get; private set; }
        /// <summary>
        /// When set, CheckIfSetUOMValid forbids setting a UOM directly while a parent exists.
        /// ValidateTraitImpl compares against the parent's UOM class only when the trait also names
        /// a default UOM.
        /// </summary>
        public bool IsUOMInherited { get; private set; }

        #endregion

        #region Type Qualifier

        /// <summary>
        /// Indicates whether or not the trait requires an enumeration value type.
        /// </summary>
        public bool RequireEnumerationValue { get; private set; }

        /// <summary>
        /// Returns the required enumeration set specified by this trait on the specified datbase,
        /// or null if there is no required enumeration set.
        /// </summary>
        public AFEnumerationSet GetRequiredEnumerationSet(AFDatabase database = null)
        {
            // Only HealthStatus names a set among the catalogue traits, so every other trait
            // returns null here.
            if (String.IsNullOrEmpty(RequiredEnumerationSetName))
            {
                return null;
            }

            // A null database falls back to the default system's default database. The ?. yields
            // null when there is no default system, and then this method returns null.
            database = database ?? PISystemsManager.DefaultPISystem?.DefaultDatabase;
            if (database == null)
            {
                return null;
            }

            // When the named set is missing from the database, a health-status set is created with
            // AFEnumerationSet.CreateHealthStatusSet. This fits HealthStatus, whose set name is
            // EnumerationSetHealthStatusName.
            return database.EnumerationSets[RequiredEnumerationSetName] ?? AFEnumerationSet.CreateHealthStatusSet(database);
        }

        private string RequiredEnumerationSetName { get; set; }

        #endregion

        #region Type Filtering

        /// <summary>
        /// No catalogue trait sets both flags. DetermineUpdateType converts to double or to string
        /// accordingly, and CheckIfSetTypeValid rejects a conflicting new type.
        /// </summary>
        public bool RequireNumeric { get; private set; }
        public bool RequireString { get; private set; }

        #endregion

        #endregion

        #region Private Helpers

        /// <summary>
        /// Key into _allTraits; it is set only by the constructor.
        /// </summary>
        internal AF.Service.dcAttributeTrait ID { get; }
        /// <summary>
        /// True only for instances built by CreateUnknown.
        /// </summary>
        internal bool IsUnknown { get; private set; }

        /// <summary>
        /// Maps a stored id to a trait. None gives null, meaning no trait; a catalogue id gives its
        /// shared instance; any other value gives a new placeholder that keeps the number in ID.
        /// </summary>
        internal static AFAttributeTrait FindTrait(AF.Service.dcAttributeTrait id)
        {
            if (id != AF.Service.dcAttributeTrait.None)
            {
                AFAttributeTrait trait;
                if (_allTraits.TryGetValue(id, out trait))
                {
                    return trait;
                }
                else
                {
                    return CreateUnknown(id);
                }
            }

            return null;
        }

        /// <summary>
        /// Resolves a path-expression token either to a group, returned in traits, or to one trait,
        /// returned in trait. Exactly one out is non-null when the result is true, and both are
        /// null when it is false. Group keywords are compared first and case-insensitively, so
        /// "alllimits" returns AllLimits and never reaches the name lookup.
        /// </summary>
        internal static bool FindTraitFromPathExpression(string expression, out AFAttributeTrait trait, out ICollection<AFAttributeTrait> traits)
        {
            trait = null;
            traits = null;

            if (String.Equals(expression, "AllTraits", StringComparison.OrdinalIgnoreCase))
            {
                traits = AllTraits;
                return true;
            }
            else if (String.Equals(expression, "AllAnalyses", StringComparison.OrdinalIgnoreCase))
            {
                traits = AllAnalyses;
                return true;
            }
            else if (String.Equals(expression, "AllHealth", StringComparison.OrdinalIgnoreCase))
            {
                traits = AllHealth;
                return true;
            }
            else if (String.Equals(expression, "AllLimits", StringComparison.OrdinalIgnoreCase))
            {
                traits = AllLimits;
                return true;
            }
            else if (String.Equals(expression, "AllLocations", StringComparison.OrdinalIgnoreCase))
            {
                traits = AllLocations;
                return true;
            }
            else if (String.Equals(expression, "AllOther", StringComparison.OrdinalIgnoreCase))
            {
                traits = AllOther;
                return true;
            }
            else if (String.Equals(expression, "AllForecasts", StringComparison.OrdinalIgnoreCase))
            {
                traits = AllForecasts;
                return true;
            }
            else
            {
                // Falls back to FindAttributeTrait, which accepts names, abbreviations and
                // "<Unknown>;N" text; null or empty text makes the result false.
                trait = FindAttributeTrait(expression);
                return (trait != null);
            }
        }

        /// <summary>
        /// Builds the name used in error messages. Attributes are named relative to their element,
        /// attribute templates relative to their element template, and any other IAFAttribute falls
        /// back to its plain Name.
        /// </summary>
        private static string FriendlyName(IAFAttribute attribute)
        {
            AFAttribute attr = attribute as AFAttribute;
            if (attr != null)
            {
                return attr.FriendlyName(attr.Element);
            }

            AFAttributeTemplate attrTemp = attribute as AFAttributeTemplate;
            if (attrTemp != null)
            {
                return attrTemp.FriendlyName(attrTemp.ElementTemplate);
            }

            return attribute.Name;
        }

        /// <summary>
        /// Brings an attribute or attribute template into line with a trait and enforces
        /// uniqueness. Each Determine… helper returns null when no change is needed, so only
        /// settings that differ are written. A null trait does nothing, and so does any Identity
        /// other than Attribute or AttributeTemplate.
        /// </summary>
        internal static void UpdateAttribute(AFAttributeTrait trait, IAFAttribute attribute)
        {
            if (trait == null)
            {
                return;
            }

            Type updatedType = DetermineUpdateType(trait, attribute);
            AFEnumerationSet updatedTypeQualifier = DetermineUpdateTypeQualifier(trait, attribute);
            // All three helpers read only the attribute's current state, and all three run before
            // any setter, so none of them sees another's change.
            var updatedUOM = DetermineUpdateUOM(trait, attribute);

            // if we don't support UOM with the specified type, correct it to the valid type
            if (updatedUOM != null && !AFAttributeTemplate.TypeSupportsUOM(updatedType))
            {
                // When a UOM is due but TypeSupportsUOM rejects the computed type, double replaces
                // that type so the UOM can still be applied.
                updatedType = typeof(double);
            }

            switch (attribute.Identity)
            {
                case AFIdentity.Attribute:
                    {
                        // Setters run in the order type, then qualifier, then UOM, so the
                        // qualifier and UOM land on an attribute that already has its new type.
                        var attr = (AFAttribute) attribute;

                        if (updatedType != null)
                            attr.SetType(updatedType);

                        if (updatedTypeQualifier != null)
                            attr.SetTypeQualifier(updatedTypeQualifier);

                        if (updatedUOM != null)
                            attr.SetDefaultUOM(updatedUOM);

                        // unset UOM if it's enum value and we need that type
                        if (trait.RequireEnumerationValue && updatedType == typeof(AFEnumerationValue))
                            attr.SetDefaultUOM(null);

                        // For a trait without duplicates, the attribute being updated keeps the
                        // trait and a competitor loses it. A root-allowed trait such as
                        // HealthScore clears the attribute that the element's GetAttributeByTrait
                        // returns. Other traits look only among the siblings under the same
                        // parent.
                        if (!trait.AllowDuplicates)
                        {
                            if (trait.IsAllowedOnRootAttribute)
                            {
                                var existingAttr = attr.Element.GetAttributeByTrait(trait);

                                // Clear out the first pre-existing one
                                if (existingAttr != null)
                                    existingAttr.Trait = null;
                            }
                            else if (attribute.Parent != null)
                            {
                                // Example: two LimitHi children under one parent leave only the
                                // child being updated with the trait; every other sibling holding
                                // the same trait instance is cleared.
                                foreach (IAFAttribute childAttribute in attribute.Parent.Attributes)
                                {
                                    // We are updating attribute A and finding childAttribute B
                                    // If A!=B and they contain the same trait, clear B of that trait
                                    var hasSameTrait = trait.Equals(childAttribute.Trait);

                                    if (attribute.Equals(childAttribute) == false && hasSameTrait)
                                    {
                                        childAttribute.Trait = null;
                                    }
                                }
                            }
                        }
                        break;
                    }

                case AFIdentity.AttributeTemplate:
                    {
                        // Same steps as the attribute case, applied through the template's own
                        // setters.
                        var attr = (AFAttributeTemplate) attribute;

                        if (updatedType != null)
                            attr.SetType(updatedType);

                        if (updatedTypeQualifier != null)
                            attr.SetTypeQualifier(updatedTypeQualifier);

                        if (updatedUOM != null)
                            attr.SetDefaultUOM(updatedUOM);

                        // unset UOM if it's enum value and we need that type
                        if (trait.RequireEnumerationValue && updatedType == typeof(AFEnumerationValue))
                            attr.SetDefaultUOM(null);

                        if (!trait.AllowDuplicates)
                        {
                            if (trait.IsAllowedOnRootAttribute)
                            {
                                // Only a template whose ElementTemplate is this one is cleared. If
                                // the lookup returns null, or a template owned by another element
                                // template, nothing changes.
                                var existingAttrTemplate = attr.ElementTemplate.GetAttributeTemplateByTrait(trait);

                                // Clear out the first pre-existing one on the same element template
                                if (existingAttrTemplate?.ElementTemplate == attr.ElementTemplate)
                                    existingAttrTemplate.Trait = null;
                            }
                            else if (attribute.Parent != null)
                            {
                                foreach (IAFAttribute childAttribute in attribute.Parent.Attributes)
                                {
                                    // We are updating attribute A and finding childAttribute B
                                    // If A!=B and they contain the same trait, clear B of that trait
                                    var hasSameTrait = trait.Equals(childAttribute.Trait);

                                    if (attribute.Equals(childAttribute) == false && hasSameTrait)
                                    {
                                        childAttribute.Trait = null;
                                    }
                                }
                            }
                        }
                        break;
                    }
            }
        }


        /// <summary>
        /// Checks run in the priority order inherited, string, numeric, enumeration value, and the
        /// first flag that is set decides. The result is null when the current type already
        /// satisfies the requirement. Example: LimitHi on a Double child whose parent is Single
        /// returns Single; HealthScore on a string attribute returns double.
        /// </summary>
        private static Type DetermineUpdateType(AFAttributeTrait trait, IAFAttribute attribute)
        {
            Type updatedType = null;

            // ensure the type of the attribute is the required type for the trait
            // if the trait inherits it's type from the parent, use that type
            Type currentType = attribute.Type;
            if (trait.IsTypeInherited)
            {
                // With no parent, the parent type reads as null, so updatedType also becomes null
                // and a root attribute's type is left unchanged.
                if (attribute.Parent?.Type != currentType)
                    updatedType = attribute.Parent?.Type;
            }
            else if (trait.RequireString)
            {
                if (currentType != typeof(string))
                    updatedType = typeof(string);
            }
            else if (trait.RequireNumeric)
            {
                // Any type that AFSupport.IsNumeric accepts is kept; only other types are
                // converted to double.
                if (!AFSupport.IsNumeric(currentType))
                    updatedType = typeof(double);
            }
            else if (trait.RequireEnumerationValue)
            {
                if (currentType != typeof(AFEnumerationValue))
                    updatedType = typeof(AFEnumerationValue);
            }

            return updatedType;
        }

        /// <summary>
        /// Returns the trait's required set when the attribute's TypeQualifier differs from it,
        /// otherwise null. If the set cannot be resolved, the ?? true branch assigns that null, so
        /// the result is still null and nothing is written.
        /// </summary>
        private static AFEnumerationSet DetermineUpdateTypeQualifier(AFAttributeTrait trait, IAFAttribute attribute)
        {
            AFEnumerationSet updatedTypeQualifier = null;

            if(!String.IsNullOrEmpty(trait.RequiredEnumerationSetName))
            {
                var enumSet = trait.GetRequiredEnumerationSet(attribute.Database);
                if(!enumSet?.Equals(attribute.TypeQualifier) ?? true)
                {
                    updatedTypeQualifier = enumSet;
                }
            }

            return updatedTypeQualifier;
        }

        /// <summary>
        /// Compares UOM classes, not units. An attribute whose default UOM is already in the
        /// trait's class keeps it. One with no default UOM (class null) or a UOM of another class
        /// receives the trait's default, for example "deg" for LocationLatitude.
        /// </summary>
        private static UOM DetermineUpdateUOM(AFAttributeTrait trait, IAFAttribute attribute)
        {
            UOM updatedUOM = null;

            if (!string.IsNullOrEmpty(trait.DefaultUOMName))
            {
                var uom = trait.GetDefaultUOM(attribute.PISystem);
                if(!uom?.Class.Equals(attribute.DefaultUOM?.Class) ?? true)
                {
                    updatedUOM = uom;
                }
            }

            return updatedUOM;
        }

        /// <summary>
        /// Applies the rules in a fixed order and returns at the first failure, so errMsg describes
        /// one problem only. The order is template-defined, dynamic, root placement, children,
        /// inherited type, inherited UOM, then duplicates. The first two messages take the literal
        /// property name "Trait"; the others take the trait name.
        /// </summary>
        private static bool ValidateTraitImpl(AFAttributeTrait trait, IAFAttribute attribute, out string errMsg)
        {
            errMsg = null;

            // A member defined by a template or member is read-only.
            if (attribute.Template != null)
            {
                errMsg = AFSupport.FormatString(Properties.Resources.ERR_PROPERTY_DEFINED_BY_TEMPLATE, "Trait", FriendlyName(attribute));
                return false;
            }

            if (attribute.IsDynamic)
            {
                errMsg = AFSupport.FormatString(Properties.Resources.ERR_CANNOT_SET_DYNAMIC_ATTRIBUTE_PROPERTY, "Trait", FriendlyName(attribute));
                return false;
            }

            // Whether the trait cannot be set at the first level
            if (!trait.IsAllowedOnRootAttribute && attribute.Parent == null)
            {
                // Example: LimitHi has IsAllowedOnRootAttribute false, so it fails here on an
                // attribute with no parent and must be placed under a parent attribute.
                errMsg = AFSupport.FormatString(Properties.Resources.ERR_TRAIT_ON_ROOT_ATTRIBUTE, trait.Name, FriendlyName(attribute));
                return false;
            }

            // Only placeholders allow children, so every catalogue trait is rejected on an
            // attribute that already has child attributes.
            if (!trait.AllowChildAttributes && attribute.HasChildren)
            {
                errMsg = AFSupport.FormatString(Properties.Resources.ERR_TRAIT_WITH_CHILDREN, trait.Name, FriendlyName(attribute));
                return false;
            }

            // For inherited types, the requirement is tested against the parent's type, because
            // DetermineUpdateType would copy that type. For example, LimitHi under a string parent
            // fails with ERR_TRAIT_REQUIRE_NUMERIC.
            if (trait.IsTypeInherited)
            {
                // if we need a numeric type, make sure the parent has a numeric type
                // if we need a string, make sure the parent has a string
                if (trait.RequireNumeric)
                {
                    if (!AFSupport.IsNumeric(attribute.Parent?.Type))
                    {
                        errMsg = AFSupport.FormatString(Properties.Resources.ERR_TRAIT_REQUIRE_NUMERIC, trait.Name, FriendlyName(attribute));
                        return false;
                    }
                }
                else if (trait.RequireString)
                {
                    if (attribute.Parent?.Type != typeof(String))
                    {
                        errMsg = AFSupport.FormatString(Properties.Resources.ERR_TRAIT_REQUIRE_STRING, trait.Name, FriendlyName(attribute));
                        return false;
                    }
                }
                else if (trait.RequireEnumerationValue)
                {
                    if (attribute.Parent?.Type != typeof(AFEnumerationValue))
                    {
                        errMsg = AFSupport.FormatString(Properties.Resources.ERR_TRAIT_REQUIRE_ENUMVALUE, trait.Name, FriendlyName(attribute));
                        return false;
                    }
                }
            }

            // Applies only when the trait both inherits its UOM and names a default UOM that
            // resolves. The parent's default UOM must then be in the same class; a parent with no
            // default UOM fails, because Equals(null) is false.
            if (trait.IsUOMInherited)
            {
                // make sure the parent has the same UOM class as the trait specific default UOM
                if (!String.IsNullOrEmpty(trait.DefaultUOMName))
                {
                    UOM newDefaultUOM = trait.GetDefaultUOM(attribute.PISystem);
                    if(newDefaultUOM != null)
                    {
                        if (!newDefaultUOM.Class.Equals(attribute.Parent?.DefaultUOM?.Class))
                        {
                            errMsg = AFSupport.FormatString(Properties.Resources.ERR_TRAIT_REQUIRE_DEFAULTUOM, trait.Name, FriendlyName(attribute), newDefaultUOM.Class.FriendlyName());
                            return false;
                        }
                    }                    
                }
            }

            // If the trait cannot have duplicates, we need to make sure that the Element does not already have a
            //  duplicate trait on another attribute at the schema level
            if (!trait.AllowDuplicates)
            {
                // Applies only to an AFAttribute whose element's template allows the element to
                // extend; attribute templates and elements without such a template pass. It fails
                // only when the competing attribute is template-defined, since the first check
                // treats template-defined traits as read-only and so UpdateAttribute could not
                // clear that trait. A duplicate without a template passes here and is the kind
                // UpdateAttribute clears.
                if (attribute.Template == null)
                {
                    var attr = attribute as AFAttribute;
                    if (attr?.Element?.Template?.AllowElementToExtend == true)
                    {
                        if (trait.IsAllowedOnRootAttribute)
                        {
                            var existingAttr = attr.Element.GetAttributeByTrait(trait);

                            // schema-level attribute - fail
                            if (existingAttr != null && existingAttr.Template != null)
                            {
                                errMsg = AFSupport.FormatString(Properties.Resources.ERR_TRAIT_DUPLICATE_DEFINED_BY_TEMPLATE, trait.Name, FriendlyName(existingAttr));
                                return false;
                            }
                        }
                        else if (attribute.Parent != null)
                        {
                            foreach (IAFAttribute childAttribute in attribute.Parent.Attributes)
                            {
                                // The attribute itself is skipped, and siblings are compared with
                                // the trait by reference.
                                var hasSameTrait = trait.Equals(childAttribute.Trait);

                                // if the child has the same trait as us and it's schema-level - fail
                                if (attribute.Equals(childAttribute) == false && hasSameTrait && childAttribute.Template != null)
                                {
                                    errMsg = AFSupport.FormatString(Properties.Resources.ERR_TRAIT_DUPLICATE_DEFINED_BY_TEMPLATE, trait.Name, FriendlyName(childAttribute));
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Throwing form of ValidateTraitImpl. A null trait or a null attribute passes without any
        /// check, and a broken rule becomes an InvalidOperationException carrying errMsg.
        /// </summary>
        internal static void CheckIfSetTraitValid(AFAttributeTrait trait, IAFAttribute attribute)
        {
            if (trait != null && attribute != null)
            {
                string errMsg;
                if (!ValidateTraitImpl(trait, attribute, out errMsg))
                {
                    throw new InvalidOperationException(errMsg);
                }
            }
        }

        /// <summary>
        /// Checks a proposed type change. With a trait, the attribute's own requirement is tested;
        /// without one, children whose traits inherit their type are tested against newType. A null
        /// newType is read as AFEnumerationValue for enumeration traits and accepted for inherited
        /// traits on a root attribute. For every other trait it is rejected with
        /// ERR_TRAIT_TYPE_NOTSUPPORTED.
        /// </summary>
        internal static void CheckIfSetTypeValid(AFAttributeTrait trait, IAFAttribute attribute, Type newType = null)
        {
            if (attribute != null)
            {
                if (trait != null)
                {
                    // An inherited type cannot be set at all while a parent exists, whatever
                    // newType is; changing the type of a LimitLo child always throws here.
                    if (trait.IsTypeInherited && attribute.Parent != null)
                    {
                        throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_TRAIT_TYPE_INHERITED, FriendlyName(attribute), trait.Name));
                    }

                    if (trait.RequireEnumerationValue && newType == null)
                    {
                        newType = typeof(AFEnumerationValue);
                    }

                    if (newType != null)
                    {
                        if (trait.RequireNumeric && !AFSupport.IsNumeric(newType))
                        {
                            throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_TRAIT_TYPE_NUMERIC, FriendlyName(attribute), trait.Name, newType));
                        }
                        
                        if (trait.RequireString && newType != typeof(string))
                        {
                            throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_TRAIT_TYPE_STRING, FriendlyName(attribute), trait.Name, newType));
                        }

                        if(trait.RequireEnumerationValue && newType != typeof(AFEnumerationValue))
                        {
                            throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_TRAIT_TYPE_ENUMVALUE, FriendlyName(attribute), trait.Name, newType));
                        }
                    }
                    else if(!trait.IsTypeInherited)
                    {
                        throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_TRAIT_TYPE_NOTSUPPORTED, FriendlyName(attribute), trait.Name));
                    }
                }
                else
                {
                    // With no trait on this attribute, a new type must still suit any children
                    // that inherit their type from it. Example: changing a parent with a LimitHi
                    // child to string throws ERR_TRAIT_TYPE_NUMERIC, naming the parent and the
                    // child's trait.
                    if (attribute.HasChildren && newType != null)
                    {
                        var isNewTypeEnumerationValue = newType == typeof(AFEnumerationValue);
                        var isNewTypeNumeric = AFSupport.IsNumeric(newType);
                        var isNewTypeString = newType == typeof(string);
                        foreach (IAFAttribute childAttribute in attribute.Attributes)
                        {
                            if (childAttribute.Trait?.IsTypeInherited ?? false)
                            {
                                if (!isNewTypeNumeric && childAttribute.Trait.RequireNumeric)
                                {
                                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_TRAIT_TYPE_NUMERIC, FriendlyName(attribute), childAttribute.Trait.Name, newType));
                                }

                                if (!isNewTypeString && childAttribute.Trait.RequireString)
                                {
                                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_TRAIT_TYPE_STRING, FriendlyName(attribute), childAttribute.Trait.Name, newType));
                                }

                                if(!isNewTypeEnumerationValue && childAttribute.Trait.RequireEnumerationValue)
                                {
                                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_TRAIT_TYPE_ENUMVALUE, FriendlyName(attribute), childAttribute.Trait.Name, newType));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// First runs the type check with no new type, so only enumeration traits and inherited
        /// traits on a root attribute get past it; HealthScore, for example, throws
        /// ERR_TRAIT_TYPE_NOTSUPPORTED there. A trait whose required set resolves in the
        /// attribute's database then throws as well, which fixes HealthStatus to its set. Reason
        /// names no set, so its qualifier may change.
        /// </summary>
        internal static void CheckIfSetTypeQualifierValid(AFAttributeTrait trait, IAFAttribute attribute)
        {
            CheckIfSetTypeValid(trait, attribute);
            if (trait != null && attribute != null && !String.IsNullOrEmpty(trait.RequiredEnumerationSetName))
            {
                if(trait.GetRequiredEnumerationSet(attribute.Database) != null)
                {
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_TRAIT_TYPE_NOTSUPPORTED, FriendlyName(attribute), trait.Name));
                }
            }
        }

        /// <summary>
        /// A null trait or attribute passes. Otherwise display digits are allowed only when
        /// AllowDisplayDigits is set, so setting them on a LimitHi attribute throws.
        /// </summary>
        internal static void CheckIfSetDisplayDigitsValid(AFAttributeTrait trait, IAFAttribute attribute)
        {
            if (trait != null && attribute != null)
            {
                if (!trait.AllowDisplayDigits)
                {
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_TRAIT_DISPLAYDIGITS_NOTSUPPORTED, FriendlyName(attribute), trait.Name));
                }
            }
        }

        /// <summary>
        /// Tests a proposed default UOM in order. An inherited UOM with a parent always throws.
        /// String traits accept no UOM, not even null. When the trait's default UOM resolves,
        /// newValue must be in the same class, so null or a UOM outside the class of "deg" on
        /// LocationLatitude throws. When the default does not resolve, the comparison yields null
        /// rather than false and the value is accepted.
        /// </summary>
        internal static void CheckIfSetUOMValid(AFAttributeTrait trait, IAFAttribute attribute, UOM newValue)
        {
            if (trait != null && attribute != null)
            {
                if (trait.IsUOMInherited && attribute.Parent != null)
                {
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_TRAIT_UOM_INHERITED, FriendlyName(attribute), trait.Name));
                }

                if (trait.RequireString)
                {
                    throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_TRAIT_UOM_NOTSUPPORTED, FriendlyName(attribute), trait.Name));
                }

                if (!String.IsNullOrEmpty(trait.DefaultUOMName))
                {
                    UOM newDefaultUOM = trait.GetDefaultUOM(attribute.PISystem);
                    if (newDefaultUOM?.Class.Equals(newValue?.Class) == false)
                    {
                        throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_TRAIT_UOM_DEFAULTUOM, FriendlyName(attribute), trait.Name, newDefaultUOM.Class.FriendlyName()));
                    }
                }
            }
        }

        #endregion

        #region Static Members

        /// <summary>
        /// Static fields initialize in textual order, so the trait fields must stay above
        /// _allTraits and the group arrays. Moved below them, the fields would still be null when
        /// the dictionary reads their ID, and type initialization would fail.
        /// </summary>
        private static readonly AFAttributeTrait _analysisStartTriggerName = new AFAttributeTrait(AF.Service.dcAttributeTrait.AnalysisStartTriggerName, "AnalysisStartTriggerName", "StartTriggerName")
        {
            IsAllowedOnRootAttribute = true,
            RequireString = true,
        };

        private static readonly AFAttributeTrait _analysisStartTriggerExpression = new AFAttributeTrait(AF.Service.dcAttributeTrait.AnalysisStartTriggerExpression, "AnalysisStartTriggerExpression", "StartTriggerExpression")
        {
            IsAllowedOnRootAttribute = true,
            RequireString = true,
        };

        private static readonly AFAttributeTrait _healthScore = new AFAttributeTrait(AF.Service.dcAttributeTrait.HealthScore, "HealthScore")
        {
            IsAllowedOnRootAttribute = true,
            AllowDisplayDigits = true,
            RequireNumeric = true,
        };

        private static readonly AFAttributeTrait _healthStatus = new AFAttributeTrait(AF.Service.dcAttributeTrait.HealthStatus, "HealthStatus")
        {
            IsAllowedOnRootAttribute = true,
            RequiredEnumerationSetName = AF.Service.dcServerCommon.EnumerationSetHealthStatusName,
            RequireEnumerationValue = true,
        };

        /// <summary>
        /// The limit traits share one shape: not allowed on a root attribute, no duplicates among
        /// siblings, numeric, and both type and UOM taken from the parent.
        /// </summary>
        private static readonly AFAttributeTrait _limitMinimum = new AFAttributeTrait(AF.Service.dcAttributeTrait.LimitMinimum, "LimitMinimum", "Minimum")
        {
            IsTypeInherited = true,
            IsUOMInherited = true,
            RequireNumeric = true,
        };

        private static readonly AFAttributeTrait _limitLoLo = new AFAttributeTrait(AF.Service.dcAttributeTrait.LimitLoLo, "LimitLoLo", "LoLo")
        {
            IsTypeInherited = true,
            IsUOMInherited = true,
            RequireNumeric = true,
        };
        private static readonly AFAttributeTrait _limitLo = new AFAttributeTrait(AF.Service.dcAttributeTrait.LimitLo, "LimitLo", "Lo")
        {
            IsTypeInherited = true,
            IsUOMInherited = true,
            RequireNumeric = true,
        };
        private static readonly AFAttributeTrait _limitTarget = new AFAttributeTrait(AF.Service.dcAttributeTrait.LimitTarget, "LimitTarget", "Target")
        {
            IsTypeInherited = true,
            IsUOMInherited = true,
            RequireNumeric = true,
        };
        private static readonly AFAttributeTrait _limitHi = new AFAttributeTrait(AF.Service.dcAttributeTrait.LimitHi, "LimitHi", "Hi")
        {
            IsTypeInherited = true,
            IsUOMInherited = true,
            RequireNumeric = true,
        };
        private static readonly AFAttributeTrait _limitHiHi = new AFAttributeTrait(AF.Service.dcAttributeTrait.LimitHiHi, "LimitHiHi", "HiHi")
        {
            IsTypeInherited = true,
            IsUOMInherited = true,
            RequireNumeric = true,
        };
        private static readonly AFAttributeTrait _limitMaximum = new AFAttributeTrait(AF.Service.dcAttributeTrait.LimitMaximum, "LimitMaximum", "Maximum")
        {
            IsTypeInherited = true,
            IsUOMInherited = true,
            RequireNumeric = true,
        };
        private static readonly AFAttributeTrait _locationLatitude = new AFAttributeTrait(AF.Service.dcAttributeTrait.LocationLatitude, "LocationLatitude", "Latitude")
        {
            IsAllowedOnRootAttribute = true,
            AllowDisplayDigits = true,
            DefaultUOMName = "deg",
            RequireNumeric = true,
        };
        private static readonly AFAttributeTrait _locationLongitude = new AFAttributeTrait(AF.Service.dcAttributeTrait.LocationLongitude, "LocationLongitude", "Longitude")
        {
            IsAllowedOnRootAttribute = true,
            AllowDisplayDigits = true,
            DefaultUOMName = "deg",
            RequireNumeric = true,
        };
        private static readonly AFAttributeTrait _locationAltitude = new AFAttributeTrait(AF.Service.dcAttributeTrait.LocationAltitude, "LocationAltitude", "Altitude")
        {
            IsAllowedOnRootAttribute = true,
            AllowDisplayDigits = true,
            DefaultUOMName = "m",
            RequireNumeric = true,
        };
        /// <summary>
        /// Forecast is the only catalogue trait with AllowDuplicates, so UpdateAttribute never
        /// clears competing Forecast attributes. It inherits type and UOM but sets no type
        /// requirement, and it is not allowed on a root attribute.
        /// </summary>
        private static readonly AFAttributeTrait _otherForecast = new AFAttributeTrait(AF.Service.dcAttributeTrait.OtherForecast, "Forecast")
        {
            AllowDuplicates = true,
            IsTypeInherited = true,
            IsUOMInherited = true,
        };
        /// <summary>
        /// Reason requires an enumeration value but names no set, so DetermineUpdateTypeQualifier
        /// never changes the qualifier and CheckIfSetTypeQualifierValid lets it change.
        /// </summary>
        private static readonly AFAttributeTrait _otherReason = new AFAttributeTrait(AF.Service.dcAttributeTrait.OtherReason, "Reason")
        {
            IsAllowedOnRootAttribute = true,
            RequireEnumerationValue = true,
        };

        /// <summary>
        /// Serves FindTrait's id lookup, AllTraits and FindAttributeTrait's name search. A
        /// collection initializer calls Add, so two traits with the same ID would throw during type
        /// initialization.
        /// </summary>
        private static readonly IDictionary<AF.Service.dcAttributeTrait, AFAttributeTrait> _allTraits = new Dictionary<AF.Service.dcAttributeTrait, AFAttributeTrait>()
        {
            { _analysisStartTriggerName.ID, _analysisStartTriggerName },
            { _analysisStartTriggerExpression.ID, _analysisStartTriggerExpression },
            { _healthScore.ID, _healthScore },
            { _healthStatus.ID, _healthStatus },
            { _limitMinimum.ID, _limitMinimum },
            { _limitLoLo.ID, _limitLoLo },
            { _limitLo.ID, _limitLo },
            { _limitTarget.ID, _limitTarget },
            { _limitHi.ID, _limitHi },
            { _limitHiHi.ID, _limitHiHi },
            { _limitMaximum.ID, _limitMaximum },
            { _locationLongitude.ID, _locationLongitude },
            { _locationLatitude.ID, _locationLatitude },
            { _locationAltitude.ID, _locationAltitude },
            { _otherForecast.ID, _otherForecast },
            { _otherReason.ID, _otherReason },
        };

        private static readonly IList<AFAttributeTrait> _allAnalyses = new[]
        {
            _analysisStartTriggerName,
            _analysisStartTriggerExpression,
        };

        private static readonly IList<AFAttributeTrait> _allHealth = new[]
        {
            _healthScore,
            _healthStatus,
        };

        private static readonly IList<AFAttributeTrait> _allLimits = new[]
        {
            _limitMinimum,
            _limitLoLo,
            _limitLo,
            _limitTarget,
            _limitHi,
            _limitHiHi,
            _limitMaximum,
        };

        /// <summary>
        /// Lists longitude before latitude, the order callers see through AllLocations.
        /// </summary>
        private static readonly IList<AFAttributeTrait> _allLocations = new[]
        {
            _locationLongitude,
            _locationLatitude,
            _locationAltitude,
        };

        private static readonly IList<AFAttributeTrait> _allOther = new[]
        {
            _otherForecast,
            _otherReason,
        };

        /// <summary>
        /// Forecast appears in both AllOther and AllForecasts.
        /// </summary>
        private static readonly IList<AFAttributeTrait> _allForecasts = new[]
        {
            _otherForecast
        };

        #endregion
    }

    #endregion
}
