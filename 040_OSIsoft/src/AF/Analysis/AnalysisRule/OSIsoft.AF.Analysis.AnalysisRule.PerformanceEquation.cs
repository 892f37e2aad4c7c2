using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;
using OSIsoft.AF.EventFrame;
using OSIsoft.AN;
using OSIsoft.AN.PerformanceEquation;
using Constants = OSIsoft.AN.Constants;
using OSIsoft.AN.Telemetry;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text.RegularExpressions;

// suppress the style error for existing API methods that return generic List<T>
#pragma warning disable 3003

namespace OSIsoft.AF.Analysis.AnalysisRule
{
  /// <summary>
  /// Calculates an output value using a performance equation.
  /// </summary>
  /// <see cref="OSIsoft.AF.Analysis.AFAnalysisRule"/>
  [Serializable]
  [Guid("C33AE4CC-114C-4101-B537-E6C4A96E1C44")]
  [Description("PerformanceEquation;Runs a performance equation.")]
  public class PerformanceEquation : AFAnalysisRule
  {
    private const AFAnalysisRuleBehaviors Behavior = AFAnalysisRuleBehaviors.WriteOutputsOnly | AFAnalysisRuleBehaviors.NoResultsPerTrigger | AFAnalysisRuleBehaviors.NoModifyResultsWithForce;
    private readonly PEConfigStringParser _configuration;
    private string _expression;
    private AFAttribute _output;
    private AFAttributeTemplate _outputTemplate;
    private readonly ANPerformanceEquation _performanceEquation;
    private bool _wasInitializeAttributesCalled;
    private Exception _lastException;

    /// <summary>
    /// The character that separates equations.
    /// </summary>
    public static readonly char EquationSeparator = ';';

    /// <summary>
    /// Initializes a new instance of the <see cref="PerformanceEquation"/> class.
    /// </summary>
    public PerformanceEquation()
    {
      _configuration = new PEConfigStringParser();
      _performanceEquation = new ANPerformanceEquation();
    }

    /// <summary>
    /// Gets or sets the performance equation.
    /// </summary>
    /// <value>A performance equation that represents the calculation to be performed.</value>
    public string Expression
    {
      get { return _expression; }
      set
      {
        // Assigning the same expression again is a no-op, so it neither resets attribute
        // initialization nor saves configuration changes.
        if (!PEConfigStringParser.StringCompare(_expression, value))
        {
          _expression = value;
          // Replacing the whole configuration string drops every other name/value pair, so
          // afterwards the configuration holds only the Expression entry, and nothing when the
          // value is null.
          _configuration.Configuration = value;

          SetSourceExpressionAndUom(value);
          if (value != null)
          {
            _configuration.AddNameValue("Expression", value);
          }

          // The input set may differ for a new expression, so attribute variables must be rebuilt
          // on the next InitializeAttributes.
          _wasInitializeAttributesCalled = false;
          SaveConfigChanges();
        }
      }
    }

    /// <inheritdoc/>
    public override string ConfigString
    {
      get { return _configuration.Configuration; }
      set
      {
        if (!PEConfigStringParser.StringCompare(ConfigString, value))
        {
          _configuration.Configuration = value;

          // When the new configuration has no Expression entry, _expression becomes null but the
          // equation's source expression and initialization flag keep their old values.
          if (_configuration.ContainsName("Expression"))
          {
            _expression = _configuration.GetValue("Expression");
            SetSourceExpressionAndUom(_expression);
            _wasInitializeAttributesCalled = false;
          }
          else
          {
            _expression = null;
          }

          SaveConfigChanges();
        }
      }
    }

    /// <summary>
    /// Gets or sets an additional version of the configuration string that may be adjusted
    /// to remove elements necessary to evaluate the analysis outside of analysis engine
    /// context.
    /// </summary>
    public override string SimplifiedConfigString
    {
      get { return ResolvedExpression.ExpressionWithNameInputs; }
      set
      {
        // The value is first taken as a name-based expression and then replaced by its ID-and-name
        // form; both assignments go through Expression so each one saves configuration changes.
        Expression = value;

        string simple = ResolvedExpression.ExpressionWithIDNameInputs;
        Expression = simple;
      }
    }

