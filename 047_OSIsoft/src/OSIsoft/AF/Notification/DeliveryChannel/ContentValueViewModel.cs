/*
 * Supplies a parameter value of the Content kind: it returns the ContentEvaluationInfo fixed at
 * construction from GetEvaluationInfo, while DisplayName is a separately settable label.
 */
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    public class ContentValueViewModel : ParameterValueViewModel
    {
        private readonly ContentEvaluationInfo _evalInfo;
        private string _displayName;

        public ContentValueViewModel(ContentEvaluationInfo evalInfo)
        {
            _evalInfo = evalInfo;
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                // Goes through the base class's SetAndRaise with the literal "DisplayName", so
                // that string must stay equal to the property's name.
                SetAndRaise(ref _displayName, value, "DisplayName");
            }
        }

        public override WebServiceContentValueType ValueType
        {
            get
            {
                return WebServiceContentValueType.Content;
            }
        }

        public override ContentEvaluationInfo GetEvaluationInfo()
        {
            return _evalInfo;
        }
    }
}
