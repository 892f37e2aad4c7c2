using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Security.Cryptography;
using OSIsoft.AF;
using OSIsoft.AF.Asset;
using OSIsoft.AF.Data;
using OSIsoft.AF.Diagnostics;
using OSIsoft.AF.Search;
using OSIsoft.AF.Time;
using OSIsoft.AF.Asset.DataReference.Properties;
using OSIsoft.AF.UnitsOfMeasure;

namespace OSIsoft.AF.Asset.DataReference
{
    public partial class TableLookupDR : AFDataReference, ITableLookupContext
    {
        /// <summary>
        /// Used internally to parse any values for an expedited search
        /// </summary>
        /// <param name="filter">The original user's query with variables</param>
        /// <param name="paramAttributes">Which attributes should be queried from the pi server</param>
        /// <param name="paramUOMs">What UOMs were used in the parsing?</param>
        /// <returns>The parsed string</returns>
        private string SubstituteFilterParameters(string filter, out AFAttributeList paramAttributes, out object[] paramUOMs)
        {
            string returnString = filter;
            // Substitute values for inputs specified in User-defined Parameters
            if (returnString.Contains(";"))
            {
                Dictionary<string, object> zzzConvertedParams;
                returnString = ParseStringForTableParameters(returnString, out zzzConvertedParams);
            }

            StringCollection dbParams = new StringCollection();
            // Attribute placeholders are collected into dbParams and the filter text is rewritten;
            // this runs after the table parameter pass so it sees the already substituted string.
            returnString = ParseFilterForAttributes(returnString, ref dbParams);

            // paramAttributes and paramUOMs stay index-aligned with dbParams: entry i of each
            // describes the same placeholder, and any unresolved attribute aborts the whole call
            // by throwing.
            int dbSize = dbParams.Count;
            paramAttributes = new AFAttributeList();
            paramUOMs = new object[dbSize];
            for (int i = 0; i < dbSize; i++)
            {
                string pname = dbParams[i];

                // parse the attribute for a uom.  If there are multiple, grab the actual name and then the last.
                UOM aUOM = null;
                AFTimeZone aTimeZone = null;
                string uomName;
                // The UOM suffix is removed from the name first, so the later time zone parse and
                // the attribute lookup see the stripped name.
                pname = ParseStringForUOM(pname, out uomName);
                if (uomName != null)
                {
                    // lookup the UOM and store it, along with the attribute
                    aUOM = FindUOM(uomName);
                }
                // parse the attribute for a timezone.  If there are multiple, grab the actual name and then the last.
                if (aUOM == null)
                {
                    string timeZoneName;
                    pname = ParseStringForTimeZone(pname, out timeZoneName);
                    // The name passed here may be null when the parameter has no time zone suffix.
                    aTimeZone = AFTimeZone.FromName(timeZoneName);
                }

                AFAttribute aAttr = GetAttribute(pname);
                if (aAttr == null)
                {
                    throw new InvalidOperationException(
                        String.Format(
                            CultureInfo.CurrentCulture,
                            Resources.ERR_AttributeNotFound,
                            pname,
                            Name));
                }
                // A filter that reads the attribute this data reference serves would make
                // evaluation depend on itself, so it is rejected.
                if (aAttr == Attribute)
                {
                    throw new InvalidOperationException(
                        String.Format(
                            CultureInfo.CurrentCulture,
                            Resources.ERR_CircularReference1,
                            pname, Name));
                }
                paramAttributes.Add(aAttr);
                if (aUOM != null)
                {
                    paramUOMs[i] = aUOM;
                }
                else
                {
                    // Each slot in paramUOMs holds either a UOM or an AFTimeZone, whichever was
                    // resolved, so readers of this array must test the element type; a slot can
                    // also stay null when neither applied.
                    paramUOMs[i] = aTimeZone;
                }
            }
            return returnString;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the name of the index.
        /// </summary>
        [Category("Configuration"), Description("The Table name.")]
        public string Table
        {
            set
            {
                // Every configuration setter swaps in a new Config built from the current one, so
                // each property change keeps the other settings.
                Config = Config.WithTableName(value);
            }
            get
            {
                return Config.TableName;
            }
        }
        /// <summary>
        /// Gets or sets the Field.
        /// </summary>
        [Category("Configuration"), Description("The Field which holds the value to be returned.")]
        public string Field
        {
            set
            {
                Config = Config.WithField(value);
            }
            get
            {
                return Config.Field;
            }
        }

        /// <summary>
        /// Gets or sets the computation.
        /// </summary>
        [Category("Configuration"), Description("Any computation (Min, Max, Avg, Sum, Count) specified.")]
        public string Compute
        {
            set
            {
                Config = Config.WithComputation(value);
            }
            get
            {
                return Config.Computation;
            }
        }
        /// <summary>
        /// Gets or sets the filter.
        /// </summary>
        [Category("Configuration"), Description("The Filter which will resolve the lookup to one value.")]
        public string Filter
        {
            set
            {
                Config = Config.WithFilter(value);
            }
            get
            {
                return Config.Filter;
            }
        }
        /// <summary>
        /// Gets or sets the order by.
        /// </summary>
        [Category("Configuration"), Description("The Order which the return results are retrieved in.")]
        public string OrderBy
        {
            set
            {
                Config = Config.WithOrderBy(value);
            }
            get
            {
                return Config.OrderBy;
            }
        }

        internal static bool TimeColumnIsValid(TableLookupEvaluationConfiguration evalConfig)
        {
            // No values to validate, the time column config is valid
            string timeColumn = evalConfig.Config.TimeColumn;
            // An unset time column needs no table or data, so validation succeeds before any
            // lookup is attempted.
            if (string.IsNullOrEmpty(timeColumn))
                return true;

            // No table - the time column cannot be validated
            if (null == evalConfig.Table)
                return false;

            // No data table - something happened when building the tables, the time column cannot be validated
            DataTable tableData = evalConfig.DataTable;
            if (tableData == null)
                return false;

            // The column was not found in the data table
            DataColumn timeCol = tableData.Columns[timeColumn.Trim().Replace("[", "").Replace("]", "")];
            if (timeCol == null)
                return false;

            // If the column is not a date time, the property is not valid
            if (timeCol.DataType != typeof(System.DateTime))
                return false;

            // If the time zone field has a value that doesn't map to a valid time zone the property is not valid
            string timeZoneName = ResolveTimeZoneName(evalConfig.Table, timeColumn, false);
            // Reached only after the column exists and is DateTime; a non-empty name returned here
            // that maps to no time zone marks the time column as invalid.
            if (!string.IsNullOrEmpty(timeZoneName) && AFTimeZone.FromName(timeZoneName) == null)
                return false;

            // Overall return value is true because the property's configured
            return true;
        }

        /// <summary>
        /// Gets or sets the Time Column.
        /// </summary>
        [Category("Configuration"), Description("The Column which is used for time mapping of table data.")]
        public string TimeColumn
        {
            set
            {
                Config = Config.WithTimeColumn(value);
            }
            get
            {
                return Config.TimeColumn;
            }
        }

        /// <summary>
        /// Gets or sets the missing replacement.
        /// </summary>
        [Category("Configuration"), Description("Value to be returned when no data is returned.")]
        public string MissingReplacement
        {
            set
            {
                Config = Config.WithMissingReplacement(value);
            }
            get
            {
                return Config.MissingReplacement;
            }
        }

        /// <summary>
        /// Gets or sets the null replacement.
        /// </summary>
        [Category("Configuration"), Description("Value to be returned when a null is found.")]
        public string NullReplacement
        {
            set
            {
                Config = Config.WithNullReplacement(value);
            }
            get
            {
                return Config.NullReplacement;
            }
        }

        /// <summary>
        /// Gets or sets the name of the time zone.
        /// </summary>
        [Category("Configuration"), Description("The Time Zone Name used for a date value returned by the filter.")]
        public string TimeZoneName
        {
            set
            {
                // Compares against the resolved zone rather than the raw setting, so assigning the
                // name already in effect never throws, even when the table defines the zone.
                TableLookupResolvedConfiguration configForContextFree = ContextFreeResolvedConfig;

                string currentName = configForContextFree.TimeZone == null ? null : configForContextFree.TimeZone.Name;
                // Empty and null are treated alike, so clearing the zone with an empty string
                // compares equal to an unset zone.
                if (string.IsNullOrEmpty(value)) value = null;

                if (currentName != value)
                {
                    // The value type check runs before the table check; either condition blocks a
                    // real change of the zone.
                    if (!IsTimeZoneSupported(this))
                        throw new InvalidOperationException(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Resources.ERR_CannotSetTimeZoneValueType,
                                Path));

                    if (configForContextFree.TimeZoneDefinedByTable)
                        throw new InvalidOperationException(
                            string.Format(
                                CultureInfo.CurrentCulture,
                                Resources.ERR_CannotSetTimeZoneTable,
                                Path));

                    // Like the other setters, this replaces Config with a new configuration rather
                    // than editing it in place.
                    Config = Config.WithTimeZoneName(value);
                }
            }
            get
            {
                AFTimeZone zone = ContextFreeResolvedConfig.TimeZone;
                return zone != null ? zone.Name : null;
            }
        }

        /// <summary>
        /// Gets whether the UOM is defined by the table and therefore read-only.
        /// </summary>
        [Category("Data Reference"), Description("Indicates if the UOM is read-only.")]
        public bool UOMIsReadOnly
        {
            get
            {
                // True when the table supplies the unit, in which case the attribute's unit should
                // not be edited here.
                return ContextFreeResolvedConfig.UOMDefinedByTable;
            }
        }
        /// <summary>
        /// Gets whether the time zone is defined by the table and therefore read-only.
        /// </summary>
        [Category("Data Reference"), Description("Indicates if the TimeZoneId is read-only.")]
        public bool TimeZoneIsReadOnly
        {
            get
            {
                // Mirrors the check in the TimeZoneName setter, which throws on a change while
                // this is true.
                return ContextFreeResolvedConfig.TimeZoneDefinedByTable;
            }
        }

        #endregion // Properties
    }
}
