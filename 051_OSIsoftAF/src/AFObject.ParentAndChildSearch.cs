/*
 * Works out where an AF object sits in the object hierarchy. It finds the object's logical parent
 * and its nearest transactable or securable ancestor, builds path strings in several encodings,
 * and locates the children that a path token names. FindParentObject feeds FullPathName, which
 * recurses upward through parent collections or parent objects until it reaches the object the
 * path is relative to, formatting each step for the chosen encoding. The LoadObjects helpers
 * remove duplicates from ID lists and decide which objects still need loading from a PI system.
 * Child lookup dispatches on the token's identity to attribute searches, the systems search,
 * enumeration values, or a child collection found by reflection and cached per object type and
 * identity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Support;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System.Runtime.Serialization;
using System.Security.Permissions;
using OSIsoft.AF.Properties;

namespace OSIsoft.AF
{
	/// <summary>
	/// Provides a basic implementation help to seal AF objects.
	/// </summary>
	public abstract partial class AFObject : IComparable<AFObject>, IComparable, IEquatable<AFObject>, ISerializable, IPIPersist
	{

		#region IAFCore Members

		/// <summary>
		/// Find the parent for this object. If AFObject is Orphaned first parent returned will be last used parent then MyDatabase or MyBaseElement. 
		/// </summary>
		/// <returns></returns>
		internal AFObject FindParentObject()
		{
			AFObject parentObject;

			// The collection from the object context is checked before the identity rules below,
			// so when it has a parent object, that parent wins over the database or PI system
			// fallback.
			AFCollection myParentCollection = ObjectContext != null ? ObjectContext.ParentCollection : null;
			if (myParentCollection != null)
			{
				parentObject = myParentCollection.ParentObject;
				if (parentObject != null)
					return parentObject;
			}

			// These kinds are owned by their database or by the PI system rather than by a parent
			// object; when that owner is null the search falls through to the later checks.
			switch (Identity)
			{
				case AFIdentity.ElementTemplate:
				case AFIdentity.EnumerationSet:
				case AFIdentity.ReferenceType:
				case AFIdentity.Table:
				case AFIdentity.Transfer:
				case AFIdentity.NotificationTemplate:
				case AFIdentity.TableConnection:
					if (MyDatabase != null)
						return MyDatabase;
					break;
				case AFIdentity.UOMDatabase:
				case AFIdentity.Contact:
				case AFIdentity.NotificationContactTemplate:
				case AFIdentity.SecurityIdentity:
				case AFIdentity.SecurityMapping:
					if (PISystem != null)
						return PISystem;
					break;
			}

			// MyParentCollection is consulted only after the context collection and the
			// identity-based owners have failed to give a parent.
			if (MyParentCollection != null)
			{
				parentObject = MyParentCollection.ParentObject;

				if (parentObject != null)
					return parentObject;
			}


			// Objects that have a target use GetTarget(true) when it yields one and fall back to
			// their database otherwise; for example, an analysis with no target returns its
			// Database.
			var analysisTemplate = this as AFAnalysisTemplate;
			if (analysisTemplate != null)
			{
				AFElementTemplate target = analysisTemplate.GetTarget(true);
				return target ?? (AFObject)analysisTemplate.Database;
			}
			var analysis = this as AFAnalysis;
			if (analysis != null)
			{
				AFObject target = analysis.GetTarget(true) as AFObject;
				return target ?? (AFObject)analysis.Database;
			}
			var notification = this as AFNotification;
			if (notification != null)
			{
				AFObject target = notification.GetTarget(true) as AFObject;
				return target ?? (AFObject)notification.Database;
			}
			var ruleSub = this as AFNotificationRule;
			if (ruleSub != null)
			{
				AFElement target = ruleSub.GetTarget(true);
				return target ?? (AFObject)ruleSub.Database;
			}
			var ruleSubTemplate = this as AFNotificationRuleTemplate;
			if (ruleSubTemplate != null)
			{
				AFElementTemplate target = ruleSubTemplate.GetTarget(true);
				return target ?? (AFObject)ruleSubTemplate.Database;
			}
			// A case is parented only by its analysis, with no database fallback.
			var analysisCase = this as AFCase;
			if (analysisCase != null)
				return analysisCase.GetAnalysis(true);

			var eventFrame = this as AFEventFrame;
			if (eventFrame != null)
				return eventFrame.Database;
			
			// Plug-in objects have no collection, so they report their owner: the attribute or
			// attribute template for a data reference, the analysis or analysis template for
			// rules, and the subscriber, contact or template for a delivery channel, checked in
			// that order.
			var dataReference = this as AFDataReference;
			if (dataReference != null)
			{
				if (dataReference.Attribute != null)
					return dataReference.Attribute;
				if (dataReference.Template != null)
					return dataReference.Template;
				return null; // should not occur
			}
			var analysisRule = this as AFAnalysisRule;
			if (analysisRule != null)
			{
				if (analysisRule.Analysis != null)
					return analysisRule.Analysis;
				return analysisRule.AnalysisTemplate;
			}
			var timeRule = this as AFTimeRule;
			if (timeRule != null)
			{
				if (timeRule.Analysis != null)
					return timeRule.Analysis;
				return timeRule.AnalysisTemplate;
			}
			var deliveryChannel = this as AFDeliveryChannel;
			if (deliveryChannel != null)
			{
				if (deliveryChannel.NotificationRuleSubscriber != null)
					return deliveryChannel.NotificationRuleSubscriber;
				if (deliveryChannel.NotificationContact != null)
					return deliveryChannel.NotificationContact;
				if (deliveryChannel.Template != null)
					return deliveryChannel.Template;
				return null; // should not occur
			}
			// An object with no collection and none of the kinds above has no parent.
			return null;
		}

		/// <summary>
		/// Locates the parent of this object via MyParentCollection, or via PlugIn lookups if specified.
		/// </summary>
		internal AFObject FindTransactedParentObject(bool searchPlugInParents)
		{
			// An object that carries its own transactable state is its own transaction root, so
			// the search stops before walking up.
			if (AFTransactable != null)
				return this;

			// When a collection exists, it carries the search upward and the plug-in branch below
			// is never reached.
			if (MyParentCollection != null)
				return MyParentCollection.FindTransactedParentObject(searchPlugInParents);

			if (searchPlugInParents)
			{
				// Unlike FindParentObject, a data reference resolves one level further: to the
				// attribute's element or to the attribute template's element template, not to the
				// attribute itself.
				var dataReference = this as AFDataReference;
				if (dataReference != null)
				{
					if (dataReference.Attribute != null)
						return dataReference.Attribute.Element;
					if (dataReference.Template != null)
						return dataReference.Template.ElementTemplate;
					return null; // should not occur
				}
				var analysisRule = this as AFAnalysisRule;
				if (analysisRule != null)
				{
					if (analysisRule.Analysis != null)
						return analysisRule.Analysis;
					return analysisRule.AnalysisTemplate;
				}
				var timeRule = this as AFTimeRule;
				if (timeRule != null)
				{
					if (timeRule.Analysis != null)
						return timeRule.Analysis;
					return timeRule.AnalysisTemplate;
				}
				// The order differs from FindParentObject: rule, rule template, notification,
				// notification template, then the channel's template.
				var deliveryChannel = this as AFDeliveryChannel;
				if (deliveryChannel != null)
				{
					if (deliveryChannel.NotificationRule != null)
						return deliveryChannel.NotificationRule;
					if (deliveryChannel.NotificationRuleTemplate != null)
						return deliveryChannel.NotificationRuleTemplate;
					if (deliveryChannel.Notification != null)
						return deliveryChannel.Notification;
					if (deliveryChannel.NotificationTemplate != null)
						return deliveryChannel.NotificationTemplate;
					return deliveryChannel.Template; // should not occur
				}
			}
			return null;
		}

		/// <summary>
		/// Locates the nearest parent of this object that supports security, via MyParentCollection, or via PlugIn lookups if specified.
		/// </summary>
		internal AFObject FindSecurableParentObject(bool searchPlugInParents)
		{
			// A securable object answers for itself before any parent is considered.
			if (this is IAFSecurable)
				return this;

			if (MyParentCollection != null)
				return MyParentCollection.FindSecurableParentObject(searchPlugInParents);

			if (searchPlugInParents)
			{
                // Objects without a collection take the transaction root from
                // FindTransactedParentObject; if that root is not securable, null is returned
                // without climbing further.
                AFObject transactedParent = FindTransactedParentObject(true);
                if (transactedParent is IAFSecurable)
                {
                    return transactedParent;
                }
			}

			return null;
		}

		/// <summary>
		/// Starts a path build with no recursion stack.
		/// </summary>
		internal string FullPathName(AFEncodeType encodeType, AFObject relativeTo = null, bool inLoad = false, bool checkInverseRelativity = true)
		{
			return FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity, null);
		}

		/// <summary>
		/// Builds the path recursively: each call renders this object's segment and asks its parent
		/// collection or parent object for the rest. It stops at relativeTo (giving "." or "..") or
		/// at an object with no parent. FriendlyName output reads from child to parent through
		/// resource formats; the other encodings read from parent to child with backslashes and
		/// "Collection[name]" segments.
		/// </summary>
		internal virtual string FullPathName(AFEncodeType encodeType, AFObject relativeTo, bool inLoad, bool checkInverseRelativity, Stack<AFObject> recurseList)
		{
			var parentCollection = MyParentCollection;
			AFObject parentObject = null;
			// If i'm a element or eventFrame then i need to know if i'm relative to my parentObject or myself, as i'm not in a collection
			var elementItem = this as AFElement;
			if (elementItem != null)
			{
				// relativeTo is reduced to its base element; when that element directly contains
				// this one, the path goes through its Elements collection and so stays relative to
				// it.
				var relativeToElement = relativeTo == null ? null : relativeTo.MyBaseElement as AFElement;
				if (relativeToElement != null && relativeToElement.Elements.Contains(elementItem))
				{
					parentCollection = relativeToElement.Elements;
				}
				else if (elementItem.GetIsRoot(inLoad) && CheckRelativeToRoot(relativeTo, parentCollection, recurseList))
				{
					// A root element that is not anchored under relativeTo is placed in its
					// database's Elements collection, with the database as parent object.
					parentCollection = elementItem.Database.Elements;
					parentObject = elementItem.Database;
				}
			}
			var eventFrame = this as AFEventFrame;
			if (eventFrame != null)
			{
				var relativeToElement = relativeTo == null ? null : relativeTo.MyBaseElement as AFEventFrame;
				if (relativeToElement != null && relativeToElement.EventFrames.Contains(eventFrame))
				{
					parentCollection = relativeToElement.EventFrames;
				}
				else if (eventFrame.GetIsRoot(inLoad) && CheckRelativeToRoot(relativeTo, parentCollection, recurseList))
				{
					// A root event frame gets no collection, so the parent-object branch below
					// renders it as an EventFrames segment under its database.
					parentCollection = null;
					parentObject = eventFrame.Database;
				}
			}

			if (relativeTo == this)
			{
				// relativeTo is this object: the result is "." or the localized "this" form.
				return encodeType == AFEncodeType.FriendlyName ? CurrentCultureFormat(Resources.FMT_PATH_This, EncodeName(encodeType, inLoad)) : ".";
			}
			// relativeTo is a direct child of this object: the result is "..". Passing false for
			// checkInverseRelativity skips this extra FindParentObject call, which the
			// FriendlyName overloads do.
			if (relativeTo != null && checkInverseRelativity && relativeTo.FindParentObject() == this)
			{
				return encodeType == AFEncodeType.FriendlyName ? CurrentCultureFormat(Resources.FMT_PATH_Parent, EncodeName(encodeType, inLoad)) : "..";
			}
			
			// Without a collection, the segment is built from the parent object instead.
			if (parentCollection == null)
			{
				if (parentObject == null)
					parentObject = FindParentObject();
				if (parentObject != null)
				{
					if (encodeType == AFEncodeType.FriendlyName)
					{
						if ((eventFrame != null && relativeTo != null && checkInverseRelativity && relativeTo.FindParentObject() == this)) // when true ret ".."
							return CurrentCultureFormat(Resources.FMT_PATH_Parent, EncodeName(encodeType, inLoad));
						// When the parent is the anchor, the friendly path is just this name.
						// Otherwise the parent's path is joined through FMT_PATH_In, or the name
						// stands alone when that path is empty.
						if (relativeTo == parentObject)
							return EncodeName(encodeType, inLoad);
						else
						{
							string res = parentObject.FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity, recurseList);
							return String.IsNullOrEmpty(res) ? EncodeName(encodeType, inLoad) : InvariantCultureFormat(Resources.FMT_PATH_In, EncodeName(encodeType, inLoad), res);
						}
					}
					if (encodeType == AFEncodeType.IDOnly)
					{
						// In ID encoding, database-parented objects, analyses, notification rules
						// and notifications are lifted to the PI system unless relativeTo's
						// database is that same parent object.
						if (parentObject is AFDatabase || this is AFNotificationRule || this is AFAnalysis || this is AFNotification)
						{
							if (relativeTo == null || relativeTo.MyDatabase != parentObject)
								parentObject = parentObject.PISystem;
						}
					}

					// These kinds get a named collection segment here; for example, under Name
					// encoding an analysis "A" whose parent path is P becomes "P\Analyses[A]".
					string collectionName = null;

					if (this is AFContact)
					{
						collectionName = "Contacts";
					}
					else if (this is AFAnalysis)
					{
						collectionName = AFIdentity.Analyses.ToString();
					}
					else if (this is AFNotificationRule)
					{
						collectionName = AFIdentity.NotificationRules.ToString();
					}
					else if (this is AFNotificationRuleTemplate)
					{
						collectionName = AFIdentity.NotificationRuleTemplates.ToString();
					}
					else if (this is AFNotification)
					{
						collectionName = AFIdentity.Notifications.ToString();
					}
					else if (this is AFTransfer)
					{
						collectionName = "Transfers";
					}
					else if (this is AFCase)
					{
						collectionName = "Cases";
					}
					else if (eventFrame != null)
					{
						if (relativeTo != parentObject && relativeTo != null && checkInverseRelativity && relativeTo.FindParentObject() == this)
							return "..";
						collectionName = AFIdentity.EventFrames.ToString();
					}

					if (collectionName != null)
					{
						// Directly under the anchor, ShortName gives the bare name and the other
						// encodings give "Collection[name]".
						if (relativeTo == parentObject)
						{
							if (encodeType == AFEncodeType.ShortName)
								return EncodeName(encodeType, inLoad);
							return InvariantCultureFormat("{0}[{1}]", collectionName, EncodeName(encodeType, inLoad));
						}
						if (encodeType == AFEncodeType.IDOnly)
						{
							// IDs within the same PI system: "Analyses[{id}]" when relativeTo is
							// that database, "\Analyses[{id}]" when relativeTo is elsewhere in the
							// same database, and otherwise the parent's path plus the segment.
							if (this is AFAnalysis || this is AFNotificationRule || this is AFNotification)
							{
								if (relativeTo != null && relativeTo.PISystem == PISystem)
								{
									if (relativeTo is AFDatabase && MyDatabase == relativeTo.MyDatabase)
										return InvariantCultureFormat("{0}[{1}]", collectionName, EncodeName(encodeType, inLoad));
									if (relativeTo.MyDatabase == MyDatabase)
										return InvariantCultureFormat(@"\{0}[{1}]", collectionName, EncodeName(encodeType, inLoad));
									return InvariantCultureFormat(@"{0}\{1}[{2}]", parentObject.FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity, recurseList), collectionName, EncodeName(encodeType, inLoad));
								}
							}
						}
						// ShortName leaves out the collection name ("p1\name"); the other
						// encodings give "p1\Collection[name]".
						string p1 = parentObject.FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity, recurseList);
						if (encodeType == AFEncodeType.ShortName)
							return InvariantCultureFormat(@"{0}\{1}", p1, EncodeName(encodeType, inLoad));
						return InvariantCultureFormat("{0}\\{1}[{2}]", p1, collectionName, EncodeName(encodeType, inLoad));
					}
					// Kinds with no collection name here, such as databases or UOM databases, are
					// named by their identity: the bare identity for a UOM database under the
					// anchor, ".\Identity" for others, or the parent path plus "\Identity".
					if (relativeTo == parentObject)
					{
						// database or UOM dbs
						if (this is UOMDatabase)
							return Identity.ToString();
						return InvariantCultureFormat("{0}{1}", @".\", Identity.ToString());
					}
					else
					{
						string p2 = parentObject.FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity, recurseList);
						return InvariantCultureFormat("{0}{1}{2}", p2, @"\", Identity.ToString());
					}
				}
				// With no parent object, the encoded name alone is the whole path.
				return EncodeName(encodeType, inLoad);
			}
			if (encodeType == AFEncodeType.FriendlyName)
			{
				// In friendly form, the collection supplies the text that follows this name; an
				// empty result leaves just the name.
				string p = parentCollection.FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity, recurseList);
				return String.IsNullOrEmpty(p) ? EncodeName(encodeType, inLoad) : InvariantCultureFormat("{0}{1}", EncodeName(encodeType, inLoad), p);
			}
			// The collection decides whether the name is bracketed as "prefix[name]" or joined
			// directly to the prefix, so any separator in the unbracketed form must come from the
			// collection's path.
			if (parentCollection.NameNeedsToBeSpecified(encodeType))
			{
				string p = parentCollection.FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity, recurseList);
				return InvariantCultureFormat("{0}[{1}]", p, EncodeName(encodeType, inLoad));
			}
			else
			{
				string p = parentCollection.FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity, recurseList);
				return InvariantCultureFormat("{0}{1}", p, EncodeName(encodeType, inLoad));
			}
		}

		/// <summary>
		/// Decides whether a root element or event frame is rendered from its database. It does so
		/// when there is no anchor or the anchor is a PI system or database; otherwise only when
		/// the current collection's owner is already on the recursion stack.
		/// </summary>
		private static bool CheckRelativeToRoot(AFObject relativeTo, AFCollection parentCollection, Stack<AFObject> recurseList)
		{
			if (relativeTo == null)
				return true;
			if (relativeTo is PISystem)
				return true;
			if (relativeTo is AFDatabase)
				return true;
			if (parentCollection != null && recurseList != null)
			{
				var item = parentCollection.ParentObject;
				return recurseList.Contains(item);
			}
			return false;
		}

		internal static string EscapeInvalidChararacters(string name)
		{
			string invalidChars;
			// A name that fails ValidateName is quoted with its single quotes doubled; for
			// example, if a'b fails, it becomes 'a''b'. Valid names are returned unchanged.
			return !ValidateName(name, out invalidChars) ? @"'" + name.Replace(@"'", @"''") + @"'" : name;
		}

		internal virtual string GetEncodedName(AFEncodeType encodeType, bool inLoad)
		{
			var item = this as IAFNamedObject;
			if (item != null)
			{
				// While loading, GetMyName is used instead of the Name property; objects without a
				// name fall back to ToString.
				return inLoad ? GetMyName() : item.Name;
			}
			return ToString();
		}

		internal string EncodeName(AFEncodeType encodeType, bool inLoad = false)
		{
			if (encodeType == AFEncodeType.IDOnly)
				return ID.ToString("B");
			string encodedName = GetEncodedName(encodeType, inLoad);
			switch (encodeType)
			{
				case AFEncodeType.ShortName:
				case AFEncodeType.Name:
				case AFEncodeType.LongName:
					break;
				case AFEncodeType.IDThenName:
					// IDThenName gives "{id};name" and NameThenID gives "name;{id}"; a null name
					// leaves only the ID.
					return encodedName == null ? ID.ToString("B") : ID.ToString("B") + @";" + encodedName;
				case AFEncodeType.NameThenID:
					return encodedName == null ? ID.ToString("B") : encodedName + @";" + ID.ToString("B");
				case AFEncodeType.FriendlyName:
					{
						// The friendly form is the identity text plus the name through a resource
						// format; cases and UOM databases have their own forms.
						if (this is AFCase)
							return CurrentCultureFormat(Resources.FMT_FRIENDLY_CASE_NAME, ToString());

						if (this is UOMDatabase)
							return IdentityString;
						if (encodedName == null)
							encodedName = ID.ToString("B");

						return CurrentCultureFormat(Resources.FMT_FRIENDLY_NAME, IdentityString, encodedName);
					}
				default:
					break;
			}
			return encodedName ?? ID.ToString("B");
		}

		/// <summary>
		/// Creates a friendly name is a logical full path name. This is a fully qualified full path name that omits all name constructs and just relies on the software for resolution try to parse these.
		/// </summary>
		[DebuggerStepThrough]
		internal string FriendlyName(bool inLoad = true, bool addDatabaseName = false)
		{
			// With addDatabaseName the path is absolute and checks inverse relativity. Otherwise
			// it is anchored at the database, or at the PI system for databases, or left
			// unanchored for the PI system itself.
			if (addDatabaseName)
			{
				return FullPathName(AFEncodeType.FriendlyName, null, inLoad, true);
			}
			else if (MyDatabase != null && !(this is AFDatabase))
			{
				return FullPathName(AFEncodeType.FriendlyName, MyDatabase, inLoad, false);
			}
			else if (!(this is PISystem))
			{
				return FullPathName(AFEncodeType.FriendlyName, PISystem, inLoad, false);
			}
			else
			{
				return FullPathName(AFEncodeType.FriendlyName, null, inLoad, false);
			}
		}
		/// <summary>
		/// Creates a friendly name is a logical full path name. This is a fully qualified full path name that omits all name constructs and just relies on the software for resolution try to parse these.
		/// </summary>
		[DebuggerStepThrough]
		internal string FriendlyName(AFObject relativeTo, bool inLoad = true)
		{
			// Uses the caller's anchor without the inverse-relativity check.
			return FullPathName(AFEncodeType.FriendlyName, relativeTo, inLoad, false);
		}
		/// <summary>
		/// Gets friendly name of type of the AFObject (uses embedded resources in friendly name).
		/// </summary>
		internal string IdentityString
		{
			get
			{
				string identityAsString;
				// The resource key is built from the identity, with separate keys for extended
				// properties and PI state sets.
				if (Identity == AFIdentity.ExtendedProperty && this is AFExtendedProperty)
				{
					identityAsString = "ENUMExtra_AFIdentity_ExtendedProperty";
				}
				else if (Identity == AFIdentity.EnumerationSet && ((AFEnumerationSet)this).IsPIStateSet)
				{
					identityAsString = "ENUMExtra_AFIdentity_DigitalStateSet";
				}
				else
				{
					identityAsString = "ENUM_AFIdentity_" + Identity;
				}

                var result = Resources.ResourceManager.GetString(identityAsString);
                // When no resource string exists, the text of StorageForIdentity is used instead.
                if (String.IsNullOrEmpty(result))
                    result = StorageForIdentity.ToString();
                return result;
			}
		}
		
		/// <summary>
		/// Checks the list using its first item, which must be non-null and already in a database,
		/// and takes that item's PI system and query date. It then collects the distinct, non-empty
		/// IDs of items that are not yet loaded, checking each against that system. A null or empty
		/// list returns an empty list, with system left null and queryDate at MinValue.
		/// </summary>
		internal static IList<Guid> LoadObjects<T>(IList<T> objects, string paramName, out PISystem system, out AFTime queryDate) where T : AFObject, IAFNamedObject, IAFTransactable
		{
			system = null;
			queryDate = AFTime.MinValue;
			if (objects == null || objects.Count == 0)
				return ArrayHelper<Guid>.EmptyList;
			T firstItem = objects[0];
			if (firstItem == null)
				throw new ArgumentNullException(string.Format(CultureInfo.InvariantCulture, "{0}[0]", paramName));
			if (firstItem.MyDatabase == null)
				throw new ArgumentException(AFSupport.FormatString(Resources.ERR_MUST_ADD_TO_COLLECTION, firstItem.FriendlyName()), paramName);
			system = firstItem.PISystem;
			CheckNullOrDeleted("system", system);
			queryDate = AFVersion.GetQueryDate(firstItem);
			HashSet<Guid> used = new HashSet<Guid>();
			List<Guid> loadArray = new List<Guid>(objects.Count);
			foreach (T item in objects)
			{
				// Later null entries give Guid.Empty and are skipped rather than rejected.
				Guid myId = (item as AFObject)?.ID ?? Guid.Empty;
				if (myId != Guid.Empty && !used.Contains(myId))
				{
					VerifySystemParameter(paramName, system, item, true);
					// Only IDs put into the load list are recorded as used, so a repeat of an
					// already-loaded item is checked again but never added.
					if (item.AFTransactable.IsLoaded == false)
					{
						loadArray.Add(myId);
						used.Add(myId);
					}
				}
			}
			return loadArray;
		}

		/// <summary>
		/// Returns one slot per input ID, in the same order and null by default. A slot is filled
		/// only when the manager finds the object loaded and not deleted. IDs that are unresolved
		/// or not loaded go once each into needsLoaded, which stays null for null or empty input.
		/// </summary>
		internal static IList<T> LoadObjects<T>(PISystem system, AFIdentity identity, Guid[] ids, object queryDate, out AFTime resolvedQueryDate, out IList<Guid> needsLoaded) where T : AFObject, IAFNamedObject
		{
			CheckNullOrDeleted("system", system);
			needsLoaded = null;
			resolvedQueryDate = AFTime.ResolveQueryDate(queryDate);
			List<T> result = new List<T>(new T[ids != null ? ids.Length : 0]);
			if ((ids != null ? ids.Length : 0) > 0)
			{
				HashSet<Guid> used = new HashSet<Guid>();
				needsLoaded = new List<Guid>(ids.Length);
				for (int i = 0; i < ids.Length; i++)
				{
					Guid guid = ids[i];
					// Only the first occurrence of an ID is looked up; for ids [a, b, a] with both
					// loaded the result is [A, B, null].
					if (!used.Contains(guid))
					{
						T item = system.Manager.FindObject<T>(resolvedQueryDate, identity, guid, true);
						if (item?.AFTransactable?.IsLoaded != true)
						{
							needsLoaded.Add(guid);
						}
						else if (!item.IsDeleted)
						{
							result[i] = item;
						}
						used.Add(guid);
					}
				}
			}
			return result;
		}

		#endregion

		/// <summary>
		/// Base hook that does nothing; subclasses may resolve references to other objects for the
		/// given system and time.
		/// </summary>
		internal virtual void SetReferencedObjects(PISystem system, AFTime queryDate)
		{
			// override as appropriate
		}

		#region Child Object Search


		/// <summary>
		/// Chooses the search from the token identity. Attribute tokens search instance attributes
		/// (a base element, an attribute with children, or a PI server's points) and then fall
		/// through to the template search. Attribute template tokens search only templates.
		/// </summary>
		private AFObject FindChildAttributes(ref AFPathToken pathToken, bool handlePathInName, bool returnFoundItems, AFExcludedOption excludedOption, out IList<AFObject> foundItems)
		{
			bool filterExcludedInstance = false;
			bool filterExcludedTemplate = false;
			switch (pathToken.Identity)
			{
				case AFIdentity.Attributes:
				case AFIdentity.Attribute:
					filterExcludedInstance = true;
					filterExcludedTemplate = true;
					break;
				case AFIdentity.AttributeTemplates:
				case AFIdentity.AttributeTemplate:
					filterExcludedTemplate = true;
					break;
			}
			if (filterExcludedInstance)
			{
				AFBaseElement be = this as AFBaseElement;
				if (be != null)
				{
					// The token "[.]" (any case) with an empty ID selects the default attribute;
					// if there is none, the normal search runs with "[.]" as the name.
					if (pathToken.IsNameOrID && string.Equals(pathToken.Name, "[.]", StringComparison.OrdinalIgnoreCase) && pathToken.ID == Guid.Empty)
					{
						if (be.DefaultAttribute != null)
						{
							return AFCollection.AddFoundItem(be.DefaultAttribute, returnFoundItems, out foundItems);
						}
					}
					AFAttribute foundAttribute = be.Attributes.FindItemsInCollection(ref pathToken, this, handlePathInName, returnFoundItems, out foundItems);
					return FilterExcludedAttributes(foundAttribute, foundItems, excludedOption);
				}
				AFAttribute atMe = this as AFAttribute;
				if (atMe != null && atMe.HasChildren)
				{
					AFAttribute foundAttribute = atMe.Attributes.FindItemsInCollection(ref pathToken, this, handlePathInName, returnFoundItems, out foundItems);
					return FilterExcludedAttributes(foundAttribute, foundItems, excludedOption);
				}
				PIServer p = this as PIServer;
				if (p != null)
				{
					return PIPoint.FindItemsInCollection(ref pathToken, p, handlePathInName, returnFoundItems, out foundItems);
				}
			}
			if (filterExcludedTemplate)
			{
				AFElementTemplate et = this as AFElementTemplate;
				if (et != null)
				{
					if (pathToken.IsNameOrID && string.Equals(pathToken.Name, "[.]", StringComparison.OrdinalIgnoreCase) && pathToken.ID == Guid.Empty)
					{
						var defaultAttr = et.FindDefaultAttribute();
						if (defaultAttr != null)
						{
							return AFCollection.AddFoundItem(defaultAttr, returnFoundItems, out foundItems);
						}
					}
					return et.AttributeTemplates.FindItemsInCollection(ref pathToken, this, handlePathInName, returnFoundItems, out foundItems);
				}
				AFAttributeTemplate ataMe = this as AFAttributeTemplate;
				if (ataMe != null && ataMe.HasChildren)
				{
					return ataMe.AttributeTemplates.FindItemsInCollection(ref pathToken, this, handlePathInName, returnFoundItems, out foundItems);
				}
			}
			// No applicable owner was found, so there is no result and no list.
			foundItems = null;
			return null;
		}

		/// <summary>
		/// Applies the exclusion option. When excluded attributes are hidden, an excluded primary
		/// result is dropped, excluded entries are removed from the list in place, and the first
		/// remaining attribute becomes the result. The list is filtered only when a primary result
		/// came in.
		/// </summary>
		private static AFAttribute FilterExcludedAttributes(AFAttribute found, IList<AFObject> foundItems, AFExcludedOption excludedOption)
		{
			bool showAllowed = false;

			// An option value outside these three leaves excluded attributes hidden.
			switch (excludedOption)
			{
				case AFExcludedOption.FindExcluded:
					showAllowed = true;
					break;
				case AFExcludedOption.OmitExcluded:
					showAllowed = false;
					break;
				case AFExcludedOption.UseGlobalSetting:
					showAllowed = AFGlobalSettings.ShowExcludedAttributes;
					break;
			}

			if (showAllowed) // then show it all
			{
				return found;
			}
			// omit out any excluded
			if (found != null)
			{
				if (found.IsExcluded)
				{
					// omit the excluded one
					found = null;
				}
				if (foundItems != null)
				{
					List<AFAttribute> removeThese = null;
					foreach (var item in foundItems)
					{
						AFAttribute attr = item as AFAttribute;
						if (attr != null)
						{
							if (attr.IsExcluded)
							{
								if (removeThese == null)
									removeThese = new List<AFAttribute>();
								removeThese.Add(attr);
							}
							else if (found == null)
							{
								found = attr;
							}
						}
					}
					// Removal is deferred until after the loop, so the list is not changed while
					// it is being enumerated.
					if (removeThese != null)
					{
						foreach (var item in removeThese)
						{
							foundItems.Remove(item);
						}
					}
				}
			}
			return found;
		}

		/// <summary>
		/// Finds the child (or children, with <paramref name="returnFoundItems"/>) that
		/// <paramref name="pathToken"/> names: attributes and attribute templates through
		/// FindChildAttributes, the values of an enumeration set in the set, anything else in the
		/// child collection of this object whose identity or item identity is the token's identity.
		/// </summary>
		internal virtual AFObject FindChildObjects(ref AFPathToken pathToken, bool handlePathInName, bool returnFoundItems, out IList<AFObject> foundItems, IDictionary nodeValues = null, AFExcludedOption excludedOption = AFExcludedOption.UseGlobalSetting)
		{
			switch (pathToken.Identity)
			{
				case AFIdentity.Attribute:
				case AFIdentity.Attributes:
				case AFIdentity.AttributeTemplate:
				case AFIdentity.AttributeTemplates:
					return FindChildAttributes(ref pathToken, handlePathInName, returnFoundItems, excludedOption, out foundItems);
				case AFIdentity.System:
				case AFIdentity.Systems:
					return AFPath.FindItemsInSystemsCollection(ref pathToken, this, returnFoundItems, out foundItems);
				case AFIdentity.EnumerationValue:
					if (this is AFEnumerationSet enumerationSet)
						return enumerationSet.FindItemsInCollection(ref pathToken, this, handlePathInName, returnFoundItems, out foundItems);
					break;
			}

			// Identities not handled above are looked up in a child collection found by
			// reflection; if this type has none, the result is null.
			AFCollection collection = GetChildCollection(pathToken.Identity);
			if (collection == null)
			{
				foundItems = null;
				return null;
			}
			return collection.FindObjectInCollection(ref pathToken, this, handlePathInName, returnFoundItems, out foundItems);
		}

		/// <summary>
		/// Caches, per runtime type and requested identity, the property holding the matching child
		/// collection; a null result is cached too, so types without such a property are scanned
		/// only once.
		/// </summary>
		private static readonly System.Collections.Concurrent.ConcurrentDictionary<KeyValuePair<Type, AFIdentity>, System.Reflection.PropertyInfo> _childCollectionProperties =
			new System.Collections.Concurrent.ConcurrentDictionary<KeyValuePair<Type, AFIdentity>, System.Reflection.PropertyInfo>();

		/// <summary>
		/// The child collection of this object that holds objects of <paramref name="identity"/>
		/// (or is that collection itself); null when this kind of object has none.
		/// </summary>
		internal AFCollection GetChildCollection(AFIdentity identity)
		{
			// The factory scans instance properties of any visibility, skipping indexers,
			// non-collection types and abstract collection types. A property matches when its
			// collection identity, or that collection's item identity, equals the request, so both
			// Elements and Element tokens reach the same collection. The first match in
			// GetProperties order wins.
			var key = new KeyValuePair<Type, AFIdentity>(GetType(), identity);
			System.Reflection.PropertyInfo property = _childCollectionProperties.GetOrAdd(key, k =>
			{
				const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
				foreach (System.Reflection.PropertyInfo candidate in k.Key.GetProperties(flags))
				{
					if (candidate.GetIndexParameters().Length != 0 || !typeof(AFCollection).IsAssignableFrom(candidate.PropertyType) || candidate.PropertyType.IsAbstract)
						continue;
					// One class holds every kind of category: the collection itself tells which kind.
					AFIdentity collectionIdentity = candidate.PropertyType == typeof(AFCategories)
						? (candidate.GetValue(this) as AFCollection)?.Identity ?? AFIdentity.Unknown
						: AFObject.TypeToIdentity(candidate.PropertyType);
					if (collectionIdentity == AFIdentity.Unknown)
						continue;
					if (collectionIdentity == k.Value || AFCollection.GetItemIdentity(collectionIdentity) == k.Value)
						return candidate;
				}
				return null;
			});
			// The cached property is read on this instance on every call, so the collection
			// returned belongs to the current object.
			return property?.GetValue(this) as AFCollection;
		}

		/// <summary>
		/// Single-item lookup: it builds a token, asks for no list, and uses the global exclusion
		/// setting.
		/// </summary>
		internal AFObject FindChildObject(AFIdentity childIdentity, string childName, Guid childID, bool preferName = false, bool handlePathInName = false, IDictionary nodeValues = null)
		{
			IList<AFObject> foundItems;
			AFPathToken pathToken = new AFPathToken(childIdentity, childName, childID, preferName, false);
			return FindChildObjects(ref pathToken, handlePathInName, false, out foundItems, nodeValues, AFExcludedOption.UseGlobalSetting);
		}

		#endregion
	}
}
