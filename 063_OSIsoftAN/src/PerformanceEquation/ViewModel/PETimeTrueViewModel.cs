using System;
using System.Windows.Input;
using OSIsoft.AN.PerformanceEquation.Parse;

namespace OSIsoft.AN.PerformanceEquation.ViewModel
{
    /// <summary>
    /// Class derived from NotifyPropertyChanged for databinding TimeTrue value to GUI controls.
    /// </summary>
    internal class PETimeTrueViewModel : ANNotifyPropertyChanged
    {
        #region Fields        
        int _type;
        ICommand _save;
        double _timeValue;
        #endregion

        #region Events
        /// <summary>
        /// Event is registered by ANEquationPowerTool listens to when daa bound TimeTrueVal's
        /// value has changed.
        /// </summary>
        public event EventHandler<EventArgs> TimeTrueValChangedEvent;
        #endregion

        #region Constructor

        /// <summary>
        /// Contructor for the TimeTrue VM Class which takes in the expression
        /// and gets the TimeTrue annotations in the expression.
        /// </summary>
        public PETimeTrueViewModel(PEStatementInfo statemntInfo)
        {
            StatementInfo = statemntInfo;

            //Checking whether TimeTrue annotation with name and value exists
            string timeTrueValue = StatementInfo.ExpressionAnnotations.GetAnnotation("timetrue", isAnnotationValidated: true);
            if (timeTrueValue != null)
            {
                TimeValueInSeconds = Convert.ToDouble(timeTrueValue);
            }

            //Checking whether TimeTrueType annotation with name and value exists
            string timeTrueTypestring = StatementInfo.ExpressionAnnotations.GetAnnotation("timetruetype", isAnnotationValidated: true);
            if (timeTrueTypestring != null)
            {
                // The name must match a TimeTrueTypeEnum member, or Enum.Parse throws; it is
                // stored as the enum's integer value.
                TimeTrueType = (int)Enum.Parse(typeof(TimeTrueTypeEnum), timeTrueTypestring);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets StatementInfo.
        /// </summary>
        public PEStatementInfo StatementInfo { get; private set; }

        /// <summary>
        /// Gets or sets TimeTrue Type bound to GUI TimeTrue Combo Box.
        /// </summary>
        public int TimeTrueType
        {
            get
            {
                return _type;
            }
            set
            {
                if (_type != value)
                {
                    _type = value;
                    OnPropertyChanged(nameof(TimeTrueType));
                }
            }
        }

        /// <summary>
        /// Gets or sets TimeTrue value in seconds bound to GUI.
        /// </summary>
        public double TimeValueInSeconds
        {
            get
            {
                return _timeValue;
            }
            set
            {
                if (_timeValue != value)
                {
                    _timeValue = value;
                    OnPropertyChanged(nameof(TimeValueInSeconds));
                }
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Command called when user tries to update the statementInfo string to user's
        /// TimeTrue selection
        /// </summary>
        public ICommand Save
        {
            get
            {
                // Every get builds a new command, so callers holding an earlier instance do not
                // share it.
                _save = new ANCommand(
                    string.Empty,
                    delegate
                    {
                        string existingTimeTrueVal = StatementInfo.ExpressionAnnotations.GetAnnotation("timetrue", isAnnotationValidated: true);
                        string existingTimeTrueType = StatementInfo.ExpressionAnnotations.GetAnnotation("timetruetype", isAnnotationValidated: true);

                        // if existing timetrue value and existing timetrue type and, the new timetrue type settings
                        // are not the same, then update the statement info string
                        if (existingTimeTrueVal != null
                            && Convert.ToDouble(existingTimeTrueVal) > 0
                            && !string.Equals(existingTimeTrueType, _type.ToString()))
                        {
                            StatementInfo.ExpressionAnnotations.SetAnnotation("timetruetype", _type.ToString(), false, true);
                            // This throws NullReferenceException when nobody has subscribed to the
                            // event.
                            TimeTrueValChangedEvent(StatementInfo, null);
                        }
                    },
                    p => true, // Always CanExecute
                    this,
                    nameof(TimeTrueType));

                return _save;
            }
        }
        #endregion
    }

    /// <summary>
    /// Represents legacy time true information in legacy formula syntax.
    /// </summary>
    /// <remarks>
    /// Server endpoints typically return this information as part of a larger response object regarding existing
    /// expression complexity.
    /// </remarks>
    internal class PELegacyTimeTrueInformation
    {
        public PELegacyTimeTrueInformation(double legacyTimeTrueValue, string legacyTimeTrueVariable)
        {
            // Zero, negative and NaN values all become "0"; the Math.Abs below therefore only sees
            // positive values.
            if (0 >= legacyTimeTrueValue || double.IsNaN(legacyTimeTrueValue))
            {
                LegacyTimeTrueValue = "0";
            }
            else
            {
                // Ensure that quantities are positive
                // Assign the double value representing the number of seconds in the expression translated from legacy syntax.
                // en-us ensures '.' is used as a decimal separator.
                var format = new System.Globalization.CultureInfo("en-US").NumberFormat;
                // With "G" and en-US, 90.5 becomes "90.5" on any machine culture.
                LegacyTimeTrueValue = Math.Abs(legacyTimeTrueValue).ToString("G", format);
            }

            LegacyTimeTrueVariable = legacyTimeTrueVariable;
        }

        public bool IsZeroTimeTrue
        {
            get
            {
                if (LegacyTimeTrueValue == null)
                {
                    return true;
                }

                // This parses with the current culture, so under a comma-decimal culture "0.5" can
                // read differently than it was written.
                if (double.TryParse(LegacyTimeTrueValue, out double longVal) && longVal <= 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets the time true value used in legacy expression translation.
        /// </summary>
        public string LegacyTimeTrueValue { get; private set; }

        /// <summary>
        /// Gets the name of the time true variable used in legacy expression translation.
        /// </summary>
        public string LegacyTimeTrueVariable { get; private set; }
    }

    /// <summary>
    /// ViewModel Class representing a single entry in the TimeTrueType
    /// combobox.
    /// </summary>
    internal class TimeTrueTypeViewModel
    {
        /// <summary>
        /// Gets or sets the user friendly string to display in the combobox,
        /// as specified in Resources.resx file.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets corresponding TimeTrueType integer.
        /// </summary>
        public int TypeValue { get; set; }
    }
}
