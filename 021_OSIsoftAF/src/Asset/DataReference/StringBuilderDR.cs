using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UI;

namespace OSIsoft.AF.Asset.DataReference
{
    [Guid("d538db8c-0d77-4186-bbd2-053ed581913c")]
    [Description("String Builder;Build strings.")]
    [Serializable]
    public class StringBuilderDR : AFDataReference, ISubstitutionSource
    {
        private static readonly Version Version2_10 = new Version(2, 10);
        #region Constructor;

        public StringBuilderDR()
        {
        }

        #endregion

        #region GUI Elements;

        public override AFDataReferenceMethod SupportedMethods
        {
            get
            {
                return AFDataReferenceMethod.GetValue | AFDataReferenceMethod.GetInputs;
            }
        }

        public override AFDataReferenceContext SupportedContexts
        {
            get
            {
                return AFDataReferenceContext.All;
            }
        }

        [Browsable(false)]
        public override AFDataMethods SupportedDataMethods
        {
            get
            {
                return this.DefaultSupportedDataMethods;
            }
        }

        protected override bool? IsSupportedDataMethod(AFDataMethods dataMethod)
        {
            return base.IsDefaultSupportedDataMethod(dataMethod);
        }

        protected override bool IsCacheNotSupported
        {
            get
            {
                // Time substitutions make the result depend on the query time, so cached values
                // cannot be reused.
                return SubstitutionHelper.StringIncludesTimeSubstitution(this.configString);
            }
        }

        public override Type EditorType
        {
            get
            {
                return typeof(StringBuilderDRConfig);
            }
        }

        #endregion

        string configString = string.Empty;

        /// <summary>
        /// Should dynamically return the configuration string that will be saved.
        /// If ConfigString is not dependent on AFDataReference, then just return configstring.
        /// </summary>
        public override string ConfigString
        {
            get
            {
                if (String.IsNullOrEmpty(this.configString))
                    return String.Empty;
                else
                    return this.configString;
            }
            set
            {
                // Comparing against the property getter treats null and empty as equal, so
                // assigning null over an empty config is a no-op and does not save.
                if (this.ConfigString != value)
                {
                    this.configString = value;

                    // The parsed tree is rebuilt only when the text actually changes, so _nodes
                    // always matches configString. This must happen before CheckDataType and
                    // before any GetValue call.
                    _nodes = StringBuilderDR.CreateExpressionTree(value, base.PlugIn.Version);

                    base.SaveConfigChanges();

                    this.CheckDataType();
                }
            }
        }

        /// <summary>
        /// Pairs each resolved attribute with the substituted source text at the same index.
        /// EvaluationState later matches parameter text against sourceWithInput to find the value,
        /// so the two lists must stay parallel. Both outputs stay null when no attribute resolves.
        /// </summary>
        internal AFAttributeList GetAttributeListFromOperators(object context, List<Node> nodes, out List<string> sourceWithInput)
        {
            AFAttributeList inputAttributes = null;
            sourceWithInput = null;
            // Determine attributes
            foreach (Node node in nodes)
            {
                foreach (string insource in node.GetInputs())
                {
                    // Substitute
                    string source = AFDataReference.SubstituteParameters(insource.Trim(), this, context, null);

                    // If quoted, it's a literal and should be ignored.
                    if (String.IsNullOrEmpty(source) || source.StartsWith("\"", StringComparison.Ordinal))
                    {
                        continue;
                    }

                    // Attempt to get attribute from this source, if the source doesn't
                    //  start with an open quote.
                    AFAttribute attribute = this.GetAttribute(source);

                    // If an attribute is found and it isn't the same as the parent
                    //  attribute, then add it to the list.
                    if (attribute != null && attribute != this.Attribute)
                    {
                        // If we haven't created the attribute list yet
                        //  create it now.
                        if (inputAttributes == null)
                        {
                            // Create the attribute list that will be returned
                            inputAttributes = new AFAttributeList();
                            sourceWithInput = new List<string>();
                        }

                        inputAttributes.Add(attribute);
                        sourceWithInput.Add(source);
                    }
                }
            }
            return inputAttributes;
        }

        /// <summary>
        /// Design-time counterpart of GetAttributeListFromOperators for templates: it collects each
        /// referenced template's default value. A template whose default is null is skipped in both
        /// lists so indices stay aligned.
        /// </summary>
        internal AFValues GetAttributeTemplateValuesFromOperators(object context, List<Node> nodes, out List<string> sourceWithInput)
        {
            AFValues inputValues = null;
            sourceWithInput = null;

            // Determine attributes
            foreach (Node node in nodes)
            {
                foreach (string insource in node.GetInputs())
                {
                    // Substitute
                    string source = AFDataReference.SubstituteParameters(insource.Trim(), this, context, null);

                    // If quoted, it's a literal and should be ignored.
                    if (String.IsNullOrEmpty(source) || source.StartsWith("\"", StringComparison.Ordinal))
                    {
                        continue;
                    }

                    // Attempt to get attribute from this source, if the source doesn't
                    //  start with an open quote.
                    AFAttributeTemplate attributeTemplate = this.GetAttributeTemplate(source);

                    // If an attribute is found add its default value to the input values
                    if (attributeTemplate != null)
                    {
                        // If we haven't created the attribute values yet
                        //  create it now.
                        if (inputValues == null)
                        {
                            // Create the attribute list that will be returned
                            inputValues = new AFValues();
                            sourceWithInput = new List<string>();
                        }

                        object val = attributeTemplate.GetValue(null);
                        if (val != null)
                        {
                            inputValues.Add(new AFValue(val));
                            sourceWithInput.Add(source);
                        }
                    }
                }
            }
            return inputValues;
        }

