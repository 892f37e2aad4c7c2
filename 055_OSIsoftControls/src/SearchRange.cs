using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using OSIsoft.Controls.Properties;
using OSIsoft.PI.Net;

namespace OSIsoft.Controls
{
    /// <summary>
    /// Flags used for indicating what ranges of time to show in the search UI.
    /// </summary>
    [Flags]
    public enum SearchRange
    {
        /// <summary>
        /// No values.
        /// </summary>
        None = 0,
        /// <summary>
        /// The last hour.
        /// </summary>
        LastHour = 1,
        /// <summary>
        /// The last twelve hours.
        /// </summary>
        Last12Hours = 2,
        /// <summary>
        /// The last day.
        /// </summary>
        LastDay = 4,
        /// <summary>
        /// The last week.
        /// </summary>
        LastWeek = 8,
        /// <summary>
        /// The last month.
        /// </summary>
        LastMonth = 16,
        /// <summary>
        /// A custom range.
        /// </summary>
        Custom = 32,
        /// <summary>
        /// From a file.
        /// </summary>
        File = 64
    }
}
