using System;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using OSIsoft.AF.Support;
using OSIsoft.AF.Asset;

namespace OSIsoft.AF
{
    /// <summary>
    /// AFCsvColumn identifies a column (normally, in the CSV file).
    /// </summary>
    public sealed class AFCsvColumn : IEquatable<AFCsvColumn>
    {
        private bool _required;
        private string _columnName;
        private string _columnDesc;
        private string _optionalColumnPrefix;
        private Type _dataType;
        private Type _objType;

        /// <summary>
        /// Constructs an AFCsvColumn with the desired type and column header name.
        /// </summary>
        /// <param name="requiredCol">Whether the column is required to be unique, i.e. the first column.</param>
        /// <param name="optionalPrefix">An string prefix to identity an optional column.</param>
        /// <param name="name">Column name or column header name.</param>
        /// <param name="description">Description of the column.</param>
        /// <param name="parentType">Parent type for which this column is defined for.</param>
        /// <param name="colDataType">Data type of the column.</param>
        public AFCsvColumn(bool requiredCol, string optionalPrefix, string name, string description, Type parentType, Type colDataType)
        {
            _required = requiredCol;
            _columnName = name;
            _columnDesc = description;
            _dataType = colDataType;
            _objType = parentType;
            _optionalColumnPrefix = optionalPrefix;
        }

        /// <summary>
        /// With no dictionary the name maps to itself. With a dictionary, a missing key gives null,
        /// not the original name.
        /// </summary>
        internal static string GetColumnName(StringDictionary dictionary, string name)
        {
            if (dictionary != null)
                return dictionary[name];
            return name;
        }

        internal static bool StringIsVariantOfSelectedX(string val)
        {
            if (val == null)
                return false;
            // All spaces are removed first, so "Selected (x)" and "select(x)" both match, ignoring
            // case.
            val = val.Replace(" ", string.Empty);
            return val.Equals("Selected(x)", StringComparison.OrdinalIgnoreCase) || val.Equals("Select(x)", StringComparison.OrdinalIgnoreCase);
        }

        public bool Equals(AFCsvColumn obj)
        {
            // Columns are equal by name alone, ignoring case; type, prefix and required flag do
            // not take part.
            return obj != null && AFSupport.StringCompare(this.Name, obj.Name, true);
        }

        public override bool Equals(Object obj)
        {
            AFCsvColumn col = obj as AFCsvColumn;
            if (col != null)
                return Equals(col);

            // A plain string also matches by full or short name. This comparison is not symmetric,
            // since string.Equals does not know about columns.
            String objName = obj as String;
            if (objName != null)
                return AFSupport.StringCompare(Name, objName, true) || 
                    AFSupport.StringCompare(ShortName, objName, true);
            return false;
        }

        public override int GetHashCode()
        {
            // This hash ignores case, as Equals does. A null name throws here.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
        }

        /// <summary>
        /// Required column or not.  Required columns will have to be 
        /// unique, i.e. first 3: Type, Key (Name), and Path across all
        /// types.
        /// </summary>
        public bool IsRequired 
        {
            get { return _required; }
        }


        /// <summary>
        /// Column name.
        /// </summary>
        public String Name
        {
            get { return _columnName; }
        }


        /// <summary>
        /// Short name of a column excluding any prefix.
        /// </summary>
        public String ShortName
        {
            get {
                String name = _columnName;
                // The prefix is stripped only when the name begins with it and is longer than it.
                // For example, prefix "Attribute|" turns "Attribute|Units" into "Units", while a
                // name that equals the prefix is returned whole.
                if (!String.IsNullOrEmpty(_optionalColumnPrefix) && _columnName.StartsWith(_optionalColumnPrefix, StringComparison.OrdinalIgnoreCase) &&
                    !_columnName.Equals(_optionalColumnPrefix, StringComparison.OrdinalIgnoreCase))
                {
                    name = _columnName.Substring(_optionalColumnPrefix.Length);
                }
                return name;
            }
        }


        /// <summary>
        /// Description of a column.
        /// </summary>
        public String Description
        {
            get { return _columnDesc; }
            set { _columnDesc = value; }
        }


        /// <summary>
        /// The data type of this column.
        /// </summary>
        public Type DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }


        /// <summary>
        /// The parent type for which this column is defined for (i.e.
        /// -Attribute).
        /// </summary>
        public Type ObjType
        {
            get { return _objType; }
            set { _objType = value; }
        }


        /// <summary>
        /// Returns a <see cref="System.String">String</see> that represents the current <see cref="System.Object">System.Object</see>.
        /// </summary>
        /// <returns><see cref="System.String">String</see> that represents the column name.</returns>
        public override String ToString()
        {
            // A null name is reported as an empty string.
            if (!String.IsNullOrEmpty(Name))
                return Name;
            return String.Empty;
        }
    }
}
