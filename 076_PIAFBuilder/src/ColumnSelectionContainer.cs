using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using PIAFBuilder.Properties;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.UI;
using OSIsoft.AF.UnitsOfMeasure;

namespace PIAFBuilder
{
    /// <summary>
    /// A control BOUND TO THE AFDATABASE SET VIA AUTOFILLCOMPLETELIST!!!
    /// that allows the user to select the columns desired to map to a particular 
    /// element type in AF.
    /// </summary>
    public partial class ColumnSelectionContainer : AFBaseUserControl
    {
        #region Private members

        /// <summary>
        /// Every column lookup goes through this database's PISystem; while it is null the tree
        /// stays empty because UpdateColumnHeadings skips GetCsvColumns.
        /// </summary>
        AFDatabase db;   // MUST be set by our clients!

        #endregion

        /// <summary>
        /// Number to represent a tree node that is not checked. NodeNotChecked and SomeChildrenChecked are used together to implement
        /// tri-state check box functionality using a simplified, tree node object data inheritance layout.
        /// </summary>
        public const int NodeNotChecked = 0;

        /// <summary>
        /// Number to represent a checked tree node. NodeNotChecked and SomeChildrenChecked are used together to implement
        /// tri-state check box functionality using a simplified, tree node object data inheritance layout.
        /// </summary>
        public const int NodeChecked = 1;

        /// <summary>
        /// Number to represent a parent tree node that has a mix of checked and nonchecked children nodes. NodeNotChecked and SomeChildrenChecked are
        /// used together to implement tri-state check box functionality using a simplified, tree node object data inheritance layout.
        /// </summary>
        public const int SomeChildrenChecked = 2;

        /// <summary>
        /// Node to store the collection of required columns, each child node represents a column header.
        /// </summary>
        private ColumnTreeNode requiredColumnsGroupNode;

        /// <summary>
        /// Node to store the collection of attribute columns (to handled a variable number of value columns), each child node represents a column header,
        /// and each of these columns/value will use the | symbol prefix in the spreadsheet.
        /// </summary>
        private ColumnTreeNode attrColumnsGroupNode;

        /// <summary>
        /// Node to store the collection of potential attribute columns, each child node represents a column header,
        /// and each of these attribute columns will NOT use the | symbol prefix in the spreadsheet.
        /// </summary>
        private ColumnTreeNode attributesGroupNode;

        /// <summary>
        /// Flag to specify that the control is retrieving and importing existing settings from a set of sheets in the workbook.
        /// </summary>
        private bool importingFromAF;

        /// <summary>
        /// Flag to control updating of header count.
        /// </summary>
        private bool updateColumnCount;

        /// <summary>
        /// The AFIdentity stored for the selected AFIdentity for column headers (see objectTypeComboBox).
        /// </summary>
        private AFIdentity selectedIdentity;

        /// <summary>
        /// The type qualifier stored for the selected AFIdentity for column headers (see objectTypeComboBox).
        /// </summary>
        private Type selectedTypeQual = typeof(AFObject);

        /// <summary>
        /// The generic AF type stored for the selected AFIdentity for column headers (see objectTypeComboBox).
        /// </summary>
        private Type selectedObjType;

        /// <summary>
        /// The identity defined for AF Categories used for column header sets.
        /// </summary>
        private AFIdentity categoriesIdentity;

        /// <summary>
        /// The collection of AF objects available to the column chooser.
        /// </summary>
        private IAFList baseElements;

        /// <summary>
        /// The collection of AF template objects available to the column chooser.
        /// </summary>
        private IAFList templates;

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ColumnSelectionContainer()
        {
            // The parameterless constructor falls back to the default PI system and its default
            // database. Either may be null, and then db stays null and the categories identity
            // stays None.
            AFDatabase defaultDB = null;
            AFIdentity defaultCetegoriesIdentity = AFIdentity.None;

            PISystem ps = new PISystems().DefaultPISystem;
            if (ps != null)
            {
                defaultDB = ps.Databases.DefaultDatabase;
                if (defaultDB != null)
                {
                    // The categories identity is read from the default database's category
                    // collection. UpdateColumnHeadings compares it against the chosen identity in
                    // its default branch.
                    AFCategoriesCollection categories = new AFCategoriesCollection(defaultDB);
                    if (categories != null)
                        defaultCetegoriesIdentity = AFHelper.GetIdentity(categories);
                }
            }

            // This call is required by the Windows Form Designer.
            InitializeComponent();
            // This path passes null identities and null object lists, so the combo box is filled
            // from GetSupportedIdentities and type selection is allowed.
            internalInitializeDlg(defaultDB, null, defaultCetegoriesIdentity, null, null, false, true);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="theDB">The AFDatabase object for all object type column headers</param>
        /// <param name="identities">The list of AFIdentity and type qualifer combinations available to the column chooser</param>
        /// <param name="catIdentity">The identity defined for AF Categories used for column header sets.</param>
        /// <param name="objTemplates">The collection of AF template objects available to the column chooser</param>
        /// <param name="objects">The collection of AF objects available to the column chooser</param>
        /// <param name="importing"> specifies whether the control is retrieving and importing existing settings from a set of sheets in the workbook</param>
        /// <param name="allowTypeSelection">Specifies whether or not to allow the user to pick a column view from the supported list of views</param>
        internal ColumnSelectionContainer(AFDatabase theDB, IList<IdentityWrapper> identities, AFIdentity catIdentity, IAFList objTemplates, IAFList objects,
                                          bool importing, bool allowTypeSelection)
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            // This path is used when the caller supplies the identity list and the object lists,
            // for example when importing existing sheet settings.
            internalInitializeDlg(theDB, identities, catIdentity, objTemplates, objects, importing, allowTypeSelection);
        }

        #endregion

        private void internalInitializeDlg(AFDatabase theDB, IList<IdentityWrapper> identities, AFIdentity catIdentity, IAFList objTemplates, IAFList objects,
                                           bool importing, bool allowTypeSelection)
        {
            // The fields are assigned before the combo box is filled, because setting
            // SelectedIndex can raise selection handlers that read db and categoriesIdentity.
            this.db = theDB;
            this.templates = objTemplates;
            this.baseElements = objects;
            this.categoriesIdentity = catIdentity;

            // With no caller-supplied list, the identities come from the database's PISystem. With
            // no database, null is passed, and the event frame entries are then left out.
            if (identities == null)
                identities = GetSupportedIdentities((this.db != null) ? this.db.PISystem : null);

            if (identities != null)
            {
                // The default selection is the first entry whenever no saved identity matches.
                int identityIndex = 0;

                // The last identity the user chose is stored as its display string under the
                // column headers key. An empty default matches nothing.
                string selectedIdentityStr = UserSettings.GetRegistryString(NonTranslatable.LABEL_ExcelColumnHeadersRegKey, NonTranslatable.LABEL_ExcelSelectedIdentityRegValue, string.Empty);

                foreach (IdentityWrapper identKey in identities)
                {
                    int index = this.objectTypeComboBox.Items.Add(identKey);

                    // The saved choice is only honoured when there is more than one entry. A
                    // single-entry list always selects index 0. The match is by ToString and
                    // ignores case.
                    if ((identities.Count > 1) && string.Equals(identKey.ToString(), selectedIdentityStr, StringComparison.OrdinalIgnoreCase))
                        identityIndex = index;
                }

                // Setting SelectedIndex is skipped on an empty list, because index 0 would be out
                // of range.
                if (this.objectTypeComboBox.Items.Count > 0)
                    this.objectTypeComboBox.SelectedIndex = identityIndex;

                // When type selection is not allowed, the combo box is made read-only but still
                // shows the chosen identity.
                this.objectTypeComboBox.ReadOnly = !allowTypeSelection;
            }

            // This flag is set last, after the initial combo selection has already been made.
            this.importingFromAF = importing;
        }

        #region Static methods

        /// <summary>
        /// Returns the sorted list of registry keys that are children of the registry key specified.
        /// </summary>
        /// <param name="parentRegRelativePath">The relative path + key string of the parent registry key</param>
        /// <returns>A sorted list of registry keys; null if the parentRegRelativePath is null or empty or the key does not exist.</returns>
        internal static List<string> GetSortedChildRegKeys(string parentRegRelativePath)
        {
            // The result stays null, not empty, when the path is empty or the key does not exist.
            // Callers test for both null and Count.
            List<string> sortedKeys = null;

            if (!string.IsNullOrEmpty(parentRegRelativePath))
            {
                // The relative path is rooted under the add-in's common per-user registry path in
                // HKEY_CURRENT_USER.
                string parentKey = UserSettings.AFUICommonRegPath + @"\" + parentRegRelativePath;
                // OpenSubKey returns null when the key is missing, so a first run without saved
                // settings simply yields null.
                RegistryKey regkey = Registry.CurrentUser.OpenSubKey(parentKey);

                if (regkey != null)
                {
                    // We want to create a list sorted in a descending manner
                    NumericStringComparer<string> comp = new NumericStringComparer<string>();
                    // The subkey names are the index numbers written by SaveColumnInformation.
                    // Sorting them with the numeric comparer puts them back in saved order.
                    sortedKeys = UserSettings.GetRegistrySubKeys(regkey);

                    // Sort is skipped on an empty list. The empty list is still returned rather
                    // than null.
                    if (sortedKeys != null && sortedKeys.Count > 0)
                        sortedKeys.Sort(comp);
                }
            }

            // The order of this list defines the order in which saved columns and groups are
            // restored.
            return sortedKeys;
        }

        /// <summary>
        /// Returns the list of identities that can be supported by the workbook. Note - use when currently available options are null.
        /// </summary>
        /// <param name="ps">The PISystem containing the AF objects configured for the Excel workbook/spreadsheet</param>
        /// <returns>The list of identities that can be supported by the workbook.</returns>
        internal static IList<IdentityWrapper> GetSupportedIdentities(PISystem ps)
        {
            // The order of additions is the order of the entries in the object type combo box.
            var identities = new List<IdentityWrapper>();

            // We don't support display of notification AFNotificationCheckin or AFNotificationChange objects individually,
            // so they are not included.

            // Note - never add AFAttribute to the list, it will always be included with another object type in the list.

            identities.Add(new IdentityWrapper(AFIdentity.ElementTemplate, typeof(AFCase)));
            // Several category identities map to AFCategory. They differ only in the identity,
            // which selects a different column set and registry subtree.
            identities.Add(new IdentityWrapper(AFIdentity.Category, typeof(AFCategory)));
            // The registry settings are keyed by the wrapper's display string, so each identity
            // and qualifier pair keeps its own saved layout.
            identities.Add(new IdentityWrapper(AFIdentity.AttributeTemplateLevel2Category, typeof(AFCategory)));
            identities.Add(new IdentityWrapper(AFIdentity.EventFrameLevel1Category, typeof(AFCategory)));
            identities.Add(new IdentityWrapper(AFIdentity.EventFrameLevel2Category, typeof(AFCategory)));
            identities.Add(new IdentityWrapper(AFIdentity.AttributeLevel2Category, typeof(AFCategory)));
            identities.Add(new IdentityWrapper(AFIdentity.Contact, typeof(AFContact)));
            // Element and ElementTemplate with an AFElement qualifier are separate entries, one
            // for elements and one for their templates.
            identities.Add(new IdentityWrapper(AFIdentity.Element, typeof(AFElement)));
            // In UpdateColumnHeadings, an AFElement or AFModel qualifier on ElementTemplate takes
            // the unrestricted GetCsvColumns path.
            identities.Add(new IdentityWrapper(AFIdentity.ElementTemplate, typeof(AFElement)));
            // Enumeration sets carry no type qualifier beyond their own type.
            identities.Add(new IdentityWrapper(AFIdentity.EnumerationSet, typeof(AFEnumerationSet)));

            // Event frame entries are only offered when a PI system is known and reports the
            // EventFrames feature. With a null PI system they are never listed.
            if ((ps != null) && ps.Supports(PISystemFeatures.EventFrames))
            {
                // The event frame and event frame template entries are added together, so either
                // both appear or neither does.
                identities.Add(new IdentityWrapper(AFIdentity.EventFrame, typeof(AFEventFrame)));
                identities.Add(new IdentityWrapper(AFIdentity.ElementTemplate, typeof(AFEventFrame)));
            }

            // Model entries follow; the ElementTemplate/AFModel pair also uses the unrestricted
            // column retrieval.
            identities.Add(new IdentityWrapper(AFIdentity.Model, typeof(AFModel)));
            identities.Add(new IdentityWrapper(AFIdentity.ElementTemplate, typeof(AFModel)));
            // Reference types have no template counterpart in this list.
            identities.Add(new IdentityWrapper(AFIdentity.ReferenceType, typeof(AFReferenceType)));
            // Notification contact templates are listed under the NotificationTemplate identity.
            identities.Add(new IdentityWrapper(AFIdentity.NotificationTemplate, typeof(AFNotificationContactTemplate)));

            // For the AFTransfer qualifier on ElementTemplate, UpdateColumnHeadings adds AFPort to
            // the allowed column types.
            identities.Add(new IdentityWrapper(AFIdentity.Transfer, typeof(AFTransfer)));
            identities.Add(new IdentityWrapper(AFIdentity.ElementTemplate, typeof(AFTransfer)));

            // Unit of measure identities are added whatever the PI system supports.
            identities.Add(new IdentityWrapper(AFIdentity.UOMDatabase, typeof(UOMDatabase)));
            identities.Add(new IdentityWrapper(AFIdentity.UOMClass, typeof(UOMClass)));

            // A new list is returned on each call, so callers may add to it or reorder it without
            // touching other users.
            return identities;
        }

