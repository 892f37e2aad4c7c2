namespace OSIsoft.PIDataServices.DataAccess
{
	/// <summary>
	/// Calculation Basis for a computed value.
	/// </summary>
	public enum CalculationBasis
	{
		/// <summary>
		/// Outputs value based on time. This method accounts for the 
		/// spacing between events. It does not consider the duration 
		/// of each event, but weighs each value by the time interval 
		/// between events.
		/// </summary>
		TimeWeighted = 0,

		/// <summary>
		/// Outputs value based on the number of events. This method 
		/// considers the number of events, but does not account for event duration or spacing.
		/// </summary>
		EventWeighted = 1,

		/// <summary>
		/// Outputs value based on time duration, regardless of when data was entered. This method weighs 
		/// the value of each event by its duration. If the span has internally recorded Bad values, 
		/// there may be more than one event at a particular timestamp. Using 
		/// totalized units is not recommended when span contains internally recorded Bad values.
		/// </summary>
		TimeWeightedContinuous = 2,

		/// <summary>
		/// Outputs value based on time duration, regardless of when data was entered. This method weighs 
		/// the value of each event by its duration, but it only considers the first value recorded 
		/// for a particular timestamp.
		/// </summary>
		TimeWeightedDiscrete = 3,

		/// <summary>
		/// Only valid for Discrete Data. Outputs value based on time duration, regardless of when data 
		/// was entered. The calculation excludes the value of the most 
		/// recent event (so the veracity of the most recently entered 
		/// value is not an issue).
		/// </summary>
		EventWeightedExcludeMostRecentEvent = 4,

		/// <summary>
		/// Similar to option 4, this Basis type is only valid for Discrete Data. It outputs value 
		/// based on time duration, regardless of when data was entered. 
		/// The calculation excludes the span's earliest recorded event value.
		/// </summary>
		EventWeightedExcludeEarliestEvent = 5,

		/// <summary>
		/// This method is a hybrid; it is similar to options 4 and 5, which for digital states or 
		/// string-unique values, extend the value to the next unique value. However, the method 
		/// included in option 6 includes both ends when calculating time-in-state.
		/// </summary>
		EventWeightedIncludeBothEnds = 6
	}
}
