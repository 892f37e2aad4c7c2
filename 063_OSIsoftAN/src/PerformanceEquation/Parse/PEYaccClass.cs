/*
 * Turns the text of an equation into a tree of SSYaccStackElement nodes by recursive descent. Each
 * method handles one precedence level and calls the next tighter one, so precedence comes from the
 * call chain. The reader keeps _current plus an optional one-lexeme peek (_second), used only to
 * tell 'name :=' from an expression. generateParseTree resets all state, parses the statements
 * between delimiters and builds the root, collecting attribute inputs, event-frame inputs and
 * annotations into _inputs, _inputsAndMetadata and _annotations as it goes. Every syntax error
 * goes through Fail, which marks the token, drains the lexer and throws a private exception that
 * only generateParseTree catches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using OSIsoft.AF.Analysis;

namespace OSIsoft.AN.PerformanceEquation.Parse
{
    /// <summary>
    /// The parser of the expression language (recursive descent). It reads the lexemes of
    /// PELexClass and builds the tree that PENodeBuilder turns into PENodes. Every node carries the
    /// code of the operation it stands for (see PELexClass.Codes); operands are its sub trees.
    /// </summary>
    /// <remarks>
    /// <code>
    /// equation   := statement (';' statement)* [';']
    /// statement  := annotation* [name ':='] expression
    /// expression := 'if' expression 'then' expression ['else' expression] | or
    /// or         := and ('or' and)*
    /// and        := not ('and' not)*
    /// not        := 'not' not | compare
    /// compare    := sum (('=' | '&lt;&gt;' | '&lt;' | '&lt;=' | '&gt;' | '&gt;=') sum | 'in' set)*
    /// set        := '[' item (',' item)* ']' | '(' item (',' item)* ')' | item      item := sum ['..' sum]
    /// sum        := product (('+' | '-') product)*
    /// product    := unary (('*' | '/' | 'mod') unary)*
    /// unary      := '-' unary | '+' unary | power
    /// power      := postfix ['^' unary]
    /// postfix    := primary ('[' expression ']')*
    /// primary    := number | "text" | true | false | 'attribute' | 'time' | 'time span' | name | $val
    ///             | function '(' [expression (',' expression)*] ')' | '(' expression [',' expression] ')'
    ///             | '[' [expression (',' expression)*] ']'
    /// </code>
    /// </remarks>
    internal class PEYaccClass
    {
        /// <summary>Code of a pair (x, y) of the Curve function.</summary>
        private const int PairToken = PELexClass.TokenPair;
        /// <summary>Code of a list of pairs of the Curve function.</summary>
        private const int PairListToken = PELexClass.TokenPairList;

        /// <summary>
        /// generateParseTree replaces m_lex with a fresh lexer on every call; m_error and
        /// m_treeRoot hold that call's outcome, and m_treeRoot is null whenever m_error is true.
        /// </summary>
        internal SSLex m_lex;
        internal bool m_error;
        internal SSYaccStackElement m_treeRoot;

        /// <summary>
        /// Gets one entry per attribute occurrence and per event-frame input, in source order, so a
        /// name used twice appears twice; AnalysisInputDefinitionComparer below compares entries by
        /// type and case-insensitive name.
        /// </summary>
        internal List<AFAnalysisRuleInputDefinition> _inputs = new List<AFAnalysisRuleInputDefinition>();
        internal List<string> _namedSymbols = new List<string>();
        /// <summary>
        /// Holds one entry per distinct key: QuotedText adds an entry only when the key is absent,
        /// because Dictionary.Add throws on a duplicate.
        /// </summary>
        internal Dictionary<InputNameType, ANAnalysisInputMetadata> _inputsAndMetadata = new Dictionary<InputNameType, ANAnalysisInputMetadata>();
        /// <summary>
        /// Annotations are filed under the index of the statement they come before.
        /// </summary>
        internal PEAnnotations _annotations = new PEAnnotations();

        private readonly string _source;
        /// <summary>
        /// _current is the lexeme being examined (null at the end of the text); _second holds the
        /// next lexeme only while _secondRead is true, after Second has peeked it.
        /// </summary>
        private SSLexLexeme _current;
        private SSLexLexeme _second;
        private bool _secondRead;

        /// <summary>
        /// The lexer created here is replaced by generateParseTree, which builds its own from the
        /// same text.
        /// </summary>
        internal PEYaccClass(string source)
        {
            _source = source;
            m_lex = new PELexClass(new SSLexConsumer(source));
        }

        internal SSYaccStackElement treeRoot()
        {
            return m_treeRoot;
        }

        /// <summary>
        /// Reads the whole source and builds the tree (m_treeRoot). A syntax error is marked on its
        /// token (PELexClass.SetErrorToken), sets m_error and leaves no tree.
        /// </summary>
        internal void generateParseTree()
        {
            // A fresh lexer restarts at the first character; a repeated call needs this because
            // Fail drains the lexer to its end.
            m_lex = new PELexClass(new SSLexConsumer(_source));
            m_error = false;
            m_treeRoot = null;
            // Results of an earlier call are dropped, so each call reports only the current parse.
            _inputs = new List<AFAnalysisRuleInputDefinition>();
            _inputsAndMetadata = new Dictionary<InputNameType, ANAnalysisInputMetadata>();
            _annotations = new PEAnnotations();
            _secondRead = false;
            // Primes the one-lexeme look-ahead that every parse method reads through Is.
            _current = m_lex.next();

            try
            {
                var statements = new List<SSYaccStackElement>();
                // Counts only statements that produced a node and is the index annotations are
                // filed under: in '@a x := ; y := 1' the annotation and y both get index 0.
                int statementIndex = 0;
                for (;;)
                {
                    if (_current == null)
                    {
                        break;
                    }
                    SSYaccStackElement statement = ParseStatement(statementIndex);
                    if (statement != null)
                    {
                        statements.Add(statement);
                        statementIndex++;
                    }
                    // A trailing delimiter is allowed: in 'a := 1;' Expect consumes ';', _current
                    // becomes null, and the check at the top of the loop ends the parse.
                    if (_current == null)
                    {
                        break;
                    }
                    // Anything else after a complete statement fails here, such as the 2 in '1 2'.
                    Expect(PELexClass.TokenExprDelimiter);
                }

                if (statements.Count == 0)
                {
                    // Only whitespace, comments or incomplete assignments: nothing to evaluate.
                    if (Lex.IncompletelyAssignedVariables.Count == 0)
                    {
                        // Fail(null) marks the end of the text as the error; when the text holds
                        // only 'name :=' statements, the method instead returns with no tree and
                        // no error.
                        Fail(null);
                    }
                    return;
                }

                if (statements.Count == 1)
                {
                    // A single statement is used as the root itself and is not wrapped in an
                    // EXPRESSION node.
                    m_treeRoot = statements[0];
                }
                else
                {
                    m_treeRoot = new SSYaccStackElement(PELexClass.EXPRESSION, string.Empty);
                    foreach (var statement in statements)
                    {
                        // Statements are top-level expressions: they keep no parent.
                        m_treeRoot.addSubTree(statement, false);
                    }
                }
            }
            catch (SyntaxException)
            {
                // Only the parser's own exception is caught; an exception thrown by any other call
                // leaves this method.
                m_error = true;
                m_treeRoot = null;
            }
        }

        /// <summary>
        /// Both assignments to m_lex in this class create a PELexClass, so the cast holds for them.
        /// </summary>
        private PELexClass Lex => (PELexClass)m_lex;

        #region statements

        private SSYaccStackElement ParseStatement(int statementIndex)
        {
            // Leading annotations are consumed first; the second lexeme is peeked only when the
            // first is a name, so plain expressions never read ahead.
            while (Is(PELexClass.TokenAnnotation))
            {
                AddAnnotation(statementIndex, _current.ToString());
                Advance();
            }

            if (Is(PELexClass.TokenSymbol) && Second()?.token() == PELexClass.TokenAssign)
            {
                // The first Advance moves onto the peeked ':=' and the second reads the lexeme
                // after it.
                SSLexLexeme name = _current;
                Advance();
                SSLexLexeme assign = _current;
                Advance();
                if (_current == null || Is(PELexClass.TokenExprDelimiter))
                {
                    // "name :=" with nothing after it
                    Lex.IncompletelyAssignedVariables.Add(name.ToString().Trim());
                    // Returning null tells generateParseTree to keep the statement index
                    // unchanged.
                    return null;
                }
                // The children are the trimmed variable name and then the assigned expression.
                var node = new SSYaccStackElement(PELexClass.ASSIGN, assign.ToString());
                node.addSubTree(new SSYaccStackElement(PELexClass.IDENTIFIER, name.ToString().Trim()));
                node.addSubTree(ParseExpression());
                return node;
            }

            return ParseExpression();
        }

        private void AddAnnotation(int statementIndex, string text)
        {
            // @name("value") or @name(value) or @name
            string body = text.Substring(1);
            int open = body.IndexOf('(');
            string name = open < 0 ? body : body.Substring(0, open);
            string value = string.Empty;
            if (open >= 0)
            {
                value = body.Substring(open + 1, body.Length - open - 2).Trim();
                if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
                {
                    value = value.Substring(1, value.Length - 2);
                }
            }
            _annotations.AddExpressionAnnotation(statementIndex, name.Trim(), value);
        }

        #endregion

        #region expressions

        private SSYaccStackElement ParseExpression()
        {
            // 'if' binds loosest and each of its parts is a full expression, so an else always
            // goes to the nearest open if: in 'if a then if b then x else y' the else belongs to
            // the inner if.
            if (Is(PELexClass.TokenIf))
            {
                // The children are added in order: condition, then-branch, then the else-branch or
                // the NOOUTPUT node.
                var node = Node(_current);
                Advance();
                node.addSubTree(ParseExpression());
                Expect(PELexClass.TokenThen);
                node.addSubTree(ParseExpression());
                if (Is(PELexClass.TokenElse))
                {
                    Advance();
                    node.addSubTree(ParseExpression());
                }
                else
                {
                    // Without else the expression gives no output when the condition is false.
                    node.addSubTree(new SSYaccStackElement(PELexClass.NOOUTPUT, "NoOutput"));
                }
                return node;
            }
            return ParseOr();
        }

        private SSYaccStackElement ParseOr()
        {
            // Left associative: 'a or b or c' becomes or(or(a, b), c); 'and' binds tighter, so 'a
            // or b and c' is or(a, and(b, c)).
            var left = ParseAnd();
            while (Is(PELexClass.TokenOr))
            {
                var node = Node(_current);
                Advance();
                left = node.addSubTree(left).addSubTree(ParseAnd());
            }
            return left;
        }

        private SSYaccStackElement ParseAnd()
        {
            // Built the same way as ParseOr, one precedence level tighter.
            var left = ParseNot();
            while (Is(PELexClass.TokenAnd))
            {
                var node = Node(_current);
                Advance();
                left = node.addSubTree(left).addSubTree(ParseNot());
            }
            return left;
        }

        private SSYaccStackElement ParseNot()
        {
            // 'not' sits above the comparisons, so 'not a = b' is not(a = b); it may also repeat,
            // as in 'not not a'.
            if (Is(PELexClass.TokenNot))
            {
                var node = Node(_current);
                Advance();
                return node.addSubTree(ParseNot());
            }
            return ParseCompare();
        }

        private SSYaccStackElement ParseCompare()
        {
            // Comparisons chain from left to right: 'a < b < c' becomes (a < b) < c, and 'in' may
            // follow in the same chain.
            var left = ParseSum();
            for (;;)
            {
                if (Is(PELexClass.TokenEQ) || Is(PELexClass.TokenNE) || Is(PELexClass.TokenLT) || Is(PELexClass.TokenLE) || Is(PELexClass.TokenGT) || Is(PELexClass.TokenGE))
                {
                    var node = Node(_current);
                    Advance();
                    left = node.addSubTree(left).addSubTree(ParseSum());
                }
                else if (Is(PELexClass.TokenIn))
                {
                    var node = Node(_current);
                    Advance();
                    // The right side of 'in' is read by ParseSet rather than ParseSum, so it can
                    // be a bracketed list or a range.
                    left = node.addSubTree(left).addSubTree(ParseSet());
                }
                else
                {
                    return left;
                }
            }
        }

        /// <summary>
        /// The right side of 'in': a list of values, or a range low..high.
        /// </summary>
        private SSYaccStackElement ParseSet()
        {
            // A '(' after 'in' opens a list here, not a grouped expression: 'x in (a + b)' gives a
            // one-item EXPRESSION_LIST.
            int close;
            if (Is(PELexClass.TokenOpenSqrBrkt))
            {
                close = PELexClass.TokenClosedSqrBrkt;
            }
            else if (Is(PELexClass.TokenOParen))
            {
                close = PELexClass.TokenCParen;
            }
            else
            {
                // Without brackets only one item is read: 'x in 1..5' gives the RANGEOP node and
                // 'x in 3' gives just the number.
                return ParseSetItem();
            }
            Advance();
            var items = new List<SSYaccStackElement> { ParseSetItem() };
            while (Is(PELexClass.TokenComma))
            {
                Advance();
                items.Add(ParseSetItem());
            }
            Expect(close);
            // A lone bracketed range is returned bare, so 'x in [1..5]' and 'x in 1..5' give the
            // same tree; 'x in [1, 3..5]' gives a list holding a number and a range.
            if (items.Count == 1 && items[0].token() == PELexClass.RANGEOP)
            {
                return items[0];
            }
            return List(items);
        }

        private SSYaccStackElement ParseSetItem()
        {
            // Range bounds are sums, so a comparison inside a bound needs parentheses.
            var low = ParseSum();
            if (Is(PELexClass.TokenRangeOp))
            {
                var node = Node(_current);
                Advance();
                return node.addSubTree(low).addSubTree(ParseSum());
            }
            return low;
        }

        private SSYaccStackElement ParseSum()
        {
            // Left associative: '8 - 3 - 1' is read as (8 - 3) - 1.
            var left = ParseProduct();
            while (Is(PELexClass.TokenPlus) || Is(PELexClass.TokenMinus))
            {
                var node = Node(_current);
                Advance();
                left = node.addSubTree(left).addSubTree(ParseProduct());
            }
            return left;
        }

        private SSYaccStackElement ParseProduct()
        {
            // 'mod' shares the level of '*' and '/', so 'a + b mod c' is a + (b mod c).
            var left = ParseUnary();
            while (Is(PELexClass.TokenMult) || Is(PELexClass.TokenDiv) || Is(PELexClass.TokenMod))
            {
                var node = Node(_current);
                Advance();
                left = node.addSubTree(left).addSubTree(ParseUnary());
            }
            return left;
        }

        private SSYaccStackElement ParseUnary()
        {
            // A unary minus node has one child and a binary one from ParseSum has two; both carry
            // the MINUS code, so only the child count tells them apart.
            if (Is(PELexClass.TokenMinus))
            {
                // A minus with one operand negates it.
                var node = Node(_current);
                Advance();
                return node.addSubTree(ParseUnary());
            }
            if (Is(PELexClass.TokenPlus))
            {
                // A leading '+' is dropped and leaves no node.
                Advance();
                return ParseUnary();
            }
            // The power is parsed below the unary sign, so '-2^2' becomes minus(2^2).
            return ParsePower();
        }

        private SSYaccStackElement ParsePower()
        {
            var left = ParsePostfix();
            // Only one '^' is taken here; further ones are reached through ParseUnary, which also
            // lets the exponent carry a sign, as in '2^-1'.
            if (Is(PELexClass.TokenPow))
            {
                var node = Node(_current);
                Advance();
                // Right associative: 2^3^2 is 2^(3^2).
                return node.addSubTree(left).addSubTree(ParseUnary());
            }
            return left;
        }

        private SSYaccStackElement ParsePostfix()
        {
            var left = ParsePrimary();
            // Indexes apply from left to right, so 'a[0][1]' is index(index(a, 0), 1); each index
            // is a full expression.
            while (Is(PELexClass.TokenOpenSqrBrkt))
            {
                var node = new SSYaccStackElement(PELexClass.ARRBYINDEX, _current.ToString());
                Advance();
                node.addSubTree(left).addSubTree(ParseExpression());
                Expect(PELexClass.TokenClosedSqrBrkt);
                left = node;
            }
            return left;
        }

        private SSYaccStackElement ParsePrimary()
        {
            if (_current == null)
            {
                // The text ended where an operand was needed, as in '1 +'; Fail(null) throws.
                Fail(null);
            }

            SSLexLexeme lexeme = _current;
            int token = lexeme.token();
            string text = lexeme.ToString();
            switch (token)
            {
                case PELexClass.TokenNum:
                    {
                        Advance();
                        var node = new SSYaccStackElement(PELexClass.NUMERICCONSTANT, text);
                        // With the invariant culture, '.' is always the decimal mark, whatever the
                        // culture of the machine.
                        node.m_value = double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
                        return node;
                    }

                case PELexClass.TokenStringLiteral:
                    Advance();
                    // The outer quotes are removed and each doubled quote inside becomes one, so
                    // the literal "a""b" yields a"b.
                    return new SSYaccStackElement(PELexClass.STRING, lexeme.TrimQuotes().Replace("\"\"", "\""));

                case PELexClass.TokenBool:
                    Advance();
                    return new SSYaccStackElement(PELexClass.TFCONSTANT, text);

                case PELexClass.TokenTagOrTime:
                    Advance();
                    // Advance runs first; QuotedText then classifies the lexeme that was already
                    // consumed.
                    return QuotedText(lexeme);

                case PELexClass.TokenSymbol:
                    Advance();
                    return new SSYaccStackElement(PELexClass.IDENTIFIER, text.Trim());

                case PELexClass.TokenArrayLambda:
                    Advance();
                    return new SSYaccStackElement(PELexClass.LAMBDA, text);

                case PELexClass.TokenExternalFunction:
                    {
                        Advance();
                        var node = new SSYaccStackElement(PELexClass.EXTERNALFUNCTION, text);
                        foreach (var argument in ParseArguments())
                        {
                            node.addSubTree(argument);
                        }
                        return node;
                    }

                case PELexClass.TokenOParen:
                    {
                        Advance();
                        var inner = ParseExpression();
                        // A comma inside parentheses makes a pair of exactly two expressions; a
                        // third element, as in (1, 2, 3), fails at the expected closing
                        // parenthesis.
                        if (Is(PELexClass.TokenComma))
                        {
                            // (x, y): a pair of the Curve function
                            Advance();
                            var pair = new SSYaccStackElement(PairToken, string.Empty);
                            pair.addSubTree(inner).addSubTree(ParseExpression());
                            inner = pair;
                        }
                        Expect(PELexClass.TokenCParen);
                        return inner;
                    }

                case PELexClass.TokenOpenSqrBrkt:
                    {
                        Advance();
                        var items = new List<SSYaccStackElement>();
                        // '[]' is allowed and gives an empty EXPRESSION_LIST.
                        if (!Is(PELexClass.TokenClosedSqrBrkt))
                        {
                            items.Add(ParseExpression());
                            while (Is(PELexClass.TokenComma))
                            {
                                Advance();
                                items.Add(ParseExpression());
                            }
                        }
                        Expect(PELexClass.TokenClosedSqrBrkt);
                        return List(items);
                    }
            }

            // Any token that IsBuiltinFunctionCode accepts goes through ParseArguments, which
            // requires a '(' next, so even a call with no arguments needs empty parentheses.
            if (PEToken.IsBuiltinFunctionCode(token))
            {
                Advance();
                return Function(lexeme, ParseArguments());
            }

            // Fail always throws, so the return below is never reached; it is there because C#
            // requires every path to return a value.
            Fail(lexeme);
            return null;
        }

        /// <summary>
        /// Quoted text is an attribute, a time, the execution time ('*') or a time span; the lexer
        /// cannot tell which, so the token list classifies it here.
        /// </summary>
        private SSYaccStackElement QuotedText(SSLexLexeme lexeme)
        {
            // TagOrTime returns one of the Marker codes, and the switch below compares against
            // them cast to int.
            int kind = Lex.GetTokens().TagOrTime(lexeme);
            // Overwrites the lexeme's code with the classification, so the lexer's token list
            // records what the quoted text turned out to be.
            lexeme.token(kind);
            // Quotes and the spaces around the text are removed, so ' Flow ' inside quotes becomes
            // Flow.
            string text = lexeme.TrimQuotes().Trim();
            switch (kind)
            {
                case (int)Marker.TimeAsterisk:
                    return new SSYaccStackElement(PELexClass.CURTIME, text);
                case (int)Marker.Time:
                    return new SSYaccStackElement(PELexClass.RELTIME, text);
                case (int)Marker.TimeInterval:
                    return new SSYaccStackElement(PELexClass.TIMESPANCONSTANT, text);
                default:
                    {
                        // Each occurrence adds a new definition to _inputs, while the metadata map
                        // keeps one entry per name and type.
                        var input = new AFAnalysisRuleInputDefinition(text, AFAnalysisInputType.Attribute);
                        _inputs.Add(input);
                        var key = new InputNameType(input.Name, input.InputType);
                        if (!_inputsAndMetadata.ContainsKey(key))
                        {
                            _inputsAndMetadata.Add(key, new ANAnalysisInputMetadata());
                        }
                        // The definition is kept on the node as well as in _inputs.
                        var node = new SSYaccStackElement(PELexClass.PATHID, text);
                        node.m_inputDefinition = input;
                        return node;
                    }
            }
        }

        private List<SSYaccStackElement> ParseArguments()
        {
            // A missing '(' fails here.
            Expect(PELexClass.TokenOParen);
            var arguments = new List<SSYaccStackElement>();
            if (!Is(PELexClass.TokenCParen))
            {
                // A trailing comma fails: in 'f(1,)' the expression after the comma starts at ')',
                // which ParsePrimary rejects.
                arguments.Add(ParseExpression());
                while (Is(PELexClass.TokenComma))
                {
                    Advance();
                    arguments.Add(ParseExpression());
                }
            }
            // Checked by hand rather than with Expect so that the closing lexeme can be remembered
            // before it is consumed.
            if (!Is(PELexClass.TokenCParen))
            {
                Fail(_current);
            }
            // Function uses _lastClose to mark the ')' when the argument count is wrong.
            _lastClose = _current;
            Advance();
            return arguments;
        }

        /// <summary>
        /// Holds the ')' of the most recent argument list; it is only meaningful right after
        /// ParseArguments returns.
        /// </summary>
        private SSLexLexeme _lastClose;

        /// <summary>
        /// A function call. Functions that take a list of values (Avg, Max, Concat, ...) get their
        /// values as one list operand; Poly gets x and the list of coefficients; Curve gets x and
        /// its pairs.
        /// </summary>
        private SSYaccStackElement Function(SSLexLexeme lexeme, List<SSYaccStackElement> arguments)
        {
            int token = lexeme.token();
            // A Float(...) call takes the FLOAT code (TokenNum); every other function keeps its
            // own token code.
            int code = token == PELexClass.TokenFloat ? PELexClass.FLOAT : token;
            var node = new SSYaccStackElement(code, lexeme.ToString());

            // Text, like the list functions, reads its values as one list.
            if (!PEToken.IsParamListFunction(token) && token != PELexClass.TokenText)
            {
                // An EventFrame call also registers an input built from its text; a null
                // definition adds nothing.
                if (token == PELexClass.TokenEventFrame)
                {
                    node.m_inputDefinition = ANPerformanceEquation.CreateEventFrameInputDefinition(lexeme.ToString());
                    if (node.m_inputDefinition != null)
                    {
                        _inputs.Add(node.m_inputDefinition);
                    }
                }
                // Ordinary functions keep their arguments as separate children, in order.
                foreach (var argument in arguments)
                {
                    node.addSubTree(argument);
                }
                return node;
            }

            // List functions need at least one value; 'Avg()' is marked at its ')'.
            if (arguments.Count == 0)
            {
                Fail(_lastClose);
            }

            if (token == PELexClass.TokenPoly || token == PELexClass.TokenCurve)
            {
                // Poly and Curve need x plus at least one more argument; x becomes the first child
                // and is removed from the list.
                if (arguments.Count < 2)
                {
                    Fail(_lastClose);
                }
                node.addSubTree(arguments[0]);
                arguments.RemoveAt(0);
                if (token == PELexClass.TokenCurve)
                {
                    // 'Curve(x, (1,2), (3,4))' gives Curve(x, PairList(pair, pair)); with a single
                    // argument after x, such as an array, that argument becomes the child
                    // unchanged.
                    node.addSubTree(arguments.Count == 1 ? arguments[0] : new SSYaccStackElement(PairListToken, string.Empty).AddAll(arguments));
                    return node;
                }
            }

            // A single argument stays as it is, so 'Avg(arr)' passes the array itself, while
            // 'Avg(a, b, c)' becomes Avg(list(a, b, c)); for Poly the list holds the coefficients
            // that follow x.
            node.addSubTree(arguments.Count == 1 ? arguments[0] : List(arguments));
            return node;
        }

        #endregion

        #region helpers

        /// <summary>
        /// Builds an EXPRESSION_LIST node with empty text whose children are the items in order.
        /// </summary>
        private static SSYaccStackElement List(List<SSYaccStackElement> items)
        {
            return new SSYaccStackElement(PELexClass.EXPRESSION_LIST, string.Empty).AddAll(items);
        }

        private static SSYaccStackElement Node(SSLexLexeme lexeme)
        {
            // The node's code is the token's code, which PELexClass.Codes sets equal to the
            // operation code.
            return new SSYaccStackElement(lexeme.token(), lexeme.ToString());
        }

        private bool Is(int token)
        {
            // Returns false at the end of the text, so every loop over operators stops there.
            return _current != null && _current.token() == token;
        }

        private SSLexLexeme Second()
        {
            // Reads at most one lexeme ahead; calls made before the next Advance return the same
            // lexeme.
            if (!_secondRead)
            {
                _second = m_lex.next();
                _secondRead = true;
            }
            return _second;
        }

        private void Advance()
        {
            // Takes the peeked lexeme when there is one and otherwise reads a new one, so no
            // lexeme is skipped or read twice.
            if (_secondRead)
            {
                _current = _second;
                _secondRead = false;
            }
            else
            {
                _current = m_lex.next();
            }
        }

        private void Expect(int token)
        {
            // At the end of the text _current is null, so Expect fails with a null lexeme, which
            // marks the end.
            if (!Is(token))
            {
                Fail(_current);
            }
            Advance();
        }

        /// <summary>
        /// Marks the lexeme the parser cannot take (null: the text ended too early) and stops.
        /// </summary>
        private void Fail(SSLexLexeme lexeme)
        {
            if (Lex.GetTokens().Count > 0)
            {
                // A null lexeme stands for the end of the text and is replaced by an empty lexeme
                // with code -1; when the token list is empty, no error token is set at all.
                Lex.SetErrorToken(lexeme ?? new SSLexLexeme(string.Empty, -1));
            }
            // The rest of the text is still read, so the token list holds the whole expression.
            while (m_lex.next() != null)
            {
            }
            // generateParseTree is the only place that catches this, so an error raised at any
            // depth unwinds the whole parse.
            throw new SyntaxException();
        }

        /// <summary>
        /// Private, so no code outside this class can catch or throw it.
        /// </summary>
        private sealed class SyntaxException : Exception
        {
        }

        #endregion
    }

    internal static class SSYaccStackElementExtensions
    {
        /// <summary>
        /// Adds the children in enumeration order and returns the same node, so a filled node can
        /// be passed straight on, as List does.
        /// </summary>
        internal static SSYaccStackElement AddAll(this SSYaccStackElement node, IEnumerable<SSYaccStackElement> children)
        {
            foreach (var child in children)
            {
                node.addSubTree(child);
            }
            return node;
        }
    }

    /// <summary>
    /// Inputs are the same when their names match (ignoring case) and their types match.
    /// </summary>
    internal sealed class AnalysisInputDefinitionComparer : IEqualityComparer<AFAnalysisRuleInputDefinition>
    {
        public bool Equals(AFAnalysisRuleInputDefinition x, AFAnalysisRuleInputDefinition y)
        {
            // Equal references match, including two nulls.
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            return x.InputType == y.InputType && PEParser.StringComparer.Equals(x.Name, y.Name);
        }

        public int GetHashCode(AFAnalysisRuleInputDefinition obj)
        {
            // A null name is hashed as the empty string, and the name hash is combined by XOR with
            // the type hash, the same two parts that Equals compares.
            return obj == null ? 0 : PEParser.StringComparer.GetHashCode(obj.Name ?? string.Empty) ^ obj.InputType.GetHashCode();
        }
    }
}
