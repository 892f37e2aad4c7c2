using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Asset
{
   /// <summary>
   /// Represents AFAttribute objects. AFAttribute objects serve as properties of AFElements or as abstract properties of AFElement templates (AFAttributeTemplate).
   /// </summary>
   public interface IAFAttribute : IAFNamedObject
   {
      /// <summary>
      /// Gets the unique identifier for the AFAttribute. Uniqueness depends on the AFElement or AFAttributeTemplate that the AFAttribute is a member of.
      /// </summary>
      Guid ID { get; }

      /// <summary>
      /// Gets the globally unique identifier for the AFAttribute.
      /// </summary>
      String UniqueID { get; }

      /// <summary>
      /// Gets the PISystem to which the AFAttribute object belongs.
      /// </summary>
      PISystem PISystem { get; }

      /// <summary>
      /// Returns True if the object has been deleted from the database.
      /// </summary>
      Boolean IsDeleted { get; }

      /// <summary>
      /// Gets the identity of the AFAttribute.
      /// </summary>
      AFIdentity Identity { get; }

      /// <summary>
      /// Represents the text associated with the AFAttribute description.
      /// </summary>
      String Description { get; set; }

      /// <summary>
      /// Gets the AFDatabase object in which the AFAttribute or its parent is defined.
      /// </summary>
      AFDatabase Database { get; }

      /// <summary>
      /// Attribute Template that is the direct parent of the attribute. 
      /// This may be null if it's a root attribute or if this attribute belongs to an element and not an attribute template
      /// </summary>
      AFAttributeTemplate Template { get; }


      /// <summary>
      /// Attribute or Attribute Template that has this attribute as a child. 
      /// This may be null if it's a root attribute or if this attribute belongs to an element and not an attribute template
      /// </summary>
      IAFAttribute Parent { get; }

      /// <summary>
      /// Gets or sets the trait of the AFAttribute.
      /// </summary>
      AFAttributeTrait Trait { get; set; }

      /// <summary>
      /// Gets or sets the value recommended as the maximum number of digits to use when displaying floating point numbers.
      /// </summary>
      int DisplayDigits { get; set; }

      /// <summary>
      /// Returns true if the AFAttribute has one or more of the following:
      /// All types of analyses (Performance equations, alerts and outputs) configured in the AFAttribute.
      /// Any PIPoint-based AFDataReference configured in the AFAttribute.
      /// Indicates the value may be time variant.
      /// </summary>
      bool IsDynamic { get; }

      /// <summary>
      /// Determines whether the AFAttribute's Value is entered manually.
      /// </summary>
      bool IsManualDataEntry { get; set; }

      /// <summary>
      /// IsConfigurationItem is true when the attribute is intended to be used by the configuration system and hence will be managed as such.
      /// </summary>
      bool IsConfigurationItem { get; set; }

      /// <summary>
      /// Gets or sets whether the AFAttribute is hidden from users.
      /// This is used when user wants to not show or expose this attribute to outsiders in the hierarchy.
      /// This is useful if internal attributes are added to support the correct behavior of the asset in the model.
      /// </summary>
      Boolean IsHidden { get; set; }

      /// <summary>
      /// Gets or sets whether the AFAttribute will be excluded from calculation or not.
      /// </summary>
      Boolean IsExcluded { get; set; }

      /// <summary>
      /// Gets or sets the type of the AFAttribute value.
      /// Valid Type values include int, float, string, DateTime, byte and short.
      /// Any enumeration type (the basic non-Flags type) am be used.
      /// </summary>
      Type Type { get; set; }

      /// <summary>
      /// Optional!  Used to intialize certain types derived from AFAttribute.
      /// </summary>
      object TypeQualifier { get; set; }

      /// <summary>
      /// Get and set the default UOM for this attribute.
      /// This default can be overriden by the UOM set for the AFAttributeValue objects.
      /// This property will not get set to null if DataReference is reset to null.
      /// This is appropriate for aggregrated attributes, such as elements and analyses, for which it is not possible to deduce the units from the data reference.
      /// </summary>
      UOM DefaultUOM { get; set; }

      /// <summary>
      /// Get the display units of measure
      /// </summary>
      UOM DisplayUOM { get; }

      /// <summary>
      /// Gets the Categories of the AFAttribute as a single string of comma separated category names.
      /// </summary>
      string CategoriesString { get; }


      /// <summary>
      /// Gets the Categories of the AFAttribute.
      /// </summary>
      AFCategories Categories { get; }

      /// <summary>
      /// Returns true if the attribute has child attributes; otherwise, returns false.
      /// </summary>
      bool HasChildren { get; }

      /// <summary>
      /// Gets AFElementAttribute child collection. 
      /// </summary>
      IAFNamedCollection<IAFAttribute> Attributes { get; }

      /// <summary>
      /// Reference to the AFDataReference object for this AFAttribute
      /// </summary>
      AFDataReference DataReference { get; }


      /// <summary>
      /// PlugIn for DataReference
      /// </summary>
      AFPlugIn DataReferencePlugIn { get; set; }

      /// <summary>
      /// This is the configuration string that is used by the data reference to locate data. This property can be set to string.Empty, but not to null. For data references that do not have this configuration, set it to the empty string, rather than to null.
      /// </summary>
      string ConfigString { get; set; }

      /// <summary>
      /// Returns the first attribute in the hiearchy that has the given AFAttributeTrait or null, if there is no such attribute.
      /// </summary>
      /// <param name="trait">The AFAttributeTrait for which to look.</param>
      /// <returns>The specified attribute or null.</returns>
      IAFAttribute GetAttributeByTrait( AFAttributeTrait trait );

      /// <summary>
      /// Returns all attributes in the hierarchy that have one of the given AFAttributeTraits.
      /// </summary>
      /// <param name="traits">The AFAttributeTraits for which to look.</param>
      /// <returns>The specified attributes.</returns>
      IList<IAFAttribute> GetAttributesByTrait( ICollection<AFAttributeTrait> traits );
   }
}
