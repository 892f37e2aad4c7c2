/*
 * Holds a named callback that applies styling to a Trend; its text form is the name.
 */
using OSIsoft.PISymbols.Symbols;
using System;

namespace TrendFormatExample
{
    internal class TrendTemplate
    {
        public Action<Trend> AssignStyle { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Returns null while Name is unset.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
