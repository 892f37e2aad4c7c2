using OSIsoft.AF.UnitsOfMeasure;
using OSIsoft.AF.Time;
using System.Data;
namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Describes the generalized configuration of a table lookup.
    /// Resolved configuration is needed to evaluate a lookup value for a given context.
    /// </summary>
    internal class TableLookupEvaluationConfiguration
    {
        /// <summary>
        /// Kept apart from _dataTable because GetDataTable may return null. The flag stops a null
        /// result from being fetched again on every access.
        /// </summary>
        bool _dataTableResolved;
        DataTable _dataTable;
        object _timeContext;

        /// <summary>
        /// Constructor. Creates a new lookup configuration.
        /// </summary>
        /// <param name="resolvedConfig">Fully resolved configuration, containing references to table columns.</param>
        /// <param name="timeContext">Time Context.</param>
        public TableLookupEvaluationConfiguration(TableLookupResolvedConfiguration resolvedConfig, object timeContext)
        {
            ResolvedConfig = resolvedConfig;
            _timeContext = timeContext;
        }

        /// <summary>
        /// The raw configuration object.
        /// </summary>
        public TableLookupConfiguration Config
        {
            get { return ResolvedConfig.Config; }
        }

        /// <summary>
        /// A set of configuration values.
        /// </summary>
        public TableLookupResolvedConfiguration ResolvedConfig
        {
            get; private set;
        }

        /// <summary>
        /// The PI AF Table to look up against.
        /// </summary>
        public AFTable Table
        {
            get { return ResolvedConfig.Table; }
        }

        /// <summary>
        /// The data table for the lookup.
        /// </summary>
        public DataTable DataTable
        {
            get
            {
                // The table is fetched at most once per instance, for the time context given at
                // construction, even when several threads read this property. A null result is
                // kept and not retried.
                if (!_dataTableResolved)
                {
                    lock (this)
                    {
                        if (!_dataTableResolved)
                        {
                            _dataTable = TableLookupDR.GetDataTable(ResolvedConfig, _timeContext);
                            _dataTableResolved = true;
                        }
                    }
                }
                return _dataTable;
            }
        }
    }
}
