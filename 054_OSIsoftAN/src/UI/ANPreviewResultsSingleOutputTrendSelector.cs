/*
 * Picks the single-output trend template: "withOutputTimeOverridenTrend" when
 * IsSupportedOutputTimeOverridden is true, otherwise "withoutOutputTimeOverridenTrend", both found
 * as resources from the container element. Any other item falls back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    internal class ANPreviewResultsSingleOutputTrendSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var previewItem = item as IANPreviewResultsViewModel;

            if (previewItem != null)
            {
                if (previewItem.IsSupportedOutputTimeOverridden)
                {
                    var fe = container as FrameworkElement;
                    return (DataTemplate)fe.FindResource("withOutputTimeOverridenTrend");
                }

                var fe1 = container as FrameworkElement;
                return (DataTemplate)fe1.FindResource("withoutOutputTimeOverridenTrend");
            }

            return base.SelectTemplate(item, container);
        }
    }
}
