using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using OSIsoft.AF.UnitsOfMeasure;
using System;
using System.Data;
using System.Diagnostics.Eventing;
using System.Globalization;
using System.Linq;

using AFAttributeList = OSIsoft.AF.Asset.AFAttributeList;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Describes a table lookup configuration with all references resolved to PI AF Database objects and contexts.
    /// Evaluationg the PV value for an attribute normally requires a TableLookupResolvedConfiguration object.
    /// </summary>
    internal class TableLookupResolvedConfiguration
    {
        /// <summary>
        /// Constructor. Prepares a new ValueResolvedConfig object.
        /// </summary>
        /// <param name="tableLookupContext">The table lookup context this resolved configuration is being created for.</param>
        private TableLookupResolvedConfiguration(ITableLookupContext tableLookupContext)
        {
            // Only Resolve creates instances, filling every property through the object
            // initializer.
            _tableLookupContext = tableLookupContext;
        }

        private readonly ITableLookupContext _tableLookupContext;
        private bool _isChecked;
        private bool _inputsResolved;
        private AFAttributeList _inputParameters;
        private string _filterExpression;
        private object[] _inputParameterUOMs;
        /// <summary>
        /// MaxValue marks the minimum table time as not yet computed.
        /// </summary>
        private AFTime _minTableTime = AFTime.MaxValue;

        /// <summary>
        /// The PI AF Table the configuration refers to before applying the Query Date.
        /// </summary>
        public AFTable DatabaseTable
        {
            get; private set;
        }

        /// <summary>
        /// Table lookup configuration.
        /// </summary>
        public TableLookupConfiguration Config
        {
            get; private set;
        }

        /// <summary>
        /// Context element for this resolved config.
        /// </summary>
        public object Context
        {
            get; private set;
        }

        /// <summary>
        /// Time context for this resolved config.
        /// </summary>
        public object TimeContext
        {
            get; private set;
        }

        /// <summary>
        /// The final table name.
        /// </summary>
        public string TableName
        {
            get; private set;
        }

        /// <summary>
        /// The final table column name.
        /// </summary>
        public string Field
        {
            get; private set;
        }

        /// <summary>
        /// The final filter expression.
        /// </summary>
        public string Filter
        {
            get; private set;
        }

        /// <summary>
        /// The final Order By text.
        /// </summary>
        public string OrderBy
        {
            get; private set;
        }

        /// <summary>
        /// The PI AF Table the configuration refers to.
        /// </summary>
        /// <remarks>This is the PI AF Table in nearest ancestor element of the attribute that
        /// contains the attribute, or else the configured element or library. The version of the
        /// PI AF Table is set to the proper version for the given time context.</remarks>
        public AFTable Table
        {
            get; private set;
        }

        /// <summary>
        /// The unit of measure for the value, or null.
        /// </summary>
        public UOM UOM
        {
            get; private set;
        }

        /// <summary>
        /// True of the UOM is defined by the table instead of by the table lookup configuration.
        /// </summary>
        public bool UOMDefinedByTable
        {
            get; private set;
        }

        /// <summary>
        /// The time zone for the value, or null.
        /// </summary>
        public AFTimeZone TimeZone
        {
            get; private set;
        }

        /// <summary>
        /// True of the TimeZone is defined by the PI AF Table instead of by the table lookup configuration.
        /// </summary>
        public bool TimeZoneDefinedByTable
        {
            get; private set;
        }

        /// <summary>
        /// True if substitution parameters were found.
        /// </summary>
        public bool HasSubstitutions
        {
            get; private set;
        }


        /// <summary>
        /// Element revision number at the time this resolved config was created.
        /// </summary>
        public int ElementRevision
        {
            get; private set;
        }

        /// <summary>
        /// Table revision number at the time this resolved config was created.
        /// </summary>
        /// <remarks>While making changes to the configuration and testing the data reference, it may be
        /// appropriate to access the table directly to periodically make sure table changes
        /// are being reflected. However, this property ensures that this resolved configuration is
        /// using the same table revision as the rest of PI AF. PI AF will clear the cached
        /// value on a referenced revision change.
        /// </remarks>
        public int TableRevision
        {
            get; private set;
        }

        /// <summary>
        /// The table lookup context this configuration object is being resolved against. Useful for accessing
        /// the reference object and the Database.
        /// </summary>
        public ITableLookupContext TableLookupContext
        {
            get
            {
                return _tableLookupContext;
            }
        }

        /// <summary>
        /// Gets the input parameters.
        /// </summary>
        /// <remarks>This property lazily resolves input parameters if necessary.</remarks>
        public AFAttributeList InputParameters
        {
            get { ResolveInputs(); return _inputParameters; }
        }

        /// <summary>
        /// Gets the filter expression.
        /// </summary>
        /// <remarks>This property lazily resolves input parameters if necessary.</remarks>
        public string FilterExpression
        {
            get { ResolveInputs(); return _filterExpression; }
        }

        /// <summary>
        /// Gets the input parameter UOMs.
        /// </summary>
        /// <remarks>This property lazily resolves input parameters if necessary.</remarks>
        public object[] InputParameterUOMs
        {
            get { ResolveInputs(); return _inputParameterUOMs; }
        }

        /// <summary>
        /// Prepares a new resolved config object.
        /// </summary>
        /// <param name="config">Value set configuration this resolved configuration derives from.</param>
        /// <param name="dataReference">Object against which the lookup will be performed.</param>
        /// <param name="context">The context element or argument.</param>
        /// <param name="timeContext">The time context argument.</param>
        /// <returns>A new PvValueResolvedConfiguration.</returns>
        public static TableLookupResolvedConfiguration Resolve(TableLookupConfiguration config, ITableLookupContext dataReference, object context, object timeContext)
        {
            // Table name and field are resolved without a time zone. The time zone depends on the
            // resolved field, and filter and order are resolved only after it.
            string tableName = dataReference.Resolve(config.TableName, context, timeContext, null);
            string field = dataReference.Resolve(config.Field, context, timeContext, null);
            AFTable databaseTable = dataReference.Database.Tables[tableName];

            AFTable table;

            // A missing table leaves Table and DatabaseTable null. CheckConfig then throws, and
            // IsStale always reports true.
            if (databaseTable != null)
            {
                AFTime queryDate;
                // If the table already carries a query date, IsCorrectTableForTimeContext is
                // skipped. The else branch is reached only after that call returned false, so
                // queryDate is set there.
                if (databaseTable.QueryDate != AFTime.MaxValue || IsCorrectTableForTimeContext(databaseTable, timeContext, out queryDate))
                {
                    // Table does not need a query date (e.g. AFQuery.Query)
                    // Table query date was set prior to the attribute being evaluated (e.g. AFQueryDateRange.Subscribe)
                    // Table is for the query date
                    table = databaseTable;
                }
                else
                {
                    // Table has versions, and the version for the query date is needed
                    table = databaseTable.ApplyQueryDate(queryDate) as AFTable;
                }
            }
            else
                table = null;

            // A UOM defined on the table for the field takes precedence. config.UOMName is
            // consulted only when the table defines none.
            UOM uom;
            // If TryGetUOMDefinedOnTable thinks the table is available, it is.
            bool uomDefinedByTable = TableLookupDR.TryGetUOMDefinedOnTable(table, field, out uom);

            if (!uomDefinedByTable)
            {
                // The default configuration leaves UOM empty
                // If the UOM is not defined by the table, and the UOM is not null,
                // resolve that UOM for the attribute UOMDatabase
                if (!String.IsNullOrEmpty(config.UOMName))
                {
                    uom = dataReference.PISystem.UOMDatabase.UOMs[config.UOMName];
                }
                else
                    uom = null;
            }

            AFTimeZone timeZone;
            bool tzDefinedByTable;
            {
                // Table lookup DR supports interpolation only for time series types
                if (TableLookupDR.IsTimeZoneSupported(dataReference.ValueType))
                {
                    // Whenever a zone is found it counts as defined by the table.
                    // Otherwise config.TimeZoneName is used when it is set.
                    timeZone = TableLookupDR.ResolveTimeZone(databaseTable, field);
                    tzDefinedByTable = (timeZone != null);
                    if (!tzDefinedByTable && !String.IsNullOrEmpty(config.TimeZoneName))
                        timeZone = AFTimeZone.FromName(config.TimeZoneName);
                }
                else
                {
                    timeZone = null;
                    tzDefinedByTable = false;
                }
            }

            // Filter and OrderBy are configured with TZ related functions
            // Time zone is needed before resolving them
            string filter = dataReference.Resolve(config.Filter, context, timeContext, timeZone);
            string orderBy = dataReference.Resolve(config.OrderBy, context, timeContext, timeZone);

            // Configured and resolved texts are compared ordinally. For example, a table name that
            // resolves to different text sets this true, and IsValidForContext then reuses this
            // object only for the identical context and time context.
            bool hasSubstitutions = config.TableName != tableName || config.Field != field || config.Filter != filter || config.OrderBy != orderBy;

            int elementRevision;
            // Int32.MinValue stands for no element or no table.
            if (dataReference.Element != null)
                elementRevision = dataReference.Element.RevisionNumber;
            else
                elementRevision = Int32.MinValue;

            int tableRevision;
            if (table != null)
                tableRevision = table.RevisionNumber;
            else
                tableRevision = Int32.MinValue;

            return new TableLookupResolvedConfiguration(dataReference)
            {
                Config = config,
                Context = context,
                TimeContext = timeContext,
                TableName = tableName,
                Field = field,
                Filter = filter,
                OrderBy = orderBy,
                Table = table,
                DatabaseTable = databaseTable,
                HasSubstitutions = hasSubstitutions,
                UOM = uom,
                UOMDefinedByTable = uomDefinedByTable,
                TimeZone = timeZone,
                TimeZoneDefinedByTable = tzDefinedByTable,
                ElementRevision = elementRevision,
                TableRevision = tableRevision
            };
        }

        /// <summary>
        /// True if the cached value is stale and should be refreshed.
        /// </summary>
        /// <remarks>The element and the table are monitored for changes to the configuration. The only reliable way to
        /// determine that an attribute evaluation is truly stale is to define a custom substitution parameter that
        /// accesses current date and time information, and use the substitution parameter in the table lookup when
        /// the date and time are relevant.</remarks>
        public bool IsStale
        {
            get
            {
                // Stale when the element or the table has unsaved changes, or a different revision
                // than at resolve time. With no element, only the table is checked.
                IAFTransactable element = _tableLookupContext.Element;

                if (element != null)
                {
                    if (element.IsDirty || element.RevisionNumber != ElementRevision)
                        return true;
                }

                // A missing table always reports stale, so the configuration is resolved again
                // each time this is checked.
                if (Table == null || Table.IsDirty || Table.RevisionNumber != TableRevision)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Checks if a full resolution resolved config is valid for a new context.
        /// </summary>
        /// <param name="context">Context for value being calculated.</param>
        /// <param name="timeContext">Time context for the value being calculated.</param>
        /// <returns>True if the context and time context are valid for this resolved config.</returns>
        public bool IsValidForContext(object context, object timeContext)
        {
            // Object == compares references, so a boxed time context that is equal in value but
            // sits in a different box does not match here.
            if (context == Context && timeContext == TimeContext)
                return true;

            AFTime queryDate;
            // Without substitutions the resolved text does not depend on context. The object is
            // reused for another context while the same table version covers the new time, and
            // Context and TimeContext keep the values from the first resolve.
            if (!HasSubstitutions && DatabaseTable != null && IsCorrectTableForTimeContext(DatabaseTable, timeContext, out queryDate))
                return true;

            return false;
        }

        /// <summary>+
        /// Checks the value set configuration.
        /// </summary>
        public void CheckConfig()
        {
            // If CheckConfigInternal throws, _isChecked stays false and the check runs again on
            // the next call.
            if (_isChecked)
                return;

            lock (this)
            {
                if (_isChecked)
                    return;

                CheckConfigInternal();
                _isChecked = true;
            }
        }

        /// <summary>
        /// Attempts to return the input attributes for the formula without resolving them.
        /// </summary>
        /// <param name="inputAttributes">If input attributes are resolve, this arg will contain them.</param>
        /// <returns>True if the formula inputs resolved, false otherwise.</returns>
        internal bool TryGetCachedInputAttributes(out AFAttributeList inputAttributes)
        {
            // This never resolves. Until ResolveInputs has run, the list is null and the result is
            // false.
            inputAttributes = _inputParameters;
            return _inputsResolved;
        }

        /// <summary>
        /// Gets the time stamp of the oldest table entry.
        /// </summary>
        /// <param name="evalDataTable">The table to check. Provided if the caller already has the table to save time.</param>
        /// <returns></returns>
        public AFTime GetMinTableTime(DataTable evalDataTable)
        {
            lock (this)
            {
                // Any value below MaxValue is cached, including the MinValue fallback, so a later
                // call with a different or non-null table gets the first result. The computation
                // runs outside the lock, so concurrent first callers may each compute it and the
                // last write wins.
                if (_minTableTime < AFTime.MaxValue)
                    return _minTableTime;
            }

            AFTime minTime = AFTime.MaxValue;

            if (String.IsNullOrEmpty(Config.TimeColumn))
            {
                // 10.0 unfortunately allowed time series lookups without a specified time column, using the index column
                // to index the time. The only way to emulate this properly is to return MinValue.
                minTime = AFTime.MinValue;
            }
            else if (evalDataTable == null)
            {
                minTime = AFTime.MinValue; // Unable to determine value, fail safe to MinTime
            }
            else
            {
                // An empty table makes Compute return DBNull, so the cast fails and the catch
                // falls back to MinValue. A column that is not DateTime fails the same way.
                string expression = String.Format(CultureInfo.InvariantCulture, "Min({0})", TableLookupDR.SafeBracketColumn(Config.TimeColumn));

                try
                {
                    DateTime earliestTime = (DateTime)evalDataTable.Compute(expression, null);
                    minTime = new AFTime(earliestTime);
                }
                catch (Exception)
                {
                    minTime = AFTime.MinValue; // Evaluation failed, fail save to MinValue
                }
            }

            lock (this)
            {
                _minTableTime = minTime;
            }
            return minTime;
        }

        private void ResolveInputs()
        {
            if (_inputsResolved)
                return;

            lock (this)
            {
                if (_inputsResolved)
                    return;

                // One call fills the filter expression, the input attributes and their UOMs. All
                // three are read only after _inputsResolved is set.
                _tableLookupContext.ResolveInputs(Filter, out _filterExpression, out _inputParameters, out _inputParameterUOMs);
                _inputsResolved = true;
            }
        }

        /// <summary>
        /// True when the query time lies within the span the table's version is valid for. With
        /// versions effective at T1 and T2, a table at the T1 version fits times t with T1 &lt;= t
        /// &lt; T2. Earlier times, and times at or after T2, need a different version.
        /// </summary>
        private static bool IsCorrectTableForTimeContext(AFTable databaseTable, object timeContext, out AFTime queryDate)
        {
            queryDate = TableLookupDR.GetTimeFromObject(timeContext);

            if (queryDate < databaseTable.Version.EffectiveDate)
                return false;

            // A single version without parameters fits every time from its effective date on.
            if (databaseTable.Version.HasMultipleVersions || TableLookupDR.TableHasParameters(databaseTable))
            {
                // More than one version means references might need to switch versions
                // Also need to invalidate if no longer the correct version due to parameter changes
                AFVersion nextVersion = databaseTable.Version.NextVersion();
                if (nextVersion != null && queryDate >= nextVersion.EffectiveDate)
                    return false;
                else
                    return true;
            }
            else
                return true;
        }

        /// <summary>
        /// Checks run in this order, and the first failure throws: attribute set, configuration not
        /// the default, table found.
        /// </summary>
        private void CheckConfigInternal()
        {
            if (_tableLookupContext.Attribute == null)
                throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_AttributeNotSet, _tableLookupContext.Name));

            if (Config.IsDefault)
                throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, Properties.Resources.ERR_NotConfigured, _tableLookupContext.Path));

            if (Table == null)
            {
                throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture,
                    Properties.Resources.ERR_TableDoesNotExist, TableName, _tableLookupContext.Path));
            }
        }
    }
}
