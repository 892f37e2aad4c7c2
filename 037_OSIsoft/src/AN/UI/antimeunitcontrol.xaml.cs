/*
 * Edits a non-negative duration as a number plus a unit taken from the UnitsViewModel items in
 * _comboUnits, while exposing the duration to the owner in seconds. A new TimeValueInSeconds goes
 * through OnInputTimeValueChanged into the nested view model, which picks a unit and expresses the
 * value in it. Edits in the grid come back through ViewModel_PropertyChanged, are converted to
 * seconds, written to the dependency property, and raise TimeValueChanged.
 * _raiseViewModelUpdatedEvent separates the two directions so that values pushed in from outside
 * raise no event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Interaction logic for ANTimeUnitControl.xaml
    /// </summary>
    [ComVisible(false)]
    public sealed partial class ANTimeUnitControl : UserControl
    {
        /// <summary>
        /// Cleared only inside ConfigureProperties.
        /// </summary>
        private bool _raiseViewModelUpdatedEvent = true;
        /// <summary>
        /// Event that is raised when property TimeValue changes.
        /// </summary>
        public event RoutedEventHandler TimeValueChanged
        {
            add { AddHandler(TimeValueChangedEvent, value); }
            remove { RemoveHandler(TimeValueChangedEvent, value); }
        }

        /// <summary>
        /// Creates a new instance of the TimeValue user control.
        /// </summary>
        public ANTimeUnitControl()
        {
            InitializeComponent();
            // Starts at zero seconds, so the zero case in TimeValueViewModel.ConfigureProperties
            // chooses the initial unit.
            ViewModel = new TimeValueViewModel(0.00, _comboUnits.Items.OfType<UnitsViewModel>());
        }

        /// <summary>
        /// The value of the time in seconds.
        /// </summary>
        public double TimeValueInSeconds
        {
            get { return (double)GetValue(TimeValueInSecondsProperty); }
            set 
            {
                // The valid flag is reset only when the value is assigned through this wrapper, as
                // ViewModel_PropertyChanged does; setting the dependency property directly leaves
                // TimeValueIsValid unchanged.
                TimeValueIsValid = true;
                SetValue(TimeValueInSecondsProperty, value); 
            }
        }

        /// <summary>
        /// Allows to specify if a time value is valid or not.
        /// </summary>
        public bool TimeValueIsValid
        {
            get { return (bool)GetValue(TimeValueIsValidProperty); }
            set { SetValue(TimeValueIsValidProperty, value); }
        }

        private TimeValueViewModel ViewModel
        {
            get { return _grid.DataContext as TimeValueViewModel; }
            set
            {
                if (ViewModel != null)
                {
                    ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                }

                _grid.DataContext = value;

                if (ViewModel != null)
                {
                    ViewModel.PropertyChanged += ViewModel_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Method that sets the ViewModel properties.
        /// </summary>
        /// <param name="newValue">Time value to be assigned to the ViewModel.</param>
        public void ConfigureProperties(double newValue)
        {
            // The try/finally restores the flag even when the view model throws for a negative
            // value, so later edits still raise TimeValueChanged.
            _raiseViewModelUpdatedEvent = false;
            try
            {
                this.ViewModel.ConfigureProperties(newValue, _comboUnits.Items.OfType<UnitsViewModel>());
            }
            finally
            {
                _raiseViewModelUpdatedEvent = true;
            }
        }

        private static void OnInputTimeValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ANTimeUnitControl).ConfigureProperties((double)e.NewValue);
        }

        void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // When the recomputed seconds differ from the current value, this assignment re-enters
            // OnInputTimeValueChanged, which reconfigures the view model and may switch its unit.
            // For example, 60 of a 1-second unit becomes 1 of a 60-second unit when that unit is
            // listed after it.
            TimeValueInSeconds = ViewModel.TimeValueInSeconds;

            if (_raiseViewModelUpdatedEvent)
            {
                // The event carries the value in seconds, not in the displayed unit.
                TimeUnitEventArgsChangingEventArgs args = new TimeUnitEventArgsChangingEventArgs(TimeValueChangedEvent, sender, TimeValueInSeconds);
                RaiseEvent(args);
            }
        }

        private void TimeValueTextBox_Error(object sender, ValidationErrorEventArgs e)
        {
            // Set when binding validation on the text box fails; in this class only the
            // TimeValueInSeconds setter sets it back to true.
            TimeValueIsValid = false;
        }

        /// <summary>
        /// TimeValueInSeconds DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty TimeValueInSecondsProperty =
                DependencyProperty.Register("TimeValueInSeconds", typeof(double), typeof(ANTimeUnitControl), new PropertyMetadata(0.00, OnInputTimeValueChanged));

        /// <summary>
        /// TimeValueIsValid DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty TimeValueIsValidProperty =
                DependencyProperty.Register("TimeValueIsValid", typeof(bool), typeof(ANTimeUnitControl), new PropertyMetadata(true));

        /// <summary>
        /// Represents the method that will handle routed events that don't have special routed event data associated with them.
        /// </summary>
        public static readonly RoutedEvent TimeValueChangedEvent =
            EventManager.RegisterRoutedEvent("TimeValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ANTimeUnitControl));

        private class TimeValueViewModel : ANNotifyPropertyChanged
        {
            private double _timeValueInUnits;
            private UnitsViewModel _units;

            public TimeValueViewModel(double timeValueInSeconds, IEnumerable<UnitsViewModel> unitOptions)
            {
                ConfigureProperties(timeValueInSeconds, unitOptions);
            }

            public double TimeValueInUnits
            {
                get { return _timeValueInUnits; }

                set
                {
                    _timeValueInUnits = value;
                    OnPropertyChanged("TimeValueInUnits");
                }
            }

            public UnitsViewModel Units
            {
                get { return _units; }

                set
                {
                    _units = value;
                    OnPropertyChanged("Units");
                }
            }

            public double TimeValueInSeconds
            {
                get
                {
                    // Example: 2 in a unit of 3600 seconds gives 7200; with no unit selected, the
                    // value is taken as seconds.
                    return this.TimeValueInUnits * (this.Units != null ? this.Units.SecondsInUnit : 1);
                }
            }

            public void ConfigureProperties(double timeValueInSeconds, IEnumerable<UnitsViewModel> unitOptions)
            {
                // Negative durations are rejected before any state changes.
                if (timeValueInSeconds < 0)
                {
                    throw new ArgumentException("time  value cannot be negative");
                }

                // Fallback when no unit divides the value evenly
                _timeValueInUnits = timeValueInSeconds;

                // Use the last unit that divides the value evenly
                foreach (UnitsViewModel unit in unitOptions)
                {
                    // Every unit that divides the value evenly overwrites the previous choice, so
                    // the last such unit in list order wins. With units of 1, 60 and 3600 seconds
                    // in that order, 7200 ends as 2 of the 3600 unit, while 90 stays as 90 of the
                    // 1 unit because 90 % 60 is 30.
                    if (timeValueInSeconds % unit.SecondsInUnit == 0)
                    {
                        _timeValueInUnits = timeValueInSeconds / unit.SecondsInUnit;
                        _units = unit;

                        // Zero divides evenly by every unit, so instead of letting the last unit
                        // win, the first match switches to the second listed unit and stops; with
                        // only one option, that unit stays.
                        if (_timeValueInUnits == 0)
                        {
                            if (unitOptions.Count() <= 1)
                            {
                                break;
                            }
                            _units = unitOptions.ToArray()[1];
                            break;
                        }
                    }
                }

                // The fields were set directly, so the two notifications are raised here once both
                // are consistent; during construction no handler is attached yet.
                OnPropertyChanged("Units");
                OnPropertyChanged("TimeValueInUnits");
            }

        }
    }
}
