/*
 * Turns parsed search commands into AF search criteria and keeps the control's stored criteria in
 * step with them: attribute-value, duration, creation-date and modify-date queries, plus start and
 * end times. Each Get… method starts from whatever FindDefault returns for the matching criteria
 * property and replaces it with queries built from the matching commands. Once there are commands
 * to read, it pushes the result through an Update… call in a finally block, so the stored criteria
 * change even when parsing throws. Attribute queries go through GetAFAttributeValueQuery, which
 * resolves an operand against the last selected element template and its base templates, and flips
 * the operator when the operands are written in reverse. The Query property reads and writes the
 * simple search text box, moving onto the UI thread with Invoke when needed, and further helpers
 * attach text-box and date-picker editors to drop-down buttons and raise the control's public
 * events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Globalization;
using System.Linq.Expressions;
using System.Text;
using System.Windows.Forms;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.EventFrame;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;
using OSIsoft.AF.UI.Properties;
using OSIsoft.AF.UI.Search;

namespace OSIsoft.AF.UI
{
    /// <summary>
    /// Class associated with a control which allows the user to build a complex search string.
    /// </summary>
    public partial class AFAdvancedSearchCtrl : AFBaseUserControl, ICriteriaPanel
    {
        #region Method

        /// <summary>
        /// Gets the list of query conditions based on the commands entered in the control.
        /// </summary>
        /// <param name="commands">The commands input by the user.</param>
        /// <returns>Array of AFAttributeValueQuery</returns>
        public AFAttributeValueQuery[] GetAttributeQueries(AFCommandActionCollection commands)
        {
            // The criteria property name depends on the expanded mode, because event frames and
            // elements each have their own AttributeValueQueries property. Any other mode leaves
            // the name empty, and the method returns null before touching stored state.
            string name = string.Empty;
            if (this.ExpandedModeAFIdentity == AFIdentity.EventFrame)
            {
                name = NameOf<AFEventFrameCriteria>.Property<AFAttributeValueQuery[]>(e => e.AttributeValueQueries);
            }
            else if (this.ExpandedModeAFIdentity == AFIdentity.Element)
            {
                name = NameOf<AFElementCriteria>.Property<AFAttributeValueQuery[]>(e => e.AttributeValueQueries);
            }

            if (string.IsNullOrEmpty(name)) return null;

            // The starting value is whatever FindDefault yields for that property; the as cast
            // makes it null if it is not an AFAttributeValueQuery array. With no commands, this
            // default is returned unchanged and no Update call is made.
            AFAttributeValueQuery[] queries = FindDefault(name, null, this.ExpandedModeAFIdentity) as AFAttributeValueQuery[];
            if (commands != null && commands.Count > 0)
            {
                // The list stays null until a query is actually built, which is how the code later
                // tells "no command produced a query" apart from "commands produced queries".
                var list = default(List<AFAttributeValueQuery>);
                // Collects the recognised attribute-query command texts, separated by spaces, to
                // be stored as the query string alongside the parsed queries.
                var commandText = new StringBuilder();
                try
                {
                    // Null commands and multiple-attribute-value commands are skipped; only
                    // commands that IsAttributeValueQueryCommand accepts add text and, when
                    // possible, a query.
                    foreach (AFCommandAction command in commands)
                    {
                        // Check that the command is valid and was recognized
                        if (command != null && !IsMultipleAttributeValueQuery(command.Command))
                        {
                            string action;
                            if (IsAttributeValueQueryCommand(command, out action))
                            {
                                // A separator goes in only between entries, so two commands give
                                // "a b" with no leading space.
                                if (commandText.Length > 0)
                                    commandText.Append(" ");
                                commandText.Append(GetCommandText(string.Empty, action));

                                // A query is built only when the PI System is at least 2.10 or an
                                // element template has been selected. Otherwise the command still
                                // adds to the stored text but produces no query, which matches the
                                // precondition GetAFAttributeValueQuery enforces by throwing.
                                if (AFHelper.PISystemVersionIsMinimum(mPISystem, new Version(2, 10)) || LastElementTemplateSelected != null)
                                {
                                    // Unlike the duration and date methods, a failing command is
                                    // not caught here, so the exception leaves the method. Because
                                    // queries has not yet been reassigned, the finally block then
                                    // stores the default queries together with the command text
                                    // gathered so far.
                                    AFAttributeValueQuery query = GetAFAttributeValueQuery(command);
                                    if (list == null)
                                        list = new List<AFAttributeValueQuery>();

                                    list.Add(query);
                                }
                            }
                        }
                    }

                    // If no command produced a query, the defaults are kept and copied into a new
                    // list; with no defaults either, the result is an empty array.
                    if (list == null && queries != null && queries.Length > 0)
                    {
                        list = new List<AFAttributeValueQuery>(queries);
                    }
                    else if (list == null)
                    {
                        list = new List<AFAttributeValueQuery>();
                    }

                    queries = list.ToArray();
                }
                finally
                {
                    // An empty array becomes null, so "no queries" has a single form both in
                    // stored criteria and in the return value.
                    if (queries != null && queries.Length == 0)
                        queries = null;
                    // Runs on success and on exception alike, so the stored attribute queries and
                    // their text always reflect the last parse; the text has its quotes escaped
                    // before it is stored.
                    UpdateAttributeQueries(queries);
                    UpdateAttributeQueryString(EscapeQuotes(commandText.ToString()));
                }
            }

            return queries;
        }

        /// <summary>
        /// Gets an array of AFDurationQuery based on the commands entered in the control.
        /// </summary>
        /// <param name="commands">The commands input by the user.</param>
        /// <returns>Array of AFDurationQuery</returns>
        public AFDurationQuery[] GetDurationQueries(AFCommandActionCollection commands)
        {
            // Same pattern as the attribute queries, but the property name always comes from
            // AFEventFrameCriteria.DurationQueries; the expanded mode is only passed on to
            // FindDefault.
            AFDurationQuery[] queries = FindDefault(NameOf<AFEventFrameCriteria>.Property<AFDurationQuery[]>(e => e.DurationQueries), null, this.ExpandedModeAFIdentity) as AFDurationQuery[];
            if (commands != null && commands.Count > 0)
            {
                var list = default(List<AFDurationQuery>);
                try
                {
                    // Commands are matched by a case-insensitive comparison with the keyword built
                    // from the duration-query resource, so letter case in the typed keyword does
                    // not matter.
                    string durationCommand = AFCommandAction.GetSearchCommand(Resources.AS_DurationQuery);
                    foreach (AFCommandAction command in commands)
                    {
                        // Check that the command is valid and was recognized
                        if (command != null && string.Equals(command.Command, durationCommand, StringComparison.OrdinalIgnoreCase))
                        {
                            // Each command is parsed on its own: a bad one raises ParsingError
                            // with the exception message and is dropped, while the others still
                            // become queries.
                            try
                            {
                                AFDurationQuery query = GetAFDurationQuery(command);

                                if (list == null)
                                    list = new List<AFDurationQuery>();

                                list.Add(query);
                            }
                            catch (Exception ex)
                            {
                                OnParsingError(new ParsingErrorEventArgs(ex.Message));
                            }
                        }
                    }

                    // The defaults are used only when no command produced a query; a single good
                    // command replaces all of the defaults.
                    if (list == null && queries != null && queries.Length > 0)
                    {
                        list = new List<AFDurationQuery>(queries);
                    }
                    else if (list == null)
                    {
                        list = new List<AFDurationQuery>();
                    }

                    queries = list.ToArray();
                }
                finally
                {
                    // The Update call runs even when matching commands all failed, so in that case
                    // the defaults, or null, are written back.
                    if (queries != null && queries.Length == 0)
                        queries = null;
                    UpdateDurationQueries(queries);
                }
            }

            return queries;
        }

        /// <summary>
        /// Builds creation-date queries from commands whose keyword matches the creation-date
        /// resource, following the same default, fallback, null-normalising and update steps as
        /// GetDurationQueries.
        /// </summary>
        public AFDateQuery[] GetCreationDateQueries(AFCommandActionCollection commands)
        {
            AFDateQuery[] queries = FindDefault(NameOf<AFEventFrameCriteria>.Property<AFDateQuery[]>(e => e.CreationDateQueries), null, this.ExpandedModeAFIdentity) as AFDateQuery[];

            if (commands != null && commands.Count > 0)
            {
                var list = default(List<AFDateQuery>);
                try
                {
                    string createDateCommand = AFCommandAction.GetSearchCommand(Resources.AS_CreationDate);
                    foreach (AFCommandAction command in commands)
                    {
                        // Check that the command is valid and was recognized
                        if (command != null && string.Equals(command.Command, createDateCommand, StringComparison.OrdinalIgnoreCase))
                        {
                            try
                            {
                                // A null result is skipped rather than added, so the stored array
                                // never holds a null element.
                                var query = GetAFDateQuery(command);

                                if (query != null)
                                {
                                    if (list == null)
                                        list = new List<AFDateQuery>();
                                    list.Add(query);
                                }
                            }
                            catch (Exception ex)
                            {
                                OnParsingError(new ParsingErrorEventArgs(ex.Message));
                            }
                        }
                    }

                    if (list == null && queries != null && queries.Length > 0)
                    {
                        list = new List<AFDateQuery>(queries);
                    }
                    else if (list == null)
                    {
                        list = new List<AFDateQuery>();
                    }

                    queries = list.ToArray();
                }
                finally
                {
                    if (queries != null && queries.Length == 0)
                        queries = null;
                    UpdateCreationDateQueries(queries);
                }
            }
            return queries;
        }

        /// <summary>
        /// Same flow as GetCreationDateQueries; only the resource keyword that commands must match
        /// and the UpdateModifyDateQueries call differ.
        /// </summary>
        public AFDateQuery[] GetModifyDateQueries(AFCommandActionCollection commands)
        {
            AFDateQuery[] queries = FindDefault(NameOf<AFEventFrameCriteria>.Property<AFDateQuery[]>(e => e.ModifyDateQueries),
                null, this.ExpandedModeAFIdentity) as AFDateQuery[];

            if (commands != null && commands.Count > 0)
            {
                var list = default(List<AFDateQuery>);
                try
                {
                    string createDateCommand = AFCommandAction.GetSearchCommand(Resources.AS_ModifyDate);
                    foreach (AFCommandAction command in commands)
                    {
                        // Check that the command is valid and was recognized
                        if (command != null && string.Equals(command.Command, createDateCommand, StringComparison.OrdinalIgnoreCase))
                        {
                            try
                            {
                                var query = GetAFDateQuery(command);

                                if (query != null)
                                {
                                    if (list == null)
                                        list = new List<AFDateQuery>();

                                    list.Add(query);
                                }
                            }
                            catch (Exception ex)
                            {
                                OnParsingError(new ParsingErrorEventArgs(ex.Message));
                            }

                        }
                    }

                    if (list == null && queries != null && queries.Length > 0)
                    {
                        list = new List<AFDateQuery>(queries);
                    }
                    else if (list == null)
                    {
                        list = new List<AFDateQuery>();
                    }

                    queries = list.ToArray();
                }
                finally
                {
                    if (queries != null && queries.Length == 0)
                        queries = null;
                    UpdateModifyDateQueries(queries);
                }
            }
            return queries;
        }

        /// <summary>
        /// Returns null for a null or empty operator list and a new empty list otherwise; the
        /// contents of the operators are not read.
        /// </summary>
        private List<string> GetOperands(List<string> operators)
        {
            if (operators == null || operators.Count <= 0)
                return null;
            var operands = new List<string>();

            return operands;
        }

        /// <summary>
        /// Substitutes the quoted values with their index values.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="quotedValues">The quoted values.</param>
        /// <returns></returns>
        private static string SubstituteQuotedValues(string action, out List<string> quotedValues)
        {
            // The out list is always assigned, even for empty input, so callers can read it
            // without a null check.
            quotedValues = new List<string>();

            if (string.IsNullOrEmpty(action))
                return action;

            // Go through all the characters in the string
            bool inQuotedBlock = false;
            // Characters between a pair of single quotes collect here; each closing quote stores
            // the value and starts a fresh builder.
            var quotedValue = new StringBuilder();
            var textOutSideQuotes = new StringBuilder();
            for (int i = 0; i < action.Length; i++)
            {
                char ch = action[i];
                // Single quotes toggle the state and are never copied into a value; characters
                // outside quotes are ignored in this pass.
                if (ch == '\'') 
                {
                    if (inQuotedBlock)
                    {
                        quotedValues.Add(quotedValue.ToString()); // The keyword in quotes is now added to quotedValues
                        quotedValue = new StringBuilder();
                        inQuotedBlock = false;
                    }
                    // We either reset quotedValue and exit the block or we enter the block
                    else
                    {
                        inQuotedBlock = true;
                    }
                }
                else if (inQuotedBlock)
                {
                    quotedValue.Append(ch);
                }
            }

            // An opening quote with no closing one keeps everything after it as a final value.
            // Because the replacement below looks for the closed form, for example 'abc', such an
            // unterminated value is recorded but left unchanged in the returned string.
            if (inQuotedBlock) // There was a single quote and nothing in the string after; append the last text
            {
                quotedValues.Add(quotedValue.ToString());
            }
            else if (textOutSideQuotes.Length > 0)
            {
                quotedValues.Add(textOutSideQuotes.ToString()); 
            }

            if (quotedValues.Count > 0)
            {
                // Each quoted value, together with its quotes, becomes %index. For example, Name =
                // 'a b' AND Desc = 'x' records [a b, x] and returns Name = %0 AND Desc = %1, so
                // spaces inside quotes no longer split the action. String.Replace changes every
                // occurrence, so a value quoted twice maps both copies to index 0.
                for (int i = 0; i < quotedValues.Count; i++)
                    action = action.Replace(string.Format(CultureInfo.InvariantCulture, "'{0}'", quotedValues[i]), string.Format(CultureInfo.InvariantCulture, "%{0}", i));
            }

            return action;
        }

        /// <summary>
        /// Reverts the quoted value substitution.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="quotedValues">The quoted values.</param>
        /// <returns></returns>
        private string UndoSubstituteQuotedValues(string action, List<string> quotedValues)
        {
            // Reverses SubstituteQuotedValues by replacing each %index marker with its value
            // wrapped in single quotes, in index order. Empty input, or no recorded values,
            // returns the action unchanged.
            if (string.IsNullOrEmpty(action))
                return action;

            if (quotedValues == null || quotedValues.Count <= 0)
                return action;

            for (int i = 0; i < quotedValues.Count; i++)
                action = action.Replace(string.Format(CultureInfo.InvariantCulture, "%{0}", i), string.Format(CultureInfo.InvariantCulture, "'{0}'", quotedValues[i]));

            return action;
        }

        /// <summary>
        /// Returns the value operations.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="operators">The operators.</param>
        /// <param name="allowEmptyOperands">if set to <c>true</c> [allow empty operands].</param>
        /// <returns></returns>
        private static AFValueOperation GetValueOperations(string action, List<string> operators, bool allowEmptyOperands)
        {
            // Null is returned for empty input or an empty operator list, and also whenever no
            // operator can be placed in the text.
            if (string.IsNullOrEmpty(action) || operators == null || operators.Count <= 0)
                return null;

            var found = false;
            var left = new StringBuilder();
            var right = new StringBuilder();
            // This value is only a placeholder: it is overwritten whenever found becomes true and
            // is never used otherwise.
            AFSearchOperator searchOperator = AFSearchOperator.LessThan;

            // Split the incoming string based on resulting array being of size 3
            string[] splitString = action.Split(' ');

            // Exactly three space-separated tokens are read as left, operator and right, as in
            // Temp >= 50. The middle token must equal a list entry exactly, because List.Contains
            // is case-sensitive; if it does not, the method returns null without trying the
            // substring search below.
            if (splitString.Length == 3)
            {
                left.Append(splitString[0]);
                right.Append(splitString[2]);

                if (operators.Contains(splitString[1]))
                {
                    found = true;
                    searchOperator = AFSearchOperationCtrl.GetSearchOperator(splitString[1]);
                }
            }
            else
            {
                // Otherwise, operators are tried in list order, and the first one found anywhere
                // decides the split at its last occurrence. The order therefore matters: for
                // Temp>=50, the list [>, >=] finds > at index 4 and leaves =50 as the right side,
                // while [>=, >] gives Temp and 50.
                foreach (var op in operators)
                {
                    int index = action.LastIndexOf(op, StringComparison.OrdinalIgnoreCase);
                    // A match at the start (when empty operands are not allowed), or one that ends
                    // at the last character, stops the whole loop with break rather than continue.
                    // Later operators are then never tried, and null is returned.
                    if (index >= 0)
                    {
                        // If empty expressions are not allowed, if the operator occurs as the first characters
                        if (!allowEmptyOperands && index == 0)
                            break;
                        // If the operator occurs as the last character of the string; not verifying this results in an IndexOutOfRange exception when searching
                        if (index + op.Length >= action.Length)
                            break;

                        // Text before the operator becomes the left operand and text after it the
                        // right; both are trimmed below, so surrounding spaces never reach the
                        // AFValueOperation.
                        left.Append(action.Substring(0, index));
                        right.Append(action.Substring(index + op.Length));

                        searchOperator = AFSearchOperationCtrl.GetSearchOperator(op);

                        found = true;
                        break;
                    }
                }
            }

            if (!found)
                return null;

            // Operant1 and 2
            string leftOperand = left.ToString().Trim();
            string rightOperand = right.ToString().Trim();

            return new AFValueOperation(searchOperator, leftOperand, rightOperand);
        }

        /// <summary>
        /// Returns a duration operation based on the operator identified in the action.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="operators">The operators.</param>
        /// <returns>Duration value operation</returns>
        private AFValueOperation GetDurationOperations(string action, List<string> operators)
        {
            // Same parsing as GetValueOperations, except that an operator at the very start is
            // always rejected and the operator text is mapped through AFDurationQueryCtrl instead
            // of AFSearchOperationCtrl.
            if (string.IsNullOrEmpty(action) || operators == null || operators.Count <= 0)
                return null;

            var found = false;
            var left = new StringBuilder();
            var right = new StringBuilder();
            var searchOperator = AFSearchOperator.LessThan;

            // Split the incoming string based on resulting array being of size 3
            string[] splitString = action.Split(' ');

            if (splitString.Length == 3)
            {
                left.Append(splitString[0]);
                right.Append(splitString[2]);

                if (operators.Contains(splitString[1]))
                {
                    found = true;
                    searchOperator = AFDurationQueryCtrl.GetSearchOperator(splitString[1]);
                }
            }
            else
            {
                foreach (var op in operators)
                {
                    // LastIndexOf picks the last occurrence, so when the operator appears twice,
                    // the left operand takes everything up to the second one.
                    int index = action.LastIndexOf(op, StringComparison.OrdinalIgnoreCase);
                    if (index >= 0)
                    {
                        // if the operator occurs as the first character of the string
                        if (index == 0)
                            break;
                        // if the operator occurs as the last character of the string
                        if (index + op.Length >= action.Length)
                            break;

                        left.Append(action.Substring(0, index));
                        right.Append(action.Substring(index + op.Length));

                        searchOperator = AFDurationQueryCtrl.GetSearchOperator(op);

                        found = true;
                        break;
                    }
                }
            }

            if (!found)
                return null;

            // Operant1 and 2
            string leftOperand = left.ToString().Trim();
            string rightOperand = right.ToString().Trim();

            return new AFValueOperation(searchOperator, leftOperand, rightOperand);
        }

        /// <summary>
        /// Gets the attribute template associated with an AFElementTemplate.
        /// </summary>
        /// <param name="elementTemplate">The element template.</param>
        /// <param name="name">The name of the AFAttributeTemplate.</param>
        /// <returns>AFAttributeTemplate</returns>
        private AFAttributeTemplate GetAttributeTemplate(AFElementTemplate elementTemplate, string name)
        {
            // A null template or an empty name returns null before any lookup.
            if (elementTemplate == null)
                return null;

            if (string.IsNullOrEmpty(name))
                return null;

            AFAttributeTemplate attributeTemplate = null;
            try
            {
                // The name is looked up on the template first, then on each BaseTemplate in turn
                // until one has it or the chain ends. An attribute defined on the derived template
                // therefore wins over an inherited one with the same name.
                attributeTemplate = elementTemplate.AttributeTemplates[name];
                while (attributeTemplate == null)
                {
                    AFElementTemplate baseTemplate = elementTemplate.BaseTemplate;
                    elementTemplate = baseTemplate;
                    if (baseTemplate == null)
                        break;
                    attributeTemplate = baseTemplate.AttributeTemplates[name];
                }
            }
            catch (Exception) { }

            // Any exception during the walk is swallowed while attributeTemplate is still null, so
            // the caller gets null just as for a name defined nowhere in the chain.
            return attributeTemplate;
        }

        /// <summary>
        /// Sorts the inlist based on the length of the string.
        /// </summary>
        /// <param name="inList">The in list.</param>
        /// <returns>Sorted Inlist</returns>
        internal static List<string> SortByLength(List<string> inList)
        {
            // Returns a new list ordered longest first without modifying the input; null or empty
            // input is returned as it is.
            if (inList == null || inList.Count <= 0)
                return inList;

            var list = new List<string>(inList);
            // Every pair (i, j) is compared, and the entries are swapped when the i-th string is
            // longer, which leaves the list in descending length order. For example, [a, bbb, cc]
            // becomes [bbb, a, cc] at i = 1 and [bbb, cc, a] at i = 2. Equal lengths are never
            // swapped directly, and the cost is n squared comparisons.
            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 0; j < list.Count; j++)
                {
                    if (list[i].Length > list[j].Length)
                    {
                        var temp = list[i] as string;
                        list[i] = list[j];
                        list[j] = temp;
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Mirrors an ordering operator for operands written in reverse, since 50 &lt; Temp means
        /// the same as Temp &gt; 50. Equality, containment and wildcard operators read the same
        /// both ways and come back unchanged, as does any value not listed.
        /// </summary>
        internal static AFSearchOperator SwapDirection(AFSearchOperator searchOperator)
        {
            switch (searchOperator)
            {
                case AFSearchOperator.GreaterThan:
                    searchOperator = AFSearchOperator.LessThan;
                    break;
                case AFSearchOperator.GreaterThanOrEqual:
                    searchOperator = AFSearchOperator.LessThanOrEqual;
                    break;
                case AFSearchOperator.LessThan:
                    searchOperator = AFSearchOperator.GreaterThan;
                    break;
                case AFSearchOperator.LessThanOrEqual:
                    searchOperator = AFSearchOperator.GreaterThanOrEqual;
                    break;
                case AFSearchOperator.Equal:
                case AFSearchOperator.NotEqual:
                case AFSearchOperator.Contains:
                case AFSearchOperator.NotContains:
                case AFSearchOperator.WildcardMatch:
                    break;
            }
            return searchOperator;
        }

        /// <summary>
        /// Gets the attribute value query for the search command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>AF Attribute Value Query</returns>
        private AFAttributeValueQuery GetAFAttributeValueQuery(AFCommandAction command)
        {
            // A null command or an empty action returns the default query from
            // AFSearchOperationCtrl instead of throwing.
            if (command == null || string.IsNullOrEmpty(command.Action))
                return AFSearchOperationCtrl.DefaultAttributeValueQuery;

            // Before 2.10, this method has no path that builds a query without an attribute
            // template, so it throws unless an element template has been selected.
            if (!AFHelper.PISystemVersionIsMinimum(mPISystem, new Version(2, 10)) && LastElementTemplateSelected == null)
                throw new InvalidOperationException(Resources.ERR_ElementTemplateIsNotSet);

            List<string> operatorList = null;
            var defaultSearchOperator = AFDurationControl.DefaultSearchOperator;
            string action = command.Action;
            // SplitQuotedValueSearch fills the operand list and may update defaultSearchOperator
            // through the ref argument; if it does not, the AFDurationControl default is kept.
            if (!SplitQuotedValueSearch(action, out operatorList, ref defaultSearchOperator))
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ERR_NoValidOperation, command.Action));

            // Exactly two operands are required, one of which is expected to name an attribute:
            // Temp = 50 passes, while any other count throws.
            if (operatorList == null || operatorList.Count != 2)
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ERR_AttibuteValueQueryIsNotFormedCorrectly, command.Action));

            string name = operatorList[0]; // name or value1. 
            string value = operatorList[1]; // value or name2. 

            AFAttributeTemplate attributeTemplate = null;
            bool originalOrder = true;
            // First try: operand 0 as the attribute name, looked up on the last selected element
            // template and its base templates.
            attributeTemplate = GetAttributeTemplate(LastElementTemplateSelected, name); 

            // Second try: operand 1 as the name, for input written as 50 = Temp. originalOrder
            // becomes false even if this lookup also fails, but it is only read once a template
            // has been found.
            if (attributeTemplate == null)
            {
                // Swap name and value because the input was value = name instead of name = value
                originalOrder = false; // so we can swap the operator positively.
                name = operatorList[1];
                attributeTemplate = GetAttributeTemplate(LastElementTemplateSelected, name);
                if (attributeTemplate != null)
                    value = operatorList[0];
            }
            else
            {
                value = operatorList[1];
            }

            // From 2.10 on, an unknown name is not an error. The query is built without a
            // template, using operand 0 as the attribute path set through UserSettings and operand
            // 1 as the value, in the typed order and with the operator unchanged.
            if (AFHelper.PISystemVersionIsMinimum(mPISystem, new Version(2, 10)) && attributeTemplate == null)
            {
                // Because we could not find an attributeTemplate based on the name, there might be a value associated specified. 
                AFAttributeValueQuery valueQuery = new AFAttributeValueQuery(null,
                    defaultSearchOperator, operatorList[1], null);

                UserSettings.SetQueryAttributePath(ref valueQuery, operatorList[0]);

                return valueQuery;
            }
            else if (attributeTemplate != null)
            {
                // Reversed input flips the operator, so 50 < Temp becomes Temp > 50 before the
                // query is built from the resolved template.
                if (!originalOrder) // The order of the operators was value = name instead of name = value and is the reason that no attribute was found.
                    defaultSearchOperator = SwapDirection(defaultSearchOperator);
                return AFSearchOperationCtrl.GetAttributeValueQuery(attributeTemplate, defaultSearchOperator, value);
            }

            // Reached only before 2.10, when neither operand names an attribute. Every occurrence
            // of the action text is removed from the simple search box before the exception is
            // thrown.
            if (attributeTemplate == null)
            {
                // Remove the erroneous search term from the text box.
                afSimpleSearchInputCtrl.Text = afSimpleSearchInputCtrl.Text.Replace(command.Action, "");
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ERR_NoValidAttributeTemplate, action));
            }

            throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ERR_NoValidOperation, action));
        }

        /// <summary>
        /// Gets the EventFrameDuration Query for a given search command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns></returns>
        private AFDurationQuery GetAFDurationQuery(AFCommandAction command)
        {
            // A null command or an empty action returns the default duration query. Otherwise
            // parsing goes to AFDurationControl, and a false valid flag becomes an
            // InvalidOperationException that names the action.
            if (command == null || string.IsNullOrEmpty(command.Action))
                return AFDurationQueryCtrl.DefaultDurationQuery;

            string action = command.Action;
            bool valid = false;
            AFDurationQuery durationQuery = AFDurationControl.GetDurationQuery(action, ref valid);

            if (!valid)
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ERR_NoValidDurationOperator, action));

            return durationQuery;
        }

        /// <summary>
        /// Gets the date query for the given search command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns></returns>
        private AFDateQuery GetAFDateQuery(AFCommandAction command)
        {
            // Mirrors GetAFDurationQuery using AFDateQueryControl; the exception message uses the
            // general no-valid-operation resource text.
            if (command == null || string.IsNullOrEmpty(command.Action))
                return AFDateQueryControl.DefaultDateQuery;

            string action = command.Action;
            bool valid = false;
            AFDateQuery dateQuery = AFDateQueryControl.GetDateQuery(action, ref valid);
            if (!valid)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, Resources.ERR_NoValidOperation, action));
            }
            return dateQuery;
        }

        /// <summary>
        /// Gets Start Time from the search commands.
        /// </summary>
        /// <param name="commands">The commands.</param>
        /// <returns></returns>
        public string StartTime(AFCommandActionCollection commands)
        {
            // The starting value is what FindDefault returns for the StartTime property, with
            // AFEventFrameCriteria.DefaultStartTime passed as its second argument; a result that
            // is not a string becomes null through the as cast.
            string startTime = FindDefault(NameOf<AFBaseEventFrameCriteria>.Property<string>(e => e.StartTime), AFEventFrameCriteria.DefaultStartTime, this.ExpandedModeAFIdentity) as string;
            try
            {
                // This early return still passes through finally, so the default is written back
                // through UpdateStartTime even when there are no commands.
                if (commands == null || commands.Count <= 0)
                    return startTime;

                // GetActionFromCommand looks up the action for the start-time keyword; an empty
                // result leaves the default in place.
                string startCommand = GetActionFromCommand(commands, Resources.AS_StartTime);
                if (!string.IsNullOrEmpty(startCommand))
                {
                    startTime = startCommand;

                    // The AFTime is built only as a check, and any failure is swallowed, so text
                    // that AFTime cannot parse is still stored and returned unchanged.
                    try
                    {
                        // Check if it's a valid AFTime
                        AFTime time = new AFTime(startTime);
                    }
                    catch { }
                }
            }
            finally
            {
                UpdateStartTime(startTime);
            }

            return startTime;
        }

        /// <summary>
        /// Gets the end time from the search commands.
        /// </summary>
        /// <param name="commands">The commands.</param>
        /// <returns></returns>
        public string EndTime(AFCommandActionCollection commands)
        {
            // Same steps as StartTime for the EndTime property and keyword: UpdateEndTime runs in
            // finally on every path, and the text is kept even when AFTime rejects it.
            string endTime = FindDefault(NameOf<AFBaseEventFrameCriteria>.Property<string>(e => e.EndTime), AFEventFrameCriteria.DefaultEndTime, this.ExpandedModeAFIdentity) as string;
            try
            {
                if (commands == null || commands.Count <= 0)
                    return endTime;

                string endCommand = GetActionFromCommand(commands, Resources.AS_EndTime);
                if (!string.IsNullOrEmpty(endCommand))
                {
                    endTime = endCommand;

                    try
                    {
                        // Check if it's a valid AFTime
                        AFTime time = new AFTime(endTime);
                    }
                    catch { }
                }
            }
            finally
            {
                UpdateEndTime(endTime);
            }
            return endTime;
        }

        /// <summary>
        /// Without a window handle there is no text to read, so an empty string is returned.
        /// </summary>
        private string GetQuery()
        {
            if (!IsHandleCreated)
                return String.Empty;

            string query = string.Empty;

            try
            {
                // Off the UI thread, the method calls itself again through Invoke so the text box
                // is read on its owning thread. Any exception is swallowed, and an empty string
                // comes back.
                if (InvokeRequired)
                {
                    GetQueryDelegate d = new GetQueryDelegate(GetQuery);
                    query = this.Invoke(d) as string;
                }
                else
                {
                    query = afSimpleSearchInputCtrl.Text;
                }
            }
            catch (Exception) { }

            return query;
        }

        // Sets the simple search text while the initializing state is saved
        private void SetSimpleSearchText(string text)
        {
            // The initializing state is saved as true around the assignment and restored in
            // finally, so it is put back even if setting Text throws.
            try
            {
                SaveInitializingState(true);

                afSimpleSearchInputCtrl.Text = text;
            }
            finally
            {
                RestoreInitializingState();
            }
        }

        /// <summary>
        /// A write is dropped silently when no handle exists yet, while the getter returns an empty
        /// string in that case.
        /// </summary>
        private void SetQuery(string query)
        {
            if (!IsHandleCreated) return;

            try
            {
                // Calls from another thread are forwarded through Invoke with the query as the
                // single argument; exceptions are swallowed.
                if (InvokeRequired)
                {
                    SetQueryDelegate d = new SetQueryDelegate(SetQuery);
                    Invoke(d, new object[] { query });
                }
                else
                {
                    // Text is selected both before and after the replacement, so the new query
                    // ends up fully selected in the search box.
                    afSimpleSearchInputCtrl.SelectAllText();
                    SetSimpleSearchText(query);
                    afSimpleSearchInputCtrl.SelectAllText();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns true when the context menu has an item whose Name matches the remove-menu
        /// resource, ignoring case, and whose Tag is a drop-down button; a null menu gives false.
        /// </summary>
        private bool ContainsRemove(ContextMenuStrip contextMenuStrip)
        {
            if (contextMenuStrip == null)
                return false;

            foreach (ToolStripMenuItem item in contextMenuStrip.Items)
            {
                if (item != null && string.Equals(Resources.MENU_AdvancedSearchRemove, item.Name, StringComparison.OrdinalIgnoreCase) && item.Tag is AFDropDownButtonCtrl)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Acts only when the button has no attached control yet, so a second call does not add a
        /// second editor.
        /// </summary>
        private void AddTextBox(AFDropDownButtonCtrl dropDownButton, object initialValue)
        {
            if (dropDownButton != null && dropDownButton.AttachedControl == null)
            {
                string text = initialValue != null ? initialValue.ToString() : string.Empty;
                AFTextBoxCtrl textBox = new AFTextBoxCtrl();
                textBox.Text = text;
                // The button and the text box reference each other, the button through
                // AttachedControl and the box through Tag.
                dropDownButton.AttachedControl = textBox;
                textBox.Tag = dropDownButton;
                // A non-empty initial value seeds LastSearchString with its trimmed command text;
                // if that text trims to empty, LastSearchString is left as it was.
                if (!string.IsNullOrEmpty(text))
                {
                    string commandText = GetCommandText(dropDownButton, text);
                    commandText = commandText.Trim();
                    if (!string.IsNullOrEmpty(commandText))
                        dropDownButton.LastSearchString = commandText;
                }
                // The handler is attached after the initial text is set, so that assignment does
                // not raise text_TextChanged.
                textBox.TextChanged += new EventHandler(text_TextChanged);
                // After it is added, the box gets the default text-box size and RelayOutControls
                // is set to true.
                AddControl(textBox);
                textBox.Size = GetDefaultSize(TextBoxDefaultWidth, TextBoxDefaultHeight);
                RelayOutControls = true;
            }
        }

        /// <summary>
        /// Date-picker counterpart of AddTextBox, with the same one-editor-per-button guard.
        /// </summary>
        private void AddDate(AFDropDownButtonCtrl dropDownButton, object initialValue)
        {
            if (dropDownButton != null && dropDownButton.AttachedControl == null)
            {
                if (initialValue == null)
                    initialValue = string.Empty;

                AFDateTimePickerCtrl datePicker = new AFDateTimePickerCtrl();
                datePicker.ShowTimesHelpContext = true;
                // A string goes to Text and a DateTime or AFTime value goes through
                // InitializeObject; any other type is ignored, leaving the picker's own initial
                // text.
                if (initialValue is string)
                {
                    datePicker.Text = initialValue as string;
                }
                else if (initialValue is DateTime || initialValue is AFTime)
                {
                    datePicker.InitializeObject(initialValue);
                }
                // The picker takes the button's Name as well as the Tag link back to the button.
                datePicker.Name = dropDownButton.Name;
                dropDownButton.AttachedControl = datePicker;
                datePicker.Tag = dropDownButton;
                // LastSearchString is seeded from the picker's Text after initialisation, so a
                // DateTime or AFTime value is seeded in the picker's text form rather than as the
                // raw object.
                if (!string.IsNullOrEmpty(datePicker.Text))
                {
                    string commandText = GetCommandText(dropDownButton, datePicker.Text);
                    commandText = commandText.Trim();
                    if (!string.IsNullOrEmpty(commandText))
                        dropDownButton.LastSearchString = commandText;
                }
                datePicker.TextChanged += new EventHandler(text_TextChanged);
                AddControl(datePicker);
                datePicker.Size = GetDefaultSize(TextBoxDefaultWidth, TextBoxDefaultHeight);
                RelayOutControls = true;
            }
        }

        private void AddMultipleSelection(AFDropDownButtonCtrl dropDownButton, IList list, object initialValue)
        {
        }
        #endregion

        #region Events
        /// <summary>
        /// The delegate called when a parsing error occurs when building the search string.
        /// </summary>
        public event EventHandler<ParsingErrorEventArgs> ParsingError;
        /// <summary>
        /// Called when a parsing error occurs when building the search string.
        /// </summary>
        /// <param name="e">The <see cref="OSIsoft.AF.UI.ParsingErrorEventArgs" /> instance containing the event data.</param>
        protected virtual void OnParsingError(ParsingErrorEventArgs e)
        {
            // A handler's exception is caught and discarded, so it never reaches the code that
            // raised the event, although a throwing handler does stop any subscribers after it.
            // Every On… method below uses the same guard.
            try
            {
                if (ParsingError != null)
                    ParsingError(this, e);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Handler signature for SearchCleared, which OnSearchCleared raises with this control as
        /// the sender.
        /// </summary>
        public delegate void SearchClearedEventHandler(object sender, EventArgs e);
        [Description("Event raised when the user clears the search.")]
        [Category("AF")]
        public event SearchClearedEventHandler SearchCleared;
        /// <summary>
        /// Called when [search cleared].
        /// </summary>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected virtual void OnSearchCleared(EventArgs e)
        {
            try
            {
                if (SearchCleared != null)
                    SearchCleared(this, e);
            }
            catch (Exception) { }
        }


        /// <summary>
        /// Handler signature for SearchChanged, raised by OnSearchChanged with this control as the
        /// sender.
        /// </summary>
        public delegate void SearchChangedEventHandler(object sender, EventArgs e);
        [Description("Event raised when the user changes the search text.")]
        [Category("AF")]
        public event SearchChangedEventHandler SearchChanged;
        /// <summary>
        /// Called when [search changed].
        /// </summary>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected virtual void OnSearchChanged(EventArgs e)
        {
            try
            {
                if (SearchChanged != null)
                    SearchChanged(this, e);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Handler signature for OpenCloseButtonClicked, raised by OnOpenCloseButtonClicked.
        /// </summary>
        public delegate void ButtonClickedEventHandler(object sender, EventArgs e);
        [Description("Event raised when open/close button is clicked.")]
        [Category("AF")]
        public event ButtonClickedEventHandler OpenCloseButtonClicked;
        /// <summary>
        /// Called when [open close button clicked].
        /// </summary>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected virtual void OnOpenCloseButtonClicked(EventArgs e)
        {
            try
            {
                if (OpenCloseButtonClicked != null)
                    OpenCloseButtonClicked(this, e);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Handler signature for SearchColumnChanged, raised by OnSearchColumnChanged.
        /// </summary>
        public delegate void SearchColumnChangedEventHandler(object sender, EventArgs e);
        [Description("Event raised when the user changes one of search column checks")]
        [Category("AF")]
        public event SearchColumnChangedEventHandler SearchColumnChanged;
        /// <summary>
        /// Called when [search column changed].
        /// </summary>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected virtual void OnSearchColumnChanged(EventArgs e)
        {
            try
            {
                if (SearchColumnChanged != null)
                    SearchColumnChanged(this, e);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Handler signature for IncludeChildrenChanged, raised by OnIncludeChildrenChanged.
        /// </summary>
        public delegate void IncludeChildrenChangedEventHandler(object sender, EventArgs e);
        [Description("Event raised when the user changes the Include Children menu item.")]
        [Category("AF")]
        public event IncludeChildrenChangedEventHandler IncludeChildrenChanged;
        /// <summary>
        /// Called when [include children changed].
        /// </summary>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected virtual void OnIncludeChildrenChanged(EventArgs e)
        {
            try
            {
                if (IncludeChildrenChanged != null)
                    IncludeChildrenChanged(this, e);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// EnterKeyPressed passes a CancelEventArgs, so a handler can set Cancel, and the same
        /// object carries that value back to whoever called OnEnterKeyPressed.
        /// </summary>
        public delegate void EnterKeyPressedEventHandler(object sender, CancelEventArgs e);
        [Description("Event raised when the user hits the enter key while in the text box.")]
        [Category("AF")]
        public event EnterKeyPressedEventHandler EnterKeyPressed;
        /// <summary>
        /// Called when [enter key pressed].
        /// </summary>
        /// <param name="e">The <see cref="CancelEventArgs" /> instance containing the event data.</param>
        protected virtual void OnEnterKeyPressed(CancelEventArgs e)
        {
            try
            {
                if (EnterKeyPressed != null)
                    EnterKeyPressed(this, e);
            }
            catch (Exception) { }
        }

        public delegate void CriteriaVisibilityChangedEventHandler(object sender, EventArgs e);
        [Description("Event raised when a criteria's visibility changes in the dropdown.")]
        [Category("AF")]
        public event CriteriaVisibilityChangedEventHandler CriteriaVisibilityChanged;
        /// <summary>
        /// Called when [criteria visibility changed].
        /// </summary>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected virtual void OnCriteriaVisibilityChanged(EventArgs e)
        {
            // While criteria are being preloaded, the event is skipped entirely, before any
            // subscriber is called.
            if (this.PreloadingCriteria) // plug-in in PE calls query before PE has been initialized and placed into the expanded mode. The search box must be empty in order to save the mode. 
                return;

            try
            {
                if (CriteriaVisibilityChanged != null)
                    CriteriaVisibilityChanged(this, e);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Handler signature for AFTextSearchOptionChanged, raised by OnAFTextSearchOptionChanged.
        /// </summary>
        public delegate void AFTextSearchOptionChangedEventHandler(object sender, EventArgs e);
        [Description("Event raised when the user changes AFUITextSearchOption.")]
        [Category("AF")]
        public event AFTextSearchOptionChangedEventHandler AFTextSearchOptionChanged;
        /// <summary>
        /// Called when [AF text search option changed].
        /// </summary>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected virtual void OnAFTextSearchOptionChanged(EventArgs e)
        {
            try
            {
                if (AFTextSearchOptionChanged != null)
                    AFTextSearchOptionChanged(this, e);
            }
            catch (Exception) { }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the query string.
        /// </summary>
        [Localizable(true)]
        [DefaultValue((string)null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        [Browsable(false)]
        [Description("Gets or sets the query string.")]
        [Category("AF")]
        public string Query
        {
            // Both accessors go through the handle and thread checks in GetQuery and SetQuery, so
            // a read before the handle exists gives an empty string and a write at that point is
            // ignored.
            [DebuggerStepThrough]
            get { return GetQuery(); }
            set { SetQuery(value); }
        }
        #endregion

    }
}