    /// <inheritdoc/>
    public override AFAnalysisRuleBehaviors SupportedBehaviors
    {
      get { return Behavior; }
    }

    /// <summary>
    /// Gets a bool value indicating whether this PE rule requires restricted functions to be available on-demand.
    /// </summary>
    public bool HasOnDemandRestrictedFunctions { get { return _performanceEquation.HasOnDemandRestrictedFunctions; } }

    /// <summary>
    /// Gets a bool value indicating whether this PE rule has any Banned functions listed in the OnDemandBannedFunctions collection.
    /// If any, then the rule cannot be run on demand.
    /// </summary>
    public bool HasAnyOnDemandBannedFunctions { get { return ANPerformanceEquation.HasAnyOnDemandBannedFunctions(Expression); } }

    /// <summary>
    /// Gets a bool value indicating whether this PE rule requires time-variant functions to be present and to run on-demand.
    /// </summary>
    public bool HasOnDemandTimeVariantFunctions { get { return _performanceEquation.HasOnDemandTimeVariantFunctions; } }

    #region Editor

    /// <summary>
    /// Gets the type that provides the analysis rule editor interface.
    /// </summary>
    public override Type EditorType
    {
      get { return typeof(PEAnalysisRuleEditor); }
    }

    #endregion

    /// <summary>
    /// Gets a value indicating whether the analysis rule is configured.
    /// </summary>
    public override bool IsConfigured
    {
      get
      {
        if (!Equation.IsReady)
        {
          return false;
        }

        AFElementTemplate analysisTemplateTarget = GetAnalysisTemplateTarget();

        // Inputs are checked only when the rule is bound to an analysis, or to a template that has
        // a target element template; otherwise a ready equation counts as configured.
        if (this.Analysis != null || (AnalysisTemplate != null && analysisTemplateTarget != null ))
        {
          AFAttributeVariables attributes = GetAttributeVariables();
          var inputs = attributes.GetInputs();

          foreach (var input in inputs)
          {
            // An input that is not configured is accepted when it has no attribute or when the
            // attribute is backed by a PI point; only a non-point attribute that is not configured
            // fails the check.
            if (input.IsConfigured)
            {
              continue;
            }
            if (input.Attribute == null)
            {
              continue;
            }
            if (input.Attribute.PIPoint != null)
            {
              continue;
            }
            return false;
          }
        }
        return true;
      }
    }

    /// <summary>
    /// Gets an object representing the performance equation calculations data type.
    /// </summary>
    /// <value>A value of the class type representing the data type of the performance equation calculations.</value>
    public Type PEConfigurationDataType
    {
      get { return typeof(PEConfigurationData); }
    }

    /// <summary>
    /// Gets a string for displaying in a list view or other short list.
    /// </summary>
    public override string DisplayString
    {
      get { return ANPerformanceEquation.GetStrippedExpression(this.ToString()); }
    }

    #region Internal members

    internal IPEResolvedExpression ResolvedExpression
    {
      get
      {
        AFObject target = GetTarget(this);
        return new PEResolvedExpression(Expression, target);
      }
    }

    internal ANPerformanceEquation Equation
    {
      get
      {
        // The source expression is set lazily, so an equation built before Expression was assigned
        // is filled in on first access.
        if (string.IsNullOrEmpty(_performanceEquation.SourceExpression))
        {
          SetSourceExpressionAndUom(Expression);
        }

        return _performanceEquation;
      }
    }

    internal PEStatistics Statistics
    {
      get { return _performanceEquation.Statistics; }
    }

    #endregion

