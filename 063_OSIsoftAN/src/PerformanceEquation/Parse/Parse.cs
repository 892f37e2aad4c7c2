namespace OSIsoft.AN.PerformanceEquation.Parse
{
	/// <summary>
	/// This is the base class for the tables produced by Yacc.
	/// </summary>
	internal class PEYaccTable : SSYaccTable
	{ 		
		/// <summary>
		/// These arrays hold the generated parser table data, so their layout has to match whatever
		/// the table generator produced.
		/// </summary>
		private int[] m_prodData;
		private int[] m_rowData;
	}
}
namespace OSIsoft.AN.PerformanceEquation.Parse
{
	using System.Diagnostics.CodeAnalysis;
	using OSIsoft.AF;
	using OSIsoft.AF.Data;
	using OSIsoft.AF.Asset;

/// <summary>
/// Similar to <see  cref="PEAnnotations"/>, except that it is specific
/// to one expression.
/// </summary>
internal interface IPEAnnotations
{
    /// <summary>
    /// Returns the number of expression annotations in the collection.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
    int ExpressionAnnotationsCount { get; }

    /// <summary>
    /// Returns the expression's collection of annotations.
    /// </summary>
    /// <param name="expressionIndex">
    /// The index of the expression.
    /// </param>
    /// <returns>
    /// A collection of annotations.
    /// </returns>
    IPEExpressionAnnotations GetExpressionAnnotations(int expressionIndex);
}
}
