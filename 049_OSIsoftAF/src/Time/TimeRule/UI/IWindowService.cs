/*
 * Abstracts showing the periodic configuration window; returns the nullable dialog result.
 */
using System.Windows;

namespace OSIsoft.AF.Time.TimeRule.UI
{
    public interface IWindowService
    {
        bool? ShowPeriodicConfigurationWindow(PeriodicConfigurationWindowViewModel viewModel);
    }
}
