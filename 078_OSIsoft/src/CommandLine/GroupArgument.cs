using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace OSIsoft.CommandLine
{
    /// <summary>
    /// Group construct used to provide a command line help title divider.
    /// </summary>
    [Serializable]
    sealed class GroupArgument : CommandLineArgument
    {
        /// <summary>
        /// Constructor to create and initialize a GroupArgument.
        /// </summary>
        /// <param name="longName">
        /// Parameter indicates the argument's longname
        /// </param>
        public GroupArgument(string longName)
        {
            // A group is only a help heading; it never takes a value and has no short name.
            LongName = longName;
            NoShortName = true;
        }

        /// <summary>
        /// Override to indicate if the argument has been set.  
        /// Group and therefor always returns false.
        /// </summary>
        /// <returns>false.</returns>
        public override bool HasValue
        {
            // Always false, so a group can never satisfy a required check.
            get { return false; }
        }

        /// <summary>
        /// Override SetValue to lock group structure.
        /// </summary>
        /// <param name="newValue">Value to set for this argument.</param>
        /// <exception cref="InvalidOperationException">Will always throw this exception.</exception>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        internal override void SetValue(string newValue)
        {
            // Any attempt to give a group a value is an error, keeping headings out of parsing.
            throw new InvalidOperationException("Group values cannot be set.");
        }

        /// <summary>
        /// Override that returns the string required for the Help to properly display a group header.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        internal override string GetHelpSyntax()
        {
            // Heading begins on a new line indented five spaces, for example a name "Output" gives
            // "     -- Output --".
            return string.Format(CultureInfo.CurrentCulture, "{0}{1}-- {2} --", Environment.NewLine, new string(' ', 5), LongName);
        }
 
        /// <summary>
        /// Override that indicates group elements always need their own line when displayed.
        /// </summary>
        internal override bool UseFullLine { get { return true; } }

        /// <summary>
        /// Override to prevent Help from appending a newline
        /// </summary>
        internal override bool AppendNewlineAfterHelpText { get { return false; } }
    }
}
