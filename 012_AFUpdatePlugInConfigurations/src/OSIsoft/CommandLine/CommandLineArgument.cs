using System;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace OSIsoft.CommandLine
{
    /// <summary>
    /// Represents an argument that can be parsed by a CommandLineParser implementation.
    /// </summary>
    [Serializable]
    abstract class CommandLineArgument
    {
        #region PUBLIC PROPERTIES

        /// <summary>
        /// Gets or sets a value indicating whether the value specified is valid only if this argument is set.
        /// </summary>
        public bool IsRequired { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to override required arguments.  
        /// For example, the HelpArgument uses this to override normally required arguments.
        /// If this value is true, all other required arguments are not required, and no exceptions will be thrown if they are not set.
        /// </summary>
        public bool OverrideRequiredArgs { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this argument doesn't require an explicit argument specifier (ex. '-ClusterName:Cluster1'), and can instead be specified on the command line simply as the value itself (ex. 'Cluster1').
        /// Only one argument can be set as default.
        /// </summary>
        public bool IsDefault { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this argument is hidden from the help text.  Users can still set the hidden argument's value, but no help text exists for it.
        /// </summary>
        public bool IsHidden { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this argument has no default value.
        /// </summary>
        public bool NoDefaultValue { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this argument has no short name.  Set it to true only if ShortName is null or empty.
        /// </summary>
        public bool NoShortName { get; set; }
        /// <summary>
        /// Gets or sets the help text of the argument.  This text is only displayed in the help text.
        /// </summary>
        public string HelpText { get; set; }
        /// <summary>
        /// Case sensitive.  The abbreviated argument name (similar in intent to '-?' for '-Help').
        /// </summary>
        public string ShortName { get; set; }
        /// <summary>
        /// Case sensitive.  The full name of the argument (ex. 'ClusterName', not necessarily the name of the property).
        /// </summary>
        public string LongName { get; set; }

        /// <summary>
        /// Gets a value indicating whether this argument=s ShortName property was set.
        /// </summary>
        public bool HasShortName
        {
            // An empty short name counts as not set.
            get { return !String.IsNullOrEmpty(this.ShortName); }
        }
        #endregion

        #region PUBLIC ABSTRACT METHODS

        /// <summary>
        /// Gets a value indicating whether the argument has a value set.
        /// </summary>
        /// <returns>true if the argument has a value set, false otherwise.</returns>
        public abstract bool HasValue { get; }

        /// <summary>
        /// Sets the value of the argument using the specified value.
        /// </summary>
        /// <param name="newValue">The value of the argument from the command line.</param>
        internal abstract void SetValue(
            string newValue
        );

        /// <summary>
        /// Gets the text to be used when the argument is listed in the help.
        /// </summary>
        /// <returns>The help text to use for the argument.</returns>
        internal abstract string GetHelpSyntax();

        #endregion

        #region INTERNAL VIRTUAL METHODS

        /// <summary>
        /// Validates the argument to ensure it has a valid value.
        /// </summary>        
        /// <exception cref="ArgumentException">Thrown if the value of the argument is not valid.</exception>
        internal virtual void Validate(
            bool overrideRequiredArgs
        )
        {
            // Required arguments are enforced only when no argument such as help asks to override
            // them.
            if (!overrideRequiredArgs && this.IsRequired && !this.HasValue)
            {
                // The message names the long name, as that is how the argument appears in help.
                throw new ArgumentException(
                    string.Format(
                        CultureInfo.CurrentCulture,
                        "Required argument '{0}' was not specified.",
                        this.LongName
                    )
                );
            }
        }

        /// <summary>
        /// Gets a value indicating whether the full line should be used for this argument (optional+indented+separate from others), or whether it can be condensed with other arguments.
        /// </summary>
        internal virtual bool UseFullLine
        {
            // Most arguments can share a help line with others; override to get a separate
            // indented line.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether to use an extra newline after the help text is displayed.
        /// Normally set to true, except for some special arguments like groups.
        /// </summary>
        internal virtual bool AppendNewlineAfterHelpText
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the help text of the argument.  This text is only displayed in the help text.
        /// </summary>
        internal virtual string GetHelpText()
        {
            return this.HelpText;
        }

        /// <summary>
        /// Gets the default value of the argument to be displayed in the help text.
        /// </summary>
        internal virtual string GetHelpDefaultValue()
        {
            // Null means no default value is shown in help.
            return null;
        }

        #endregion
    }
}
