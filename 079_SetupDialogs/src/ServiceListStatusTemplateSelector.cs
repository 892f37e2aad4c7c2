/*
 * Chooses the status icon template for the end-of-setup service list from a
 * ServiceListStateIconEnum item. Startup in progress, started and startup error each get their own
 * template, and any other enum value gets the blank icon. Items that are not that enum use the
 * base selector.
 */
using System.Windows;
using System.Windows.Controls;
using System;

namespace SetupDialogs
{
    class ServiceListStatusTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ServiceListPendingTemplate
        {
            get;
            set;
        }
        public DataTemplate ServiceListBlankIconTemplate
        {
            get;
            set;
        }
        public DataTemplate ServiceListAllServicesStartedSuccessfullyTemplate
        {
            get;
            set;
        }
        public DataTemplate ServiceListInErrorTemplate
        {
            get;
            set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The as cast to a nullable enum gives no value for null or for an item of any other
            // type, which sends those items to the base selector.
            Nullable<EndOfSetupServiceListViewModel.ServiceListStateIconEnum> iconToUse = item as Nullable<EndOfSetupServiceListViewModel.ServiceListStateIconEnum>;
            if (!iconToUse.HasValue)
                return base.SelectTemplate(item, container);
            if (iconToUse.Value == EndOfSetupServiceListViewModel.ServiceListStateIconEnum.ServiceStartupInProgress)
                return ServiceListPendingTemplate;
            if (iconToUse.Value == EndOfSetupServiceListViewModel.ServiceListStateIconEnum.ServiceStarted)
                return ServiceListAllServicesStartedSuccessfullyTemplate;
            if (iconToUse.Value == EndOfSetupServiceListViewModel.ServiceListStateIconEnum.ServiceStartupInError)
                return ServiceListInErrorTemplate;
                
            // Reached for every enum value other than the three tested.
            return ServiceListBlankIconTemplate;
        }
    }
}
