using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Time;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Eventing;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Text;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// This class encapsulates configuration information specified as a property of the PvValueSetAttribute.
    /// </summary>
    internal class TableLookupConfiguration
    {
        /// <summary>
        /// Default configuration.
        /// </summary>
        public static TableLookupConfiguration Default
        {
            // Instances cannot be changed from outside this class: setters are private and the
            // With methods return changed copies, so callers never alter the shared default.
            get { return _default; }
        }

        /// <summary>
        /// Indicates if this configuration object is the default.
        /// </summary>
        public bool IsDefault
        {
            // Identity decides this, not values. A configuration built through the public
            // constructor with the default's values is not the default. Any With call that changes
            // a value returns a clone, and that clone is not the default either.
            get { return object.ReferenceEquals(this, Default); }
        }

        /// <summary>
        /// Table name. May contain substitution parameters.
        /// </summary>
        public string TableName
        {
            get; private set;
        }

        /// <summary>
        /// Field to select from the table. May contain substitution parameters.
        /// </summary>
        public string Field
        {
            get; private set;
        }

        /// <summary>
        /// Computation to perform on the field. May contain substitution parameters.
        /// </summary>
        public string Computation
        {
            get; private set;
        }

        /// <summary>
        /// Filter to apply. May contain substitution parameters.
        /// </summary>
        public string Filter
        {
            get; private set;
        }

        /// <summary>
        /// Sort columns for the query. May contain substitution parameters.
        /// </summary>
        public string OrderBy
        {
            get; private set;
        }

        /// <summary>
        /// Column in the table that contains time information.
        /// If TimeColumn is not set, interpolating time series lookups are not supported.
        /// </summary>
        public string TimeColumn
        {
            get; private set;
        }

        /// <summary>
        /// UOM abbreviation. Read-only. Null if no UOM is configured.
        /// If a UOM column is specified, and no UOM is configured, the UOM will default to the UOM column value.
        /// Any UOM here will override the UOM table column value.
        /// </summary>
        public string UOMName
        {
            get; private set;
        }
        /// <summary>
        /// Time zone name. Null if no time zone is configured.
        /// </summary>
        public string TimeZoneName
        {
            get; private set;
        }
        /// <summary>
        /// The string to return when the source table does not have data at the Time Context.
        /// </summary>
        public string MissingReplacement
        {
            get; private set;
        }
        /// <summary>
        /// The string to return when the source table returns a DBNull value.
        /// </summary>
        public string NullReplacement
        {
            get; private set;
        }
        /// <summary>
        /// The paramters and expressions used to determine the table and field used for lookup.
        /// </summary>
        public Dictionary<string, object> TableParameters
        {
            get; private set;
        }
        /// <summary>
        /// Whether to use "Stepped" table lookup values returned by TableLookup Data Refrerence
        /// </summary>
        public bool Stepped
        {
            get; private set;
        }


        /// <summary>
        /// Private default constructor to create the default.
        /// </summary>
        private TableLookupConfiguration()
        {
            // Stepped is left false. The replacement texts are non-empty, so ToString of the
            // default still writes the SELECT and FROM placeholders. RWM and RWN appear only if
            // these texts differ from TableLookupDR.lcNoData and lcDBNull.
            TableName = String.Empty;
            Field = String.Empty;
            Computation = String.Empty;
            Filter = String.Empty;
            OrderBy = String.Empty;
            TimeColumn = String.Empty;
            UOMName = null;
            TimeZoneName = null;
            MissingReplacement = "No Data";
            NullReplacement = "DBNull";
            TableParameters = null;
        }

        /// <summary>
        /// Constructor that accepts all arguments.
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="field"></param>
        /// <param name="computation"></param>
        /// <param name="filter"></param>
        /// <param name="orderBy"></param>
        /// <param name="timeColumn"></param>
        /// <param name="uomName"></param>
        /// <param name="timeZoneName"></param>
        /// <param name="missingReplacement"></param>
        /// <param name="nullReplacement"></param>
        /// <param name="tableParameters"></param>
        /// <param name="stepped"></param>
        public TableLookupConfiguration(string tableName, string field, string computation, string filter, string orderBy, string timeColumn, string uomName, string timeZoneName, string missingReplacement, string nullReplacement, Dictionary<string, object> tableParameters, bool stepped)
        {
            // Arguments are stored as given, with no null checks. The dictionary is held by
            // reference, so later changes to the caller's dictionary show through this object and
            // its clones.
            TableName = tableName;
            Field = field;
            Computation = computation;
            Filter = filter;
            OrderBy = orderBy;
            TimeColumn = timeColumn;
            UOMName = uomName;
            TimeZoneName = timeZoneName;
            MissingReplacement = missingReplacement;
            NullReplacement = nullReplacement;
            TableParameters = tableParameters;
            Stepped = stepped;
        }

        /// <summary>
        /// Builds a query-like text followed by semicolon-separated settings. For example, Field
        /// Price, TableName Rates, TimeColumn Time, UOMName kg and null replacements give SELECT
        /// Price FROM Rates;UOM=kg;TC=Time, with the names written by SqlHelper.AppendDBString.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();


            // Computation, UOMName and TimeZoneName alone do not open the query part. When it is
            // skipped, the text starts with ';', which is removed at the end.
            if (!String.IsNullOrEmpty(Field) || !String.IsNullOrEmpty(TableName) || !String.IsNullOrEmpty(Filter) || !String.IsNullOrEmpty(OrderBy) || !String.IsNullOrEmpty(TimeColumn) || !String.IsNullOrEmpty(MissingReplacement) || !String.IsNullOrEmpty(NullReplacement) || TableParameters != null)
            {
                if (!String.IsNullOrEmpty(Field))
                {
                    // Computation is applied only when a field is set, and it is written verbatim
                    // around the field. For example, Computation Max with field Price gives SELECT
                    // Max(Price).
                    if (!String.IsNullOrEmpty(Computation))
                        SqlHelper.AppendDBString(builder.Append("SELECT ").Append(Computation).Append('('), Field).Append(')');
                    else
                        SqlHelper.AppendDBString(builder.Append("SELECT "), Field);
                }
                else
                {
                    builder.Append("SELECT <Field>");
                }

                if (!String.IsNullOrEmpty(TableName))
                {
                    SqlHelper.AppendDBString(builder.Append(" FROM "), TableName);
                }
                else
                {
                    builder.Append(" FROM <Table>");
                }


                if (!String.IsNullOrEmpty(Filter))
                {
                    // The filter text is inserted as is, without quoting.
                    builder.AppendFormat(CultureInfo.InvariantCulture, " WHERE {0}", Filter);
                }
                else if (String.IsNullOrEmpty(TimeColumn) && ((TableParameters == null) || (TableParameters.Count <= 0)))
                {
                    builder.Append(" WHERE <Filter>");
                }

                if (!String.IsNullOrEmpty(OrderBy))
                {
                    builder.AppendFormat(" ORDER BY {0}", OrderBy);
                }
                else if (String.IsNullOrEmpty(Filter) && String.IsNullOrEmpty(TimeColumn) && ((TableParameters == null) || (TableParameters.Count <= 0)))
                {
                    builder.Append(" ORDER BY <Order>");
                }
            }

            if (!String.IsNullOrEmpty(UOMName))
            {
                builder.AppendFormat(CultureInfo.InvariantCulture, ";UOM={0}", UOMName);
            }

            if (!String.IsNullOrEmpty(TimeZoneName))
            {
                builder.AppendFormat(CultureInfo.InvariantCulture, ";TZ={0}", TimeZoneName);
            }

            if (!String.IsNullOrEmpty(TimeColumn))
            {
                builder.AppendFormat(CultureInfo.InvariantCulture, ";TC={0}", TimeColumn);
            }

            if (Stepped)
            {
                builder.AppendFormat(CultureInfo.InvariantCulture, ";stepped=True");
            }

            // Compared lowercased and trimmed, so the default text in any casing or padding is not
            // written. Null or empty values are also left out.
            if (!String.IsNullOrEmpty(MissingReplacement) && (MissingReplacement.ToLowerInvariant().Trim() != TableLookupDR.lcNoData))
            {
                builder.AppendFormat(CultureInfo.InvariantCulture, ";RWM={0}", MissingReplacement);
            }

            // Same rule as RWM, checked against TableLookupDR.lcDBNull.
            if (!String.IsNullOrEmpty(NullReplacement) && (NullReplacement.ToLowerInvariant().Trim() != TableLookupDR.lcDBNull))
            {
                builder.AppendFormat(CultureInfo.InvariantCulture, ";RWN={0}", NullReplacement);
            }

            if ((TableParameters != null) && (TableParameters.Count > 0))
            {
                // Each parameter is written as ;key=value, so Size with M gives ;Size=M. When the
                // value contains @ and matches the key once @, case and surrounding spaces are
                // ignored, only the key is written: key Area with value @Area gives ;Area.
                foreach (string key in TableParameters.Keys)
                {
                    string lcKey = key.Trim().ToLowerInvariant();
                    // Values must be non-null, since ToString is called on each.
                    string lcValue = TableParameters[key].ToString().Trim().ToLowerInvariant();

                    if ((lcValue.Contains("@")) && (lcKey.Replace("@", "") == lcValue.Replace("@", "")))
                    {
                        string kvp = String.Format(";{0}", key);

                        // An identical segment already present, followed by ';' or at the very
                        // end, is not written twice. The check scans the whole text, including the
                        // query part.
                        if (!builder.ToString().Contains(kvp + ";") && (!builder.ToString().EndsWith(kvp)))
                        {
                            builder.Append(kvp);
                        }
                    }
                    else
                    {
                        string kvp = String.Format(CultureInfo.InvariantCulture, ";{0}={1}", key, TableParameters[key]);
                        if (!builder.ToString().Contains(kvp + ";") && (!builder.ToString().EndsWith(kvp)))
                        {
                            builder.Append(kvp);
                        }
                    }
                }
            }

            // This happens when the query part was skipped: UOMName kg alone gives UOM=kg rather
            // than ;UOM=kg.
            if (builder.Length > 0 && builder[0] == ';')
            {
                builder.Remove(0, 1);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Method to modify the table name.
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns>The existing instance if no change is required, or a new instance.</returns>
        public TableLookupConfiguration WithTableName(string tableName)
        {
            // Strings are compared ordinally, so a change in case alone still makes a clone. The
            // clone is shallow, so TableParameters is shared with the original.
            if (tableName == TableName)
                return this;

            TableLookupConfiguration clone = (TableLookupConfiguration)MemberwiseClone();
            clone.TableName = tableName;
            return clone;
        }

        /// <summary>
        /// Method to modify the field name.
        /// </summary>
        /// <param name="field"></param>
        /// <returns>The existing instance if no change is required, or a new instance.</returns>
        public TableLookupConfiguration WithField(string field)
        {
            if (field == Field)
                return this;

            TableLookupConfiguration clone = (TableLookupConfiguration)MemberwiseClone();
            clone.Field = field;
            return clone;
        }

        /// <summary>
        /// Method to modify the Computation
        /// </summary>
        /// <param name="computation"></param>
        /// <returns>The existing instance if no change is required, or a new instance</returns>
        public TableLookupConfiguration WithComputation(string computation)
        {
            if (computation == Computation)
                return this;

            TableLookupConfiguration clone = (TableLookupConfiguration)MemberwiseClone();
            clone.Computation = computation;
            return clone;
        }

        /// <summary>
        /// Method to modify the filter.
        /// </summary>
        /// <param name="filter"></param>
        /// <returns>The existing instance if no change is required, or a new instance.</returns>
        public TableLookupConfiguration WithFilter(string filter)
        {
            if (filter == Filter)
                return this;

            TableLookupConfiguration clone = (TableLookupConfiguration)MemberwiseClone();
            clone.Filter = filter;
            return clone;
        }

        /// <summary>
        /// Method to modify the order by clause.
        /// </summary>
        /// <param name="orderBy"></param>
        /// <returns>The existing instance if no change is required, or a new instance.</returns>
        public TableLookupConfiguration WithOrderBy(string orderBy)
        {
            if (orderBy == OrderBy)
                return this;

            TableLookupConfiguration clone = (TableLookupConfiguration)MemberwiseClone();
            clone.OrderBy = orderBy;
            return clone;
        }

        /// <summary>
        /// Method to modify the time column.
        /// </summary>
        /// <param name="timeColumn"></param>
        /// <returns>The existing instance if no change is required, or a new instance.</returns>
        public TableLookupConfiguration WithTimeColumn(string timeColumn)
        {
            if (timeColumn == TimeColumn)
                return this;

            TableLookupConfiguration clone = (TableLookupConfiguration)MemberwiseClone();
            clone.TimeColumn = timeColumn;
            return clone;
        }

        /// <summary>
        /// Method to modify the UOM name.
        /// </summary>
        /// <param name="uomName"></param>
        /// <returns>The existing instance if no change is required, or a new instance.</returns>
        public TableLookupConfiguration WithUOMName(string uomName)
        {
            if (uomName == UOMName)
                return this;

            TableLookupConfiguration clone = (TableLookupConfiguration)MemberwiseClone();
            clone.UOMName = uomName;
            return clone;
        }

        /// <summary>
        /// Method to modify the time zone name.
        /// </summary>
        /// <param name="timeZoneName"></param>
        /// <returns>The existing instance if no change is required, or a new instance.</returns>
        public TableLookupConfiguration WithTimeZoneName(string timeZoneName)
        {
            if (timeZoneName == TimeZoneName)
                return this;

            TableLookupConfiguration clone = (TableLookupConfiguration)MemberwiseClone();
            clone.TimeZoneName = timeZoneName;
            return clone;
        }

        /// <summary>
        /// Method to modify the string representing "No Data" (in the table) at the time of the context.
        /// </summary>
        /// <param name="missingReplacement"></param>
        /// <returns>The existing instance if no change is required, or a new instance.</returns>
        public TableLookupConfiguration WithMissingReplacement(string missingReplacement)
        {
            if (missingReplacement == MissingReplacement)
                return this;

            TableLookupConfiguration clone = (TableLookupConfiguration)MemberwiseClone();
            clone.MissingReplacement = missingReplacement;
            return clone;
        }

        /// <summary>
        /// Method to modify the string representing Null replacement (DBNull) in the table at the time of the context.
        /// </summary>
        /// <param name="nullReplacement"></param>
        /// <returns>The existing instance if no change is required, or a new instance.</returns>
        public TableLookupConfiguration WithNullReplacement(string nullReplacement)
        {
            if (nullReplacement == NullReplacement)
                return this;

            TableLookupConfiguration clone = (TableLookupConfiguration)MemberwiseClone();
            clone.NullReplacement = nullReplacement;
            return clone;
        }

        /// <summary>
        /// Method to modify the paramters and expressions used to look up values from the PI AF Table.
        /// </summary>
        /// <param name="tableParameters"></param>
        /// <returns>The existing instance if no change is required or a new instance.</returns>
        public TableLookupConfiguration WithTableParameters(Dictionary<string, object> tableParameters)
        {
            // Dictionaries are compared by reference, so a different dictionary with the same
            // entries still yields a clone.
            if (tableParameters == TableParameters)
                return this;

            TableLookupConfiguration clone = (TableLookupConfiguration)MemberwiseClone();
            clone.TableParameters = tableParameters;
            return clone;
        }

        /// <summary>
        /// Method to modify the stepped property.
        /// </summary>
        /// <param name="stepped"></param>
        /// <returns>The existing instance if no change is required, or a new instance.</returns>
        public TableLookupConfiguration WithStepped(bool stepped)
        {
            if (stepped == Stepped)
                return this;

            TableLookupConfiguration clone = (TableLookupConfiguration)MemberwiseClone();
            clone.Stepped = stepped;
            return clone;
        }

        /// <summary>
        /// The one shared default instance. IsDefault compares against it by reference.
        /// </summary>
        private static readonly TableLookupConfiguration _default = new TableLookupConfiguration();
    }
}
