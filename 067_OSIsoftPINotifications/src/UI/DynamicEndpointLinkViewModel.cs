/*
 * Supplies the link text and a command that raises an empty ShowDynamicEndpointEditor message.
 * DynamicEndpointEditViewModel handles a message without a template by resetting to create mode.
 */
using System.Windows.Input;

namespace OSIsoft.PINotifications.UI
{
    public class DynamicEndpointLinkViewModel
    {
        private IPISystemExplorerContext _pseContext;

        public DynamicEndpointLinkViewModel(IPISystemExplorerContext pseContext)
        {
            _pseContext = pseContext;
        }

        public string LinkText
        {
            get
            {
                return LocalizedResources.N_CreateANewDynamicEndpoint;
            }
        }

        public ICommand ShowDynamicEndpointEditorCommand
        {
            get
            {
                return new DelegateCommand(_ =>
                {
                    _pseContext.EventAggregator.RaiseEvent(
                        new ShowDynamicEndpointEditor());
                });
            }
        }
    }
}
