/*
 * A WPF control that edits a nullable TimeSpan through three integer fields for hours, minutes and
 * seconds, kept in step with a Value property that binds two-way by default. Changing Value splits
 * it into Hours, Minutes and Seconds. Changing any of those calls UpdateValue, which rebuilds
 * Value, or sets it to null when a component is out of range. The _isUpdatingUI flag stops that
 * rebuild from splitting Value again. The indexer reports range errors per component, IsReadOnly
 * is pushed to the three text boxes, and an automation peer exposes the value as text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.ComponentModel;
using OSIsoft.AF.Time.TimeRule.Properties;

namespace OSIsoft.AF.Time.TimeRule.UI
{
    /// <summary>
    /// Interaction logic for TimeSpanControl.xaml
    /// </summary>
    public partial class TimeSpanControl : UserControl, IDataErrorInfo
    {
        /// <summary>
        /// The default is TimeSpan.Zero, not null, so a new control starts at zero.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(TimeSpan?), typeof(TimeSpanControl), new FrameworkPropertyMetadata(TimeSpan.Zero, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValuePropertyChanged));

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(TimeSpanControl), new FrameworkPropertyMetadata(false, OnIsReadOnlyPropertyChanged));

        public static readonly DependencyProperty HoursProperty =
            DependencyProperty.Register("Hours", typeof(int), typeof(TimeSpanControl), new FrameworkPropertyMetadata(0, OnComponentChanged));

        public static readonly DependencyProperty MinutesProperty =
            DependencyProperty.Register("Minutes", typeof(int), typeof(TimeSpanControl), new FrameworkPropertyMetadata(0, OnComponentChanged));

        public static readonly DependencyProperty SecondsProperty =
            DependencyProperty.Register("Seconds", typeof(int), typeof(TimeSpanControl), new FrameworkPropertyMetadata(0, OnComponentChanged));

        /// <summary>
        /// True only while UpdateValue writes Value, so OnValuePropertyChanged does not split the
        /// value it just built.
        /// </summary>
        private bool _isUpdatingUI;

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeSpanControl"/> class.
        /// </summary>
        public TimeSpanControl()
        {
            this.InitializeComponent();
        }

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeSpanControl c = d as TimeSpanControl;

            if (c != null
                && !c._isUpdatingUI)
            {
                // A null Value shows as zero in all three fields.
                TimeSpan t = (TimeSpan?)e.NewValue ?? TimeSpan.Zero;

                // TotalHours is used, so a value of a day or more gives Hours of 24 or above,
                // which UpdateValue and the indexer treat as out of range. Each component that
                // changes calls UpdateValue while the others still hold old values: going from
                // zero to 1:30:15, Value passes through 1:00:00 and 1:30:00.
                c.Hours = (int)t.TotalHours;
                c.Minutes = (int)t.Minutes;
                c.Seconds = (int)t.Seconds;
            }
        }

        private static void OnIsReadOnlyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeSpanControl c = d as TimeSpanControl;

            if (c != null)
            {
                bool newValue = (bool)e.NewValue;

                // These text boxes are declared in the XAML and generated by InitializeComponent.
                c.txtHour.IsReadOnly = newValue;
                c.txtMinute.IsReadOnly = newValue;
                c.txtSecond.IsReadOnly = newValue;
            }
        }

        private static void OnComponentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeSpanControl c = d as TimeSpanControl;

            if (c != null)
            {
                // Runs for every component change, including those made from
                // OnValuePropertyChanged.
                c.UpdateValue();
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public TimeSpan? Value
        {
            get { return (TimeSpan?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="TimeSpanControl"/> is read only.
        /// </summary>
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        /// <summary>
        /// Gets or sets the hours.
        /// </summary>
        public int Hours
        {
            get { return (int)GetValue(HoursProperty); }
            set { SetValue(HoursProperty, value); }
        }

        /// <summary>
        /// Gets or sets the minutes.
        /// </summary>
        public int Minutes
        {
            get { return (int)GetValue(MinutesProperty); }
            set { SetValue(MinutesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the seconds.
        /// </summary>
        public int Seconds
        {
            get { return (int)GetValue(SecondsProperty); }
            set { SetValue(SecondsProperty, value); }
        }

        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// Gets the error.
        /// </summary>
        public string Error
        {
            // There is no object-level error; every check is per component through the indexer.
            get { return null; }
        }

        /// <summary>
        /// Gets the <see cref="System.String"/> with the specified column name.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // Names other than the three properties return null, meaning no error. Example:
                // Minutes of 75 gives the range message formatted with the Minutes label and the
                // range 0 to 59.
                switch (columnName)
                {
                    case "Hours":
                        if (this.Hours < 00 || this.Hours > 23)
                            return string.Format(OSIsoft.AF.Time.TimeRule.Properties.Resources.Error_MustBeInRange, OSIsoft.AF.Time.TimeRule.Properties.Resources.LABEL_Hours, 0, 23);
                        break;
                    case "Minutes":
                        if (this.Minutes < 00 || this.Minutes > 59)
                            return string.Format(OSIsoft.AF.Time.TimeRule.Properties.Resources.Error_MustBeInRange, OSIsoft.AF.Time.TimeRule.Properties.Resources.LABEL_Minutes, 0, 59);
                        break;
                    case "Seconds":
                        if (this.Seconds < 00 || this.Seconds > 59)
                            return string.Format(OSIsoft.AF.Time.TimeRule.Properties.Resources.Error_MustBeInRange, OSIsoft.AF.Time.TimeRule.Properties.Resources.LABEL_Seconds, 0, 59);
                        break;
                }

                return null;
            }
        }

        #endregion

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // Supplies the peer below so UI automation clients can read and set the value as text.
            return new TimeSpanControlAutomationPeer(this);
        }

        private void UpdateValue()
        {
            try
            {
                this._isUpdatingUI = true;

                // Each component must be under its limit: 23, 59, 59 becomes a TimeSpan, while
                // Minutes of 60 sets Value to null.
                if (this.Hours < 24 && this.Minutes < 60 && this.Seconds < 60)
                {
                    this.Value = new TimeSpan(this.Hours, this.Minutes, this.Seconds);
                    return;
                }

                this.Value = null;
            }
            finally
            {
                // The flag is cleared even if setting Value throws.
                this._isUpdatingUI = false;
            }
        }
    }

    internal class TimeSpanControlAutomationPeer : FrameworkElementAutomationPeer, IValueProvider
    {
        private readonly TimeSpanControl _owner;

        public TimeSpanControlAutomationPeer(TimeSpanControl owner)
            : base(owner)
        {
            this._owner = owner;
        }

        public override object GetPattern(PatternInterface patternInterface)
        {
            // The peer answers the Value pattern itself; other patterns come from the base peer.
            if (patternInterface == PatternInterface.Value)
                return this;

            return base.GetPattern(patternInterface);
        }

        #region IValueProvider Members

        public bool IsReadOnly
        {
            get { return this._owner.IsReadOnly; }
        }

        public void SetValue(string value)
        {
            TimeSpan t;

            // Text that TimeSpan.TryParse cannot read is ignored, and Value keeps its old value.
            if (TimeSpan.TryParse(value, out t))
            {
                this._owner.Value = t;
            }
        }

        /// <summary>
        /// Gets the value of the control.
        /// </summary>
        public string Value
        {
            // A null Value gives an empty string, since Nullable ToString returns empty when there
            // is no value.
            get { return this._owner.Value.ToString(); }
        }

        #endregion
    }
}
