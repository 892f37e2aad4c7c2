using OSIsoft.AN.PerformanceEquation.Parse;

namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
    /// <summary>Value types by kind (PEValue.PEValueType).</summary>
    internal static class PEValueType
    {
        internal const int Double = PEValue.PEValueType.Double;
        internal const int Int = PEValue.PEValueType.Int;
        internal const int Boolean = PEValue.PEValueType.Boolean;
        internal const int Date = PEValue.PEValueType.Date;
        internal const int Duration = PEValue.PEValueType.Duration;
        internal const int UOM = PEValue.PEValueType.UOM;
        internal const int Array = PEValue.PEValueType.Array;
        internal const int NoResult = PEValue.PEValueType.NoResult;
    }

    internal enum PEType
    {
        Number = PELexClass.FLOAT,
        String = PELexClass.STR,
        Uom = PELexClass.UOM,
        Array = PELexClass.VALUEARRAY,
    }

    internal static class PEDataTypes
    {
        internal const int String = PELexClass.STR;
        /// <summary>A digital state (enumeration value).</summary>
        internal const int State = PELexClass.ENUMERATION;
        internal const int NoOutput = PELexClass.NoOutput;
    }

    internal static class TypeID
    {
        internal const int String = PELexClass.STR;
    }

    internal enum PEDataTypeEnum
    {
        pedtDouble = PELexClass.FLOAT,
    }

    /// <summary>Operand shapes of the In operator.</summary>
    internal static class PEFunctionOrOperator
    {
        internal const int ListOp = PELexClass.EXPRESSION_LIST;
        internal const int RangeOp = PELexClass.RANGEOP;
    }

    /// <summary>The summaries of archived values (CalculateTagArcSummary).</summary>
    internal static class PEOperationCode
    {
        internal const int TagTot = PELexClass.TAGTOT;
        internal const int TagMax = PELexClass.TAGMAX;
        internal const int TagMin = PELexClass.TAGMIN;
        internal const int TagAvg = PELexClass.TAGAVG;
        internal const int TagMean = PELexClass.TAGMEAN;
        internal const int TagSD = PELexClass.STDEV;
        internal const int TagCount = PELexClass.EVENTCOUNT;
        internal const int PctGood = PELexClass.PCTGOOD;
        internal const int TagArc = PELexClass.RANGE;
    }

    /// <summary>
    /// Node codes by what the node reads from its attribute argument (PENode.CheckSupportedMethods):
    /// an input, a path, or the data method a function needs.
    /// </summary>
    internal enum ParseTokens
    {
        Input = PELexClass.TAG,
        /// <summary>A path resolved at evaluation; the parser makes none.</summary>
        Path = 310,
        CommaList = PELexClass.TokenPairList,

        // Values at a time
        Tag = PELexClass.TAGVAL,
        ValueAt = PELexClass.PREVVAL,
        ValueAtTime = PELexClass.NEXTVAL,
        ValueAtTimes = PELexClass.PREVEVENT,
        CurRef = PELexClass.NEXTEVENT,
        PercentNotGood = PELexClass.TAGBAD,
        Step = PELexClass.SECSINCECHANGE,
        GoValue = PELexClass.HVH,
        BinarySearch = PELexClass.TokenFindNE,
        BinarySearchEq = PELexClass.TokenFindEq,
        BinarySearchLt = PELexClass.TokenFindLT,
        BinarySearchGt = PELexClass.TokenFindGT,
        BinarySearchLe = PELexClass.TokenFindLE,
        BinarySearchGe = PELexClass.TokenFindGE,

        // Time in a state
        TimeEq = PELexClass.TokenTimeEq,
        TimeLe = PELexClass.TokenTimeLE,
        TimeLt = PELexClass.TokenTimeLT,
        GoPath = PELexClass.TokenTimeGE,
        GoPathFast = PELexClass.TokenTimeGT,
        GetTime = PELexClass.TokenTimeNE,
        PathGo = PELexClass.DELTAVALUE,
        PathLe = PELexClass.RATE,

        // Interpolated and recorded values
        Interpolate = PELexClass.ISDATA,
        RecordedValue = PELexClass.RECVALUES,
        RecordedValues = PELexClass.RECDATA,
        Summary = PELexClass.NUMCHG,
        StDev = PELexClass.STDEV,
        Correlation = PELexClass.COVARIANCE,
        Audit = PELexClass.HVC,
        Decode = PELexClass.LINREG,
        LookupFirst = 311,
        LookupLast = 312,

        // Point attributes
        Description = PELexClass.TAGDESC,
        Engineeringunits = PELexClass.TAGEU,
        Exdesc = PELexClass.TAGEXDESC,
        Pointsource = PELexClass.TAGSOURCE,
        Span = PELexClass.TAGSPAN,
        Typicalvalue = PELexClass.TAGTYPVAL,
        Zero = PELexClass.TAGZERO,
    }
}

namespace OSIsoft.AN.PerformanceEquation.Evaluation
{
    /// <summary>
    /// Which timestamps Cov and LinRegr compare the two attributes at: those of the first, those
    /// of the second, or both.
    /// </summary>
    internal enum AFCorrelationMode
    {
        Time1 = 0,
        Time2 = 1,
        TimeAvg = 2,
    }

    /// <summary>The flags IsSet tests ("A", "Q", "S").</summary>
    internal static class PEIsSetSelection
    {
        internal const string Annotated = "A";
        internal const string Questionable = "Q";
        internal const string Substituted = "S";
    }

    /// <summary>
    /// Codes of the errors that stop a whole calculation because its inputs cannot be read (they
    /// pass through the evaluation of the tree instead of becoming error values).
    /// </summary>
    internal static class AFAnalysisErrorCode
    {
        internal const int InsufficientInputs = 1001;
        internal const int InsufficientInputAttributes = 1002;
    }
}
