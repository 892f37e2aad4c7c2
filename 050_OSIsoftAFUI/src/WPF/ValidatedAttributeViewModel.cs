using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Controls;

namespace OSIsoft.AF.UI.WPF
{
    /// <summary>
    /// Provides access to an <see cref="AttributeViewModel"/> and an associated
    /// <see cref="ValidationResult"/>.
    /// </summary>
    [DebuggerDisplay("{GetDebuggerDisplay()}")]
    public class ValidatedAttributeViewModel : INotifyPropertyChanged
    {
        private AttributeViewModel _viewModel;
        private ValidationResult _result;

        public ValidatedAttributeViewModel(AttributeViewModel attributeViewModel, ValidationResult validationResult)
        {
            // The view model is fixed here; only the validation result can change and notify.
            _viewModel = attributeViewModel;
            _result = validationResult;
        }

        /// <summary>
        /// Gets the <see cref="AttributeViewModel"/>.
        /// </summary>
        public AttributeViewModel ViewModel => _viewModel;

        /// <summary>
        /// Gets or sets the <see cref="ValidationResult"/>.
        /// </summary>
        public ValidationResult ValidationResult
        {
            get
            {
                return _result;
            }

            set
            {
                _result = value;
                // Raised on every assignment, even when the new result equals the old one.
                OnPropertyChanged(nameof(ValidationResult));
            }
        }

        /// <summary>
        /// Occurs when a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copy the delegate first so a handler removed on another thread between the null
            // check and the call cannot cause a null dereference.
            var handler = PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler.Invoke(this, e);
            }
        }

        private string GetDebuggerDisplay()
        {
            return $"{ViewModel.Attribute}: {ValidationResult.IsValid}";
        }
    }
}
