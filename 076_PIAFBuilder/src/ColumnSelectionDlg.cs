/*
 * Lets the user choose which import/export columns of one AF or PI Data Archive object kind appear
 * in the active Excel worksheet's header row, and in what order. Picking an identity runs
 * UpdateColumnHeadings, which resolves the object type and its column definitions.
 * internalUpdateColumnHeadings then reads the worksheet's first row and builds the tree as
 * required columns, ordered optional groups, transposed attribute columns and leftover extra
 * columns, each layer removing the headers it claims. Check handlers coordinate through shared
 * flags that every rebuild restores. OK saves the tree to the registry and, unless importing from
 * AF, reorders the worksheet headers to match.
 */
using Microsoft.Office.Interop.Excel;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Modeling;
using OSIsoft.AF.Notification;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.AF.UnitsOfMeasure;

using PIAFBuilder.Properties;

namespace PIAFBuilder
{
    /// <summary>
    /// The tree is cleared and rebuilt whenever the identity, its type qualifier or a forced reset
    /// changes. Its node order and check states are what GetImportColumnInfo, GetImportTypes,
    /// GetSelectedColumns and the OK handler read back, so the tree itself is the dialog's result.
    /// </summary>
    internal class ColumnSelectionDlg : AFFormBase
    {
        const int defaultPtClassGroupNodeIndex = 3;
        const int defaultNonPtClassGroupNodeIndex = 4;

        /// <summary>
        /// Unchecked node value.
        /// </summary>
        public const int nodeNotChecked = 0;

        /// <summary>
        /// Checked node value.
        /// </summary>
        public const int nodeChecked = 1;

        /// <summary>
        /// Partially checked node value (only applies to parent nodes).
        /// </summary>
        public const int someChildrenChecked = 2;

        #region Custom Classes
        /// <summary>
        /// Every loop over tree nodes in this class casts each entry to ColumnTreeNode, so the tree
        /// view must hold only these nodes. The tree logic reads Checked, while
        /// SaveColumnInformation persists the integer CheckState, so the two must stay in step.
        /// </summary>
        class ColumnTreeNode : TreeNode
        {
            // Custom CheckState values since .NET ignores these for TreeView nodes; they always return Checked,
            // even when set to Indetiminate.
            /// <summary>
            /// Unchecked node value.
            /// </summary>
            public const int nodeNotChecked = 0;

            /// <summary>
            /// Checked node value.
            /// </summary>
            public const int nodeChecked = 1;

            /// <summary>
            /// Partially checked node value (only applies to parent nodes).
            /// </summary>
            public const int someChildrenChecked = 2;

            /// <summary>
            /// Starts at 0, the same value as nodeNotChecked, until the Checked setter or the
            /// AfterCheck handler assigns it.
            /// </summary>
            private int _checkState;

            internal ColumnTreeNode() { Initialize(); }
            internal ColumnTreeNode(string nodeText) : base(nodeText) { Initialize(); }

            /// <summary>
            /// Both constructors call this, so every node starts checkable, movable, persisted, not
            /// primary and regular-weight. Callers then switch off individual flags, for example
            /// required columns, extra columns and immovable child-collection groups.
            /// </summary>
            private void Initialize()
            {
                // New TreeNodes can be checked by default, but some may be movable (AF Value attributes) and others may not be (PI Points).
                CanCheck = true;
                IsMovable = true;
                PersistThisNode = true;
                // Starting at true matters only for the primary selected-type node. The first time
                // it is unchecked, AfterCheck flips this to false and re-checks the node with
                // cascading still on.
                PreviouslyChecked = true;
                IsPrimarySelectedType = false;
                NameFontStyle = System.Drawing.FontStyle.Regular;
            }


