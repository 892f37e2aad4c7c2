/*
 * Keeps the advanced-search criteria dropdowns and the free-text search box in step with each
 * other. Typed text is split by SplitQuotedStrings into space-separated tokens that honour double
 * quotes, single quotes and backslash escapes, and each token is classed as a command or a
 * non-command. SplitQuotedValueSearch splits a value search into operands around an operator. When
 * a criteria control changes, its event handler calls UpdateCommand. UpdateCommand builds the
 * token with GetCommandText, finds any existing token for the same command, replaces it or appends
 * the new one, writes the text back, selects it and raises OnSearchChanged. While
 * SettingSearchQuery is true, UpdateCommand does nothing, so control changes do not rewrite the
 * text.
 */
using OSIsoft.AF.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.UI
{
	public partial class AFAdvancedSearchCtrl : AFBaseUserControl, ICriteriaPanel
	{
        #region Support methods

        /// <summary>
        /// Returns a new list, never null, of the non-null controls whose Visible is true, in
        /// collection order; the list is empty when the collection is null or has no items.
        /// </summary>
        private List<AFDropDownButtonCtrl> GetVisibleCriteriaControls()
        {
            List<AFDropDownButtonCtrl> controls = new List<AFDropDownButtonCtrl>();
            if ((this.mAFDropDownButtons != null) && (this.mAFDropDownButtons.Count > 0))
            {
                foreach (AFDropDownButtonCtrl ctrl in this.mAFDropDownButtons)
                {
                    if ((ctrl != null) && ctrl.Visible)
                    {
                        controls.Add(ctrl);
                    }
                }
            }
            return controls;
        }

        /// <summary>
        /// Same walk as GetVisibleCriteriaControls but ignores visibility, so hidden criteria
        /// controls are included; null entries are still skipped.
        /// </summary>
        private List<AFDropDownButtonCtrl> GetAllCriteriaControls()
        {
            List<AFDropDownButtonCtrl> controls = new List<AFDropDownButtonCtrl>();
            if ((this.mAFDropDownButtons != null) && (this.mAFDropDownButtons.Count > 0))
            {
                foreach (AFDropDownButtonCtrl ctrl in this.mAFDropDownButtons)
                {
                    if (ctrl != null)
                    {
                        controls.Add(ctrl);
                    }
                }
            }
            return controls;
        }

        /// <summary>
        /// Collects the ButtonText of each visible non-null control in collection order; duplicate
        /// texts are kept, and the result is empty rather than null when there are no controls.
        /// </summary>
        internal StringList GetVisibleCriteria()
        {
            StringList criteria = new StringList();
            if ((this.mAFDropDownButtons != null) && (this.mAFDropDownButtons.Count > 0))
            {
                foreach (AFDropDownButtonCtrl ctrl in this.mAFDropDownButtons)
                {
                    if ((ctrl != null) && ctrl.Visible)
                    {
                        criteria.Add(ctrl.ButtonText);
                    }
                }
            }
            return criteria;
        }

        // Given a name, find the dropdown with the BUTTON TEXT
        private List<AFDropDownButtonCtrl> FindDropDownButtons(string name)
        {
            // Returns null, not an empty list, when the collection is missing or the name is null
            // or empty; otherwise every control that AFDropDownButtons.MatchesName accepts, which
            // may be several or none.
            if (this.mAFDropDownButtons == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            List<AFDropDownButtonCtrl> response = new List<AFDropDownButtonCtrl>();

            foreach (AFDropDownButtonCtrl ctrl in this.mAFDropDownButtons)
            {
                if (AFDropDownButtons.MatchesName(ctrl, name))
                {
                    response.Add(ctrl);
                }
            }
            return response;
        }

        // Given a name, find the dropdown with the BUTTON TEXT
        private AFDropDownButtonCtrl FindDropDownButton(string name)
        {
            // Delegates the lookup to the collection itself and only guards against the collection
            // being absent.
            if (this.mAFDropDownButtons == null)
            {
                return null;
            }
            return this.mAFDropDownButtons.FindDropDownButton(name);
        }

        private AFDropDownButtonCtrl AddStandardDropDownButton(string name, AdvancedSearchControlType controlType, object initialValue, ToolStripItem associateItem)
        {
            // Convenience overload that passes no item list to the full overload.
            return this.AddStandardDropDownButton(name, controlType, initialValue, associateItem, null);
        }

        private AFDropDownButtonCtrl AddStandardDropDownButton(string name, AdvancedSearchControlType controlType, object initialValue, ToolStripItem associateItem, IList list)
        {
            // A null or empty name returns null before the cursor is touched, so no control is
            // created.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            AFDropDownButtonCtrl ddb = null;
            try
            {
                // The try/finally has no catch, so an exception from AddDropDownButton still
                // restores the default cursor but propagates to the caller.
                this.Cursor = Cursors.WaitCursor;
                ddb = AddDropDownButton(name, controlType, initialValue, associateItem, list);
                if (ddb != null)
                {
                    ddb.BackColor = Color.Transparent;
                    ddb.DisableInternalToolTip = false;
                    // SearchCommand is the command prefix that GetCommandText writes in front of
                    // the action and that GetCommandLocation later searches for.
                    ddb.SearchCommand = GetSearchCommandFromResource(name);

                    // Disable the resource type criteria from appearing on event frame search
                    bool eventFrameContext = this.AFEventFrameCriteria != null;
                    // This reduces to: make the control visible unless an event frame criteria
                    // object is set and the command equals the ResourceType filter name; a hidden
                    // control is still returned to the caller.
                    if ((!eventFrameContext || ((eventFrameContext) && (!string.Equals(ddb.SearchCommand, AFSearchFilter.ResourceType.ToString())))))
                    {
                        if (!ddb.Visible)
                        {
                            ddb.Visible = true;
                        }
                    }
                    // Layout is flagged for rebuilding whether or not the control was made
                    // visible.
                    this.RelayOutControls = true;

                    // The resized flag makes the width scaling happen once per control, so a
                    // control passed through here again does not have its width multiplied a
                    // second time; height is left unchanged.
                    if (!ddb.resized && AFOperations.scaleFactor > 1)
                    {
                        ddb.resized = true;
                        ddb.AttachedControl.Size = new Size(AFOperations.ScaleInt(ddb.AttachedControl.Size.Width), ddb.AttachedControl.Size.Height);
                    }
                }
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
            return ddb;
        }

        private static string GetCommandText(AFDropDownButtonCtrl dropDownButton, string action)
        {

            // A null button gives an empty string, which UpdateCommand treats as removing the
            // command.
            string ret = string.Empty;

            if (dropDownButton == null)
            {
                return ret;
            }

            // For a ValueSearch control the command prefix is dropped, so the result is only the
            // formatted action with no separator in front.
            string searchCommand = dropDownButton.SearchCommand;
            // AW3818
            //
            // Since its value search the action itself should have the search command
            //
            if (dropDownButton.ControlType == AdvancedSearchControlType.ValueSearch)
            {
                searchCommand = string.Empty;
            }
            return GetCommandText(searchCommand, action);
        }

        /// <summary>
        /// Turns a command and an action into a single search token: the action is wrapped in
        /// markers when needed, then prefixed with the command and CommandActionSeparator. A null
        /// or empty action gives an empty string whatever the command is; a null command is treated
        /// as empty.
        /// </summary>
        internal static string GetCommandText(string searchCommand, string action)
        {

            string ret = string.Empty;
            if (searchCommand == null)
            {
                searchCommand = string.Empty;
            }

            if (!string.IsNullOrEmpty(action))
            {
                // Determine if the action is already surrounded with action markers
                string fullAction = string.Empty;
                string op = string.Empty;
                // This flag is read only by the second branch below, so an operator action gets
                // wrapped even if it already carries markers.
                bool hasActionMarkers = AFCommandAction.ContainsStartAndEndMarkers(action, AFCommandAction.ActionStart, AFCommandAction.ActionEnd);
                // Operator branch: needs both a recognised leading operator and a space somewhere
                // in the action. The operator stays outside the markers and only the rest is
                // wrapped; the remainder is not trimmed, so a space that followed the operator
                // ends up inside the markers.
                if (IsOperatorQuery(action, out op) && action.Contains(' '))
                {
                    // Strip the operator from the action
                    action = action.Substring(op.Length);
                    // Action doesn't have any single quotes or double quotes so just use []
                    if (!action.Contains(AFCommandAction.ActionStart))
                    {
                        fullAction = String.Format(CultureInfo.InvariantCulture, "{0}{1}{2}{3}", op, AFCommandAction.ActionStart, action, AFCommandAction.ActionEnd);
                    }
                    // Action doesn't have any single quotes so just use single quotes
                    else if (!action.Contains(AFCommandAction.AlternativeActionStart))
                    {
                        fullAction = String.Format(CultureInfo.InvariantCulture, "{0}{1}{2}{3}", op, AFCommandAction.AlternativeActionStart, action, AFCommandAction.AlternativeActionEnd);
                    }
                    else
                    {
                        // Assume action has both single and double quotes so we will use []'s with escaping
                        fullAction = String.Format(CultureInfo.InvariantCulture, "{0}{1}{2}{3}", op, AFCommandAction.ActionStart, EscapeQuotes(action), AFCommandAction.ActionEnd);
                    }
                }
                else if (!IsAttributeValueQuery(action) && !hasActionMarkers && ((action.Contains(' ')) || (action.Contains(AFCommandAction.CommandActionSeparator)) || (action.Contains("\\")) || (action.StartsWith(AFCommandAction.ActionStart, StringComparison.Ordinal)) || (action.StartsWith(AFCommandAction.AlternativeActionStart, StringComparison.Ordinal))))
                {
                    // Action has spaces or commands so use []
                    if (!action.Contains(AFCommandAction.ActionStart))
                    {
                        fullAction = String.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", AFCommandAction.ActionStart, action, AFCommandAction.ActionEnd);
                    }
                    // Action doesn't have any single quotes so just use single quotes
                    else if (!action.Contains(AFCommandAction.AlternativeActionStart))
                    {
                        fullAction = String.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", AFCommandAction.AlternativeActionStart, action, AFCommandAction.AlternativeActionEnd);
                    }
                    else
                    {
                        // Assume action has both single and double quotes so we will use []'s with escaping
                        fullAction = String.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", AFCommandAction.ActionStart, EscapeQuotes(action), AFCommandAction.ActionEnd);
                    }
                }
                else if (IsMultipleAttributeValueQuery(searchCommand))
                {
                    fullAction = String.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", AFCommandAction.AlternativeActionStart, action, AFCommandAction.AlternativeActionEnd);
                }
                else
                {
                    // Action has no spaces or commands
                    fullAction = action;
                }

                // With an empty command the wrapped action is returned alone. Example: a command
                // of Name and an action of a b with no ActionStart in it give Name, the separator,
                // ActionStart, a b, ActionEnd.
                if (!(string.IsNullOrEmpty(searchCommand)))
                {
                    ret = String.Format("{0}{1}{2}", searchCommand, AFCommandAction.CommandActionSeparator, fullAction);
                }
                else
                {
                    ret = fullAction;
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the first operator in list order that the text starts with, compared ordinally
        /// and case-sensitively, or an empty string. The result depends on list order: if a short
        /// operator that is a prefix of a longer one comes first, the short one wins.
        /// </summary>
        private static string GetSearchOperation(string text, List<string> operators)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            // A null or empty operator list falls back to all known operators, sorted by
            // SortByLength.
            if ((operators == null) || (operators.Count <= 0))
            {
                operators = SortByLength(AFSearchOperationCtrl.GetAFSearchOperators());
                if ((operators == null) || (operators.Count <= 0))
                {
                    return string.Empty;
                }
            }

            foreach (string op in operators)
            {
                if (!string.IsNullOrEmpty(op) && text.StartsWith(op, StringComparison.Ordinal))
                {
                    return op;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Splits a value search at an unquoted, unescaped separator that is directly followed by
        /// an operator. The text before it becomes one operand, the text after it the last operand,
        /// and searchOperator is set from the operator found. Returns true only if such an operator
        /// was found. operands is never null, and searchOperator is left unchanged when no operator
        /// appears. text must not be null.
        /// </summary>
        internal static bool SplitQuotedValueSearch(string text, out List<string> operands, ref AFSearchOperator searchOperator)
        {
            operands = new List<string>();
            var searchOperators = SortByLength(AFSearchOperationCtrl.GetAFSearchOperators());
            if ((searchOperators == null) || (searchOperators.Count <= 0))
            {
                // With no known operators nothing is parsed, so operands stays empty and the
                // result is false.
                return false;
            }

            String ESCAPE_CHAR = "\\";
            bool hasOperator = false;
            StringBuilder currentTextBlock = new StringBuilder();

            char AFCommandActionSeparator = AFCommandAction.CommandActionSeparator[0];

            char AFEscapeCharacter = ESCAPE_CHAR[0];
            bool afEscapeAnnounced = false;
            bool inDoubleQuote = false;
            bool inSingleQuote = false;
            // Starting true lets a quote at position 0 open a quoted section. Afterwards a quote
            // opens only at the start, right after a separator, or right after a closing quote,
            // because every other character, spaces included, clears this flag.
            bool spaceFoundLast = true;
            bool addEmptyString = false;

            for (var i = 0; i < text.Length; i++)
            {
                bool addCurrentCharacter = true;
                char currentChar = text[i];

                // The separator counts only outside quotes and when not escaped. i is moved to the
                // next character so the operator can be tested at the text that follows.
                if (currentChar == AFCommandActionSeparator && (!afEscapeAnnounced && !inDoubleQuote && !inSingleQuote))
                {
                    i++;
                    spaceFoundLast = true;

                    string searchOp = GetSearchOperation(text.Substring(i), searchOperators);
                    if (!String.IsNullOrEmpty(searchOp))
                    {
                        hasOperator = true;

                        // This skips the rest of the operator; for an operator two characters
                        // long, i advances by one more and the loop increment lands on the first
                        // character after it.
                        i += (searchOp.Length - 1);

                        searchOperator = AFDurationControl.FindOperator(searchOp);

                        // The operand is trimmed and every occurrence of ActionEnd is removed
                        // before it is stored.
                        string op = currentTextBlock.ToString().Trim();
                        op = op.Replace(AFCommandAction.ActionEnd, "");
                        operands.Add(op);

                        currentTextBlock = new StringBuilder();

                        // [AW3813]
                        // If it's the end, we need to add an operand; which will be an
                        // empty string.
                        if (i == (text.Length - 1))
                        {
                            addEmptyString = true;
                        }
                        continue;
                    }
                    // No operator follows, so i is moved back and the separator falls through to
                    // be appended as an ordinary character; spaceFoundLast stays true, so a quote
                    // right after it can still open.
                    i--;
                }
                else if (currentChar == '\"' && (!afEscapeAnnounced && !inSingleQuote))
                {
                    // A closing double quote is dropped from the text; if nothing was collected
                    // yet, addEmptyString is set so that a pair of empty quotes can yield an empty
                    // operand. That flag is only read after the loop, when the final block is
                    // empty.
                    if (inDoubleQuote)
                    {
                        addCurrentCharacter = false;
                        inDoubleQuote = false;
                        spaceFoundLast = true;

                        // AW3020: This needs to handle "
                        if (currentTextBlock.Length == 0)
                        {
                            addEmptyString = true;
                        }
                    }
                    else
                    {
                        // An opening quote only counts where spaceFoundLast allows it; elsewhere
                        // it is appended as a literal and does not change the quote state.
                        if (spaceFoundLast)
                        {
                            inDoubleQuote = true;
                            addCurrentCharacter = false;
                        }
                    }
                }
                else
                {
                    // Single quotes behave like double quotes, and each kind is literal while
                    // inside the other kind.
                    if (currentChar == '\'' && (!afEscapeAnnounced && !inDoubleQuote))
                    {
                        if (inSingleQuote)
                        {
                            addCurrentCharacter = false;
                            inSingleQuote = false;
                            spaceFoundLast = true;

                            // AW3020: This needs to handle '
                            if (currentTextBlock.Length == 0)
                            {
                                addEmptyString = true;
                            }
                        }
                        else
                        {
                            if (spaceFoundLast)
                            {
                                inSingleQuote = true;
                                addCurrentCharacter = false;
                            }
                        }
                    }
                    else
                    {
                        // Backslashes toggle: the first one is dropped and marks the next
                        // character as escaped, and a second one is kept and clears the mark. An
                        // escaped quote or separator fails the checks above, reaches the else
                        // branch and is appended literally, so a backslash followed by a double
                        // quote yields just the double quote.
                        if (currentChar == AFEscapeCharacter)
                        {
                            afEscapeAnnounced = !afEscapeAnnounced;
                            spaceFoundLast = false;
                            if (afEscapeAnnounced)
                            {
                                addCurrentCharacter = false;
                            }
                            
                        }
                        else
                        {
                            afEscapeAnnounced = false;
                            spaceFoundLast = false;
                        }
                    }
                }

                if (addCurrentCharacter)
                {
                    currentTextBlock.Append(currentChar);
                }
            }

            // If the final block is only whitespace, the untrimmed whitespace is kept so that a
            // value made of spaces survives; otherwise the trimmed text is used.
            string currentStringWithoutTrim = currentTextBlock.ToString();
            string currentString = currentTextBlock.ToString().Trim();
            string val = currentStringWithoutTrim.Length > 0 && currentString.Length == 0 ? currentStringWithoutTrim : currentString;
            // When the text ends inside a quoted section, a matching quote character is appended
            // to the value, since the opening quote was never stored.
            if (inDoubleQuote)
            {
                val += "\"";
            }
            else if (inSingleQuote)
            {
                val += "'";
            }

            // Only a non-empty final value goes through StripAsClause, and whatever that returns
            // is added; an empty final block adds an empty operand only when addEmptyString was
            // set.
            if (!String.IsNullOrEmpty(val))
            {
                // Check to see if operand ends with AS keyword
                val = AFSearchOperationCtrl.StripAsClause(val);

                operands.Add(val);
            }
            else
            {
                if (addEmptyString)
                {
                    operands.Add(string.Empty);
                }
            }

            return hasOperator;
        }

        private static List<string> SplitQuotedStrings(string text, out List<string> commands, out List<string> nonCommands)
        {
            // Overload for callers that do not need token positions.
            TextLocations locations = null;
            return SplitQuotedStrings(text, out commands, out nonCommands, out locations);
        }

        /// <summary>
        /// Splits the text on spaces that are unquoted and not escaped. It returns every token in
        /// order and sorts each token into commands or nonCommands. textLocations records each
        /// token with its start index in text. Unlike SplitQuotedValueSearch, every character,
        /// quotes and backslashes included, is kept in the tokens, and the tokens are trimmed. text
        /// must not be null.
        /// </summary>
        internal static List<string> SplitQuotedStrings(string text, out List<string> commands, out List<string> nonCommands, out TextLocations textLocations)
		{
            string ESCAPE_CHAR = "\\";

            textLocations = new TextLocations();
            nonCommands = new List<string>();
            commands = new List<string>();
            List<string> commandAction = new List<string>();

            StringBuilder currentTextBlock = new StringBuilder();

            char AFCommandActionSeparator = AFCommandAction.CommandActionSeparator[0];

            char AFEscapeCharacter = ESCAPE_CHAR[0];
            bool attributeValueQueryFound = false;
            bool afEscapeAnnounced = false;
            bool inDoubleQuote = false;
            bool inSingleQuote = false;
            bool spaceFoundLast = true;
            bool commandActionSeparatorFound = false;

            for (int ii = 0; ii < text.Length; ii++)
            {
                char currentChar = text[ii];
                currentTextBlock.Append(currentChar);

                // Quote state follows the same rules as in SplitQuotedValueSearch, but the quote
                // characters stay in the token.
                if (currentChar == '\"' && (!afEscapeAnnounced && !inSingleQuote))
                {
                    if (inDoubleQuote)
                    {
                        inDoubleQuote = false;
                        spaceFoundLast = true;
                    }
                    else
                    {
                        if (spaceFoundLast)
                        {
                            inDoubleQuote = true;
                        }
                    }
                }
                else if (currentChar == '\'' && (!afEscapeAnnounced && !inDoubleQuote))
                {
                    if (inSingleQuote)
                    {
                        inSingleQuote = false;
                        spaceFoundLast = true;
                    }
                    else
                    {
                        if (spaceFoundLast)
                        {
                            inSingleQuote = true;
                        }
                    }
                }
                else if (currentChar == AFCommandActionSeparator && (!afEscapeAnnounced && !inDoubleQuote && !inSingleQuote))
                {
                    commandActionSeparatorFound = true;
                    spaceFoundLast = true;

                    string currentString = currentTextBlock.ToString()?.Trim();
                    // When one of these matches, the final else below stops clearing
                    // spaceFoundLast. A quote can then open anywhere later in the same token, not
                    // only right after the separator.
                    attributeValueQueryFound = IsAttributeValueQuery(currentString) || IsDateQuery(currentString) || IsValueQuery(currentString);
                }
                else if (currentChar == ' ' && (!afEscapeAnnounced && !inDoubleQuote && !inSingleQuote))
                {
                    // An unquoted space ends a token. Runs of spaces yield empty tokens, which are
                    // skipped, but the per-token state is still reset below.
                    string currentString = currentTextBlock.ToString().Trim();
                    if (!string.IsNullOrEmpty(currentString))
                    {

                        // VSTS #394879 Unable to add descendant criteria after a category.
                        if ((commandAction.Count > 0) && (string.Equals(currentString, Properties.NonTranslatable.LABEL_Keyword_As, StringComparison.OrdinalIgnoreCase) || commandAction[commandAction.Count - 1].EndsWith(" " + Properties.NonTranslatable.LABEL_Keyword_As, StringComparison.OrdinalIgnoreCase)))
                        {
                            // 'AS' keyword found so start over. Append to last string in lists
                            commandAction[commandAction.Count - 1] = commandAction[commandAction.Count - 1] + " " + currentString;
                            if (commands.Count > 0)
                            {
                                commands[commands.Count - 1] = commands[commands.Count - 1] + " " + currentString;
                            }
                        }
                        else
                        {
                            // Check for valid text command syntax
                            commandAction.Add(currentString);
                            string left = null;
                            if (commandActionSeparatorFound)
                            {
                                commands.Add(currentString);
                            }
                            else if ((IsAttributeValueQueryCommand(currentString, out left) || IsValueQueryCommand(currentString, out currentString)) && !string.IsNullOrEmpty(left))
                            {
                                commands.Add(currentString);
                            }
                            else
                            {
                                nonCommands.Add(currentString);
                            }
                        }

                        // ii is the index of the space, so the token starts ii minus its length
                        // back. Example: in ab cd the space is at 2 and ab has length 2, giving 0.
                        // A merged AS piece is still recorded as its own location.
                        int index = ii - currentString.Length;
                        textLocations.Add(new TextLocation(currentString, index));
                    }
                    // Resetting here clears the per-token flags, so the next token starts as if it
                    // followed a space.
                    currentTextBlock = new StringBuilder();
                    
                    attributeValueQueryFound = false;
                    commandActionSeparatorFound = false;
                    spaceFoundLast = true;
                }
                else if (currentChar == AFEscapeCharacter)
                {
                    // Backslashes toggle the escape mark as in SplitQuotedValueSearch, but they
                    // stay in the token.
                    afEscapeAnnounced = !afEscapeAnnounced;
                    spaceFoundLast = false;
                }
                else
                {
                    afEscapeAnnounced = false;

                    // spaceFoundLast is false unless its attribute[, value]
                    if (!attributeValueQueryFound)
                    {
                        spaceFoundLast = false;
                    }
                }
            }

            // If more text block then add text block to collection
            if (currentTextBlock.Length > 0)
            {
                string currentString = currentTextBlock.ToString().Trim();
                if (!string.IsNullOrEmpty(currentString))
                {
                    if ((commandAction.Count > 0) && commandAction[commandAction.Count - 1].EndsWith(" " + Properties.NonTranslatable.LABEL_Keyword_As, StringComparison.OrdinalIgnoreCase))
                    {
                        // 'AS' keyword found so start over. Append to last string in lists
                        commandAction[commandAction.Count - 1] = commandAction[commandAction.Count - 1] + " " + currentString;
                        if (commands.Count > 0)
                        {
                            commands[commands.Count - 1] = commands[commands.Count - 1] + " " + currentString;
                        }
                    }
                    else
                    {
                        commandAction.Add(currentString);

                        // Check for valid text command syntax
                        string left;
                        if (commandActionSeparatorFound)
                        {
                            commands.Add(currentString);
                        }
                        else if (IsAttributeValueQueryCommand(currentString, out left) && !string.IsNullOrEmpty(left))
                        {
                            commands.Add(currentString);
                        }
                        else
                        {
                            nonCommands.Add(currentString);
                        }

                    }
                    // The last token ends at the end of text, so its start is the text length
                    // minus the token length; for cd at the end of ab cd that is 5 minus 2, giving
                    // 3.
                    int index = text.Length - currentString.Length;
                    textLocations.Add(new TextLocation(currentString, index));
                }
            }
            // Returns every token, commands and non-commands alike, in text order.
            return commandAction;
        }

        private List<string> FindAllCommands(string text, bool actionOnly)
        {
            List<string> nonCommands = null;
            // Overload that discards the non-command tokens.
            return FindAllCommands(text, actionOnly, out nonCommands);
        }

        private string FindCommand(string text, string command)
        {
            // Returns the first command token that starts with the given command, or an empty
            // string. This StartsWith overload is culture-sensitive and case-sensitive.
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            List<string> nonCommands = null;
            List<string> commandActions = this.FindAllCommands(text, false, out nonCommands);
            if ((commandActions == null) || (commandActions.Count <= 0))
            {
                return string.Empty;
            }

            foreach (string str in commandActions)
            {
                if (!string.IsNullOrEmpty(str) && str.StartsWith(command))
                {
                    return str;
                }
            }
            return string.Empty;
        }

        private List<string> FindAllCommands(string text, bool actionOnly, out List<string> nonCommands)
        {
            // nonCommands is an empty list even when text is null or empty, but the method returns
            // null in that case.
            nonCommands = new List<string>();

            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            List<string> commandAction = null;
            // The second argument here is SplitQuotedStrings' commands output and its return value
            // is discarded, so only tokens classified as commands are returned; everything else
            // ends up in nonCommands.
            SplitQuotedStrings(text, out commandAction, out nonCommands);

            return commandAction;
        }

        private List<string> FindCommands(string text, string searchCommand)
		{
			// Returns null when either argument is null or empty; otherwise a list, possibly
			// empty, of the action parts of matching command tokens.
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}

			if (string.IsNullOrEmpty(searchCommand))
			{
				return null;
			}

            List<string> actions = new List<string>();
            while (true)
            {
                int index = -1;
                // Each pass searches from position 0 of the remaining text; the index found is not
                // used.
                string fullCommandActionFound = AFCommandAction.GetCommandActionForward(0, text, searchCommand, out index);
                if (string.IsNullOrEmpty(fullCommandActionFound))
                {
                    break;
                }
                // Empty action parts are skipped rather than added.
                string actionOnly = AFCommandAction.GetActionOnly(fullCommandActionFound, searchCommand);
                if (!string.IsNullOrEmpty(actionOnly))
                {
                    actions.Add(actionOnly);
                }

                // Remove action from text
                text = text.Substring(fullCommandActionFound.Length).Trim();
                if (string.IsNullOrEmpty(text))
                {
                    break;
                }
            }
            return actions;
		}

        private int FindCommandInSearch(string text, string searchCommand, out int length)
        {
			// Gives the start index and length of the command token GetCommandAction finds, or -1
			// with a length of 0 when an argument is empty or nothing matches.
			length = 0;

			if (string.IsNullOrEmpty(text))
			{
				return -1;
			}

			if (string.IsNullOrEmpty(searchCommand))
			{
				return -1;
			}

            int index = -1;
			string fullCommandActionFound = AFCommandAction.GetCommandAction(text, searchCommand, out index);
            if (!string.IsNullOrEmpty(fullCommandActionFound))
            {
				length = fullCommandActionFound.Length;
				return index;
            }
            return -1;
        }

        /// <summary>
        /// While this is true, UpdateCommand returns at once, so control changes leave the search
        /// text alone.
        /// </summary>
        protected bool SettingSearchQuery
        {
            get
            {
                return ((this.mSettingSearchQuery));
            }
            set
            {
                this.mSettingSearchQuery = value;
            }
        }

        /// <summary>
        /// Writes a criteria control's value into the search box. It builds the command text, finds
        /// where an existing token for the same command sits, replaces that token or appends or
        /// prepends the new one, then selects it. An empty action removes the command.
        /// selectCommand false skips changing the selection.
        /// </summary>
        private void UpdateCommand(AFDropDownButtonCtrl dropDownButton, string action, bool selectCommand = true)
        {
            if (this.SettingSearchQuery)
            {
                return;
            }

            bool special = false;
            // Continues only when IncludeCriteria accepts the control or reports it as special.
            if (!this.IncludeCriteria(dropDownButton, out special, true) && !special)
            {
                return;
            }

            // With a null button nothing happens and OnSearchChanged is not raised, because the
            // finally below is inside this block.
            if (dropDownButton != null)
            {
                try
                {
                    int length = 0;
                    string fullText = this.afSimpleSearchInputCtrl.Text;

                    bool matchAll = this.IsMatchAll(fullText);
                    // Strip out any commands like "real"
                    string cleanText = string.Empty;
                    if (!matchAll)
                    {
                        // In event frame search, when the whole text is not match-all, the command
                        // tokens are joined with single spaces into cleanText. Each one is also
                        // removed from a copy of the text, and IsMatchAll is tested again on what
                        // remains, which is the non-command part.
                        if (this.ExpandedModeAFIdentity == AFIdentity.EventFrameSearch)
                        {
                            List<string> otherCommands = this.FindAllCommands(fullText, false);
                            if ((otherCommands != null) && (otherCommands.Count > 0))
                            {
                                string temp = fullText;
                                StringBuilder builder = new StringBuilder();
                                foreach (string otherCommand in otherCommands)
                                {
                                    if (!string.IsNullOrEmpty(otherCommand))
                                    {
                                        if (builder.Length > 0)
                                        { builder.Append(" "); }
                                        builder.Append(otherCommand);
                                        temp = temp.Replace(otherCommand, string.Empty);
                                    }
                                }
                                cleanText = builder.ToString();
                                matchAll = this.IsMatchAll(temp);
                            }
                        }
                    }

                    // Want it back in since we are going to search for command/action
                    if (matchAll && this.ExpandedModeAFIdentity == AFIdentity.EventFrameSearch)
                    {
                        if (!(string.IsNullOrEmpty(cleanText)))
                        {
                            fullText = cleanText;
                        }
                        else
                        {
                            fullText = string.Empty;
                        }
                    }

                    int startingIndex = -1;

                    if (!(string.IsNullOrEmpty(fullText)))
                    {
                        // A control that allows several instances looks for the last
                        // case-insensitive occurrence of the text it wrote last time.
                        if ((dropDownButton.AllowMultipleControls) && (!string.IsNullOrEmpty(dropDownButton.LastSearchString)) && (fullText.Length > 0))
                        {
                            // This only works for the case where we have multiple command/action where the same command shows up more than once.  Don't think this code path will get hit normally.
                            startingIndex = fullText.LastIndexOf(dropDownButton.LastSearchString, StringComparison.OrdinalIgnoreCase);
                            if (startingIndex >= 0)
                            {
                                length = dropDownButton.LastSearchString.Length;
                            }
                        }
                        // Other controls find their existing token by command prefix through
                        // GetCommandLocation. A multi-instance control with no previous text keeps
                        // -1 and is appended.
                        if ((startingIndex < 0) && (!dropDownButton.AllowMultipleControls))
                        {
                            // Check to see if this command already exists
                            this.GetCommandLocation(dropDownButton, ref startingIndex, ref length);
                        }
                    }

                    // Now we want to replace the commandText with the new command action or just append it 
                    string oldCommand = string.Empty;
                    // oldCommand is set only when a position with a positive length was found;
                    // this chooses between replacing and adding below.
                    if ((startingIndex >= 0) && (length > 0))
                    {
                        oldCommand = fullText.Substring(startingIndex, length);
                    }
                    // With no existing token, the insert point is the end of the working text, or
                    // 0 when it is empty.
                    if (startingIndex < 0)
                    {
                        if (fullText.Length > 0)
                        { startingIndex = fullText.Length; }
                        else
                        { startingIndex = 0; }
                    }

                    // An empty result here, for example from an empty action, means the old token
                    // is removed and nothing is inserted.
                    string text = GetCommandText(dropDownButton, action).Trim();

                    if (!(string.IsNullOrEmpty(oldCommand)))
                    {
                        // We found a command that needs to be replaced

                        // Remove old command
                        fullText = fullText.Remove(startingIndex, length);

                        // Add new command or remove
                        if (!(string.IsNullOrEmpty(text)))
                        {
                            // The insert point is clamped to 0 through the current length, since
                            // the removal may have shortened the text.
                            startingIndex = Math.Min(fullText.Length, startingIndex);
                            startingIndex = Math.Max(0, startingIndex);
                            fullText = fullText.Insert(startingIndex, text);
                        }
                    }
                    else
                    {
                        // Make sure tag mask dropdown updates the right place: [AW3715] (See AF3000 Status issue)
                        FixUpTagMask(dropDownButton, ref fullText, ref startingIndex, ref text);

                        // Add new command
                        if (dropDownButton.AttachedControl.Enabled)
                        {
                            StringBuilder sb = new StringBuilder();

                            // When element or event frame criteria hold attribute value queries, a
                            // Template command goes in front of the existing text and every other
                            // command goes after it; otherwise the new command is always appended
                            // after a space.
                            if ((this.ElementCriteria != null && this.ElementCriteria.AttributeValueQueries != null 
                                    && this.ElementCriteria.AttributeValueQueries.Count() > 0) 
                                || (this.EventFrameCriteria != null && this.EventFrameCriteria.AttributeValueQueries != null 
                                    && this.EventFrameCriteria.AttributeValueQueries.Count() > 0))
                            {
                                // Attribute Value dropdown appears before/after?
                                if (string.Equals(dropDownButton.SearchCommand, SupportedKeyword.Template.ToString(), StringComparison.OrdinalIgnoreCase))
                                {
                                    sb.Append(text);
                                    sb.Append(" ");
                                    sb.Append(fullText.Trim());
                                }
                                else
                                {
                                    sb.Append(fullText.Trim());
                                    sb.Append(" ");
                                    sb.Append(text); 
                                }
                            }
                            else
                            {
                                sb.Append(fullText.Trim());
                                sb.Append(" ");
                                sb.Append(text);
                            }

                            fullText = sb.ToString();
                        }
                    }

                    // LastSearchString is recorded even when empty, which the multi-instance
                    // lookup above reads on the next call.
                    fullText = fullText.Trim();
                    dropDownButton.LastSearchString = text;

					this.afSimpleSearchInputCtrl.UpdateTextAndMakeVisible(fullText, false);
                    if (string.IsNullOrEmpty(text))
                    {
                        // In the removal case, the scroll position is clamped to the last
                        // character. For an empty text, Length minus 1 gives -1, which is raised
                        // to 0. With selectCommand the whole text is selected.
                        startingIndex = Math.Min(fullText.Length - 1, startingIndex);
                        startingIndex = Math.Max(0, startingIndex);
						this.afSimpleSearchInputCtrl.ScrollTextIntoView(startingIndex, startingIndex);
						if (selectCommand)
						{
							this.afSimpleSearchInputCtrl.SelectionStart = 0;
							this.afSimpleSearchInputCtrl.SelectionLength = Math.Max(0, fullText.Length);
						}
                        return;
                    }
                    else
                    {
                        // The new token is searched from the insert point onward, and that index
                        // and the token length drive both the input box selection and the attached
                        // control's selection.
                        int index = fullText.IndexOf(text, startingIndex);

                        length = text.Length;
                        startingIndex = index;
						this.afSimpleSearchInputCtrl.ScrollTextIntoView(startingIndex, startingIndex);
						// Don't want to hold up automated testing so we won't select the command
						if (selectCommand)
						{
							this.afSimpleSearchInputCtrl.SelectionStart = Math.Max(0, startingIndex);
							this.afSimpleSearchInputCtrl.SelectionLength = Math.Max(0, text.Length);

							// Highlight selected control
							if (dropDownButton.AttachedControl is IAdvancedSearchControl)
							{
								IAdvancedSearchControl control = dropDownButton.AttachedControl as IAdvancedSearchControl;
								if (control != null)
								{
									control.SelectionStart = Math.Max(0, index);
									control.SelectionLength = Math.Max(0, length);
								}
							}
						}
                        return;
                    }
                }
                catch (System.Exception)
                {
                    return;
                }
                finally
                {
                    this.OnSearchChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Finds where the button's command token sits in the input box's current text, not in a
        /// caller's working copy. It tokenizes with SplitQuotedStrings and leaves both ref values
        /// untouched when no token matches.
        /// </summary>
        private void GetCommandLocation(AFDropDownButtonCtrl dropDownButton, ref int startingIndex, ref int length)
        {
            List<string> commands = null;
            List<string> nonCommands = null;
            TextLocations textLocations = null;
            List<string> commandActions = SplitQuotedStrings(this.afSimpleSearchInputCtrl.Text, out commands, out nonCommands, out textLocations);

            if ((commandActions != null) && (commandActions.Count > 0))
            {
                // The command is normalised to end with the separator when it lacks the command
                // format, so the prefix match cannot hit a token that merely starts with the same
                // word.
                string searchCommand = AFCommandAction.GetSearchCommand(dropDownButton.SearchCommand);
                if (!(AFCommandAction.HasCommandFormat(searchCommand)))
                {
                    searchCommand = searchCommand + AFCommandAction.CommandActionSeparator;
                }

                int idx = textLocations.FindByCommandStartingWith(searchCommand);
                if (idx >= 0)
                {
                    TextLocation location = textLocations[idx];
                    startingIndex = location.Position;
                    length = location.Command.Length;
                }
            }
        }

        /// <summary>
        /// Acts only for the Name command. The caller's text is rebuilt from the command tokens
        /// joined by single spaces, so every non-command token is dropped, and startingIndex moves
        /// to the end of the rebuilt text. The ref changes are seen by UpdateCommand.
        /// </summary>
        private void FixUpTagMask(AFDropDownButtonCtrl dropDownButton, ref string text, ref int startingIndex, ref string newText)
        {

            if (dropDownButton == null)
            {
                return;
            }

            if (string.Equals(dropDownButton.SearchCommand, SupportedKeyword.Name.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                // Remove any existing tag mask:
                StringBuilder sb = new StringBuilder();
                List<string> nonCommands = new List<string>();
                List<string> commandActions = this.FindAllCommands(text, false, out nonCommands);
                if ((commandActions != null) && (commandActions.Count > 0))
                {
                    foreach (string commandAction in commandActions)
                    {
                        if (!string.IsNullOrEmpty(commandAction))
                        {
                            string trimmed = commandAction.Trim();
                            if (!(string.IsNullOrEmpty(trimmed)))
                            {
                                if (sb.Length > 0)
                                {
                                    sb.Append(" ");
                                }
                                sb.Append(trimmed);
                            }
                        }
                    }
                }
                text = sb.ToString();
                startingIndex = text.Length;

                // Now fix up the new command text in case the user typed the tag mask in:
                newText = newText.Trim();
                string command = string.Empty;
                // If the new action already is a tag mask, it is kept as is.
                string action = AFCommandAction.SplitCommandAction(newText, out command, false);
                if (!(string.IsNullOrEmpty(action)))
                {
                    if (IsTagMask(action))
                    {
                        return;
                    }
                }

                // Otherwise user typed text in and we should fixup some stuff
                if (nonCommands != null && nonCommands.Count == 1)
                {
                    string actionOnly = nonCommands[0];
                    if (!string.IsNullOrEmpty(actionOnly))
                    {
                        actionOnly = actionOnly.Trim();
                        if (!string.IsNullOrEmpty(actionOnly))
                        {
                            this.UpdateTextAction(dropDownButton, actionOnly);
                            newText = GetCommandText(dropDownButton, actionOnly);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the selected element's path relative to Database when an element is set; otherwise
        /// the raw text in the find control, which may be empty.
        /// </summary>
        private string GetElementFindControlText(AFElementFindCtrl find)
        {
            if (find == null)
            {
                return string.Empty;
            }

            string path = string.Empty;
            if (find.AFElement != null)
            {
                path = find.AFElement.GetPath(this.Database);
            }
            else
            {
                path = find.Text;
            }

            return path;
        }

        /// <summary>
        /// Same as GetElementFindControlText, but for event frames.
        /// </summary>
        private string GetEventFrameFindControlText(AFEventFrameFindCtrl find)
        {
            if (find == null)
            {
                return string.Empty;
            }

            string path = string.Empty;
            if (find.AFEventFrame != null)
            {
                path = find.AFEventFrame.GetPath(this.Database);
            }
            else
            {
                path = find.Text;
            }

            return path;
        }

        /// <summary>
        /// Ignored while Initializing. The find control's Tag supplies the dropdown; if it is not
        /// an AFDropDownButtonCtrl, UpdateCommand gets null and does nothing.
        /// </summary>
        private void find_AFElementUpdated(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (Initializing) { return; }
            AFElementFindCtrl find = sender as AFElementFindCtrl;
            if (find != null)
            {
                int origSelStart = -1;
                int origSelLength = 0;
                string elementText = GetElementFindControlText(find);

                this.UpdateCommand(find.Tag as AFDropDownButtonCtrl, elementText);

                // The selection saved here is the one UpdateCommand just set on the new token,
                // taken before the combo change below can alter the text.
                origSelStart = this.afSimpleSearchInputCtrl.SelectionStart;
                origSelLength = this.afSimpleSearchInputCtrl.SelectionLength;

                if (!String.IsNullOrEmpty(elementText))
                {
                    // With a non-empty element and no root element string in the criteria, All
                    // Descendants is forced off. The saved start is then restored and the current
                    // length grows by the saved length plus one; for example, a saved length of 10
                    // and a current length of 0 give 11.
                    if ((ElementCriteria != null) && string.IsNullOrEmpty(ElementCriteria.RootElementString))
                    {
                        AFDropDownButtonCtrl dropDown = this.FindDropDownButton(Properties.Resources.AS_AllDescendants);
                        if (dropDown != null)
                        {
                            // [AW3799] Set All Descendants to false since we will search the entire database. Also appending " " added a comma on expand mode
                            AFComboBox combo = dropDown.AttachedControl as AFComboBox;
                            if (combo != null)
                            {
                                combo.AFSelection = false;
                                this.afSimpleSearchInputCtrl.SelectionStart = origSelStart;
                                this.afSimpleSearchInputCtrl.SelectionLength += (origSelLength + 1);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as find_AFElementUpdated for event frames. The only difference is that the
        /// Search Full Hierarchy check box is also cleared when the criteria panel is the full
        /// event frame panel.
        /// </summary>
        private void find_AFEventFrameUpdated(object sender, System.EventArgs e)
        {
            if (Initializing) { return; }
            AFEventFrameFindCtrl find = sender as AFEventFrameFindCtrl;
            if (find != null)
            {
                int origSelStart = -1;
                int origSelLength = 0;
                string eventFrameText = GetEventFrameFindControlText(find);

                this.UpdateCommand(find.Tag as AFDropDownButtonCtrl, eventFrameText);

                origSelStart = this.afSimpleSearchInputCtrl.SelectionStart;
                origSelLength = this.afSimpleSearchInputCtrl.SelectionLength;

                if (!String.IsNullOrEmpty(eventFrameText))
                {
                    if ((EventFrameCriteria != null) && string.IsNullOrEmpty(EventFrameCriteria.RootEventFrameString))
                    {
                        AFDropDownButtonCtrl dropDown = this.FindDropDownButton(Properties.Resources.AS_AllDescendants);
                        if (dropDown != null)
                        {
                            // [AW3799] Set All Descendants to false since we will search the entire database. Also appending " " added a comma on expand mode
                            AFComboBox combo = dropDown.AttachedControl as AFComboBox;
                            if (combo != null)
                            {
                                combo.AFSelection = false;
                                this.afSimpleSearchInputCtrl.SelectionStart = origSelStart;
                                this.afSimpleSearchInputCtrl.SelectionLength += (origSelLength + 1);
                            }
                        }

                        // SearchFullHierarchy as well.
                        AFEventFrameSearchCriteriaFull criteriaFull = this.CriteriaPanel as AFEventFrameSearchCriteriaFull;
                        if (criteriaFull != null && criteriaFull.chkSearchFullHierarchy != null)
                        {
                            criteriaFull.chkSearchFullHierarchy.Checked = false;
                        }
                    }
                }
            }
        }

        protected AFElementTemplate LastElementTemplateSelected
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.mLastElementTemplateSelected;
            }
            set
            {
                // Autocomplete is rebuilt only when the value differs by the inequality operator,
                // and only for the EventFrame or Element identities. The attribute value button
                // check runs on every set, even when nothing changed.
                bool changed = (this.mLastElementTemplateSelected != value);
                this.mLastElementTemplateSelected = value;
                if (changed)
                {
                    if (this.ExpandedModeAFIdentity == AFIdentity.EventFrame)
                    {
                        BuildEventFrameAutoComplete();
                    }
                    else if (this.ExpandedModeAFIdentity == AFIdentity.Element)
                    {
                        BuildElementAutoComplete();
                    }
                }

                CheckAttributeValueButtonEnabled();
            }
        }

        protected AFAttributeTemplate LastAttributeTemplateSelected
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this.mLastAttributeTemplateSelected;
            }
            // A plain store with no side effects, unlike LastElementTemplateSelected.
            set
            {
                this.mLastAttributeTemplateSelected = value;
            }
        }

        /// <summary>
        /// Reloads the attribute template combo from the given element template while keeping the
        /// typed selection. The combo's text is saved, the list cleared and refilled, and the same
        /// name reselected if the new template has it. A null template leaves the combo empty.
        /// </summary>
        private void UpdateTheAttributeTemplateCombo(AFElementTemplate template)
        {
            if (this.AttributeTemplateCtrl != null)
            {
                AFComboBox combo = this.AttributeTemplateCtrl.AttachedControl as AFComboBox;
                if (combo != null)
                {
                    string attributeTemplate = combo.EditedObjectString;
                    combo.ClearList();
                    if (template != null)
                    {
                        combo.InitializeObject(template.AttributeTemplates);
                        if (!string.IsNullOrEmpty(attributeTemplate))
                        {
                            AFAttributeTemplate found = template.AttributeTemplates[attributeTemplate];
                            if (found != null)
                            {
                                combo.AFSelection = found;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// On a PI System at 2.10 or later, or whenever the query is valid, the action is the
        /// attribute value query text. Otherwise the action stays empty, and UpdateCommand then
        /// removes the command from the search text.
        /// </summary>
        private void searchOperation_FieldUpdated(object sender, System.EventArgs e)
        {
            AFSearchOperationCtrl so = sender as AFSearchOperationCtrl;
            if (so != null)
            {
                string action = string.Empty;

                if ((AFHelper.PISystemVersionIsMinimum(mPISystem, new Version(2, 10)) || (so.IsValidAttributeValueQuery)))
                {
                    action = AFSearchOperationCtrl.GetString(so.GetAttributeValueQuery());
                }

                this.UpdateCommand(so.Tag as AFDropDownButtonCtrl, action);
            }
        }

        /// <summary>
        /// True only for the Element Type, All Descendants and Search Full Hierarchy dropdowns,
        /// matched by name; false for null.
        /// </summary>
        private bool IsRawDataDropDownButton(AFDropDownButtonCtrl dropDownButton)
        {
            if (dropDownButton == null)
            {
                return false;
            }
            if (AFDropDownButtons.MatchesName(dropDownButton, Properties.Resources.AS_ElementType))
            {
                return true;
            }
            if (AFDropDownButtons.MatchesName(dropDownButton, Properties.Resources.AS_AllDescendants))
            {
                return true;
            }
            if (AFDropDownButtons.MatchesName(dropDownButton, Properties.Resources.AS_SearchFullHierarchy))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
