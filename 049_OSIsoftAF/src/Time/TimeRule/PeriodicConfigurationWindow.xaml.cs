using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AF.Time.TimeRule
{
    /// <summary>
    /// The view model for the PeriodicConfigurationWindow, exposing the information the configuration data
    /// as well as the task buttons for the UI.
    /// </summary>
    public class PeriodicConfigurationWindowViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        private IPeriodicViewModel _selectedViewModel;
        private System.Collections.Generic.List<IPeriodicViewModel> _viewModels;

        /// <summary>
        /// Initializes a new instance of the <see cref="PeriodicConfigurationWindowViewModel"/> class.
        /// </summary>
        /// <param name="viewModels">The view models.</param>
        /// <exception cref="ArgumentNullException">viewModels</exception>
        public PeriodicConfigurationWindowViewModel(IEnumerable<IPeriodicViewModel> viewModels)
        {
            if (viewModels == null)
            {
                throw new ArgumentNullException("viewModels");
            }

            // A copy is taken, so later changes to the caller's sequence do not change the list
            // shown here.
            _viewModels = new List<IPeriodicViewModel>(viewModels);
            // With an empty sequence nothing is selected, and Configuration then has no view model
            // to build from.
            _selectedViewModel = _viewModels.FirstOrDefault();
        }

        /// <summary>
        /// Gets the view models.
        /// </summary>
        /// <value>
        /// The view models.
        /// </value>
        public IEnumerable<IPeriodicViewModel> ViewModels
        {
            get
            {
                return _viewModels;
            }
        }

        /// <summary>
        /// Gets or sets the selected view model.
        /// </summary>
        /// <value>
        /// The selected view model.
        /// </value>
        public IPeriodicViewModel SelectedViewModel
        {
            get
            {
                return _selectedViewModel;
            }
            set
            {
                // Only a real change raises PropertyChanged, so re-assigning the same instance
                // does not trigger bindings again.
                if (value != _selectedViewModel)
                {
                    _selectedViewModel = value;
                    OnPropertyChanged(nameof(SelectedViewModel));
                }
            }
        }

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <value>
        /// The configuration.
        /// </value>
        public PeriodicConfigurationInfo Configuration
        {
            get
            {
                // A new configuration is built on every read from the currently selected view
                // model.
                return SelectedViewModel.BuildConfiguration();
            }
        }

        /// <summary>
        /// Raised when [property changed].
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // The handler is copied first so that an unsubscribe between the null check and the
            // call cannot make the call fail.
            var h = PropertyChanged;
            if (h != null)
            {
                h(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

namespace OSIsoft.AF.Time.TimeRule
{
    /// <summary>
    /// The dialog that WindowService shows over a <see cref="PeriodicConfigurationWindowViewModel"/> (its
    /// DataContext): the choice of view model, the selected one's view, and OK (true) or Cancel.
    /// </summary>
    public partial class PeriodicConfigurationWindow : System.Windows.Window
    {
        public PeriodicConfigurationWindow()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
