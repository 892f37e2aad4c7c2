namespace OSIsoft.AF.Analysis.AnalysisRule
{
    /// <summary>
    /// The configuration errors the Rollup rule raises, under the names its code uses, as codes of
    /// <see cref="RollupError"/> (whose texts word them).
    /// </summary>
    internal static class RollupErrors
    {
        /// <summary>No function is enabled.</summary>
        public const int InvalidFunctions = (int)RollupError.AtLeastOneFunctionMustBeSpecified;

        /// <summary>The search path holds a '\' or a relative "..|" step.</summary>
        public const int InvalidPath = (int)RollupError.InvalidCharactersInSearchCriteria;

        /// <summary>An output is mapped to "Total", which Sum replaces.</summary>
        public const int InvalidRollupOperator = (int)RollupError.TotalIsNowSum;

        /// <summary>ValueRange is enabled.</summary>
        public const int InvalidValueRange = (int)RollupError.FunctionDeprecated;

        /// <summary>The inputs' units are of different classes.</summary>
        public const int InvalidRollupUOMChange = (int)RollupError.InconsistentUomClassesInput;

        /// <summary>The outputs' units are of different classes.</summary>
        public const int InvalidRollupMixedOutputs = (int)RollupError.InconsistentUomClassesOutput;

        /// <summary>The inputs' unit class differs from the outputs'.</summary>
        public const int InvalidUomChange = (int)RollupError.InconsistentUomClassesInputOutput;

        /// <summary>The inputs have different units and the outputs none.</summary>
        public const int InvalidRollupMixedInputs = (int)RollupError.InconsistentInputNoOutputUoms;

        /// <summary>The inputs have no unit while the outputs have different ones.</summary>
        public const int InvalidRollupEmptyUomInput_SkippedValues = (int)RollupError.InconsistentInputOutputUoms;

        /// <summary>Some inputs have no unit and the others different ones.</summary>
        public const int InvalidRollupMixedAndEmptyNAN = (int)RollupError.DifferentAndEmptyInputUoms;

        /// <summary>The inputs have different units and some outputs none.</summary>
        public const int InvalidRollupMixedInputsEmptyOutput = (int)RollupError.DifferentAndEmptyOutputUoms;
    }
}
