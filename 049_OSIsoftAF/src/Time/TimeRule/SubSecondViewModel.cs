/*
 * Holds how many samples per second a sub-second periodic rule takes, and exposes it for binding
 * with change notifications. It also derives the period in seconds and checks the 1 to 120 range
 * two ways: through IsValid, and through IDataErrorInfo so bound views can show the message.
 * BuildConfiguration turns the count into a PeriodicConfigurationInfo.
 */
namespace OSIsoft.AF.Time.TimeRule
{
    using System.ComponentModel;
    using Properties;

    /// <summary>
    /// ViewModel for SubSecond Configuration.
    /// </summary>
    public class SubSecondViewModel : INotifyPropertyChanged, IPeriodicViewModel, IDataErrorInfo
    {
        /// <summary>
        /// Starts at 1, so a new instance is valid and SubSecondPeriod is 1.0. The field is a plain
        /// int, so a null from the property cannot be stored as null.
        /// </summary>
        private int _subSecondFrequency = 1;

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        public string Id { get { return "SubSecond"; } }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description
        {
            get
            {
                return Resources.LABEL_UseSubSeconds;
            }
        }

        /// <summary>
        /// Gets or sets the frequency.
        /// </summary>
        public int? SubSecondFrequency
        {
            get
            {
                return this._subSecondFrequency;
            }

            set
            {
                // The int? value is compared with the lifted operator, so null differs from any
                // stored number and gets through. GetValueOrDefault then stores 0, which fails
                // IsValid and makes SubSecondPeriod 1.0 / 0, which is positive infinity in double
                // arithmetic.
                if (value != this._subSecondFrequency)
                {
                    this._subSecondFrequency = value.GetValueOrDefault();

                    this.OnPropertyChanged("SubSecondFrequency");
                    // SubSecondPeriod and IsValid are derived from the field, so they are
                    // announced too and bound views refresh.
                    this.OnPropertyChanged("SubSecondPeriod");
                    this.OnPropertyChanged("IsValid");
                }
            }
        }

        /// <summary>
        /// Gets the sub second period.
        /// </summary>
        public double SubSecondPeriod
        {
            // The number of seconds between samples: a frequency of 4 gives 0.25.
            get { return 1.0 / this._subSecondFrequency; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return this.SubSecondFrequency >= 1 && this.SubSecondFrequency <= 120;
            }
        }

        /// <summary>
        /// Builds the configuration.
        /// </summary>
        /// <returns>Periodic Configuration</returns>
        public PeriodicConfigurationInfo BuildConfiguration()
        {
            // Only Hertz is set; the other members of PeriodicConfigurationInfo keep their
            // defaults.
            return new PeriodicConfigurationInfo { Hertz = this._subSecondFrequency };
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            var h = this.PropertyChanged;
            if (h != null)
            {
                h(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region IDataErrorInfo Members

        string IDataErrorInfo.Error
        {
            get { return null; }
        }

        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                string result = null;

                if (columnName == "SubSecondFrequency")
                {
                    // Uses the same inclusive 1 to 120 range as IsValid. Any other column name
                    // yields null, which reports no error.
                    if ((this.SubSecondFrequency < 1)
                        || (this.SubSecondFrequency > 120))
                    {
                        result = string.Format(Resources.ERR_FrequencyMustBeInTheRange, 1, 120);
                    }
                }

                return result;
            }
        }

        #endregion
    }
}
