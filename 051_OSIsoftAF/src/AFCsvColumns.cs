/*
 * Holds an ordered list of CSV column descriptors and adds lookups on top of it. Name lookups are
 * case-insensitive, the header and type lists are built without duplicates, and filters return new
 * collections chosen by object type, AF identity or the required flag. Types a caller supplies
 * beyond the columns' own ObjType values are kept in a separate list; Types merges that list in,
 * and AddRange carries it over when the source is another AFCsvColumns. TypeFromIdentity turns an
 * AFIdentity value into the SDK type that FindCsvColumnsByIdentity compares against, and SetType
 * retypes columns in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Notification;
using OSIsoft.AF.Collective;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Time;

namespace OSIsoft.AF
{
	public sealed class AFCsvColumns : Collection<AFCsvColumn>
	{
		#region Public Methods

		/// <summary>
		/// Every column is appended in source order, nulls and repeats included, because the
		/// inherited Add rejects neither. A null argument throws ArgumentNullException before
		/// anything is added.
		/// </summary>
		public void AddRange(IEnumerable<AFCsvColumn> columns)
		{
			if (null != columns)
			{
				foreach (AFCsvColumn col in columns)
					this.Add(col);
				// Extra types only travel when the source is itself an AFCsvColumns; a plain list
				// or array adds its columns but no extra types.
				AFCsvColumns collAfcsvCol = columns as AFCsvColumns;
				if (null != collAfcsvCol)
					this.AddExtraTypes(collAfcsvCol.ExtraTypes);
			}
			else
				throw new ArgumentNullException("columns");
		}
		#endregion
		#region Public Properties
		public IList<string> Headers
		{
			// A new list is built on each get, so changing it does not touch the collection.
			// Headers come from ToString rather than Name, and empty ones and nulls are skipped.
			// Repeats are dropped by case-sensitive comparison, keeping the first position:
			// columns rendering as "Tag", "Tag", "Path" give ["Tag", "Path"].
			get
			{
				// don't just copy the names, some columns objects are dupes.
				List<string> headers = new List<string>();
				if (null != headers)
				{
					foreach (AFCsvColumn col in this)
					{
						if (null != col)
						{ // skip nulls
							string header = col.ToString();
							if (!string.IsNullOrEmpty(header) && !headers.Contains(header))
								headers.Add(header);
						}
					}
				}
				return headers;
			}
		}
		#endregion
		#region Dictionary-esque functionality
		/// <summary>
		/// Utility to get selected name.
		/// </summary>
		public AFCsvColumn this[string name]
		{
			// Runs a linear scan comparing Name with ordinal case-insensitive rules and returns
			// the first match. For example, "tag" finds a column named "TAG". A null or empty
			// name, or no match, gives null rather than an exception.
			get
			{
				AFCsvColumn retVal = null;
				if (!string.IsNullOrEmpty(name))
				{
					foreach (AFCsvColumn col in this)
					{
						if ((null != col) && string.Equals(col.Name, name, StringComparison.OrdinalIgnoreCase))
						{
							retVal = col;
							break;
						}
					}
				}
				return retVal;
			}
		}
		/// <summary>
		/// Gets whether name's been added.
		/// </summary>
		public bool Contains(string name)
		{
			// Uses the indexer, so it is case-insensitive and false for a null or empty name.
			return null != this[name];
		}
		/// <summary>
		/// Removes selected name.
		/// </summary>
		public bool Remove(string name)
		{
			bool bRemoved = false;
			// Only the first column with a matching name is found, so a later column with the same
			// name stays in the list. The result is false when nothing matched.
			AFCsvColumn key = this[name];
			if (null != key)
				bRemoved = base.Remove(key);
			return bRemoved;
		}
		#endregion
		#region Type Functionality
		/// <summary>
		/// Gets extratypes.
		/// In most cases, assembly doesn't know about object types that may be returned from methods like GetChildren.
		/// </summary>
		public IList<Type> ExtraTypes { get { return _extraTypes; } }

		/// <summary>
		/// Starts empty, and the ExtraTypes property exposes this same list. Anything a caller adds
		/// through that property skips the duplicate check that AddExtraTypes performs.
		/// </summary>
		private List<Type> _extraTypes = new List<Type>();
		/// <summary>
		/// Gets column objtypes.
		/// </summary>
		public IList<Type> Types
		{
			// Builds a fresh list of the columns' ObjType values in column order, then appends the
			// extra types, with each type appearing once. For example, columns typed AFElement,
			// AFElement and AFAttribute, plus extra types AFElement and AFTable, give [AFElement,
			// AFAttribute, AFTable].
			get
			{
				List<Type> retValue = new List<Type>();
				if (null != retValue)
				{
					foreach (AFCsvColumn col in this)
					{
						if (null != col)
						{ // skip nulls
							Type objType = col.ObjType;
							if (!retValue.Contains(objType))
								retValue.Add(objType);
						}
					}
					if (null != _extraTypes)
					{
						foreach (Type et in _extraTypes)
							if (!retValue.Contains(et)) retValue.Add(et);
					}
				}
				return retValue;
			}
		}
		#endregion
		#region Internal Methods
		/// <summary>
		/// Gets a subset of members of selected type.
		/// </summary>
		public AFCsvColumns FindCsvColumnsByIdentity(AFIdentity identity)
		{
			AFCsvColumns retValue = new AFCsvColumns();
			if (null != retValue)
			{
				// An identity with no case in TypeFromIdentity yields typeof(object). In that case
				// only columns whose ObjType is exactly object are selected.
				Type objType = TypeFromIdentity(identity);
				foreach (AFCsvColumn col in this)
				{
					// The match is on exact type equality, not assignability, so a column typed as
					// a subclass of objType is not selected. Contains(col) here is the inherited
					// item overload and stops the same column from being added twice. The new
					// collection gets no extra types.
					if ((null != col) && (objType == col.ObjType) && !retValue.Contains(col))
						retValue.Add(col);
				}
			}
			return retValue;
		}
		/// <summary>
		/// Works like FindCsvColumnsByIdentity, but the caller gives the Type directly instead of
		/// an AFIdentity.
		/// </summary>
		public AFCsvColumns FindCsvColumnsByType(Type objType)
		{
			AFCsvColumns retValue = new AFCsvColumns();
			if (null != retValue)
			{
				foreach (AFCsvColumn col in this)
				{
					if (null != col && (objType == col.ObjType) && !retValue.Contains(col))
						retValue.Add(col);
				}
			}
			return retValue;
		}
		/// <summary>
		/// Gets the required columns.
		/// </summary>
		public AFCsvColumns GetRequiredCsvColumns()
		{
			// Keeps the columns whose IsRequired is true, in their original order. As with the
			// other filters, extra types are not copied.
			AFCsvColumns retValue = new AFCsvColumns();
			if (null != retValue)
			{
				foreach (AFCsvColumn col in this)
				{
					if (null != col && col.IsRequired && !retValue.Contains(col))
						retValue.Add(col);
				}
			}
			return retValue;
		}
		/// <summary>
		/// Changes the types of all the columns in the list to @see t.
		/// </summary>
		/// <param name="t">New type.</param>
		/// <remarks>Is useful for changing templated retrieval objects from Element to Event Frame.</remarks>
		internal void SetType(Type t)
		{
			// Columns typed as System.Exception keep that type, and all other non-null columns are
			// given t. For example, columns typed AFElement and Exception become AFEventFrame and
			// Exception after SetType(typeof(AFEventFrame)).
			foreach (AFCsvColumn col in this)
				if (null != col && typeof(System.Exception) != col.ObjType)
					col.ObjType = t;
		}
		/// <summary>
		/// Adds additional types the user specified.
		/// </summary>
		internal void AddExtraTypes(IList<Type> types)
		{
			// A null list is ignored. Types already in _extraTypes are skipped, so repeated calls
			// never add the same type twice.
			if (null != types)
			{
				// When the list is missing, the input is copied as given, without removing
				// duplicates.
				if (null == _extraTypes)
					_extraTypes = new List<Type>(types);
				else
				{
					foreach (Type curType in types)
						if (!_extraTypes.Contains(curType)) _extraTypes.Add(curType);
				}
			}
		}

		/// <summary>
		/// Gets the type for a particular AF level identifier.
		/// </summary>
		static private Type TypeFromIdentity(AFIdentity identity)
		{
			// Several identities share one type. All Category* values map to AFCategory, all
			// Categories* to AFCategories, and the PlugIn and PlugIns variants to AFPlugIn and
			// AFPlugIns. A filter by identity therefore cannot tell, for example, element
			// categories from attribute categories.
			Type retValue = typeof(object);
			switch (identity)
			{
				case AFIdentity.Adjustment: retValue = typeof(AFAdjustment); break;
				case AFIdentity.Adjustments: retValue = typeof(AFAdjustments); break;
				case AFIdentity.Analysis: retValue = typeof(AFAnalysis); break;
				// Analyses and Notifications map to a generic named collection instead of a
				// dedicated collection class. Columns must carry that closed generic type to
				// match.
				case AFIdentity.Analyses: retValue = typeof(AFNamedCollection<AFAnalysis>); break;
				case AFIdentity.AnalysisRule: retValue = typeof(AFAnalysisRule); break;
				case AFIdentity.AnalysisRules: retValue = typeof(AFAnalysisRules); break;
				case AFIdentity.AnalysisService: retValue = typeof(AFAnalysisService); break;
				case AFIdentity.AnalysisTemplate: retValue = typeof(AFAnalysisTemplate); break;
				case AFIdentity.AnalysisTemplates: retValue = typeof(AFAnalysisTemplates); break;
				case AFIdentity.Attribute: retValue = typeof(AFAttribute); break;
				case AFIdentity.AttributeList: retValue = typeof(AFAttributeList); break;
				case AFIdentity.Attributes: retValue = typeof(AFAttributes); break;
				case AFIdentity.AttributeTemplate: retValue = typeof(AFAttributeTemplate); break;
				case AFIdentity.AttributeTemplates: retValue = typeof(AFAttributeTemplates); break;
				case AFIdentity.BaseElement: retValue = typeof(AFBaseElement); break;
				case AFIdentity.BaseElements: retValue = typeof(AFBaseElements); break;
				case AFIdentity.Case: retValue = typeof(AFCase); break;
				case AFIdentity.CategoriesAnalysis:
				case AFIdentity.CategoriesAttribute:
				case AFIdentity.CategoriesElement:
				case AFIdentity.CategoriesReferenceType:
				case AFIdentity.CategoriesTable:
				case AFIdentity.CategoriesNotificationRule: retValue = typeof(AFCategories); break;
				case AFIdentity.CategoryAnalysis:
				case AFIdentity.CategoryAttribute:
				case AFIdentity.CategoryElement:
				case AFIdentity.CategoryReferenceType:
				case AFIdentity.CategoryTable:
				case AFIdentity.CategoryNotificationRule: retValue = typeof(AFCategory); break;
				case AFIdentity.CollectionList: retValue = typeof(AFCollection); break;
				case AFIdentity.Collective: retValue = typeof(AFCollective); break;
				case AFIdentity.CollectiveMember: retValue = typeof(AFCollectiveMember); break;
				case AFIdentity.CollectiveMembers: retValue = typeof(AFCollectiveMembers); break;
				case AFIdentity.Connection: retValue = typeof(OSIsoft.AF.Modeling.AFConnection); break;
				case AFIdentity.Connections: retValue = typeof(OSIsoft.AF.Modeling.AFConnections); break;
				case AFIdentity.Contact: retValue = typeof(AFContact); break;
				case AFIdentity.Database: retValue = typeof(AFDatabase); break;
				case AFIdentity.Databases: retValue = typeof(AFDatabases); break;
				case AFIdentity.DataReference: retValue = typeof(AFDataReference); break;
				case AFIdentity.DeliveryChannel: retValue = typeof(AFDeliveryChannel); break;
				case AFIdentity.DeliveryFormat: retValue = typeof(AFDeliveryFormat); break;
				case AFIdentity.DeliveryFormats: retValue = typeof(AFDeliveryFormats); break;
				case AFIdentity.Element: retValue = typeof(AFElement); break;
				case AFIdentity.Elements: retValue = typeof(AFElements); break;
				case AFIdentity.ElementTemplate: retValue = typeof(AFElementTemplate); break;
				case AFIdentity.ElementTemplates: retValue = typeof(AFElementTemplates); break;
				case AFIdentity.EnumerationSet: retValue = typeof(AFEnumerationSet); break;
				case AFIdentity.EnumerationSets: retValue = typeof(AFEnumerationSets); break;
				case AFIdentity.EnumerationValue: retValue = typeof(AFEnumerationValue); break;
				case AFIdentity.EventFrame: retValue = typeof(AFEventFrame); break;
				case AFIdentity.EventFrames: retValue = typeof(AFEventFrames); break;
				case AFIdentity.Layer: retValue = typeof(AFLayer); break;
				case AFIdentity.Layers: retValue = typeof(AFLayers); break;
				case AFIdentity.Libraries: retValue = typeof(AFLibraries); break;
				case AFIdentity.Library: retValue = typeof(AFLibrary); break;
				case AFIdentity.Model: retValue = typeof(AFModel); break;
				case AFIdentity.Notification: retValue = typeof(AFNotification); break;
				case AFIdentity.NotificationContact: retValue = typeof(AFNotificationContact); break;
				case AFIdentity.NotificationContacts: retValue = typeof(AFNotificationContacts); break;
				case AFIdentity.NotificationContactTemplate: retValue = typeof(AFNotificationContactTemplate); break;
				case AFIdentity.NotificationContactTemplates: retValue = typeof(AFNotificationContactTemplates); break;
				case AFIdentity.NotificationContent: retValue = typeof(AFNotificationContent); break;
				case AFIdentity.NotificationContents: retValue = typeof(AFNotificationContents); break;
				case AFIdentity.NotificationRule: retValue = typeof(AFNotificationRule); break;
				case AFIdentity.NotificationRules: retValue = typeof(AFNotificationRules); break;
				case AFIdentity.NotificationRuleSubscriber: retValue = typeof(AFNotificationRuleSubscriber); break;
				case AFIdentity.NotificationRuleSubscribers: retValue = typeof(AFNotificationRuleSubscribers); break;
				case AFIdentity.NotificationRuleTemplate: retValue = typeof(AFNotificationRuleTemplate); break;
				case AFIdentity.NotificationRuleTemplates: retValue = typeof(AFNotificationRuleTemplates); break;
				case AFIdentity.Notifications: retValue = typeof(AFNamedCollection<AFNotification>); break;
				case AFIdentity.NotificationTemplate: retValue = typeof(AFNotificationTemplate); break;
				case AFIdentity.PIIdentity: retValue = typeof(OSIsoft.AF.PI.PIIdentity); break;
				case AFIdentity.PIIdentityMapping: retValue = typeof(OSIsoft.AF.PI.PIIdentityMapping); break;
				case AFIdentity.PIPoint: retValue = typeof(OSIsoft.AF.PI.PIPoint); break;
				case AFIdentity.PIServer: retValue = typeof(OSIsoft.AF.PI.PIServer); break;
				case AFIdentity.PlugInAnalysisRule:
				case AFIdentity.PlugInTimeRule:
				case AFIdentity.PlugInDataReference:
				case AFIdentity.PlugInDeliveryChannel: retValue = typeof(AFPlugIn); break;
				case AFIdentity.PlugInsAnalysisRule:
				case AFIdentity.PlugInsTimeRule:
				case AFIdentity.PlugInsDataReference:
				case AFIdentity.PlugInsDeliveryChannel: retValue = typeof(AFPlugIns); break;
				case AFIdentity.Port: retValue = typeof(OSIsoft.AF.Modeling.AFPort); break;
				case AFIdentity.Ports: retValue = typeof(OSIsoft.AF.Modeling.AFPorts); break;
				case AFIdentity.ReferenceType: retValue = typeof(AFReferenceType); break;
				case AFIdentity.ReferenceTypes: retValue = typeof(AFReferenceTypes); break;
				case AFIdentity.Result: retValue = typeof(AFResult); break;
				case AFIdentity.Results: retValue = typeof(AFResults); break;
				case AFIdentity.SecurityIdentity: retValue = typeof(AFSecurityIdentity); break;
				case AFIdentity.SecurityIdentities: retValue = typeof(AFSecurityIdentities); break;
				case AFIdentity.SecurityMapping: retValue = typeof(AFSecurityMapping); break;
				case AFIdentity.SecurityMappings: retValue = typeof(AFSecurityMappings); break;
				case AFIdentity.System: retValue = typeof(PISystem); break;
				case AFIdentity.Systems: retValue = typeof(PISystems); break;
				case AFIdentity.Table: retValue = typeof(AFTable); break;
				case AFIdentity.Tables: retValue = typeof(AFTables); break;
				case AFIdentity.TableConnection: retValue = typeof(AFTableConnection); break;
				case AFIdentity.TableConnections: retValue = typeof(AFTableConnections); break;
				case AFIdentity.TimeRule: retValue = typeof(AFTimeRule); break;
				case AFIdentity.TimeRules: retValue = typeof(AFTimeRules); break;
				case AFIdentity.Transfer: retValue = typeof(AFTransfer); break;
				// Unknown maps to IDictionary, so columns typed as IDictionary are the ones
				// selected for this identity.
				case AFIdentity.Unknown: retValue = typeof(IDictionary); break;

				// UOM Stuff
				case AFIdentity.UOM: retValue = typeof(UOM); break;
				case AFIdentity.UOMBaseClass: retValue = typeof(UOMBaseClass); break;
				case AFIdentity.UOMBaseClasses: retValue = typeof(UOMBaseClasses); break;
				case AFIdentity.UOMClass: retValue = typeof(UOMClass); break;
				case AFIdentity.UOMClasses: retValue = typeof(UOMClasses); break;
				case AFIdentity.UOMGroup: retValue = typeof(UOMGroup); break;
				case AFIdentity.UOMGroups: retValue = typeof(UOMGroups); break;
				case AFIdentity.UOMDatabase: retValue = typeof(UOMDatabase); break;
				case AFIdentity.UOMs: retValue = typeof(UOMs); break;
				// Any other identity falls back to object. This is the same value as the initial
				// retValue, so an identity added to the enum later also resolves to object.
				default: retValue = typeof(object); break;
			} // switch
			return retValue;
		}
		#endregion
	}
}
