/*
 * Gathers static AF helper routines used by the UI. They cover a table that pairs element types
 * with the object classes that use them, and a dispatcher that turns an owner object and a
 * requested child identity into the matching child IList. They also include tests that classify
 * reference types, identities and refreshable objects, and builders for localized quality text and
 * file-safe case log names. Most methods return null, false or a default for null input instead of
 * throwing. The plug-in folder lookup feeds the notifications check, whose answer is kept in two
 * static fields after the first call.
 */
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Useful Functions regarding AF
    /// </summary>
    public static partial class AFHelper
    {
        /// <summary>
        /// Builds a new list on every call, so callers may change it freely. Each entry pairs an
        /// AFElementType with the instance class it applies to: six for AFElement (Any, Boundary,
        /// Flow, Measurement, Other, Node) and four for AFModel (Flow, Measurement, Other, Node).
        /// AFNotification, AFCase and AFEventFrame each get Other, and AFTransfer gets Transfer,
        /// making fourteen pairs in all.
        /// </summary>
        internal static List<InstanceAndElementType> GetElementAndInstanceTemplateTypes()
        {
            // Entries are added in a fixed order, grouped by instance class, and anything that
            // enumerates the list sees them in that order.
            List<InstanceAndElementType> dualtypes = new List<InstanceAndElementType>();

            // One variable is reused for every pair, but each Add stores the current reference
            // before temp is reassigned, so the list holds fourteen distinct objects.
            InstanceAndElementType temp = new InstanceAndElementType(AFElementType.Any, typeof(AFElement));
            dualtypes.Add(temp);

            temp = new InstanceAndElementType(AFElementType.Boundary, typeof(AFElement));
            dualtypes.Add(temp);

            temp = new InstanceAndElementType(AFElementType.Flow, typeof(AFElement));
            dualtypes.Add(temp);

            temp = new InstanceAndElementType(AFElementType.Measurement, typeof(AFElement));
            dualtypes.Add(temp);

            temp = new InstanceAndElementType(AFElementType.Other, typeof(AFElement));
            dualtypes.Add(temp);

            temp = new InstanceAndElementType(AFElementType.Node, typeof(AFElement));
            dualtypes.Add(temp);

            // From here on the pairs belong to AFModel, which has no Any or Boundary entry in this
            // table.
            temp = new InstanceAndElementType(AFElementType.Flow, typeof(AFModel));
            dualtypes.Add(temp);

            temp = new InstanceAndElementType(AFElementType.Measurement, typeof(AFModel));
            dualtypes.Add(temp);

            temp = new InstanceAndElementType(AFElementType.Other, typeof(AFModel));
            dualtypes.Add(temp);

            temp = new InstanceAndElementType(AFElementType.Node, typeof(AFModel));
            dualtypes.Add(temp);

            // Notifications, cases and event frames are paired only with the Other element type.
            temp = new InstanceAndElementType(AFElementType.Other, typeof(AFNotification));
            dualtypes.Add(temp);

            temp = new InstanceAndElementType(AFElementType.Other, typeof(AFCase));
            dualtypes.Add(temp);

            temp = new InstanceAndElementType(AFElementType.Other, typeof(AFEventFrame));
            dualtypes.Add(temp);

            // Transfer is paired only with AFTransfer, and AFTransfer appears with no other
            // element type.
            temp = new InstanceAndElementType(AFElementType.Transfer, typeof(AFTransfer));
            dualtypes.Add(temp);

            return dualtypes;
        }

        /// <summary>
        /// Returns an IAFList's parent
        /// </summary>
        /// <param name="afList">An IAFList containing the parent</param>
        /// <returns>The parent of the IAFList</returns>
        public static AFObject GetParent(IAFList afList)
        {
            // Only a list that AFValid accepts is asked for its Parent.
            if (AFValid(afList))
            {
                return afList.Parent;
            }

            // A rejected list and a list whose Parent is null both produce null, so callers cannot
            // tell those two cases apart from the result.
            return null;
        }

        /// <summary>
        /// Converts an AFValue's quality to string readout
        /// </summary>
        /// <param name="value">An AFValue with a Quality property</param>
        /// <returns>A localized string output for UI situations</returns>
        public static string QualityStatusString(AFValue value)
        {
            // The text is built in two stages: a base quality message chosen from the value's good
            // or questionable state, then optional suffixes for substitution and annotation, each
            // joined with the semicolon separator.
            string qualityString;
            // A null value is reported as bad quality rather than throwing; the suffix checks
            // below also guard against null, so null yields only the bad-quality message.
            if (value == null || !value.IsGood)
            {
                // A bad value whose payload is an AF enumeration value or a PI digital state gets
                // the system-state message instead of plain bad quality.
                if (value != null && (value.Value is AFEnumerationValue || PIDigitalStateWrapper.IsInstanceOfDigitalState(value.Value)))
                {
                    qualityString = Resources.MSG_SystemStateQuality;
                }
                else
                {
                    // Reached for null values and for bad values holding any other kind of
                    // payload.
                    qualityString = Resources.MSG_BadQuality;
                }
            }
            else
            {
                // Questionable is only consulted for good values, so a bad value that is also
                // questionable still reads as bad or system state.
                if (value.Questionable)
                {
                    qualityString = Resources.MSG_QuestionableQuality;
                }
                else
                {
                    qualityString = Resources.MSG_GoodQuality;
                }
            }
            // Suffixes stack in a fixed order. Example: a good, substituted and annotated value
            // yields the good message, separator, substituted message, separator, annotated
            // message.
            if (value != null && value.Substituted)
            {
                qualityString = qualityString + NonTranslatable.LABEL_SemicolonSeparator + Resources.MSG_SubstitutedQuality;
            }
            // Checked after the substitution suffix, so the annotation text comes last whenever
            // both flags are set.
            if (value != null && value.Annotated)
            {
                qualityString = qualityString + NonTranslatable.LABEL_SemicolonSeparator + Resources.MSG_AnnotatedQuality;
            }
            return qualityString;
        }

        /// <summary>
        /// Returns the standard weak reference from the provided database
        /// </summary>
        /// <param name="database">The database containing the standard weak reference</param>
        /// <returns>The standard weak reference</returns>
        public static AFReferenceType StandardWeakReference(AFDatabase database)
        {
            // A null database gives null instead of an exception. Otherwise the reference type is
            // looked up by its standard name in the database's ReferenceTypes collection.
            if (database == null)
            {
                return null;
            }
            return database.ReferenceTypes[AFHelper.ksStandardWeakReferenceName];
        }

        /// <summary>
        /// Returns the standard parent child reference from the provided database
        /// </summary>
        /// <param name="database">The database containing the standard parent child reference</param>
        /// <returns>The standard parent child reference</returns>
        public static AFReferenceType StandardParentChild(AFDatabase database)
        {
            // Same pattern as StandardWeakReference, using the parent-child name constant.
            if (database == null)
            {
                return null;
            }
            return database.ReferenceTypes[AFHelper.ksStandardParentChildName];
        }

        /// <summary>
        /// Returns the standard composition from the provided database
        /// </summary>
        /// <param name="database">The database containing the standard composition</param>
        /// <returns>The standard composition</returns>
        public static AFReferenceType StandardComposition(AFDatabase database)
        {
            // Same pattern again, using the composition name constant.
            if (database == null)
            {
                return null;
            }
            return database.ReferenceTypes[AFHelper.ksStandardCompositionName];
        }

        /// <summary>
        /// Determines whether the input type is one of the reference types which are standard within the AF SDK
        /// </summary>
        /// <param name="type">The AFReferenceType to test</param>
        /// <returns>True if of the three standard reference types in the AF SDK, false if not</returns>
        public static bool IsStandardReferenceType(AFReferenceType type)
        {
            // Null counts as non-standard.
            if (type == null)
            {
                return false;
            }
            string typename = type.Name;
            // Only the name is compared, ignoring case, against the three standard names. Any
            // reference type with one of those names in any casing is reported as standard,
            // whichever database it belongs to.
            return (string.Equals(ksStandardCompositionName, typename, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(ksStandardWeakReferenceName, typename, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(ksStandardParentChildName, typename, StringComparison.OrdinalIgnoreCase)
                );
        }

        /// <summary>
        /// Fixed at true, so IsLinkIdentity currently accepts event frames. If it returned false,
        /// that method would differ from IsPasteReferenceIdentity, which admits event frames
        /// without consulting this flag.
        /// </summary>
        internal static bool IncludeEventFrameAsLink
        {
            get { return true; }
        }

        /// <summary>
        /// Determines whether the input type is one which is capable of being linked to.
        /// </summary>
        /// <param name="identity">The AFIdentity to test</param>
        /// <returns>True if the input AFIdentity can be a link, false if not</returns>
        public static bool IsLinkIdentity(AFIdentity identity)
        {
            // Elements and models are always linkable. Every other identity except event frames
            // falls through to a false result.
            switch (identity)
            {
                case AFIdentity.Element:
                case AFIdentity.Model:
                    return true; // link
            }
            // Event frames are linkable only while IncludeEventFrameAsLink is true.
            return IncludeEventFrameAsLink && identity == AFIdentity.EventFrame;
        }

        /// <summary>
        /// Determines whether the input type is one which is capable of having a reference being pasted.
        /// </summary>
        /// <param name="identity">The AFIdentity to test</param>
        /// <returns>True if the input AFIdentity can have a reference pasted into, false if not</returns>
        public static bool IsPasteReferenceIdentity(AFIdentity identity)
        {
            // Accepts the same three identities that IsLinkIdentity accepts today, but without the
            // flag, so event frames remain pasteable targets even if event-frame linking is turned
            // off.
            switch (identity)
            {
                case AFIdentity.Element:
                case AFIdentity.Model:
                    return true; // link
            }
            // Any identity other than Element, Model or EventFrame returns false.
            return identity == AFIdentity.EventFrame;
        }

        /// <summary>
        /// Returns an IList containing all objects of a single type from the owning object
        /// </summary>
        /// <param name="collectionOwner">The owner of the collection</param>
        /// <param name="collectionIdentity">The collection identity to retrieve</param>
        /// <returns>An IList containing all the objects of that type.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Long if statement needed for logic.")]
        public static IList GetCollection(object collectionOwner, AFIdentity collectionIdentity)
        {
            // Stays null unless a matching branch below assigns it. An unknown owner identity, an
            // unsupported requested identity, or an owner that does not implement IList all yield
            // null, so callers must check for null.
            IList collection = null;
            // Dispatch is on the owner's identity as reported by GetIdentity, and two patterns
            // repeat. Plural owners such as Attributes or Tables are themselves the list and are
            // returned only when the requested identity is their item kind. Singular owners are
            // cast to their AF class, and one of their child collection properties is returned.
            // The casts assume the reported identity matches the runtime type; a mismatch throws
            // InvalidCastException.
            switch (AFHelper.GetIdentity(collectionOwner))
            {
                case AFIdentity.Adjustments:
                    if (collectionIdentity == AFIdentity.Adjustment)
                    {
                        // The as-cast yields null rather than throwing when the owner does not
                        // implement IList.
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.Analyses:
                    if (collectionIdentity == AFIdentity.Analysis)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.Analysis:
                    // An analysis exposes only its categories here; any other requested identity
                    // leaves the result null.
                    if (collectionIdentity == AFIdentity.CategoryAnalysis)
                    {
                        collection = ((AFAnalysis)collectionOwner).Categories;
                    }
                    break;
                case AFIdentity.AnalysisRules:
                    if (collectionIdentity == AFIdentity.AnalysisRule)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.AnalysisTemplate:
                    if (collectionIdentity == AFIdentity.CategoryAnalysis)
                    {
                        collection = ((AFAnalysisTemplate)collectionOwner).Categories;
                    }
                    break;
                case AFIdentity.AnalysisTemplates:
                    if (collectionIdentity == AFIdentity.AnalysisTemplate)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.Attribute:
                    if (collectionIdentity == AFIdentity.CategoryAttribute)
                    {
                        collection = ((AFAttribute)collectionOwner).Categories;
                    }
                    break;
                case AFIdentity.AttributeTemplate:
                    if (collectionIdentity == AFIdentity.CategoryAttribute)
                    {
                        collection = ((AFAttributeTemplate)collectionOwner).Categories;
                    }
                    break;
                case AFIdentity.AttributeTemplates:
                    if (collectionIdentity == AFIdentity.AttributeTemplate)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.Attributes:
                    if (collectionIdentity == AFIdentity.Attribute)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.BaseElement:
                    // A base element can return its categories, attributes or ports. The requested
                    // identity is tested in that order and the first match wins.
                    if (collectionIdentity == AFIdentity.CategoryElement)
                    {
                        collection = ((AFBaseElement)collectionOwner).Categories;
                    }
                    else if (collectionIdentity == AFIdentity.Attribute)
                    {
                        collection = ((AFBaseElement)collectionOwner).Attributes;
                    }
                    else if (collectionIdentity == AFIdentity.Port)
                    {
                        collection = ((AFBaseElement)collectionOwner).Ports;
                    }
                    break;
                case AFIdentity.BaseElements:
                    // The whole base-element list is returned for any of four element-like
                    // identities. A request for transfers or models gets the unfiltered mixed
                    // list, not only items of that kind.
                    if (collectionIdentity == AFIdentity.BaseElement
                        || collectionIdentity == AFIdentity.Element
                        || collectionIdentity == AFIdentity.Model
                        || collectionIdentity == AFIdentity.Transfer)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.Case:
                    // For a case, the element-like identities all map to its Elements collection,
                    // while results, connections and layers each have their own property.
                    if (collectionIdentity == AFIdentity.BaseElement
                        || collectionIdentity == AFIdentity.Element
                        || collectionIdentity == AFIdentity.Model
                        || collectionIdentity == AFIdentity.Transfer)
                    {
                        collection = ((AFCase)collectionOwner).Elements;
                    }
                    else if (collectionIdentity == AFIdentity.Result)
                    {
                        collection = ((AFCase)collectionOwner).Results;
                    }
                    else if (collectionIdentity == AFIdentity.Connection)
                    {
                        collection = ((AFCase)collectionOwner).Connections;
                    }
                    else if (collectionIdentity == AFIdentity.Layer)
                    {
                        collection = ((AFCase)collectionOwner).Layers;
                    }
                    break;
                case AFIdentity.CategoriesAnalysis:
                    if (collectionIdentity == AFIdentity.CategoryAnalysis)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.CategoriesAttribute:
                    if (collectionIdentity == AFIdentity.CategoryAttribute)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.CategoriesElement:
                    if (collectionIdentity == AFIdentity.CategoryElement)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.NotificationCategories:
                    if (collectionIdentity == AFIdentity.NotificationCategory)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.CategoriesReferenceType:
                    if (collectionIdentity == AFIdentity.CategoryReferenceType)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.CategoriesTable:
                    if (collectionIdentity == AFIdentity.CategoryTable)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.Connections:
                    if (collectionIdentity == AFIdentity.Connection)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.Database:
                    // Transfer is not among the element identities for a database, so asking a
                    // database for transfers returns null. A case or model returns its Elements
                    // for the same request.
                    if (collectionIdentity == AFIdentity.BaseElement
                        || collectionIdentity == AFIdentity.Element
                        || collectionIdentity == AFIdentity.Model)
                    {
                        collection = ((AFDatabase)collectionOwner).Elements;
                    }
                    else if (collectionIdentity == AFIdentity.CategoryAnalysis)
                    {
                        collection = ((AFDatabase)collectionOwner).AnalysisCategories;
                    }
                    else if (collectionIdentity == AFIdentity.CategoryAttribute)
                    {
                        collection = ((AFDatabase)collectionOwner).AttributeCategories;
                    }
                    else if (collectionIdentity == AFIdentity.CategoryElement)
                    {
                        collection = ((AFDatabase)collectionOwner).ElementCategories;
                    }
                    else if (collectionIdentity == AFIdentity.NotificationCategory)
                    {
                        // NotificationCategory is served from the database's notification rule
                        // categories collection.
                        collection = ((AFDatabase)collectionOwner).NotificationRuleCategories;
                    }
                    else if (collectionIdentity == AFIdentity.CategoryReferenceType)
                    {
                        collection = ((AFDatabase)collectionOwner).ReferenceTypeCategories;
                    }
                    else if (collectionIdentity == AFIdentity.CategoryTable)
                    {
                        collection = ((AFDatabase)collectionOwner).TableCategories;
                    }
                    else if (collectionIdentity == AFIdentity.AnalysisTemplate)
                    {
                        collection = ((AFDatabase)collectionOwner).AnalysisTemplates;
                    }
                    else if (collectionIdentity == AFIdentity.ElementTemplate)
                    {
                        collection = ((AFDatabase)collectionOwner).ElementTemplates;
                    }
                    else if (collectionIdentity == AFIdentity.Table)
                    {
                        collection = ((AFDatabase)collectionOwner).Tables;
                    }
                    else if (collectionIdentity == AFIdentity.TableConnection)
                    {
                        collection = ((AFDatabase)collectionOwner).TableConnections;
                    }
                    else if (collectionIdentity == AFIdentity.ReferenceType)
                    {
                        collection = ((AFDatabase)collectionOwner).ReferenceTypes;
                    }
                    else if (collectionIdentity == AFIdentity.EventFrameTemplate)
                    {
                        collection = ((AFDatabase)collectionOwner).ElementTemplates;
                    }
                    break;
                case AFIdentity.Databases:
                    if (collectionIdentity == AFIdentity.Database)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.Element:
                    // An element answers element-like requests with its child Elements, not with
                    // itself.
                    if (collectionIdentity == AFIdentity.BaseElement
                        || collectionIdentity == AFIdentity.Element
                        || collectionIdentity == AFIdentity.Model)
                    {
                        collection = ((AFElement)collectionOwner).Elements;
                    }
                    else if (collectionIdentity == AFIdentity.Attribute)
                    {
                        collection = ((AFElement)collectionOwner).Attributes;
                    }
                    else if (collectionIdentity == AFIdentity.CategoryElement)
                    {
                        collection = ((AFElement)collectionOwner).Categories;
                    }
                    else if (collectionIdentity == AFIdentity.Port)
                    {
                        collection = ((AFElement)collectionOwner).Ports;
                    }
                    break;
                case AFIdentity.ElementTemplate:
                // Three template identities share one branch and are all cast to
                // AFElementTemplate, so their owner objects must be of that class or the cast
                // throws.
                case AFIdentity.EventFrameTemplate:
                case AFIdentity.NotificationRuleTemplate:
                    if (collectionIdentity == AFIdentity.AttributeTemplate)
                    {
                        collection = ((AFElementTemplate)collectionOwner).AttributeTemplates;
                    }
                    else if (collectionIdentity == AFIdentity.CategoryElement)
                    {
                        collection = ((AFElementTemplate)collectionOwner).Categories;
                    }
                    else if (collectionIdentity == AFIdentity.Port)
                    {
                        collection = ((AFElementTemplate)collectionOwner).Ports;
                    }
                    break;
                case AFIdentity.ElementTemplates:
                    if (collectionIdentity == AFIdentity.ElementTemplate)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.Elements:
                    // Unlike a BaseElements owner, an Elements owner is not returned for a
                    // BaseElement request.
                    if (collectionIdentity == AFIdentity.Element
                        || collectionIdentity == AFIdentity.Model
                        || collectionIdentity == AFIdentity.Transfer)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.EnumerationSet:
                    if (collectionIdentity == AFIdentity.EnumerationValue)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.EnumerationSets:
                    if (collectionIdentity == AFIdentity.EnumerationSet)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.EventFrame:
                    // Requesting EventFrame from an event frame returns its child event frames.
                    if (collectionIdentity == AFIdentity.EventFrame)
                    {
                        collection = ((AFEventFrame)collectionOwner).EventFrames;
                    }
                    else if (collectionIdentity == AFIdentity.Attribute)
                    {
                        collection = ((AFEventFrame)collectionOwner).Attributes;
                    }
                    else if (collectionIdentity == AFIdentity.CategoryElement)
                    {
                        collection = ((AFEventFrame)collectionOwner).Categories;
                    }
                    else if (collectionIdentity == AFIdentity.Port)
                    {
                        collection = ((AFEventFrame)collectionOwner).Ports;
                    }
                    break;
                case AFIdentity.EventFrames:
                    if (collectionIdentity == AFIdentity.EventFrame)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.Layer:
                    if (collectionIdentity == AFIdentity.BaseElement
                        || collectionIdentity == AFIdentity.Element
                        || collectionIdentity == AFIdentity.Model)
                    {
                        // A layer returns its Elements for element-like requests, but a Transfer
                        // request gets null here.
                        collection = ((AFLayer)collectionOwner).Elements;
                    }
                    break;
                case AFIdentity.Layers:
                    if (collectionIdentity == AFIdentity.Layer)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.Links:
                    if (collectionIdentity == AFIdentity.Link)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.Model:
                    if (collectionIdentity == AFIdentity.BaseElement
                        || collectionIdentity == AFIdentity.Element
                        || collectionIdentity == AFIdentity.Model
                        || collectionIdentity == AFIdentity.Transfer)
                    {
                        // The model is viewed as an AFElement to read Elements, the same property
                        // the element branch uses.
                        collection = ((AFElement)(AFModel)collectionOwner).Elements;
                    }
                    else if (collectionIdentity == AFIdentity.Layer)
                    {
                        collection = ((AFModel)collectionOwner).Layers;
                    }
                    else if (collectionIdentity == AFIdentity.Connection)
                    {
                        collection = ((AFModel)collectionOwner).Connections;
                    }
                    break;
                case AFIdentity.Notification:
                // Notification and NotificationRule share a branch and are both cast to
                // AFNotification; only their categories are exposed.
                case AFIdentity.NotificationRule:
                    if (collectionIdentity == AFIdentity.CategoryElement)
                    {
                        collection = ((AFNotification)collectionOwner).Categories;
                    }
                    break;
                case AFIdentity.NotificationContact:
                // A contact reference is cast to AFNotificationContact as well and answers with
                // its nested contacts.
                case AFIdentity.NotificationContactReference:
                    if (collectionIdentity == AFIdentity.NotificationContact)
                    {
                        collection = ((AFNotificationContact)collectionOwner).NotificationContacts;
                    }
                    break;
                case AFIdentity.NotificationContactTemplate:
                    // A contact template lists nested contact templates of the same identity.
                    if (collectionIdentity == AFIdentity.NotificationContactTemplate)
                    {
                        collection = ((AFNotificationContactTemplate)collectionOwner).NotificationContactTemplates;
                    }
                    break;
                case AFIdentity.NotificationContactTemplates:
                    if (collectionIdentity == AFIdentity.NotificationContactTemplate)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.NotificationContacts:
                    if (collectionIdentity == AFIdentity.NotificationContact)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.NotificationRuleSubscriber:
                    // Here the owner identity equals the requested identity. The owner is returned
                    // as the list only if it implements IList.
                    if (collectionIdentity == AFIdentity.NotificationRuleSubscriber)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.NotificationContent:
                case AFIdentity.NotificationContentTemplate:
                    if (collectionIdentity == AFIdentity.NotificationContact)
                    {
                        // Content and content templates are both cast to AFNotificationContent and
                        // return their contacts.
                        collection = ((AFNotificationContent)collectionOwner).NotificationContacts;
                    }
                    break;
                case AFIdentity.NotificationContents:
                case AFIdentity.NotificationContentTemplates:
                    // Content and content-template list owners accept either item identity, so a
                    // contents list can be returned for a template request and the reverse.
                    if (collectionIdentity == AFIdentity.NotificationContent
                        || collectionIdentity == AFIdentity.NotificationContentTemplate)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.Notifications:
                case AFIdentity.NotificationRules:
                    // Both notification list identities answer only requests for Notification
                    // items.
                    if (collectionIdentity == AFIdentity.Notification)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.Annotations:
                    if (collectionIdentity == AFIdentity.Annotation)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.Parameters:
                    if (collectionIdentity == AFIdentity.Parameter)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.PlugIns:
                    if (collectionIdentity == AFIdentity.PlugIn)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.Points:
                    if (collectionIdentity == AFIdentity.Point)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.PIPointCollection:
                    if (collectionIdentity == AFIdentity.PIPoint)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.Port:
                    if (collectionIdentity == AFIdentity.CategoryElement)
                    {
                        // For a port, a category request returns the element categories the port
                        // allows, not categories assigned to the port itself.
                        collection = ((AFPort)collectionOwner).AllowedElementCategories;
                    }
                    break;
                case AFIdentity.PortDefinition:
                    if (collectionIdentity == AFIdentity.PortDefinition)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.ReferenceType:
                    if (collectionIdentity == AFIdentity.CategoryReferenceType)
                    {
                        collection = ((AFReferenceType)collectionOwner).Categories;
                    }
                    break;
                case AFIdentity.ReferenceTypes:
                    if (collectionIdentity == AFIdentity.ReferenceType)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.Result:
                    if (collectionIdentity == AFIdentity.Adjustment)
                    {
                        // A result exposes only its adjustments.
                        collection = ((AFResult)collectionOwner).Adjustments;
                    }
                    break;
                case AFIdentity.Results:
                    if (collectionIdentity == AFIdentity.Result)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.SecurityIdentities:
                    if (collectionIdentity == AFIdentity.SecurityIdentity)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.SecurityMappings:
                    if (collectionIdentity == AFIdentity.SecurityMapping)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.System:
                    if (collectionIdentity == AFIdentity.Database)
                    {
                        // A PI system answers only for its databases.
                        collection = ((PISystem)collectionOwner).Databases;
                    }
                    break;
                case AFIdentity.Systems:
                    if (collectionIdentity == AFIdentity.System)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.Table:
                    if (collectionIdentity == AFIdentity.CategoryTable)
                    {
                        collection = ((AFTable)collectionOwner).Categories;
                    }
                    break;
                case AFIdentity.Tables:
                    if (collectionIdentity == AFIdentity.Table)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.TableConnections:
                    if (collectionIdentity == AFIdentity.TableConnection)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.TimeRule:
                    // Same self-identity pattern as the rule subscriber branch: the owner is
                    // returned if it implements IList.
                    if (collectionIdentity == AFIdentity.TimeRule)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.Transfer:
                    if (collectionIdentity == AFIdentity.Attribute)
                    {
                        // Transfers expose attributes, categories and ports but never child
                        // elements.
                        collection = ((AFTransfer)collectionOwner).Attributes;
                    }
                    else if (collectionIdentity == AFIdentity.CategoryElement)
                    {
                        collection = ((AFTransfer)collectionOwner).Categories;
                    }
                    else if (collectionIdentity == AFIdentity.Port)
                    {
                        collection = ((AFTransfer)collectionOwner).Ports;
                    }
                    break;
                case AFIdentity.UOMGroupings:
                    if (collectionIdentity == AFIdentity.UOMGrouping)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.UOMClasses:
                    if (collectionIdentity == AFIdentity.UOMClass)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.UOMDatabase:
                    if (collectionIdentity == AFIdentity.UOM)
                    {
                        // The units database returns either its UOMs or its UOM classes; groupings
                        // are only returned from a UOMGroupings owner.
                        collection = ((UnitsOfMeasure.UOMDatabase)collectionOwner).UOMs;
                    }
                    else if (collectionIdentity == AFIdentity.UOMClass)
                    {
                        collection = ((UnitsOfMeasure.UOMDatabase)collectionOwner).UOMClasses;
                    }
                    break;
                case AFIdentity.UOMs:
                    if (collectionIdentity == AFIdentity.UOM)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
                case AFIdentity.NotificationResendSchedules:
                    if (collectionIdentity == AFIdentity.NotificationResendSchedule)
                    {
                        collection = collectionOwner as IList;
                    }
                    break;
            }
            // Any identity pair not handled above reaches this point with collection still null.
            return collection;
        }

        internal static bool DatabasesEqual(object obj1, object obj2)
        {
            // Each object is mapped to its owning database with GetDatabase, and object.Equals
            // then compares the two results.
            AFDatabase db1 = GetDatabase(obj1);
            AFDatabase db2 = GetDatabase(obj2);

            // object.Equals returns true when both lookups return null, so two objects without a
            // database count as equal; if only one is null, the result is false.
            return object.Equals(db1, db2);
        }

        /// <summary>
        /// Determines whether the input AF object is one which can be refreshed by calling their RefreshObject command
        /// </summary>
        /// <param name="afobject">The object to test</param>
        /// <returns>True if the object can be refreshed, false if it cannot</returns>
        public static bool IsRefreshableObject(object afobject)
        {
            // Null is not refreshable.
            if (afobject == null)
            {
                return false;
            }
            // Any IAFTransactable counts, and so do PISystem and AFDatabase. Every other object
            // returns false.
            if (afobject is IAFTransactable)
            {
                return true;
            }
            if (afobject is PISystem)
            {
                return true;
            }
            if (afobject is AFDatabase)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts DateTime to a user-friendly filename format
        /// </summary>
        /// <param name="time">The time you want converted</param>
        /// <returns>A string representation of the time in a file-safe format</returns>
        public static string GetTimeFileName(DateTime time)
        {
            // The format yields twelve digits with no separators, two each for year, month, day,
            // hour, minute and second. The hh specifier is the hour on a 12-hour clock, 01 to 12.
            // Invariant culture keeps the output the same under every UI culture.
            return time.ToString("yyMMddhhmmss", CultureInfo.InvariantCulture);  //LOCALIZATION: Format is Not Translatable
        }

        /// <summary>
        /// Returns a user-friendly filename string for a AFCase
        /// </summary>
        /// <param name="theCase">The AFCase you need a name for</param>
        /// <returns>A string representation of the AFCase's name</returns>
        public static string GetCaseLogFileName(AFCase theCase)
        {
            // This localized default name is returned unchanged for a null case.
            string logFileName = Resources.LABEL_DefaultCaseLogFileName;

            if (theCase != null)
            {
                string caseNameString = string.Empty;
                // A case whose name equals its ID text, ignoring letter case, is treated as
                // unnamed. The name part is then left out and the time range stands alone.
                if (!string.Equals(theCase.Name, theCase.ID.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    caseNameString = theCase.Name;
                }

                string targetNameString = string.Empty;
                // A target name is added only when the case has both an analysis and a target.
                if (theCase.Analysis != null && theCase.Target != null)
                {
                    targetNameString = AFHelper.GetName(theCase.Target);
                }

                StringBuilder nameString = new StringBuilder();
                if (!string.IsNullOrEmpty(targetNameString))
                {
                    // The target part, when present, comes first, ahead of the case name or time
                    // range.
                    nameString.AppendFormat(NonTranslatable.FMT_CaseLogTargetName, targetNameString);
                }

                // Start and end are converted to local time before formatting, so the digits
                // follow the machine's clock rather than UTC.
                string startTimeString = GetTimeFileName(theCase.StartTime.LocalTime);
                string endTimeString = GetTimeFileName(theCase.EndTime.LocalTime);
                // The range string is built even for named cases, because the case-name format
                // below embeds it.
                string timerangeString = String.Format(CultureInfo.CurrentCulture, NonTranslatable.FMT_CaseLogTimeRange, startTimeString, endTimeString);

                // Named cases get name and range through one format string, while unnamed cases
                // append only the range.
                if (!string.IsNullOrEmpty(caseNameString))
                {
                    nameString.AppendFormat(NonTranslatable.FMT_CaseLogCaseName, caseNameString, timerangeString);
                }
                else
                {
                    nameString.Append(timerangeString);
                }
                logFileName = nameString.ToString();

                // Every character the platform forbids in file names is replaced with an
                // underscore. For example, a target name containing a backslash ends up with an
                // underscore in that position, so case and target names cannot add extra path
                // segments.
                char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
                if (invalidChars != null)
                {
                    foreach (char c in invalidChars)
                    {
                        logFileName = logFileName.Replace(c, '_');
                    }
                }
            }
            return logFileName;
        }

        /// <summary>
        /// Strips the analysis target name from an analysis output name to give a friendly name such as for graphs
        /// </summary>
        /// <param name="theAnalysis">The AFAnalysis for which a friendly name string is being generated</param>
        /// <param name="fullName">The full name of the analysis</param>
        /// <returns>A string containing the short friendly name of the analysis</returns>
        public static string StripAnalysisNamePrefix(AFAnalysis theAnalysis, string fullName)
        {
            // Stays empty unless the analysis target is an AFModel, in which case the prefix is
            // the model name followed by two colons.
            string namePrefix = string.Empty;

            // An analysis that AFValid rejects leaves the name untouched.
            if (!AFValid(theAnalysis))
            {
                return fullName;
            }

            if (theAnalysis != null && theAnalysis.Target != null)
            {
                // Only model targets produce a prefix; an element or other target leaves
                // namePrefix empty, and fullName is returned as is.
                AFModel targetModel = theAnalysis.Target as AFModel;
                if (targetModel != null)
                {
                    namePrefix = targetModel.Name + "::";
                }
            }
            // Example: target model Pump and fullName Pump::Flow gives Flow. The StartsWith test
            // uses the current culture, and Replace then removes every occurrence of the prefix,
            // not only the leading one.
            if (namePrefix != string.Empty && fullName.StartsWith(namePrefix, StringComparison.CurrentCulture))
            {
                return fullName.Replace(namePrefix, string.Empty);
            }
            return fullName;
        }

        /// <summary>
        /// Tries three locations in order and keeps the first non-empty one that exists: the AF
        /// Explorer registry setting, an environment variable with the same setting name, then the
        /// folder of the running executable. An empty string means no usable folder was found.
        /// </summary>
        internal static string GetAFExplorerPlugInPath()
        {
            string plugInPath = string.Empty;
            try
            {
                //first from the registry setting
                plugInPath = UserSettings.GetAFExplorerRegistryString(UserSettings.PlugInPath, string.Empty);
                // A registry value that is empty or points to a missing folder is ignored and the
                // environment variable is tried next.
                if (string.IsNullOrEmpty(plugInPath) || !Directory.Exists(plugInPath))
                {
                    //then from the environment variable
                    plugInPath = Environment.GetEnvironmentVariable(UserSettings.PlugInPath);
                    if (string.IsNullOrEmpty(plugInPath) || !Directory.Exists(plugInPath))
                    {
                        //fallback to the application folder
                        plugInPath = Path.GetDirectoryName(Application.ExecutablePath);
                    }
                }
                // Re-checks the chosen path so the executable's folder is also returned only if it
                // exists.
                if (!string.IsNullOrEmpty(plugInPath) && !Directory.Exists(plugInPath))
                {
                    plugInPath = string.Empty;
                }
            }
            catch (Exception)
            {
                // Any exception while reading the registry, environment or paths is absorbed and
                // reported as an empty path.
                plugInPath = string.Empty;
            }
            return plugInPath;
        }

        /// <summary>
        /// Looks only in the plug-in folder itself, not in subfolders, for an entry with exactly
        /// the notifications plug-in file name.
        /// </summary>
        private static bool PianoPlugInExists()
        {
            var plugInPath = GetAFExplorerPlugInPath();
            if (!string.IsNullOrEmpty(plugInPath))
            {
                // The pattern has no wildcards, so only an entry with that exact file name can
                // match.
                String[] filePaths = Directory.GetFileSystemEntries(plugInPath, "AFPlugInNotifications.dll");
                // A non-empty result means the file is present.
                return filePaths != null && filePaths.Length != 0;
            }

            // With no usable plug-in folder the plug-in is reported absent.
            return false;
        }

        /// <summary>
        /// Reports whether the AFPlugInNotifications.dll is in the directory returned by GetAFExplorerPlugInPath()
        /// Is the PI Notifications Plugin installed?
        /// </summary>
        public static bool PianoLoaded()
        {
            // The file search runs only while the checked flag is unset. After that the stored
            // answer is returned, so a plug-in file added later is not noticed while the flag
            // stays set.
            if (!mPianoChecked)
            {
                mPianoExists = PianoPlugInExists();
                // The flag is set after the answer is stored, so any call that sees the flag also
                // finds the answer already in place.
                mPianoChecked = true;
            }
            return mPianoExists;
        }
    }
}
