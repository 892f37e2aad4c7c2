/*
 * Works out, for AF objects shown in the UI, which collection holds them, whether they may be
 * renamed, which category collection of their database applies, and which display unit of measure
 * an attribute has. Most methods first classify an object with GetIdentity into an AFIdentity
 * value. They then switch on that value and step up to a parent such as a PISystem, database,
 * element, template, model or UOM class. The object overload of GetOwningCollection and the
 * display-unit lookups swallow every exception and return null or an empty string; the identity
 * overload of GetOwningCollection, CanRename, the category lookups and GetSingularIdentity have no
 * catch. The display-unit path is a chain: GetDisplayUOMValue reads the element's extended
 * properties through GetUOMValue, which builds its key with GetDisplayUOMKey.
 */
using System;
using OSIsoft.AF.Collective;
using OSIsoft.AF.Search;

using System.Collections.Generic;

namespace OSIsoft.AF.UI
{
    public static partial class AFHelper
    {
        /// <summary>
        /// Returns the collection that holds the given object, found by classifying it with
        /// GetIdentity and stepping to the matching collection on its owner. For example, an
        /// element with a parent element yields that parent's Elements, while a root element yields
        /// its database's Elements. Any exception inside the switch is swallowed and leaves the
        /// result null, including a null reference from an as-cast that does not match the identity
        /// or from a missing owner.
        /// </summary>
        public static System.Collections.IList GetOwningCollection(object afobject)
        {
            // Invalid objects return null before GetIdentity is called.
            if (!AFValid(afobject))
            {
                return null;
            }
            System.Collections.IList retVal = null;
            try
            {
                // The identity decides which cast is tried below. If the actual type does not
                // match, the as-cast gives null, the next member access throws into the empty
                // catch, and null is returned.
                AFIdentity identity = GetIdentity(afobject);
                switch (identity)
                {
                    // For these two identities the owner comes from the helper's PISystems and
                    // PIServers members, not from anything reached through the object.
                    case AFIdentity.System:
                        retVal = PISystems;
                        break;

                    case AFIdentity.PIServer:
                        retVal = PIServers;
                        break;

                    case AFIdentity.Adjustment:
                        {
                            // An adjustment belongs to the Adjustments of the result it is
                            // attached to.
                            retVal = (afobject as Analysis.AFAdjustment).Result.Adjustments;
                            break;
                        }
                    case AFIdentity.AnalysisTemplate:
                        {
                            // A template with a target element lives in that target's
                            // AnalysisTemplates; otherwise the database-level collection is used.
                            // A failed cast leaves null without throwing.
                            Analysis.AFAnalysisTemplate temp = afobject as Analysis.AFAnalysisTemplate;
                            if (temp != null && temp.HasTarget)
                                retVal = temp.Target.AnalysisTemplates;
                            else if (temp != null)
                                retVal = temp.Database.AnalysisTemplates;
                            break;
                        }
                    case AFIdentity.AnalysisRule:
                        // Only rules with a parent resolve. A top-level rule, or an object that is
                        // not an AFAnalysisRule, returns null without an exception.
                        Analysis.AFAnalysisRule rule = afobject as Analysis.AFAnalysisRule;
                        if (rule != null && rule.Parent != null)
                        {
                            retVal = rule.Parent.AnalysisRules;
                        }
                        break;

                    case AFIdentity.Element:
                    case AFIdentity.Model:
                        {
                            // Element and Model share this branch and are both cast as AFElement:
                            // a child goes to its parent's Elements and a root to the database's
                            // Elements.
                            Asset.AFElement temp = afobject as Asset.AFElement;
                            if (temp.Parent != null)
                                retVal = temp.Parent.Elements;
                            else
                                retVal = temp.Database.Elements;
                        }
                        break;

                    case AFIdentity.Attribute:
                        {
                            // A nested attribute belongs to its parent attribute's Attributes; a
                            // top-level one belongs to its element's Attributes.
                            Asset.AFAttribute temp = afobject as Asset.AFAttribute;
                            if (temp.Parent != null)
                                retVal = temp.Parent.Attributes;
                            else
                                retVal = temp.Element.Attributes;
                        }
                        break;

                    case AFIdentity.AttributeTemplate:
                        {
                            // Same rule for templates: the parent attribute template first,
                            // otherwise the owning element template's collection.
                            Asset.AFAttributeTemplate temp = afobject as Asset.AFAttributeTemplate;
                            if (temp.Parent != null)
                                retVal = temp.Parent.AttributeTemplates;
                            else
                                retVal = temp.ElementTemplate.AttributeTemplates;
                        }
                        break;

                    // Category case statements
                    case AFIdentity.CategoryAnalysis:
                        // Each category identity selects a different category collection on the
                        // category's database; for example, an analysis category resolves to
                        // AnalysisCategories.
                        retVal = (afobject as AFCategory).Database.AnalysisCategories;
                        break;

                    case AFIdentity.CategoryAttribute:
                        retVal = (afobject as AFCategory).Database.AttributeCategories;
                        break;

                    case AFIdentity.CategoryElement:
                        retVal = (afobject as AFCategory).Database.ElementCategories;
                        break;

                    case AFIdentity.CategoryNotificationRule:
                        retVal = (afobject as AFCategory).Database.NotificationRuleCategories;
                        break;

                    case AFIdentity.CategoryReferenceType:
                        retVal = (afobject as AFCategory).Database.ReferenceTypeCategories;
                        break;

                    case AFIdentity.CategoryTable:
                        retVal = (afobject as AFCategory).Database.TableCategories;
                        break;

                    case AFIdentity.CollectiveMember:
                        // A collective member belongs to the Members of its collective.
                        retVal = (afobject as OSIsoft.AF.Collective.AFCollectiveMember).Collective.Members;
                        break;

                    case AFIdentity.Connection:
                        retVal = (afobject as Modeling.AFConnection).Model.Connections;
                        break;

                    case AFIdentity.Database:
                        // A database belongs to its PISystem's Databases.
                        retVal = (afobject as AFDatabase).PISystem.Databases;
                        break;

                    // Notification templates and notification rule templates are also cast as
                    // AFElementTemplate and resolve to the database's ElementTemplates, the same
                    // collection plain element templates use.
                    case AFIdentity.ElementTemplate:
                    case AFIdentity.NotificationTemplate:
                    case AFIdentity.NotificationRuleTemplate:
                        retVal = (afobject as Asset.AFElementTemplate).Database.ElementTemplates;
                        break;

                    case AFIdentity.EnumerationSet:
                        retVal = (afobject as Asset.AFEnumerationSet).Database.EnumerationSets;
                        break;

                    case AFIdentity.EnumerationValue:
                        // The owner of an enumeration value is its enumeration set, which is
                        // returned directly as the list.
                        retVal = (afobject as Asset.AFEnumerationValue).EnumerationSet;
                        break;

                    case AFIdentity.Layer:
                        retVal = (afobject as Modeling.AFLayer).Model.Layers;
                        break;

                    case AFIdentity.Library:
                        retVal = (afobject as AFLibrary).PISystem.Libraries;
                        break;

                    case AFIdentity.PlugInAnalysisRule:
                        // Each plug-in identity picks the PISystem collection for that plug-in
                        // kind; all four cast to the common AFPlugIn type.
                        retVal = (afobject as AFPlugIn).PISystem.AnalysisRulePlugIns;
                        break;

                    case AFIdentity.PlugInDataReference:
                        retVal = (afobject as AFPlugIn).PISystem.DataReferencePlugIns;
                        break;

                    case AFIdentity.PlugInDeliveryChannel:
                        retVal = (afobject as AFPlugIn).PISystem.DeliveryChannelPlugIns;
                        break;

                    case AFIdentity.PlugInTimeRule:
                        retVal = (afobject as AFPlugIn).PISystem.TimeRulePlugIns;
                        break;

                    case AFIdentity.Port:
                        {
                            // A port on an element goes to that element's Ports, and a port on a
                            // template goes to the template's Ports. A port with neither leaves
                            // the result null.
                            AF.Modeling.AFPort port = afobject as AF.Modeling.AFPort;
                            if (port.Element != null)
                                retVal = port.Element.Ports;
                            else if (port.ElementTemplate != null)
                                retVal = port.ElementTemplate.Ports;
                        }
                        break;

                    case AFIdentity.ReferenceType:
                        retVal = (afobject as Asset.AFReferenceType).Database.ReferenceTypes;
                        break;

                    case AFIdentity.Result:
                        // A result belongs to the Results of its case.
                        retVal = (afobject as Analysis.AFResult).Case.Results;
                        break;

                    case AFIdentity.SecurityIdentity:
                        retVal = (afobject as AFSecurityIdentity).PISystem.SecurityIdentities;
                        break;

                    case AFIdentity.SecurityMapping:
                        retVal = (afobject as AFSecurityMapping).PISystem.SecurityMappings;
                        break;

                    case AFIdentity.Table:
                        retVal = (afobject as Asset.AFTable).Database.Tables;
                        break;

                    case AFIdentity.TableConnection:
                        retVal = (afobject as Asset.AFTableConnection).Database.TableConnections;
                        break;

                    case AFIdentity.UOM:
                        // A unit belongs to its class's UOMs and a base class to its class's
                        // BaseClasses, while UOM classes and groups hang directly off the UOM
                        // database.
                        retVal = (afobject as UnitsOfMeasure.UOM).Class.UOMs;
                        break;

                    case AFIdentity.UOMBaseClass:
                        retVal = (afobject as UnitsOfMeasure.UOMBaseClass).Class.BaseClasses;
                        break;

                    case AFIdentity.UOMClass:
                        retVal = (afobject as UnitsOfMeasure.UOMClass).Database.UOMClasses;
                        break;

                    case AFIdentity.UOMGroup:
                        retVal = (afobject as UnitsOfMeasure.UOMGroup).Database.UOMGroups;
                        break;

                    // These identities have no owning collection here and return null on purpose,
                    // without falling into the list handling below.
                    case AFIdentity.None:
                    case AFIdentity.Category:
                    case AFIdentity.DataReference:
                    case AFIdentity.TimeRule:
                    case AFIdentity.Transfer:
                        break;

                    // An unrecognized identity is handled as a list when possible: a non-empty
                    // list is resolved through its first item. For example, a list of three
                    // sibling elements recurses on item 0 and yields their shared parent's
                    // Elements.
                    default:
                        {
                            if (afobject is System.Collections.IList)
                            {
                                retVal = afobject as System.Collections.IList;
                                // An empty list gives null because there is no item to recurse on.
                                if ((afobject as System.Collections.IList).Count <= 0)
                                {
                                    retVal = null;
                                }

                                // When IsAFListAndIsDeleted reports true, the recursion is skipped
                                // and the list itself is returned as its own owner.
                                if (retVal != null && !(IsAFListAndIsDeleted(retVal)))
                                {
                                    // Only item 0 is examined, so a list that mixes items from
                                    // different owners reports the owner of its first item.
                                    retVal = GetOwningCollection(retVal[0]);
                                }
                            }
                        }
                        break;
                }
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Given the identity of a child to be placed and a candidate parent, returns the container
        /// that child would go into. This is either a collection property of the parent, or the
        /// parent itself when the parent already is that collection. The return type is object
        /// because some cases return a non-list container such as an AFDatabase, a PISystem or a
        /// search object. A null parent, an identity not listed, or a parent of another type gives
        /// null, and because there is no catch, exceptions from property getters reach the caller.
        /// </summary>
        public static object GetOwningCollection(AFIdentity childIdentity, object parent)
        {
            object retVal = null;

            switch (childIdentity)
            {
                // Each case tests the parent from owning object down to the collection type
                // itself. For example, Attribute with an AFElement parent gives
                // element.Attributes, and with an AFAttributes parent gives that same collection
                // back.
                case AFIdentity.Adjustment:
                    if (parent is Analysis.AFResult)
                    {
                        retVal = (parent as Analysis.AFResult).Adjustments;
                    }
                    else if (parent is Analysis.AFAdjustments)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.Analysis:
                    // Analyses resolve to the database object itself, not to a collection on it.
                    if (parent is AFDatabase)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.AnalysisRule:
                    // When the parent is a database or a PISystem, analysis rules resolve to the
                    // PISystem's AnalysisRulePlugIns. Only an existing AFAnalysisRules collection
                    // is returned as given.
                    if (parent is AFDatabase)
                    {
                        retVal = (parent as AFDatabase).PISystem.AnalysisRulePlugIns;
                    }
                    else if (parent is PISystem)
                    {
                        retVal = (parent as PISystem).AnalysisRulePlugIns;
                    }
                    else if (parent is Analysis.AFAnalysisRules)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.AnalysisTemplate:
                    if (parent is AFDatabase)
                    {
                        retVal = (parent as AFDatabase).AnalysisTemplates;
                    }
                    else if (parent is Analysis.AFAnalysisTemplates)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.Attribute:
                    if (parent is Asset.AFElement)
                    {
                        retVal = (parent as Asset.AFElement).Attributes;
                    }
                    else if (parent is Asset.AFAttributes)
                    {
                        retVal = parent;
                    }
                    break;

                // This case matches both the singular AttributeTemplate and the plural
                // AttributeTemplates identities.
                case AFIdentity.AttributeTemplate:
                case AFIdentity.AttributeTemplates:
                    // Only an element template or an attribute-template collection is accepted; an
                    // AFAttributeTemplate parent yields null here.
                    if (parent is Asset.AFElementTemplate)
                    {
                        retVal = (parent as Asset.AFElementTemplate).AttributeTemplates;
                    }
                    else if (parent is Asset.AFAttributeTemplates)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.CategoryAnalysis:
                    // Each category identity accepts either a database, which yields its matching
                    // category collection, or any AFCategories, which is returned without checking
                    // which kind of category it holds.
                    if (parent is AFDatabase)
                    {
                        retVal = (parent as AFDatabase).AnalysisCategories;
                    }
                    else if (parent is AFCategories)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.CategoryAttribute:
                    if (parent is AFDatabase)
                    {
                        retVal = (parent as AFDatabase).AttributeCategories;
                    }
                    else if (parent is AFCategories)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.CategoryElement:
                    if (parent is AFDatabase)
                    {
                        retVal = (parent as AFDatabase).ElementCategories;
                    }
                    else if (parent is AFCategories)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.CategoryNotificationRule:
                    if (parent is AFDatabase)
                    {
                        retVal = (parent as AFDatabase).NotificationRuleCategories;
                    }
                    else if (parent is AFCategories)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.CategoryReferenceType:
                    if (parent is AFDatabase)
                    {
                        retVal = (parent as AFDatabase).ReferenceTypeCategories;
                    }
                    else if (parent is AFCategories)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.CategoryTable:
                    if (parent is AFDatabase)
                    {
                        retVal = (parent as AFDatabase).TableCategories;
                    }
                    else if (parent is AFCategories)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.Connection:
                    if (parent is Modeling.AFModel)
                    {
                        retVal = (parent as Modeling.AFModel).Connections;
                    }
                    else if (parent is Modeling.AFConnections)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.Database:
                    if (parent is PISystem)
                    {
                        retVal = (parent as PISystem).Databases;
                    }
                    else if (parent is AFDatabases)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.Element:
                    // Elements can go under a database root, under another element, or into an
                    // AFElements collection passed directly.
                    if (parent is AFDatabase)
                    {
                        retVal = (parent as AFDatabase).Elements;
                    }
                    else if (parent is Asset.AFElement)
                    {
                        retVal = (parent as Asset.AFElement).Elements;
                    }
                    else if (parent is Asset.AFElements)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.ElementTemplate:
                    if (parent is AFDatabase)
                    {
                        retVal = (parent as AFDatabase).ElementTemplates;
                    }
                    else if (parent is Asset.AFElementTemplates)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.EnumerationSet:
                    if (parent is AFDatabase)
                    {
                        retVal = (parent as AFDatabase).EnumerationSets;
                    }
                    else if (parent is Asset.AFEnumerationSets)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.EnumerationValue:
                    // Enumeration values go into the set itself; any other parent yields null.
                    if (parent is Asset.AFEnumerationSet)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.Layer:
                    if (parent is Modeling.AFModel)
                    {
                        retVal = (parent as Modeling.AFModel).Layers;
                    }
                    else if (parent is Modeling.AFLayers)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.Library:
                    if (parent is PISystem)
                    {
                        retVal = (parent as PISystem).Libraries;
                    }
                    else if (parent is AFLibraries)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.Model:
                    // Models go into an element's Elements. Unlike plain elements, a database
                    // parent is not accepted.
                    if (parent is Asset.AFElement)
                    {
                        retVal = (parent as Asset.AFElement).Elements;
                    }
                    else if (parent is Asset.AFElements)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.Notification:
                case AFIdentity.NotificationRule:
                    // Notifications and notification rules resolve to the database object itself.
                    if (parent is AFDatabase)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.NotificationContact:
                case AFIdentity.NotificationRuleSubscription:
                    // Contacts and rule subscriptions share the notification content's
                    // NotificationContacts.
                    if (parent is Notification.AFNotificationContent)
                    {
                        retVal = (parent as Notification.AFNotificationContent).NotificationContacts;
                    }
                    else if (parent is Notification.AFNotificationContacts)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.NotificationContactTemplate:
                    if (parent is PISystem)
                    {
                        retVal = (parent as PISystem).NotificationContactTemplates;
                    }
                    else if (parent is Notification.AFNotificationContactTemplates)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.NotificationContent:
                case AFIdentity.NotificationRuleSubscriber:
                    // Contents and rule subscribers share the notification's Contents.
                    if (parent is Notification.AFNotification)
                    {
                        retVal = (parent as Notification.AFNotification).Contents;
                    }
                    else if (parent is Notification.AFNotificationContents)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.NotificationTemplate:
                case AFIdentity.NotificationRuleTemplate:
                    // Both notification template kinds resolve to the database's ElementTemplates,
                    // the same target element templates use.
                    if (parent is AFDatabase)
                    {
                        retVal = (parent as AFDatabase).ElementTemplates;
                    }
                    else if (parent is Asset.AFElementTemplates)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.PlugInAnalysisRule:
                    // As with categories, the plug-in cases return any AFPlugIns collection
                    // unchanged, whatever plug-in kind it holds.
                    if (parent is PISystem)
                    {
                        retVal = (parent as PISystem).AnalysisRulePlugIns;
                    }
                    else if (parent is AFPlugIns)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.PlugInDataReference:
                    if (parent is PISystem)
                    {
                        retVal = (parent as PISystem).DataReferencePlugIns;
                    }
                    else if (parent is AFPlugIns)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.PlugInDeliveryChannel:
                    if (parent is PISystem)
                    {
                        retVal = (parent as PISystem).DeliveryChannelPlugIns;
                    }
                    else if (parent is AFPlugIns)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.PlugInTimeRule:
                    if (parent is PISystem)
                    {
                        retVal = (parent as PISystem).TimeRulePlugIns;
                    }
                    else if (parent is AFPlugIns)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.Port:
                    // Ports can be placed on an element, on an element template, or into an
                    // existing AFPorts collection.
                    if (parent is Asset.AFElement)
                    {
                        retVal = (parent as Asset.AFElement).Ports;
                    }
                    else if (parent is Asset.AFElementTemplate)
                    {
                        retVal = (parent as Asset.AFElementTemplate).Ports;
                    }
                    else if (parent is Modeling.AFPorts)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.ReferenceType:
                    if (parent is AFDatabase)
                    {
                        retVal = (parent as AFDatabase).ReferenceTypes;
                    }
                    else if (parent is Asset.AFReferenceTypes)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.Result:
                    if (parent is Analysis.AFCase)
                    {
                        retVal = (parent as Analysis.AFCase).Results;
                    }
                    else if (parent is Analysis.AFResults)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.System:
                    // A PISystem can only be placed into an existing PISystems collection.
                    if (parent is AF.PISystems)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.Table:
                    if (parent is AFDatabase)
                    {
                        retVal = (parent as AFDatabase).Tables;
                    }
                    else if (parent is Asset.AFTables)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.Transfer:
                    // Transfers and event frames resolve to the search object or the database,
                    // both returned unchanged.
                    if (parent is AFTransferSearch)
                    {
                        retVal = parent;
                    }
                    else if (parent is AFDatabase)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.EventFrame:
                    if (parent is AFEventFrameSearch)
                    {
                        retVal = parent;
                    }
                    else if (parent is AFDatabase)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.UOM:
                    // A unit can go into the UOM database's full list or into the list of a single
                    // UOM class.
                    if (parent is UnitsOfMeasure.UOMDatabase)
                    {
                        retVal = (parent as UnitsOfMeasure.UOMDatabase).UOMs;
                    }
                    else if (parent is UnitsOfMeasure.UOMClass)
                    {
                        retVal = (parent as UnitsOfMeasure.UOMClass).UOMs;
                    }
                    else if (parent is UnitsOfMeasure.UOMs)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.UOMBaseClass:
                    if (parent is UnitsOfMeasure.UOMClass)
                    {
                        retVal = (parent as UnitsOfMeasure.UOMClass).BaseClasses;
                    }
                    else if (parent is UnitsOfMeasure.UOMBaseClasses)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.UOMClass:
                    if (parent is UnitsOfMeasure.UOMDatabase)
                    {
                        retVal = (parent as UnitsOfMeasure.UOMDatabase).UOMClasses;
                    }
                    else if (parent is UnitsOfMeasure.UOMClasses)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.UOMDatabase:
                    // A UOM database resolves to the PISystem that owns it, returned as the
                    // container.
                    if (parent is PISystem)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.UOMGroup:
                    if (parent is UnitsOfMeasure.UOMDatabase)
                    {
                        retVal = (parent as UnitsOfMeasure.UOMDatabase).UOMGroups;
                    }
                    else if (parent is UnitsOfMeasure.UOMGroups)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.SecurityIdentity:
                    if (parent is PISystem)
                    {
                        retVal = (parent as PISystem).SecurityIdentities;
                    }
                    else if (parent is AFSecurityIdentities)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.SecurityMapping:
                    if (parent is PISystem)
                    {
                        retVal = (parent as PISystem).SecurityMappings;
                    }
                    else if (parent is AFSecurityMappings)
                    {
                        retVal = parent;
                    }
                    break;

                case AFIdentity.TableConnection:
                    if (parent is AFDatabase)
                    {
                        retVal = (parent as AFDatabase).TableConnections;
                    }
                    else if (parent is Asset.AFTableConnections)
                    {
                        retVal = parent;
                    }
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Decides whether the UI may offer rename. A chain of vetoes runs first; then named
        /// objects, searches not reserved for internal use, and list identities are allowed, and
        /// anything else is refused. The vetoes must stay ahead of the IAFNamedObject test, or any
        /// vetoed object that implements that interface would be reported as renamable.
        /// </summary>
        internal static bool CanRename(object afobject)
        {
            if (!AFValid(afobject))
                return false;

            // Security-read-only objects are refused whatever their type.
            if (IsSecurityReadOnly(afobject))
                return false;

            // Results, adjustments and collective members are never renamable.
            if ((afobject is Analysis.AFResult) || (afobject is Analysis.AFAdjustment))
                return false;

            if (afobject is OSIsoft.AF.Collective.AFCollectiveMember)
                return false;

            // Not renamable
            if (afobject is Asset.AFAttribute && (((Asset.AFAttribute)afobject).Template != null))
                return false;

            // A port defined by an element template cannot be renamed; a port with no
            // ElementTemplate goes on to the later checks.
            if (afobject is Modeling.AFPort && (((Modeling.AFPort)afobject).ElementTemplate != null))
                return false;

            // PI points are never renamable here.
            if (afobject is OSIsoft.AF.PI.PIPoint)
                return false;

            // Not renamable
            if (afobject is AFDatabase && IsConfigurationDatabase((AFDatabase)afobject))
                return false;


            // Renamable
            if (afobject is IAFNamedObject)
                return true;

            // Searches are renamable unless AFSearchBase.IsSpecialInternalUse flags them.
            if (afobject is AFSearchBase)
            {
                return !AFSearchBase.IsSpecialInternalUse(afobject);
            }

            // The remaining objects are renamable only when GetIdentity classifies them as IList
            // or List.
            AFIdentity identity = GetIdentity(afobject);
            if ((identity == AFIdentity.IList) || (identity == AFIdentity.List))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the extended-property key under which an attribute's display unit is stored:
        /// ksDisplayUOMPrefix followed by the attribute's name. Any two attributes with equal names
        /// therefore produce the same key. A null attribute, or an exception while reading the
        /// name, gives the empty string, which callers treat as no key.
        /// </summary>
        internal static string GetDisplayUOMKey(Asset.AFAttribute attribute)
        {
            string retVal = String.Empty;
            try
            {
                if (attribute != null)
                {
                    retVal = ksDisplayUOMPrefix + attribute.Name;
                }
            }
            catch (System.Exception)
            {
            }
            return retVal;
        }

        /// <summary>
        /// Reads the display-unit abbreviation stored for the attribute. It returns the empty
        /// string for a null dictionary, an invalid attribute, a value that is not a non-empty
        /// string, or any exception from the indexer, such as a missing key in a Dictionary.
        /// </summary>
        internal static string GetUOMValue(IDictionary<string, object> dictionary, Asset.AFAttribute attribute)
        {
            string retVal = string.Empty;
            try
            {
                if (dictionary != null && AFValid(attribute))
                {
                    string key = GetDisplayUOMKey(attribute);
                    if (!string.IsNullOrEmpty(key))
                    {
                        // The as-cast turns a value that is not a string into null instead of
                        // throwing, so such a value also gives the empty string.
                        string sKey = dictionary[key] as string;
                        if (!string.IsNullOrEmpty(sKey))
                        {
                            retVal = sKey;
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            return retVal;
        }

        /// <summary>
        /// Resolves the attribute's preferred display unit. The abbreviation is read from the
        /// owning element's ExtendedProperties and then looked up in the PISystem's UOM database.
        /// Any break along this chain returns null: a null element, dictionary, database or
        /// PISystem, an empty abbreviation, or any exception during the lookup.
        /// </summary>
        internal static UnitsOfMeasure.UOM GetDisplayUOMValue(Asset.AFAttribute attribute)
        {
            UnitsOfMeasure.UOM retUOM = null;
            try
            {
                if (AFValid(attribute))
                {
                    // The setting is stored on the element, not on the attribute, keyed by
                    // attribute name through GetDisplayUOMKey.
                    IDictionary<String, Object> dictionary = attribute.Element.ExtendedProperties;
                    if (dictionary != null)
                    {
                        string uomAbbvString = GetUOMValue(dictionary, attribute);
                        if (!string.IsNullOrEmpty(uomAbbvString))
                        {
                            AFDatabase database = attribute.Database;
                            if (database != null)
                            {
                                OSIsoft.AF.PISystem pi = database.PISystem;
                                if (pi != null)
                                {
                                    // The UOMs indexer is keyed by the abbreviation string read
                                    // above.
                                    UnitsOfMeasure.UOMs uoms = pi.UOMDatabase.UOMs;
                                    if (AFValid(uoms))
                                    {
                                        retUOM = uoms[uomAbbvString];
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {

            }
            // A unit that was found is still dropped if AFValid rejects it, so callers only need
            // to check for null.
            if (!AFValid(retUOM)) retUOM = null;
            return retUOM;
        }

        /// <summary>
        /// Finds the category collection that fits an object's kind within its database, or null
        /// when GetDatabase finds no database. For generic collection lists the identity from
        /// GetListIdentity is used instead, because the list's own identity matches no case in the
        /// mapping.
        /// </summary>
        internal static AFCategories GetDatabaseCategories(object afobject)
        {
            AFDatabase database = GetDatabase(afobject);
            if (database == null)
                return null;

            AFIdentity idn = GetIdentity(afobject);
            if (idn == AFIdentity.NamedCollectionList || idn == AFIdentity.CollectionList)
            {
                idn = GetListIdentity(afobject as IAFList);
            }

            return GetDatabaseCategories(database, idn);

        }
        /// <summary>
        /// Maps an identity, singular or plural, to one of the database's category collections.
        /// Analyses and analysis templates use AnalysisCategories. Elements, element and
        /// notification templates, models, ports, cases, notifications, notification rules,
        /// transfers, event frames and Category itself use ElementCategories. Attributes, attribute
        /// lists, attribute templates and results use AttributeCategories, and reference types and
        /// tables have their own. Any other identity, or a null database, returns null.
        /// </summary>
        internal static AFCategories GetDatabaseCategories(AFDatabase database, AFIdentity identity)
        {
            AFCategories retObj = null;

            if (database == null)
                return retObj;

            switch (identity)
            {
                case AFIdentity.AnalysisTemplate:
                case AFIdentity.AnalysisTemplates:
                    retObj = database.AnalysisCategories;
                    break;
                case AFIdentity.Analysis:
                case AFIdentity.Analyses:
                    retObj = database.AnalysisCategories;
                    break;
                case AFIdentity.Case:
                case AFIdentity.Cases:
                case AFIdentity.Category:
                case AFIdentity.Element:
                case AFIdentity.Elements:
                case AFIdentity.ElementTemplate:
                case AFIdentity.ElementTemplates:
                case AFIdentity.Model:
                case AFIdentity.Notification:
                case AFIdentity.Notifications:
                case AFIdentity.Port:
                case AFIdentity.Ports:
                case AFIdentity.Transfer:
                case AFIdentity.EventFrame:
                case AFIdentity.EventFrames:
                case AFIdentity.NotificationTemplate:
                case AFIdentity.NotificationRule:
                case AFIdentity.NotificationRuleTemplate:
                case AFIdentity.NotificationRules:
                    retObj = database.ElementCategories;
                    break;
                case AFIdentity.Attribute:
                case AFIdentity.Attributes:
                case AFIdentity.AttributeList:
                case AFIdentity.AttributeTemplate:
                case AFIdentity.AttributeTemplates:
                case AFIdentity.Result:
                case AFIdentity.Results:
                    retObj = database.AttributeCategories;
                    break;
                case AFIdentity.ReferenceType:
                case AFIdentity.ReferenceTypes:
                    retObj = database.ReferenceTypeCategories;
                    break;
                case AFIdentity.Table:
                case AFIdentity.Tables:
                    retObj = database.TableCategories;
                    break;
            }

            return retObj;
        }

        /// <summary>
        /// Reduces an object, or an identity value passed in boxed, to the identity of a single
        /// item. Null gives None, a boxed AFIdentity goes straight to the identity overload, and a
        /// collection list reports its ItemIdentity. Anything else is classified by GetIdentity and
        /// then passed to the identity overload.
        /// </summary>
        internal static AFIdentity GetSingularIdentity(object inObj)
        {
            if (inObj == null)
                return AFIdentity.None;

            if (inObj is AFIdentity)
            {
                return GetSingularIdentity((AFIdentity)inObj);
            }

            AFIdentity idn = GetIdentity(inObj);
            if (idn == AFIdentity.NamedCollectionList || idn == AFIdentity.CollectionList)
            {
                IAFList list = inObj as IAFList;
                if (list != null)
                // should never be null in this case, but add the check for safety
                {
                    // ItemIdentity is returned as it is, without passing through the identity
                    // overload.
                    return list.ItemIdentity;
                }
            }

            // Also reached when an object classified as a collection list is not an IAFList; in
            // that case the list identity itself is passed on.
            return GetSingularIdentity(idn);
        }
    }
}
