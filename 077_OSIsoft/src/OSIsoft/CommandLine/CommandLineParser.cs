using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using OSIsoft.AF.Time;

namespace OSIsoft.CommandLine
{
    #region class CommandLineParser
    // This is the class that you will use to parse command lines.
    // This class can be used as is.
    /// <summary>
    /// Similar to the string[] {arg1, arg2, arg3}
    /// </summary>
    internal sealed class CommandLineParser : IEnumerable<CommandLineArgument>
    {
        #region Private Fields
        // Fields
        CommandLineArgument _defaultCmdLineArg;
        /// <summary>
        /// Both name tables ignore case, so "/Out" and "/out" find the same argument, and names
        /// that differ only in case clash.
        /// </summary>
        Dictionary<string, CommandLineArgument> _shortNameDict = new Dictionary<string, CommandLineArgument>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, CommandLineArgument> _longNameDict = new Dictionary<string, CommandLineArgument>(StringComparer.OrdinalIgnoreCase);
        #endregion Private Fields

        #region Constructor

        // Constructor
        /// <summary>
        /// Creates the command line parser for the specified object that implements the application's arguments.
        /// </summary>
        /// <param name="appArgs">The object instance the defines the application's CommandLineArguments using
        /// the <see cref="OSIsoft.CommandLine.CommandLineArgument"/>'s <see cref="System.Reflection.FieldInfo"/>s.</param>
        private CommandLineParser(object appArgs)
        {
            if (appArgs == null)
            {
                throw new ArgumentNullException("appArgs");
            }

            // Only public instance fields that are not readonly or const and hold a
            // CommandLineArgument are registered; properties and null fields are ignored.
            FieldInfo[] fieldInfos = appArgs.GetType().GetFields();
            foreach (FieldInfo fi in fieldInfos)
            {
                if (!fi.IsStatic && !fi.IsInitOnly && !fi.IsLiteral)
                {
                    CommandLineArgument arg = fi.GetValue(appArgs) as CommandLineArgument;
                    if (arg != null)
                    {
                        Add(arg);
                    }
                }
            }
            // The width is read here; the overloads that take a width overwrite it after
            // construction.
            ScreenWidth = GetConsoleWindowWidth();
        }
        #endregion Constructor

        #region Property Accessors

        private string DefaultTitle { get; set; }

        private string Description { get; set; }

        private string Footer { get; set; }

        private int ScreenWidth { get; set; }

        #endregion Property Accessors

        #region Methods

        #region class-level
        // Methods

        // Class methods

