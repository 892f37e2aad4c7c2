/*
 * Pairs a category name with the functions in it; DisplayName and Category return the same string.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace OSIsoft.AN.PerformanceEquation.BuiltinFunctions
{
    [DebuggerDisplay("PEFunctionGroup: {DisplayName} ({Count})")]
    internal class PEFunctionGroup
    {
        private string _category; 
        private PEFunctions _pefunctions;

        internal PEFunctionGroup(string category, IEnumerable<PEFunction> functions)
        {
            _category = category;
            // PEFunctions drops repeated token codes within the group, so Count can be smaller
            // than the number of functions passed in.
            _pefunctions = new PEFunctions(functions);
        }

        internal string DisplayName { get { return _category; } } 

        internal int Count { get { return _pefunctions.Count; } }

        internal string Category { get { return _category; } }

        internal PEFunctions Functions { get { return _pefunctions; } }
    }
}
