/*
 * Checks in the background whether the analysis service's recalculation log folder exists, and
 * exposes the outcome as a ValidationResult, raising ValidationResultUpdated when a result
 * arrives. The first read of ValidationResult, or a call to Reset or SetClient, starts a check.
 * Each check asks the client for the service status and configuration, derives the folder path
 * from the host name and runtime storage folder, and tests whether it exists on disk. Starting a
 * check cancels the previous one, so only the latest can publish, and publishing happens on the
 * caller's synchronization context. OpenFolder opens the path through the shell only when the last
 * result is valid.
 */
using OSIsoft.AN.UI;
using OSIsoft.AN.WCF;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace OSIsoft.AN.Management
{
    internal class ANRecalculationLogFolderValidator
    {
        private IANClientToManagerWCFContract _client;
        private ValidationResult _validationResult;
        private string _folderPath;
        /// <summary>
        /// Shared, preset results for the in-progress and connection-failure states.
        /// </summary>
        private static readonly ValidationResult ValidationInProgress = new ValidationResult(false, LocalizedResources.ConnectingToAnalysisService);
        private static readonly ValidationResult FailedToConnect = new ValidationResult(false, LocalizedResources.CannotConnectAnalysisService);
        private CancellationTokenSource _cancellationTokenSource;

        public ANRecalculationLogFolderValidator(IANClientToManagerWCFContract client)
        {
            _client = client;
        }

        public event EventHandler ValidationResultUpdated;

        public ValidationResult ValidationResult
        {
            get
            {
                // Lazy start: the first read begins a check and returns the in-progress result
                // until the continuation assigns the real one through the setter.
                if (_validationResult == null)
                {
                    ValidateAsync();
                    // Written to the field directly, so no update event is raised for the
                    // in-progress state.
                    _validationResult = ValidationInProgress;
                }

                return _validationResult;
            }
            set
            {
                // Raises the event on every assignment, even when the result is unchanged.
                _validationResult = value;
                ValidationResultUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        public void SetClient(IANClientToManagerWCFContract client)
        {
            _client = client;
            // The old client's result no longer applies, so it is cleared and a new check is
            // started.
            Reset();
        }

        public void Reset()
        {
            // Unlike the getter, this leaves the field null. A read of ValidationResult before the
            // check finishes therefore starts another check, which cancels this one.
            _validationResult = null;
            ValidateAsync();
        }

        public void OpenFolder()
        {
            try
            {
                // _folderPath comes from the last check that reached the path step; it is opened
                // only after a valid result.
                if (_validationResult?.IsValid == true)
                {
                    using (var process = new Process())
                    {
                        // Shell execution lets the folder path open in the default shell handler
                        // instead of being run as a program.
                        process.StartInfo.UseShellExecute = true;
                        process.StartInfo.FileName = _folderPath;
                        process.Start();
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure to start the process is reported with the path and the exception
                // message instead of being thrown.
                ANMessageBoxWrapper.ShowError(
                    string.Format(LocalizedResources.FailedToOpenRecalculationLogFolder, _folderPath, e.Message),
                    LocalizedResources.OpenRecalculationLogFolderCaption);
            }
        }

        private void ValidateAsync()
        {
            // Must be called on a thread with a synchronization context, since the publishing
            // continuation is scheduled there.
            var currentContext = TaskScheduler.FromCurrentSynchronizationContext();
            // Cancels the previous check so that its continuation discards its result.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();
            var token = _cancellationTokenSource.Token;

            // The token only stops the work if it is cancelled before the task starts. Superseded
            // results are filtered in the continuation.
            Task.Run(
                () =>
                    {
                        if (_client == null)
                        {
                            return FailedToConnect;
                        }

                        string hostName;
                        string runtimePath;

                        try
                        {
                            var status = _client.GetServiceStatus();
                            // Services with an effective version below 6 are reported as
                            // unsupported for the recalculation log.
                            if ((int)status.EffectiveServiceVersion < 6)
                            {
                                return new ValidationResult(
                                    false,
                                    LocalizedResources.InvalidAnalysisServiceVersionForRecalculationLog);
                            }

                            hostName = status?.HostName;
                        }
                        catch
                        {
                            return FailedToConnect;
                        }

                        try
                        {
                            runtimePath = _client.GetServiceConfiguration()?.CommonParameters?.RuntimeStorageFolderPath;
                        }
                        catch
                        {
                            return FailedToConnect;
                        }

                        // The path is derived from the service's host name and runtime storage
                        // folder, and is kept for OpenFolder.
                        _folderPath = ANLoggerExtensions.GetRecalculationAuditLogPath(hostName, runtimePath);
                        if (!Directory.Exists(_folderPath))
                        {
                            return new ValidationResult(
                                false,
                                string.Format(LocalizedResources.RecalculationLogFolderDoesNotExist, _folderPath));
                        }

                        // A valid result carries no error content.
                        return new ValidationResult(true, null);
                    }, token).ContinueWith(
                taskResult =>
                    {
                        // The cancellation check also keeps Result from being read for a task that
                        // was cancelled before it started.
                        if (!token.IsCancellationRequested)
                        {
                            ValidationResult = taskResult.Result;
                        }
                    }, currentContext);
        }
    }
}