        /// <summary>
        /// Get the list of columns that have the Selected check box checked.
        /// </summary>
        /// <param name="parentNode">The parent tree node for the list of child nodes.</param>
        /// <returns>The list of associated columns that have the Selected check box checked.</returns>
        private static IList<AFCsvColumn> GetSelectedColumns(ColumnTreeNode parentNode)
        {
            // The result is null only when no parent node is given. Otherwise it is a list,
            // possibly empty.
            List<AFCsvColumn> selectedColumns = null;

            if (parentNode != null)
            {
                // The allocation cannot return null, so the following check always passes.
                selectedColumns = new List<AFCsvColumn>();

                if (selectedColumns != null)
                {
                    // Only two levels are examined: direct column children, and the column
                    // children of group children. Deeper nodes are not collected.
                    foreach (ColumnTreeNode node in parentNode.Nodes)
                    {
                        if (node != null)
                        {
                            // A node tagged with a column counts only through its own check box,
                            // and its children are not visited.
                            if (node.Tag is AFCsvColumn)
                            {
                                if (node.Checked)
                                    selectedColumns.Add(node.Tag as AFCsvColumn);
                            }
                            else if (node.Nodes != null)
                            {
                                // A node without a column tag is treated as a group, and only its
                                // checked column children are taken.
                                foreach (ColumnTreeNode childNode in node.Nodes)
                                {
                                    // Group nodes tagged with a Type are never added themselves,
                                    // only their columns.
                                    if (childNode != null && childNode.Tag is AFCsvColumn && childNode.Checked)
                                        selectedColumns.Add(childNode.Tag as AFCsvColumn);
                                }
                            }
                        }
                    }
                }
            }

            // The order follows the tree order, so a reordered tree yields reordered columns.
            return selectedColumns;
        }

