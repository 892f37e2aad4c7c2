/*
 * Holds one analysis's recalculation settings (name, start and end time, mode) and reports their
 * changes to WPF bindings through INotifyPropertyChanged. Setting the start time, end time or
 * analysis error string reruns UpdateValidations, which sets IsValid and Reason, each of which
 * raises its own notification. A non-empty analysis error string takes precedence over every time
 * check. TimeRange is built on each read from the two times, so their setters also announce it.
 */
using OSIsoft.AF.Time;
using OSIsoft.AN.Constants;
using OSIsoft.AN.WCF;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// This class contains analysis-specific info for recalculation
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "View and ViewModel classes are instantiated in runtime")]
    internal class ANRecalculationItemViewModel : INotifyPropertyChanged
    {
        #region Private Members

        /// <summary>
        /// Set only by the constructor and never replaced.
        /// </summary>
        IANAnalysisViewable _analysis;
        string _name;
        ValidatedTimeString _startTime;
        ValidatedTimeString _endTime;
        
        bool _isValid;
        string _reason;
        string _analysisErrorString;

        #endregion

        #region Properties

        /// <summary>
        /// Current IANAnalysis object
        /// </summary>
        public IANAnalysisViewable Analysis { get { return _analysis; } }
        /// <summary>
        /// Analysis error string.
        /// </summary>
        public string AnalysisErrorString
        {
            get { return _analysisErrorString; }
            // Revalidation runs first, so IsValid and Reason are already notified when this
            // property's own notification fires.
            set { _analysisErrorString = value; UpdateValidations(); OnPropertyChanged("AnalysisErrorString"); }
        }

        public bool IsValid
        {
            get { return _isValid; }
            set { _isValid = value; OnPropertyChanged("IsValid"); }
        }

        public string Reason
        {
            get { return _reason; }
            set { _reason = value; OnPropertyChanged("Reason"); }
        }

        /// <summary>
        /// Analysis name
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged("Name"); }
        }

        /// <summary>
        /// Reads StartTime and EndTime directly, so a null time throws here; read it only after
        /// both are assigned.
        /// </summary>
        public AFTimeRange TimeRange { get { return new AFTimeRange((AFTime)StartTime.DateTime.Value, (AFTime)EndTime.DateTime.Value); } }
        
        public ValidatedTimeString StartTime
        {
            get { return _startTime; }
            set
            {
                _startTime = value;
                // Revalidating before notifying lets bindings read an up-to-date IsValid and
                // Reason.
                UpdateValidations();
                OnPropertyChanged("StartTime");
                OnPropertyChanged("TimeRange");
            }
        }

        public ValidatedTimeString EndTime
        {
            get { return _endTime; }
            set
            {
                _endTime = value;
                UpdateValidations();
                OnPropertyChanged("EndTime");
                OnPropertyChanged("TimeRange");
            }
        }

        /// <summary>
        /// Recalculation mode
        /// </summary>
        public ANRecalculationMode Mode { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initialize the view-model of the Recalculation dialog.
        /// </summary>
        /// <param name="analysis">The analysis of recalculation</param>
        public ANRecalculationItemViewModel(IANAnalysisViewable analysis)
        {
            _analysis = analysis;
            // Name is a copy taken at construction and is not tied to the analysis afterward; a
            // null analysis throws here.
            _name = _analysis.Name;
        }
        
        #endregion

        #region PropertyChanged Event Handler

        /// <summary>
        /// Occurs when property value changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Invokes PropertyChanged event
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps a concurrent unsubscribe from nulling it
            // between the check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Validation

        /// <summary>
        /// Checks run in a fixed order and the first failure wins; start tomorrow with end
        /// yesterday reports the start-after-now error, not start greater than end.
        /// </summary>
        private ValidationResult ValidateTimeRange(ValidatedTimeString startTime, ValidatedTimeString endTime)
        {
            if (startTime == null || !startTime.IsValid)
                return new ValidationResult(false, LocalizedResources.E_InvalidStartTime);
            if (endTime == null || !endTime.IsValid)
                return new ValidationResult(false, LocalizedResources.E_InvalidEndTime);
            // DateTime.Now is local time, so the ValidatedTimeString values are compared as local
            // times.
            if (startTime.DateTime.Value > DateTime.Now)
                return new ValidationResult(false, LocalizedResources.E_StartTimeAfterCurrentTime);
            if (endTime.DateTime.Value > DateTime.Now)
                return new ValidationResult(false, LocalizedResources.E_EndTimeAfterCurrentTime);
            if (startTime.DateTime.Value > endTime.DateTime.Value)
                return new ValidationResult(false, LocalizedResources.E_StartTimeGreaterThanEndTime);
            // Reads the StartTime and EndTime properties rather than the parameters; from
            // UpdateValidations these are the same objects.
            var startTimeAsDateTime = StartTime.DateTime.Value;
            // Equal start and end times fail only for event frame analyses; another analysis with
            // start equal to end returns ValidResult.
            if (startTimeAsDateTime.Equals(EndTime.DateTime.Value) && !(this.Analysis.AnalysisRulePlugIn == null) && this.Analysis.AnalysisRulePlugIn.ID == AnalysisRuleIDs.EventFrame)
                return new ValidationResult(false, LocalizedResources.E_EqualStartTimeEndTimeForEventFrameAnalysis);
            return ValidationResult.ValidResult;
        }

        private void UpdateValidations()
        {
            // An analysis error overrides the time checks, so Reason shows it even when the time
            // range is also invalid.
            if (!string.IsNullOrEmpty(AnalysisErrorString))
            {
                IsValid = false;
                Reason = AnalysisErrorString;
                return;
            }

            var timeValidation = ValidateTimeRange(StartTime, EndTime);
            if (!timeValidation.IsValid)
            {
                IsValid = false;
                // ErrorContent holds the localized message passed to ValidationResult above.
                Reason = timeValidation.ErrorContent.ToString();
                return;
            }

            IsValid = true;
            // A null Reason means no error to show.
            Reason = null;
        }

        #endregion
    }
}
