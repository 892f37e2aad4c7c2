namespace OSIsoft.AF.Analysis.AnalysisRule
{
  using OSIsoft.AF;
  using OSIsoft.AF.Asset;
  using OSIsoft.AF.Time;
  using OSIsoft.AN;
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.ComponentModel;
  using System.Globalization;
  using System.Linq;
  using System.Text;
  using System.Windows.Data;
  using System.Windows.Input;

  /// <summary>
  /// SQCPatternCollectionViewModel is a view model class to support the PatternCollection property editor. 
  /// </summary>
  internal class SQCPatternCollectionViewModel : ANNotifyPropertyChanged
  {
    #region [ Static ]

    /// <summary>
    /// System state shown in place of a value when an evaluation error leaves the first output
    /// null.
    /// </summary>
    private static readonly AFEnumerationValue CalcFailedStatus =
            AFEnumerationSet.GetBySystemStateCode(AFSystemStateCode.CalcFailed);

    #endregion

    /// <summary>
    /// The _effective target associated with the analysis that is under edit.
    /// </summary>
    private readonly AFElement _effectiveTarget;

    /// <summary>
    /// The _sqc pattern analysis rule.
    /// </summary>
    private AnalysisSQC _sqcAnalysisRule;

    /// <summary>
    /// Field to track whether the view should be in read-only mode 
    /// </summary>
    private bool _isReadOnly;

    /// <summary>
    /// The selected Pattern
    /// </summary>
    private SQCPatternViewModel _selectedPattern;

    /// <summary>
    /// The pattern test view models
    /// </summary>
    private ObservableCollection<SQCPatternViewModel> _sqcPatternViewModels;

    /// <summary>
    /// The output
    /// </summary>
    private string _executionTimeValue;

    /// <summary>
    /// The evaluation time
    /// </summary>
    private string _executionTime;

    /// <summary>
    /// The output at last trigger
    /// </summary>
    private string _lastTriggerTimeValue;

    /// <summary>
    /// The evaluation time last trigger
    /// </summary>
    private string _lastTriggerTime;

    /// <summary>
    /// The error text
    /// </summary>
    private string _errorText;

    /// <summary>
    /// The warning text
    /// </summary>
    private string _warningText;

    /// <summary>
    /// Unlike the string properties, the two error flags raise PropertyChanged on every set, even
    /// when the value does not change.
    /// </summary>
    private bool _isExecutionTimeValueInError;

    private bool _isLastTriggerTimeValueInError;

    /// <summary>
    /// Initializes a new instance of the <see cref="SQCPatternCollectionViewModel"/> class.
    /// </summary>
    /// <param name="effectiveTarget">The effective target on which analysis is hosted. Sets as null e.g. for an analysis
    /// that is being evaluated during INITIAL configuration or an analysis that is being edited from Analysis
    /// Service Manager</param>
    /// <param name="sqcAnalysisRule">The sqc analysis rule.</param>
    /// <param name="isReadOnly">Initial value of IsReadOnly property</param>
    /// <exception cref="System.ArgumentNullException"></exception>
    public SQCPatternCollectionViewModel(AFElement effectiveTarget, AnalysisSQC sqcAnalysisRule, bool isReadOnly)
    {
      if (sqcAnalysisRule == null)
      {
        throw new ArgumentNullException("sqcAnalysisRule");
      }

      _effectiveTarget = effectiveTarget;
      _sqcAnalysisRule = sqcAnalysisRule;
      _isReadOnly = isReadOnly;
      _sqcPatternViewModels = new ObservableCollection<SQCPatternViewModel>();
            
      var patternTests = sqcAnalysisRule.GetPatternTests();
      if(patternTests != null)
      {
        var allPatterns = patternTests.Select(t => t.Key).ToArray();

        foreach (var testName in allPatterns)
        {
          // Initialize patternViewModel with one of the pattern - Rule 1 for example based on the 'displayStrings' dictionary
          // Update the display name based off the appropriate key from resources
          var patternViewModel = new SQCPatternViewModel(testName, sqcAnalysisRule);
          // The display text comes from resource keys built from the test name. A test with no
          // matching key gets a null display name.
          patternViewModel.DisplayName = UIResources.ResourceManager.GetString("N_SQCPattern_" + testName + "_DisplayName");
          patternViewModel.DisplayNameTooltip = UIResources.ResourceManager.GetString("N_SQCPattern_" + testName + "_DisplayNameTooltip");
          // Checking, unchecking or editing a test saves the settings and clears stale results
          // through this handler.
          patternViewModel.EnabledPatternPropertyChanged += this.PatternViewModel_EnabledPatternPropertyChanged;

          // and add to the list of _sqcPatternViewModels
          _sqcPatternViewModels.Add(patternViewModel);
        }
      }
      
      // Runs before the collection property and commands are set. It only touches the backing
      // list, which exists by this point.
      ClearEvaluationValues();
      
      // The public collection and the private list are the same instance, so moves through the
      // property also reorder the list that evaluation walks.
      SQCPatternCollViewModel = _sqcPatternViewModels;

      // Both values are already empty after ClearEvaluationValues, so these sets raise no change
      // notices.
      LastTriggerTimeValue = string.Empty;
      ExecutionTimeValue = string.Empty;

      // commands
      MoveSelectedPatternUpCommand =
                new ANCommand("Move Up", unused => MoveSelectedPatternUp(SelectedPattern), unused => CanMoveSelectedPatternUp(SelectedPattern),
                    this, "SelectedPattern", "IsReadOnly");

      MoveSelectedPatternDownCommand =
          new ANCommand("Move Down", unused => MoveSelectedPatternDown(SelectedPattern), unused => CanMoveSelectedPatternDown(SelectedPattern),
              this, "SelectedPattern", "IsReadOnly");
    }

    /// <summary>
    /// Gets or sets the sqc view model.
    /// </summary>
    /// <value>
    /// The sqc view model.
    /// </value>
    public ObservableCollection<SQCPatternViewModel> SQCPatternCollViewModel { get; set; }

    /// <summary>
    /// Gets a value indicating whether multiple patterns are checked
    /// </summary>
    /// <value>
    ///   <c>true</c> if multiple patterns checked; otherwise, <c>false</c>.
    /// </value>
    public bool AreMultiplePatternsChecked
    {
      get
      {
        // only one can be checked - so if we get more it means more than one is checked
        return SQCPatternCollViewModel.Where(vm => vm.IsChecked).Count() > 1;
      }
    }

    /// <summary>
    /// Gets the move selected condition up command.
    /// </summary>
    /// <value>
    /// The move selected condition up command.
    /// </value>
    public ICommand MoveSelectedPatternUpCommand { get; private set; }

    /// <summary>
    /// Gets the move selected condition down command.
    /// </summary>
    /// <value>
    /// The move selected condition down command.
    /// </value>
    public ICommand MoveSelectedPatternDownCommand { get; private set; }

    /// <summary>
    /// Get/set whether the view should be in read-only mode
    /// </summary>
    public bool IsReadOnly
    {
      get
      {
        return _isReadOnly;
      }

      set
      {
        if (_isReadOnly != value)
        {
          _isReadOnly = value;
          OnPropertyChanged("IsReadOnly");
        }
      }
    }

    /// <summary>
    /// Gets the sqc analysis rule.
    /// </summary>
    /// <value>
    /// The sqc analysis rule.
    /// </value>
    public AnalysisSQC SQCAnalysisRule
    {
      get
      {
        return _sqcAnalysisRule;
      }
    }

    /// <summary>
    /// Gets or sets the selected pattern.
    /// </summary>
    /// <value>
    /// The selected pattern.
    /// </value>
    public SQCPatternViewModel SelectedPattern
    {
      get
      {
        return _selectedPattern;
      }

      set
      {
        if (!object.ReferenceEquals(_selectedPattern, value))
        {
          _selectedPattern = value;
          OnPropertyChanged("SelectedPattern");
        }
      }
    }

    /// <summary>
    /// Gets or sets the evaluation result.
    /// </summary>
    /// <value>
    /// The evaluation result.
    /// </value>
    public string ExecutionTimeValue
    {
      get
      {
        return _executionTimeValue;
      }

      set
      {
        if (_executionTimeValue != value)
        {
          _executionTimeValue = value;
          OnPropertyChanged("ExecutionTimeValue");
        }
      }
    }

    /// <summary>
    /// Gets or sets the evaluation time.
    /// </summary>
    /// <value>
    /// The evaluation time.
    /// </value>
    public string ExecutionTime
    {
      get
      {
        return _executionTime;
      }

      set
      {
        if (_executionTime != value)
        {
          _executionTime = value;
          OnPropertyChanged("ExecutionTime");
          // ShowOutputPanel depends on the execution time, the error text and the warning text.
          // Each setter raises it so the panel visibility stays current.
          OnPropertyChanged("IsOverallOutputEvalTimeSet");
          OnPropertyChanged("ShowOutputPanel");
        }
      }
    }

    /// <summary>
    /// Gets or sets the value last TriggerTime
    /// </summary>
    /// <value>
    /// The evaluation result last TriggerTime
    /// </value>
    public string LastTriggerTimeValue
    {
      get
      {
        return _lastTriggerTimeValue;
      }

      set
      {
        if (_lastTriggerTimeValue != value)
        {
          _lastTriggerTimeValue = value;
          OnPropertyChanged("LastTriggerTimeValue");
        }
      }
    }

    /// <summary>
    /// Gets or sets the evaluation time lastTriggerTime
    /// </summary>
    /// <value>
    /// The evaluation time lastTriggerTime
    /// </value>
    public string LastTriggerTime
    {
      get
      {
        return _lastTriggerTime;
      }

      set
      {
        if (_lastTriggerTime != value)
        {
          _lastTriggerTime = value;
          OnPropertyChanged("LastTriggerTime");
          OnPropertyChanged("IsOverallOutputEvalTimeSet");
          OnPropertyChanged("ShowOutputPanel");
        }
      }
    }

    /// <summary>
    /// Gets or sets the error text.
    /// </summary>
    /// <value>
    /// The error text.
    /// </value>
    public string ErrorText
    {
      get
      {
        return _errorText;
      }

      set
      {
        if (_errorText != value)
        {
          _errorText = value;
          OnPropertyChanged("ErrorText");
          OnPropertyChanged("IsErrorTextSet");
          OnPropertyChanged("ShowOutputPanel");
        }
      }
    }

    /// <summary>
    /// Gets or sets the warning text.
    /// </summary>
    /// <value>
    /// The warning text.
    /// </value>
    public string WarningText
    {
      get
      {
        return _warningText;
      }

      set
      {
        if (_warningText != value)
        {
          _warningText = value;
          OnPropertyChanged("WarningText");
          OnPropertyChanged("IsWarningTextSet");
          OnPropertyChanged("ShowOutputPanel");
        }
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is error text set.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is error text set; otherwise, <c>false</c>.
    /// </value>
    public bool IsErrorTextSet
    {
      get
      {
        return !string.IsNullOrEmpty(ErrorText);
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is warning text set.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is warning text set; otherwise, <c>false</c>.
    /// </value>
    public bool IsWarningTextSet
    {
      get
      {
        return !string.IsNullOrEmpty(WarningText);
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is overall output Evaluation time set.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is overall output Evaluation time set; otherwise, <c>false</c>.
    /// </value>
    public bool IsOverallOutputEvalTimeSet
    {
      get
      {
        return !string.IsNullOrEmpty(ExecutionTime);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is error text set.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is error text set; otherwise, <c>false</c>.
    /// </value>
    public bool IsExecutionTimeValueInError
    {
      get
      {
        return _isExecutionTimeValueInError;
      }

      set
      {
        _isExecutionTimeValueInError = value;
        OnPropertyChanged("IsExecutionTimeValueInError");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is last trigger time value in error.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is last trigger time value in error; otherwise, <c>false</c>.
    /// </value>
    public bool IsLastTriggerTimeValueInError
    {
      get
      {
        return _isLastTriggerTimeValueInError;
      }

      set
      {
        _isLastTriggerTimeValueInError = value;
        OnPropertyChanged("IsLastTriggerTimeValueInError");
      }
    }

    /// <summary>
    /// Gets a value indicating whether [show output panel].
    /// </summary>
    /// <value>
    /// <c>true</c> if [show output panel]; otherwise, <c>false</c>.
    /// </value>
    public bool ShowOutputPanel
    {
      get
      {
        // The panel shows when there is an error, a warning or an overall evaluation time. The
        // last trigger time alone does not show it.
        return IsErrorTextSet || IsWarningTextSet || IsOverallOutputEvalTimeSet;
      }
    }

    /// <summary>
    /// Clears the evaluation values on output displayed in view model.
    /// </summary>
    public void ClearEvaluationValues()
    {
      // Warning and error text are set only when non-empty, so a null value stays null and raises
      // no change notice.
      if (WarningText != null && WarningText.Length > 0)
      {
        WarningText = string.Empty;
      }

      if (ErrorText != null && ErrorText.Length > 0)
      {
        ErrorText = string.Empty;
      }

      this.ExecutionTimeValue = string.Empty;
      this.ExecutionTime = string.Empty;
      this.LastTriggerTimeValue = string.Empty;
      this.LastTriggerTime = string.Empty;

      this.IsExecutionTimeValueInError = false;
      this.IsLastTriggerTimeValueInError = false;

      // Per-test results are cleared as well as the totals, so no row keeps a value from an
      // earlier run.
      foreach (SQCPatternViewModel po in _sqcPatternViewModels)
      {
        po.Value = string.Empty;
        po.ValueAtLastTrigger = string.Empty;
        po.IsValueInError = false;
        po.IsValueAtLastTriggerInError = false;
      }
    }

    /// <summary>
    /// Computes the pattern test output status for selected pattern.
    /// </summary>
    /// <param name="analysisRule">The analysis rule.</param>
    public void Evaluate(AFAnalysisRule analysisRule)
    {
      // The time is taken once, so the current-time run, the previous execution time lookup and
      // the Normal fallback all use the same instant.
      AFTime time = AFTime.Now;
      try
      {
        // Results from an earlier evaluation are cleared first. The checks below read
        // ExecutionTimeValue and LastTriggerTimeValue as empty to mean no failure has been found
        // yet.
        this.ClearEvaluationValues();
        
        // if no pattern is checked
        if (!_sqcPatternViewModels.Any(fvm => fvm.IsChecked))
        {
          this.ErrorText = UIResources.N_NoPatternTestsSelected;
          return;
        }

        StringBuilder trappedErrorText = new StringBuilder();
        StringBuilder trappedWarningText = new StringBuilder();

        // Get configuration from effective target
        AFAnalysisRuleConfiguration configuration;
        // With no effective target, as in initial setup or an edit outside an element, the rule's
        // default configuration is used.
        if (_effectiveTarget != null)
        {
          configuration = analysisRule.GetConfiguration(_effectiveTarget);
        }
        else
        {
          // We will load the default configuration on the analysis.
          configuration = analysisRule.GetConfiguration();
        }

        // Refreshes the default collection view so the bound grid shows the current check states
        // before the results are filled in.
        CollectionViewSource.GetDefaultView(this.SQCPatternCollViewModel).Refresh();

        if (configuration != null && configuration.IsValid)
        {
          // The first and second RunAtTime calls share this one state; a reset between them
          // empties its buffer before the trigger-time run.
          AFAnalysisRuleState state = new AFAnalysisRuleState(configuration);

          // calculate previous execution time
          AFTime previousExecutionTime = TimeRuleHelper.GetPreviousExecutionTime(TimeRuleHelper.GetTimeRule(analysisRule), time, TimeRuleRetrievalMode.AtOrBefore, configuration);

          // Run analysis done in below 2 calls below for two purposes:
          // a) to get the error text if any
          // b) to get the overall evaluation result and evalutation time and last trigger evaluation time and results.
          // we need to use effective target from configuration to evaluate analysis
          // otherwise we will not be able to get the expected results
          RunAtTime(analysisRule, time, state, ANTimeContext.ExecutionTime);

          // An evaluation error from the current-time run goes first in the error text, with no
          // leading new line.
          if (state.EvaluationError != null)
          {
            trappedErrorText.Append(string.Format("{0}", state.EvaluationError.Message));
          }

          // ATTENTION: we have to 'reset' here, since we need to recompute buffer since we might have the timestamps condensed
          // by the prior #RunAtTime call (i.e. test values for both Rule1&2 computed at current time).  By resetting, the state buffer will be 'empty', 
          // and the subsequent #RunAtTime call that computes Run 2 sets its time context to be the ANTimeContext.TriggerTimeLevel1.  
          (analysisRule as AnalysisSQC).Reset(state, true);
          
          // Calculate the overall status and evaluation time and last trigger result evaluation time at last trigger time.
          RunAtTime(analysisRule, previousExecutionTime, state, ANTimeContext.TriggerTime);

          // The second run can report the same evaluation error as the first; the error is
          // appended only when its message is not already in the text, so a repeated message shows
          // once.
          if (state.EvaluationError != null && !trappedErrorText.ToString().Contains(state.EvaluationError.Message))
          {
            trappedErrorText.Append(string.Format("{0}{1}", Environment.NewLine, state.EvaluationError.Message));
          }

          if (configuration.HasExceptions)
          {
            // Configuration exceptions are reported after both runs, so their text follows any
            // evaluation error messages.
            foreach (AFAnalysisException exception in configuration.ConfigurationExceptions)
            {
              string exceptionDescription = analysisRule.GetLocalizedError(
                  CultureInfo.CurrentUICulture, exception.ErrorCode, exception.IsSdkError, exception.ErrorStringArg.ToArray());

              // When an evaluation error is already in the text, an Error-severity configuration
              // exception is joined to it with a space instead of a new line.
              if (state.EvaluationError != null && exception.Severity == AFAnalysisErrorSeverity.Error)
              {
                trappedErrorText.Append(string.Format(CultureInfo.CurrentUICulture, " {0}", exceptionDescription));
              }
              else if (exception.Severity == AFAnalysisErrorSeverity.Error)
              {
                trappedErrorText.Append(string.Format(CultureInfo.CurrentUICulture, "{0}{1}", Environment.NewLine, exceptionDescription));
              }
              else
              {
                trappedWarningText.Append(string.Format(CultureInfo.CurrentUICulture, "{0}{1}", Environment.NewLine, exceptionDescription));
              }
            }
          }

          // If the run at the current time produced no value and nothing went into the error text,
          // no checked test failed, so the overall result is shown as Patterns.Normal at the time
          // taken at the start of this call.
          if (string.IsNullOrEmpty(this.ExecutionTimeValue) && string.IsNullOrEmpty(trappedErrorText.ToString()))
          {            
            this.ExecutionTime = time.ToString();
            this.ExecutionTimeValue = Patterns.Normal;
          }

          // Same rule for the last trigger time: when no checked test failed there and no error
          // was trapped, show Patterns.Normal at the previous execution time.
          if (string.IsNullOrEmpty(this.LastTriggerTimeValue) && string.IsNullOrEmpty(trappedErrorText.ToString()))
          {            
            this.LastTriggerTime = previousExecutionTime.ToString();
            this.LastTriggerTimeValue = Patterns.Normal;
          }
        }
        else
        {
          foreach (AFAnalysisException exception in configuration.ConfigurationExceptions)
          {
            string exceptionDescription = analysisRule.GetLocalizedError(
                CultureInfo.CurrentUICulture, exception.ErrorCode, exception.IsSdkError, exception.ErrorStringArg.ToArray());

            // On an invalid configuration, Info-severity exceptions are shown as errors along with
            // Error severity. Every other severity goes to the warning text.
            if (exception.Severity == AFAnalysisErrorSeverity.Information ||
                exception.Severity == AFAnalysisErrorSeverity.Error)
            {
              trappedErrorText.Append(string.Format(CultureInfo.CurrentUICulture, "{0}{1}", Environment.NewLine, exceptionDescription));
            }
            else
            {
              trappedWarningText.Append(string.Format(CultureInfo.CurrentUICulture, "{0}{1}", Environment.NewLine, exceptionDescription));
            }
          }
        }

        // Each appended part starts with a new line or a space; SetErrorandWarningText trims the
        // whole text, so no blank first line is shown.
        this.SetErrorandWarningText(trappedErrorText.ToString(), trappedWarningText.ToString());
      }
      catch (Exception exception)
      {
        // Any exception while evaluating, including one from the rule itself, ends up as the only
        // error text. Anything already trapped is not shown.
        this.ErrorText = exception.Message;
      }
    }
    
    /// <summary>
    /// Runs the analysis rule using the effective target and sets the test results for the pattern tests in the analysis rule.
    /// </summary>
    /// <param name="analysisRule">The analysis rule to be evaluated.</param>
    /// <param name="exectime">The evaluation time.</param>
    /// <param name="state">The analysis rule state.</param>
    /// <param name="timeContext">The time context.</param>
    private void RunAtTime(AFAnalysisRule analysisRule, AFTime exectime, AFAnalysisRuleState state, ANTimeContext timeContext)
    {
      // Inputs must be loaded for this time before Run, because the rule reads them from the
      // state.
      state.SetExecutionTimeAndPopulateInputs(exectime);
      analysisRule.Run(state);

      // Holds one result per test name; true means the pattern test failed. A null value leaves
      // the rows unchanged.
      IDictionary<string, bool> output = (analysisRule as AnalysisSQC).FullPatternTestResults;

      foreach (SQCPatternViewModel item in this._sqcPatternViewModels)
      {
        // set the evaluation results in each test results datagrid row
        if (item.IsChecked)
        {
          if (timeContext == ANTimeContext.ExecutionTime)
          {
            if (state.EvaluationError != null)
            {
              this.SetEvaluationErrorValues(state, item, timeContext);
            }
            else if (output != null)
            {
              // Indexing by TestName expects every checked test to have an entry in the results; a
              // missing key throws, and Evaluate reports the message as error text.
              item.Value = output[item.TestName] ? UIResources.N_SQCPatternTest_Failure : UIResources.N_SQCPatternTest_Success;

              // get the first pattern test result whichever is in failure state at overall execution time and also without any errors
              if (string.IsNullOrEmpty(this.ExecutionTimeValue) && string.IsNullOrEmpty(this.ExecutionTime) && output[item.TestName])
              {
                // Only the first failing checked test in list order sets the overall value. The
                // order of the list decides which test name is shown.
                this.ExecutionTimeValue = item.TestName;
                // The state's execution time is used, not the time passed in.
                this.ExecutionTime = state.ExecutionTime.ToString();
              }
            }
          }
          else if (timeContext == ANTimeContext.TriggerTime)
          {
            if (state.EvaluationError != null)
            {
              this.SetEvaluationErrorValues(state, item, timeContext);
            }
            else if (output != null)
            {
              item.ValueAtLastTrigger = output[item.TestName] ? UIResources.N_SQCPatternTest_Failure : UIResources.N_SQCPatternTest_Success;
              
              // get the first pattern test result whichever is in failure state at last trigger time and also without any errors
              if (string.IsNullOrEmpty(this.LastTriggerTimeValue) && string.IsNullOrEmpty(this.LastTriggerTime) && output[item.TestName])
              {
                // Same first-failure rule as the current-time run, but for the last trigger
                // columns.
                this.LastTriggerTimeValue = item.TestName;
                this.LastTriggerTime = state.ExecutionTime.ToString();
              }
            }
          }
        }
        else
        {
          // Unchecked rows have their current-time value cleared on both runs. Their last trigger
          // value is not set here.
          item.Value = string.Empty;
        }
      }
    }

    /// <summary>
    /// Sets the error and warning text.
    /// </summary>
    /// <param name="errorText">The error text.</param>
    /// <param name="warningText">The warning text.</param>
    private void SetErrorandWarningText(string errorText, string warningText)
    {
      if (!string.IsNullOrEmpty(errorText))
      {
        this.ErrorText = errorText.Trim();
      }

      if (!string.IsNullOrEmpty(warningText))
      {
        this.WarningText = warningText.Trim();
      }
    }

    /// <summary>
    /// Sets the evaluation error values.
    /// </summary>
    /// <param name="state">The state.</param>
    /// <param name="testItem">The test item.</param>
    /// <param name="timeContext">The time context.</param>
    private void SetEvaluationErrorValues(AFAnalysisRuleState state, SQCPatternViewModel testItem, ANTimeContext timeContext)
    {
      // Error text output to the text block will always be at the overall analysis level across different outputs
      // so just get the evaluation status of first output item in state outputs at all execution and last trigger time
      if (timeContext == ANTimeContext.ExecutionTime)
      {
        testItem.IsValueInError = true;
        this.IsExecutionTimeValueInError = true;
        // The first output of the state stands for the whole analysis. When it is null, the
        // CalcFailed system state text is shown instead.
        testItem.Value = state.Outputs[0]?.ToString() ?? CalcFailedStatus.ToString();
        // Once this is set, the Normal fallback in Evaluate does not run for the current time,
        // because the value is no longer empty.
        this.ExecutionTimeValue = state.Outputs[0]?.ToString() ?? CalcFailedStatus.ToString();
        this.ExecutionTime = state.ExecutionTime.ToString();
      }
      else if (timeContext == ANTimeContext.TriggerTime)
      {
        testItem.IsValueAtLastTriggerInError = true;
        this.IsLastTriggerTimeValueInError = true;
        // Same output-or-CalcFailed rule as the current-time branch, for the last trigger columns.
        testItem.ValueAtLastTrigger = state.Outputs[0]?.ToString() ?? CalcFailedStatus.ToString();
        this.LastTriggerTimeValue = state.Outputs[0]?.ToString() ?? CalcFailedStatus.ToString();
        this.LastTriggerTime = state.ExecutionTime.ToString();
      }
    }

    /// <summary>
    /// Handles the EnabledPatternPropertyChanged event of the patternViewModel control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void PatternViewModel_EnabledPatternPropertyChanged(object sender, EventArgs e)
    {
      // Settings are saved before the results are cleared, so the rule always holds the current
      // checked state.
      this.UpdatePatternTestsInSettings();
      this.ClearEvaluationValues();
      // The checked count may have changed; this notice makes bindings read the property again.
      this.OnPropertyChanged("AreMultiplePatternsChecked");
    }

    #region [ MoveConditionUp/Down ]

    /// <summary>
    /// Determines whether this configuration pattern can be moved.
    /// </summary>
    /// <param name="pattern">Configuration pattern associated with the SQCPattern UI element.</param>
    /// <returns>True if configuration pattern can be moved.</returns>
    private bool IsMovablePattern(SQCPatternViewModel pattern)
    {
      return (!this.IsReadOnly) && (pattern != null);
    }

    /// <summary>
    /// Determines whether selected SQCPattern configuration can be moved up.
    /// </summary>
    /// <param name="pattern">Configuration pattern associated with the SQCPattern UI element.</param>
    /// <returns>True if configuration pattern can be moved.</returns>
    private bool CanMoveSelectedPatternUp(SQCPatternViewModel pattern)
    {
      if (!this.IsMovablePattern(pattern))
      {
        return false;
      }

      int index = this.SQCPatternCollViewModel.IndexOf(pattern);

      // subtract '1' from the 0-based index to compute the 'up' index
      int searchedIndex = index - 1;
      // Moving up needs a row above the selected one; index 0 gives -1 and the command is
      // disabled.
      return (searchedIndex >= 0) && this.IsMovablePattern(this.SQCPatternCollViewModel[searchedIndex]);
    }

    /// <summary>
    /// Move selected SQCPattern configuration up.
    /// </summary>
    /// <param name="pattern">Condition configuration associated with the SQCPattern UI element.</param>
    private void MoveSelectedPatternUp(SQCPatternViewModel pattern)
    {
      if (pattern is null)
      {
        return;
      }

      int index = this.SQCPatternCollViewModel.IndexOf(pattern);

      if (index < 0)
      {
        return;
      }

      // Swapping the neighbour instead of the selected item keeps the selected object in the list,
      // so the selection binding still points to it.
      var childPattern = this.SQCPatternCollViewModel[index - 1];
      this.SQCPatternCollViewModel.RemoveAt(index - 1);
      this.SQCPatternCollViewModel.Insert(index, childPattern);

      // Raised again so that the CanExecute state of the move commands, which listen to
      // SelectedPattern, is checked at the new position.
      this.OnPropertyChanged("SelectedPattern");

      // update all the tests
      this.UpdatePatternTestsInSettings();
    }

    /// <summary>
    /// Determines whether selected SQCContext configuration can be moved down.
    /// </summary>
    /// <param name="pattern">Configuration pattern associated with the SQCContext UI element.</param>
    /// <returns>True if configuration context can be moved.</returns>
    private bool CanMoveSelectedPatternDown(SQCPatternViewModel pattern)
    {
      if (!this.IsMovablePattern(pattern))
      {
        return false;
      }

      int index = this.SQCPatternCollViewModel.IndexOf(pattern);

      // add '1' component to compute searched index
      int searchedIndex = index + 1;

      // Checking searchedIndex > 0 also covers a pattern not in the list: IndexOf gives -1, so
      // searchedIndex is 0 and the move is refused.
      return (searchedIndex > 0) && (this.SQCPatternCollViewModel.Count > searchedIndex)
          && this.IsMovablePattern(this.SQCPatternCollViewModel[searchedIndex]);
    }

    /// <summary>
    /// Move selected SQCContext configuration down.
    /// </summary>
    /// <param name="pattern">Configuration pattern associated with the SQCContext UI element.</param>
    private void MoveSelectedPatternDown(SQCPatternViewModel pattern)
    {
      if (pattern is null)
      {
        return;
      }

      int index = this.SQCPatternCollViewModel.IndexOf(pattern);

      if (index < 0)
      {
        return;
      }

      // Takes the row below and puts it at the selected index, which moves the selected row down
      // by one. Example: selected at 2 of 5, row 3 moves to 2 and the selection ends at 3.
      var childPattern = this.SQCPatternCollViewModel[index + 1];
      this.SQCPatternCollViewModel.RemoveAt(index + 1);
      this.SQCPatternCollViewModel.Insert(index, childPattern);
      this.OnPropertyChanged("SelectedPattern");

      // update all the tests
      this.UpdatePatternTestsInSettings();
    }

    #endregion

    /// <summary>
    /// Updates the pattern tests in settings of AnalysisSQC.
    /// </summary>
    private void UpdatePatternTestsInSettings()
    {
      // The settings are rebuilt from scratch in the current list order, so this order is the
      // order the rule keeps.
      PatternTests tests = new PatternTests();
      foreach(SQCPatternViewModel vm in this.SQCPatternCollViewModel)
      {
        // create a new test object for the specified name
        PatternTest pt = PatternTests.GetPatternTestInstance(vm.TestName);

        // A test name with no known instance is left out of the saved set.
        if (pt != null)
        { 
          // update its settings based on textinput fields
          if (vm.IsChecked)
          {
            // Text that fails to parse as a whole number leaves the instance's X unchanged.
            // Example: "5a" keeps the existing X, while "7" sets X to 7.
            int xtex;
            if (Int32.TryParse(vm.XTestValue, out xtex))
              pt.X = xtex;

            int ytex;
            if (Int32.TryParse(vm.YTestValue, out ytex))
              pt.Y = ytex;

            PatternTest.SideOfCenterLine side;
            // The side is parsed from the non-localised text, so enum parsing works whatever the
            // UI language is.
            if (Enum.TryParse(vm.SelectedAboveOrBelowItemNonLocalised, out side))
              pt.Side = side;

            pt.IsEnabled = true;
          }
          else
          {
            // Unchecked tests are still saved, disabled, so their place in the order is kept.
            pt.IsEnabled = false;
          }

          // finally, add the pattern test to the collection
          tests.Add(vm.TestName, pt);
        }
      }

      // Replaces the rule's whole set of pattern tests with this one.
      _sqcAnalysisRule.SetPatternTests(tests);

      // refresh the collection regarding single checked patterns
      CollectionViewSource.GetDefaultView(this.SQCPatternCollViewModel).Refresh();
    }
  }
}
