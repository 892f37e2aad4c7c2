/*
 * Builds and refreshes the grid rows for attribute traits and annotations, and for the attribute
 * value columns of element rows. AddTrait creates a child attribute or attribute template with a
 * default name, type and value, records it in TempTraitAttributesCreated and adds its row.
 * UpdateTraitRow fills a row's cells from left to right, advancing a shared column index. Default
 * trait names, values and enumeration sets are read from per-user registry settings, with built-in
 * fallbacks. DeleteUnusedTempTraitAttributes removes the recorded temporary attributes and, unless
 * it deletes everything, writes the current traited attributes back as the new defaults.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Forms;
using Microsoft.Win32;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI
{
    public partial class AFGridViewBase : AFPropertyPage, IAFControlSecurity, IGridViewCellParent
    {
        /// <summary>
        /// Removes attributes recorded in TempTraitAttributesCreated: all of them when deleteAll is
        /// true, otherwise only those that still have no trait. Each is removed from its parent
        /// attribute if it has one, else from its element or element template. Entries are taken
        /// out of the AF collections, not out of TempTraitAttributesCreated itself. When deleteAll
        /// is false it then saves, per trait, the name, value and (for Reason) enumeration set of
        /// attributes on the owning object that carry a trait in the current trait class.
        /// </summary>
        internal void DeleteUnusedTempTraitAttributes(bool deleteAll)
        {
            if (TempTraitAttributesCreated == null)
                return;
            foreach (IAFAttribute att in TempTraitAttributesCreated)
            {
                if (deleteAll || att.Trait == null) // If we are focing deletion then just delete it or if a trait has been added then delete it
                {
                    if (att.Parent != null)
                        att.Parent.Attributes.Remove(att);
                    else if (deleteAll || att.Trait == null) // Only if we are deleting everything or this is an attribute without a trait
                    {
                        if (att is AFAttribute)
                            (att as AFAttribute).Element.Attributes.Remove(att as AFAttribute);
                        else
                            (att as AFAttributeTemplate).ElementTemplate.AttributeTemplates.Remove(att as AFAttributeTemplate);
                    }
                }
            }
            if (!deleteAll) // Add a check that if something has had a trait added then save the defaults
            {
                IAFAttribute attr = AFListOwningObject as IAFAttribute;
                AFElement elmt = AFListOwningObject as AFElement;
                AFElementTemplate elmtt = AFListOwningObject as AFElementTemplate;
                if (attr == null && elmt == null && elmtt == null)
                {
                    // Only dealing with lists on IAFAttribute, AFElement and AFElementTemplate objects
                    return;
                }
                // AFContext holds the trait class shown by this grid, and it picks which trait set
                // to search; the Reason class maps to AFAttributeTrait.AllOther. Any other class
                // leaves the set null.
                AFAttributeTraitClass tempClass = (AFAttributeTraitClass)AFContext;

                ICollection<AFAttributeTrait> adjustSaveDefaults;
                switch (tempClass)
                {
                    case AFAttributeTraitClass.Forecast:
                        adjustSaveDefaults = AFAttributeTrait.AllForecasts;
                        break;

                    case AFAttributeTraitClass.Limit:
                        adjustSaveDefaults = AFAttributeTrait.AllLimits;
                        break;

                    case AFAttributeTraitClass.Location:
                        adjustSaveDefaults = AFAttributeTrait.AllLocations;
                        break;

                    case AFAttributeTraitClass.Reason:
                        adjustSaveDefaults = AFAttributeTrait.AllOther;
                        break;

                    case AFAttributeTraitClass.Health:
                        adjustSaveDefaults = AFAttributeTrait.AllHealth;
                        break;

                    default:
                        adjustSaveDefaults = null;
                        break;
                }
                // The list is filled from whichever owning object type matched above: an
                // IAFAttribute's list is used as returned, while element attributes and element
                // attribute templates are copied one by one.
                IList<IAFAttribute> finalAttributesList = new List<IAFAttribute>();
                if(attr!=null)
                {
                    finalAttributesList = attr.GetAttributesByTrait(adjustSaveDefaults);
                }
                else if (elmt != null)
                {
                    foreach (AFAttribute elmtAtt in elmt.GetAttributesByTrait(adjustSaveDefaults))
                        finalAttributesList.Add(elmtAtt);
                }
                else
                {
                    foreach (AFAttributeTemplate elmtt_Att in elmtt.GetAttributeTemplatesByTrait(adjustSaveDefaults))
                        finalAttributesList.Add(elmtt_Att);
                }
                // Only the IAFAttribute branch can yield null here, since the other branches keep
                // the empty list created above.
                if (finalAttributesList == null)
                    return;
                foreach (IAFAttribute att in finalAttributesList)
                {
                    // The name is saved outside the try block, so only value and enumeration reads
                    // are covered by it. A failure there skips that attribute's remaining saves
                    // but not the loop.
                    SaveDefaultTraitName(att.Trait, att.Name);
                    try
                    {
                        // Attributes are read with GetValue(), and templates with GetValue in
                        // their DefaultUOM. The result is stored in its string form.
                        SaveDefaultTraitValue(att.Trait, (att is AFAttribute ? (att as AFAttribute).GetValue() : (att as AFAttributeTemplate).GetValue(att.DefaultUOM)).ToString());
                        if (att.Trait == AFAttributeTrait.Reason)
                        {
                            SaveDefaultTraitEnum(att.Trait, (att is AFAttribute ? (att as AFAttribute).TypeQualifier as AFEnumerationSet : (att as AFAttributeTemplate).TypeQualifier as AFEnumerationSet).Name);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        /// <summary>
        /// Sets SelectAllColumnState to true only if every row's Apply cell holds true. The loop
        /// stops at the first unchecked row. With no rows the state stays true.
        /// </summary>
        void SetSelectAllColumnState()
        {
            int iColumn = FindColumnIndex(GridViewColumnNameIDs.Apply);
            bool isChecked = true;
            foreach(AFGridViewRow row in Rows)
            {
                if(!((bool)row.Cells[iColumn].Value))
                {
                    isChecked = false;
                    break;
                }
            }
            SelectAllColumnState = isChecked;
        }

        /// <summary>
        /// Passed through from the parent grid; UpdateTraitRow uses it to prefix location trait
        /// names with a path.
        /// </summary>
        internal string TraitContext { get { return GridViewParent.TraitContext; } }
        /// <summary>
        /// Creates a new child of the owning attribute, or of the owning attribute template, for
        /// the given trait and adds a grid row for it. It does nothing unless traits are being
        /// displayed. Any exception is shown in an error message instead of being thrown.
        /// </summary>
        internal void AddTrait(AFAttributeTrait trait)
        {
            try
            {
                if (!DisplayingTraits)
                    return;
                Columns[0].ReadOnly = false; // Since we are about to remove or add an attribute
                SetSelectAllColumnState();
                AFAttribute attr = AFListOwningObject as AFAttribute;
                // The name starts from the saved or built-in default trait name, with
                // NonTranslatable.FMT_WildcardNoNumberEnding appended to it.
                string name = LookupDefaultTraitName(trait) + NonTranslatable.FMT_WildcardNoNumberEnding;
                IAFAttribute newAttr;
                if (attr != null)
                {
                    newAttr = attr.Attributes.Add(name);
                    // For Reason the child becomes an enumeration attribute before its value is
                    // set. Its qualifier comes from LookupDefaultTraitEnum and its value from the
                    // forced default, which is null for Reason.
                    if (trait == AFAttributeTrait.Reason)  // Add a enumeration value to the attribute to match the reason trait
                    {
                        AFAttribute newAtt1 = newAttr as AFAttribute;
                        newAtt1.Type = typeof(AFEnumerationValue);
                        newAtt1.TypeQualifier = LookupDefaultTraitEnum(newAttr.Trait, true);
                        newAtt1.SetValue(LookupDefaultTraitValue(trait, true), newAtt1.DefaultUOM);
                    }
                    // Numeric and string children get the non-forced default value, so a value
                    // saved earlier in the registry wins over the built-in one.
                    if (AFHelper.IsNumeric(newAttr.Type) || newAttr.Type == typeof(String))
                    {
                        (newAttr as AFAttribute).SetValue(LookupDefaultTraitValue(trait, false), newAttr.DefaultUOM);
                    }
                }
                else
                {
                    newAttr = (AFListOwningObject as AFAttributeTemplate).AttributeTemplates.Add(name);
                    if (trait == AFAttributeTrait.Reason)  // Add a enumeration value to the attribute template to match the reason trait
                    {
                        AFAttributeTemplate newAtt2 = newAttr as AFAttributeTemplate;
                        newAtt2.Type = typeof(AFEnumerationValue);
                        newAtt2.TypeQualifier = LookupDefaultTraitEnum(newAttr.Trait, true);
                        newAtt2.SetValue(LookupDefaultTraitValue(trait, true), newAtt2.DefaultUOM);
                    }
                    if (AFHelper.IsNumeric(newAttr.Type) || newAttr.Type == typeof(String))
                    {
                        (newAttr as AFAttributeTemplate).SetValue(LookupDefaultTraitValue(trait, false), newAttr.DefaultUOM);
                    }
                }
                // The trait is assigned only after the type and value are set on the new child.
                newAttr.Trait = trait;

                // Recording the child here lets DeleteUnusedTempTraitAttributes find and remove it
                // later.
                TempTraitAttributesCreated.Add(newAttr);
                AddRow(trait, newAttr);
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(this, null, null, ex.Message);
            }
        }
        /// <summary>
        /// Fills one trait row. iAttribute is null for a row that offers a trait not yet applied.
        /// In that case the cells show default name and value text, and the row Tag becomes the
        /// trait; otherwise the Tag becomes the attribute. Cells are filled in a fixed order:
        /// Apply, Abbreviation (skipped for Forecast), name, value, an optional type column, data
        /// reference and reference name. Each cell step advances index in a finally block, so a
        /// cell that throws is replaced by an error cell without shifting the columns after it.
        /// </summary>
        internal void UpdateTraitRow(AFGridViewRow row, AFAttributeTrait trait, IAFAttribute iAttribute, bool skipName = false, bool updateList = false)
        {
            // With no row given, it finds the row whose Tag is iAttribute by reference. It then
            // takes the trait from that row's Apply cell and leaves the name cell untouched.
            if (row == null)
            {
                foreach (AFGridViewRow attRow in Rows)
                {
                    if (attRow.Tag as IAFAttribute == iAttribute)
                    {
                        skipName = true;
                        row = attRow;
                        trait = row.Cells[FindColumnIndex(GridViewColumnNameIDs.Apply)].Tag as AFAttributeTrait;
                        break;
                    }
                }
            }
            // The attribute is recorded before the row check, so it is tracked even when no
            // matching row exists.
            if (updateList && iAttribute != null)
                TempTraitAttributesCreated.Add(iAttribute);
            if (row == null)
                return;

            //Since there can be many strings in this row, we should build it right away
            row.ClearSafeStrings();

            int index = 0;
            bool isReadOnly = false;
            AFAttribute listOwningAttribute = AFListOwningObject as AFAttribute;
            AFBaseElement listOwningElement = AFListOwningObject as AFBaseElement;
            AFAttribute att = iAttribute as AFAttribute;
            AFAttributeTemplate attTemplate = iAttribute as AFAttributeTemplate;
            bool isNewAttributeRow = iAttribute == null;
            bool isOwnerAnElementTemplate = listOwningAttribute != null && listOwningAttribute.Template != null;
            
            // New rows follow the control's ReadOnly flag, while existing attributes follow their
            // security rights. isControlReadOnly is kept apart from the later template and element
            // checks and is combined with isReadOnly for the value and data reference cells.
            isReadOnly = isNewAttributeRow ? ReadOnly : AFHelper.IsSecurityReadOnly(iAttribute);
            bool isControlReadOnly = isNewAttributeRow || isReadOnly;

            //Act upon the element if we are the owning object
            if (listOwningElement != null && !isReadOnly)
                isReadOnly = listOwningElement.Template != null && !listOwningElement.Template.AllowElementToExtend;

            // An element-owned attribute that comes from a template is treated like a
            // template-owned one, which makes its Apply and name cells read-only.
            if (listOwningElement != null && !isReadOnly && listOwningElement.Template != null && att != null && att.Template != null)
            {
                isOwnerAnElementTemplate = true;
            }

            // A new row is also read-only when the page's owning attribute has a trait that
            // forbids child attributes, or when the owner is template-based. Existing rows keep
            // the value set above.
            if (!isReadOnly)
                isReadOnly = isNewAttributeRow ? OwningAttributeDoesntAllowChildren() || isOwnerAnElementTemplate : false;

            try
            {
                // The Apply check is on exactly when the row has an attribute. The cell Tag keeps
                // the trait so a later call with a null row can recover it.
                SetCheckCell(row, index, !isNewAttributeRow, isReadOnly || isOwnerAnElementTemplate);
                row.Cells[index].Tag = trait;
            }
            catch (Exception excp)
            {
                SetErrorCell(row, index, excp);
            }
            finally
            {
                index++;
            }

            //skyview 16.2 started using forecast traits with names
            if (trait != AFAttributeTrait.Forecast)
            {
                //Setup Abbreviation column
                try
                {
                    if (skipName == false)
                    {
                        SetTextCell(row, index, trait.Abbreviation, true);
                        row.Cells[index].Tag = trait;
                    }
                }
                catch (Exception excp)
                {
                    SetErrorCell(row, index, excp);
                }
                finally
                {
                    index++;
                }
            }               

            string attName = LookupDefaultTraitName(trait);
            // Reason and the two health traits use the forced default value, so their value text
            // comes from the built-in or enumeration default rather than the saved registry
            // string.
            bool defaultTraitIsEnum = trait == AFAttributeTrait.Reason || trait == AFAttributeTrait.HealthScore || trait == AFAttributeTrait.HealthStatus;
            string attValue = LookupDefaultTraitValue(trait, defaultTraitIsEnum);

            //Setup Attribute/Element column
            try
            {
                if (skipName == false)
                {
                    string columnText = string.Empty;
                    // canUseCombo is passed as it stands to SetComboBoxCell for the name cell.
                    bool canUseCombo = isReadOnly || isOwnerAnElementTemplate || OwningAttributeDoesntAllowChildren();

                    if (isNewAttributeRow)
                    {
                        //New Attribute Row
                        if (AFAttributeTrait.AllLocations.Contains(trait) && !string.IsNullOrEmpty(TraitContext))
                            attName = string.Format("{0}|{1}", TraitContext, attName);
                        // For "A|B|N", the loop below looks up A in the owner's attributes and
                        // then B among A's children, and N is checked against B's children. If an
                        // intermediate name such as A is missing, an error message is shown and
                        // the method returns with only the earlier cells filled.
                        string[] names = attName.Split('|');

                        AFElementTemplate listOwningElementTemplate = AFListOwningObject as AFElementTemplate;
                        if (listOwningElement != null)
                        {
                            /* Support for attribute names with the "|" symbol in them */
                            if (names.Length == 1)
                            {
                                // A name already taken by an attribute that cannot accept this
                                // trait gets the wildcard ending appended, which marks it to be
                                // made unique.
                                if (!VerifyAttributeNameCanBeUsed(listOwningElement.Attributes, names.Last(), trait))
                                    attName += NonTranslatable.FMT_WildcardNoNumberEnding;
                            }
                            else
                            {
                                //Add the attribute as a child to an existing attribute
                                AFAttributes attributesCollection = listOwningElement.Attributes;
                                AFAttribute owningAttribute = attributesCollection[names[0]];
                                for (int i = 1; i < names.Length - 1; i++)
                                {
                                    if (owningAttribute == null)
                                    {
                                        DisplayErrorMessage(Resources.CAPTION_LocationAttribute, string.Format(Resources.MSG_LocationAttribute, attName, names[i - 1]));
                                        return;
                                    }
                                    attributesCollection = owningAttribute.Attributes;
                                    owningAttribute = attributesCollection[names[i]];
                                }
                                // This check runs only when the final parent was found, so a
                                // missing last parent leaves the name unchanged. Under a templated
                                // parent the context path is dropped and only the default trait
                                // name with the ending is kept.
                                if (owningAttribute != null && !VerifyAttributeNameCanBeUsed(owningAttribute.Attributes, names.Last(), trait))
                                {
                                    if (owningAttribute.Template != null)
                                        attName = LookupDefaultTraitName(trait) + NonTranslatable.FMT_WildcardNoNumberEnding;
                                    else
                                        attName += NonTranslatable.FMT_WildcardNoNumberEnding;
                                }
                            }
                        }
                        else if (listOwningElementTemplate != null)  //working with element attribute templates
                        {
                            /* Support for attribute names with the "|" symbol in them */
                            if (names.Length == 1)
                            {
                                if (!VerifyAttributeTemplateNameCanBeUsed(listOwningElementTemplate.AttributeTemplates, names.Last(), trait))
                                    attName += NonTranslatable.FMT_WildcardNoNumberEnding;
                            }
                            else
                            {
                                //Add the attribute as a child to an existing attribute
                                AFAttributeTemplates attributesCollection = listOwningElementTemplate.AttributeTemplates;                                
                                AFAttributeTemplate owningAttribute = attributesCollection[names[0]];
                                for (int i = 1; i < names.Length - 1; i++)
                                {
                                    if (owningAttribute == null)
                                    {
                                        DisplayErrorMessage(Resources.CAPTION_LocationAttribute, string.Format(Resources.MSG_LocationAttribute, attName, names[i - 1]));
                                        return;
                                    }
                                    attributesCollection = owningAttribute.AttributeTemplates;
                                    owningAttribute = attributesCollection[names[i]];
                                }
                                if (owningAttribute != null && !VerifyAttributeTemplateNameCanBeUsed(owningAttribute.AttributeTemplates, names.Last(), trait))
                                {
                                    attName += NonTranslatable.FMT_WildcardNoNumberEnding;
                                }
                            }
                        }
                        // For existing attributes the name cell shows the bare name when the
                        // attribute's parent is this page's object. Otherwise it shows the path
                        // relative to its element or element template.
                        columnText = attName;
                    }
                    else if (iAttribute.Parent == AFObject)
                    {
                        //IAFAttribute
                        columnText = iAttribute.Name;
                    }
                    else
                    {
                        if (att == null)    //AFAttributeTemplate
                            columnText = attTemplate.GetPath(attTemplate.ElementTemplate);
                        else  //AFAttribute
                            columnText = att.GetPath(att.Element);
                    }
                    SetComboBoxCell(row, index, columnText, canUseCombo, false, false);
                }
            }
            catch (Exception excp)
            {
                SetErrorCell(row, index, excp);
            }
            finally
            {
                index++;
            }
            // The value cell's position is kept so the type column step below can overwrite it.
            int traitValueIndex = index;

            //Setup Value column
            if (!isNewAttributeRow)
            {
                if (att != null)
                {
                    //IAFAttribute
                    UpdateAttributeValue(row, att, ref index, GetValue(att, null, GetDisplayUOM(att)), GetDisplayUOM(att), true, (isReadOnly && isControlReadOnly), true);
                }
                else
                {
                    //IAFAttributeTemplate
                    object valueWithDefaultIfMissing = null;
                    try
                    {
                        valueWithDefaultIfMissing = GetValue(attTemplate);
                        // A template enumeration with no value shows its enumeration set instead
                        // of an empty cell. If reading the value throws, an empty value cell is
                        // shown.
                        if (valueWithDefaultIfMissing == null && attTemplate.Type == typeof(AFEnumerationValue))
                            valueWithDefaultIfMissing = attTemplate.TypeQualifier;
                        SetValueCell(row, index, valueWithDefaultIfMissing, isReadOnly, attTemplate.Type);
                    }
                    catch (Exception)
                    {
                        SetValueCell(row, index, null, isReadOnly, attTemplate.Type);
                    }
                    index++;
                }
            }
            else
            {
                // An empty default for Reason or HealthStatus is replaced by the forced default.
                // The same happens for a type-inherited trait whose owning attribute type is not
                // nullable. The owner's type is read only when the trait is type-inherited.
                if (string.IsNullOrEmpty(attValue))
                {
                    if (trait == AFAttributeTrait.Reason || trait == AFAttributeTrait.HealthStatus || (trait.IsTypeInherited && Nullable.GetUnderlyingType((AFListOwningObject as IAFAttribute).Type) == null))
                        attValue = LookupDefaultTraitValue(trait, true); // Force the use of the default value for the trait
                }
                SetTextCell(row, index, attValue != null ? attValue.ToString() : null, isReadOnly);
                index++;
            }

            //Setup Type column
            string refName = string.Empty;
            bool isInherited = false;
            string refPath = string.Empty;
            AFPlugIn plugIn = null;
            // Only Reason, HealthStatus and HealthScore rows get a type column. For other traits
            // index is not advanced here, so the data reference cell moves one column left.
            if (trait == AFAttributeTrait.Reason || trait == AFAttributeTrait.HealthStatus)
            {
                try
                {
                    // Attributes created from a template keep the type they got from it, so their
                    // type dropdown is read-only. HealthStatus is always read-only.
                    bool isTraitReadOnly = isReadOnly || ((iAttribute != null ? iAttribute.Template : null) != null);
                    Type attrType = typeof(AFEnumerationValue);
                    object traitTypeQualifier = LookupDefaultTraitEnum(trait, true);
                    if (!isNewAttributeRow)
                    {
                        attrType = iAttribute.Type;
                        traitTypeQualifier = iAttribute.TypeQualifier;
                    }
                    SetTypesDropDownCell(row, index, attrType, traitTypeQualifier, isTraitReadOnly || trait == AFAttributeTrait.HealthStatus);
                    // An enumeration type without a set leaves no values to choose from, so the
                    // value cell is replaced by a read-only empty one.
                    if (attrType == typeof(AFEnumerationValue) && traitTypeQualifier == null)
                        SetValueCell(row, traitValueIndex, null, true, attrType);
                }
                catch (Exception) { }
                finally
                {
                    index++;
                }
            }
            else if (trait == AFAttributeTrait.HealthScore)
            {
                try
                {
                    SetTextCell(row, index, null, true);
                }
                catch (Exception) { }
                finally
                {
                    index++;
                }
            }

            //Setup DataReference column
            plugIn = isNewAttributeRow ? null : AFPropertyPage.GetAFDataReference(iAttribute, out refName, out isInherited, out refPath);
            try
            {
                SetDataReferenceComboBoxCell(row, index, plugIn, (isReadOnly && isControlReadOnly), true, false);
            }
            catch (Exception) { }
            finally
            {
                index++;
            }
            try
            {
                SetTextCell(row, index, isNewAttributeRow || refName == null ? string.Empty : refName, isReadOnly && isControlReadOnly);
            }
            catch (Exception excp)
            {
                SetErrorCell(row, index, excp);
            }
            finally
            {
                index++;
            }

            if (isNewAttributeRow)
                row.Tag = trait;
            else
                row.Tag = iAttribute;
        }
        /// <summary>
        /// Returns true when no attribute with the name exists. It also returns true when the
        /// existing attribute is not from a template and either the trait allows child attributes
        /// or the attribute has no children. An existing templated attribute always gives false.
        /// </summary>
        bool VerifyAttributeNameCanBeUsed(AFAttributes attributeCollection, string attributeName, AFAttributeTrait traitToBeUsed)
        {
            AFAttribute att = attributeCollection[attributeName];
            if (att == null)
                return true;
            if (att.Template == null)
            {
                if (traitToBeUsed.AllowChildAttributes || !att.HasChildren)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Same rule as VerifyAttributeNameCanBeUsed for attribute templates, without the template
        /// check: the name is free if unused, if the trait allows children, or if the existing
        /// template has no children.
        /// </summary>
        bool VerifyAttributeTemplateNameCanBeUsed(AFAttributeTemplates attributeTemplateCollection, string attTemplateName, AFAttributeTrait traitToBeUsed)
        {
            AFAttributeTemplate att = attributeTemplateCollection[attTemplateName];
            if (att == null)
                return true;

            if (traitToBeUsed.AllowChildAttributes || !att.HasChildren)
                return true;
            return false;
        }
        /// <summary>
        /// Checks the page's AFObject rather than AFListOwningObject. It gives false when that
        /// object is not an attribute or has no trait.
        /// </summary>
        bool OwningAttributeDoesntAllowChildren()
        {
            IAFAttribute owningAtt = this.AFObject as IAFAttribute;
            return owningAtt != null && owningAtt.Trait != null && !owningAtt.Trait.AllowChildAttributes;
        }
        /// <summary>
        /// Location traits are never saved, which matches LookupDefaultTraitValue always returning
        /// "0" for them. Other values are stored under the traits dialog value key, named by
        /// trait.Name.
        /// </summary>
        void SaveDefaultTraitValue(AFAttributeTrait trait, string value)
        {
            if (AFAttributeTrait.AllLocations.Contains(trait)) // Don't save the values for anything that is a location
                return;
            UserSettings.SaveRegistryString(UserSettings.CombineKeys(kAFTraitsDialog, kAFTraitValue), trait.Name, value);
        }
        /// <summary>
        /// Only Reason stores an enumeration set name; calls for any other trait return without
        /// writing.
        /// </summary>
        void SaveDefaultTraitEnum(AFAttributeTrait trait, string type)  // The Enum can not be changed some times so let's just always save it
        {
            if (trait != AFAttributeTrait.Reason)
                return;
            UserSettings.SaveRegistryString(UserSettings.CombineKeys(kAFTraitsDialog, kAFTraitEnum), trait.Name, type);
        }
        /// <summary>
        /// Forecast traits keep no saved name. Their rows have no Abbreviation column, and their
        /// names come from the attribute itself.
        /// </summary>
        void SaveDefaultTraitName(AFAttributeTrait trait, string name)
        {
            if (AFAttributeTrait.AllForecasts.Contains(trait)) // skyview 16.2 started using forecast traits with names
                return;
            UserSettings.SaveRegistryString(UserSettings.CombineKeys(kAFTraitsDialog, kAFTraitName), trait.Name, name);
        }
        /// <summary>
        /// Returns the default value text for a trait. Listed traits have a built-in number, and
        /// any other trait starts from 0. With forceUseBaseDefaultValue the built-in number is
        /// returned; for example LimitHi gives "80". Otherwise the registry value is returned,
        /// falling back to that number. Reason and HealthStatus return before this: Reason gives
        /// null when forced, and HealthStatus gives the first entry of its required enumeration
        /// set, or an empty string when the set is empty. Unforced, both read the registry with no
        /// fallback.
        /// </summary>
        string LookupDefaultTraitValue(AFAttributeTrait trait, bool forceUseBaseDefaultValue)
        {
            string rootKey = UserSettings.CombineKeys(kAFTraitsDialog, kAFTraitValue);
            int defaultValueInt = 0;

            // Using the default trait value page sizes for the default trait values.
            if (trait == AFAttributeTrait.Forecast)
                defaultValueInt = 100;
            else if (trait == AFAttributeTrait.LimitMinimum)
                defaultValueInt = 0;
            else if (trait == AFAttributeTrait.LimitLoLo)
                defaultValueInt = 10;
            else if (trait == AFAttributeTrait.LimitLo)
                defaultValueInt = 20;
            else if (trait == AFAttributeTrait.LimitTarget)
                defaultValueInt = 50;
            else if (trait == AFAttributeTrait.LimitHi)
                defaultValueInt = 80;
            else if (trait == AFAttributeTrait.LimitHiHi)
                defaultValueInt = 90;
            else if (trait == AFAttributeTrait.LimitMaximum)
                defaultValueInt = 100;
            else if (trait == AFAttributeTrait.HealthScore)
                defaultValueInt = 100;
            else if (trait == AFAttributeTrait.Reason)
            {
                if (forceUseBaseDefaultValue)
                    return null;
                return UserSettings.GetRegistryString(rootKey, trait.Name, null);
            }
            else if (trait == AFAttributeTrait.HealthStatus)
            {
                if (forceUseBaseDefaultValue)
                {
                    AFEnumerationSet enumSet = AFAttributeTrait.HealthStatus.GetRequiredEnumerationSet(GetDatabase(this.AFObject));
                    return enumSet.Count > 0 ? enumSet[0].ToString() : string.Empty;
                }
                return UserSettings.GetRegistryString(rootKey, trait.Name, null);
            }
            if (forceUseBaseDefaultValue)
                return defaultValueInt.ToString();

            // Location traits read "0" when not forced, and with no built-in number they also give
            // "0" when forced, so a saved value is never used for them.
            if (AFAttributeTrait.AllLocations.Contains(trait))  // Default For location is never changeable from 0
                return 0.ToString();
            return UserSettings.GetRegistryString(rootKey, trait.Name, defaultValueInt.ToString());
        }
        /// <summary>
        /// Returns null unless the trait is HealthStatus, or Reason without
        /// forceUseBaseDefaultValue. For example, Reason with force true gives (false || true)
        /// &amp;&amp; true, which returns null. HealthStatus always uses the required set from the
        /// object's database.
        /// </summary>
        AFEnumerationSet LookupDefaultTraitEnum(AFAttributeTrait trait, bool forceUseBaseDefaultValue = false)
        {
            if ((trait != AFAttributeTrait.Reason || forceUseBaseDefaultValue) && trait != AFAttributeTrait.HealthStatus)
                return null;
            if(trait == AFAttributeTrait.HealthStatus)
            {
                return trait.GetRequiredEnumerationSet(GetDatabase(this.AFObject));
            }
            // For Reason the saved set name is looked up first in the database's enumeration sets.
            // It then falls back to the system state set, matched without regard to case. An
            // unknown or empty name gives null.
            string value = UserSettings.GetRegistryString(UserSettings.CombineKeys(kAFTraitsDialog, kAFTraitEnum), trait.Name, null);
            if (string.IsNullOrEmpty(value))
                return null;
 
            AFDatabase database = GetDatabase(this.AFObject);

            if (database.EnumerationSets.Contains(value))
                return database.EnumerationSets[value];

            if (AFEnumerationSet.SystemStateSet.Name.Equals(value, StringComparison.OrdinalIgnoreCase))
                return AFEnumerationSet.SystemStateSet;
            
            return null;
        }
        /// <summary>
        /// Built-in traits use their abbreviation. A health trait abbreviation that contains
        /// NonTranslatable.HealthTraitPrefix and no space gets a space inserted right after that
        /// prefix; for example, a prefix "P" turns "PX" into "P X". Other traits use the saved
        /// registry name, falling back to the abbreviation.
        /// </summary>
        string LookupDefaultTraitName(AFAttributeTrait trait)
        {
            if (AFAttributeTrait.AllTraits.Contains(trait)) // If we have one of the defined traits the name is already established
            {
                if ((trait == AFAttributeTrait.HealthScore || trait == AFAttributeTrait.HealthStatus) 
                    && trait.Abbreviation.IndexOf(NonTranslatable.HealthTraitPrefix) >= 0
                    && trait.Abbreviation.IndexOf(" ") == -1)
                {
                    return trait.Abbreviation.Insert(trait.Abbreviation.IndexOf(NonTranslatable.HealthTraitPrefix) + NonTranslatable.HealthTraitPrefix.Length, " ");
                }
                return trait.Abbreviation;
            }   
            return UserSettings.GetRegistryString(UserSettings.CombineKeys(kAFTraitsDialog, kAFTraitName), trait.Name, trait.Abbreviation);
        }
        /// <summary>
        /// Fills an annotation row in a fixed order: value, name, description, attachment, creation
        /// date, creator, modify date and modifier. Only the value and attachment cells follow the
        /// annotation's modify rights, and the rest are always read-only. Each cell has its own try
        /// block, and index advances in finally so a failing cell keeps later columns aligned.
        /// </summary>
        protected void UpdateRow(AFGridViewRow row, AFAnnotation annotation)
        {
            if (row == null)
                return;
            bool isReadOnly = !AFHelper.CanModifyAnnotation(annotation);
            row.ClearSafeStrings();
            int index = 0;

            try
            {
                SetTextCell(row, index, annotation.Value.ToString(), isReadOnly);
            }
            catch (Exception excp)
            {
                SetErrorCell(row, index, excp);
            }
            finally
            {
                index++;
            }
            


            try
            {
                SetTextCell(row, index, annotation.Name ?? string.Empty, true);
            }
            catch (Exception excp)
            {
                SetErrorCell(row, index, excp);
            }
            finally
            {
                index++;
            }

            try
            {
                SetTextCell(row, index, annotation.Description ?? string.Empty, true);
            }
            catch (Exception excp)
            {
                SetErrorCell(row, index, excp);
            }
            finally
            {
                index++;
            }

            try
            {
                SetValueCell(row, index, annotation.Attachment, isReadOnly, typeof(AFFile));
            }
            catch (Exception excp)
            {
                SetErrorCell(row, index, excp);
            }
            finally
            {
                index++;
            }

            try
            {
                SetTextCell(row, index, annotation.CreationDate.ToString(), true);
            }
            catch (Exception excp)
            {
                SetErrorCell(row, index, excp);
            }
            finally
            {
                index++;
            }

            try
            {
                SetTextCell(row, index, annotation.Creator, true);
            }
            catch (Exception excp)
            {
                SetErrorCell(row, index, excp);
            }
            finally
            {
                index++;
            }


            try
            {
                SetTextCell(row, index, annotation.ModifyDate.ToString(), true);
            }
            catch (Exception excp)
            {
                SetErrorCell(row, index, excp);
            }
            finally
            {
                index++;
            }


            try
            {
                SetTextCell(row, index, annotation.Modifier, true);
            }
            catch (Exception excp)
            {
                SetErrorCell(row, index, excp);
            }
            finally
            {
                index++;
            }
        }
        /// <summary>
        /// Fills the attribute value columns of an element row for each checked search column that
        /// has a grid column. It returns early for a null row, an invalid element, hidden value
        /// columns or an empty column list.
        /// </summary>
        void UpdateElementAttributeValues(AFGridViewRow row, AFBaseElement element, bool isReadOnly)
        {
            if (row == null || !AFValid(element) || !DisplayTheAttributeValueColumns)
                return;
            ElementAttributeColumnList attrToDisplay = GetGridElementAttributes(this.AFList);
            if (attrToDisplay == null || attrToDisplay.Count <= 0)
                return;
            foreach (SearchColumn column in attrToDisplay)
            {
                if (column == null || string.IsNullOrEmpty(column.Name) || !column.Checked)
                    continue;
                AFGridViewColumn col = FindAttributeValueColumn(column.Name);
                if (col == null)
                    continue;
                // index starts at the matching column's own position for each search column, so
                // the amount UpdateAttributeValue advances it has no effect on the next column.
                int index = col.ColumnIndex;
                AFAttribute attr = element.Attributes[column.Name];
                if (attr != null)
                {
                    AFValue value = null;
                    AFResult analysisResult = null;
                    UOM displayUOM = GetDisplayUOM(attr);
                    // When an analysis case context is set and holds a result for this attribute,
                    // that result is shown in the display UOM. Otherwise the attribute's own value
                    // is read.
                    if (mCaseContext != null)
                        analysisResult = mCaseContext.Results[attr];
                    if (analysisResult == null)
                        value = GetAFValue(attr);
                    else
                        value = mCaseContext.GetResult(attr, displayUOM);
                    UpdateAttributeValue(row, attr, ref index, value, displayUOM, true, isReadOnly, true);
                }
                else
                {
                    // An element without an attribute of that name gets a blank, read-only cell.
                    DisableElementAttributeCell(row, index);
                }
            }
        }
        /// <summary>
        /// Writes an empty read-only string cell and makes it unselectable. It returns without a
        /// change for a null row or an invalid column index.
        /// </summary>
        void DisableElementAttributeCell(AFGridViewRow row, int index)
        {
            if (row == null || !ValidColumn(index))
                return;
            AFGridViewCell cell = SetValueCell(row, index, string.Empty, true, typeof(String), true);
            if (cell != null)
                cell.Selectable = false;
        }
    }
}