        /// <summary>
        /// Returns the configuration strings of the expression trees built from a configuration string.
        /// </summary>
        /// <param name="value">The value from which the nodes will be built.</param>
        /// <param name="serverVersion">The server version used to determine supported operator set.</param>
        /// <returns>The configuration string of each node in the expression tree.</returns>
        internal static List<String> GetConfigListFromConfigString(string value, string serverVersion)
        {
            // Create tree
            return CreateExpressionTree(value, serverVersion).Select(node => node == null ? null : node.ToString()).ToList();
        }

        /// <summary>
        /// Creates the set of expression trees from a source query string
        /// </summary>
        /// <param name="value">The configuration of the string builder DR.</param>
        /// <param name="serverVersion">The server version used to determine supported operator set.</param>
        /// <returns>The configuration string mapped to a set of Nodes which represent the pieces 
        /// of the expression. If the expression has a compile error, the expression is structured
        /// so that a configuration string matching value will be returned.
        /// </returns>
        internal static List<Node> CreateExpressionTree(string value, string serverVersion)
        {
            // Tokenize the input
            var tokens = Tokenize(value);
            var result = new List<Node>();

            // Create expressions; each one ends at a top-level comma delimiter or end of string
            using (var tokenList = tokens.GetEnumerator())
            {
                while (tokenList.MoveNext())
                {
                    // The inner call may advance the shared enumerator across many tokens. The
                    // outer MoveNext then continues after the last token it consumed.
                    var node = CreateExpressionTree(tokenList, serverVersion);
                    if (node != null)
                    {
                        result.Add(node);
                    }
                }
            }
            return result;
        }

        internal String GetVersion()
        {
            return this.PlugIn.Version;
        }

        /// <summary>
        /// Builds one node starting at tokens.Current and leaves the enumerator on the last token
        /// it consumed. For a function this is the closing parenthesis, or the end of input when
        /// the list is unclosed.
        /// </summary>
        internal static Node CreateExpressionTree(IEnumerator<StringOperatorToken> tokens, string serverVersion)
        {
            StringOperatorToken current = tokens.Current;
            IStringOperator op = null;
            switch (current.Type)
            {
                case StringOperatorType.Symbol:
                    // Prefixes are keyed as "NAME(" and the dictionary ignores case, so "left"
                    // followed by "(" finds the Left operator.
                    if (StringOperatorFactory._prefixes.TryGetValue(current.Value + "(", out op) && op.IsOperatorSupported(serverVersion))
                    {
                        // Create function node
                        var closeList = false;
                        var children = new List<Node>();
                        // A Symbol token is only created when "(" follows, so this MoveNext
                        // normally lands on the OpenList token. Each child call consumes its own
                        // tokens, and the loop stops at the first CloseList at this nesting level.
                        if (tokens.MoveNext() && tokens.Current.Type == StringOperatorType.OpenList)
                        {
                            int depth = 0;
                            while (tokens.MoveNext() && (tokens.Current.Type != StringOperatorType.CloseList || depth-- > 0))
                            {
                                if (tokens.Current.Type == StringOperatorType.OpenList)
                                {
                                    depth++;
                                    continue;
                                }
                                var child = StringBuilderDR.CreateExpressionTree(tokens, serverVersion);
                                if (child != null)
                                {
                                    children.Add(child);
                                }
                            }
                            // closeList is false when the input ended before ")", letting the node
                            // record the unclosed list.
                            closeList = tokens.Current.Type == StringOperatorType.CloseList;
                        }
                        return new OperatorNode(op, children, closeList);
                    }
                    //Try treating the unsupported operator as a string instead of an operator
                    //It will be converted later instead of immediately by design
                    return new StringNode(current.Value.Trim());
                case StringOperatorType.String:
                    return new StringNode(current.Value);
                case StringOperatorType.Attribute:
                    return new AttributeNode(current.Value);
                case StringOperatorType.Error:
                    return new ErrorNode(current);
                // OpenList and CloseList tokens at top level yield null, and the caller drops
                // them, so a stray ")" contributes nothing.
                default:
                    return null;
            }
        }

        /// <summary>
        /// This function returns a list of the Attributes that this DR may require to function properly
        /// depending on the context.
        /// i.e., If this DR refers or depends on attributes A and B it should return [A, B]
        /// </summary>
        /// <param name="context">Context used when determining the inputs of a DR. i.e. The AFElement passed on a Formula DR.</param>
        /// <returns>The list of attributes required by this DR given the specific context.</returns>
        public override AFAttributeList GetInputs(object context)
        {
            List<string> sourceWithInput;
            // The source list is cached on the instance so the later GetValue call, which receives
            // only the values, can map them back to parameter text. This relies on GetInputs
            // running before GetValue for the same configuration.
            var inputAttributes = GetAttributeListFromOperators(context, this._nodes, out sourceWithInput);

            _sourcesWithInput = sourceWithInput;
            return inputAttributes;
        }

