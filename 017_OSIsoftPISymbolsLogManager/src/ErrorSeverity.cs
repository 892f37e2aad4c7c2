/*
 * Severity levels for log entries, each with a Description attribute holding its display text.
 */
using System.ComponentModel;

namespace OSIsoft.PISymbols.LogManager
{
    public enum ErrorSeverity
    {
        [Description("Error")]
        Error = 0,

        [Description("Warning")]
        Warning = 1,

        [Description("Informational")]
        Information = 2,
    }
}