        /// <summary>
        /// Adds a command line argument to the parser and assigns its short name.
        /// </summary>
        /// <param name="item">The command line argument to add.</param>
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
                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                    "Argument '{0}' has already been defined.", item.LongName));
            }
            _longNameDict.Add(item.LongName, item);

            // Auto assign short names based on the first character.
            if (!item.NoShortName && (!item.HasShortName && !item.IsDefault))
            {
                string s = item.LongName.Substring(0, 1);
                if (!_shortNameDict.ContainsKey(s))
                {
                    item.ShortName = s;
                }
            }
            if (item.HasShortName)
            {
                // An explicitly set short name that clashes throws, while an automatic one is
                // simply not assigned.
                if (_shortNameDict.ContainsKey(item.ShortName))
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                        "Argument short name '{0}' has already been defined.", item.ShortName));
                }
                _shortNameDict.Add(item.ShortName, item);
            }
        }
        #endregion class-level

        #region Property Accessors
        // Instance property accessors

        /// <summary>
        /// Gets the command line argument that does not have an argument name. This is the breakdown of a command line: 
        /// command name, /name:value, /name:value, source.  This property returns the source argument only. 
        /// </summary>
        /// <exception cref="System.ArgumentException">Thrown if there are multiple arguments that do not have names. This could occur
        /// if arguments are defined in a sub-class and different instances are assigned to the same command line.</exception>
        public CommandLineArgument GetDefault
        {
            get
            {
                // The search runs once and is cached; a second default found on that first search
                // throws.
                if (_defaultCmdLineArg == null)
                {
                    foreach (CommandLineArgument arg in _longNameDict.Values)
                    {
                        if (arg.IsDefault)
                        {
                            if (_defaultCmdLineArg != null)
                            {
                                throw new ArgumentException(String.Format(CultureInfo.CurrentCulture,
                            "Argument '{0}' and '{1}' are both defined as default arguments.", _defaultCmdLineArg.LongName, arg.LongName));
                            }
                            _defaultCmdLineArg = arg;
                        }
                    }
                }
                return _defaultCmdLineArg;
            }
        }

        /// <summary>
        /// Gets the command line argument for the specified argument name. 
        /// The IEnumerator also provides access to the argument objects.  
        /// </summary>
        public CommandLineArgument this[string argName]
        {
            get
            {
                CommandLineArgument arg;
                // Short names are checked before long names, so a long name equal to another
                // argument's short name cannot be reached by its long form.
                if (!_shortNameDict.TryGetValue(argName, out arg))
                {
                    _longNameDict.TryGetValue(argName, out arg);
                }
                // Group arguments cannot be set from the command line, so they are treated as
                // unknown.
                if (arg is GroupArgument) arg = null;
                return arg;
            }
        }
        #endregion Property Accessors

        #region Static Methods

        /// <summary>
        /// Determines if word-wrap is enabled. Despite its name, this property also consolidates
        /// new lines and tabs in the input.
        /// </summary>
        /// <remarks>
        /// Generally, you wouldn't use this, but you might set it to 'false' for debugging to
        /// avoid any word-wrapping. The default is 'true'.
        /// </remarks>
        public static bool WordWrapEnabled
        {
            get { return _wordWrapEnabled; }
            set { _wordWrapEnabled = value; }
        }
        static bool _wordWrapEnabled = true;

        /// <summary>
        /// Displays an exception and all its nested exceptions.
        /// </summary>
        /// <returns>The full exception message</returns>
        public static string DisplayError(Exception ex)
        {
            string msg = ex.Message;
            // Inner messages go one per line behind ">> ", outermost first.
            while (ex.InnerException != null)
            {
                msg += "\n>> " + ex.InnerException.Message;
                ex = ex.InnerException;
            }
            WriteLine(ConsoleColor.Red, msg);
            return msg;
        }

        /// <summary>
        /// Shorthand for <see cref="PrintVersion(string, string)"/>, passing an empty description.
        /// </summary>
        public static void PrintVersion(string defaultTitle)
        {
            PrintVersion(defaultTitle, string.Empty);
        }

        /// <summary>
        /// Prints the title, copyright information, and the version number of the executing program
        /// using information derived from the compiled EXE or DLL.
        /// </summary>
        /// <param name="description">An optional block of information (formatted with newlines if necessary)
        /// that will be displayed after the version information.</param>
        /// <param name="defaultTitle"> Use this title if the executing program is not assigned
        /// a Title (via the <see cref="System.Reflection.AssemblyTitleAttribute"/>).</param>
        /// <remarks>
        /// The information is drawn from the following sources.
        /// <list type="table">
        /// <listheader><term>Information</term><description>Source</description></listheader>
        /// <item><term>Title</term><description><see cref="System.Reflection.AssemblyTitleAttribute"/></description></item>
        /// <item><term>Version (Product or File)</term><description><see cref="AssemblyProductVersionAttribute"/>,
        /// <see cref="System.Reflection.AssemblyFileVersionAttribute"/></description></item>
        /// <item><term>Version (Assembly, suppressed if File Version is set)</term><description>
        /// <see cref="System.Reflection.AssemblyName.Version"/></description></item>
        /// <item><term>Build Configuration</term><description>
        /// <see cref="System.Reflection.AssemblyConfigurationAttribute"/></description></item>
        /// <item><term>Copyright</term><description>
        /// <see cref="System.Reflection.AssemblyCopyrightAttribute"/></description></item>
        /// </list>
        /// </remarks>
        public static void PrintVersion(string defaultTitle, string description)
        {
            Assembly ab = Assembly.GetExecutingAssembly();
            AssemblyName an = ab.GetName();
            string name = string.Empty;
            AssemblyTitleAttribute attr = Attribute.GetCustomAttribute(ab, typeof(AssemblyTitleAttribute)) as AssemblyTitleAttribute;
            if (attr != null)
            {
                name = attr.Title;
            }
            else // Executing program needs to specify a title.
            {
                name = defaultTitle;
            }
            string productVersion = string.Empty;
            AssemblyProductVersionAttribute prodVerAttr = Attribute.GetCustomAttribute(ab, 
                typeof(AssemblyProductVersionAttribute)) as AssemblyProductVersionAttribute;
            if (prodVerAttr != null)
            {
                productVersion = prodVerAttr.ProductVersion;
            }
            // The file version replaces the assembly version when the file-version attribute is
            // present.
            string version = an.Version.ToString();
            AssemblyFileVersionAttribute fileVerAttr = Attribute.GetCustomAttribute(ab, typeof(AssemblyFileVersionAttribute)) as AssemblyFileVersionAttribute;
            if (fileVerAttr != null)
            {
                version = fileVerAttr.Version;
            }
            string config = string.Empty;
            AssemblyConfigurationAttribute configAttr = Attribute.GetCustomAttribute(ab, typeof(AssemblyConfigurationAttribute)) as AssemblyConfigurationAttribute;
            if (configAttr != null)
            {
                config = configAttr.Configuration;
            }
            string copyright = string.Empty;
            AssemblyCopyrightAttribute copyRightAttr = Attribute.GetCustomAttribute(ab, typeof(AssemblyCopyrightAttribute)) as AssemblyCopyrightAttribute;
            if (copyRightAttr != null)
            {
                copyright = copyRightAttr.Copyright;
            }

            bool verNeedsParens = false;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (!string.IsNullOrEmpty(name))
            {
                sb.Append(name);
                sb.Append(' ');
            }
            if (!string.IsNullOrEmpty(productVersion))
            {
                sb.Append(productVersion);
                sb.Append(' ');
            }
            if (sb.Length > 0)
            {
                verNeedsParens = true;
                sb.Append('(');
            }
            sb.Append(version);
            if (!string.IsNullOrEmpty(config))
            {
                sb.Append(' ');
                sb.Append(config);
            }
            if (verNeedsParens)
            {
                sb.Append(')');
            }
            if (!string.IsNullOrEmpty(copyright))
            {
                sb.AppendLine();
                sb.Append(copyright);
            }
            Console.WriteLine(sb.ToString());
            Console.WriteLine();

            if (!string.IsNullOrEmpty(description))
            {
                WriteLine(description, DefaultBlockIndent, DefaultBlockIndent);
                Console.WriteLine();
            }
        }

        public const int DefaultBlockIndent = 4;
        const int DefaultScreenWidth = 80;
        const int MinCharsForSyntax = 5;
        const int SpacesBeforeHelpText = 2;
        const int MinCharsForHelpText = 35;
        const int MaxStartColumnForHelpText = 20;
        const int MinScreenWidth = 40;
        /// <summary>
        /// Simple call: <see cref="WriteLine(string, int, int)"/>
        /// </summary>
        public static void WriteLine(string line)
        {
            WriteLine(line, 0, CommandLineParser.DefaultBlockIndent);
        }

        /// <summary>
        /// Simple call: <see cref="WriteLine(System.ConsoleColor, string, int, int)"/>
        /// </summary>
        public static void WriteLine(ConsoleColor color, string line)
        {
            WriteLine(color, line, 0, CommandLineParser.DefaultBlockIndent);
        }

        /// <summary>
        /// Simple call: <see cref="WriteLine(ConsoleColor, string, int, int)"/>
        /// </summary>
        public static void WriteLine(string line, int firstIndent, int blockIndent)
        {
            WriteLine(Console.ForegroundColor, line, firstIndent, blockIndent);
        }

        /// <summary>
        /// Writes text to the <see cref="System.Console"/> using a default width (80 columns). Always advances
        /// the current position, ensuring the next text output will be on a new line.
        /// </summary>
        /// <param name="color"></param>
        /// <param name="line">The block of text to display.</param>
        /// <param name="firstIndent">The initial indentation, in spaces. Usually 0.</param>
        /// <param name="blockIndent">The blocked text indentation, in spaces. Use <c>CommandLineParser.DefaultBlockIndent</c>.</param>
        /// <remarks>
        /// Strings which contain newlines are displayed with newlines and treated like paragraphs. They will be reformatted to fit into the
        /// console.
        /// </remarks>
        public static void WriteLine(ConsoleColor color, string line, int firstIndent, int blockIndent)
        {
            if (string.IsNullOrEmpty(line))
            {
                Console.WriteLine();
                return;
            }
            StringBuilder sb = new StringBuilder();
            // One column is left free so a full-width line does not wrap on its own and add a
            // blank line.
            int screenWidth = GetConsoleWindowWidth() - 1; // use -1 to prevent wrapping.
            // An unusable or tiny width falls back to 80 columns so the indent always leaves room
            // for text.
            if (screenWidth <= blockIndent)
            {
                screenWidth = DefaultScreenWidth;
            }
            int index = 0;
            while (index < line.Length)
            {
                int textLimit = screenWidth;
                // Do the indent.
                if (index != 0)
                {
                    // Process newlines as true newlines.
                    sb.AppendLine();
                    sb.Append(' ', blockIndent);
                    textLimit -= blockIndent;
                }
                else if (firstIndent != 0)
                {
                    sb.Append(' ', firstIndent);
                    textLimit -= firstIndent;
                }
                // Figure out where to break the line.
                int eol = line.Length - index;
                int cr = line.IndexOf('\r', index, eol);
                int nl = line.IndexOf('\n', index, eol);
                // A carriage return is only used when it comes before the newline; a CR at index 0
                // is ignored by the greater-than-zero test.
                int nextEol = (cr > 0 && cr < nl) ? cr : nl;

                // Start with a substring of all the rest of the characters.
                if (nextEol >= index)
                {
                    eol = nextEol - index;
                }
                if (eol > textLimit)
                {
                    // Breaks at the last space within the limit; with no space, the line is cut
                    // hard at the limit.
                    nextEol = line.LastIndexOf(' ', index + textLimit, textLimit);
                    if (nextEol > index)
                    {
                        eol = nextEol - index;
                    }
                }
                sb.Append(line, index, eol);

                // Move to the next line (avoid infinite loop).
                if (eol == 0)
                {
                    // Forcing a step of at least one keeps a zero-length segment from looping
                    // forever.
                    eol = 1;
                }
                index += eol;

                // Skip whitespace but process newlines.
                while ((index < line.Length) && char.IsWhiteSpace(line, index))
                {
                    // Newline means we're on a new paragraph.
                    if (line[index] == '\n')
                    {
                        // Only one newline is consumed per paragraph break, so a blank line in the
                        // text comes out as a blank line.
                        index++;
                        break;
                    }
                    index++;
                }
            }
            ConsoleColor previousColor = Console.ForegroundColor;
            // The colour is restored after writing so later plain output is not tinted.
            Console.ForegroundColor = color;

            Console.WriteLine(sb.ToString()); 
            Console.ForegroundColor = previousColor;
        }

        /// <summary>
        /// Parses the command line arguments and sets the appropriate public fields and properties.
        /// </summary>
        /// <param name="args">Same as a C# <c>Main(string[] args)</c> program entry point.</param>
        /// <param name="appArgs">The instance that implements the application's command line arguments.</param>
        /// <param name="defaultTitle">Default program title to display if the executing program is not
        /// assigned a Title.</param>
        /// <returns>Returns <c>true</c> if there were no errors parsing the arguments; otherwise <c>false</c>.</returns>
        public static bool Parse(string defaultTitle, string[] args, object appArgs)
        {
            CommandLineParser cp = new CommandLineParser(appArgs);
            cp.DefaultTitle = defaultTitle;

            return cp.Parse(args);
        }

        /// <summary>
        /// Parses the command line arguments and sets the appropriate public fields and properties, assigning a specific
        /// console window width.
        /// </summary>
        /// <param name="args">Same as a C# <c>Main(string[] args)</c> program entry point.</param>
        /// <param name="appArgs">The instance that implements the application's command line arguments.</param>
        /// <param name="defaultTitle">Default program title to display if the executing program is not
        /// assigned a Title</param>
        /// <param name="screenWidth">The width of the command prompt window.</param>
        /// <returns>Returns <c>true</c> if there were no errors parsing the arguments; otherwise <c>false</c>.</returns>
        public static bool Parse(string defaultTitle, string[] args, object appArgs, int screenWidth)
        {
            CommandLineParser cp = new CommandLineParser(appArgs);
            cp.DefaultTitle = defaultTitle;
            cp.ScreenWidth = screenWidth;

            return cp.Parse(args);
        }

        /// <summary>
        /// Parses the command line arguments and sets the appropriate public fields and properties.
        /// The <paramref name="screenWidth"/> is usually determined automatically via the
        /// <see cref="GetConsoleWindowWidth()"/> method.
        /// </summary>
        /// <param name="args">Same as a C# <c>Main(string[] args)</c> program entry point.</param>
        /// <param name="appArgs">The instance that implements the application's command line arguments.</param>
        /// <param name="defaultTitle">Default program title to display if the executing program is not
        /// assigned a Title</param>
        /// <param name="description">An optional block of information for the entire application. This information is
        /// displayed after the version information.</param>
        /// <param name="screenWidth">The width of the command prompt window.</param>
        /// <returns>Returns <c>true</c> if there were no errors parsing the arguments; otherwise <c>false</c>.</returns>
        public static bool Parse(string defaultTitle, string description, string[] args, object appArgs, int screenWidth)
        {
            CommandLineParser cp = new CommandLineParser(appArgs);
            cp.DefaultTitle = defaultTitle;
            cp.Description = description;
            cp.ScreenWidth = screenWidth;

            return cp.Parse(args);
        }

        /// <summary>
        /// Parses the command line arguments and sets the appropriate public fields and properties, using the version
        /// information from an executing assembly, not from the <c>mscorlib.dll</c>. Since the
        /// assemblies for this class could be different, you'll need to provide an instance for the
        /// correct executing assembly.
        /// </summary>
        /// <param name="args">Same as a C# <c>Main(string[] args)</c> program entry point.</param>
        /// <param name="appArgs">The instance that implements the application's command line arguments.</param>
        /// <param name="defaultTitle">Default program title to display if the executing program is not
        /// assigned a Title</param>
        /// <param name="description">An optional block of information for the entire application. This information
        /// is displayed after the version information.</param>
        /// <returns>Returns <c>true</c> if there were no errors parsing the arguments; otherwise <c>false</c>.</returns>
        public static bool Parse(string defaultTitle, string description, string[] args, object appArgs)
        {
            CommandLineParser cp = new CommandLineParser(appArgs);
            cp.DefaultTitle = defaultTitle;
            cp.Description = description;

            return cp.Parse(args);
        }

        /// <summary>
        /// Parses the command line arguments and sets the appropriate public fields and properties, appending a footer
        /// to the help display.
        /// </summary>
        /// <param name="args">Same as a C# <c>Main(string[] args)</c> program entry point.</param>
        /// <param name="appArgs">The instance that implements the application's command line arguments.</param>
        /// <param name="defaultTitle">Default program title to display if the executing program is not
        /// assigned a Title</param>
        /// <param name="footer">An optional block of information that will be appended to the help display.</param>
        /// <returns>Returns <c>true</c> if there were no errors parsing the arguments; otherwise <c>false</c>.</returns>
        public static bool Parse(string defaultTitle, string description, string footer, string[] args, object appArgs)
        {
            CommandLineParser cp = new CommandLineParser(appArgs);
            cp.DefaultTitle = defaultTitle;
            cp.Description = description;
            cp.Footer = footer;

            return cp.Parse(args);
        }

        /// <summary>
        /// Parses the command line arguments and sets the appropriate public fields and properties.
        /// </summary>
        /// <param name="args">Same as a C# <c>Main(string[] args)</c> program entry point.</param>
        /// <param name="appArgs">The instance that implements the application's command line arguments.
        /// All arguments must be derived from <see cref="OSIsoft.CommandLine.CommandLineArgument"/>.</param>
        /// <param name="defaultTitle">Default program title to display if the executing program is not
        /// assigned a Title</param>
        /// <param name="screenWidth">The width of the command prompt window.</param>
        /// <param name="footer">An optional block of information that will be appended to the help display.</param>
        /// <returns>Returns <c>true</c> if there were no errors parsing the arguments; otherwise <c>false</c>.</returns>
        public static bool Parse(string defaultTitle, string description, string footer, string[] args, object appArgs, int screenWidth)
        {
            CommandLineParser cp = new CommandLineParser(appArgs);
            cp.DefaultTitle = defaultTitle;
            cp.Description = description;
            cp.Footer = footer;
            cp.ScreenWidth = screenWidth;

            return cp.Parse(args);
        }

        /// <summary>
        /// Response files recurse with validate false, so required arguments are checked once,
        /// after the whole command line including files has been read.
        /// </summary>
        bool Parse(string[] args, bool validate = true)
        {
            // Now set the values.
            try
            {
                foreach (string arg in args)
                {
                    if (arg.StartsWith("-", StringComparison.OrdinalIgnoreCase) ||
                        arg.StartsWith("/", StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the first colon splits, so values like "C:\path" survive intact.
                        string[] nameValue = arg.Substring(1).Split(new char[] { ':' }, 2);
                        string name = nameValue[0];
                        string value = (nameValue.Length > 1) ? nameValue[1] : null;

                        // A trailing minus means off, so "/verbose-" sets the value "False"; any
                        // text after a colon is replaced.
                        if (name.EndsWith("-", StringComparison.OrdinalIgnoreCase))
                        {
                            name = name.Remove(name.Length - 1);
                            value = "False";
                        }

                        // Request for access to hidden help.
                        if (string.Equals(name, "??", StringComparison.OrdinalIgnoreCase))
                        {
                            DisplayHelp(true);
                            return false;
                        }

                        // Request for help.
                        else if ((string.Equals(name, "?", StringComparison.OrdinalIgnoreCase)) ||
                            (string.Equals(name, "HELP", StringComparison.OrdinalIgnoreCase)))
                        {
                            DisplayHelp(false);
                            return false;
                        }

                        // Try to find the field or property and set it.
                        CommandLineArgument cmdLineArg = this[name];
                        if (cmdLineArg == null)
                        {
                            WriteLine(ConsoleColor.Red, String.Format(
                                CultureInfo.CurrentCulture, "Unrecognized command line argument '{0}'.", name));
                            DisplayHelp();
                            return false;
                        }

                        // Access the property or field that the argument name was mapped to,
                        // converting the argument value into the correct type for the field/property.

                        cmdLineArg.SetValue(value);
                    }
                    else if (arg.StartsWith("@", StringComparison.OrdinalIgnoreCase))
                    {
                        // A response file that does not exist throws, which is caught below and
                        // reported with help.
                        if (!Parse(ReadResponseFile(arg.Substring(1)), false)) return false;
                    }
                    else // No argument name, assume the default.
                    {
                        CommandLineArgument cmdLineArg = GetDefault;
                        if (cmdLineArg == null)
                        {
                            WriteLine(ConsoleColor.Red, String.Format(
                                CultureInfo.CurrentCulture, "Unrecognized command line argument '{0}'.", arg));
                            DisplayHelp();
                            return false;
                        }

                        // Access the property or field that the argument name was mapped to,
                        // converting the argument value into the correct type for the field/property.

                        cmdLineArg.SetValue(arg);
                    }
                }

                if (validate)
                {
                    // Now validate any required fields.
                    bool overrideRequiredArgs = false;
                    foreach (CommandLineArgument arg in this)
                    {
                        // A set overriding argument lifts the required checks, but a boolean one
                        // only when its value is true.
                        if (arg.OverrideRequiredArgs && arg.HasValue)
                        {
                            // Only override if the value is True.
                            BooleanArgument barg = arg as BooleanArgument;
                            if ((barg == null) || barg.Value)
                            {
                                overrideRequiredArgs = true;
                                break;
                            }
                        }
                    }

                    foreach (CommandLineArgument arg in this)
                    {
                        arg.Validate(overrideRequiredArgs);
                    }
                }
            }
            catch (Exception e)
            {
                WriteLine(ConsoleColor.Red, e.Message);
                Console.WriteLine();
                DisplayHelp();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads arguments from a response file.
        /// </summary>
        /// <param name="fileName">The response file with one argument per line.</param>
        /// <returns>An array of strings.</returns>
        /// <remarks>
        /// The response file is assumed to exist.</remarks>
        static string[] ReadResponseFile(string fileName)
        {
            List<string> list = new List<string>();
            using (System.IO.StreamReader stream = new System.IO.StreamReader(fileName))
            {
                while (!stream.EndOfStream)
                {
                    // Each trimmed line is one whole argument, so it is not split on spaces and
                    // needs no quotes.
                    string line = stream.ReadLine().Trim();
                    if (!string.IsNullOrEmpty(line))
                    {
                        // Lines which start with '#' are comments.
                        if (line[0] == '#') continue;
                        list.Add(line);
                    }
                }
            }
            return list.ToArray();
        }

        struct ArgumentHelpString
        {
            public bool UseFullLine { get; set; }
            public string Syntax { get; set; }
            public string HelpText { get; set; }
        }

        void DisplayHelp(bool showHidden = false)
        {
            try
            {
                // Print the version info, and figure out how deep it is for page scrolling.
                int lineCount = Console.CursorTop;
                PrintVersion(DefaultTitle, Description);
                lineCount = Console.CursorTop - lineCount;

                // Find the longest syntax display.
                int maxParamLength = 0;

                List<ArgumentHelpString> list = new List<ArgumentHelpString>();
                foreach (CommandLineArgument arg in _longNameDict.Values)
                {
                    // Skip entries that are hidden unless ?? was specified.
                    if (!showHidden && arg.IsHidden) continue;

                    ArgumentHelpString hs = new ArgumentHelpString();
                    hs.UseFullLine = arg.UseFullLine;
                    if (arg.IsDefault)
                    {
                        hs.Syntax = string.Format(CultureInfo.CurrentCulture, "<{0}>", arg.LongName);
                    }
                    else
                    {
                        hs.Syntax = arg.GetHelpSyntax();
                    }
                    // This global min/max business is to make room for the help text.
                    if (hs.Syntax.Length > maxParamLength && hs.Syntax.Length <= MaxStartColumnForHelpText - SpacesBeforeHelpText)
                    {
                        maxParamLength = hs.Syntax.Length;
                    }

                    StringBuilder sbHelp = new StringBuilder(arg.GetHelpText());
                    if (!string.IsNullOrEmpty(arg.GetHelpDefaultValue()))
                    {
                        sbHelp.AppendFormat(CultureInfo.CurrentCulture, " Default value:'{0}'", arg.GetHelpDefaultValue());
                    }
                    if (arg.HasShortName)
                    {
                        sbHelp.AppendFormat(CultureInfo.CurrentCulture, " (short form /{0})", arg.ShortName);
                    }
                    if (arg.AppendNewlineAfterHelpText)
                    {
                        sbHelp.AppendLine();
                    }
                    hs.HelpText = sbHelp.ToString();

                    list.Add(hs);
                }
                
                // Add the help arguments manually.
                {
                    ArgumentHelpString hs = new ArgumentHelpString();
                    hs.UseFullLine = false;
                    hs.Syntax = "/?, /help";
                    if (hs.Syntax.Length > maxParamLength)
                    {
                        maxParamLength = hs.Syntax.Length;
                    }
                    hs.HelpText = "Print this help message.";
                    list.Add(hs);
                }

                // The response file is manually added to the command line, and will never be found in the dictionary.
                {
                    ArgumentHelpString hs = new ArgumentHelpString();
                    hs.UseFullLine = false;
                    hs.Syntax = "@<file>";
                    if (hs.Syntax.Length > maxParamLength)
                    {
                        maxParamLength = hs.Syntax.Length;
                    }
                    hs.HelpText = "Use the specified file to provide additional input arguments. The file should contain one "
                    + "argument per line. Comment lines start with the '#' character.";
                    list.Add(hs);
                }

                // Loose any part of the screen buffer that may be available for word wrapping.
                int screenWidth = WordWrapEnabled ?
                    (ScreenWidth == 0) ? DefaultScreenWidth : ScreenWidth :
                    Int32.MaxValue;
                if (screenWidth < MinScreenWidth) screenWidth = MinScreenWidth;

                int minSpaceBeforeHelpText = maxParamLength + SpacesBeforeHelpText;
                // If the column plus 35 characters of text does not fit, the text is indented only
                // 5 spaces.
                if (screenWidth < minSpaceBeforeHelpText + MinCharsForHelpText)
                {
                    minSpaceBeforeHelpText = MinCharsForSyntax;
                }
                int maxWordWrapColumn = screenWidth - minSpaceBeforeHelpText - 1;

                // Output the final word-wrapped text.
                StringBuilder sb = new StringBuilder();
                foreach (ArgumentHelpString hs in list)
                {
                    int argLength = hs.Syntax.Length;
                    sb.Append(hs.Syntax);
                    if (hs.Syntax.Contains(System.Environment.NewLine)) lineCount++;
                    if (!hs.UseFullLine && argLength >= minSpaceBeforeHelpText)
                    {
                        if (!DisplayHelpAppendLine(sb, ref lineCount)) return;
                        argLength = 0;
                    }

                    foreach (string line in hs.HelpText.Split(new char[] { '\n' }))
                    {
                        if (string.IsNullOrEmpty(line))
                        {
                            if (!DisplayHelpAppendLine(sb, ref lineCount)) return;
                            continue;
                        }

                        int index = 0;
                        while (index < line.Length)
                        {
                            sb.Append(' ', minSpaceBeforeHelpText - argLength);
                            argLength = minSpaceBeforeHelpText;
                            int lineLength = line.Length - index;
                            if (lineLength > maxWordWrapColumn)
                            {
                                // Breaks at the last space within the wrap width; with no space
                                // the text is cut hard at that width.
                                int breakIndex = line.LastIndexOf(' ', index + maxWordWrapColumn, maxWordWrapColumn);
                                if (breakIndex > index)
                                {
                                    lineLength = breakIndex - index;
                                }
                            }
                            sb.Append(line, index, lineLength);
                            if (!DisplayHelpAppendLine(sb, ref lineCount)) return;
                            argLength = 0;
                            index += lineLength;

                            // This removes extra spaces for paragraphs that will be combined into
                            // one line.
                            while (index < line.Length && line[index] == ' ') index++;
                        }
                    }
                }
                Console.WriteLine(sb.ToString());
                if (!string.IsNullOrEmpty(Footer))
                {
                    WriteLine(null);
                    WriteLine(Footer, CommandLineParser.DefaultBlockIndent, CommandLineParser.DefaultBlockIndent);
                }
            }
            catch { }
        }

        /// <summary>
        /// Appends a line to the <c>msg</c> and displays it if the number of lines reaches the
        /// visible length of the Console.
        /// </summary>
        /// <param name="msg">The current string.</param>
        /// <param name="lineCount">Ref variable that tracks the number of lines since the last clear.</param>
        /// <returns>Returns true unless the user has aborted (ESC) the display.</returns>
        static bool DisplayHelpAppendLine(StringBuilder msg, ref int lineCount)
        {
            lineCount++;
            msg.AppendLine();
            // Paging pauses 3 lines before the window height, and never when output is redirected
            // since ReadKey would fail.
            if (!IsConsoleRedirected() &&
               (lineCount >= Console.WindowHeight - 3))
            {
                Console.WriteLine(msg.ToString());
                Console.Write("(press any key to continue, ESC to exit)");
                ConsoleKeyInfo key = Console.ReadKey(false);
                Console.CursorLeft = 0;
                Console.Write(new string(' ', "(press any key to continue, ESC to exit)".Length + 1));
                Console.CursorLeft = 0;
                msg.Length = 0;
                lineCount = 0;
                if (key.Key == ConsoleKey.Escape)
                {
                    return false;
                }
            }
            return true;
        }

        static bool? _isRedirected;
        /// <summary>
        /// Tests if the console is being redirected.
        /// </summary>
        /// <returns>Whether or not the console is being redirected.</returns>
        /// <remarks>Leverages <see cref="System.Console.CursorVisible"/> to determine if writing to the
        /// console will throw an exception.</remarks>
        static bool IsConsoleRedirected()
        {
            if (!_isRedirected.HasValue)
            {
                try
                {
                    // Reading the cursor visibility throws if the console is being redirected.
                    // Mono does not throw there, so the redirection is also asked for directly.
                    bool cursorVisible = Console.CursorVisible;
                    _isRedirected = Console.IsOutputRedirected;
                }
                catch
                {
                    _isRedirected = true;
                }
            }
            // The result is worked out once and cached for the rest of the process.
            return _isRedirected.GetValueOrDefault(true);
        }

        /// <summary>
        /// Parses an AF time string, absolute or relative such as "*-1d", and returns it as a local
        /// or a UTC time. A string that is no valid AF time throws.
        /// </summary>
        internal static DateTime ParseAFTime(string time, bool local)
        {
            AFTime afTime = AFTime.Parse(time, CultureInfo.CurrentCulture);
            return local ? afTime.LocalTime : afTime.UtcTime;
        }

        static int GetConsoleWindowWidth()
        {
            try
            {
                if (WordWrapEnabled)
                {
                    return Console.WindowWidth;
                }

                // With wrapping off the width is unlimited; a console that throws gives the
                // default of 80.
                return Int32.MaxValue;
            }
            catch
            {
                return DefaultScreenWidth;
            }
        }
        #endregion Static Methods

        #region IEnumerable
        // IEnumerable
        // When using foreach (CommandLineArgument cmdLineArg in args),
        // this enumerates the fields and properties of the command line argument.
        public IEnumerator<CommandLineArgument> GetEnumerator()
        {
            foreach (CommandLineArgument arg in _longNameDict.Values)
            {
                yield return arg;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _longNameDict.Values.GetEnumerator();
        }
        #endregion IEnumerable

        #endregion Methods

    } // CommandLineParser
    #endregion class CommandLineParser

} // namespace OSIsoft.CommandLine