    /// <summary>
    /// Gets the telemetry aggregator that reports performance equation statistics.
    /// </summary>
    public static object GetTelemetryAggregator()
    {
      return new PlugInStatisticsReporter(new PEStatisticsObserver());
    }

    /// <summary>
    /// Runs the analysis rule on demand.
    /// </summary>
    public override bool Run()
    {
      var timer = new AFStopwatch();
      ANTrace.TraceDetail("Entering");

      try
      {
        AFValue result = null;
        try
        {
          // A MissingMethodException here falls back to evaluating at the event frame start time,
          // which assumes CurrentCase is an AFEventFrame; any other case type throws an
          // InvalidCastException that the outer catch turns into a false return.
          result = EvaluateUsingCache();
        }
        catch (MissingMethodException)
        {
          AFTime evaluationTime = ((AFEventFrame)CurrentCase).StartTime;
          result = Equation.Evaluate(evaluationTime);
        }

        // The last error is captured before the output is written, so a later exception can be
        // compared against the evaluation error by message.
        _lastException = Equation.LastError;
        _output.SetValue(result);

        if (result != null)
        {
          ANTrace.TraceDetail("Output Value = {0}; Timestamp = {1}", result.ToString(), result.Timestamp);
        }
        else
        {
          // A null result still clears the output through SetValue above and is reported as a
          // failed run.
          ANTrace.TraceDetail("Output Value = {0}; Timestamp = {1}", null, null);
          return false;
        }

        return true;
      }
      catch (Exception exception)
      {
        // Only a failure whose message differs from the previous one is traced, so an equation
        // that keeps failing the same way on every run is logged once rather than on every run.
        if ((_lastException == null) || (exception.Message != _lastException.Message))
        {
          ANTrace.TraceError(exception);
          _lastException = exception;
        }

        return false;
      }
      finally
      {
        ANTrace.TraceDetailWithDuration("Exiting", timer.ElapsedMilliseconds);
      }
    }

    /// <summary>
    /// Runs the analysis rule with the specified state.
    /// </summary>
    public override void Run(IAFAnalysisRuleState state)
    {
      var evaluationTimer = new AFStopwatch();
      ANTrace.TraceDetail("Entering");

      if (state == null)
      {
        throw new ArgumentNullException("state");
      }

      try
      {
        Equation.Evaluate(state);

        if (state.EvaluationError == null)
        {
          if (ANTrace.IsTraced(AFTraceSwitchLevel.Detail))
          {
            ANTrace.TraceDetail(
              "Output Value = {0}; Timestamp = {1}",
              state.Outputs[0] == null ? null : (state.Outputs[0] as AFValue).ToString(),
              ((state.Outputs[0] ?? new AFValue()) as AFValue).Timestamp);
          }
        }
        else
        {
          if (ANTrace.IsTraced(AFTraceSwitchLevel.Detail))
          {
            ANTrace.TraceDetail(
              "Calculation failed [{0}]; Timestamp = {1}",
              state.EvaluationError.Message,
              state.ExecutionTime);
          }
        }
      }
      finally
      {
        ANTrace.TraceDetailWithDuration("Exiting", evaluationTimer.ElapsedMilliseconds);
      }
    }

    /// <summary>
    /// Gets the analysis rule editor.
    /// </summary>
    /// <typeparam name="T">The type of the editor to get.</typeparam>
    /// <returns>The analysis rule editor.</returns>
    public override T GetEditor<T>()
    {
      // The lighter PerformanceEquationEditor is tried first; PEAnalysisRuleEditor is disposable,
      // so an instance that does not match T is disposed and not returned.
      if (typeof(T).IsAssignableFrom(typeof(PerformanceEquationEditor)))
      {
        return new PerformanceEquationEditor { AnalysisRule = this } as T;
      }
      if (typeof(T).IsAssignableFrom(typeof(PEAnalysisRuleEditor)))
      {
        IDisposable editor = new PEAnalysisRuleEditor(this, GetTarget(this));
        if (editor is T)
        {
          return (T)editor;
        }
        else
        {
          editor.Dispose();
          return null;
        }
      }
      return null;
    }

