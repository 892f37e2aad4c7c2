/*
 * Describes one built-in function of the equation language, identified by an integer token code,
 * and fills its documentation from an XML definition. The constructor derives the name from the
 * code and records one category. It then reads the functionData part (description, syntax,
 * examples) and the overloadData part (the argument lists for each overload). Each overload
 * becomes a PEFunctionOverload wrapping a PEFunctionArguments list, in which the real arguments
 * are framed by punctuation token codes. Either loader traces a malformed definition and nulls its
 * fields, so callers must allow null Description, Syntax, Examples and Overloads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using OSIsoft.AN.PerformanceEquation.Parse;

namespace OSIsoft.AN.PerformanceEquation.BuiltinFunctions
{
    [DebuggerDisplay("PEFunction: {Name}")]
    internal class PEFunction
    {
        private const string NoOutputString = "<None>";
        private string _name;
        private string _fullName;
        private string _description;
        private string _syntax;
        /// <summary>
        /// Starts with the constructor's single category; PEFunctions adds more through UnionWith
        /// when the same code appears again, so this set is changed after construction.
        /// </summary>
        private ISet<string> _categories;
        private string _error;
        private List<Tuple<string, string>> _examples;
        /// <summary>
        /// Stays null when there is no overloadData element, and is reset to null when loading
        /// fails.
        /// </summary>
        private List<PEFunctionOverload> _overloads;

        // token constant
        private int _tokenConstant = 61;

        internal PEFunction(int tokenConstant, string category, XElement functionElement)
        {
            // The code must be assigned first: the name is derived from it, and Code and Equals
            // read it.
            _tokenConstant = tokenConstant;
            _name = PELexClass.tokenToString(tokenConstant);
            _fullName = _name;

            _categories = new HashSet<string>();
            _categories.Add(category);
            // Description data is loaded before the overloads; Name is already set, so a failure
            // trace in LoadOverloadsFromXmlElement can include it.
            LoadDataFromXmlElement(functionElement);
            LoadOverloadsFromXmlElement(functionElement);
        }

        internal int Code { get { return _tokenConstant; } }

        internal string Name { get { return _name; } }

        internal string FullName { get { return _fullName; } }

        internal ISet<string> Categories { get { return _categories; } }

        internal string Description { get { return _description; } }

        internal bool IsOnDemandBannedFunction { get { return PEToken.IsOnDemandBanned(_tokenConstant); } }

        internal string Error { get { return _error; } }

        internal List<PEFunctionOverload> Overloads { get { return _overloads; } }

        internal string Syntax { get { return _syntax; } }

        internal List<Tuple<string, string>> Examples { get { return _examples; } }

        public override bool Equals(object obj)
        {
            if (null == obj)
            {
                return false;
            }

            var fun = obj as PEFunction;

            if (null == fun)
            {
                return false;
            }

            // Identity is the token code alone, so two instances loaded from different XML with
            // the same code are equal.
            return this._tokenConstant == fun._tokenConstant;
        }

        public bool Equals(PEFunction function)
        {
            if (null == function)
            {
                return false;
            }

            return this._tokenConstant == function._tokenConstant;
        }

        public override int GetHashCode()
        {
            // Hashes the name and full name rather than the code; both are set from the code in
            // the constructor, so instances that are equal by code hash alike.
            int hash = 17;
            hash = hash * 23 + ((_name ?? string.Empty).GetHashCode());
            hash = hash * 23 + ((_fullName ?? string.Empty).GetHashCode());
            return hash;
        }

        /// <summary>
        /// Loads overload data from the complete function xml element. 
        /// The overload xml must be defined under &lt;overloadData&gt; node. 
        /// On a format error the failure is traced and the overloads are cleared.
        /// </summary>
        /// <param name="functionElement">The xml element holding the complete function definition.</param>
        internal void LoadOverloadsFromXmlElement(XElement functionElement)
        {
            try
            {
                XElement overloadElement = functionElement.Element("overloadData");
                if (overloadElement != null)
                {
                    // These lists are reused for every overload and cleared at its start; ToArray
                    // copies them, so earlier overloads keep their own arrays.
                    List<int> tokenConstantsList = new List<int>();
                    List<string> argumentNamesList = new List<string>();
                    List<string> descriptionsList = new List<string>();

                    _overloads = new List<PEFunctionOverload>();
                    foreach (var overload in overloadElement.Descendants("overload"))
                    {
                        tokenConstantsList.Clear();
                        argumentNamesList.Clear();
                        descriptionsList.Clear();
                        var arguments = overload.Elements("argument");
                        // Each argument list opens with code 74 and closes with 75, with 79
                        // between consecutive arguments. Names and descriptions get empty entries
                        // at those positions so the three arrays stay equal in length, which
                        // PEFunctionArguments needs or it builds an empty list. For arguments a
                        // and b the codes are [74, ta, 79, tb, 75] and the names ["", a, "", b,
                        // ""]; with no arguments the codes are just [74, 75].
                        tokenConstantsList.Add(74);
                        argumentNamesList.Add(string.Empty);
                        descriptionsList.Add(string.Empty);
                        int args = 0;
                        foreach (var argument in arguments)
                        {
                            if (args > 0)
                            {
                                tokenConstantsList.Add(79);
                                argumentNamesList.Add(string.Empty);
                                descriptionsList.Add(string.Empty);
                            }
                            // The name, type and description elements are required; a missing one
                            // throws into the catch, which discards every overload read so far.
                            argumentNamesList.Add(argument.Element("name").Value.Trim());
                            tokenConstantsList.Add(PELexClass.stringToToken(argument.Element("type").Value.Trim(), false));
                            descriptionsList.Add(argument.Element("description").Value.Trim());
                            args++;
                        }
                        tokenConstantsList.Add(75);
                        argumentNamesList.Add(string.Empty);
                        descriptionsList.Add(string.Empty);

                        var pefunctionArguments = new PEFunctionArguments(tokenConstantsList.ToArray(),
                                                                          argumentNamesList.ToArray(),
                                                                          descriptionsList.ToArray());
                        // The overload's own description and example elements are required as
                        // well.
                        var description = overload.Element("description").Value.Trim();
                        var example = overload.Element("example").Value.Trim();

                        _overloads.Add(new PEFunctionOverload(pefunctionArguments, description, example));
                    }
                }
            }
            catch(Exception ex)
            {
                ANTrace.TraceError(ex, "{0}> Failed to load function overloads.", Name);
                _overloads = null;
            }
        }

        /// <summary>
        /// Loads function data: description, syntax and examples from the complete function xml element.
        /// The function data xml must be defined under &lt;functionData&gt; node. 
        /// On a format error the failure is traced and the data is cleared.
        /// </summary>
        /// <param name="functionElement">The xml element holding the complete function definition.</param>
        internal void LoadDataFromXmlElement(XElement functionElement)
        {
            try
            {
                XElement functionElem = functionElement.Element("functionData");
                // Without a functionData element the fields keep their earlier values, which are
                // null when this is called from the constructor.
                if (null != functionElem)
                {
                    // Description and syntax are kept untrimmed, unlike the example text; a
                    // missing element throws into the catch.
                    _description = functionElem.Element("description").Value;
                    _syntax = functionElem.Element("syntax").Value;
                    _examples = new List<Tuple<string, string>>();
                    // Descendants matches example elements at any depth; code is required, while a
                    // missing description element gives a null second item.
                    foreach (var example in functionElem.Descendants("example"))
                    {
                        _examples.Add(new Tuple<string, string>(example.Element("code").Value.Trim(), example.Element("description")?.Value?.Trim()));
                    }
                }
            }
            catch (Exception ex)
            {
                _description = null;
                _syntax = null;
                _examples = null;
                ANTrace.TraceError(ex);
            }
        }
    }
}
