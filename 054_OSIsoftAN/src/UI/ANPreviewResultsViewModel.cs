/*
 * Previews an analysis over a user-chosen time range and shows the results as a DataTable grid
 * and, when enabled, a trend. PopulateOrCancelResultTableCommand either starts a run through
 * PopulateResultTable or stops one through StopPreviewResultsGeneration. PopulateResultTable
 * checks the time strings, resets state, keeps a CancellationTokenSource in _currentPreviewTask
 * and awaits CalculatePreviewResults, which runs the calculation on a thread-pool task. Each
 * progress report reaches ProgressChanged, which queues grid and trend updates on the dispatcher
 * at Background priority through VisualizeData. CancelPreviousPreviewTasks cancels the token and
 * drops queued dispatcher work. The _columnNameToHeader map is shared by grid building,
 * millisecond formatting and CSV export.
 */
using NLog;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AN.WCF;
using OSIsoft.Context.Cog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;

namespace OSIsoft.AN.UI
{
    internal class ANPreviewResultsViewModel : ANNotifyPropertyChanged, IANPreviewResultsViewModel, IDisposable
    {
        /// <summary>
        /// "G" is the .NET general date/time pattern: short date plus long time in the current
        /// culture.
        /// </summary>
        public static readonly string StandardTimeFormat = "G";
        private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Caps the length of the generated default CSV name before ".csv" is appended, so the full
        /// name can reach 254 characters.
        /// </summary>
        private static readonly int MaxFileNameSize = 250;
        private readonly IANAnalysisViewable _analysis;
        private readonly IANDispatcher _dispatcher;
        private AFObject _target;
        private DataTable _resultsTable;
        private string _errorText;
        private string _exportErrorText;
        private string _title;
        private string _csvFileName;
        private bool _calculationInProgress;
        private bool _isRetrievingEvents;
        /// <summary>
        /// This flag and the next are overwritten from each progress report, so they reflect the
        /// latest batch rather than an accumulated value.
        /// </summary>
        private bool _hasDuplicateOutputTimeStamps;
        private bool _hasInvalidOutputTimeStamps;
        private bool _isCalculating;
        private int _progressValue;
        private string _progressValueText;
        private string _progressDetailText;
        /// <summary>
        /// Maps the synthetic grid column names ("column0", "column1", ...) to the ANColumnInfo
        /// objects received from the calculation. CreateResultsTable fills it, and export and
        /// millisecond formatting read it.
        /// </summary>
        private readonly Dictionary<string, ANColumnInfo> _columnNameToHeader = new Dictionary<string, ANColumnInfo>();
        /// <summary>
        /// Once set, SetTimeColumnsFormat does nothing more until PopulateResultTable resets it for
        /// the next run.
        /// </summary>
        private bool _isMillisecondsShown;
        /// <summary>
        /// Start and end begin from ANPreviewTimeRange's persisted strings, which the StartTime and
        /// EndTime setters update whenever a valid value is assigned.
        /// </summary>
        private ValidatedTimeString _startTime = new ValidatedTimeString(ANPreviewTimeRange.PersistedStartTime);
        private ValidatedTimeString _endTime = new ValidatedTimeString(ANPreviewTimeRange.PersistedEndTime);
        /// <summary>
        /// Starts true, but CanExportResults also needs a non-empty table, so export stays disabled
        /// before the first run.
        /// </summary>
        private bool _isReadyToExportResults = true;
        private PreviewEvaluationSummary _evaluationSummary;
        private bool _cancellationInProgress;
        /// <summary>
        /// Token source of the running preview, or null when none is running.
        /// CancelPreviousPreviewTasks detaches it before cancelling and disposing it, so a second
        /// call finds null.
        /// </summary>
        private CancellationTokenSource _currentPreviewTask;

        /// <summary>
        /// Passes a null dispatcher, so the other constructor wraps Dispatcher.CurrentDispatcher.
        /// Building the view model on the UI thread therefore binds it to that thread's dispatcher.
        /// </summary>
        public ANPreviewResultsViewModel(IANAnalysisViewable analysis, AFElement targetOverride = null) : this(analysis, null, targetOverride)
        {
        }

