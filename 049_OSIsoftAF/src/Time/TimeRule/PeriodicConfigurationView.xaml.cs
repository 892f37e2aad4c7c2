/*
 * Shows the current periodic configuration as text and lets the user edit it in a separate window.
 * The click handler builds one view model for each schedule kind, loads the current settings into
 * the matching one, and passes all three to the window service. A confirmed result is written back
 * through the wrapper. The wrapper's ConfigurationUpdateSuggested event is turned into a
 * PropertyChanged notification for ConfigurationText, so the displayed text follows both local
 * edits and outside changes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using OSIsoft.AF.Time.TimeRule.UI;

namespace OSIsoft.AF.Time.TimeRule
{
    /// <summary>
    /// Interaction logic for PeriodicConfigurationView.xaml
    /// </summary>
    public partial class PeriodicConfigurationView : UserControl, INotifyPropertyChanged
    {
        private readonly IPeriodicWrapper _periodic;
        private readonly IWindowService _windowService;

        /// <summary>
        /// Uses the shared WindowService instance; the second constructor lets a caller supply
        /// another window service.
        /// </summary>
        public PeriodicConfigurationView(IPeriodicWrapper periodic)
            : this(periodic, WindowService.Instance)
        {
        }

        public PeriodicConfigurationView(IPeriodicWrapper periodic, IWindowService windowService)
        {
            _periodic = periodic;
            _windowService = windowService;
            _periodic.ConfigurationUpdateSuggested += OnConfigurationChanged;

            InitializeComponent();
        }

        public string ConfigurationText
        {
            get
            {
                // The text is rebuilt on each read from the wrapper's current configuration, so
                // the view only updates it when PropertyChanged names this property.
                return _periodic.Configuration.ToString();
            }
        }
        
        private void ConfigurationButton_Click(object sender, RoutedEventArgs e)
        {
            var config = _periodic.Configuration;

            var subSecondViewModel = new SubSecondViewModel();
            var periodViewModel = new PeriodConfigurationViewModel();
            var dailyViewModel = new DailyViewModel();

            IPeriodicViewModel activeViewModel;
            // Hertz takes precedence, then a non-empty Day; anything else is treated as a
            // frequency with an optional offset.
            if (config.Hertz > 0)
            {
                subSecondViewModel.SubSecondFrequency = config.Hertz;
                activeViewModel = subSecondViewModel;
            }
            else if (!string.IsNullOrEmpty(config.Day))
            {
                dailyViewModel.Offset = TimeSpan.FromSeconds(config.Offset);
                activeViewModel = dailyViewModel;
            }
            else
            {
                periodViewModel.Period = TimeSpan.FromSeconds(config.Frequency);
                periodViewModel.Offset = TimeSpan.FromSeconds(config.Offset);
                // Example: Frequency 3600 with Offset 0 gives a one-hour period with the offset
                // switched off.
                periodViewModel.UseOffset = config.Offset > 0;
                activeViewModel = periodViewModel;
            }
            
            // All three view models are offered so the user can switch schedule kind, but only the
            // active one was loaded from the current configuration.
            var windowViewModel = 
                new PeriodicConfigurationWindowViewModel(
                        new IPeriodicViewModel[]
                            {
                                periodViewModel, subSecondViewModel, dailyViewModel
                            })
                    {
                        SelectedViewModel = activeViewModel,
                    };
 
            // Only a true result with a non-null Configuration changes anything. The wrapper's
            // setter then raises the event that refreshes ConfigurationText.
            if (true == _windowService.ShowPeriodicConfigurationWindow(windowViewModel))
            {
                var newConfig = windowViewModel.Configuration;
                if (newConfig != null)
                {
                    _periodic.Configuration = newConfig;
                }
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnConfigurationChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("ConfigurationText");
        }

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