            /// <summary>
            /// Gets or sets a value indicating whether the <see cref="T:System.Windows.Forms.TreeNode"/> is checked.
            /// </summary>
            /// 
            /// <returns>
            /// true if the <see cref="T:System.Windows.Forms.TreeNode"/> is checked; otherwise, false.
            /// </returns>
            new public bool Checked
            {
                get { return base.Checked; }
                // This setter runs only through a ColumnTreeNode reference. Code that holds the
                // node as a plain TreeNode, such as the duplicate-column loop in AfterCheck, goes
                // straight to base.Checked, and CheckState is then set only by the AfterCheck
                // handler.
                set
                {
                    // While the node is attached to the tree view, this assignment raises
                    // BeforeCheck and AfterCheck before CheckState below is updated, so those
                    // handlers still see the previous CheckState.
                    base.Checked = value;
                    if (value)
                    {
                        CheckState = nodeChecked;
                    }
                    else
                    {
                        CheckState = nodeNotChecked;
                    }
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether this node is allowed to be checked.
            /// </summary>
            /// <returns>
            /// true if the checkbox can be selected for this node; otherwise, false.
            /// </returns>
            /// <value></value>
            internal bool CanCheck { get; set; } // Default to true

            /// <summary>
            /// Gets or sets a value indicating whether this node is movable in the tree (not hard-coded).
            /// </summary>
            /// <returns>
            /// true if the up and down arrow buttons can be used on this node; otherwise, false.
            /// </returns>
            /// <value></value>
            internal bool IsMovable { get; set; } // Default to true

            /// <summary>
            /// Gets or sets if this node indicates the primary object type columns in the AF object selection.
            /// </summary>
            /// <returns>
            /// true if this node is the primary object type override; otherwise, false.
            /// </returns>
            /// <value></value>
            internal bool IsPrimarySelectedType { get; set; } // Default to false

            /// <summary>
            /// Gets or sets if this node will be persisted in registry upon Excel column info export.
            /// </summary>
            /// <returns>
            /// true if this node is persisted; otherwise, false.
            /// </returns>
            /// <value></value>
            internal bool PersistThisNode { get; set; } // Default to true

            /// <summary>
            /// Gets or sets a value indicating whether the node was previously checked. This
            /// is used when adding/removing columns based on check changes.
            /// </summary>
            /// <returns>
            /// true if the node was previously selected; otherwise, false.
            /// </returns>
            /// <value></value>
            internal bool PreviouslyChecked { get; set; } // Default to true

            /// <summary>
            /// Gets or sets the font styles that should be applied to the name of this node when it is displayed in the user interface
            /// </summary>
            /// <returns>
            /// The font style of the node name.
            /// </returns>
            /// <value></value>
            internal System.Drawing.FontStyle NameFontStyle { get; set; } // Default to regular

            /// <summary>
            /// Only 0, 1 and 2 are stored, and anything else throws. SaveColumnInformation writes
            /// this value, and GetColumnInformation and GetColumnGroupInformation treat only a
            /// saved 1 (nodeChecked) as checked, so a saved 2 reloads as unchecked.
            /// </summary>
            internal int CheckState
            {
                get { return _checkState; }
                set
                {
                    if (value == nodeNotChecked
                        || value == nodeChecked
                        || value == someChildrenChecked)
                    {
                        _checkState = value;
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException(("value"), value, Resources.MSG_ErrorInvalidCheckStateForColumnSelection);
                    }
                }
            }
        }
        #endregion

        #region Member Variables
        #region Private
        // PI System / AF Database variables
        AFDatabase db;
        /// <summary>
        /// When present, the first entry seeds the attribute-selection dialog. If the list is an
        /// AFNamedCollectionList of element templates, it also replaces the database lookup that
        /// fills the template combo.
        /// </summary>
        IAFList templates;          // List of AF Element Templates
        /// <summary>
        /// Filled from the same selectedObjects argument as piPoints, by an "as" cast, so it stays
        /// null when that argument is not an IAFList. Its first element and the elements' templates
        /// pick the default template and the template list.
        /// </summary>
        IAFList baseElements;       // List of AF Elements/EventFrames used to determine which Templates are compatible, if any Templates were provided.
        /// <summary>
        /// When it is non-null and non-empty, only the point classes of these points, with Base
        /// first, become PI point column groups. Otherwise every point class on the server is
        /// offered.
        /// </summary>
        IList<PIPoint> piPoints;    // List of PIPoints to import / update (can be a mix of those found in the current database or external PI Data Archive servers)
        List<string>    commonPtAttrNames = null;
        /// <summary>
        /// Source of PI point, digital state set and PI identity columns, and of the point classes.
        /// Those branches of UpdateColumnHeadings run only while this server reports a live
        /// connection.
        /// </summary>
        PIServer piSvr;
        /// <summary>
        /// Filled once by InitializePointClassColumns and never reset, so the legacy flag of the
        /// first PI point build is the one kept for the dialog's lifetime.
        /// </summary>
        AFCsvColumns validPIPointColumns;

        // Type of AF objects desired
        AFIdentity categoriesIdentity;
        /// <summary>
        /// The identity the tree was last built for. UpdateColumnHeadings compares it with the
        /// combo selection to decide whether to rebuild, so until that assignment it still holds
        /// the previous identity.
        /// </summary>
        AFIdentity selectedIdentity;
        /// <summary>
        /// Rebuilt as a one-element list holding selectedTypeQual each time the attribute-selection
        /// dialog is opened.
        /// </summary>
        List<Type> instanceTypes;   // List of AF Element/EventFrame type qualifiers used when selecting transposed attributes.
        /// <summary>
        /// The object type the tree is built around. Its group becomes the primary selected-type
        /// node, and its columns are removed from every other type's group as duplicates.
        /// </summary>
        Type selectedObjType;
        /// <summary>
        /// The selected template's path, or the subtype combo's text. It is saved under the
        /// identity key on OK and read back to preselect the same template, and it is written under
        /// the point class column when a fresh header row is created.
        /// </summary>
        string selectedSubType = string.Empty;
        /// <summary>
        /// Type qualifier from the chosen IdentityWrapper. It is replaced by the selected
        /// template's InstanceType when a template is chosen, and it drives which templates and
        /// qualifier columns are offered.
        /// </summary>
        Type selectedTypeQual = typeof(AFObject);

        // Miscellaneous
        bool uncheckIfNoCheckedChildren = false;
        /// <summary>
        /// Set around the move buttons' Remove/Insert so that AfterSelect ignores the selection
        /// changes those calls cause, leaving the description and button states to the final
        /// explicit selection.
        /// </summary>
        bool ignoreSelection = false;      // Set to true when selecting a different node is not to cause any related events
        bool importingFromAF = false;
        /// <summary>
        /// When false, AfterCheck does not cascade a node's new state to its children. Code sets it
        /// to false while checking a parent on a child's behalf, so that other siblings are not
        /// checked too.
        /// </summary>
        bool recursiveSelection = true;    // This setting causes any check or uncheck to recursively check down or uncheck up the tree
        /// <summary>
        /// True only while AddRequiredColsToTree checks its nodes, so that BeforeCheck does not
        /// cancel those checks; the CanCheck locks are applied after it goes back to false.
        /// </summary>
        bool initializing = false;
        /// <summary>
        /// True for the whole of a tree rebuild and while one duplicate PI point column is copying
        /// its state to the others, so AfterCheck does not start that copying again for nodes it is
        /// setting.
        /// </summary>
        bool updatingTreeNodes = false;
        /// <summary>
        /// Gates the label refresh inside checkChildNodes and AfterCheck. It is cleared during
        /// rebuilds and bulk changes so the counts are recomputed once at the end rather than once
        /// per node.
        /// </summary>
        bool updateColumnCount = false;
        /// <summary>
        /// True while UpdateColumnHeadings fills and selects in the template combo, so the combo's
        /// change handler only records the template and does not rebuild the attribute columns in
        /// the middle of a tree build.
        /// </summary>
        bool updatingTransposedHeadings = false;

        // Tree structure column nodes
        ColumnTreeNode attrColumnsGroupNode;
        /// <summary>
        /// The "from template" and "other attributes" subgroups exist only when both kinds of
        /// attribute are present and a template is selected. SaveColumnInformation compares nodes
        /// against these fields to flag their registry entries.
        /// </summary>
        ColumnTreeNode attrColumnsFromTemplateGroupNode;
        ColumnTreeNode attrColumnsNotFromTemplateGroupNode;
        /// <summary>
        /// The group whose Tag is AFAttribute or AFAttributeTemplate, that is, whole attribute
        /// entities as opposed to the transposed value columns under attrColumnsGroupNode.
        /// </summary>
        ColumnTreeNode attributesGroupNode;
        /// <summary>
        /// Unlike the other group fields, this one is not cleared when the tree is rebuilt. The
        /// same node is reused, emptied and re-inserted, keeping its earlier check state for new
        /// children.
        /// </summary>
        ColumnTreeNode extraColumnsGroupNode;
        /// <summary>
        /// Created per rebuild as the first top-level node. BeforeCheck and its CanCheck flags keep
        /// it and its children permanently checked.
        /// </summary>
        ColumnTreeNode requiredColumnsGroupNode;

        // PI Point-related fields
        Dictionary<string, bool>          columnHeadersChecked;
        /// <summary>
        /// Every column of each PI point class, keyed by class name without regard to case, as
        /// returned when the server is asked for that single class.
        /// </summary>
        Dictionary<string, AFCsvColumns>  ptClassColumns;
        /// <summary>
        /// For each non-Base class, its optional columns that Base does not already define. The
        /// Base entry holds Base's own optional, non-error columns, which CreateColumnGroups then
        /// splits into named groups.
        /// </summary>
        Dictionary<string, AFCsvColumns>  ptClassUniqueColumns;
        /// <summary>
        /// Column names that more than one non-Base point class defines. AfterCheck keeps all
        /// same-named nodes in step, and UpdateSelectionCounts counts each of these names once.
        /// </summary>
        List<string>                      duplicateColumnNames;

        // UOM mapping column names
        const string UOM_MAPPING_PREFIX = "[";
        /// <summary>
        /// Together with UOM_MAPPING_PREFIX, marks a UOM mapping column's short name;
        /// ExtractUOMGroupDisplayName strips both for display.
        /// </summary>
        const string UOM_MAPPING_SUFFIX = "]";

        // Layout margins
        const int marginToLabel = 9;
        /// <summary>
        /// Pixel gaps used only by AdjustTheControlsForLocalization: the gap from a label to its
        /// combo, the right-hand gap to the dialog edge, the gap between the tree and the arrow
        /// buttons, and the gap above the OK button.
        /// </summary>
        const int marginToDialogEdge = 29;
        const int marginToButtonEdges = 6;
        const int marginToButtonTops = 9;
        #endregion

        #region Controls
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button colSelectCancelBtn;
        private System.Windows.Forms.Button colSelectOKBtn;
        private AFComboBox objectTypeComboBox;
        private System.Windows.Forms.Label objectTypeLabel;
        private System.Windows.Forms.Button clearAllBtn;
        private System.Windows.Forms.TextBox selectedColDescTextBox;
        private System.Windows.Forms.Label colDescriptionLabel;
        private System.Windows.Forms.TreeView desiredColumnsTreeView;
        private System.Windows.Forms.Button MoveSelectionDownBtn;
        private System.Windows.Forms.Button MoveSelectionUpBtn;
        private System.Windows.Forms.Button AddAttributeColsBtn;
        private System.Windows.Forms.Button selectAllBtn;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label numColsSelectedLabel;
        private System.Windows.Forms.Button ResetBtn;
        private System.Windows.Forms.Label subTypeLabel;
        private AFComboBox subTypeComboBox;
        #endregion
        #endregion

        #region Class Constructors
        /// <summary>
        /// Builds the dialog against the default PI system's default database and the default PI
        /// server, with no preselected templates or objects. It passes null identities so
        /// GetSupportedIdentities supplies the list, and allows type selection outside import mode.
        /// </summary>
        public ColumnSelectionDlg()
        {
            // For the designer
            AFDatabase db = null;
            AFIdentity catIdentity = AFIdentity.None;
            PISystem testSystem = new PISystems().DefaultPISystem;
            
            if (testSystem != null)
            {
                db = testSystem.Databases.DefaultDatabase;
                if (db != null)
                {
                    // The identity of the categories collection becomes categoriesIdentity, which
                    // the default branch of UpdateColumnHeadings maps to AFCategory columns.
                    AFCategoriesCollection cats = new AFCategoriesCollection(db);
                    if (cats != null)
                    {
                        catIdentity = AFHelper.GetIdentity(cats);
                    }
                }
            }

            PIServer thePIServer = new PIServers().DefaultPIServer;

            // importing is false here, so OK always rearranges the worksheet headers when this
            // constructor was used.
            internalInitializeDlg(thePIServer, db, null, catIdentity, null, null, false, true);
        }

        /// <summary>
        /// This constructor is the one used when importing, which may or may not be importing AF information.
        /// </summary>
        internal ColumnSelectionDlg(PIServer pSvr, AFDatabase theDB, IList<IdentityWrapper> identities, AFIdentity catIdentity, IAFList selectedTemplates, object selectedObjects, bool importing, bool allowTypeSelection, IdentityWrapper selectedIdentity = null)
        {
            internalInitializeDlg(pSvr, theDB, identities, catIdentity, selectedTemplates, selectedObjects, importing, allowTypeSelection, selectedIdentity);
        }

        /// <summary>
        /// The order of the steps matters. The fields read by UpdateColumnHeadings (piSvr, db,
        /// templates, the selected objects, categoriesIdentity) are assigned before the identity
        /// combo is filled, because selecting an item there builds the tree during construction.
        /// importingFromAF is assigned last and is only read later, by the OK handler.
        /// </summary>
        void internalInitializeDlg(PIServer thePIServer, AFDatabase theDB, IList<IdentityWrapper> identities, AFIdentity catIdentity, IAFList selectedTemplates, object selectedObjects, bool importing, bool allowTypeSelection, IdentityWrapper identitySelected = null)
        {
            // Must run first: every control used below, and by the handlers it wires, is created
            // here.
            InitializeComponent();

            SetDefaultRegistryKey();

            piSvr = thePIServer;
            db = theDB;
            templates = selectedTemplates;

            // selectedObjects is either a list of AF elements or event frames, or a list of PI
            // points; whichever cast does not fit leaves its field null.
            baseElements = selectedObjects as IAFList;
            piPoints = selectedObjects as IList<PIPoint>;
            
            categoriesIdentity = catIdentity;
            if (identities == null)
            {
                // The connection state and feature support of the server and system decide which
                // identities are offered; a null database gives a null system here.
                identities = GetSupportedIdentities(piSvr, db?.PISystem);
            }

            // Put them in the right place of the drop down.
            if (identities != null)
            {
                int selectedPos = 0;

                // This is a settings value (no translation needed).
                string identitySelectedByUser = (identitySelected == null) ? UserSettings.GetRegistryString(NonTranslatable.LABEL_ExcelColumnHeadersRegKey, NonTranslatable.LABEL_ExcelSelectedIdentityRegValue, string.Empty) : identitySelected.ToString();

                foreach (IdentityWrapper identity in identities)
                {
                    int theIndex = objectTypeComboBox.Items.Add(identity);

                    // Only preselect when there is more than one choice.
                    if (identities.Count > 1 && string.Equals(identity.ToString(), identitySelectedByUser, StringComparison.OrdinalIgnoreCase))
                    {
                        selectedPos = theIndex;
                    }
                }

                // Guarding on the item count avoids assigning index 0 to an empty combo. When the
                // index does change, the change handler rebuilds the tree before this method
                // returns.
                if (objectTypeComboBox.Items.Count > 0)
                {
                    objectTypeComboBox.SelectedIndex = selectedPos;
                }

                // The combo is still filled and an item selected, so the tree exists, but the user
                // cannot switch to another identity.
                objectTypeComboBox.ReadOnly = !allowTypeSelection;
            }

            // This relates to the up/down arrow buttons for moving columns in the selected column
            // definition.
            MoveSelectionUpBtn.ImageList = AFImageList.ImageListSmallButton;
            MoveSelectionUpBtn.ImageIndex = 15;
            MoveSelectionDownBtn.ImageList = AFImageList.ImageListSmallButton;
            MoveSelectionDownBtn.ImageIndex = 14;

            // Read only by colSelectOKBtn_Click; when true, OK saves the choice but leaves the
            // worksheet headers untouched.
            importingFromAF = importing;
        }

        /// <summary>
        /// Fills two caches once per dialog. validPIPointColumns lists every PI point column.
        /// ptClassColumns and ptClassUniqueColumns hold each point class's columns, and
        /// CreateColumnGroups turns those into tree groups. Example: Base defines X and classes A
        /// and B both define Y. A's and B's unique lists each keep Y but not X, and Y is recorded
        /// in duplicateColumnNames.
        /// </summary>
        private void InitializePointClassColumns(bool isLegacy)
        {
            // We need some point columns regardless of what type of object we are dealing with
            // because we need them for attribute trait categorization.
            if (validPIPointColumns == null)
            {
                if (piSvr != null)
                {
                    // The legacy flag decides the column set; once cached it is not refetched for
                    // a worksheet in the other format.
                    validPIPointColumns = piSvr.GetCsvColumns(typeof(PIPoint), isLegacy);
                }
            }

            // This is needed later for creating the column groups.
            if (ptClassColumns == null)
            {
                List<object> pointClassList = new List<object>();
                ptClassColumns = new Dictionary<string, AFCsvColumns>(StringComparer.OrdinalIgnoreCase);

                // One temporary list is reused: it holds only the current class name for the
                // GetCsvColumns call and is cleared after each call, so each entry contains just
                // that class's columns.
                foreach (PIPointClass pointClass in piSvr.PointClasses)
                {
                    string pointClassName = pointClass.Name;
                    pointClassList.Add(pointClassName);
                    ptClassColumns[pointClassName] = piSvr.GetCsvColumns(typeof(PIPoint), pointClassList, isLegacy);
                    pointClassList.Clear();
                }

                // Get rid of any columns that are in the Base point class.
                ptClassUniqueColumns = new Dictionary<string, AFCsvColumns>(StringComparer.OrdinalIgnoreCase);
                AFCsvColumns colsTemp = null;
                // TryGetValue leaves colsTemp null when the server has no Base class, which leads
                // to the branch that copies every class's list unchanged.
                ptClassColumns.TryGetValue(NonTranslatable.TEXT_NameBasePointClass, out colsTemp);

                if ((colsTemp != null) && (colsTemp.Count > 0))
                {
                    AFCsvColumns baseColsTemp = new AFCsvColumns();
                    // Required columns and error columns (ObjType Exception) are left out; the
                    // required group and the error group show them instead.
                    foreach (AFCsvColumn col in colsTemp)
                    {
                        // Only the optional columns at this level, leaving out the error column.
                        if ((!col.IsRequired) && (col.ObjType != typeof(Exception)))
                        {
                            baseColsTemp.Add(col);
                        }
                    }
                    ptClassUniqueColumns[NonTranslatable.TEXT_NameBasePointClass] = baseColsTemp;

                    // Now go through all the non Base point classes and look for these columns in them.  If they are here,
                    // eliminate them.
                    Dictionary<string, string> columnToPointClassDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    // colsTemp here is Base's full list, including required columns, so a column
                    // is dropped from a class when Base defines it at all.
                    foreach (KeyValuePair<string, AFCsvColumns> keyValuePair in ptClassColumns)
                    {
                        string pointClassName = keyValuePair.Key;

                        if (!string.Equals(pointClassName, NonTranslatable.TEXT_NameBasePointClass, StringComparison.OrdinalIgnoreCase))
                        {
                            // Now remove any in the colsTemp from here.
                            AFCsvColumns valueColsTemp = new AFCsvColumns();
                            foreach (AFCsvColumn col in keyValuePair.Value)
                            {
                                string colName = col.Name;

                                // We never want to include the required columns, since they are already in the base grouping.
                                if ((!colsTemp.Contains(colName)) && (!col.IsRequired))
                                {
                                    // The first class to supply a name is recorded in
                                    // columnToPointClassDict. Every later class with the same name
                                    // adds it once to duplicateColumnNames, and each class still
                                    // keeps its own copy.
                                    valueColsTemp.Add(col);

                                    // Check for duplicates.  This is necessary for importing values to ensure that values end up in
                                    // the right place.
                                    string prevPointClassName;
                                    if (!columnToPointClassDict.TryGetValue(colName, out prevPointClassName))
                                    {
                                        columnToPointClassDict[colName] = pointClassName;
                                    }
                                    else
                                    {
                                        if (duplicateColumnNames == null)
                                        {
                                            duplicateColumnNames = new List<string>();
                                        }

                                        if (!duplicateColumnNames.Contains(colName, StringComparer.OrdinalIgnoreCase))
                                        {
                                            duplicateColumnNames.Add(colName);
                                        }
                                    }
                                }
                            }
                            ptClassUniqueColumns[keyValuePair.Key] = valueColsTemp;
                        }
                    }
                }
                else
                {
                    // Without a Base class there is nothing to subtract, so each class keeps all
                    // of its columns. The same AFCsvColumns objects are shared by both
                    // dictionaries rather than copied.
                    foreach (KeyValuePair<string, AFCsvColumns> kvPair in ptClassColumns)
                    {
                        ptClassUniqueColumns[kvPair.Key] = kvPair.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the subkey names under HKCU\&lt;AFUICommonRegPath&gt;\&lt;parent&gt;, sorted,
        /// optionally prefixed with the parent path so they can be passed straight to the
        /// UserSettings getters. It returns null when the path is empty or the key is missing.
        /// SaveColumnInformation names entries 1, 2, 3, and so on, so the restored order depends on
        /// this comparer putting "10" after "9", where ordinal sorting would put it before "2".
        /// </summary>
        internal static List<string> GetSortedChildRegKeys(string parentRegRelativePath, bool returnRelativePaths)
        {
            List<string> keys = null;

            if (!string.IsNullOrEmpty(parentRegRelativePath))
            {
                string regKeyPath = UserSettings.AFUICommonRegPath + @"\" + parentRegRelativePath;
                Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regKeyPath);

                if (regKey != null)
                {
                    // The comparer alone decides the order that saved columns and groups are
                    // restored in.
                    var comparer = new NumericStringComparer<string>();
                    keys = UserSettings.GetRegistrySubKeys(regKey);

                    if ((keys != null) && (keys.Count > 0))
                    {
                        // Sort them and return.
                        keys.Sort(comparer);
                        // Relative paths are what ArrangeColumns and AddAttributeColsToTree feed
                        // back into GetSortedChildRegKeys and UserSettings; ArrangeColumns asks
                        // for bare names and prefixes them itself.
                        if (returnRelativePaths)
                        {
                            for (int i = 0; i < keys.Count; i++)
                            {
                                keys[i] = parentRegRelativePath + @"\" + keys[i];
                            }
                        }
                    }
                }
            }
            return keys;
        }

        /// <summary>
        /// The order of the returned list is the identity combo's order, since the combo is not
        /// sorted. One AFIdentity can appear more than once with different type qualifiers, for
        /// example ElementTemplate with AFCase, AFElement, AFEventFrame, AFModel and AFTransfer.
        /// UpdateColumnHeadings rebuilds the tree when either the identity or the qualifier
        /// changes.
        /// </summary>
        internal static IList<IdentityWrapper> GetSupportedIdentities(PIServer piSvr, PISystem ps)
        {
            List<IdentityWrapper> returnVal = new List<IdentityWrapper>();

            // PI Data Archive identities are only offered when connected.
            bool connectedToDA = piSvr != null && piSvr.ConnectionInfo != null && piSvr.ConnectionInfo.IsConnected;

            // Wrappers with the same identity but different qualifiers are told apart only by
            // TypeQualifier; their ToString values are also the registry key names.
            returnVal.Add(new IdentityWrapper(AFIdentity.ElementTemplate, typeof(AFCase)));

            // Categories
            returnVal.Add(new IdentityWrapper(AFIdentity.Category, typeof(AFCategory)));
            returnVal.Add(new IdentityWrapper(AFIdentity.CategoryElement, typeof(AFCategory)));
            returnVal.Add(new IdentityWrapper(AFIdentity.EventFrameCategory, typeof(AFCategory)));


            // Notification rule template categories need a connected system that supports
            // notification contacts, the same feature UpdateColumnHeadings checks before it builds
            // their columns.
            if ((ps != null) && (ps.ConnectionInfo.IsConnected) && ps.Supports(PISystemFeatures.NotificationContacts))
            {
                returnVal.Add(new IdentityWrapper(AFIdentity.NotificationRuleTemplateCategory, typeof(AFCategory)));
            }
            returnVal.Add(new IdentityWrapper(AFIdentity.CategoryAttribute, typeof(AFCategory)));
            returnVal.Add(new IdentityWrapper(AFIdentity.AttributeTemplateCategory, typeof(AFCategory)));

            // Other identities
            returnVal.Add(new IdentityWrapper(AFIdentity.Contact, typeof(AFContact)));

            // The PI digital state set entry shares AFIdentity.EnumerationSet with the AF
            // enumeration set entry added below; its PIStateSets qualifier routes column lookup to
            // the PI server instead of AF.
            if (connectedToDA)
            {
                returnVal.Add(new IdentityWrapper(AFIdentity.EnumerationSet, typeof(PIStateSets)));                   // PI Digital State Sets
            }
            returnVal.Add(new IdentityWrapper(AFIdentity.Element, typeof(AFElement)));
            returnVal.Add(new IdentityWrapper(AFIdentity.ElementTemplate, typeof(AFElement)));

            returnVal.Add(new IdentityWrapper(AFIdentity.EnumerationSet, typeof(AFEnumerationSet)));

            // Event frames, and element templates qualified for event frames, are offered only
            // when the system supports event frames.
            if ((ps != null) && (ps.Supports(PISystemFeatures.EventFrames)))
            {
                returnVal.Add(new IdentityWrapper(AFIdentity.EventFrame, typeof(AFEventFrame)));
                returnVal.Add(new IdentityWrapper(AFIdentity.ElementTemplate, typeof(AFEventFrame)));
            }

            returnVal.Add(new IdentityWrapper(AFIdentity.Model, typeof(AFModel)));
            returnVal.Add(new IdentityWrapper(AFIdentity.ElementTemplate, typeof(AFModel)));
            returnVal.Add(new IdentityWrapper(AFIdentity.NotificationContactTemplate, typeof(AFNotificationContactTemplate)));

            // PI identities, identity mappings and points all take their columns from the PI
            // server, so they are listed only while that server is connected.
            if (connectedToDA)
            {
                returnVal.Add(new IdentityWrapper(AFIdentity.PIIdentity, typeof(PIIdentity)));
                returnVal.Add(new IdentityWrapper(AFIdentity.PIIdentityMapping, typeof(PIIdentityMapping)));
                returnVal.Add(new IdentityWrapper(AFIdentity.PIPoint, typeof(PIPoint)));
            }

            returnVal.Add(new IdentityWrapper(AFIdentity.ReferenceType, typeof(AFReferenceType)));
            returnVal.Add(new IdentityWrapper(AFIdentity.SecurityIdentity, typeof(AFSecurityIdentity)));
            returnVal.Add(new IdentityWrapper(AFIdentity.SecurityMapping, typeof(AFSecurityMapping)));

            returnVal.Add(new IdentityWrapper(AFIdentity.Transfer, typeof(AFTransfer)));
            returnVal.Add(new IdentityWrapper(AFIdentity.ElementTemplate, typeof(AFTransfer)));

            returnVal.Add(new IdentityWrapper(AFIdentity.UOMClass, typeof(UOMClass)));
            returnVal.Add(new IdentityWrapper(AFIdentity.UOMDatabase, typeof(UOMDatabase)));

            return returnVal;
        }

        /// <summary>
        /// Looks only two levels below the given node. Direct children that are columns are added
        /// when checked; other children are treated as column groups and only their checked column
        /// children are added. The given node's own Tag is never examined, and deeper levels are
        /// ignored. It returns null only for a null node.
        /// </summary>
        static IList<AFCsvColumn> GetSelectedColumns(ColumnTreeNode parentNode)
        {
            List<AFCsvColumn> colList = null;

            if (parentNode != null)
            {
                colList = new List<AFCsvColumn>();
                if (colList != null)
                {
                    // Order follows the tree, so the result reflects any moves the user made.
                    foreach (ColumnTreeNode node in parentNode.Nodes)
                    {
                        if (node != null)
                        {
                            // If this is a column node, add if checked.
                            if (node.Tag is AFCsvColumn)
                            {
                                if (node.Checked)
                                {
                                    colList.Add(node.Tag as AFCsvColumn);
                                }
                            }
                            else
                            {
                                // This covers the second level, for example attribute nodes inside
                                // the "from template" and "other attributes" subgroups.
                                if (node.Nodes != null)
                                {
                                    // If this is a column group node (yet another level of indentation), add the columns inside that group.
                                    foreach (ColumnTreeNode subNode in node.Nodes)
                                    {
                                        if (subNode != null)
                                        {
                                            if ((subNode.Tag is AFCsvColumn) && (subNode.Checked))
                                            {
                                                colList.Add(subNode.Tag as AFCsvColumn);
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
            return colList;
        }

        /// <summary>
        /// Returns Base first, then each distinct point class in the order its points appear. Base
        /// is fetched from the first point whose server is connected; if every lookup fails or no
        /// server is connected, Base is left out and only the points' own classes are returned.
        /// </summary>
        static List<PIPointClass> GetPointClasses(IList<PIPoint> ptList)
        {
            List<PIPointClass> rtnVal = new List<PIPointClass>();

            if (ptList != null)
            {
                bool bBaseAdded = false;
                foreach (var pt in ptList)
                {
                    if (pt != null)
                    {
                        // Once Base has been added, later points skip the server lookup entirely.
                        if (!bBaseAdded)
                        {
                            PIServer server = pt.Server;
                            if (server != null && server.ConnectionInfo != null && server.ConnectionInfo.IsConnected)
                            {
                                // Make sure Base is first.
                                PIPointClass pipCol = null;
                                // A lookup failure is swallowed, so bBaseAdded stays false and the
                                // next point's server is tried.
                                try
                                {
                                    pipCol = server.PointClasses[NonTranslatable.TEXT_NameBasePointClass];
                                }
                                catch (Exception)
                                {
                                    // Do nothing.
                                }

                                if (pipCol != null)
                                {
                                    rtnVal.Add(pipCol);
                                    bBaseAdded = true;
                                }
                            }
                        }

                        // De-duplication relies on the point classes comparing equal through
                        // List.Contains.
                        PIPointClass pc = pt.PointClass;
                        if ((pc != null) && (!rtnVal.Contains(pc)))
                        {
                            rtnVal.Add(pc);
                        }
                    }
                }
            }

            return rtnVal;
        }

        /// <summary>
        /// Removes and returns all attribute names from the inputted column names that start with "|".
        /// </summary>
        static List<string> ExtractAttributeColumnNames(ref List<string> colsInWorksheet)
        {
            // Collects first and removes afterwards, because removing from colsInWorksheet while
            // the first loop enumerates it would throw. Example: headers ["Name", "|Temp",
            // "|Flow"] return ["Temp", "Flow"] and leave ["Name"].
            List<string> rtnVal = new List<string>();

            if (rtnVal != null && colsInWorksheet != null)
            {
                foreach (string header in colsInWorksheet)
                {
                    if (ThisAddIn.HeaderIsTransposedAttribute(header))
                    {
                        // The first character is dropped, and the "|"-prefixed form is rebuilt
                        // below to find the entry to remove.
                        rtnVal.Add(header.Substring(1));
                    }
                }

                foreach (string potentialAttColName in rtnVal)
                {
                    colsInWorksheet.Remove(@"|" + potentialAttColName);
                }
            }

            return rtnVal;
        }

        // Not thread safe.
        static void ExtractWorksheetColumns(ref AFCsvColumns sourceList, ref List<string> colsInWorksheet, ref IList<AFCsvColumn> destList)
        {
            // Moves matches in worksheet order: for each header, the first source column with the
            // same name, ignoring case, goes to destList and leaves sourceList, so a repeated
            // header cannot claim the same column twice. Example: source [A, B, C] and headers
            // ["c", "X", "a"] give destList [C, A], sourceList [B] and headers ["X"].
            List<string> colsFound = new List<string>();

            foreach (string colName in colsInWorksheet)
            {
                if (!string.IsNullOrEmpty(colName))
                {
                    AFCsvColumn columnFound = null;
                    // The match is removed only after this loop has been left, because removing
                    // from sourceList inside the foreach would invalidate its enumerator.
                    foreach (AFCsvColumn col in sourceList)
                    {
                        if ((col != null) && string.Equals(colName, col.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            columnFound = col;
                            destList.Add(col);
                            colsFound.Add(colName);
                            break;
                        }
                    }

                    if (columnFound != null)
                    {
                        sourceList.Remove(columnFound);
                        columnFound = null;
                    }
                }
            }

            // Headers are removed after the outer loop for the same reason; List.Remove takes the
            // first exact occurrence.
            foreach (string colName in colsFound)
            {
                if (!string.IsNullOrEmpty(colName))
                {
                    colsInWorksheet.Remove(colName);
                }
            }
        }

        /// <summary>
        /// True only for AFValue children of elements, element templates, models, event frames and
        /// transfers, which are the types whose attributes can appear as "|"-prefixed columns.
        /// </summary>
        static bool ThisIsForTransposedAttributes(Type selectedType, Type childObjType)
        {
            // AFAttribute children don't qualify.  0 level AFValue attributes only.
            return (
                    (childObjType == typeof(AFValue)) && 
                            (
                                (selectedType == typeof(AFElementTemplate)) || 
                                (selectedType == typeof(AFElement)) || 
                                (selectedType == typeof(AFModel)) || 
                                (selectedType == typeof(AFEventFrame)) || 
                                (selectedType == typeof(AFTransfer))
                            )
                   );
        }

        /// <summary>
        /// Orders one group's columns in three passes: columns found in the worksheet, in worksheet
        /// order; then columns named by saved registry entries, in registry order; then the rest,
        /// in definition order. arrangedRegKeyNames receives a full registry path or an empty
        /// string as each column is handled in the registry and leftover passes.
        /// colsFoundInWorksheet holds only the first pass's matches. Example: columns [A, B, C, D],
        /// header "C", entries 1→D and 2→A give [C, D, A, B] with ["", path1, path2, ""].
        /// </summary>
        static void ArrangeColumns(string parentRegKeyPath, AFCsvColumns origColList, ref List<string> colsInWorksheet, out IList<AFCsvColumn> arrangedColList, out IList<string> arrangedRegKeyNames, out IList<AFCsvColumn> colsFoundInWorksheet)
        {
            List<AFCsvColumn> newColList = null;
            List<string> childRegKeys = null;
            arrangedColList = null;
            arrangedRegKeyNames = null;
            colsFoundInWorksheet = null;

            // A null column list leaves all three outputs null, and the caller then adds no child
            // nodes.
            if (origColList != null)
            {
                newColList = new List<AFCsvColumn>();
                if (newColList != null)
                {
                    arrangedColList = newColList;

                    // First look for any columns that are already in the worksheet.  If so, move them to the top @ their
                    // original index, from left to right.
                    if ((colsInWorksheet != null) && (colsInWorksheet.Count > 0))
                    {
                        // origColList is passed by reference and loses the matched columns, so the
                        // caller's AFCsvColumns object is emptied of them too.
                        ExtractWorksheetColumns(ref origColList, ref colsInWorksheet, ref arrangedColList);

                        // Record the columns that were found in the worksheet.  We want to auto-check these, but 
                        // if there is registry info, we need to follow such registry info (not add columns to selected list).
                        if (arrangedColList.Count > 0)
                        {
                            // Copied now, before the registry pass appends more columns, so the
                            // caller can tell which columns the worksheet asked for.
                            colsFoundInWorksheet = new List<AFCsvColumn>(arrangedColList);
                        }
                    }

                    // Then look for columns with registry info.
                    childRegKeys = GetSortedChildRegKeys(parentRegKeyPath, false);
                    // Registry entries apply only when this group's key has children; otherwise
                    // the leftover pass alone fills arrangedRegKeyNames.
                    if ((childRegKeys != null) && (childRegKeys.Count > 0))
                    {
                        // First check the columns that are already positioned, in that order.  Register found ones
                        // and remove them from the list of registry keys...
                        if (newColList.Count > 0)
                        {
                            // Each worksheet-placed column takes the first registry entry with the
                            // same name, and that entry is removed so the next pass cannot place
                            // the column a second time. A column with no saved entry gets an empty
                            // path.
                            foreach (AFCsvColumn origCol in newColList)
                            {
                                string keyToRemove = string.Empty;
                                foreach (string childRegKeyName in childRegKeys)
                                {
                                    if (!string.IsNullOrEmpty(childRegKeyName))
                                    {
                                        string fullKeyPath = parentRegKeyPath + @"\" + childRegKeyName;
                                        string regKeyColName = UserSettings.GetRegistryString(fullKeyPath, NonTranslatable.LABEL_ExcelColumnHeaderNameRegValue, string.Empty);
                                        if (string.Equals(origCol.Name, regKeyColName, StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (arrangedRegKeyNames == null)
                                            {
                                                arrangedRegKeyNames = new List<string>();
                                            }

                                            arrangedRegKeyNames.Add(fullKeyPath);
                                            keyToRemove = childRegKeyName;
                                            break;
                                        }
                                    }
                                }

                                // keyToRemove is removed only after the inner loop over
                                // childRegKeys has finished, to keep that enumeration valid.
                                if (!string.IsNullOrEmpty(keyToRemove))
                                {
                                    childRegKeys.Remove(keyToRemove);
                                }
                                else
                                {
                                    if (arrangedRegKeyNames == null)
                                    {
                                        arrangedRegKeyNames = new List<string>();
                                    }
                                    arrangedRegKeyNames.Add(string.Empty);
                                }
                            }
                        }

                        // Now, look at all other columns in the registry key order.
                        foreach (string childRegKeyName in childRegKeys)
                        {
                            if (!string.IsNullOrEmpty(childRegKeyName))
                            {
                                string fullKeyPath = parentRegKeyPath + @"\" + childRegKeyName;
                                string invariantColumnName = UserSettings.GetRegistryString(fullKeyPath, NonTranslatable.LABEL_ExcelColumnHeaderNameRegValue, string.Empty);
                                // Saved entries without a name, or naming a column this group no
                                // longer offers, are skipped and leave no placeholder.
                                if (!string.IsNullOrEmpty(invariantColumnName))
                                {
                                    foreach (AFCsvColumn fileCol in origColList)
                                    {
                                        // Removing from origColList inside this foreach is
                                        // followed at once by break, so the enumerator is never
                                        // advanced after the change.
                                        if ((fileCol != null) && (!newColList.Contains(fileCol)) && string.Equals(invariantColumnName, fileCol.Name, StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (arrangedRegKeyNames == null)
                                            {
                                                arrangedRegKeyNames = new List<string>();
                                            }

                                            arrangedRegKeyNames.Add(fullKeyPath);

                                            newColList.Add(fileCol);
                                            origColList.Remove(fileCol);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Now add any other columns that did not have registry info at the end.
                    if (origColList.Count > 0)
                    {
                        // Leftover columns get empty registry paths, so GetColumnInformation falls
                        // back to default check states for them.
                        if (arrangedRegKeyNames == null)
                        {
                            arrangedRegKeyNames = new List<string>();
                        }

                        foreach (AFCsvColumn fileCol in origColList)
                        {
                            newColList.Add(fileCol);

                            // Include this so the counts will sync up (must always be > 0).
                            if (arrangedRegKeyNames != null)
                            {
                                arrangedRegKeyNames.Add(string.Empty);
                            }
                        }
                    }
                }
                else
                {
                    arrangedColList = origColList;
                }
            }
        }

        /// <summary>
        /// Reads the previously checked and unchecked point class attribute columns from the registry.
        /// </summary>
        static void GetPtAttributesFromRegistry(string selectedTypeKeyRelativePath, IList<string> regKeys, out IDictionary<string, bool> prevSelectedPtClassAttrs, out IDictionary<string, bool> prevNotSelectedPtClassAttrs)
        {
            prevSelectedPtClassAttrs = null;
            prevNotSelectedPtClassAttrs = null;

            if (!string.IsNullOrEmpty(selectedTypeKeyRelativePath) && regKeys != null)
            {
                foreach (string regKeyName in regKeys)
                {
                    if (!string.IsNullOrEmpty(regKeyName))
                    {
                        string fullKeyPath = selectedTypeKeyRelativePath + @"\" + regKeyName;
                        if (UserSettings.GetBool(fullKeyPath, NonTranslatable.LABEL_ExcelFromSelectedSubtypeRegValue, false))
                        {
                            List<string> childRegKeys = GetSortedChildRegKeys(fullKeyPath, true);
                            if (childRegKeys != null && childRegKeys.Count > 0)
                            {
                                foreach (string childRegKey in childRegKeys)
                                {
                                    if (!string.IsNullOrEmpty(childRegKey))
                                    {
                                        string colName = UserSettings.GetRegistryString(childRegKey, NonTranslatable.LABEL_ExcelColumnHeaderNameRegValue, string.Empty);
                                        if (!string.IsNullOrEmpty(colName))
                                        {
                                            if (prevSelectedPtClassAttrs == null)
                                            {
                                                prevSelectedPtClassAttrs = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
                                            }

                                            prevSelectedPtClassAttrs[colName] = UserSettings.GetBool(childRegKey, NonTranslatable.LABEL_ExcelColumnHeaderCheckStateRegValue, false);
                                        }
                                    }
                                }
                            }
                        }
                        else if (UserSettings.GetBool(fullKeyPath, NonTranslatable.LABEL_ExcelNotFromSelectedSubtypeRegValue, false))
                        {
                            List<string> childRegKeys = GetSortedChildRegKeys(fullKeyPath, true);
                            if (childRegKeys != null && childRegKeys.Count > 0)
                            {
                                foreach (string childRegKey in childRegKeys)
                                {
                                    if (!string.IsNullOrEmpty(childRegKey))
                                    {
                                        string colName = UserSettings.GetRegistryString(childRegKey, NonTranslatable.LABEL_ExcelColumnHeaderNameRegValue, string.Empty);
                                        if (!string.IsNullOrEmpty(colName))
                                        {
                                            if (prevNotSelectedPtClassAttrs == null)
                                            {
                                                prevNotSelectedPtClassAttrs = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
                                            }

                                            prevNotSelectedPtClassAttrs[colName] = UserSettings.GetBool(childRegKey, NonTranslatable.LABEL_ExcelColumnHeaderCheckStateRegValue, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Public or friend properties and methods
        /// <summary>
        /// Walks the tree depth-first in display order and returns each checked node whose Tag is a
        /// column with a non-empty header, without duplicates. Children are always visited, so a
        /// checked column under an unchecked group is still returned. RearrangeColumnsIfNeeded uses
        /// this order as the target worksheet column order.
        /// </summary>
        internal IList<AFCsvColumn> GetImportColumnInfo(TreeNodeCollection nodeColl)
        {
            IList<AFCsvColumn> rtnVal = new List<AFCsvColumn>();

            if (rtnVal != null)
            {
                if (nodeColl == null)
                {
                    // A null collection means "start at the tree's roots"; recursive calls pass
                    // each node's children.
                    nodeColl = desiredColumnsTreeView.Nodes;
                }

                if (nodeColl != null)
                {
                    foreach (ColumnTreeNode node in nodeColl)
                    {
                        if (node != null)
                        {
                            if (node.Checked)
                            {
                                AFCsvColumn colTemp = node.Tag as AFCsvColumn;
                                // De-duplication goes through the column type's equality, so the
                                // same column reached at two levels is listed once.
                                if (colTemp != null && !string.IsNullOrEmpty(colTemp.ToString()) && (!rtnVal.Contains(colTemp)))
                                {
                                    rtnVal.Add(colTemp);
                                }
                            }

                            // Children are searched whether or not this node is checked.
                            TreeNodeCollection childNodes = node.Nodes;
                            if (childNodes != null)
                            {
                                IList<AFCsvColumn> childQueryResults = GetImportColumnInfo(childNodes);
                                if (childQueryResults != null)
                                {
                                    foreach (AFCsvColumn childColTemp in childQueryResults)
                                    {
                                        if ((childColTemp != null) && (!rtnVal.Contains(childColTemp)))
                                        {
                                            rtnVal.Add(childColTemp);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return rtnVal;
        }

        /// <summary>
        /// Returns the distinct types whose columns the user kept: a Type tag contributes itself,
        /// and a column tag contributes its ObjType. Like GetImportColumnInfo it walks the whole
        /// tree depth-first, whatever the parents' check state.
        /// </summary>
        internal IList<Type> GetImportTypes(TreeNodeCollection nodeColl)
        {
            IList<Type> rtnVal = new List<Type>();

            if (rtnVal != null)
            {
                if (nodeColl == null)
                {
                    nodeColl = desiredColumnsTreeView.Nodes;
                }

                if (nodeColl != null)
                {
                    // When a checked AFAttribute group appears while the selected type is
                    // something else, AFAttributes is added after it as well.
                    Type attrTemplType = typeof(AFAttribute);
                    Type attributesColType = typeof(AFAttributes);

                    foreach (ColumnTreeNode node in nodeColl)
                    {
                        if (node != null)
                        {
                            if (node.Checked)
                            {
                                Type typeTemp = node.Tag as Type;
                                if (typeTemp != null)
                                {
                                    if (!rtnVal.Contains(typeTemp))
                                    {
                                        rtnVal.Add(typeTemp);

                                        if ((selectedObjType != attrTemplType) && (typeTemp == attrTemplType) && (!rtnVal.Contains(attributesColType)))
                                        {
                                            rtnVal.Add(attributesColType);
                                        }
                                    }
                                }
                                else
                                {
                                    // Notification rule and rule template columns whose data type
                                    // is KeyValuePair<string, string> contribute that data type
                                    // instead of their object type; all other columns contribute
                                    // ObjType.
                                    AFCsvColumn colTemp = node.Tag as AFCsvColumn;

                                    if (colTemp != null)
                                    {
                                        // This is a special case.
                                        if (((colTemp.ObjType == typeof(AFNotificationRule)) ||
                                            (colTemp.ObjType == typeof(AFNotificationRuleTemplate))) &&
                                            (colTemp.DataType == typeof(KeyValuePair<string, string>)) &&                                            
                                            (!rtnVal.Contains(colTemp.DataType)))
                                        {
                                            // Add the data type instead of the object type.
                                            rtnVal.Add(colTemp.DataType);
                                        }
                                        else if (!rtnVal.Contains(colTemp.ObjType))
                                        {
                                            rtnVal.Add(colTemp.ObjType);
                                        }
                                    }
                                }
                            }

                            TreeNodeCollection childNodes = node.Nodes;
                            if (childNodes != null)
                            {
                                IList<Type> childQueryResults = GetImportTypes(childNodes);
                                if (childQueryResults != null)
                                {
                                    foreach (Type childTypeTemp in childQueryResults)
                                    {
                                        if (!rtnVal.Contains(childTypeTemp))
                                        {
                                            rtnVal.Add(childTypeTemp);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return rtnVal;
        }

        /// <summary>
        /// Gathers checked columns root by root through the static overload. Top-level column
        /// nodes, such as the error columns that AddOptionalColsToTree places at the root, are not
        /// returned here, though GetImportColumnInfo does return them.
        /// </summary>
        internal IList<AFCsvColumn> GetSelectedColumns()
        {
            List<AFCsvColumn> rtnVal = new List<AFCsvColumn>();

            if (rtnVal != null)
            {
                foreach (ColumnTreeNode rootNode in desiredColumnsTreeView.Nodes)
                {
                    if (rootNode != null)
                    {
                        IList<AFCsvColumn> queryResults = GetSelectedColumns(rootNode);
                        if ((queryResults != null) && (queryResults.Count > 0))
                        {
                            rtnVal.AddRange(queryResults);
                        }
                    }
                }
            }

            return rtnVal;
        }

        /// <summary>
        /// Null when nothing is selected or the item is not an IdentityWrapper.
        /// </summary>
        internal IdentityWrapper GetSelectedIdentity()
        {
            return objectTypeComboBox.SelectedItem as IdentityWrapper;
        }

        /// <summary>
        /// The returned string doubles as the registry subkey for this identity's saved layout, so
        /// an empty result makes OK and Reset do nothing.
        /// </summary>
        internal string GetSelectedIdentityString()
        {
            IdentityWrapper identity = objectTypeComboBox.SelectedItem as IdentityWrapper;
            
            if (identity != null)
            {
                return identity.ToString();
            }
            return string.Empty;
        }
        #endregion

        /// <summary>
        /// Created on first use and kept for the dialog's lifetime; together with SpaceAfter it
        /// lets CorrectPipeSymbol turn "Pump A | Flow" into "Pump A|Flow".
        /// </summary>
        private Regex mSpaceBefore; // Avoid allocating every time!
        private Regex SpaceBefore
        {
            get
            {
                if (mSpaceBefore == null)
                {
                    // Matches a run of whitespace directly before a pipe; Singleline has no effect
                    // because the pattern contains no dot.
                    mSpaceBefore = new Regex(@"\s+\|",
                        RegexOptions.Compiled | RegexOptions.Singleline);
                }
                return mSpaceBefore;
            }
        }

        /// <summary>
        /// Same lazy creation as SpaceBefore, for whitespace directly after a pipe.
        /// </summary>
        private Regex mSpaceAfter; // Avoid allocating every time!
        private Regex SpaceAfter
        {
            get
            {
                if (mSpaceAfter == null)
                {
                    mSpaceAfter = new Regex(@"\|\s+",
                        RegexOptions.Compiled | RegexOptions.Singleline);
                }
                return mSpaceAfter;
            }
        }

        /// <summary>
        /// selectedIdentity still holds the identity the current tree was built for, because
        /// UpdateColumnHeadings updates it later.
        /// </summary>
        private void objectTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Before a PI point tree is discarded, the check state of its second-level nodes is
            // saved by text, so returning to PI points restores those choices.
            if (selectedIdentity == AFIdentity.PIPoint)
            {
                UpdateCheckedColumnHeaders();
            }
            // The rebuild is not forced, so it happens only when the identity or type qualifier
            // differs from the current tree's.
            UpdateColumnHeadings(false, false);
        }

        // This is the event raised when sub types are being selected.
        private void subTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // For now, we only want one possibility for the type qualifier.
            AFElementTemplate templ = subTypeComboBox.SelectedItem as AFElementTemplate;

            // Choosing a template also changes selectedTypeQual to the template's instance type,
            // which later attribute dialogs and type lists use.
            if ((templ != null) && (db != null))
            {
                // For example, a template whose InstanceType is AFEventFrame makes event frames
                // the qualifier.
                selectedTypeQual = templ.InstanceType;
                selectedSubType = templ.GetPath(AFEncodeType.Name, db);
            }
            else
            {
                // This may be a string.
                selectedSubType = subTypeComboBox.SelectedItem.ToString();
            }


            // While UpdateColumnHeadings is filling this combo, only the two fields above are
            // updated; the rebuild below would otherwise run in the middle of a tree build.
            if (!updatingTransposedHeadings)
            {
                if ((db != null))
                {
                    // The attributes group node has to change to better reflect the
                    // user interface when a sub type is selected.
                    StringList attrsPreviouslySelected = GetAttributeColumnNames(attrColumnsGroupNode, true);

                    // The attribute group is rebuilt so its split into "from template" and "other
                    // attributes" follows the new template. The currently checked names are kept
                    // checked, and the group is checked only when there is at least one.
                    bool expandAttrColumns = (attrsPreviouslySelected != null && attrsPreviouslySelected.Count > 0);

                    // regKeyPath is null, so saved registry entries play no part here; the checked
                    // names alone decide each attribute's state.
                    AddAttributeColsToTree(attrsPreviouslySelected, null, true, expandAttrColumns, true);
                }
            }
        }

        // Only fires when items are selected, not when they are checked. Will fire anytime an item
        // is selected, whether or not the user selected it or this happens programmatically.
        private void desiredColumnsTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Skipped while a move button is reordering nodes; the explicit selection at the end
            // of the move runs this handler again.
            if ((e != null) && (e.Node != null) && (!ignoreSelection))
            {
                ColumnTreeNode currentNode = e.Node as ColumnTreeNode;

                if (currentNode != null)
                {
                    // A column node shows its own description; a group node shows the tooltip text
                    // set when it was built.
                    AFCsvColumn nodeCol = currentNode.Tag as AFCsvColumn;
                    if (nodeCol != null)
                    {
                        selectedColDescTextBox.Text = nodeCol.Description;
                    }
                    else
                    {
                        selectedColDescTextBox.Text = currentNode.ToolTipText;
                    }

                    // A node can move up only when both it and its previous sibling are movable,
                    // so immovable nodes act as fixed fences that movable siblings cannot pass.
                    ColumnTreeNode currenPrevNode = currentNode.PrevNode as ColumnTreeNode;
                    MoveSelectionUpBtn.Enabled = (currentNode.IsMovable && currenPrevNode != null && currenPrevNode.IsMovable);

                    currenPrevNode = currentNode.NextNode as ColumnTreeNode;
                    MoveSelectionDownBtn.Enabled = (currentNode.IsMovable && currenPrevNode != null && currenPrevNode.IsMovable);
                }
            }
        }

        /// <summary>
        /// Keeps the tree consistent after any check change, whether made by the user or by code.
        /// The steps run in order: mirror duplicate PI point columns, fix up the parent, cascade to
        /// the children, then keep the primary type node checked. Every step that sets another
        /// node's Checked re-enters this handler, so flags such as recursiveSelection and
        /// updatingTreeNodes are saved and restored around those assignments.
        /// </summary>
        private void desiredColumnsTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (e != null)
            {
                ColumnTreeNode currentNode = e.Node as ColumnTreeNode;

                if (currentNode != null)
                {
                    // Deal with the point class column special case (when any of them are checked, check all others in the tree with the same name).
                    if ((!updatingTreeNodes) && (selectedObjType == typeof(PIPoint)) &&
                        (duplicateColumnNames != null))
                    {
                        // Nodes.Find matches on node Name and searches all levels; the loop sets
                        // every other same-named node to this node's state.
                        string colName = currentNode.Text;
                        if (duplicateColumnNames.Contains(colName, StringComparer.OrdinalIgnoreCase))
                        {
                            TreeNode[] otherColumns = desiredColumnsTreeView.Nodes.Find(colName, true);
                            if (otherColumns != null)
                            {
                                foreach (var node in otherColumns)
                                {
                                    // node is typed TreeNode here, so the base Checked runs and
                                    // CheckState is set by the AfterCheck raised for that node.
                                    if (!ReferenceEquals(currentNode, node))
                                    {
                                        try
                                        {
                                            updatingTreeNodes = true;

                                            // If we don't do this, checking or unchecking one will cause an endless run of recursively
                                            // checking and unchecking.
                                            node.Checked = currentNode.Checked;
                                        }

                                        finally
                                        {
                                            updatingTreeNodes = false;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    bool check = currentNode.Checked;

                    bool prevValue = false;   // Value doesn't matter here.
                    ColumnTreeNode parentNode = currentNode.Parent as ColumnTreeNode;

                    // The CheckState assignments here also cover changes made through plain
                    // TreeNode references, which bypass ColumnTreeNode's own Checked setter.
                    if (check)
                    {
                        // This node is being checked.
                        currentNode.CheckState = ColumnTreeNode.nodeChecked;

                        // Now see if this node has a parent and if it does, whether it is checked.  If not, we need to check that too.
                        if (parentNode != null)
                        {
                            // The parent is checked with cascading off, so checking one child does
                            // not check all of its siblings. The AfterCheck raised for the parent
                            // does the same for its own parent, so every ancestor ends up checked.
                            if (!parentNode.Checked)
                            {
                                prevValue = recursiveSelection;
                                try
                                {
                                    // Without this, checkChildNodes would run for the parent and
                                    // check every sibling.
                                    recursiveSelection = false;
                                    parentNode.Checked = true;
                                }

                                finally
                                {
                                    recursiveSelection = prevValue;
                                }
                            }
                        }
                    }
                    else
                    {
                        // This node is being unchecked.
                        currentNode.CheckState = ColumnTreeNode.nodeNotChecked;

                        // If its parent is checked, determine if any sibling nodes are checked.  If
                        // not, we need to uncheck it.
                        if ((parentNode != null) && (parentNode.Checked) && (parentNode.Tag as Type == typeof(AFValue)))
                        {
                            // Only parents tagged AFValue, the attribute column group and its
                            // subgroups, are unchecked once their last checked child goes.
                            // Example: with attributes A and B checked, unchecking A leaves the
                            // group checked because BeforeCheck sees B; unchecking B then unchecks
                            // the group, and possibly the enclosing attribute group as well.
                            bool prevUncheck = false;
                            prevValue = recursiveSelection;
                            prevUncheck = uncheckIfNoCheckedChildren;
                            try
                            {
                                recursiveSelection = false;
                                // BeforeCheck reads this flag and cancels the parent's uncheck
                                // while any of its children is still checked.
                                uncheckIfNoCheckedChildren = true;

                                // If uncheckIfNoCheckedChildren is true, this will unselect the parent node if there are no children selected.
                                parentNode.Checked = false;
                            }

                            finally
                            {
                                recursiveSelection = prevValue;
                                uncheckIfNoCheckedChildren = prevUncheck;
                            }
                        }
                    }

                    // Each child's Checked assignment inside checkChildNodes raises this handler
                    // again, with the same recursiveSelection value.
                    if (recursiveSelection)
                    {
                        // Recursively check or uncheck child nodes if desired.
                        checkChildNodes(currentNode, check);
                    }

                    // The primary selected-type group is never left unchecked: it is immediately
                    // re-checked. PreviouslyChecked flips on every uncheck and decides whether the
                    // re-check cascades. If it was true, it becomes false and the re-check runs
                    // with cascading on. If it was false, it becomes true and the re-check runs
                    // with cascading off, so the children stay unchecked.
                    if (currentNode.IsPrimarySelectedType && !check)
                    {
                        prevValue = recursiveSelection;
                        try
                        {
                            if (!currentNode.PreviouslyChecked)
                            {
                                recursiveSelection = false;

                                // This will cause PreviouslyChecked to go back to true (return to the prev state).
                                currentNode.PreviouslyChecked = true;
                            }
                            else
                            {
                                currentNode.PreviouslyChecked = false;
                            }
                            // This nested assignment re-enters the handler with check true, which
                            // also makes sure the node's ancestors are checked.
                            currentNode.Checked = true;
                        }

                        finally
                        {
                            recursiveSelection = prevValue;
                        }

                        // This is the only place in this handler that refreshes the counts; other
                        // check changes refresh them through checkChildNodes or the caller.
                        if (updateColumnCount)
                        {
                            UpdateSelectionCounts();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cancels a pending check change in two cases. While an attribute group is being unchecked
        /// on a child's behalf, the change is cancelled if any of its children is still checked.
        /// Otherwise the change is cancelled for nodes whose CanCheck is false, such as the
        /// required group and its columns. During AddRequiredColsToTree nothing is cancelled.
        /// </summary>
        private void desiredColumnsTreeView_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            // Nothing to cancel while we are programmatically creating the node tree.
            if ((e.Node != null) && (!initializing))
            {
                // We need to decide whether or not to cancel the check.
                ColumnTreeNode theNode = e.Node as ColumnTreeNode;
                if (theNode != null)
                {
                    // This will only occur if we are toggling the check mark on the parent node (recursive selection).
                    if (uncheckIfNoCheckedChildren)
                    {
                        // The handler returns straight after deciding, so the CanCheck test below
                        // does not apply in this mode.
                        if (theNode.Nodes != null)
                        {
                            bool cancel = false;
                            foreach (ColumnTreeNode node in theNode.Nodes)
                            {
                                if ((node != null) && node.Checked)
                                {
                                    cancel = true;
                                    break;
                                }
                            }

                            e.Cancel = cancel;
                            return;
                        }
                    }
                    else
                    {
                        // This also blocks assignments made in code, which is why the required
                        // nodes get CanCheck = false only after they have been checked.
                        e.Cancel = !theNode.CanCheck;
                    }
                }
            }
        }

        /// <summary>
        /// Moves the selected node one place up among its siblings. Removing it does not shift any
        /// earlier sibling, so the previous sibling's index stays valid. Example: the node at 3
        /// with its previous sibling at 2 is removed and reinserted at 2, and that sibling moves to
        /// 3.
        /// </summary>
        private void MoveSelectionUpBtn_Click(object sender, EventArgs e)
        {
            ColumnTreeNode SelectedNode = desiredColumnsTreeView.SelectedNode as ColumnTreeNode;

            // A top-level node uses the tree's root collection, any other node its parent's
            // children.
            if (SelectedNode != null && SelectedNode.PrevNode != null)
            {
                bool selectedNodeIsExpanded = SelectedNode.IsExpanded;
                int indexOfPrevNode = SelectedNode.PrevNode.Index;

                if (indexOfPrevNode >= 0)
                {
                    TreeNodeCollection nodeCollection = null;
                    if (SelectedNode.Level == 0)
                    {
                        nodeCollection = desiredColumnsTreeView.Nodes;
                    }
                    else if (SelectedNode.Parent != null)
                    {
                        nodeCollection = SelectedNode.Parent.Nodes;
                    }

                    if (nodeCollection != null)
                    {
                        // Do not want to fire AfterSelect events of other nodes here.
                        ignoreSelection = true;

                        // Move the node in the tree...
                        nodeCollection.Remove(SelectedNode);
                        // Remove and Insert are done with ignoreSelection set, because they change
                        // the selection and would otherwise refresh the description and buttons
                        // for the wrong node.
                        nodeCollection.Insert(indexOfPrevNode, SelectedNode);

                        // Inserting collapses the node, so restore its expanded state.
                        if (selectedNodeIsExpanded)
                        {
                            // The expanded state was captured before the removal and is restored
                            // here.
                            SelectedNode.Expand();
                        }

                        ignoreSelection = false;

                        if (!SelectedNode.IsVisible)
                        {
                            SelectedNode.EnsureVisible();
                        }

                        // Selecting the node again runs AfterSelect with ignoreSelection cleared,
                        // which recomputes both arrow buttons for the new position.
                        desiredColumnsTreeView.SelectedNode = SelectedNode;

                        // If the button is now disabled, move the focus back to the tree.
                        if (!MoveSelectionUpBtn.Enabled)
                        {
                            // If the node can go no further, the button that was clicked is now
                            // disabled, so focus returns to the tree.
                            desiredColumnsTreeView.Select();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of the up move. Removing the node first shifts its next sibling down by one, so
        /// inserting at that sibling's original index places the node after it. Example: the node
        /// at 3 with its next sibling at 4 is removed, the sibling moves to 3, and the node is
        /// inserted at 4.
        /// </summary>
        private void MoveSelectionDownBtn_Click(object sender, EventArgs e)
        {
            ColumnTreeNode SelectedNode = desiredColumnsTreeView.SelectedNode as ColumnTreeNode;
            if (SelectedNode != null && SelectedNode.NextNode != null)
            {
                bool selectedNodeIsExpanded = SelectedNode.IsExpanded;
                // The index is read before the removal, which is what makes the insert land after
                // the sibling.
                int indexOfNextNode = SelectedNode.NextNode.Index;

                if (indexOfNextNode >= 0)
                {
                    TreeNodeCollection nodeCollection = null;
                    if (SelectedNode.Level == 0)
                    {
                        nodeCollection = desiredColumnsTreeView.Nodes;
                    }
                    else if (SelectedNode.Parent != null)
                    {
                        nodeCollection = SelectedNode.Parent.Nodes;
                    }

                    if (nodeCollection != null)
                    {
                        // Do not want to fire AfterSelect events of other nodes here.
                        ignoreSelection = true;

                        // Move the node in the tree...
                        nodeCollection.Remove(SelectedNode);
                        // The same ignoreSelection bracket as in the up move keeps AfterSelect
                        // quiet during Remove and Insert.
                        nodeCollection.Insert(indexOfNextNode, SelectedNode);


                        // Inserting collapses the node, so restore its expanded state.
                        if (selectedNodeIsExpanded)
                        {
                            SelectedNode.Expand();
                        }

                        ignoreSelection = false;

                        if (!SelectedNode.IsVisible)
                        {
                            SelectedNode.EnsureVisible();
                        }

                        desiredColumnsTreeView.SelectedNode = SelectedNode;

                        // If the button is now disabled, move the focus back to the tree.
                        if (!MoveSelectionDownBtn.Enabled)
                        {
                            desiredColumnsTreeView.Select();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the attribute-template selection dialog with the currently checked attribute names
        /// and, when it returns true, rebuilds the attribute group from the returned list. The
        /// label is refreshed once at the end, and updateColumnCount is turned back on in finally
        /// even if the dialog throws.
        /// </summary>
        private void AddAttributeColsBtn_Click(object sender, EventArgs e)
        {
            // Select the attributes they want...
            try
            {
                updateColumnCount = false;
                // The names of checked leaf attributes, without the leading "|"; the dialog may
                // replace this list through ref.
                StringList attrsPreviouslySelected = GetAttributeColumnNames(attrColumnsGroupNode, true);

                if (attrsPreviouslySelected != null)
                {
                    AFBaseElement baseElem = null;
                    // Only the first base element and the first template are passed as defaults.
                    if (baseElements != null && baseElements.Count > 0)
                    {
                        baseElem = baseElements[0] as AFBaseElement;
                    }

                    AFElementTemplate templ = null;
                    // A template passed in by the caller takes precedence over the first base
                    // element's own template.
                    if (templates != null && templates.Count > 0)
                    {
                        templ = templates[0] as AFElementTemplate;
                    }
                    else if (baseElem != null && baseElem.Template != null)
                    {
                        templ = baseElem.Template;
                    }

                    // The dialog is limited to the current type qualifier, which a template choice
                    // may have changed.
                    instanceTypes = new List<Type>
                    {
                        selectedTypeQual
                    };
                    if (AFOperations.ShowSelectAttributeTemplatesDialog(null, db, ref attrsPreviouslySelected, templates, baseElements, instanceTypes, templ, baseElem, AFHelp.FindHelpFile(@"PIAFBuilderUserGuide.chm"), @"GUID-65FF6853-02B4-4DF2-A265-E9B373C43E6A.html"))
                    {
                        // Only expand if we have at least one.
                        bool expandAttrColumns0 = (attrsPreviouslySelected != null && attrsPreviouslySelected.Count > 0);

                        // The group is checked only when at least one attribute was returned. The
                        // "expanded" argument is honoured only when the group node is created by
                        // this call.
                        AddAttributeColsToTree(attrsPreviouslySelected, null, true, expandAttrColumns0, true);

                        // This is a special case where we don't want to select the AFAttribute entity, only individual attributes inside.
                        if (attributesGroupNode != null && attrColumnsGroupNode != null)
                        {
                            // Checking attribute columns may have checked the whole-attribute
                            // entity group, which this unchecks again.
                            attributesGroupNode.Checked = false;
                        }
                    }
                    UpdateSelectionCounts();
                }
            }
            finally
            {
                // From here on, check changes refresh the selection counts as usual.
                updateColumnCount = true;
            }
        }

        /// <summary>
        /// Save columns that have just been checked, and remove any that have been unchecked since last time.
        /// </summary>
        private void colSelectOKBtn_Click(object sender, EventArgs e)
        {
            // The identity string names the registry key, so nothing is saved when it is empty.
            string objIdentity = GetSelectedIdentityString();
            if (!string.IsNullOrEmpty(objIdentity))
            {
                // The constructor reads this value back to preselect the same identity next time.
                UserSettings.SaveRegistryString(NonTranslatable.LABEL_ExcelColumnHeadersRegKey, NonTranslatable.LABEL_ExcelSelectedIdentityRegValue, objIdentity);

                // The identity's old key is deleted before the tree is written, so no stale
                // numbered entries remain from nodes that have since disappeared.
                string objRegKeyBasePath = NonTranslatable.LABEL_ExcelColumnHeadersRegKey + @"\" + objIdentity;

                // We'll forget the registry settings for the object.
                UserSettings.DeleteKey(objRegKeyBasePath);
                
                // Also save the description.  Do not translate this registry key.
                UserSettings.SaveRegistryString(objRegKeyBasePath, @"", string.Format(System.Globalization.CultureInfo.InvariantCulture, NonTranslatable.LABEL_ExcelColumnHeadersDesc, objIdentity));

                // Nothing is written when no template or subtype was chosen; UpdateColumnHeadings
                // then finds no saved template and falls back to other defaults.
                if (!string.IsNullOrEmpty(selectedSubType))
                {
                    UserSettings.SaveRegistryString(objRegKeyBasePath, NonTranslatable.LABEL_ExcelSelectedSubTypeRegValue, selectedSubType);
                }

                // This writes every persisted node, in display order, as numbered subkeys under
                // the identity key.
                SaveColumnInformation(objRegKeyBasePath, desiredColumnsTreeView.Nodes);

                // When importing from AF the worksheet is left alone; otherwise its header row is
                // rebuilt or reordered to match the tree. The button's DialogResult then closes
                // the dialog.
                if (!importingFromAF)
                {
                    RearrangeColumnsIfNeeded();
                }
            }
        }

        /// <summary>
        /// Remove all columns but "Required" columns from the Selected Column definition .
        /// </summary>
        private void clearAllBtn_Click(object sender, EventArgs e)
        {
            // Unchecking cascades to children through AfterCheck, and the required group is
            // skipped because its CanCheck is false.
            selectDeselectAllColumns(false);
        }

        /// <summary>
        /// Required columns are already checked and locked; every other top-level group, and
        /// through cascading all of its children, becomes checked.
        /// </summary>
        private void selectAllBtn_Click(object sender, EventArgs e)
        {
            selectDeselectAllColumns(true);
        }

        /// <summary>
        /// Deletes this identity's saved layout and forces a rebuild, keeping the currently chosen
        /// template, so default check states return while headers already in the worksheet still
        /// apply.
        /// </summary>
        private void ResetBtn_Click(object sender, EventArgs e)
        {
            string objIdentity = GetSelectedIdentityString();
            if (!string.IsNullOrEmpty(objIdentity))
            {
                // Delete info for the selected object.
                UserSettings.DeleteKey(NonTranslatable.LABEL_ExcelColumnHeadersRegKey + @"\" + objIdentity);
                // forceUpdate rebuilds even for the same identity and, for PI points, also forgets
                // the remembered check states.
                UpdateColumnHeadings(true, true);
            }
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            AFHelp.ShowHelpTopic(AFHelp.FindHelpFile(@"PIAFBuilderUserGuide.chm"), @"GUID-60AC12FC-AF76-469E-8D1B-3BFE5766F46E.html");

            if (hevent != null)
            {
                // Marking the event handled stops it from being passed on to parent controls once
                // this help topic is shown.
                hevent.Handled = true;
            }
        }

        #region Private
        // Gets the names of the attribute columns whose check state matches getCheckedNames.
        private StringList GetAttributeColumnNames(ColumnTreeNode searchRoot, bool getCheckedNames)
        {
            // Only leaf nodes are reported; nodes with children, such as the "from template" and
            // "other attributes" subgroups, are searched instead. Text is returned, that is the
            // attribute path without the leading "|". The result is never null. Example: a group
            // [FromTemplate[A checked, B], Other[C checked]] gives [A, C] when asking for checked
            // names.
            StringList rtnVal = new StringList();

            if (searchRoot != null)
            {
                foreach (ColumnTreeNode node in searchRoot.Nodes)
                {
                    if (node != null)
                    {
                        TreeNodeCollection children = node.Nodes;
                        // Any node with children is treated as a subgroup, so its own check state
                        // is never compared.
                        if (children != null && children.Count > 0)
                        {
                            // This node has children, which are the dynamic groups.  We don't want
                            // to count those as attribute names, so instead, just recursively continue.
                            StringList childQuery = GetAttributeColumnNames(node, getCheckedNames);
                            if (childQuery != null)
                            {
                                rtnVal.AddRange(childQuery);
                            }
                        }
                        else
                        {
                            // The same routine answers both "which are checked" and "which are
                            // unchecked", depending on getCheckedNames.
                            if (node.Checked == getCheckedNames)
                            {
                                rtnVal.Add(node.Text);
                            }
                        }
                    }
                }
            }

            return rtnVal;
        }


        // Remembers the check state of the current columns (used for PI Points).
        void UpdateCheckedColumnHeaders()
        {
            // Created on first use and kept across rebuilds; keys ignore case.
            if (columnHeadersChecked == null)
            {
                columnHeadersChecked = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
            }

            if (columnHeadersChecked != null)
            {
                foreach (ColumnTreeNode rootNode in desiredColumnsTreeView.Nodes)
                {
                    if (rootNode != null)
                    {
                        TreeNodeCollection childNodes = rootNode.Nodes;
                        if (childNodes != null)
                        {
                            // Only second-level nodes are recorded, keyed by Text. For PI point
                            // columns Text is the column's ShortName, which is the key
                            // GetColumnInformation looks up.
                            foreach (ColumnTreeNode childNode in childNodes)
                            {
                                if (childNode != null)
                                {
                                    columnHeadersChecked[childNode.Text] = childNode.Checked;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets every descendant of the node to the given state. updateColumnCount is saved and
        /// cleared around the loop so nested calls do not each refresh the label; the label is
        /// refreshed once at the end if the saved value was true. Each assignment also raises
        /// AfterCheck for that child.
        /// </summary>
        private void checkChildNodes(ColumnTreeNode parentNode, bool checkNodes)
        {
            if (parentNode != null)
            {
                bool prevValue = updateColumnCount;
                // Nested calls see false and skip their own refresh; only the outermost call,
                // whose saved value was true, refreshes.
                updateColumnCount = false;
                foreach (ColumnTreeNode node in parentNode.Nodes)
                {
                    if (node != null)
                    {
                        // The hiding Checked setter also updates the child's CheckState.
                        node.Checked = checkNodes;
                        checkChildNodes(node, checkNodes);
                    }
                }
                updateColumnCount = prevValue;

                if (updateColumnCount)
                {
                    UpdateSelectionCounts();
                }
            }
        }

        /// <summary>
        /// Decides a column node's initial check and expansion state. A remembered PI point choice
        /// wins; otherwise a saved registry state is used, and otherwise a default. nodeIsMovable
        /// is always true. A saved check state of -1 means "none saved", and a saved 2 counts as
        /// unchecked.
        /// </summary>
        void GetColumnInformation(AFCsvColumn col, string regKeyPath, bool overrideCheckDefault, bool checkValue, 
            out bool nodeIsMovable, out bool nodeIsChecked, out bool nodeIsExpanded)
        {
            // default
            nodeIsMovable = true;
            nodeIsChecked = false;
            nodeIsExpanded = false;

            // Remembered PI point choices are keyed by ShortName, the same text the tree showed
            // when UpdateCheckedColumnHeaders recorded them.
            if (selectedIdentity == AFIdentity.PIPoint && columnHeadersChecked != null && col != null && columnHeadersChecked.ContainsKey(col.ShortName))
            {
                nodeIsChecked = columnHeadersChecked[col.ShortName];
            }
            else
            {
                // -1 is the default passed in and is read as "no saved state", so the default
                // rules below apply.
                int checkState = UserSettings.GetInt(regKeyPath, NonTranslatable.LABEL_ExcelColumnHeaderCheckStateRegValue, -1);

                // With no saved state, the ID, parent ID, version, new-name and new-parent columns
                // start unchecked.
                if (checkState == -1)
                {
                    // Default value
                    // Special cases that we know we don't need.
                    if (col != null &&
                        (string.Equals(col.Name, NonTranslatable.COL_HDG_UniqueID, StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(col.Name, NonTranslatable.COL_HDG_ParentUniqueID, StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(col.Name, NonTranslatable.COL_HDG_VersionID, StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(col.Name, NonTranslatable.COL_HDG_NewName, StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(col.Name, NonTranslatable.COL_HDG_NewParent, StringComparison.OrdinalIgnoreCase)))
                    {
                        nodeIsChecked = false;
                    }
                    else
                    {
                        // Point class groups pass their own check state here, so their columns
                        // start out matching the group; other callers fall through to checked.
                        if (overrideCheckDefault)
                        {
                            nodeIsChecked = checkValue;
                        }
                        else
                        {
                            nodeIsChecked = true;       // Initially, we'll make everything selected.  User can turn off by defaults, etc.
                        }
                    }
                }
                else
                {
                    nodeIsChecked = (checkState == ColumnTreeNode.nodeChecked);
                }
            }

            // With no saved value a column counts as expanded, which matters only for nodes that
            // have children.
            nodeIsExpanded = (UserSettings.GetBool(regKeyPath, NonTranslatable.LABEL_ExcelColumnHeaderWasExpandedRegValue, true));
        }

        /// <summary>
        /// Refreshes the label with two counts. Objects are checked top-level Type groups other
        /// than the attribute column group and the required group; for PI points this is a fixed 1.
        /// Columns are checked second-level nodes, with each duplicate point class column name
        /// counted once. Example: Required with 2 columns, an element group with 5 checked columns,
        /// and attribute columns with 3 checked give 1 object and 10 columns.
        /// </summary>
        void UpdateSelectionCounts()
        {
            int colCount = 0;
            int objCount = 0;

            // PI point trees group columns by ColumnGroup rather than by Type, so none of their
            // top-level nodes would qualify as objects.
            bool addRequiredColumn = (selectedObjType != typeof(PIPoint));
            if (!addRequiredColumn)
            {
                objCount++;     // Count required columns as 1 for this technology
            }

            List<string> duplicatesFound = new List<string>();
            
            foreach (ColumnTreeNode node in desiredColumnsTreeView.Nodes)
            {
                if (node != null)
                {
                    // The required group has a Type tag and is always checked, so it is excluded
                    // explicitly, as is the attribute column group.
                    if (addRequiredColumn && node.Checked && 
                        node.Tag is Type && !node.Equals(attrColumnsGroupNode) && !node.Equals(requiredColumnsGroupNode)) // Don't count attribute group nodes
                    {
                        ++objCount;
                    }

                    // Now go through child nodes...
                    foreach (ColumnTreeNode childNode in node.Nodes)
                    {
                        if (childNode != null)
                        {
                            // When doing custom columns, make sure we don't count dups.
                            if (childNode.Checked)
                            {
                                // Nodes nested more deeply, such as attributes inside the template
                                // subgroups, are not counted individually; the checked subgroup
                                // nodes themselves are.
                                if (duplicateColumnNames != null && duplicateColumnNames.Contains(childNode.Text, StringComparer.OrdinalIgnoreCase))
                                {
                                    if (!duplicatesFound.Contains(childNode.Text, StringComparer.OrdinalIgnoreCase))
                                    {
                                        ++colCount;
                                        duplicatesFound.Add(childNode.Text);
                                    }
                                }
                                else
                                {
                                    ++colCount;
                                }
                            }
                        }
                    }
                }
            }

            // The format string comes from resources and takes the object count and the column
            // count in that order.
            numColsSelectedLabel.Text = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.LABEL_SelectionCounts, objCount, colCount);
        }

        /// <summary>
        /// Rebuilds the tree when forced, or when the selected identity or type qualifier differs
        /// from the current tree's. It maps the identity to an object type, fetches column
        /// definitions from AF or from the PI server, prepares the template combo or PI point
        /// column groups, and passes the result to internalUpdateColumnHeadings. The finally block
        /// restores every flag it changed, even if a lookup throws.
        /// </summary>
        void UpdateColumnHeadings(bool forceUpdate, bool retainPreviousSelection)
        {
            IdentityWrapper newWrapper = objectTypeComboBox.SelectedItem as IdentityWrapper;
            if (newWrapper != null)
            {
                try
                {
                    SuspendLayout();
                    // Counting and duplicate-column mirroring are switched off until the finally
                    // block, so the many Checked assignments during the build stay cheap and do
                    // not trigger each other.
                    updateColumnCount = false;
                    updatingTreeNodes = true;

                    AFIdentity newIdentity = newWrapper.BaseIdentity;
                    Type typeQual = newWrapper.TypeQualifier;

                    // Switching between two wrappers that share an identity but differ in
                    // qualifier, for example element templates for elements and for event frames,
                    // still rebuilds.
                    if (forceUpdate || selectedIdentity != newIdentity || selectedTypeQual != typeQual)
                    {
                        bool isLegacyWorksheet = false;
                        IDictionary<string, AFCsvColumns> colsByGroup = null;

                        selectedIdentity = newIdentity;
                        selectedTypeQual = typeQual;

                        // The group fields below are cleared with the nodes, so later steps create
                        // them afresh; extraColumnsGroupNode is kept and reused.
                        desiredColumnsTreeView.Nodes.Clear();

                        attrColumnsGroupNode = null;
                        attributesGroupNode = null; // For selecting an entire AFAttribute entity.
                        requiredColumnsGroupNode = null;

                        bool supportsTransposedAttrs = false;
                        bool isDigitalSetPIPoint = false;
                        bool isAnalysisCategory = false;

                        AFCsvColumns colsUsed = null;

                        // Every listed identity sets supportsTransposedAttrs. An identity that
                        // matches nothing, or a notification category on a system without
                        // notification contacts, leaves it false, so no columns are fetched and
                        // the tree stays empty.
                        switch (newIdentity)
                        {
                            #region Qualified AF Types
                            case AFIdentity.Attribute:
                                selectedObjType = typeof(AFAttribute);
                                supportsTransposedAttrs = true;
                                break;

                            case AFIdentity.AttributeTemplate:
                                selectedObjType = typeof(AFAttributeTemplate);
                                supportsTransposedAttrs = true;
                                break;

                            case AFIdentity.Category:
                            case AFIdentity.CategoryAnalysis:
                            case AFIdentity.CategoryElement:
                            case AFIdentity.ModelCategory:
                            case AFIdentity.EventFrameCategory:
                            case AFIdentity.CategoryReferenceType:
                            case AFIdentity.CategoryAttribute:
                            case AFIdentity.CategoryTable:
                            case AFIdentity.AttributeTemplateCategory:
                            case AFIdentity.AnalysisTemplateCategory:
                                selectedObjType = typeof(AFCategory);
                                supportsTransposedAttrs = true;
                                break;

                            // Notification categories need a connected system that supports
                            // notification contacts; without it no object type is set for this
                            // pass.
                            case AFIdentity.CategoryNotificationRule:
                            case AFIdentity.NotificationRuleTemplateCategory:
                                if (db != null)
                                {
                                    if (db.PISystem.Supports(PISystemFeatures.NotificationContacts))
                                    {
                                        selectedObjType = typeof(AFCategory);
                                        supportsTransposedAttrs = true;
                                    }
                                }
                                break;

                            case AFIdentity.Contact:
                                selectedObjType = typeof(AFContact);
                                supportsTransposedAttrs = true;
                                break;

                            // isAnalysisCategory marks the types that get a template combo, and it
                            // is passed on as the flag that enables the Add Attribute Columns
                            // button.
                            case AFIdentity.Element:
                                isAnalysisCategory = true;
                                selectedObjType = typeof(AFElement);
                                supportsTransposedAttrs = true;
                                break;

                            case AFIdentity.ElementTemplate:
                                isAnalysisCategory = true;
                                selectedObjType = typeof(AFElementTemplate);
                                supportsTransposedAttrs = true;
                                break;

                            // The same identity means either AF enumeration sets or PI digital
                            // state sets; the PIStateSets qualifier sends it down the PI server
                            // branch.
                            case AFIdentity.EnumerationSet:
                                selectedObjType = typeof(AFEnumerationSet);
                                supportsTransposedAttrs = true;
                                if (selectedTypeQual == typeof(PIStateSets))
                                {
                                    isDigitalSetPIPoint = true;
                                }
                                break;

                            case AFIdentity.EventFrame:
                                isAnalysisCategory = true;
                                selectedObjType = typeof(AFEventFrame);
                                supportsTransposedAttrs = true;
                                break;

                            case AFIdentity.Model:
                                isAnalysisCategory = true;
                                selectedObjType = typeof(AFModel);
                                supportsTransposedAttrs = true;
                                break;

                            case AFIdentity.NotificationContactTemplate:
                                selectedObjType = typeof(AFNotificationContactTemplate);
                                supportsTransposedAttrs = true;
                                break;

                            // isDigitalSetPIPoint marks every identity whose columns come from the
                            // PI server rather than from the AF system.
                            case AFIdentity.PIIdentity:
                                selectedObjType = typeof(PIIdentity);
                                isDigitalSetPIPoint = true;
                                supportsTransposedAttrs = true;
                                break;

                            case AFIdentity.PIIdentityMapping:
                                selectedObjType = typeof(PIIdentityMapping);
                                isDigitalSetPIPoint = true;
                                supportsTransposedAttrs = true;
                                break;

                            case AFIdentity.PIPoint:
                                selectedObjType = typeof(PIPoint);
                                isDigitalSetPIPoint = true;
                                supportsTransposedAttrs = true;
                                break;

                            case AFIdentity.ReferenceType:
                                selectedObjType = typeof(AFReferenceType);
                                supportsTransposedAttrs = true;
                                break;

                            case AFIdentity.SecurityIdentity:
                                selectedObjType = typeof(AFSecurityIdentity);
                                supportsTransposedAttrs = true;
                                break;

                            case AFIdentity.SecurityMapping:
                                selectedObjType = typeof(AFSecurityMapping);
                                supportsTransposedAttrs = true;
                                break;

                            case AFIdentity.Transfer:
                                isAnalysisCategory = true;
                                selectedObjType = typeof(AFTransfer);
                                supportsTransposedAttrs = true;
                                break;

                            case AFIdentity.UOMClass:
                                selectedObjType = typeof(UOMClass);
                                supportsTransposedAttrs = true;
                                break;

                            case AFIdentity.UOMDatabase:
                                selectedObjType = typeof(UOMDatabase);
                                supportsTransposedAttrs = true;
                                break;

                            // Covers an identity passed as the categories identity, for example
                            // the one derived from the database's categories collection in the
                            // parameterless constructor.
                            default:
                                if ((newIdentity == categoriesIdentity) && (categoriesIdentity != AFIdentity.None))
                                {
                                    selectedObjType = typeof(AFCategory);
                                    supportsTransposedAttrs = true;
                                }
                                break;
                                #endregion
                        }

                        // The subtype saved under this identity's key is used to preselect a
                        // template below.
                        if (supportsTransposedAttrs)
                        {
                            string subType = UserSettings.GetRegistryString(NonTranslatable.LABEL_ExcelColumnHeadersRegKey + @"\" + GetSelectedIdentityString(), NonTranslatable.LABEL_ExcelSelectedSubTypeRegValue, string.Empty);

                            // AF branch: the columns come from the database's PI system, and
                            // selectedSubType is reset before a template is chosen.
                            if (!isDigitalSetPIPoint)
                            {
                                selectedSubType = string.Empty;
                                if (db != null && db.PISystem != null)
                                {
                                    // Element templates also need the columns of their attribute templates, child objects
                                    // and extended properties.
                                    if (newIdentity == AFIdentity.ElementTemplate)
                                    {
                                        // Element templates are asked for extra column sets: the
                                        // template's own and attribute columns, child objects of
                                        // the qualifier type, extended properties and attribute
                                        // template columns. Element-qualified templates also get
                                        // analysis and notification rule template columns, and
                                        // element, model and transfer templates get port columns.
                                        List<Type> qualifierTypes = new List<Type>();
                                        if (qualifierTypes != null)
                                        {
                                            qualifierTypes.Add(typeof(AFElementTemplate));      // Attribute children
                                            qualifierTypes.Add(selectedTypeQual);               // Child elements
                                            qualifierTypes.Add(typeof(IDictionary));            // Extended properties
                                            qualifierTypes.Add(typeof(AFAttributeTemplate));    // For recursively trying to get attribute columns only

                                            // These only apply to elements.
                                            if (selectedTypeQual == typeof(AFElement))
                                            {
                                                qualifierTypes.Add(typeof(AFAnalysisTemplate));
                                                qualifierTypes.Add(typeof(AFNotificationRuleTemplate));
                                            }

                                            if ((selectedTypeQual == typeof(AFElement)) || (selectedTypeQual == typeof(AFModel)) || (selectedTypeQual == typeof(AFTransfer)))
                                            {
                                                qualifierTypes.Add(typeof(AFPort));
                                            }

                                            // The qualifier list decides which column types come
                                            // back; each type later becomes its own group in
                                            // UpdateTree.
                                            colsUsed = db.PISystem.GetCsvColumns(selectedObjType, qualifierTypes);
                                        }
                                    }
                                    else
                                    {
                                        // Every other AF identity uses only the object type's own
                                        // columns.
                                        colsUsed = db.PISystem.GetCsvColumns(selectedObjType);
                                    }
                                    // Only these types get a template combo; all other AF
                                    // identities clear it.
                                    if (isAnalysisCategory)
                                    {
                                        subTypeLabel.Text = Resources.LABEL_Template;
                                        subTypeLabel.Enabled = true;

#region Add items to the list
                                        // With retainPreviousSelection set, as Reset does, the
                                        // template that was selected before the combo is cleared
                                        // is found again by ID.
                                        AFObject theObj = subTypeComboBox.SelectedItem as AFObject;
                                        Guid prevID = Guid.Empty;
                                        if (retainPreviousSelection)
                                        {
                                            if (theObj != null)
                                            {
                                                prevID = theObj.ID;
                                            }
                                        }
                                        // Clearing removes the selection, so the handler below
                                        // sees the guard flag set when the new selection is made.
                                        subTypeComboBox.Items.Clear();

                                        subTypeComboBox.Enabled = true;
                                        toolTip1.SetToolTip(subTypeComboBox, Resources.TOOLTIP_TEXT_SelectTemplate);

                                        // Get the templates from the element list if type hasn't been passed and that list isn't empty.
                                        AFNamedCollectionList<AFElementTemplate> availableTemplates = templates as AFNamedCollectionList<AFElementTemplate>;

                                        // Template source, in order of precedence: templates
                                        // passed in by the caller, then the database's templates
                                        // for the qualifier type when no base elements were given,
                                        // otherwise the base elements' templates and all their
                                        // base templates.
                                        if (availableTemplates == null)
                                        {
                                            if (baseElements == null || baseElements.Count == 0)
                                            {
                                                // Create list from database.
                                                availableTemplates = db.ElementTemplates.FilterBy(selectedTypeQual);
                                            }
                                            else
                                            {
                                                // Otherwise, use the inherited templates of the base elements.
                                                availableTemplates = GetBaseElementTemplates(baseElements);
                                            }
                                        }

                                        if (availableTemplates != null)
                                        {
                                            int prevSelection = -1;
                                            // With no template carried over, the template of the
                                            // first base element that has one becomes the
                                            // preferred choice.
                                            if (prevID == Guid.Empty && baseElements != null)
                                            {
                                                foreach (AFBaseElement elem in baseElements)
                                                {
                                                    if (elem != null && elem.Template != null)
                                                    {
                                                        prevID = elem.Template.ID;
                                                        break;
                                                    }
                                                }
                                            }
                                            // Deleted or null templates are never listed; the
                                            // first match, either by ID or else by saved path
                                            // ignoring case, is remembered.
                                            foreach (AFElementTemplate templ in availableTemplates)
                                            {
                                                // Don't mess with null or deleted templates.
                                                if (templ != null && !templ.IsDeleted)
                                                {
                                                    int theIndex = subTypeComboBox.Items.Add(templ);
                                                    // Only the first match counts, so listing the same
                                                    // template twice cannot move the selection.
                                                    if (prevSelection < 0)
                                                    {
                                                        if (prevID != Guid.Empty)
                                                        {
                                                            if (templ.ID == prevID)
                                                            {
                                                                prevSelection = theIndex;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // The saved path is compared only when no ID was
                                                            // available, so a carried-over or base-element
                                                            // template overrides the registry.
                                                            if (!string.IsNullOrEmpty(subType) && string.Equals(templ.GetPath(AFEncodeType.Name, db), subType, StringComparison.OrdinalIgnoreCase))
                                                            {
                                                                prevSelection = theIndex;
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // Set before changing the selection so the combo's
                                            // handler records the template without rebuilding
                                            // attribute columns; the finally block clears it.
                                            updatingTransposedHeadings = true;

                                            // With no match the first template is selected; an
                                            // empty list leaves selectedSubType empty and the
                                            // qualifier unchanged.
                                            if (subTypeComboBox.Items.Count > 0)
                                            {
                                                if (prevSelection < 0)
                                                {
                                                    subTypeComboBox.SelectedIndex = 0;
                                                }
                                                else
                                                {
                                                    subTypeComboBox.SelectedIndex = prevSelection;
                                                }

                                                // Set again explicitly, because when the index does
                                                // not change the combo's handler does not run and
                                                // these fields would keep stale values.
                                                AFElementTemplate bullsEye = subTypeComboBox.SelectedItem as AFElementTemplate;

                                                if (bullsEye != null)
                                                {
                                                    selectedTypeQual = bullsEye.InstanceType;
                                                    selectedSubType = bullsEye.GetPath(AFEncodeType.Name, db);
                                                }
                                                else
                                                {
                                                    // This may be a string.
                                                    selectedSubType = subTypeComboBox.SelectedItem.ToString();
                                                }
                                            }
                                        }
#endregion
                                    }
                                    else
                                    {
                                        // Identities without templates hide the combo and clear
                                        // selectedSubType, so OK writes no subtype value.
                                        ClearSubTypeInfo();
                                    }
                                }
                            }
                            else
                            {
                                // PI server branch: nothing is fetched while the server is missing
                                // or disconnected, leaving colsUsed null and the tree empty.
                                if (piSvr != null)
                                {
                                    ClearSubTypeInfo();

                                    PIConnectionInfo connInfo = piSvr.ConnectionInfo;
                                    // Digital state sets and PI identities or mappings use the
                                    // server's flat column list; PI points use required columns
                                    // plus grouped optional columns.
                                    if (connInfo != null && connInfo.IsConnected)
                                    {
                                        if (newIdentity == AFIdentity.EnumerationSet && selectedTypeQual == typeof(PIStateSets))
                                        {
                                            List<Type> qualifierTypes = new List<Type>();
                                            if (qualifierTypes != null)
                                            {
                                                colsUsed = piSvr.GetCsvColumns(typeof(PIStateSets), (IList<object>)null, false);
                                            }
                                        }
                                        else if (newIdentity == AFIdentity.PIIdentity || newIdentity == AFIdentity.PIIdentityMapping)
                                        {
                                            List<Type> qualifierTypes = new List<Type>();
                                            if (qualifierTypes != null)
                                            {
                                                colsUsed = piSvr.GetCsvColumns((selectedObjType), (IList<object>)null, false);
                                            }
                                        }
                                        else
                                        {
                                            // If this is legacy, we don't want any u_ or pe1_ columns in the list, but we always offer
                                            // the error column.
                                            isLegacyWorksheet = ThisAddIn.WorksheetIsLegacyPITagFormat(Globals.ThisAddIn.ActiveWorksheet);
                                            // The legacy flag comes from the active worksheet's
                                            // format and selects the column set the cache is built
                                            // from the first time.
                                            InitializePointClassColumns(isLegacyWorksheet);

                                            AFCsvColumns exceptionColumns = null;
                                            if (validPIPointColumns != null)
                                            {
                                                // Only the required PI point columns go in colsUsed;
                                                // every optional column reaches the tree through
                                                // colsByGroup.
                                                colsUsed = validPIPointColumns.GetRequiredCsvColumns();
                                                exceptionColumns = validPIPointColumns.FindCsvColumnsByType(typeof(Exception));
                                            }

                                            // Make sure any values in the list don't persist if this is a new click.
                                            if (forceUpdate && newIdentity == AFIdentity.PIPoint && columnHeadersChecked != null)
                                            {
                                                // A forced PI point rebuild, as Reset does, forgets
                                                // the check states remembered from earlier visits.
                                                columnHeadersChecked.Clear();
                                            }


                                            IList<PIPointClass> pointClassColl = null;
                                            // Selected points narrow the groups to their own point
                                            // classes, with Base first; otherwise every server
                                            // point class gets a group.
                                            if (piPoints != null && piPoints.Count > 0)
                                            {
                                                pointClassColl = GetPointClasses(piPoints);
                                            }
                                            else
                                            {
                                                // PointClasses is used here as an IList; Base need
                                                // not be first in it.
                                                pointClassColl = piSvr.PointClasses;
                                            }

                                            if (pointClassColl != null && pointClassColl.Count > 0)
                                            {
                                                if (ptClassUniqueColumns != null)
                                                {
                                                    // Keys ignore case, and CreateColumnGroups looks up
                                                    // the error and Base entries by their constant
                                                    // names.
                                                    colsByGroup = new Dictionary<string, AFCsvColumns>(StringComparer.OrdinalIgnoreCase);

                                                    // This is for the sake of grouping.  This does not necessarily limit to the transposed columns of the selected
                                                    // point class(es).
                                                    colsByGroup[NonTranslatable.COL_HDG_Error] = exceptionColumns;

                                                    // Classes with no entry in ptClassUniqueColumns get
                                                    // no group.
                                                    foreach (PIPointClass col in pointClassColl)
                                                    {
                                                        AFCsvColumns origColList = null;

                                                        if (ptClassUniqueColumns.TryGetValue(col.Name, out origColList))
                                                        {
                                                            // We don't translate 'Error', since it is invariant.  Turning it to upper case helps disambiguate this from
                                                            // other columns.
                                                            string colName = (string.Equals(col.Name, NonTranslatable.COL_HDG_Error, StringComparison.OrdinalIgnoreCase)) ? col.Name.ToUpper(System.Globalization.CultureInfo.CurrentUICulture) : col.Name;
                                                            colsByGroup[colName] = origColList;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Always reached once the rebuild condition holds, even with null columns,
                        // so the label and description are refreshed for an empty tree too.
                        internalUpdateColumnHeadings(colsUsed, colsByGroup, isAnalysisCategory, isLegacyWorksheet);
                    }
                }

                finally
                {
                    // Each flag is restored here even if the build threw, so check handling and
                    // counting behave normally afterwards.
                    ResumeLayout();
                    updatingTransposedHeadings = false;
                    updatingTreeNodes = false;
                    updateColumnCount = true;
                }
            }
        }

        /// <summary>
        /// Collects each base element's template and every template above it in the inheritance
        /// chain, each once by ID, then sorts the list. Example: elements using Pump, whose base is
        /// Equipment, and one using Equipment give Equipment and Pump once each.
        /// </summary>
        AFNamedCollectionList<AFElementTemplate> GetBaseElementTemplates(IAFList baseElementList)
        {
            AFNamedCollectionList<AFElementTemplate> templateList = new AFNamedCollectionList<AFElementTemplate>();
            if (templateList != null)
            {
                // A dictionary with DBNull values serves only as a set of template IDs already
                // added.
                Dictionary<Guid, DBNull> alreadyHandled = new Dictionary<Guid, DBNull>();
                if (alreadyHandled != null && baseElementList != null)
                {
                    foreach (object elem in baseElementList)
                    {
                        AFBaseElement be = elem as AFBaseElement;
                        if (be != null)
                        {
                            GetInheritedTemplates(be.Template, ref templateList, ref alreadyHandled);
                        }
                    }

                    templateList.Sort();
                }
            }

            return templateList;
        }

        /// <summary>
        /// Disables and empties the template combo and clears selectedSubType, so OK writes no
        /// subtype for this identity.
        /// </summary>
        void ClearSubTypeInfo()
        {
            // Set to empty string or null; no known template
            subTypeLabel.Text = string.Empty;
            subTypeLabel.Enabled = false;
            subTypeComboBox.Items.Clear();
            subTypeComboBox.Enabled = false;
            toolTip1.SetToolTip(subTypeComboBox, string.Empty);
            selectedSubType = string.Empty;
        }

        /// <summary>
        /// Follows the BaseTemplate chain upward; recursion stops at a null base or at an ID
        /// already seen, which also ends any loop in the chain.
        /// </summary>
        void GetInheritedTemplates(AFElementTemplate templ, ref AFNamedCollectionList<AFElementTemplate> templateList, ref Dictionary<Guid, DBNull> templateIds)
        {
            if (templ != null && templateList != null && templateIds != null && templ != null && templateIds.ContainsKey(templ.ID) == false)
            {
                // The ID is recorded before recursing, so a template reached again further up is
                // not added twice.
                templateIds[templ.ID] = DBNull.Value;

                templateList.Add(templ);

                // Now recursively see if this template has others above it.
                GetInheritedTemplates(templ.BaseTemplate, ref templateList, ref templateIds);
            }
        }

        /// <summary>
        /// Builds the tree for the current identity from its column definitions and the worksheet's
        /// current header row. The required group comes first and claims its headers. PI point
        /// identities then add column groups through ArrangeGroups, other identities through
        /// UpdateTree. Whatever headers are still unclaimed become the extra columns group. Without
        /// column definitions only the counts and description are refreshed.
        /// </summary>
        void internalUpdateColumnHeadings(AFCsvColumns csvColumns, IDictionary<string, AFCsvColumns> csvColumnsByGroup, bool transposedAttrsAvailable, bool isLegacyWorksheet)
        {
            if (csvColumns != null)
            {
                // The Add Attribute Columns button is enabled only for types that have a template
                // combo.
                AddAttributeColsBtn.Enabled = (transposedAttrsAvailable);

                // Detect whether the user actually has columns in the worksheet already.
                bool columnsSpecifiedInWorksheet = false;

                // Header row 1 is read from column 1 up to the sheet's used column count, and each
                // heading gets the add-in's typo correction at its 1-based position.
                List<string> colsInWorksheet = new List<string>();                    
                if (Globals.ThisAddIn != null)
                {
                    int colCount = ThisAddIn.GetUsedColumnCount(Globals.ThisAddIn.ActiveWorksheet);
                    if (colCount > 0)
                    {
                        ThisAddIn.GetCellValues(null, 1, colCount, colsInWorksheet);

                        for (int i = 0; i < colsInWorksheet.Count; i++)
                        {
                            string sampleHeading = colsInWorksheet[i];
                            // i + 1 turns the list index back into the worksheet column number.
                            if (ThisAddIn.FixupColumnHeadingTypo(Globals.ThisAddIn.ActiveWorksheet, i + 1, ref sampleHeading))
                            {
                                colsInWorksheet[i] = sampleHeading;
                            }
                        }
                    }
                }
                // Once the worksheet has any headers, AddOptionalColsToTree lets them decide check
                // states over the registry and defaults.
                columnsSpecifiedInWorksheet = (colsInWorksheet != null && colsInWorksheet.Count > 0);
                
                // The required group removes the headers it claims from colsInWorksheet, so later
                // layers cannot claim them again.
                AddRequiredColsToTree(selectedObjType, csvColumns, ref colsInWorksheet);

                IList<string> selectedColsSortedByRegKeyName = null;
                if (selectedIdentity == AFIdentity.PIPoint)
                {
                    IList<ColumnGroup> selectedColsByCollection = null;
                    // Groups come back in worksheet, then registry, then default order, with a
                    // parallel list of registry paths or empty strings.
                    ArrangeGroups(csvColumnsByGroup, colsInWorksheet, isLegacyWorksheet, out selectedColsByCollection, out selectedColsSortedByRegKeyName);

                    if (selectedColsByCollection != null)
                    {
                        // The index i pairs each group with its registry path; a shorter path list
                        // simply leaves the later groups without one.
                        for (int i = 0; i < selectedColsByCollection.Count; i++)
                        {
                            string colSelectionNodeRegKeyPath = null;
                            if (selectedColsSortedByRegKeyName != null && i < selectedColsSortedByRegKeyName.Count)
                            {
                                colSelectionNodeRegKeyPath = selectedColsSortedByRegKeyName[i];
                            }

                            ColumnGroup group = selectedColsByCollection[i];
                            if (group != null)
                            {
                                AddOptionalColsToTree(group, group.Columns, null, colSelectionNodeRegKeyPath, columnsSpecifiedInWorksheet, ref colsInWorksheet);
                            }
                        }

                        // Headers that no group claimed become the extra columns group.
                        AddExtraColsToTree(colsInWorksheet);
                    }
                }
                else
                {
                    // Every identity other than PI points is grouped by column object type.
                    UpdateTree(csvColumns, colsInWorksheet, columnsSpecifiedInWorksheet, transposedAttrsAvailable);
                }
            }

            // Scrolls to the top so the required group is in view after the rebuild.
            if (requiredColumnsGroupNode != null)
            {
                requiredColumnsGroupNode.EnsureVisible();
            }

            UpdateSelectionCounts();
            selectedColDescTextBox.Clear();
        }

        /// <summary>
        /// Adds one group per column object type in the order ArrangeTypes decides. The selected
        /// type's own columns are removed from every other type's group. If no saved or worksheet
        /// entry produced the transposed attribute group, an empty one is created from the
        /// template. Finally the unclaimed worksheet headers become extra columns.
        /// </summary>
        void UpdateTree(AFCsvColumns csvColumns, List<string> strList, bool columnsSpecifiedInWorksheet, bool transposedAttrsAvailable)
        {
            IList<Type> selectedColsTypes;
            IList<string> selectedColsSortedByRegKeyName;
            // selectedColsTypes and the registry path list are parallel by index.
            ArrangeTypes(csvColumns, strList, out selectedColsTypes, out selectedColsSortedByRegKeyName);
            if (selectedColsTypes != null)
            {
                AFCsvColumns attributeColumns = null;
                AFCsvColumns reqdColsToAdd = null;

                // Columns of the selected type itself; they are passed as duplicates to every
                // other type's group, which removes its non-required copies.
                reqdColsToAdd = new AFCsvColumns();
                if (reqdColsToAdd != null)
                {
                    // This will become a required columns group, which is never movable at the top level.
                    reqdColsToAdd.AddRange(csvColumns.FindCsvColumnsByType(selectedObjType));
                }

                // For the selected type null is passed, so its own group keeps all of its columns.
                for (int i = 0; i < selectedColsTypes.Count; i++)
                {
                    string colSelectionNodeRegKeyPath = null;
                    if (selectedColsSortedByRegKeyName != null && i < selectedColsSortedByRegKeyName.Count)
                    {
                        colSelectionNodeRegKeyPath = selectedColsSortedByRegKeyName[i];
                    }

                    Type childContainerType = selectedColsTypes[i];
                    if (childContainerType != selectedObjType)
                    {
                        attributeColumns = reqdColsToAdd;
                    }
                    else
                    {
                        attributeColumns = null;
                    }

                    // Get the AFCsvColumns item from the csvColumns array.
                    AFCsvColumns typedColsToAdd = csvColumns.FindCsvColumnsByType(childContainerType);

                    // Special case - only elements and element templates show the key/value columns.
                    if (selectedIdentity != AFIdentity.Element &&
                        selectedIdentity != AFIdentity.ElementTemplate &&
                        (childContainerType == typeof(KeyValuePair<string, string>)))
                    {
                        // Skip over the fake data type.
                    }
                    else
                    {
                        // Special case - attribute collections are only shown for elements, models, transfers and event frames.
                        if (!(selectedIdentity != AFIdentity.Element &&
                              selectedIdentity != AFIdentity.Model &&
                              selectedIdentity != AFIdentity.Transfer &&
                              selectedIdentity != AFIdentity.EventFrame &&
                              (childContainerType == typeof(AFAttributes))))
                        {
                            // When this type is the transposed attribute group,
                            // AddOptionalColsToTree builds the attribute columns instead of an
                            // ordinary group.
                            AddOptionalColsToTree(childContainerType, typedColsToAdd, attributeColumns, colSelectionNodeRegKeyPath, columnsSpecifiedInWorksheet, ref strList);
                        }
                    }
                }

                // Only when ArrangeTypes produced no attribute entry: the group is created
                // unchecked with no registry path, listing the template's attributes unchecked,
                // and it is removed again if nothing can be listed.
                if (transposedAttrsAvailable && attrColumnsGroupNode == null)
                {
                    AddAttributeColsToTree(null, null, true, false, true);
                }

                AddExtraColsToTree(strList);
            }
        }

        /// <summary>
        /// Returns every attribute template path of the template, each parent directly followed by
        /// its descendants, with siblings sorted; it returns null when no template is selected,
        /// which splitAttrColumnLists reads as "no template".
        /// </summary>
        IList<string> GetAvailableTransposedAttributes(AFElementTemplate templ)
        {
            List<string> rtnVal = null;
            if (templ != null)
            {
                rtnVal = new List<string>();
                GetAttrNames(templ.GetAllAttributeTemplates(), rtnVal);
            }
            return rtnVal;
        }

        /// <summary>
        /// Walks depth-first and sorts each level in place before listing it, so the caller's
        /// collections end up sorted too.
        /// </summary>
        void GetAttrNames(AFNamedCollection<AFAttributeTemplate> attrTemplates, IList<string> names)
        {
            if (attrTemplates != null && names != null)
            {
                attrTemplates.Sort();
                foreach (AFAttributeTemplate templ in attrTemplates)
                {
                    // Paths are relative to each attribute template's element template, which is
                    // the form attribute column names take.
                    names.Add(templ.GetPath(templ.ElementTemplate));

                    GetAttrNames(templ.AttributeTemplates, names);
                }
            }
        }

        /// <summary>
        /// Orders the column object types in three passes: types whose headers appear in the
        /// worksheet, in order of first appearance; types named by saved registry entries, in
        /// registry order; then the remaining types, with Exception first. insertIndex records
        /// where the first immovable type landed, and the leftovers are inserted in front of it,
        /// keeping immovable groups such as child collections last.
        /// </summary>
        void ArrangeTypes(AFCsvColumns columnColl, IList<string> colsInWorksheet, out IList<Type> arrangedTypeList, out IList<string> arrangedRegKeyNames)
        {
            IList<Type> origTypeList = null;
            int insertIndex = -1;
            List<Type> newTypeList = null;
            List<string> childRegKeys = null;

            arrangedTypeList = null;
            arrangedRegKeyNames = null;

            if (columnColl != null)
            {
                // origTypeList loses the types as they are placed, so it ends up holding only the
                // leftovers.
                origTypeList = columnColl.Types;
                newTypeList = new List<Type>();

                if (origTypeList != null && newTypeList != null)
                {
                    // First look for any columns that are already in the worksheet.  If so, move them to the top @ their
                    // original index, from left to right.
                    if ((colsInWorksheet != null) && (colsInWorksheet.Count > 0))
                    {
                        // A map from type to header names lets each worksheet header be matched to
                        // the type that owns it.
                        Dictionary<Type, IList<string>> otherColsTemp = new Dictionary<Type, IList<string>>();
                        List<string> thisTypeCols = new List<string>();
                        foreach (Type t in origTypeList)
                        {
                            AFCsvColumns cols = columnColl.FindCsvColumnsByType(t);
                            if (cols != null)
                            {
                                IList<string> currHeaderNames = cols.Headers;
                                otherColsTemp[t] = currHeaderNames;

                                // Special handling for the selected type.
                                if ((t == selectedObjType) && (thisTypeCols != null))
                                {
                                    thisTypeCols.AddRange(currHeaderNames);
                                }
                            }
                        }

                        // The first header that belongs to a type places that type; later headers
                        // of the same type change nothing.
                        foreach (string header in colsInWorksheet)
                        {
                            if (!string.IsNullOrEmpty(header))
                            {
                                // Headers of the selected type are tested first, so a header
                                // shared with another type places the selected type.
                                if ((thisTypeCols != null) && (thisTypeCols.Contains(header, StringComparer.OrdinalIgnoreCase)))
                                {
                                    if (!newTypeList.Contains(selectedObjType))
                                    {
                                        // insertIndex is set only once, at the position of the
                                        // first immovable type. Example: [AFElement, AFElements]
                                        // with AFElements immovable gives 1, so leftovers are
                                        // inserted between the two.
                                        if (insertIndex == -1 && !IsNodeMovable(selectedObjType))
                                        {
                                            insertIndex = newTypeList.Count;
                                        }

                                        newTypeList.Add(selectedObjType);

                                        if (origTypeList.Contains(selectedObjType))
                                        {
                                            origTypeList.Remove(selectedObjType);
                                        }
                                    }
                                }
                                else if (ThisAddIn.HeaderIsTransposedAttribute(header) && ThisIsForTransposedAttributes(selectedObjType, typeof(AFValue)))
                                {
                                    // A "|" header places the AFValue group, which
                                    // AddOptionalColsToTree turns into the transposed attribute
                                    // columns.
                                    if (!newTypeList.Contains(typeof(AFValue)))
                                    {
                                        if (insertIndex == -1 && !IsNodeMovable(typeof(AFValue)))
                                        {
                                            insertIndex = newTypeList.Count;
                                        }

                                        newTypeList.Add(typeof(AFValue));

                                        if (origTypeList.Contains(typeof(AFValue)))
                                        {
                                            origTypeList.Remove(typeof(AFValue));
                                        }
                                    }
                                }

                                // see if this column corresponds to any of its columns tied to any of the other types.
                                else if (otherColsTemp != null)
                                {
                                    // Types are searched in their current order, so a header
                                    // shared by two remaining types places the earlier one.
                                    bool found = false;
                                    Type key = typeof(object);
                                    foreach (Type t in origTypeList)
                                    {
                                        IList<string> cols = otherColsTemp[t];
                                        if ((cols != null) && (cols.Contains(header, StringComparer.OrdinalIgnoreCase)))
                                        {
                                            key = t;
                                            found = true;
                                            break;
                                        }
                                    }

                                    if ((found) && (!newTypeList.Contains(key)))
                                    {
                                        if (insertIndex == -1 && !IsNodeMovable(key))
                                        {
                                            insertIndex = newTypeList.Count;
                                        }

                                        newTypeList.Add(key);

                                        if (origTypeList.Contains(key))
                                        {
                                            origTypeList.Remove(key);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Now look for these columns in the registry.
                    childRegKeys = GetSortedChildRegKeys(NonTranslatable.LABEL_ExcelColumnHeadersRegKey + @"\" + GetSelectedIdentityString(), false);
                    // Entries are read from this identity's key, the same one
                    // SaveColumnInformation writes; the required group's entry is skipped
                    // everywhere because AddRequiredColsToTree handles it.
                    if ((childRegKeys != null) && (childRegKeys.Count > 0))
                    {
                        // First check the types that are already positioned, in that order.  Register found ones
                        // and remove them from the list of registry keys...
                        string reqdRegPath = NonTranslatable.LABEL_ExcelColumnHeadersRegKey + @"\" + GetSelectedIdentityString();

                        // The number of the required group's entry, written by
                        // SaveColumnInformation as a value on the identity key.
                        string reqdColsIndex = UserSettings.GetRegistryString(reqdRegPath, NonTranslatable.LABEL_RequiredColumnsIndexRegValue, string.Empty);
                        if (newTypeList.Count > 0)
                        {
                            // Each worksheet-placed type takes the first saved entry naming it and
                            // removes that entry, so the next pass cannot place it again; types
                            // without an entry get an empty path.
                            foreach (Type origType in newTypeList)
                            {
                                string keyToRemove = string.Empty;
                                foreach (string childRegKeyName in childRegKeys)
                                {
                                    // Saved entries are matched on the type's short Name, which is
                                    // what SaveColumnInformation writes.
                                    if ( (!string.IsNullOrEmpty(childRegKeyName)) && (!string.Equals(childRegKeyName,reqdColsIndex,StringComparison.OrdinalIgnoreCase)) )
                                    {
                                        string fullKeyPath = reqdRegPath + @"\" + childRegKeyName;
                                        string typeName = UserSettings.GetRegistryString(fullKeyPath, NonTranslatable.LABEL_ExcelColumnHeaderAFObjectTypeRegValue, string.Empty);
                                        if (string.Equals(origType.Name, typeName, StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (arrangedRegKeyNames == null)
                                            {
                                                arrangedRegKeyNames = new List<string>();
                                            }

                                            if (arrangedRegKeyNames != null)
                                            {
                                                arrangedRegKeyNames.Add(fullKeyPath);
                                                keyToRemove = childRegKeyName;
                                                break;
                                            }
                                        }
                                    }
                                }

                                // The entry is removed only after the inner loop over the registry
                                // keys has finished.
                                if (!string.IsNullOrEmpty(keyToRemove))
                                {
                                    childRegKeys.Remove(keyToRemove);
                                }
                                else
                                {
                                    if (arrangedRegKeyNames == null)
                                    {
                                        arrangedRegKeyNames = new List<string>();
                                    }

                                    if (arrangedRegKeyNames != null)
                                    {
                                        arrangedRegKeyNames.Add(string.Empty);
                                    }
                                }
                            }
                        }

                        // Now, look at all other columns in the registry key order.
                        foreach (string childRegKeyName in childRegKeys)
                        {
                            // Remaining entries place their types in saved order, with the path
                            // recorded in parallel.
                            if ((!string.IsNullOrEmpty(childRegKeyName)) && (!string.Equals(childRegKeyName, reqdColsIndex, StringComparison.OrdinalIgnoreCase)))
                            {
                                string fullKeyPath = reqdRegPath + @"\" + childRegKeyName;
                                string typeName = UserSettings.GetRegistryString(fullKeyPath, NonTranslatable.LABEL_ExcelColumnHeaderAFObjectTypeRegValue, string.Empty);
                                if (!string.IsNullOrEmpty(typeName))
                                {
                                    bool found = false;
                                    // Remove inside this foreach is followed at once by break, so
                                    // the enumerator is not advanced afterwards.
                                    foreach (Type origType in origTypeList)
                                    {
                                        if (!newTypeList.Contains(origType) && (string.Equals(typeName, origType.Name, StringComparison.OrdinalIgnoreCase)))
                                        {
                                            if (arrangedRegKeyNames == null)
                                            {
                                                arrangedRegKeyNames = new List<string>();
                                            }

                                            if (arrangedRegKeyNames != null)
                                            {
                                                arrangedRegKeyNames.Add(fullKeyPath);
                                            }

                                            // Registry-placed types can set insertIndex too, when
                                            // no earlier placement has.
                                            if (insertIndex == -1 && !IsNodeMovable(origType))
                                            {
                                                insertIndex = newTypeList.Count;
                                            }

                                            newTypeList.Add(origType);
                                            origTypeList.Remove(origType);

                                            found = true;
                                            break;
                                        }
                                    }

                                    // Found nothing, but the path said something about transposed attributes?
                                    if (!found && UserSettings.GetBool(fullKeyPath, NonTranslatable.LABEL_ExcelTransposedAttributesValue, false))
                                    {
                                        // An entry saved for the attribute column group, tagged
                                        // AFValue, whose type is not among the current column
                                        // types still brings the group back in its saved position,
                                        // without touching insertIndex.
                                        if (arrangedRegKeyNames == null)
                                        {
                                            arrangedRegKeyNames = new List<string>();
                                        }

                                        if (arrangedRegKeyNames != null)
                                        {
                                            arrangedRegKeyNames.Add(fullKeyPath);
                                        }
                                        newTypeList.Add(typeof(AFValue));
                                    }
                                }
                            }
                        }
                    }

                    // Now add any other columns that did not have registry info at the end.
                    if (origTypeList.Count > 0)
                    {
                        // We do want to synchronize (always > 0).
                        if (arrangedRegKeyNames == null)
                        {
                            // Leftover types get empty paths, so GetColumnGroupInformation uses
                            // default states for them.
                            arrangedRegKeyNames = new List<string>();
                        }

                        // The Exception type goes first among the leftovers, ahead of the other
                        // remaining types.
                        Type exceptionType = typeof(Exception);
                        if (origTypeList.Contains(exceptionType))
                        {
                            AddTypeToLists(exceptionType, ref newTypeList, ref arrangedRegKeyNames, ref insertIndex);

                            origTypeList.Remove(exceptionType);
                        }

                        // The remaining types keep their definition order.
                        foreach (Type origType in origTypeList)
                        {
                            AddTypeToLists(origType, ref newTypeList, ref arrangedRegKeyNames, ref insertIndex);
                        }
                    }

                    // Assign our final value.
                    arrangedTypeList = newTypeList;
                }
            }
        }

        /// <summary>
        /// Adds a leftover type and an empty registry path at the same position. Inserting at
        /// insertIndex and then advancing it keeps the leftovers in order in front of the first
        /// immovable type; without an immovable type they are appended.
        /// </summary>
        static void AddTypeToLists(Type t, ref List<Type> arrangedTypeList, ref IList<string> arrangedRegKeyNames, ref int insertIndex)
        {
            if (t != null)
            {
                // Example: [AFElement, AFElements] with insertIndex 1 and leftovers Exception and
                // IDictionary give [AFElement, Exception, IDictionary, AFElements].
                if (insertIndex >= 0)
                {
                    arrangedTypeList.Insert(insertIndex, t);

                    if (arrangedRegKeyNames != null)
                    {
                        arrangedRegKeyNames.Insert(insertIndex, string.Empty);
                    }

                    ++insertIndex;
                }
                else
                {
                    arrangedTypeList.Add(t);
                    if (arrangedRegKeyNames != null)
                    {
                        arrangedRegKeyNames.Add(string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Orders the PI point column groups as ArrangeTypes orders types, by worksheet, then
        /// registry, then default. The difference is in insertIndex: it becomes the position just
        /// after the last placed group that is not always shown, and default groups are inserted
        /// there. Example: placed P (always shown), Q (not), R (always shown) give insertIndex 2,
        /// so a leftover S yields [P, Q, S, R].
        /// </summary>
        void ArrangeGroups(IDictionary<string, AFCsvColumns> columnDict, IList<string> colsInWorksheet, bool isLegacyWorksheet, out IList<ColumnGroup> arrangedGroupList, out IList<string> arrangedRegKeyNames)
        {
            IList<ColumnGroup> origGroupList = null;
            int insertIndex = -1;
            List<ColumnGroup> newGroupList = null;
            List<string> childRegKeys = null;

            arrangedGroupList = null;
            arrangedRegKeyNames = null;

            if (columnDict != null)
            {
                // This is custom grouping, for PI Points only.
                string reqdRegPath = NonTranslatable.LABEL_ExcelColumnHeadersRegKey + @"\" + GetSelectedIdentityString();
                // Groups are matched to saved entries through the invariant name that
                // SaveColumnInformation writes for ColumnGroup tags.
                childRegKeys = GetSortedChildRegKeys(reqdRegPath, false);
                // The groups come back in default order: Error, General, Archive, point classes,
                // Security, System.
                origGroupList = CreateColumnGroups(isLegacyWorksheet, columnDict);

                newGroupList = new List<ColumnGroup>();

                if (origGroupList != null && newGroupList != null)
                {
                    // First look for any columns that are already in the worksheet.  If so, move them to the top @ their
                    // original index, from left to right.
                    if ((colsInWorksheet != null) && (colsInWorksheet.Count > 0))
                    {
                        // A map from each group to its header names lets each worksheet header
                        // find its group.
                        Dictionary<ColumnGroup, IList<string>> otherColsTemp = new Dictionary<ColumnGroup, IList<string>>();
                        foreach (ColumnGroup origGroup in origGroupList)
                        {
                            AFCsvColumns cols = origGroup.Columns;
                            if (cols != null)
                            {
                                IList<string> currHeaderNames = cols.Headers;
                                otherColsTemp[origGroup] = currHeaderNames;
                            }
                        }

                        // The first header belonging to a group places that group; later headers
                        // of the same group change nothing.
                        foreach (string header in colsInWorksheet)
                        {
                            if (!string.IsNullOrEmpty(header) && (otherColsTemp != null))
                            {
                                bool found = false;
                                ColumnGroup key = null;

                                foreach (ColumnGroup origGroup in origGroupList)
                                {
                                    IList<string> cols = otherColsTemp[origGroup];
                                    if ((cols != null) && (cols.Contains(header, StringComparer.OrdinalIgnoreCase)))
                                    {
                                        key = origGroup;
                                        found = true;
                                        break;
                                    }
                                }

                                // Each group is placed once; the List.Remove below runs outside
                                // any enumeration of origGroupList.
                                if ((found) && (!newGroupList.Contains(key)))
                                {
                                    newGroupList.Add(key);
                                    // Count always grows after an Add, so in practice every placed
                                    // group that is not always shown moves insertIndex to just
                                    // after itself.
                                    if (!key.IsAlwaysShown && (newGroupList.Count > insertIndex))
                                    {
                                        insertIndex = newGroupList.Count;
                                    }

                                    if (origGroupList.Contains(key))
                                    {
                                        origGroupList.Remove(key);
                                    }
                                }
                            }
                        }
                    }

                    if ((childRegKeys != null) && (childRegKeys.Count > 0))
                    {
                        // First check the groups that are already positioned, in that order.  Register found ones
                        // and remove them from the list of registry keys...
                        string reqdColsIndex = UserSettings.GetRegistryString(reqdRegPath, NonTranslatable.LABEL_RequiredColumnsIndexRegValue, string.Empty);
                        // Each worksheet-placed group claims the first saved entry with the same
                        // invariant name; groups without an entry get an empty path.
                        if (newGroupList.Count > 0)
                        {
                            foreach (ColumnGroup group in newGroupList)
                            {
                                string keyToRemove = string.Empty;
                                foreach (string childRegKeyName in childRegKeys)
                                {
                                    // Special case.
                                    if ((!string.IsNullOrEmpty(childRegKeyName)) && (!string.Equals(childRegKeyName, reqdColsIndex, StringComparison.OrdinalIgnoreCase)))
                                    {
                                        string fullKeyPath = reqdRegPath + @"\" + childRegKeyName;
                                        string regKeyNameTemp = UserSettings.GetRegistryString(fullKeyPath, NonTranslatable.LABEL_ExcelColumnHeaderInvariantNameRegValue, string.Empty);
                                        // Invariant names are compared ignoring case, so a
                                        // localised display name does not affect matching.
                                        if (string.Equals(group.InvariantName, regKeyNameTemp, StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (arrangedRegKeyNames == null)
                                            {
                                                arrangedRegKeyNames = new List<string>();
                                            }

                                            if (arrangedRegKeyNames != null)
                                            {
                                                arrangedRegKeyNames.Add(fullKeyPath);
                                                keyToRemove = childRegKeyName;
                                                break;
                                            }
                                        }
                                    }
                                }

                                // The claimed entry is removed after the inner loop, so the next
                                // pass cannot place the group again.
                                if (!string.IsNullOrEmpty(keyToRemove))
                                {
                                    childRegKeys.Remove(keyToRemove);
                                }
                                else
                                {
                                    if (arrangedRegKeyNames == null)
                                    {
                                        arrangedRegKeyNames = new List<string>();
                                    }

                                    if (arrangedRegKeyNames != null)
                                    {
                                        arrangedRegKeyNames.Add(string.Empty);
                                    }
                                }
                            }
                        }

                        // Now, look at all other columns in the registry key order.
                        foreach (string childRegKeyName in childRegKeys)
                        {
                            // Special case.
                            if ((!string.IsNullOrEmpty(childRegKeyName)) && (!string.Equals(childRegKeyName, reqdColsIndex, StringComparison.OrdinalIgnoreCase)))
                            {
                                string fullKeyPath = reqdRegPath + @"\" + childRegKeyName;
                                string invariantName = UserSettings.GetRegistryString(fullKeyPath, NonTranslatable.LABEL_ExcelColumnHeaderInvariantNameRegValue, string.Empty);
                                if (!string.IsNullOrEmpty(invariantName))
                                {
                                    // Remove inside this foreach is followed at once by break, so
                                    // enumeration stops before the list is used again.
                                    foreach (ColumnGroup group in origGroupList)
                                    {
                                        if (!newGroupList.Contains(group) && (string.Equals(invariantName, group.InvariantName, StringComparison.OrdinalIgnoreCase)))
                                        {
                                            if (arrangedRegKeyNames == null)
                                            {
                                                arrangedRegKeyNames = new List<string>();
                                            }

                                            if (arrangedRegKeyNames != null)
                                            {
                                                arrangedRegKeyNames.Add(fullKeyPath);
                                            }

                                            newGroupList.Add(group);
                                            origGroupList.Remove(group);

                                            // Registry-placed groups that are not always shown
                                            // move insertIndex the same way.
                                            if (!group.IsAlwaysShown && (newGroupList.Count > insertIndex))
                                            {
                                                insertIndex = newGroupList.Count;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Now add any other columns that did not have registry info at the end.
                    if (origGroupList.Count > 0)
                    {
                        // Without any placement insertIndex is -1 and the leftovers are appended
                        // in default order.
                        foreach (ColumnGroup group in origGroupList)
                        {
                            // Each inserted group advances insertIndex, so the leftovers keep
                            // their default order at the insertion point.
                            if (insertIndex >= 0)
                            {
                                newGroupList.Insert(insertIndex, group);

                                // Include this so the counts will sync up (must always be > 0).
                                if (arrangedRegKeyNames != null)
                                {
                                    arrangedRegKeyNames.Insert(insertIndex, string.Empty);
                                }
                                ++insertIndex;
                            }
                            else
                            {
                                newGroupList.Add(group);

                                // Include this so the counts will sync up (must always be > 0).
                                if (arrangedRegKeyNames != null)
                                {
                                    arrangedRegKeyNames.Add(string.Empty);
                                }
                            }
                        }
                    }

                    // Assign our final value.
                    arrangedGroupList = newGroupList;
                }
            }
        }

        /// <summary>
        /// Builds the PI point groups in a fixed default order: Error, General, Archive, point
        /// class groups, Security, System. Named Base columns are moved into General, Archive,
        /// Security and System by SaveCommonPtAttrColumn; whatever Base has left goes into General,
        /// sorted, with the new-name column first. Example: with classes A and B, the result is
        /// [Error, General, Archive, A, B, Security, System].
        /// </summary>
        IList<ColumnGroup> CreateColumnGroups(bool isLegacyWorksheet, IDictionary<string, AFCsvColumns> columnDict)
        {
            List<ColumnGroup> rtnVal = null;
            if (columnDict != null)
            {
                // Only PI point trees are grouped this way; for any other identity an empty
                // dictionary still returns null.
                if (selectedIdentity == AFIdentity.PIPoint)
                {
                    rtnVal = new List<ColumnGroup>();
                    AFCsvColumns errCols = null;
                    AFCsvColumns baseCols = new AFCsvColumns();

                    // In case the defaults change...
                    columnDict.TryGetValue(NonTranslatable.COL_HDG_Error, out errCols);
                    // The error entry is removed from the dictionary so the point class loop at
                    // the end does not turn it into a class group.
                    if (errCols != null)
                    {
                        columnDict.Remove(NonTranslatable.COL_HDG_Error);
                    }

                    // Errors should always be displayed first...
                    ColumnGroup errGroup = new ColumnGroup(NonTranslatable.COL_HDG_Error, NonTranslatable.COL_HDG_Error, string.Empty, true, false, false, true);
                    // The error group is built even without error columns; with no columns
                    // AddOptionalColsToTree adds no error nodes.
                    errGroup.Columns = errCols;
                    rtnVal.Add(errGroup);

                    // errCols is reused for the Base entry and copied into baseCols, so moving
                    // columns out of baseCols leaves the dictionary's list unchanged.
                    columnDict.TryGetValue(NonTranslatable.TEXT_NameBasePointClass, out errCols);
                    if (errCols != null)
                    {
                        // Don't want to modify the argument.
                        baseCols.AddRange(errCols);
                    }

                    // Special cases (remove from Base group, add to the group created here)
                    ColumnGroup groupGeneral = new ColumnGroup(Resources.GROUP_COL_HDG_General, NonTranslatable.GROUP_COL_HDG_General, Resources.TOOLTIP_TEXT_PIPointGeneral, true, false, false, true);
                    // Each SaveCommonPtAttrColumn call moves one named Base column into the group
                    // when it exists, so the group's column order follows these calls.
                    if ((baseCols != null) && (baseCols.Count > 0))
                    {
                        // The same name constant is used here, while the leftover step below looks
                        // for "newtag" on legacy worksheets.
                        SaveCommonPtAttrColumn(NonTranslatable.COL_HDG_NewName, ref baseCols, ref groupGeneral);
                        string descHeading = NonTranslatable.COL_HDG_Description;
                        // Legacy worksheets name the description column "descriptor".
                        if (isLegacyWorksheet)
                        {
                            descHeading = @"descriptor";
                        }

                        SaveCommonPtAttrColumn(descHeading, ref baseCols, ref groupGeneral);
                        SaveCommonPtAttrColumn(@"digitalset", ref baseCols, ref groupGeneral);
                        SaveCommonPtAttrColumn(@"displaydigits", ref baseCols, ref groupGeneral);
                        SaveCommonPtAttrColumn(@"engunits", ref baseCols, ref groupGeneral);
                        SaveCommonPtAttrColumn(@"exdesc", ref baseCols, ref groupGeneral);
                        SaveCommonPtAttrColumn(@"ptclassname", ref baseCols, ref groupGeneral);
                        SaveCommonPtAttrColumn(@"pointsource", ref baseCols, ref groupGeneral);
                        SaveCommonPtAttrColumn(@"pointtype", ref baseCols, ref groupGeneral);
                        SaveCommonPtAttrColumn(@"sourcetag", ref baseCols, ref groupGeneral);
                    }
                    rtnVal.Add(groupGeneral);

                    // Archiving, compression, exception, scan and span columns.
                    ColumnGroup groupArchivingCompression = new ColumnGroup(Resources.GROUP_COL_HDG_Archive, NonTranslatable.GROUP_COL_HDG_Archive, Resources.TOOLTIP_TEXT_PIPointArchive, true, false, false, true);
                    if ((baseCols != null) && (baseCols.Count > 0))
                    {
                        SaveCommonPtAttrColumn(@"archiving", ref baseCols, ref groupArchivingCompression);
                        SaveCommonPtAttrColumn(@"compressing", ref baseCols, ref groupArchivingCompression);
                        SaveCommonPtAttrColumn(@"compdev", ref baseCols, ref groupArchivingCompression);
                        SaveCommonPtAttrColumn(@"compmax", ref baseCols, ref groupArchivingCompression);
                        SaveCommonPtAttrColumn(@"compmin", ref baseCols, ref groupArchivingCompression);
                        SaveCommonPtAttrColumn(@"compdevpercent", ref baseCols, ref groupArchivingCompression);
                        SaveCommonPtAttrColumn(@"excdev", ref baseCols, ref groupArchivingCompression);
                        SaveCommonPtAttrColumn(@"excmax", ref baseCols, ref groupArchivingCompression);
                        SaveCommonPtAttrColumn(@"excmin", ref baseCols, ref groupArchivingCompression);
                        SaveCommonPtAttrColumn(@"excdevpercent", ref baseCols, ref groupArchivingCompression);
                        SaveCommonPtAttrColumn(@"scan", ref baseCols, ref groupArchivingCompression);
                        SaveCommonPtAttrColumn(@"shutdown", ref baseCols, ref groupArchivingCompression);
                        SaveCommonPtAttrColumn(@"span", ref baseCols, ref groupArchivingCompression);
                        SaveCommonPtAttrColumn(@"step", ref baseCols, ref groupArchivingCompression);
                        SaveCommonPtAttrColumn(@"typicalvalue", ref baseCols, ref groupArchivingCompression);
                        SaveCommonPtAttrColumn(@"zero", ref baseCols, ref groupArchivingCompression);
                    }
                    rtnVal.Add(groupArchivingCompression);

                    // Point class groups go after the archiving group.
                    int ptClassGroupIndex = rtnVal.Count;

                    // The index was taken right after Archive was added, so point class groups
                    // inserted there end up between Archive and Security.
                    ColumnGroup groupDataSecurity = new ColumnGroup(Resources.GROUP_COL_HDG_Security, NonTranslatable.GROUP_COL_HDG_Security, Resources.TOOLTIP_TEXT_PIPointSecurity, true, false, false, true);
                    if ((baseCols != null) && (baseCols.Count > 0))
                    {
                        SaveCommonPtAttrColumn(@"dataaccess", ref baseCols, ref groupDataSecurity);
                        SaveCommonPtAttrColumn(@"datagroup", ref baseCols, ref groupDataSecurity);
                        SaveCommonPtAttrColumn(@"dataowner", ref baseCols, ref groupDataSecurity);
                        SaveCommonPtAttrColumn(@"datasecurity", ref baseCols, ref groupDataSecurity);
                        SaveCommonPtAttrColumn(@"ptaccess", ref baseCols, ref groupDataSecurity);
                        SaveCommonPtAttrColumn(@"ptgroup", ref baseCols, ref groupDataSecurity);
                        SaveCommonPtAttrColumn(@"ptowner", ref baseCols, ref groupDataSecurity);
                        SaveCommonPtAttrColumn(@"ptsecurity", ref baseCols, ref groupDataSecurity);
                    }
                    rtnVal.Add(groupDataSecurity);

                    // Change, creation, point ID and record-number columns.
                    ColumnGroup groupSystemTime = new ColumnGroup(Resources.GROUP_COL_HDG_System, NonTranslatable.GROUP_COL_HDG_System, Resources.TOOLTIP_TEXT_PIPointSystem, false, false, false, true);
                    if ((baseCols != null) && (baseCols.Count > 0))
                    {
                        SaveCommonPtAttrColumn(@"changedate", ref baseCols, ref groupSystemTime);
                        SaveCommonPtAttrColumn(@"changer", ref baseCols, ref groupSystemTime);
                        SaveCommonPtAttrColumn(@"creationdate", ref baseCols, ref groupSystemTime);
                        SaveCommonPtAttrColumn(@"creator", ref baseCols, ref groupSystemTime);
                        SaveCommonPtAttrColumn(@"pointid", ref baseCols, ref groupSystemTime);
                        SaveCommonPtAttrColumn(@"recno", ref baseCols, ref groupSystemTime);
                    }
                    rtnVal.Add(groupSystemTime);


                    // Handle any leftover (unmapped) cols to basic group.
                    if ((baseCols != null) && (baseCols.Count > 0))
                    {
                        // Base columns with no named group are merged into General and the whole
                        // group is sorted by ShortName.
                        AFCsvColumns cc = groupGeneral.Columns;
                        if (cc != null)
                        {
                            // Keep the new name column first; sort the rest.
                            AFCsvColumn saveCol = null;
                            // The new-name column is held out so it can be put back first after
                            // sorting; legacy worksheets call it "newtag".
                            if (!isLegacyWorksheet)
                            {
                                saveCol = cc[NonTranslatable.COL_HDG_NewName];
                            }
                            else
                            {
                                saveCol = cc[@"newtag"];
                            }
                            // The held column is removed before sorting and put back at the front
                            // below.
                            cc.Remove(saveCol);
                            cc.AddRange(baseCols);

                            // OrderBy is evaluated lazily, when AddRange below runs.
                            IEnumerable<AFCsvColumn> sortedColTemp = cc.OrderBy(col => col.ShortName);
                            if (sortedColTemp != null)
                            {
                                AFCsvColumns sortedColList = new AFCsvColumns();
                                if (saveCol != null)
                                {
                                    sortedColList.Add(saveCol);
                                }
                                sortedColList.AddRange(sortedColTemp);

                                // The group's column list is replaced by the sorted copy.
                                groupGeneral.Columns = sortedColList;
                            }
                        }
                        // Cleared because every remaining Base column now belongs to General.
                        baseCols.Clear();
                    }


                    // Do the point classes.
                    foreach (KeyValuePair<string, AFCsvColumns> dictEntry in columnDict)
                    {
                        // Base is skipped because its columns are already spread over the named
                        // groups; classes with no unique columns get no group.
                        if ((!string.Equals(dictEntry.Key, NonTranslatable.TEXT_NameBasePointClass, StringComparison.OrdinalIgnoreCase)) &&
                            (dictEntry.Value != null) && (dictEntry.Value.Count > 0))
                        {
                            // The header is the class name in title case, per the current culture.
                            string headerName = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(dictEntry.Key);
                            string toolTipText = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.TOOLTIP_TEXT_PIPointPointClass, headerName);

                            // Point class groups use the title-cased name as both display and
                            // invariant name, so saved entries match on it.
                            ColumnGroup group = new ColumnGroup(headerName, headerName, toolTipText, false, true, false, false);
                            group.AddColumnRange(dictEntry.Value);
                            // Inserting at the advancing index keeps the classes in dictionary
                            // order between Archive and Security.
                            rtnVal.Insert(ptClassGroupIndex, group);

                            ++ptClassGroupIndex;
                        }
                    }
                }
            }

            // Null for any identity other than PI points.
            return rtnVal;
        }

        /// <summary>
        /// Adds required columns to the tree view.
        /// </summary>
        void AddRequiredColsToTree(Type objType, AFCsvColumns columnColl, ref List<string> colsInWorksheet)
        {
            // Builds the required group as the first top-level node, ordered as follows: the first
            // required column, then other required columns found in the worksheet, in worksheet
            // order, then the saved registry order, then any rest. initializing is set while nodes
            // are checked so BeforeCheck does not cancel anything; CanCheck is then cleared to
            // lock them.
            if (columnColl != null)
            {
                // The group is created only when at least one required column exists; otherwise
                // requiredColumnsGroupNode holds a node that is never added to the tree.
                AFCsvColumns cols = columnColl.GetRequiredCsvColumns();
                if (cols != null)
                {
                    System.Drawing.Font requiredColumnsFont = null;

                    // The field is overwritten even when the node ends up unused; later code
                    // checks it for null only.
                    requiredColumnsGroupNode = new ColumnTreeNode(Resources.LABEL_Required_Columns);
                    if ((requiredColumnsGroupNode != null) && (cols != null) && cols.Count > 0)
                    {
                        // Reset to false further down, before CanCheck is cleared, so only the
                        // checks made in between bypass the CanCheck test.
                        initializing = true;

                        requiredColumnsGroupNode.IsMovable = false;
                        requiredColumnsGroupNode.ToolTipText = Resources.TOOLTIP_TEXT_RequiredColumnsTreeNode;

                        if (requiredColumnsFont == null)
                        {
                            requiredColumnsFont = new System.Drawing.Font(desiredColumnsTreeView.Font, System.Drawing.FontStyle.Italic);
                        }

                        if (requiredColumnsFont != null)
                        {
                            requiredColumnsGroupNode.NodeFont = requiredColumnsFont;
                        }

                        requiredColumnsGroupNode.BackColor = System.Drawing.Color.LightGray;
                        requiredColumnsGroupNode.Tag = objType;
                        // Added directly at the end of an empty tree, which makes it the first
                        // node.
                        desiredColumnsTreeView.Nodes.Add(requiredColumnsGroupNode);

                        bool expandRequiredColumns = false;

                        string reqdRelPath = NonTranslatable.LABEL_ExcelColumnHeadersRegKey + @"\" + GetSelectedIdentityString();
                        // The value names the entry number under which the required group's
                        // columns were saved.
                        string reqdColsIndex = UserSettings.GetRegistryString(reqdRelPath, NonTranslatable.LABEL_RequiredColumnsIndexRegValue, string.Empty);

                        IList<AFCsvColumn> tc = new List<AFCsvColumn>();
                        string selectedName = NonTranslatable.COL_HDG_Selected;
                        if (tc != null)
                        {
                            // With worksheet headers, the first required column always comes first
                            // and claims its header.
                            if (colsInWorksheet != null && colsInWorksheet.Count > 0)
                            {
                                // If the first column is a "Selected" variant, the first worksheet
                                // header that is also a variant is claimed, and its exact text
                                // becomes the node's label.
                                string firstColName = string.Empty;
                                AFCsvColumn col = cols[0];
                                if (col != null)
                                {
                                    firstColName = col.Name;
                                    tc.Add(col);
                                    cols.Remove(col);
                                    // Otherwise the first column's exact name is removed from the
                                    // headers, which is case-sensitive.
                                    if (ThisAddIn.StringIsVariantOfSelectedX(firstColName))
                                    {
                                        foreach (string header in colsInWorksheet)
                                        {
                                            if (ThisAddIn.StringIsVariantOfSelectedX(header))
                                            {
                                                selectedName = header;
                                                colsInWorksheet.Remove(header);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // List.Remove takes the first exact occurrence only.
                                        colsInWorksheet.Remove(firstColName);
                                    }
                                    col = null;
                                }

                                // Move any columns in the worksheet that are to be required columns into this group...
                                // Assume that no duplicates exist.
                                int prevRequiredCount = tc.Count;
                                // Other required columns present in the worksheet follow in
                                // worksheet order, and their headers are consumed.
                                ExtractWorksheetColumns(ref cols, ref colsInWorksheet, ref tc);

                                // If none of the required columns were found in this manner, figure it out later
                                // when registry columns are accounted for.
                                expandRequiredColumns = (tc.Count > prevRequiredCount);
                            }

                            // Saved order applies to whatever required columns are still unplaced.
                            if (!string.IsNullOrEmpty(reqdColsIndex))
                            {
                                string reqdRegPath = reqdRelPath + @"\" + reqdColsIndex;
                                // Without worksheet matches, the saved expansion state decides
                                // whether the group starts open; with matches it opens regardless.
                                if (!expandRequiredColumns)
                                {
                                    expandRequiredColumns = UserSettings.GetBool(reqdRegPath, NonTranslatable.LABEL_ExcelColumnHeaderWasExpandedRegValue, false);
                                }

                                // Pre-sort by what is in the registry.
                                List<string> sortedRegKeys = GetSortedChildRegKeys(reqdRegPath, false);
                                // Saved entries are visited in numeric order; names no longer
                                // among the remaining columns are skipped.
                                if (sortedRegKeys != null && sortedRegKeys.Count > 0)
                                {
                                    for (int i = 0; i < sortedRegKeys.Count; i++)
                                    {
                                        string colRegKeyName = sortedRegKeys[i];
                                        if (!string.IsNullOrEmpty(colRegKeyName))
                                        {
                                            string columnName = UserSettings.GetRegistryString(reqdRegPath + @"\" + colRegKeyName, NonTranslatable.LABEL_ExcelColumnHeaderNameRegValue, string.Empty);
                                            if (!string.IsNullOrEmpty(columnName))
                                            {
                                                int index = -1;

                                                // Any saved "Selected" variant is looked up under
                                                // the invariant Selected column name, since the
                                                // display text may differ.
                                                if (ThisAddIn.StringIsVariantOfSelectedX(columnName))
                                                {
                                                    // IndexOf compares against a probe column built from
                                                    // just a name, so the lookup depends on AFCsvColumn
                                                    // equality matching on that name.
                                                    index = cols.IndexOf(new AFCsvColumn(true, string.Empty, NonTranslatable.COL_HDG_Selected, string.Empty, typeof(AFObject), typeof(string)));
                                                }
                                                else
                                                {
                                                    index = cols.IndexOf(new AFCsvColumn(true, string.Empty, columnName, string.Empty, typeof(AFObject), typeof(string)));
                                                }

                                                if (index >= 0)
                                                {
                                                    AFCsvColumn col = cols[index];
                                                    if (col != null)
                                                    {
                                                        tc.Add(col);
                                                        cols.Remove(col);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // Required columns neither in the worksheet nor saved are appended in
                            // definition order.
                            if (cols.Count > 0)
                            {
                                foreach (AFCsvColumn item in cols)
                                {
                                    if (item != null)
                                    {
                                        tc.Add(item);
                                    }
                                }
                            }
                        }
                        else
                        {
                            tc = cols;
                        }

                        // Each required column becomes a gray, italic, checked child.
                        foreach (AFCsvColumn item in tc)
                        {
                            if (item != null)
                            {
                                ColumnTreeNode childNode = new ColumnTreeNode();
                                if (childNode != null)
                                {
                                    // The "Selected" variant is pinned in place and shows the
                                    // worksheet's spelling, or the default name when none was
                                    // found.
                                    string newName = item.Name;

                                    // Deal with the special variant of selected problem.
                                    if (ThisAddIn.StringIsVariantOfSelectedX(item.Name))
                                    {
                                        childNode.IsMovable = false;
                                        newName = selectedName;
                                    }

                                    childNode.Text = newName;
                                    childNode.Name = newName;
                                    childNode.Tag = item;
                                    // Nodes are checked before being attached, so no check events
                                    // are raised for them.
                                    childNode.Checked = true;

                                    if (requiredColumnsFont != null)
                                    {
                                        childNode.NodeFont = requiredColumnsFont;
                                    }

                                    childNode.BackColor = System.Drawing.Color.LightGray;
                                    requiredColumnsGroupNode.Nodes.Add(childNode);
                                }
                            }
                        }

                        // Attached nodes raise events here, and BeforeCheck lets them through
                        // because initializing is still true.
                        requiredColumnsGroupNode.Checked = true;

                        if (expandRequiredColumns)
                        {
                            requiredColumnsGroupNode.Expand();
                        }

                        // From here on BeforeCheck applies CanCheck, which the following lines
                        // clear for the group and each child.
                        initializing = false;
                        requiredColumnsGroupNode.CanCheck = false;
                        foreach (ColumnTreeNode node in requiredColumnsGroupNode.Nodes)
                        {
                            if (node != null)
                            {
                                node.CanCheck = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds default (optional) columns to the tree view.
        /// </summary>
        void AddOptionalColsToTree(object groupInfo, AFCsvColumns optionalColumns, AFCsvColumns duplicateColumns, string regKeyPath, bool columnsSpecifiedInWorksheet, ref List<string> colsInWorksheet)
        {
            // Adds one optional group for a column object type or a PI point ColumnGroup, filled
            // with its ordered columns. The transposed attribute group is handed to
            // AddAttributeColsToTree instead. The error group's columns go straight to the top
            // level without a group node. Once the columns are in, the group's check state follows
            // them: checked when any column is checked, unchecked when all are unchecked.
            ColumnTreeNode childNode = new ColumnTreeNode();
            if (childNode != null)
            {
                bool groupIsChecked = false;
                bool expandGroup = false;
                bool groupIsMovable = true;
                bool isColumnGroup = false;
                string childNodeName = string.Empty;
                string childNodeToolTip = string.Empty;

                // Initial name, tooltip, mobility, check and expansion come from the saved entry
                // or from defaults; isColumnGroup reports the transposed attribute group.
                GetColumnGroupInformation(groupInfo, regKeyPath, out childNodeName, out childNodeToolTip, out groupIsMovable, out groupIsChecked, out expandGroup, out isColumnGroup);

                // The node created above is discarded in this case; the attribute group is built
                // separately.
                if (isColumnGroup)
                {
                    List<string> attrsSelected = null;
                    // The worksheet's "|" headers become the attribute names and are consumed
                    // here.
                    if (colsInWorksheet != null && colsInWorksheet.Count > 0)
                    {
                        attrsSelected = ExtractAttributeColumnNames(ref colsInWorksheet);
                    }


                    // The worksheet overrides the registry settings.
                    if (attrsSelected != null && attrsSelected.Count > 0)
                    {
                        // Any attribute header in the worksheet opens the group; the check state
                        // otherwise comes from saved data.
                        expandGroup = true;
                    }
                    else if (columnsSpecifiedInWorksheet)
                    {
                        // The worksheet has columns, but no attribute columns.
                        groupIsChecked = false;
                        expandGroup = false;
                    }
                    // A worksheet with headers but no attribute headers leaves the group unchecked
                    // and collapsed, whatever was saved.
                    AddAttributeColsToTree(attrsSelected, regKeyPath, groupIsMovable, groupIsChecked, expandGroup);      // Special case: Attributes
                    return;
                }

                // Set for PI point groups so their columns default to the group's check state when
                // nothing is saved.
                bool isPointClassColumnGroup = false;
                IDictionary<string, bool> prevSelectedPtClassAttrs = null;

                childNode.Text = childNodeName;
                childNode.IsMovable = groupIsMovable;
                // The tag tells later code what the node stands for: a Type, or a ColumnGroup for
                // PI points.
                childNode.Tag = groupInfo; // Helps us identify what to do when we find values from the worksheet.

                Type groupInfoType = groupInfo as Type;
                if (groupInfoType != null)
                {
                    // Remembered so AddAttributeColsBtn_Click can uncheck the whole-attribute
                    // group after attribute columns are added.
                    if ((groupInfoType == typeof(AFAttribute)) || (groupInfoType == typeof(AFAttributeTemplate)))
                    {
                        attributesGroupNode = childNode;
                    }

                    // Only the selected type's own group becomes the primary node that AfterCheck
                    // keeps checked.
                    childNode.IsPrimarySelectedType = (groupInfoType == selectedObjType);
                    childNode.NameFontStyle = System.Drawing.FontStyle.Italic;
                }
                else
                {
                    ColumnGroup cg = groupInfo as ColumnGroup;

                    if (cg != null)
                    {
                        isPointClassColumnGroup = true;

                        if (cg.NameIsInItalic)
                        {
                            childNode.NameFontStyle = System.Drawing.FontStyle.Italic;
                        }

                        // When the group supplies its own remembered column check states, the
                        // registry path is dropped and those states are used instead.
                        prevSelectedPtClassAttrs = cg.CheckedColumns;
                        if (prevSelectedPtClassAttrs != null)
                        {
                            regKeyPath = null;
                        }

                        // Invariant.  Don't use resources.
                        if (string.Equals(cg.InvariantName, NonTranslatable.COL_HDG_Error))
                        {
                            // Mapping the error group to Exception keeps its group node out of the
                            // tree and sends its columns to the top level.
                            groupInfoType = typeof(Exception);
                        }
                    }
                }

                // A font is created only for non-regular styles, so regular nodes keep the tree's
                // default font.
                if (childNode.NameFontStyle != System.Drawing.FontStyle.Regular)
                {
                    childNode.NodeFont = new System.Drawing.Font(desiredColumnsTreeView.Font, childNode.NameFontStyle);
                }

                // Set before the node is attached, so no check events fire; the check state is
                // recomputed from the children further down.
                childNode.Checked = groupIsChecked;
                childNode.ToolTipText = childNodeToolTip;

                // No-op if this is an error.  We want to deal with it separately.
                if (groupInfoType != typeof(Exception))
                {
                    // The error group's node is never added to the tree.
                    desiredColumnsTreeView.Nodes.Add(childNode);
                }

                if (optionalColumns != null)
                {
                    // Columns that also belong to the selected type are removed here, unless
                    // required. Removal changes the AFCsvColumns passed in by the caller.
                    if (duplicateColumns != null)
                    {
                        // Take out any duplicates.
                        foreach (AFCsvColumn col in duplicateColumns)
                        {
                            if (col != null && !col.IsRequired)
                            {
                                optionalColumns.Remove(col);
                            }
                        }
                    }

                    IList<AFCsvColumn> optionalColumnsInExport = null; 
                    IList<AFCsvColumn> columnsFoundInWorksheet = null;
                    IList<string> optionalColumnsSortedByRegKeyName = null;
                    // optionalColumns is again changed by ArrangeColumns, which removes worksheet
                    // and registry matches from it.
                    ArrangeColumns(regKeyPath, optionalColumns, ref colsInWorksheet, out optionalColumnsInExport, out optionalColumnsSortedByRegKeyName, out columnsFoundInWorksheet);

                    if (optionalColumnsInExport != null)
                    {
                        // Counts of checked and unchecked children decide the group's own check
                        // state afterwards.
                        int selectedColumnsInTree = 0;
                        int nonSelectedColumnsInTree = 0;

                        // Add the optional columns.
                        for (int i = 0; i < optionalColumnsInExport.Count; i++)
                        {
                            AFCsvColumn childCol = optionalColumnsInExport[i];
                            if ((childCol != null) && (!childCol.IsRequired))
                            {
                                string colSelectionNodeRegKeyPath = null;
                                // The registry path list and the arranged columns are parallel by
                                // index; missing paths leave the column on defaults.
                                if (optionalColumnsSortedByRegKeyName != null && i < optionalColumnsSortedByRegKeyName.Count)
                                {
                                    colSelectionNodeRegKeyPath = optionalColumnsSortedByRegKeyName[i];
                                }

                                bool columnIsMovable = groupIsMovable;
                                bool columnIsChecked = false;
                                bool columnIsExpanded = false;

                                // Remembered group states take priority; a column they do not list
                                // stays unchecked.
                                if (prevSelectedPtClassAttrs != null)
                                {
                                    prevSelectedPtClassAttrs.TryGetValue(childCol.Name, out columnIsChecked);
                                }
                                else
                                {
                                    // For PI point groups with nothing saved, a column starts with
                                    // the group's current check state instead of checked.
                                    GetColumnInformation(childCol, colSelectionNodeRegKeyPath, isPointClassColumnGroup, childNode.Checked, out columnIsMovable, out columnIsChecked, out columnIsExpanded);
                                }

                                // With headers in the worksheet, a column is checked exactly when
                                // the worksheet contains it, whatever was saved.
                                if (columnsSpecifiedInWorksheet)
                                {
                                    // For exports or migration, the end result is always what is specified in the worksheet.
                                    if ((columnsFoundInWorksheet != null) && (columnsFoundInWorksheet.Contains(childCol)))
                                    {
                                        columnIsChecked = true;
                                    }
                                    else
                                    {
                                        columnIsChecked = false;
                                    }
                                }

                                ColumnTreeNode childOfChildNode = new ColumnTreeNode();
                                if (childOfChildNode != null)
                                {
                                    childOfChildNode.Name = childCol.Name;
                                    // UOM mapping columns show their short name without the
                                    // surrounding brackets; the node Name keeps the full column
                                    // name.
                                    childOfChildNode.Text = (groupInfoType == typeof(Dictionary<UOM,UOM>)) ? ExtractUOMGroupDisplayName(childCol.ShortName) : childCol.ShortName;
                                    childOfChildNode.IsMovable = columnIsMovable;

                                    childOfChildNode.Tag = childCol;

                                    // Error columns are added at the top level; there is only one group for these.
                                    if (groupInfoType == typeof(Exception))
                                    {
                                        // Error columns become top-level nodes, added in turn
                                        // after everything already in the tree.
                                        desiredColumnsTreeView.Nodes.Add(childOfChildNode);
                                    }
                                    else
                                    {
                                        childNode.Nodes.Add(childOfChildNode);
                                    }
                                    // Checked after attaching, so AfterCheck runs; checking a
                                    // column there also checks its group, with cascading off.
                                    childOfChildNode.Checked = columnIsChecked;

                                    if (columnIsChecked)
                                    {
                                        ++selectedColumnsInTree;
                                    }
                                    else
                                    {
                                        ++nonSelectedColumnsInTree;
                                    }

                                    if (columnIsExpanded)
                                    {
                                        childOfChildNode.Expand();
                                    }
                                }
                            }
                        }

                        // The group's state is set with cascading off, so it does not overwrite
                        // the column states just chosen.
                        recursiveSelection = false;

                        // If one or more columns have been checked, check this group.
                        if (selectedColumnsInTree > 0)
                        {
                            // Any checked column checks the group; with worksheet headers the
                            // group also opens.
                            childNode.Checked = true;
                            if (columnsSpecifiedInWorksheet)
                            {
                                // This needs to be changed after the check above altered it.
                                expandGroup = true;
                            }
                        }
                        else if (nonSelectedColumnsInTree > 0)
                        {
                            // Only unchecked columns uncheck the group and, with worksheet
                            // headers, collapse it; a group with no columns keeps its earlier
                            // state.
                            childNode.Checked = false;
                            if (columnsSpecifiedInWorksheet)
                            {
                                // This needs to be changed after the check above altered it.
                                expandGroup = false;
                            }
                        }
                        // Restored unconditionally to true rather than to a saved value.
                        recursiveSelection = true;

                        // Expansion comes from saved data unless worksheet headers overrode it
                        // above.
                        if (expandGroup)
                        {
                            childNode.Expand();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Strips one leading "[" and one trailing "]" when both are present. Example: "[kg]" gives
        /// "kg", "[]" gives an empty string, and "kg]" is returned unchanged.
        /// </summary>
        static string ExtractUOMGroupDisplayName(string fullName)
        {
            if (!string.IsNullOrEmpty(fullName) && fullName.StartsWith(UOM_MAPPING_PREFIX, StringComparison.OrdinalIgnoreCase) && fullName.EndsWith(UOM_MAPPING_SUFFIX, StringComparison.OrdinalIgnoreCase))
            {
                // The length removes both markers: for "[kg]", 4 − (1 + 1) = 2 characters from
                // index 1.
                fullName = fullName.Substring(UOM_MAPPING_PREFIX.Length, fullName.Length - (UOM_MAPPING_PREFIX.Length + UOM_MAPPING_SUFFIX.Length));
            }
            return fullName;
        }

        /// <summary>
        /// Works out a group node's display name, tooltip, mobility, check and expansion state, and
        /// whether it is the transposed attribute group. Type groups get identity-specific names
        /// and fall back to the type name; ColumnGroups use their own display name and description.
        /// Saved registry values override the defaults for check and expansion state.
        /// </summary>
        void GetColumnGroupInformation(object groupInfo, string regKeyPath,
            out string nodeName, out string nodeDesc, out bool nodeIsMovable,
            out bool nodeIsChecked, out bool nodeIsExpanded, out bool nodeIsTransposedAttributes)
        {
            nodeName = string.Empty;
            nodeDesc = string.Empty;
            nodeIsChecked = false;
            nodeIsExpanded = false;
            nodeIsTransposedAttributes = false;
            nodeIsMovable = true;


            ColumnGroup csvColGroup = null;

            // Only Type groups are named per identity; names left empty fall back to the type name
            // below.
            Type groupInfoType = groupInfo as Type;
            if (groupInfoType != null)
            {
                // For these identities the child-collection, extended-property, reference and
                // layer groups get readable names.
                if (selectedIdentity == AFIdentity.Element ||
                    selectedIdentity == AFIdentity.EventFrame || 
                    selectedIdentity == AFIdentity.Model ||
                    selectedIdentity == AFIdentity.Transfer ||
                    selectedIdentity == AFIdentity.Case || 
                    selectedIdentity == AFIdentity.NotificationContactTemplate ||
                    selectedIdentity == AFIdentity.Attribute)
                {
                    if (groupInfoType == typeof(IDictionary))
                    {
                        nodeName = NonTranslatable.LABEL_ExtendedProperty;
                        nodeDesc = Resources.TOOLTIP_TEXT_ExtendedProperties;
                    }
                    else if ((groupInfoType == typeof(AFEventFrames)) && (selectedIdentity == AFIdentity.EventFrame))
                    {
                        // This node does nothing except expand and collapse child nodes.
                        nodeName = Resources.LABEL_ChildEventFrames;
                        nodeDesc = Resources.TOOLTIP_TEXT_ChildEventFrames;
                    }
                    else if ((groupInfoType == typeof(AFAttributes)) && (selectedIdentity == AFIdentity.Attribute))
                    {
                        // This node does nothing except expand and collapse child nodes.
                        nodeName = Resources.LABEL_ChildAttributes;
                        nodeDesc = Resources.TOOLTIP_TEXT_ChildAttributes;
                    }
                    else if (groupInfoType == typeof(AFElements))
                    {
                        // This node does nothing except expand and collapse child nodes.
                        if (selectedIdentity == AFIdentity.Element || selectedIdentity == AFIdentity.Model)
                        {
                            nodeName = Resources.LABEL_ChildElements;
                            nodeDesc = Resources.TOOLTIP_TEXT_ChildElements;
                        }
                        else if (selectedIdentity != AFIdentity.Transfer)
                        {
                            nodeName = Resources.LABEL_ElementReferences;
                            nodeDesc = Resources.TOOLTIP_TEXT_ElementReferences;
                        }
                    }
                    else if (groupInfoType == typeof(AFNotificationContactTemplate))
                    {
                        if (selectedIdentity == AFIdentity.NotificationContactTemplate)
                        {
                            nodeName = NonTranslatable.LABEL_NotificationEndpoint;
                            nodeDesc = Resources.TOOLTIP_TEXT_NotificationEndpoint;
                        }
                    }
                    else if (groupInfoType == typeof(AFNotificationContactTemplates))
                    {
                        if (selectedIdentity == AFIdentity.NotificationContactTemplate)
                        {
                            nodeName = Resources.LABEL_ChildNotificationEndpoints;
                            nodeDesc = Resources.TOOLTIP_TEXT_ChildNotificationEndpoints;
                        }
                    }
                    else if ((groupInfoType == typeof(AFReferenceTypes)))
                    {
                        // This node does nothing except expand and collapse child nodes.
                        if (selectedIdentity == AFIdentity.Element || selectedIdentity == AFIdentity.Model)
                        {
                            nodeName = Resources.LABEL_ElementReferences;
                            nodeDesc = Resources.TOOLTIP_TEXT_ElementReferences;
                        }
                        else if (selectedIdentity != AFIdentity.Transfer)
                        {
                            nodeName = Resources.LABEL_EventFrameReferences;
                            nodeDesc = Resources.TOOLTIP_TEXT_EventFrameReferences;
                        }
                    }
                    else if (groupInfoType == typeof(AFLayers))
                    {
                        nodeName = AFIdentity.Layer.ToString();
                        nodeDesc = Resources.TOOLTIP_TEXT_Layers;
                    }
                }
                else if (selectedIdentity == AFIdentity.ElementTemplate)
                {
                    // An element template's own column group is labelled with the identity combo's
                    // text.
                    if (groupInfoType == typeof(AFElementTemplate))
                    {
                        // Use this template's name.
                        nodeName = objectTypeComboBox.Text;
                    }
                    else if (groupInfoType == typeof(IDictionary))
                    {
                        nodeName = NonTranslatable.LABEL_ExtendedProperty;
                        nodeDesc = Resources.TOOLTIP_TEXT_ExtendedProperties;
                    }
                }
                else if (selectedIdentity == AFIdentity.EnumerationSet)
                {
                    // Special case.
                    if (groupInfoType == typeof(AFEnumerationSet) && selectedTypeQual == typeof(PIStateSets))
                    {
                        nodeName = NonTranslatable.LABEL_DigitalStateSet;
                        nodeDesc = Resources.TOOLTIP_TEXT_DigitalStateSet;
                    }
                    else if (groupInfoType == typeof(AFEnumerationValue) && selectedTypeQual == typeof(PIStateSets))
                    {
                        nodeName = NonTranslatable.LABEL_DigitalState;
                        nodeDesc = Resources.TOOLTIP_TEXT_DigitalState;
                    }
                }
                else if (selectedIdentity == AFIdentity.SecurityIdentity)
                {
                    if (groupInfoType == typeof(AFSecurityMapping))
                    {
                        nodeName = NonTranslatable.LABEL_SecurityMappings;
                        nodeDesc = Resources.TOOLTIP_TEXT_SecurityMappings;
                    }
                }
                else if (selectedIdentity == AFIdentity.PIIdentity)
                {
                    if (groupInfoType == typeof(PIIdentityMapping))
                    {
                        nodeName = NonTranslatable.LABEL_PIIdentityMappings;
                        nodeDesc = Resources.TOOLTIP_TEXT_PIIdentityMappings;
                    }
                }
                else if (selectedIdentity == AFIdentity.UOMDatabase || selectedIdentity == AFIdentity.UOMClass)
                {
                    // A UOM group gets only a tooltip, so its name falls back to the type name.
                    if (groupInfoType == typeof(UOMGroup))
                    {
                        nodeDesc = Resources.TOOLTIP_TEXT_UOMGroup;
                    }
                    else if (groupInfoType == typeof(Dictionary<UOM, UOM>))
                    {
                        nodeName = NonTranslatable.LABEL_UOMMapping;
                        nodeDesc = Resources.TOOLTIP_TEXT_UOMMapping;
                    }
                }

                // Without a specific name, the type name is used, with the configured object
                // prefix removed when it starts the name.
                if (string.IsNullOrEmpty(nodeName))
                {
                    if (groupInfoType.Name.StartsWith(NonTranslatable.LABEL_ObjectPrefix, StringComparison.OrdinalIgnoreCase))
                    {
                        nodeName = groupInfoType.Name.Substring(NonTranslatable.LABEL_ObjectPrefix.Length);
                    }
                    else
                    {
                        nodeName = groupInfoType.Name;
                    }
                }

                // ColumnGroups skip this call and stay movable.
                nodeIsMovable = IsNodeMovable(groupInfoType);

                // A saved flag decides whether the group is the transposed attribute group;
                // without a saved entry it follows ThisIsForTransposedAttributes.
                if (!string.IsNullOrEmpty(regKeyPath))
                {
                    nodeIsTransposedAttributes = UserSettings.GetBool(regKeyPath, NonTranslatable.LABEL_ExcelTransposedAttributesValue, false);
                }
                else
                {
                    nodeIsTransposedAttributes = ThisIsForTransposedAttributes(selectedObjType, groupInfoType);
                }
            }
            else
            {
                // PI point groups take their display name and description from the ColumnGroup.
                csvColGroup = groupInfo as ColumnGroup;
                if (csvColGroup != null)
                {
                    nodeName = csvColGroup.DisplayName;
                    nodeDesc = csvColGroup.Description;
                }
            }

            // Every group ends up with a tooltip, shown in the description box when the node is
            // selected.
            if (string.IsNullOrEmpty(nodeDesc))
            {
                nodeDesc = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.TOOLTIP_TEXT_ObjectColumnsTreeNode, nodeName);
            }

            // -1 means no saved state. The saved value is compared only with nodeChecked, so a
            // saved 2 counts as unchecked.
            int regCheckStateVal = UserSettings.GetInt(regKeyPath, NonTranslatable.LABEL_ExcelColumnHeaderCheckStateRegValue, -1);
            if (regCheckStateVal == -1)
            {
                // PI point groups start from their own default selection; Type groups default to
                // checked.
                if (csvColGroup != null)
                {
                    nodeIsChecked = csvColGroup.IsSelectedByDefault;
                }
                else
                {
                    nodeIsChecked = true;       // Initially, we'll make everything selected.  User can turn off by defaults, etc.
                }
            }
            else
            {
                nodeIsChecked = (regCheckStateVal == ColumnTreeNode.nodeChecked);
            }

            // With no saved value a group counts as expanded.
            nodeIsExpanded = (UserSettings.GetBool(regKeyPath, NonTranslatable.LABEL_ExcelColumnHeaderWasExpandedRegValue, true));
        }

        /// <summary>
        /// Only child collections (child event frames for event frames, child elements, reference
        /// types) under element, event frame, model, transfer and case identities, and UOM groups
        /// under UOM databases, are fixed in place. Fixed nodes block the arrow buttons and push
        /// leftover groups in front of them in ArrangeTypes.
        /// </summary>
        bool IsNodeMovable(Type t)
        {
            bool rtnVal = true;

            // Every other type group can be moved.
            if (selectedIdentity == AFIdentity.Element ||
                selectedIdentity == AFIdentity.EventFrame ||
                selectedIdentity == AFIdentity.Model ||
                selectedIdentity == AFIdentity.Transfer ||
                selectedIdentity == AFIdentity.Case)
            {
                if (t == typeof(AFEventFrames) && selectedIdentity == AFIdentity.EventFrame)
                {
                    rtnVal = false;
                }
                else if (t == typeof(AFElements))
                {
                    rtnVal = false;
                }
                else if (t == typeof(AFReferenceTypes))
                {
                    rtnVal = false;
                }
            }
            else if (selectedIdentity == AFIdentity.UOMDatabase && t == typeof(UOMGroup))
            {
                rtnVal = false;
            }

            return rtnVal;
        }

        /// <summary>
        /// Adds extra columns to the tree view.
        /// </summary>
        void AddExtraColsToTree(IList<string> colNames)
        {
            // Builds a group of worksheet headers that no known column claimed. The children are
            // never persisted, so they appear only while the worksheet has them; their column tags
            // let GetImportColumnInfo keep them when the worksheet is rearranged. The group is
            // removed when no such header remains.
            bool colsFound = false;

            if (colNames != null && colNames.Count > 0)
            {
                bool attrColumnsGroupNodeCreated = false;

                // The node survives rebuilds, so its old children are cleared and new ones follow
                // its current check state.
                if (extraColumnsGroupNode != null)
                {
                    extraColumnsGroupNode.Nodes.Clear();
                }
                else
                {
                    // A new group is immovable and not persisted; it is checked after being
                    // placed, which checks all its children through cascading.
                    extraColumnsGroupNode = new ColumnTreeNode(Resources.GROUP_COL_HDG_ExtraColumns);

                    extraColumnsGroupNode.ToolTipText = Resources.TOOLTIP_TEXT_ExtraColumnGroup;
                    attrColumnsGroupNodeCreated = true;
                }

                foreach (string colName in colNames)
                {
                    if (!string.IsNullOrEmpty(colName))
                    {
                        // The header text serves both as the node Text and, through the column
                        // tag, as the header RearrangeColumnsIfNeeded looks for.
                        ColumnTreeNode childNode = new ColumnTreeNode(colName);
                            
                        // Don't persist these columns.
                        childNode.PersistThisNode = false;

                        // A non-required column of type object, so GetImportColumnInfo returns it
                        // with the same header text.
                        childNode.Tag = new AFCsvColumn(false, string.Empty, colName, Resources.TOOLTIP_TEXT_ExtraColumn, typeof(object), typeof(object));

                        // A reused group passes its existing check state to each new child.
                        if (!attrColumnsGroupNodeCreated)
                        {
                            childNode.Checked = extraColumnsGroupNode.Checked;
                        }

                        extraColumnsGroupNode.Nodes.Add(childNode);
                    }
                }

                if (extraColumnsGroupNode.Nodes.Count > 0)
                {
                    colsFound = true;
                    // Placed after the last movable top-level node, ahead of any trailing
                    // immovable groups.
                    AddBeforeLastImmovableNode(extraColumnsGroupNode);

                    if (attrColumnsGroupNodeCreated)
                    {
                        extraColumnsGroupNode.IsMovable = false;
                        extraColumnsGroupNode.PersistThisNode = false;
                        extraColumnsGroupNode.Expand();
                        // Attached and with cascading on, this check reaches every new child
                        // through AfterCheck.
                        extraColumnsGroupNode.Checked = true;
                    }
                }
                else
                {
                    colsFound = false;
                }
            }
            
            // We don't need this group node if there is nothing found.  Don't leave it hanging around.
            if ((!colsFound) && (extraColumnsGroupNode != null) && (desiredColumnsTreeView.Nodes.Contains(extraColumnsGroupNode)))
            {
                // A leftover group from an earlier build is taken out of the tree once no extra
                // headers remain.
                desiredColumnsTreeView.Nodes.Remove(extraColumnsGroupNode);
            }
        }

        /// <summary>
        /// Creates or refreshes the transposed attribute group. Names come from colNames or, when
        /// it is null, from saved registry entries. They are split into template attributes and
        /// other attributes, shown as two subgroups when both exist and a template is selected, and
        /// flat otherwise. An empty group is removed and all three group fields are reset.
        /// </summary>
        void AddAttributeColsToTree(IList<string> colNames, string regKeyPath, bool groupIsMovable, bool groupIsChecked, bool groupIsExpanded)
        {
            // An existing group is kept, along with its position, and only its children are
            // replaced.
            bool addToGroup = (attrColumnsGroupNode != null);
            Dictionary<string, string> colRegKeyPaths = null;

            if (!addToGroup)
            {
                // The group is tagged AFValue, which AfterCheck and SaveColumnInformation use to
                // recognise it.
                attrColumnsGroupNode = new ColumnTreeNode(Resources.LABEL_Attribute_Columns);
                if (attrColumnsGroupNode != null)
                {
                    attrColumnsGroupNode.Tag = typeof(AFValue);
                    attrColumnsGroupNode.ToolTipText = Resources.TOOLTIP_TEXT_AttributeColumnsTreeNode;

                    // Placed after the last movable top-level node, ahead of trailing immovable
                    // groups.
                    AddBeforeLastImmovableNode(attrColumnsGroupNode);
                }
            }

            if (attrColumnsGroupNode != null)
            {
                bool containsAttrsFromTemplate = true;
                bool containsAttrsNotFromTemplate = true;
                bool firstIsFromTemplateTest = true;

                IList<string> originalColumnNames = colNames;
                // Saved entries for the group, as full paths in numeric order; a null path yields
                // none.
                List<string> selectedColsSortedByRegKeyName = GetSortedChildRegKeys(regKeyPath, true);

                attrColumnsGroupNode.IsMovable = groupIsMovable;
                // Set before the children are cleared, so cascading still reaches the old children
                // just before they are discarded.
                attrColumnsGroupNode.Checked = groupIsChecked;


                // Pre-sort by what is in the registry.
                List<string> childColRegKeyNames = null;
                // Saved subgroup entries contribute their children's paths and record the
                // subgroups' expansion; any other entry is taken as an attribute column itself.
                if (selectedColsSortedByRegKeyName != null)
                {
                    bool attrsFromTemplate = false;
                    bool attrsOutsideTemplate = false;

                    foreach (string colNode in selectedColsSortedByRegKeyName)
                    {
                        if (!string.IsNullOrEmpty(colNode))
                        {
                            if (childColRegKeyNames == null)
                            {
                                childColRegKeyNames = new List<string>();
                            }

                            // An entry flagged as "from template" records whether that subgroup
                            // was expanded.
                            if (UserSettings.GetBool(colNode, NonTranslatable.LABEL_ExcelAttributesFromTemplateRegValue, false))
                            {
                                // Expansion defaults to true when not saved.
                                containsAttrsFromTemplate = UserSettings.GetBool(colNode, NonTranslatable.LABEL_ExcelColumnHeaderWasExpandedRegValue, true); 
                                childColRegKeyNames.AddRange(GetSortedChildRegKeys(colNode, true));
                                attrsFromTemplate = true;
                            }
                            else if (UserSettings.GetBool(colNode, NonTranslatable.LABEL_ExcelAttributesNotFromTemplateRegValue, false))
                            {
                                // Same for the "other attributes" subgroup.
                                containsAttrsNotFromTemplate = UserSettings.GetBool(colNode, NonTranslatable.LABEL_ExcelColumnHeaderWasExpandedRegValue, true); 
                                childColRegKeyNames.AddRange(GetSortedChildRegKeys(colNode, true));
                                // When the "other attributes" entry comes before any "from
                                // template" entry, the subgroups are recreated in that order.
                                if (!attrsOutsideTemplate && !attrsFromTemplate)
                                {
                                    firstIsFromTemplateTest = false;
                                }
                                attrsOutsideTemplate = true;
                            }
                            else
                            {
                                // A flat saved layout lists attribute columns directly.
                                childColRegKeyNames.Add(colNode);
                            }
                        }
                    }
                }


                // Special case
                if ((originalColumnNames == null) && (childColRegKeyNames != null))
                {
                    // Names are taken from registry entries only when no names were given; each
                    // name is mapped back to its entry so populateAttributeNodes can restore its
                    // check state.
                    colRegKeyPaths = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

                    originalColumnNames = new List<string>();
                    foreach (string colNode in childColRegKeyNames)
                    {
                        if (!string.IsNullOrEmpty(colNode))
                        {
                            string colName = UserSettings.GetRegistryString(colNode, NonTranslatable.LABEL_ExcelColumnHeaderNameRegValue, string.Empty);
                            // Saved names carry a leading "|", which is removed so they match
                            // template attribute paths.
                            string invariantColName = ThisAddIn.HeaderIsTransposedAttribute(colName) ? colName.Substring(1) : colName;
                            if (!string.IsNullOrEmpty(invariantColName))
                            {
                                originalColumnNames.Add(invariantColName);
                                colRegKeyPaths[invariantColName] = colNode;
                            }
                        }
                    }
                }


                // Both subgroup fields are reset, so SaveColumnInformation only flags the
                // subgroups created below.
                attrColumnsGroupNode.Nodes.Clear();
                attrColumnsFromTemplateGroupNode = null;
                attrColumnsNotFromTemplateGroupNode = null;

                // First split colNames into two lists (attributes from the template vs. not from the template).
                IList<string> attrNamesFromTemplate = null;
                IList<string> otherAttrNames = null;
                // Template attributes are listed whether or not they are selected; selected names
                // the template lacks go to the other list.
                splitAttrColumnLists(originalColumnNames, out attrNamesFromTemplate, out otherAttrNames);
                if ((attrNamesFromTemplate != null) && (otherAttrNames != null))
                {
                    // The subgroups are used only when the template has a non-empty name.
                    AFElementTemplate templ = subTypeComboBox.SelectedItem as AFElementTemplate;
                    string templName = (templ != null) ? templ.Name : string.Empty;

                    attrColumnsGroupNode.Text = Resources.LABEL_Attribute_Columns; // default
                    attrColumnsGroupNode.ToolTipText = Resources.TOOLTIP_TEXT_AttributeColumnsTreeNode;

                    // With both kinds present and a template, the two subgroups are built, ordered
                    // according to saved data.
                    if (attrNamesFromTemplate.Count > 0 && otherAttrNames.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(templName))
                        {
                            string fromTemplateName = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.LABEL_FromTemplate, templName);

                            attrColumnsFromTemplateGroupNode = new ColumnTreeNode(fromTemplateName);
                            if (attrColumnsFromTemplateGroupNode != null)
                            {
                                attrColumnsFromTemplateGroupNode.Tag = typeof(AFValue);

                                attrColumnsFromTemplateGroupNode.ToolTipText = Resources.TOOLTIP_TEXT_AttributeColumnsFromTemplateTreeNode;
                                populateAttributeNodes(attrColumnsFromTemplateGroupNode, attrNamesFromTemplate, colNames, colRegKeyPaths);

                                if (containsAttrsFromTemplate)
                                {
                                    attrColumnsFromTemplateGroupNode.Expand();
                                }
                            }

                            attrColumnsNotFromTemplateGroupNode = new ColumnTreeNode(Resources.LABEL_OtherAttributes);
                            if (attrColumnsNotFromTemplateGroupNode != null)
                            {
                                attrColumnsNotFromTemplateGroupNode.Tag = typeof(AFValue);

                                attrColumnsNotFromTemplateGroupNode.ToolTipText = Resources.TOOLTIP_TEXT_AttributeColumnsNotFromTemplateTreeNode;
                                populateAttributeNodes(attrColumnsNotFromTemplateGroupNode, otherAttrNames, colNames, colRegKeyPaths);

                                if (containsAttrsNotFromTemplate)
                                {
                                    attrColumnsNotFromTemplateGroupNode.Expand();
                                }
                            }

                            // The "from template" subgroup comes first unless a saved "other
                            // attributes" entry preceded it.
                            if (firstIsFromTemplateTest)
                            {
                                attrColumnsGroupNode.Nodes.Add(attrColumnsFromTemplateGroupNode);
                                attrColumnsGroupNode.Nodes.Add(attrColumnsNotFromTemplateGroupNode);
                            }
                            else
                            {
                                attrColumnsGroupNode.Nodes.Add(attrColumnsNotFromTemplateGroupNode);
                                attrColumnsGroupNode.Nodes.Add(attrColumnsFromTemplateGroupNode);
                            }
                        }
                        else
                        {
                            // Just populate as usual.
                            populateAttributeNodes(attrColumnsGroupNode, attrNamesFromTemplate, colNames, colRegKeyPaths);
                            // Without a template name both lists go straight into the group;
                            // populateAttributeNodes skips names already added.
                            populateAttributeNodes(attrColumnsGroupNode, otherAttrNames, colNames, colRegKeyPaths);
                        }
                    }
                    else if (attrNamesFromTemplate.Count > 0)
                    {
                        // There are only attributes in the template, and none elsewhere.
                        if (!string.IsNullOrEmpty(templName))
                        {
                            // Only template attributes: the group itself is relabelled with the
                            // template name and takes them directly.
                            string fromTemplateName = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.LABEL_AttributeColumnsFromTemplate, templName);

                            attrColumnsGroupNode.Text = fromTemplateName;
                            attrColumnsGroupNode.ToolTipText = Resources.TOOLTIP_TEXT_AttributeColumnsFromTemplateTreeNode;
                            populateAttributeNodes(attrColumnsGroupNode, attrNamesFromTemplate, colNames, colRegKeyPaths);
                        }
                    }
                    else if (otherAttrNames.Count > 0)
                    {
                        // There are only attributes elsewhere, and none in the element template.
                        if (!string.IsNullOrEmpty(templName))
                        {
                            // Only other attributes with a template selected: the group is
                            // relabelled to say they are not from the template.
                            attrColumnsGroupNode.Text = Resources.LABEL_AttributeColumnsOtherAttributes;
                            attrColumnsGroupNode.ToolTipText = Resources.TOOLTIP_TEXT_AttributeColumnsNotFromTemplateTreeNode;
                        }

                        // Just populate the node as usual.
                        populateAttributeNodes(attrColumnsGroupNode, otherAttrNames, colNames, colRegKeyPaths);
                    }
                }

                // GetNodeCount(true) counts all descendants, so a group with only empty subgroups
                // would still be kept.
                if (attrColumnsGroupNode.GetNodeCount(true) > 0)
                {
                    // An existing group keeps whatever expansion the user gave it; only a newly
                    // created group follows the request.
                    if (!addToGroup && groupIsExpanded)
                    {
                        attrColumnsGroupNode.Expand();
                    }
                    attrColumnsGroupNode.EnsureVisible();
                }
                else
                {
                    // An empty group is removed and the fields cleared, so the next call creates a
                    // fresh one.
                    desiredColumnsTreeView.Nodes.Remove(attrColumnsGroupNode);

                    attrColumnsGroupNode = null;
                    attrColumnsFromTemplateGroupNode = null;
                    attrColumnsNotFromTemplateGroupNode = null;
                }
            }
        }

        /// <summary>
        /// Inserts a top-level node right after the last movable node, so trailing immovable groups
        /// stay at the end. Example: [Required (fixed), Element (movable), Children (fixed)]
        /// becomes [Required, Element, New, Children].
        /// </summary>
        void AddBeforeLastImmovableNode(ColumnTreeNode node)
        {
            if (node != null)
            {
                bool added = false;
                int nodeCount = desiredColumnsTreeView.Nodes.Count;

                if (nodeCount > 0)
                {
                    // The scan stops before index 0, so when no node after the first is movable,
                    // the node is appended at the end.
                    for (int i = nodeCount - 1; i > 0; i--)
                    {
                        ColumnTreeNode aNode = desiredColumnsTreeView.Nodes[i] as ColumnTreeNode;

                        if (aNode != null && aNode.IsMovable)
                        {
                            // i + 1 is valid even when i is the last index, since Insert at Count
                            // appends.
                            desiredColumnsTreeView.Nodes.Insert(i + 1, node);
                            added = true;
                            break;
                        }
                    }
                }

                if (!added)
                {
                    desiredColumnsTreeView.Nodes.Add(node);
                }
            }
        }

        /// <summary>
        /// Splits attribute names by whether the selected template defines them. Selected names
        /// found in the template go first, in selection order; the template attributes not selected
        /// follow; names not in the template go to the other list. Example: template [A, B, C] and
        /// selection [C, X] give [C, A, B] and [X].
        /// </summary>
        void splitAttrColumnLists(IList<string> originalColumnNames, out IList<string> attrNamesFromTemplate, out IList<string> otherAttrNames)
        {
            attrNamesFromTemplate = new List<string>();
            otherAttrNames = new List<string>();
            
            // A null template list means no template is selected, so every name goes to the other
            // list.
            IList<string> transposedAttrs = GetAvailableTransposedAttributes(subTypeComboBox.SelectedItem as AFElementTemplate);
            if (transposedAttrs != null)
            {
                // Find attribute templates from the template, "subtract" them out of colNames, put that in the otherAttrNames (the rest)...
                if (originalColumnNames != null)
                {
                    foreach (string origColName in originalColumnNames)
                    {
                        if (!string.IsNullOrEmpty(origColName))
                        {
                            // Remove is case-sensitive and takes one occurrence, so a name
                            // selected twice lands in the other list the second time.
                            if (transposedAttrs.Remove(origColName))
                            {
                                attrNamesFromTemplate.Add(origColName);
                            }
                            else
                            {
                                otherAttrNames.Add(origColName);
                            }
                        }
                    }
                }

                // Now, whatever remains here is from the template but not selected.
                foreach (string name in transposedAttrs)
                {
                    if (!string.IsNullOrEmpty(name))
                    {
                        attrNamesFromTemplate.Add(name);
                    }
                }
            }
            else
            {
                // Without a template, every non-empty name is an "other" attribute.
                if (originalColumnNames != null)
                {
                    foreach (string origColName in originalColumnNames)
                    {
                        if (!string.IsNullOrEmpty(origColName))
                        {
                            otherAttrNames.Add(origColName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one leaf per attribute name to the parent, skipping names already present (ignoring
        /// case). A leaf is checked when its name is in tentativelyCheckedAttrNames, or, when that
        /// list is null, according to its saved registry entry. If any leaf ends up checked, the
        /// parent is checked without cascading.
        /// </summary>
        void populateAttributeNodes(ColumnTreeNode parentNode, IList<string> attrNames, IList<string> tentativelyCheckedAttrNames, IDictionary<string, string> regKeyEntries)
        {
            if (parentNode != null && attrNames != null)
            {
                bool checkedNodesAdded = false;
                foreach (string attrName in attrNames)
                {
                    if (!string.IsNullOrEmpty(attrName))
                    {
                        string attrColumnName = null;
                        // Spaces around "|" separators are removed before the column header is
                        // formed.
                        string cleanedUpAttrName = CorrectPipeSymbol(attrName);
                        // Headers are built as "|" plus the attribute path, unless the cleaned
                        // name is already a transposed header.
                        if (!ThisAddIn.HeaderIsTransposedAttribute(cleanedUpAttrName))
                        {
                            attrColumnName = @"|" + cleanedUpAttrName;
                        }
                        else
                        {
                            attrColumnName = cleanedUpAttrName;
                        }

                        // The column tag uses object type AFValue, so GetImportTypes reports
                        // AFValue for checked attributes.
                        AFCsvColumn attributeColumn = new AFCsvColumn(false, string.Empty, attrColumnName, string.Empty, typeof(AFValue), typeof(object));
                        if (attributeColumn != null)
                        {
                            // Uniqueness is tested against the uncleaned name, which is also the
                            // node Text.
                            bool uniqueName = true;
                            foreach (ColumnTreeNode node in parentNode.Nodes)
                            {
                                if (node != null && node.Text.Equals(attrName, StringComparison.OrdinalIgnoreCase))
                                {
                                    uniqueName = false;
                                    break;
                                }
                            }

                            // Don't add duplicate "child's child" nodes to the list.
                            if (uniqueName)
                            {
                                ColumnTreeNode childNode = new ColumnTreeNode();
                                if (childNode != null)
                                {
                                    bool checkIt = false;
                                    bool expandIt = true;
                                    bool isMovable = true;

                                    // Use the given names if any, otherwise the registry settings.
                                    if (tentativelyCheckedAttrNames != null)
                                    {
                                        // Given names take precedence; for the registry, the
                                        // parent passes null names together with the map of saved
                                        // paths.
                                        checkIt = tentativelyCheckedAttrNames.Contains(attrName, StringComparer.OrdinalIgnoreCase);
                                    }
                                    else if (regKeyEntries != null)
                                    {
                                        string regKeyEntry = null;
                                        // Saved entries restore the check state; a name without an
                                        // entry stays unchecked.
                                        if (regKeyEntries.TryGetValue(attrName, out regKeyEntry))
                                        {
                                            GetColumnInformation(attributeColumn, regKeyEntry, false, true,
                                                out isMovable, out checkIt, out expandIt);
                                        }
                                    }

                                    // Name is the "|" header that SaveColumnInformation saves;
                                    // Text is the attribute path shown to the user.
                                    childNode.Name = attrColumnName;
                                    childNode.Text = attrName;
                                    childNode.Tag = attributeColumn;
                                    // The node is not attached yet, so this raises no check
                                    // events.
                                    childNode.Checked = checkIt;
                                    childNode.IsMovable = isMovable;

                                    parentNode.Nodes.Add(childNode);

                                    if (expandIt)
                                    {
                                        childNode.Expand();
                                    }

                                    if (checkIt)
                                    {
                                        checkedNodesAdded = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // Cascading is off, so checking the parent does not check the unchecked siblings.
                if (checkedNodesAdded)
                {
                    bool prevValue = recursiveSelection;
                    recursiveSelection = false;
                    parentNode.Checked = true;
                    recursiveSelection = prevValue;
                }
            }
        }

        /// <summary>
        /// Whitespace on either side of "|" is removed; null or empty input is returned as is.
        /// </summary>
        string CorrectPipeSymbol(string name)
        {
            if (string.IsNullOrEmpty(name))
                return name;

            // Remove the whitespace around the pipe separators.
            name = SpaceBefore.Replace(name, "|");
            // Runs after SpaceBefore, so "a | b" becomes "a|b".
            name = SpaceAfter.Replace(name, "|");
            return name;
        }

        /// <summary>
        /// Checks or unchecks every checkable top-level node, with children following through
        /// AfterCheck's cascade, then refreshes the label once. For the primary type node,
        /// PreviouslyChecked is set first. On clear, this makes AfterCheck re-check the node
        /// without cascading, so the primary group stays checked while its columns become
        /// unchecked.
        /// </summary>
        void selectDeselectAllColumns(bool selectAll)
        {
            try
            {
                updateColumnCount = false;
                // Only top-level nodes are visited; their children change through cascading.
                foreach (ColumnTreeNode node in desiredColumnsTreeView.Nodes)
                {
                    if (node != null && node.CanCheck)
                    {

                        // Setting PreviouslyChecked to false before unchecking takes AfterCheck's
                        // branch that re-checks the node with cascading off.
                        if (node.IsPrimarySelectedType)
                        {
                            node.PreviouslyChecked = selectAll;
                        }

                        // The required group is excluded by the CanCheck test above, so it stays
                        // checked.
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
        /// Saves the column info in the tree view.  Assumes regkeyname is already the full path...
        /// </summary>
        /// <param name="regKeyName"></param>
        /// <param name="nodes"></param>
        void SaveColumnInformation(string regKeyName, TreeNodeCollection nodes)
        {
            // Writes each persisted node as a numbered subkey in display order and recurses into
            // its children under that subkey. Each entry stores the name, check state and
            // expansion, plus the type or invariant-name data that ArrangeTypes, ArrangeGroups and
            // ArrangeColumns use to match it later. Example: Required at K\1 with columns at K\1\1
            // onwards, then the next group at K\2.
            if ((!string.IsNullOrEmpty(regKeyName)) && (nodes != null))
            {
                bool reqdColumnGroupFound = false;
                // Numbering restarts at 1 on each level and counts only persisted nodes, so
                // skipped extra columns leave no gaps.
                int entryNum = 1;

                foreach (ColumnTreeNode node in nodes)
                {
                    // Extra columns and their group are never written.
                    if ((node != null) && (node.PersistThisNode))
                    {
                        // The required group's entry number is recorded on the parent key; its
                        // label is compared ignoring case, and only the first match counts.
                        if (((!reqdColumnGroupFound) && (string.Equals(node.Text, Resources.LABEL_Required_Columns, StringComparison.OrdinalIgnoreCase))))
                        {
                            UserSettings.SaveRegistryString(regKeyName, NonTranslatable.LABEL_RequiredColumnsIndexRegValue, entryNum.ToString((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture));
                            reqdColumnGroupFound = true;
                        }

                        // Invariant culture keeps entry names as plain digits, which the numeric
                        // sort relies on.
                        string fullChildNodeName = regKeyName + @"\" + entryNum.ToString((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
                        // Name holds the invariant column name, such as the "|" header for
                        // attributes; Text is used only when Name is empty.
                        string invariantName = node.Name;
                        if (string.IsNullOrEmpty(invariantName))
                        {
                            invariantName = node.Text;
                        }

                        UserSettings.SaveRegistryString(fullChildNodeName, NonTranslatable.LABEL_ExcelColumnHeaderNameRegValue, invariantName);
                        // The integer CheckState is saved, not Checked; nodes changed through a
                        // plain TreeNode get their value from AfterCheck.
                        UserSettings.SaveInt(fullChildNodeName, NonTranslatable.LABEL_ExcelColumnHeaderCheckStateRegValue, node.CheckState);
                        UserSettings.SaveBool(fullChildNodeName, NonTranslatable.LABEL_ExcelColumnHeaderWasExpandedRegValue, node.IsExpanded);

                        // Not translated.
                        Type t = node.Tag as Type;
                        // Type groups save their type's short Name, which ArrangeTypes compares
                        // against when restoring.
                        if (t != null)
                        {
                            UserSettings.SaveRegistryString(fullChildNodeName, NonTranslatable.LABEL_ExcelColumnHeaderAFObjectTypeRegValue, t.Name);       // For matching types
                            // Attribute groups are flagged so ArrangeTypes can restore them even
                            // when AFValue is not among the column types; subgroups also record
                            // which half they are.
                            if (node == attrColumnsGroupNode || node == attrColumnsFromTemplateGroupNode || node == attrColumnsNotFromTemplateGroupNode)
                            {
                                UserSettings.SaveBool(fullChildNodeName, NonTranslatable.LABEL_ExcelTransposedAttributesValue, true);

                                if (node == attrColumnsFromTemplateGroupNode)
                                {
                                    UserSettings.SaveBool(fullChildNodeName, NonTranslatable.LABEL_ExcelAttributesFromTemplateRegValue, true);                         // For correlating attributes directly from the AF Element Template hierarchically
                                }
                                else if (node == attrColumnsNotFromTemplateGroupNode)
                                {
                                    UserSettings.SaveBool(fullChildNodeName, NonTranslatable.LABEL_ExcelAttributesNotFromTemplateRegValue, true);
                                }
                            }
                        }
                        else
                        {
                            // Column entries save their object type as the parent type.
                            AFCsvColumn childCol = node.Tag as AFCsvColumn;
                            if (childCol != null)
                            {
                                t = childCol.ObjType;

                                // Error columns sit at the top level, so they also save their type
                                // and invariant name there.
                                if (t == typeof(Exception))
                                {
                                    UserSettings.SaveRegistryString(fullChildNodeName, NonTranslatable.LABEL_ExcelColumnHeaderAFObjectTypeRegValue, t.Name);            // For matching types
                                    UserSettings.SaveRegistryString(fullChildNodeName, NonTranslatable.LABEL_ExcelColumnHeaderInvariantNameRegValue, invariantName);    // For matching types
                                }

                                UserSettings.SaveRegistryString(fullChildNodeName, NonTranslatable.LABEL_ExcelColumnHeaderParentAFObjectTypeRegValue, t.Name);

                                ColumnTreeNode parentNode = node.Parent as ColumnTreeNode;

                                // Attribute leaves are flagged as transposed attributes.
                                if (parentNode != null && (parentNode == attrColumnsGroupNode || parentNode == attrColumnsFromTemplateGroupNode || parentNode == attrColumnsNotFromTemplateGroupNode))
                                {
                                    UserSettings.SaveBool(fullChildNodeName, NonTranslatable.LABEL_ExcelTransposedAttributesValue, true);
                                }
                            }
                            else    // special case for pi points
                            {
                                // PI point groups save their invariant name, which ArrangeGroups
                                // matches on.
                                ColumnGroup groupInfo = node.Tag as ColumnGroup;
                                if (groupInfo != null)
                                {
                                    UserSettings.SaveRegistryString(fullChildNodeName, NonTranslatable.LABEL_ExcelColumnHeaderInvariantNameRegValue, groupInfo.InvariantName);          // Invariant
                                }
                            }
                        }

                        // Save children (required columns have none).
                        SaveColumnInformation(fullChildNodeName, node.Nodes);

                        // Incremented only for written nodes.
                        ++entryNum;
                    }
                }
            }
        }

        /// <summary>
        /// Moves, adds and removes the worksheet header columns to match the selected columns.
        /// </summary>
        void RearrangeColumnsIfNeeded()
        {
            // Makes the active worksheet's header row match the checked columns in tree order. A
            // sheet with headers has matching columns moved into place, missing headers inserted
            // and unwanted columns deleted. An empty sheet gets a fresh header row, plus a
            // selection row when identity or point class columns are present. Screen updating,
            // calculation mode and the cursor are restored in finally.
            bool emptyWorksheet = false;
            // The target order is the depth-first tree order of checked columns, so a user's moves
            // in the tree become worksheet column moves.
            IList<AFCsvColumn> newColumns = GetImportColumnInfo(null);

            if (newColumns != null)
            {
                Worksheet thisWorksheet = Globals.ThisAddIn.ActiveWorksheet;
                if (thisWorksheet != null)
                {
                    // The current setting is saved so the finally block restores it rather than
                    // forcing it on.
                    bool updateScreen = thisWorksheet.Application.ScreenUpdating;
                    thisWorksheet.Application.ScreenUpdating = false;

                    try
                    {
                        // Disable AutoCalculation before changing the columns
                        Globals.ThisAddIn.DisableAutoCalculations();

                        // The wait cursor is cleared in finally even if an Excel call throws.
                        SetWaitCursor(this, true);

                        ImportSettings opt = Globals.ThisAddIn.ImportOpts;

                        // A sheet reported as having no used rows skips the rearranging and goes
                        // straight to writing headers.
                        if (ThisAddIn.GetUsedRowCount(thisWorksheet, 1, 1, ThisAddIn.MaxCol) <= 0)
                        {
                            emptyWorksheet = true;
                        }

                        if (!emptyWorksheet)
                        {
                            // Find the last header column.
                            int colIndex = ThisAddIn.GetLastColumnBeforeBorder(thisWorksheet, 1, 1, 1);
                            // Zero header columns also counts as empty.
                            if (colIndex > 0)
                            {
                                bool changesMade = false;

                                List<string> currentExcelCols = new List<string>();
                                // j is the 1-based target column. Headers are re-read for each
                                // target because earlier moves and inserts shift later columns.
                                for (int j = 1; j <= newColumns.Count; j++)
                                {
                                    AFCsvColumn currentAFCol = newColumns[j - 1];
                                    if (currentAFCol != null)
                                    {
                                        string newHeader = currentAFCol.ToString();
                                        if (!string.IsNullOrEmpty(newHeader))
                                        {
                                            bool searchForCol = false;
                                            currentExcelCols.Clear();

                                            // Only headers up to the last column before the border
                                            // are considered.
                                            colIndex = ThisAddIn.GetLastColumnBeforeBorder(thisWorksheet, 1, 1, 1);
                                            if (colIndex > 0)
                                            {
                                                ThisAddIn.GetCellValues(thisWorksheet, 1, colIndex, currentExcelCols);

                                                int colCount = currentExcelCols.Count;

                                                for (int k = 0; k < colCount; k++)
                                                {
                                                    string excelHeader = currentExcelCols[k];

                                                    // Deal with the "selected" variant.
                                                    if (string.Equals(excelHeader, newHeader, StringComparison.OrdinalIgnoreCase) || (ThisAddIn.StringIsVariantOfSelectedX(excelHeader) && ThisAddIn.StringIsVariantOfSelectedX(newHeader)))
                                                    {
                                                        // Two "Selected" variants match each other even when
                                                        // spelled differently.
                                                        searchForCol = true;

                                                        // This column is in the right spot.
                                                        if (k == j - 1)
                                                        {
                                                            break;
                                                        }

                                                        // Matching is by header text: the first matching
                                                        // column wins, and if it already sits at j the loop
                                                        // stops.
                                                        Range rgCopyFrom = thisWorksheet.Cells[1, (k + 1)].EntireColumn;
                                                        if (rgCopyFrom == null)
                                                        {
                                                            break;
                                                        }
                                                        rgCopyFrom.Copy(Type.Missing);

                                                        Range rgCopyTo = thisWorksheet.Cells[1, j].EntireColumn;
                                                        if (rgCopyTo == null)
                                                        {
                                                            break;
                                                        }
                                                        // Inserting at j shifts the existing columns right;
                                                        // the copied column is then pasted into the new
                                                        // blank column and the source column deleted.
                                                        rgCopyTo.Insert(XlInsertShiftDirection.xlShiftToRight, Type.Missing);

                                                        rgCopyTo = thisWorksheet.Cells[1, j].EntireColumn;
                                                        // Example: headers [Name, X, Desc] with target
                                                        // [Name, Desc, Tag] move Desc from column 3 to
                                                        // column 2, giving [Name, Desc, X].
                                                        rgCopyTo.PasteSpecial(XlPasteType.xlPasteAll, XlPasteSpecialOperation.xlPasteSpecialOperationNone, Type.Missing, Type.Missing);
                                                        // The source Range object refers to the column the
                                                        // copy came from, which is then deleted.
                                                        rgCopyFrom.Delete(Type.Missing);

                                                        rgCopyFrom = null;
                                                        rgCopyTo = null;

                                                        changesMade = true;
                                                        break;
                                                    }
                                                }
                                            }
                                            // A header found nowhere gets a new column at j,
                                            // unhighlighted, with the header row bolded.
                                            if (!searchForCol)
                                            {
                                                // Just add a column.
                                                thisWorksheet.Columns[j].Insert(Type.Missing, Type.Missing);
                                                // Continuing the example, Tag is inserted at column
                                                // 3, giving [Name, Desc, Tag, X].
                                                thisWorksheet.Cells[1, j].Value = newHeader;

                                                // Don't highlight extra columns; bold the header row.
                                                thisWorksheet.Cells[1, j].EntireColumn.Interior.Pattern = XlPattern.xlPatternNone;
                                                thisWorksheet.Cells[1, j].EntireRow.Font.Bold = true;

                                                changesMade = true;
                                            }
                                        }
                                    }
                                }

                                // See what has happened and make sure we clean up any extra columns left in...
                                int finalTotalColCount = newColumns.Count;
                                // Every wanted header now sits in columns 1..n, so anything to the
                                // right is unwanted and is deleted; in the example that is X in
                                // column 4.
                                colIndex = ThisAddIn.GetLastColumnBeforeBorder(thisWorksheet, 1, 1, 1);
                                if (colIndex > finalTotalColCount)
                                {
                                    Range theRange = ThisAddIn.GetCellRange(thisWorksheet, 1, (finalTotalColCount + 1), 1, colIndex).EntireColumn;
                                    if (theRange != null)
                                    {
                                        theRange.Delete(Type.Missing);
                                    }
                                }

                                // Selecting A1 happens only when something changed.
                                if (changesMade)
                                {
                                    thisWorksheet.Cells[1, 1].Select();
                                }
                            }
                            else
                            {
                                // A sheet with used rows but no header columns is treated like an
                                // empty one.
                                emptyWorksheet = true;
                            }
                        }

                        // Handle this case separately.
                        if (emptyWorksheet)
                        {
                            // The headers go in row 1, which is bolded.
                            int rowIndex = 1;

                            Range thisCell = thisWorksheet.Cells[rowIndex, 1];
                            if (thisCell != null)
                            {
                                thisCell.EntireRow.Font.Bold = true;
                            }

                            // PI point sheets also track the point class column so the selection
                            // row can name the subtype.
                            AFIdentity activeID = GetSelectedIdentity() != null ? GetSelectedIdentity().Identity : AFIdentity.None;

                            string objectIdentity = NonTranslatable.COL_HDG_Identity;

                            // 1-based positions of the identity column and the point class column,
                            // or -1 when absent.
                            int found1 = -1;
                            int found2 = -1;

                            int i = 1;
                            for (; i <= newColumns.Count; i++)
                            {
                                AFCsvColumn theCol = newColumns[i - 1];
                                if (theCol != null)
                                {
                                    // Add the headings to the worksheet.
                                    string colName = theCol.ToString();
                                    if (!string.IsNullOrEmpty(colName))
                                    {
                                        if (string.Compare(colName, objectIdentity, StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            found1 = i;
                                        }

                                        if (activeID == AFIdentity.PIPoint && string.Compare(colName, @"ptclassname", StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            found2 = i;
                                        }

                                        // i ends one past the last header and marks where clearing
                                        // starts.
                                        thisWorksheet.Cells[rowIndex, i] = colName;
                                    }
                                }
                            }

                            // With ColumnsToClear = n, the n cells from column i onward are
                            // cleared; the check keeps count from falling below i.
                            int count = i + (ThisAddIn.ColumnsToClear - 1);
                            if (count < i)
                            {
                                count = i;
                            }

                            // Clear the cells after the headings.
                            Range theRange = thisWorksheet.Range[(object)thisWorksheet.Cells[rowIndex, i], (object)thisWorksheet.Cells[rowIndex, count]];
                            // Old fill patterns and contents after the new headers are removed.
                            if (theRange != null)
                            {
                                theRange.Interior.Pattern = XlPattern.xlPatternNone;
                                theRange.Clear();
                            }

                            // A selection row is written only when the headers contain the
                            // identity column or, for PI points, the point class column.
                            if (found1 > 0 || found2 > 0)
                            {
                                ++rowIndex;

                                Range theRange2 = thisWorksheet.Range[(object)thisWorksheet.Cells[rowIndex, 1], (object)thisWorksheet.Cells[rowIndex, count]];
                                if (theRange2 != null)
                                {
                                    theRange2.Interior.Pattern = XlPattern.xlPatternNone;
                                    theRange2.Clear();
                                }

                                // Row 2 is cleared first, then column 1 gets the selection
                                // indicator.
                                thisWorksheet.Cells[rowIndex, 1] = NonTranslatable.LABEL_SelectionIndicator;
                                
                                if (found1 > 0)
                                {
                                    // For case purposes only.
                                    StringBuilder modifiedObjIdentity = new StringBuilder(GetSelectedIdentityString());
                                    // The identity string without its spaces goes under the
                                    // identity column.
                                    modifiedObjIdentity.Replace(NonTranslatable.TEXT_Space, "");

                                    thisWorksheet.Cells[rowIndex, found1] = modifiedObjIdentity.ToString();
                                }

                                if (found2 > 0)
                                {
                                    // The subtype goes under the point class column;
                                    // ClearSubTypeInfo leaves it empty for PI points.
                                    thisWorksheet.Cells[rowIndex, found2] = selectedSubType;
                                }
                            }
                        }

                        // With no import options, columns are auto-fitted too.
                        if (opt == null || (opt != null && opt.AutoExpandColumns))
                        {
                            thisWorksheet.Cells.EntireColumn.AutoFit();
                        }
                    }
                    finally
                    {
                        // Screen updating is restored to the value saved before the changes.
                        thisWorksheet.Application.ScreenUpdating = updateScreen;
                        
                        // Enable AutoCalculation
                        Globals.ThisAddIn.RestoreCalculationMode();

                        SetWaitCursor(this, false);
                    }
                }
            }
        }

        // We are still trying to match point classes that are not common and don't want
        // attributes duplicated.
        void SaveCommonPtAttrColumn(string columnName, ref AFCsvColumns sourceColl, ref ColumnGroup destGroup)
        {
            // Moves the named column from the Base list into the group, matching by name through
            // the collection's indexer; a name the server does not define is ignored. Because
            // matched columns leave sourceColl, what remains afterwards is exactly the unmapped
            // Base columns that CreateColumnGroups merges into General.
            if (!string.IsNullOrEmpty(columnName))
            {
                if (commonPtAttrNames == null)
                {
                    commonPtAttrNames = new List<string>();
                }

                if (!commonPtAttrNames.Contains(columnName, StringComparer.OrdinalIgnoreCase))
                {
                    commonPtAttrNames.Add(columnName);
                }

                if (sourceColl != null && destGroup != null)
                {
                    // The indexer is expected to yield null for an unknown name, which the next
                    // line checks.
                    AFCsvColumn theCol = sourceColl[columnName];
                    if (theCol != null)
                    {
                        destGroup.AddColumn(theCol);
                        // Removal is what keeps the column out of the leftover General merge.
                        sourceColl.Remove(theCol);
                    }
                }
            }
        }

        #endregion

        #region Window Resizing
        /// <summary>
        /// Re-lays out the controls once after localisation or a resize. It spaces the bottom-left
        /// buttons when translated text makes them overlap, stretches both combos to the dialog
        /// edge, aligns the tree and description box with the Clear All button, and keeps the Add
        /// Attribute Columns button within the tree's width. AutoLayoutChildren is cleared at the
        /// end so the layout runs again only after OnSizeChanged sets it.
        /// </summary>
        protected override void AdjustTheControlsForLocalization()
        {
            base.AdjustTheControlsForLocalization();

            // Does nothing until OnSizeChanged or the base class asks for another layout.
            if (!AutoLayoutChildren)
                return;

            try
            {
                SuspendLayout();

                // Only these three buttons are checked for overlap.
                Control[] buttons = new Control[]
                {
                    clearAllBtn, selectAllBtn, AddAttributeColsBtn
                };

                // Buttons are respaced only when they overlap.
                if (DrawingHelper.OverlappingHorizontalControlsExist(buttons))
                {
                    DrawingHelper.LayoutControlsHorizontal(buttons, -1, true);
                }

                // objectTypeComboBox, subTypeComboBox
                System.Drawing.Point dynamicLoc = new System.Drawing.Point((objectTypeLabel.Location.X + objectTypeLabel.Width + marginToLabel), objectTypeComboBox.Location.Y);
                // Example: a label at X 12 with width 80 puts the combo at 12 + 80 + 9 = 101.
                objectTypeComboBox.Location = dynamicLoc;
                // Continuing the example, in a 500-pixel dialog the combo is 500 − 29 − 101 = 370
                // wide.
                objectTypeComboBox.Width = this.Width - marginToDialogEdge - dynamicLoc.X;

                dynamicLoc.Y = subTypeComboBox.Location.Y;
                // The template combo shares the identity combo's left edge and width, keeping its
                // own vertical position.
                subTypeComboBox.Location = dynamicLoc;
                subTypeComboBox.Width = objectTypeComboBox.Width;

                // desiredColumnsTreeView, MoveSelectionUpBtn, MoveSelectionDownBtn

                dynamicLoc.X = clearAllBtn.Location.X;
                // The tree's left edge is aligned with the Clear All button.
                dynamicLoc.Y = desiredColumnsTreeView.Location.Y;
                desiredColumnsTreeView.Location = dynamicLoc;

                // The tree stops marginToButtonEdges short of the arrow buttons.
                desiredColumnsTreeView.Width = MoveSelectionUpBtn.Location.X - marginToButtonEdges - dynamicLoc.X;

                // selectedColDescTextBox, OK button, Cancel Button
                
                dynamicLoc.Y = selectedColDescTextBox.Location.Y;
                // The description box uses the same left edge as the tree.
                selectedColDescTextBox.Location = dynamicLoc;
                selectedColDescTextBox.Width = this.Width - marginToDialogEdge - dynamicLoc.X;
                // Its height reaches down to marginToButtonTops above the OK button.
                selectedColDescTextBox.Height = colSelectOKBtn.Location.Y - marginToButtonTops - selectedColDescTextBox.Location.Y;

                // The attribute button is first pulled left so it ends at the tree's right edge.
                if (AddAttributeColsBtn.Right > desiredColumnsTreeView.Right)
                {
                    AddAttributeColsBtn.Left = desiredColumnsTreeView.Right - AddAttributeColsBtn.Width;
                }

                // It is then pushed right so it never overlaps Select All; this check comes last,
                // so it wins.
                if (AddAttributeColsBtn.Left < selectAllBtn.Right + selectAllBtn.Margin.Right)
                {
                    AddAttributeColsBtn.Left = selectAllBtn.Right + selectAllBtn.Margin.Right;
                }

                // Cleared only on success; after a swallowed exception the next call tries again.
                AutoLayoutChildren = false;
            }
            catch (Exception)
            {
                // Nothing to do, but make sure we call ResumeLayout!
            }
            finally
            {
                // ResumeLayout runs whether or not an exception was swallowed, pairing the
                // SuspendLayout above.
                ResumeLayout();
            }
        }

        /// <summary>
        /// Re-enables the one-shot layout so the next AdjustTheControlsForLocalization call lays
        /// the controls out for the new size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Revive the auto-magic layout.
            AutoLayoutChildren = true;
            // The flag is set before the base handler runs.
            base.OnSizeChanged(e);
        }

        protected override void ExecutePostProcessEvent()
        {
            base.ExecutePostProcessEvent();
        }
        #endregion

        #region Designer
        /// <summary>
        /// Releases the designer's component container, which owns the tooltip, then the form's own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and wires the controls from the form's resources. The tree has check boxes and
        /// the BeforeCheck, AfterCheck and AfterSelect handlers, and both combos keep insertion
        /// order and notify through SelectedIndexChanged. OK and Cancel carry dialog results and
        /// serve as the form's accept and cancel buttons, so OK closes the dialog after
        /// colSelectOKBtn_Click runs.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnSelectionDlg));
            colSelectCancelBtn = new System.Windows.Forms.Button();
            colSelectOKBtn = new System.Windows.Forms.Button();
            objectTypeComboBox = new AFComboBox();
            objectTypeLabel = new System.Windows.Forms.Label();
            clearAllBtn = new System.Windows.Forms.Button();
            selectedColDescTextBox = new System.Windows.Forms.TextBox();
            colDescriptionLabel = new System.Windows.Forms.Label();
            desiredColumnsTreeView = new System.Windows.Forms.TreeView();
            MoveSelectionDownBtn = new System.Windows.Forms.Button();
            MoveSelectionUpBtn = new System.Windows.Forms.Button();
            AddAttributeColsBtn = new System.Windows.Forms.Button();
            selectAllBtn = new System.Windows.Forms.Button();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            ResetBtn = new System.Windows.Forms.Button();
            subTypeComboBox = new AFComboBox();
            numColsSelectedLabel = new System.Windows.Forms.Label();
            subTypeLabel = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // colSelectCancelBtn
            // 
            resources.ApplyResources(colSelectCancelBtn, "colSelectCancelBtn");
            colSelectCancelBtn.DialogResult = DialogResult.Cancel;
            colSelectCancelBtn.Name = "colSelectCancelBtn";
            colSelectCancelBtn.UseVisualStyleBackColor = true;
            // 
            // colSelectOKBtn
            // 
            resources.ApplyResources(colSelectOKBtn, "colSelectOKBtn");
            colSelectOKBtn.DialogResult = DialogResult.OK;
            colSelectOKBtn.Name = "colSelectOKBtn";
            colSelectOKBtn.UseVisualStyleBackColor = true;
            colSelectOKBtn.Click += new EventHandler(colSelectOKBtn_Click);
            // 
            // objectTypeComboBox
            // 
            resources.ApplyResources(objectTypeComboBox, "objectTypeComboBox");
            objectTypeComboBox.DropDownHeight = 1200;
            objectTypeComboBox.FormattingEnabled = true;
            objectTypeComboBox.Name = "objectTypeComboBox";
            objectTypeComboBox.Sorted = false;
            toolTip1.SetToolTip(objectTypeComboBox, resources.GetString("objectTypeComboBox.ToolTip"));
            objectTypeComboBox.SelectedIndexChanged += new EventHandler(objectTypeComboBox_SelectedIndexChanged);
            // 
            // objectTypeLabel
            // 
            resources.ApplyResources(objectTypeLabel, "objectTypeLabel");
            objectTypeLabel.Name = "objectTypeLabel";
            // 
            // clearAllBtn
            // 
            resources.ApplyResources(clearAllBtn, "clearAllBtn");
            clearAllBtn.Name = "clearAllBtn";
            toolTip1.SetToolTip(clearAllBtn, resources.GetString("clearAllBtn.ToolTip"));
            clearAllBtn.UseVisualStyleBackColor = true;
            clearAllBtn.Click += new EventHandler(clearAllBtn_Click);
            // 
            // selectedColDescTextBox
            // 
            resources.ApplyResources(selectedColDescTextBox, "selectedColDescTextBox");
            selectedColDescTextBox.Name = "selectedColDescTextBox";
            selectedColDescTextBox.ReadOnly = true;
            // 
            // colDescriptionLabel
            // 
            resources.ApplyResources(colDescriptionLabel, "colDescriptionLabel");
            colDescriptionLabel.Name = "colDescriptionLabel";
            // 
            // desiredColumnsTreeView
            // 
            resources.ApplyResources(desiredColumnsTreeView, "desiredColumnsTreeView");
            desiredColumnsTreeView.CheckBoxes = true;
            desiredColumnsTreeView.HideSelection = false;
            desiredColumnsTreeView.Name = "desiredColumnsTreeView";
            desiredColumnsTreeView.BeforeCheck += new TreeViewCancelEventHandler(desiredColumnsTreeView_BeforeCheck);
            desiredColumnsTreeView.AfterCheck += new TreeViewEventHandler(desiredColumnsTreeView_AfterCheck);
            desiredColumnsTreeView.AfterSelect += new TreeViewEventHandler(desiredColumnsTreeView_AfterSelect);
            // 
            // MoveSelectionDownBtn
            // 
            resources.ApplyResources(MoveSelectionDownBtn, "MoveSelectionDownBtn");
            MoveSelectionDownBtn.Name = "MoveSelectionDownBtn";
            toolTip1.SetToolTip(MoveSelectionDownBtn, resources.GetString("MoveSelectionDownBtn.ToolTip"));
            MoveSelectionDownBtn.UseVisualStyleBackColor = true;
            MoveSelectionDownBtn.Click += new EventHandler(MoveSelectionDownBtn_Click);
            // 
            // MoveSelectionUpBtn
            // 
            resources.ApplyResources(MoveSelectionUpBtn, "MoveSelectionUpBtn");
            MoveSelectionUpBtn.Name = "MoveSelectionUpBtn";
            toolTip1.SetToolTip(MoveSelectionUpBtn, resources.GetString("MoveSelectionUpBtn.ToolTip"));
            MoveSelectionUpBtn.UseVisualStyleBackColor = true;
            MoveSelectionUpBtn.Click += new EventHandler(MoveSelectionUpBtn_Click);
            // 
            // AddAttributeColsBtn
            // 
            resources.ApplyResources(AddAttributeColsBtn, "AddAttributeColsBtn");
            AddAttributeColsBtn.Name = "AddAttributeColsBtn";
            toolTip1.SetToolTip(AddAttributeColsBtn, resources.GetString("AddAttributeColsBtn.ToolTip"));
            AddAttributeColsBtn.UseVisualStyleBackColor = true;
            AddAttributeColsBtn.Click += new EventHandler(AddAttributeColsBtn_Click);
            // 
            // selectAllBtn
            // 
            resources.ApplyResources(selectAllBtn, "selectAllBtn");
            selectAllBtn.Name = "selectAllBtn";
            toolTip1.SetToolTip(selectAllBtn, resources.GetString("selectAllBtn.ToolTip"));
            selectAllBtn.UseVisualStyleBackColor = true;
            selectAllBtn.Click += new EventHandler(selectAllBtn_Click);
            // 
            // toolTip1
            // 
            toolTip1.AutoPopDelay = 10000;
            toolTip1.InitialDelay = 500;
            toolTip1.ReshowDelay = 100;
            // 
            // ResetBtn
            // 
            resources.ApplyResources(ResetBtn, "ResetBtn");
            ResetBtn.Name = "ResetBtn";
            toolTip1.SetToolTip(ResetBtn, resources.GetString("ResetBtn.ToolTip"));
            ResetBtn.UseVisualStyleBackColor = true;
            ResetBtn.Click += new EventHandler(ResetBtn_Click);
            // 
            // subTypeComboBox
            // 
            resources.ApplyResources(subTypeComboBox, "subTypeComboBox");
            subTypeComboBox.DropDownHeight = 1200;
            subTypeComboBox.FormattingEnabled = true;
            subTypeComboBox.Name = "subTypeComboBox";
            subTypeComboBox.Sorted = false;
            toolTip1.SetToolTip(subTypeComboBox, resources.GetString("subTypeComboBox.ToolTip"));
            subTypeComboBox.SelectedIndexChanged += new EventHandler(subTypeComboBox_SelectedIndexChanged);
            // 
            // numColsSelectedLabel
            // 
            resources.ApplyResources(numColsSelectedLabel, "numColsSelectedLabel");
            numColsSelectedLabel.Name = "numColsSelectedLabel";
            // 
            // subTypeLabel
            // 
            resources.ApplyResources(subTypeLabel, "subTypeLabel");
            subTypeLabel.Name = "subTypeLabel";
            // 
            // ColumnSelectionDlg
            // 
            AcceptButton = colSelectOKBtn;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = colSelectCancelBtn;
            Controls.Add(subTypeComboBox);
            Controls.Add(subTypeLabel);
            Controls.Add(ResetBtn);
            Controls.Add(numColsSelectedLabel);
            Controls.Add(selectAllBtn);
            Controls.Add(AddAttributeColsBtn);
            Controls.Add(MoveSelectionDownBtn);
            Controls.Add(MoveSelectionUpBtn);
            Controls.Add(desiredColumnsTreeView);
            Controls.Add(colDescriptionLabel);
            Controls.Add(selectedColDescTextBox);
            Controls.Add(clearAllBtn);
            Controls.Add(objectTypeLabel);
            Controls.Add(objectTypeComboBox);
            Controls.Add(colSelectOKBtn);
            Controls.Add(colSelectCancelBtn);
            DoubleBuffered = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ColumnSelectionDlg";
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
