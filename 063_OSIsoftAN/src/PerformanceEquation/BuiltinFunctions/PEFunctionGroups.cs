/*
 * Holds a fixed, read-only list of category groups and a combined index of the functions they
 * contain. The combined index is built once in the constructor, keeping only built-in function and
 * operator codes, and GetFunctions returns it unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using OSIsoft.AN.PerformanceEquation.Parse;

namespace OSIsoft.AN.PerformanceEquation.BuiltinFunctions
{
    internal class PEFunctionGroups : IEnumerable<PEFunctionGroup>
    {
        private readonly IReadOnlyList<PEFunctionGroup> _groups;
        private readonly PEFunctions _functions; 

        internal PEFunctionGroups(IEnumerable<PEFunctionGroup> groups)
        {
            _groups = new List<PEFunctionGroup>(groups).AsReadOnly();

            // When a code appears in several groups, PEFunctions keeps the instance from the
            // earliest group and merges the later categories into it, changing that instance's
            // Categories.
            _functions = new PEFunctions(
                _groups.SelectMany(g => g.Functions)
                    .Where(f => PEToken.IsBuiltinFunctionCode(f.Code) || PEToken.IsOperatorCode(f.Code)));
        }

        internal int Count { get { return _groups.Count; } }

        internal PEFunctionGroup this[string category]
        {
            get
            {
                foreach (var group in _groups)
                {
                    // string.Compare without options is culture-sensitive and case-sensitive; the
                    // first matching group is returned, or null if none matches.
                    if (0 == string.Compare(category, group.Category))
                    {
                        return group;
                    }
                }
                return null;
            }
        }

        public IEnumerator<PEFunctionGroup> GetEnumerator()
        {
            return this._groups.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._groups.GetEnumerator();
        }

        internal PEFunctions GetFunctions()
        {
            return _functions; 
        }
    }
}