        /// <summary>
        /// Retrieves the settings from the registry if the entry exists; else default settings.
        /// </summary>
        /// <param name="col">The column that corresponds to the registry key settings specified.</param>
        /// <param name="regKeyPath">The path to the registry key to be used in the retrieval process.</param>
        /// <param name="nodeIsMovable">[Optional] The retrieved value of whether or not the node is movable in the tree view.</param>
        /// <param name="nodeIsChecked">[Optional] The retrieved value of whether or not the node is checked in the tree view.</param>
        /// <param name="nodeIsExpanded">[Optional] The retrieved value of whether or not the node is expanded in the tree view.</param>
        private static void GetColumnInformation(AFCsvColumn col, string regKeyPath, out bool nodeIsMovable, out bool nodeIsChecked, out bool nodeIsExpanded)
        {
            // See if the registry entries exists; get the settings if they do
            nodeIsMovable = true;
            // Defaults apply when there is no registry value. A node is movable and collapsed
            // unless the registry says otherwise.
            nodeIsChecked = false;
            // The expanded default here is overwritten below by the registry read, whose default
            // is true.
            nodeIsExpanded = false;

            // -1 is the sentinel for "no stored check state". Stored states are 0, 1 or 2, so -1
            // can only mean absent. A null or empty key path also yields the default.
            int regCheckState = UserSettings.GetInt(regKeyPath, NonTranslatable.LABEL_ExcelColumnHeaderCheckStateRegValue, -1);
            // With no stored state, every column starts checked except the three metadata columns
            // named below.
            if (regCheckState == -1)
            {
                // Specific column check box defaults
                // System requirement 22 - Time and metadata columns included by default
                if ((col != null) && (
                    string.Equals(col.Name, NonTranslatable.COL_HDG_UniqueID, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(col.Name, NonTranslatable.COL_HDG_VersionID, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(col.Name, NonTranslatable.COL_HDG_NewName, StringComparison.OrdinalIgnoreCase)))
                    nodeIsChecked = false;
                else
                    nodeIsChecked = true;
            }
            else
                nodeIsChecked = (regCheckState == NodeChecked) ? true : false;

            // Expansion state defaults to true when nothing is stored.
            nodeIsExpanded = UserSettings.GetBool(regKeyPath, NonTranslatable.LABEL_ExcelColumnHeaderWasExpandedRegValue, true);
        }

        /// <summary>
        /// Extract the attribute column names from the list provided
        /// </summary>
        /// <param name="colsInWorksheet">The columns found in the worksheet; the attribute columns are removed from it.</param>
        /// <returns>The attribute column names without their prefix.</returns>
        private static List<string> ExtractAttributeColumnNames(ref List<string> colsInWorksheet)
        {
            // Attribute headers are returned without their leading bar. For example,
            // "|Temperature" becomes "Temperature".
            List<string> attrCols = new List<string>();

            // With a null worksheet list the result is an empty list, never null.
            if (attrCols != null && colsInWorksheet != null)
            {
                // Step 1: Copy our found columns across
                foreach (string header in colsInWorksheet)
                {
                    // Which headers count as transposed attributes is decided by
                    // ThisAddIn.HeaderIsTransposedAttribute. Substring(1) assumes it only accepts
                    // headers that start with one bar character.
                    if (ThisAddIn.HeaderIsTransposedAttribute(header))
                        attrCols.Add(header.Substring(1));
                }

                // Step 2 - remove columns that are attribute columns from our collection of worksheet columns
                foreach (string header in attrCols)
                {
                    // The bar is put back before removing. List.Remove is exact and case-sensitive
                    // and takes only the first occurrence, so a header that appears twice leaves
                    // one copy behind.
                    colsInWorksheet.Remove("|" + header);
                }
            }

            return attrCols;
        }

        /// <summary>
        /// Extract the column names specified in the worksheet to object that have the matching heading from the base object type list 
        /// to avoid displaying duplicate columns in the list.
        /// </summary>
        /// <param name="sourceList">The source list of columns.</param>
        /// <param name="colsInWorksheet">The potentially empty list of columns to be merged with the base list retrieved from AF description metadata</param>
        /// <param name="destList">The list of merged columns from both sources</param>
        private static void ExtractWorksheetColumns(ref AFCsvColumns sourceList, ref List<string> colsInWorksheet, ref IList<AFCsvColumn> destList)
        {
            // Matched headers are collected first and removed after the loop. Removing while
            // enumerating colsInWorksheet would throw.
            List<string> worksheetColsVisited = new List<string>();

            // The worksheet order drives the loop, so destList receives columns in worksheet
            // order, not in the order of the source list.
            foreach (string header in colsInWorksheet)
            {
                if (!string.IsNullOrEmpty(header))
                {
                    AFCsvColumn col2Remove = null;

                    foreach (AFCsvColumn col in sourceList)
                    {
                        // Matching ignores case. Only the first source column with that name is
                        // taken.
                        if (col != null && string.Equals(header, col.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            col2Remove = col;
                            // The matched column moves from sourceList to destList. A repeated
                            // worksheet header finds nothing the second time, because its column
                            // is already gone.
                            destList.Add(col);
                            worksheetColsVisited.Add(header);
                            break;
                        }
                    }

                    if (col2Remove != null)
                    {
                        // Removal happens after the inner foreach ends, so sourceList is not
                        // changed during its own enumeration.
                        sourceList.Remove(col2Remove);
                        col2Remove = null;
                    }
                }
            }

            // remove columns that are NOT attribute columns from our collection of worksheet columns
            foreach (string header in worksheetColsVisited)
            {
                if (!string.IsNullOrEmpty(header))
                {
                    // Headers with no match stay in colsInWorksheet, so later groups can still
                    // claim them. Each visited entry removes one occurrence.
                    colsInWorksheet.Remove(header);
                }
            }
        }

        /// <summary>
        /// This method checks for scenarios where the user wants transposed attribute columns for their AF objects specified
        /// </summary>
        /// <param name="selectedType">The list of attributes and properties shown in the column headers for this object type</param>
        /// <param name="childObjType">The type of object that we have attributes data to display</param>
        /// <returns>True if the columns are transposed attribute columns.</returns>
        private static bool ThisIsForTransposedAttributes(Type selectedType, Type childObjType)
        {
            // Transposed attribute value columns are only offered for element templates, elements,
            // models, event frames and transfers. Any other selected type returns false even for
            // AFValue.
            if (childObjType == typeof(AFValue) && (selectedType == typeof(AFElementTemplate) || selectedType == typeof(AFElement)
                 || selectedType == typeof(AFModel) || selectedType == typeof(AFEventFrame) || selectedType == typeof(AFTransfer)))
                return true;

            return false;
        }

        /// <summary>
        /// Arrange columns in the same order they are arranged in Excel, at this moment. Override the collection if required.
        /// </summary>
        /// <param name="parentRegKeyPath">The registry path to the parent registry key</param>
        /// <param name="origColList">The collection of columns that apply to the object type being considered.</param>
        /// <param name="colsInWorksheet">The collection of columns to merge into the origCollist to display column headers in their current order if they've been modified by the user</param>
        /// <param name="arrangedColList">The merged collection of columns that we want to use for a sorted heading order.</param>
        /// <param name="arrangedRegKeyNames">The registry relative path + key names sorted to provide sorting and check box value retrievals for each colummn header</param>
        /// <param name="colsFoundInWorksheet">The list of columns actually found in the worksheet (which might contain columns outside of the specified range for the AF objects)</param>
        private static void ArrangeColumns(string parentRegKeyPath, AFCsvColumns origColList, ref List<string> colsInWorksheet, out IList<AFCsvColumn> arrangedColList,
                                    out IList<string> arrangedRegKeyNames, out IList<AFCsvColumn> colsFoundInWorksheet)
        {
            // Three passes build two parallel lists. mergedCols receives columns, and
            // arrangedRegKeyNames receives the full registry path for each column, or an empty
            // string where nothing is saved.
            List<AFCsvColumn> mergedCols = null;
            List<string> theRegKeys = null;

            // All outputs start as null. With a null origColList they stay null and the caller
            // adds no children.
            arrangedColList = null;
            arrangedRegKeyNames = null;
            colsFoundInWorksheet = null;

            if (origColList != null)
            {
                // arrangedColList is bound to mergedCols before any merging, so later additions to
                // mergedCols show up in the output.
                mergedCols = new List<AFCsvColumn>();

                if (mergedCols != null)
                {
                    arrangedColList = mergedCols;

                    // Cosolidate the sorted list of available columns with the discovered columns found in the current worksheet
                    // first, so these are at the head of the merged list, in the order specified in the worksheet.
                    if (colsInWorksheet != null && colsInWorksheet.Count > 0)
                    {
                        // Step 1. Worksheet headers that name a column of this group move to the
                        // front in sheet order and leave both origColList and colsInWorksheet. For
                        // example, sheet [B, A] with group [A, B, C] gives merged [B, A] and
                        // leaves [C].
                        ExtractWorksheetColumns(ref origColList, ref colsInWorksheet, ref arrangedColList);

                        // The snapshot of sheet-found columns is taken before the registry and
                        // leftover columns are appended. The caller uses it to force exactly these
                        // columns checked.
                        if (arrangedColList != null && arrangedColList.Count > 0)
                            colsFoundInWorksheet = new List<AFCsvColumn>(arrangedColList);
                    }

                    // The saved child keys of this group, in index order. These keys are consumed
                    // as they are matched.
                    theRegKeys = GetSortedChildRegKeys(parentRegKeyPath);
                    if (theRegKeys != null && theRegKeys.Count > 0)
                    {
                        // For each column already placed from the sheet, the first saved key with
                        // the same name (ignoring case) is looked up so its saved check and expand
                        // state can be reused.
                        if (mergedCols.Count > 0)
                        {
                            foreach (AFCsvColumn col in mergedCols)
                            {
                                string regKeyName = string.Empty;

                                // compare the registry entries (which are sorted) to the worksheet columns.
                                foreach (string theKeyStr in theRegKeys)
                                {
                                    if (!string.IsNullOrEmpty(theKeyStr))
                                    {
                                        string fullKeyPath = parentRegKeyPath + @"\" + theKeyStr;
                                        string foundName = UserSettings.GetRegistryString(fullKeyPath, NonTranslatable.LABEL_ExcelColumnHeaderNameRegValue, string.Empty);

                                        if (string.Equals(col.Name, foundName, StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (arrangedRegKeyNames == null)
                                                arrangedRegKeyNames= new List<string>();

                                            if (arrangedRegKeyNames != null)
                                            {
                                                arrangedRegKeyNames.Add(fullKeyPath);
                                                regKeyName = theKeyStr;
                                                break;
                                            }
                                        }
                                    }
                                }

                                // A matched key is removed so the same saved entry cannot serve
                                // two columns. It also keeps Step 2 from placing that column
                                // again.
                                if (!string.IsNullOrEmpty(regKeyName))
                                    theRegKeys.Remove(regKeyName);
                                else
                                {
                                    // An unmatched column still adds an empty entry. This keeps
                                    // arrangedRegKeyNames in step with mergedCols by index.
                                    if (arrangedRegKeyNames == null)
                                        arrangedRegKeyNames = new List<string>();

                                    if (arrangedRegKeyNames != null)
                                        arrangedRegKeyNames.Add(string.Empty);
                                }
                            }
                        }

                        // Step 2 - merge into our collection of columns the remaining columns that were moved in a previous session of the add-in.
                        // First (backwards) to our list of worksheet columns (first that we've already merged, if any)...
                        // Note, if these previous move operations left incorrectly placed columns relative to their original order, there's not much
                        // we can do about this.
                        foreach (string theKeyStr in theRegKeys)
                        {
                            // This time compare the descending list of keys to our ordered list of columns and search for matches; remove columns that match

                            if (!string.IsNullOrEmpty(theKeyStr))
                            {
                                // Step 2. Saved keys that are still unmatched add their columns in
                                // saved order, directly after the sheet columns. Example
                                // continued: key "1" naming C gives merged [B, A, C] with that key
                                // path.
                                string fullKeyPath = parentRegKeyPath + @"\" + theKeyStr;
                                string foundName = UserSettings.GetRegistryString(fullKeyPath, NonTranslatable.LABEL_ExcelColumnHeaderNameRegValue, string.Empty);

                                // Keys without a stored name are skipped. So are names that no
                                // longer exist in the group, which drops stale settings.
                                if (!string.IsNullOrEmpty(foundName))
                                {
                                    foreach (AFCsvColumn col in origColList)
                                    {
                                        // Compare the Excel Column Name found in the registry to a specific column name in the ordered list.
                                        if (!mergedCols.Contains(col) && string.Equals(foundName, col.Name, StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (arrangedRegKeyNames == null)
                                                arrangedRegKeyNames = new List<string>();

                                            if (arrangedRegKeyNames != null)
                                                arrangedRegKeyNames.Add(fullKeyPath);

                                            mergedCols.Add(col);
                                            // Removing from origColList inside its own foreach is
                                            // only safe because of the break that follows.
                                            origColList.Remove(col);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Step 3 - Merge our remaining AF Columns from the objects that are not already part of our list, leave these columns in the order retrieved
                    if (origColList.Count > 0)
                    {
                        // Step 3. Columns with neither a sheet position nor a saved key keep the
                        // order GetCsvColumns returned, each with an empty key path.
                        if (arrangedRegKeyNames == null)
                            arrangedRegKeyNames = new List<string>();

                        foreach (AFCsvColumn col in origColList)
                        {
                            mergedCols.Add(col);

                            if (arrangedRegKeyNames != null)
                                arrangedRegKeyNames.Add(string.Empty);
                        }
                    }

                }
                else
                    arrangedColList = origColList;
            }
        }

        #endregion

        /// <summary>
        /// Get the list of import info for the columns currently chosen (checked) as columns - follows the order in the tree
        /// </summary>
        /// <param name="nodeColl">the tree nodes to check - usually the root tree control node unless this is a recursive call</param>
        /// <returns>The list of columns to import</returns>
        internal IList<AFCsvColumn> GetImportColumnInfo(TreeNodeCollection nodeColl)
        {
            // The list is filled depth first with a parent's column before its children.
            // Duplicates are dropped, so a column reachable twice appears once, at its first
            // position.
            List<AFCsvColumn> import = new List<AFCsvColumn>();

            if (import != null)
            {
                // A null collection means "start at the tree root"; recursive calls pass a child
                // collection.
                if (nodeColl == null)
                    nodeColl = this.desiredColumnsTreeView.Nodes;

                if (nodeColl != null)
                {
                    foreach (ColumnTreeNode node in nodeColl)
                    {
                        if (node != null)
                        {
                            // Only checked nodes tagged with a column are exported. Group nodes
                            // tagged with a Type contribute only their children.
                            if (node.Checked && node.Tag is AFCsvColumn)
                            {
                                AFCsvColumn aColumn = node.Tag as AFCsvColumn;
                                // Columns whose ToString is empty are dropped, because they would
                                // produce an empty header cell.
                                if (aColumn != null && !string.IsNullOrEmpty(aColumn.ToString()))
                                {
                                    if (!import.Contains(aColumn))
                                        import.Add(aColumn);
                                }
                            }

                            // Children are visited even when the parent is unchecked, so a checked
                            // column under an unchecked group is still exported.
                            if (node.Nodes != null)
                            {
                                IList<AFCsvColumn> childImport = this.GetImportColumnInfo(node.Nodes);
                                if (childImport != null)
                                {
                                    foreach (var impCol in childImport)
                                    {
                                        if (impCol != null && !import.Contains(impCol))
                                            import.Add(impCol);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return import;
        }

        /// <summary>
        /// Get the list of import types for the AF objects being imported
        /// </summary>
        /// <param name="nodeColl">the tree nodes to check - usually the root tree control node unless this is a recursive call</param>
        /// <returns>The list of AF object types to import</returns>
        internal IList<Type> GetImportTypes(TreeNodeCollection nodeColl)
        {
            // This collects distinct object types in tree order, in the same depth-first way as
            // GetImportColumnInfo.
            List<Type> import = new List<Type>();

            if (import != null)
            {
                if (nodeColl == null)
                    nodeColl = this.desiredColumnsTreeView.Nodes;

                if (nodeColl != null)
                {
                    foreach (ColumnTreeNode node in nodeColl)
                    {
                        if (node != null)
                        {
                            // A checked group adds its Type tag. A checked column adds its
                            // ObjType, so a type can appear through either route.
                            if (node.Checked)
                            {
                                if (node.Tag is Type)
                                {
                                    Type aType = node.Tag as Type;
                                    if (!import.Contains(aType))
                                        import.Add(aType);
                                }
                                else if (node.Tag is AFCsvColumn)
                                {
                                    AFCsvColumn aColumn = node.Tag as AFCsvColumn;
                                    if (aColumn != null && !import.Contains(aColumn.ObjType))
                                        import.Add(aColumn.ObjType);
                                }
                            }

                            // Children are visited whether or not the parent is checked.
                            if (node.Nodes != null)
                            {
                                IList<Type> childImport = this.GetImportTypes(node.Nodes);
                                if (childImport != null)
                                {
                                    foreach (var impCol in childImport)
                                    {
                                        if (!import.Contains(impCol))
                                            import.Add(impCol);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return import;
        }

        /// <summary>
        /// Get the list of columns that have the Selected check box checked.
        /// </summary>
        /// <returns>The list of associated columns that have the Selected check box checked.</returns>
        internal IList<AFCsvColumn> GetSelectedColumns()
        {
            // Each root node is passed to the static overload, which looks at its children and
            // grandchildren only, so root column nodes themselves are not collected here.
            List<AFCsvColumn> selectedColumns = new List<AFCsvColumn>();

            if (selectedColumns != null)
            {
                foreach (ColumnTreeNode node in this.desiredColumnsTreeView.Nodes)
                {
                    if (node != null)
                    {
                        IList<AFCsvColumn> node2ColList = GetSelectedColumns(node);

                        if (node2ColList != null && node2ColList.Count > 0)
                            selectedColumns.AddRange(node2ColList);
                    }
                }
            }

            return selectedColumns;
        }

        /// <summary>
        /// Get the user's currently selected identity for column headings.
        /// </summary>
        /// <returns>The identity wrapper that contains the identity and type qualifier.</returns>
        internal IdentityWrapper GetSelectedIdentity()
        {
            // This is null when nothing is selected or the item is not an IdentityWrapper.
            return this.objectTypeComboBox.SelectedItem as IdentityWrapper;
        }

        /// <summary>
        /// Get the user's currently selected identity string for column headings
        /// </summary>
        /// <returns>The identity string if an identity is selected, else the empty string.</returns>
        internal string GetSelectedIdentityString()
        {
            // This string is also the registry subkey name under the column headers key. Changing
            // the wrapper's ToString would orphan the saved layouts.
            IdentityWrapper identWrapper = this.objectTypeComboBox.SelectedItem as IdentityWrapper;
            if (identWrapper != null)
                return identWrapper.ToString();

            return string.Empty;
        }

        // Regular expressions to handle inconsistency of | symbol use

        private Regex mSpaceBefore;
        /// <summary>
        /// This matches one or more whitespace characters followed by a bar, so CorrectPipeSymbol
        /// can pull the bar left. The regex is built once and reused.
        /// </summary>
        private Regex SpaceBefore
        {
            get
            {
                if (mSpaceBefore == null)
                    mSpaceBefore = new Regex(@"\s+\|", RegexOptions.Compiled | RegexOptions.Singleline);

                return mSpaceBefore;
            }
        }

        private Regex mSpaceAfter;
        /// <summary>
        /// This matches a bar followed by whitespace. For example, "Temp | Max" becomes "Temp|Max"
        /// after both patterns.
        /// </summary>
        private Regex SpaceAfter
        {
            get
            {
                if (mSpaceAfter == null)
                    mSpaceAfter = new Regex(@"\|\s+", RegexOptions.Compiled | RegexOptions.Singleline);

                return mSpaceAfter;
            }
        }

        #region Drag and Drop

        /// <summary>
        /// Sets the drop effect when an item is dropped on the tree.
        /// </summary>
        /// <param name="sender"> source of event fired
        ///     <seealso cref="System.Object"/>
        /// </param>
        /// <param name="e">The DragEventArgs object
        ///     <seealso cref="System.Windows.Forms.DragEventArgs"/>
        /// </param>
        private void treeView1_DragDrop(object sender, DragEventArgs e)
        {
            // Dropping onto the tree only sets the effect. Nothing in this handler reorders nodes.
            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Changes the cursor to the appropriate type prior to letting go of the mouse button
        /// </summary>
        /// <param name="sender"> source of event fired
        ///     <seealso cref="System.Object"/>
        /// </param>
        /// <param name="e">The DragEventArgs object
        ///     <seealso cref="System.Windows.Forms.DragEventArgs"/>
        /// </param>
        private void treeView1_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        private void treeView1_DragLeave(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Changes the cursor to one that indicates you can drop the item at the current location
        /// </summary>
        /// <param name="sender"> source of event fired
        ///     <seealso cref="System.Object"/>
        /// </param>
        /// <param name="e">The DragEventArgs object
        ///     <seealso cref="System.Windows.Forms.DragEventArgs"/>
        /// </param>
        private void treeView1_DragOver(object sender, DragEventArgs e)
        {
            // DragOver reports Link, matching the Link effect that ItemDrag allows. A Copy effect
            // from DragEnter alone would not match it.
            e.Effect = DragDropEffects.Link;
        }

        private void treeView1_MouseDown(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Drop the item where the user wants it placed after allowing them to
        /// drag and drop it in the tree
        /// </summary>
        /// <param name="sender"> source of event fired
        ///     <seealso cref="System.Object"/>
        /// </param>
        /// <param name="e">The ItemDragEventArgs object
        ///     <seealso cref="System.Windows.Forms.ItemDragEventArgs"/>
        /// </param>
        private void treeView1_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // The drag is started with Link as the only allowed effect.
            this.desiredColumnsTreeView.DoDragDrop(e.Item, DragDropEffects.Link);
        }

        /// <summary>
        /// Adds the item to the list view control to let you (the developer) manipulate the
        /// data within the control prior to a user dropping it in the control - not used at this time.
        /// </summary>
        /// <param name="sender"> source of event fired
        ///     <seealso cref="System.Object"/>
        /// </param>
        /// <param name="e">The DragEventArgs object
        ///     <seealso cref="System.Windows.Forms.DragEventArgs"/>
        /// </param>
        private void listView1_DragDrop(object sender, DragEventArgs e)
        {
            // This only accepts string data. A dragged TreeNode or ListViewItem gives null from
            // GetData(typeof(string)).
            this.listView1.Items.Add(new ListViewItem((string)e.Data.GetData(typeof(string))));
        }

        /// <summary>
        /// Changes the cursor to the appropriate type prior to letting go of the mouse button
        /// </summary>
        /// <param name="sender"> source of event fired
        ///     <seealso cref="System.Object"/>
        /// </param>
        /// <param name="e">The DragEventArgs object
        ///     <seealso cref="System.Windows.Forms.DragEventArgs"/>
        /// </param>
        private void listView1_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Link;
        }

        /// <summary>
        /// Drop the item where the user wants it placed after allowing them to
        /// drag and drop it in the listView - not used at this time
        /// </summary>
        /// <param name="sender"> source of event fired
        ///     <seealso cref="System.Object"/>
        /// </param>
        /// <param name="e">The ItemDragEventArgs object
        ///     <seealso cref="System.Windows.Forms.ItemDragEventArgs"/>
        /// </param>
        private void listView1_ItemDrag(object sender, ItemDragEventArgs e)
        {
            this.listView1.DoDragDrop(e.Item, DragDropEffects.Link);
        }

        #endregion


        /// <summary>
        /// Resize handler for tree view control.
        /// </summary>
        /// <param name="sender">source of event fired
        ///     <seealso cref="System.Object"/>
        /// </param>
        /// <param name="e">Information about event response
        ///     <seealso cref="System.EventArgs"/>
        /// </param>
        private void treeView1_SizeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Return the list of columns that refer to values
        /// </summary>
        /// <returns>The list of column names that were defined to collect values when the attributes were transposed.</returns>
        private StringList GetAttributeColumnNames()
        {
            // The names are the visible node texts without the bar prefix, because child Text
            // holds the unprefixed name.
            StringList attrColNames = new StringList();

            // Before any attribute group exists, the result is empty.
            if (attrColNames != null && this.attrColumnsGroupNode != null)
            {
                foreach (ColumnTreeNode node in this.attrColumnsGroupNode.Nodes)
                {
                    if (node != null)
                        attrColNames.Add(node.Text);
                }
            }

            return attrColNames;
        }

        /// <summary>
        /// Check or uncheck all the children of the node that is selected. Update the total count of selected columns to reflect the user's changes.
        /// </summary>
        /// <param name="parentNode">node that was checked or unchecked</param>
        /// <param name="checkNodes">flag that tells us if we are checking or unchecking the node</param>
        private void checkChildNodes(ColumnTreeNode parentNode, bool checkNodes)
        {
            if (parentNode != null)
            { 
                // The count flag is saved and restored rather than set to true, so a caller that
                // already turned counting off keeps it off.
                bool previousUpdateFlag = this.updateColumnCount;

                // Setting each child's Checked may raise tree events. Counting is suppressed
                // during the batch and done once at the end.
                this.updateColumnCount = false;  // Avoid count updates during our tree node child updates.
                foreach (ColumnTreeNode node in parentNode.Nodes)
                {
                    if (node != null)
                        node.Checked = checkNodes;
                }
                // The flag is restored before the check, so one recount runs only if counting was
                // on before the call.
                this.updateColumnCount = previousUpdateFlag;

                if (this.updateColumnCount == true)
                    UpdateSelectionCounts();
            }
        }

        /// <summary>
        /// Count how many columns are currently selected to be handled for the picklist currently displayed.
        /// </summary>
        private void UpdateSelectionCounts()
        {
            // This counts checked children of root nodes, one level down, and checked Type-tagged
            // root groups other than the attribute and required groups.
            int childColumnsSelected = 0;

            int inheritableIdentityColumnsSelected = 0;

            // The number of "Selected" columns depends on the object you are working with. It's always <= the
            // total number of columns, because child columns are selected.
            foreach (ColumnTreeNode node in this.desiredColumnsTreeView.Nodes)
            {
                if (node != null)
                {
                    if (node.Checked && (node.Tag is Type) && !node.Equals(this.attrColumnsGroupNode) && !node.Equals(this.requiredColumnsGroupNode))
                        inheritableIdentityColumnsSelected++;

                    foreach (ColumnTreeNode subNode in node.Nodes)
                    {
                        if (subNode != null && subNode.Checked)
                            childColumnsSelected++;
                    }
                }
            }
        }

        /// <summary>
        /// Based upon the user's information in a tree node, display the column header information and layout in a visible control in the dialog
        /// via the tree node collection of available headings.
        /// </summary>
        /// <param name="forceUpdate">If true, perform an update despite what the type selection state - used when the OK button is first clicked, but equivalent to 'false' when first loading the dialog.</param>
        private void UpdateColumnHeadings(bool forceUpdate)
        {
            // Nothing is rebuilt while no wrapper is selected.
            IdentityWrapper typeIdentWrapper = this.objectTypeComboBox.SelectedItem as IdentityWrapper;

            if (typeIdentWrapper != null)
            {
                try
                {
                    // Layout is suspended while the tree is cleared and refilled. The finally
                    // block resumes it even if a lookup throws.
                    SuspendLayout();
                    // Counting is off during the rebuild. The finally block turns it back on
                    // unconditionally.
                    updateColumnCount = false;

                    AFIdentity newIdentity = typeIdentWrapper.BaseIdentity;
                    Type newTypeQualifier = typeIdentWrapper.TypeQualifier;

                    // Rebuilding is skipped when neither the identity nor the qualifier changed,
                    // unless forced. The qualifier matters because ElementTemplate appears with
                    // several qualifiers.
                    if (forceUpdate || (selectedIdentity != newIdentity || selectedTypeQual != newTypeQualifier))
                    {
                        // Save our settings
                        selectedIdentity = newIdentity;
                        selectedTypeQual = newTypeQualifier;

                        // If we are using an object, fill the desired columns tree with the columns that make sense with the object we have selected...
                        desiredColumnsTreeView.Nodes.Clear();

                        // Set the groups to null, since we are adding new nodes that have changed position in the hierarchy relative to attrColumnsGroupNode!
                        attrColumnsGroupNode = null;
                        // Nodes.Clear discards these nodes. AddAttributeColsToTree creates a new
                        // group only when its field is null, so stale references would make it
                        // reuse a node that is no longer in the tree.
                        attributesGroupNode = null;
                        requiredColumnsGroupNode = null;

                        // This stays false for identities that are not handled below, and the tree
                        // is then left empty.
                        bool validRetrieval = false;
                        AFCsvColumns columnColl = null;

                        // This maps the identity to the AF type whose columns are requested. Many
                        // category identities share AFCategory.
                        switch (newIdentity)
                        {
                            case AFIdentity.Attribute:
                                selectedObjType = typeof(AFAttribute);
                                validRetrieval = true;
                                break;
                            case AFIdentity.AttributeTemplate:
                                selectedObjType = typeof(AFAttributeTemplate);
                                validRetrieval = true;
                                break;
                            case AFIdentity.AttributeLevel2Category:
                            case AFIdentity.AttributeTemplateLevel2Category:
                            case AFIdentity.Category:
                            case AFIdentity.ElementCategoryDefinition:
                            case AFIdentity.CategoryElement:
                            case AFIdentity.EventFrameLevel1Category:
                            case AFIdentity.EventFrameLevel2Category:
                            case AFIdentity.EventFrameTemplateCategoryDefinition:
                            case AFIdentity.EventFrameTemplateLevel2Category:
                            case AFIdentity.EventFrameCategory:
                                selectedObjType = typeof(AFCategory);
                                validRetrieval = true;
                                break;
                                // Requires PI AF extensions - 2.4
                            case AFIdentity.NotificationTemplateCategoryDefinition:
                            case AFIdentity.NotificationContactTemplateCategory:
                                // Notification category identities need both a database and a PI
                                // system that reports the Notifications feature. Otherwise the
                                // tree stays empty.
                                if (db != null && db.PISystem.Supports(PISystemFeatures.Notifications))
                                {
                                    selectedObjType = typeof(AFCategory);
                                    validRetrieval = true;
                                }

                                break;
                            case AFIdentity.Element:
                                selectedObjType = typeof(AFElement);
                                validRetrieval = true;
                                break;
                            case AFIdentity.ElementTemplate:
                                selectedObjType = typeof(AFElementTemplate);
                                validRetrieval = true;
                                break;
                            case AFIdentity.EnumerationSet:
                                selectedObjType = typeof(AFEnumerationSet);
                                validRetrieval = true;
                                break;
                            case AFIdentity.EventFrame:
                                selectedObjType = typeof(AFEventFrame);
                                validRetrieval = true;
                                break;
                            case AFIdentity.Model:
                                selectedObjType = typeof(AFModel);
                                validRetrieval = true;
                                break;
                            case AFIdentity.ReferenceType:
                                selectedObjType = typeof(AFReferenceType);
                                validRetrieval = true;
                                break;
                            case AFIdentity.Transfer:
                                selectedObjType = typeof(AFTransfer);
                                validRetrieval = true;
                                break;
                            case AFIdentity.UOMClass:
                                selectedObjType = typeof(UOMClass);
                                validRetrieval = true;
                                break;
                            case AFIdentity.UOMDatabase:
                                selectedObjType = typeof(UOMDatabase);
                                validRetrieval = true;
                                break;
                            default:
                                // If we are not matching anything in the existing switch statement, we might 
                                // still find a valid selection for a category.
                                if ((newIdentity == categoriesIdentity) && (categoriesIdentity != AFIdentity.None))
                                {
                                    selectedObjType = typeof(AFCategory);
                                    validRetrieval = true;
                                }
                                break;
                        }

                        if (validRetrieval)
                        {
                            if (this.db != null && this.db.PISystem != null)
                            {
                                // ElementTemplate with a qualifier other than AFElement or AFModel
                                // asks for a restricted column set: template, qualifier type,
                                // extended properties (IDictionary) and attribute templates.
                                if (newIdentity == AFIdentity.ElementTemplate && (newTypeQualifier != typeof(AFElement) && newTypeQualifier != typeof(AFModel)))
                                {
                                    List<Type> allowedTypes = new List<Type>();

                                    if (allowedTypes != null)
                                    {
                                        allowedTypes.Add(typeof(AFElementTemplate));
                                        allowedTypes.Add(newTypeQualifier);
                                        allowedTypes.Add(typeof(IDictionary));
                                        allowedTypes.Add(typeof(AFAttributeTemplate));

                                        // Transfers also need port columns, which other qualifiers
                                        // do not get.
                                        if (newTypeQualifier == typeof(AFTransfer))
                                            allowedTypes.Add(typeof(AFPort));

                                        columnColl = db.PISystem.GetCsvColumns(selectedObjType, allowedTypes);
                                    }
                                }
                                else
                                    columnColl = db.PISystem.GetCsvColumns(selectedObjType);
                            }

                            // A null column collection, for example when there is no database,
                            // leaves only the cleared tree.
                            if (columnColl != null)
                            {
                                bool worksheetColValuesFound = false;
                                List<string> worksheetColsFound = new List<string>();

                                if (Globals.ThisAddIn != null)
                                {
                                    // Headers are read from row 1 of the active worksheet, up to
                                    // its used column count. An empty sheet leaves the list empty.
                                    int currentWorkheetColCount = ThisAddIn.GetUsedColumnCount(Globals.ThisAddIn.ActiveWorksheet);

                                    if (currentWorkheetColCount > 0)
                                        ThisAddIn.GetCellValues(null, 1, currentWorkheetColCount, worksheetColsFound);
                                }

                                // This records whether the sheet had headers before the groups
                                // consume entries from the list. Later it decides whether the
                                // sheet overrides saved check states.
                                worksheetColValuesFound = (worksheetColsFound != null && worksheetColsFound.Count > 0);

                                // First, add required columns - these are always added no matter what the rest of the binding is.
                                // This method will extract a separate required columns collection from the parent columnColl, retaining the remainder in the parent container.
                                AddRequiredColsToTree(selectedObjType, columnColl, ref worksheetColsFound);

                                IList<Type> orderedTypes = null;
                                IList<string> orderedRegKeys = null;

                                // orderedTypes and orderedRegKeys are parallel lists.
                                // orderedRegKeys may be shorter or null, which is why index i is
                                // checked against its Count.
                                ArrangeTypes(columnColl, worksheetColsFound, out orderedTypes, out orderedRegKeys);

                                if (orderedTypes != null)
                                {
                                    AFCsvColumns childCols = null;
                                    AFCsvColumns dupCols = null;
                                    // These are the selected type's own columns. Other groups use
                                    // them to drop duplicate columns that also belong to the
                                    // primary type.
                                    AFCsvColumns selectedTypeCols = new AFCsvColumns();

                                    // The selected type's own group receives null here, so it
                                    // keeps all its columns.
                                    if (selectedTypeCols != null)
                                        selectedTypeCols.AddRange(columnColl.FindCsvColumnsByType(selectedObjType));

                                    // Now all of the other columns/objects if bindings are available
                                    for (int i = 0; i < orderedTypes.Count; i++)
                                    {
                                        string regKeyPath = null;

                                        if (orderedRegKeys != null && i < orderedRegKeys.Count)
                                            regKeyPath = orderedRegKeys[i];

                                        Type objType = orderedTypes[i];
                                        if (objType != this.selectedObjType)
                                            dupCols = selectedTypeCols;
                                        else
                                            dupCols = null;

                                        childCols = columnColl.FindCsvColumnsByType(objType);

                                        // worksheetColsFound is passed by ref. Each group removes
                                        // the headers it claims, so later groups cannot claim them
                                        // again.
                                        AddOptionalColsToTree(objType, childCols, dupCols, regKeyPath, worksheetColValuesFound, ref worksheetColsFound);
                                    }
                                }
                            }
                        }

                        // The view is scrolled so the fixed required group at the top is visible
                        // after a rebuild.
                        if (this.requiredColumnsGroupNode != null)
                            this.requiredColumnsGroupNode.EnsureVisible();

                        UpdateSelectionCounts();
                        selectedColDescTextBox.Clear();   // ensure description box is initialized after a change in template
                    }
                }
                finally
                {
                    ResumeLayout();
                    updateColumnCount = true;
                }
            }
        }

        /// <summary>
        /// Based upon the collection of columns retrieved, arrange the types retreived to put the required types first followed by sorted sets 
        /// and unsorted sets of values. This arrangement tries to match the current ordering held in the Excel worksheet and preserve the
        /// sort order changes created by previous successful runs of the add-in.
        /// </summary>
        /// <param name="columnColl">The column collection retrieved.</param>
        /// <param name="colsInWorksheet">The list of columns actually found in the Excel worksheet - may be null/empty.</param>
        /// <param name="arrangedTypeList">The Types retrieved in the new order of choice.</param>
        /// <param name="arrangedRegKeyNames">The corresponding registry key values for the type being arranged.</param>
        private void ArrangeTypes(AFCsvColumns columnColl, IList<string> colsInWorksheet, out IList<Type> arrangedTypeList, out IList<string> arrangedRegKeyNames)
        {
            // arrangedTypes and arrangedRegKeyNames are built in parallel. Each type gets the full
            // path of its saved group key, or an empty string.
            IList<Type> origTypes = null;
            List<Type> arrangedTypes = null;

            arrangedTypeList = null;
            arrangedRegKeyNames = null;

            if (columnColl != null)
            {
                // Types are removed from origTypes as they are placed, so the final pass appends
                // only types not yet placed.
                origTypes = columnColl.Types;
                arrangedTypes = new List<Type>();

                if (origTypes != null && arrangedTypes != null)
                {
                    // Step 1: Get Types found in the current sheet first...
                    if (colsInWorksheet != null && colsInWorksheet.Count > 0)
                    {
                        // This maps each type to its header names, so a sheet header can be traced
                        // back to the group that owns it.
                        Dictionary<Type, IList<string>> typesWcols = new Dictionary<Type, IList<string>>();
                        List<string> currentHdgCols = new List<string>();

                        foreach (Type type in origTypes)
                        {
                            AFCsvColumns subCols = columnColl.FindCsvColumnsByType(type);

                            if (subCols != null)
                            {
                                IList<string> headers = subCols.Headers;
                                typesWcols[type] = headers;

                                // The primary type's headers are kept separately so they win over
                                // other types that share a header name.
                                if (type == this.selectedObjType)
                                {
                                    if (currentHdgCols != null)
                                        currentHdgCols.AddRange(headers);
                                }
                            }
                        }

                        // Step 1. Types are placed in the order their first header appears in the
                        // sheet. For example, headers [Name, |Temp, Layer] give [selected type,
                        // AFValue, the type owning Layer].
                        foreach (string header in colsInWorksheet)
                        {
                            if (!string.IsNullOrEmpty(header))
                            {
                                if (currentHdgCols != null && currentHdgCols.Contains(header, StringComparer.OrdinalIgnoreCase))
                                {
                                    if (!arrangedTypes.Contains(this.selectedObjType))
                                    {
                                        arrangedTypes.Add(this.selectedObjType);

                                        if (origTypes.Contains(this.selectedObjType))
                                            origTypes.Remove(this.selectedObjType);
                                    }
                                }
                                else if (ThisAddIn.HeaderIsTransposedAttribute(header) && ThisIsForTransposedAttributes(this.selectedObjType, typeof(AFValue)))
                                {
                                    if (!arrangedTypes.Contains(typeof(AFValue)))
                                    {
                                        arrangedTypes.Add(typeof(AFValue));

                                        if (origTypes.Contains(typeof(AFValue)))
                                            origTypes.Remove(typeof(AFValue));
                                    }
                                }
                                else if (typesWcols != null)
                                {
                                    bool foundType = false;
                                    Type foundHeaderType = typeof(object);

                                    foreach (Type type in origTypes)
                                    {
                                        IList<string> values = typesWcols[type];

                                        // The first type in origTypes whose headers contain the
                                        // name wins. Types already placed were removed and cannot
                                        // match again.
                                        if (values != null && values.Contains(header, StringComparer.OrdinalIgnoreCase))
                                        {
                                            foundHeaderType = type;
                                            foundType = true;
                                            break;
                                        }
                                    }

                                    if (foundType && !arrangedTypes.Contains(foundHeaderType))
                                    {
                                        arrangedTypes.Add(foundHeaderType);

                                        if (origTypes.Contains(foundHeaderType))
                                            origTypes.Remove(foundHeaderType);
                                    }
                                }
                            }
                        }
                    }

                    // Step 2: If there are any changes to the order of the types, apply these changes to the results
                    // First, pick the parent type containter from the registry and save a search on the child containers
                    string parentRegKeyPath = NonTranslatable.LABEL_ExcelColumnHeadersRegKey + @"\" + GetSelectedIdentityString();

                    List<string> registryKeys = GetSortedChildRegKeys(parentRegKeyPath);
                    if (registryKeys != null && registryKeys.Count > 0)
                    {
                        // Filter out the required columns index kept in the registry to avoid a bad enumeration later - not all of the
                        // columns may be in the current collection.
                        string reqdColsIndexStr = UserSettings.GetRegistryString(parentRegKeyPath, NonTranslatable.LABEL_RequiredColumnsIndexRegValue, string.Empty);

                        if (arrangedTypes.Count > 0)
                        {
                            // First, search to see of the any columns in our temporary arrange list correspond to any entries in the registry; if
                            // they do, we will set their values for this current instance in the registry.
                            foreach (Type theType in arrangedTypes)
                            {
                                string regKeyName = string.Empty;

                                foreach (string theKeyStr in registryKeys)
                                {
                                    if (!string.IsNullOrEmpty(theKeyStr) && !string.Equals(theKeyStr, reqdColsIndexStr, StringComparison.OrdinalIgnoreCase))
                                    {
                                        string fullKeyPath = parentRegKeyPath + @"\" + theKeyStr;
                                        string foundKeyType = UserSettings.GetRegistryString(fullKeyPath, NonTranslatable.LABEL_ExcelColumnHeaderAFObjectTypeRegValue, string.Empty);

                                        if (string.Equals(theType.Name, foundKeyType, StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (arrangedRegKeyNames == null)
                                                arrangedRegKeyNames = new List<string>();

                                            if (arrangedRegKeyNames != null)
                                            {
                                                arrangedRegKeyNames.Add(fullKeyPath);
                                                regKeyName = theKeyStr;
                                                break;
                                            }
                                        }
                                    }
                                }

                                // A consumed key is removed so the second pass cannot place its
                                // type again. Unmatched types keep an empty entry to stay aligned.
                                if (!string.IsNullOrEmpty(regKeyName))
                                    registryKeys.Remove(regKeyName);
                                else
                                {
                                    if (arrangedRegKeyNames == null)
                                        arrangedRegKeyNames = new List<string>();

                                    if (arrangedRegKeyNames != null)
                                        arrangedRegKeyNames.Add(string.Empty);
                                }
                            }
                        }

                        // Second, Search the registry keys for any types that weren't grabbed in the first pass
                        foreach (string theKeyStr in registryKeys)
                        {
                            // Remaining saved groups are added in saved order after the
                            // sheet-ordered ones.
                            if (!string.IsNullOrEmpty(theKeyStr) && !string.Equals(theKeyStr, reqdColsIndexStr, StringComparison.OrdinalIgnoreCase))
                            {
                                string fullKeyPath = parentRegKeyPath + @"\" + theKeyStr;
                                string foundType = UserSettings.GetRegistryString(fullKeyPath, NonTranslatable.LABEL_ExcelColumnHeaderAFObjectTypeRegValue, string.Empty);

                                if (!string.IsNullOrEmpty(foundType))
                                {
                                    bool typeKeyFound = false;

                                    foreach (Type type in origTypes)
                                    {
                                        // The registry keys are stored in the case used in for the type names; this should not change - the names are
                                        // driven by the structure in the PI System.

                                        if (!arrangedTypes.Contains(type) && string.Equals(foundType, type.Name, StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (arrangedRegKeyNames == null)
                                                arrangedRegKeyNames = new List<string>();

                                            if (arrangedRegKeyNames != null)
                                                arrangedRegKeyNames.Add(fullKeyPath);

                                            arrangedTypes.Add(type);
                                            origTypes.Remove(type);
                                            typeKeyFound = true;
                                            break;
                                        }
                                    }

                                    if (!typeKeyFound)
                                    {
                                        // Second pass checks for transposed attributes - these look unique because they aren't associated with a type that was really found itself.
                                        if (UserSettings.GetBool(fullKeyPath, NonTranslatable.LABEL_ExcelTransposedAttributesValue, false))
                                        {
                                            // Re-associate the found properties, if they exist, to the correct AF object type associated with the attribute columns
                                            if (arrangedRegKeyNames == null)
                                                arrangedRegKeyNames = new List<string>();

                                            if (arrangedRegKeyNames != null)
                                                arrangedRegKeyNames.Add(fullKeyPath);

                                            arrangedTypes.Add(typeof(AFValue));
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The last pass appends every type still unplaced, in its original order and
                    // with an empty key path, so no group is lost.
                    if (origTypes.Count > 0)
                    {
                        if (arrangedRegKeyNames == null)
                            arrangedRegKeyNames = new List<string>();

                        foreach (Type type in origTypes)
                        {
                            arrangedTypes.Add(type);

                            if (arrangedRegKeyNames != null)
                                arrangedRegKeyNames.Add(string.Empty);
                        }
                    }

                    arrangedTypeList = arrangedTypes;
                }
            }
        }

        /// <summary>
        /// This method adds the collection of required columns to the tree. It removes them from the parent collection and
        /// places them in an immvoable "Required" columns section of the tree.
        /// </summary>
        /// <param name="objType">The AF object type population to use.</param>        
        /// <param name="columnColl">The ordered column collection retrieved - required columns will be isolated from the parent and removed.</param>
        /// <param name="colsInWorksheet">Any columns found in the Excel worksheet</param>
        private void AddRequiredColsToTree(Type objType, AFCsvColumns columnColl, ref List<string> colsInWorksheet)
        {
            if (columnColl != null)
            {
                // GetRequiredCsvColumns provides the required set. The caller relies on these
                // columns being taken out of columnColl.
                AFCsvColumns reqdCols = columnColl.GetRequiredCsvColumns();

                if (reqdCols != null)
                {
                    Font headerFont = null;

                    // The group node is created even when there are no required columns, but it is
                    // only added to the tree when at least one exists.
                    requiredColumnsGroupNode = new ColumnTreeNode(Resources.LABEL_Required_Columns);

                    if (requiredColumnsGroupNode != null && reqdCols != null && reqdCols.Count > 0)
                    {
                        // The required group cannot move. Later code also makes it and its
                        // children uncheckable.
                        requiredColumnsGroupNode.IsMovable = false;
                        requiredColumnsGroupNode.ToolTipText = Resources.TOOLTIP_TEXT_RequiredColumnsTreeNode;
                        if (headerFont == null)
                            headerFont = new Font(desiredColumnsTreeView.Font, FontStyle.Italic);

                        if (headerFont != null)
                            requiredColumnsGroupNode.NodeFont = headerFont;

                        requiredColumnsGroupNode.BackColor = Color.LightGray;
                        // The group is tagged with the selected type, so SaveColumnInformation
                        // records that type name for it.
                        requiredColumnsGroupNode.Tag = objType;
                        this.desiredColumnsTreeView.Nodes.Add(requiredColumnsGroupNode);

                        bool nodeIsExpanded = false;

                        string colHeaderRegKey = NonTranslatable.LABEL_ExcelColumnHeadersRegKey + @"\" + GetSelectedIdentityString();
                        // This is the index of the required group's saved key, written by
                        // SaveColumnInformation. It is empty before the first save.
                        string requiredRegSortedIndex = UserSettings.GetRegistryString(colHeaderRegKey, NonTranslatable.LABEL_RequiredColumnsIndexRegValue, string.Empty);

                        IList<AFCsvColumn> orderedReqdCols = new List<AFCsvColumn>();

                        if (orderedReqdCols != null)
                        {
                            // Step 1 - merge columns we found in our search 
                            if (colsInWorksheet != null && colsInWorksheet.Count > 0)
                            {
                                string hid = string.Empty;
                                // The first required column is always placed first, ahead of any
                                // sheet order, and its header is removed from the sheet list.
                                AFCsvColumn hidCol = reqdCols[0];
                                if (hidCol != null)
                                {
                                    hid = hidCol.Name;
                                    orderedReqdCols.Add(hidCol);
                                    reqdCols.Remove(hidCol);
                                    colsInWorksheet.Remove(hid);
                                    hidCol = null;
                                }

                                // The count is taken after the first column, so only further sheet
                                // matches decide whether the group starts expanded.
                                int orderedReqColCountOrig = orderedReqdCols.Count;

                                // Merge to our first valid Id
                                ExtractWorksheetColumns(ref reqdCols, ref colsInWorksheet, ref orderedReqdCols);

                                // Register whether or not a matching set of required columns was found
                                nodeIsExpanded = (orderedReqdCols.Count > orderedReqColCountOrig) ? true : false;
                            }

                            // Step 2 - merge columns in back to our first column elsewhere
                            if (!string.IsNullOrEmpty(requiredRegSortedIndex))
                            {
                                string requiredRegPath = colHeaderRegKey + @"\" + requiredRegSortedIndex;

                                // Without sheet matches, the saved expand state is used,
                                // defaulting to collapsed.
                                if (!nodeIsExpanded)
                                    nodeIsExpanded = UserSettings.GetBool(requiredRegPath, NonTranslatable.LABEL_ExcelColumnHeaderWasExpandedRegValue, false);

                                List<string> childKeys = GetSortedChildRegKeys(requiredRegPath);
                                if (childKeys != null && childKeys.Count > 0)
                                {
                                    for (int i = 0; i < childKeys.Count; i++)
                                    {
                                        string keyName = childKeys[i];

                                        if (!string.IsNullOrEmpty(keyName))
                                        {
                                            string foundKeyStr = UserSettings.GetRegistryString(requiredRegPath + @"\" + keyName, NonTranslatable.LABEL_ExcelColumnHeaderNameRegValue, string.Empty);
                                            if (!string.IsNullOrEmpty(foundKeyStr))
                                            {
                                                // Lookup uses a probe column built only from the
                                                // name, so IndexOf depends on AFCsvColumn equality
                                                // comparing by name.
                                                int index = reqdCols.IndexOf(new AFCsvColumn(true, string.Empty, foundKeyStr, string.Empty, typeof(AFObject), typeof(string)));

                                                if (index >= 0)
                                                {
                                                    AFCsvColumn col = reqdCols[index];

                                                    if (col != null)
                                                    {
                                                        // Saved order is applied only to columns the sheet
                                                        // did not already place, because placed ones were
                                                        // removed from reqdCols.
                                                        orderedReqdCols.Add(col);
                                                        reqdCols.Remove(col);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Step 3 - add back remaining found columns
                            if (reqdCols.Count > 0)
                            {
                                // Required columns with neither a sheet position nor a saved key
                                // are added last, in retrieval order.
                                foreach (AFCsvColumn col in reqdCols)
                                {
                                    if (col != null)
                                        orderedReqdCols.Add(col);
                                }
                            }
                        }
                        else
                            orderedReqdCols = reqdCols;

                        foreach (AFCsvColumn reqdCol in orderedReqdCols)
                        {
                            if (reqdCol != null)
                            {
                                ColumnTreeNode childNode = new ColumnTreeNode();

                                if (childNode != null)
                                {
                                    // The Selected column is pinned in place inside the required
                                    // group.
                                    if (reqdCol.Name.Equals(NonTranslatable.COL_HDG_Selected, StringComparison.OrdinalIgnoreCase))
                                        childNode.IsMovable = false;
                                    
                                    childNode.Text = reqdCol.Name;
                                    childNode.Name = reqdCol.Name;
                                    childNode.Tag = reqdCol;
                                    // Required columns are always checked, whatever the saved
                                    // state says.
                                    childNode.Checked = true;

                                    if (headerFont != null)
                                        childNode.NodeFont = headerFont;

                                    childNode.BackColor = Color.LightGray;
                                    requiredColumnsGroupNode.Nodes.Add(childNode);
                                }
                            }
                        }



                        // The group is checked before CanCheck is cleared, so the checked state is
                        // in place before checking is locked.
                        requiredColumnsGroupNode.Checked = true;

                        // Synchronize display of 'Required' column in excel header information to PI Builder logic
                        if (nodeIsExpanded)
                            requiredColumnsGroupNode.Expand();

                        // selectDeselectAllColumns skips nodes with CanCheck false, so select and
                        // deselect all never untick required columns.
                        requiredColumnsGroupNode.CanCheck = false;
                        foreach (ColumnTreeNode node in requiredColumnsGroupNode.Nodes)
                        {
                            if (node != null)
                                node.CanCheck = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the the collection of optional columns to the tree view control. This will include groups along with objects defined for them that
        /// correspond to the object configured at the parent level. The user may override the checked status of these optional columns, add attribute columns
        /// to the collection of value columns, or modify whether or not these columns are movable inside of Excel.
        /// </summary>
        /// <param name="parentObjectType">The parent AF object type that corresponds to the displayed columns collection.</param>        
        /// <param name="optionalColumns">The collection of optional column headers - attribute column header data is included here but not displayed until converted.</param>        
        /// <param name="duplicateColumns">A collection of Columns that are being added to the gorup of optional columns that refer to the same object - used to remove duplicate columns. May be null.</param>
        /// <param name="regKeyPath">The path to the registry key for the group of columns being added.</param>
        /// <param name="columnsSpecifiedInWorksheet">Flag that indicates whether or not columns were specified in the current Excel worksheet</param>
        /// <param name="colsInWorksheet">List of columns found in the current Excel worksheet.</param>
        private void AddOptionalColsToTree(Type parentObjectType, AFCsvColumns optionalColumns, AFCsvColumns duplicateColumns, string regKeyPath, bool columnsSpecifiedInWorksheet, ref List<string> colsInWorksheet)
        {
            // Every call creates a parent node. In the transposed-attribute branch it is never
            // added to the tree.
            ColumnTreeNode columnParentNode = new ColumnTreeNode();

            if (columnParentNode != null)
            {
                bool nodeIsChecked = false;
                bool nodeExpanded = false;
                bool childNodeExpanded = false;
                bool nodeIsMovable = true;
                bool nodeIsAttrColNodeForTransposedAttributes = false;

                string nodeName = string.Empty;
                string nodeDesc = string.Empty;
                // Name, tooltip and saved flags come from the group's registry key. With no key,
                // defaults apply and the transposed flag comes from the type.
                GetColumnGroupInformation(parentObjectType, regKeyPath, out nodeName, out nodeDesc, out nodeIsMovable, out nodeIsChecked, out nodeExpanded, out nodeIsAttrColNodeForTransposedAttributes);

                // If we are asked to create this node as attribute columns section, 
                if (nodeIsAttrColNodeForTransposedAttributes)
                {
                    List<string> attrValue = null;
                    // The attribute group's saved child keys give the column names when the sheet
                    // has none.
                    List<string> regKeyValues = GetSortedChildRegKeys(regKeyPath);

                    if (colsInWorksheet != null && colsInWorksheet.Count > 0)
                    {
                        // Bar-prefixed headers are taken out of the sheet list here, so later
                        // groups do not see them.
                        attrValue = ExtractAttributeColumnNames(ref colsInWorksheet);
                    }

                    if (attrValue != null && attrValue.Count > 0)
                    {
                        // Attribute headers found in the sheet open the group so the user sees
                        // them.
                        nodeExpanded = true;
                    }
                    else if (columnsSpecifiedInWorksheet)
                    {
                        // We want to respect our worksheet layout - the headers have been sorted accordingly. We will not default-in any
                        // columns that the user doesn't have in the worksheet when we are asked to override the settings.
                        nodeIsChecked = false;
                        nodeExpanded = false;
                    }

                    // This method will create the attribute group node depending upon various factors of the binding - call even with empty lists involved.
                    AddAttributeColsToTree(attrValue, regKeyPath, regKeyValues, false, nodeIsMovable, nodeIsChecked, nodeExpanded);
                }
                else
                {
                    // Add the node to the tree the first time around
                    columnParentNode.Text = nodeName;
                    columnParentNode.IsMovable = nodeIsMovable;
                    columnParentNode.Tag = parentObjectType;

                    // The attributes group is remembered separately from the transposed attribute
                    // columns group.
                    if ((parentObjectType == typeof(AFAttribute)) || (parentObjectType == typeof(AFAttributeTemplate)))
                        attributesGroupNode = columnParentNode;

                    columnParentNode.Checked = nodeIsChecked;
                    columnParentNode.ToolTipText = nodeDesc;
                    // Only the group for the selected type is marked primary and shown in italics.
                    // selectDeselectAllColumns also updates PreviouslyChecked only for it.
                    columnParentNode.IsPrimarySelectedType = (parentObjectType == this.selectedObjType);

                    if (columnParentNode.IsPrimarySelectedType)
                        columnParentNode.NodeFont = new Font(this.desiredColumnsTreeView.Font, FontStyle.Italic);

                    this.desiredColumnsTreeView.Nodes.Add(columnParentNode);

                    // Add children columns, if any.

                    if (optionalColumns != null)
                    {
                        if (duplicateColumns != null)
                        {
                            // Non-required columns that also belong to the primary type are
                            // removed here, so they appear only under the primary group.
                            foreach (AFCsvColumn col in duplicateColumns)
                            {
                                if (col != null && !col.IsRequired)
                                    optionalColumns.Remove(col);
                            }
                        }

                        IList<AFCsvColumn> orderedCols = null;
                        IList<AFCsvColumn> foundWorksheetCols = null;  // May be null!
                        IList<string> regSortedCollKeys = null;

                        // colsInWorksheet is passed by ref. Headers this group claims are removed
                        // for the groups that follow.
                        ArrangeColumns(regKeyPath, optionalColumns, ref colsInWorksheet, out orderedCols, out regSortedCollKeys, out foundWorksheetCols);
                        if (orderedCols != null)
                        {
                            int foundWksheetColCount = 0;
                            int foundMissingWksheetColCount = 0;

                            for (int i = 0; i < orderedCols.Count; i++)
                            {
                                AFCsvColumn col = orderedCols[i];

                                // Required columns are skipped because they already appear under
                                // the required group.
                                if (col != null && !col.IsRequired)
                                {
                                    string regKeyStr = null;

                                    if (regSortedCollKeys != null)
                                    {
                                        // Registry paths line up with orderedCols by index. Beyond
                                        // the list, the column gets defaults.
                                        if (i < regSortedCollKeys.Count)
                                            regKeyStr = regSortedCollKeys[i];
                                    }

                                    GetColumnInformation(col, regKeyStr, out nodeIsMovable, out nodeIsChecked, out childNodeExpanded);

                                    // If we are not forcing the checkboxes to look a certain way, we should try to re-synch the
                                    // checkbox settings in the registry with what is defined in the Excel worksheet.
                                    if (columnsSpecifiedInWorksheet)
                                    {
                                        if (foundWorksheetCols != null && foundWorksheetCols.Contains(col))
                                            nodeIsChecked = true;
                                        else
                                            nodeIsChecked = false;
                                    }

                                    ColumnTreeNode childNode = new ColumnTreeNode();

                                    if (childNode != null)
                                    {
                                        childNode.Name = col.Name;
                                        // The node shows ShortName but is named by full Name.
                                        // SaveColumnInformation stores Name, so saved settings
                                        // match by full name.
                                        childNode.Text = col.ShortName;
                                        childNode.IsMovable = nodeIsMovable;
                                        childNode.Tag = col;
                                        // The child is added to the parent before Checked is set,
                                        // so the node belongs to the tree when its check state
                                        // changes.
                                        columnParentNode.Nodes.Add(childNode);

                                        childNode.Checked = nodeIsChecked;
                                        if (nodeIsChecked)
                                            foundWksheetColCount++;
                                        else
                                            foundMissingWksheetColCount++;

                                        if (childNodeExpanded)
                                            childNode.Expand();
                                    }
                                }
                            }

                            // Use the information retrieved in the loop to set whether or not the parent node should be checked accordingly.
                            if (foundWksheetColCount > 0)
                            {
                                columnParentNode.Checked = true;

                                if (columnsSpecifiedInWorksheet)
                                    nodeExpanded = true;
                            }
                            else if (foundMissingWksheetColCount > 0)
                            {
                                columnParentNode.Checked = false;

                                // We want to respect our worksheet layout - the headers have been sorted accordingly, but
                                // the parent node has been unchecked. Respect collapse state for all columns.
                                if (columnsSpecifiedInWorksheet)
                                    nodeExpanded = false;
                            }

                            if (nodeExpanded)
                                columnParentNode.Expand();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get whether or not the node specified (could be the group) is checked/unchecked, movable/not movable, or is expanded/collapsed
        /// </summary>
        /// <param name="t">The object type associated with this tree node</param>
        /// <param name="regKeyPath">The registry key path associated with this node.</param>
        /// <param name="nodeName">[Optional] The node name to use in the column chooser tree</param>
        /// <param name="nodeDesc">[Optional] The node description/tootip to use in the column chooser tree</param>
        /// <param name="nodeIsMovable">[Optional] Whether or not the node is movable in the column chooser tree</param>
        /// <param name="nodeIsChecked">[Optional] Whether or not the node is checked in the column chooser tree</param>
        /// <param name="nodeIsExpanded">[Optional] Whether or not the node is expanded in the column chooser tree</param>
        /// <param name="nodeIsTransposedAttributes">[Optional] Whether or not the node value should be converted to transposed attributes</param>
        private void GetColumnGroupInformation(Type t, string regKeyPath, out string nodeName, out string nodeDesc,
                                               out bool nodeIsMovable, out bool nodeIsChecked, out bool nodeIsExpanded, out bool nodeIsTransposedAttributes)
        {
            // See if the registry entries exists; get the settings if they do
            nodeName = string.Empty;
            // Every output is given a default first, so each early branch only overrides the
            // fields it needs.
            nodeDesc = string.Empty;
            nodeIsMovable = true;
            nodeIsChecked = false;
            nodeIsExpanded = false;
            nodeIsTransposedAttributes = false;     // default

            // Custom group names apply only to element, event frame, model, transfer and analysis
            // identities. Element templates have their own smaller set below.
            if ((this.selectedIdentity == AFIdentity.Element) || (this.selectedIdentity == AFIdentity.EventFrame) || (this.selectedIdentity == AFIdentity.Model)
                || (this.selectedIdentity == AFIdentity.Transfer) || (this.selectedIdentity == AFIdentity.Analysis))
            {
                if (t == typeof(IDictionary))
                {
                    nodeName = NonTranslatable.LABEL_ExtendedProperty;
                    nodeDesc = Resources.TOOLTIP_TEXT_ExtendedProperties;
                }
                else if (t == typeof(AFEventFrames) && this.selectedIdentity == AFIdentity.EventFrame)
                {
                    nodeName = Resources.LABEL_ChildEventFrames;
                    nodeDesc = Resources.TOOLTIP_TEXT_ChildEventFrames;
                    // Child event frame, child element and reference groups are fixed in place.
                    nodeIsMovable = false;
                }
                else if (t == typeof(AFElements))
                {
                    if ((this.selectedIdentity == AFIdentity.Element) || (this.selectedIdentity == AFIdentity.Model))
                    {
                        nodeName = Resources.LABEL_ChildElements;
                        nodeDesc = Resources.TOOLTIP_TEXT_ChildElements;
                    }
                    else if (this.selectedIdentity != AFIdentity.Transfer)
                    {
                        nodeName = Resources.LABEL_ElementReferences;
                        nodeDesc = Resources.TOOLTIP_TEXT_ElementReferences;
                    }
                    nodeIsMovable = false;
                }
                else if (t == typeof(AFReferenceTypes))
                {
                    if ((this.selectedIdentity == AFIdentity.Element) || (this.selectedIdentity == AFIdentity.Model))
                    {
                        nodeName = Resources.LABEL_ElementReferences;
                        nodeDesc = Resources.TOOLTIP_TEXT_ElementReferences;
                    }
                    else if (this.selectedIdentity != AFIdentity.Transfer)
                    {
                        nodeName = Resources.LABEL_EventFrameReferences;
                        nodeDesc = Resources.TOOLTIP_TEXT_EventFrameReferences;
                    }
                    nodeIsMovable = false;
                }
                else if (t == typeof(AFLayers))
                {
                    nodeName = AFIdentity.Layer.ToString();
                    nodeDesc = Resources.TOOLTIP_TEXT_Layers;
                }
                else if (t == typeof(AFNotificationContactTemplate))
                {
                    nodeName = Resources.LABEL_NotificationEndpoints;
                    nodeDesc = Resources.TOOLTIP_TEXT_NotificationEndpoint;
                }
            }
            else if (this.selectedIdentity == AFIdentity.ElementTemplate)
            {
                if (t == typeof(AFElementTemplate))
                {
                    // The template's own group takes the combo box's display text.
                    nodeName = this.objectTypeComboBox.Text;
                }
                else if (t == typeof(IDictionary))
                {
                    nodeName = NonTranslatable.LABEL_ExtendedProperty;
                    nodeDesc = Resources.TOOLTIP_TEXT_ExtendedProperties;
                }
            }

            if (string.IsNullOrEmpty(nodeName))
            {
                // For any group not named above, a leading LABEL_ObjectPrefix is stripped from the
                // type name, ignoring case.
                if (t.Name.StartsWith(NonTranslatable.LABEL_ObjectPrefix, StringComparison.OrdinalIgnoreCase))
                    nodeName = t.Name.Substring(NonTranslatable.LABEL_ObjectPrefix.Length);
                else
                    nodeName = t.Name;
            }

            if (string.IsNullOrEmpty(nodeDesc))
            {
                // The default tooltip formats the chosen name into the resource string using the
                // current UI culture.
                nodeDesc = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.TOOLTIP_TEXT_ObjectColumnsTreeNode, nodeName);
            }

            // -1 marks "nothing saved", so such a group starts checked. Any stored value other
            // than NodeChecked shows it unchecked.
            int regCheckState = UserSettings.GetInt(regKeyPath, NonTranslatable.LABEL_ExcelColumnHeaderCheckStateRegValue, -1);
            if (regCheckState == -1)
            {
                nodeIsChecked = true;
            }
            else
                nodeIsChecked = (regCheckState == NodeChecked) ? true : false;

            nodeIsExpanded = UserSettings.GetBool(regKeyPath, NonTranslatable.LABEL_ExcelColumnHeaderWasExpandedRegValue, true);

            // If we are asked to put the object for attribute values, override the bool flag for enabling transposed attribute headers
            // If it's present, even a default false value will override how this node shows up in Excel.
            if (!string.IsNullOrEmpty(regKeyPath))
            {
                nodeIsTransposedAttributes = UserSettings.GetBool(regKeyPath, NonTranslatable.LABEL_ExcelTransposedAttributesValue, false);
            }
            else
                nodeIsTransposedAttributes = ThisIsForTransposedAttributes(this.selectedObjType, t);
        }

        /// <summary>
        /// Add the collection of attribute column headers to the tree for the specified object. The column names are taken either from
        /// the list provided or from the registry.
        /// </summary>
        /// <param name="colNames">A list of attribute column names that represent individual values to display for this group columns expandable group object</param>
        /// <param name="parentRegKeyRelativePath">The path of the parent registry key of the attribute columns.</param>
        /// <param name="regKeyNames">The list of registry key names associated with the attribute columns.</param>
        /// <param name="addAtDefaultLocation">Whether or not we should add the group collecton at the the default, end of the Tree location.</param>
        /// <param name="groupIsMovable">[Optional] Whether or not the columns branch group in the tree view is movable relative to other root nodes elsewhere in the tree view.</param>
        /// <param name="groupIsChecked">[Optional] Whether or not the columns branch group in the  tree view is checked</param>
        /// <param name="groupIsExpanded">[Optional] Whether or not the columns group in the tree view branch is expanded for display.</param>
        private void AddAttributeColsToTree(IList<string> colNames, string parentRegKeyRelativePath, IList<string> regKeyNames, bool addAtDefaultLocation, bool groupIsMovable, bool groupIsChecked, bool groupIsExpanded)
        {
            // An attribute group that already exists is reused. Only new groups get positioned,
            // checked and expanded from the arguments.
            bool nodeAlreadyExisted = (this.attrColumnsGroupNode != null);

            List<string> origSortedRegKeys = null;

            // First, If I don't have one of these guys instantiated, 
            if (!nodeAlreadyExisted)
            {
                attrColumnsGroupNode = new ColumnTreeNode(Resources.LABEL_Attribute_Columns);
                if (attrColumnsGroupNode != null)
                {
                    attrColumnsGroupNode.Tag = typeof(AFValue);
                    attrColumnsGroupNode.ToolTipText = Resources.TOOLTIP_TEXT_AttributeColumnsTreeNode;

                    bool addedAtDefaultLocation = false;

                    // This is the common case - add the first time around the node at the bottom, so its placed as the last on the list of nodes.
                    if (addAtDefaultLocation)
                    {
                        int nodeCount = desiredColumnsTreeView.Nodes.Count;

                        if (nodeCount > 0)
                        {
                            // The scan stops before index 0, so the group is never placed ahead of
                            // the first root node. If no movable node is found, it is added at the
                            // end.
                            for (int index = nodeCount - 1; index > 0; index--)
                            {
                                ColumnTreeNode rootNode = this.desiredColumnsTreeView.Nodes[index] as ColumnTreeNode;

                                if ((rootNode != null) && (rootNode.IsMovable == true))
                                {
                                    desiredColumnsTreeView.Nodes.Insert(index + 1, attrColumnsGroupNode);
                                    addedAtDefaultLocation = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (!addedAtDefaultLocation)
                        this.desiredColumnsTreeView.Nodes.Add(attrColumnsGroupNode);

                    // These are set only on creation, so a later call never resets the user's
                    // movable or checked choice.
                    attrColumnsGroupNode.IsMovable = groupIsMovable;
                    attrColumnsGroupNode.Checked = groupIsChecked;
                }
            }

            // Then, if I don't have my hands on any column values, but I have node keys, try to grab column values from the registry
            if (attrColumnsGroupNode != null)
            {
                // With no names given, names are rebuilt from the saved keys. With names given,
                // existing children are cleared and replaced.
                if (colNames == null)
                {
                    // try to use registry key names to really instantiate our specified collection (from the Excel worksheet...)
                    if (regKeyNames != null)
                    {
                        origSortedRegKeys = new List<string>();
                        colNames = new List<string>();

                        foreach (string regKeyName in regKeyNames)
                        {
                            if (!string.IsNullOrEmpty(regKeyName))
                            {
                                // Full key paths and names are collected in the same loop and skip
                                // the same empty entries, so index i refers to the same column in
                                // both lists.
                                string regKeyFullPath = parentRegKeyRelativePath + "\\" + regKeyName;

                                if (!string.IsNullOrEmpty(regKeyFullPath) && origSortedRegKeys != null)
                                    origSortedRegKeys.Add(regKeyFullPath);

                                string colValue = UserSettings.GetRegistryString(regKeyFullPath, NonTranslatable.LABEL_ExcelColumnHeaderNameRegValue, string.Empty);
                                // Saved names may include the bar, which is stripped so node Text
                                // always holds the bare name.
                                if (ThisAddIn.HeaderIsTransposedAttribute(colValue))
                                    colNames.Add(colValue.Substring(1));
                                else
                                    colNames.Add(colValue);
                            }
                        }
                    }
                }
                else
                    attrColumnsGroupNode.Nodes.Clear();

                if (colNames != null)
                {
                    for (int i = 0; i < colNames.Count; i++)
                    {
                        string s = colNames[i];

                        // Empty names add no node. This also drops saved keys whose name value is
                        // missing.
                        if (!string.IsNullOrEmpty(s))        // some requirements require this!
                        {
                            // Correct the issue of the user having a different number of spaces before and after the bar, but enable them to have attribute columns with | in the name!
                            string prefixedName = null;

                            // Whitespace around bars is removed before the prefix check. For
                            // example, " | Temp" becomes "|Temp" and is not prefixed twice; "Temp"
                            // becomes "|Temp".
                            string fixedPipeAttributeName = this.CorrectPipeSymbol(s);
                            if (!ThisAddIn.HeaderIsTransposedAttribute(fixedPipeAttributeName))
                                prefixedName = "|" + fixedPipeAttributeName;
                            else
                                prefixedName = fixedPipeAttributeName;

                            // Value columns are built on the fly, with the bar-prefixed header as
                            // their name and AFValue as their object type.
                            AFCsvColumn attributeValueCol = new AFCsvColumn(false, string.Empty, prefixedName, string.Empty, typeof(AFValue), typeof(object));

                            if (attributeValueCol != null)
                            {
                                bool addNode = true;

                                foreach (ColumnTreeNode existingNode in this.attrColumnsGroupNode.Nodes)
                                {
                                    // Duplicates are detected by the bare name, ignoring case, so
                                    // "Temp" and "|temp" produce one node.
                                    if (existingNode != null && existingNode.Text.Equals(s, StringComparison.OrdinalIgnoreCase))
                                    {
                                        addNode = false;
                                        break;
                                    }
                                }

                                if (addNode)
                                {
                                    ColumnTreeNode childNode = new ColumnTreeNode();

                                    if (childNode != null)
                                    {
                                        bool nodeIsChecked = true;
                                        bool nodeIsExpanded = true;
                                        bool nodeIsMovable = true;

                                        // We have a particular order, so we want to pick up the settings if we already have them.
                                        if (origSortedRegKeys != null && i < origSortedRegKeys.Count)
                                            GetColumnInformation(attributeValueCol, origSortedRegKeys[i], out nodeIsMovable, out nodeIsChecked, out nodeIsExpanded);

                                        // An unchecked group forces all its new children
                                        // unchecked, whatever was saved.
                                        if (!groupIsChecked)
                                            nodeIsChecked = false;

                                        // Name holds the prefixed header that
                                        // SaveColumnInformation stores. Text holds the bare name
                                        // shown in the tree.
                                        childNode.Name = prefixedName;
                                        childNode.Text = s;
                                        childNode.Tag = attributeValueCol;
                                        childNode.Checked = nodeIsChecked;
                                        childNode.IsMovable = nodeIsMovable;
                                        attrColumnsGroupNode.Nodes.Add(childNode);

                                        if (nodeIsExpanded)
                                            childNode.Expand();
                                    }
                                }
                            }
                        }
                    }
                }

                // If this is the first time, if we are asked to do so, automatically open the node so they see a list of columns.
                if (!nodeAlreadyExisted && groupIsExpanded == true)
                    this.attrColumnsGroupNode.Expand();

                // Make sure we can see  this group - regardless of where we added it!
                attrColumnsGroupNode.EnsureVisible();
            }
        }

        /// <summary>
        /// Correct the spacing around this pipe symbol - attribute columns without this symbol will not have the symbol added to the column
        /// name in the Excel spreadsheet!
        /// </summary>
        /// <param name="name">The name of the attribute column to fix.</param>
        /// <returns>The fixed column name.</returns>
        private string CorrectPipeSymbol(string name)
        {
            // Null and empty names are returned unchanged.
            if (string.IsNullOrEmpty(name))
                return name;

            name = this.SpaceBefore.Replace(name, @"|");
            name = this.SpaceAfter.Replace(name, @"|");

            return name;
        }

        /// <summary>
        /// Select all of the column headers via either the display to populate or the check boxes for the checked values in memory.
        /// </summary>
        /// <param name="selectAll"> true to select all</param>
        private void selectDeselectAllColumns(bool selectAll)
        {
            try
            {
                // Counting is off during the loop. The finally block turns it back on even if
                // setting a node throws.
                updateColumnCount = false;

                foreach (ColumnTreeNode node in this.desiredColumnsTreeView.Nodes)
                {
                    // Only checkable root nodes change, so the required group keeps its state.
                    // Children are not touched directly here.
                    if (node != null && node.CanCheck == true)
                    {
                        // PreviouslyChecked records the bulk choice only for the primary type's
                        // group.
                        if (node.IsPrimarySelectedType)
                            node.PreviouslyChecked = selectAll;

                        node.Checked = selectAll;
                    }
                }

                UpdateSelectionCounts();
            }
            finally
            {
                updateColumnCount = true;
            }
        }

        /// <summary>
        /// This method stores the current tree column settings for the specified subclass parent node type.
        /// </summary>
        /// <param name="regKeyName">The parent registry key to store column sets for the specified set of nodes.</param>
        /// <param name="nodes">The tree nodes to consider for the candidate columns</param>
        private void SaveColumnInformation(string regKeyName, TreeNodeCollection nodes)
        {
            // Each level gets numbered subkeys starting at NodeChecked (1), one per node in tree
            // order. This numbering is the order restored by GetSortedChildRegKeys.
            if (!string.IsNullOrEmpty(regKeyName) && nodes != null)
            {
                bool foundRequiredColumns = false;
                int regKeyNameIndex = NodeChecked;

                foreach (ColumnTreeNode node in nodes)
                {
                    if (node != null)
                    {
                        // The required group's index is recorded on the parent key, so
                        // ArrangeTypes can skip that key and AddRequiredColsToTree can find it.
                        if (!foundRequiredColumns && string.Equals(node.Text, Resources.LABEL_Required_Columns, StringComparison.OrdinalIgnoreCase))
                        {
                            // We want to  create a special registry key that indicates the portion that we are searching for in the future!
                            // Use the presence of this special registry key as the means to determine that the required columns have been found in any 
                            // search retrieval!
                            UserSettings.SaveRegistryString(regKeyName, NonTranslatable.LABEL_RequiredColumnsIndexRegValue, regKeyNameIndex.ToString(CultureInfo.InvariantCulture));
                            foundRequiredColumns = true;
                        }

                        // Example: a tree of Required, Element and Attribute Columns saves keys 1,
                        // 2 and 3 under regKeyName, with their children under 1\1, 1\2 and so on.
                        string fullRegKeyName = regKeyName + @"\" + regKeyNameIndex.ToString(CultureInfo.InvariantCulture);
                        
                        // Name is preferred because it holds the full or bar-prefixed header. Text
                        // is used only for nodes without a Name, such as group nodes.
                        string columnStrValue = node.Name;
                        if (string.IsNullOrEmpty(columnStrValue))
                            columnStrValue = node.Text;

                        UserSettings.SaveRegistryString(fullRegKeyName, NonTranslatable.LABEL_ExcelColumnHeaderNameRegValue, columnStrValue);

                        // CheckState is saved as 0, 1 or 2. The readers treat only 1 as checked.
                        UserSettings.SaveInt(fullRegKeyName, NonTranslatable.LABEL_ExcelColumnHeaderCheckStateRegValue, node.CheckState);
                        UserSettings.SaveBool(fullRegKeyName, NonTranslatable.LABEL_ExcelColumnHeaderWasExpandedRegValue, node.IsExpanded);

                        Type type = typeof(object);
                        if (node.Tag is Type)
                        {
                            type = node.Tag as Type;

                            // Groups store their type name, which ArrangeTypes matches against
                            // Type.Name on reload.
                            UserSettings.SaveRegistryString(fullRegKeyName, NonTranslatable.LABEL_ExcelColumnHeaderAFObjectTypeRegValue, type.Name);

                            // The transposed flag on the attribute group lets ArrangeTypes restore
                            // it as AFValue even though no such type is listed.
                            if (node == this.attrColumnsGroupNode)
                                UserSettings.SaveBool(fullRegKeyName, NonTranslatable.LABEL_ExcelTransposedAttributesValue, true);
                        }
                        else if (node.Tag is AFCsvColumn)
                        {
                            type = (node.Tag as AFCsvColumn).ObjType;
                            UserSettings.SaveRegistryString(fullRegKeyName, NonTranslatable.LABEL_ExcelColumnHeaderParentAFObjectTypeRegValue, type.Name);

                            if (node.Parent == this.attrColumnsGroupNode)
                                UserSettings.SaveBool(fullRegKeyName, NonTranslatable.LABEL_ExcelTransposedAttributesValue, true);
                        }

                        // Children are saved recursively under this node's key. Stale subkeys
                        // beyond the current count are not deleted here.
                        SaveColumnInformation(fullRegKeyName, node.Nodes);
                        regKeyNameIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// This routine is used to maintain backwards compatibility with PDC/PDL sets used in prior releases of
        /// the Builder. Think of it as a BWC mode add-in for situations where we cannot designate a minimum PI AF server 
        /// release.
        /// </summary>
        private void RearrangeColumnsIfNeeded()
        {
            // The worksheet is rewritten in the order of the tree's checked columns.
            bool columnsAreInRightOrder = false;

            // Get the import column set once for comparison to what is in the worksheet - use the order this tree lays out
            IList<AFCsvColumn> allImportCols = GetImportColumnInfo(null);

            if (allImportCols != null)
            {
                Microsoft.Office.Interop.Excel.Worksheet activeWorksheet = Globals.ThisAddIn.ActiveWorksheet;

                if (activeWorksheet != null)
                {
                    // Screen updating is turned off during the many cell edits. The finally block
                    // restores the previous value even if Excel throws.
                    bool previousScreenUpdatingState = activeWorksheet.Application.ScreenUpdating;
                    activeWorksheet.Application.ScreenUpdating = false;

                    try
                    {
                        ImportSettings settings = Globals.ThisAddIn.ImportOpts;

                        // A sheet with no used cells in row 1 needs no reordering, only the header
                        // write.
                        if (ThisAddIn.GetUsedRowCount(activeWorksheet, 1, 1, ThisAddIn.MaxCol) <= 0)
                        {
                            columnsAreInRightOrder = true;
                        }

                        if (!columnsAreInRightOrder)
                        {
                            int cols = ThisAddIn.GetLastColumnBeforeBorder(activeWorksheet, 1, 1, 1);
                            if (cols > 0)
                            {
                                bool transposedAttrColsCollapsed = false;
                                List<string> colHeaders = new List<string>();
                                
                                for (int col = 1; col <= allImportCols.Count; col++)
                                {
                                    AFCsvColumn importCol = allImportCols[col - 1];

                                    if (importCol != null)
                                    {
                                        string importColString = importCol.ToString();

                                        if (!string.IsNullOrEmpty(importColString))
                                        {
                                            bool moveNeeded = false;

                                            colHeaders.Clear();
                                            // The header count is re-read on each pass because
                                            // earlier inserts and deletes shift columns.
                                            cols = ThisAddIn.GetLastColumnBeforeBorder(activeWorksheet, 1, 1, 1);

                                            if (cols > 0)
                                            {
                                                ThisAddIn.GetCellValues(activeWorksheet, 1, cols, colHeaders);

                                                for (int c = colHeaders.Count, i = 0; i < c; i++)
                                                {
                                                    if (string.Equals(colHeaders[i], importColString, StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        moveNeeded = true;

                                                        // No need to move if the columns are already in the right order...
                                                        if (i == (col - 1))
                                                            break;

                                                        // Rearrange the worksheet into what we want - copy the column, insert it, then delete the original.
                                                        Microsoft.Office.Interop.Excel.Range currentCol = activeWorksheet.Cells[1, i + 1].EntireColumn;

                                                        if (currentCol == null)
                                                            break;

                                                        // The move copies the source column, inserts a blank
                                                        // column at the target (shifting right), pastes into
                                                        // it, then deletes the source.
                                                        currentCol.Copy();

                                                        Microsoft.Office.Interop.Excel.Range col2Clobber = activeWorksheet.Cells[1, col].EntireColumn;
                                                        if (col2Clobber == null)
                                                            break;

                                                        col2Clobber.Insert(Microsoft.Office.Interop.Excel.XlInsertShiftDirection.xlShiftToRight);

                                                        col2Clobber = activeWorksheet.Cells[1, col].EntireColumn;
                                                        col2Clobber.PasteSpecial(Microsoft.Office.Interop.Excel.XlPasteType.xlPasteAll,
                                                            Microsoft.Office.Interop.Excel.XlPasteSpecialOperation.xlPasteSpecialOperationNone, Type.Missing, Type.Missing);

                                                        currentCol.Delete();

                                                        currentCol = null;
                                                        col2Clobber = null;

                                                        transposedAttrColsCollapsed = true;
                                                        break;
                                                    }
                                                }
                                            }

                                            // A required header missing from the sheet gets a new
                                            // column, its header name and no fill.
                                            if (!moveNeeded)
                                            {
                                                // insert a column and name it as we want it
                                                activeWorksheet.Columns[col, Type.Missing].Insert(Type.Missing, Type.Missing);
                                                activeWorksheet.Cells[1, col].Value = importColString;
                                                // Remove any background color from the inserted column.
                                                activeWorksheet.Cells[1, col].EntireColumn.Interior.Pattern = Microsoft.Office.Interop.Excel.XlPattern.xlPatternNone;

                                                transposedAttrColsCollapsed = true;
                                            }
                                        }
                                    }
                                }

                                // There could be extraneous columns left in the worksheet - remove them
                                int colCountToCutoff = allImportCols.Count;
                                // Columns beyond the exported count are deleted, so the sheet ends
                                // exactly at the last exported header.
                                if (cols > colCountToCutoff)
                                {
                                    Microsoft.Office.Interop.Excel.Range extraColsObj = ThisAddIn.GetCellRange(activeWorksheet,
                                        1, colCountToCutoff + 1, 1, cols).EntireColumn;

                                    if (extraColsObj != null)
                                        extraColsObj.Delete();
                                }

                                if (transposedAttrColsCollapsed)
                                {
                                    activeWorksheet.Cells[1, 1].Select();
                                }
                            }
                            else
                                columnsAreInRightOrder = true;
                        }

                        if (columnsAreInRightOrder)
                        {
                            // Simplify our code - overwriting is always somewhat accurate, no need to bother with selective overwriting when we could
                            // have been in a forced column reorg (worksheet in the wrong order) scenario - which doesn't support logic that says either
                            // skip empty cells or empty cell boundaries.
                            WorksheetOverwriteOptions worksheetOption = WorksheetOverwriteOptions.OverwriteAddEmptyCellBoundary;

                            if (settings != null)
                                worksheetOption = settings.OverwriteOption;

                            // ClearWorksheet empties the whole used range, including fill, before
                            // the headers are written.
                            if (worksheetOption == WorksheetOverwriteOptions.ClearWorksheet)
                            {
                                Microsoft.Office.Interop.Excel.Range cells = activeWorksheet.UsedRange;

                                if (cells != null)
                                {
                                    cells.Interior.Pattern = Microsoft.Office.Interop.Excel.XlPattern.xlPatternNone;
                                    cells.Clear();
                                }
                            }

                            // Row 1 holds headers. When an identity column exists, row 2 holds the
                            // identity marker.
                            int rowToStartWriting = 1;      // Start with header columns
                            Microsoft.Office.Interop.Excel.Range hdrRange = activeWorksheet.Cells[rowToStartWriting, 1];
                            if (hdrRange != null)
                            {
                                hdrRange.EntireRow.Font.Bold = true;
                            }

                            // See if the identity column is in the map, put the identity selected string in!
                            string identityColumnName = NonTranslatable.COL_HDG_Identity;
                            int identityColIndex = -1;

                            int column;
                            // After the loop, column is one past the last header, so clearing
                            // starts right after the headers.
                            for (column = 1; column <= allImportCols.Count; column++)
                            {
                                AFCsvColumn col = allImportCols[column - 1];

                                if (col != null)
                                {
                                    string columnStr = col.ToString();
                                    if (!string.IsNullOrEmpty(columnStr))
                                    {
                                        if (string.Compare(columnStr, identityColumnName, StringComparison.OrdinalIgnoreCase) == 0)
                                            identityColIndex = column;

                                        // The index follows the export list, so a skipped
                                        // empty-named column leaves its cell unchanged but still
                                        // takes a position.
                                        activeWorksheet.Cells[rowToStartWriting, column] = columnStr;
                                    }
                                }
                            }

                            int colCount2Clear;

                            // Clear a few columns beyond our known initialzed values
                            colCount2Clear = column + (ThisAddIn.ColumnsToClear - 1);
                            // With ColumnsToClear below 1, the sum falls below column, and the
                            // range is clamped to the single cell after the headers.
                            if (colCount2Clear < column)
                                colCount2Clear = column;

                            Microsoft.Office.Interop.Excel.Range hdrCells = activeWorksheet.Cells.Range[(object)activeWorksheet.Cells[rowToStartWriting, column], (object)activeWorksheet.Cells[rowToStartWriting, colCount2Clear]];
                            if (hdrCells != null)
                            {
                                hdrCells.Interior.Pattern = Microsoft.Office.Interop.Excel.XlPattern.xlPatternNone;
                                hdrCells.Clear();
                            }

                            if (identityColIndex > 0)
                            {
                                // With an identity column, data starts one row lower. The row
                                // below the headers is cleared and then refilled.
                                rowToStartWriting++;

                                Microsoft.Office.Interop.Excel.Range identityCells = activeWorksheet.Cells.Range[(object)activeWorksheet.Cells[rowToStartWriting, 1], (object)activeWorksheet.Cells[rowToStartWriting, colCount2Clear]];
                                if (identityCells != null)
                                {
                                    identityCells.Interior.Pattern = Microsoft.Office.Interop.Excel.XlPattern.xlPatternNone;
                                    identityCells.Clear();
                                }

                                // The selection indicator goes in the first column of that row.
                                activeWorksheet.Cells[rowToStartWriting, 1] = NonTranslatable.LABEL_SelectionIndicator;

                                System.Text.StringBuilder strIdentityItem = new System.Text.StringBuilder(this.GetSelectedIdentityString());
                                // Spaces are removed from the identity's display string before it
                                // is written into the identity column.
                                strIdentityItem.Replace(NonTranslatable.TEXT_Space, string.Empty);
                                activeWorksheet.Cells[rowToStartWriting, identityColIndex] = strIdentityItem.ToString();
                            }

                            if (worksheetOption != WorksheetOverwriteOptions.ClearWorksheet)
                            {
                                // Other overwrite modes clear only what ThisAddIn's rules select,
                                // starting at the last written row.
                                ThisAddIn.ClearAppropriateCells(activeWorksheet, rowToStartWriting, colCount2Clear, settings);
                            }
                        }

                        // Without settings, columns are always autofitted. With settings, only
                        // when AutoExpandColumns is on.
                        if (settings == null || (settings != null && settings.AutoExpandColumns))
                        {
                            // Increase the width of all columns if the width is no longer up to it.                   
                            activeWorksheet.Cells.EntireColumn.AutoFit();
                        }
                    }
                    finally
                    {
                        activeWorksheet.Application.ScreenUpdating = previousScreenUpdatingState;
                    }
                }
            }
        }

        /// <summary>
        /// The base adjustment must run before any override logic added here.
        /// </summary>
        protected override void AdjustTheControlsForLocalization() {
            // YOU MUST CALL THE BASE CLASS FIRST.
            base.AdjustTheControlsForLocalization();
        }

        /// <summary>
        /// Internal class to track check state information structured via a tree
        /// </summary>
        private class ColumnTreeNode : TreeNode
        {
            #region Inherited class members

            /// <summary>
            /// CONSTANT representation of an individual column tree node that is not checked.
            /// </summary>
            public const int nodeNotChecked = ColumnSelectionContainer.NodeNotChecked;

            /// <summary>
            /// CONSTANT representation of an individual column tree node that is checked.
            /// </summary>
            public const int nodeChecked = ColumnSelectionContainer.NodeChecked;

            /// <summary>
            /// CONSTANT representation of an individual column tree node that has some of its children checked.
            /// </summary>
            public const int someChildrenChecked = ColumnSelectionContainer.SomeChildrenChecked;

            /// <summary>
            /// flag to indicate whether or not the node is checkable
            /// </summary>
            private bool checkable;

            /// <summary>
            /// flag to indicate whether or not the node is movable, if false, cannot move this node from its current location
            /// </summary>
            private bool movable;

            /// <summary>
            /// flag to remember whether or not the node was checked the last time we returned to a state where all columns have one checked state
            /// </summary>
            private bool bPreviouslyChecked;

            /// <summary>
            /// flag to represent the node checked state as NOT checked, or checked 
            /// </summary>
            private int checkState;

            /// <summary>
            /// specifies whether or not this node is the columns primary selected type
            /// </summary>
            private bool primarySelectedType;

            #endregion Inherited class members


            #region Constructors

            /// <summary>
            /// default constructor
            /// </summary>
            internal ColumnTreeNode()
            {
                // Both constructors share Initialize, so defaults are the same whether or not text
                // is passed.
                Initialize();
            }

            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="nodeText"> text label of tree node</param>
            internal ColumnTreeNode(string nodeText)
                : base(nodeText)
            {
                Initialize();
            }

            #endregion Constructors


            #region Methods

            /// <summary>
            /// Initialize all gloabl member variables for this class
            /// </summary>
            private void Initialize()
            {
                this.checkable = true;
                this.movable = true;
                // PreviouslyChecked starts true. checkState is not set here and starts at 0
                // (NodeNotChecked) until Checked is assigned.
                this.bPreviouslyChecked = true;
                this.primarySelectedType = false;
            }

            #endregion Methods


            #region Properties

            /// <summary>
            /// Hide the base class behavior for getting and setting the checked state - we have more stated to use than binary checked or not checked.
            /// </summary>
            public new bool Checked
            {
                get
                {
                    return base.Checked;
                }

                set
                {
                    // The base check box is set first, then CheckState is kept in step. Setting
                    // Checked never yields SomeChildrenChecked; that value only arrives through
                    // CheckState directly.
                    base.Checked = value;

                    if (value == true)
                        this.CheckState = nodeChecked;
                    else
                        this.CheckState = nodeNotChecked;
                }
            }

            /// <summary>
            /// Indicates whether the node can be checked or not
            /// </summary>
            internal bool CanCheck
            {
                get
                {
                    return this.checkable;
                }

                set
                {
                    this.checkable = value;
                }
            }

            /// <summary>
            /// Indicates whether the node can be moved or not
            /// </summary>
            internal bool IsMovable
            {
                get
                {
                    return this.movable;
                }

                set
                {
                    this.movable = value;
                }
            }

            /// <summary>
            /// Indicates whether the node is the parent node's primary object type being displayed
            /// </summary>
            internal bool IsPrimarySelectedType
            {
                get
                {
                    return this.primarySelectedType;
                }

                set
                {
                    this.primarySelectedType = value;
                }
            }

            /// <summary>
            /// Indicates whether the node was checked before we last attained a state whereby either all or no columns at the same tree node level in
            /// the hierarchy were checked
            /// </summary>
            internal bool PreviouslyChecked
            {
                get
                {
                    return this.bPreviouslyChecked;
                }

                set
                {
                    this.bPreviouslyChecked = value;
                }
            }

            /// <summary>
            /// Indicates whether the node "Checked" value is NOT checked, checked, or some children checked. Values can only be 
            /// nodeNotChecked, nodeChecked, or someChildrenChecked
            /// </summary>
            internal int CheckState
            {
                get
                {
                    return this.checkState;
                }

                set
                {
                    // Only the three defined states are accepted. Any other value throws
                    // ArgumentOutOfRangeException, so a corrupt value is never stored.
                    if (value == nodeNotChecked || value == nodeChecked || value == someChildrenChecked)
                        this.checkState = value;
                    else
                        throw new ArgumentOutOfRangeException("value", value, Resources.MSG_ErrorInvalidCheckStateForColumnSelection);
                }
            }

            #endregion Properties
        }
    }
}
