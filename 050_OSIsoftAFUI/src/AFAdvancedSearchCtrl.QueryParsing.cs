/*
 * Parses the search box text into search commands plus leftover free text, and turns the result
 * into PI point queries, tag queries, PI server lists and AF element or event frame criteria. Text
 * from afSimpleSearchInputCtrl goes through GetCommandsFromQuery and InternalGetCommandsFromQuery.
 * There, quoted pieces become AFCommandAction entries: attribute-value queries are kept whole, and
 * other pieces are split into a command and an action. The first non-command piece becomes the
 * remaining query. GetEventFrameCriteria runs that command collection through a fixed chain of
 * helpers that fill mEventFrameCriteria, and reports any exception through OnParsingError. Static
 * state is shared by every instance: lazily built lookup sets for tag masks, point types and
 * descriptors, and default-criteria dictionaries captured by reflection that FindDefault reads.
 */
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.PI;
using OSIsoft.AF.Search;
using OSIsoft.AF.UI.Search;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace OSIsoft.AF.UI
{
	/// <summary>
	/// AFAdvancedSearchCtrl is a derived User Control used to present a simple search interface to the user which uses the application style text found in the resx files.
	/// </summary>
	public partial class AFAdvancedSearchCtrl : AFBaseUserControl, ICriteriaPanel
	{
        #region Properties

        /// <summary>
        /// The PI Server that the searching was performed on.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Description("The PI system to search.")]
        public PIServer PIServer
        {
            [DebuggerStepThrough]
            get { return mPIServer; }
            set { mPIServer = value; }
        }

        /// <summary>
        /// The AF Database that the searching was performed on.
        /// </summary>
        [System.ComponentModel.DefaultValue((string)null)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Description("The Asset Database to search.")]
        public AFDatabase Database
        {
            [DebuggerStepThrough]
            get { return mDatabase; }
            // Setting a database whose PISystem differs from the control's current PISystem also
            // switches PISystem, so the two stay paired. Assigning null leaves PISystem as it was.
            set
            {
                mDatabase = value;
                if ((mDatabase != null) && (mDatabase.PISystem != this.PISystem)) {
                    this.PISystem = mDatabase.PISystem;
                }
            }
        }

        /// <summary>
        /// Gets or sets the search label displayed in an empty search text box.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Description("Gets or sets the search label displayed in an empty search text box.")]
        public string SearchLabel
        {
            get
            {
                return mSearchLabel;
            }
            // The label is always pushed down to the inner input control. InvalidateAll runs only
            // when the new text differs from the old under a current-culture comparison, so
            // assigning the same label again causes no repaint.
            set
            {
                bool changing = !String.Equals(mSearchLabel, value, StringComparison.CurrentCulture);
                mSearchLabel = value;
                this.afSimpleSearchInputCtrl.SearchLabel = value;
                if (changing) { 
                    this.InvalidateAll();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the user is allowed to select the AF search identity type.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Description("If set the user is allowed to select the AF search identity type.")]
        public bool AllowUserToSelectSearchIdentity
        {
            [DebuggerStepThrough]
            get { return mAllowUserToSelectSearchIdentity; }
            set { mAllowUserToSelectSearchIdentity = value; }
        }

        /// <summary>
        /// Gets the commands in the control and exempts them from the SearchText.
        /// </summary>
        /// <param name="remainingQuery">The portion of the query/SearchText that is not a command.</param>
        /// <returns>The commands found in the query.</returns>
        public AFCommandActionCollection GetCommandsFromQuery(out string remainingQuery)
        {
            // Parses whatever is currently typed in the inner input control, using the same path
            // as the two-argument overload.
            return this.GetCommandsFromQuery(afSimpleSearchInputCtrl.Text, out remainingQuery);
        }

        /// <summary>
        /// Returns true when the specified string is an attributevalue command.
        /// e.g. ((ValueQueryString command(Lowboy*};!=;Welded*})) IF [Weight] &lt;1000 
        /// Attribute Value Queries are special because the search is part of the search and not the entire thing.
        /// </summary>
        internal static bool IsAttributeValueQueryCommand(string text, out string action)
        {
            // action receives the trimmed text even when the result is false, so callers get the
            // cleaned text either way. Text fully wrapped in action markers has the markers
            // stripped and is trimmed again. Text that only starts with a marker has its first
            // character dropped. The test then passes only when the unwrapped text begins,
            // ordinally, with the plain or quoted start-of-attribute token.
            action = text.Trim();
            if (string.IsNullOrEmpty(text)) return false;

            string trimmedAction = action;
            if (AFCommandAction.EnclosedWithActionMarkers(action))
            {
                trimmedAction = AFCommandAction.StripActionMarkers(action);
                if (!string.IsNullOrEmpty(trimmedAction))
                {
                    trimmedAction = trimmedAction.Trim();
                }
            }
            else if (AFCommandAction.StartsWithActionMarkers(action))
            {
                trimmedAction = action.Substring(1);
                trimmedAction = trimmedAction.Trim();
            }
            if (string.IsNullOrEmpty(trimmedAction)) return false;

            if ((trimmedAction.StartsWith(AFSearchOperationCtrl.StartOfAttribute, StringComparison.Ordinal)) ||
                (trimmedAction.StartsWith(AFSearchOperationCtrl.QuotedStartOfAttribute, StringComparison.Ordinal)))
                return true;

            return false;
        }

        /// <summary>
        /// Unwraps the text exactly as IsAttributeValueQueryCommand does. The final test differs:
        /// the unwrapped text must begin, case-sensitively, with the name of
        /// SupportedKeyword.Value.
        /// </summary>
        internal static bool IsValueQueryCommand(string text, out string action)
        {
            action = text.Trim();
            if (string.IsNullOrEmpty(text)) return false;

            string trimmedAction = action;
            if (AFCommandAction.EnclosedWithActionMarkers(action))
            {
                trimmedAction = AFCommandAction.StripActionMarkers(action);
                if (!string.IsNullOrEmpty(trimmedAction))
                {
                    trimmedAction = trimmedAction.Trim();
                }
            }
            else if (AFCommandAction.StartsWithActionMarkers(action))
            {
                trimmedAction = action.Substring(1);
                trimmedAction = trimmedAction.Trim();
            }
            if (string.IsNullOrEmpty(trimmedAction)) return false;

            if (trimmedAction.StartsWith(SupportedKeyword.Value.ToString(), StringComparison.Ordinal)) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when the specified AFCommandAction is an attributevalue command.
        /// e.g. ((ValueQueryString command(Lowboy*};!=;Welded*})) IF [Weight] &lt;1000 
        /// Attribute Value Queries are special because the search is part of the search and not the entire thing.
        /// </summary>
        internal static bool IsAttributeValueQueryCommand(AFCommandAction commandAction, out string action)
        {
            // A null command yields false with an empty action. Otherwise escape quotes are
            // removed from the action before it goes to the string overload, so quoted and
            // unquoted forms are judged alike.
            action = string.Empty;
            if (commandAction == null) return false;
            return IsAttributeValueQueryCommand(RemoveEscapeQuotes(commandAction.Action), out action);
        }

        /// <summary>
        /// Returns true when the specified command is a MultipleAttributeValueQuery command
        /// ValueQueryString command 
        /// </summary>
        internal static bool IsMultipleAttributeValueQuery(string command)
        {
            // An exact match against multipleValueQueryCommand with letter case ignored; any
            // prefix or extra text makes it false.
            return string.Equals(command, multipleValueQueryCommand, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets the commands in the specified query and exempts them from the query.
        /// </summary>
        /// <param name="query">The query; when null the SearchText is used.</param>
        /// <param name="remainingQuery">The portion of the query that is not a command.</param>
        /// <returns>The commands found in the query.</returns>
        public AFCommandActionCollection GetCommandsFromQuery(string query, out string remainingQuery)
        {
            // Only null falls back to the text box. An empty string is parsed as given and yields
            // no commands.
            if (query == null)
            {
                query = afSimpleSearchInputCtrl.Text;
            }
            return InternalGetCommandsFromQuery(query, out remainingQuery);
        }

        /// <summary>
        /// If the query is empty after trimming and escape handling, remainingQuery keeps the
        /// caller's original text (for example "  " stays "  ") and an empty collection is
        /// returned. In every other case remainingQuery is overwritten below.
        /// </summary>
        internal static AFCommandActionCollection InternalGetCommandsFromQuery(string query, out string remainingQuery)
        {
            remainingQuery = query;
            // FindEscapes is applied before SplitQuotedStrings sees the text.
            // FixEscapedSubstitutions is applied later to each action and to the remainder, so
            // both steps must stay paired.
            query = FindEscapes(query.Trim());
            AFCommandActionCollection commands = new AFCommandActionCollection();
            if (string.IsNullOrEmpty(query)) return commands;

            List<string> commandStrings = null;
            List<string> remainingStrings = null;
            SplitQuotedStrings(query, out commandStrings, out remainingStrings);
            foreach (string commandString in commandStrings)
            {
                // Empty pieces from the splitter are skipped and produce no command entry.
                if (string.IsNullOrEmpty(commandString)) continue;
                // A piece that is an attribute-value query once any as-clause is stripped is
                // stored whole as the action, with an empty command name. Its original text,
                // including the as-clause, is therefore never split on the command separator.
                // Because the command name is empty, AddLastFullSeachStringCommands never carries
                // such entries over.
                if (IsAttributeValueQuery(AFSearchOperationCtrl.StripAsClause(commandString)))
                {
                    AFCommandAction valueQueryAction = new AFCommandAction(string.Empty, commandString);
                    commands.Add(valueQueryAction);
                }
                else
                {
                    string action = string.Empty;
                    // A piece that starts with the last-full-search-string command, in any letter
                    // case, passes true as the third argument to SplitCommandAction.
                    bool isLastFullSearchString = commandString.StartsWith(lastFullSearchStringCommand, StringComparison.OrdinalIgnoreCase);
                    string command = AFCommandAction.SplitCommandAction(commandString, out action, isLastFullSearchString);
                    action = FixEscapedSubstitutions(action);
                    AFCommandAction commandAction = new AFCommandAction(command, action);
                    commands.Add(commandAction);
                }
            }

            // Only the first remainder piece is used; any further pieces returned by
            // SplitQuotedStrings are dropped from remainingQuery.
            if ((remainingStrings != null) && (remainingStrings.Count >= 1))
            {
                query = FixEscapedSubstitutions(remainingStrings[0]);
                string strippedQuery = AFCommandAction.StripActionMarkers(query);
                // If StripActionMarkers changed nothing, the text is trimmed. If markers were
                // removed, the inner text is kept exactly, including any spaces that sat inside
                // the markers.
                if (string.Equals(query, strippedQuery))
                {
                    query = strippedQuery.Trim();
                }
                else
                {
                    query = strippedQuery;
                }

                // A remainder that reduces to nothing becomes an empty string, never null.
                if (!string.IsNullOrEmpty(query))
                {
                    remainingQuery = query;
                }
                else
                {
                    remainingQuery = string.Empty;
                }
            }
            else
            {
                remainingQuery = string.Empty;
            }
            return commands;
        }

        /// <summary>
        /// Turns the escaped-escape placeholder back into a single backslash. Null or empty text is
        /// returned unchanged.
        /// </summary>
        private static string FixEscapedEscapesSubstitutions(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            return text.Replace(kEscapedEscapesSubstitution, "\\");
        }

        /// <summary>
        /// The set is static and built on first use, so every instance shares it, and its contents
        /// come from PIServerHelper.TagMasks as they were at that moment. Entries are the
        /// search-command forms of those masks. The name of AFSearchFilter.Name is added as is,
        /// without going through GetSearchCommand. Lookups ignore case under the current culture.
        /// </summary>
        internal static bool IsTagMask(string text)
        {
            if (string.IsNullOrEmpty(text)) return false;
            if (mTagMasks == null)
            {
                mTagMasks = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
                BuildCommands(mTagMasks, PIServerHelper.TagMasks);
                mTagMasks.Add(AFSearchFilter.Name.ToString());
            }

            return mTagMasks.Contains(text);
        }

        /// <summary>
        /// Converts each non-empty entry with GetSearchCommand and skips entries that convert to
        /// empty. A null set, a null list or an empty list leaves the set untouched, and duplicates
        /// collapse because the target is a set.
        /// </summary>
        private static void BuildCommands(HashSet<string> commands, List<string> unconvertedCommands)
        {
            if (commands == null) return;
            if ((unconvertedCommands == null) || (unconvertedCommands.Count <= 0)) return;
            foreach (string unconveredCommand in unconvertedCommands)
            {
                if (!string.IsNullOrEmpty(unconveredCommand))
                {
                    string command = AFCommandAction.GetSearchCommand(unconveredCommand);
                    if (!string.IsNullOrEmpty(command))
                    {
                        commands.Add(command);
                    }
                }
            }
        }

        /// <summary>
        /// Collects every PI server command in Query and reads each action as a multi-select string
        /// list. Names are merged without case-sensitive duplicates and resolved through
        /// AFHelper.GetPIServers. For example, actions listing {A, B} and {b} give the set {A, B}.
        /// The result is null rather than empty when there is no command, no usable name, or no
        /// resolved server.
        /// </summary>
        internal List<PIServer> PIServerQueries
        {
            get
            {
                List<PIServer> queries = new List<PIServer>();

                List<string> piServerCommands = FindCommands(Query, AFCommandAction.GetSearchCommand(OSIsoft.AF.UI.Properties.Resources.AS_PIServer));

                if ((piServerCommands == null) || (piServerCommands.Count <= 0)) return null;

                HashSet<string> piservers = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);

                foreach (string piServerCommand in piServerCommands)
                {
                    StringList stringList = MultiSelectDropDownCtrl.GetStringList(piServerCommand);
                    if (stringList != null && stringList.Count > 0)
                    {
                        foreach (string piServer in stringList)
                        {
                            if (string.IsNullOrEmpty(piServer)) continue;
                            if (piservers.Contains(piServer)) continue;
                            piservers.Add(piServer);
                        }
                    }
                }

                if (piservers.Count <= 0) return null;

                // This replaces the empty list created at the top, so an unresolved set still ends
                // in the null return below.
                queries = AFHelper.GetPIServers(piservers.ToList());

                if (queries.Count <= 0) return null;

                return queries;
            }
        }

        /// <summary>
        /// Built lazily and shared statically like the tag-mask set. It holds the search-command
        /// forms of PIServerHelper.PointTypes and is matched ignoring case.
        /// </summary>
        internal static bool IsPointType(string text)
        {
            if (string.IsNullOrEmpty(text)) return false;
            if (mPointTypes == null)
            {
                mPointTypes = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
                BuildCommands(mPointTypes, PIServerHelper.PointTypes);
            }

            return mPointTypes.Contains(text);
        }

        /// <summary>
        /// Uses the same lazy, static, case-insensitive scheme, filled from
        /// PIServerHelper.Descriptors.
        /// </summary>
        internal static bool IsDescriptor(string text)
        {
            if (string.IsNullOrEmpty(text)) return false;
            if (mDescriptors == null)
            {
                mDescriptors = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
                BuildCommands(mDescriptors, PIServerHelper.Descriptors);
            }

            return mDescriptors.Contains(text);
        }

        /// <summary>
        /// Throws on the second command that targets the same field. All point types share one key,
        /// the AS_PointType search command, and tag masks and descriptors each share their own key.
        /// For example, two different point-type commands conflict even though their names differ.
        /// Any other command is keyed by its own name, ignoring case. Null input or fewer than two
        /// entries returns without checking.
        /// </summary>
        private void CheckForDuplicates(List<string> queries)
        {
            if (queries == null) return;
            if (queries.Count <= 1) return;
            HashSet<string> foundCommands = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);

            foreach (string query in queries)
            {
                if (!string.IsNullOrEmpty(query))
                {
                    string operand = string.Empty;
                    // Only the command name is checked; the operand is ignored, so the same
                    // command with two different values still counts as a duplicate.
                    string found = AFCommandAction.SplitCommandAction(query, out operand);
                    if (!string.IsNullOrEmpty(found))
                    {
                        string error = null;
                        // The checks run in the order point type, tag mask, descriptor. A name
                        // present in more than one lookup set is therefore grouped with the first
                        // set that contains it.
                        if (IsPointType(found))
                        {
                            string command = AFCommandAction.GetSearchCommand(OSIsoft.AF.UI.Properties.Resources.AS_PointType);
                            if (foundCommands.Contains(command))
                            {
                                // Builds the localized duplicate message from the offending query
                                // text, the group key, a fixed field name and the resource label.
                                error = string.Format(OSIsoft.AF.UI.Properties.Resources.ERR_DuplicateLocalizedAttribute, query.ToString(), command, "pointtype", OSIsoft.AF.UI.Properties.Resources.AS_PointType);
                            }
                            if (!string.IsNullOrEmpty(error))
                            {
                                throw new Exception(error);
                            }
                            else
                            {
                                foundCommands.Add(command);
                            }
                        }
                        else if (IsTagMask(found))
                        {
                            string command = AFCommandAction.GetSearchCommand(OSIsoft.AF.UI.Properties.Resources.AS_TagMask);
                            if (foundCommands.Contains(command))
                            {
                                error = string.Format(OSIsoft.AF.UI.Properties.Resources.ERR_DuplicateTagAttribute, query.ToString(), command, "tag", OSIsoft.AF.UI.Properties.Resources.AS_TagMask);
                            }
                            if (!string.IsNullOrEmpty(error))
                            {
                                throw new Exception(error);
                            }
                            else
                            {
                                foundCommands.Add(command);
                            }
                        }
                        else if (IsDescriptor(found))
                        {
                            string command = AFCommandAction.GetSearchCommand(OSIsoft.AF.UI.Properties.Resources.AS_Descriptor);
                            if (foundCommands.Contains(command))
                            {
                                error = string.Format(OSIsoft.AF.UI.Properties.Resources.ERR_DuplicateLocalizedAttribute, query.ToString(), command, "descriptor", OSIsoft.AF.UI.Properties.Resources.AS_Descriptor);
                            }
                            if (!string.IsNullOrEmpty(error))
                            {
                                throw new Exception(error);
                            }
                            else
                            {
                                foundCommands.Add(command);
                            }
                        }
                        else
                        {
                            // A command outside the three groups is a duplicate only if the same
                            // name, in any letter case, was seen earlier in the list.
                            if (foundCommands.Contains(found))
                            {
                                error = string.Format(OSIsoft.AF.UI.Properties.Resources.ERR_DuplicateAttribute, query.ToString());
                                throw new Exception(error);
                            }
                            else
                            {
                                foundCommands.Add(found);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets if pointtype=Any* was removed from PIPointQuery list.
        /// </summary>
        internal bool DataTypeAnyRemoved
        {
            get { return mDataTypeAnyRemoved; }
            private set { mDataTypeAnyRemoved = value; }
        }

        /// <summary>
        /// Each read re-parses Query. It applies escapes, collects all commands and rejects
        /// duplicates, which may throw. It then maps each command name to a PI point attribute name
        /// through PIServerHelper, falling back to the raw name. The operator is parsed from the
        /// action. If parsing yields an operand, that operator and operand are used; otherwise
        /// Equal is used with the whole action. Queries with an empty attribute name are dropped,
        /// and the result is null when none remain.
        /// </summary>
        internal IEnumerable<PIPointQuery> PIPointQueries
        {
            get
            {
                DataTypeAnyRemoved = false;
                List<PIPointQuery> queries = new List<PIPointQuery>();

                string query = FindEscapes(this.Query);

                List<string> commands = FindAllCommands(query, false);
                if ((commands != null) && (commands.Count > 0)) {
                    CheckForDuplicates(commands);

                    //We can't handle pointtype=* so we need to remove it from the Attributes if it is there.
                    string PointType = AFCommandAction.GetSearchCommand(OSIsoft.AF.UI.Properties.Resources.AS_PointType);
                    foreach (string c in commands)
                    {
                        // Escaped-escape placeholders are turned back into backslashes before the
                        // command is split, so the split and the operand see real backslashes.
                        string substituted = FixEscapedEscapesSubstitutions(c);

                        // GEt the PIPoint attribute name
                        string find = string.Empty;
                        string pipointAttributeNameFound = AFCommandAction.SplitCommandAction(substituted, out find);

                        // When PIServerHelper knows no PI point attribute for the name, the name
                        // as typed is used instead.
                        string pipointAttributeName = PIServerHelper.GetPIPointAttribute(pipointAttributeNameFound);
                        if (string.IsNullOrEmpty(pipointAttributeName)) pipointAttributeName = pipointAttributeNameFound;

                        // Figure the operator using the operand which is right of ':'
                        string operandSet = find;
                        if (string.IsNullOrEmpty(operandSet)) operandSet = find;

                        string operand = string.Empty;
                        AFSearchOperator afOperator = GetSearchOperator(operandSet, out operand);
                        PIPointQuery newQuery = default(PIPointQuery);
                        // An empty operand means GetSearchOperator found no operation, so the
                        // whole action becomes an equality value.
                        if (!string.IsNullOrEmpty(operand))
                        {
                            newQuery = PIPointQuerySearchCtrl.GetQueryFromString(pipointAttributeName, afOperator, operand);
                        }
                        else
                        {
                            newQuery = PIPointQuerySearchCtrl.GetQueryFromString(pipointAttributeName, AFSearchOperator.Equal, operandSet);
                        }
                        if (!string.IsNullOrEmpty(newQuery.AttributeName))
                        {
                            // A point-type query whose value matches everything is left out and
                            // only recorded through DataTypeAnyRemoved. The attribute name is
                            // compared with the literal "pointtype", ignoring case.
                            if (string.Equals(newQuery.AttributeName, "pointtype", StringComparison.OrdinalIgnoreCase))
                            {
                                if (IsMatchAll(newQuery.AttributeValue))
                                {
                                    DataTypeAnyRemoved = true;
                                }
                                else
                                {
                                    queries.Add(newQuery);
                                }
                            }
                            else
                            {
                                queries.Add(newQuery);
                            }
                        }
                    }
                }
                // Returns null rather than an empty list when no query survives.
                if (queries.Count <= 0) return null;
                return queries;
            }
        }

        /// <summary>
        /// Returns Equal with an empty operand for empty input or when no operation is recognised;
        /// callers then use the whole text themselves. The operator list is passed through
        /// SortByLength before matching. Quoted values are substituted out before
        /// GetValueOperations scans the text. The right operand wins when present, and the left
        /// operand is used only when the right one is empty.
        /// </summary>
        internal static AFSearchOperator GetSearchOperator(string searchAction, out string operand)
        {
            operand = string.Empty;
            if (string.IsNullOrEmpty(searchAction)) return AFSearchOperator.Equal;
            List<string> operators = SortByLength(AFSearchOperationCtrl.GetAFSearchOperators(new List<AFSearchOperator>() { AFSearchOperator.In }));

            List<string> quotedStrings = null;
            AFValueOperation valueOperation = GetValueOperations(SubstituteQuotedValues(searchAction, out quotedStrings), operators, true);

            if (valueOperation != null)
            {
                if (!string.IsNullOrEmpty(valueOperation.RightOperand))
                {
                    operand = valueOperation.RightOperand;
                }
                else if (!string.IsNullOrEmpty(valueOperation.LeftOperand))
                {
                    operand = valueOperation.LeftOperand;
                }
                return valueOperation.TheOperator;
            }
            else
            {
                return AFSearchOperator.Equal;
            }
        }

        /// <summary>
        /// Returns the position of a whitespace character next to the span. The character just
        /// before index is checked first. Then the position index + length + 1 is checked, which is
        /// two characters past the span's last character. It returns -1 for empty text, a negative
        /// index, or a length of at least query.Length - 1. Example: in "a b" with index 2 and
        /// length 1, position 1 is a space, so 1 is returned.
        /// </summary>
        private int SpaceIndex(string query, int index, int length)
        {
            if (string.IsNullOrEmpty(query)) return -1;
            if (index < 0) return -1;
            if (length >= (query.Length - 1)) return -1;

            int beginningIndex = index - 1;
            if (beginningIndex >= 0)
            {
                if (Char.IsWhiteSpace(query[beginningIndex]))
                {
                    return beginningIndex;
                }
            }

            beginningIndex = index + length + 1;
            if (beginningIndex < query.Length)
            {
                if (Char.IsWhiteSpace(query[beginningIndex]))
                {
                    return beginningIndex;
                }
            }
            return -1;
        }

        /// <summary>
        /// Grows the span by one leading and one trailing whitespace character where present, so
        /// that cutting it out leaves no double space. Example: in "x foo y" with index 2 and
        /// length 3, the span becomes index 1 and length 4, then length 5, which covers " foo ".
        /// The same guards as SpaceIndex leave the span unchanged.
        /// </summary>
        private void StretchToIncludeDelimitingSpaces(string query, ref int index, ref int length)
        {
            if (string.IsNullOrEmpty(query)) return;
            if (index < 0) return;
            if (length >= (query.Length - 1)) return;

            int beginningIndex = index - 1;
            if (beginningIndex >= 0)
            {
                if (Char.IsWhiteSpace(query[beginningIndex]))
                {
                    index = beginningIndex;
                    length = length + 1;
                }
            }

            beginningIndex = index + length;
            if (beginningIndex < query.Length)
            {
                if (Char.IsWhiteSpace(query[beginningIndex]))
                {
                    length = length + 1;
                }
            }
        }

        /// <summary>
        /// Applies the text search option to the value and formats it as "tag = value". Null or
        /// empty input returns null instead of a clause.
        /// </summary>
        internal static string BuildTagAttribute(string value, AFUITextSearchOption option)
        {
            if (string.IsNullOrEmpty(value)) return null;
            value = SearchOptions.ApplySearchOption(value, option);
            return string.Format("{0} = {1}", new object[] { "tag", value });
        }

        /// <summary>
        /// A new query is built only if the option changed the value. A change in letter case alone
        /// counts as unchanged, and then the original query is returned.
        /// </summary>
        internal static PIPointQuery BuildTagAttribute(PIPointQuery value, AFUITextSearchOption option)
        {
            string tagValue = SearchOptions.ApplySearchOption(value.AttributeValue, option);
            if (!string.Equals(tagValue, value.AttributeValue, StringComparison.OrdinalIgnoreCase))
            {
                return new PIPointQuery(value.AttributeName, value.Operator, tagValue);
            }
            return value;
        }
        /// <summary>
        /// Ensures a trailing wildcard: null or "" gives "*", "abc" gives "abc*", and "abc*" is
        /// returned as is.
        /// </summary>
        internal static string AppendMatchAll(string value)
        {
            if (string.IsNullOrEmpty(value)) return "*";
            if (!value.EndsWith("*", StringComparison.Ordinal))
            {
                return value + "*";
            }
            return value;
        }

        /// <summary>
        /// Removes the text of every command from the escaped query; Replace removes every
        /// occurrence, wherever it appears. The leftover free text is restored from escapes and
        /// stripped of action markers, then wrapped as a single "tag = ..." clause using the input
        /// control's text search option. When nothing is left, an empty list is returned, never
        /// null.
        /// </summary>
        internal List<string> TagQueries
        {
            get
            {
                List<string> queries = new List<string>();

                string query = FindEscapes(Query.Trim());
                if (string.IsNullOrEmpty(query)) return queries;

                List<string> commands = FindAllCommands(query, false);
                if ((commands != null) && (commands.Count > 0))
                {
                    foreach (string command in commands)
                    {
                        if (string.IsNullOrEmpty(command)) continue;
                        string trimmedCommand = command.Trim();
                        if (string.IsNullOrEmpty(trimmedCommand)) continue;
                        query = query.Replace(trimmedCommand, string.Empty);
                    }
                }

                query = FixEscapedSubstitutions(query.Trim());
                if (string.IsNullOrEmpty(query)) return queries;

                query = AFCommandAction.StripActionMarkers(query);
                if (string.IsNullOrEmpty(query)) return queries;

                string newQuery = BuildTagAttribute(query, this.afSimpleSearchInputCtrl.AFUITextSearchOption);
                queries.Add(newQuery);
                return queries;
            }
        }
        #endregion
        #region criterias
        /// <summary>
		/// Gets an AFEventFrameCriteria with the currently specified properties and parameters
		/// </summary>
        public AFEventFrameCriteria GetEventFrameCriteria()
		{
            // Parses the text box as a fresh search with no supplied criteria, then sets
            // ApplyTextOptionToNameFilter on whatever criteria object comes back.
            AFEventFrameCriteria criteria = GetEventFrameCriteria(false, afSimpleSearchInputCtrl.Text, null);
            criteria.ApplyTextOptionToNameFilter = true;
            return criteria;
        }

        /// <summary>
        /// Gets an AFElementCriteria with the currently specified properties and parameters
        /// </summary>
        public AFElementCriteria GetElementCriteria()
        {
            // Passes the text box to the three-argument GetElementCriteria with no supplied
            // criteria, then sets ApplyTextOptionToNameFilter on the result.
            AFElementCriteria criteria = GetElementCriteria(false, afSimpleSearchInputCtrl.Text, null);
            criteria.ApplyTextOptionToNameFilter = true;
            return criteria;
        }

        #endregion
        #region ICriteriaPanel Members

        /// <summary>
        /// The EventFrame search criteria.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public AFEventFrameCriteria AFEventFrameCriteria
		{
			[DebuggerStepThrough]
			get { return mEventFrameCriteria; }
            // Stores value.Clone() only when the value is not equal to the current criteria. The
            // controls are refreshed from the stored criteria in both cases, so assigning an equal
            // value still updates the UI.
            set 
            { 
                if (!object.Equals(mEventFrameCriteria,value)) 
                {
                    mEventFrameCriteria = value.Clone();
                } 
                UpdateControlsWithCriteria(mEventFrameCriteria); 
            }
		}

        /// <summary>
        /// The EventFrame search criteria.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        protected AFEventFrameCriteria EventFrameCriteria
        {
            [DebuggerStepThrough]
            get { return this.AFEventFrameCriteria; }
        }

        /// <summary>
        /// The Element search criteria.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public AFElementCriteria AFElementCriteria
        {
            [DebuggerStepThrough]
            get { return this.mElementCriteria; }
            // Works like the event frame setter: Clone is stored only when the value differs, and
            // the controls are refreshed every time.
            set 
            {
                if (!object.Equals(mElementCriteria, value)) 
                {
                    mElementCriteria = value.Clone();
                } 
                UpdateControlsWithCriteria(mElementCriteria); 
            }
        }

        /// <summary>
        /// The Element search criteria.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        protected AFElementCriteria ElementCriteria
        {
            [DebuggerStepThrough]
            get { return this.AFElementCriteria; }
        }

        /// <summary>
        /// Records, by name, the value of every readable and writable instance property, public or
        /// non-public, in a new static dictionary that FindDefault reads. A null argument records
        /// the values of a fresh AFEventFrameCriteria(null, true) instead. Properties whose getter
        /// throws are left out of the dictionary.
        /// </summary>
        private static void BuildDefaultCriteria(AFEventFrameCriteria criteria)
        {
            mDefaultEventFrameCriteria = new Dictionary<string, object>();
            if (criteria == null)
            {
                criteria = new AFEventFrameCriteria(null, true);
            }

            System.Reflection.PropertyInfo[] properties = criteria.GetType().GetProperties(System.Reflection.BindingFlags.Public |
               System.Reflection.BindingFlags.NonPublic |
               System.Reflection.BindingFlags.Instance);
            if ((properties != null) && (properties.Length > 0))
            {
                foreach (System.Reflection.PropertyInfo p in properties)
                {
                    if (p == null) continue;
                    if (!p.CanWrite || !p.CanRead) continue;
                    try
                    {
                        var value = p.GetValue(criteria, null);
                        mDefaultEventFrameCriteria[p.Name] = value;
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Works the same way as the event frame version, but fills the element dictionary, using a
        /// fresh AFElementCriteria(null, true) when none is given.
        /// </summary>
        private static void BuildDefaultCriteria(AFElementCriteria criteria)
        {
            mDefaultElementCriteria = new Dictionary<string, object>();
            if (criteria == null)
            {
                criteria = new AFElementCriteria(null, true);
            }

            System.Reflection.PropertyInfo[] properties = criteria.GetType().GetProperties(System.Reflection.BindingFlags.Public |
               System.Reflection.BindingFlags.NonPublic |
               System.Reflection.BindingFlags.Instance);
            if ((properties != null) && (properties.Length > 0))
            {
                foreach (System.Reflection.PropertyInfo p in properties)
                {
                    if (p == null) continue;
                    if (!p.CanWrite || !p.CanRead) continue;
                    try
                    {
                        var value = p.GetValue(criteria, null);
                        mDefaultElementCriteria[p.Name] = value;
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// The default instance of defaultType is the fallback whenever no recorded default exists.
        /// </summary>
        private static object FindDefault(string name, Type defaultType, AFIdentity identity)
        {
            object defaultObject = AFType.GetDefaultObject(defaultType);
            return FindDefault(name, defaultObject, identity);
        }

        /// <summary>
        /// Only the EventFrame and Element identities consult a recorded dictionary. Any other
        /// identity, an empty name, a missing or empty dictionary, or an unknown property name
        /// returns the fallback.
        /// </summary>
        private static object FindDefault(string name, object defaultObject, AFIdentity identity)
        {
            if (string.IsNullOrEmpty(name)) return defaultObject;
            if (identity == AFIdentity.EventFrame)
            {
                if ((mDefaultEventFrameCriteria == null) || (mDefaultEventFrameCriteria.Count <= 0)) return defaultObject;
                if (!mDefaultEventFrameCriteria.ContainsKey(name)) return defaultObject;
                return mDefaultEventFrameCriteria[name];
            }
            else if (identity == AFIdentity.Element)
            {
                if ((mDefaultElementCriteria == null) || (mDefaultElementCriteria.Count <= 0)) return defaultObject;
                if (!mDefaultElementCriteria.ContainsKey(name)) return defaultObject;
                return mDefaultElementCriteria[name];
            }
            return defaultObject;
        }

        /// <summary>
        /// Both dictionaries are emptied and set to null, so FindDefault returns fallbacks until
        /// BuildDefaultCriteria runs again.
        /// </summary>
        private static void ClearDefaultCriteria()
        {
            mDefaultEventFrameCriteria?.Clear();
            mDefaultEventFrameCriteria = null;
            mDefaultElementCriteria?.Clear();
            mDefaultElementCriteria = null;
        }

        /// <summary>
        /// Only the dictionary for the current expanded-mode identity is rebuilt; Element and
        /// ElementTemplate both use the element criteria. For any other identity both dictionaries
        /// stay null after the clear.
        /// </summary>
        private void BuildDefaultCriteria()
        {
            ClearDefaultCriteria();
            switch (ExpandedModeAFIdentity)
            {
                case AFIdentity.Element:
                case AFIdentity.ElementTemplate:
                    BuildDefaultCriteria(mElementCriteria);
                    return;
                case AFIdentity.EventFrame:
                    BuildDefaultCriteria(mEventFrameCriteria);
                    return;
            }
        }

		/// <summary>
		/// Gets the criteria that the panel represents
		/// </summary>
		private OSIsoft.AF.UI.Search.AFBaseSearchCriteria GetCriteria()
		{
			// ElementTemplate shares the element criteria. Identities not listed here get null.
			switch (ExpandedModeAFIdentity)
            {
                case AFIdentity.ElementTemplate:
                case AFIdentity.Element:
                    return AFElementCriteria;
                case AFIdentity.EventFrame:
                    return AFEventFrameCriteria;
            }
            return null;
        }
        #endregion

        #region ICommandCtrl Members

        /// <summary>
        /// Gets an EventFrameCriteria object containing all specified search criteria.
        /// </summary>
        /// <param name="restoreFromCriteria">The restoreFromCriteria</param>
        /// <param name="query">The query string</param>
        /// <param name="criteria">The criteria</param>
        /// <returns>The AFEventFrameCriteria</returns>
        internal AFEventFrameCriteria GetEventFrameCriteria(bool restoreFromCriteria, string query, AFEventFrameCriteria criteria)
        {
            // When not restoring, two early returns skip parsing. While Initializing, the stored
            // criteria is returned as is, even if null. Before load and the first parent paint, a
            // non-null stored criteria is returned unchanged.
            if (!restoreFromCriteria)
            {
                if (this.Initializing) return mEventFrameCriteria;

                if (!mOnLoadCompleted || !mFirstParentPaintCompleted)
                {
                    // This is the initial search. We do not want to pick up things from the controls, we want to pic up items specified in the AFEventFrameCriteria
                    // object which was initialized by the caller.
                    if (mEventFrameCriteria != null) return mEventFrameCriteria;
                }
            }

            // Everything below runs under a saved initializing state that the finally block
            // restores. Any exception is turned into a ParsingError event instead of propagating,
            // and the possibly partly filled mEventFrameCriteria is still returned.
            try
            {
                this.SaveInitializingState(true);

                // The transient root settings must be read here, because mEventFrameCriteria is
                // replaced just below and they would otherwise be lost.
                bool isTransientRoot = (mEventFrameCriteria != null) ? mEventFrameCriteria.IsTransientRoot : false;
                string oldTransientRoot = (mEventFrameCriteria != null) ? mEventFrameCriteria.TransientRoot : null;

                AFEventFrame searchRoot = null;
                if (isTransientRoot)
                {
                    searchRoot = mEventFrameCriteria.SearchRoot;
                }

                if (criteria == null)
                {
                    // Start with new search criteria so we can start with defaults and only change the values we are told to change
                    mEventFrameCriteria = new AFEventFrameCriteria(this.Database, true);
                }
                else
                {
                    mEventFrameCriteria = criteria;
                }

                // The saved transient root, its flag and its search root are copied onto the new
                // or supplied criteria only when the old criteria had a transient root.
                if (isTransientRoot)
                {
                    mEventFrameCriteria.IsTransientRoot = isTransientRoot;
                    mEventFrameCriteria.TransientRoot = oldTransientRoot;
                    mEventFrameCriteria.SearchRoot = searchRoot;
                }

                // mDatabase is written directly rather than through the Database setter, so
                // PISystem is not realigned at this point.
                if (mEventFrameCriteria.Database != Database)
                {
                    mDatabase = mEventFrameCriteria.Database;
                }
                mEventFrameCriteria.TotalCount = 0;

                string query1 = null;
                // A null query makes GetCommandsFromQuery read the text box. query1 receives the
                // free text that is not part of any command.
                AFCommandActionCollection commands = GetCommandsFromQuery(query, out query1);

                // With supplied criteria, commands from its last full search string are merged in
                // wherever the current query lacks that command. With fresh criteria, an empty
                // LastFullSearchString is filled from the control's value with quotes escaped.
                if (criteria != null)
                {
                    AddLastFullSeachStringCommands(RemoveEscapeQuotes(criteria.LastFullSearchString), commands);
                }
                else if (string.IsNullOrEmpty(mEventFrameCriteria.LastFullSearchString))
                {
                    mEventFrameCriteria.LastFullSearchString = EscapeQuotes(LastFullSearchString);
                }

                // After the first paint, the text box contents are recorded as the control's last
                // full search string.
                if (this.FirstPaintCompleted)
                {
                    UpdateLastFullSearchString(afSimpleSearchInputCtrl.Text);
                }

                // Each of these helpers is given the same command collection, and they run in this
                // fixed order.
                StartTime(commands);
                EndTime(commands);

                AFSearchMode searchMode = GetAFSearchMode(commands);
                AFElementTemplate searchTemplate = GetAFEventFrameTemplate(commands);
                // The template found for event frames is also remembered as the last selected
                // element template.
                LastElementTemplateSelected = searchTemplate;

                GetEventFrameSearchRoot(commands);

                GetAFElementCategory(commands);
                GetAFSortField(commands);
                GetAFSortOrder(commands);

                GetIsAcknowledged(commands);
                GetCanBeAcknowledged(commands);
                GetIsAnnotated(commands);

                GetSeverityQueries(commands);
                GetDescription(commands);

                // The maximum query count parsed from the commands is handed to
                // UpdateMaximumQueryCount.
                this.UpdateMaximumQueryCount(MaximumQueryCount(commands));

                GetAllDescendants(commands);
                GetAnalysisNameFilter(commands);
                GetReferencedElementNameFilter(commands);
                GetDurationQueries(commands);

                // These value queries decide SearchByAttributes. It becomes true only when the
                // queries are valid and either a template was found or the PI System is at least
                // version 2.10.
                AFAttributeValueQuery[] valueQueries = GetAttributeQueries(commands);
                GetCreationDateQueries(commands);
                GetModifyDateQueries(commands);

                // OK this goes with the element template, it may or may not work depending do the version of the server.
                this.mEventFrameCriteria.SearchByAttributes = (!(searchTemplate == null) || AFHelper.PISystemVersionIsMinimum(mPISystem, new Version(2, 10)))
                    && AFSearchOperationCtrl.ValidAttributeValueQueries(valueQueries);

                // The name filter is built from the leftover free text together with the commands.
                UpdateNameFilter(query1, commands);

                // A null criteria at this point is returned as null; the finally block still
                // restores the initializing state.
                if (EventFrameCriteria == null) return null;

                // The control's text search option is copied only onto freshly created criteria,
                // so supplied criteria keep their own option.
                if (criteria == null)
                {
                    // we might need to be able to restore this from the application.
                    EventFrameCriteria.AFUITextSearchOption = this.AFUITextSearchOption;
                }

            }
            catch (Exception exc)
            {
                // The exception message is raised as a parsing error event, and the exception
                // itself is not rethrown.
                OnParsingError(new ParsingErrorEventArgs(exc.Message));
            }
            finally
            {
                // set back to original state
                this.RestoreInitializingState();
            }

            return mEventFrameCriteria;
        }

        /// <summary>
        /// Re-parses the previous full search string and adds each of its commands that has a name
        /// and is not already in the current collection. The current query wins on any clash.
        /// Unnamed entries, such as attribute-value queries, are never carried over.
        /// </summary>
        private void AddLastFullSeachStringCommands(string lastFullSearchString, AFCommandActionCollection commands)
        {
            if (string.IsNullOrEmpty(lastFullSearchString)) return;

            string remainingQuery = null;
            AFCommandActionCollection lastCommands = GetCommandsFromQuery(lastFullSearchString, out remainingQuery);
            if ((lastCommands == null) || (lastCommands.Count <= 0)) return;

            foreach (AFCommandAction lastCommand in lastCommands)
            {
                if (lastCommand == null) continue;
                if (string.IsNullOrEmpty(lastCommand.Command)) continue;
                // FindCommandAction looks up by command name, so only the first occurrence in the
                // old string matters; later ones with the same name are skipped.
                if (commands.FindCommandAction(lastCommand.Command) == null)
                {
                    commands.Add(lastCommand);
                }
            }
        }

        internal void ParentPaintCompleted()
        {
            // Together with mOnLoadCompleted, this flag ends the initial phase in which
            // GetEventFrameCriteria hands back the caller's criteria without parsing.
            mFirstParentPaintCompleted = true;
        }
        #endregion
        #region Backup Old stuff After Full Search String Removed
        /// <summary>
        /// Removes the specified part of the query.
        /// </summary>
        protected string RemoveSubString(string query, int startIndex, int length)
        {
            // Copies the characters before startIndex and from startIndex + length to the end, so
            // a length that runs past the end simply removes the rest. Example: "abcdef" with
            // start 2 and length 2 gives "abef". An empty query or an out-of-range start returns
            // the query unchanged.
            if (string.IsNullOrEmpty(query)) return query;
            if ((startIndex < 0) || (startIndex >= query.Length)) return query;

            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < startIndex; i++)
            {
                builder.Append(query[i]);
            }
            for (int i = startIndex + length; i < query.Length; i++)
            {
                builder.Append(query[i]);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Tries to find an existing command in the query based on resource name of a command
        /// </summary>
        protected string GetActionFromCommand(AFCommandActionCollection commands, string name)
        {
            // Returns an empty string when the collection or the name is empty, or when no command
            // matches. The name is first mapped through GetSearchCommandFromResource and then
            // converted to its search-command form for the lookup.
            string action = string.Empty;
            if (commands == null || commands.Count <= 0) return action;
            if (string.IsNullOrEmpty(name)) return action;

            // just in case we are not in our parent yet
            name = GetSearchCommandFromResource(name);

            string command = AFCommandAction.GetSearchCommand(name);
            AFCommandAction cmdAction = commands.FindCommandAction(command);
            if (cmdAction != null)
            {
                action = cmdAction.Action;
            }
            return action;
        }

        protected string GetActionFromCommand(string query, string name)
        {
            // Reads the action for a command straight from raw query text, using its last
            // occurrence, matched ignoring case.
            string action = string.Empty;

            // just in case we are not in our parent yet
            string command = GetSearchCommandFromResource(name);

            // The format test is made on name, not on the mapped command. When name lacks command
            // format, the mapped value is replaced by the search command for name followed by the
            // command-action separator.
            if (!AFCommandAction.HasCommandFormat(name))
            {
                command = AFCommandAction.GetSearchCommand(name) + AFCommandAction.CommandActionSeparator;
            }

            // find the last occurance of the command
            int startIndex = query.LastIndexOf(command, StringComparison.OrdinalIgnoreCase);

            // Nothing is extracted unless the command is found and at least one character follows
            // it.
            if ((startIndex >= 0) && ((startIndex + command.Length) < query.Length))
            {
                startIndex += command.Length;
                int endActionIndex = startIndex;
                // If the action opens with the action-start marker, it runs through the next
                // action-end marker, which is included. Otherwise it runs through the next command
                // separator, which is also included. Example: an action starting at 10 whose end
                // marker is at 14 has length 14 - 10 + 1 = 5.
                if (query[endActionIndex] == AFCommandAction.ActionStart[0])
                {
                    // command(action)
                    endActionIndex = query.IndexOf(AFCommandAction.ActionEnd, endActionIndex + 1, StringComparison.OrdinalIgnoreCase);
                    if (endActionIndex < 0)
                    {
                        // With no closing marker, the action runs to the end of the query.
                        endActionIndex = (query.Length - startIndex);
                    }
                    else
                    {
                        endActionIndex = endActionIndex - startIndex + 1;
                    }
                }
                else
                {
                    // command;
                    endActionIndex = query.IndexOf(AFCommandAction.CommandsSeparator, endActionIndex);
                    if (endActionIndex < 0)
                    {
                        // With no following separator, the action runs to the end of the query.
                        endActionIndex = (query.Length - startIndex);
                    }
                    else
                    {
                        endActionIndex = endActionIndex - startIndex + 1;
                    }
                }
                action = query.Substring(startIndex, endActionIndex);
            }
            return action;
        }
        #endregion
    }
}
