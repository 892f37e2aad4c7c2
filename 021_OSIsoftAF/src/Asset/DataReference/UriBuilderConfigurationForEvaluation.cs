/*
 * Turns a URI Builder configuration string into a flat token array once, then replays that array
 * on each evaluation to produce a URI string value. Create feeds the parser output through the
 * From* helpers. Each helper appends a literal, parameter text, resolved attribute or unresolved
 * path to a shared content list and stores that slot's index in the token; end-of-segment tokens
 * carry only their type. Evaluate walks the tokens in order and gathers text in one buffer, and
 * each End* token moves that text into the matching UriBuilder part. Attribute tokens take input
 * values by position, and a BadInputValueException from any input turns the whole result into a
 * Bad-status string value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset.DataReference
{
    internal class UriBuilderConfigurationForEvaluation
    {
        /// <summary>
        /// Null only for the Empty instance, and IsEmpty relies on that.
        /// </summary>
        private readonly UriBuilderToken[] _tokens;

        /// <summary>
        /// Indexed by each token's ContentIndex. An Attribute slot holds the AFAttribute when
        /// resolution succeeded, otherwise the configured path string.
        /// </summary>
        private readonly object[] _tokenContent; //string or AFAttribute
        /// <summary>
        /// Counts every Attribute token, including ones whose path did not resolve. Zero makes
        /// GetInputs return null and GetInputAttributes yield nothing.
        /// </summary>
        private readonly int _inputCount;

        /// <summary>
        /// Shared result for null or empty configuration text; its arrays stay null.
        /// </summary>
        public static readonly UriBuilderConfigurationForEvaluation Empty = new UriBuilderConfigurationForEvaluation();

        /// <summary>
        /// Static, so it is shared by all instances. After the first MissingMethodException from
        /// ValidateAttribute it turns false, and the identity check is skipped for the rest of the
        /// process.
        /// </summary>
        private static bool _validateAttribute = true;

        private UriBuilderConfigurationForEvaluation()
        {

        }

        /// <summary>
        /// Copies the working lists from Create into arrays.
        /// </summary>
        private UriBuilderConfigurationForEvaluation(List<UriBuilderToken> tokens, List<object> tokenContent, int inputCount)
        {
            _inputCount = inputCount;
            _tokens = tokens.ToArray();
            _tokenContent = tokenContent.ToArray();
        }

        public bool IsEmpty
        {
            get { return _tokens == null; }
        }

        #region Creation

        /// <summary>
        /// Returns Empty for null or empty text. Attribute paths are resolved only here, through
        /// dataReference.GetAttribute. A path that does not resolve is kept as text and still
        /// counted as an input.
        /// </summary>
        public static UriBuilderConfigurationForEvaluation Create(UriBuilderDR dataReference, string configString)
        {
            if (string.IsNullOrEmpty(configString))
                return Empty;

            int inputCount = 0;
            List<UriBuilderToken> retVal = new List<UriBuilderToken>();
            List<object> tokenContent = new List<object>();

            foreach (UriBuilderParseToken parseToken in UriBuilderParser.Parse(configString))
            {
                switch (parseToken.TokenType)
                {
                    case UriBuilderTokenType.Attribute:
                        AFAttribute afAttribute = dataReference.GetAttribute(parseToken.ContentString);
                        retVal.Add(FromAttribute(parseToken.ContentString, afAttribute, tokenContent));
                        inputCount++;
                        break;
                    case UriBuilderTokenType.StringLiteral:
                        retVal.Add(FromStringLiteral(parseToken.ContentString, tokenContent));
                        break;
                    case UriBuilderTokenType.ParameterSubstitution:
                        retVal.Add(FromParameterSubstitution(parseToken.ContentString, tokenContent));
                        break;
                    // End-of-segment tokens such as EndScheme or EndHost carry only their type and
                    // no content.
                    default:
                        retVal.Add(new UriBuilderToken(parseToken.TokenType));
                        break;
                }
            }

            return new UriBuilderConfigurationForEvaluation(retVal, tokenContent, inputCount);
        }

        #endregion

        /// <summary>
        /// Returns null rather than an empty list when there are no Attribute tokens.
        /// </summary>
        public AFAttributeList GetInputs()
        {
            if (_inputCount == 0)
                return null;

            return new AFAttributeList(GetInputAttributes());
        }

        /// <summary>
        /// Lazily yields the resolved attributes in token order. GetAttribute returns null for
        /// unresolved paths, so this can yield fewer items than _inputCount.
        /// </summary>
        public IEnumerable<AFAttribute> GetInputAttributes()
        {
            if (_inputCount == 0)
                yield break;

            for (int i = 0; i < _tokens.Length; i++)
            {
                AFAttribute attribute = GetAttribute(_tokens[i], _tokenContent);
                if (attribute == null) continue;
                yield return attribute;
            }
        }

        /// <summary>
        /// Example: take the tokens StringLiteral "http", EndScheme, StringLiteral "h", EndHost,
        /// Attribute, EndPath, with the input value "a b". The scheme becomes http, the host h, and
        /// the path "a%20b". The result is stamped with that input's timestamp.
        /// </summary>
        public AFValue Evaluate(UriBuilderDR dataReference, object context, object timeContext, AFValues inputValues)
        {
            string evaluatedString;
            // Starts at the minimum so any input timestamp raises it. With no usable inputs the
            // value is stamped AFTime.MinValue.
            AFTime maxAFTime = AFTime.MinValue;
            try
            {
                // An empty configuration evaluates to an empty string rather than an error.
                if (IsEmpty)
                {
                    evaluatedString = string.Empty;
                }
                else
                {
                    int inputIndex = 0;
                    UriBuilder uriBuilder = new UriBuilder();
                    // Text from literals, parameters and attribute values builds up here until the
                    // next End* token moves it into a UriBuilder part and clears it.
                    StringBuilder tokenBuilder = new StringBuilder();
                    for (int i = 0; i < _tokens.Length; i++)
                    {

                        switch (_tokens[i].TokenType)
                        {
                            case UriBuilderTokenType.EndScheme:
                                string schemeString = UriBuilderParser.ToStringAndReset(tokenBuilder);
                                dataReference.ValidateScheme(schemeString);
                                uriBuilder.Scheme = schemeString;
                                break;
                            case UriBuilderTokenType.EndHost:
                                uriBuilder.Host = UriBuilderParser.ToStringAndReset(tokenBuilder);
                                break;
                            case UriBuilderTokenType.EndPort:
                                // Port text is parsed with the invariant culture. Non-numeric text
                                // throws FormatException, which the BadInputValueException handler
                                // below does not catch.
                                uriBuilder.Port = Convert.ToInt32(UriBuilderParser.ToStringAndReset(tokenBuilder), CultureInfo.InvariantCulture);
                                break;
                            case UriBuilderTokenType.EndPath:
                                uriBuilder.Path = UriBuilderParser.ToStringAndReset(tokenBuilder);
                                break;
                            case UriBuilderTokenType.EndQuery:
                                uriBuilder.Query = UriBuilderParser.ToStringAndReset(tokenBuilder);
                                break;
                            case UriBuilderTokenType.EndFragment:
                                uriBuilder.Fragment = UriBuilderParser.ToStringAndReset(tokenBuilder);
                                break;
                            case UriBuilderTokenType.StringLiteral:
                                // Literals are appended exactly as stored, while substituted
                                // parameters and attribute values are percent-escaped, so a value
                                // containing "/" or "?" cannot split a segment.
                                tokenBuilder.Append(GetStringLiteral(_tokens[i], _tokenContent));
                                break;
                            case UriBuilderTokenType.ParameterSubstitution:
                                tokenBuilder.Append(Uri.EscapeDataString(GetParameterSubstitutionValue(_tokens[i], _tokenContent, dataReference, context, timeContext)));
                                break;
                            case UriBuilderTokenType.Attribute:
                                // Inputs are matched by position: the n-th Attribute token takes
                                // inputValues[n]. It takes null when the collection is missing or
                                // too short, and GetAttributeValue then reports a null input.
                                AFValue nextValue = inputValues != null && inputValues.Count > inputIndex ? inputValues[inputIndex] : null;
                                // The result timestamp follows the newest input timestamp used.
                                if (nextValue != null && nextValue.Timestamp > maxAFTime)
                                    maxAFTime = nextValue.Timestamp;
                                tokenBuilder.Append(Uri.EscapeDataString(GetAttributeValue(_tokens[i], _tokenContent, nextValue)));
                                inputIndex++;
                                break;
                            default:
                                throw new InvalidOperationException("Unknown Token Type");
                        }
                    }
                    evaluatedString = uriBuilder.ToString();
                }
            }
            catch (BadInputValueException bivEx)
            {
                // An unusable input produces a Bad-status value whose text names the attribute and
                // the reason. It is stamped with the newest timestamp reached before the failure.
                return new AFValue(string.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_DataNotAvailableMsg, bivEx.AttributeName, bivEx.Message), maxAFTime, null, AFValueStatus.Bad);
            }

            return new AFValue(evaluatedString, maxAFTime);
        }

        #region StringLiteral

        /// <summary>
        /// Stores the literal in the next content slot and returns a token that points to that
        /// slot.
        /// </summary>
        private static UriBuilderToken FromStringLiteral(string stringLiteral, IList<object> contentLookup)
        {
            Int16 currentIndex = (Int16)contentLookup.Count;
            contentLookup.Add(stringLiteral);
            return new UriBuilderToken(currentIndex, UriBuilderTokenType.StringLiteral);
        }

        private static string GetStringLiteral(UriBuilderToken token, IList<object> contentLookup)
        {
            return contentLookup[token.ContentIndex] as String;
        }

        #endregion

        #region ParameterSubstitution

        private static UriBuilderToken FromParameterSubstitution(string parameterSubstitution, IList<object> contentLookup)
        {
            Int16 currentIndex = (Int16)contentLookup.Count;
            contentLookup.Add(parameterSubstitution);
            return new UriBuilderToken(currentIndex, UriBuilderTokenType.ParameterSubstitution);
        }

        /// <summary>
        /// Parameter text is substituted on each evaluation, not at creation, so the result depends
        /// on each call's context and timeContext.
        /// </summary>
        private static string GetParameterSubstitutionValue(UriBuilderToken token, IList<object> contentLookup, UriBuilderDR dataReference, object context, object timeContext)
        {
            string contentString = contentLookup[token.ContentIndex] as string;
            return dataReference.SubstituteParameters(contentString, context, timeContext);
        }

        #endregion

        #region Attribute

        /// <summary>
        /// An unresolved attribute keeps its configured path in the slot, so GetAttributeValue can
        /// name that path in its error.
        /// </summary>
        private static UriBuilderToken FromAttribute(string configuredPath, AFAttribute attribute, IList<object> contentLookup)
        {
            Int16 currentIndex = (Int16)contentLookup.Count;
            if (attribute != null)
                contentLookup.Add(attribute);
            else
                contentLookup.Add(configuredPath);
            return new UriBuilderToken(currentIndex, UriBuilderTokenType.Attribute);
        }

        /// <summary>
        /// Returns null for tokens that are not Attribute tokens and for unresolved paths.
        /// GetInputAttributes relies on this to filter.
        /// </summary>
        public static AFAttribute GetAttribute(UriBuilderToken token, IList<object> contentLookup)
        {
            if (token.TokenType != UriBuilderTokenType.Attribute) return null;
            return contentLookup[token.ContentIndex] as AFAttribute;
        }

        /// <summary>
        /// Checks run in this order: unresolved attribute, null value, wrong attribute identity,
        /// bad status. Each failure raises BadInputValueException. For a good value, null becomes
        /// an empty string, DateTime and AFTime use the round-trip "O" format, and anything else
        /// uses ToString().
        /// </summary>
        private static string GetAttributeValue(UriBuilderToken token, IList<object> contentLookup, AFValue nextValue)
        {
            if (token.TokenType != UriBuilderTokenType.Attribute)
                throw new InvalidOperationException();

            AFAttribute attribute = contentLookup[token.ContentIndex] as AFAttribute;

            if (attribute == null)
                throw new BadInputValueException(contentLookup[token.ContentIndex] as string, Properties.Resources.ERR_AttributeDoesNotExist);

            if (nextValue == null)
                throw new BadInputValueException(attribute.Name, Properties.Resources.ERR_InputValueIsNull);

            if (_validateAttribute)
            {
                try
                {
                    ValidateAttribute(attribute, nextValue);
                }
                catch (MissingMethodException)
                {
                    // Validation is switched off globally after this exception, not just for this
                    // attribute.
                    _validateAttribute = false;
                }
            }

            if (!nextValue.IsGood)
                throw new BadInputValueException(attribute.Name, string.Format(CultureInfo.InvariantCulture, Properties.Resources.ERR_BadInputValue, nextValue.Value));

            object value = nextValue.Value;
            if (value == null) return string.Empty;

            if (value is DateTime)
                return ((DateTime)nextValue.Value).ToString("O");
            if (value is AFTime)
                return ((AFTime)nextValue.Value).ToString("O", null);

            return value.ToString();
        }

        /// <summary>
        /// The value must belong to the very same attribute object, compared by reference rather
        /// than by name or path.
        /// </summary>
        private static void ValidateAttribute(AFAttribute attribute, AFValue nextValue)
        {
            if (!ReferenceEquals(attribute, nextValue.Attribute))
                throw new BadInputValueException(attribute.Name, string.Format(CultureInfo.InvariantCulture, Properties.Resources.ERR_UnexpectedAttribute, nextValue.Attribute));
        }
        #endregion
    }
}
