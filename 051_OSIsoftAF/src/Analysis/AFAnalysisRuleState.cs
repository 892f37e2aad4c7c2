using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.Properties;

#pragma warning disable 183

namespace OSIsoft.AF.Analysis
{
	/// <summary>
	/// The state information for analysis rule state. Use this class to 
	/// configure input data, output data, and chid analysis rule state for 
	/// analysis rule or analysis rule plug-in evaluation.
	/// </summary>
	/// <remarks>
	/// This class is advanced. While it gives you full control over input
	/// data, output data, and child rule state for an analysis rule, only
	/// custom integrations should use this class.
	/// </remarks>
	public sealed class AFAnalysisRuleState : IAFAnalysisRuleState
    {
		#region Inner Classes

		/// <summary>
		/// Holds one slot per resolved input or output, in the same order as the configuration's
		/// lists. The indexer reads some input types live and checks writes; SetData writes the
		/// slot directly.
		/// </summary>
		private sealed class DataList : FixedSizeList<object>
        {
			private readonly bool _isInputData;
			private readonly AFAnalysisRuleState _stateObj;

            public DataList(AFAnalysisRuleState stateObj, int size, bool isInputData)
                : base(size)
			{
				_isInputData = isInputData;
				_stateObj = stateObj;
			}

			#region Overrides

			public override object this[int index]
			{
				get
				{
					// Attribute, Data and Target inputs come from the configuration on every read,
					// so their slots are never used; other types return what was stored.
					return _isInputData ? GetInputData(index) : GetOutputData(index);
				}
				set
				{
					if (_isInputData)
						SetInputData(index, value);
					else
						SetOutputData(index, value);
				}
			}

			#endregion

			internal void SetData(int index, object value)
			{
				// bypass any validation
                base[index] = value;
			}

			#region Private Helpers

			private object GetInputData(int index)
			{
                object inputData;

				switch (_stateObj.Configuration.ResolvedInputs[index].InputType)
				{
					case AFAnalysisInputType.Attribute:
						{
							inputData = _stateObj.Configuration.ResolvedInputs[index].Attribute;
							break;
						}
					case AFAnalysisInputType.Data:
					case AFAnalysisInputType.Value:
						{
                            var attribute = _stateObj.Configuration.ResolvedInputs[index].Attribute as AFAttribute;
						    // Data inputs need a concrete AFAttribute; an attribute template gives
						    // null.
						    inputData = attribute != null ? (object) attribute.Data : null;
							break;
						}
					case AFAnalysisInputType.Target:
						{
							inputData = _stateObj.Configuration.ResolvedInputs[index].Target;
							break;
						}
					case AFAnalysisInputType.SingleValue:
					case AFAnalysisInputType.MultipleValues:
					case AFAnalysisInputType.None:
                    case AFAnalysisInputType.EventFrame:
				    default:
						{
							inputData = base[index];
							break;
						}
				}

			    return inputData;
			}

			private object GetOutputData(int index)
			{
				return base[index];
			}

			private void SetInputData(int index, object value)
			{
				AFAnalysisRuleResolvedInput input = _stateObj.Configuration.ResolvedInputs[index];

				// Writes to resolved inputs throw, so the engine's inputs cannot be overwritten by
				// a plug-in.
				if (input.IsSettable)
				{
					base[index] = NormalizeInputValue(input.InputType, value);
				}
				else
				{
					throw new InvalidOperationException("Can't set value for type " + _stateObj.Configuration.ResolvedInputs[index].InputType.ToString());
				}
			}

			private void SetOutputData(int index, object value)
			{
                var outputType = _stateObj.Configuration.ResolvedOutputs[index].OutputType;
				switch (outputType)
				{
					case AFAnalysisOutputType.None:
					case AFAnalysisOutputType.SingleValue:
                        // This cast throws InvalidCastException for anything but an AFValue or
                        // null, so a wrong type is refused before it is stored.
                        AFValue afValue = (AFValue)value;
                        base[index] = afValue;
						break;
                    case AFAnalysisOutputType.Attribute:
						base[index] = value;
						break;
					default:
						// Unknown output types drop the write silently instead of throwing.
						return; // default means unknown output type for this release
				}
			}