        /// <summary>
        /// Parses the supplied text rather than using _nodes, so the editor can preview unsaved
        /// configuration.
        /// </summary>
        internal string GetPreviewStringFromConfig(string configStringForPreview, string serverVersion)
        {
            var nodes = CreateExpressionTree(configStringForPreview, serverVersion);
            return GetPreviewStringFromOperators(nodes);
        }

        internal string GetPreviewStringFromOperators(List<Node> nodes)
        {
            AFValues inputValues = null;
            AFAttributeList inputAttributes = null;
            List<string> sourceWithInput = null;

            // With an attribute, live input values are read. With only a template, default values
            // are used instead, and inputAttributes stays null.
            if (this.Attribute != null)
            {
                // Get input attributes because of this.Attribute (if any)
                inputAttributes = this.GetAttributeListFromOperators(null, nodes, out sourceWithInput);
                if (inputAttributes != null)
                {
                    inputValues = inputAttributes.GetValue();
                }
            }
            else
            {
                // Get input default values because of this.Template (if any)
                inputValues = this.GetAttributeTemplateValuesFromOperators(null, nodes, out sourceWithInput);
            }
            // This method mimics some of GetValue(), but does NOT use any references
            //  other than the attributes that are visible when this.Attribute is
            //  set to null.
            var val = this.GetValue(null, null, inputAttributes, inputValues, nodes, sourceWithInput);
            if (val == null)
                return null;
            // Unlike the normal path, preview always returns text, even when GetValue produced an
            // AFTime or TimeSpan.
            return val.Value.ToString();
        }

        /// <summary>
        /// Called by the AF runtime to get updated values for this configured
        /// attribute, based on values of other AF attributes in the model.
        /// </summary>
        /// <param name="context">Optional parameter specifying the context for applying dynamic
        ///  context substitution to the DR configuration. For example, the context could be the
        ///  element to which the attribute that is configured with the DR belongs.</param>
        /// <param name="timeContext">Optional parameter specifying the time context for applying time
        ///  substitutions to the DR configuration in v2.4 and later.</param>
        /// <returns>A single value.</returns>
        public override AFValue GetValue(object context, object timeContext, AFAttributeList inputAttributes, AFValues inputValues)
        {
            return GetValue(context, timeContext, inputAttributes, inputValues, _nodes, _sourcesWithInput);
        }

