namespace OSIsoft.AF.Analysis
{
    #region SQCPatternViewModel

    /// <summary>
    /// Represents a SQCPattern ViewModel
    /// </summary>
    /// <remarks>Do not remove/ modify the signatures of the events, constructors or methods</remarks>
    internal class SQCPatternViewModel : System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.IDataErrorInfo
    {
        #region Variables

        /// <summary>
        /// These hold the live and last-trigger values for display; only X, Y, side and enabled
        /// state are stored in the rule.
        /// </summary>
        private string _value;
        private string _valueAtLastTrigger;
        private string _selectedAboveOrBelowItem;
        /// <summary>
        /// The raw text last entered for X or Y; null means the rule's stored value is used.
        /// </summary>
        private string _xtestValue;
        private string _ytestValue;
        private string _errorString;
        private bool _isErrorStringSet;
        private bool _isValueInError;
        private bool _isValueAtLastTriggerInError;
        private AnalysisRule.AnalysisSQC _sqcAnalysisRule;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SQCPatternViewModel"/> class.
        /// </summary>
        /// <param name="testName">name of the test</param>
        /// <param name="analysisRule">Analysis setting while being configured</param>
        /// <exception cref="System.ArgumentNullException">Thrown if parameter value is invalid or null</exception>
        /// <remarks>Do not remove/ modify the signatures of the constructors or methods</remarks>
        public SQCPatternViewModel(string testName, AnalysisRule.AnalysisSQC analysisRule)
        {
            if (analysisRule == null)
            {
                throw new System.ArgumentNullException("analysisRule");
            }

            this.TestName = testName;
            this._sqcAnalysisRule = analysisRule;
            // Every construction replaces this shared static list with a fresh one, so all
            // instances and the static AboveOrBelowList read whichever list the latest constructor
            // built.
            SQCPatternViewModel.AboveOrBelow = new System.Collections.ObjectModel.ObservableCollection<System.Tuple<string, string>>();
            SQCPatternViewModel.AboveOrBelow.Add(new System.Tuple<string, string>(AnalysisRule.PatternTest.SideOfCenterLine.Both.ToString(), UIResources.N_SQCPatternLimit_Both));
            SQCPatternViewModel.AboveOrBelow.Add(new System.Tuple<string, string>(AnalysisRule.PatternTest.SideOfCenterLine.Above.ToString(), UIResources.N_SQCPatternLimit_Above));
            SQCPatternViewModel.AboveOrBelow.Add(new System.Tuple<string, string>(AnalysisRule.PatternTest.SideOfCenterLine.Below.ToString(), UIResources.N_SQCPatternLimit_Below));
        }

        #region Events

        /// <summary>
        /// Raises the PropertyChanged event
        /// </summary>
        /// <remarks>Do not modify the signature of the event</remarks>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the SelectedPatternPropertyChanged event
        /// </summary>
        /// <remarks>Do not modify the signature of the event</remarks>
        public event System.EventHandler SelectedPatternPropertyChanged;

        /// <summary>
        /// Raises the EnabledPatternPropertyChanged event
        /// </summary>
        /// <remarks>Do not modify the signature of the event</remarks>
        public event System.EventHandler EnabledPatternPropertyChanged;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the list of available options - above or below a given trend
        /// </summary>
        /// <remarks>Do not modify the signature of the property</remarks>
        public static System.Collections.ObjectModel.ObservableCollection<System.Tuple<string, string>> AboveOrBelow
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the list of available options in the localized string format
        /// </summary>
        /// <remarks>Do not modify the signature of the property</remarks>
        public static System.Collections.Generic.IList<string> AboveOrBelowList
        {
            get
            {
                // A new list is built on each read, holding the localised labels in the order
                // Both, Above, Below.
                return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(AboveOrBelow, itm => itm.Item2));
            }
        }