			/// <summary>
			/// The casts throw InvalidCastException on a mismatched type; Attribute needs a
			/// concrete AFAttribute, not just an IAFAttribute.
			/// </summary>
			private static object NormalizeInputValue(AFAnalysisInputType inputType, object value)
			{
                object normalizedValue;

				switch (inputType)
				{
					case AFAnalysisInputType.Attribute:
						normalizedValue = (AFAttribute)value;
						break;
					case AFAnalysisInputType.Data:
					case AFAnalysisInputType.Value:
						normalizedValue = (AFData)value;
						break;
					case AFAnalysisInputType.MultipleValues:
						normalizedValue = (IList<AFValue>)value;
						break;
					case AFAnalysisInputType.SingleValue:
						normalizedValue = (AFValue)value;
						break;
					case AFAnalysisInputType.Target:
						AFAnalysisRule.AssertIsCompatibleTarget(value);
						normalizedValue = value;
						break;
					case AFAnalysisInputType.None:
                    case AFAnalysisInputType.EventFrame:
                    default:
						normalizedValue = value;
						break;
				}

			    return normalizedValue;
			}

			#endregion
		}

		private sealed class ChildStateList : FixedSizeList<IAFAnalysisRuleState>
        {
			public ChildStateList(AFAnalysisRuleState analysisRuleState)
                : base(analysisRuleState.Configuration.AnalysisRule.AnalysisRules.Count)
			{
				for (int i = 0; i < Count; i++)
				{
                    AFAnalysisRuleConfiguration childConfig = null;
					if (analysisRuleState.Configuration.ChildAnalysisRuleConfiguration != null)
                        childConfig = analysisRuleState.Configuration.ChildAnalysisRuleConfiguration[i];

					if (childConfig != null)
						base[i] = new AFAnalysisRuleState(analysisRuleState.Configuration.ChildAnalysisRuleConfiguration[i]);
				}
			}

			#region Overrides

			public override IAFAnalysisRuleState this[int index]
			{
				get
				{
					return base[index];
				}
				set
				{
					// Children are built from the configuration, so they cannot be replaced.
					throw new NotSupportedException();
				}
			}

			#endregion
		}

		#endregion

		#region Private Variables

		private AFAnalysisRuleConfiguration _configuration;
		private ChildStateList _childStateList;
		private DataList _inputDataList;
		private DataList _outputDataList;
		private AFAttributeList _attributeList;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the AFAnalysisRuleState class
		/// with reference to a specific analysis rule and according to
		/// that analysis rule's analysis rule configuration.
		/// </summary>
		/// <param name="analysisRule">
		/// The analysis rule for state.
		/// </param>
		public AFAnalysisRuleState(AFAnalysisRule analysisRule)
		{
			if (analysisRule == null)
				throw new ArgumentNullException(nameof(analysisRule));

			AFAnalysisRuleConfiguration analysisRuleConfig = analysisRule.GetConfiguration();
			Initialize(analysisRuleConfig);
		}

		/// <summary>
		/// Initializes a new instance of the AFAnalysisRuleState class
		/// with reference to a specific analysis rule configuration.
		/// </summary>
		/// <param name="analysisRuleConfiguration">
		/// The analysis rule configuration the state reflects.
		/// </param>
		public AFAnalysisRuleState(AFAnalysisRuleConfiguration analysisRuleConfiguration)
		{
			if (analysisRuleConfiguration == null)
				throw new ArgumentNullException(nameof(analysisRuleConfiguration));

			Initialize(analysisRuleConfiguration);
		}

        #endregion

		#region Public Properties

        public AFTime ExecutionTime { get; private set; }
		#endregion

