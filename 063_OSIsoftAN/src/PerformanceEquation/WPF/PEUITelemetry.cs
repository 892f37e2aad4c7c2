/*
 * Exposes two shared delegates. Trace records a user action and its source through
 * ANTelemetryTrace with no extra data. OnlyActionSourceParameter wraps any non-null object's
 * ToString() as the action source of a ParameterWithActionSource and maps null to null.
 */
using static OSIsoft.AN.ANCommand;
using OSIsoft.AN.Telemetry;
using System;

namespace OSIsoft.AN.PerformanceEquation.WPF
{
    internal static class PEUITelemetry
    {
        private static Action<string, string> _trace = (action, actionSource) => 
          { ANTelemetryTrace.TraceUserActionData(action, actionSource, null); };

        private static Func<object, ParameterWithActionSource> _onlyActionSourceParameter = object_actionSourceParameter =>
        {
            if (object_actionSourceParameter != null)
            {
                return new ParameterWithActionSource(executionParameter: null, actionSource: object_actionSourceParameter.ToString());
            }
            return null;
        };

        public static Action<string, string> Trace => _trace;

        public static Func<object, ParameterWithActionSource> OnlyActionSourceParameter => _onlyActionSourceParameter;
    }
}
