using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// An attribute a variable can be mapped to, with the result of checking it for that variable:
    /// while the check runs it is processing and counts as valid.
    /// </summary>
    internal class ANValidatedAttributeViewModel : ANNotifyPropertyChanged
    {
        private ValidationResult _validationResult;
        private bool _isProcessing;

        public ANValidatedAttributeViewModel(AttributeViewModel viewModel, ValidationResult validationResult, bool isProcessing)
        {
            ViewModel = viewModel;
            _validationResult = validationResult;
            _isProcessing = isProcessing;
        }

        public AttributeViewModel ViewModel { get; }

        public ValidationResult ValidationResult
        {
            get { return _validationResult; }
            set
            {
                _validationResult = value;
                OnPropertyChanged(nameof(ValidationResult));
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(ErrorContent));
            }
        }

        public bool IsValid => _validationResult == null || _validationResult.IsValid;

        public object ErrorContent => _validationResult?.ErrorContent;

        public bool IsProcessing
        {
            get { return _isProcessing; }
            set
            {
                _isProcessing = value;
                OnPropertyChanged(nameof(IsProcessing));
            }
        }

        public override string ToString() => ViewModel?.ToString() ?? string.Empty;
    }
}
