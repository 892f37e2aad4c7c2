/*
 * Help-only section heading among the arguments: it has no short name, never reports a value, and
 * throws on any attempt to set one. It prints on its own full line without a trailing blank line.
 */
using System;
using System.Globalization;

namespace OSIsoft.CommandLine
{
    [Serializable]
    sealed class GroupArgument : CommandLineArgument
    {
        public GroupArgument(string longName)
        {
            this.LongName = longName;
            this.NoShortName = true;
        }

        public override bool HasValue
        {
            get { return false; }
        }

        internal override void SetValue(string newValue)
        {
            throw new InvalidOperationException("Group values cannot be set.");
        }

        internal override string GetHelpSyntax()
        {
            // For LongName "Output" this yields a newline followed by five spaces and "-- Output
            // --".
            return String.Format(CultureInfo.CurrentCulture, "{0}{1}-- {2} --", Environment.NewLine, new string(' ', 5), this.LongName);
        }

        internal override bool UseFullLine
        {
            get { return true; }
        }

        internal override bool AppendNewlineAfterHelpText
        {
            get { return false; }
        }
    }
}
