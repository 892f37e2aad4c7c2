/*
 * Picks the preview results layout from the view model: "singleOutputPreview" when TrendIsEnabled
 * is true, otherwise "eventFramePreview". Both are looked up as resources from the container
 * element, and items that are not preview view models go to the base selector.
 */
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Used to choose preview results template.
    /// </summary>
    internal class ANPreviewResultsSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var previewItem = item as IANPreviewResultsViewModel;

            if (previewItem != null)
            {
                if (previewItem.TrendIsEnabled)
                {
                    var fe = container as FrameworkElement;
                    return (DataTemplate)fe.FindResource("singleOutputPreview");
                }

                var fe1 = container as FrameworkElement;
                return (DataTemplate)fe1.FindResource("eventFramePreview");
            }

            return base.SelectTemplate(item, container);
        }
    }
}
