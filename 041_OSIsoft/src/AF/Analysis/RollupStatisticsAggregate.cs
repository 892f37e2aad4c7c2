/*
 * Defines consecutive int codes from 0 to 32 that name kinds of rollup statistics: a general
 * number, one per aggregate function, search criteria kinds, input-count tiers and function counts
 * from 1 to 9.
 */
namespace OSIsoft.AF.Analysis
{
	/// <summary>
	/// Used to indicate the type of rollup statistics data.
	/// </summary>
	enum RollupStatisticsAggregate : int
	{
		Number = 0,
		/// <summary>
		/// The nine function members have the same names in the same order as AggregateFunction,
		/// each one higher: Sum is 7 there and 8 here.
		/// </summary>
		NumFunction_Average = 1,
		NumFunction_Count = 2,
		NumFunction_Maximum = 3,
		NumFunction_Median = 4,
		NumFunction_Minimum = 5,
		NumFunction_PStDev = 6,
		NumFunction_SStDev = 7,
		NumFunction_Sum = 8,
		NumFunction_ValueRange = 9,
		NumSearchCriteria_AttributeCategory = 10,
		NumSearchCriteria_ElementCategory = 11,
		NumSearchCriteria_ElementTemplate = 12,
		NumSearchCriteria_AttributeNameFilter = 13,
		NumSearchCriteria_RollupFromChildrenAttributes = 14,
		/// <summary>
		/// Input tiers double from 1 to 128, with NumInputs_Max after them.
		/// </summary>
		NumInputs_1 = 15,
		NumInputs_2 = 16,
		NumInputs_4 = 17,
		NumInputs_8 = 18,
		NumInputs_16 = 19,
		NumInputs_32 = 20,
		NumInputs_64 = 21,
		NumInputs_128 = 22,
		NumInputs_Max = 23,
		NumFunctions_1 = 24,
		NumFunctions_2 = 25,
		NumFunctions_3 = 26,
		NumFunctions_4 = 27,
		NumFunctions_5 = 28,
		NumFunctions_6 = 29,
		NumFunctions_7 = 30,
		NumFunctions_8 = 31,
		NumFunctions_9 = 32,
	}
}
