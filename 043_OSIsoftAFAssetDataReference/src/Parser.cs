/*
 * Recursive-descent evaluator that turns an expression string into a double together with a status
 * object. Evaluate resets the read position, and GetToken reads one token at a time into the
 * shared fields token, tokType and expIdx. Each EvalExp level consumes the operators of its own
 * precedence and asks the next level down for its operands, ending in Atom. Statuses from the
 * operands are merged with CombineStatus, and a severe status turns division or modulo by zero
 * into NaN instead of an error. Variables A to Z live in instance arrays that persist across
 * calls, and the bOnlyParse flag lets if/then/else walk the branch not taken without evaluating
 * it.
 */
namespace OSIsoft.AF.Asset.DataReference
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Text;

    public class Parser
    {
        /// <summary>
        /// Possible error encounted by the parser
        /// </summary>
        private enum Errors
        {
            SYNTAX,
            UNBALPARENS,
            NOEXP,
            DIVBYZERO,
            UNINITIALIZED
        }

        /// <summary>
        /// Each token belongs to a type
        /// </summary>
        private enum Types
        {
            /// <summary>
            /// Set at end of input, or when GetToken meets a character no branch accepts; the token
            /// is then empty.
            /// </summary>
            NONE,
            DELIMITER,
            VARIABLE,
            NUMBER,
            /// <summary>
            /// Text between double quotes; it is accepted only as the sole argument of digstate.
            /// </summary>
            STRING,
            /// <summary>
            /// Replacement text for a span starting with '%' that SubstitutionHelper recognized and
            /// the substituter changed; Atom converts it to a number.
            /// </summary>
            SUBSTITUTION
        }

        /// <summary>
        /// Token identifying double.NaN
        /// </summary>
        private const string doubleNaN = "NaN";

        /// <summary>
        /// Token identifying positive infinity
        /// </summary>
        private const string doubleInfinity = "Infinity";

        /// <summary>
        /// Token identifying positive infinity
        /// </summary>
        private const string doublePosInfinity = "+Infinity";

        /// <summary>
        /// Token identifying negative infinity
        /// </summary>
        private const string doubleNegInfinity = "-Infinity";

        /// <summary>
        /// holds the parsed expression
        /// </summary>
        private string exp;

        /// <summary>
        /// position in the exp string
        /// </summary>
        private int expIdx;

        /// <summary>
        /// holds the parsed token
        /// </summary>
        private string token;

        /// <summary>
        /// Category of the current token, set together with it by GetToken; keywords such as if,
        /// then and else are recognized only when this is VARIABLE.
        /// </summary>
        private Types tokType;

        /// <summary>
        /// Values of variables A through Z, indexed by letter minus 'A'; they persist across
        /// Evaluate calls on the same instance.
        /// </summary>
        private double[] vars = new Double[26];

        /// <summary>
        /// Marks which slots have been assigned; FindVar throws for a slot still false, so reading
        /// B before any assignment to B fails.
        /// </summary>
        private bool[] initialized = new Boolean[26];

        /// <summary>
        /// Status stored with each variable and returned with its value by FindVar; a false flag is
        /// stored as null.
        /// </summary>
        private object[] statuses = new Object[26];

        /// <summary>
        /// Message of the last failed Evaluate; a later successful call does not clear it.
        /// </summary>
        private string errorString;

        /// <summary>
        /// When true, the evaluators still consume tokens but skip arithmetic, function calls,
        /// variable lookups and assignments; if/then/else sets it for the branch not taken.
        /// </summary>
        private bool bOnlyParse;

        /// <summary>
        /// Optional; when null, GetToken never attempts a substitution and '%' is always read as
        /// the modulo operator.
        /// </summary>
        private readonly ISubstituter _substituter;

        /// <summary>
        /// Creates a new instance of Parser.
        /// </summary>
        public Parser()
        {
            this.errorString = string.Empty;
        }

        internal Parser(ISubstituter substituter)
        {
            // A null substituter is allowed and behaves like the parameterless constructor.
            _substituter = substituter;
            this.errorString = string.Empty;
        }

        /// <summary>
        /// holds the error string returned by the parser. 
        /// </summary>
        /// <returns>error string returned by parser</returns>
        public string ErrorString()
        {
            return errorString;
        }

        /// <summary>
        /// Evaluate is the single entry point of the parser.
        /// It evaluates the expression expr using the current values 
        /// of the variables stored in the variable array global
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Exception is used only to construct the error string and then it is re-thrown.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "We throw exception with error message when expression is null.")]
        public double Evaluate(string expression, out object status)
        {
            // Resets only the tokenizer; variable values and statuses from earlier calls are kept.
            this.exp = expression;
            this.expIdx = 0;
            status = null;

            try
            {
                // Every EvalExp level expects the current token to be read already, so the first
                // one is fetched here.
                GetToken();

                // An empty or all-blank expression has no first token.
                if (string.IsNullOrEmpty(this.token))
                {
                    ThrowParserException(Errors.NOEXP); // no expression present
                    status = true;
                    return 0;
                }

                double result;

                // The grammar starts at the assignment level, so 'A = 2 + 3' stores 5 in A and
                // also returns 5.
                EvalExpAssignment(out result, out status);
                // An Exception status is raised instead of being returned; other statuses reach
                // the caller through the out parameter. A ParserException raised here is wrapped
                // below like any parse error.
                if (status is Exception)
                {
                    throw (Exception)status;
                }

                // Leftover input means the grammar stopped early; for '2 3', 2 is parsed and the
                // loop stops at the token 3, which is still current here.
                if (!string.IsNullOrEmpty(this.token) || this.expIdx < this.exp.Length)
                {
                    ThrowParserException(Errors.SYNTAX);  // last token must be null
                }

                return result;
            }
            catch (ParserException exc)
            {
                if (expression != null)
                {
                    // The message combines the caught exception and the expression text through a
                    // resource format; the new exception carries only this string.
                    errorString = string.Format(Properties.Resources.Culture, Properties.Resources.ERR_Expression, exc, expression);
                }
                else
                {
                    errorString = exc.ToString();
                }

                throw new ParserException(errorString);
            }
        }

        /// <summary>
        /// Stores a value and status in the slot named by the first letter of var,
        /// case-insensitively, so 'b' and 'Bx' both set slot 1. Names whose first character falls
        /// outside A to Z are ignored without error.
        /// </summary>
        public void AssignVar(string var, double result, object status)
        {
            if (!string.IsNullOrEmpty(var))
            {
                int index = char.ToUpperInvariant(var[0]) - 'A';

                if ((index >= 0) && (index < this.vars.Length))
                {
                    this.vars[index] = result;
                    this.initialized[index] = true;

                    // A status of false means no flag, so it is stored as null; true and non-bool
                    // statuses are kept as given.
                    var bStatus = status as bool?;
                    if (bStatus != null && !bStatus.Value)
                    {
                        status = null;
                    }

                    this.statuses[index] = status;
                }
            }
        }

        /// <summary>
        /// Merges two statuses: a null yields the other, a non-bool status wins with the first
        /// argument taking precedence, and two bools are ORed. For example, (false, true) gives
        /// true, (ex, true) gives ex and (true, ex) gives ex.
        /// </summary>
        internal static object CombineStatus(object status1, object status2)
        {
            if (status2 == null)
            {
                return status1;
            }

            if (status1 == null)
            {
                return status2;
            }

            var status1Boolean = status1 as bool?;
            if (status1Boolean == null)
            {
                return status1;
            }

            var status2Boolean = status2 as bool?;
            if (status2Boolean == null)
            {
                return status2;
            }

            return (bool)status1 || (bool)status2;
        }

        /// <summary>
        /// Severe means non-null and not a bool, such as an Exception object; only then does
        /// division or modulo by zero yield NaN instead of throwing.
        /// </summary>
        private static bool StatusIsSevere(object status)
        {
            var statusBoolean = status as bool?;
            return !(status == null || statusBoolean != null);
        }

        /// <summary>
        /// Evaluate an assignment expression
        /// </summary>
        /// <param name="result"></param>
        /// <param name="status"></param>
        private void EvalExpAssignment(out double result, out object status)
        {
            // Needs one token of lookahead: a variable followed by '=' is an assignment, and
            // anything else is an ordinary expression that starts with that variable.
            if (tokType == Types.VARIABLE)
            {
                var temp = string.Copy(token);
                Types tempTokenType = this.tokType;

                GetToken();
                if (this.token != "=")
                {
                    // Steps expIdx back by the length of the token just read so that the next
                    // GetToken reads it again, then makes the saved variable token current once
                    // more.
                    PutBack();  // return the "=" to the input stream
                    token = string.Copy(temp);  // restore old token
                    tokType = tempTokenType;
                }
                else
                {
                    // process the assignment
                    GetToken(); // get next part of the expressiom

                    // The right-hand side starts at the or level, so assignments do not chain: 'A
                    // = B = 1' stops at the second '=' and fails.
                    EvalExpOr(out result, out status);

                    // Skipped inside an unselected if branch, so its assignment has no effect.
                    if (!bOnlyParse)
                    {
                        // The assigned value is also the expression's result.
                        AssignVar(temp, result, status);
                    }

                    return;
                }
            }

            EvalExpOr(out result, out status);
        }

        /// <summary>
        /// Evaluate the bool computation. 
        /// </summary>
        /// <param name="result"></param>
        /// <param name="status"></param>
        private void EvalExpOr(out double result, out object status)
        {
            double partialResult;
            object partialStatus = null;

            this.EvalExpAnd(out result, out status);

            // The keyword is matched case-insensitively. Operands are truncated to long and
            // combined bitwise, so 1 or 2 gives 3 and 0.9 or 0 gives 0.
            while (string.Compare(this.token, "or", StringComparison.OrdinalIgnoreCase) == 0)
            {
                this.GetToken();
                this.EvalExpAnd(out partialResult, out partialStatus);

                if (!bOnlyParse)
                {
                    result = (long)result | (long)partialResult;
                    status = CombineStatus(status, partialStatus);
                }
            }
        }

        /// <summary>
        /// Evaluate the bool computation. 
        /// </summary>
        /// <param name="result"></param>
        /// <param name="status"></param>
        private void EvalExpAnd(out double result, out object status)
        {
            double partialResult;
            object partialStatus = null;

            this.EvalExpNot(out result, out status);

            // Same bitwise rule on long values: 6 and 3 gives 2 and 1 and 2 gives 0, so only
            // operands of 0 and 1 behave as a logical and.
            while (string.Compare(this.token, "and", StringComparison.OrdinalIgnoreCase) == 0)
            {
                this.GetToken();
                this.EvalExpNot(out partialResult, out partialStatus);

                if (!bOnlyParse)
                {
                    result = (long)result & (long)partialResult;
                    status = CombineStatus(status, partialStatus);
                }
            }
        }

        /// <summary>
        /// Evaluate the not operator
        /// </summary>
        /// <param name="result"></param>
        /// <param name="status"></param>
        private void EvalExpNot(out double result, out object status)
        {
            string op = string.Empty;

            // A single not is taken here and applies to a whole comparison: 'not 2 > 3' is not(0),
            // which is 1.
            if (string.Compare(token, "not", StringComparison.OrdinalIgnoreCase) == 0)
            {
                op = token;
                this.GetToken();
            }

            this.EvalExpCompare(out result, out status);
            if (!bOnlyParse && string.Compare(op, "not", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // This is a logical not: 0 becomes 1, and any other value, including NaN, becomes
                // 0.
                result = (result == 0.0) ? 1 : 0;
            }
        }

        /// <summary>
        /// Evaluate the compare statement (i.e. ==, !=, more less, etc)
        /// </summary>
        /// <param name="result"></param>
        /// <param name="status"></param>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", MessageId = "System.String.Equals(System.String)", Justification = "Ignoring casing")]
        private void EvalExpCompare(out double result, out object status)
        {
            string op;
            double partialResult;
            object partialStatus = null;

            this.EvalExpAddOrSubtract(out result, out status);

            // Only these six spellings are comparisons, and a single '=' ends the loop.
            // Comparisons chain left to right on their 0/1 results: 3 > 2 > 1 becomes 1 > 1, which
            // is 0.
            while (((op = token) == "<>" || op == "==" || op == "<=" || op == "<" || op == ">=" || op == ">"))
            {
                GetToken();
                this.EvalExpAddOrSubtract(out partialResult, out partialStatus);
                if (bOnlyParse)
                {
                    // In parse-only mode the operand is consumed, but the result and status stay
                    // unchanged.
                    continue;
                }

                // With NaN as an operand, every comparison gives 0 except '<>', which gives 1.
                status = CombineStatus(status, partialStatus);
                switch (op)
                {
                    case "<>":
                        result = (result != partialResult) ? 1.0 : 0.0;
                        break;
                    case "==":
                        result = (result == partialResult) ? 1.0 : 0.0;
                        break;
                    case "<=":
                        result = (result <= partialResult) ? 1.0 : 0.0;
                        break;
                    case "<":
                        result = (result < partialResult) ? 1.0 : 0.0;
                        break;
                    case ">=":
                        result = (result >= partialResult) ? 1.0 : 0.0;
                        break;
                    case ">":
                        result = (result > partialResult) ? 1.0 : 0.0;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Add or subtract two terms
        /// </summary>
        /// <param name="result"></param>
        /// <param name="status"></param>
        private void EvalExpAddOrSubtract(out double result, out object status)
        {
            double partialResult;
            string op;
            object partialStatus = null;

            this.EvalExpMultiplyOrDivide(out result, out status);

            // Left associative: 10 - 4 - 3 is (10 - 4) - 3 = 3.
            while ((op = this.token) == "+" || op == "-")
            {
                this.GetToken();

                this.EvalExpMultiplyOrDivide(out partialResult, out partialStatus);

                if (!bOnlyParse)
                {
                    status = CombineStatus(status, partialStatus);
                    switch (op)
                    {
                        // add or subtract
                        case "-":
                            result = result - partialResult;
                            break;
                        case "+":
                            result = result + partialResult;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Multiply or divide two factors
        /// </summary>
        /// <param name="result"></param>
        /// <param name="status"></param>
        private void EvalExpMultiplyOrDivide(out double result, out object status)
        {
            string op;
            double partialResult = 0.0;
            object partialStatus = null;

            this.EvalExpExponent(out result, out status);

            // 'mod' is matched case-sensitively, unlike or, and and not. '%' arrives here as a
            // delimiter only when GetToken made no substitution for it.
            while ((op = this.token) == "*" || op == "/" || op == "%" || op == "mod")
            {
                this.GetToken();

                this.EvalExpExponent(out partialResult, out partialStatus);

                if (bOnlyParse)
                {
                    continue;
                }

                status = CombineStatus(status, partialStatus);
                switch (op)
                {
                    case "*":
                        result *= partialResult;
                        break;
                    case "/":
                        if (partialResult != 0.0)
                        {
                            result /= partialResult;
                        }
                        else
                        {
                            // A zero divisor yields NaN only when the status is already severe;
                            // otherwise it is a division-by-zero error.
                            if (StatusIsSevere(status))
                            {
                                result = double.NaN;
                            }
                            else
                            {
                                ThrowParserException(Errors.DIVBYZERO);
                            }
                        }

                        break;

                    case "%":
                    case "mod":
                        if (partialResult != 0.0)
                        {
                            // IEEERemainder rounds the quotient to the nearest integer: 7 mod 3 is
                            // 7 - 3*2 = 1, and 5 mod 3 is 5 - 3*2 = -1.
                            result = Math.IEEERemainder(result, partialResult);

                            // ensure the result is positive
                            if (result < 0)
                            {
                                // Adding the divisor's magnitude moves a negative remainder into
                                // [0, |divisor|), so -1 becomes 2 for 5 mod 3, and -7 mod 3 also
                                // gives 2.
                                result += Math.Abs(partialResult);
                            }
                        }
                        else
                        {
                            if (StatusIsSevere(status))
                            {
                                result = double.NaN;
                            }
                            else
                            {
                                ThrowParserException(Errors.DIVBYZERO);
                            }                            
                        }

                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Process an exponent
        /// </summary>
        /// <param name="result"></param>
        /// <param name="status"></param>
        private void EvalExpExponent(out double result, out object status)
        {
            double partialResult;

            object partialStatus = null;

            // The operand comes from the unary level, so a leading minus binds tighter than '^':
            // -2 ^ 2 is (-2)^2 = 4.
            this.EvalExpUnary(out result, out status);

            // Uses if rather than while, and recurses for the right operand, so '^' is right
            // associative: 2 ^ 3 ^ 2 = 2 ^ 9 = 512.
            if (this.token == "^")
            {
                this.GetToken();

                // next operand
                this.EvalExpExponent(out partialResult, out partialStatus);

                if (!bOnlyParse)
                {
                    status = CombineStatus(status, partialStatus);
                    // A zero exponent gives 1 for any base, without calling Math.Pow.
                    if (0 == partialResult)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = Math.Pow(result, partialResult);
                    }
                }
            }
        }

        /// <summary>
        /// Evaluate a unary + or -
        /// </summary>
        /// <param name="result"></param>
        /// <param name="status"></param>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", MessageId = "System.String.Equals(System.String)", Justification = "Ignoring casing")]
        private void EvalExpUnary(out double result, out object status)
        {
            string op = string.Empty;

            // A '+' is recognized only as a delimiter token and a '-' by its text alone. One sign
            // is taken, so '--2' leaves the second '-' for the next level, which rejects it as a
            // syntax error.
            if (((this.tokType == Types.DELIMITER) && (this.token == "+")) || (this.token == "-"))
            {
                op = this.token;
                this.GetToken();
            }

            this.EvalExpFunction(out result, out status);

            if (!bOnlyParse && op == "-")
            {
                    result = -result;
            }
        }

        /// <summary>
        /// Evaluate a mathematical-type function
        /// </summary>
        /// <param name="result"></param>
        /// <param name="status"></param>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", MessageId = "System.String.ToLower(System.Globalization.CultureInfo)", Justification = "Value is passed onto the FunctionParser")]
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", MessageId = "System.String.ToLower", Justification = "Value is passed onto the FunctionParser")]
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", MessageId = "System.String.Equals(System.String)", Justification = "Ignoring casing")]
        private void EvalExpFunction(out double result, out object status)
        {
            double x = 0;
            double y = 0;
            // These start as false rather than null, so an absent argument passes a no-flag bool
            // to FunctionParser.
            object xStatus = false;
            object yStatus = false;

            if (this.tokType == Types.VARIABLE && string.Compare(this.token, "if", StringComparison.OrdinalIgnoreCase) == 0)
            {
                double ifVal = 0;
                double thenVal = 0;
                double elseVal = 0;
                object ifStatus = null;
                object elseStatus = null;

                GetToken();
                // The condition is read at the or level, so it cannot contain an assignment; its
                // status becomes the base of the result's status.
                EvalExpOr(out ifVal, out status);

                if (this.tokType != Types.VARIABLE || string.Compare(this.token, "then", StringComparison.OrdinalIgnoreCase) != 0)
                {
                    result = 0.0;
                    ThrowParserException(Errors.SYNTAX);
                }

                // Both branches are always parsed so that the token stream moves past them. The
                // branch not taken runs with bOnlyParse set, which skips its assignments, variable
                // lookups and divide-by-zero checks. The finally blocks restore the caller's flag
                // even when a syntax error is thrown.
                bool savedOnlyParse = bOnlyParse;
                try
                {
                    // Only a condition of exactly 0 selects else; NaN counts as true because NaN
                    // == 0 is false.
                    if (ifVal == 0)
                    {
                        bOnlyParse = true;     
                    }

                    GetToken();
                    // Branches go through EvalExpAssignment, so 'if X > 0 then A = 1 else A = 2'
                    // assigns A only in the branch that is chosen.
                    EvalExpAssignment(out thenVal, out ifStatus);

                    if (this.tokType != Types.VARIABLE || string.Compare(this.token, "else", StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        result = 0.0;
                        ThrowParserException(Errors.SYNTAX);
                    }
                }
                finally
                {
                    bOnlyParse = savedOnlyParse;
                }

                if (ifVal != 0)
                {
                    bOnlyParse = true;
                }

                try
                {
                    GetToken();
                    EvalExpAssignment(out elseVal, out elseStatus);
                }
                finally
                {
                    bOnlyParse = savedOnlyParse;
                }

                // The result comes from the selected branch only, and that branch's status is
                // merged with the condition's status.
                if (ifVal != 0)
                {
                    result = thenVal;
                    status = CombineStatus(status, ifStatus);
                }
                else
                {
                    result = elseVal;
                    status = CombineStatus(status, elseStatus);
                }

                return;
            }

            // Any other all-lowercase identifier is taken as a function name and must be followed
            // by '('. An identifier containing an uppercase letter, such as A, goes on to
            // EvalExpParens, so variables are read here only when not written in lowercase.
            if (this.tokType == Types.VARIABLE && this.token.ToLowerInvariant() == this.token)
            {
                int argCount = 0;
                string op = string.Copy(this.token);
                this.GetToken();
                if (this.token != "(")
                {
                    result = 0.0;
                    ThrowParserException(Errors.SYNTAX);
                }

                this.GetToken();
                // At most two arguments are read: f() gives argCount 0, and a second argument
                // follows ','. A third ',' leaves the token on ',' and fails the ')' check.
                if (this.token != ")")
                {
                    argCount++;
                    // A string literal is accepted only as the sole argument of digstate, matched
                    // case-sensitively. That call consumes its own ')' and returns 0 with
                    // FunctionParser's status, even in parse-only mode.
                    if (this.tokType == Types.STRING)
                    {
                        if (string.Equals(op, "digstate", StringComparison.Ordinal))
                        {
                            var functionInputString = this.token;
                            this.GetToken();

                            if (this.token != ")")
                            {
                                result = 0.0;
                                ThrowParserException(Errors.UNBALPARENS);
                            }

                            this.GetToken();
                            FunctionParser.EvaluateDigState(
                                numParams: 1, // DigState is assumed to have first argument as input.
                                param1: functionInputString,
                                status: out status);
                            result = 0.0;
                            return;
                        }
                    }
                    else
                    {
                        // Each argument is a full or-level expression, so it may contain
                        // comparisons and arithmetic but not an assignment.
                        this.EvalExpOr(out x, out xStatus);
                    }
                }

                if (this.token == ",")
                {
                    argCount++;
                    this.GetToken();
                    this.EvalExpOr(out y, out yStatus);
                }

                if (this.token != ")")
                {
                    result = 0.0;
                    ThrowParserException(Errors.UNBALPARENS);
                }

                // Parse-only mode skips the call and gives 0 with a null status.
                if (!bOnlyParse)
                {
                    result = FunctionParser.Evaluate(op, argCount, x, y, xStatus, yStatus, out status);
                }
                else
                {
                    result = 0.0;
                    status = null;
                }

                // The ')' is consumed only after the call, leaving the next token current for the
                // caller.
                this.GetToken();
            }
            else
            {
                this.EvalExpParens(out result, out status);
            }
        }

        /// <summary>
        /// Process a parenthesized expression
        /// </summary>
        /// <param name="result"></param>
        /// <param name="status"></param>
        private void EvalExpParens(out double result, out object status)
        {
            if (this.token == "(")
            {
                this.GetToken();
                // The grammar restarts at the or level inside parentheses, so '(A = 1)' stops at
                // '=' and fails as unbalanced parentheses.
                this.EvalExpOr(out result, out status);
                if (this.token != ")")
                {
                    ThrowParserException(Errors.UNBALPARENS);
                }

                this.GetToken();
            }
            else
            {
                this.Atom(out result, out status);
            }
        }

        /// <summary>
        /// Get the value of a number
        /// </summary>
        /// <param name="result"></param>
        /// <param name="status"></param>
        private void Atom(out double result, out object status)
        {
            status = null;

            switch (this.tokType)
            {
                // Number tokens, including the NaN and Infinity words, are parsed with the
                // invariant culture, so '.' is the decimal point; a token like '1.2.3' fails as a
                // syntax error.
                case (Types.NUMBER):
                    if (!bOnlyParse)
                    {
                        if (!double.TryParse(this.token, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                        {
                            result = 0.0;
                            ThrowParserException(Errors.SYNTAX);
                        }
                    }
                    else
                    {
                        // In parse-only mode the text is not checked, so a malformed number in an
                        // unselected if branch raises no error.
                        result = 0;
                    }

                    this.GetToken();
                    break;
                case (Types.SUBSTITUTION):
                    if (!bOnlyParse)
                    {
                        // The substituted text is converted by SubstitutionHelper; text that does
                        // not convert is a syntax error.
                        if (!SubstitutionHelper.TryGetDoubleFromSubstitutedString(this.token, out result))
                        {
                            result = 0.0;
                            ThrowParserException(Errors.SYNTAX);
                        }
                    }
                    else
                    {
                        result = 0.0;
                    }

                    this.GetToken();
                    break;
                case (Types.VARIABLE):
                    if (!bOnlyParse)
                    {
                        // FindVar supplies both the value and the status stored with the variable.
                        result = FindVar(this.token, out status);
                    }
                    else
                    {
                        result = 0.0;
                    }

                    this.GetToken();
                    break;
                // Anything else here, such as end of input, a stray ')' or a string literal, is a
                // syntax error, even in parse-only mode.
                default:
                    result = 0.0;
                    ThrowParserException(Errors.SYNTAX);
                    break;
            }
        }

        /// <summary>
        /// Find the associated value of a variable
        /// </summary>
        /// <param name="vname"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        private double FindVar(string vname, out object status)
        {
            status = null;

            // Only one-letter names are variables, so 'AB' is a syntax error.
            if (vname.Length > 1)
            {
                ThrowParserException(Errors.SYNTAX);
                return 0.0;
            }

            // Maps A to Z onto 0 to 25; a letter outside that range, such as an accented one, is a
            // syntax error.
            int index = char.ToUpperInvariant(vname[0]) - 'A';

            if ((index < 0) || (index >= 26))
            {
                ThrowParserException(Errors.SYNTAX);
                return 0.0;
            }

            if (!this.initialized[index])
            {
                // Reading an unassigned variable throws directly, with the variable name in the
                // message.
                throw new ParserException(string.Format(Properties.Resources.Culture, Properties.Resources.ERR_ParameterUnitialized, vname));
            }

            status = this.statuses[index];
            return this.vars[index];
        }

        /// <summary>
        /// Steps back over the current token only; whitespace skipped before it is not restored,
        /// and GetToken skips it again.
        /// </summary>
        private void PutBack()
        {
            for (int i = 0; i < this.token.Length; i++)
            {
                this.expIdx--;
            }
        }

        /// <summary>
        /// General error reporting routine
        /// </summary>
        /// <param name="error"></param>
        private static void ThrowParserException(Errors error)
        {
            // Throws a ParserException whose message is the resource text for the given code;
            // every Errors value has a branch.
            if (error == Errors.SYNTAX)
            {
                throw new ParserException(Properties.Resources.ERR_SyntaxError);
            }

            if (error == Errors.UNBALPARENS)
            {
                throw new ParserException(Properties.Resources.ERR_UnbalancedParens);
            }

            if (error == Errors.NOEXP)
            {
                throw new ParserException(Properties.Resources.ERR_NoExpressionPresent);
            }

            if (error == Errors.DIVBYZERO)
            {
                throw new ParserException(Properties.Resources.ERR_DivisionByZero);
            }

            if (error == Errors.UNINITIALIZED)
            {
                throw new ParserException(Properties.Resources.ERR_UninitializedParameter);
            }
        }

        /// <summary>
        /// Get a token
        /// </summary>
        private void GetToken()
        {
            // Resets token and type first, so at end of input, or on a character no branch below
            // handles, the token is left empty with type NONE and expIdx does not move.
            this.tokType = Types.NONE;
            this.token = string.Empty;

            if (this.expIdx == this.exp.Length)
            {
                return;
            }

            char ch = this.exp[this.expIdx];

            // Skips leading whitespace; input that is all blank after this point ends with an
            // empty token.
            while (Char.IsWhiteSpace(ch))
            {
                this.expIdx++;
                if (this.expIdx >= this.exp.Length)
                {
                    return;
                }

                ch = this.exp[this.expIdx];
            }

            if (this.expIdx == this.exp.Length)
            {
                return;
            }

            // Substitution Check
            string potentialSubstitution;
            // A '%' is first tried as the start of a substitution, which needs a substituter and a
            // span that SubstitutionHelper recognizes at this position.
            if (ch == '%' && SubstitutionHelper.TryGetSubstitutionFrom(this.exp, this.expIdx,  out potentialSubstitution) && _substituter != null)
            {
                var attemptedSubstitution = _substituter.Substitute(potentialSubstitution);
                // A null result or unchanged text means nothing was substituted, so '%' falls
                // through and is read as the modulo delimiter.
                if (attemptedSubstitution != null && attemptedSubstitution != potentialSubstitution)
                {
                    // An empty substitution keeps the raw span as the token text, and Atom then
                    // tries to read a number from it.
                    if (string.IsNullOrEmpty(attemptedSubstitution))
                    {
                        token = potentialSubstitution;
                    }
                    else
                    {
                        this.token = attemptedSubstitution;
                    }

                    this.tokType = Types.SUBSTITUTION;
                    // Advances past the raw span rather than the replacement text, because the
                    // replacement never enters exp.
                    this.expIdx += potentialSubstitution.Length;
                    return;
                }
            }

            // Any type of operator would match the criteria below
            if (IsDelim(ch))
            {
                char localTemp = ch;

                // Check if we are on the last character already
                // i.e. only a single operator exists, could be - or +
                this.expIdx++;
                if (expIdx < exp.Length)
                {
                    ch = this.exp[this.expIdx];
                }

                // Two-character operators are ==, <=, >= and <>. Otherwise the single character is
                // the token: in '<3', '<' is returned and '3' is left to be read next.
                if (this.expIdx < exp.Length && ValidTwoCharOperator(localTemp, ch))
                {
                    this.token = new string(new[] { localTemp, ch });
                    this.expIdx++;
                }
                else
                {
                    this.token = localTemp.ToString();
                }

                this.tokType = Types.DELIMITER;
                return;
            }

            // Any alphabet
            if (char.IsLetter(ch))
            {
                // A name runs up to the next delimiter or the end, so digits, '.' and other
                // non-delimiters join it: 'A1' and 'x.y' are single tokens.
                var builder = new StringBuilder(this.exp.Length - this.expIdx);
                while (!IsDelim(ch))
                {
                    builder.Append(ch);
                    this.expIdx++;
                    if (expIdx >= this.exp.Length)
                    {
                        break;
                    }

                    ch = this.exp[this.expIdx];
                }

                this.token = builder.ToString();

                // Only exact, case-sensitive matches of these words become numbers; 'nan' stays a
                // variable token.
                if (string.Equals(this.token, doubleNaN, StringComparison.Ordinal) || string.Equals(this.token, doubleInfinity, StringComparison.Ordinal) || string.Equals(this.token, doublePosInfinity, StringComparison.Ordinal) || string.Equals(this.token, doubleNegInfinity, StringComparison.Ordinal))
                {
                    this.tokType = Types.NUMBER;
                    return;
                }

                // Keywords such as if, then, else, or, and, not and mod are also returned as
                // VARIABLE tokens, and the evaluators recognize them by their text.
                this.tokType = Types.VARIABLE;
                return;
            }

            // Any number or floating-point number with . or 'e'
            if (char.IsDigit(ch) || '.' == ch)
            {
                // A number may start with a digit or '.', as in '.5'.
                var builder = new StringBuilder(exp.Length - expIdx);
                bool isExponent;
                bool sawExponentOperator;
                do
                {
                    isExponent = 'E' == ch || 'e' == ch;
                    builder.Append(ch);
                    this.expIdx++;
                    if (expIdx >= exp.Length)
                    {
                        break;
                    }

                    ch = this.exp[this.expIdx];
                    // A sign right after 'e' or 'E' stays in the number, so '1.5e-3' is one token
                    // while '1.5-3' splits at the '-'.
                    sawExponentOperator = isExponent && ('+' == ch || '-' == ch);
                }
                while (sawExponentOperator || (!IsDelim(ch)));

                // Validity is checked later by double.TryParse in Atom; '12abc' is read as a
                // single token and fails there.
                this.tokType = Types.NUMBER;
                this.token = builder.ToString();
                return;
            }

            // String literal.
            if (ch == '"')
            {
                var builder = new StringBuilder(this.exp.Length - expIdx);

                // Reads up to the closing quote, and a doubled quote inside stands for one quote:
                // "a""b" yields a"b. A literal with no closing quote runs to the end of the input.
                while (true)
                {
                    this.expIdx++;
                    if (expIdx >= exp.Length)
                    {
                        break;
                    }

                    ch = this.exp[this.expIdx];
                    if (ch == '"')
                    {
                        // The closing quote is consumed; if another quote follows, the pair is an
                        // escaped quote and reading continues.
                        this.expIdx++;

                        if (expIdx >= exp.Length)
                        {
                            break;
                        }

                        ch = this.exp[this.expIdx];
                        if (ch != '"')
                        {
                            break;
                        }
                    }

                    builder.Append(ch);
                }

                this.tokType = Types.STRING;
                this.token = builder.ToString();
                return;
            }
        }

        /// <summary>
        /// Return true if c is an operator
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private static bool IsDelim(char c)
        {
            // Space is in the set, so a space ends a name or number token.
            if ((" +-/*%^=()<>,".IndexOf(c) != -1))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Return true if c1 and c2 make a valid two-character operator
        /// </summary>
        /// <param name="c1"></param>
        /// <param name="c2"></param>
        /// <returns></returns>
        private static bool ValidTwoCharOperator(char c1, char c2)
        {
            if (c2 == '=') // Bool operator must end with '='
            {
                if (c1 == '=' || c1 == '<' || c1 == '>') // preceded by any of the three 
                {
                    return true; // Note: != operator is inherent with ! not being an operator
                }
            }

            // '<>' is the only inequality operator that can be formed.
            if (c1 == '<' && c2 == '>')
            {
                return true;
            }

            return false;
        }
    }
}
