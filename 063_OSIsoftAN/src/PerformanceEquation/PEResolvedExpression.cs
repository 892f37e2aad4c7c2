/*
 * Holds a Performance Equation expression, parses it, and rewrites its attribute inputs as paths
 * encoded by ID-then-name or by name, resolved against an AF target. UpdateExpression parses again
 * only when the text changes. The two expression properties walk the parser's tokens, replacing
 * each INPUT token with the encoded path from a cached Input and copying other tokens unchanged.
 * Input resolves its path once when built, choosing a context from the leading backslashes and the
 * target's type, and it walks base templates when a template lookup fails. Unresolved inputs are
 * written in sanitized form; expressions that fail to parse or have no inputs are returned as
 * given.
 */
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AN.PerformanceEquation.Evaluation;
using OSIsoft.AN.PerformanceEquation.Parse;

using System;
using System.Collections.Generic;
using System.Text;

namespace OSIsoft.AN.PerformanceEquation
{
    /// <summary>
    /// Provides support to resolve input FQ attribute references in a PE expression to the best format
    /// as possible using AFAttributes as needed
    /// </summary>
    internal class PEResolvedExpression : IPEResolvedExpression
    {
        // Maximum number of base templates walked when resolving an input
        public const int MAXTEMPLATEINHERITANCE = 1000;

        private string _peExpression;
        private AFObject _target;
        /// <summary>
        /// Keyed by the raw token text; each distinct text gets one Input, built on first use
        /// against the target fixed at construction.
        /// </summary>
        private Dictionary<string, Input> _pathToInputMap;

        public PEResolvedExpression(string peExpression, AFObject target)
        {
            _pathToInputMap = new Dictionary<string, Input>();
            _target = target;
            // Parsing here ensures ParsedExpression is set before either expression property is
            // read.
            UpdateExpression(peExpression);
        }

        public PEParser ParsedExpression { get; private set; }

        public string ExpressionWithIDNameInputs
        {
            get { return GetExpression(AFEncodeType.IDThenName); }
        }

        public string ExpressionWithNameInputs
        {
            get { return GetExpression(AFEncodeType.Name); }
        }

        public void UpdateExpression(string peExpression)
        {
            if (peExpression == null)
            {
                // Null is treated as empty, so the parser always receives a string.
                peExpression = String.Empty;
            }

            // When the trimmed new text equals the stored text, the existing parse is kept.
            if (peExpression.Trim().Equals(this._peExpression))
            {
                return;
            }

            this._peExpression = peExpression;
            this.ParsedExpression = new PEParser(_peExpression);
            ParsedExpression.Parse(true);
        }

        private static String WrapSingleQuotes(String expression)
        {
            if (expression != null)
            {
                // For example, A|B becomes 'A|B'; null passes through unchanged.
                return String.Format("'{0}'", expression);
            }

            return expression;
        }

        private string GetExpression(AFEncodeType inputEncoding)
        {
            // if there was an error in parsing the expression, return the input, we won't know how to resolve it
            if (ParsedExpression == null || ParsedExpression.GetError() != null)
            {
                return _peExpression;
            }

            // if we have no inputs there is nothing to swap out, just return the original
            if (ParsedExpression.InputAndTypeList == null || ParsedExpression.InputAndTypeList.Count == 0)
            {
                return _peExpression;
            }

            StringBuilder sb = new StringBuilder();
            foreach (var t in ParsedExpression.GetTokens())
            {
                if (t.TokenConstant == PELexClass.INPUT)
                {
                    // Inputs are cached by token text, so an input that appears several times is
                    // resolved only once.
                    String expr = this.GetOrCreateInput(t.Value).GetEncodedPath(inputEncoding);
                    if (expr != null)
                    {
                        sb.Append(WrapSingleQuotes(expr));
                    }
                    else
                    {
                        // An input that cannot be resolved is written through SanitizeToken
                        // instead of being quoted.
                        String sanitized = ExpressionBuilder.SanitizeToken(t.Value);
                        sb.Append(sanitized);
                    }
                }
                else
                {
                    sb.Append(t.Value);
                }
            }

            return sb.ToString();
        }

        private Input GetOrCreateInput(string path)
        {
            Input input;
            if (_pathToInputMap.TryGetValue(path, out input))
            {
                return input;
            }

            input = new Input(path, _target);
            _pathToInputMap[path] = input;
            return input;
        }

