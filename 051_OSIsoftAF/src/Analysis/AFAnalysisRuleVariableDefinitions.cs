using System;
using System.Collections.Generic;
using OSIsoft.AF.Diagnostics;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// Used to maintain a set of inputs, outputs, and other data that are
    /// required to perform planning for an analysis rule and execute
    /// the evaluation phase of an analysis rule.
    /// This instance should be regarded as a snapshot in time, and may become outdated due to asynchronous updates in the data source.
    /// </summary>
    public sealed class AFAnalysisRuleVariableDefinitions
    {
        #region Definitions
        private readonly AFAnalysisRule _analysisRule;
        private readonly AFObject _target;
        private readonly List<AFAnalysisRuleInputDefinition> _inputs;
        private readonly List<AFAnalysisRuleOutputDefinition> _outputs;
        private readonly IList<AFAnalysisRuleVariableDefinitions> _childRuleVariableDefinitionsList;

        private List<AFAnalysisException> _configurationExceptions;
        #endregion
        #region Construction
        /// <summary>
        /// Initializes a new instance of the AFAnalysisRuleVariableDefinitions. The target is loaded via AnalysisRule.GetTarget.
        /// </summary>
        /// <param name="analysisRule">The analysis rule that will use these variable definitions.</param>
        public AFAnalysisRuleVariableDefinitions(AFAnalysisRule analysisRule) :
            this(analysisRule,  AFAnalysisRule.GetTarget(analysisRule))
        {
        }

        /// <summary>
        /// Initializes a new instance of the AFAnalysisRuleVariableDefinitions to target the specified
        /// <see cref="AFObject"/> as the target of the analysis.
        /// </summary>
        /// <param name="analysisRule">The analysis rule that will use these variable definitions.</param>
        /// <param name="target">The target object for performing analysis.
        /// The type of the target must be compatible with the analysis rule.
        /// For element targeting analyis rules, the target must be an <see cref="AFElement"/> or <see cref="AFElementTemplate"/>.
        /// For event triggered analysis rules, target must be an <see cref="AFEventFrame"/> or <see cref="AFEventFrameTemplate"/>.
        /// Element relative analysis rules that specify an EventFrame element template are also supported.
        /// </param>
        public AFAnalysisRuleVariableDefinitions(AFAnalysisRule analysisRule, AFObject target)
        {
            // The target is checked before anything else, so an incompatible target fails even
            // when no rule is given.
            AFAnalysisRule.AssertIsCompatibleTarget(target);

            // Rules without state passing are refused here; a null rule is allowed and produces a
            // definition with no children.
            if (analysisRule != null && (analysisRule.SupportedBehaviors & AFAnalysisRuleBehaviors.SupportsStatePassing) == 0)
            {
                throw new ArgumentException(AFSupport.FormatString(Properties.Resources.ERR_AFANALYSISERROR_REQUIRESSTATEPASSINGSUPPORT, "AFAnalysisRuleVariableDefinitions"));
            }

            _target = target;
            _analysisRule = analysisRule;

            _inputs = new List<AFAnalysisRuleInputDefinition>();
            _outputs = new List<AFAnalysisRuleOutputDefinition>();

            if (_analysisRule != null)
            {
                if (_analysisRule.HasChildren)
                {
                    // One entry per child rule keeps the index the same as the rule's own
                    // AnalysisRules list.
                    List<AFAnalysisRuleVariableDefinitions> tempChildRuleVariableDefinitions = new List<AFAnalysisRuleVariableDefinitions>(_analysisRule.AnalysisRules.Count);
                    for (int i = 0; i < _analysisRule.AnalysisRules.Count; ++i)
                    {
                        AFAnalysisRule childRule = AnalysisRule.AnalysisRules[i];
                        if ((childRule.SupportedBehaviors & AFAnalysisRuleBehaviors.SupportsStatePassing) == AFAnalysisRuleBehaviors.SupportsStatePassing)
                        {
                            AFAnalysisRuleVariableDefinitions childRuleVariableDefinitions = childRule.GetVariableDefinitions(Target);
                            tempChildRuleVariableDefinitions.Add(childRuleVariableDefinitions);
                        }
                        else
                        {
                            // A null placeholder keeps the position of a child rule that does not
                            // support state passing.
                            tempChildRuleVariableDefinitions.Add(null);
                        }
                    }

                    _childRuleVariableDefinitionsList = tempChildRuleVariableDefinitions.AsReadOnly();
                }
            }

            if (_childRuleVariableDefinitionsList == null)
            {
                // Always non-null, so callers can test Count without a null check.
                _childRuleVariableDefinitionsList = FixedSizeList<AFAnalysisRuleVariableDefinitions>.Empty;
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets the <see cref="AFAnalysisRule"/> that the <see cref="Inputs"/>
        /// and <see cref="Outputs"/> are defined against.
        /// </summary>
        public AFAnalysisRule AnalysisRule
        {
            get { return _analysisRule; }
        }

        /// <summary>
        /// Gets the <see cref="AFObject"/> object selected as the target of
        /// the analysis.
        /// </summary>
        public AFObject Target
        {
            get { return _target; }
        }

        /// <summary>
        /// Gets the list of inputs considered for analysis to be performed
        /// on the Target element.
        /// </summary>
        public IList<AFAnalysisRuleInputDefinition> Inputs
        {
            get { return _inputs; }
        }

        /// <summary>
        /// Gets the list of outputs considered for analysis to be performed
        /// on the Target element.
        /// </summary>
        public IList<AFAnalysisRuleOutputDefinition> Outputs
        {
            get { return _outputs; }
        }

        /// <summary>
        /// Gets user-defined private data.
        /// </summary>
        /// <remarks>
        /// This field may contain any user-defined data, but it must be
        /// either serializable or an <see cref="AFObject"/>. Objects of other
        /// types will not be available for the evaluation phase if the
        /// configuration is submitted for asynchronous resolution (when the
        /// evaluation occurs, a new deserialized instance will be created).
        /// </remarks>
        public object PrivateData { get; set; }

        /// <summary>
        /// Indicates whether the <see cref="ConfigurationExceptions"/> collection contains any exceptions.
        /// </summary>
        public bool HasExceptions
        {
            get
            {
                return _configurationExceptions != null && _configurationExceptions.Count > 0;
            }
        }

        /// <summary>
        /// A collection of expected exceptions encountered during configuration.
        /// The <see cref="ICollection{T}"/> is mutable. The default implementation of
        /// <see cref="AnalysisRule.CreateEvaluationInstance"/> will skip the evaluation phase, and this
        /// <see cref="AFAnalysisRuleConfiguration"/> will not be saved when <see cref="AFAnalysisRule.PlanEvaluation"/>
        /// contains <see cref="AFAnalysisException"/>.
        /// </summary>
        public ICollection<AFAnalysisException> ConfigurationExceptions
        {
            get
            {
                if (_configurationExceptions == null)
                {
                    _configurationExceptions = new List<AFAnalysisException>();
                }
                return _configurationExceptions;
            }
        }

        /// <summary>
        /// Indicates that the PI AFSDK should bypass the resolution of all inputs.
        /// </summary>
        public bool IsInputResolutionSuppressed { get; set; }

        /// <summary>
        /// Indicates that the PI AFSDK should bypass the resolution of all outputs,
        /// which will prevent the evaluation phase from performing any writes into PI Points.
        /// Calculations will still run normally and can write into PI Points by executing out-of-band
		/// PI Point writes from within the data references.
        /// </summary>
        public bool IsOutputResolutionSuppressed { get; set; }

        /// <summary>
        /// Gets any child analysis rule variable definitions associated with this variable definition.
        /// Returns empty list if none..
        /// </summary>
        public IList<AFAnalysisRuleVariableDefinitions> ChildAnalysisRuleVariableDefinitions
        {
            get
            {
                return _childRuleVariableDefinitionsList;
            }
        }
        #endregion
        #region Internal Methods
        internal AFAnalysisRuleConfiguration ResolveConfiguration()
        {
            // A rule may supply its own configuration; without a rule the default constructor
            // resolves these definitions directly.
            if (_analysisRule != null)
            {
                return _analysisRule.GetConfiguration(this);
            }

            return new AFAnalysisRuleConfiguration(this);
        }

        internal AFAnalysisRuleTargetLoadMode GetTargetLoadMode()
        {
            // Any input anywhere in the hierarchy that needs children makes the whole target load
            // with children; otherwise TargetOnly is returned.
            foreach (var analysisRuleVariableDefinitions in GetDefinitionObjectsInHierarchy())
            {
                // Each definition in the hierarchy uses a variable map built from its own rule.
                AFVariableMap variableMap = AFVariableMap.Create(analysisRuleVariableDefinitions.AnalysisRule);

                foreach (var input in analysisRuleVariableDefinitions.Inputs)
                {
                    if (input.GetTargetLoadMode(variableMap) == AFAnalysisRuleTargetLoadMode.Children)
                    {
                        return AFAnalysisRuleTargetLoadMode.Children;
                    }
                }
            }

            return AFAnalysisRuleTargetLoadMode.TargetOnly;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Breadth-first walk like the one in AFAnalysisRuleConfiguration; null children are
        /// skipped, and the walk ends when no entries remain.
        /// </summary>
        private IEnumerable<AFAnalysisRuleVariableDefinitions> GetDefinitionObjectsInHierarchy()
        {
            AFAnalysisRuleVariableDefinitions currentConfiguration = this;
            Queue<AFAnalysisRuleVariableDefinitions> definitionsToExamine = null;

            while (currentConfiguration != null)
            {
                yield return currentConfiguration;

                if (currentConfiguration.ChildAnalysisRuleVariableDefinitions.Count > 0)
                {
                    if (definitionsToExamine == null)
                    {
                        definitionsToExamine = new Queue<AFAnalysisRuleVariableDefinitions>();
                    }

                    foreach (var config in currentConfiguration.ChildAnalysisRuleVariableDefinitions)
                    {
                        if (config != null)
                        {
                            definitionsToExamine.Enqueue(config);
                        }
                    }
                }

                if (definitionsToExamine == null || definitionsToExamine.Count == 0)
                {
                    yield break;
                }
                else
                {
                    currentConfiguration = definitionsToExamine.Dequeue();
                }
            }
        }
        #endregion
    }
}
