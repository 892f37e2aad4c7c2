/*
 * Wraps AF SDK dialogs as static helpers on AFOperations. Most helpers follow one pattern: create
 * a dialog, copy in the caller's database and criteria, lock the PI system and database pickers
 * when a database is given, show it modally, copy the results back only on OK, and dispose it in a
 * finally block. The one piece of shared state is the static mAFTrendDlg field. It is created on
 * first use and reused by both visibility overloads and by TrendDialogVisible. The FindEventFrames
 * overloads form a chain in which each shorter form fills in defaults for the next longer one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Data;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;
using OSIsoft.AF.Search;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UI.Dialog;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Collective;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Provides rich UI dialog interfaces to the PI AF SDK.
    /// </summary>
	public static partial class AFOperations
    {

        #region Trend Dialog Methods
        /// <summary>
        /// Create and open AF trend dialog.
        /// </summary>
        /// <param name="window">The owner's window.</param>
        /// <returns>Returns created trend dialog visible state.</returns>
        public static bool ChangeTrendDialogVisibility(IWin32Window window, bool show)
        {
            // The trend dialog is created lazily and kept in the shared static field. Every later
            // call from either overload, and from TrendDialogVisible, therefore works on the same
            // instance.
            if (AFOperations.mAFTrendDlg == null)
                AFOperations.mAFTrendDlg = new AFTrendDialog();

            // When show is true, a hidden dialog is displayed or a visible one is raised. When
            // show is false, the dialog is only hidden, so the instance stays alive for reuse.
            if (show)
            {
                // Show rather than ShowDialog makes the trend window modeless, so this method
                // returns at once while the window stays open.
                if (!AFOperations.mAFTrendDlg.Visible)
                    AFOperations.mAFTrendDlg.Show();
                else
                    AFOperations.mAFTrendDlg.BringToFront();
                
                // ShowInTaskbar is set on every show request, so the dialog keeps its own taskbar
                // button whether it was just shown or only brought to front.
                AFOperations.mAFTrendDlg.ShowInTaskbar = true;
            }
            else if (AFOperations.mAFTrendDlg != null)
                AFOperations.mAFTrendDlg.Hide();


            // The result is read back from the form after Show or Hide, so it reports the actual
            // state: a call with show false returns false.
            if (AFOperations.mAFTrendDlg != null)
                return AFOperations.mAFTrendDlg.Visible;

            return false;
        }

        /// <summary>
        /// Create and open AF trend dialog.
        /// </summary>
        /// <param name="window">The owner's window.</param>
        /// <returns>Returns created trend dialog visible state.</returns>
        public static bool ChangeTrendDialogVisibility(IWin32Window window, bool show, AFDatabase currentDatabase)
        {
            // Same lazy creation as the two-argument overload, sharing the one static instance.
            if (AFOperations.mAFTrendDlg == null)
                AFOperations.mAFTrendDlg = new AFTrendDialog();
            // The database is assigned on every call, hide calls included, so a hidden dialog
            // still holds the last database passed in.
            AFOperations.mAFTrendDlg.CurrentDatabase = currentDatabase;

            if (show)
            {
                if (!AFOperations.mAFTrendDlg.Visible)
                    AFOperations.mAFTrendDlg.Show();
                else
                {
                    // BringToFront alone leaves a minimized form minimized, so it is restored to
                    // Normal first. The two-argument overload has no such step, and a minimized
                    // dialog stays minimized there.
                    if (AFOperations.mAFTrendDlg.WindowState == FormWindowState.Minimized)
                        AFOperations.mAFTrendDlg.WindowState = FormWindowState.Normal;
                    
                    AFOperations.mAFTrendDlg.BringToFront();
                }

                AFOperations.mAFTrendDlg.ShowInTaskbar = true;
            }
            else if (AFOperations.mAFTrendDlg != null)
                AFOperations.mAFTrendDlg.Hide();

            if (AFOperations.mAFTrendDlg != null)
                return AFOperations.mAFTrendDlg.Visible;

            return false;
        }

        /// <summary>
        /// Retrieves the AF trend dialog visible state.
        /// </summary>
        /// <returns>Returns trend dialog visible state.</returns>
        public static bool TrendDialogVisible()
        {
            // Before the dialog has ever been created this reports false instead of reading the
            // null field.
            if (AFOperations.mAFTrendDlg == null)
                return false;

            return AFOperations.mAFTrendDlg.Visible;
        }

        #endregion

        #region Child Search Methods

        /// <summary>
        /// Searches the children of the specified element or event frame and returns the single found item.
        /// </summary>
        /// <param name="window">The owner's window.</param>
        /// <param name="baseElement">The element or event frame whose children are searched.</param>
        /// <param name="afContext">The context object.</param>
        /// <param name="bReadOnly">Indicates whether the result is read only.</param>
        /// <returns>Returns the found item when exactly one was found; otherwise null.</returns>
        public static object FindChildren(IWin32Window window, AFBaseElement baseElement, object afContext, bool bReadOnly)
        {
            // There are two independent try blocks, one for event frames and one for elements. An
            // error in the first is reported, and control then continues into the second. Any path
            // that produces no single result ends at the final return of null.
            try
            {
                AFEventFrame eventFrame = baseElement as AFEventFrame;
                if (eventFrame != null)
                {
                    // Transfers pass the AFEventFrame cast above but are turned away here, so no
                    // dialog opens for a transfer and null is returned at once.
                    if (baseElement is AFTransfer)
                        return null;

                    // The criteria are first reloaded from the settings stored under
                    // "GeneralEventFramePage" and only then pointed at the given frame. The saved
                    // preferences survive, while the search root always follows the item passed
                    // in.
                    AFEventFrameCriteria eventFrameCriteria = new AFEventFrameCriteria(null, true);
                    eventFrameCriteria.RestoreCriteria("GeneralEventFramePage");
                    eventFrameCriteria.SearchRoot = eventFrame;
                    // The transient root path is computed relative to the frame's own database,
                    // the same database later handed to the dialog.
                    eventFrameCriteria.TransientRoot = eventFrame.GetPath(eventFrame.Database);
                    eventFrameCriteria.IsTransientRoot = true;

                    AFNamedCollectionList<AFEventFrame> eventFrames = null;
                    // The arguments are positional. setCriteria is true, so the prepared criteria
                    // reach the dialog. Selection is single, and the empty help strings mean no
                    // help is set. useQueryDialog is true, so the event frame query dialog opens
                    // through the sixteen-argument overload, which also passes enableListMenu as
                    // true.
                    if (FindEventFrames(window, eventFrame.Database, ref eventFrameCriteria, true, false, false, false, out eventFrames, false, false, string.Empty, string.Empty, true, false, false, false) == DialogResult.OK)
                    {
                        // The criteria are written back under the same key only after OK, so edits
                        // made in a cancelled dialog are not kept.
                        if (eventFrameCriteria != null)
                            eventFrameCriteria.SaveCriteria("GeneralEventFramePage");

                        object found = null;
                        // Only a result of exactly one frame is returned. Zero or two frames both
                        // yield null, even though the criteria were saved just above.
                        if (eventFrames != null && eventFrames.Count == 1)
                            found = eventFrames[0];

                        return found;
                    }
                }
            }
            catch (Exception except)
            {
                // The error is shown, and execution then moves on to the element block instead of
                // returning.
                DrawingHelper.DisplayErrorMessage(window, null, null, except);
            }

            try
            {
                // The element path mirrors the event frame path. It uses its own settings key,
                // "GeneralElementPage", and RootElement as the search root.
                AFElement element = baseElement as AFElement;
                if (element != null)
                {
                    AFElementCriteria elementCriteria = new AFElementCriteria(null, true);
                    elementCriteria.RestoreCriteria("GeneralElementPage");
                    elementCriteria.RootElement = element;
                    elementCriteria.TransientRoot = element.GetPath(element.Database);
                    elementCriteria.IsTransientRoot = true;

                    AFNamedCollectionList<AFElement> elements = null;
                    // FindElements gets setCriteria true and the single-selection flags in the
                    // same leading positions as the event frame call, and the out list carries the
                    // chosen elements.
                    if (FindElements(window, element.Database, ref elementCriteria, true, false, false, false, out elements, false, false, string.Empty, string.Empty, false, false, false) == DialogResult.OK)
                    {
                        if (elementCriteria != null)
                            elementCriteria.SaveCriteria("GeneralElementPage");

                        object found = null;
                        // The same rule applies: one element is returned as is, and any other
                        // count gives null.
                        if (elements != null && elements.Count == 1)
                            found = elements[0];

                        return found;
                    }
                }
            }
            catch (Exception except)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, except);
            }

            // Reached for base element types neither block handles, for a cancelled dialog, and
            // after a reported error.
            return null;
        }

        #endregion

        #region Model Methods

        /// <summary>
        /// Displays the model connections of the specified element.
        /// </summary>
        /// <param name="window">The owner's window.</param>
        /// <param name="element">The element whose connections are shown.</param>
        /// <param name="afContext">The context object.</param>
        /// <param name="bReadOnly">Indicates whether the dialog is read only.</param>
        public static void ShowConnections(IWin32Window window, AFElement element, object afContext, bool bReadOnly)
        {
            // Declared outside the try block so the finally block can dispose it even when
            // ShowDialog throws.
            ElementConnectionsDialog connectionsDlg = null;

            try
            {
                // The parent models are used only to decide whether the element belongs to any
                // model. The list itself is not passed to the dialog.
                AFNamedCollectionList<AFModel> models = AFHelper.GetAllTheModelParents(element, 10);
                // contextModel is null when the context object is not a model, and that null is
                // handed to the dialog as its model.
                AFModel contextModel = afContext as AFModel;

                // With no parent models, a message box is shown and no dialog is created. Its
                // caption reuses the ShowModelConnections menu text.
                if (models == null || models.Count <= 0)
                {
                    MessageBox.Show(window, Resources.MSG_NotInAnyModels, AFMenu.GetMenuText(AFMenu.MenuCommand.ShowModelConnections, true));
                    return;
                }

                connectionsDlg = new ElementConnectionsDialog();
                connectionsDlg.ReadOnly = bReadOnly;
                connectionsDlg.AFElement = element;
                connectionsDlg.AFModel = contextModel;
                connectionsDlg.AFContext = afContext;
                // The dialog is shown modally, and the finally block disposes it once it closes.
                connectionsDlg.ShowDialog(window);
            }
            catch (Exception except)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, except);
            }
            finally
            {
                if (connectionsDlg != null)
                {
                    connectionsDlg.Dispose();
                    connectionsDlg = null;
                }
            }
        }

        /// <summary>
        /// Displays the layers of the specified element.
        /// </summary>
        /// <param name="window">The owner's window.</param>
        /// <param name="element">The element whose layers are shown.</param>
        /// <param name="afContext">The context object.</param>
        /// <param name="bReadOnly">Indicates whether the dialog is read only.</param>
        public static void ShowLayers(IWin32Window window, AFElement element, object afContext, bool bReadOnly)
        {
            // Declared outside the try block so it can be disposed in the finally block on every
            // path.
            LayerSelectionDialog layerDlg = null;

            try
            {
                // Same membership check as ShowConnections but with a different second argument.
                // Only whether the result is empty matters here.
                AFNamedCollectionList<AFModel> models = AFHelper.GetAllTheModelParents(element, 0);

                if (models == null || models.Count <= 0)
                {
                    // The message box caption is the display string for the Layer identity.
                    MessageBox.Show(window, Resources.MSG_NotInAnyModels, AFHelper.GetIdentityString(AFIdentity.Layer));
                    return;
                }

                // Unlike the connections dialog, this one gets no model or context object, only
                // the read-only flag and the element.
                layerDlg = new LayerSelectionDialog();
                layerDlg.ReadOnly = bReadOnly;
                layerDlg.AFElement = element;
                layerDlg.ShowDialog(window);
            }
            catch (Exception except)
            {
                DrawingHelper.DisplayErrorMessage(window, null, null, except);
            }
            finally
            {
                if (layerDlg != null)
                {
                    layerDlg.Dispose();
                    layerDlg = null;
                }
            }
        }

        #endregion

        #region Search Criteria Methods

        /// <summary>
        /// Displays the PI point search with the specified criteria.
        /// </summary>
        /// <param name="window">The owner's window.</param>
        /// <param name="database">The database.</param>
        /// <param name="criteria">The PI point search criteria.</param>
        /// <param name="bSetCriteria">Indicates whether the criteria is to be set.</param>
        /// <returns>Returns true if any PI points were found.</returns>
        public static bool GetPIPointSearchCriteria(IWin32Window window, AFDatabase database, ref PIPointCriteria criteria, bool bSetCriteria)
        {
            // With no criteria and no request to set them there is nothing to search, so false is
            // returned at once.
            if (criteria == null && !bSetCriteria)
                return false;

            bool found = false;

            try
            {
                // Only non-null criteria start a search. Null criteria with bSetCriteria true
                // yield false without showing anything. The criteria reference is never
                // reassigned, so the ref argument comes back unchanged.
                if (criteria != null)
                {
                    List<PIPoint> points = FindPIPoints(window, null, true, false, true, criteria);
                    // True means at least one point came back. A null or empty list gives false.
                    found = points != null && points.Count > 0;
                }
            }
            catch (Exception)
            {
            }

            // Any exception from the search is swallowed above, which leaves found false.
            return found;
        }

        /// <summary>
        /// Displays an attribute search dialog and returns the search criteria.
        /// </summary>
        /// <param name="window">The owner's window.</param>
        /// <param name="database">The database to search.</param>
        /// <param name="criteria">The attribute search criteria.</param>
        /// <param name="bSetCriteria">Indicates whether the criteria is to be set in the dialog.</param>
        /// <returns>Returns true if the user confirmed the dialog.</returns>
        public static bool GetAttributeSearchCriteria(IWin32Window window, AFDatabase database, ref AFAttributeCriteria criteria, bool bSetCriteria)
        {
            // Same early exit as the PI point variant: null criteria with bSetCriteria false
            // returns false without a dialog.
            if (criteria == null && !bSetCriteria)
                return false;

            // searchForm holds whichever of the three dialogs was created, so the single finally
            // block can dispose it.
            Form searchForm = null;
            bool confirmed = false;

            try
            {
                // Dialogs are chosen in a fixed order. The element attribute dialog opens when the
                // caller is not supplying criteria or the criteria have ElementCriteria. Otherwise
                // the event frame dialog is tried, then the transfer dialog. With bSetCriteria
                // true and only TransferCriteria set, the transfer dialog opens. If none of the
                // three is set, no dialog opens and false is returned.
                if (!bSetCriteria || (criteria != null && criteria.ElementCriteria != null))
                {
                    AttributeSearchDialog attributeDlg = new AttributeSearchDialog();
                    searchForm = attributeDlg;
                    attributeDlg.Database = database;
                    // The criteria are handed to the dialog only when bSetCriteria is true.
                    // Otherwise the dialog starts from its own defaults, even though criteria is
                    // non-null at this point.
                    if (bSetCriteria)
                        attributeDlg.AFAttributeCriteria = criteria;

                    // With a database given, the PI system and database pickers are disabled, so
                    // the search stays inside that database.
                    if (database != null)
                    {
                        attributeDlg.EnablePISystem = false;
                        attributeDlg.EnableDatabase = false;
                    }

                    // The cast binds the call to AFFormBase's ShowDialog taking only the owner,
                    // rather than any same-named method declared on the dialog type.
                    if (((AFFormBase)attributeDlg).ShowDialog(window) == DialogResult.OK)
                    {
                        // On OK, the caller's reference is replaced by the dialog's criteria. The
                        // dialog's attribute list and SearchDone flag are then attached to it, so
                        // the criteria carry the results back.
                        criteria = attributeDlg.AFAttributeCriteria;
                        criteria.SetReturnedListFromSearchDialog(attributeDlg.Attributes, attributeDlg.SearchDone);
                        confirmed = true;
                    }
                }
                else if (criteria != null && criteria.EventFrameCriteria != null)
                {
                    // The same steps for criteria whose EventFrameCriteria is set, using the event
                    // frame attribute dialog.
                    EventFrameAttributeSearchDialog eventFrameAttributeDlg = new EventFrameAttributeSearchDialog();
                    searchForm = eventFrameAttributeDlg;
                    eventFrameAttributeDlg.Database = database;
                    if (bSetCriteria)
                        eventFrameAttributeDlg.AFAttributeCriteria = criteria;

                    if (database != null)
                    {
                        eventFrameAttributeDlg.EnablePISystem = false;
                        eventFrameAttributeDlg.EnableDatabase = false;
                    }

                    if (eventFrameAttributeDlg.ShowDialog(window) == DialogResult.OK)
                    {
                        criteria = eventFrameAttributeDlg.AFAttributeCriteria;
                        criteria.SetReturnedListFromSearchDialog(eventFrameAttributeDlg.Attributes, eventFrameAttributeDlg.SearchDone);
                        confirmed = true;
                    }
                }
                else if (criteria != null && criteria.TransferCriteria != null)
                {
                    // The same steps for criteria whose TransferCriteria is set, using the
                    // transfer attribute dialog.
                    TransferAttributeSearchDialog transferAttributeDlg = new TransferAttributeSearchDialog();
                    searchForm = transferAttributeDlg;
                    transferAttributeDlg.Database = database;
                    if (bSetCriteria)
                        transferAttributeDlg.AFAttributeCriteria = criteria;

                    if (database != null)
                    {
                        transferAttributeDlg.EnablePISystem = false;
                        transferAttributeDlg.EnableDatabase = false;
                    }

                    if (transferAttributeDlg.ShowDialog(window) == DialogResult.OK)
                    {
                        criteria = transferAttributeDlg.AFAttributeCriteria;
                        criteria.SetReturnedListFromSearchDialog(transferAttributeDlg.Attributes, transferAttributeDlg.SearchDone);
                        confirmed = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (searchForm != null)
                {
                    searchForm.Dispose();
                    searchForm = null;
                }
            }

            // False on cancel, when no branch matched, or when an exception was swallowed.
            return confirmed;
        }

        /// <summary>
        /// Displays a transfer search dialog and returns the search criteria.
        /// </summary>
        /// <param name="window">The owner's window.</param>
        /// <param name="database">The database to search.</param>
        /// <param name="criteria">The transfer search criteria.</param>
        /// <param name="bSetCriteria">Indicates whether the criteria is to be set in the dialog.</param>
        /// <returns>Returns true if the user confirmed the dialog.</returns>
        public static bool GetTransferSearchCriteria(IWin32Window window, AFDatabase database, ref AFTransferCriteria criteria, bool bSetCriteria)
        {
            // Unlike the attribute and PI point variants, there is no early exit for null
            // criteria. The dialog always opens, and with bSetCriteria false the criteria passed
            // in are ignored.
            TransferSearchDialog transferDlg = null;
            bool confirmed = false;

            try
            {
                transferDlg = new TransferSearchDialog();
                transferDlg.Database = database;
                if (bSetCriteria)
                    transferDlg.TransferCriteria = criteria;

                if (database != null)
                {
                    transferDlg.EnablePISystem = false;
                    transferDlg.EnableDatabase = false;
                }

                // The result list context menu is switched off in this criteria-returning dialog.
                transferDlg.EnableResultListContextMenu = false;

                // This uses the dialog's ShowDialog overload that also receives the database.
                if (transferDlg.ShowDialog(window, database) == DialogResult.OK)
                {
                    // On OK the criteria are replaced by the dialog's, then given the found
                    // transfers and the SearchDone flag.
                    criteria = transferDlg.TransferCriteria;
                    criteria.SetReturnedListFromSearchDialog(transferDlg.Transfers, transferDlg.SearchDone);
                    confirmed = true;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (transferDlg != null)
                {
                    transferDlg.Dispose();
                    transferDlg = null;
                }
            }

            return confirmed;
        }

        #endregion

        #region Password Methods

        /// <summary>
        /// Prompts the user for a password.
        /// </summary>
        /// <param name="window">The owner's window.</param>
        /// <param name="caption">The dialog caption.</param>
        /// <returns>Returns the entered password, or null if the dialog was cancelled.</returns>
        public static string GetPassword(IWin32Window window, string caption)
        {
            // Null stays the result both on cancel and when the dialog throws, so callers cannot
            // tell the two apart.
            string password = null;
            PasswordDialog passwordDlg = null;

            try
            {
                passwordDlg = new PasswordDialog();
                // A null or empty caption keeps the dialog's own title.
                if (!string.IsNullOrEmpty(caption))
                    passwordDlg.Text = caption;

                // The password is read only after OK, before the finally block disposes the
                // dialog.
                if (passwordDlg.ShowDialog(window) == DialogResult.OK)
                    password = passwordDlg.Password;
            }
            catch (Exception)
            {
            }
            finally
            {
                if (passwordDlg != null)
                {
                    passwordDlg.Dispose();
                    passwordDlg = null;
                }
            }

            return password;
        }

        #endregion

        #region Transfer Search Methods

        /// <summary>
        /// Displays a transfer search dialog and returns the selected transfers.
        /// </summary>
        internal static DialogResult FindTransfers(IWin32Window window, AFDatabase database, ref AFTransferCriteria criteria, bool setCriteria, bool multiSelect, bool returnEntireQuery, out AFNamedCollectionList<AFTransfer> transfers)
        {
            // The out list starts empty, so callers always receive a non-null collection, even on
            // cancel or error.
            transfers = new AFNamedCollectionList<AFTransfer>();
            // Cancel is the default, returned when creation or setup throws before the dialog is
            // shown.
            DialogResult result = DialogResult.Cancel;
            TransferSearchDialog transferDlg = null;

            try
            {
                transferDlg = new TransferSearchDialog();
                transferDlg.Database = database;
                if (setCriteria)
                {
                    transferDlg.TransferCriteria = criteria;
                    // ReconcileDatabase runs only when criteria are supplied. It is called on the
                    // criteria read back from the dialog, with the same database given to it.
                    transferDlg.TransferCriteria.ReconcileDatabase(database);
                }

                if (database != null)
                {
                    transferDlg.EnablePISystem = false;
                    transferDlg.EnableDatabase = false;
                }

                // The caller's multiSelect and returnEntireQuery flags pass straight through, and
                // ShowSearch is always turned on here.
                transferDlg.MultiSelect = multiSelect;
                transferDlg.ShowSearch = true;
                transferDlg.ReturnEntireQuery = returnEntireQuery;

                // Same cast as in the attribute dialog, binding to AFFormBase's ShowDialog.
                result = ((AFFormBase)transferDlg).ShowDialog(window);
                if (result == DialogResult.OK)
                {
                    // On OK both the criteria and the transfers come from the dialog. On cancel
                    // the ref criteria stay as passed and the list stays empty.
                    criteria = transferDlg.TransferCriteria;
                    transfers = transferDlg.Transfers;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (transferDlg != null)
                {
                    transferDlg.Dispose();
                    transferDlg = null;
                }
            }

            return result;
        }

        #endregion

        #region Event Frame Search Methods

        /// <summary>
        /// Displays an event frame search dialog and returns the selected event frames.
        /// </summary>
        public static DialogResult FindEventFrames(IWin32Window window, AFDatabase database, ref AFEventFrameCriteria criteria, bool setCriteria, bool multiSelect, bool userMustSelectBeforeLeaving, bool returnEntireQuery, out AFNamedCollectionList<AFEventFrame> eventFrames)
        {
            // The shortest overload passes false for the four query-dialog options, so the plain
            // search dialog is used.
            return FindEventFrames(window, database, ref criteria, setCriteria, multiSelect, userMustSelectBeforeLeaving, returnEntireQuery, out eventFrames, false, false, false, false);
        }

        /// <summary>
        /// Displays an event frame search or query dialog and returns the selected event frames.
        /// </summary>
        public static DialogResult FindEventFrames(IWin32Window window, AFDatabase database, ref AFEventFrameCriteria criteria, bool setCriteria, bool multiSelect, bool userMustSelectBeforeLeaving, bool returnEntireQuery, out AFNamedCollectionList<AFEventFrame> eventFrames, bool useQueryDialog, bool showConnections, bool criteriaInitiallyOpened, bool resultsInitiallyClosed)
        {
            // Adds defaults of no PI system or database selection and a null help file and topic.
            // Null help later causes SetHelp to be skipped.
            return FindEventFrames(window, database, ref criteria, setCriteria, multiSelect, userMustSelectBeforeLeaving, returnEntireQuery, out eventFrames, false, false, null, null, useQueryDialog, showConnections, criteriaInitiallyOpened, resultsInitiallyClosed);
        }

        /// <summary>
        /// Displays an event frame search or query dialog and returns the selected event frames.
        /// </summary>
        public static DialogResult FindEventFrames(IWin32Window window, AFDatabase database, ref AFEventFrameCriteria criteria, bool setCriteria, bool multiSelect, bool userMustSelectBeforeLeaving, bool returnEntireQuery, out AFNamedCollectionList<AFEventFrame> eventFrames, bool allowPISystemSelection, bool allowDBSelection, string helpFile, string helpTopic, bool useQueryDialog, bool showConnections, bool criteriaInitiallyOpened, bool resultsInitiallyClosed)
        {
            // Adds the final default, enabling the result list context menu.
            return FindEventFrames(window, database, ref criteria, setCriteria, multiSelect, userMustSelectBeforeLeaving, returnEntireQuery, out eventFrames, allowPISystemSelection, allowDBSelection, helpFile, helpTopic, useQueryDialog, showConnections, criteriaInitiallyOpened, resultsInitiallyClosed, true);
        }

        /// <summary>
        /// Displays an event frame search or query dialog and returns the selected event frames.
        /// </summary>
        public static DialogResult FindEventFrames(IWin32Window window, AFDatabase database, ref AFEventFrameCriteria criteria, bool setCriteria, bool multiSelect, bool userMustSelectBeforeLeaving, bool returnEntireQuery, out AFNamedCollectionList<AFEventFrame> eventFrames, bool allowPISystemSelection, bool allowDBSelection, string helpFile, string helpTopic, bool useQueryDialog, bool showConnections, bool criteriaInitiallyOpened, bool resultsInitiallyClosed, bool enableListMenu)
        {
            // Same empty-list and Cancel defaults as FindTransfers, so the out list is never null.
            eventFrames = new AFNamedCollectionList<AFEventFrame>();
            DialogResult result = DialogResult.Cancel;

            // useQueryDialog chooses between two dialogs set up almost alike. The search dialog
            // gets ShowSearch. The query dialog gets ShowConnections, CriteriaInitiallyOpened and
            // ResultsInitiallyClosed, which the search path ignores.
            if (!useQueryDialog)
            {
                EventFrameSearchDialog searchDlg = null;

                try
                {
                    searchDlg = new EventFrameSearchDialog();
                    // Help is set only when both the file and the topic are non-empty. Null and
                    // empty strings both skip it.
                    if (!string.IsNullOrEmpty(helpFile) && !string.IsNullOrEmpty(helpTopic))
                        searchDlg.SetHelp(helpFile, helpTopic);

                    // The dialog always receives the database, even when setCriteria is false.
                    searchDlg.Database = database;
                    if (setCriteria)
                    {
                        searchDlg.EventFrameCriteria = criteria;
                        // ReconcileDatabase is applied to the criteria read back from the dialog,
                        // using the same database.
                        searchDlg.EventFrameCriteria.ReconcileDatabase(database);
                    }

                    // allowPISystemSelection and allowDBSelection take effect only when a database
                    // is given. With a null database, the dialog's own picker defaults remain.
                    if (database != null)
                    {
                        searchDlg.EnablePISystem = allowPISystemSelection;
                        searchDlg.EnableDatabase = allowDBSelection;
                    }

                    searchDlg.MultiSelect = multiSelect;
                    searchDlg.ShowSearch = true;
                    searchDlg.ReturnEntireQuery = returnEntireQuery;
                    searchDlg.UserMustSelectBeforeLeaving = userMustSelectBeforeLeaving;
                    searchDlg.EnableResultListContextMenu = enableListMenu;

                    // Shown through AFFormBase's ShowDialog with the owner only.
                    result = ((AFFormBase)searchDlg).ShowDialog(window);
                    if (result == DialogResult.OK)
                    {
                        // On OK both outputs come from the dialog. On cancel or error, criteria
                        // stay as passed and eventFrames stays the empty list.
                        criteria = searchDlg.EventFrameCriteria;
                        eventFrames = searchDlg.EventFrames;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (searchDlg != null)
                    {
                        searchDlg.Dispose();
                        searchDlg = null;
                    }
                }

                // The search-dialog path ends here. Everything below is the query-dialog path.
                return result;
            }

            EventFrameQueryDialog queryDlg = null;

            try
            {
                queryDlg = new EventFrameQueryDialog();
                queryDlg.Database = database;
                // Here the database is assigned before help is set, the reverse of the search
                // path. The help rule is the same.
                if (!string.IsNullOrEmpty(helpFile) && !string.IsNullOrEmpty(helpTopic))
                    queryDlg.SetHelp(helpFile, helpTopic);

                if (setCriteria)
                {
                    queryDlg.EventFrameCriteria = criteria;
                    queryDlg.EventFrameCriteria.ReconcileDatabase(database);
                }

                if (database != null)
                {
                    queryDlg.EnablePISystem = allowPISystemSelection;
                    queryDlg.EnableDatabase = allowDBSelection;
                }

                // The query dialog gets no ShowSearch setting. Its extra layout options follow
                // below.
                queryDlg.MultiSelect = multiSelect;
                queryDlg.ReturnEntireQuery = returnEntireQuery;
                queryDlg.UserMustSelectBeforeLeaving = userMustSelectBeforeLeaving;
                queryDlg.ShowConnections = showConnections;
                queryDlg.CriteriaInitiallyOpened = criteriaInitiallyOpened;
                queryDlg.ResultsInitiallyClosed = resultsInitiallyClosed;
                queryDlg.EnableResultListContextMenu = enableListMenu;

                // Same modal call and result handling as the search path.
                result = ((AFFormBase)queryDlg).ShowDialog(window);
                if (result == DialogResult.OK)
                {
                    criteria = queryDlg.EventFrameCriteria;
                    eventFrames = queryDlg.EventFrames;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (queryDlg != null)
                {
                    queryDlg.Dispose();
                    queryDlg = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Displays an event frame search or query dialog and returns the selected event frames and the search object.
        /// </summary>
        public static DialogResult FindEventFrames(IWin32Window window, AFDatabase database, ref AFEventFrameCriteria criteria, bool setCriteria, bool multiSelect, bool userMustSelectBeforeLeaving, bool returnEntireQuery, out AFNamedCollectionList<AFEventFrame> eventFrames, out AFEventFrameSearch eventFrameSearchObject, bool allowPISystemSelection, bool allowDBSelection, string helpFile, string helpTopic, bool useQueryDialog, bool showConnections, bool criteriaInitiallyOpened, bool resultsInitiallyClosed, bool enableListMenu)
        {
            // Matches the previous overload step for step. In addition, it can return the query
            // dialog's search object.
            eventFrames = new AFNamedCollectionList<AFEventFrame>();
            // The search object starts null and stays null on cancel and on errors. It also stays
            // null whenever the search dialog is used, since only the query dialog is asked for
            // it.
            eventFrameSearchObject = null;
            DialogResult result = DialogResult.Cancel;

            if (!useQueryDialog)
            {
                EventFrameSearchDialog searchDlg = null;

                try
                {
                    searchDlg = new EventFrameSearchDialog();
                    if (!string.IsNullOrEmpty(helpFile) && !string.IsNullOrEmpty(helpTopic))
                        searchDlg.SetHelp(helpFile, helpTopic);

                    searchDlg.Database = database;
                    if (setCriteria)
                    {
                        searchDlg.EventFrameCriteria = criteria;
                        searchDlg.EventFrameCriteria.ReconcileDatabase(database);
                    }

                    if (database != null)
                    {
                        searchDlg.EnablePISystem = allowPISystemSelection;
                        searchDlg.EnableDatabase = allowDBSelection;
                    }

                    searchDlg.MultiSelect = multiSelect;
                    searchDlg.ShowSearch = true;
                    searchDlg.ReturnEntireQuery = returnEntireQuery;
                    searchDlg.UserMustSelectBeforeLeaving = userMustSelectBeforeLeaving;
                    searchDlg.EnableResultListContextMenu = enableListMenu;

                    result = ((AFFormBase)searchDlg).ShowDialog(window);
                    if (result == DialogResult.OK)
                    {
                        criteria = searchDlg.EventFrameCriteria;
                        eventFrames = searchDlg.EventFrames;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (searchDlg != null)
                    {
                        searchDlg.Dispose();
                        searchDlg = null;
                    }
                }

                return result;
            }

            EventFrameQueryDialog queryDlg = null;

            try
            {
                queryDlg = new EventFrameQueryDialog();
                queryDlg.Database = database;
                if (!string.IsNullOrEmpty(helpFile) && !string.IsNullOrEmpty(helpTopic))
                    queryDlg.SetHelp(helpFile, helpTopic);

                if (setCriteria)
                {
                    queryDlg.EventFrameCriteria = criteria;
                    queryDlg.EventFrameCriteria.ReconcileDatabase(database);
                }

                if (database != null)
                {
                    queryDlg.EnablePISystem = allowPISystemSelection;
                    queryDlg.EnableDatabase = allowDBSelection;
                }

                queryDlg.MultiSelect = multiSelect;
                queryDlg.ReturnEntireQuery = returnEntireQuery;
                queryDlg.UserMustSelectBeforeLeaving = userMustSelectBeforeLeaving;
                queryDlg.ShowConnections = showConnections;
                queryDlg.CriteriaInitiallyOpened = criteriaInitiallyOpened;
                queryDlg.ResultsInitiallyClosed = resultsInitiallyClosed;
                queryDlg.EnableResultListContextMenu = enableListMenu;
                // This is the only setting beyond the previous overload. It asks the query dialog
                // to keep its search object so it can be read after OK.
                queryDlg.ReturnSearchObject = true;

                result = ((AFFormBase)queryDlg).ShowDialog(window);
                if (result == DialogResult.OK)
                {
                    criteria = queryDlg.EventFrameCriteria;
                    eventFrames = queryDlg.EventFrames;
                    // Read only on OK, together with the criteria and the frames.
                    eventFrameSearchObject = queryDlg.EventFrameSearchObject;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (queryDlg != null)
                {
                    queryDlg.Dispose();
                    queryDlg = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Displays an event frame search dialog and returns the search criteria.
        /// </summary>
        public static bool GetEventFrameSearchCriteria(IWin32Window window, AFDatabase database, ref AFEventFrameCriteria criteria, bool setCriteria)
        {
            // Defaults to the search dialog by passing false for all four query options.
            return GetEventFrameSearchCriteria(window, database, ref criteria, setCriteria, false, false, false, false);
        }

        /// <summary>
        /// Displays an event frame search or query dialog and returns the search criteria.
        /// </summary>
        public static bool GetEventFrameSearchCriteria(IWin32Window window, AFDatabase database, ref AFEventFrameCriteria criteria, bool setCriteria, bool useQueryDialog, bool showConnections, bool criteriaInitiallyOpened, bool resultsInitiallyClosed)
        {
            // Becomes true only after an OK in whichever dialog is used. Exceptions are swallowed,
            // which leaves it false.
            bool confirmed = false;

            if (!useQueryDialog)
            {
                EventFrameSearchDialog searchDlg = null;

                try
                {
                    searchDlg = new EventFrameSearchDialog();
                    searchDlg.Database = database;
                    if (setCriteria)
                    {
                        searchDlg.EventFrameCriteria = criteria;
                        searchDlg.EventFrameCriteria.ReconcileDatabase(database);
                    }

                    if (database != null)
                    {
                        searchDlg.EnablePISystem = false;
                        searchDlg.EnableDatabase = false;
                    }

                    // The overload taking the database is used here. Unlike FindEventFrames, this
                    // path sets no MultiSelect, ReturnEntireQuery or context menu flag, so the
                    // dialog defaults apply.
                    if (searchDlg.ShowDialog(window, database) == DialogResult.OK)
                    {
                        criteria = searchDlg.EventFrameCriteria;
                        // On OK the replaced criteria are given the dialog's event frames and
                        // SearchDone flag.
                        criteria.SetReturnedListFromSearchDialog(searchDlg.EventFrames, searchDlg.SearchDone);
                        confirmed = true;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (searchDlg != null)
                    {
                        searchDlg.Dispose();
                        searchDlg = null;
                    }
                }

                return confirmed;
            }

            // Query-dialog path, used when useQueryDialog is true.
            EventFrameQueryDialog queryDlg = null;

            try
            {
                queryDlg = new EventFrameQueryDialog();
                queryDlg.Database = database;
                if (setCriteria)
                {
                    queryDlg.EventFrameCriteria = criteria;
                    queryDlg.EventFrameCriteria.ReconcileDatabase(database);
                }

                if (database != null)
                {
                    queryDlg.EnablePISystem = false;
                    queryDlg.EnableDatabase = false;
                }

                queryDlg.ShowConnections = showConnections;
                queryDlg.CriteriaInitiallyOpened = criteriaInitiallyOpened;
                queryDlg.ResultsInitiallyClosed = resultsInitiallyClosed;
                // The query path turns the context menu off. The search path above leaves it at
                // the dialog default.
                queryDlg.EnableResultListContextMenu = false;

                if (queryDlg.ShowDialog(window, database) == DialogResult.OK)
                {
                    criteria = queryDlg.EventFrameCriteria;
                    // Same result attachment as the search path, here from the query dialog.
                    criteria.SetReturnedListFromSearchDialog(queryDlg.EventFrames, queryDlg.SearchDone);
                    confirmed = true;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (queryDlg != null)
                {
                    queryDlg.Dispose();
                    queryDlg = null;
                }
            }

            return confirmed;
        }

        #endregion

        #region Element Search Methods

        /// <summary>
        /// Displays an element query dialog and returns the search criteria.
        /// </summary>
        public static bool GetElementSearchCriteria(IWin32Window window, AFDatabase database, ref AFElementCriteria criteria, bool setCriteria, bool showConnections, bool criteriaInitiallyOpened, bool resultsInitiallyClosed)
        {
            // Always uses the element query dialog; this method has no plain search dialog path.
            bool confirmed = false;
            ElementQueryDialog queryDlg = null;

            try
            {
                queryDlg = new ElementQueryDialog();
                queryDlg.Database = database;
                if (setCriteria)
                {
                    queryDlg.ElementCriteria = criteria;
                    // Criteria are applied and reconciled only when setCriteria is true. Otherwise
                    // the dialog starts from its own defaults.
                    queryDlg.ElementCriteria.ReconcileDatabase(database);
                }

                if (database != null)
                {
                    // With a database given, the PI system and database pickers are disabled.
                    queryDlg.EnablePISystem = false;
                    queryDlg.EnableDatabase = false;
                }

                queryDlg.ShowConnections = showConnections;
                queryDlg.CriteriaInitiallyOpened = criteriaInitiallyOpened;
                queryDlg.ResultsInitiallyClosed = resultsInitiallyClosed;

                // On OK, the caller's criteria are replaced by the dialog's and given the found
                // elements and SearchDone flag. Cancel leaves them unchanged.
                if (queryDlg.ShowDialog(window, database) == DialogResult.OK)
                {
                    criteria = queryDlg.ElementCriteria;
                    criteria.SetReturnedListFromSearchDialog(queryDlg.Elements, queryDlg.SearchDone);
                    confirmed = true;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (queryDlg != null)
                {
                    queryDlg.Dispose();
                    queryDlg = null;
                }
            }

            return confirmed;
        }

        /// <summary>
        /// Displays the full paths of the element relative to the specified parent.
        /// </summary>
        /// <param name="window">The owner's window.</param>
        /// <param name="element">The element whose paths are shown.</param>
        /// <param name="relativeParent">The parent the paths are relative to.</param>
        public static void ShowRelativeFullPaths(IWin32Window window, AFBaseElement element, AFElement relativeParent)
        {
            // Both arguments are required. If either is null, the method returns silently.
            if (element == null || relativeParent == null)
                return;

            string paths = AFHelper.GetRelativePathsString(element, relativeParent);
            // The semicolon-separated list becomes one path per line: "P1;P2" is shown as P1 on
            // the first line and P2 on the second.
            paths = paths.Replace(";", "\r\n");

            // The title is formatted with the element's string form in the current culture.
            string title = string.Format(CultureInfo.CurrentCulture, Resources.TITLE_ShowFullPaths, element);

            DrawingHelper.ShowInfoMessage(window, title, null, paths);
        }

        #endregion

        #region Analysis Methods

        /// <summary>
        /// Displays a list of analyses of the specified element.
        /// </summary>
        /// <param name="window">The owner's window.</param>
        /// <param name="element">The element whose analyses are to be found.</param>
        public static AFNamedCollectionList<AFAnalysis> FindAnalyses(IWin32Window window, AFBaseElement element)
        {
            // Delegates to the overload with an out selection and discards the selection,
            // returning only the collection.
            object selection = null;
            return FindAnalyses(window, element, out selection);
        }

        /// <summary>
        /// Displays a list of analyses of the specified template and returns the selection.
        /// </summary>
        /// <param name="window">The owner's window.</param>
        /// <param name="template">The analysis template whose instances are to be found.</param>
        /// <param name="selection">The item selected in the item list.</param>
        public static AFNamedCollectionList<AFAnalysis> FindAnalysesByTemplate(System.Windows.Forms.IWin32Window window, AFAnalysisTemplate template, out object selection)
        {
            // The out selection is set first, so it is assigned on every path, including the early
            // null-template return.
            selection = null;

            // A null template returns null, not an empty collection, and shows nothing.
            if (template == null)
                return null;

            AFNamedCollectionList<AFAnalysis> anaColl = null;
            AFListDlg listDlg = null;

            try
            {
                // The search matches analyses whose Template equals the template's path relative
                // to its own database. The using block disposes the search before any dialog
                // opens.
                using (AFAnalysisSearch analysisSearch = new AFAnalysisSearch(template.Database, string.Empty, new[] { new AFSearchFilterToken(AFSearchFilter.Template, template.GetPath(template.Database), AFSearchOperator.Equal) }))
                {
                    // Sets a five-minute cache timeout on the search object before results are
                    // read.
                    analysisSearch.CacheTimeout = TimeSpan.FromMinutes(5);
                    anaColl = new AFNamedCollectionList<AFAnalysis>(template);

                    // Results are read one at a time, so the loop can stop early without reading
                    // the rest.
                    foreach (AFAnalysis afAnalysis in analysisSearch.FindObjects())
                    {
                        // Each analysis is added before the cap is checked. With a
                        // MaximumQueryCount of 500, the loop ends holding exactly 500. A cap of
                        // zero or less still keeps one item.
                        anaColl.Add(afAnalysis);

                        // We don't want to return too large a result set
                        if (anaColl.Count >= UserSettings.MaximumQueryCount)
                            break;
                    }
                }

                // An empty result shows a message titled with the template name and no list
                // dialog. The empty, non-null collection is then returned.
                if (anaColl.Count <= 0)
                {
                    string title = string.Format(CultureInfo.CurrentCulture, Resources.TITLE_FindAnalyses, template.Name);
                    MessageBox.Show(window, Resources.MSG_NoAnalysesFound, title);
                }
                else
                {
                    // The list dialog is read-only with its OK button hidden. The selection is
                    // taken only if the dialog still closes with OK.
                    listDlg = new AFListDlg();
                    listDlg.ShowOK = false;
                    listDlg.ViewControl.ReadOnly = true;
                    listDlg.AFSetObject(anaColl, template, null, null);

                    if (listDlg.ShowDialog(window) == DialogResult.OK)
                        selection = listDlg.AFSelection;
                }
            }
            catch (Exception except)
            {
                // After an error, the partly filled collection is returned, or null if the failure
                // came before the collection was created.
                DrawingHelper.DisplayErrorMessage(window, null, null, except);
            }
            finally
            {
                if (listDlg != null)
                {
                    listDlg.Dispose();
                    listDlg = null;
                }
            }

            // The collection is returned whether or not the user selected anything; any selection
            // goes out through selection.
            return anaColl;
        }

        #endregion
    }
}