    /// <summary>
    /// Returns a <see cref="System.String"/> representing this <see cref="OSIsoft.AF.Analysis.AnalysisRule.PerformanceEquation"/>.
    /// </summary>
    /// <returns>A <see cref="System.String"/> representing this <see cref="OSIsoft.AF.Analysis.AnalysisRule.PerformanceEquation"/>.</returns>
    public override string ToString()
    {
      // Here we want to make sure that the whitespace is removed in a controlled way to
      // A) be consistent in our display in places like the PE Editor and
      // B) ensure tslash notation originally used in the expression gets resolved/restored
      //    with friendly names in the string.

      string eq = ResolvedExpression.ExpressionWithNameInputs;

      // Runs of whitespace collapse to one space, for example "a  +\n b" becomes "a + b"; null or
      // empty is returned as is.
      return string.IsNullOrEmpty(eq) ? eq : Regex.Replace(eq.Trim(), @"\s+", " ");
    }

    /// <summary>
    /// Gets a list of outputs produced by the analysis rule.
    /// </summary>
    /// <returns>A list of outputs produced by the analysis rule.</returns>
    public override AFAttributeList GetOutputs()
    {
      AFAttributeList list = new AFAttributeList();

      // Attributes are resolved lazily, so _output may still be null if no Output variable is
      // found and the list then holds a null entry.
      if (_output == null)
      {
        InitializeAttributes();
      }
      list.Add(_output);

      return list;
    }

    /// <summary>
    /// Returns the element template targeted by the analysis template, or null if there is none.
    /// </summary>
    internal AFElementTemplate GetAnalysisTemplateTarget()
    {
      try
      {
        return AnalysisTemplate != null ? AnalysisTemplateTargetWrapper() : null;
      }
      catch (MissingMethodException)
      {
        return null;
      }
    }

    /// <summary>
    /// Resolve the output to see if HistDataContext is supported. BannedOnDemandFunctions list will handle the other case.
    /// </summary>
    internal void RefreshFunctionAvailabilityContext(AFAnalysisRuleConfiguration configuration = null)
    {
      if (configuration == null) return;
      foreach (AFAnalysisRuleResolvedOutput output in configuration.ResolvedOutputs)
      {
        // Only outputs that use the Analysis data reference switch the equation to the HistData
        // function context.
        if (output.Attribute?.DataReferencePlugIn?.ID == Constants.DataReferenceIDs.Analysis)
        {
          _performanceEquation.FunctionAvailabilityContext = PEFunctionAvailabilityContext.HistData;
          if (IsNoOutputValue(output))
          {
            configuration.ConfigurationExceptions.Add(PEErrorSupport.CreateError(PEError.HistDataFunctionNotAvailableWithoutOutputSupport, AFAnalysisErrorSeverity.Error, new object[] { output.DisplayName }));
            // The method returns right after the first configuration error, leaving the HistData
            // context in place and skipping the reset to Default below.
            return;
          }
          if (_performanceEquation.FirstOnDemandBannedFunction != null)
          {
            configuration.ConfigurationExceptions.Add(PEErrorSupport.CreateError(PEError.NoHistDataFunctionSupport, AFAnalysisErrorSeverity.Error, new object[] { _performanceEquation.FirstOnDemandBannedFunction }));
            return;
          }
        }
      }
      // Reached when no output uses the Analysis data reference, or when the only matching outputs
      // passed both checks; the second case also resets the context to Default.
      _performanceEquation.FunctionAvailabilityContext = PEFunctionAvailabilityContext.Default;
    }

