/*
 * Picks the WPF data template for a buffering upgrade report row by its status, so information,
 * warning, severe warning and error rows can look different. The four templates are assigned
 * through the properties before use, and SelectTemplate maps each status to one of them.
 */
namespace SetupDialogs
{
    using System.Windows;
    using System.Windows.Controls;

    class BufferingReportItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate InfoTemplate
        {
            get;
            set;
        }

        public DataTemplate WarningTemplate
        {
            get;
            set;
        }

        public DataTemplate SevereWarningTemplate
        {
            get;
            set;
        }

        public DataTemplate ErrorTemplate
        {
            get;
            set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var reportItem = item as BufferingReportItemViewModel;
            if (reportItem == null)
            {
                // Items of any other type fall back to the base selector, whose default returns
                // null.
                return base.SelectTemplate(item, container);
            }

            if (reportItem.ReportItemStatus == OSIsoft.SMT.Buffering.Configuration.UpgradeOutput.Statuses.Information)
            {
                return InfoTemplate;
            }
            else if (reportItem.ReportItemStatus == OSIsoft.SMT.Buffering.Configuration.UpgradeOutput.Statuses.Warning)
            {
                return WarningTemplate;
            }
            else if (reportItem.ReportItemStatus == OSIsoft.SMT.Buffering.Configuration.UpgradeOutput.Statuses.SevereWarning)
            {
                return SevereWarningTemplate;
            }
            else
            {
                // Any status other than the three tested gets the error template, not only an
                // error status.
                return ErrorTemplate;
            }            
        }
    }
}
