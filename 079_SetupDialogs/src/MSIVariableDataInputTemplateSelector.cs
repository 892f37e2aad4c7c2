/*
 * Chooses the editor for an MSI variable: a folder picker, a drop-down list or a text box,
 * following the view model's DataTemplateView. The templates come from the three properties, and
 * items that are not MSIVariableViewModel use the base selector.
 */
namespace SetupDialogs
{
    using System.Windows;
    using System.Windows.Controls;

    class MSIVariableDataInputTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SelectFolderTemplate
        {
            get;
            set;
        }

        public DataTemplate TextBoxTemplate
        {
            get;
            set;
        }

        public DataTemplate DropDownListTemplate
        {
            get;
            set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var variableViewModel = item as MSIVariableViewModel;
            if (variableViewModel == null)
            {
                return base.SelectTemplate(item, container);
            }

            if (variableViewModel.DataTemplateView == MSIVariableViewModel.DataView.SelectFolderTemplate)
            {
                return SelectFolderTemplate;
            }
            else if (variableViewModel.DataTemplateView == MSIVariableViewModel.DataView.DropDownListTemplate)
            {
                return DropDownListTemplate;
            }
            else
            {
                // Every DataView value other than the two tested gets the text box template.
                return TextBoxTemplate; 
            }
        }
    }
}
