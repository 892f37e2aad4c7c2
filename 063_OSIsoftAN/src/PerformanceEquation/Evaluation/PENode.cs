using System;
using System.Collections.Generic;
using System.Diagnostics;
using OSIsoft.AN.PerformanceEquation.Parse;
using OSIsoft.AF.Analysis;
using System.Linq;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
	/// <summary>
	/// This class is used to represent a performance equation node. Each node may represent an operator or a constant.
	/// A tree of PENodes exist after parsing of the performance equation.
	/// </summary>
	[DebuggerDisplay("{OperationString}")]
    partial class PENode
    {
		/// <summary>
		/// Index is outside the scope of the constants, or outputs, or inputs array
		/// </summary>
		internal const int NoIndex = -1;

		private const string TagDesc = "descriptor";
		private const string TagEu = "engunits";
		private const string TagExdesc = "exdesc";
		private const string TagSource = "pointsource";
		private const string TagSpan = "span";
		private const string TagTypeval = "typicalvalue";
		private const string TagZero = "zero";

		/// <summary>
		/// One of the operations defined in the performance equation
		/// </summary>
		private readonly int _operationType;

		/// <summary>
		/// String representation of the operation type
		/// </summary>
		private readonly string _operationString;

		/// <summary>
		/// List of child nodes, which would be the expressions that make up this node expression.
		/// </summary>
		/// <remarks>May be null</remarks>
		private readonly PENode[] _childNodes;

		/// <summary>
		/// This is an index used for this particular node. This could be the one of the following:
		///     Summaries - used for the calculated summaries
		///     Constants - used for reference to the list of constants that are in the performance equation
		///     Inputs - used for the list of inputs that need to be collected when evaluating the performance equation
		///     Outputs - used to list of outputs that need to be evaluated after the performance equation has been evaluated.
		/// The _index value is only used for nodes that are one of the above. For example the TAG tag( "path" ) node will have
		/// an index equal to what path is in the list of _inputs.
		/// </summary>
		private readonly int _index;

		/// <summary>
		/// This is used as an optimization during EvaluatePE where errors are needed when retrieving the NodeInfo collection
		/// </summary>
		private readonly int _nodeInfoStartIndex;

		/// <summary>
		/// PENode constructor for non-input and non-output types
		/// </summary>
		/// <param name="operationType">PE operation type number (ex: NUM_CUR_TIME)</param>
		/// <param name="childNodes">list of child nodes</param>
		/// <param name="index">index for constants, inputs, outputs, and/or summaries data lists</param>
		/// <param name="operationString">Additional string to be stored as part of the operation</param>
		/// <param name="nodeInfoStartIndex">Index into the NodeInfoCollection used for current node</param>
		internal PENode(int operationType, PENode[] childNodes, int index, int nodeInfoStartIndex, string operationString = null)
		{
			_operationType = operationType;
			_childNodes = childNodes;
			_index = index;
			_nodeInfoStartIndex = nodeInfoStartIndex;
			// With no explicit text, the operation's token name is used, which is also what the
			// debugger display shows.
			if ( string.IsNullOrEmpty( operationString ) )
			{
				_operationString = PELexClass.tokenToString( _operationType );
			}
			else
			{
				_operationString = operationString;
			}
		}

		/// <summary>
		/// PE operator as type int
		/// </summary>
		internal int OperationType
		{
			get
			{
				return _operationType;
			}
		}

		/// <summary>
		/// PE operator as type string
		/// </summary>
		internal string OperationString
		{
			get
			{
				return _operationString;
			}
		}

		/// <summary>
		/// PE child nodes
		/// </summary>
		internal PENode[] ChildNodes
		{
			get
			{
				return _childNodes;
			}
		}

		/// <summary>
		/// Index of input in PEData inputs list
		/// </summary>
		internal int InputIndex
		{
			get
			{
				// Each index accessor accepts only the node types whose _index refers to that
				// list, so a wrong-kind lookup throws instead of silently reading another list's
				// slot.
				switch ( _operationType )
				{
					case PELexClass.TAG:
					case PELexClass.EVENTFRAME:
					case PELexClass.TAGNUM:
						return _index;
				}
				throw new NotSupportedException( string.Format( "Incorrect index type (Input) for {0}.", PELexClass.tokenToString( _operationType ) ) );
			}
		}

		/// <summary>
		/// Index of variable in PEData output list
		/// </summary>
		internal int OutputIndex
		{
			get
			{
				switch ( _operationType )
				{
					case PELexClass.SYMBOL:
						return _index;
				}
				throw new NotSupportedException( string.Format( "Incorrect index type (Output) for {0}.", PELexClass.tokenToString( _operationType ) ) );
			}
		}

		/// <summary>
		/// Index in PEData summaries list
		/// </summary>
		internal int SummaryIndex
		{
			get
			{
				switch ( _operationType )
				{
					case PELexClass.AVG:
					case PELexClass.MAX:
					case PELexClass.MEDIAN:
					case PELexClass.MIN:
					case PELexClass.PSTDEV:
					case PELexClass.SSTDEV:
					case PELexClass.TOTAL:
						return _index;
				}
				throw new NotSupportedException( string.Format( "Incorrect index type (Summary) for {0}.", PELexClass.tokenToString( _operationType ) ) );
			}
		}

		/// <summary>
		/// Index in PEConstantData constants list
		/// </summary>
		internal int ConstantIndex
		{
			get
			{
				// Unlike the other index accessors, this one does not check the node type; it
				// returns _index for any node, including NoIndex.
				return _index;
			}
		}

		#region "Helper functions"

		/// <summary>
		/// Convert the AFValues into an array of PEValues. Only used for storing array of values.
		/// </summary>
		/// <param name="afValues">List of values to convert</param>
		/// <param name="filterBadOrNullValues">indicates if the list of PEValues should filter out bad or null values.</param>
		/// <param name="error">If unable to support the type or values in the array an error is returned</param>
		/// <returns>List of PEValues</returns>
		internal static List<PEValue> AFValuesToPEValues(IList<AFValue> afValues, bool filterBadOrNullValues, out Exception error)
		{
			error = null;
			List<PEValue> peValueList = new List<PEValue>();

			if ( afValues != null )
			{
				int firstDataType = PELexClass.NUMERIC;

				// Create a list of of PEValues to be used as an array
				foreach ( AFValue afValue in afValues )
				{
					// Filter out bad or null values
					if ( !filterBadOrNullValues || (afValue != null && afValue.Value != null && (!(afValue.Value is AFEnumerationValue) || afValue.IsGood)) )
					{
						// Convert AFValue to PEValue and add to list
						PEValue peValue = new PEValue( afValue, afValue.Timestamp );

						// Mark the first type for checking each entry
						if ( peValueList.Count == 0 )
						{
							// The first accepted value sets the type every later value must match;
							// if all values are filtered out the result is an empty list with no
							// error.
							firstDataType = peValue.Type;
						}

						// Check if we have any array entries, other than the first one
						if ( peValueList != null && peValueList.Count() > 0 )
						{
							// Don't support an array of array values of the first value is an array or this entry is an array
							if ( peValueList.Any( par => par.Type == PELexClass.ARRAY ) || peValue.Type == PELexClass.ARRAY )
							{
								error = new ArgumentException( Resources.N_ArraySoleParameter );
								return null;
							}
						}

						// Check if the values are of the same type.
						if ( peValue.Type == firstDataType )
						{
							peValueList.Add( peValue );
						}
						else
						{
							error = new ArgumentException( string.Format( Resources.E_InvalidDataType, peValue.ToString(), PELexClass.tokenToString( peValue.Type ), PELexClass.tokenToString( firstDataType ) ) );
							// A null list with an error tells the caller the values could not form
							// an array; partial lists are never returned.
							return null;
						}
					}
				}

			}
			return peValueList;
		}

		/// <summary>
		/// This function verifies the supported state of the node.
		/// </summary>
		/// <param name="configuration">the target analysis rule configuration object</param>
		/// <param name="peConstantData">the constant data object</param>
		/// <returns>true if all supported, false if any were not</returns>
		internal bool CheckSupportedMethods(AFAnalysisRuleConfiguration configuration, PEConstantData peConstantData)
		{
			// Create some "helper methods" before passing parameters to the CheckSupportedMethods overload for AFAnalysisRuleConfiguration
			Func<PENode, PENode, AFAttribute> getAttributeFunc = new Func<PENode, PENode, AFAttribute>(
				delegate( PENode childNode, PENode callingNode )
				{
					return childNode.GetInputAttribute( configuration, peConstantData, callingNode );
				}
			);

			Action<AFAnalysisException> addExceptionAction = new Action<AFAnalysisException>(
				delegate( AFAnalysisException exception )
				{
					configuration.ConfigurationExceptions.Add( exception );
				}
			);

			// PETransientData is just used as a temporary container object here
			PETransientData dummy = new PETransientData();

			// Perform the actual test
			return this.CheckSupportedMethods( getAttributeFunc, addExceptionAction, dummy );
		}

		/// <summary>
		/// This function verifies the supported state of the node.
		/// </summary>
		/// <param name="state">state of current evaluation</param>
		/// <param name="peConstantData">the constant data object</param>
		/// <returns>true if all supported, false if any were not</returns>
		internal bool CheckSupportedMethods(IAFAnalysisRuleState state, PEConstantData peConstantData)
		{
			// PETransientData is just used as a temporary container object here
			PETransientData peData = new PETransientData();

			// Create some "helper methods" before passing parameters to the CheckSupportedMethods overload for AFAnalysisRuleState/PETransientData
			Func<PENode, PENode, AFAttribute> getAttributeFunc = new Func<PENode, PENode, AFAttribute>(
				delegate( PENode childNode, PENode callingNode )
				{
					return childNode.GetInputAttribute( state, peConstantData, peData, callingNode );
				}
			);

			Action<AFAnalysisException> addExceptionAction = new Action<AFAnalysisException>(
				delegate( AFAnalysisException exception )
				{
					state.EvaluationError = exception;
					state.Status = AFAnalysisRuleStatus.ConfigurationError;
				}
			);

			// Perform the actual test
			return this.CheckSupportedMethods( getAttributeFunc, addExceptionAction, peData );
		}

		/// <summary>
		/// This method calls the Calculate method to evaluate the tree of PENodes
		/// </summary>
		/// <param name="state">state of current evaluation</param>
		/// <param name="peConstantData">state of current evaluation</param>
		/// <param name="peData">state of current evaluation</param>
		/// <returns>PEData value returned in the outputs, or properly initialized PEData (in case of exception or insufficient inputs)</returns>
		internal PEValue Evaluate( IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData )
		{
			try
			{
				return this.Calculate( state, peConstantData, peData );
			}
			catch ( Exception e )
			{
				// Exceptions InsufficientInputs and InsufficientInputAttributes need to be thrown to exit function calculation
				AFAnalysisException afAnalysisException = e as AFAnalysisException;
				if ( afAnalysisException != null )
				{
					// Same rule as in Calculate: these two codes must reach the caller so it can
					// abandon the calculation; anything else is folded into an error value
					// returned to the caller.
					if ( afAnalysisException.ErrorCode == AFAnalysisErrorCode.InsufficientInputs || 
								afAnalysisException.ErrorCode == AFAnalysisErrorCode.InsufficientInputAttributes )
					{
						// Pass the exception up to the main loop
						throw afAnalysisException;
					}
				}

				// Any other failure is returned as an error value rather than thrown, so Evaluate
				// never throws except for the two insufficient-input codes.
				return new PEValue( e );
			}
		}

		/// <summary>
		/// This method calls the Calculate method to evaluate the tree of PENodes
		/// </summary>
		/// <param name="state">state of current evaluation</param>
		/// <param name="peConstantData">constant data for the target analysis rule</param>
		/// <param name="peData">transient data for the analysis rule</param>
		/// <returns>PEData value returned in the outputs, or properly initialized PEData (in case of exception or insufficient inputs)</returns>
		/// <remarks>This method does not throw non-AFAnalysisException exceptions</remarks>
		internal PEValue EvaluateConstant( IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData )
		{
			try
			{
				return this.CalculateConstantString( state, peConstantData, peData );
			}
			catch ( Exception e )
			{
				// Every exception, including AFAnalysisException, is turned into an error value
				// here; nothing is rethrown.
				return new PEValue( e );
			}
		}

		/// <summary>
		/// Return a list of expressions: the child nodes if the main node is an expression list, or just this PENode if not.
		/// The call will us the childNodes to make calculations and to build the list of expressions.
		/// </summary>
		/// <returns>PE expressions</returns>
		internal PENode[] GetExpressionList()
		{
			// An expression list exposes its children; any other node is treated as a one-element
			// list, so callers handle single arguments and lists alike.
			if ( _operationType == PELexClass.EXPRESSION_LIST )
			{
				return _childNodes;
			}
			else
			{
				return new PENode[] { this };
			}
		}

		/// <summary>
		/// For each PENode in the list it returns the calculated PEValues.
		/// </summary>
		/// <param name="state">state of current evaluation</param>
		/// <param name="peConstantData">constant data for the target analysis rule</param>
		/// <param name="peData">transient data for the analysis rule</param>
		/// <param name="filterBadOrNullValues">indicates if the list of PEValues should filter out bad or null values.</param>
		/// <param name="error">Optional exception returned that should be logged as a execution error on the state object. Will
		/// be null if no exceptions occurred.</param>
		/// <returns>List of calculated PEValues, or null if the values are not of a compatible type</returns>
		internal List<PEValue> CalculateChildPENodes( IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData, bool filterBadOrNullValues, out Exception error)
		{
			error = null;
			PENode[] childPENodes = this.GetExpressionList();
			List<PEValue> PEValueList = new List<PEValue>();
			int dataType = (int)PEDataTypeEnum.pedtDouble;

			for ( int i = 0; i < childPENodes.Length; i++ )
			{
				PEValue childValue = null;
				childValue = childPENodes[i].Calculate( state, peConstantData, peData );

				// Filter out a bad or null value if the flag is set
				if ( !filterBadOrNullValues || !filterBadOrNullValues || !PEValue.IsNullOrBad(childValue))
				{
					// Track the type for error checking
					if ( PEValueList.Count == 0 )
					{
						// The first kept value fixes the expected type for the rest; with no kept
						// values the list is returned empty and dataType stays double.
						dataType = childValue.Type;
					}


					// If this is the first value or the value matches the first then continue
					if ( childValue.Type == dataType
						|| ( childValue.Value.ToString().Equals("eventweighted", StringComparison.OrdinalIgnoreCase))
						|| ( childValue.Value.ToString().Equals("timeweighted", StringComparison.OrdinalIgnoreCase))
						// In addition to type checking, weighted aggregates functions can take in time(10 seconds) or an interval (10m) as an argument
						|| childValue.IsTimeOrInterval
					)
					{
						PEValueList.Add( childValue );
					}
					else
					{
						// An array as the first value means the function was called with an invalid signature
						if ( PEValueList.ElementAt(0).Type == PELexClass.ARRAY)
						{
							error = new ArgumentException( Resources.E_InvalidFunctionSignature);
						}
						else
						{
							// Create exception explaining the issue
							error = new ArgumentException( string.Format( Resources.E_InvalidDataType, childValue.ToString(), PELexClass.tokenToString( childValue.Type ), PELexClass.tokenToString( dataType ) ) );
						}
						// return null so the caller can stop execution since no values can be expected
						return null;
					}
				}
			}
			return PEValueList;
		}

		/// <summary>
		/// Returns the AFValues to a list
		/// </summary>
		/// <param name="state">state of current evaluation</param>
		/// <returns>List of AFValues</returns>
		internal IList<AFValue> GetExpressionListAFValues( IAFAnalysisRuleState state )
		{
			PENode[] peArrayNodes = this.GetExpressionList();

			List<AFValue> afValues = new List<AFValue>();

			for ( int i = 0; i < peArrayNodes.Length; i++ )
			{
				afValues.Add( peArrayNodes[i].GetAFValueFromState( state ) );
			}

			return afValues;
		}

		/// <summary>
		/// This method calls the correct calculation method that corresponds to the Op type of this node.
		/// It is called recursively after the initial call from Evaluate.
		/// </summary>
		/// <param name="state">state of current evaluation</param>
		/// <param name="peConstantData">constant data for the target analysis rule</param>
		/// <param name="peData">transient data for the analysis rule (temporary buffered data storage)</param>
		/// <returns>PEValue value returned in the outputs, or properly initialized PEData (in case of exception or insufficient inputs)</returns>
		internal PEValue Calculate( IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData )
		{
			try
			{
				// Each node type is dispatched to its own calculation; unknown types throw, and
				// that exception is turned into an error value by the handler below.
				switch ( _operationType )
				{
					case PELexClass.EXPRESSION:
						return CalculateMultipleExpressions( state, peConstantData, peData );

					// Array brace tokens and literals share CalculateConstant, reading their value
					// from the constants list through the node index.
					case PELexClass.BEFORE_ARRAY_CURLY:
						return CalculateConstant( peConstantData );

					case PELexClass.AFTER_ARRAY_CURLY:
						return CalculateConstant( peConstantData );

					case PELexClass.TAG:
						return CalculateTag( state, peConstantData, peData );

					case PELexClass.CONSTANT:
						return CalculateConstant( peConstantData );

					case PELexClass.CURTIME:
						return CalculateCurtime( state, peConstantData, peData );

					case PELexClass.NUMERIC:
						return CalculateConstant( peConstantData );

					case PELexClass.STRING:
						return CalculateConstant( peConstantData );

					case PELexClass.RELTIME:
						return CalculateRelTime( state, peConstantData );

					case PELexClass.PLUS:
						return CalculatePlus( state, peConstantData, peData );

					case PELexClass.MINUS:
						return CalculateMinus( state, peConstantData, peData );

					case PELexClass.MULT:
						return CalculateMult( state, peConstantData, peData );

					case PELexClass.DIVIDE:
						return CalculateDiv( state, peConstantData, peData );

					case PELexClass.MODULO:
						return CalculateMod( state, peConstantData, peData );

					case PELexClass.EXP:
						return CalculatePow( state, peConstantData, peData );

					case PELexClass.NOT:
						return CalculateNot( state, peConstantData, peData );

					case PELexClass.AND:
						return CalculateAnd( state, peConstantData, peData );

					case PELexClass.OR:
						return CalculateOr( state, peConstantData, peData );

					case PELexClass.IF:
						return CalculateIf( state, peConstantData, peData );

					case PELexClass.PI:
						// PI and E are returned directly without touching the constants list.
						return PEValue.PI;

					case PELexClass.LAMBDA:
						return peData.GetLambdaValue();

					case PELexClass.ABS:
						return CalculateAbs( state, peConstantData, peData );

					case PELexClass.ACOS:
						return CalculateAcos( state, peConstantData, peData );

					case PELexClass.ARRLENGTH:
						return CalculateArrLength( state, peConstantData, peData );

					case PELexClass.ASCII:
						return CalculateAscii( state, peConstantData, peData );

					case PELexClass.ASIN:
						return CalculateAsin( state, peConstantData, peData );

					case PELexClass.ATN:
						return CalculateAtn( state, peConstantData, peData );

					case PELexClass.ATN2:
						return CalculateAtn2( state, peConstantData, peData );

					case PELexClass.BADVAL:
						return CalculateBadVal( state, peConstantData, peData );

					case PELexClass.BOD:
						return CalculateBod( state, peConstantData, peData );

					case PELexClass.BOM:
						return CalculateBom( state, peConstantData, peData );

					case PELexClass.BONM:
						return CalculateBonm( state, peConstantData, peData );

					case PELexClass.GT:
						return CalculateGT( state, peConstantData, peData );

					case PELexClass.GE:
						return CalculateGE( state, peConstantData, peData );

					case PELexClass.EQ:
						return CalculateEQ( state, peConstantData, peData );

					case PELexClass.NE:
						return CalculateNE( state, peConstantData, peData );

					case PELexClass.LE:
						return CalculateLE( state, peConstantData, peData );

					case PELexClass.LT:
						return CalculateLT( state, peConstantData, peData );

					case PELexClass.ARRBYINDEX:
						return CalculateArrayByIndex( state, peConstantData, peData );

					case PELexClass.COS:
						return CalculateCos( state, peConstantData, peData );

					case PELexClass.COSH:
						return CalculateCosh( state, peConstantData, peData );

					case PELexClass.AVG:
						return CalculateAvg( state, peConstantData, peData );

					case PELexClass.CHAR:
						return CalculateChar( state, peConstantData, peData );

					case PELexClass.COMPARE:
						return CalculateCompare( state, peConstantData, peData );

					case PELexClass.CONCAT:
						return CalculateConcat( state, peConstantData, peData );

					case PELexClass.CONTAINS:
						return CalculateContains( state, peConstantData, peData );

					case PELexClass.CONVERT:
						return CalculateConvert( state, peConstantData, peData );

					case PELexClass.COVARIANCE:
						return CalculateCovariance( state, peConstantData, peData );

					case PELexClass.CURVE:
						return CalculateCurve( state, peConstantData, peData );

					case PELexClass.DAY:
						return CalculateDay( state, peConstantData, peData );

					case PELexClass.DAYSEC:
						return CalculateDaySec( state, peConstantData, peData );

					case PELexClass.DELTAVALUE:
						return CalculateDeltaValue( state, peConstantData, peData );

					case PELexClass.DIGSTATE:
						return CalculateDigState( state, peConstantData, peData );

					case PELexClass.DIGTEXT:
						return CalculateDigText( state, peConstantData, peData );

					case PELexClass.EXP10:
						return CalculateExp( state, peConstantData, peData );

					case PELexClass.EVENTFRAME:
						return CalculateEventFrame( state, peConstantData, peData );

					case PELexClass.FILTERDATA:
						return CalculateFilterData( state, peConstantData, peData );

					// All twelve find-time variants share one method, which must tell them apart
					// by this node's operation type.
					case PELexClass.FINDCHGTIME:
					case PELexClass.FINDESCTIME:
					case PELexClass.FINDLOCTIME:
					case PELexClass.FINDLTITIME:
					case PELexClass.FINDNEGTIME:
					case PELexClass.FINDPOSTIME:
					case PELexClass.FINDCHGTIMESTR:
					case PELexClass.FINDESCTIMESTR:
					case PELexClass.FINDLOCTIMESTR:
					case PELexClass.FINDLTITIMESTR:
					case PELexClass.FINDNEGTIMESTR:
					case PELexClass.FINDPOSTIMESTR:
						return CalculateFindXXTimeXX( state, peConstantData, peData );

					// First and last value share one method; the flag chooses last when true.
					case PELexClass.FIRSTVAL:
						return CalculateFirstOrLastVal( state, peConstantData, peData, false );

					case PELexClass.LASTVAL:
						return CalculateFirstOrLastVal( state, peConstantData, peData, true );

					case PELexClass.FLOAT:
						return CalculateFloat( state, peConstantData, peData );

					case PELexClass.FORMAT:
						return CalculateFormat( state, peConstantData, peData );

					case PELexClass.FRAC:
						return CalculateFrac( state, peConstantData, peData );

					case PELexClass.HOUR:
						return CalculateHour( state, peConstantData, peData );

					case PELexClass.HVC:
						return CalculateHasValueChanged( state, peConstantData, peData );

					case PELexClass.IN:
						return CalculateIn( state, peConstantData, peData );

					case PELexClass.INSTR:
						return CalculateInStr( state, peConstantData, peData );

					case PELexClass.INT:
						return CalculateInt( state, peConstantData, peData );

					// The flag selects recorded data when true and is false for the is-data check.
					case PELexClass.ISDATA:
						return CalculateGetData( state, peConstantData, peData, false );

					case PELexClass.ISSET:
						return CalculateIsSet( state, peConstantData, peData );

					case PELexClass.HVH:
						return CalculateHasChanged( state, peConstantData, peData );

					case PELexClass.LCASE:
						return CalculateLCase( state, peConstantData, peData );

					case PELexClass.LEFT:
						return CalculateLeft( state, peConstantData, peData );

					case PELexClass.LEN:
						return CalculateLen( state, peConstantData, peData );

					case PELexClass.LINREG:
						return CalculateLinRegression( state, peConstantData, peData );

					case PELexClass.LOG:
						return CalculateLog( state, peConstantData, peData );

					case PELexClass.LOG10:
						return CalculateLog10( state, peConstantData, peData );

					case PELexClass.LTRIM:
						return CalculateLTrim( state, peConstantData, peData );

					case PELexClass.MAPDATA:
						return CalculateMapData( state, peConstantData, peData );

					case PELexClass.MAX:
						return CalculateMax( state, peConstantData, peData );

					case PELexClass.MEDIAN:
						return CalculateMedian( state, peConstantData, peData );

					case PELexClass.MID:
						return CalculateMid( state, peConstantData, peData );

					case PELexClass.MIN:
						return CalculateMin( state, peConstantData, peData );

					case PELexClass.MINUTE:
						return CalculateMinute( state, peConstantData, peData );

					case PELexClass.MONTH:
						return CalculateMonth( state, peConstantData, peData );

					case PELexClass.NEXTEVENT:
						return CalculateNextEvent( state, peConstantData, peData );

					case PELexClass.NEXTVAL:
						return CalculateNextVal( state, peConstantData, peData );

					case PELexClass.NOON:
						return CalculateNoon( state, peConstantData, peData );

					case PELexClass.NUMCHG:
						return CalculateNumOfChanges( state, peConstantData, peData );

					case PELexClass.PARSETIME:
						return CalculateParseTime( state, peConstantData, peData );

					case PELexClass.POLY:
						return CalculatePoly( state, peConstantData, peData );

					case PELexClass.PREVEVENT:
						return CalculatePrevEvent( state, peConstantData, peData );

					case PELexClass.PREVVAL:
						return CalculatePrevVal( state, peConstantData, peData );

					case PELexClass.PSTDEV:
						return CalculatePStDev( state, peConstantData, peData );


					case PELexClass.RANGEOP:
						return CalculateRangeOp( state, peConstantData, peData );

					case PELexClass.RATE:
						return CalculateRate( state, peConstantData, peData );

					case PELexClass.RECDATA:
						return CalculateGetData( state, peConstantData, peData, true );

					case PELexClass.RECVALUES:
						return CalculateRecValuesByCount( state, peConstantData, peData );

					case PELexClass.RIGHT:
						return CalculateRight( state, peConstantData, peData );

					case PELexClass.ROUND:
						return CalculateRound( state, peConstantData, peData );

					case PELexClass.RTRIM:
						return CalculateRTrim( state, peConstantData, peData );

					case PELexClass.SECOND:
						return CalculateSecond( state, peConstantData, peData );

					case PELexClass.SGN:
						return CalculateSgn( state, peConstantData, peData );

					case PELexClass.SIN:
						return CalculateSin( state, peConstantData, peData );

					case PELexClass.SINH:
						return CalculateSinh( state, peConstantData, peData );

					case PELexClass.SPLIT:
						return CalculateSplit( state, peConstantData, peData );

					case PELexClass.SQR:
						return CalculateSqr( state, peConstantData, peData );

					case PELexClass.SSTDEV:
						return CalculateSStDev( state, peConstantData, peData );

					case PELexClass.STATE:
						return CalculateStateNo( state, peConstantData, peData );

					case PELexClass.SATPFROMT:
						return CalculateSteamTsatP( state, peConstantData, peData );

					case PELexClass.SATHFROMP:
						return CalculateSteamHsatP( state, peConstantData, peData );

					case PELexClass.SATSFROMP:
						return CalculateSteamSsatP( state, peConstantData, peData );

					case PELexClass.SATVFROMP:
						return CalculateSteamVsatP( state, peConstantData, peData );

					case PELexClass.SATPFROMT88:
						return CalculateSteamPsatT( state, peConstantData, peData );

					case PELexClass.SATHFROMT88:
						return CalculateSteamHsatT( state, peConstantData, peData );

					case PELexClass.SATSFROMT88:
						return CalculateSteamSsatT( state, peConstantData, peData );

					case PELexClass.SATVFROMT88:
						return CalculateSteamVsatT( state, peConstantData, peData );

					case PELexClass.STMPROPVPT:
						return CalculateSteamVPT( state, peConstantData, peData );

					case PELexClass.STMPROPVPTL:
						return CalculateSteamVPTL( state, peConstantData, peData );

					case PELexClass.STMPROPVPH:
						return CalculateSteamVPH( state, peConstantData, peData );

					case PELexClass.STMPROPVPS:
						return CalculateSteamVPS( state, peConstantData, peData );

					case PELexClass.STMPROPHPT:
						return CalculateSteamHPT( state, peConstantData, peData );

					case PELexClass.STMPROPHPTL:
						return CalculateSteamHPTL( state, peConstantData, peData );

					case PELexClass.STMPROPHPS:
						return CalculateSteamHPS( state, peConstantData, peData );

					case PELexClass.STMPROPSPT:
						return CalculateSteamSPT( state, peConstantData, peData );

					case PELexClass.STMPROPSPTL:
						return CalculateSteamSPTL( state, peConstantData, peData );

					case PELexClass.STMPROPSPH:
						return CalculateSteamSPH( state, peConstantData, peData );

					case PELexClass.STMPROPTPH:
						return CalculateSteamTPH( state, peConstantData, peData );

					case PELexClass.STMPROPTPS:
						return CalculateSteamTPS( state, peConstantData, peData );

					case PELexClass.STMPROPXPH:
						return CalculateSteamXPH( state, peConstantData, peData );

					case PELexClass.STMPROPXPS:
						return CalculateSteamXPS( state, peConstantData, peData );

					case PELexClass.STMPROPHPX:
						return CalculateSteamHPX( state, peConstantData, peData );

					case PELexClass.STMPROPSPX:
						return CalculateSteamSPX( state, peConstantData, peData );

					case PELexClass.STMPROPVPX:
						return CalculateSteamVPX( state, peConstantData, peData );

					case PELexClass.STRING_METHOD:
						return CalculateString( state, peConstantData, peData );

					case PELexClass.EVENTCOUNT:
					case PELexClass.PCTGOOD:
					case PELexClass.RANGE:
					case PELexClass.STDEV:
					case PELexClass.TAGAVG:
					case PELexClass.TAGMAX:
					case PELexClass.TAGMEAN:
					case PELexClass.TAGMIN:
					case PELexClass.TAGTOT:
						return CalculateTagArcSummary( state, peConstantData, peData );

					case PELexClass.TAGBAD:
						return CalculateTagBad( state, peConstantData, peData );

					case PELexClass.TAGDESC:
						return CalculateTagDesc( state, peConstantData, peData );

					case PELexClass.TAGEU:
						return CalculateTagEU( state, peConstantData, peData );

					case PELexClass.TAGEXDESC:
						return CalculateTagExDesc( state, peConstantData, peData );

					case PELexClass.TAGNAME:
						return CalculateTagName( state, peConstantData, peData );

					case PELexClass.TAGNUM:
						return CalculateTagNum( state, peConstantData, peData );

					case PELexClass.TAGSOURCE:
						return CalculateTagSource( state, peConstantData, peData );

					case PELexClass.TAGSPAN:
						return CalculateTagSpan( state, peConstantData, peData );

					case PELexClass.SECSINCECHANGE:
						return CalculateSecSinceChange( state, peConstantData, peData );

					case PELexClass.TAGTYPE:
						return CalculateTagType( state, peConstantData, peData );

					case PELexClass.TAGTYPVAL:
						return CalculateTagTypVal( state, peConstantData, peData );

					case PELexClass.TAGVAL:
						return CalculateTagVal( state, peConstantData, peData );

					case PELexClass.TAGZERO:
						return CalculateTagZero( state, peConstantData, peData );

					case PELexClass.TAN:
						return CalculateTan( state, peConstantData, peData );

					case PELexClass.TANH:
						return CalculateTanh( state, peConstantData, peData );

					case PELexClass.TEXT:
						return CalculateText( state, peConstantData, peData );

					case PELexClass.TOTAL:
						return CalculateTotal( state, peConstantData, peData );

					case PELexClass.TRIM:
						return CalculateTrim( state, peConstantData, peData );

					case PELexClass.TRUNC:
						return CalculateTrunc( state, peConstantData, peData );

					case PELexClass.UCASE:
						return CalculateUCase( state, peConstantData, peData );

					case PELexClass.WEEKDAY:
						return CalculateWeekday( state, peConstantData, peData );

					case PELexClass.YEAR:
						return CalculateYear( state, peConstantData, peData );

					case PELexClass.YEARDAY:
						return CalculateYearday( state, peConstantData, peData );

					case PELexClass.CEILING:
						return CalculateCeiling( state, peConstantData, peData );

					case PELexClass.COT:
						return CalculateCot( state, peConstantData, peData );

					case PELexClass.COTH:
						return CalculateCoth( state, peConstantData, peData );

					case PELexClass.CSC:
						return CalculateCsc( state, peConstantData, peData );

					case PELexClass.CSCH:
						return CalculateCsch( state, peConstantData, peData );

					case PELexClass.E:
						return PEValue.E;

					case PELexClass.FLOOR:
						return CalculateFloor( state, peConstantData, peData );

					case PELexClass.LOGBASE:
						return CalculateLogbase( state, peConstantData, peData );

					case PELexClass.NORMALRND:
						return CalculateNormalrnd( state, peConstantData, peData );

					case PELexClass.POISSON:
						return CalculatePoisson( state, peConstantData, peData );

					case PELexClass.POW:
						return CalculatePow( state, peConstantData, peData );

					case PELexClass.RAND:
						return CalculateRand( state, peConstantData, peData );

					case PELexClass.REMAINDER:
						return CalculateRemainder( state, peConstantData, peData );

					case PELexClass.ROUNDFRAC:
						return CalculateRoundfrac( state, peConstantData, peData );

					case PELexClass.SEC:
						return CalculateSec( state, peConstantData, peData );

					case PELexClass.SECH:
						return CalculateSech( state, peConstantData, peData );

					case PELexClass.NOOUTPUT:
						return CalculateNoOutput( state, peConstantData, peData );

					case PELexClass.ASSIGN:
						return CalculateAssign( state, peConstantData, peData );

					case PELexClass.SYMBOL:
						return CalculateSymbol( state, peConstantData, peData );

					case PELexClass.TIMESTAMP:
						return CalculateTimeStamp( state, peConstantData, peData );

					case PELexClass.UOM:
						// Unit literals need only the constant data, so no state or transient data
						// is passed.
						return CalculateUom( peConstantData );

					case PELexClass.EXTERNALFUNCTION:
						return CalculateExternalFunction( state, peConstantData, peData );

					case PELexClass.EXIT:
						return CalculateExit( state, peConstantData, peData );

					default:
						throw new NotSupportedException( string.Format( "Unknown function {0}.", PELexClass.tokenToString( _operationType ) ) );
				}
			}
			catch ( Exception e )
			{
				// Exceptions InsufficientInputs and InsufficientInputAttributes need to be thrown to exit function calculation
				AFAnalysisException afAnalysisException = e as AFAnalysisException;
				if ( afAnalysisException != null )
				{
					// Only insufficient-input errors escape the tree; every other exception
					// becomes an error PEValue so evaluation of sibling nodes and later
					// expressions can continue. Removing this rethrow would turn missing inputs
					// into ordinary bad results instead of stopping the whole calculation.
					if ( afAnalysisException.ErrorCode == AFAnalysisErrorCode.InsufficientInputs || 
								afAnalysisException.ErrorCode == AFAnalysisErrorCode.InsufficientInputAttributes )
					{
						// Pass the exception up to the "main" (non-recursive) loop
						throw afAnalysisException;
					}
				}

				// All other exceptions are captured and initialized into PEData (as returned by method)
				UpdateExceptionIfNull( peData, e );
				return new PEValue( e );
			}
		}

		/// <summary>
		/// This method calls the correct calculation method that corresponds to the Op type of this node.
		/// It is called recursively after the initial call from Evaluate.
		/// </summary>
		/// <param name="state">state of current evaluation</param>
		/// <param name="peConstantData">constant data</param>
		/// <param name="peData">transient data</param>
		/// <returns>PEData value returned in the outputs, or properly initialized PEData (in case of exception or insufficient inputs)</returns>
		internal PEValue CalculateConstantString( IAFAnalysisRuleState state, PEConstantData peConstantData, PETransientData peData )
		{
			// Only constants, time literals, parse-time, assignments, symbols and timestamps can
			// be evaluated here; this keeps constant evaluation free of input reads.
			switch( _operationType )
			{
				case PELexClass.EXPRESSION:
					return CalculateMultipleExpressionsForConstants( state, peConstantData, peData );

				case PELexClass.CONSTANT:
					return CalculateConstant( peConstantData );
				case PELexClass.NUMERIC:
					return CalculateConstant( peConstantData );
				case PELexClass.STRING:
					return CalculateConstant( peConstantData );
				case PELexClass.BEFORE_ARRAY_CURLY:
					return CalculateConstant( peConstantData );
				case PELexClass.AFTER_ARRAY_CURLY:
					return CalculateConstant( peConstantData );

				case PELexClass.CURTIME:
					return CalculateCurtimeForConstants( peConstantData );

				case PELexClass.PARSETIME:
					return CalculateParseTimeForConstants( state, peConstantData, peData );

				case PELexClass.RELTIME:
					return CalculateRelTimeString( peConstantData );

				case PELexClass.ASSIGN:
					return CalculateAssignForConstants( state, peConstantData, peData );

				case PELexClass.SYMBOL:
					return CalculateSymbol( state, peConstantData, peData );

				case PELexClass.TIMESTAMP:
					return CalculateTimeStamp( state, peConstantData, peData );

				default:
					// Node types that cannot be resolved without live data produce no output
					// during constant evaluation instead of failing.
					return PEValue.NoOutput;
			}
		}

		/// <summary>
		/// Update peData.IntermediateException if it's currently null
		/// </summary>
		private static void UpdateExceptionIfNull( PETransientData peData, Exception e )
		{
			// The first error wins; later errors raised while the failure propagates up the tree
			// never replace it.
			if ( peData.IntermediateException == null )
			{
				peData.IntermediateException = e;
			}
		}

		private static AFAttribute GetInputAttributeFromPath( string path, AFElement target )
		{
			AFAttribute attribute = null;

			// Handle Fully Qualified path
			if ( path.StartsWith( @"\\" ) )
			{
				attribute = AFAttribute.FindAttribute( path, target );
			}
			// Handle partial path
			else
			{
				if ( target == null )
				{
					throw new ArgumentNullException( string.Format( "Target is required to resolve {0}.", path ) );
				}
				attribute = AFAttribute.FindAttribute( path, target );
			}

			// An unresolved path throws instead of returning null, so callers always get a usable
			// attribute or an exception.
			if ( attribute == null )
			{
				throw new ArgumentException( string.Format( "Invalid input path: {0}.", path ) );
			}

			return attribute;
		}

		/// <summary>
		/// Get the interpolated value, which is really just a raw value that has been processed depending on how this
		/// attribute is configured (ex: rollover, exceptions, compression, etc)
		/// </summary>
		/// <param name="attribute">attribute to get value from</param>
		/// <param name="time">time to get value</param>
		/// <param name="desiredUOM">Desired Unit of Measure</param>
		/// <returns>AFValue from attribute</returns>
		private static PEValue GetInterpolatedValue( AFAttribute attribute, AFTime time, UOM desiredUOM = null )
		{
			// Interpolated reads go through the same no-data and timestamp wrapping as recorded
			// reads.
			return WrapValueWithTimeStamp( attribute.Data.InterpolatedValue( time, desiredUOM ) );
		}

		/// <summary>
		/// Get the interpolated value, which is really just a raw value that has been processed depending on how this
		/// attribute is configured (ex: rollover, exceptions, compression, etc)
		/// </summary>
		/// <param name="inputData">attribute's data object</param>
		/// <param name="time">time to get value</param>
		/// <param name="desiredUOM">Desired Unit of Measure</param>
		/// <returns>AFValue from attribute</returns>
		private static PEValue GetInterpolatedValue( AFData inputData, AFTime time, UOM desiredUOM = null )
		{
			return WrapValueWithTimeStamp( inputData.InterpolatedValue( time, desiredUOM ) );
		}

		/// <summary>
		/// Get the recorded value, which is a raw value stored in the underlying PI Server if it exists (NULL if it doesn't resolve to a signal).
		/// </summary>
		/// <param name="attribute">attribute to get value from</param>
		/// <param name="time">time to get value</param>
		/// <param name="retrievalMode">AFRetrievalMode, defaults to AtOrBefore</param>
		/// <param name="desiredUOM">Desired Unit of Measure</param>
		/// <returns>AFValue from attribute</returns>
		private static PEValue GetRecordedValue( AFAttribute attribute, AFTime time,
			AFRetrievalMode retrievalMode = AFRetrievalMode.AtOrBefore, UOM desiredUOM = null )
		{
			// Defaults to the recorded value at or before the given time, so a read between events
			// returns the earlier one.
			return WrapValueWithTimeStamp( attribute.Data.RecordedValue( time, retrievalMode, desiredUOM ) );
		}

		/// <summary>
		/// Get the recorded value, which is a raw value stored in the underlying PI Server if it exists (NULL if it doesn't resolve to a signal).
		/// </summary>
		/// <param name="inputData">attribute's data object</param>
		/// <param name="time">time to get value</param>
		/// <param name="retrievalMode">AFRetrievalMode, defaults to AtOrBefore</param>
		/// <param name="desiredUOM">Desired Unit of Measure</param>
		/// <returns>AFValue from attribute</returns>
		private static PEValue GetRecordedValue( AFData inputData, AFTime time,
			AFRetrievalMode retrievalMode = AFRetrievalMode.AtOrBefore, UOM desiredUOM = null )
		{
			return WrapValueWithTimeStamp( inputData.RecordedValue( time, retrievalMode, desiredUOM ) );
		}

		/// <summary>
		/// Wrap the value with timestamp for an attribute.
		/// </summary>
		private static PEValue WrapValueWithTimeStamp( AFValue value )
		{
			// The no-data enumeration is turned into a calculation-failed value at the read point,
			// so callers do not treat it as a real recorded reading.
			if ( value.Value as AFEnumerationValue == PEValue.NoDataEnumerationValue )
			{
				return new PEValue( value, PEValue.CalcFailed );
			}

			// Value should be wrapped with timestamp to support Performance Equation.
			// However this is not needed for arrays, because we need to return an array of values, which
			// Performance Equation doesn't support anyway.
			if ( value.Value?.GetType()?.IsArray == true )
			{
				return new PEValue( value, new PEValue( value.Timestamp ) );
			}
			else
			{
				return new PEValue( value, value.Timestamp );
			}
		}

		/// <summary>
		/// Wrap a PEValue with its corresponding timestamp for the actual value.
		/// </summary>
		private static PEValue WrapValueWithTimeStamp( PEValue value, AFTime timestamp )
		{
			// Same no-data rule as the AFValue overload, applied to values already converted to
			// PEValue.
			if ( value.Value as AFEnumerationValue == PEValue.NoDataEnumerationValue )
			{
				return new PEValue( value.ToAFValue(), PEValue.CalcFailed );
			}

			return PEValue.WrapWithTimeStamp( value, timestamp );
		}

		/// <summary>
		/// Get and AF value for a given time and retrieval mode from the given data table.
		/// </summary>
		/// <param name="inputData">data object used</param>
		/// <param name="time">time to get value</param>
		/// <param name="mode">AF retrieval mode to use</param>
		/// <param name="uom">UOM to use</param>
		/// <returns>PEValue</returns>
		private static PEValue GetValue( AFData inputData, AFTime time, AFRetrievalMode mode, UOM uom = null )
		{
			// Unlike GetEvent this keeps the value itself, wrapped with its timestamp.
			return WrapValueWithTimeStamp( inputData.RecordedValue( time, mode, uom ) );
		}

		/// <summary>
		/// Get an AF event for a given time and retrieval mode from the given data table.
		/// </summary>
		/// <param name="inputData">data object used</param>
		/// <param name="time">time to get event</param>
		/// <param name="mode">AF retrieval mode to use</param>
		/// <param name="uom">UOM to use</param>
		/// <returns>PEValue</returns>
		private static PEValue GetEvent( AFData inputData, AFTime time, AFRetrievalMode mode, UOM uom = null )
		{
			AFValue newValue = inputData.RecordedValue( time, mode, uom );
			// An error or no-data result is kept as a value, so the caller can see the failure; a
			// good event is reduced to its timestamp only, dropping the value itself.
			if ( newValue.Value is Exception )
			{
				return new PEValue( newValue, false, false );
			}
			else
			{
				// Check if it is no data as an enumeration value.
				if ( newValue.Value as AFEnumerationValue == PEValue.NoDataEnumerationValue )
				{
					return new PEValue( newValue, false, false );
				}

				// For a good event only the time is returned, so callers get when the event
				// occurred, not its value.
				return new PEValue( newValue.Timestamp );
			}
		}

		/// <summary>
		/// Get the type of the summary for the TAGTOT function based on the value
		/// </summary>
		/// <param name="value">either a boolean for a discrete value or a UOM to return</param>
		/// <param name="toUnit">the UOM to convert to if there is a UOM passed in</param>
		/// <returns>Summary type</returns>
		private static AFSummaryTypes GetSummaryTypeforTagTot( PEValue value, out PEValue toUnit )
		{
			switch ( value.Type )
			{
				// A plain number selects an ordinary total with no unit conversion; toUnit must be
				// assigned on every path because it is an out parameter.
				case PELexClass.FLOAT:
					toUnit = null;
					return AFSummaryTypes.Total;
				case PELexClass.UOM:
				// A string is accepted alongside a UOM so the unit can be given by name; it is
				// returned in toUnit for conversion by the caller.
				case PELexClass.STRING: // String or UOM is acceptable here
					toUnit = value;
					// The check guards against an AF SDK whose AFSummaryTypes lacks TotalWithUOM;
					// then a total with a unit cannot be produced and the request is refused.
					if ( Enum.IsDefined( typeof(AFSummaryTypes), AFSummaryTypes.TotalWithUOM ) )
					{
						return AFSummaryTypes.TotalWithUOM;
					}
					else
					{
						throw new NotSupportedException(Resources.P_OlderClientException);
					}
				default:
					throw new ArgumentException( string.Format( "Invalid type: {0}. Supported data type(s): number, or string.", value.ToString() ) );
			}
		}

		/// <summary>
		/// Determine whether a string is case sensitive based on the PEValue given.
		/// </summary>
		/// <param name="caseSensitive">PEValue to determine case sensitivity for</param>
		/// <returns>True if the comparison is case sensitive.</returns>
		private static bool IsCaseSensitive( PEValue caseSensitive )
		{
			switch ( caseSensitive.Type )
			{
				// Both boolean and numeric are accepted here.
				case PELexClass.CONSTANT:
				case PELexClass.FLOAT:
					// Any nonzero number, or true, means case sensitive; for example 0 gives
					// insensitive and 2 gives sensitive.
					return caseSensitive.ToInt() != 0;
				default:
					throw new ArgumentException( string.Format( "Invalid type {0}. Supported type(s): number, bool.", caseSensitive.ToString() ), "caseSensitive" );
			}
		}
		#region "Pebreak support"

		/// <summary>
		///  Indicates if an evaluation should be skipped or not
		/// </summary>
		/// <param name="group">Name of the pe annotated group</param>
		/// <param name="state">state</param>
		/// <param name="peConstantData">constant data</param>
		/// <returns>true if should skip, otherwise false</returns>
		private static bool SkipEvaluate( string group, IAFAnalysisRuleState state, PEConstantData peConstantData)
		{
			if ( group == null )
			{
				return false;
			}

			// If the group is stateful, we should not skip it
			if ( peConstantData.IsGroupStateful( group ) )
			{
				return false;
			}

			try
			{
				// Any exception while deciding makes the node skipped, so a failure here never
				// stops the evaluation.
				return SkipEvaluateUnSafe( group, state );
			}
			catch ( Exception )
			{
				// Any problem while deciding whether the node should be skipped results in skipping it
				return true;
			}
		}

		/// <summary>
		/// Evaluate if skip or not
		/// </summary>
		/// <param name="annotatedGroup">Name of the pe annotated group</param>
		/// <param name="state">state</param>
		/// <returns>true if should skip, otherwise false</returns>
		private static bool SkipEvaluateUnSafe( string annotatedGroup, IAFAnalysisRuleState state )
		{
			// In this implementation, we will only skip evaluation when it is Outputs and we have event frame
			if ( annotatedGroup.Equals( "Outputs", StringComparison.OrdinalIgnoreCase ) && state.Inputs != null )
			{
				return !state.Inputs.Any( a => a?.GetType() == typeof(OSIsoft.AF.EventFrame.AFEventFrame) );
			}
			return false;
		}

		#endregion
		#endregion
    }
}