        private AFValue GetValue(object context, object timeContext, AFAttributeList inputAttributes, AFValues inputValues, List<Node> nodes, List<string> sourcesWithInputs)
        {
            var dataType = this.Attribute?.Type;
            // DateTime and AFTime targets use invariant formatting so the built text can be parsed
            // back reliably by TryParseAFTimeInvariant below.
            bool useInvariant = (dataType == typeof(DateTime) || dataType == typeof(AFTime));
            #region Check for PermitDynamicParametersAfterFirst
            bool permitDynamicParametersAfterFirst = true;
            var serverVersion = this.PlugIn?.Version;
            //  if it's null or empty its ok to allow all the args to be dynamic as it matches the behavior before the inclusion of this parameter
            if (!String.IsNullOrEmpty(serverVersion))
            {
                try
                {
                    Version version = new Version(serverVersion);
                    // Servers older than 2.10 disallow dynamic parameters after the first one; for
                    // example, a version string of "2.9" turns the permission off.
                    if (version < Version2_10)
                    {
                        permitDynamicParametersAfterFirst = false;
                    }
                }
                catch
                {
                    //If the library can't properly extract the version, it is 2.10 or higher.
                }
            }
            #endregion
            var evaluationState = new EvaluationState(SubstitutionHelper.CreateSubstituter(this, false, context, timeContext), inputValues, sourcesWithInputs, useInvariant, permitDynamicParametersAfterFirst);
            var result = new StringBuilder();
            foreach (var node in nodes)
            {
                result.Append(StringOperatorBase.GetOutputString(evaluationState, node.Evaluate(evaluationState)));
                // The first bad or null input stops evaluation, and the result becomes an error
                // text naming the node that held it, instead of a partly built string.
                if (evaluationState.InputError != null)
                {
                    return new AFValue(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Bad input value in '{0}': {1}", node.ToString(), evaluationState.InputError.Value), evaluationState.Timestamp);
                }
            }

            //AF uses an overloaded ".Value" to indicate the text or value field of an Enumeration,
            //so we check the actual underlying type (DateTime or AFTime) to see if we should instead
            //return that type and more importantly parse as AFTime instead of DateTime.
            if (useInvariant)
            {
                AFTime afTime;
                if (SubstitutionHelper.TryParseAFTimeInvariant(result.ToString(), out afTime))
                    return new AFValue(afTime, evaluationState.Timestamp);
            }
            else if (dataType == typeof(TimeSpan))
            {
                var timespan = new TimeSpan();
                if (TimeSpan.TryParse(result.ToString(),  out timespan))
                    return new AFValue(timespan, evaluationState.Timestamp);
            }
           
            // The timestamp is the latest timestamp among inputs used, and stays at the default
            // when no input contributed.
            return new AFValue(result.ToString(), evaluationState.Timestamp);
        }

        string ISubstitutionSource.Substitute(string inputString, object context, object timeContext)
        {
            return AFDataReference.SubstituteParameters(inputString, this, context, timeContext);
        }

        /// <summary>Returns the next token matching the term expression.</summary>
        static IEnumerable<StringOperatorToken> Tokenize(string data, int pos = 0)
        {
            if (data == null)
                data = String.Empty; // turn nulls into an empty input

            // Tokens are produced lazily; nothing is scanned until the caller moves the
            // enumerator.
            while (pos < data.Length)
            {
                // Skip any skippable token first
                if (data[pos] == ' ') // Skip whitespace
                {
                    pos++;
                    continue;
                }
                // try to parse a string and return that value
                else if ("\"'".IndexOf(data[pos]) != -1)
                {
                    int start = pos++;
                    var value = new System.Text.StringBuilder();
                    value.Append(data[start]);
                    while (pos < data.Length)
                    {
                        value.Append(data[pos]);
                        if (data[pos] == data[start])
                        {
                            // A doubled delimiter inside a quoted value is an escape: both
                            // characters are kept in the token and scanning skips past the pair.
                            // For example "a""b" stays one String token with the inner pair
                            // intact, and the value is not closed until a single delimiter is
                            // found.
                            if (pos < data.Length - 1 && data[pos + 1] == data[start]) //There are two in a row this is an escaped delimiter, so move on
                            {
                                pos = pos + 2;
                            }
                            else //end of the value
                            {
                                // The closing character decides the token type: double quotes give
                                // a literal String, single quotes give an Attribute reference, so
                                // 'Temp' becomes an Attribute token.
                                var type = data[pos] == '"' ? StringOperatorType.String : StringOperatorType.Attribute;
                                yield return new StringOperatorToken(type, value.ToString(), start);
                                break;
                            }
                        }
                        else
                        {
                            pos++;
                        }
                    }
                    // Reached only when the loop ran off the end of the input without a closing
                    // delimiter. A closed value breaks out while pos still points at its closing
                    // character, and the shared pos++ at the bottom then steps past it.
                    if (pos == data.Length)// If we got to the end of the string without finding the end of the quoted value return a syntax error
                    {
                        yield return new StringOperatorToken(StringOperatorType.Error, data.Substring(start), start, Properties.Resources.ERR_CouldNotLocateEndQuote);
                    }
                }
                else if ('(' == data[pos])
                {
                    yield return new StringOperatorToken(StringOperatorType.OpenList, "", pos);
                }
                else if (')' == data[pos])
                {
                    yield return new StringOperatorToken(StringOperatorType.CloseList, "", pos);
                }
				//If it was something else but not a control symbol chars or a string
				else if ("(),;\"'".IndexOf(data[pos]) == -1)
				{
					pos++;
					int start = pos - 1;
					while (pos < data.Length)
					{
						if ("(),;\"'".IndexOf(data[pos]) != -1)
						{
							break;
						}
						pos++;
					}
					var value = data.Substring(start, pos - start);

					//Default token type for a string
					var type = StringOperatorType.String;
					// A bare word directly followed by "(" is a function name candidate; whether
					// it really becomes a function is decided in CreateExpressionTree against the
					// operator table and the server version.
					if (pos < data.Length && '(' == data[pos])
					{
						//change the token type to "Symbol"
						type = StringOperatorType.Symbol;
					}

					yield return new StringOperatorToken(type, value, start);
					// pos already points at the terminating control character, which must be
					// examined on the next pass rather than skipped.
					continue; //We've already advanced pos don't do it again below
				}
                // Commas and semicolons produce no token; they are consumed here, which is how
                // top-level expressions and function arguments become separated.
                pos++;
            }
        }
		internal void CheckDataType()
        {
            // Skipped while loading so reading stored configuration does not alter the attribute
            // type.
            if (this.IsInitializing)
                return;

            // Attributes owned by a template take their type from the template, so only standalone
            // attributes or templates are changed here.
            if (this.Attribute != null && this.Attribute.Template != null)
                return;

            // Only edits in progress change the type; an element that is not dirty is left alone,
            // which avoids modifying saved objects merely by reading them.
            if (this.Attribute != null && this.Attribute.Element is IAFTransactable && !(this.Attribute.Element as IAFTransactable).IsDirty)
                return;

            if (this.Template != null && !this.Template.ElementTemplate.IsDirty)
                return;

            Type currentType = null;
            if (this.Attribute != null)
                currentType = this.Attribute.Type;
            else if (this.Template != null)
                currentType = this.Template.Type;

            if (currentType != typeof(string))
            {
                // A failure to set the type is ignored so the config change itself still succeeds.
                try
                {
                    if (this.Attribute != null)
                    {
                        this.Attribute.Type = typeof(string);
                    }
                    else if (this.Template != null)
                    {
                        this.Template.Type = typeof(string);
                    }
                }
                catch
                {
                    // Ignore the exception.
                }
            }
        }

        // keep the nodes in sync with the config string as the config string changes
        private List<Node> _nodes = new List<Node>();
        List<string> _sourcesWithInput = null;
    }

