/*
 * Indexes a set of functions by token code and by name, keeping the first instance for each code
 * in input order. Lookups by either key return null when nothing matches, and enumeration follows
 * the order in which codes were first seen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using OSIsoft.AN.PerformanceEquation.Parse;

namespace OSIsoft.AN.PerformanceEquation.BuiltinFunctions
{
    internal class PEFunctions : IEnumerable<PEFunction>
    {
        private IReadOnlyList<PEFunction> _list;
        private IReadOnlyDictionary<int, PEFunction> _codeIndex;
        private IReadOnlyDictionary<string, PEFunction> _nameIndex;

        internal PEFunctions(IEnumerable<PEFunction> functions)
        {
            List<PEFunction> list = new List<PEFunction>();
            Dictionary<int, PEFunction> codeIndex = new Dictionary<int, PEFunction>();
            // Name keys are compared with PEParser.StringComparer rather than the default string
            // comparer.
            Dictionary<string, PEFunction> nameIndex = new Dictionary<string, PEFunction>(PEParser.StringComparer);

            foreach (var f in functions)
            {
                // A null name makes the name assignment throw ArgumentNullException, which is an
                // ArgumentException; by then the function is already in the list and code index,
                // so it is missing only from name lookup.
                try
                {
                    // A repeated code adds no entry; its categories are merged into the instance
                    // already stored, which changes that earlier PEFunction.
                    if (codeIndex.ContainsKey(f.Code))
                    {
                        codeIndex[f.Code].Categories.UnionWith(f.Categories);
                        continue;
                    }

                    codeIndex.Add(f.Code, f);
                    list.Add(f);
                    // Indexer assignment lets a later function with an equal name replace an
                    // earlier one here, while both stay in the list and the code index.
                    nameIndex[f.Name] = f;
                }
                catch (ArgumentException)
                {
                }
            }

            _codeIndex = codeIndex;
            _nameIndex = nameIndex;
            _list = list.AsReadOnly();
        }

        internal int Count { get { return _list.Count; } }

        internal PEFunction this[int tokenConstant]
        {
            get
            {
                PEFunction result;
                if (_codeIndex.TryGetValue(tokenConstant, out result))
                {
                    return result;
                }
                return null;
            }
        }

        internal PEFunction this[string functionName]
        {
            get
            {
                PEFunction result;
                if (_nameIndex.TryGetValue(functionName, out result))
                {
                    return result;
                }
                return null;
            }
        }

        public IEnumerator<PEFunction> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}
