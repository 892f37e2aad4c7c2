using OSIsoft.PINotifications.Formatting;

namespace OSIsoft.AN.UI.WPF
{
    /// <summary>
    /// The value of a link parameter: a literal (LinkLiteralValueViewModel) or a placeholder
    /// (LinkContentValueViewModel), stored as evaluation info.
    /// </summary>
    public abstract class LinkParameterValueViewModel : ViewModelBase
    {
        public abstract LinkContentValueType ValueType { get; }

        public abstract ContentEvaluationInfo GetEvaluationInfo();
    }
}