    // Class used to keep track of the what's going-on when its doing an evaluation pass over a StringBuilderDR
    internal class EvaluationState
    {
        private readonly List<string> _sourcesWithInput;
        private readonly ISubstituter _substituter;
        private readonly AFValues _inputValues;
        /// <summary>
        /// Remembers where the last match was found so repeated identical source texts map to
        /// successive inputs in order rather than always to the first one.
        /// </summary>
        private int _lastIndexUsed = 0;

        public AFTime Timestamp { get; private set; }
        public AFValue InputError { get; private set; }
        //For date and time using the current culture leads to hard to diagnose formatting problems
        public bool UseInvariant { get; }
        //In Version2.10 and later permit dynamic and static parameters to be intermixed
        public bool PermitDynamicParametersAfterFirst { get; }

        public string SubstitutedValue(string substituter)
        {
            return _substituter.Substitute(substituter);
        }

        public EvaluationState(ISubstituter substituter, AFValues inputValues, List<string> sourcesWithInputs, bool useInvariant, bool permitDynamicParametersAfterFirst)
        {
            _substituter = substituter;
            _inputValues = inputValues;
            _sourcesWithInput = sourcesWithInputs;
            UseInvariant = useInvariant;
            PermitDynamicParametersAfterFirst = permitDynamicParametersAfterFirst;
        }

        /// <summary>
        /// Gets the value of a parameter correctly substituting any dynamic inputs and unwrapping literals
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public Object GetValue(string s)
        {
            //If the parameter is the literal type name return it.
            if (s.Trim() == "String" || s.Trim() == "Integer" || s.Trim() == "Real" || s.Trim() == "DateTime")
            {
                return s;
            }

            s = _substituter.Substitute(s);

            //If the parameter is <blank> or <null> return it.
            if (String.IsNullOrEmpty(s))
            {
                return String.Empty;
            }

            //If the parameter is a quote surronded string then strip the quotes and return the value.
            if (s.StartsWith("\"", StringComparison.Ordinal))
            {
                // Only a leading double quote marks a literal; the closing quote is removed if
                // present, so "abc" yields abc and an unterminated "abc yields abc as well.
                s = s.Substring(1); //Strip Start Quote
                if (s.EndsWith("\"", StringComparison.Ordinal))
                {
                    s = s.Substring(0, s.Length - 1); //Strip End Quote
                }
                return s;
            }

            //So, if it's substituted but not wrapped in quotes, consider it an input value!
            //InputValues will be null if there are no inputs.
            var inputValue = GetInput(s);
            if (inputValue != null)
            {
                // Determine the timestamp for the result.
                if (inputValue.Timestamp > this.Timestamp)
                {
                    this.Timestamp = inputValue.Timestamp;
                }
                //Extract the value from the input.
                var tempVal = inputValue.Value;
                if (tempVal != null && inputValue.IsGood)
                {
                    // Arrays and numbers are returned as objects so operators and GetOutputString
                    // can format them themselves.
                    if (tempVal is Array)
                        return tempVal;
                    var typeCode = Type.GetTypeCode(tempVal.GetType());
                    switch (typeCode)
                    {
                        case TypeCode.SByte:
                        case TypeCode.Byte:
                        case TypeCode.Int16:
                        case TypeCode.UInt16:
                        case TypeCode.Int32:
                        case TypeCode.UInt32:
                        case TypeCode.Int64:
                        case TypeCode.UInt64:
                        case TypeCode.Single:
                        case TypeCode.Double:
                        case TypeCode.Decimal:
                            return tempVal;
                        case TypeCode.DateTime:
                            // Input DateTimes are converted to local time before formatting.
                            return ((DateTime) tempVal).ToLocalTime();
                        default:
                            return inputValue.ToString();
                    }
                }
                else
                {
                    // A null or bad value is recorded as the error; the raw source text is
                    // returned so evaluation can continue until the caller checks InputError.
                    this.InputError = inputValue;
                    return s;
                }
            }
            else //If there are no inputs or if an input was not returned return the literal source
            {
                return s;
            }
        }

        /// <summary>
        /// Searches circularly starting at the last match. For example, with sources [A, B, A] and
        /// last index 2, a lookup of A wraps round to index 0, then the cursor stays there. Assumes
        /// the source list is at least as long as the values.
        /// </summary>
        private AFValue GetInput(string s)
        {
            if (_inputValues == null || _sourcesWithInput == null)
            {
                return null;
            }
            for (int i = 0; i < _inputValues.Count; i++)
            {
                int inputValueIndex = (_lastIndexUsed + i) % _inputValues.Count;
                if (_sourcesWithInput[inputValueIndex] == s)
                {
                    _lastIndexUsed = inputValueIndex;
                    return _inputValues[inputValueIndex];
                }
            }
            return null;
        }
    }

    // Internal class used to stream the configstring into tokens
    internal class StringOperatorToken
    {
        public StringOperatorType Type { get; set; }
        public string Value { get; set; }
        public int Position { get; set; }
        public String AdditionalInfo { get; set; }

        public StringOperatorToken(StringOperatorType type, String value, int position, string additionalInfo = null)
        {
            this.Type = type;
            this.Value = value;
            this.Position = position;
            this.AdditionalInfo = additionalInfo;
        }

        public override string ToString()
        {
            return String.Format("({0}, '{1}', {2})", Type.ToString(), Value, Position);
        }
    }

