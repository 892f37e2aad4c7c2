namespace OSIsoft.AF.Analysis.AnalysisRule
{
	/// <summary>
	/// This enumeration defines the set of errors that can occur during the configuration
	/// of an Rollup Analysis Rule.
	/// </summary>
	public enum RollupError : int
	{
		/// <summary>
		/// Indicates an unknown or unspecified configuration error.
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// Indicates that inputs are not integer or enumeration type.
		/// </summary>
		InvalidTypeSupportedTypesIntOrEnum = 1,
		/// <summary>
		/// Indicates that inputs are enumeration type but not allowed.
		/// </summary>
		InvalidTypeEnumNotAllowed = 2,
		/// <summary>
		/// Indicates that atribute references are not all of the same data types.
		/// </summary>
		InvalidTypeAllDataMustBeSameType = 3,
		/// <summary>
		/// Indicates that data type is not supported.
		/// </summary>
		UnsupportedType = 4,
		/// <summary>
		/// Indicates that data type cannot be converted to double.
		/// </summary>
		CannotConvertToDouble = 5,
		/// <summary>
		/// Indicates that aggregation isn't appropriate for a particular data type.
		/// </summary>
		InvalidTypeForFunction = 6,
		/// <summary>
		/// The number of good values required to calculate a rollup value was insufficient.
		/// </summary>
		NotEnoughGoodValues = 7,
		/// <summary>
		/// Inputs is null.
		/// </summary>
		InputsNull = 8,
		/// <summary>
		/// At least one function must be specified.
		/// </summary>
		AtLeastOneFunctionMustBeSpecified = 9,
		/// <summary>
		/// Function is no longer supported.
		/// </summary>
		FunctionDeprecated = 10,
        /// <summary>
        /// A function is no longer supported, and is replaced by another function
        /// </summary>
        TotalIsNowSum = 11,
        /// <summary>
        /// Bad search criteria specification
        /// </summary>
        InvalidCharactersInSearchCriteria = 12,
        /// <summary>
        /// OutputMapping must have length of one
        /// </summary>
        OutputMappingArrayLength = 13,
		/// <summary>
		/// All inputs must have the same type
		/// </summary>
		TypesMustBeSame = 14,
		/// <summary>
		/// Target must be an element or element template for Snapshot Events.
		/// </summary>
		TargetMustBeElementOrTemplate = 15,

        /// <summary>
        /// Codes from here on carry no summary; they extend the numbering, so keep each existing
        /// value fixed and add new codes after the highest one.
        /// </summary>
        InvalidTypeAllDataMustBeSameTypeOREnumerationSet = 16,
        /// <summary>
        /// These Uom codes separate inconsistency among inputs, among outputs and between the two,
        /// so an error can name which side is at fault.
        /// </summary>
        InconsistentUomClassesInput = 17,
        InconsistentUomClassesOutput = 18,
        InconsistentUomClassesInputOutput = 19,
        InconsistentInputOutputUoms = 20,
        InconsistentInputNoOutputUoms = 21,
        DifferentAndEmptyInputUoms = 22,
        DifferentAndEmptyOutputUoms = 23
	}
}
