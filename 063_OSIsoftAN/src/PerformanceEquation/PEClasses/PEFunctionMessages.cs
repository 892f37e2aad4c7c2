using OSIsoft.AN.PerformanceEquation.BuiltinFunctions;

namespace OSIsoft.AN.PerformanceEquation.PEClasses
{
    /// <summary>
    /// Asks the function cache to reload the built-in functions (EventAggregator message).
    /// </summary>
    internal sealed class ReloadFunctionsAsyncMessage
    {
    }

    /// <summary>
    /// Tells that the function cache holds (re)loaded built-in functions.
    /// </summary>
    internal sealed class LoadedFunctionsMessage
    {
        public PEFunctionGroups FunctionGroups { get; set; }
    }
}
