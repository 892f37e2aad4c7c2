/*
 * Turns menu commands into calls to the typed NewEventFrame, NewModel and NewElement overloads,
 * runs operations on an analysis case (adding inputs, resetting results, clearing adjustments),
 * and opens several modal picker and property dialogs. The menu-level creation methods reduce
 * whatever object the UI passed (a search, search result, template, database, element or list) to
 * a database or element collection to create under, and for a plain "new" command may first take a
 * category or template from the picker filter. The case methods accept either one object or an
 * IList selection and return true if at least one item was affected; a deleted AF list is skipped
 * as a whole. The dialog helpers build a dialog, copy inputs into it, show it modally, copy
 * results back only when it closes with OK, catch any exception inside the try, and dispose the
 * dialog in a finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI.Dialog;
using OSIsoft.AF.UI.Win32;
using OSIsoft.AF.UI.PropertyPage;


namespace OSIsoft.AF.UI
{
    public static partial class AFOperations
    {
        #region Internal Methods

        /// <summary>
        /// Returns the new event frame, or null when the command is not NewEventFrame or
        /// NewChildEventFrame or when afobject matches none of the identity branches. The first
        /// matching branch wins, so the identity tests run before the search and search-result
        /// fallbacks. For example, an AFElementTemplate as afobject creates the frame in that
        /// template's database and uses that template, whatever template argument was passed.
        /// </summary>
        internal static AFEventFrame NewEventFrame(IWin32Window window, AFMenu.MenuCommand command, Object afobject, Object afcontext, Object affilter, string afpath, bool bReadOnly, string name, AFElementTemplate template, AFReferenceType referenceType, AFCategory category, bool displayProperties)
        {
            AFEventFrame eventFrame = null;

            // The search collection is replaced by its database before GetIdentity runs, so the
            // identity and every cast below are computed from the database and not from the search
            // collection.
            if (afobject is AFEventFrameSearches)
            {
                afobject = ((AFEventFrameSearches)afobject).Database;
            }

            AFIdentity identity = AFHelper.GetIdentity(afobject);

            // Either cast may be null; both are only consulted at the end of the chain, after no
            // identity-based branch has matched.
            AFSearchResult searchResult = afobject as AFSearchResult;
            AFEventFrameSearch eventFrameSearch = afobject as AFEventFrameSearch;

            if (command == AFMenu.MenuCommand.NewEventFrame || command == AFMenu.MenuCommand.NewChildEventFrame)
            {
                // Set for both commands before dispatch. Nothing in this method clears the flag
                // again, including when no branch matches and null is returned.
                AllowNewEventFrameUpdate = true;

                // Only a plain NewEventFrame whose context is an AFIdentity value takes a preset
                // from affilter; a child event frame never does.
                if (command == AFMenu.MenuCommand.NewEventFrame && afcontext != null && afcontext is AFIdentity)
                {
                    AFIdentity afcontextIdentity = (AFIdentity)afcontext;

                    // A category passed by the caller wins; the filter only supplies one when
                    // category is still null. A filter of any other type leaves category null.
                    if (afcontextIdentity == AFIdentity.CategoryElement && category == null)
                    {
                        // Treate these like the afcontext is the same afobject (AFCategoryPickerDialog)
                        if (affilter != null && affilter is AFCategory)
                            category = affilter as AFCategory;
                    }
                    else if (afcontextIdentity == AFIdentity.EventFrameTemplate && template == null && affilter != null)
                    {
                        // The filter is used only if it is an element template; any other filter
                        // leaves template null.
                        if (affilter is AFElementTemplate)
                        {
                            // Treate these like the afcontext is the same afobject (AFTemplatePickerDialog)
                            template = affilter as AFElementTemplate;
                        }
                    }
                }

                // An event frame as afobject is passed to the overload that takes an event frame,
                // which is the only route by which NewChildEventFrame reaches that overload here.
                if (identity == AFIdentity.EventFrame)
                {
                    eventFrame = AFOperations.NewEventFrame(window, afobject as OSIsoft.AF.EventFrame.AFEventFrame, name, template, referenceType, category, displayProperties);
                }
                else if (identity == AFIdentity.Element || identity == AFIdentity.ElementState)
                {
                    eventFrame = AFOperations.NewEventFrame(window, afobject as OSIsoft.AF.Asset.AFElement, name, template, referenceType, category, displayProperties);
                }
                else if (identity == AFIdentity.ElementTemplate)
                {
                    // The direct cast is valid because the identity test above has established the
                    // type; the template becomes both the source of the database and the template
                    // argument.
                    AFElementTemplate aFElementTemplate = (AFElementTemplate)afobject;

                    eventFrame = AFOperations.NewEventFrame(window, aFElementTemplate.Database, name, aFElementTemplate, referenceType, category, displayProperties);
                }
                else if (identity == AFIdentity.Database)
                {
                    eventFrame = AFOperations.NewEventFrame(window, afobject as AFDatabase, name, template, referenceType, category, displayProperties);
                }
                else if (identity == AFIdentity.EventFrames && afobject is AFEventFrames)
                {
                    eventFrame = AFOperations.NewEventFrame(window, afobject as AFEventFrames, name, template, referenceType, category, displayProperties);
                }
                else if (identity == AFIdentity.Results)
                {
                    // The Results identity is treated as an IAFList and its Database is used. The
                    // cast throws InvalidCastException if afobject does not implement IAFList, and
                    // that exception is not caught here.
                    IAFList afList = (IAFList)afobject;
                    eventFrame = AFOperations.NewEventFrame(window, afList.Database, name, template, referenceType, category, displayProperties);
                }
                else if (eventFrameSearch != null)
                {
                    eventFrame = AFOperations.NewEventFrame(window, eventFrameSearch.Database, name, template, referenceType, category, displayProperties);
                }
                else if (searchResult != null && (searchResult.Database != null))
                {
                    eventFrame = AFOperations.NewEventFrame(window, searchResult.Database, name, template, referenceType, category, displayProperties);
                }
            }

            return eventFrame;
        }

        /// <summary>
        /// Returns the new model, or null for any command other than NewModel or an unmatched
        /// afobject. Every branch ends by passing an element collection to the typed overload. For
        /// an element, the parent is chosen in this order: an AFElement context, then a parent
        /// resolved from afpath, then the element itself. For example, a null context and an empty
        /// afpath make the model a child of afobject.
        /// </summary>
        internal static AFModel NewModel(IWin32Window window, AFMenu.MenuCommand command, Object afobject, Object afcontext, string afpath, bool bReadOnly, string name, AFElementTemplate template, AFReferenceType referenceType, AFCategory category, bool displayProperties)
        {
            AFModel model = null;
            AFIdentity identity = AFHelper.GetIdentity(afobject);

            // Checked before the element identities, so a search result with a database always
            // creates under that database's top-level Elements.
            AFSearchResult searchResult = afobject as AFSearchResult;
            if (command == AFMenu.MenuCommand.NewModel)
            {
                if (identity == AFIdentity.Elements)
                {
                    model = AFOperations.NewModel(window, (AFElements)afobject, name, template, referenceType, category, displayProperties);
                }
                else if (searchResult != null && (searchResult.Database != null))
                {
                    model = AFOperations.NewModel(window, searchResult.Database.Elements, name, template, referenceType, category, displayProperties);
                }
                else if (identity == AFIdentity.ElementState || identity == AFIdentity.Element)
                {
                    // An element given as context overrides both afobject and afpath.
                    if (afcontext is AFElement)
                    {
                        model = AFOperations.NewModel(window, (afcontext as AFElement).Elements, name, template, referenceType, category, displayProperties);
                    }
                    else if (!String.IsNullOrEmpty(afpath))
                    {
                        // GetParentFromPath resolves a parent from the selected element and the
                        // path. Any result that is not an AFElement, null included, falls back to
                        // afobject's own child collection.
                        AFElement element = AFHelper.GetParentFromPath(afobject as AFElement, afpath) as AFElement;
                        if (element != null)
                        {
                            model = AFOperations.NewModel(window, element.Elements, name, template, referenceType, category, displayProperties);
                        }
                        else
                        {
                            model = AFOperations.NewModel(window, (afobject as AFElement).Elements, name, template, referenceType, category, displayProperties);
                        }
                    }
                    else
                    {
                        model = AFOperations.NewModel(window, (afobject as AFElement).Elements, name, template, referenceType, category, displayProperties);
                    }
                }
                else if (identity == AFIdentity.ElementTemplate)
                {
                    AFElementTemplate aFElementTemplate = (AFElementTemplate)afobject;

                    // The template supplies both the collection (its database's top-level
                    // elements) and the template argument. This call also passes a trailing false
                    // that no other branch passes.
                    model = AFOperations.NewModel(window, aFElementTemplate.Database.Elements, name, aFElementTemplate, referenceType, category, displayProperties, false);
                }
                else if (identity == AFIdentity.Database)
                {
                    model = AFOperations.NewModel(window, (afobject as AFDatabase).Elements, name, template, referenceType, category, displayProperties);
                }
                else if (afobject is AFElement)
                {
                    model = AFOperations.NewModel(window, (afobject as AFElement).Elements, name, template, referenceType, category, displayProperties);
                }
            }

            return model;
        }

        /// <summary>
        /// Returns the new element, or null if the command is neither NewElement nor
        /// NewChildElement or afobject matches no branch. It follows the same pattern as the
        /// event-frame router: first take an optional category or template from the picker filter,
        /// then pick the parent collection by what afobject is. The order is Elements,
        /// ElementTemplate, Database, search result, then element or element state.
        /// </summary>
        internal static AFElement NewElement(IWin32Window window, AFMenu.MenuCommand command, Object afobject, Object afcontext, Object affilter, string afpath, bool bReadOnly, string name, AFElementTemplate template, AFReferenceType referenceType, AFCategory category, bool displayProperties)
        {
            AFElement element = null;
            AFIdentity identity = AFHelper.GetIdentity(afobject);

            AFSearchResult searchResult = afobject as AFSearchResult;
            if (command == AFMenu.MenuCommand.NewElement || command == AFMenu.MenuCommand.NewChildElement)
            {
                // Only a plain NewElement with an AFIdentity context reads affilter.
                // NewChildElement always keeps the caller's category and template.
                if (command == AFMenu.MenuCommand.NewElement && afcontext != null && afcontext is AFIdentity)
                {
                    AFIdentity afcontextIdentity = (AFIdentity)afcontext;

                    // An explicit category argument is kept; the filter only fills a null
                    // category.
                    if (afcontextIdentity == AFIdentity.CategoryElement && category == null)
                    {
                        // Treate these like the afcontext is the same afobject (AFCategoryPickerDialog)
                        if (affilter != null)
                        {
                            if (affilter is AFCategory)
                            {
                                category = affilter as AFCategory;
                            }
                            else if (affilter is string && afobject is AFElements)
                            {
                                // A string filter is treated as a category name and looked up in
                                // the ElementCategories of the collection's database. For example,
                                // a filter of "Pumps" with an AFElements afobject looks up
                                // ElementCategories["Pumps"]. If afobject is not an AFElements or
                                // has no database, category stays null.
                                AFElements aFElements = afobject as AFElements;
                                if (aFElements != null && aFElements.Database != null)
                                {
                                    category = aFElements.Database.ElementCategories[affilter as string];
                                }
                            }
                        }
                    }
                    else if (afcontextIdentity == AFIdentity.ElementTemplate && template == null && affilter != null)
                    {
                        // Only an element-template filter sets the template; for other filters
                        // template stays null.
                        if (affilter is AFElementTemplate)
                        {
                            // Treate these like the afcontext is the same afobject (AFTemplatePickerDialog)
                            template = affilter as AFElementTemplate;
                        }
                    }
                }

                // An element collection is created into directly, with no parent lookup.
                if (identity == AFIdentity.Elements)
                {
                    element = AFOperations.NewElement(window, (AFElements)afobject, name, template, referenceType, category, displayProperties);
                }
                else if (identity == AFIdentity.ElementTemplate)
                {
                    AFElementTemplate aFElementTemplate = (AFElementTemplate)afobject;

                    // Creating from a template places the element at the top level of the
                    // template's database and overrides the template argument with it.
                    element = AFOperations.NewElement(window, aFElementTemplate.Database.Elements, name, aFElementTemplate, referenceType, category, displayProperties);
                }
                else if (identity == AFIdentity.Database)
                {
                    element = AFOperations.NewElement(window, (afobject as AFDatabase).Elements, name, template, referenceType, category, displayProperties);
                }
                else if (searchResult != null && (searchResult.Database != null))
                {
                    // A search result creates under its database's top-level Elements, and is only
                    // used when that database is not null.
                    element = AFOperations.NewElement(window, searchResult.Database.Elements, name, template, referenceType, category, displayProperties);
                }
                else if (afobject is AFElement || identity == AFIdentity.ElementState)
                {
                    // The context element and afpath are only considered for NewElement;
                    // NewChildElement always creates under afobject itself.
                    if (command == AFMenu.MenuCommand.NewElement && afcontext is AFElement)
                    {
                        element = AFOperations.NewElement(window, (afcontext as AFElement).Elements, name, template, referenceType, category, displayProperties);
                    }
                    else if (command == AFMenu.MenuCommand.NewElement && !String.IsNullOrEmpty(afpath))
                    {
                        // If the path resolves to no AFElement, the element is created under
                        // afobject's own children, as in the final else.
                        AFElement parentElement = AFHelper.GetParentFromPath(afobject as AFElement, afpath) as AFElement;
                        if (parentElement != null)
                        {
                            element = AFOperations.NewElement(window, parentElement.Elements, name, template, referenceType, category, displayProperties);
                        }
                        else
                        {
                            element = AFOperations.NewElement(window, (afobject as AFElement).Elements, name, template, referenceType, category, displayProperties);
                        }
                    }
                    else
                    {
                        element = AFOperations.NewElement(window, (afobject as AFElement).Elements, name, template, referenceType, category, displayProperties);
                    }
                }
            }

            // Null when the command did not match or no branch applied.
            return element;
        }

        #endregion


        #region Analysis
        //************************************
        // Methods for AFCase
        //************************************

        #region AddInput

        public static bool AddInput(AFCase afcase, object selection)
        {
            // Adds attributes as inputs of the case and returns true if at least one new input
            // result was created. Attributes that already have a result in the case, and objects
            // that are not attributes, are skipped. For example, a list of three items (one new
            // attribute, one attribute with an existing result and one element) leads to a single
            // afcase.AddInput call, and the method returns true only if that call returns a
            // non-null result.
            if (afcase == null)
                return false;

            bool overallResult = false;

            // An IList selection is handled item by item; any other selection is treated as a
            // single attribute.
            IList selectionList = selection as IList;

            if (selectionList != null)
            {
                // A deleted AF list is ignored entirely and the method returns false.
                if (!AFHelper.IsAFListAndIsDeleted(selectionList))
                {
                    foreach (object selectedObject in selectionList)
                    {
                        AFAttribute selectedAttribute = selectedObject as AFAttribute;
                        if (selectedAttribute == null)
                            continue;

                        // do not re-create if it exists already
                        AFResult existingResult = AFOperations.GetResult(afcase, selectedAttribute);
                        if (existingResult != null)
                            continue;

                        // The flag only ever turns on, so one successful add in a list is enough
                        // for a true result.
                        AFResult aFResult = afcase.AddInput(selectedAttribute);
                        if (aFResult != null)
                            overallResult = true;
                    }
                }
                return overallResult;
            }
            else
            {
                // A single selection that is not an attribute, or that already has a result,
                // returns false without changing the case.
                AFAttribute selectedAttribute = selection as AFAttribute;
                if (selectedAttribute == null)
                    return false;

                // do not re-create if it exists already
                AFResult existingResult = AFOperations.GetResult(afcase, selectedAttribute);
                if (existingResult != null)
                    return false;

                AFResult aFResult = afcase.AddInput(selectedAttribute);
                if (aFResult != null)
                    overallResult = true;

                return overallResult;
            }
        }

        #endregion AddInput


        #region Reset

        /// <summary>
        /// Returns true whenever both arguments are non-null. It does not check that the attribute
        /// has a result in this case before calling Reset.
        /// </summary>
        private static bool ResetResult(AFCase afcase, AFAttribute attribute)
        {
            if (afcase != null && attribute != null)
            {
                afcase.Reset(attribute);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same contract as the attribute overload, but for a result object that has already been
        /// resolved.
        /// </summary>
        private static bool ResetResult(AFCase afcase, AFResult result)
        {
            if (afcase != null && result != null)
            {
                afcase.Reset(result);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resets the results named by the selection, which may be attributes or results, given
        /// alone or in an IList. Returns true if any item was passed to Reset. Objects of neither
        /// type are skipped, and a deleted AF list resets nothing.
        /// </summary>
        public static bool ResetResult(AFCase afcase, object selection)
        {
            if (afcase == null)
                return false;

            bool overallResult = false;

            IList selectionList = selection as IList;

            if (selectionList != null)
            {
                if (!AFHelper.IsAFListAndIsDeleted(selectionList))
                {
                    foreach (object selectedObject in selectionList)
                    {
                        // The attribute path is tried first. The result overload runs only when
                        // the item is not an AFAttribute, because the attribute call then receives
                        // null and returns false.
                        if (AFOperations.ResetResult(afcase, selectedObject as AFAttribute))
                            overallResult = true;
                        else if (AFOperations.ResetResult(afcase, selectedObject as AFResult))
                            overallResult = true;
                    }
                }
                return overallResult;
            }
            else
            {
                // For a single selection, the same attribute-then-result order decides which
                // overload resets it.
                if (AFOperations.ResetResult(afcase, selection as AFAttribute))
                    overallResult = true;
                else if (AFOperations.ResetResult(afcase, selection as AFResult))
                    overallResult = true;
                return overallResult;
            }
        }

        #endregion Reset results

        #region Reset Results

        /// <summary>
        /// Passes the two flags straight to the case and returns true for any non-null case, even
        /// when both flags are false.
        /// </summary>
        public static bool ResetResults(AFCase afcase, bool inputs, bool outputs)
        {
            if (afcase == null)
                return false;
            afcase.Reset(inputs, outputs);
            return true;
        }

        #endregion Reset Results

        #region GetClassTraits

        /// <summary>
        /// Maps a trait class to the traits it covers. Limit, Forecast, Location and Health copy
        /// the matching AFAttributeTrait group into a new list. Reason yields a one-item list. Any
        /// other class returns an empty list, never null.
        /// </summary>
        internal static List<AFAttributeTrait> GetTraitClassTraits(AFAttributeTraitClass traitClass)
        {
            List<AFAttributeTrait> traits = new List<AFAttributeTrait>();
            switch (traitClass)
            {
                case AFAttributeTraitClass.Limit:
                    traits = AFAttributeTrait.AllLimits.ToList();
                    break;

                case AFAttributeTraitClass.Forecast:
                    traits = AFAttributeTrait.AllForecasts.ToList();
                    break;

                case AFAttributeTraitClass.Location:
                    traits = AFAttributeTrait.AllLocations.ToList();
                    break;

                case AFAttributeTraitClass.Reason:
                    traits.Add(AFAttributeTrait.Reason);
                    break;

                case AFAttributeTraitClass.Health:
                    traits = AFAttributeTrait.AllHealth.ToList();
                    break;
            }
            return traits;
        }

        #endregion GetClassTraits

        #region Result

        /// <summary>
        /// Looks up the case's result for an attribute through the Results indexer. Callers treat
        /// any non-null return as an existing result; null arguments give null without touching the
        /// case.
        /// </summary>
        private static AFResult GetResult(AFCase afcase, AFAttribute attribute)
        {
            if (afcase == null || attribute == null)
                return null;

            return afcase.Results[attribute];
        }

        #endregion Result

        #region ClearAdjustment

        /// <summary>
        /// Resolves the attribute to its result in the case and delegates, so an attribute with no
        /// result or an unadjusted result returns false.
        /// </summary>
        private static bool ClearAdjustment(AFCase afcase, AFAttribute attribute, string creator, string comment)
        {
            if (afcase != null && attribute != null)
            {
                return ClearAdjustment(afcase, AFOperations.GetResult(afcase, attribute), creator, comment);
            }
            return false;
        }

        /// <summary>
        /// Only a result that is currently adjusted is cleared. The creator and comment are passed
        /// to Adjustments.Clear together with the clear.
        /// </summary>
        private static bool ClearAdjustment(AFCase afcase, AFResult result, string creator, string comment)
        {
            if (afcase != null && result != null && result.IsAdjusted)
            {
                result.Adjustments.Clear(creator, comment);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears adjustments for the selected results or attributes, single or in an IList.
        /// Returns true if at least one result was cleared. When showCommentDialog is true, the
        /// creator and comment come from the comment dialog, and cancelling it returns false before
        /// any result is touched.
        /// </summary>
        public static bool ClearAdjustment(IWin32Window window, AFCase afcase, object selection, string creator, string comment, bool showCommentDialog)
        {
            if (afcase == null)
                return false;

            // Without the dialog, null creator and comment are turned into empty strings, so the
            // clear calls below never receive null text from this path.
            if (!showCommentDialog)
            {
                if (creator == null)
                    creator = string.Empty;
                if (comment == null)
                    comment = string.Empty;
            }
            else if (!AFOperations.GetAdjustmentComment(window, afcase.Database, false, ref creator, ref comment))
                return false;

            bool overallResult = false;

            IList selectionList = selection as IList;

            if (selectionList != null)
            {
                if (!AFHelper.IsAFListAndIsDeleted(selectionList))
                {
                    foreach (object selectedObject in selectionList)
                    {
                        // An item is tried as a result first and then as an attribute. An
                        // attribute is resolved to its result, so either kind of selection ends in
                        // the same clear call.
                        if (AFOperations.ClearAdjustment(afcase, selectedObject as AFResult, creator, comment))
                            overallResult = true;
                        else if (AFOperations.ClearAdjustment(afcase, selectedObject as AFAttribute, creator, comment))
                            overallResult = true;
                    }
                }
                return overallResult;
            }
            else
            {
                if (AFOperations.ClearAdjustment(afcase, selection as AFResult, creator, comment))
                    overallResult = true;
                else if (AFOperations.ClearAdjustment(afcase, selection as AFAttribute, creator, comment))
                    overallResult = true;
                return overallResult;
            }
        }

        /// <summary>
        /// Passes the case's whole Results collection as the selection, so all adjusted results are
        /// cleared with one shared creator and comment.
        /// </summary>
        public static bool ClearAllAdjustments(IWin32Window window, AFCase afcase, string creator, string comment, bool showCommentDialog)
        {
            if (afcase == null)
                return false;
            return ClearAdjustment(window, afcase, afcase.Results, creator, comment, showCommentDialog);
        }

        #endregion ClearAdjustment


        #region GetAdjustmentComment

        /// <summary>
        /// Shows the adjustment comment dialog and returns the user's choice. On OK, creator
        /// becomes the PI system's current user name and comment the text typed in the dialog. On
        /// cancel the return is AdjustmentChoice.None. If no database can be found, or an exception
        /// is thrown before the dialog closes, the incoming choice comes back with creator and
        /// comment left empty.
        /// </summary>
        internal static CreateAdjustmentDialog.AdjustmentChoice GetAdjustmentComment(IWin32Window window, AFDatabase database, AFCase afcase, CreateAdjustmentDialog.AdjustmentChoice choice, AFAttribute attribute, ref string creator, ref string comment)
        {
            // Both ref values are cleared first, so a caller never sees its old text after a
            // cancel or a failure.
            creator = string.Empty;
            comment = string.Empty;

            CreateAdjustmentDialog adjustmentDialog = null;

            try
            {
                // When a case is given, its database replaces the database argument.
                if (afcase != null && !object.Equals(afcase, database))
                {
                    database = afcase.Database;
                }

                if (database != null)
                {
                    // Get user name
                    string userName = database.PISystem.CurrentUserName;

                    string commentConfirm = string.Format(System.Globalization.CultureInfo.CurrentCulture,
                        OSIsoft.AF.UI.Properties.Resources.TITLE_CommentUser, userName);

                    adjustmentDialog = new CreateAdjustmentDialog();
                    adjustmentDialog.Text = commentConfirm;
                    // Choices stay enabled and start from the caller's value, so the dialog can
                    // return a different choice that then replaces the one passed in.
                    adjustmentDialog.DisableChoices = false;
                    adjustmentDialog.Choice = choice;
                    adjustmentDialog.CreateAdjustment = true;
                    adjustmentDialog.ShowCancelButton = true;
                    adjustmentDialog.AFCase = afcase;
                    adjustmentDialog.Attribute = attribute;

                    // Values are copied back only on OK; any other result collapses the choice to
                    // None, which callers read as cancelled.
                    if (DialogResult.OK == adjustmentDialog.ShowDialog(window))
                    {
                        creator = userName;
                        comment = adjustmentDialog.Comment;
                        choice = adjustmentDialog.Choice;
                    }
                    else
                    {
                        choice = CreateAdjustmentDialog.AdjustmentChoice.None;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The dialog is disposed whether it closed normally, was cancelled or threw.
                if (adjustmentDialog != null)
                {
                    adjustmentDialog.Dispose();
                    adjustmentDialog = null;
                }
            }

            return choice;
        }

            /// <summary>
            /// Boolean wrapper over the choice-returning overload with no case or attribute. It
            /// starts from CreateAdjustment, and adds CreateInput by bitwise OR when
            /// enableCreateInputOption is true. Returns true unless the dialog produced None, and
            /// returns false for a null database without showing anything.
            /// </summary>
            public static bool GetAdjustmentComment(IWin32Window window, AFDatabase database, bool enableCreateInputOption, ref string creator, ref string comment)
            {
                creator = string.Empty;
                comment = string.Empty;
                bool result = false;
                CreateAdjustmentDialog adjustmentDialog = null;

                try
                {
                    if (database != null)
                    {
                        CreateAdjustmentDialog.AdjustmentChoice choice = CreateAdjustmentDialog.AdjustmentChoice.CreateAdjustment;
                        if (enableCreateInputOption)
                        {
                            choice |= CreateAdjustmentDialog.AdjustmentChoice.CreateInput;
                        }

                        choice = GetAdjustmentComment(window, database, null, choice, null, ref creator, ref comment);
                        // Any choice other than None counts as success, including CreateInput
                        // alone if the dialog returns it.
                        result = (choice != CreateAdjustmentDialog.AdjustmentChoice.None);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (adjustmentDialog != null)
                    {
                        adjustmentDialog.Dispose();
                        adjustmentDialog = null;
                    }
                }
                return result;
            }
        #endregion GetAdjustmentComment
        #endregion Analysis

        /// <summary>
        /// Shows the customer experience page inside a fixed-border property page dialog, titled
        /// from resources, modally over the given window.
        /// </summary>
        public static bool ShowCustomerExperienceOption(IWin32Window window)
            {
                bool result = false;
                PropertyPageDialog propertyPageDialog = null;
                CustomerExperiencePage customerOption = null;

                try
                {
                    customerOption = new CustomerExperiencePage();
                    propertyPageDialog = new PropertyPageDialog(customerOption);
                    propertyPageDialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                    propertyPageDialog.Text = OSIsoft.AF.UI.Properties.Resources.TITLE_CustomerExperienceOption;

                    propertyPageDialog.ShowDialog(window);
                }
                catch (Exception)
                {
                }
                finally
                {
                    // The page is disposed before the dialog that hosts it, and both are disposed
                    // even if building or showing the dialog threw.
                    if (customerOption != null)
                        customerOption.Dispose();
                    customerOption = null;

                    if (propertyPageDialog != null)
                        propertyPageDialog.Dispose();
                    propertyPageDialog = null;
                }

                return result;
            }

        #region Extended Properties

        /// <summary>
        /// Opens the extended properties editor in editable mode.
        /// </summary>
        public static bool EditExtendedProperties(IWin32Window window, object extendedPropertiesParent)
        {
            return AFOperations.EditExtendedProperties(window, extendedPropertiesParent, false);
        }

        /// <summary>
        /// Opens the editor only for the identities listed in the switch. Any other object, null
        /// included, returns false without showing a dialog. Returns true only when the dialog
        /// closes with OK.
        /// </summary>
        public static bool EditExtendedProperties(IWin32Window window, object extendedPropertiesParent, bool readOnly)
        {
            bool result = false;
            AFExtendedPropertiesDialog editDialog = null;

            try
            {
                switch (AFHelper.GetIdentity(extendedPropertiesParent))
                {
                case AFIdentity.Database:
                case AFIdentity.ElementTemplate:
                case AFIdentity.EventFrameTemplate:
                case AFIdentity.UnitClass:
                case AFIdentity.Element:
                case AFIdentity.ElementState:
                case AFIdentity.AttributeTemplate:
                case AFIdentity.AttributeAnalysis:
                case AFIdentity.Attribute:
                case AFIdentity.Notification:
                case AFIdentity.EventFrame:
                case AFIdentity.PIPoint:
                case AFIdentity.NotificationTemplate:
                    editDialog = new AFExtendedPropertiesDialog();
                    editDialog.ExtendedPropertiesParent = extendedPropertiesParent;
                    editDialog.ReadOnly = readOnly;
                    result = (DialogResult.OK == editDialog.ShowDialog(window));
                    break;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (editDialog != null)
                {
                    editDialog.Dispose();
                    editDialog = null;
                }
            }
            return result;
        }

        #endregion

        #region Select Attributes

        /// <summary>
        /// Returns false for a null database. Otherwise it forwards with empty help file and topic,
        /// which makes the full overload skip SetHelp.
        /// </summary>
        public static bool ShowSelectAttributeTemplatesDialog(IWin32Window window, AFDatabase database, 
            ref StringList attributeTemplateList, IAFList elementTemplates, IAFList elements, 
            List<Type> instanceTypes, AFElementTemplate initialElementTemplate, AFBaseElement initialBaseElement)
        {
            // check input parameters..
            if (database == null)
                return false;
            return ShowSelectAttributeTemplatesDialog(window, database, ref attributeTemplateList, elementTemplates, elements,
                instanceTypes, initialElementTemplate, initialBaseElement, string.Empty, string.Empty);
        }
        public static bool ShowSelectAttributeTemplatesDialog(IWin32Window window, AFDatabase database, 
            ref StringList attributeTemplateList, IAFList elementTemplates, IAFList elements, 
            List<Type> instanceTypes, AFElementTemplate initialElementTemplate, AFBaseElement initialBaseElement, string helpFile, string helpTopic)
        {
            // check input parameters..
            if (database == null)
                return false;
            // Both checks run before the try block, so anything they throw reaches the caller
            // instead of being caught below.
            AFGridViewBase.CheckIfValidElementTemplateList(elementTemplates, true);
            AFGridViewBase.CheckIfValidElementList(elements, true);
            DialogResult result = DialogResult.Cancel;
            using (SelectAttributeTemplatesDialog dlg = new SelectAttributeTemplatesDialog())
            {
                Control control = null;
                try
                {
                    if (window != null)
                    {
                        // Control.FromHandle returns null for a handle that does not belong to a
                        // Windows Forms control. In that case no wait cursor is shown and none is
                        // restored.
                        control = Control.FromHandle(window.Handle);
                        if (control != null)
                            control.Cursor = Cursors.WaitCursor;
                    }
                    // Help is attached only when both the file and the topic are non-empty.
                    if (!string.IsNullOrEmpty(helpFile) && !string.IsNullOrEmpty(helpTopic))
                        dlg.SetHelp(helpFile, helpTopic);

                    dlg.Database = database;
                    dlg.AttributeNames = attributeTemplateList;
                    dlg.ElementTemplates = elementTemplates;
                    dlg.BaseElements = elements;
                    dlg.InstanceTypes = instanceTypes;
                    dlg.InitialElement = initialBaseElement;
                    dlg.InitialElementTemplate = initialElementTemplate;
                    result = dlg.ShowDialog(window);
                    if (DialogResult.OK == result)
                    {
                        // The ref list is replaced only on OK; on cancel or an exception the
                        // caller's list stays unchanged.
                        attributeTemplateList = dlg.AttributeNames;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (control != null)
                        control.Cursor = Cursors.Default;
                }
            }
            return (DialogResult.OK == result);
        }

        /// <summary>
        /// Same flow as the public overload, but it edits an ElementAttributeColumnList through the
        /// dialog's ElementAttributes and sets no help.
        /// </summary>
        internal static bool ShowSelectAttributeTemplatesDialog(IWin32Window window, AFDatabase database, ref ElementAttributeColumnList elementAttributeColumnList, IAFList elementTemplates, IAFList elements, List<Type> instanceTypes, AFElementTemplate initialElementTemplate, AFBaseElement initialBaseElement)
        {
            // check input parameters..
            if (database == null)
                return false;
            // These checks also run outside the try, so anything they throw propagates.
            AFGridViewBase.CheckIfValidElementTemplateList(elementTemplates, true);
            AFGridViewBase.CheckIfValidElementList(elements, true);
            DialogResult result = DialogResult.Cancel;
            using (SelectAttributeTemplatesDialog dlg = new SelectAttributeTemplatesDialog())
            {
                Control control = null;
                try
                {
                    if (window != null)
                    {
                        control = Control.FromHandle(window.Handle);
                        if (control != null)
                            control.Cursor = Cursors.WaitCursor;
                    }

                    dlg.Database = database;
                    dlg.ElementAttributes = elementAttributeColumnList;
                    dlg.ElementTemplates = elementTemplates;
                    dlg.BaseElements = elements;
                    dlg.InstanceTypes = instanceTypes;
                    dlg.InitialElement = initialBaseElement;
                    dlg.InitialElementTemplate = initialElementTemplate;
                    result = dlg.ShowDialog(window);
                    if (DialogResult.OK == result)
                    {
                        // The column list is written back only when the dialog returns OK.
                        elementAttributeColumnList = dlg.ElementAttributes;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (control != null)
                        control.Cursor = Cursors.Default;
                }
            }
            return (DialogResult.OK == result);
        }

        #endregion Select Attributes

        #region CaseSearchDialog

        /// <summary>
        /// Shows the case search with analysis enabled.
        /// </summary>
        public static bool ShowCaseSearchDialog(IWin32Window window, AFCaseSearch caseSearch)
        {
            return ShowCaseSearchDialog(window, caseSearch, true);
        }

        /// <summary>
        /// Returns false for a null search. The dialog starts from the search's current criteria
        /// and allows a single selection only. On OK both the criteria and the found cases are
        /// written back into caseSearch; on cancel caseSearch is left as it was.
        /// </summary>
        public static bool ShowCaseSearchDialog(IWin32Window window, AFCaseSearch caseSearch, bool enableAnalysis)
        {
            if (caseSearch == null)
                return false;

            bool result = false;
            CaseSearchDialog dialog = null;

            try
            {
                dialog = new CaseSearchDialog();
                dialog.CaseCriteria = caseSearch.AFCaseCriteria;
                dialog.MultiSelect = false;
                dialog.EnableAnalysis = enableAnalysis;

                result = (DialogResult.OK == ((AFFormBase)dialog).ShowDialog(window));
                if (result)
                {
                    caseSearch.AFCaseCriteria = dialog.CaseCriteria;
                    caseSearch.Cases = dialog.Cases;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (dialog != null)
                {
                    dialog.Dispose();
                    dialog = null;
                }
            }

            return result;
        }

        #endregion CaseSearchDialog

        #region ShowCollectionPickerDialog

        /// <summary>
        /// Forwards with empty help file and topic, so no help is attached to the dialog.
        /// </summary>
        public static bool ShowCollectionPickerDialog(IWin32Window window, AFDatabase database, AFIdentity itemIdentity, Object context, bool preferListView, bool preferShowPaths, out IAFList selections, string searchRegistryName)
        {
            selections = null;
            return AFOperations.ShowCollectionPickerDialog(window, database, itemIdentity, context, preferListView, preferShowPaths, out selections, searchRegistryName, string.Empty, string.Empty);
        }

        /// <summary>
        /// Shows a multi-select list picker for items of the given identity and returns true on OK.
        /// Selections stays null unless the dialog closes with OK.
        /// </summary>
        public static bool ShowCollectionPickerDialog(IWin32Window window, AFDatabase database, AFIdentity itemIdentity, Object context, bool preferListView, bool preferShowPaths, out IAFList selections, string searchRegistryName, string helpFile, string helpTopic)
        {
            selections = null;

            // AFIdentity.None is always rejected. A null database is allowed only for notification
            // templates, table lookups and find table lookups, or when the context is a PIServer.
            // For example, Element with a null database returns false before any dialog opens.
            if (itemIdentity == AFIdentity.None || ((database == null) && (itemIdentity != AFIdentity.NotificationTemplate && itemIdentity != AFIdentity.TableLookup && itemIdentity != AFIdentity.FindTableLookup && !(context is PIServer))))
            {
                return false;
            }

            bool result = false;
            try
            {
                // The wait cursor is turned on before the dialog is built and turned off in
                // finally, even if the dialog throws.
                User32.ShowWaitCursor(window, true);
                using (ListPickerDialog dialog = new ListPickerDialog())
                {
                    if (!string.IsNullOrEmpty(helpFile) && !string.IsNullOrEmpty(helpTopic))
                        dialog.SetHelp(helpFile, helpTopic);

                    dialog.Database = database;
                    dialog.AFIdentity = itemIdentity;
                    // Multi-select is always on, whatever the caller prefers for view and paths.
                    dialog.MultiSelect = true;
                    dialog.PreferListView = preferListView;
                    dialog.PreferShowPaths = preferShowPaths;
                    dialog.Context = context;
                    dialog.SearchRegistryName = searchRegistryName;

                    result = (DialogResult.OK == dialog.ShowDialog(window));

                    if (result)
                    {
                        selections = dialog.Selections;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                User32.ShowWaitCursor(window, false);
            }
            return result;
        }

        /// <summary>
        /// Shorthand that forwards with both the list-view and show-paths preferences off.
        /// </summary>
        public static bool ShowCollectionPickerDialog(IWin32Window window, AFDatabase database, AFIdentity itemIdentity, Object context, out IAFList selections, string searchRegistryName)
        {
            return AFOperations.ShowCollectionPickerDialog(window, database, itemIdentity, context, false, false, out selections, searchRegistryName);
        }

        #endregion ShowCollectionPickerDialog

    }
}
