/*
 * Implements a Windows Forms search control whose free-text query box checks its own syntax and
 * offers copy, paste and autocomplete for search commands. The constructor wires the embedded
 * simple search input to handlers here and adds Copy and Search Copy/Paste items to the rich text
 * box's context menu. Each text change re-colours the text, marking repeated, excess or malformed
 * commands in red, and clears the transient root on the cached event frame and element criteria.
 * Copy writes a query to the clipboard: for event frames and elements it is rebuilt from the
 * current criteria, otherwise it is the raw text. Paste passes clipboard text to SetQuery, and
 * subscribers to the copy and paste events can take over either action by setting Handled.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI.Properties;

namespace OSIsoft.AF.UI
{
    public partial class AFAdvancedSearchCtrl : AFBaseUserControl, ICriteriaPanel
    {
        #region Fields

        internal const string ksSpace = " ";
        /// <summary>
        /// Character form of ksSpace.
        /// </summary>
        private const char kcSpace = ' ';
        /// <summary>
        /// Layout constants in pixels; mTextBoxDefaultWidth and mTextBoxDefaultHeight are instance
        /// fields that start from the same values.
        /// </summary>
        private const int kButtonSpacing = 2;
        private const int kTextBoxDefaultHeight = 22;
        private const int kTextBoxDefaultWidth = 100;
        private const int kTextBoxTagSearchWidth = 175;
        private bool mDisplayExpandedMode;
        private bool mAllowUserToSelectSearchIdentity;
        private bool mRelayOutControls;
        private bool mSearchByAttribute;
        private Size mInitialMinimumSize;
        private Size mLastFullSize;
        private PISystem mPISystem;
        private AFDatabase mDatabase;
        /// <summary>
        /// The search identity (event frame, element or PI point) that decides how copy,
        /// autocomplete and syntax checking behave.
        /// </summary>
        private AFIdentity mExpandedModeAFIdentity;
        private AFComboBox mSearchIdentityComboBox;
        private AFDropDownButtonCtrl mSearchIdentityDropDownButton;
        private AFDropDownButtons mAFDropDownButtons;
        private ContextMenuStrip mContextMenuStripElementTemplates;
        private ContextMenuStrip mContextMenuStripEventFrames;
        private ContextMenuStrip mContextMenuStripElements;
        private ContextMenuStrip mContextMenuStripElementsByAttribute;
        private ContextMenuStrip mContextMenuStripPIPoints;
        private List<AFIdentity> mSupportedAFIdentities;
        /// <summary>
        /// Set by the syntax check when a template command is repeated; CheckAttributeValueQuery
        /// reads it to build attribute value examples.
        /// </summary>
        private AFElementTemplate mLastElementTemplateSelected;
        private AFEventFrameCriteria mEventFrameCriteria;
        private AFElementCriteria mElementCriteria;
        private Dictionary<string, object> mInitialValues;
        private static List<string> mSupportedCommands;
        /// <summary>
        /// MergeIndex given to the Search Copy context menu item, next to 46 and 47 for the
        /// standard Copy and Paste items.
        /// </summary>
        private const int kSearchCopyIndex = 302;
        private const int kSearchPasteIndex = 303;
        /// <summary>
        /// Font height captured in the constructor; it stays 0 if Font was null then.
        /// </summary>
        private int mInitialFontHeight;
        private bool doDescriptionSearch;
        private const string ksEquals = "=";
        private const string ksNotEquals = "<>";
        /// <summary>
        /// Set on the first WM_PAINT in WndProc and not reset by the code here.
        /// </summary>
        private bool mFirstPaintCompleted;
        /// <summary>
        /// Colour that RestoreNonErrorHighlight gives the whole text before new errors are marked
        /// red.
        /// </summary>
        private Color mOriginalSelectionColor;
        private static Dictionary<string, string> mCommandMapping;
        private static Dictionary<string, string> mKeywordMapping;
        private static Dictionary<string, SupportedKeyword> mKeywordToEnumMapping;
        private static Dictionary<string, string> mKeywordToPropertyMap;
        private static Dictionary<string, string> mPropertyToKeywordMap;
        private static Dictionary<string, string> mPluralToSingular;
        private static Dictionary<string, object> mPropertiesToShowOnlyNonDefaults;
        private const string kMaximumQueryCount = "MaximumQueryCount";
        private const string kMinimumDurationQueryString = "MinimumDurationQueryString";
        private const string kMaximumDurationQueryString = "MaximumDurationQueryString";
        private const string kSearchFullHierarchy = "SearchFullHierarchy";
        private static HashSet<string> mPropertiesToIgnore;
        private static HashSet<string> mTransferPropertiesToIgnore;
        private const string kAFStartTimeString = "AFStartTimeString";
        private const string kCommandSeparator = " ";
        private const string kSearchField = "Search";
        private static OrderedDictionary mBaseSearchOrder;
        private static OrderedDictionary mTransferOrder;
        private static OrderedDictionary mEventFrameOrder;
        private static OrderedDictionary mAttributeOrder;
        private static OrderedDictionary mPIPointOrder;
        private static OrderedDictionary mElementOrder;
        private const string kElementName = "ElementName";
        private bool mHideOpenCloseButton;
        private static HashSet<string> mIgnoreOnUseEventFrameSearchType;
        private static HashSet<string> mIgnoreOnNonUseEventFrameSearchType;
        private static HashSet<string> mIgnorePIPointProperties;
        private static HashSet<string> mIgnoreElementProperties;
        private static HashSet<string> mIgnoreAttributeProperties;
        private static HashSet<string> mIgnoreTransferProperties;
        private const string kCommandStart = "AS_SN_";
        private static HashSet<string> mIgnoreResource;
        private const string kNameFilter = "NameFilter";
        private static Dictionary<string, string> mEventFramePropertyNameToResource;
        private static Dictionary<string, string> mElementPropertyNameToResource;
        /// <summary>
        /// The syntax check allows three attribute value queries; the fourth and later ones are
        /// highlighted as errors.
        /// </summary>
        private const int kMaxAttributeValueQueries = 3;
        /// <summary>
        /// Duration, severity and date commands may each appear twice; the third occurrence of the
        /// same command verb is highlighted.
        /// </summary>
        private const int kMaxDurationQueries = 2;
        private const int kMaxSeverityQueries = 2;
        private const int kMaxDateQueries = 2;
        private static HashSet<string> mSkipEventFrameCriteriaProperties;
        private static HashSet<string> mSkipElementCriteriaProperties;
        private string mSearchQuery;
        private HashSet<string> mIgnoreProperties;
        private List<SupportedKeyword> mSearchQueryIgnoreKeywords;
        private const string kMatchAll = "*";
        private const string kEscapedEscapesSubstitution = "[ESCAPED_ESCAPE]";
        private const string kEscapedAsteriskSubstitution = "[ESCAPED_ASTERISK]";
        private const string kEscapedCommandActionSubstitution = "[ESCAPED_COMMAND_ACTION]";
        private const string kTheEscape = "\\";
        private const string kEscapedEscapes = "\\\\";
        private const string kEscapedAsterisk = "\\*";
        private static HashSet<string> mTagMasks;
        private static HashSet<string> mPointTypes;
        private static HashSet<string> mDescriptors;
        private bool mDataTypeAnyRemoved;
        private PIServer mPIServer;
        private string mSearchLabel;
        private const string multipleValueQueryCommand = "ValueQueryString";
        private const string lastFullSearchStringCommand = "LastFullSearchString";
        private static Dictionary<string, object> mDefaultEventFrameCriteria;
        private static Dictionary<string, object> mDefaultElementCriteria;
        private const char kQuote1 = '"';
        private const char kQuote2 = '\'';
        private const int kValueSearchWidth = 250;
        private const int kDurationQueryWidth = 200;
        private bool mCallCriteriaVisibilityChanged;
        /// <summary>
        /// Saved and restored by HandleSearchPaste around a paste, so a nested paste leaves the
        /// outer value in place.
        /// </summary>
        private bool mSettingSearchQuery;
        private AFAttributeTemplate mLastAttributeTemplateSelected;
        private HashSet<AFDropDownButtonCtrl> removedControls;
        public bool? mIncludeDescriptionInSearch;
        private static StringList mPIServerAutoCompleteList;
        private bool mPIPointInitialized;
        private bool mElementInitialized;
        private bool mEventFrameInitialized;
        private AFDropDownButtonCtrl mAttributeTemplateCtrl;
        private bool mSuspendDropDownRelayout;
        private BorderStyle mOriginalBorderStyle;
        private bool mShowErrorBorder;
        private bool mFirstParentPaintCompleted;
        private bool mSearchModeHandledExternally;
        private bool mInitialize;
        private bool mCollapseExpansion;
        private bool mOnLoadCompleted;
        private bool mPreloadComplete;
        private bool mPreloadingCriteria;
        private StringList mVisibleCriteria;
        private bool mDelayPreloadUntilForced;
        private List<PIServer> mPIServerList;
        private StringList mEventFrameAutoCompleteList;
        private StringList mElementAutoCompleteList;
        private ICriteriaPanel mCriteriaPanel;
        private HashSet<Control> mPanelControls;

        #endregion

    	#region Constructors
    	/// <summary>
        /// Creates a new <see cref="AFAdvancedSearchCtrl"/>
        /// </summary>
        public AFAdvancedSearchCtrl()
        {
            // Must run first: the lines below use afSimpleSearchInputCtrl, contextMenuStrip and
            // btnAddSearchCriteria, which it creates.
            InitializeComponent();

            // This control takes care of its own tooltips
            afSimpleSearchInputCtrl.ShowOpenCloseButton = true;
            afSimpleSearchInputCtrl.DontDisplayToolTip = true;

            // Keeps the designer's minimum size before anything else can change it.
            InitialMinimumSize = this.MinimumSize;
            AddToolStripMenuItems();
            BuildSupportedCommands();

            // Subscribes the handlers for Enter, include-children, search column and text search
            // option changes on the embedded input.
            afSimpleSearchInputCtrl.EnterKeyPressed +=
                new AFSimpleSearchInputCtrl.EnterKeyPressedEventHandler(afSimpleSearchInputCtrl_EnterKeyPressed);

            afSimpleSearchInputCtrl.IncludeChildrenChangedEvent +=
                new AFSimpleSearchInputCtrl.IncludeChildrenChangedEventHandler(afSimpleSearchInputCtrl_IncludeChildrenChangedEvent);

            afSimpleSearchInputCtrl.SearchColumnChangedEvent +=
                new AFSimpleSearchInputCtrl.SearchColumnChangedEventHandler(afSimpleSearchInputCtrl_SearchColumnChangedEvent);

            afSimpleSearchInputCtrl.AFTextSearchOptionChanged +=
                new AFSimpleSearchInputCtrl.AFTextSearchOptionChangedEventHandler(afSimpleSearchInputCtrl_AFTextSearchOptionChanged);

            // Every text change runs the syntax check and re-colouring in
            // afSimpleSearchInputCtrl_TextChanged.
            afSimpleSearchInputCtrl.TextChanged += new EventHandler(afSimpleSearchInputCtrl_TextChanged);
            // Lets GetCommandExample replace the string the input is about to autocomplete.
            afSimpleSearchInputCtrl.AutoCompleteChanging += new EventHandler<AutoCompleteChangingArgs>(afSimpleSearchInputCtrl_AutoCompleteChanging);

            // Only the first character of the command action separator is registered, so typing
            // that character triggers autocompletion.
            HashSet<char> acList = new HashSet<char>();
            acList.Add(AFCommandAction.CommandActionSeparator[0]);
            afSimpleSearchInputCtrl.SetAutoCompletionCharacters(acList);

            // Without a font the stored height keeps its default of 0.
            if (this.Font != null)
            {
                this.mInitialFontHeight = this.Font.Height;
            }

            btnAddSearchCriteria.BeforeMenuShown += new EventHandler<EventArgs>(btnAddSearchCriteria_BeforeMenuShown);

            // Support for Copy/Paste
            RichTextBox rtb = afSimpleSearchInputCtrl.RichTextBox;
            // Without a rich text box, no copy/paste items are added and the context menu is not
            // attached.
            if (rtb != null)
            {
                // adding copy support
                ToolStripMenuItem tsmiSearchItem;
                // Each item is added by text and tagged with a MergeIndex; the null check skips
                // tagging if Add returns something other than a ToolStripMenuItem.
                tsmiSearchItem = contextMenuStrip.Items.Add(AFMenu.GetMenuText(AFMenu.MenuCommand.Copy, false)) as ToolStripMenuItem;
                if (tsmiSearchItem != null) { tsmiSearchItem.MergeIndex = 46; }

                tsmiSearchItem = contextMenuStrip.Items.Add(Resources.MENU_SearchCopy) as ToolStripMenuItem;
                if (tsmiSearchItem != null) { tsmiSearchItem.MergeIndex = kSearchCopyIndex; }

                // Adding paste support
                tsmiSearchItem = contextMenuStrip.Items.Add(AFMenu.GetMenuText(AFMenu.MenuCommand.Paste, false)) as ToolStripMenuItem;
                if (tsmiSearchItem != null) { tsmiSearchItem.MergeIndex = 47; }

                tsmiSearchItem = contextMenuStrip.Items.Add(Resources.MENU_SearchPaste) as ToolStripMenuItem;
                if (tsmiSearchItem != null) { tsmiSearchItem.MergeIndex = kSearchPasteIndex; }

                // Assigning the strip replaces any context menu the rich text box had.
                rtb.ContextMenuStrip = contextMenuStrip;
            }
        }

        /// <summary>
        /// Raised before the control copies the search; a handler that sets Handled stops the
        /// default clipboard copy.
        /// </summary>
        public event EventHandler<SearchMenuEventArgs> SearchCopyRequested;
        /// <summary>
        /// Exceptions thrown by subscribers are swallowed, so a failing handler cannot break key or
        /// menu handling.
        /// </summary>
        protected virtual void OnSearchCopyRequested(SearchMenuEventArgs e)
        {
            try
            {
                if (SearchCopyRequested != null)
                {
                    SearchCopyRequested(this, e);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Raised before a paste; setting Handled stops the control reading the clipboard.
        /// </summary>
        public event EventHandler<SearchMenuEventArgs> SearchPasteRequested;
        protected virtual void OnSearchPasteRequested(SearchMenuEventArgs e)
        {
            try
            {
                if (SearchPasteRequested != null)
                {
                    SearchPasteRequested(this, e);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Null or empty text is ignored; any exception from SetQuery is swallowed, leaving the
        /// control as SetQuery left it.
        /// </summary>
        private void PasteSearch(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;

            try
            {
                SetQuery(text);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts from the raw text; for event frames and elements it is replaced by a query
        /// rebuilt from the current criteria, so the copy is the criteria's canonical text rather
        /// than what was typed.
        /// </summary>
        private string CopyCurrentSearch()
        {
            string searchText = this.afSimpleSearchInputCtrl.Text;
            switch (ExpandedModeAFIdentity)
            {
                case AFIdentity.EventFrame:
                    searchText = GetEventFrameQuery();
                    break;
                case AFIdentity.Element:
                    searchText = GetElementQuery();
                    break;
                case AFIdentity.PIPoint:
                    searchText = afSimpleSearchInputCtrl.Text;
                    break;
                default:
                    break;
            }
            return searchText;
        }

        /// <summary>
        /// Returns an empty string when there are no criteria or when building the criteria or the
        /// query throws.
        /// </summary>
        private string GetEventFrameQuery()
        {
            string commandText = string.Empty;
            try
            {
                AFEventFrameCriteria eventFrameCriteria = this.GetEventFrameCriteria();
                if (eventFrameCriteria != null)
                {
                    commandText = this.GetQueryString(eventFrameCriteria);
                }
            }
            catch (Exception)
            {
            }
            return commandText;
        }

        /// <summary>
        /// Element counterpart of GetEventFrameQuery, with the same empty-string result on null
        /// criteria or an exception.
        /// </summary>
        private string GetElementQuery()
        {
            string commandText = string.Empty;
            try
            {
                AFElementCriteria elementCriteria = this.GetElementCriteria();
                if (elementCriteria != null)
                {
                    commandText = this.GetQueryString(elementCriteria);
                }
            }
            catch (Exception)
            {
            }
            return commandText;
        }

        /// <summary>
        /// Subscribers get first chance via Handled; otherwise the current query is copied.
        /// </summary>
        private void HandleSearchCopy()
        {
            SearchMenuEventArgs seArgs = new SearchMenuEventArgs();
            OnSearchCopyRequested(seArgs);
            if (seArgs.Handled)
                return;

            string searchText = this.CopyCurrentSearch();
            // Clipboard.SetText throws on null or empty text, so an empty query copies nothing.
            if (!string.IsNullOrEmpty(searchText))
            {
                Clipboard.SetText(searchText);
            }
        }

        private void HandleSearchPaste()
        {
            // Restored in finally, which also runs on the early return when a subscriber handles
            // the paste.
            bool LastSettingSearchQuery = this.SettingSearchQuery;
            try
            {
                this.SettingSearchQuery = true;
                SearchMenuEventArgs seArgs = new SearchMenuEventArgs();
                OnSearchPasteRequested(seArgs);
                if (seArgs.Handled)
                    return;

                // Clipboard.GetText yields an empty string when the clipboard holds no text, which
                // the check below skips.
                string searchText = Clipboard.GetText();
                if (!string.IsNullOrEmpty(searchText))
                {
                    this.PasteSearch(searchText);
                }
            }
            finally
            {
                this.SettingSearchQuery = LastSettingSearchQuery;
            }
        }
        #endregion

        #region Components

    private AFDropDownButtonCtrl btnAddSearchCriteria;
        private ToolStripSeparator toolStripSeparatorSearchFields;
        private AFSimpleSearchInputCtrl afSimpleSearchInputCtrl;
        private ToolStripMenuItem toolStripMenuItemAFSearchField;
        private ToolStripSeparator toolStripSeparatorSearchIdentity;
        private ToolTip toolTip;
        private ToolStripMenuItem toolStripMenuItemAFSortField;
        private ToolStripMenuItem toolStripMenuItemAFSortOrder;
        private ToolStripMenuItem toolStripMenuItemMaximumCount;
        private ToolStripMenuItem toolStripMenuItemRemoveButton;
        private ToolStripMenuItem toolStripMenuItemSearchIdentityType;
        private ToolStripMenuItem toolStripMenuItemAFSearchMode;
        private ToolStripMenuItem toolStripMenuItemStartTime;
        private ToolStripMenuItem toolStripMenuItemEndTime;
        private ToolStripMenuItem toolStripMenuItemElementCategory;
        private ToolStripMenuItem toolStripMenuItemElementTemplate;
        private ToolStripMenuItem toolStripMenuItemEventFrameTemplate;
        private ToolStripMenuItem toolStripMenuItemValueSearch;
        private ToolStripMenuItem toolStripMenuItemDescriptionSearch;
        private ToolStripMenuItem toolStripMenuItemPIPointSearch;
        private ToolStripMenuItem toolStripMenuItemSearchFullHierachy;
        private ToolStripMenuItem toolStripMenuItemAllDescendants;
        private ToolStripMenuItem toolStripMenuItemAnalysisNameFilter;
        private ToolStripMenuItem toolStripMenuItemReferencedElementNameFilter;
        private ToolStripMenuItem toolStripMenuItemElementType;
        private ToolStripMenuItem toolStripMenuItemElementSearchRoot;
        private ToolStripMenuItem toolStripMenuItemEventFrameSearchRoot;
        private ToolStripMenuItem toolStripMenuItemDurationQuery;
        private ToolStripMenuItem toolStripMenuItemTagMask;
        private ToolStripMenuItem toolStripMenuItemCanbeAcknowledged;
        private ToolStripMenuItem toolStripMenuItemIsAcknowledged;
        private ToolStripMenuItem toolStripMenuItemIsAnnotated;
        private ToolStripMenuItem toolStripMenuItemSeverity;
        private ToolStripMenuItem toolStripMenuItemCreationDate;
        private ToolStripMenuItem toolStripMenuItemModifyDate;
        private ToolStripMenuItem toolStripMenuItemPointType;
        private ToolStripMenuItem toolStripMenuItemPointClass;
        private ToolStripMenuItem toolStripMenuItemPointSource;
        private ToolStripMenuItem toolStripMenuItemEngineeringUnits;
        private ToolStripMenuItem toolStripMenuItemDescriptor;
        private ToolStripMenuItem toolStripMenuItemValue;
        private ToolStripMenuItem toolStripMenuItemTimeStamp;
        private ToolStripMenuItem toolStripMenuItemIsGood;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem toolStripMenuItemIncludeDescription;
        private ToolStripMenuItem toolStripMenuItemAnnotated;
        private ToolStripMenuItem toolStripMenuItemSubstituted;
        private ToolStripMenuItem toolStripMenuItemQuestionable;
        private IContainer components;
    	#endregion
        
        #region Overrides

        /// <summary>
        /// Copy and Paste shortcuts are consumed here and return true, so neither the base class
        /// nor the focused child sees them; all other keys go to the base.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            AFMenu.MenuCommand cmd = AFMenu.KeyToCommand(keyData, readOnly: false);
            if (cmd == AFMenu.MenuCommand.Copy)
            {
                this.HandleCopy();
                return true;
            }
            else if (cmd == AFMenu.MenuCommand.Paste)
            {
                this.HandlePaste();
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region Properties

        private string mLastFullSearchString = string.Empty;

        protected bool FirstPaintCompleted
        {
            get { return this.mFirstPaintCompleted; }
            set { this.mFirstPaintCompleted = value; }
        }

        private int mTextBoxDefaultWidth = 100, mTextBoxDefaultHeight = 22;

        private Dictionary<AFDropDownButtonCtrl, bool> mCriteriaButtonsState = new Dictionary<AFDropDownButtonCtrl, bool>();

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // Sets the flag before base processing paints, so it is true from the first paint on.
            if (m.Msg == 0xF) // WM_PAINT
            {
                this.FirstPaintCompleted = true;
            }
            base.WndProc(ref m);
        }
        #endregion

        #region event handlers

        /// <summary>
        /// Re-raises the change as this control's TextChanged, then re-colours the text and drops
        /// any transient search root.
        /// </summary>
        private void afSimpleSearchInputCtrl_TextChanged(object sender, EventArgs e)
        {
            this.OnTextChanged(e);
            this.ShowErrorBorder = ErrorInSyntax();
            ResetTransientProperties();
        }

        /// <summary>
        /// Skipped while Initializing, so setting up the control does not clear roots; after that
        /// any edit clears the transient root on both cached criteria objects.
        /// </summary>
        private void ResetTransientProperties()
        {
            if (Initializing) return;

            if (mEventFrameCriteria != null)
            {
                mEventFrameCriteria.IsTransientRoot = false;
                mEventFrameCriteria.TransientRoot = null;
            }
            if (mElementCriteria != null)
            {
                mElementCriteria.IsTransientRoot = false;
                mElementCriteria.TransientRoot = null;
            }
        }

        /// <summary>
        /// Case-insensitive whole-word match: "AND" and "or" are conjunctions, "andy" and null are
        /// not.
        /// </summary>
        private bool IsConjunction(string command)
        {
            if (string.IsNullOrEmpty(command)) return false;
            return "and".Equals(command, StringComparison.OrdinalIgnoreCase) || "or".Equals(command, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Clears earlier red marks, splits the text into commands and walks them in order,
        /// counting verbs to find repeats. A located error is marked red at its position; the
        /// TextLocations entry used is removed so identical commands map to successive positions.
        /// </summary>
        private bool ErrorInSyntax()
        {
            bool errorInSyntax = false;

            RichTextBox textBox = this.afSimpleSearchInputCtrl.RichTextBox;
            if (textBox != null)
            {
                // Resetting colour first keeps marks from an earlier pass from surviving once the
                // user fixes the text.
                RestoreNonErrorHighlight(textBox);
            }

            // validate
            List<string> commands;
            List<string> quotedStrings;
            TextLocations textLocations;

            SplitQuotedStrings(this.afSimpleSearchInputCtrl.Text, out commands, out quotedStrings, out textLocations);
            if (commands != null && commands.Count > 0)
            {
                // Keyed by verb with its separator, ignoring case, so two commands differing only
                // in case count as repeats.
                var commandCountDictionary = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

                int startingPosition = 0;
                // Clamp for startingPosition so the IndexOf fallback never starts past the last
                // character; 0 for empty text.
                int maxAllowedPosition = Math.Max(0, this.afSimpleSearchInputCtrl.Text.Length - 1);

                // attribute query is a special case
                int attributeValueQueryCount = 0;

                foreach (var command in commands)
                {
                    if (string.IsNullOrEmpty(command)
                        || IsConjunction(command)) // ignore And Or
                        continue;

                    try
                    {
                        // Attribute value queries are counted apart from the verb dictionary,
                        // because several with different attributes are allowed up to the limit.
                        if (IsAttributeValueQuery(command))
                        {
                            attributeValueQueryCount++;
                            if (attributeValueQueryCount > kMaxAttributeValueQueries)
                            {
                                int index = this.afSimpleSearchInputCtrl.Text.IndexOf(command, startingPosition);
                                // The recorded position from the split is preferred; searching the
                                // text from startingPosition is the fallback.
                                int queryIndex = (textLocations == null) ? -1 : textLocations.FindLastByCommand(command);
                                if (queryIndex >= 0)
                                {
                                    index = textLocations[queryIndex].Position;
                                    textLocations.RemoveAt(queryIndex);
                                }
                                else
                                {
                                    index = this.afSimpleSearchInputCtrl.Text.IndexOf(command, startingPosition);
                                }
                                if (index >= 0)
                                {
                                    HighlightErrorCondition(textBox, command, index);
                                }
                            }
                        }
                        else
                        {
                            string columnName = null;
                            // The out argument receives the part after the verb; the returned part
                            // is turned into the verb key below.
                            string value = AFCommandAction.SplitCommandAction(command, out columnName);
                            string commandVerb = AFCommandAction.GetFullCommandWithSeparator(value);

                            if (commandCountDictionary.ContainsKey(commandVerb))
                            {
                                int index = -1;
                                if (textBox == null)
                                {
                                    return true; // text moved so I don't have a valid search location so return, otherwise I am risking a infinite loop
                                }

                                // The count including this occurrence; e.g. a second duration
                                // command gives 2, within the limit, so index stays -1 and nothing
                                // is marked.
                                int count = commandCountDictionary[commandVerb] + 1;
                                if (IsDurationQuery(value))
                                {
                                    if (count > kMaxDurationQueries)
                                    {
                                        int durationIndex = (textLocations == null) ? -1 : textLocations.FindLastByCommand(command);
                                        if (durationIndex >= 0)
                                        {
                                            index = textLocations[durationIndex].Position;
                                            textLocations.RemoveAt(durationIndex);
                                        }
                                        else
                                        {
                                            index = this.afSimpleSearchInputCtrl.Text.IndexOf(command, startingPosition);
                                        }
                                    }
                                }
                                else if (IsDateQuery(value))
                                {
                                    if (count > kMaxDateQueries)
                                    {
                                        int dateQueryIndex = (textLocations == null) ? -1 : textLocations.FindLastByCommand(command);
                                        if (dateQueryIndex >= 0)
                                        {
                                            index = textLocations[dateQueryIndex].Position;
                                            textLocations.RemoveAt(dateQueryIndex);
                                        }
                                        else
                                        {
                                            index = this.afSimpleSearchInputCtrl.Text.IndexOf(command, startingPosition);
                                        }
                                    }
                                }
                                else if (IsSeverityQuery(value))
                                {
                                    if (count > kMaxSeverityQueries)
                                    {
                                        int severityIndex = (textLocations == null) ? -1 : textLocations.FindLastByCommand(command);
                                        if (severityIndex >= 0)
                                        {
                                            index = textLocations[severityIndex].Position;
                                            textLocations.RemoveAt(severityIndex);
                                        }
                                        else
                                        {
                                            index = this.afSimpleSearchInputCtrl.Text.IndexOf(command, startingPosition);
                                        }
                                    }
                                }
                                else if (IsTemplateQuery(value))
                                {
                                    AFElementTemplate elementTemplate = AFHelper.GetElementTemplate(columnName, Database, AFHelper.GetSingularIdentity(this.ExpandedModeAFIdentity), restrictedToIdentity: true);
                                    if (!object.Equals(elementTemplate, LastElementTemplateSelected))
                                    {
                                        LastElementTemplateSelected = elementTemplate;
                                    }
                                }
                                else
                                {
                                    int queryIndex = (textLocations == null) ? -1 : textLocations.FindLastByCommand(command);
                                    if (queryIndex >= 0)
                                    {
                                        index = textLocations[queryIndex].Position;
                                        textLocations.RemoveAt(queryIndex);
                                    }
                                    else
                                    {
                                        index = this.afSimpleSearchInputCtrl.Text.IndexOf(command, startingPosition);
                                    }
                                }

                                if (index >= 0)
                                {
                                    HighlightErrorCondition(textBox, command, index);
                                }
                                // Stored even when within the limit so the next repeat is compared
                                // against the running total.
                                commandCountDictionary[commandVerb] = count;
                            }
                            else
                            {
                                // In PI point mode first occurrences are not recorded, so repeats
                                // of a verb are never reported there.
                                var isPIPoints = ExpandedModeAFIdentity == AFIdentity.PIPoint;
                                if (!isPIPoints)
                                {
                                    commandCountDictionary[commandVerb] = 1;
                                }

                                bool isValidCommand = IsValidCommand(commandVerb);

                                // point search supports Name filters but this does result in some differences. 
                                if (string.IsNullOrEmpty(columnName) && (isValidCommand || !isPIPoints)
                                    || !isValidCommand && !isPIPoints)
                                {
                                    if (textBox == null)
                                    {
                                        return true; // text moved so I don't have a valid search location so return, otherwise I am risking a infinite loop
                                    }

                                    int index = -1;
                                    int normalQueryIndex = (textLocations == null) ? -1 : textLocations.FindLastByCommand(command);
                                    if (normalQueryIndex >= 0)
                                    {
                                        index = textLocations[normalQueryIndex].Position;
                                        textLocations.RemoveAt(normalQueryIndex);
                                    }
                                    else
                                    {
                                        index = this.afSimpleSearchInputCtrl.Text.IndexOf(command, startingPosition);
                                    }

                                    if (index >= 0)
                                    {
                                        HighlightErrorCondition(textBox, command, index);
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Runs even when a branch continues, so the fallback search start always
                        // moves past the command just checked.
                        startingPosition = Math.Min(maxAllowedPosition, startingPosition + command.Length);
                    }
                }
            }
            // The red marks are the visible result; the flag is true only when an early return
            // above produced it.
            return errorInSyntax;
        }

        private void RemoveTheEntryByValue(Dictionary<string, int> textLocations, int value)
        {
            if (textLocations == null)
                return;

            int count = textLocations.Count;
        }

        /// <summary>
        /// this function will reoder the commands to make sure that the first command
        /// we validate is the command closest to where the user is currently typing
        /// 
        /// this will allow us to accurately point to the exact command with the error without
        /// have to keep track of widths
        /// </summary>
        private static List<string> ReorderFromCurrentCaret(List<string> commands, int startingIndex)
        {
            if (commands == null || commands.Count <= 0)
                return commands;

            // Example: commands "ab","cde","f","gh" with index 6: widths run 2, 5, 6, so
            // reorderFrom is 1 and the result is "cde","ab","gh","f".
            int currentWidth = 0;
            int reorderFrom = 0;
            // find where we start to reorder
            for (int i = 0; i < commands.Count; ++i)
            {
                string command = commands[i];
                if (string.IsNullOrEmpty(command))
                    continue;

                // Empty commands add no width and are skipped.
                currentWidth += command.Length;
                if (currentWidth >= startingIndex)
                {
                    reorderFrom = i - 1;
                    break;
                }
            }

            List<string> reorderedCommands = new List<string>();
            // When the index is reached within the first two commands, or not at all, the same
            // list instance is returned unchanged.
            if (reorderFrom <= 0)
            {
                reorderedCommands = commands;
            }
            else
            {
                // go backwards to 0
                for (int i = reorderFrom; i >= 0; --i)
                {
                    reorderedCommands.Add(commands[i]);
                }

                // start from the back to where we stopped the first time
                for (int i = commands.Count - 1; i > reorderFrom; --i)
                {
                    reorderedCommands.Add(commands[i]);
                }
            }
            return reorderedCommands;
        }

        /// <summary>
        /// Recolours all text, then puts the caret back at its old start with no selection, so an
        /// existing user selection is lost; exceptions while recolouring are swallowed.
        /// </summary>
        private void RestoreNonErrorHighlight(RichTextBox textBox)
        {
            if (textBox == null)
                return;

            int selectionStart = textBox.SelectionStart;
            try
            {
                textBox.SelectionStart = 0;
                textBox.SelectionLength = textBox.Text.Length;
                textBox.SelectionColor = this.mOriginalSelectionColor;
            }
            catch (Exception)
            {
            }
            finally
            {
                textBox.SelectionStart = selectionStart;
                textBox.SelectionLength = 0;
            }
        }

        /// <summary>
        /// Ignores a missing box, empty item or negative index; otherwise colours item.Length
        /// characters from index red and restores the caret as RestoreNonErrorHighlight does.
        /// </summary>
        private static void HighlightErrorCondition(RichTextBox textBox, string item, int index)
        {
            if (textBox == null)
                return;

            if (string.IsNullOrEmpty(item))
                return;

            if (index < 0)
                return;

            int selectionStart = textBox.SelectionStart;
            try
            {
                textBox.SelectionStart = index;
                textBox.SelectionLength = item.Length;
                textBox.SelectionColor = Color.Red;
            }
            catch (Exception)
            {
            }
            finally
            {
                textBox.SelectionStart = selectionStart;
                textBox.SelectionLength = 0;
            }
        }

        private void afSimpleSearchInputCtrl_AutoCompleteChanging(object sender, AutoCompleteChangingArgs e)
        {
            if (e == null)
                return;

            // The override is used only when an example exists; otherwise the normal autocomplete
            // string is kept.
            string commandExample = this.GetCommandExample(e.AutoCompleteString);
            if (!string.IsNullOrEmpty(commandExample))
            {
                e.OverrideString = commandExample;
            }
        }

        /// <summary>
        /// Maps a typed command to an example of its full form for the current identity; unknown
        /// commands, PI point mode, null input and exceptions all give an empty string.
        /// </summary>
        private string GetCommandExample(string command)
        {
            string value = string.Empty;

            try
            {
                command = command.Trim();
                if (string.IsNullOrEmpty(command))
                    return value;

                Dictionary<string, SupportedKeyword> mapCommandToAFSearchOperation = GetKeywordToEnumMapping();
                if (mapCommandToAFSearchOperation != null && mapCommandToAFSearchOperation.Count > 0)
                {
                    if (command.EndsWith(AFCommandAction.CommandActionSeparator))
                    {
                        // A trailing separator is removed so the keyword map lookup uses the bare
                        // command.
                        command = command.Substring(0, command.Length - AFCommandAction.CommandActionSeparator.Length);
                    }

                    // A name missing from the keyword map is tried as an attribute of the last
                    // selected element template; if that gives nothing, no example is offered.
                    if (!mapCommandToAFSearchOperation.ContainsKey(command))
                    {
                        value = this.CheckAttributeValueQuery(command);

                        if (string.IsNullOrEmpty(value))
                        {
                            return string.Empty;
                        }
                    }

                    SupportedKeyword keyword = mapCommandToAFSearchOperation[command];
                    switch (this.ExpandedModeAFIdentity)
                    {
                        case AFIdentity.PIPoint:
                            // we don't have a PI Point autocomplete
                            break;
                        case AFIdentity.Element:
                            value = this.GetElementCommandExample(keyword);
                            break;
                        case AFIdentity.EventFrame:
                            value = this.GetEventFrameCommandExample(keyword);
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
            return value;
        }

        /// <summary>
        /// Applies only to an attribute value query with a template already chosen; the attribute
        /// is looked up by the command text and a default query with the default operator and no
        /// value is turned into command text.
        /// </summary>
        private string CheckAttributeValueQuery(string command)
        {
            string value = string.Empty;
            if (IsAttributeValueQuery(command) && this.LastElementTemplateSelected != null)
            {
                AFAttributeTemplate attributeTemplate = this.LastElementTemplateSelected.AttributeTemplates[command];

                if (attributeTemplate != null)
                {
                    AFAttributeValueQuery attributeValueQuery = AFSearchOperationCtrl.GetAttributeValueQuery(attributeTemplate, AFDurationControl.DefaultSearchOperator, null);
                    value = GetCommandText(string.Empty, AFSearchOperationCtrl.GetString(attributeValueQuery));
                }
            }
            return value;
        }

        #endregion
    }
}