        /// <summary>
        /// Internal overload that accepts an IANDispatcher, so a different dispatcher can be
        /// supplied in place of the WPF one.
        /// </summary>
        internal ANPreviewResultsViewModel(IANAnalysisViewable analysis, IANDispatcher dispatcher, AFElement targetOverride = null)
        {
            if (analysis == null)
                throw new ArgumentNullException("analysis");

            _analysis = analysis;
            this.TrendViewModel = new ANTrendViewModel();

            // One command toggles the run. When idle it starts a preview; while calculating, and
            // not already cancelling, it stops the preview. During cancellation the canExecute
            // delegate returns false. The enabled state is re-evaluated whenever
            // CalculationInProgress or CancellationInProgress changes.
            PopulateOrCancelResultTableCommand = new ANCommand(null, async unused =>
            {
                try
                {
                    if (!CalculationInProgress && !CancellationInProgress)
                        await PopulateResultTable();
                    else if (CalculationInProgress && !CancellationInProgress)
                        await StopPreviewResultsGeneration();
                }
                catch (OperationCanceledException)
                {
                }
            }, unused => !CancellationInProgress, this, nameof(CalculationInProgress), nameof(CancellationInProgress));

            // Enabled state is recomputed only when IsReadyToExportResults or ResultsTable raises
            // a change. Adding rows to an existing table raises neither, so the button follows
            // IsReadyToExportResults being set at the end of a run.
            ExportResultsCommand = UITelemetry.WithTrace(new ANCommand(null, unused => ExportResultTable(), unused => CanExportResults(), this, nameof(IsReadyToExportResults), nameof(ResultsTable)), UITelemetry.Action.PreviewResults_Export);

            // A non-empty hint makes ShowDataGrid false, so the grid stays hidden until the first
            // run clears ErrorText.
            this.ErrorText = LocalizedResources.N_UseGenerateResultsButton;

            ClearResultsTable();

            this.HasResultsToShow = false;

            _dispatcher = dispatcher ?? new ANDispatcher(System.Windows.Threading.Dispatcher.CurrentDispatcher);

            // Without an override the target comes from the analysis rule. An override lets the
            // preview run against a given element instead.
            if (targetOverride == null)
                this.Target = AFAnalysisRule.GetTarget(analysis.AnalysisRule);
            else
                this.Target = targetOverride;

            this.Title = string.Format(LocalizedResources.P_PreviewAnalysisResultsFor, analysis.Name);
            // The trend is on unless the analysis writes event frames, and even then it is on if
            // the rule has mapped scalar outputs.
            this.TrendIsEnabled = !analysis.AnalysisVerifier.HasEventFrameOutput || ANEventFrameHelper.HasMappedScalarOutputs(analysis.AnalysisRule);
            // Placeholder summary holding only the id and name; ProgressChanged replaces it with
            // reported statistics.
            this.EvaluationSummary = new PreviewEvaluationSummary(_analysis.ID, _analysis.Name);
            // The ProgressValue setter always accepts 0, so this also sets ProgressValueText to
            // "0%", which would otherwise stay null.
            this.ProgressValue = 0;
        }

        public ICommand PopulateOrCancelResultTableCommand { get; set; }

        public ICommand StopPreviewResultsGenerationCommand { get; set; }

        public ICommand ExportResultsCommand { get; set; }

        public AFObject Target
        {
            get { return _target; }
            set
            {
                _target = value;
                OnPropertyChanged(nameof(Target));
            }
        }

        public bool TrendIsEnabled { get; set; }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public ValidatedTimeString StartTime
        {
            get { return _startTime; }
            set
            {
                _startTime = value;
                // Only valid values are persisted, so unparseable text typed by the user does not
                // overwrite the stored start time. EndTime follows the same rule.
                if (_startTime.IsValid)
                    ANPreviewTimeRange.PersistedStartTime = _startTime.ToString();
                OnPropertyChanged(nameof(StartTime));
            }
        }

        public ValidatedTimeString EndTime
        {
            get { return _endTime; }
            set
            {
                _endTime = value;
                if (_endTime.IsValid)
                    ANPreviewTimeRange.PersistedEndTime = _endTime.ToString();
                OnPropertyChanged(nameof(EndTime));
            }
        }

        public string ErrorText
        {
            get { return _errorText; }
            set
            {
                _errorText = value;
                OnPropertyChanged(nameof(ErrorText));
                // ShowDataGrid is derived from ErrorText, so bound views must be told it changed
                // as well.
                OnPropertyChanged(nameof(ShowDataGrid));
            }
        }

        public string ExportErrorText
        {
            get { return _exportErrorText; }
            set
            {
                _exportErrorText = value;
                OnPropertyChanged(nameof(ExportErrorText));
            }
        }

        /// <summary>
        /// The grid is visible only while there is no error or hint text; setting ErrorText to null
        /// or empty reveals it.
        /// </summary>
        public bool ShowDataGrid
        {
            get { return string.IsNullOrEmpty(this.ErrorText); }
        }

        public DataTable ResultsTable
        {
            get { return _resultsTable; }
            internal set
            {
                _resultsTable = value;
                OnPropertyChanged(nameof(ResultsTable));
            }
        }

        public IReadOnlyDictionary<string, ANColumnInfo> ColumnNameToHeaderMapping
        {
            get { return _columnNameToHeader; }
            // Merges entries into the existing map rather than replacing it; keys absent from the
            // assigned value keep their old entries.
            internal set
            {
                foreach (var pair in value)
                {
                    _columnNameToHeader[pair.Key] = pair.Value;
                }
            }
        }

        public ANTrendViewModel TrendViewModel { get; set; }

        public bool CalculationInProgress
        {
            get { return _calculationInProgress; }
            internal set
            {
                _calculationInProgress = value;
                OnPropertyChanged(nameof(CalculationInProgress));
            }
        }

        public bool IsRetrievingEvents
        {
            get { return _isRetrievingEvents; }
            internal set
            {
                _isRetrievingEvents = value;
                OnPropertyChanged(nameof(IsRetrievingEvents));
            }
        }

