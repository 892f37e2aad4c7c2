using OSIsoft.AN.Telemetry;
using System;
using static OSIsoft.AN.ANCommand;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// The user actions of the analysis screens that are traced to telemetry, where they were started
    /// from, and the wrapper that makes a command trace its action when it runs.
    /// </summary>
    internal static class UITelemetry
    {
        public enum Action
        {
            AnalysisDelete,
            AnalysisTemplateDelete,
            BackfillStatus_Cancel,
            Copy,
            CreateAnalysis,
            CreateAnalysisTemplate,
            Disable,
            Enable,
            Paste,
            PreviewResults_Export
        }

        public enum ActionSource
        {
            Unknown,
            Context_Menu,
            EditorAnalysesTab
        }

        private static readonly System.Action<string, string> _trace = (action, actionSource) =>
            ANTelemetryTrace.TraceUserActionData(action, actionSource ?? ActionSource.Unknown.ToString());

        /// <summary>
        /// Makes the command trace the action when it runs; the command parameter, when it is an
        /// ActionSource, names where it was started from.
        /// </summary>
        public static ANCommand WithTrace(ANCommand command, Action action)
        {
            return command?.WithTraceAction(_trace, action, parameter =>
                parameter is ActionSource ? new ParameterWithActionSource(executionParameter: parameter, actionSource: parameter.ToString()) : null);
        }
    }
}
