using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using OSIsoft.AN.PerformanceEquation.Evaluation;
using OSIsoft.AN.PerformanceEquation.Parse;

namespace OSIsoft.AN.PerformanceEquation
{
    /// <summary>
    /// A performance equation: its text, parsed into an evaluation tree, evaluated for an analysis
    /// (through the analysis rule state) or on its own against a target element.
    /// </summary>
    internal sealed class ANPerformanceEquation
    {
        private string _sourceExpression;
        private PEParser _parser;
        private PENodeBuilder _builder;
        private Exception _lastError;
        private IPEUomResolver _uomResolver;
        private readonly PEContext _context = new PEContext(null);

        /// <summary>
        /// The names of the built-in functions.
        /// </summary>
        public static string[] Functions => PELexClass.GetFunctionList().ToArray();

        /// <summary>
        /// The operators and keywords.
        /// </summary>
        public static string[] Operators => PELexClass.GetOperatorList().ToArray();

        /// <summary>
        /// The text of the equation. Setting it parses it: IsReady tells whether it can be evaluated,
        /// LastError why not.
        /// </summary>
        public string SourceExpression
        {
            get { return _sourceExpression; }
            set
            {
                _sourceExpression = value;
                Parse();
            }
        }

        /// <summary>
        /// The element (or other object) that inputs are resolved against when the equation is
        /// evaluated on its own.
        /// </summary>
        public object Target
        {
            get { return _context.Target; }
            set { _context.Target = value; }
        }

        /// <summary>
        /// Whether the equation parsed without errors.
        /// </summary>
        public bool IsReady => _builder != null;

        /// <summary>
        /// The error of the last parse or evaluation, or null.
        /// </summary>
        public Exception LastError => _lastError;

        public PEStatistics Statistics => _builder?.Statistics;

        public PEFunctionAvailabilityContext FunctionAvailabilityContext { get; set; }

        /// <summary>
        /// The inputs that the equation tests with BadVal.
        /// </summary>
        public IEnumerable<AFAnalysisRuleInputDefinition> InputsValidatedForbadValue =>
            _builder?.InputsValidatedForbadValue ?? Enumerable.Empty<AFAnalysisRuleInputDefinition>();

        public string FirstOnDemandBannedFunction
        {
            get
            {
                string name;
                return _parser != null && _parser.GetTokens().AnyTokenOnDemandBanned(out name) ? name : null;
            }
        }

        public bool HasOnDemandRestrictedFunctions
        {
            get
            {
                string name;
                return _parser != null && _parser.GetTokens().AnyTokenOnDemandRestricted(out name);
            }
        }

        public bool HasOnDemandTimeVariantFunctions
        {
            get
            {
                string name;
                return _parser != null && _parser.GetTokens().AnyTokenOnDemandTimeVariant(out name);
            }
        }

        /// <summary>
        /// Parses the source expression again; a syntax error is thrown.
        /// </summary>
        public void CheckSyntax()
        {
            if (!Parse())
            {
                throw _lastError;
            }
        }

        private bool Parse()
        {
            _builder = null;
            _lastError = null;
            _context.ClearOutputs();
            _parser = new PEParser(_sourceExpression ?? string.Empty);
            if (!_parser.Parse())
            {
                _lastError = _parser.GetError();
                return false;
            }
            try
            {
                _builder = new PENodeBuilder(_parser, _uomResolver);
                // Inputs resolve again against the new list of inputs.
                _context.ClearInputs();
                return true;
            }
            catch (Exception e)
            {
                _lastError = e;
                return false;
            }
        }

        /// <summary>
        /// Names of the attributes the equation reads.
        /// </summary>
        public ICollection<string> GetInputAttributeNames()
        {
            if (_parser == null)
            {
                return null;
            }
            return _parser.InputAndTypeList.Where(i => i.InputType == AFAnalysisInputType.Attribute).Select(i => i.Name).ToList();
        }

        /// <summary>
        /// Supplies the attribute for an input when the equation is evaluated on its own.
        /// </summary>
        public void SetInput(string name, AFAttribute attribute)
        {
            if (_builder != null)
            {
                _context.SetAttribute(name, attribute, _builder.ConstantData.InputAndTypeList);
            }
        }

