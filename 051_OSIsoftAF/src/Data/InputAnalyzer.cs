using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Data
{
	/// <summary>
	/// Maintains state of analyzing inputs to a calculation. The state records:
	/// <list type="number">
	///		<item>All unique inputs to the calculation (inputs may be calculated or not)</item>
	///		<item>Any duplicates that appear due to using the same attribute more than once</item>
	///	</list>
	/// The analysis forms a Directed Acyclic Graph (DAG) showing dependencies and structure of the inputs
	/// </summary>
	/// <remarks>
	///	<para>
	///	The algorithm iteratively adds calculation inputs to itself until not more calculations remain.
	///	The order in which the calculations are added is a DFS of the inputs, and the result is a DAG.
	///	Adding the calculation inputs to the existing list makes identification of duplicate inputs very
	///	efficient as they can be noted and reused instead of analysed.
	/// </para>
	/// <para>
	/// When processing inputs, always add the last calculation on the stack for processing.
	/// </para>
	/// </remarks>
	internal static class InputAnalyzer
	{
		#region Public Interface

		public static AnalyzedAttribute<TValue> AnalyzeAttribute<TValue>(this AFAttribute attribute, IDataQuery<TValue> query, AFDataProvider dataProvider)
			=> AnalyzedAttribute<TValue>.Create(query, attribute, dataProvider, out _);

		public static AnalyzedAttributes<TValue> AnalyzeAttributes<TValue>(this AFAttributeList attributeList, IDataQuery<TValue> query, AFDataProvider dataProvider)
			=> AnalyzedAttributes<TValue>.Create(query, attributeList, dataProvider, out _);

		/// <summary>
		/// Evaluate <paramref name="attribute"/> using <paramref name="query"/> against <paramref name="dataProvider"/>.
		/// </summary>
		/// <typeparam name="TValue">The value to visit to get an evaluation result</typeparam>
		/// <param name="query">The query that is responsible for generating the requests for inputs and the calculation</param>
		/// <param name="attribute">The attribute to be evaluated</param>
		/// <param name="dataProvider">The data provider to use to supply input data</param>
		/// <returns>An evaluated result for the attribute</returns>
		public static TValue ExecuteWithVisitor<TValue>(this IExecutableDataQuery<TValue> query, AFAttribute attribute, AFDataProvider dataProvider)
			where TValue : class
		{
			var analyzedAttribute = AnalyzedAttribute<TValue>.Create(query, attribute, dataProvider, out int count);

			// Single input can still work using the multiple input visitor, but specializing increases performance
			if (count == 1)
			{
				var oneInputVisitor = SingleInputVisitor<TValue>.Instance;
				var evaluationInput = analyzedAttribute.Accept(oneInputVisitor);
				return ((IVisitorResultExtractor<EvaluationInput<TValue>, TValue>)oneInputVisitor).GetResult(evaluationInput);
			}
			else
			{
				IVisitorResultExtractor<int, TValue> visitor = new InputBulkingVisitor<TValue>(count, dataProvider, false, false);
				int identifier = analyzedAttribute.Accept(visitor);
				// PrepareResults must run after Accept has registered every request and before any
				// GetResult call.
				visitor.PrepareResults(null);
				return visitor.GetResult(identifier);
			}
		}

		/// <summary>
		/// Evaluate <paramref name="attribute"/> using <paramref name="query"/> against <paramref name="dataProvider"/>.
		/// </summary>
		/// <typeparam name="TValue">The value to visit to get an evaluation result</typeparam>
		/// <param name="query">The query that is responsible for generating the requests for inputs and the calculation</param>
		/// <param name="attribute">The attribute to be evaluated</param>
		/// <param name="dataProvider">The data provider to use to supply input data</param>
		/// <param name="cancellationToken">The cancellation token to allow the operation to be stopped</param>
		/// <returns>An evaluated result for the attribute</returns>
		public static Task<TValue> ExecuteWithVisitorAsync<TValue>(this IExecutableDataQuery<TValue> query, AFAttribute attribute, AFDataProvider dataProvider, CancellationToken cancellationToken)
			where TValue : class
		{
			var analyzedAttribute = AnalyzedAttribute<TValue>.Create(query, attribute, dataProvider, out int count);

			// Single input can still work using the multiple input visitor, but specializing increases performance
			if (count == 1)
			{
				var oneInputVisitor = SingleInputVisitor<TValue>.Instance;
				var task = analyzedAttribute.AcceptAsync(oneInputVisitor, cancellationToken);

				return ((IAsyncVisitorResultExtractor<EvaluationInput<TValue>, TValue>)oneInputVisitor).GetResultAsync(task, cancellationToken);
			}
			else
			{
				var visitor = new InputBulkingVisitor<TValue>(count, dataProvider, false, true);
				// This only registers requests and returns an identifier. The data itself is
				// fetched asynchronously in PrepareResultsAsync.
				int identifier = analyzedAttribute.AcceptAsync(visitor, cancellationToken);
				return ExecuteBulkingVisitorAsync(visitor, identifier, cancellationToken);
			}
		}

		private static async Task<TValue> ExecuteBulkingVisitorAsync<TValue>(IAsyncVisitorResultExtractor<int, TValue> visitor, int identifier, CancellationToken cancellationToken)
			where TValue : class
		{
			// Cancellation is checked before and after preparing, so no result is read after a
			// cancel that arrives while data is loading.
			cancellationToken.ThrowIfCancellationRequested();

			await visitor.PrepareResultsAsync(cancellationToken).ConfigureAwait(false);

			cancellationToken.ThrowIfCancellationRequested();

			return await visitor.GetResultAsync(identifier, cancellationToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Evaluate the attributes in <paramref name="attributeList"/> using <paramref name="query"/> against <paramref name="dataProvider"/>.
		/// </summary>
		/// <typeparam name="TValue">The value to visit to get an evaluation result</typeparam>
		/// <param name="query">The query that is responsible for generating the requests for inputs and the calculation</param>
		/// <param name="attributeList">The list of attributes to be evaluated</param>
		/// <param name="dataProvider">The data provider to use to supply input data</param>
		/// <param name="pagingConfiguration">The paging configuration to pass to <paramref name="dataProvider"/></param>
		/// <returns>An enumerable of evaluated results</returns>
		public static IEnumerable<TValue> ExecuteWithVisitor<TValue>(this IExecutableDataQuery<TValue> query, IList<AFAttribute> attributeList, AFDataProvider dataProvider, object pagingConfiguration = null)
			where TValue : class
		{
			var analyzedAttributes = AnalyzedAttributes<TValue>.Create(query, attributeList, dataProvider, out int count);

			// Single input can still work using the multiple input visitor, but specializing increases performance
			if (count == 1)
			{
				var oneInputVisitor = SingleInputVisitor<TValue>.Instance;
				var evaluationInputs = analyzedAttributes.Accept(oneInputVisitor);
				foreach (var evaluationInput in evaluationInputs)
				{
					yield return ((IVisitorResultExtractor<EvaluationInput<TValue>, TValue>)oneInputVisitor).GetResult(evaluationInput);
				}
			}
			else
			{
				// Paging is turned on only when a paging configuration is supplied.
				IVisitorResultExtractor<int, TValue> visitor = new InputBulkingVisitor<TValue>(count, dataProvider, pagingConfiguration != null, false);
				int[] identifiers = analyzedAttributes.Accept(visitor);
				visitor.PrepareResults(pagingConfiguration);
				// Results are returned in the same order as attributeList.
				for (int i = 0; i < identifiers.Length; i++)
				{
					yield return visitor.GetResult(identifiers[i]);
				}
			}
		}

		#endregion

		#region Public for AFAttribute.GetAllInputs

		/// <summary>
		/// Analyse <see cref="attribute">the attribute</see> construct an <see cref="AttributeDependencies"/>
		/// instance capturing all inputs and relationships between them.
		/// </summary>
		/// <param name="attribute">The attribute to examine</param>
		/// <returns>An instance mapping the object relationships</returns>
		public static AttributeDependencies GetAllInputs(AFAttribute attribute)
		{
			var analyzedAttribute = AnalyzedAttribute<EmptyId>.Create(NoQuery.Default, attribute, AFDataProvider.Query, out _);

			// A root error means nothing else in the analysis can be used, so it is checked first.
			if (analyzedAttribute.TryGetRootError(out var error))
			{
				return AttributeDependencies.WithError(error);
			}
			else if (analyzedAttribute.TryGetRootInputAttributes(out var directInputs))
			{
				try
				{
					var collector = new DependencyCollector();

					analyzedAttribute.Accept(collector);

					return AttributeDependencies.ForCalculation(directInputs, collector.SourceAttributes, collector.DependentAttributes);
				}
				catch (Exception ex)
				{
					// Errors raised while collecting dependencies are returned as part of the
					// result instead of being thrown.
					return AttributeDependencies.WithError(ex);
				}
			}
			else // is not a calculation, no inputs to map
			{
				return AttributeDependencies.Direct;
			}
		}

		#endregion

		#region Analyze Attribute and Attributes

		internal struct AnalyzedAttribute<TValue>
		{
			private readonly Input<TValue> _root;
			private readonly int _duplicateCount;

			private AnalyzedAttribute(Input<TValue> root, int duplicateCount)
			{
				_root = root;
				_duplicateCount = duplicateCount;
			}

			public static AnalyzedAttribute<TValue> Create(IDataQuery<TValue> query, AFAttribute attribute, AFDataProvider dataProvider, out int totalCount)
			{
				var root = AnalyzeRoot(query, attribute, dataProvider, out int duplicateCount, out totalCount);
				return new AnalyzedAttribute<TValue>(root, duplicateCount);
			}

			public bool TryGetRootInputAttributes(out AFAttributeList inputAttributes)
			{
				if (_root is Calculation<TValue> { InputAttributes: var attributes })
				{
					inputAttributes = attributes;
					return true;
				}
				else
				{
					inputAttributes = null;
					return false;
				}
			}

			/// <summary>
			/// Gets any error that may have happened while analysing the root attribute.
			/// </summary>
			/// <param name="error">Any error</param>
			/// <returns>True if there was an error, false otherwise</returns>
			/// <remarks>If there was an error, none of the remaining API works.</remarks>
			public bool TryGetRootError(out Exception error)
			{
				if (_root is IErrorSource errorSource)
				{
					error = errorSource.GetError();
					return true;
				}
				else
				{
					error = null;
					return false;
				}
			}

			/// <summary>
			/// A new state is created for each visit, so cached duplicate results never carry over
			/// between visits.
			/// </summary>
			public T Accept<T>(IInputVisitor<T, TValue> visitor)
			{
				var visitorState = _duplicateCount > 0
					? new VisitorState<T>(_duplicateCount)
					: default;

				return _root.Accept(visitor, visitorState);
			}

			public T AcceptAsync<T>(IAsyncInputVisitor<T, TValue> visitor, CancellationToken cancellationToken)
			{
				var visitorState = _duplicateCount > 0
					? new VisitorState<T>(_duplicateCount)
					: default;

				return _root.AcceptAsync(visitor, visitorState, cancellationToken);
			}
		}

		internal struct AnalyzedAttributes<TValue>
		{
			private readonly Input<TValue>[] _roots;
			private readonly int _duplicateCount;

			private AnalyzedAttributes(Input<TValue>[] roots, int duplicateCount)
			{
				_roots = roots;
				_duplicateCount = duplicateCount;
			}

			public static AnalyzedAttributes<TValue> Create(IDataQuery<TValue> query, IList<AFAttribute> attributeList, AFDataProvider dataProvider, out int totalCount)
			{
				var roots = AnalyzeRoots(query, attributeList, dataProvider, out int duplicateCount, out totalCount);
				return new AnalyzedAttributes<TValue>(roots, duplicateCount);
			}

			public T[] Accept<T>(IInputVisitor<T, TValue> visitor)
			{
				var visitorState = _duplicateCount > 0
					? new VisitorState<T>(_duplicateCount)
					: default;

				var inputs = new T[_roots.Length];
				for (int i = 0; i < inputs.Length; i++)
				{
					inputs[i] = _roots[i].Accept(visitor, visitorState);
					// Once the visitor completes, the whole result is null, not a partly filled
					// array.
					if (visitor.IsCompleted)
					{
						// no longer need to process at this point
						return null;
					}
				}

				return inputs;
			}
		}

		private static Input<TValue> AnalyzeRoot<TValue>(
			IDataQuery<TValue> query, AFAttribute attribute, AFDataProvider dataProvider,
			out int duplicateCount, out int totalCount)
		{
			Input<TValue> rootInput;

			try
			{
				query = query.GetQueryForAttribute(attribute);
				UpdateForQueryDate(query, ref attribute);
				rootInput = CreateInput(query, attribute, dataProvider);
			}
			catch (Exception ex)
			{
				if (AFETWTrace.IsErrorEnabled)
				{
					AFETWTrace.WriteError(ex);
				}

				rootInput = new InvalidContext<TValue>(query, attribute);
			}

			// Only a calculation needs graph analysis. Every other kind of root is its own single
			// input.
			if (rootInput is Calculation<TValue> calcInput) // if analysing a calculation, analyse it's inputs
			{
				var analyzer = new InputAnalyzerState<TValue>(calcInput, dataProvider);
				analyzer.ProcessCalculations();
				duplicateCount = analyzer.CompleteAndGetDuplicateCount();
				totalCount = analyzer.InputCount; // at least two values

				// only ever the first in the returned list
				return analyzer.GetInput(0);
			}
			else
			{
				duplicateCount = 0;
				totalCount = 1; // only one value
				return rootInput;
			}
		}

		private static Input<TValue>[] AnalyzeRoots<TValue>(
			IDataQuery<TValue> query, IList<AFAttribute> attributeList, AFDataProvider dataProvider,
			out int duplicateCount, out int totalCount)
		{
			// The list is evaluated as one graph. Inputs shared between different roots are found
			// as duplicates and evaluated once.
			var analyzer = new InputAnalyzerState<TValue>(attributeList.Count, dataProvider);

			var rootInputAnalysisIndexes = new int[attributeList.Count];
			for (int i = 0; i < rootInputAnalysisIndexes.Length; i++)
			{
				rootInputAnalysisIndexes[i] = analyzer.AddRoot(query, attributeList[i]);
				// Each root is fully expanded before the next is added, which keeps the stack
				// empty when roots are added.
				analyzer.ProcessCalculations();
			}

			duplicateCount = analyzer.CompleteAndGetDuplicateCount();

			var rootInputs = new Input<TValue>[rootInputAnalysisIndexes.Length];
			for (int i = 0; i < rootInputAnalysisIndexes.Length; i++)
			{
				rootInputs[i] = analyzer.GetInput(rootInputAnalysisIndexes[i]);
			}

			totalCount = analyzer.InputCount;

			return rootInputs;
		}

		/// <summary>
		/// The order of checks matters. A cached value wins even for deleted attributes, and the
		/// permission check runs before exclusion and data method checks. Any exception becomes an
		/// Error input instead of stopping the analysis.
		/// </summary>
		private static Input<TValue> CreateInput<TValue>(
			IDataQuery<TValue> query, AFAttribute attribute, AFDataProvider dataProvider)
		{
			var executableQuery = query.GetExecutableQuery();
			if (executableQuery != null && executableQuery.TryGetCachedValueForAttribute(attribute, null, dataProvider, out TValue cachedValue))
			{
				return new Cached<TValue>(attribute, query, cachedValue);
			}
			else if (attribute.IsDeleted || attribute.Template?.IsDeleted == true)
			{
				return new Error<TValue>(attribute, query, attribute.CreateAttributeDeletedError(), DataErrorType.AttributeDeleted);
			}

			try
			{
				if (!attribute.IsConfigurationItem)
				{
					attribute.CheckReadDataPermission();
				}

				if (attribute.IsExcluded)
				{
					return new ExcludedSource<TValue>(attribute, query);
				}

				var dataReference = attribute.DataReference;

				// An unsupported data method is reported even when the data reference is null,
				// because this check runs before the null check.
				if (query.QueryDataMethod != AFDataMethods.None && !AFAttribute.IsSupportedDataMethod(dataReference, query.QueryDataMethod, out _))
				{
					return new Error<TValue>(attribute, query, attribute.CreateDataMethodNotSupportedError(query.QueryDataMethod), DataErrorType.DataMethodNotSupported);
				}
				else if (dataReference == null)
				{
					return new NoDataReferenceSource<TValue>(attribute, query);
				}

				executableQuery = query.GetExecutableQuery();
				if (executableQuery != null && executableQuery.TryGetCachedValueForDataReference(dataReference, dataProvider, out cachedValue))
				{
					return new Cached<TValue>(attribute, query, cachedValue);
				}

				var inputs = dataReference.GetInputs(null);
				// A data reference with no inputs is a plain source. Only one with inputs becomes
				// a calculation that the analyzer expands further.
				if (inputs == null || inputs.Count == 0)
				{
					return new Source<TValue>(attribute, query, dataReference);
				}
				else
				{
					// The calculation keeps the query adjusted for its data reference, and its
					// inputs later derive their own query from it.
					query = query.GetQueryForDataReference(dataReference); // setup the query for handling the data reference inputs
					return new Calculation<TValue>(attribute, query, dataReference, inputs);
				}
			}
			catch (Exception ex)
			{
				return new Error<TValue>(attribute, query, ex, DataErrorType.Unspecified);
			}
		}

		/// <summary>
		/// May replace attribute with its version at the query date. It throws when CheckQueryDate
		/// reports a change but gives no attribute, and callers turn that into InvalidContext.
		/// </summary>
		private static void UpdateForQueryDate<TValue>(IDataQuery<TValue> query, ref AFAttribute attribute)
		{
			// forcing analysis of the root attribute to query date if needed
			if (query.TryGetQueryDate(out var queryDate) && attribute != null)
			{
				if (attribute.CheckQueryDate(queryDate, out var queryAttribute))
				{
					if (queryAttribute == null)
					{
						throw new ArgumentOutOfRangeException("queryDate");
					}
					else
					{
						attribute = queryAttribute;
					}
				}
			}
		}

		#endregion

		#region InputAnalyzerState

		/// <summary>
		/// Analysis State to process a calculation by adding
		/// <see cref="Calculation{TValue}.InputAttributes"/> to the existing state and
		/// processing any calculations of the inputs until all calculation inputs are collapsed to sources (or errors)
		/// </summary>
		private sealed class InputAnalyzerState<TValue>
		{
			private const int CircularCalculations = -1;

			private readonly List<CalculationInProgress> _calculationsBeingProcessed;
			private readonly List<Input<TValue>> _allInputs;
			private readonly List<KeyValuePair<IDataQuery<TValue>, Dictionary<AFAttribute, int>>> _knownQueries;
			private readonly AFDataProvider _dataProvider;

			private int _duplicateCount;

			/// <summary>
			/// Initialization for adding roots
			/// </summary>
			public InputAnalyzerState(int listCount, AFDataProvider dataProvider)
			{
				_calculationsBeingProcessed = new List<CalculationInProgress>();
				_allInputs = new List<Input<TValue>>(listCount);
				_knownQueries = new List<KeyValuePair<IDataQuery<TValue>, Dictionary<AFAttribute, int>>>(1);
				_dataProvider = dataProvider;
			}

			/// <summary>
			/// Primary initialization, calculation inputs as the root
			/// </summary>
			public InputAnalyzerState(Calculation<TValue> calculationToProcess, AFDataProvider dataProvider)
				: this(calculationToProcess.InputAttributes.Count + 1, dataProvider)
			{
				// add the calculation to start with - it's first only
				_allInputs.Add(calculationToProcess);

				var dictionary = new Dictionary<AFAttribute, int>(calculationToProcess.InputAttributes.Count + 1);
				dictionary.Add(calculationToProcess.Attribute, 0);
				_knownQueries.Add(new KeyValuePair<IDataQuery<TValue>, Dictionary<AFAttribute, int>>(calculationToProcess.Query, dictionary));

				// and start processing those inputs, add at index 0 which is first in all inputs list
				_calculationsBeingProcessed.Add(new CalculationInProgress(calculationToProcess, 0));
			}

			public int InputCount => _allInputs.Count;

			public int AddRoot(IDataQuery<TValue> query, AFAttribute attribute)
			{
				return AddAttribute(query, attribute);
			}

			public void ProcessCalculations()
			{
				while (_calculationsBeingProcessed.Count != 0)
				{
					MoveCalculationStack();
				}
			}

			/// <summary>
			/// Must run after all processing is complete. It turns each calculation's index array
			/// into input references, so no index may be added or replaced afterwards.
			/// </summary>
			public int CompleteAndGetDuplicateCount()
			{
				foreach (var input in _allInputs)
				{
					input.CompileInputs(_allInputs);
				}

				return _duplicateCount;
			}

			public Input<TValue> GetInput(int index)
			{
				return _allInputs[index];
			}

			private int AddToAllInputsAndGetIndex(Input<TValue> newInput)
			{
				// map input uniqueness to the results list

				int index = _allInputs.Count;
				_allInputs.Add(newInput);

				return index;
			}

			/// <summary>
			/// Each index is wrapped at most once. _duplicateCount increases only on the first wrap
			/// and becomes the size of the per-visit duplicate cache, so indices run from 0 to
			/// _duplicateCount minus one.
			/// </summary>
			private Input<TValue> CreateDuplicateInput(int indexToDuplicate)
			{
				if (!(_allInputs[indexToDuplicate] is DuplicateInput<TValue> duplicateInput))
				{
					duplicateInput = new DuplicateInput<TValue>(_allInputs[indexToDuplicate], _duplicateCount);

					// save up on all places performing analysis
					_allInputs[indexToDuplicate] = duplicateInput;
					_duplicateCount++;
				}

				return duplicateInput;
			}

			/// <summary>
			/// Returns true only when the input is new. Inputs are looked up first by query with a
			/// linear Equals scan and then by attribute in that query's dictionary. The same
			/// attribute under a different query is a separate input.
			/// </summary>
			private bool TryCreateInputOrGetCached(IDataQuery<TValue> query, AFAttribute attribute, out Input<TValue> input, out int index)
			{
				// as analysis of queries occurs, always compare by the following order
				// once something we are comparing against doesn't exist, we can stop as there is no way it could already be added
				// 1. the query (in order of addition)
				//		a. hash of the query
				//		b. equals of the query
				// 2. the attribute (in order of addition)
				//		a. hash of the attribute
				//		b. equals of the attribute

				Dictionary<AFAttribute, int> attributesForQuery = null;
				foreach (var knownQueryAttributes in _knownQueries)
				{
					if (query.Equals(knownQueryAttributes.Key))
					{
						attributesForQuery = knownQueryAttributes.Value;
						break;
					}
				}

				if (attributesForQuery == null)
				{
					attributesForQuery = new Dictionary<AFAttribute, int>();
					_knownQueries.Add(new KeyValuePair<IDataQuery<TValue>, Dictionary<AFAttribute, int>>(query, attributesForQuery));
				}

				if (attributesForQuery.TryGetValue(attribute, out index))
				{
					input = _allInputs[index];
					return false;
				}
				else
				{
					// found a dependency we don't know about yet, add the input for future dependency look-ups and analyse it
					input = CreateInput(query, attribute, _dataProvider);
					index = AddToAllInputsAndGetIndex(input);
					attributesForQuery.Add(attribute, index);
					return true;
				}
			}

			/// <summary>
			/// If the slot already holds a duplicate wrapper, the new input goes inside it. This
			/// keeps the wrapper's evaluation index and avoids wrapping a duplicate in another
			/// duplicate.
			/// </summary>
			private void ReplaceInput(int indexToReplace, Input<TValue> newInput)
			{
				// avoid chaining duplicates if a value was duplicated before processing of it was complete
				// this scenario is fairly common
				if (_allInputs[indexToReplace] is DuplicateInput<TValue> duplicateInput)
				{
					duplicateInput.DuplicatedInput = newInput;
					newInput = duplicateInput;
				}

				_allInputs[indexToReplace] = newInput;
			}

			/// <summary>
			/// Handles only the calculation on top of the stack. It returns as soon as AddAttribute
			/// pushes a new calculation, so inputs are walked depth first, and the caller's loop
			/// comes back to this calculation after the pushed one is finished.
			/// </summary>
			private void MoveCalculationStack()
			{
				// The stack depth on entry. If the count differs after adding an input, a nested
				// calculation was pushed and must be processed before this one goes on.
				int start = _calculationsBeingProcessed.Count; // this determines the case where we've skipped ahead too far and need to get back on track

				var calculationInProgress = _calculationsBeingProcessed[start - 1];
				while (calculationInProgress.MoveNext()) // as long as there are inputs
				{
					var nextSubAttribute = calculationInProgress.CurrentInputAttribute;

					// set the index in all input for the value of the input
					int inputIndex = AddAttribute(calculationInProgress.InputQuery, nextSubAttribute);
					// A cycle was found. CheckIsCircular has already popped this calculation and
					// everything above it and replaced them with CycleError, so the entry must not
					// be touched or removed again.
					if (inputIndex == CircularCalculations)
					{
						return;
					}

					calculationInProgress.SetCurrentInputIndex(inputIndex);

					// The current input index was already recorded, so the nested calculation only
					// needs its own inputs filled in. MoveNext resumes this calculation after the
					// next input when it is back on top.
					if (_calculationsBeingProcessed.Count != start) // if a new calculation was pushed on, the bottom of the stack is being dealt with
					{
						return;
					}
				}

				// done processing all inputs of that calculation?  well done, off you go!
				_calculationsBeingProcessed.RemoveAt(_calculationsBeingProcessed.Count - 1);
			}

			private int AddAttribute(IDataQuery<TValue> query, AFAttribute attribute)
			{
				Input<TValue> input;
				int index;

				try
				{
					query = query.GetQueryForAttribute(attribute);
					UpdateForQueryDate(query, ref attribute);

					if (TryCreateInputOrGetCached(query, attribute, out input, out index))
					{
						if (input is Calculation<TValue> calc)
						{
							_calculationsBeingProcessed.Add(new CalculationInProgress(calc, index));
						}
						else
						{
							// we are done analyzing this new attribute - input was added to the list but should be processed no further
						}
					}
					else
					{
						// Only calculations can form a cycle. A known calculation that is still on
						// the stack is a circular reference, while one that has finished is an
						// ordinary repeated input.
						if (input.CheckForCycle && CheckIsCircular(index))
						{
							return CircularCalculations;
						}

						// found a dependency we already know about, so it will appear twice as input
						input = CreateDuplicateInput(index);
					}
				}
				catch (Exception ex)
				{
					if (AFETWTrace.IsErrorEnabled)
					{
						AFETWTrace.WriteError(ex);
					}

					input = new InvalidContext<TValue>(query, attribute);
					index = AddToAllInputsAndGetIndex(input);
				}

				return index;
			}

			/// <summary>
			/// Pops every calculation from the first occurrence of the repeated index to the top
			/// and marks each as a CycleError that carries the full path. For example, with stack
			/// [A, B, C] and C asking for B, B and C become cycle errors with the path A, B, C, B,
			/// and A stays on the stack.
			/// </summary>
			private bool CheckIsCircular(int indexToPush)
			{
				// With an empty stack the attribute is being added as a root, and the same
				// calculation may legitimately appear more than once among the roots.
				if (_calculationsBeingProcessed.Count == 0)
				{
					// top level adding duplicated calculations for date range
					return false;
				}

				if (CheckIsCircular(indexToPush, out int indexOfCycleStart))
				{
					var cyclePathAttributes = new List<AFAttribute>(_calculationsBeingProcessed.Count + 1);
					foreach (var calculation in _calculationsBeingProcessed)
					{
						cyclePathAttributes.Add(_allInputs[calculation.Index].Attribute);
					}
					cyclePathAttributes.Add(_allInputs[indexToPush].Attribute);

					while (_calculationsBeingProcessed.Count > indexOfCycleStart)
					{
						int topIndex = _calculationsBeingProcessed.Count - 1;
						var calculationInProgress = _calculationsBeingProcessed[topIndex];
						_calculationsBeingProcessed.RemoveAt(topIndex);

						var attribute = calculationInProgress.Calculation.Attribute;
						ReplaceInput(calculationInProgress.Index, new CycleError<TValue>(attribute, calculationInProgress.Calculation.Query, cyclePathAttributes));
					}

					return true;
				}

				return false;
			}

			/// <summary>
			/// indexOfCycleStart is the stack position of the matching calculation, which is the
			/// first entry that belongs to the cycle. It is only meaningful when the result is
			/// true.
			/// </summary>
			private bool CheckIsCircular(int newIndex, out int indexOfCycleStart)
			{
				indexOfCycleStart = 0;

				// because of duplication, only check if the index is already in the list - exactly the same input to a calculation is OK
				foreach (var calculationInProgress in _calculationsBeingProcessed)
				{
					if (calculationInProgress.Index == newIndex)
					{
						return true;
					}

					indexOfCycleStart++;
				}

				return false;
			}

			private class CalculationInProgress
			{
				private int _currentInputBeingProcessedIndex;

				public CalculationInProgress(Calculation<TValue> calculation, int calculationIndex)
				{
					Index = calculationIndex;
					Calculation = calculation;

					InputQuery = calculation.Query.GetQueryForCalculationInputs(Calculation.DataReference);

					_currentInputBeingProcessedIndex = -1;
				}

				public int Index { get; }

				public Calculation<TValue> Calculation { get; }

				public IDataQuery<TValue> InputQuery { get; }

				public AFAttribute CurrentInputAttribute => Calculation.InputAttributes[_currentInputBeingProcessedIndex];

				public void SetCurrentInputIndex(int indexOfCurrentInputInAllInputs)
				{
					Calculation.SetInput(_currentInputBeingProcessedIndex, indexOfCurrentInputInAllInputs);
				}

				public bool MoveNext()
				{
					_currentInputBeingProcessedIndex++;
					return _currentInputBeingProcessedIndex < Calculation.InputAttributes.Count;
				}
			}
		}

		#endregion

		#region Input Definitions

		/// <summary>
		/// Caches results for duplicated inputs during one visit. It is default, with null arrays,
		/// when there are no duplicates, which is valid only because no DuplicateInput exists in
		/// that case.
		/// </summary>
		private struct VisitorState<T>
		{
			public readonly T[] DuplicateEntries;
			public readonly bool[] IsEntryVisited;

			public VisitorState(int size)
			{
				DuplicateEntries = new T[size];
				IsEntryVisited = new bool[size];
			}
		}

		/// <summary>
		/// Base class for all item results
		/// </summary>
		/// <remarks>must be inheritable from for duplicate purposes since inputs don't know anything about outside dependencies</remarks>
		[DebuggerDisplay("{GetType()}: {Attribute.Name}")]
		private abstract class Input<TValue>
		{
			public readonly AFAttribute Attribute;
			public readonly IDataQuery<TValue> Query;

			public abstract T Accept<T>(IInputVisitor<T, TValue> visitor, VisitorState<T> visitorState);

			protected Input(AFAttribute attribute, IDataQuery<TValue> query)
			{
				Attribute = attribute;
				Query = query;
			}

			public virtual bool CheckForCycle => false;

			public virtual void CompileInputs(List<Input<TValue>> allInputs)
			{
			}

			public virtual T AcceptAsync<T>(IAsyncInputVisitor<T, TValue> visitor, VisitorState<T> visitorState, CancellationToken cancellationToken)
			{
				return Accept(visitor, visitorState);
			}
		}

		private sealed class Calculation<TValue> : Input<TValue>, ICalculationParameters<TValue>
		{
			private IExecutableDataQuery<TValue> _executableDataQuery;
			private object _inputs;

			public readonly AFDataReference DataReference;
			public readonly AFAttributeList InputAttributes;

			public Calculation(AFAttribute attribute, IDataQuery<TValue> query, AFDataReference dataReference, AFAttributeList inputAttributes)
				: base(attribute, query)
			{
				DataReference = dataReference;
				InputAttributes = inputAttributes;
				// Starts out as indices into all inputs, filled by SetInput while analysis runs.
				// CompileInputs later replaces it with the resolved Input array.
				_inputs = new int[inputAttributes.Count];
			}

			public override bool CheckForCycle => true;

			AFAttribute ICalculationParameters<TValue>.Attribute => Attribute;

			IExecutableDataQuery<TValue> ICalculationParameters<TValue>.Query => _executableDataQuery;

			AFDataReference ICalculationParameters<TValue>.DataReference => DataReference;

			AFAttributeList ICalculationParameters<TValue>.InputAttributes => InputAttributes;

			/// <summary>
			/// This runs once, after analysis. After it, _inputs holds Input references instead of
			/// int indices, so SetInput must not be called again and Accept must not be called
			/// before it.
			/// </summary>
			public override void CompileInputs(List<Input<TValue>> allInputs)
			{
				// inputs are just indices into allInputs at this point, need to set the input for each index

				if (allInputs != null)
				{
					var inputIndexes = (int[])_inputs;
					var calculations = new Input<TValue>[inputIndexes.Length];

					for (int i = 0; i < calculations.Length; i++)
					{
						calculations[i] = allInputs[inputIndexes[i]];
					}

					_inputs = calculations;
				}
			}

			public void SetInput(int inputIndex, int indexOfInputInAllInputs)
			{
				((int[])_inputs)[inputIndex] = indexOfInputInAllInputs;
			}

			public override T Accept<T>(IInputVisitor<T, TValue> visitor, VisitorState<T> visitorState)
			{
				if (visitor == null)
				{
					return default;
				}

				var inputs = (Input<TValue>[])_inputs;
				var evaluationValues = new T[inputs.Length];

				for (int i = 0; i < inputs.Length; i++)
				{
					evaluationValues[i] = inputs[i].Accept(visitor, visitorState);

					// When the visitor reports completion, the remaining inputs and the
					// calculation itself are skipped, and default is returned.
					if (visitor.IsCompleted)
					{
						return default;
					}
				}

				// Set just before the visit, because the ICalculationParameters.Query that the
				// visitor reads returns this field.
				_executableDataQuery = Query.GetExecutableQuery();

				return visitor.VisitCalculation(this, evaluationValues);
			}

			public override T AcceptAsync<T>(IAsyncInputVisitor<T, TValue> visitor, VisitorState<T> visitorState, CancellationToken cancellationToken)
			{
				if (visitor == null)
				{
					return default;
				}

				var inputs = (Input<TValue>[])_inputs;
				var evaluationValues = new T[inputs.Length];

				for (int i = 0; i < inputs.Length; i++)
				{
					evaluationValues[i] = inputs[i].AcceptAsync(visitor, visitorState, cancellationToken);

					if (visitor.IsCompleted)
					{
						return default;
					}
				}

				_executableDataQuery = Query.GetExecutableQuery();

				return visitor.VisitCalculation(this, evaluationValues);
			}
		}

		private sealed class NoDataReferenceSource<TValue> : Input<TValue>
		{
			public NoDataReferenceSource(AFAttribute attribute, IDataQuery<TValue> query) : base(attribute, query)
			{
			}

			public override T Accept<T>(IInputVisitor<T, TValue> visitor, VisitorState<T> visitorState)
			{
				return visitor.VisitNoDataReference(Attribute, Query.GetExecutableQuery());
			}
		}

		private sealed class ExcludedSource<TValue> : Input<TValue>
		{
			public ExcludedSource(AFAttribute attribute, IDataQuery<TValue> query) : base(attribute, query)
			{
			}

			public override T Accept<T>(IInputVisitor<T, TValue> visitor, VisitorState<T> visitorState)
			{
				return visitor.VisitExcluded(Attribute, Query.GetExecutableQuery());
			}
		}

		private sealed class Cached<TValue> : Input<TValue>
		{
			public readonly TValue CachedValue;

			public Cached(AFAttribute attribute, IDataQuery<TValue> query, TValue value) : base(attribute, query)
			{
				CachedValue = value;
			}

			public override T Accept<T>(IInputVisitor<T, TValue> visitor, VisitorState<T> visitorState)
			{
				return visitor.VisitCachedValue(Attribute, Query.GetExecutableQuery(), CachedValue);
			}

			// no AsyncAccept since nothing to do
		}

		private sealed class Source<TValue> : Input<TValue>
		{
			public readonly AFDataReference DataReference;

			public Source(AFAttribute attribute, IDataQuery<TValue> query, AFDataReference dataReference) : base(attribute, query)
			{
				DataReference = dataReference;
			}

			public override T Accept<T>(IInputVisitor<T, TValue> visitor, VisitorState<T> visitorState)
			{
				return visitor.VisitSourceDataReference(Attribute, Query.GetExecutableQuery(), DataReference);
			}

			public override T AcceptAsync<T>(IAsyncInputVisitor<T, TValue> visitor, VisitorState<T> visitorState, CancellationToken cancellationToken)
			{
				return visitor.VisitSourceDataReferenceAsync(Attribute, Query.GetAsyncExecutableQuery(), DataReference, cancellationToken);
			}
		}

		private sealed class DuplicateInput<TValue> : Input<TValue>
		{
			public Input<TValue> DuplicatedInput;
			public readonly int EvaluationIndex;

			public DuplicateInput(Input<TValue> duplicatedInput, int evaluationIndex)
				: base(duplicatedInput.Attribute, duplicatedInput.Query)
			{
				DuplicatedInput = duplicatedInput;
				EvaluationIndex = evaluationIndex;
			}

			public override bool CheckForCycle => DuplicatedInput.CheckForCycle;

			public override void CompileInputs(List<Input<TValue>> allInputs)
			{
				DuplicatedInput.CompileInputs(allInputs);
			}

			/// <summary>
			/// The first visit evaluates the wrapped input and stores the result at
			/// EvaluationIndex. Later visits in the same pass return the stored result, so a shared
			/// input is requested only once.
			/// </summary>
			public override T Accept<T>(IInputVisitor<T, TValue> visitor, VisitorState<T> visitorState)
			{
				T visitedResult;

				if (visitorState.IsEntryVisited[EvaluationIndex])
				{
					visitedResult = visitorState.DuplicateEntries[EvaluationIndex];
				}
				else
				{
					visitedResult = DuplicatedInput.Accept(visitor, visitorState);
					visitorState.IsEntryVisited[EvaluationIndex] = true;
					visitorState.DuplicateEntries[EvaluationIndex] = visitedResult;
				}

				return visitedResult;
			}

			public override T AcceptAsync<T>(IAsyncInputVisitor<T, TValue> visitor, VisitorState<T> visitorState, CancellationToken cancellationToken)
			{
				T visitedResult;

				if (visitorState.IsEntryVisited[EvaluationIndex])
				{
					visitedResult = visitorState.DuplicateEntries[EvaluationIndex];
				}
				else
				{
					visitedResult = DuplicatedInput.AcceptAsync(visitor, visitorState, cancellationToken);
					visitorState.IsEntryVisited[EvaluationIndex] = true;
					visitorState.DuplicateEntries[EvaluationIndex] = visitedResult;
				}

				return visitedResult;
			}
		}

		private sealed class Error<TValue> : Input<TValue>, IErrorSource
		{
			public Error(AFAttribute attribute, IDataQuery<TValue> query, Exception exception, DataErrorType errorType)
				: base(attribute, query)
			{
				Exception = exception;
				ErrorType = errorType;
			}

			private Exception Exception { get; }

			Exception IErrorSource.GetError() => Exception;

			public DataErrorType ErrorType { get; }

			public override T Accept<T>(IInputVisitor<T, TValue> visitor, VisitorState<T> visitorState)
			{
				return visitor.VisitError(Attribute, Query.GetExecutableQuery(), this, ErrorType);
			}
		}

		private sealed class CycleError<TValue> : Input<TValue>, IErrorSource
		{
			public CycleError(AFAttribute attribute, IDataQuery<TValue> query, List<AFAttribute> cyclePathAttributes)
				: base(attribute, query)
			{
				CyclePathAttributes = cyclePathAttributes;
			}

			Exception IErrorSource.GetError()
			{
				string cyclePathString = OSIsoft.AF.Data.Query.ErrorPackager.GetPathAsString(CyclePathAttributes);
				return new InvalidOperationException(AFSupport.FormatString(Properties.Resources.ERR_CIRCULAR_REFERENCE_DETECTED_WITH_CYCLE, Attribute?.Name, cyclePathString));
			}

			public IEnumerable<AFAttribute> CyclePathAttributes { get; }

			public override T Accept<T>(IInputVisitor<T, TValue> visitor, VisitorState<T> visitorState)
			{
				return visitor.VisitCycle(Attribute, Query.GetExecutableQuery(), this, CyclePathAttributes);
			}
		}

		private sealed class InvalidContext<TValue> : Input<TValue>
		{
			public readonly AFAttribute InvalidAttribute;

			/// <summary>
			/// The base Attribute is null here. The attribute that failed is kept only in
			/// InvalidAttribute.
			/// </summary>
			public InvalidContext(IDataQuery<TValue> query, AFAttribute invalidAttribute) : base(null, query)
			{
				InvalidAttribute = invalidAttribute;
			}

			public override T Accept<T>(IInputVisitor<T, TValue> visitor, VisitorState<T> visitorState)
			{
				return visitor.VisitInvalidContext(Attribute, Query.GetExecutableQuery(), InvalidAttribute);
			}
		}

		#endregion
	}
}
