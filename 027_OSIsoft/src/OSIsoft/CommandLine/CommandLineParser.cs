using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace OSIsoft.CommandLine
{
    /// <summary>
    /// Represents a command line parser.
    /// </summary>
    /// <remarks>
    /// The command line parser supports these basic formats:
    /// <list type="bullet">
    ///     <item>
    ///         <description>
    ///             Name and Value combined with a separator
    ///             <code>
    ///                 Usage: -name:value
    ///                 Usage: /name:value
    ///             </code>
    ///         </description>
    ///     </item>
    ///     <item>
    ///         <description>
    ///             Boolean Name
    ///             <code>
    ///                 Usage: -name[:+|-]
    ///                 Usage: /name[:+|-]
    ///                 Usage: -name-
    ///             </code>
    ///         </description>
    ///     </item>
    ///     <item>
    ///         <description>
    ///             Response file
    ///             <code>Usage: @(responsefile): Response file to read, in UTF8 format.</code>
    ///         </description>
    ///     </item>
    ///     <item>
    ///         <description>
    ///             Name only
    ///             <code>
    ///                 Usage: -name
    ///                 Usage: /name
    ///             </code>
    ///         </description>
    ///     </item>
    /// </list>
    /// The command line parser supports four data types, string, enum , boolean and list of data types.
    /// It is also possible to create new data types by sub-classing CommandLineArgument.
    /// <para />
    /// The separator is ':'.
    /// <para />
    /// Names can be denoted with a single dash '-' or with a single forward slash '/'.
    /// <para />
    /// Boolean arguments can be explicitly set to false by suffixing the argument name with the '-' character.
    /// <para />
    /// Boolean, string and enum arguments can be set in a response file(see example  of Response files).
    /// <para />
    /// The default value of a boolean argument is "False".
    /// <para />
    /// The default value of a string or enum argument is null.
    /// (Use the DefaultValueAttribute to change the default value).
    /// <para />
    /// Arguments which returns a list of values ( list types of data types e.g. List of string, List of booleans, List of enum)
    /// can be set multiple times. Boolean and enum arguments can appear with or without name
    /// specified (see example of list arguments).
    /// The list can automatically be loaded from a file by setting the ImportFilePattern value.
    /// <para />
    /// Help is automatically generated based on the parsed command line arguments.
    /// <para />
    /// Unless disabled, options get the first letter of their name as short name.
    /// Alias of Option "OpenFilename" is "O" (i.e. single letter).
    /// </remarks>
    internal sealed class CommandLineParser : IEnumerable<CommandLineArgument>
    {
        #region Private Members

        /// <summary>
        /// Short name dictionary
        /// </summary>
        private Dictionary<string, CommandLineArgument> _shortNameDict =
            new Dictionary<string, CommandLineArgument>(
                StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Long name dictionary
        /// </summary>
        private Dictionary<string, CommandLineArgument> _longNameDict =
            new Dictionary<string, CommandLineArgument>(
                StringComparer.OrdinalIgnoreCase);

        private struct ArgumentHelpString
        {
            public string Syntax { get; set; }
            public string HelpText { get; set; }
        }

        private CommandLineArgument _defaultCmdLineArg;
        private static bool? _isRedirected;

        private string DefaultTitle { get; set; }
        private string Description { get; set; }
        private string Footer { get; set; }
        private int ScreenWidth { get; set; }

        /// <summary>
        /// Only public instance fields that are neither readonly nor const are scanned. Fields
        /// holding null or a non-argument value are skipped. Registration follows the order in
        /// which reflection returns the fields, which also decides who gets a generated short name
        /// first.
        /// </summary>
        private CommandLineParser(object appArgs) // no public construstor
        {
            // Enumerate all fields of the args class and register each command line argument.

            if (appArgs == null)
            {
                throw new ArgumentNullException("appArgs");
            }

            foreach (FieldInfo aField in appArgs.GetType().GetFields())
            {
                if (!aField.IsStatic
                    && !aField.IsInitOnly
                    && !aField.IsLiteral)
                {
                    // get argument from field
                    CommandLineArgument arg =
                        aField.GetValue(appArgs) as CommandLineArgument;

                    // valid argument
                    if (arg != null)
                    {
                        Add(arg);
                    }
                }
            }

            // set screen width (!!! this needs to be after constructor initialization)
            ScreenWidth = GetConsoleWindowWidth();
        }

        /// <summary>
        /// Long names must be non-empty and unique, ignoring case. A duplicate long name or an
        /// explicit duplicate short name throws ArgumentException. A generated short name is simply
        /// left unset when its letter is already taken.
        /// </summary>
        private void Add(CommandLineArgument item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            if (string.IsNullOrEmpty(item.LongName))
            {
                throw new ArgumentNullException("LongName");
            }

            if (_longNameDict.ContainsKey(item.LongName))
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.CurrentCulture,
                                  "Argument '{0}' has already been defined.",
                                  item.LongName));
            }

            _longNameDict.Add(item.LongName, item);

            // generate short name if not set
            //
            if (!item.NoShortName
                && !item.HasShortName
                && !item.IsDefault)
            {
                // The generated short name is the first letter of the long name. For example,
                // "OpenFilename" becomes "O" if no earlier argument already holds "O" or "o".
                var shortName = item.LongName.Substring(0, 1);
                if ( !_shortNameDict.ContainsKey(shortName) )
                {
                    item.ShortName = shortName;
                }
            }

            // add short name
            //
            if (item.HasShortName)
            {
                if (_shortNameDict.ContainsKey(item.ShortName))
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture,
                                      "Argument short name '{0}' has already been defined.",
                                      item.ShortName));
                }

                _shortNameDict.Add(item.ShortName, item);
            }
        }

        /// <summary>
        /// Retrieves the default argument (the nameless argument)
        /// </summary>
        public CommandLineArgument GetDefault
        {
            get
            {
                // The default argument is found lazily and cached. More than one argument flagged
                // as default throws when it is first read, which happens during parsing and is
                // reported by Parse's catch.
                if ( _defaultCmdLineArg == null )
                {
                    foreach (CommandLineArgument arg in _longNameDict.Values)
                    {
                        if (arg.IsDefault)
                        {
                            if (_defaultCmdLineArg != null)
                            {
                                throw new ArgumentException(
                                    string.Format(CultureInfo.CurrentCulture,
                                                  "Argument '{0}' and '{1}' are both defined as default arguments.",
                                                  _defaultCmdLineArg.LongName, arg.LongName));
                            }

                            _defaultCmdLineArg = arg;
                        }
                    }
                }

                return _defaultCmdLineArg;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Retrieves the argument with specified name
        /// </summary>
        /// <param name="argName">Name of the argument</param>
        public CommandLineArgument this[string argName]
        {
            get
            {
                CommandLineArgument argument;
                if (!_shortNameDict.TryGetValue(argName, out argument))
                {
                    _longNameDict.TryGetValue(argName, out argument);
                }

                // Group arguments are kept in the tables for validation and enumeration, but they
                // cannot be set by name from the command line.
                if (argument is GroupArgument)
                {
                    argument = null;
                }

                return argument;
            }
        }

        /// <summary>
        /// Default character count for a wrapped line, 80 chars
        /// </summary>
        private const int DefaultScreenWidth = 80;

        /// <summary>
        /// Default block indent count, 4 chars
        /// </summary>
        public const int DefaultBlockIndent = 4;

        /// <summary>
        /// Minimum characters for a syntax description column, 5 chars
        /// </summary>
        private const int MinCharsForSyntax = 5;

        /// <summary>
        /// Characters used before the help text after an argument syntax description, 2 chars
        /// </summary>
        private const int SpacesBeforeHelpText = 2;

        /// <summary>
        /// Minimum characters displayed for a help text description, 35 chars
        /// </summary>
        private const int MinCharsForHelpText = 35;

        /// <summary>
        /// Minimum screen width that can be displayed, 40 chars
        /// </summary>
        private const int MinScreenWidth = 40;

        /// <summary>
        /// Gets or sets whether output is word wrapped (switching off word wrapping by setting WordWrapEnabled to false makes the console window width int.MaxValue)
        /// </summary>
        public static bool WordWrapEnabled
        {
            get { return _wordWrapEnabled; }
            set { _wordWrapEnabled = value; }
        }
        private static bool _wordWrapEnabled = true;

        /// <summary>
        /// Displays an error message this exception (including any inner exceptions)and returns the message to the caller.
        /// Use this function to simplify your error processing.
        /// </summary>
        /// <param name="ex">Exception which should be displayed</param>
        /// <returns>The exception message (this is useful for logging the message or adding it to a dialog box)</returns>
        public static string DisplayError(Exception ex)
        {
            // Inner exception messages are appended from outermost to innermost, each on its own
            // line prefixed with ">> ".
            string errString = ex.Message;

            while (ex.InnerException != null)
            {
                errString = errString + "\n>> " + ex.InnerException.Message;
                ex = ex.InnerException;
            }

            CommandLineParser.WriteLine(ConsoleColor.Red, errString);

            return errString;
        }

        /// <summary>
        /// Print the version of the application based on the assembly information.
        /// </summary>
        /// <param name="defaultTitle">Title to be used if the application does not have an AssemblyTitle attribute</param>
        public static void PrintVersion(string defaultTitle)
        {
            // print my assembly version
            PrintVersion(defaultTitle, string.Empty);
        }

        /// <summary>
        /// Print the version of the application based on the assembly information.
        /// </summary>
        /// <param name="defaultTitle">Title to be used if the application does not have an AssemblyTitle attribute</param>
        /// <param name="description">Description which will be display as part of the program title (default is empty string)</param>
        public static void PrintVersion(string defaultTitle, string description)
        {
            // print my assembly version
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            AssemblyName myName = myAssembly.GetName();

            string productTitle = string.Empty;

            // retrieve the assembly title if it exists
            System.Reflection.AssemblyTitleAttribute title =
                Attribute.GetCustomAttribute(myAssembly, typeof(System.Reflection.AssemblyTitleAttribute))
                as System.Reflection.AssemblyTitleAttribute;

            if (title != null)
            {
                productTitle = title.Title;
            }
            else
            {
                // use the default title
                productTitle = defaultTitle;
            }

            // retrieve product version if it exists
            string productVersion = string.Empty;
            AssemblyProductVersionAttribute productVersionAtt =
                 Attribute.GetCustomAttribute(myAssembly, typeof(AssemblyProductVersionAttribute)) as AssemblyProductVersionAttribute;

            if (productVersionAtt != null)
            {
                productVersion = productVersionAtt.ProductVersion;
            }

            // now for the most specific version, in order:
            // - file version (using assembly information)
            // - assembly version
            string myFullVersion = myName.Version.ToString();
            System.Reflection.AssemblyFileVersionAttribute fileVersion =
                Attribute.GetCustomAttribute(myAssembly, typeof(System.Reflection.AssemblyFileVersionAttribute)) as
                System.Reflection.AssemblyFileVersionAttribute;

            if (fileVersion != null)
            {
                myFullVersion = fileVersion.Version;
            }

            string configuration = string.Empty;
            System.Reflection.AssemblyConfigurationAttribute configAtt =
                 Attribute.GetCustomAttribute(myAssembly, typeof(System.Reflection.AssemblyConfigurationAttribute)) as System.Reflection.AssemblyConfigurationAttribute;

            if (configAtt != null)
            {
                configuration = configAtt.Configuration;
            }

            // get a copy right messages if it exists
            string copyRight = string.Empty;

            System.Reflection.AssemblyCopyrightAttribute copyrightAtt =
                 Attribute.GetCustomAttribute(myAssembly, typeof(System.Reflection.AssemblyCopyrightAttribute))
                 as System.Reflection.AssemblyCopyrightAttribute;

            if (copyrightAtt != null)
            {
                copyRight = copyrightAtt.Copyright;
            }

            bool needSpace = false;
            StringBuilder sb = new StringBuilder();

            // title
            if (!string.IsNullOrEmpty(productTitle))
            {
                sb.Append(productTitle);
                sb.Append(' ');
            }

            // product version
            if (!string.IsNullOrEmpty(productVersion))
            {
                sb.Append(productVersion);
                sb.Append(' ');
            }

            if (sb.Length > 0)
            {
                needSpace = true;
                sb.Append('(');
            }

            sb.Append(myFullVersion);

            if (!string.IsNullOrEmpty(configuration))
            {
                sb.Append(' ');
                sb.Append(configuration);
            }

            if (needSpace)
            {
                sb.Append(')');
            }

            // Copyright
            if (!string.IsNullOrEmpty(copyRight))
            {
                sb.AppendLine();
                sb.Append(copyRight);
            }

            Console.WriteLine(sb.ToString());
            Console.WriteLine();

            // print description
            if (!string.IsNullOrEmpty(description))
            {
                WriteLine(description, DefaultBlockIndent, DefaultBlockIndent);
                Console.WriteLine();
            }
        }

        /// <summary>
        /// Writes the line to the console
        /// </summary>
        /// <param name="line">
        /// The line.
        /// </param>
        public static void WriteLine(string line)
        {
            WriteLine(line, 0, DefaultBlockIndent);
        }

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="color">
        /// The color.
        /// </param>
        /// <param name="line">
        /// The line.
        /// </param>
        public static void WriteLine(ConsoleColor color, string line)
        {
            WriteLine(color, line, 0, DefaultBlockIndent);
        }

        /// <summary>
        /// Writes the line with indentation.
        /// </summary>
        /// <param name="line">
        /// The line.
        /// </param>
        /// <param name="firstIndent">
        /// The first indent.
        /// </param>
        /// <param name="blockIndent">
        /// The block indent.
        /// </param>
        public static void WriteLine(string line, int firstIndent, int blockIndent)
        {
            WriteLine(Console.ForegroundColor, line, firstIndent, blockIndent);
        }

        /// <summary>
        /// Writes the line with indentation.
        /// </summary>
        /// <param name="color">
        /// The color.
        /// </param>
        /// <param name="line">
        /// The line.
        /// </param>
        /// <param name="firstIndent">
        /// The first indent.
        /// </param>
        /// <param name="blockIndent">
        /// The block indent.
        /// </param>
        public static void WriteLine(ConsoleColor color, string line, int firstIndent, int blockIndent)
        {
            // Null and empty lines both produce a bare newline, which is how WriteLine(null)
            // prints a blank separator line.
            if (string.IsNullOrEmpty(line))
            {
                Console.WriteLine();
                return;
            }

            StringBuilder sbFinal = new StringBuilder();

            // 1 space reserved for padding
            int screenWidth = GetConsoleWindowWidth() - 1;
            // If the console is narrower than the block indent, the per-line width would go to
            // zero or below. In that case the width falls back to 80 columns.
            if (screenWidth <= blockIndent)
            {
                screenWidth = DefaultScreenWidth;
            }

            int position = 0;
            int lineLength;
            while (position < line.Length)
            {
                int width = screenWidth;

                if (position != 0)
                {
                    // add next line
                    sbFinal.AppendLine();

                    // add a space filler
                    sbFinal.Append(' ', blockIndent);

                    // adjust line length to indent
                    width -= blockIndent;
                }
                else if (firstIndent != 0)
                {
                    // add a space filler
                    sbFinal.Append(' ', firstIndent);

                    // adjust line length to indent
                    width -= firstIndent;
                }

                // get line length		
                lineLength = line.Length - position;

                // handle newlines in string
                int carriageReturnPos = line.IndexOf('\r', position, lineLength);
                int linefeedPos = line.IndexOf('\n', position, lineLength);

                // lets take whicheer one comes first
                int eolPos = (carriageReturnPos > 0) && (carriageReturnPos < linefeedPos) ? carriageReturnPos : linefeedPos;

                // When the end-of-line search fails, eolPos is -1, so this test also keeps the
                // whole remainder as the candidate line.
                if (eolPos >= position)
                {
                    lineLength = eolPos - position;
                }

                // trim line
                if (lineLength > width)
                {
                    // try to break on a space - else use max line length
                    int lineBreak = line.LastIndexOf(' ', position + width, width);

                    // LastIndexOf scans backwards for width characters, starting at position +
                    // width. A space exactly at that index still counts, so a segment of width + 1
                    // characters can break at its last character. If no space lies after position,
                    // the line is cut hard at width characters.
                    if (lineBreak > position)
                    {
                        // adjust linelenght to break position
                        lineLength = lineBreak - position;
                    }
                }

                // Append actual string
                sbFinal.Append(line, position, lineLength);

                // if we don't add anything we are in an infinite loop!
                if (lineLength == 0)
                {
                    // A zero length comes from an end-of-line character at the current position.
                    // Forcing a length of 1 steps over that character so the loop always advances.
                    lineLength = 1;
                }

                // adjust pos
                position = position + lineLength;

                // set new position to first non-whitespace character
                for (; position < line.Length && char.IsWhiteSpace(line, position); position++)
                {
                    if (line[position] == '\n')
                    {
                        // new line character skip and exit
                        position++;
                        break;
                    }
                }
            }

            // write string out as one actual string
            ConsoleColor prevColor = Console.ForegroundColor;
            Console.ForegroundColor = color;
            Console.WriteLine(sbFinal.ToString());
            Console.ForegroundColor = prevColor;
        }

        /// <summary>
        /// Parses the specified command line
        /// </summary>
        /// <param name="defaultTitle">Title to revert to, if the application does not have an AssemblyTitle attribute</param>
        /// <param name="args">args[] from the main application</param>
        /// <param name="appArgs">set of command line arguments this application supports</param>
        /// <returns>True if the command line args could be parsed correctly</returns>
        public static bool Parse(string defaultTitle, string[] args, object appArgs)
        {
            return new CommandLineParser(appArgs)
                {
                    DefaultTitle = defaultTitle
                }.Parse(args);
        }

        /// <summary>
        /// Parses the specified command line
        /// </summary>
        /// <param name="defaultTitle">Title to revert to, if the application does not have an AssemblyTitle attribute</param>
        /// <param name="description">Description which will be display as part of the program title (default is empty string)</param>
        /// <param name="args">args[] from the main application</param>
        /// <param name="appArgs">set of command line arguments this application supports</param>
        /// <returns>True if the command line args could be parsed correctly</returns>
        public static bool Parse(string defaultTitle, string description, string[] args, object appArgs)
        {
            return new CommandLineParser(appArgs)
                {
                    DefaultTitle = defaultTitle,
                    Description = description
                }.Parse(args);
        }

        /// <summary>
        /// Parses the specified command line
        /// </summary>
        /// <param name="defaultTitle">Title to revert to, if the application does not have an AssemblyTitle attribute</param>
        /// <param name="description">Description which will be display as part of the program title (default is empty string)</param>
        /// <param name="footer">Usage instructions to display at the bottom of help (default is empty string)</param>
        /// <param name="args">args[] from the main application</param>
        /// <param name="appArgs">set of command line arguments this application supports</param>
        /// <returns>True if the command line args could be parsed correctly</returns>
        public static bool Parse(
            string defaultTitle,
            string description,
            string footer,
            string[] args,
            object appArgs)
        {
            return new CommandLineParser(appArgs)
                {
                    DefaultTitle = defaultTitle,
                    Description = description,
                    Footer = footer
                }.Parse(args);
        }

        /// <summary>
        /// Parses the specified command line
        /// </summary>
        /// <param name="defaultTitle">Title to revert to, if the application does not have an AssemblyTitle attribute</param>
        /// <param name="args">args[] from the main application</param>
        /// <param name="appArgs">set of command line arguments this application supports</param>
        /// <param name="screenWidth">screen width to view be help output - the default is 80, but you can use Console.WindowWidth to specify a dynamic screen width</param>
        /// <returns>True if the command line args could be parsed correctly</returns>
        public static bool Parse(string defaultTitle, string[] args, object appArgs, int screenWidth)
        {
            return new CommandLineParser(appArgs)
                {
                    DefaultTitle = defaultTitle,
                    ScreenWidth = screenWidth
                }.Parse(args);
        }

        /// <summary>
        /// Parses the specified command line
        /// </summary>
        /// <param name="defaultTitle">Title to revert to, if the application does not have an AssemblyTitle attribute</param>
        /// <param name="description">Description which will be display as part of the program title (default is empty string)</param>
        /// <param name="args">args[] from the main application</param>
        /// <param name="appArgs">set of command line arguments this application supports</param>
        /// <param name="screenWidth">screen width to view be help output - the default is 80, but you can use Console.WindowWidth to specify a dynamic screen width</param>
        /// <returns>True if the command line args could be parsed correctly</returns>
        public static bool Parse(string defaultTitle, string description, string[] args, object appArgs, int screenWidth)
        {
            return new CommandLineParser(appArgs)
                {
                    DefaultTitle = defaultTitle,
                    Description = description,
                    ScreenWidth = screenWidth
                }.Parse(args);
        }

        /// <summary>
        /// Parses the specified command line
        /// </summary>
        /// <param name="defaultTitle">Title to revert to, if the application does not have an AssemblyTitle attribute</param>
        /// <param name="description">Description which will be display as part of the program title (default is empty string)</param>
        /// <param name="footer">Usage instructions to display at the bottom of help (default is empty string)</param>
        /// <param name="args">args[] from the main application</param>
        /// <param name="appArgs">set of command line arguments this application supports</param>
        /// <param name="screenWidth">screen width to view be help output - the default is 80, but you can use Console.WindowWidth to specify a dynamic screen width</param>
        /// <returns>True if the command line args could be parsed correctly</returns>
        public static bool Parse(
             string defaultTitle,
             string description,
             string footer,
             string[] args,
             object appArgs,
             int screenWidth)
        {
            return new CommandLineParser(appArgs)
                {
                    DefaultTitle = defaultTitle,
                    Description = description,
                    Footer = footer,
                    ScreenWidth = screenWidth
                }.Parse(args);
        }

        /// <summary>
        /// This returns false when help was shown or an error occurred. Callers should exit without
        /// using the argument values in that case.
        /// </summary>
        private bool Parse(string[] args, bool validate = true)
        {
            try
            {
                // parse each argument
                foreach (string argument in args)
                {
                    // arguments start with a "/" or with a "-" (not case-sensitive)
                    //
                    if (argument.StartsWith("-", StringComparison.OrdinalIgnoreCase)
                        || argument.StartsWith("/", StringComparison.OrdinalIgnoreCase))
                    {
                        string commandArg = argument.Substring(1);
                        // The split happens only at the first ':', so a value such as a drive path
                        // "C:\dir" keeps its own colons.
                        string[] fields = commandArg.Split(new char[] { ':' }, 2);

                        string argName = fields[0];
                        string argValue = fields.Length > 1 ? fields[1] : null;

                        // check for explicit boolean
                        if (argName.EndsWith("-", StringComparison.OrdinalIgnoreCase))
                        {
                            argName = argName.Remove(argName.Length - 1);
                            argValue = "False";
                        }

                        // "??" has to be tested before "?". Otherwise the hidden-argument help
                        // could never be reached.
                        if (string.Equals(argName, "??", StringComparison.OrdinalIgnoreCase))
                        {
                            DisplayHelp(true); // show hidden
                            return false;
                        }

                        // check for help
                        if (string.Equals(argName, "?", StringComparison.OrdinalIgnoreCase)
                            || string.Equals(argName, "HELP", StringComparison.OrdinalIgnoreCase))
                        {
                            DisplayHelp();
                            return false;
                        }

                        // check for a value for this argument
                        CommandLineArgument match = this[argName];
                        if (match == null)
                        {
                            // no argument with this short or long name
                            WriteLine(ConsoleColor.Red, string.Format(CultureInfo.CurrentCulture,
                                          "Unrecognized command line argument '{0}'.",
                                          argName));
                            DisplayHelp();
                            return false;
                        }

                        // Set the value
                        //
                        match.SetValue(argValue);
                    }
                    else if (argument.StartsWith("@", StringComparison.OrdinalIgnoreCase))
                    {
                        // Read each argument from the file and add them
                        if (!Parse(ReadResponseFile(argument.Substring(1)), false)) 
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // find default argument(s)
                        //
                        CommandLineArgument defaultArgument = GetDefault;
                        if (defaultArgument != null)
                        {
                            // set argument value
                            defaultArgument.SetValue(argument);
                        }
                        else
                        {
                            // did not match any argument
                            WriteLine(ConsoleColor.Red, string.Format(CultureInfo.CurrentCulture,
                                          "Unrecognized command line argument '{0}'.",
                                          argument));

                            DisplayHelp(); // default is false which means help will NOT display hidden arguments
                            return false;
                        }
                    }
                }

                // Check for mandatory arguments
                if (validate)
                {
                    // see if there are any argument overrides which disable required arguments
                    bool overrideRequiredArgs = false;
                    // A set override argument disables the required checks for all arguments. A
                    // boolean override counts only when its value is true, so "-name-" does not
                    // suppress the checks.
                    foreach (CommandLineArgument arg in this)
                    {
                        if ( arg.OverrideRequiredArgs && arg.HasValue )
                        {
                            BooleanArgument booleanArgument = arg as BooleanArgument;
                            if ( (null == booleanArgument) || booleanArgument.Value )
                            {
                                overrideRequiredArgs = true;
                                break;
                            }
                        }
                    }
                    foreach (CommandLineArgument arg in this)
                    {
                        // ask argument to validate to verify that all args (including args belonging to groups) are valid
                        //
                        arg.Validate( overrideRequiredArgs );
                    }
                }
            }
            catch (Exception e)
            {
                CommandLineParser.WriteLine(ConsoleColor.Red, e.Message);
                Console.WriteLine();

                // Display help when invalid argument parsed or all mandatory arguments are not specified
                //
                DisplayHelp();

                return false;
            }

            return true;
        }

        private static string[] ReadResponseFile(string fileName)
        {
            List<string> responseFileArgs = new List<string>();

            using (StreamReader stream = new StreamReader(fileName))
            {
                while (!stream.EndOfStream)
                {
                    // Each trimmed, non-empty line is one whole argument, so spaces inside a line
                    // are kept and need no quoting. Lines starting with '#' after trimming are
                    // comments. StreamReader detects a byte-order mark and otherwise reads UTF-8.
                    string line = stream.ReadLine().Trim();
                    if (!string.IsNullOrEmpty(line) && line[0] != '#')
                    {
                        // each non-comment line is one argument
                        responseFileArgs.Add(line);
                    }
                }
            }

            return responseFileArgs.ToArray();
        }

        /// <summary>
        /// All failures while printing help are swallowed, so an error message already written
        /// above stays on screen.
        /// </summary>
        private void DisplayHelp(bool showHidden = false)
        {
            // guard against anything failing here and hiding any error we want to show
            try
            {
                // The header's line count seeds the pager's counter, so the first page accounts
                // for the version text already printed.
                int lines = Console.CursorTop;

                // print header
                PrintVersion(DefaultTitle, Description);
                lines = Console.CursorTop - lines;

                #region format help and store in helpTable
                int firstColumnBufferSize = 0;
                List<ArgumentHelpString> linesList = new List<ArgumentHelpString>();

                foreach (CommandLineArgument arg in _longNameDict.Values)
                {
                    if (showHidden || !arg.IsHidden)
                    {
                        ArgumentHelpString argHelpString;
                        argHelpString = new ArgumentHelpString();

                        if (arg.IsDefault)
                        {
                            // default arguments are not named
                            argHelpString.Syntax = string.Format(
                                CultureInfo.CurrentCulture, "<{0}>", arg.LongName);
                        }
                        else
                        {
                            argHelpString.Syntax = arg.GetHelpSyntax();
                        }

                        if (argHelpString.Syntax.Length > firstColumnBufferSize)
                        {
                            firstColumnBufferSize = argHelpString.Syntax.Length;
                        }

                        StringBuilder helpBuffer = new StringBuilder(arg.GetHelpText());
                        if (!string.IsNullOrEmpty(arg.GetHelpDefaultValue()))
                        {
                            helpBuffer.AppendFormat(" Default value:'{0}'", arg.GetHelpDefaultValue());
                        }

                        if (arg.HasShortName)
                        {
                            helpBuffer.AppendFormat(" (short form /{0})", arg.ShortName);
                        }

                        argHelpString.HelpText = helpBuffer.ToString();
                        linesList.Add(argHelpString);
                    }
                }
                #endregion

                {
                    ArgumentHelpString argHelpString;
                    argHelpString = new ArgumentHelpString();

                    argHelpString.Syntax = @"/?, /help";

                    if (argHelpString.Syntax.Length > firstColumnBufferSize)
                    {
                        firstColumnBufferSize = argHelpString.Syntax.Length;
                    }

                    argHelpString.HelpText = @"Print this help message.";
                    linesList.Add(argHelpString);

                    {
                        ArgumentHelpString argHelpString2;
                        argHelpString2 = new ArgumentHelpString();

                        argHelpString2.Syntax = @"@<file>";

                        if (argHelpString2.Syntax.Length > firstColumnBufferSize)
                        {
                            firstColumnBufferSize = argHelpString2.Syntax.Length;
                        }

                        argHelpString2.HelpText = @"Use the specified file to provide additional input arguments. The file should contain one argument per line. Comment lines start with the '#' character.";
                        linesList.Add(argHelpString2);

                        // determine screen width
                        int screenWidth = WordWrapEnabled ? (ScreenWidth == 0 ? DefaultScreenWidth : ScreenWidth) : int.MaxValue;
                        // prevent width less than 40 cols
                        if (screenWidth < MinScreenWidth)
                        {
                            screenWidth = MinScreenWidth;
                        }

                        // calculate the size of the syntax and help text columns displayed
                        //
                        int firstColumnWidth = firstColumnBufferSize + SpacesBeforeHelpText;
                        // The syntax column needs room for at least 35 characters of help text
                        // beside it. If it doesn't fit, the column shrinks to 5 and longer syntax
                        // strings move onto a line of their own. Example: width 80 with
                        // 50-character syntax gives 52 + 35 > 80, so the column is cut to 5.
                        if (screenWidth < firstColumnWidth + MinCharsForHelpText)
                        {
                            // I screen width is insufficient, print it on a new line and ignore firstColumnBufferSize when printing
                            firstColumnWidth = MinCharsForSyntax;
                        }

                        // One column is kept free so that text never fills the last console
                        // column.
                        int helpTextWidth = screenWidth - firstColumnWidth - 1;

                        StringBuilder helpTextBuilder = new StringBuilder();

                        foreach (ArgumentHelpString helpStringObject in linesList)
                        {
                            int charCount;

                            // display first column - syntax help
                            charCount = helpStringObject.Syntax.Length;
                            helpTextBuilder.Append(helpStringObject.Syntax);

                            if (helpStringObject.Syntax.Contains(Environment.NewLine))
                            {
                                lines++; // too many NewLines for screen
                            }

                            // Syntax that fills the first column ends its line, and the help text
                            // starts on the next line at the column offset.
                            if (charCount >= firstColumnWidth)
                            {
                                // not enough space in first column, add a new line
                                if (!DisplayHelpAppendLine(helpTextBuilder, ref lines)) {
                                    return;
                                }

                                charCount = 0;
                            }

                            // loop for one or more lines of help text
                            foreach (string helpText in helpStringObject.HelpText.Split('\n'))
                            {
                                if (string.IsNullOrEmpty(helpText))
                                {
                                    if (!DisplayHelpAppendLine(helpTextBuilder, ref lines)) {
                                        return;
                                    }
                                    continue;
                                }

                                int pos = 0;
                                while (pos < helpText.Length)
                                {
                                    // On the first help line, charCount holds the syntax length,
                                    // so only the remaining padding is added. On continuation
                                    // lines charCount is 0, so the full column width is added.
                                    helpTextBuilder.Append(' ', firstColumnWidth - charCount);
                                    charCount = firstColumnWidth;

                                    int helpLength = helpText.Length - pos;
                                    // The break rule is the same as in WriteLine: the last space
                                    // within reach is used, otherwise the text is cut hard at
                                    // helpTextWidth.
                                    if (helpLength > helpTextWidth)
                                    {
                                        // adjust help text length to screen size
                                        // try to break on a space - else use max line length
                                        //
                                        int lineBreak = helpText.LastIndexOf(' ', pos + helpTextWidth, helpTextWidth);

                                        if (lineBreak > pos)
                                        {
                                            // adjust linelenght to break position
                                            helpLength = lineBreak - pos;
                                        }
                                    }

                                    helpTextBuilder.Append(helpText, pos, helpLength);

                                    if (!DisplayHelpAppendLine(helpTextBuilder, ref lines)) {
                                        return;
                                    }
                                    charCount = 0;

                                    pos = pos + helpLength;

                                    // set new position to first non-whitespace character
                                    for (; pos < helpText.Length && helpText[pos] == ' '; pos++)
                                    {
                                    }
                                }
                            }
                        }

                        Console.WriteLine(helpTextBuilder.ToString());

                        if (!string.IsNullOrEmpty(Footer))
                        {
                            WriteLine(null);
                            WriteLine(Footer, DefaultBlockIndent, DefaultBlockIndent);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns false when the user presses ESC at a page prompt, which stops the help output.
        /// With redirected output, no paging ever happens.
        /// </summary>
        private static bool DisplayHelpAppendLine(StringBuilder msg, ref int lineCount)
        {
            lineCount++;
            msg.AppendLine();

            // Three rows are held back for the prompt and the line that scrolls. The buffered text
            // is flushed at each page break so only the remainder is written at the end.
            if (!IsConsoleRedirected() && lineCount >= Console.WindowHeight - 3)
            {
                Console.WriteLine(msg.ToString());
                Console.Write("(press any key to continue, ESC to exit)");
                ConsoleKeyInfo key = Console.ReadKey(false);
                Console.CursorLeft = 0;
                // The prompt is overwritten with spaces, one extra for the echoed key, so the next
                // page starts on a clean line.
                Console.Write(new string(' ', "(press any key to continue, ESC to exit)".Length + 1));
                Console.CursorLeft = 0;
                msg.Length = 0;
                lineCount = 0;
                return key.Key != ConsoleKey.Escape;
            }

            return true;
        }

        /// <summary>
        /// Checks if output has been redirected to a file.
        /// </summary>
        /// <returns> True if console output is redirect </returns>
        private static bool IsConsoleRedirected()
        {
            // A redirected console throws on CursorVisible. The first result is cached for the
            // lifetime of the process.
            if (!_isRedirected.HasValue)
            {
                try
                {
                    var temp = Console.CursorVisible;
                    _isRedirected = false;
                }
                catch // IOException/InvalidOperationException - there is no public option to check
                {
                    _isRedirected = true;
                }
            }

            return _isRedirected.GetValueOrDefault(true);
        }

        private static int GetConsoleWindowWidth()
        {
            try
            {
                if (!WordWrapEnabled)
                {
                    return int.MaxValue;
                }

                // Console.WindowWidth throws when there is no console window. The 80-column
                // default is used in that case.
                return Console.WindowWidth;
            }
            catch
            {
                return DefaultScreenWidth;
            }
        }
        #endregion

        #region IEnumerable<CommandLineArgument> Members

        /// <summary>
        /// Retuns the enumerator
        /// </summary>
        /// <returns>IEnumerator</returns>
        public IEnumerator<CommandLineArgument> GetEnumerator()
        {
            // Enumeration covers every registered argument once, since each one has exactly one
            // long-name entry, including hidden and default arguments.
            foreach (CommandLineArgument item in _longNameDict.Values)
            {
                yield return item;
            }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Retuns the enumerator
        /// </summary>
        /// <returns>The enumerator</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _longNameDict.Values.GetEnumerator();
        }

        #endregion
    }
}
