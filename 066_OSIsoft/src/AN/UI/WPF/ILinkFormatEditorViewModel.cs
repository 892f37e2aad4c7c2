/*
 * Exposes an observable collection of link parameter view models, and sets one parameter's value
 * view model from content evaluation info.
 */
using OSIsoft.PINotifications.Formatting;
using OSIsoft.PINotifications.Formatting.UI;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace OSIsoft.AN.UI.WPF
{
    public interface ILinkFormatEditorViewModel
    {
        ObservableCollection<LinkParameterViewModel> Parameters { get; }

        void SetParameterValueViewModel(LinkParameterViewModel parameterViewModel, ContentEvaluationInfo evalInfo);
    }
}