        /// <summary>
        /// Declares the inputs and outputs of the equation to the analysis rule.
        /// </summary>
        public void DefineVariables(AFAnalysisRuleVariableDefinitions definitions)
        {
            if (definitions == null)
            {
                throw new ArgumentNullException(nameof(definitions));
            }
            if (_builder == null)
            {
                definitions.ConfigurationExceptions.Add(_lastError as AFAnalysisException ?? PEErrorSupport.CreateError(_lastError ?? PEErrorSupport.CreateError(PEError.SourceExpressionNotSet)));
                return;
            }
            foreach (var input in _builder.ConstantData.InputAndTypeList)
            {
                definitions.Inputs.Add(input);
            }
            foreach (var output in _builder.ConstantData.Outputs)
            {
                string description = output.Features == RuntimeFeatures.Output.None ? null : RuntimeFeatures.CreateFeature(output.Features);
                definitions.Outputs.Add(new AFAnalysisRuleOutputDefinition(output.Name, AFAnalysisOutputType.SingleValue, null, description));
            }
        }

        /// <summary>
        /// Checks the resolved configuration: every function must be able to read its attributes.
        /// </summary>
        public void Initialize(AFAnalysisRuleConfiguration configuration)
        {
            if (configuration == null)
            {
                return;
            }
            if (_builder == null)
            {
                configuration.ConfigurationExceptions.Add(_lastError as AFAnalysisException ?? PEErrorSupport.CreateError(PEError.SourceExpressionNotSet));
                return;
            }
            _builder.EvaluationTree.CheckSupportedMethods(configuration, _builder.ConstantData);
        }

        /// <summary>
        /// Evaluates the equation for an analysis: the inputs are those of the state (in the order
        /// of DefineVariables), the results go to its outputs; an error goes to EvaluationError.
        /// </summary>
        public void Evaluate(IAFAnalysisRuleState state)
        {
            if (state == null)
            {
                throw new ArgumentNullException(nameof(state));
            }
            state.EvaluationError = null;
            if (_builder == null)
            {
                state.EvaluationError = _lastError ?? PEErrorSupport.CreateError(PEError.SourceExpressionNotSet);
                state.Status = AFAnalysisRuleStatus.ConfigurationError;
                return;
            }

            PEConstantData constantData = _builder.ConstantData;
            if (_builder.NrOfStateFunctionInputs > 0 && !(state.PrivateData is PEPrivateData))
            {
                state.PrivateData = new PEPrivateData(_builder.NrOfStateFunctionInputs);
            }

            var peData = new PETransientData(constantData.Outputs.Count, _uomResolver);
            PEValue result;
            try
            {
                result = _builder.EvaluationTree.Evaluate(state, constantData, peData);
            }
            catch (AFAnalysisException e)
            {
                // Missing inputs stop the whole calculation.
                state.EvaluationError = e;
                state.Status = AFAnalysisRuleStatus.RuntimeFailure;
                return;
            }

            var failures = new List<Exception>();
            bool explicitOutputs = constantData.ExplicitSymbolList.Count > 0;
            for (int i = 0; i < constantData.Outputs.Count; i++)
            {
                PEValue value = explicitOutputs ? peData.IntermediateValues[i] : result;
                AFValue afValue;
                if (value == null)
                {
                    afValue = null;
                }
                else if (value.IsError)
                {
                    var error = value.Error;
                    if (error != null && explicitOutputs && string.IsNullOrEmpty(error.Source))
                    {
                        error.Source = constantData.Outputs[i].Name;
                    }
                    failures.Add(error);
                    afValue = PEValue.CalcFailed.ToAFValue(state.ExecutionTime);
                }
                else
                {
                    afValue = value.ToAFValue(state.ExecutionTime);
                }
                SetOutput(state, i, afValue);
            }

            if (failures.Count == 1)
            {
                state.EvaluationError = failures[0] as AFAnalysisException ?? PEErrorSupport.CreateError(failures[0]);
            }
            else if (failures.Count > 1)
            {
                state.EvaluationError = PEErrorSupport.CreateEvaluationException(Resources.AggregateError, failures, AFAnalysisErrorSeverity.Error);
            }
            state.Status = failures.Count > 0 ? AFAnalysisRuleStatus.RuntimeWarning : AFAnalysisRuleStatus.Normal;
        }