		#region Public Methods

		/// <summary>
		/// Resets the AFAnalysisRuleState to primed state.
		/// </summary>
		public void Reset()
		{
			LocalReset();

			if (_childStateList != null)
			{
                foreach (var childState in _childStateList.Cast<AFAnalysisRuleState>())
				{
					if (childState != null)
						childState.Reset();
				}
			}
		}

        /// <summary>
        /// Populates the AFAnalysisRuleState with all input values at the specified time.
        /// </summary>
        /// <param name="executionTime">
        /// The time inputs will be populated for.
        /// </param>
        public void SetExecutionTimeAndPopulateInputs(AFTime executionTime)
		{
		    // The attribute list is built once and then reused, so inputs resolved later are not
		    // picked up by this state.
		    if (_attributeList == null)
		    {
		        // include all inputs -- we need all the inputs since we don't know, beforehand, which inputs we will need 
		        _attributeList = new AFAttributeList(Configuration.GetInputs().Where(i => i is AFAttribute).Select(i => i as AFAttribute));
		    }

            // convert the values to an IList to allow mutable access if we need a known good value (which we will retrieve)
            IList<AFValue> values = _attributeList.Data.InterpolatedValue(executionTime);

            for (var i = 0; i < values.Count; i++)
            {
                // An interpolation that reports NotSupportedException is retried as a plain read
                // at that time, for attributes that cannot interpolate.
                if (values[i] != null
                        && values[i].IsValueException
                        && values[i].Value is NotSupportedException)
                {
                    // try to retrieve the data at the specified time
                    values[i] = _attributeList[i].GetValue(executionTime);
                }
		    }

            // The same values are passed to child states, which match them to their own
            // attributes, so the list has to cover the children's inputs too.
            LocalSetExecutionTimeAndPopulateInputs(executionTime, values);
		}


		#endregion

		#region Private Properties

		private AFAnalysisRuleConfiguration Configuration => _configuration;

	    #endregion

		#region Private Helpers

		private void LocalReset()
		{
			// Only SingleValue and MultipleValues slots are cleared; the other input types are
			// read live or set by the caller and are kept.
			if (Configuration.ResolvedInputs.Count > 0)
			{
				for (int i = 0; i < Configuration.ResolvedInputs.Count; i++)
				{
					if (Configuration.ResolvedInputs[i].InputType == AFAnalysisInputType.SingleValue
						|| Configuration.ResolvedInputs[i].InputType == AFAnalysisInputType.MultipleValues)
					{
						_inputDataList.SetData(i, null);
					}
				}
			}

			_outputDataList.ClearData();
			Status = AFAnalysisRuleStatus.Normal;
			EvaluationError = null;
			ExecutionTime = default(AFTime);
		}

		private void LocalSetExecutionTimeAndPopulateInputs(AFTime executionTime, IList<AFValue> values)
		{
			// Reset runs first, so an input with no value stays null instead of keeping the
			// previous time's value.
			LocalReset();

			ExecutionTime = executionTime;

		    AFValue value;
			// PopulatingInputs, unlike the analysis rule configuration, is very processor intensive
			for (var i = 0; i < Configuration.ResolvedInputs.Count; i++)
			{
				if (Configuration.ResolvedInputs[i].InputType == AFAnalysisInputType.SingleValue)
				{
					if (Configuration.ResolvedInputs[i].Attribute != null)
					{
                        if (TryGetValueForAttribute(Configuration.ResolvedInputs[i].Attribute as AFAttribute, values, out value))
                            _inputDataList.SetData(i, value);
					}
				}
                else if (Configuration.ResolvedInputs[i].InputType == AFAnalysisInputType.MultipleValues)
                {
                    // The list is filled only with the values that were found, so it may be
                    // shorter than the attribute list, and positions need not match.
                    IEnumerable<IAFAttribute> attributes = Configuration.ResolvedInputs[i].AttributeList;
                    if (attributes != null)
                    {
                        List<AFValue> values2Return = new List<AFValue>();
                        foreach (var reference in attributes)
                        {
                            // The direct cast throws if an entry is an attribute template; only
                            // element attributes are expected here.
                            if (TryGetValueForAttribute((AFAttribute)reference, values, out value))
                                values2Return.Add(value);
                        }

                        _inputDataList.SetData(i, values2Return);
                    }
                }
            }

			if (_childStateList != null)
			{
                foreach (var analysisRuleState in _childStateList.Cast<AFAnalysisRuleState>())
				{
					if (analysisRuleState != null)
						analysisRuleState.LocalSetExecutionTimeAndPopulateInputs(executionTime, values);
				}
			}
		}