        public bool HasDuplicateOutputTimeStamps
        {
            get { return _hasDuplicateOutputTimeStamps; }
            internal set
            {
                _hasDuplicateOutputTimeStamps = value;
                OnPropertyChanged(nameof(HasDuplicateOutputTimeStamps));
            }
        }

        public bool HasInvalidOutputTimeStamps
        {
            get { return _hasInvalidOutputTimeStamps; }
            internal set
            {
                _hasInvalidOutputTimeStamps = value;
                OnPropertyChanged(nameof(HasInvalidOutputTimeStamps));
            }
        }

        public bool IsCalculating
        {
            get { return _isCalculating; }
            internal set
            {
                _isCalculating = value;
                OnPropertyChanged(nameof(IsCalculating));
            }
        }

        public bool CancellationInProgress
        {
            get { return _cancellationInProgress; }
            internal set
            {
                _cancellationInProgress = value;
                OnPropertyChanged(nameof(CancellationInProgress));
            }
        }

        /// <summary>
        /// Parses the start string on each read and throws InvalidOperationException if it cannot
        /// be parsed. PopulateResultTable checks StartTime.IsValid before reading it.
        /// </summary>
        public DateTime SelectedStartTime
        {
            get
            {
                DateTime? convertedStartDate;
                if (!ANTimeConversionHelper.TryParse(_startTime.TimeString, out convertedStartDate))
                    throw new InvalidOperationException($"Invalid date time format {_startTime.TimeString}");

                return convertedStartDate.Value;
            }
            set
            {
                // Assigning through StartTime, rather than the field, raises the change
                // notification and persists the value.
                StartTime = new ValidatedTimeString(value);
            }
        }

        public DateTime SelectedEndTime
        {
            get
            {
                DateTime? convertedEndDate;
                if (!ANTimeConversionHelper.TryParse(_endTime.TimeString, out convertedEndDate))
                    throw new InvalidOperationException($"Invalid date time format {_endTime.TimeString}");

                return convertedEndDate.Value;
            }
            set
            {
                EndTime = new ValidatedTimeString(value);
            }
        }

        public string ProgressDetailText
        {
            get { return _progressDetailText; }
            set
            {
                // Raises a change only on a real difference, so repeated identical status text
                // does not cause extra UI updates.
                if (_progressDetailText != value)
                {
                    _progressDetailText = value;
                    OnPropertyChanged(nameof(ProgressDetailText));
                }
            }
        }

        /// <summary>
        /// Read-only; the ProgressValue setter keeps it in step, e.g. 42 gives "42%".
        /// </summary>
        public string ProgressValueText
        {
            get { return _progressValueText; }
        }

        public int ProgressValue
        {
            get { return _progressValue; }
            set
            {
                // Zero always passes, so a reset to 0 re-raises both notifications even when the
                // value already is 0. Other values apply only when they differ.
                if (value == 0 || _progressValue != value) // force initialization to 0
                {
                    _progressValue = value;
                    _progressValueText = $"{_progressValue}%"; // need to pass updated Value
                    OnPropertyChanged(nameof(ProgressValue));
                    OnPropertyChanged(nameof(ProgressValueText));
                }
            }
        }

        public bool IsReadyToExportResults
        {
            get { return _isReadyToExportResults; }
            set
            {
                if (_isReadyToExportResults != value)
                {
                    _isReadyToExportResults = value;
                    OnPropertyChanged(nameof(IsReadyToExportResults));
                }
            }
        }

        public PreviewEvaluationSummary EvaluationSummary
        {
            get
            {
                return _evaluationSummary;
            }
            set
            {
                if (_evaluationSummary != value)
                {
                    _evaluationSummary = value;
                    OnPropertyChanged(nameof(EvaluationSummary));
                }
            }
        }

        /// <summary>
        /// True when the analysis's output-time override expression does not resolve to a
        /// trigger-time context. It decides whether the output-time display range is sampled and is
        /// copied to the trend.
        /// </summary>
        public bool IsSupportedOutputTimeOverridden
        {
            // Check that OutputTimeOverride doesn't have "trigger" anywhere in the expression.
            get { return !ANTimeContextParser.IsTriggerTime(ANTimeContextParser.GetTimeContext(_analysis.OutputTimeOverride)); }
        }

        /// <summary>
        /// Lazily asks for a path with a SaveFileDialog. If the user cancels, it stays null and
        /// null is returned, so the export writes nothing. ExportResultTable resets it afterwards,
        /// so each export prompts again unless a path is preset through the setter.
        /// </summary>
        internal string CsvFileName
        {
            get
            {
                if (_csvFileName == null)
                {
                    var dialog = new Microsoft.Win32.SaveFileDialog
                    {
                        Title = string.Format(LocalizedResources.P_ExportResults, _analysis.Name),
                        FileName = DefaultCSVFileName,
                        DefaultExt = ".csv",
                        Filter = "CSV|*.csv"
                    };
                    if (dialog.ShowDialog() == true)
                    {
                        _csvFileName = dialog.FileName;
                    }
                }

                return _csvFileName;
            }
            set { _csvFileName = value; }
        }