        /// <summary>
        /// Evaluates the equation on its own at a time, reading the inputs from the target (or from
        /// the attributes given with SetInput). Returns the first output; LastError tells of a failure.
        /// </summary>
        public AFValue Evaluate(AFTime executionTime)
        {
            if (_builder == null)
            {
                return null;
            }
            PEConstantData constantData = _builder.ConstantData;
            bool? resolved = null;
            if (_context.Inputs == null || _context.Inputs.Count != constantData.InputAndTypeList.Count)
            {
                _context.ResolveAllInputs(constantData.InputAndTypeList);
            }
            resolved = _context.AreAllInputsResolved(_builder.EvaluationTree, constantData);
            if (resolved == false)
            {
                _lastError = _context.EvaluationError ?? PEErrorSupport.CreateError(PEError.FunctionRequiresValidAttribute, AFAnalysisErrorSeverity.Error,
                    string.Join(", ", constantData.InputAndTypeList.Where((input, i) => _context.Inputs[i] == null).Select(input => input.Name)), PELexClass.tokenToString(PELexClass.TAG));
                return null;
            }

            _context.ExecutionTime = executionTime;
            _context.InitializeOutputs(constantData.Outputs);
            Evaluate(_context);
            _lastError = _context.EvaluationError;
            return _context.Outputs.Count > 0 ? _context.Outputs[0] as AFValue : null;
        }

        /// <summary>
        /// Evaluates the equation for a case (or event frame): at its start time, against its target.
        /// </summary>
        public AFValue Evaluate(AFCase currentCase)
        {
            if (currentCase == null)
            {
                throw new ArgumentNullException(nameof(currentCase));
            }
            if (currentCase.Target != null && !ReferenceEquals(Target, currentCase.Target))
            {
                Target = currentCase.Target;
            }
            return Evaluate(currentCase.StartTime);
        }

        private static void SetOutput(IAFAnalysisRuleState state, int index, AFValue value)
        {
            if (state.Outputs == null)
            {
                return;
            }
            if (index < state.Outputs.Count)
            {
                state.Outputs[index] = value;
            }
            else if (!state.Outputs.IsReadOnly)
            {
                state.Outputs.Add(value);
            }
        }

        #region static helpers

        /// <summary>
        /// Lets the equation resolve units of measure through a PI System's unit database.
        /// </summary>
        public static void SetUomResolver(ANPerformanceEquation equation, PISystem piSystem)
        {
            if (equation == null)
            {
                return;
            }
            var resolver = piSystem == null ? null : new PEUomResolver(piSystem.UOMDatabase);
            if (!ReferenceEquals(equation._uomResolver, resolver))
            {
                equation._uomResolver = resolver;
                if (equation._sourceExpression != null)
                {
                    equation.Parse();
                }
            }
        }

        public static bool HasAnyOnDemandBannedFunctions(string expression)
        {
            if (string.IsNullOrEmpty(expression))
            {
                return false;
            }
            var parser = new PEParser(expression);
            parser.Parse(false);
            string name;
            return parser.GetTokens().AnyTokenOnDemandBanned(out name);
        }

        /// <summary>
        /// The expression as a list shows it: without comments and annotations, on one line.
        /// </summary>
        public static string GetStrippedExpression(string expression)
        {
            if (string.IsNullOrEmpty(expression))
            {
                return expression;
            }
            var parser = new PEParser(expression);
            parser.Parse(false);
            var sb = new StringBuilder();
            foreach (var token in FilterAnnotations(parser.GetTokens(), false))
            {
                sb.Append(token.IsComment ? " " : token.Value);
            }
            return Regex.Replace(sb.ToString().Trim(), @"\s+", " ");
        }

        /// <summary>
        /// The tokens without the annotations (unless they are kept).
        /// </summary>
        public static IEnumerable<PEToken> FilterAnnotations(IEnumerable<PEToken> tokens, bool keepAnnotations)
        {
            if (tokens == null)
            {
                return Enumerable.Empty<PEToken>();
            }
            return keepAnnotations ? tokens : tokens.Where(t => !t.IsAnnotation).ToList();
        }

        public static bool IsEventFrameInputType(AFAnalysisInputType inputType)
        {
            return inputType == AFAnalysisInputType.EventFrame;
        }

        /// <summary>
        /// The input that stands for the event frame the analysis runs for.
        /// </summary>
        public static AFAnalysisRuleInputDefinition CreateEventFrameInputDefinition(string name)
        {
            return string.IsNullOrEmpty(name) ? null : new AFAnalysisRuleInputDefinition(name, AFAnalysisInputType.EventFrame);
        }

        #endregion
    }
}