    /// <summary>
    /// Validates the configuration on load.
    /// </summary>
    internal void CheckForUnhandledExcludedInputs(AFAnalysisRuleConfiguration configuration = null)
    {
      if (configuration == null) return;
      var excludedInputs = configuration.ResolvedInputs.Where(i => i.Attribute != null && i.Attribute.IsExcluded);
      if (excludedInputs.Any())
      {
        // An excluded input counts as handled only when the equation checks it for a bad value and
        // its mapped path equals that input name exactly, so the match is case-sensitive.
        var badValInputNames = _performanceEquation.InputsValidatedForbadValue.Select(i => i.Name).Distinct();
        var unhandledExcludedInputs = excludedInputs.Where(inp => !badValInputNames.Any(inp2 => inp2 == inp.MappedPath));
        if (unhandledExcludedInputs.Any())
        {
          // This is reported as Critical, and all unhandled inputs are listed in one message, each
          // name in single quotes and separated by commas.
          configuration.ConfigurationExceptions.Add(PEErrorSupport.CreateError(PEError.UnhandledExcludedInputFound, AFAnalysisErrorSeverity.Severe, new object[]
          {
            string.Join(", ", unhandledExcludedInputs.Select(ex => $"'{ex.Attribute.Name}'"))
          }));
        }
      }
    }

    protected override void ResolveConfiguration(AFObject target)
    {
      // A given PE expression has GUID based representations and namespace
      // qualified names throughout.  When the target is fully resolved and known,
      // we want to ensure that the object is whitespace-adjusted at the proper times
      // and converted to a convenient resolved expression.
      var resolved = new PEResolvedExpression(Expression, target);

      // Assigning through Expression saves the configuration and resets attribute initialization,
      // unless the ID-based form is equal to the current expression.
      Expression = resolved.ExpressionWithIDNameInputs;
    }

    #region Described By Configuration

    /// <summary>
    /// Creates the analysis rule variable definitions.
    /// </summary>
    /// <param name="analysisRuleVariableDefinitions"></param>
    protected override void DefineVariables(AFAnalysisRuleVariableDefinitions analysisRuleVariableDefinitions)
    {
      // Use the helper class to check the syntax
      Equation.DefineVariables(analysisRuleVariableDefinitions);
    }


    /// <summary>
    /// Initialize the analysis to result the outcome in attribute.
    /// </summary>
    protected override void Initialize(AFAnalysisRuleConfiguration analysisRuleConfiguration)
    {
      // The function context must be set before the equation initializes, and both checks add
      // their errors to the configuration instead of throwing.
      RefreshFunctionAvailabilityContext(analysisRuleConfiguration);
      CheckForUnhandledExcludedInputs(analysisRuleConfiguration);
      Equation.Initialize(analysisRuleConfiguration);
    }

    /// <summary>
    /// Converts the specified error code to a localized error message.
    /// </summary>
    /// <param name="errorCode">The error to convert.</param>
    /// <param name="isSdkError">true if the specified error code is defined by the SDK; otherwise, false.</param>
    /// <param name="culture">The culture for the localization.</param>
    /// <param name="args">The variable number of error message arguments.</param>
    protected override string ErrorToLocalizedString(Int32 errorCode, bool isSdkError, CultureInfo culture, params Object[] args)
    {
      string ret = Resources.Unknown;
      try
      {
        // Formatting errors in a message are returned as the exception text, so a caller gets
        // readable text rather than an exception; Resources.Unknown is returned only if some other
        // path leaves ret unchanged.
        ret = isSdkError ? base.ErrorToLocalizedString(errorCode, isSdkError, culture, args) : PEErrorSupport.ErrorToLocalizedString(errorCode, culture, args);
      }
      catch (ArgumentException x)
      {
        ANTrace.TraceError(x);
        ret = x.Message;
      }
      catch (FormatException x)
      {
        ANTrace.TraceError(x);
        ret = x.Message;
      }

      return ret;
    }


