using System.Windows.Controls;
using OSIsoft.AF.Analysis;
using System;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Defines command to run and stop an analysis
    /// </summary>
    internal class ANRunAnalysisCommands : IANRunAnalysisCommands
    {
        ANCommand _enableAnalysisCommand = null;
        ANCommand _disableAnalysisCommand = null; 
        ANAnalysis _analysis;

        public ANRunAnalysisCommands(ANAnalysis analysis)
        {
            _analysis = analysis;
            _enableAnalysisCommand = null;
            _disableAnalysisCommand = null;
        }

        /// <summary>
        /// Run analysis command
        /// </summary>
        public ANCommand EnableAnalysis
        {
            get
            {
                if (_enableAnalysisCommand == null)
                {
                    // Built once. The command re-evaluates CanExecuteRun whenever the analysis
                    // raises a change for Status.
                    _enableAnalysisCommand = new ANCommand(LocalizedResources.N_EnableAnalysis,
                        notUsed => this.SetAnalysisToEnabled(),
                        unused => this.CanExecuteRun(),
                        _analysis,            // Listen for changes to this object
                        "Status");   // specifically the Status property

                    _enableAnalysisCommand = UITelemetry.WithTrace(_enableAnalysisCommand, UITelemetry.Action.Enable);
                }
                return _enableAnalysisCommand;
            }
        }

        private void SetAnalysisToEnabled()
        {
            // Status is set only when the helper returns true. Disabling has no such check-out
            // step.
            if (ANCheckInMessageBoxHelper.ShowAllCheckedOutObjectsByUserIfAnalysisIsCheckedOut(
                _analysis,
                LocalizedResources.N_CannotEnableCheckedOut,
                LocalizedResources.Q_WouldYouLikeToCheckInAndEnable,
                showAnalysisName: false))
            {
                _analysis.Status = AFStatus.Enabled;
            }
        }        

        /// <summary>
        /// Stop analysis command
        /// </summary>
        public ANCommand DisableAnalysis
        {
            get
            {
                if (_disableAnalysisCommand == null)
                {
                    _disableAnalysisCommand = _disableAnalysisCommand = new ANCommand(
                        LocalizedResources.P_DisableAnalysis,
                        notUsed => 
                        {
                            // Disabling sets the status directly, without the check-out prompt
                            // that enabling uses.
                            _analysis.Status = AFStatus.Disabled;
                        },
                        notUsed => this.CanExecuteStop(),
                        _analysis,          // Listen for changes to this object
                        "Status");   // specifically the Status property

                        _disableAnalysisCommand = _disableAnalysisCommand = UITelemetry.WithTrace(_disableAnalysisCommand, UITelemetry.Action.Disable);
                }
                return _disableAnalysisCommand;
            }
        }

        /// <summary>
        /// Indicates whether the RunAnalysis command should be enabled
        /// </summary>
        /// <returns>A validation result.</returns>        
        ValidationResult CanExecuteRun()
        {
            bool canExecute = false;
            string message = LocalizedResources.N_EnableAnalysis;
            if (_analysis != null)
            {
                // Enabled only when the analysis is not already enabled and CanExecute is true.
                // Otherwise the tooltip shows CanExecuteReason if it is non-empty, else the
                // default command text.
                if (_analysis.Status != AFStatus.Enabled && _analysis.CanExecute)
                {
                    canExecute = true;
                }
                else if (!string.IsNullOrEmpty(_analysis.CanExecuteReason))
                {
                    // Check to see if we have any details for a reason being displayed
                    message = _analysis.CanExecuteReason;
                }
            }

            // A null analysis always yields a disabled command with the default text.
            return new ValidationResult(canExecute, message);
        }

        /// <summary>
        /// Indicates whether the StopAnalysis command should be enabled
        /// </summary>
        /// <returns>A validation result.</returns>        
        ValidationResult CanExecuteStop()
        {
            bool canExecute = false;
            string message = LocalizedResources.P_DisableAnalysis;
            if (_analysis != null)
            {
                // This mirrors CanExecuteRun but tests against Disabled.
                if (_analysis.Status != AFStatus.Disabled && _analysis.CanExecute)
                {
                    canExecute = true;
                }
                else if (!string.IsNullOrEmpty(_analysis.CanExecuteReason))
                {
                    // Check to see if we have any details for a reason being displayed
                    message = _analysis.CanExecuteReason;
                }
            }

            return new ValidationResult(canExecute, message);
        }
    }
}
