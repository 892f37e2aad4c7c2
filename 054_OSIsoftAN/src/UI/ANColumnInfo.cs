using System;

namespace OSIsoft.AN.UI
{
    /// <summary>
    ///     Contains information about the column.
    /// </summary>
    internal class ANColumnInfo
    {
        #region Constructors and Destructors 

        /// <summary>
        ///     Constructs a new object.
        /// </summary>
        public ANColumnInfo()
        {
            // Defaults describe a plain non-special string column.
            IsSpecial = false;
            IsOutputColumn = false;
            ColumnType = typeof (string);
        }

        #endregion

        #region Public Events and Properties 

        public event EventHandler CustomFormatChanged;

        /// <summary>
        ///     Indicates if this is a special column (okAndNotAnalyzed or NotAnalyzed status column).
        /// </summary>
        public bool IsSpecial { get; set; }

        /// <summary>
        ///     The name of the column.
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        ///     The display name of the column.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        ///     The data type of the column.
        /// </summary>
        public Type ColumnType { get; set; }

        /// <summary>
        ///     User-specified metadata for controlling string formatting.
        /// </summary>
        public string CustomFormat
        {
            get { return _customFormat; }
            set
            {
                if (value != _customFormat)
                {
                    _customFormat = value;
                    // The event is raised only on an actual change, so setting the same format
                    // again does not re-raise it.
                    ANEventHelper.Raise(CustomFormatChanged, this);
                }
            }
        }

        private string _customFormat;

        /// <summary>
        ///     Indicates if the column is an output column of a single dimensional trend.
        /// </summary>
        public bool IsOutputColumn { get; set; }

        #endregion
    }
}
