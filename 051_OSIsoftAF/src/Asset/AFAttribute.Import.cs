using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Search;
using OSIsoft.AF.Support;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

using OSIsoft.AF.Asset;

namespace OSIsoft.AF.Asset
{
    /// <summary>
    /// An attribute is a container for storing values.
    /// </summary>
    public sealed partial class AFAttribute : AFObject, IAFNamedObject, IAFObjectDescription, IAFAttribute, IAFCategories, IAFTimeSource, IComparable<AFAttribute>
    {
        #region Local Methods

        // The ImportCsv method will be called with a set of values that represent the row of CSV we
        // are importing now.   We should process the attribute if the property UseCSV is set in the information class
        // if this is set, then process it. 
        internal void ImportCsvUpdateConfigOrValue(AFImportInfo importInfo, string nodeValue)
        {
            // Only CSV imports with a cell present are handled. A null cell leaves configuration
            // and value unchanged, while an empty string still reaches the plain-value path.
            if ((importInfo != null) && importInfo.UseCSV && (nodeValue != null)) 
            {
                // We DO process the ELSE section at the end of this IF if we return from here true
                bool doPlainValueImport = true;

                // The command is matched case-insensitively. For a string attribute with no
                // template, doPlainValueImport stays true, so the command text then goes through
                // the plain-value import below.
                if (string.Equals(nodeValue, OSIsoft.AF.Properties.NonTranslatable.IMPORT_CSV_RESET_TO_TEMPLATE_COMMAND, StringComparison.OrdinalIgnoreCase))
                {
                    // Checking to see that our template exists for this attribute:
                    if (this.Template != null)
                    {
                        // The template must have a data reference. 
                        if (this.Template.DataReferencePlugIn != null)
                        {
                            AFProgressEventArgs e = new AFProgressEventArgs(AFProgressStatus.InProgress, this.Identity, Guid.Empty,
                                AFSupport.FormatString(Properties.Resources.MSG_IMPORT_RESETTING_DR_CFGSTR_TO_TEMPLATE,
                                                       FullPathName(AFEncodeType.FriendlyName, Database, false, false)));
                            importInfo.RaiseProgressEvent(this, e);

                            // Set the data reference to our template Data Reference.   
                            if (this.DataReferencePlugIn != this.Template.DataReferencePlugIn)
                            {
                                this.DataReferencePlugIn = this.Template.DataReferencePlugIn;
                            }

                            // This runs after the plug-in assignment, so it compares against the
                            // template's plug-in. A differing string is cleared to null, not
                            // copied from the template.
                            if ((this.DataReferencePlugIn != null) && (this.ConfigString != this.Template.ConfigString))
                            {
                                this.ConfigString = null;
                            }

                            // To configure this now, we have to ask the data reference if it is configurable. Then we configure in  
                            // our configure list.
                            // Per bug #109414, we need to queue this up here.
                            if (importInfo.CreateConfig && (this.DataReference != null) &&
                                ((this.DataReference.SupportedMethods & AFDataReferenceMethod.CreateConfig) != 0))
                            {
                                importInfo.AddObjectToConfigure(this);
                            }

                            // Per bug #102212, we should don't do anything further when the CreateConfig locator is encountered.
                            doPlainValueImport = false;
                        }
                        else
                        {
                            AFProgressEventArgs e = new AFProgressEventArgs(AFProgressStatus.InProgress, this.Identity, Guid.Empty,
                                AFSupport.FormatString(Properties.Resources.MSG_IMPORT_NO_DR_RESETTING_VALUE, this.FullPathName(AFEncodeType.FriendlyName, this.Database, false, false)));
                            importInfo.RaiseProgressEvent(this, e);

                            // Without a template data reference, the plug-in and its configuration
                            // are cleared first, and only then is the static value set to DBNull.
                            DataReferencePlugIn = null;
                            ConfigString = null;

                            SetValue(DBNull.Value, null);

                            doPlainValueImport = false;
                        }
                    }
                    else
                    {
                        // There is no template. We don't need to raise an exception: this happens when we export/import data where
                        // dynamic attributes have no default template. They will remain a dynamic attribute, just without values.

                        // Check the type - only fire off an event if we are a non-string type. This becomes a very noisy
                        // event because now we're sending off/creating child elements. 
                        if (this.Type != typeof(string))
                        {
                            InvalidOperationException ioe = new InvalidOperationException(Properties.Resources.ERR_IMPORT_NO_TEMPLATE_TO_RESET);
                            // A true answer from RaiseProgressEvent ends this cell. A false answer
                            // only skips the plain-value import.
                            if (importInfo.RaiseProgressEvent(this, ioe, true))
                            {
                                return;
                            }

                            // Don't do our standard import - we have an error here. 
                            doPlainValueImport = false;
                        }
                    }
                }

                if (doPlainValueImport)
                {
                    // Bug# 109937-ImportCsv will not allow configuration (=Sinusoid)
                    // See if the nodeValues node starts with a "=". This indicates  
                    // we should be configuring the data reference. 
                    if (nodeValue.StartsWith("=", StringComparison.Ordinal))
                    {
                        // Note that these will be reset inside the ParseDRConfigString function: 
                        string cfgStr = string.Empty;
                        string newName = string.Empty;
                        AFPlugIn newPI = null;
                        string drName = nodeValue.Substring(1);

                        if (string.IsNullOrEmpty(drName))
                        {
                            DataReferencePlugIn = null;
                        }
                        else if (drName.StartsWith(".", StringComparison.Ordinal) || drName.StartsWith(":", StringComparison.Ordinal))
                        {
                            DataReferencePlugIn = null;

                            // Bug# 110744 - csv import does not remove value
                            // Get the expression and set the value to a string with that expression. Remove the dataref.
                            InternalImportCsvValue(importInfo, drName.Substring(1));
                        }
                        else if (AFPlugIn.ParseDRConfigString(this.PISystem, drName, ref newName, ref newPI, ref cfgStr))
                        {
                            if (newPI != null)
                            {
                                this.DataReferencePlugIn = newPI;
                                if (this.DataReference != null)
                                {
                                    // Set after the plug-in assignment, so it goes to the newly
                                    // assigned data reference.
                                    this.DataReference.ConfigString = cfgStr;
                                }

                                // To configure this now, we have to ask the data reference if it is configurable. Then we configure in  
                                // our configure list.
                                // Per bug #109414, we need to queue this up here.
                                if (importInfo.CreateConfig && ((this.DataReference.SupportedMethods & AFDataReferenceMethod.CreateConfig) != 0))
                                {
                                    importInfo.AddObjectToConfigure(this);
                                }
                            }
                            else
                            {
                                throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_DATAREFERENCE_NOT_FOUND, newName, FullPathName(AFEncodeType.Name, this.Database, false, false)));
                            }
                        }
                        else
                        {
                            // Bug #109183 - Switched to pass in original nodeValue: 
                            throw new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_DATAREFERENCE_NOT_FOUND, nodeValue, FullPathName(AFEncodeType.Name, this.Database, false, false)));
                        }
                    }
                    else
                    {
                        // We really mean INTERNAL here because the _importCSV_ works this way:
                        // All of the Bulk methods call the public methods, so this would be be bypassed.   This method is important
                        // because we really want to set the naming to the non-standard _Date_ format, etc
                        InternalImportCsvValue(importInfo, nodeValue);
                    }
                }
            }
        }
        #endregion

        #region Local Methods
        /// <summary>
        /// Imports one CSV cell as a static value. Catchable exceptions become progress events, and
        /// any other exception is rethrown.
        /// </summary>
        internal void InternalImportCsvValue(AFImportInfo importInfo, string valueStr)
        {
            if ((importInfo != null) && importInfo.UseCSV)
            {
                // Always wrap exceptions for these situations: If somehow our member variables make
                // us import something we don't expect, we should just catch this and log it
                // as an error. 
                try
                {
                    // Only attributes without a data reference take a static value. With one, a
                    // non-empty cell is logged and skipped, and an empty cell is ignored.
                    if (DataReferencePlugIn == null)
                    {
                        // Don't handle files. We hide these attributes anyway, so if the user is going to be funny
                        // and write out CSV to be imported, let's just say this is an invalid column (we're good)
                        if (Type == typeof(AFFile))
                        {
                            if (!string.IsNullOrEmpty(valueStr))
                            {
                                AFProgressEventArgs e = new AFProgressEventArgs(AFProgressStatus.InProgress, this.Identity, Guid.Empty,
                                    AFSupport.FormatString(Properties.Resources.MSG_IMPORT_EXPORT_SKIPPING_VALUE_TYPE_NOT_SUPPORTED, Name,
                                                           valueStr));
                                importInfo.RaiseProgressEvent(this, e);
                            }
                        }
                        else
                        {
                            string importStr = AdjustValueForCsvImport(string.Empty, valueStr);
                            // We process every type passing in TRUE, except for enumeration values,
                            // which are read without quoting. 
                            bool quoteString = true;
                            // Empty input skips the enumeration adjustment and keeps quoteString
                            // true.
                            if (!string.IsNullOrEmpty(importStr))
                            {
                                if ((Type == typeof(AFEnumerationValue)) || (TypeQualifier is AFEnumerationSet))
                                {
                                    // This should handle the following string example cases, where they are set up as they
                                    // would come out in the CSV file:
                                    //    Pump.|Status|AFEnumerationValue:10,On
                                    // to what the Read method is expecting:
                                    //    AFEnumerationValue:10,On
                                    importStr = InternalAdjustForEnumValue(importInfo, importStr);
                                    quoteString = false;
                                }
                            }

                            // Now read the value as we want:
                            object newValue = null;
                            // The raw cell is compared ordinally and case-sensitively. Only an
                            // empty cell or the localized Excluded text passes silently; the value
                            // is never changed.
                            if (IsExcluded)
                            {
                                if (!(string.Equals(valueStr, String.Empty) || 
                                    string.Equals(valueStr, OSIsoft.AF.Properties.Resources.VALUE_Excluded) ))
                                {
                                        AFProgressEventArgs e = new AFProgressEventArgs(AFProgressStatus.InProgress, this.Identity, Guid.Empty,
                                                                AFSupport.FormatString(Properties.Resources.MSG_IMPORT_CHANGE_NOT_ALLOWED_EXCLUDED_ATTR,  Name,  valueStr ));
                                        importInfo.RaiseProgressEvent(this, e);
                                }
                            }
                            else
                            {
                                // When ReadValue returns false, nothing is written and no event is
                                // raised here.
                                if (importInfo.ReadValue(importStr, this, quoteString, XML_VALUE_COL, out newValue))
                                {
                                    // Bug 111889: Changing a UOM of an attribute's value via CSV export/import wasn't working.
                                    // IsValueDifferent checks to see if we have a new object. If all we did was check the UOM, it wouldn't
                                    // be updated (it's always cloned on a Get so we never have a new object). We have to double check
                                    // the UOM ourselves, however.
                                    double doubleValue = 0.0;
                                    UOM uom = null;
                                    bool conversionSuccess = false;
                                    if (AFAttributeTemplate.TypeSupportsUOM(Type))
                                    {
                                        try
                                        {
                                            // The raw cell is parsed in the current culture only
                                            // to recover a unit. The stored value still comes from
                                            // ReadValue.
                                            conversionSuccess = UOM.ConvertString(PISystem.UOMDatabase, valueStr, CultureInfo.CurrentCulture, out doubleValue, out uom);
                                        }
                                        catch (System.InvalidCastException)
                                        {
                                            // Do nothing. This can happen if we're importing an hour-minute-second value and the UOM class not matching
                                            // with the Data Type. That'll be caught later.
                                        }
                                    }

                                    bool uomDifferent = false;
                                    if (conversionSuccess)
                                    {
                                        // With no stored value the stored unit counts as null, so
                                        // any non-null parsed unit counts as different.
                                        uomDifferent = !object.Equals(uom, AttributeStorage.GetValue(this)?.UOM);
                                    }

                                    // IsValueDifferent alone misses a change of unit only, hence
                                    // the OR. When neither differs, nothing is written.
                                    if (IsValueDifferent(importInfo, false, valueStr, newValue) || uomDifferent)
                                    {
                                        // The existing timestamp is kept. With no stored value,
                                        // AFTime.MaxValue is used.
                                        AFTime ts = AttributeStorage.GetValue(this)?.Timestamp ?? AFTime.MaxValue;

                                        // If there was a UOM that didn't match the class specified by the type
                                        // we'll do a SetValue with the UOM. Otherwise, since conversion success
                                        // was not a success, we don't know that there was a UOM to bother adding.
                                        if (conversionSuccess && (DefaultUOM == null))
                                        {
                                            SetValue(new AFValue(newValue, ts, uom));
                                        }
                                        else
                                        {
                                            SetValue(new AFValue(newValue, ts));
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // We should log an error if we have a value because the attribute has a data reference
                        // and the value cannot be set. Bug #108937. 
                        if (!string.IsNullOrEmpty(valueStr))
                        {
                            // Bug #109786 - Just log and skip.
                            AFProgressEventArgs e = new AFProgressEventArgs(AFProgressStatus.InProgress, this.Identity, Guid.Empty,
                                AFSupport.FormatString(Properties.Resources.MSG_IMPORT_VALUE_WITH_DR_NOT_ALLOWED, Name, valueStr));
                            importInfo.RaiseProgressEvent(this, e);
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (AFImportInfo.IsCatchableException(ex))
                    {
                        if (importInfo.RaiseProgressEvent(this, ex, true))
                            return;
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        // The string input passed in here _could_ be a valueStr of normal string format, or it could be
        // the pattern Importing_Databases\Enumerations[\<enumset>]\value 
        internal string InternalAdjustForEnumValue(AFImportInfo importInfo, string valueString)
        {
            string retStr = null;

            if (!string.IsNullOrEmpty(valueString))
            {
                int curIndex = valueString.IndexOf(@"\EnumerationSets[", StringComparison.OrdinalIgnoreCase);

                // For the enum case, we look at our enum pattern , so move our valueString up to start at \EnumerationSets[
                retStr = valueString.Substring(curIndex+1);

                if (importInfo.UseCSV && !string.IsNullOrEmpty(retStr))
                {
                    // If we are importing this way, we need to use this pattern so that other items can be named the same on different 
                    // enumeration sets, i.e.:
                    // Database\EnumerationSet[one]\Line and Database\EnumerationSet[two]\Line
                    // TypeQualifier is set for AFValue type
                    // Type is AFEnumerationValue for plain enumeration value (which is an AFValue type)
                    if (this.TypeQualifier is AFEnumerationSet)
                    {
                        retStr = AFImportInfo.GetEnumValueImportPathName(retStr, this.TypeQualifier as AFEnumerationSet);
                    }

                    // The prefix ends with a space. Input that already carries it in any case is
                    // not prefixed twice.
                    retStr = InternalAdjustForObjectType(retStr, "AFEnumerationValue ");
                }
            }

            return retStr;
        }

        /// <summary>
        /// Prefixes the value with the type name, unless it is null or already starts with the type name.
        /// </summary>
        /// <param name="typeName">The name of the type to match, i.e. "AFEnumerationValue "</param>
        /// <param name="valueString">The value we will check.</param>
        /// <returns>The value, prefixed with the type name if needed.</returns>
        private static string InternalAdjustForObjectType(string valueString, string typeName)
        {
            // The case-insensitive check means applying this twice gives the same result as
            // applying it once.
            if ((valueString == null) || valueString.StartsWith(typeName, StringComparison.OrdinalIgnoreCase))
            {
                return valueString;
            }

            return string.Concat(typeName, valueString);
        }

        internal override void ImportEnd(AFImportInfo importInfo, IDictionary nodeValues)
        {
            try
            {
                // Check to see if we are doing a CreateConfig on just this object: 
                if (XML_OPERATION_CREATECONFIG.Equals(nodeValues[XML_OPERATION_ATTR] as string, StringComparison.OrdinalIgnoreCase))
                {
                    // Just CreateConfig. This must be triggered independent of importInfo.CreateConfig so that
                    // we can have bulk export/export commands that export without config capability, and then
                    // work with just individual servers; i.e. sending and _not_ sending configuration data
                    if (this.DataReference != null && (this.DataReference.SupportedMethods & AFDataReferenceMethod.CreateConfig) != 0)
                    {
                        this.DataReference.CreateConfig();
                    }
                }
                else
                {
                    // This is only for this weird CSV DR config business. 
                    if (importInfo.UseCSV && importInfo.CreateConfig && (this.DataReference != null) &&
                        ((this.DataReference.SupportedMethods & AFDataReferenceMethod.CreateConfig) != 0))
                    {
                        importInfo.AddObjectToConfigure(this);
                    }
                }
            }
            catch (Exception ex)
            {
                // If RaiseProgressEvent answers true, the method returns before base.ImportEnd, so
                // base processing is skipped for this object.
                if (!AFImportInfo.IsCatchableException(ex))
                    throw;

                // Bug #103268 - Don't throw, but log an error
                if (importInfo.RaiseProgressEvent(this, ex, true))
                    return;
            }

            base.ImportEnd(importInfo, nodeValues); // placed here to make sure configuration of attribute is done since ConfigString is saved into AFDataReference Extended Property Bag
        }

        /// <summary>
        /// Slots 2 and 3 hold the operation and the value text. A value operation reports true even
        /// when ReadValue fails; any other operation returns false.
        /// </summary>
        internal override bool ImportDeferred(AFImportInfo importInfo, object[] deferredChange)
        {
            string operation = deferredChange[2] as string;
            string valueString = deferredChange[3] as string;

            if (operation == XML_VALUE_COL)
            {
                object value = null;
                if (importInfo.ReadValue(valueString, this, false, XML_VALUE_COL, out value))
                {
                    // Attribute is not yet included in and element index and so the value
                    // must be set locally and not through the element-level procedure that updates
                    // the in-memory cache of element data.  The check-out time must also be set on
                    // the attribute before it can accept a value.
                    this.AutoCheckOut(null, false, true, true, true);
                    // Stamped with the current time and DefaultUOM, not with an imported timestamp
                    // or unit.
                    AttributeStorage.SetValue(new AFValue(this, value, AFTime.Now, this.DefaultUOM, AFValueStatus.Good));

                    // Mark this to flush out later - if it's a configuration item, then
                    // don't queue it up
                    if (!IsConfigurationItem)
                    {
                        // Configuration items are set but not queued for a later write.
                        IsQueuedWriteValue = true;
                    }

                    AddValueChangedEvent();
                }

                return true;
            }
            else
            {
                return false;
            }
        }
        
        internal override AFObject ImportNodeAdd(AFImportInfo importInfo, AFIdentity identity, string childName, Guid childID, IDictionary nodeValues)
        {
            // We need to pre-process events and attributes in case the Guid is coming in zeroed which indicates that that we should generate new Ids for the import.
            if (childID == Guid.Empty)
                childID = NewGuid(this, identity);

            switch (identity)
            {
                case AFIdentity.Attribute: // Add a sub-attribute
                    {
                        AFAttribute afAttr = null;

                        // The part before the last "|" is looked up under this attribute, and the
                        // last segment is added there; e.g. "A|B|C" adds "C" under
                        // Attributes["A|B"]. A leading "|" at index 0 is kept as part of a plain
                        // name.
                        int attPathDelimiter = childName.LastIndexOf('|');
                        if (attPathDelimiter > 0)
                        {
                            AFAttribute afAttrParent = this.Attributes[childName.Substring(0, attPathDelimiter)];
                            if (afAttrParent != null)
                            {
                                afAttr = afAttrParent.Attributes.AddInternal(childID, childName.Substring(attPathDelimiter + 1));
                            }
                            else
                            {
                                // A missing parent is reported, not thrown, and null is returned
                                // whatever RaiseProgressEvent answers.
                                Exception ex = new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_IMPORT_ATTRIBUTE_NOT_FOUND, childName.Substring(0, attPathDelimiter), FriendlyName(true, false)));
                                importInfo.RaiseProgressEvent(this, ex, true);
                                return null;
                            }
                        }
                        else
                        {
                            afAttr = this.Attributes.AddInternal(childID, childName);
                        }
                        if (afAttr != null)
                        {
                            // The new sub-attribute is updated from the same nodeValues it was
                            // created from.
                            afAttr.ImportNodeUpdate(importInfo, afAttr.Name, nodeValues);
                        }
                        return afAttr;
                    }

                case AFIdentity.CategoryAttribute: // Add a reference
                    return ImportAddReference(importInfo, identity, childName, childID, null);
            }

            return null;
        }
        
        internal override AFObject ImportAddReference(AFImportInfo importInfo, AFIdentity identity, string refName, Guid refID, AFReferenceType refType)
        {
            // If this fails, /importvalues will issue an event.   /import will raise an event against the high level object 
            // (i.e. database) because ex is wrapped in an AFImportException higher up.  
            try
            {
                if (identity == AFIdentity.CategoryAttribute)
                {
                    // Categories are only stored with attributes that have no template.
                    if (this.Template == null)
                    {
                        AFCategory cat = this.MyDatabase.AttributeCategories.FindItemInCollection(refName, refID, false, false);
                        if (cat == null)
                        {
                            // A category is created only when creation, category creation and a
                            // non-empty name all allow it. Otherwise null is returned and nothing
                            // is added.
                            if (importInfo.AllowCreate && importInfo.CreateCategories && !string.IsNullOrEmpty(refName))
                            {
                                cat = this.MyDatabase.AttributeCategories.AddInternal(refID, refName);
                            }
                        }

                        if (cat != null)
                        {
                            this.Categories.Add(cat);
                        }

                        return cat;
                    }
                }
            }
            catch (Exception ex)
            {
                if (!AFImportInfo.IsCatchableException(ex))
                    throw;

                if (importInfo.RaiseProgressEvent(this, ex, true))
                    return null;
            }

            return null;
        }

        internal override void ImportRemove(AFImportInfo importInfo, AFObject afobject)
        {
            switch (afobject.Identity)
            {
                case AFIdentity.Attribute: // Lost a sub-attribute
                    {
                        this.Attributes.Remove(afobject as AFAttribute);
                    }
                    break;

                case AFIdentity.CategoryAttribute: // Lost a reference
                    {
                        // Matches ImportAddReference: categories of templated attributes are left
                        // alone.
                        if (this.Template == null)
                            this.Categories.Remove(afobject as AFCategory);
                    }
                    break;

                default:
                    {
                        base.ImportRemove(importInfo, afobject);
                    }
                    break;
            }
        }
        
        #endregion

        private static Guid GUID_ALREADY_PROCESSED = new Guid("CDCDCDCD-0000-0000-0000-CDCDCDCDCDCD");
    }
}
