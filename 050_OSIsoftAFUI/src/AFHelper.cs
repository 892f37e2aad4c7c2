/*
 * Maps AF SDK objects, lists and types to AFIdentity values, and turns identities into localized
 * display strings for the UI. GetIdentity(object) classifies one object by its runtime type.
 * GetListIdentity builds on it to classify a collection by the identity of its items, and
 * GetPluralIdentity and IsPluralIdentity relate singular and plural identities. The two identity
 * string methods look up resource keys and store results in static HybridDictionary caches,
 * created on first use, so later calls skip the resource lookup. The remaining helpers read
 * Description, Categories, PISystem and Database from arbitrary objects through reflection, and
 * report connection and collective state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Reflection;
using System.Text;

using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Collective;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// Class containing help methods for AF UI components
	/// </summary>
	public static partial class AFHelper
	{
		#region AFIdentity:Helpers 

		/// <summary>
		/// Gets an identity string.
		/// </summary>
		/// <param name="identity">The identity.</param>
		/// <returns></returns>
		public static string GetIdentityString(AFIdentity identity)
		{
			// A cache hit returns the stored string at once. The cache is keyed by the identity
			// enum value, so each identity is resolved against the resources at most once.
			if (AFHelper.mAFIdentityStrings != null && AFHelper.mAFIdentityStrings.Contains(identity))
			{
				return AFHelper.mAFIdentityStrings[identity] as string;
			}
			else if (AFHelper.mAFIdentityStrings == null)
			{
				// The dictionary is created on the first call, before the key lookup, so the store
				// at the end of the method always has a dictionary to write into.
				AFHelper.mAFIdentityStrings = new HybridDictionary();
			}

			string key = null;

			// Only the identities tested in this chain get a dedicated resource key, formed from
			// the IDENTITY_ prefix and the enum name. For example, Contacts looks up
			// "IDENTITY_Contacts".
			if (identity == AFIdentity.CategoriesCollection)
			{
				key = "IDENTITY_CategoriesCollection";
			}
			else if (identity == AFIdentity.Contacts)
			{
				key = "IDENTITY_Contacts";
			}
			else if (identity == AFIdentity.PlugInsCollection)
			{
				key = "IDENTITY_PlugInsCollection";
			}
			else if (identity == AFIdentity.SearchResult)
			{
				key = "IDENTITY_SearchResult";
			}
			else if (identity == AFIdentity.TransferSearches)
			{
				key = "IDENTITY_TransferSearches";
			}
			else if (identity == AFIdentity.PIPointSearch)
			{
				key = "IDENTITY_PIPointSearch";
			}
			else if (identity == AFIdentity.PIPointSearches)
			{
				key = "IDENTITY_PIPointSearches";
			}
			else if (identity == AFIdentity.AttributeSearch)
			{
				key = "IDENTITY_AttributeSearch";
			}
			else if (identity == AFIdentity.TransferSearch)
			{
				key = "IDENTITY_TransferSearch";
			}
			else if (identity == AFIdentity.ElementSearches)
			{
				key = "IDENTITY_ElementSearches";
			}
			else if (identity == AFIdentity.ElementSearch)
			{
				key = "IDENTITY_ElementSearch";
			}
			else if (identity == AFIdentity.EventFrameSearches)
			{
				key = "IDENTITY_EventFrameSearches";
			}
			else if (identity == AFIdentity.EventFrameSearch)
			{
				key = "IDENTITY_EventFrameSearch";
			}
			else if (identity == AFIdentity.TemplatesCollection)
			{
				key = "IDENTITY_TemplatesCollection";
			}
			else if (identity == AFIdentity.Transfers)
			{
				key = "IDENTITY_Transfers";
			}
			else if (identity == AFIdentity.Cases)
			{
				key = "IDENTITY_Cases";
			}
			else if (identity == AFIdentity.CaseTemplates)
			{
				key = "IDENTITY_CaseTemplates";
			}
			else if (identity == AFIdentity.CaseTemplate)
			{
				key = "IDENTITY_CaseTemplate";
			}
			else if (identity == AFIdentity.EventFrameTemplates)
			{
				key = "IDENTITY_EventFrameTemplates";
			}
			else if (identity == AFIdentity.EventFrameTemplate)
			{
				key = "IDENTITY_EventFrameTemplate";
			}
			else if (identity == AFIdentity.ModelTemplates)
			{
				key = "IDENTITY_ModelTemplates";
			}
			else if (identity == AFIdentity.ModelTemplate)
			{
				key = "IDENTITY_ModelTemplate";
			}
			else if (identity == AFIdentity.NotificationTemplates)
			{
				key = "IDENTITY_NotificationTemplates";
			}
			else if (identity == AFIdentity.TransferTemplates)
			{
				key = "IDENTITY_TransferTemplates";
			}
			else if (identity == AFIdentity.TransferTemplate)
			{
				key = "IDENTITY_TransferTemplate";
			}
			else if (identity == AFIdentity.Data)
			{
				key = "IDENTITY_Data";
			}
			else if (identity == AFIdentity.PIPoint)
			{
				key = "IDENTITY_PIPoint";
			}
			else if (identity != AFIdentity.None)
			{
				// Every other identity except None is handed to GetEnumTypeString and returned
				// directly. That result is never written to the cache, so it is recomputed on each
				// call.
				return GetEnumTypeString(identity);
			}

			// Only None reaches this point with a null key. It yields an empty string, which is
			// also not cached.
			if (string.IsNullOrEmpty(key))
			{
				return string.Empty;
			}

			// If the resource is missing or empty, the enum name is used instead. For example, a
			// missing "IDENTITY_PIPoint" entry gives "PIPoint", and that fallback is what gets
			// cached.
			string val = OSIsoft.AF.UI.Properties.Resources.ResourceManager.GetString(key);
			if (string.IsNullOrEmpty(val)) val = identity.ToString();

			// Cache the result
			AFHelper.mAFIdentityStrings[identity] = val;

			return val;
		}

		/// <summary>
		/// Formats the reference type's ChildName and Name with the non-translatable group row
		/// format. A null reference type yields the localized None entry label.
		/// </summary>
		internal static string GetReferenceTypeChildGroupName(AFReferenceType rt)
		{
			if (rt != null)
			{
				return string.Format(System.Globalization.CultureInfo.CurrentCulture, NonTranslatable.FMT_ReferenceTypeGroupRow, rt.ChildName, rt.Name);
			}

			return OSIsoft.AF.UI.Properties.Resources.LABEL_NoneEntry;
		}

		#endregion

		#region Display:Helpers 

		/// <summary>
		/// Converts a bool to the localized True or False resource text, not to bool.ToString().
		/// </summary>
		internal static string GetLocalizedBoolString(bool val)
		{
			return val ? Resources.CRI_True : Resources.CRI_False;
		}

		/// <summary>
		/// Determines if the string is an entry string. Entry strings do not refer to objects in the picker.
		/// </summary>
		/// <param name="str">The string.</param>
		/// <returns>
		/// 	<c>true</c> if the specified STR is entry string; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsEntryString(string str)
		{
			// Null or empty text is never an entry string.
			if (string.IsNullOrEmpty(str))
				return false;

			// The comparison is culture-sensitive and case-sensitive. Only exact matches of the
			// localized None or All labels count, so text in a different letter case returns
			// false.
			if (string.Equals(str, Resources.LABEL_NoneEntry, StringComparison.CurrentCulture) ||
				string.Equals(str, Resources.LABEL_AllEntry, StringComparison.CurrentCulture))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Gets a menu security identity string.
		/// </summary>
		/// <param name="identity">The identity.</param>
		/// <returns></returns>
		public static string GetMenuSecurityIdentityString(AFIdentity identity)
		{
			// Uses the same caching pattern as GetIdentityString, but with its own dictionary.
			// Menu strings carry a suffix and must not mix with the plain identity strings.
			if (AFHelper.mAFMenuSecurityIdentityStrings != null && AFHelper.mAFMenuSecurityIdentityStrings.Contains(identity))
			{
				return AFHelper.mAFMenuSecurityIdentityStrings[identity] as string;
			}
			else if (AFHelper.mAFMenuSecurityIdentityStrings == null)
			{
				AFHelper.mAFMenuSecurityIdentityStrings = new HybridDictionary();
			}

			string key = null;

			// Every identity except None gets a key of "MENU_SECURITY_" followed by the enum name.
			// For example, Element gives "MENU_SECURITY_Element". None leaves the key null and
			// returns an empty string without caching.
			if (identity == AFIdentity.CategoriesCollection)
			{
				key = "MENU_SECURITY_CategoriesCollection";
			}
			else if (identity == AFIdentity.Contacts)
			{
				key = "MENU_SECURITY_Contacts";
			}
			else if (identity == AFIdentity.Transfers)
			{
				key = "MENU_SECURITY_Transfers";
			}
			else if (identity != AFIdentity.None)
			{
				key = "MENU_SECURITY_" + identity.ToString();
			}

			if (string.IsNullOrEmpty(key))
			{
				return string.Empty;
			}

			string val = OSIsoft.AF.UI.Properties.Resources.ResourceManager.GetString(key);
			// Falls back to the enum name when the resource is missing, then appends the ellipsis
			// suffix. The cached value already contains that suffix, so callers receive it ready
			// for a menu caption.
			if (string.IsNullOrEmpty(val)) val = identity.ToString();
			val += OSIsoft.AF.UI.Properties.NonTranslatable.MENU_DotDotDot;

			// Cache the result
			AFHelper.mAFMenuSecurityIdentityStrings[identity] = val;

			return val;
		}

		#endregion

		#region Identities:Helpers 

		/// <summary>
		/// Gets the AF Identity corresponding to the passed-in object (RelativeTimeRange, expression, etc.).
		/// </summary>
		/// <param name="afobject">The af object.</param>
		/// <returns></returns>
		public static AFIdentity GetIdentity(object afobject)
		{
			// AFObject, AFElement, AFAttribute, PISystem, AFSBar, etc.
			AFObject afo = afobject as AFObject;
			// Checks run in order and the first match wins. AFObject instances report their own
			// Identity before any of the type tests below are tried.
			if (afo != null)
				return afo.Identity;

			// If this is a AFList
			IAFList al = afobject as IAFList;
			// AF lists also carry their own Identity and are answered before the more specific
			// collection type tests.
			if (al != null)
				return al.Identity;

			// An AFIdentity passed in boxed as an object is returned unchanged.
			if (afobject is AFIdentity)
				return (AFIdentity)afobject;

			// We have some special AFIdentity values for which
			// there are no corresponding AF objects

			if (afobject is AFData)
				return AFIdentity.Data;

			if (afobject is PIPoint)
				return AFIdentity.PIPoint;

			// Any IList<PIPoint>, whatever its concrete list type, is reported as
			// PIPointCollection.
			if (afobject is IList<PIPoint>)
				return AFIdentity.PIPointCollection;

			if (afobject is PISystems)
				return AFIdentity.Systems;

			if (afobject is AFNamedCollectionList<AFCase>)
				return AFIdentity.Cases;

			if (afobject is AFCaseSearch)
				return AFIdentity.CaseSearch;

			if (afobject is AFCaseSearches)
				return AFIdentity.CaseSearches;

			if (afobject is AFCategoriesCollection)
				return AFIdentity.CategoriesCollection;

			if (afobject is AFNamedCollectionList<AFContact>)
				return AFIdentity.Contacts;
						
			if (afobject is AFPlugInsCollection)
				return AFIdentity.PlugInsCollection;

			if (afobject is AFSearchResult)
				return AFIdentity.SearchResult;

			if (afobject is AFAttributeSearch)
				return AFIdentity.AttributeSearch;

			// Single PI identities, their container and any IList of them all collapse to the same
			// PIIdentity value. The mapping types on the next check are grouped the same way.
			if (afobject is PIIdentities || afobject is PIIdentity || afobject is IList<PIIdentity>)
				return AFIdentity.PIIdentity;

			if (afobject is PIIdentityMappings || afobject is PIIdentityMapping || afobject is IList<PIIdentityMapping>)
				return AFIdentity.PIIdentityMapping;

			if (afobject is PIPointSearch)
				return AFIdentity.PIPointSearch;

			if (afobject is PIPointSearches)
				return AFIdentity.PIPointSearches;

			if (afobject is AFTransferSearch)
				return AFIdentity.TransferSearch;

			if (afobject is AFElementSearch)
				return AFIdentity.ElementSearch;

			if (afobject is AFEventFrameSearch)
				return AFIdentity.EventFrameSearch;

			if (afobject is AFNamedCollectionList<AFTransfer>)
				return AFIdentity.Transfers;

			if (afobject is AFTransferSearches)
				return AFIdentity.TransferSearches;

			if (afobject is AFElementSearches)
				return AFIdentity.ElementSearches;

			if (afobject is AFEventFrameSearches)
				return AFIdentity.EventFrameSearches;

			// A paging node maps to one of two identities, chosen by its DirectionPrevious flag:
			// previous or next.
			if (afobject is CollectionPagingNode)
			{
				if (((CollectionPagingNode)afobject).DirectionPrevious)
					return AFIdentity.CollectionPagingPreviousNode;
				else
					return AFIdentity.CollectionPagingNextNode;
			}

			// Both the template types collection and a plain List<AFTemplateType> map to
			// TemplatesCollection.
			if (afobject is AFTemplateTypesCollection)
				return AFIdentity.TemplatesCollection;

			if (afobject is List<AFTemplateType>)
				return AFIdentity.TemplatesCollection;

			// For drag and drop to tree
			if (afobject is object[])
			{
				// Object arrays come from drag and drop. An empty array gives None, and only the
				// first element is inspected. Arrays whose first element is of any other type fall
				// through to the later checks and end as None.
				var moArray = afobject as object[];

				// If no length, return none
				if (moArray.Length == 0)
					return AFIdentity.None;

				if (moArray[0] is AFTemplateType)
					return AFIdentity.TemplatesCollection;

				if (moArray[0] is AFCategories)
					return AFIdentity.CategoriesCollection;
			}

			// Handle a single AFTemplateType
			if (afobject is AFTemplateType)
			{
				// A single template type reports its own Identity rather than the collection
				// identity.
				AFTemplateType templateType = afobject as AFTemplateType;
				if (templateType != null)
					return templateType.Identity;
			}

			if (afobject is AFSecurityMappingWrapper)
				return AFIdentity.SecurityMapping;

			// Unrecognized types give None. So does null, because every cast and type test above
			// fails for null.
			return AFIdentity.None;
		}

		/// <summary>
		/// Gets an identity given the identity string.
		/// </summary>
		/// <param name="identityString">The identity string.</param>
		/// <returns></returns>
		public static AFIdentity GetIdentity(string identityString)
		{
			// Stays None unless parsing or the fallback comparisons below find a match.
			AFIdentity id = AFIdentity.None;

			// This is an enum value
			try
			{
				// Enum.Parse is case-sensitive and also accepts numeric text. For example, "5"
				// yields the value 5 even if no member has it. Null or unmatched text throws, and
				// the exception is caught below.
				id = (AFIdentity)Enum.Parse(typeof(AFIdentity), identityString);
			}
			catch
			{
				// After a parse failure, including null input, the text is compared with the names
				// of the listed identities. If none matches, the result stays None.
				if (identityString == AFIdentity.Cases.ToString())
					id = AFIdentity.Cases;
				else if (identityString == AFIdentity.CaseSearch.ToString())
					id = AFIdentity.CaseSearch;
				else if (identityString == AFIdentity.CaseSearches.ToString())
					id = AFIdentity.CaseSearches;
				else if (identityString == AFIdentity.CategoriesCollection.ToString())
					id = AFIdentity.CategoriesCollection;
				else if (identityString == AFIdentity.Contacts.ToString())
					id = AFIdentity.Contacts;
				else if (identityString == AFIdentity.PlugInsCollection.ToString())
					id = AFIdentity.PlugInsCollection;
				else if (identityString == AFIdentity.SearchResult.ToString())
					id = AFIdentity.SearchResult;
				else if (identityString == AFIdentity.PIPointSearch.ToString())
					id = AFIdentity.PIPointSearch;
				else if (identityString == AFIdentity.AttributeSearch.ToString())
					id = AFIdentity.AttributeSearch;
				else if (identityString == AFIdentity.TransferSearch.ToString())
					id = AFIdentity.TransferSearch;
				else if (identityString == AFIdentity.Transfers.ToString())
					id = AFIdentity.Transfers;
				else if (identityString == AFIdentity.TransferSearches.ToString())
					id = AFIdentity.TransferSearches;
				else if (identityString == AFIdentity.PIPoint.ToString())
					id = AFIdentity.PIPoint;
				else if (identityString == AFIdentity.PIPointCollection.ToString())
					id = AFIdentity.PIPointCollection;
				else if (identityString == AFIdentity.PIServer.ToString())
					id = AFIdentity.PIServer;
				else if (identityString == AFIdentity.PIPointList.ToString())
					id = AFIdentity.PIPointList;
			}

			return id;
		}

		/// <summary>
		/// Gets the identity based on the elements in the list.
		/// </summary>
		/// <param name="list">The list.</param>
		/// <returns></returns>
		public static AFIdentity GetListIdentity(IList list)
		{
			// A null list has no identity.
			if (list == null)
			{
				return AFIdentity.None;
			}

			AFIdentity afid = AFIdentity.None;
			// Null when the list is not an AF list. The branches below use this to tell AF lists
			// from plain ILists.
			IAFList afList = list as IAFList;

			try
			{
				// When AFValid rejects afList, the list is classified only by its concrete type
				// and by GetIdentity on the list object itself.
				if (!AFValid(afList))
				{
					// This is an exact type comparison. An array declared with a derived search
					// type, such as an element search array, has a different runtime type and does
					// not match here.
					if (list.GetType() == typeof(AFSearchBase[]))
					{
						return AFIdentity.Searches;
					}
					else if (list is AFBaseSearches)
					{
						return ((AFBaseSearches)list).Identity;
					}
					else
					{
						// Converts the list's own identity into an item identity. A PIPointList or
						// PIPointCollection gives PIPoint, so a List<PIPoint> returns PIPoint.
						AFIdentity id = GetIdentity(list);

						if (id == AFIdentity.PIPointList || id == AFIdentity.PIPointCollection)
						{
							return AFIdentity.PIPoint;
						}
						else if (id == AFIdentity.PIServer)
						{
							return id;
						}
						else if (id == AFIdentity.PIPoint)
						{
							return AFIdentity.PIPointCollection;
						}
						else if (id == AFIdentity.PIPointCollection || id == AFIdentity.PIIdentity || id == AFIdentity.PIIdentityMapping)
						{
							return id;
						}
					}

					// Any other non-AF list, or one that fails AFValid, gives None.
					return AFIdentity.None;
				}
				else if (afList != null && afList.ItemIdentity == AFIdentity.Element && !(list is AFElements) && list.Count > 0)
				{
					foreach (AFElement element in list)
					{
						if (element.Identity != AFIdentity.Model)
						{
							return AFIdentity.Element;
						}
					}

					return AFIdentity.Model;
				}
				else if (afList != null && afList.ItemIdentity != AFIdentity.None)
				{
					return afList.ItemIdentity;
				}
				else if (list as AFEnumerationSet != null)
				{
					return AFIdentity.EnumerationValue;
				}
				else if (list.Count <= 0)
				{
					afList = list as IAFList;
					if (afList != null && afList.ItemIdentity != AFIdentity.None)
					{
						return afList.ItemIdentity;
					}
					else if (GetIdentity(list) == AFIdentity.NamedCollectionList)
					{
						if (list is AFNamedCollectionList<AFModel>)
						{
							return AFIdentity.Model;
						}
						if (list is AFNamedCollectionList<AFElement>)
						{
							return AFIdentity.Element;
						}
						if (list is AFNamedCollectionList<AFBaseElement>)
						{
							return AFIdentity.BaseElement;
						}
						if (list is AFNamedCollectionList<AFElementTemplate>)
						{
							return AFIdentity.ElementTemplate;
						}
						if (list is AFNamedCollectionList<AFNotificationTemplate>)
						{
							return AFIdentity.NotificationTemplate;
						}
						if (list is AFNamedCollectionList<AFDatabase>)
						{
							return AFIdentity.Database;
						}
						if (list is AFNamedCollectionList<PISystem>)
						{
							return AFIdentity.System;
						}
						if (list is AFNamedCollectionList<AFReferenceType>)
						{
							return AFIdentity.ReferenceType;
						}
						if (list is AFNamedCollectionList<AFEnumerationSet>)
						{
							return AFIdentity.EnumerationSet;
						}
						if (list is AFNamedCollectionList<AFEnumerationValue>)
						{
							return AFIdentity.EnumerationValue;
						}
						if (list is AFNamedCollectionList<AFTable>)
						{
							return AFIdentity.Table;
						}
						if (list is AFNamedCollectionList<AFTableConnection>)
						{
							return AFIdentity.TableConnection;
						}
						if (list is AFNamedCollectionList<AFLayer>)
						{
							return AFIdentity.Layer;
						}
						if (list is AFNamedCollectionList<AFAnalysis>)
						{
							return AFIdentity.Analysis;
						}
						if (list is AFNamedCollectionList<AFEventFrame>)
						{
							return AFIdentity.EventFrame;
						}
						if (list is AFCollectionList<AFConnection>)
						{
							return AFIdentity.Connection;
						}
						if (list is AFCollectionList<AFTransfer>)
						{
							return AFIdentity.Transfer;
						}
						if (list is AFCollectionList<AFCase>)
						{
							return AFIdentity.Case;
						}
						if (list is AFCollectionList<AFEventFrame>)
						{
							return AFIdentity.EventFrame;
						}
					}
					return AFIdentity.None;
				}

				// From here on the list is non-empty, and the first item's identity becomes the
				// default result.
				afid = GetIdentity(list[0]);

				// A base element collection holding elements, notifications, security group users,
				// transfers or cases is reported as BaseElement. Only the collection type and the
				// first item decide this, not the later items.
				if (afid == AFIdentity.Element || afid == AFIdentity.Notification || afid == AFIdentity.SecurityGroupUser || afid == AFIdentity.Transfer || afid == AFIdentity.Case)
				{
					if (list is AFNamedCollectionList<AFBaseElement>)
					{
						return AFIdentity.BaseElement;
					}
				}

				// For mixed element, model or transfer lists, the remaining items are compared by
				// runtime type, starting from the first item.
				if (afid == AFIdentity.Element || afid == AFIdentity.Model || afid == AFIdentity.Transfer)
				{
					object curObject = list[0];

					for (int i = 1; i < list.Count; ++i)
					{
						object curCompare = list[i];
						AFIdentity currentId = GetIdentity(curCompare);
						if (currentId != afid)
						{
							// If the type held so far derives from the current item's type, the
							// result moves to the more general item. For example, if the first
							// item's type derives from the second's, the second item's identity is
							// returned, and later items are compared against it.
							if (curObject.GetType().IsSubclassOf(curCompare.GetType()))
							{
								// If the previous object is a subclass of the current object,
								// then this collection should be categorized by the lower level object
								afid = currentId;
								curObject = curCompare;
							}
							else if (!(curCompare is AFDatabase) && !curCompare.GetType().IsSubclassOf(curObject.GetType()))
							{
								// If the current object is not a subclass of the previous object,
								// then this objects are not related in any way and cannot be split.
								// (PISystem and AFDatabase are exceptions since they cannot be grouped into the same collection anyway)
								// i.e. AFElement and AFAttribute would not split, but AFBaseElement and AFElement would
								return AFIdentity.None;
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}

			return afid;
		}

		/// <summary>
		/// Determines whether [is plural identity] [the specified identity].
		/// </summary>
		/// <param name="identity">The identity.</param>
		/// <returns>
		///   <c>true</c> if [is plural identity] [the specified identity]; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsPluralIdentity(AFIdentity identity)
		{
			// False unless the identity is one of the cases listed below. GetPluralIdentity falls
			// back on this list for identities it does not map explicitly.
			bool isPluralId = false;

			switch (identity)
			{
				case AFIdentity.PISystemsCollection:
				case AFIdentity.NamedCollectionList:
				case AFIdentity.Systems:
				case AFIdentity.UOMs:
				case AFIdentity.UOMClasses:
				case AFIdentity.UOMGroupings:
				case AFIdentity.Databases:
				case AFIdentity.AFSBars:
				case AFIdentity.Analyses:
				case AFIdentity.AnalysisRules:
				case AFIdentity.AnalysisTemplates:
				case AFIdentity.AttributeList:
				case AFIdentity.Attributes:
				case AFIdentity.AttributeTemplates:
				case AFIdentity.BaseElements:
				case AFIdentity.Categories:
				case AFIdentity.CategoriesElement:
				case AFIdentity.CategoriesAttribute:
				case AFIdentity.CategoriesAnalysis:
				case AFIdentity.CategoriesTable:
				case AFIdentity.Connections:
				case AFIdentity.Elements:
				case AFIdentity.ElementTemplates:
				case AFIdentity.EnumerationSets:
				case AFIdentity.Layers:
				case AFIdentity.Members:
				case AFIdentity.Notifications:
				case AFIdentity.NotificationContactTemplates:
				case AFIdentity.NotificationRules:
				case AFIdentity.NotificationRuleSubscribers:
				case AFIdentity.PlugInsAnalysisRule:
				case AFIdentity.PlugInsDataReference:
				case AFIdentity.PlugInsDeliveryChannel:
				case AFIdentity.PlugInsTimeRule:
				case AFIdentity.Ports:
				case AFIdentity.ReferenceTypes:
				case AFIdentity.SecurityGroups:
				case AFIdentity.Tables:
				case AFIdentity.TimeRules:
				case AFIdentity.CollectiveMembers:
				case AFIdentity.EventFrames:
				case AFIdentity.PIUsers:
				case AFIdentity.TableConnections:
				case AFIdentity.SecurityIdentities:
				case AFIdentity.SecurityMappings:
				case AFIdentity.NotificationCategories:
				case AFIdentity.SecurityGroupUsersCollection:
				case AFIdentity.AttributeCommentCollection:
				case AFIdentity.AFElementChild:
				case AFIdentity.ValidationErrors:
				case AFIdentity.PIPointCollection:
				case AFIdentity.PIPointList:
					isPluralId = true;
					break;
			}

			return isPluralId;
		}

		/// <summary>
		/// Gets the plural identity.
		/// </summary>
		/// <param name="identity">The identity.</param>
		/// <returns></returns>
		public static AFIdentity GetPluralIdentity(AFIdentity identity)
		{
			// Maps a singular identity to the identity of its collection. Several category
			// variants collapse onto Categories, Model maps to Elements, and EnumerationValue maps
			// to EnumerationSet.
			switch (identity)
			{
				case AFIdentity.System:
					return AFIdentity.Systems;
				case AFIdentity.AFSBar:
					return AFIdentity.AFSBars;
				case AFIdentity.Analysis:
					return AFIdentity.Analyses;
				case AFIdentity.AnalysisRule:
					return AFIdentity.AnalysisRules;
				case AFIdentity.AnalysisTemplate:
					return AFIdentity.AnalysisTemplates;
				case AFIdentity.BaseElement:
					return AFIdentity.BaseElements;
				case AFIdentity.Element:
					return AFIdentity.Elements;
				case AFIdentity.Attribute:
					return AFIdentity.Attributes;
				case AFIdentity.AttributeTemplate:
					return AFIdentity.AttributeTemplates;
				case AFIdentity.Case:
					return AFIdentity.Cases;
				case AFIdentity.Category:
				case AFIdentity.Categories:
				case AFIdentity.CategoriesElement:
				case AFIdentity.CategoriesAttribute:
				case AFIdentity.CategoriesAnalysis:
				case AFIdentity.CategoriesTable:
				case AFIdentity.NotificationCategories:
					return AFIdentity.Categories;
				case AFIdentity.CategoryElement:
					return AFIdentity.CategoriesElement;
				case AFIdentity.CategoryAttribute:
					return AFIdentity.CategoriesAttribute;
				case AFIdentity.NotificationCategory:
					return AFIdentity.NotificationCategories;
				case AFIdentity.CategoryAnalysis:
					return AFIdentity.CategoriesAnalysis;
				case AFIdentity.CategoryTable:
					return AFIdentity.CategoriesTable;
				case AFIdentity.CollectiveMember:
					return AFIdentity.CollectiveMembers;
				case AFIdentity.Connection:
					return AFIdentity.Connections;
				case AFIdentity.Contact:
					return AFIdentity.Contacts;
				case AFIdentity.Database:
					return AFIdentity.Databases;
				case AFIdentity.ElementTemplate:
					return AFIdentity.ElementTemplates;
				case AFIdentity.EnumerationSet:
					return AFIdentity.EnumerationSets;
				case AFIdentity.EnumerationValue:
					return AFIdentity.EnumerationSet;
				case AFIdentity.EventFrame:
					return AFIdentity.EventFrames;
				case AFIdentity.Layer:
					return AFIdentity.Layers;
				case AFIdentity.Member:
					return AFIdentity.Members;
				case AFIdentity.Model:
					return AFIdentity.Elements;
				case AFIdentity.Notification:
					return AFIdentity.Notifications;
				case AFIdentity.SecurityGroupUser:
				case AFIdentity.SecurityGroupUsersCollection:
					return AFIdentity.SecurityGroupUsersCollection;
				case AFIdentity.NotificationTemplate:
				case AFIdentity.NotificationRuleTemplate:
					return AFIdentity.NotificationRuleTemplates;
				case AFIdentity.PIIdentity:
					return AFIdentity.PIIdentities;
				case AFIdentity.PIIdentityMapping:
					return AFIdentity.PIIdentityMappings;
				case AFIdentity.PIUser:
					return AFIdentity.PIUsers;
				case AFIdentity.PlugInAnalysisRule:
					return AFIdentity.PlugInsAnalysisRule;
				case AFIdentity.PlugInDeliveryChannel:
					return AFIdentity.PlugInsDeliveryChannel;
				case AFIdentity.PlugInTimeRule:
					return AFIdentity.PlugInsTimeRule;
				case AFIdentity.PlugInDataReference:
					return AFIdentity.PlugInsDataReference;
				// Plug-in collection identities map one level up. Applying the method twice climbs
				// two levels, for example PlugInDataReference to PlugInsDataReference to
				// PlugInsCollection.
				case AFIdentity.PlugInsAnalysisRule:
				case AFIdentity.PlugInsDataReference:
				case AFIdentity.PlugInsDeliveryChannel:
				case AFIdentity.PlugInsTimeRule:
					return AFIdentity.PlugInsCollection;
				case AFIdentity.Port:
					return AFIdentity.Ports;
				case AFIdentity.ReferenceType:
					return AFIdentity.ReferenceTypes;
				case AFIdentity.SecurityGroup:
					return AFIdentity.SecurityGroups;
				case AFIdentity.SecurityIdentity:
					return AFIdentity.SecurityIdentities;
				case AFIdentity.SecurityMapping:
					return AFIdentity.SecurityMappings;
				case AFIdentity.Table:
					return AFIdentity.Tables;
				case AFIdentity.TableConnection:
					return AFIdentity.TableConnections;
				case AFIdentity.TimeRule:
					return AFIdentity.TimeRules;
				case AFIdentity.Transfer:
					return AFIdentity.Transfers;
				case AFIdentity.UOM:
					return AFIdentity.UOMs;
				case AFIdentity.UOMClass:
					return AFIdentity.UOMClasses;
				case AFIdentity.UOMGrouping:
					return AFIdentity.UOMGroupings;
				case AFIdentity.ValidationError:
					return AFIdentity.ValidationErrors;
				case AFIdentity.PIPoint:
					return AFIdentity.PIPointCollection;
				// PIServer maps to itself and has no separate plural identity.
				case AFIdentity.PIServer:
					return AFIdentity.PIServer;
				default:
					// An identity that is already plural is returned as is. Anything else gives
					// None.
					if (IsPluralIdentity(identity))
					{
						return identity;
					}
					return AFIdentity.None;
			}
		}

		/// <summary>
		/// Returns the plural template type for the instance type passed in.
		/// i.e. AFElement -> ElementTemplates
		///      AFEventFrame -> EventFrameTemplates
		/// </summary>
		/// <param name="instanceType">Type of object (must be element, case, event frame, notification, transfer or model)</param>
		/// <returns>Corresponding plural template type</returns>
		public static AFIdentity GetPluralTemplateTypeIdentity(Type instanceType)
		{
			// Uses exact type equality, so a subclass of one of the six listed instance types, and
			// any other type, gives None. A null type also gives None.
			AFIdentity templateId = AFIdentity.None;

			if (instanceType != null)
			{
				if (instanceType == typeof(AFCase))
				{
					templateId = AFIdentity.CaseTemplates;
				}
				else if (instanceType == typeof(AFEventFrame))
				{
					templateId = AFIdentity.EventFrameTemplates;
				}
				else if (instanceType == typeof(AFModel))
				{
					templateId = AFIdentity.ModelTemplates;
				}
				else if (instanceType == typeof(AFNotification))
				{
					templateId = AFIdentity.NotificationTemplates;
				}
				else if (instanceType == typeof(AFTransfer))
				{
					templateId = AFIdentity.TransferTemplates;
				}
				else if (instanceType == typeof(AFElement))
				{
					templateId = AFIdentity.ElementTemplates;
				}
			}

			return templateId;
		}

		/// <summary>
		/// Returns the singular template type for the instance type passed in.
		/// i.e. AFElement -> ElementTemplate
		///      AFEventFrame -> EventFrameTemplate
		/// </summary>
		/// <param name="instanceType">Type of object (must be element, case, event frame, notification, transfer or model)</param>
		/// <returns>Corresponding singular template type</returns>
		public static AFIdentity GetTemplateTypeIdentity(Type instanceType)
		{
			// Matches the plural version case for case but returns the singular template identity.
			// It has the same exact-type rule, and None for null or unlisted types.
			AFIdentity templateId = AFIdentity.None;

			if (instanceType != null)
			{
				if (instanceType == typeof(AFCase))
				{
					templateId = AFIdentity.CaseTemplate;
				}
				else if (instanceType == typeof(AFEventFrame))
				{
					templateId = AFIdentity.EventFrameTemplate;
				}
				else if (instanceType == typeof(AFModel))
				{
					templateId = AFIdentity.ModelTemplate;
				}
				else if (instanceType == typeof(AFNotification))
				{
					templateId = AFIdentity.NotificationTemplate;
				}
				else if (instanceType == typeof(AFTransfer))
				{
					templateId = AFIdentity.TransferTemplate;
				}
				else if (instanceType == typeof(AFElement))
				{
					templateId = AFIdentity.ElementTemplate;
				}
			}

			return templateId;
		}

		#endregion

		#region Object::Helpers
		/// <summary>
		/// Prefers the abbreviation and falls back to the unit's name when the abbreviation is null
		/// or empty. A unit that fails AFValid gives an empty string.
		/// </summary>
		internal static string GetUOMAbbreviation(UOM uom)
		{
			if (!AFValid(uom))
				return string.Empty;

			if (!string.IsNullOrEmpty(uom.Abbreviation))
				return uom.Abbreviation;
			else
				return uom.Name;
		}

		/// <summary>
		/// Reads a public instance property named Description through reflection, so any object
		/// type with that property works. A non-string value comes back as null because of the as
		/// cast.
		/// </summary>
		internal static string GetDescription(object afobject)
		{
			if (!AFValid(afobject))
				return string.Empty;

			// AFObject, AFAttribute
			PropertyInfo pi = afobject.GetType().GetProperty("Description");
			if (pi != null)
				return pi.GetValue(afobject, null) as string;

			return string.Empty;
		}

		/// <summary>
		/// Reads the CategoriesString property through reflection. An exception thrown by the
		/// getter is swallowed and gives an empty string. A missing property also gives an empty
		/// string, and a non-string value gives null.
		/// </summary>
		internal static string GetCategoriesString(object afobject)
		{
			string catString = string.Empty;

			try
			{
				if (AFValid(afobject))
				{
					// AFObject, PISystem
					PropertyInfo pi = afobject.GetType().GetProperty("CategoriesString");
					if (pi != null)
						return pi.GetValue(afobject, null) as string;
				}
			}
			catch (Exception)
			{
				// Some objects may not have categories string if offline
			}

			return catString;
		}

		/// <summary>
		/// Works like GetCategoriesString but returns the Categories object. A missing property, a
		/// failing getter or a value of another type all yield null.
		/// </summary>
		internal static AFCategories GetCategoriesProperty(object afobject)
		{
			AFCategories cat = null;

			try
			{
				if (AFValid(afobject))
				{
					// AFObject, PISystem
					PropertyInfo pi = afobject.GetType().GetProperty("Categories");
					if (pi != null)
						return pi.GetValue(afobject, null) as AFCategories;
				}
			}
			catch (Exception)
			{
				// Some objects may not have categories string if offline
			}

			return cat;
		}

		/// <summary>
		/// Gets the PI System that owns the passed in AF object.
		/// </summary>
		/// <param name="afobject">The afobject.</param>
		/// <returns></returns>
		public static PISystem GetPISystem(object afobject)
		{
			// Lookup order: AFObject, then AF list, then PISystem itself, then a reflected
			// PISystem property, then a search object. Null input gives null.
			if (afobject == null)
			{
				return null;
			}

			// AFObject, AFElement, AFAttribute, PISystem, AFSBar, etc.
			AFObject afo = afobject as AFObject;
			if (afo != null)
			{
				return afo.PISystem;
			}

			// If this is a AFList
			IAFList al = afobject as IAFList;
			if (AFValid(al))
			{
				// An AF list answers from its own PISystem, then from its database's PISystem,
				// then from its first item.
				if (al.PISystem != null)
				{
					return al.PISystem;
				}
				else if (al.Database != null)
				{
					return al.Database.PISystem;
				}
				else if (al.Count > 0)
				{
					// Recurses on the first item, so a list of lists is resolved through its first
					// entry. An empty list with no system or database gives null.
					return GetPISystem(((IList)al)[0]);
				}

				return null;
			}

			// PISystem
			PISystem nps = afobject as PISystem;
			if (nps != null)
				return nps;

			// Use reflection
			PropertyInfo pi = afobject.GetType().GetProperty("PISystem");
			if (pi != null)
				return pi.GetValue(afobject, null) as PISystem;

			if (nps == null && afobject is AFSearchBase)
			{
				// AFSearch has collection instead of PISystem property
				return ((AFSearchBase)afobject).PISystem;
			}

			return null;
		}

		/// <summary>
		/// Returns <b>true</b> if the primary member of the <see cref="AFCollective"/>
		/// referenced by the parameter <paramref name="collective"/> is available.
		/// </summary>
		/// <param name="collective"></param>
		/// <returns></returns>
		public static bool IsPrimaryAvailable(AFCollective collective)
		{
			// Null gives false, as does a collective with no primary member. Otherwise the result
			// is the primary member's availability flag.
			if (collective == null)
			{
				return false;
			}

			AFCollectiveMember primaryMember = collective.FindPrimary();
			return primaryMember != null && primaryMember.IsAvailable;
		}

		/// <summary>
		/// Returns <b>true</b> if the <see cref="PISystem"/> referenced by
		/// the parameter <paramref name="system"/> is non-null and is a collective.
		/// </summary>
		/// <param name="system"></param>
		/// <returns></returns>
		public static bool IsCollective(PISystem system)
		{
			// Reading Collective on a non-collective system can throw. Any exception is reported
			// as false rather than passed to the caller.
			try
			{
				return system != null && system.Collective != null;
			}
			// This could happen if a non-collective is queried for the 'collective' property
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Returns <b>true</b> if the <see cref="PIServer"/> referenced by
		/// the parameter <paramref name="server"/> is non-null and is a collective.
		/// </summary>
		/// <param name="server"></param>
		/// <returns></returns>
		public static bool IsCollective(PIServer server)
		{
			// Same rule as the PISystem version: any exception while reading Collective means
			// false.
			try
			{
				return server != null && server.Collective != null;
			}
			// This could happen if a non-collective is queried for the 'collective' property
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the database that owns the passed in AF object.
		/// </summary>
		/// <param name="afobject">The af object.</param>
		/// <returns></returns>
		public static AFDatabase GetDatabase(object afobject)
		{
			// Lookup order: the database itself, then a reflected Database property, then the AF
			// list's database, then search containers, then a single search. Null input gives
			// null.
			if (afobject == null)
			{
				return null;
			}

			AFDatabase db = null;

			if (afobject is AFDatabase)
			{
				return afobject as AFDatabase;
			}

			// Reflection
			PropertyInfo pi = afobject.GetType().GetProperty("Database");
			// A property that exists but holds null, or holds a value of another type, does not
			// end the search. Control falls through to the list and search checks.
			if (pi != null)
			{
				db = pi.GetValue(afobject, null) as AFDatabase;
				if (db != null)
					return db;
			}

			// AFList
			IAFList al = afobject as IAFList;
			if (AFValid(al))
				db = al.Database;

			if (db == null && afobject is AFBaseSearches)
			{
				// Handle collection/list of searches
				AFBaseSearches bs = afobject as AFBaseSearches;

				db = bs.Database;

				// When the search container has no database of its own, afobject is replaced with
				// its first search. The single search check below then reads that search's
				// database. An empty container leaves db null.
				if (db == null && bs.Count > 0)
				{
					// Use the first search to get the database
					afobject = bs[0];
				}
			}

			if (db == null && afobject is AFSearchBase)
				db = ((AFSearchBase)afobject).Database;

			return db;
		}

		/// <summary>
		/// Determines whether the PISystem is connected.
		/// </summary>
		/// <param name="system">The AV system.</param>
		/// <returns>
		///   <c>true</c> if connected; otherwise, <c>false</c>.
		/// </returns>
		public static bool Connected(PISystem system)
		{
			// Short-circuits: a system that fails AFValid or has no ConnectionInfo counts as not
			// connected, and IsConnected is never read in those cases.
			return  AFValid(system) && system.ConnectionInfo != null && system.ConnectionInfo.IsConnected;
		}

		/// <summary>
		/// Determines whether the PIServer is connected.
		/// </summary>
		/// <param name="server">The PI server.</param>
		/// <returns>
		///   <c>true</c> if connected; otherwise, <c>false</c>.
		/// </returns>
		public static bool Connected(PIServer server)
		{
			// Same rule for a PI server: it must pass AFValid and have a non-null ConnectionInfo
			// before IsConnected is read.
			return  AFValid(server) && server.ConnectionInfo != null && server.ConnectionInfo.IsConnected;
		}
		#endregion
	}
}
