/*
 * A WPF dialog lets the user choose a time range, either as dates plus times of day or as two
 * relative time strings parsed by PITimeServer's DynamicTimeClass. Callers fill it through the
 * write-only setters, show it, then call GetFromDateTime and GetToDateTime. Both rebuild the two
 * times from the current controls and return the earlier or later one. Times of day given to the
 * specific setters reach the time pickers only when the specific-time radio button is first
 * checked.
 */
using System;
using System.Linq;
using System.Windows;
using PITimeServer;

namespace OSIsoft.Controls
{
    public partial class CustomTimeRange : Window
    {
        /// <summary>
        /// Times of day held here until the specific-time radio button is first checked, then
        /// copied into the time pickers.
        /// </summary>
        private TimeSpan _fromTime;
        /// <summary>
        /// Makes the stored times get pushed only on the first check, so later checks keep whatever
        /// the user typed into the pickers.
        /// </summary>
        private bool _setSpecificTime;
        private TimeSpan _toTime;

        public CustomTimeRange()
        {
            InitializeComponent();
        }

        // setter for specific times
        public DateTime SpecificFromDateTime
        {
            set
            {
                // The time of day is stored separately, to whole seconds with milliseconds
                // dropped, and applied in radioButtonSpecificTime_Checked.
                datePickerFrom.SelectedDate = value;
                // set from time
                _fromTime = new TimeSpan(value.Hour, value.Minute, value.Second);
            }
        }

        // setter for specific times
        public DateTime SpecificToDateTime
        {
            set
            {
                datePickerTo.SelectedDate = value;

                // set to time
                _toTime = new TimeSpan(value.Hour, value.Minute, value.Second);
            }
        }

        // setter for relative times
        public string RelativeFromDateTime
        {
            set { textBoxRelativeFrom.Text = value; }
        }

        // setter for relative times
        public string RelativeToDateTime
        {
            set { textBoxRelativeTo.Text = value; }
        }

        // gets the current DateTime from the UI
        public DateTime GetFromDateTime()
        {
            return GetTime(true);
        }

        // gets the current DateTime from the UI
        private DateTime GetTime(bool getEarlierTime)
        {
            // An empty date picker falls back to today's date, while the time of day always comes
            // from the time picker.
            DateTime fromTime;
            DateTime toTime;
            if (radioButtonSpecificTime.IsChecked == true)
            {
                // specific time is selected
                var selectedDate = datePickerFrom.SelectedDate ?? DateTime.Now;
                var selectedTime = timePickerFrom.SelectedTime;
                fromTime = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day,
                    selectedTime.Hours, selectedTime.Minutes, selectedTime.Seconds);

                selectedDate = datePickerTo.SelectedDate ?? DateTime.Now;
                selectedTime = timePickerTo.SelectedTime;
                toTime = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day,
                    selectedTime.Hours, selectedTime.Minutes, selectedTime.Seconds);
            }
            else
            {
                // use the time text boxes
                DynamicTime dynFrom = new DynamicTimeClass { InputString = textBoxRelativeFrom.Text };
                fromTime = dynFrom.LocalDate;
                DynamicTime dynTo = new DynamicTimeClass { InputString = textBoxRelativeTo.Text };
                toTime = dynTo.LocalDate;
            }

            // Swapped inputs still give a valid range: with from 10:00 and to 08:00, the earlier
            // call returns 08:00 and the later call returns 10:00.
            if (getEarlierTime)
            {
                return (fromTime < toTime) ? fromTime : toTime;
            }
            else
            {
                return (fromTime > toTime) ? fromTime : toTime;
            }
        }

        // Gets the current DateTime from the UI
        public DateTime GetToDateTime()
        {
            return GetTime(false);
        }

        // OK button was clicked
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the window and makes ShowDialog return this value.
            DialogResult = true;
        }

        // cancel was clicked
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        // window was loaded
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Pinning both limits to the loaded height stops vertical resizing.
            MaxHeight = ActualHeight;
            MinHeight = ActualHeight;
        }

        // Specific time was checked
        private void radioButtonSpecificTime_Checked(object sender, RoutedEventArgs e)
        {
            if (_setSpecificTime)
                return;
            _setSpecificTime = true;
            timePickerTo.SelectedTime = _toTime;
            timePickerFrom.SelectedTime = _fromTime;
        }

        // Relative time was checked
        private void radioButtonRelativeTime_Checked(object sender, RoutedEventArgs e)
        {
        }
    }
}
