using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.PropertyPage;
using OSIsoft.AF.UI.Search;
using OSIsoft.AF.UI.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Defines methods used to perform AF operations.
    /// </summary>
    public static partial class AFOperations
    {
        #region Library Operations

        /// <summary>
        /// Request that the attributes to be converted to templates from AF attributes are converted to PI Point configuration strings instead.
        /// </summary>
        /// <param name="window">The parent window or null.</param>
        /// <param name="attributes">The attributes to be converted.</param>
        /// <param name="includeChildAttributes">True to perform the conversion on child attributes, otherwise false.</param>
        /// <param name="conversionChoices">The conversion choices made.</param>
        /// <returns>Returns <c>DialogResult.OK</c> if the conversion choices were made, otherwise
        /// <c>DialogResult.Cancel</c> if the operation was cancelled.</returns>
        static public System.Windows.Forms.DialogResult RequestAttributeToTemplateChoice(IWin32Window window, IAFList attributes, bool includeChildAttributes, out List<AttributeConversionChoice> conversionChoices)
        {
            conversionChoices = new List<AttributeConversionChoice>();

            DialogResult dialogResult = DialogResult.OK;
            // A null, empty, or non-attribute list returns OK with an empty choice list. Callers
            // then go ahead without converting anything.
            if ((null == attributes) || (attributes.Count <= 0) || (attributes.ItemIdentity != AFIdentity.Attribute))
                return DialogResult.OK;

            using (AddAttributeChooseTemplatePage page = new AddAttributeChooseTemplatePage())
            {
                if (null != page)
                {
                    using (Dialog.PropertyPageDialog dlg = new Dialog.PropertyPageDialog(page))
                    {
                        if (null != dlg)
                        {
                            try
                            {
                                dlg.Text = Properties.Resources.TITLE_ConvertAttributeToTemplate;

                                // The dialog appears only if the page reports that there is
                                // something to ask about. Otherwise the result stays OK and the
                                // choices stay empty.
                                if (page.RequestAttributeConversionType(attributes, includeChildAttributes))
                                {
                                    dialogResult = dlg.ShowDialog(window);
                                    if (dialogResult == DialogResult.OK)
                                    {
                                        conversionChoices = page.ConversionChoices;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // An exception is shown to the user and then swallowed. The result
                                // is still OK in that case, so callers go ahead without
                                // conversion.
                                DrawingHelper.DisplayErrorMessage(window, Properties.Resources.TITLE_ConvertAttributeToTemplate, null, ex);
                            }
                        }
                    }
                }
            }

            return dialogResult;
        }

        /// <summary>
        /// Returns true if the attributes list contains a PIPoint, PIPointArray, or any data reference whose
        /// configuration string refers to a PI Point or array of PI Points.
        /// </summary>
        /// <param name="attributes">The attributes list to test.</param>
        /// <param name="piPointAttributes">The returned list of PIPoint attributes.</param>
        /// <returns>Returns true if the attributes list contains has PI Point data references.</returns>
        static internal bool ContainsConversionDataReference(IAFList attributes, ref List<OSIsoft.AF.Asset.AFAttribute> piPointAttributes)
        {
            // Returns false without touching piPointAttributes when the list is null, empty, or
            // not a list of attributes. In every other case the out list is created if it was
            // null, and matching attributes are appended to what it already holds.
            if ((null == attributes) || (attributes.Count <= 0) || (attributes.ItemIdentity != AFIdentity.Attribute))
                return false;
            if (null == piPointAttributes)
                piPointAttributes = new List<OSIsoft.AF.Asset.AFAttribute>();

            bool retValue = false;
            foreach (Asset.AFAttribute attribute in attributes)
            {
                if (AFValid(attribute) && ContainsConversionDataReference(attribute))
                {
                    piPointAttributes.Add(attribute);
                    retValue = true;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Returns true if the attribute has a data reference that has a configuration string that references a PI Point or array of PI Points.
        /// </summary>
        /// <param name="attribute">The attribute to test.</param>
        /// <returns>Returns true if the attribute has data references that a convertible.</returns>
        static internal bool ContainsConversionDataReference(OSIsoft.AF.Asset.AFAttribute attribute)
        {
            if (AFValid(attribute) == false)
                return false;

            var dataReference = attribute.DataReference;
            if (null == dataReference)
            {
                return false;
            }

            if ((AFHelper.IsPIPointDataReference(attribute) == false) && (AFHelper.IsPIPointArrayDataReference(attribute) == false))
            {
                return false;
            }

            string configString = dataReference.ConfigString;
            if (string.IsNullOrEmpty(configString))
            {
                return false; // No PI Point configured
            }
            // A config string starting with "|" (after leading whitespace) is treated as not
            // convertible, so it is not counted as a PI Point reference.
            if (configString.TrimStart().StartsWith("|"))
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Template Operations
        static bool ValidAttributeToTemplate(OSIsoft.AF.Asset.AFAttribute attribute)
        {
            if (AFValid(attribute) == false)
                return false;
            return ((null != attribute.Element) && (null != attribute.Element.Template));
        }

        /// <summary>
        /// Add any selected attributes to the element template.
        /// </summary>
        /// <param name="window">The parent window.</param>
        /// <param name="attribute">The attribute on which to perform operation.</param>
        static public void AddAttributeToTemplate(IWin32Window window, OSIsoft.AF.Asset.AFAttribute attribute)
        {
            AddAttributeToTemplate(window, attribute, false);
        }

        /// <summary>
        /// Moves one attribute into its element's template: copies it as an attribute template,
        /// deletes the element-level attribute, then applies changes. When callerDoesConversion is
        /// true, no dialog is shown and nothing is applied or converted; the caller does that once
        /// for the whole batch.
        /// </summary>
        static void AddAttributeToTemplate(IWin32Window window, OSIsoft.AF.Asset.AFAttribute attribute, bool callerDoesConversion)
        {
            if (ValidAttributeToTemplate(attribute))
            {
                List<AttributeConversionChoice> conversionChoices = null;
                if (false == callerDoesConversion)
                {
                    if (RequestAttributeToTemplateChoice(window, new AFNamedCollectionList<OSIsoft.AF.Asset.AFAttribute>() { attribute }, false, out conversionChoices) == DialogResult.Cancel)
                        return;
                }
                OSIsoft.AF.Asset.AFAttributeTemplates attributeTemplates;
                // A child attribute whose parent attribute already comes from a template goes
                // under that parent's attribute template. Any other attribute goes at the top
                // level of the element template.
                if ((null != attribute.Parent) && null != attribute.Parent.Template)
                {
                    attributeTemplates = attribute.Parent.Template.AttributeTemplates;
                }
                else
                {
                    attributeTemplates = attribute.Element.Template.AttributeTemplates;
                }
                AFOperations.CopyAttributeToTemplate(attribute, attributeTemplates);

                // Transactables calls ApplyChanges immediately on the object!
                IAFTransactable transactable= null;
                if (false == callerDoesConversion)
                {
                    // The transactable is fetched before Delete runs, because it is needed
                    // afterwards to apply the deletion and refresh the object.
                    transactable = AFHelper.GetTransactableObject(attribute);
                }

                // Delete runs only after the copy exists, so the attribute's definition has
                // already been captured in the template.
                AFOperations.Delete(window, attribute, null, false);

                // Convert the attribute templates that the user OKed.
                if ((false == callerDoesConversion) && (null != conversionChoices) && conversionChoices.Count > 0)
                {
                    ConvertAttributeTemplates(conversionChoices, attribute.Element.Template);
                }

                if (false == callerDoesConversion)
                {
                    if (null != transactable)
                    {
                        // Order matters here: the owner holding the deletion is applied first,
                        // then the template holding the new attribute template, then the owner is
                        // refreshed. The refresh lets the attribute show up again through the
                        // template.
                        transactable.ApplyChanges();
                    }

                    attribute.Element.Template.ApplyChanges();

                    if (null != transactable)
                    {
                        transactable.Refresh();
                    }

                    if ((null != conversionChoices) && conversionChoices.Count > 0)
                    {
                        // Restoring settings comes last, after both the template and the owner
                        // have been applied and refreshed.
                        RestoreAttributeSettings(conversionChoices);
                    }

                    LastOperation = DateTime.UtcNow;
                }
            }
        }

        /// <summary>
        /// Add any selected attributes to the element with same template.
        /// </summary>
        /// <param name="window">The parent window.</param>
        /// <param name="list">The list on which to perform operation.</param>
        /// <returns>Returns False if user cancels during PI Point conversion.</returns>
        static public bool AddAttributeToTemplate(IWin32Window window, System.Collections.IList list)
        {
            if ((null == list) || (list.Count <= 0))
                return true;

            IAFList listOfValidAttributes = new AFNamedCollectionList<OSIsoft.AF.Asset.AFAttribute>();
            HashSet<OSIsoft.AF.Asset.AFBaseElement> baseElementList = new HashSet<OSIsoft.AF.Asset.AFBaseElement>();
            HashSet<OSIsoft.AF.Asset.AFElementTemplate> templateElementList = new HashSet<OSIsoft.AF.Asset.AFElementTemplate>();
            // Need to save Transactable Objects before operation since the ApplyChanges will be performed immediately on the object.
            HashSet<IAFTransactable> transactables = new HashSet<IAFTransactable>();
            // Transactables are collected before any deletion, because once an attribute is
            // deleted its owner can no longer be found from it. A HashSet means each owner is
            // applied and refreshed only once, even when several attributes share it.
            foreach (var obj in list)
            {
                var attribute = obj as OSIsoft.AF.Asset.AFAttribute;
                if (ValidAttributeToTemplate(attribute))
                {
                    // Keep track of base element (element or template), we want to make sure that all of the baseElements are the same!
                    if (null != attribute.Element)
                    {
                        baseElementList.Add(attribute.Element);
                        if (null != attribute.Element.Template)
                        {
                            templateElementList.Add(attribute.Element.Template);
                        }
                    }

                    IAFTransactable transactable = AFHelper.GetTransactableObject(attribute);
                    if (null != transactable)
                    {
                        transactables.Add(transactable);
                    }

                    // Add to IList
                    listOfValidAttributes.Add(attribute);
                }
            }
            // Attributes from two or more different elements throw before anything is changed. For
            // example, one attribute from each of two elements gives baseElementList.Count == 2,
            // which throws.
            if (null != baseElementList && baseElementList.Count > 1)
            {
                throw new System.InvalidOperationException(Properties.Resources.ERR_AttributesAreNotFromTheSameElement);
            }

            // listOfValidAttributes is guaranteed to be an AFList since templates can only be gathered from attributes off the same base element. 
            // So in order to have a list of attributes G0 there must have been at least one discovery of a common base element.
            if (listOfValidAttributes != null && listOfValidAttributes.Count > 0)
            {
                List<AttributeConversionChoice> conversionChoices = null;
                if (AFOperations.RequestAttributeToTemplateChoice(window, listOfValidAttributes, false, out conversionChoices) == DialogResult.Cancel)
                {
                    return false;
                }

                foreach (OSIsoft.AF.Asset.AFAttribute obj in listOfValidAttributes)
                {
                    if (null != obj)
                    {
                        // Passing true skips the per-attribute dialog and all apply steps; the
                        // single choice already made above covers the whole batch.
                        AddAttributeToTemplate(window, obj, true);
                    }
                }

                // Convert the attribute templates that the user OKed.
                if (null != conversionChoices && conversionChoices.Count > 0)
                {
                    // A null template is passed because the batch can only contain one element's
                    // template. How that null is handled is left to ConvertAttributeTemplates.
                    ConvertAttributeTemplates(conversionChoices, null);
                }

                // Apply changes and refresh
                if (null != transactables && transactables.Count > 0)
                {
                    // Apply order is: owners first, then templates, then refresh the owners. This
                    // matches the single-attribute path. A failure on one object is swallowed so
                    // the rest still get applied.
                    foreach (IAFTransactable transactable in transactables)
                    {
                        try
                        {
                            transactable?.ApplyChanges();
                        }
                        catch (Exception)
                        {
                            // caller doesn't have access to change, ignore
                        }
                    }
                }

                if (null != templateElementList && templateElementList.Count > 0)
                {
                    // Apply changes in one operation and then cache the list of transactables.
                    foreach (OSIsoft.AF.Asset.AFElementTemplate transactable in templateElementList)
                    {
                        try
                        {
                            transactable.ApplyChanges();
                        }
                        catch (Exception)
                        {
                            // caller doesn't have access to change, ignore
                        }
                    }
                }

                if (null != transactables && transactables.Count > 0)
                {
                    foreach (IAFTransactable transactable in transactables)
                    {
                        try
                        {
                            transactable?.Refresh();
                        }
                        catch (Exception)
                        {
                            // caller doesn't have access to change, ignore
                        }
                    }
                }

                if (null != conversionChoices && conversionChoices.Count > 0)
                {
                    RestoreAttributeSettings(conversionChoices);
                }

                LastOperation = DateTime.UtcNow;
            }

            return true;
        }

        static bool AFValid(object inObj)
        {
            return AFHelper.AFValid(inObj);
        }

        static void CopyAttributeToTemplate(OSIsoft.AF.Asset.AFAttribute attribute, OSIsoft.AF.Asset.AFAttributeTemplates attributetemplates)
        {
            if ((null == attribute) || (null == attributetemplates))
                return;

            // The template is named after the attribute. Add may fail if the template already has
            // an attribute template with that name.
            OSIsoft.AF.Asset.AFAttributeTemplate template = attributetemplates.Add(attribute.Name);

            // Copy Categories
            foreach (var category in attribute.Categories)
            {
                template.Categories.Add(category);
            }

            template.Description = attribute.Description;
            template.DefaultUOM = attribute.DefaultUOM;
            template.Type = attribute.Type;
            template.TypeQualifier = attribute.TypeQualifier;
            // Must set IsConfigurationItem before ConfigString
            template.IsConfigurationItem = attribute.IsConfigurationItem;
            template.DataReferencePlugIn = attribute.DataReferencePlugIn;
            if (null != template.DataReferencePlugIn)
            {
                template.ConfigString = attribute.ConfigString;
            }
            else
            {
                // Without a data reference, the attribute's current value, read in the default
                // unit of measure, becomes the template default. The type's default object is used
                // only when GetValue returns null.
                object defaultValue = AFType.GetDefaultObject(attribute.Type);
                OSIsoft.AF.Asset.AFValue afvalue = attribute.GetValue(template.DefaultUOM);
                if (afvalue != null)
                {
                    defaultValue = afvalue.Value;
                }
                template.SetValue(defaultValue, template.DefaultUOM);
            }

            // Convert attributes underneath this attribute
            foreach (var attr in attribute.Attributes)
            {
                // Child attributes are copied recursively under the new template, so the whole
                // subtree moves across.
                AFOperations.CopyAttributeToTemplate(attr, template.AttributeTemplates);
            }
        }

        /// <summary>
        /// Restore the attribute(s) values from the template.
        /// </summary>
        /// <param name="window">The parent window.</param>
        /// <param name="attribute">The attribute on which to perform operation.</param>
        static public void RestoreAttributeFromTemplate(IWin32Window window, OSIsoft.AF.Asset.AFAttribute attribute)
        {
            if (AFValid(attribute) && (null != attribute.Template))
            {
                attribute.ResetToTemplate();
                AFOperations.LastOperation = DateTime.UtcNow;
            }
        }
        #endregion

        #region Search

        static bool ValidSearchIdentity(AFIdentity identity)
        {
            switch (identity)
            {
                case AFIdentity.Attribute:
                case AFIdentity.Element:
                case AFIdentity.Transfer:
                case AFIdentity.EventFrame:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Make a copy of an existing search.
        /// </summary>
        /// <param name="searchBase">The original search.</param>
        /// <returns>The copied search.</returns>
        static internal AFSearchBase CopySearchBase(AFSearchBase searchBase)
        {
            if (null == searchBase)
                return null;

            // The clone is renamed with a new numeric suffix so it doesn't collide with the
            // original in the saved list. Without a saved-searches collection, the clone is
            // returned under its original name and is not persisted.
            AFSearchBase copySearchBase = searchBase.Clone();

            // Find the saved searches to add this
            AFBaseSearches searches = AFHelper.GetBaseSearches(searchBase);
            if (null != searches)
            {
                // Find where the numbered end part of name starts, strip it off (if existing number) then
                // add a new numbered part for the new search.
                string name = searches.StripNumericValueAtEnd(searchBase.Name);
                name = searches.FindNonDuplicateName(name, false);

                copySearchBase.Name = name;
                copySearchBase.PersistCriteria();

                searchBase = copySearchBase;
                searches.Add(searchBase);
                searches.PersistSearches(); // Explicity persist the search list to the registry when that type of search items are created.
            }

            return copySearchBase;
        }

        /// <summary>
        /// Create a new search based on the parent AFSearch type (AFElementSearch, AFEventFrameSearch) or the parent container
        /// (AFElementSearches, AFEventFrameSearches).
        /// </summary>
        /// <param name="window">The parent window.</param>
        /// <param name="identity">The AFIdentity to create. must be only those that are valid for searching: AFIdentity.Attribute, AFIdentity.Element, AFIdentity.EventFrame</param>
        /// <param name="selection">The selection on which to perform operation.</param>
        /// <param name="database">The database on which to perform a search.</param>
        /// <param name="updateBaseSearches">If true the new AFSearch items will automatically be added to the provided selection's
        /// collection if it is one of the base searches types.</param>
        /// <returns>The new search instance.</returns>
        static internal AFSearchBase NewSearch(IWin32Window window, AFIdentity identity, object selection, AFDatabase database, bool updateBaseSearches)
        {
            if (!ValidSearchIdentity(identity))
            {
                throw new System.ArgumentException("The identity is invalid for creating a new search");
            }
            else if ((null == selection) && (null == database))
            {
                throw new System.ArgumentNullException("selection and database parameters cannot both be null");
            }

            AFSearchBase newSearchBase = null;

            AFSearchBase searchBase = selection as AFSearchBase;

            if (null == database)
                database = AFHelper.GetDatabase(selection);

            if (null == database)
            {
                throw new System.ArgumentNullException("Unable to determine database from the selection");
            }

            AFAttributeSearch attributeSearch = selection as AFAttributeSearch;
            if (null != attributeSearch)
            {
                // Reset the identity based on what is selected in the attribute search criteria
                identity = attributeSearch.QualifiedIdentity;
            }

            if (identity == AFIdentity.EventFrame)
            {
                AFEventFrameSearch eventFrameSearch = searchBase as AFEventFrameSearch;
                AFEventFrameCriteria criteria = (null != eventFrameSearch) ? eventFrameSearch.AFEventFrameCriteria : null;

                AFEventFrameCriteria newCriteria = null;
                if (null == criteria)
                {
                    newCriteria = new AFEventFrameCriteria(database, true);
                    newCriteria.UseEventFrameSearchType = true;
                    newCriteria.SearchType = AFBaseEventFrameCriteria.EventFrameSearchType.StartingBefore;
                    newCriteria.SearchUsingTimeRange = false;
                    newCriteria.UpdateEventFrameSearchMode(false);
                    // With no existing criteria, the start time is set to AFTime.MaxValue as the
                    // initial criteria for an event frame search that has no time range.
                    newCriteria.AFStartTimeString = OSIsoft.AF.Time.AFTime.MaxValue.ToString(); // AF 2.1 v1.0 Backports- Exact Time problem
                    newCriteria.TextSearchField = AFSearchField.Name;
                }
                else
                {
                    newCriteria = criteria.Clone();
                }

                AFNamedCollectionList<OSIsoft.AF.EventFrame.AFEventFrame> eventFrames = null;
                if (FindEventFrames(window, database, ref newCriteria, true, true, false, true, out eventFrames, true, false, true, false) == DialogResult.OK)
                {
                    string searchName = null;
                    string baseName = AFHelper.GetIdentityString(identity);
                    AFBaseSearches searches = AFHelper.GetBaseSearches(selection);
                    if (null != searches)
                    {
                        // The name falls back to the resource format with number 1 when the
                        // selection has no saved-searches collection. In that case the search is
                        // neither added nor persisted to the list.
                        searchName = searches.FindNonDuplicateName(baseName, true);
                    }
                    else
                    {
                        searchName = string.Format(System.Globalization.CultureInfo.InvariantCulture, Properties.Resources.FMT_SearchName, baseName, 1);
                    }

                    AFEventFrameSearch newEventSearch = new AFEventFrameSearch(database, true);
                    newEventSearch.Name = searchName;
                    newEventSearch.EventFrames = eventFrames;
                    if (null != eventFrames)
                    {
                        newEventSearch.SetSearchResults(eventFrames, true);
                    }
                    newEventSearch.AFEventFrameCriteria = newCriteria;

                    newSearchBase = newEventSearch;
                    if (updateBaseSearches && null != searches)
                    {
                        searches.Add(newSearchBase);
                        searches.PersistSearches(); // Explicity persist the search list to the registry when that type of search items are created.
                    }
                    newEventSearch.PersistCriteria();
                }
            }
            else if (identity == AFIdentity.Transfer)
            {
                AFTransferSearch transferSearch = searchBase as AFTransferSearch;
                AFTransferCriteria criteria = (null != transferSearch) ? transferSearch.AFTransferCriteria : null;

                AFTransferCriteria newCriteria = null;
                if (null == criteria)
                {
                    newCriteria = new AFTransferCriteria(database);
                    newCriteria.SearchUsingTimeRange = false;
                    newCriteria.UpdateEventFrameSearchMode(false);
                    newCriteria.AFStartTimeString = OSIsoft.AF.Time.AFTime.MaxValue.ToString(); // AF 2.1 v1.0 Backports- Exact Time problem
                    newCriteria.TextSearchField = AFSearchField.Name;
                }
                else
                {
                    newCriteria = criteria.Clone();
                }

                AFNamedCollectionList<OSIsoft.AF.EventFrame.AFTransfer> transfers = null;
                if (FindTransfers(window, database, ref newCriteria, true, true, true, out transfers) == DialogResult.OK)
                {
                    string searchName = null;
                    string baseName = AFHelper.GetIdentityString(identity);
                    AFBaseSearches searches = AFHelper.GetBaseSearches(selection);
                    if (null != searches)
                    {
                        searchName = searches.FindNonDuplicateName(baseName, true);
                    }
                    else
                    {
                        searchName = string.Format(System.Globalization.CultureInfo.InvariantCulture, Properties.Resources.FMT_SearchName, baseName, 1);
                    }

                    AFTransferSearch newTransferSearch = new AFTransferSearch(database, true);
                    newTransferSearch.Name = searchName;
                    newTransferSearch.Transfers = transfers;
                    if (null != transfers)
                    {
                        newTransferSearch.SetSearchResults(transfers, true);
                    }
                    newTransferSearch.AFTransferCriteria = newCriteria;

                    newSearchBase = newTransferSearch;
                    if (updateBaseSearches && null != searches)
                    {
                        searches.Add(newSearchBase);
                        searches.PersistSearches(); // Explicity persist the search list to the registry when that type of search items are created.
                    }
                    newTransferSearch.PersistCriteria();
                }
            }
            else if (identity == AFIdentity.Element)
            {
                AFElementSearch elementSearch = searchBase as AFElementSearch;
                AFElementCriteria criteria = (null != elementSearch) ? elementSearch.AFElementCriteria : null;

                AFElementCriteria newCriteria = null;
                if (null == criteria)
                {
                    newCriteria = new AFElementCriteria(database);
                }
                else
                {
                    newCriteria = criteria.Clone();
                }

                AFNamedCollectionList<OSIsoft.AF.Asset.AFElement> elements = null;
                if (FindElements(window, database, ref newCriteria, true, true, false, true, out elements, false, false, string.Empty, string.Empty, false, true, false) == DialogResult.OK)
                {
                    string searchName = null;
                    string baseName = AFHelper.GetIdentityString(identity);
                    AFBaseSearches searches = AFHelper.GetBaseSearches(selection);
                    if (null != searches)
                    {
                        searchName = searches.FindNonDuplicateName(baseName, true);
                    }
                    else
                    {
                        searchName = string.Format(System.Globalization.CultureInfo.InvariantCulture, Properties.Resources.FMT_SearchName, baseName, 1);
                    }

                    AFElementSearch newElementSearch = new AFElementSearch(database, true);
                    newElementSearch.Name = searchName;
                    newElementSearch.Elements = elements;
                    if (null != elements)
                    {
                        newElementSearch.SetSearchResults(elements, true);
                    }
                    newElementSearch.AFElementCriteria = newCriteria;

                    newSearchBase = newElementSearch;
                    if (updateBaseSearches && null != searches)
                    {
                        searches.Add(newSearchBase);
                        searches.PersistSearches(); // Explicity persist the search list to the registry when that type of search items are created.
                    }
                    newElementSearch.PersistCriteria();
                }
            }
            else if ((identity == AFIdentity.PIPoint) || (identity == AFIdentity.PIPointArray))
            {
                PIPointSearch piPointSearch = searchBase as PIPointSearch;
                // clone the criteria so the dialog can modify/use it
                PIPointCriteria criteria = (null != piPointSearch) ? piPointSearch.PIPointCriteria : null;

                PIPointCriteria newCriteria = null;
                if (null == criteria)
                {
                    newCriteria = new PIPointCriteria(database);
                }
                else
                {
                    newCriteria = criteria.Clone();
                }

                List<OSIsoft.AF.PI.PIPoint> piPoints = FindPIPoints(window, null, true, false, true, newCriteria);
                // A PI Point search is saved only if at least one point was found. An empty result
                // counts as a cancel and returns null.
                if (null != piPoints && piPoints.Count > 0)
                {
                    string searchName = null;
                    string baseName = AFHelper.GetIdentityString(identity);
                    AFBaseSearches searches = AFHelper.GetBaseSearches(selection);
                    if (null != searches)
                    {
                        searchName = searches.FindNonDuplicateName(baseName, true);
                    }
                    else
                    {
                        searchName = string.Format(System.Globalization.CultureInfo.InvariantCulture, Properties.Resources.FMT_SearchName, baseName, 1);
                    }

                    PIPointSearch newPIPointSearch = new PIPointSearch(database, true) { Name = searchName, PIPoints = piPoints, PIPointCriteria = newCriteria };


                    newSearchBase = newPIPointSearch;
                    if (updateBaseSearches && null != searches)
                    {
                        searches.Add(newSearchBase);
                        searches.PersistSearches(); // Explicity persist the search list to the registry when that type of search items are created.
                    }
                    newPIPointSearch.PersistCriteria();
                }
            }

            return newSearchBase;
        }

        static OSIsoft.AF.UI.Search.AFBaseSearchCriteria GetAttributeCriteria(AFAttributeSearch search)
        {
            if (null == search)
                return null;
            if (null == search.AFAttributeCriteria)
                return null;
            if (null != search.AFAttributeCriteria.ElementCriteria)
            {
                return search.AFAttributeCriteria.ElementCriteria.Clone();
            }
            if (null != search.AFAttributeCriteria.EventFrameCriteria)
            {
                return search.AFAttributeCriteria.EventFrameCriteria.Clone();
            }
            if (null != search.AFAttributeCriteria.TransferCriteria)
            {
                return search.AFAttributeCriteria.TransferCriteria.Clone();
            }
            return null;
        }

        static OSIsoft.AF.UI.Search.AFBaseSearchCriteria GetCriteria(object selection, AFDatabase database,  ref AFIdentity qualifiedIdentity)
        {
            AFBaseSearches baseSearches = selection as AFBaseSearches;
            if (null != baseSearches)
            {
                qualifiedIdentity = baseSearches.ItemIdentity;

                if (null == database)
                    return null;

                switch (baseSearches.ItemIdentity)
                {
                    case AFIdentity.Element:
                        return new AFElementCriteria(database);
                    case AFIdentity.EventFrame:
                        return new AFEventFrameCriteria(database);
                    case AFIdentity.Transfer:
                        return new AFTransferCriteria(database);
                }
            }

            AFElementSearch elementSearch = selection as AFElementSearch;
            if (null != elementSearch)
            {
                qualifiedIdentity = AFIdentity.Element;
                return elementSearch.AFElementCriteria.Clone();
            }
            AFEventFrameSearch eventFrameSearch = selection as AFEventFrameSearch;
            if (null != eventFrameSearch)
            {
                qualifiedIdentity = AFIdentity.EventFrame;
                return eventFrameSearch.AFEventFrameCriteria.Clone();
            }
            AFTransferSearch transferSearch = selection as AFTransferSearch;
            if (null != transferSearch)
            {
                qualifiedIdentity = AFIdentity.Transfer;
                return transferSearch.AFTransferCriteria.Clone();
            }
            // This covers both an unrecognised selection and base searches of an unsupported
            // identity or with no database. The caller treats null as unable to continue.
            return null; // We are unable to determine the criteria from the parameters - cannot continue
        }

        /// <summary>
        /// Create a new search based on the parent AFSearch type (AFElementSearch, AFEventFrameSearch) or the parent container
        /// (AFElementSearches, AFEventFrameSearches).
        /// </summary>
        /// <param name="window">The parent window.</param>
        /// <param name="identity">The AFIdentity to create. must be only those that are valid for searching: AFIdentity.Attribute</param>
        /// <param name="selection">The selection on which to perform operation.</param>
        /// <param name="database">The database on which to perform a search.</param>
        /// <param name="updateBaseSearches">If true the new AFSearch items will automatically be added to the provided selection's
        /// collection if it is one of the base searches types.</param>
        /// <returns>The new search instance.</returns>
        static internal AFSearchBase NewAttributeSearch(IWin32Window window, AFIdentity identity, object selection, AFDatabase database, bool updateBaseSearches)
        {
            if (!ValidSearchIdentity(identity))
            {
                throw new System.ArgumentException("The identity is invalid for creating a new search");
            }
            else if ((null == selection) && (null == database))
            {
                throw new System.ArgumentNullException("selection and database parameters cannot both be null");
            }

            AFSearchBase newSearchBase = null;

            AFSearchBase searchBase = selection as AFSearchBase;

            if (null == database)
                database = AFHelper.GetDatabase(selection);

            if (null == database)
            {
                throw new System.ArgumentNullException("Unable to determine database from the selection");
            }

            AFBaseSearches baseSearches = AFHelper.GetBaseSearches(selection);
            if (null == baseSearches)
            {
                return null;
            }

            switch(identity)
            {
                case AFIdentity.Attribute:
                case AFIdentity.Element:
                case AFIdentity.EventFrame:
                case AFIdentity.Transfer:
                    identity = AFIdentity.Attribute;
                    break;
            }
            {
                AFAttributeSearch attributeSearch = searchBase as AFAttributeSearch;
                var attributeCritera = (null != attributeSearch) ? attributeSearch.AFAttributeCriteria : null;
                var qualifiedIdentity = (null != attributeSearch) ? attributeSearch.QualifiedIdentity : AFIdentity.Unknown;

                AFAttributeCriteria newAttributeCriteria = null;
                if (null == attributeCritera)
                {
                    OSIsoft.AF.UI.Search.AFBaseSearchCriteria criteria = GetCriteria(selection, database, ref qualifiedIdentity);
                    if (null == criteria)
                        return null; // We are unable to determine the criteria from the parameters - cannot continue

                    newAttributeCriteria = new AFAttributeCriteria(database);
                    if (criteria is AFElementCriteria)
                    {
                        newAttributeCriteria.ElementCriteria = (criteria as AFElementCriteria);
                    }
                    else if (criteria is AFEventFrameCriteria)
                    {
                        newAttributeCriteria.EventFrameCriteria = (criteria as AFEventFrameCriteria);
                        // When the event frame criteria hold exactly two duration queries and no
                        // min/max strings, the strings are rebuilt from those queries so the
                        // dialog can show them.
                        if ((string.IsNullOrEmpty(newAttributeCriteria.EventFrameCriteria.MinimumDurationQueryString)) && (string.IsNullOrEmpty(newAttributeCriteria.EventFrameCriteria.MaximumDurationQueryString)) && 
                            newAttributeCriteria.EventFrameCriteria.DurationQueries != null && newAttributeCriteria.EventFrameCriteria.DurationQueries.Length == 2)
                        {
                            string minDuration = null;
                            string maxDuration = null;
                            if (AFEventFrameSearchCriteria.GetMinAndMaxDuration(newAttributeCriteria.EventFrameCriteria.DurationQueries, ref minDuration, ref maxDuration))
                            {
                                newAttributeCriteria.EventFrameCriteria.MinimumDurationQueryString = minDuration;
                                newAttributeCriteria.EventFrameCriteria.MaximumDurationQueryString = maxDuration;
                            }
                        }
                    }
                    else if (criteria is AFTransferCriteria)
                    {
                        newAttributeCriteria.TransferCriteria = (criteria as AFTransferCriteria);
                    }
                    else
                    {
                        return null; // We are unable to determine the criteria from the parameters, can't do it.
                    }
                    if (!String.IsNullOrEmpty(criteria.NameFilter))
                    {
                        // The search option is applied to the name filter on the criteria object
                        // now held by newAttributeCriteria.
                        criteria.NameFilter = SearchOptions.ApplySearchOption(criteria.NameFilter, criteria.TextSearchOption);
                    }
                    attributeCritera = newAttributeCriteria;
                }
                else
                {
                    newAttributeCriteria = attributeCritera.Clone();
                }

                if (GetAttributeSearchCriteria(window, database, ref newAttributeCriteria, true))
                {
                    string searchName = null;
                    string baseName = AFHelper.GetIdentityString(identity);
                    if (null != baseSearches)
                    {
                        searchName = baseSearches.FindNonDuplicateName(baseName, true);
                    }
                    else
                    {
                        searchName = string.Format(System.Globalization.CultureInfo.InvariantCulture, Properties.Resources.FMT_SearchName, baseName, 1);
                    }

                    AFAttributeSearch newSearch = new AFAttributeSearch(database, true);
                    newSearch.QualifiedIdentity = qualifiedIdentity;
                    newSearch.Name = searchName;
                    newSearch.BaseSearchCriteria = newAttributeCriteria;

                    // Results already returned by the dialog are reused instead of running the
                    // search again. Otherwise the search runs synchronously before its criteria
                    // are persisted.
                    if (newAttributeCriteria.ReturnedListFromSearchDialogValid)
                    {
                        AFNamedCollectionList<OSIsoft.AF.Asset.AFAttribute> list = newAttributeCriteria.ReturnedListFromSearchDialog as AFNamedCollectionList<OSIsoft.AF.Asset.AFAttribute>;
                        newSearch.Attributes = list;
                        newSearch.InvokeSearchUpdated(null);
                    }
                    else
                    {
                        newSearch.DoSearch(true); // Synchronous, returns true if changes else false
                    }


                    newSearchBase = newSearch;
                    if (updateBaseSearches && null != baseSearches)
                    {
                        baseSearches.Add(newSearchBase);
                        baseSearches.PersistSearches(); // Explicity persist the search list to the registry when that type of search items are created.
                    }
                    newSearch.PersistCriteria();
                }
            }
            return newSearchBase;
        }
        #endregion

        #region Operations
        /// <summary>
        /// Restore the attribute(s) values from the template.
        /// </summary>
        /// <param name="window">The parent window.</param>
        /// <param name="attributes">The IAFList on which to perform operation.</param>
        static public void RestoreAttributeFromTemplate(IWin32Window window, IAFList attributes)
        {
            if (AFValid(attributes) && (attributes.ItemIdentity == AFIdentity.Attribute))
            {
                foreach (OSIsoft.AF.Asset.AFAttribute obj in attributes)
                {
                    if (AFValid(obj))
                    {
                        AFOperations.RestoreAttributeFromTemplate(window, obj);
                    }
                }
                AFOperations.LastOperation = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Add any selected ports to the element template.
        /// </summary>
        /// <param name="window">The parent window.</param>
        /// <param name="port">The port on which to perform operation.</param>
        static public void AddPortToTemplate(IWin32Window window, OSIsoft.AF.Modeling.AFPort port)
        {
            if (AFValid(port) && (null != port.Element) && (null != port.Element.Template))
            {
                OSIsoft.AF.Asset.AFElementTemplate template = port.Element.Template;
                if (AFValid(template))
                {
                    var element = port.Element as OSIsoft.AF.Asset.AFElement;
                    OSIsoft.AF.Modeling.AFPorts ports = port.Element.Template.Ports;
                    AFOperations.CopyPortToTemplate(port, ports);

                    AFOperations.Delete(window, port, null, false);

                    if (null != element)
                    {
                        element.ApplyChanges();
                    }

                    template.ApplyChanges();

                    if (null != element)
                    {
                        element.Refresh();
                    }

                    AFOperations.LastOperation = DateTime.UtcNow;
                }
            }
        }

        /// <summary>
        /// Copies only the port's description, type, connection limit, allowed template and
        /// categories. Any existing connections are not copied.
        /// </summary>
        static void CopyPortToTemplate(OSIsoft.AF.Modeling.AFPort port, OSIsoft.AF.Modeling.AFPorts templatePorts)
        {
            if ((null == port) || (null == templatePorts))
                return;

            OSIsoft.AF.Modeling.AFPort portTemplate = templatePorts.Add(port.Name);

            // Copy Categories
            foreach (var category in port.AllowedElementCategories)
            {
                portTemplate.AllowedElementCategories.Add(category);
            }

            portTemplate.Description = port.Description;
            portTemplate.Type = port.Type;
            portTemplate.MaxConnections = port.MaxConnections;
            portTemplate.AllowedElementTemplate = port.AllowedElementTemplate;
        }
        #endregion

        #region Connect

        /// <summary>
        /// If called from a worker thread, the call is re-sent to the control's UI thread through
        /// Invoke, which blocks, and returns from there. The connection and its dialogs always run
        /// on the UI thread.
        /// </summary>
        internal static void ControlConnect(System.Windows.Forms.Control control, OSIsoft.AF.PISystem system, bool testForMissingSystems)
        {
            IWin32Window ownerWindow = null;
            if (null != control)
            {
                if (control.InvokeRequired)
                {
                    // AF16 SE-1830 Must marshal the control to the UI thread for everything after this time.
                    // Since we are replacing the delegate calls to IConnectDialogHost as static classes, we need create the delegate instance to recall this method.
                    AFOperations.ConnectDelegate del = ControlConnect;
                    control.Invoke(del, control, system, testForMissingSystems);
                    return;
                }

                ownerWindow = control;
            }
            Connect(ownerWindow, system, testForMissingSystems);
        }

        /// <summary>
        /// Connect to an AF Server.
        /// </summary>
        /// <param name="window">The window that owns any dialogs or forms that are displayed during the connection, can be null.</param>
        /// <param name="system">The AF Server object.</param>
        static public void Connect(IWin32Window window, PISystem system)
        {
            Connect(window, system, false);
        }

        /// <summary>
        /// Connect to an AF Server.
        /// </summary>
        /// <param name="window">The window that owns any dialogs or forms that are displayed during the connection, can be null.</param>
        /// <param name="system">The AF Server object.</param>
        /// <param name="testForMissingSystems">A boolean to test for a missing system prior and after connection.</param>
        /// <param name="loginPromptForce">Determines whether to prompt the user for login, overriding the main Server options page.</param>
        static public void Connect(IWin32Window window, PISystem system, bool testForMissingSystems, Nullable<bool> loginPromptForce = null)
        {
            Control control = null;

            try
            {
                if (null == window)
                {
                    // With no owner given, the active form is used, so both the wait cursor and
                    // any error message have a parent.
                    window = User32.GetActiveForm();
                }
                if (null != window)
                {
                    control = Control.FromHandle(window.Handle);
                    if (null != control)
                    {
                        control.Cursor = Cursors.WaitCursor;
                    }
                }

                // Track current password state since the OnConnectionStateChanged event is not sent
                // when is the state doesn't change.
                if ((null != system) && (null != system.ConnectionInfo) && (false == system.ConnectionInfo.IsConnected))
                {
                    string savedSystemName = system.Name;
                    string savedConnectionInfoServer = system.ConnectionInfo.Host; // system.Name may be a DNS alias
                    var haveServerVersion = (false == string.IsNullOrEmpty(system.ServerVersion));
                    // The saved ID is used only if a server version exists, meaning the system was
                    // connected before. Otherwise Guid.Empty is passed on to CheckForSystemChange.
                    Guid savedSystemId = haveServerVersion ? system.ID : Guid.Empty;

                    // AF16 SE-5423: Only test for a missing server if server, we have a version, meaning we were previously connected when starting.
                    Dictionary<OSIsoft.AF.PISystem, object[]> preConnectSystemList = null;
                    if (testForMissingSystems)
                    {
                        // A snapshot of name, ID and host for every known system is taken before
                        // connecting, so a system that is renamed or replaced during the
                        // connection can be detected afterwards.
                        preConnectSystemList = new Dictionary<OSIsoft.AF.PISystem, object[]>();
                        foreach (OSIsoft.AF.PISystem preConnectSystem in new OSIsoft.AF.PISystems())
                        {
                            preConnectSystemList[preConnectSystem] = new object[] { preConnectSystem.Name, preConnectSystem.ID, preConnectSystem.ConnectionInfo.Host };
                        }
                    }

                    // Test for server being down when we try to connect but check for version is done to see if we should
                    // assumed no change (setting server version to null) or change if server cannot be reached.
                    if (false == loginPromptForce.HasValue)
                    {
                        // Whether the login prompt appears follows the server options setting,
                        // unless the caller forced it with loginPromptForce.
                        system.Connect(ServerOptionsPage.AllowAFServerLoginPrompt, window);
                    }
                    else
                    {
                        system.Connect(loginPromptForce.Value, window);
                    }

                    // Backport: test for system, if it is missing it could be that it is defined in another PISystems list. (2.5.1)
                    if (testForMissingSystems && null != preConnectSystemList)
                    {
                        CheckForSystemChange(window, preConnectSystemList, system, savedSystemName, savedConnectionInfoServer, savedSystemId, haveServerVersion);
                    }
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (null != control)
                {
                    control.Cursor = Cursors.Default;
                }
                LastOperation = DateTime.UtcNow;
            }
        }
#endregion
    }
}
