namespace OSIsoft.AN.PerformanceEquation
{
    /// <summary>
    /// Errors of parsing and evaluating performance equations. The name of each member is the key of
    /// its message in Resources (PEErrorSupport.ErrorToLocalizedString).
    /// </summary>
    internal enum PEError
    {
        Syntax = 1,
        SourceExpressionNotSet = 2,
        InvalidExpression = 3,
        InvalidBeginningForExpression = 4,
        UnexpectedExpressionAfter = 5,
        UnexpectedEndInExpression = 6,
        UnassignedSymbol = 7,
        ShouldNotIncludeDelimiter = 8,
        AlreadyAssignedAVariable = 9,
        CannotAssignMultiExpressionsToSingleVariable = 10,
        TooComplexEquation = 11,
        InvalidOperator = 12,
        CorruptedState = 13,
        InvalidRoundingMode = 14,
        InvalidSubstitutionParameter = 15,
        ArgumentMustBeNumericOrDatetimeValue = 16,
        FirstArgumentMustBeNumericOrDatetimeValue = 17,
        ExpressionIsNotAnAttributeArgument = 18,
        FunctionNotSupportedForInput = 19,
        FunctionRequiresNumericOrDatetimeAttribute = 20,
        FunctionRequiresTimeAsSecondArgument = 21,
        FunctionRequiresTimeBeforeExecutionTime = 22,
        FunctionRequiresValidAttribute = 23,
        FunctionRequiresValidPIPoint = 24,
        CurrentValueNotHavingTimestamp = 25,
        ExternalSystemError = 26,
        HistDataFunctionNotAvailableWithoutOutputSupport = 27,
        NoHistDataFunctionSupport = 28,
        UnhandledExcludedInputFound = 29,
        /// <summary>Exit() ends the evaluation; evaluating constants lets it through (code 34).</summary>
        ExitPEEvaluation = 34,
    }
}
