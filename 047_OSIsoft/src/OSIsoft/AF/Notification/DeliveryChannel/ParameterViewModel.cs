using OSIsoft.AN.UI.WPF;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// One header or body parameter of a web-service format: its name (a parameter path such as
    /// "order.Items[0]"), its type, and its value, a literal or a placeholder. A new parameter
    /// starts with an empty literal.
    /// </summary>
    public class ParameterViewModel : ValidationViewModelBase
    {
        private string _name;
        private string _parameterType;
        private ParameterValueViewModel _value = new LiteralValueViewModel(string.Empty);

        public string Name
        {
            get { return _name; }
            set { SetAndRaise(ref _name, value); }
        }

        public string ParameterType
        {
            get { return _parameterType; }
            set { SetAndRaise(ref _parameterType, value); }
        }

        public ParameterValueViewModel Value
        {
            get { return _value; }
            set { SetAndRaise(ref _value, value); }
        }

        /// <summary>
        /// The error the named property's rule reports now, empty when it is valid.
        /// </summary>
        public string GetValidationError(string propertyName)
        {
            return this[propertyName];
        }

        /// <summary>
        /// Runs the rules again after what they depend on changed, so bound views show the new
        /// result.
        /// </summary>
        public void Revalidate()
        {
            foreach (var propertyName in ValidatedProperties)
                OnPropertyChanged(propertyName);
        }
    }
}
