using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace OSIsoft.CommandLine
{
    /// <summary>
    /// Abstract single command-line argument.
    /// </summary>
    [Serializable]
    abstract class CommandLineArgument
    {
        /// <summary>
        /// Abstract property indicating if this argument value(s) has been set.
        /// </summary>
        public abstract bool HasValue { get; }

        /// <summary>
        /// Abstract method to set the value(s) of this command line argument.
        /// </summary>
        /// <param name="newValue"></param>
        internal abstract void SetValue(string newValue);

        /// <summary>
        /// Returns syntax for the argument.  "value" is for argument name only "value:value" specifies the value type.
        /// </summary>
        internal abstract string GetHelpSyntax();

        /// <summary>
        /// Property to indicate that the argument is always required.  
        /// </summary>
        public bool IsRequired { get; set; }

        /// <summary>
        /// Property to indicate that argument requirements may be overriden.
        /// </summary>
        public bool OverrideRequiredArgs { get; set; }

        /// <summary>
        /// Property to indicate if this argument is the default argument for the application.
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Property to indicate if this argument will NOT be display during help.
        /// </summary>
        public bool IsHidden { get; set; }

        /// <summary>
        /// Property to indicate that the this argument should not have a default value defined.
        /// </summary>
        public bool NoDefaultValue { get; set; }

        /// <summary>
        /// Property to indicate that the this argument should not have a shortname.
        /// </summary>
        public bool NoShortName { get; set; }

        /// <summary>
        /// Property to return the help string.
        /// </summary>
        public string HelpText { get; set; }

        /// <summary>
        /// Property to set command-line argument shortname (alias).
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        /// Property to set command-line argument longname (alias).
        /// </summary>
        public string LongName { get; set; }

        /// <summary>
        /// Property that returns true is a shortname was specified.
        /// </summary>
        public bool HasShortName
        {
            // An empty short name counts the same as none.
            get { return !String.IsNullOrEmpty(ShortName); }
        }

        /// <summary>
        /// Method to validate this argument.  May be overridden to provide an object specific validation method.
        /// </summary>
        /// <param name="overrideRequiredArgs">State of OverrideRequiredArgs from command line.</param>
        /// <exception cref="ArgumentException">Validation failed.  See exception message for the reason.</exception>
        internal virtual void Validate(bool overrideRequiredArgs)
        {
            // A required argument fails only when nothing set it and no supplied argument
            // overrides the requirement checks.
            if ((overrideRequiredArgs == false) && (IsRequired) && (HasValue == false))
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Required argument '{0}' was not specified.", LongName));
        }

        /// <summary>
        /// Flag to indicate if the arguemnt should be listed on a new help line or just appended to the currently build help list.
        /// </summary>
        internal virtual bool UseFullLine { get { return false; } }

        /// <summary>
        /// Flag to indicate if a new newline should be appended to the help string.
        /// </summary>
        internal virtual bool AppendNewlineAfterHelpText { get { return true; } }

        /// <summary>
        /// Method to retrieve the help string.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        internal virtual string GetHelpText()
        {
            // Base help text is returned unchanged; collection arguments append a note about
            // repetition.
            return HelpText;
        }

        /// <summary>
        /// Retrieve the default value
        /// </summary>
        /// <returns>string representing the default value.  MAY BE NULL</returns>
        internal virtual string GetHelpDefaultValue()
        {
            // Null means no default is shown in help; subclasses return text only when a default
            // exists.
            return null;
        }
    }
}
