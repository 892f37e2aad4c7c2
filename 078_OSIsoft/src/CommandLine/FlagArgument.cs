using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace OSIsoft.CommandLine
{
    /// <summary>
    /// Command-line argument that represents a simple FLAG which if set
    /// indicates the value should be TRUE (IsSet = true).
    /// </summary>
    [Serializable]
    sealed class FlagArgument : CommandLineArgument
    {
        /// <summary>
        /// Value indicating if the argument was set in the command line.
        /// </summary>
        public bool IsSet { get; private set; }

        /// <summary>
        /// Provide class specific implementation of base class.  Indicates if the argument has been set.
        /// </summary>
        public override bool HasValue
        {
            // Once set a flag cannot be cleared, because SetValue only ever sets true.
            get { return IsSet == true; }
        }

        /// <summary>
        /// Set 'IsSet' property to TRUE.
        /// </summary>
        /// <param name="newValue">Ignored</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        internal override void SetValue(string newValue)
        {
            // Any text given with the flag is ignored; naming it is enough.
            IsSet = true;
        }

        /// <summary>
        /// Override to provide string to display syntax for the flag.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        internal override string GetHelpSyntax()
        {
            return string.Format(CultureInfo.CurrentCulture, "/{0}", LongName);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "Flag '{0}' IsSet={1}", LongName, IsSet);
        }
    }
}
