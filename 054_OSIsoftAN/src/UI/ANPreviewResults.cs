using OSIsoft.AF.Asset;
using System.Collections.Generic;
using System.Linq;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Represents preview results.
    /// </summary>
    internal class ANPreviewResults
    {
        /// <summary>
        /// Row, column and trend views are derived on demand through the builder that produced
        /// these results.
        /// </summary>
        private IANPreviewResultsBuilder _builder;
        private ANColumnInfo[] _columns;
        /// <summary>
        /// Kept by reference and not copied, so changes made to the array after construction show
        /// through RowValues.
        /// </summary>
        private object[][] _rowValues;
        private bool _millisecondSuggested;
        private bool _hasDuplicateOutputTimeStamps;
        private bool _hasInvalidOutputTimeStamps;
        private int _inputTrends;
        private int _outputTrends;

        /// <summary>
        /// Defaults every flag to false and both trend counts to zero.
        /// </summary>
        public ANPreviewResults(IANPreviewResultsBuilder builder, IEnumerable<ANColumnInfo> columns, object[][] rowValues)
                : this(builder, columns, rowValues, false, false, false, 0, 0)
        {

        }

        public ANPreviewResults(IANPreviewResultsBuilder builder, 
                                IEnumerable<ANColumnInfo> columns, 
                                object[][] rowValues, 
                                bool millisecondsSuggested,
                                bool hasDuplicateOutputTimeStamps,
                                bool hasInvalidOutputTimeStamps,
                                int inputTrends,
                                int outputTrends)
        {
            _builder = builder;
            _rowValues = rowValues;
            // Copied into an array once, so later changes to the passed sequence do not affect the
            // headers; a null sequence throws here.
            _columns = columns.ToArray();
            _millisecondSuggested = millisecondsSuggested;
            _hasDuplicateOutputTimeStamps = hasDuplicateOutputTimeStamps;
            _hasInvalidOutputTimeStamps = hasInvalidOutputTimeStamps;
            _inputTrends = inputTrends;
            _outputTrends = outputTrends;
        }
        /// <summary>
        /// Gets the flag which determines whether displaying millisecond is advised to distinguish outputs.
        /// </summary>
        public bool IsMillisecondsSuggested
        {
            get
            {
                return _millisecondSuggested;
            }
        }
        /// <summary>
        /// Gets the Column Headers for displaying the <see cref="RowsToDisplay"/>
        /// </summary>
        public IReadOnlyList<ANColumnInfo> ColumnHeaders
        {
            get
            {
                return _columns;
            }
        }
        /// <summary>
        /// Gets the Column Headers, which can be passed to <see cref="AFAttributeTrend"/> to display the inputs and outputs as IT like trends.
        /// </summary>
        public IReadOnlyList<ANColumnInfo> TrendColumnHeaders
        {
            get
            {
                // Recomputed by the builder and copied into a new array on every read.
                return _builder.GetTrendColumnHeaders(this).ToArray();
            }
        }
        /// <summary>
        /// Gets the cell values in a preview rowset. Each row corresponds to one executed evaluation point.
        /// </summary>
        public IReadOnlyList<object[]> RowValues
        {
            get
            {
                return _rowValues;
            }
        }
        /// <summary>
        /// Gets collection of actual row values to display in the grid.
        /// </summary>
        public IEnumerable<object[]> RowsToDisplay
        {
            get
            {
                // Filtering is delegated to the builder, so this can differ from RowValues.
                return _builder.GetRowsToDisplay(this);
            }
        }
        /// <summary>
        /// Gets the collection of columns to trend.
        /// </summary>
        public IEnumerable<AFValues> ColumnsToTrend
        {
            get
            {
                // Built by the builder on each access rather than cached.
                return _builder.GetColumnsToTrend(this);
            }
        }
        /// <summary>
        /// Gets the flag, which indicates whether preview results have duplicate output time stamps. 
        /// </summary>
        public bool HasDuplicateOutputTimeStamps
        {
            get
            {
                return _hasDuplicateOutputTimeStamps;
            }
        }
        /// <summary>
        /// Gets the flag, which indicates whether preview results have invalid output time stamps.
        /// </summary>
        public bool HasInvalidOutputTimeStamps
        {
            get
            {
                return _hasInvalidOutputTimeStamps;
            }
        }
        /// <summary>
        /// Gets the count of inputs, which can be trended.
        /// </summary>
        public int QualifyingInputTrends
        {
            get
            {
                return _inputTrends;
            }
        }
        /// <summary>
        /// Gets the count of outputs, which can be trended.
        /// </summary>
        public int QualifyingOutputTrends
        {
            get
            {
                return _outputTrends;
            }
        }
    }
}
