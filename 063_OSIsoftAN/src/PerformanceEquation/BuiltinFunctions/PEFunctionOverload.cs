/*
 * Holds one overload's input argument list, description, example text and optional output argument
 * list, all fixed at construction.
 */
namespace OSIsoft.AN.PerformanceEquation.BuiltinFunctions
{
    /// <summary>
    /// Holds the summary information for a function overload and the arguments for that overload.
    /// </summary>
    internal class PEFunctionOverload
    {
        private readonly PEFunctionArguments _arguments;
        private readonly string _description;
        private readonly string _example;
        private readonly PEFunctionArguments _outputArguments;

        internal PEFunctionOverload(PEFunctionArguments arguments, string description, string example, PEFunctionArguments outputArguments = null)
        {
            _arguments = arguments;
            _description = description;
            _example = example;
            // Overloads built by PEFunction.LoadOverloadsFromXmlElement pass no output arguments,
            // so OutputArguments is null for them; the argument list is stored as given, not
            // copied.
            _outputArguments = outputArguments;
        }

        public PEFunctionArguments Arguments { get { return _arguments; } }

        public string Description { get { return _description; } }

        public string Example { get { return _example; } }

        public PEFunctionArguments OutputArguments { get { return _outputArguments; } }
    }
}