    /// <summary>
    /// Factory class used to return the correct IStringOperator based on input;
    /// </summary>
    internal static class StringOperatorFactory
    {
        internal static Dictionary<String, IStringOperator> _prefixes = null;
        private static List<IStringOperator> _operators = null;
        private static Dictionary<String, IStringOperator> _menuValues = null;

        /// <summary>
        /// The static constructor already runs once per type, so the lock and null checks only
        /// guard against repeated setup.
        /// </summary>
        static StringOperatorFactory()
        {
            lock (lockObj)
            {
                if (_operators == null && _prefixes == null)
                {
                    _operators = new List<IStringOperator>();

                    _operators.Add(new StringOperator());

                    _operators.Add(new LeftOperator());
                    _operators.Add(new RightOperator());
                    _operators.Add(new MidOperator());

                    _operators.Add(new UCaseOperator());
                    _operators.Add(new LCaseOperator());

                    _operators.Add(new TrimOperator());
                    _operators.Add(new RTrimOperator());
                    _operators.Add(new LTrimOperator());

                    _operators.Add(new ReplaceOperator());

                    _operators.Add(new FormatOperator());

                    _operators.Add(new NewLineOperator());

                    _prefixes = new Dictionary<string, IStringOperator>(StringComparer.OrdinalIgnoreCase);
                    foreach (var op in _operators)
                    {
                        // Each operator's prefix must be unique; a duplicate would throw from Add
                        // and fail type initialization.
                        _prefixes.Add(op.GetPrefix().ToUpperInvariant(), op);
                    }
                }
                if (_menuValues == null)
                {
                    _menuValues = new Dictionary<string, IStringOperator>();
                    foreach (var op in _operators)
                    {
                        foreach (string value in op.GetMenuValues())
                        {
                            // Menu texts must be unique across all operators for the same reason.
                            _menuValues.Add(value, op);
                        }
                    }
                }
            }
        }
        static object lockObj = new object();

        internal static List<IStringOperator> StringOperators
        {
            get
            {
                return _operators;
            }
        }

        internal static IStringOperator GetStringOperatorFromMenuValue(String menuValue)
        {
            if (_menuValues.ContainsKey(menuValue))
            {
                // A fresh instance is returned per request so settings applied to it do not alter
                // the shared instance in the table.
                var operatorInstance = GetStringOperatorInstance(_menuValues[menuValue]);
                operatorInstance.SetMenuOption(menuValue);
                return operatorInstance;
            }
            return null;
        }
        internal static IStringOperator GetStringOperatorInstance(IStringOperator stringOperator)
        {
            return Activator.CreateInstance(stringOperator.GetType()) as IStringOperator;
        }
    }

    internal abstract class StringOperatorBase : IStringOperator
    {
        protected string _param2;
        protected string _param3;
        protected string _param4;
        protected IStringOperator _embeddedOperator;

        #region Constructors
        protected StringOperatorBase(String displayFormat)
        {
            this.DisplayFormat = displayFormat;
        }
        #endregion

        #region IStringOperator Methods
        public abstract bool Validate(int childrenCount);

        protected string DisplayFormat { get; set; }

        public virtual bool IsOperatorSupported(string version)
        {
            return true;
        }

        protected List<Type> argumentTypes = new List<Type>();

        protected virtual string[] Separators
        {
            get
            {
                return DefaultSeparators;
            }
        }
        private readonly static string[] DefaultSeparators = new string[] { "string" };
        public override string ToString()
        {
            return GetConfigValue();
        }

