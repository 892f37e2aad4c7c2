/*
 * Holds the per-target state of one performance-equation evaluation: the resolved inputs, the
 * outputs, private data, the status and any evaluation error. Setting Target or calling
 * ClearInputs resets the cached resolution flags and drops the inputs. ResolveAllInputs or
 * SetAttribute then fill the input slots by position, and AreAllInputsResolved combines that
 * result with a one-time method-support check on the evaluation tree. Inputs and outputs are
 * stored in a fixed-size list whose slot positions must line up with the input definitions. Null
 * slots are kept on purpose so that positions stay aligned.
 */
using OSIsoft.AF;
using OSIsoft.AF.Analysis;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Time;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
    /// <summary>
    /// This PEContext is used as a new IAFAnalysisRuleContext type for the PE analysis service
    /// </summary>
    internal class PEContext : IAFAnalysisRuleState
    {
        /// <summary>
        /// Keeps track of the exception that may have occurred while processing evaluate.  Re-thrown in evaluate.
        /// </summary>
        private Exception _error;
        /// <summary>
        /// Contains all of the inputs for evaluation
        /// </summary>
        private List _inputs;    //keep private; call ClearInputs() before using to clear state
        /// <summary>
        /// Contains all of the outputs from evaluation
        /// </summary>
        private List _outputs;

        /// <summary>
        /// Contains private data used during evaluation
        /// </summary>
        private object _data;
        /// <summary>
        /// Target element.
        /// </summary>
        private object _target;
        /// <summary>
        /// Have the inputs been resolved.
        /// </summary>
        private bool? _inputsResolved;
        /// <summary>
        /// Are all methods used supported for this input.
        /// </summary>
        private bool? _methodsSupported;

        /// <summary>
        /// Creates a context for the given target.
        /// </summary>
        internal PEContext(object target)
        {
            _target = target;
        }

        #region IAFAnalysisRuleState Members

        /// <summary>
        /// Represents the execution time for evaluating the PE analysis
        /// </summary>
        public AFTime ExecutionTime { get; set; }

        /// <summary>
        /// Represents the state of the analysis evaluation e.g. Success or Error
        /// </summary>
        public AFAnalysisRuleStatus Status { get; set; }


        /// <summary>
        /// Represents list of inputs AFAttributes or value to evaluate PE,
        /// Indexing of this variable is required as the PE's global index based variable of same name.
        /// Preserving of null item required to preserve correct indexing.
        /// </summary>
        public IList<object> Inputs
        {
            // Null until ResolveAllInputs or SetAttribute creates the list, and set back to null
            // by Target or ClearInputs.
            get { return _inputs; }
        }        

        /// <summary>
        /// Represents list of outputs from evaluation will be used to populate
        /// </summary>
        public IList<object> Outputs
        {
            get { return _outputs; }
        }

        /// <summary>
        /// Represents private data used by an analysis service
        /// </summary>
        public object PrivateData
        {
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// Represents the state of the child analysis context
        /// </summary>
        public IList<IAFAnalysisRuleState> ChildAnalysisRuleState
        {
            // This context has no child states, so callers always get null here rather than an
            // empty list.
            get { return null; }
        }

        /// <summary>
        /// Represents the error that occurred during evaluation
        /// </summary>
        public Exception EvaluationError
        {
            get { return _error; }
            set { _error = value; }
        }

        #endregion IAFAnalysisRuleState Members

        #region private

        /// <summary>
        /// Assigning a new target makes every earlier resolution invalid, so the setter drops the
        /// inputs, both cached flags and the stored error, just as ClearInputs does.
        /// </summary>
        internal object Target
        {
            get { return _target; }
            set
            {
                _target = value;
                _inputsResolved = null;
                _methodsSupported = null;
                _error = null;
                _inputs = null;   //clear them
            }
        }

        internal void ClearInputs()
        {
            _inputsResolved = null;
            _methodsSupported = null;
            _error = null;
            _inputs = null;   //clear them
        }

        internal void ClearOutputs()
        {
            _outputs = null;
        }

        /// <summary>
        /// Only the count of outputList is used: it sizes a fixed list of null slots for the
        /// evaluation to fill.
        /// </summary>
        internal void InitializeOutputs(IList<PEConstantData.Output> outputList)
        {
            _outputs = new List(outputList.Count);
        }
        
        /// <summary>
        /// Sets _inputsResolved to true when every non-event-frame slot holds a value, false when
        /// any such slot is null, and leaves it null when inputAndTypeList is null. An unsupported
        /// input type throws.
        /// </summary>
        internal void ResolveAllInputs(IList<AFAnalysisRuleInputDefinition> inputAndTypeList)
        {
            _inputsResolved = null;
            if (inputAndTypeList == null)
                return;
            // An empty definition list can be resolved without a target, but any definitions need
            // one to look up attributes against.
            if (_target == null && inputAndTypeList.Count > 0)
                throw new InvalidOperationException("Target must be set before inputs can be resolved.");

            // An existing list is reused and not resized, so its capacity must match the
            // definitions. Target and ClearInputs set it to null so that it is rebuilt with the
            // right size.
            if (_inputs == null)
            {
                _inputs = new List(inputAndTypeList.Count);
            }

            if (inputAndTypeList.Count == 0)
            {
                _inputsResolved = true;
                return;
            }

            // Nulls every slot so that no value from an earlier resolution survives in a slot this
            // pass does not write.
            _inputs.Clear();

            // Positions of event-frame inputs. Their slots stay null on purpose and must not count
            // as unresolved in the final check.
            List<int> listOfEventInputPos = new List<int>();

            for (int index = 0; index < inputAndTypeList.Count; index++)
            {
                AFAnalysisRuleInputDefinition input = inputAndTypeList[index];
                switch (input.InputType)
                {
                    //Attribute
                    case AFAnalysisInputType.Attribute:
                    case AFAnalysisInputType.MultipleValues:
                    case AFAnalysisInputType.Data:
                    case AFAnalysisInputType.SingleValue:
                        AFAttribute attribute = null;
                        // A failed lookup is treated the same as a missing attribute: the slot
                        // stays null and resolution is marked false.
                        try
                        {
                            attribute = AFAttribute.FindAttribute(input.Name, _target as AFElement);
                        }
                        catch { }

                        if (attribute == null)
                            _inputsResolved = (false);

                        // The slot is written even when the lookup fails, so slot index matches
                        // definition index.
                        _inputs[index]=(attribute);
                        break;
                    //Root
                    case AFAnalysisInputType.Target:
                        if (_target == null)
                            _inputsResolved = (false);
                        _inputs[index]=(_target);
                        break;

                        //Event frame input types
                    default:
                        // Event-frame inputs are filled in later by the equation itself. Here only
                        // their positions are recorded.
                        if (ANPerformanceEquation.IsEventFrameInputType(input.InputType))
                        {
                            //Handled in PE
                            //Do not set to false
                            _inputsResolved = true;
                            listOfEventInputPos.Add(index);
                        }
                        else
                        {
                            throw new InvalidOperationException(string.Format("Input type not supported: {0}[{1}].", input.Name, input.InputType.ToString()));
                        }
                        break;
                }
            }
            // A second pass over all slots. For example, with definitions [Attribute "A" not
            // found, Target, event-frame], slot 0 is null and not listed, so the result is false.
            // Slot 2 is listed and is skipped.
            for (int i = 0; i < _inputs.Count; i++)
            {
                if (_inputs[i] == null && !listOfEventInputPos.Contains(i))
                    _inputsResolved = false;
            }
            // No slot was found unresolved, so the inputs count as complete.
            if (!_inputsResolved.HasValue)
                _inputsResolved = true;
        }

        /// <summary>
        /// Places one attribute into every slot whose definition name matches name, then recomputes
        /// the resolved flag the same way as ResolveAllInputs.
        /// </summary>
        internal void SetAttribute(string name, AFAttribute attribute, IList<AFAnalysisRuleInputDefinition> inputAndTypeList)
        {
            _inputsResolved = null;
            if (inputAndTypeList == null)
                return;

            if (_inputs == null)
            {
                _inputs = new List(inputAndTypeList.Count);
            }
            if (inputAndTypeList.Count == 0)
            {
                _inputsResolved = true;
                return;
            }
            // The name is trimmed and a pair of enclosing single quotes is removed, so " 'Flow' "
            // matches a definition named Flow.
            string adjName = name.Trim();
            // Remove single quotes from adjName
            if (adjName.StartsWith("'") && adjName.EndsWith("'"))
            {
                adjName = adjName.Substring(1, adjName.Length - 2);
            }
            // Matching ignores case, and every matching slot receives the attribute, not only the
            // first.
            for (int index = 0; index < _inputs.Count; index++)
            {
                if (PEValue.CompareStringCultureOrdinalIgnoreCase(inputAndTypeList[index].Name, adjName) == 0)
                    _inputs[index] = attribute;
            }
            for (int index = 0; index < _inputs.Count; index++)
            {
                if (_inputs[index] == null && !ANPerformanceEquation.IsEventFrameInputType(inputAndTypeList[index].InputType))
                    _inputsResolved = false;
            }
            if (!_inputsResolved.HasValue)
                _inputsResolved = true;
        }

        /// <summary>
        /// Returns false or null straight from input resolution. Only when the inputs are fully
        /// resolved does it ask the evaluation tree whether its methods are supported, and that
        /// answer is cached until the next reset.
        /// </summary>
        internal bool? AreAllInputsResolved(PENode evalTree, PEConstantData peConstantData)
        {
            if (_inputsResolved == true)
            {
                if (!_methodsSupported.HasValue)
                    _methodsSupported = evalTree.CheckSupportedMethods(this, peConstantData);
                return _methodsSupported;
            }
            else
                return _inputsResolved;
        }

        /// <summary>
        /// Flattens the input slots into one attribute list. Single attributes and the members of
        /// attribute lists are added in slot order, and each attribute is added once. Other values,
        /// such as a target element, are skipped.
        /// </summary>
        internal AFAttributeList GetAttributeList()
        {
            if (_inputs == null) return null; // cannot build up list without inputs.
            var list = new List<AFAttribute>();

            foreach (object input in _inputs)
            {
                if (input != null)
                {
                    if (input is AFAttribute)
                    {
                        // Duplicates are detected with List<AFAttribute>.Contains, so the same
                        // attribute used by several slots appears only once.
                        if (!list.Contains(input as AFAttribute))
                            list.Add(input as AFAttribute);
                    }
                    else if (input is AFAttributeList)
                    {
                        foreach (AFAttribute attr in (input as AFAttributeList))
                        {
                            if (!list.Contains(attr))
                                list.Add(attr);
                        }
                    }
                }
            }
            // With no attribute inputs this returns an empty AFAttributeList, which is different
            // from the null returned when there are no inputs.
            return new AFAttributeList(list);
        }

        /// <summary>
        /// A fixed-size list over an array. Count is always the capacity, not the number of added
        /// items, so index-based writes and reads cover every slot. Removal and insertion only null
        /// or overwrite a slot, which keeps positions stable.
        /// </summary>
        private class List : IList<object>
        {
            private object[] _contents;
            /// <summary>
            /// Counts items added only through Add. The indexer, Remove and Insert do not change
            /// it.
            /// </summary>
            private int _count;
            public List(int capacity)
            {
                _contents = new object[capacity];
            }

            #region IList<T> Members

            public bool IsReadOnly
            {
                get { return false; }
            }

            public int Count
            {
                // Returns the array length, so a new list of capacity 3 reports Count 3 with three
                // null slots.
                get { return _contents.Length; }
            }

            public object this[int index]
            {
                get { return _contents[index]; }
                set { _contents[index] = value; }
            }

            public void Clear()
            {
                for (int i = 0; i < _contents.Length; i++)
                {
                    _contents[i] = null;
                }
            }

            /// <summary>
            /// Compares by reference with ==, so an equal but separate object is not found.
            /// </summary>
            public bool Contains(object value)
            {
                bool found = false;
                for (int i = 0; i < _contents.Length; i++)
                {
                    if (_contents[i] == value)
                    {
                        found = true;
                        break;
                    }
                }
                return found;
            }

            /// <summary>
            /// Nulls the first slot that holds the same reference. The length never changes, and
            /// later slots keep their positions.
            /// </summary>
            public bool Remove(object value)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (_contents[i] == value)
                    {
                        _contents[i] = null;
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Indices at or beyond the length are ignored, not rejected. A negative index still
            /// reaches the array and throws.
            /// </summary>
            void IList<object>.RemoveAt(int index)
            {
                //simulate removal by setting to null
                if (index < _contents.Length)
                    _contents[index] = null;
            }

            int IList<object>.IndexOf(object value)
            {
                int index = -1;
                for (int i = 0; i < this.Count; i++)
                {
                    if (_contents[i] == value)
                    {
                        index = i;
                        break;
                    }
                }
                return index;
            }

            /// <summary>
            /// Overwrites the slot and shifts nothing, so the earlier value at that index is lost.
            /// </summary>
            void IList<object>.Insert(int index, object value)
            {
                //simulate insert by setting
                if (index < _contents.Length)
                    _contents[index] = value;
            }

            /// <summary>
            /// Appends after the last added item. Once _count reaches the capacity, Add throws
            /// NotSupportedException. Slots written through the indexer are not counted, so Add may
            /// overwrite them.
            /// </summary>
            public void Add(object value)
            {
                if (_count < _contents.Length)
                {
                    _contents[_count] = value;
                    _count += 1;
                }
                else
                    throw new NotSupportedException("List size may not be modified.");
            }

            /// <summary>
            /// Copies all slots, nulls included, starting at array[index]. The target array must
            /// have room for Count items from that index.
            /// </summary>
            public void CopyTo(object[] array, int index)
            {
                if (array == null)
                    throw new ArgumentNullException("array");
                int j = index;
                for (int i = 0; i < this.Count; i++)
                {
                    array.SetValue(_contents[i], j);
                    j += 1;
                }
            }

            /// <summary>
            /// Enumerates every slot, including null ones, in index order.
            /// </summary>
            public System.Collections.Generic.IEnumerator<object> GetEnumerator()
            {
                return _contents.Cast<object>().GetEnumerator();
            }

            #endregion IList<T> Members

            #region IEnumerable Members

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return _contents.GetEnumerator();
            }

            #endregion IEnumerable Members
        }

        #endregion private
    }
}
