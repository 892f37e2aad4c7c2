namespace OSIsoft.AF.UI
{
  using System.Collections.Specialized;
  using System.Collections.Generic;
  using System;
  using OSIsoft.AF;
  using OSIsoft.AF.Search;
  using OSIsoft.AF;
  using OSIsoft.AF.Asset;
  using OSIsoft.AF.Analysis;
  using OSIsoft.AF.Notification;
  using OSIsoft.AF.UI.Search;
  using OSIsoft.AF.EventFrame;
  using System.Linq;
  using OSIsoft.AF.Modeling;

    /// <summary>
    /// Provides methods for working with and getting information about AF objects.
    /// </summary>
    public static partial class AFHelper 
  {
    /// <summary>
    /// This maps a plural collection identity to the identity of one item. Both plug-in collections
    /// map to PlugIn. Any identity not listed, singular ones included, is returned unchanged.
    /// </summary>
    internal static AFIdentity GetSingularIdentity(AFIdentity identity)
    {
      switch (identity)
      {
        case AFIdentity.Databases:
          return AFIdentity.Database;

        case AFIdentity.UOMClasses:
          return AFIdentity.UOMClass;

        case AFIdentity.UOMs:
          return AFIdentity.UOM;

        case AFIdentity.Tables:
          return AFIdentity.Table;

        case AFIdentity.TableConnections:
          return AFIdentity.TableConnection;

        case AFIdentity.Attributes:
          return AFIdentity.Attribute;

        case AFIdentity.Analyses:
          return AFIdentity.Analysis;

        case AFIdentity.AnalysisRules:
          return AFIdentity.AnalysisRule;

        case AFIdentity.AnalysisTemplates:
          return AFIdentity.AnalysisTemplate;

        case AFIdentity.PlugIns:
        case AFIdentity.PlugInsAnalysisRule:
          return AFIdentity.PlugIn;

        case AFIdentity.PlugInsDataReference:
          return AFIdentity.PlugInDataReference;

        case AFIdentity.BaseElements:
          return AFIdentity.BaseElement;

        case AFIdentity.Ports:
          return AFIdentity.Port;

        case AFIdentity.AttributeTemplates:
          return AFIdentity.AttributeTemplate;

        case AFIdentity.CategoriesElement:
          return AFIdentity.CategoryElement;

        case AFIdentity.CategoriesAttribute:
          return AFIdentity.CategoryAttribute;

        case AFIdentity.CategoriesAnalysis:
          return AFIdentity.CategoryAnalysis;

        case AFIdentity.CategoriesTable:
          return AFIdentity.CategoryTable;

        case AFIdentity.Elements:
          return AFIdentity.Element;

        case AFIdentity.ElementTemplates:
          return AFIdentity.ElementTemplate;

        case AFIdentity.EnumerationSets:
          return AFIdentity.EnumerationSet;

        case AFIdentity.Layers:
          return AFIdentity.Layer;

        case AFIdentity.EnumerationValues:
          return AFIdentity.EnumerationValue;

        case AFIdentity.Notifications:
          return AFIdentity.Notification;

        case AFIdentity.NotificationContactTemplates:
          return AFIdentity.NotificationContactTemplate;

        case AFIdentity.NotificationRuleSubscribers:
          return AFIdentity.NotificationRuleSubscriber;

        case AFIdentity.NotificationCategories:
          return AFIdentity.NotificationCategory;

        case AFIdentity.PlugInsTimeRule:
          return AFIdentity.PlugInTimeRule;

        case AFIdentity.PlugInsDeliveryChannel:
          return AFIdentity.PlugInDeliveryChannel;

        case AFIdentity.SecurityIdentities:
          return AFIdentity.SecurityIdentity;

        case AFIdentity.SecurityMappings:
          return AFIdentity.SecurityMapping;

        case AFIdentity.UOMGroupings:
          return AFIdentity.UOMGrouping;

        case AFIdentity.ReferenceTypes:
          return AFIdentity.ReferenceType;

        case AFIdentity.TimeRules:
          return AFIdentity.TimeRule;

        case AFIdentity.PortDefinitions:
          return AFIdentity.PortDefinition;

        case AFIdentity.Connections:
          return AFIdentity.Connection;

        case AFIdentity.Annotations:
          return AFIdentity.Annotation;

        case AFIdentity.EventFrames:
          return AFIdentity.EventFrame;

        case AFIdentity.AttributeTraits:
          return AFIdentity.AttributeTrait;

        case AFIdentity.SecurityEntries:
          return AFIdentity.SecurityEntry;

        case AFIdentity.Escalations:
          return AFIdentity.Escalation;

        case AFIdentity.DeliveryFormats:
          return AFIdentity.DeliveryFormat;

        case AFIdentity.NotificationRules:
          return AFIdentity.NotificationRule;

        case AFIdentity.NotificationContacts:
          return AFIdentity.NotificationContact;

        case AFIdentity.DeliveryEndpoints:
          return AFIdentity.DeliveryEndpoint;

        case AFIdentity.ViewDefinitions:
          return AFIdentity.ViewDefinition;

        default:
          return identity;
      }
    }

    /// <summary>
    /// This builds a set of the distinct templates of the base elements in the list, keyed by
    /// template with null values. Items that are not base elements, and items without a template,
    /// are skipped. Invalid or empty input returns an empty dictionary, never null.
    /// </summary>
    internal static HybridDictionary GetTemplates(IAFList list)
    {
      // Create a dictionary of AFObject types.
      HybridDictionary templates = new HybridDictionary();

      // Check parameters.
      if (!AFHelper.AFValid(list))
        return templates;

      // Run through the list of objects and pull out elements.
      if ((list != null) && (list.Count > 0))
      {
        // A template used by several elements is stored once because the later assignment
        // overwrites the same key.
        for (int i = 0; i < list.Count; ++i)
        {
          AFBaseElement baseElement = list[i] as AFBaseElement;

          if ((AFHelper.AFValid(baseElement)) && (baseElement.Template != null))
          {
            // Add the element.
            templates[baseElement.Template] = null;
          }
        }
      }

      // Return the object.
      return templates;
    }

    internal static HybridDictionary GetTemplates(AFElements elements)
    {
      // Call common helper method for the implementation.
      return GetTemplates((IAFList)elements);
    }

    internal static AFBaseSearchCriteria CreateElementCategorySearch(AFCategory category, AFObject parent)
    {
      return CreateElementSearch(category, parent, false); // Create a search for an element category.
    }

    /// <summary>
    /// This returns null when the parent is null or has no database. An element parent becomes the
    /// search root. An event frame parent instead scopes the element search to that event frame.
    /// </summary>
    internal static AFBaseSearchCriteria CreateElementSearch(object afSearchObject, AFObject parent, bool searchFullHierarchy)
    {
      // Check paramaters.
      if (parent == null)
        return null;

      // Get the parent database.
      AFDatabase database = GetDatabase(parent);

      // Check database.
      if (database == null)
        return null;

      // Create an element search.
      AFElementCriteria search = new AFElementCriteria(database);

      // Set the search root.
      if (parent is AFElement)
        search.RootElement = parent as AFElement;
      else if (IsActualEventFrame(parent))
        search.AFEventFrameParent = parent as AFEventFrame;

      // Check object type.
      AFIdentity itemidentity = afSearchObject is AFIdentity ? (AFIdentity)afSearchObject : AFIdentity.None;

      // A bare AFIdentity value sets the search flag and leaves the criteria object null. For
      // example, passing AFIdentity.CategoryElement turns on SearchByCategory with no category
      // set. An object that matches no branch gives a plain search under the root.
      if (afSearchObject is AFCategory || itemidentity == AFIdentity.CategoryElement)
      {
        // Save the search parameter.
        search.ElementCategory = afSearchObject as AFCategory;  // Set the category search.
        search.SearchByCategory = true;
      }
      else if (afSearchObject is AFElementTemplate || itemidentity == AFIdentity.ElementTemplate)
      {
        // Save the search parameters.
        search.ElementTemplate = afSearchObject as AFElementTemplate;  // Set the element template search.
        search.SearchByTemplate = true;
      }
      else if (afSearchObject is AFReferenceType || itemidentity == AFIdentity.ReferenceType)
      {
        // Save the search parameters.
        search.ReferenceType = afSearchObject as AFReferenceType;  // Set the reference type search.
        search.SearchByReferenceType = true;
      }
      else if (afSearchObject is AFLayer || itemidentity == AFIdentity.Layer)
      {
        // Save the search parameters.
        search.Layer = afSearchObject as AFLayer;  // Set the layer search.
        search.SearchByLayer = true;
      }

      // Set the search hierarchy flag.
      search.SearchFullHierarchy = searchFullHierarchy;

      // Return the object.
      return search;
    }

    internal static AFBaseSearchCriteria CreateEventFrameSearch(object afSearchObject, AFObject parent, bool searchFullHierarchy)
    {
      // Check paramaters.
      if (parent == null)
        return null;

      // Get the parent database.
      AFDatabase database = GetDatabase(parent);

      // Check database.
      if (database == null)
        return null;

      // Create an event frame search.
      AFEventFrameCriteria search = new AFEventFrameCriteria(database);

      // Set the search root.
      if (IsActualEventFrame(parent))
        search.SearchRoot = parent as AFEventFrame;

      // Check object type.
      AFIdentity itemidentity = afSearchObject is AFIdentity ? (AFIdentity)afSearchObject : AFIdentity.None;

      // Event frame searches also filter by element category and element template. Unlike element
      // searches, layers are not handled, so an AFLayer falls through with no filter flag set.
      if (afSearchObject is AFCategory || itemidentity == AFIdentity.CategoryElement)
      {
        // Save the search parameter.
        search.ElementCategory = afSearchObject as AFCategory;  // Set the category search.
        search.SearchByCategory = true;
      }
      else if (afSearchObject is AFElementTemplate || itemidentity == AFIdentity.ElementTemplate)
      {
        // Save the search parameters.
        search.ElementTemplate = afSearchObject as AFElementTemplate;  // Set the element template search.
        search.SearchByTemplate = true;
      }
      else if (afSearchObject is AFReferenceType || itemidentity == AFIdentity.ReferenceType)
      {
        // Save the search parameters.
        search.ReferenceType = afSearchObject as AFReferenceType;  // Set the reference type search.
        search.SearchByReferenceType = true;
      }

      // Set the search hierarchy flag.
      search.SearchFullHierarchy = searchFullHierarchy;

      // Return the object.
      return search;
    }

    internal static AFBaseSearchCriteria CreateElementLayerSearch(AFLayer layer, AFObject parent)
    {
      // Check paramaters.
      if (parent == null)
        return null;

      // Get the parent database.
      AFDatabase database = GetDatabase(parent);

      // Check database.
      if (database == null)
        return null;

      // Create an element search.
      AFElementCriteria search = new AFElementCriteria(database);

      // Set the search root.
      if (parent is AFElement)
        search.RootElement = parent as AFElement;
      else if (layer != null)
        search.RootElement = layer.Model;

      // Save the search parameters.
      search.SearchByLayer = true;
      search.Layer = layer;  // Set the layer search.

      // Return the object.
      return search;
    }

    internal static HybridDictionary GetElementCategories(AFObject parent)
    {
      return GetElementCategories(parent, AFIdentity.Element);
    }

    /// <summary>
    /// The result maps each valid category to its search. Identities other than Element and
    /// EventFrame produce no searches, so the dictionary is empty.
    /// </summary>
    internal static HybridDictionary GetElementCategories(AFObject parent, AFIdentity identity)
    {
      // Create a dictionary of AFObject types.
      HybridDictionary dictionary = new HybridDictionary();

      // Check parameters.
      if (parent == null)
        return dictionary;

      // Get the parent database.
      AFDatabase database = GetDatabase(parent);

      // Check database.
      if (database == null)
        return dictionary;

      AFCategories categories = database.ElementCategories;

      if (!AFValid(categories) || (categories.Count <= 0))
        return dictionary;

      foreach (AFCategory category in categories)
      {
        if (!AFValid(category))
          continue;

        AFBaseSearchCriteria search = null;

        switch (identity)
        {
          case AFIdentity.Element:
            search = CreateElementCategorySearch(category, parent);  // Create a search for an element category.
            break;

          case AFIdentity.EventFrame:
            search = CreateEventFrameSearch(category, parent, false);  // Create an event frame search for the category.
            break;
        }

        if (search != null)
          dictionary[category] = search;
      }

      return dictionary;
    }

    internal static AFBaseSearchCriteria CreateElementTemplateSearch(AFElementTemplate template, AFObject parent)
    {
      // Check paramaters.
      if (parent == null)
        return null;

      // Get the parent database.
      AFDatabase database = GetDatabase(parent);

      // Check database.
      if (database == null)
        return null;

      // Create an element search.
      AFElementCriteria search = new AFElementCriteria(database);

      // Set the search root.
      search.RootElement = parent as AFElement;

      // Set the event frame parent
      search.AFEventFrameParent = parent as AFEventFrame;

      // Save the search parameters.
      search.ElementTemplate = template;  // Set the template search parameter.
      search.SearchByTemplate = true;

      // Set the search hierarchy flag.
      search.SearchFullHierarchy = false;

      // Return the object.
      return search;
    }

    internal static HybridDictionary GetElementTemplates(AFObject parent)
    {
      return GetElementTemplates(parent, AFIdentity.Element, false);
    }

    internal static HybridDictionary GetElementTemplates(AFObject parent, AFIdentity identity)
    {
      return GetElementTemplates(parent, identity, true);
    }

    /// <summary>
    /// The result maps each template to a search criteria object. It stays empty, never null, when
    /// there is no database or no templates.
    /// </summary>
    internal static HybridDictionary GetElementTemplates(AFObject parent, AFIdentity identity, bool restrictedToIdentity)
    {
      // Create a dictionary of AFObject types.
      HybridDictionary dictionary = new HybridDictionary();

      // Check parameters.
      if (parent == null)
        return dictionary;

      // Get the parent database.
      AFDatabase database = GetDatabase(parent);

      // Check database.
      if (database == null)
        return dictionary;

      AFElementTemplates templates = database.ElementTemplates;

      if (!AFValid(templates) || (templates.Count <= 0))
        return dictionary;

      foreach (AFElementTemplate template in templates)
      {
        if (!AFValid(template))
          continue;

        AFBaseSearchCriteria search = null;

        switch (identity)
        {
          case AFIdentity.Element:
            // Transfer and event templates are always left out of element lookups, whatever
            // restrictedToIdentity says. Unrestricted calls then accept every other template.
            // Restricted calls keep only those whose instance type is exactly AFElement or
            // AFModel.
            if ((template.Type == AFElementType.Transfer) || (template.Type == AFElementType.Event))
              continue;
            else if (!restrictedToIdentity || (template.InstanceType == typeof(AFElement)) || (template.InstanceType == typeof(AFModel)))
              search = CreateElementTemplateSearch(template, parent);  // Create a search for an element template.
            break;

          case AFIdentity.EventFrame:
            // Event frame lookups ignore restrictedToIdentity and always require an exact
            // AFEventFrame instance type. Any identity other than Element or EventFrame leaves
            // search null, which yields an empty dictionary.
            if (template.InstanceType == typeof(AFEventFrame))
              search = CreateEventFrameSearch(template, parent, false);  // Create an event frame search for the template.
            break;
        }

        if (search != null)
          dictionary[template] = search;
      }

      return dictionary;
    }

    internal static AFElementTemplate GetElementTemplate(string name, AFDatabase database, AFIdentity identity, bool restrictedToIdentity)
    {
      if (string.IsNullOrEmpty(name))
        return null;

      if (database == null)
        return null;

      IAFList templates = database.ElementTemplates;

      if (!AFValid(templates) || (templates.Count <= 0))
        return null;

      AFElementTemplate ret = templates[name] as AFElementTemplate;

      if (!AFValid(ret))
        return null;

      if (!restrictedToIdentity)
        return ret;

      switch (identity)
      {
        case AFIdentity.Element:
            // This applies the same rule as GetElementTemplates, so a name lookup agrees with the
            // listed templates. A transfer or event template is rejected, and so is an instance
            // type other than AFElement or AFModel.
            if ((ret.Type == AFElementType.Transfer) || (ret.Type == AFElementType.Event) || ((ret.InstanceType != typeof(AFElement)) && (ret.InstanceType != typeof(AFModel))))
              return null;

            break;

          case AFIdentity.EventFrame:
            if (ret.InstanceType != typeof(AFEventFrame))
              return null;

            break;
        }

      return ret;
    }

    /// <summary>
    /// An empty element-template list is returned when the database is null. This keeps the return
    /// value non-null for callers.
    /// </summary>
    internal static IAFList GetTemplates(AFDatabase database, AFIdentity identity, bool restrictedToIdentity)
    {
      IAFList list = new AFNamedCollectionList<AFElementTemplate>();

      if (database == null)
        return list;

      if (restrictedToIdentity)
      {
        Type instanceType = GetInstanceType(identity);

        if (instanceType == typeof(AFAnalysis))
        {
          list = new AFNamedCollectionList<AFAnalysisTemplate>(database.AnalysisTemplates);
        }
        else if (instanceType == typeof(AFNotificationContact))
        {
          // Notification contact templates come from the PI system rather than from the database.
          // Analysis and contact requests return their own list type, not element templates.
          list = new AFNamedCollectionList<AFNotificationContactTemplate>(database.PISystem.NotificationContactTemplates);
        }
        else
        {
          if (!AFValid(database.ElementTemplates) || (database.ElementTemplates.Count <= 0))
            return list;

          foreach (AFElementTemplate template in database.ElementTemplates)
          {
            if (!AFValid(template))
              continue;

            // An exact instance-type match always adds the template. Otherwise a template whose
            // instance type derives from the wanted type is also added, so a request for AFElement
            // picks up templates of derived types. Event frame requests never take derived types,
            // only an exact match.
            bool add = instanceType.Equals(template.InstanceType);

            if (!add && instanceType != typeof(AFEventFrame))
              add = template.InstanceType.IsSubclassOf(instanceType);

            if (add)
              list.Add(template);
          }
        }
      }
      else
      {
        if (!AFValid(database.ElementTemplates) || (database.ElementTemplates.Count <= 0))
          return list;

        foreach (AFElementTemplate template in database.ElementTemplates)
        {
          if (!AFValid(template))
            continue;

          list.Add(template);
        }
      }

      return list;
    }

    private static Type GetInstanceType(AFIdentity identity)
    {
      Type instanceType = typeof(AFElement);

      switch (identity)
      {
        case AFIdentity.Analysis:
        case AFIdentity.Analyses:
        case AFIdentity.AnalysisTemplate:
        case AFIdentity.AnalysisTemplates:
          instanceType = typeof(AFAnalysis);
          break;

        case AFIdentity.BaseElement:
        case AFIdentity.BaseElements:
        case AFIdentity.Element:
        case AFIdentity.Elements:
        case AFIdentity.ElementTemplate:
        case AFIdentity.ElementTemplates:
          instanceType = typeof(AFElement);
          break;

        case AFIdentity.Case:
          // These identities map to template instance types, which GetSingularIdentity cannot
          // give. Identities that are not listed fall back to AFElement.
          instanceType = typeof(AFCase);
          break;

        case AFIdentity.EventFrame:
        case AFIdentity.EventFrames:
          instanceType = typeof(AFEventFrame);
          break;

        case AFIdentity.Model:
          instanceType = typeof(AFModel);
          break;

        case AFIdentity.Notification:
        case AFIdentity.Notifications:
        case AFIdentity.NotificationTemplate:
        case AFIdentity.NotificationRule:
        case AFIdentity.NotificationRuleTemplate:
        case AFIdentity.NotificationRules:
          instanceType = typeof(AFNotification);
          break;

        case AFIdentity.NotificationContactTemplate:
        case AFIdentity.NotificationContactTemplates:
        case AFIdentity.NotificationRuleSubscriber:
        case AFIdentity.NotificationRuleSubscribers:
        case AFIdentity.NotificationContact:
        case AFIdentity.NotificationContacts:
          instanceType = typeof(AFNotificationContact);
          break;

        case AFIdentity.Transfer:
          instanceType = typeof(AFTransfer);
          break;
      }

      return instanceType;
    }

    internal static AFBaseSearchCriteria CreateElementReferenceTypeSearch(AFReferenceType referenceType, AFElement parent)
    {
      // Check paramaters.
      if ((referenceType == null) || (parent == null))
        return null;

      // Get the parent database.
      AFDatabase database = GetDatabase(parent);

      // Check database.
      if (database == null)
        return null;

      // Create an element search.
      AFElementCriteria search = new AFElementCriteria(database);

      // Set the search root.
      search.RootElement = parent;

      // Save the search parameters.
      search.ReferenceType = referenceType;  // Set the reference type search parameter.
      search.SearchByReferenceType = true;

      // Set the search hierarchy flag.
      search.SearchFullHierarchy = false;

      // Return the object.
      return search;
    }

    internal static AFBaseSearchCriteria CreateEventFrameReferenceTypeSearch(AFReferenceType referenceType, AFEventFrame parent)
    {
      // Check paramaters.
      if ((referenceType == null) || (parent == null))
        return null;

      // Get the parent database.
      AFDatabase database = GetDatabase(parent);

      // Check database.
      if (database == null)
        return null;

      // Create an event frame search.
      AFEventFrameCriteria search = new AFEventFrameCriteria(database);

      // Set the search root.
      search.SearchRoot = parent;

      // Save the search parameters.
      search.ReferenceType = referenceType;  // Set the reference type search parameter.
      search.SearchByReferenceType = true;

      // Set the search hierarchy flag.
      search.SearchFullHierarchy = false;

      // Return the object.
      return search;
    }

    /// <summary>
    /// The owning element of the collection supplies the reference types. A collection not owned by
    /// an element returns an empty dictionary.
    /// </summary>
    internal static HybridDictionary GetReferenceTypes(AFElements elements)
    {
      // Create a dictionary.
      HybridDictionary dictionary = new HybridDictionary();

      // Check parameters.
      if (elements == null)
        return dictionary;

      // Get the parent element.
      AFElement parentElement = GetOwningObject(elements) as AFElement;

      // Check the parent element.
      if (parentElement == null)
        return dictionary;

      // Get the reference types.
      AFNamedCollectionList<AFReferenceType> referenceTypes = parentElement.GetReferenceTypes();

      if ((!AFValid(referenceTypes)) || (referenceTypes.Count <= 0))
        return dictionary;

      foreach (AFReferenceType referenceType in referenceTypes)
      {
        if (!AFValid(referenceType))
          continue;

        AFBaseSearchCriteria search = CreateElementReferenceTypeSearch(referenceType, parentElement);

        if (search != null)
          dictionary[referenceType] = search;
      }

      return dictionary;
    }

    internal static HybridDictionary GetReferenceTypes(IAFList elements, AFElement parentElement)
    {
      // Create a dictionary.
      HybridDictionary dictionary = new HybridDictionary();

      // Check parameters.
      if (elements == null)
        return dictionary;

      // Return dictionaries of elements and element templates that can have reference types.
      if ((elements.ItemIdentity != AFIdentity.Element) && (elements.ItemIdentity != AFIdentity.Model))
        return dictionary;

      if (parentElement == null)
        return dictionary;

      // Get the reference types.
      AFNamedCollectionList<AFReferenceType> referenceTypes = parentElement.GetReferenceTypes();

      if ((!AFValid(referenceTypes)) || (referenceTypes.Count <= 0))
        return dictionary;

      foreach (AFReferenceType referenceType in referenceTypes)
      {
        if (!AFValid(referenceType))
          continue;

        AFBaseSearchCriteria search = CreateElementReferenceTypeSearch(referenceType, parentElement);

        if (search != null)
          dictionary[referenceType] = search;
      }

      return dictionary;
    }

    internal static HybridDictionary GetReferenceTypes(IAFList eventFrames, AFEventFrame parentEventFrame)
    {
      // Create a dictionary.
      HybridDictionary dictionary = new HybridDictionary();

      // Check parameters.
      if (eventFrames == null)
        return dictionary;

      // Return dictionaries of event frames that can have reference types.
      if (eventFrames.ItemIdentity != AFIdentity.EventFrame)
        return dictionary;

      if (parentEventFrame == null)
        return dictionary;

      // Get the reference types.
      AFNamedCollectionList<AFReferenceType> referenceTypes = parentEventFrame.GetReferenceTypes();

      if ((!AFValid(referenceTypes)) || (referenceTypes.Count <= 0))
        return dictionary;

      foreach (AFReferenceType referenceType in referenceTypes)
      {
        if (!AFValid(referenceType))
          continue;

        AFBaseSearchCriteria search = CreateEventFrameReferenceTypeSearch(referenceType, parentEventFrame);

        if (search != null)
          dictionary[referenceType] = search;
      }

      return dictionary;
    }

    internal static HybridDictionary GetReferenceTypes(AFEventFrames eventFrames, out List<AFEventFrame> noReferenceTypes)
    {
      // The out list is created before any early return, so callers always receive a non-null
      // list, even for null input.
      noReferenceTypes = new List<AFEventFrame>();  // Create a list for the event frames to return.

      // Create a dictionary.
      HybridDictionary dictionary = new HybridDictionary();

      // Check parameters.
      if (eventFrames == null)
        return dictionary;

      // Get the parent event frame.
      AFEventFrame parentEventFrame = GetOwningObject(eventFrames) as AFEventFrame;

      // Check the parent event frame.
      if (parentEventFrame == null)
        return dictionary;

      foreach (AFEventFrame eventFrame in eventFrames)
      {
        if (!AFValid(eventFrame))
          continue;

        // Reference types are asked of the owning event frame for each child. A child with none is
        // added to noReferenceTypes, so the caller can show it separately.
        AFNamedCollectionList<AFReferenceType> referenceTypes = parentEventFrame.GetReferenceTypes(eventFrame);

        if (!AFValid(referenceTypes) || (referenceTypes.Count <= 0))
        {
          noReferenceTypes.Add(eventFrame);
          continue;
        }

        foreach (AFReferenceType referenceType in referenceTypes)
        {
          if (!AFValid(referenceType))
            continue;

          // Each reference type maps to one list that gathers every event frame that uses it. An
          // event frame with several reference types appears in several lists.
          if (dictionary.Contains(referenceType))
          {
            (dictionary[referenceType] as AFNamedCollectionList<AFEventFrame>).Add(eventFrame);  // Add the event frame to the existing object reference list.
          }
          else
          {
            // The new list gets the collection's parent, so its items keep the same owner as the
            // source collection.
            AFNamedCollectionList<AFEventFrame> efList = new AFNamedCollectionList<AFEventFrame>((AFObject)eventFrames.Parent);  // Create a list and assign the parent property.
            efList.Add(eventFrame);  // Add the event frame to the new reference list.
            dictionary[referenceType] = efList;  // Add the object reference list to the dictionary.
          }
        }
      }

      // Return the object.
      return dictionary;
    }

    /// <summary>
    /// Only reference types that name both a parent and a child template count. A type with either
    /// side open is ignored.
    /// </summary>
    internal static bool TemplateAppearsAsParentInSpecificReferenceType(AFElementTemplate template)
    {
      // Check parameters.
      if ((template != null) && (template.Database != null))
      {
        // Square through all the reference types looking for matches.
        foreach (AFReferenceType referenceType in template.Database.ReferenceTypes)
        {
          // Must explicitly declare one of the types.
          if ((referenceType.AllowedParentElementTemplate != null) && (referenceType.AllowedChildElementTemplate != null))
          {
            // Check if the template matches.
            if (template.IsTypeOf(referenceType.AllowedParentElementTemplate))
              return true;
          }
        }
      }

      // Did not find a match.
      return false;
    }

    internal static bool TemplateAppearsAsChildInSpecificReferenceType(AFElementTemplate template)
    {
      // Check parameters.
      if ((template != null) && (template.Database != null))
      {
        // Square through all the reference types looking for matches.
        foreach (AFReferenceType referenceType in template.Database.ReferenceTypes)
        {
          // Must explicitly declare one of the types.
          if ((referenceType.AllowedParentElementTemplate != null) && (referenceType.AllowedChildElementTemplate != null))
          {
            // Check if the template matches.
            if (template.IsTypeOf(referenceType.AllowedChildElementTemplate))
              return true;
          }
        }
      }

      // Did not find a match.
      return false;
    }

    /// <summary>
    /// Test if the input element is the specified type.
    /// </summary>
    /// <param name="template">The element object.</param>
    /// <param name="compareTo">The specified type.</param>
    /// <returns>True if the element is the specified type.</returns>
    internal static bool TemplatesAreTypeMatch(AFElementTemplate template, AFElementTemplate compareTo)
    {
      // Two null templates count as a match. A null template against a non-null one does not.
      if (template == null)
        return compareTo == null;

      return template.IsTypeOf(compareTo);
    }
  }
}
