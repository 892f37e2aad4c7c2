/*
 * Holds one named extended property whose value can be any serializable object, kept inside a
 * parent AFExtendedProperties collection that is told of every value change, rename and check-in.
 * Values arrive from service headers through UpdateHeaderImplementation, from callers through the
 * Value setter, and from XML or CSV import through ImportNodeUpdate and ImportDeferred. GetChanges
 * and ExportCore send them back out. A stored value may be an AFValueDelayed placeholder, which
 * the Value getter replaces on first read with the result or with the exception the read threw. A
 * lazily built dictionary maps XML column names to CSV column names, and both export and import
 * use it.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Principal;
using System.Security.AccessControl;

using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AF.Support;
using OSIsoft.AF.Analysis;

using System.Diagnostics.CodeAnalysis;

namespace OSIsoft.AF.Asset
{
    #region class AFExtendedProperty

    internal sealed class AFExtendedProperty : AFObject, IAFNamedObject, IComparable<AFExtendedProperty>
    {
        // Object type used in CSV files
        internal const string CSV_OBJECT_TYPE = "ExtendedProperty";

        // CSV column names for these fields
        internal const string CSV_TYPE_COL = "ExtendedPropertyType";
        internal const string CSV_VALUE_COL = "ExtendedPropertyValue";

        /// <summary>
        /// Builds two CSV column definitions, one for the property type and one for the value. Both
        /// are tagged with the ExtendedProperty object type and with IDictionary. The last argument
        /// is Type for the type column and object for the value column, and SetType stamps
        /// IDictionary on the whole set.
        /// </summary>
        internal static AFCsvColumns GetCsvColumns()
        {
            AFCsvColumns defs = new AFCsvColumns();
            if (defs != null)
            {
                defs.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, CSV_TYPE_COL, Properties.Resources.CSVCOL_DESC_EXTENDEDPROP_TYPE, typeof(System.Collections.IDictionary), typeof(Type)));
                defs.Add(new AFCsvColumn(false, CSV_OBJECT_TYPE, CSV_VALUE_COL, Properties.Resources.CSVCOL_DESC_EXTENDEDPROP_VALUE, typeof(System.Collections.IDictionary), typeof(object)));
                defs.SetType(typeof(System.Collections.IDictionary));
            }

            return defs;
        }

        #region Dictionary between XML and CSV column names

        /// <summary>
        /// Shared by every instance and stays null until CsvColumnDictionary is first read.
        /// </summary>
        private static StringDictionary _csvColNameDictionary = null;

        private static StringDictionary CsvColumnDictionary
        {
            get
            {
                // Built once on first use; it maps XML_TYPE_COL to ExtendedPropertyType and
                // XML_VALUE_COL to ExtendedPropertyValue.
                if (_csvColNameDictionary == null)
                {
                    _csvColNameDictionary = new StringDictionary();
                    _csvColNameDictionary[XML_TYPE_COL] = CSV_TYPE_COL;
                    _csvColNameDictionary[XML_VALUE_COL] = CSV_VALUE_COL;
                }
                return _csvColNameDictionary;
            }
        }
        #endregion Dictionary between XML and CSV column names

#region overrides
        /// <summary>
        /// Creates a fresh dcExtendedProperty and lets the base fill the common header fields into
        /// it. The value is copied only when one is stored, and the result is appended to the
        /// changes container's ExtendedPropertyList. The cast requires changes to implement
        /// IdcExtendedProperties, or it throws InvalidCastException.
        /// </summary>
        internal override void GetChanges(
            OSIsoft.AF.Service.IdcObjectData changes,
            OSIsoft.AF.Service.IdcObjectHeader header, 
            AFCollection parentCollection = null, int idx = 0)
        {
            Service.dcExtendedProperty newDC = new Service.dcExtendedProperty();
            base.GetChanges(changes, newDC, parentCollection, idx);
            if (_propValue != null)
            {
                AFValue.SetValueToDCValue(this, _propValue, newDC, false);
            }

            ((Service.IdcExtendedProperties)changes).ExtendedPropertyList.Add(newDC);
        }

        /// <summary>
        /// After the base update, reads the header's value as of AFTime.MaxValue and stores it only
        /// if it differs from the current one. A differing value is stored with SetValue(inLoad:
        /// true), so the serializability check is skipped for server data.
        /// </summary>
        internal override bool UpdateHeaderImplementation(OSIsoft.AF.Service.IdcObjectData data, OSIsoft.AF.Service.IdcObjectHeader header)
        {
            bool updated = base.UpdateHeaderImplementation(data, header);
            Service.dcExtendedProperty newDC = header as Service.dcExtendedProperty;
            if (newDC != null)
            {
                object newPropValue;
                try
                {
                    // The final flag is true when nothing is stored yet or the stored value is
                    // still an unresolved AFValueDelayed.
                    newPropValue = AFValue.GetValueFromDCValue(this, AFTime.MaxValue, data as Service.IdcAFFileData, newDC, _propValue == null || _propValue is AFValue.AFValueDelayed);
                }
                catch (Exception ex)
                {
                    // A failed read is kept as the value itself, so later reads of Value return
                    // this exception instead of throwing it.
                    newPropValue = ex;
                }

                // Object.Equals handles null on either side, and an equal value leaves the flag
                // exactly as the base returned it.
                if (!Object.Equals(_propValue, newPropValue))
                {
                    SetBool(ref updated);
                    this.SetValue(newPropValue, true);
                }
            }
            return updated;
        }
#endregion overrides    

        #region storage mapped properties

        internal override OSIsoft.AF.AFIdentity StorageForIdentity
        {
            get
            {
                // Identity is reported as Unknown regardless of the object's state.
                return AFIdentity.Unknown;
            }
        }

        internal sealed override AFName StorageForName { get; set; }

        internal override bool StorageForIsDeleted { get; set; }

        internal override OSIsoft.AF.AFBasicSecurityRights StorageForBasicSecurityRights { get; set; }

        #endregion

        // core constructor
        internal AFExtendedProperty(AFCollection parentCollection, Guid id, string name, bool inLoad)
            : base(parentCollection, id)
        {
            // Assigned through StorageForName rather than Name, so the MyName override's events
            // and AutoCheckIn do not run during construction.
            this.StorageForName = AFName.Create(this, name, inLoad);
        }

        /// <summary>
        /// Holds null, a plain value, an unresolved AFValueDelayed, or an Exception captured from a
        /// failed read.
        /// </summary>
        private object _propValue;

        /// <summary>
        /// When inLoad is false, a non-serializable value is rejected with ArgumentException before
        /// anything is stored. AFFile.UpdateOwner is then called with the value and the fileupload
        /// function type, and the field is set. If there is a parent collection, it receives the
        /// same value under this property's current Name. Without a parent, only the field changes.
        /// </summary>
        internal void SetValue(object value, bool inLoad)
        {
            if (!inLoad)
            {
                if (!AFSerialize.IsValueSerializable(value))
                    throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_VALUE_ISNOT_SERIALIZABLE, value));
            }

            AFFile.UpdateOwner(this, value, Service.dcServerCommon.dcFunctionType.fileupload);
            this._propValue = value;

            AFExtendedProperties pc = ParentCollection<AFExtendedProperties>();
            if (pc != null)
            {
                pc.SetValue(this.Name, value);
            }
        }

        #region IComparable Members

        /// <summary>
        /// A null other sorts before this one. Otherwise the order is Name compared
        /// case-insensitively in the current culture, so "Alpha" and "ALPHA" compare equal.
        /// </summary>
        int IComparable<AFExtendedProperty>.CompareTo(AFExtendedProperty other)
        {
            if (other == null)
                return 1;

            return String.Compare(this.Name, other.Name, StringComparison.CurrentCultureIgnoreCase);
        }
        #endregion

        public string Name
        {
            [DebuggerStepThrough]
            get { return MyName; }

            [DebuggerStepThrough]
            set
            {
                MyName = value;
            }
        }

        internal override string MyName
        {
            set
            {
                // An unchanged name, by string equality, skips events and check-in entirely.
                // Events gathered by InitEventItems are raised in finally, even if the base setter
                // or AutoCheckIn throws.
                if (MyName != value)
                {
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        base.MyName = value;
                        AutoCheckIn(this.ID, true);
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        public object Value
        {
            get
            {
                // A delayed value is resolved only once. After the first read, the field holds
                // either the result or the exception, and later reads return that without
                // retrying. For example, a delayed read that throws leaves the exception as the
                // returned value.
                AFValue.AFValueDelayed ad = _propValue as AFValue.AFValueDelayed;
                if (ad != null)
                {
                    try
                    {
                        _propValue = ad.Value;
                    }
                    catch (Exception ex)
                    {
                        _propValue = ex;
                    }
                }

                return _propValue;
            }

            set
            {
                // Reading Value here resolves any delayed value before comparing. Assigning an
                // equal value does nothing, except that a stored Exception is replaced even by an
                // equal value. The object is checked out before SetValue and checked in after it.
                // If SetValue throws for a non-serializable value, check-in is skipped, but the
                // finally block still raises the gathered events.
                if (Value is Exception || !Object.Equals(Value, value)) // always set if the previous value is an exception
                {
                    bool raiseEvents = InitEventItems();
                    try
                    {
                        AutoCheckOut(null, false, true, true, true);
                        SetValue(value, false);
                        AutoCheckIn(this.ID, true);
                    }
                    finally
                    {
                        RaiseEventItems(raiseEvents);
                    }
                }
            }
        }

        /// <summary>
        /// Name validation is skipped only when the parent collection belongs to an AFTable. A
        /// property with no parent collection is still validated, with a null collection passed in.
        /// </summary>
        protected override void ValidateNameInParentCollection(string newName)
        {
            AFExtendedProperties ep = ParentCollection<AFExtendedProperties>();
            if (ep == null || !(ep.ParentObject is AFTable))
                ValidateName<AFExtendedProperty>(ep, newName, "name");
        }

        /// <summary>
        /// Forwards the rename so the parent collection can re-key this item. The oldName, force
        /// and inLoad parameters are not used, and a property without a parent does nothing.
        /// </summary>
        protected override void ChangeItemName(string oldName, string newName, bool force, bool inLoad)
        {
            AFExtendedProperties ep = ParentCollection<AFExtendedProperties>();
            if (ep != null)
                ep.ChangeItemName(this, newName);
        }

        /// <summary>
        /// Delegates to the parent collection with false as its third argument; an orphan property
        /// has nothing to check in.
        /// </summary>
        private void AutoCheckIn(Guid id, bool raiseEvents)
        {
            AFExtendedProperties pc = ParentCollection<AFExtendedProperties>();
            if (pc != null)
                pc.AutoCheckIn(id, raiseEvents, false);
        }

        /// <summary>
        /// After the base columns, writes the value and its type. These use the XML column names,
        /// or the CSV names when exporting to CSV.
        /// </summary>
        internal override void ExportCore(AFExportInfo exportInfo)
        {
            base.ExportCore(exportInfo);

            StringDictionary csvColDictionary = null;
            if (exportInfo.UseCSV)
            {
                csvColDictionary = CsvColumnDictionary;
            }

            // With a null dictionary, which happens whenever UseCSV is false, GetColumnName is
            // given no mapping and the XML names are expected to be used.
            string valueColName = AFCsvColumn.GetColumnName(csvColDictionary, XML_VALUE_COL);
            string typeColName = AFCsvColumn.GetColumnName(csvColDictionary, XML_TYPE_COL);

            // value
            if (_propValue != null)
            {
                // The null test reads the raw field, but Value is what gets written, so a delayed
                // value is resolved here and may be written as a captured exception.
                exportInfo.WriteElementValue(valueColName, typeColName, Value, this, false);
            }
            else
            {
                // A missing value is written as the object type with an empty value string, so
                // both columns are always present.
                exportInfo.ExportStringValue(typeColName, AFSerialize.PersistTypeToString(exportInfo, typeof(object), null));
                exportInfo.ExportStringValue(valueColName, String.Empty);
            }

            // CSV export
            if (exportInfo.UseCSV)
            {
                bool parentExported = false;
                string parentPath = String.Empty;
                string ownerType = String.Empty;        // needed to differentiate between AFAnalysis and AFAnalysisTemplate

                // Try the element template first.
                AFElementTemplate t = this.MyElementTemplate;
                if (t == null)
                {
                    AFCollection ownCollection = this.MyParentCollection;
                    if (ownCollection != null && ownCollection.ParentObject is AFElementTemplate)
                    {
                        t = ownCollection.ParentObject as AFElementTemplate;
                    }
                }
                if (t != null && !t.IsDeleted)
                {
                    // set parent path value
                    // parent is element template
                    parentPath = t.GetPath(AFEncodeType.ShortName, this.MyDatabase);
                    string id = t.Identity.ToString();
                    string eleType = AFIdentity.Element.ToString();
                    // Strips the Element identity text from the template's identity to get the
                    // owner prefix; for example, an identity text of ElementTemplate would become
                    // Template.
                    ownerType = id.Replace(eleType, "");
                    parentExported = true;
                    exportInfo.ExportStringValue(AFObject.CSV_PARENT_UNIQUEID_COL, XmlConvert.ToString(t.ID));
                }
                else
                {
                    AFBaseElement be = this.MyBaseElement;
                    if (be != null && !be.IsDeleted)
                    {
                        // parent is element/template
                        AFElement e = be as AFElement;
                        // Elements use their primary path from the database, and other base
                        // elements use GetPath relative to the database.
                        parentPath = (e == null) ? be.GetPath(this.MyDatabase) : e.PrimaryPathFromDatabase;
                        parentExported = true;
                        exportInfo.ExportStringValue(AFObject.CSV_PARENT_UNIQUEID_COL, XmlConvert.ToString(be.ID));
                    }
                }

                // otherwise, neither an element template nor a base element owns it
                if (!parentExported)
                {
                    AFCollection parentCollection = this.MyParentCollection;
                    if (parentCollection != null)
                    {
                        // set parent path
                        AFObject parent = parentCollection.ParentObject;
                        if (parent != null && !parent.IsDeleted)
                        {
                            // EP can either be orphan, attribute template, analysis, analysis template or eventframe's
                            AFElement e = parent as AFElement;
                            if (e != null)
                            {
                                // parent is element
                                parentPath = e.PrimaryPathFromDatabase;
                            }
                            else if (parent is AFElementTemplate)
                            {
                                // parent is element template
                                string id = parent.Identity.ToString();
                                string eleType = AFIdentity.Element.ToString();
                                ownerType = id.Replace(eleType, "");
                                parentPath = parent.GetPath(this.MyDatabase);
                            }
                            else
                            {
                                AFAnalysisTemplate analysisTemplate = parent as AFAnalysisTemplate;
                                if (analysisTemplate != null)
                                {
                                    // With a target, the path starts from the target's short path,
                                    // and ownerType becomes the parent's full identity text.
                                    // Without one, both stay empty, so a template named Calc
                                    // exports as "\Calc" rather than "Tank1\Calc".
                                    if (analysisTemplate.HasTarget)
                                    {
                                        AFObject owner = analysisTemplate.Target;
                                        if (owner != null)
                                            parentPath = owner.GetPath(AFEncodeType.ShortName, this.MyDatabase);
                                        ownerType = parent.Identity.ToString();
                                    }
                                    parentPath = parentPath + "\\" + analysisTemplate.Name;
                                }
                                else
                                {
                                    AFAnalysis analysis = parent as AFAnalysis;
                                    if (analysis != null)
                                    {
                                        // Same rule as for analysis templates: target path plus
                                        // backslash plus the analysis name, with an empty prefix
                                        // and empty ownerType when there is no target.
                                        if (analysis.HasTarget)
                                        {
                                            AFObject target = analysis.Target as AFObject;
                                            if (target != null)
                                                parentPath = target.GetPath(AFEncodeType.ShortName, this.MyDatabase);
                                            ownerType = parent.Identity.ToString();
                                        }
                                        parentPath = parentPath + "\\" + analysis.Name;
                                    }
                                    else
                                    {
                                        // parent must be eventframe
                                        parentPath = parent.GetPath(this.MyDatabase);
                                    }
                                }
                            }
                            exportInfo.ExportStringValue(AFObject.CSV_PARENT_UNIQUEID_COL, XmlConvert.ToString(parent.ID));
                        }
                    }
                }
                // The parent path is written for every CSV row, and is empty when no owner was
                // found. The identity column gets the ownerType prefix plus ExtendedProperty, so
                // an empty prefix gives just "ExtendedProperty".
                exportInfo.ExportStringValue(AFObject.CSV_PARENT_COL, parentPath);
                exportInfo.ExportStringValue(CSV_IDENTITY_COL, ownerType + CSV_OBJECT_TYPE);

                //Commit the line to the file
                exportInfo.ExportFinishCurrentLine(this);
            }
            return;
        }

        /// <summary>
        /// Names starting with PIAFLINK%, in any case, are skipped completely, with no rename and
        /// no value change. Otherwise the name is applied first, and the value only when the value
        /// column is present.
        /// </summary>
        internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
        {
            try
            {
                if (newName.StartsWith("PIAFLINK%", StringComparison.OrdinalIgnoreCase))
                    return;

                StringDictionary csvColDictionary = null;
                if (importInfo.UseCSV)
                {
                    csvColDictionary = CsvColumnDictionary;
                }

                this.Name = newName;

                string valueTypeStr = nodeValues[AFCsvColumn.GetColumnName(csvColDictionary, XML_TYPE_COL)] as string;
                string valueStr = nodeValues[AFCsvColumn.GetColumnName(csvColDictionary, XML_VALUE_COL)] as string;

                if (valueStr != null)
                {
                    string readValueStr = null;
                    if (importInfo.UseCSV)
                    {
                        if (String.IsNullOrEmpty(valueTypeStr) && this.Value != null)
                        {
                            valueTypeStr = this.Value.GetType().Name;           // prevent NullReferenceException
                        }
                        // For CSV the text passed on is the type name, then a space, then the
                        // value; type Int32 with value 5 gives "Int32 5". An empty value is
                        // appended only for the String, AFElement and AFAttribute types, so an
                        // empty Double becomes just "Double".
                        readValueStr = valueTypeStr;

                        if (!String.IsNullOrEmpty(valueStr) || String.Equals(valueTypeStr, typeof(string).Name, StringComparison.OrdinalIgnoreCase)                        // string
                            || String.Equals(valueTypeStr, typeof(AFElement).Name, StringComparison.OrdinalIgnoreCase)                                                      // element
                            || String.Equals(valueTypeStr, typeof(OSIsoft.AF.Asset.AFAttribute).Name, StringComparison.OrdinalIgnoreCase))                                  // attribute
                        {
                            readValueStr += " " + valueStr;
                        }
                    }
                    else
                    {
                        readValueStr = valueStr;
                    }

                    // The XML persist format of extended properties is declared as "xs:anyType", which makes the type indicator optional, i.e.
                    //   it is valid to simply serialize a value without a type.
                    // However, the readValueStr cannot be null, because some EPs need to shortcut type-based logic - e.g. "NoDefault".

                    object value;
                    // When ReadValue returns false, the current value is left unchanged.
                    if (importInfo.ReadValue(readValueStr, this, true, XML_VALUE_COL, out value))
                    {
                        this.Value = value;
                    }
                }
            }
            catch (Exception ex)
            {
                // A catchable exception is reported through the progress event, and either answer
                // from RaiseProgressEvent ends with a normal return. Any other exception is
                // rethrown with its original stack.
                if (AFImportInfo.IsCatchableException(ex))
                {
                    if (importInfo.RaiseProgressEvent(this, ex, true))
                        return; // eat exception and continue
                }
                else
                {
                    throw;
                }
            }

            return;
        }

        /// <summary>
        /// Reads the node name from slot 2 and the value text from slot 3 of deferredChange. Only
        /// the value column is handled, with true returned once it is applied; any other node name
        /// returns false.
        /// </summary>
        internal override bool ImportDeferred(AFImportInfo importInfo, object[] deferredChange)
        {
            string nodeName = deferredChange[2] as string;
            string strValue = deferredChange[3] as string;

            if (nodeName == XML_VALUE_COL)
            {
                try
                {
                    object value;
                    if (importInfo.ReadValue(strValue, this, false, XML_VALUE_COL, out value))
                    {
                        Value = value;
                    }

                }
                catch (ArgumentException)
                {
                    // When the deferred object in slot 0 is an extended property named Override,
                    // in any case, an ArgumentException makes this return false so the change is
                    // retried later. Any other property rethrows it.
                    if (String.Equals((deferredChange[0] as AFExtendedProperty)?.Name, "Override", StringComparison.OrdinalIgnoreCase))
                    {
                        // Retry this EP, as there must be another EP that needs to be processed first.
                        return false;
                    }
                    throw;
                }

                return true;
            }

            return false;
        }

    }
    #endregion
}
