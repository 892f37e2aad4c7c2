using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// A literal parameter value; it is stored as the Name of its evaluation info.
    /// </summary>
    public class LiteralValueViewModel : ParameterValueViewModel
    {
        private string _value;

        public LiteralValueViewModel(string value)
        {
            _value = value;
        }

        public string Value
        {
            get { return _value; }
            set { SetAndRaise(ref _value, value); }
        }

        public override WebServiceContentValueType ValueType
        {
            get { return WebServiceContentValueType.Value; }
        }

        public override ContentEvaluationInfo GetEvaluationInfo()
        {
            return new ContentEvaluationInfo { Name = Value };
        }
    }
}
