using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Search;
using AFAnalysisExceptionKind = OSIsoft.AF.Analysis.AFAnalysisError;

namespace OSIsoft.AF.Analysis
{
    /// <summary>
    /// Stores data collected during the planning phase of analysis rule execution.
    /// This instance should be regarded as a snapshot in time, and may become outdated due to asynchronous updates in the data source.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public sealed class AFAnalysisRuleConfiguration
    {
        #region Definitions
        private readonly AFAnalysisRule _analysisRule;
        private readonly AFObject _target;
        private readonly ReadOnlyCollection<AFAnalysisRuleResolvedInput> _resolvedInputs;
        private readonly ReadOnlyCollection<AFAnalysisRuleResolvedOutput> _resolvedOutputs;
        private readonly IList<AFAnalysisRuleConfiguration> _childRuleConfigurationList;

        private List<AFAnalysisException> _configurationExceptions;
        private HashSet<AFObject> _referencedObjects;
        #endregion
        #region Construction
        internal AFAnalysisRuleConfiguration(AFAnalysisRuleVariableDefinitions analysisRuleVariableDefinitions)
        {
            _analysisRule = analysisRuleVariableDefinitions.AnalysisRule;
            _target = analysisRuleVariableDefinitions.Target;
            PrivateData = analysisRuleVariableDefinitions.PrivateData;

            // copy over errors
            if (analysisRuleVariableDefinitions.HasExceptions)
            {
                // Copied into a new list so that errors added during resolution below do not
                // change the definitions' own collection.
                _configurationExceptions = analysisRuleVariableDefinitions.ConfigurationExceptions.ToList();
            }

            // One variable map is built per rule and shared by every input and output resolution
            // in this constructor.
            AFVariableMap variableMap = AFVariableMap.Create(_analysisRule);

            // Perform resolution of inputs
            int inputCount = analysisRuleVariableDefinitions.Inputs.Count;
            List<AFAnalysisRuleResolvedInput> resolvedInputs = new List<AFAnalysisRuleResolvedInput>(inputCount);
            for (int i = 0; i < inputCount; ++i)
            {
                AFAnalysisRuleInputDefinition analysisRuleInputDefinition = analysisRuleVariableDefinitions.Inputs[i];

                AFResolvedVariable resolvedVariable;
                // When suppressed, every input gets the ResolutionSuppressed marker rather than a
                // resolved value, and resolution against the target is skipped.
                if (analysisRuleVariableDefinitions.IsInputResolutionSuppressed)
                {
                    resolvedVariable = AFResolvedVariable.ResolutionSuppressed;
                }
                else
                {
                    resolvedVariable = analysisRuleInputDefinition.ResolveVariable(variableMap, Target);
                }

                AFAnalysisRuleResolvedInput resolvedInput = new AFAnalysisRuleResolvedInput(analysisRuleInputDefinition, resolvedVariable);

                // Only required inputs that fail to resolve are errors; an optional input may stay
                // unresolved without a configuration exception.
                if (resolvedInput.ResolutionFailed && analysisRuleInputDefinition.IsOptional == false)
                {
                    ConfigurationExceptions.Add(
                        new AFAnalysisException(
                            AFAnalysisExceptionKind.ResolutionRequired,
                            AnalysisRule,
                            true,
                            analysisRuleInputDefinition.DisplayName));
                }

                // A stub data reference means the attribute resolved but its data reference could
                // not be loaded; the error names the attribute, the reference and the owning
                // element or template path.
                if (resolvedInput.Attribute?.DataReference is AFDataReferenceStub)
                {
                    ConfigurationExceptions.Add(
                        new AFAnalysisException(
                            AFAnalysisExceptionKind.ResolutionFailedOnDataReference,
                            AnalysisRule,
                            true,
                            Properties.Resources.ERR_ResolvedInput,
                            resolvedInput.Attribute.Name,
                            resolvedInput.Attribute.DataReference.Name,
                            GetElementPathFromIAFAttribute(resolvedInput.Attribute),
                            (resolvedInput.Attribute.DataReference as AFDataReferenceStub).ErrorDescription));
                }

                // Attribute lists are checked member by member, since any member may carry a stub
                // data reference.
                if (resolvedInput.AttributeList != null)
                {
                    int i2 = 0;
                    foreach (IAFAttribute attr in resolvedInput.AttributeList)
                    {
                        if (attr.DataReference is AFDataReferenceStub)
                        {
                            // We don't want to spam the user with 2000 errors, but make sure we log enough to be useful
                            if (i2 < MaxNoOfErrorsDisplayedForAttributeList)
                            {
                                ConfigurationExceptions.Add(
                                    new AFAnalysisException(
                                        AFAnalysisExceptionKind.ResolutionFailedOnDataReference,
                                        AnalysisRule,
                                        true,
                                        Properties.Resources.ERR_ResolvedInput,
                                        attr.Name,
                                        attr.DataReference.Name,
                                        GetElementPathFromIAFAttribute(attr),
                                        (attr.DataReference as AFDataReferenceStub).ErrorDescription));
                            }
                            // Counted for every stub, including those past the limit, so the
                            // summary below can report how many were left out.
                            ++i2;
                        }
                    }

                    // With a limit of 5 and 8 stubs, five detailed errors are added plus one
                    // summary reporting 3. With exactly 5 stubs the summary is still added and
                    // reports 0.
                    if (i2 >= MaxNoOfErrorsDisplayedForAttributeList)
                    {
                        int additionalErrors = i2 - MaxNoOfErrorsDisplayedForAttributeList;
                        ConfigurationExceptions.Add(
                            new AFAnalysisException(
                                AFAnalysisExceptionKind.ResolutionFailedOnAdditionalDataReference,
                                AnalysisRule,
                                true,
                                additionalErrors.ToString(CultureInfo.CurrentCulture)));
                    }
                }

                resolvedInputs.Add(resolvedInput);
            }
            _resolvedInputs = resolvedInputs.AsReadOnly();

            // Perform resolution of outputs
            int outputCount = analysisRuleVariableDefinitions.Outputs.Count;
            List<AFAnalysisRuleResolvedOutput> resolvedOutputs = new List<AFAnalysisRuleResolvedOutput>(outputCount);
            for (int i = 0; i < outputCount; ++i)
            {
                AFAnalysisRuleOutputDefinition analysisRuleOutputDefinition = analysisRuleVariableDefinitions.Outputs[i];

                AFResolvedVariable resolvedVariable;
                // As with inputs, suppression gives every output the ResolutionSuppressed marker;
                // the compatibility check below still runs on the result.
                if (analysisRuleVariableDefinitions.IsOutputResolutionSuppressed)
                {
                    resolvedVariable = AFResolvedVariable.ResolutionSuppressed;
                }
                else
                {
                    resolvedVariable = analysisRuleOutputDefinition.ResolveVariable(variableMap, Target);
                }

                AFAnalysisRuleResolvedOutput resolvedOutput = new AFAnalysisRuleResolvedOutput(analysisRuleOutputDefinition, resolvedVariable);

                // Verify that any resolved attributes that are outputs are not configured as input-only or based DataReferences.
                if (!AFAnalysisRule.IsCompatibleAsOutput(resolvedOutput.Attribute, out string failureReason))
                {
                    ConfigurationExceptions.Add(
                        new AFAnalysisException(
                            AFAnalysisExceptionKind.OutputNotCompatible,
                            AnalysisRule,
                            true,
                            resolvedOutput.MappedPath,
                            failureReason));
                }

                if (resolvedOutput.Attribute?.DataReference is AFDataReferenceStub)
                {
                    ConfigurationExceptions.Add(
                        new AFAnalysisException(
                            AFAnalysisExceptionKind.ResolutionFailedOnDataReference,
                            AnalysisRule,
                            true,
                            Properties.Resources.ERR_ResolvedOutput,
                            resolvedOutput.Attribute.Name,
                            resolvedOutput.Attribute.DataReference.Name,
                            GetElementPathFromIAFAttribute(resolvedOutput.Attribute),
                            (resolvedOutput.Attribute.DataReference as AFDataReferenceStub).ErrorDescription));
                }

                resolvedOutputs.Add(resolvedOutput);
            }
            _resolvedOutputs = resolvedOutputs.AsReadOnly();

            // Children exist only when the rule has child rules; otherwise the shared empty list
            // avoids building a child list.
            if (analysisRuleVariableDefinitions.ChildAnalysisRuleVariableDefinitions.Count > 0)
            {
                // only construct child rule configurations if we need them
                _childRuleConfigurationList = new ChildConfigurationList(this, analysisRuleVariableDefinitions.ChildAnalysisRuleVariableDefinitions);
            }
            else
            {
                _childRuleConfigurationList = FixedSizeList<AFAnalysisRuleConfiguration>.Empty;
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets the <see cref="AFAnalysisRule"/> to which this
        /// configuration pertains.
        /// </summary>
        public AFAnalysisRule AnalysisRule
        {
            get { return _analysisRule; }
        }

        /// <summary>
        /// The <see cref="AFObject"/> object selected as the target of the
        /// analysis.
        /// </summary>
        public AFObject Target
        {
            get { return _target; }
        }

        /// <summary>
        /// Returns a list of the resolved input variables resulting from the
        /// configuration.
        /// </summary>
        public IList<AFAnalysisRuleResolvedInput> ResolvedInputs
        {
            get { return _resolvedInputs; }
        }

        /// <summary>
        /// Returns a list of the resolved output variables resulting from the
        /// configuration.
        /// </summary>
        public IList<AFAnalysisRuleResolvedOutput> ResolvedOutputs
        {
            get { return _resolvedOutputs; }
        }
        #endregion
        #region Static Methods
        /// <summary>
        /// Takes a list of analysis rule variable definitions and resolves them to analysis rule configurations. Loads all targeted elements in an optimized manner.
        /// </summary>
        /// <param name="variableDefinitions">A list of variable definition objects.</param>
        /// <returns>
        /// Returns a collection of <see cref="AFAnalysisRuleConfiguration"/> objects where each object has a
        /// unique Target.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public static AFKeyedResults<AFAnalysisRuleVariableDefinitions, AFAnalysisRuleConfiguration> ResolveConfiguration(IList<AFAnalysisRuleVariableDefinitions> variableDefinitions)
        {
            // Null or empty input gives an empty result set, not an exception, and nothing is
            // bulk-loaded.
            if (variableDefinitions == null || variableDefinitions.Count == 0)
            {
                return new AFKeyedResults<AFAnalysisRuleVariableDefinitions, AFAnalysisRuleConfiguration>();
            }

            var results = new AFKeyedResults<AFAnalysisRuleVariableDefinitions, AFAnalysisRuleConfiguration>(variableDefinitions.Count);

            // Load all element configs in batch
            BulkLoadAnalysisRuleTargets(variableDefinitions);

            foreach (var analysisRuleVariableDefinitions in variableDefinitions)
            {
                // A failure in one definition is recorded against that definition and does not
                // stop the others from being resolved.
                try
                {
                    var configuration = analysisRuleVariableDefinitions.ResolveConfiguration();
                    results.AddResult(analysisRuleVariableDefinitions, configuration);
                }
                catch (Exception ex)
                {
                    results.AddError(analysisRuleVariableDefinitions, ex);
                }
            }

            return results;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Gets the set of attributes that will be taken as input by the
        /// associated <see cref="AnalysisRule"/>.
        /// </summary>
        /// <returns>Returns a collection of <see cref="IAFAttribute"/>.</returns>
        public ICollection<IAFAttribute> GetInputs()
        {
            // A set is used so that an attribute reached by several inputs or child rules appears
            // only once.
            var results = new HashSet<IAFAttribute>();

            foreach (var configurationObject in GetConfigurationObjectsInHierarchy())
            {
                foreach (var resolvedInput in configurationObject.ResolvedInputs)
                {
                    if (resolvedInput != null)
                    {
                        // A single attribute takes precedence; the attribute list is used only
                        // when no single attribute was resolved.
                        if (resolvedInput.Attribute != null)
                        {
                            results.Add(resolvedInput.Attribute);
                        }
                        else
                        {
                            var attributeList = resolvedInput.AttributeList;
                            if (attributeList != null)
                            {
                                foreach (var a in attributeList)
                                {
                                    results.Add(a);
                                }
                            }
                        }
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Gets the set of attributes that will be taken as output by the
        /// associated <see cref="AnalysisRule"/>.
        /// </summary>
        /// <returns>Returns a collection of <see cref="IAFAttribute"/>.</returns>
        public ICollection<IAFAttribute> GetOutputs()
        {
            var results = new HashSet<IAFAttribute>();

            foreach (var configurationObject in GetConfigurationObjectsInHierarchy())
            {
                foreach (var resolvedOutput in configurationObject.ResolvedOutputs)
                {
                    if (resolvedOutput != null && resolvedOutput.Attribute != null)
                    {
                        results.Add(resolvedOutput.Attribute);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Gets every resolved output for the current <see cref="AnalysisRule"/> and its children.
        /// </summary>
        /// <returns>Returns a collection of <see cref="AFAnalysisRuleResolvedOutput"/>.</returns>
        public ICollection<AFAnalysisRuleResolvedOutput> GetAllResolvedOutputs()
        {
            // Unlike GetOutputs, this keeps duplicates and outputs without an attribute; only null
            // entries are dropped.
            return
                (from config in GetConfigurationObjectsInHierarchy()
                 from output in config.ResolvedOutputs
                 where output != null
                 select output).ToArray();
        }

        /// <summary>
        /// Gets every resolved input for the current <see cref="AnalysisRule"/> and its children.
        /// </summary>
        /// <returns>Returns a collection of <see cref="AFAnalysisRuleResolvedInput"/>.</returns>
        public ICollection<AFAnalysisRuleResolvedInput> GetAllResolvedInputs()
        {
            return
                (from config in GetConfigurationObjectsInHierarchy()
                 from input in config.ResolvedInputs
                 where input != null
                 select input).ToArray();
        }

        /// <summary>
        /// Gets the set of AFObjects beyond the <see cref="Target"/> that
        /// this <see cref="AFAnalysisRuleConfiguration"/> references, beyond those explicitly
        /// declared in input or output variables.
        /// </summary>
        /// <returns>Returns a collection of all of the referenced <see cref="AFObject"/>.</returns>
        public IEnumerable<AFObject> GetAllReferencedObjects()
        {
            // Unions the referenced objects of this configuration and every child configuration in
            // the hierarchy, without duplicates.
            var results = new HashSet<AFObject>();
            foreach (var configurationObject in GetConfigurationObjectsInHierarchy())
            {
                results.UnionWith(configurationObject.ReferencedObjects);
            }
            return results;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets the set of AFObjects beyond the Target that
        /// this AFAnalysisRuleConfiguration references.
        /// </summary>
        public ICollection<AFObject> ReferencedObjects
        {
            get
            {
                // Computed on first access and cached; later changes to the target's structure are
                // not reflected.
                if (_referencedObjects == null)
                {
                    var results = new HashSet<AFObject>();
                    // Without a target no paths can be followed, so the cached set stays empty.
                    if (Target != null)
                    {
                        foreach (var resolvedInput in _resolvedInputs)
                        {
                            // Only inputs with a mapped path can refer to other objects.
                            if (resolvedInput.MappedPath != null)
                            {
                                foreach (var reference in AFObject.GetReferencedObjects(resolvedInput.MappedPath, Target))
                                {
                                    results.Add(reference);
                                }
                            }
                        }
                    }
                    _referencedObjects = results;
                }

                return _referencedObjects;
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets user-defined private data that is to be used during execution
        /// of the <see cref="AnalysisRule"/> that is associated with this
        /// configuration.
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
                // Created on first access; HasExceptions and IsValid read the field directly so
                // that they do not allocate it.
                if (_configurationExceptions == null)
                {
                    _configurationExceptions = new List<AFAnalysisException>();
                }
                return _configurationExceptions;
            }
        }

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
        /// Cap on the number of detailed stub data reference errors added for one input's attribute
        /// list.
        /// </summary>
        private const int MaxNoOfErrorsDisplayedForAttributeList = 5;

        /// <summary>
        /// Indicates whether the configuration is valid.
        /// The default implementation will return false if <see cref="ConfigurationExceptions"/> contains <see cref="AFAnalysisException"/> that is marked
        /// <see cref="AFAnalysisErrorSeverity.Error"/> or <see cref="AFAnalysisErrorSeverity.Suspension"/>.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (_configurationExceptions != null)
                {
                    // Exceptions of other severities do not make the configuration invalid.
                    return !_configurationExceptions.Any(error => error.Severity == AFAnalysisErrorSeverity.Error || 
                        error.Severity == AFAnalysisErrorSeverity.Suspension);
                }
                // No exception list was ever created, so nothing can make the configuration
                // invalid.
                return true;
            }
        }

        /// <summary>
        /// Gets any child analysis rule configurations associated with this planning instance.
        /// </summary>
        public IList<AFAnalysisRuleConfiguration> ChildAnalysisRuleConfiguration
        {
            get
            {
                return _childRuleConfigurationList;
            }
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Breadth-first walk that yields this configuration first, then each level of children in
        /// order; the queue is created only when a child is found.
        /// </summary>
        private IEnumerable<AFAnalysisRuleConfiguration> GetConfigurationObjectsInHierarchy()
        {
            AFAnalysisRuleConfiguration currentConfiguration = this;
            Queue<AFAnalysisRuleConfiguration> configurationsToExamine = null;

            while (currentConfiguration != null)
            {
                yield return currentConfiguration;

                // Child lists may hold null entries for child rules that were not configured;
                // those are skipped, so the walk continues with later siblings and descendants.
                if (currentConfiguration.ChildAnalysisRuleConfiguration.Count > 0)
                {
                    if (configurationsToExamine == null)
                    {
                        configurationsToExamine = new Queue<AFAnalysisRuleConfiguration>();
                    }

                    foreach (var config in currentConfiguration.ChildAnalysisRuleConfiguration)
                    {
                        if (config != null)
                        {
                            configurationsToExamine.Enqueue(config);
                        }
                    }
                }

                if (configurationsToExamine == null || configurationsToExamine.Count == 0)
                {
                    yield break;
                }
                else
                {
                    currentConfiguration = configurationsToExamine.Dequeue();
                }
            }
        }

        private static string GetElementPathFromIAFAttribute(IAFAttribute attr)
        {
            // We need to worry about templates, too.
            AFAttribute concreteAttribute = attr as AFAttribute;
            // A concrete attribute reports the path of its element; a template attribute reports
            // the path of its element template.
            if (concreteAttribute != null && concreteAttribute.Element != null)
            {
                return concreteAttribute.Element.GetPath();
            }

            AFAttributeTemplate abstractAttribute = attr as AFAttributeTemplate;
            if (abstractAttribute != null && abstractAttribute.ElementTemplate != null)
            {
                return abstractAttribute.ElementTemplate.GetPath();
            }

            // An empty path is returned when the attribute has no owning element or template.
            return string.Empty;
        }

        private static int GetDepthFromTargetLoadMode(AFAnalysisRuleTargetLoadMode mode)
        {
            // Children loads the target plus one level below it; every other mode loads only the
            // target, at depth 0.
            if (mode == AFAnalysisRuleTargetLoadMode.Children)
            {
                return 1;
            }

            // "Default" mode
            return 0;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Complexity is a result of a variable definition tree structure that requires analysis for various loading depths.")]
        private static void BulkLoadAnalysisRuleTargets(IList<AFAnalysisRuleVariableDefinitions> variableDefinitions)
        {
            List<List<AFElement>> depthTargets = new List<List<AFElement>>();

            // Check all the variable definitions for whether their target load mode and put the element targets into buckets that we'll load
            foreach (var analysisRuleVariableDefinitions in variableDefinitions)
            {
                var element = analysisRuleVariableDefinitions.Target as AFElement;
                if (element != null)
                {
                    int depth = GetDepthFromTargetLoadMode(analysisRuleVariableDefinitions.GetTargetLoadMode());

                    // depthTargets is indexed by depth, so it is padded with nulls until the index
                    // exists; depths with no targets stay null.
                    if (depthTargets.Count < depth + 1)
                    {
                        for (int i = depthTargets.Count; i < depth + 1; ++i)
                        {
                            depthTargets.Add(null);
                        }
                    }

                    if (depthTargets[depth] == null)
                    {
                        depthTargets[depth] = new List<AFElement>();
                    }
                    depthTargets[depth].Add(element);
                }
            }

            // We want to do the loads in descending depth order because loading depth target in whole will get the deeper objects that we would have otherwise tried to load
            for (int depth = depthTargets.Count - 1; depth >= 0; --depth)
            {
                var targetList = depthTargets[depth];
                if (targetList != null)
                {
                    try
                    {
                        // On failure the error is traced and the same targets are loaded again
                        // without going into children.
                        AFElement.LoadElementsToDepth(targetList, true, depth, int.MaxValue);
                    }
                    catch (Exception e)
                    {
                        if (AFETWTrace.IsErrorEnabled)
                        {
                            AFETWTrace.WriteError(e);
                        }

                        // collisions may have occurred with templates...
                        // Attempt to load element attribute templates without their children
                        try
                        {
                            // A failure of this fallback load is only traced, so resolution still
                            // goes ahead and loads elements on demand.
                            AFElement.LoadElements(targetList);
                        }
                        catch (Exception e2)
                        {
                            if (AFETWTrace.IsErrorEnabled)
                            {
                                AFETWTrace.WriteError(e2);
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region Private Type
        /// <summary>
        /// Child list sized by the parent rule's child rules, filled once when it is built and
        /// read-only after that.
        /// </summary>
        private sealed class ChildConfigurationList : FixedSizeList<AFAnalysisRuleConfiguration>
        {
            public ChildConfigurationList(AFAnalysisRuleConfiguration analysisRuleConfiguration, IList<AFAnalysisRuleVariableDefinitions> childVariableDefinitions)
                : base(analysisRuleConfiguration.AnalysisRule.AnalysisRules.Count)
            {
                if (childVariableDefinitions == null)
                {
                    throw new ArgumentNullException("childVariableDefinitions");
                }

                // Indexes childVariableDefinitions by the parent's child rule count, so the two
                // lists must have the same length.
                for (int i = 0; i < this.Count; ++i)
                {
                    // A null definition marks a child rule that was left out when definitions were
                    // built; one supporting state passing is then configured directly against the
                    // parent's target, otherwise its slot stays null.
                    if (childVariableDefinitions[i] != null)
                    {
                        base[i] = childVariableDefinitions[i].ResolveConfiguration();
                    }
                    else
                    {
                        AFAnalysisRule analysisRule = analysisRuleConfiguration.AnalysisRule.AnalysisRules[i];
                        if ((analysisRule.SupportedBehaviors & AFAnalysisRuleBehaviors.SupportsStatePassing) == AFAnalysisRuleBehaviors.SupportsStatePassing)
                        {
                            base[i] = analysisRule.GetConfiguration(analysisRuleConfiguration.Target);
                        }
                    }
                }
            }

            public override AFAnalysisRuleConfiguration this[int index]
            {
                get
                {
                    return base[index];
                }
                set
                {
                    // Entries are fixed once built; writing through the indexer always throws.
                    throw new NotSupportedException();
                }
            }
        }
        #endregion
    }
}