        internal string DefaultCSVFileName
        {
            get
            {
                // With no analysis the name part stays empty and the file name starts with the
                // start time.
                string name = string.Empty;
                if (_analysis != null)
                {
                    name = _analysis.Name;
                    // Builds a regex character class from the platform's invalid file-name
                    // characters. For example, on Windows the name "Pump:1/Rate" becomes
                    // "Pump1Rate".
                    const string escapeInvalidCharacters = @"[{0}]"; // User may have invalid characters in Analysis name, need to strip.
                    var fileNameRemoveInvalidChars = System.IO.Path.GetInvalidFileNameChars();
                    var unusedFileNameChars = Regex.Escape(new string(fileNameRemoveInvalidChars));
                    Regex r = new Regex(string.Format(escapeInvalidCharacters, unusedFileNameChars));
                    name = r.Replace(name, string.Empty);
                    // An underscore is added only when something remains, so a name made up only
                    // of invalid characters adds no leading separator.
                    if (!string.IsNullOrWhiteSpace(name)) name += "_";
                }

                // The analysis name and the start/end date, all separated by underscores.
                var fileName = string.Format("{0}{1}_{2}", name,
                    this.SelectedStartTime.ToLocalTime().ToString("dd-MMM-yy-HH-mm-ss", CultureInfo.InvariantCulture),
                    this.SelectedEndTime.ToLocalTime().ToString("dd-MMM-yy-HH-mm-ss", CultureInfo.InvariantCulture)
                );
                // Cuts the name at MaxFileNameSize characters, then appends the extension, so long
                // analysis names cannot push the path past the limit.
                return fileName.Substring(0, Math.Min(fileName.Length, MaxFileNameSize)) + ".csv";
            }
        }

        /// <summary>
        /// Set once the first partial batch brings rows. CalculatePreviewResults uses it to choose
        /// between the "no results" message and enabling export.
        /// </summary>
        private bool HasResultsToShow { get; set; }

        /// <summary>
        /// Cancels any running preview and drops queued dispatcher work before the table is cleared
        /// and disposed. The column map is cleared only when a table exists.
        /// </summary>
        public void Dispose()
        {
            CancelPreviousPreviewTasks();

            if (_resultsTable != null)
            {
                _columnNameToHeader.Clear();
                _resultsTable.Clear();
                _resultsTable.Dispose();
            }
        }

        /// <summary>
        /// Validates the range, resets grid, trend and progress state, prepares the calculation
        /// wrapper, samples the output-time range, then awaits the whole calculation. The returned
        /// task completes only after the run ends or is cancelled.
        /// </summary>
        internal async Task PopulateResultTable()
        {
            this.ExportErrorText = string.Empty;

            // Internal callers may start a new run while one is active, so the old run is
            // cancelled first to keep two runs from writing into the same table.
            if (CalculationInProgress)
                await StopPreviewResultsGeneration();

            DateTime userSelectedStartTime = default(DateTime);
            DateTime userSelectedEndTime = default(DateTime);

            AFTimeRange timeRange;
            if (this.StartTime.IsValid && this.EndTime.IsValid)
            {
                // A reversed range is swapped rather than rejected. For example, start 10:00 and
                // end 08:00 give a range of 08:00 to 10:00, with the user values swapped to match.
                if (this.SelectedStartTime > this.SelectedEndTime)
                {
                    // The AF range is built from local times, while the unconverted user values
                    // are kept for the trend display range.
                    timeRange = new AFTimeRange((AFTime)this.SelectedEndTime.ToLocalTime(), (AFTime)this.SelectedStartTime.ToLocalTime());
                    userSelectedEndTime = this.SelectedStartTime;
                    userSelectedStartTime = this.SelectedEndTime;
                }
                else
                {
                    timeRange = new AFTimeRange((AFTime)this.SelectedStartTime.ToLocalTime(), (AFTime)this.SelectedEndTime.ToLocalTime());
                    userSelectedStartTime = this.SelectedStartTime;
                    userSelectedEndTime = this.SelectedEndTime;
                }
            }
            else
            {
                // Returns before any reset, so CalculationInProgress stays false and the old table
                // is kept, though ErrorText now hides it.
                this.ErrorText = LocalizedResources.ValidStartEndTime;
                return;
            }

            // Clearing ErrorText here and setting ResultsTable to null leaves the grid empty until
            // the first batch rebuilds it.
            this.CalculationInProgress = true;
            this.IsRetrievingEvents = false;
            this.ErrorText = null;
            ClearResultsTable();
            _isMillisecondsShown = false;
            this.HasResultsToShow = false;
            // Export stays disabled until CalculatePreviewResults sets this back to true after a
            // successful run.
            this.IsReadyToExportResults = false;

            // Progress<T> posts reports to the synchronization context current at construction, so
            // on the UI thread ProgressChanged runs there, not on the worker.
            var progress = new Progress<ANPreviewProgressState>();
            progress.ProgressChanged += ProgressChanged;

            CancellationTokenSource cts = new CancellationTokenSource();
            // Stored so that CancelPreviousPreviewTasks, Dispose or StopPreviewResultsGeneration
            // can cancel this run.
            _currentPreviewTask = cts;

            ANPreviewCalculationWrapper calculation = null;
            // A single analysis runs on its own AF object. A template also needs Target to resolve
            // its inputs.
            if (_analysis is ANAnalysis)
            {
                calculation = new ANPreviewCalculationWrapper(((IANObject)_analysis).AFObject as AFAnalysis);
            }
            else if (_analysis is ANAnalysisTemplate)
            {
                calculation = new ANPreviewCalculationWrapper(((IANObject)_analysis).AFObject as AFAnalysisTemplate, this.Target);
            }

            if (TrendIsEnabled)
            {
                TrendViewModel.Reset();

                // The trend shows the user's chosen range, not the local-converted AF range.
                Range utcDisplayRange = new Range(userSelectedStartTime, userSelectedEndTime);
                TrendViewModel.DisplayRange = utcDisplayRange;

                TrendViewModel.IsOutputTimeOverridden = this.IsSupportedOutputTimeOverridden;
            }

            // Runs before the calculation so the trend knows its output-time range before the
            // first points arrive.
            SetEstimatedOutputTimeOverriddenDisplayRangeBySampling(timeRange, calculation);

            await CalculatePreviewResults(timeRange, progress, cts, calculation);
        }

