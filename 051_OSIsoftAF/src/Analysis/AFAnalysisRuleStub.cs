/*
 * Stands in for an analysis rule whose real implementation could not be started, so the analysis
 * still has a rule object that reports the failure instead of computing anything. Both
 * constructors record a description, either given directly or taken from the exception's message,
 * and write an ETW error trace when error tracing is enabled. On each evaluation, DefineVariables
 * adds one severe configuration exception that carries that description, and Run traces the same
 * text as an error and returns false. The config string is only held and saved back, and the rule
 * reports state passing as its only behavior.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Support;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Properties;
using ExceptionSeverity = OSIsoft.AF.Analysis.AFAnalysisErrorSeverity;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// This class represents an AFAnalysisRule that could not be
    /// properly started up, meaning that the corresponding .NET
    /// object type cannot be found or the .NET object type does
    /// not inherit from AFAnalysisRule.
    /// </summary>
    /// <remarks>
    /// When a .NET object type cannot be initialized, the analysis
    /// rule logic returns a default AFValue, by default, null.
    /// </remarks>
    [Serializable]
    [DebuggerDisplay("AFAnalysisRuleStub {GetMyName()}: '{ToString()}'")]
    sealed class AFAnalysisRuleStub : AFAnalysisRule
    {
        /// <summary>
        /// Set once by whichever constructor ran and returned by the Description override, so it is
        /// the message used by both the Run trace and the configuration exception.
        /// </summary>
        string _description;
        /// <summary>
        /// Holds whatever config text is assigned; nothing in this class parses or applies it.
        /// </summary>
        string _configString;

        #region Construction

        /// <summary>
        /// Initializes a new instance of the AFAnalysisRuleStub class.
        /// </summary>
        /// <param name="name">A name for the rule.</param>
        /// <param name="description">
        /// A detailed description for the analysis.
        /// </param>
        public AFAnalysisRuleStub(
            string name,
            string description)
            : base(name, description)
        {
            // Kept in this class because the Description override reads this field and not any
            // copy the base constructor stores.
            _description = description;

            // The guard skips the trace call entirely when error tracing is off, so creating a
            // stub is silent in that case.
            if (AFETWTrace.IsErrorEnabled)
                AFETWTrace.WriteError(NonTranslatable.ETW_CreatingAnalysisRuleStub_Description, name, description);
        }

        /// <summary>
        /// Initializes a new instance of the AFAnalysisRuleStub class.
        /// </summary>
        /// <param name="name">A name for the rule.</param>
        /// <param name="ex">
        /// The exception that describes why the rule cannot run.
        /// </param>
        public AFAnalysisRuleStub(
            string name,
            Exception ex)
            : base(name, ex.Message)
        {
            // The exception message doubles as the description, so the reason the rule could not
            // start is what Run and DefineVariables later report.
            _description = ex.Message;

            // The exception object itself is traced together with the rule name, not just its
            // message.
            if (AFETWTrace.IsErrorEnabled)
                AFETWTrace.WriteError(ex, false, NonTranslatable.ETW_CreatingAnalysisRuleStub, name);
        }

        #endregion


        /// <summary>
        /// Gets or sets the rule's config string, which contains any additional
        /// information required by the .NET analysis rule.
        /// Method is internal. Caller should use AFAnalysisRule.ConfigString, which is virtual.
        /// </summary>
        /// <value>A string representing arbitrary analysis rule-specific
        /// configuration data.</value>
        public override string ConfigString
        {
            [DebuggerStepThrough]
            get { return _configString; }
            set
            {
                // The field is assigned first and SaveConfigChanges is called on every set, with
                // no check for an unchanged value, so each assignment triggers a save.
                _configString = value;
                this.SaveConfigChanges();
            }
        }

        /// <summary>
        /// Gets the analysis's description.
        /// Method is internal. Caller should use AFAnalysisRule.Description, which is virtual.
        /// </summary>
        /// <value>The analysis's description.</value>
        public override string Description
        {
            [DebuggerStepThrough]
            get { return _description; }
        }

        /// <summary>
        /// The primary analysis rule method that is invoked when a analysis using
        /// this rule is to be evaluated. The stub traces its description as an error.
        /// </summary>
        /// <returns>
        /// Always false.
        /// </returns>
        public override bool Run()
        {
            // Every run reports the same stored reason as an error and yields false, no matter how
            // often the analysis is evaluated.
            TraceError(Description);
            return false;
        }

        /// <summary>
        /// This property is an internal implementation of a base class
        /// property. Please do not use.
        /// </summary>
        public override AFAnalysisRuleBehaviors SupportedBehaviors
        {
            // The AnalysisRuleStub passes state to the downstream analysis instead of breaking the state machine.
            get
            {
                // Only this single flag is returned, so no other behaviors are reported for a
                // stub.
                return AFAnalysisRuleBehaviors.SupportsStatePassing;
            }
        }

        /// <summary>
        /// The DefineVariables method is invoked each time the analysis is run,
        /// before calling the analysis rule's Run method. The stub adds a severe
        /// configuration exception describing why the rule cannot run.
        /// </summary>
        /// <param name="analysisRuleVariableDefinitions">
        /// The list of variable definitions whose configuration exceptions
        /// receive the stub's error.
        /// </param>
        /// <remarks>
        /// The DefineVariables method will be called each time the analysis to which the
        /// rule is attached is to be evaluated.
        /// </remarks>
        protected override void DefineVariables(AFAnalysisRuleVariableDefinitions analysisRuleVariableDefinitions)
        {
            // Overriding this method is important since it prevents every analysis that has
            // an AnalysisRule stub from trying to resolve its variables (i.e., locate and
            // estabish references for) its elements and attributes. This is an expensive
            // operation and therefore causes severe performance problems. The base class
            // AFAnalysisRule.DefineVariables does it for you by default.
            if (analysisRuleVariableDefinitions != null)
            {
                // Adds one Severe configuration exception carrying the rule name, its path and the
                // description on every evaluation; when the definitions object is null, nothing is
                // added and no error is raised.
                analysisRuleVariableDefinitions.ConfigurationExceptions.Add(
                    new AFAnalysisException(ExceptionSeverity.Severe, this, true, Name, this.GetPath(), Description)
                );
            }
        }
    }
}
