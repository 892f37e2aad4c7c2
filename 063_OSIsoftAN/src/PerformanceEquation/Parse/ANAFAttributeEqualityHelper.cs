/*
 * Holds parser-side data: an equality key of input name and type, a collector of range, count,
 * range-constant and annotation metadata, a store of named annotations per expression index, and a
 * builder that gathers expression tokens into text. PEAnnotations keeps one ExpressionAnnotations
 * per index, created on the first write to that index. Each ExpressionAnnotations maps lowercase
 * names to trimmed values, URL-encoded on request, and prints the non-internal ones sorted by
 * name. ExpressionBuilder takes tokens one at a time and drops delimiters, while a token with code
 * 92 strips the collected tokens back to the trailing comment lines.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF;
using OSIsoft.AN.PerformanceEquation.Parse;
using OSIsoft.AF.Asset;
using OSIsoft.AF.PI;
using System.Text;
using System.Text.RegularExpressions;

namespace OSIsoft.AN.PerformanceEquation.Parse
{
    internal struct InputNameType
    {
        private readonly string _name;
        private readonly OSIsoft.AF.Analysis.AFAnalysisInputType _type;

        public InputNameType(string name, OSIsoft.AF.Analysis.AFAnalysisInputType type)
        {
            _name = name;
            _type = type;
        }

        public OSIsoft.AF.Analysis.AFAnalysisInputType Type { get { return _type; } }
        public string Name { get { return _name; } }

        public override string ToString()
        {
            return "InputName:" + _name + "InputType:" + _type.ToString();
        }

        public override bool Equals(object obj)
        {
            if (obj == null) { return false; }
            return (obj is InputNameType) ? this.Equals((InputNameType)obj) : false;
        }

        public bool Equals(InputNameType obj)
        {
            // Names compare ordinally and case-sensitively, and then the input types must match as
            // well.
            if (string.Equals(obj._name, this._name))
            {
                return obj._type.Equals(this._type);
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            // XOR of the name and type hashes, so values that Equals treats as equal hash alike.
            return this._name.GetHashCode() ^ this._type.GetHashCode();
        } 
    }

    internal sealed class ANAnalysisInputMetadata
    {
        private List<OSIsoft.AF.Analysis.AFInputRangeData> _ranges;
        private List<OSIsoft.AF.Analysis.AFInputCountData> _counts;
        /// <summary>
        /// Null until the first AddAnnotations call with a non-null value, so ExpressionAnnotations
        /// can return null.
        /// </summary>
        private List<IPEExpressionAnnotations> _annotations;
        /// <summary>
        /// Maps each range-constant string to every (index, time context) pair recorded for it, in
        /// call order; repeated pairs are kept.
        /// </summary>
        private Dictionary<string, List<Tuple<int, TimeContextType>>> _rangeConstants = new Dictionary<string, List<Tuple<int, TimeContextType>>>();

        public ANAnalysisInputMetadata()
        {
            _ranges = new List<OSIsoft.AF.Analysis.AFInputRangeData>();
            _counts = new List<OSIsoft.AF.Analysis.AFInputCountData>();
        }

        public List<OSIsoft.AF.Analysis.AFInputRangeData> Ranges { get { return _ranges; } }
        public List<OSIsoft.AF.Analysis.AFInputCountData> Counts { get { return _counts; } }
        public Dictionary<string, List<Tuple<int, TimeContextType>>> RangeConstant { get { return _rangeConstants; } }
        public List<IPEExpressionAnnotations> ExpressionAnnotations { get { return _annotations; } }

        public void AddRange(OSIsoft.AF.Analysis.AFInputRangeData rangeData)
        {
            _ranges.Add(rangeData);
        }

        public void AddCount(OSIsoft.AF.Analysis.AFInputCountData countData)
        {
            _counts.Add(countData);
        }

        public void AddAnnotations(IPEExpressionAnnotations annotations)
        {
            if (annotations == null)
            {
                return;
            }

            if (_annotations == null)
            {
                _annotations = new List<IPEExpressionAnnotations>();
            }

            _annotations.Add(annotations);
        }

        public void AddRangeConstant(string rangeConstant, int index, TimeContextType type)
        {
            List<Tuple<int, TimeContextType>> tupleList;
            if (!_rangeConstants.TryGetValue(rangeConstant, out tupleList))
            {
                tupleList = new List<Tuple<int, TimeContextType>>();
                _rangeConstants.Add(rangeConstant, tupleList);
            }
            tupleList.Add(Tuple.Create(index, type));
        }
    }

    internal class PEAnnotations : IPEAnnotations
    {
        public static readonly IPEAnnotations Empty = new PEAnnotations();
        private Dictionary<int, ExpressionAnnotations> _expressionAnnotations;

        public int ExpressionAnnotationsCount
        {
            get
            {
                // Counts annotations across all expression indexes, not the number of indexes; 0
                // before any annotation is added.
                return (_expressionAnnotations == null) ? 0 : _expressionAnnotations.Values.Sum(val => val.Count);
            }
        }

        public static IPEExpressionAnnotations CreateExpressionAnnotations()
        {
            return new ExpressionAnnotations();
        }

        public static IPEExpressionAnnotations CreateExpressionAnnotations(string name, string value, bool internalAnnotation = false)
        {
            return new ExpressionAnnotations(name, value, internalAnnotation);
        }

        public IPEExpressionAnnotations GetExpressionAnnotations(int expressionIndex)
        {
            // Missing data returns the shared ExpressionAnnotations.Empty instance, so the result
            // is never null.
            if (_expressionAnnotations == null)
            {
                return ExpressionAnnotations.Empty;
            }

            ExpressionAnnotations annotations;
            if (_expressionAnnotations.TryGetValue(expressionIndex, out annotations))
            {
                return annotations;
            }

            return ExpressionAnnotations.Empty;
        }

        public void AddExpressionAnnotation(int expressionIndex, string name, string value, bool internalAnnotation = false)
        {
            // Blank or whitespace-only names are ignored, so no entry for the index is created for
            // them.
            if (string.IsNullOrWhiteSpace(name)) { return; }

            if (_expressionAnnotations == null)
            {
                _expressionAnnotations = new Dictionary<int, ExpressionAnnotations>();
            }

            ExpressionAnnotations annotations;
            if (!_expressionAnnotations.TryGetValue(expressionIndex, out annotations))
            {
                annotations = new ExpressionAnnotations();
                _expressionAnnotations[expressionIndex] = annotations;
            }

            // The value is stored trimmed and not encoded; a null value removes an existing
            // annotation of that name.
            annotations.SetAnnotation(name, value, internalAnnotation, isAnnotationValidated: true);
        }

        /// <summary>
        /// Used for values set with isAnnotationValidated false; WebUtility.UrlEncode turns a space
        /// into a plus sign, for example.
        /// </summary>
        private static string Encode(string value)
        {
            return System.Net.WebUtility.UrlEncode(value);
        }

        private static string Decode(string value)
        {
            return System.Net.WebUtility.UrlDecode(value);
        }

        private class ExpressionAnnotations : IPEExpressionAnnotations
        {
            public static readonly IPEExpressionAnnotations Empty = new ExpressionAnnotations();
            /// <summary>
            /// Created on the first stored value; keys are lowercase, with an underscore prefix for
            /// internal annotations.
            /// </summary>
            private Dictionary<string, string> _annotations;

            public ExpressionAnnotations()
            {
            }

            public ExpressionAnnotations(string name, string value, bool internalAnnotation = false)
            {
                SetAnnotation(name, value, internalAnnotation, isAnnotationValidated: true);
            }

            public int Count
            {
                get
                {
                    return (_annotations != null) ? _annotations.Count : 0;
                }
            }

            /// <summary>
            /// Copies the dictionary so the clone can change independently; the string values
            /// themselves are shared.
            /// </summary>
            public IPEExpressionAnnotations Clone()
            {
                ExpressionAnnotations clonedAnnotations = new ExpressionAnnotations();

                if (_annotations != null)
                {
                    clonedAnnotations._annotations = new Dictionary<string, string>();
                    foreach (var kvp in _annotations)
                    {
                        clonedAnnotations._annotations[kvp.Key] = kvp.Value;
                    }
                }

                return clonedAnnotations;
            }

            public string GetAnnotation(string name, bool isAnnotationValidated = true)
            {
                // Lowercases the name to match stored keys but adds no underscore, so an internal
                // annotation must be looked up by its prefixed name, such as "_x".
                if (_annotations == null || name == null) { return null; }

                string val;
                _annotations.TryGetValue(name.ToLower(), out val);

                // With isAnnotationValidated false the stored text is URL-decoded, undoing
                // SetAnnotation's encoding in that mode: "a b" set that way is stored as "a+b",
                // and reading it back with false returns "a b".
                return isAnnotationValidated ? val : Decode(val);
            }

            public void RemoveAnnotation(string name)
            {
                // Passes internalAnnotation false, so only the unprefixed key is removed unless
                // the caller includes the underscore.
                SetAnnotation(name, null, false, isAnnotationValidated: true);
            }

            public void SetAnnotation(string name, string value, bool internalAnnotation = false, bool isAnnotationValidated = true)
            {
                if (name == null) { return; }

                // Lowercasing happens before the internal prefix is added, so "Unit" marked
                // internal is stored as "_unit".
                name = name.ToLower();
                if (internalAnnotation) { name = "_" + name; }

                // A null value removes an existing key and otherwise does nothing, so null is
                // never stored.
                if (value == null && _annotations != null && _annotations.ContainsKey(name))
                {
                    _annotations.Remove(name);
                    return;
                }

                if (value == null) { return; }

                if (_annotations == null)
                {
                    _annotations = new Dictionary<string, string>();
                }

                // Values are trimmed before storing, and in the unvalidated case trimmed before
                // encoding; an empty string is stored, not removed.
                if (isAnnotationValidated)
                {
                    _annotations[name] = value.Trim();
                }
                else
                {
                    _annotations[name] = Encode(value.Trim());
                }
            }

            public override string ToString()
            {
                // Empty when nothing was ever stored or every annotation was removed.
                if (_annotations == null || _annotations.Count == 0)
                {
                    return string.Empty;
                }
                else
                {
                    // Internal keys (leading underscore) are left out and the rest sorted by key,
                    // so {unit: m, desc: x, _hid: y} prints @desc("x") @unit("m").
                    return string.Join(" ", _annotations.Where(kvp => !kvp.Key.StartsWith("_")).OrderBy(kvp => kvp.Key).Select(kvp => string.Format("@{0}(\"{1}\")", kvp.Key, kvp.Value)));
                }
            }
        }
    }
    internal class ExpressionBuilder
    {
        private List<PEToken> _tokens = new List<PEToken>();
        /// <summary>
        /// True only right after a code-92 token, where it suppresses a single whitespace token
        /// that follows immediately.
        /// </summary>
        private bool _skippingWhiteSpace = false;

        public ExpressionBuilder()
        {
        }

        public IList<PEToken> Tokens
        {
            // A read-only wrapper over the live list, so later Append calls show through it.
            get { return _tokens.AsReadOnly(); }
        }

        public static string SanitizeToken(string tokenWithGuid)
        {
            // Trims, then removes each brace-enclosed run followed by a semicolon, so "{abc};Tag"
            // becomes "Tag".
            return Regex.Replace(tokenWithGuid.Trim(), @"\{[^}]*\};", string.Empty);
        }

        public void Append(PEToken token)
        {
            if (token.TokenConstant == 92)
            {
                bool lastWasNewLine = false;
                // A code-92 token first drops every non-trivia token, leaving only trivia.
                _tokens.RemoveAll(t => !t.IsTrivia);

                // Scanning back from the end, the first newline met is kept, other trivia are
                // removed, and the scan stops at a comment; [comment, newline, space, newline,
                // space] becomes [comment, newline].
                for (int i = _tokens.Count - 1; i >= 0; i--)
                {
                    PEToken t = _tokens[i];
                    if (t.IsNewLine && !lastWasNewLine)
                    {
                        lastWasNewLine = true;
                    }
                    else if (t.IsComment)
                    {
                        break;
                    }
                    else
                    {
                        _tokens.RemoveAt(i);
                    }
                }

                // The code-92 token itself is not added.
                _skippingWhiteSpace = true;
            }
            else if (!token.IsDelimiter)
            {
                // Whitespace is dropped only when it directly follows the code-92 token; any other
                // non-delimiter token is added, and the flag clears either way.
                if (!_skippingWhiteSpace || !token.IsWhiteSpace)
                {
                    _tokens.Add(token);
                }

                _skippingWhiteSpace = false;
            }
            else
            {
                // Delimiters are never stored but still end whitespace skipping.
                _skippingWhiteSpace = false;
            }
        }

        public void Clear()
        {
            _skippingWhiteSpace = false;
            _tokens.Clear();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (PEToken t in _tokens) { sb.Append(t.Value); }
            // Token values are joined with nothing between them, and only the outer whitespace is
            // trimmed.
            return sb.ToString().Trim();
        }
    }
}
