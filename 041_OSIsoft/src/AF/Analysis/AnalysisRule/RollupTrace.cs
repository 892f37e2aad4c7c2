using System;
using OSIsoft.AN;

namespace OSIsoft.AF.Analysis.AnalysisRule
{
	/// <summary>
	/// This enumeration defines the values used to identify the action that was traced.
	/// </summary>
	internal enum RollupTraceAction
	{
		/// <summary>
		/// Indicates that the action is unknown.
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// Indicates that the action was clicking the Evaluate button.
		/// </summary>
		RollupEditor_Evaluate_Click = 1,
		/// <summary>
		/// Indicates that the group by action was selecting none.
		/// </summary>
		RollupEditor_GroupBy_None_Select = 2,
		/// <summary>
		/// Indicates that the group by action was selecting Attribute Name.
		/// </summary>
		RollupEditor_GroupBy_AttributeName_Select = 3,
		/// <summary>
		/// Indicates that the group by action was selecting Attribute Category.
		/// </summary>
		RollupEditor_GroupBy_AttributeCategory_Select = 4,
		/// <summary>
		/// Indicates that the group by action was selecting Attribute Parent Element.
		/// </summary>
		RollupEditor_GroupBy_AttributeParentElement_Select = 5,
		/// <summary>
		/// Indicates that the attribute criteria action was setting the name filter.
		/// </summary>
		RollupEditor_AttributeCriteria_NameFilter = 6,
		/// <summary>
		/// Indicates that the attribute criteria action was selecting the category.
		/// </summary>
		RollupEditor_AttributeCriteria_Category_Select = 7,
		/// <summary>
		/// Indicates that the attribute criteria action was selecting the level.
		/// </summary>
		RollupEditor_AttributeCriteria_Level_Select = 8,
		/// <summary>
		/// Indicates that the attribute criteria action was selecting the element category.
		/// </summary>
		RollupEditor_AttributeCriteria_ElementCategory_Select = 9,
		/// <summary>
		/// Indicates that the attribute criteria action was selecting the element template.
		/// </summary>
		RollupEditor_AttributeCriteria_ElementTemplate_Select = 10,

	}

	/// <summary>
	///  This enumeration defines the values used to identify the source of the traced action.
	/// </summary>
	internal enum RollupTraceActionSource
	{
		/// <summary>
		/// Indicates that the source is unknown.
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// Indicates that the source is Configuration UI Button.
		/// </summary>
		ConfigurationUI_Button = 1,
		/// <summary>
		/// Indicates that the source is Configuration UI ComboBox.
		/// </summary>
		ConfigurationUI_ComboBox = 2,
	}
}