        internal void ExportResultTable()
        {
            ExportErrorText = string.Empty;

            try
            {
                // Reading CsvFileName may open the save dialog; null means the user cancelled.
                string fileName = CsvFileName;
                if (fileName != null)
                {
                    ANPreviewResultsViewModelHelper.ExportTableToFile(fileName, this.ResultsTable, this._columnNameToHeader);
                }
            }
            catch (Exception e)
            {
                // Errors stay in ExportErrorText and the log, so a failed export leaves the grid
                // and ErrorText untouched.
                ExportErrorText = String.Format("Failed to export results for analysis {0}. {1}", _analysis.Name, e.Message);
                _Logger.Error(e);
            }
            finally
            {
                // Clearing the stored path makes the next export prompt again, whether this one
                // succeeded or failed.
                _csvFileName = null;
            }
        }

        internal bool CanExportResults()
        {
            // Export needs a finished run and at least one row. A run that produced an empty table
            // keeps the button disabled.
            return this.IsReadyToExportResults && this.ResultsTable != null && this.ResultsTable.Rows.Count > 0;
        }

        /// <summary>
        /// Safe to call repeatedly, because the field is nulled before Cancel and Dispose. The
        /// dispatcher queue is always aborted so that pending grid and trend updates from a
        /// cancelled run are not applied afterwards.
        /// </summary>
        internal void CancelPreviousPreviewTasks()
        {
            if (_currentPreviewTask != null)
            {
                var previousTask = _currentPreviewTask;
                _currentPreviewTask = null;
                previousTask.Cancel();
                previousTask.Dispose();
            }

            // Remove queued data visualization tasks in the dispatcher queue
            _dispatcher.AbortQueuedOperations();
        }

        /// <summary>
        /// Runs the calculation off the UI thread, turns failures into ErrorText, then resets the
        /// run flags and either sets a "no results" message or enables export.
        /// </summary>
        private async Task CalculatePreviewResults(AFTimeRange timeRange, Progress<ANPreviewProgressState> progress, CancellationTokenSource cts, ANPreviewCalculationWrapper calculation)
        {
            var workItem = new ANPreviewWorkItem(calculation, timeRange);

            try
            {
                // The helper reports batches through progress and watches the token; cancellation
                // surfaces as OperationCanceledException and is ignored below.
                await Task.Run(() => ANPreviewResultsViewModelHelper.CalculatePreview(workItem, progress, cts.Token));
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                // Client-side errors are flattened and localized. The as-cast gives null for a
                // template.
                var errors = CalculationErrorSupport.FlattenError(e, ANErrorSource.Client);
                var errString = CalculationErrorSupport.ANAnalysisErrorInfoCollectionString(errors, CultureInfo.CurrentUICulture, ((IANObject)_analysis).AFObject as AFAnalysis);
                _Logger.Error(e);
                ErrorText = string.Format(LocalizedResources.E_ErrorGeneratingPreviewResults, errString);
            }

            // The trend is cancelled explicitly so that it stops waiting for more data after a
            // user or internal cancel.
            if (cts.IsCancellationRequested)
            {
                TrendViewModel.CancelTrend();
            }

            // Resetting CalculationInProgress and CancellationInProgress re-enables the toggle
            // command and returns it to "generate" mode.
            IsRetrievingEvents = false;
            this.CancellationInProgress = false;
            this.CalculationInProgress = false;
            // ErrorText still null means neither the calculation nor a progress report reported an
            // error.
            if (!HasResultsToShow && this.ErrorText == null)
                this.ErrorText = LocalizedResources.NoResultsForSpecifiedTimeRange;
            else if (this.ErrorText == null)
            {
                // Because of Dispatcher thread priorities, we want to ensure that this results in a lower-priority thread
                // than ProgressChanged, or else two things happen: 1) we always ignore the last ProgressChanged event,
                // which updates the Trend View Model with the last value, and 2) if the data is large, flooding the dispatcher
                // with these low-priority workitems, we starve the data visualization thread, and the user sees that the
                // data is complete, but still can't Export because the UI is still catching up on the completed data.
                try
                {
                    // Awaiting here means the returned task finishes only after the
                    // Background-priority item has run, which comes after the queued grid and
                    // trend updates.
                    await _dispatcher.BeginInvoke(() => this.IsReadyToExportResults = true, DispatcherPriority.Background); // background is lowest
                }
                catch (OperationCanceledException)
                {
                    IsReadyToExportResults = true; // If the BeginInvoke gets canceled, we still want to consider the preview complete, so the UI is consistent
                }
            }
        }

