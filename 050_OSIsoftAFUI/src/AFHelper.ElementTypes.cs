/*
 * Maps AF object kinds to UI-side structures for holding and sorting them, and converts element
 * types to and from their display labels. GetNamedCollection and GetNumericComparer switch on
 * mostly the same AFIdentity values. The first returns a new typed list bound to a parent object.
 * The second returns a NumericStringComparer of the matching item type, so a list and its comparer
 * line up by type when both are made from one identity. The element-type helpers translate
 * AFElementType values to and from resource labels. The three Get...Types methods build fixed
 * choice lists of InstanceAndElementType entries for elements, element templates and models.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Linq;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.PI;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.Notification;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Misc helper methods which might be usefull.
	/// </summary>
	public static partial class AFHelper
	{
		/// <summary>
		/// Creates an appropriate named collection list for the given identity.
		/// </summary>
		/// <param name="listIdentity">The <see cref="AFIdentity"/> for the data type.</param>
		/// <param name="parent">The supporting <see cref="AFObject"/>.</param>
		public static IList GetNamedCollection(AFIdentity listIdentity, AFObject parent)
		{
			// Starts null so that identities without a case, including None, fall through to the
			// ArrayList fallback after the switch.
			IList list = null;
			switch (listIdentity)
			{
				// Adjustment, Connection and UOMDatabase use AFCollectionList rather than
				// AFNamedCollectionList. PIPoint gets a plain List, and every other typed case
				// here uses the named variant.
				case AFIdentity.Adjustment:
					list = new AFCollectionList<AFAdjustment>(AFIdentity.Adjustment, parent);
					break;
				case AFIdentity.Analysis:
					list = new AFNamedCollectionList<AFAnalysis>(AFIdentity.Analysis, parent);
					break;
				case AFIdentity.AnalysisRule:
					list = new AFNamedCollectionList<AFAnalysisRule>(AFIdentity.AnalysisRule, parent);
					break;
				case AFIdentity.AnalysisTemplate:
					list = new AFNamedCollectionList<AFAnalysisTemplate>(AFIdentity.AnalysisTemplate, parent);
					break;
				// ChildAttributes is folded into Attribute: the list is built with
				// AFIdentity.Attribute, so the list's own identity differs from the identity
				// passed in.
				case AFIdentity.Attribute:
				case AFIdentity.ChildAttributes:
					list = new AFNamedCollectionList<AFAttribute>(AFIdentity.Attribute, parent);
					break;
				case AFIdentity.AttributeTemplate:
					list = new AFNamedCollectionList<AFAttributeTemplate>(AFIdentity.AttributeTemplate, parent);
					break;
				case AFIdentity.BaseElement:
					list = new AFNamedCollectionList<AFBaseElement>(AFIdentity.BaseElement, parent);
					break;
				case AFIdentity.Case:
					list = new AFNamedCollectionList<AFCase>(AFIdentity.Case, parent);
					break;
				// Each category identity keeps its own identity on an AFCategory list, so these
				// lists share an item type but stay distinct by identity.
				case AFIdentity.CategoryAnalysis:
					list = new AFNamedCollectionList<AFCategory>(AFIdentity.CategoryAnalysis, parent);
					break;
				case AFIdentity.CategoryAttribute:
					list = new AFNamedCollectionList<AFCategory>(AFIdentity.CategoryAttribute, parent);
					break;
				// CategoriesElement is built as a CategoryElement list, the same folding as
				// ChildAttributes above.
				case AFIdentity.CategoryElement:
				case AFIdentity.CategoriesElement:
					list = new AFNamedCollectionList<AFCategory>(AFIdentity.CategoryElement, parent);
					break;
				case AFIdentity.EventFrameCategory:
					list = new AFNamedCollectionList<AFCategory>(AFIdentity.EventFrameCategory, parent);
					break;
				case AFIdentity.NotificationCategory:
					list = new AFNamedCollectionList<AFCategory>(AFIdentity.NotificationCategory, parent);
					break;
				case AFIdentity.CategoryReferenceType:
					list = new AFNamedCollectionList<AFCategory>(AFIdentity.CategoryReferenceType, parent);
					break;
				case AFIdentity.Connection :
					list = new AFCollectionList<AFConnection>(AFIdentity.Connection, parent);
					break;
				case AFIdentity.Contact:
					list = new AFNamedCollectionList<AFContact>(AFIdentity.Contact, parent);
					break;
				case AFIdentity.DataReference:
					list = new AFNamedCollectionList<AFDataReference>(AFIdentity.DataReference, parent);
					break;
				case AFIdentity.Database:
					list = new AFNamedCollectionList<AFDatabase>(AFIdentity.Database, parent);
					break;
				case AFIdentity.DeliveryChannel:
					list = new AFNamedCollectionList<AFDeliveryChannel>(AFIdentity.DeliveryChannel, parent);
					break;
				case AFIdentity.Element:
					list = new AFNamedCollectionList<AFElement>(AFIdentity.Element, parent);
					break;
				// ElementTemplates is built with the ElementTemplate identity, so both inputs
				// produce the same kind of list.
				case AFIdentity.ElementTemplate:
				case AFIdentity.ElementTemplates:
					list = new AFNamedCollectionList<AFElementTemplate>(AFIdentity.ElementTemplate, parent);
					break;
				case AFIdentity.EnumerationSet:
					list = new AFNamedCollectionList<AFEnumerationSet>(AFIdentity.EnumerationSet, parent);
					break;
				case AFIdentity.EnumerationValue:
					list = new AFNamedCollectionList<AFEnumerationValue>(AFIdentity.EnumerationValue, parent);
					break;
				case AFIdentity.EventFrame:
					list = new AFNamedCollectionList<AFEventFrame>(AFIdentity.EventFrame, parent);
					break;
				case AFIdentity.Layer:
					list = new AFNamedCollectionList<AFLayer>(AFIdentity.Layer, parent);
					break;
				case AFIdentity.Library:
					list = new AFNamedCollectionList<AFLibrary>(AFIdentity.Library, parent);
					break;
				case AFIdentity.Model:
					list = new AFNamedCollectionList<AFModel>(AFIdentity.Model, parent);
					break;
				case AFIdentity.Notification:
					list = new AFNamedCollectionList<AFNotification>(AFIdentity.Notification, parent);
					break;
				case AFIdentity.NotificationRule:
					list = new AFNamedCollectionList<AFNotificationRule>(AFIdentity.NotificationRule, parent);
					break;
				case AFIdentity.NotificationContact:
					list = new AFNamedCollectionList<AFNotificationContact>(AFIdentity.NotificationContact, parent);
					break;
                case AFIdentity.NotificationRuleSubscriber:
                    list = new AFNamedCollectionList<AFNotificationRuleSubscriber>(AFIdentity.NotificationRuleSubscriber, parent);
                    break;
				case AFIdentity.NotificationContactTemplate:
					list = new AFNamedCollectionList<AFNotificationContactTemplate>(AFIdentity.NotificationContactTemplate, parent);
					break;
				// NotificationContacts is built as a NotificationContact list, identical to the
				// case above.
				case AFIdentity.NotificationContacts:
					list = new AFNamedCollectionList<AFNotificationContact>(AFIdentity.NotificationContact, parent);
					break;
				// NotificationResult lists hold AFDeliveryFormat items; GetNumericComparer pairs
				// the same identity with the same item type.
				case AFIdentity.NotificationResult:
					list = new AFNamedCollectionList<AFDeliveryFormat>(AFIdentity.NotificationResult, parent);
					break;
				case AFIdentity.NotificationTemplate:
					list = new AFNamedCollectionList<AFNotificationTemplate>(AFIdentity.NotificationTemplate, parent);
					break;
				case AFIdentity.NotificationRuleTemplate:
					list = new AFNamedCollectionList<AFNotificationRuleTemplate>(AFIdentity.NotificationRuleTemplate, parent);
					break;
				// All four plug-in identities hold AFPlugIn items but keep their own identity on
				// the list.
				case AFIdentity.PlugInAnalysisRule:
					list = new AFNamedCollectionList<AFPlugIn>(AFIdentity.PlugInAnalysisRule, parent);
					break;
				case AFIdentity.PlugInDeliveryChannel:
					list = new AFNamedCollectionList<AFPlugIn>(AFIdentity.PlugInDeliveryChannel, parent);
					break;
				case AFIdentity.PlugInTimeRule:
					list = new AFNamedCollectionList<AFPlugIn>(AFIdentity.PlugInTimeRule, parent);
					break;
				case AFIdentity.PlugInDataReference:
					list = new AFNamedCollectionList<AFPlugIn>(AFIdentity.PlugInDataReference, parent);
					break;
				case AFIdentity.Port:
					list = new AFNamedCollectionList<AFPort>(AFIdentity.Port, parent);
					break;
				case AFIdentity.ReferenceType:
					list = new AFNamedCollectionList<AFReferenceType>(AFIdentity.ReferenceType, parent);
					break;
				case AFIdentity.Result:
					list = new AFNamedCollectionList<AFResult>(AFIdentity.Result, parent);
					break;
				case AFIdentity.SecurityIdentity:
					list = new AFNamedCollectionList<AFSecurityIdentity>(AFIdentity.SecurityIdentity, parent);
					break;
				case AFIdentity.SecurityMapping:
					list = new AFNamedCollectionList<AFSecurityMapping>(AFIdentity.SecurityMapping, parent);
					break;
				case AFIdentity.System:
					list = new AFNamedCollectionList<PISystem>(AFIdentity.System, parent);
					break;
				// PIPoint is the one case that gets a plain List<PIPoint>, carrying neither
				// identity nor parent. GetNumericComparer has no case for it.
				case AFIdentity.PIPoint:
					list = new List<PIPoint>();
					break;
				case AFIdentity.Table:
					list = new AFNamedCollectionList<AFTable>(AFIdentity.Table, parent);
					break;
				case AFIdentity.TableConnection:
					list = new AFNamedCollectionList<AFTableConnection>(AFIdentity.TableConnection, parent);
					break;
				case AFIdentity.TimeRule:
					list = new AFNamedCollectionList<AFTimeRule>(AFIdentity.TimeRule, parent);
					break;
				case AFIdentity.Transfer:
					list = new AFNamedCollectionList<AFTransfer>(AFIdentity.Transfer, parent);
					break;
				case AFIdentity.UOM:
					list = new AFNamedCollectionList<UOM>(AFIdentity.UOM, parent);
					break;
				case AFIdentity.UOMBaseClass:
					list = new AFNamedCollectionList<UOMBaseClass>(AFIdentity.UOMBaseClass, parent);
					break;
				case AFIdentity.UOMClass:
					list = new AFNamedCollectionList<UOMClass>(AFIdentity.UOMClass, parent);
					break;
				case AFIdentity.UOMGroup:
					list = new AFNamedCollectionList<UOMGroup>(AFIdentity.UOMGroup, parent);
					break;
				case AFIdentity.UOMDatabase:
					list = new AFCollectionList<UOMDatabase>(AFIdentity.UOMDatabase, parent);
					break;
				// None and any unlisted identity leave list null here.
				case AFIdentity.None :
				default:
					break;
			}

			// Guarantees a non-null result: callers always get some IList, an untyped ArrayList
			// when the identity had no case above.
			if(list == null)
				list = new ArrayList();

			return list;
		}

		/// <summary>
		/// Gets a comparer appropriate for the data in the named list of the identity provided.
		/// </summary>
		/// <param name="listIdentity">The <see cref="AFIdentity"/> for the data type.</param>
		public static IComparer GetNumericComparer(AFIdentity listIdentity)
		{
			// Unlike GetNamedCollection there is no fallback after this switch, so identities
			// without a case return null and callers must allow for that.
			IComparer comparer = null;
			switch (listIdentity)
			{
				case AFIdentity.Adjustment :
					comparer = new NumericStringComparer<AFAdjustment>();
					break;
				case AFIdentity.Analysis :
					comparer = new NumericStringComparer<AFAnalysis>();
					break;
				case AFIdentity.AnalysisRule: 
					comparer = new NumericStringComparer<AFAnalysisRule>();
					break;
				case AFIdentity.AnalysisTemplate :
					comparer = new NumericStringComparer<AFAnalysisTemplate>();
					break;
				// As in GetNamedCollection, ChildAttributes shares the AFAttribute item type.
				case AFIdentity.Attribute:
				case AFIdentity.ChildAttributes :
					comparer = new NumericStringComparer<AFAttribute>();
					break;
				case AFIdentity.AttributeTemplate :
					comparer = new NumericStringComparer<AFAttributeTemplate>();
					break;
				case AFIdentity.BaseElement :
					comparer = new NumericStringComparer<AFBaseElement>();
					break;
				case AFIdentity.Case :
					comparer = new NumericStringComparer<AFCase>();
					break;
				// The six category identities listed here share one AFCategory comparer type.
				// CategoriesElement is not among them and reaches default.
				case AFIdentity.CategoryAnalysis:
				case AFIdentity.CategoryAttribute:
				case AFIdentity.CategoryElement:
				case AFIdentity.EventFrameCategory:
				case AFIdentity.NotificationCategory:
				case AFIdentity.CategoryReferenceType:
					comparer = new NumericStringComparer<AFCategory>();
					break;
				case AFIdentity.Connection :
					comparer = new NumericStringComparer<AFConnection>();
					break;
				case AFIdentity.Contact:
					comparer = new NumericStringComparer<AFContact>();
					break;
				case AFIdentity.DataReference :
					comparer = new NumericStringComparer<AFDataReference>();
					break;
				case AFIdentity.Database :
					comparer = new NumericStringComparer<AFDatabase>();
					break;
				case AFIdentity.DeliveryChannel :
					comparer = new NumericStringComparer<AFDeliveryChannel>();
					break;
				case AFIdentity.Element:
					comparer = new NumericStringComparer<AFElement>();
					break;
				// Only ElementTemplate is listed. ElementTemplates, which GetNamedCollection folds
				// into ElementTemplate, reaches default here and yields null.
				case AFIdentity.ElementTemplate:
					comparer = new NumericStringComparer<AFElementTemplate>();
					break;
				case AFIdentity.EnumerationSet :
					comparer = new NumericStringComparer<AFEnumerationSet>();
					break;
				case AFIdentity.EnumerationValue :
					comparer = new NumericStringComparer<AFEnumerationValue>();
					break;
				case AFIdentity.EventFrame:
					comparer = new NumericStringComparer<AFEventFrame>();
					break;
				case AFIdentity.Layer :
					comparer = new NumericStringComparer<AFLayer>();
					break;
				case AFIdentity.Library :
					comparer = new NumericStringComparer<AFLibrary>();
					break;
				case AFIdentity.Model :
					comparer = new NumericStringComparer<AFModel>();
					break;
				case AFIdentity.Notification :
					comparer = new NumericStringComparer<AFNotification>();
					break;
				case AFIdentity.NotificationRule :
					comparer = new NumericStringComparer<AFNotificationRule>();
					break;
                case AFIdentity.NotificationRuleSubscriber:
                    comparer = new NumericStringComparer<AFNotificationRuleSubscriber>();
                    break;
				// NotificationContacts shares the NotificationContact comparer, matching how
				// GetNamedCollection folds it.
				case AFIdentity.NotificationContact :
				case AFIdentity.NotificationContacts:
					comparer = new NumericStringComparer<AFNotificationContact>();
					break;
				case AFIdentity.NotificationContactTemplate:
					comparer = new NumericStringComparer<AFNotificationContactTemplate>();
					break;
				case AFIdentity.NotificationResult :
					comparer = new NumericStringComparer<AFDeliveryFormat>();
					break;
				case AFIdentity.NotificationTemplate :
					comparer = new NumericStringComparer<AFNotificationTemplate>();
					break;
				case AFIdentity.NotificationRuleTemplate :
					comparer = new NumericStringComparer<AFNotificationRuleTemplate>();
					break;
				case AFIdentity.PlugInAnalysisRule :
				case AFIdentity.PlugInDeliveryChannel :
				case AFIdentity.PlugInTimeRule :
				case AFIdentity.PlugInDataReference :
					comparer = new NumericStringComparer<AFPlugIn>();
					break;
				case AFIdentity.Port :
					comparer = new NumericStringComparer<AFPort>();
					break;
				case AFIdentity.ReferenceType :
					comparer = new NumericStringComparer<AFReferenceType>();
					break;
				case AFIdentity.Result :
					comparer = new NumericStringComparer<AFResult>();
					break;
				case AFIdentity.SecurityIdentity :
					comparer = new NumericStringComparer<AFSecurityIdentity>();
					break;
				case AFIdentity.SecurityMapping :
					comparer = new NumericStringComparer<AFSecurityMapping>();
					break;
				case AFIdentity.System :
					comparer = new NumericStringComparer<PISystem>();
					break;
				case AFIdentity.Table :
					comparer = new NumericStringComparer<AFTable>();
					break;
				case AFIdentity.TableConnection :
					comparer = new NumericStringComparer<AFTableConnection>();
					break;
				case AFIdentity.TimeRule :
					comparer = new NumericStringComparer<AFTimeRule>();
					break;
				case AFIdentity.Transfer :
					comparer = new NumericStringComparer<AFTransfer>();
					break;
				case AFIdentity.UOM :
                    comparer = new NumericStringComparer<UOM>();
					break;
				case AFIdentity.UOMBaseClass :
					comparer = new NumericStringComparer<UOMBaseClass>();
					break;
				case AFIdentity.UOMClass :
					comparer = new NumericStringComparer<UOMClass>();
					break;
				case AFIdentity.UOMGroup:
					comparer = new NumericStringComparer<UOMGroup>();
					break;
				case AFIdentity.UOMDatabase:
					comparer = new NumericStringComparer<UOMDatabase>();
					break;
				// None gets a comparer typed on object rather than null, which suits the untyped
				// ArrayList that GetNamedCollection returns for None.
				case AFIdentity.None :
					comparer = new NumericStringComparer<object>();
					break;
				// Default leaves comparer null; PIPoint is one identity that lands here.
				default :
					break;
			}

			// Returned as the non-generic IComparer so one signature covers every item type, while
			// each comparer is generic over the item type of the matching list.
			return comparer;
		}

		/// <summary>
		/// Gets a Enum representation of the AFElementType from its display label.
		/// </summary>
		/// <param name="elementType">The element type string.</param>
		public static AFElementType GetElementType(string elementType)
		{
			// None is the result for any input that matches no label, including null.
			AFElementType _elementType = AFElementType.None;

			// string.Equals on two strings compares ordinally and case-sensitively, so a label
			// differing only in case does not match. Tests run in order and the first equal label
			// wins. For example, passing Resources.LABEL_ElementTypeFlow fails the Any and
			// Boundary tests and yields Flow.
			if (string.Equals(elementType, Resources.LABEL_ElementTypeAny))
				_elementType = AFElementType.Any;
			else if (string.Equals(elementType, Resources.LABEL_ElementTypeBoundary))
				_elementType = AFElementType.Boundary;
			else if (string.Equals(elementType, Resources.LABEL_ElementTypeFlow))
				_elementType = AFElementType.Flow;
			else if (string.Equals(elementType, Resources.LABEL_ElementTypeMeasurement))
				_elementType = AFElementType.Measurement;
			else if (string.Equals(elementType, Resources.LABEL_ElementTypeNode))
				_elementType = AFElementType.Node;
			else if (string.Equals(elementType, Resources.LABEL_ElementTypeNone))
				_elementType = AFElementType.None;
			else if (string.Equals(elementType, Resources.LABEL_ElementTypeOther))
				_elementType = AFElementType.Other;
			else if (string.Equals(elementType, Resources.LABEL_ElementTypeTransfer))
				_elementType = AFElementType.Transfer;

			return _elementType;
		}

		/// <summary>
		/// Builds a new label-to-AFElementType map on every call, holding the same eight pairs that
		/// GetElementType tests. Looking up a label returns the boxed enum value, and looking up an
		/// unknown label returns null.
		/// </summary>
		public static HybridDictionary StringToElementTypeMap()
		{
			// A HybridDictionary made with no arguments compares keys case-sensitively, matching
			// the ordinal comparison in GetElementType.
			HybridDictionary dictionary = new HybridDictionary();
			// Indexer assignment overwrites instead of throwing. If two resource labels were
			// equal, the later line would win rather than raising a duplicate-key error.
			dictionary[Resources.LABEL_ElementTypeAny] = AFElementType.Any;
			dictionary[Resources.LABEL_ElementTypeBoundary] = AFElementType.Boundary;
			dictionary[Resources.LABEL_ElementTypeFlow] = AFElementType.Flow;
			dictionary[Resources.LABEL_ElementTypeMeasurement] = AFElementType.Measurement;
			dictionary[Resources.LABEL_ElementTypeNode] = AFElementType.Node;
			dictionary[Resources.LABEL_ElementTypeNone] = AFElementType.None;
			dictionary[Resources.LABEL_ElementTypeOther] = AFElementType.Other;
			dictionary[Resources.LABEL_ElementTypeTransfer] = AFElementType.Transfer;
			return dictionary;
		}

		/// <summary>
		/// Gets the display label for the AFElementType.
		/// </summary>
		/// <param name="type">The element type.</param>
		public static string GetElementTypeString(AFElementType type)
		{
			// Starts as the Any label, which serves both as the result for Any and as the fallback
			// for values outside the listed cases, such as an arbitrary integer cast to
			// AFElementType.
			string name = Resources.LABEL_ElementTypeAny;

			switch (type)
			{
				// Any leaves the initial label in place.
				case AFElementType.Any:
					break;
				case AFElementType.Boundary:
					name = Resources.LABEL_ElementTypeBoundary;
					break;
				case AFElementType.Flow:
					name = Resources.LABEL_ElementTypeFlow;
					break;
				case AFElementType.Measurement:
					name = Resources.LABEL_ElementTypeMeasurement;
					break;
				case AFElementType.Node:
					name = Resources.LABEL_ElementTypeNode;
					break;
				case AFElementType.None:
					name = Resources.LABEL_ElementTypeNone;
					break;
				case AFElementType.Other:
					name = Resources.LABEL_ElementTypeOther;
					break;
				case AFElementType.Transfer:
					name = Resources.LABEL_ElementTypeTransfer;
					break;
				default:
					break;
			}

			// For each of the eight listed values, this label maps back to the same value through
			// GetElementType, provided the resource labels are distinct.
			return name;
		}

		/// <summary>
		/// Lists seven element types in fixed order: every value handled above except Any, each
		/// built from the element type alone.
		/// </summary>
		internal static List<InstanceAndElementType> GetElementTypes()
		{
			// A new list is made on every call, so a caller may change it without affecting later
			// calls.
			List<InstanceAndElementType> list = new List<InstanceAndElementType>();

			list.Add(new InstanceAndElementType(AFElementType.Boundary));
			list.Add(new InstanceAndElementType(AFElementType.Flow));
			list.Add(new InstanceAndElementType(AFElementType.Measurement));
			list.Add(new InstanceAndElementType(AFElementType.Node));
			list.Add(new InstanceAndElementType(AFElementType.None));
			list.Add(new InstanceAndElementType(AFElementType.Other));
			list.Add(new InstanceAndElementType(AFElementType.Transfer));

			return list;
		}
		
		/// <summary>
		/// Six entries, each paired with typeof(AFElement). Unlike GetElementTypes, this list omits
		/// Transfer as well as Any.
		/// </summary>
		internal static List<InstanceAndElementType> GetElementTemplateTypes()
		{
			List<InstanceAndElementType> list = new List<InstanceAndElementType>();

			list.Add(new InstanceAndElementType(AFElementType.Boundary, typeof(AFElement)));
			list.Add(new InstanceAndElementType(AFElementType.Flow, typeof(AFElement)));
			list.Add(new InstanceAndElementType(AFElementType.Measurement, typeof(AFElement)));
			list.Add(new InstanceAndElementType(AFElementType.Node, typeof(AFElement)));
			list.Add(new InstanceAndElementType(AFElementType.None, typeof(AFElement)));
			list.Add(new InstanceAndElementType(AFElementType.Other, typeof(AFElement)));

			return list;
		}

		/// <summary>
		/// Four entries paired with typeof(AFModel): Measurement, Node, None and Other. Boundary,
		/// Flow, Transfer and Any are left out.
		/// </summary>
		internal static List<InstanceAndElementType> GetModelTemplateTypes()
		{
			List<InstanceAndElementType> list = new List<InstanceAndElementType>();

			list.Add(new InstanceAndElementType(AFElementType.Measurement, typeof(AFModel)));
			list.Add(new InstanceAndElementType(AFElementType.Node, typeof(AFModel)));
			list.Add(new InstanceAndElementType(AFElementType.None, typeof(AFModel)));
			list.Add(new InstanceAndElementType(AFElementType.Other, typeof(AFModel)));

			return list;
		}
	}
}