        /// <summary>
        /// Gets a value indicating whether to show above/ below combo range
        /// </summary>
        public bool ShowAboveOrBelow
        {
            get
            {
                // The side combo is hidden for Mixture, Trend and Stratification; ShowNA is its
                // inverse.
                if (this.TestName.Equals(OSIsoft.AF.Analysis.AnalysisRule.Patterns.Mixture) || this.TestName.Equals(OSIsoft.AF.Analysis.AnalysisRule.Patterns.Trend) || this.TestName.Equals(OSIsoft.AF.Analysis.AnalysisRule.Patterns.Stratification))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to show NA front and center
        /// </summary>
        public bool ShowNA
        {
            get
            {
                return !this.ShowAboveOrBelow;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the pattern is trend or not
        /// </summary>
        public bool IsNotTrend
        {
            get
            {
                if (this.TestName.Equals("Trend"))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the presently selected above/ below combination
        /// </summary>
        public string SelectedAboveOrBelowItem
        {
            get
            {
                // The rule's side is matched by enum name to the localised label shown in the
                // combo.
                return System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(SQCPatternViewModel.AboveOrBelow, itm => itm.Item1 == this._sqcAnalysisRule.GetSideForPattern(this.TestName).ToString())).Item2;
            }

            set
            {
                // The comparison is against the last label set here, not the getter, which always
                // reads the side stored in the rule.
                if (this._selectedAboveOrBelowItem != value)
                {
                    this._selectedAboveOrBelowItem = value;
                    // The localised label is mapped back to its enum name so the rule stores a
                    // language-independent value.
                    var KVP = System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.Where(SQCPatternViewModel.AboveOrBelow, itm => itm.Item2 == this._selectedAboveOrBelowItem));
                    string selected = KVP.Item1;

                    AnalysisRule.PatternTest.SideOfCenterLine chosenSelection;
                    this._sqcAnalysisRule.SetSideForPattern(
                        this.TestName,
                        System.Enum.TryParse(selected, out chosenSelection) ? chosenSelection : AnalysisRule.PatternTest.SideOfCenterLine.Both);

                    // Both pattern events fire before PropertyChanged, so listeners on them see
                    // the rule already updated.
                    this.OnEnabledPatternPropertyChanged();
                    this.OnSelectedPatternPropertyChanged();
                    this.OnPropertyChanged(nameof(this.SelectedAboveOrBelowItem));
                }
            }
        }

        /// <summary>
        /// Gets the presently selected above/ below combination in its non-localised form
        /// </summary>
        public string SelectedAboveOrBelowItemNonLocalised
        {
            get
            {
                return this._sqcAnalysisRule.GetSideForPattern(this.TestName).ToString();
            }
        }

        /// <summary>
        /// Gets or sets the test name of a selected pattern
        /// </summary>
        public string TestName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the display name of a selected pattern
        /// </summary>
        public string DisplayName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the pattern description as displayed on the UI
        /// </summary>
        public string DisplayNameTooltip
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the SQC rule
        /// </summary>
        public OSIsoft.AF.Analysis.AnalysisRule.AnalysisSQC SQCAnalysisRule
        {
            get { return this._sqcAnalysisRule; }
        }

        /// <summary>
        /// Gets or sets the value for X
        /// </summary>
        /// <remarks>The X needs to be less than Y</remarks>
        public string XTestValue
        {
            get
            {
                return this._sqcAnalysisRule.GetXForPattern(this.TestName).ToString();
            }

            set
            {
                if (this._xtestValue != value)
                {
                    // The text is cached before conversion. Convert.ToInt32 throws FormatException
                    // or OverflowException on bad text, yet the cached text stays and is what
                    // IsValid reads.
                    this._xtestValue = value;
                    this._sqcAnalysisRule.SetXForPattern(this.TestName, System.Convert.ToInt32(value));
                    this.OnEnabledPatternPropertyChanged();
                    this.OnSelectedPatternPropertyChanged();
                    this.OnPropertyChanged(nameof(this.XTestValue));
                    // Y is re-announced so the binding queries the indexer for Y as well, letting
                    // the X and Y message appear or clear on both fields after either changes.
                    this.OnPropertyChanged("YTestValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value for Y
        /// </summary>
        /// <remarks>The Y needs to be greater than X</remarks>
        public string YTestValue
        {
            get
            {
                return this._sqcAnalysisRule.GetYForPattern(this.TestName).ToString();
            }

            set
            {
                if (this._ytestValue != value)
                {
                    this._ytestValue = value;
                    this._sqcAnalysisRule.SetYForPattern(this.TestName, System.Convert.ToInt32(value));
                    this.OnEnabledPatternPropertyChanged();
                    this.OnSelectedPatternPropertyChanged();
                    this.OnPropertyChanged(nameof(this.YTestValue));
                    // X is re-announced so its validation is re-run against the new Y.
                    this.OnPropertyChanged(nameof(this.XTestValue));
                }
            }
        }

        /// <summary>
        /// Gets or sets the value for current analysis evaluation
        /// </summary>
        public string Value
        {
            get
            {
                return this._value;
            }

            set
            {
                if (this._value != value)
                {
                    this._value = value;
                    this.OnPropertyChanged(nameof(this.Value));
                }
            }
        }

        /// <summary>
        /// Gets or sets the value for last evaluation
        /// </summary>
        public string ValueAtLastTrigger
        {
            get
            {
                return this._valueAtLastTrigger;
            }

            set
            {
                if (this._valueAtLastTrigger != value)
                {
                    this._valueAtLastTrigger = value;
                    this.OnPropertyChanged(nameof(this.ValueAtLastTrigger));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the value is in error
        /// </summary>
        public bool IsValueInError
        {
            get
            {
                return this._isValueInError;
            }

            set
            {
                // There is no equality check, so every assignment raises PropertyChanged even when
                // the value is unchanged.
                this._isValueInError = value;
                this.OnPropertyChanged(nameof(this.IsValueInError));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the value is in error for the last evaluation
        /// </summary>
        public bool IsValueAtLastTriggerInError
        {
            get
            {
                return this._isValueAtLastTriggerInError;
            }

            set
            {
                this._isValueAtLastTriggerInError = value;
                this.OnPropertyChanged(nameof(this.IsValueAtLastTriggerInError));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a tets is to be performed at this subset
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return this._sqcAnalysisRule.IsPatternTestEnabled(this.TestName);
            }

            set
            {
                // The getter reads the rule, so nothing happens unless the enabled state actually
                // differs.
                if (this.IsChecked != value)
                {
                    this._sqcAnalysisRule.TogglePatternTest(this.TestName, value);
                    if (!value)
                    {
                        // The cached texts are cleared so validation falls back to the rule's
                        // values, and re-entering the same text after re-enabling is not skipped
                        // by the equality checks in the X and Y setters.
                        this._xtestValue = null;
                        this._ytestValue = null;
                    }

                    this.OnEnabledPatternPropertyChanged();
                    this.OnSelectedPatternPropertyChanged();
                    this.OnPropertyChanged(nameof(this.IsChecked));
                }
            }
        }

        /// <summary>
        /// Gets the corresponding error string
        /// </summary>
        string System.ComponentModel.IDataErrorInfo.Error
        {
            get
            {
                // The object-level error is always empty; errors are reported only per property
                // through the indexer.
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the error string is set
        /// </summary>
        public bool IsErrorStringSet
        {
            get
            {
                return this._isErrorStringSet;
            }

            private set
            {
                this._isErrorStringSet = value;
                this.OnPropertyChanged(nameof(this.IsErrorStringSet));
            }
        }

        /// <summary>
        /// Gets or sets the error string
        /// </summary>
        public string ErrorString
        {
            get
            {
                return this._errorString;
            }

            private set
            {
                this._errorString = value;
                // IsErrorStringSet is updated before ErrorString is announced, so a listener on
                // ErrorString sees both in step.
                if (!string.IsNullOrEmpty(this._errorString))
                {
                    this.IsErrorStringSet = true;
                }
                else
                {
                    this.IsErrorStringSet = false;
                }

                this.OnPropertyChanged(nameof(this.ErrorString));
            }
        }

        /// <summary>
        /// Gets the corresponding error string upon receiving any error
        /// </summary>
        /// <param name="propertyName">Property that threw the error</param>
        /// <returns>Corresponding error string</returns>
        string System.ComponentModel.IDataErrorInfo.this[string propertyName]
        {
            get
            {
                // This getter has a side effect: each query sets ErrorString and IsErrorStringSet.
                return this.IsValid(propertyName);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Raises the PropertyChanged event when a property has changed
        /// </summary>
        /// <param name="excep">property that has changed</param>
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string excep = null)
        {
            // With no argument, CallerMemberName supplies the calling member's name.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(excep));
            }
        }

        /// <summary>
        /// Raises SelectedPatternPropertyChanged event
        /// </summary>
        private void OnSelectedPatternPropertyChanged()
        {
            if (this.SelectedPatternPropertyChanged != null)
            {
                this.SelectedPatternPropertyChanged(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the EnabledPatternPropertyChanged event
        /// </summary>
        private void OnEnabledPatternPropertyChanged()
        {
            if (this.EnabledPatternPropertyChanged != null)
            {
                this.EnabledPatternPropertyChanged(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Validates the value of X and Y and sets the error string as needed
        /// </summary>
        /// <param name="propertyName">property that has thrown an error</param>
        /// <returns>Corresponding error string; if any</returns>
        private string IsValid(string propertyName)
        {
            // Reset first, so any query for another property clears a previously shown X greater
            // than Y message.
            this.ErrorString = string.Empty;
            if (propertyName == "XTestValue" || propertyName == "YTestValue")
            {
                // The Trend pattern is exempt from the X and Y comparison.
                if (this.IsNotTrend)
                {
                    int xValue;
                    // The cached raw text takes precedence over the rule's stored value; null
                    // falls back to the rule. Text that does not parse skips the check, so no
                    // message is set.
                    if (int.TryParse(this._xtestValue ?? this.XTestValue, out xValue))
                    {
                        int yValue;
                        if (int.TryParse(this._ytestValue ?? this.YTestValue, out yValue))
                        {
                            // The comparison is strict, so equal values pass. With X 5 and Y 3 the
                            // message is set; with X 3 and Y 3 or X 2 and Y 3 it stays empty.
                            if (xValue > yValue)
                            {
                                this.ErrorString = UIResources.SQCErrorMessageXIsGreaterThanY;
                            }
                        }
                    }
                }
            }

            return this.ErrorString;
        }

        #endregion
    }

    #endregion
}
