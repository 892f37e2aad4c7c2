using OSIsoft.AN.UI.WPF;
using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.AF.Notification.DeliveryChannel
{
    /// <summary>
    /// The value of a web-service parameter: a literal (LiteralValueViewModel) or a placeholder
    /// (ContentValueViewModel), stored as evaluation info.
    /// </summary>
    public abstract class ParameterValueViewModel : ViewModelBase
    {
        public abstract WebServiceContentValueType ValueType { get; }

        public abstract ContentEvaluationInfo GetEvaluationInfo();
    }
}