        public virtual string GetConfigValue()
        {
            String value = this.Source;
            if (String.IsNullOrEmpty(value) && this._embeddedOperator != null)
            {
                value = this._embeddedOperator.GetConfigValue();
            }

            if (String.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            // DisplayFormat like "Left(string, integer)" splits on "string" into "Left(" and ",
            // integer)", which wrap the source value.
            string[] format = DisplayFormat.Split(Separators, StringSplitOptions.RemoveEmptyEntries);
            if (format != null && format.Length > 1)
            {
                return String.Format("{0}{1}{2}", format[0], value, format[1]);
            }
            return value;
        }
        public virtual string GetConfigValue(List<Node> Children)
        {
            String value = Source;
            if (String.IsNullOrEmpty(value) && Children != null)
            {
                value = _embeddedOperator.GetConfigValue();
            }

            if (String.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            string[] format = DisplayFormat.Split(Separators, StringSplitOptions.RemoveEmptyEntries);
            if (format != null && format.Length > 1)
            {
                return String.Format("{0}{1}{2}", format[0], value, format[1]);
            }
            return value;
        }

        protected String Source { get; set; }

        /// <summary>
        /// Overrides the source of a Operator.  This is generally to be used for 
        /// debuging, but can be used in some circumstances to modify an existing
        /// parse tree.
        /// </summary>
        /// <param name="source">The value to substitute in as the source of the string operator</param>
        public virtual void SetSource(String source)
        {
            this.Source = source;
        }

        public static String GetOutputString(EvaluationState evaluationState, object inputObject)
        {
            if (inputObject == null)
                return null;

            var stringValue = inputObject as String;
            if (stringValue != null)
                return stringValue;

            if (inputObject is DateTime)
            {
                var dateValue = (DateTime) inputObject;
                return evaluationState.UseInvariant
                    ? dateValue.ToString(System.Globalization.CultureInfo.InvariantCulture)
                    : dateValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
            }

            // Array elements are joined with single spaces, recursively, so nested arrays flatten.
            // For example {1,2} becomes "1 2".
            if (inputObject is Array)
            {
                var sb = new System.Text.StringBuilder();
                var arrayValue = inputObject as Array;
                var isFirst = true;
                foreach (var item in arrayValue)
                {
                    if (isFirst)
                        isFirst = false;
                    else
                        sb.Append(" ");
                    sb.Append(GetOutputString(evaluationState,item));
                }
                return sb.ToString();
            }
            else
                //This essentially handles  Int32, Double, Single, Decimal etc as well as any value types with custom ToString
                return inputObject.ToString();

        }

        protected const string DefaultArraySeparator = " ";


        /// <summary>
        /// Evaluates the operator on the given parameters.
        /// </summary>
        public virtual object StatelessEvaluate(object[] parameters, EvaluationState evaluationState)
        {
            return String.Empty;
        }



        /// <summary>
        /// Gets the Function Prefix 
        /// for example: "Left(" is the prefix for Left See: <see cref="GetDisplayValue"/>
        /// </summary>
        /// <returns></returns>
        public virtual string GetPrefix()
        {
            // The prefix keeps the parenthesis: "Left(string, integer)" gives "Left(". An empty
            // format gives an empty prefix.
            if (this.DisplayFormat.Contains("("))
            {
                return this.DisplayFormat.Split(new char[] { '(' })[0] + '(';
            }
            return this.DisplayFormat;
        }

        /// <summary>
        /// Gets the Entire Operator as it should be displayed.
        /// Takes the form of Prefix(Source,Param2,Param3...)
        /// </summary>
        /// <returns></returns>
        public string GetDisplayValue()
        {
            string[] format = DisplayFormat.Split(Separators, StringSplitOptions.RemoveEmptyEntries);
            if (format != null && format.Length > 1)
            {
                if (_embeddedOperator == null)
                {
                    return String.Format("{0}{1}{2}", format[0], Source, format[1]);
                }
                else
                {
                    return String.Format("{0}{1}{2}", format[0], _embeddedOperator.GetConfigValue(), format[1]);
                }
            }
            return Source;
        }
        /// <summary>
        /// Gets the Source string for this operator
        /// The Source String may be surrounded by quote characters
        /// depending upon how we got it.
        /// </summary>
        /// <param name="raw"></param>
        /// <returns></returns>
        public string GetSource(bool raw = false)
        {
            if (_embeddedOperator == null)
            {
                if (Source == null)
                {
                    return String.Empty;
                }
                if (raw)
                {
                    return Source;
                }
                else
                {
                    var filteredSource = Source.Trim();
                    // Outer single quotes, square brackets or a leading "@" are removed from the
                    // trimmed source; raw mode keeps them.
                    if (filteredSource.StartsWith("\'", StringComparison.Ordinal)
                        && filteredSource.EndsWith("\'", StringComparison.Ordinal))
                    {
                        return filteredSource.Substring(1, filteredSource.Length - 2);
                    }
                    else if (filteredSource.StartsWith("[", StringComparison.Ordinal)
                             && filteredSource.EndsWith("]", StringComparison.Ordinal))
                    {
                        return filteredSource.Substring(1, filteredSource.Length - 2);
                    }
                    else if (filteredSource.StartsWith("@", StringComparison.Ordinal))
                    {
                        return filteredSource.Substring(1);
                    }
                    return filteredSource;
                }
            }
            else
            {
                return _embeddedOperator.GetSource(raw);
            }
        }
        /// <summary>
        /// Gets the types of parameters for this operator.  i.e. What type of param to use for GetParameter(<see cref="StringOperatorParameterType"/>)
        /// </summary>
        public virtual StringOperatorParameterType[] GetParameterTypes()
        {
            return new StringOperatorParameterType[1];
        }

        /// <summary>
        /// Sets the value of a function parameter. See: <see cref="GetParameter"/>
        /// </summary>
        /// <param name="number">The parameter number.</param>
        /// <param name="value">The value of the parameter</param>
        public void SetParameter(int number, string value)
        {
            switch (number)
            {
                case 2:
                    _param2 = value;
                    break;
                case 3:
                    _param3 = value;
                    break;
                case 4:
                    _param4 = value;
                    break;
            }
        }

        /// <summary>
        /// Check that all required parameters have been assigned.  i.e. That 
        /// enough parameters have been assigned for the operator to function.
        /// </summary>
        /// <returns>true if enough parameters have been assigned.  else false</returns>
        public virtual bool IsValid()
        {
            switch (GetParameterTypes().Length)
            {
                case 1:
                    return _embeddedOperator != null || Source != null;
                case 2:
                case 3:
                    // Two- and three-parameter operators need a second parameter that parses as an
                    // integer.
                    return (_embeddedOperator != null || Source != null) && (Int32.TryParse(_param2, out var _));
                case 4:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets the given parameter
        /// Parameters are numbered 2-4 and specify the 2nd-4th parameters of a
        /// given function.
        /// </summary>
        /// <param name="number">The parameter number.</param>
        /// <returns>The value for the requested parameter.</returns>
        public string GetParameter(int number)
        {
            switch (number)
            {
                case 2:
                    return _param2;
                case 3:
                    return _param3;
                case 4:
                    return _param4;
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Returns the parsed embedded operator.  Null if there is no current embedded operator.
        /// </summary>
        /// <returns>The embedded operator.</returns>
        public IStringOperator GetEmbeddedOperator()
        {
            return _embeddedOperator;
        }

       public string[] GetMenuValues()
        {
            return _menuValues.ToArray();
        }

        public virtual void SetMenuOption(string menuOption)
        {
            //Most operators don't need to know their initial Menu Option descriptor to do their job.
            //Override this function if they do.
        }
        protected List<string> _menuValues = new List<string>();
        #endregion
    }


    internal class StringOperator : StringOperatorBase
    {
        public StringOperator()
            : base(string.Empty)
        {
            this.argumentTypes.Add(typeof(String));
        }
        public override bool IsValid()
        {
            return true;
        }
        public override object StatelessEvaluate(object[] parameters, EvaluationState evaluationState)
        {
            return parameters[0].ToString();
        }

        /// <summary>
        /// Inner double quotes are doubled to match the tokenizer's escape rule, while the first
        /// and last characters are kept as they are. For example "a"b" becomes "a""b".
        /// </summary>
        public override string ToString()
        {
            var configValue = this.GetConfigValue();
            var result = new StringBuilder(configValue.Length);
            var end = configValue.Length - 1;
            for(var i = 0; i <= end; i++)
            {
                if (configValue[i] == '"' && i != 0 && i != end)
                {
                    result.Append('"');
                }
                result.Append(configValue[i]);
            }
            return result.ToString();
        }

        public override bool Validate(int childrenCount)
        {
            //Requires a single parameter
            return childrenCount == 1;
        }
    }

    internal class ErrorOperator : StringOperatorBase
    {
        public ErrorOperator()
            : base(string.Empty)
        {
            this.argumentTypes.Add(typeof(String));
        }
        public override bool IsValid()
        {
            return false;
        }
        public override object StatelessEvaluate(object[] parameters, EvaluationState evaluationState)
        {
            return parameters[0].ToString().Trim();
        }

        public override bool Validate(int childrenCount)
        {
            return true;
        }
        public override string ToString()
        {
            return this.Source;
        }
    }

    internal class LeftOperator : StringOperatorBase
    {
        public LeftOperator()
            : base("Left(string, integer)")
        {
            _menuValues.Add("Left(string, length)");
            // The length defaults to 1 so a newly chosen menu operator is valid.
            this._param2 = "1";
        }
        public override bool Validate(int childrenCount)
        {
            return childrenCount == 2;
        }

        public override object StatelessEvaluate(object[] parameters, EvaluationState evaluationState)
        {
            int length = -1;
            string value = parameters[0].ToString();
            if (Int32.TryParse(parameters[1].ToString(), out length))
            {
                // A length greater than the text is clamped, so Left("ab",5) gives "ab". A
                // negative length makes Substring throw.
                if (length > value.Length)
                {
                    length = value.Length;
                }
                return value.Substring(0, length);
            }
            throw new InvalidOperationException("length is not specified in Left operation");
        }
        public override string GetConfigValue()
        {
            String value = this.Source;
            if (String.IsNullOrEmpty(value) && this._embeddedOperator != null)
            {
                value = this._embeddedOperator.GetConfigValue();
            }

            if (String.IsNullOrEmpty(value))
            {
                // Returns null rather than empty when there is no source, unlike the base class.
                return null;
            }
            return String.Format("{0}({1},{2})", "Left", value, this._param2);
        }

        public override StringOperatorParameterType[] GetParameterTypes()
        {
            return new StringOperatorParameterType[]
                       {
                           StringOperatorParameterType.String,
                           StringOperatorParameterType.Integer /*Length*/
                       };
        }
    }

    internal class RightOperator : StringOperatorBase
    {
        public RightOperator()
            : base("Right(string, integer)")
        {
            _menuValues.Add("Right(string, length)");
            this._param2 = "1";
        }
        public override bool Validate(int childrenCount)
        {
            return childrenCount == 2;
        }
        public override object StatelessEvaluate(object[] parameters, EvaluationState evaluationState)
        {
            int length = -1;
            if (Int32.TryParse(parameters[1].ToString(), out length))
            {
                // The offset is clamped at 0, so Right("ab",5) gives "ab", and Right("abcd",2)
                // gives offset 2, which is "cd".
                int offset = parameters[0].ToString().Length - length;
                if (offset < 0)
                {
                    offset = 0;
                }
                return parameters[0].ToString().Substring(offset);
            }
            throw new InvalidOperationException("length is not specified in Right operation");
        }

        public override string GetConfigValue()
        {
            String value = this.Source;
            if (String.IsNullOrEmpty(value) && this._embeddedOperator != null)
            {
                value = this._embeddedOperator.GetConfigValue();
            }

            if (String.IsNullOrEmpty(value))
            {
                return null;
            }
            return String.Format("{0}({1},{2})", "Right", value, this._param2);
        }

        public override StringOperatorParameterType[] GetParameterTypes()
        {
            return new StringOperatorParameterType[]
                       {
                           StringOperatorParameterType.String,
                           StringOperatorParameterType.Integer /*Length*/
                       };
        }
    }

}
