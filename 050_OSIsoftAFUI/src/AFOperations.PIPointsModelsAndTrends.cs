using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Globalization;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Static class for global routines.
    /// </summary>
    public static partial class AFOperations
    {
        #region Find PIPoint dialog

        /// <summary>
        /// Shows the AF Find PIPoint dialog.
        /// </summary>
        /// <param name="window">The owner Win32 window.</param>
        /// <param name="piServerName">Name of the PI server.</param>
        /// <param name="multiSelect">Determines if this should be a multi-select list.</param>
        /// <param name="returnEntireQuery">if set to <c>true</c> [return entire query].</param>
        /// <param name="allowOKWithoutSelection">If true, then non-selection allowed.</param>
        /// <param name="piPointCriteria">The PIPoint search criteria.</param>
        /// <param name="helpFile">The help file (optional, if not set, then no help file support).</param>
        /// <param name="helpTopic">The help file topic (optional, if not set, then no help file support).</param>
        /// <param name="disableServerSelection">If true, then HA support is disabled.</param>
        /// <param name="hideServerSelection">If true, then HA control is hidden.</param>
        public static List<OSIsoft.AF.PI.PIPoint> FindPIPoints(IWin32Window window, string piServerName, bool multiSelect, bool returnEntireQuery, bool allowOKWithoutSelection, PIPointCriteria piPointCriteria, string helpFile, string helpTopic, bool disableServerSelection, bool hideServerSelection)
        {
            return FindPIPoints(window, piServerName, multiSelect, returnEntireQuery, allowOKWithoutSelection, piPointCriteria, helpFile, helpTopic, disableServerSelection, hideServerSelection, false);
        }

        /// <summary>
        /// Shows the AF Find PIPoint dialog.
        /// </summary>
        /// <param name="window">The owner Win32 window.</param>
        /// <param name="piServerName">Name of the PI server.</param>
        /// <param name="multiSelect">Determines if this should be a multi-select list.</param>
        /// <param name="returnEntireQuery">if set to <c>true</c> [return entire query].</param>
        /// <param name="allowOKWithoutSelection">If true, then non-selection allowed.</param>
        /// <param name="piPointCriteria">The PIPoint search criteria.</param>
        /// <param name="helpFile">The help file (optional, if not set, then no help file support).</param>
        /// <param name="helpTopic">The help file topic (optional, if not set, then no help file support).</param>
        /// <param name="disableServerSelection">If true, then HA support is disabled.</param>
        /// <param name="hideServerSelection">If true, then HA control is hidden.</param>
        /// <param name="clearCachedSearchResults">If true, then previous search results is cleared.</param>
        public static List<OSIsoft.AF.PI.PIPoint> FindPIPoints(IWin32Window window, string piServerName, bool multiSelect, 
            bool returnEntireQuery, bool allowOKWithoutSelection, PIPointCriteria piPointCriteria, string helpFile, string helpTopic, 
            bool disableServerSelection, bool hideServerSelection, bool clearCachedSearchResults)
        {
            // A local copy of the reference is needed so the ref overload can swap it without
            // changing what the caller holds.
            PIPointCriteria localCriteria = piPointCriteria;
            List<OSIsoft.AF.PI.PIPoint> selection = FindPIPoints(window, piServerName, multiSelect, returnEntireQuery, allowOKWithoutSelection, ref localCriteria, helpFile, helpTopic, 
                disableServerSelection, hideServerSelection, clearCachedSearchResults, true);
            // The dialog may replace the criteria object through the ref parameter. Because the
            // caller passed its own instance by value, the new contents are copied back into that
            // instance so the caller still sees the last search. When the dialog keeps the same
            // object, or the result is null, nothing is copied.
            if ((localCriteria != null) && (localCriteria != piPointCriteria))
            {
                localCriteria.CopyTo(piPointCriteria);
            }
            return selection;
        }

        /// <summary>
        /// Shows the AF Find PIPoint dialog.
        /// </summary>
        /// <param name="window">The owner Win32 window.</param>
        /// <param name="piServerName">Name of the PI server.</param>
        /// <param name="multiSelect">Determines if this should be a multi-select list.</param>
        /// <param name="returnEntireQuery">if set to <c>true</c> [return entire query].</param>
        /// <param name="allowOKWithoutSelection">If true, then non-selection allowed.</param>
        /// <param name="piPointCriteria">The PIPoint search criteria.</param>
        /// <param name="helpFile">The help file (optional, if not set, then no help file support).</param>
        /// <param name="helpTopic">The help file topic (optional, if not set, then no help file support).</param>
        /// <param name="disableServerSelection">If true, then HA support is disabled.</param>
        /// <param name="hideServerSelection">If true, then HA control is hidden.</param>
        /// <param name="clearCachedSearchResults">If true, then previous search results is cleared.</param>
        /// <param name="enableListMenu">When true the result list context menu is enabled.</param>
        public static List<OSIsoft.AF.PI.PIPoint> FindPIPoints(IWin32Window window, string piServerName, bool multiSelect, 
            bool returnEntireQuery, bool allowOKWithoutSelection, ref PIPointCriteria piPointCriteria, string helpFile, string helpTopic, 
            bool disableServerSelection, bool hideServerSelection, bool clearCachedSearchResults, bool enableListMenu)
        {
            // This stays null on cancel and when an exception is shown to the user, so callers
            // must handle a null result.
            List<OSIsoft.AF.PI.PIPoint> selection = null;
            Search.AFPIPointSearchDialog findDlg = null;
            try
            {
                // Create a PIPoint search dialog
                findDlg = new Search.AFPIPointSearchDialog();
                // Help is wired up only when both the file and the topic are given. One without
                // the other leaves the dialog with no help.
                if ((!string.IsNullOrEmpty(helpFile)) && (!string.IsNullOrEmpty(helpTopic)))
                {
                    findDlg.SetHelp(helpFile, helpTopic);
                }

                findDlg.AllowOKWithoutSelection = allowOKWithoutSelection;
                findDlg.ReturnEntireQuery = returnEntireQuery;
                findDlg.MultiSelect = multiSelect;
                findDlg.PIPointCriteria = piPointCriteria;
                findDlg.DisableServerSelection = disableServerSelection;
                findDlg.HideServerSelection = hideServerSelection;
                findDlg.ClearCachedSearchResults = clearCachedSearchResults;
                findDlg.EnableResultListContextMenu = enableListMenu;

                // Set the current PI Server
                if (!string.IsNullOrEmpty(piServerName))
                {
                    PI.PIServer piServer = AFHelper.FindPIServer(piServerName);
                    if (piServer != null)
                    {
                        findDlg.PIServer = piServer;
                    }
                }

                if (findDlg.ShowDialog(window) == System.Windows.Forms.DialogResult.OK)
                {
                    selection = findDlg.PIPoints;

                    // Save the last search criteria
                    if (findDlg.PIPointCriteria != null)
                    {
                        // The ref parameter is updated only on OK and only when the dialog still
                        // holds criteria. On cancel or failure the caller keeps the criteria it
                        // passed in.
                        piPointCriteria = findDlg.PIPointCriteria;
                    }
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (findDlg != null)
                {
                    findDlg.Dispose();
                    findDlg = null;
                }
            }
            return selection;
        }

        /// <summary>
        /// Shows the AF Find PIPoint dialog.
        /// </summary>
        /// <param name="window">The owner Win32 window.</param>
        /// <param name="piServerName">Name of PI Server.</param>
        /// <param name="multiSelect">Determines if this should be a multi-select list.</param>
        /// <param name="returnEntireQuery">If set to <c>true</c> then return entire search query.</param>
        public static List<OSIsoft.AF.PI.PIPoint> FindPIPoints(IWin32Window window, string piServerName, bool multiSelect, bool returnEntireQuery)
        {
            return FindPIPoints(window, piServerName, multiSelect, returnEntireQuery, string.Empty, string.Empty);
        }

        /// <summary>
        /// Shows the AF Find PIPoint dialog.
        /// </summary>
        /// <param name="window">The owner Win32 window.</param>
        /// <param name="piServerName">Name of PI Server.</param>
        /// <param name="multiSelect">Determines if this should be a multi-select list.</param>
        /// <param name="returnEntireQuery">If set to <c>true</c> then return entire search query.</param>
        /// <param name="helpFile">The help file (optional, if not set, then no help file support).</param>
        /// <param name="helpTopic">The help file topic (optional, if not set, then no help file support).</param>
        public static List<OSIsoft.AF.PI.PIPoint> FindPIPoints(IWin32Window window, string piServerName, bool multiSelect, bool returnEntireQuery, string helpFile, string helpTopic)
        {
            List<OSIsoft.AF.PI.PIPoint> selection;

            try
            {
                // The shared criteria are created once per process. On first use they are seeded
                // with the default filter and the given server, then overlaid with any criteria
                // saved under the internal key.
                if (mFindPIPointsCriteria == null)
                {
                    mFindPIPointsCriteria = new PIPointCriteria();
                    mFindPIPointsCriteria.NameFilter = Search.AFPIPointSearchDialog.DefaultFilter;
                    mFindPIPointsCriteria.PIServerList = piServerName;

                    mFindPIPointsCriteria.RestoreCriteria(kInternalPIPointsKey);
                    mLastPIServerName = piServerName;
                }
                else
                {
                    // Switching to a different server (compared without regard to case) drops the
                    // earlier results and point attributes, because they belong to the previous
                    // server. Calling again with the same name keeps them.
                    if (!string.Equals(piServerName, mLastPIServerName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        mFindPIPointsCriteria.PIPoints = new List<OSIsoft.AF.PI.PIPoint>();
                        mFindPIPointsCriteria.TotalPIPointsFound = new List<OSIsoft.AF.PI.PIPoint>();
                        mFindPIPointsCriteria.PIPointAttributes = new List<string>();

                        // Check for a server list in filter
                        string pointServerName = string.Empty;
                        // The saved name filter may carry a server list. Only the bare filter is
                        // kept as the name filter, and the embedded servers take over the server
                        // list when a list was already set.
                        string filter = PIPointCriteria.GetNameFilter(mFindPIPointsCriteria.NameFilter, out pointServerName);
                        mFindPIPointsCriteria.NameFilter = filter;
                        if ((!string.IsNullOrEmpty(mFindPIPointsCriteria.PIServerList)) && (!string.IsNullOrEmpty(pointServerName)))
                        {
                            // use the server list embedded in the point search query
                            mFindPIPointsCriteria.PIServerList = pointServerName;
                        }
                    }
                }
                // The name is remembered even on first use, so the next call can compare against
                // it.
                mLastPIServerName = piServerName;
            }
            catch (Exception)
            {
            }

            selection = FindPIPoints(window, piServerName, multiSelect, returnEntireQuery, false, mFindPIPointsCriteria, helpFile, helpTopic);

            // Save the last search criteria
            try
            {
                // Criteria are persisted only when the user actually selected points. A cancel or
                // an empty result leaves the saved criteria unchanged.
                if ((mFindPIPointsCriteria != null) && (selection != null) && (selection.Count > 0))
                {
                    mFindPIPointsCriteria.SaveCriteria(kInternalPIPointsKey);
                }
            }
            catch (Exception)
            {
            }
            return selection;
        }

        /// <summary>
        /// Shows the AF Find PIPoint dialog.
        /// </summary>
        /// <param name="window">The owner Win32 window.</param>
        /// <param name="piServerNames">Name of PI Server.</param>
        /// <param name="filter">Optional; The default filter (an external setting).</param>
        /// <param name="multiSelect">Determines if this should be a multi-select list.</param>
        /// <param name="returnEntireQuery">If set to <c>true</c> then return entire search query.</param>
        public static List<OSIsoft.AF.PI.PIPoint> FindPIPoints(IWin32Window window, string piServerNames, string filter, bool multiSelect, bool returnEntireQuery)
        {
            return FindPIPoints(window, piServerNames, filter, multiSelect, returnEntireQuery, string.Empty, string.Empty);
        }

        /// <summary>
        /// Shows the AF Find PIPoint dialog.
        /// </summary>
        /// <param name="window">The owner Win32 window.</param>
        /// <param name="piServerNames">Name of PI Server.</param>
        /// <param name="filter">Optional; The default filter (an external setting).</param>
        /// <param name="multiSelect">Determines if this should be a multi-select list.</param>
        /// <param name="returnEntireQuery">If set to <c>true</c> then return entire search query.</param>
        /// <param name="helpFile">The help file (optional, if not set, then no help file support).</param>
        /// <param name="helpTopic">The help file topic (optional, if not set, then no help file support).</param>
        public static List<OSIsoft.AF.PI.PIPoint> FindPIPoints(IWin32Window window, string piServerNames, string filter, bool multiSelect, bool returnEntireQuery, string helpFile, string helpTopic)
        {
            PIPointCriteria findCriteria = null;

            // The server names are folded into the filter text itself, so the criteria carry both
            // the filter and the servers.
            filter = MergeFilter(piServerNames, filter);

            // With no filter and no servers the criteria stay null, and the dialog uses its own
            // defaults.
            if (!string.IsNullOrEmpty(filter))
            {
                findCriteria = new PIPointCriteria();
                findCriteria.NameFilter = filter;
            }
            return FindPIPoints(window, piServerNames, multiSelect, returnEntireQuery, false, findCriteria, helpFile, helpTopic);
        }

        /// <summary>
        /// Combines a name filter with server names into one filter string. If both are null or
        /// empty, the filter is returned unchanged.
        /// </summary>
        private static string MergeFilter(string piServerNames, string filter)
        {
            string newFilter = filter;

            if ((!string.IsNullOrEmpty(filter)) || (!string.IsNullOrEmpty(piServerNames)))
            {
                if (filter == null)
                {
                    filter = string.Empty;
                }
                // The filter may already hold a server section after the delimiter. One part means
                // there is no embedded server list. Two parts mean the servers after the delimiter
                // must be merged with the passed-in ones. With more than two parts the filter is
                // returned as given.
                string[] filterAndServers = filter.Split(Search.AFPIPointSearchDialog.NameFilterDelimiter);
                if ((filterAndServers == null) || (filterAndServers.Length == 1))
                {
                    newFilter = Search.AFPIPointSearchDialog.BuildNameFilter(filter, piServerNames);
                }
                else if (filterAndServers.Length == 2)
                {
                    StringList passedInServers = MultiSelectDropDownCtrl.GetStringList(piServerNames, Properties.NonTranslatable.LABEL_SemicolonFollowedBySpace);
                    StringList queryServers = MultiSelectDropDownCtrl.GetStringList(filterAndServers[1], Properties.NonTranslatable.LABEL_SemicolonFollowedBySpace);
                    // Duplicates are removed without regard to case. Passed-in servers come first,
                    // and embedded servers follow in their first-seen order. For example, passing
                    // "A" with an embedded "a; B" gives "A; B". Because a set is used, the final
                    // order also depends on how the set enumerates its items.
                    HashSet<string> serverNamesFromFilter = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);

                    // Combine passed in servers with servers embedded in query
                    foreach (string server in passedInServers)
                    {
                        if (!string.IsNullOrEmpty(server))
                        {
                            serverNamesFromFilter.Add(server);
                        }
                    }
                    foreach (string server in queryServers)
                    {
                        if ((!string.IsNullOrEmpty(server)) && (!serverNamesFromFilter.Contains(server)))
                        {
                            serverNamesFromFilter.Add(server);
                        }
                    }
                    string embeddedServers = MultiSelectDropDownCtrl.GetDelimiterSeparatedText(new StringList(serverNamesFromFilter.ToList()), Properties.NonTranslatable.LABEL_SemicolonFollowedBySpace);
                    newFilter = Search.AFPIPointSearchDialog.BuildNameFilter(filterAndServers[0], embeddedServers);
                }
            }
            return newFilter;
        }

        #endregion

        #region Find ancestors dialog

        /// <summary>
        /// Finds the parents.
        /// </summary>
        /// <param name="window">The owner Win32 window.</param>
        /// <param name="element">The AF element whose parents are searched.</param>
        /// <param name="afContext">The AF data context (not used).</param>
        /// <param name="selection">A generic object that represents the selected object. An update of a row in the top grid of the list will cause this to be an AFElement. A selection in the bottom grid of the list will cause this to be an AFDatabase.</param>
        /// <returns>
        /// A collection of AF objects that were listed in the window.
        /// </returns>
        public static AFCollectionList<AFObject> FindParents(IWin32Window window, OSIsoft.AF.Asset.AFElement element, object afContext, out object selection)
        {
            selection = null;
            AFCollectionList<AFObject> searchedPath = null;
            // Without an element there is nothing to list. Null is returned and no dialog is
            // shown.
            if (element == null)
            {
                return null;
            }
            AFListDlg dlg = null;
            try
            {
                dlg = new AFListDlg();
                dlg.ShowOK = false;
                dlg.ViewControl.ReadOnly = true;
                dlg.ViewControl.ShowPath = true;
                dlg.ViewControl.IsParentList = true;
                dlg.HelpFile = "AF.chm";
                dlg.HelpTopic = "GUID-D5CA6EB4-3958-4522-AECF-E0180CA94BCC.html";

                AFNamedCollectionList<OSIsoft.AF.Asset.AFElement> parentElements = AFHelper.GetAllTheParents(element);

                // A root element is still listed, with its database as the top entry. Non-root
                // elements are listed only when they have parents.
                if (element.IsRoot)
                {
                    // The database starts the path, and only parents that pass AFValid are added
                    // after it.
                    searchedPath = new AFCollectionList<AFObject>((AFObject)element.Database);
                    if (parentElements != null)
                    {
                        for (int i = 0; i < parentElements.Count; i++)
                        {
                            OSIsoft.AF.Asset.AFElement parentElement = parentElements[i];
                            if (AFValid(parentElement))
                            {
                                searchedPath.Add(parentElement);
                            }
                        }
                    }
                    // For root elements the database is added a second time at the end, after any
                    // parents.
                    searchedPath.Add(element.Database);
                    dlg.AFSetObject(searchedPath, element, element.GetPath(), null);
                }
                else if (parentElements != null && parentElements.Count > 0)
                {
                    searchedPath = new AFCollectionList<AFObject>((AFObject)element.Database);
                    for (int i = 0; i < parentElements.Count; i++)
                    {
                        OSIsoft.AF.Asset.AFElement parentElement = parentElements[i];
                        if (AFValid(parentElement))
                        {
                            searchedPath.Add(parentElement);
                        }
                    }
                    dlg.AFSetObject(searchedPath, element, element.GetPath(), null);
                }
                else
                {
                    // When there are no parents the user is only told so. No list dialog is shown
                    // and the returned path is null.
                    string title = string.Format(CultureInfo.CurrentCulture, Properties.Resources.TITLE_Parents, element.Name);
                    MessageBox.Show(window, Properties.Resources.MSG_NoParentsFound, title);
                    return searchedPath;
                }
                dlg.Text = string.Format(CultureInfo.CurrentCulture, Properties.Resources.TITLE_Parents, element.Name);
                // The OK button is hidden, so the selection is set only if the dialog itself
                // returns OK.
                if (dlg.ShowDialog(window) == System.Windows.Forms.DialogResult.OK)
                {
                    selection = dlg.AFSelection;
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }
            }
            return searchedPath;
        }

        /// <summary>
        /// Finds the parents of an event frame.
        /// </summary>
        /// <param name="window">The owner Win32 window.</param>
        /// <param name="eventframe">The AF event frame whose parents are searched.</param>
        /// <param name="afContext">The AF data context (not used).</param>
        /// <param name="selection">A generic object that represents the selected object. An update of a row in the top grid of the list will cause this to be an AFElement. A selection in the bottom grid of the list will cause this to be an AFDatabase.</param>
        /// <returns>
        /// A collection of AF objects that were listed in the window.
        /// </returns>
        public static AFCollectionList<AFObject> FindEventFrameParents(IWin32Window window, OSIsoft.AF.EventFrame.AFEventFrame eventframe, object afContext, out object selection)
        {
            selection = null;
            AFCollectionList<AFObject> searchedPath = null;
            // The same rules apply here as for elements, but the parent list comes straight from
            // the event frame.
            if (eventframe == null)
            {
                return null;
            }
            AFListDlg dlg = null;
            try
            {
                dlg = new AFListDlg();
                dlg.ShowOK = false;
                dlg.ViewControl.ReadOnly = true;
                dlg.ViewControl.ShowPath = true;
                dlg.ViewControl.IsParentList = true;
                dlg.HelpFile = "AF.chm";
                dlg.HelpTopic = "GUID-D5CA6EB4-3958-4522-AECF-E0180CA94BCC.html";

                AFNamedCollectionList<OSIsoft.AF.EventFrame.AFEventFrame> parentEventFrames = eventframe.Parents;

                if (eventframe.IsRoot)
                {
                    searchedPath = new AFCollectionList<AFObject>((AFObject)eventframe.Database);
                    if (parentEventFrames != null)
                    {
                        for (int i = 0; i < parentEventFrames.Count; i++)
                        {
                            OSIsoft.AF.EventFrame.AFEventFrame parentEventFrame = parentEventFrames[i];
                            if (AFValid(parentEventFrame))
                            {
                                searchedPath.Add(parentEventFrame);
                            }
                        }
                    }
                    searchedPath.Add(eventframe.Database);
                    // For a root event frame the dialog is given the parent collection as its
                    // object, while the non-root branch passes the event frame itself.
                    dlg.AFSetObject(searchedPath, parentEventFrames, eventframe.GetPath(), null);
                }
                else if (parentEventFrames != null && parentEventFrames.Count > 0)
                {
                    searchedPath = new AFCollectionList<AFObject>((AFObject)eventframe.Database);
                    for (int i = 0; i < parentEventFrames.Count; i++)
                    {
                        OSIsoft.AF.EventFrame.AFEventFrame parentElement = parentEventFrames[i];
                        if (AFValid(parentElement))
                        {
                            searchedPath.Add(parentElement);
                        }
                    }
                    dlg.AFSetObject(searchedPath, eventframe, eventframe.GetPath(), null);
                }
                else
                {
                    string title = string.Format(CultureInfo.CurrentCulture, Properties.Resources.TITLE_Parents, eventframe.Name);
                    MessageBox.Show(window, Properties.Resources.MSG_NoParentsFound, title);
                    return searchedPath;
                }
                dlg.Text = string.Format(CultureInfo.CurrentCulture, Properties.Resources.TITLE_Parents, eventframe.Name);
                if (dlg.ShowDialog(window) == System.Windows.Forms.DialogResult.OK)
                {
                    selection = dlg.AFSelection;
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }
            }
            return searchedPath;
        }

        /// <summary>
        /// Find the models of an element.
        /// </summary>
        /// <param name="window">The owner Win32 window.</param>
        /// <param name="baseElement">The base AF element.</param>
        /// <param name="afContext">The AF data context (not used).</param>
        /// <returns>
        /// A collection of AF models that was listed in the window.
        /// </returns>
        public static AFNamedCollectionList<OSIsoft.AF.Modeling.AFModel> FindModels(IWin32Window window, OSIsoft.AF.Asset.AFBaseElement baseElement, object afContext)
        {
            return FindModels(window, baseElement, afContext, true);
        }

        /// <summary>
        /// Find the models of an element.
        /// </summary>
        /// <param name="window">The owner Win32 window.</param>
        /// <param name="baseElement">The base AF element.</param>
        /// <param name="afContext">The AF data context (not used).</param>
        /// <param name="bShowList">When true the method shows the dialog (when false the dialog is not shown but other processing is performed).</param>
        /// <returns>
        /// A collection of AF models that was listed in the window.
        /// </returns>
        public static AFNamedCollectionList<OSIsoft.AF.Modeling.AFModel> FindModels(IWin32Window window, OSIsoft.AF.Asset.AFBaseElement baseElement, object afContext, bool bShowList)
        {
            object selection;
            return FindModels(window, baseElement, afContext, bShowList, out selection);
        }

        /// <summary>
        /// Find the models of an element.
        /// </summary>
        /// <param name="window">The owner Win32 window.</param>
        /// <param name="baseElement">The base AF element.</param>
        /// <param name="afContext">The AF data context (not used).</param>
        /// <param name="bShowList">When true the method shows the dialog (when false the dialog is not shown but other processing is performed).</param>
        /// <param name="selection">A generic object that represents the selected object. An update of a row in the top grid of the list will cause this to be an AFElement. A selection in the bottom grid of the list will cause this to be an AFDatabase.</param>
        /// <returns>
        /// A collection of AF models that was listed in the window.
        /// </returns>
        public static AFNamedCollectionList<OSIsoft.AF.Modeling.AFModel> FindModels(IWin32Window window, OSIsoft.AF.Asset.AFBaseElement baseElement, object afContext, bool bShowList, out object selection)
        {
            selection = null;
            // The list starts empty rather than null, so the Count check below is safe when the
            // base element is not an AFElement.
            AFNamedCollectionList<OSIsoft.AF.Modeling.AFModel> searchedPath = new AFNamedCollectionList<OSIsoft.AF.Modeling.AFModel>();
            AFListDlg dlg = null;
            try
            {
                OSIsoft.AF.Asset.AFElement element = (baseElement as OSIsoft.AF.Asset.AFElement);
                if (element != null)
                {
                    // Model parents are gathered up to a limit of 10 levels.
                    searchedPath = AFHelper.GetAllTheModelParents(element, 10);
                }
                if (bShowList)
                {
                    // If no models are found, only a message is shown. The empty list is still
                    // returned.
                    if (searchedPath.Count <= 0)
                    {
                        MessageBox.Show(window, Properties.Resources.MSG_NotInAnyModels, Properties.Resources.TITLE_Models);
                    }
                    else
                    {
                        dlg = new AFListDlg();
                        dlg.ShowOK = false;
                        dlg.ViewControl.ReadOnly = true;
                        dlg.ViewControl.ShowPath = true;
                        dlg.HelpFile = "AF.chm";
                        dlg.HelpTopic = "GUID-E7EC2CE3-7C19-4CAE-B74A-867661FCF15D.html";
                        // The element is dereferenced here, so this branch assumes the base
                        // element was an AFElement. That is true whenever models were found for
                        // it.
                        dlg.AFSetObject(searchedPath, element, element.GetPath(), null);
                        dlg.Text = Properties.Resources.TITLE_Models;
                        if (dlg.ShowDialog(window) == System.Windows.Forms.DialogResult.OK)
                        {
                            selection = dlg.AFSelection;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }
            }
            return searchedPath;
        }


        #endregion

        #region Model selection dialog

        /// <summary>
        /// Shows the select model dialog.
        /// </summary>
        /// <param name="window">The owner Win32 window</param>
        /// <param name="database">The AF database.</param>
        /// <returns>
        /// A reference to the selected model.
        /// </returns>
        public static OSIsoft.AF.Modeling.AFModel SelectModel(IWin32Window window, AFDatabase database)
        {
            OSIsoft.AF.Modeling.AFModel selectedModel = null;
            if (database != null)
            {
                object selectedItem = null;
                // The search returns at most the number of models allowed by the user's query
                // limit, sorted by name.
                AFNamedCollectionList<OSIsoft.AF.Modeling.AFModel> models = OSIsoft.AF.Modeling.AFModel.FindModels(database, null, string.Empty, AFSearchField.Name, false, AFSortField.Name, AFSortOrder.Ascending, UserSettings.MaximumQueryCount);
                // If no models are found, a message is shown and the method returns null.
                if (models == null || models.Count <= 0)
                {
                    MessageBox.Show(window, Properties.Resources.MSG_NoModelsFound, Properties.Resources.TITLE_SelectModel);
                }
                else if (ShowList(window, Properties.Resources.TITLE_SelectModel, models, null, null, null, false, ref selectedItem) == System.Windows.Forms.DialogResult.OK)
                {
                    selectedModel = selectedItem as OSIsoft.AF.Modeling.AFModel;
                }
            }

            return selectedModel;
        }

        /// <summary>
        /// Select a model.
        /// </summary>
        /// <param name="window">The owner Win32 window.</param>
        /// <param name="element">The base AF element.</param>
        /// <returns>
        /// A reference to the selected model.
        /// </returns>
        public static OSIsoft.AF.Modeling.AFModel SelectModel(IWin32Window window, OSIsoft.AF.Asset.AFBaseElement element)
        {
            OSIsoft.AF.Modeling.AFModel selectedModel = null;
            if (element != null)
            {
                AFDatabase database = element.Database;
                object selectedItem = null;
                AFNamedCollectionList<OSIsoft.AF.Modeling.AFModel> models = null;
                // Errors from the database-wide search are swallowed so the method can fall back
                // to the models that contain this element.
                try
                {
                    models = OSIsoft.AF.Modeling.AFModel.FindModels(database, null, string.Empty, AFSearchField.Name, false, AFSortField.Name, AFSortOrder.Ascending, UserSettings.MaximumQueryCount);
                }
                catch (Exception) 
                {
                }
                if (models == null || models.Count <= 0)
                {
                    // As a fallback, the models this element belongs to are collected without
                    // showing their list.
                    models = FindModels(window, element, null, false);
                }
                if (models == null || models.Count <= 0)
                {
                    MessageBox.Show(window, Properties.Resources.MSG_NoModelsFound, Properties.Resources.TITLE_SelectModel);
                }
                else if (ShowList(window, Properties.Resources.TITLE_SelectModel, models, null, null, null, false, ref selectedItem) == System.Windows.Forms.DialogResult.OK)
                {
                    selectedModel = selectedItem as OSIsoft.AF.Modeling.AFModel;
                }
            }

            return selectedModel;
        }

        #endregion

        #region Model Connections dialog

        /// <summary>
        /// Shows the connections dialog.
        /// </summary>
        /// <param name="window">The owner Win32 window.</param>
        /// <param name="model">The AF model from which to show connections.</param>
        /// <param name="bReadOnly">When true, the dialog is read only.</param>
        public static void ShowModelConnections(IWin32Window window, OSIsoft.AF.Modeling.AFModel model, bool bReadOnly)
        {
            if (model == null)
            {
                return;
            }
            try
            {
                // The connections dialog is shared and stays open without blocking. It is created
                // once and reused.
                ArmApplicationExit();
                if (mConnectionsDlg == null)
                {
                    mConnectionsDlg = new ConnectionsDialog();
                }
                mConnectionsDlg.ReadOnly = bReadOnly;
                mConnectionsDlg.AFModel = model;
                mConnectionsDlg.ShowInTaskbar = true;
                // If the dialog is already open, only its model is reset. Otherwise it is shown
                // with the given owner.
                if (!mConnectionsDlg.Visible)
                {
                    mConnectionsDlg.Show(window);
                }
                else
                {
                    mConnectionsDlg.ResetModel(model);
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
        }

        #endregion

        #region Trend dialog

        /// <summary>
        /// Plots an AFAttribute.
        /// </summary>
        /// <param name="window">The owner Win32 window.</param>
        /// <param name="attribute">The AF attribute.</param>
        /// <param name="displayThisTraceOnly">if set to <c>true</c> [display this trace only].</param>
        /// <param name="nonModal">if set to <c>true</c> if non-modal.</param>
        /// <param name="criteria">Specifies the time range and the different search options.</param>
        public static void PlotAttribute(IWin32Window window, OSIsoft.AF.Asset.AFAttribute attribute, bool displayThisTraceOnly, bool nonModal, ref PropertyPage.AFTrendPage.TrendCriteria criteria)
        {
            // When trends are not supported, the call returns quietly and no dialog appears.
            if (!SupportsTrend)
            {
                return;
            }

            if (!AFValid(attribute))
            {
                return;
            }

            Dialog.AFTrendDialog trendDlg = null;
            try
            {
                // For a non-modal call this returns the shared dialog and leaves trendDlg null, so
                // the finally block disposes only a modal dialog created for this call.
                Dialog.AFTrendDialog dlg = GetTrendDialog(nonModal, ref trendDlg);

                if (dlg != null)
                {
                    dlg.TrendCriteria = criteria;

                    // The event frame's time range is applied only when the trend is empty or this
                    // trace replaces all others. Otherwise the time range already shown in the
                    // trend is kept.
                    if ((attribute.Element is OSIsoft.AF.EventFrame.AFEventFrame) && (dlg.TraceCount == 0 || displayThisTraceOnly))
                    {
                        dlg.PlotAttribute(attribute, displayThisTraceOnly, ((OSIsoft.AF.EventFrame.AFEventFrame)attribute.Element).TimeRange);
                    }
                    else
                    {
                        dlg.PlotAttribute(attribute, displayThisTraceOnly);
                    }
                }
                if (nonModal)
                {
                    AFDatabase db = attribute != null ? attribute.Database : null;
                    ChangeTrendDialogVisibility(window, true, db);
                }
                else
                {
                    // trendDlg is set only in modal mode, which this branch guarantees.
                    trendDlg.ShowDialog(window);
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (trendDlg != null)
                {
                    trendDlg.Dispose();
                    trendDlg = null;
                }
            }
        }

        /// <summary>
        /// Plots an AFAttribute.
        /// </summary>
        /// <param name="window">The owner Win32 window.</param>
        /// <param name="attribute">The AF attribute.</param>
        /// <param name="displayThisTraceOnly">if set to <c>true</c> [display this trace only].</param>
        /// <param name="nonModal">if set to <c>true</c> if non-modal.</param>
        /// <param name="showDescription">if set to <c>true</c> [show description].</param>
        /// <param name="showServerName">if set to <c>true</c> [show server name].</param>
        /// <param name="showValue">if set to <c>true</c> [show value].</param>
        /// <param name="showValueName">if set to <c>true</c> [show value name].</param>
        /// <param name="showUOM">if set to <c>true</c> [show uom].</param>
        /// <param name="showTraceLines">if set to <c>true</c> [show trace lines].</param>
        /// <param name="isSingleScale">Specifies whether the trend lines should be normalized to a single Y scale.</param>
        /// <param name="trendTitle">Title of the trend window.</param>
        /// <param name="showTrendTitle">if set to <c>true</c> [show trend title].</param>
        public static void PlotAttribute(IWin32Window window, OSIsoft.AF.Asset.AFAttribute attribute, bool displayThisTraceOnly, bool nonModal, 
            bool showDescription, bool showServerName, bool showValue, bool showValueName, 
            bool showUOM, bool showTraceLines, bool isSingleScale, string trendTitle, bool showTrendTitle)
        {
            if (!SupportsTrend)
            {
                return;
            }

            if (!AFValid(attribute))
            {
                return;
            }

            Dialog.AFTrendDialog trendDlg = null;
            try
            {
                Dialog.AFTrendDialog dlg = GetTrendDialog(nonModal, ref trendDlg);

                if (dlg != null)
                {
                    // Unlike the criteria overload, this one always uses the event frame's time
                    // range.
                    if (attribute.Element is OSIsoft.AF.EventFrame.AFEventFrame)
                    {
                        dlg.PlotAttribute(attribute, displayThisTraceOnly, ((OSIsoft.AF.EventFrame.AFEventFrame)attribute.Element).TimeRange);
                    }
                    else
                    {
                        dlg.PlotAttribute(attribute, displayThisTraceOnly);
                    }
                    // The display options are applied after plotting, and on the shared dialog
                    // they stay in effect for later plots.
                    dlg.ShowDescription = showDescription;
                    dlg.ShowServerName = showServerName;
                    dlg.ShowValue = showValue;
                    dlg.ShowValueName = showValueName;
                    dlg.ShowUOM = showUOM;
                    dlg.IsSingleScale = isSingleScale;
                    dlg.ShowTraceLines = showTraceLines;
                    dlg.TrendTitle = trendTitle;
                    dlg.ShowTrendTitle = showTrendTitle;
                }
                if (nonModal)
                {
                    AFDatabase db = attribute != null ? attribute.Database : null;
                    ChangeTrendDialogVisibility(window, true, db);
                }
                else
                {
                    trendDlg.ShowDialog(window);
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (trendDlg != null)
                {
                    trendDlg.Dispose();
                    trendDlg = null;
                }
            }
        }

        /// <summary>
        /// Shows a trend dialog.
        /// </summary>
        /// <param name="window">The owner Win32 window.</param>
        /// <param name="trace">The AF trace (data series).</param>
        /// <param name="displayThisTraceOnly">if set to <c>true</c> [display this trace only].</param>
        /// <param name="nonModal">if set to <c>true</c> [non modal].</param>
        /// <param name="criteria">Specifies the time range and the different search options.</param>
        public static void ShowTrendDialog(IWin32Window window, PropertyPage.AFTrendPage.AFTrendTrace trace, bool displayThisTraceOnly, bool nonModal, ref PropertyPage.AFTrendPage.TrendCriteria criteria)
        {
            if (!SupportsTrend)
            {
                return;
            }

            if (trace == null)
            {
                return;
            }
            // A single trace is wrapped in a list and passed to the list overload, which does all
            // the work.
            List<PropertyPage.AFTrendPage.AFTrendTrace> traces = new List<PropertyPage.AFTrendPage.AFTrendTrace> { trace };
            ShowTrendDialog(window, traces, displayThisTraceOnly, nonModal, ref criteria);
        }

        /// <summary>
        /// Shows a trend dialog.
        /// </summary>
        /// <param name="window">The owner Win32 window.</param>
        /// <param name="trace">The AF trace (data series).</param>
        /// <param name="displayThisTraceOnly">if set to <c>true</c> [display this trace only].</param>
        /// <param name="nonModal">if set to <c>true</c> [non modal].</param>
        /// <param name="showDescription">if set to <c>true</c> [show description].</param>
        /// <param name="showServerName">if set to <c>true</c> [show server name].</param>
        /// <param name="showValue">if set to <c>true</c> [show value].</param>
        /// <param name="showValueName">if set to <c>true</c> [show value name].</param>
        /// <param name="showCorrelationCoefficient">if set to <c>true</c> [show correlation coefficient].</param>
        /// <param name="showUOM">if set to <c>true</c> [show uom].</param>
        /// <param name="showTraceLines">if set to <c>true</c> [show trace lines].</param>
        /// <param name="trendTitle">Title of the trend window.</param>
        /// <param name="showTrendTitle">if set to <c>true</c> [show trend title].</param>
        public static void ShowTrendDialog(IWin32Window window, PropertyPage.AFTrendPage.AFTrendTrace trace, bool displayThisTraceOnly, bool nonModal,
            bool showDescription, bool showServerName, bool showValue, bool showValueName, bool showCorrelationCoefficient, 
            bool showUOM, bool showTraceLines, string trendTitle, bool showTrendTitle)
        {
            if (!SupportsTrend)
            {
                return;
            }

            if (trace == null)
            {
                return;
            }
            List<PropertyPage.AFTrendPage.AFTrendTrace> traces = new List<PropertyPage.AFTrendPage.AFTrendTrace> { trace };
            // showCorrelationCoefficient is not passed on, so it has no effect.
            ShowTrendDialog(window, traces, displayThisTraceOnly, nonModal, showDescription, showServerName, showValue, showValueName, showUOM, showTraceLines, trendTitle, showTrendTitle);
        }

        /// <summary>
        /// Shows a trend dialog.
        /// </summary>
        /// <param name="window">The owner Win32 window.</param>
        /// <param name="traces">The AF traces (data series).</param>
        /// <param name="displayThisTraceOnly">if set to <c>true</c> [display this trace only].</param>
        /// <param name="nonModal">if set to <c>true</c> [non modal].</param>
        /// <param name="criteria">Specifies the time range and the different search options.</param>
        public static void ShowTrendDialog(IWin32Window window, List<PropertyPage.AFTrendPage.AFTrendTrace> traces, bool displayThisTraceOnly, bool nonModal, ref PropertyPage.AFTrendPage.TrendCriteria criteria)
        {
            if (!SupportsTrend)
            {
                return;
            }

            if (traces == null)
            {
                return;
            }

            Dialog.AFTrendDialog trendDlg = null;
            try
            {
                Dialog.AFTrendDialog dlg = GetTrendDialog(nonModal, ref trendDlg);

                if (dlg != null && traces != null)
                {
                    dlg.TrendCriteria = criteria;
                    dlg.AddTraces(traces, displayThisTraceOnly);
                }

                if (nonModal)
                {
                    AFDatabase db = null;
                    // The database for the trend window comes from the first trace's attribute. It
                    // is null when there are no traces or the first trace has no attribute.
                    if (traces != null && traces.Count > 0)
                    {
                        OSIsoft.AF.Asset.AFAttribute attribute = traces[0].Attribute;
                        if (attribute != null)
                        {
                            db = attribute.Database;
                        }
                    }
                    ChangeTrendDialogVisibility(window, true, db);
                }
                else
                {
                    trendDlg.ShowDialog(window);
                }


            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (trendDlg != null)
                {
                    trendDlg.Dispose();
                    trendDlg = null;
                }
            }
        }

        /// <summary>
        /// Shows a trend dialog.
        /// </summary>
        /// <param name="window">The owner Win32 window.</param>
        /// <param name="traces">The AF traces (data series).</param>
        /// <param name="displayThisTraceOnly">if set to <c>true</c> [display this trace only].</param>
        /// <param name="nonModal">if set to <c>true</c> [non modal].</param>
        /// <param name="showDescription">if set to <c>true</c> [show description].</param>
        /// <param name="showServerName">if set to <c>true</c> [show server name].</param>
        /// <param name="showValue">if set to <c>true</c> [show value].</param>
        /// <param name="showValueName">if set to <c>true</c> [show value name].</param>
        /// <param name="showUOM">if set to <c>true</c> [show uom].</param>
        /// <param name="showTraceLines">if set to <c>true</c> [show trace lines].</param>
        /// <param name="trendTitle">Title of the trend window.</param>
        /// <param name="showTrendTitle">if set to <c>true</c> [show trend title].</param>
        public static void ShowTrendDialog(IWin32Window window, List<PropertyPage.AFTrendPage.AFTrendTrace> traces, bool displayThisTraceOnly, bool nonModal, 
            bool showDescription, bool showServerName, bool showValue, bool showValueName, 
            bool showUOM, bool showTraceLines, string trendTitle, bool showTrendTitle)
        {
            if (!SupportsTrend)
            {
                return;
            }

            if (traces == null)
            {
                return;
            }

            Dialog.AFTrendDialog trendDlg = null;
            try
            {
                Dialog.AFTrendDialog dlg = GetTrendDialog(nonModal, ref trendDlg);

                if (dlg != null && traces != null)
                {
                    dlg.AddTraces(traces, displayThisTraceOnly);
                    dlg.ShowDescription = showDescription;
                    dlg.ShowServerName = showServerName;
                    dlg.ShowValue = showValue;
                    dlg.ShowValueName = showValueName;
                    dlg.ShowUOM = showUOM;
                    dlg.ShowTraceLines = showTraceLines;
                    dlg.TrendTitle = trendTitle;
                    dlg.ShowTrendTitle = showTrendTitle;
                }

                if (nonModal)
                {
                    AFDatabase db = null;
                    if (traces != null && traces.Count > 0)
                    {
                        OSIsoft.AF.Asset.AFAttribute attribute = traces[0].Attribute;
                        if (attribute != null)
                        {
                            db = attribute.Database;
                        }
                    }
                    ChangeTrendDialogVisibility(window, true, db);
                }
                else
                {
                    trendDlg.ShowDialog(window);
                }


            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, ex);
            }
            finally
            {
                if (trendDlg != null)
                {
                    trendDlg.Dispose();
                    trendDlg = null;
                }
            }
        }

        /// <summary>
        /// In non-modal mode this returns the shared dialog, creating it on first use, and leaves
        /// dlg untouched. In modal mode it creates a new dialog, returns it and also hands it out
        /// through dlg so the caller can dispose it.
        /// </summary>
        static Dialog.AFTrendDialog GetTrendDialog(bool nonModal, ref Dialog.AFTrendDialog dlg)
        {
            Dialog.AFTrendDialog trendDlg = null;
            if (nonModal)
            {
                // The application exit hook is armed before the shared window is first created.
                ArmApplicationExit();
                if (mAFTrendDlg == null)
                {
                    mAFTrendDlg = new Dialog.AFTrendDialog();
                    // The shared window restores its saved location and state, so its start
                    // position is set manually and the saved location is not overridden by the
                    // default placement.
                    mAFTrendDlg.ShowInTaskbar = true;
                    mAFTrendDlg.RestoreLocation = true;
                    mAFTrendDlg.SaveWindowState = true;
                    mAFTrendDlg.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                }
                trendDlg = mAFTrendDlg;
            }
            else
            {
                dlg = new Dialog.AFTrendDialog();
                trendDlg = dlg;
            }
            return trendDlg;
        }

        /// <summary>
        /// Clears the AF trend dialog traces.
        /// </summary>
        public static void ClearTraces()
        {
            try
            {
                // Only the shared non-modal trend is cleared. Modal trends are disposed when their
                // call ends.
                if (mAFTrendDlg != null)
                {
                    mAFTrendDlg.ClearTraces();
                }
            }
            catch (Exception ex)
            {
                DrawingHelper.DisplayErrorMessage(null, null, null, ex);
            }
        }
        #endregion
    }
}
