using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Resources;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Search;
using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UI;

using EventFrame = OSIsoft.AF.EventFrame;
using AFElement = OSIsoft.AF.Asset.AFElement;
using SortOrder = OSIsoft.AF.AFSortOrder;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// AFOperations provides static methods to interactively display popup dialogs to perform an operation in the user interface.  
    /// Examples include selecting an AFElement, AFAttribute, TimeRange, etc.
    /// </summary>
    public static partial class AFOperations
    {
        #region Event Frame Operations

        /// <summary>
        /// Displays a dialog box listing event frames owned by the given element. 
        /// </summary>
        /// <param name="window">
        /// Any object that implements <see cref="System.Windows.Forms.IWin32Window" /> that represents the top level window that will own the
        /// modal dialog box.
        /// </param>
        /// <param name="element">The element.</param>
        /// <param name="selection">
        /// Out: The event frame selected from the list box.  Set to null when the user clicks the Cancel button.
        /// </param>
        /// <returns>
        /// Returns an AFNamedCollectionList&lt;AFEventFrame&gt; of AFEventFrames found for the
        /// given element.
        /// </returns>
        static public AFNamedCollectionList<EventFrame.AFEventFrame> FindEventFrames(IWin32Window window, AFElement element, out object selection)
        {
            // Cleared first so that callers always get null on cancel, on an empty result, or on
            // an error.
            selection = null;

            AFNamedCollectionList<EventFrame.AFEventFrame> eventFrames = null;
            AFListDlg dialog = null;
            try
            {
                string title = string.Empty;

                if (element != null)
                {
                    title = element.Name;
                    // The search is scoped to the element's path and sorted by StartTime, newest
                    // first, so the MaximumQueryCount cap below keeps the most recent event
                    // frames.
                    using (var search =
                       new OSIsoft.AF.Search.AFEventFrameSearch(element.Database, name: string.Empty, tokens:
                          new AFSearchFilterToken[]
                       {
                           new AFSearchFilterToken(AFSearchFilter.Element, element.GetPath(element.Database)),
                           new AFSearchFilterToken(AFSearchFilter.SortField, nameof(AFSortField.StartTime)),
                           new AFSearchFilterToken(AFSearchFilter.SortOrder, nameof(SortOrder.Descending))
                       }))
                    {
                        // Keeps the search's server-side cache alive for five minutes while the
                        // results are enumerated.
                        search.CacheTimeout = TimeSpan.FromMinutes(5);
                        // The element is passed to the list constructor along with the results
                        // that are copied in below.
                        eventFrames = new AFNamedCollectionList<EventFrame.AFEventFrame>(element);
                        foreach (EventFrame.AFEventFrame eventFrame in search.FindObjects())
                        {
                            eventFrames.Add(eventFrame);
                            // Results are capped at the user's MaximumQueryCount. With a limit of
                            // 1000, for example, enumeration stops after the thousandth frame even
                            // if more match.
                            if (eventFrames.Count >= UserSettings.MaximumQueryCount)
                                break;
                        }
                    }
                }

                string title2 = string.Format(CultureInfo.CurrentCulture, Properties.Resources.TITLE_FindEventFramesFor, title);

                // The list is assigned only inside the element-null branch, so a null element
                // reaches this line with a null list. The resulting exception is caught below and
                // shown as an error message.
                if (eventFrames.Count <= 0)
                {
                    string noEventFrame = DrawingHelper.GetTypeString(typeof(EventFrame.AFEventFrame));
                    string noMultipleEventFrames = string.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_NoObjectsFound, noEventFrame);
                    MessageBox.Show(window, noMultipleEventFrames, title2);
                }
                else
                {
                    dialog = new AFListDlg();
                    dialog.ShowOK = false;
                    dialog.ViewControl.ReadOnly = true;
                    dialog.HelpFile = "AF.chm";
                    dialog.HelpTopic = "GUID-14891636-159E-4917-96B2-03B28ADE630E.html";
                    // The dialog shows the list in the context of the owning element. OK is
                    // hidden, so a selection is returned only when the dialog itself closes with
                    // OK, for example through its own selection handling.
                    dialog.AFSetObject(eventFrames, element, null, null);
                    dialog.Text = title2;
                    if (dialog.ShowDialog(window) == DialogResult.OK)
                    {
                        selection = dialog.AFSelection;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure, whether from the search or from the dialog, is reported to the
                // user here instead of being thrown. The method then returns whatever list had
                // been built so far, which may be null.
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (dialog != null)
                {
                    dialog.Dispose();
                    dialog = null;
                }
            }
            return eventFrames;
        }
        #endregion

        #region Analysis Operations
        /// <summary>
        /// Displays a dialog box listing analyses owned by the given element. 
        /// </summary>
        /// <param name="window">
        /// Any object that implements <see cref="System.Windows.Forms.IWin32Window" /> that represents the top level window that will own the
        /// modal dialog box.
        /// </param>
        /// <param name="element">The element.</param>
        /// <param name="selection">
        /// Out: The analysis selected from the list box.  Set to null when the user clicks the Cancel button.
        /// </param>
        /// <returns>
        /// Returns an AFNamedCollectionList&lt;AFAnalysis&gt; of AFAnalyses found for the
        /// given element.
        /// </returns>
        static public AFNamedCollectionList<AFAnalysis> FindAnalyses(IWin32Window window, AFBaseElement element, out object selection)
        {
            selection = null;

            AFNamedCollectionList<AFAnalysis> analyses = null;
            AFListDlg dialog = null;
            try
            {
                // Only AFElement exposes Analyses; any other AFBaseElement leaves the list null
                // and falls through to the "none found" branch.
                AFElement afElement = element as AFElement;
                if (afElement != null)
                {
                    analyses = new AFNamedCollectionList<AFAnalysis>(element?.Database);
                    foreach (OSIsoft.AF.Analysis.AFAnalysis analysis in afElement.Analyses)
                    {
                        analyses.Add(analysis);
                        // Same cap as the event frame search. Analyses are added in collection
                        // order, with no sorting.
                        if (analyses.Count >= UserSettings.MaximumQueryCount)
                            break;
                    }
                }

                // The null-coalescing check treats a null list (a non-element input) as empty. The
                // message below still reads element.Name, so a null element fails there and is
                // handled by the catch block.
                if ((analyses?.Count ?? 0) <= 0)
                {
                    string title = string.Format(CultureInfo.CurrentCulture, Properties.Resources.TITLE_FindAnalyses, element.Name);
                    MessageBox.Show(window, Properties.Resources.MSG_NoAnalysesFound, title);
                }
                else
                {
                    dialog = new AFListDlg();
                    dialog.ShowOK = false;
                    dialog.ViewControl.ReadOnly = true;
                    dialog.AFSetObject(analyses, element, null, null);
                    if (dialog.ShowDialog(window) == DialogResult.OK)
                    {
                        selection = dialog.AFSelection;
                    }
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (dialog != null)
                {
                    dialog.Dispose();
                    dialog = null;
                }
            }
            return analyses;
        }
        #endregion

        #region  Notification Operations
               
        /// <summary>
        /// Displays a dialog box listing notifications owned by the given element. 
        /// </summary>
        /// <param name="window">
        /// Any object that implements <see cref="System.Windows.Forms.IWin32Window" /> that represents the top level window that will own the
        /// modal dialog box.
        /// </param>
        /// <param name="element">The element.</param>
        /// <param name="selection">
        /// Out: The notification selected from the list box.  Set to null when the user clicks the Cancel button.
        /// </param>
        /// <returns>
        /// Returns an AFNamedCollectionList&lt;AFNotification&gt; of AFNotifications found for the
        /// given element.
        /// </returns>
        static public AFNamedCollectionList<AFNotification> FindNotifications(IWin32Window window, AFElement element, out object selection)
        {
            selection = null;

            AFNamedCollectionList<AFNotification> notifications = null;
            AFListDlg dialog = null;
            try
            {
                if (element != null)
                {
                    // The server applies the cap and orders the results by name, ascending.
                    notifications = AFNotification.FindNotificationsByElement(element, AFSortField.Name, AFSortOrder.Ascending, UserSettings.MaximumQueryCount);
                }
                
                // There is no null guard here, unlike FindAnalyses: a null element leaves the list
                // null, and the exception is reported through the catch block.
                if (notifications.Count <= 0)
                {
                   string title = string.Format(CultureInfo.CurrentCulture, Properties.Resources.TITLE_FindNotifications, element.Name);
                   MessageBox.Show(window, Properties.Resources.MSG_NoNotificationsFound, title);
               }
                else
                {
                    dialog = new AFListDlg();
                    dialog.ShowOK = false;
                    dialog.ViewControl.ReadOnly = true;
                    dialog.AFSetObject(notifications, element, null, null);
                    if (dialog.ShowDialog(window) == DialogResult.OK)
                    {
                        selection = dialog.AFSelection;
                    }
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (dialog != null)
                {
                    dialog.Dispose();
                    dialog = null;
                }
            }
            return notifications;
        }

        #endregion

        #region AFElement Operations
        /// <summary>
        /// Displays a dialog box listing elements instantiated from the given element template.  
        /// </summary>
        /// <param name="window">
        /// Any object that implements <see cref="System.Windows.Forms.IWin32Window" /> that represents the top level window that will own the
        /// modal dialog box.
        /// </param>
        /// <param name="elementTemplate">The element template.</param>
        /// <param name="includeAll">Whether elements that are instantiated from an element template that derives from the given 
        /// template should be included in the results.</param>
        /// <param name="afContext">Any additional context used to handle AF settings.</param>
        /// <returns>
        /// An AFNamedCollectionList&lt;AFBaseElement&gt; of AFBaseElements where each AFBaseElement is instantiated from the given elementTemplate.  
        /// This list can be empty.
        /// </returns>
        static public AFNamedCollectionList<AFBaseElement> FindInstantiatedElements(IWin32Window window, AFElementTemplate elementTemplate, bool includeAll, object afContext)
        {
            object selection;
            return OSIsoft.AF.UI.AFOperations.FindInstantiatedElements(window, elementTemplate, includeAll, afContext, out selection);
        }

        /// <summary>
        /// Displays a dialog box listing elements instantiated from the given element template.  
        /// </summary>
        /// <param name="window">
        /// Any object that implements <see cref="System.Windows.Forms.IWin32Window" /> that represents the top level window that will own the
        /// modal dialog box.
        /// </param>
        /// <param name="elementTemplate">The element template.</param>
        /// <param name="includeAll">Whether elements that are instantiated from an element template that derives from the given 
        /// template should be included in the results.</param>
        /// <param name="afContext">Any additional context used to handle AF settings.</param>
        /// <param name="selection">
        /// Out: The instantiated element selected from the list box.  Set to null when the user clicks the Cancel button.
        /// </param>
        /// <returns>
        /// An AFNamedCollectionList&lt;AFBaseElement&gt; of AFBaseElements where each AFBaseElement is instantiated from the given elementTemplate.  
        /// This list can be empty.
        /// </returns>
        static public AFNamedCollectionList<AFBaseElement> FindInstantiatedElements(IWin32Window window, AFElementTemplate elementTemplate, bool includeAll, object afContext, out object selection)
        {
            selection = null;
            object nextObject = null;
            // Delegates with multiSelect on, OK/Cancel hidden, double-click as selection, and the
            // context menu shown. Starting from null means nothing is pre-selected.
            AFNamedCollectionList<AFBaseElement> instantiatedElements = FindInstantiatedElements(window, elementTemplate, includeAll, afContext, true, false, true, false, ref nextObject);
            selection = nextObject;
            return instantiatedElements;
        }

        /// <summary>
        /// Displays a dialog box listing elements instantiated from the given element template.  
        /// </summary>
        /// <param name="window">
        /// Any object that implements <see cref="System.Windows.Forms.IWin32Window" /> that represents the top level window that will own the
        /// modal dialog box.
        /// </param>
        /// <param name="elementTemplate">The element template.</param>
        /// <param name="includeAll">Whether elements that are instantiated from an element template that derives from the given 
        /// template should be included in the results.</param>
        /// <param name="afContext">Any additional context used to handle AF settings.</param>
        /// <param name="multiSelect">Whether the AFObject dialog should be allowed to have more than one selection.</param>
        /// <param name="showOKCancel">whether the AFObject dialog should show an OK/Cancel button or just Cancel.</param>
        /// <param name="treatDoubleClickAsSelection">Whether a selection should happen with a double click.</param>
        /// <param name="hideContextMenu">Whether a context menu should be hidden.</param>
        /// <param name="selection">
        /// Out: The instantiated element selected from the list box.  Set to null when the user clicks the Cancel button.
        /// </param>
        /// <returns>
        /// An AFNamedCollectionList&lt;AFBaseElement&gt; of AFBaseElements where each AFBaseElement is instantiated from the given elementTemplate.  
        /// This list can be empty.
        /// </returns>
        static public AFNamedCollectionList<AFBaseElement> FindInstantiatedElements(IWin32Window window, AFElementTemplate elementTemplate, bool includeAll, object afContext, bool multiSelect, bool showOKCancel, bool treatDoubleClickAsSelection, bool hideContextMenu, ref object selection)
        {
            // A null template returns null without showing any dialog, so callers must handle null
            // as well as an empty list.
            AFNamedCollectionList<AFBaseElement> instantiatedElements = null;
            if (elementTemplate == null)
                return instantiatedElements;

            AFListDlg dialog = null;
            try
            {
                AFElementCriteria criteria = new AFElementCriteria(elementTemplate.Database);
                criteria.ElementTemplate = elementTemplate;
                criteria.IncludeAllInstantiatedElements = includeAll;
                // Setting SearchForInstantiatedElements asks for elements created from the
                // template. IncludeAllInstantiatedElements widens the search to templates derived
                // from it.
                criteria.SearchForInstantiatedElements = true;
                // The search starts at the first result and is sorted by name, capped at
                // MaximumQueryCount, so only the first page of matches is ever shown.
                criteria.StartingIndex = 0;
                criteria.SortField = AFSortField.Name;
                criteria.SortOrder = AFSortOrder.Ascending;
                criteria.MaximumQueryCount = UserSettings.MaximumQueryCount;
                instantiatedElements = criteria.FindInstantiatedElements();

                string title = null;
                // The template's InstanceType supplies the display name of the kind of object (for
                // example, element or event frame) used in the title and in the "none found" text.
                string instanceType = DrawingHelper.GetTypeString(elementTemplate.InstanceType);
                if (includeAll)
                {
                    title = string.Format(CultureInfo.CurrentCulture, Properties.Resources.TITLE_DerivedElements, instanceType, elementTemplate.Name);
                }
                else
                {
                    title = string.Format(CultureInfo.CurrentCulture, Properties.Resources.TITLE_InstantiateElements, instanceType, elementTemplate.Name);
                }

                if (instantiatedElements == null || instantiatedElements.Count <= 0)
                {
                    string noOfType = string.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_NoObjectsFound, instanceType);
                    DrawingHelper.ShowInfoMessage(window, title, null, noOfType);
                }
                else
                {
                    // The results are wrapped in a search result built from the same criteria, so
                    // the dialog can tie the list back to the query that produced it.
                    AFSearchResult searchResult = new AFSearchResult(criteria, false);
                    searchResult.SearchResults = instantiatedElements;

                    dialog = new AFListDlg();
                    if (showOKCancel)
                    {
                        dialog.ShowOKCancel = true;
                    }
                    else
                    {
                        dialog.ShowOK = false;
                    }
                    dialog.MultiSelect = multiSelect;
                    dialog.TreatDoubleClickAsSelection = treatDoubleClickAsSelection;
                    dialog.HideContextMenu = hideContextMenu;
                    dialog.ViewControl.ReadOnly = true;
                    dialog.ViewControl.ShowPath = true;
                    dialog.HelpFile = "AF.chm";
                    dialog.HelpTopic = "GUID-3DD3A980-4793-422C-B3FA-BD0590D32DF1.html";
                    dialog.SetAFSearchBase(searchResult, elementTemplate, null, null);
                    if (!string.IsNullOrEmpty(title))
                    {
                        dialog.Text = title;
                    }
                    // An incoming selection is pre-selected in the dialog. On cancel it is left
                    // unchanged, not cleared, because selection is passed by ref.
                    if (selection != null)
                    {
                        dialog.AFSelection = selection;
                    }
                    if (dialog.ShowDialog(window) == DialogResult.OK)
                    {
                        selection = dialog.AFSelection;
                    }
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (dialog != null)
                {
                    dialog.Dispose();
                    dialog = null;
                }
            }
            return instantiatedElements;
        }
        #endregion

        #region AFElementTemplate Operations
        /// <summary>
        /// Shows the templates derived from elementTemplate and discards the user's selection.
        /// </summary>
        static public AFNamedCollectionList<AFElementTemplate> FindDerivedTemplates(IWin32Window window, AFElementTemplate elementTemplate, bool includeAll, object afContext)
        {
            object selection;
            return OSIsoft.AF.UI.AFOperations.FindDerivedTemplates(window, elementTemplate, includeAll, afContext, out selection);
        }

        /// <summary>
        /// Lists templates derived from elementTemplate (indirect ones too when includeAll is set),
        /// sorted by name and capped at MaximumQueryCount. A null template throws inside the try
        /// block and is reported, and the method returns null.
        /// </summary>
        static public AFNamedCollectionList<AFElementTemplate> FindDerivedTemplates(IWin32Window window, AFElementTemplate elementTemplate, bool includeAll, object afContext, out object selection)
        {
            selection = null;

            AFNamedCollectionList<AFElementTemplate> templates = null;
            AFListDlg dialog = null;
            try
            {
                templates = elementTemplate.FindDerivedTemplates(includeAll, AFSortField.Name, AFSortOrder.Ascending, UserSettings.MaximumQueryCount);

                if (templates.Count <= 0)
                {
                    string title = string.Format(CultureInfo.CurrentCulture, Properties.Resources.TITLE_DerivedTemplates, elementTemplate.Name);
                    DrawingHelper.ShowInfoMessage(window, title, null, Properties.Resources.MSG_NoTemplatesFound);
                }
                else
                {
                    dialog = new AFListDlg();
                    dialog.ShowOK = false;
                    dialog.ViewControl.ReadOnly = true;
                    dialog.HelpFile = "AF.chm";
                    dialog.HelpTopic = "GUID-3DD3A980-4793-422C-B3FA-BD0590D32DF1.html";
                    dialog.AFSetObject(templates, elementTemplate, null, null);
                    dialog.Text = string.Format(CultureInfo.CurrentCulture, Properties.Resources.TITLE_DerivedTemplates, elementTemplate.Name);
                    if (dialog.ShowDialog(window) == DialogResult.OK)
                    {
                        selection = dialog.AFSelection;
                    }
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (dialog != null)
                {
                    dialog.Dispose();
                    dialog = null;
                }
            }
            return templates;
        }

        /// <summary>
        /// Shows the templates reachable through reference types and discards the selection.
        /// </summary>
        static public AFNamedCollectionList<AFElementTemplate> FindReferencedTemplates(IWin32Window window, AFElementTemplate elementTemplate, bool includeAll, bool findChildren, object afContext)
        {
            object selection;
            return OSIsoft.AF.UI.AFOperations.FindReferencedTemplates(window, elementTemplate, includeAll, findChildren, afContext, out selection);
        }

        /// <summary>
        /// findChildren chooses between allowed child and allowed parent reference templates. The
        /// title resource is a format string that receives the template name.
        /// </summary>
        static public AFNamedCollectionList<AFElementTemplate> FindReferencedTemplates(IWin32Window window, AFElementTemplate elementTemplate, bool includeAll, bool findChildren, object afContext, out object selection)
        {
            selection = null;

            AFNamedCollectionList<AFElementTemplate> templates = null;
            AFListDlg dialog = null;
            try
            {
                string title = String.Empty;

                // Both helpers return a non-null list, so Count below is safe even for a null
                // template. The message text, however, reads elementTemplate.Name, which then
                // fails and is reported through the catch block.
                if (findChildren)
                {
                    templates = OSIsoft.AF.UI.AFOperations.FindChildReferencedTemplates(elementTemplate, includeAll, afContext);
                    title = Properties.Resources.TITLE_ReferencedChildTemplates;
                }
                else
                {
                    templates = OSIsoft.AF.UI.AFOperations.FindParentReferencedTemplates(elementTemplate, includeAll, afContext);
                    title = Properties.Resources.TITLE_ReferencedParentTemplates;
                }

                if (templates.Count <= 0)
                {
                    string titleWithTemplateName = string.Format(CultureInfo.CurrentCulture, title, elementTemplate.Name);
                    DrawingHelper.ShowInfoMessage(window, titleWithTemplateName, null, Properties.Resources.MSG_NoTemplatesFound);
                }
                else
                {
                    dialog = new AFListDlg();
                    dialog.ShowOK = false;
                    dialog.ViewControl.ReadOnly = true;
                    dialog.HelpFile = "AF.chm";
                    dialog.HelpTopic = "GUID-3DD3A980-4793-422C-B3FA-BD0590D32DF1.html";
                    dialog.AFSetObject(templates, elementTemplate, null, null);
                    dialog.Text = string.Format(CultureInfo.CurrentCulture, title, elementTemplate.Name);
                    if (dialog.ShowDialog(window) == DialogResult.OK)
                    {
                        selection = dialog.AFSelection;
                    }
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (dialog != null)
                {
                    dialog.Dispose();
                    dialog = null;
                }
            }
            return templates;
        }

        /// <summary>
        /// Collects the element templates allowed as children through this template's child
        /// reference types, each with all of its derived templates (direct and indirect). Returns
        /// an empty list, never null, when the template or its reference types are not valid. A
        /// template appears at most once: every add is guarded by a Contains check.
        /// </summary>
        static internal AFNamedCollectionList<AFElementTemplate> FindChildReferencedTemplates(AFElementTemplate elementTemplate, bool includeAll, object afContext)
        {
            AFNamedCollectionList<AFElementTemplate> templates = new AFNamedCollectionList<AFElementTemplate>();
            if (AFValid(templates) && AFValid(elementTemplate) && AFValid(elementTemplate.ChildReferenceTypes))
            {
                var childReferenceTypes = elementTemplate.ChildReferenceTypes;

                for (int n = 0; n < childReferenceTypes.Count; n++)
                {
                    AFReferenceType referenceType = childReferenceTypes[n];
                    if (AFValid(referenceType))
                    {
                        AFElementTemplate reference = referenceType.AllowedChildElementTemplate;
                        if (AFValid(reference) && !templates.Contains(reference))
                        {
                            templates.Add(reference);

                            AFNamedCollectionList<AFElementTemplate> derivedTemplates = OSIsoft.AF.UI.AFOperations.GetDerivedTemplates(reference, true);
                            if (AFValid(derivedTemplates))
                            {
                                for (int m = 0; m < derivedTemplates.Count; m++)
                                {
                                    AFElementTemplate derivedTemplate = derivedTemplates[m];
                                    if (AFValid(derivedTemplate) && !templates.Contains(derivedTemplate))
                                    {
                                        templates.Add(derivedTemplate);
                                    }
                                }
                            }

                            // With includeAll, the search recurses into each referenced template's
                            // own child references, so a chain A -> B -> C yields B, C and their
                            // derived templates. A template that is already being expanded
                            // further up the call chain is not expanded again, so a cycle of
                            // references ends.
                            if (includeAll && BeginReferencedTemplateSearch(reference))
                            {
                                AFNamedCollectionList<AFElementTemplate> childReferencedTemplates;
                                try
                                {
                                    childReferencedTemplates = OSIsoft.AF.UI.AFOperations.FindChildReferencedTemplates(reference, includeAll, afContext);
                                }
                                finally
                                {
                                    referenceTemplatesInProgress.Remove(reference);
                                }
                                if (AFValid(childReferencedTemplates) && childReferencedTemplates.Count > 0)
                                {
                                    for (int m = 0; m < childReferencedTemplates.Count; m++)
                                    {
                                        AFElementTemplate childReferencedTemplate = childReferencedTemplates[m];
                                        if (AFValid(childReferencedTemplate) && !templates.Contains(childReferencedTemplate))
                                        {
                                            templates.Add(childReferencedTemplate);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Sorting is skipped for paged collections; otherwise the result is ordered with
                // the list's own Sort rather than in the order the reference types were visited.
                if (!AFHelper.PagedCollection(templates))
                {
                    templates.Sort();
                }
            }

            return templates;
        }

        /// <summary>
        /// Mirror of FindChildReferencedTemplates that walks parent reference types and their
        /// allowed parent templates instead. The same rules hold: no duplicates, derived templates
        /// included, recursion only when includeAll is set, and an empty list, never null, on
        /// invalid input.
        /// </summary>
        static internal AFNamedCollectionList<AFElementTemplate> FindParentReferencedTemplates(AFElementTemplate elementTemplate, bool includeAll, object afContext)
        {
            AFNamedCollectionList<AFElementTemplate> templates = new AFNamedCollectionList<AFElementTemplate>();
            if (AFValid(templates) && AFValid(elementTemplate) && AFValid(elementTemplate.ParentReferenceTypes))
            {
                var parentReferenceTypes = elementTemplate.ParentReferenceTypes;

                for (int n = 0; n < parentReferenceTypes.Count; n++)
                {
                    AFReferenceType referenceType = parentReferenceTypes[n];
                    if (AFValid(referenceType))
                    {
                        AFElementTemplate reference = referenceType.AllowedParentElementTemplate;
                        if (AFValid(reference) && !templates.Contains(reference))
                        {
                            templates.Add(reference);

                            AFNamedCollectionList<AFElementTemplate> derivedTemplates = OSIsoft.AF.UI.AFOperations.GetDerivedTemplates(reference, true);
                            if (AFValid(derivedTemplates))
                            {
                                for (int m = 0; m < derivedTemplates.Count; m++)
                                {
                                    AFElementTemplate derivedTemplate = derivedTemplates[m];
                                    if (AFValid(derivedTemplate) && !templates.Contains(derivedTemplate))
                                    {
                                        templates.Add(derivedTemplate);
                                    }
                                }
                            }

                            // Recursing upward collects parents of parents; as with the child
                            // search, each call builds its own list, so only the caller's list is
                            // kept free of duplicates.
                            if (includeAll && BeginReferencedTemplateSearch(reference))
                            {
                                AFNamedCollectionList<AFElementTemplate> parentReferencedTemplates;
                                try
                                {
                                    parentReferencedTemplates = OSIsoft.AF.UI.AFOperations.FindParentReferencedTemplates(reference, includeAll, afContext);
                                }
                                finally
                                {
                                    referenceTemplatesInProgress.Remove(reference);
                                }
                                if (AFValid(parentReferencedTemplates) && parentReferencedTemplates.Count > 0)
                                {
                                    for (int m = 0; m < parentReferencedTemplates.Count; m++)
                                    {
                                        AFElementTemplate parentReferencedTemplate = parentReferencedTemplates[m];
                                        if (AFValid(parentReferencedTemplate) && !templates.Contains(parentReferencedTemplate))
                                        {
                                            templates.Add(parentReferencedTemplate);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                                // Same rule as the child search: only non-paged collections are
                                // sorted.
                                if (!AFHelper.PagedCollection(templates))
                {
                    templates.Sort();
                }
            }

            return templates;
        }

        /// <summary>
        /// Reports whether any template in the database names baseTemplate directly as its
        /// BaseTemplate. It stops at the first match and returns false when baseTemplate is not
        /// valid.
        /// </summary>
        static internal bool HasDerivedTemplates(AFElementTemplate baseTemplate)
        {
            if (AFValid(baseTemplate))
            {
                foreach (AFElementTemplate template in baseTemplate.Database.ElementTemplates)
                {
                    if (template != null && template.BaseTemplate == baseTemplate)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// With includeIndirect, the server query supplies direct and indirect derived templates,
        /// capped at MaximumQueryCount. Without it, only direct children are found, by scanning the
        /// database's template collection.
        /// </summary>
        static internal AFNamedCollectionList<AFElementTemplate> GetDerivedTemplates(AFElementTemplate baseTemplate, bool includeIndirect)
        {
            AFNamedCollectionList<AFElementTemplate> templates = null;

            if (AFValid(baseTemplate))
            {
                if (includeIndirect)
                {
                    templates = baseTemplate.FindDerivedTemplates(includeIndirect, OSIsoft.AF.AFSortField.Name, OSIsoft.AF.AFSortOrder.Ascending, UserSettings.MaximumQueryCount);
                }
                else
                {
                    templates = new AFNamedCollectionList<AFElementTemplate>();
                }

                
                // When the database holds unsaved changes, templates that are dirty in memory are
                // scanned as well, because the server query can miss them. Note that this pass
                // adds only templates whose BaseTemplate is baseTemplate itself, so unsaved
                // indirect descendants are not added here.
                if(baseTemplate.Database.IsDirty || !includeIndirect)
                {
                    foreach (AFElementTemplate template in baseTemplate.Database.ElementTemplates)
                    {
                        if (template != null)
                        {
                            // In the includeIndirect case, only dirty templates are added here;
                            // clean ones are assumed to be covered already by the server query.
                            // Without includeIndirect, every template is tested.
                            if (template.IsDirty || !includeIndirect)
                            { 
                                if (template.BaseTemplate == baseTemplate && !templates.Contains(template))
                                {
                                    templates.Add(template);
                                }
                            }
                        }
                    }
                }
            }

            return templates;
        }
        #endregion

        #region AFPort Operations

        /// <summary>
        /// Creates and populates a AllowableConnectionTypes dialog.
        /// </summary>
        /// <param name="window">
        /// Any object that implements <see cref="System.Windows.Forms.IWin32Window" /> that represents the top level window that will own the
        /// modal dialog box.
        /// </param>
        /// <param name="port">AFPort to be used in the editor dialog.</param>
        /// <param name="elementType">The element type shown in the dialog; receives the selected element type when OK is clicked.</param>
        /// <returns>Boolean indicating whether the user clicked OK.</returns>
        static public bool GetElementTypes(IWin32Window window, Modeling.AFPort port, ref AFElementType elementType)
        {
            bool success = false;
            AllowableConnectionTypesDialog dialog = null;

            try
            {
                dialog = new AllowableConnectionTypesDialog();
                // The element type is set before the port. The return value is true only on OK,
                // and only then is elementType overwritten.
                dialog.AFElementType = elementType;
                dialog.AFPort = port;

                if (dialog.ShowDialog(window) == DialogResult.OK)
                {
                    success = true;
                    elementType = dialog.AFElementType;
                }
            }
            catch (Exception) { } //Intentionally hidden
            finally
            {
                if (dialog != null)
                {
                    dialog.Dispose();
                    dialog = null;
                }
            }
            return success;
        }
        #endregion

        #region AFElement/AFAttribute Operations

        /// <summary>
        /// Creates and populates a AFElementBrowser dialog based on passed in application objects.
        /// This allows the user to browse the entire element hierarchy selecting exactly one AFElement which is returned.
        /// </summary>
        /// <param name="window">
        /// Any object that implements <see cref="System.Windows.Forms.IWin32Window" /> that represents the top level window that will own the
        /// modal dialog box.
        /// </param>
        /// <param name="database">Database to be used in the picker dialog.</param>
        /// <param name="baseElement">Element to be used as the starting point in the picker dialog.</param>
        /// <param name="foundElement">The found AFElement.</param>
        /// <returns>Boolean indicating if there has been a selection, avoiding the "null" ambiguity.</returns>
        static public bool BrowseElement(IWin32Window window, AFDatabase database, OSIsoft.AF.Asset.AFElement baseElement, ref AFElement foundElement)
        {
            // Defaults: no database change and enableNewElement false, so the dialog is
            // read-only.
            return OSIsoft.AF.UI.AFOperations.BrowseElement(window, database, baseElement, false, false, ref foundElement);
        }

        /// <summary>
        /// Creates and populates a AFElementBrowser dialog based on passed in application objects.
        /// This allows the user to browse the entire element hierarchy selecting exactly one AFElement which is returned.
        /// </summary>
        /// <param name="window">
        /// Any object that implements <see cref="System.Windows.Forms.IWin32Window" /> that represents the top level window that will own the
        /// modal dialog box.
        /// </param>
        /// <param name="database">Database to be used in the picker dialog.</param>
        /// <param name="baseElement">Element to be used as the starting point in the picker dialog.</param>
        /// <param name="enableDatabaseChange">Boolean indicating whether to enable database selection ability in the picker dialog.</param>
        /// <param name="foundElement">The found AFElement.</param>
        /// <returns>Boolean indicating if there has been a selection, avoiding the "null" ambiguity.</returns>
        static public bool BrowseElement(IWin32Window window, AFDatabase database, OSIsoft.AF.Asset.AFElement baseElement, bool enableDatabaseChange, ref AFElement foundElement)
        {
            return OSIsoft.AF.UI.AFOperations.BrowseElement(window, database, baseElement, enableDatabaseChange, false, ref foundElement);
        }

        /// <summary>
        /// Creates and populates a AFElementBrowser dialog based on passed in application objects.
        /// This allows the user to browse the entire element hierarchy selecting exactly one AFElement which is returned.
        /// </summary>
        /// <param name="window">
        /// Any object that implements <see cref="System.Windows.Forms.IWin32Window" /> that represents the top level window that will own the
        /// modal dialog box.
        /// </param>
        /// <param name="database">Database to be used in the picker dialog.</param>
        /// <param name="baseElement">Element to be used as the starting point in the picker dialog.</param>
        /// <param name="enableDatabaseChange">Boolean indicating whether to enable database selection ability in the picker dialog.</param>
        /// <param name="enableNewElement">Boolean indicating whether to enable creation of new elements in the picker dialog.</param>
        /// <param name="foundElement">The found AFElement.</param>
        /// <returns>Boolean indicating if there has been a selection, avoiding the "null" ambiguity.</returns>
        static public bool BrowseElement(IWin32Window window, AFDatabase database, OSIsoft.AF.Asset.AFElement baseElement, bool enableDatabaseChange, bool enableNewElement, ref AFElement foundElement)
        {
            return OSIsoft.AF.UI.AFOperations.BrowseElement(window, database, baseElement, enableDatabaseChange, enableNewElement, ref foundElement, string.Empty, string.Empty);
        }

        /// <summary>
        /// Creates and populates a AFElementBrowser dialog based on passed in application objects.
        /// This allows the user to browse the entire element hierarchy selecting exactly one AFElement which is returned.
        /// </summary>
        /// <param name="window">
        /// Any object that implements <see cref="System.Windows.Forms.IWin32Window" /> that represents the top level window that will own the
        /// modal dialog box.
        /// </param>
        /// <param name="database">Database to be used in the picker dialog.</param>
        /// <param name="baseElement">Element to be used as the starting point in the picker dialog.</param>
        /// <param name="enableDatabaseChange">Boolean indicating whether to enable database selection ability in the picker dialog.</param>
        /// <param name="enableNewElement">Boolean indicating whether to enable creation of new elements in the picker dialog.</param>
        /// <param name="foundElement">The found AFElement.</param>
        /// <param name="helpFile">string indicating path and file name to help file to associate with dialog. Used only when helpTopic is also set.</param>
        /// <param name="helpTopic">string indicating a specific help topic in the help file.</param>
        /// <returns>Boolean indicating if there has been a selection, avoiding the "null" ambiguity.</returns>
        static public bool BrowseElement(IWin32Window window, AFDatabase database, OSIsoft.AF.Asset.AFElement baseElement, bool enableDatabaseChange, bool enableNewElement, ref AFElement foundElement, string helpFile, string helpTopic)
        {
            bool success = false;
            AFElementBrowser dialog = null;

            try
            {
                dialog = new AFElementBrowser();
                // Help is attached only when both the file and the topic are given. The empty
                // strings passed by the shorter overloads leave help unset.
                if (!string.IsNullOrEmpty(helpFile) && !string.IsNullOrEmpty(helpTopic))
                {
                    dialog.SetHelp(helpFile, helpTopic);
                }
                dialog.EnableDatabaseChange = enableDatabaseChange;
                dialog.ReadOnly = !enableNewElement;
                dialog.Database = database;
                dialog.AFElement = baseElement;
                // A null foundElement leaves the dialog's default found element in place instead
                // of clearing it.
                if (foundElement != null)
                {
                    dialog.FoundElement = foundElement;
                }

                if (dialog.ShowDialog(window) == DialogResult.OK)
                {
                    success = true;
                    foundElement = dialog.FoundElement;
                }
            }
            catch (Exception) { } //Intentionally hidden
            finally
            {
                if (dialog != null)
                {
                    dialog.Dispose();
                    dialog = null;
                }
            }
            return success;
        }
        #endregion

        #region AFEventFrame

        static public bool BrowseEventFrame(IWin32Window window, AFDatabase database, OSIsoft.AF.EventFrame.AFEventFrame baseEventFrame, ref OSIsoft.AF.EventFrame.AFEventFrame foundEventFrame)
        {
            bool success = false;
            AFEventFrameBrowser dialog = null;

            try
            {
                dialog = new AFEventFrameBrowser();
                dialog.Database = database;
                dialog.AFEventFrame = baseEventFrame;
                // A prior selection is pre-set only when one is given. On cancel or error,
                // foundEventFrame is left untouched.
                if (foundEventFrame != null)
                {
                    dialog.FoundEventFrame = foundEventFrame;
                }

                if (dialog.ShowDialog(window) == DialogResult.OK)
                {
                    success = true;
                    foundEventFrame = dialog.FoundEventFrame;
                }
            }
            catch (Exception) { } //Intentionally hidden
            finally
            {
                if (dialog != null)
                {
                    dialog.Dispose();
                    dialog = null;
                }
            }
            return success;
        }
        #endregion

        #region ADO.Net Helpers
        /// <summary>
        /// Called to display a DataTable in a data grid.
        /// </summary>
        /// <param name="window">
        /// Any object that implements <see cref="System.Windows.Forms.IWin32Window" /> that represents the top level window that will own the
        /// modal dialog box.
        /// </param>
        /// <param name="dataTable">The contents of the table being viewed or edited are returned in this parameter.</param>
        /// <param name="bReadOnly">Whether the grid is read only.</param>
        /// <returns>True if OK button is pressed.</returns>
        static public bool ViewDataTable(IWin32Window window, ref DataTable dataTable, bool bReadOnly)
        {
            bool bRet = false;
            AFDataGridDialog dlg = null;
            try
            {
                dlg = new AFDataGridDialog();

                dlg.ReadOnly = bReadOnly;

                dlg.DataTableObject = dataTable;

                bRet = (dlg.ShowDialog(window) == DialogResult.OK);
                if (bRet)
                {
                    // The caller's table is replaced only after OK, and only if the dialog returns
                    // a DataTable. Otherwise the original reference is kept, even when the result
                    // is true.
                    DataTable dataTable2 = dlg.DataTableObject as DataTable;
                    if (dataTable2 != null)
                    {
                        dataTable = dataTable2;
                    }
                }
            }
            catch (Exception) { } //Intentionally hidden
            finally
            {
                if (dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }
            }
            return bRet;
        }
        #endregion

        #region UnitsOfMeasure Editor
        /// <summary>
        /// Gets the display UOM based on the UOM passed in.
        /// </summary>
        /// <param name="window">
        /// Any object that implements <see cref="System.Windows.Forms.IWin32Window" /> that represents the top level window that will own the
        /// modal dialog box.
        /// </param>
        /// <param name="inUom">The UOM for which we want to get a possible display UOM.</param>
        /// <param name="defaultUOM">The default UOM</param>
        /// <param name="bPersist">Inout boolean indicating if we want to persist the selection in the toolbar.</param>
        /// <returns>The selected UOM.  It may be the same as the input UOM.  Null if the conversion was not successful.</returns>
        static public UOM GetDisplayUOM(IWin32Window window, UOM inUom, UOM defaultUOM, ref bool bPersist)
        {
            // Passes null as displayUOM, so the dialog starts with no current display unit.
            return OSIsoft.AF.UI.AFOperations.GetDisplayUOM(window, inUom, defaultUOM, (UOM)null, ref bPersist);
        }

        /// <summary>
        /// Gets the display UOM based on the UOM passed in.
        /// </summary>
        /// <param name="window">
        /// Any object that implements <see cref="System.Windows.Forms.IWin32Window" /> that represents the top level window that will own the
        /// modal dialog box.
        /// </param>
        /// <param name="inUom">The UOM for which we want to get a possible display UOM.</param>
        /// <param name="defaultUOM">The default UOM</param>
        /// <param name="displayUOM">The currently selected UOM</param>
        /// <param name="bPersist">Inout boolean indicating if we want to persist the selection in the toolbar.</param>
        /// <returns>The selected UOM.  It may be the same as the input UOM.  Null if the conversion was not successful.</returns>
        static public UOM GetDisplayUOM(IWin32Window window, UOM inUom, UOM defaultUOM, UOM displayUOM, ref bool bPersist)
        {
            UOM foundUOM = null;
            AFSelectDisplayUOM dlg = null;
            try
            {
                dlg = new AFSelectDisplayUOM(inUom);
                dlg.DefaultUOM = defaultUOM;
                dlg.DisplayUOM = displayUOM;
                // bPersist is read as the dialog's initial state and written back only on OK.
                // Cancel or an error returns null and leaves bPersist unchanged.
                dlg.Persist = bPersist;
                if (dlg.ShowDialog(window) == DialogResult.OK)
                {
                    bPersist = dlg.Persist;
                    foundUOM = dlg.DisplayUOM;
                }
            }
            catch (Exception)
            {
                //intentionally left blank
            }
            finally
            {
                if (dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }
            }
            return foundUOM;
        }
        #endregion

        [ThreadStatic]
        static private HashSet<AFElementTemplate> referenceTemplatesInProgress;

        /// <summary>
        /// Marks the template as being expanded; returns false when it already is.
        /// </summary>
        static private bool BeginReferencedTemplateSearch(AFElementTemplate template)
        {
            if (referenceTemplatesInProgress == null)
            {
                referenceTemplatesInProgress = new HashSet<AFElementTemplate>();
            }
            return referenceTemplatesInProgress.Add(template);
        }

        /// <summary>
        /// A null qualifier is accepted as "no qualifier". Otherwise the qualifier must be an
        /// enumeration set that belongs to this same database; any other type, or a null database,
        /// is rejected.
        /// </summary>
        static private bool ValidTypeQualifier(AFDatabase database, object qualifier)
        {
            if (database == null)
            {
                return false;
            }

            if (qualifier == null)
            {
                return true;
            }

            AFEnumerationSet enumSet = qualifier as AFEnumerationSet;
            if (enumSet == null)
            {
                return false;
            }

            return database.EnumerationSets.Contains(enumSet);
        }
    }
}
