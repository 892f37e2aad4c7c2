/*
 * Drives a time picker made of hour, minute, second and AM/PM lists, which CultureChanged fills
 * from the current UI culture. CultureChanged also chooses 12- or 24-hour mode and moves the AM/PM
 * list and the up/down buttons within the grid. SelectedTime reads and writes the time by parsing
 * and selecting the list item strings, converting between the 12-hour display and 24-hour TimeSpan
 * values. The up and down buttons step whichever list last lost keyboard focus, which the
 * LostKeyboardFocus handlers record in a shared field. Mouse-wheel events on the lists are
 * swallowed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;

namespace OSIsoft.Controls
{
    /// <summary>
    /// Interaction logic for TimePicker.xaml
    /// </summary>
    public partial class TimePicker
    {
        /// <summary>
        /// Where the culture puts the AM/PM designator: None means a 24-hour pattern with the
        /// meridian list hidden, while Before and After give the designator's side of the time.
        /// </summary>
        private enum AmPm
        {
            None,
            After,
            Before,
        }

        /// <summary>
        /// Which list the up/down buttons act on; it keeps the default Hour until some list loses
        /// keyboard focus.
        /// </summary>
        private enum FieldSelected
        {
            Hour,
            Minute,
            Second,
            Meridian,
        }

        /// <summary>
        /// Margins captured from the XAML layout, so that CultureChanged can rebuild margins
        /// whenever it moves the AM/PM list; the left and right gaps are swapped when the list goes
        /// first.
        /// </summary>
        private readonly double _buttonGap;
        private readonly double _leftGap;
        private readonly double _rightGap;
        private AmPm _amPm;
        private FieldSelected _fieldSelected;

        public TimePicker()
        {
            InitializeComponent();

            // The gaps must be read before CultureChanged runs, because CultureChanged overwrites
            // the meridian and button margins.
            _leftGap = listBoxMeridian.Margin.Left;
            _rightGap = listBoxMeridian.Margin.Right;
            _buttonGap = buttonUp.Margin.Left;

            // Fills the lists and sets the layout. The selection below is 12:00:00, which, with
            // the PM entry that CultureChanged selects, reads back as noon in 12-hour mode.
            CultureChanged();
            listBoxHours.SelectedItem = "12";
            listBoxHours.ScrollIntoView(listBoxHours.SelectedItem);
            listBoxMinutes.SelectedItem = "00";
            listBoxMinutes.ScrollIntoView(listBoxMinutes.SelectedItem);
            listBoxSeconds.SelectedItem = "00";
            listBoxSeconds.ScrollIntoView(listBoxSeconds.SelectedItem);
        }

        /// <summary>
        /// Number of hour entries: 12 when the culture shows AM/PM, 24 otherwise. The button
        /// handlers use it as the hour list length when wrapping.
        /// </summary>
        public int Hours
        {
            get
            {
                return _amPm == AmPm.None ? 24 : 12;
            }
        }

        /// <summary>
        /// Combines today's local date with the selected time. The setter keeps only the hour,
        /// minute and second of its value, dropping the date and any fractional seconds.
        /// </summary>
        public DateTime SelectedDateTime
        {
            get
            {
                var now = DateTime.Now;
                return new DateTime(now.Year, now.Month, now.Day, SelectedTime.Hours, SelectedTime.Minutes, SelectedTime.Seconds);
            }

            set
            {
                var timeSpan = new TimeSpan(value.Hour, value.Minute, value.Second);
                SelectedTime = timeSpan;
            }
        }

        public TimeSpan SelectedTime
        {
            get
            {
                // Each list must have a selection, since ToString is called on it; an item that
                // fails to parse leaves that part at 0.
                Int32.TryParse(listBoxHours.SelectedItem.ToString(), out var hours);
                Int32.TryParse(listBoxMinutes.SelectedItem.ToString(), out var minutes);
                Int32.TryParse(listBoxSeconds.SelectedItem.ToString(), out var seconds);
                // In 12-hour mode the displayed hour is converted to 0-23. 12 AM becomes 0, and PM
                // adds 12: 3 PM gives 15, while 12 PM gives 24, which is reset to 12.
                if (this.Hours == 12)
                {
                    switch (listBoxMeridian.SelectedIndex)
                    {
                        case 0: // AM
                            if (hours == 12)
                            {
                                hours = 0;
                            }
                            break;
                        case 1: // PM
                            hours += this.Hours;
                            if (hours == 24)
                            {
                                hours = 12;
                            }
                            break;
                    }
                    return new TimeSpan(hours, minutes, seconds);
                }
                return new TimeSpan(hours, minutes, seconds);
            }

            set
            {
                int hour;
                if (this.Hours == 12)
                { 
                    // Maps the 0-23 hour onto a 1-12 item plus the AM or PM entry: 15:30 selects 3
                    // and PM, 12:00 gives 0, then 12, with PM, and 00:05 gives 12 with AM.
                    if (value.Hours >= 12)
                    {
                        hour = value.Hours - 12;
                        if (hour == 0)
                        {
                            hour = 12;
                        }
                        listBoxMeridian.SelectedIndex = 1;
                    }
                    else
                    {
                        hour = value.Hours;
                        if (hour == 0)
                        {
                            hour = 12;
                        }
                        listBoxMeridian.SelectedIndex = 0;
                    }
                }
                else
                {
                    // In 24-hour mode the hour is used as is; the hour items are unpadded numbers,
                    // so 7 selects "7".
                    hour = value.Hours;
                }
                listBoxMeridian.ScrollIntoView(listBoxMeridian.SelectedItem);
                listBoxHours.SelectedItem = hour.ToString();
                listBoxHours.ScrollIntoView(listBoxHours.SelectedItem);
                // Minutes and seconds are formatted with two digits to match the "00"-style list
                // items.
                listBoxMinutes.SelectedItem = value.Minutes.ToString("00");
                listBoxMinutes.ScrollIntoView(listBoxMinutes.SelectedItem);
                listBoxSeconds.SelectedItem = value.Seconds.ToString("00");
                listBoxSeconds.ScrollIntoView(listBoxSeconds.SelectedItem);
            }
        }

        public void CultureChanged()
        {
            // Reads the UI culture rather than the formatting culture. Calling this again rebuilds
            // the designators, separators, lists and layout from that culture.
            var cultureInfo = Thread.CurrentThread.CurrentUICulture;

            listBoxMeridian.Items.Clear();
            listBoxMeridian.Items.Add(cultureInfo.DateTimeFormat.AMDesignator);
            listBoxMeridian.Items.Add(cultureInfo.DateTimeFormat.PMDesignator);
            // PM is selected by default.
            listBoxMeridian.SelectedIndex = 1;
            listBoxMeridian.ScrollIntoView(listBoxMeridian.SelectedItem);
            separator1.Text = cultureInfo.DateTimeFormat.TimeSeparator;
            separator2.Text = cultureInfo.DateTimeFormat.TimeSeparator;
            var shortTimePattern = cultureInfo.DateTimeFormat.ShortTimePattern;
            // Any 'H' means a 24-hour pattern. Otherwise, a pattern starting with "tt", as in "tt
            // h:mm", puts the designator first, and anything else, such as "h:mm tt", puts it
            // after.
            if (shortTimePattern.IndexOf('H') >= 0)
            {
                _amPm = AmPm.None;
            }
            else if (shortTimePattern.IndexOf("tt") == 0)
            {
                _amPm = AmPm.Before;
            }
            else
            {
                _amPm = AmPm.After;
            }

            listBoxHours.Items.Clear();
            // Items are added in descending order, 12 down to 1 or 23 down to 0, so index 0 holds
            // the largest value. The button handlers rely on this: Up lowers the index and so
            // raises the value.
            if (Hours == 12)
            {
                for (var i = Hours; i >= 1; i--)
                {
                    listBoxHours.Items.Add(i.ToString());
                }
            }
            else
            {
                for (var i = Hours-1; i >= 0; i--)
                {
                    listBoxHours.Items.Add(i.ToString());
                }
            }

            listBoxMinutes.Items.Clear();
            listBoxSeconds.Items.Clear();
            // Minutes and seconds run from 59 down to 00, two digits each, giving 60 items with
            // indexes 0-59.
            for (var i = 59; i >= 0; i--)
            {
                listBoxMinutes.Items.Add(i.ToString("00"));
                listBoxSeconds.Items.Add(i.ToString("00"));
            }

            // Clearing the lists dropped their selections, so 12:00:00 is selected again.
            listBoxHours.SelectedItem = "12";
            listBoxHours.ScrollIntoView(listBoxHours.SelectedItem);
            listBoxMinutes.SelectedItem = "00";
            listBoxMinutes.ScrollIntoView(listBoxMinutes.SelectedItem);
            listBoxSeconds.SelectedItem = "00";
            listBoxSeconds.ScrollIntoView(listBoxSeconds.SelectedItem);


            // With no designator, the meridian list is collapsed. If it sits in column 0 from an
            // earlier Before layout, it moves to the last column with the buttons just before it;
            // otherwise it shifts one column right and the buttons take its old column.
            if (_amPm == AmPm.None)
            {
                listBoxMeridian.Visibility = Visibility.Collapsed;

                var index = Grid.GetColumn(listBoxMeridian);
                if (index == 0)
                {
                    Grid.SetColumn(listBoxMeridian, grid.ColumnDefinitions.Count - 1);
                    Grid.SetColumn(buttonUp, grid.ColumnDefinitions.Count - 2);
                    Grid.SetColumn(buttonDown, grid.ColumnDefinitions.Count - 2);
                }
                else
                {
                    Grid.SetColumn(listBoxMeridian, index + 1);
                    Grid.SetColumn(buttonUp, index);
                    Grid.SetColumn(buttonDown, index);
                }
            }
            else if (_amPm == AmPm.Before)
            {
                listBoxMeridian.Visibility = Visibility.Visible;
                // The left and right gaps are swapped because the list now sits at the start of
                // the row, in column 0.
                listBoxMeridian.Margin = new Thickness(_rightGap, listBoxMeridian.Margin.Top, _leftGap, listBoxMeridian.Margin.Bottom);
                Grid.SetColumn(listBoxMeridian, 0);
                
            }
            else if (_amPm == AmPm.After)
            {
                listBoxMeridian.Visibility = Visibility.Visible;
                listBoxMeridian.Margin = new Thickness(_leftGap, listBoxMeridian.Margin.Top, _rightGap, listBoxMeridian.Margin.Bottom);
                // The meridian list takes the second-to-last grid column and the buttons take the
                // last.
                Grid.SetColumn(listBoxMeridian, grid.ColumnDefinitions.Count - 2);
                Grid.SetColumn(buttonUp, grid.ColumnDefinitions.Count - 1);
                Grid.SetColumn(buttonDown, grid.ColumnDefinitions.Count - 1);
            }

            // The buttons keep their original left gap only in the After layout; in the other
            // layouts they take the meridian list's left gap instead.
            if (_amPm == AmPm.After)
            {
                buttonUp.Margin = new Thickness(_buttonGap, buttonUp.Margin.Top, buttonUp.Margin.Right, buttonUp.Margin.Bottom);
                buttonDown.Margin = new Thickness(_buttonGap, buttonDown.Margin.Top, buttonDown.Margin.Right, buttonDown.Margin.Bottom);
            }
            else
            {
                buttonUp.Margin = new Thickness(_leftGap, buttonUp.Margin.Top, buttonUp.Margin.Right, buttonUp.Margin.Bottom);
                buttonDown.Margin = new Thickness(_leftGap, buttonDown.Margin.Top, buttonDown.Margin.Right, buttonDown.Margin.Bottom);
                
            }
        }
        
        /// <summary>
        /// Moves the selected list one index down, which with the descending items means one value
        /// lower, wrapping from the last index to the first. For example, in 12-hour mode hour 1
        /// (index 11) wraps to 12 (index 0), and minute 00 (index 59) wraps to 59. The meridian
        /// list just toggles between its two entries.
        /// </summary>
        private void buttonDown_Click(object sender, RoutedEventArgs e)
        {
            switch (_fieldSelected)
            {
                case FieldSelected.Hour:
                    // Hours - 1 is the last hour index, 11 or 23.
                    if (listBoxHours.SelectedIndex == Hours - 1)
                    {
                        listBoxHours.SelectedIndex = 0;
                    }
                    else
                    {
                        listBoxHours.SelectedIndex++;
                    }
                    listBoxHours.ScrollIntoView(listBoxHours.SelectedItem);
                    break;
                case FieldSelected.Minute:
                    if (listBoxMinutes.SelectedIndex == 59)
                    {
                        listBoxMinutes.SelectedIndex = 0;
                    }
                    else
                    {
                        listBoxMinutes.SelectedIndex++;
                    }
                    listBoxMinutes.ScrollIntoView(listBoxMinutes.SelectedItem);
                    break;
                case FieldSelected.Second:
                    if (listBoxSeconds.SelectedIndex == 59)
                    {
                        listBoxSeconds.SelectedIndex = 0;
                    }
                    else
                    {
                        listBoxSeconds.SelectedIndex++;
                    }
                    listBoxSeconds.ScrollIntoView(listBoxSeconds.SelectedItem);
                    break;
                case FieldSelected.Meridian:
                    listBoxMeridian.SelectedIndex = listBoxMeridian.SelectedIndex == 1 ? 0 : 1;
                    listBoxMeridian.ScrollIntoView(listBoxMeridian.SelectedItem);
                    break;
            }
        }

        /// <summary>
        /// Mirror of buttonDown_Click: moves one index up, which is one value higher, wrapping
        /// index 0 to the last index. So in 12-hour mode hour 12 goes to 1, and minute 59 goes to
        /// 00.
        /// </summary>
        private void buttonUp_Click(object sender, RoutedEventArgs e)
        {
            switch (_fieldSelected)
            {
                case FieldSelected.Hour:
                    if (listBoxHours.SelectedIndex == 0)
                    {
                        listBoxHours.SelectedIndex = Hours - 1;
                    }
                    else
                    {
                        listBoxHours.SelectedIndex--;
                    }
                    listBoxHours.ScrollIntoView(listBoxHours.SelectedItem);
                    break;
                case FieldSelected.Minute:
                    if (listBoxMinutes.SelectedIndex == 0)
                    {
                        listBoxMinutes.SelectedIndex = 59;
                    }
                    else
                    {
                        listBoxMinutes.SelectedIndex--;
                    }
                    listBoxMinutes.ScrollIntoView(listBoxMinutes.SelectedItem);
                    break;
                case FieldSelected.Second:
                    if (listBoxSeconds.SelectedIndex == 0)
                    {
                        listBoxSeconds.SelectedIndex = 59;
                    }
                    else
                    {
                        listBoxSeconds.SelectedIndex--;
                    }
                    listBoxSeconds.ScrollIntoView(listBoxSeconds.SelectedItem);
                    break;
                case FieldSelected.Meridian:
                    listBoxMeridian.SelectedIndex = listBoxMeridian.SelectedIndex == 0 ? 1 : 0;
                    listBoxMeridian.ScrollIntoView(listBoxMeridian.SelectedItem);
                    break;
            }
        }

        /// <summary>
        /// Records this list as the button target when it loses keyboard focus, as happens when
        /// focus moves from it to a button; the other three handlers do the same for their own
        /// lists.
        /// </summary>
        private void listBoxHours_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            _fieldSelected = FieldSelected.Hour;
        }

        private void listBoxMinutes_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            _fieldSelected = FieldSelected.Minute;
        }

        private void listBoxSeconds_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            _fieldSelected = FieldSelected.Second;
        }

        private void listBoxMeridian_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            _fieldSelected = FieldSelected.Meridian;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Marking the preview wheel event handled keeps the list from scrolling under the mouse
        /// wheel; the other three handlers do the same for their lists.
        /// </summary>
        private void listBoxHours_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
        }

        private void listBoxMinutes_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
        }

        private void listBoxSeconds_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
        }

        private void listBoxMeridian_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
        }
    }
}
