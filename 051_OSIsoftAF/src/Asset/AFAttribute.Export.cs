using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Properties;
using OSIsoft.AF.Support;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset
{
	public sealed partial class AFAttribute : AFObject, IAFNamedObject, IAFObjectDescription, IAFAttribute, IAFCategories, OSIsoft.AF.Time.IAFTimeSource, IComparable<AFAttribute>
	{
        /// <summary>
        /// Returns a String which represents the path to an object, using a dot as the path delimiter.
        /// Note that the result of FullPathName is not guaranteed to be unique.  FullPathName is not useful
        /// for comparing two objects to determine whether they are equal but is often used for display purposes, exception
        /// error messages, and other informational purposes. 
        /// </summary>
        /// <param name="encodeType">Specifies how the path is to be encoded </param>
        /// <param name="relativeTo">Specifies an object or the value ^Element or ^Database to compute the path relative to.
        /// If not NULL then the path will be computed relative to the object that is found using Element:Attribute:Attribute
        /// or Database:Element:Attribute using the final objects The FullPathName.</param>
        /// <param name="inLoad">Used to prevent recursion during loading</param>
        /// <param name="checkInverseRelativity">Used to compute the path correctly if relativeTo is set</param>
        /// <param name="recurseList">Used to prevent recursion</param>
        /// <returns>String containing the full path to the object</returns>
        internal override string FullPathName(
            AFEncodeType encodeType,
            AFObject relativeTo,
            bool inLoad,
            bool checkInverseRelativity,
            Stack<AFObject> recurseList)
        {
            // A dynamic attribute with a bound data reference has no place in the tree, so its
            // path is the reference text itself. For example, a "PI Point" reference gives only
            // its ToString(), and another plug-in "X" gives "X.<reference>".
            if (this.IsDynamic && this.DataReferencePlugIn != null && this.DataReference != null)
            {
                if (AFSupport.StringCompare(
                        this.DataReferencePlugIn.Name, "PI Point", true))
                {
                    return this.DataReference.ToString();
                }

                return AFSupport.FormatString("{0}.{1}", this.DataReferencePlugIn.Name, this.DataReference.ToString());
            }

            if (encodeType == AFEncodeType.FriendlyName)      // friendly name, includes Guid
            {
                // The path is already relative to the owning element, or to an ancestor attribute,
                // so only the identity and short name are needed and the element part is left off.
                if (this.IsDynamic || (relativeTo != null && (relativeTo == this.Element || this.IsChildOf(relativeTo as AFAttribute))))
                {
                    return CurrentCultureFormat(
                        Resources.FMT_FRIENDLY_NAME, this.IdentityString, this.FullPathName(
                            AFEncodeType.ShortName, relativeTo, inLoad, checkInverseRelativity, recurseList));
                }

                // Here the element path is appended with the "in" format. The exception is when
                // relativeTo is this attribute or one of its direct children, in which case the
                // base path is used.
                if (this != relativeTo && (relativeTo == null || !(relativeTo is AFAttribute) || ((AFAttribute)relativeTo).Parent != this))
                {
                    return CurrentCultureFormat(
                        Resources.FMT_PATH_In,
                        CurrentCultureFormat(
                            Resources.FMT_FRIENDLY_NAME,
                            this.IdentityString,
                            this.FullPathName(
                                AFEncodeType.ShortName,
                                this.Element,
                                inLoad,
                                checkInverseRelativity,
                                recurseList)),
                        this.Element.FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity));
                }
            }

            return base.FullPathName(encodeType, relativeTo, inLoad, checkInverseRelativity, recurseList);
        }

        /// <summary>
        /// Walks up through the parents only, never testing this attribute itself. A null
        /// possibleParent gives false, because the loop stops at a null Parent before comparing.
        /// </summary>
        private bool IsChildOf(AFAttribute possibleParent)
        {
            for (AFAttribute thisWalker = this.Parent; thisWalker != null; thisWalker = thisWalker.Parent)
            {
                if (thisWalker == possibleParent)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Internal flag used to indicate if the attribute is using a plug-in
        /// <br>The caller of this property getter must acquire a read lock on Element using AFElement.LockElement</br>
        /// </summary>
        internal bool IsPlugInDefined
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // An excluded attribute counts as having no plug-in, even when a DataReferenceId
                // is stored.
                if (this.IsExcluded)
                {
                    return false;
                }

                return this.PlugInID != Guid.Empty;
            }
        }

        /// <summary>
        /// Reloads the owning element only when its header update marker is reset. A null element
        /// or transactable is skipped.
        /// </summary>
        private void LoadIfElementHeaderReset()
        {
            AFBaseElement theParent = this.Element;
            if (theParent != null && theParent.AFTransactable != null)
            {
                if (theParent.AFTransactable.LastHeaderUpdate.IsReset)
                {
                    theParent.LoadIfNeeded();
                }
            }
        }

        /// <summary>
        /// The id matching the PlugIn in the utility's PlugIn collection, or Guid.Empty if not using a plug-in.
        /// <br>The caller of this property getter must acquire a read lock on Element using AFElement.LockElement</br>
        /// </summary>
        private Guid PlugInID
        {
            get { return this.AttributeStorage.DataReferenceId; }
        }

        /// <summary>
        /// Returns true if this attribute has categories - uses inheritance rules
        /// <br>The caller of this property getter must acquire a read lock on Element using AFElement.LockElement</br>
        /// </summary>
        internal bool HasCategories
        {
            get
            {
                // A templated attribute always takes its categories from the template, and its own
                // storage is ignored.
                if (this.Template != null)
                {
                    return this.Template.HasCategories;
                }
                else if (this.AttributeStorage.Categories == null)
                {
                    return false;
                }

                return this.Categories.Count > 0;
            }
        }

        /// <summary>
        /// Returns a bool flag which indicates whether or not this attribute has child attributes
        /// Readlock status: Caller must acquire a read lock on Element using AFElement.LockElement, method calls AFElement.AssumeLocked
        /// </summary>
        internal bool GetHasChildren(bool inLoad)
        {
            // With no stored child flag, there can still be children only if the parent collection
            // is partially loaded, so the count must be asked for.
            if (!this.AttributeStorage.HasAttributes)
            {
                AFAttributes theParent = this.ParentCollection<AFAttributes>();
                if (theParent == null || !theParent.IsPartiallyLoaded)
                {
                    return false;
                }
            }
            else if (this.Attributes.IsPartiallyLoaded)
            {
                return this.Attributes.GetCount() > 0;
            }

            // Passing InLoad lets the count be taken during loading without starting another load.
            AFCollectionMode collMode = inLoad ? AFCollectionMode.InLoad : AFCollectionMode.Default;
            return (this.Attributes.GetCount(ref collMode) > 0);
        }

        /// <summary>
        /// Internal plug-in based member to return the configstring.  Can't call it 
        /// ConfigString because there is an XSD serialized property that needs ConfigString.
        /// <br>Setter readlock status:</br>
        /// <br>Assume that initial value of AttributeStorage.DataReferenceDefinedByTemplate is equal to the setter argument</br>
        /// <br>Caller must acquire a read lock on Element using AFElement.LockElement, if further manipulation</br>
        /// <br>Getter readlock status:</br>
        /// <br>The caller of this property getter must acquire a read lock on Element using AFElement.LockElement</br>
        /// </summary>
        internal string PlugInConfigString
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.AttributeStorage.ConfigString;
            }

            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                // compares the passed in ConfigString with the Template's ConfigString
                // to see if the datareference is really defined by the template or instance
                if (value != null
                    && this.AttributeStorage.IsDataReferencePlugInDefinedByTemplate
                    && this.Template != null
                    && this.Template.PlugInID != Guid.Empty
                    && !StringComparer.Ordinal.Equals(this.AttributeStorage.ConfigString, value)
                    && !StringComparer.Ordinal.Equals(value, this.Template.PlugInConfigString))
                {
                    // overrides the template because the config string is being changed
                    this.AttributeStorage.DataReferenceId = this.Template.PlugInID;
                }

                this.AttributeStorage.ConfigString = value;
            }
        }

        /// <summary>
        /// Column names for exporting attribute instance data to a CSV. This dictionary object maps the XML column name 
        /// to the CSV export column.
        /// </summary>
        internal static StringDictionary CsvColumnDictionary
        {
            get
            {
                // Lazy, unsynchronized initialization. Concurrent first calls may each build a
                // dictionary, and the last one assigned is kept.
                if (_csvColNameDictionary == null)
                {
                    //Initialize the static dictionary with attributes
                    _csvColNameDictionary = new StringDictionary();
                    _csvColNameDictionary["Description"] = "Description";
                    _csvColNameDictionary[XML_ISHIDDEN_COL] = CSV_ISHIDDEN_COL;
                    _csvColNameDictionary[XML_ISMANUALDATAENTRY_COL] = CSV_ISMANUALDATAENTRY_COL;
                    _csvColNameDictionary[XML_ISCONFIGURATIONITEM_COL] = CSV_ISCONFIGURATIONITEM_COL;
                    _csvColNameDictionary[XML_ISEXCLUDED_COL] = CSV_ISEXCLUDED_COL;
                    _csvColNameDictionary[XML_TRAIT_COL] = CSV_TRAIT_COL;
                    _csvColNameDictionary[XML_DEFAULTUOM_COL] = CSV_DEFAULTUOM_COL;
                    _csvColNameDictionary[XML_TYPE_COL] = CSV_TYPE_COL;
                    _csvColNameDictionary[XML_TYPEQUALIFIER_COL] = CSV_TYPEQUALIFIER_COL;
                    _csvColNameDictionary[XML_VALUE_COL] = CSV_VALUE_COL;
                    _csvColNameDictionary[XML_VALUE_TYPE_COL] = CSV_VALUE_TYPE_COL;
                    _csvColNameDictionary[XML_DATAREFERENCE_COL] = CSV_DATAREFERENCE_COL;
                    _csvColNameDictionary[XML_CONFIGSTRING_COL] = CSV_CONFIGSTRING_COL;
                    _csvColNameDictionary[XML_DISPLAYDIGITS_COL] = CSV_DISPLAYDIGITIS_COL;
                }

                return _csvColNameDictionary;
            }
        }

        /// <summary>
        /// Internal flag to indicate if this attribute has local changes to distinguish it from the template definition
        /// </summary>
        internal bool IsSameAsTemplate
        {
            get
            {
                // Only an attribute with a template, no children, the same plug-in and no local
                // config string or value can be skipped on export.
                return this.Template != null
                       && !this.HasChildren
                       && this.DataReferencePlugIn == this.Template.DataReferencePlugIn
                       && this.AttributeStorage.ConfigString == null
                       && this.AttributeStorage.GetValue(this) == null;
            }
        }

        /// <summary>
        /// Internal flag to indicate if the parent event frame (MyBaseElement) has captured values
        /// </summary>
        internal bool ParentHasCapturedValues
        {
            get 
            {
                AFEventFrame ef = this.MyBaseElement as AFEventFrame;
                return ef != null && ef.AreValuesCaptured;
            }
        }

        /// <summary>
        /// Export fills up the AFExportInfo.ExportList while walking the tree.
        /// Do not call ExportBuildList for Identity/UnID contained attributes
        /// </summary>
        internal override bool ExportBuildList(AFExportInfo exportInfo, bool includePeers, bool topLevelOnly)
        {
            // Even when the attribute itself is not listed, an attribute with no template still
            // lists its children and, for XML, its enumeration set, so that referenced objects get
            // exported.
            if (topLevelOnly
                && exportInfo.AllReferences
                && this.Template == null)
            {
                // This will handle any children of an extended element attribute (that are not in it's template)
                if (this.HasChildren)
                {
                    foreach (AFAttribute child in this.Attributes)
                    {
                        child.ExportBuildList(exportInfo, true, topLevelOnly);
                    }
                }

                if (!exportInfo.UseCSV && this.TypeQualifier is AFEnumerationSet)
                {
                    ((AFEnumerationSet)this.TypeQualifier).ExportBuildList(exportInfo, false, true);
                }
            }

            // A top-level-only pass never adds the attribute itself.
            return !topLevelOnly && base.ExportBuildList(exportInfo, includePeers, topLevelOnly);
        }

        /// <summary>
        /// Export the information associated with the instance to the XML/CSV document
        /// 
        /// Exporting the value from the base class will take care of exporting
        /// all the properties including AFEnumerationSets
        /// 
        /// Note: Value must be exported last since the type qualifier may change after the value is set. 
        /// </summary>
        /// <param name="exportInfo">AFExport context used to process the export</param>
        internal override void ExportCore(AFExportInfo exportInfo)
        {
            // Base properties are written first. The value follows the type and type qualifier,
            // because the qualifier can change once the value is set.
            base.ExportCore(exportInfo);

            bool defaultValues = exportInfo.DefaultValues;

            StringDictionary columnDict = null;

            if (exportInfo.UseCSV)
                columnDict = AFAttribute.CsvColumnDictionary;

            // Attribute value column name
            string valueColumnName = AFCsvColumn.GetColumnName(columnDict, AFAttribute.XML_VALUE_COL);
                
            // if defaultValues is True or 
            // 1) task is File>Export > Template or 2) an element with attribute not in its template(instance) is being exported
            if (this.Template == null || defaultValues)
            {
                if (!String.IsNullOrEmpty(this.Description) || defaultValues)
                {
                    exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(columnDict, "Description"), this.Description);
                }

                if (this.IsHidden || defaultValues)
                {
                    exportInfo.WriteElementBoolean(AFCsvColumn.GetColumnName(columnDict, XML_ISHIDDEN_COL), this.IsHidden);
                }

                if (this.IsManualDataEntry || defaultValues)
                {
                    exportInfo.WriteElementBoolean(AFCsvColumn.GetColumnName(columnDict, XML_ISMANUALDATAENTRY_COL), this.IsManualDataEntry);
                }

                // IsConfigurationItem is written only when false, unless defaultValues is set,
                // which implies true is taken as the default on import.
                if (!this.IsConfigurationItem || defaultValues)
                {
                    exportInfo.WriteElementBoolean(AFCsvColumn.GetColumnName(columnDict, XML_ISCONFIGURATIONITEM_COL), this.IsConfigurationItem);
                }
            }
            else if (this.Template != null && this.PISystem.Supports(PISystemFeatures.ModifyAttributeDescription)) // instance attribute and descriptions can differ
            {
                // Since descriptions are now editable at the instance level, only save the description is different from the template
                if (!String.Equals(this.Description, this.Template.Description, StringComparison.Ordinal))
                    exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(columnDict, "Description"), this.Description);
            }

            if (this.Template != null)
            {
                // Exclusion is written when it is set or differs from the template, so an instance
                // that clears an exclusion set on the template still records false.
                if (this.IsExcluded || this.IsExcluded != this.Template.IsExcluded || defaultValues)
                {
                    exportInfo.WriteElementBoolean(AFCsvColumn.GetColumnName(columnDict, XML_ISEXCLUDED_COL), this.IsExcluded);
                }
            }

            if (this.Template == null || defaultValues)
            {
                if (this.Trait != null)
                {
                    exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(columnDict, XML_TRAIT_COL), this.Trait.Abbreviation);
                }
                else if (defaultValues)
                {
                    exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(columnDict, XML_TRAIT_COL), String.Empty);
                }

                if (this.DefaultUOM != null && (defaultValues || this.Trait?.IsUOMInherited != true))
                {
                    exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(columnDict, XML_DEFAULTUOM_COL), this.DefaultUOM.Abbreviation);
                }
                else if (defaultValues)
                {
                    exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(columnDict, XML_DEFAULTUOM_COL), String.Empty);
                }

                // overriding DisplayDigits normally results in exporting.
                // *LEGACY*  Prior to AF 2.10, when the Trait was set, the DisplayDigits where always read 
                // from the trait table except if the Type was different than the enum type. 
                // We don't want to change this behavior. So, ignore conditional export.
                if (this.DisplayDigits != -5 && (defaultValues || this.Trait?.IsTypeInherited != true))
                {
                    exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(columnDict, XML_DISPLAYDIGITS_COL), this.DisplayDigits.ToString(exportInfo.Culture));
                }
                else if (defaultValues)
                {
                    exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(columnDict, XML_DISPLAYDIGITS_COL), this.DisplayDigits.ToString(exportInfo.Culture));
                }

                // *LEGACY*  Prior to AF 2.10, when the Trait was set, the Type was always read from the trait table.
                // *LEGACY*  We don't want to change this behavior. So, ignore conditional export.
                if (defaultValues || this.Trait?.IsTypeInherited != true)
                {
                    exportInfo.ExportStringValue(
                        AFCsvColumn.GetColumnName(columnDict, XML_TYPE_COL),
                        AFSerialize.PersistTypeToString(exportInfo, this.Type, null));
                }

                // *LEGACY*  Prior to AF 2.10, when the Trait was set, the TypeQualifier was always read 
                // from the trait table except if the Type was different than the enum type.  
                // We don't want to change this behavior. So, ignore conditional export.
                string columnName = AFCsvColumn.GetColumnName(columnDict, XML_TYPEQUALIFIER_COL);

                if (this.TypeQualifier != null)
                {
                    if (defaultValues || this.Trait?.IsTypeInherited != true)
                    {
                        // If we are exporting CsvColumn there is special handling for certain types
                        if (exportInfo.UseCSV && this.Type == typeof(AFEnumerationValue) && this.TypeQualifier is AFEnumerationSet)
                        {
                            exportInfo.ExportStringValue(columnName, (((AFEnumerationSet)this.TypeQualifier).ToString()));
                        }
                        else
                        {
                            exportInfo.WriteElementValue(columnName, null, this.TypeQualifier, this, false);
                        }
                    }
                }
                else if (defaultValues)
                {
                    exportInfo.ExportStringValue(columnName, String.Empty);
                }
            }

            // Internal Export Function to export Value
            InternalExportValue(exportInfo, valueColumnName);
                       
            if (this.DataReferencePlugIn != null)
            {
                // The reference name is written for an instance only when the plug-in differs from
                // the template or the instance has its own config string. An empty name is written
                // when an instance has dropped a template's plug-in.
                if (this.Template == null || defaultValues || this.DataReferencePlugIn != this.Template.DataReferencePlugIn || !String.IsNullOrEmpty(this.AttributeStorage.ConfigString))
                {
                    exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(columnDict, XML_DATAREFERENCE_COL), this.DataReferencePlugIn.Name);
                }
            }
            else if (defaultValues || (this.Template != null && this.Template.DataReferencePlugIn != null))
            {
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(columnDict, XML_DATAREFERENCE_COL), String.Empty);
            }

            string configString = InternalExportConfigString(exportInfo);
            if (configString != null)
            {
                exportInfo.ExportStringValue(AFCsvColumn.GetColumnName(columnDict, XML_CONFIGSTRING_COL), configString);
            }

            // In CSV, each attribute is one row that carries its parent path and id, the identity,
            // and categories, and the row is closed here.
            if (exportInfo.UseCSV)
            {
                AFBaseElement parent = this.MyBaseElement;
                if (parent != null && !parent.IsDeleted)
                {
                    AFElement parentElem = parent as AFElement;
                    if (parentElem != null)
                    {
                        exportInfo.ExportStringValue(AFObject.CSV_PARENT_COL, parentElem.PrimaryPathFromDatabase);
                        exportInfo.ExportStringValue(AFObject.CSV_PARENT_UNIQUEID_COL, System.Xml.XmlConvert.ToString(parentElem.ID));
                    }
                    else
                    {
                        exportInfo.ExportStringValue(AFObject.CSV_PARENT_COL, parent.GetPath(this.Database));
                        exportInfo.ExportStringValue(
                            AFObject.CSV_PARENT_UNIQUEID_COL,
                            System.Xml.XmlConvert.ToString(parent.ID));
                    }

                    // A child attribute's Name is its path under the element, so that import can
                    // rebuild the nesting.
                    if (this.Parent != null && !this.Parent.IsDeleted)
                    {
                        exportInfo.ExportStringValue("Name", this.GetPath(parent));
                    }
                    else
                    {
                        exportInfo.ExportStringValue("Name", this.Name);
                    }
                }

                exportInfo.ExportStringValue(AFObject.CSV_IDENTITY_COL, this.Identity.ToString());

                // Export Categories.  Categories are oversimplified for CSV, it puts the names into a single cell, separated by spaces.
                exportInfo.ExportStringValue(CSV_CATEGORIES_COL, this.CategoriesString);

                // Finish the CSV line for this Attribute
                exportInfo.ExportFinishCurrentLine(this);
            }
        }

        /// <summary>
        /// This method can export just the Attribute Config and Value columns, used for importing as an option.
        /// No header row is written.
        /// </summary>
        internal void ExportConfigOrValue(AFExportInfo exportInfo)
        {
            StringDictionary columnDict = null;
            if (exportInfo.UseCSV)
                columnDict = AFAttribute.CsvColumnDictionary;

            // Attribute value column name
            string valueColumnName = AFCsvColumn.GetColumnName(columnDict, XML_VALUE_COL);
            
            // If this is an XML export, this function does nothing
            if (exportInfo.UseCSV)
            {
                // Note: GetPath() uses READ lock
                valueColumnName = "|" + this.GetPath(this.Element);
                string dataReferenceString = String.Empty;
                if (this.DataReference != null && !exportInfo.ReferencedTransposedValues)
                {
                    string configString = this.InternalExportConfigString(exportInfo);
                    String dataRef = DataReference.Name;
                    dataReferenceString = "=";
                    // A PI Point config string that starts with "\\" is already a full point path
                    // and is written as is, with no plug-in name in front.
                    if (String.Equals(dataRef, "PI Point", StringComparison.OrdinalIgnoreCase) &&
                        configString != null && configString.StartsWith(@"\\", StringComparison.Ordinal))
                    {
                        dataReferenceString += configString;
                    }
                    else
                    {
                        // A plug-in name containing '.' or ':' is quoted, so the '.' added before
                        // the config string can still be told apart.
                        if (dataRef.Contains(".") || dataRef.Contains(":"))
                        {
                            dataRef = "'" + dataRef + "'";
                        }
                        dataReferenceString += dataRef;
                        if (!String.IsNullOrEmpty(configString))
                        {
                            dataReferenceString += "." + configString;
                        }
                    }

                    exportInfo.ExportStringValue(valueColumnName, dataReferenceString);
                }
                else
                {
                    // The flag is restored in finally, so an exception does not leave later
                    // attributes in transposed mode.
                    exportInfo.IsTransposedValueExport = true;
                    try
                    {
                        // Note: if AFValues are already loaded in the attribute, they will be exported, 
                        // even if ReferencedAttributeValues is false.
                        this.InternalExportValue(exportInfo, valueColumnName);
                    }
                    finally
                    {
                        exportInfo.IsTransposedValueExport = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the config string for export purposes.  
        /// 
        /// For export, if only interested in the config string for dynamic attributes, 
        /// must use AFDataReference.GetConfigString(this) to get the config string - 
        /// this is the only way to force a bind (via the plug-in name) on the data reference.
        /// Including the plug-in name in the export would work, but would not allow the
        /// import process to import attributes with different config strings on multiple systems.
        /// </summary>
        /// <param name="exportInfo">AFExport context used to process the export</param>
        /// <returns>returns the config string or null</returns>
        internal string InternalExportConfigString(AFExportInfo exportInfo)
        {
            bool defaultValues = exportInfo != null ? exportInfo.DefaultValues : false;

            string configString = String.Empty;

            // Result rules: simplified mode gives the data reference text, or null. A local string
            // always wins. A template export falls back to the template's string. Otherwise null.
            // A template export with neither a local nor a template string gives an empty string,
            // not null.
            if (exportInfo != null && exportInfo.SimplifiedConfigStrings)
            {
                if (this.DataReference != null)
                    configString = this.DataReference.ToString();
                else
                    configString = null;
            }
            else if (!String.IsNullOrEmpty(this.AttributeStorage.ConfigString)) // if there is a config string, always use it.
                configString = this.AttributeStorage.ConfigString;
            else if (defaultValues && this.Template != null)  // No config string, maybe there is one in the template
                configString = this.Template.InternalExportConfigString(exportInfo);
            else if (!defaultValues)
                configString = null;

            return configString;
        }

        /// <summary>
        /// Exports the Attribute Value column as either an expression (formula), or as indiviual values for each timestamp.
        /// </summary>
        /// <param name="exportInfo">AFExport context used to process the export</param>
        /// <param name="valueColumnName">name of the value column</param>
        internal void InternalExportValue(AFExportInfo exportInfo, string valueColumnName)
        {
            if (exportInfo != null)
            {
                bool parentHasCapturedValues = this.ParentHasCapturedValues;
                bool hasDataReferencePlugIn = (this.DataReferencePlugIn != null);

                // Do special processing for PI points, unless template retrieval or a child of an event frame
                if (exportInfo.UseCSV && hasDataReferencePlugIn &&
                    ((!exportInfo.IsTransposedValueExport && exportInfo.ReferencedAttributeValues) 
                     || (exportInfo.IsTransposedValueExport && exportInfo.ReferencedTransposedValues)))
                {
                    if (exportInfo.ExportValueAttributes != null &&
                        exportInfo.AttributeValues != null)
                    {
                        // ExportValueAttributes and AttributeValues are parallel lists, so the
                        // index of this attribute in the first picks its value in the second. An
                        // attribute not in the list, or a null entry, exports nothing.
                        int valueNdx = exportInfo.ExportValueAttributes.IndexOf(this);
                        if (valueNdx >= 0)
                        {
                            AFValue av = exportInfo.AttributeValues[valueNdx];
                            if (av != null)
                                av.Export(exportInfo, this, valueColumnName);
                        }
                    }
                }
                else if ((!hasDataReferencePlugIn || parentHasCapturedValues || this.DataReferencePlugIn.UsesInternalAFValue))
                {
                    try
                    {
                        bool defaultValues = exportInfo.DefaultValues;
                        AFValue value = null;

                        // Just export the Value
                        if (this.AttributeStorage.GetValue(this) != null)
                        {
                            // clone value to preserve this.AttributeStorage.Value.Value
                            value = new AFValue(this.AttributeStorage.GetValue(this));
                        }

                        if (value != null)
                        {
                            if (!value.IsValueNull)
                            {
                                // *LEGACY* because AF did not store UOM, if there is no DefaultUOM, AND the
                                // TypeQualifier was a UOM, the current attribute value
                                // should be converted to exported in that UOM to match
                                AFValueConverter.UpdateTypeAndUom(value, this.Type, this.TypeQualifier, this.DefaultUOM, exportInfo.Culture);
                            }

                            // The 'defaultValues' bool indicates it is a template export, assume we want to export
                            if (this.Template == null ||
                                // if the sibling hasNoAttributevalue
                                // or the value will be exported as config(since it has a config string)
                                defaultValues ||
                                // if the value is bad, since it will be replaced by substitution values.
                                !this.AttributeStorage.GetValue(this).IsGood ||
                                // if the value different from the template's value
                                this.AttributeStorage.GetValue(this).Value != this.Template.GetValue(null))
                            {
                                value.Export(exportInfo, this, valueColumnName);
                            }
                        }
                        else
                        {
                            // With no stored value, output happens only for a template export
                            // (defaultValues). Otherwise nothing is written for the value column.
                            object value2 = null;
                            
                            // Give tools a value.  If template doesn't have a null substitution, give them the type default
                            if (defaultValues)      // If default values are not requested, there is nothing to export
                            {
                                if (this.Template != null)
                                {
                                    // SubObjectExport false means the value is written in array
                                    // form.
                                    bool isArray = (exportInfo.SubObjectExport == false);

                                    // if excluded, give back a string to indicate there is no value, otherwise give back the null substitution
                                    if (this.IsExcluded)
                                    {
                                        value2 = Resources.VALUE_Excluded;
                                    }
                                    else
                                    {
                                        value2 = (this.Template.GetValue(null)); 
                                    }
                                    
                                    if (value2 != null)
                                    { 
                                        Type type = value2.GetType();
                                        // CSD uses GetValue in lieu of GetDataValue, need to call this method, not WriteElementValue
                                        if (exportInfo.UseCSV || 
                                            !type.IsArray && (type.IsValueType || value2 is string))
                                        {
                                            exportInfo.WriteElementValue(valueColumnName, null, value2, this, isArray);
                                        }
                                        else
                                        {
                                            exportInfo.WriteElementValue(valueColumnName, null, null, this, isArray);
                                        }
                                    }
                                    else
                                    {
                                        exportInfo.WriteElementValue(valueColumnName, null, null, this, isArray);
                                    }
                                }
                                else if (this.Type == null)
                                {
                                    // no type, no default, give them an empty string
                                    exportInfo.ExportStringValue(valueColumnName, String.Empty);
                                }
                                else
                                {
                                    // give them the Type's default value
                                    value2 = AFValue.DefaultValue(this.Type);
                                    exportInfo.WriteElementValue(valueColumnName, null, value2, this, false);
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        // The message includes the exception text when there is one. Otherwise a
                        // general message naming only the attribute path is used.
                        string errorMsg = String.Empty;                        
                        if (exc != null && !String.IsNullOrEmpty(exc.Message))
                        {
                            errorMsg = AFSupport.FormatString(
                                Resources.ERR_EXPORT_OF_ATTR_VALUE,
                                this.GetPath(AFEncodeType.FriendlyName, this.Database),
                                exc.Message);
                        }
                        else
                        {
                            errorMsg = AFSupport.FormatString(
                                Resources.ERR_EXPORT_ATTR_VALUE_GENERAL,
                                this.GetPath(AFEncodeType.FriendlyName, this.Database));
                        }

                        // A failed value export does not stop the export at once. The listener is
                        // asked whether to continue, and only Cancel turns the failure into an
                        // InvalidOperationException that wraps the original exception.
                        AFProgressEventArgs e = new AFProgressEventArgs(
                            AFProgressStatus.PromptForContinue,
                            this.Identity,
                            this.ID,
                            AFSupport.FormatString(
                                Resources.MSG_EXPORT_ERROR_PROMPT,
                                errorMsg, Environment.NewLine));

                        if (e != null)
                        {
                            e.CanContinue = true;
                            e.Tag = new string[] { Resources.MSG_EXPORT_ERROR, Resources.MSG_EXPORT_CANCELED };
                        }

                        exportInfo.RaiseProgressEvent(this, e);

                        if (e.Cancel)
                            throw new InvalidOperationException(errorMsg, exc);
                    }
                }
            }
        }

        /// <summary>
        /// Export the children of a attribute. If there are no child attributes no action is taken.
        /// If this attribute is categorized any categories are also exported.
        /// </summary>
        internal override void ExportChildren(AFExportInfo exportInfo)
        {
            base.ExportChildren(exportInfo);
            // Categories are exported as references in sorted order, and only for XML, because CSV
            // puts them in a single cell.
            if (exportInfo.UseXML && this.HasCategories)
            {
				foreach (AFCategory catItem in this.Categories.CopyToSortedArray())
                {
                    catItem.ExportReference(exportInfo);
                }
            }

            if (!exportInfo.NoReferences
                && !exportInfo.Flat 
                && this.HasChildren
                && (exportInfo.UseXML ||
                    (exportInfo.UseCSV && exportInfo.IsExportingType(typeof(AFAttribute)) &&
                      exportInfo.IsExportingType(typeof(AFAttributes)))))
            {
                foreach (AFAttribute attributeItem in this.Attributes.CopyToSortedArray())
                {
                    // In CSV, a child that is already in the export list is skipped, because it
                    // gets its own row.
                    if (!exportInfo.UseCSV || !exportInfo.ExportListContains(attributeItem))
                    {
                        // If exporting all values, we don't have to check for if it is the same as the template
                        if (exportInfo.DefaultValues || !attributeItem.IsSameAsTemplate)
                        {
                            attributeItem.Export(exportInfo);
                        }
                    }
                }
            }
        }

    }
}
