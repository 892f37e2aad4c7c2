using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Collective;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.PI;
using OSIsoft.AF.UI.Collective;
using OSIsoft.AF.UI.Dialog;
using OSIsoft.AF.UI.Win32;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// This class provides methods to perform AF operations.
    /// </summary>
    public static partial class AFOperations
    {
        #region Public Methods

        /// <summary>
        /// This <see cref="AFOperations"/> method displays a dialog used to select AF objects.
        /// </summary>
        /// <param name="window">The owning window for the dialog.</param>
        /// <param name="database">The initial database to use when selecting items elsewhere.</param>
        /// <param name="itemIdentity">The identity of the items to select.</param>
        /// <param name="context">
        /// The context containing information useful for selecting a collection.
        /// </param>
        /// <param name="preferListView">
        /// True if searches should initially display as a list view instead of a tree view.
        /// </param>
        /// <param name="preferShowPaths">
        /// True if the search items should display their item paths.
        /// </param>
        /// <param name="selections">The items selected from the collection.</param>
        /// <param name="searchRegistryName">
        /// When specified, the name under which the search settings of the dialog are stored.
        /// </param>
        /// <param name="helpFile">The help file name.</param>
        /// <param name="helpTopic">The help topic.</param>
        /// <returns>True if the user did not cancel the selection.</returns>
        public static bool ShowCollectionPickerDialog(IWin32Window window, AFDatabase database, AFIdentity itemIdentity, object context,
            bool preferListView, bool preferShowPaths, out IList selections, string searchRegistryName, string helpFile, string helpTopic)
        {
            // The out value stays null on every path except an OK result from the dialog.
            selections = null;
            // Without a database the picker can only work for enumeration sets, the two shared
            // security identity kinds, or when the context is a PIServer; every other identity
            // returns false before any dialog is built.
            if (itemIdentity == AFIdentity.Undefined ||
                (database == null
                    && itemIdentity != AFIdentity.EnumerationSet
                    && itemIdentity != AFIdentity.SecurityIdentitySharedDB
                    && itemIdentity != AFIdentity.SecurityIdentitySharedPI
                    && !(context is PIServer)))
            {
                return false;
            }

            // Any exception from building or showing the dialog is swallowed, so a failure looks
            // the same to the caller as a cancel: false with null selections.
            bool bOK = false;
            try
            {
                // The wait cursor covers the dialog setup; the finally block always restores it,
                // even when an exception is swallowed.
                User32.ShowWaitCursor(window, true);
                using (var dialog = new ListPickerDialog())
                {
                    // Help is only attached when both the file and the topic are given; one
                    // without the other is ignored.
                    if (!string.IsNullOrEmpty(helpFile) && !string.IsNullOrEmpty(helpTopic))
                    {
                        dialog.SetHelp(helpFile, helpTopic);
                    }

                    dialog.Database = database;
                    dialog.AFIdentity = itemIdentity;
                    // Multi-select is always on here, so the result is returned as a list even
                    // when only one item is picked.
                    dialog.MultiSelect = true;
                    dialog.PreferListView = preferListView;
                    dialog.PreferShowPaths = preferShowPaths;
                    dialog.Context = context;
                    dialog.SearchRegistryName = searchRegistryName;

                    bOK = dialog.ShowDialog(window) == DialogResult.OK;
                    if (bOK)
                    {
                        selections = dialog.SelectionList;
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
            return bOK;
        }

        /// <summary>
        /// Displays the Advanced Collective Options dialog.
        /// </summary>
        /// <param name="window">The owning window for the dialog.</param>
        /// <param name="collective">The collective.</param>
        /// <returns>True if the user did not cancel the dialog.</returns>
        public static bool ShowAdvancedCollectiveOptionsDialog(IWin32Window window, AFCollective collective)
        {
            // A null collective returns false without showing anything, unlike AddSecondaries,
            // which throws for the same input.
            if (collective == null) { return false; }
            bool bOK = false;

            AdvancedCollectiveOptionsDialog dialog = null;
            try
            {
                dialog = new AdvancedCollectiveOptionsDialog();
                dialog.Collective = collective;
                bOK = dialog.ShowDialog(window) == DialogResult.OK;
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
            return bOK;
        }

        /// <summary>
        /// Determines whether a collective can be created.
        /// </summary>
        /// <param name="window">The owning window for the dialog.</param>
        /// <param name="system">The system for which to perform the test.</param>
        /// <param name="message">If validation errors occur, the errors found.</param>
        /// <returns>True if it is permissible to create a collective.</returns>
        public static bool CanCreateCollective(IWin32Window window, PISystem system, out string message)
        {
            message = string.Empty;
            if (system == null) { return false; }

            // The system fills the message for warnings and errors; any status other than Success,
            // Warning or Error falls through to false with no prompt.
            AFErrorStatus errorStatus = system.CanCreateCollective(out message);
            if (errorStatus == AFErrorStatus.Success)
            { // No reason for displaying dialog, everything passes validation
                return true;
            }
            else if (errorStatus == AFErrorStatus.Warning)
            {
                // Let the user decide whether to proceed
                string msg = string.Format(CultureInfo.CurrentCulture, Properties.Resources.MSG_DoWishToContinue, message);
                if (MessageBox.Show(window, msg, Properties.Resources.CAPTION_CreateCollective, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    return true;
                }
            }
            else if (errorStatus == AFErrorStatus.Error)
            { // Something is wrong, let the user know and fail
                MessageBox.Show(window, message, Properties.Resources.CAPTION_CreateCollective, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // Reached when the user answers No to a warning, or for any unrecognised status.
            return false;
        }

        /// <summary>
        /// Creates a collective based on a primary <see cref="PISystem"/>.
        /// </summary>
        /// <param name="window">The owning window for the dialog.</param>
        /// <param name="system">The primary system of the collective to be created</param>
        /// <param name="list">The <see cref="PISystem"/>s which are part of the newly created collective.</param>
        /// <returns>True if the user completed the operation.</returns>
        public static bool CreateCollective(IWin32Window window, PISystem system, out AFNamedCollectionList<PISystem> list)
        {
            list = null;

            bool bOK = false;
            AddCollectiveWizard wizard = null;
            try
            {
                string message;
                // A null system skips the validation and goes straight to the wizard, so the check
                // and its prompts only apply when a primary is given.
                if (system != null && !CanCreateCollective(window, system, out message)) { return false; }
                wizard = new AddCollectiveWizard();
                wizard.PISystem = system;
                bOK = wizard.ShowDialog(window) == DialogResult.OK;
                if (bOK)
                {
                    // The secondaries are only read after an OK result; a cancel or a swallowed
                    // exception leaves the list null.
                    list = wizard.Secondaries;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (wizard != null)
                {
                    wizard.Dispose();
                    wizard = null;
                }
            }
            return bOK;
        }

        /// <summary>
        /// Adds secondaries to a collective.
        /// </summary>
        /// <param name="window">The owning window for the dialog.</param>
        /// <param name="collective">The collective to which to add secondaries.</param>
        /// <param name="initialSecondary">The initial <see cref="PISystem"/> to display.</param>
        /// <param name="list">The <see cref="PISystem"/>s added to the collective.</param>
        /// <returns>True if the user completed the operation.</returns>
        public static bool AddSecondaries(IWin32Window window, AFCollective collective, PISystem initialSecondary, out AFNamedCollectionList<PISystem> list)
        {
            list = null;
            // The out list is set to null before this throws, as the language requires of an out
            // parameter.
            if (collective == null) { throw new ArgumentNullException("collective"); }
            bool bOK = false;
            AddSecondariesWizard wizard = null;
            try
            {
                wizard = new AddSecondariesWizard();
                wizard.Collective = collective;
                wizard.InitialSecondary = initialSecondary;
                bOK = wizard.ShowDialog(window) == DialogResult.OK;
                if (bOK)
                {
                    list = wizard.Secondaries;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (wizard != null)
                {
                    wizard.Dispose();
                    wizard = null;
                }
            }
            return bOK;
        }

        /// <summary>
        /// Selects a plug-in for use as a data reference for the specified rule type.
        /// </summary>
        /// <param name="window">The owning window for the dialog.</param>
        /// <param name="system">The system containing the plug-ins from which to select.</param>
        /// <param name="ruleType">The rule type of the plug-in to select.</param>
        /// <returns>The selected plug-in.</returns>
        public static AFObject SelectPlugIn(IWin32Window window, PISystem system, AFUIRuleType ruleType)
        {
            // A null system returns null without showing the dialog, the same result as a cancel.
            if (system == null) { return null; }
            AFObject chosenPlugIn = null;
            SelectPlugInDialog dialog = null;
            try
            {
                dialog = new SelectPlugInDialog();
                dialog.PISystem = system;
                dialog.RuleType = ruleType;
                if (dialog.ShowDialog(window) == DialogResult.OK)
                {
                    chosenPlugIn = dialog.ChosenPlugIn;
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
            return chosenPlugIn;
        }

        /// <summary>
        /// Creates a new element in a collection.
        /// </summary>
        /// <param name="elements">The sub elements collection of an element.</param>
        public static void AddElement(AFElements elements)
        {
            if (elements == null) { return; }
            // The dialog is built from the default element reference type held by this class.
            AddElementDialog dlg = new AddElementDialog(elements, DefaultElementReferenceType);
            try
            {
                dlg.ShowDialog();
            }
            finally
            {
                dlg.Dispose();
            }
            // LastOperation is stamped whether the user accepted or cancelled, because the dialog
            // result is not checked.
            LastOperation = DateTime.UtcNow;
        }

        /// <summary>
        /// Creates a new event frame in a collection.
        /// </summary>
        /// <param name="eventFrames">The event frames captures of one element or event frame referencing event.</param>
        public static void AddEventFrame(AFEventFrames eventFrames)
        {
            if (eventFrames == null) { return; }
            AddEventFrameDialog dlg = new AddEventFrameDialog(eventFrames, DefaultEventFrameReferenceType);
            try
            {
                dlg.ShowDialog();
            }
            finally
            {
                dlg.Dispose();
            }
            LastOperation = DateTime.UtcNow;
        }

        /// <summary>
        /// Creates a new event frame in a database.
        /// </summary>
        /// <param name="database">The database in which to insert a new event frame.</param>
        public static void AddEventFrame(AFDatabase database)
        {
            if (database == null) { return; }
            // Adding from a database uses the constructor without a reference type, unlike the
            // collection overload above.
            AddEventFrameDialog dlg = new AddEventFrameDialog(database);
            try
            {
                dlg.ShowDialog();
            }
            finally
            {
                dlg.Dispose();
            }
            LastOperation = DateTime.UtcNow;
        }

        /// <summary>
        /// Sets the maximum query size.
        /// </summary>
        /// <param name="window">The owning window for the dialog.</param>
        public static void SetMaximumQuerySize(IWin32Window window)
        {
            SetMaximumQuerySizeDialog dlg = null;
            try
            {
                dlg = new SetMaximumQuerySizeDialog();
                dlg.ShowDialog(window);
            }
            finally
            {
                if (dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }
            }
            LastOperation = DateTime.UtcNow;
        }

        /// <summary>
        /// Sets the maximum tree branch page size.
        /// </summary>
        /// <param name="window">The owning window for the dialog.</param>
        /// <returns>True if the maximum tree branch page size was actually changed</returns>
        public static bool SetMaximumPageSize(IWin32Window window)
        {
            SetMaximumPageSizeDialog dlg = null;
            bool bChanged = false;
            try
            {
                // The size is read before the dialog opens because the dialog itself writes
                // UserSettings; comparing before and after is the only way this method learns of a
                // change.
                int originalSize = UserSettings.MaximumTreeBranchPageSize;
                dlg = new SetMaximumPageSizeDialog();
                dlg.ShowDialog(window);
                // Accepting the dialog without changing the value counts as no change, so a caller
                // can skip refreshing trees.
                if (originalSize != UserSettings.MaximumTreeBranchPageSize)
                {
                    bChanged = true;
                }
            }
            finally
            {
                if (dlg != null)
                {
                    dlg.Dispose();
                    dlg = null;
                }
            }
            // There is no catch here, so an exception escapes to the caller after the finally
            // disposes the dialog, and LastOperation is then not stamped.
            LastOperation = DateTime.UtcNow;
            return bChanged;
        }

        /// <summary>
        /// Determines whether or not the specified command is a new command.
        /// </summary>
        /// <param name="command">The command in question.</param>
        /// <returns>True if the command is a new command.</returns>
        public static bool IsNewCommand(AFMenu.MenuCommand command)
        {
            // Every creation command, including AddElement and the NewChild variants, must be
            // listed; a command missing from this list is treated as not new.
            bool bNew;
            switch (command)
            {
                case AFMenu.MenuCommand.New:
                case AFMenu.MenuCommand.NewPISystem:
                case AFMenu.MenuCommand.NewDatabase:
                case AFMenu.MenuCommand.NewElement:
                case AFMenu.MenuCommand.NewAttribute:
                case AFMenu.MenuCommand.NewAttributeTemplate:
                case AFMenu.MenuCommand.NewCategory:
                case AFMenu.MenuCommand.NewElementTemplate:
                case AFMenu.MenuCommand.NewEnumerationSet:
                case AFMenu.MenuCommand.NewEnumerationValue:
                case AFMenu.MenuCommand.NewReferenceType:
                case AFMenu.MenuCommand.NewTable:
                case AFMenu.MenuCommand.NewTransfer:
                case AFMenu.MenuCommand.NewTransferSearch:
                case AFMenu.MenuCommand.NewView:
                case AFMenu.MenuCommand.NewLayer:
                case AFMenu.MenuCommand.NewModel:
                case AFMenu.MenuCommand.NewAnalysis:
                case AFMenu.MenuCommand.NewAnalysisRule:
                case AFMenu.MenuCommand.NewConnection:
                case AFMenu.MenuCommand.NewPort:
                case AFMenu.MenuCommand.NewCase:
                case AFMenu.MenuCommand.NewResult:
                case AFMenu.MenuCommand.NewAdjustment:
                case AFMenu.MenuCommand.NewUOMClass:
                case AFMenu.MenuCommand.NewUOM:
                case AFMenu.MenuCommand.NewUOMBaseClass:
                case AFMenu.MenuCommand.NewBatch:
                case AFMenu.MenuCommand.NewCampaign:
                case AFMenu.MenuCommand.NewSubBatch:
                case AFMenu.MenuCommand.NewUnitBatch:
                case AFMenu.MenuCommand.NewUnit:
                case AFMenu.MenuCommand.AddElement:
                case AFMenu.MenuCommand.NewEventFrame:
                case AFMenu.MenuCommand.NewSecurityIdentity:
                case AFMenu.MenuCommand.NewSecurityMapping:
                case AFMenu.MenuCommand.NewChildElement:
                case AFMenu.MenuCommand.NewChildAttribute:
                case AFMenu.MenuCommand.NewChildAttributeTemplate:
                case AFMenu.MenuCommand.NewDerivedElementTemplate:
                case AFMenu.MenuCommand.NewChildEnumerationValue:
                case AFMenu.MenuCommand.NewReferencedElementTemplate:
                    bNew = true;
                    break;
                default:
                    bNew = false;
                    break;
            }
            return bNew;
        }

        /// <summary>
        /// Creates a new object in a collection.
        /// </summary>
        /// <param name="window">The owning window for the dialog.</param>
        /// <param name="afobject">The content from which the collection might be extracted.</param>
        /// <param name="afcontext">The context for this operation.</param>
        /// <param name="afpath">A hint of the actual path, only available with certain trees.</param>
        /// <param name="displayProperties">True if the properties dialog should be shown, False if not.</param>
        /// <returns>The newly created item or null if a new item was not created.</returns>
        public static object Insert(IWin32Window window, object afobject, object afcontext, string afpath, bool displayProperties)
        {
            IAFList keys = afobject as IAFList;
            // Lists that pass AFValid go to New with the caller's displayProperties flag; a
            // PISystems collection always shows properties, whatever the caller asked.
            if (AFValid(keys))
            {
                return New(window, keys, null, displayProperties);
            }
            else if (afobject is PISystems)
            {
                return New(window, afobject, null, true);
            }
            return null;
        }

        /// <summary>
        /// Creates a new object in a collection.
        /// </summary>
        /// <param name="window">The owning window for the dialog.</param>
        /// <param name="collection">The underlying collection.</param>
        /// <param name="name">The potential name of the new item.</param>
        /// <param name="displayProperties">True if the properties dialog should be shown, False if not.</param>
        /// <returns>The newly created item or null if a new item was not created.</returns>
        public static object New(IWin32Window window, object collection, string name, bool displayProperties)
        {
            object result = null;
            AFIdentity identity = AFHelper.GetIdentity(collection);
            // Path and search collections name their contents by ItemIdentity, so the switch
            // dispatches on the item kind instead; a list of databases is mapped to
            // DatabasePathsSearches so that it creates a transfer.
            if (identity == AFIdentity.Paths || identity == AFIdentity.Searches)
            {
                IAFList ask = collection as IAFList;
                if (ask != null)
                {
                    identity = ask.ItemIdentity;
                    if (identity == AFIdentity.Database)
                    {
                        identity = AFIdentity.DatabasePathsSearches;
                    }
                }
            }
            switch (identity)
            {
                case AFIdentity.Databases:
                    result = NewDatabase(window, collection as AFDatabases, name, displayProperties);
                    break;
                case AFIdentity.Searches:
                // A path or search collection that is not an IAFList keeps its own identity and
                // lands here, creating nothing.
                case AFIdentity.Paths:
                    break;
                case AFIdentity.Element:
                    // An Element identity only creates a child when the collection is really an
                    // AFElements.
                    if (collection is AFElements)
                    {
                        result = NewElement(window, collection as AFElements, name, null, null, null, displayProperties);
                    }
                    break;
                case AFIdentity.Elements:
                    result = NewElement(window, collection as AFElements, name, null, null, null, displayProperties);
                    break;
                case AFIdentity.AnalysisTemplates:
                    result = NewAnalysisTemplate(window, collection as AFAnalysisTemplates, name, displayProperties);
                    break;
                case AFIdentity.AttributeTemplates:
                    result = NewAttributeTemplate(window, collection as AFAttributeTemplates, name, displayProperties, null);
                    break;
                case AFIdentity.Attributes:
                    result = NewAttribute(window, collection as AFAttributes, name, displayProperties, null);
                    break;
                case AFIdentity.CategoriesAnalysis:
                case AFIdentity.CategoriesAttribute:
                case AFIdentity.CategoriesElement:
                case AFIdentity.CategoriesReferenceType:
                case AFIdentity.CategoriesTable:
                    result = NewCategory(window, collection as AFCategories, displayProperties);
                    break;
                case AFIdentity.NotificationCategories:
                    // Notification categories are only created when the owning system supports
                    // notification rules; otherwise the result stays null.
                    if (AFHelper.GetPISystem(collection).Supports(PISystemFeatures.NotificationRules))
                    {
                        result = NewCategory(window, collection as AFCategories, displayProperties);
                    }
                    break;
                case AFIdentity.Connections:
                    // This direct cast throws InvalidCastException when the collection is not an
                    // AFConnections, rather than yielding null like the as-casts around it.
                    result = MakeConnection(window, ((AFConnections)collection).Model);
                    break;
                case AFIdentity.Systems:
                    result = NewPISystem(window, collection as PISystems, name, displayProperties);
                    break;
                case AFIdentity.ElementTemplates:
                    result = NewElementTemplate(window, collection as AFElementTemplates, name, null, displayProperties);
                    break;
                case AFIdentity.EnumerationSet:
                    result = NewEnumerationValue(window, collection as AFEnumerationSet, name, displayProperties);
                    break;
                case AFIdentity.EnumerationSets:
                    result = NewEnumerationSet(window, collection as AFEnumerationSets, name, displayProperties);
                    break;
                case AFIdentity.Layers:
                    result = NewLayer(window, collection as AFLayers, name, displayProperties);
                    break;
                case AFIdentity.Ports:
                    result = NewPort(window, collection as AFPorts, name, displayProperties);
                    break;
                case AFIdentity.ReferenceTypes:
                    result = NewReferenceType(window, collection as AFReferenceTypes, name, null, null, displayProperties);
                    break;
                case AFIdentity.Tables:
                    result = NewTable(window, collection as AFTables, name, displayProperties);
                    break;
                case AFIdentity.UOMClasses:
                    result = NewUOMClass(window, collection as UOMClasses, name, null, displayProperties);
                    break;
                case AFIdentity.UOMs:
                    result = NewUOM(window, collection as UOMs, name, null, displayProperties);
                    break;
                case AFIdentity.SecurityIdentities:
                    result = NewSecurityIdentity(window, collection as AFSecurityIdentities, name, displayProperties);
                    break;
                case AFIdentity.SecurityMappings:
                    result = NewSecurityMapping(window, collection as AFSecurityMappings, null, name, displayProperties);
                    break;
                case AFIdentity.TableConnections:
                    result = NewTableConnection(window, collection as AFTableConnections, name, displayProperties);
                    break;
                case AFIdentity.EventFrames:
                    AFEventFrames eventFrames = collection as AFEventFrames;
                    if (eventFrames != null)
                    {
                        result = NewEventFrame(window, eventFrames, name, null, null, null, displayProperties);
                    }
                    else if (AFHelper.IsActualEventFrame(collection))
                    {
                        AFEventFrame eventFrame = collection as AFEventFrame;
                        if (eventFrame != null)
                        {
                            result = NewEventFrame(window, eventFrame, name, null, null, null, displayProperties);
                        }
                    }
                    else
                    {
                        AFDatabase database = AFHelper.GetDatabase(collection);
                        if (database != null)
                        {
                            result = NewEventFrame(window, database, name, null, null, null, displayProperties);
                        }
                    }
                    break;
                case AFIdentity.TransferSearch:
                    AFTransferSearch transferSearch = collection as AFTransferSearch;
                    if (transferSearch != null)
                    {
                        // Transfers are created in the search's database, not inside the search
                        // collection itself.
                        result = NewTransfer(window, transferSearch.Database, null, null, null, displayProperties);
                    }
                    break;
                case AFIdentity.DatabasePathsSearches:
                    IAFList keys = collection as IAFList;
                    if (keys != null)
                    {
                        result = NewTransfer(window, keys.Database, null, null, null, displayProperties);
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Create a new PISystem.
        /// </summary>
        /// <param name="systems">The collection of PISystems.</param>
        /// <param name="name">The name of the potential new PISystem.</param>
        /// <param name="displayProperties">True if the properties dialog should be shown, False if not.</param>
        /// <param name="window">The owning window for the dialog.</param>
        /// <returns>The newly created PISystem or null if a new PISystem was not created.</returns>
        public static PISystem NewPISystem(IWin32Window window, PISystems systems, string name, bool displayProperties)
        {
            return NewPISystem(window, systems, name, displayProperties, string.Empty, string.Empty);
        }

        /// <summary>
        /// Create a new PISystem.
        /// </summary>
        /// <param name="systems">The collection of PISystems.</param>
        /// <param name="name">The name of the potential new PISystem.</param>
        /// <param name="displayProperties">True if the properties dialog should be shown, False if not.</param>
        /// <param name="window">The owning window for the dialog.</param>
        /// <param name="helpFile">The help file name.</param>
        /// <param name="helpTopic">The help topic.</param>
        /// <returns>The newly created PISystem or null if a new PISystem was not created.</returns>
        public static PISystem NewPISystem(IWin32Window window, PISystems systems, string name, bool displayProperties, string helpFile, string helpTopic)
        {
            if (systems == null)
            {
                // With no collection given, a new PISystems is created just for this call.
                systems = new PISystems();
            }

            bool bUnnamed = string.IsNullOrEmpty(name);
            if (bUnnamed)
            {
                // An unnamed system gets the machine name plus the match-any format so that the
                // collection can make the name unique; the name actually given is read back from
                // the added object.
                name = Environment.MachineName + Properties.NonTranslatable.FMT_MatchAny;
            }
            PISystem added = systems.Add(name);
            string chosenName = added.Name;
            // The flag passed to the properties dialog is true only when the chosen name equals
            // the machine name, ignoring case.
            DialogResult result = displayProperties ? ShowProperties(
                window, added, AFMenu.MenuCommand.NewPISystem, null, string.Equals(chosenName, Environment.MachineName, StringComparison.OrdinalIgnoreCase), false, helpFile, helpTopic) : DialogResult.None;
            if (displayProperties)
            {
                // The new system is removed on Cancel, and also on OK when it was auto-named, that
                // name is still in the collection and it differs from the machine name in a
                // case-sensitive comparison.
                if (result == DialogResult.Cancel || (result == DialogResult.OK && bUnnamed == true && systems.Contains(chosenName) == true &&
                    string.Equals(chosenName, Environment.MachineName) == false))
                {
                    Delete(window, added, systems, false);
                    added = null;
                }
            }
            LastOperation = DateTime.UtcNow;
            return added;
        }

        /// <summary>
        /// Create a new PIServer.
        /// </summary>
        /// <param name="servers">The collection of PIServers.</param>
        /// <param name="name">The name of the potential new PIServer.</param>
        /// <param name="displayProperties">True if the properties dialog should be shown, False if not.</param>
        /// <param name="window">The owning window for the dialog.</param>
        /// <returns>The newly created PIServer or null if a new PIServer was not created.</returns>
        public static PIServer NewPIServer(IWin32Window window, PIServers servers, string name, bool displayProperties)
        {
            if (servers == null)
            {
                // With no collection given, the servers known locally are used, so the new server
                // is added to that shared list.
                servers = PIServers.GetPIServers(null);
            }

            bool bUnnamed = string.IsNullOrEmpty(name);
            if (bUnnamed)
            {
                name = Environment.MachineName + Properties.NonTranslatable.FMT_MatchAny;
            }
            PIServer added = servers.Add(name);
            string chosenName = added.Name;
            // When the added server is the only one in the collection, it becomes the default
            // before the properties dialog opens.
            if (servers.Count == 1)
            { // First one, make it default
                servers.DefaultPIServer = servers[0];
            }
            DialogResult result = displayProperties ? ShowProperties(
                window, added, AFMenu.MenuCommand.NewPIServer, null, string.Equals(chosenName, Environment.MachineName, StringComparison.OrdinalIgnoreCase)) : DialogResult.None;
            if (displayProperties)
            {
                if (result == DialogResult.Cancel || (result == DialogResult.OK && bUnnamed == true && servers.Contains(chosenName) == true &&
                    string.Equals(chosenName, Environment.MachineName) == false))
                {
                    Delete(window, added, servers, false);
                    added = null;
                }
            }

            LastOperation = DateTime.UtcNow;
            return added;
        }

        /// <summary>
        /// Creates a new case.
        /// </summary>
        /// <param name="caseSearch">The case search.</param>
        /// <param name="name">The name of the potential new case.</param>
        /// <param name="displayProperties">True if the properties dialog should be shown, False if not.</param>
        /// <param name="window">The owning window for the dialog.</param>
        /// <returns>The newly created case or null if a new case was not created.</returns>
        public static AFCase NewCase(IWin32Window window, AFCaseSearch caseSearch, string name, bool displayProperties)
        {
            if (caseSearch != null && caseSearch.Analysis != null)
            {
                AFCase added = NewCase(window, caseSearch.Analysis, name, displayProperties);
                if (added != null)
                {
                    // The case may already be in the search results; it is only added when
                    // missing, and the search update is raised in either case.
                    if (!caseSearch.Cases.Contains(added))
                    {
                        caseSearch.Cases.Add(added);
                    }
                    caseSearch.InvokeSearchUpdated(null);
                }
                // A null result from the inner call still stamps LastOperation here, once the
                // search and analysis were present.
                LastOperation = DateTime.UtcNow;
                return added;
            }
            return null;
        }

        /// <summary>
        /// Creates a new case.
        /// </summary>
        /// <param name="window">The owning window for the dialog.</param>
        /// <param name="analysis">The analysis owning the case.</param>
        /// <param name="name">The name of the potential new case.</param>
        /// <param name="displayProperties">True if the properties dialog should be shown, False if not.</param>
        /// <returns>The newly created case or null if a new case was not created.</returns>
        public static AFCase NewCase(IWin32Window window, AFAnalysis analysis, string name, bool displayProperties)
        {
            if (analysis == null) { return null; }
            // The case is added to the analysis before any dialog, so a cancel has to delete it
            // afterwards.
            AFCase added = analysis.AddCase();
            if (added == null) { return null; }
            DialogResult result = DialogResult.None;
            if (!string.IsNullOrEmpty(name))
            {
                added.Name = name;
            }
            if (displayProperties == true)
            {
                result = ShowProperties(window, added);
            }
            // With displayProperties false, result stays None and the case is always kept.
            if (result == DialogResult.Cancel)
            {
                Delete(window, added, analysis, false);
                added = null;
            }
            LastOperation = DateTime.UtcNow;
            return added;
        }

        /// <summary>
        /// Creates a new case.
        /// </summary>
        /// <param name="window">The owning window for the dialog.</param>
        /// <param name="inCase">The in case.</param>
        /// <param name="name">The name of the potential new case.</param>
        /// <param name="displayProperties">True if the properties dialog should be shown, False if not.</param>
        /// <returns>The newly created case or null if a new case was not created.</returns>
        public static AFCase NewCase(IWin32Window window, AFCase inCase, string name, bool displayProperties)
        {
            if (inCase == null || inCase.Analysis == null) { return null; }
            return NewCase(window, inCase.Analysis, name, displayProperties);
        }

        /// <summary>
        /// Creates a new element.
        /// </summary>
        /// <param name="window">The owning window for the dialog.</param>
        /// <param name="elements">The elements collection of an element.</param>
        /// <param name="name">The name of the potential new element.</param>
        /// <param name="template">The element template.</param>
        /// <param name="referenceType">The reference type to use when creating the element.</param>
        /// <param name="category">The category for the new element.</param>
        /// <param name="displayProperties">True if the properties dialog should be shown, False if not.</param>
        /// <returns>The newly created element or null if a new element was not created.</returns>
        public static AFElement NewElement(IWin32Window window, AFElements elements, string name,
            AFElementTemplate template, AFReferenceType referenceType, AFCategory category, bool displayProperties)
        {
            // A root-level element cannot be based on an element template, so a template is chosen
            // afresh whenever the collection has no parent, even if one was passed.
            bool bChooseTemplate = template == null || (elements != null && elements.Parent == null); // A root level element cannot be based on an element template
            return NewElement(window, elements, name, template, referenceType, category, displayProperties, bChooseTemplate);
        }

        /// <summary>
        /// Creates a new element.
        /// </summary>
        /// <param name="window">The owning window for the dialog.</param>
        /// <param name="elements">The elements collection of an element.</param>
        /// <param name="name">The name of the potential new element.</param>
        /// <param name="template">The element template.</param>
        /// <param name="referenceType">The reference type to use when creating the element.</param>
        /// <param name="category">The category for the new element.</param>
        /// <param name="displayProperties">True if the properties dialog should be shown, False if not.</param>
        /// <param name="bChooseTemplate">True if a template should be extracted, False if the template parameter is valid.</param>
        /// <returns>The newly created element or null if a new element was not created.</returns>
        public static AFElement NewElement(IWin32Window window, AFElements elements, string name, AFElementTemplate template,
            AFReferenceType referenceType, AFCategory category, bool displayProperties, bool bChooseTemplate)
        {
            if (elements == null) { return null; }

            if (bChooseTemplate)
            {
                // Choosing is skipped when both template and reference type are given; if the
                // chooser is cancelled, nothing is created and LastOperation is not stamped.
                if (template == null || referenceType == null)
                {
                    // Root-level collections have no parent, so their database is passed as the
                    // owner.
                    object owningObject = elements.Parent != null ? elements.Parent : elements.Database;
                    if (!GetTemplateReferenceTypeAndCategory(window, elements.Database, typeof(AFElement), ref template, ref referenceType,
                        ref category, owningObject))
                    {
                        return null;
                    }
                }
            }
            if (string.IsNullOrEmpty(name))
            {
                name = GetDefaultName(template, Properties.Resources.FMT_DefaultElementName);
            }

            if (template != null)
            {
                // Pending edits to the template are applied before the element is built from it,
                // so the new element sees the saved template.
                if (template.IsDirty)
                {
                    template.ApplyChanges();
                }
            }
            AFElement added = null;
            // A template can name an AFElement subtype; that type must have a constructor taking a
            // name and a template, or CreateInstance throws.
            if (template != null && template.InstanceType != null && template.InstanceType != typeof(AFElement))
            {
                added = Activator.CreateInstance(template.InstanceType, name, template) as AFElement;
            }
            else
            {
                added = new AFElement(name, template);
            }

            // An element category is only added when there is no template, since a template
            // supplies its own categories.
            if (added != null && template == null && category != null && AFHelper.GetIdentity(category) == AFIdentity.CategoryElement)
            {
                added.Categories.Add(category);
            }
            elements.Add(added, referenceType);
            // When the parent is a base element it is applied before the new element, in that
            // order, so the child is saved against a saved parent.
            if (added != null)
            {
                if (elements.Parent is AFBaseElement)
                {
                    ApplyChanges(elements.Parent);
                }
                added.ApplyChanges();
            }
            // The path is read before the dialog opens and passed as a hint; added is dereferenced
            // here without a null check.
            string path = added.GetPath();
            // A cancel in the properties dialog deletes the element that was already added and
            // applied.
            if (displayProperties && ShowProperties(window, added, null, path) == DialogResult.Cancel)
            {
                Delete(window, added, elements, false);
                added = null;
            }
            else if (elements.Parent is AFElement)
            {
                ApplyChanges(elements.Parent);
            }

            LastOperation = DateTime.UtcNow;
            return added;
        }

        /// <summary>
        /// Creates a new attribute.
        /// </summary>
        /// <param name="window">The owning window for the dialog.</param>
        /// <param name="attributes">The attributes collection of an element.</param>
        /// <param name="name">The name of the potential new attribute.</param>
        /// <param name="displayProperties">True if the properties dialog should be shown, False if not.</param>
        /// <param name="category">The category for the new attribute.</param>
        /// <returns>The newly created attribute or null if a new attribute was not created.</returns>
        public static AFAttribute NewAttribute(IWin32Window window, AFAttributes attributes, string name, bool displayProperties, AFCategory category = null)
        {
            if (attributes == null) { return null; }
            if (string.IsNullOrEmpty(name))
            {
                // With no name given, a wildcard-based default name is used.
                name = GetWildCardName(Properties.Resources.FMT_DefaultAttributeName);
            }
            AFAttribute added = attributes.Add(name);
            if (added == null)
            {
                return null;
            }
            // Failures while applying the default type, qualifier, date value or category are
            // ignored; the attribute stays added with whatever was set before the failure.
            try
            {
                AFType otype = new AFType(DefaultAttributeType);
                // Variant defaults leave the type and qualifier unset.
                if (!otype.IsVariant)
                {
                    // A default qualifier that is not valid in this database clears the stored
                    // defaults before they are assigned; the reads below then pick up the cleared
                    // values.
                    if (!ValidTypeQualifier(added.Database, DefaultAttributeTypeQualifier))
                    {
                        ClearDefaultAttributeType();
                    }
                    added.Type = DefaultAttributeType;
                    added.TypeQualifier = DefaultAttributeTypeQualifier;
                    // A date attribute with no data reference gets today's date as its starting
                    // value.
                    if (otype.IsDate && added.DataReference == null)
                    {
                        added.SetValue(AFType.GetToday(false), null);
                    }
                }
                if (AFHelper.GetIdentity(category) == AFIdentity.CategoryAttribute)
                {
                    added.Categories.Add(category);
                }
            }
            catch (Exception) { /* Do nothing on purpose */ }
            // Both branches act the same whether or not the collection has a parent: a cancel
            // deletes the attribute and returns null.
            if (displayProperties && attributes.Parent != null)
            {
                if (ShowProperties(window, added) == DialogResult.Cancel)
                {
                    Delete(window, added, attributes, false);
                    added = null;
                }
            }
            else if (displayProperties && attributes.Parent == null)
            {
                if (ShowProperties(window, added) == DialogResult.Cancel)
                {
                    Delete(window, added, attributes, false);
                    added = null;
                }
            }
            LastOperation = DateTime.UtcNow;
            return added;
        }
        #endregion Methods
    }
}
