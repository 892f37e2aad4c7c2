using System.Diagnostics;

namespace OSIsoft.AN.UI
{
    /// <summary>
    /// Model object for defining time units.
    /// </summary>
    [DebuggerDisplay("{Name} ({SecondsInUnit} s)")]
    class UnitsViewModel
    {
        /// <summary>
        /// Unit name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Time in seconds for the unit.
        /// </summary>
        public double SecondsInUnit { get; set; }
    }
}
