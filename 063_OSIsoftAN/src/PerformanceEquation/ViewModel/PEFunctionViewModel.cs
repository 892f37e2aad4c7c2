/*
 * Wraps a PEFunction for display, exposing its name, description, syntax, first example, on-demand
 * ban flag and error text as read-only properties. The display name is either the short or the
 * full name, chosen once at construction. Equality and hashing go to the wrapped function, so two
 * wrappers of equal functions compare equal whatever their display mode. TryGetFunctionViewModel
 * is the lookup path: it resolves a name through the shared function cache and filters by
 * availability context before wrapping.
 */
using System;
using OSIsoft.AN.PerformanceEquation.PEClasses;
using OSIsoft.AN.PerformanceEquation.BuiltinFunctions;

namespace OSIsoft.AN.PerformanceEquation.ViewModel
{
    [System.Diagnostics.DebuggerDisplay("PEFunctionViewModel: {DisplayName}")]
    internal class PEFunctionViewModel
    {
        private PEFunction _function;
        /// <summary>
        /// When true, DisplayName returns FullName instead of Name; set only by the constructor.
        /// </summary>
        private bool _fullNameForDisplayName;

        public PEFunctionViewModel(PEFunction function, bool fullNameForDisplay = false)
        {
            _function = function;
            _fullNameForDisplayName = fullNameForDisplay;
        }

        public string DisplayName
        {
            get
            {
                if (_fullNameForDisplayName)
                {
                    return _function.FullName;
                }
                else
                {
                    return _function.Name;
                }
            }
        }

        public string FullName
        {
            get 
            {
                return _function.FullName;
            }
        }

        public string Description
        {
            get
            {
                return _function.Description;
            }
        }

        public string Syntax
        {
            get
            {
                return _function.Syntax;
            }
        }

        /// <summary>
        /// Only the first example is used: its text is followed by four spaces and the quoted
        /// result when a result is given, so text Abs(-2) with result 2 yields Abs(-2)    "2". A
        /// null or empty example list gives an empty string.
        /// </summary>
        public string Example
        {
            get
            {
                if (_function.Examples != null && _function.Examples.Count > 0)
                {
                    string example = _function.Examples[0].Item1;
                    string resultValue = string.IsNullOrEmpty(_function.Examples[0].Item2) ? string.Empty : string.Format("    \"{0}\"", _function.Examples[0].Item2);

                    return (example + resultValue);
                }
                else
                {
                    return String.Empty;
                }

            }
        }

        public bool IsOnDemandBannedFunction
        {
            get
            {
                return _function.IsOnDemandBannedFunction;
            }
        }

        public string Error
        {
            get
            {
                return _function.Error;
            }
        }

        internal PEFunction Function
        {
            get
            {
                return _function;
            }
        }

        /// <summary>
        /// Two null references are equal and a single null is unequal; otherwise the comparison
        /// falls to Equals, which compares the wrapped functions.
        /// </summary>
        public static bool operator ==(PEFunctionViewModel item1, PEFunctionViewModel item2)
        {
            if (Object.ReferenceEquals(item1, null))
            {
                return (Object.ReferenceEquals(item2, null));
            }

            if (Object.ReferenceEquals(item2, null))
            {
                return false;
            }

            return item1.Equals(item2);
        }

        public static bool operator !=(PEFunctionViewModel item1, PEFunctionViewModel item2)
        {
            return !(item1 == item2);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            PEFunctionViewModel result = obj as PEFunctionViewModel;
            // Cast to object so this null check does not go through the overloaded == operator.
            if ((object)result == null)
            {
                return false;
            }

            return Function.Equals(result.Function);
        }

        public bool Equals(PEFunctionViewModel viewModel)
        {
            // This check goes through the overloaded operator, which returns for a null right
            // operand without calling Equals, so it cannot recurse.
            if (viewModel == null)
            {
                return false;
            }

            return Function.Equals(viewModel.Function);
        }

        /// <summary>
        /// Hashes the wrapped function to match Equals, so equal wrappers land in the same hash
        /// bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return Function.GetHashCode();
        }

        /// <summary>
        /// Returns false with a null view model when the cache has no function under that name, or
        /// when the context allows only on-demand functions and this one is banned there. A found
        /// function is wrapped to display its full name.
        /// </summary>
        internal static bool TryGetFunctionViewModel(string functionName, PEFunctionAvailabilityContext functionAvailability, 
            out PEFunctionViewModel viewModel)
        {
            PEFunction function = PEFunctionsCache.Instance.GetFunction(functionName);
            if (function == null || (
                functionAvailability == PEFunctionAvailabilityContext.OnDemandAllowedFunctions && function.IsOnDemandBannedFunction))
            {
                viewModel = null;
                return false;
            }

            viewModel = new PEFunctionViewModel(function, fullNameForDisplay: true);
            return true;
        }
    }
}