	    private static bool TryGetValueForAttribute(AFAttribute attribute, IList<AFValue> valueList, out AFValue value)
		{
			if (attribute == null)
			{
				value = null;
				return false;
			}

            // A linear search per attribute, matched on the reference; with n inputs the cost is
            // about n squared. For example, 100 inputs take about 10,000 comparisons.
            value = valueList.Where(v => ((AFObject)v.Attribute) == attribute).Cast<AFValue>().FirstOrDefault();
            if (value != null)
				return true;
		    return false;
		}

        private void Initialize(AFAnalysisRuleConfiguration analysisRuleConfig)
        {
            // Only valid configurations get a state, so the ResolvedInputs and ResolvedOutputs
            // counts used for the list sizes can be relied on.
            if (!analysisRuleConfig.IsValid)
                throw new ArgumentException(Resources.ERR_ANALYSISRULE_CONFIGURATION_INVALID);

			_configuration = analysisRuleConfig;

			((IAFAnalysisRuleState)this).PrivateData = analysisRuleConfig.PrivateData;

            // create the object parallel lists
            _inputDataList = new DataList(this, analysisRuleConfig.ResolvedInputs.Count, true);
            // Sizes are fixed here; if the configuration changes later, this state has to be
            // rebuilt.
            _outputDataList = new DataList(this, analysisRuleConfig.ResolvedOutputs.Count, false);

            if (analysisRuleConfig.AnalysisRule != null && analysisRuleConfig.AnalysisRule.HasChildren)
            {
                _childStateList = new ChildStateList(this);
            }
        }
		#endregion

		#region IAFAnalysisRuleState Members

        /// <summary>
        /// Gets the data objects corresponding to the inputs defined by
        /// the associated analysis rule configuration. The analysis rule
        /// engine populates this list. Most custom integrators should not
        /// need to set any values in this list.
        /// </summary>
        /// <remarks>
        /// This property supports List-like interaction semantics. You must
        /// cast entries to the specific type you expect to handle.
        /// </remarks>
        public IList<object> Inputs => _inputDataList;

        /// <summary>
        /// Gets the data objects corresponding to the outputs defined by
        /// the associated analysis rule configuration. The analysis rule
        /// plug-in populates this list. 
        /// </summary>
        /// <remarks>
        /// This property supports List-like interaction semantics. You must
        /// cast entries to the specific type you expect to handle.
        /// </remarks>
        public IList<object> Outputs => _outputDataList;

	    /// <summary>
        /// Gets or sets a placeholder for arbitrary private data the analysis rule
        /// plug-in stores. 
        /// </summary>
        object IAFAnalysisRuleState.PrivateData { get; set; }

        /// <summary>
        /// Gets the child states for any analysis rules that are children 
        /// of the analysis rule configuration.
        /// </summary>
        public IList<IAFAnalysisRuleState> ChildAnalysisRuleState => _childStateList;

	    /// <summary>
        /// Gets or sets the evaluation status for an analysis rule.
        /// </summary>
        public AFAnalysisRuleStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the exception field contains evaluation exceptions.
        /// </summary>
        public Exception EvaluationError { get; set; }

		#endregion
	}
}
