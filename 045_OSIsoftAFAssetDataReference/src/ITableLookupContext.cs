using OSIsoft.AF.Time;
using System;
using System.Collections.Generic;
using System.Data;

namespace OSIsoft.AF.Asset.DataReference
{
    /// <summary>
    /// Table Lookup context.
    /// </summary>
    internal interface ITableLookupContext
    {
        /// <summary>
        /// Gets the PI system.
        /// </summary>
        PISystem PISystem { get; }

        /// <summary>
        /// Gets the database of the attribute.
        /// </summary>
        AFDatabase Database { get; }

        /// <summary>
        /// Gets the associated attribute.
        /// </summary>
        AFAttribute Attribute { get; }

        /// <summary>
        /// Gets the associated attribute template.
        /// </summary>
        AFAttributeTemplate Template { get; }
        
        /// <summary>
        /// Gets the element/template of the attribute.
        /// </summary>
        IAFTransactable Element { get; }

        /// <summary>
        /// Gets the name of the attribute.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the path of the attribute.
        /// </summary>
        string Path { get; }

        /// <summary>
        /// Gets the type of the attribute.
        /// </summary>
        Type ValueType { get; }

        /// <summary>
        /// Puts back resolved attributes into the input to generate a new filter expression and a parameters list.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="context">The current context to resolve attributes with.</param>
        /// <param name="timeContext">The current time context to resolve attributes with.</param>
        /// <param name="timeZone">The time zone to use when retrieving AFTimes from the PI System.</param>
        string Resolve(string input, object context, object timeContext, AFTimeZone timeZone);

        /// <summary>
        /// Resolves inputs of this instance of TableLookup.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="filterExpression">The filter expression.</param>
        /// <param name="inputParameters">The input parameters.</param>
        /// <param name="inputParameterUOMs">The unit of measures of the input parameters.</param>
        void ResolveInputs(string filter, out string filterExpression, out AFAttributeList inputParameters, out object[] inputParameterUOMs);

        /// <summary>
        /// Gets the underlying data table.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="timeContext">The time context to access the table.</param>
        /// <param name="tableParameters">The substitution parameters to apply when accessing the table.</param>
        DataTable GetDataTable(AFTable table, object timeContext, Dictionary<string, object> tableParameters);

        /// <summary>
        /// Gets the AFAttribute from the specified path.
        /// </summary>
        AFAttribute GetAttribute(string path);
    }
}
