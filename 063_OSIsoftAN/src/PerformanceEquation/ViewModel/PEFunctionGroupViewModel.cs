using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace OSIsoft.AN.PerformanceEquation.ViewModel
{
    /// <summary>
    /// ViewModel Class for FunctionGroup.
    /// </summary>
    internal class PEFunctionGroupViewModel
    {
        readonly string _displayName;
        ObservableCollection<PEFunctionViewModel> _functions = new ObservableCollection<PEFunctionViewModel>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PEFunctionGroupViewModel" /> class.
        /// </summary>
        /// <param name="displayName">The name to be displayed to user for group.</param>
        /// <param name="functionList">List of functions to display in the group.</param>
        internal PEFunctionGroupViewModel(string displayName, IEnumerable<PEFunctionViewModel> functionList)
        {
            _displayName = displayName;
            // A passed ObservableCollection is reused without copying, so the caller's changes
            // appear in this group.
            _functions = functionList as ObservableCollection<PEFunctionViewModel> ??
                         new ObservableCollection<PEFunctionViewModel>(functionList);
        }

        /// <summary>
        /// Gets the function group DisplayName.
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
        }

        /// <summary>
        /// Gets the list of functions.
        /// </summary>
        public ObservableCollection<PEFunctionViewModel> Functions
        {
            get { return _functions; }
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            PEFunctionGroupViewModel viewModel = obj as PEFunctionGroupViewModel;
            if (viewModel is null)
            {
                return false;
            }

            // Equality is by name and by function sequence in order, so the same functions in a
            // different order are not equal.
            return DisplayName == viewModel.DisplayName &&
                Functions.SequenceEqual(viewModel.Functions);
        }

        public bool Equals(PEFunctionGroupViewModel viewModel)
        {
            if (viewModel is null)
            {
                return false;
            }

            return DisplayName == viewModel.DisplayName &&
                Functions.SequenceEqual(viewModel.Functions);
        }

        public override int GetHashCode()
        {
            var hash = 17;
            // DisplayName must not be null or this throws. Mutating Functions changes the hash, so
            // a group should not change while it is stored in a hashed collection.
            hash = (hash * 23) + DisplayName.GetHashCode();
            if (Functions != null)
            {
                foreach (var function in Functions)
                {
                    hash = (hash * 23) + function.GetHashCode();
                }
            }
            return hash;
        }
    }
}
