using OSIsoft.PINotifications.Formatting;
using OSIsoft.PINotifications.Formatting.UI;
using System.Collections.Generic;

namespace OSIsoft.AN.UI.WPF
{
    /// <summary>
    /// Lets link parameter views set a parameter's value from evaluation info.
    /// </summary>
    public interface ILinkFormatEditorViewModel
    {
        IList<LinkParameterViewModel> Parameters { get; }

        void SetParameterValueViewModel(LinkParameterViewModel parameterViewModel, ContentEvaluationInfo evalInfo);
    }
}
