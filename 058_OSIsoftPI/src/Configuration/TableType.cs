using System;

namespace OSIsoft.PI.Configuration
{
    /// <summary>
    /// Directory Table Selector
    /// </summary>
    [Flags]
    public enum TableType
    {
        /// <summary>
        /// None Table Selector Type
        /// </summary>
        None = 0,

        /// <summary>
        /// Domain Table Selector Type
        /// </summary>
        Domain = 0x0001,

        /// <summary>
        /// Connection Table Selector Type
        /// </summary>
        Connection = 0x0002,

        /// <summary>
        /// Service Table Selector Type
        /// </summary>
        Service = 0x0004,

        /// <summary>
        /// Method Table Selector Type
        /// </summary>
        Method = 0x0008,

        /// <summary>
        /// All Tables Selector
        /// </summary>
        All =
            Domain | Connection | Service | Method
    }
}