        private class Input
        {
            public string Path { get; private set; }
            public AFObject ResolvedInput { get; private set; }
            private readonly AFObject _context;

            private static readonly Func<String, AFObject, AFObject> AttributeResolver = (path, relativeFrom) =>
                AFAttribute.FindAttribute(path, relativeFrom);

            private static readonly Func<String, AFObject, AFObject> AttributeTemplateResolver = (path, relativeFrom) =>
                AFAttributeTemplate.FindAttributeTemplate(path, relativeFrom);

            public Input(string path, AFObject target)
            {
                // The path is trimmed and every single quote is removed, so " 'A|B' " becomes
                // "A|B"; null becomes empty.
                Path = path == null ? String.Empty : StripSingleQuotes(path.Trim());
                // The && binds tighter than ||. The input stays unresolved when there is no
                // target, or when an absolute path (one or two leading backslashes) has no "|"
                // attribute separator.
                if (target == null || (IsPISystemAbsolute || IsDatabaseAbsolute) && !Path.Contains("|"))
                {
                    ResolvedInput = null;
                    return;
                }

                // use the target for the context by default
                var resolver = AttributeResolver;
                // A path with two leading backslashes is looked up with a null context; all other
                // paths start from the target.
                _context = IsPISystemAbsolute ? null : target;

                // A database-absolute path on an element is resolved from that element's database.
                if (target is AFElement && IsDatabaseAbsolute)
                {
                    _context = ((AFElement)target).Database;
                }
                else if (target is AFElementTemplate)
                {
                    if (IsDatabaseAbsolute)
                    {
                        _context = ((AFElementTemplate)target).Database;
                    }

                    // need to resolve with the template as the context
                    if (!IsPISystemAbsolute && !IsDatabaseAbsolute)
                    {
                        // Only relative paths on an element template use the attribute-template
                        // lookup; absolute ones still use the attribute lookup.
                        resolver = AttributeTemplateResolver;
                    }
                }

                ResolvedInput = resolver(Path, _context);

                // keep traversing up the base template list looking for the attribute we are looking for, handle the case where a base is defined
                // causing a cycle, just stop walking and consider the attribute unresolved
                if (ResolvedInput == null && _context is AFElementTemplate)
                {
                    AFElementTemplate currentContext = _context as AFElementTemplate;
                    int count = 0;
                    while (currentContext != null)
                    {
                        ResolvedInput = resolver(Path, _context);
                        if (ResolvedInput != null)
                            break;

                        currentContext = currentContext.BaseTemplate;
                        if (currentContext == _context || count >= MAXTEMPLATEINHERITANCE)
                        {
                            break;
                        }

                        count++;
                        _context = currentContext;
                    };
                }

                // reset the context to be the relative search starting point, for the case where we are relative to a template
                if (ResolvedInput != null && _context is AFElementTemplate)
                {
                    // When the attribute is found through a template, the context becomes the
                    // element template that owns the found attribute template, and GetEncodedPath
                    // builds its path relative to it.
                    _context = (ResolvedInput as AFAttributeTemplate).ElementTemplate;
                }
            }

            public bool IsDatabaseAbsolute
            {
                // One leading backslash but not two; for example, "\Db\E|A" is database-absolute,
                // while "\\Srv\Db\E|A" is only PI-system-absolute.
                get { return (!IsPISystemAbsolute && Path.StartsWith("\\")); }
            }

            public bool IsPISystemAbsolute
            {
                get { return Path.StartsWith("\\\\"); }
            }

            public string GetEncodedPath(AFEncodeType inputEncoding)
            {
                if (this.ResolvedInput == null)
                {
                    return null;
                }

                // The path is built relative to _context, which is null for PI-system-absolute
                // inputs.
                string path = this.ResolvedInput.GetPath(inputEncoding, this._context);

                if (this.IsDatabaseAbsolute == true)
                {
                    // Database-absolute inputs get one backslash prepended to the path that
                    // GetPath returns relative to their context.
                    path = "\\" + path;
                }

                return path;
            }

            private static String StripSingleQuotes(String path)
            {
                // Every single quote is removed, including quotes inside names.
                return path.Replace("'", String.Empty);
            }
        }
    }
}