        /// <summary>
        /// Setting the table to null makes the next PopulateCalculationResults rebuild it from that
        /// batch's headers.
        /// </summary>
        private void ClearResultsTable()
        {
            _columnNameToHeader.Clear();
            ResultsTable = null;
        }

        /// <summary>
        /// Column names are synthetic because DataTable rejects duplicate column names and display
        /// names may repeat. For example, three headers become column0, column1 and column2. Each
        /// ANColumnInfo is updated in place with its new name.
        /// </summary>
        private void CreateResultsTable(IEnumerable<ANColumnInfo> columnHeaders)
        {
            DataTable resultsTable = new DataTable();
            _columnNameToHeader.Clear();

            int colIndex = 0;
            foreach (var column in columnHeaders)
            {
                string columnName = "column" + colIndex.ToString();
                resultsTable.Columns.Add(columnName, column.ColumnType);
                column.ColumnName = columnName;
                _columnNameToHeader[columnName] = column;
                colIndex++;
            }

            this.ResultsTable = resultsTable;
        }

        /// <summary>
        /// Cancels on a thread-pool thread and awaits it. CancellationInProgress stays true until
        /// CalculatePreviewResults resets it when the cancelled run ends.
        /// </summary>
        private async Task StopPreviewResultsGeneration()
        {
            try
            {
                // if UI thread hangs waiting for cancel then this comment helps diagnose: You may get here because the dispatcher was blocked on previous tasks and was not able to respond.  Once the dispatcher no longer blocked it would have responded to queued requests, but this Task.Run should also be running immediately as things are tuned today.  There's a chance, we have some queued tasks on the dispatcher that call .Result of something that will not complete until we get past this point.  Seems very unlikely.
                await Task.Run(() =>
                {
                    // Raised on the worker thread here, so bindings receive this change from off
                    // the UI thread.
                    CancellationInProgress = true; // cancel operation in progress
                    CancelPreviousPreviewTasks();
                });
            }
            catch (Exception)
            {
                // if not able to allow cancel operation close and abort
                CancellationInProgress = true; // cancel operation in progress
                // Fallback if Task.Run fails: the same cancel runs directly on the calling thread.
                CancelPreviousPreviewTasks();
            }
        }

        /// <summary>
        /// An async void event handler. VisualizeData catches its own exceptions, so failures do
        /// not escape the Progress callback.
        /// </summary>
        private async void ProgressChanged(object sender, ANPreviewProgressState previewProgress)
        {
            if (previewProgress != null)
            {
                if (previewProgress.Status == ANPreviewProgressStatus.Error)
                    this.ErrorText = previewProgress.Error;

                // Cleared by any report with another status, so the flag tracks only the current
                // phase.
                this.IsRetrievingEvents = previewProgress.Status == ANPreviewProgressStatus.RetrievingEvents;

                // Only Calculating and Completed reports update the summary, progress value and
                // grid. Error, Cancelled and RetrievingEvents reports skip that block.
                bool intermediateState = previewProgress.Status == ANPreviewProgressStatus.Calculating || previewProgress.Status == ANPreviewProgressStatus.Completed;
                this.HasDuplicateOutputTimeStamps = previewProgress?.Results?.HasDuplicateOutputTimeStamps == true;
                this.HasInvalidOutputTimeStamps = previewProgress?.Results?.HasInvalidOutputTimeStamps == true;
                // Missing Results count as zero traces, so a report without data resets the totals
                // to 0.
                this.TrendViewModel.TotalNoOfTraces = (previewProgress?.Results?.QualifyingInputTrends ?? 0) + (previewProgress?.Results?.QualifyingOutputTrends ?? 0);
                this.TrendViewModel.TotalNoOfInputTraces = previewProgress?.Results?.QualifyingInputTrends ?? 0;
                this.TrendViewModel.TotalNoOfOutputTraces = previewProgress?.Results?.QualifyingOutputTrends ?? 0;

                // On completion or cancellation the trend is told to apply the final value it has
                // been holding back.
                if (previewProgress.Status == ANPreviewProgressStatus.Completed || previewProgress.Status == ANPreviewProgressStatus.Cancelled)
                {
                    if (this.TrendIsEnabled)
                    {
                        // Want to update last value (serial last value optimization)
                        this.TrendViewModel.NeedToUpdateLastValue = true;
                    }
                }

                if (intermediateState)
                {
                    this.EvaluationSummary = new PreviewEvaluationSummary(previewProgress.EvaluationSummary);

                    // Completed forces 100 whatever the reported percentage. Otherwise the double
                    // is truncated, e.g. 42.9 shows as 42.
                    if (previewProgress.Status == ANPreviewProgressStatus.Completed)
                        this.ProgressValue = 100;
                    else
                        this.ProgressValue = (int)previewProgress.CompletedPercentage;

                    var partialResults = previewProgress.Results;
                    if (partialResults != null)
                    {
                        // once we receive results, proceed to visualize as is to show update
                        // Each of these is a item that goes into dispatcher queue
                        await VisualizeData(partialResults);
                    }
                }
            }
        }

