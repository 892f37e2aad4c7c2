/*
 * Applies one imported XML node or CSV row to an existing attribute. The row arrives as a
 * dictionary from column name to string, and a missing column reads as null, meaning "leave
 * unchanged". An attribute without a template takes its own definition from the row: name,
 * description, trait, UOM, flags, value type, type and qualifier. A templated attribute accepts
 * only description, exclusion and a display-digits check. Then come the data reference and config
 * string, the CSV-only category and parent-move columns, and finally the value with its status,
 * timestamp and UOM. Problems go through importInfo.RaiseProgressEvent, and a true answer to an
 * error usually ends the method early; IsValueDifferent and AdjustValueForCsvImport support the
 * value step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Collections;
using System.Globalization;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.PI;
using System.Runtime.InteropServices;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Support;
using System.Collections.Specialized;
using AFResources = OSIsoft.AF.Properties.Resources;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// PI AF Attribute 
    /// </summary>
    public sealed partial class AFAttribute : 
        AFObject, 
        IAFNamedObject,
        IAFObjectDescription,
        IAFAttribute,
        IAFCategories,
        IAFTimeSource,
        IComparable<AFAttribute>
    {
        #region Save/Load

        /// <summary>
        /// Every column lookup passes through AFCsvColumn.GetColumnName with csvColDict, which
        /// stays null for XML imports. The steps run in a fixed order, because later ones read
        /// properties set by earlier ones. Trait decides whether UOM and type are accepted,
        /// Template picks the branch, DataReferencePlugIn gates the value section, and IsExcluded
        /// is compared with its saved copy.
        /// </summary>
        internal override void ImportNodeUpdate(AFImportInfo importInfo, string newName, IDictionary nodeValues)
        {
            // Any catchable exception thrown below, including the FormatException from
            // IsValueDifferent, ends up in the catch at the bottom. There it is reported as a
            // progress error; other exceptions are rethrown.
            try
            {
                string valueStr;
                // Use csvColDict for colName, otherwise, uses internal names below.
                StringDictionary csvColDict = null;
                // Only CSV imports use the attribute's column-name mapping; XML keeps the internal
                // names.
                if (importInfo.UseCSV == true)
                {
                    csvColDict = CsvColumnDictionary;

                }
                // The exclusion flag is captured before the templated branch can change it. The
                // value step compares IsExcluded with this copy to detect a flip made by this same
                // row.
                bool saveIsExcluded = this.IsExcluded;

                // The raw Type column text is kept separately because AdjustValueForCsvImport uses
                // it later as the type prefix for CSV values.
                string typeStr = nodeValues[AFCsvColumn.GetColumnName(csvColDict, XML_TYPE_COL)] as string;

                // newType and newTypeQualifier remember what the row asked for. They are reapplied
                // after the data reference and config string have been set, and stay null when
                // nothing valid was read.
                Type newType = null;
                object newTypeQualifier = null;

                // Without a template the attribute owns its definition, so every definition column
                // may change it.
                if (this.Template == null)
                {
                    // The text after the last '|' becomes the name: "Pump|Flow" gives "Flow". A
                    // '|' in the final position, as in "Pump|", fails the check, and the whole
                    // string is used.
                    int curPos = newName.LastIndexOf('|');
                    if ((curPos >= 0) && (curPos < newName.Length - 1))
                    {
                        this.Name = newName.Substring(curPos + 1);
                    }
                    else
                    {
                        this.Name = newName;
                    }
                    valueStr = nodeValues[AFCsvColumn.GetColumnName(csvColDict, "Description")] as string;
                    if (valueStr != null)
                    {
                        this.Description = valueStr;
                    }

                    valueStr = nodeValues[AFCsvColumn.GetColumnName(csvColDict, XML_TRAIT_COL)] as string;
                    if (valueStr != null)
                    {
                        // An unknown non-empty trait name is an error, and if the import continues
                        // the trait stays as it was. An empty string finds no trait and takes the
                        // else branch, which clears Trait.
                        AFAttributeTrait trait = AFAttributeTrait.FindAttributeTrait(valueStr);
                        if ((trait == null) && (valueStr.Length > 0))
                        {
                            Exception ex = new InvalidOperationException(AFSupport.FormatString(AFResources.ERR_IMPORT_TRAIT_NOT_FOUND, valueStr, this.FullPathName(AFEncodeType.Name, this.Database)));
                            if (importInfo.RaiseProgressEvent(this, ex, true) == true)
                            {
                                return;
                            }
                        }
                        else
                        {
                            this.Trait = trait;
                        }
                    }

                    valueStr = nodeValues[AFCsvColumn.GetColumnName(csvColDict, XML_DEFAULTUOM_COL)] as string;
                    if (valueStr != null)
                    {
                        // The default UOM is accepted only when no trait is set or the trait does
                        // not inherit its UOM.
                        if ((this.Trait == null) || (this.Trait.IsUOMInherited == false))
                        {
                            UOM uomValue = this.PISystem.UOMDatabase.UOMs[valueStr];
                            if ((uomValue == null) && (valueStr.Length > 0))
                            {
                                Exception ex = new InvalidOperationException(AFSupport.FormatString(AFResources.ERR_IMPORT_UOM_NOT_FOUND, valueStr, this.FullPathName(AFEncodeType.Name, this.Database)));
                                if (importInfo.RaiseProgressEvent(this, ex, true) == true)
                                {
                                    return;
                                }
                            }
                            // Reached both for an empty string and for an unknown name after the
                            // import chose to continue. In both cases uomValue is null, so
                            // DefaultUOM is cleared.
                            this.DefaultUOM = uomValue;
                        }
                    }

                    valueStr = nodeValues[AFCsvColumn.GetColumnName(csvColDict, XML_ISHIDDEN_COL)] as string;
                    if (valueStr != null)
                    {
                        this.IsHidden = importInfo.ReadBoolean(valueStr);
                    }

                    valueStr = nodeValues[AFCsvColumn.GetColumnName(csvColDict, XML_ISMANUALDATAENTRY_COL)] as string;
                    if (valueStr != null)
                    {
                        this.IsManualDataEntry = importInfo.ReadBoolean(valueStr);
                    }

                    valueStr = nodeValues[AFCsvColumn.GetColumnName(csvColDict, XML_ISCONFIGURATIONITEM_COL)] as string;
                    if (valueStr != null)
                    {
                        this.IsConfigurationItem = importInfo.ReadBoolean(valueStr);
                    }

                    // The value type is parsed as a VarEnum name, case-insensitively. newType then
                    // records the .NET Type that follows from it, so the Type column below can
                    // still override it.
                    string valuetypename = AFCsvColumn.GetColumnName(csvColDict, XML_VALUE_TYPE_COL);
                    valueStr = nodeValues[valuetypename] as string;
                    if (valueStr != null)
                    {
                        try
                        {
                            this.ValueType = (VarEnum)Enum.Parse(typeof(VarEnum), valueStr, true);
                            // Initialize to parsed type if Trait doesn't have a defined type
                            newType = Type;
                        }
                        catch (Exception parseEx)
                        {
                            Exception ex = new ArgumentException(AFSupport.FormatString(AFResources.ERR_IMPORT_ATTR_VALUETYPE_NOT_RECOGNIZED, valueStr, this.FullPathName(AFEncodeType.Name, this.Database)), parseEx);
                            if (importInfo.RaiseProgressEvent(this, ex, true) == true)
                            {
                                return;
                            }
                        }
                    }

                    valueStr = nodeValues[AFCsvColumn.GetColumnName(csvColDict, XML_TYPE_COL)] as string;
                    if (valueStr != null)
                    {
                        // Type and type qualifier are skipped when a trait dictates the type.
                        if ((this.Trait == null) || (this.Trait.IsTypeInherited == false))
                        {
                            try
                            {
                                newType = AFSerialize.RestoreTypeFromString(valueStr);
                                this.Type = newType;
                            }
                            catch (ArgumentException ex)
                            {
                                Exception aifException = new ArgumentException(AFSupport.FormatString(AFResources.ERR_IMPORT_VALUETYPE_ENUM_NOT_FOUND, valueStr, this.FullPathName(AFEncodeType.Name, this.Database)), ex);
                                if (importInfo.RaiseProgressEvent(this, aifException, true) == true)
                                {
                                    return;
                                }
                                // After a type string that could not be restored, and the import
                                // chose to continue, newType is reset. This stops the later
                                // reapply step from using the type derived from the value type.
                                newType = null;
                            }
                        }
                    }

                    int aifDBNamePos = -1;
                    valueStr = nodeValues[AFCsvColumn.GetColumnName(csvColDict, XML_TYPEQUALIFIER_COL)] as string;
                    if (valueStr != null)
                    {
                        if ((this.Trait == null) || (this.Trait.IsTypeInherited == false))
                        {
                            try
                            {
                                // A database-qualified set such as "Db\EnumerationSets[Colors]" is
                                // cut to "EnumerationSets[Colors]". A match at position 0 has no
                                // prefix to strip and is left alone.
                                aifDBNamePos = valueStr.IndexOf("\\EnumerationSets[", StringComparison.OrdinalIgnoreCase);
                                if (aifDBNamePos > 0)
                                {
                                    // Strip of AFDatabase name for backward compatibility
                                    valueStr = valueStr.Substring(aifDBNamePos + 1);
                                }
                                // Handle 2.0 and higher CSV to handle enumeration sets, which are declared of type object in CSV.
                                // Note that the syntax is slightly different because it contains the database [..] as is the standard for enumeration sets.
                                // We can't distingush enumeration sets from user typed objects in CSV format.
                                if ((importInfo.UseCSV == true) && (this.Type == typeof(AFEnumerationValue)) && string.IsNullOrEmpty(valueStr) == false)
                                {
                                    // Use the simplest case where enum sets are defined at database-level.
                                    if (valueStr.IndexOf("EnumerationSets[", StringComparison.OrdinalIgnoreCase) < 0)
                                    {
                                        // Handle CSV format to unnecessarily specify "EnumerationSets" string in CSV file for enum sets in database.
                                        valueStr = "EnumerationSets[" + valueStr + "]";
                                    }
                                    // In CSV, a plain enumeration-set name for an enumeration
                                    // attribute is expanded to the full object reference. For
                                    // example, "Colors" becomes "EnumerationSets[Colors]" and then
                                    // "AFObject EnumerationSets[Colors]" before it is parsed.
                                    if (valueStr.StartsWith("AFObject ", StringComparison.OrdinalIgnoreCase) == false)
                                    {
                                        // Handle CSV format to allow "AFObject" string be optional.
                                        valueStr = "AFObject " + valueStr;
                                    }
                                }
                                // ReadValue is called with conversion disabled, and the qualifier
                                // is assigned only when the read succeeds.
                                if (importInfo.ReadValue(valueStr, this, false, XML_TYPEQUALIFIER_COL, out newTypeQualifier))
                                {
                                    this.TypeQualifier = newTypeQualifier;
                                }
                            }
                            catch (ArgumentException ex)
                            {
                                Exception aifException = new ArgumentException(AFSupport.FormatString(AFResources.ERR_IMPORT_TYPEQUALIFIER_NOT_RECOGNIZED, valueStr, this.FullPathName(AFEncodeType.Name, this.Database)), ex);
                                if (importInfo.RaiseProgressEvent(this, aifException, true) == true)
                                {
                                    return;
                                }
                            }
                        }
                    }

                    valueStr = nodeValues[AFCsvColumn.GetColumnName(csvColDict, XML_ISEXCLUDED_COL)] as string;
                    // For an attribute without a template, a true exclusion flag only produces an
                    // informational message; IsExcluded itself is not set in this branch.
                    if ((valueStr != null)&&(importInfo.ReadBoolean(valueStr)))
                    {
                        AFProgressEventArgs progressArgs = new AFProgressEventArgs(AFProgressStatus.InProgress, this.Identity, Guid.Empty, AFSupport.FormatString(AFResources.MSG_IMPORT_EXPORTED_ATTR_NO_TEMPLATE, this.Name));
                        importInfo.RaiseProgressEvent(this, progressArgs);
                    }

                    valueStr = nodeValues[AFCsvColumn.GetColumnName(csvColDict, XML_DISPLAYDIGITS_COL)] as string;
                    // An empty display-digits cell is ignored rather than parsed.
                    if (!String.IsNullOrEmpty(valueStr))
                    {
                        this.DisplayDigits = importInfo.ReadInteger(valueStr);
                    }
                }
                else
                {
                    valueStr = nodeValues[AFCsvColumn.GetColumnName(csvColDict, "Description")] as string;
                    if (valueStr != null)
                    {
                        // The description of a templated attribute is written only when the
                        // connected PI System reports support for modifying it; otherwise the
                        // column is silently ignored.
                        if (this.PISystem.Supports(PISystemFeatures.ModifyAttributeDescription))
                            this.Description = valueStr;
                    }

                    valueStr = nodeValues[AFCsvColumn.GetColumnName(csvColDict, XML_ISEXCLUDED_COL)] as string;
                    if (valueStr != null)
                    {
                        // Changing IsExcluded here is what the later comparison with
                        // saveIsExcluded detects.
                        this.IsExcluded = importInfo.ReadBoolean(valueStr);
                    }

                    // The AFAttribute Parent is of a different type because the parent/child attribute relationship/interface is different from element/attribute
                    valueStr = nodeValues[AFCsvColumn.GetColumnName(csvColDict, XML_DISPLAYDIGITS_COL)] as string;
                    if (!String.IsNullOrEmpty(valueStr))
                    {
                        // Display digits belong to the template, so the column is only checked
                        // against the template's value as invariant-culture text. A template value
                        // of 2 and a cell of "2" pass; "3" raises an error. The event's answer is
                        // not checked, so the method carries on either way.
                        if (!string.Equals(this.Template.DisplayDigits.ToString(CultureInfo.InvariantCulture), valueStr, StringComparison.OrdinalIgnoreCase))
                        {
                            importInfo.RaiseProgressEvent(this, new ArgumentException(AFSupport.FormatString(AFResources.ERR_CANNOT_UPDATE_DISPLAYDIGITS_TEMPLATE, this.Name)), importInfo.ContinueOnError);
                        }
                    }
                }

                // IsHidden is read here for both templated and template-less attributes.
                valueStr = nodeValues[AFCsvColumn.GetColumnName(csvColDict, XML_ISHIDDEN_COL)] as string;
                if (valueStr != null)
                {
                    this.IsHidden = importInfo.ReadBoolean(valueStr);
                }

                // Set when the data reference is reset to the template, so that the config string
                // column in the same row is skipped instead of applied.
                bool resetToTemplate = false;
                valueStr = nodeValues[AFCsvColumn.GetColumnName(csvColDict, XML_DATAREFERENCE_COL)] as string;
                if (valueStr != null)
                {
                    if (valueStr.Length > 0)
                    {
                        // The CSV reset command in the data reference column copies the template's
                        // plug-in. When a plug-in remains and its config string differs from the
                        // template's, the attribute's own config string is cleared.
                        if ((importInfo.UseCSV == true) && string.Equals(valueStr, OSIsoft.AF.Properties.NonTranslatable.IMPORT_CSV_RESET_TO_TEMPLATE_COMMAND, StringComparison.OrdinalIgnoreCase))
                        {
                            if (this.Template != null)
                            {
                                resetToTemplate = true;
                                AFProgressEventArgs someArgs = new AFProgressEventArgs(AFProgressStatus.InProgress, this.Identity, Guid.Empty, AFSupport.FormatString(AFResources.MSG_IMPORT_RESETTING_DR_CFGSTR_TO_TEMPLATE, this.FullPathName(AFEncodeType.FriendlyName, this.Database)));
                                importInfo.RaiseProgressEvent(this, someArgs);
                                if (this.DataReferencePlugIn != this.Template.DataReferencePlugIn)
                                {
                                    this.DataReferencePlugIn = this.Template.DataReferencePlugIn;
                                }
                                if ((this.DataReferencePlugIn != null) && (this.ConfigString != this.Template.ConfigString))
                                {
                                    this.ConfigString = null;
                                }
                            }
                            else
                            {
                                // The reset command needs a template to copy from.
                                Exception ex = new InvalidOperationException(AFResources.ERR_IMPORT_NO_TEMPLATE_TO_RESET);
                                if (importInfo.RaiseProgressEvent(this, ex, true) == true)
                                {
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // The column holds a plug-in name looked up on the PI System. An
                            // unknown name is reported and always ends the method, whatever the
                            // event handler answers.
                            AFPlugIn plugin = this.PISystem.DataReferencePlugIns[valueStr];
                            if (plugin == null)
                            {
                                Exception ex = new InvalidOperationException(AFSupport.FormatString(AFResources.ERR_IMPORT_DATAREFERENCE_NOT_FOUND, valueStr, this.FullPathName(AFEncodeType.Name, this.Database)));
                                importInfo.RaiseProgressEvent(this, ex, true);
                                return;
                            }
                            this.DataReferencePlugIn = plugin;
                        }
                    }
                    else
                    {
                        // An empty data reference cell removes the data reference.
                        this.DataReferencePlugIn = null;
                    }
                }

                valueStr = nodeValues[AFCsvColumn.GetColumnName(csvColDict, XML_CONFIGSTRING_COL)] as string;
                // The reset command is refused in the config string column, because only the data
                // reference column can reset to the template. For XML, or when the column is
                // absent, this comparison is false.
                if ((importInfo.UseCSV == true) && string.Equals(valueStr, OSIsoft.AF.Properties.NonTranslatable.IMPORT_CSV_RESET_TO_TEMPLATE_COMMAND, StringComparison.OrdinalIgnoreCase))
                {
                    Exception ex = new InvalidOperationException(AFResources.ERR_IMPORT_CANNOT_RESET_CFGSTR);
                    if (importInfo.RaiseProgressEvent(this, ex, true) == true)
                    {
                        return;
                    }
                }
                else
                {
                    // A config string is applied only when a data reference exists, the column is
                    // present and the text differs ordinally from the stored config string.
                    if ((this.DataReferencePlugIn != null) && (valueStr != null) && (String.Compare(this.AttributeStorage.ConfigString, valueStr, StringComparison.Ordinal) != 0))
                    {
                        // After a reset to the template, the row's config string is reported as
                        // skipped so it cannot override the template's.
                        if (resetToTemplate)
                        {
                            AFProgressEventArgs progressArgs = new AFProgressEventArgs(AFProgressStatus.InProgress, this.Identity, Guid.Empty, AFSupport.FormatString(AFResources.MSG_IMPORT_CONFIGSTR_SKIPPED, this.FullPathName(AFEncodeType.FriendlyName, this.Database)));
                            importInfo.RaiseProgressEvent(this, progressArgs);
                        }
                        else
                        {
                            // In AF1, Formula ConfigString format is \AFElement\AFAttribute
                            if (importInfo.IsAF1Schema && (valueStr.IndexOf('\\') >= 0) && string.Equals(this.AttributeStorage.DataReferencePlugIn.Name, "Formula", StringComparison.Ordinal))
                            {
                                valueStr = AFImportInfo.FixAF1Formula(valueStr);
                            }
                            // In AF1, PIPoint ConfigString format is \\system\tagname, which is wrong, so strip off the first one.
                            else if (importInfo.IsAF1Schema && string.Equals(this.AttributeStorage.DataReferencePlugIn.Name, "PI Point", StringComparison.Ordinal))
                            {
                                valueStr = AFImportInfo.FixAF1PIPoint(valueStr);
                            }
                            this.ConfigString = valueStr;
                        }
                    }
                }

                // For attributes without a template, the requested type and qualifier are applied
                // again if they no longer match. The qualifier check compares object references,
                // because both sides are typed as object.
                if (this.Template == null)
                {
                    valueStr = nodeValues[AFCsvColumn.GetColumnName(csvColDict, XML_ISCONFIGURATIONITEM_COL)] as string;
                    if (valueStr != null)
                    {
                        this.IsConfigurationItem = importInfo.ReadBoolean(valueStr);
                    }

                    if ((newType != null) && (newType != this.Type))
                    {
                        this.Type = newType;
                    }

                    if ((newTypeQualifier != null) && (newTypeQualifier != this.TypeQualifier))
                    {
                        this.TypeQualifier = newTypeQualifier;
                    }
                }

                if (importInfo.UseCSV)
                {
                    // The categories and new-parent keys are used directly, not mapped through
                    // csvColDict. Categories are imported only for attributes without a template.
                    valueStr = nodeValues[CSV_CATEGORIES_COL] as string;
                    if (valueStr != null && this.Template == null)
                    {
                        this.Categories.ImportCategories(importInfo, valueStr);
                    }

                    valueStr = nodeValues[CSV_NEW_PARENT_COL] as string;
                    if (valueStr != null && !String.IsNullOrEmpty(valueStr))
                    {
                        Boolean shouldTryAbsolute = false;
                        //Attribute case where the parent of the attribute may not be an element but rather, an attribute.
                        IList<AFPathToken> tokens = AFPathToken.ParsePath(valueStr, this.Database, false, AFIdentity.Attribute);

                        // The path is parsed with the attribute identity and resolved against this
                        // database. A result that is not an AFElement counts as not found.
                        if (tokens != null)
                        {
                            //If the parent path is specified relative to AFDatabase , use FindObject to deduce the AFObject
                            AFElement tempObject = AFObject.FindObject(tokens, this.Database) as AFElement;
                            // The move is refused when the target element's template does not
                            // allow extension, or when the attribute's current element has a
                            // template. Otherwise the attribute is exported and imported into the
                            // target element's attributes, and only after that is it removed from
                            // its current element. If that nested import throws, the removal is
                            // never reached.
                            if (tempObject != null)
                            {
                                //handle some error cases here
                                //Look at the bool AllowElementToExtend property on the element template
                                if (tempObject.Template != null && !tempObject.Template.AllowElementToExtend)
                                {
                                    Exception templatePreventsMoveOnTempElem = new ArgumentException(AFSupport.FormatString(AFResources.ERR_CANNOT_MOVE_ATTR_ELEM_WITH_TEMPLATE, this.Name, tempObject.Name));
                                    importInfo.RaiseProgressEvent(this, templatePreventsMoveOnTempElem, true);
                                }
                                // What if this attribute is member of element template, but the new parent isn't.
                                // Report an error.
                                else if (this.Element.Template != null)
                                {
                                    Exception invalidWithTemplate = new ArgumentException(AFSupport.FormatString(AFResources.ERR_CANNOT_REMOVE_TMPLITEM,
                                        AFIdentity.Attribute.ToString(), this.Name, this.Element.Name, AFIdentity.ElementTemplate.ToString() + " " + this.Element.Template.Name));
                                    importInfo.RaiseProgressEvent(this, invalidWithTemplate, true);
                                }
                                else
                                {
                                    //replace the nodes with the new ones using importXML
                                    using (XmlTextReader reader = new XmlTextReader(this.PISystem.ExportXml(this, PIExportMode.NoUniqueID), XmlNodeType.Document, null))
                                    {
                                        //Copy the imported attribute to the new element
                                        //Need to register event handler here so that synonyms which cause an error on the attribute import do not cause errors in the element import and bubble to the top.
                                        this.PISystem.ImportXml(tempObject.Attributes, PIImportMode.AllowCreate | PIImportMode.AllowUpdate | PIImportMode.CreateConfig, reader, new EventHandler<AFProgressEventArgs>(MoveAttributeEventHandler));
                                    }

                                    //remove this attribute from the old element
                                    this.Element.Attributes.Remove(this);
                                }
                            }
                            else
                            {
                                shouldTryAbsolute = true;
                            }
                        }
                        else
                        {
                            shouldTryAbsolute = true;
                        }
                        // Set when the path does not parse or does not resolve to an element; in
                        // both cases a parent-not-found error is reported.
                        if (shouldTryAbsolute)
                        {
                               Exception invalidMove = new ArgumentException(AFSupport.FormatString(AFResources.ERR_CANNOT_FIND_PARENT, valueStr));
                               importInfo.RaiseProgressEvent(this, invalidMove, true);
                        }
                    }
                }

                // hasDataReference is kept for the captured-value clearing branch near the end.
                bool hasDataReference = (this.DataReferencePlugIn != null);
                // Values are imported only where the attribute stores its own value. That means no
                // data reference, a parent that captures values, or a data reference that uses the
                // internal AF value.
                if ((hasDataReference == false) || (this.ParentHasCapturedValues == true) || (this.DataReferencePlugIn.UsesInternalAFValue))
                {
                    // Find value and update it
                    string valueStatus = nodeValues["Status"] as string;
                    // For AF 1.x input without a Status column, an IsGood of "False" maps to Bad
                    // status; any other IsGood text leaves the status unset.
                    if ((valueStatus == null) && (importInfo.IsAF1Schema))
                    {
                        // AF 1.x synonym
                        valueStr = nodeValues["IsGood"] as string;
                        if ((valueStr != null) && string.Equals(valueStr, "False", StringComparison.OrdinalIgnoreCase))
                        {
                            valueStatus = AFValueStatus.Bad.ToString();
                        }
                    }

                    string valueTimestamp = nodeValues["Timestamp"] as string;
                    if ((valueTimestamp == null) && (importInfo.IsAF1Schema))
                    {
                        // AF 2.x synonym
                        valueTimestamp = nodeValues["TimeStamp"] as string;
                    }

                    // The UOM, Status and Timestamp keys are not mapped through csvColDict.
                    string valueUOM = nodeValues["UOM"] as string;
                    string valueWithType = nodeValues[AFCsvColumn.GetColumnName(csvColDict, XML_VALUE_COL)] as string;
                    string valueOnlyString = null;
                    bool shouldProceed = true;
                    if (importInfo.UseCSV)
                    {
                        // The reset command with a template resets the value and skips the rest of
                        // the value step. Without a template it is an error, except for string
                        // attributes. For a string attribute, shouldProceed stays true and the
                        // command text itself is imported as the value.
                        if (string.Equals(valueWithType, OSIsoft.AF.Properties.NonTranslatable.IMPORT_CSV_RESET_TO_TEMPLATE_COMMAND, StringComparison.OrdinalIgnoreCase))
                        {
                            if (Template != null)
                            {
                                AFProgressEventArgs progressArgs = new AFProgressEventArgs(AFProgressStatus.InProgress, this.Identity, Guid.Empty, AFSupport.FormatString(AFResources.MSG_IMPORT_RESETTING_VALUE, this.FullPathName(AFEncodeType.FriendlyName, this.Database)));
                                importInfo.RaiseProgressEvent(this, progressArgs);
                                this.SetValue(DBNull.Value, null);
                                // Resetting the value to the template keeps the UOM; it is blank in the CSV on purpose.
                                shouldProceed = false;
                            }
                            else if (Type != typeof(string))
                            {
                                Exception ex = new InvalidOperationException(AFResources.ERR_IMPORT_NO_TEMPLATE_TO_RESET);
                                if (importInfo.RaiseProgressEvent(this, ex, true) == true)
                                {
                                    return;
                                }
                                shouldProceed = false;
                            }
                        }
                        // valueOnlyString stays null when the Value column is absent, which the
                        // later branches treat as "keep the existing value".
                        if ((shouldProceed) && (nodeValues.Contains(AFCsvColumn.GetColumnName(csvColDict, XML_VALUE_COL))))
                            valueOnlyString = AdjustValueForCsvImport(typeStr, valueWithType);
                    }
                    else
                    {
                        // XML values are passed on unchanged, with no type prefix added.
                        valueOnlyString = valueWithType;
                    }

                    if (shouldProceed)
                    {
                        // Nothing is changed when status, timestamp and value are all absent. That
                        // case falls through to the captured-value clearing branch.
                        if (!(string.IsNullOrEmpty(valueStatus) && string.IsNullOrEmpty(valueTimestamp) && valueOnlyString == null))
                        {
                            // Defaults used when a part is missing: Good status, AFTime.MinValue,
                            // no UOM and a null value.
                            bool isDirty = false;
                            AFValueStatus newStatus = AFValueStatus.Good;
                            AFTime newTime = AFTime.MinValue;
                            UOM newUomObj = null;
                            object newValue = null;
                            if (!string.IsNullOrEmpty(valueStatus) == true)
                            {
                                try
                                {
                                    // The status name is parsed case-insensitively. It marks the
                                    // value dirty when no value is stored or when the stored
                                    // status differs.
                                    newStatus = (AFValueStatus)Enum.Parse(typeof(AFValueStatus), valueStatus, true);
                                    if ((this.AttributeStorage.GetValue(this) == null) || (newStatus != this.AttributeStorage.GetValue(this).Status))
                                    {
                                        isDirty = true;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Exception aifException = new ArgumentException(AFSupport.FormatString(AFResources.ERR_IMPORT_VALUESTATUS_ENUM_NOT_RECOGNIZED, valueStatus, this.FullPathName(AFEncodeType.Name, this.Database)), ex);
                                    if (importInfo.RaiseProgressEvent(this, aifException, true) == true)
                                    {
                                        return;
                                    }
                                }
                            }
                            if (!string.IsNullOrEmpty(valueTimestamp) == true)
                            {
                                // A missing timestamp falls back to the stored value's timestamp,
                                // or to AFTime.MinValue when nothing is stored.
                                newTime = importInfo.ReadDateTime(valueTimestamp);
                            }
                            else
                            {
                                AFValue prevValue = this.AttributeStorage.GetValue(this);
                                newTime = (prevValue != null) ? prevValue.Timestamp : AFTime.MinValue;
                            }

                            if (!string.IsNullOrEmpty(valueUOM) == true)
                            {
                                // An unknown UOM name returns null and so falls back to DefaultUOM
                                // below. A found UOM is dropped when the trait inherits its UOM
                                // and no default UOM is set.
                                newUomObj = this.PISystem.UOMDatabase.UOMs[valueUOM];
                                // When defaults not allowed, ignore UOM
                                if ((newUomObj != null) && (DefaultUOM == null) && (Trait != null) && (Trait.IsUOMInherited == true))
                                    newUomObj = null;
                            }

                            // If no UOM still, use DefaultUOM
                            if (newUomObj == null)
                            {
                                newUomObj = DefaultUOM;
                            }

                            // AF 1.x input with a timestamp and no value sets a null value. It is
                            // dirty only if something non-null is stored, or nothing is stored at
                            // all.
                            if (string.IsNullOrEmpty(valueOnlyString) && !string.IsNullOrEmpty(valueTimestamp) && importInfo.IsAF1Schema)
                            {
                                // Make no changes when using AF 1.x xml with timestamp and no value
                                newValue = null;
                                if (isDirty == false)
                                {
                                    if ((this.AttributeStorage.GetValue(this) == null) || (this.AttributeStorage.GetValue(this).IsValueNull == false))
                                        isDirty = true;
                                }
                            }
                            else if (valueOnlyString != null && valueOnlyString.Length == 0 && this.Template != null && !(valueTimestamp == null && importInfo.ExportedMode != null && importInfo.ExportedMode.Contains("DefaultValues") == true && importInfo.SoftwareVersion != null && importInfo.SoftwareVersion < new Version(2, 1, 0, 0)))
                            {
                                // Reset to the template's default value
                                newValue = null;
                                if (isDirty == false)
                                {
                                    if ((this.AttributeStorage.GetValue(this) == null) || (this.AttributeStorage.GetValue(this).IsValueNull == false))
                                        isDirty = true;
                                }
                            }
                            else if (valueOnlyString != null && valueOnlyString.Length == 0 && this.Template == null)
                            {
                                // Initialize to default value, since there is no Template
                                newValue = AFValue.DefaultValue(Type);
                                if ((isDirty == false) && (this.AttributeStorage.GetValue(this) != null) && !object.Equals(newValue, this.AttributeStorage.GetValue(this).Value))
                                    isDirty = true;
                            }
                            else if (!string.IsNullOrEmpty(valueOnlyString))
                            {
                                // Enumeration values are adjusted first and then read with
                                // conversion disabled.
                                bool allowConvert = true;
                                if ((this.Type == typeof(AFEnumerationValue)) || (this.TypeQualifier is AFEnumerationSet))
                                {
                                    valueOnlyString = InternalAdjustForEnumValue(importInfo, valueOnlyString);
                                    // First, try as an index number
                                    allowConvert = false;
                                }
                                // When the attribute is excluded, or the row flipped its
                                // exclusion, the raw text is kept only for the warnings below.
                                // None of the paths below writes a value in this case.
                                if (this.IsExcluded || (this.IsExcluded != saveIsExcluded))
                                {
                                    isDirty = true;
                                    newValue = valueWithType;
                                }
                                else if (importInfo.ReadValue(valueOnlyString, this, allowConvert, XML_VALUE_COL, out newValue))
                                {
                                    // IsValueDifferent receives the original column text rather
                                    // than the prefixed string. For CSV it checks the leading type
                                    // word of that text.
                                    isDirty = IsValueDifferent(importInfo, isDirty, valueWithType, newValue);
                                }
                            }
                            else
                            {
                                // Without a Value node, the stored value and UOM are kept, so a
                                // row carrying only a status or timestamp changes just those
                                // parts.
                                if (this.AttributeStorage.GetValue(this) != null)
                                {
                                    // Keep existing value when no Value node is present
                                    newValue = this.AttributeStorage.GetValue(this).Value;
                                    newUomObj = this.AttributeStorage.GetValue(this).UOM;
                                }
                            }

                            if (isDirty == true)
                            {
                                // A value is written only when the exclusion state was not changed
                                // by this row and the attribute is not excluded.
                                if (this.IsExcluded == saveIsExcluded)
                                {
                                    if (this.IsExcluded == false)
                                    {
                                        // A UOM from a different class than the default UOM only
                                        // produces a warning, and the value is left unchanged.
                                        if ((newUomObj != null) && (this.DefaultUOM != null) && (newUomObj.Class != this.DefaultUOM.Class))
                                        {
                                            //this is not 1.6 behavior: we won't let the csv set a new value when the UOM is of the wrong class for this attribute- AF 2.0+ MR2+ only. The user should change the attribute to be the correct UOM class first.
                                            AFProgressEventArgs warning = new AFProgressEventArgs(AFProgressStatus.InProgress, this.Identity, Guid.Empty, AFSupport.FormatString(AFResources.MSG_IMPORT_CHANGE_WRONG_UOMCLASS_ATTR, this.FullPathName(AFEncodeType.Name, this.Database)));
                                            importInfo.RaiseProgressEvent(this, warning);
                                        }
                                        else
                                        {
                                            // The attribute is checked out before the value is
                                            // stored. The value is queued for a separate write
                                            // only when the attribute is not a configuration item.
                                            this.AutoCheckOut(null, false, true, true, true);
                                            this.AttributeStorage.SetValue(new AFValue(this, newValue, newTime, newUomObj, newStatus));

                                            // Don't queue for write when it is config data, which is saved with database anyway
                                            if (this.IsConfigurationItem == false)
                                            {
                                                this.IsQueuedWriteValue = true;
                                            }
                                            AddValueChangedEvent();
                                        }
                                    }
                                    else
                                    {
                                        // No warning is raised when the excluded attribute's value
                                        // is empty or equals the localized excluded marker.
                                        if ((!object.Equals(newValue, string.Empty))
                                            && (!object.Equals(newValue, OSIsoft.AF.Properties.Resources.VALUE_Excluded)))
                                        {
                                            AFProgressEventArgs warning = new AFProgressEventArgs(AFProgressStatus.InProgress, this.Identity, Guid.Empty, AFSupport.FormatString(AFResources.MSG_IMPORT_CHANGE_NOT_ALLOWED_EXCLUDED_ATTR, this.Name, newValue));
                                            importInfo.RaiseProgressEvent(this, warning);
                                        }
                                    }
                                }
                                else
                                {
                                    AFProgressEventArgs warning = new AFProgressEventArgs(AFProgressStatus.InProgress, this.Identity, Guid.Empty, AFSupport.FormatString(AFResources.MSG_IMPORT_ATTR_EXCLUDED_VALUE_NOT_CHANGED, this.Name));
                                    importInfo.RaiseProgressEvent(this, warning);
                                }
                            }
                        }
                        else if ((valueOnlyString == null) && hasDataReference && this.ParentHasCapturedValues && this.HasCachedValue)
                        {
                            // If DR with no value is specified in XML, then may specify captured attribute using "" in column.
                            // If cached value, then clear captured value.
                            this.AutoCheckOut(null, false, true, true, true);
                            // Reached only when status, timestamp and value are all absent, a data
                            // reference exists, the parent captures values and a cached value
                            // exists. In that case the captured value is cleared.
                            this.AttributeStorage.SetValue(null);
                            // Don't queue for write when it is config data, which is saved with database anyway
                            if (this.IsConfigurationItem == false)
                            {
                                this.IsQueuedWriteValue = true;
                            }
                            AddValueChangedEvent();
                        }

                    }
                }
                else if (importInfo.UseCSV)
                {
                    // When the data reference supplies the value, a CSV Value cell can only carry
                    // the reset command. Any other text is reported as not allowed and ignored.
                    valueStr = nodeValues[AFCsvColumn.GetColumnName(csvColDict, XML_VALUE_COL)] as string;
                    if (!string.IsNullOrEmpty(valueStr))
                    {
                        AFProgressEventArgs warning = null;
                        if (string.Equals(valueStr, OSIsoft.AF.Properties.NonTranslatable.IMPORT_CSV_RESET_TO_TEMPLATE_COMMAND, StringComparison.OrdinalIgnoreCase))
                        {
                            if (this.Template != null)
                            {
                                warning = new AFProgressEventArgs(AFProgressStatus.InProgress, this.Identity, Guid.Empty, AFSupport.FormatString(AFResources.MSG_IMPORT_RESETTING_VALUE, this.FullPathName(AFEncodeType.FriendlyName, this.Database)));
                                importInfo.RaiseProgressEvent(this, warning);
                                this.SetInternalAFValue(null, true);
                            }
                            else
                            {
                                Exception ex = new InvalidOperationException(AFResources.ERR_IMPORT_NO_TEMPLATE_TO_RESET);
                                if (importInfo.RaiseProgressEvent(this, ex, true) == true)
                                {
                                    return;
                                }
                            }
                        }
                        else
                        {
                            warning = new AFProgressEventArgs(AFProgressStatus.InProgress, this.Identity, Guid.Empty, AFSupport.FormatString(AFResources.MSG_IMPORT_VALUE_WITH_DR_NOT_ALLOWED, this.Name, valueStr));
                            importInfo.RaiseProgressEvent(this, warning);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only exceptions that AFImportInfo.IsCatchableException accepts are reported as
                // progress errors. Everything else is rethrown with its original stack.
                if (AFImportInfo.IsCatchableException(ex))
                {
                    if (importInfo.RaiseProgressEvent(this, ex, true) == true)
                        return;
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Handles progress events of the nested import used to move an attribute. Errors that
        /// allow continuing have Cancel and CancelNext cleared, so a failure inside the moved
        /// attribute does not cancel the outer import.
        /// </summary>
        static void MoveAttributeEventHandler(object sender, AFProgressEventArgs args)
        {
            if ((args.Status == AFProgressStatus.HasError) && (args.CanContinue == true))
            {
                args.Cancel = false;
                args.CancelNext = false;
            }
        }

        /// <summary>
        /// Returns somethingIsDifferent unchanged when it is already true. Otherwise it compares
        /// newValue with the stored value, or with the template's value when nothing is stored. For
        /// example, a stored 5.0 and a new 5.0 stay clean, while a new 6.0 is dirty.
        /// </summary>
        private bool IsValueDifferent(AFImportInfo importInfo, bool somethingIsDifferent, string valueOnlyString, object newValue)
        {
            bool isDirty = somethingIsDifferent;
            AFValue oldValue = this.AttributeStorage.GetValue(this);
            // A null new value counts as a change when the stored value refers to an element,
            // attribute or attribute template, or when the attribute type is one of these object
            // types.
            if (!isDirty && (newValue == null) && (oldValue != null) && oldValue.Value != null)
            {
                if (Type == typeof(AFElement) || Type == typeof(AFAttribute) || Type == typeof(AFObject) || typeof(AFElement).IsInstanceOfType(oldValue.Value) || typeof(AFAttribute).IsInstanceOfType(oldValue.Value) || typeof(AFAttributeTemplate).IsInstanceOfType(oldValue.Value))
                {
                    isDirty = true;
                }
            }
            if (!isDirty && (newValue != null))
            {
                // With nothing stored, a templated attribute is dirty only when the new value
                // differs from the template's value. A template-less attribute is always dirty in
                // this case.
                if ((oldValue == null) && (this.Template != null) && !object.Equals(newValue, this.Template.GetValue(null)))
                {
                    isDirty = true;
                }
                else if ((oldValue == null) && (Template == null))
                {
                    isDirty = true;
                }
                else if ((oldValue != null) && !object.Equals(newValue, oldValue.Value))
                {
                    if (importInfo.UseCSV)
                    {
                        // In CSV a value whose runtime type does not fit the attribute type
                        // throws, for example a string read for a Double attribute. The outer
                        // catch of ImportNodeUpdate reports the exception.
                        if ((Type != typeof(object)) && !this.Type.IsInstanceOfType(newValue))
                            throw new FormatException(AFSupport.FormatString(AFResources.ERR_IMPORT_CANNOT_FIND_VALUE_OBJECT, newValue.ToString(), this.Type.Name));

                        if (Type == typeof(object))
                        {
                            // For object-typed attributes, the text's leading word is compared
                            // with the value's type name. For example, "Int32 7" read as an Int32
                            // passes. A mismatch throws only when one side is "AFObject" and the
                            // other is not, as when "AFObject ..." yields a plain string.
                            int firstSpacePos = valueOnlyString.IndexOf(' ');
                            if (firstSpacePos >= 0)
                            {
                                String firstType = valueOnlyString.Substring(0, firstSpacePos);
                                if (!string.Equals(firstType, newValue.GetType().Name, StringComparison.OrdinalIgnoreCase))
                                {
                                    bool isAFObjectType = string.Equals(firstType, "AFObject", StringComparison.OrdinalIgnoreCase);
                                    bool isAFObjectValue = (newValue is AFObject);
                                    if ((isAFObjectType && !isAFObjectValue) || (!isAFObjectType && isAFObjectValue))
                                    {
                                        throw new FormatException(AFSupport.FormatString(AFResources.ERR_IMPORT_CANNOT_FIND_VALUE_OBJECT, newValue.ToString(), firstType));
                                    }
                                }
                            }
                        }
                    }
                    isDirty = true;
                }
            }

            return isDirty;
        }

        /// <summary>
        /// Builds the typed text that importInfo.ReadValue expects from a raw CSV cell. A Double
        /// attribute with an empty Type column and cell "3.5" gives "Double 3.5". A Guid cell gets
        /// the full type name "System.Guid". A string cell gets "String ". A null cell in the
        /// fallback branch yields string.Empty.
        /// </summary>
        private string AdjustValueForCsvImport(string typeStr, string valueOnlyString)
        {
            string valueWithType = string.Empty;
            // Object and enumeration values are passed through unchanged, because their type
            // information is expected to be in the cell already.
            if (this.Type == typeof(object) || this.Type == typeof(AFEnumerationValue))
            {
                // User types should've been specified in Type column and preserved.
                valueWithType = valueOnlyString;
            }
            else if ((this.Type == typeof(AFElement)) || (this.Type == typeof(AFAttribute)))
            {
                // These objects are weak typed as AFObject
                valueWithType = InternalAdjustForObjectType(valueOnlyString, "AFObject ");
            }
            else if ((this.Type == typeof(Guid)) && !string.IsNullOrEmpty(valueOnlyString))
            {
                valueWithType = this.Type.FullName + " " + valueOnlyString;
            }
            // Special treatment for String are there could be escaping semicolons, apostrophes and such
            else if (this.Type == typeof(string))
            {
                valueWithType = this.Type.Name + " " + valueOnlyString;
            }
            else
            {
                if (string.IsNullOrEmpty(typeStr))
                {
                    // Without a Type column, the attribute's own type name is used. A present Type
                    // column wins even if it differs from the attribute type.
                    typeStr = this.Type.Name;
                }
                if (!string.IsNullOrEmpty(typeStr) && !(valueOnlyString == null))
                {
                    valueWithType = typeStr;
                    // An empty cell produces just the type name, with no trailing space.
                    if (!string.IsNullOrEmpty(valueOnlyString))
                    {
                        valueWithType = valueWithType + " " + valueOnlyString;
                    }
                }
            }

            return valueWithType;
        }

        #endregion
    }
}