    protected override void InitializeAttributes()
    {
      // A change of analysis target also updates the equation's target and forces attributes to be
      // resolved again.
      if (IsTargetChanged())
      {
        _wasInitializeAttributesCalled = false;
      }

      if (!_wasInitializeAttributesCalled)
      {
        ICollection<string> inputNames = Equation.GetInputAttributeNames();

        try
        {
          // Older SDKs without ClearAttributeVariables keep their previous variables.
          ClearAttributeVariablesMissingMethodWrapper();
        }
        catch (MissingMethodException)
        {
        }

        if (inputNames != null)
        {
          foreach (string name in inputNames)
          {
            // These locals are fresh for each input name, so a name that does not resolve leaves
            // the attribute null and no input is bound for it.
            AFAttribute attribute = null;
            AFAttributeTemplate attributeTemplate = null;
            SetAttributeOrTemplate(name, AFAttributeVariableType.Input, ref attribute, ref attributeTemplate);

            if (attribute != null)
            {
              // An input is bound only if its attribute belongs to an element, has a PI point, or
              // is named in the variable mapping.
              if (attribute.Element != null || attribute.PIPoint != null || VariableMapping.Contains(attribute.Name))
              {
                Equation.SetInput(name, attribute);
              }
            }
          }
        }

        SetAttributeOrTemplate("Output", AFAttributeVariableType.Output, ref _output, ref _outputTemplate);

        // The flag is set even when the output could not be found, so a later call does not retry
        // until the target or the expression changes.
        _wasInitializeAttributesCalled = true;
      }
    }

    #endregion

    #region Private Helpers
    private static void UomResolverWrapper(ANPerformanceEquation eqn, PISystem piSystem)
    {
      ANPerformanceEquation.SetUomResolver(eqn, piSystem);
    }

    private static bool IsNoOutputValue(AFAnalysisRuleResolvedOutput output)
    {
      if (output == null) return false;

      RuntimeFeatures.Output outputBehaviors = output.Description.GetEnumFeature<RuntimeFeatures.Output>("Features");
      return outputBehaviors.HasFlag(RuntimeFeatures.Output.NoOutputValues);
    }

    private void SetSourceExpressionAndUom(string expression)
    {
      try
      {
        UomResolverWrapper(_performanceEquation, PISystem);
      }
      catch (MissingMethodException)
      {
        // A missing UOM resolver only disables unit conversion; the expression is still set below.
        ANTrace.TraceWarning("UomResolver is not available.  Update to AF Client 2.6 or later for UOM conversion functionality.");
      }

      _performanceEquation.SourceExpression = expression;
    }

    private AFValue EvaluateUsingCache()
    {
      return Equation.Evaluate(CurrentCase);
    }

    private void ClearAttributeVariablesMissingMethodWrapper()
    {
      ClearAttributeVariables();
    }

    private void SetAttributeOrTemplate(string name, AFAttributeVariableType type, ref AFAttribute attribute, ref AFAttributeTemplate template)
    {
      try
      {
        AFObject target = GetAttributeOrTemplateWrapper(name, type);
        if (target != null)
        {
          if (target.Identity == AFIdentity.Attribute)
          {
            attribute = target as AFAttribute;
          }
          else if (target.Identity == AFIdentity.AttributeTemplate)
          {
            template = target as AFAttributeTemplate;
          }
        }
      }
      catch (MissingMethodException)
      {
        // The fallback path can return only an attribute, so no template is resolved on older
        // SDKs.
        attribute = GetAttribute(name, type);
      }
    }

    private AFObject GetAttributeOrTemplateWrapper(string name, AFAttributeVariableType variableType)
    {
      return GetAttributeOrTemplate(name, variableType);
    }

    private bool IsTargetChanged()
    {
      var changed = false;

      if (this.Analysis != null && !ReferenceEquals(Equation.Target, this.Analysis.Target))
      {
        changed = true;
        Equation.Target = this.Analysis.Target;
      }

      return changed;
    }

    private AFElementTemplate AnalysisTemplateTargetWrapper()
    {
      return AnalysisTemplate.Target;
    }
    #endregion
  }
}