        // This is a piece of progressive rendering; if we have partialResults, we need to visualize it.
        private async Task VisualizeData(ANPreviewResults partialResults)
        {
            try
            {
                // Want to unlock the UI to allow the user to export as quickly as possible.  If we put the trend work item in the queue first, we will
                // unlock the UI only after the Trend Work Item is done.  So, we put the Grid update first.
                if (!HasResultsToShow)
                {
                    // Once true it stays true for the run, so a later empty batch does not turn a
                    // run with rows into "no results".
                    HasResultsToShow = partialResults.RowValues.Count > 0;
                }

                // Put the Grid work item... 
                await PopulatePartialCalculationResultsAsyncUsingDispatcher(partialResults);

                // In case we need to trend, also send the trend work item
                if (TrendIsEnabled)
                {
                    await TrendPartialCalculationResultsAsyncUsingDispatcher(partialResults);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                ErrorText = e.Message;
                _Logger.Error(e);
            }
        }

        /// <summary>
        /// Queued at Background priority like the grid update; the returned task completes when the
        /// dispatcher has run it.
        /// </summary>
        private Task TrendPartialCalculationResultsAsyncUsingDispatcher(ANPreviewResults partialResults)
        {
            return _dispatcher.BeginInvoke(() => TrendCalculationResults(partialResults), DispatcherPriority.Background);
        }

        private void TrendCalculationResults(ANPreviewResults partialResults)
        {
            try
            {
                // if graph is started off with no columns and none are returned on first iteration (for the UI)
                if (this.TrendViewModel.TraceBuilders == null || (partialResults.TrendColumnHeaders != null))
                {
                    foreach (var column in partialResults.TrendColumnHeaders)
                    {
                        this.TrendViewModel.AddTraceBuilders(column);
                    }
                }

                if (this.TrendViewModel.TraceBuilders != null)
                {
                    // Series are matched to trace builders by position, so ColumnsToTrend must
                    // keep the order in which the headers were added.
                    int traceIndex = 0;
                    foreach (var series in partialResults.ColumnsToTrend)
                    {
                        this.TrendViewModel.AddDataToTraceSet(traceIndex, series);
                        traceIndex++;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorText = ex.Message;
                _Logger.Error(ex);
                // A trend failure cancels the whole preview and drops queued updates; ErrorText
                // then hides the grid.
                CancelPreviousPreviewTasks();
            }
        }

        /// <summary>
        /// Runs on the dispatcher. The first batch creates the table from its headers, and later
        /// batches only append rows, so their headers are not used for columns.
        /// </summary>
        private void PopulateCalculationResults(ANPreviewResults partialResults)
        {
            try
            {
                if (this.ResultsTable == null)
                {
                    CreateResultsTable(partialResults.ColumnHeaders);
                }

                if (this.ResultsTable != null)
                {
                    SetTimeColumnsFormat(partialResults.IsMillisecondsSuggested);

                    // BeginLoadData suspends notifications, index maintenance and constraints
                    // while a batch of rows is added, and EndLoadData restores them.
                    this.ResultsTable.BeginLoadData();
                    foreach (var row in partialResults.RowsToDisplay)
                    {
                        this.ResultsTable.Rows.Add(row);
                    }

                    this.ResultsTable.EndLoadData();
                }
            }
            catch (Exception ex)
            {
                ErrorText = ex.Message;
                _Logger.Error(ex);
                CancelPreviousPreviewTasks();
            }
        }

        private void SetTimeColumnsFormat(bool includeMilliseconds)
        {
            // Both operands are plain bools, so the non-short-circuit & gives the same result.
            // Once milliseconds are shown they stay on for the run, even if later batches do not
            // suggest them.
            if (!_isMillisecondsShown & includeMilliseconds)
            {
                if (TrendIsEnabled)
                {
                    // using "time" label, the only label that is guaranteed to be in the resulting table.
                    var column = _columnNameToHeader.Values.FirstOrDefault(c => (c.IsSpecial && c.DisplayName == LocalizedResources.N_Time));
                    if (column != null)
                    {
                        column.CustomFormat = ANTimeConversionHelper.MillisecondFormat;
                    }
                }
                else
                {
                    // The following two labels are guaranteed to exist.
                    _columnNameToHeader.Values.First(c => (c.IsSpecial && c.DisplayName == LocalizedResources.N_StartTime)).CustomFormat = ANTimeConversionHelper.MillisecondFormat;
                    _columnNameToHeader.Values.First(c => (c.IsSpecial && c.DisplayName == LocalizedResources.N_EndTime)).CustomFormat = ANTimeConversionHelper.MillisecondFormat;
                }

                _isMillisecondsShown = true;
            }
        }

        private Task PopulatePartialCalculationResultsAsyncUsingDispatcher(ANPreviewResults partialResults)
        {
            return _dispatcher.BeginInvoke(() => PopulateCalculationResults(partialResults), DispatcherPriority.Background);
        }

        /// <summary>
        /// Estimates the span of output timestamps by evaluating the output-time override at evenly
        /// spaced trigger times. The smallest and largest results become the trend's output-time
        /// display range.
        /// </summary>
        private void SetEstimatedOutputTimeOverriddenDisplayRangeBySampling(AFTimeRange timeRange, ANPreviewCalculationWrapper calculation)
        {
            // If time override isn't suported (or neither one of the trends is enabled), no need to sample 
            if (!TrendIsEnabled || !IsSupportedOutputTimeOverridden)
                return;

            var calculationSpan = timeRange.Span;
            var iterations = 1000; // Don't want to do more than 1000 calculations
            // Integer division sets the step. For example, one day is 86400 s / 1000 = 86 s, about
            // 1005 samples; ten minutes is 600 / 1000 = 0, so the step is raised to 1 s, giving
            // 600 samples.
            var sampleStep = Math.Max(1, (long)calculationSpan.TotalSeconds / iterations); // Get step size in seconds (or minimum of 1 second per iteration)
            AFTime currentTime = (AFTime)this.SelectedStartTime;

            // Min and max start at the opposite extremes, so the first sample replaces both.
            AFTime minTime = (AFTime)DateTime.MaxValue;
            AFTime maxTime = (AFTime)DateTime.MinValue;

            var localEndDate = (AFTime)this.SelectedEndTime;
            while (currentTime < localEndDate)
            {
                AFTime? outputTimeOverride;
                calculation.AnalysisVerifier.TryEvaluateOutputTime(currentTime, out outputTimeOverride, calculation.RuntimeState);
                // When no override time is produced, the range start stands in, so the sample
                // still widens the range.
                AFTime displayRangeCandidate = (AFTime)(outputTimeOverride?.LocalTime ?? timeRange.StartTime.LocalTime);

                if (minTime > displayRangeCandidate)
                    minTime = displayRangeCandidate;

                if (maxTime < displayRangeCandidate)
                    maxTime = displayRangeCandidate;

                currentTime += TimeSpan.FromSeconds(sampleStep);
            }


            // If the loop did not run, the range keeps DateTime.MaxValue as its start and
            // DateTime.MinValue as its end.
            TrendViewModel.OutputTimeDisplayRange = new Range((DateTime)minTime, (DateTime)maxTime);
        }

        /// <summary>
        /// Exposes the base evaluation statistics as flat properties for binding in the preview
        /// summary.
        /// </summary>
        internal class PreviewEvaluationSummary : OSIsoft.AN.WCF.ANEvaluationSummary
        {
            public PreviewEvaluationSummary(OSIsoft.AN.WCF.ANEvaluationSummary summary) :
                base(summary.Id, summary.DisplayName, summary.Count, summary.Duration, summary.FirstTriggerTime, summary.LastTriggerTime, summary.ElapsedMilliSeconds, summary.EvaluationLagMilliSeconds, summary.AnalysisCount)
            {
            }

            /// <summary>
            /// Id and name only; used as the empty summary before any progress arrives.
            /// </summary>
            public PreviewEvaluationSummary(Guid id, string name) :
                base(id, name)
            {
            }

            public PreviewEvaluationSummary(Guid id, string name, int count, TimeSpan duration, DateTime firstTrigger, DateTime lastTrigger, ANSummaryValue<double> elapsed, ANSummaryValue<double> lag, ANSummaryValue<int> analysisCount) :
                base(id, name, count, duration, firstTrigger, lastTrigger, elapsed, lag, analysisCount)
            {
            }

            public double AvgElapsedMilliSeconds
            {
                get
                {
                    return this.ElapsedMilliSeconds.Average;
                }
            }

            public double MinElapsedMilliSeconds
            {
                get
                {
                    return this.ElapsedMilliSeconds.Minimum;
                }
            }

            public double MaxElapsedMilliSeconds
            {
                get
                {
                    return this.ElapsedMilliSeconds.Maximum;
                }
            }

            public double TotalElapsedMilliSeconds
            {
                get
                {
                    // Taken from Duration rather than summing the per-evaluation elapsed
                    // statistics.
                    return this.Duration.TotalMilliseconds;
                }
            }

            public double EvaluationCount
            {
                get
                {
                    // The count of elapsed samples is returned as a double.
                    return this.ElapsedMilliSeconds.Count;
                }
            }

            public double AvgTriggerMilliSeconds
            {
                get
                {
                    return this.AverageTriggerMilliSeconds;
                }
            }

            /// <summary>
            /// A single evaluation never sets this flag. With more samples, it compares the average
            /// elapsed time with AverageTriggerMilliSeconds from the base summary.
            /// </summary>
            public bool AvgMilliSecondsGreaterThanTrigger
            {
                get
                {
                    return this.EvaluationCount > 1 && this.AvgElapsedMilliSeconds > this.AvgTriggerMilliSeconds;
                }
            }
        }
    }
}
