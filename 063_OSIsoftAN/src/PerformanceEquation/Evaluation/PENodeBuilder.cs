/*
 * Turns the parser's syntax tree into an evaluation tree of PENode objects and fills the side
 * tables the nodes point into: deduplicated constants, inputs, outputs with their runtime feature
 * flags, and summary groups. The constructor does all of the work. It first fixes the output list
 * from the parser's symbols. CreateTree then walks the parse tree without recursion, using a stack
 * of IncompleteNode objects, and builds each node only after all of its children exist. While each
 * node is built, IncompleteNode.CreateNode calls back into the builder to look up indices and set
 * output flags, so the tables are frozen into PEConstantData only after the walk ends. A counter,
 * expressionContext, carries the output index that those flags go to.
 */
using OSIsoft.AF.Analysis;
using OSIsoft.AN.PerformanceEquation.Parse;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
	class PENodeBuilder
	{
		/// <summary>
		/// Marks a node that has no entry in any side table, such as an operator node with children
		/// or a summary whose arguments are not all plain inputs.
		/// </summary>
		internal const int NoIndex = -1;
		private const int NamedValueToken = 55;
		/// <summary>
		/// FindOrAddInput only searches this list and returns -1 when no entry matches; it never
		/// appends to it.
		/// </summary>
		private readonly List<AFAnalysisRuleInputDefinition> _inputAndTypeList;

		/// <summary>
		/// Output flags are changed by replacing whole entries in place, so output indices stay the
		/// same throughout the build.
		/// </summary>
		private readonly PEConstantData.Output[] _outputs;

		private readonly string[] _explicitSymbolList;

		private readonly IPEUomResolver _uomResolver;

		/// <summary>
		/// Created on the first add; the property returns an empty array while this is still null.
		/// </summary>
		private IList<AFAnalysisRuleInputDefinition> _inputsValidatedForbadValue;

		/// <summary>
		/// Constant pool: a literal node's inputIndex is its position here, and equal values share
		/// one slot.
		/// </summary>
		private readonly List<PEValue> _constantValues = new List<PEValue>();

		/// <summary>
		/// Holds symbol names whose outputs carry NoOutputValue, so later identifiers that
		/// reference these symbols pass the flag on to their own output.
		/// </summary>
		private readonly HashSet<string> _specialSymbolsNoOutputValue = new HashSet<string>(PEParser.StringComparer);

		/// <summary>
		/// Same idea as the set above, for NeedsEventFrame.
		/// </summary>
		private readonly HashSet<string> _specialSymbolsEventFrame = new HashSet<string>(PEParser.StringComparer);

		/// <summary>
		/// Pairs a sorted list of input indices with the OR of every summary kind requested over
		/// it; only the values go to PEConstantData, in the same order, so a position here is the
		/// summary index.
		/// </summary>
		private readonly List<KeyValuePair<IList<int>, PESummaryTypes>> _summaryTypes = new List<KeyValuePair<IList<int>, PESummaryTypes>>();

		public PENodeBuilder(PEParser parser, IPEUomResolver uomResolver)
		{
			// With no parser symbols, the shared empty array is used, which yields the single
			// default output.
			if(parser.Symbols != null && parser.Symbols.Count > 0)
			{
				this._explicitSymbolList = parser.Symbols.ToArray();
			}
			else
			{
				this._explicitSymbolList = EmptySymbolsList;
			}
			this._outputs = GetOutputsFromExplicitSymbolList(this._explicitSymbolList);
			// Taken as a copy, so TrimExcess and lookups act on this builder's own list.
			this._inputAndTypeList = parser.InputAndTypeList.ToList();
			this._uomResolver = uomResolver;

			this.Annotations = parser.Annotations;
			try
			{
				// Must run before PEConstantData is built, because creating nodes fills the
				// constant, summary and feature tables.
				this.EvaluationTree = CreateTree(parser.treeRoot(), out var nodeCount, out var maxNodeDepth);
				this.ConstantData = new PEConstantData(this._inputAndTypeList.ToArray(), this._explicitSymbolList, this._outputs, this._constantValues.ToArray(), this._summaryTypes.Select((i) => i.Value).ToArray(), this.Annotations);
				this.Statistics = new PEStatistics(parser, nodeCount, maxNodeDepth);
			}
			finally
			{
				// Runs even when tree creation throws, so the next build starts with no ENDTIME
				// context recorded.
				_exitIndexMax = -1;
			}
		}

		internal IPEAnnotations Annotations { get; private set; }

		internal PENode EvaluationTree { get; private set; }
		internal PEConstantData ConstantData { get; private set; }
		internal PEStatistics Statistics { get; private set; }
		/// <summary>
		/// Running total of children over all stateful function nodes; for example, two such nodes
		/// with 3 and 2 children get stateCacheIndex 0 and 3, and the total ends at 5.
		/// </summary>
		internal int NrOfStateFunctionInputs { get; private set; }

		internal IEnumerable<AFAnalysisRuleInputDefinition> InputsValidatedForbadValue
		{
			get { return this._inputsValidatedForbadValue ?? Array.Empty<AFAnalysisRuleInputDefinition>(); }
		}

		internal static readonly string[] EmptySymbolsList = new string[0];

		/// <summary>
		/// With a null or empty list this returns one output named "Output"; otherwise it returns
		/// one output per symbol in the same order, so symbol index i is output index i, which the
		/// symbol flag methods rely on.
		/// </summary>
		internal static PEConstantData.Output[] GetOutputsFromExplicitSymbolList(string[] explicitSymbolList)
		{
			if(explicitSymbolList == null || explicitSymbolList.Length == 0)
				return PEConstantData.Output.GetFromNames(new[] { "Output" });
			else
				return PEConstantData.Output.GetFromNames(explicitSymbolList);
		}

		/// <summary>
		/// Nodes with these tokens reserve state cache slots and flag their output as Stateful in
		/// CreateNode.
		/// </summary>
		internal static bool IsFunctionWithState(int operationType)
		{
			switch (operationType)
			{
				case PELexClass.CLIPLOWHIGH: return true;
				case PELexClass.INTEGRATION: return true;
				case PELexClass.DURATION: return true;
				case PELexClass.LOOKBACK: return true;
				default: return false;
			}
		}

        /// <summary>
        /// The highest expressionContext in which an ENDTIME was seen, with -1 meaning none yet; it
        /// is static, so every builder instance shares it.
        /// </summary>
        private static int _exitIndexMax = -1;

        internal void AddInputValidatedForbadValue(AFAnalysisRuleInputDefinition input)
		{
			if(this._inputsValidatedForbadValue == null)
			{
				this._inputsValidatedForbadValue = new List<AFAnalysisRuleInputDefinition>();
			}
			this._inputsValidatedForbadValue.Add(input);
		}

		internal bool IsNoOutputValueSymbol(string symbol)
		{
			return this._specialSymbolsNoOutputValue.Contains(symbol);
		}

		internal bool IsEventFrameSymbol(string symbol)
		{
			return this._specialSymbolsEventFrame.Contains(symbol);
		}

		/// <summary>
		/// A linear search in which two strings match only case-sensitively; for example, with pool
		/// [1.0, "a"], adding "a" returns 1 and adding "A" appends at index 2.
		/// </summary>
		internal int FindOrAddConstant(PEValue value)
		{
			int index = this._constantValues.FindIndex(item => AreConstantValuesEqual(item, value));
			if(index < 0)
			{
				this._constantValues.Add(value);
				index = this._constantValues.Count - 1;
			}
			return index;
		}

		/// <summary>
		/// Matches on the name, compared through PEValue.CompareStringCultureOrdinalIgnoreCase, and
		/// on an equal InputType; returns -1 when nothing matches.
		/// </summary>
		internal int FindOrAddInput(AFAnalysisRuleInputDefinition inputDef)
		{
			return this._inputAndTypeList.FindIndex(item => (PEValue.CompareStringCultureOrdinalIgnoreCase(item.Name, inputDef?.Name) == 0) && (item.InputType == inputDef?.InputType));
		}

		/// <summary>
		/// Returns -1 when the name is not an output, as for identifiers that name something other
		/// than an output symbol.
		/// </summary>
		internal int FindOutput(string outputName)
		{
			for(int i = 0; i < this._outputs.Length; i++)
			{
				if(PEParser.StringComparer.Equals(this._outputs[i].Name, outputName))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Both this method and RemoveOutputFeature go through UpdateFeature, which ignores indices
		/// outside the output list, including NoIndex.
		/// </summary>
		internal void AddOutputFeature(int index, RuntimeFeatures.Output feature)
		{
			UpdateFeature(index, f => f | feature);
		}

		internal void RemoveOutputFeature(int index, RuntimeFeatures.Output feature)
		{
			UpdateFeature(index, f => f & ~feature);
		}

		/// <summary>
		/// Maps an output index to its symbol name; with no explicit symbols the list is empty, so
		/// nothing is recorded.
		/// </summary>
		internal void AddNoOutputValueSymbol(int index)
		{
			if(0 <= index && index < this._explicitSymbolList.Length)
			{
				this._specialSymbolsNoOutputValue.Add(this._explicitSymbolList[index]);
			}
		}

		internal void RemoveNoOutputValueSymbol(int index)
		{
			if(0 <= index && index < this._explicitSymbolList.Length)
			{
				this._specialSymbolsNoOutputValue.Remove(this._explicitSymbolList[index]);
			}
		}

		internal void AddEventFrameSymbol(int index)
		{
			if(0 <= index && index < this._explicitSymbolList.Length)
			{
				this._specialSymbolsEventFrame.Add(this._explicitSymbolList[index]);
			}
		}

		/// <summary>
		/// A key matches only with equal length and element order, so callers pass sorted lists;
		/// for example, Average over [0,2] and then Maximum over [0,2] leaves one entry holding
		/// Average|Maximum, at the same index.
		/// </summary>
		internal int FindOrAddSummary(IList<int> sortedInputIndexList, PESummaryTypes summaryType)
		{
			for(int i = 0; i < this._summaryTypes.Count; i++)
			{
				var item = this._summaryTypes[i];
				var itemKey = item.Key;
				if(itemKey.Count == sortedInputIndexList.Count && itemKey.SequenceEqual(sortedInputIndexList))
				{
					this._summaryTypes[i] = new KeyValuePair<IList<int>, PESummaryTypes>(itemKey, summaryType | item.Value);
					return i;
				}
			}
			this._summaryTypes.Add(new KeyValuePair<IList<int>, PESummaryTypes>(sortedInputIndexList, summaryType));
			return this._summaryTypes.Count - 1;
		}

		internal void TrimExcess()
		{
			this._inputAndTypeList.TrimExcess();
		}

		private static bool AreConstantValuesEqual(PEValue left, PEValue right)
		{
			// String constants are compared case-sensitively
			if(left.Type == TypeID.String && right.Type == TypeID.String)
			{
				return string.Equals((string)left.Value, (string) right.Value);
			}
			return PEValue.CompareTypeAndValue(left, right);
		}

		/// <summary>
		/// The Output entry is rebuilt with the same name only when the flags actually change.
		/// </summary>
		private void UpdateFeature(int index, Func<RuntimeFeatures.Output, RuntimeFeatures.Output> applyOperation)
		{
			if(0 <= index && index < this._outputs.Length)
			{
				RuntimeFeatures.Output features = applyOperation(this._outputs[index].Features);
				if(features != this._outputs[index].Features)
				{
					this._outputs[index] = new PEConstantData.Output(this._outputs[index].Name, features);
				}
			}
		}

		/// <summary>
		/// When the current node has all its children, it is created and handed to the parent
		/// popped from the stack; otherwise the current node is pushed and its next child becomes
		/// current. The root is returned once a finished node has no parent waiting. nodeCount
		/// counts every node created, and maxNodeDepth is the largest stack size reached.
		/// </summary>
		private PENode CreateTree(SSYaccStackElement element, out int nodeCount, out int maxNodeDepth)
		{
			if(element == null)
				throw new ArgumentNullException(nameof(element));

			maxNodeDepth = 0;
			nodeCount = 0;
			var nodesStack = new Stack<IncompleteNode>();
			var incompleteNode = new IncompleteNode(element);
			int expressionContext = 0;
			for(; ; )
			{
				if(incompleteNode.IsNodeComplete)
				{
					var node = incompleteNode.CreateNode(this, ref expressionContext, nodesStack);
					nodeCount++;
					if(nodesStack.Count == 0)
					{
						return node;
					}
					// else level up
					incompleteNode = nodesStack.Pop();
					incompleteNode.AddChildNode(node);
				}
				else
				{
					var childIncompleteNode = incompleteNode.GetNextIncompleteChild();
					nodesStack.Push(incompleteNode);
					maxNodeDepth = Math.Max(maxNodeDepth, nodesStack.Count);
					// More than 500 pending ancestors throws TooComplexEquation, which bounds the
					// depth of any equation.
					if(maxNodeDepth > 500)
					{
						throw PEErrorSupport.CreateError(PEError.TooComplexEquation);
					}
					// level down
					incompleteNode = childIncompleteNode;
				}
			}
		}

		/// <summary>
		/// Wraps one parse element and fills its child slots in order; _nodeCount is both how many
		/// slots are filled and the index of the next child to build.
		/// </summary>
		private class IncompleteNode
		{
			public IncompleteNode(SSYaccStackElement element)
				: this(element, element.getSubTreeSize())
			{
			}

			private IncompleteNode(SSYaccStackElement element, int numChildren)
			{
				Element = element;
				// A leaf gets PENode.NoChildren, so it counts as complete at once.
				ChildNodes = (numChildren == 0) ? PENode.NoChildren : new PENode[numChildren];
			}

			public SSYaccStackElement Element { get; private set; }
			public PENode[] ChildNodes { get; private set; }

			public bool IsNodeComplete
			{
				get { return this._nodeCount == this.ChildNodes.Length; }
			}

			public void AddChildNode(PENode node)
			{
				this.ChildNodes[this._nodeCount] = node;
				this._nodeCount++;
			}

			public IncompleteNode GetNextIncompleteChild()
			{
				// Asking for a child after all slots are filled is an error.
				if(this._nodeCount >= this.ChildNodes.Length)
				{
					throw new InvalidOperationException();
				}

				SSYaccStackElement childElement = this.Element.getSubTree(this._nodeCount);
				int childNumChildren = childElement.getSubTreeSize();
				int childToken = childElement.lexeme().token();
				// When the second subtree is BANG, the child count drops to 1, so only the first
				// subtree is built and the later subtrees never become nodes.
				if(childToken == PELexClass.INTERPOLATE || childToken == PELexClass.LEAD)
				{
					// Hack to ignore trigger condition for these functions
					if(childNumChildren > 1 && childElement.getSubTree(1).lexeme().token() == PELexClass.BANG)
						childNumChildren = 1;
				}
				return new IncompleteNode(childElement, childNumChildren);
			}

			/// <summary>
			/// Picks the node's table index by token, then reserves state slots, applies the
			/// ENDTIME rule and builds the PENode; expressionContext is passed by ref, so its
			/// increments carry over to every later node in the tree.
			/// </summary>
			public PENode CreateNode(PENodeBuilder peNodeBuilder, ref int expressionContext, Stack<IncompleteNode> peNodesAwaitingAllChildren)
			{
				if(!this.IsNodeComplete)
				{
					throw new InvalidOperationException();
				}

				int technicalType = this.Element.lexeme().token();

				int inputIndex;
				switch(technicalType)
				{
					// Each GOBBLE node built moves to the next output index, so flags set by nodes
					// built after it go to that output.
					case PELexClass.GOBBLE:
						expressionContext++;
						inputIndex = PENodeBuilder.NoIndex;
						break;
					case PELexClass.NUMERICCONSTANT:
						inputIndex = peNodeBuilder.FindOrAddConstant(new PEValue(this.Element.m_value));
						break;

					case PELexClass.TFCONSTANT:
						inputIndex = peNodeBuilder.FindOrAddConstant(new PEValue(Convert.ToBoolean(this.Element.lexeme().ToString())));
						break;

					case PELexClass.DATETIMECONSTANT:
						inputIndex = peNodeBuilder.FindOrAddConstant(new PEValue(this.Element.lexeme().ToString()).ParseToDateTime());
						break;
					case PELexClass.TIMESPANCONSTANT:
						{
							var peValue = new PEValue(this.Element.lexeme().ToString());
							peValue = peValue.ParseToTimeSpan();
							inputIndex = peNodeBuilder.FindOrAddConstant(peValue);
						}
						break;
					case PELexClass.UOMCONSTANT:
						if(peNodeBuilder._uomResolver != null && peNodeBuilder._uomResolver.TryResolveUom(this.Element.lexeme().ToString(), out var uom))
						{
							inputIndex = peNodeBuilder.FindOrAddConstant(new PEValue(uom));
						}
						else
						{
							inputIndex = peNodeBuilder.FindOrAddConstant(new PEValue(this.Element.lexeme().ToString()));
						}
						break;

					case PELexClass.PATHID:
						{
							inputIndex = peNodeBuilder.FindOrAddInput(this.Element.m_inputDefinition);
							var parentToken = this.Element.getParent()?.token();
							// An input whose parent is ISBAD is recorded, and it is exposed
							// through InputsValidatedForbadValue.
							if(parentToken != null && parentToken == PELexClass.ISBAD)
							{
								peNodeBuilder.AddInputValidatedForbadValue(this.Element.m_inputDefinition);
							} 
						}
						break;

					case PELexClass.IDENTIFIER:
						{
							// A bare identifier with no parent and no subtree, built while exactly
							// one node waits on the stack, also advances the context.
							if(this.Element.m_parent == null && this.Element.m_subTree == null && peNodesAwaitingAllChildren.Count == 1)
								expressionContext++;

							var name = this.Element.lexeme().ToString();
							inputIndex = peNodeBuilder.FindOutput(name);
							// If the identifier names an already flagged symbol, the current
							// output takes the same flag and its own symbol is flagged too, so the
							// flag passes along chains of symbols.
							if(peNodeBuilder.IsNoOutputValueSymbol(name))
							{
								peNodeBuilder.AddOutputFeature(expressionContext, RuntimeFeatures.Output.NoOutputValue);
								peNodeBuilder.AddNoOutputValueSymbol(expressionContext);
							}
							if(peNodeBuilder.IsEventFrameSymbol(name))
							{
								peNodeBuilder.AddOutputFeature(expressionContext, RuntimeFeatures.Output.NeedsEventFrame);
								peNodeBuilder.AddEventFrameSymbol(expressionContext);
							}
						}
						break;

					case PELexClass.STRINGATTRIBUTE:
						{
							var inputDef = new AFAnalysisRuleInputDefinition(this.Element.lexeme().ToString(), AFAnalysisInputType.Attribute);
							inputIndex = peNodeBuilder.FindOrAddInput(inputDef);
						}
						break;

					case PELexClass.STARTTIME:
					case PELexClass.ENDTIME:
						{
							var inputDef = new AFAnalysisRuleInputDefinition(this.Element.lexeme().ToString(), AFAnalysisInputType.Attribute);
							inputIndex = peNodeBuilder.FindOrAddInput(inputDef);
							// Start and end times flag the current output as NoOutputValue;
							// ENDTIME also raises _exitIndexMax to this context.
							peNodeBuilder.AddOutputFeature(expressionContext, RuntimeFeatures.Output.NoOutputValue);
							peNodeBuilder.AddNoOutputValueSymbol(expressionContext);
							if(technicalType == PELexClass.ENDTIME && expressionContext > _exitIndexMax)
                            {
								_exitIndexMax = expressionContext;
                            }
						}
						break;

					case PELexClass.EVENTFRAME:
						{
							inputIndex = PENodeBuilder.NoIndex;
							var efInputDef = ANPerformanceEquation.CreateEventFrameInputDefinition(this.Element.lexeme().ToString());
							// A null definition leaves NoIndex, but the output still gets
							// NeedsEventFrame.
							if(efInputDef != null)
							{
								inputIndex = peNodeBuilder.FindOrAddInput(efInputDef);
							}
							peNodeBuilder.AddOutputFeature(expressionContext, RuntimeFeatures.Output.NeedsEventFrame);
							peNodeBuilder.AddEventFrameSymbol(expressionContext);
						}
						break;

					case PELexClass.AVERAGE:
						inputIndex = this.GetSummaryIndex(PESummaryTypes.Average, peNodeBuilder);
						break;
					case PELexClass.MAXIMUM:
						inputIndex = this.GetSummaryIndex(PESummaryTypes.Maximum, peNodeBuilder);
						break;
					case PELexClass.MEDIAN:
						inputIndex = this.GetSummaryIndex(PESummaryTypes.Median, peNodeBuilder);
						break;
					case PELexClass.MINIMUM:
						inputIndex = this.GetSummaryIndex(PESummaryTypes.Minimum, peNodeBuilder);
						break;
					case PELexClass.PSTDEV:
						inputIndex = this.GetSummaryIndex(PESummaryTypes.PstDev, peNodeBuilder);
						break;
					case PELexClass.SSTDEV:
						inputIndex = this.GetSummaryIndex(PESummaryTypes.SstDev, peNodeBuilder);
						break;
					case PELexClass.TOTAL:
						inputIndex = this.GetSummaryIndex(PESummaryTypes.Total, peNodeBuilder);
						break;

					default:
						{
							// Any other leaf becomes a constant holding its lexeme text; nodes
							// with children get NoIndex.
							if(this.ChildNodes.Length == 0)
							{
								inputIndex = peNodeBuilder.FindOrAddConstant(new PEValue(this.Element.lexeme().ToString()));
							}
							else
							{
								inputIndex = PENodeBuilder.NoIndex;
							}
						}
						break;
				}

				int stateCacheIndex = PENodeBuilder.NoIndex;
				if(PENodeBuilder.IsFunctionWithState(technicalType))
				{
					// The node's slots start at the current total, and the total then grows by its
					// child count.
					stateCacheIndex = peNodeBuilder.NrOfStateFunctionInputs;
					var count = this.ChildNodes.Length;
					peNodeBuilder.NrOfStateFunctionInputs += count;

					peNodeBuilder.AddOutputFeature(expressionContext, RuntimeFeatures.Output.Stateful);
				}

                // Once an ENDTIME has been seen, the first node built in each later context flags
                // that context NoOutputValue. For example, ENDTIME in context 1 sets the value to
                // 1; the first node in context 2 raises it to 2 and flags output 2, and later
                // nodes in context 2 skip this step.
                if(_exitIndexMax >= 0 && expressionContext > _exitIndexMax)
				{
					_exitIndexMax = expressionContext;
					peNodeBuilder.AddOutputFeature(expressionContext, RuntimeFeatures.Output.NoOutputValue);
					peNodeBuilder.AddNoOutputValueSymbol(expressionContext);
				}

				// For the token equal to NamedValueToken the lexeme text is kept; any other token
				// uses its name from PELexClass.tokenToString.
				string technicalValue = technicalType == PENodeBuilder.NamedValueToken ? this.Element.lexeme().ToString() : PELexClass.tokenToString(technicalType);
				return new PENode(technicalType, this.ChildNodes, inputIndex, stateCacheIndex, technicalValue);
			}

			/// <summary>
			/// Expects at least one child. If the first child is an M_SUBTREE node, its children
			/// form the argument list. Only when every argument is a PATHID are the input indices
			/// sorted and registered, so the same inputs in any order share one entry; for example,
			/// inputs 3 and 1 become [1,3].
			/// </summary>
			private int GetSummaryIndex(PESummaryTypes summaryType, PENodeBuilder nodeBuilder)
			{
				PENode[] childNodes;
				if(this.ChildNodes[0].OperationType == PELexClass.M_SUBTREE)
				{
					childNodes = this.ChildNodes[0].ChildNodes;
				}
				else
				{
					childNodes = this.ChildNodes;
				}
				int childNodesCount = childNodes.Length;
				var inputIndexList = new List<int>(childNodesCount);
				for(int i = 0; i < childNodesCount; i++)
				{
					if(childNodes[i].OperationType == PELexClass.PATHID)
					{
						inputIndexList.Add(childNodes[i].InputIndex);
					}
				}
				if(childNodesCount == inputIndexList.Count)
				{
					inputIndexList.Sort();
					return nodeBuilder.FindOrAddSummary(inputIndexList, summaryType);
				}
				return PENodeBuilder.NoIndex;
			}

			private int _nodeCount;
		}
	}
}
