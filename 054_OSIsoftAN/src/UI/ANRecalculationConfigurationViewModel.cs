/*
 * Drives the dialog that backfills or recalculates one analysis over a chosen time range. The
 * constructor fixes the mode for event frame analyses and starts InitialLoad, which asks the
 * service for its version and then validates. Each later change of start time, end time or mode
 * repeats a local check and sends the range for asynchronous validation. Results come back through
 * the servant's WorkCompleted event, which builds the item view model and may adopt the returned
 * range. It then either enables queuing and stores the range for next time or shows an error, and
 * QueueAnalysisForRecalculation submits the job only while that state is enabled.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using OSIsoft.AF.Time;
using OSIsoft.AN.WCF;
using System.ComponentModel;
using System.ServiceModel.Security;
using System.Collections.Generic;
using OSIsoft.AN.Service;

namespace OSIsoft.AN.UI
{
    class ANRecalculationConfigurationViewModel : INotifyPropertyChanged
    {
        #region Constructor

        /// <summary>
        /// Returns the time range that should be used for backfilling or recalculating for the specified analysis.
        /// </summary>
        /// <param name="analysis">
        /// The IANAnalysisViewable for which the recalculation defaults are needed.
        /// </param>
        /// <param name="client">Reference to the wcf-client</param>
        public ANRecalculationConfigurationViewModel(IANAnalysisViewable analysis, IANClientToManagerWCFContract client)
        {
            if(analysis == null)
                throw new ArgumentNullException("analysis");

            Analysis = analysis;
            _recalculationServant = new ANRecalculationServant(client);
            // Subscribing before InitialLoad ensures that validation results, which arrive through
            // this event, are handled from the start.
            _recalculationServant.WorkCompleted += RecalculationServant_WorkCompleted;

            //Replace if EF rule
            if (analysis.AnalysisVerifier.HasEventFrameOutput)
            {
                _isefRule = true;
                // Event frame analyses start in Replace mode. This assignment goes through the
                // setter, so it also runs OnReplaceModeChanged and a range validation that uses
                // the default service version.
                ReplaceMode = RecalculationMode.Replace;
            }
            // InitialLoad is async void: the constructor returns before the version query
            // finishes, and the remaining setup runs when it completes.
            InitialLoad();
        }

        #endregion

        #region Fields

        private static readonly NLog.Logger _Logger = NLog.LogManager.GetCurrentClassLogger();
        private const int DefaultTrendResolution = 500;
        private IANAnalysisViewable _analysis;
        private bool _isError;
        private string _detailMessage;
        private string _infoMessage;
        /// <summary>
        /// Start and end begin from the range stored after the last successful validation, held in
        /// static properties shared across instances.
        /// </summary>
        private ValidatedTimeString _startTime = new ValidatedTimeString(ANBackFillTimeRange.PersistedStartTime);
        private ValidatedTimeString _endTime = new ValidatedTimeString(ANBackFillTimeRange.PersistedEndTime);
        private ANRecalculationItemViewModel _recalculationItemViewModel;
        /// <summary>
        /// Casting null picks the single-analysis constructor, which would otherwise be ambiguous
        /// with the sequence overload; the list starts empty.
        /// </summary>
        private ANOutputPIServersViewModel _outputPIServersViewModel = new ANOutputPIServersViewModel((IANAnalysisViewable)null);
        private bool _readyForRecalculation;
        private RecalculationMode _replaceMode;
        private bool _isefRule;
        private bool _recalculateDependent;
        private ANRecalculationServant _recalculationServant;
        /// <summary>
        /// Until the version query returns a value, every version gate treats the service as the
        /// newest one.
        /// </summary>
        private ANServiceVersion _serviceVersion = ANRecalculationServant.MaxServiceVersion; //default is the max version.
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the IANAnalysisViewable, containing all the analyses and templates to be made available for backfilling/recalculating.
        /// </summary>
        public IANAnalysisViewable Analysis
        {
            get
            {
                return _analysis;
            }
            set
            {
                _analysis = value;
                OnPropertyChanged("Analysis");
                // Title is derived from the analysis name, so it is announced as changed too.
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Gets or sets the start time of the time range, which needs to be backfilled/recalculated.
        /// </summary>
        public ValidatedTimeString StartTime
        {
            get { return _startTime; }
            set
            {
                // The value is stored through the internal setter and then validated; service
                // results use the internal setter alone so that they don't start another
                // validation.
                SetStartTimeInternal(value);
                OnTimeRangeChanged();
            }
        }

        /// <summary>
        /// Gets or sets the end time of the time range, which needs to be backfilled/recalculated.
        /// </summary>
        public ValidatedTimeString EndTime
        {
            get { return _endTime; }
            set
            {
                SetEndTimeInternal(value);
                OnTimeRangeChanged();
            }
        }

        /// <summary>
        /// Returns true if the analysis is an EF rule type.
        /// </summary>
        public bool IsEFRule
        {
            get { return _isefRule; }
        }

        /// <summary>
        /// Gets or sets the recalculation state.
        /// </summary>
        public RecalculationMode ReplaceMode
        {
            get { return _replaceMode; }
            set
            {
                if (!_replaceMode.Equals(value))
                {
                    _replaceMode = value;
                    // The mode change revalidates before the notifications. RecalculateDependent
                    // and CanRecalculateDependent depend on the mode, so they are announced too.
                    OnReplaceModeChanged();
                    OnPropertyChanged("ReplaceMode");
                    OnPropertyChanged("RecalculateDependent");
                    OnPropertyChanged("CanRecalculateDependent");
                }
            }
        }

        /// <summary>
        /// Returns true if the current mode is Replace, i.e. the end user can recalculate for existing/dependent analyses as well.
        /// </summary>
        public bool CanRecalculateDependent
        {
            get
            {
                // Requires both Replace mode and a service version of at least Analysis2018.
                return ReplaceMode == RecalculationMode.Replace && _serviceVersion >= ANServiceVersion.Analysis2018;
            }
        }

        /// <summary>
        /// Gets or sets if the end user wants to include the analyses dependent on the current one, for recalculation.
        /// </summary>
        public bool RecalculateDependent
        {
            get
            {
                // The stored choice is masked rather than cleared: if it was checked in Replace
                // mode, it reads false after switching to NoReplace and true again after switching
                // back.
                return _recalculateDependent && CanRecalculateDependent;
            }
            set
            {
                // While dependent recalculation is not possible, writes are ignored and no change
                // is raised.
                if (CanRecalculateDependent)
                {
                    _recalculateDependent = value;
                    OnPropertyChanged("RecalculateDependent");
                }
            }
        }

        /// <summary>
        /// Gets the tool tip for stack panel in case the recalculation mode is set to Replace and it is an EF analysis while the backend is a lesser version
        /// </summary>
        public string StackPanelToolTipWhenDisabledForEF
        {
            get
            {
                // Only event frame analyses get a tooltip, with text that depends on whether the
                // service is at least Analysis2016R2; other analyses get null.
                if (IsEFRule)
                {
                    if (_serviceVersion >= ANServiceVersion.Analysis2016R2)
                    {
                        return LocalizedResources.BackfillDeleteExistingEventFrames;
                    }
                    return LocalizedResources.BackfillDeleteExistingEventFramesFor2015Version;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets the value indicating whether or not there is an error.
        /// </summary>
        public bool IsError
        {
            get
            {
                return _isError;
            }
            set
            {
                if (_isError != value)
                {
                    _isError = value;
                    OnPropertyChanged("IsError");
                }
            }
        }

        /// <summary>
        /// Gets or sets the detail message.
        /// </summary>
        public string DetailMessage
        {
            get
            {
                return _detailMessage;
            }
            set
            {
                if (_detailMessage != value)
                {
                    _detailMessage = value;
                    OnPropertyChanged("DetailMessage");
                }
            }
        }

        /// <summary>
        /// Gets the information message
        /// </summary>
        public string InformationalMessage
        {
            get
            {
                return _infoMessage;
            }
            set
            {
                if (_infoMessage != value)
                {
                    _infoMessage = value;
                    OnPropertyChanged("InformationalMessage");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the specified time range can be queued for recalculation.
        /// </summary>
        public bool CanQueueAnalysesForRecalculation
        {
            get
            {
                // Cleared when each validation starts and set true again when a validation result
                // succeeds, so queuing waits for the service's answer.
                return _readyForRecalculation;
            }
            private set
            {
                if (_readyForRecalculation != value)
                {
                    _readyForRecalculation = value;
                    OnPropertyChanged("CanQueueAnalysesForRecalculation");
                }
            }
        }

        /// <summary>
        /// Gets or sets the ANAnalysis that is validated for recalculation.
        /// </summary>
        public ANRecalculationItemViewModel RecalculationItemViewModel
        {
            get { return _recalculationItemViewModel; }
            set
            {
                _recalculationItemViewModel = value;
                OnPropertyChanged("RecalculationItemViewModel");

                // Each new item, or null, rebuilds the list of PI servers the analysis writes to.
                UpdateOutputPIServersViewModel();
            }
        }

        public ANOutputPIServersViewModel OutputPIServersViewModel
        {
            get { return _outputPIServersViewModel; }
            internal set
            {
                _outputPIServersViewModel = value;
                OnPropertyChanged("OutputPIServersViewModel");
            }
        }

        public string Title { get { return string.Format(LocalizedResources.P_BackfillAnalysis, Analysis.Name); }}
        #endregion Properties

        #region Methods

        private async void InitialLoad()
        {
            // A result without a value keeps the default maximum version and clears the
            // informational message.
            var version = await _recalculationServant.GetVersionAsync();

            if (version.HasValue)
            {
                _serviceVersion = version.Value;
                // Scalar outputs on an Analysis2016R2 or newer service need no note, and those on
                // a service older than Analysis2014R2 get the gaps-not-supported note; versions in
                // between leave the message as it is.
                if (_analysis.AnalysisVerifier.HasScalarOutput && _serviceVersion >= ANServiceVersion.Analysis2016R2)
                {
                    InformationalMessage = null;
                }
                else
                {
                    if (_analysis.AnalysisVerifier.HasScalarOutput && _serviceVersion < ANServiceVersion.Analysis2014R2)
                    {
                        InformationalMessage = LocalizedResources.BackfillGapsNotSupported;
                    }
                }
            }
            else
            {
                InformationalMessage = null;
            }

            // Validation runs after the version is known so that the matching service call is
            // chosen.
            InitialValidation();
        }

        private void InitialValidation()
        {
            if (ReplaceMode.Equals(RecalculationMode.Replace))
            {
                SetDetail(string.Format(LocalizedResources.P_VerifyingForRecalculating, _analysis.Name));
            }
            else
            {
                SetDetail(string.Format(LocalizedResources.P_VerifyingForBackfilling, _analysis.Name));
            }

            // Services older than Analysis2015 are asked for the full recalculation set with
            // validation instead of a time-range validation.
            if (_serviceVersion < ANServiceVersion.Analysis2015)
            {
               _recalculationServant.GetRecalculationSetListWithValidationAsync(new List<IANAnalysisViewable>{_analysis});
            }
            else
                OnTimeRangeChanged();//validate
        }

        private void OnTimeRangeChanged(bool showNewTimeRangeMessage = false)
        {
            // Queuing is disabled first so that an earlier success cannot be used while this range
            // is unchecked or pending.
            CanQueueAnalysesForRecalculation = false;

            if (showNewTimeRangeMessage)
            {
                SetDetail(string.Format(LocalizedResources.P_VerifyingNewTimeRangeForBackfilling, _analysis.Name));
            }

            var validationResult = ValidateTimeRange();
            if (!validationResult.IsValid)
            {
                // Local errors stop here: nothing is sent to the service and queuing stays
                // disabled.
                SetError(validationResult.ErrorContent.ToString());
                return;
            }

            // Both times go to the service as UTC.
            var start = StartTime.DateTime.Value.ToUniversalTime();
            var end = EndTime.DateTime.Value.ToUniversalTime();

            // The mode is passed as a bool through Convert.ToBoolean, which yields true for any
            // nonzero underlying enum value. The answer arrives later through
            // RecalculationServant_WorkCompleted.
            _recalculationServant.ValidateTimeRangesAsync(new List<IANAnalysisViewable> {_analysis}, start, end, Convert.ToBoolean(ReplaceMode));
        }

        private void OnReplaceModeChanged()
        {
            // Only scalar-output analyses on a service older than Analysis2016R2 get special
            // handling; all others go straight to revalidation.
            if (_analysis.AnalysisVerifier.HasScalarOutput)
            {
                if (_serviceVersion >= ANServiceVersion.Analysis2016R2)
                {
                    InformationalMessage = null;
                }
                else
                {
                    if (ReplaceMode.Equals(RecalculationMode.Replace))
                    {
                        InformationalMessage = null;
                        // Replace is not offered for these services, so the error is shown and the
                        // method returns without validating the range.
                        SetError(LocalizedResources.RecalculateNotSupportedMode);
                        CanQueueAnalysesForRecalculation = false;
                        return;
                    }
                    else if (ReplaceMode.Equals(RecalculationMode.NoReplace))
                    {
                        CanQueueAnalysesForRecalculation = true;
                        IsError = false;

                        // Below Analysis2014R2 the gaps-not-supported note is shown as well, and
                        // the range is then revalidated below.
                        if (_serviceVersion < ANServiceVersion.Analysis2014R2)
                        {
                            InformationalMessage = LocalizedResources.BackfillGapsNotSupported;
                        }
                    }
                }
            }

            OnTimeRangeChanged();
        }

        public void QueueAnalysisForRecalculation()
        {
            // Calls made while queuing is disabled do nothing.
            if (CanQueueAnalysesForRecalculation)
            {
                try
                {
                    // Mode and analysis come from the validated item, while the range is the one
                    // currently shown, in local time.
                    _recalculationServant.QueueAnalysisForRecalculation(RecalculationItemViewModel.Analysis.ID, RecalculationItemViewModel.Mode, new AFTimeRange(StartTime.DateTime.Value, EndTime.DateTime.Value), RecalculateDependent);
                }
                catch (SecurityAccessDeniedException ex)
                { 
                    _Logger.Error(ex, "Error queuing for recalculation: {0}", RecalculationItemViewModel.Analysis.Name);
                    // Denied access gets a localized authorization message, and any other failure
                    // shows the exception's own message; both are logged with the analysis name.
                    SetError(LocalizedResources.ERR_NOT_AUTHORIZED_TO_BACKFILL);
                }
                catch (Exception ex)
                { 
                    _Logger.Error(ex, "Error queuing for recalculation: {0}", RecalculationItemViewModel.Analysis.Name);
                    SetError(ex.Message);
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying to a local keeps an unsubscribe on another thread from nulling the handler
            // between the check and the call.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void RecalculationServant_WorkCompleted(object sender, RecalculationAsyncWorkerArguments e)
        {
            // The item view model is rebuilt from every result and becomes null when the result
            // holds no item.
            RecalculationItemViewModel = GetRecalculationItem(e.RecalculationSetList);

            if (e.TaskType == RecalculationAsyncWorkerTaskType.VerifyTimeRange && RecalculationItemViewModel != null)
            {
                // For validation results, the shown range becomes the returned start and end
                // times. Internal setters are used so no new validation starts.
                var endTime = RecalculationItemViewModel.TimeRange.EndTime.LocalTime;
                var epoch = new ValidatedTimeString(endTime);
                var startAwayFromEpoch = new ValidatedTimeString(RecalculationItemViewModel.TimeRange.StartTime.LocalTime);

                SetTimeRangeInternal(startAwayFromEpoch, epoch);
            }

            // A result without a set list shows the error text carried in the arguments and
            // disables queuing.
            if (e.RecalculationSetList == null)
            {
                CanQueueAnalysesForRecalculation = false;

                SetError(e.Error);
                return;
            }

            var status = e.RecalculationSetList.ErrorWithReason;
            // ErrorWithReason pairs a success flag with a message; a false flag shows the message
            // as the error.
            if (status != null && !status.Item1)
            {
                CanQueueAnalysesForRecalculation = false;
                SetError(status.Item2);
            }

            else if (RecalculationItemViewModel != null && !RecalculationItemViewModel.IsValid)
            {
                // An invalid item disables queuing and shows the item's Reason.
                CanQueueAnalysesForRecalculation = false;
                SetError(RecalculationItemViewModel.Reason);
            }
            else
            {
                // Only a successful validation updates the stored range, so a later dialog opens
                // with it.
                ANBackFillTimeRange.PersistedStartTime = StartTime.ToString();
                ANBackFillTimeRange.PersistedEndTime = EndTime.ToString();
                
                CanQueueAnalysesForRecalculation = true;
                // The ready text matches the mode and shows the adopted start and end times.
                SetDetail(ReplaceMode == RecalculationMode.Replace? string.Format(LocalizedResources.P_ReadyForRecalculating, StartTime.DateTime.ToString(), EndTime.DateTime.ToString()) : string.Format(LocalizedResources.P_ReadyForBackfilling, StartTime.DateTime.ToString(), EndTime.DateTime.ToString()));
            }
        }

        private void UpdateOutputPIServersViewModel()
        {
            if (RecalculationItemViewModel != null)
            {
                // The output server list is built for the analysis held by the item.
                OutputPIServersViewModel.UpdateOutputPIServers(new[] { RecalculationItemViewModel.Analysis });
            }
            else
            {
                OutputPIServersViewModel.UpdateOutputPIServers(null);
            }
        }

        private ValidationResult ValidateTimeRange()
        {
            // Checks run in this order, and the first failure wins: start valid, start not in the
            // future, end valid, end not in the future, start not after end.
            if (!StartTime.IsValid)
                return new ValidationResult(false, LocalizedResources.E_InvalidStartTime);

            if (StartTime.DateTime > DateTime.Now)
                return new ValidationResult(false, LocalizedResources.E_StartTimeAfterCurrentTime);
            
            if (!EndTime.IsValid)
                return new ValidationResult(false, LocalizedResources.E_InvalidEndTime);

            if (EndTime.DateTime > DateTime.Now)
                return new ValidationResult(false, LocalizedResources.E_EndTimeAfterCurrentTime);

            if (StartTime.DateTime > EndTime.DateTime)
                return new ValidationResult(false, LocalizedResources.E_StartTimeGreaterThanEndTime);

            // Equal start and end times pass for scalar analyses but fail for event frame output,
            // for example 10:00 to 10:00.
            if (StartTime.DateTime.Value.Equals(EndTime.DateTime.Value) && _analysis.AnalysisVerifier.HasEventFrameOutput)
                return new ValidationResult(false, LocalizedResources.E_EqualStartTimeEndTimeForEventFrameAnalysis);

            return ValidationResult.ValidResult;
        }

        private void SetTimeRangeInternal(ValidatedTimeString startTime, ValidatedTimeString endTime)
        {
            SetStartTimeInternal(startTime);
            SetEndTimeInternal(endTime);
        }

        /// <summary>
        /// Compares via Equals and raises StartTime only on a real change; it never validates.
        /// </summary>
        private void SetStartTimeInternal(ValidatedTimeString startTime)
        {
            if (!_startTime.Equals(startTime))
            {
                _startTime = startTime;
                OnPropertyChanged("StartTime");
            }
        }

        private void SetEndTimeInternal(ValidatedTimeString endTime)
        {
            if (!_endTime.Equals(endTime))
            {
                _endTime = endTime;
                OnPropertyChanged("EndTime");
            }
        }

        private ANRecalculationItemViewModel GetRecalculationItem(ANValidatedRecalculationSetList recalculationSetList)
        {
            ANRecalculationItemViewModel item = null;
            if (recalculationSetList != null
                && recalculationSetList.Count != 0)
            {
                // Only the first set and its first item are used, because a single analysis is
                // validated; an empty list or set yields null.
                var recalculationSet = recalculationSetList.Items.First();
                if (recalculationSet != null
                    && recalculationSet.RecalculationItems != null
                    && recalculationSet.RecalculationItems.Count != 0)
                {
                    var recalculationItem = recalculationSet.RecalculationItems.First();
                    // The analysis must also implement IANErrorProvider; otherwise this cast
                    // throws InvalidCastException.
                    var analysisErrorString = ((IANErrorProvider)_analysis).GetErrorString(recalculationItem.ErrorList);
                    item = new ANRecalculationItemViewModel(_analysis)
                    {
                        Name = _analysis.Name,
                        AnalysisErrorString = analysisErrorString,
                        StartTime = new ValidatedTimeString(recalculationItem.TimeRange.StartTime.LocalTime),
                        EndTime = new ValidatedTimeString(recalculationItem.TimeRange.EndTime.LocalTime),
                        Mode = recalculationSet.Mode,
                    };
                }
            }

            return item;
        }

        /// <summary>
        /// DetailMessage holds both normal and error text, and IsError tells the view which kind it
        /// is.
        /// </summary>
        private void SetDetail(string detail)
        {
            DetailMessage = detail;
            IsError = false;
        }

        private void SetError(string errorMessage)
        {
            DetailMessage = errorMessage;
            IsError = true;
        }

        #endregion Methods
    }
}
