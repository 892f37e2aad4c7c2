using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Analysis.AnalysisRule;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AN;
using System;
using System.Linq;
using System.Text;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// Contains the name, writer methods, and default name for the SQC output attribute.
    /// </summary>
    internal static class SQCOutput
    {
        #region Public Const Readonly
        /// <summary>
        /// Output name for single output attribute instance
        /// </summary>
        public const string DefaultSingleOutputName = "Output";
        #endregion

        #region Public Methods
        /// <summary>
        /// Writes the output.
        /// </summary>
        /// <param name="state">SQC AF Analysis Rule state</param>
        /// <param name="value">Output value to write.</param>
        /// <returns>The computed event frame value</returns>
        public static AFValue WriteOutput(IAFAnalysisRuleState state, object value)
        {
            if (state == null)
            {
                throw new ArgumentNullException("state");
            }

            AFValue resultValue = ComposeAFValueFromObject(state, value);

            // The pattern value is always placed in the first output slot.
            state.Outputs[0] = resultValue;

            return resultValue;
        }

        /// <summary>
        /// Writes the event frame to the output.
        /// </summary>
        /// <param name="state">SQC AF Analysis Rule state</param>
        /// <param name="value">Output pattern value.</param>
        /// <param name="settings">SQC Settings</param>
        /// <returns>The computed event frame value</returns>
        public static AFValue WriteEventFrame(IAFAnalysisRuleState state, object value, SQCSettings settings)
        {
            if (state == null) throw new ArgumentNullException("state");
            if (settings == null) throw new ArgumentNullException("settings");

            // PrivateData must be the AnalysisSQC.PrivateData type, or this cast throws.
            AnalysisSQC.PrivateData privateData = (AnalysisSQC.PrivateData)state.PrivateData;

            // Captured before TryOpenOrUpdate changes the state, so a return to Normal can be
            // detected as the end of an alarm.
            bool wasAlarming = (privateData.CurrentState != AnalysisSQC.PrivateData.State.Closed);

            string description;
            AFValue resultValue = ComposeAFValueFromObject(state, value, out description);
            // The pattern text selects both the display-name resource key
            // ("N_SQCPattern_<pattern>_DisplayName") and the category lookup. A pattern that is
            // missing from GetPatternTests throws when it is not Normal.
            string pattern = resultValue.Value.ToString();
            bool isNormal = ANConfigStringParser.StringCompare(pattern, Patterns.Normal);

            string alarmTemplateName = UIResources.ResourceManager.GetString("N_SQCPattern_" + pattern + "_DisplayName");
            string alarmTemplateCategory = isNormal ? string.Empty : settings.GetPatternTests[pattern].ToString();
            AnalysisRule.EventFramePrivateDataBase<string>.TriggerContext triggerContext =
                new EventFramePrivateDataBase<string>.TriggerContext(
                    pattern, state.ExecutionTime, alarmTemplateName, alarmTemplateCategory);

            // Open event frames if alarming
            if (privateData.TryOpenOrUpdate(triggerContext))
            {
                SetEventFrameOutput(state, privateData, null);
            }

            // Close event frames if not alarming
            if (wasAlarming && isNormal)
            {
                // If the transition to Normal comes before the stored start time, the frame is
                // left open and an intermittent-input error is reported instead of ending it.
                if (triggerContext.TransitionTime < privateData.EventFrameStartTime.Value)
                {
                    state.Status = AFAnalysisRuleStatus.ErrorIntermittentInputIssues;
                    state.EvaluationError = SQCErrorSupport.CreateError(SQCError.EndEventPrecedesStartTime);
                    AFTrace.TraceDetail("Start time for the event frame of SQC is greater than the end time. Event frame is not ended.");
                    return resultValue;
                }

                // The description is applied only when the frame closes. Reset runs only after a
                // successful close, so a failed close keeps the open frame state.
                if (privateData.Close(triggerContext))
                {
                    SetEventFrameOutput(state, privateData, description);
                    privateData.Reset();
                }
            }

            return resultValue;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Converts the output array to output records.
        /// </summary>
        /// <param name="state">SQC AF Analysis Rule state</param>
        /// <param name="data">Output array</param>
        /// <param name="description">Description translated from pattern.</param>
        private static void SetEventFrameOutput(IAFAnalysisRuleState state, AnalysisSQC.PrivateData data, string description)
        {
            // always the alarm
            state.Outputs[0] = data.EventFrames[0];

            // A null description, passed when a frame is opened, leaves the frame's existing
            // description unchanged.
            if (!string.IsNullOrEmpty(description))
            {
                data.EventFrames[0].Description = description;
            }

            // acknowledgeable, so get the parent event frame
            if (data.EventFrames.Length == 2)
            {
                state.Outputs[1] = data.EventFrames[1];
            }
        }

        /// <summary>
        /// Creates an AFValue of the output value at the specified time.
        /// </summary>
        /// <param name="state">SQC AF Analysis Rule state</param>
        /// <param name="value">Output pattern value.</param>
        /// <returns>The AFValue with the specified time and value.</returns>
        private static AFValue ComposeAFValueFromObject(IAFAnalysisRuleState state, object value)
        {
            string description;
            return ComposeAFValueFromObject(state, value, out description);
        }

        /// <summary>
        /// Creates an AFValue of the output value at the specified time and optional description field.
        /// </summary>
        /// <param name="state">SQC AF Analysis Rule state</param>
        /// <param name="value">Output pattern value.</param>
        /// <param name="description">Description from computed event frame value.</param>
        /// <returns>The AFValue with the specified time and value.</returns>
        private static AFValue ComposeAFValueFromObject(IAFAnalysisRuleState state, object value, out string description)
        {
            AFValue resultValue = new AFValue();
            description = string.Empty;

            // An AFValue keeps its value and status but is re-stamped at ExecutionTime, and its
            // UOM is dropped.
            if (value != null && value is AFValue)
            {
                //  Event frame triggered on attribute - value is AFValue
                resultValue = new AFValue(
                    (value as AFValue).Value,
                    state.ExecutionTime,
                    null,
                    (value as AFValue).Status);
            }

            else if (value != null)
            {
                // Event frame triggered on time span - value can be string or Array
                object actualValue = value;

                // An array of at least 2 elements is read as {pattern, description}, and both
                // elements must be strings or the cast throws. A shorter array is stored as the
                // value itself.
                if (value is Array && (value as Array).Length >= 2)
                {
                    actualValue = (string)(value as Array).GetValue(0);
                    description = (string)(value as Array).GetValue(1);
                }

                resultValue = new AFValue(actualValue, state.ExecutionTime);
            }

            else
            {
                // no conditions
                resultValue = new AFValue(Patterns.Normal, state.ExecutionTime);
            }

            return resultValue;
        }
        #endregion
    }
}
